using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Globalization;

namespace LORVETEC.Data
{

internal class ResourceHelper
{
	private static ResourceManager m_resourceManager;
	private static string m_prefixResourceName;

	/// <summary>
	/// Reads the saved UI language before creating the resource manager so later lookups resolve in
	/// that culture.
	/// </summary>
	static ResourceHelper()
	{

		// The language file sits beside the executable, e.g. "app.exe.language".
		string sDefaultFileName = ExecutablePath + ".language"; 

		// verificamos la existencia del fichero de idioma
		if (File.Exists(sDefaultFileName))
		{
			try
			{
				TextReader tr = new StreamReader(sDefaultFileName, Encoding.ASCII);			
				string language = tr.ReadLine();

				// Expects a "Key=value" line; a line without '=' or an empty file throws and is
				// swallowed by the catch, leaving the culture unchanged.
				language = language.Split('=')[1];
				    
				// An unknown culture name also throws into the catch, and the reader then stays
				// open.
				if (language != null && language.Length>0)
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
				tr.Close();
				tr=null;

			}
			catch{}
		}

		InitResourceHelper();

	}
		
	public static void SerializeDefaultCulture()
	{
		string sDefaultFileName = ExecutablePath + ".language"; 

		CultureInfo CI = Thread.CurrentThread.CurrentUICulture;

		// Only the two-letter language is saved, so a region such as "es-AR" is reloaded as "es".
		string language = CI.TwoLetterISOLanguageName;

		try
		{
			TextWriter tw = new StreamWriter(sDefaultFileName, false, Encoding.ASCII);
			// Written in the "DefaultLanguage=xx" form the static constructor parses.
			tw.WriteLine("DefaultLanguage=" + language);
			tw.Close();
			tw=null;

		}
		catch{}
	}

	public static void UnreleaseDefaultCulture()
	{
		string sDefaultFileName = ExecutablePath + ".language"; 

		// borramos el fichero de idioma si existe
		if (File.Exists(sDefaultFileName))
		{
			try
			{
				File.Delete(sDefaultFileName);
			}
			catch{}
		}

	}

	public static void InitResourceHelper(string sPrefixResourceName)
	{
		// First initialization wins; later calls with another prefix are ignored.
		if (m_resourceManager == null )
		{
			m_prefixResourceName = sPrefixResourceName;
			m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings",typeof(ResourceHelper).Assembly);
		}
	}

	/// <summary>
	/// Takes the prefix from the first manifest resource name containing ".Resources.", skipping
	/// project-generated ".Properties.Resources." names; if none matches, no manager is created and
	/// GetString throws.
	/// </summary>
	public static void InitResourceHelper()
	{
		if (m_resourceManager == null )
		{
			Assembly executingAssembly = typeof(ResourceHelper).Assembly;
			string [] resourcesNames = executingAssembly.GetManifestResourceNames();
			int	pos;
			string sUserInterfaceName = string.Empty;
			
			// obtenemos el nombre del prefijo del assembly del listado de recursos del
			// assembly del ResourceHelper. Probablemente el assembly en el que está
			// contenido el ResourceHelper es el mismo que en el que están contenidos 
			// todos los recursos de las interforces de usuario

			foreach (string resourceName in resourcesNames)
			{
				// el nombre no incluya la cadena .Properties.Resources.
				// hemos observado que este nombre aparece cuando se
				// añaden recursos a los assemblies y que no nos sirve 
				// para nada en esta clase
				if (resourceName.IndexOf(".Properties.Resources.") == -1)
					if ((pos = resourceName.IndexOf(".Resources.")) != -1)
					{
						sUserInterfaceName = resourceName.Substring(0,pos);
						break;
					}
			}

			if (sUserInterfaceName.Length > 0)
				InitResourceHelper(sUserInterfaceName);
			
		}
	}

	public static bool IsInitiated()
	{
		return !(m_resourceManager == null);
	}

	
	public static Bitmap GetBitmap(string sBitmapName)
	{
		Assembly executingAssembly = typeof(ResourceHelper).Assembly;

		// se arma el string
		string sResourcePrefix = m_prefixResourceName + ".Resources.";
		// If the name is unknown the stream is null and the Bitmap constructor throws.
		return new System.Drawing.Bitmap(executingAssembly.GetManifestResourceStream(sResourcePrefix + sBitmapName));
		
	}

	public static Stream GetFile(string sResourceFile)
	{
		Assembly executingAssembly = typeof(ResourceHelper).Assembly;

		// se arma el string
		string sResourcePrefix = m_prefixResourceName + ".Resources.";
		return executingAssembly.GetManifestResourceStream(sResourcePrefix + sResourceFile);
	}

	/// <summary>
	/// Returns false on any failure, including when the target already exists, since CreateNew
	/// refuses to overwrite.
	/// </summary>
	public static bool SaveFile(string sResourceFile, string sFileName)
	{
		try
		{	// leemos el fichero
			Stream fileStream = GetFile(sResourceFile);

			// creamos un buffer del tamaño del fichero
			byte[] FileBuffer = new byte[fileStream.Length];

			// quitamos las comillas del nombre del fichero
			sFileName = sFileName.Replace("\"", "");
			BinaryWriter bw; 
			
			// creamos un fichero nuevo 'binario'
			bw = new BinaryWriter(new System.IO.FileStream(sFileName,System.IO.FileMode.CreateNew,System.IO.FileAccess.ReadWrite));

			// leemos el fichero al buffer
			fileStream.Read(FileBuffer,0,(int)fileStream.Length);

			// escribe la cadena en el fichero 'binario'
			bw.Write(FileBuffer);
			
			bw.Flush();
			
			// cerramos el fichero
			bw.Close();
                
		}
		catch(Exception)
		{
			//por si acaso ya existe el fichero			
			return false;
		}

		return true;
	}
	
	public static System.Windows.Forms.Cursor GetCursor(string sCursorName)
	{
		Assembly executingAssembly = typeof(ResourceHelper).Assembly;

		// se arma el string
		string sResourcePrefix = m_prefixResourceName + ".Resources.";
		return new System.Windows.Forms.Cursor(executingAssembly.GetManifestResourceStream(sResourcePrefix + sCursorName));
	}

	public static Icon GetIcon(string sIconName)
	{
		Assembly executingAssembly = typeof(ResourceHelper).Assembly;

		// se arma el string
		string sResourcePrefix = m_prefixResourceName + ".Resources.";
		return new Icon(executingAssembly.GetManifestResourceStream(sResourcePrefix + sIconName));
	}

	/// <summary>
	/// Requires a successful initialization; otherwise m_resourceManager is null.
	/// </summary>
	public static string GetString(string sStringName)
	{
		return m_resourceManager.GetString(sStringName);
	}


	// propiedades privadas
	private static string ExecutablePath
	{
		get 
		{ 
			// Full path of the running process's executable, not of this assembly.
			return Process.GetCurrentProcess().MainModule.FileName; 
		}
	}


}
}
