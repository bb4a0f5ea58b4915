/*
 * Adds a dockable toolbar to the map window. With it the user builds or loads a topological edge
 * network for the selected feature file, locks edges in one or both directions, places start and
 * destination points, and computes shortest routes or travels between them. Toolbar clicks go
 * through tlbToolBar_ButtonClick, and map clicks go through OnMouseDown according to the active
 * user tool. The workspace render and paint callbacks then draw the nodes, lock symbols, last
 * result and point labels. Networks and results are kept in two hashtables keyed by the map
 * window's workspace, so nothing works until AttachWindow supplies the window. UpdateInterface and
 * UpdateStartFinalInterface recompute which buttons are enabled after every change of selection,
 * network or point list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	///    Ampliación para el control del Cartógrafo para localizar rutas óptimas. 
	/// </summary>
	public class cRouteFinder : LORVETEC.Controls.MapEngine.IMapExtension
	{
		/// <summary>
		///    Tipo de herramienta para incorporar bloqueos en los sentidos de circulación definido
		///    por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyMakeLockNON = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para incorporar bloqueos en los sentidos de circulación definido
		///    por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyMakeLockNIJ = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para incorporar bloqueos en los sentidos de circulación definido
		///    por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyMakeLockALL = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para incorporar un punto de partida definido por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyCreateSTART = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para actualizar el punto de partida  definido por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyUpdateSTART = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para suprimir todos los puntos de partida definido por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyRemoveSTART = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para incorporar un punto de destino definido por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyCreateFINAL = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para actualizar el punto de destino definido por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyUpdateFINAL = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		///    Tipo de herramienta para suprimir un punto de destino definido por el usuario.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyRemoveFINAL = LORVETEC.Controls.MapEngine.cMapWndCtrl.MakeUserToolID();

		/// <summary>
		/// These controls are created in InitializeComponent. The click handler identifies a
		/// toolbar button by comparing it with these fields, while UpdateInterface finds the
		/// open-network button by its Tag text instead.
		/// </summary>
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ImageList oImageList;
		/// <summary>
		/// Set by AttachWindow and cleared by DetachWindow. While it is null, CurrentNetwork
		/// returns null and the click handler returns at once, so almost every action does nothing.
		/// </summary>
		private LORVETEC.Controls.MapEngine.cMapWndCtrl m_oMapWND = null;
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolBarButton tbOpenNtwk;
		private System.Windows.Forms.ToolBarButton tbMakeNtwkVtxEND;
		private System.Windows.Forms.ToolBarButton tbMakeNtwkVtxALL;
		private System.Windows.Forms.ToolBarButton tbIntersectEdges;
		private System.Windows.Forms.ToolBarButton tbIntersectVrtxs;
		private System.Windows.Forms.ToolBarButton tbSkipRedundants;
		private System.Windows.Forms.ToolBarButton tbSaveNtwk;
		private System.Windows.Forms.ToolBarButton tbUnldNtwk;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.ToolBarButton tbDrawNodes;
		private System.Windows.Forms.ToolBarButton tbDrawLockNON;
		private System.Windows.Forms.ToolBarButton tbDrawLockNIJ;
		private System.Windows.Forms.ToolBarButton tbDrawLockALL;
		private System.Windows.Forms.ToolBarButton tbSeparator2;
		private System.Windows.Forms.ToolBarButton tbMakeLockNON;
		private System.Windows.Forms.ToolBarButton tbMakeLockNIJ;
		private System.Windows.Forms.ToolBarButton tbMakeLockALL;
		private System.Windows.Forms.ToolBarButton tbMakeLockINI;
		private System.Windows.Forms.ToolBarButton tbConfigRoute;
		private System.Windows.Forms.ToolBarButton tbCreateStart;
		private System.Windows.Forms.ToolBarButton tbUpdateStart;
		private System.Windows.Forms.ToolBarButton tbRemoveStart;
		private System.Windows.Forms.ToolBarButton tbCreateFinal;
		private System.Windows.Forms.ToolBarButton tbRemoveFinal;
		private System.Windows.Forms.ToolBarButton tbUpdateFinal;
		private System.Windows.Forms.ToolBarButton tbSeparator3;
		private System.Windows.Forms.ToolBarButton tbSearchRoute;
		private System.Windows.Forms.ToolBarButton tbSearchTravl;
		private System.Windows.Forms.ToolBarButton tbCreateReport;
		private System.ComponentModel.IContainer components;

		/// <summary>Aplicación a la que se ha incorporado la extensión.</summary>
		private IMapApplication m_oApplication;

		/// <summary>Archivo cartográfico seleccionado actualmente.</summary>
		private LORVETEC.Controls.MapEngine.c3dFeatureFile m_oSelFeatureFile;

		/// <summary>Nombre del último archivo de red topológica utilizado.</summary>
		private string m_sNetSourceName;

		/// <summary>Diálogo de presentación del informe de resultados.</summary>
		private cRouteReportDlg m_oReportDlg;

		/// <summary>Símbolo de los tramos sin bloqueos.</summary>
		private static LORVETEC.Graphics.GeomEngine.cParts ms_oSymbLockNON = null;

		/// <summary>Símbolo de los tramos bloqueados en una dirección.</summary>
		private static LORVETEC.Graphics.GeomEngine.cParts ms_oSymbLockNIJ = null;

		/// <summary>Símbolo de los tramos bloqueados en ambas direcciones.</summary>
		private static LORVETEC.Graphics.GeomEngine.cParts ms_oSymbLockALL = null;

		/// <summary>Redes topológicas asociadas a cada espacio de trabajo.</summary>
		private System.Collections.Hashtable m_hNetworks = new System.Collections.Hashtable();

		/// <summary>Resultados de las rutas calculadas para cada espacio de trabajo.</summary>
		private System.Collections.Hashtable m_hNetRslts = new System.Collections.Hashtable();

		/// <summary>Constructor estático que construye los símbolos de los bloqueos.</summary>
		static cRouteFinder()
		{
			// símbolo de los bloqueos en ambas direcciones
			ms_oSymbLockALL = new LORVETEC.Graphics.GeomEngine.cParts();
			// Each Add call appends one polyline part in unit coordinates from -1 to 1. The two
			// strokes here cross corner to corner, forming the both-directions lock mark.
			ms_oSymbLockALL.Add(new LORVETEC.Graphics.GeomEngine.tPoint3D[]
				{
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-1.0, -1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(1.0, 1.0)
				}, true);
			ms_oSymbLockALL.Add(new LORVETEC.Graphics.GeomEngine.tPoint3D[]
				{
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-1.0, 1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(1.0, -1.0)
				}, true);

			// símbolo de los bloqueos en una dirección
			ms_oSymbLockNIJ = new LORVETEC.Graphics.GeomEngine.cParts();
			// One-direction mark: a horizontal stroke plus a chevron with its apex at the origin.
			// OnAfterRenderWorkspace turns it an extra half turn for LockedFromIJ, so one shape
			// serves both directions.
			ms_oSymbLockNIJ.Add(new LORVETEC.Graphics.GeomEngine.tPoint3D[]
				{
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-1.0, 0.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(1.0, 0.0)
				}, true);
			ms_oSymbLockNIJ.Add(new LORVETEC.Graphics.GeomEngine.tPoint3D[]
				{
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-0.6, -1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(0.0, 0.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(0.6, -1.0)
				}, true);

			// símbolo de la ausencia de bloqueos
			ms_oSymbLockNON = new LORVETEC.Graphics.GeomEngine.cParts();
			// No-lock mark: two three-point parts on either side of the origin, each the mirror of
			// the other through it. At draw time they are scaled and rotated along each edge.
			ms_oSymbLockNON.Add(new LORVETEC.Graphics.GeomEngine.tPoint3D[]
				{
					new LORVETEC.Graphics.GeomEngine.tPoint3D(0.6, -1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(0.6, 1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(1.0, 0.0)
				}, true);
			ms_oSymbLockNON.Add(new LORVETEC.Graphics.GeomEngine.tPoint3D[]
				{
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-0.6, 1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-0.6, -1.0),
					new LORVETEC.Graphics.GeomEngine.tPoint3D(-1.0, 0.0)
				}, true);
		}

		/// <summary>Constructor del objeto.</summary>
		public cRouteFinder()
		{
			//
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();

			// The default network file is the fixed name in the normalized current directory. The
			// open and save dialogs start from this path and write the chosen name back into it.
			m_sNetSourceName = FileHelper.NormalizeDirectory(System.Environment.CurrentDirectory) + "MyNetwork";
		}

		/// <summary>
		///    Libera los recursos que utiliza el extensión.
		/// </summary>
		protected override void Dispose(bool bDisposing)
		{
			// Managed components, such as the tooltip and the image list held in the container,
			// are disposed only on an explicit dispose call.
			if (bDisposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(bDisposing);
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		///    Método necesario para admitir el Diseñador. No se puede modificar
		///    el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (LORVETEC.Controls.MapEngine.Extensions.cRouteFinder));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.oImageList = new ImageList(this.components);
			this.tlbToolBar = new System.Windows.Forms.ToolBar();
			this.tbOpenNtwk = new System.Windows.Forms.ToolBarButton();
			this.tbSaveNtwk = new System.Windows.Forms.ToolBarButton();
			this.tbMakeNtwkVtxEND = new System.Windows.Forms.ToolBarButton();
			this.tbMakeNtwkVtxALL = new System.Windows.Forms.ToolBarButton();
			this.tbIntersectVrtxs = new System.Windows.Forms.ToolBarButton();
			this.tbIntersectEdges = new System.Windows.Forms.ToolBarButton();
			this.tbSkipRedundants = new System.Windows.Forms.ToolBarButton();
			this.tbUnldNtwk = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbDrawNodes = new System.Windows.Forms.ToolBarButton();
			this.tbDrawLockNON = new System.Windows.Forms.ToolBarButton();
			this.tbDrawLockNIJ = new System.Windows.Forms.ToolBarButton();
			this.tbDrawLockALL = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbMakeLockNON = new System.Windows.Forms.ToolBarButton();
			this.tbMakeLockNIJ = new System.Windows.Forms.ToolBarButton();
			this.tbMakeLockALL = new System.Windows.Forms.ToolBarButton();
			this.tbMakeLockINI = new System.Windows.Forms.ToolBarButton();
			this.tbConfigRoute = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbCreateStart = new System.Windows.Forms.ToolBarButton();
			this.tbUpdateStart = new System.Windows.Forms.ToolBarButton();
			this.tbRemoveStart = new System.Windows.Forms.ToolBarButton();
			this.tbCreateFinal = new System.Windows.Forms.ToolBarButton();
			this.tbUpdateFinal = new System.Windows.Forms.ToolBarButton();
			this.tbRemoveFinal = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.tbSearchRoute = new System.Windows.Forms.ToolBarButton();
			this.tbSearchTravl = new System.Windows.Forms.ToolBarButton();
			this.tbCreateReport = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = new System.Drawing.Size(18, 18);
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// tlbToolBar
			// 
			this.tlbToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[]
											 {
												 this.tbOpenNtwk,
												 this.tbSaveNtwk,
												 this.tbMakeNtwkVtxEND,
												 this.tbMakeNtwkVtxALL,
												 this.tbIntersectVrtxs,
												 this.tbIntersectEdges,
												 this.tbSkipRedundants,
												 this.tbUnldNtwk,
												 this.tbSeparator0,
												 this.tbDrawNodes,
												 this.tbDrawLockNON,
												 this.tbDrawLockNIJ,
												 this.tbDrawLockALL,
												 this.tbSeparator1,
												 this.tbMakeLockNON,
												 this.tbMakeLockNIJ,
												 this.tbMakeLockALL,
												 this.tbMakeLockINI,
												 this.tbConfigRoute,
												 this.tbSeparator2,
												 this.tbCreateStart,
												 this.tbUpdateStart,
												 this.tbRemoveStart,
												 this.tbCreateFinal,
												 this.tbUpdateFinal,
												 this.tbRemoveFinal,
												 this.tbSeparator3,
												 this.tbSearchRoute,
												 this.tbSearchTravl,
												 this.tbCreateReport
											 });
			this.tlbToolBar.ButtonSize = new System.Drawing.Size(25, 24);
			this.tlbToolBar.Divider = false;
			this.tlbToolBar.DropDownArrows = true;
			this.tlbToolBar.ImageList = this.oImageList;
			this.tlbToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tlbToolBar.Location = new System.Drawing.Point(0, 0);
			this.tlbToolBar.Name = "tlbToolBar";
			this.tlbToolBar.ShowToolTips = true;
			this.tlbToolBar.Size = new System.Drawing.Size(688, 28);
			this.tlbToolBar.TabIndex = 1;
			this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
			// 
			// tbOpenNtwk
			// 
			this.tbOpenNtwk.ImageIndex = 0;
			this.tbOpenNtwk.Tag = "tbOpenNtwk";
			this.tbOpenNtwk.ToolTipText = "Vincular una red topológica pregenerada...";
			// 
			// tbSaveNtwk
			// 
			this.tbSaveNtwk.Enabled = false;
			this.tbSaveNtwk.ImageIndex = 4;
			this.tbSaveNtwk.Tag = "tbSaveNtwk";
			this.tbSaveNtwk.ToolTipText = "Salvaguardar la red topológica generada";
			// 
			// tbMakeNtwkVtxEND
			// 
			this.tbMakeNtwkVtxEND.Enabled = false;
			this.tbMakeNtwkVtxEND.ImageIndex = 1;
			this.tbMakeNtwkVtxEND.Tag = "tbMakeNtwkVtxEND";
			this.tbMakeNtwkVtxEND.ToolTipText = "Generar topología lineal del archivo actual considerando sólo vértices finales";
			// 
			// tbMakeNtwkVtxALL
			// 
			this.tbMakeNtwkVtxALL.Enabled = false;
			this.tbMakeNtwkVtxALL.ImageIndex = 2;
			this.tbMakeNtwkVtxALL.Tag = "tbMakeNtwkVtxALL";
			this.tbMakeNtwkVtxALL.ToolTipText = "Generar topología lineal del archivo actual considerando todos los vértices";
			// 
			// tbIntersectVrtxs
			// 
			this.tbIntersectVrtxs.Enabled = false;
			this.tbIntersectVrtxs.ImageIndex = 23;
			this.tbIntersectVrtxs.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbIntersectVrtxs.Tag = "tbIntersectVrtxs";
			this.tbIntersectVrtxs.ToolTipText = "Considerar los vértices como nodos cortantes de tramos de la red";
			// 
			// tbIntersectEdges
			// 
			this.tbIntersectEdges.Enabled = false;
			this.tbIntersectEdges.ImageIndex = 3;
			this.tbIntersectEdges.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbIntersectEdges.Tag = "tbIntersectEdges";
			this.tbIntersectEdges.ToolTipText = "Considerar las intersecciones entre tramos como nodos de la red";
			// 
			// tbSkipRedundants
			// 
			this.tbSkipRedundants.Enabled = false;
			this.tbSkipRedundants.ImageIndex = 24;
			this.tbSkipRedundants.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSkipRedundants.Tag = "tbSkipRedundants";
			this.tbSkipRedundants.ToolTipText = "Eliminar los nodos redundantes";
			// 
			// tbUnldNtwk
			// 
			this.tbUnldNtwk.Enabled = false;
			this.tbUnldNtwk.ImageIndex = 5;
			this.tbUnldNtwk.Tag = "tbUnldNtwk";
			this.tbUnldNtwk.ToolTipText = "Descargar la red topológica actual";
			// 
			// tbSeparator0
			// 
			this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator0.Tag = "tbSeparator0";
			// 
			// tbDrawNodes
			// 
			this.tbDrawNodes.Enabled = false;
			this.tbDrawNodes.ImageIndex = 6;
			this.tbDrawNodes.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbDrawNodes.Tag = "tbDrawNodes";
			this.tbDrawNodes.ToolTipText = "Dibujar los nodos de los tramos calculados";
			// 
			// tbDrawLockNON
			// 
			this.tbDrawLockNON.Enabled = false;
			this.tbDrawLockNON.ImageIndex = 7;
			this.tbDrawLockNON.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbDrawLockNON.Tag = "tbDrawLockNON";
			this.tbDrawLockNON.ToolTipText = "Dibujar los símbolos de los tramos no bloqueados";
			// 
			// tbDrawLockNIJ
			// 
			this.tbDrawLockNIJ.Enabled = false;
			this.tbDrawLockNIJ.ImageIndex = 8;
			this.tbDrawLockNIJ.Pushed = true;
			this.tbDrawLockNIJ.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbDrawLockNIJ.Tag = "tbDrawLockNIJ";
			this.tbDrawLockNIJ.ToolTipText = "Dibujar los símbolos de los tramos bloqueados en una dirección";
			// 
			// tbDrawLockALL
			// 
			this.tbDrawLockALL.Enabled = false;
			this.tbDrawLockALL.ImageIndex = 9;
			this.tbDrawLockALL.Pushed = true;
			this.tbDrawLockALL.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbDrawLockALL.Tag = "tbDrawLockALL";
			this.tbDrawLockALL.ToolTipText = "Dibujar los símbolos de los tramos bloqueados en ambas direcciones";
			// 
			// tbSeparator1
			// 
			this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator1.Tag = "tbSeparator1";
			// 
			// tbMakeLockNON
			// 
			this.tbMakeLockNON.Enabled = false;
			this.tbMakeLockNON.ImageIndex = 12;
			this.tbMakeLockNON.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbMakeLockNON.Tag = "tbMakeLockNON";
			this.tbMakeLockNON.ToolTipText = "Eliminar bloqueos del tramo seleccionado";
			// 
			// tbMakeLockNIJ
			// 
			this.tbMakeLockNIJ.Enabled = false;
			this.tbMakeLockNIJ.ImageIndex = 13;
			this.tbMakeLockNIJ.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbMakeLockNIJ.Tag = "tbMakeLockNIJ";
			this.tbMakeLockNIJ.ToolTipText = "Bloquear tramo en la dirección más cercana al extremo seleccionado";
			// 
			// tbMakeLockALL
			// 
			this.tbMakeLockALL.Enabled = false;
			this.tbMakeLockALL.ImageIndex = 14;
			this.tbMakeLockALL.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbMakeLockALL.Tag = "tbMakeLockALL";
			this.tbMakeLockALL.ToolTipText = "Bloquear tramo seleccionado en ambas direcciones";
			// 
			// tbMakeLockINI
			// 
			this.tbMakeLockINI.Enabled = false;
			this.tbMakeLockINI.ImageIndex = 5;
			this.tbMakeLockINI.Tag = "tbMakeLockNON";
			this.tbMakeLockINI.ToolTipText = "Eliminar los bloqueos de todos los tramos";
			// 
			// tbConfigRoute
			// 
			this.tbConfigRoute.Enabled = false;
			this.tbConfigRoute.ImageIndex = 11;
			this.tbConfigRoute.Tag = "tbConfigRoute";
			this.tbConfigRoute.ToolTipText = "Configuración del gestor de rutas...";
			// 
			// tbSeparator2
			// 
			this.tbSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator2.Tag = "tbSeparator2";
			// 
			// tbCreateStart
			// 
			this.tbCreateStart.Enabled = false;
			this.tbCreateStart.ImageIndex = 15;
			this.tbCreateStart.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbCreateStart.Tag = "tbCreateStart";
			this.tbCreateStart.ToolTipText = "Añadir punto de partida de ruta";
			// 
			// tbUpdateStart
			// 
			this.tbUpdateStart.Enabled = false;
			this.tbUpdateStart.ImageIndex = 19;
			this.tbUpdateStart.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbUpdateStart.Tag = "tbUpdateStart";
			this.tbUpdateStart.ToolTipText = "Reestablecer punto de partida de ruta y recalcularla";
			// 
			// tbRemoveStart
			// 
			this.tbRemoveStart.Enabled = false;
			this.tbRemoveStart.ImageIndex = 16;
			this.tbRemoveStart.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbRemoveStart.Tag = "tbRemoveStart";
			this.tbRemoveStart.ToolTipText = "Quitar punto de partida de ruta";
			// 
			// tbCreateFinal
			// 
			this.tbCreateFinal.Enabled = false;
			this.tbCreateFinal.ImageIndex = 17;
			this.tbCreateFinal.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbCreateFinal.Tag = "tbCreateFinal";
			this.tbCreateFinal.ToolTipText = "Añadir punto de destino de ruta";
			// 
			// tbUpdateFinal
			// 
			this.tbUpdateFinal.Enabled = false;
			this.tbUpdateFinal.ImageIndex = 20;
			this.tbUpdateFinal.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbUpdateFinal.Tag = "tbUpdateFinal";
			this.tbUpdateFinal.ToolTipText = "Reestablecer punto de destino de ruta y recalcularla";
			// 
			// tbRemoveFinal
			// 
			this.tbRemoveFinal.Enabled = false;
			this.tbRemoveFinal.ImageIndex = 18;
			this.tbRemoveFinal.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbRemoveFinal.Tag = "tbRemoveFinal";
			this.tbRemoveFinal.ToolTipText = "Quitar punto de destino de ruta";
			// 
			// tbSeparator3
			// 
			this.tbSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator3.Tag = "tbSeparator3";
			// 
			// tbSearchRoute
			// 
			this.tbSearchRoute.Enabled = false;
			this.tbSearchRoute.ImageIndex = 10;
			this.tbSearchRoute.Tag = "tbSearchRoute";
			this.tbSearchRoute.ToolTipText = "Calcular la ruta óptima entre los puntos definidos";
			// 
			// tbSearchTravl
			// 
			this.tbSearchTravl.Enabled = false;
			this.tbSearchTravl.ImageIndex = 21;
			this.tbSearchTravl.Tag = "tbSearchTravl";
			this.tbSearchTravl.ToolTipText = "Calcular la ruta óptima de viaje entre el primer punto de partida y los puntos de" +
				"stino definidos";
			// 
			// tbCreateReport
			// 
			this.tbCreateReport.Enabled = false;
			this.tbCreateReport.ImageIndex = 22;
			this.tbCreateReport.Pushed = true;
			this.tbCreateReport.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbCreateReport.Tag = "tbCreateReport";
			this.tbCreateReport.ToolTipText = "Presentar Informe de resultados";
			// 
			// cRouteFinder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 25);
			this.ContainsToolbar = true;
			this.Controls.Add(this.tlbToolBar);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas) ((((LORVETEC.Controls.WinFormsUI.DockAreas.DockTop | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom)
						| LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft)
						| LORVETEC.Controls.WinFormsUI.DockAreas.DockRight)));
			this.Name = "cRouteFinder";
			this.Text = " Gestor rutas Óptimas";
			this.ResumeLayout(false);
		}

		#endregion

		#region Propiedades Privadas
		/// <summary>
		///    Propiedad que retorna la red topológica asociada al archivo seleccionado.
		/// </summary>
		private LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace CurrentNetwork
		{
			// Networks are stored per workspace, not per feature file. Selecting another file in
			// the same workspace therefore still returns the same network.
			get
			{
				if ((m_oMapWND == null) || (m_oMapWND.Workspace == null) || (!m_hNetworks.ContainsKey(m_oMapWND.Workspace)))
				{
					return null;
				}

				// The `as` cast yields null rather than throwing if the stored value is of another
				// type.
				return (m_hNetworks[m_oMapWND.Workspace] as LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace);
			}
		}

		/// <summary>
		///    Propiedad que retorna los tramos de la última ruta calculada en la red topológica
		///    del archivo seleccionado.
		/// </summary>
		private LORVETEC.Graphics.GeomEngine.cElement[] CurrentResult
		{
			get
			{
				// A result is returned only when a network also exists. The CurrentNetwork check
				// also ensures m_oMapWND is non-null before it is dereferenced below.
				if ((CurrentNetwork == null) || (!m_hNetRslts.ContainsKey(m_oMapWND.Workspace)))
				{
					return null;
				}

				// Entries are written by the search branch of the click handler as cElement
				// arrays.
				return (m_hNetRslts[m_oMapWND.Workspace] as LORVETEC.Graphics.GeomEngine.cElement[]);
			}
		}
		#endregion Propiedades Privadas

		#region Métodos Privados
		/// <summary>
		///    Retorna el peso de un tramo de la red, que corresponde a la longitud de su geometría.
		/// </summary>
		private double MyWeightEdgeFunction(LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.cEdge edge, bool bNodeItoJ, object[] pParameters)
		{
			// The weight is the edge's geometric length. The direction flag and parameter array
			// are ignored, so travelling an edge costs the same in both directions.
			return edge.Geometry.GetPerimeter(false);
		}

		/// <summary>
		///    Este método se invoca cuando se presiona algún botón de la barra de herramientas.
		/// </summary>
		private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Every branch below uses m_oMapWND.Workspace, so clicks in the designer or without an
			// attached workspace are dropped.
			if ((this.DesignMode == true) || (m_oMapWND == null) || (m_oMapWND.Workspace == null))
			{
				return;
			}

			// May be null. Several branches use it without a null check and rely on
			// UpdateInterface enabling their buttons only while a network exists.
			LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;

			//
			// Solicitar la configuración del gestor de rutas.
			//
			if (e.Button.Equals(this.tbConfigRoute))
			{
				// A single property page edits the current network's settings.
				LORVETEC.Graphics.GeomEngine.IPropertyPage[] pSheets =
				{
					new cEdgeWorkspacePage(oEdges)
				};

				// The map is repainted only when the property sheet is accepted, since only then
				// may the settings have changed.
				if (LORVETEC.Graphics.GeomEngine.cPropertySheet.ShowDialog(pSheets, LORVETEC.Data.ResourceHelper.GetString("Application.PromptConfigTitle")))
				{
					m_oMapWND.Invalidate();
				}
			}
			/*=====================================================================*/
			else if (e.Button.Equals(this.tbOpenNtwk))
			{
				// Replacing a loaded network needs confirmation. Any answer other than Yes aborts
				// before the file dialog opens.
				if ((oEdges != null) && (MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Network.PromptWarningDEL"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes))
				{
					return;
				}

				OpenFileDialog pFileDlg = new OpenFileDialog();
				// The dialog opens in the directory of the last network file and preselects its
				// name.
				pFileDlg.InitialDirectory = System.IO.Path.GetDirectoryName(m_sNetSourceName);
				pFileDlg.Title = LORVETEC.Data.ResourceHelper.GetString("Documents.FilterTitle");
				pFileDlg.Filter = LORVETEC.Data.ResourceHelper.GetString("Documents.FilterExtensions");
				pFileDlg.FilterIndex = 1;
				pFileDlg.FileName = m_sNetSourceName;
				pFileDlg.CheckFileExists = true;

				// The file's existence is checked again after the dialog closes.
				if ((pFileDlg.ShowDialog() == DialogResult.OK) && (System.IO.File.Exists(pFileDlg.FileName)))
				{
					try
					{
						// The progress panel is set up before the load, and OnPercentDone reports
						// into it while the network is read.
						PrepareProgressInterface(LORVETEC.Data.ResourceHelper.GetString("Network.PromptWorking"));
						m_oMapWND.Invalidate();

						// abrir el archivo con vínculos topológicos para iniciar la gestión de rutas
						LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oWorkSpace = new LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace(m_sNetSourceName = pFileDlg.FileName, new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler(m_oMapWND.Workspace.ApplyTransform), new LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.ResolveInputDataEventHandler(this.OnResolveInputGisFile), new LORVETEC.Graphics.GeomEngine.cGpcProgressDlg.PercentDoneEventHandler(this.OnPercentDone));
						// The new network is built before the old one is dropped, so a load that
						// throws leaves the old network and result in place. The chosen path is
						// stored in m_sNetSourceName even when loading fails, because the
						// assignment runs as the argument is evaluated. The constructor receives
						// the workspace transform, OnResolveInputGisFile to locate the source
						// data, and the progress callback.
						if (oEdges != null)
						{
							m_hNetworks.Remove(m_oMapWND.Workspace);
							m_hNetRslts.Remove(m_oMapWND.Workspace);
							oEdges.Dispose();
							oEdges = null;
						}
						// The split toggles are set from the mode stored in the loaded file, so a
						// later regeneration reuses the same settings.
						this.tbIntersectVrtxs.Pushed = ((oWorkSpace.SplitMode & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.IntersectVertex) != 0);
						this.tbIntersectEdges.Pushed = ((oWorkSpace.SplitMode & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.IntersectEdges) != 0);
						this.tbSkipRedundants.Pushed = ((oWorkSpace.SplitMode & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.SkipAttributeSuperflous) != 0);

						// inicializar los valores topológicos de la red
						m_hNetworks.Add(m_oMapWND.Workspace, oWorkSpace);
						// The selection moves to the workspace object named by the network's owner
						// file, which may differ from the file selected before, and the buttons
						// are refreshed from it.
						this.UpdateInterface(m_oMapWND.Workspace.GetObject(oWorkSpace.OwnerFile.SourceName));
						m_oMapWND.Invalidate();
					}
					catch (System.Exception e2)
					{
						MessageBox.Show(e2.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					finally
					{
						// The progress panel is released in both the success and the error case.
						ReleaseProgressInterface(LORVETEC.Data.ResourceHelper.GetString("Network.PromptFinalized"));
					}
				}
			}

			// This `if` starts a second chain instead of continuing the else-if chain above. A
			// click matches only one button, so at most one branch of either chain runs.
			if (e.Button.Equals(this.tbSaveNtwk))
			{
				SaveFileDialog pFileDlg = new SaveFileDialog();
				pFileDlg.InitialDirectory = System.IO.Path.GetDirectoryName(this.m_sNetSourceName);
				pFileDlg.Title = LORVETEC.Data.ResourceHelper.GetString("Documents.FilterTitleOUT");
				pFileDlg.Filter = LORVETEC.Data.ResourceHelper.GetString("Documents.FilterExtensions");
				pFileDlg.FilterIndex = 1;
				pFileDlg.FileName = m_sNetSourceName;
				pFileDlg.OverwritePrompt = true;

				if ((pFileDlg.ShowDialog() == DialogResult.OK) && (pFileDlg.FileName.Length >= 0))
				{
					try
					{
						// Saving passes ResetTransform, the counterpart of the ApplyTransform used
						// when loading. The saved path becomes the new default name.
						oEdges.SaveXmlFile(m_sNetSourceName = pFileDlg.FileName, new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler(m_oMapWND.Workspace.ResetTransform));
					}
					catch (System.Exception e2)
					{
						MessageBox.Show(e2.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			else if (e.Button.Equals(this.tbUnldNtwk))
			{
				// Unloading asks the same confirmation as replacing; answering No keeps the
				// network.
				if ((oEdges != null) && (MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Network.PromptWarningDEL"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes))
				{
					return;
				}

				// inicializar los valores topológicos de la red
				if (oEdges != null)
				{
					// The result is removed together with the network, so CurrentResult cannot
					// return a route from a discarded network.
					m_hNetworks.Remove(m_oMapWND.Workspace);
					m_hNetRslts.Remove(m_oMapWND.Workspace);
					oEdges.Dispose();
					oEdges = null;
				}
				// Refreshing from the current selection disables every button that needs a network
				// now that none exists.
				this.UpdateInterface(m_oSelFeatureFile);
				m_oMapWND.Invalidate();
			}
			/*=====================================================================*/
			else if ((e.Button.Equals(this.tbMakeNtwkVtxEND)) || (e.Button.Equals(this.tbMakeNtwkVtxALL)))
			{
				// Regenerating over an existing network needs confirmation, as in the open branch.
				if ((oEdges != null) && (MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Network.PromptWarningDEL"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes))
				{
					return;
				}

				// Without a selected feature file nothing is built, though the interface is still
				// refreshed at the end.
				if (m_oSelFeatureFile != null)
				{
					try
					{
						// The split mode starts empty and gains one flag for each pushed toggle
						// among intersect-vertices, intersect-edges and skip-redundants.
						LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes eSplitMode = LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.None;
						if (this.tbIntersectVrtxs.Pushed)
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.IntersectVertex;
						}
						if (this.tbIntersectEdges.Pushed)
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.IntersectEdges;
						}
						if (this.tbSkipRedundants.Pushed)
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.SkipAttributeSuperflous;
						}

						string sMessage;
						// The button sets the vertex mode, and SkipSuperflous is added only in
						// end-vertex mode with an intersection toggle on. Example: end-vertex
						// button, intersect-edges pushed and skip-redundants off gives
						// IntersectEdges | FinalVertex | SkipSuperflous plus the non-superfluous
						// progress message.
						if ((e.Button.Equals(this.tbMakeNtwkVtxEND)) && (this.tbIntersectVrtxs.Pushed || this.tbIntersectEdges.Pushed))
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.FinalVertex | LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.SkipSuperflous;
							sMessage = LORVETEC.Data.ResourceHelper.GetString("Network.PromptWorkingNonSuperflous");
						}
						else if (e.Button.Equals(this.tbMakeNtwkVtxEND))
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.FinalVertex;
							sMessage = LORVETEC.Data.ResourceHelper.GetString("Network.PromptWorking");
						}
						else if ((e.Button.Equals(this.tbMakeNtwkVtxALL)) && (this.tbIntersectVrtxs.Pushed || this.tbIntersectEdges.Pushed))
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.AllVertex;
							sMessage = LORVETEC.Data.ResourceHelper.GetString("Network.PromptWorkingSplitting");
						}
						else
						{
							eSplitMode |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eSplittingModes.AllVertex;
							sMessage = LORVETEC.Data.ResourceHelper.GetString("Network.PromptWorking");
						}
						this.PrepareProgressInterface(sMessage);

						// generar la red topológica del archivo seleccionado para iniciar la gestión de rutas
						LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oWorkSpace = new LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace(m_oSelFeatureFile.GetGisFile(), eSplitMode, new LORVETEC.Graphics.GeomEngine.cGpcProgressDlg.PercentDoneEventHandler(this.OnPercentDone));
						// Start and destination points are copied from the old network, so
						// regenerating keeps the points already placed.
						if (oEdges != null)
						{
							oWorkSpace.StartPoints.AddRange(oEdges.StartPoints);
							oWorkSpace.FinalPoints.AddRange(oEdges.FinalPoints);
						}

						// inicializar los valores topológicos de la red
						if (oEdges != null)
						{
							m_hNetworks.Remove(m_oMapWND.Workspace);
							m_hNetRslts.Remove(m_oMapWND.Workspace);
							oEdges.Dispose();
							oEdges = null;
						}
						// Hashtable.Add throws on a duplicate key. The key is free here because
						// any network for this workspace was removed just above.
						m_hNetworks.Add(m_oMapWND.Workspace, oWorkSpace);
						m_oMapWND.Invalidate();
					}
					catch (System.Exception e2)
					{
						MessageBox.Show(e2.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					finally
					{
						ReleaseProgressInterface(LORVETEC.Data.ResourceHelper.GetString("Network.PromptFinalized"));
					}
				}
				// Runs after success, failure or a skipped build, enabling the network-dependent
				// buttons once CurrentNetwork returns the new network.
				this.UpdateInterface(m_oSelFeatureFile);
			}
			else if ((e.Button.Equals(this.tbDrawNodes)) || (e.Button.Equals(this.tbDrawLockNON)) || (e.Button.Equals(this.tbDrawLockNIJ)) || (e.Button.Equals(this.tbDrawLockALL)))
			{
				// The drawing toggles are read by OnAfterRenderWorkspace at render time, so a
				// repaint is all they need.
				m_oMapWND.Invalidate();
			}
			/*=====================================================================*/
			else if (e.Button.Equals(this.tbMakeLockNON))
			{
				// Tool buttons only switch the map window's user tool. OnChangeUserTool then
				// updates the pressed states and cursor, and OnMouseDown handles the following
				// clicks.
				m_oMapWND.UserTool = m_eToolID_MyMakeLockNON;
			}
			else if (e.Button.Equals(this.tbMakeLockNIJ))
			{
				m_oMapWND.UserTool = m_eToolID_MyMakeLockNIJ;
			}
			else if (e.Button.Equals(this.tbMakeLockALL))
			{
				m_oMapWND.UserTool = m_eToolID_MyMakeLockALL;
			}
			/*=====================================================================*/
			else if (e.Button.Equals(this.tbCreateStart))
			{
				m_oMapWND.UserTool = m_eToolID_MyCreateSTART;
			}
			else if (e.Button.Equals(this.tbUpdateStart))
			{
				m_oMapWND.UserTool = m_eToolID_MyUpdateSTART;
			}
			else if (e.Button.Equals(this.tbRemoveStart))
			{
				m_oMapWND.UserTool = m_eToolID_MyRemoveSTART;
			}
			else if (e.Button.Equals(this.tbCreateFinal))
			{
				m_oMapWND.UserTool = m_eToolID_MyCreateFINAL;
			}
			else if (e.Button.Equals(this.tbUpdateFinal))
			{
				m_oMapWND.UserTool = m_eToolID_MyUpdateFINAL;
			}
			else if (e.Button.Equals(this.tbRemoveFinal))
			{
				m_oMapWND.UserTool = m_eToolID_MyRemoveFINAL;
			}
			/*=====================================================================*/
			else if (e.Button.Equals(this.tbMakeLockINI))
			{
				// The reset clears the LockedAll bits from every edge's own events. Locks derived
				// from element attributes come from GetLockedFromAttributeElement at render time
				// and are not affected.
				if (MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Network.PromptResetLockings"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					foreach (LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.cEdge oEdge in oEdges.GetEdgeLinks())
					{
						oEdge.Events &= ~(LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll);
					}
					m_oMapWND.Invalidate();
				}
			}
			else if (e.Button.Equals(this.tbCreateReport))
			{
				// Releasing the report toggle hides and disposes the dialog. Pressing it again
				// shows nothing until the next search.
				if ((tbCreateReport.Pushed == false) && (m_oReportDlg != null))
				{
					m_oReportDlg.Hide();
					m_oReportDlg.Dispose();
					m_oReportDlg = null;
				}
			}
			else if ((e.Button.Equals(this.tbSearchRoute)) || (e.Button.Equals(this.tbSearchTravl)))
			{
				try
				{
					LORVETEC.Graphics.GeomEngine.cElement oRsltList;
					LORVETEC.Graphics.GeomEngine.cElements oRsltTable;

					PrepareProgressInterface(LORVETEC.Data.ResourceHelper.GetString("Network.PromptWorkingResult"));
					if (e.Button.Equals(this.tbSearchRoute))
					{
						// With more than one destination the route runs from the first start point
						// to every destination; otherwise it runs from every start point to the
						// first destination. Example: one start and three destinations take the
						// first branch. UpdateStartFinalInterface keeps the two lists from both
						// growing past one through the create tools.
						if (oEdges.FinalPoints.Count > 1)
						{
							LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oStart = (oEdges.StartPoints[0] as LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D);
							LORVETEC.Graphics.GeomEngine.tPoint3D[] pFinals = LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D.ConvertTo(oEdges.FinalPoints);

							oRsltList = oEdges.FindShortestRoute(oStart.Position, pFinals, new LORVETEC.Graphics.GeomEngine.cGpcProgressDlg.PercentDoneEventHandler(this.OnPercentDone), out oRsltTable);
						}
						else
						{
							LORVETEC.Graphics.GeomEngine.tPoint3D[] pStarts = LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D.ConvertTo(oEdges.StartPoints);
							LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oFinal = (oEdges.FinalPoints[0] as LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D);

							oRsltList = oEdges.FindShortestRoute(pStarts, oFinal.Position, new LORVETEC.Graphics.GeomEngine.cGpcProgressDlg.PercentDoneEventHandler(this.OnPercentDone), out oRsltTable);
						}
					}
					else
					{
						LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D pStart = (oEdges.StartPoints[0] as LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D);
						LORVETEC.Graphics.GeomEngine.tPoint3D[] pFinals = LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D.ConvertTo(oEdges.FinalPoints);

						// A travel goes from the first start point through the destinations. The
						// report table is then rebuilt from the returned element list.
						oRsltList = oEdges.FindShortestTravel(pStart.Position, pFinals, new LORVETEC.Graphics.GeomEngine.cGpcProgressDlg.PercentDoneEventHandler(this.OnPercentDone), out oRsltTable);
						if (oRsltList != null)
						{
							oRsltTable = new LORVETEC.Graphics.GeomEngine.cElements(oRsltList);
						}
					}

					// A found route replaces the stored one. Removing first avoids Hashtable's
					// duplicate-key exception.
					if (oRsltList != null)
					{
						m_hNetRslts.Remove(m_oMapWND.Workspace);
						// The table is turned into a cElement array through ArrayList.ToArray, the
						// type that CurrentResult reads back.
						m_hNetRslts.Add(m_oMapWND.Workspace, (oRsltTable as ArrayList).ToArray(typeof (LORVETEC.Graphics.GeomEngine.cElement)));

						// The report appears only while its toggle is enabled and pushed. The
						// dialog is created once and reused, and its Disposed handler clears the
						// field if it is closed elsewhere.
						if ((tbCreateReport.Enabled == true) && (tbCreateReport.Pushed == true))
						{
							if (m_oReportDlg == null)
							{
								m_oReportDlg = new cRouteReportDlg();
								m_oReportDlg.Disposed += new System.EventHandler(this.OnReportDlgDisposed);
							}

							m_oReportDlg.ProcessMessage(oEdges, oRsltTable, new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler(m_oMapWND.Workspace.ResetTransform));
							m_oReportDlg.Show(this.DockPanel, LORVETEC.Controls.WinFormsUI.DockState.DockTop);
						}
					}
					else
					{
						// With no route, the previous result is dropped so a stale path is not
						// drawn, and the user is warned.
						m_hNetRslts.Remove(m_oMapWND.Workspace);
						MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Network.PromptNonResult"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					m_oMapWND.Invalidate();
				}
				catch (System.Exception e2)
				{
					MessageBox.Show(e2.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					// Runs after both success and exceptions, so the progress panel is always
					// released.
					ReleaseProgressInterface(LORVETEC.Data.ResourceHelper.GetString("Network.PromptOkResult"));
				}
			}
		}

		/// <summary>
		///    Este método se invoca cada vez que se ha de mostrar el avance de un proceso.
		/// </summary>
		private void OnPercentDone(int iItemDone, int iItemCount)
		{
			// The percentage is computed in double and truncated to an integer. Example: 37 of 150
			// items gives 24.67, shown as 24.
			int iPercent = (int) ((double) iItemDone*100.0/(double) iItemCount);
			// The panel is written only when the integer value changes, so the many callbacks
			// within one percent cause no extra updates.
			if (m_oApplication.ProgressPanel.Value != iPercent)
			{
				m_oApplication.ProgressPanel.Value = iPercent;
			}
		}

		/// <summary>Este método se invoca cuando se requiere el objeto GIS.</summary>
		private void OnResolveInputGisFile(string sSourceName, out LORVETEC.Graphics.GeomEngine.cGisFile pGisFile)
		{
			// The out parameter starts as null, so the caller receives null when there is no map
			// window or workspace.
			pGisFile = null;
			if ((m_oMapWND == null) || (m_oMapWND.Workspace == null))
			{
				return;
			}

			// A feature file already loaded under that source name is reused rather than opened a
			// second time.
			LORVETEC.Controls.MapEngine.c3dObject oObject = m_oMapWND.Workspace.Objects.GetObject(sSourceName);
			if ((oObject != null) && ClassHelper.IsDerivedOfType(oObject, typeof (LORVETEC.Controls.MapEngine.c3dFeatureFile)))
			{
				pGisFile = (oObject as c3dFeatureFile).GetGisFile();
			}
			else
			{
				// Otherwise the file is opened into the workspace, marked temporary and added to
				// the workspace objects, so later lookups by the same name find it.
				LORVETEC.Controls.MapEngine.c3dFeatureFile oFeatureFile = new LORVETEC.Controls.MapEngine.c3dFeatureFile();
				oFeatureFile.Open(sSourceName, true, m_oMapWND.Workspace);
				oFeatureFile.Temporary = true;

				// el archivo se marca como temporal y se incorpora al espacio de trabajo
				m_oMapWND.Workspace.Objects.Add(oFeatureFile);
				pGisFile = oFeatureFile.GetGisFile();
			}
		}

		/// <summary>
		///    Dibuja todos los elementos asociados a la red topológica de tramos del archivo activo.
		/// </summary>
		private void OnAfterRenderWorkspace(LORVETEC.Controls.MapEngine.c3dCamera oCamera)
		{
			// Called after the workspace renders. Nothing is drawn unless the current network has
			// nodes.
			LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;
			if ((oEdges == null) || (oEdges.EdgeNodes == null))
			{
				return;
			}

			// crear un elemento gráfico para dibujar los puntos de los nodos
			LORVETEC.Graphics.GeomEngine.cElement pPntElem = oEdges.OwnerFile.MakePoint(LORVETEC.Graphics.GeomEngine.tPoint3D.Empty);

			// crear un elemento gráfico para dibujar líneas
			LORVETEC.Graphics.GeomEngine.cElement pLnsElem = oEdges.OwnerFile.MakeLine(LORVETEC.Graphics.GeomEngine.tPoint3D.Empty, LORVETEC.Graphics.GeomEngine.tPoint3D.Empty);

			// crear los símbolos cartográficos de representación de los puntos y de las líneas
			LORVETEC.Catalog.GeoModel.cMapSymbolPNT oMapSymbPNT = new LORVETEC.Catalog.GeoModel.cMapSymbolPNT();
			// One point element and one line element from the network's owner file are reused for
			// every Render call below. The two symbols are also changed in place, so each section
			// sets its colour and width before drawing.
			LORVETEC.Catalog.GeoModel.cMapSymbolLNS oMapSymbLNS = new LORVETEC.Catalog.GeoModel.cMapSymbolLNS();

			// trazar los símbolos que representan los nodos
			if (tbDrawNodes.Pushed == true)
			{
				// inicializar el símbolo asociado a los nodos de todos los tramos 
				oMapSymbPNT.Color = 255;
				// Each node of the network is drawn with this 4-wide point symbol while the nodes
				// toggle is pushed.
				oMapSymbPNT.Width = 4;

				// dibujar los nodos de todos los tramos activos
				foreach (LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.cNode oNode in oEdges.EdgeNodes)
				{
					// The one point element is moved to each node, and its extent is cleared each
					// time. The lock loop later sets the extent to the edge's instead.
					pPntElem.Geometry.pPoints[0] = oNode.Position;
					pPntElem.pExtent = null;
					m_oMapWND.Workspace.Render(pPntElem, oMapSymbPNT);
				}
			}

			// trazar los símbolos de los tramos con bloqueos
			if ((this.tbDrawLockNON.Pushed == true) || (tbDrawLockNIJ.Pushed == true) || (tbDrawLockALL.Pushed == true))
			{
				// inicializar el símbolo asociado a los bloqueos en todos los tramos 
				oMapSymbLNS.Color = 0;
				// The lock marks are outlined with this 2-wide line symbol, whose colour is then
				// chosen per edge.
				oMapSymbLNS.Width = 2;

				// One matrix serves every edge and is reset to identity at the start of each pass.
				LORVETEC.Graphics.GeomEngine.cMatrix44 pViewMatrix = new LORVETEC.Graphics.GeomEngine.cMatrix44();

				foreach (LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.cEdge oEdge in oEdges.GetEdgeLinks())
				{
					// obtener el punto central del bloqueo y su orientación angular
					LORVETEC.Graphics.GeomEngine.tPoint3D pPoint3D, pPointI, pPointJ;
					// The mark is placed at the edge's midpoint. pPointI and pPointJ are the ends
					// of the segment that holds that point, giving the local direction of travel.
					pPoint3D = oEdge.Geometry.GetMiddlePoint(out pPointI, out pPointJ);
					LORVETEC.Graphics.GeomEngine.tPoint3D pDragVect = pPointJ - pPointI;
					pDragVect.Normalize();

					// anular el símbolo de registro de bloqueos
					pViewMatrix.Identity();

					// obtener el ángulo entre el símbolo a dibujar y la dirección de circulación
					double dMangle = LORVETEC.Graphics.GeomEngine.tPoint3D.GetAngle(pDragVect, LORVETEC.Graphics.GeomEngine.tPoint3D.AxisY);

					// reconocer el tipo de bloqueo que se tiene registrado
					LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes eEvents = oEdge.Events;
					// The effective lock is the edge's own flags OR-ed with the locks read from
					// its element's attributes. eEvents is kept on its own to decide the gray
					// colouring below.
					LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes eAttr = oEdges.GetLockedFromAttributeElement(oEdge.OwnerElement);
					LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes eAll = eEvents | eAttr;
					// Cases are tested in order: every LockedAll bit set, then LockedFromIJ, then
					// LockedFromJI, then no lock. Each case is skipped when its drawing toggle is
					// off.
					if ((eAll & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll) == LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll)
					{
						// anular el dibujo de los tramos con bloqueo en ambas direcciones
						if (tbDrawLockALL.Pushed == false)
						{
							// `continue` skips the whole edge, including the midpoint dot drawn at
							// the end of the loop.
							continue;
						}

						// inicializar el símbolo cartográfico de los bloqueos en ambas direcciones
						pLnsElem.Geometry = ms_oSymbLockALL.Clone();
						oMapSymbLNS.Color = 255;
					}
					else if ((eAll & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromIJ) != 0)
					{
						// anular el dibujo de los tramos con bloqueo en dirección i:j
						if (tbDrawLockNIJ.Pushed == false)
						{
							continue;
						}

						// inicializar el símbolo cartográfico de los bloqueos en una dirección
						pLnsElem.Geometry = ms_oSymbLockNIJ.Clone();
						oMapSymbLNS.Color = 0;
						// LockedFromIJ uses the same chevron as LockedFromJI turned by π radians,
						// so the mark points the opposite way along the edge.
						dMangle += 3.1415926535897932;
					}
					else if ((eAll & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromJI) != 0)
					{
						// anular el dibujo de los tramos con bloqueo en dirección j:i
						if (tbDrawLockNIJ.Pushed == false)
						{
							continue;
						}

						// inicializar el símbolo cartográfico de los bloqueos en una dirección
						pLnsElem.Geometry = ms_oSymbLockNIJ.Clone();
						oMapSymbLNS.Color = 0;
					}
					else
					{
						// anular el dibujo de los tramos sin bloqueos
						if (tbDrawLockNON.Pushed == false)
						{
							continue;
						}

						// inicializar el símbolo cartográfico de la ausencia de bloqueos
						pLnsElem.Geometry = ms_oSymbLockNON.Clone();
						oMapSymbLNS.Color = 0;
					}

					// calcular el factor de proporción respecto al símbolo representativo de bloqueo y la geometría del eje
					double dMscale = (oEdge.Geometry.GetPerimeter(false)/(20*pLnsElem.GetExtent().GetHypotenuse()));

					// A lock that comes only from attributes, with no flags set on the edge, is
					// drawn gray, overriding the colour chosen above. This tells it apart from a
					// lock set with the tools.
					if ((eEvents == LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.None) && ((eAttr != LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.None)))
					{
						oMapSymbLNS.Color = System.ClassHelper.ToRGB(System.Drawing.Color.Gray);
					}

					// aplicar la matriz de transformación tomando en cuenta la configuración de la topología
					pViewMatrix.Scale(dMscale, dMscale, dMscale);
					pViewMatrix.Rotate(dMangle, LORVETEC.Graphics.GeomEngine.tPoint3D.AxisZ);
					pViewMatrix.Translate(pPoint3D.x, pPoint3D.y, pPoint3D.z);
					pViewMatrix.Transform(pLnsElem);
					m_oMapWND.Workspace.Render(pLnsElem, oMapSymbLNS);

					// marcar el término del nodo de la ruta topológica
					oMapSymbPNT.Color = 0;
					// A small black dot marks the midpoint, with the point's extent set to the
					// edge's extent.
					oMapSymbPNT.Width = 2;
					pPntElem.Geometry.pPoints[0] = pPoint3D;
					pPntElem.pExtent = oEdge.GetExtent();
					m_oMapWND.Workspace.Render(pPntElem, oMapSymbPNT);
				}
			}

			// This is the last route stored for this workspace, or null if none exists.
			LORVETEC.Graphics.GeomEngine.cElement[] pRslt = CurrentResult;
			if (pRslt != null)
			{
				// inicializar el símbolo asociado a los tramos de la ruta calculada
				oMapSymbLNS.Color = System.ClassHelper.ToRGB((m_oMapWND.Workspace.HasTerrainEnabled() == true) ? System.Drawing.Color.Yellow : System.Drawing.Color.Gray);
				oMapSymbLNS.Width = 4;

				// construir la ruta topológica optada
				for (int i = pRslt.GetLength(0) - 1; i >= 0; --i)
				{
					// The loop runs from last to first, so element 0 is drawn last, on top, in
					// magenta at width 6. As this is the final pass, the changed symbol affects
					// nothing else.
					if (i == 0)
					{
						oMapSymbLNS.Color = System.ClassHelper.ToRGB(System.Drawing.Color.Magenta);
						oMapSymbLNS.Width = 6;
					}

					// marcar el término del tramo de la ruta topológica
					pLnsElem.Geometry = pRslt[i].Geometry;
					m_oMapWND.Workspace.Render(pLnsElem, oMapSymbLNS);
				}
			}

			// trazar el símbolo que representa los puntos de partida
			oMapSymbPNT.Color = System.ClassHelper.ToRGB(System.Drawing.Color.Green);
			// Start points are drawn after the route, so the green markers sit above it.
			oMapSymbPNT.Width = 8;
			foreach (LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oTxPoint in oEdges.StartPoints)
			{
				pPntElem.Geometry.pPoints[0] = oTxPoint.Position;
				pPntElem.pExtent = null;
				m_oMapWND.Workspace.Render(pPntElem, oMapSymbPNT);
			}

			// trazar el símbolo que representa los puntos de destino
			oMapSymbPNT.Color = System.ClassHelper.ToRGB(System.Drawing.Color.Magenta);
			// Destination points are drawn last, in magenta at the same size.
			oMapSymbPNT.Width = 8;
			foreach (LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oTxPoint in oEdges.FinalPoints)
			{
				pPntElem.Geometry.pPoints[0] = oTxPoint.Position;
				pPntElem.pExtent = null;
				m_oMapWND.Workspace.Render(pPntElem, oMapSymbPNT);
			}
		}

		/// <summary>
		///    Este método dibuja las etiquetas de los puntos de partida y de destino de la red
		///    topológica del archivo activo.
		/// </summary>
		private void OnAfterPaint(PaintEventArgs e)
		{
			LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;
			// Labels are painted only when the current network has nodes, the same condition used
			// for rendering.
			if ((oEdges == null) || (oEdges.EdgeNodes == null))
			{
				return;
			}

			System.Drawing.PointF pTxt;
			foreach (LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oTxPoint in oEdges.StartPoints)
			{
				// Each label is placed at the point's window position and shows its description in
				// a balloon: light green for starts, light pink for destinations.
				pTxt = this.m_oMapWND.ToWndPoint(oTxPoint.Position);
				System.GraphicsHelper.DrawBalloon(e.Graphics, pTxt.X, pTxt.Y, System.Drawing.Brushes.LightGreen, oTxPoint.Description, this.Font, System.Drawing.Brushes.Black);
			}

			foreach (LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oTxPoint in oEdges.FinalPoints)
			{
				pTxt = this.m_oMapWND.ToWndPoint(oTxPoint.Position);
				System.GraphicsHelper.DrawBalloon(e.Graphics, pTxt.X, pTxt.Y, System.Drawing.Brushes.LightPink, oTxPoint.Description, this.Font, System.Drawing.Brushes.Black);
			}
		}

		/// <summary>
		///    Este método libera la red topológica del archivo activo cuando se va a descargar
		///    dicho archivo.
		/// </summary>
		private bool OnNotifiedState(LORVETEC.Controls.MapEngine.eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
		{
			// Only the closing of the selected feature file is handled; every other notification
			// passes through unchanged.
			if ((eNotifyCode == LORVETEC.Controls.MapEngine.eNotifyCodes.ObjectClosing) && (m_oSelFeatureFile == theObject))
			{
				LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;
				// The network is discarded only if it was built from that file's GIS data.
				if ((oEdges != null) && (oEdges.OwnerFile == m_oSelFeatureFile.GetGisFile()))
				{
					if (MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Network.PromptWarningULK"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// Saving is offered by calling the click handler as if the save button
						// were pressed. A cancelled save dialog still lets the discard continue.
						tlbToolBar_ButtonClick(this.tbSaveNtwk, new ToolBarButtonClickEventArgs(this.tbSaveNtwk));
					}

					// inicializar los valores topológicos de la red
					if (oEdges != null)
					{
						// The network and its result are removed whether or not they were saved.
						m_hNetworks.Remove(m_oMapWND.Workspace);
						m_hNetRslts.Remove(m_oMapWND.Workspace);
						oEdges.Dispose();
						oEdges = null;
					}
					this.m_oSelFeatureFile = null;
					this.UpdateInterface(this.m_oSelFeatureFile);
				}
			}
			// Returns false in every case and leaves theOutput untouched.
			return false;
		}

		/// <summary>
		///    Este método actualiza los botones de los puntos de partida y de destino.
		/// </summary>
		private void UpdateStartFinalInterface()
		{
			LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;
			if (oEdges != null)
			{
				// A create button stays enabled unless its own list is non-empty while the other
				// list already holds more than one point. Example: one start and three
				// destinations give create-start false and create-destination true, so the lists
				// never both exceed one.
				tbCreateStart.Enabled = ((oEdges.StartPoints.Count < 1) || (!(oEdges.FinalPoints.Count > 1)));
				tbCreateFinal.Enabled = ((oEdges.FinalPoints.Count < 1) || (!(oEdges.StartPoints.Count > 1)));
				// The update and remove tools need at least one point in their list.
				tbUpdateStart.Enabled = tbRemoveStart.Enabled = (oEdges.StartPoints.Count > 0);
				tbUpdateFinal.Enabled = tbRemoveFinal.Enabled = (oEdges.FinalPoints.Count > 0);
				// A route needs at least one point of each kind. A travel needs at least one start
				// and at least two destinations.
				tbSearchRoute.Enabled = ((oEdges.StartPoints.Count > 0) && (oEdges.FinalPoints.Count > 0));
				tbSearchTravl.Enabled = ((oEdges.StartPoints.Count > 0) && (oEdges.FinalPoints.Count > 1));
			}
			else
			{
				// Without a network, every point and search button is disabled.
				tbSearchRoute.Enabled = tbSearchTravl.Enabled = tbCreateStart.Enabled = tbCreateFinal.Enabled = tbUpdateStart.Enabled = tbUpdateFinal.Enabled = tbRemoveStart.Enabled = tbRemoveFinal.Enabled = false;
			}

			// If the active tool's button has just been disabled, the tool switches to a usable
			// one: create or update goes to remove, and remove goes to create. Only the first
			// matching case applies. Example: removing the last start point disables remove-start
			// and switches to create-start.
			LORVETEC.Controls.MapEngine.eUserToolTypes eUserTool = m_oMapWND.UserTool;
			if ((!tbCreateStart.Enabled) && (eUserTool == m_eToolID_MyCreateSTART))
			{
				m_oMapWND.UserTool = m_eToolID_MyRemoveSTART;
			}
			else if ((!tbUpdateStart.Enabled) && (eUserTool == m_eToolID_MyUpdateSTART))
			{
				m_oMapWND.UserTool = m_eToolID_MyRemoveSTART;
			}
			else if ((!tbRemoveStart.Enabled) && (eUserTool == m_eToolID_MyRemoveSTART))
			{
				m_oMapWND.UserTool = m_eToolID_MyCreateSTART;
			}
			/*=====================================================================*/
			else if ((!tbCreateFinal.Enabled) && (eUserTool == m_eToolID_MyCreateFINAL))
			{
				m_oMapWND.UserTool = m_eToolID_MyRemoveFINAL;
			}
			else if ((!tbUpdateFinal.Enabled) && (eUserTool == m_eToolID_MyUpdateFINAL))
			{
				m_oMapWND.UserTool = m_eToolID_MyRemoveFINAL;
			}
			else if ((!tbRemoveFinal.Enabled) && (eUserTool == m_eToolID_MyRemoveFINAL))
			{
				m_oMapWND.UserTool = m_eToolID_MyCreateFINAL;
			}
		}

		/// <summary>
		///    Este método selecciona la interfaz gráfica.
		/// </summary>
		private void UpdateInterface(LORVETEC.Controls.MapEngine.c3dObject oObject)
		{
			// The network and editing buttons are enabled only for a feature file.
			if ((oObject != null) && ClassHelper.IsDerivedOfType(oObject, typeof (LORVETEC.Controls.MapEngine.c3dFeatureFile)))
			{
				m_oSelFeatureFile = (c3dFeatureFile) oObject;

				tlbToolBar.Enabled = true;

				LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;

				// The generation buttons and split toggles need only a selected feature file.
				this.tbMakeNtwkVtxALL.Enabled = this.tbMakeNtwkVtxEND.Enabled = this.tbIntersectVrtxs.Enabled = this.tbIntersectEdges.Enabled = this.tbSkipRedundants.Enabled = true;
				// Drawing, locking, report, unload and save need a network that has nodes, while
				// configuration needs only a network.
				tbDrawNodes.Enabled = tbDrawLockNON.Enabled = tbDrawLockNIJ.Enabled = tbDrawLockALL.Enabled = tbMakeLockNON.Enabled = tbMakeLockNIJ.Enabled = tbMakeLockALL.Enabled = tbMakeLockINI.Enabled = tbCreateReport.Enabled = tbUnldNtwk.Enabled = tbSaveNtwk.Enabled = ((oEdges != null) && (oEdges.EdgeNodes != null));
				tbConfigRoute.Enabled = (oEdges != null);

				// The start, destination and search buttons are then refined by their own rules.
				this.UpdateStartFinalInterface();
			}
			else
			{
				m_oSelFeatureFile = null;
				// With no feature file, every button is disabled except the one tagged tbOpenNtwk,
				// compared case-insensitively.
				foreach (System.Windows.Forms.ToolBarButton oButton in tlbToolBar.Buttons)
				{
					oButton.Enabled = ((oButton.Tag != null) && (String.Compare(oButton.Tag.ToString(), "tbOpenNtwk", true) == 0));
				}

				if (m_oMapWND != null)
				{
					// If a lock, create or remove tool is pressed, the user tool resets to None so
					// map clicks stop editing.
					if ((tbMakeLockNON.Pushed == true) || (tbMakeLockNIJ.Pushed == true) || (tbMakeLockALL.Pushed == true) || (tbCreateStart.Pushed == true) || (tbRemoveStart.Pushed == true) || (tbCreateFinal.Pushed == true) || (tbRemoveFinal.Pushed == true))
					{
						m_oMapWND.UserTool = LORVETEC.Controls.MapEngine.eUserToolTypes.None;
					}
				}
			}
		}

		/// <summary>
		///    Este método selecciona la interfaz gráfica.
		/// </summary>
		private void UpdateInterface()
		{
			// The object is chosen in this order: the selected feature file, then the window's
			// active object, then the feature file that encloses the legend's selected node.
			LORVETEC.Controls.MapEngine.c3dObject oObject = m_oSelFeatureFile;
			if ((oObject == null) && (m_oMapWND != null))
			{
				if ((oObject = m_oMapWND.ActiveObject) == null)
				{
					if (m_oMapWND.Legend != null)
					{
						System.Windows.Forms.TreeNode pNode = m_oMapWND.Legend.TreeView.SelectedNode;
						if ((pNode != null) && (pNode.Tag != null))
						{
							// Climbs from the selected legend node to the ancestor node whose
							// object is a c3dFeatureFile.
							pNode = LORVETEC.Controls.MapEngine.cMapLegendCtrl.GetParentNode(pNode, typeof (c3dFeatureFile));
							if ((pNode != null) && (pNode.Tag != null))
							{
								oObject = (c3dFeatureFile) pNode.Tag;
							}
						}
					}
				}
			}

			this.UpdateInterface(oObject);
		}

		/// <summary>
		///    Este método selecciona la interfaz gráfica cuando se selecciona un objeto.
		/// </summary>
		private void OnChangeCurrentFeature(LORVETEC.Controls.MapEngine.c3dObject oObject, LORVETEC.Catalog.GeoModel.cMapFeature oFeature)
		{
			this.UpdateInterface(oObject);
		}

		/// <summary>
		///    Este método selecciona la interfaz gráfica cuando se selecciona un objeto.
		/// </summary>
		private void OnLegendSelectedObject(LORVETEC.Controls.MapEngine.c3dObject oObject)
		{
			this.UpdateInterface(oObject);
		}

		/// <summary>
		///    Este método muestra la notificación de cambio de herramienta de usuario.
		/// </summary>
		private void OnChangeUserTool(LORVETEC.Controls.MapEngine.eUserToolTypes eUserTool)
		{
			LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;
			// Each button's pressed state follows the new tool, so a button released by another
			// tool pops up.
			tbMakeLockNON.Pushed = (eUserTool == m_eToolID_MyMakeLockNON);
			tbMakeLockNIJ.Pushed = (eUserTool == m_eToolID_MyMakeLockNIJ);
			tbMakeLockALL.Pushed = (eUserTool == m_eToolID_MyMakeLockALL);

			tbCreateStart.Pushed = (eUserTool == m_eToolID_MyCreateSTART);
			tbUpdateStart.Pushed = (eUserTool == m_eToolID_MyUpdateSTART);
			tbRemoveStart.Pushed = (eUserTool == m_eToolID_MyRemoveSTART);
			/*=====================================================================*/
			tbCreateFinal.Pushed = (eUserTool == m_eToolID_MyCreateFINAL);
			tbUpdateFinal.Pushed = (eUserTool == m_eToolID_MyUpdateFINAL);
			tbRemoveFinal.Pushed = (eUserTool == m_eToolID_MyRemoveFINAL);

			// Each editing tool sets a hand cursor, turns off always-snapping and shows its own
			// status prompt. Any other tool leaves the cursor and snapping as they were.
			if ((tbMakeLockNON.Pushed == true) || (tbMakeLockNIJ.Pushed == true) || (tbMakeLockALL.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptEdgeSelecting");
			}
			else if ((tbCreateStart.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptCreateStart");
			}
			else if ((tbUpdateStart.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptUpdateStart");
			}
			else if ((tbRemoveStart.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptRemoveStart");
			}
			else if ((tbCreateFinal.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptCreateFinal");
			}
			else if ((tbUpdateFinal.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptUpdateFinal");
			}
			else if ((tbRemoveFinal.Pushed == true))
			{
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Network.PromptRemoveFinal");
			}
		}

		/// <summary>
		///    Este método se invoca cuando se oprime el botón principal del ratón sobre el control
		///    gráfico.
		/// </summary>
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace oEdges = this.CurrentNetwork;
			// Map clicks do nothing without a network for the current workspace.
			if (oEdges == null)
			{
				return;
			}

			LORVETEC.Controls.MapEngine.eUserToolTypes eUserTool = m_oMapWND.UserTool;
			if ((eUserTool == m_eToolID_MyMakeLockNON) || (eUserTool == m_eToolID_MyMakeLockNIJ) || (eUserTool == m_eToolID_MyMakeLockALL))
			{
				LORVETEC.Graphics.GeomEngine.tPoint3D pPoint3D, pPointI, pPointJ;
				// Finds the edge at the clicked map point. It returns the point on that edge as
				// pPoint3D, and pPointI and pPointJ as the ends of the segment that holds it.
				LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.cEdge oEdge = oEdges.FindEdge(m_oMapWND.ToMapPoint(e.X, e.Y), out pPoint3D, out pPointI, out pPointJ);
				if (oEdge != null)
				{
					// flashear el elemento gráfico que describe la línea
					LORVETEC.Graphics.GeomEngine.cElement pLnsElem = oEdges.OwnerFile.MakeLine(LORVETEC.Graphics.GeomEngine.tPoint3D.Empty, LORVETEC.Graphics.GeomEngine.tPoint3D.Empty);
					// A temporary line takes the edge's point count and point array so it can be
					// flashed once as feedback.
					pLnsElem.Geometry.NumPoints = oEdge.Geometry.NumPoints;
					pLnsElem.Geometry.pPoints = oEdge.Geometry.pElmPoints;
					m_oMapWND.FlashElement(pLnsElem, 1);

					// modificar los flags asociados al control de circulación
					LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes eEvents = oEdge.Events;
					if (eUserTool == m_eToolID_MyMakeLockNON)
					{
						// This tool acts as a toggle: if the edge has any flags set, its LockedAll
						// bits are cleared; if it has none, LockedAll is set.
						if (eEvents != LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.None)
						{
							oEdge.Events &= ~(LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll);
						}
						else
						{
							oEdge.Events |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll;
						}
					}
					else if (eUserTool == m_eToolID_MyMakeLockNIJ)
					{
						// calcular la distancia proyectada hacia el vértice más cercano del tramo seleccionado
						double dPathI = 0.0;
						// dPathI becomes the distance along the edge from its start to the click
						// point, and dPathJ the edge's full length.
						double dPathJ = oEdge.Geometry.GetPerimeter(false);
						LORVETEC.Graphics.GeomEngine.tPoint3D pPointA, pPointB;
						for (int iIndex = 0, iUntil = oEdge.Geometry.NumPoints - 1; (iIndex < iUntil); ++iIndex)
						{
							// The edge's points are read from pElmPoints starting at StartIndex.
							pPointA = oEdge.Geometry.pElmPoints[iIndex + oEdge.Geometry.StartIndex];
							pPointB = oEdge.Geometry.pElmPoints[iIndex + oEdge.Geometry.StartIndex + 1];
							// Segment lengths are added until the segment starting at pPointI is
							// reached. The distance from pPointI to the click point is then added
							// after the loop.
							if (pPointA == pPointI)
							{
								break;
							}

							// calcular la distancia al punto final del tramo de línea
							dPathI += LORVETEC.Graphics.GeomEngine.tPoint3D.Length(pPointA, pPointB);
						}
						dPathI += LORVETEC.Graphics.GeomEngine.tPoint3D.Length(pPointI, pPoint3D);

						bool bLockNIJ = (dPathI <= (dPathJ - dPathI));
						if ((bLockNIJ == true) && ((eEvents & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromIJ) != 0))
						{
							oEdge.Events &= ~(LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromIJ);
						}
						else if ((bLockNIJ == true) && ((eEvents & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromIJ) == 0))
						{
							oEdge.Events |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromIJ;
						}
						else if ((eEvents & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromJI) != 0)
						{
							oEdge.Events &= ~(LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromJI);
						}
						else
						{
							oEdge.Events |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedFromJI;
						}
					}
					else if (eUserTool == m_eToolID_MyMakeLockALL)
					{
						// Sets every LockedAll bit unless all of them are already set, in which
						// case all are cleared.
						if ((eEvents & LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll) == LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll)
						{
							oEdge.Events &= ~(LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll);
						}
						else
						{
							oEdge.Events |= LORVETEC.Graphics.GeomEngine.Topology.cNodeNetwork.eEventsTypes.LockedAll;
						}
					}
					// The map is repainted so the changed lock mark shows.
					m_oMapWND.Invalidate();
				}
			}
			else if ((eUserTool == m_eToolID_MyCreateSTART) || (eUserTool == m_eToolID_MyCreateFINAL))
			{
				LORVETEC.Graphics.GeomEngine.tPoint3D pPointO = m_oMapWND.ToMapPoint(e.X, e.Y);

				// The create-start tool adds to the start list; the create-destination tool adds
				// to the destination list.
				System.Collections.ArrayList oList = ((eUserTool == m_eToolID_MyCreateSTART) ? oEdges.StartPoints : oEdges.FinalPoints);
				string sRolName = ((eUserTool == m_eToolID_MyCreateSTART) ? LORVETEC.Data.ResourceHelper.GetString("Network.StartHdrNodeName") : LORVETEC.Data.ResourceHelper.GetString("Network.FinalHdrNodeName"));

				// The name offered by default is the role name followed by the next index.
				// Example: with two start points it suggests the start role followed by 3. A
				// cancelled or empty entry adds nothing.
				string sInputText = LORVETEC.Forms.InputTextDlg.InputText(LORVETEC.Data.ResourceHelper.GetString("Network.PromptCreateTitle"), LORVETEC.Data.ResourceHelper.GetString("Application.Title"), string.Format("{0} {1}", sRolName, oList.Count + 1), true);
				if ((sInputText != null) && (sInputText.Length > 0))
				{
					oList.Add(new LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D(pPointO, sInputText));

					// The point counts changed, so the button states are refreshed, which may also
					// switch the active tool.
					this.UpdateStartFinalInterface();
					m_oMapWND.Invalidate();
				}
			}
			else if (eUserTool == m_eToolID_MyRemoveSTART)
			{
				// Removes the start point found at the clicked map point. Nothing happens if none
				// is found.
				LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oFound = oEdges.FindStartPoint(m_oMapWND.ToMapPoint(e.X, e.Y));
				if (oFound != null)
				{
					oEdges.StartPoints.Remove(oFound);

					this.UpdateStartFinalInterface();
					m_oMapWND.Invalidate();
				}
			}
			else if (eUserTool == m_eToolID_MyRemoveFINAL)
			{
				// The same as above, for destination points.
				LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oFound = oEdges.FindFinalPoint(m_oMapWND.ToMapPoint(e.X, e.Y));
				if (oFound != null)
				{
					oEdges.FinalPoints.Remove(oFound);

					this.UpdateStartFinalInterface();
					m_oMapWND.Invalidate();
				}
			}
			else if ((eUserTool == m_eToolID_MyUpdateSTART) || (eUserTool == m_eToolID_MyUpdateFINAL))
			{
				LORVETEC.Graphics.GeomEngine.tPoint3D pPointO = m_oMapWND.ToMapPoint(e.X, e.Y);

				System.Collections.ArrayList oList = ((eUserTool == m_eToolID_MyUpdateSTART) ? oEdges.StartPoints : oEdges.FinalPoints);
				// An empty list leaves nothing to move.
				if (oList.Count <= 0)
				{
					return;
				}
				// The last point added to the list is always the one moved, wherever the user
				// clicks relative to the other points.
				LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D oFound = (oList[oList.Count - 1] as LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace.cTxPoint3D);
				oFound.Position = pPointO;
				
				// The route search is then run again through the click handler with the
				// search-route button, for start and destination updates alike. That handler
				// reports any error.
				tlbToolBar_ButtonClick(tbSearchRoute, new ToolBarButtonClickEventArgs(this.tbSearchRoute));
			}
		}

		/// <summary>Este método se invoca cuando se libera el diálogo del reporte.</summary>
		private void OnReportDlgDisposed(object sender, System.EventArgs e)
		{
			// Clearing the field makes the next search create a new dialog instead of using a
			// disposed one.
			this.m_oReportDlg = null;
		}
		#endregion Métodos Privados

		#region Miembros de IMapExtension
		/// <summary>
		///    Este método guarda los patrones asociados con estatus del espacio de trabajo.
		/// </summary>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			// No extra workspace state is written beyond what the base class writes.
			base.WriteAttributeString(oXwriter);
		}

		/// <summary>
		///    Este método se utiliza para extraer los patrones asociados con estatus del espacio
		///    de trabajo.
		/// </summary>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			// Reads back only what the base class stored.
			base.ParseAttributeString(oXreader);
		}

		/// <summary>
		///    Este método indica que el extensión ha sido cargado en la aplicación.
		/// </summary>
		public override bool Initialize(IMapApplication oApplication)
		{
			// Stored for the progress and status panels used by PrepareProgressInterface,
			// OnPercentDone and OnChangeUserTool.
			m_oApplication = oApplication;

			return base.Initialize(oApplication);
		}

		/// <summary>
		///    Este método indica que la extensión abandonará la aplicación.
		/// </summary>
		public override void Terminate()
		{
			// The report dialog is closed before the extension leaves the application.
			if (m_oReportDlg != null)
			{
				m_oReportDlg.Hide();
				m_oReportDlg.Dispose();
				m_oReportDlg = null;
			}

			m_oApplication = null;
			base.Terminate();
		}

		/// <summary>
		///    Este método indica que la ventana de control de mapas se ha agregado al espacio
		///    de trabajo.
		/// </summary>
		public override void AttachWindow(LORVETEC.Controls.MapEngine.cMapWndCtrl oMapWnd)
		{
			// The window is stored before any handler is attached, because every handler reads
			// m_oMapWND.
			m_oMapWND = oMapWnd;

			// These subscriptions connect map clicks, painting, tool changes, selection, workspace
			// notifications and rendering to this extension. DetachWindow removes the same set.
			m_oMapWND.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			m_oMapWND.OnAfterPaint += new LORVETEC.Controls.MapEngine.cMapWndCtrl.AfterPaintEventHandler(this.OnAfterPaint);
			m_oMapWND.OnChangeUserTool += new LORVETEC.Controls.MapEngine.cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
			m_oMapWND.OnChangeCurrentFeature += new LORVETEC.Controls.MapEngine.cMapWndCtrl.ChangeCurrentFeatureEventHandler(this.OnChangeCurrentFeature);

			m_oMapWND.Workspace.OnNotifiedState += new LORVETEC.Controls.MapEngine.c3dWorkspace.NotifyStateEventHandler(this.OnNotifiedState);
			m_oMapWND.Workspace.OnAfterRenderWorkspace += new LORVETEC.Controls.MapEngine.c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);

			if (m_oMapWND.Legend != null)
			{
				m_oMapWND.Legend.OnSelectedObject += new LORVETEC.Controls.MapEngine.cMapLegendCtrl.SelectedObjectEventHandler(this.OnLegendSelectedObject);
			}

			// actualizar las características de la interfaz
			this.UpdateInterface();
			// The interface is refreshed first, choosing the initial feature file through the
			// fallback chain of UpdateInterface.
			base.AttachWindow(oMapWnd);
		}

		/// <summary>
		///    Este método indica que la ventana de control de mapas se ha removido del espacio
		///    de trabajo.
		/// </summary>
		public override void DetachWindow()
		{
			if (m_oMapWND != null)
			{
				if (m_oMapWND.Legend != null)
				{
					// Removing a newly created delegate works because delegate equality compares
					// the target and the method.
					m_oMapWND.Legend.OnSelectedObject -= new LORVETEC.Controls.MapEngine.cMapLegendCtrl.SelectedObjectEventHandler(this.OnLegendSelectedObject);
				}

				m_oMapWND.Workspace.OnAfterRenderWorkspace -= new LORVETEC.Controls.MapEngine.c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
				m_oMapWND.Workspace.OnNotifiedState -= new LORVETEC.Controls.MapEngine.c3dWorkspace.NotifyStateEventHandler(this.OnNotifiedState);

				m_oMapWND.OnChangeCurrentFeature -= new LORVETEC.Controls.MapEngine.cMapWndCtrl.ChangeCurrentFeatureEventHandler(this.OnChangeCurrentFeature);
				m_oMapWND.OnChangeUserTool -= new LORVETEC.Controls.MapEngine.cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
				m_oMapWND.OnAfterPaint -= new LORVETEC.Controls.MapEngine.cMapWndCtrl.AfterPaintEventHandler(this.OnAfterPaint);
				m_oMapWND.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);

				// The network and result hashtables are not cleared here; their entries stay keyed
				// by the workspace.
				m_oSelFeatureFile = null;
				m_oMapWND = null;
			}

			// actualizar las características de la interfaz
			this.UpdateInterface();
			// With m_oMapWND now null, the preceding UpdateInterface call leaves only the
			// open-network button enabled.
			base.DetachWindow();
		}

		/// <summary>
		///    Este método se consulta para recuperar la descripción asociada con lo extensión.
		/// </summary>
		public override string GetDescription()
		{
			// The description, name and category are read from the resources set up in the
			// constructor.
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtDescription");
		}

		/// <summary>
		///    Este método se consulta para recuperar el nombre asociado con lo extensión.
		/// </summary>
		public override string GetExtensionName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		///    Este método se consulta para recuperar la categoría asociada con lo extensión.
		/// </summary>
		public override string GetCategoryName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtCategory");
		}

		/// <summary>
		///    Este método inicializa la barra de avance y el mensaje de estatus con el texto
		///    indicado por la cadena de caracteres indicados.
		/// </summary>
		private void PrepareProgressInterface(string sMessagePanel)
		{
			// Passes the application and map window the base class needs to show and release the
			// progress display.
			base.PrepareProgressInterface(m_oApplication, m_oMapWND, sMessagePanel);
		}

		/// <summary>
		///    Este método finaliza la barra de avance y el mensaje de estatus con el texto
		///    indicado por la cadena de caracteres indicados.
		/// </summary>
		private void ReleaseProgressInterface(string sMessagePanel)
		{
			base.ReleaseProgressInterface(m_oApplication, m_oMapWND, sMessagePanel);
		}
		#endregion
	}
}
