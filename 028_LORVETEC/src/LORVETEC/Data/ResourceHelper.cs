using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;

namespace LORVETEC.Data
{
    /// <summary>
    /// Provides methods for work with application localization.
    /// Singleton because only one localization can be used in one app session.
    /// Must be initiate by InitResourceHelper method.
    /// </summary>
    class ResourceHelper
    {
        private static ResourceManager m_resourceManager;
		/// <summary>
		/// Name for localization initation.
		/// This prefix added for resource name default is
		/// PrefixResourceName.Resources.Strings
		/// Usualy sets as startup project name.
		/// </summary>
		private static string m_prefixResourceName;


        /// <summary>
        /// Runs once before first use of the class, so the saved language is applied to this
        /// thread's UI culture before the resource manager is created and any string is looked up.
        /// </summary>
        static ResourceHelper()
		{
			string path = ExecutablePath + ".language";
			//check if programm is started frst time, then check file existance
			if (File.Exists(path))
			{
				try
				{
					TextReader txtRdrSettings = new StreamReader(path, System.Text.Encoding.ASCII);
					string culture = txtRdrSettings.ReadLine();

					// Expects a "Key=value" line as written by SerializeDefaultCulture, e.g.
					// "DefaultLanguage=ru" gives "ru"; an empty file or a line without '=' throws
					// and is swallowed by the empty catch, leaving the current culture.
					culture = culture.Split('=')[1];

					if (culture != null && culture.Length > 0)
					{
						// Only the calling thread's UI culture changes; other threads keep their
						// own.
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
					}
					txtRdrSettings.Close();
					txtRdrSettings = null;
				}
				catch { }
			}
			// Called even when the file is missing or unreadable, so the helper always tries to
			// locate its strings table.
			InitResourceHelper();
		}

		/// <summary>
		/// Записывает данные в файл
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			string path = ExecutablePath + ".language";

			CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is kept, so a region such as "en-GB" is saved and
			// restored as "en".
			string culture = ci.TwoLetterISOLanguageName;
			//".language" file will be stored near executable file
			try
			{
				// The file sits next to the executable with ".language" appended to its full name,
				// and is overwritten each time.
				StreamWriter txtWrtrSettings = new StreamWriter(path, false, System.Text.Encoding.ASCII);
				txtWrtrSettings.WriteLine("DefaultLanguage=" + culture);
				txtWrtrSettings.Close();
				txtWrtrSettings = null;
			}
			catch
			{ }
		}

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
				{ }
			}
		}


		/// <summary>
		/// Load resource manager with initialization
		/// If no initiations has been made - load automaticaly from this.Assembly resources.
		/// </summary>
		public static void InitResourceHelper(string sPrefixResourceName)
        {
            // First initialization wins; later calls with another prefix are ignored.
            if (m_resourceManager == null)
            {
                m_prefixResourceName = sPrefixResourceName;

                m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings"
                    , typeof(ResourceHelper).Assembly);
            }
        }

		/// <summary>
		/// Find required  file in DLL
		/// </summary>
		public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly aCurrentAssembly = typeof(ResourceHelper).Assembly;

                foreach (string sResourceName in aCurrentAssembly.GetManifestResourceNames())
                {
                    // Skips the designer-generated Properties resources so the prefix comes from
                    // the hand-made Resources folder.
                    if (sResourceName.IndexOf(".Properties.Resources.") == -1)
                    {
                        int iPos = sResourceName.IndexOf(".Resources.");
                        if (iPos != -1)
                        {
                            // For "App.Resources.Strings.resources" the prefix is "App"; the first
                            // matching manifest name in enumeration order decides.
                            string sPrefix = sResourceName.Substring(0, iPos);
                            InitResourceHelper(sPrefix);
                            break;
                        }
                    }
                }
            }
        }



        public static bool IsInitiated()
        {

            return m_resourceManager != null;
        }


        public static Bitmap GetBitmap(string sBitmapName)
        {
            Assembly aCurrentAssembly = typeof(ResourceHelper).Assembly;

            // Resource names are "<prefix>.Resources.<name>", so callers pass the name with its
            // extension and any subfolder path written with dots.
            string sFullName = m_prefixResourceName + ".Resources.";

            Bitmap btTemp = new System.Drawing.Bitmap(aCurrentAssembly.GetManifestResourceStream(sFullName + sBitmapName));

            return btTemp;
        }

	    /// <summary>
		/// Возвращает стрим файла, хранившегося в ресурсах DLL
		/// </summary>
		/// <param name="sResourceFile">Имя файла в ресурсах DLL (НЕ ХАРДКОДИТЬ!!!!)</param>
		/// <returns></returns>
		public static Stream GetFile(string sResourceFile)
        {
            Assembly aCurrentAssembly = typeof(ResourceHelper).Assembly;

            string sFullName = m_prefixResourceName + ".Resources.";

            return aCurrentAssembly.GetManifestResourceStream(sFullName + sResourceFile);
        }

		/// <summary>
		/// Grab the file from the resources and write it to the file system of the machine
		/// </summary>
		/// <param name="sResourceFile">The name of the resource file</param>
		/// <param name="sFileName">The full path of the target file</param>
		/// <returns></returns>
		public static bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                Stream oStream = GetFile(sResourceFile);
                Byte[] arrFile = new Byte[oStream.Length];
                // Quotes are stripped so a path copied with surrounding quotes still works.
                sFileName = sFileName.Replace("\"", "");
                BinaryWriter binaryWriter = new BinaryWriter(
                    new FileStream(sFileName, FileMode.CreateNew, System.IO.FileAccess.ReadWrite));
                // Reads the whole stream in one call into a buffer sized by its length.
                oStream.Read(arrFile, 0, (int)oStream.Length);
                binaryWriter.Write(arrFile);

                binaryWriter.Flush();
                binaryWriter.Close();

                return true;
            }
            catch (Exception err)
            {
                string str = err.Message;
                return false;
            }
        }

        public static System.Windows.Forms.Cursor GetCursor(string sCursorName)
        {
            Assembly aCurrentAssembly = typeof(ResourceHelper).Assembly;

            string sFullName = m_prefixResourceName + ".Resources.";

            Cursor cursor = new Cursor(aCurrentAssembly.GetManifestResourceStream(sFullName + sCursorName));
            return cursor;
        }

        public static System.Drawing.Icon GetIcon(string sIconName)
        {
            Assembly aCurrentAssembly = typeof(ResourceHelper).Assembly;

            string sFullName = m_prefixResourceName + ".Resources.";

            Icon icon = new Icon(aCurrentAssembly.GetManifestResourceStream(sFullName + sIconName));
            return icon;
        }

        public static string GetString(string sStringName)
        {
            // Returns null when the key is not present in the table for the current UI culture or
            // its fallbacks.
            string sString = Data.ResourceHelper.m_resourceManager.GetString(sStringName);
            return sString;
        }

        /// <summary>
        /// Fully qualified path for program executable. Includes program executable name
        /// </summary>
        private static string ExecutablePath
        {
            get
            {
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }
    }
}
