/*
 * Moves a marker or a 3D model along a route taken from a GIS source, and can make the map camera
 * follow it. PrepareRouteTracker opens the track file and fills the route list with the distinct
 * values of the track field. Choosing a route or starting the tracker builds the point array with
 * GetTrackPoints. A background thread then calls UpdateNextStepTracker every TrackTimeout
 * milliseconds and asks the map to redraw. The workspace callbacks OnCheckCameraState and
 * OnAfterRenderWorkspace read the shared m_oPosition and m_oDirection to place the camera and draw
 * the marker, and the settings are saved to and restored from XML attributes.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using LORVETEC.Data;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.Spline;
using LORVETEC.Graphics.GeomEngine.Topology;
using LORVETEC.Graphics.GeomEngine.Utilities.AviFileIO;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine.Extensions;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	public class cRouteTracker : IMapExtension
	{
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.ComboBox lstRoutes;
		private System.Windows.Forms.ToolBarButton tbExecute;
		private System.Windows.Forms.ToolBarButton tbConfigRoute;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.ToolBarButton tbStartPlay;
		private System.Windows.Forms.ToolBarButton tbStopPlay;
		private System.Windows.Forms.ToolBarButton tbPlayPlay;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Null until AttachWindow gets a window that has a workspace; DetachWindow clears it
		/// again, so nearly every method tests it before use.
		/// </summary>
		internal cMapWndCtrl	m_oMapWND;
		private IMapApplication	m_oApplication;
		/// <summary>
		/// Opened on demand by PrepareRouteTracker; the TrackSource setter sets it to null so the
		/// next prepare opens the new source.
		/// </summary>
		private cGisFile		m_oTrkFile;
		/// <summary>
		/// The polyline the marker walks. The UI thread replaces the whole array while the tracker
		/// thread reads it, and UpdateNextStepTracker works on a local copy of the reference.
		/// </summary>
		private tPoint3D[]		m_pTrkPoints;
		/// <summary>
		/// Index of the next vertex to reach; it wraps to 0 when it equals the point count.
		/// </summary>
		private int				m_iCurrentIndex;
		/// <summary>
		/// Written by UpdateNextStepTracker; read by the render and camera callbacks. m_oDirection
		/// is kept normalized, except that OnCheckCameraState zeroes its z in 2D.
		/// </summary>
		private tPoint3D		m_oPosition;
		private tPoint3D		m_oDirection;

		/// <summary>
		/// Optional model drawn in place of the default marker; its Name holds the path that
		/// PrepareRouteTracker opens.
		/// </summary>
		private c3dObjectFile	m_oObjectFile		= new c3dObjectFile();
		/// <summary>
		/// Distance moved per tick when StepFixed is set; otherwise each tick jumps one vertex.
		/// </summary>
		internal double			StepDistance		= 5.0f;
		internal bool			StepFixed;
		/// <summary>
		/// Resampling distance passed to cCurve.CreateCurve when SplineFixed is set.
		/// </summary>
		internal double			SplineDistance		= 1.0f;
		internal bool			SplineFixed;
		/// <summary>
		/// OnCheckCameraState puts the eye m_dCameraOffset units behind the position, along the
		/// direction after it is tilted by m_dCameraAngle degrees.
		/// </summary>
		internal double			m_dCameraOffset		= 100;
		internal double			m_dCameraAngle		= 45;
		/// <summary>
		/// Sleep in milliseconds between tracker steps.
		/// </summary>
		internal int			TrackTimeout		= 500;
		internal bool			m_bCameraNavigate;
		/// <summary>
		/// Source, field and value together pick the route: GetTrackPoints searches the source for
		/// field = value.
		/// </summary>
		private string			m_sTrkSource		= String.Empty ;
		private string			m_sTrkField			= String.Empty ;
		private string			m_sTrkValue			= String.Empty ;
		/// <summary>
		/// Non-null while a tracker thread exists; DoRouteTracker refuses to start a second one
		/// while it is set.
		/// </summary>
		private System.Threading.Thread m_oThTracker;

		private AviScreenRecoder m_oAviScreenRecoder	= new AviScreenRecoder();
		private AviScreenInfo	m_oAviScreenInfo	= new AviScreenInfo();

		/// <summary>
		/// Sets up the resource helper before the controls are built. The Text loaded by the
		/// designer is then replaced with the ExtName resource string.
		/// </summary>
		public cRouteTracker()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			InitializeComponent();
			this.Text = ResourceHelper.GetString("Application.ExtName");
		}

		protected override void Dispose( Boolean disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Código gerado pelo Designer
		/// <summary>
		/// Método necessário para suporte ao Designer - não modifique 
		/// o conteúdo desse método com o editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cRouteTracker));
			this.tlbToolBar = new System.Windows.Forms.ToolBar();
			this.tbConfigRoute = new System.Windows.Forms.ToolBarButton();
			this.tbExecute = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lstRoutes = new System.Windows.Forms.ComboBox();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbStartPlay = new System.Windows.Forms.ToolBarButton();
			this.tbStopPlay = new System.Windows.Forms.ToolBarButton();
			this.tbPlayPlay = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// tlbToolBar
			// 
			this.tlbToolBar.AccessibleDescription = resources.GetString("tlbToolBar.AccessibleDescription");
			this.tlbToolBar.AccessibleName = resources.GetString("tlbToolBar.AccessibleName");
			this.tlbToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tlbToolBar.Anchor")));
			this.tlbToolBar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("tlbToolBar.Appearance")));
			this.tlbToolBar.AutoSize = ((bool)(resources.GetObject("tlbToolBar.AutoSize")));
			this.tlbToolBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlbToolBar.BackgroundImage")));
			this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbConfigRoute,
																						   this.tbExecute,
																						   this.tbSeparator0,
																						   this.tbStartPlay,
																						   this.tbStopPlay,
																						   this.tbPlayPlay,
																						   this.tbSeparator1});
			this.tlbToolBar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("tlbToolBar.ButtonSize")));
			this.tlbToolBar.Divider = false;
			this.tlbToolBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tlbToolBar.Dock")));
			this.tlbToolBar.DropDownArrows = ((bool)(resources.GetObject("tlbToolBar.DropDownArrows")));
			this.tlbToolBar.Enabled = ((bool)(resources.GetObject("tlbToolBar.Enabled")));
			this.tlbToolBar.Font = ((System.Drawing.Font)(resources.GetObject("tlbToolBar.Font")));
			this.tlbToolBar.ImageList = this.oImageList;
			this.tlbToolBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tlbToolBar.ImeMode")));
			this.tlbToolBar.Location = ((System.Drawing.Point)(resources.GetObject("tlbToolBar.Location")));
			this.tlbToolBar.Name = "tlbToolBar";
			this.tlbToolBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tlbToolBar.RightToLeft")));
			this.tlbToolBar.ShowToolTips = ((bool)(resources.GetObject("tlbToolBar.ShowToolTips")));
			this.tlbToolBar.Size = ((System.Drawing.Size)(resources.GetObject("tlbToolBar.Size")));
			this.tlbToolBar.TabIndex = ((int)(resources.GetObject("tlbToolBar.TabIndex")));
			this.tlbToolBar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("tlbToolBar.TextAlign")));
			this.oToolTip.SetToolTip(this.tlbToolBar, resources.GetString("tlbToolBar.ToolTip"));
			this.tlbToolBar.Visible = ((bool)(resources.GetObject("tlbToolBar.Visible")));
			this.tlbToolBar.Wrappable = ((bool)(resources.GetObject("tlbToolBar.Wrappable")));
			this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
			// 
			// tbConfigRoute
			// 
			this.tbConfigRoute.Enabled = ((bool)(resources.GetObject("tbConfigRoute.Enabled")));
			this.tbConfigRoute.ImageIndex = ((int)(resources.GetObject("tbConfigRoute.ImageIndex")));
			this.tbConfigRoute.Tag = "tbConfigRoute";
			this.tbConfigRoute.Text = resources.GetString("tbConfigRoute.Text");
			this.tbConfigRoute.ToolTipText = resources.GetString("tbConfigRoute.ToolTipText");
			this.tbConfigRoute.Visible = ((bool)(resources.GetObject("tbConfigRoute.Visible")));
			// 
			// tbExecute
			// 
			this.tbExecute.Enabled = ((bool)(resources.GetObject("tbExecute.Enabled")));
			this.tbExecute.ImageIndex = ((int)(resources.GetObject("tbExecute.ImageIndex")));
			this.tbExecute.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbExecute.Tag = "tbExecute";
			this.tbExecute.Text = resources.GetString("tbExecute.Text");
			this.tbExecute.ToolTipText = resources.GetString("tbExecute.ToolTipText");
			this.tbExecute.Visible = ((bool)(resources.GetObject("tbExecute.Visible")));
			// 
			// tbSeparator0
			// 
			this.tbSeparator0.Enabled = ((bool)(resources.GetObject("tbSeparator0.Enabled")));
			this.tbSeparator0.ImageIndex = ((int)(resources.GetObject("tbSeparator0.ImageIndex")));
			this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator0.Text = resources.GetString("tbSeparator0.Text");
			this.tbSeparator0.ToolTipText = resources.GetString("tbSeparator0.ToolTipText");
			this.tbSeparator0.Visible = ((bool)(resources.GetObject("tbSeparator0.Visible")));
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("oImageList.ImageSize")));
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// lblCaption0
			// 
			this.lblCaption0.AccessibleDescription = resources.GetString("lblCaption0.AccessibleDescription");
			this.lblCaption0.AccessibleName = resources.GetString("lblCaption0.AccessibleName");
			this.lblCaption0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption0.Anchor")));
			this.lblCaption0.AutoSize = ((bool)(resources.GetObject("lblCaption0.AutoSize")));
			this.lblCaption0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption0.Dock")));
			this.lblCaption0.Enabled = ((bool)(resources.GetObject("lblCaption0.Enabled")));
			this.lblCaption0.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption0.Font")));
			this.lblCaption0.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption0.Image")));
			this.lblCaption0.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption0.ImageAlign")));
			this.lblCaption0.ImageIndex = ((int)(resources.GetObject("lblCaption0.ImageIndex")));
			this.lblCaption0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption0.ImeMode")));
			this.lblCaption0.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption0.Location")));
			this.lblCaption0.Name = "lblCaption0";
			this.lblCaption0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption0.RightToLeft")));
			this.lblCaption0.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption0.Size")));
			this.lblCaption0.TabIndex = ((int)(resources.GetObject("lblCaption0.TabIndex")));
			this.lblCaption0.Text = resources.GetString("lblCaption0.Text");
			this.lblCaption0.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption0.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption0, resources.GetString("lblCaption0.ToolTip"));
			this.lblCaption0.Visible = ((bool)(resources.GetObject("lblCaption0.Visible")));
			// 
			// lstRoutes
			// 
			this.lstRoutes.AccessibleDescription = resources.GetString("lstRoutes.AccessibleDescription");
			this.lstRoutes.AccessibleName = resources.GetString("lstRoutes.AccessibleName");
			this.lstRoutes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstRoutes.Anchor")));
			this.lstRoutes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstRoutes.BackgroundImage")));
			this.lstRoutes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstRoutes.Dock")));
			this.lstRoutes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstRoutes.Enabled = ((bool)(resources.GetObject("lstRoutes.Enabled")));
			this.lstRoutes.Font = ((System.Drawing.Font)(resources.GetObject("lstRoutes.Font")));
			this.lstRoutes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstRoutes.ImeMode")));
			this.lstRoutes.IntegralHeight = ((bool)(resources.GetObject("lstRoutes.IntegralHeight")));
			this.lstRoutes.ItemHeight = ((int)(resources.GetObject("lstRoutes.ItemHeight")));
			this.lstRoutes.Location = ((System.Drawing.Point)(resources.GetObject("lstRoutes.Location")));
			this.lstRoutes.MaxDropDownItems = ((int)(resources.GetObject("lstRoutes.MaxDropDownItems")));
			this.lstRoutes.MaxLength = ((int)(resources.GetObject("lstRoutes.MaxLength")));
			this.lstRoutes.Name = "lstRoutes";
			this.lstRoutes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstRoutes.RightToLeft")));
			this.lstRoutes.Size = ((System.Drawing.Size)(resources.GetObject("lstRoutes.Size")));
			this.lstRoutes.Sorted = true;
			this.lstRoutes.TabIndex = ((int)(resources.GetObject("lstRoutes.TabIndex")));
			this.lstRoutes.Text = resources.GetString("lstRoutes.Text");
			this.oToolTip.SetToolTip(this.lstRoutes, resources.GetString("lstRoutes.ToolTip"));
			this.lstRoutes.Visible = ((bool)(resources.GetObject("lstRoutes.Visible")));
			this.lstRoutes.SelectedIndexChanged += new System.EventHandler(this.lstRoutes_SelectedIndexChanged);
			// 
			// tbSeparator1
			// 
			this.tbSeparator1.Enabled = ((bool)(resources.GetObject("tbSeparator1.Enabled")));
			this.tbSeparator1.ImageIndex = ((int)(resources.GetObject("tbSeparator1.ImageIndex")));
			this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator1.Text = resources.GetString("tbSeparator1.Text");
			this.tbSeparator1.ToolTipText = resources.GetString("tbSeparator1.ToolTipText");
			this.tbSeparator1.Visible = ((bool)(resources.GetObject("tbSeparator1.Visible")));
			// 
			// tbStartPlay
			// 
			this.tbStartPlay.Enabled = ((bool)(resources.GetObject("tbStartPlay.Enabled")));
			this.tbStartPlay.ImageIndex = ((int)(resources.GetObject("tbStartPlay.ImageIndex")));
			this.tbStartPlay.Tag = "tbStartPlay";
			this.tbStartPlay.Text = resources.GetString("tbStartPlay.Text");
			this.tbStartPlay.ToolTipText = resources.GetString("tbStartPlay.ToolTipText");
			this.tbStartPlay.Visible = ((bool)(resources.GetObject("tbStartPlay.Visible")));
			// 
			// tbStopPlay
			// 
			this.tbStopPlay.Enabled = ((bool)(resources.GetObject("tbStopPlay.Enabled")));
			this.tbStopPlay.ImageIndex = ((int)(resources.GetObject("tbStopPlay.ImageIndex")));
			this.tbStopPlay.Tag = "tbStopPlay";
			this.tbStopPlay.Text = resources.GetString("tbStopPlay.Text");
			this.tbStopPlay.ToolTipText = resources.GetString("tbStopPlay.ToolTipText");
			this.tbStopPlay.Visible = ((bool)(resources.GetObject("tbStopPlay.Visible")));
			// 
			// tbPlayPlay
			// 
			this.tbPlayPlay.Enabled = ((bool)(resources.GetObject("tbPlayPlay.Enabled")));
			this.tbPlayPlay.ImageIndex = ((int)(resources.GetObject("tbPlayPlay.ImageIndex")));
			this.tbPlayPlay.Tag = "tbPlayPlay";
			this.tbPlayPlay.Text = resources.GetString("tbPlayPlay.Text");
			this.tbPlayPlay.ToolTipText = resources.GetString("tbPlayPlay.ToolTipText");
			this.tbPlayPlay.Visible = ((bool)(resources.GetObject("tbPlayPlay.Visible")));
			// 
			// cRouteTracker
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ContainsToolbar = true;
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.lstRoutes);
			this.Controls.Add(this.tlbToolBar);
			this.DockableAreas = (LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom | LORVETEC.Controls.WinFormsUI.DockAreas.Float);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cRouteTracker";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.DockStateChanged += new System.EventHandler(this.OnDockStateChanged);
			this.ResumeLayout(false);
		}
		#endregion

		#region Form Events
		/// <summary>
		/// The toolbar divider is shown only while the window is docked as a top or bottom bar.
		/// </summary>
		private void OnDockStateChanged(object sender, System.EventArgs e)
		{
			tlbToolBar.Divider = (DockHelper.IsDockTopBar(this.DockState) || DockHelper.IsDockBottomBar(this.DockState)) ;
		}

		private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Clicks are ignored in the designer and before a map window is attached.
			if (this.DesignMode || m_oMapWND == null)
				return;

			// The toggle's Pushed state is passed on as the start or stop request.
			if (e.Button.Equals(tbExecute))
				DoRouteTracker(tbExecute.Pushed);

			else if(e.Button.Equals(tbConfigRoute))
				ConfigRouteTracker();

			else if(e.Button.Equals(tbStartPlay))
			{
				// While recording, only Stop stays enabled; DoEvents lets the toolbar repaint
				// before recording starts.
				this.tbStopPlay.Enabled = true;
				this.tbStartPlay.Enabled = 
				this.tbPlayPlay.Enabled = false;
				Application.DoEvents();

				m_oAviScreenRecoder.StartPlay(m_oAviScreenInfo);
			}
			else if(e.Button.Equals(tbStopPlay))
			{
				this.tbStopPlay.Enabled = false;
				this.Cursor = System.Windows.Forms.Cursors.AppStarting;
				Application.DoEvents();

				// OnFinalizedAVI puts the buttons and cursor back once the recorder has finished;
				// until then the cursor stays AppStarting.
				m_oAviScreenRecoder.StopPlay(new EventHandler(OnFinalizedAVI));
			}
			else if(e.Button.Equals(tbPlayPlay))
			{
				AviScreenRecoder.PlayPlay(m_oAviScreenInfo.SourceName);
				Application.DoEvents();
			}
		}
		#endregion

		#region Control Form Events
		/// <summary>
		/// The chosen text is always stored. If the tracker is running, the route is rebuilt and
		/// restarted from its first vertex; otherwise the points are built on the next start.
		/// </summary>
		private void lstRoutes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_sTrkValue = lstRoutes.Text;
			if (m_oMapWND != null && tbExecute.Enabled && tbExecute.Pushed)
			{
				m_iCurrentIndex = 0;
				m_pTrkPoints = GetTrackPoints(m_sTrkValue);
				MapInvalidate(false);
			}
		}
		#endregion


		#region Properties
		/// <summary>
		/// Case-only changes are ignored. A real change drops the open file, the points and the
		/// route list, so PrepareRouteTracker reloads all of them.
		/// </summary>
		internal string TrackSource
		{
			set
			{
				if (String.Compare(m_sTrkSource, value, true) == 0)
					return;
 
				m_sTrkSource	= value;
				m_oTrkFile		= null;
				m_pTrkPoints	= null;
				m_iCurrentIndex	= 0;
				lstRoutes.Items.Clear();
			}
			get
			{
				return m_sTrkSource;
			}
		}

		/// <summary>
		/// Only stores the field name. The route list is filled from it only when that list is
		/// empty.
		/// </summary>
		internal string TrackField
		{
			set
			{
				if (String.Compare(m_sTrkField, value, true) == 0)
					return;
 
				m_sTrkField = value;
			}
			get
			{
				return m_sTrkField;
			}
		}

		/// <summary>
		/// Also selects the first list item that matches case-insensitively, which raises
		/// lstRoutes_SelectedIndexChanged; with no match the selection stays as it was.
		/// </summary>
		internal string TrackValue
		{
			set
			{
				if (String.Compare(m_sTrkValue, value, true) == 0)
					return;
 
				m_sTrkValue = value;
				for (int i = 0, size = lstRoutes.Items.Count; i < size; i++)
				{
					if (String.Compare(lstRoutes.Items[i].ToString(), m_sTrkValue, true) == 0)
					{
						lstRoutes.SelectedIndex = i;
						break;
					}
				}
			}
			get
			{
				return m_sTrkValue;
			}
		}
		#endregion

		#region Methods
		public void DoRouteTracker(bool bExecute)
		{
			// Pushed is forced to false while the button is disabled, so a disabled tracker always
			// takes the stop branch.
			tbExecute.Pushed = (bExecute && tbExecute.Enabled);
			if (tbExecute.Pushed)
			{
				System.Windows.Forms.Cursor oCursor = Cursor.Current;
				Cursor.Current			= Cursors.AppStarting;

				// If a tracker thread already exists, the start request returns without rebuilding
				// the points.
				if (m_oThTracker != null)
					return ;

				m_iCurrentIndex		= 0;
				// The points are built before the thread starts, so its first tick already has a
				// route.
				m_pTrkPoints		= GetTrackPoints(m_sTrkValue);
				m_oThTracker		= new Thread(new ThreadStart(TrackerTHREAD));
				m_oThTracker.Priority		= System.Threading.ThreadPriority.BelowNormal;	//preceding Lowest Other
				m_oThTracker.IsBackground	= true;				//Execute in background
				m_oThTracker.Name			= "TrackRouter";
				m_oThTracker.Start();

				Cursor.Current = oCursor;

				if (m_oApplication != null && MapDefined())
					m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Application.Initiating");
			}

			else if (m_oThTracker != null)
			{
				// Points are cleared before Abort so the render and camera callbacks stop drawing
				// at once; any exception from Abort is swallowed.
				m_iCurrentIndex	= 0;
				m_pTrkPoints	= null;
				try
				{
					m_oThTracker.Abort();
				}
				catch {}
				m_oThTracker	= null;
				MapInvalidate(false);

				if (m_oApplication != null && MapDefined())
					m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Application.Terminating");
			}
		}

		/// <summary>
		/// Loops until aborted, skipping a step while the drawing engine reports IsTracking. Any
		/// exception other than an abort breaks the loop and clears m_oThTracker, so a later start
		/// can make a new thread. An abort is raised again by the runtime at the end of the catch,
		/// so in that case DoRouteTracker clears the field itself.
		/// </summary>
		private void TrackerTHREAD()
		{
			try
			{
				while (true)
				{
					if (m_oMapWND != null && !(m_oMapWND.DrawingEngine.IsTracking) && UpdateNextStepTracker()) 
						MapInvalidate(false);

					System.Threading.Thread.Sleep(TrackTimeout);
				}
			}
			catch
			{
			}
			m_oThTracker = null;
		}
		public void ConfigRouteTracker()
		{
			System.Windows.Forms.Cursor oCursor	= Cursor.Current;
			Cursor.Current	= Cursors.AppStarting;

			// The AVI recorder page is left out while a recording is in progress.
			IPropertyPage[] pages =  m_oAviScreenRecoder.SavingAVI ? 
				new IPropertyPage[] { new cRouteTrakerPage(this), new c3dObjectFilePage(m_oObjectFile), new cCameraTrakerPage(this)} :
				new IPropertyPage[] { new cRouteTrakerPage(this), new c3dObjectFilePage(m_oObjectFile), new cCameraTrakerPage(this), new cAviRecoderPage(m_oAviScreenInfo) } ;


			DialogResult	eDlgRes;
			// The tracker is prepared again and the map redrawn when ShowDialog returns true or
			// the result is OK.
			if (cPropertySheet.ShowDialog(pages, ResourceHelper.GetString("Application.PromptConfiguration"), out eDlgRes) || eDlgRes == DialogResult.OK)
			{
				PrepareRouteTracker();
				MapInvalidate(false);
			}
			Cursor.Current	= oCursor;
		}

		/// <summary>
		/// Returns false and changes nothing when no map is defined. Otherwise it updates the AVI
		/// buttons, opens the track file if needed, fills the route list and opens the 3D model,
		/// then returns whether a track file is available.
		/// </summary>
		private bool PrepareRouteTracker()
		{
			if (!MapDefined())
				return false;

			System.Windows.Forms.Cursor oCursor		= Cursor.Current;
			Cursor.Current	= Cursors.AppStarting;

			// Start needs an output file name and no recording in progress; Play also needs that
			// file to exist.
			if (m_oAviScreenInfo.SourceName != null && m_oAviScreenInfo.SourceName.Length > 0)
			{
				tbStartPlay.Enabled		= !m_oAviScreenRecoder.SavingAVI;
				tbPlayPlay.Enabled		= !m_oAviScreenRecoder.SavingAVI && System.IO.File.Exists(m_oAviScreenInfo.SourceName);
			}
			else
				tbStartPlay.Enabled = tbPlayPlay.Enabled = false;


			if (m_oTrkFile == null)
			{
				try
				{
					c3dObject	oObj3d	= null;
					lstRoutes.Items.Clear();	//empty items;

					// A source that is not a workspace object is opened as a file path. A source
					// that is a c3dFeatureFile is reopened from its GIS file's SourceName and
					// RelGeoDBInfo.
					if ((oObj3d = m_oMapWND.Workspace.Objects.GetObject(m_sTrkSource)) == null)
					{
						m_oTrkFile = new cGisFile();
						m_oTrkFile.Open(m_sTrkSource, true, true);
					}
					else if (oObj3d is c3dFeatureFile)	//can be a Layer, model or file
					{
						cGisFile	oBaseGis		= ((c3dFeatureFile)oObj3d).GetGisFile();

						m_oTrkFile = new cGisFile();
						m_oTrkFile.Open(oBaseGis.SourceName, oBaseGis.RelGeoDBInfo, true, true);
					}

					// Point transforms from the track file are sent to the workspace's
					// ApplyTransform.
					m_oTrkFile.OnApplyTransform	+= new tPoint3D.ApplyTransformEventHandler(m_oMapWND.Workspace.ApplyTransform);
				}
				catch (Exception	e)
				{
					// On failure the message is shown and the file stays null, so the list stays
					// empty and Execute is disabled below.
					MessageBox.Show(e.Message, ResourceHelper.GetString("PackageName"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_oTrkFile	= null;
				}
			}

			// The list is filled only while it is empty, so repeated prepares keep the current
			// selection. When no item matches m_sTrkValue, the first item is selected.
			if (m_oTrkFile != null && lstRoutes.Items.Count <= 0 && m_sTrkField.Length > 0)
			{
				ArrayList oDistVals	= m_oTrkFile.Recordset.GetDistinctFieldValues(m_sTrkField);
				for (int i = 0, size = oDistVals != null ? oDistVals.Count : 0; i < size; i++)
					lstRoutes.Items.Add(oDistVals[i].ToString());

				for (int i = 0, size = lstRoutes.Items.Count; i < size; i++)
				{
					if (String.Compare(lstRoutes.Items[i].ToString(), m_sTrkValue, true) == 0)
					{
						lstRoutes.SelectedIndex = i;
						break;
					}
				}
				
				if(lstRoutes.SelectedIndex == -1 && lstRoutes.Items.Count > 0)
					lstRoutes.SelectedIndex = 0;
			}

			// The list and Execute are enabled only when routes exist, and a running tracker is
			// stopped when none do.
			lstRoutes.Enabled	= 
			tbExecute.Enabled	= (lstRoutes.Items.Count > 0);
			if (!tbExecute.Enabled && tbExecute.Pushed)
				DoRouteTracker(false);

			//check 3d object
			if (m_oTrkFile != null)
			{
				// The model is closed when its Name no longer matches the file it has open. It is
				// then reopened from Name, but only if that file exists.
				if (m_oObjectFile.IsOpen() && (String.Compare(m_oObjectFile.Name, m_oObjectFile.SourceName, true) != 0))
					m_oObjectFile.Close();

				if (!m_oObjectFile.IsOpen() && System.IO.File.Exists(m_oObjectFile.Name))
					m_oObjectFile.Open(m_oObjectFile.Name, true);
			}

			Cursor.Current	= oCursor;
			return (m_oTrkFile != null);
		}

		private bool UpdateNextStepTracker()
		{
			// Local copy, so an array swapped in by the UI thread cannot change under this step.
			tPoint3D[] pPoints	= m_pTrkPoints;
			if (pPoints == null)
				return false;

			// A one-point route parks the marker on that point, facing +X.
			if (pPoints.GetLength(0) < 2)//empty or has no way
			{
				m_oPosition		= pPoints[m_iCurrentIndex = 0];
				m_oDirection	= tPoint3D.AxisX;
				return true;
			}

			int iNumber	= pPoints.GetLength(0);
			if (m_iCurrentIndex == iNumber)
				m_iCurrentIndex	= 0;

			tPoint3D	o1stPoint, o2ndPoint;
			double	dDistToTravel, dDistLen;


			// Fixed step. Example: points (0,0),(3,0),(3,10), index 0, StepDistance 5. The walk
			// starts at p0 with index 1; segment length 3 < 5 leaves 2, index 2; segment length 10
			// is not < 2, so direction is (0,1) and position is (3,2). On the next tick index 2 is
			// not 0, so the walk starts at (3,2) and gives (3,7).
			if (StepFixed && StepDistance > 0)
			{
				o1stPoint = m_iCurrentIndex != 0 ? m_oPosition : pPoints[m_iCurrentIndex++] ;
				o2ndPoint	= pPoints[m_iCurrentIndex];

				for(dDistToTravel = StepDistance, dDistLen = tPoint3D.Length(o1stPoint, o2ndPoint);
					dDistToTravel > dDistLen;
					dDistLen = tPoint3D.Length(o1stPoint, o2ndPoint))
				{
					dDistToTravel	-= dDistLen;

					// Running past the last vertex stops the walk; the next call wraps the index
					// to 0.
					if (++m_iCurrentIndex == iNumber)
						break;

					o1stPoint	= o2ndPoint;
					o2ndPoint	= pPoints[m_iCurrentIndex];
				}

				m_oDirection	= o2ndPoint - o1stPoint;
				m_oDirection.Normalize();

				m_oPosition.x	= o1stPoint.x + dDistToTravel * m_oDirection.x;
				m_oPosition.y	= o1stPoint.y + dDistToTravel * m_oDirection.y;
				m_oPosition.z	= o1stPoint.z + dDistToTravel * m_oDirection.z;
			}
			else//classical
			{
				m_oPosition		= pPoints[m_iCurrentIndex++];
				m_oDirection	= m_iCurrentIndex != iNumber ? (pPoints[m_iCurrentIndex] - m_oPosition) : m_oPosition - pPoints[m_iCurrentIndex - 2] ;
				m_oDirection.Normalize();
			}

			return true;
		}

		/// <summary>
		/// Builds the filter "field = value", putting double quotes around the value when the field
		/// is a string type, for example ROUTE = "A1". Returns null when the file is closed, the
		/// field is unknown or the search throws.
		/// </summary>
		private tPoint3D[] GetTrackPoints(string sTrackValue)
		{
			if (m_oTrkFile != null && m_oTrkFile.IsOpen())
			{
				cFieldDef	oFieldDef	= m_oTrkFile.Recordset.GetTableDef()[m_sTrkField];
				if (oFieldDef == null)
					return null;

				string		sTrackValEx	= oFieldDef.IsStringType() ? "\"" + sTrackValue + "\"" : sTrackValue ;

				try
				{
					return GetTrackPoints(m_oTrkFile.Search(m_sTrkField + " = " + sTrackValEx));
				}
				catch
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Keeps only the line elements, joins them through cEdgeNetwork into one tPoint3D array,
		/// and optionally resamples it with cCurve.CreateCurve. Points are then given terrain
		/// heights and the result is flashed on the map.
		/// </summary>
		private tPoint3D[] GetTrackPoints(cElements oElements)
		{
			tPoint3D[]	pPoints	= null;

			if (oElements != null)
				oElements = oElements.GetElements(eGeometryTypes.Line);

			if (oElements == null || oElements.Count < 1)
				return null;

			cEdgeNetwork oNetWork		= new cEdgeNetwork(oElements);
			//translate in m_pTrkPoints for best performance
			tPoint4D[]	pPoints4	= oNetWork.ToPoints();
			pPoints		= cEdgeNetwork.ToPointZ(pPoints4);
				
			if (SplineFixed && SplineDistance > 0)
				pPoints = cCurve.CreateCurve(pPoints, SplineDistance);

			if(MapDefined())
			{
				if(m_oMapWND.Workspace.HasTerrain3D())
				{
					c3dTerrain		oTerrain	= m_oMapWND.Workspace.LastTerrain;
					for (int i = 0, iNumber = pPoints.GetLength(0); i < iNumber; i++)
					{
						// Only points whose z is exactly 0 take their height from the terrain;
						// points that already have a height keep it.
						if(pPoints[i].z != 0)
							continue;

						oTerrain.SearchMdtZ(pPoints[i].x, pPoints[i].y, out pPoints[i].z);
					}
				}
			}

			if (pPoints != null && pPoints.GetLength(0) > 0 && MapDefined() )	//MutliGeometry
			{
				// The result is wrapped in a temporary line element so FlashElement can show the
				// route.
				cElement	oElem	= new cElement();
				oElem.Type			= eGeometryTypes.Line;
				oElem.Geometry.NumPoints	= pPoints.GetLength(0);
				oElem.Geometry.pPoints		= pPoints;
	
				//area of detail for display
				m_oMapWND.FlashElement(oElem, 2);
			}
			return pPoints;
		}

		/// <summary>
		/// With false the workspace is told NeedInvalidate; with true the window is repainted
		/// directly. DoEvents then pumps pending messages.
		/// </summary>
		private void MapInvalidate(bool bShowProgressMessage)
		{
			if (m_oMapWND == null || m_oMapWND.Workspace == null)
				return ;

			if (bShowProgressMessage)
				m_oMapWND.Invalidate(true);
			
			else 
				m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);

			Application.DoEvents();
		}

		/// <summary>
		/// Also false while m_oMapWND.DrawingEngine.IsTracking is set, so callers skip their work
		/// during that state.
		/// </summary>
		private bool MapDefined()
		{
			return (m_oMapWND != null && m_oMapWND.Workspace != null && !m_oMapWND.DrawingEngine.IsTracking);
		}
		#endregion

		#region Load and Save Settings
		// Overridable methods for extension to save/restore settings
		public override void WriteAttributeString(System.Xml.XmlTextWriter oXwriter)
		{
			// These attribute names must match the ones ParseAttributeString reads; numbers are
			// written with ToString.
			oXwriter.WriteAttributeString("TrackSource",		m_sTrkSource.ToString());
			oXwriter.WriteAttributeString("TrackField",			m_sTrkField.ToString());
			oXwriter.WriteAttributeString("TrackValue",			m_sTrkValue.ToString());
			oXwriter.WriteAttributeString("TrackTimeout",		TrackTimeout.ToString());

			oXwriter.WriteAttributeString("IconSource",			m_oObjectFile.Name.ToString());
			oXwriter.WriteAttributeString("PositionX",			m_oObjectFile.Position.x.ToString());
			oXwriter.WriteAttributeString("PositionY",			m_oObjectFile.Position.y.ToString());
			oXwriter.WriteAttributeString("PositionZ",			m_oObjectFile.Position.z.ToString());
			oXwriter.WriteAttributeString("RotationX",			m_oObjectFile.Rotation.x.ToString());
			oXwriter.WriteAttributeString("RotationY",			m_oObjectFile.Rotation.y.ToString());
			oXwriter.WriteAttributeString("RotationZ",			m_oObjectFile.Rotation.z.ToString());
			oXwriter.WriteAttributeString("ScaleX",				m_oObjectFile.Scale.x.ToString());
			oXwriter.WriteAttributeString("ScaleY",				m_oObjectFile.Scale.y.ToString());
			oXwriter.WriteAttributeString("ScaleZ",				m_oObjectFile.Scale.z.ToString());
			oXwriter.WriteAttributeString("ForceDoubleSided",	m_oObjectFile.ForceDoubleSided.ToString());
			oXwriter.WriteAttributeString("ForceRepeatTexture",	m_oObjectFile.ForceRepeatTexture.ToString());

			oXwriter.WriteAttributeString("Navigate",			m_bCameraNavigate.ToString());
			oXwriter.WriteAttributeString("CameraOffset",		m_dCameraOffset.ToString());
			oXwriter.WriteAttributeString("CameraAngle",		m_dCameraAngle.ToString());

			oXwriter.WriteAttributeString("StepFixed",			StepFixed.ToString());
			oXwriter.WriteAttributeString("StepDistance",		StepDistance.ToString());
			oXwriter.WriteAttributeString("SplineFixed",		SplineFixed.ToString());
			oXwriter.WriteAttributeString("SplineDistance",		SplineDistance.ToString());

			oXwriter.WriteAttributeString("AviSourceName",		m_oAviScreenInfo.SourceName);
			oXwriter.WriteAttributeString("AviFPS",			m_oAviScreenInfo.FrameRate.ToString());
			oXwriter.WriteAttributeString("AviFromMainForm",	m_oAviScreenInfo.ExtractFromMainForm.ToString());

			base.WriteAttributeString(oXwriter);
		}
	
		public override void ParseAttributeString(System.Xml.XPath.XPathNavigator oXreader)
		{
			// Going through the properties makes a new TrackSource clear the route list. In that
			// case TrackValue finds no item yet, and the match happens later in
			// PrepareRouteTracker.
			TrackSource			= Convert.ToString	(oXreader.GetAttribute("TrackSource",		String.Empty));
			TrackField			= Convert.ToString	(oXreader.GetAttribute("TrackField",		String.Empty));
			TrackValue			= Convert.ToString	(oXreader.GetAttribute("TrackValue",		String.Empty));
			TrackTimeout		= Convert.ToInt32	(oXreader.GetAttribute("TrackTimeout",		String.Empty));

			tPoint3D	oPos	= new tPoint3D();	//warning different coord system
			tPoint3D	oRot	= new tPoint3D();
			tPoint3D	oScl	= new tPoint3D();
			m_oObjectFile.Name	= Convert.ToString(oXreader.GetAttribute("IconSource",		String.Empty));
			oPos.x				= ClassHelper.ToDouble(oXreader.GetAttribute("PositionX",		String.Empty));
			oPos.y				= ClassHelper.ToDouble(oXreader.GetAttribute("PositionY",		String.Empty));
			oPos.z				= ClassHelper.ToDouble(oXreader.GetAttribute("PositionZ",		String.Empty));
			oRot.x				= ClassHelper.ToDouble(oXreader.GetAttribute("RotationX",		String.Empty));
			oRot.y				= ClassHelper.ToDouble(oXreader.GetAttribute("RotationY",		String.Empty));
			oRot.z				= ClassHelper.ToDouble(oXreader.GetAttribute("RotationZ",		String.Empty));
			oScl.x				= ClassHelper.ToDouble(oXreader.GetAttribute("ScaleX",			String.Empty));
			oScl.y				= ClassHelper.ToDouble(oXreader.GetAttribute("ScaleY",			String.Empty));
			oScl.z				= ClassHelper.ToDouble(oXreader.GetAttribute("ScaleZ",			String.Empty));
			m_oObjectFile.Position = oPos;
			m_oObjectFile.Rotation = oRot;
			m_oObjectFile.Scale = oScl;
			m_oObjectFile.ForceDoubleSided = Convert.ToBoolean(oXreader.GetAttribute("ForceDoubleSided",	String.Empty));
			m_oObjectFile.ForceRepeatTexture	= Convert.ToBoolean(oXreader.GetAttribute("ForceRepeatTexture",	String.Empty));

			m_bCameraNavigate	= Convert.ToBoolean(oXreader.GetAttribute("Navigate",					String.Empty));
			m_dCameraOffset		= ClassHelper.ToDouble	(oXreader.GetAttribute("CameraOffset",				String.Empty));
			m_dCameraAngle		= ClassHelper.ToDouble	(oXreader.GetAttribute("CameraAngle",					String.Empty));

			StepFixed			= Convert.ToBoolean(oXreader.GetAttribute("StepFixed",						String.Empty));
			StepDistance		= Convert.ToDouble	(oXreader.GetAttribute("StepDistance",				String.Empty));	
			SplineFixed			= Convert.ToBoolean(oXreader.GetAttribute("SplineFixed",					String.Empty));
			SplineDistance		= Convert.ToDouble	(oXreader.GetAttribute("SplineDistance",				String.Empty));

			m_oAviScreenInfo.SourceName			= oXreader.GetAttribute("AviSourceName",					String.Empty);
			// An empty AVI attribute leaves the current FrameRate or ExtractFromMainForm value in
			// place.
			string sOut	= oXreader.GetAttribute("AviFPS",				String.Empty);
			if (sOut.Length > 0)
				m_oAviScreenInfo.FrameRate			= Convert.ToInt32	(sOut);
			sOut	= oXreader.GetAttribute("AviFromMainForm",			String.Empty);
			if (sOut.Length > 0)
				m_oAviScreenInfo.ExtractFromMainForm= Convert.ToBoolean(sOut);	//let default as application dependent


			base.ParseAttributeString(oXreader);
		}
		#endregion

		#region IMapEngine members
		public override bool Initialize(IMapApplication oApplication)
		{
			// Kept for the status panel messages.
			m_oApplication = oApplication;
			return base.Initialize(oApplication);
		}

		public override void Terminate()
		{
			// Stops the thread and closes the model before the application reference is dropped.
			DoRouteTracker(false);

			if(m_oObjectFile != null && m_oObjectFile.IsOpen())
				m_oObjectFile.Close();

			m_oApplication = null;
			base.Terminate();
		}
		#endregion

		#region IMapExtension members
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Cleared first, so a null window or one without a workspace leaves the extension
			// detached.
			m_oMapWND	= null;
			if (oMapWnd == null || oMapWnd.Workspace == null)
				return;
			
			m_oMapWND	= oMapWnd;
			m_oMapWND.Workspace.OnAfterRenderWorkspace	+= new c3dWorkspace.AfterRenderWorkspace (OnAfterRenderWorkspace );
			m_oMapWND.Workspace.OnNotifiedState			+= new c3dWorkspace.NotifyStateEventHandler	(OnNotifiedState);
			m_oMapWND.Workspace.OnCheckCameraState		+= new c3dWorkspace.CheckCameraState	(OnCheckCameraState);

			// The tracker is prepared again only when Execute is already enabled.
			if(tbExecute.Enabled)
				PrepareRouteTracker();

			base.AttachWindow(oMapWnd);
		}
					
		public override void DetachWindow()
		{
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				// Removing new delegates for the same methods works because delegates compare
				// equal by target and method.
				m_oMapWND.Workspace.OnAfterRenderWorkspace	-= new c3dWorkspace.AfterRenderWorkspace	(OnAfterRenderWorkspace);
				m_oMapWND.Workspace.OnNotifiedState			-= new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
				m_oMapWND.Workspace.OnCheckCameraState		-= new c3dWorkspace.CheckCameraState		(OnCheckCameraState);
				m_oMapWND = null;
			}

			base.DetachWindow();
		}

		public override String GetDescription()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}
	
		public override String GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		public override String GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}
		#endregion

		#region Event Invokers
		/// <summary>
		/// Runs only while the tracker is active, has points and navigation is on. The axis is
		/// direction × Z, or direction × the camera's up vector when the direction is within
		/// tolerance of Z. Example: direction (1,0,0), angle 45, offset 100: the rotated direction
		/// has x about 0.707, so the eye sits about 70.7 units back along x. Its z part is also
		/// about 70.7 in size, with the sign set by cMatrix44.Rotate.
		/// </summary>
		private void OnCheckCameraState(c3dCamera oCamera)
		{
			if (!tbExecute.Enabled || !tbExecute.Pushed || !MapDefined() || m_pTrkPoints == null || m_pTrkPoints.GetLength(0) == 0 || !m_bCameraNavigate)
				return ;

			if (oCamera.Forced2D)
				m_oDirection.z	= 0;

				//m_oPosition is eye in camera coordinate system
			tPoint3D		oAxi	= ( Math.Abs(tPoint3D.GetAngle(m_oDirection, tPoint3D.AxisZ)) >= tPoint3D.CNS_MIN_TOLERANCE ? m_oDirection ^ tPoint3D.AxisZ : m_oDirection ^ oCamera.GetUpVector() );
			oAxi.Normalize();
			//dynamic up according our global ^^
			cMatrix44		oMatrix	= new cMatrix44();
			// In forced 2D the tilt is a fixed 90 degrees and the up vector is +Y.
			oMatrix.Rotate(Math2.ToRadians(oCamera.Forced2D ? 90.0f : m_dCameraAngle), oAxi);
			tPoint3D		oDir2	= oMatrix.Transform(m_oDirection);
			tPoint3D		oEye	= m_oPosition - oDir2.ToLength(m_dCameraOffset);

			oCamera.SetEyePos(oEye);
			oCamera.SetLookAtPos(oEye + oDir2.ToLength(10000.0f));
			oCamera.SetUpVector(oCamera.Forced2D ? tPoint3D.AxisY : tPoint3D.AxisZ);

			if (m_oApplication != null)
				m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Application.Navigating");
		}

		private void OnAfterRenderWorkspace(c3dCamera oCamera)
		{
			// Draws only under the same conditions as the camera callback.
			if (!tbExecute.Enabled || !tbExecute.Pushed || !MapDefined() || m_pTrkPoints == null || m_pTrkPoints.GetLength(0) == 0)
				return;

			c3dWorkspace	oWorkSpc	= m_oMapWND.Workspace;
			if (m_oObjectFile != null && m_oObjectFile.IsOpen())
			{
				// The model's Position is an offset added to the track position. In 2D the model
				// keeps its own z, and the direction adds degrees of rotation to the model's y and
				// z.
				tPoint3D			oPos	= m_oObjectFile.Position + m_oPosition;
				tPoint3D			oRot	= m_oObjectFile.Rotation;

				if (oCamera.Forced2D)
					oPos.z	= m_oObjectFile.Position.z;

				double						dRot1;
				double						dRot2;

				m_oDirection.CalculateAxisRotations(out dRot1 , out dRot2 );
				oRot.y	+= Math2.ToDegrees(dRot1);
				oRot.z	+= Math2.ToDegrees(dRot2);
						
				oWorkSpc.Render(m_oObjectFile, oPos, oRot, m_oObjectFile.Scale, m_oObjectFile.ForceDoubleSided, m_oObjectFile.ForceRepeatTexture);
			}
			else	//a default marker
			{
				tPoint3D		oPos	= m_oPosition;
				if (oCamera.Forced2D)
					oPos.z = 0;

				// With no model open, a green point symbol 20 wide is drawn instead, with z 0 in
				// 2D.
				cMapSymbolPNT	oSymbol	= new cMapSymbolPNT();
				oSymbol.Width		= 20;
				oSymbol.Color		= ClassHelper.ToRGB(0, 255, 0) ;
				oWorkSpc.Render(oPos, oSymbol);
			}
		}

		/// <summary>
		/// When a 3D terrain is added while a route is loaded, route points with z 0 take their
		/// heights from it; every notification returns true.
		/// </summary>
		private bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
		{
			switch(eNotifyCode)
			{
				default:
					break;

				case eNotifyCodes.ObjectAdded:
				{
					if (ClassHelper.IsDerivedOfType(theObject, typeof(c3dTerrain)))
					{
						c3dTerrain		oTerrain	= (c3dTerrain)theObject;
						if (m_pTrkPoints != null && MapDefined() && oTerrain.Is3D() )
						{
							for (int i = 0, iNumber = m_pTrkPoints.GetLength(0); i < iNumber; i++)
							{
								if(m_pTrkPoints[i].z != 0)
									continue;

								oTerrain.SearchMdtZ(m_pTrkPoints[i].x, m_pTrkPoints[i].y, out m_pTrkPoints[i].z);
							}
						}
					}
					break;
				}
			}
			return true;
		}

		private void OnFinalizedAVI(object sender, EventArgs e)
		{
			// Invoke runs the handler on the control's UI thread, whatever thread StopPlay calls
			// back on.
			this.Invoke(new EventHandler(OnInvokedFinalizedAVI));
		}
		private void OnInvokedFinalizedAVI(object sender, EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.Default;
			Application.DoEvents();

			this.tbStartPlay.Enabled = true;


			this.tbStopPlay.Enabled = false;
			// Play is enabled again only when the output file name is set and the file exists.
			this.tbPlayPlay.Enabled = m_oAviScreenInfo.SourceName.Length > 0 && System.IO.File.Exists(m_oAviScreenInfo.SourceName);
		}
		#endregion
	}
}
