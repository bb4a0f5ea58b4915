using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace LORVETEC.Data
{
	/// <summary>
	/// Resolves a ResourceManager over the assembly's embedded string tables. All members are
	/// static, so the first use of any of them runs the static constructor.
	/// </summary>
	internal class ResourceHelper
	{
		private static ResourceManager m_resourceManager = null;
		private static string m_prefixResourceName;
		
		/// <summary>
		/// Static constructor.
		/// Initialize the ressource with the default current culture
		/// </summary>
		static ResourceHelper()
		{
			// The language file sits next to the running process's main module, so its name
			// follows the host executable and not this assembly.
			string sDefaultLanguageFile = ExecutablePath + ".language";

			if (File.Exists(sDefaultLanguageFile))
			{
				try
				{
					TextReader oReader = new StreamReader(sDefaultLanguageFile,
						System.Text.Encoding.ASCII);
					string sLanguage = oReader.ReadLine(); //only one line to read
					// Expects a single "key=value" line such as "DefaultLanguage=es". A line
					// without '=' makes the index throw, and an empty file makes ReadLine return
					// null; the catch below absorbs both and the culture stays unchanged.
					sLanguage = sLanguage.Split('=')[1];

					if (sLanguage != null && sLanguage.Length > 0)
					{
						// Changes the UI culture only for the thread that first touches this
						// class, and it has to happen before the ResourceManager is created and
						// used.
						System.Threading.Thread.CurrentThread.CurrentUICulture =
							new System.Globalization.CultureInfo(sLanguage);
					}//~ if

					// Close is skipped when an exception is thrown above, so the reader is then
					// left open.
					oReader.Close();
					oReader = null;
				}//~ try
				catch
				{ //ignore & continue
				}
			}//~ id (File.Exists(sDefaultLanguageFile))

			// Runs even when the language file is missing or unreadable, so string lookups still
			// work with the default culture.
			InitResourceHelper();
		}


		/// <summary>
		/// Save to disk the CurrentUICulture to the file <TheAssembly/Executable>.language.
		/// The CurrentUICulture is serialized using the ISO 639-1 two-letter lowercase subcode.
		/// 
		/// An other way to serialize the current culture (cultureinfo) is to retrieve it using
		/// its LCID (int)cultureinfo.LCID.
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			// Writes to the same path that the static constructor reads, and the
			// "DefaultLanguage=" prefix matches the split on '=' done there.
			string sDefaultLanguageFile = ExecutablePath + ".language";

			System.Globalization.CultureInfo oCurrentCultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
			// save language of the current culture
			string sLanguage = oCurrentCultureInfo.TwoLetterISOLanguageName;

			try
			{
				// The second argument, false, overwrites any earlier language file.
				TextWriter twLanguage = new StreamWriter(sDefaultLanguageFile, false, System.Text.Encoding.ASCII);
				twLanguage.WriteLine("DefaultLanguage=" + sLanguage);
				twLanguage.Close();
				twLanguage = null;
			}//~ try
			catch
			{ //ignore & continue
			}
		}//~ Metodo.


		/// <summary>
		/// Remove the default language file. This is useful, in your uninstall process.
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			string sDefaultLanguageFile = ExecutablePath + ".language";
			if (File.Exists(sDefaultLanguageFile))
			{
				try
				{
					File.Delete(sDefaultLanguageFile);
				}//~ try
				catch
				{ //ignore & continue
				}
			}
		}


		/// <summary>
		/// ResourceManager initialization. This must be set once.
		/// </summary>
		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first call has any effect; later calls with another prefix are ignored,
			// because the manager is never reset.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				// For example, the prefix "Foo" loads the base name "Foo.Resources.Strings" from
				// this assembly.
				m_resourceManager = new System.Resources.ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(LORVETEC.Data.ResourceHelper).Assembly);
			}
		}


		public static void InitResourceHelper()
		{
			if (m_resourceManager == null)
			{
				System.Reflection.Assembly localAssembly = typeof(ResourceHelper).Assembly;
				int nIndex;
				string sAssemblyNameOnly = string.Empty;
				// iterate all resources
				foreach (string sAssemblyName in localAssembly.GetManifestResourceNames())
				{
					// Leaves out the designer resources, so their name can't be taken as the
					// prefix.
					if (sAssemblyName.IndexOf(".Properties.Resources.") == -1) // skip Properties.Resources.resx
					{
						nIndex = sAssemblyName.IndexOf(".Resources.");
						if (nIndex != -1)
						{
							// Takes the part of the first matching manifest name before
							// ".Resources.". For example, "Foo.Resources.Strings.resources" gives
							// "Foo". Enumeration order decides which match wins when several
							// exist.
							sAssemblyNameOnly = sAssemblyName.Substring(0, nIndex);
							break;
						}
					}
				}//~ foreach

				// When nothing matches, the manager stays null and GetString throws a
				// NullReferenceException.
				if (sAssemblyNameOnly.Length > 0)
				{
					// init resource helper
					InitResourceHelper(sAssemblyNameOnly);
				}
			}//~ if (m_resourceManager == null)
		}

		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}//~ Metodo.

		/// <summary>
		/// To get bitmaps, cursors, and icons, you have to add them in your project
		/// as embedded ressources.
		/// </summary>
		/// <param name="sBitmapName"></param>
		/// <returns></returns>
		public static Bitmap GetBitmap(string sBitmapName)
		{
			System.Reflection.Assembly localAssembly = typeof(ResourceHelper).Assembly;
			// Depends on m_prefixResourceName having been set by InitResourceHelper. If it is
			// still null, the name built here starts with ".Resources." and the stream comes back
			// null.
			string sAssemblyName = m_prefixResourceName + ".Resources.";

			return new Bitmap(localAssembly.GetManifestResourceStream(sAssemblyName + sBitmapName));
		}//~ Metodo.


		/// <summary>
		/// Get a given embedded resource file as Stream.
		/// </summary>
		/// <param name="sResourceFile"></param>
		/// <returns></returns>
		public static Stream GetFile(string sResourceFile)
		{
			System.Reflection.Assembly localAssembly = typeof(ResourceHelper).Assembly;
			string sAssemblyName = m_prefixResourceName + ".Resources.";

			return localAssembly.GetManifestResourceStream(sAssemblyName + sResourceFile);
		}//~ Metodo.


		/// <summary>
		/// Save the given embedded resource file to the given destination disk file.
		/// </summary>
		/// <param name="sResourceFile"></param>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream oSreamFromAssembly = GetFile(sResourceFile);

				// The whole resource is buffered in memory, so its length has to fit in an int.
				byte [] byteBuffer = new byte[oSreamFromAssembly.Length];
				sFileName = sFileName.Replace("\"", "");
				// CreateNew makes this fail when the target already exists; the catch turns that
				// failure into a false return.
				BinaryWriter oTargetFileStream = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, System.IO.FileAccess.ReadWrite));
				oSreamFromAssembly.Read(byteBuffer, 0, (int)oSreamFromAssembly.Length);
				oTargetFileStream.Write(byteBuffer);
				oTargetFileStream.Flush();
				oTargetFileStream.Close(); 
				return true;
			}//~ try
			catch (System.Exception oException)
			{
				string sError = oException.Message;
				return false;
			}//~ catch
		}//~ Metodo.


		/// <summary>
		/// Get an embedded cursor file as Cursor.
		/// </summary>
		/// <param name="sCursorName"></param>
		/// <returns></returns>
		public static Cursor GetCursor(string sCursorName)
		{
			System.Reflection.Assembly localAssembly = typeof(ResourceHelper).Assembly;
			string sAssemblyName = m_prefixResourceName + ".Resources.";

			return new Cursor(localAssembly.GetManifestResourceStream(sAssemblyName + sCursorName));
		}//~ Metodo.


		/// <summary>
		/// Get an embedded icon file as Icon.
		/// </summary>
		/// <param name="sIconName"></param>
		/// <returns></returns>
		public static Icon GetIcon(string sIconName)
		{
			System.Reflection.Assembly localAssembly = typeof(ResourceHelper).Assembly;
			string sAssemblyName = m_prefixResourceName + ".Resources.";

			return new Icon(localAssembly.GetManifestResourceStream(sAssemblyName + sIconName));
		}//~ Metodo.


		/// <summary>
		/// Return the string from string table that uses the ResourceManager.GetString method.
		/// </summary>
		/// <param name="sStringName"></param>
		/// <returns></returns>
		public static string GetString(string sStringName)
		{
			// Throws when initialisation found no string resource. A missing key returns null.
			return m_resourceManager.GetString(sStringName);
		}


		#region Utilities

		
		/// <summary>
		/// Get the current process path file name.
		/// </summary>
		private static string ExecutablePath
		{
			get
			{
				// Uses the main module of the hosting process, which can be a different executable
				// from this assembly.
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}


		#endregion Utilities

	}//~ class.
}//~ namespace.
