using System;
using System.IO;
using System.Diagnostics;
using System.Collections;

namespace System
{

	/// <summary>
	/// Common file management for temporal files.
	/// </summary>
	internal sealed class FileHelper
	{
		/// <summary>
		/// Return a file name of a non existing file.
		/// </summary>
		/// <remarks>
		/// This method is a overload of System.IO.Path.GetTempFileName() to create a file corresponding
		/// to the temporal file name returned.
		/// The care of deleting this temporal file is responsability of the client class.
		/// </remarks>
        /// <returns>
        /// Return a temporal file name of a non existing file.
        /// </returns>
		public static string GetTempFileName()
		{
			// It does me the service of getting a temporal file name and creating it immediatly.
			// Since GetTempFileName creates an empty file, I delete it.
			string sTempFileName = System.IO.Path.GetTempFileName();
			// The returned name is for a file that no longer exists. Nothing reserves it until the
			// caller creates it.
			System.IO.File.Delete(sTempFileName);
			return sTempFileName;
		}

		/// <summary>
		/// Return a file name of a non existing file.
		/// </summary>
		/// <remarks>
		/// This method is a overload of System.IO.Path.GetTempFileName() to create a file corresponding
		/// to the temporal file name returned.
		/// The care of deleting this temporal file is responsability of the client class.
		/// </remarks>
        /// <returns>
        /// Return a temporal file name of a non existing file.
        /// </returns>
		public static string GetTempFileName(string sExtension)
		{
			// It does me the service of getting a temporal file name and creating it immediatly.
			// Since GetTempFileName creates an empty file, I delete it.
			string sTempFileName = System.IO.Path.GetTempFileName();
			File.Delete(sTempFileName);
			// The extension is changed after the delete, so "tmpA1.tmp" with "xml" becomes
			// "tmpA1.xml". That name was never created by GetTempFileName and may already exist.
			sTempFileName = System.IO.Path.ChangeExtension(sTempFileName, sExtension);
			return sTempFileName;
		}

		public static void TraceFile(string sTraceFileName, string sMessage)
		{
			bool bFileExist = File.Exists(sTraceFileName);
			// The static lock serializes writers inside this process only.
			lock (ms_oSemaphore)
			{
				try
				{
					// Write failures are swallowed so that tracing never throws to the caller.
					TextWriter oTw = new StreamWriter(sTraceFileName, true, System.Text.Encoding.ASCII);

					
					// The header goes out only when the file did not exist before this call.
					if (!bFileExist)
					{
						oTw.WriteLine("--------------------------------------------------------");
						oTw.WriteLine("Fichero traceo de estado de aplicacion.");
						oTw.WriteLine("--------------------------------------------------------");				
					}

					DateTime oDTTime = DateTime.Now;
					// The timestamp line reads "date - time : ms". Milliseconds are not
					// zero-padded, so 7 ms prints as "7".
					oTw.WriteLine(DateTime.Now.ToShortDateString() + " - " + oDTTime.ToLongTimeString() + " : " + oDTTime.Millisecond.ToString());
					oTw.WriteLine(sMessage + System.Environment.NewLine);
					oTw.Flush();

					oTw.Close();
				}
				catch(Exception e)
				{
					string sMsg = e.ToString();
				}
			}
		}

		/// <summary>
		/// Writes all messages as one block, followed by a timestamp line ending in "-&gt; FIN"
		/// that marks the block's end.
		/// </summary>
		public static void TraceFile(string sTraceFileName, string[] pMessages)
		{
			bool bFileExist = File.Exists(sTraceFileName);
			lock (ms_oSemaphore)
			{
				try
				{
					TextWriter oTw = new StreamWriter(sTraceFileName, true, System.Text.Encoding.ASCII);

					
					if (!bFileExist)
					{
						oTw.WriteLine("--------------------------------------------------------");
						oTw.WriteLine("Fichero traceo de estado de aplicacion.");
						oTw.WriteLine("--------------------------------------------------------");				
					}

					DateTime oDTTime = DateTime.Now;
					// An empty array still writes the timestamp line.
					for (int nI = 0; nI < pMessages.GetLength(0); nI++)
						oTw.WriteLine(pMessages[nI]);
					oTw.WriteLine(DateTime.Now.ToShortDateString() + " - " + oDTTime.ToLongTimeString() + " : " + oDTTime.Millisecond.ToString() + " -> FIN");
					oTw.WriteLine(System.Environment.NewLine);
					oTw.Flush();

					oTw.Close();
				}
				catch(Exception e)
				{
					string sMsg = e.ToString();
				}
			}
		}

		/// <summary>
		/// Returns directory with a '\\' at the end of name
		/// </summary>
		/// <param name="sDirectory">Dir name</param>
		/// <returns>New name with a '\\'</returns>
		public static string NormalizeDirectory(string sDirectory)
		{

			// Accepts either '\\' or '/' as an existing separator and appends the platform
			// separator otherwise. An empty string throws because index -1 is read.
			return	sDirectory[sDirectory.Length-1] != '\\' && sDirectory[sDirectory.Length-1] != '/' ?
				sDirectory + Path.DirectorySeparatorChar	:
					sDirectory;
		}

		/// <summary>
		/// Returns the file and directory names accomplishing the pattern definition.
		/// </summary>
		/// <param name="sPathPattern">Ex. C:\\Regs\\*.* / C:\\Regs\\*.Reg / C:\\*.Reg / C:\\Reg.* ...</param>
		/// <param name="oFileAttributes"> FileAttributes flag</param>
		/// <param name="bRecursive">True if recursive search</param>
		public static string[] GetFileNames(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive)
		{
			ArrayList pFileNames = new ArrayList();
			GetFiles(sPathPattern, oFileAttributes, bRecursive, ref pFileNames);
			// Always returns an array, empty when nothing matched.
			if (pFileNames != null && pFileNames.Count > 0)
			{
				int nI = 0;
				string[] pFiles = new string[pFileNames.Count];
				foreach (FileInfo oFileInfo in pFileNames)
					pFiles[nI++] =  oFileInfo.FullName;
				return pFiles;
			}
			else
				return new string[0]; 
		}

		/// <summary>
		/// Returns the file and directory names accomplishing the pattern definition.
		/// </summary>
		/// <param name="sPathPattern">Ex. C:\\Regs\\*.* / C:\\Regs\\*.Reg / C:\\*.Reg / C:\\Reg.* ...</param>
		/// <param name="bRecursive">True if recursive search</param>
		public static string[] GetFileNames(string sPathPattern, bool bRecursive)
		{
			// A file matches when it carries any of these attribute bits.
			return GetFileNames(sPathPattern, FileAttributes.Archive | FileAttributes.Normal, bRecursive);
		}

		/// <summary>
		/// Returns the file and directory names accomplishing the pattern definition.
		/// </summary>
		/// <param name="sRootPath">Ex. C:\\Regs\\  , sRootPath must be' a root path( finish in '\\' or '/' not finish with '\\*.*', '\\*.png', ...)</param>
		/// <param name="sFilePattern">Ex. *.* , *.Reg, Reg.* ...</param>
		/// <param name="oFileAttributes"> FileAttributes flag</param>
		/// <param name="bRecursive">True if recursive search</param>
		/// <param name="pFileInfos">In-Out Arraylist of fileInfo in path which accomplish pattern definition</param>
		private static void GetFiles(string sRootPath, string sFilePattern, FileAttributes oFileAttributes, bool bRecursive, 
			ref ArrayList pFileInfos)
		{
			DirectoryInfo oRootDir = null;
			try
			{
				oRootDir = new DirectoryInfo(sRootPath);
			}
			catch (Exception)
			{
				// If DirectoryInfo rejects the path, it is retried relative to the current
				// directory. A second failure propagates.
				sRootPath = Environment.CurrentDirectory + "\\" + sRootPath;
				oRootDir = new DirectoryInfo(sRootPath);
			}
			Debug.WriteLine("GetFileNames(), Dir=>\n\t" + sRootPath + " Pattern=" + sFilePattern);


			FileInfo[] pFilesInDir = oRootDir.GetFiles(sFilePattern);
			foreach (FileInfo oFileInfo in pFilesInDir)
			{
				// Any overlapping bit is enough; not all requested bits need to be set.
				if ((oFileInfo.Attributes & oFileAttributes) != 0)
				{
					pFileInfos.Add(oFileInfo);
					Debug.WriteLine("\t\tFileName: " + oFileInfo.Name);
				}
			}

			//Searching in all sub-dirs
			if (bRecursive)
			{
				// Each subdirectory is searched with the same pattern and attributes. Errors
				// listing a directory propagate and end the whole search.
				DirectoryInfo[] pDirsInDir = oRootDir.GetDirectories();
				foreach (DirectoryInfo oSubDir in pDirsInDir)
					GetFiles(FileHelper.NormalizeDirectory(oSubDir.FullName), sFilePattern, oFileAttributes, bRecursive, ref pFileInfos);
			}
		}
		
		/// <summary>
		/// Returns a list of file names that accomplish pattern definition.
		/// </summary>
		/// <param name="sPathPattern">Ej. C:\\Maps\\*.Reg, all file with .Reg extension in that path</param>
		/// <param name="oFileAttributes"> FileAttributes flag</param>
		/// <param name="bRecursive">True if recursive search</param>
		/// <param name="pFileInfos">In-Out Arraylist of fileInfo in path which accomplish pattern definition</param>
		private static void GetFiles(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos)
		{
			//First get the folder normalize
			string sDirName = Path.GetDirectoryName(sPathPattern);
			// A pattern with no directory part, such as "*.Reg", is searched in the current
			// directory.
			string sRootFolder = FileHelper.NormalizeDirectory(sDirName.Length > 0 ? sDirName : Environment.CurrentDirectory);
			//Get the file-name pattern
			string sFileSearchPattern = Path.GetFileName(sPathPattern);

			GetFiles(sRootFolder, sFileSearchPattern, oFileAttributes, bRecursive, ref pFileInfos);
		}

		/// <summary>
		/// Used only as the lock object shared by both TraceFile overloads.
		/// </summary>
		private static ArrayList ms_oSemaphore = new ArrayList();
	}
}
