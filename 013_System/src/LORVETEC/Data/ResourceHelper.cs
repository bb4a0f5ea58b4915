/*
 * Picks a UI culture from a ".language" file stored beside the running executable, then finds a
 * resource name prefix in this class's own assembly and serves strings, bitmaps, cursors, icons
 * and raw streams under that prefix. The static constructor does both steps before any member is
 * used. SerializeDefaultCulture writes the current UI culture's language into that file, and
 * UnreleaseDefaultCulture deletes it. Every getter builds its resource name from the shared
 * prefix, which is set by the first successful InitResourceHelper call.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Threading;
using System.Reflection;

namespace LORVETEC.Data
{
    /// <summary>
    /// This class is used to load embedded resources.
    /// </summary>
    internal class ResourceHelper
    {
        static ResourceHelper()
        {
            string sLanguageFile = ExecutablePath + ".language" ;
            if (File.Exists(sLanguageFile)) 
            {
                try
                {
                    TextReader oTr = new StreamReader(sLanguageFile, Encoding.ASCII);
                    // Takes the text after the first '=', so "DefaultLanguage=es" gives "es"; an
                    // empty file or a line without '=' throws, the catch swallows it, and the
                    // culture stays unchanged.
                    string sKey = oTr.ReadLine().Split('=')[1];
                    if (sKey != null && sKey.Length > 0)
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(sKey);
                    oTr.Close();
                    oTr = null;
                }
                catch {}	
            }	
            // Runs whether or not the language file exists or could be read.
            InitResourceHelper();
        }

        public static void SerializeDefaultCulture()
        {
            string sLanguageFile = ExecutablePath + ".language" ;
            CultureInfo oDefaultCulture = Thread.CurrentThread.CurrentUICulture;
            // Only the language part is kept, so "es-ES" is written as "es" and is read back as
            // the neutral culture "es".
            string sLanguage = oDefaultCulture.TwoLetterISOLanguageName;
            try
            {
                // Passing false overwrites any existing file instead of appending to it.
                TextWriter oTw = new StreamWriter(sLanguageFile, false, Encoding.ASCII);
                oTw.WriteLine("DefaultLanguage=" + sLanguage);
                oTw.Close();
                oTw = null;
            }
            catch {}
        }

        public static void UnreleaseDefaultCulture()
        {
            string sLanguageFile = ExecutablePath + ".language" ;
            if (File.Exists(sLanguageFile)) 
            {
                try
                {
                    File.Delete(sLanguageFile);
                }
                catch {}
            }
        }
        public static void InitResourceHelper(string sPrefixResourceName)
        {
            // The first call wins; later calls with another prefix change nothing.
            if (m_resourceManager == null)
            {
                m_prefixResourceName = sPrefixResourceName;
                // With prefix "LORVETEC" the string table is looked up as
                // "LORVETEC.Resources.Strings".
                m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings" , typeof(ResourceHelper).Assembly); 
            }
        }
        public static void InitResourceHelper()
        {
            //Autoinicializacion. Busco desde que el recurso Properties.Raources, que es undefault implÝcito de todas las DLLs
            //Claro que hay que definir los recursos sin el espacio de nombres propio de cada DLL
            //Si el ensamblado no tiene los recursos Properties.Resources entonces los toma como default
            if (m_resourceManager == null)
            {
                Assembly assembly = typeof(ResourceHelper).Assembly;
                int nIndex;
                string sPrefixResourceName = String.Empty;
                string[] sResourceNames = assembly.GetManifestResourceNames();
                // The first name containing ".Resources." but not ".Properties.Resources." sets
                // the prefix, so "LORVETEC.Resources.Open.bmp" gives "LORVETEC".
                foreach (string sResourceName in sResourceNames)
                    if (sResourceName.IndexOf(".Properties.Resources.") == -1)
                        if ((nIndex = sResourceName.IndexOf(".Resources.")) != -1)
                        {
                            sPrefixResourceName = sResourceName.Substring(0, nIndex);
                            break;
                        }

                // If nothing matches, the manager stays null, IsInitiated returns false, and
                // GetString cannot work.
                if (sPrefixResourceName.Length > 0)
                    InitResourceHelper(sPrefixResourceName);
            }
        }

        public static bool IsInitiated()
        {
            return m_resourceManager != null;
        }
        public static Bitmap GetBitmap(string sBitmapName)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;  
            // The full name is prefix + ".Resources." + the given name, e.g.
            // "LORVETEC.Resources.Open.bmp".
            string sStream = m_prefixResourceName + ".Resources.";

            return new Bitmap(assembly.GetManifestResourceStream(sStream + sBitmapName));
        }
        public static Stream GetFile(string sResourceFile)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string sStream = m_prefixResourceName + ".Resources.";

            return assembly.GetManifestResourceStream(sStream + sResourceFile);
        }
        public static bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                Stream oMs = GetFile(sResourceFile);
                Byte [] pData = new Byte[oMs.Length];
		        // FileMode.CreateNew throws if the target already exists, and the catch then
		        // returns false.
		        BinaryWriter oWriter = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite)); // create a file
                oMs.Read(pData, 0, (int)oMs.Length);
		        oWriter.Write(pData); //write bytes to file
		        oWriter.Flush();      //flush data to the file 
		        oWriter.Close();      //close the stream   
                return true;
            }
            catch(Exception ex)
            {
                string msg = ex.Message;
                return false;
            }
        }
        public static Cursor GetCursor(string sCursorName)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string sStream = m_prefixResourceName + ".Resources.";

            return new Cursor(assembly.GetManifestResourceStream(sStream + sCursorName));
        }
        public static Icon GetIcon(string sIconName)
        {
            Assembly assembly = typeof(ResourceHelper).Assembly;
            string sStream = m_prefixResourceName + ".Resources.";

            return new Icon(assembly.GetManifestResourceStream(sStream + sIconName));
        }		
        public static string GetString(string sStringName)
        {
            // The ResourceManager resolves the string for the current thread's UI culture.
            return m_resourceManager.GetString(sStringName);
        }
        private static string ExecutablePath
        {
            get
            {
                // The language file path is this value plus ".language", e.g. "App.exe.language".
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }
        static ResourceManager m_resourceManager;
        static string m_prefixResourceName;
    }
}
