using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils
{

	/// <summary>
	/// Utility methods for accessing embedded resources within this assembly.
	/// 
	/// NOTE: CANNOT CHANGE THE ROOT NAME SPACE!!  Also, the embedded 
	/// items must be in a Properties folder, and the resource file 
	/// must be called Resources.resx
	/// </summary>
	internal static class ResourceUtils
	{
		#region PROTECTED METHODS
		/// <summary>
		/// The static constructor runs once, before first use, and builds the one shared resource
		/// manager from whichever manifest name contains ".Properties.Resources".
		/// </summary>
		static ResourceUtils()
		{
			System.Reflection.Assembly oAssembly = typeof(ResourceUtils).Assembly;
			string szBaseName = "";
			string szResourcePropertiesName = ".Properties.Resources";
			string[] pszEmbeddedNames = oAssembly.GetManifestResourceNames();
			
			// find the folder for the resource application's name, this will 
			// find the correct base name! (otherwise error)
			foreach (string szEmbeddedName in pszEmbeddedNames)
			{
				// The first embedded name containing the suffix decides the base name, so the
				// order of manifest names matters when several match.
				int i = szEmbeddedName.IndexOf(szResourcePropertiesName);
				if (i >= 0)
				{
					// Keeps everything up to and including ".Properties.Resources", e.g.
					// "Abc.Properties.Resources.resources" gives "Abc.Properties.Resources".
					szBaseName = szEmbeddedName.Substring(0, i) + szResourcePropertiesName;
					break;
				}
			}

			// the folder we want is further down "Properties.Resources"...
			m_oPropertiesResourceManager = 
				new ResourceManager(szBaseName, oAssembly);
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Access the {Assembly}.Resources resource manager.  
		/// 
		/// PLEASE NOTE: if you modify the Resources file (via 
		/// Visual Studio) (adding, removing, modifying its elements), 
		/// then you need to rebuild this solution before calling 
		/// a resource method such as GetResource(...);
		/// </summary>
		public static ResourceManager m_oPropertiesResourceManager;

		/// <summary>
		/// Gets or sets the resource culture.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static System.Globalization.CultureInfo Culture
		{
			get
			{
				return m_oResourceCulture;
			}
			set
			{
				m_oResourceCulture = value;
			}
		}
		/// <summary>
		/// Left null unless set, in which case lookups use the current UI culture.
		/// </summary>
		private static CultureInfo m_oResourceCulture;

		/// <summary>
		/// Returns the embedded .NET resource, or null if the resource
		/// is not found)
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		public static System.Object GetResource(string resourceName)
		{
			System.Object oResource = 
				m_oPropertiesResourceManager.GetObject(resourceName, m_oResourceCulture);
			return oResource;
		}

		/// <summary>
		/// Returns the given resource as a bitmap, null if resource
		/// does not exist, or non-bitmap resource.
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		public static System.Drawing.Bitmap GetBitmap(string resourceName)
		{
			// Bitmap resources come back as they are, and icon resources are converted to bitmaps;
			// anything else gives null.
			object obj = GetResource(resourceName);
			Bitmap bm = obj as Bitmap;
			if (obj is Icon)
			{
				// why exists Icon's ToBitmap function but not BitMap's ToIcon function?
				bm = ((Icon)obj).ToBitmap();
			}

			return bm;
		}

		/// <summary>
		/// Returns the given resource as a icon, null if resource
		/// does not exist, or non-icon resource.
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		public static System.Drawing.Icon GetIcon(string resourceName)
		{
			System.Object oResource = GetResource(resourceName);
			return oResource as System.Drawing.Icon;
		}

		/// <summary>
		/// Get the embedded resource of a cursor.
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		public static System.Windows.Forms.Cursor GetCursor(string resourceName)
		{
			System.Windows.Forms.Cursor curCursor = null;
			// Cursor data must be stored as a byte array resource, because GetStream returns only
			// byte arrays.
			Stream stream = GetStream(resourceName);
			curCursor = new System.Windows.Forms.Cursor(stream);
			return curCursor;
		}

		/// <summary>
		/// Get the embedded resource as a Stream.
		/// </summary>
		/// <param name="sResourceName"></param>
		/// <returns></returns>
		public static System.IO.Stream GetStream(string sResourceName)
		{
			// Only byte array resources become streams; missing resources and resources of any
			// other type give null.
			System.Object oResource = GetResource(sResourceName);
			Byte[] pBytes = oResource as Byte[];
			if (pBytes == null)
			{
				return null;
			}
			// The stream wraps the resource bytes and can be read from the start.
			return new MemoryStream(pBytes);
		}

		/// <summary>
		/// Saves the embedded resource to the specified file.
		/// </summary>
		/// <param name="sResourceName"></param>
		/// <param name="sFileName">relative to solution base folder</param>
		/// <returns></returns>
		public static bool SaveResource(string sResourceName, string sFileName)
		{
			bool bRH = false;

			Stream strResource = GetStream(sResourceName);
			if (strResource != null)
			{
				// Any exception while creating the folder or writing the file is swallowed and
				// reported only as a false return.
				try
				{
					// be sure destination folder exists
					string sDestinationFolder = Path.GetDirectoryName(Path.GetFullPath(sFileName));
					if (!Directory.Exists(sDestinationFolder))
					{
						Directory.CreateDirectory(sDestinationFolder);
					}

					// save the file
					Byte[] buffer = new Byte[strResource.Length];
					BinaryWriter binaryWriteFile = new BinaryWriter(
						new FileStream(sFileName, FileMode.Create, FileAccess.ReadWrite));
					strResource.Read(buffer, 0, (int)strResource.Length);
					binaryWriteFile.Write(buffer);
					binaryWriteFile.Flush();
					binaryWriteFile.Close();

					// yee hah!
					bRH = true;
				}
				catch
				{
					bRH = false;		// all errors here mean failure
				}
			}

			return bRH;
		}

		/// <summary>
		/// Get embedded resource by name (without folder name).
		/// Return null if it doesn't exist.
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		public static System.IO.Stream GetEmbeddedResource(string resourceName)
		{
			// Looks in the raw manifest resources, not in the .resx resource manager used by
			// GetResource.
			System.Reflection.Assembly oAssembly = typeof(ResourceUtils).Assembly;
			System.IO.Stream stream = null;

			string[] resourceNames = oAssembly.GetManifestResourceNames();
			foreach (string name in resourceNames)
			{
				// Matches the suffix only, so "a.txt" also matches "data.txt"; the first match in
				// manifest order is returned.
				if (name.EndsWith(resourceName))
				{
					stream = oAssembly.GetManifestResourceStream(name);
					break;
				}
			}
			return stream;
		}

		/// <summary>
		/// Save embedded resource by name (without folder name) to disk.
		/// Return true if successful.
		/// </summary>
		/// <param name="resourceName"></param>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		public static bool SaveEmbeddedResource(string resourceName, string sFileName)
		{
			bool bRH = false;

			// Same write steps as SaveResource, but the source is a raw manifest stream.
			Stream strResource = GetEmbeddedResource(resourceName);
			if (strResource != null)
			{
				try
				{
					// be sure destination folder exists
					string sDestinationFolder = Path.GetDirectoryName(Path.GetFullPath(sFileName));
					if (!Directory.Exists(sDestinationFolder))
					{
						Directory.CreateDirectory(sDestinationFolder);
					}

					// save the file
					Byte[] buffer = new Byte[strResource.Length];
					BinaryWriter binaryWriteFile = new BinaryWriter(
						new FileStream(sFileName, FileMode.Create, FileAccess.ReadWrite));
					strResource.Read(buffer, 0, (int)strResource.Length);
					binaryWriteFile.Write(buffer);
					binaryWriteFile.Flush();
					binaryWriteFile.Close();

					// yee hah!
					bRH = true;
				}
				catch
				{
					bRH = false;		// all errors here mean failure
				}
			}

			return bRH;
		}

		#endregion
	}
}
