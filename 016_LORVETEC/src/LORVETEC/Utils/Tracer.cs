/*
 * Writes trace lines tagged with thread id and calling method to the .NET Trace output and, once
 * enabled, to a cLogFile. EnableFileLog opens the log once and hooks application exit so the file
 * is closed at shutdown. WriteError builds a multi-line error text, names the frame that called
 * the public overload, dumps loader exceptions for assembly load failures and flushes the log.
 * Every access to the shared log goes through m_oLogLock.
 */
namespace LORVETEC.Utils
{
using System;
using System.IO;
using System.Diagnostics;

   /// <summary>
        /// Esta clase se encarga de realizar la traza de la aplicacion con todos los posibles errores del sistema
        /// </summary>
        internal static class Tracer
        {
            /// <summary>
            /// Public switch read by every WriteLine; when false nothing is traced, although
            /// WriteError still flushes the log.
            /// </summary>
            public static bool m_bTraceEnabled = true;

            public static void EnableFileLog()
            {
                EnableFileLog(false);
            }

            public static void EnableFileLog(bool bCreateNew)
            {
                EnableFileLog(bCreateNew, false);
            }


            /// <summary>
            /// Builds the default name from the executable: C:\app\prog.exe gives C:\app\prog.log.
            /// </summary>
            public static void EnableFileLog(bool bCreateNew, bool bAutoFlush)
            { EnableFileLog((System.IO.Path.GetDirectoryName(FileUtils.GetAppPath()) + "\\" + System.IO.Path.GetFileNameWithoutExtension(FileUtils.GetAppPath()) + ".log"), bCreateNew, bAutoFlush); }

            /// <summary>
            /// Acts only while no log object exists, so later calls with another file name are
            /// ignored.
            /// </summary>
            public static void EnableFileLog(String sLogFileName, bool bCreateNew, bool bAutoFlush)
            {
                if (m_oLog == null)
                {
                    try
                    {
                        // Registered before the file opens, so Application_ApplicationExit closes
                        // it at shutdown.
                        System.Windows.Forms.Application.ApplicationExit += new EventHandler(Application_ApplicationExit);

                        m_oLog = new cLogFile();
                        m_oLog.Open(sLogFileName, bCreateNew, bAutoFlush);
                    }
                    catch (Exception err)
                    {
                        // On failure the log object is dropped and the error is traced to the
                        // Trace output only.
                        m_oLog = null;
                        WriteError("Unable to open LogFile", err);
                    }
                }
            }

            /// <summary>
            /// Closes the file under the lock and unhooks the exit handler; m_oLog stays assigned,
            /// so FileLogEnabled also checks IsOpen.
            /// </summary>
            public static void DisableFileLog()
            {
                if (m_oLog != null)
                {
                    lock (m_oLogLock)
                    {
                        m_oLog.Close();
                    }
                    System.Windows.Forms.Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
                }
            }

            public static bool FileLogEnabled { get { return (m_oLog != null) && (m_oLog.IsOpen()); } }


            public static cLogFile Log{get{return m_oLog;}}


            private static void Application_ApplicationExit(object sender, EventArgs e)
            {
                WriteLine("------------------------------------Application Exit------------------------------------");
                DisableFileLog();
            }

            /// <summary>
            /// Frame 1 is the method that called WriteLine, whose type and name prefix the text.
            /// </summary>
            public static void WriteLine(string txt)
            {
                if (m_bTraceEnabled)
                {
                    StackFrame frame = new StackFrame(1);
                    System.Reflection.MethodBase method = frame.GetMethod();

                    // The thread id is printed in hex with at least four digits, e.g. thread 26
                    // gives [0x001A].
                    string traza = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
                    traza += method.DeclaringType.Name + "::" + method.Name;
                    traza += " -> " + txt;

                    System.Diagnostics.Trace.WriteLine(traza);
                    // The lock keeps lines from different threads from interleaving in the shared
                    // StreamWriter.
                    lock (m_oLogLock)
                    {
                        if (m_oLog != null)
                        {
                            m_oLog.LogLine(traza);
                        }
                    }
                }
            }

            /// <summary>
            /// nCallNesting counts frames up from this method, letting WriteError report its own
            /// caller instead of itself.
            /// </summary>
            private static void WriteLine(string txt, int nCallNesting)
            {
                if (m_bTraceEnabled)
                {
                    StackFrame frame = new StackFrame(nCallNesting);
                    System.Reflection.MethodBase method = frame.GetMethod();

                    string traza = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
                    traza += method.DeclaringType.Name + "::" + method.Name;
                    traza += " -> " + txt;

                    System.Diagnostics.Trace.WriteLine(traza);
                    lock (m_oLogLock)
                    {
                        if (m_oLog != null)
                        {
                            m_oLog.LogLine(traza);
                        }
                    }
                }
            }


            public static void WriteError(Exception err)
            {
                // Depth 3 skips this private WriteLine, the private WriteError and this public
                // overload, landing on the caller of WriteError.
                WriteError("", err, 3);
            }

            public static void WriteError(String text, Exception err)
            {
                WriteError(text, err, 3);
            }

            public static void WriteError(String text)
            {
                WriteError(text, null, 3);
            }

            private static void WriteError(String text, Exception err, int nCallNesting)
            {
                string traza = "ERROR! : ";
                if (!String.IsNullOrEmpty(text))
                { traza += text; }
                traza += System.Environment.NewLine;

                // Escribe el mensaje de error
                if (err != null)
                {
                    traza += err.Message + System.Environment.NewLine;
                    traza += err.Source + System.Environment.NewLine;
                    traza += err.StackTrace + System.Environment.NewLine;
                }

                // Escribe la pila de llamadas
                WriteLine(traza, nCallNesting);

                if (err != null)
                {
                    // Si es una excepcion de carga de ensamblado, desglosa los detalles del error originarios
                    System.Reflection.ReflectionTypeLoadException oRTLE = err as System.Reflection.ReflectionTypeLoadException;
                    // Checks the exception itself and then one level of InnerException; deeper
                    // wrapping is not unwrapped.
                    if (oRTLE == null)
                    {
                        oRTLE = err.InnerException as System.Reflection.ReflectionTypeLoadException;
                    }

                    if (oRTLE != null)
                    {
                        WriteLine("Falta un ensamblado. Volcando LoaderExceptions...", nCallNesting);
                        foreach (Exception oLoaderException in oRTLE.LoaderExceptions)
                        {
                            WriteLine("  " + oLoaderException.Message, nCallNesting);
                        }
                    }
                }

                // Flushed even when AutoFlush is off, so an error reaches the disk right away.
                lock (m_oLogLock)
                {
                    if (m_oLog != null)
                    {
                        m_oLog.Flush();
                    }
                }
            }

            static cLogFile m_oLog = null;
            static readonly object m_oLogLock = new object();
        }
      
}
