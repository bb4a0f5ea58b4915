/*
 * Gives the whole process access to this assembly's embedded resources and a saved UI language
 * choice. The static constructor first reads a "<executable path>.language" file and sets the
 * current thread's UI culture from it. It then finds the resource prefix by scanning manifest
 * resource names, so strings that thread looks up afterwards use the saved language.
 * SerializeDefaultCulture writes that file from the current UI culture and UnreleaseDefaultCulture
 * deletes it. Bitmaps, cursors, icons and raw streams are all looked up as
 * "<prefix>.Resources.<name>", so they depend on the prefix found at initialisation.
 */
using System;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace LORVETEC.Data
{
	internal class ResourceHelper
	{
		//Private Attributes;	
		private static ResourceManager m_resourceManager;	
		/// <summary>
		/// Text before ".Resources." in manifest names. If no prefix was found it stays null, and
		/// the concatenations below then build names that begin with ".Resources.".
		/// </summary>
		private static String m_prefixResourceName;
		
		//Public methods
		static ResourceHelper()
		{
			// Look if language was already serialized
			
			String sExecPath = ExecutablePath + ".language";
			if( File.Exists( sExecPath ) )
			{
				try
				{
					// Only the first line is read, and the culture name is the text between the
					// first and second '='. For example, "DefaultLanguage=es" gives the culture
					// "es". A missing file, a line without '=', or an unknown culture is swallowed
					// by the empty catch and leaves the culture unchanged.
					TextReader txtReader = new StreamReader( sExecPath, System.Text.Encoding.ASCII );
					String sBuffer;
					sBuffer = txtReader.ReadLine();
					// Read the language line
					sBuffer = sBuffer.Split( '=' )[1];
					if( sBuffer != null && sBuffer.Length > 0 )
					{
						Thread.CurrentThread.CurrentUICulture = new CultureInfo( sBuffer );
					}
					txtReader.Close(); txtReader = null;
				}
				catch{}
			}
			
			// Initiates the resource helper
			ResourceHelper.InitResourceHelper();
		}
		
		/// <summary>
		/// Overwrites the file with only the language part of the culture, so es-AR is saved as
		/// "es". The static constructor reads it on the next start of the process, and any write
		/// error is ignored.
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			String sExecPath = ExecutablePath + ".language";			
			CultureInfo oCultureInfo = Thread.CurrentThread.CurrentUICulture;			
			String sLanguage = oCultureInfo.TwoLetterISOLanguageName;
			try
			{
				TextWriter txtWriter = new StreamWriter( sExecPath, false, System.Text.Encoding.ASCII );
				txtWriter.WriteLine( "DefaultLanguage=" + sLanguage );
				txtWriter.Close(); txtWriter = null;
			}
			catch {}
		}
		
		/// <summary>
		/// With the file gone, the next start keeps the system's default UI culture. A failed
		/// delete is ignored.
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			String sExecPath = ExecutablePath + ".language";
			if( File.Exists( sExecPath ) )
			{
				try 
				{
					File.Delete( sExecPath );
				}
				catch {}
			}
		
		}
		
		/// <summary>
		/// Only the first call that creates the manager has any effect; later calls with another
		/// prefix are ignored. Strings are read from "&lt;prefix&gt;.Resources.Strings" in this
		/// assembly.
		/// </summary>
		public static void InitResourceHelper( String sPrefixResourceName  )
		{
			if( m_resourceManager == null )
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager( m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly );
			}
		}

		/// <summary>
		/// Takes the prefix from the first manifest name, in the order the assembly lists them,
		/// that contains ".Resources." but not ".Properties.Resources.". The prefix is everything
		/// before that marker, so "App.Resources.Arrow.cur" gives "App". If no name matches, the
		/// manager stays null and IsInitiated returns false.
		/// </summary>
		public static void InitResourceHelper()
		{
			if( m_resourceManager == null )
			{
				Assembly lorvetecAssembly = typeof(ResourceHelper).Assembly;
				int nInd;
				String prefixResourceName = String.Empty;
				//Select the prefix name
				foreach( String sName in lorvetecAssembly.GetManifestResourceNames() )
				{
					if( sName.IndexOf( ".Properties.Resources." ) == -1 )
					{
						if( (nInd = sName.IndexOf( ".Resources." )) != -1 )
						{
							prefixResourceName = sName.Substring( 0, nInd );
							break;
						}
					}
				}
				if( prefixResourceName.Length > 0 )
				{
					InitResourceHelper( prefixResourceName );
				}
			}
		}
			
		public static bool IsInitiated() { return (m_resourceManager != null); }

		public static Bitmap GetBitmap( String sBitmapName )
		{
			Assembly lorvetecAssembly = typeof(ResourceHelper).Assembly;
			String sPathResource = m_prefixResourceName + ".Resources.";
			return new Bitmap( lorvetecAssembly.GetManifestResourceStream( sPathResource + sBitmapName ) );
		}

		/// <summary>
		/// The name is appended after "&lt;prefix&gt;.Resources.", so it must include any folder
		/// dots and the extension as they appear in the manifest name.
		/// </summary>
		public static Stream GetFile( String sResourceFile )
		{
			Assembly lorvetecAssembly = typeof(ResourceHelper).Assembly;
			String sPathResource = m_prefixResourceName + ".Resources.";
			return lorvetecAssembly.GetManifestResourceStream( sPathResource + sResourceFile );
		}

		/// <summary>
		/// Double quotes are removed from the target path, and FileMode.CreateNew makes the call
		/// fail if the file already exists. Any exception, including a missing resource, returns
		/// false.
		/// </summary>
		public static bool SaveFile( String sResourceFile, String sFileName )
		{
			try{
				Stream stream;
				byte[] aData;
				stream = GetFile( sResourceFile );
				aData = new byte[ stream.Length ];
				sFileName = sFileName.Replace( "\"", "" );
				BinaryWriter oBinWriter = new BinaryWriter( new FileStream( sFileName, FileMode.CreateNew, FileAccess.ReadWrite ) );
				stream.Read( aData, 0, (int)stream.Length );
				oBinWriter.Write( aData );
				oBinWriter.Flush(); oBinWriter.Close();
				return true;
			}
			catch( Exception e )
			{
				String sExc = e.Message;
				return false;
			}
		}

		public static Cursor GetCursor( String sCursorName )
		{
			Assembly lorvetecAssembly = typeof(ResourceHelper).Assembly;
			String sPathResource = m_prefixResourceName + ".Resources.";
			return new Cursor( lorvetecAssembly.GetManifestResourceStream( sPathResource + sCursorName ) );
		}

		public static Icon GetIcon( String sIconName )
		{
			Assembly lorvetecAssembly = typeof(ResourceHelper).Assembly;
			String sPathResource = m_prefixResourceName + ".Resources.";
			return new Icon( lorvetecAssembly.GetManifestResourceStream( sPathResource + sIconName ) );
		}

		public static String GetString( String sStringName )
		{
			// Uses the calling thread's current UI culture, so only threads whose culture was set
			// see the saved language.
			return m_resourceManager.GetString( sStringName );
		}
		
		//Private 
		private static String ExecutablePath
		{
			get 
			{
				// The full path of the process's main module, so the ".language" file sits next to
				// the executable.
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}
	}	
}
