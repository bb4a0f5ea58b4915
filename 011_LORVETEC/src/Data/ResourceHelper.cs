namespace LORVETEC.Data
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    internal class ResourceHelper
    {
        private static ResourceManager m_resourceManager;
        private static string m_prefixResourceName;
        private static System.Collections.Generic.Dictionary<string, ResourceManager> m_mManagers = new System.Collections.Generic.Dictionary<string, ResourceManager>();
        private static System.Collections.Generic.Dictionary<Assembly, ResourceManager[]> m_mCallers = new System.Collections.Generic.Dictionary<Assembly, ResourceManager[]>();
        private static System.Collections.Generic.Dictionary<string, Assembly> m_mAssemblies = new System.Collections.Generic.Dictionary<string, Assembly>();

        // Methods
        static ResourceHelper()
        {
            // The language file sits next to the executable and is named after it with ".language"
            // appended. Its first line has the form "DefaultLanguage=xx", as written by
            // SerializeDefaultCulture.
            string path = ExecutablePath + ".language";
            if (File.Exists(path))
            {
                try
                {
                    TextReader reader = new StreamReader(path, Encoding.ASCII);
                    string defaultCultureTwoLetterLanguageCode = reader.ReadLine();
                    // Takes the text after the first '='. A line with no '=', an empty file or an
                    // unknown culture throws, and the catch below leaves the UI culture unchanged.
                    defaultCultureTwoLetterLanguageCode = defaultCultureTwoLetterLanguageCode.Split(new char[] { '=' })[1];
                    if ((defaultCultureTwoLetterLanguageCode != null) && (defaultCultureTwoLetterLanguageCode.Length > 0))
                    {
                        // Runs in the static constructor, so it sets the culture of whichever
                        // thread first touches ResourceHelper, before the resource manager is
                        // created.
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultureTwoLetterLanguageCode);
                    }
                    // Close is skipped when an exception is thrown above, so the reader stays open
                    // until collected.
                    reader.Close();
                    reader = null;
                }
                catch
                {
                }
            }
            InitResourceHelper();
        }

        /// <summary>
        /// Overwrites the language file with the current UI culture's two-letter code. Write
        /// failures are ignored.
        /// </summary>
        public static void SerializeDefaultCulture()
        {
            string path = ExecutablePath + ".language";
            CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
            string twoLetterISOLanguageName = currentUICulture.TwoLetterISOLanguageName;
            try
            {
                TextWriter writer = new StreamWriter(path, false, Encoding.ASCII);
                writer.WriteLine("DefaultLanguage=" + twoLetterISOLanguageName);
                writer.Close();
                writer = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the language file, so the next start keeps the system's UI culture.
        /// </summary>
        public static void UnreleaseDefaultCulture()
        {
            string path = ExecutablePath + ".language";
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Each part registers its own table, "&lt;prefix&gt;.Resources.Strings", taken from the
        /// calling assembly when it holds it (else from this one); GetString looks in every
        /// registered table. The first prefix stays the one for bitmaps, cursors, icons and files.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitResourceHelper(string sPrefixResourceName)
        {
            string sTable = sPrefixResourceName + ".Resources.Strings";
            Assembly assembly = Assembly.GetCallingAssembly();
            if (assembly.GetManifestResourceInfo(sTable + ".resources") == null)
                assembly = typeof(ResourceHelper).Assembly;
            if (m_resourceManager == null)
                m_prefixResourceName = sPrefixResourceName;
            if (!m_mManagers.ContainsKey(assembly.FullName + "/" + sTable))
                m_mManagers[assembly.FullName + "/" + sTable] = m_resourceManager = new ResourceManager(sTable, (m_mAssemblies[assembly.FullName + "/" + sTable] = assembly));
        }

        public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly assembly = typeof(ResourceHelper).Assembly;
                int index;
                // Every "<prefix>.Resources.Strings" table of this assembly is registered, in
                // manifest order; Properties resources are skipped. For example,
                // "A.B.Resources.Strings.resources" gives "A.B".
                foreach (string sResourceName in assembly.GetManifestResourceNames())
                {
                    if (sResourceName.IndexOf(".Properties.Resources.") == -1)
                    {
                        if ((index = sResourceName.IndexOf(".Resources.Strings.resources")) != -1)
                        {
                            InitResourceHelper(sResourceName.Substring(0, index));
                        }
                    }
                }
            }
        }

        public static bool IsInitiated()
        {
            return (m_resourceManager != null);
        }

        /// <summary>
        /// The string tables of the calling assembly, found on first use, so that each plug-in
        /// reads its own table before the others, which use the same key names.
        /// </summary>
        private static ResourceManager[] CallerTables(Assembly oCaller)
        {
            ResourceManager[] aOwn;
            if (!m_mCallers.TryGetValue(oCaller, out aOwn))
            {
                System.Collections.Generic.List<ResourceManager> lOwn = new System.Collections.Generic.List<ResourceManager>();
                foreach (string sName in oCaller.GetManifestResourceNames())
                    if (sName.EndsWith(".Resources.Strings.resources") && sName.IndexOf(".Properties.Resources.") == -1)
                        lOwn.Add(new ResourceManager(sName.Substring(0, sName.Length - ".resources".Length), oCaller));
                m_mCallers[oCaller] = aOwn = lOwn.ToArray();
            }
            return aOwn;
        }

        public static Bitmap GetBitmap(string sBitmapName)
        {
            return new Bitmap(GetFile(sBitmapName));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Stream GetFile(string sResourceFile)
        {
            // A plug-in's files live in its own assembly, under its table's prefix.
            Assembly caller = Assembly.GetCallingAssembly();
            foreach (ResourceManager oManager in CallerTables(caller))
            {
                Stream oOwn = caller.GetManifestResourceStream(oManager.BaseName.Replace(".Resources.Strings", ".Resources.") + sResourceFile);
                if (oOwn != null)
                    return oOwn;
            }
            // Bitmaps, cursors, icons and files are looked up under "<prefix>.Resources.<name>",
            // the first prefix first and then each registered part's, in the assembly that holds
            // that part's table; a name that does not exist gives a null stream.
            Assembly assembly = typeof(ResourceHelper).Assembly;
            Stream oStream = assembly.GetManifestResourceStream(m_prefixResourceName + ".Resources." + sResourceFile);
            foreach (string sKey in m_mManagers.Keys)
                if (oStream == null)
                    oStream = m_mAssemblies[sKey].GetManifestResourceStream(sKey.Substring(sKey.IndexOf('/') + 1).Replace(".Resources.Strings", ".Resources.") + sResourceFile);
            return oStream;
        }

        /// <summary>
        /// Copies an embedded resource to a new file. FileMode.CreateNew makes an existing target
        /// fail, which returns false. Quotes are stripped from the path first.
        /// </summary>
        public static bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                Stream file = GetFile(sResourceFile);
                byte[] buffer = new byte[file.Length];
                sFileName = sFileName.Replace("\"", "");
                BinaryWriter writer = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
                // A single Read call can return fewer bytes than the stream length, because its
                // return value is not checked.
                file.Read(buffer, 0, (int)file.Length);
                writer.Write(buffer);
                writer.Flush();
                writer.Close();
                return true;
            }
            catch (Exception exception)
            {
                string message = exception.Message;
                return false;
            }
        }

        public static Cursor GetCursor(string sCursorName)
        {
            return new Cursor(GetFile(sCursorName));
        }

        public static Icon GetIcon(string sIconName)
        {
            return new Icon(GetFile(sIconName));
        }

        /// <summary>
        /// The caller's tables first, then the first other table that holds the name; null when none does. A part
        /// whose table is not embedded is passed over.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetString(string sStringName)
        {
            // The calling part's own tables answer first, so plug-ins that share key names each
            // get theirs; a plug-in that never calls InitResourceHelper(prefix) is found this way.
            foreach (ResourceManager oManager in CallerTables(Assembly.GetCallingAssembly()))
            {
                string sValue = oManager.GetString(sStringName);
                if (sValue != null)
                    return sValue;
            }
            foreach (ResourceManager oManager in m_mManagers.Values)
            {
                try
                {
                    string sValue = oManager.GetString(sStringName);
                    if (sValue != null)
                        return sValue;
                }
                catch (MissingManifestResourceException)
                {
                }
            }
            return null;
        }

        // Properties
        // Under Mono the process module is mono itself; Application.ExecutablePath is the program.
        private static string ExecutablePath
        {
            get
            {
                return Application.ExecutablePath;
            }
        }
    }
}
