/*
 * Locates and loads this assembly's embedded resources. It provides a ResourceManager for
 * localized strings, and it turns raw manifest streams into bitmaps, cursors, icons or files on
 * disk. The static constructor first applies a UI culture saved in a '.language' file beside the
 * executable. It then tries to find a resource prefix on its own. The prefix and the manager are
 * shared static state that is set once, because later initialization calls are ignored while a
 * manager exists. SerializeDefaultCulture writes that culture file for the next start, and
 * UnreleaseDefaultCulture deletes it.
 */
using System;
using System.Resources;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

namespace LORVETEC.Data
{
	/// <summary>
	/// Summary description for ResourceHelper.
	/// </summary>
	internal class ResourceHelper
	{
		/// <summary>
		/// Set by the first InitResourceHelper call that finds a prefix, and never replaced after
		/// that; GetString needs it to be non-null.
		/// </summary>
		private static ResourceManager m_resourceManager;
		/// <summary>
		/// Prefix used for every manifest resource lookup; while unset it concatenates as an empty
		/// string, so lookups go to names starting with '.Resources.'.
		/// </summary>
		private static string m_prefixResourceName;

		static ResourceHelper()
		{

			// Trate of reading the culture stored in a file with the same name as the executable but
			// with extension .language
			string sFileName = ExecutablePath + ".language";

			if (File.Exists(sFileName))
			{
				try
				{
					TextReader oTextReader = new StreamReader(sFileName,System.Text.Encoding.ASCII);
					// Takes the text after the first '=' of the first line, so
					// 'DefaultLanguage=es' gives 'es'; an empty file or a line without '=' throws,
					// and the catch below leaves the culture unchanged.
					string sCultureName = oTextReader.ReadLine().Split(new char[]{'='})[1];
					if (sCultureName!=null && sCultureName.Length > 0)
						System.Threading.Thread.CurrentThread.CurrentUICulture=new System.Globalization.CultureInfo(sCultureName);
					oTextReader.Close();
					oTextReader = null;
				}
				catch
				{
				}
			}
								
			// This call sets m_resourceManager whenever a prefix is found, so a later
			// InitResourceHelper(prefix) call only takes effect when this discovery found nothing.
			InitResourceHelper();
		}

		//Serialize the default culture to a file with the same name as the executable but with extension .language
		public static void SerializeDefaultCulture()
		{
			string sFileName = ExecutablePath + ".language";
			
			System.Globalization.CultureInfo oCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is stored, so a culture such as 'es-MX' is saved as
			// 'es' and restored as the neutral culture.
			string sLanguage = oCulture.TwoLetterISOLanguageName;
			try
			{
				// Passing false overwrites any existing file; write errors are swallowed.
				TextWriter oTextWriter = new StreamWriter(sFileName,false,System.Text.Encoding.ASCII);
				oTextWriter.WriteLine("DefaultLanguage=" + sLanguage);
				oTextWriter.Close();
				oTextWriter = null;
			}
			catch
			{
			}
		}

		//Remove the default culture file
		public static void UnreleaseDefaultCulture()
		{
			string sFileName = ExecutablePath + ".language";

			if (File.Exists(sFileName))
			{
				try
				{
					File.Delete(sFileName);
				}
				catch
				{
				}
			}
		}


		//Inits the resource manager from the given prefix resource name
		public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first call wins: once a manager exists, a prefix passed later is ignored
			// and m_prefixResourceName keeps its earlier value.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;

				// For the prefix 'A.B' the base name becomes 'A.B.Resources.Strings', read from
				// this assembly.
				m_resourceManager = new ResourceManager(m_prefixResourceName+ ".Resources.Strings", typeof(LORVETEC.Data.ResourceHelper).Assembly);
			}
		}


		//Inits the resource manager automaticaly from the first Resource.Files found 
		public static void InitResourceHelper()
		{
			if (m_resourceManager == null)
			{
				Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
				int  iIndex;
				string sPrefixResourceName=string.Empty;

				foreach(string sManifestResourceName in assembly.GetManifestResourceNames())
				{
					// Skips names containing '.Properties.Resources.' so the project's default
					// resource file is never used as the prefix source.
					if (sManifestResourceName.IndexOf(".Properties.Resources.") != -1)
						continue;

					if ((iIndex = sManifestResourceName.IndexOf(".Resources.")) != -1)
					{
						// Keeps everything before the first '.Resources.', so
						// 'A.B.Resources.logo.bmp' gives 'A.B', and stops at the first match in
						// the order the assembly lists its names.
						sPrefixResourceName = sManifestResourceName.Substring(0,iIndex);
						break;
					}
				}

				// If no name matched, the manager stays null and IsInitiated returns false.
				if (sPrefixResourceName.Length > 0)
					InitResourceHelper(sPrefixResourceName);
		
			}
		}

		public static bool IsInitiated()
		{
			return(m_resourceManager!=null);
		}

		public static Bitmap GetBitmap(string sBitmapName)
		{
			Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
			string sResourceLocation = m_prefixResourceName + ".Resources.";
			return new Bitmap(assembly.GetManifestResourceStream(sResourceLocation + sBitmapName));
		}

		public static Stream GetFile(string sResourceFile)
		{
			Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
			string sResourceLocation = m_prefixResourceName + ".Resources.";
			return assembly.GetManifestResourceStream(sResourceLocation + sResourceFile);
		}

		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream resourceStream = ResourceHelper.GetFile(sResourceFile);

				// Check if the file exists, if so and no overwrite is permitted
				// return FALSE
				byte[] b = new byte[resourceStream.Length];
				//Patch to manage parameters in case they include double quotes as in: "C:\Program Files\MyFolder\myfile.txt"
				sFileName = sFileName.Replace("\"","");
				// Quotes are removed first so quoted paths parse; a bare file name has an empty
				// directory part and is written to the current directory.
				if (System.IO.Path.GetDirectoryName(sFileName).Length > 0)
					Directory.CreateDirectory(System.IO.Path.GetDirectoryName(sFileName));
				// CreateNew throws if the target already exists, which lands in the catch and
				// returns false, so existing files are never overwritten.
				BinaryWriter w = new BinaryWriter(new FileStream(sFileName,FileMode.CreateNew,FileAccess.ReadWrite));               
				resourceStream.Read(b,0,(int)resourceStream.Length);
				w.Write(b);
				w.Flush();
				w.Close();
				return true;
			}
			catch (Exception ex)
			{
				string s= ex.Message;
				// Any failure, including a missing resource that yields a null stream, returns
				// false instead of throwing.
				return false;
			}
		}

		public static Cursor GetCursor(string sCursorName)
		{
			Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
			string sResourceLocation = m_prefixResourceName + ".Resources.";
			return new Cursor(assembly.GetManifestResourceStream(sResourceLocation + sCursorName));
		}

		public static Icon GetIcon(string sIconName)
		{
			Assembly assembly = typeof(LORVETEC.Data.ResourceHelper).Assembly;
			
			string sResourceLocation = m_prefixResourceName + ".Resources.";
			return new Icon(assembly.GetManifestResourceStream(sResourceLocation + sIconName));
		}
		public static string GetString(string sStringName)
		{
			// Returns the string for the current UI culture; before any initialization the manager
			// is null and this call throws.
			return  m_resourceManager.GetString(sStringName);
		}

		private  static string ExecutablePath
		{
			// Full path of the running process's main module, so the culture file is named like
			// 'App.exe.language' and sits beside it.
			get { return Process.GetCurrentProcess().MainModule.FileName; }
		}
	}
}
