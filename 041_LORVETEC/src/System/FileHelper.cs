using System;
using System.IO;
using System.Collections;
using System.Text;

namespace System
{
	/// <summary>
	/// Summary description for FileHelper.
	/// </summary>
	internal sealed class FileHelper
	{
		// Miembros de clase: 
		static private ArrayList ms_oSemaphore = new ArrayList();

		public static string GetTempFileName()
		{
			string sTempFileName  = Path.GetTempFileName();
			// Path.GetTempFileName creates an empty file to reserve the name; deleting it hands
			// back only the unique path, so the caller creates the file itself.
			File.Delete(sTempFileName);
			return sTempFileName;
		}

		public static string GetTempFileName(string sExtension)
		{
			string sTempFileName  = Path.GetTempFileName();
			File.Delete(sTempFileName);
			// The changed extension gives a name that was never reserved, so it is unique only as
			// far as the temp stem is.
			return Path.ChangeExtension(sTempFileName, sExtension);
		}

		public static long GetFileSize(string sFilename)
		{
			// Obtiene el tamaño de un fichero dado su nombre:
			if(File.Exists(sFilename))
			{
				using(FileStream oFileStream = new FileStream(sFilename, FileMode.Open, FileAccess.Read))
				{
					return oFileStream.Length;
				}
			}
			// A missing file and an empty file both give 0, so callers cannot tell them apart.
			return 0;
		}

		public static int GetFilterIndex(string sFileName, string sFilterExtensions)
		{
			// Divido la cadena de filtros en todos sus filtros y extensiones para buscar la que
			// sea igual a la extensión del fichero pasado como parámetro:
			string [] sFilters = sFilterExtensions.Split('|');

			if(sFileName != null && sFileName.Length>0)
			{
				string sFileExtension = "*" + Path.GetExtension(sFileName).ToLower();
				// Filter strings pair a description with a pattern list, so the patterns sit at
				// odd indexes; "Text|*.txt|All|*.*" checks index 1 and then 3.
				for (int i = 1, iUpperIndex = sFilters.Length; i < iUpperIndex; i=i+2)
				{
					string sCurrentFilter = sFilters[i];
					foreach(string sExtension in sCurrentFilter.Split(';', ','))
					{
						if(sExtension.ToLower() == sFileExtension)
						{
							// Turns the pattern index into the one-based filter number the dialog
							// uses; index 3 gives filter 2.
							return (i+1)/2;
						}
					}
				}
			}

			// Si no ha encontrado la extensión, devuelve los filtros totales, es decir, el número de
			// filtros dividido entre dos, debido a que en los filtros internet explorer procesa antes
			// la extensión del filtro que el nombre. Por lo que hay que dividir su tamaño por 2.
			if(sFilters == null || sFilters.GetLength(0) % 2 != 0)
				return 1;

			// With no match this returns the last filter number; "Text|*.txt|All|*.*" splits into
			// 4 parts and gives 2.
			return sFilters.GetLength(0) / 2;
		}

		public static void TraceFile(string sTraceFileName, string sMessage)
		{
			// Both TraceFile overloads lock the same static list, so threads in this process never
			// interleave writes to a log.
			lock(ms_oSemaphore)
			{
				try
				{
					// Checked before the writer is opened, because opening in append mode creates
					// the file and the header would never be written.
					bool bFileExists = File.Exists(sTraceFileName);
					TextWriter oTextWriter = new StreamWriter(sTraceFileName, true, Encoding.ASCII);

					if(!bFileExists)//es nuevo el fichero
					{
						oTextWriter.WriteLine("--------------------------------------------------------");
						oTextWriter.WriteLine("Fichero traceo de estado de aplicacion.");
						oTextWriter.WriteLine("--------------------------------------------------------");
					}

					DateTime oDateTime = DateTime.Now;
					oTextWriter.WriteLine(DateTime.Now.ToShortDateString()+ " - " + 
						oDateTime.ToLongTimeString() + " : " + oDateTime.Millisecond);

					// The extra newline leaves a blank line between entries.
					oTextWriter.WriteLine(sMessage + Environment.NewLine);

					oTextWriter.Flush();
					oTextWriter.Close();
				}
				catch(Exception e)
				{
					// Any I/O error is swallowed so tracing never stops the caller; the entry is
					// simply lost.
					e.ToString();
				}
			}
		}

		public static void TraceFile(string sTraceFileName, string[] pMessages)
		{
			lock(ms_oSemaphore)
			{
				try
				{
					bool bFileExists = File.Exists(sTraceFileName);
					TextWriter oTextWriter = new StreamWriter(sTraceFileName, true, Encoding.ASCII);

					if(!bFileExists)//es nuevo el fichero
					{
						oTextWriter.WriteLine("--------------------------------------------------------");
						oTextWriter.WriteLine("Fichero traceo de estado de aplicacion.");
						oTextWriter.WriteLine("--------------------------------------------------------");
					}

					DateTime oDateTime = DateTime.Now;
					for (int i=0;i<pMessages.GetLength(0);i++)
					{
						oTextWriter.WriteLine(pMessages[i]);
					}

					// Here the timestamp comes after the messages and is marked as the end of the
					// block.
					oTextWriter.WriteLine(DateTime.Now.ToShortDateString()+" - " + 
						oDateTime.ToLongTimeString() + " : " + oDateTime.Millisecond + " -> FIN");

					

					oTextWriter.WriteLine(Environment.NewLine);

					oTextWriter.Flush();
					oTextWriter.Close();
				}
				catch(Exception e)
				{
					e.ToString();
				}
			}
		}

		public static string UnnormalizeDirectory(string sDirectory)
		{
			// Comprueba si la ruta pasada como parámetro acaba por \ o /, y en ese caso la quita:
			int iLength = (sDirectory == null) ? 0 : sDirectory.Length;
			if(iLength > 0)
			{
				if(sDirectory[iLength - 1] == '\\' || sDirectory[iLength - 1] == '/')
					return sDirectory.Substring(0,iLength - 1);
			}
			return sDirectory;
		}

		public static string NormalizeDirectory(string sDirectory)
		{
			// Comprueba que la ruata pasada como parámetro acabe por \, sino la añade:
			if(sDirectory == null || sDirectory.Length <= 0)
				return ".\\";
			// Either slash counts as a terminator, so "a/b/" is left as it is and not given
			// another separator.
			if(sDirectory[sDirectory.Length - 1] != '\\' && sDirectory[sDirectory.Length - 1] != '/')
				return sDirectory + Path.DirectorySeparatorChar;
			return sDirectory;
		}

		public static string NormalizeFileName(string sFileName)
		{
			// Comprueba que la ruta pasada no contenga espacios, y si lo hace los trata como texto:
			return "\"" + sFileName + "\"";
		}

		public static string[] GetFileNames(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive, ArrayList pOutRelativePaths)
		{
			ArrayList pFileInfos = new ArrayList();

			GetFiles(sPathPattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);

			// Both file overloads return an empty array, never null, when nothing matches.
			if(pFileInfos != null && pFileInfos.Count>0)
			{
				int i=0;
				string[] pFileNames = new string[pFileInfos.Count];
				foreach(FileInfo oFileInfo in pFileInfos)
				{
					pFileNames[i++] = oFileInfo.FullName;
				}

				return pFileNames;
			}

			return new string[0];
		}
		
		public static string[] GetFileNames(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive)
		{
			return GetFileNames(sPathPattern, oFileAttributes, bRecursive, null);
		}
		
		public static string[] GetFileNames(string sPathPattern, bool bRecursive, ArrayList pOutRelativePaths)
		{
			// With no attributes given, only files carrying Archive or Normal are listed.
			return GetFileNames(sPathPattern, FileAttributes.Archive | FileAttributes.Normal, bRecursive, pOutRelativePaths);
		}
		
		public static string[] GetFileNames(string sPathPattern, bool bRecursive)
		{
			return GetFileNames(sPathPattern, FileAttributes.Archive | FileAttributes.Normal, bRecursive, null);
		}

		private static void GetFiles(string sRootPath, string sFirstRootPath, string sFilePattern, FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos, ref ArrayList pOutRelativePaths)
		{
			if(!Directory.Exists(sRootPath))
				return;

			
			DirectoryInfo oRootDir = null;
			try
			{
				oRootDir = new DirectoryInfo(sRootPath);
			}
			catch(Exception)
			{
				// If the path cannot be opened as given, it is retried relative to the current
				// directory.
				sRootPath = Environment.CurrentDirectory + "\\" + sRootPath;
				oRootDir = new DirectoryInfo(sRootPath);
			}

			// Obtiene las ficheros del directorio actual:
			FileInfo[] pFiles = oRootDir.GetFiles(sFilePattern);
			foreach(FileInfo oFile in pFiles)
			{
				// A file is kept when it has any of the requested attributes, not all of them.
				if((oFile.Attributes & oFileAttributes) != 0)
				{
					pFileInfos.Add(oFile);
					if(pOutRelativePaths != null)
					{
						// Calcula la ruta relativa de la ruta completa quitando la lectura del directorio:
						pOutRelativePaths.Add(sRootPath.Substring(sFirstRootPath.Length));
					}
				}
			}

			// Obtiene los subdirectorios llamando recursivamente a la función:
			if(bRecursive)
			{
				DirectoryInfo[] pSubRoots = oRootDir.GetDirectories();
				foreach(DirectoryInfo oSubRoot in pSubRoots)
					GetFiles(NormalizeDirectory(oSubRoot.FullName), sFirstRootPath, sFilePattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
			}
		}

		private static void GetFiles(string sPathPattern, FileAttributes oFileAttributes, bool bRecursive, ref ArrayList pFileInfos, ref ArrayList pOutRelativePaths)
		{
			// "C:\\data\\*.shp" gives the root "C:\\data\\" and the pattern "*.shp"; a pattern
			// with no folder falls back to ".\\".
			string sRootPath = NormalizeDirectory(Path.GetFullPath(NormalizeDirectory(Path.GetDirectoryName(sPathPattern))));
			string sFilePattern = Path.GetFileName(sPathPattern);

			GetFiles(sRootPath, sRootPath, sFilePattern, oFileAttributes, bRecursive, ref pFileInfos, ref pOutRelativePaths);
		}
	}
}
