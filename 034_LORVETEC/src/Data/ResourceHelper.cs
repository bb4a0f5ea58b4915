/*
 * Serves strings, bitmaps, cursors, icons and raw files from the resources embedded in this
 * assembly, and keeps the chosen UI language in a side file next to the executable. The static
 * constructor first reads that side file to set the current thread's UI culture, then calls
 * InitResourceHelper, which looks through the manifest resource names for a ".Resources." segment
 * to find the prefix. Every lookup builds its name from that one static prefix. GetString also
 * needs the static ResourceManager, which is only created once a prefix has been found.
 * SerializeDefaultCulture writes the side file and UnreleaseDefaultCulture deletes it.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;

using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Data
{
	/// <summary>
	/// Summary description for ResourceHelper.
	/// </summary>
	internal class ResourceHelper
	{
		// Default language
		static ResourceHelper()
		{	
			// The language file is the full executable path with ".language" appended, e.g.
			// "C:\App\Tool.exe" gives "C:\App\Tool.exe.language".
			string sFileLanguage = ExecutablePath + ".language";
			if ( File.Exists(sFileLanguage) )
			{
				try
				{            
					TextReader Configs = new StreamReader(sFileLanguage, Encoding.ASCII);
					string sDefaultLanguage = Configs.ReadLine();
					// Only the first line is read, and the text after the first '=' is the culture
					// name, so "DefaultLanguage=es" yields "es". A line without '=' makes index
					// [1] throw, the empty catch absorbs it, and the culture stays as it was.
					sDefaultLanguage = sDefaultLanguage.Split(new char[] { '=' })[1];
					if ( sDefaultLanguage != null && sDefaultLanguage.Length > 0 )
					{
						// Only the current thread's UI culture changes. ResourceManager.GetString
						// without a culture argument reads it at each lookup, so strings on this
						// thread come from the matching satellite resources.
						System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(sDefaultLanguage);
					}
					Configs.Close();
					Configs = null;
				}
				catch {}
			}

			// Runs after the culture step, once per application domain, and tries automatic prefix
			// discovery.
			InitResourceHelper();
		}

		#region StaticFunctions

		/// <summary>
		///  Serialize Culture - Default Language Traducction
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			string sFileLanguage = ExecutablePath + ".language";
			
			CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is stored, so a culture such as "es-AR" is saved as
			// "es" and is restored as the neutral culture on the next start.
			string sDefaultLanguage = ci.TwoLetterISOLanguageName;

			try
			{            
				// Passing false overwrites any existing file. Any write failure is swallowed
				// without notice.
				TextWriter Configs = new StreamWriter(sFileLanguage, false, Encoding.ASCII);
				Configs.WriteLine("DefaultLanguage=" + sDefaultLanguage);
				Configs.Close();
				Configs = null;
			}
			catch {}
		}

		/// <summary>
		/// UnreleaseDefaultCulture
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			string sFileLanguage = ExecutablePath + ".language";
			if ( File.Exists(sFileLanguage) )
			{
				try
				{
					// Once the file is gone, the next start leaves the UI culture at the system
					// default.
					File.Delete(sFileLanguage);
				}
				catch {}
			}
		}

		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// The first successful call wins. Later calls, even with another prefix, are ignored
			// because the manager already exists.
			if ( m_resourceManager == null )
			{
				m_prefixResourceName = sPrefixResourceName;
				// The string table's base name is the prefix plus ".Resources.Strings", e.g.
				// prefix "LORVETEC" gives "LORVETEC.Resources.Strings".
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}

		public static void InitResourceHelper()
		{
			if ( m_resourceManager == null )
			{
				Assembly thisExe;
				thisExe = typeof(ResourceHelper).Assembly;

				// Search Embeded Resources Folder = SourceDefaultNamespace + "Resources"
				int idx;
				string sPrefixResourcesName = string.Empty;
				string [] fileEntries = thisExe.GetManifestResourceNames();
				foreach(string file in fileEntries)
				{
					// Names containing ".Properties.Resources." are skipped, so the
					// project-properties resources are never taken as the resource folder.
					if ( file.IndexOf(".Properties.Resources.") == -1 )
					{
						if ( (idx = file.IndexOf(".Resources.")) != -1 )
						{
							// The prefix is everything before ".Resources." in the first matching
							// name, e.g. "LORVETEC.Resources.Strings.resources" gives "LORVETEC".
							sPrefixResourcesName = file.Substring(0, idx);
							break;
						}
					}
				}

				// If no name matches, the manager stays null and IsInitiated returns false until
				// the overload with an explicit prefix is called.
				if ( sPrefixResourcesName.Length > 0 )
				{
					InitResourceHelper(sPrefixResourcesName);
				}
			}
		}

		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}

		/// <summary>
		/// Returns a ResourceBitmap
		/// </summary>
		/// <param name="sBitmapName">Resource Bitmap Name</param>
		/// <returns>Bitmap</returns>
		public static Bitmap GetBitmap(string sBitmapName)
		{
			Assembly thisExe;
			thisExe = typeof(ResourceHelper).Assembly;

			// If no resource has this name, GetManifestResourceStream returns null and the Bitmap
			// constructor throws. GetCursor and GetIcon build their names the same way.
			string sStreamName = m_prefixResourceName + ".Resources." + sBitmapName;
			return new Bitmap(thisExe.GetManifestResourceStream(sStreamName));
		}

		/// <summary>
		/// Returns a file embeded
		/// </summary>
		/// <param name="sResourceFile">Resource File Name</param>
		/// <returns>Stream</returns>
		public static Stream GetFile(string sResourceFile)
		{
			Assembly thisExe;
			thisExe = typeof(ResourceHelper).Assembly;

			string sStreamName = m_prefixResourceName + ".Resources." + sResourceFile;
			return thisExe.GetManifestResourceStream(sStreamName);

		}

		/// <summary>
		/// Saves a file embeded
		/// </summary>
		/// <param name="sResourceFile">Resource File Name</param>
		/// <param name="sFileName">File Name to save</param>
		/// <returns>If the file was successfully saved</returns>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				// Copies the whole embedded resource into a new file. FileMode.CreateNew makes the
				// call fail if the target already exists, and any exception, including a missing
				// resource, yields false.
				Stream s = GetFile(sResourceFile);
				byte [] b = new byte[s.Length];
				// Quotes are stripped, so a target path passed wrapped in quotes still works.
				sFileName = sFileName.Replace("\"", "");
				BinaryWriter  w = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				s.Read(b, 0, (int)s.Length);
				w.Write(b);
				w.Flush();
				w.Close();
				return true;
			}
			catch(Exception e)
			{
				string Msg = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Returns a cursor embeded
		/// </summary>
		/// <param name="sCursorName">Resource Cursor Name</param>
		/// <returns>Cursor</returns>
		public static Cursor GetCursor(string sCursorName)
		{
			Assembly thisExe;
			thisExe = typeof(ResourceHelper).Assembly;

			string sStreamName = m_prefixResourceName + ".Resources." + sCursorName;
			return new Cursor(thisExe.GetManifestResourceStream(sStreamName));
		}

		/// <summary>
		/// Returns an icon embeded
		/// </summary>
		/// <param name="sIconName">Resource Icon Name</param>
		/// <returns>Icon</returns>
		public static Icon GetIcon(string sIconName)
		{
			Assembly thisExe;
			thisExe = typeof(ResourceHelper).Assembly;
			string sStreamName = m_prefixResourceName + ".Resources." + sIconName;
			return new Icon(thisExe.GetManifestResourceStream(sStreamName));
		}

		/// <summary>
		/// A key missing from the resources gives null.
		/// </summary>
		public static string GetString(string sStringName)
		{
			// Return string from resource bundles
			return m_resourceManager.GetString(sStringName);
		}
		#endregion

		#region Object and data members
		private static string ExecutablePath
		{
			get
			{
				// This is the path of the running process's main module, so the language file sits
				// beside the host executable.
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}

		private static ResourceManager m_resourceManager;
		private static String m_prefixResourceName;
		#endregion
	}
}
