/*
 * Loads the assembly's embedded resources (strings, bitmaps, cursors, icons and raw files) and
 * remembers the user's UI language in a "<exe path>.language" file. The static constructor first
 * applies any stored language to the current thread's UI culture and then builds the shared
 * ResourceManager. All lookups resolve names under the prefix found at initialization, followed by
 * ".Resources.". SerializeDefaultCulture writes the language file, UnreleaseDefaultCulture deletes
 * it, and the constructor reads it on the next start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.IO;
using System.Text;

namespace LORVETEC.Data
{
	/// <summary>
	/// A partir de este simple componente, podemos cargar y a?adir a cualquier control los recursos comunes de bitmaps, cursores e iconos
	/// </summary>
	internal class ResourceHelper
	{
		/// <summary>
		/// Manejador de recursos de la librer?a
		/// </summary>
		private static	ResourceManager				m_resourceManager;
		
		/// <summary>
		/// Namespace part of the manifest names, the part before ".Resources.". It stays null until
		/// an initializer finds one.
		/// </summary>
		private static	string				m_prefixResourceName;
		
		
		/// <summary>
		/// Runs before any member of the class is first used. The culture is therefore set before
		/// the ResourceManager exists, and only on the thread that first touches the class.
		/// </summary>
		static	ResourceHelper()
		{
			string	sLanguageStoreFile		= ExecutablePath + ".language";
			if(File.Exists(sLanguageStoreFile))
			{
				try
				{
					TextReader	oTextReader	= new StreamReader(sLanguageStoreFile, Encoding.ASCII);
					// The file holds one "Key=value" line. An empty file (ReadLine gives null) or
					// a line without '=' throws here, and the empty catch below swallows it.
					string[]	saStringData	= oTextReader.ReadLine().Split('=');
					
					string	sCurrentStoreLanguage	= saStringData[1];
					
					// The value is a culture name, such as "es" as written by
					// SerializeDefaultCulture. ResourceManager.GetString later looks strings up in
					// this CurrentUICulture.
					if(sCurrentStoreLanguage != null && sCurrentStoreLanguage.Length > 0)
						Thread.CurrentThread.CurrentUICulture	= new CultureInfo(sCurrentStoreLanguage);
					
					oTextReader.Close();
					oTextReader	= null;
				}
				catch
				{
					/*
					 * Just ignore, program must not fail simply because user language preferences cannot be checked
					 * */
				}
			}
			
		
			
			// Called with no argument, so the prefix is discovered from the manifest resource
			// names.
			ResourceHelper.InitResourceHelper();
		}
		
		
		/// <summary>
		/// Stores only the two-letter language of the current UI culture; for "es-ES" the file gets
		/// "DefaultLanguage=es", and the region is dropped.
		/// </summary>
		public	static	void	SerializeDefaultCulture()
		{
			string	sLanguageStoreFile		= ExecutablePath + ".language";
			
			try
			{
				CultureInfo	oCurrentCulture					= Thread.CurrentThread.CurrentUICulture;
				string		sCodeTwoLetterISOLanguageName	= oCurrentCulture.TwoLetterISOLanguageName;
				
				
				// Passing false overwrites any earlier file instead of appending to it.
				TextWriter	oTextWriter	= new StreamWriter(sLanguageStoreFile, false, Encoding.ASCII);
				
				oTextWriter.WriteLine("DefaultLanguage=" + sCodeTwoLetterISOLanguageName);
				
				oTextWriter.Close();
				oTextWriter	= null;
			}
			catch
			{
				/*
                 * Programs must not fail if language preference definition cannot be stored for avoiding a problematic behaviour that primarily is not desired.
                 */
			}
		}
		
		
		/// <summary>
		/// With the file gone, the next start keeps the process's default UI culture.
		/// </summary>
		public	static	void	UnreleaseDefaultCulture()
		{
			string	sLanguageStoreFile			= ExecutablePath + ".language";
			
			if(File.Exists(sLanguageStoreFile))
			{
				try
				{
					File.Delete(sLanguageStoreFile);
				}
				catch
				{
                /*
                 * Programs must not fail if language preference cannot be removed, mostly because language preferences are set by default to operating
                 * system language when process starts
                 */				}
			}
		}
		
		
		/// <summary>
		/// Only the first successful call has effect. Later calls, even with another prefix, are
		/// ignored while the manager exists.
		/// </summary>
		public	static	void	InitResourceHelper(string	sPrefixResourceName)
		{
			if(ResourceHelper.m_resourceManager == null)
			{
				ResourceHelper.m_prefixResourceName	= sPrefixResourceName;
				// The string table is expected at "<prefix>.Resources.Strings" in this assembly.
				ResourceHelper.m_resourceManager	= new ResourceManager(ResourceHelper.m_prefixResourceName + ".Resources.Strings", typeof(ResourceHelper).Assembly);
			}
		}
			
			
		public	static	void	InitResourceHelper()
		{
			if(ResourceHelper.m_resourceManager == null)
			{
				Assembly	oOurAssembly		=  typeof(ResourceHelper).Assembly;
				
				int	iResourcePathPosition;
				string	sPrefixResourceName	= string.Empty;
				// Takes the first manifest name that has ".Resources." but not
				// ".Properties.Resources.". For "LORVETEC.Resources.Strings.resources" the prefix
				// becomes "LORVETEC". If nothing matches, the manager stays null.
				foreach(string sResourceManifestName in oOurAssembly.GetManifestResourceNames())
				{
					if(sResourceManifestName.IndexOf(".Properties.Resources.") == -1)
					{
						iResourcePathPosition		= sResourceManifestName.IndexOf(".Resources.");
						if (iResourcePathPosition != -1)
						{
							sPrefixResourceName	= sResourceManifestName.Substring(0, iResourcePathPosition);
							break;
						}
					}
				}
				
				if(sPrefixResourceName.Length > 0)
					InitResourceHelper(sPrefixResourceName);
			}
		}
		
		
		public	static	bool	IsInitiated()
		{
			return (ResourceHelper.m_resourceManager != null);
		}
		
		
		/// <summary>
		/// Full path of the host process's main module, so the language file sits beside the
		/// executable, for example "app.exe.language".
		/// </summary>
		private	static	string	ExecutablePath
		{
			get {
		    	return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
		    }
		}
			
		
		public	static	Bitmap	GetBitmap(string sBitmapName)
		{
			Assembly	oOurAssembly		=  typeof(ResourceHelper).Assembly;
			// Until initialization succeeds the prefix is null, and the concatenation yields just
			// ".Resources." plus the name.
			string		sResourcePath		= ResourceHelper.m_prefixResourceName + ".Resources.";
			
			return new Bitmap(oOurAssembly.GetManifestResourceStream(sResourcePath + sBitmapName));
		}
		
		
		public	static	Stream	GetFile(string	sResourceFile)
		{
			Assembly	oOurAssembly		=  typeof(ResourceHelper).Assembly;
			string		sResourcePath		= ResourceHelper.m_prefixResourceName + ".Resources.";
			
			// GetManifestResourceStream returns null when no resource has that name, and that null
			// reaches the caller.
			return oOurAssembly.GetManifestResourceStream(sResourcePath + sResourceFile);
		}

		public	static	bool	SaveFile(string	sResourceFile, string	sFileName)
		{
			try{
				Stream					oSource	= GetFile(sResourceFile);
				Byte[]					Buf		= new Byte[oSource.Length];
				BinaryWriter			oFSDest;

				// Quote characters are stripped so that a quoted path can be passed.
				sFileName					= sFileName.Replace("\"", "");
				// CreateNew makes the call fail, and return false, when the target file already
				// exists.
				oFSDest						= new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));

				oSource.Read((Byte[])Buf, 0, (Int32)oSource.Length);

				oFSDest.Write(Buf);
				oFSDest.Flush();
				oFSDest.Close();

				return true;
			}catch(Exception Err)
			{
				string	px	= Err.Message;
				return false;
			}
		}
		
		
		public	static	Cursor	GetCursor(string sCursorName)
		{
			Assembly	oOurAssembly		=  typeof(ResourceHelper).Assembly;
			string		sResourcePath		= ResourceHelper.m_prefixResourceName + ".Resources.";
			
			return new Cursor(oOurAssembly.GetManifestResourceStream(sResourcePath + sCursorName));
		}
		
		
		public	static	Icon	GetIcon(string sIconName)
		{
			Assembly	oOurAssembly		=  typeof(ResourceHelper).Assembly;
			string		sResourcePath		= ResourceHelper.m_prefixResourceName + ".Resources.";
			
			return new	Icon(oOurAssembly.GetManifestResourceStream(sResourcePath + sIconName));
		}
		
		
		public	static	string	GetString(string	sStringName)
		{
			// Requires IsInitiated() to be true. ResourceManager.GetString returns null for a key
			// that isn't in the table.
			return ResourceHelper.m_resourceManager.GetString(sStringName);
		}
	}
}
