/*
 * Loads localized strings and embedded resources (bitmaps, cursors, icons, raw files) from the
 * assembly that holds this class, and keeps a chosen UI language in a text file beside the running
 * executable. The static constructor first reads that file and sets the current thread's UI
 * culture, then finds the resource name prefix and creates the shared ResourceManager. After that,
 * later calls to InitResourceHelper do nothing. Each getter builds its name as prefix +
 * ".Resources." + name, so it depends on that prefix being set first.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.IO;

namespace LORVETEC.Data
{
	internal class ResourceHelper
	{
		private static ResourceManager m_resourceManager;
		private static string m_prefixResourceName = null;

		private static string ExecutablePath
		{
			get
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}

		static ResourceHelper()
		{
			// The language file is the executable's full path with ".language" appended, for
			// example "C:\app\Tool.exe.language". SerializeDefaultCulture writes this file and
			// UnreleaseDefaultCulture deletes it.
			string esDefaultCulture = ExecutablePath + ".language";
			if(File.Exists(esDefaultCulture))
			{
				try
				{
					TextReader tr = new StreamReader(esDefaultCulture, System.Text.Encoding.ASCII);
					string sCulture = tr.ReadLine();
					// Expects a first line such as "DefaultLanguage=fr", where the text after the
					// first '=' becomes the culture name "fr". A line without '=' throws, and the
					// empty catch leaves the culture unchanged.
					sCulture = sCulture.Split('=')[1];
					if(sCulture != null && sCulture.Length > 0)
					{
						CultureInfo newCulture = new CultureInfo(sCulture);
						// Only the thread that runs the static constructor gets this culture.
						Thread.CurrentThread.CurrentUICulture = newCulture;
					}

					tr.Close();
					tr = null;
				}
				catch
				{
				}
			}
			InitResourceHelper();
		}

		public static void SerializeDefaultCulture()
		{
			string esDefaultCulture = ExecutablePath + ".language";
			CultureInfo oDfltC = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is stored, so "en-GB" is saved as "en" and read back
			// later as the neutral culture "en".
			string sDefaultCulture = oDfltC.TwoLetterISOLanguageName;
			try
			{
				TextWriter tw = new StreamWriter(esDefaultCulture, false, System.Text.Encoding.ASCII);
				tw.WriteLine("DefaultLanguage=" + sDefaultCulture);
				tw.Close();
				tw = null;
			}
			catch
			{
			}
		}

		public static void UnreleaseDefaultCulture()
		{
			string esDefaultCulture = ExecutablePath + ".language";
			if(File.Exists(esDefaultCulture))
			{
				try
				{
					File.Delete(esDefaultCulture);
				}
				catch
				{
				}
			}
		}

		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first call takes effect, and any prefix passed in later calls is ignored.
			if(m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings",typeof(ResourceHelper).Assembly);
			}
		}

		public static void InitResourceHelper()
		{
			if(m_resourceManager == null)
			{
				System.Reflection.Assembly myDllAssembly = typeof(ResourceHelper).Assembly;
				string sPrefixResName = String.Empty;
				foreach(string sResourcesName in myDllAssembly.GetManifestResourceNames())
				{
					// Skips names that contain ".Properties.Resources." and takes the prefix from
					// the first other name that contains ".Resources.". For example,
					// "A.B.Resources.Strings.resources" gives the prefix "A.B".
					if(sResourcesName.IndexOf(".Properties.Resources.") != -1)
						continue;
					int iIndex = sResourcesName.IndexOf(".Resources.");
					if(iIndex != -1)
					{
						sPrefixResName = sResourcesName.Substring(0,iIndex);
						break;
					}
				}
				// If no name matches, the manager stays null and IsInitiated returns false.
				if(sPrefixResName.Length > 0)
				{
					InitResourceHelper(sPrefixResName);
				}
			}
		}

		public static bool IsInitiated ()
		{
			return (m_resourceManager != null);
		}

		public static Bitmap GetBitmap(string sBitmapName)
		{
			System.Reflection.Assembly myDllAssembly = typeof(ResourceHelper).Assembly;
			string resourcesName = m_prefixResourceName + ".Resources.";
			return new Bitmap(myDllAssembly.GetManifestResourceStream(resourcesName + sBitmapName));
		}

		public static Stream GetFile(string sResourceFile)
		{
			System.Reflection.Assembly myDllAssembly = typeof(ResourceHelper).Assembly;
			string resourcesName = m_prefixResourceName + ".Resources.";
			return myDllAssembly.GetManifestResourceStream(resourcesName + sResourceFile);
		}

		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream file = GetFile(sResourceFile);
				Byte[] data = new byte[file.Length];
				// Quotes are stripped from the target path and missing folders are created.
				// FileMode.CreateNew makes the write throw if the file already exists, so the
				// method returns false.
				sFileName = sFileName.Replace("\"","");
				if (!string.IsNullOrEmpty(Path.GetDirectoryName(sFileName)))
					Directory.CreateDirectory(Path.GetDirectoryName(sFileName));
				BinaryWriter bw = new BinaryWriter(new FileStream(sFileName,FileMode.CreateNew,FileAccess.ReadWrite));
				file.Read(data,0,(int)file.Length);
				bw.Write(data);
				bw.Flush();
				bw.Close();
				return true;
			}
			catch(Exception ex)
			{
				string sMessage = ex.Message;
				return false;
			}
		}

		public static System.Windows.Forms.Cursor GetCursor(string sCursorName)
		{
			System.Reflection.Assembly myDllAssembly = typeof(ResourceHelper).Assembly;
			string resourcesName = m_prefixResourceName + ".Resources.";
			return new System.Windows.Forms.Cursor(myDllAssembly.GetManifestResourceStream(resourcesName + sCursorName));
		}

		public static Icon GetIcon(string sIconName)
		{
			System.Reflection.Assembly myDllAssembly = typeof(ResourceHelper).Assembly;
			string resourcesName = m_prefixResourceName + ".Resources.";
			return new Icon(myDllAssembly.GetManifestResourceStream(resourcesName + sIconName));
		}

		public static string GetString(string sStringName)
		{
			// ResourceManager looks the name up for the current thread's UI culture and falls back
			// to the neutral resources.
			return m_resourceManager.GetString(sStringName);
		}
	}
}
