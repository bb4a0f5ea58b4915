/*
 * Picks the UI culture from a side file next to the running executable, then finds the assembly's
 * string table and serves localized strings plus bitmaps, cursors, icons and raw streams from
 * embedded resources. State is two static fields, the ResourceManager and the resource-name
 * prefix, and the first successful InitResourceHelper call sets both; later calls with another
 * prefix are ignored. The static constructor runs before any member is used, so the culture is
 * applied and the prefix auto-detected before any caller can pass a prefix of its own.
 * SerializeDefaultCulture writes the side file and UnreleaseDefaultCulture deletes it, which
 * affects the next start.
 */
using System;

using System.IO;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Resources;
using System.Globalization;

using System.Data;

using System.Drawing;


using System.Windows.Forms;

using System.Xml.XPath; 
using System.Xml.Xsl;

namespace LORVETEC.Data
{
	/// <summary>
    /// Summary description for ResourceHelper.
	/// </summary>
	internal class ResourceHelper
	{
        /// <summary>
        /// Null until a prefix is found; GetString needs it set.
        /// </summary>
        private static System.Resources.ResourceManager  m_resourceManager = null;
        private static String m_prefixResourceName;

        static ResourceHelper()
        {
            // Side file is the full executable path plus ".language", e.g. "app.exe.language".
            String sExecFileLanguage = ResourceHelper.ExecutablePath + ".language";
            if (File.Exists(sExecFileLanguage))
            {
                try
                {
                    TextReader oTReader = new StreamReader(sExecFileLanguage, System.Text.Encoding.ASCII);

                    String sLine = oTReader.ReadLine();
                    // A line "DefaultLanguage=es" yields "es"; a line with no '=' or an empty file
                    // throws, and the empty catch leaves the culture unchanged.
                    sLine = sLine.Split('=')[1];

                    if (sLine != null && sLine.Length > 0)
                        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(sLine);

                    oTReader.Close();
                    oTReader = null;
                }
                catch {}
            }

            ResourceHelper.InitResourceHelper();
        }

        private static String ExecutablePath
        {
            get
            {
                // MainModule.FileName is the full path of the process image, so the side file sits
                // beside the executable, not in the working directory.
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }

        public static void SerializeDefaultCulture()
        {
            String sExecFileLanguage = ResourceHelper.ExecutablePath + ".language";
            CultureInfo oCI = Thread.CurrentThread.CurrentUICulture;
            // Only the language part is stored, so a culture such as "es-ES" is written as "es"
            // and read back as the neutral culture.
            String sCultureName = oCI.TwoLetterISOLanguageName;

            try
            {
                // Append is false, so any earlier file is overwritten; write failures are ignored.
                TextWriter oTReader = new StreamWriter(sExecFileLanguage, false, System.Text.Encoding.ASCII);
                oTReader.WriteLine("DefaultLanguage=" + sCultureName);
                oTReader.Close();
                oTReader = null;
            }
            catch{}
        }

        /// <summary>
        /// Without the file, the next start keeps the system UI culture.
        /// </summary>
        public static void UnreleaseDefaultCulture()
        {
            String sExecFileLanguage = ResourceHelper.ExecutablePath + ".language";
            if (File.Exists(sExecFileLanguage))
            {
                try
                {
                    File.Delete(sExecFileLanguage);
                }
                catch{}
            }
        }

		public static void InitResourceHelper(String sPrefixResourceName)
		{
			// First call wins; a later prefix does not replace the manager.
			if (m_resourceManager == null)
			{
                m_prefixResourceName = sPrefixResourceName;
                // Prefix "A.B" gives the base name "A.B.Resources.Strings", looked up in this
                // class's own assembly.
                m_resourceManager    = new ResourceManager(m_prefixResourceName + ".Resources.Strings",
																		          typeof(ResourceHelper).Assembly);
            }
		}

        public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly oAsm = typeof(ResourceHelper).Assembly;
                int nPos;
                String sPrefixResourceName = String.Empty;
                // Takes the first manifest name, in returned order, that contains ".Resources."
                // but not ".Properties.Resources.". "A.B.Resources.Strings.resources" gives the
                // prefix "A.B".
                foreach (String sManifestResourceName in oAsm.GetManifestResourceNames())
                {
                    if (sManifestResourceName.IndexOf(".Properties.Resources.") == -1)
                        if ((nPos = sManifestResourceName.IndexOf(".Resources.")) != -1)
                        {
                            sPrefixResourceName = sManifestResourceName.Substring(0, nPos);
                            break;
                        }
                }

                // If nothing matches, the manager stays null and IsInitiated returns false.
                if (sPrefixResourceName.Length > 0)
                    ResourceHelper.InitResourceHelper(sPrefixResourceName);
            }
        }

        public static Boolean IsInitiated()
        {
            return (m_resourceManager != null);
        }

		public static Bitmap GetBitmap(String sBitmapName)
		{
			Assembly     oAsm  = typeof(ResourceHelper).Assembly;
            // Resource names are prefix + ".Resources." + name, e.g. "A.B.Resources.logo.bmp"; a
            // missing name yields a null stream.
            String       sRsc  = m_prefixResourceName + ".Resources."; 
            return new Bitmap(oAsm.GetManifestResourceStream(sRsc + sBitmapName));
		}

        public static Stream GetFile(String sResourceFile)
        {
            Assembly oAsm = typeof(ResourceHelper).Assembly;
            String   sRsc = m_prefixResourceName + ".Resources.";
        
            return oAsm.GetManifestResourceStream(sRsc + sResourceFile);
        }

        /// <summary>
        /// Returns false instead of throwing on any failure.
        /// </summary>
        public static Boolean SaveFile(String sResourceFile, String sFileName)
        {
            try
            {
                Stream oRscStream = ResourceHelper.GetFile(sResourceFile);

                System.Byte[] btBuffer = new Byte[oRscStream.Length];

                // Quotes are stripped so a quoted path such as "\"C:\\x.bin\"" opens as C:\x.bin.
                sFileName = sFileName.Replace("\"", "");

                // CreateNew fails when the target exists, so an existing file is never overwritten
                // and false is returned.
                BinaryWriter oBinWr = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
                // The whole resource is read with one Read call into a buffer sized from the
                // stream's Length.
                oRscStream.Read(btBuffer, 0, (int) oRscStream.Length);
                oBinWr.Write(btBuffer);
                oBinWr.Flush();
                oBinWr.Close();

                return true;
            }
            catch (Exception ex)
            {
                String sMsg = ex.Message;
                return false;
            }
        }

		public static Cursor GetCursor(String sCursorName)
		{
			Assembly     oAsm  = typeof(ResourceHelper).Assembly;
            String       sRsc    = m_prefixResourceName + ".Resources."; 
			return new Cursor(oAsm.GetManifestResourceStream(sRsc + sCursorName));
		}

		public static Icon GetIcon(String sIconName)
		{
			Assembly     oAsm  = typeof(ResourceHelper).Assembly;
            String       sRsc    = m_prefixResourceName + ".Resources.";
            return new Icon(oAsm.GetManifestResourceStream(sRsc + sIconName));
		}

		/// <summary>
		/// The lookup uses the current thread's UI culture, which the static constructor may have
		/// set from the side file.
		/// </summary>
		public static String GetString(String sStringName)
		{
			return m_resourceManager.GetString(sStringName);
		}
    }
}
