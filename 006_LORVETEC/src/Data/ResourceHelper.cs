using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Diagnostics;

namespace LORVETEC.Data
{
	/// <summary>
	/// Resource helper for loading image and text resource from any assembly
	/// </summary>
	internal class ResourceHelper
	{
		/// <summary>
		/// Prefix of name resource 
		/// </summary>
		private static string		m_prefixResourceName;

		/// <summary>
		/// Resource manager
		/// </summary>
		private static ResourceManager	m_resourceManager;

		/// <summary>
		/// Runs once before first use: applies a saved UI culture from "&lt;host exe&gt;.language",
		/// then locates the string resources, so GetString works before any instance is created.
		/// </summary>
		static ResourceHelper() 
		{
			// The file sits beside the host process executable, not beside this assembly, so every
			// add-on of the same host shares one language setting.
			string	sPath = ExecutablePath + ".language";
			
			if (System.IO.File.Exists(sPath))
			{
				try 
				{
					TextReader oReader = new StreamReader(sPath, Encoding.ASCII);

					// Only the first line is read; a missing "=" makes the index throw, which the
					// empty catch swallows and the default culture stays.
					string sReadLine = oReader.ReadLine();

					// File format: DefaultLanguage=<culture code>
					string	sCultureName = sReadLine.Split('=')[1];

					// An empty value after "=" leaves the current culture unchanged; an unknown
					// culture name throws and is swallowed the same way.
					if (sCultureName != null && sCultureName.Length > 0)
					{
						// Default language setting
						
						System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sCultureName);
					}

					oReader.Close();
					oReader = null;
				}
				catch
				{
				}
			}

			// Called after the culture is set, so the ResourceManager created here resolves
			// strings for that culture.
			InitResourceHelper();
		}

		static string ExecutablePath
		{
			get 
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}

		/// <summary>
		/// Get specific Bitmap resourse
		/// </summary>
		/// <param name="sBitmapName">Name of bitmap resource</param> 
		/// <returns> Specific Bitmap </returns>
		public static Bitmap GetBitmap(string sBitmapName) 
		{
			Assembly	oAssembly = Assembly.GetAssembly(typeof(ResourceHelper));
			string		sName = m_prefixResourceName + ".Resources.";

			// The name is "<prefix>.Resources.<name>"; for example prefix "X" and "a.png" give
			// "X.Resources.a.png". An unknown name yields a null stream and the Bitmap constructor
			// throws.
			return new Bitmap(oAssembly.GetManifestResourceStream(sName + sBitmapName));
		}

		/// <summary>
		/// Get specific Cursor resourse
		/// </summary>
		/// <param name="sCursorName">Name of cursor resource</param> 
		/// <returns> Specific Cursor</returns>
		public static Cursor GetCursor(string sCursorName) 
		{
			Assembly oAssembly = Assembly.GetAssembly(typeof(ResourceHelper));
			string sName = m_prefixResourceName + ".Resources.";

			return new Cursor(oAssembly.GetManifestResourceStream(sName + sCursorName));
		}

		/// <summary>
		/// Get specific file resourse
		/// </summary>
		/// <param name="sResourceFile">Name of file</param> 
		/// <returns> Stream with the resource</returns>
		public static Stream GetFile(string sResourceFile) 
		{
			Assembly	oAssembly = Assembly.GetAssembly(typeof(ResourceHelper));
			string		sName = m_prefixResourceName + ".Resources.";
			return oAssembly.GetManifestResourceStream(sName + sResourceFile);
		}

		/// <summary>
		/// Get specific Icon resourse
		/// </summary>
		/// <param name="sIconName">Name of icon resource</param> 
		/// <returns> Specific Icon</returns>
		public static Icon GetIcon(string sIconName) 
		{
			Assembly oAssembly = Assembly.GetAssembly(typeof(ResourceHelper));
			string sName = m_prefixResourceName + ".Resources.";

			return  new Icon(oAssembly.GetManifestResourceStream(sName + sIconName));
		}	

		/// <summary>
		/// Get specific String resourse
		/// </summary>
		/// <param name="sStringName">Name of string resource</param> 
		/// <returns> Resource String </returns>
		public static string GetString(string sStringName) 
		{
			// Throws if no resource prefix was found at startup, because the manager then stays
			// null.
			return m_resourceManager.GetString(sStringName);
		}	

		public static void InitResourceHelper() 
		{
			// Only the first successful initialisation counts; later calls leave the prefix and
			// manager unchanged.
			if (m_resourceManager == null) {
				
				string sPrefixResourceName = string.Empty;
				Assembly oAssembly = Assembly.GetAssembly(typeof(ResourceHelper));
				foreach(string sResource in oAssembly.GetManifestResourceNames()) {
					int iIndex = -1;
					// Designer resources under ".Properties.Resources." are skipped, so the prefix
					// comes from the first hand-added resource, e.g. "X.Resources.a.png" gives
					// "X".
					if (sResource.IndexOf(".Properties.Resources.") == -1) {
						if ((iIndex = sResource.IndexOf(".Resources.")) != -1) {
							sPrefixResourceName = sResource.Substring(0, iIndex);
							break;
						}
					}
				}
				
				// With no matching resource the helper stays uninitialised and IsInitiated returns
				// false.
				if (sPrefixResourceName.Length > 0) {
					InitResourceHelper(sPrefixResourceName);
				}
			}
		}

		public static void InitResourceHelper(string sPrefixResourceName) 
		{
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				// Strings are read from "<prefix>.Resources.Strings" in this assembly, with
				// satellite lookup by CurrentUICulture.
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", Assembly.GetAssembly(typeof(ResourceHelper)));
			}
		}

		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}

		/// <summary>
		/// Save specific resourse
		/// </summary>
		/// <param name="sResourceFile">Name of file resource</param> 
		/// <param name="sFileName">Name of the file to be created</param> 
		/// <returns>If the resource was created</returns>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			bool bResult = false;

			try
			{
				// creamos el fichero y el BinaryWriter
				BinaryWriter binW = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				//Get Specific FileStream
				Stream stream = GetFile(sResourceFile);
				
				// Creamos un Stream de bytes para escribir
				byte[] byteStreamW = new byte[stream.Length];
 
				// Guardamos los datos 
				stream.Read(byteStreamW, 0, (int)stream.Length);
 
				// Escribimos el stream de bytes
				binW.Write(byteStreamW);
 
				// Vaciamos el Stream
				binW.Flush();
				
				// Cerramos el BinaryWriter
				binW.Close();

				bResult = true;
			}
			catch (Exception exc) 
			{
				exc.Message.ToString();
				bResult = false;
			}

			return bResult;
		}

		public static void SerializeDefaultCulture() 
		{
			string	sPath = ExecutablePath + ".language";
			// Only the two-letter language code is stored, so a region such as "es-ES" is saved as
			// "es".
			string	sCultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

			try 
			{
				TextWriter oWriter = new StreamWriter(sPath, false, Encoding.ASCII);

				oWriter.WriteLine("DefaultLanguage=" + sCultureName);

				oWriter.Close();
				oWriter = null;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Deleting the file makes the next start fall back to the system UI culture.
		/// </summary>
		public static void UnreleaseDefaultCulture() 
		{
			string	sPath = ExecutablePath + ".language";
			
			if(System.IO.File.Exists(sPath))
			{
				try 
				{
					System.IO.File.Delete(sPath);
				}
				catch
				{
				}
			}
		}
	}
}
