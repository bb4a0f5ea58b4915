/*
 * Picks the UI language and exposes the assembly's embedded resources. The static constructor
 * reads a ".language" file beside the executable, sets the current thread's UI culture from it,
 * and then calls InitResourceHelper. InitResourceHelper finds the resource name prefix and builds
 * the string ResourceManager. The prefix and the manager are shared static state, and every getter
 * below builds its resource name from them. SerializeDefaultCulture writes the language file and
 * UnreleaseDefaultCulture deletes it.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Data
{
    class ResourceHelper
    {
        private static System.Resources.ResourceManager m_resourceManager;
        /// <summary>
        /// Stays null if no matching resource is found, and the getters then look up names that
        /// start with ".Resources.".
        /// </summary>
        private static string m_prefixResourceName;

        static ResourceHelper()
        {
            // The full path of the running module plus ".language", for example "app.exe" becomes
            // "app.exe.language".
            string fileName = ExecutablePath + ".language";
            if (File.Exists(fileName))
            {
                try
                {
                    TextReader reader = new StreamReader(fileName, Encoding.ASCII);
                    string lang = reader.ReadLine();
                    // Keeps the text after the first '=', so "DefaultLanguage=de" gives "de". A
                    // line without '=' throws here, the catch swallows it, and the culture is left
                    // unchanged.
                    lang = lang.Split('=')[1];
                    if ((lang != null) && (lang.Length > 0))
                    {
                        // This runs before InitResourceHelper, on the thread that triggers the
                        // static constructor.
                        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
                    }
                    reader.Close();
                    reader = null;
                } catch { }
            }
            InitResourceHelper();
        }
        public static void SerializeDefaultCulture()
        {
            string fileName = ExecutablePath + ".language";
            System.Globalization.CultureInfo myCurr = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Only the two-letter code is stored, so "de-DE" is saved as "de" and the region is
            // lost on the next start.
            string currLang = myCurr.TwoLetterISOLanguageName;

            try
            {
                TextWriter writer = new StreamWriter(fileName, false, Encoding.ASCII);
                writer.WriteLine("DefaultLanguage=" + currLang);
                writer.Close();
                writer = null;
            } catch { }
        }
        public static void UnreleaseDefaultCulture()
        {
            string fileName = ExecutablePath + ".language";
            if(File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                } catch { }
            }
        }
        public static void InitResourceHelper(string sPrefixResourceName)
        {
            // The first successful call fixes the prefix, and later calls with another prefix do
            // nothing.
            if (m_resourceManager == null)
            {
                m_prefixResourceName = sPrefixResourceName;
                // With prefix "LORVETEC" the base name is "LORVETEC.Resources.Strings", which the
                // manager resolves against the current UI culture.
                m_resourceManager = new System.Resources.ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(LORVETEC.Data.ResourceHelper).Assembly);
            }
        }
        public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                System.Reflection.Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
                int iExtPos;
                string[] resources = assembly.GetManifestResourceNames();
                string sPrefixResourceName = string.Empty;
                foreach (string resource in resources)
                {
                    // Skips designer resources under ".Properties.Resources.". The first other
                    // name that contains ".Resources." supplies the prefix, for example
                    // "LORVETEC.Resources.Strings.resources" gives "LORVETEC". Which match comes
                    // first depends on the order GetManifestResourceNames returns.
                    if (resource.IndexOf(".Properties.Resources.") == -1)
                    {
                        if ((iExtPos = resource.IndexOf(".Resources.")) != -1)
                        {
                            sPrefixResourceName = resource.Substring(0, iExtPos);
                            break;
                        }
                    }
                }
                // If nothing matches, the manager stays null, IsInitiated returns false and
                // GetString throws.
                if (sPrefixResourceName.Length > 0)
                {
                    InitResourceHelper(sPrefixResourceName);
                }
            }
        }
        public static bool IsInitiated()
        {
            return (m_resourceManager != null);
        }
        public static Bitmap GetBitmap(string sBitmapName)
        {
            System.Reflection.Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
            // The name passed in must include any subfolder dots and the extension, such as
            // "Open.bmp". A missing resource yields a null stream.
            string sResourcePath = m_prefixResourceName + ".Resources.";
            return new Bitmap(assembly.GetManifestResourceStream(sResourcePath + sBitmapName));
        }
        public static Stream GetFile(string sResourceFile)
        {
            System.Reflection.Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
            string sResourcePath = m_prefixResourceName + ".Resources.";
            return assembly.GetManifestResourceStream(sResourcePath + sResourceFile);
        }
        public static bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                Stream reader = GetFile(sResourceFile);
                byte[] buffer = new byte[reader.Length];

				// Quotes are removed so quoted paths work, and the target folder is created before
				// the file is opened.
				sFileName = sFileName.Replace("\"", "");
				if (!string.IsNullOrEmpty(Path.GetDirectoryName(sFileName)))
					Directory.CreateDirectory(Path.GetDirectoryName(sFileName));

                using (BinaryWriter writer = new BinaryWriter(new FileStream(sFileName, FileMode.Create, FileAccess.Write)))
                {
                    // The whole resource is read with a single Read call into a buffer sized from
                    // Length. Any exception, including a missing resource, makes the method return
                    // false.
                    reader.Read(buffer, 0, (int)reader.Length);
                    writer.Write(buffer);
                    writer.Flush();
                    writer.Close();
                }
                return true;
            } catch (Exception exp)
            {
                string sErrInfo = exp.Message;
                return false;
            }
        }
        public static Cursor GetCursor(string sCursorName)
        {
            System.Reflection.Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
            string sResourcePath = m_prefixResourceName + ".Resources.";
            return new Cursor(assembly.GetManifestResourceStream(sResourcePath + sCursorName));
        }
        public static Icon GetIcon(string sIconName)
        {
            System.Reflection.Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
            string sResourcePath = m_prefixResourceName + ".Resources.";
            return new Icon(assembly.GetManifestResourceStream(sResourcePath + sIconName));
        }
        public static string GetString(string sStringName)
        {
            // Returns null when the key exists in no culture's resources.
            return m_resourceManager.GetString(sStringName);
        }
        private static string ExecutablePath
        {
            // The file path of the current process's main module, which is the base for the
            // language file.
            get { return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName; }
        }
    }
}
