/*
 * Static helpers for files and for the running application. FileHelper makes temp file names,
 * reads file sizes, finds a file dialog filter index, and appends trace messages to a log under a
 * shared lock. It also normalizes directory paths and lists files: the public GetFileNames calls a
 * GetFiles that splits the pattern, which calls a recursive directory walker that fills a FileInfo
 * list and, optionally, a parallel list of relative paths. ApplicationHelper splits a command line
 * into tokens that respect double quotes, then looks up "name" or "name=value" arguments
 * case-insensitively. It also reports the process path and the user and domain name, adds private
 * probing paths, and finds the focused control in the active form.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Xml.XPath;

namespace System
{
	internal sealed class FileHelper
	{
		#region Public methods
		/// <summary>
		/// Path.GetTempFileName creates an empty file to reserve a unique name; deleting it right
		/// away returns only the name, so the caller must create the file.
		/// </summary>
		public static string GetTempFileName()
		{
			string sTemplName = IO.Path.GetTempFileName();
			IO.File.Delete(sTemplName);
			return sTemplName;
		}
		/// <summary>
		/// Changing the extension gives a name the system never reserved; for example "tmp1A.tmp"
		/// with "xml" becomes "tmp1A.xml".
		/// </summary>
		public static string GetTempFileName(string sExtension)
		{
			string sTemplName = IO.Path.GetTempFileName();
			IO.File.Delete(sTemplName);
			return IO.Path.ChangeExtension(sTemplName, sExtension);
		}
		/// <summary>
		/// Returns 0 both for a missing file and for an empty one. The file is opened read-only
		/// just to read its length.
		/// </summary>
		public static long GetFileSize(string sFilename)
		{
			if (IO.File.Exists(sFilename) == true)
			{
				using (IO.FileStream oStream = new IO.FileStream(sFilename, IO.FileMode.Open, IO.FileAccess.Read))
				{
					return oStream.Length;
				}
			}
			return 0;	
		}
		/// <summary>
		/// sFilterExtensions uses the dialog format "desc|patterns|desc|patterns", so odd indexes
		/// hold the patterns and the result is a 1-based filter index. For "Text|*.txt|All|*.*" and
		/// "a.TXT", the match is at ii=1, giving (1+1)/2 = 1.
		/// </summary>
		public static int GetFilterIndex(string sFileName, string sFilterExtensions)
		{
      string [] astrItems = sFilterExtensions.Split(new char[]{'|'});
			
			if (sFileName != null && sFileName.Length > 0)
			{
				// Both sides are lowercased, so the comparison ignores case. It is an exact string
				// match, so a pattern such as "*.*" never matches a specific extension.
				string sOriginalExtension = "*" + IO.Path.GetExtension(sFileName).ToLower();
				for (int ii = 1; ii < astrItems.Length; ii += 2)
				{
					foreach (string sFilter in astrItems[ii].Split(new char[]{';',','}))
					{
						if (sFilter.ToLower() == sOriginalExtension)
							return (ii + 1) / 2;
					}
				}
			}
			// With no match and an even item count, the result is the last filter, such as 2
			// ("All") in the example above; otherwise it is 1.
			return (astrItems != null && astrItems.GetLength(0) % 2 == 0 ? astrItems.GetLength(0) / 2 : 1);
		}		
		/// <summary>
		/// Appends to the file in ASCII and writes the header only when the file did not exist
		/// before. The lock serializes writers within this process, and any exception is swallowed
		/// so tracing never throws to the caller.
		/// </summary>
		public static void TraceFile(string sTraceFileName, string sMessage)
		{
			lock(ms_oSemaphore)
			{
				try
				{
					bool bExists = File.Exists(sTraceFileName);
					TextWriter oWriter = new StreamWriter(sTraceFileName, true, System.Text.Encoding.ASCII);
					if (bExists == false)
					{
						oWriter.WriteLine("--------------------------------------------------------");
						oWriter.WriteLine("Fichero traceo de estado de aplicacion.");
						oWriter.WriteLine("--------------------------------------------------------");
					}

					DateTime dtNow = DateTime.Now;
					// The timestamp line is the short date, then the long time, then the
					// milliseconds after a colon.
					oWriter.WriteLine(DateTime.Now.ToShortDateString() + " - " + dtNow.ToLongTimeString() + " : " + dtNow.Millisecond.ToString());
					oWriter.WriteLine(sMessage + Environment.NewLine);
					oWriter.Flush();
					oWriter.Close();	
				}
				catch(Exception oException)
				{
					string sError = oException.ToString();
				}
			}
		}
		/// <summary>
		/// Writes every message first, then one timestamp line tagged "-&gt; FIN" that closes the
		/// block.
		/// </summary>
		public static void TraceFile(string sTraceFileName, string[] pMessages)
		{
			lock(ms_oSemaphore)
			{
				try
				{
					bool bExists = File.Exists(sTraceFileName);
					TextWriter oWriter = new StreamWriter(sTraceFileName, true, System.Text.Encoding.ASCII);
					if (bExists == false)
					{
						oWriter.WriteLine("--------------------------------------------------------");
						oWriter.WriteLine("Fichero traceo de estado de aplicacion.");
						oWriter.WriteLine("--------------------------------------------------------");
					}

					DateTime dtNow = DateTime.Now;
					for (int ii = 0; ii < pMessages.GetLength(0); ii++)
						oWriter.WriteLine(pMessages[ii]);
					oWriter.WriteLine(DateTime.Now.ToShortDateString() + " - " + dtNow.ToLongTimeString() + " : " + dtNow.Millisecond.ToString() + " -> FIN");
					oWriter.WriteLine(Environment.NewLine);
					oWriter.Flush();
					oWriter.Close();	
				}
				catch(Exception oException)
				{
					string sError = oException.ToString();
				}
			}
		}
		#endregion
		#region Directory naming & paths
		/// <summary>
		/// Removes exactly one trailing '\\' or '/'. Null and empty input come back unchanged.
		/// </summary>
		public static string UnnormalizeDirectory(string sDirectory)
		{
			int iLength = (sDirectory != null ? sDirectory.Length : 0);
			return (iLength > 0 && (sDirectory[iLength - 1] == '\\' || sDirectory[iLength - 1] == '/') ? sDirectory.Substring(0, iLength - 1) : sDirectory);
		}
		/// <summary>
		/// Adds a separator only when there is no trailing slash. Null or empty input becomes
		/// ".\\", the current directory.
		/// </summary>
		public static string NormalizeDirectory(string sDirectory)
		{
			return (sDirectory != null && sDirectory.Length > 0 ? (sDirectory[sDirectory.Length - 1] == '\\' || sDirectory[sDirectory.Length - 1] == '/' ? sDirectory : sDirectory + IO.Path.DirectorySeparatorChar) : ".\\");
		}
		/// <summary>
		/// Wraps the name in double quotes so a path with spaces stays one command-line argument.
		/// </summary>
		public static string NormalizeFileName(string sFileName)
		{
			return "\"" + sFileName + "\"";
		}		
		#endregion
		#region Directory files

    /// <summary>
    /// When pOutRelativePaths is not null, it gets one entry per returned file, in the same order:
    /// that file's directory relative to the pattern's root.
    /// </summary>
    public static string[] GetFileNames(string sPathPattern, IO.FileAttributes oFileAttributes, bool bRecursive, ArrayList pOutRelativePaths)
		{
			ArrayList oFileInfoItems = new ArrayList();
			GetFiles(sPathPattern, oFileAttributes, bRecursive, ref oFileInfoItems, ref pOutRelativePaths);
			if (oFileInfoItems != null && oFileInfoItems.Count > 0)
			{
				int iIndex = 0;
				string[] astrFileNames = new string[oFileInfoItems.Count];
				foreach (IO.FileInfo oFileInfo in oFileInfoItems)
					astrFileNames[iIndex++] = oFileInfo.FullName;
				return astrFileNames;
			}
			return new string[0];
		}
    public static string[] GetFileNames(string sPathPattern, IO.FileAttributes oFileAttributes, bool bRecursive)
		{
			return GetFileNames(sPathPattern, oFileAttributes, bRecursive, null);
		}    
		public static string[] GetFileNames(string sPathPattern, bool bRecursive, ArrayList pOutRelativePaths)
		{
			// A file is included if it has either the Archive or the Normal attribute.
			return GetFileNames(sPathPattern, IO.FileAttributes.Archive | IO.FileAttributes.Normal, bRecursive, pOutRelativePaths);
		}
		public static string[] GetFileNames(string sPathPattern, bool bRecursive)
		{
			return GetFileNames(sPathPattern, IO.FileAttributes.Archive | IO.FileAttributes.Normal, bRecursive, null);
		}
    /// <summary>
    /// sFirstRootPath is the root of the whole walk. bFirstLevel is true only on the first call,
    /// because the caller passes the same string for both paths.
    /// </summary>
    private static void GetFiles(string sRootPath, string sFirstRootPath, string sFilePattern, IO.FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos, ref ArrayList pOutRelativePaths)
		{
			// Verificación de que existe el directorio
			if (IO.Directory.Exists(sRootPath) == false) return;			
						
			IO.DirectoryInfo oDirectoryInfo = null;
			bool bFirstLevel = (sRootPath == sFirstRootPath);
      
      try
			{ oDirectoryInfo = new IO.DirectoryInfo(sRootPath); }
			catch (Exception)
			{
				// If the DirectoryInfo constructor throws, the path is retried with the current
				// directory in front.
				sRootPath = Environment.CurrentDirectory + "\\" + sRootPath;
				oDirectoryInfo = new IO.DirectoryInfo(sRootPath);
			}
			// The root is replaced by its normalized full path so that it is a prefix of the
			// FullName-based paths of the subdirectories. With root "C:\\data\\" and subdirectory
			// "C:\\data\\a\\", the relative path is "a\\".
			if (bFirstLevel == true)
				sRootPath = sFirstRootPath = NormalizeDirectory(oDirectoryInfo.FullName);
			Debug.WriteLine("GetFileNames(), Dir=>\n\t" + sRootPath + " Pattern=" + sFilePattern);
			
			// Obtencion de ficheros para el directorio actual
			IO.FileInfo[] aoFileInfos = oDirectoryInfo.GetFiles(sFilePattern);
			for (int ii = 0; ii < aoFileInfos.Length; ii++)
			{
				IO.FileInfo oFileInfo = aoFileInfos[ii];
				// The file is kept when its attributes share at least one flag with the mask.
				if ((oFileInfo.Attributes & oFileAttributes) != 0)
				{
					pFileInfos.Add(oFileInfo);
          if (pOutRelativePaths != null)
            pOutRelativePaths.Add(sRootPath.Substring(sFirstRootPath.Length));
					Debug.WriteLine("\t\tFileName: " + oFileInfo.Name);
				}
			}
			// sFirstRootPath passes down unchanged, so every relative path is measured from the
			// original root.
			if (bRecursive == true)
			{
				// Recuperacion de subdirectorios
				IO.DirectoryInfo[] aoDirectoryChild = oDirectoryInfo.GetDirectories();
				for (int ii = 0; ii < aoDirectoryChild.Length; ii++)
				{
					IO.DirectoryInfo oDirectory = aoDirectoryChild[ii];
					GetFiles(NormalizeDirectory(oDirectory.FullName), sFirstRootPath, sFilePattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
				}
			}

		}
    private static void GetFiles(string sPathPattern, IO.FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos, ref ArrayList pOutRelativePaths)
		{
			// Several patterns separated by ';' are handled in turn and all append to the same
			// lists. Files that match more than one pattern are added again.
			if (sPathPattern.IndexOf(';') != -1)
			{
        string[] astrPathPatterns = sPathPattern.Split(new char[]{';'});
				foreach(string sPath in astrPathPatterns)
					GetFiles(sPath, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
      }
			else
			{
				// "C:\\logs\\*.txt" gives root "C:\\logs\\" and pattern "*.txt". A bare "*.txt"
				// has an empty directory name, so NormalizeDirectory makes it ".\\".
				string sRootPath = NormalizeDirectory(IO.Path.GetDirectoryName(sPathPattern));
				string sFilePattern = IO.Path.GetFileName(sPathPattern);
				GetFiles(sRootPath, sRootPath, sFilePattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
			}
		}
		#endregion
		#region Private data
		/// <summary>
		/// Lock object shared by both TraceFile overloads.
		/// </summary>
		private static ArrayList ms_oSemaphore = new ArrayList();
		#endregion
	}
	
	internal sealed class ApplicationHelper
	{
		#region Get the path of the currently executed program
		public static string ExecutablePath
		{
			get	{ return Diagnostics.Process.GetCurrentProcess().MainModule.FileName; }
		}
		#endregion
		#region Command line handling methods
		public static string[] GetCommandLineArgs(string sCommandLine)
		{
			if (sCommandLine != null && sCommandLine.Length > 0)
			{
				// iSubLength tracks the offset in the original string just after each token, so
				// the character there shows whether the token ended at a quote or a space. For `a
				// "b c" d` the tokens are a, "", b, c, "", d. The "" before b opens quote mode, "b
				// " accumulates, and c closes it as "b c", so the result is [a, b c, d].
				string[] astrTokens = sCommandLine.Split(new char[]{'"', ' '});
				ArrayList oItems = new ArrayList(astrTokens.GetLength(0));
				string sTextDoubleQuoted = String.Empty;
				bool bStartingDoubleQuoted = false;
				int iIndex = 0;
				int iLength = astrTokens.GetLength(0);
				int iSubLength = 0;
				while(iIndex < iLength)
				{
					iSubLength += astrTokens[iIndex].Length;
					// The increment happens only when the offset is inside the string; at the end
					// of the string the last token goes to the space branch.
					if (iSubLength < sCommandLine.Length && sCommandLine[iSubLength++] == '"')
					{
						if (bStartingDoubleQuoted == true)
						{
							oItems.Add(sTextDoubleQuoted + astrTokens[iIndex]);
							sTextDoubleQuoted = string.Empty;
							bStartingDoubleQuoted = false;
						}
						else
						{
							sTextDoubleQuoted = astrTokens[iIndex];
							bStartingDoubleQuoted = true;
						}
					}
					else
					{
						if (bStartingDoubleQuoted == true)
							sTextDoubleQuoted += astrTokens[iIndex] + " ";
						else if (astrTokens[iIndex].Length > 0)
							oItems.Add(astrTokens[iIndex]);
					}
					iIndex++;
				}
				// Text collected after an opening quote that never closes is still emitted, with
				// its trailing space.
				if (sTextDoubleQuoted.Length > 0)
					oItems.Add(sTextDoubleQuoted);
				return (string[])oItems.ToArray(typeof(string));
			}
			return new string[0];
		}
		/// <summary>
		/// An item that splits into exactly two parts on '=' is treated as name=value. Any other
		/// item, such as a flag or "a=b=c", matches only when the whole item equals sName, and its
		/// value is then empty. The first match wins, and pValue is empty on failure.
		/// </summary>
		public static bool GetCommandLineArgument(string[] pCommandItems, string sName, out string pValue)
		{
			if (pCommandItems != null)
			{
				int iIndex = 0;
				int iLength = pCommandItems.GetLength(0);
				while(iIndex < iLength)
				{
					string[] pItems = pCommandItems[iIndex].Split(new char[]{'='});
					if (pItems.GetLength(0) == 2)
					{
						if (string.Compare(sName, pItems[0], true) == 0)
						{
							pValue = pItems[1];
							return true;
						}
					}
					else if (string.Compare(sName, pCommandItems[iIndex], true) == 0)
					{
						pValue = string.Empty;
						return true;
					}

					iIndex++;
				}			
			}
			pValue = string.Empty;
			return false;
		}
		public static bool GetCommandLineArgument(string[] pCommandItems, string sName)
		{
			string sValue;
			return GetCommandLineArgument(pCommandItems, sName, out sValue);
		}
		public static bool GetCommandLineArgument(string sCommandLine, string sName, out string pValue)
		{
			string[] astrCommandLineArgs = GetCommandLineArgs(sCommandLine);
			return GetCommandLineArgument(astrCommandLineArgs, sName, out pValue);
		}
		public static bool GetCommandLineArgument(string sCommandLine, string sName)
		{
			string sValue;
			return GetCommandLineArgument(sCommandLine, sName, out sValue);
		}
		/// <summary>
		/// Items are scanned in order and every equivalent name is tried on each one, so the
		/// earliest matching item wins whatever the order of the names.
		/// </summary>
		public static bool GetCommandLineArgument(string[] pCommandItems, string[] pEquivalentNames, out string pValue)
		{
			if (pCommandItems != null)
			{
				int iIndex = 0;
				int iLength = pCommandItems.GetLength(0);
				int iEqIndex = 0;
				int iEqLength = pEquivalentNames.GetLength(0);
				while(iIndex < iLength)
				{
					string[] pItems = pCommandItems[iIndex].Split(new char[]{'='});
					iEqIndex = 0;
					while (iEqIndex < iEqLength)
					{
						if (pItems.GetLength(0) == 2)
						{
							if (string.Compare(pEquivalentNames[iEqIndex], pItems[0], true) == 0)
							{
								pValue = pItems[1];
								return true;
							}
						}
						else if (string.Compare(pEquivalentNames[iEqIndex], pCommandItems[iIndex], true) == 0)
						{
							pValue = string.Empty;
							return true;
						}
						iEqIndex++;
					}
					iIndex++;
				}			
			}
			pValue = string.Empty;
			return false;
		}
		public static bool GetCommandLineArgument(string[] pCommandItems, string[] pEquivalentNames)
		{
			string sValue;
			return GetCommandLineArgument(pCommandItems, pEquivalentNames, out sValue);
		}
		public static bool GetCommandLineArgument(string sCommandLine, string[] pEquivalentNames, out string pValue)
		{
			string[] astrCommandLineArgs = GetCommandLineArgs(sCommandLine);
			return GetCommandLineArgument(astrCommandLineArgs, pEquivalentNames, out pValue);
		}
		public static bool GetCommandLineArgument(string sCommandLine, string[] pEquivalentNames)
		{
			string sValue;
			return GetCommandLineArgument(sCommandLine, pEquivalentNames, out sValue);
		}
		#endregion
		#region Application/User data
		public static string UserDomainName
		{
			get
				{
					string sUserDomain = Environment.GetEnvironmentVariable("USERDOMAIN");
					return (sUserDomain != null && sUserDomain.Length > 0 && string.Compare(sUserDomain, Environment.UserName, true) != 0 ? sUserDomain.ToLower() + "\\" + Environment.UserName : Environment.UserName);
				}
		}
		#endregion
		#region Plugin/Private path methods
		/// <summary>
		/// Returns false if any append throws; paths appended before the failure stay appended.
		/// </summary>
		public static bool AppendPrivatePath(string[] pRelativePaths)
		{
			try
			{
				AppDomain oAppDomain = AppDomain.CurrentDomain;
				foreach(string sRelativePath in pRelativePaths)
					oAppDomain.AppendPrivatePath(sRelativePath);
				return true;
			}
			catch(Exception oException)
			{
				string strError = oException.Message;
			}
			return false;
		}
		public static bool AppendPrivatePath(string sRelativePath)
		{
			string[] pPaths = {sRelativePath};
			return AppendPrivatePath(pPaths);
		}
		#endregion
		#region Get Ative Form/Control
		public static Form GetActiveForm()
		{
			return Form.ActiveForm;
		}
		/// <summary>
		/// Searches the active form's controls depth-first for the focused control. Returns null
		/// when there is no active form or no control has focus.
		/// </summary>
		public static Control GetActiveControl()
		{
			Form oForm = Form.ActiveForm;
			return (oForm != null ? GetActiveControl(oForm.Controls) : null);
		}
		/// <summary>
		/// Children are searched before the control itself, so the deepest focused control is
		/// returned rather than its container.
		/// </summary>
		static Control GetActiveControl(Control ctl)
		{
			Control ctlTmp = null;
			foreach(Control c in ctl.Controls)
			{
				if ((ctlTmp = GetActiveControl(c)) != null)
					return ctlTmp;
			}
			return ((ctl.Focused == true) ? ctl : null);
		}
		static Control GetActiveControl(Control.ControlCollection ctls)
		{
			Control ctlTmp = null;
			foreach(Control c in ctls)
			{
				if ((ctlTmp = GetActiveControl(c)) != null)
					return ctlTmp;
			}
			return null;
		}
		#endregion		
	}
}
