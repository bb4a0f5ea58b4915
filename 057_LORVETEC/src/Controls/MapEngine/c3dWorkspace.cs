using System;
using System.Collections;
using System.IO;
using System.Xml;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Un documento de mapa (.wld): los objetos (ficheros GIS, imágenes, terrenos) con el origen
	/// de mundo al que se trasladan sus coordenadas, los alias de rutas y la cámara guardada.
	/// </summary>
	[Serializable]
	public class c3dWorkspace : IDisposable
	{
		public delegate bool NotifyStateEventHandler(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput);
		public delegate void AfterRenderWorkspace(c3dCamera oCamera);
		public delegate void BeforeRenderWorkspace(c3dCamera oCamera);
		public delegate void CheckCameraState(c3dCamera oCamera);
		public delegate void ChangeEcfContextEventHandler(cEcfConfiguration oEcfContext);
		public delegate IPropertyPage[] PreparingPropertyPagesEventHandler(c3dWorkspace oWorkspace);
		internal delegate void RenderObjectHandler(c3dCamera oCamera, c3dObject oObject, bool bLayerPass);

		internal c3dObjects		m_oObjects;
		internal cMapAliases	m_oAliases;
		internal IRenderer		m_oRenderer;
		internal c3dTerrain		m_oTerrainDEF;
		internal c3dQuadric m_oGlobeDEF;
		internal eObjectFlags	m_eInitFlags = eObjectFlags.InitGorgExtent;
		internal cExtent		m_oBounds = new cExtent(true);
		internal RenderObjectHandler m_OnBeforeRenderObject;
		internal RenderObjectHandler m_OnAfterRenderObject;
		private tPoint3D		m_oOrgWorld = tPoint3D.Empty;
		private string			m_sName;
		private string			m_sSourceName = string.Empty;
		private Guid			m_oGuid = Guid.NewGuid();
		private cEcfConfiguration m_oEcfContext;
		public int SRS;
		public string SymbologyFile;
		public bool IsLighting;

		public event NotifyStateEventHandler OnNotifiedState;
		public event AfterRenderWorkspace OnAfterRenderWorkspace;
		public event BeforeRenderWorkspace OnBeforeRenderWorkspace;
		public event CheckCameraState OnCheckCameraState;
		public event ChangeEcfContextEventHandler OnChangeEcfContext;
		public event PreparingPropertyPagesEventHandler OnPreparingPropertyPages;
		public event EventHandler OnClosed;

		public c3dWorkspace(string sName, cMapAliases oAliases)
		{
			m_sName = sName;
			// El workspace tiene su propia lista de alias: copia de los dados, o vacía (el globo copia
			// en ella los del mapa; el diálogo de alias del editor copia los globales en cada una).
			m_oAliases = oAliases != null ? new cMapAliases(oAliases) : new cMapAliases(false);
			m_oObjects = new c3dObjects(this);
			m_OnBeforeRenderObject = new RenderObjectHandler(DoNothingOnObject);
			m_OnAfterRenderObject = new RenderObjectHandler(DoNothingOnObject);
		}

		private void DoNothingOnObject(c3dCamera oCamera, c3dObject oObject, bool bLayerPass)
		{
		}

		/// <summary>Crea un workspace y lo lee del fichero .wld dado (sin fichero, vacío).</summary>
		public static c3dWorkspace CreateWorkspace(string sSourceName, cMapAliases oAliases)
		{
			return CreateWorkspace(sSourceName, oAliases, null);
		}

		/// <summary>Como CreateWorkspace(sSourceName, oAliases); la cámara guardada en el .wld se lee sobre oCamera.</summary>
		public static c3dWorkspace CreateWorkspace(string sSourceName, cMapAliases oAliases, c3dCamera oCamera)
		{
			c3dWorkspace oWorkspace = new c3dWorkspace(Path.GetFileNameWithoutExtension(sSourceName), oAliases);
			if (sSourceName != null && File.Exists(sSourceName))
			{
				XmlTextReader oReader = new XmlTextReader(sSourceName);
				oReader.XmlResolver = null;
				try
				{
					oWorkspace.Serialize(oReader, sSourceName, ref oCamera, true);
				}
				finally
				{
					oReader.Close();
				}
			}
			return oWorkspace;
		}

		/// <summary>El objeto que abre un origen de datos, según su extensión; una conexión a un
		/// servidor ráster o de terreno (RasterServerType=...; o TerrainServerType=...;, como la lee
		/// cRasterServerFactory) abre un terreno.</summary>
		public static c3dObject CreateObject(string sSourceName, c3dWorkspace oWorkspace)
		{
			string sExt = Path.GetExtension(sSourceName == null ? string.Empty : sSourceName).ToLower();
			c3dObject oObject;
			if (sSourceName != null && (sSourceName.ToLower().IndexOf("rasterservertype=") >= 0 || sSourceName.ToLower().IndexOf("terrainservertype=") >= 0))
				oObject = new c3dTerrain();
			else switch (sExt)
			{
				case ".bmp": case ".jpg": case ".jpeg": case ".png": case ".gif": case ".tif": case ".tiff": case ".ecw": case ".sid":
					oObject = new c3dImageFile();
					break;
				case ".mdt": case ".hgt": case ".dem": case ".trr":
					oObject = new c3dTerrain();
					break;
				default:
					oObject = new c3dFeatureFile();
					break;
			}
			oObject.Workspace = oWorkspace;
			return oObject;
		}

		/// <summary>El objeto que muestra una capa de un documento GIS (su origen de datos).</summary>
		internal static c3dObject CreateObject(cMapFeature oFeature, bool bOpen, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			if (oFeature == null || oFeature.SourceName == null || oFeature.SourceName.Length == 0)
				return null;
			string sSourceName = oWorkspace != null && oWorkspace.m_oAliases != null ? oWorkspace.m_oAliases.Expand(oFeature.SourceName) : oFeature.SourceName;
			c3dObject oObject = CreateObject(sSourceName, oWorkspace);
			oObject.m_sSourceName = sSourceName;
			oObject.m_bReadOnly = bReadOnly;
			if (bOpen && !oObject.Open(sSourceName, bReadOnly, oWorkspace))
				return null;
			return oObject;
		}

		#region Properties

		public string Name
		{
			get { return m_sName; }
			set { if (value != null) m_sName = value; }
		}

		public string SourceName
		{
			get { return m_sSourceName; }
		}

		public Guid Guid
		{
			get { return m_oGuid; }
			set { m_oGuid = value; }
		}

		public c3dObjects Objects
		{
			get { return m_oObjects; }
		}

		public cMapAliases Aliases
		{
			get { return m_oAliases; }
		}

		public cEcfConfiguration EcfContext
		{
			get { return m_oEcfContext; }
			set
			{
				m_oEcfContext = value;
				if (OnChangeEcfContext != null)
					OnChangeEcfContext(value);
			}
		}

		/// <summary>La ventana de mapa que muestra este workspace (la primera que responde).</summary>
		public cMapWndCtrl MapWindowOwner
		{
			get { return NotifyState(eNotifyCodes.GetMapWindowOwner, this, null) as cMapWndCtrl; }
		}

		public c3dTerrain LastTerrain
		{
			get { return m_oTerrainDEF; }
		}

		#endregion

		#region World origin (Gorg)

		internal bool IsGorgLoaded()
		{
			return (m_eInitFlags & eObjectFlags.InitGorgExtent) == 0;
		}

		/// <summary>Fija el origen de mundo en el centro del primer extent cargado.</summary>
		internal void InitializeGorg(cExtent oExtent)
		{
			if (IsGorgLoaded() || oExtent == null || oExtent.IsDummy())
				return;
			m_oOrgWorld = oExtent.GetCenterPoint();
			m_oOrgWorld.z = 0;
			m_eInitFlags &= ~eObjectFlags.InitGorgExtent;
			foreach (c3dObject oObject in m_oObjects)
				oObject.MyExecuteTransform(oObject.GetExtent(), true);
		}

		internal void InitializeGorg(tPoint3D oOrgWorld)
		{
			m_oOrgWorld = oOrgWorld;
			m_eInitFlags &= ~eObjectFlags.InitGorgExtent;
		}

		public tPoint3D GetOrgWorld()
		{
			return m_oOrgWorld;
		}

		/// <summary>Pasa coordenadas de mundo a las del workspace (relativas al origen).</summary>
		public IGorgObject ApplyTransform(IGorgObject oObject)
		{
			if (oObject != null && IsGorgLoaded())
				oObject.ApplyGorgTransform(SRS, SRS, m_oOrgWorld);
			return oObject;
		}

		/// <summary>Devuelve coordenadas del workspace a coordenadas de mundo.</summary>
		public IGorgObject ResetTransform(IGorgObject oObject)
		{
			if (oObject != null && IsGorgLoaded())
				oObject.ResetGorgTransform(SRS, SRS, m_oOrgWorld);
			return oObject;
		}

		public void ApplyTransformToElement(cElement oElement)
		{
			ApplyTransform(oElement);
		}

		/// <summary>Fija el origen de mundo en el centro de los objetos cargados (si aún no lo está).</summary>
		internal void InitializeGorg()
		{
			InitializeGorg(CalculateCompletExtent());
		}

		/// <summary>Como ApplyTransform, con el objeto en el sistema de referencia iSRS.</summary>
		public IGorgObject ApplyTransform(int iSRS, IGorgObject oObject)
		{
			if (oObject != null && IsGorgLoaded())
				oObject.ApplyGorgTransform(iSRS, SRS, m_oOrgWorld);
			return oObject;
		}

		public IGorgObject ResetTransform(int iSRS, IGorgObject oObject)
		{
			if (oObject != null && IsGorgLoaded())
				oObject.ResetGorgTransform(SRS, iSRS, m_oOrgWorld);
			return oObject;
		}

		public void ApplyTransformToElement(int iSRS, cElement oElement)
		{
			ApplyTransform(iSRS, oElement);
		}

		/// <summary>Pasa coordenadas del workspace oFrom a las de este.</summary>
		public IGorgObject ApplyTransform(IGorgObject oObject, c3dWorkspace oFrom)
		{
			return ApplyTransform(oFrom.SRS, oFrom.ResetTransform(oObject));
		}

		/// <summary>Toma las transformaciones (sistema de referencia y origen de mundo) de oFrom.</summary>
		public void AssignTransformers(c3dWorkspace oFrom)
		{
			SRS = oFrom.SRS;
			if (oFrom.IsGorgLoaded())
				InitializeGorg(oFrom.GetOrgWorld());
		}

		#endregion

		#region Objects

		public c3dObject GetObject(string sSourceName)
		{
			return m_oObjects.GetObject(sSourceName);
		}

		public c3dObject GetObject(Guid gid)
		{
			return m_oObjects.GetObject(gid);
		}

		internal void ResetObjectsExtent()
		{
			m_oBounds = new cExtent(true);
		}

		/// <summary>La unión de los extents de los objetos activos.</summary>
		public cExtent CalculateObjectsExtent()
		{
			cExtent oExtent = new cExtent(true);
			foreach (c3dObject oObject in m_oObjects)
				if (oObject.GetEnabled() && oObject.GetExtent() != null && !oObject.GetExtent().IsDummy())
					oExtent.Add(oObject.GetExtent());
			m_oBounds = oExtent;
			return oExtent;
		}

		/// <summary>
		/// La unión de los extents de los objetos (activos si bOnlyEnabled), sin los terrenos salvo
		/// bWithTerrains, sin oSkipObject y a partir de oSeedExtent; iNumImages cuenta las imágenes.
		/// </summary>
		public cExtent CalculateObjectsExtent(bool bWithTerrains, c3dObject oSkipObject, cExtent oSeedExtent, bool bOnlyEnabled, out int iNumImages)
		{
			cExtent oExtent = oSeedExtent != null ? new cExtent(oSeedExtent) : new cExtent(true);
			iNumImages = 0;
			foreach (c3dObject oObject in m_oObjects)
			{
				if (oObject == oSkipObject || (bOnlyEnabled && !oObject.GetEnabled()) || (!bWithTerrains && oObject is c3dTerrain))
					continue;
				if (oObject is c3dImageFile)
					iNumImages++;
				if (oObject.GetExtent() != null && !oObject.GetExtent().IsDummy())
					oExtent.Add(oObject.GetExtent());
			}
			return oExtent;
		}

		/// <summary>La unión de los extents de todos los objetos, activos o no.</summary>
		public cExtent CalculateCompletExtent()
		{
			cExtent oExtent = new cExtent(true);
			foreach (c3dObject oObject in m_oObjects)
				if (oObject.GetExtent() != null && !oObject.GetExtent().IsDummy())
					oExtent.Add(oObject.GetExtent());
			return oExtent;
		}

		public bool HasTerrain3D()
		{
			return m_oTerrainDEF != null && m_oTerrainDEF.GetEnabled();
		}

		public bool HasTerrainEnabled()
		{
			return HasTerrain3D();
		}

		public void FillTreeView(System.Windows.Forms.TreeView oTreeView, bool bAppendFeatureNodes)
		{
			m_oObjects.FillTreeView(oTreeView, bAppendFeatureNodes);
		}

		#endregion

		#region Notifications

		/// <summary>
		/// Avisa a los oyentes de un cambio; el primero que lo atiende (true) da la respuesta.
		/// </summary>
		public object NotifyState(eNotifyCodes eNotifyCode, object theOwner, object theObject)
		{
			object oOutput = null;
			if (OnNotifiedState != null)
			{
				foreach (NotifyStateEventHandler fnHandler in OnNotifiedState.GetInvocationList())
					if (fnHandler(eNotifyCode, theOwner, theObject, ref oOutput))
						break;
			}
			return oOutput;
		}

		public void NotifyInvalidate()
		{
			NotifyState(eNotifyCodes.NeedInvalidate, this, null);
		}

		/// <summary>Pide redibujar por un cambio de theObject.</summary>
		public void NotifyInvalidate(object theObject)
		{
			NotifyState(eNotifyCodes.NeedInvalidate, this, theObject);
		}

		/// <summary>Las teclas pulsadas en la ventana de mapa del workspace.</summary>
		public event System.Windows.Forms.KeyEventHandler OnKeyPressed;

		internal void DoKeyPressed(System.Windows.Forms.KeyEventArgs e)
		{
			if (OnKeyPressed != null)
				OnKeyPressed(this, e);
		}

		internal IPropertyPage[] DoPreparingPropertyPages()
		{
			return OnPreparingPropertyPages != null ? OnPreparingPropertyPages(this) : null;
		}

		internal void DoCheckCameraState(c3dCamera oCamera)
		{
			if (OnCheckCameraState != null)
				OnCheckCameraState(oCamera);
		}

		#endregion

		#region Rendering

		/// <summary>Dibuja los objetos activos, del primero al último.</summary>
		internal void RenderWorkspace(IRenderer oRenderer, bool bForce)
		{
			m_oRenderer = oRenderer;
			c3dCamera oCamera = oRenderer.m_oCamera;
			if (OnBeforeRenderWorkspace != null)
				OnBeforeRenderWorkspace(oCamera);

			cExtent oFullExtent = CalculateObjectsExtent();
			bool bSkipAll = false;
			for (int i = 0; i < m_oObjects.Count && !bSkipAll; i++)
			{
				c3dObject oObject = m_oObjects[i];
				if (!oObject.GetEnabled() || !oObject.IsOpen() || !oObject.MyPrepareRenderer(oRenderer, oCamera, i, ref bSkipAll))
					continue;
				m_OnBeforeRenderObject(oCamera, oObject, false);
				oObject.MyRender(oRenderer, oCamera, oFullExtent, i, ref bSkipAll);
				m_OnAfterRenderObject(oCamera, oObject, false);
			}

			if (OnAfterRenderWorkspace != null)
				OnAfterRenderWorkspace(oCamera);
		}

		/// <summary>Dibuja un objeto fuera de la lista (p.ej. una imagen de fondo) durante el dibujo del workspace.</summary>
		public void Render(c3dObject oObject)
		{
			if (m_oRenderer == null || oObject == null || !oObject.IsOpen())
				return;
			bool bSkipAll = false;
			c3dCamera oCamera = m_oRenderer.m_oCamera;
			if (oObject.MyPrepareRenderer(m_oRenderer, oCamera, m_oObjects.Count, ref bSkipAll))
				oObject.MyRender(m_oRenderer, oCamera, CalculateObjectsExtent(), m_oObjects.Count, ref bSkipAll);
		}

		/// <summary>Dibuja los elementos dados con el símbolo dado, con el renderer y la cámara del repintado en curso.</summary>
		public void Render(IMemRecordset oRecordset, cMapSymbol oSymbol)
		{
			for (int i = 0, n = (oRecordset != null) ? oRecordset.GetRecordCount() : 0; i < n; i++)
				Render(oRecordset[i], oSymbol);
		}

		/// <summary>Dibuja un elemento suelto con un símbolo, con el renderizador del último pintado
		/// (desde OnAfterRenderWorkspace).</summary>
		public void Render(cElement oElement, cMapSymbol oSymbol)
		{
			if (m_oRenderer == null || oElement == null)
				return;
			m_oRenderer.MyPushDrawingState(oSymbol, oElement);
			m_oRenderer.MyRender(oElement, oSymbol, false);
			m_oRenderer.MyPopsDrawingState(oSymbol);
		}

		/// <summary>
		/// Dibuja el modelo del fichero en la posición, rotación (grados) y escala dadas, con el
		/// renderer del último dibujado (desde OnAfterRenderWorkspace).
		/// </summary>
		public void Render(c3dObjectFile oObjectFile, tPoint3D oPosition, tPoint3D oRotation, tPoint3D oScale, bool bForceDoubleSided, bool bForceRepeatTexture)
		{
			if (m_oRenderer == null || oObjectFile == null)
				return;
			oObjectFile.ForceRepeatTexture = bForceRepeatTexture;
			c3dObjectFile.MyRender(oObjectFile.SourceName, m_oRenderer, oPosition, oRotation, oScale, -1, bForceDoubleSided, oObjectFile.AnimateTexture);
		}

		/// <summary>Dibuja un punto con el símbolo dado (tamaño), en coordenadas del workspace.</summary>
		public void Render(tPoint3D oPosition, cMapSymbol oSymbol)
		{
			if (m_oRenderer == null || oSymbol == null)
				return;
			if (m_oRenderer.PushDrawingState(oSymbol, eSymbolTypes.PointSymbol, null))
			{
				m_oRenderer.VertexRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Points, 1);
				m_oRenderer.VertexRenderer.SendVertex(oPosition);
				m_oRenderer.VertexRenderer.End();
				m_oRenderer.PopsDrawingState(oSymbol, eSymbolTypes.PointSymbol);
			}
		}

		/// <summary>Lo que la ventana dibuja encima del mapa, sobre otra superficie (imágenes).</summary>
		internal void RenderAfterPaint(System.Drawing.Graphics g, int width, int height)
		{
			cMapWndCtrl oWnd = MapWindowOwner;
			if (oWnd != null)
				oWnd.DoAfterPaint(new System.Windows.Forms.PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, width, height)));
		}

		#endregion

		#region Serialization (.wld)

		/// <summary>Escribe el workspace: nombre, origen, cámara y objetos.</summary>
		public void Serialize(XmlTextWriter oXwriter, c3dCamera oCamera)
		{
			oXwriter.Formatting = Formatting.Indented;
			oXwriter.WriteStartDocument();
			oXwriter.WriteStartElement("Workspace");
			oXwriter.WriteAttributeString("Name", m_sName);
			oXwriter.WriteAttributeString("Guid", "{" + m_oGuid.ToString() + "}");
			oXwriter.WriteAttributeString("SRS", SRS.ToString());
			if (SymbologyFile != null && SymbologyFile.Length > 0)
				oXwriter.WriteAttributeString("SymbologyFile", m_oAliases != null ? m_oAliases.Collapse(SymbologyFile) : SymbologyFile);
			if (oCamera != null)
				oCamera.Serialize(oXwriter, m_oOrgWorld);
			oXwriter.WriteStartElement("Objects");
			foreach (c3dObject oObject in m_oObjects)
				if (!oObject.Temporary)
					oObject.Serialize(oXwriter);
			oXwriter.WriteEndElement();
			oXwriter.WriteEndElement();
			oXwriter.WriteEndDocument();
		}

		/// <summary>
		/// Lee un workspace escrito por Serialize: la cámara guardada va a oCamera y cada objeto se
		/// crea por el nombre de su elemento (su clase) y, con bOpenObjects, se abre.
		/// </summary>
		public void Serialize(XmlTextReader oXreader, string sSourceName, ref c3dCamera oCamera, bool bOpenObjects)
		{
			m_sSourceName = sSourceName;
			oXreader.MoveToContent();
			if (oXreader.LocalName != "Workspace")
				throw new XmlException("Not a workspace document: " + sSourceName);
			Name = oXreader.GetAttribute("Name");
			string sGuid = oXreader.GetAttribute("Guid");
			if (sGuid != null && sGuid.Length > 0)
				m_oGuid = new Guid(sGuid);
			string sSRS = oXreader.GetAttribute("SRS");
			SRS = sSRS != null && sSRS.Length > 0 ? Convert.ToInt32(sSRS) : 0;
			SymbologyFile = oXreader.GetAttribute("SymbologyFile");
			if (SymbologyFile != null && m_oAliases != null)
				SymbologyFile = m_oAliases.Expand(SymbologyFile);

			while (oXreader.Read())
			{
				if (oXreader.NodeType != XmlNodeType.Element)
					continue;
				if (oXreader.LocalName == "Camera")
				{
					if (oCamera == null)
						oCamera = new c3dCamera();
					oCamera.Serialize(oXreader);
				}
				else if (oXreader.LocalName != "Objects")
				{
					Type oType = typeof(c3dObject).Assembly.GetType(typeof(c3dObject).Namespace + "." + oXreader.LocalName);
					if (oType == null || !oType.IsSubclassOf(typeof(c3dObject)))
						continue;
					bool bEmpty = oXreader.IsEmptyElement;
					c3dObject oObject = (c3dObject)Activator.CreateInstance(oType);
					oObject.Workspace = this;
					oObject.Serialize(oXreader);
					if (bOpenObjects && oObject.SourceName != null && oObject.SourceName.Length > 0)
						oObject.Open(oObject.SourceName, oObject.ReadOnly);
					m_oObjects.Add(oObject, true);
					if (!bEmpty)
						oXreader.Skip();
				}
			}
			if (oCamera != null && IsGorgLoaded())
				oCamera.m_eInitFlags &= ~eObjectFlags.InitGorgExtent;
		}

		#endregion

		/// <summary>Cierra y libera los objetos; el workspace queda vacío.</summary>
		public void Close()
		{
			foreach (c3dObject oObject in (ArrayList)m_oObjects.Clone())
			{
				oObject.Close();
				oObject.Dispose();
			}
			m_oObjects.Clear();
			m_sSourceName = string.Empty;
			m_eInitFlags |= eObjectFlags.InitGorgExtent;
			m_oTerrainDEF = null;
			if (OnClosed != null)
				OnClosed(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			if (m_oObjects != null && m_oObjects.Count > 0)
				Close();
		}
	}
}
