/*
 * Shows a 3D globe in its own dockable map window and lets the user pick from a list of zones on
 * it. With the identify tool, a click inside a zone replaces the workspace of the attached map
 * window with one opened from that zone's source. Mouse moves are converted to longitude and
 * latitude for a label, and every few moves the zone under the cursor becomes the tooltip. The
 * globe workspace and the zone list are stored in and restored from XML attributes. The workspace
 * is built by ParseAttributeString or AttachWindow, whichever runs first, and the identify click
 * needs Initialize and AttachWindow to have run first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.XPath;   

using LORVETEC.Data;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;


namespace LORVETEC.Controls.MapEngine.Extensions
{


	/// <summary>
	/// Draws each zone outline after the globe renders and keeps the camera from getting too close
	/// to the globe's surface.
	/// </summary>
	public class cGlobeLocatorForm : IMapExtension
	{
		/// <summary>
		/// The form's own globe window. Identify clicks change the attached window in m_oMapWND,
		/// not this one.
		/// </summary>
		protected cMapWndCtrl m_oMainWND;
        private System.Windows.Forms.ToolTip oToolTip;
        private System.Windows.Forms.ToolBarButton tbConfig;
        private System.Windows.Forms.ToolBarButton tbIdentify;
        private System.Windows.Forms.ToolBarButton tbZoomAll;
        private System.Windows.Forms.ImageList oImageList;
        private System.Windows.Forms.ToolBar tlbToolBar;
        private System.Windows.Forms.ToolBarButton tbZoomPan;
        private System.Windows.Forms.ToolBarButton tbSeparator1;
        private System.Windows.Forms.Label lblCurrentCoord;
        private System.ComponentModel.IContainer components;

        private IMapApplication m_oApplication = null;
        /// <summary>
        /// The map window given to AttachWindow. It is null while detached, and identify clicks do
        /// nothing then.
        /// </summary>
        internal cMapWndCtrl m_oMapWND = null;
        /// <summary>
        /// Cached by CurrentGlobe on first success and not refreshed afterwards.
        /// </summary>
        private c3dQuadric m_oQuadricGlobe = null;
        // prevent a shared instance between cGlobeLocatorForm instances
        private cAvailableZones m_oZones = new cAvailableZones();  
        /// <summary>
        /// Custom tool id stored in UserTool by DoPrepareIdentify and compared in
        /// cMainWND_OnMouseDown to recognize identify mode.
        /// </summary>
        private int m_oToolID_MyIdentify = 90102;
        /// <summary>
        /// Throttle counter for zone tooltip lookups. It starts at 5, so the first move does no
        /// lookup and the second one does.
        /// </summary>
        private byte m_iTryTTs = 5;


	    /// <summary>
	    /// The form opens in zoom/pan mode. DoPrepareZoomPan needs the buttons and window, so it
	    /// must run after InitializeComponent.
	    /// </summary>
	    public cGlobeLocatorForm()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			InitializeComponent();
      
      DoPrepareZoomPan();
		}


		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGlobeLocatorForm));
            this.m_oMainWND = new LORVETEC.Controls.MapEngine.cMapWndCtrl();
            this.tlbToolBar = new System.Windows.Forms.ToolBar();
            this.tbConfig = new System.Windows.Forms.ToolBarButton();
            this.tbZoomPan = new System.Windows.Forms.ToolBarButton();
            this.tbZoomAll = new System.Windows.Forms.ToolBarButton();
            this.tbIdentify = new System.Windows.Forms.ToolBarButton();
            this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
            this.oImageList = new System.Windows.Forms.ImageList(this.components);
            this.lblCurrentCoord = new System.Windows.Forms.Label();
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_oMainWND
            // 
            this.m_oMainWND.AccessibleDescription = resources.GetString("m_oMainWND.AccessibleDescription");
            this.m_oMainWND.AccessibleName = resources.GetString("m_oMainWND.AccessibleName");
            this.m_oMainWND.ActiveFeature = null;
            this.m_oMainWND.AllowDrop = true;
            this.m_oMainWND.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_oMainWND.Anchor")));
            this.m_oMainWND.AutoScroll = ((bool)(resources.GetObject("m_oMainWND.AutoScroll")));
            this.m_oMainWND.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_oMainWND.AutoScrollMargin")));
            this.m_oMainWND.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_oMainWND.AutoScrollMinSize")));
            this.m_oMainWND.BackColor = System.Drawing.Color.Gainsboro;
            this.m_oMainWND.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_oMainWND.BackgroundImage")));
            this.m_oMainWND.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oMainWND.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_oMainWND.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_oMainWND.Dock")));
            this.m_oMainWND.Enabled = ((bool)(resources.GetObject("m_oMainWND.Enabled")));
            this.m_oMainWND.EnableKeys = false;
            this.m_oMainWND.Font = ((System.Drawing.Font)(resources.GetObject("m_oMainWND.Font")));
            this.m_oMainWND.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_oMainWND.ImeMode")));
            this.m_oMainWND.Legend = null;
            this.m_oMainWND.Location = ((System.Drawing.Point)(resources.GetObject("m_oMainWND.Location")));
            this.m_oMainWND.Name = "m_oMainWND";
            this.m_oMainWND.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_oMainWND.RightToLeft")));
            this.m_oMainWND.Size = ((System.Drawing.Size)(resources.GetObject("m_oMainWND.Size")));
            this.m_oMainWND.TabIndex = ((int)(resources.GetObject("m_oMainWND.TabIndex")));
            this.m_oMainWND.TabStop = false;
            this.m_oMainWND.ToolBar = null;
            this.oToolTip.SetToolTip(this.m_oMainWND, resources.GetString("m_oMainWND.ToolTip"));
            this.m_oMainWND.UserTool = ((LORVETEC.Controls.MapEngine.eUserToolTypes)(resources.GetObject("m_oMainWND.UserTool")));
            this.m_oMainWND.Visible = ((bool)(resources.GetObject("m_oMainWND.Visible")));
            this.m_oMainWND.Workspace = null;
            this.m_oMainWND.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cMainWND_OnMouseDown);
            this.m_oMainWND.OnChangeCurrentPoint += new LORVETEC.Controls.MapEngine.cMapWndCtrl.ChangeCurrentPointEventHandler(this.cMainWND_OnChangeCurrentPoint);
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
            this.tbConfig,
            this.tbZoomPan,
            this.tbZoomAll,
            this.tbIdentify,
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
            // tbConfig
            // 
            this.tbConfig.Enabled = ((bool)(resources.GetObject("tbConfig.Enabled")));
            this.tbConfig.ImageIndex = ((int)(resources.GetObject("tbConfig.ImageIndex")));
            this.tbConfig.Tag = "tbConfig";
            this.tbConfig.Text = resources.GetString("tbConfig.Text");
            this.tbConfig.ToolTipText = resources.GetString("tbConfig.ToolTipText");
            this.tbConfig.Visible = ((bool)(resources.GetObject("tbConfig.Visible")));
            // 
            // tbZoomPan
            // 
            this.tbZoomPan.Enabled = ((bool)(resources.GetObject("tbZoomPan.Enabled")));
            this.tbZoomPan.ImageIndex = ((int)(resources.GetObject("tbZoomPan.ImageIndex")));
            this.tbZoomPan.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbZoomPan.Tag = "tbZoomPan";
            this.tbZoomPan.Text = resources.GetString("tbZoomPan.Text");
            this.tbZoomPan.ToolTipText = resources.GetString("tbZoomPan.ToolTipText");
            this.tbZoomPan.Visible = ((bool)(resources.GetObject("tbZoomPan.Visible")));
            // 
            // tbZoomAll
            // 
            this.tbZoomAll.Enabled = ((bool)(resources.GetObject("tbZoomAll.Enabled")));
            this.tbZoomAll.ImageIndex = ((int)(resources.GetObject("tbZoomAll.ImageIndex")));
            this.tbZoomAll.Tag = "tbZoomAll";
            this.tbZoomAll.Text = resources.GetString("tbZoomAll.Text");
            this.tbZoomAll.ToolTipText = resources.GetString("tbZoomAll.ToolTipText");
            this.tbZoomAll.Visible = ((bool)(resources.GetObject("tbZoomAll.Visible")));
            // 
            // tbIdentify
            // 
            this.tbIdentify.Enabled = ((bool)(resources.GetObject("tbIdentify.Enabled")));
            this.tbIdentify.ImageIndex = ((int)(resources.GetObject("tbIdentify.ImageIndex")));
            this.tbIdentify.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbIdentify.Tag = "tbIdentify";
            this.tbIdentify.Text = resources.GetString("tbIdentify.Text");
            this.tbIdentify.ToolTipText = resources.GetString("tbIdentify.ToolTipText");
            this.tbIdentify.Visible = ((bool)(resources.GetObject("tbIdentify.Visible")));
            // 
            // tbSeparator1
            // 
            this.tbSeparator1.Enabled = ((bool)(resources.GetObject("tbSeparator1.Enabled")));
            this.tbSeparator1.ImageIndex = ((int)(resources.GetObject("tbSeparator1.ImageIndex")));
            this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.tbSeparator1.Tag = "tbSeparator1";
            this.tbSeparator1.Text = resources.GetString("tbSeparator1.Text");
            this.tbSeparator1.ToolTipText = resources.GetString("tbSeparator1.ToolTipText");
            this.tbSeparator1.Visible = ((bool)(resources.GetObject("tbSeparator1.Visible")));
            // 
            // oImageList
            // 
            this.oImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("oImageList.ImageSize")));
            this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
            this.oImageList.TransparentColor = System.Drawing.Color.Silver;
            // 
            // lblCurrentCoord
            // 
            this.lblCurrentCoord.AccessibleDescription = resources.GetString("lblCurrentCoord.AccessibleDescription");
            this.lblCurrentCoord.AccessibleName = resources.GetString("lblCurrentCoord.AccessibleName");
            this.lblCurrentCoord.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCurrentCoord.Anchor")));
            this.lblCurrentCoord.AutoSize = ((bool)(resources.GetObject("lblCurrentCoord.AutoSize")));
            this.lblCurrentCoord.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblCurrentCoord.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCurrentCoord.Dock")));
            this.lblCurrentCoord.Enabled = ((bool)(resources.GetObject("lblCurrentCoord.Enabled")));
            this.lblCurrentCoord.Font = ((System.Drawing.Font)(resources.GetObject("lblCurrentCoord.Font")));
            this.lblCurrentCoord.ForeColor = System.Drawing.SystemColors.Desktop;
            this.lblCurrentCoord.Image = ((System.Drawing.Image)(resources.GetObject("lblCurrentCoord.Image")));
            this.lblCurrentCoord.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCurrentCoord.ImageAlign")));
            this.lblCurrentCoord.ImageIndex = ((int)(resources.GetObject("lblCurrentCoord.ImageIndex")));
            this.lblCurrentCoord.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCurrentCoord.ImeMode")));
            this.lblCurrentCoord.Location = ((System.Drawing.Point)(resources.GetObject("lblCurrentCoord.Location")));
            this.lblCurrentCoord.Name = "lblCurrentCoord";
            this.lblCurrentCoord.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCurrentCoord.RightToLeft")));
            this.lblCurrentCoord.Size = ((System.Drawing.Size)(resources.GetObject("lblCurrentCoord.Size")));
            this.lblCurrentCoord.TabIndex = ((int)(resources.GetObject("lblCurrentCoord.TabIndex")));
            this.lblCurrentCoord.Text = resources.GetString("lblCurrentCoord.Text");
            this.lblCurrentCoord.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCurrentCoord.TextAlign")));
            this.oToolTip.SetToolTip(this.lblCurrentCoord, resources.GetString("lblCurrentCoord.ToolTip"));
            this.lblCurrentCoord.Visible = ((bool)(resources.GetObject("lblCurrentCoord.Visible")));
            // 
            // cGlobeLocatorForm
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.lblCurrentCoord);
            this.Controls.Add(this.m_oMainWND);
            this.Controls.Add(this.tlbToolBar);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "cGlobeLocatorForm";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowHint = ((LORVETEC.Controls.WinFormsUI.DockState)(resources.GetObject("$this.ShowHint")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ToolTipText = "";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// In Document state, a window whose short-to-long side ratio is below 0.6 becomes a square
        /// of the shorter side. For example, 1000x500 gives a ratio of 0.5, so the window is
        /// 500x500, while 800x600 gives 0.75 and fills the area. In any other dock state the window
        /// fills the client area.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // OnDockStateChanged calls this with null only to resize the globe window, so the base
            // resize is skipped then.
            if (e != null)
                base.OnResize(e);

            if(m_oMainWND != null)
            {                
                Size clientSize = this.ClientSize;

                if(base.DockState == DockState.Document)
                {
                    int width = clientSize.Width;
                    int height = clientSize.Height;
                    int min = width < height ? width : height;
                    float ratio = width < height ? (float)width / (float)height : (float)height / (float)width;
                    m_oMainWND.Size = ratio < 0.6 ? new Size(min, min) : new Size(width, height);       
                }
                else
                    m_oMainWND.Size = clientSize;                
            }
        }

        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            // Applies the square-or-fill sizing rule for the new dock state.
            OnResize(null);
        }

        private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Prevents map actions from running in the designer.
			if(DesignMode)
				return;  

			if(e.Button.Equals(this.tbZoomAll))
				DoZoomAll();
			else if(e.Button.Equals(this.tbConfig))
				DoConfigGlobe();
			else if(e.Button.Equals(this.tbIdentify))
				DoPrepareIdentify();
			else if(e.Button.Equals(this.tbZoomPan))
				DoPrepareZoomPan();
		}

        // never use this private member without checking for Nulliness in the CALLER
        private c3dQuadric CurrentGlobe
        {
            get
            {
                // Runs a new search whenever nothing is cached, so a globe added later is still
                // found. This dereferences m_oMainWND.Workspace, so it needs a workspace to exist.
                if(m_oQuadricGlobe == null)
                {
                    ArrayList oQuadrics = m_oMainWND.Workspace.Objects.GetObjects(typeof(c3dQuadric), null, true);
                    // Takes the first c3dQuadric found.
                    m_oQuadricGlobe = (oQuadrics != null && oQuadrics.Count > 0) ? (c3dQuadric)oQuadrics[0] : null;
                }

                return m_oQuadricGlobe;
            }
        }

        private void DoConfigGlobe()
		{
            c3dQuadric oGlobe = CurrentGlobe;
            if(oGlobe == null)
                return;

			try
			{                
                // Opens the globe and zone pages together and repaints only when the sheet returns
                // true.
                if(cPropertySheet.ShowDialog(new IPropertyPage[] { 
                    new c3dQuadricPage(oGlobe), 
                    new cAvailableZonesPage(m_oZones)
                }, string.Empty))
                    m_oMainWND.Invalidate();                
			}
			catch(Exception ex)
			{
                MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void DoZoomAll()
		{
            m_oMainWND.DoZoomAll(true);
        }

        private void DoPrepareZoomPan()
		{
            // The two tool buttons are kept mutually exclusive by hand.
            tbZoomPan.Pushed = true;
            tbIdentify.Pushed = false;
            m_oMainWND.UserTool = eUserToolTypes.ZoomPan;
        }

        private void DoPrepareIdentify()
		{
            tbZoomPan.Pushed = false;
            tbIdentify.Pushed = true;
            // Switches the window to the custom identify tool. Clicks in this mode are handled in
            // cMainWND_OnMouseDown.
            m_oMainWND.UserTool = (eUserToolTypes)(m_oToolID_MyIdentify);
            m_oMainWND.Cursor = Cursors.Arrow;
        }

		private void cMainWND_OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            c3dQuadric oGlobe = CurrentGlobe;
            if(oGlobe != null && m_oMapWND != null && (int)m_oMainWND.UserTool == m_oToolID_MyIdentify)
            {
                // Subtracts the globe centre and normalizes to get the direction to the clicked
                // point. That direction is turned into geodesic angles and then into degree.minute
                // values, which are the form used to test zone containment.
                tPoint3D ptNormal = m_oMainWND.ToMapPoint(e.X, e.Y) - oGlobe.GorgedPosition;
                ptNormal.Normalize();
                ptNormal = ToGeodesicSystem(ptNormal);
                tPoint3D ptRad = new tPoint3D(ToRadianDMS(ptNormal.x), ToRadianDMS(ptNormal.y));

                cAvailableZone oContainer = m_oZones.GetContainerPt(ptRad);
                if(oContainer != null)
                {
                    // Any answer other than Yes leaves the current workspace in place.
                    if(MessageBox.Show(string.Format(ResourceHelper.GetString("Zones.PromptRestoring"), oContainer.Description), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;

                    try
                    {
                        c3dWorkspace oOld = m_oMapWND.Workspace;
                        // Opens the zone source with the application's aliases and the attached
                        // window's camera.
                        m_oMapWND.Workspace = c3dWorkspace.CreateWorkspace(oContainer.SourceName, m_oApplication.Aliases, m_oMapWND.Camera);
                        m_oMapWND.Invalidate();
                        // The old workspace is closed only after the new one is in place, so a
                        // failed creation leaves the old one attached.
                        if (oOld != null)
                        {
                            oOld.Close();
                            oOld.Dispose();
                            oOld = null;
                        }
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                    MessageBox.Show(ResourceHelper.GetString("Zones.PromptUncontainerPt"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
		}

		private void cMainWND_OnChangeCurrentPoint(tPoint3D pt)
		{
            c3dQuadric oGlobe = CurrentGlobe;
            if(oGlobe != null)
            {
                // Uses the same conversion as the identify click, so the tooltip zone matches what
                // a click would pick.
                tPoint3D ptNormal = pt - oGlobe.GorgedPosition;
                ptNormal.Normalize();
                ptNormal = ToGeodesicSystem(ptNormal);
                tPoint3D ptRad = new tPoint3D(ToRadianDMS(ptNormal.x), ToRadianDMS(ptNormal.y));		

                // Post-increment means a lookup happens when the counter is 6, and resetting to 0
                // gives one lookup every 7 moves after the first.
                if(m_iTryTTs++ > 5)
                {
                    cAvailableZone oContainer = m_oZones.GetContainerPt(ptRad);
                    string strToolTip = (oContainer != null) ? oContainer.Description : string.Empty;
                    // Setting the tooltip only when its text changes avoids resetting it on every
                    // lookup.
                    if((strToolTip as string) != oToolTip.GetToolTip(m_oMainWND))
                        oToolTip.SetToolTip(m_oMainWND, strToolTip);

                    m_iTryTTs = 0;	
                }

                // Longitude comes from x and latitude from y, with the hemisphere letter chosen by
                // sign.
                string strCoord = ToStringDMS(ptNormal.x, 'E', 'W') + ", " + ToStringDMS(ptNormal.y, 'N', 'S') + " [WGS84]";
                lblCurrentCoord.Text = strCoord;
            }
		}

		private void cWorkspace_OnAfterRenderWorkspace(c3dCamera oCamera)
		{
            c3dQuadric oGlobe = CurrentGlobe;
            if(oGlobe != null && m_oZones != null)
            {
                cMapSymbolLNS pen = new cMapSymbolLNS();
                pen.Style = 0;
                pen.Color = 0xFF;
                pen.Width = 2;

                // Each zone is projected onto the current globe before rendering.
                for(int i = 0, iCount = m_oZones.Count; i < iCount; i++)
                    m_oMainWND.Workspace.Render(m_oZones[i].GetGeocentricZone(oGlobe), pen);
            }
		}

		private void cWorkspace_OnCheckCameraState(c3dCamera oCamera)
		{
			tPoint3D v = oCamera.GetEyePos() - CurrentGlobe.GorgedPosition;
            // Distance from the eye to the centre, in units of the largest scale axis, minus 0.5.
            // With scale 100 and the eye 51 units away, this gives 0.01.
            double dist = v.Length() / m_oQuadricGlobe.Scale.GetMaxCoord() - 0.5;
            if (dist <= 0.02)
            {
                // When the value is 0.02 or less, the camera moves outward along v so its distance
                // becomes 0.52 of the largest scale axis. In the example above, it moves 1 unit to
                // reach 52.
                v = v.ToLength(0.52 * m_oQuadricGlobe.Scale.GetMaxCoord()) - v;
                oCamera.TranslateGlb(v.x, v.y, v.z);
            }
        }

        private void PrepareWorkspace(string sWorkspaceXml)
        {
            // A workspace that already exists is kept, so only the first of ParseAttributeString
            // or AttachWindow builds it and attaches the handlers.
            if (m_oMainWND.Workspace != null)
                return;

            c3dWorkspace oWorkspace = new c3dWorkspace("MyDefault", null);

            // True means saved XML was supplied and, once the try succeeds, loaded. A failed load
            // turns it false so the default globe is built instead.
            bool bLoadError = (sWorkspaceXml != null && sWorkspaceXml.Length > 0);
            if (bLoadError)
            {
                try
                {
                    StringReader strReader = new StringReader(sWorkspaceXml);
                    XmlTextReader xReader = new XmlTextReader(strReader);
                    xReader.XmlResolver = null;
                    c3dCamera oCamera = m_oMainWND.Camera;

                    oWorkspace.Serialize(xReader, sWorkspaceXml, ref oCamera, true);
                    xReader.Close();
                    strReader.Close();
                }
                catch
                {
                    bLoadError = false;
                }
            }

            if(!bLoadError)
            {
                c3dQuadric oGlobe = new c3dQuadric();
                // The default globe has 40 stacks and slices and scale 100 on each axis.
                oGlobe.Stacks = oGlobe.Slices = 40;
                oGlobe.Scale = new tPoint3D(100d, 100d, 100d);
                oGlobe.Open("QuadricType=Globe;", true, oWorkspace);

                oWorkspace.Objects.Add(oGlobe);
                m_oMainWND.Workspace = oWorkspace;
                m_oMainWND.DoZoomAll(true);
            }
            else
                m_oMainWND.Workspace = oWorkspace;

            // Attached once per built workspace. Terminate detaches only the camera-state handler.
            m_oMainWND.Workspace.OnCheckCameraState += new c3dWorkspace.CheckCameraState(cWorkspace_OnCheckCameraState);
            m_oMainWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(cWorkspace_OnAfterRenderWorkspace);
        }

        private void PrepareAvailableZones(string sZonesXml)
        {
            // A list that is already filled is never reloaded, so repeated parses keep the first
            // zones.
            if(m_oZones.Count > 0)
                return;

            if (sZonesXml != null && sZonesXml.Length > 0)
            {
                StringReader strReader = new StringReader(sZonesXml);
                XmlTextReader xReader = new XmlTextReader(strReader);
                xReader.XmlResolver = null;
                c3dCamera oCamera = m_oMainWND.Camera;

                m_oZones.Serialize(xReader);
                xReader.Close();
                strReader.Close();
            }
        }

        internal static tPoint3D ToGeodesicSystem(tPoint3D normal)
        {
            normal = normal.ToPolarSystem();
            // Replaces y with pi/2 minus y.
            normal.y = Math.PI / 2d - normal.y;

            // Longitudes above pi wrap into the negative range. For example, 3pi/2 becomes -pi/2.
            if (normal.x > Math.PI)
                normal.x = normal.x - 2d * Math.PI;

            if (normal.y > Math.PI / 2d)
                normal.y = normal.y - Math.PI;

            return normal;
        }

        internal static tPoint3D ToSphericSystem(double landa, double theta)
        {
            // Scales longitude to a fraction of a full turn and latitude from -pi/2..pi/2 to 0..1.
            // For example, landa pi and theta 0 both give 0.5.
            double landa_01 = landa / (2 * Math.PI);
            double theta_01 = (Math.PI / 2 + theta) / Math.PI;

            return tPoint3D.ToSphericSystem(landa_01, theta_01);
        }

        internal static tPoint3D ToSphericSystem(double landa, double theta, bool bAreRadians)
        {
            if(!bAreRadians)
            {
                // Converts degrees to radians before delegating to the radian overload.
                landa = landa * Math.PI / 180.0;
                theta = theta * Math.PI / 180.0;
            }

            return ToSphericSystem(landa, theta);
        }

        private static double ToRadianDMS(double angle)
        {
            double DMSM = 60000;
            double RAD = 206264806.24709636; //180 / PI * 3600 * 1000
            // Rounds the radian angle to whole milliarcseconds. Integer arcminutes then split into
            // degrees and minutes, and seconds are dropped. For example, 0.1 gives 20626481, which
            // is 343 minutes, so the result is 5 degrees 43 minutes, or 5.43. A negative input
            // gives negative parts, such as -5.43.
            double dMil = Math.Floor(angle * RAD + 0.5);
            double dMin = Math.Truncate(dMil / DMSM);
            int iMin = (int)(dMin % 60);
            int iDeg = (int)(dMin / 60);
            // The minutes are divided by 100, so 38 becomes .38 and 5 becomes .05.
            return (double)iDeg + ((double)iMin) / 100d;
        }

        private static string ToStringDMS(double angle, char pos, char neg)
        {
            double degrees = ToRadianDMS(angle);
            int iDeg = (int)degrees;
            // Recovers the minutes from the hundredths. For example, -5.43 gives degrees -5 and
            // minutes -43, and Abs prints "05º43'" followed by the negative letter.
            int iMin = (int)Math.Round(100 * (degrees - iDeg));

            return string.Format("{0:00}º{1:00}'{2}", Math.Abs(iDeg), Math.Abs(iMin), (angle < 0) ? neg : pos);
        }

		public override void WriteAttributeString(System.Xml.XmlTextWriter oXwriter)
		{
			if(m_oMainWND != null && m_oMainWND.Workspace != null)
			{
				// The workspace is serialized with the camera into memory and read back as a UTF-8
				// string for the GlobeWorkspace attribute. The Flush and the rewind to position 0
				// must come before reading, or the string comes back empty.
				MemoryStream oMemStream = new MemoryStream(2048); //2kb 
                XmlTextWriter oXwriterWorkspace = new XmlTextWriter(oMemStream, System.Text.Encoding.UTF8);
				
				m_oMainWND.Workspace.Serialize(oXwriterWorkspace, m_oMainWND.Camera);
				oXwriterWorkspace.Flush();
				oMemStream.Position = 0;

				StreamReader oMemReader = new StreamReader(oMemStream, System.Text.Encoding.UTF8);
				string s = oMemReader.ReadToEnd();  
				oMemStream.Close();
				oXwriterWorkspace.Close();
				oXwriterWorkspace = null;

				oXwriter.WriteAttributeString("GlobeWorkspace", s);
			}

			// Zones are written every time, even without a workspace, under the name
			// PrepareAvailableZones reads.
			MemoryStream memStreamZones = new MemoryStream(512); //512 bytes
            XmlTextWriter xwriterZones = new XmlTextWriter(memStreamZones, System.Text.Encoding.UTF8);

			m_oZones.Serialize(xwriterZones);
			xwriterZones.Flush();
			memStreamZones.Position = 0;

			StreamReader reader = new StreamReader(memStreamZones, System.Text.Encoding.UTF8);
            string strXml = reader.ReadToEnd();            
			memStreamZones.Close();
			xwriterZones.Close();
			xwriterZones = null;

			oXwriter.WriteAttributeString("AvailableZones", strXml);

			base.WriteAttributeString(oXwriter);
		}

		public override void ParseAttributeString(System.Xml.XPath.XPathNavigator oXreader)
		{            
            // A missing attribute comes back as an empty string, which leads to the default globe.
            if(m_oMainWND != null)
                PrepareWorkspace(oXreader.GetAttribute("GlobeWorkspace", string.Empty));

            PrepareAvailableZones(oXreader.GetAttribute("AvailableZones", string.Empty));

            base.ParseAttributeString(oXreader);
		}

        public override bool Initialize(IMapApplication oApplication)
        {
            // Kept for the aliases used when an identify click opens a zone workspace.
            m_oApplication = oApplication;
            return base.Initialize(oApplication);
        }

        public override void Terminate()
        {
            m_oApplication = null;
            // Disposes only the form's own globe workspace, not the attached window's.
            if (m_oMainWND.Workspace != null)
            {
                m_oMainWND.Workspace.OnCheckCameraState -= new c3dWorkspace.CheckCameraState(cWorkspace_OnCheckCameraState);

                m_oMainWND.Workspace.Close();
                m_oMainWND.Workspace.Dispose();
                m_oMainWND.Workspace = null;
            }

            base.Terminate();
        }

		public override void AttachWindow(cMapWndCtrl oMapWnd)
        {
            // Cleared first so that a window without a workspace leaves nothing attached.
            m_oMapWND = null;            
            if (oMapWnd == null || oMapWnd.Workspace == null)
                return;

			m_oMapWND = oMapWnd;
			tbIdentify.Enabled = true; 

            // Builds the default globe if no saved workspace was parsed before, because the alias
            // copy below needs one.
            PrepareWorkspace(null);
            m_oMainWND.Workspace.Aliases.Copy(m_oMapWND.Workspace.Aliases);

            base.AttachWindow(oMapWnd);
        }

        public override void DetachWindow()
        {
            if (m_oMapWND != null && m_oMapWND.Workspace != null)
            {
                // Identify is disabled because clicks would have no window to change.
                tbIdentify.Enabled = false;
                m_oMapWND = null;
            }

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
    }
}
