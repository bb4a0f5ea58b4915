/*
 * Appends timestamped lines to a text file through a StreamWriter and, by default, echoes them to
 * the console. Open closes any previous writer before creating a new one, LogLine writes only
 * while a writer exists, and Close or Dispose releases it, after which the object can be opened
 * again.
 */
using System;
using System.IO;

namespace LORVETEC.Utils
{

   // El LogFile es un fichero en el que se va grabando todo el trazado
   // del programa.

   internal class cLogFile : IDisposable
   {
      private StreamWriter m_logFile;
      private string m_fileName;
      private bool m_bAutoFlush;
      private bool m_bLogToConsole = true;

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


      public cLogFile (string fileName)
      {
         m_fileName = fileName;
         m_logFile = null;
      }


      public void Dispose()
      {
	 Close();
      }


      public void Open(string fileName, bool createNew, bool bAutoFlush)
      {
         Close();
         m_fileName = fileName;
         m_bAutoFlush = bAutoFlush;
         Open(createNew);
      }

      public void Open(string fileName, bool createNew)
      {
         Open(fileName,createNew,false);
      }

      public void Open(bool createNew)
      {
         Close();

         // Creates a missing parent folder; a bare file name has an empty directory part and is
         // opened relative to the current directory.
         if (!string.IsNullOrEmpty(Path.GetDirectoryName(m_fileName)) && !Directory.Exists(Path.GetDirectoryName(m_fileName)))
         {
            Directory.CreateDirectory(Path.GetDirectoryName(m_fileName));
         }

         if (createNew && File.Exists(m_fileName))
            File.Delete(m_fileName);

         // FileLogEnabled stays false until this writer exists, so when Tracer opens its log this
         // first message goes to Trace only, and the second one below is skipped because the file
         // is open by then.
         if (! Tracer.FileLogEnabled)
            Tracer.WriteLine("Abriendo fichero de log en " + m_fileName);

         // The append argument is the opposite of createNew, so an existing file keeps its
         // contents unless createNew deleted it just above.
         m_logFile = new StreamWriter(m_fileName, !createNew);

         if (!Tracer.FileLogEnabled)
            Tracer.WriteLine("Fichero de log abierto");
      }


      public void Close()
      {
         if (m_logFile != null)
         {
            m_logFile.Close();
            m_logFile = null;
         }
      }

      public bool IsOpen()
      {
         return m_logFile != null;
      }

      public bool LogLine(string line)
      {
         bool rc = false;

         if (m_logFile != null)
         {
            DateTime time = System.DateTime.Now;
            // The timestamp is DateTime.Now formatted with the current culture; with no open file
            // nothing is written and false is returned.
            string txt = "[" + time.ToString() + "] " + line;
            m_logFile.WriteLine(txt);
            if (m_bLogToConsole)
            {
               Console.WriteLine(txt);
            }
            rc = true;

            if (m_bAutoFlush)
               m_logFile.Flush();
         }

         return rc;
      }


      public void Flush()
      {
         if (m_logFile != null)
            m_logFile.Flush();
      }
   }
}
