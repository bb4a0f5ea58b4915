/*
 * Writes timestamped lines to a text file and can echo each one to the console. The file name
 * comes from a constructor or an Open overload. Open creates a missing directory, deletes any
 * existing file when createNew is set, and then appends or starts a new file. LogLine returns
 * false and writes nothing until a stream is open. Close releases the stream and is reused by
 * Dispose and by each Open.
 */
using System;
using System.IO;

namespace LORVETEC.Utils
{
	class cLogFile:IDisposable
	{
		StreamWriter m_logFile	=null;
		string m_fileName		="";
		bool m_bLogToConsole	=true;
		bool m_bAutoFlush		=false;

        public string FileName
        {
            get { return m_fileName; }
        }

		public bool AutoFlush
		{
			get { return m_bAutoFlush; }
			set { m_bAutoFlush = value;}
		}

		public bool LogToConsole
		{
			get { return m_bLogToConsole; }
			set { m_bLogToConsole = value; }
		}

		public cLogFile()
		{
			m_fileName		="";
			m_logFile		=null;
		}

		public cLogFile(string fileName)
		{
			m_fileName		=fileName;
			m_logFile		=null;
		}

		public void Dispose()
		{
			Close();
		}


		public void Open(string fileName,bool createNew,bool bAutoFlush)
		{
			Close();
			m_fileName		=fileName;
			m_bAutoFlush	=bAutoFlush;
			// Open(bool) calls Close again, which does nothing here because the stream was just
			// closed.
			Open(createNew);
		}

		public void Open(string fileName,bool createNew)
		{
			Open(fileName,createNew,false);
		}

		public void Open(bool createNew)
		{
			Close();
			string dirName=Path.GetDirectoryName(m_fileName);
			if(!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
			{
				Directory.CreateDirectory(dirName);
			}

			if(createNew)
			{
				if(File.Exists(m_fileName))
				{
					File.Delete(m_fileName);
				}
			}
			if(!Tracer.FileLogEnabled)
				Tracer.WriteLine("Abriendo fichero de log en "+m_fileName);
			// The second argument is append, so createNew=false keeps existing content and adds to
			// it.
			m_logFile=new StreamWriter(m_fileName, !createNew);
			if(!Tracer.FileLogEnabled)
				Tracer.WriteLine("Fichero de log abierto");
		}

		public void Close()
		{
			if(m_logFile!=null)
			{
				m_logFile.Close();
				m_logFile	=null;
			}
		}

		public bool IsOpen()
		{
			return m_logFile!=null;
		}

		public bool LogLine(string line)
		{
			bool res=false;
			if(m_logFile!=null)
			{
				DateTime time=System.DateTime.Now;
				// DateTime.ToString() follows the current culture, so the timestamp format can
				// differ between machines.
				string outRow="["+time.ToString()+"] "+line;
				m_logFile.WriteLine(outRow);
				if(m_bLogToConsole)
					Console.WriteLine(outRow);
				res=true;
				// Without AutoFlush, lines stay buffered until Flush or Close is called.
				if(m_bAutoFlush)
					m_logFile.Flush();
			}
			return res;
		}

		public void Flush()
		{
			if(m_logFile!=null)
				m_logFile.Flush();
		}
	}
}
