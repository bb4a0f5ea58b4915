/*
 * Loads localized strings and embedded bitmaps, cursors, icons and files from this assembly's
 * manifest resources, and keeps a preferred UI language in a file beside the running executable.
 * The static constructor reads that file to set the current thread's UI culture, then calls the
 * parameterless InitResourceHelper, which finds the resource name prefix in the manifest. Every
 * getter builds names as prefix + ".Resources." + name, and GetString needs the ResourceManager
 * created during init. SerializeDefaultCulture writes the language file and
 * UnreleaseDefaultCulture deletes it.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace LORVETEC.Data
{
	#region Definition of Class

    internal class ResourceHelper
	{
		#region Type Members

		/// <summary>
		/// Stays null until a prefix is found; once created it is never replaced.
		/// </summary>
		private static System.Resources.ResourceManager m_resourceManager;

        private static string m_prefixResourceName;

		#endregion

        #region Constructors

        static ResourceHelper()
        {
            // The full executable path with ".language" appended, e.g. "Viewer.exe" gives
            // "Viewer.exe.language".
            string sFileDefaultCulture = ExecutablePath + ".language";
            if (File.Exists(sFileDefaultCulture))
            {
                try
                {
                    TextReader oReader = new StreamReader(sFileDefaultCulture, Encoding.ASCII);

                    string sDefaultLanguage = oReader.ReadLine();
                    // Only the first line is read; the text after the first '=' becomes the
                    // culture name, e.g. "DefaultLanguage=es" gives "es". An empty file or a line
                    // without '=' throws, and the catch leaves the culture unchanged.
                    sDefaultLanguage = sDefaultLanguage.Split('=')[1];
                    if (sDefaultLanguage != null && sDefaultLanguage.Length > 0)
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(sDefaultLanguage);

                    oReader.Close(); oReader = null;
                }
                catch { }
            }

            // Runs whether or not the language file exists or parses.
            InitResourceHelper();
        }

        #endregion

        #region Public Methods

        public static void SerializeDefaultCulture()
        {
            string sFileDefaultCulture = ExecutablePath + ".language";
            CultureInfo oCultureInfo = Thread.CurrentThread.CurrentUICulture;
            // Only the two-letter ISO code is kept, so a culture such as "es-AR" is saved as "es"
            // and restored as the neutral culture.
            string sDefaultLanguage = oCultureInfo.TwoLetterISOLanguageName;

            try
            {
                // Passing false overwrites any existing file; write errors are swallowed.
                TextWriter oWriter = new StreamWriter(sFileDefaultCulture, false, Encoding.ASCII);
                oWriter.WriteLine("DefaultLanguage=" + sDefaultLanguage);
                oWriter.Close(); oWriter = null;
            }
            catch { }
        }

        public static void UnreleaseDefaultCulture()
        {
            string sFileDefaultCulture = ExecutablePath + ".language";
            if (File.Exists(sFileDefaultCulture))
            {
                try
                {
                    // Delete errors are ignored; once the file is gone, the next start keeps the
                    // default UI culture.
                    File.Delete(sFileDefaultCulture);
                }
                catch { }
            }
        }

		/// <summary>
		/// Methods to be used for intern resource managing
		/// </summary>
		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only for first time.
            if ( m_resourceManager == null )
            {
                // Only the first call takes effect, so a later prefix is ignored. A prefix "App"
                // gives the string table base name "App.Resources.Strings".
                m_prefixResourceName = sPrefixResourceName;

                // Resource File
                m_resourceManager = new System.Resources.ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
            }
        }

        /// <summary>
        /// Methods to be used for intern resource managing
        /// </summary>
        public static void InitResourceHelper()
        {
            // Only for first time.
            if (m_resourceManager == null)
            {
                Assembly oAssemblyResources = typeof(ResourceHelper).Assembly;

                int nTokenPosition;
                string sResourcePrefixName = String.Empty;

                foreach (string sResourceName in oAssemblyResources.GetManifestResourceNames())
                {
                    // Names containing ".Properties.Resources." are skipped; the first other name
                    // with ".Resources." supplies everything before that token, e.g.
                    // "App.Resources.Strings.resources" yields "App". Manifest order decides when
                    // several names qualify.
                    if (sResourceName.IndexOf(".Properties.Resources.") == -1)
                        if ((nTokenPosition = sResourceName.IndexOf(".Resources.")) != -1)
                        {
                            sResourcePrefixName = sResourceName.Substring(0, nTokenPosition);
                            break;
                        }
                }

                // When nothing matches, the manager stays null and IsInitiated reports false.
                if (sResourcePrefixName.Length > 0)
                    InitResourceHelper(sResourcePrefixName);
            }
        }

        public static bool IsInitiated()
        {
            // True once a prefix was found and the string manager created.
            return (m_resourceManager != null);
        }		

        public static System.Drawing.Bitmap GetBitmap(string sBitmapName)
        {
            Assembly oAssemblyResources = typeof(ResourceHelper).Assembly;
            string sLocator = m_prefixResourceName + ".Resources.";

            // GetManifestResourceStream returns null for an unknown name, and the Bitmap
            // constructor then throws.
            return new System.Drawing.Bitmap(oAssemblyResources.GetManifestResourceStream(sLocator + sBitmapName));
        }

        public static Stream GetFile(string sResourceFile)
        {
            Assembly oAssemblyResources = typeof(ResourceHelper).Assembly;
            string sLocator = m_prefixResourceName + ".Resources.";

            // Returns null when no resource has that name; the caller receives the open stream and
            // must close it.
            return oAssemblyResources.GetManifestResourceStream(sLocator + sResourceFile);
        }

        public static bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                Stream oFileStream = GetFile(sResourceFile);

                // The buffer is sized to the full resource length.
                byte[] bBuffer = new byte[oFileStream.Length];

                // Quote characters are stripped so that a quoted path argument works.
                sFileName = sFileName.Replace("\"", "");

                // Create the directory if he doesn't exists ...
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(sFileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(sFileName));

                // Open FileStream and save it ...
                BinaryWriter oLocalFileStream = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
                // The target was opened with CreateNew, so an existing file raises an exception
                // that ends in the catch and returns false.
                oFileStream.Read(bBuffer, 0, (int)oFileStream.Length);
                oLocalFileStream.Write(bBuffer);
                oLocalFileStream.Flush();
                oLocalFileStream.Close();

                return true;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                // Any failure, such as a missing resource, an existing target or an I/O error, is
                // reported only as false.
                return false;
            }
        }

        public static Cursor GetCursor(string sCursorName)
        {
            Assembly oAssemblyResources = typeof(ResourceHelper).Assembly;
            string sLocator = m_prefixResourceName + ".Resources.";

            // As with GetBitmap, an unknown name makes the stream null and the constructor throws.
            return new System.Windows.Forms.Cursor(oAssemblyResources.GetManifestResourceStream(sLocator + sCursorName));
        }

        public static Icon GetIcon(string sIconName)
        {
            Assembly oAssemblyResources = typeof(ResourceHelper).Assembly;
            string sLocator = m_prefixResourceName + ".Resources.";

            return new System.Drawing.Icon(oAssemblyResources.GetManifestResourceStream(sLocator + sIconName));
        }

        public static string GetString(string sStringName)
        {
            // The lookup uses the calling thread's current UI culture at call time, falls back
            // through parent cultures to the neutral resources, and returns null for an unknown
            // name.
            return m_resourceManager.GetString(sStringName);
        }

		#endregion

		#region Properties

        /// <summary>
        /// ExecutablePath
        /// </summary>
        private static string ExecutablePath
		{
            // The main module file name is the full path of the running executable.
            get { return Process.GetCurrentProcess().MainModule.FileName; }
		}

		#endregion
	}

	#endregion
}
