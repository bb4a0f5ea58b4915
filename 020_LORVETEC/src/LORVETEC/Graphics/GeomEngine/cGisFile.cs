/*
 * Keeps an open GIS source and its in-memory element cache in step. Open picks an IGisRecordset
 * for a source name, or wraps given elements in an IMemRecordset, then primes the cFeatureCursor,
 * the bounds and a quad-tree. Each edit goes to the recordset first and, once accepted, to the
 * cursor, bounds and temporary tree, setting NeedFlushing until Save writes the index. Loads pass
 * through OnApplyTransform and writes to file sources through OnResetTransform. Search narrows
 * candidates by the trees before testing geometry and GeoSQL.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

using LORVETEC.Catalog.GeoSQL;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Fichero GIS: fachada sobre un IGisRecordset (el formato) y un cFeatureCursor (los
	/// elementos cargados y su quad-tree). Los elementos del cursor están en coordenadas de
	/// mundo (OnApplyTransform); el recordset guarda coordenadas de fichero (OnResetTransform).
	/// </summary>
	public class cGisFile : IDisposable
	{
		public delegate void AddedElementEventHandler(cElement oElement, int index, int itotCount);
		public delegate void UpdatedElementEventHandler(cElement oElement, int index, int itotCount);
		public delegate void LoadedElementEventHandler(cGisFile oGisFile, cElement oElement);
		public delegate cRelGeoDBInfo GettingLkHandlerEventHandler(int idFeature);

		public event AddedElementEventHandler OnAddedElement;
		public event UpdatedElementEventHandler OnUpdatedElement;
		public event UpdatedElementEventHandler OnUpdatedElementAttribute;
		public event UpdatedElementEventHandler OnDeletedElement;
		public event LoadedElementEventHandler OnLoadedElement;
		public event GettingLkHandlerEventHandler OnGettingLkHandler;
		public event EventHandler OnClosing;
		public event tPoint3D.ApplyTransformEventHandler OnApplyTransform;
		public event tPoint3D.ApplyTransformEventHandler OnResetTransform;

		/// <summary>
		/// Marks an in-memory session. SourceType reports Unknown for it, and the load, save and
		/// transform paths skip their file-only steps when it is set.
		/// </summary>
		internal const string MEMORY_SOURCE = "__memory__";

		internal string m_sSourceName = string.Empty;
		private IGisRecordset m_oRecordset = null;
		private cFeatureCursor m_oFeatureCursor = new cFeatureCursor();
		private bool m_bReadOnly = true;
		private int m_iSRS = 0;
		/// <summary>
		/// Set by AppendElement, UpdateElement and DeleteElement; cleared by Save and
		/// CancelFlushing.
		/// </summary>
		private bool m_bNeedFlushing = false;

		/// <summary>Cobertura de los elementos (coordenadas de mundo).</summary>
		public cExtent pBounds = new cExtent(true);
		/// <summary>Información de relación con bases de datos GeoLk/GeoIx.</summary>
		public cRelGeoDBInfo RelGeoDBInfo = null;
		/// <summary>Estado del fichero: Transformed cuando tiene transformadores asignados.</summary>
		public eGeometryStates State = eGeometryStates.None;

		public cGisFile()
		{
		}

		public cGisFile(cElements oElements, bool bReadOnly, cFieldsDef oTableDef, bool bBuildQuadTree)
		{
			Open(oElements, bReadOnly, oTableDef, bBuildQuadTree);
		}

		/// <summary>
		/// An open source is closed first, which raises OnClosing; the cursor is disposed in either
		/// case.
		/// </summary>
		public void Dispose()
		{
			if (IsOpen()) Close();
			m_oFeatureCursor.Dispose();
		}

		#region Propiedades
		public IGisRecordset Recordset { get { return m_oRecordset; } }
		public cFeatureCursor FeatureCursor { get { return m_oFeatureCursor; } }
		public string SourceName { get { return m_sSourceName; } }

		public eSourceTypes SourceType
		{
			get
			{
				// The memory marker and an empty name have no type; any other name is classified
				// by IGisRecordset.
				if (m_sSourceName == MEMORY_SOURCE || m_sSourceName.Length == 0) return eSourceTypes.Unknown;
				return IGisRecordset.TypeOfSource(m_sSourceName);
			}
		}

		public int SRS
		{
			get { return m_iSRS; }
			set { m_iSRS = value; }
		}

		public bool IsOpen()
		{
			return m_oRecordset != null && m_oRecordset.IsOpen();
		}

		public bool IsReadOnly()
		{
			return m_bReadOnly;
		}
		#endregion

		#region Abrir, crear, guardar y cerrar
		public bool Open(string sSourceName, bool bReadOnly)
		{
			return Open(sSourceName, bReadOnly, true);
		}

		/// <summary>
		/// Abre el fuente. Con bLoadSpatialIndex se lee el '.tl3x' vigente o, si no lo hay,
		/// se construye el quad-tree en memoria.
		/// </summary>
		public bool Open(string sSourceName, bool bReadOnly, bool bLoadSpatialIndex)
		{
			// Reopening closes the current source first, which raises OnClosing.
			if (IsOpen()) Close();

			// The recordset receives the decoded name, while m_sSourceName keeps the form the
			// caller passed in.
			string sName = DecodeConnectionString(sSourceName);
			IGisRecordset oRecordset = IGisRecordset.RcstOfSource(sName);
			if (oRecordset == null || !oRecordset.Open(sName, bReadOnly, null))
				return false;

			m_oRecordset = oRecordset;
			m_sSourceName = sSourceName;
			m_bReadOnly = bReadOnly;
			// An SRS already set on the file, for example by AssignTransformers or SaveAs, wins
			// over the one the source reports.
			if (m_iSRS == 0) m_iSRS = oRecordset.GetSRS(sName);
			// The cursor gets only the record count here, not any elements.
			m_oFeatureCursor.InitInfo(this, oRecordset.GetRecordCount());
			// The recordset's extent is in file coordinates; ApplyExtent moves it to world
			// coordinates before it becomes pBounds.
			pBounds = ApplyExtent(oRecordset.GetExtent());

			// If no usable index file is read, a tree is built in memory from pBounds and the
			// element count. With bLoadSpatialIndex false there is no tree, and Candidates returns
			// every index.
			if (bLoadSpatialIndex && !LoadQuadTree())
				BuildQuadTree();
			return true;
		}

		public bool Open(string sSourceName, string sUseExtension, bool bReadOnly, bool bLoadSpatialIndex)
		{
			// For example "roads.shp" with "dbf" opens "roads.dbf"; a null or empty extension
			// leaves the name as it is.
			if (sUseExtension != null && sUseExtension.Length > 0)
				sSourceName = Path.ChangeExtension(sSourceName, sUseExtension);
			return Open(sSourceName, bReadOnly, bLoadSpatialIndex);
		}

		public bool Open(string sSourceName, cRelGeoDBInfo oRelGeoDBInfo, bool bReadOnly, bool bLoadSpatialIndex)
		{
			// The relation info is stored before opening and stays set even when Open fails.
			RelGeoDBInfo = oRelGeoDBInfo;
			return Open(sSourceName, bReadOnly, bLoadSpatialIndex);
		}

		/// <summary>
		/// Abre una sesión en memoria con los elementos dados (ya en coordenadas de mundo).
		/// </summary>
		public bool Open(cElements oElements, bool bReadOnly, cFieldsDef oTableDef, bool bBuildQuadTree)
		{
			if (IsOpen()) Close();

			// The elements are taken as already in world coordinates, so no transform is applied
			// on this path.
			IMemRecordset oMemRecordset = new IMemRecordset(oElements, bReadOnly, oTableDef);
			m_oRecordset = oMemRecordset;
			m_sSourceName = MEMORY_SOURCE;
			m_bReadOnly = bReadOnly;
			// The cursor gets its own list holding the same element objects. Each id is then set
			// to its list position, matching the cursor indexes that Search and the edit methods
			// use.
			m_oFeatureCursor.InitInfo(this, new cElements(oElements));
			for (int i = 0; i < oElements.Count; i++) oElements[i].id = i;
			oMemRecordset.OwnerFile = this;
			// Bounds come straight from the elements, without ApplyExtent, because they are
			// already in world coordinates.
			pBounds = oElements.GetExtent();

			if (bBuildQuadTree) BuildQuadTree();
			return true;
		}

		public bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			if (IsOpen()) Close();

			string sName = DecodeConnectionString(sSourceName);
			IGisRecordset oRecordset = IGisRecordset.RcstOfSource(sName);
			// Create may leave the recordset open or closed; if it is closed, it is opened for
			// writing with the same user parameters.
			if (oRecordset == null || !oRecordset.Create(sName, oSeedRecordset, oUserParameters))
				return false;
			if (!oRecordset.IsOpen() && !oRecordset.Open(sName, false, oUserParameters))
				return false;

			m_oRecordset = oRecordset;
			m_sSourceName = sSourceName;
			m_bReadOnly = false;
			// A new source starts with no elements, dummy bounds and no quad-tree.
			m_oFeatureCursor.InitInfo(this, new cElements());
			pBounds = new cExtent(true);
			return true;
		}

		public bool Create(string sSourceName, eShapeFileType eShapeType, cFieldsDef oTableDef, Hashtable oUserParameters)
		{
			// The seed recordset definition is built from the shape type and the fields.
			return Create(sSourceName, IGisRecordset.MakeRecordsetDef(eShapeType, oTableDef), oUserParameters);
		}

		public bool Create(string sSourceName, eShapeFileType eShapeType, bool bMustBe3D, cFieldsDef oTableDef, Hashtable oUserParameters)
		{
			// A 2D type such as Line becomes LineZ; types that are already 3D are left alone.
			if (bMustBe3D && !IGisRecordset.Is3D(eShapeType))
				eShapeType = To3DShapeType(eShapeType);
			return Create(sSourceName, eShapeType, oTableDef, oUserParameters);
		}

		private static eShapeFileType To3DShapeType(eShapeFileType eShapeType)
		{
			// Multipart point types become MultiPointZ and single points PointZ; a type that is
			// neither point, line nor polygon is returned unchanged.
			if (IGisRecordset.IsPointType(eShapeType))
				return IGisRecordset.IsMulPartType(eShapeType) ? eShapeFileType.MultiPointZ : eShapeFileType.PointZ;
			if (IGisRecordset.IsLineType(eShapeType)) return eShapeFileType.LineZ;
			if (IGisRecordset.IsPolygonType(eShapeType)) return eShapeFileType.PolygonZ;
			return eShapeType;
		}

		/// <summary>
		/// Guarda el índice espacial del fichero, si el formato lo admite y hay quad-tree.
		/// Los elementos se escriben en el recordset al añadir/actualizar/borrar.
		/// </summary>
		public bool Save()
		{
			// The flag is cleared first, even when nothing is written: file closed, no tree,
			// memory session, or a format without an index file.
			m_bNeedFlushing = false;
			if (!IsOpen() || m_oFeatureCursor.QuadTree == null || m_sSourceName == MEMORY_SOURCE)
				return false;
			if (!IGisRecordset.CanGetIndexFileName(m_sSourceName))
				return false;
			return SaveQuadTree();
		}

		/// <summary>
		/// Hay elementos añadidos, actualizados o borrados desde que se abrió o guardó el fichero
		/// (el recordset ya los tiene escritos; falta guardar el índice espacial).
		/// </summary>
		public bool NeedFlushing
		{
			get { return m_bNeedFlushing; }
		}

		/// <summary>Da por descartados los cambios pendientes: el índice espacial no se guarda.</summary>
		public void CancelFlushing()
		{
			m_bNeedFlushing = false;
		}

		public void SaveAndClose()
		{
			SaveAndClose(false);
		}

		public void SaveAndClose(bool bDeleteSpatialFiles)
		{
			string sSourceName = m_sSourceName;
			// With bDeleteSpatialFiles the index is not saved, and the existing index file is
			// deleted after closing; otherwise the index is saved before closing.
			if (!bDeleteSpatialFiles) Save();
			Close();
			if (bDeleteSpatialFiles) DeleteQuadTree(sSourceName);
		}

		public bool SaveAs(string sNewSourceName, Hashtable oUserParameters, bool bReopenAsNew)
		{
			return SaveAs(sNewSourceName, oUserParameters, bReopenAsNew, null);
		}

		/// <summary>
		/// Copia todos los elementos a un nuevo fuente con la misma estructura.
		/// </summary>
		public bool SaveAs(string sNewSourceName, Hashtable oUserParameters, bool bReopenAsNew, AddedElementEventHandler fnProgress)
		{
			if (!IsOpen()) return false;

			cGisFile oNewFile = new cGisFile();
			// The new file shares this file's transforms and SRS, so the world-coordinate clones
			// are reset to file coordinates the same way when they are written.
			oNewFile.OnApplyTransform = this.OnApplyTransform;
			oNewFile.OnResetTransform = this.OnResetTransform;
			oNewFile.SRS = this.SRS;
			if (!oNewFile.Create(sNewSourceName, m_oRecordset, oUserParameters))
				return false;
			if (fnProgress != null) oNewFile.OnAddedElement += fnProgress;

			// The count is read once before the loop. Elements flagged Deleted are skipped, so the
			// copy holds only live elements.
			for (int i = 0, n = m_oFeatureCursor.NumElements; i < n; i++)
			{
				cElement oElement = m_oFeatureCursor.GetElement(i, true);
				if ((oElement.State & eGeometryStates.Deleted) != 0) continue;
				// Each element is cloned so the new cursor shares no objects with this one. No
				// spatial index is updated during the copy, and the new cursor's last entry is
				// released right after each append.
				oNewFile.AppendElement(oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone), false);
				oNewFile.FeatureCursor.ReleaseElement(oNewFile.FeatureCursor.NumElements - 1);
			}
			if (fnProgress != null) oNewFile.OnAddedElement -= fnProgress;
			oNewFile.Close();
			oNewFile.Dispose();

			// Reopening switches this object to the new source in the same read-only mode, with
			// the index loaded or built; a failed open returns false.
			if (bReopenAsNew)
				return Open(sNewSourceName, m_bReadOnly, true);
			return true;
		}

		public void Close()
		{
			// OnClosing fires before the recordset is closed, so handlers still see an open file.
			if (OnClosing != null) OnClosing(this, EventArgs.Empty);
			if (m_oRecordset != null)
			{
				m_oRecordset.Close();
				m_oRecordset = null;
			}
			// The cursor is disposed and the bounds are reset to dummy, while m_sSourceName and
			// RelGeoDBInfo keep their values.
			m_oFeatureCursor.Dispose();
			pBounds = new cExtent(true);
		}
		#endregion

		#region Transformaciones
		public bool AssignTransformers(tPoint3D.ApplyTransformEventHandler fnApplyTransform, tPoint3D.ApplyTransformEventHandler fnResetTransform)
		{
			OnApplyTransform = fnApplyTransform;
			OnResetTransform = fnResetTransform;
			// Transformed is set when either handler is given and cleared only when both are null.
			if (fnApplyTransform != null || fnResetTransform != null)
				State |= eGeometryStates.Transformed;
			else
				State &= ~eGeometryStates.Transformed;
			// Only for open file sources are the bounds recomputed from the recordset's extent
			// through the new apply handler; memory sessions keep their pBounds.
			if (IsOpen() && m_sSourceName != MEMORY_SOURCE)
				pBounds = ApplyExtent(m_oRecordset.GetExtent());
			// Returns true only when an apply handler exists; a reset handler alone returns false
			// even though State holds Transformed.
			return fnApplyTransform != null;
		}

		public bool AssignTransformers(cGisFile oOwnerFile)
		{
			if (oOwnerFile == null) return false;
			m_iSRS = oOwnerFile.SRS;
			return AssignTransformers(oOwnerFile.OnApplyTransform, oOwnerFile.OnResetTransform);
		}

		public IGorgObject ApplyTransform(IGorgObject oObject)
		{
			return (OnApplyTransform != null) ? OnApplyTransform(oObject) : oObject;
		}

		public IGorgObject ResetTransform(IGorgObject oObject)
		{
			return (OnResetTransform != null) ? OnResetTransform(oObject) : oObject;
		}

		public void ApplyTransformToElement(cElement oElement)
		{
			if (OnApplyTransform == null) return;
			OnApplyTransform(oElement);
			// The extent is cleared because the points moved; LoadElement and LoadExtent call
			// GetExtent right after this.
			oElement.pExtent = null;
		}

		private cExtent ApplyExtent(cExtent oExtent)
		{
			if (oExtent == null) return new cExtent(true);
			// A dummy extent is not transformed. Every path returns a new cExtent, so the result
			// can become pBounds without sharing the recordset's object.
			if (OnApplyTransform == null || oExtent.IsDummy()) return new cExtent(oExtent);
			return (cExtent) OnApplyTransform(new cExtent(oExtent));
		}
		#endregion

		#region Lectura de elementos
		public bool LoadElement(cElement oElement, int index, bool bReadingProperties)
		{
			if (!IsOpen()) return false;
			// Memory elements live in the cursor already, so there is nothing to read.
			if (m_sSourceName == MEMORY_SOURCE) return true;

			// The id is set to the index before reading, so the loaded element carries its cursor
			// position.
			oElement.id = index;
			if (!m_oRecordset.GetElement(index, oElement, bReadingProperties))
				return false;
			ApplyTransformToElement(oElement);
			oElement.GetExtent();
			if (OnLoadedElement != null) OnLoadedElement(this, oElement);
			return true;
		}

		public bool LoadExtent(cElement oElement, int index)
		{
			if (!IsOpen()) return false;
			// An element that already has an extent needs nothing more. A memory element computes
			// its extent from its own geometry.
			if (oElement.pExtent != null) return true;
			if (m_sSourceName == MEMORY_SOURCE) { oElement.GetExtent(); return true; }
			// For file sources only the element definition is read, without properties, then
			// transformed so its extent is in world coordinates.
			if (!m_oRecordset.GetElementDef(index, oElement))
				return false;
			ApplyTransformToElement(oElement);
			oElement.GetExtent();
			return true;
		}

		/// <summary>Libera la geometría leída sólo para calcular la cobertura.</summary>
		public void ClearExtent(cElement oElement)
		{
			if (m_sSourceName == MEMORY_SOURCE) return;
			oElement.pExtent = null;
			// Replacing the geometry with empty parts drops the points that LoadExtent read;
			// memory elements are left untouched.
			oElement.Geometry = new cParts();
		}

		public cFieldsDef GetTableDef()
		{
			return IsOpen() ? m_oRecordset.GetTableDef() : null;
		}

		public cElements ToElements()
		{
			// The list holds the cursor's own element objects, not copies, leaving out those
			// flagged Deleted.
			cElements oElements = new cElements(m_oFeatureCursor.NumElements);
			for (int i = 0, n = m_oFeatureCursor.NumElements; i < n; i++)
			{
				cElement oElement = m_oFeatureCursor.GetElement(i, true);
				if ((oElement.State & eGeometryStates.Deleted) == 0)
					oElements.Add(oElement);
			}
			return oElements;
		}

		public IMemRecordset MakeRecordset(cElements oElements)
		{
			return new IMemRecordset(this, oElements, m_bReadOnly);
		}
		#endregion

		#region Búsquedas
		public cElements Search(string sSQLWhere)
		{
			return Search(null, eSearchingModes.None, sSQLWhere, null);
		}

		public cElements Search(string sSQLWhere, Hashtable mConvAttrToFdNames)
		{
			return Search(null, eSearchingModes.None, sSQLWhere, mConvAttrToFdNames);
		}

		public cElements Search(object oSearchObject, eSearchingModes eSearchingMode)
		{
			return Search(oSearchObject, eSearchingMode, string.Empty, null);
		}

		public cElements Search(object oSearchObject, eSearchingModes eSearchingMode, string sSQLWhere)
		{
			return Search(oSearchObject, eSearchingMode, sSQLWhere, null);
		}

		/// <summary>
		/// Busca los elementos que cumplen la relación espacial con el objeto (cExtent, tPoint3D,
		/// cElement o cElements; null = todos) y la condición GeoSQL (vacía = todos).
		/// </summary>
		public cElements Search(object oSearchObject, eSearchingModes eSearchingMode, string sSQLWhere, Hashtable mConvAttrToFdNames)
		{
			cElements oResult = new cElements();
			if (!IsOpen()) return oResult;

			ArrayList oDefs = null;
			// A blank clause means no attribute filter; otherwise the clause is parsed once,
			// before the loop.
			if (sSQLWhere != null && sSQLWhere.Trim().Length > 0)
				oDefs = GeoSQLHandler.ResolveSQLWhere(sSQLWhere).SQLDefs;

			cExtent oSearchExtent = SearchExtentOf(oSearchObject);
			foreach (int index in Candidates(oSearchExtent))
			{
				// This is a bounding-box prefilter: only the element's definition is loaded and
				// its extent compared before the full element is fetched.
				if (oSearchExtent != null)
				{
					cElement oDef = m_oFeatureCursor.GetElement(index);
					if (!LoadExtent(oDef, index) || !oSearchExtent.Overlaps2D(oDef.GetExtent()))
						continue;
				}
				cElement oElement = m_oFeatureCursor.GetElement(index, true);
				if ((oElement.State & eGeometryStates.Deleted) != 0) continue;
				// With eSearchingModes.None, overlap of the bounding boxes is enough.
				if (oSearchObject != null && !CheckSpatial(oElement, oSearchObject, eSearchingMode)) continue;
				// The element passes when any one of the parsed GeoSQL definitions matches it.
				if (oDefs != null && !EvalDefs(oDefs, oElement, mConvAttrToFdNames)) continue;
				oResult.Add(oElement);
			}
			return oResult;
		}

		private static cExtent SearchExtentOf(object oSearchObject)
		{
			if (oSearchObject is cExtent) return (cExtent) oSearchObject;
			if (oSearchObject is tPoint3D)
			{
				tPoint3D pt = (tPoint3D) oSearchObject;
				return new cExtent(pt.x, pt.y, pt.x, pt.y);
			}
			if (oSearchObject is cElement) return ((cElement) oSearchObject).GetExtent();
			if (oSearchObject is cElements) return ((cElements) oSearchObject).GetExtent();
			return null;
		}

		private ICollection Candidates(cExtent oSearchExtent)
		{
			int n = m_oFeatureCursor.NumElements;
			// Without a search box or a tree, every index from 0 to NumElements-1 is a candidate.
			if (oSearchExtent == null || m_oFeatureCursor.QuadTree == null)
			{
				int[] pAll = new int[n];
				for (int i = 0; i < n; i++) pAll[i] = i;
				return pAll;
			}
			// Keying a SortedList by index drops duplicates and returns the candidates in
			// ascending order. Elements appended after the tree was built are found through the
			// temporary tree.
			SortedList oFound = new SortedList();
			CollectQuadRefs(m_oFeatureCursor.QuadTree, oSearchExtent, oFound);
			// Elementos añadidos tras construir el árbol.
			if (m_oFeatureCursor.TempTree != null)
				CollectQuadRefs(m_oFeatureCursor.TempTree.ToQuadTree(), oSearchExtent, oFound);
			return oFound.Keys;
		}

		private static void CollectQuadRefs(cQuad oQuad, cExtent oSearchExtent, SortedList oFound)
		{
			// A quad whose box misses the search box is skipped with its whole subtree; an index
			// referenced by several quads is kept once.
			if (oQuad == null || !oQuad.GetExtent().Overlaps2D(oSearchExtent)) return;
			foreach (int index in oQuad.RefsElements)
				if (!oFound.ContainsKey(index)) oFound.Add(index, null);
			foreach (cQuad oChild in oQuad.pcChilds)
				CollectQuadRefs(oChild, oSearchExtent, oFound);
		}

		private static bool CheckSpatial(cElement oElement, object oSearchObject, eSearchingModes eSearchingMode)
		{
			if (eSearchingMode == eSearchingModes.None) return true;
			// A collection matches when any one of its elements matches.
			if (oSearchObject is cElements)
			{
				foreach (cElement oTst in (cElements) oSearchObject)
					if (CheckSpatial(oElement, oTst, eSearchingMode)) return true;
				return false;
			}
			if (oSearchObject is cElement)
				return oElement.CheckSpatial(eSearchingMode, (cElement) oSearchObject);
			if (oSearchObject is tPoint3D)
			{
				tPoint3D pt = (tPoint3D) oSearchObject;
				// Only a polygon in Contains mode gets an exact point-in-polygon test; every other
				// case tests the point against the element's bounding box.
				if (eSearchingMode == eSearchingModes.Contains && oElement.Type == eGeometryTypes.Polygon)
					return oElement.IsPointContained(pt);
				return oElement.GetExtent().Contains2D(pt);
			}
			// The remaining case is a cExtent. Within means the element's box lies inside the
			// search box, Contains the reverse, and any other mode means plain overlap.
			cExtent oExtent = (cExtent) oSearchObject;
			if (eSearchingMode == eSearchingModes.Within) return oExtent.Contains2D(oElement.GetExtent());
			if (eSearchingMode == eSearchingModes.Contains) return oElement.GetExtent().Contains2D(oExtent);
			return oExtent.Overlaps2D(oElement.GetExtent());
		}

		private static bool EvalDefs(ArrayList oDefs, cElement oElement, Hashtable mConvAttrToFdNames)
		{
			foreach (GeoSQLDefinition oDef in oDefs)
				if (oDef.EvalSQL(oElement, mConvAttrToFdNames)) return true;
			return false;
		}

		private cGeoSQLFilterDlg m_oFilterDlg = null;

		/// <summary>El diálogo de filtro GeoSQL del fichero (se reutiliza mientras no se destruya).</summary>
		public cGeoSQLFilterDlg GetFilterDlg()
		{
			return GetFilterDlg(-9999, RelGeoDBInfo, null);
		}

		public cGeoSQLFilterDlg GetFilterDlg(int idFeature, cRelGeoDBInfo oRelGeoDBInfo, cGeoSQLFilterDlg.SearchedElementsEventHandler fnSearchedEventHandler)
		{
			// The cached dialog is reused only while it is alive, built for the same feature id
			// and holding the same relation-info object, compared by reference. Otherwise a new
			// dialog replaces it.
			if (m_oFilterDlg == null || m_oFilterDlg.IsDisposed || m_oFilterDlg.FeatureId != idFeature || m_oFilterDlg.RelGeoDBInfo != oRelGeoDBInfo)
				m_oFilterDlg = new cGeoSQLFilterDlg(Path.GetFileName(SourceName), this, idFeature, oRelGeoDBInfo);
			if (fnSearchedEventHandler != null)
				m_oFilterDlg.OnSearchedElements += fnSearchedEventHandler;
			return m_oFilterDlg;
		}

		public bool HasVisibleFilterDlg()
		{
			return m_oFilterDlg != null && !m_oFilterDlg.IsDisposed && m_oFilterDlg.Visible;
		}
		#endregion

		#region Edición de elementos
		/// <summary>
		/// Añade un elemento (en coordenadas de mundo) al fichero y al cursor. Con
		/// bUpdateSpatialIndex su cobertura entra en el árbol temporal del cursor.
		/// </summary>
		public cElement AppendElement(cElement oElement, bool bUpdateSpatialIndex)
		{
			if (!IsOpen() || m_bReadOnly) return null;

			m_oRecordset.PrepareFeatureID(oElement, this);
			int index;
			if (m_sSourceName == MEMORY_SOURCE)
				index = m_oRecordset.AppendElement(oElement, null);
			else
			{
				// A file source receives a copy reset to file coordinates, while the caller's
				// element stays in world coordinates and is the one placed in the cursor.
				cElement oFileElement = ToFileElement(oElement);
				index = m_oRecordset.AppendElement(oFileElement, null);
			}
			// A negative index from the recordset means the write failed; the cursor, bounds and
			// flags are left untouched.
			if (index < 0) return null;

			// The id becomes the element's cursor position: with 2 elements already in the cursor,
			// the new one gets id 2.
			oElement.id = m_oFeatureCursor.NumElements;
			m_oFeatureCursor.m_oElements.Add(oElement);
			// Keeps the feature-id list parallel to the element list when the cursor has one.
			if (m_oFeatureCursor.m_oIdFtElements != null) m_oFeatureCursor.m_oIdFtElements.Add(oElement.idFeature);
			// Bounds only grow here; deleting an element never shrinks them.
			pBounds.Add(oElement.GetExtent());
			if (bUpdateSpatialIndex && m_oFeatureCursor.QuadTree != null)
			{
				// New extents go into a temporary tree beside the main one, which Candidates
				// searches as well.
				if (m_oFeatureCursor.TempTree == null) m_oFeatureCursor.TempTree = new cTempTree(m_oFeatureCursor);
				m_oFeatureCursor.TempTree.AppendElement(oElement.GetExtent());
			}
			m_bNeedFlushing = true;
			if (OnAddedElement != null) OnAddedElement(oElement, oElement.id, m_oFeatureCursor.NumElements);
			return oElement;
		}

		public cElement AppendElement(cElement oElement, tPoint3D tOffset, bool bUpdateSpatialIndex)
		{
			// A zero offset leaves the element as it is. Otherwise the caller's element is moved
			// in place and its extent cleared.
			if (tOffset.x != 0 || tOffset.y != 0 || tOffset.z != 0)
			{
				oElement.Translate(tOffset.x, tOffset.y, tOffset.z);
				oElement.pExtent = null;
			}
			return AppendElement(oElement, bUpdateSpatialIndex);
		}

		public bool AppendElements(IGisRecordset oRecordset, bool bUpdateSpatialIndex)
		{
			cElements oElements = ElementsOf(oRecordset);
			bool bOk = true;
			// Every element is tried even after a failure; the result is false if any append
			// failed.
			foreach (cElement oElement in oElements)
				bOk &= AppendElement(oElement, bUpdateSpatialIndex) != null;
			return bOk;
		}

		public cElement UpdateElement(int index, cElement oElement, bool bUpdateSpatialIndex)
		{
			if (!IsOpen() || m_bReadOnly || index < 0 || index >= m_oFeatureCursor.NumElements) return null;

			m_oRecordset.PrepareFeatureID(oElement, this);
			cElement oFileElement = (m_sSourceName == MEMORY_SOURCE) ? oElement : ToFileElement(oElement);
			// A negative result from the recordset leaves the cursor unchanged.
			if (m_oRecordset.UpdateElement(index, oFileElement, null) < 0) return null;

			oElement.id = index;
			oElement.pExtent = null;
			// The cursor slot now holds the caller's object.
			m_oFeatureCursor[index] = oElement;
			// The new extent is added to the bounds, and the old one is never removed.
			pBounds.Add(oElement.GetExtent());
			if (bUpdateSpatialIndex && m_oFeatureCursor.QuadTree != null)
			{
				if (m_oFeatureCursor.TempTree == null) m_oFeatureCursor.TempTree = new cTempTree(m_oFeatureCursor);
				m_oFeatureCursor.TempTree.UpdateElement(oElement.GetExtent(), index);
			}
			m_bNeedFlushing = true;
			if (OnUpdatedElement != null) OnUpdatedElement(oElement, index, m_oFeatureCursor.NumElements);
			return oElement;
		}

		public bool UpdateElements(IGisRecordset oRecordset, bool bUpdateSpatialIndex)
		{
			bool bOk = true;
			// Elements are addressed by their id, so each must carry the index of the element it
			// replaces.
			foreach (cElement oElement in ElementsOf(oRecordset))
				bOk &= UpdateElement(oElement.id, oElement, bUpdateSpatialIndex) != null;
			return bOk;
		}

		public bool DeleteElement(int index, bool bUpdateSpatialIndex)
		{
			if (!IsOpen() || m_bReadOnly || index < 0 || index >= m_oFeatureCursor.NumElements) return false;
			// The recordset deletes first; if that fails, nothing else changes.
			if (!m_oRecordset.DeleteElement(index)) return false;

			cElement oElement = m_oFeatureCursor.GetElement(index);
			// The element stays in the cursor, flagged Deleted, so later indexes do not shift.
			// Search, ToElements and SaveAs skip flagged elements.
			oElement.State |= eGeometryStates.Deleted;
			m_bNeedFlushing = true;
			// Only an existing temporary tree is told of the delete. The main tree keeps the
			// index, and Search filters it out by the Deleted flag.
			if (bUpdateSpatialIndex && m_oFeatureCursor.TempTree != null)
				m_oFeatureCursor.TempTree.DeleteElement(index);
			if (OnDeletedElement != null) OnDeletedElement(oElement, index, m_oFeatureCursor.NumElements);
			return true;
		}

		public bool DeleteElements(IGisRecordset oRecordset, bool bUpdateSpatialIndex)
		{
			bool bOk = true;
			foreach (cElement oElement in ElementsOf(oRecordset))
				bOk &= DeleteElement(oElement.id, bUpdateSpatialIndex);
			return bOk;
		}

		public bool DeleteElements(cElements oElements, bool bUpdateSpatialIndex)
		{
			bool bOk = true;
			foreach (cElement oElement in oElements)
				bOk &= DeleteElement(oElement.id, bUpdateSpatialIndex);
			return bOk;
		}

		/// <summary>Cambia el feature del elemento (propiedad "feature" incluida).</summary>
		public void ChangeFeature(cElement oElement, int idFeature)
		{
			oElement.idFeature = idFeature;
			// The "feature" property is optional; without it only idFeature changes.
			int iFd = oElement.IndexOfProperty("feature");
			if (iFd != -1) oElement.pProperties[iFd].Value = idFeature;
			// Marks the element Edited and raises OnUpdatedElementAttribute; nothing is written to
			// the recordset.
			ChangeGeometryState(oElement, this, eGeometryStates.Edited);
		}

		public static void ChangeGeometryState(cElement oElement, cGisFile oOwnerFile, eGeometryStates eState)
		{
			oElement.State |= eState;
			if (oOwnerFile != null && oOwnerFile.OnUpdatedElementAttribute != null)
				oOwnerFile.OnUpdatedElementAttribute(oElement, oElement.id, oOwnerFile.FeatureCursor.NumElements);
		}

		/// <summary>Pide a quien muestra el fichero la información GeoLk de un feature.</summary>
		public cRelGeoDBInfo GetLkHandler(int idFeature)
		{
			// A handler's answer wins; without a handler, the file's own RelGeoDBInfo is returned.
			if (OnGettingLkHandler != null) return OnGettingLkHandler(idFeature);
			return RelGeoDBInfo;
		}

		private cElement ToFileElement(cElement oElement)
		{
			// Without a reset handler, world and file coordinates are the same, so the element
			// itself is written.
			if (OnResetTransform == null) return oElement;
			// The reset is applied to a clone, so the caller's element keeps its world
			// coordinates.
			cElement oFileElement = oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Reference);
			OnResetTransform(oFileElement);
			oFileElement.pExtent = null;
			return oFileElement;
		}

		private static cElements ElementsOf(IGisRecordset oRecordset)
		{
			// A memory recordset hands over its element list; any other is read record by record
			// with properties, and records that fail to read are skipped.
			if (oRecordset is IMemRecordset) return ((IMemRecordset) oRecordset).GetElements();
			cElements oElements = new cElements();
			for (int i = 0, n = oRecordset.GetRecordCount(); i < n; i++)
			{
				cElement oElement = new cElement();
				if (oRecordset.GetElement(i, oElement, true)) oElements.Add(oElement);
			}
			return oElements;
		}
		#endregion

		#region Construcción de elementos
		private cElement MakeElement(eGeometryTypes eType, tPoint3D[] pPoints)
		{
			cElement oElement = new cElement();
			oElement.Type = eType;
			oElement.Geometry.NumPoints = pPoints.Length;
			// The points are copied, so later changes to the caller's array do not reach the
			// element.
			oElement.Geometry.pPoints = (tPoint3D[]) pPoints.Clone();
			cFieldsDef oTableDef = GetTableDef();
			// The properties come from the table definition with their starting values.
			if (oTableDef != null) oElement.pProperties = oTableDef.ToProperties();
			oElement.GetExtent();
			return oElement;
		}

		public cElement MakePoint(tPoint3D tPoint)
		{
			return MakeElement(eGeometryTypes.Point, new tPoint3D[] { tPoint });
		}

		public cElement MakeLine(params tPoint3D[] pPoints)
		{
			return MakeElement(eGeometryTypes.Line, pPoints);
		}

		/// <summary>Polígono cerrado con los vértices dados (se repite el primero al final).</summary>
		public cElement MakePolygon(params tPoint3D[] pPoints)
		{
			// Three vertices give a ring of four points whose last point equals the first; an
			// empty array fails at pPoints[0].
			tPoint3D[] pRing = new tPoint3D[pPoints.Length + 1];
			pPoints.CopyTo(pRing, 0);
			pRing[pPoints.Length] = pPoints[0];
			return MakeElement(eGeometryTypes.Polygon, pRing);
		}

		public cElement MakeText(string sText, tPoint3D tPoint, double dHeight)
		{
			return MakeText(sText, tPoint, 0, dHeight, 0);
		}

		public cElement MakeText(string sText, tPoint3D tPoint, double dRotation, double dHeight, int iJustification)
		{
			// A text is a point element flagged Text; the four values are stored only where the
			// table has properties with those names.
			cElement oElement = MakePoint(tPoint);
			oElement.State |= eGeometryStates.Text;
			SetPropertyValue(oElement, "Text", sText);
			SetPropertyValue(oElement, "Height", dHeight);
			SetPropertyValue(oElement, "Rotation", dRotation);
			SetPropertyValue(oElement, "Justification", iJustification);
			return oElement;
		}

		private static void SetPropertyValue(cElement oElement, string sName, object oValue)
		{
			int i = oElement.IndexOfProperty(sName);
			// A property missing from the element is ignored.
			if (i != -1) oElement.pProperties[i].Value = oValue;
		}
		#endregion

		#region Indice espacial (quad-tree, fichero '.tl3x')
		// Cabecera '.tl3x' (128 bytes): 8 enteros [nº registros, profundidad, posición del array
		// de FPOS, posición del array de features, posición del árbol, 0, 0, 0], 6 dobles con la
		// cobertura del árbol y 6 con la del fichero (xLow, xHigh, yLow, yHigh, zLow, zHigh).
		// Tras ella el árbol (cQuad.Serialize) y los arrays.
		internal const int QUADTREE_HEADER_SIZE = 128;

		private void BuildQuadTree()
		{
			// With no usable bounds, the tree is built over a zero-size box at the origin.
			cExtent oExtent = (pBounds != null && !pBounds.IsDummy()) ? pBounds : new cExtent(0, 0, 0, 0);
			m_oFeatureCursor.BuildQuadTree(oExtent, QuadTreeDepth(m_oFeatureCursor.NumElements), false, false);
		}

		/// <summary>Profundidad para unos 64 elementos por cuadrante hoja.</summary>
		internal static int QuadTreeDepth(int iNumElements)
		{
			// Depth grows until the count fits 64·4^depth or depth reaches 10. For 100 elements,
			// 100 ≤ 256 gives depth 1. For 1000, 1000 > 256 but ≤ 1024, giving depth 2.
			int iDepth = 1;
			while (iDepth < 10 && iNumElements > (64 << (2 * iDepth))) iDepth++;
			return iDepth;
		}

		public bool SaveQuadTree()
		{
			cQuadRoot oRoot = m_oFeatureCursor.QuadTree;
			if (oRoot == null || !IsOpen()) return false;
			// The index file name is derived from the decoded source; a format without an index
			// file gives an empty name, and nothing is written.
			string sIndexName = IGisRecordset.GetIndexFileName(DecodeConnectionString(m_sSourceName));
			if (sIndexName.Length == 0) return false;

			int[] pFposArray = null;
			// The FPOS array is optional; when it can't be loaded, the header stores 0 as its
			// position.
			if (!m_oRecordset.LoadFposArray(ref pFposArray, true)) pFposArray = null;

			using (FileStream oFstream = new FileStream(sIndexName, FileMode.Create, FileAccess.Write))
			{
				BinaryWriter oFwriter = new BinaryWriter(oFstream);
				// 128 zero bytes reserve the header, so the tree starts at offset 128; the real
				// header values are written once the array positions are known.
				oFwriter.Write(new byte[QUADTREE_HEADER_SIZE]);
				// The tree is serialized through OnResetTransform, so the stored coordinates are
				// file coordinates.
				oRoot.Serialize(oFwriter, OnResetTransform);
				int iFposPos = 0, iIdFtPos = 0;
				if (pFposArray != null)
				{
					iFposPos = (int) oFstream.Position;
					foreach (int iFpos in pFposArray) oFwriter.Write(iFpos);
				}
				if (m_oFeatureCursor.m_oIdFtElements != null)
				{
					iIdFtPos = (int) oFstream.Position;
					foreach (int idFt in m_oFeatureCursor.m_oIdFtElements) oFwriter.Write(idFt);
				}

				// Back-fills the header with eight ints (32 bytes): the count, depth, FPOS and
				// feature-id positions (0 when absent), the tree start 128 and three zeros. Two
				// extents of six doubles (96 bytes) follow, 128 bytes in all.
				oFstream.Position = 0;
				oFwriter.Write(m_oFeatureCursor.NumElements);
				oFwriter.Write(oRoot.MaxIndent);
				oFwriter.Write(iFposPos);
				oFwriter.Write(iIdFtPos);
				oFwriter.Write(QUADTREE_HEADER_SIZE);
				oFwriter.Write(0); oFwriter.Write(0); oFwriter.Write(0);
				// The tree extent is cloned before the reset, so the root in memory keeps world
				// coordinates; the recordset's extent is already in file coordinates.
				WriteExtent(oFwriter, (cExtent) ResetTransform(oRoot.GetExtent().Clone()));
				WriteExtent(oFwriter, m_oRecordset.GetExtent());
				oFwriter.Flush();
			}
			return true;
		}

		private static void WriteExtent(BinaryWriter oFwriter, cExtent oExtent)
		{
			oFwriter.Write(oExtent.xLow); oFwriter.Write(oExtent.xHigh);
			oFwriter.Write(oExtent.yLow); oFwriter.Write(oExtent.yHigh);
			oFwriter.Write(oExtent.zLow); oFwriter.Write(oExtent.zHigh);
		}

		/// <summary>
		/// Lee el quad-tree del '.tl3x' si existe, es posterior al fichero y tiene el mismo
		/// número de registros.
		/// </summary>
		private bool LoadQuadTree()
		{
			string sName = DecodeConnectionString(m_sSourceName);
			cExtent oExtent = new cExtent(true);
			int iRecordCount = 0;
			int[] pFposArray = null;
			if (!IGisRecordset.ReadQuadTreeHeader(sName, ref oExtent, ref iRecordCount, ref pFposArray))
				return false;
			// The cursor's count came from the recordset in Open, so a different count in the
			// header means the index no longer matches the records.
			if (iRecordCount != m_oFeatureCursor.NumElements)
				return false;
			try
			{
				// Opens sName + ".tl3x" directly, while SaveQuadTree writes to GetIndexFileName;
				// both must name the same file for a saved index to be found.
				using (FileStream oFstream = new FileStream(sName + ".tl3x", FileMode.Open, FileAccess.Read))
				{
					BinaryReader oFreader = new BinaryReader(oFstream);
					// Header fields are read in the order written: the count is skipped, then
					// depth, the skipped FPOS position, the feature-id position, and the tree
					// offset used to seek.
					oFreader.ReadInt32();
					int iMaxIndent = oFreader.ReadInt32();
					oFreader.ReadInt32();
					int iIdFtPos = oFreader.ReadInt32();
					oFstream.Position = oFreader.ReadInt32();
					cQuadRoot oRoot = new cQuadRoot(m_oFeatureCursor, oFstream, oFreader, iMaxIndent);
					// The tree was stored in file coordinates and is moved to world coordinates
					// here.
					if (OnApplyTransform != null) OnApplyTransform(oRoot);
					// Feature ids are read only when the header records a position for them.
					if (iIdFtPos > 0)
					{
						oFstream.Position = iIdFtPos;
						ArrayList oIdFt = new ArrayList(iRecordCount);
						for (int i = 0; i < iRecordCount; i++) oIdFt.Add(oFreader.ReadInt32());
						m_oFeatureCursor.m_oIdFtElements = oIdFt;
					}
					m_oFeatureCursor.QuadTree = oRoot;
				}
				return true;
			}
			catch (Exception)
			{
				// Any read error counts as no index, and Open then builds the tree in memory.
				return false;
			}
		}

		public static bool DeleteQuadTree(string sSourceName)
		{
			string sIndexName = IGisRecordset.GetIndexFileName(DecodeConnectionString(sSourceName));
			// Returns false when the format has no index name or the file is absent.
			if (sIndexName.Length == 0 || !File.Exists(sIndexName)) return false;
			File.Delete(sIndexName);
			return true;
		}
		#endregion

		#region Expresiones y validadores GeoSQL
		public static object GetSQLValidator(string sSQLWhere)
		{
			// The parsed handler is returned as an object and is meant to be passed back to
			// ValidateSQL.
			return GeoSQLHandler.ResolveSQLWhere(sSQLWhere);
		}

		public static bool ValidateSQL(object oSQLValidator, cElement oElement)
		{
			GeoSQLHandler oHandler = oSQLValidator as GeoSQLHandler;
			// Anything that is not a GeoSQLHandler, null included, makes every element valid.
			if (oHandler == null) return true;
			return EvalDefs(oHandler.SQLDefs, oElement, null);
		}

		public static object GetExprValidator(string sExpression)
		{
			return GeoSQLHandler.ResolveExpression(sExpression);
		}

		public static string ResolveExpr(object oExprValidator, cElement oElement)
		{
			return ResolveExpr(oExprValidator, oElement, null);
		}

		/// <summary>
		/// Resuelve una expresión (texto o validador de GetExprValidator) sobre un elemento.
		/// </summary>
		public static string ResolveExpr(object oExprValidator, cElement oElement, tPoint3D.ApplyFunctionEventHandler pfFunction)
		{
			GeoSQLHandler oHandler = (oExprValidator is string) ?
				GeoSQLHandler.ResolveExpression((string) oExprValidator) : oExprValidator as GeoSQLHandler;
			// Only the first definition is resolved; with none, the result is an empty string.
			if (oHandler == null || oHandler.SQLDefs.Count == 0) return string.Empty;
			return oHandler[0].ResolveSQL(oElement, pfFunction, null);
		}

		public static double ResolveExprAsDouble(object oExprValidator, cElement oElement, tPoint3D.ApplyFunctionEventHandler pfFunction)
		{
			string sValue = ResolveExpr(oExprValidator, oElement, pfFunction);
			// An empty result gives 0. Non-empty text is parsed with the invariant culture, so
			// "2.5" gives 2.5, and text that isn't a number throws FormatException.
			return sValue.Length > 0 ? double.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture) : 0;
		}

		public static double ResolveExprAsDouble(object oExprValidator, cElement oElement)
		{
			return ResolveExprAsDouble(oExprValidator, oElement, null);
		}

		public static int ResolveExprAsInt32(object oExprValidator, cElement oElement)
		{
			// Math.Round rounds ties to even: 2.5 gives 2 and 3.5 gives 4.
			return (int) Math.Round(ResolveExprAsDouble(oExprValidator, oElement, null));
		}
		#endregion

		#region Conexiones
		/// <summary>
		/// Abre el diálogo de formatos para elegir fuente, estructura y parámetros.
		/// </summary>
		public static bool GetConnectionFactory(string sSeedSourceName, IGisRecordset oSeedRecordsetDef, Hashtable oSeedParameters,
			bool bHideRecordsetUI, out string sSourceName, out IGisRecordset oRecordsetDef, out Hashtable oUserParameters)
		{
			// The outputs are preset to the seeds so they hold the inputs when the dialog is
			// cancelled.
			sSourceName = sSeedSourceName;
			oRecordsetDef = oSeedRecordsetDef;
			oUserParameters = oSeedParameters;
			using (cGisFileFactoryDlg oDlg = new cGisFileFactoryDlg(sSeedSourceName != null ? sSeedSourceName : string.Empty,
				oSeedRecordsetDef, oSeedParameters, bHideRecordsetUI))
			{
				if (oDlg.ShowDialog() != DialogResult.OK) return false;
				sSourceName = oDlg.OutputSourceName;
				oRecordsetDef = oDlg.OutputRecordsetDef;
				oUserParameters = oDlg.OutputUserParameters;
			}
			return true;
		}

		/// <summary>
		/// Crea una versión hija de la capa (tabla "&lt;padre&gt;_v&lt;n&gt;") y la abre como capa
		/// versionada ("ruta/hija"). Sólo para recordsets que admiten versiones.
		/// </summary>
		public static bool GetVersioningFactory(cGisFile oGisFile, out cGisFile oVersioningFile)
		{
			oVersioningFile = null;
			if (oGisFile == null || !oGisFile.IsOpen() || !oGisFile.Recordset.CanVersioning()) return false;
			// Backslashes become '/' before the table path is taken; its last segment is the layer
			// name.
			string sPath = IGisRecordset.ExtractTableName(oGisFile.SourceName.Replace('\\', '/'));
			string sLast = sPath.Substring(sPath.LastIndexOf('/') + 1);
			string[] pVersions = oGisFile.Recordset.AvailableVersions(false);
			// The suffix is the number of versions AvailableVersions returns, or 1 when it returns
			// null. For example, path "base/roads" with 2 versions gives "base/roads/roads_v2".
			string sSourceName = IGisRecordset.ReplaceTableName(oGisFile.SourceName, sPath + "/" + sLast + "_v" + (pVersions != null ? pVersions.GetLength(0) : 1));
			cGisFile oNewFile = new cGisFile();
			// The new table takes the parent's recordset as its structure seed; the parent file
			// stays open.
			if (!oNewFile.Create(sSourceName, oGisFile.Recordset, null)) return false;
			oVersioningFile = oNewFile;
			return true;
		}

		/// <summary>
		/// Une la última versión de la capa versionada con su padre; sNewTableName es la fuente del padre.
		/// </summary>
		public static bool CombineVersioningWithParent(string sSourceName, bool bDeleteFeatureDef, out string sNewTableName)
		{
			sNewTableName = sSourceName;
			// Only cGvrsFileIO sources can be combined; any other returns false with sNewTableName
			// left as the input.
			cGvrsFileIO oVersioned = IGisRecordset.RcstOfSource(sSourceName) as cGvrsFileIO;
			if (oVersioned == null) return false;
			try
			{
				oVersioned.Open(sSourceName, false, null);
				// The parent's name is the table of the last support file. The recordset is closed
				// in finally, even if combining throws.
				sNewTableName = IGisRecordset.ReplaceTableName(sSourceName, oVersioned.GetTableName(oVersioned.NumSupportFiles - 1));
				return oVersioned.CombineVersioningWithParent(bDeleteFeatureDef);
			}
			finally { oVersioned.Close(); }
		}

		private const string ENCODED_MARK = "@";
		private static readonly string[] ms_pSecretKeys = { "password=", "pwd=" };

		/// <summary>
		/// Codifica los valores de clave (Password/Pwd) de una cadena de conexión para guardarla
		/// en documentos; DecodeConnectionString la devuelve a su forma original.
		/// </summary>
		public static string EncodeConnectionString(string sConnection)
		{
			return MapSecrets(sConnection, true);
		}

		public static string DecodeConnectionString(string sConnection)
		{
			return MapSecrets(sConnection, false);
		}

		private static string MapSecrets(string sConnection, bool bEncode)
		{
			// Null, or text without '=' such as a plain file path, is returned as it is.
			if (sConnection == null || sConnection.IndexOf('=') == -1) return sConnection;
			string[] pItems = sConnection.Split(';');
			for (int i = 0; i < pItems.Length; i++)
			{
				foreach (string sKey in ms_pSecretKeys)
				{
					// Keys match after leading spaces and without regard to case, but a space
					// before '=' means no match.
					if (!pItems[i].TrimStart().ToLower().StartsWith(sKey)) continue;
					int iEq = pItems[i].IndexOf('=');
					string sValue = pItems[i].Substring(iEq + 1);
					// The '@' prefix marks an encoded value, so encoding twice changes nothing and
					// decoding a plain value leaves it as it is.
					bool bEncoded = sValue.StartsWith(ENCODED_MARK);
					if (bEncode && !bEncoded)
						sValue = ENCODED_MARK + Convert.ToBase64String(Encoding.UTF8.GetBytes(sValue));
					else if (!bEncode && bEncoded)
						sValue = Encoding.UTF8.GetString(Convert.FromBase64String(sValue.Substring(1)));
					// Everything up to '=' is kept and only the value is replaced, so " Pwd=abc"
					// becomes " Pwd=@YWJj"; the other items rejoin with ';'.
					pItems[i] = pItems[i].Substring(0, iEq + 1) + sValue;
				}
			}
			return string.Join(";", pItems);
		}
		#endregion
	}
}
