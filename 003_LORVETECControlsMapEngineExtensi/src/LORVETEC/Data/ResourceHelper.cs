/*
 * Loads embedded images, cursors, icons, raw streams and localized strings from this assembly, and
 * keeps the UI language in a ".language" file next to the running executable. The static
 * constructor first applies the stored language and then works out a resource name prefix from the
 * assembly's manifest names. Every getter builds names as prefix + ".Resources." + name, and
 * strings come from a ResourceManager over prefix + ".Resources.Strings". SerializeDefaultCulture
 * writes the language file and UnreleaseDefaultCulture deletes it, so either one affects only the
 * next start.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace LORVETEC.Data
{
	internal class ResourceHelper
	{
		/// <summary>
		/// Runs before any member is first used, so only the thread that first touches the class
		/// has its CurrentUICulture changed.
		/// </summary>
		static ResourceHelper()
		{
			//language serialization
			string sExecPathFileName = ExecutablePath + ".language";
			if(File.Exists(sExecPathFileName))
			{
				try
				{
					TextReader tr = new StreamReader(sExecPathFileName, Encoding.ASCII);
					string sLang = tr.ReadLine();
					// A line such as "DefaultLanguage=fr" yields "fr". A missing '=' or an empty
					// file throws here, and the empty catch below leaves the culture unchanged.
					sLang = sLang.Split(new char[]{'='})[1];
					if(sLang != null && sLang.Length > 0)
						Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sLang);
					tr.Close();
					tr = null;
				}
				catch{}
			}

			InitResourceHelper();
		}
		

		#region Properties
		static private string ExecutablePath 
		{
			// Uses the host process's main module, so "C:\App\Host.exe" gives
			// "C:\App\Host.exe.language" even when this class lives in a library.
			get { return  Process.GetCurrentProcess().MainModule.FileName; }
		}
		#endregion


		#region Methods
		static public Bitmap GetBitmap(string sBitmapName)
		{
			Assembly myAssembly = typeof(ResourceHelper).Assembly; 
			string prefixResourceResourceName = m_prefixResourceName + ".Resources.";

			// GetManifestResourceStream returns null for an unknown name, so the Bitmap
			// constructor then throws.
			return new Bitmap(myAssembly.GetManifestResourceStream(prefixResourceResourceName + sBitmapName));
		}

		static public Cursor  GetCursor(string sCursorName)
		{
			Assembly myAssembly = typeof(ResourceHelper).Assembly; 
			string prefixResourceResourceName = m_prefixResourceName + ".Resources.";

			return new Cursor(myAssembly.GetManifestResourceStream(prefixResourceResourceName + sCursorName));
		}

		static public Stream GetFile(string sResourceFile)
		{
			Assembly myAssembly = typeof(ResourceHelper).Assembly; 
			string prefixResourceResourceName = m_prefixResourceName + ".Resources.";

			// Returns null when no embedded resource has this name, and the caller owns the
			// stream.
			return myAssembly.GetManifestResourceStream(prefixResourceResourceName + sResourceFile);
		}

		static public Icon GetIcon(string sIconName)
		{
			Assembly myAssembly = typeof(ResourceHelper).Assembly; 
			string prefixResourceResourceName = m_prefixResourceName + ".Resources.";

			return new Icon(myAssembly.GetManifestResourceStream(prefixResourceResourceName + sIconName));
		}

		static public string GetString(string sStringName)
		{
			// The lookup uses the calling thread's CurrentUICulture at call time.
			return m_resourceManager.GetString(sStringName);
		}

		/// <summary>
		/// Picks the prefix from the first manifest name, in the order the assembly returns them,
		/// that has ".Resources." but not ".Properties.Resources.". For example,
		/// "LORVETEC.Controls.Resources.open.bmp" gives "LORVETEC.Controls". If no name matches,
		/// the manager stays null and IsInitiated returns false.
		/// </summary>
		static public void InitResourceHelper()
		{
			if(m_resourceManager == null)
			{
				Assembly myAssembly = typeof(ResourceHelper).Assembly; 
				string sFirstResourceResourceName = string.Empty;
			
				string[] allResources = myAssembly.GetManifestResourceNames();
				
				int index;
				foreach(string sName in allResources)
				{
					if(sName.IndexOf(".Properties.Resources.") == -1) 
					{
						if((index = sName.IndexOf(".Resources.")) != -1)
						{
							sFirstResourceResourceName = sName.Substring(0, index);
							break;
						}
					}
				}

				if(sFirstResourceResourceName.Length > 0)
					InitResourceHelper(sFirstResourceResourceName);
			}
		}	
	
		/// <summary>
		/// Only the first successful call takes effect. Because the static constructor already runs
		/// auto-detection, an explicit prefix is used only when detection found nothing.
		/// </summary>
		static public void InitResourceHelper(string sPrefixResourceName)
		{
			if(m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}
		
		static public bool IsInitiated()
		{
			return m_resourceManager != null;
		}

		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				// CreateNew makes the call return false if the target file already exists.
				BinaryWriter bwOut = new System.IO.BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, System.IO.FileAccess.ReadWrite));

				Stream resStream = GetFile(sResourceFile);
				byte[] buff = new byte[resStream.Length];

				resStream.Read(buff, 0, (int)resStream.Length);
				bwOut.Write(buff);

				bwOut.Flush();
				bwOut.Close();

				return true;
			}
			catch(Exception ex)
			{
				string sMessage = ex.Message;

				// Any failure, including an unknown resource name, is reported only through the
				// false result.
				return false;
			}
		}

		static public void SerializeDefaultCulture()
		{
			string sExecPathFileName = ExecutablePath + ".language";
			// Stores only the two-letter code, so "de-AT" is saved as "de" and the next start uses
			// the neutral culture.
			string sLang =  Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
			try
			{
				StreamWriter sw = new StreamWriter(sExecPathFileName, false, Encoding.ASCII);
				sw.WriteLine("DefaultLanguage=" + sLang);
				sw.Close();
				sw = null;
			}
			catch{}
		}

		/// <summary>
		/// Once the file is gone, the next start keeps the system's UI culture. Delete errors are
		/// ignored.
		/// </summary>
		static public void UnreleaseDefaultCulture()
		{
			string sExecPathFileName = ExecutablePath + ".language";
			if(File.Exists(sExecPathFileName))
			{
				try
				{
					File.Delete(sExecPathFileName);
				}catch{}
			}
		}
		#endregion

		#region Members
		static string			m_prefixResourceName;
		static ResourceManager	m_resourceManager;
		#endregion
	}
}
