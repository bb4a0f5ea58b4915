/*
 * Wraps a StreamWriter that appends timestamped lines to a text file and can echo them to the
 * console. Open closes any earlier writer, creates the folder if needed, optionally deletes the
 * old file and opens for append; LogLine and Flush do nothing while closed. Tracer drives an
 * instance and is consulted during Open to trace the opening.
 */
namespace LORVETEC.Utils
{
using System;
using System.IO;

    /// <summary>
    /// Esta clase se encarga de realizar la traza de la aplicacion con todos los posibles errores del sistema
    /// </summary>
    internal class cLogFile : System.IDisposable
    {
        private StreamWriter m_logFile;

        private string m_fileName;
        /// <summary>
        /// When true, each logged line is flushed at once; otherwise text may stay buffered until
        /// Flush or Close.
        /// </summary>
        private bool m_bAutoFlush;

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

        public string FileName { get { return m_fileName; } }
        public bool AutoFlush { get { return m_bAutoFlush; } set { m_bAutoFlush = value; } }
        public bool LogToConsole { get { return m_bLogToConsole; } set { m_bLogToConsole = value;}}

        /// <summary>
        /// Defaults to true, so every logged line is also written to the console.
        /// </summary>
        private bool m_bLogToConsole = true;


        /// <summary>
        /// Closes any open writer before replacing the file name and flush mode.
        /// </summary>
        public void Open(string fileName, bool createNew, bool bAutoFlush)
        {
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

            // Path.GetDirectoryName returns null for a root path and an empty string for a bare
            // file name; both are skipped so the file lands in the working directory.
            if (!string.IsNullOrEmpty(Path.GetDirectoryName(m_fileName)) && !Directory.Exists(Path.GetDirectoryName(m_fileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_fileName));
            }

            // With createNew the old file is deleted and the writer below opens without append;
            // otherwise lines are appended to the existing file.
            if (createNew && File.Exists(m_fileName))
            {
                File.Delete(m_fileName);
            }

            // While Tracer's own log is being opened, it is not yet open, so this message goes
            // only to the Trace output.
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

        /// <summary>
        /// Safe to call repeatedly; Dispose calls it too, so a using block closes the file.
        /// </summary>
        public void Close()
        {
            // Solo cierra si esta abierto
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


        /// <summary>
        /// Returns false and writes nothing while closed.
        /// </summary>
        public bool LogLine(string line)
        {
            bool logged = false;

            // Escribe la linea solo si el log esta abierto
            if (m_logFile != null)
            {
                DateTime now = DateTime.Now;
                // The timestamp uses the current culture's default date and time format.
                string logline = "[" + now.ToString() + "] " + line;

                m_logFile.WriteLine(logline);
                if (m_bLogToConsole)
                {
                    Console.WriteLine(logline);
                }
                logged = true;

                if (m_bAutoFlush)
                {
                    m_logFile.Flush();
                }
            }

            return logged;
        }

        public void Flush()
        {
            if (m_logFile != null)
            {
                m_logFile.Flush();
            }
        }
    }
}
