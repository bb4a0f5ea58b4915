/*
 * Loads localized strings and embedded files (bitmaps, cursors, icons, raw streams) from the
 * assembly holding this class, and keeps a chosen UI culture in a text file next to the
 * executable. The static constructor applies the stored culture, then looks for the resource
 * prefix, so both happen before any other member runs. SerializeDefaultCulture writes the file in
 * the form the constructor reads back, and UnreleaseDefaultCulture deletes it. Every lookup shares
 * the prefix and string manager that InitResourceHelper sets once.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;

namespace LORVETEC.Data
{
	//==========================================================================================
	internal class ResourceHelper
	{
		//-------------------------------------------------------------------
		static ResourceHelper ()
		{
			//------------------------------------------------ Setting cultural preferences
			string sLangFile = ExecutablePath + ".language";
			// The file is named after the full executable path including its extension, so app.exe
			// gives app.exe.language; with no file, the thread keeps its current UI culture.
			if (System.IO.File.Exists(sLangFile))
			{
				try 
				{
					// create a reader and open the file
					TextReader tr = new StreamReader(sLangFile, System.Text.Encoding.ASCII);
					{
						string sLine = tr.ReadLine();
						// Only the first line is read, and the culture name is the text after its
						// first '=': 'DefaultLanguage=es' yields 'es'. A line with no '=' or an
						// empty file makes this throw, and the empty catch then leaves the culture
						// unchanged.
						string sDefLang = sLine.Split(new char[]{'='})[1];
						if (sDefLang != null && sDefLang.Length > 0)
						{
							Thread.CurrentThread.CurrentUICulture = new CultureInfo(sDefLang);
						}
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

		//-------------------------------------------------------------------
		public static void SerializeDefaultCulture()
		{
			String sLangFile = ExecutablePath + ".language";

			CultureInfo oCulture = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language code is kept, so a culture such as es-ES is stored as
			// 'es' and read back as the neutral culture.
			String sDefaultLanguage = oCulture.TwoLetterISOLanguageName;
			try
			{

				// create writer & open file
				TextWriter tr = new StreamWriter(sLangFile, false, System.Text.Encoding.ASCII);
				{
					tr.WriteLine("DefaultLanguage=" + sDefaultLanguage);

				}	
				// close the writer
				tr.Close();
				tr = null;
				
			}
			catch
			{
			}
		}
	
		//-------------------------------------------------------------------
		public static void UnreleaseDefaultCulture()
		{
			String sLangFile = ExecutablePath + ".language";

			// Si exite el fichero .language lo elimino
			if (System.IO.File.Exists(sLangFile))
			{
				try 
				{
					// delete the culture file
					System.IO.File.Delete(sLangFile);
				}
				catch
				{
				}
			}

		}

		//-------------------------------------------------------------------
		public static void InitResourceHelper (string sPrefixResourceName)
		{
			// Only the first successful call sets the prefix; later calls with another prefix are
			// ignored.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager (m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);

			}
		}

		//-------------------------------------------------------------------
		public static void InitResourceHelper ()
		{
			if (m_resourceManager == null)
			{
				Assembly oAssembly = typeof(ResourceHelper).Assembly;
				int nPos;
				String sPrefixResourceName = String.Empty;
				foreach (String sResName in oAssembly.GetManifestResourceNames())
				{
					// Names containing '.Properties.Resources.' are skipped, and the first other
					// name containing '.Resources.' gives the prefix as the text before it:
					// 'LORVETEC.Resources.Strings.resources' gives 'LORVETEC'.
					if (sResName.IndexOf(".Properties.Resources.") == -1)
					{
						if ((nPos = sResName.IndexOf(".Resources.")) != -1)
						{
							sPrefixResourceName = sResName.Substring(0, nPos);
							break;
						}
					}
				}
				// If no name matches, the manager stays null and IsInitiated stays false;
				// GetString needs it to be true.
				if (sPrefixResourceName.Length > 0) InitResourceHelper(sPrefixResourceName);
			}
		}

		public static bool IsInitiated ()
		{
			return (m_resourceManager != null);
		}

		//-------------------------------------------------------------------
		public static Bitmap GetBitmap (String sBitmapName)
		{
			Assembly assembly = typeof(ResourceHelper).Assembly;
			// All the embedded-file getters build names from this same prefix, so they need
			// InitResourceHelper to have found one.
			String sBitmapResource = m_prefixResourceName + ".Resources." + sBitmapName;
			return new Bitmap(assembly.GetManifestResourceStream(sBitmapResource));
		}

		//-------------------------------------------------------------------
		public static Stream GetFile (String sResourceFile)
		{
			Assembly assembly = typeof(ResourceHelper).Assembly;
			String sResFileResource = m_prefixResourceName + ".Resources." + sResourceFile;
			return assembly.GetManifestResourceStream(sResFileResource);
		}

		//-------------------------------------------------------------------
		public static bool SaveFile (String sResourceFile, String sFileName)
		{
			try
			{
				Stream oFileDump = GetFile (sResourceFile);
				// The length is read before the target file is created, so a missing resource
				// fails here and no empty file is left behind.
				byte[] bytesBinFile  = new byte[oFileDump.Length];

				sFileName = sFileName.Replace("\"", "");
				// CreateNew throws if the file already exists, so an existing file is never
				// overwritten and the method returns false.
				BinaryWriter bw = new BinaryWriter(new FileStream(sFileName,FileMode.CreateNew,FileAccess.ReadWrite));
				oFileDump.Read(bytesBinFile,0,(int)oFileDump.Length);
				bw.Write(bytesBinFile);
				bw.Flush();
				bw.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		//-------------------------------------------------------------------
		public static System.Windows.Forms.Cursor GetCursor (String sCursorName)
		{
			Assembly assembly = typeof(ResourceHelper).Assembly;
			String sCursorResource = m_prefixResourceName + ".Resources." + sCursorName;
			return new System.Windows.Forms.Cursor(assembly.GetManifestResourceStream(sCursorResource));
		}

		//-------------------------------------------------------------------
		public static System.Drawing.Icon GetIcon (String sIconName)
		{
			Assembly assembly = typeof(ResourceHelper).Assembly;
			String sIconResource = m_prefixResourceName + ".Resources." + sIconName;
			return new System.Drawing.Icon(assembly.GetManifestResourceStream(sIconResource));
		}

		//-------------------------------------------------------------------
		public static String GetString (String sStringName)
		{

			// The lookup uses the calling thread's current UI culture.
			return m_resourceManager.GetString(sStringName);
		}

		//-------------------------------------------------------------------
		private static string ExecutablePath
		{
			get
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}
		
		private static ResourceManager m_resourceManager;
		private static String m_prefixResourceName;

	}
	//==========================================================================================
}
