namespace LORVETEC.Data
{
	#region ResourceHelper
	/// <summary>
	/// Summary description for ResourceHelper.
	/// </summary>
	internal class ResourceHelper
	{
		/// <summary>
		/// Runs once, before any static member is used. A saved language is applied to the current
		/// thread's UI culture before the resource manager is created, so later string lookups pick
		/// up that culture.
		/// </summary>
		static ResourceHelper()
		{
			// Almacenar el idioma por defecto del ejecutable actual
			// El idioma se guarda en el fichero <ejecutable>.language del directorio del ejecutable actual
			string sLanguageFile=ExecutablePath+".language";
			if(System.IO.File.Exists(sLanguageFile))
			{
				try
				{
					System.IO.TextReader oLanguageFileStream;
					try
					{
						// Only the first line is read, and it must have the form "Key=value". A
						// line without '=' throws at index 1, a missing line throws on Split, and
						// both are swallowed so the system culture stays in place.
						oLanguageFileStream 		 = new System.IO.StreamReader(sLanguageFile, System.Text.Encoding.ASCII);
						string sDefaultLanguageLine  = oLanguageFileStream.ReadLine();
						string[] sDefaultLanguageSpl = sDefaultLanguageLine.Split('=');
						string sDefaultLanguage		 = sDefaultLanguageSpl[1];
						// An empty value after '=' leaves the culture unchanged. An unknown
						// culture name throws inside the try and is ignored.
						if(sDefaultLanguage!=null && sDefaultLanguage.Length>0)
							System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sDefaultLanguage);
						oLanguageFileStream.Close();
						oLanguageFileStream			 = null;
					}
					catch{}
				}
				catch{}
			}
			// Inicializar los recursos
			InitResourceHelper();
		}
		/// <summary>
		/// Serializa el idioma actual del ejecutable actual
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			// El idioma se guarda en el fichero <ejecutable>.language (cada ejecutable tiene el suyo).
			string sLanguageFilename						 = ExecutablePath+".language";
			// Only the two-letter language is written (for example "es" from "es-ES"), so a
			// regional variant is not restored on the next start.
			System.Globalization.CultureInfo CurrentUICulture= System.Threading.Thread.CurrentThread.CurrentUICulture;
			string sDefaultLanguage  						= CurrentUICulture.TwoLetterISOLanguageName;
			try
			{
			// Passing false overwrites the file, so the file always holds a single
			// "DefaultLanguage=xx" line, which is the form the static constructor expects.
			System.IO.TextWriter oLanguageFileStream  		= new System.IO.StreamWriter(sLanguageFilename, false, System.Text.Encoding.ASCII);
			oLanguageFileStream.WriteLine("DefaultLanguage="+sDefaultLanguage);
			oLanguageFileStream.Close();
			oLanguageFileStream								= null;
			}
			catch{}
		}
		/// <summary>
		/// Elimina el fichero de serialización del idioma actual (si no existe este el idioma a aplicar es el predeterminado)
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			// El idioma se guarda en el fichero <ejecutable>.language (cada ejecutable tiene el suyo).
			string sLanguageFilename						= ExecutablePath+".language";
			// Once the file is gone, the next start keeps the culture the process begins with.
			if(System.IO.File.Exists(sLanguageFilename))
			{
				try
				{
					System.IO.File.Delete(sLanguageFilename);
				}
				catch{}
			}
		}
		/// <summary>
		/// Inicializa el manager del fichero de recursos
		/// </summary>
		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first initialization takes effect. Later calls with another prefix are
			// ignored, and the prefix stays fixed for every Get* method.
			if(m_resourceManager==null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager    = new System.Resources.ResourceManager(m_prefixResourceName+".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}
		/// <summary>
		/// Inicializa el manager del fichero de recursos
		/// </summary>
		public static void InitResourceHelper()
		{
			if(m_resourceManager==null)
			{
				try
				{
					//Obtener al ensamblado actual
					System.Reflection.Assembly oAssembly       = typeof(ResourceHelper).Assembly;

					//Buscar el nombre del namespace de la clase 'Resources'
					string sNamespaceName=string.Empty;
					// The prefix is taken from the first embedded resource name that contains
					// ".Resources." but not ".Properties.Resources.". For example,
					// "App.Maps.Resources.Strings.resources" gives "App.Maps", which then selects
					// "App.Maps.Resources.Strings".
					string[] sResourcesNames=oAssembly.GetManifestResourceNames();
					for(int i=0; i<sResourcesNames.Length; i++)
					{
						string sResourcesName=sResourcesNames[i];
						if(sResourcesName.IndexOf(".Properties.Resources.")==-1)
						{
							int nIndex	= sResourcesName.IndexOf(".Resources.");
							if(nIndex!=-1)
							{
								sNamespaceName=sResourcesName.Substring(0, nIndex);
								break;
							}
						}
					}
					// Utilizar el namespace de ResourceHelper para inicializar los recursos de la/s dll/s
					if(sNamespaceName.Length>0)
						InitResourceHelper(sNamespaceName);
				}
				catch{}
			}
		}
		/// <summary>
		/// Devuelve si un Recurso está inicializado
		/// </summary>
		/// <returns></returns>
		public static bool IsInitiated()
		{
			return (m_resourceManager!=null);
		}
		/// <summary>
		/// Obtiene un objeto del tipo Bitmap a partir de su nombre de fichero incrustado como recurso en el ensamblado.
		/// </summary>
		public static System.Drawing.Bitmap GetBitmap(string sBitmapName)
		{
			//Obtener al ensamblado actual
			System.Reflection.Assembly oAssembly = typeof(ResourceHelper).Assembly;
			// Resource names are the prefix, then ".Resources.", then the file name. Before
			// initialization the prefix is "", so lookups use ".Resources.<name>".
			string sResourceName				= m_prefixResourceName+".Resources.";
			System.Drawing.Bitmap oBitmap		= new System.Drawing.Bitmap(oAssembly.GetManifestResourceStream(sResourceName+sBitmapName));
			return oBitmap;
		}
		/// <summary>
		/// Obtiene un objeto del tipo Stream a partir de su nombre de fichero incrustado como recurso en el ensamblado.
		/// </summary>
		public static System.IO.Stream GetFile(string sResourceFile)
		{
			//Obtener al ensamblado actual
			System.Reflection.Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string sResourceName				= m_prefixResourceName+".Resources.";
			// GetManifestResourceStream returns null for an unknown name, and that null is passed
			// straight to the caller.
			System.IO.Stream oFileStream		= oAssembly.GetManifestResourceStream(sResourceName+sResourceFile);
			return oFileStream;
		}
		/// <summary>
		/// Guarda en disco un fichero incrustado como recurso en el ensamblado.
		/// </summary>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				System.IO.Stream oFileStream		= GetFile(sResourceFile);
				// The whole resource is read into one buffer, so its length must fit in an int.
				byte[] datosimagen	= new byte[oFileStream.Length];
				// Quotes are stripped so that a quoted path given on a command line can be used.
				sFileName = sFileName.Replace("\"","");
				string sDirectoryName = System.IO.Path.GetDirectoryName(sFileName);
				if(sDirectoryName!=null && sDirectoryName.Length>0)
					System.IO.Directory.CreateDirectory(sDirectoryName);
				// CreateNew fails if the file already exists. That exception is caught and
				// reported as false, so an existing file is never overwritten.
				System.IO.BinaryWriter writer =  new System.IO.BinaryWriter( new System.IO.FileStream(sFileName, System.IO.FileMode.CreateNew,System.IO.FileAccess.ReadWrite)); 
				oFileStream.Read(datosimagen,0, (int)oFileStream.Length);
				writer.Write(datosimagen);
				writer.Flush();
				writer.Close();
				return true;
			}
			catch(System.Exception ex)
			{
				string error=ex.Message;
				return false;
			}
		}
		/// <summary>
		/// Obtiene un objeto del tipo Cursor a partir de su nombre de fichero incrustado como recurso en el ensamblado.
		/// </summary>
		public static System.Windows.Forms.Cursor GetCursor(string sCursorName)
		{
			//Obtener al ensamblado actual
			System.Reflection.Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string sResourceName				= m_prefixResourceName+".Resources.";
			System.Windows.Forms.Cursor oCursor	= new System.Windows.Forms.Cursor(oAssembly.GetManifestResourceStream(sResourceName+sCursorName));
			return oCursor;
		}
		/// <summary>
		/// Obtiene un objeto del tipo Icon a partir de su nombre de fichero incrustado como recurso en el ensamblado.
		/// </summary>
		public static System.Drawing.Icon GetIcon(string sIconName)
		{
			//Obtener al ensamblado actual
			System.Reflection.Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string sResourceName				= m_prefixResourceName+".Resources.";
			System.Drawing.Icon oIcon			= new System.Drawing.Icon(oAssembly.GetManifestResourceStream(sResourceName+sIconName));
			return oIcon;
		}
		/// <summary>
		/// Obtiene un objeto del tipo String a partir su id de la cadena incrustada
		/// </summary>
		public static string GetString(string sStringName)
		{
			// The lookup uses the current thread's UI culture, which the static constructor may
			// have set from the language file.
			return m_resourceManager.GetString(sStringName);
		}
		/// <summary>
		/// Obtiene la ruta del ejecutable del proceso en ejecución actual
		/// </summary>
		static string ExecutablePath 
		{
			get
			{
				// The language file sits next to this path, so each executable has its own
				// language file.
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName; 
			}
		}
		#region Miembros privados
		private static System.Resources.ResourceManager m_resourceManager = null;
		private static string m_prefixResourceName						  = "";
		#endregion
	}
	#endregion
}
