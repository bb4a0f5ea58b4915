/*
 * Static helpers for Windows-style file work: copying and deleting files named by a wildcard
 * pattern, pruning empty folder trees, counting and listing files by filter with or without
 * recursion, and splitting paths. They also turn dialog filter strings into regular expressions to
 * test names, move marshalled structures through binary streams, and locate the application,
 * assembly and framework folders. The class keeps no state, so calls may come in any order.
 * GetFilters feeds FiltersToRegex, whose expressions FileMatches and GetMatchingFiles apply;
 * SplitPath prepares the folder and pattern that DeleteFiles and the single-path GetFileNames pass
 * to Directory.GetFiles.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;

namespace LORVETEC.Utils
{
    class FileUtils
    {
        //============================================================
        public static bool CopyFiles( string fileToCopy, string destDirectory )
        {
            // Overwrite is on by default, so files of the same name already in the destination are
            // replaced.
            return FileUtils.CopyFiles( fileToCopy, destDirectory, true );
        }
        //============================================================
        public static bool CopyFiles( string fileToCopy, string destDirectory, bool bOverwrite )
        {
            // Starts true; only a failed copy clears it, so a pattern that matches nothing still
            // returns true.
            bool bResult = true;

            // The name part of fileToCopy may hold wildcards and becomes the GetFiles pattern,
            // while its folder part decides where to search. A rooted path searches its own
            // folder, a relative one with a folder part is resolved under the current directory,
            // and a bare name searches the current directory itself. Example: "data\\*.cfg" with
            // current directory C:\app searches C:\app\data for *.cfg.
            string theSourceDirectory = Directory.GetCurrentDirectory();
            string fileName = Path.GetFileName( fileToCopy );
            if ( Path.IsPathRooted( fileToCopy ) == true )
            {
                theSourceDirectory = Path.GetDirectoryName( fileToCopy
                                                          );
            }
            else if ( !string.IsNullOrEmpty( Path.GetDirectoryName( fileToCopy ) ) )
            {
                theSourceDirectory = Path.Combine( theSourceDirectory, Path.GetDirectoryName( fileToCopy ) );
            }

            // A destination that is an existing file is not a folder, so nothing is copied and
            // the result is false. A folder name may hold dots.
            if ( File.Exists( destDirectory ) == true )
            {
                // Returns before any folder is created or any file is touched.
                return ( false );
            }

            // A missing destination, parents included, is created before copying; errors here and
            // from GetFiles are not caught and reach the caller.
            if ( Directory.Exists( destDirectory ) == false )
            {
                Directory.CreateDirectory( destDirectory );
            }

            string[] sourceFilePaths = Directory.GetFiles( theSourceDirectory, fileName );
            foreach( string sourcePath in sourceFilePaths )
            {
                // Each match keeps its own file name in the destination folder.
                string destFilePath = destDirectory + "\\" + Path.GetFileName( sourcePath );

                // A failed copy, such as an existing target with overwrite off, only clears the
                // result and the loop goes on, so the other matches are still copied.
                try
                {
                    File.Copy( sourcePath, destFilePath, bOverwrite );
                }
                catch( Exception )
                {
                    bResult = false;
                }
            }
            return ( bResult );
        }
        //============================================================
        public static void DeleteFiles( string fileToDelete)
        {
            string theSourceDirectory = "";
            string fileTitle          = "";
            // The directory comes back as a full path with no trailing backslash (a drive root
            // keeps its own) and the name keeps its extension, so the name can serve as a
            // wildcard for GetFiles.
            FileUtils.SplitPath( fileToDelete, out theSourceDirectory, out fileTitle );


            // Each match is deleted on its own; a file that can't be deleted is left in place
            // without notice and the rest still go. Errors while listing the folder are not
            // caught.
            string[] sourceFilePaths = Directory.GetFiles( theSourceDirectory, fileTitle );
            foreach( string sourcePath in sourceFilePaths )
            {
                try
                {
                    File.Delete( sourcePath );
                }
                catch( Exception )
                {
                }
            }
        }
        //============================================================
        public static int DeleteEmptyFolders( string path )
        {
            int nDeleted = 0;
            // Works depth-first: children are pruned before their parent is tested, so a chain of
            // empty folders collapses in one call. Example: a path holding only a\b\c, all empty,
            // deletes c, then b, then a, and returns 3. The folder passed in is never deleted
            // itself, and listing or delete errors propagate.
            string[] directories = System.IO.Directory.GetDirectories(path, "*.*");

            foreach (var folder in directories)
            {
                if (folder != "." && folder != "..")
                {
                    // delete empty folders recursive
                    nDeleted += DeleteEmptyFolders(folder);

                    // if resulting folder is empty, delete it
                    if ((System.IO.Directory.GetFiles(folder).Length == 0) &&
                        (System.IO.Directory.GetDirectories(folder).Length == 0))
                    {
                        System.IO.Directory.Delete(folder);
                        ++nDeleted;
                    }
                }
            }

            return nDeleted;
        }
        //============================================================  
        public static object ReadStructure( BinaryReader reader, Type type )
        {
            // The buffer is sized to the unmanaged size of the type. Null comes back only when the
            // read yields no bytes, as at end of stream; any positive count leads to conversion,
            // with unread bytes left zero.
            byte[] buffer = new byte[ Marshal.SizeOf( type ) ];
            object retVal = null;
            if ( reader.Read( buffer, 0, buffer.Length ) > 0 )
            {
                retVal = BufferUtils.StructFromByteArray( buffer, type );
            }
            return ( retVal );
        }  
        //============================================================  
        public static object WriteStructure( BinaryWriter writer, object structure, Type type )
        {
            // Writes exactly the bytes produced for the structure with no length prefix, so
            // reading it back with ReadStructure needs the same type. The return value is always a
            // boxed true.
            byte[] buffer = BufferUtils.StructToByteArray( structure, type );
            writer.Write( buffer );

            return ( true );
        }
        //============================================================
        public static int GetFileCount( string path, string fileFilter, bool bProcessSubfolders  )
        {

            return ( GetFileCount( path, new string[] { fileFilter },
                                     bProcessSubfolders ) );
        }
        //============================================================
        public static int GetFileCount( string path, string[] fileFilters, bool bProcessSubfolders  )
        {
            int nResult = 0;

            if ( fileFilters == null )
            {
                // A null filter list counts every file.
                fileFilters = new string[] { "*.*" };
            }

            // Subfolders are listed even when recursion is off; no error is caught here or below,
            // so one unreadable folder ends the whole count with an exception.
            string[] directories = System.IO.Directory.GetDirectories(path, "*.*");

            // count files in this folder
            for ( int k = 0;  k < fileFilters.Length;  ++k )
            {
                // Each filter is counted separately, so a file matching two filters counts twice:
                // "*.txt" and "*.*" over a folder with three text files give at least six.
                string[] fileNames = System.IO.Directory.GetFiles(path, fileFilters[k]);

                nResult += fileNames.Length;
            }

            // count files in subfolders
            if ( bProcessSubfolders == true )
            {
                foreach ( string folder in directories )
                {
                    if ( folder != "."  &&  folder != ".." )
                    {
                        // The same filters and flag go down, so the total covers the whole tree
                        // under path.
                        nResult += FileUtils.GetFileCount( folder, fileFilters,
                                                               bProcessSubfolders );
                    }
                }
            }

            return ( nResult );
        }
        //============================================================
        public static int GetFileCountSafe( string path, string fileFilter, bool bProcessSubfolders  )
        {
            return ( GetFileCountSafe( path, new string[] { fileFilter },
                                        bProcessSubfolders ) );
        }
        //============================================================
        public static int GetFileCountSafe( string path, string[] fileFilters,
                                            bool bProcessSubfolders )
        {

            int nResult = 0;

            if ( fileFilters == null )
            {
                fileFilters = new string[] { "*.*" };
            }

            // Starting empty means a folder whose subfolders can't be listed adds no subfolder
            // counts, while its own files are still tried.
            string[] directories = new string[0];
            try
            {
                directories = System.IO.Directory.GetDirectories(path, "*.*");
            }
            catch
            {
            }

            // count files in this folder
            for ( int k = 0;  k < fileFilters.Length;  ++k )
            {
                // Each filter's failure is swallowed on its own, so an unreadable folder adds zero
                // instead of ending the count; the total can then fall short of what is on disk,
                // with nothing to tell the caller.
                try
                {
                    string[] fileNames =
                                System.IO.Directory.GetFiles(path, fileFilters[k]);

                    nResult += fileNames.Length;
                }
                catch
                {
                }

            }

            // count files in subfolders
            if ( bProcessSubfolders == true )
            {
                foreach ( string folder in directories )
                {
                    if ( folder != "."  &&  folder != ".." )
                    {
                        nResult += FileUtils.GetFileCountSafe( folder, fileFilters,
                                                               bProcessSubfolders );
                    }
                }
            }


            return ( nResult );
        }

        //============================================================
        public static void SplitPath( string path, out string directory,
                                      out string fileName )
        {
            string fileExtension = "";
            // The extension is appended back, so fileName carries the whole name part, wildcards
            // included.
            SplitPath( path, out directory, out fileName, out fileExtension );
            fileName = fileName + fileExtension;
        }
        //============================================================
        public static void SplitPath( string path, out string directory,
                                      out string fileTitle, out string extension )
        {
            // Only backslashes count as separators. With none, iSlash is -1, so filePart is the
            // whole string and dirPart is empty, which selects the current directory.
            int iSlash = path.LastIndexOf( "\\" );
            string filePart = path.Substring( iSlash + 1 );
            string dirPart  = path.Substring( 0, iSlash + 1 );
 
            if ( !string.IsNullOrEmpty( dirPart ) )
            {
                // dirPart keeps its trailing backslash, and a relative one resolves against the
                // current directory. Example: "data\\in\\*.csv" with current directory C:\work
                // gives C:\work\data\in once trimmed.
                directory = Path.GetFullPath( dirPart );
            }
            else
            {
                directory = Environment.CurrentDirectory;
            }

            //Fix directory so that there is no "\ called the directory.
            // A drive root such as C:\ is kept whole; trimmed, it would be drive-relative.
            if ( directory != Path.GetPathRoot( directory ) )
                directory = directory.TrimEnd(new char[] {'\\'} );

            // The last dot splits title from extension, and the extension keeps its dot:
            // "a.tar.gz" gives "a.tar" and ".gz", "*.csv" gives "*" and ".csv", and a path ending
            // in a backslash gives two empty strings.
            int iDot = filePart.LastIndexOf( "." );
            if ( iDot == -1 ) //no extension.
            {
                fileTitle = filePart;
                extension = "";
            }
            else
            {
                fileTitle = filePart.Substring( 0, iDot );
                extension = filePart.Substring( iDot );
            }
        }
        //============================================================
        public static string GetFullPath( string sPath )
        {
            string sResult = "";
            // Only the folder part of sPath is used and the file name is dropped; it resolves as
            // SplitPath does, then every trailing backslash is trimmed. Example: "logs\\a.txt"
            // with current directory C:\app gives C:\app\logs.
            int iSlash = sPath.LastIndexOf( "\\" );
            string dirPart  = sPath.Substring( 0, iSlash + 1 );
 
            if ( !string.IsNullOrEmpty( dirPart ) )
            {
                sResult = Path.GetFullPath( dirPart );
            }
            else
            {
                sResult = Environment.CurrentDirectory;
            }

            //Fix directory so that there is no "\ called the directory.
            sResult = sResult.TrimEnd(new char[] {'\\'} );

            return ( sResult );
        }
        //============================================================
        public static string  FixFileTitle( string sFileTitle )
        {
            // Uses an underscore as the replacement character.
            return ( FixFileTitle( sFileTitle, '_' ) );
        }
        //============================================================
        public static string  FixFileTitle( string sFileTitle, char oNewChar )
        {
            // Every character the platform forbids in file names is replaced, path separators
            // among them, so the result is a single name rather than a path; on Windows "a/b:c"
            // becomes "a_b_c". The input must not be null.
            char [] invalidFileNameChars = Path.GetInvalidFileNameChars();
            foreach ( char invalid in invalidFileNameChars )
            {
                sFileTitle = sFileTitle.Replace( invalid, oNewChar );
            }
            return ( sFileTitle );
        }
        //============================================================
        public static List<string> GetFileNames( string path,
                                      bool bProcessSubfolders )
        {
            string directory = "";
            string fileTitle = "";
            // The path is split into folder and pattern, so "C:\\logs\\*.log" lists *.log under
            // C:\logs as a full folder path.
            FileUtils.SplitPath( path, out directory, out fileTitle );

            return ( GetFileNames( directory, fileTitle,
                                   bProcessSubfolders ) );
        }

        //============================================================
        public static List<string> GetFileNames( string path,
                                      string fileFilter,
                                      bool bProcessSubfolders )
        {

            return ( GetFileNames( path, new string[] { fileFilter },
                                   bProcessSubfolders ) );
        }
        //============================================================
        public static List<string> GetFileNames( string path,
                                      string[] fileFilters,
                                      bool bProcessSubfolders )
        {

            if ( fileFilters == null )
            {
                // A null filter list lists every file.
                fileFilters = new string[] { "*.*" };
            }


            // 51 is only a starting capacity; the list grows as needed.
            List<string> fileList = new List<string>(51);
            // Entries come back as GetFiles gives them, folder joined to name. Order is this
            // folder filter by filter, then each subfolder depth-first in listing order;
            // overlapping filters add the same path more than once. Errors are not caught.
            string[] directories = System.IO.Directory.GetDirectories(path, "*.*");

            // count files in this folder
            for ( int k = 0;  k < fileFilters.Length;  ++k )
            {
                string[] fileNames =  System.IO.Directory.GetFiles(path, fileFilters[k]);

                fileList.AddRange( fileNames );
            }

            // count files in subfolders
            if ( bProcessSubfolders == true )
            {
                foreach ( string folder in directories )
                {
                    if ( folder != "."  &&  folder != ".." )
                    {
                        List<string> subList = FileUtils.GetFileNames( folder,
                                                    fileFilters, bProcessSubfolders );

                        if ( subList != null )
                        {
                            fileList.AddRange( subList );
                        }
                    }
                }
            }

            return ( fileList );
        }
        //============================================================
        public static List<string> GetFileNamesSafe( string path,
                                      string fileFilter,
                                      bool bProcessSubfolders )
        {

            return ( GetFileNamesSafe( path, new string[] { fileFilter },
                                       bProcessSubfolders ) );
        }
        //============================================================
        public static List<string>  GetFileNamesSafe( string path,
                                      string[] fileFilters,
                                      bool bProcessSubfolders )
        {

            if ( fileFilters == null )
            {
                fileFilters = new string[] { "*.*" };
            }


            var fileList = new List<string>(51);
            // Same walk as GetFileNames, but a folder that can't be listed yields no subfolders
            // and a failing filter adds nothing, so unreadable parts of the tree are left out
            // without notice.
            string[] directories = new string[0];
            try
            {
                directories = System.IO.Directory.GetDirectories(path, "*.*");
            }
            catch
            {
            }

            // count files in this folder
            for ( int k = 0;  k < fileFilters.Length;  ++k )
            {
                try
                {
                    string[] fileNames =
                                System.IO.Directory.GetFiles(path, fileFilters[k]);

                    fileList.AddRange( fileNames );
                }
                catch
                {
                }
            }

            // count files in subfolders
            if ( bProcessSubfolders == true )
            {
                foreach ( string folder in directories )
                {
                    if ( folder != "."  &&  folder != ".." )
                    {
                        List<string> subList = FileUtils.GetFileNamesSafe( folder,
                                                                   fileFilters,
                                                              bProcessSubfolders );

                        if ( subList != null )
                        {
                            fileList.AddRange( subList );
                        }
                    }
                }
            }


            return ( fileList );
        }
        //============================================================
        public static string[] GetFilters( string winFileFilters )
        {
            // winFileFilters has a format like: (*.xml)|*.xml
            string[] ff = winFileFilters.Split(new Char[] {'|'});

            // The string alternates label and pattern, so only odd positions hold patterns.
            // Example: "Text (*.txt)|*.txt|Images|*.png;*.jpg" gives "*.txt", "*.png" and "*.jpg".
            // Labels are dropped and patterns are not trimmed here.
            ArrayList filters = new ArrayList();
            // Skip the first one
            for(int i=1; i<ff.Length;)
            {
                string[] subff = ff[i].Split(new Char[] {';'});
                foreach(string s in subff)
                {
                    filters.Add(s);
                }
                // Steps by two to skip each label; a trailing label with no pattern adds nothing.
                i += 2;
            }

            return (filters.ToArray(typeof(string)) as string[]);
        }

        //============================================================
        public static Regex[] FiltersToRegex( params string[] pFilters )
        {

            List<Regex> alMatching = new List<Regex>(51);
            Regex oR = null;
            for( int i = 0; i < pFilters.Length; i ++ )
            {
                string filter = pFilters[i];

                // Dots are escaped before "*" becomes ".*", so the dots that step adds are not
                // escaped in turn; "?" becomes ".?", one optional character. Example: " *.TXT "
                // trims and becomes ".*\.TXT", which with the anchors and ignored case matches
                // "notes.txt".
                string regex = filter.Trim().Replace ( ".", "\\.").Replace ( "*", ".*" ).Replace ( "?", ".?" );
                oR = new Regex( "^" + regex + "$", RegexOptions.Compiled | RegexOptions.IgnoreCase );
                alMatching.Add(oR);
            }

            if ( alMatching.Count > 0)
            {
                return ( alMatching.ToArray() );
            }

            // No filters give null rather than an empty array; FileMatches treats null as matching
            // nothing.
            return ( null );

        }

        //============================================================
        public static Regex[] FiltersToRegex( string winFileFilters )
        {
            // Goes through GetFilters, so the string must be in label|pattern form; a bare "*.txt"
            // has no odd position, gives no patterns and so returns null.
            return ( FiltersToRegex ( FileUtils.GetFilters( winFileFilters ) ) );
        }

        //============================================================
        public static bool FileMatches( string fileName, string[] filters )
        {
            // New compiled regexes are built on each call.
            return ( FileMatches( fileName, FiltersToRegex( filters ) ) );
        }
        //============================================================
        public static bool FileMatches( string fileName, Regex[] filters )
        {
            if ( filters != null )
            {
                for( int i = 0; i < filters.Length; i++ )
                {
                    Regex f = filters[i] as Regex;
                    // Only the name part is tested, so folders in fileName never affect the match;
                    // the first matching filter ends the search.
                    if ( f.IsMatch( Path.GetFileName( fileName ) ) == true )
                    {
                        return ( true );
                    }
                }
            }

            return ( false );
        }

        //============================================================
        public static string[] GetMatchingFiles( string[] pFiles, params string[] pFilters )
        {
            return ( GetMatchingFiles( pFiles, FiltersToRegex ( pFilters ) ) );
        }

        //============================================================
        public static string[] GetMatchingFiles( string[] pFiles, params Regex[] pFilters )
        {
            // Input order is kept, and an empty result comes back as null, not an empty array.
            List<string> filesList = new List<string>(51);
            foreach ( string file in pFiles )
            {
                if ( FileMatches( file, pFilters ) == true )
                {
                    filesList.Add( file );
                }
            }

            if ( filesList.Count > 0)
            {
                return ( filesList.ToArray() );
            }

            return ( null );
        }

        //============================================================
        public static int GetLineCount( string fileName )
        {
            int lineCount = 0;
            // ReadLine also counts a last line with no line break: "a\nb" and "a\nb\n" both give
            // 2, and an empty file gives 0.
            using ( StreamReader file = new StreamReader( fileName ) )
            {
                while ( file.ReadLine() != null )
                {
                    ++lineCount;
                }
            }

            return ( lineCount );
        }
        //============================================================
        public static string GetAppPath()
        {
            // Gives the main module of the running process, which differs from GetAssemblyPath
            // when this assembly is loaded by another executable.
            Process oProcess = Process.GetCurrentProcess();
            return oProcess.MainModule.FileName;
        }
        //============================================================
        public static string GetAssemblyPath()
        {
            // Gives the file of the assembly holding this code, whichever executable started the
            // process.
            return ( Assembly.GetExecutingAssembly().Location );
        }
        //============================================================
        public static string GetAssemblyPath( Type oType )
        {
            // Gives the file of the assembly that defines oType.
            return ( Assembly.GetAssembly( oType ).Location );
        }
        //============================================================
        public static string GetFrameworkDirectory()
        {
            // HKLM\Software\Microsoft\.NETFramework\InstallRoot
            const string subkey = "Software\\Microsoft\\.NetFramework";
            // The key opens read-only. The folder name is built from the running runtime's Major,
            // Minor and Build numbers with a leading "v", and Path.Combine joins it under
            // InstallRoot.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey, false);
            string installRoot = key.GetValue("InstallRoot").ToString();
            string version = string.Format("v{0}.{1}.{2}", Environment.Version.Major, Environment.Version.Minor, Environment.Version.Build);

            // %InstallRoot%\vMajor.Minor.Build
            return Path.Combine(installRoot, version);
        }
    }

}
