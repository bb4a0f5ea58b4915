/*
 * Serves localized strings and embedded bitmaps, cursors, icons and raw streams from this
 * assembly's manifest resources, after optionally setting the UI culture from a "<executable
 * path>.language" file. The static constructor reads that file first, then calls
 * InitResourceHelper, which finds the shared resource-name prefix used by every later lookup.
 * SerializeDefaultCulture writes the file from the current UI culture, and UnreleaseDefaultCulture
 * deletes it, so either one only affects the next start.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace LORVETEC.Data
{
  /// <summary>
  /// Summary description for ResourceHelper.
  /// </summary>
	internal class ResourceHelper
	{
		#region DATA...
		/// <summary>
		/// Created once; while it is non-null, further InitResourceHelper calls are ignored, so the
		/// first prefix wins.
		/// </summary>
		private static ResourceManager m_resourceManager;
		/// <summary>
		/// Prefix for every embedded name; if no resource matched, it stays null and names begin
		/// with ".Resources.".
		/// </summary>
		private static string          m_prefixResourceName;
		#endregion

		#region PROPERTIES...
		private static string ExecutablePath
		{
			get
			{
				// Path of the host process's main module, so the ".language" file sits beside the
				// executable, not this assembly.
				return Process.GetCurrentProcess().MainModule.FileName;
			}
		}
		#endregion

		#region CONSTRUCTOR...
		/// <summary>
    /// Static constructor
    /// </summary>
		static ResourceHelper()
		{
			// The file's first line must be "key=value", and only the text after the first '=' is
			// used: "DefaultLanguage=de" gives "de"; a missing '=' or an empty file throws, the
			// catch swallows it and the culture stays unchanged.
			string sDefaultCultureName = ExecutablePath + ".language";
			if (File.Exists(sDefaultCultureName))
			{
				try
				{
					TextReader oTextReader = new StreamReader(sDefaultCultureName, Encoding.ASCII);
          string sLineBuffer = oTextReader.ReadLine();
          string[] sParts = sLineBuffer.Split(new Char[] {'='});
					string sLanguageName = sParts[1];
					if (sLanguageName != null && sLanguageName.Length > 0)
					{
						// Changes only the thread running the static constructor.
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(sLanguageName);
					}
					oTextReader.Close();
					oTextReader = null;
				}
				catch
				{
				}
			}

      // Runs whether or not a culture file was found.
      InitResourceHelper();
		}
		#endregion

		#region METHODS...
		public static void SerializeDefaultCulture()
		{			
			string			sDefaultCultureName = ResourceHelper.ExecutablePath + ".language";
			CultureInfo	oCultureInfo				= Thread.CurrentThread.CurrentUICulture;
			// Only the language part is kept, so "en-GB" is stored as "en".
			string			sLanguageName				= oCultureInfo.TwoLetterISOLanguageName;

			try
			{
				// Overwrites any earlier file, in the same "key=value" form the static constructor
				// parses.
				TextWriter oTextWriter = new StreamWriter(sDefaultCultureName, false, Encoding.ASCII);
				oTextWriter.WriteLine("DefaultLanguage=" + sLanguageName);
				oTextWriter.Close();
				oTextWriter = null;
			}
			catch
			{
			}

		}

		public static void UnreleaseDefaultCulture()
		{
			string sLanguageName = ResourceHelper.ExecutablePath + ".language";
			if (File.Exists(sLanguageName))
			{
				try
				{
					// After deletion the next start keeps the system's UI culture; failures are
					// ignored.
					File.Delete(sLanguageName);
				}
				catch
				{
				}
			}
		}

		public static void InitResourceHelper(string sPrefixResourceName)
		{
			if ( m_resourceManager == null )
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}
    
    /// <summary>
    /// Takes the part before ".Resources." from the first manifest name that lacks
    /// ".Properties.Resources.", e.g. "A.B.Resources.Strings.resources" gives "A.B"; if nothing
    /// matches, IsInitiated stays false.
    /// </summary>
    public static void InitResourceHelper()
    {
      if ( m_resourceManager == null )
      {
        Assembly asmb = typeof(ResourceHelper).Assembly;
        int index;
        string s = string.Empty;
        foreach ( string sResourceName in asmb.GetManifestResourceNames() )
        {
          if ( sResourceName.IndexOf(".Properties.Resources.") == -1 )
          {
            if ( (index = sResourceName.IndexOf(".Resources.")) != -1 )
            {
              s = sResourceName.Substring(0, index);
              break;
            }
          }
        }
        if ( s.Length > 0 )
          InitResourceHelper(s);
      }
    }

		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}

		public static Bitmap GetBitmap(string sBitmapName)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			// The full embedded name is prefix + ".Resources." + the given name.
			string	 sResourceName  = m_prefixResourceName + ".Resources.";
			return new Bitmap(oAssembly.GetManifestResourceStream(sResourceName + sBitmapName));			
		}

		public static Stream GetFile(string sResourceFile)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string	 sResourceName  = m_prefixResourceName + ".Resources.";
			return oAssembly.GetManifestResourceStream(sResourceName + sResourceFile);			
		}

		/// <summary>
		/// Copies an embedded resource to disk, returning false on any exception.
		/// </summary>
		public static bool SaveFile(string sResourceFile, string sFileName)
		{
			try
			{
				Stream stmResourceData = ResourceHelper.GetFile(sResourceFile);
				byte[] arrResourceData = new byte[stmResourceData.Length];

				// Removes double quotes, so a quoted path can be passed.
				sFileName = sFileName.Replace("\"", "");
        // Creates missing parent folders; a bare file name is written to the current directory.
        if (!string.IsNullOrEmpty(Path.GetDirectoryName(sFileName)))
            Directory.CreateDirectory(Path.GetDirectoryName(sFileName));
				// CreateNew makes the copy fail, returning false, when the file already exists.
				BinaryWriter bw  = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
        stmResourceData.Read(arrResourceData, 0, (int)stmResourceData.Length);
        bw.Write(arrResourceData);
        bw.Flush();
        bw.Close();
				return true;
			}
			catch (Exception ex)
			{
				string sLogMessage = ex.Message;
				return false;			
			}
		}

		public static Cursor GetCursor(string sCursorName)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string	 sResourceName  = m_prefixResourceName + ".Resources.";
			return new Cursor(oAssembly.GetManifestResourceStream(sResourceName + sCursorName));			
		}

		public static Icon GetIcon(string sIconName)
		{
			Assembly oAssembly = typeof(ResourceHelper).Assembly;
			string	 sResourceName  = m_prefixResourceName + ".Resources.";
			return new Icon(oAssembly.GetManifestResourceStream(sResourceName + sIconName));			
		}
		
		/// <summary>
		/// Uses the calling thread's current UI culture and needs an initialized manager.
		/// </summary>
		public static string GetString(string sStringName)
		{
			return m_resourceManager.GetString(sStringName);
		}		
		#endregion
	}
}
