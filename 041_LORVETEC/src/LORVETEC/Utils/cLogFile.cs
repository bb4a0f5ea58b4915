/*
 * Wraps a StreamWriter for a text log that stamps each line with the local time and, by default,
 * echoes it to the console. The Open overloads close any current writer and record the file name
 * and auto-flush choice. They then create the folder when needed and open the file for append or
 * as new. Close releases the writer, and Dispose calls Close.
 */
using System.IO;

namespace LORVETEC.Utils
{
	/// <summary>
	/// Descripción breve de cLogFile.
	/// </summary>
	internal class cLogFile : System.IDisposable
	{ 
		#region Private atributes
		private System.IO.StreamWriter m_logFile;
		private string m_fileName;
		private bool m_bAutoFlush;
		#endregion

		#region Public properties
		public string FileName
		{
			get
			{
				return m_fileName;
			}
		}
		public bool AutoFlush
		{
			get
			{
				return m_bAutoFlush;
			}
			set
			{
				m_bAutoFlush = value;
			}
		}
		public bool LogToConsole
		{
			get
			{
				return m_bLogToConsole;
			}
			set
			{
				m_bLogToConsole = value;
			}
		}
		/// <summary>
		/// True from construction, so every logged line also goes to the console unless this is
		/// turned off.
		/// </summary>
		private bool m_bLogToConsole = true;
		#endregion
       
		#region Constructor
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
		#endregion
		#region IDisposable members
		public void Dispose()
		{
			this.Close();
		}
		#endregion
		#region Public Methods
		public void Open(string fileName,bool createNew, bool bAutoFlush)
		{
			Close();
			m_fileName = fileName;
			m_bAutoFlush = bAutoFlush;
			Open(createNew);
		}
		/// <summary>
		/// Resets AutoFlush to false, whereas Open(bool) keeps the current setting.
		/// </summary>
		public void Open(string fileName,bool createNew)
		{
			this.Open(fileName,createNew,false);
		}
		/// <summary>
		/// Uses m_fileName as set by a constructor or another overload; the empty name from the
		/// parameterless constructor makes the StreamWriter constructor throw.
		/// </summary>
		public void Open(bool createNew)
		{
			this.Close();
			// Only a path with a folder part triggers creation; a bare file name opens relative to
			// the current directory.
			if ( !string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(m_fileName)) && !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(m_fileName)))
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(m_fileName));
				
			if ( createNew && System.IO.File.Exists(m_fileName))
				System.IO.File.Delete(m_fileName);
			
			if ( !Tracer.FileLogEnabled )
			{
				Tracer.WriteLine("Abriendo fichero de log en " + m_fileName);
			}
			// The append flag is !createNew, so an existing file is extended unless a new one was
			// asked for.
			m_logFile = new System.IO.StreamWriter(m_fileName,!createNew);
			if ( !Tracer.FileLogEnabled )
			{
				Tracer.WriteLine("Fichero de log abierto");
			}
		}
		public void Close()
		{
			if ( m_logFile != null)
			{
				m_logFile.Close();
				m_logFile = null;
			}
		}
		public bool IsOpen()
		{
			return !(m_logFile == null);
		}
		/// <summary>
		/// Logs a line
		/// </summary>
		/// <param name="line"></param>
		/// <returns>True if it was sent else false</returns>
		public bool LogLine(string line)
		{
			// Stays false, and nothing is written, when no writer is open.
			bool bResult = false;
			if ( m_logFile != null)
			{
				
				System.DateTime now = System.DateTime.Now;
				// The timestamp uses DateTime.ToString with the current culture, so its format
				// follows the machine settings.
				string finalLine = "[" + now.ToString() + "] " + line;
				m_logFile.WriteLine(finalLine);
				if ( this.m_bLogToConsole )
					System.Console.WriteLine(finalLine);
				bResult = true;
				if(m_bAutoFlush)
					m_logFile.Flush();
			}
			return bResult;
		}
		public void Flush()
		{
			if ( m_logFile != null)
				m_logFile.Flush();
		}
		#endregion
	}
}
