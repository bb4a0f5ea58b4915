using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Diagnostics;
using System.Threading;

namespace LORVETEC.Data
{
	/// <summary>
	/// Gives access to the embedded resources and the language setting.
	/// </summary>
	internal class ResourceHelper
	{
		static ResourceManager m_resourceManager = null;
		static String m_prefixResourceName = null;
		
		static private String ExecutablePath
		{
			get
			{
				// Path of the host process executable, which may differ from this assembly's file
				// when loaded as an add-on.
				return Process.GetCurrentProcess().MainModule.FileName;			
			}
		}
		
		static ResourceHelper()
		{
			//DefaultLanguage=fr
			//
			// Load the default language stored in language file if exists
			//
			String language_file = (String)(ExecutablePath + ".language");

			if(File.Exists(language_file))
			{
				try
				{
					TextReader tr = new StreamReader(language_file,Encoding.ASCII);
					String line = tr.ReadLine();
					// Value after the first '='; a line without '=' throws and is swallowed below,
					// leaving the culture unchanged.
					line = line.Split('=')[1];
					if(line != null && line.Length > 0)
					{
						// Must run before the resource manager is created so strings load in the
						// chosen language.
						System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(line);
					}
					// Not reached when an exception is thrown above, so the reader stays open in
					// that case.
					tr.Close();
					tr = null;
				}
				catch
				{					
				}
			}

			// Runs even when no language file exists or it could not be read.
			InitResourceHelper();
		}

		static public void SerializeDefaultCulture()
		{
			String language_file = (String)(ExecutablePath + ".language");			
			CultureInfo cinfo = Thread.CurrentThread.CurrentUICulture;
			// Only the two-letter language is kept, e.g. "fr" from fr-CA; the region is lost on
			// the next start.
			String DefaultLanguageSerialize = cinfo.TwoLetterISOLanguageName;

			try
			{
				// Overwrites any earlier file. Write failures are ignored, so the choice is
				// silently not kept.
				TextWriter tw = new StreamWriter(language_file,false,Encoding.ASCII);
				tw.WriteLine("DefaultLanguage=" + DefaultLanguageSerialize);
				tw.Close();
				tw = null;
			}
			catch
			{
			}

		}

		static public void UnreleaseDefaultCulture()
		{
			String language_file = (String)(ExecutablePath + ".language");			

			if(File.Exists(language_file))
			{
				try
				{
					// Removing the file makes the next start use the system UI culture.
					File.Delete(language_file);
				}
				catch
				{					
				}
			}
		}

		/// <summary>
		/// Initialize the resource manager.
		/// </summary>
		/// <param name="sPrefixResourceName">Prefix resource name.</param>
		static public void InitResourceHelper( String sPrefixResourceName )
		{
			// First call wins; later calls with another prefix are ignored.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}

		/// <summary>
		/// Initialize the resource manager with the name of the executable.
		/// </summary>
		static public void InitResourceHelper()
		{
			if (m_resourceManager == null)
			{
				Assembly appAssembly;
				int pos;
				String sPrefixResourceName = String.Empty;
				
				appAssembly = typeof(ResourceHelper).Assembly;

				foreach(String manifest in appAssembly.GetManifestResourceNames())
				{
					// Resource names from Properties folders are skipped so the prefix comes from
					// the add-on's own Resources folder, e.g. "My.App" from
					// "My.App.Resources.Strings.resources".
					if (manifest.IndexOf(".Properties.Resources.") == -1)
					{
						if ((pos = manifest.IndexOf(".Resources.")) != -1)
						{
							sPrefixResourceName = manifest.Substring(0, pos);
							break;
						}
					}
				}
				
				// If no matching resource exists, the manager stays null and GetString throws.
				if (sPrefixResourceName.Length > 0)
				{
					InitResourceHelper(sPrefixResourceName);
				}
			}
		}

		/// <summary>
		/// Indicates if ResourceHelper is initiated.
		/// </summary>
		/// <returns>True if ResourceHelper is initiated, else false.</returns>
		static public bool IsInitiated()
		{
			return (m_resourceManager != null);
		}

		/// <summary>
		/// Gets a bitmap with the name of the bitmap in the resource file.
		/// </summary>
		/// <param name="sBitmapName">The name of the bitmap in the resource file.</param>
		/// <returns>The bitmap received from the resource file</returns>
		static public Bitmap GetBitmap( String sBitmapName )
		{
			Assembly appAssembly;
			String sResourceName;
			
			appAssembly = typeof(ResourceHelper).Assembly;

			// Relies on InitResourceHelper having set the prefix; names must match the embedded
			// resource exactly, including case.
			sResourceName = m_prefixResourceName + ".Resources.";

			Bitmap oBitmap = new Bitmap(appAssembly.GetManifestResourceStream(sResourceName + sBitmapName));
			return oBitmap;
		}

		/// <summary>
		/// Gets a file with the name of the file in the resource file.
		/// </summary>
		/// <param name="sResourceFile">Filename in resource fle.</param>
		/// <returns>Returns the file in a stream.</returns>
		static public Stream GetFile( String sResourceFile )
		{
			Assembly appAssembly;
			String sResourceName;
			
			appAssembly = typeof(ResourceHelper).Assembly;

			sResourceName = m_prefixResourceName + ".Resources.";

			Stream oStreamFile;
			oStreamFile = appAssembly.GetManifestResourceStream(sResourceName + sResourceFile);
			return oStreamFile;
		}

		/// <summary>
		/// Saves a file located in a stream to a file.
		/// </summary>
		/// <param name="sResourceFile">Filename in resource file.</param>
		/// <param name="sFileName">Filename.</param>
		/// <returns>Returns true if the file has been succefully saved, else false.</returns>
		static public bool SaveFile( String sResourceFile, String sFileName)
		{
			try
			{
				Stream oStream;
				oStream = GetFile(sResourceFile);

				byte[] Buffer = new byte[oStream.Length];
				// Quotes are removed so a quoted path from a command line or dialog can be used.
				sFileName = sFileName.Replace("\"", "");

				// CreateNew fails if the file already exists, so existing files are never
				// overwritten; the method then returns false.
				BinaryWriter oBinWriter = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));

				// A single Read is assumed to fill the buffer with the whole resource.
				oStream.Read(Buffer, 0, (int)oStream.Length);
				oBinWriter.Write(Buffer);

				oBinWriter.Flush();
				oBinWriter.Close();

				return true;
			}
			catch (Exception ex)
			{
				String e = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Gets a cursor with the name of the cursor file.
		/// </summary>
		/// <param name="sCursorName">Cursor name.</param>
		/// <returns>Returns a cursor object.</returns>
		static public Cursor GetCursor( String sCursorName )
		{
			Assembly appAssembly;
			String sResourceName;
			
			appAssembly = typeof(ResourceHelper).Assembly;

			sResourceName = m_prefixResourceName + ".Resources.";

			Cursor oCursor = new Cursor(appAssembly.GetManifestResourceStream(sResourceName + sCursorName));

			return oCursor;
		}

		/// <summary>
		/// Gets an icon with the name of the icon file.
		/// </summary>
		/// <param name="sIconName">Icon name.</param>
		/// <returns>Returns an icon object.</returns>
		static public Icon GetIcon( String sIconName )
		{
			Assembly appAssembly;
			String sResourceName;
			
			appAssembly = typeof(ResourceHelper).Assembly;

			sResourceName = m_prefixResourceName + ".Resources.";

			Icon oIcon = new Icon(appAssembly.GetManifestResourceStream(sResourceName + sIconName));

			return oIcon;
		}

		/// <summary>
		/// Gets all strings int te resource file. Used for language support.
		/// </summary>
		/// <param name="sStringName">String name in resource file.</param>
		/// <returns>Returns the string value.</returns>
		static public String GetString( String sStringName )
		{
			// Returns null for an unknown name.
			return m_resourceManager.GetString(sStringName);
		}

	}
}
