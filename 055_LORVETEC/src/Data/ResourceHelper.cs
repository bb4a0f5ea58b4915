using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace LORVETEC.Data
{
	/// <summary>
	/// Resource Helper.
	/// Contains usefull methods for working with the embedded program interface resources.
	/// </summary>
	internal class ResourceHelper
	{
		// Менеджер локализационных ресурсов текущей сборки.
		static private ResourceManager m_resourceManager		= null;
		// Префикс имени ресурса, по которому определяется сборка с ресурсами.
		static private	string	m_prefixResourceName;

		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// Static constructor.
		/// </summary>
		static ResourceHelper()
		{
			// Check whether a file with culture properties exists.
			string	langFile = ExecutablePath + ".language";
			// A missing, unreadable or malformed language file is ignored and the system UI
			// culture is kept.
			if (File.Exists(langFile))
			{
				try 
				{
					TextReader	tr = new StreamReader(langFile, Encoding.ASCII);
					// The file holds one line of the form Name=code, as written by
					// SerializeDefaultCulture; the value after '=' is the culture name.
					string culture = tr.ReadLine().Split('=')[1];
					if (culture != null && culture.Length > 0)
					{
						// Restores the serialized culture from the properties file.
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
					}
					tr.Close();
					tr = null;
				} 
				catch 
				{//do nothing
				}
			}
			// Runs after the culture is set so string lookups use the stored language.
			InitResourceHelper();
		}
		/// <summary>
		/// Serializes current main UI culture into the properties file.
		/// </summary>
		static public void SerializeDefaultCulture()
		{
			string		langFile = ExecutablePath + ".language";
			CultureInfo	currUiCulture = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language code is stored, so any region part of the culture is
			// not kept.
			string		langStr = currUiCulture.TwoLetterISOLanguageName;
			try 
			{
				// Save cultur settings to the file.
				TextWriter tw = new StreamWriter(langFile , false, Encoding.ASCII);
				tw.WriteLine("DefaultLanguage=" + langStr);
				tw.Close();
				tw = null;
			} 
			catch 
			{
				// Do nothing.
			}
		}
		/// <summary>
		/// Removes file with culture properties.
		/// </summary>
		static public void UnreleaseDefaultCulture()
		{
			string		langFile = ExecutablePath + ".language";
			if (File.Exists(langFile))
			{
				try 
				{
					// Delette propertes file.
					File.Delete(langFile);
				} 
				catch 
				{
					// Do nothing.
				}
			}
		}


		/// <summary>
		/// Initiates a resource manager.
		/// </summary>
		static public void InitResourceHelper(string sPrefixResourceName)
		{
			// The first initialization wins; later calls with another prefix are ignored.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings",
					typeof(ResourceHelper).Assembly);
			}
		}
		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// Initiates a default resource manager.
		/// </summary>
		static public void InitResourceHelper()
		{
			if (m_resourceManager == null)
			{
				// Define an assembly with embedded resources.
				Assembly	currentAssembly = typeof(ResourceHelper).Assembly;
				int iPoint;
				string	prefixResourceName = string.Empty;
				foreach (string res in currentAssembly.GetManifestResourceNames())
				{
					// Resources containing .Properties.Resources. are skipped; the prefix is taken
					// from the first other resource name containing .Resources., the text before
					// it.
					if (res.IndexOf(".Properties.Resources.") != -1) continue;
					if ((iPoint = res.IndexOf(".Resources.")) != -1)
					{
						prefixResourceName = res.Substring(0, iPoint);
						break;
					}
				}
				// If no matching resource is found the manager stays null, so GetString cannot be
				// used until the one-argument overload is called.
				if (prefixResourceName.Length > 0) InitResourceHelper(prefixResourceName);
			}
		}
		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// Checks whether the resource manager is initialized.
		/// </summary>
		/// <returns>True if the resource manager is initialized, otherwise false.</returns>
		static public bool IsInitiated()
		{
			return m_resourceManager != null;
		}
		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// Extracts a bitmap from an embedded assembly.
		/// </summary>
		/// <param name="sBitmapName">The name of an embedded bitmap.</param>
		/// <returns>Instance of a bitmap.</returns>
		static public Bitmap GetBitmap(string sBitmapName)
		{
			Assembly	currentAssembly = typeof(ResourceHelper).Assembly;
			string		path = m_prefixResourceName + @".Resources.";
			return new Bitmap(currentAssembly.GetManifestResourceStream(path + sBitmapName));
		}
		/// <summary>
		/// Extracts a file from an embedded assembly.
		/// </summary>
		/// <param name="sResourceFile">The name of an embedded file.</param>
		/// <returns>Stream of the embedded file, otherwise NULL.</returns>
		static public Stream GetFile(string sResourceFile)
		{
			Assembly	currentAssembly = typeof(ResourceHelper).Assembly;
			string		path = m_prefixResourceName + @".Resources.";
			return currentAssembly.GetManifestResourceStream(path + sResourceFile);
		}
		/// <summary>
		/// Creates a file from an embedded assembly.
		/// </summary>
		/// <param name="sResourceFile">The name of an embedded file.</param>
		/// <param name="sFileName">The filename to create a file. </param>
		static public bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream	fileStrm = ResourceHelper.GetFile(sResourceFile);
				if (fileStrm == null) return false;
				byte[]	bytes = new byte[fileStrm.Length];

				// Quotes are stripped from the path before use.
				sFileName = sFileName.Replace("\"", "");

				string	sDirName = Path.GetDirectoryName(sFileName);
				if (sDirName != null && sDirName.Length > 0) Directory.CreateDirectory(sDirName);
				BinaryWriter bw = new BinaryWriter(new FileStream(sFileName, 
					FileMode.CreateNew, FileAccess.ReadWrite));
				fileStrm.Read(bytes, 0, (int) fileStrm.Length);
				bw.Write(bytes);
				bw.Flush();
				bw.Close();
				return true;
			}
			catch (Exception e)
			{
				e.ToString();
				return false;
			}
		}
		/// <summary>
		/// Extracts a cursor from an embedded assembly.
		/// </summary>
		/// <param name="sCursorName">The name of an embedded cursor.</param>
		/// <returns>Instance of a cursor.</returns>
		static public Cursor GetCursor(string sCursorName)
		{
			Assembly	currentAssembly = typeof(ResourceHelper).Assembly;
			string		path = m_prefixResourceName + @".Resources.";
			return new Cursor(currentAssembly.GetManifestResourceStream(path + sCursorName));
		}
		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// Extracts an icon from an embedded assembly.
		/// </summary>
		/// <param name="sIconName">The name of an embedded icon.</param>
		/// <returns>Instance of an icon.</returns>
		static public Icon GetIcon(string sIconName)
		{
			Assembly	currentAssembly = typeof(ResourceHelper).Assembly;
			string		path = m_prefixResourceName + @".Resources.";
			return new Icon(currentAssembly.GetManifestResourceStream(path + sIconName));
		}
		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// Extracts a string from an embedded assembly.
		/// </summary>
		/// <param name="sStringName">The name of an embedded string.</param>
		/// <returns>Instance of a string, otherwise NULL.</returns>
		static public string GetString(string sStringName)
		{
			return m_resourceManager.GetString(sStringName);
		}

		/// <summary>
		/// Gets executable file path.
		/// </summary>
		static private string ExecutablePath
		{
			get 
			{
				string fullPath = Process.GetCurrentProcess().MainModule.FileName;
				return fullPath;
			}
		}
	}
}
