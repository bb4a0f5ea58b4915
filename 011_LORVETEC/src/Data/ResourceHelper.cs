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
        /// Only the first initialization takes effect; later calls with another prefix are ignored
        /// while a manager exists.
        /// </summary>
        public static void InitResourceHelper(string sPrefixResourceName)
        {
            if (m_resourceManager == null)
            {
                m_prefixResourceName = sPrefixResourceName;
                m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
            }
        }

        public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly assembly = typeof(ResourceHelper).Assembly;
                int index;
                string str = string.Empty;
                // The prefix is the text before ".Resources." in the first manifest resource name
                // found that is not a Properties resource. For example,
                // "A.B.Resources.Strings.resources" gives "A.B".
                foreach (string str2 in assembly.GetManifestResourceNames())
                {
                    if (str2.IndexOf(".Properties.Resources.") == -1)
                    {
                        if ((index = str2.IndexOf(".Resources.")) != -1)
                        {
                            str = str2.Substring(0, index);
                            break;
                        }
                    }
                }
                // If no resource name matches, the manager stays null and GetString will throw.
                if (str.Length > 0)
                {
                    InitResourceHelper(str);
                }
            }
        }

        public static bool IsInitiated()
        {
            return (m_resourceManager != null);
        }

        public static Bitmap GetBitmap(string sBitmapName)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string str = m_prefixResourceName + ".Resources.";
            // Bitmaps, cursors, icons and files are looked up under "<prefix>.Resources.<name>".
            // The prefix is null before initialization, and a name that does not exist gives a
            // null stream.
            return new Bitmap(assembly.GetManifestResourceStream(str + sBitmapName));
        }

        public static Stream GetFile(string sResourceFile)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string str = m_prefixResourceName + ".Resources.";
            return assembly.GetManifestResourceStream((str + sResourceFile)); // Get ressource in assembly                  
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
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string str = m_prefixResourceName + ".Resources.";
            return new Cursor(assembly.GetManifestResourceStream(str + sCursorName));
        }

        public static Icon GetIcon(string sIconName)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string str = m_prefixResourceName + ".Resources.";
            return new Icon(assembly.GetManifestResourceStream(str + sIconName));
        }

        public static string GetString(string sStringName)
        {
            return m_resourceManager.GetString(sStringName);
        }

        // Properties
        private static string ExecutablePath
        {
            get
            {
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }
    }
}
