/*
 * Locates the assembly's embedded resources and hands out localized strings, bitmaps, cursors,
 * icons and raw streams from them. It also persists a chosen UI language between runs. A static
 * constructor first applies any language saved in a file next to the executable, then scans the
 * manifest for a prefix; both happen before any member is used. The prefix and the single
 * ResourceManager are shared static state set once, so whichever initialization succeeds first
 * wins and later calls with another prefix change nothing. Every resource lookup then builds its
 * name as prefix + ".Resources." + name.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;


namespace LORVETEC.Data
{
    /// <summary>
    /// Summary description for ResourceHelper.
    /// </summary>
    internal class ResourceHelper
    {
        /// <summary>
        /// Created at most once and never replaced; GetString dereferences it, so strings are only
        /// available after an initialization has found a prefix.
        /// </summary>
        private static ResourceManager m_resourceManager;
        /// <summary>
        /// Namespace part that precedes ".Resources." in manifest names, for example
        /// "LORVETEC.Graphics.GeomEngine.GpcPrograms"; while it is still null, lookups use the bare
        /// ".Resources." base.
        /// </summary>
        private static string m_prefixResourceName;

        /// <summary>
        /// Runs once, before any static member is used, on whichever thread first touches the
        /// class; the saved culture is applied to that thread only.
        /// </summary>
        static ResourceHelper()
        {
            // get default language iso-name from file 'BinFileName.language'
            string sLangFilename = ExecutablePath + ".language";
            if (System.IO.File.Exists(sLangFilename))
            {
                try
                {
                    System.IO.TextReader tr = new System.IO.StreamReader(sLangFilename, System.Text.Encoding.ASCII);
                    // read one line
                    String sOneLine = tr.ReadLine();
                    // Only the first line counts: "DefaultLanguage=fr" splits into
                    // "DefaultLanguage" and "fr", and the part after the first '=' becomes the UI
                    // culture. An empty file, a line without '=' or an unknown culture name raises
                    // an exception that the empty catch swallows, leaving the system culture in
                    // place.
                    String[] arrayParts = sOneLine.Split(new char[] { '=' });
                    // reread current uiculture
                    sOneLine = arrayParts[1];
                    // An empty value, as in "DefaultLanguage=", leaves the culture unchanged.
                    if (sOneLine != null && sOneLine.Length > 0)
                        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sOneLine);

                    tr.Close();
                    tr = null;
                }
                catch
                {
                }
            }

            // The prefix scan runs whether or not a language file exists.
            InitResourceHelper();
        }

        /// <summary>
        /// Writes the current UI culture's two-letter code, for example "DefaultLanguage=de", in
        /// the one-line form the static constructor reads back at the next start. Any earlier file
        /// is overwritten. Only the language is kept, so a region-specific culture such as de-CH
        /// comes back as de. Write failures are ignored.
        /// </summary>
        public static void SerializeDefaultCulture()
        {
            String sLangFilename = ExecutablePath + ".language";
            CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
            String sCi = ci.TwoLetterISOLanguageName;
            try
            {
                TextWriter tw;
                tw = new StreamWriter(sLangFilename, false, System.Text.Encoding.ASCII);
                tw.WriteLine("DefaultLanguage=" + sCi);
                tw.Close();
                tw = null;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Deletes the saved language so the next start keeps the system UI culture; a missing file
        /// or a failed delete is ignored.
        /// </summary>
        public static void UnreleaseDefaultCulture()
        {
            // get default language iso-name from file 'BinFileName.language'
            String sLangFilename = ExecutablePath + ".language";
            if (File.Exists(sLangFilename))
            {
                try
                {
                    File.Delete(sLangFilename);
                }
                catch { }
            }
        }

        /// <summary>
        /// Has an effect only while no manager exists, so the first successful call, or the static
        /// constructor's scan, fixes the prefix for the whole assembly. The string table is
        /// expected at prefix + ".Resources.Strings".
        /// </summary>
        public static void InitResourceHelper(string sPrefixResourceName)
        {
            if (m_resourceManager == null)
            {
                m_prefixResourceName = sPrefixResourceName;
                m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", Assembly.GetExecutingAssembly());
            }
        }

        /// <summary>
        /// Initiate resources with the current executable's assembly
        /// </summary>
        public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly ass = Assembly.GetExecutingAssembly();

                int iLength;
                string sPrefixResourceName = String.Empty;
                string[] resourceNames = ass.GetManifestResourceNames();

                // Takes the first manifest name that contains ".Resources." but not
                // ".Properties.Resources.". For example, "A.B.Resources.Strings.resources" gives
                // the prefix "A.B". When several namespaces embed resources, the result depends on
                // the order of names in the manifest.
                foreach (string sResourceName in resourceNames)
                {
                    if (sResourceName.IndexOf(".Properties.Resources.") == -1)
                    {
                        iLength = sResourceName.IndexOf(".Resources.");
                        if (iLength != -1)
                        {
                            sPrefixResourceName = sResourceName.Substring(0, iLength);

                            // until we find first '.Resources.' avoid '.Properties.Resources.'
                            break;
                        }
                    }
                }
                
                // With no matching name, nothing is created and IsInitiated stays false.
                if (sPrefixResourceName.Length > 0)
                {
                    InitResourceHelper(sPrefixResourceName);
                }
            }
        }

        /// <summary>
        /// Is Resource manager initiated?
        /// </summary>
        public static bool IsInitiated()
        {
            return !(m_resourceManager == null);
        }
        
        /// <summary>
        /// Get bitmap from assembly resources
        /// </summary>
        public static Bitmap GetBitmap(string sBitmapName)
        {
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // With prefix "A.B" and name "open.bmp", this looks up "A.B.Resources.open.bmp"; the
            // name must match the embedded name exactly, including case.
            string sResourcesBase = m_prefixResourceName + ".Resources.";
            return new Bitmap(thisExe.GetManifestResourceStream(sResourcesBase + sBitmapName));
        }

        public static Stream GetFile(string sResourceFile)
        {
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string sResourcesBase = m_prefixResourceName + ".Resources.";
            return thisExe.GetManifestResourceStream(sResourcesBase + sResourceFile);
        }

        /// <summary>
        /// Copies an embedded resource to disk and reports the outcome instead of throwing. Any
        /// failure yields false, including a missing resource or a target file that already exists,
        /// because the file is opened with CreateNew.
        /// </summary>
        public static bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                Stream thisFile = GetFile(sResourceFile);
                byte[] byteArray = new byte[thisFile.Length];

                // Double quotes are stripped so that a quoted path can be passed; the parent
                // directory is then created if it is absent.
                sFileName = sFileName.Replace("\"", "");

                DirectoryInfo directoryInfo = new DirectoryInfo(Path.GetDirectoryName(sFileName));
                directoryInfo.Create();

                BinaryWriter dataWriter = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
                thisFile.Read(byteArray, 0, (int)thisFile.Length);

                dataWriter.Write(byteArray);
                
                dataWriter.Flush();
                dataWriter.Close();

                return true;
            }
            catch (Exception ex)
            {
                String sErrorMessage = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Get cursor from assembly resources
        /// </summary>
        public static Cursor GetCursor(string sCursorName)
        {
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string sResourcesBase = m_prefixResourceName + ".Resources.";
            return new Cursor(thisExe.GetManifestResourceStream(sResourcesBase + sCursorName));
        }

        /// <summary>
        /// Get icon from assembly resources
        /// </summary>
        public static Icon GetIcon(string sIconName)
        {
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string sResourcesBase = m_prefixResourceName + ".Resources.";
            return new Icon(thisExe.GetManifestResourceStream(sResourcesBase + sIconName));
        }

        /// <summary>
        /// Get strings
        /// </summary>
        public static string GetString(String sStringName)
        {
            // Looks up the key in the current thread's UI culture at call time, falling back to
            // the neutral resources; an unknown key returns null.
            return m_resourceManager.GetString(sStringName);
        }

        private static string ExecutablePath
        {
            get
            {
                // Full path of the process's main module, used as the base of the language file
                // name.
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }
    }
}
