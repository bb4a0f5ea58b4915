namespace LORVETEC.Utils
{
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;

    /// <summary>
    /// Utilidades para gestion de ficheros
    /// </summary>
    internal class FileUtils
    {
        /// <summary>
        /// Copia los ficheros especificados (sin borrar ningun fichero, sobrescribe en caso de que el destino ya exista) a otra ruta
        /// </summary>
        /// <param name="fileToCopy">fichero a copiar</param>
        /// <param name="destDirectory">destino de los ficheros</param>
        /// <returns>true si todo va bien</returns>
        public static bool CopyFiles(string fileToCopy, string destDirectory)
        {
            return CopyFiles(fileToCopy, destDirectory, true);
        }

        /// <summary>
        /// Copia los ficheros especificados (sin borrar ningun fichero) a otra ruta
        /// </summary>
        /// <param name="fileToCopy">fichero a copiar</param>
        /// <param name="destDirectory">destino de los ficheros</param>
        /// <param name="bOverwrite">true: sobrepue aquellos que ya existan en el destino, false: todos los del destino se quedan como estan</param>
        public static bool CopyFiles(string fileToCopy, string destDirectory, bool bOverwrite)
        {

            // True means every copy succeeded; a file that fails to copy sets it false but the
            // others are still tried.
            bool ok = true;
            // A relative fileToCopy is searched in the current directory, under its relative
            // folder part if it has one.
            string path = Directory.GetCurrentDirectory();
            string fileName = System.IO.Path.GetFileName(fileToCopy);

            // fileToCopy may hold wildcards in its file name part, since it is used as a search
            // pattern below.
            if (System.IO.Path.IsPathRooted(fileToCopy))
            {
                path = System.IO.Path.GetDirectoryName(fileToCopy);
            }
            else if (!string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(fileToCopy)))
            {
                path = System.IO.Path.Combine(path, System.IO.Path.GetDirectoryName(fileToCopy));
            }

            // A destination that is an existing file, e.g. C:\out\a.txt, is not treated as a
            // folder: nothing is copied and false is returned. A folder name may hold dots.
            if (System.IO.File.Exists(destDirectory))
            {
                return false;
            }

            if (!Directory.Exists(destDirectory))
            {
                Directory.CreateDirectory(destDirectory);
            }

            string[] sourceFiles = System.IO.Directory.GetFiles(path, fileName);
            string destFile;
            foreach (string file in sourceFiles)
            {
                // The destination keeps the source file name under destDirectory.
                destFile = destDirectory + "\\" + System.IO.Path.GetFileName(file);

                try
                {
                    System.IO.File.Copy(file, destFile, bOverwrite);
                }
                catch
                {
                    ok = false;
                }
            }

            return ok;
        }

        /// <summary>
        /// Borra los ficheros especificados
        /// </summary>
        /// <param name="fileToDelete">directorio que contiene los ficheros a borrar</param>
        public static void DeleteFiles(string fileToDelete)
        {
            string d = "";
            string f = "";

            SplitPath(fileToDelete, out d, out f);
            string[] deleteFile = System.IO.Directory.GetFiles(d, f);

            // Borramos los ficheros de la lista
            foreach (string file in deleteFile)
            {
                try
                {
                    System.IO.File.Delete(file);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Borra los directorios vacíos de una ruta
        /// </summary>
        /// <param name="path">directorio a explorar</param>
        public static int DeleteEmptyFolders(string path)
        {
            // Counts every folder deleted, at any depth.
            int nCount = 0;

            // Obtiene los subdirectorios de este directorio
            // y se llama de forma recursiva a si mismo
            string[] directories = Directory.GetDirectories(path, "*.*");
            foreach (string directory in directories)
            {
                if (directory != "." && directory != "..")
                {
                    // Children are processed first so a folder whose only content was empty
                    // folders becomes empty and is deleted in the same pass.
                    nCount = nCount + DeleteEmptyFolders(directory);

                    // Comprobamos si el subdirectorio esta vacio
                    if ((Directory.GetFiles(directory).Length == 0) && (Directory.GetDirectories(directory).Length == 0))
                    {
                        // Si es asi, lo borramos
                        Directory.Delete(directory);
                        nCount++;
                    }
                }
            }

            return nCount;
        }

        /// <summary>
        /// Read to a file to obtain a structure. The operation always is write to till to the end of the read. 
        /// Do not use it with a file that finish with not completed structures written with the @see BufferUtils.StructToByteArray 
        /// method. Avoid write directly structures size.
        /// </summary>
        public static Object ReadStructure(BinaryReader reader, Type type)
        {
            // The buffer size is the marshalled size of the type, which must be a type
            // Marshal.SizeOf accepts.
            byte[] buffer = new byte[Marshal.SizeOf(type)];
            object objectRead = null;

            // A short read at end of stream still converts the partly filled buffer; only a read
            // of zero bytes returns null.
            if (reader.Read(buffer, 0, buffer.Length) > 0)
            {
                objectRead = BufferUtils.StructFromByteArray(buffer, type);
            }
            return objectRead;
        }

        /// <summary>
        /// Write a structure into a file represented by a binary writer. All the structure is written, in apposite,
        /// the size could appear in different machines because the @see object to write is serialized obtaining a array of 
        /// bytes depending of its length.
        /// Avoid to write directly structures size because in different machines, in disk ,the size could be different.
        /// </summary>
        public static Object WriteStructure(BinaryWriter writer, Object structure, Type type)
        {
            // Write the structure with variable size
            byte[] buffer = BufferUtils.StructToByteArray(structure, type);
            writer.Write(buffer);

            // Always returns true; write failures come out as exceptions.
            return true;
        }


        /// <summary>
        /// Obtiene el numero de ficheros en un directorio
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilter">fitlro para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        public static int GetFileCount(string path, string fileFilter, bool bProcessSubfolders)
        {
            return GetFileCount(path, new string[] { fileFilter }, bProcessSubfolders);
        }

        /// <summary>
        /// Obtiene el numero de ficheros en un directorio
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilters">filtros de nombre para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        public static int GetFileCount(string path, string[] fileFilters, bool bProcessSubfolders)
        {
            // Si no se especifico filtro nos quedamos con todo
            if (fileFilters == null)
            {
                fileFilters = new string[] { "*.*" };
            }

            // Numero de ficheros en este directorio
            int fileCount = 0;

            // Obtenemos los directorios
            string[] directoryNames = Directory.GetDirectories(path, "*.*");

            // Y sumamos los ficheros que haya en este diirectorio
            for (int i = 0; i < fileFilters.Length; i++)
            {
                string[] fileNames = Directory.GetFiles(path, fileFilters[i]);
                fileCount += fileNames.Length;
            }

            // Si tenemos que tener en cuenta subdirectorios...
            if (bProcessSubfolders)
            {
                // Obtiene los subdirectorios de este directorio
                // y se llama de forma recursiva a si mismo
                foreach (string directoryName in directoryNames)
                {
                    if (directoryName != "." && directoryName != "..")
                    {
                        fileCount = fileCount + GetFileCount(directoryName, fileFilters, bProcessSubfolders);
                    }
                }
            }

            return fileCount;
        }


        /// <summary>
        /// Obtiene el numero de ficheros indicados, sin provocar excepciones. Todos los directorios y ficheros que 
        /// no permitan el acceso simplemente se obviaran. 
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilter">fitlro para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        public static int GetFileCountSafe(string path, string fileFilter, bool bProcessSubfolders)
        {
            return GetFileCountSafe(path, new string[] { fileFilter }, bProcessSubfolders);
        }

        /// <summary>
        /// Obtiene el numero de ficheros indicados, sin provocar excepciones. Todos los directorios y ficheros que 
        /// no permitan el acceso simplemente se obviaran. 
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilters">filtros de nombre para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        public static int GetFileCountSafe(string path, string[] fileFilters, bool bProcessSubfolders)
        {
            // Si no se especifico filtro nos quedamos con todo
            if (fileFilters == null)
            {
                fileFilters = new string[] { "*.*" };
            }

            // Numero de ficheros en este directorio
            int fileCount = 0;

            // Obtenemos los directorios
            string[] directoryNames = new string[0];
            try
            {
                directoryNames = Directory.GetDirectories(path, "*.*");
            }
            catch
            { }

            // Y sumamos los ficheros que haya en este diirectorio
            for (int i = 0; i < fileFilters.Length; i++)
            {
                try
                {
                    string[] fileNames = Directory.GetFiles(path, fileFilters[i]);
                    fileCount += fileNames.Length;
                }
                catch
                { }
            }

            // Si tenemos que tener en cuenta subdirectorios...
            if (bProcessSubfolders)
            {
                // Obtiene los subdirectorios de este directorio
                // y se llama de forma recursiva a si mismo
                foreach (string directoryName in directoryNames)
                {
                    if (directoryName != "." && directoryName != "..")
                    {
                        fileCount = fileCount + GetFileCountSafe(directoryName, fileFilters, bProcessSubfolders);
                    }
                }
            }

            return fileCount;
        }

        /// <summary>
        /// Dada una ruta, se queda con el directorio, el nombre de fichero y la extension
        /// </summary>
        /// <param name="path">ruta completa</param>
        /// <param name="directory">directorio resultano</param>
        /// <param name="fileName">nombre de fichero resultante, con la extension</param>
        public static void SplitPath(string path, out string directory, out string fileName)
        {
            // Rejoins title and extension, e.g. C:\a\b.txt gives directory C:\a and file name
            // b.txt.
            string extension = "";
            SplitPath(path, out directory, out fileName, out extension);
            fileName = fileName + extension;
        }

        /// <summary>
        /// Dada una ruta, se queda con el directorio, el nombre de fichero y la extension
        /// </summary>
        /// <param name="path">ruta completa</param>
        /// <param name="directory">directorio resultano que terminara con '\\'</param>
        /// <param name="fileTitle">nombre de fichero resultante, sin la extension</param>
        /// <param name="extension">extension resultano, incluyendo el caracter '.'</param>
        public static void SplitPath(string path, out string directory, out string fileTitle, out string extension)
        {
            // Only backslashes separate folders; with none, offset is -1 and the whole string is
            // the file name.
            int offset = path.LastIndexOf("\\");
            string fileName = path.Substring(offset + 1);
            string directoryName = path.Substring(0, offset + 1);

            if (!String.IsNullOrEmpty(directoryName))
            {
                directory = Path.GetFullPath(directoryName);
            }
            else
            {
                // A path with no folder part resolves against the current directory.
                directory = Environment.CurrentDirectory;
            }

            // The directory never ends in a backslash, despite what the summary says, except a drive
            // root such as C:\, which is kept whole.
            if (directory != Path.GetPathRoot(directory))
                directory = directory.TrimEnd(new char[] { '\\' });

            // The last dot splits the extension, e.g. a.b.txt gives title a.b and extension .txt;
            // a name without a dot gets an empty extension.
            int extensionOffset = fileName.LastIndexOf(".");
            if (extensionOffset == -1)
            {
                fileTitle = (fileName);
                extension = "";
                return;
            }
            fileTitle = fileName.Substring(0, extensionOffset);
            extension = fileName.Substring(extensionOffset);
        }

        /// <summary>
        /// Extrae la ruta completa (incluyendo caracteres de espacio)
        /// </summary>
        public static string GetFullPath(string sPath)
        {
            string sDir = "";

            int offset = sPath.LastIndexOf("\\");
            String directoryName = sPath.Substring(0, offset + 1);

            if (!String.IsNullOrEmpty(directoryName))
            {
                sDir = Path.GetFullPath(directoryName);
            }
            else
            {
                sDir = Environment.CurrentDirectory;
            }

            sDir = sDir.TrimEnd(new char[] { '\\' });

            return sDir;
        }

        /// <summary>
        /// Reemplaza todos los caracteres "invalidos" por el caracter '_'
        /// </summary>
        public static string FixFileTitle(string sFileTitle)
        { return FixFileTitle(sFileTitle, '_'); }

        /// <summary>
        /// Reemplaza todos los caracteres "invalidos" por el elegido
        /// </summary>
        public static string FixFileTitle(string sFileTitle, char oNewChar)
        {
            // Replaces one invalid character at a time, so each is swapped for oNewChar.
            foreach (char c in Path.GetInvalidFileNameChars())
            { sFileTitle = sFileTitle.Replace(c, oNewChar); }
            return sFileTitle;
        }

        /// <summary>
        /// Obtiene los nombres de los ficheros que cumplan el filtro especificado
        /// </summary>
        /// <param name="path">ruta completa del filtro (directorio, nombre y extension)</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        /// <returns>nombres de los ficheros encontrados</returns>
        public static List<string> GetFileNames(string path, bool bProcessSubfolders)
        {
            string d = "";
            string f = "";

            SplitPath(path, out d, out f);

            return GetFileNames(d, f, bProcessSubfolders);
        }

        /// <summary>
        /// Obtiene los nombres de los ficheros que cumplan el filtro especificado
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilter">filtro para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        /// <returns>nombres de los ficheros encontrados</returns>
        public static List<string> GetFileNames(string path, string fileFilter, bool bProcessSubfolders)
        {
            return GetFileNames(path, new string[] { fileFilter }, bProcessSubfolders);
        }

        /// <summary>
        /// Obtiene los nombres de los ficheros que cumplan el filtro especificado
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilters">filtros de nombres para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        /// <returns>nombres de los ficheros encontrados</returns>
        public static List<string> GetFileNames(string path, string[] fileFilters, bool bProcessSubfolders)
        {
            // Si no se especifico filtro nos quedamos con todo
            if (fileFilters == null)
            {
                fileFilters = new string[] { "*.*" };
            }

            // Obtenemos la lista de los ficheros en este directorio
            List<string> filenames = new List<string>(51); //ej. aprox 50 elementos maximo
            string[] names;

            // Obtenemos los directorios
            string[] directoryNames = Directory.GetDirectories(path, "*.*");

            // Y añadimos los ficheros que haya en este directorio que cumplan los filtros
            for (int i = 0; i < fileFilters.Length; i++)
            {
                names = Directory.GetFiles(path, fileFilters[i]);
                filenames.AddRange(names);
            }

            // Si tenemos que tener en cuenta subdirectorios...
            if (bProcessSubfolders)
            {
                // Obtiene los subdirectorios de este directorio
                // y se llama de forma recursiva a si mismo
                foreach (string directoryName in directoryNames)
                {
                    if (directoryName != "." && directoryName != "..")
                    {
                        List<string> subDirNames = GetFileNames(directoryName, fileFilters, bProcessSubfolders);
                        // Recursion never returns null, so this check never skips a subfolder.
                        if (subDirNames != null)
                            filenames.AddRange(subDirNames);
                    }
                }
            }

            return filenames;
        }

        /// <summary>
        /// Obtiene los nombres de los ficheros indicados, sin provocar excepciones. Todos los directorios y 
        /// ficheros que no permitan el acceso simplemente se obviaran. 
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilter">filtro para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        /// <returns>nombres de los ficheros encontrados</returns>
        public static List<string> GetFileNamesSafe(string path, string fileFilter, bool bProcessSubfolders)
        {
            return GetFileNamesSafe(path, new string[] { fileFilter }, bProcessSubfolders);
        }

        /// <summary>
        /// Obtiene los nombres de los ficheros indicados, sin provocar excepciones. Todos los directorios y 
        /// ficheros que no permitan el acceso simplemente se obviaran. 
        /// </summary>
        /// <param name="path">directorio</param>
        /// <param name="fileFilters">filtros de nombres para los ficheros</param>
        /// <param name="bProcessSubfolders">true si debe tener en cuenta los subdirectorios, false en caso contrario</param>
        /// <returns>nombres de los ficheros encontrados</returns>
        public static List<string> GetFileNamesSafe(string path, string[] fileFilters, bool bProcessSubfolders)
        {
            // Si no se especifico filtro nos quedamos con todo
            if (fileFilters == null)
            {
                fileFilters = new string[] { "*.*" };
            }

            // Obtenemos la lista de los ficheros en este directorio
            List<string> filenames = new List<string>(51);
            string[] names;

            // Obtenemos los directorios
            string[] directoryNames = new string[0];
            try
            {
                directoryNames = Directory.GetDirectories(path, "*.*");
            }
            catch
            { }

            // Y añadimos los ficheros que haya en este directorio que cumplan los filtros
            for (int i = 0; i < fileFilters.Length; i++)
            {
                try
                {
                    names = Directory.GetFiles(path, fileFilters[i]);
                    filenames.AddRange(names);
                }
                catch
                { }
            }

            // Si tenemos que tener en cuenta subdirectorios...
            if (bProcessSubfolders)
            {
                // Obtiene los subdirectorios de este directorio
                // y se llama de forma recursiva a si mismo
                foreach (string directoryName in directoryNames)
                {
                    if (directoryName != "." && directoryName != "..")
                    {
                        List<string> subDirNames = GetFileNamesSafe(directoryName, fileFilters, bProcessSubfolders);
                        if (subDirNames != null)
                            filenames.AddRange(subDirNames);
                    }
                }
            }

            return filenames;
        }

        /// <summary>
        /// Descompone una cadena de filtros del tipo que se pasan a los dialogos windows en una lista de filtros separados
        /// </summary>
        public static string[] GetFilters(string winFileFilters)
        {
            // Windows dialog filters alternate description and pattern, so only odd positions are
            // read; e.g. "Text|*.txt;*.log|All|*.*" gives *.txt, *.log and *.*.
            string[] eachFilter = winFileFilters.Split(new char[] { '|' });
            ArrayList filters = new ArrayList();
            int i = 1;
            while (i < eachFilter.Length)
            {
                string[] parts = eachFilter[i].Split(new char[] { ';' });
                foreach (string p in parts)
                { filters.Add(p); }
                i += 2;
            }

            return filters.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Recibe un array de filtros tipo "*.*" o "*.txt" y los convierte en expresiones regulares para usar con System.Text.RegularExpressions
        /// </summary>
        public static System.Text.RegularExpressions.Regex[] FiltersToRegex(params string[] pFilters)
        {
            System.Collections.Generic.List<System.Text.RegularExpressions.Regex> oRegList = new List<System.Text.RegularExpressions.Regex>(51);
            System.Text.RegularExpressions.Regex reg = null;
            for (int i = 0; i < pFilters.Length; i++)
            {
                string sFilterLine = pFilters[i];
                // Only dot, * and ? are translated; other regex characters in a pattern keep their
                // regex meaning. ? becomes .? so it also matches no character.
                string sFilter = sFilterLine.Trim().Replace(".", "\\.").Replace("*", ".*").Replace("?", ".?");
                // Anchored so the whole file name must match, ignoring case.
                reg = new System.Text.RegularExpressions.Regex("^" + sFilter + "$",
                                    System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                oRegList.Add(reg);
            }
            // Returns null, not an empty array, when there are no filters; FileMatches then
            // matches nothing.
            if (oRegList.Count > 0)
                return oRegList.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Similar al metodo FiltersToRegex que toma varios strings, solo que acepta la cadena tal y como pasan los dialogos windows y no mira si tiene * o ? ni nada,
        /// de esto ya se encarga GetFilters.
        /// </summary>
        public static System.Text.RegularExpressions.Regex[] FiltersToRegex(string winFileFilters)
        { return FiltersToRegex(FileUtils.GetFilters(winFileFilters)); }

        /// <summary>
        /// Devuelve true si el nombre de fichero coincide con alguna de las expresiones de filtro pasadas como argumento
        /// </summary>
        public static bool FileMatches(string fileName, System.Text.RegularExpressions.Regex[] filters)
        {
            if (filters != null)
            {
                for (int i = 0; i < filters.Length; i++)
                {
                    System.Text.RegularExpressions.Regex reg = filters[i];
                    // Only the file name part is tested, so folder names in the path never affect
                    // a match.
                    if (reg.IsMatch(System.IO.Path.GetFileName(fileName)))
                        return true;
                }
            }
            return false;
        }

        public static bool FileMatches(string fileName, string[] filters)
        {
            return FileMatches(fileName, FiltersToRegex(filters));
        }

        /// <summary>
        /// Devuelve un array de ficheros que coinciden con el filtro especificado
        /// </summary>
        public static string[] GetMatchingFiles(string[] pFiles, params string[] pFilters)
        { return GetMatchingFiles(pFiles, FiltersToRegex(pFilters)); }

        public static string[] GetMatchingFiles(string[] pFiles, params System.Text.RegularExpressions.Regex[] pFilters)
        {
            System.Collections.Generic.List<string> flist = new System.Collections.Generic.List<string>(51);

            for (int i = 0; i < pFiles.Length; i++)
            {
                string sCurFile = pFiles[i];
                if (FileMatches(sCurFile, pFilters))
                    flist.Add(sCurFile);
            }

            // Returns null rather than an empty array when nothing matches, so callers must check
            // for null.
            if (flist.Count > 0)
                return flist.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Devuelve el numero de lineas del fichero
        /// </summary>
        public static int GetLineCount(string fileName)
        {
            int n = 0;
            using (StreamReader sr = new StreamReader(fileName))
            {
                // Counts the lines ReadLine returns, so a final line without a newline still
                // counts and an empty file gives 0.
                while (sr.ReadLine() != null)
                { n++; }
            }
            return n;
        }

        /// <summary>
        /// Devuelve el path completo del objeto app de win que invoca el metodo. Esto sirve para cambiar la cadena de configuracion y otras utilidades con los ficheros
        /// </summary>
        public static string GetAppPath()
        {
            // The path of the process's main executable, which differs from this assembly's path
            // when the code is loaded as a library.
            return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
        }

        /// <summary>
        /// Devuelve la ruta de fichero donde esta el ensamblado actual donde está esta funcion, al un DLL
        /// </summary>
        public static string GetAssemblyPath()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().Location;
        }

        /// <summary>
        /// Devuelve la ruta de fichero donde está el ensamblado al que pertenece el objeto de tipo oType
        /// </summary>
        public static string GetAssemblyPath(System.Type oType)
        {
            return System.Reflection.Assembly.GetAssembly(oType).Location;
        }

        /// <summary>
        /// Devuelve la ruta de instalacion del framework.net
        /// </summary>
        public static string GetFrameworkDirectory()
        {
            // Registry keys are case-insensitive, so this spelling opens the framework's key.
            string keyName = "Software\\Microsoft\\.NetFramework";
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, false);
            // Throws if the key or the InstallRoot value is missing.
            string rootPath = rk.GetValue("InstallRoot").ToString();
            // Built from the running runtime's major, minor and build numbers, e.g. 4.0.30319
            // gives v4.0.30319.
            string verPath = string.Format("v{0}.{1}.{2}",
                Environment.Version.Major, Environment.Version.Minor, Environment.Version.Build);
            return System.IO.Path.Combine(rootPath, verPath);
        }
    }
  }
