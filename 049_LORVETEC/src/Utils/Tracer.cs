/*
 * Sends trace text to System.Diagnostics.Trace and, once EnableFileLog has opened it, to one
 * shared cLogFile. Each line is prefixed with the thread id and the calling type and method, found
 * from the stack. WriteError formats exception details, lists loader failures and flushes the
 * file. The log is closed on application exit through an event hooked when it is enabled.
 */
using System;

using System.Diagnostics;
using System.Reflection;

using System.IO;
using System.Windows.Forms;

namespace LORVETEC.Utils
{
	/// <summary>
	/// clase para tracear. desustanciación de System.Diagnostics.Trace
	/// </summary>
	internal static class Tracer
	{
		/// <summary>
		/// When false, WriteLine writes nothing anywhere; WriteError still flushes.
		/// </summary>
		static public bool m_bTraceEnabled = true;
		
		static private cLogFile	m_oLog = null;
		/// <summary>
		/// Guards the writes, flushes and close on m_oLog, since trace calls may come from several
		/// threads.
		/// </summary>
		static private readonly object m_oLogLock = new object();


		static public void EnableFileLog()
		{
			EnableFileLog(false);
		}

		static public void EnableFileLog(bool bCreateNew)
		{
			EnableFileLog(bCreateNew, false);
		}

		static public void EnableFileLog(bool bCreateNew, bool bAutoFlush)
		{
			// The log sits beside the executable with its extension swapped, so Tool.exe logs to
			// Tool.log in the same folder.
			string sLogFileName = Path.GetDirectoryName(FileUtils.GetAppPath()) + "\\"
									+ Path.GetFileNameWithoutExtension(FileUtils.GetAppPath()) + ".log";

			EnableFileLog(sLogFileName, bCreateNew, bAutoFlush);
		}

		static public void EnableFileLog(string sLogFileName, bool bCreateNew, bool bAutoFlush)
		{
			// Only the first successful call opens a file; later calls leave the existing log and
			// its settings as they are.
			if (m_oLog == null)
			{
				try
				{
					Application.ApplicationExit += new EventHandler(Application_ApplicationExit);

					m_oLog = new cLogFile();
					m_oLog.Open(sLogFileName, bCreateNew, bAutoFlush);
				}
				catch (Exception ex)
				{
					// Cleared so the error below goes to Trace only, and a later call can try
					// again.
					m_oLog = null;
					Tracer.WriteError("Unable to open LogFile", ex);
				}
			}
		}

		static public void DisableFileLog()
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

		static public bool FileLogEnabled
		{
			// False when the writer is closed, including after DisableFileLog.
			get { return ((m_oLog != null) && (m_oLog.IsOpen())); }
		}

		static public cLogFile Log
		{
			get { return m_oLog; }
		}

		static void Application_ApplicationExit(object sender, EventArgs e)
		{
			WriteLine("------------------------------------Application Exit------------------------------------");
			DisableFileLog();
		}
		
		static public void WriteLine(string txt)
		{
			if (m_bTraceEnabled)
			{
				// Frame 1 is the method that called WriteLine, so its type and method name open
				// the line.
				StackFrame sfCurrent = new StackFrame(1);
				MethodBase currentMethod = sfCurrent.GetMethod();

				string sTextOut = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
				sTextOut += currentMethod.DeclaringType.Name + "::" + currentMethod.Name;
				sTextOut += " -> " + txt;

				Trace.WriteLine(sTextOut);
				lock (m_oLogLock)
				{
					if (m_oLog != null)
					{
						m_oLog.LogLine(sTextOut);
					}
				}
			}
		}

		static private void WriteLine(string txt, int nCallNesting)
		{
			if (m_bTraceEnabled)
			{
				// nCallNesting picks the frame to name. From the public WriteError overloads, the
				// frames run private WriteLine (0), private WriteError (1) and public WriteError
				// (2), which puts the real caller at 3.
				StackFrame sfCurrent = new StackFrame(nCallNesting);
				MethodBase currentMethod = sfCurrent.GetMethod();

				string sTextOut = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
				sTextOut += currentMethod.DeclaringType.Name + "::" + currentMethod.Name;
				sTextOut += " -> " + txt;

				Trace.WriteLine(sTextOut);
				lock (m_oLogLock)
				{
					if (m_oLog != null)
					{
						m_oLog.LogLine(sTextOut);
					}
				}
			}
		}

		static public void WriteError(Exception err)
		{
			WriteError("", err, 3);
		}

		static public void WriteError(string text, Exception err)
		{
			WriteError(text, err, 3);
		}

		static public void WriteError(string text)
		{
			WriteError(text, null, 3);
		}

		static private void WriteError(string text, Exception err, int nCallNesting)
		{
			string WriteText = "ERROR! : ";
			if (!string.IsNullOrEmpty(text))
			{
				WriteText += text;
			}

			WriteText += Environment.NewLine;

			if (err != null)
			{
				WriteText += err.Message + Environment.NewLine;
				WriteText += err.Source + Environment.NewLine;
				WriteText += err.StackTrace + Environment.NewLine;
			}

			WriteLine(WriteText, nCallNesting);

			if (err != null)
			{
				// Type-load failures may arrive directly or wrapped one level deep; their
				// LoaderExceptions list each load that failed.
				System.Reflection.ReflectionTypeLoadException rtlEx = err as System.Reflection.ReflectionTypeLoadException;
				if (rtlEx == null)
				{
					rtlEx = err.InnerException as System.Reflection.ReflectionTypeLoadException;
				}

				if (rtlEx != null)
				{
					WriteLine("Falta un ensamblado. Volcando LoaderExceptions...", nCallNesting);
					foreach (Exception subEx in rtlEx.LoaderExceptions)
					{
						Tracer.WriteLine("  " + subEx.Message, nCallNesting);
					}
				}
			}

			//asegurar el flush
			lock (m_oLogLock)
			{
				// Flushing here makes errors reach the file even when auto-flush is off.
				if (m_oLog != null)
				{
					m_oLog.Flush();
				}
			}
		}
	}
}
