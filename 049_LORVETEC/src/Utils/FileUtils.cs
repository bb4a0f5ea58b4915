using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace LORVETEC.Utils
{
	/// <summary>
	/// Clase de funciones utiles para trabajar con archivos
	/// </summary>
	internal class FileUtils
	{
		//
		//copiar ficheros DESDE LA CARPETA DE TRABAJO actual
		//
		public static bool CopyFiles(string fileToCopy, string destDirectory)
		{
			return CopyFiles(fileToCopy, destDirectory, true);
		}

		public static bool CopyFiles(string fileToCopy, string destDirectory, bool bOverwrite)
		{
			bool bAll = true;

			//
			// obtener directorio de orígen ( de donde llama el cliente )
			//
			string sourceDir = System.IO.Directory.GetCurrentDirectory();
			// The file name part may hold wildcards; it is used as the search pattern below.
			string fName = Path.GetFileName(fileToCopy);

			//si es una ruta completa el directorio es el que manda
			if (Path.IsPathRooted(fileToCopy))
			{
				// A rooted path overrides the working directory as the source folder.
				sourceDir = Path.GetDirectoryName(fileToCopy);
			}
			else if (!string.IsNullOrEmpty(Path.GetDirectoryName(fileToCopy)))
			{
				sourceDir = Path.Combine(sourceDir, Path.GetDirectoryName(fileToCopy));
			}

			//if destDirectory == file
			if (File.Exists(destDirectory))
			{
				return false;
			}

			//
			//crear el directorio destino si no existe
			//
			if (!Directory.Exists(destDirectory))
			{
				Directory.CreateDirectory(destDirectory);
			}


			//Buscar todos los ficheros que cumplen el patrón
			//copiar cada uno en la ruta de destino
			string[] files = Directory.GetFiles(sourceDir, fName);
			foreach (string file in files)
			{
				string destFile = destDirectory + "\\" + Path.GetFileName(file);
				try
				{
					// A file that fails to copy (for example it exists and overwrite is off) only
					// clears the result; the rest still copy.
					File.Copy(file, destFile, bOverwrite);
				}
				catch
				{
					bAll = false;
				}
			}

			return bAll;
		}

		public static void DeleteFiles(string fileToDelete)
		{
			//obtener el directorio de trabajo a borrar ficheros
			//en el caso de ser ruta completa el objetivo es el directorio que manda
			string destDirectory = "";
			string fileName = "";
			// A name without a folder is resolved against the current directory by SplitPath.
			FileUtils.SplitPath(fileToDelete, out destDirectory, out fileName);

			string[] files = Directory.GetFiles(destDirectory, fileName);
			foreach (string file in files)
			{
				try
				{
					File.Delete(file);
				}
				catch { }
			}
		}

		//
		// eliminar directorios vacíos de unna estructura dada
		//
		public static int DeleteEmptyFolders(string path)
		{
			int nProcessed = 0;

			string[] subdirs = Directory.GetDirectories(path, "*.*");
			foreach (string subdir in subdirs)
			{
				if ((subdir == ".") || (subdir == ".."))
				{
					continue;
				}

				//borrar primero de los más internos de los directorios
				nProcessed += DeleteEmptyFolders(subdir);

				if ((Directory.GetFiles(subdir).Length == 0) && (Directory.GetDirectories(subdir).Length == 0))
				{
					Directory.Delete(subdir);
					nProcessed++;
				}
			}

			return nProcessed;
		}

		//
		// leer-escribir datos "de golpe" a-de archivos directamente de-a estructuras
		//
		public static object ReadStructure(BinaryReader reader, Type type)
		{
			byte[] pBuffer = new byte[Marshal.SizeOf(type)];
			object oReadObj = null;
			// Any bytes read build the object, even fewer than the structure size; null comes back
			// only at end of stream.
			if (reader.Read(pBuffer, 0, pBuffer.Length) > 0)
			{
				oReadObj = BufferUtils.StructFromByteArray(pBuffer, type);
			}

			return oReadObj;
		}
		public static object WriteStructure(BinaryWriter writer, object structure, Type type)
		{
			byte[] pBuffer = BufferUtils.StructToByteArray(structure, type);
			writer.Write(pBuffer);

			return true;
		}

		//
		//Calcular el numero de ficheros con un patrón dado
		//
		public static int GetFileCount(string path, string fileFilter, bool bProcessSubfolders)
		{
			return GetFileCount(path, new string[] { fileFilter }, bProcessSubfolders);
		}
		public static int GetFileCount(string path, string[] fileFilters, bool bProcessSubfolders)
		{
			if (fileFilters == null)
			{
				fileFilters = new string[] { @"*.*" };
			}

			int iCount = 0;

			//obtener subdirectorios de ese path
			string[] subdirs = Directory.GetDirectories(path, "*.*");

			//obtener ficheros del path, para cada filtro
			for (int i = 0; i < fileFilters.Length; i++)
			{
				string[] files = Directory.GetFiles(path, fileFilters[i]);
				iCount += files.Length;
			}

			//si tenemos que procesar subdirs..
			if (bProcessSubfolders)
			{
				foreach (string subdir in subdirs)
				{
					if ((subdir == ".") || (subdir == ".."))
					{
						continue;
					}

					iCount += GetFileCount(subdir, fileFilters, bProcessSubfolders);
				}	//foreach (subdir)

			}	//if (bProcesSubDir)

			return iCount;
		}	//function GetFiles(fileCount)

		//
		//Calcular el numero de ficheros con un patrón dado, capturando excepciones si no hay acceso, etc...
		//
		public static int GetFileCountSafe(string path, string fileFilter, bool bProcessSubfolders)
		{
			return GetFileCountSafe(path, new string[] { fileFilter }, bProcessSubfolders);
		}
		public static int GetFileCountSafe(string path, string[] fileFilters, bool bProcessSubfolders)
		{
			if (fileFilters == null)
			{
				fileFilters = new string[] { @"*.*" };
			}

			int iCount = 0;

			//obtener subdirectorios de ese path
			string[] subdirs = new string[0];
			try
			{
				subdirs = Directory.GetDirectories(path, "*.*");
			}
			catch { }

			//obtener ficheros del path, para cada filtro
			for (int i = 0; i < fileFilters.Length; i++)
			{
				try
				{
					string[] files = Directory.GetFiles(path, fileFilters[i]);
					iCount += files.Length;
				}
				catch { }
			}

			//si tenemos que procesar subdirs..
			if (bProcessSubfolders)
			{
				foreach (string subdir in subdirs)
				{
					if ((subdir == ".") || (subdir == ".."))
					{
						continue;
					}

					iCount += GetFileCountSafe(subdir, fileFilters, bProcessSubfolders);
				}	//foreach (subdir)

			}	//if (bProcesSubDir)

			return iCount;
		}	//function GetFiles(fileCount)


		//
		//Obtener subcarpeta + nombre_fichero + extension separados de un path dado
		//
		public static void SplitPath(string path, out string directory, out string fileName)
		{
			string fileExt = "";
			SplitPath(path, out directory, out fileName, out fileExt);
			fileName += fileExt;
		}
		public static void SplitPath(string path, out string directory, out string fileTitle, out string extension)
		{
			// Only backslash is a separator; with none found, the index is -1 and the whole string
			// is the file name.
			int				nSeparatorIndex	= path.LastIndexOf(@"\");
			string fileName			= path.Substring(nSeparatorIndex + 1);
			string sDirectory		= path.Substring(0, nSeparatorIndex + 1);

			//comprobar si es una ruta completa o simplemente el nombre de archivo
			if (!string.IsNullOrEmpty(sDirectory))
			{
				directory = Path.GetFullPath(sDirectory);
			}
			else
			{
				directory = Environment.CurrentDirectory;
			}
			// Trailing backslashes are removed so the folder joins with a single "\\" later; a drive
			// root such as C:\ is kept whole, since trimmed it would be drive-relative.
			if (directory != Path.GetPathRoot(directory))
				directory = directory.TrimEnd(new char[] { '\\'});

			// The last dot splits the extension, e.g. "a.b.txt" gives title "a.b" and extension
			// ".txt"; the extension keeps its dot.
			int nWordBreak = fileName.LastIndexOf(".");
			if (nWordBreak == -1)
			{
				fileTitle	= fileName;
				extension	= "";

				return;
			}

			fileTitle	= fileName.Substring(0, nWordBreak);
			extension	= fileName.Substring(nWordBreak);
		}

		/// <summary>
		/// Returns only the folder of the path, absolute and without a trailing backslash, not the
		/// full file path.
		/// </summary>
		public static string GetFullPath(string sPath)
		{
			string sDirectory		= "";
			int nSeparatorIndex = sPath.LastIndexOf(@"\");

			string sDirPath = sPath.Substring(0, nSeparatorIndex + 1);

			//comprobar si es una ruta completa o simplemente el nombre de archivo
			if (!string.IsNullOrEmpty(sDirPath))
			{
				sDirectory = Path.GetFullPath(sDirPath);
			}
			else
			{
				sDirectory = Environment.CurrentDirectory;
			}

			sDirectory = sDirectory.TrimEnd(new char[] { '\\' });

			return sDirectory;
		}

		public static string FixFileTitle(string sFileTitle)
		{
			return FixFileTitle(sFileTitle, '_');
		}

		public static string FixFileTitle(string sFileTitle, char oNewChar)
		{
			// Every character invalid in a file name is replaced, including path separators.
			foreach (char oInvalidChar in Path.GetInvalidFileNameChars())
			{
				sFileTitle = sFileTitle.Replace(oInvalidChar, oNewChar);
			}

			return sFileTitle;
		}
			


		//
		//Calcular la lista ficheros con un patrón dado
		//
		public static List<string> GetFileNames(string path, bool bProcessSubfolders)
		{
			string sDir = "";
			string sName = "";
			FileUtils.SplitPath(path, out sDir, out sName);

			return GetFileNames(sDir, sName, bProcessSubfolders);
		}
		public static List<string> GetFileNames(string path, string fileFilter, bool bProcessSubfolders)
		{
			return GetFileNames(path, new string[] { fileFilter }, bProcessSubfolders);
		}
		public static List<string> GetFileNames(string path, string[] fileFilters, bool bProcessSubfolders)
		{
			if (fileFilters == null)
			{
				fileFilters = new string[] { @"*.*" };
			}

			List<string> fileNames = new List<string>(51); 

			//obtener subdirectorios de ese path
			string[] subdirs = Directory.GetDirectories(path, "*.*");

			//obtener ficheros del path, para cada filtro
			for (int i = 0; i < fileFilters.Length; i++)
			{
				string[] files = Directory.GetFiles(path, fileFilters[i]);
				fileNames.AddRange(files);
			}

			//si tenemos que procesar subdirs..
			if (bProcessSubfolders)
			{
				foreach (string subdir in subdirs)
				{
					if ((subdir == ".") || (subdir == ".."))
					{
						continue;
					}

					List<string> subfileNames = GetFileNames(subdir, fileFilters, bProcessSubfolders);
					if (subfileNames != null)
					{
						fileNames.AddRange(subfileNames);
					}
				}	//foreach (subdir)
			}	//if (bProcesSubDir)

			return fileNames;
		}	//function GetFiles()

		//
		//Calcular el numero de ficheros con un patrón dado, capturando excepciones si no hay acceso, etc...
		//
		public static List<string> GetFileNamesSafe(string path, string fileFilter, bool bProcessSubfolders)
		{
			return GetFileNamesSafe(path, new string[] { fileFilter }, bProcessSubfolders);
		}
		public static List<string> GetFileNamesSafe(string path, string[] fileFilters, bool bProcessSubfolders)
		{
			if (fileFilters == null)
			{
				fileFilters = new string[] { @"*.*" };
			}

			List<string> fileNames = new List<string>(51); 

			//obtener subdirectorios de ese path
			string[] subdirs = new string[0];
			try
			{
				subdirs = Directory.GetDirectories(path, "*.*");
			}
			catch { }

			//obtener ficheros del path, para cada filtro
			for (int i = 0; i < fileFilters.Length; i++)
			{
				try
				{
					string[] files = Directory.GetFiles(path, fileFilters[i]);
					fileNames.AddRange(files);
				}
				catch { }
			}

			//si tenemos que procesar subdirs..
			if (bProcessSubfolders)
			{
				foreach (string subdir in subdirs)
				{
					if ((subdir == ".") || (subdir == ".."))
					{
						continue;
					}

					List<string> subfileNames = GetFileNamesSafe(subdir, fileFilters, bProcessSubfolders);
					if (subfileNames != null)
					{
						fileNames.AddRange(subfileNames);
					}
				}	//foreach (subdir)

			}	//if (bProcesSubDir)

			return fileNames;
		}	//function GetFiles()


		//
		// WINFILTERS	*.x;*.xx;*.xy;*.xz|*.x|*.z|*.x;*.z|*.*|All|*.xx;*.x;*.z;*.xy|*.xx;*.xy|*.xx;*.z
		// PATRON FILEFILTER		FileFilters : ['*.x' ; '*.xx' ; '*.xy' ; '*.xz']
		//
		static public string[] GetFilters(string winFileFilters)
		{
			//filterValues:
			//*.bmp|*.bmp|*.bmp;*.png|*.bmp;*.png|Tots els formats

			string[] filterValues = winFileFilters.Split(new char[] { '|' });
			ArrayList values = new ArrayList();

			int nPos = 1;
			int nWinFilters = 0;
			while (nPos < filterValues.Length)
			{
				// Odd entries of the split hold patterns and even ones descriptions, e.g.
				// "Images|*.bmp;*.png|All|*.*" gives "*.bmp", "*.png", "*.*".
				string[] filterList = filterValues[nPos].Split(new char[] { ';' });

				foreach (string oFilter in filterList)
				{
					values.Add(oFilter);
				}

				nPos += 2;
				nWinFilters++;
			}

			return values.ToArray(typeof(string)) as string[];
		}

		static public Regex[] FiltersToRegex(params string[] pFilters)
		{
			List<Regex> fileFiltersRegs = new List<Regex>(51);
			Regex rg = null;

			for (int i = 0; i < pFilters.Length; i++)
			{
				string sFilter = pFilters[i];

				//Reemplazar caracteres válidos por comodines RE válidos
				string sRegexFilter = sFilter.Trim()
										.Replace(".", @"\.")
										.Replace("*", ".*")
										.Replace("?", ".?");
				rg = new Regex("^" + sRegexFilter + "$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
				fileFiltersRegs.Add(rg);
			}

			if (fileFiltersRegs.Count > 0)
			{
				return fileFiltersRegs.ToArray();
			}

			// Null, not an empty array, when no filters are given; FileMatches treats null as
			// matching nothing.
			return null;
		}

		static public Regex[] FiltersToRegex(string winFileFilters)
		{
			return FiltersToRegex(FileUtils.GetFilters(winFileFilters));
		}

		static public bool FileMatches(string fileName, string[] filters)
		{
			return FileMatches(fileName, FiltersToRegex(filters));
		}
		static public bool FileMatches(string fileName, Regex[] filters)
		{
			if (filters != null)
			{
				for (int i = 0; i < filters.Length; i++)
				{
					Regex regfilter = filters[i];

					// Only the name part is tested, so folders in the path never affect the match.
					if (regfilter.IsMatch(Path.GetFileName(fileName)))
					{
						return true;
					}
				}	//for i
			}	//if pFilter

			return false;
		}

		static public string[] GetMatchingFiles(string[] pFiles, params string[] pFilters)
		{
			return GetMatchingFiles(pFiles, FiltersToRegex(pFilters));
		}
		static public string[] GetMatchingFiles(string[] pFiles, params Regex[] pFilters)
		{
			List<string> matchingFiles = new List<string>(51);

			foreach (string sFile in pFiles)
			{
				if (FileMatches(sFile, pFilters))
				{
					matchingFiles.Add(sFile);
				}
			}

			if (matchingFiles.Count > 0)
			{
				return matchingFiles.ToArray();
			}

			// Returns null, not an empty array, when nothing matches; callers must check.
			return null;
		}

		/// <summary>
		/// calcular el número de lineas de un archivo de texto
		/// </summary>
		/// <param name="fileName">nombre del fichero del que se va a calcular</param>
		/// <returns>número de líneas del fichero</returns>
		static public int GetLineCount(string fileName)
		{
			int iCount = 0;

			using (System.IO.StreamReader stReader = new System.IO.StreamReader(fileName))
			{
				// Counts lines as ReadLine sees them, so a trailing newline adds no extra empty line.
				while (stReader.ReadLine() != null)
				{
					iCount++;
				}
			}

			return iCount;
		}

		//
		// PATHS
		//
		static public string GetAppPath()
		{
			return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
		}

		static public string GetAssemblyPath()
		{
			return Assembly.GetExecutingAssembly().Location;
		}
		static public string GetAssemblyPath(Type oType)
		{
			return Assembly.GetAssembly(oType).Location;
		}

		static public string GetFrameworkDirectory()
		{
			string key = @"Software\Microsoft\.NetFramework";

			Microsoft.Win32.RegistryKey pNetFkKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false);
			string installRootDir = pNetFkKey.GetValue("InstallRoot").ToString();
			// The folder is built from the running CLR version as "v" major.minor.build under the
			// InstallRoot value.
			string frameworkVersion = string.Format("v{0}.{1}.{2}", Environment.Version.Major, Environment.Version.Minor, Environment.Version.Build);

			return Path.Combine(installRootDir, frameworkVersion);
		}
	}//ckass FileUtils
}
