/*
 * Writes lines to a file, each prefixed with the local time, and echoes each to the console. Open
 * must run before LogLine, and Close or Dispose releases the writer.
 */
using System;
using System.IO;

namespace LORVETEC.Utils
{
	internal class cLogFile : IDisposable
	{
		private StreamWriter m_logFile;
		private string 		 m_fileName;

		public string FileName 
		{
			get
			{
				return m_fileName;
			}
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

		public void Open(bool createNew)
		{
			// Any writer already open is closed first, so opening twice does not leave the earlier
			// one open.
			Close();
			string directory = Path.GetDirectoryName(m_fileName);
			if(!string.IsNullOrEmpty(directory) && !System.IO.Directory.Exists(directory))
				System.IO.Directory.CreateDirectory(directory);

			if(createNew && System.IO.File.Exists(m_fileName))
				System.IO.File.Delete(m_fileName);
			// With createNew false the writer appends; with it true the file was just deleted, so
			// writing starts empty.
			m_logFile = new StreamWriter(m_fileName, !createNew);
		}
		
		public void Open(string fileName, bool createNew)
		{
			Close();
			m_fileName = fileName;
			Open(createNew);
		}
		
		public void Close()
		{
			if(m_logFile != null)
			{
				m_logFile.Close();
				m_logFile = null;
			}
		}

		public bool IsOpen()
		{
			return m_logFile != null;
		}

		public void LogLine(string line)
		{
			if(m_logFile != null)
			{
				DateTime dt = DateTime.Now;
				// The timestamp uses the current culture's default date format.
				string logLine = "[" + dt.ToString() + "] " + line;
				m_logFile.WriteLine(logLine);
				Console.WriteLine(logLine);
			}
			else
				throw new System.ApplicationException("Log File not opened.");
		}

		public void Flush()
		{
			if(m_logFile != null)
				m_logFile.Flush();
		}
	}
}
