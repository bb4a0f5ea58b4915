using System;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Drawing;

namespace LORVETEC.Data
{
	/// <summary>
	/// Helper clas that gives easy acces to aplication resources.
	/// </summary>
	class ResourceHelper
	{
		/// <summary>
		/// Stays null until a resource prefix is found. IsInitiated reports this state.
		/// </summary>
		static private System.Resources.ResourceManager m_resourceManager;
        static private string m_prefixResourceName;

		/// <summary>
		/// Runs once, before the first use of the class. The UI culture is set first, so that
		/// lookups through the resource manager created afterwards resolve in the saved language.
		/// </summary>
		static ResourceHelper()
		{
            // Loads last language selection
            string strLanguageFile = ExecutablePath + ".language";
            // ExecutablePath is the host process's executable, so this language file is shared
            // with the host application rather than being specific to this assembly.
            if (File.Exists(strLanguageFile))
            {
                try
                {
                    // Only the first line is read. It is expected to have the form "key=value";
                    // for example "DefaultLanguage=es" gives "es". A missing '=', an empty file or
                    // an unknown culture throws, and the catch keeps the current culture.
                    TextReader tr = new StreamReader(strLanguageFile, System.Text.Encoding.ASCII);
                    string strLanguage = tr.ReadLine();
                    strLanguage = strLanguage.Split('=')[1];
                    if ((strLanguage != null) && (strLanguage.Length > 0))
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLanguage);
                    }
                    tr.Close();
                    tr = null;
                }
                catch
                {
                    // Ignore Any Error
                }

            }
            // Runs whether or not a language file was read.
            InitResourceHelper();
        }

        /// <summary>
        /// Serializes default culture.
        /// </summary>
        static public void SerializeDefaultCulture()
        {
            string strLanguageFile = ExecutablePath + ".language";
            System.Globalization.CultureInfo strLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Only the two-letter language code is stored, so "es-ES" is saved as "es" and the
            // region is dropped.
            string strLang = strLanguage.TwoLetterISOLanguageName;

            try
            {
                // The file is overwritten each time (append is false), and SerializeDefaultCulture
                // writes exactly the format the static constructor reads back.
                TextWriter tr = new StreamWriter(strLanguageFile, false, System.Text.Encoding.ASCII);
                tr.WriteLine("DefaultLanguage=" + strLang);
                tr.Close();
                tr = null;
            }
            catch
            {
                // Ignore Any Error
            }
        }

        /// <summary>
        /// Removes file with default culture.
        /// </summary>
        static public void UnreleaseDefaultCulture()
        {
            string strLanguageFile = ExecutablePath + ".language";
            if (File.Exists(strLanguageFile))
            {
                try
                {
                    File.Delete(strLanguageFile);
                }
                catch
                {
                    // Ignore Any Error
                }

            }
        }

        /// <summary>
        /// Initializes resource system.
        /// </summary>
        /// <param name="sPrefixResourceName">Prefix of namespace resource.</param>
        static public void InitResourceHelper(string sPrefixResourceName) 
        {
            // The first initialisation wins. Later calls with a different prefix are ignored.
            if (m_resourceManager == null)
            {
                m_prefixResourceName = sPrefixResourceName;
                m_resourceManager = new System.Resources.ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
            }
        }

        /// <summary>
        /// Initializes resource system.
        /// </summary>
        static public void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly executedAssembly = typeof(ResourceHelper).Assembly;
                string [] names = executedAssembly.GetManifestResourceNames();

                int iPos;
                string sPrefixResourceName = string.Empty;
                foreach (string resName in names)
                {
                    // Entries containing ".Properties.Resources." are skipped. The prefix is the
                    // text before the first ".Resources." in the first remaining entry; for
                    // example "A.B.Resources.Strings.resources" gives "A.B". The result therefore
                    // depends on the order GetManifestResourceNames returns.
                    if (resName.IndexOf(".Properties.Resources.") == -1)
                    {
                        if ((iPos = resName.IndexOf(".Resources.")) != -1)
                        {
                            sPrefixResourceName = resName.Substring(0, iPos);
                            break;
                        }
                    }
                }

                // If no entry matches, the manager stays null and IsInitiated returns false.
                if (sPrefixResourceName.Length > 0)
                    InitResourceHelper(sPrefixResourceName);
            }
        }

        /// <summary>
        /// Pregunta si inicializada la capa de recursos.
        /// </summary>
        static public bool IsInitiated() 
        {
            return m_resourceManager != null;
        }

        /// <summary>
        /// Obtiene el path del ejecutable.
        /// </summary>
        static private string ExecutablePath
        {
            get
            {
                return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            }
        }

        /// <summary>
        /// Obtiene un recurso Bitmap.
        /// </summary>
        /// <param name="sBitmapName">Nombre del recurso.</param>
        /// <returns>El recurso Bitmap.</returns>
        static public System.Drawing.Bitmap GetBitmap(string sBitmapName) 
        {
            Assembly executedAssembly = typeof(ResourceHelper).Assembly; // Executing Assembly/Main Assembly
            // Bitmaps, files, cursors and icons are all looked up as "<prefix>.Resources.<name>",
            // using the prefix found at initialisation.
            string path = m_prefixResourceName + ".Resources.";

            return new System.Drawing.Bitmap(
                    executedAssembly.GetManifestResourceStream(path + sBitmapName));
        }

        /// <summary>
        /// Obtiene un recurso file.
        /// </summary>
        /// <param name="sResourceFile">Nombre del recurso.</param>
        /// <returns>El recurso file.</returns>
        static public System.IO.Stream GetFile(string sResourceFile)
        {
            Assembly executedAssembly = typeof(ResourceHelper).Assembly; // Executing Assembly/Main Assembly
            string path = m_prefixResourceName + ".Resources.";

            return (executedAssembly.GetManifestResourceStream(path + sResourceFile));
        }

        /// <summary>
        /// Guarda un recurso file.
        /// </summary>
        /// <param name="sResourceFile">Nombre del recurso.</param>
        /// <param name="sFileName">Nombre del fichero destino.</param>
        /// <returns>Si se guardó correctamente.</returns>
        static public bool SaveFile(string sResourceFile, string sFileName)
        {
            try
            {
                System.IO.Stream st = GetFile(sResourceFile);
                // The whole resource is buffered in memory and written in one call.
                byte[] data = new byte[st.Length];
                // Quotes are stripped so that a quoted path can be passed in.
                sFileName = sFileName.Replace("\"" , "");

                // FileMode.CreateNew fails if the target already exists. That failure is caught
                // below, and the method then returns false.
                BinaryWriter bw = new BinaryWriter(new FileStream(sFileName,  FileMode.CreateNew, FileAccess.ReadWrite));
                st.Read(data, 0, (int)st.Length);
                bw.Write(data);
                bw.Flush();
                bw.Close();

                return true;
            }
            catch (Exception ex)
            {
                string str = ex.Message;
                return false;
            }
       }

        /// <summary>
        /// Obtiene un recurso cursor.
        /// </summary>
        /// <param name="sCursorName">Nombre del recurso.</param>
        /// <returns>El recurso cursor.</returns>
        static public System.Windows.Forms.Cursor GetCursor(string sCursorName)
        {
            Assembly executedAssembly = typeof(ResourceHelper).Assembly; // Executing Assembly/Main Assembly
            string path = m_prefixResourceName + ".Resources.";

            return new System.Windows.Forms.Cursor(
                    executedAssembly.GetManifestResourceStream(path + sCursorName));
        }

        /// <summary>
        /// Obtiene un recurso con un icono.
        /// </summary>
        /// <param name="sIconName">Nombre del recurso.</param>
        /// <returns>El recurso icon.</returns>
        static public System.Drawing.Icon GetIcon(string sIconName)
        {
            Assembly executedAssembly = typeof(ResourceHelper).Assembly; // Executing Assembly/Main Assembly
            string path = m_prefixResourceName + ".Resources.";

            return new System.Drawing.Icon(
                    executedAssembly.GetManifestResourceStream(path + sIconName));
        }
        
        /// <summary>
        /// Busca en los recursos un string del sistema.
        /// </summary>
        /// <param name="sStringName">Nombre del string.</param>
        /// <returns>El string solicitado.</returns>
        static public string GetString(string sStringName)
        {
            // Lookups use the current thread's UI culture at the moment of the call.
            return m_resourceManager.GetString(sStringName);
        }
	}
}
