/*
 * Keeps track of CAD sheet files that are loaded into a 3D workspace as temporary objects, grouped
 * by grid. cDocumentSheets maps each grid Id to a cCADGridSheets, and that maps each leaf name to
 * one cCADGridSheet. A sheet opens its file through cGisFile, wraps it in a c3dFeatureFile,
 * attaches a cTBLColorManager and adds the object to the workspace's object list. A workspace set
 * on the outer collection is passed down to every stored sheet. cTBLColorManager fills each loaded
 * element's "rgbcolor" from a palette indexed by its "color" value, and cCADGridElement carries
 * the per-grid settings that the add calls read.
 */
using System;
using System.IO;
using System.Collections;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	internal class cDocumentSheets
	{
		/// <summary>
		/// Keyed by cCADGridElement.Id (a Guid), with one cCADGridSheets per grid as the value; a
		/// grid's entry is created on its first successful add.
		/// </summary>
		public Hashtable m_mGridLeafs = new Hashtable(51);
        public c3dWorkspace m_oWorkspace = null;

		public cDocumentSheets(){}
		public cDocumentSheets(c3dWorkspace oWorkspace)
		{
			m_oWorkspace = oWorkspace;
		}

		/// <summary>
		/// Pushes the new workspace down to every grid's sheets. A sheet that already holds a
		/// workspace keeps it, so this only attaches sheets that were built while no workspace was
		/// set.
		/// </summary>
		public void SetWorkspace(c3dWorkspace workspace)
		{
			m_oWorkspace = workspace;
            System.Collections.IDictionaryEnumerator enumerator = m_mGridLeafs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cCADGridSheets gridSheets = (cCADGridSheets)enumerator.Value;
                gridSheets.SetWorkspace(m_oWorkspace);
            }
		}

		/// <summary>
		/// Builds the path by joining the grid's CadFolder and the leaf name with a backslash; for
		/// example, folder "maps" and leaf "s1.dxf" give "maps\s1.dxf". Returns false without
		/// touching the map when that file does not exist.
		/// </summary>
		public bool AddLeaf(cCADGridElement grid, string leafName)
		{
			bool bRetVal = false;
			string fileName = grid.CadFolder + @"\" + leafName;
            if (File.Exists(fileName))
            {
                bRetVal = AddLeaf(grid, leafName, fileName, grid.TblFileName);
            }
			return bRetVal;
		}

        /// <summary>
        /// The file is checked again here because callers may pass any path. The grid's bucket is
        /// created only after the file is found, so a missing file never leaves an empty entry.
        /// </summary>
        public bool AddLeaf(cCADGridElement grid, string leafName, string fileName, string tblFileName)
        {
			bool bRetVal = false;
            if (File.Exists(fileName))
            {
                cCADGridSheets gridSheets = (cCADGridSheets)m_mGridLeafs[grid.Id];
                if (gridSheets == null)
                {
                    gridSheets = new cCADGridSheets(m_oWorkspace);
                    m_mGridLeafs.Add(grid.Id, gridSheets);
                }
                bRetVal = gridSheets.AddLeaf(leafName, fileName, grid.FileExtension, grid.CadSRS, tblFileName);
            }
			return bRetVal;
		}

		public bool RemoveLeaf(cCADGridElement grid, string leafName)
		{
			bool bRetVal = false;

            cCADGridSheets gridSheets = (cCADGridSheets)m_mGridLeafs[grid.Id];
            if (gridSheets != null)
            {
				bRetVal = gridSheets.RemoveLeaf(leafName);
            }

			return bRetVal;
		}

		/// <summary>
		/// Searches every grid's sheets and stops at the first grid that reports a match, so only
		/// one entry is dropped even if several grids hold the same object.
		/// </summary>
		public bool RemoveLeaf(c3dObject obj)
		{
			bool bRetVal = false;

            IDictionaryEnumerator enumerator = m_mGridLeafs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cCADGridSheets gridSheets = (cCADGridSheets)enumerator.Value;
                bRetVal = gridSheets.RemoveLeaf(obj);
                if (bRetVal)
                    break;
            }

			return bRetVal;
		}

		/// <summary>
		/// Detaches all of the grid's sheets from the workspace before dropping the grid.
		/// Hashtable.Remove does nothing for an unknown Id.
		/// </summary>
		public void RemoveGridLeafs(Guid gridId)
		{
			cCADGridSheets gridSheets = (cCADGridSheets)m_mGridLeafs[gridId];
            if (gridSheets != null)
            {
				gridSheets.RemoveLeafs();
            }
			m_mGridLeafs.Remove(gridId);
		}

		public void RemoveGrids()
		{
            // Clear runs after the loop because changing the Hashtable while it is being
            // enumerated would make the enumerator throw.
            IDictionaryEnumerator enumerator = m_mGridLeafs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cCADGridSheets gridSheets = (cCADGridSheets)enumerator.Value;
                gridSheets.RemoveLeafs();
            }
			m_mGridLeafs.Clear();
		}

		public bool IsLeafLoaded(cCADGridElement grid, string leafName)
		{
			bool bRetVal = false;

            cCADGridSheets gridSheets = (cCADGridSheets)m_mGridLeafs[grid.Id];
            if (gridSheets != null)
            {
				bRetVal = gridSheets.IsLeafLoaded(leafName);
            }

			return bRetVal;
		}
	}

	internal class cCADGridSheets
	{
		/// <summary>
		/// Keyed by leaf name; a name that is already present is never reloaded or replaced.
		/// </summary>
		private Hashtable m_leafs;
        private c3dWorkspace m_workspace = null;

		public cCADGridSheets()
		{
            m_leafs = new Hashtable(51);
		}
        public cCADGridSheets(c3dWorkspace workspace)
		{
            m_leafs = new Hashtable(51);
            m_workspace = workspace;
		}

		public void SetWorkspace(c3dWorkspace workspace)
		{
			m_workspace = workspace;
            System.Collections.IDictionaryEnumerator enumerator = m_leafs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cCADGridSheet gridSheet = (cCADGridSheet)enumerator.Value;
                gridSheet.SetWorkspace(m_workspace);
            }
		}

		/// <summary>
		/// Returns true even when creating the sheet throws. In that case nothing is stored, so
		/// IsLeafLoaded still reports false. The cleanup in the catch block only has an object to
		/// remove if the constructor succeeded and storing it failed.
		/// </summary>
		public bool AddLeaf(string leafName, string fileName, 
							string fileExtension, int nSRS, string tblFileName)
		{
            cCADGridSheet gridSheet = (cCADGridSheet)m_leafs[leafName];
            if (gridSheet == null)
            {
                try
                {
					gridSheet = new cCADGridSheet(m_workspace, fileName, fileExtension, nSRS, tblFileName);
					m_leafs.Add(leafName, gridSheet);
				}
                catch
                {
					if (gridSheet != null)
						gridSheet.Remove();
				}
			}
			return true;
		}

		public bool RemoveLeaf(string leafName)
		{
			bool bRetVal = false;

			cCADGridSheet gridSheet = (cCADGridSheet)m_leafs[leafName];
            if (gridSheet != null)
            {
				// The workspace removal result is returned, but the name is dropped from the table
				// either way.
				bRetVal = gridSheet.Remove();
				m_leafs.Remove(leafName);
            }

			return bRetVal;
		}

		/// <summary>
		/// Matches on the sheet's 3D object and drops only the table entry. The break right after
		/// Remove is required, because advancing a Hashtable enumerator after a change throws.
		/// </summary>
		public bool RemoveLeaf(c3dObject obj)
		{
			bool bRetVal = false;

            IDictionaryEnumerator enumerator = m_leafs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cCADGridSheet gridSheet = (cCADGridSheet)enumerator.Value;
				if (obj.Equals(gridSheet.m_o3dObject))
                {
					bRetVal = true;
					m_leafs.Remove(enumerator.Key);
					break;
				}
			}

			return bRetVal;
		}

		public void RemoveLeafs()
		{
            // Each sheet is removed from the workspace first; the table is cleared only after
            // enumeration ends.
            IDictionaryEnumerator enumerator = m_leafs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cCADGridSheet gridSheet = (cCADGridSheet)enumerator.Value;
				gridSheet.Remove();
			}
			m_leafs.Clear();
		}

		public bool IsLeafLoaded(string leafName)
		{
			cCADGridSheet gridSheet = (cCADGridSheet)m_leafs[leafName];
			if (gridSheet == null)
			{
				return false;
			}

			return true;
		}
	}

	internal class cCADGridSheet : IDisposable
	{
		public string m_sFileName = "";
		public string m_sFileExtension = "";
		public string m_sTblFileName = "";
		public int m_nSRS;
		public cTBLColorManager m_oColorTable;
        public c3dWorkspace m_oWorkspace = null;
        public c3dObject m_o3dObject = null;

		public cCADGridSheet(c3dWorkspace workspace, string fileName, string fileExtension, int nSRS, string tblFileName)
		{
			// Cleared on purpose so that the SetWorkspace call below passes its null-workspace
			// guard and loads the file.
			m_oWorkspace = null;

			m_sFileName = fileName;
			m_sFileExtension = fileExtension;
			// An empty extension is taken from the file name; for example, "maps\s1.dxf" gives
			// "dxf".
			if (m_sFileExtension == "")
				m_sFileExtension = Path.GetExtension(m_sFileName).TrimStart('.');

			m_nSRS = nSRS;
			m_sTblFileName = tblFileName;
			m_oColorTable = null;

			SetWorkspace(workspace);
		}

		/// <summary>
		/// Drops the color table reference without disposing it, so its event handler stays
		/// attached to the GIS file.
		/// </summary>
		public void Dispose()
		{
			m_oColorTable = null;
			Remove();
		}

		public void SetWorkspace(c3dWorkspace workspace)
		{
			// Runs at most once per sheet: after a workspace is stored, later calls are ignored,
			// even after Remove. If the GIS file fails to open, the workspace is still stored but
			// no object is created.
			if (m_oWorkspace == null)
			{
				m_oWorkspace = workspace;
                if (m_oWorkspace != null)
                {
					// Create grid sheet object
					cGisFile gisFile = new cGisFile();
					if (gisFile.Open(m_sFileName, m_sFileExtension, true, true))
					{
						c3dFeatureFile gridSheet = new c3dFeatureFile();
						gridSheet.SRS = m_nSRS;
						gridSheet.Open(gisFile, m_oWorkspace);
                        m_o3dObject = gridSheet;
						
						c3dFeatureFile featureFile = (c3dFeatureFile)m_o3dObject;
						m_oColorTable = new cTBLColorManager(featureFile.GetGisFile(), m_sTblFileName);

						// Marked temporary before it is added to the workspace's object list.
						m_o3dObject.Temporary = true;
						m_oWorkspace.Objects.Add(m_o3dObject);
					}
					else
					{
						m_o3dObject = null;
					}
				}
			}
		}

		public bool Remove()
		{
			m_oColorTable = null;

			bool bRetVal = false;
			// m_o3dObject is cleared before the workspace removal, so a second call finds nothing
			// and returns false.
			if (m_oWorkspace != null && m_o3dObject != null)
			{
				c3dObject gridSheet = m_o3dObject;
				m_o3dObject = null;

				// Remove grid sheet from workspace objects
				m_oWorkspace.Objects.Remove(gridSheet);
				bRetVal = true;
			}
			return bRetVal;
		}
	}

	/// <summary>
	/// Describes one grid. Id is fixed at construction, either newly generated or supplied.
	/// FileExtension, GridSRS and CadSRS are not set by any constructor, so they start as "" and 0
	/// until assigned.
	/// </summary>
	public class cCADGridElement
	{
		private System.Guid m_id = System.Guid.Empty;
		private string m_sGridName = "";
		private string m_sGridFileName = "";
		private string m_sCadFormat = "";
		private string m_sFileExtension = "";
		private string m_sCadFolder = "";
		private string m_sTblFileName = "";
		private int m_nGridSRS, m_nCadSRS;

		public Guid Id
		{
			get{ return m_id;}
		}

		public string Name
		{
			get{ return m_sGridName;}
			set{ m_sGridName = value;}
		}
        public string GridFileName
        {
            get{ return m_sGridFileName;}
            set{ m_sGridFileName = value;}
        }
        public string CADFormat
        {
            get{ return m_sCadFormat;}
            set{ m_sCadFormat = value;}
        }
        public string FileExtension
        {
            get{ return m_sFileExtension;}
            set{ m_sFileExtension = value;}
        }
        public string CadFolder
        {
            get{ return m_sCadFolder;}
            set{ m_sCadFolder = value;}
        }
        public string TblFileName
        {
			get{ return m_sTblFileName;}
			set{ m_sTblFileName = value;}
        }
		public int GridSRS
		{
			get{ return m_nGridSRS;}
			set{ m_nGridSRS = value;}
		}
		public int CadSRS
		{
			get{ return m_nCadSRS;}
			set{ m_nCadSRS = value;}
		}

		public cCADGridElement() : this("")
		{}

        public cCADGridElement(string name): this(name, "", "", "", "")
		{}

		public cCADGridElement(string name, string gridFileName, string cadFormat, string cadFolder, string tblFileName)
		{
			m_id = Guid.NewGuid();
			m_sGridName = name;
			m_sGridFileName = gridFileName;
            m_sCadFormat = cadFormat;
			m_sCadFolder = cadFolder;
			m_sTblFileName = tblFileName;
		}

		public cCADGridElement(Guid id, string name, string gridFileName, string cadFormat, string cadFolder, string tblFileName)
		{
			m_id = id;
			m_sGridName = name;
			m_sGridFileName = gridFileName;
            m_sCadFormat = cadFormat;
			m_sCadFolder = cadFolder;
			m_sTblFileName = tblFileName;
		}
	}

	internal class cTBLColorManager : IDisposable
	{
		private cGisFile m_oGisFile;
		private int[] m_pColorTable;

		public cTBLColorManager(cGisFile oGisFile, string sTblFileName)
		{
			m_pColorTable = null;
			m_oGisFile = oGisFile;

			// Without a GIS file or an existing palette file, the table stays null and the element
			// handler is never attached, so colors are left as they are.
			if (m_oGisFile != null && File.Exists(sTblFileName))
			{
				m_pColorTable = new int[256];
				FileStream stream = new FileStream(sTblFileName, FileMode.Open, FileAccess.Read);
				byte[] buffer = new byte[stream.Length];
				stream.Read(buffer, 0, (int)stream.Length);
				stream.Close();
				// The file is read as consecutive 3-byte red, green, blue entries, up to 256 of
				// them. A 12-byte file fills entries 0 to 3 and leaves the rest 0; a trailing
				// partial triple and anything past 768 bytes are ignored.
				for(int i = 0; i < (buffer.Length / 3); i++)
				{
					if (i >= m_pColorTable.Length)
						break;
					int r = buffer[i * 3    ];
					int g = buffer[i * 3 + 1];
					int b = buffer[i * 3 + 2];
					m_pColorTable[i] = System.ClassHelper.ToRGB(r, g, b);
				}

                m_oGisFile.OnLoadedElement += new cGisFile.LoadedElementEventHandler(OnLoadedElement);
			}
		}

		public void Dispose()
		{
            if (m_oGisFile != null)
            {
                // A new delegate built from the same target and method compares equal, so this
                // detaches the handler added in the constructor.
                m_oGisFile.OnLoadedElement -= new cGisFile.LoadedElementEventHandler(OnLoadedElement);
			}
			m_oGisFile = null;
			m_pColorTable = null;
		}

		private void OnLoadedElement(cGisFile gisFile, cElement element)
		{
			if (m_pColorTable != null)
			{
				cProperty p1 = element.GetProperty("color");
				cProperty p2 = element.GetProperty("rgbcolor");
                // Both properties must exist. A color index outside 0 to 255 leaves "rgbcolor"
                // unchanged; for example, color 3 takes palette entry 3.
                if (p1 != null && p2 != null)
                {
					int nColor = System.Convert.ToInt32(p1.Value);
					if (nColor >= 0 && nColor < m_pColorTable.Length)
						p2.Value = m_pColorTable[nColor];
				}
			}
		}
	}

	public struct FieldInfo
	{
		public string Name;
		public string Format;
		public string ReplaceString;
	}
}
