/*
 * Loads and saves KML elements from a plain XML file or from a zip archive. Each override opens
 * the file and passes an XmlDocument to the base class's LoadElements(XmlDocument) or
 * SaveElements(ref XmlDocument) overload.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Fichero KML: el documento se lee y se escribe tal cual.
	/// </summary>
	class cKmlFileIO: cKmlFileIO_base
	{
		protected override bool LoadElements()
		{
			// A missing file returns false instead of throwing.
			if (!File.Exists(m_sFileName)) return false;
			XmlDocument oKmlDocument = new XmlDocument();
			oKmlDocument.Load(m_sFileName);
			return LoadElements(oKmlDocument);
		}

		protected override bool SaveElements()
		{
			XmlDocument oKmlDocument = null;
			// The base overload fills the document through ref; on false nothing is written, so an
			// existing file is left unchanged.
			if (!SaveElements(ref oKmlDocument)) return false;
			oKmlDocument.Save(m_sFileName);
			return true;
		}
	}

	/// <summary>
	/// Fichero KMZ: un zip cuyo primer documento .kml es el KML; se escribe como "doc.kml".
	/// </summary>
	class cKmzFileIO: cKmlFileIO_base
	{
		protected override bool LoadElements()
		{
			if (!File.Exists(m_sFileName)) return false;
			using (ZipArchive oZip = new ZipArchive(File.OpenRead(m_sFileName), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry oEntry in oZip.Entries)
				{
					// The extension test ignores case, and only the first .kml entry found is
					// loaded.
					if (String.Compare(Path.GetExtension(oEntry.FullName), ".kml", true) != 0) continue;
					XmlDocument oKmlDocument = new XmlDocument();
					using (Stream oStream = oEntry.Open())
						oKmlDocument.Load(oStream);
					return LoadElements(oKmlDocument);
				}
			}
			// Reached only when the archive has no .kml entry.
			return false;
		}

		protected override bool SaveElements()
		{
			XmlDocument oKmlDocument = null;
			if (!SaveElements(ref oKmlDocument)) return false;
			// File.Create truncates any existing file, so the new archive holds just doc.kml.
			using (ZipArchive oZip = new ZipArchive(File.Create(m_sFileName), ZipArchiveMode.Create))
			using (Stream oStream = oZip.CreateEntry("doc.kml").Open())
				oKmlDocument.Save(oStream);
			return true;
		}
	}
}
