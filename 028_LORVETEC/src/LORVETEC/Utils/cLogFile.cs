using System;
using System.IO;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Class that implements a generic log file.
    /// </summary>
    internal class cLogFile : IDisposable
    {
        /// <summary>
        /// The writer is null whenever the log is closed. IsOpen, LogLine and Flush rely on that.
        /// </summary>
        private		StreamWriter	m_logFile;
		private		string			m_fileName;
		private		bool			m_bAutoFlush;
		
		/// <summary>
		/// Gets the path and filename of the log file.
		/// </summary>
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

        /// <summary>
        /// Defaults to true, so every logged line is echoed to the console too.
        /// </summary>
        private bool m_bLogToConsole = true;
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
		/// Default constructor.  
		/// </summary>
		public cLogFile()
		{
			m_fileName	= "";
			m_logFile	= null;
		}

		/// <summary>
		/// Constructor, sets the path and name of the log file without opening it.
		/// </summary>
		/// <param name="fileName">The path and name of the log file.</param>
		public cLogFile( string fileName )
		{
			m_fileName	= fileName;
			m_logFile	= null;
		}

		/// <summary>
		/// Implementation of the IDisposable interface so that the class instance is 
		/// guaranteed to be cleaned up properly (including closing of the log file if
		/// it was left open).
		/// </summary>
		public void Dispose ()
		{
			Close();
		}

		/// <summary>
		/// Closes the current log file and opens a log file at the specified location.
		/// </summary>
		/// <param name="fileName">The path and filename of the log file to open.</param>
		public void Open( string fileName, bool createNew, bool bAutoFlush )
		{
			// Closing first means reopening never leaves the previous writer open.
			Close();

			m_fileName	= fileName;
			m_bAutoFlush = bAutoFlush;

            Open(createNew);
        }
		/// <summary>
		/// Closes the current log file and opens a log file at the specified location.
		/// </summary>
		/// <param name="fileName">The path and filename of the log file to open.</param>
		public void Open( string fileName, bool createNew )
		{
            Open(fileName, createNew, false);
        }

        public void Open( bool createNew )
		{
			Close();

			// A missing directory is created. A bare file name has no directory part and resolves
			// against the current directory.
			string sDirName = string.IsNullOrEmpty( m_fileName ) ? null : System.IO.Path.GetDirectoryName( m_fileName );
			if( !string.IsNullOrEmpty( sDirName ) && !System.IO.Directory.Exists( sDirName ) )
			{
				System.IO.Directory.CreateDirectory( sDirName );
			}
			
			//si el archivo existe lo eliminamos!
			if( createNew && System.IO.File.Exists( m_fileName ) )
				System.IO.File.Delete( m_fileName );

            // These messages appear only while the tracer has no open file log. For the tracer's
            // own log, only the first line is emitted, and only to Trace output, because the file
            // is not open yet.
            if (!Tracer.FileLogEnabled)
                Tracer.WriteLine("Abriendo fichero de log en " + m_fileName);



			// The append flag is !createNew. With createNew the old file was deleted above;
			// otherwise new lines are appended.
			m_logFile = new StreamWriter( m_fileName, !createNew );

            if (!Tracer.FileLogEnabled)
                Tracer.WriteLine("Fichero de log abierto");
        }


		/// <summary>
		/// Closes the current log file.
		/// </summary>
		public void Close()
		{
			if( m_logFile != null )
			{
				m_logFile.Close();
				m_logFile = null;
			}
		}

		/// <summary>
		/// Returns whether there is currently a log file open for writing, or not.
		/// </summary>
		/// <returns>True if there is currently a log file open for writing, false if not.</returns>
		public bool IsOpen()
		{
			return !( m_logFile == null );
		}

		/// <summary>
		/// Logs the specified line with the log file, if it's currently open for writing.  The
		/// text will automatically have the current time of day appended to the beginning of
		/// the line.
		/// </summary>
		/// <param name="line">The line of text to log.</param>
		/// <returns>True if the line was logged successfully, false if not.</returns>
		public bool LogLine( string line )
		{
			bool bResult = false;

			if( m_logFile != null )
			{
				DateTime oNow = DateTime.Now;

				// DateTime.ToString() uses the current culture, so the timestamp format follows
				// machine settings.
				string sLine = "[" +oNow.ToString()+ "] " + line;

				m_logFile.WriteLine( sLine );

                if (m_bLogToConsole)
                {
                    Console.WriteLine(sLine);
                }

				bResult = true;

				// Without AutoFlush, lines stay buffered until Flush or Close.
				if ( m_bAutoFlush )
				{
					m_logFile.Flush();
				}
			}

			return bResult;
		}

		/// <summary>
		/// Flushes the contents of the buffered writer to the file.
		/// </summary>
		public void Flush()
		{
			if( m_logFile != null )
			{
				m_logFile.Flush ();
			}
		}
	}
}
