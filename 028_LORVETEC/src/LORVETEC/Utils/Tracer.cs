/*
 * Sends diagnostic messages to System.Diagnostics.Trace and, once EnableFileLog has opened one, to
 * a shared cLogFile. Each message is prefixed with the thread id and the calling class and method,
 * found by walking the stack. WriteError formats exception details, lists the loader failures of a
 * ReflectionTypeLoadException, and flushes the log. The log closes itself on
 * Application.ApplicationExit, and m_oLogLock keeps writes and closing from overlapping.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Provides a framework for single trace control point of debugging messages.
    /// </summary>
    internal static class Tracer
    {
        /// <summary>
        /// Public and checked on every write. Setting it to false silences both Trace and the file
        /// log.
        /// </summary>
        public static bool m_bTraceEnabled = true;

        #region File log
        private static cLogFile m_oLog = null;
        private static readonly object m_oLogLock = new object();

        public static void EnableFileLog()
        {
            EnableFileLog(false);
        }

        public static void EnableFileLog(bool bCreateNew)
        {
            EnableFileLog(bCreateNew, false);
        }

        public static void EnableFileLog(bool bCreateNew, bool bAutoFlush)
        {
            // Puts the log next to the executable with the same base name, so Tool.exe gets
            // Tool.log in the same folder.
            string _sLogUrl = System.IO.Path.GetDirectoryName(FileUtils.GetAppPath()) + "\\" +
            System.IO.Path.GetFileNameWithoutExtension(FileUtils.GetAppPath()) + ".log";

            EnableFileLog(_sLogUrl, bCreateNew, bAutoFlush);
        }

        public static void EnableFileLog(string sLogFileName, bool bCreateNew, bool bAutoFlush)
        {
            // Only the first successful call opens a file, and later calls are ignored while
            // m_oLog is assigned. That includes calls after DisableFileLog, which closes the file
            // but leaves m_oLog set.
            if (m_oLog == null)
            {
                try
                {
                    Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                    // m_oLog is assigned before Open runs. The trace lines that cLogFile.Open
                    // writes therefore see FileLogEnabled as false and a log that is not yet open,
                    // so they go to Trace only.
                    m_oLog = new cLogFile();
                    m_oLog.Open(sLogFileName, bCreateNew, bAutoFlush);
                }
                catch (Exception ex)
                {
                    m_oLog = null;
                    // The log is reset to null first, so this error message goes to Trace only.
                    WriteError("Unable to open LogFile", ex);
                }
            }
        }

        public static void DisableFileLog()
        {
            if (m_oLog != null)
            {
                lock (m_oLogLock)
                {
                    m_oLog.Close();
                }
                Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
            }
        }

        public static bool FileLogEnabled
        {
            get
            {
                return m_oLog != null && m_oLog.IsOpen();
            }
        }

        public static cLogFile Log
        {
            get
            {
                return m_oLog;
            }
        }

        #region Application events
        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            WriteLine("------------------------------------Application Exit------------------------------------");
            DisableFileLog();
        }

        #endregion

        #endregion

        #region Write
        public static void WriteLine(string txt)
        {
            if (m_bTraceEnabled)
            {
                // Frame 1 is the method that called WriteLine, and its class and method names
                // label the line.
                StackFrame frame = new StackFrame(1);
                MethodBase method = frame.GetMethod();
                string cadena;
                // The thread id is printed in at least four hex digits, so thread 1234 gives
                // [0x04D2].
                cadena = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
                //Wrtie Class & Method
                cadena += method.DeclaringType.Name + "::" + method.Name;
                cadena += " -> " + txt;


                // Write
                Trace.WriteLine(cadena);
                // Holding the lock keeps a concurrent DisableFileLog from closing the file in the
                // middle of a write.
                lock (m_oLogLock)
                {
                    if (m_oLog != null)
                    {
                        m_oLog.LogLine(cadena);
                    }
                }
            }
        }

        private static void WriteLine(string txt, int nCallNesting)
        {
            if (m_bTraceEnabled)
            {
                // nCallNesting counts frames up from this method. WriteError passes 3, so the
                // label names the code that called a public WriteError: frame 1 is the private
                // WriteError, frame 2 the public overload, and frame 3 its caller.
                StackFrame frame = new StackFrame(nCallNesting);
                MethodBase method = frame.GetMethod();
                string cadena;
                cadena = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
                //Wrtie Class & Method
                cadena += method.DeclaringType.Name + "::" + method.Name;
                cadena += " -> " + txt;


                // Write
                Trace.WriteLine(cadena);
                lock (m_oLogLock)
                {
                    if (m_oLog != null)
                    {
                        m_oLog.LogLine(cadena);
                    }
                }
            }
        }

        public static void WriteError(Exception err)
        {
            WriteError("", err, 3);
        }
        public static void WriteError(string text, Exception err)
        {
            WriteError(text, err, 3);
        }
        public static void WriteError(string text)
        {
            WriteError(text, null, 3);
        }
        private static void WriteError(string text, Exception err, int nCallNesting)
        {
            string sText = "ERROR! : ";

            if (!String.IsNullOrEmpty(text))
                sText += text;
            sText += Environment.NewLine;


            if (err != null)
            {
                sText += err.Message + Environment.NewLine;
                sText += err.Source + Environment.NewLine;
                sText += err.StackTrace + Environment.NewLine;

            }

            WriteLine(sText, nCallNesting);

            if (err != null)
            {
                // Checks the exception itself, then one level of InnerException, for a type-load
                // failure whose individual loader errors are listed below.
                ReflectionTypeLoadException oReflTypeLoadEx = err as ReflectionTypeLoadException;
                if (oReflTypeLoadEx == null)
                {
                    oReflTypeLoadEx = err.InnerException as ReflectionTypeLoadException;
                }
                if (oReflTypeLoadEx != null)
                {
                    WriteLine("Falta un ensamblado. Volcando LoaderExceptions...", nCallNesting);
                    foreach (Exception oLoaderEx in oReflTypeLoadEx.LoaderExceptions)
                    {
                        WriteLine("  " + oLoaderEx.Message, nCallNesting);
                    }
                }                
            }

            // Flushes after every error so the error reaches the file even when AutoFlush is off.
            lock (m_oLogLock)
            {
                if (m_oLog != null)
                {
                    m_oLog.Flush();
                }
            }
        }

        #endregion
    }
}
