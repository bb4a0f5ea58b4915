/*
 * Lets the last line read be pushed back once: the ReadLine override caches each line, RollBack
 * sets a flag, and the next ReadLine returns the cached line instead of reading. ReadLine(int)
 * goes through the same override, so it uses up a pending rollback first.
 */
using System.Text;
using System.IO;

namespace System.IO
{
    /// <summary>
    /// Simple exending class for StreamReader that has rollback capability.
    /// </summary>
    internal class StreamReaderEx : StreamReader
    {
        private string m_lastLine;
        private bool m_bRolledBack;
       
        public StreamReaderEx(string fileName)
            : this(fileName, System.Text.Encoding.Default)
        {
        }

        public StreamReaderEx(string fileName, System.Text.Encoding encoder)
            : base(fileName, encoder)
        {
            m_lastLine = null;
            m_bRolledBack = false;
        }

        public override string ReadLine()
        {
            if (m_bRolledBack == true)
                m_bRolledBack = false;
            else
                m_lastLine = base.ReadLine();

            return m_lastLine;
        }

        public bool RollBack()
        {
            // Fails when a rollback is already pending, or when m_lastLine is null (before the
            // first read or after end of stream).
            if (m_bRolledBack == false && m_lastLine != null)
            {
                this.m_bRolledBack = true;
                return true;
            }

            return false;
        }

        public string ReadLine(int nCount)
        {
            string sLine=""; //Default
            // The bound is inclusive, so nCount+1 lines are read and the last is returned: nCount
            // 2 reads three lines, and a negative nCount returns the empty default.
            for (int i = 0; i <= nCount; i++)
            {
                sLine = this.ReadLine();
                if (sLine == null)
                    break;
            }
            return sLine;
        }
        
    }
}
