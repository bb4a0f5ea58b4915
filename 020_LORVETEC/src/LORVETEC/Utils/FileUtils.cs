/*
 * Copies or deletes files matched by a name pattern, splits a path into folder, title and
 * extension, and removes empty subfolders. DeleteFiles uses SplitPath to get the folder and
 * pattern it passes to Directory.GetFiles. Errors on single files do not stop the loops.
 */
using System;
using System.IO;

namespace LORVETEC.Utils
{
	class FileUtils
	{

		public static bool CopyFiles(string fileToCopy, string destDirectory)
		{
			// Existing files in the destination are overwritten by default.
			return CopyFiles(fileToCopy, destDirectory, true);
		}
		public static bool CopyFiles(string fileToCopy, string destDirectory, bool bOverwrite)
		{
			bool retVal = true;
			string fileName, searchPattern;
			string soureDirectory = Directory.GetCurrentDirectory();
			
			searchPattern = Path.GetFileName(fileToCopy);
			// A relative path is searched for under the current directory. The name may contain
			// wildcards.
			if(Path.IsPathRooted(fileToCopy))
				soureDirectory = Path.GetDirectoryName(fileToCopy);
			else if(!string.IsNullOrEmpty(Path.GetDirectoryName(fileToCopy)))
				soureDirectory = Path.Combine(soureDirectory, Path.GetDirectoryName(fileToCopy));

			// A destination that is an existing file is no folder, so nothing is copied and false
			// is returned. A folder name may hold dots.
			if (File.Exists(destDirectory))
				return false;

			if (!Directory.Exists(destDirectory))
			{
				Directory.CreateDirectory(destDirectory);
			}
			
			string[] files = Directory.GetFiles(soureDirectory, searchPattern);
			// A failed copy sets the result to false, but the remaining files are still copied.
			foreach(string file in files)
			{
				fileName = destDirectory + @"\" + Path.GetFileName(file);
				try
				{
					File.Copy(file, fileName, bOverwrite);
				}
				catch
				{
					retVal = false;
				}
			}
			return retVal;
		}

		public static void DeleteFiles(string fileToDelete)
		{
			string strDirectory = "";
			string strFileName = "";

			SplitPath(fileToDelete, out strDirectory, out strFileName);

			// The file part may hold wildcards, so one call can delete several files.
			string[] filesToDelete = Directory.GetFiles(strDirectory, strFileName);
			foreach(string file in filesToDelete)
			{
				try
				{
					File.Delete(file);
				}
				catch
				{
				}
			}
		}

		public static void SplitPath(string path, out string directory, out string fileName)
		{
			string fileExt;
			SplitPath(path, out directory, out fileName, out fileExt);
			fileName += fileExt;
		}
		
		public static void SplitPath(string path, out string directory, out string fileTitle, out string extension)
		{
			// Only backslashes split the path. For example, "C:\data\map.tif" gives the folder
			// "C:\data", the title "map" and the extension ".tif". A path without a backslash
			// gives -1 here, so the whole string is the file name and the folder is the current
			// directory.
			int lastBackward = path.LastIndexOf(@"\");
			string fileName = path.Substring(lastBackward + 1);
			string dir = path.Substring(0, lastBackward + 1);

			if (dir != null && dir.Length > 0)
				directory = Path.GetFullPath(dir);
			else 
				directory = Environment.CurrentDirectory;
			
			// A drive root such as C:\ is kept whole; trimmed, it would be drive-relative.
			if (directory != Path.GetPathRoot(directory))
				directory = directory.TrimEnd('\\');

			// Only the last dot is used, so "a.b.c" gives the title "a.b" and the extension ".c".
			int lastDot = fileName.LastIndexOf(".");
			if (lastDot == -1)
			{
				fileTitle = fileName;
				extension = "";
			}
			else 
			{
				fileTitle = fileName.Substring(0, lastDot);
				extension = fileName.Substring(lastDot);
			}
		}

		public static int DeleteEmptyFolders(string path)
		{
			int nDeletedFolders = 0;
			string [] directories = Directory.GetDirectories(path, "*.*");
			foreach(string directory in directories)
			{
				if(directory != "." && directory != "..")
				{
					// Children are handled first, so a folder emptied by this pass is deleted too.
					// The count includes nested folders.
					nDeletedFolders += DeleteEmptyFolders(directory);
					if(Directory.GetFiles(directory).Length == 0
						&& Directory.GetDirectories(directory).Length == 0)
					{
						Directory.Delete(directory);
						nDeletedFolders++;
					}
				}
			}
			return nDeletedFolders;
		} 
	}
}
