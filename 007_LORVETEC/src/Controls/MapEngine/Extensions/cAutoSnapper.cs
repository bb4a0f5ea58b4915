/*
 * Provides the map window's object-snap toolbar and snap provider. Toolbar toggle buttons set or
 * clear bits in the drawing engine's SnapMethod flags, and cDrawingEngine_OnChangeSnapMethod
 * pushes the flags back into the buttons. For each workspace it keeps a table of which feature
 * files, features and whole geometry types take part in snapping. That table is edited through a
 * check-box tree in a pop-up panel, which is rebuilt on mouse enter and written back on mouse
 * leave. Mouse moves, tracking messages and paint events on the attached window feed a
 * cSnapHandler that finds and draws snap candidates, and ISnapProvider callers get points,
 * entities and elements from the same handler. AttachWindow must succeed before any of this takes
 * effect.
 */
namespace LORVETEC.Controls.MapEngine.Extensions
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.XPath;
    using LORVETEC.Catalog.GeoModel;
    using LORVETEC.Controls;
	using LORVETEC.Controls.WinFormsUI;
	using LORVETEC.Data;
	using LORVETEC.Forms;
	using LORVETEC.Graphics.Win32;
	using LORVETEC.Graphics.GeomEngine;

	/// <summary>
	/// Extensión de referencia a objetos (snaps/tentativos) para la ventana de mapa.
	/// </summary>
	public class cAutoSnapper : IMapExtension, ISnapProvider
	{
	#region Componentes
		/// <summary>
		/// Designer-created controls. Each snap button maps to one eSnapMethodTypes flag in both
		/// tlbToolbar_ButtonClick and cDrawingEngine_OnChangeSnapMethod, and the three text boxes
		/// hold the locked Z value, the locked distance and the locked angle.
		/// </summary>
		private System.Windows.Forms.ToolTip	oToolTip;
		private System.Windows.Forms.ToolBar	tlbToolbar;
		private System.Windows.Forms.ToolBarButton	tbSparator0;
		private System.Windows.Forms.ToolBarButton	tbSnapToEND;
		private System.Windows.Forms.ToolBarButton	tbSnapToMID;
		private System.Windows.Forms.ToolBarButton	tbSnapToINT;
		private System.Windows.Forms.ToolBarButton	tbSnapToPRJ;
		private System.Windows.Forms.ToolBarButton	tbSnapToPRP;
		private System.Windows.Forms.ToolBarButton	tbSnapToPRF;
		private System.Windows.Forms.ToolBarButton	tbSnapToDRF;
		private System.Windows.Forms.ToolBarButton	tbSnapToCEN;
		private System.Windows.Forms.ToolBarButton	tbSkipFLAGS;
		private System.Windows.Forms.ToolBarButton	tbSkipDGVRT;
		private System.Windows.Forms.ToolBarButton	tbAutoTRACK;
		private System.Windows.Forms.ImageList		oImageList;
		private System.Windows.Forms.ToolBarButton	tbConfig;
		private System.Windows.Forms.TreeView		treElements;
		private TopmostPanel oTopmostPanel;
		private System.Windows.Forms.ToolBarButton tbSparator1;
		private System.Windows.Forms.ToolBarButton tbSnapToLXY;
		private System.Windows.Forms.ToolBarButton tbSnapToLKZ;
		private System.Windows.Forms.ToolBarButton tbSnapToZZZ;
		private System.Windows.Forms.ToolBarButton tbSnapToLDS;
		private System.Windows.Forms.ToolBarButton tbSnapToLRT;
		private System.Windows.Forms.TextBox txtLockedZZZ;
		/// <summary>
		/// The nine tbSeparatorTB buttons are disabled plain buttons placed in threes after the
		/// locked-distance, locked-angle and Z buttons. OnDockStateChanged hides them together with
		/// the text boxes.
		/// </summary>
		private System.Windows.Forms.ToolBarButton tbSeparatorTB1;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB2;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB3;
		private System.Windows.Forms.TextBox txtLockedLDS;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB4;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB5;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB6;
		private System.Windows.Forms.TextBox txtLockedLRT;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB7;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB8;
		private System.Windows.Forms.ToolBarButton tbSeparatorTB9;
		private System.ComponentModel.IContainer components;
		#endregion
		#region Atributos
		/// <summary>
		/// Attached map window. It stays null until AttachWindow succeeds and is reset to null by
		/// DetachWindow, and nearly every handler checks it before use.
		/// </summary>
		internal cMapWndCtrl			m_oMapWND;
		private IMapApplication			m_oApplication = null;
		/// <summary>
		/// Computes, cycles and draws snap candidates. Every snap query in this class goes through
		/// it, and its OnSnappedElements event fills m_pSnappedElements.
		/// </summary>
		private cSnapHandler			m_oSelector = new cSnapHandler();
		/// <summary>
		/// Keyed by workspace. Each value is a Hashtable whose keys are c3dFeatureFile, cMapFeature
		/// or cMapFeature.eFeatureTypes objects, and whose int values are 0 for an explicit choice
		/// and 1 for a feature stored only because its whole-type node was checked.
		/// </summary>
		private Hashtable m_oCfgSelectorGrp = new Hashtable();
		private Rectangle m_oDefSelectorPos = Rectangle.Empty;
		/// <summary>
		/// Last elements reported by the selector, or null when it reported none.
		/// </summary>
		private cElement[] m_pSnappedElements = null;
		/// <summary>
		/// Fixed culture, so the locked values are written with a period as decimal separator
		/// whatever the user's locale.
		/// </summary>
		private System.Globalization.CultureInfo m_oEngCultureInfo = new System.Globalization.CultureInfo("en-us");
		#endregion
		#region Constructor
		public cAutoSnapper()
		{
            // Resources are initialised before InitializeComponent and the Text lookup. The
            // resource name then replaces the caption set by the designer.
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			InitializeComponent();
			this.Text = ResourceHelper.GetString("Application.ExtName");
			m_oSelector.OnSnappedElements += new cSnapHandler.SnappedElementsEventHandler(m_oSelector_OnSnappedElements);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cAutoSnapper));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.treElements = new System.Windows.Forms.TreeView();
			this.txtLockedZZZ = new System.Windows.Forms.TextBox();
			this.txtLockedLDS = new System.Windows.Forms.TextBox();
			this.txtLockedLRT = new System.Windows.Forms.TextBox();
			this.tlbToolbar = new System.Windows.Forms.ToolBar();
			this.tbConfig = new System.Windows.Forms.ToolBarButton();
			this.tbSkipFLAGS = new System.Windows.Forms.ToolBarButton();
			this.tbAutoTRACK = new System.Windows.Forms.ToolBarButton();
			this.tbSkipDGVRT = new System.Windows.Forms.ToolBarButton();
			this.tbSparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToLXY = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToLDS = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB1 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB2 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB3 = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToLRT = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB4 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB5 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB6 = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToLKZ = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToZZZ = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB7 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB8 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorTB9 = new System.Windows.Forms.ToolBarButton();
			this.tbSparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToEND = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToMID = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToINT = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToPRP = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToPRF = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToDRF = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToPRJ = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToCEN = new System.Windows.Forms.ToolBarButton();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oTopmostPanel = new LORVETEC.Controls.TopmostPanel();
			this.oTopmostPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// treElements
			// 
			this.treElements.CheckBoxes = true;
			this.treElements.Cursor = System.Windows.Forms.Cursors.Hand;
			this.treElements.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treElements.HideSelection = false;
			this.treElements.ImageIndex = -1;
			this.treElements.Location = new System.Drawing.Point(0, 0);
			this.treElements.Name = "treElements";
			this.treElements.SelectedImageIndex = -1;
			this.treElements.Size = new System.Drawing.Size(150, 150);
			this.treElements.TabIndex = 0;
			this.oToolTip.SetToolTip(this.treElements, "Elementos a considerar para hacer snaps/tentativos");
			this.treElements.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treElements_AfterCheck);
			this.treElements.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treElements_BeforeCheck);
			// 
			// txtLockedZZZ
			// 
			this.txtLockedZZZ.Enabled = false;
			this.txtLockedZZZ.Location = new System.Drawing.Point(386, 2);
			this.txtLockedZZZ.Name = "txtLockedZZZ";
			this.txtLockedZZZ.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.txtLockedZZZ.Size = new System.Drawing.Size(72, 20);
			this.txtLockedZZZ.TabIndex = 3;
			this.txtLockedZZZ.Text = "0";
			this.oToolTip.SetToolTip(this.txtLockedZZZ, "Valor fijo a considerar como coordenada Z");
			this.txtLockedZZZ.TextChanged += new System.EventHandler(this.txtLockedZZZ_TextChanged);
			// 
			// txtLockedLDS
			// 
			this.txtLockedLDS.Enabled = false;
			this.txtLockedLDS.Location = new System.Drawing.Point(160, 2);
			this.txtLockedLDS.Name = "txtLockedLDS";
			this.txtLockedLDS.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.txtLockedLDS.Size = new System.Drawing.Size(72, 20);
			this.txtLockedLDS.TabIndex = 1;
			this.txtLockedLDS.Text = "0";
			this.oToolTip.SetToolTip(this.txtLockedLDS, "Distancia fija entre tramos de puntos");
			this.txtLockedLDS.TextChanged += new System.EventHandler(this.txtLockedLDS_TextChanged);
			// 
			// txtLockedLRT
			// 
			this.txtLockedLRT.Enabled = false;
			this.txtLockedLRT.Location = new System.Drawing.Point(260, 2);
			this.txtLockedLRT.Name = "txtLockedLRT";
			this.txtLockedLRT.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.txtLockedLRT.Size = new System.Drawing.Size(72, 20);
			this.txtLockedLRT.TabIndex = 2;
			this.txtLockedLRT.Text = "0";
			this.oToolTip.SetToolTip(this.txtLockedLRT, "Ángulo relativo fijo entre tramos (Radianes)");
			this.txtLockedLRT.TextChanged += new System.EventHandler(this.txtLockedLRT_TextChanged);
			// 
			// tlbToolbar
			// 
			this.tlbToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbConfig,
																						   this.tbSkipFLAGS,
																						   this.tbAutoTRACK,
																						   this.tbSkipDGVRT,
																						   this.tbSparator0,
																						   this.tbSnapToLXY,
																						   this.tbSnapToLDS,
																						   this.tbSeparatorTB1,
																						   this.tbSeparatorTB2,
																						   this.tbSeparatorTB3,
																						   this.tbSnapToLRT,
																						   this.tbSeparatorTB4,
																						   this.tbSeparatorTB5,
																						   this.tbSeparatorTB6,
																						   this.tbSnapToLKZ,
																						   this.tbSnapToZZZ,
																						   this.tbSeparatorTB7,
																						   this.tbSeparatorTB8,
																						   this.tbSeparatorTB9,
																						   this.tbSparator1,
																						   this.tbSnapToEND,
																						   this.tbSnapToMID,
																						   this.tbSnapToINT,
																						   this.tbSnapToPRP,
																						   this.tbSnapToPRF,
																						   this.tbSnapToDRF,
																						   this.tbSnapToPRJ,
																						   this.tbSnapToCEN});
			this.tlbToolbar.ButtonSize = new System.Drawing.Size(25, 24);
			this.tlbToolbar.Divider = false;
			this.tlbToolbar.DropDownArrows = true;
			this.tlbToolbar.ImageList = this.oImageList;
			this.tlbToolbar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tlbToolbar.Location = new System.Drawing.Point(0, 0);
			this.tlbToolbar.Name = "tlbToolbar";
			this.tlbToolbar.ShowToolTips = true;
			this.tlbToolbar.Size = new System.Drawing.Size(728, 28);
			this.tlbToolbar.TabIndex = 0;
			this.tlbToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolbar_ButtonClick);
			// 
			// tbConfig
			// 
			this.tbConfig.Enabled = false;
			this.tbConfig.ImageIndex = 4;
			this.tbConfig.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbConfig.Tag = "tbConfig";
			this.tbConfig.ToolTipText = "Configurar entidades a considerar para los snaps/tentativos...";
			// 
			// tbSkipFLAGS
			// 
			this.tbSkipFLAGS.ImageIndex = 0;
			this.tbSkipFLAGS.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSkipFLAGS.Tag = "tbSkipFLAGS";
			this.tbSkipFLAGS.ToolTipText = "Ignorar los snaps/tentativos marcados";
			// 
			// tbAutoTRACK
			// 
			this.tbAutoTRACK.ImageIndex = 15;
			this.tbAutoTRACK.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbAutoTRACK.Tag = "tbAutoTRACK";
			this.tbAutoTRACK.ToolTipText = "Activar digitalización automática de puntos";
			// 
			// tbSkipDGVRT
			// 
			this.tbSkipDGVRT.ImageIndex = 11;
			this.tbSkipDGVRT.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSkipDGVRT.Tag = "tbSkipDGVRT";
			this.tbSkipDGVRT.ToolTipText = "Activar digitalización virtual para sólo posicionamiento de puntos";
			// 
			// tbSparator0
			// 
			this.tbSparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbSnapToLXY
			// 
			this.tbSnapToLXY.ImageIndex = 5;
			this.tbSnapToLXY.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToLXY.Tag = "tbSnapToLXY";
			this.tbSnapToLXY.ToolTipText = "Bloqueo coordenada XY";
			// 
			// tbSnapToLDS
			// 
			this.tbSnapToLDS.ImageIndex = 12;
			this.tbSnapToLDS.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToLDS.ToolTipText = "Bloqueo distancia entre tramos de puntos";
			// 
			// tbSeparatorTB1
			// 
			this.tbSeparatorTB1.Enabled = false;
			// 
			// tbSeparatorTB2
			// 
			this.tbSeparatorTB2.Enabled = false;
			// 
			// tbSeparatorTB3
			// 
			this.tbSeparatorTB3.Enabled = false;
			// 
			// tbSnapToLRT
			// 
			this.tbSnapToLRT.ImageIndex = 14;
			this.tbSnapToLRT.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToLRT.ToolTipText = "Bloqueo ángulo relativo entre tramos";
			// 
			// tbSeparatorTB4
			// 
			this.tbSeparatorTB4.Enabled = false;
			// 
			// tbSeparatorTB5
			// 
			this.tbSeparatorTB5.Enabled = false;
			// 
			// tbSeparatorTB6
			// 
			this.tbSeparatorTB6.Enabled = false;
			// 
			// tbSnapToLKZ
			// 
			this.tbSnapToLKZ.ImageIndex = 6;
			this.tbSnapToLKZ.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToLKZ.Tag = "tbSnapToLKZ";
			this.tbSnapToLKZ.ToolTipText = "Bloqueo coordenada Z";
			// 
			// tbSnapToZZZ
			// 
			this.tbSnapToZZZ.ImageIndex = 7;
			this.tbSnapToZZZ.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToZZZ.ToolTipText = "Bloqueo valor en coordenada Z";
			// 
			// tbSeparatorTB7
			// 
			this.tbSeparatorTB7.Enabled = false;
			// 
			// tbSeparatorTB8
			// 
			this.tbSeparatorTB8.Enabled = false;
			// 
			// tbSeparatorTB9
			// 
			this.tbSeparatorTB9.Enabled = false;
			// 
			// tbSparator1
			// 
			this.tbSparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbSnapToEND
			// 
			this.tbSnapToEND.ImageIndex = 1;
			this.tbSnapToEND.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToEND.Tag = "tbSnapToEND";
			this.tbSnapToEND.ToolTipText = "Punto final";
			// 
			// tbSnapToMID
			// 
			this.tbSnapToMID.ImageIndex = 2;
			this.tbSnapToMID.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToMID.Tag = "tbSnapToMID";
			this.tbSnapToMID.ToolTipText = "Punto medio";
			// 
			// tbSnapToINT
			// 
			this.tbSnapToINT.ImageIndex = 9;
			this.tbSnapToINT.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToINT.Tag = "tbSnapToINT";
			this.tbSnapToINT.ToolTipText = "Intersección ficticia entre elementos";
			// 
			// tbSnapToPRP
			// 
			this.tbSnapToPRP.ImageIndex = 10;
			this.tbSnapToPRP.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToPRP.Tag = "tbSnapToPRP";
			this.tbSnapToPRP.ToolTipText = "Perpendicular ficticio";
			// 
			// tbSnapToPRF
			// 
			this.tbSnapToPRF.ImageIndex = 13;
			this.tbSnapToPRF.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToPRF.Tag = "tbSnapToPRF";
			this.tbSnapToPRF.ToolTipText = "Perpendicular desde";
			// 
			// tbSnapToDRF
			// 
			this.tbSnapToDRF.ImageIndex = 16;
			this.tbSnapToDRF.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToDRF.Tag = "tbSnapToDRF";
			this.tbSnapToDRF.ToolTipText = "Dirigido desde";
			// 
			// tbSnapToPRJ
			// 
			this.tbSnapToPRJ.ImageIndex = 8;
			this.tbSnapToPRJ.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToPRJ.Tag = "tbSnapToPRJ";
			this.tbSnapToPRJ.ToolTipText = "Proyección más cercana";
			// 
			// tbSnapToCEN
			// 
			this.tbSnapToCEN.ImageIndex = 3;
			this.tbSnapToCEN.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToCEN.Tag = "tbSnapToCEN";
			this.tbSnapToCEN.ToolTipText = "Centroide";
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = new System.Drawing.Size(18, 18);
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// oTopmostPanel
			// 
			this.oTopmostPanel.Controls.Add(this.treElements);
			this.oTopmostPanel.Location = new System.Drawing.Point(144, 16);
			this.oTopmostPanel.Name = "oTopmostPanel";
			this.oTopmostPanel.Size = new System.Drawing.Size(150, 150);
			this.oTopmostPanel.TabIndex = 0;
			this.oTopmostPanel.TopmostSize = new System.Drawing.Size(262, 296);
			this.oTopmostPanel.Visible = false;
			this.oTopmostPanel.MouseEnter += new System.EventHandler(this.oTopmostPanel_MouseEnter);
			this.oTopmostPanel.MouseLeave += new System.EventHandler(this.oTopmostPanel_MouseLeave);
			// 
			// cAutoSnapper
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(728, 25);
			this.ContainsToolbar = true;
			this.Controls.Add(this.oTopmostPanel);
			this.Controls.Add(this.txtLockedZZZ);
			this.Controls.Add(this.txtLockedLDS);
			this.Controls.Add(this.txtLockedLRT);
			this.Controls.Add(this.tlbToolbar);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)((((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockRight) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom)));
			this.Name = "cAutoSnapper";
			this.Text = " Referencia a objetos";
			this.DockStateChanged += new System.EventHandler(this.OnDockStateChanged);
			this.oTopmostPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	#region Manejadores de eventos
		/// <summary>
		/// Método utilizado para cambiar condicionalmente la visibilidad de componentes dependiendo si se
		/// gráfica como barra de herramientas o una ventana independiente.
		/// </summary>
		private void OnDockStateChanged(object sender, System.EventArgs e)
		{
			// The divider shows only when the window is docked as a horizontal bar at the top or
			// bottom.
			tlbToolbar.Divider = DockHelper.IsDockTopBar(DockState) || DockHelper.IsDockBottomBar(DockState);
			// In a vertical bar the text boxes cannot sit beside their buttons. They and their
			// spacer buttons are hidden, and tlbToolbar_ButtonClick asks for the value through a
			// dialog instead.
			tbSeparatorTB1.Visible = tbSeparatorTB2.Visible = tbSeparatorTB3.Visible = tbSeparatorTB4.Visible = tbSeparatorTB5.Visible = tbSeparatorTB6.Visible = tbSeparatorTB7.Visible = tbSeparatorTB8.Visible = tbSeparatorTB9.Visible = txtLockedZZZ.Visible = txtLockedLDS.Visible = txtLockedLRT.Visible = !DockHelper.IsDockVerticalBar(DockState);
		}

		/// <summary>
		/// Each snap toggle sets its flag when the button is now pushed and clears it otherwise,
		/// then returns, so at most one branch runs per click. The locked distance, angle and
		/// Z-value buttons also prompt for a value while docked vertically.
		/// </summary>
		private void tlbToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(this.DesignMode || m_oMapWND == null)
			{
				return;
			}
			if(e.Button.Equals(tbConfig))
			{
				// Only shows the tree panel over the toolbar. Loading happens on mouse enter and
				// saving on mouse leave.
				oTopmostPanel.Location = tlbToolbar.Location;
				oTopmostPanel.Visible = true;
				return;
			}
			if(e.Button.Equals(tbSkipFLAGS))
			{
				if(tbSkipFLAGS.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.IgnoreFlags;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.IgnoreFlags;
				}
				return;
			}
			if(e.Button.Equals(tbAutoTRACK))
			{
				// Flips the engine's value without reading Pushed. The button's pushed state is
				// set from the engine value in cDrawingEngine_OnChangeSnapMethod.
				m_oMapWND.DrawingEngine.AutoTracking = !m_oMapWND.DrawingEngine.AutoTracking;
				return;
			}
			if(e.Button.Equals(tbSkipDGVRT))
			{
				if(tbSkipDGVRT.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.VirtualTracking;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.VirtualTracking;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToEND))
			{
				if(tbSnapToEND.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.FinalVertex;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.FinalVertex;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToMID))
			{
				if(tbSnapToMID.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.MiddleVertex;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.MiddleVertex;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToINT))
			{
				if(tbSnapToINT.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.Intersection;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.Intersection;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToPRJ))
			{
				if(tbSnapToPRJ.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.ClosestTo;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.ClosestTo;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToPRP))
			{
				if(tbSnapToPRP.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.PerpendicularTo;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.PerpendicularTo;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToPRF))
			{
				if(tbSnapToPRF.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.PerpendicularFrom;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.PerpendicularFrom;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToDRF))
			{
				if(tbSnapToDRF.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.DirectionFrom;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.DirectionFrom;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToCEN))
			{
				if(tbSnapToCEN.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.Centroid;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.Centroid;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToLXY))
			{
				if(tbSnapToLXY.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.LockedXY;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedXY;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToLDS))
			{
				if(tbSnapToLDS.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.LockedDistance;

				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedDistance;

				}
				// This runs only in a vertical bar, where txtLockedLDS is hidden, and the default
				// shown is the current engine distance. Writing the answer into the hidden box
				// runs txtLockedLDS_TextChanged, which parses it and stores it in the engine. A
				// null or empty answer leaves the distance as it was.
				if(tbSnapToLDS.Pushed && DockHelper.IsDockVerticalBar(DockState))
				{
					string sInputValue = InputTextDlg.InputText(ResourceHelper.GetString("Snapping.PromptInputDistance"), ResourceHelper.GetString("Application.Title"), m_oMapWND.DrawingEngine.LockedDistance.ToString(m_oEngCultureInfo));
					if(sInputValue!=null && sInputValue.Length>0)
					{
						txtLockedLDS.Text = sInputValue;
						return;
					}
				}
				return;
			}
			if(e.Button.Equals(tbSnapToLRT))
			{
				if(tbSnapToLRT.Pushed)
				{
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.LockedAngle;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedAngle;
				}
				if(tbSnapToLRT.Pushed && DockHelper.IsDockVerticalBar(DockState))
				{
					// The dialog works in degrees. The engine angle is converted from radians for
					// the default, and txtLockedLRT_TextChanged converts the answer back.
					string sInputValue = InputTextDlg.InputText(ResourceHelper.GetString("Snapping.PromptInputAngle"), ResourceHelper.GetString("Application.Title"), SystemConverter.rad2deg(m_oMapWND.DrawingEngine.LockedAngle).ToString(m_oEngCultureInfo));
					if(sInputValue!=null && sInputValue.Length>0)
					{
						txtLockedLRT.Text = sInputValue;
						return;
					}
				}
				return;
			}
			if(e.Button.Equals(tbSnapToLKZ))
			{
				if(tbSnapToLKZ.Pushed)
				{
					// LockedZ and LockedCoordZ exclude each other. Turning one on clears the
					// other's flag when the other button is pushed, and the tbSnapToZZZ branch
					// below mirrors this.
					if(tbSnapToZZZ.Pushed)
					{
						m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedCoordZ;
					}
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.LockedZ;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedZ;
				}
				return;
			}
			if(e.Button.Equals(tbSnapToZZZ))
			{
				if(tbSnapToZZZ.Pushed)
				{
					if(tbSnapToLKZ.Pushed)
					{
						m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedZ;
					}
					m_oMapWND.DrawingEngine.SnapMethod |= eSnapMethodTypes.LockedCoordZ;
				}
				else
				{
					m_oMapWND.DrawingEngine.SnapMethod &= ~eSnapMethodTypes.LockedCoordZ;
				}
				if(tbSnapToZZZ.Pushed && DockHelper.IsDockVerticalBar(DockState))
				{
					// Same prompt flow as the locked distance, but there is no early return
					// because the branch ends right after.
					string sInputValue = InputTextDlg.InputText(ResourceHelper.GetString("Snapping.PromptInputZZZ"), ResourceHelper.GetString("Application.Title"), m_oMapWND.DrawingEngine.LockedCoordZ.ToString(m_oEngCultureInfo));
					if(sInputValue!=null && sInputValue.Length>0)
					{
						txtLockedZZZ.Text = sInputValue;
					}
				}
				return;
			}
		}

		private void oTopmostPanel_MouseEnter(object sender, System.EventArgs e)
		{
			TreeNode oSelectedNode = treElements.SelectedNode;
			if(oSelectedNode!=null)
			{
				oSelectedNode.EnsureVisible();
			}
			treElements.Focus();
			// Rebuilds the tree from the current workspace on every entry, so it reflects features
			// loaded since the last visit.
			LoadSnappingConfigDlg();
		}
		private void oTopmostPanel_MouseLeave(object sender, System.EventArgs e)
		{
			// Hiding the panel and releasing tbConfig closes the pop-up. The tree's state is then
			// written to the workspace table.
			oTopmostPanel.Visible = false;
			tbConfig.Pushed = false;
			SaveSnappingConfigDlg();
		}

		/// <summary>
		/// Blue marks the active feature, set in LoadSnappingConfigDlg. Its check box never
		/// changes. Each click instead toggles between two states: italic with SelectedImageIndex
		/// -1, meaning included only because it is active and not saved, and normal font with index
		/// 0, an explicit choice that SaveSnappingConfigDlg stores.
		/// </summary>
		private void treElements_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if(e.Node.ForeColor == Color.Blue)
			{
				if(e.Node.NodeFont==null)
				{
					e.Node.NodeFont = new Font(treElements.Font, FontStyle.Italic);
					e.Node.SelectedImageIndex = -1;
					e.Cancel = true;
				}
				else
				{
					e.Node.NodeFont = null;
					e.Node.SelectedImageIndex = 0;
					e.Cancel = true;
				}
			}
		}

		private void treElements_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// SelectedImageIndex 0 or -1 mirrors the check state and is read back by
			// SaveSnappingConfigDlg. Children take the parent's check and index.
			e.Node.SelectedImageIndex = e.Node.Checked ? 0 : -1;
			foreach(TreeNode oChildNode in e.Node.Nodes)
			{
				oChildNode.Checked = e.Node.Checked;
				oChildNode.SelectedImageIndex = e.Node.SelectedImageIndex;
			}
		}

		private void txtLockedZZZ_TextChanged(object sender, System.EventArgs e)
		{
			// Setting Text again fires this handler a second time, but the parsed value then
			// equals the engine value, so the repeat stops there. Example: typing "2.50" stores
			// 2.5 and rewrites the box as "2.5", with the caret moved to the end so typing
			// continues there.
			double dValue = ClassHelper.ToDouble(txtLockedZZZ.Text);
			if(m_oMapWND!=null && dValue != m_oMapWND.DrawingEngine.LockedCoordZ)
			{
				m_oMapWND.DrawingEngine.LockedCoordZ = dValue;
				txtLockedZZZ.Text = dValue.ToString(m_oEngCultureInfo);
				txtLockedZZZ.SelectionStart = txtLockedZZZ.Text.Length;
			}
		}

		private void txtLockedLDS_TextChanged(object sender, System.EventArgs e)
		{
			// Same pattern as txtLockedZZZ_TextChanged, applied to the locked distance.
			double dValue = ClassHelper.ToDouble(txtLockedLDS.Text);
			if(m_oMapWND!=null && dValue != m_oMapWND.DrawingEngine.LockedDistance)
			{
				m_oMapWND.DrawingEngine.LockedDistance = dValue;
				txtLockedLDS.Text = dValue.ToString(m_oEngCultureInfo);
				txtLockedLDS.SelectionStart = txtLockedLDS.Text.Length;
			}
		}

		private void txtLockedLRT_TextChanged(object sender, System.EventArgs e)
		{
			// The box holds degrees and the engine holds radians. Typing 90 stores about 1.5708,
			// and the box is rewritten from that value converted back to degrees.
			double dValue = SystemConverter.deg2rad(ClassHelper.ToDouble(txtLockedLRT.Text));
			if(m_oMapWND!=null && dValue != m_oMapWND.DrawingEngine.LockedAngle)
			{
				m_oMapWND.DrawingEngine.LockedAngle = dValue;
				txtLockedLRT.Text = SystemConverter.rad2deg(dValue).ToString(m_oEngCultureInfo);
				txtLockedLRT.SelectionStart = txtLockedLRT.Text.Length;
			}
		}
	#endregion
	#region Métodos Privados
		/// <summary>
		/// Passing true repaints the window and its children directly. Passing false asks the
		/// workspace to invalidate through a NeedInvalidate notification.
		/// </summary>
		private void MapInvalidate(bool bShowProgressMessage)
		{
			if(m_oMapWND==null || m_oMapWND.Workspace==null)
			{
				return;
			}
			if(bShowProgressMessage)
			{
				m_oMapWND.Invalidate(true);
			}
			else
			{
				m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
			}
		}
		private bool MapDefined()
		{
			return m_oMapWND!=null && m_oMapWND.Workspace!=null && !m_oMapWND.DrawingEngine.IsTracking;
		}
		/// <summary>
		/// Does nothing when NeedWorking is false. Otherwise, if asked, the previous marks are
		/// rendered reversibly first. The pointer pixel is then converted to a map point, and the
		/// region is processed with the engine's current SnapMethod before the new candidates are
		/// drawn.
		/// </summary>
		private void UpdateSnapRegion(int x, int y, bool bRenderReversiblePoints)
		{
			if(!NeedWorking())
			{
				return;
			}
			
			if(bRenderReversiblePoints)
			{
				m_oSelector.RenderReversible(m_oMapWND);
			}
			
			tPoint3D itPoj = m_oMapWND.ToMapPoint(x, y);
			m_oSelector.ProcessSnapRegion(m_oMapWND, this, m_oMapWND.DrawingEngine.SnapMethod, itPoj, x, y);
			m_oSelector.Render(m_oMapWND);
		}
		/// <summary>
		/// A checked node gets SelectedImageIndex 0 and an unchecked one -1. SaveSnappingConfigDlg
		/// reads that index back as a flag.
		/// </summary>
		private static TreeNode CreateNode(string sLabel, object oTagNode, bool bChecked)
		{
			TreeNode oResult = new TreeNode(sLabel);
			oResult.Tag = oTagNode;
			oResult.Checked = bChecked;
			oResult.SelectedImageIndex = bChecked ? 0 : -1;
			return oResult;
		}
		/// <summary>
		/// Returns false and leaves the tree empty when no window or workspace is attached. Builds
		/// one parent node per c3dFeatureFile in the workspace, with its loaded features sorted by
		/// description as children, then puts whole-type nodes above them.
		/// </summary>
		private bool LoadSnappingConfigDlg()
		{
			treElements.Nodes.Clear();
			if(m_oMapWND==null || m_oMapWND.Workspace==null)
			{
				return false;
			}
			
			Hashtable oSnappers = GetSafeWorkspaceSnappers();
			if(m_oMapWND.Workspace.Objects.Count>0)
			{
				c3dFeatureFile oFeatFileChild;
				TreeNode oParentNode, oTypeNode;
				// A whole-type entry counts as on only when it is stored with value 0.
				bool bSnapPNT = oSnappers.ContainsKey(cMapFeature.eFeatureTypes.Point);
				bool bSnapPNT_USED=false;
				bool bSnapLN2 = oSnappers.ContainsKey(cMapFeature.eFeatureTypes.Line);
				bool bSnapLN2_USED=false;
				bool bSnapPOL = oSnappers.ContainsKey(cMapFeature.eFeatureTypes.Polygon);
				bool bSnapPOL_USED=false;
				if(bSnapPNT)
				{
					bSnapPNT = (int)oSnappers[cMapFeature.eFeatureTypes.Point]==0;
				}
				if(bSnapLN2)
				{
					bSnapLN2 = (int)oSnappers[cMapFeature.eFeatureTypes.Line]==0;
				}
				if(bSnapPOL)
				{
					bSnapPOL = (int)oSnappers[cMapFeature.eFeatureTypes.Polygon]==0;
				}
				bool bChecked, bSnappersCheck;
				cMapFeature oActiveFeature = m_oMapWND.ActiveFeature;
				foreach(c3dObject o3DChild in m_oMapWND.Workspace.Objects)
				{
					if(ClassHelper.IsDerivedOfType(o3DChild, typeof(c3dFeatureFile)))
					{
						oFeatFileChild = (c3dFeatureFile)o3DChild;
						oParentNode = CreateNode(oFeatFileChild.Name, oFeatFileChild, oSnappers.ContainsKey(oFeatFileChild));
						if(!oFeatFileChild.GetEnabled())
						{
							oParentNode.ForeColor = Color.Red;
						}
						foreach(cMapFeature oFeatureChild in cMapFeatures.GetOrderedByDescr(oFeatFileChild.GetLoadedFeatures(), true))
						{
							bChecked = oSnappers.ContainsKey(oFeatureChild);
							// A feature stored with 1 was saved only because its type node was
							// checked. While that type is still on, the child is shown unchecked
							// so the type node alone carries it. Example: Point type stored as 0
							// and a point feature stored as 1 gives bSnappersCheck false, so
							// bChecked becomes false.
							bSnappersCheck = bChecked && (int)oSnappers[oFeatureChild]==0;
							switch(oFeatureChild.Type)
							{
								case cMapFeature.eFeatureTypes.Point:
									bSnapPNT_USED = true;
									if(!bSnappersCheck)
									{
										if(bSnapPNT)
										{
											bChecked = false;
										}
									}
									break;
								case cMapFeature.eFeatureTypes.Line:
									bSnapLN2_USED = true;
									if(!bSnappersCheck)
									{
										if(bSnapLN2)
										{
											bChecked = false;
										}
									}
									break;
								case cMapFeature.eFeatureTypes.Polygon:
									bSnapPOL_USED = true;
									if(!bSnappersCheck)
									{
										if(bSnapPOL)
										{
											bChecked = false;
										}
									}
									break;
							}
							// A checked file forces every one of its children to show as checked.
							oTypeNode = CreateNode(oFeatureChild.Description, oFeatureChild, oParentNode.Checked?true:bChecked);
							if(oActiveFeature==oFeatureChild)
							{
								oTypeNode.ForeColor = Color.Blue;
							}
							if(!oFeatureChild.GetEnabled())
							{
								// Red for a disabled feature overrides the blue of the active one.
								oTypeNode.ForeColor = Color.Red;
							}
							// The active, enabled feature always appears checked, and the italic
							// font marks that the check comes only from being active. The node is
							// not yet in the tree, so no check handlers run and its
							// SelectedImageIndex stays -1 from CreateNode.
							if(oActiveFeature==oFeatureChild && oFeatureChild.GetEnabled() && !oTypeNode.Checked)
							{
								oTypeNode.NodeFont = new Font(treElements.Font, FontStyle.Italic);
								oTypeNode.Checked = true;
							}
							oParentNode.Nodes.Add(oTypeNode);
						}
						treElements.Nodes.Add(oParentNode);
					}
				}
				// Only types that occur among the loaded features get a node. Inserting at index 0
				// in Polygon, Line, Point order leaves the type nodes first, as Point, Line,
				// Polygon, ahead of every file node.
				if(bSnapPOL_USED)
				{
					oTypeNode = CreateNode(ResourceHelper.GetString("Snapping.FeatureType_NamePOL"), cMapFeature.eFeatureTypes.Polygon, bSnapPOL);
					treElements.Nodes.Insert(0, oTypeNode);
				}
				if(bSnapLN2_USED)
				{
					oTypeNode = CreateNode(ResourceHelper.GetString("Snapping.FeatureType_NameLNS"), cMapFeature.eFeatureTypes.Line, bSnapLN2);
					treElements.Nodes.Insert(0, oTypeNode);
				}
				if(bSnapPNT_USED)
				{
					oTypeNode = CreateNode(ResourceHelper.GetString("Snapping.FeatureType_NamePNT"), cMapFeature.eFeatureTypes.Point, bSnapPNT);
					treElements.Nodes.Insert(0, oTypeNode);
				}
				treElements.ExpandAll();
			}
			return true;
		}
		/// <summary>
		/// Writes the tree back only when LoadSnappingConfigDlg has already created a table for
		/// this workspace, and rebuilds that table from scratch. It relies on the type nodes coming
		/// first in the tree, so the bAll flags are known before any file node is read.
		/// </summary>
		private bool SaveSnappingConfigDlg()
		{
			if(m_oMapWND==null || m_oMapWND.Workspace==null)
			{
				return false;
			}
			if(m_oCfgSelectorGrp.ContainsKey(m_oMapWND.Workspace))
			{
				Hashtable oSnappersNew = (Hashtable)m_oCfgSelectorGrp[m_oMapWND.Workspace];
				oSnappersNew.Clear();
				bool bAllPoints=false;
				bool bAllLines=false;
				bool bAllPolygons=false;
				c3dFeatureFile oFileFile;
				cMapFeature oMapFeature;
				foreach(TreeNode oParentNode in treElements.Nodes)
				{
					object oTag = oParentNode.Tag;
					if(ClassHelper.IsDerivedOfType(oTag, typeof(cMapFeature.eFeatureTypes)))
					{
						cMapFeature.eFeatureTypes eType = (cMapFeature.eFeatureTypes)oTag;
						if(oParentNode.Checked)
						{
							if(eType==cMapFeature.eFeatureTypes.Point)
							{
								bAllPoints = true;
							}
							else if(eType==cMapFeature.eFeatureTypes.Line)
							{
								bAllLines = true;
							}
							else if(eType==cMapFeature.eFeatureTypes.Polygon)
							{
								bAllPolygons = true;
							}
						}
					}
					else
					{
						cMapFeature oActiveFeature = m_oMapWND.ActiveFeature;
						oFileFile = (c3dFeatureFile)oTag;
						// An unchecked file contributes the features checked on their own or
						// covered by a checked type node.
						if(!oParentNode.Checked)
						{
							//Agregar todos los hijos marcados.
							foreach(TreeNode oFeatTypeNode in oParentNode.Nodes)
							{
								oMapFeature = (cMapFeature)oFeatTypeNode.Tag;
								if(oFeatTypeNode.Checked || (bAllPoints && oMapFeature.Type==cMapFeature.eFeatureTypes.Point) || (bAllLines && oMapFeature.Type==cMapFeature.eFeatureTypes.Line) || (bAllPolygons && oMapFeature.Type==cMapFeature.eFeatureTypes.Polygon))
								{
									// The active feature is skipped while it keeps index -1, its
									// implicit italic state.
									if(oActiveFeature!=oMapFeature || oFeatTypeNode.SelectedImageIndex!=-1)
									{
										// Stored as 0 for an explicit check, or 1 when only its
										// type node covered it.
										oSnappersNew.Add(oMapFeature, oFeatTypeNode.Checked?0:1);
									}
								}
							}
						}
						else
						{
							// A checked file is stored as a whole, and its children are not
							// recorded.
							oSnappersNew.Add(oFileFile, 0);
						}
					}
				}
				//Agregar todos los padres marcados.
				if(bAllPoints)
				{
					oSnappersNew.Add(cMapFeature.eFeatureTypes.Point, 0);
				}
				if(bAllLines)
				{
					oSnappersNew.Add(cMapFeature.eFeatureTypes.Line, 0);
				}
				if(bAllPolygons)
				{
					oSnappersNew.Add(cMapFeature.eFeatureTypes.Polygon, 0);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the active feature first when it is selectable, then every selectable file or
		/// feature key from the workspace table. Then, for each whole type stored, it adds the
		/// loaded features of that type from files not already listed. Type keys themselves never
		/// pass CheckCanbeSelectable. Returns an empty array when no window or workspace is
		/// attached.
		/// </summary>
		internal object[] GetCurrentSnapperEntities()
		{

			ArrayList oSnappers = new ArrayList();
			if(m_oMapWND!=null && m_oMapWND.Workspace!=null)
			{
				c3dWorkspace oWorkspace = m_oMapWND.Workspace;
				Hashtable oSnappersDef = m_oCfgSelectorGrp.ContainsKey(oWorkspace) ? (m_oCfgSelectorGrp[oWorkspace] as Hashtable) : null;
				
				cMapFeature oActiveFeature = m_oMapWND.ActiveFeature;
				
				if(CheckCanbeSelectable(oWorkspace, oActiveFeature))
				{
					oSnappers.Add(oActiveFeature);
				}
				if(oSnappersDef!=null)
				{
					foreach(object oItem in oSnappersDef.Keys)
					{
						if(oActiveFeature!=oItem && CheckCanbeSelectable(oWorkspace, oItem))
						{
							oSnappers.Add(oItem);
						}
					}
					{
						bool bSnapPNT = oSnappersDef.ContainsKey(cMapFeature.eFeatureTypes.Point);
						bool bSnapLN2 = oSnappersDef.ContainsKey(cMapFeature.eFeatureTypes.Line);
						bool bSnapPOL = oSnappersDef.ContainsKey(cMapFeature.eFeatureTypes.Polygon);
						if(bSnapPNT || bSnapLN2 || bSnapPOL)
						{
							foreach(c3dObject oChildObject in oWorkspace.Objects)
							{
								// Files already included as a whole are skipped, and features
								// already listed are not added twice.
								if(ClassHelper.IsDerivedOfType(oChildObject, typeof(c3dFeatureFile)) && !oSnappers.Contains(oChildObject))
								{
									foreach(cMapFeature oFeature in ((c3dFeatureFile)oChildObject).GetLoadedFeatures())
									{
										if(!oSnappers.Contains(oFeature) && ((bSnapPNT && oFeature.Type==cMapFeature.eFeatureTypes.Point)||(bSnapLN2 && oFeature.Type==cMapFeature.eFeatureTypes.Line)||(bSnapPOL && oFeature.Type==cMapFeature.eFeatureTypes.Polygon)))
										{
											oSnappers.Add(oFeature);
										}
									}
								}
							}
						}
					}
				}
			}
			return oSnappers.ToArray();
		}
		/// <summary>
		/// Needs m_oMapWND to be set. The first time a workspace is seen, it creates and registers
		/// an empty table, so callers always get a table they can write into.
		/// </summary>
		private Hashtable GetSafeWorkspaceSnappers()
		{
			if(!m_oCfgSelectorGrp.ContainsKey(m_oMapWND.Workspace))
			{
				Hashtable oSnappers = new Hashtable();
				m_oCfgSelectorGrp.Add(m_oMapWND.Workspace, oSnappers);
				return oSnappers;
			}
			return m_oCfgSelectorGrp[m_oMapWND.Workspace] as Hashtable;
		}
		/// <summary>
		/// A file must be open and enabled. A feature must be enabled, and its owning workspace
		/// object must be open and enabled. Null, or any other object including a type key, is not
		/// selectable.
		/// </summary>
		private static bool CheckCanbeSelectable(c3dWorkspace oWorkspace, object oObject)
		{
			if(oObject==null || oWorkspace==null)
			{
				return false;
			}
			if(ClassHelper.IsDerivedOfType(oObject, typeof(c3dFeatureFile)))
			{
				c3dFeatureFile oFeatureFile = oObject as c3dFeatureFile;
				return oFeatureFile!=null && oFeatureFile.IsOpen() && oFeatureFile.GetEnabled();
			}
			if(ClassHelper.IsDerivedOfType(oObject, typeof(cMapFeature)))
			{
				cMapFeature oFeature = oObject as cMapFeature;
				if(!oFeature.GetEnabled())
				{
					return false;
				}
				c3dObject o3DParent = oWorkspace.Objects.GetObject(oFeature);
				return o3DParent!=null && o3DParent.IsOpen() && o3DParent.GetEnabled();
			}
			return false;
		}
	#endregion
	#region Implementación de PersistentObject
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			base.WriteAttributeString (oXwriter);
		}
		public override void ParseAttributeString (XPathNavigator oXreader)
		{
			base.ParseAttributeString (oXreader);
		}
	#endregion
	#region Implementación de IMapExtension
		/// <summary>
		/// Hides each button whose flag AvailableMethods does not include. tbConfig and tbAutoTRACK
		/// are not affected.
		/// </summary>
		public override bool Initialize(IMapApplication oApplication)
		{
			m_oApplication = oApplication;
			eSnapMethodTypes eSnapMethods = AvailableMethods();
			this.tbSkipFLAGS.Visible = (eSnapMethods & eSnapMethodTypes.IgnoreFlags)!=0;
			this.tbSkipDGVRT.Visible = (eSnapMethods & eSnapMethodTypes.VirtualTracking)!=0;
			this.tbSnapToEND.Visible = (eSnapMethods & eSnapMethodTypes.FinalVertex)!=0;
			this.tbSnapToMID.Visible = (eSnapMethods & eSnapMethodTypes.MiddleVertex)!=0;
			this.tbSnapToINT.Visible = (eSnapMethods & eSnapMethodTypes.Intersection)!=0;
			this.tbSnapToPRJ.Visible = (eSnapMethods & eSnapMethodTypes.ClosestTo)!=0;
			this.tbSnapToPRP.Visible = (eSnapMethods & eSnapMethodTypes.PerpendicularTo)!=0;
			this.tbSnapToPRF.Visible = (eSnapMethods & eSnapMethodTypes.PerpendicularFrom)!=0;
			this.tbSnapToDRF.Visible = (eSnapMethods & eSnapMethodTypes.DirectionFrom)!=0;
			this.tbSnapToCEN.Visible = (eSnapMethods & eSnapMethodTypes.Centroid)!=0;
			this.tbSnapToLXY.Visible = (eSnapMethods & eSnapMethodTypes.LockedXY)!=0;
			this.tbSnapToLKZ.Visible = (eSnapMethods & eSnapMethodTypes.LockedZ)!=0;
			this.tbSnapToZZZ.Visible = (eSnapMethods & eSnapMethodTypes.LockedCoordZ)!=0;
			this.tbSnapToLDS.Visible = (eSnapMethods & eSnapMethodTypes.LockedDistance)!=0;
			this.tbSnapToLRT.Visible = (eSnapMethods & eSnapMethodTypes.LockedAngle)!=0;
			return base.Initialize(oApplication);
		}

		public override void Terminate ()
		{
			m_oApplication = null;
			base.Terminate ();
		}

		/// <summary>
		/// Clears the current window first, so a null window, or one with no workspace, leaves the
		/// extension detached. On success it subscribes to the window and engine events, registers
		/// itself as the window's snap provider and syncs the toolbar from the engine's current
		/// SnapMethod.
		/// </summary>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			m_oMapWND = null;
			if(oMapWnd==null || oMapWnd.Workspace==null)
			{
				return;
			}
			m_oMapWND = oMapWnd;
			m_oMapWND.MouseMove += new MouseEventHandler(this.cMapWndCtrl_OnMouseMove);
			m_oMapWND.MouseDown += new MouseEventHandler(this.cMapWndCtrl_OnMouseDown);
			m_oMapWND.KeyDown += new KeyEventHandler(this.cMapWndCtrl_KeyDown);
			m_oMapWND.OnAfterPaint += new cMapWndCtrl.AfterPaintEventHandler(this.cMapWndCtrl_OnAfterPaint);
			m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(this.cMapWndCtrl_OnChangeUserTool);
			m_oMapWND.DrawingEngine.OnInitTracking += new cDrawingEngine.InitTrackingEventHandler(this.cDrawingEngine_OnInitTracking);
			m_oMapWND.DrawingEngine.OnTracking += new cDrawingEngine.TrackingEventHandler(this.cDrawingEngine_OnTracking);
			m_oMapWND.DrawingEngine.OnEndTracking += new cDrawingEngine.EndTrackingEventHandler(this.cDrawingEngine_OnEndTracking);
			m_oMapWND.DrawingEngine.OnMessageTracking += new cDrawingEngine.MsgTrackingEventHandler(this.cDrawingEngine_OnMessageTracking);
			m_oMapWND.DrawingEngine.OnChangeSnapMethod += new cDrawingEngine.ChangeSnapMethodEventHandler(this.cDrawingEngine_OnChangeSnapMethod);
			m_oMapWND.SnapProvider = this;
			m_oSelector.ResetSnapRegion();
			tbConfig.Enabled = true;
			cDrawingEngine_OnChangeSnapMethod(m_oMapWND.DrawingEngine.SnapMethod);
			base.AttachWindow(oMapWnd);
		}

		/// <summary>
		/// Reverses AttachWindow: it drops the provider, disables tbConfig and unsubscribes every
		/// handler added there. Nothing is undone when there is no window or its workspace is null.
		/// </summary>
		public override void DetachWindow()
		{
			if(m_oMapWND!=null && m_oMapWND.Workspace!=null)
			{
				m_oMapWND.SnapProvider = null;
				m_oSelector.ResetSnapRegion();
				tbConfig.Enabled = false;
				m_oMapWND.DrawingEngine.OnChangeSnapMethod -= new cDrawingEngine.ChangeSnapMethodEventHandler(this.cDrawingEngine_OnChangeSnapMethod);
				m_oMapWND.DrawingEngine.OnMessageTracking -= new cDrawingEngine.MsgTrackingEventHandler(this.cDrawingEngine_OnMessageTracking);
				m_oMapWND.DrawingEngine.OnEndTracking -= new cDrawingEngine.EndTrackingEventHandler(this.cDrawingEngine_OnEndTracking);
				m_oMapWND.DrawingEngine.OnTracking -= new cDrawingEngine.TrackingEventHandler(this.cDrawingEngine_OnTracking);
				m_oMapWND.DrawingEngine.OnInitTracking -= new cDrawingEngine.InitTrackingEventHandler(this.cDrawingEngine_OnInitTracking);
				m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(this.cMapWndCtrl_OnChangeUserTool);
				m_oMapWND.OnAfterPaint -= new cMapWndCtrl.AfterPaintEventHandler(this.cMapWndCtrl_OnAfterPaint);
				m_oMapWND.KeyDown -= new KeyEventHandler(this.cMapWndCtrl_KeyDown);
				m_oMapWND.MouseDown -= new MouseEventHandler(this.cMapWndCtrl_OnMouseDown);
				m_oMapWND.MouseMove -= new MouseEventHandler(this.cMapWndCtrl_OnMouseMove);
				m_oMapWND = null;
			}
			base.DetachWindow();
		}

		public override string GetDescription ()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}
	#endregion
	#region Manejadores de eventos
		private void cMapWndCtrl_OnMouseDown(object sender, MouseEventArgs e)
		{
		}
		private void cMapWndCtrl_KeyDown(object sender, KeyEventArgs e)
		{
			// The N key cycles to the next snap candidate.
			if(e.KeyData == Keys.N && NeedWorking())
			{
				m_oSelector.SelectNext(m_oMapWND);
			}
		}
		private void cMapWndCtrl_OnMouseMove(object sender, MouseEventArgs e)
		{
			if(NeedWorking())
			{
				UpdateSnapRegion(e.X, e.Y, true);
			}
		}
		/// <summary>
		/// A WM_PAINT message carries the point in lParam, with x in the low word and y in the high
		/// word, and is processed without first rendering the old marks. N on WM_KEYDOWN cycles
		/// candidates, as in cMapWndCtrl_KeyDown.
		/// </summary>
		private void cDrawingEngine_OnMessageTracking(int iMsg, int wParam, int lParam)
		{
			if(NeedWorking())
			{
				switch(iMsg)
				{
					case (int)Msgs.eWM.PAINT:
						UpdateSnapRegion(Win32.LOWORD(lParam), Win32.HIWORD(lParam), false);
						break;
					case (int)Msgs.eWM.KEYDOWN:
						if(wParam==(int)Keys.N)
						{
							this.m_oSelector.SelectNext(this.m_oMapWND);
						}
						break;
				}
			}
		}
		private void cDrawingEngine_OnTracking(cElement oTracking)
		{
			// The selector sees the element being tracked only while snapping is active.
			m_oSelector.TrackingElement = NeedWorking()?oTracking:null;
		}
		private void cDrawingEngine_OnEndTracking(cElement oTracking)
		{
			m_oSelector.TrackingElement = null;
		}
		/// <summary>
		/// Brings every toggle in line with the flags. With a window attached, it also enables each
		/// text box with its button and refills it from the engine. Refilling runs the TextChanged
		/// handlers, which compare the parsed value with the engine value before writing. AutoTRACK
		/// is enabled only while neither IgnoreFlags nor VirtualTracking is pushed, and
		/// VirtualTracking is disabled while the engine is editing. The snap region is reset last.
		/// </summary>
		private void cDrawingEngine_OnChangeSnapMethod(eSnapMethodTypes eSnapMethod)
		{
			this.tbSkipFLAGS.Pushed = (eSnapMethod & eSnapMethodTypes.IgnoreFlags)!=0;
			this.tbSkipDGVRT.Pushed = (eSnapMethod & eSnapMethodTypes.VirtualTracking)!=0;
			this.tbSnapToEND.Pushed = (eSnapMethod & eSnapMethodTypes.FinalVertex)!=0;
			this.tbSnapToMID.Pushed = (eSnapMethod & eSnapMethodTypes.MiddleVertex)!=0;
			this.tbSnapToINT.Pushed = (eSnapMethod & eSnapMethodTypes.Intersection)!=0;
			this.tbSnapToPRJ.Pushed = (eSnapMethod & eSnapMethodTypes.ClosestTo)!=0;
			this.tbSnapToPRP.Pushed = (eSnapMethod & eSnapMethodTypes.PerpendicularTo)!=0;
			this.tbSnapToPRF.Pushed = (eSnapMethod & eSnapMethodTypes.PerpendicularFrom)!=0;
			this.tbSnapToDRF.Pushed = (eSnapMethod & eSnapMethodTypes.DirectionFrom)!=0;
			this.tbSnapToCEN.Pushed = (eSnapMethod & eSnapMethodTypes.Centroid)!=0;
			this.tbSnapToLXY.Pushed = (eSnapMethod & eSnapMethodTypes.LockedXY)!=0;
			this.tbSnapToLKZ.Pushed = (eSnapMethod & eSnapMethodTypes.LockedZ)!=0;
			this.tbSnapToZZZ.Pushed = (eSnapMethod & eSnapMethodTypes.LockedCoordZ)!=0;
			this.tbSnapToLDS.Pushed = (eSnapMethod & eSnapMethodTypes.LockedDistance)!=0;
			this.tbSnapToLRT.Pushed = (eSnapMethod & eSnapMethodTypes.LockedAngle)!=0;

			if(m_oMapWND!=null)
			{
				this.txtLockedZZZ.Enabled = this.tbSnapToZZZ.Pushed;
				this.txtLockedZZZ.Text = m_oMapWND.DrawingEngine.LockedCoordZ.ToString(m_oEngCultureInfo);
				this.txtLockedLDS.Enabled = this.tbSnapToLDS.Pushed;
				this.txtLockedLDS.Text = m_oMapWND.DrawingEngine.LockedDistance.ToString(m_oEngCultureInfo);
				this.txtLockedLRT.Enabled = this.tbSnapToLRT.Pushed;
				this.txtLockedLRT.Text = SystemConverter.rad2deg(m_oMapWND.DrawingEngine.LockedAngle).ToString(m_oEngCultureInfo);
				this.tbSkipDGVRT.Enabled = !m_oMapWND.DrawingEngine.IsEditing;
				this.tbAutoTRACK.Pushed = m_oMapWND.DrawingEngine.AutoTracking;
				this.tbAutoTRACK.Enabled = !tbSkipFLAGS.Pushed && !tbSkipDGVRT.Pushed;
			}
			m_oSelector.ResetSnapRegion();
		}
		private void cMapWndCtrl_OnAfterPaint(PaintEventArgs e)
		{
			// After each paint the selector's region is reset while snapping is active.
			if (NeedWorking())
			{
				m_oSelector.ResetSnapRegion();
			}
		}
		private void cDrawingEngine_OnInitTracking(int x, int y)
		{
			if (NeedWorking())
			{
				// At the start of a track the current marks are rendered reversibly.
				m_oSelector.RenderReversible(m_oMapWND);
			}
		}
		private void cMapWndCtrl_OnChangeUserTool(eUserToolTypes eUserTool)
		{
			// NeedWorking depends on the user tool, so a tool change invalidates the map through
			// the workspace.
			MapInvalidate(false);
		}
	#endregion
		private bool NeedWorking()
		{
			// Snapping is off without a created window handle and a workspace, with no snap
			// method, while IgnoreFlags is set, or when there is neither an active feature nor any
			// snap entity. The last test builds the full entity list on each call.
			if(m_oMapWND==null || !m_oMapWND.IsHandleCreated || m_oMapWND.Workspace==null || m_oMapWND.DrawingEngine.SnapMethod==eSnapMethodTypes.None || (m_oMapWND.DrawingEngine.SnapMethod & eSnapMethodTypes.IgnoreFlags)!=0 || (m_oMapWND.ActiveFeature==null && GetCurrentSnapperEntities().GetLength(0)<=0))
			{
				return false;
			}
			// AlwaysSnapping bypasses the tool check. Otherwise only the pointer (no tool), a
			// drawing-engine track and the select-by-point tool snap.
			if(m_oMapWND.DrawingEngine.AlwaysSnapping)
			{
				return true;
			}
			eUserToolTypes eTool = m_oMapWND.UserTool;
			return eTool==eUserToolTypes.None || m_oMapWND.DrawingEngine.IsTracking || eTool==eUserToolTypes.IdentifyByPoint;
		}
		/// <summary>
		/// Converts the map point to window pixels so the selector can search around it, and
		/// returns the selected candidate's map point. outpt is left untouched when false is
		/// returned.
		/// </summary>
		bool ISnapProvider.ToSnapPoint(tPoint3D pt, eSnapMethodTypes eSnapMethod, ref tPoint3D outpt)
		{
			if(m_oMapWND!=null && m_oMapWND.Workspace!=null)
			{
				Point itPoFrto = m_oMapWND.ToWndPoint(pt);
				// This uses the method passed in, not the
				// engine's SnapMethod.
				m_oSelector.ProcessSnapRegion(m_oMapWND, this, eSnapMethod, pt, itPoFrto.X, itPoFrto.Y);
				if(m_oSelector.SnapPoints!=null && m_oSelector.Selected != null)
				{
					outpt = m_oSelector.Selected.MapPoint;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Enabling stores 0, replacing a 1 left by a type-only inclusion, and disabling removes
		/// the key. Returns true in every case.
		/// </summary>
		private bool MyDoSnapeable(object keyObject, bool bEnable)
		{
			Hashtable oSnappers = GetSafeWorkspaceSnappers();
			if(bEnable)
			{
				if(oSnappers.ContainsKey(keyObject))
				{
					oSnappers[keyObject]=0;
				}
				else
				{
					oSnappers.Add(keyObject, 0);
				}
			}
			else
			{
				oSnappers.Remove(keyObject);
			}
			return true;
		}
		bool ISnapProvider.DoSnapeable(c3dFeatureFile oFeatureFile, bool bEnable)
		{
			// Refuses files that are not objects of the attached workspace.
			if(m_oMapWND==null || m_oMapWND.Workspace==null || m_oMapWND.Workspace.Objects.IndexOf(oFeatureFile)==-1)
			{
				return false;
			}
			return MyDoSnapeable(oFeatureFile, bEnable);
		}
		bool ISnapProvider.DoSnapeable(cMapFeature oFeature, bool bEnable)
		{
			// Refuses features that have no owning object in the workspace.
			if(m_oMapWND==null || m_oMapWND.Workspace==null || m_oMapWND.Workspace.Objects.GetObject(oFeature)==null)
			{
				return false;
			}
			return MyDoSnapeable(oFeature, bEnable);
		}
		bool ISnapProvider.DoSnapeable(eGeometryTypes eGeometryType, bool bEnable)
		{
			// Maps the geometry type to the feature type used as a whole-type key in the workspace
			// table.
			cMapFeature.eFeatureTypes eType = (cMapFeature.eFeatureTypes)(-9999);
			switch(eGeometryType)
			{
				case eGeometryTypes.Point:
					eType = cMapFeature.eFeatureTypes.Point;
					break;
				case eGeometryTypes.Line:
					eType = cMapFeature.eFeatureTypes.Line;
					break;
				case eGeometryTypes.Polygon:
					eType = cMapFeature.eFeatureTypes.Polygon;
					break;
			}
			return m_oMapWND!=null && m_oMapWND.Workspace!=null && MyDoSnapeable(eType, bEnable);
		}
		object[] ISnapProvider.GetCurrentSnapperEntities()
		{
			return GetCurrentSnapperEntities();
		}
		private void m_oSelector_OnSnappedElements(cElements oSnappedElements)
		{
			// A null or empty collection is cached as null, so GetCurrentSnappedElements returns
			// null rather than an empty array when nothing is snapped.
			m_pSnappedElements = (oSnappedElements!=null && oSnappedElements.Count>0)?(cElement[])oSnappedElements.ToArray(typeof(cElement)):null;
		}
		cElement[] ISnapProvider.GetCurrentSnappedElements()
		{
			return m_pSnappedElements;
		}
	#region Implementación ISnapProvider
		
		/// <summary>
		/// Flags this provider supports. Initialize uses them to decide which buttons are visible.
		/// </summary>
		public eSnapMethodTypes AvailableMethods()
		{
			return eSnapMethodTypes.FinalVertex | eSnapMethodTypes.MiddleVertex | eSnapMethodTypes.Centroid | eSnapMethodTypes.ClosestTo | eSnapMethodTypes.Intersection | eSnapMethodTypes.PerpendicularTo | eSnapMethodTypes.PerpendicularFrom | eSnapMethodTypes.LockedXY | eSnapMethodTypes.LockedZ | eSnapMethodTypes.LockedCoordZ | eSnapMethodTypes.LockedDistance | eSnapMethodTypes.LockedAngle | eSnapMethodTypes.DirectionFrom | eSnapMethodTypes.IgnoreFlags | eSnapMethodTypes.VirtualTracking;
		}
		
		#endregion
	}
}
