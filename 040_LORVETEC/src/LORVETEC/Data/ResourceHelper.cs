/*
 * Sets the thread's UI culture from a "<executable path>.language" file and finds the embedded
 * strings resource, then serves strings, bitmaps, icons, cursors and raw streams from this
 * assembly. The static constructor runs first: it restores the culture, then calls the
 * parameterless InitResourceHelper. That method finds a name prefix among the manifest resources
 * and creates the shared ResourceManager. Every embedded-file getter builds its name as that
 * prefix + ".Resources." + file name. SerializeDefaultCulture writes the file that the constructor
 * reads, and UnreleaseDefaultCulture deletes it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using System.Resources;
using System.Globalization;
using System.Threading;

namespace LORVETEC.Data
{
	internal class ResourceHelper
	{
		private static ResourceManager m_resourceManager = null;
		private static string m_prefixResourceName;

		//---------------------------------------------------------------
		// CONSTRUCTORS
		//---------------------------------------------------------------
		static ResourceHelper()
		{
			// Restore previous current ui culture.
			string pathLConfigFile = ExecutablePath + ".language";
			if (File.Exists(pathLConfigFile))
			{
				try
				{
					TextReader tw = new StreamReader(pathLConfigFile, System.Text.Encoding.ASCII);
					string strLang = tw.ReadLine();
					// Keeps the text after the first '=', so "DefaultLanguage=fr" (the form
					// SerializeDefaultCulture writes) gives "fr"; a line without '=' throws here,
					// the catch swallows it and the culture stays unchanged.
					strLang = strLang.Split(new char[] { '=' })[1];
					if (strLang != null && strLang.Length > 0)
					{
						// Only the thread that first touches this class gets this culture, because
						// a static constructor runs once on that thread.
						System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLang);
					}
					tw.Close();
					tw = null;
				}
				catch (Exception ex) { }
			}
			// Runs whether or not a language file exists, so the resource manager is resolved the
			// first time the class is used.
			InitResourceHelper();
		}

		public static void SerializeDefaultCulture()
		{
			// Save current ui culture.
			string pathLConfigFile = ExecutablePath + ".language";
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is kept, so a culture such as fr-CA is stored as "fr"
			// and comes back as the neutral culture.
			string strDefaultLang = culture.TwoLetterISOLanguageName;
			try
			{
				// Passing false overwrites any earlier file.
				TextWriter tw = new StreamWriter(pathLConfigFile, false, System.Text.Encoding.ASCII);
				tw.WriteLine("DefaultLanguage=" + strDefaultLang);
				tw.Close();
				tw = null;
			}
			catch (Exception ex) { }
		}

		/// <summary>
		/// With the file gone, the next start keeps the system's UI culture.
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			// Restore previous current ui culture.
			string pathLConfigFile = ExecutablePath + ".language";
			if (File.Exists(pathLConfigFile))
			{
				try { File.Delete(pathLConfigFile); }
				catch (Exception ex) { }
			}
		}

		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// The first successful call wins; a later call with another prefix changes nothing.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				// A prefix "LORVETEC" gives the base name "LORVETEC.Resources.Strings", looked up
				// in this assembly.
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}

		public static void InitResourceHelper()
		{
			if (m_resourceManager == null)
			{
				Assembly a = typeof(ResourceHelper).Assembly;
				int iResourceIndex;
				string sLabelsResource = string.Empty;
				// Takes the first name, in manifest order, that contains ".Resources." but not
				// ".Properties.Resources."; "LORVETEC.Resources.Strings.resources" yields the
				// prefix "LORVETEC".
				foreach (string sRes in a.GetManifestResourceNames())
				{
					// Found a resource
					if (sRes.IndexOf(".Properties.Resources.") == -1)
					{
						if ((iResourceIndex = sRes.IndexOf(".Resources.")) != -1)
						{
							sLabelsResource = sRes.Substring(0, iResourceIndex);
							break;
						}
					}
				}
				// If no name matches, the manager stays null, IsInitiated returns false, and
				// GetString throws NullReferenceException.
				if (sLabelsResource.Length > 0)
					InitResourceHelper(sLabelsResource);
			}
		}

		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}

		// Returns an embedded bitmap as sBitmapName string parameter
		public static Bitmap GetBitmap(string sBitmapName)
		{
			Assembly ass = typeof(ResourceHelper).Assembly;
			// A null prefix concatenates as empty, so "Logo.png" would be looked up as
			// ".Resources.Logo.png".
			string name = m_prefixResourceName + ".Resources.";
			return new Bitmap(ass.GetManifestResourceStream(name + sBitmapName));
		}

		// Returns an embedded file as sResourceFile string parameter
		public static Stream GetFile(string sResourceFile)
		{
			Assembly ass = typeof(ResourceHelper).Assembly;
			string name = m_prefixResourceName + ".Resources.";
			return ass.GetManifestResourceStream(name + sResourceFile);
		}

		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream mstream = GetFile(sResourceFile);
				byte[] byteData = new byte[mstream.Length];
				// Quotes are stripped so a quoted path can be passed; FileMode.CreateNew makes the
				// call fail and return false when the target already exists.
				sFileName = sFileName.Replace("\"", "");
				BinaryWriter bw = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				mstream.Read(byteData, 0, (int)mstream.Length);
				bw.Write(byteData);
				bw.Flush();
				bw.Close();
				return true;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
				return false;
			}
		}

		// Returns an embedded cursor as sCursorName string parameter
		public static Cursor GetCursor(string sCursorName)
		{
			Assembly ass = typeof(ResourceHelper).Assembly;
			string name = m_prefixResourceName + ".Resources.";
			return new Cursor(ass.GetManifestResourceStream(name + sCursorName));
		}

		// Returns an embedded icon as sIconName string parameter
		public static Icon GetIcon(string sIconName)
		{
			Assembly ass = typeof(ResourceHelper).Assembly;
			string name = m_prefixResourceName + ".Resources.";
			return new Icon(ass.GetManifestResourceStream(name + sIconName));
		}

		// Returns an embedded string value as sStringName string parameter
		public static string GetString(string sStringName)
		{
			return m_resourceManager.GetString(sStringName);
		}

		private static string ExecutablePath
		{
			get
			{
				// The path of the process's main module, so the language file sits beside the
				// running executable.
				return Process.GetCurrentProcess().MainModule.FileName;
			}
		}
	}
}
