using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Threading;

namespace LORVETEC.Data
{

	/// <summary>
	/// Résumé de ResourceHelper.
	/// </summary>
	internal class ResourceHelper
	{

		private static		ResourceManager		m_resourceManager;
        private static      string              m_prefixResourceName;

		static string ExecutablePath 
		{
			get
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}

		/// <summary>
		/// Runs once, before the first use: it applies the saved UI culture before the resource
		/// manager is created, so strings load in that language.
		/// </summary>
		static ResourceHelper()
		{
			// Load the language module
			// define a file with the default language by adding the
			// following line to your executable :
			// DefaultLanguage=xx-XX
			string languageModule = ExecutablePath + ".language";
            			
			if (File.Exists(languageModule)) 
			{
				try 
				{
					
					TextReader readLangage = new StreamReader(languageModule, System.Text.Encoding.ASCII);
					string lineText = readLangage.ReadLine();
					// Only the first line is read, and the value after the first '='; a line
					// without '=' throws, and the catch leaves the culture unchanged.
					lineText = lineText.Split('=')[1];
					if (lineText != null && lineText.Length > 0) {
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(lineText);
					}
					readLangage.Close();
					readLangage = null;
				}
				catch {}
			}
            
			ResourceHelper.InitResourceHelper();
		}

		/// <summary>
		/// serialize el default culture.
		/// </summary>
		public static void SerializeDefaultCulture () 
		{
			// Save the language module
			// define a file with the default language by adding the
			// following line to your executable :
			// DefaultLanguage=xx-XX for this exe
			string languageModule = ExecutablePath + ".language";

			CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is saved, so a region such as fr-CA is read back as fr.
			String currentLanguage = ci.TwoLetterISOLanguageName;

			try 
			{
				TextWriter writeLangage = new StreamWriter(languageModule, false, System.Text.Encoding.ASCII);
				writeLangage.WriteLine("DefaultLanguage="+currentLanguage);
				writeLangage.Close();
				writeLangage = null;
            
			}
			catch {}
		}
		/// <summary>
		/// Specify default language of your appication for the user
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			// Delete the language module of this exe
			string languageModule = ExecutablePath + ".language";

			if (File.Exists(languageModule)) 
			{
				try
				{
					File.Delete(languageModule);
				}
				catch {}
			}
		}

		/// <summary>
		/// Initialisation du ResourceManager
		/// </summary>
        public static void InitResourceHelper(string sPrefixResourceName)
		{
			// Only the first call takes effect; later prefixes are ignored, so whichever caller
			// initialises first fixes the resource set for the whole assembly.
			if (m_resourceManager == null) 
            {
                m_prefixResourceName = sPrefixResourceName;
                m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}

        public static void InitResourceHelper()
        {
            if (m_resourceManager == null)
            {
                Assembly thisExe = typeof(ResourceHelper).Assembly;
                int iPrefixIndex;
                string sPrefix = string.Empty;
                String[] s = thisExe.GetManifestResourceNames();
                foreach (String sZ in s)
                {
                    // Skips the designer-generated Properties resources so that the prefix comes
                    // from a custom Resources folder.
                    if (sZ.IndexOf(".Properties.Resources.") != -1) continue;
                    if ((iPrefixIndex = sZ.IndexOf(".Resources.")) != -1)
                    {
                        sPrefix = sZ.Substring(0, iPrefixIndex);
                        break;
                    }
                }
                // If no matching resource is found, the manager stays null and GetString throws
                // until a prefixed InitResourceHelper call is made.
                if (sPrefix.Length > 0) InitResourceHelper(sPrefix);
            }
        }

		/// <summary>
		/// Retourne vrai si le manager est initialisé
		/// </summary>
		public static bool IsInitiated()
		{
			return m_resourceManager != null;
		}

		/// <summary>
		/// Charge un bitmap depuis le dossier "Resources"
		/// </summary>
		public static Bitmap GetBitmap(string sBitmapName)
		{
			Assembly	assem = typeof(ResourceHelper).Assembly;			
			// The name is built from the prefix set at initialisation; if that prefix was never
			// set, the manifest lookup gets no stream.
			string		sResourceName = m_prefixResourceName + ".Resources." + sBitmapName;

			return new Bitmap( assem.GetManifestResourceStream(sResourceName) );
		}

		public static Stream GetFile(string sResourceFile)
		{
			Assembly	assem = typeof(ResourceHelper).Assembly;			
			string		sResourceName = m_prefixResourceName + ".Resources." + sResourceFile;

			return assem.GetManifestResourceStream(sResourceName);
		}

		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try 
			{
				Stream	stream = GetFile(sResourceFile);
				
				// The whole resource is read into one buffer, so its length must fit in an int.
				byte[]	buffer = new byte[stream.Length];

				sFileName = sFileName.Replace("\"","");
				if (Path.GetDirectoryName(sFileName).Length > 0)
					Directory.CreateDirectory(Path.GetDirectoryName(sFileName));
				
				// CreateNew fails if the file already exists; the catch turns that failure, and
				// any other, into a false return.
				BinaryWriter	br = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				
				stream.Read(buffer, 0, (int)stream.Length);
				
				br.Write(buffer);

				br.Flush();
				br.Close();

				return true;
			}
			catch(Exception) 
			{
				return false;
			}
			
		}

		/// <summary>
		/// Charge un Cursor depuis le dossier "Resources"
		/// </summary>
		public static Cursor GetCursor(string sCursorName)
		{
			Assembly	assem = typeof(ResourceHelper).Assembly;			
			string		sResourceName = m_prefixResourceName + ".Resources." + sCursorName;

			return new Cursor( assem.GetManifestResourceStream(sResourceName) );
		}

		/// <summary>
		/// Charge un Icon depuis le dossier "Resources"
		/// </summary>
		public static Icon GetIcon(string sIconName)
		{
			Assembly	assem = typeof(ResourceHelper).Assembly;			
			string		sResourceName = m_prefixResourceName + ".Resources." + sIconName;

			return new Icon( assem.GetManifestResourceStream(sResourceName) );
		}

		/// <summary>
		/// Retourne le contenu d'un message
		/// </summary>
		public static string GetString(string sStringName)
		{
			// Requires initialisation beforehand; a missing key returns null instead of throwing.
			return m_resourceManager.GetString(sStringName);
		}

	}

}
