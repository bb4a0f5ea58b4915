/*
 * Wraps a StreamWriter that writes timestamped lines to a text file, optionally echoing them to
 * the console and flushing after each line. Open sets the file and either recreates it or appends
 * to it. Close, which Dispose also calls, may be called any number of times.
 */
using System;
using System.IO;

namespace LORVETEC.Utils
{
	/// <summary>
	/// Summary description for cLogFile.
	/// </summary>
	/// <example>
	/// To open a logFile:
	///    in a file: 
	///		Open(false);
	///		Open("filename",false,true);
	///		Open(false,"filename");
	///		Open(false,"filename",false,true);
	/// To add a log line:
	///		LogLine("Este texto");
	/// To close log:
	///		Close();
	/// 
	/// </example>
	internal class cLogFile : System.IDisposable
	{
		private System.IO.StreamWriter		m_logFile;
		private string						m_fileName;
		private bool						m_bAutoFlush;
		/// <summary>
		/// Console echo is on unless turned off.
		/// </summary>
		private bool						m_bLogToConsole = true;

		public string FileName
		{
			get { return m_fileName; }
		}

		public bool AutoFlush
		{
			get { return m_bAutoFlush; }
			set { m_bAutoFlush = value; }
		}

		public bool LogToConsole
		{
			get { return m_bLogToConsole; }
			set { m_bLogToConsole = value; }
		}

		public cLogFile()
		{
			m_fileName = "";
			m_logFile = null;
		}

		public cLogFile(string fileName)
		{
			m_fileName = fileName;
			m_logFile = null;
		}

		public void Dispose()
		{
			Close();
		}


		#region FILE
		public void Open(string fileName, bool createNew, bool bAutoFlush)
		{
			// Closes any file already open before taking the new name and flush setting.
			Close();
			m_fileName = fileName;
			m_bAutoFlush = bAutoFlush;
			Open(createNew);
		}

		public void Open(string fileName, bool createNew)
		{
			Open(fileName, createNew, false);
		}

		public void Open(bool createNew)
		{
			Close();

			if (!string.IsNullOrEmpty(Path.GetDirectoryName(m_fileName)) && !Directory.Exists(Path.GetDirectoryName(m_fileName)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_fileName));
			}

			// createNew both deletes an existing file and makes the writer overwrite; false
			// appends to it.
			if ((createNew)&&(File.Exists(m_fileName)))
			{
				File.Delete(m_fileName);
			}

			// These announcements go through Tracer only while it has no open file log, so once
			// Tracer's log is open, later opens stay silent.
			if (!Tracer.FileLogEnabled)
			{
				Tracer.WriteLine("Abriendo fichero de log en " + m_fileName);
			}

			m_logFile = new StreamWriter(m_fileName, !createNew);

			if (!Tracer.FileLogEnabled)
			{
				Tracer.WriteLine("Fichero de log abierto");
			}
		}

		public void Close()
		{
			if (m_logFile != null)
			{
				m_logFile.Close();
				m_logFile = null;
			}
		}
		#endregion


		#region COMMON

		public bool IsOpen()
		{
			return !(m_logFile == null);
		}

		public bool LogLine(string line)
		{
			bool bWrited = false;

			if (m_logFile != null)
			{
				DateTime now = DateTime.Now;
				// The timestamp uses DateTime's default ToString, so its format follows the
				// current culture.
				string textToWrite = "[" + now.ToString() + "] " + line;

				m_logFile.WriteLine(textToWrite);
				if (m_bLogToConsole)
				{
					Console.WriteLine(textToWrite);
				}

				bWrited = true;

				if (m_bAutoFlush)
				{
					m_logFile.Flush();
				}
			}

			// False means nothing was written because no file is open.
			return bWrited;
		}

		public void Flush()
		{
			if (m_logFile != null)
			{
				m_logFile.Flush();
			}
		}
		#endregion

	}	//class
}	//namespace
