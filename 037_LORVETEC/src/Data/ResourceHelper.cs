/*
 * Locates the assembly's embedded resources and serves localized strings, bitmaps, icons, cursors
 * and raw files through static methods that share one ResourceManager and one name prefix. The
 * static constructor first applies a UI culture saved in a '.language' file beside the executable,
 * then tries to discover the prefix from the manifest names. SerializeDefaultCulture writes that
 * file and UnreleaseDefaultCulture deletes it, so a chosen language lasts across restarts only
 * until it is deleted. The first successful initialization fixes the prefix for the whole process.
 */
using System;
using System.IO;
using System.Threading;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Data
{
	/// <summary>
	/// Description of ResourceHelper
	/// </summary>
	internal class ResourceHelper
	{
		#region PRIVATE ATTRIBUTES
		private static ResourceManager m_resourceManager= null;
		private static string m_prefixResourceName;
		#endregion
		#region PRIVATE PROPERTIES
		/// <summary>
		/// Full path of the running process's main module; the language file is this path plus
		/// '.language'.
		/// </summary>
		private static string ExecutablePath
		{
			get{ return System.Diagnostics.Process.GetCurrentProcess( ).MainModule.FileName;}
		}
		#endregion
		#region PUBLIC METHODS
		/// <summary>
		/// Initialize ResourceHelper
		/// </summary>
		static ResourceHelper( )
		{
			// Expects a first line such as 'DefaultLanguage=es', whose text between the first and
			// any next '=' becomes the UI culture. A line with no '=', an empty file, an unknown
			// culture name or an I/O error lands in the empty catch and leaves the culture as it
			// was.
			string sLanguageFilename= ResourceHelper.ExecutablePath + ".language";
			if( File.Exists( sLanguageFilename))
				try
				{
					TextReader input= new StreamReader( sLanguageFilename, System.Text.Encoding.ASCII);
					string sLanguage= input.ReadLine( );
					sLanguage= sLanguage.Split('=')[1];
					if( sLanguage != null && sLanguage.Length > 0)
						Thread.CurrentThread.CurrentUICulture= new CultureInfo( sLanguage);
					input.Close( );
					input= null;
				}
				catch{};

			// Runs even when the language file is missing or unreadable, so the manager may be set
			// before any caller passes its own prefix.
			InitResourceHelper( );
		}

		/// <summary>
		/// Overwrites the file in ASCII with the current UI culture's two-letter code, e.g.
		/// 'DefaultLanguage=es', for the static constructor to read on the next start. Write errors
		/// are ignored.
		/// </summary>
		public static void SerializeDefaultCulture( )
		{
			string sLanguageFilename= ResourceHelper.ExecutablePath + ".language";
			CultureInfo oCurrentUICulture= Thread.CurrentThread.CurrentUICulture;
			string sLanguage= oCurrentUICulture.TwoLetterISOLanguageName;
			try
			{
				TextWriter output= new StreamWriter( sLanguageFilename, false, System.Text.Encoding.ASCII);
				output.WriteLine( "DefaultLanguage=" + sLanguage);
				output.Close( );
				output= null;
			}
			catch{};
		}

		/// <summary>
		/// Deleting the file means the next start keeps the system's UI culture; errors are
		/// ignored.
		/// </summary>
		public static void UnreleaseDefaultCulture( )
		{
			string sLanguageFilename= ResourceHelper.ExecutablePath + ".language";
			if( File.Exists( sLanguageFilename))
				try
				{
					File.Delete( sLanguageFilename);
				}
				catch{};
		}

		/// <summary>
		/// Only a call that finds the manager null has any effect, so a later call with another
		/// prefix changes nothing. Strings come from '&lt;prefix&gt;.Resources.Strings', so prefix
		/// 'A.B' gives the base name 'A.B.Resources.Strings'.
		/// </summary>
		public static void InitResourceHelper( string sPrefixResourceName)
		{
			if( m_resourceManager == null)
			{
				m_prefixResourceName= sPrefixResourceName;
				string sbaseName= m_prefixResourceName + ".Resources.Strings";
				m_resourceManager= new ResourceManager( sbaseName, typeof( ResourceHelper).Assembly);
			}
		}

		/// <summary>
		/// Takes the text before '.Resources.' in the first manifest name that has it and is not a
		/// '.Properties.Resources.' entry, e.g. 'X.Y.Resources.Strings.resources' gives 'X.Y'. If
		/// nothing matches, the manager stays null.
		/// </summary>
		public static void InitResourceHelper( )
		{
			if( m_resourceManager == null)
			{
				Assembly assembly= typeof( ResourceHelper).Assembly;
				int iFind;
				string resourceName= string.Empty;
				foreach( string asResourceName in assembly.GetManifestResourceNames( ))
				{
					if( asResourceName.IndexOf( ".Properties.Resources.") != -1)
						continue;

					if( ( iFind= asResourceName.IndexOf( ".Resources.")) != -1)
					{
						resourceName= asResourceName.Substring( 0, iFind);
						break;
					}
				}//foreach

				if( resourceName.Length > 0)
					InitResourceHelper( resourceName);
			}
		}

		public static bool IsInitiated( )
		{
			return m_resourceManager != null;
		}

		/// <summary>
		/// Embedded names are built as '&lt;prefix&gt;.Resources.&lt;name&gt;', so 'Open.bmp' with
		/// prefix 'X.Y' reads 'X.Y.Resources.Open.bmp'. GetFile, GetCursor and GetIcon use the same
		/// rule.
		/// </summary>
		public static Bitmap GetBitmap( string sBitmapName)
		{
			Assembly assembly = typeof( ResourceHelper).Assembly;
			string resourceName= m_prefixResourceName + ".Resources." + sBitmapName;

			return new Bitmap( assembly.GetManifestResourceStream( resourceName));
		}

		public static Stream GetFile( string sResourceFile)
		{
			Assembly assembly = typeof( ResourceHelper).Assembly;
			string resourceName= m_prefixResourceName + ".Resources." + sResourceFile;

			return assembly.GetManifestResourceStream( resourceName);
		}

		/// <summary>
		/// Strips double quotes from the target path and creates its directory first. Because of
		/// FileMode.CreateNew, an existing target fails, and any exception gives false rather than
		/// propagating.
		/// </summary>
		public static bool SaveFile( string sResourceFile, string sFileName)
		{
			try
			{
				Stream input= GetFile( sResourceFile);

				byte[] buffer= new byte[ input.Length];

				sFileName= sFileName.Replace( "\"", "");
				if( !string.IsNullOrEmpty( Path.GetDirectoryName( sFileName)))
					Directory.CreateDirectory( Path.GetDirectoryName( sFileName));
				System.IO.BinaryWriter output= new BinaryWriter( new FileStream( sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				input.Read( buffer, 0, (int)input.Length);
				output.Write( buffer);
				output.Flush( );
				output.Close( );

				return true;
			}
			catch( Exception exc )
			{
				string sMessage= exc.Message;
				return false;
			}
		}

		public static Cursor GetCursor( string sCursorName)
		{
			Assembly assembly = typeof( ResourceHelper).Assembly;
			string resourceName= m_prefixResourceName + ".Resources." + sCursorName;

			return new System.Windows.Forms.Cursor( assembly.GetManifestResourceStream( resourceName));
		}

		/// <summary>
		/// Retrieve an icon from the embedded assembly resource
		/// </summary>
		public static Icon GetIcon( string sIconName)
		{
			Assembly assembly = typeof( ResourceHelper).Assembly;
			string resourceName= m_prefixResourceName + ".Resources." + sIconName;

			return new Icon( assembly.GetManifestResourceStream( resourceName));
		}

		/// <summary>
		/// The lookup uses the current thread's UI culture, which the static constructor may have
		/// taken from the language file.
		/// </summary>
		public static string GetString( string sStringName)
		{
			return m_resourceManager.GetString( sStringName);
		}
		#endregion
	}
}
