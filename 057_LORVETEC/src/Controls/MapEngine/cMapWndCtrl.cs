/*
 * Hosts a map workspace in a Windows Forms control and draws it with a renderer chosen at
 * construction, plus a drawing engine that paints on top. Pixel and map coordinates are converted
 * by resetting the renderer's view to the client size, projecting or unprojecting, and shifting by
 * the workspace's world origin. Zooms aim a 2D camera down at an extent and record it in a history
 * list with a current index. Selection calls pass pixel rectangles to the renderer and raise
 * events with the recordsets found. Mouse releases drive the zoom tools, and workspace
 * notifications feed the camera, the legend and repaints.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Controls.MapEngine.Renderer.GDI;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// La ventana de mapa: dibuja un workspace con un renderer ("GDI" u "OpenGL") a través de su
	/// cámara, convierte coordenadas de ventana y de mapa, hace los zooms (con historia), lleva la
	/// herramienta de usuario activa y avisa de selecciones y cambios.
	/// </summary>
	public class cMapWndCtrl : UserControl, LORVETEC.Graphics.PrinterEngine.IUserItem
	{
		#region Delegates

		/// <summary>
		/// Signatures of the events below; every place in this class that raises one first checks
		/// that it has subscribers.
		/// </summary>
		public delegate void ChangeUserToolEventHandler(eUserToolTypes eUserTool);
		public delegate void SelectedElementsEventHandler(IMemRecordset[] pRecordsets);
		public delegate void SearchedElementsEventHandler(IMemRecordset oRecordset);
		public delegate void ModifiedElementsEventHandler(IMemRecordset oRecordset, eGeometryStates eAction);
		public delegate void ChangeCurrentFeatureEventHandler(c3dObject oObject, cMapFeature oFeature);
		public delegate void ChangeCurrentExtentEventHandler(cExtent oExtent);
		public delegate void ChangeCurrentPointEventHandler(tPoint3D pt);
		public delegate void ChangeCurrentWorkspaceEventHandler(c3dWorkspace oPrevWorkspace, c3dWorkspace oWorkspace);
		public delegate void AfterPaintEventHandler(PaintEventArgs e);
		public delegate void DragDropFilesEventHandler(string[] pSourceNames);
		public delegate void MeasurePointEventHandler(tPoint3D pt);
		/// <summary>
		/// The three measure events are raised only from DoMeasure, which picks one by geometry
		/// type and the angle flag.
		/// </summary>
		public delegate void MeasureLineEventHandler(cElement oElement, double distance);
		public delegate void MeasureAngleEventHandler(cElement oElement, double angle);
		public delegate void MeasurePolygonEventHandler(cElement oElement, double area, double perimeter);

		public event ChangeUserToolEventHandler OnChangeUserTool;
		public event SelectedElementsEventHandler OnSelectedElements;
		public event SearchedElementsEventHandler OnSearchedElements;
		public event ModifiedElementsEventHandler OnModifiedElements;
		public event ChangeCurrentFeatureEventHandler OnChangeCurrentFeature;
		public event ChangeCurrentExtentEventHandler OnChangeCurrentExtent;
		public event ChangeCurrentPointEventHandler OnChangeCurrentPoint;
		public event ChangeCurrentWorkspaceEventHandler OnChangeCurrentWorkspace;
		public event AfterPaintEventHandler OnAfterPaint;
		public event DragDropFilesEventHandler OnDragDropFiles;
		public event MeasurePointEventHandler OnMeasureByPoint;
		public event MeasureLineEventHandler OnMeasureByLine;
		public event MeasureAngleEventHandler OnMeasureByAngle;
		public event MeasurePolygonEventHandler OnMeasureByPolygon;
		public event cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler OnLoadedRecordsetExplorer;
		/// <summary>
		/// Raised after each render whose renderer GetError returns non-null.
		/// </summary>
		public event EventHandler ContextFailed;

		#endregion

		#region Fields

		/// <summary>
		/// Shared by all windows; it starts at Navigate, so the first MakeUserToolID call returns
		/// Navigate plus one.
		/// </summary>
		private static int ms_iLastUserToolID = (int)eUserToolTypes.Navigate;

		/// <summary>
		/// Change it through the Workspace property, which moves the notification handler and
		/// resets the history and legend with it.
		/// </summary>
		internal c3dWorkspace	m_oWorkspace;
		internal IRenderer		m_oRenderer;
		internal IRenderer		m_oBmpRenderer;
		private cDrawingEngine	m_oDrawingEngine;
		/// <summary>
		/// None matches no case in OnMouseUp, so releases do nothing until a tool is set.
		/// </summary>
		private eUserToolTypes	m_eUserTool = eUserToolTypes.None;
		private c3dObject		m_oActiveObject;
		private cMapFeature		m_oActiveFeature;
		/// <summary>
		/// Zoom history of extents in map coordinates; m_iCrrExtent is -1 when empty and otherwise
		/// indexes the entry shown.
		/// </summary>
		private ArrayList		m_oPrevExtents = new ArrayList();
		private int				m_iCrrExtent = -1;
		/// <summary>
		/// Nesting count from BeginUpdate; while above zero OnPaint skips rendering and
		/// notifications do not invalidate.
		/// </summary>
		private int				m_iUpdateLocks = 0;
		/// <summary>
		/// Pixel of the last mouse press; OnMouseUp reads it as the drag start for ZoomWnd and
		/// ZoomPan.
		/// </summary>
		private Point			m_oPanStart;
		public cMapLegendCtrl	Legend;
		public cMapToolBarCtrl	ToolBar;
		public IEditorProvider	EditorProvider;
		public ISnapProvider	SnapProvider;
		public LORVETEC.Graphics.PrinterEngine.cPrinterEngine PrinterEngine = new LORVETEC.Graphics.PrinterEngine.cPrinterEngine();
		public bool EnableKeys = true;

		#endregion

		#region Constructors

		public cMapWndCtrl() : this("GDI")
		{
		}

		/// <summary>Ventana con el renderer nombrado; sin OpenGL en esta plataforma, GDI.</summary>
		public cMapWndCtrl(string sRenderer)
		{
			// The name is matched case-insensitively as a prefix, so "opengl" or "OpenGL2" pick
			// cGlRenderer; null or anything else picks cGdRenderer.
			m_oRenderer = (sRenderer != null && sRenderer.ToUpper().StartsWith("OPENGL")) ? (IRenderer)new LORVETEC.Controls.MapEngine.Renderer.OpenGL.cGlRenderer() : new cGdRenderer();
			m_oDrawingEngine = new cDrawingEngine(this);
			// Double buffering with all painting in OnPaint, and ResizeRedraw so a resize repaints
			// the whole map instead of only the uncovered strip.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.BackColor = Color.White;
			this.AllowDrop = true;
			m_oRenderer.CreateContext(this, false);
		}

		/// <summary>Un identificador nuevo de herramienta de usuario, tras las predefinidas.</summary>
		public static eUserToolTypes MakeUserToolID()
		{
			// Interlocked.Increment returns the new value, so concurrent callers never get the
			// same ID.
			return (eUserToolTypes)System.Threading.Interlocked.Increment(ref ms_iLastUserToolID);
		}

		#endregion

		#region Properties

		public c3dWorkspace Workspace
		{
			get { return m_oWorkspace; }
			set
			{
				// Assigning the same workspace is a no-op: no event, no history reset.
				if (m_oWorkspace == value)
					return;
				c3dWorkspace oPrev = m_oWorkspace;
				// Unsubscribe first so the old workspace no longer invalidates or redirects this
				// window.
				if (oPrev != null)
					oPrev.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
				m_oWorkspace = value;
				// Cleared directly rather than through UpdateInterface, so OnChangeCurrentFeature
				// is not raised here.
				m_oActiveObject = null;
				m_oActiveFeature = null;
				// History entries belong to the previous workspace, so the history is emptied.
				m_oPrevExtents.Clear();
				m_iCrrExtent = -1;
				if (value != null)
					value.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
				if (Legend != null)
				{
					Legend.Clear();
					if (value != null)
						Legend.Insert(value);
				}
				// Either argument may be null: the first set passes a null previous, and Dispose
				// passes a null new one.
				if (OnChangeCurrentWorkspace != null)
					OnChangeCurrentWorkspace(oPrev, value);
				Invalidate();
			}
		}

		public c3dCamera Camera
		{
			// The camera belongs to the renderer, so it follows whichever renderer the constructor
			// picked.
			get { return m_oRenderer.m_oCamera; }
		}

		public cDrawingEngine DrawingEngine
		{
			get { return m_oDrawingEngine; }
		}

		public eUserToolTypes UserTool
		{
			get { return m_eUserTool; }
			set
			{
				// Any tracking in progress is ended before the tool changes; the event is raised
				// even if the tool is unchanged.
				if (m_oDrawingEngine.IsTracking)
					m_oDrawingEngine.EndTracking(false);
				m_eUserTool = value;
				if (OnChangeUserTool != null)
					OnChangeUserTool(value);
			}
		}

		public c3dObject ActiveObject
		{
			get { return m_oActiveObject; }
			// Passes the current pair as the previous pair, so UpdateInterface raises its event
			// only when the value really changes.
			set { UpdateInterface(value, m_oActiveFeature, m_oActiveObject, m_oActiveFeature); }
		}

		public cMapFeature ActiveFeature
		{
			get { return m_oActiveFeature; }
			set { UpdateInterface(m_oActiveObject, value, m_oActiveObject, m_oActiveFeature); }
		}

		/// <summary>La escala actual (1:n) a la resolución de la pantalla.</summary>
		public double CurrentScale
		{
			// Computed from the visible extent's width over the window's physical width.
			get { return GetCurrentScale(GetExtent()); }
			set
			{
				// A zero or negative scale zooms to all enabled objects and records that in the
				// history.
				if (value <= 0)
				{
					DoZoomAll(true);
					return;
				}
				cExtent oExtent = GetExtent();
				// Keeps the current centre and rescales around it.
				DoZoomToPoint(oExtent.GetCenterPoint(), value);
			}
		}

		public bool CanDoZoomPrevious
		{
			get { return m_iCrrExtent > 0; }
		}

		public bool CanDoZoomNext
		{
			// Example: with three entries, index 1 allows a next zoom; index 2 does not.
			get { return m_iCrrExtent >= 0 && m_iCrrExtent < m_oPrevExtents.Count - 1; }
		}

		#endregion

		#region Coordinates

		private void ResetView()
		{
			Size oSize = ClientSize;
			// Clamped to 1 pixel so a minimised or zero-size control never gives the renderer an
			// empty viewport; every projection calls this first so it uses the current size.
			m_oRenderer.ResetView(FormWindowState.Normal, Math.Max(oSize.Width, 1), Math.Max(oSize.Height, 1));
		}

		/// <summary>El punto de mapa (coordenadas de mundo) bajo el píxel dado.</summary>
		public tPoint3D ToMapPoint(int x, int y)
		{
			tPoint3D pt;
			ResetView();
			// Unprojection yields renderer-local coordinates; adding the workspace's world origin
			// gives map coordinates, the exact inverse of ToWndPoint's subtraction.
			m_oRenderer.UnProject(x, y, out pt);
			if (m_oWorkspace != null)
				pt = pt + m_oWorkspace.GetOrgWorld();
			return pt;
		}

		/// <summary>
		/// El punto de mapa bajo el píxel dado, ajustado por el proveedor de snap de la ventana con
		/// el método dado; None, o sin proveedor o sin ajuste, da el punto sin ajustar.
		/// </summary>
		public tPoint3D ToMapPoint(int x, int y, eSnapMethodTypes eSnapMethod)
		{
			tPoint3D pt = ToMapPoint(x, y), outpt = pt;
			// outpt starts as the raw point, and the provider is not called at all for None or
			// without a provider.
			if (eSnapMethod != eSnapMethodTypes.None && SnapProvider != null && SnapProvider.ToSnapPoint(pt, eSnapMethod, ref outpt))
				return outpt;
			return pt;
		}

		/// <summary>El píxel de la ventana en que cae el punto de mapa dado.</summary>
		public Point ToWndPoint(tPoint3D pt)
		{
			Point winPT;
			ResetView();
			if (m_oWorkspace != null)
				pt = pt - m_oWorkspace.GetOrgWorld();
			m_oRenderer.Project(pt.x, pt.y, pt.z, out winPT);
			return winPT;
		}

		/// <summary>El extent de mapa visible en la ventana.</summary>
		public cExtent GetExtent()
		{
			Size oSize = ClientSize;
			// Pixel (0, Height) is the bottom-left corner and (Width, 0) the top-right; min and
			// max order the extent whichever way the axes run.
			tPoint3D p0 = ToMapPoint(0, oSize.Height), p1 = ToMapPoint(oSize.Width, 0);
			return new cExtent(Math.Min(p0.x, p1.x), Math.Min(p0.y, p1.y), Math.Max(p0.x, p1.x), Math.Max(p0.y, p1.y));
		}

		public cExtent GetExtent(bool bWorld)
		{
			return GetExtent();
		}

		/// <summary>El extent de los objetos del workspace (en coordenadas de mundo si bWorld).</summary>
		public cExtent GetFullExtent(bool bOnlyEnabled)
		{
			if (m_oWorkspace == null)
				return new cExtent(true);
			// The extent is copied; when it is not dummy, the workspace's transform is reset from
			// it, a side effect DoZoomAll relies on before DoZoomToExtent applies that transform.
			cExtent oExtent = new cExtent(bOnlyEnabled ? m_oWorkspace.CalculateObjectsExtent() : m_oWorkspace.CalculateCompletExtent());
			if (!oExtent.IsDummy())
				m_oWorkspace.ResetTransform(oExtent);
			return oExtent;
		}

		/// <summary>La escala (1:n) a la que el extent llena el ancho de la ventana.</summary>
		public double GetCurrentScale(cExtent oExtent)
		{
			float fDpiX = 96f;
			using (System.Drawing.Graphics g = CreateGraphics())
				fDpiX = g.DpiX;
			// Example: 800 pixels at 96 dpi is 8.33 inches, 0.2117 m; an extent 2117 m wide then
			// gives a scale of about 10000.
			double dWndMeters = Math.Max(ClientSize.Width, 1) / fDpiX * 0.0254;
			return oExtent.GetWidth() / dWndMeters;
		}

		#endregion

		#region Zooms

		/// <summary>Enfoca la cámara en el extent (de mundo) dado y lo guarda en la historia.</summary>
		public void DoZoomToExtent(cExtent oExtent, bool bAddToHistory)
		{
			// A null or dummy extent changes nothing: no camera move, history entry or event.
			if (oExtent == null || oExtent.IsDummy())
				return;
			// The transform is applied to a copy so the caller's extent is untouched; the history
			// stores the untransformed extent.
			cExtent oLocal = new cExtent(oExtent);
			if (m_oWorkspace != null)
				m_oWorkspace.ApplyTransform(oLocal);
			Size oSize = ClientSize;
			Camera.m_oViewport = new Size(Math.Max(oSize.Width, 1), Math.Max(oSize.Height, 1));
			Camera.Forced2D = true;
			// En 2D la cámara mira hacia abajo desde el centro; su altura da el ancho visible.
			tPoint3D oCenter = oLocal.GetCenterPoint();
			double dAspect = (double)Camera.m_oViewport.Width / Camera.m_oViewport.Height;
			// Span is the visible height needed to contain the extent. Example: viewport 800x400
			// (aspect 2) and extent 1000x100 give max(100, 1000/2) = 500; a portrait viewport
			// measures the span on the width instead.
			double dSpan = Math.Max(oLocal.GetHeight(), oLocal.GetWidth() / dAspect);
			if (dAspect < 1.0)
				dSpan = Math.Max(oLocal.GetWidth(), oLocal.GetHeight() * dAspect);
			// A zero-size extent, such as a single point, would put the eye at height zero, so a
			// span of 1 is used.
			if (dSpan <= 0)
				dSpan = 1.0;
			// Math.Tan takes radians, so m_fFovY is used as radians. Example: span 500 with a
			// 90-degree field of view gives tan(45°) = 1 and an eye height of 250.
			double dEyeZ = dSpan / (2 * Math.Tan(0.5 * Camera.m_fFovY));
			Camera.SetEyePos(oCenter.x, oCenter.y, dEyeZ);
			Camera.SetLookAtPos(oCenter.x, oCenter.y, 0);
			Camera.SetUpVector(0, 1, 0);
			ResetView();
			if (bAddToHistory)
			{
				// Zooming after going back drops the forward entries. Example: five entries at
				// index 2 become three, then the new one is added at index 3.
				if (m_iCrrExtent < m_oPrevExtents.Count - 1)
					m_oPrevExtents.RemoveRange(m_iCrrExtent + 1, m_oPrevExtents.Count - m_iCrrExtent - 1);
				m_oPrevExtents.Add(new cExtent(oExtent));
				m_iCrrExtent = m_oPrevExtents.Count - 1;
			}
			// Reports the recomputed visible extent, which is wider or taller than the requested
			// one whenever aspect ratios differ.
			if (OnChangeCurrentExtent != null)
				OnChangeCurrentExtent(GetExtent());
			Invalidate();
		}

		public void DoZoomToExtent(cExtent oExtent)
		{
			DoZoomToExtent(oExtent, true);
		}

		public void DoZoomAll(bool bAddToHistory)
		{
			DoZoomToExtent(GetFullExtent(true), bAddToHistory);
		}

		/// <summary>Centra el mapa en el punto dado a la escala dada.</summary>
		public void DoZoomToPoint(tPoint3D pt, double dScale)
		{
			cExtent oExtent = GetExtent();
			// Example: at 1:10000 asking for 1:5000 gives a factor of 0.5, so the new extent is
			// half as wide, centred on pt.
			double dFactor = dScale / GetCurrentScale(oExtent);
			double dw = oExtent.GetWidth() * dFactor / 2, dh = oExtent.GetHeight() * dFactor / 2;
			DoZoomToExtent(new cExtent(pt.x - dw, pt.y - dh, pt.x + dw, pt.y + dh), true);
		}

		public void DoZoomPrevious()
		{
			if (!CanDoZoomPrevious)
				return;
			// The index moves first and the zoom passes false, so revisiting an entry never
			// rewrites the history.
			m_iCrrExtent--;
			DoZoomToExtent((cExtent)m_oPrevExtents[m_iCrrExtent], false);
		}

		public void DoZoomNext()
		{
			if (!CanDoZoomNext)
				return;
			m_iCrrExtent++;
			DoZoomToExtent((cExtent)m_oPrevExtents[m_iCrrExtent], false);
		}

		#endregion

		#region Selection and edition

		/// <summary>Los elementos del objeto dado bajo el píxel dado (seleccionados y notificados).</summary>
		public IMemRecordset[] SelectElements(c3dFeatureFile oObject, int x, int y)
		{
			if (m_oWorkspace == null || oObject == null)
				return null;
			ResetView();
			// A 5x5 pixel box centred on the click, from x-2 to x+2.
			IMemRecordset[] pRecordsets = m_oRenderer.SelectElements(m_oWorkspace, oObject, null, new Rectangle(x - 2, y - 2, 5, 5));
			if (OnSelectedElements != null)
				OnSelectedElements(pRecordsets);
			return pRecordsets;
		}

		/// <summary>
		/// Los elementos del objeto dado dentro de la figura trazada (rectángulo, círculo, línea o
		/// polígono en coordenadas de mapa), buscados en la ventana que ocupa su extensión.
		/// </summary>
		public IMemRecordset[] SelectElements(c3dFeatureFile oObject, cElement oShape)
		{
			if (m_oWorkspace == null || oObject == null || oShape == null)
				return null;
			cExtent oExtent = oShape.GetExtent();
			Point p1 = ToWndPoint(new tPoint3D(oExtent.xLow, oExtent.yLow, 0));
			Point p2 = ToWndPoint(new tPoint3D(oExtent.xHigh, oExtent.yHigh, 0));
			// The +1 keeps the right and bottom pixels inside and gives a zero-size shape at least
			// a 1x1 box.
			Rectangle oRect = Rectangle.FromLTRB(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X) + 1, Math.Max(p1.Y, p2.Y) + 1);
			ResetView();
			IMemRecordset[] pRecordsets = m_oRenderer.SelectElements(m_oWorkspace, oObject, null, oRect);
			if (OnSelectedElements != null)
				OnSelectedElements(pRecordsets);
			return pRecordsets;
		}

		/// <summary>Los elementos de las capas dadas bajo el píxel dado, buscados en cada objeto que las tiene.</summary>
		public IMemRecordset[] SelectElements(cMapFeature[] pFeatures, int x, int y)
		{
			if (m_oWorkspace == null || pFeatures == null)
				return null;
			ResetView();
			ArrayList oResult = new ArrayList();
			foreach (cMapFeature oFeature in pFeatures)
			{
				// Each feature may live in several objects; the feature id restricts each search
				// to that layer.
				c3dObject[] pObjects = m_oWorkspace.Objects.GetObjects(oFeature);
				if (pObjects == null)
					continue;
				foreach (c3dObject oObject in pObjects)
				{
					IMemRecordset[] pFound = m_oRenderer.SelectElements(m_oWorkspace, oObject, new int[] { oFeature.Id }, new Rectangle(x - 2, y - 2, 5, 5));
					if (pFound != null) oResult.AddRange(pFound);
				}
			}
			// Unlike the other click overloads, this one returns an empty array, not null, when
			// nothing is found.
			IMemRecordset[] pRecordsets = (IMemRecordset[])oResult.ToArray(typeof(IMemRecordset));
			if (OnSelectedElements != null)
				OnSelectedElements(pRecordsets);
			return pRecordsets;
		}

		public void DoSelectElements(IMemRecordset[] pRecordsets)
		{
			if (OnSelectedElements != null)
				OnSelectedElements(pRecordsets != null ? pRecordsets : new IMemRecordset[0]);
			Invalidate();
		}

		/// <summary>
		/// Los elementos de las entidades dadas (ficheros c3dFeatureFile o rasgos cMapFeature) dentro
		/// del rectángulo de ventana dado; una consulta que no cambia la selección (snaps).
		/// </summary>
		public IMemRecordset[] SelectElements(object[] pEntities, Rectangle oSelectWND)
		{
			// Raises no event and always returns an array, possibly empty.
			ArrayList oResult = new ArrayList();
			if (m_oWorkspace != null && pEntities != null)
			{
				ResetView();
				foreach (object oEntity in pEntities)
				{
					// A feature file is searched whole; a cMapFeature is resolved to its object
					// and filtered by id; any other entity yields no object and is skipped.
					c3dObject oObject = oEntity as c3dFeatureFile;
					int[] pIdFeatures = null;
					if (oEntity is cMapFeature)
					{
						oObject = m_oWorkspace.Objects.GetObject((cMapFeature)oEntity);
						pIdFeatures = new int[] { ((cMapFeature)oEntity).Id };
					}
					IMemRecordset[] pRecordsets = oObject != null ? m_oRenderer.SelectElements(m_oWorkspace, oObject, pIdFeatures, oSelectWND) : null;
					if (pRecordsets != null)
						oResult.AddRange(pRecordsets);
				}
			}
			return (IMemRecordset[])oResult.ToArray(typeof(IMemRecordset));
		}

		public void DoSelectElements(IMemRecordset oRecordset)
		{
			if (OnSelectedElements != null)
				OnSelectedElements(oRecordset != null ? new IMemRecordset[] { oRecordset } : new IMemRecordset[0]);
			Invalidate();
		}

		public void DoSelectElements(cElements oElements, cGisFile oGisFile)
		{
			DoSelectElements(new IMemRecordset(oGisFile, oElements, false));
		}

		public void DoSelectNull()
		{
			DoSelectElements((IMemRecordset)null);
		}

		public void DoSearchElements(IMemRecordset oRecordset)
		{
			if (OnSearchedElements != null)
				OnSearchedElements(oRecordset);
		}

		public void DoModifyElements(IMemRecordset oRecordset, eGeometryStates eAction)
		{
			if (OnModifiedElements != null)
				OnModifiedElements(oRecordset, eAction);
			Invalidate();
		}

		public void DoModifyElements(cElements oElements, cGisFile oGisFile, eGeometryStates eAction)
		{
			if (OnModifiedElements != null)
				OnModifiedElements(new IMemRecordset(oGisFile, oElements, false), eAction);
			Invalidate();
		}

		public void DoModifyElements(cElement oElement, cGisFile oGisFile, eGeometryStates eAction)
		{
			// A single element is wrapped in a one-item collection to reuse the collection
			// overload.
			cElements oElements = new cElements();
			oElements.Add(oElement);
			DoModifyElements(oElements, oGisFile, eAction);
		}

		public void DoModifyElements(cElement oElement, eGeometryStates eAction)
		{
			// Reported with a null GIS file.
			DoModifyElements(oElement, null, eAction);
		}

		public void FlashElement(cElement[] pElements, int iTimes)
		{
			if (pElements != null)
				foreach (cElement oElement in pElements)
					FlashElement(oElement, iTimes);
		}

		/// <summary>Hace parpadear el elemento dado las veces dadas, con el color inverso del fondo.</summary>
		public void FlashElement(cElement oElement, int iTimes)
		{
			if (oElement == null || oElement.Geometry == null)
				return;
			using (System.Drawing.Graphics g = CreateGraphics())
			{
				// Points are projected once before the loop; with zero or negative iTimes nothing
				// flashes.
				tPoint3D[] pPoints = oElement.Geometry.pPoints;
				Point[] pWnd = new Point[pPoints.Length];
				for (int i = 0; i < pPoints.Length; i++)
					pWnd[i] = ToWndPoint(pPoints[i]);
				for (int t = 0; t < iTimes; t++)
				{
					// Each pass draws a reversible line between the first and last points in
					// screen coordinates, waits 100 ms, then Refresh repaints over it;
					// single-point geometries only wait, blocking the UI thread for iTimes times
					// 100 ms.
					if (pWnd.Length > 1)
						ControlPaint.DrawReversibleLine(PointToScreen(pWnd[0]), PointToScreen(pWnd[pWnd.Length - 1]), BackColor);
					System.Threading.Thread.Sleep(100);
					Refresh();
				}
			}
		}

		/// <summary>Cambia el objeto y la capa activos y avisa del cambio.</summary>
		public void UpdateInterface(c3dObject oCurrObject, cMapFeature oCurrFeature, c3dObject oPrevObject, cMapFeature oPrevFeature)
		{
			m_oActiveObject = oCurrObject;
			m_oActiveFeature = oCurrFeature;
			// The fields are always set, but the event fires only if the object or the feature
			// changed.
			if ((oCurrObject != oPrevObject || oCurrFeature != oPrevFeature) && OnChangeCurrentFeature != null)
				OnChangeCurrentFeature(oCurrObject, oCurrFeature);
		}

		public string GetToolTip(int x, int y)
		{
			tPoint3D pt = ToMapPoint(x, y);
			// The fixed culture keeps a decimal point whatever the user's locale, e.g. "1234.50,
			// 678.90".
			return string.Format(ClassHelper.EngCultureInfo, "{0:F2}, {1:F2}", pt.x, pt.y);
		}

		public IPropertyPage[] GetPropertyPages()
		{
			// Returns an empty array rather than null when no object is active.
			return m_oActiveObject != null ? m_oActiveObject.GetPropertyPages() : new IPropertyPage[0];
		}

		#endregion

		#region Painting

		public void BeginUpdate()
		{
			m_iUpdateLocks++;
		}

		public void EndUpdate(bool bInvalidate)
		{
			// Never goes below zero; only the call that brings the count to zero may invalidate.
			if (m_iUpdateLocks > 0)
				m_iUpdateLocks--;
			if (m_iUpdateLocks == 0 && bInvalidate)
				Invalidate();
		}

		public void ForceInvalidate()
		{
			Invalidate();
			// Update forces the pending paint to run now instead of waiting for the message queue.
			Update();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// While locked, without a workspace or in the designer, only the base painting runs.
			if (m_iUpdateLocks > 0 || m_oWorkspace == null || DesignMode)
			{
				base.OnPaint(e);
				return;
			}
			// Order matters: view reset, scene, error check, drawing-engine overlay, then
			// OnAfterPaint handlers, which therefore draw above everything.
			ResetView();
			m_oRenderer.RenderScene(m_oWorkspace, e.Graphics, BackColor);
			string sError = m_oRenderer.GetError();
			if (sError != null && ContextFailed != null)
				ContextFailed(this, EventArgs.Empty);
			m_oDrawingEngine.Paint(e.Graphics);
			DoAfterPaint(e);
		}

		internal void DoAfterPaint(PaintEventArgs e)
		{
			if (OnAfterPaint != null)
				OnAfterPaint(e);
		}

		/// <summary>El mapa tal como se ve, dibujado en una imagen de la talla dada.</summary>
		public Image ToImage(int width, int height)
		{
			using (System.Drawing.Graphics g = CreateGraphics())
				return ToImage(null, null, g, width, height);
		}

		/// <summary>IUserItem: el mapa como elemento "mapwindow" de una plantilla de impresión.</summary>
		public Image ToImage(LORVETEC.Graphics.PrinterEngine.cPrintDocument oDocument, LORVETEC.Graphics.PrinterEngine.ITemplateItem oTemplateItem, System.Drawing.Graphics g, int width, int height)
		{
			// The camera viewport is saved and restored in finally because rendering to an image
			// may resize it, even if the call throws.
			Size oOld = Camera.m_oViewport;
			try
			{
				return m_oRenderer.ToImage(m_oWorkspace, g, width, height);
			}
			finally
			{
				m_oBmpRenderer = null;
				Camera.m_oViewport = oOld;
			}
		}

		#endregion

		#region Mouse and workspace events

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Recorded for every button, but OnMouseUp uses it only on left releases.
			m_oPanStart = new Point(e.X, e.Y);
			// Point measuring fires on press, not release.
			if (m_eUserTool == eUserToolTypes.MeasureByPoint && OnMeasureByPoint != null)
				OnMeasureByPoint(ToMapPoint(e.X, e.Y));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_oWorkspace != null && OnChangeCurrentPoint != null)
				OnChangeCurrentPoint(ToMapPoint(e.X, e.Y));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Only left-button releases drive the zoom tools.
			if (m_oWorkspace == null || e.Button != MouseButtons.Left)
				return;
			tPoint3D p0 = ToMapPoint(m_oPanStart.X, m_oPanStart.Y), p1 = ToMapPoint(e.X, e.Y);
			cExtent oExtent = GetExtent();
			switch (m_eUserTool)
			{
				case eUserToolTypes.ZoomIn:
				case eUserToolTypes.ZoomOut:
					// Extent half-sizes are the factor times the full size. Example: 1000 units
					// wide, ZoomIn gives 500 wide (zoom x2) and ZoomOut gives 2000 wide, both
					// centred on the release point.
					double dFactor = m_eUserTool == eUserToolTypes.ZoomIn ? 0.25 : 1.0;
					double dw = oExtent.GetWidth() * dFactor, dh = oExtent.GetHeight() * dFactor;
					DoZoomToExtent(new cExtent(p1.x - dw, p1.y - dh, p1.x + dw, p1.y + dh));
					break;
				case eUserToolTypes.ZoomWnd:
					// Drags of two pixels or less on either axis are ignored rather than zooming
					// to a sliver.
					if (Math.Abs(e.X - m_oPanStart.X) > 2 && Math.Abs(e.Y - m_oPanStart.Y) > 2)
						DoZoomToExtent(new cExtent(Math.Min(p0.x, p1.x), Math.Min(p0.y, p1.y), Math.Max(p0.x, p1.x), Math.Max(p0.y, p1.y)));
					break;
				case eUserToolTypes.ZoomPan:
					// The extent moves opposite to the drag so the map follows the cursor; both
					// points were unprojected with the view before this zoom. Example: a drag of
					// 50 units right shifts the extent 50 units left.
					DoZoomToExtent(new cExtent(oExtent.xLow - (p1.x - p0.x), oExtent.yLow - (p1.y - p0.y), oExtent.xHigh - (p1.x - p0.x), oExtent.yHigh - (p1.y - p0.y)));
					break;
			}
		}

		/// <summary>Los ficheros soltados sobre la leyenda se tratan como soltados sobre el mapa.</summary>
		internal void cMapWndCtrl_DragEnter(object sender, DragEventArgs e)
		{
			// Forwarded to this control's own overrides so the legend accepts the same drops.
			OnDragEnter(e);
		}

		internal void cMapWndCtrl_DragDrop(object sender, DragEventArgs e)
		{
			OnDragDrop(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (m_oWorkspace != null)
				m_oWorkspace.DoKeyPressed(e);
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			// Only file drops are accepted, as copies.
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			// Other data formats give null and raise no event.
			string[] pFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (pFiles != null && OnDragDropFiles != null)
				OnDragDropFiles(pFiles);
		}

		public bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
		{
			switch (eNotifyCode)
			{
				// The only code answered with true; every other code returns false so other
				// listeners still see it.
				case eNotifyCodes.GetMapWindowOwner:
					theOutput = this;
					return true;
				case eNotifyCodes.NewCamera:
					// Copied into this window's camera unless it is that same camera.
					if (theObject is c3dCamera && theObject != Camera)
						Camera.Copy((c3dCamera)theObject);
					Invalidate();
					break;
				case eNotifyCodes.ObjectAdded:
				case eNotifyCodes.ObjectRemoved:
					// La leyenda sigue los objetos del workspace (el aviso puede llegar dos veces).
					if (Legend != null && eNotifyCode == eNotifyCodes.ObjectRemoved)
						Legend.Remove(theObject);
					else if (Legend != null && theObject is c3dObject && Legend.GetObjectNode(theObject) == null)
						Legend.Insert(0, (c3dObject)theObject);
					// Falls through to the invalidation below after updating the legend.
					goto case eNotifyCodes.NeedInvalidate;
				case eNotifyCodes.ObjectOnOff:
				case eNotifyCodes.NeedInvalidate:
				case eNotifyCodes.CameraStateChanged:
					// Suppressed while updates are locked; EndUpdate(true) repaints afterwards.
					if (m_iUpdateLocks == 0)
						Invalidate();
					break;
			}
			return false;
		}

		internal void DoLoadedRecordsetExplorer(cGisRecordsetCtrl oExplorer)
		{
			if (OnLoadedRecordsetExplorer != null)
				OnLoadedRecordsetExplorer(oExplorer);
		}

		internal void DoMeasure(cElement oElement, double dValue1, double dValue2, bool bAngle)
		{
			// Polygons take precedence regardless of bAngle, with value 2 as perimeter; a polygon
			// with no polygon subscriber falls through to the angle or line event.
			if (oElement.Type == eGeometryTypes.Polygon && OnMeasureByPolygon != null)
				OnMeasureByPolygon(oElement, dValue1, dValue2);
			else if (bAngle && OnMeasureByAngle != null)
				OnMeasureByAngle(oElement, dValue1);
			else if (!bAngle && OnMeasureByLine != null)
				OnMeasureByLine(oElement, dValue1);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches the workspace through the property, clearing the legend and raising
				// OnChangeCurrentWorkspace, before the renderer context is deleted.
				Workspace = null;
				if (m_oRenderer != null)
					m_oRenderer.DeleteContext();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
