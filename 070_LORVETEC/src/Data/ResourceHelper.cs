namespace LORVETEC.Data
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Drawing;
	using System.Resources;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// ResourceHelper
	/// </summary>
	internal class ResourceHelper
	{
		private static ResourceManager m_resourceManager = null;
		private static string m_prefixResourceName = null;

		#region static constructor

		static ResourceHelper()
		{
			// The language file sits next to the executable, e.g. "app.exe.language", and holds
			// one line such as "DefaultLanguage=es".
			string sFileName = ExecutablePath + ".language";
			if(File.Exists(sFileName))
			{
				try
				{
					TextReader oT = new StreamReader(sFileName, System.Text.Encoding.ASCII);
					// Only the first line is read, and the text after its first '=' is taken. A
					// missing '=', an unknown culture or an unreadable file is swallowed, and the
					// thread keeps its current culture.
					string sCulture = oT.ReadLine().Split('=')[1];
					if(sCulture != null && sCulture.Length > 0)
						System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sCulture);
					oT.Close();
					oT = null;
				}catch{}
			}
			// Inicializamos con la cultura establecida.
			InitResourceHelper();
		}

		/// <summary>
		/// SerializeDefaultCulture
		/// </summary>
		/// <remarks>
		/// Salva el identificador de la cultura por defecto en una configuración
		/// </remarks>
		public static void SerializeDefaultCulture()
		{
			string sFileName = ExecutablePath + ".language";
			System.Globalization.CultureInfo o = System.Threading.Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is kept, so "es-ES" is stored as "es" and the region is
			// lost on the next start.
			string sCulture = o.TwoLetterISOLanguageName;
			try
			{
				TextWriter oT = new StreamWriter(sFileName, false, System.Text.Encoding.ASCII);
				oT.WriteLine("DefaultLanguage=" + sCulture);
				oT.Close();
				oT = null;
			}catch{}
		}
		/// <summary>
		/// UnreleaseDefaultCulture
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			string sFileName = ExecutablePath + ".language";
			if(File.Exists(sFileName) == true)
			{
				try
				{
					// With the file gone, the next start keeps the system UI culture.
					File.Delete(sFileName);
				}catch{}
			}
		}

		#endregion static constructor

		/// <summary>
		/// InitResourceHelper
		/// </summary>
		/// <param name="sPrefixResourceName"></param>
		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first successful initialisation counts; later prefixes are ignored.
			if(m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}

		public static void InitResourceHelper()
		{
			if(m_resourceManager == null)
			{
				// Obtenemos el nombre espacio de nombres del primer recurso
				Assembly oA = typeof(ResourceHelper).Assembly;
				int iPos; string sPrefixResourceName = string.Empty;
				foreach(string sR in oA.GetManifestResourceNames ())
				{
					// Names under ".Properties.Resources." are skipped. The first other name
					// containing ".Resources." gives the prefix, e.g.
					// "X.Resources.Strings.resources" gives "X".
					if(sR.IndexOf(".Properties.Resources.") != -1)
						continue;
					if((iPos = sR.IndexOf(".Resources.")) != -1)
					{
						sPrefixResourceName = sR.Substring(0 , iPos);
						break;
					}
				}
				// En caso de error se quedará a nulo el valor de m_resourceManager
				if(sPrefixResourceName.Length > 0)
					InitResourceHelper(sPrefixResourceName);
			}
		}

		/// <summary>
		/// IsInitiated
		/// </summary>
		/// <returns></returns>
		public static bool IsInitiated()
		{
			return m_resourceManager != null;
		}

		/// <summary>
		/// GetBitmap
		/// </summary>
		/// <param name="sBitmapName"></param>
		/// <returns></returns>
		public static System.Drawing.Bitmap GetBitmap(string sBitmapName)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			// Resource names are the prefix, ".Resources." and the file name, e.g.
			// "X.Resources.logo.bmp".
			string sResourceName = m_prefixResourceName + ".Resources.";
			return new Bitmap(oAssembly.GetManifestResourceStream(sResourceName + sBitmapName));
		}

		/// <summary>
		/// GetFile
		/// </summary>
		/// <param name="sResourceFile"></param>
		/// <returns></returns>
		public static Stream GetFile(string sResourceFile)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string sResourceName = m_prefixResourceName + ".Resources.";
			return oAssembly.GetManifestResourceStream(sResourceName + sResourceFile);
		}

		/// <summary>
		/// SaveFile
		/// </summary>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		/// <remarks>
		/// Este método graba en el disco como fichero el recurso incluido en el assembly. Útil para grabar los ficheros html incluidos en la ayuda extendida
		/// </remarks>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream fOut = GetFile(sResourceFile);
				byte[] binReader = new byte[fOut.Length];	// Buffer completo del fichero
				// Double quotes are stripped so a quoted path can be passed.
				sFileName = sFileName.Replace("\"", "");
				if ( !String.IsNullOrEmpty ( Path.GetDirectoryName ( sFileName ) ) )
					Directory.CreateDirectory ( Path.GetDirectoryName ( sFileName ) );
				// CreateNew makes the copy fail, returning false, when the target file already
				// exists.
				BinaryWriter stmWriter = new BinaryWriter( new FileStream( sFileName, FileMode.CreateNew, FileAccess.ReadWrite ) );
				fOut.Read(binReader, 0, (int)fOut.Length);
				stmWriter.Write(binReader);
				stmWriter.Flush();	stmWriter.Close();
				return true;
			}catch(Exception ex)
			{
				string s = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// GetCursor
		/// </summary>
		/// <param name="sCursorName"></param>
		/// <returns></returns>
		public static System.Windows.Forms.Cursor GetCursor(string sCursorName)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string sResourceName = m_prefixResourceName + ".Resources.";
			return new Cursor(oAssembly.GetManifestResourceStream(sResourceName + sCursorName));
		}

		/// <summary>
		/// GetIcon
		/// </summary>
		/// <param name="sIconName"></param>
		/// <returns></returns>
		public static System.Drawing.Icon GetIcon(string sIconName)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string sResourceName = m_prefixResourceName + ".Resources.";
			return new Icon(oAssembly.GetManifestResourceStream(sResourceName + sIconName));
		}

		/// <summary>
		/// GetString
		/// </summary>
		/// <param name="sStringName"></param>
		/// <returns></returns>
		public static string GetString(string sStringName)
		{
			// Throws when no resource prefix was found; check IsInitiated first.
			return m_resourceManager.GetString(sStringName);
		}

		/// <summary>
		/// ExecutablePath
		/// </summary>
		private static string ExecutablePath
		{
			get
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}
	}
}
