using System;				// AppDomain
using System.Windows.Forms;
using System.Diagnostics;	//Tracing

namespace LORVETEC.Utils
{
	/// <summary>
	/// Helper class for general tracing.
	/// It will show debug messages in Debug Out even in release code, where a conventional Trace.WriteLine or Debug.WriteLine will not work
	/// </summary>
	internal static class Tracer
	{
		//-------------------------------------------------------------------
		public static bool m_bTraceEnabled = true;
		private static cLogFile m_oLog = null;
		private static readonly object m_oLogLock = new object();

		//-------------------------------------------------------------------
		public static void EnableFileLog()
		{
			EnableFileLog(false);
		}

		//-------------------------------------------------------------------
		public static void EnableFileLog(bool bCreateNew)
		{
			EnableFileLog(bCreateNew, false);
		}

		//-------------------------------------------------------------------
		public static void EnableFileLog(bool bCreateNew, bool bAutoFlush)
		{
			//--- create log file path from executable name
			string sFileName = System.IO.Path.GetDirectoryName(FileUtils.GetAppPath()) + "\\" + System.IO.Path.GetFileNameWithoutExtension(FileUtils.GetAppPath()) + ".log";
			EnableFileLog(sFileName, bCreateNew, bAutoFlush);
		}

		//-------------------------------------------------------------------
		public static void EnableFileLog(string sLogFileName, bool bCreateNew, bool bAutoFlush)
		{
			// Only the first call opens a log; later calls are ignored until DisableFileLog.
			if (m_oLog == null)
			{
				try 
				{
					// The exit handler is hooked before opening, so a log that was opened is
					// closed on application exit.
					Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
					m_oLog = new cLogFile();
					m_oLog.Open(sLogFileName, bCreateNew, bAutoFlush); 
				}
				catch (Exception err)
				{
					// A failed open leaves no log, so a later call can retry; the error goes to
					// the trace output only.
					m_oLog = null;
					Tracer.WriteError("Unable to open LogFile", err);
				}
			}
		}

		//-------------------------------------------------------------------
		public static void DisableFileLog()
		{
			if (m_oLog != null)
			{
				lock (m_oLogLock)
				{
					m_oLog.Close();
					m_oLog = null;
				}
				// Removing a new delegate instance works because delegates with the same static
				// target compare equal.
				Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
			}
		}

		//-------------------------------------------------------------------
		public static bool FileLogEnabled
		{
			get{return m_oLog != null && m_oLog.IsOpen();}
		}

		//-------------------------------------------------------------------
		public static cLogFile Log
		{
			get {return m_oLog;}
		}

		//-------------------------------------------------------------------
		private static void Application_ApplicationExit(object sender, EventArgs e)
		{
			// Written before closing so the exit marker reaches the file.
			WriteLine("------------------------------------Application Exit------------------------------------");
			DisableFileLog();
		}


		//-------------------------------------------------------------------
		/// <summary>
		/// Logs a text string including the thread id and method name
		/// </summary>
		/// <param name="txt"></param>
		public static void WriteLine(string txt)
		{
			if (!m_bTraceEnabled) return;

			//------- retrieve stack frame information
			StackFrame oFrame = new StackFrame(1);
			System.Reflection.MethodBase oMethod = oFrame.GetMethod();

            string sTrace = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";

			//------- add module qualified method name
			sTrace += oMethod.DeclaringType.Name + "::" + oMethod.Name;
            sTrace += " -> " + txt;
			Trace.WriteLine(sTrace);

			//------- Log to file
			lock (m_oLogLock)
			{
				if (m_oLog != null)
				{
					m_oLog.LogLine(sTrace);
				}
			}
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Logs a text string including the thread id and method name
		/// </summary>
		/// <param name="txt"></param>
		private static void WriteLine(string txt, int nCallNesting)
		{
			if (!m_bTraceEnabled) return;

			//------- retrieve stack frame information
			StackFrame oFrame = new StackFrame(nCallNesting);
			System.Reflection.MethodBase oMethod = oFrame.GetMethod();

            string sTrace = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";

			//------- add module qualified method name
			sTrace += oMethod.DeclaringType.Name + "::" + oMethod.Name;
            sTrace += " -> " + txt;
			Trace.WriteLine(sTrace);

			//------- Log to file
			lock (m_oLogLock)
			{
				if (m_oLog != null)
				{
					m_oLog.LogLine(sTrace);
				}
			}
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Logs an error text string including the thread id and method name
		/// </summary>
		/// <param name="err"></param>
		public static void WriteError(Exception err)
		{
			WriteError("", err, 3);
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Logs an error text string including the thread id and method name
		/// </summary>
		/// <param name="text"></param>
		/// <param name="err"></param>
		public static void WriteError(string text, Exception err)
		{
			WriteError(text, err, 3);
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Logs an error text string including the thread id and method name
		/// </summary>
		/// <param name="text"></param>
		public static void WriteError(string text)
		{
			WriteError(text, null, 3);
		}

		//-------------------------------------------------------------------
		private static void WriteError(string text, Exception err, int nCallNesting)
		{
            string errorText = "ERROR! : ";
			if (!String.IsNullOrEmpty(text))
			{
                errorText += text;
			}
            errorText += Environment.NewLine;
			if (err != null) 
			{
                errorText += err.Message + Environment.NewLine;
                errorText += err.Source + Environment.NewLine;
                errorText += err.StackTrace + Environment.NewLine;
			}
			// Passes the nesting on so the line names the method that called the public
			// WriteError, not Tracer itself.
			Tracer.WriteLine(errorText, nCallNesting);

            if(err != null)
            {
                System.Reflection.ReflectionTypeLoadException refError = err as System.Reflection.ReflectionTypeLoadException;
                if (refError == null)
                {
                    // A type-load error wrapped one level deep is also unwrapped; deeper nesting
                    // is not examined.
                    refError = err.InnerException as System.Reflection.ReflectionTypeLoadException;
                }
                if (refError != null)
                {
                    // If we have a ReflectionTypeLoadException, it must be due to missing assemblies
                    // Log this
                    Tracer.WriteLine("Falta un ensamblado. Volcando LoaderExceptions...", nCallNesting);
                    foreach (Exception missingAssemblies in refError.LoaderExceptions)
                    {
                        Tracer.WriteLine("  " + missingAssemblies.Message, nCallNesting);
                    }
                }
            }

			//------- Log to file
			lock (m_oLogLock)
			{
				if (m_oLog != null)
				{
					// Errors are flushed to the file straight away even when autoflush is off.
					m_oLog.Flush();
				}
			}
		}
	}
}
