using System;
using System.Resources;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Text;


namespace LORVETEC.Data
{
	/// <summary>
	/// This class contains methods that manage Resource objects. 
	/// It also provides methods to assist in using resources. 
	/// An object of this class can read both binary and text resources
	/// </summary>
	internal class ResourceHelper
	{			
		private static ResourceManager m_resourceManager = null; 
		private static string m_prefixResourceName;
		
		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Verifies if it has to establish a preferred culture for the application.
		/// If this is the case, the method establishes the preferred culture.
		/// If not, the application establishes the culture by default from the system.
		/// </summary>
		static ResourceHelper()
		{	
			// The culture file sits next to the host executable, so every plug-in in that process
			// shares it.
			string sDefaultLanguageFile = ExecutablePath + ".language";
			// Check if there is a preferred culture for the current application
			if (File.Exists(sDefaultLanguageFile))
			{
				//Preferred culture has set. Read it from file.
				try 
				{
					TextReader tr = new StreamReader(sDefaultLanguageFile,Encoding.ASCII);
					string sLanguage = tr.ReadLine();
					// Expects a "key=value" first line as written by SerializeDefaultCulture; a
					// line without '=' or an empty file throws and is swallowed, leaving the
					// system culture.
					sLanguage = sLanguage.Split(new Char [] { '=' } )[1];
					if (sLanguage !=  null && sLanguage.Length > 0)
					{
						// Establish the preferred culture like current application culture
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(sLanguage);
					}
					// Not reached when an exception occurs above, so the reader stays open in that
					// case.
					tr.Close();
					tr = null;
				}
				catch
				{}
			}

			// Initilizes the resources manager based on the assembly resources
			InitResourceHelper();
		}


		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Serializes current culture in a file so it can be rebuild 
		/// next time was executed
		/// </summary>
		public static void SerializeDefaultCulture()
		{
			string sDefaultLanguageFile = ExecutablePath + ".language";
			CultureInfo oCulture = Thread.CurrentThread.CurrentUICulture;
			string sTwoLetterISOLAnguageName = oCulture.TwoLetterISOLanguageName;
			try 
			{ 
				TextWriter tw = new StreamWriter(sDefaultLanguageFile, false, Encoding.ASCII);
				// Only the two-letter language is kept, so a region such as "en-GB" comes back as
				// neutral "en".
				tw.WriteLine("DefaultLanguage=" + sTwoLetterISOLAnguageName);
				tw.Close();
				tw=null;
			} 
			catch 
			{}
		}


		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Removes the preferred culture of the current application.
		/// </summary>
		public static void UnreleaseDefaultCulture()
		{
			string sDefaultLanguageFile = ExecutablePath + ".language";
			if (File.Exists(sDefaultLanguageFile))
			{
				try{File.Delete(sDefaultLanguageFile);}
				catch{}
			}
		}
		

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initialize the resource manager based on the prefix name of the
		/// resource assembly
		/// </summary>
		public static void InitResourceHelper (string sPrefixResourceName)
		{
			// First initialization wins; later calls with another prefix are ignored.
			if (m_resourceManager == null)
			{
				m_prefixResourceName = sPrefixResourceName;
				m_resourceManager = new ResourceManager(m_prefixResourceName + ".Resources.Strings",
					typeof(ResourceHelper).Assembly);
			}
		}
		
		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initialize the resource manager based on the assembly manifest resources
		/// </summary>
		public static void InitResourceHelper()
		{
			if (m_resourceManager == null)
			{
				Assembly executingAssembly = typeof(ResourceHelper).Assembly;

				string [] sManifestResourceNames = executingAssembly.GetManifestResourceNames();
				int iPos;
				string sPrefixResourceName = String.Empty;
				// Searches the right prefix (prefix resource and is not prefix properties.resources)
				foreach (string sResourceName in sManifestResourceNames)
				{
					// Skips the project's Properties.Resources so the prefix comes from the
					// hand-made Resources folder; first match in manifest order decides.
					if (sResourceName.IndexOf(".Properties.Resources.") != -1)
						continue;
					if ((iPos = sResourceName.IndexOf(".Resources.")) != -1)
					{
						sPrefixResourceName = sResourceName.Substring(0,iPos);
						break;
					}
				}
				// If no resource matches, the manager stays null and GetString throws a
				// NullReferenceException.
				if (sPrefixResourceName.Length>0)
				{
					InitResourceHelper(sPrefixResourceName);
				}
			}
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Verifies if the resource manager has been initialized
		/// </summary>
		public static bool IsInitiated()
		{
			return (m_resourceManager != null);
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the default Bitmap in the file  
		/// </summary>
		/// <param name="sBitmapName">Bitmap name</param>
		public static Bitmap GetBitmap (string sBitmapName)
		{
			Assembly executingAssembly = typeof(ResourceHelper).Assembly;
			// Uses the prefix found at initialization; resource names are case-sensitive and must
			// include the extension.
			string sFullResourceFile = m_prefixResourceName + ".Resources." + sBitmapName;
			return new Bitmap(executingAssembly.GetManifestResourceStream(sFullResourceFile));
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the Stream associated with the resource file
		/// </summary>
		/// <param name="sResourceFile">Name of resource file</param>
		/// <returns></returns>
		public static Stream GetFile (string sResourceFile)
		{
			Assembly executingAssembly = typeof(ResourceHelper).Assembly;
			string sFullResourceFile = m_prefixResourceName + ".Resources." + sResourceFile;
			return executingAssembly.GetManifestResourceStream(sFullResourceFile);
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Saves the resource associated to file in another file with the 
		/// name received like parameter.
		/// Returns false if the destination file already exits.
		/// </summary>
		/// <param name="sResourceFile"></param>
		/// <param name="sFileName"></param>
		public static bool SaveFile (string sResourceFile, string sFileName)
		{
			try
			{
				Stream sourceStream = GetFile(sResourceFile);
				byte[] source = new byte[sourceStream.Length];

				sFileName = sFileName.Replace("\"","");
				// CreateNew makes this fail, and return false, when the target already exists.
				BinaryWriter bf = new BinaryWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.ReadWrite));
				// A single Read may return fewer bytes than requested; the buffer is written whole
				// regardless.
				sourceStream.Read(source, 0, (int) sourceStream.Length);
				bf.Write(source);
				bf.Flush();
                bf.Close();
				return true;
			}
			catch(Exception ex)
			{
                string message = ex.Message;
				return false;
			}
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the default Cursor in the file  
		/// </summary>
		/// <param name="sCursorName">Cursor name</param>
		public static Cursor GetCursor (string sCursorName)
		{
			Assembly executingAssembly = typeof(ResourceHelper).Assembly;
			string sFullResourceFile = m_prefixResourceName + ".Resources." + sCursorName;
			return new Cursor(executingAssembly.GetManifestResourceStream(sFullResourceFile));
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the default Icon in the file  
		/// </summary>
		/// <param name="sIconName">Icon name</param>
		public static Icon GetIcon (string sIconName)
		{
			Assembly executingAssembly = typeof(ResourceHelper).Assembly;
			string sFullResourceFile = m_prefixResourceName + ".Resources." + sIconName;
			return new Icon(executingAssembly.GetManifestResourceStream(sFullResourceFile));
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the String represented by its name
		/// </summary>
		/// <param name="sStringName">Name of string</param>
		public static string GetString (string sStringName)
		{
			// Returns null for an unknown name; throws if no resource manager was initialized.
			return m_resourceManager.GetString (sStringName);
		}
		/// <summary>Executing file path</summary>
		private static string ExecutablePath 
		{
			get 
			{
				// Path of the host process, not of this assembly.
				return Process.GetCurrentProcess().MainModule.FileName;
			}
		}
	}
}
