/*
 * Loads localized strings and embedded resources from the assembly that holds this class, and
 * keeps a chosen UI language in a text file beside the running executable. The static constructor
 * first applies any saved language to the current thread's UI culture and then looks for a
 * resource prefix, so the culture is set before any string is looked up. The resource manager and
 * prefix are shared static state that is set once; later initialization calls leave it as it is.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;


namespace LORVETEC.Data
{
	internal class ResourceHelper
	{
		static ResourceHelper()
		{
			// Obtener el idioma de la aplicación, si existe
			String languageFile = ResourceHelper.ExecutablePath + ".language";
			
			// Only the first line is read: for "DefaultLanguage=es" the split on '=' yields "es".
			// An empty file, a line without '=' or an unknown culture name throws, the error is
			// swallowed, and the culture stays unchanged.
			if (File.Exists(languageFile))
			{
				try
				{
					TextReader textReader = new StreamReader(languageFile, Encoding.ASCII);
					String line = textReader.ReadLine();
					String language = line.Split(new Char[] {'='})[1];
					if (language != null && language.Length > 0)
					{
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
					}
					textReader.Close();
					textReader = null;
				}
				catch
				{}			
			}
			
			// Inicializar el helper de recursos
			InitResourceHelper();
		}
		
		/// <summary>
		/// Overwrites the file with one "DefaultLanguage=xx" line built from the two-letter ISO
		/// code, which is the format the static constructor reads back on the next start.
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			String languageFile = ResourceHelper.ExecutablePath + ".language";
			
			CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
			
			String language = culture.TwoLetterISOLanguageName;
			
			try
			{
				TextWriter textWriter = new StreamWriter(languageFile, false, Encoding.ASCII);
				textWriter.WriteLine("DefaultLanguage=" + language);
				textWriter.Close();
				textWriter = null;
			}
			catch
			{}			
		}
		
		/// <summary>
		/// With the file gone, the next start keeps the thread's default UI culture.
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			String languageFile = ResourceHelper.ExecutablePath + ".language";
			
			if (File.Exists(languageFile))
			{
				try
				{
					File.Delete(languageFile);
				}
				catch
				{}
			}
		}
		
		// InicializarAyudaRecursos
		public static void InitResourceHelper(String sPrefixResourceName)
		{
			// The first initialization wins, so if the static constructor's scan already found a
			// prefix, a call with another prefix has no effect.
			if (m_resourceManager != null)
				return;
				
			m_prefixResourceName = sPrefixResourceName;
			m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", 
													typeof(ResourceHelper).Assembly);
		}
		
		// InicializarAyudaRecursos
		public static void InitResourceHelper()
		{
			// Buscar un gestor por defecto
			if (m_resourceManager == null)
			{
				// Buscar el prefijo del nombre del recurso
				Assembly execAssembly = typeof(ResourceHelper).Assembly;
				String sResourceName = string.Empty;
				
				// Takes the text before ".Resources." in the first matching name, e.g.
				// "A.B.Resources.Strings.resources" gives "A.B". If no name matches, the manager
				// stays null until a caller passes a prefix.
				foreach (string sResourceItem in execAssembly.GetManifestResourceNames())
				{
					// Evitar .Properties.Resources
					if (sResourceItem.IndexOf(".Properties.Resources.") != -1)
						continue;
					
					int offset;
					if ((offset = sResourceItem.IndexOf(".Resources.")) != -1)
					{
						sResourceName = sResourceItem.Substring(0, offset);
						break;
					}
				}
				
				// Inicar la ayuda de recursos
				if (sResourceName.Length > 0) 
				{
					InitResourceHelper(sResourceName);
				}
			}
		}
		
		// EstaInicializada
		public static bool IsInitiated()
		{
			return (m_resourceManager != null);	
		}
		
		// ObtenerImagenMapaBits
		public static Bitmap GetBitmap(String sBitmapName)
		{
			Assembly execAssembly = typeof(ResourceHelper).Assembly;
			String resourcePrefix = m_prefixResourceName + ".Resources.";
			return new Bitmap(execAssembly.GetManifestResourceStream(resourcePrefix + sBitmapName));
		}
		
		// ObtenerArchivo
		public static Stream GetFile(String sResourceFile)
		{
			Assembly execAssembly = typeof(ResourceHelper).Assembly;
			String resourcePrefix = m_prefixResourceName + ".Resources.";
			return execAssembly.GetManifestResourceStream(resourcePrefix + sResourceFile);
					
		}
		
		// GrabarArchivo
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream oFileStream = GetFile(sResourceFile);
				
				byte [] readBytes = new byte[oFileStream.Length];
				
				// Quotes are stripped so that a quoted path works, and a bare file name has an
				// empty directory part, so no folder is created.
				sFileName = sFileName.Replace("\"", "");

				if (Path.GetDirectoryName(sFileName).Length > 0)
					Directory.CreateDirectory(Path.GetDirectoryName(sFileName));
				
				// CreateNew throws on an existing file, and that is reported as false instead of
				// overwriting the file.
				BinaryWriter fileWriter = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				
				oFileStream.Read(readBytes, 0, (int)oFileStream.Length);
			
				fileWriter.Write(readBytes);
				fileWriter.Flush();
				fileWriter.Close();
				return true;
						
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		// ObtenerCursor
		public static Cursor GetCursor(String sCursorName)
		{
			Assembly execAssembly = typeof(ResourceHelper).Assembly;
			String resourcePrefix = m_prefixResourceName + ".Resources.";
			return new Cursor(execAssembly.GetManifestResourceStream(resourcePrefix + sCursorName));
		}
		
		// ObtenerIcono
		public static Icon GetIcon(String sIconName)
		{
			Assembly execAssembly = typeof(ResourceHelper).Assembly;
			String resourcePrefix = m_prefixResourceName + ".Resources.";
			return new Icon(execAssembly.GetManifestResourceStream(resourcePrefix + sIconName));
		}
		
		// ObtenerCadena
		public static String GetString(String sStringName)
		{
			return m_resourceManager.GetString(sStringName);
		}
		
		// RutaEjecutable
		private static String ExecutablePath
		{
			get
			{
				// The language file path is this full module path plus ".language".
				return Process.GetCurrentProcess().MainModule.FileName;
			}
		}
		
		private static ResourceManager	m_resourceManager;
		private static String			m_prefixResourceName;
	}
}
