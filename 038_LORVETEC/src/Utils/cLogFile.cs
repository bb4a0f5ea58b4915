using System;
using System.IO;

namespace LORVETEC.Utils
{
	//-----------------------------------------------------------------------------------

	//===================================================================================
	/// <summary>
	/// Class representing a log file that can be opened and where lines can be logged incrementally
	/// </summary>
	//===================================================================================
	internal class cLogFile : IDisposable
	{
		/// <summary>
		/// Every logged line is also written to the console unless this is turned off.
		/// </summary>
		private bool m_bLogToConsole = true;
		public bool LogToConsole { get { return m_bLogToConsole; } set { m_bLogToConsole = value; } }

		private StreamWriter m_logFile;		// file for writing log
		private string m_fileName;			// Path of the log file
		private bool m_bAutoFlush;			// autoflush?

		//--------------------------
		#region ------- Constructor

		//-------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the cLogFile class. 
		/// </summary>
		//-------------------------------------------------------------------
		public cLogFile()
		{
			m_fileName = "";
			m_logFile = null;
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the cLogFile class. 
		/// </summary>
		//-------------------------------------------------------------------
		public cLogFile(string fileName)
		{
			m_fileName = fileName;
			m_logFile = null;
		}

		//-------------------------------------------------------------------
		public void Dispose()
		{
			Close();
		}

		#endregion ---- Constructor

		//----------------------
		#region ------- Functions

		//-------------------------------------------------------------------
		public string FileName { get { return m_fileName;} }

		//-------------------------------------------------------------------
		public bool AutoFlush { get { return m_bAutoFlush; } set { m_bAutoFlush = value; } }

		//-------------------------------------------------------------------
		/// <summary>
		/// Opens the file to log
		/// </summary>
		/// <param name="fileName">The name of the file to log into</param>
		/// <param name="createNew">true for destroying an existing file to create a new one</param>
		/// <param name="bAutoFlush">set autoflush</param>
		//-------------------------------------------------------------------
		public void Open(string fileName, bool createNew, bool bAutoFlush)
		{
			//------- Ensure no prior log file is open
			Close();
			// The name and flush setting are stored before opening, since Open(bool) uses the
			// stored name.
			m_fileName	  = fileName;
			m_bAutoFlush = bAutoFlush;
			Open(createNew);
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Opens the file to log
		/// </summary>
		/// <param name="fileName">The name of the file to log into</param>
		/// <param name="createNew">true for destroying an existing file to create a new one</param>
		//-------------------------------------------------------------------
		public void Open(string fileName, bool createNew)
		{
			Open(fileName, createNew, false);
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Opens the file to log
		/// </summary>
		/// <param name="createNew">true for destroying an existing file to create a new one</param>
		//-------------------------------------------------------------------
		public void Open(bool createNew)
		{
			//------- Ensure no prior log file is open
			Close();

			//------- Create folders
			string sDirectory = Path.GetDirectoryName(m_fileName);
			// Missing folders are created; an empty directory means a file name without a path,
			// relative to the current directory.
			if (!String.IsNullOrEmpty(sDirectory) && !System.IO.Directory.Exists(sDirectory))
				System.IO.Directory.CreateDirectory(sDirectory);

			//------- Create new file
			if (createNew && System.IO.File.Exists(m_fileName))
				System.IO.File.Delete(m_fileName);

			//------- Open the file
			if (!Tracer.FileLogEnabled) Tracer.WriteLine("Abriendo fichero de log en " + m_fileName);
			// When createNew is false an existing file is appended to; otherwise the earlier
			// delete has already cleared it.
			m_logFile = new StreamWriter(m_fileName, !createNew);		// append if opening an existing file
			if (!Tracer.FileLogEnabled) Tracer.WriteLine("Fichero de log abierto");
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Closes the log file
		/// </summary>
		//-------------------------------------------------------------------
		public void Close()
		{
			if (m_logFile != null)
			{
				m_logFile.Close();
				m_logFile = null;
			}
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Returns true if the file is open
		/// </summary>
		//-------------------------------------------------------------------
		public bool IsOpen()
		{
			return (m_logFile != null);
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Log a line of text
		/// </summary>
		/// <param name="line">The string to log</param>
		/// <returns>Returns false if the line could not be logged (for instance if the log file is not open)</returns>
		//-------------------------------------------------------------------
		public bool LogLine(string line)
		{
			bool bResult = false;
			if (m_logFile != null)
			{
				//------- Log date and time
				System.DateTime oNow = System.DateTime.Now;
				// Each line gets a local date/time prefix in the current culture's format.
				string sLine = "[" + oNow.ToString() + "] " + line;

				//------- Log the string
				m_logFile.WriteLine(sLine);

				//------- Log the string also to the Console
				if (m_bLogToConsole)
					System.Console.WriteLine(sLine);

				//------- Flush
				bResult = true;
				// Without autoflush lines can stay buffered and be lost if the process ends
				// without Close or Flush.
				if (m_bAutoFlush) m_logFile.Flush();
			}
			return bResult;
		}

		//-------------------------------------------------------------------
		/// <summary>
		/// Flush recently written lines in the internal buffers
		/// </summary>
		//-------------------------------------------------------------------
		public void Flush()
		{
			if (m_logFile != null)
				m_logFile.Flush();
		}
		#endregion ---- Functions
	}
	//-----------------------------------------------------------------------------------
}
