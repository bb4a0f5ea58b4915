using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;

namespace LORVETEC.Data
{
	/// <summary>
	/// A resource helper class.
	/// </summary>
	class ResourceHelper
	{
		#region CONSTRUCTORES
		/// <summary>
		/// A "&lt;exe&gt;.language" file next to the executable overrides the UI culture before any
		/// resources are loaded, so every string comes in that language.
		/// </summary>
		static ResourceHelper()
    		{
		    string ExecutableFile = ExecutablePath + ".language";
		    if(File.Exists(ExecutableFile))
		      try 
		      {
			TextReader reader = new StreamReader(ExecutableFile, Encoding.ASCII);
			// Expects a "key=culture" first line, as written by SerializeDefaultCulture; a
			// malformed or missing line throws and is ignored, keeping the system culture.
			string DefaultCulture = reader.ReadLine().Split('=')[1];
			if(DefaultCulture != null && DefaultCulture.Length > 0)
			    Thread.CurrentThread.CurrentUICulture = new CultureInfo(DefaultCulture);
			
			reader.Close();
			reader = null;
		      }
		      catch(Exception)
		      {}
		      
		    InitResourceHelper();
		}

		/// <summary>
		/// Saves the user default culture.
		/// </summary>
		public static void SerializeDefaultCulture()
		{
		    string ExecutableFile = ExecutablePath + ".language";
		    CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
		    // Only the two-letter language is kept, so a region such as "es-ES" is saved as "es".
		    string DefaultCulture = culture.TwoLetterISOLanguageName;
		    try
		    {
			TextWriter writer = new StreamWriter(ExecutableFile, false, Encoding.ASCII);
			writer.WriteLine("DefaultLanguage="+DefaultCulture);
			writer.Close();
			writer = null;
		    }
		    catch(Exception)
		    {}
		}
		
		/// <summary>
		/// For the user default culture to be removed and the sistem culture settings
		/// be restored.
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
		    // Deleting the file makes the next start use the system culture again.
		    string ExecutableFile = ExecutablePath + ".language";
		    if(File.Exists(ExecutableFile))
		      try 
		      {
			File.Delete(ExecutableFile);
		      }
		      catch(Exception)
		      {}
		}
		/// <summary>
		/// Inicializa el seleccionando cual es el recurso de texto a usar.
		/// </summary>
		/// <param name="sPrefixResourceName">Prefijo del nombre del recurso.</param>
		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first initialization takes effect; later calls with a different prefix are
			// ignored.
			if(m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", 
					typeof(ResourceHelper).Assembly);
			}
		}

		/// <summary>
		/// Inicializa el seleccionado el rercuso de texto a usar.
		/// El path se crea a partir del nombre del assembly.
		/// </summary>
		public static void InitResourceHelper()
		{
			if(m_resourceManager == null)
			{
				Assembly assm = typeof(ResourceHelper).Assembly;
				string [] resNames = assm.GetManifestResourceNames();
				int pos;
				string s = string.Empty;
				foreach(string s0 in resNames)
				{
					// Skips the designer's ".Properties.Resources." entries and takes the prefix
					// before the first other ".Resources." resource, e.g.
					// "A.B.Resources.Strings.resources" gives "A.B".
					if(s0.IndexOf(".Properties.Resources.") == -1)
					{
						pos = s0.IndexOf(".Resources.");
						if(pos!=-1)
						{
							s = s0.Substring(0, pos);
							break;
						}
					}
				}
				// When no matching resource exists the manager stays null, and GetString then
				// throws.
				if(s.Length>0)
				{
					InitResourceHelper(s);
				}

			}
		}
		#endregion

		#region METODOS PUBLICOS ESTATICOS
		/// <summary>
		/// Devuelve TRUE si el recurso esta inicializado.
		/// </summary>
		/// <returns></returns>
		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}
		/// <summary>
		/// Devuelve un Bitmap a partir del bitmap almacenado como recurso dentro del Assembly.
		/// </summary>
		/// <param name="sBitmapName">Nombre del bitmap.</param>
		/// <returns>Devuelve el Bitmap.</returns>
		public static Bitmap GetBitmap(string sBitmapName)
		{
			Assembly assm = typeof(ResourceHelper).Assembly;
			// Resource names are "<prefix>.Resources.<name>"; the prefix is set only after
			// initialization has succeeded.
			string bmp = m_prefixResourceName + ".Resources.";

			// devuelve el bitmap..
			return new Bitmap(assm.GetManifestResourceStream(bmp + sBitmapName));
		}

		/// <summary>
		/// Devuelve el Fichero de donde el nombre es el del recurso.
		/// </summary>
		/// <param name="sResourceFile">Nombre del fichero recurso.</param>
		/// <returns>Devuelve un Stream con el contenido del fichero.</returns>
		public static Stream GetFile(string sResourceFile)
		{
			Assembly assm = typeof(ResourceHelper).Assembly;
			string resFile = m_prefixResourceName + ".Resources.";

			return assm.GetManifestResourceStream(resFile+ sResourceFile);
		}

		/// <summary>
		/// Guarda el recurso a un fichero en la ruta indicada.
		/// </summary>
		/// <param name="sResourceFile">Recurso que se va a guardar.</param>
		/// <param name="sFileName">Fichero de destino.</param>
		/// <returns>True si consigue guardara, false en caso contrario.</returns>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream st = GetFile(sResourceFile);
				byte[] bkBlock = new byte[st.Length];
				// Double quotes are removed so a quoted path can be passed directly.
				sFileName = sFileName.Replace("\"", "");
				// CreateNew makes the save fail, returning false, when the target file already
				// exists.
				BinaryWriter writer = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				st.Read(bkBlock, 0, (int)st.Length);
				writer.Write(bkBlock);
				writer.Flush();
				writer.Close();
				return true;
			}
			catch(Exception e)
			{
				string s = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Devulve un Cursors a partir del bitmap almacenado como recurso dentro del Assembly.
		/// </summary>
		/// <param name="sCursorName">Nombre del .cur de Windows.</param>
		/// <returns>Devuelve el cursor.</returns>
		public static Cursor GetCursor(string sCursorName)
		{
			Assembly assm = typeof(ResourceHelper).Assembly;
			string cur = m_prefixResourceName + ".Resources.";

			return new Cursor(assm.GetManifestResourceStream(cur + sCursorName));
		}

		/// <summary>
		/// Devulve un Icon a partir del icono almacenado como recurso dentro del Assembly.
		/// </summary>
		/// <param name="sIconName">Nombre del .ico de Windows.</param>
		/// <returns>Devuelve el icono.</returns>
		public static Icon GetIcon(string sIconName)
		{
			Assembly assm = typeof(ResourceHelper).Assembly;
			string ico = m_prefixResourceName + ".Resources.";

			return new Icon(assm.GetManifestResourceStream(ico + sIconName));
		}

		/// <summary>
		/// Devuelve el string indicado.
		/// </summary>
		/// <param name="sStringName">Nombre del recurso que queremos devolver.</param>
		/// <returns>Texto contenido en el recurso del mismo nombre.</returns>
		public static string GetString(string sStringName)
		{
			return m_resourceManager.GetString(sStringName);
		}
		#endregion
		
		#region ATRINBUTOS
		private static ResourceManager m_resourceManager;
		private static string m_prefixResourceName;
		
		private static string ExecutablePath
	 	{
		     get { 
				// Path of the host process's executable, not this plug-in's assembly, so the
				// language file is shared by everything hosted in that process.
				return Process.GetCurrentProcess().MainModule.FileName; 
		    }
		}
		#endregion ATRINBUTOS
	}
}
