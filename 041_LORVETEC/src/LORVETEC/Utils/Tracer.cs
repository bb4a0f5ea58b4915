/*
 * Provides static tracing that sends each message to System.Diagnostics.Trace and, once
 * EnableFileLog has opened a cLogFile, to that file as well. The EnableFileLog overloads all lead
 * to the one taking a file name. That overload creates the shared cLogFile and hooks
 * Application.ApplicationExit, so DisableFileLog closes the file when the Windows Forms
 * application exits. WriteLine and WriteError prefix each message with the thread id and the
 * calling type and method, found by walking a fixed number of stack frames. The shared m_oLog is
 * written, flushed and closed only inside the lock on m_oLogLock.
 */
using System;

namespace LORVETEC.Utils
{
	/// <summary>
	/// Summary description for Tracer.
	/// </summary>
    internal static class Tracer
	{
		#region Public attributes
		/// <summary>
		/// Global switch read by both WriteLine overloads; when false nothing reaches Trace or the
		/// file, and WriteError only flushes an open log.
		/// </summary>
		public static bool m_bTraceEnabled = true;
		#endregion
		#region Logging static members
		public static void EnableFileLog()
		{
			Tracer.EnableFileLog(false);
		}
		public static void EnableFileLog(bool bCreateNew)
		{
			Tracer.EnableFileLog(bCreateNew,false);
		}
		public static void EnableFileLog(bool bCreateNew,bool bAutoFlush)
		{
			// The log file sits beside the application path with its extension replaced by .log,
			// so a path ending in Tool.exe gives Tool.log in the same folder; the shorter
			// overloads default to append mode and no auto-flush.
			string sLogFileName = System.IO.Path.GetDirectoryName(Utils.FileUtils.GetAppPath())+"\\"+ System.IO.Path.GetFileNameWithoutExtension(Utils.FileUtils.GetAppPath()) + ".log";
			Tracer.EnableFileLog(sLogFileName,bCreateNew,bAutoFlush);
		}
		public static void EnableFileLog(string sLogFileName,bool bCreateNew,bool bAutoFlush)
		{
			// Does nothing once m_oLog is set, so only the first successful call picks the file
			// name and options.
			if ( m_oLog == null )
			{
				try
				{
					System.Windows.Forms.Application.ApplicationExit += new System.EventHandler(Application_ApplicationExit);
					// m_oLog is assigned before Open, so the Tracer.WriteLine calls inside
					// cLogFile.Open see an instance that is not yet open. FileLogEnabled is false
					// for the first message, which reaches Trace only because LogLine on an
					// unopened file writes nothing. By the second message it is true, so that
					// message is skipped.
					m_oLog = new cLogFile();
					m_oLog.Open(sLogFileName,bCreateNew, bAutoFlush);
				}
				catch(System.Exception except)
				{
					// Cleared so FileLogEnabled reports false and a later EnableFileLog call can
					// try again; the error itself then goes to Trace only.
					m_oLog = null;
					WriteError("Unable to open LogFile", except);
				}
			}
		}
		public static void DisableFileLog()
		{
			// Closes under the lock so no LogLine or Flush runs on a closing writer, then unhooks
			// the exit handler; m_oLog keeps its instance, which is why FileLogEnabled also asks
			// IsOpen.
			if ( m_oLog != null )
			{
				lock (m_oLogLock)
				{
					m_oLog.Close();
				}
				System.Windows.Forms.Application.ApplicationExit -= new System.EventHandler(Application_ApplicationExit);
			}
		}
		public static bool FileLogEnabled
		{
			get
			{
				return (m_oLog != null && m_oLog.IsOpen());
			}
		}
		public static cLogFile Log
		{
			get
			{
				return m_oLog;
			}
		}
		#endregion

		private static void Application_ApplicationExit(object sender, EventArgs e)
		{
			// Logged while the file is still open, and recorded as coming from
			// Tracer::Application_ApplicationExit.
			WriteLine("------------------------------------Application Exit------------------------------------");
			DisableFileLog();
		}

		#region Member attributes
		private static cLogFile m_oLog = null;
		private static readonly object m_oLogLock = new object();
		#endregion
		#region public (static) members
		/// <summary>
		/// Produces lines such as "[0x001A] Worker::Run -&gt; started" for thread 26 calling from
		/// Worker.Run; X4 pads the hex id to at least four digits, and the file copy gains the
		/// timestamp cLogFile.LogLine adds.
		/// </summary>
		public static void WriteLine(string txt)
		{
			
			if ( m_bTraceEnabled )
			{
				// Frame 1 is the method that called WriteLine, so the caller is named rather than
				// WriteLine itself.
				System.Diagnostics.StackFrame sfrm = new System.Diagnostics.StackFrame(1);
				System.Reflection.MethodBase mtdInfo = sfrm.GetMethod();

				string lineToLog = "["+ String.Format("0x{0:X4}", System.AppDomain.GetCurrentThreadId()) + "] ";

				lineToLog += mtdInfo.DeclaringType.Name + "::" + mtdInfo.Name;
				lineToLog += " -> " + txt;
				
				System.Diagnostics.Trace.WriteLine(lineToLog);
				lock (m_oLogLock)
				{
					if ( m_oLog != null )
					{
						m_oLog.LogLine(lineToLog);
					}
				}
			}
		}
	
		/// <summary>
		/// Lets wrappers choose how many frames up the named method is, so they can skip
		/// themselves.
		/// </summary>
		private static void WriteLine(string txt, int nCallNesting)
		{
			if ( m_bTraceEnabled )
			{
				System.Diagnostics.StackFrame sfrm = new System.Diagnostics.StackFrame(nCallNesting);
				System.Reflection.MethodBase mtdInfo = sfrm.GetMethod();

				string lineToLog = "[" + String.Format("0x{0:X4}", System.AppDomain.GetCurrentThreadId()) + "] ";
				lineToLog += mtdInfo.DeclaringType.Name + "::" + mtdInfo.Name;
				lineToLog += " -> " + txt;
				
				System.Diagnostics.Trace.WriteLine(lineToLog);
				lock (m_oLogLock)
				{
					if ( m_oLog != null )
					{
						m_oLog.LogLine(lineToLog);
					}
				}
			}
		}

		public static void WriteError(System.Exception err)
		{
			Tracer.WriteError("", err, 3);
		}

		public static void WriteError(string text, System.Exception err)
		{
			Tracer.WriteError(text, err, 3);
		}

		public static void WriteError(string text)
		{
			Tracer.WriteError(text, null, 3);
		}
		
		/// <summary>
		/// Depth 3 from the public overloads counts from the private WriteLine: frame 0 is
		/// WriteLine, 1 this method, 2 the public WriteError and 3 its caller, the method logged,
		/// so the catch in EnableFileLog shows as Tracer::EnableFileLog.
		/// </summary>
		private static void WriteError(string text, System.Exception err, int nCallNesting)
		{
			string errText = "ERROR! : ";

			if ( !String.IsNullOrEmpty(text) )
				errText += text;

			errText += System.Environment.NewLine;
			if ( err != null )
			{
				errText += err.Message + System.Environment.NewLine;
				errText += err.Source + System.Environment.NewLine;
				errText += err.StackTrace + System.Environment.NewLine;
			}
			
			WriteLine(errText, nCallNesting);

			if (err != null)
			{
				// Checks the exception and then only its immediate InnerException, so a type-load
				// failure wrapped two levels deep gets no LoaderExceptions listing.
				System.Reflection.ReflectionTypeLoadException rTypeEx = err as System.Reflection.ReflectionTypeLoadException;
				if (rTypeEx == null)
				{
					rTypeEx = err.InnerException as System.Reflection.ReflectionTypeLoadException;
				}

				if (rTypeEx != null)
				{
					// Es un error de falta de un ensamblado
					WriteLine("Falta un ensamblado. Volcando LoaderExceptions...", nCallNesting);
					foreach (System.Exception le in rTypeEx.LoaderExceptions)
					{
						WriteLine("  " + le.Message, nCallNesting);
					}
				}
			}
				

			// Flushes after every error even without auto-flush, so the error text reaches the
			// disk at once.
			lock (m_oLogLock)
			{
				if ( m_oLog != null)
					m_oLog.Flush();
			}
		}

		#endregion
	}
}
