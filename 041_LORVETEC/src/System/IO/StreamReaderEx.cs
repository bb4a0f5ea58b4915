using System.IO;
using System.Text;

namespace System.IO
{
	/// <summary>
	/// Extended StreamReader which allows the reader to roll back one line and be re-read.
	/// </summary>
	internal class StreamReaderEx : StreamReader
	{
		/// <summary>
		/// Holds the most recent line returned so that RollBack can hand it out once more.
		/// </summary>
		private string m_lastLine;
		private bool m_bRolledBack;

		public StreamReaderEx(string fileName)
			: this(fileName, Encoding.Default)
		{
		}

		public StreamReaderEx(string fileName, Encoding encoder)

			: base(fileName, encoder)
		{
			m_lastLine = null;
			m_bRolledBack = false;
		}

		/// <summary>
		/// After a rollback this returns the cached line without reading ahead, then clears the
		/// flag.
		/// </summary>
		public override string ReadLine()
		{
			if (m_bRolledBack)
			{
				m_bRolledBack = false;
			}
			else
			{
				m_lastLine = base.ReadLine();
			}
			return m_lastLine;
		}

		/// <summary>
		/// Roll back the reader to the last line
		/// </summary>
		/// <returns></returns>
		public bool RollBack()
		{
			// Only one step back is allowed, and it is refused at end of file or before the first
			// read.
			if ((m_bRolledBack == false) && (m_lastLine != null))
			{
				m_bRolledBack = true;
				return true;
			}
			return false;	
		}

		/// <summary>
		/// Keep reading however many lines and return the correct line.
		/// Returns null if no line is acquired.
		/// </summary>
		/// <param name="nCount"></param>
		/// <returns></returns>
		public string ReadLine(int nCount)
		{
			string strRH = "";

			// Reads nCount + 1 lines and returns the last one; nCount 0 behaves like ReadLine().
			for (int i = 0; i <= nCount; i++)
			{
				strRH = ReadLine();
				if (strRH == null)
				{
					break;
				}
			}

			return strRH;
		}
	}
}
