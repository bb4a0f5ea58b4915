/*
 * Adds a dockable toolbar that links the map to a remote DTM server, overlays the raster image the
 * server renders for the chosen universe, and shows an elevation profile for a line the user
 * traces. ConfigExtension or AttachWindow calls PrepareLinkDtmImage, which creates the reader,
 * fills the universe selector and computes the Y offset; choosing a universe enables the toggle
 * buttons. On each render, OnBeforeRenderWorkspace asks NeededUpdateDrawingDtmImage whether new
 * pixels must be fetched, then draws the cached image. m_dYoffset is shared by every request sent
 * to the server, and the four settings round-trip through WriteAttributeString and
 * ParseAttributeString.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls;
using General;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Services.DtmServer;
using LORVETEC.Services.RasterServer;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Summary description for Extension_DtmHandler.
	/// </summary>
	public class cDtmHandler : IMapExtension
	{
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.ToolBarButton tbExecute;
		private System.Windows.Forms.ToolBarButton tbConfigExt;
		private cUnivSelectorCtrl oSelectorCtrl;
		private System.Windows.Forms.ToolBarButton tbTrackProfile;
		private LORVETEC.Controls.TopmostPanel oTopmostPanel;
		private System.Windows.Forms.ToolBarButton tbConfigPalette;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Null while detached; AttachWindow sets it only when the window has a workspace, and
		/// every map-dependent handler checks it first.
		/// </summary>
		internal cMapWndCtrl		m_oMapWND;
		private IMapApplication		m_oApplication;
		private cDtmRmtReader		m_oSlReader;
		private PaletaColor			m_oSlColorPalette;
		/// <summary>
		/// Set when the palette is replaced, and cleared by NeededUpdateDrawingDtmImage after it
		/// forces one image re-fetch.
		/// </summary>
		private bool				m_bPaletteChanged;
		/// <summary>
		/// Vertical shift added to extents and profile points before they go to the server;
		/// computed by CalculateYoffset whenever the universe or reader changes.
		/// </summary>
		internal double				m_dYoffset;
		/// <summary>
		/// Copy of the last traced profile line in map coordinates, kept so OnAfterRenderWorkspace
		/// can redraw it until the image is unlinked.
		/// </summary>
		private cElement			m_oTrackRoute;
		private string				m_sPaletteFile		= string.Empty;
		internal string				m_sServerCnnl		= "tcp";
		internal string				m_sServerHost		= string.Empty;
		internal string				m_sUniverse			= string.Empty;
		private c3dImageFile		m_oImageFile		= new c3dImageFile();
		/// <summary>
		/// Camera state at the last fetch, compared each frame so the server is only queried after
		/// the view moves.
		/// </summary>
		private c3dCameraPos		m_oCameraPos		= new c3dCameraPos();
		/// <summary>
		/// Private user-tool ID, so the map's current tool can be matched against this extension's
		/// profile tool.
		/// </summary>
		private eUserToolTypes		m_oToolID_MyIdentify	= cMapWndCtrl.MakeUserToolID();

		public cDtmHandler()
		{
			//
			// Required for Windows Form Designer support
			//
			ResourceHelper.InitResourceHelper(
				"LORVETEC.Controls.MapEngine.Extensions");
			InitializeComponent();
			// Runs after InitializeComponent, so the resource string replaces the designer's
			// caption.
			Text = ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Postcompilador
		private void InitializeComponent()
		{
			components		= new System.ComponentModel.Container();
			System.Resources.ResourceManager resources	= 
				new System.Resources.ResourceManager(typeof(cDtmHandler));
			tlbToolBar		= new System.Windows.Forms.ToolBar();
			tbConfigExt		= new System.Windows.Forms.ToolBarButton();
			tbConfigPalette	= new System.Windows.Forms.ToolBarButton();
			tbExecute		= new System.Windows.Forms.ToolBarButton();
			tbTrackProfile	= new System.Windows.Forms.ToolBarButton();
			tbSeparator0	= new System.Windows.Forms.ToolBarButton();
			oImageList		= new System.Windows.Forms.ImageList(this.components);
			oToolTip		= new System.Windows.Forms.ToolTip(this.components);
			oSelectorCtrl	= new cUnivSelectorCtrl();
			lblCaption0		= new System.Windows.Forms.Label();
			oTopmostPanel	= new LORVETEC.Controls.TopmostPanel();
			oTopmostPanel.SuspendLayout();
			this.SuspendLayout();

			// tlbToolBar
			this.tlbToolBar.Anchor				= System.Windows.Forms.AnchorStyles.Top 
												| System.Windows.Forms.AnchorStyles.Left 
												| System.Windows.Forms.AnchorStyles.Right;
			this.tlbToolBar.Appearance			= System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbToolBar.AutoSize			= false;
			this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbConfigExt,
																						   this.tbConfigPalette,
																						   this.tbExecute,
																						   this.tbTrackProfile,
																						   this.tbSeparator0});
			this.tlbToolBar.ButtonSize			= new System.Drawing.Size(25, 24);
			this.tlbToolBar.Divider				= false;
			this.tlbToolBar.Enabled				= false;
			this.tlbToolBar.Dock				= System.Windows.Forms.DockStyle.None;
			this.tlbToolBar.DropDownArrows		= true;
			this.tlbToolBar.ImageList			= oImageList;
			this.tlbToolBar.ImeMode				= System.Windows.Forms.ImeMode.NoControl;
			this.tlbToolBar.Location			= new System.Drawing.Point(0, 0);
			this.tlbToolBar.Name				= "tlbToolBar";
			this.tlbToolBar.ShowToolTips		= true;
			this.tlbToolBar.Size				= new System.Drawing.Size(424, 28);
			this.tlbToolBar.TabIndex			= 0;
			this.tlbToolBar.ButtonClick			+= new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
			// tbConfigExt
			this.tbConfigExt.ImageIndex			= 1;
			this.tbConfigExt.Tag				= "tbConfigExt";
			this.tbConfigExt.ToolTipText		= "Configurar elementos de extensión";
			// tbConfigPalette
			this.tbConfigPalette.ImageIndex		= 3;
			this.tbConfigPalette.Tag			= "tbConfigPalette";
			this.tbConfigPalette.ToolTipText	= "Configurar tabla de colores...";
			// tbExecute
			this.tbExecute.Enabled				= false;
			this.tbExecute.ImageIndex			= 0;
			this.tbExecute.Style				= System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbExecute.Tag					= "tbExecute";
			this.tbExecute.ToolTipText			= "Vincular mapa de pendientes";
			// tbTrackProfile
			this.tbTrackProfile.Enabled			= false;
			this.tbTrackProfile.ImageIndex		= 2;
			this.tbTrackProfile.Style			= System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbTrackProfile.Tag				= "tbTrackProfile";
			this.tbTrackProfile.ToolTipText		= "Digitalizar ruta para presentar perfil";
			// tbSeparator0
			this.tbSeparator0.Style				= System.Windows.Forms.ToolBarButtonStyle.Separator;
			// oImageList
			this.oImageList.ImageSize			= new System.Drawing.Size(18, 18);
			this.oImageList.ImageStream			= ((System.Windows.Forms.ImageListStreamer)
												  (resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor	= System.Drawing.Color.Silver;
			// oSelectorCtrl
			this.oSelectorCtrl.Anchor			= System.Windows.Forms.AnchorStyles.Top 
												| System.Windows.Forms.AnchorStyles.Bottom 
												| System.Windows.Forms.AnchorStyles.Left 
												| System.Windows.Forms.AnchorStyles.Right;
			this.oSelectorCtrl.Location			= new System.Drawing.Point(0, 0);
			this.oSelectorCtrl.Name				= "oSelectorCtrl";
			this.oSelectorCtrl.SelectedUniverse	= "";
			this.oSelectorCtrl.Size				= new System.Drawing.Size(240, 22);
			this.oSelectorCtrl.TabIndex			= 2;
			this.oToolTip.SetToolTip(this.oSelectorCtrl, 
				"Capa actualmente seleccionada");
			this.oSelectorCtrl.OnSelectedUniverse += new 
				LORVETEC.Services.RasterServer.cUnivSelectorCtrl.SelectedUniverseEventHandler(
					this.OnSelectedUniverse);
			// lblCaption0
			this.lblCaption0.AutoSize			= true;
			this.lblCaption0.BackColor			= System.Drawing.SystemColors.Control;
			this.lblCaption0.ImeMode			= System.Windows.Forms.ImeMode.NoControl;
			this.lblCaption0.Location			= new System.Drawing.Point(110, 6);
			this.lblCaption0.Name				= "lblCaption0";
			this.lblCaption0.Size				= new System.Drawing.Size(68, 16);
			this.lblCaption0.TabIndex			= 1;
			this.lblCaption0.Text				= "Capa actual:";
			// oTopmostPanel
			this.oTopmostPanel.Anchor			= System.Windows.Forms.AnchorStyles.Top 
												| System.Windows.Forms.AnchorStyles.Bottom 
												| System.Windows.Forms.AnchorStyles.Left 
												| System.Windows.Forms.AnchorStyles.Right;
			this.oTopmostPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.oSelectorCtrl});
			this.oTopmostPanel.Location			= new System.Drawing.Point(184, 2);
			this.oTopmostPanel.Name				= "oTopmostPanel";
			this.oTopmostPanel.Size				= new System.Drawing.Size(240, 22);
			this.oTopmostPanel.TabIndex			= 3;
			this.oTopmostPanel.TopmostSize		= new System.Drawing.Size(0, 250);
			this.oTopmostPanel.MouseEnter		+= new System.EventHandler(this.oTopmostPanel_OnMouseEnter);
			this.oTopmostPanel.MouseLeave		+= new System.EventHandler(this.oTopmostPanel_OnMouseLeave);
			// cDtmHandler
			this.AutoScaleBaseSize				= new System.Drawing.Size(5, 13);
			this.ClientSize						= new System.Drawing.Size(424, 25);
			this.ContainsToolbar				= true;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.oTopmostPanel,
																		   this.lblCaption0,
																		   this.tlbToolBar});
			this.DockableAreas					= ((LORVETEC.Controls.WinFormsUI.DockAreas.DockTop 
												| LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom));
			this.MinimumSize					= new System.Drawing.Size(50, 50);
			this.Name							= "cDtmHandler";
			this.Text							= " Mapa de pendientes";
			this.DockStateChanged				+= new System.EventHandler(this.OnDockStateChanged);
			oTopmostPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void OnDockStateChanged(object sender, System.EventArgs e)
		{
			// The divider is drawn only while the window is docked as a top or bottom bar.
			tlbToolBar.Divider = LORVETEC.Controls.WinFormsUI.DockHelper.IsDockTopBar(DockState) ||
				LORVETEC.Controls.WinFormsUI.DockHelper.IsDockBottomBar(DockState);
		}

		// Process toolbar button clicks
		//
		private void tlbToolBar_ButtonClick(object sender, 
			System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (DesignMode || m_oMapWND == null)
				return;

			if (e.Button.Equals(tbExecute))
				LinkDtmImage(tbExecute.Pushed);
			else if (e.Button.Equals(tbConfigExt))
				ConfigExtension();
			else if (e.Button.Equals(tbTrackProfile))
			{
				// Selecting the tool makes the map raise OnChangeUserTool, which keeps the profile
				// button pushed while this tool is active.
				m_oMapWND.UserTool	= m_oToolID_MyIdentify;
				m_oMapWND.Cursor	= System.Windows.Forms.Cursors.Cross;
			}
			else if (e.Button.Equals(tbConfigPalette))
			{
				string sSaveFilename	=  System.FileHelper.NormalizeDirectory(
								System.IO.Path.GetTempPath()) + "TcDTMColores.pcl";
				// The temporary palette file is deleted afterwards only if this click created it,
				// so a file that already existed is left in place.
				bool bDeleteSaveFile	= !System.IO.File.Exists(sSaveFilename);
				try
				{
					DTMColorDialog oDialog	= new DTMColorDialog();
					// Assigning the unchanged path still loads a palette, because the setter loads
					// whenever the cached palette is null.
					if (m_oSlColorPalette == null)
						PaletteFile	= m_sPaletteFile;
					// Writes the current palette to the temporary file before the dialog opens, so
					// the fallback branch below can reload it.
					m_oSlColorPalette.SalvarEnDisco(sSaveFilename);
					if (oDialog.ShowDialog() == DialogResult.OK)
					{
						string sSelectedFileCol = cDtmHandlerPage.GetSelectPaletteFile(
																		oDialog);
						if (sSelectedFileCol.Length > 0 && 
							System.IO.File.Exists(sSelectedFileCol))
							//El lugar desde donde se carga la paleta por el servidor asi cambia entre las
							//que ya estan presentes en el equipo
							PaletteFile = sSelectedFileCol;
						else
						{
							// En el caso de que se haya dejado una configuracion de colores
							// propia y no se escogio con los controles de la paleta de colores
							m_oSlColorPalette = PaletaColor.CrearDesdeFichero(
																sSaveFilename);
							// Forces the next render to fetch a new image with the reloaded
							// palette even though the camera has not moved.
							m_bPaletteChanged = true;
						}
						
						m_oMapWND.Refresh();
					}
				}
				finally
				{
					if (bDeleteSaveFile && System.IO.File.Exists(sSaveFilename))
					{
						try {System.IO.File.Delete(sSaveFilename);} catch {}
					}
				}	
			}
		}

		
		public string PaletteFile
		{
			get{return m_sPaletteFile;}
			set
			{
				// A new path discards the cached palette and flags a re-fetch; assigning the same
				// path keeps the loaded palette untouched.
				if (m_sPaletteFile != value)
				{
					m_oSlColorPalette	= null;
					m_bPaletteChanged	= true;
					m_sPaletteFile		= value;
				}
				// When the file is missing or the path is null, the page's default palette is
				// used, so the palette is never left null here.
				if (m_oSlColorPalette == null)
					m_oSlColorPalette	= m_sPaletteFile != null && 
						System.IO.File.Exists(m_sPaletteFile)	? 
						PaletaColor.CrearDesdeFichero(m_sPaletteFile)	:
					cDtmHandlerPage.DefaultPalette;
			}
				
		}
		//
		#endregion

		#region User Events Treatment
		private void oTopmostPanel_OnMouseEnter(object sender, System.EventArgs e)
		{
			// Scrolls the selected universe into view when the pointer enters the panel, then
			// gives the selector focus.
			TreeNode oSelectedNode	= oSelectorCtrl.TreeView.SelectedNode;
			if (oSelectedNode != null)
				oSelectedNode.EnsureVisible();
			oSelectorCtrl.Focus();
		}

		private void oTopmostPanel_OnMouseLeave(object sender, System.EventArgs e)
		{
			TreeNode oSelectedNode	= oSelectorCtrl.TreeView.SelectedNode;
			if (oSelectedNode != null)
				oSelectedNode.EnsureVisible();
		}
		#endregion

		#region West Extension Events and User Callable Methods

		public void LinkDtmImage(bool bExecute)
		{
			// The toggle stays unpushed while the button is disabled, for example before a
			// universe is selected.
			tbExecute.Pushed = bExecute && tbExecute.Enabled;
			if (tbExecute.Pushed)
			{
				MapInvalidate(true);

				if (m_oApplication		!= null && 
					MapDefined())
					m_oApplication.StatusMessagePanel.Text	= 
						ResourceHelper.GetString("Application.Initiating");
			}
			else
			{
				// Closing the image also makes NeededUpdateDrawingDtmImage request fresh pixels
				// the next time the image is linked.
				if (m_oImageFile != null && m_oImageFile.IsOpen())
					m_oImageFile.Close();
				if (m_oTrackRoute != null)
					m_oTrackRoute	= null;

				MapInvalidate(false);

				if (m_oApplication		!= null &&
					MapDefined())
					m_oApplication.StatusMessagePanel.Text =
						ResourceHelper.GetString("Application.Terminating");
			}

		}

		public void ConfigExtension()
		{
			Cursor oCursor			= Cursor.Current;
			Cursor.Current			= Cursors.AppStarting;

			// The server host offered to the property page comes from the application's
			// SERVER_HOST alias rather than the stored m_sServerHost.
			string sServerHost		= m_oApplication.Aliases["SERVER_HOST"];
			IPropertyPage[] arPgs	= new IPropertyPage[] { 
				new cDtmHandlerPage(this, sServerHost) };
			System.Windows.Forms.DialogResult eResult;
			
			if (cPropertySheet.ShowDialog(arPgs, 
				ResourceHelper.GetString("Application.PromptConfiguration"), 
				out eResult) || eResult == DialogResult.OK)
			{
				// Rebuilds the reader and selector with the settings the page may have changed,
				// then asks the workspace for a redraw.
				PrepareLinkDtmImage();
				MapInvalidate(false);
			}
			Cursor.Current	= oCursor;
		}

		private bool PrepareLinkDtmImage()
		{
			// Nothing is prepared while there is no map window, no workspace, or a line is being
			// tracked.
			if (!MapDefined())
				return false;

			Cursor oCursor	= Cursor.Current;
			Cursor.Current	= Cursors.AppStarting;
	
			try
			{
				string sHost	= 
					string.Format("tcp://{0}:8086/ServidorDTM", m_sServerHost);
				// A new reader replaces any previous one on each preparation; the URL is built
				// from m_sServerHost.
				m_oSlReader		= new cDtmRmtReader(m_sServerCnnl, sHost);//Channel Dirección del servidor

				oSelectorCtrl.TreeView.Scrollable	= true;
				// Fills the selector tree with the universe list returned by the server.
				oSelectorCtrl.XML	= m_oSlReader.AvailabeUniverses();

				// Añadiendo soporte para valores Pref. en el XPath
				if (m_sUniverse.Length > 0)
					oSelectorCtrl.SelectedUniverse	= m_sUniverse;
			}
			catch (System.Exception e)
			{
				// On any failure the reader and universe are cleared, so the buttons below are not
				// enabled and rendering is skipped.
				m_oSlReader		= null;
				System.Windows.Forms.MessageBox.Show (e.Message,
					ResourceHelper.GetString("Application.Title"),
					System.Windows.Forms.MessageBoxButtons.OK,	
					System.Windows.Forms.MessageBoxIcon.Asterisk);
				m_sUniverse		= string.Empty;
			}

			if (m_sUniverse.Length > 0)
				m_dYoffset	= CalculateYoffset(m_sUniverse);

			// Buttons are enabled only when a reader exists and a universe is selected.
			if (m_oSlReader != null && 
				m_sUniverse != null && 
				m_sUniverse.Length > 0)
			{
				oSelectorCtrl.Enabled	= 
					tbExecute.Enabled	= 
					tbTrackProfile.Enabled	= true;
				if (!tbExecute.Enabled && tbExecute.Pushed)
					LinkDtmImage(false);
			}
			
			Cursor.Current	= oCursor;
			return false;
		}

		/// <summary>
		/// Order matters: panning defers the refresh until panning ends, a closed image always
		/// re-fetches, a palette change re-fetches once, and otherwise the camera comparison
		/// decides.
		/// </summary>
		private bool NeededUpdateDrawingDtmImage(c3dCamera oCamera)
		{
			// Cuando la posicion de la camara no ha cambiado desde que se pinto
			// o borro la capa Hillshade, no debe refrescar
			//
			if (oCamera.IsPanning)
			{
				oCamera.RefreshAtPanningFinalized = true;
				return false;
			}
			if (m_oImageFile != null && !m_oImageFile.IsOpen())
				return true;
			if (m_bPaletteChanged)
			{
				m_bPaletteChanged	= false;
				return true;
			}
			if (m_oCameraPos == oCamera)
				return false;
			// Stores this camera so the next frame compares against it.
			m_oCameraPos.Copy(oCamera);
			return true;
		}

		private bool UpdateDrawingDtmImage(c3dWorkspace oWorkspace, 
			cExtent oObExtent)
		{
			// Change the cursor to WaitCursor
			Cursor oCursor	= Cursor.Current;
			Cursor.Current	= Cursors.WaitCursor;

			try
			{
				// Works on a copy so only the extent sent to the server is shifted; the image is
				// placed at the unshifted extent.
				cExtent oMetrics    = new cExtent(oObExtent);
				FixCoordinateYoffset(oMetrics);
				byte[] arPixeles	= m_oSlReader.GetImage(m_sUniverse, 
													oMetrics, m_oSlColorPalette);
				if (arPixeles != null)
					m_oImageFile.Open(arPixeles, oObExtent, true, oWorkspace);
			}
			catch (System.Exception e)
			{
				// Errors from the server or image file are dropped here; the caller sees only
				// whether an image is open.
				string sMesg = e.Message;
			}

			// Restore Cursor
			Cursor.Current	= oCursor;
			
			return m_oImageFile.IsOpen();
		}
			

		private void MapInvalidate(bool bShowProgressMessage)
		{
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				// True invalidates the window control itself; false only notifies the workspace
				// that it needs invalidating.
				if (bShowProgressMessage)
					m_oMapWND.Invalidate(true);
				else
					m_oMapWND.Workspace.NotifyState(
						eNotifyCodes.NeedInvalidate, this, this);
			}
		}

		private bool MapDefined()
		{
			// Also false while the drawing engine is tracking, so linking and rendering pause
			// during line tracing.
			return m_oMapWND != null && 
				m_oMapWND.Workspace != null && 
				!m_oMapWND.DrawingEngine.IsTracking;
		}
		#endregion

		#region Utility Functions
		/// <summary>
		/// Returns a shift that is added to Y. Example: universe yHigh 4,100,000 with work yHigh
		/// 900,000 gives 4,000,000; universe yHigh 2,000,000 with work yHigh 3,500,000 gives
		/// -3,000,000; when both sides fall in the same band the result is 0.
		/// </summary>
		private static double CalculateYoffset(cExtent oUnivExtent, 
			cExtent oWorkExtent)
		{
			double dYoffset	= 0.0;
			if (oUnivExtent.yHigh >= 4000000)
			{
				if (oWorkExtent.yHigh < 4000000)
					dYoffset =  4000000;
			}
			else
	 			if (oUnivExtent.yHigh >= 3000000)
				{
					if (oWorkExtent.yHigh < 3000000)
						dYoffset =  3000000;
				}
				else
					if (oWorkExtent.yHigh > 4000000)
						dYoffset = - 4000000;
					else
						if (oWorkExtent.yHigh > 3000000)
							dYoffset = - 3000000;
			return dYoffset;
		}

		private double CalculateYoffset(string sUniverse)
		{
			if (m_oMapWND != null && m_oMapWND.Workspace != null && 
				m_oSlReader != null)
			{
				// The workspace's full extent is reset to untransformed coordinates before being
				// compared with the universe extent from the server.
				cExtent oWorkExtent		= m_oMapWND.GetFullExtent(false);
				cExtent oUnivExtent		= m_oSlReader.GetUniverseExtent(sUniverse);
				oWorkExtent		= (cExtent) m_oMapWND.Workspace.ResetTransform(
																	oWorkExtent);
				return CalculateYoffset(oUnivExtent, oWorkExtent);
			}
			// Without a map, workspace or reader no shift is applied.
			return 0.0;
		}

		private void FixCoordinateYoffset(cExtent oExtent)
		{
			oExtent.yLow	+= m_dYoffset;
			oExtent.yHigh	+= m_dYoffset;
		}	
	
		private void FixCoordinateYoffset(cElement oElement)
		{
			// With no shift the geometry is left as traced.
			if (m_dYoffset	== 0.0)
				return;
			for (int i=0, nBDPts = oElement.Geometry.NumPoints; i< nBDPts ; i++)
				oElement.Geometry.pPoints[i].y	+= m_dYoffset;

			// The element's extent is shifted too, so it stays consistent with the moved points.
			if (oElement.pExtent != null)
				FixCoordinateYoffset(oElement.pExtent);
		}

		#endregion // Utility
		
		#region West events handlers
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			oXwriter.WriteAttributeString("ServerHost"		, m_sServerHost);
			oXwriter.WriteAttributeString("ServerChannel"	, m_sServerCnnl);
			oXwriter.WriteAttributeString("Universe"		, m_sUniverse);
			oXwriter.WriteAttributeString("PaletteFile"		, m_sPaletteFile);
			base.WriteAttributeString(oXwriter);
		}

		/// <summary>
		/// Attribute names match WriteAttributeString; the palette goes through PaletteFile so it
		/// is loaded or defaulted immediately.
		/// </summary>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			m_sServerHost	= oXreader.GetAttribute("ServerHost"	, 
													 string.Empty);
			m_sServerCnnl	= oXreader.GetAttribute("ServerChannel"	, 
													 string.Empty);
			m_sUniverse		= oXreader.GetAttribute("Universe"		, 
													 string.Empty);
			PaletteFile		= oXreader.GetAttribute("PaletteFile"	, 
													 string.Empty);
			base.ParseAttributeString(oXreader);
		}

		public override bool Initialize(IMapApplication oApplication)
		{
			m_oApplication		= oApplication;
			return base.Initialize(oApplication);
		}
		
		public override void Terminate()
		{
			// Unlinking first closes the image and drops the route before the reader is disposed.
			LinkDtmImage ( false );

			if (m_oSlReader != null)
			{
				m_oSlReader.Dispose();
				m_oSlReader			= null;
				m_oSlColorPalette	= null;
			}

			m_oApplication			= null;
			base.Terminate();
		}
		
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Cleared first, so a null window or one without a workspace leaves the extension
			// detached.
			m_oMapWND					= null;

			if (oMapWnd == null || oMapWnd.Workspace == null)
				return;

			m_oMapWND = oMapWnd;
			
			m_oMapWND.MouseDown		+= new System.Windows.Forms.MouseEventHandler(
				this.OnMouseDown);
			m_oMapWND.Workspace.OnBeforeRenderWorkspace += new 
				c3dWorkspace.BeforeRenderWorkspace(this.OnBeforeRenderWorkspace);
			m_oMapWND.Workspace.OnAfterRenderWorkspace += new 
				c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
			m_oMapWND.OnChangeUserTool += new 
				cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
			tlbToolBar.Enabled	= true;
			// Re-prepares only when the toggle was already enabled, for example after a previous
			// attachment.
			if (tbExecute.Enabled)
				PrepareLinkDtmImage();
			base.AttachWindow(oMapWnd);
		}
		
		public override void DetachWindow()
		{
			// Removes the same four handlers that AttachWindow added, so a later attach does not
			// subscribe them twice.
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				m_oMapWND.MouseDown		-= new System.Windows.Forms.MouseEventHandler(
				    this.OnMouseDown);
				m_oMapWND.OnChangeUserTool -= new 
					cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
				m_oMapWND.Workspace.OnBeforeRenderWorkspace -= new 
						c3dWorkspace.BeforeRenderWorkspace(this.OnBeforeRenderWorkspace);
				m_oMapWND.Workspace.OnAfterRenderWorkspace -= new 
						c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
				m_oMapWND = null;
			}
			tlbToolBar.Enabled	= false;
			base.DetachWindow();
			
		}

		public override string GetDescription()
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
		#endregion // West 

		#region Map Events
		private void OnMouseDown(object sender, 
			System.Windows.Forms.MouseEventArgs e)
		{
			if (m_oMapWND != null && tbTrackProfile.Enabled && tbTrackProfile.Pushed)
			{
				// Returns null when no line was traced, in which case no profile is requested.
				cElement oProfileBoard		= m_oMapWND.DrawingEngine.TrackLine(false);
				if (oProfileBoard == null)
					return;
				
				// The clone keeps map coordinates for drawing; the original is converted to
				// untransformed coordinates and shifted for the server query.
				m_oTrackRoute			= oProfileBoard.Clone();
				oProfileBoard			= (cElement) m_oMapWND.Workspace.ResetTransform(oProfileBoard);
				FixCoordinateYoffset(oProfileBoard);

				try
				{
					Perfil perfil		= m_oSlReader.GetProfileDlg(m_sUniverse,
						oProfileBoard.Geometry.pPoints, 5);
					perfil.Display();
				}
				catch (System.Exception ex)
				{
 					string message		= ex.Message;
					MessageBox.Show (	message,
										ResourceHelper.GetString("Application.Title"),
										MessageBoxButtons.OK,
										MessageBoxIcon.Asterisk);
				}
			}
		}

		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{
			// Switching to any other tool releases the profile button.
			tbTrackProfile.Pushed	= (eUserTool == m_oToolID_MyIdentify);
		}

		private void OnSelectedUniverse(string sUniverse)
		{
			// Case-insensitive, so reselecting the same universe with different casing keeps the
			// current image and offset.
			if (string.Compare(m_sUniverse, sUniverse, true) != 0)
			{
				m_sUniverse		= sUniverse;
				tbExecute.Enabled		=
					tbTrackProfile.Enabled	= 
					(m_oSlReader != null 
					&& m_sUniverse != null 
					&& m_sUniverse.Length > 0);
				// Closing the image makes the next render fetch the new universe even if the
				// camera has not moved.
				if (m_oImageFile != null && m_oImageFile.IsOpen())
					m_oImageFile.Close();
				m_dYoffset		= CalculateYoffset(m_sUniverse);
			}
		}

		/// <summary>
		/// Only draws the image if the camera has changed since the last draw
		/// </summary>
		private void OnBeforeRenderWorkspace(c3dCamera oCamera)
		{
			if (!tbExecute.Enabled || !tbExecute.Pushed || !MapDefined() || 
				m_oSlReader == null)
				return;

			c3dWorkspace oWorkspace	= m_oMapWND.Workspace;
			cExtent oObExtent			= m_oMapWND.GetExtent(true);

			// Resets the transform on a clone so the window's own extent object is not changed.
			oObExtent		= (cExtent) oWorkspace.ResetTransform(
				oObExtent.Clone());
			if (NeededUpdateDrawingDtmImage(oCamera))
				UpdateDrawingDtmImage(oWorkspace, oObExtent);
			if (m_oImageFile != null && m_oImageFile.IsOpen())
			{
				// Draw Image
				try 
				{
					oWorkspace.Render(m_oImageFile);
				}
				catch (System.Exception e)
				{
					string sMsg = e.Message;
					MessageBox.Show(e.Message, ResourceHelper.GetString(
						"Application.Title"),	MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}
			}
		}

		// Draws the tracked profile route in green-yellow
		//
		private void OnAfterRenderWorkspace(c3dCamera oCamera)
		{
			// Depends on the profile button being enabled, not on the image toggle, so the route
			// is drawn even when the image is unlinked.
			if (!tbTrackProfile.Enabled || !MapDefined() || 
				m_oSlReader == null)
				return;

			if (m_oTrackRoute != null && m_oTrackRoute.Geometry.NumPoints > 0)
			{
				cMapSymbol oProfileTrackedColor	= new cMapSymbolLNS();
				oProfileTrackedColor.Width		= 3;//Grosor del Track 
				// Width 3 and GreenYellow set the look of the traced route line.
				oProfileTrackedColor.Color      = System.ClassHelper.ToRGB(Color.GreenYellow);//Color del Track
				m_oMapWND.Workspace.Render(m_oTrackRoute, oProfileTrackedColor);
			}
		}
		#endregion
	}
}
