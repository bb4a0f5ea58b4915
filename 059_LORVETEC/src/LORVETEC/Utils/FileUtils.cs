using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices; // für Structure<->Byte[] Konversion usw

namespace LORVETEC.Utils
{
	// Win32 Datei-Funktionen (Struktur/Dateien/Filter/Regex/Counting):
    class FileUtils
    {
//---------------
		// Löscht alle per DIR Pattern spezifizierten Dateien (Achtung: kein Regex!)
        public static void DeleteFiles(string fileToDelete)
        {
            string sCurrPath = Directory.GetCurrentDirectory();
            string sFilePattern = Path.GetFileName(fileToDelete);

            if (!string.IsNullOrEmpty(Path.GetDirectoryName(fileToDelete)))
            {
                sCurrPath = Path.GetFullPath(Path.GetDirectoryName(fileToDelete));
            }

            string[] files = Directory.GetFiles(sCurrPath, sFilePattern);
            foreach (string file in files)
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
//---------------
// Löscht alle leeren Unterverzeichnisse von path  

public static int DeleteEmptyFolders(string path)
{
	int deleted = 0;
	string[] sSubdirs = Directory.GetDirectories(path, "*.*");
	foreach (string dir in sSubdirs)
	{
		// GetDirectories returns full paths, so these checks never match.
		if (dir != "." && dir != "..")
		{
			deleted += DeleteEmptyFolders(dir);
			if (Directory.GetFiles(dir).Length == 0 && Directory.GetDirectories(dir).Length == 0)
			{
				Directory.Delete(dir);
				deleted++;
			}
		}
	}
	return deleted;
}
//---------------

public static object ReadStructure(BinaryReader reader, Type type)
{
	// a byte array for reading the structure from the file.
	byte[] buffer = new byte[Marshal.SizeOf(type)];
	object structure = null;

	// read the structure from the file.
	if (reader.Read(buffer, 0, buffer.Length) > 0)
	{
		structure = StructFromByteArray(buffer, type);
	}
	return structure;
}

public static object WriteStructure(BinaryWriter writer, Object structure, Type type)
{
	// a byte array for buffering the structure.
	byte[] buffer = StructToByteArray(structure, type);

	// write the structure to the file.
	writer.Write(buffer);
	return true;
}

public static byte[] StructToByteArray(Object structure, Type type)
{
	// a byte array for buffering the structure.
	byte[] buffer = new byte[Marshal.SizeOf(type)];

	// a handle and a pointer for the byte array in the memory.
	GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
	Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
	handle.Free();

	return buffer;
}

public static Object StructFromByteArray(byte[] buffer, Type type)
{
	// convert to structure.
	GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
	Object structure = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
	handle.Free();

	return structure;
}
//---------------
// Zählt alle Dateien in path, die dem 'DIR' fileFilter entsprechen (Achtung: kein Regex!)

public static int GetFileCount(string path, string fileFilter, bool bProcessSubfolders)
{
	return GetFileCount(path, new string[] { fileFilter }, bProcessSubfolders);
}

/// <summary>
/// A null filter list counts all files. A file matching two filters is counted twice.
/// </summary>
public static int GetFileCount(string path, string[] fileFilters, bool bProcessSubfolders)
{
	if (fileFilters == null)
	{
		fileFilters = new string[] { "*.*" };
	}

	int numFiles = 0;
	string[] subdirs = Directory.GetDirectories(path, "*.*");
	for (int i = 0; i < fileFilters.Length; i++)
	{
		string[] files = Directory.GetFiles(path, fileFilters[i]);
		numFiles += files.Length;
	}
	if (bProcessSubfolders)
	{
		foreach (string dir in subdirs)
		{
			if (dir != "." && dir != "..")
			{
				numFiles += GetFileCount(dir, fileFilters, bProcessSubfolders);
			}
		}
	}
	return numFiles;
}
////---------------
// Gibt alle Dateien in path, die dem 'DIR' fileFilter entsprechen, als List(string) zurück (Achtung: kein Regex!)

public static List<string> GetFileNames(string path, string fileFilter, bool bProcessSubfolders)
{
	return GetFileNames(path, new string[] { fileFilter }, bProcessSubfolders);
}

/// <summary>
/// Returns null instead of an empty list when nothing matches, so callers must test for null.
/// </summary>
public static List<string> GetFileNames(string path, string[] fileFilters, bool bProcessSubfolders)
{
	if (fileFilters == null)
	{
		fileFilters = new string[] { "*.*" };
	}

	List<string> filenames = new List<string>(51);
	string[] subdirs = Directory.GetDirectories(path, "*.*");
	for (int i = 0; i < fileFilters.Length; i++)
	{
		string[] files = Directory.GetFiles(path, fileFilters[i]);
		filenames.AddRange(files);
	}
	if (bProcessSubfolders)
	{
		foreach (string dir in subdirs)
		{
			if (dir != "." && dir != "..")
			{
				List<string> files = GetFileNames(dir, fileFilters, bProcessSubfolders);
				if (files != null)
				{
					filenames.AddRange(files);
				}
			}
		}
	}
	if (filenames.Count == 0)
	{
		filenames = null;
	}
	return filenames;
}
//---------------
// Gibt alle im fileFilter stehenden "Ab|b|Cd|c" Extensions in einem String[] in der Reihenfolge b|c zurück
public static string[] GetFilters(string winFileFilters)
{
	string[] filters = winFileFilters.Split(new char[] { '|' });
	string[] extensions = new string[filters.Length / 2];
	for (int i = 1, j = 0; i < filters.Length; i += 2, j++)
	{
		extensions[j] = filters[i];
	}
	return extensions;
}

// Konvertiert die Extensions in ein Regex[]:
public static Regex[] FiltersToRegex(string[] filters)
{
	List<Regex> regex = new List<Regex>(51);
	Regex regexTmp = null;
	for (int i = 0; i < filters.Length; i++)
	{
		string filter = filters[i];
		// '?' becomes ".?", so it also matches no character; ';'-separated lists in one entry are
		// not split.
		string texp = filter.Trim().Replace(".", "\\.").Replace("*", ".*").Replace("?", ".?");
		regexTmp = new Regex("^" + texp + "$", RegexOptions.IgnoreCase);
		regex.Add(regexTmp);
	}
	if (regex.Count > 0)
		return regex.ToArray();
	return null;
}

public static Regex[] FiltersToRegex(string winFileFilters)
{
	return FiltersToRegex(GetFilters(winFileFilters));
}
// Testet einen Dateiname auf die Regex[] Extensions (OR Verknüpft):
public static bool FileMatches(string fileName, string[] filters)
{
	return FileMatches(fileName, FiltersToRegex(filters));
}

/// <summary>
/// Only the file name is tested. A null filter array matches nothing.
/// </summary>
public static bool FileMatches(string fileName, Regex[] filters)
{
	if (filters != null)
	{
		for (int i = 0; i < filters.Length; i++)
		{
			Regex regex = filters[i];
			if (regex.IsMatch(Path.GetFileName(fileName)))
			{
				return true;
			}
		}
	}
	return false;
}

// Gibt einen Dateiname[] Array der Extensions zurück:

public static string[] GetMatchingFiles(string[] files, string[] filters)
{
	return GetMatchingFiles(files, FiltersToRegex(filters));
}

/// <summary>
/// Returns null rather than an empty array when nothing matches.
/// </summary>
public static string[] GetMatchingFiles(string[] files, Regex[] filters)
{
	List<string> matches = new List<string>(51);
	foreach (string file in files)
	{
		if (FileMatches(file, filters))
		{
			matches.Add(file);
		}
	}
	if (matches.Count > 0)
		return matches.ToArray();
	return null;
}
//---------------

// Gibt die Anzahl Zeilen einer Datei zurück:
public static int GetLineCount(string fileName)
{
	int lineCount = 0;
	using (StreamReader fr = new StreamReader(fileName))
	{
		while (fr.ReadLine() != null)
		{
			lineCount++;
		}
	}
	return lineCount;
}
///---------------
// Gibt den DateiNamen der aktuellen EXE Datei zurück.

public static string GetAppPath()
{
	return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
}

// Gibt den DateiNamen der Assembly zurück, die die aktuelle Methode ausführt.

public static string GetAssemblyPath()
{
	// Returns the assembly of the method that called this one, not necessarily this assembly.
	return System.Reflection.Assembly.GetCallingAssembly().Location;
}
	}
}
