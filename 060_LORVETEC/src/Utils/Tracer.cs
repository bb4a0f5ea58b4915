/*
 * Writes trace lines tagged with the thread id and the calling method to System.Diagnostics.Trace
 * and, once EnableFileLog has opened it, to a shared cLogFile. The EnableFileLog overloads narrow
 * down to the one taking a path, which opens the log once and hooks ApplicationExit so the log
 * gets closed at shutdown; DisableFileLog closes it and unhooks. WriteError formats exception
 * details and reuses the private WriteLine with a stack depth that points at its public caller.
 * Access to the log goes through m_oLogLock.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace LORVETEC.Utils
{
   internal static class Tracer
   {
      /// <summary>
      /// Public and writable; when false, WriteLine and WriteError output nothing, though
      /// WriteError still flushes the log.
      /// </summary>
      public static bool m_bTraceEnabled = true;   

      private static cLogFile m_oLog = null;

      private static readonly object m_oLogLock = new object();


      public static void EnableFileLog()
      {
	 EnableFileLog (false);
      }


      public static void EnableFileLog (bool bCreateNew)
      {
	 EnableFileLog (bCreateNew, false);
      }


      public static void EnableFileLog (bool bCreateNew, bool bAutoFlush)
      {
	 // For an application path dir\Tool.exe the log file becomes dir\Tool.log.
	 string sLogFileName = System.IO.Path.GetDirectoryName (FileUtils.GetAppPath ()) + "\\" +
			       System.IO.Path.GetFileNameWithoutExtension (FileUtils.GetAppPath ()) + ".log";

	 EnableFileLog (sLogFileName, bCreateNew, bAutoFlush);
      }


      public static void EnableFileLog (string sLogFileName, bool bCreateNew, bool bAutoFlush)
      {
	 // Only the first successful call opens a file; later calls do nothing while m_oLog is set,
	 // even when they pass a different name.
	 if (m_oLog == null)
	 {
	    try
	    {
	       // Nos enganchamos al evento de cerrar la aplicación por si no llega
               Application.ApplicationExit += new EventHandler(Application_ApplicationExit);

	       m_oLog = new cLogFile();
	       m_oLog.Open (sLogFileName, bCreateNew, bAutoFlush);
	    }
	    catch (Exception e)
	    {
	       // Clearing m_oLog before WriteError sends the failure message to Trace only.
	       m_oLog = null;
	       WriteError("Unable to open LogFile", e);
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

            // Nos desenganchamos del evento de cerrar la aplicación
            Application.ApplicationExit -= new EventHandler (Application_ApplicationExit);

         }
      }


      public static bool FileLogEnabled
      {
         // Checks IsOpen as well as the reference, so it reads false while cLogFile.Open is still
         // running and after DisableFileLog has closed the file.
         get { return ( m_oLog != null && m_oLog.IsOpen () ); }
      }


      public static cLogFile Log
      {
         get { return m_oLog; }
      }


      static void Application_ApplicationExit(object sender, EventArgs e)
      {
         Tracer.WriteLine("------------------------------------Application Exit------------------------------------");
         Tracer.DisableFileLog();
      }
      
      public static void WriteLine (string txt)
      {
         if (m_bTraceEnabled)
         {
            // Frame 1 is the method that called WriteLine, so a call from Foo.Bar on thread 0x1A2C
            // yields "[0x1A2C] Foo::Bar -> text".
            StackFrame sf = new StackFrame (1);
            MethodBase mb = sf.GetMethod();
            string lineToLog = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4")+"] ";
            lineToLog += mb.DeclaringType.Name + "::" + mb.Name;
            lineToLog += " -> " + txt;
            Trace.WriteLine (lineToLog);
            lock (m_oLogLock)
            {
               if (m_oLog != null)
                  m_oLog.LogLine (lineToLog);
            }
         }
      }

      private static void WriteLine (string txt, int nCallNesting)
      {
         if (m_bTraceEnabled)
         {
            // nCallNesting counts frames above this method; WriteError passes 3 to skip this
            // method, the private WriteError and the public overload, reaching their caller.
            StackFrame sf = new StackFrame (nCallNesting);
            MethodBase mb = sf.GetMethod();
            string lineToLog = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4")+"] ";
            lineToLog += mb.DeclaringType.Name + "::" + mb.Name;
            lineToLog += " -> " + txt;
            Trace.WriteLine (lineToLog);
            lock (m_oLogLock)
            {
               if (m_oLog != null)
                  m_oLog.LogLine (lineToLog);
            }
         }
      }

      public static void WriteError (Exception err)
      {
         WriteError ("", err, 3);
      }

      public static void WriteError (string text, Exception err)
      {
         WriteError (text, err, 3);
      }

      public static void WriteError (string text)
      {
         WriteError (text, null, 3);
      }


      private static void WriteError (string text, Exception err, int nCallNesting)
      {
         string txt = "ERROR! : ";

         if (! string.IsNullOrEmpty (text))
         {
            txt += text;
         }

         txt += Environment.NewLine;

         if (err != null)
         {
            txt += err.Message + Environment.NewLine;
            txt += err.Source + Environment.NewLine;
            txt += err.StackTrace + Environment.NewLine;
         }

         WriteLine (txt, nCallNesting);

         if (err != null)
         {
            // A type load failure is looked for on the exception itself and one level of
            // InnerException, and each of its loader exceptions is then logged on its own line.
            ReflectionTypeLoadException ex = err as ReflectionTypeLoadException;
            if (ex == null)
               ex = err.InnerException as ReflectionTypeLoadException;

            if (ex != null)
            {
               WriteLine ("Falta un ensamblado. Volcando LoaderExceptions...", nCallNesting);
               foreach (Exception e in ex.LoaderExceptions)
               {
                  WriteLine ("  " + e.Message, nCallNesting);
               }
            }
         }

         // Flushing after every error gets it to disk even when AutoFlush is off.
         lock (m_oLogLock)
         {
            if (m_oLog != null)
               m_oLog.Flush();
         }
     }
   }
}
