using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace System
{
	#region FileHelper class

	/// <summary>
	/// A helper class containing static methods for manipulating files
	/// </summary>
	internal sealed class FileHelper
	{
		//Globals
		private static ArrayList ms_oSemaphore = new ArrayList();
		/// <summary>
		/// Gets a temporary file name with the .tmp extension
		/// </summary>
		/// <returns>A temporary file name with the .tmp extension</returns>
		public static string GetTempFileName()
		{
			// Path.GetTempFileName creates an empty file to reserve the name; deleting it leaves
			// only the name, so the caller must create the file itself and another process could
			// claim the name in between.
			string temp = Path.GetTempFileName();
			File.Delete(temp);
			return temp;
		}


		/// <summary>
		/// Gets a temporary file name with a specified extension
		/// </summary>
		/// <param name="sExtension">File's extension</param>
		/// <returns>A temporary file name with the specified extension</returns>
		public static string GetTempFileName(string sExtension)
		{
			// The .tmp file reserved here is deleted before the extension changes, so neither the
			// reserved name nor the returned name exists on disk when this returns.
			string temp = Path.GetTempFileName();
			File.Delete(temp);
			return Path.ChangeExtension(temp,sExtension);
		}


		/// <summary>
		/// Gets a specifed file's size
		/// </summary>
		/// <param name="sFilename">Path and name of the file</param>
		/// <returns>The size of the specified file</returns>
		public static long GetFileSize(string sFilename)
		{
			// A missing file gives 0, the same as an empty file, so callers cannot tell the two
			// apart. An existing file that cannot be opened for reading still throws.
			if (File.Exists(sFilename))
			{
				using (FileStream fs = new FileStream(sFilename, FileMode.Open, FileAccess.Read))
				{
					return fs.Length;
				}
			}
			else
				return 0;
		}


		/// <summary>
		/// Gets an index for the filter corresponding to a specified file's extension.
		/// </summary>
		/// <param name="sFileName">File name</param>
		/// <param name="sFilterExtensions">Extensions'filter</param>
		/// <returns>The one-based index of the filter for the specified file</returns>
		public static int GetFilterIndex(string sFileName, string sFilterExtensions)
		{
			// FilterString of the form: "Ficheros fuentes|*.cs;*.h|Todos los ficheros|*.*"
			string[] filterParts=sFilterExtensions.Split('|');
			int i,j;

			// With a null or empty file name no extension is compared and the fallback rule below
			// picks the index.
			if(sFileName!=null && sFileName.Length>0)
			{
				// Only the last extension counts and the match ignores case, so "Data.TAR.CS"
				// becomes "*.cs". A name without an extension gives "*", which matches only a bare
				// "*" entry.
				string extension="*"+Path.GetExtension(sFileName).ToLower();
				// Odd positions of the split filter hold the pattern lists and even positions hold
				// the descriptions, so the step is 2. Position i maps to one-based index (i+1)/2;
				// for "A|*.a|B|*.b", i=3 gives 2.
				for(i=1, j=filterParts.Length; i<j; i+=2)
				{
					// A pattern list may be separated by ';' or ','. Each entry must match
					// exactly, so "*.*" never matches a specific extension.
					string[] extensions=filterParts[i].Split(';',',');
					foreach(string s in extensions)
						if(s.ToLower()==extension)
							return (i+1)/2;
				}
			}

			// With no match, an even number of parts (well-formed pairs) selects the last filter,
			// often "*.*". An odd count, meaning a malformed filter, selects the first filter. For
			// example, 4 parts give index 2.
			if(filterParts==null || (filterParts.GetLength(0))%2!=0)
				return 1;
			return filterParts.GetLength(0)/2;
		}


		/// <summary>
		/// Traces a message to a file
		/// </summary>
		/// <param name="sTraceFileName">Trace file path and name</param>
		/// <param name="sMessage">Message to trace</param>
		public static void TraceFile(string sTraceFileName, string sMessage)
		{
			// This is checked before taking the lock, so two threads writing a new file can both
			// see it as missing and both write the header.
			bool bAppend = File.Exists(sTraceFileName);
			// The shared static list serves only as a lock object. It serializes writers inside
			// this process only, not across processes.
			lock (ms_oSemaphore)
			{
				// Any failure to open or write is swallowed, so tracing never throws to the caller
				// and a failed trace is lost without notice.
				try
				{
					// The writer is not in a using block, so an exception after opening leaves the
					// file handle to finalization. Non-ASCII characters are written as '?'.
					TextWriter oFileStream = new StreamWriter(sTraceFileName, true, Encoding.ASCII);
					if (!bAppend)
					{
						oFileStream.WriteLine("--------------------------------------------------------");
						oFileStream.WriteLine("Fichero traceo de estado de aplicacion.");
						oFileStream.WriteLine("--------------------------------------------------------");
					}
					DateTime oTraceTime = DateTime.Now;
					// The date comes from a second DateTime.Now call, so it can differ from
					// oTraceTime if midnight passes between the two calls.
					oFileStream.WriteLine(DateTime.Now.ToShortDateString() + " - " + oTraceTime.ToLongTimeString() + " : " + oTraceTime.Millisecond.ToString());
					oFileStream.WriteLine(sMessage + Environment.NewLine);
					oFileStream.Flush();
					oFileStream.Close();
				}
				catch (Exception ex)
				{
					ex.ToString();
				}
			}
		}


		/// <summary>
		/// Traces an array of messages to a file
		/// </summary>
		/// <param name="sTraceFileName">Trace file path and name</param>
		/// <param name="pMessages">Array of messages to trace</param>
		public static void TraceFile(string sTraceFileName, string[] pMessages)
		{
			bool bAppend = File.Exists(sTraceFileName);
			lock (ms_oSemaphore)
			{
				try
				{
					TextWriter oFileStream = new StreamWriter(sTraceFileName, true, Encoding.ASCII);
					if (!bAppend)
					{
						oFileStream.WriteLine("--------------------------------------------------------");
						oFileStream.WriteLine("Fichero traceo de estado de aplicacion.");
						oFileStream.WriteLine("--------------------------------------------------------");
					}

					DateTime oTraceTime = DateTime.Now;
					// A null pMessages throws inside the try and is swallowed, so nothing is
					// written, not even the FIN line.
					for (int iMsg = 0; iMsg < pMessages.GetLength(0); ++iMsg)
					{
						oFileStream.WriteLine(pMessages[iMsg]);
					}
					oFileStream.WriteLine(DateTime.Now.ToShortDateString() + " - " + oTraceTime.ToLongTimeString() + " : " + oTraceTime.Millisecond.ToString() + " -> " + "FIN");
					oFileStream.WriteLine(Environment.NewLine);
					oFileStream.Flush();
					oFileStream.Close();
				}
				catch (Exception ex)
				{
					ex.ToString();
				}
			}
		}


		/// <summary>
		/// Unnormalize a specified directory path (remove '\' at the end of the path)
		/// </summary>
		/// <param name="sDirectory">path to unnormalize</param>
		/// <returns>string. Unnormalized path.</returns>
		public static string UnnormalizeDirectory(string sDirectory)
		{
			// A null or empty input is returned unchanged. Only one trailing separator is removed,
			// so "c:\dir\\" becomes "c:\dir\".
			int iDirLength = sDirectory != null ? sDirectory.Length : 0;
			if (iDirLength > 0)
			{
				if (sDirectory[iDirLength - 1] == '\\' || sDirectory[iDirLength - 1] == '/')
				{
					return sDirectory.Substring(0, iDirLength - 1);
				}
			}
			return sDirectory;
		}



		/// <summary>
		/// Normalize a specified directory path: add '.\' if parameter is null or empty, add '\' at the end of the path  
		/// Test for file path normalization: DirectoryInfo oInfo = new DirectoryInfo("c:\\winnt/testfilehelper\\")
		/// </summary>
		/// <param name="sDirectory">Path to normalize</param>
		/// <returns>string. normalized path.</returns>
		public static string NormalizeDirectory(string sDirectory)
		{
			// An empty or null path means the current directory.
			if (sDirectory == null || sDirectory.Length <= 0)
			{
				return @".\";
			}
			// Both '\' and '/' count as already terminated, so "c:\x/" is left as it is.
			if (sDirectory[sDirectory.Length - 1] != '\\' && sDirectory[sDirectory.Length - 1] != '/')
			{
				return sDirectory + Path.DirectorySeparatorChar;
			}
			return sDirectory;
		}


		/// <summary>
		/// Encloses a specified file path in double quotes.
		/// </summary>
		/// <param name="sFileName">File path to enclose</param>
		/// <returns>The file path between double quotes.</returns>
		public static string NormalizeFileName(string sFileName)
		{
			// Quote characters already in the name are not escaped, and a null name gives "\"\"".
			return "\"" + sFileName + "\"";
		}


		/// <summary>
		///  Retrieves fully qualified path of all file names contained in a pattern + Outputs a list of relative paths of their directories
		/// </summary>
		/// <param name="sPathPattern">Path where to look up, including a pattern (c:\myDocs\*.doc) or multiple patterns separated by ';' (c:\myDocs\*.doc;d:\*.bmp). 
		/// In the latter, multiple paths will be found. If a relative path is specified it will be found relative to the current directory returned by Environment.CurrentDirectory</param>
		/// <param name="pOutRelativePaths">[out] A list storing all relative paths of all founded files.</param>
		/// <param name="oFileAttributes">File attributes of the files that are retrieved.</param>
		/// <param name="bRecursive">If recursive is true all subdirectories of the directory are searched.</param>
		/// <returns>An array of file names of all files which are in sPathPattern (matching the pattern) and meet the requirements of the parameters of the function.</returns> 
		public static string[] GetFileNames(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive, ArrayList pOutRelativePaths)
		{
			// The matches are collected as FileInfo objects and then projected to full names. When
			// relative paths are requested, they line up one-to-one with the returned names.
			ArrayList pAllFiles = new ArrayList();
			GetFiles(sPathPattern, oFileAttributes, bRecursive, ref pAllFiles, ref pOutRelativePaths);
			if (pAllFiles != null && pAllFiles.Count > 0)
			{
				int iCount = 0;
				string[] sNames = new string[pAllFiles.Count];
				foreach (FileInfo oFileInfo in pAllFiles)
				{
					sNames[iCount++] = oFileInfo.FullName;
				}
				return sNames;
			}
			return new string[0];
		}


		/// <summary>
		///  Retrieves fully qualified path of all file names contained in a pattern. It does not generate any relative path array.
		/// </summary>
		/// <param name="sPathPattern">Path where to look up, including a pattern (c:\myDocs\*.doc) or multiple patterns separated by ';' (c:\myDocs\*.doc;d:\*.bmp). 
		/// In the latter, multiple paths will be found. If a relative path is specified it will be found relative to the current directory returned by Environment.CurrentDirectory</param>
		/// <param name="oFileAttributes">File attributes of the files that are retrieved.</param>
		/// <param name="bRecursive">If recursive is true all subdirectories of the directory are searched.</param>
		/// <returns>An array of file names of all files which are in sPathPattern (matching the pattern) and meet the requirements of the parameters of the function.</returns> 
		public static string[] GetFileNames(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive)
		{
			// Passing null means no relative-path list is collected.
			return GetFileNames(sPathPattern, oFileAttributes, bRecursive, null);
		}


		/// <summary>
		///  Retrieves fully qualified path of all file names contained in a pattern and a pattern with a default attributes of the files of: FileAttributes.Archive | FileAttributes.Normal. 
		///  Outputs a list of relative paths of all their directories.
		/// </summary>
		/// <param name="sPathPattern">Path where to look up, including a pattern (c:\myDocs\*.doc) or multiple patterns separated by ';' (c:\myDocs\*.doc;d:\*.bmp). 
		/// In the latter, multiple paths will be found. If a relative path is specified it will be found relative to the current directory returned by Environment.CurrentDirectory</param>
		/// <param name="bRecursive">If recursive is true all subdirectories of the directory are searched.</param>
		/// <param name="pOutRelativePaths">A list storing all relative paths of all founded files.</param>
		/// <returns>An array of file names of all files which are in sPathPattern (matching the pattern) and meet the requirements of the parameters of the function.</returns> 
		public static string[] GetFileNames(string sPathPattern, bool bRecursive, ArrayList pOutRelativePaths)
		{
			// A file is kept if it has any one of these attributes, not both.
			return GetFileNames(sPathPattern, FileAttributes.Archive | FileAttributes.Normal, bRecursive, pOutRelativePaths);

		}


		/// <summary>
		///  Retrieves fully qualified path of all file names contained in a pattern and a pattern with a default attributes of the files of: FileAttributes.Archive | FileAttributes.Normal.
		///  It does not generate any relative path array.
		/// </summary>
		/// <param name="sPathPattern">Path where to look up, including a pattern (c:\myDocs\*.doc) or multiple patterns separated by ';' (c:\myDocs\*.doc;d:\*.bmp). 
		/// In the latter, multiple paths will be found. If a relative path is specified it will be found relative to the current directory returned by Environment.CurrentDirectory</param>
		/// <param name="bRecursive">If recursive is true all subdirectories of the directory are searched.</param>
		/// <returns>An array of file names of all files which are in sPathPattern (matching the pattern) and meet the requirements of the parameters of the function.</returns> 
		public static string[] GetFileNames(string sPathPattern, bool bRecursive)
		{
			return GetFileNames(sPathPattern, FileAttributes.Archive | FileAttributes.Normal, bRecursive, null);
		}


		#region private helper methods
		/// <summary>
		///  Recursive. Retrieves fully qualified path of all file names contained in a pattern + Outputs listing or relative paths
		/// </summary>
		/// <param name="sRootPath">Path where to look up, including a path relative to the current directory as returned by Environment.CurrentDirectory</param>
		/// <param name="sFirstRootPath">The first root path when this method was called the first time.</param>
		/// <param name="sFilePattern">A pattern of a file name.</param>
		/// <param name="oFileAttributes">File attributes.</param>
		/// <param name="bRecursive">Bool that determine if it must search recursively of if only into path.</param>
		/// <param name="pFileInfos">An ArrayList where the results are accumulated.</param>
		/// <param name="pOutRelativePaths">. A list storing all relative paths of all founded files.</param>
		private static void GetFiles(string sRootPath, string sFirstRootPath, string sFilePattern, 
			                         FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos, ref ArrayList pOutRelativePaths)
		{

			// A root that does not exist is skipped without error, so a mistyped pattern simply
			// yields no files.
			if (!(Directory.Exists(sRootPath)))
				return;

			// Get directory info
			DirectoryInfo oDirectoryInfo = null;
			try
			{
				oDirectoryInfo = new DirectoryInfo(sRootPath);
			}
			catch (Exception)
			{
				// Used only if the DirectoryInfo constructor rejects the path. The path is retried
				// under the current directory, and a second failure propagates.
				sRootPath = Environment.CurrentDirectory + "\\" + sRootPath;
				oDirectoryInfo = new DirectoryInfo(sRootPath);
			}

			// Get the files from the encapsulated methods
			FileInfo[] pSingleDirFilesInfo = oDirectoryInfo.GetFiles(sFilePattern);
			foreach (FileInfo oFileInfo in pSingleDirFilesInfo)
			{

				// The mask test is a bitwise OR, so any shared attribute bit admits the file. A
				// mask of 0 admits nothing.
				if ((oFileInfo.Attributes & oFileAttributes) != 0)
				{
					pFileInfos.Add(oFileInfo);

					// Add the relative path associated with this file to the list of relative paths.
					if (pOutRelativePaths != null)
					{
						// Every root handled here is normalized with a trailing separator, so
						// files directly in the first root get "" and files in a subdirectory get
						// "sub\". Both paths are compared as full paths so they share the same
						// form.
						pOutRelativePaths.Add(Path.GetFullPath(sRootPath).Substring(Path.GetFullPath(sFirstRootPath).Length));
					}

				}
			}

			if (bRecursive)
			{
				DirectoryInfo[] pDirInfos = oDirectoryInfo.GetDirectories();
				foreach (DirectoryInfo oDirInfo in pDirInfos)
				{
					// Subdirectory paths are normalized so the prefix removal above stays
					// consistent. Hidden and system directories are also walked, and a denied
					// directory throws out of the whole search.
					GetFiles(NormalizeDirectory(oDirInfo.FullName), sFirstRootPath, sFilePattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
				}
			}
		}


		/// <summary>
		///  Retrieves fully qualified path of all file names contained in a pattern
		/// </summary>
		/// <param name="sPathPattern">Path pattern where to look up, including a path relative to the current directory as returned by Environment.CurrentDirectory, or a 
		/// pattern of multiples paths separated by ';' </param>
		/// <param name="oFileAttributes">File attributes.</param>
		/// <param name="bRecursive">Bool that determine if it must search recursively of if only into path.</param>
		/// <param name="pFileInfos">An ArrayList where the results are accumulated.</param>
		/// <param name="pOutRelativePaths">[Out] A list storing all relative paths of all founded files.</param>
		private static void GetFiles(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos, ref ArrayList pOutRelativePaths)
		{
			// Each ';'-separated part is searched on its own and the results accumulate in the
			// same lists, so overlapping patterns yield duplicate entries.
			if (sPathPattern.IndexOf(';') != -1)
			{
				foreach (string sPathPatternSeparated in sPathPattern.Split(';'))
				{
					GetFiles(sPathPatternSeparated, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
				}
				return;
			}
			// Search the path where is finishing the dir ant the pattern / root path"
			string sRootDirectory = NormalizeDirectory(Path.GetDirectoryName(sPathPattern));
			// sFilePattern -> pattern of the file name.
			string sFilePattern = Path.GetFileName(sPathPattern);
			// Relative paths are measured from the directory part of each individual pattern.
			GetFiles(sRootDirectory, sRootDirectory, sFilePattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
		}
		#endregion
	}
	#endregion
}
