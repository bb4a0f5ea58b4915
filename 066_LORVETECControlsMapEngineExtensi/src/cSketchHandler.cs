/*
 * Implements a dockable map extension for freehand sketches. The user draws a sketch on the map,
 * names it, and the sketch is saved as a PNG with a georeference file in a temp folder. Saved
 * sketches are listed, and the selected one is drawn over the map. Initialize fills the list from
 * that folder. AttachWindow hooks the map's mouse-down, render and tool-change events, and
 * DetachWindow unhooks them. Selecting a list entry opens that file into the shared m_oImageFile.
 * OnAfterRenderWorkspace draws that file, and the zoom and delete buttons act on the same
 * selection.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;

using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Controls;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.WinFormsUI;


namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Summary description for cSketchHandler.
	/// </summary>
	public sealed class cSketchHandler : LORVETEC.Controls.MapEngine.IMapExtension
	{
		#region UI Controls
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.Label lblCaption0;
		private TopmostPanel oTopmostPanel;
		private System.Windows.Forms.ToolBarButton tbTrackSketch;
		private System.Windows.Forms.ToolBarButton tbDeleteSketch;
		private System.Windows.Forms.ToolBarButton tbZoomTo;
		internal cMapWndCtrl m_oMapWND = null;
		private IMapApplication m_oApplication = null;
		private System.Windows.Forms.ListBox lstSketchList;
		private c3dImageFile m_oImageFile = new c3dImageFile();
		/// <summary>
		/// Identifier cast to eUserToolTypes when the track button is pressed; OnChangeUserTool
		/// compares the map's current tool against it to keep the button state in step.
		/// </summary>
		private int m_oToolID_MyIdentify = 90107;
		#endregion

		/// <summary>
		/// Folder built from the system temp path; Initialize reads PNG files from it, and
		/// OnMouseDown creates it on the first save if it is missing.
		/// </summary>
		private static string SKETCH_PATH = FileHelper.NormalizeDirectory(Path.GetTempPath()) + "Sketchs\\";

		public cSketchHandler()
		{
			// Init buffer for localized string resources
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Text = LORVETEC.Data.ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cSketchHandler));
			this.tlbToolBar = new System.Windows.Forms.ToolBar();
			this.tbTrackSketch = new System.Windows.Forms.ToolBarButton();
			this.tbDeleteSketch = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lstSketchList = new System.Windows.Forms.ListBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.oTopmostPanel = new LORVETEC.Controls.TopmostPanel();
			this.tbZoomTo = new System.Windows.Forms.ToolBarButton();
			this.oTopmostPanel.SuspendLayout();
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
																						   this.tbTrackSketch,
																						   this.tbDeleteSketch,
																						   this.tbZoomTo,
																						   this.tbSeparator0});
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
			// tbTrackSketch
			// 
			this.tbTrackSketch.Enabled = ((bool)(resources.GetObject("tbTrackSketch.Enabled")));
			this.tbTrackSketch.ImageIndex = ((int)(resources.GetObject("tbTrackSketch.ImageIndex")));
			this.tbTrackSketch.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbTrackSketch.Tag = "tbTrackSketch";
			this.tbTrackSketch.Text = resources.GetString("tbTrackSketch.Text");
			this.tbTrackSketch.ToolTipText = resources.GetString("tbTrackSketch.ToolTipText");
			this.tbTrackSketch.Visible = ((bool)(resources.GetObject("tbTrackSketch.Visible")));
			// 
			// tbDeleteSketch
			// 
			this.tbDeleteSketch.Enabled = ((bool)(resources.GetObject("tbDeleteSketch.Enabled")));
			this.tbDeleteSketch.ImageIndex = ((int)(resources.GetObject("tbDeleteSketch.ImageIndex")));
			this.tbDeleteSketch.Tag = "tbDeleteSketch";
			this.tbDeleteSketch.Text = resources.GetString("tbDeleteSketch.Text");
			this.tbDeleteSketch.ToolTipText = resources.GetString("tbDeleteSketch.ToolTipText");
			this.tbDeleteSketch.Visible = ((bool)(resources.GetObject("tbDeleteSketch.Visible")));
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
			// lstSketchList
			// 
			this.lstSketchList.AccessibleDescription = resources.GetString("lstSketchList.AccessibleDescription");
			this.lstSketchList.AccessibleName = resources.GetString("lstSketchList.AccessibleName");
			this.lstSketchList.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstSketchList.Anchor")));
			this.lstSketchList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstSketchList.BackgroundImage")));
			this.lstSketchList.ColumnWidth = ((int)(resources.GetObject("lstSketchList.ColumnWidth")));
			this.lstSketchList.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstSketchList.Dock")));
			this.lstSketchList.Enabled = ((bool)(resources.GetObject("lstSketchList.Enabled")));
			this.lstSketchList.Font = ((System.Drawing.Font)(resources.GetObject("lstSketchList.Font")));
			this.lstSketchList.HorizontalExtent = ((int)(resources.GetObject("lstSketchList.HorizontalExtent")));
			this.lstSketchList.HorizontalScrollbar = ((bool)(resources.GetObject("lstSketchList.HorizontalScrollbar")));
			this.lstSketchList.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstSketchList.ImeMode")));
			this.lstSketchList.IntegralHeight = ((bool)(resources.GetObject("lstSketchList.IntegralHeight")));
			this.lstSketchList.ItemHeight = ((int)(resources.GetObject("lstSketchList.ItemHeight")));
			this.lstSketchList.Location = ((System.Drawing.Point)(resources.GetObject("lstSketchList.Location")));
			this.lstSketchList.Name = "lstSketchList";
			this.lstSketchList.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstSketchList.RightToLeft")));
			this.lstSketchList.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstSketchList.ScrollAlwaysVisible")));
			this.lstSketchList.Size = ((System.Drawing.Size)(resources.GetObject("lstSketchList.Size")));
			this.lstSketchList.Sorted = true;
			this.lstSketchList.TabIndex = ((int)(resources.GetObject("lstSketchList.TabIndex")));
			this.oToolTip.SetToolTip(this.lstSketchList, resources.GetString("lstSketchList.ToolTip"));
			this.lstSketchList.Visible = ((bool)(resources.GetObject("lstSketchList.Visible")));
			this.lstSketchList.SelectedIndexChanged += new System.EventHandler(this.lstSketchList_SelectedIndexChanged);
			// 
			// lblCaption0
			// 
			this.lblCaption0.AccessibleDescription = resources.GetString("lblCaption0.AccessibleDescription");
			this.lblCaption0.AccessibleName = resources.GetString("lblCaption0.AccessibleName");
			this.lblCaption0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption0.Anchor")));
			this.lblCaption0.AutoSize = ((bool)(resources.GetObject("lblCaption0.AutoSize")));
			this.lblCaption0.BackColor = System.Drawing.SystemColors.Control;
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
			// oTopmostPanel
			// 
			this.oTopmostPanel.AccessibleDescription = resources.GetString("oTopmostPanel.AccessibleDescription");
			this.oTopmostPanel.AccessibleName = resources.GetString("oTopmostPanel.AccessibleName");
			this.oTopmostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oTopmostPanel.Anchor")));
			this.oTopmostPanel.AutoScroll = ((bool)(resources.GetObject("oTopmostPanel.AutoScroll")));
			this.oTopmostPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oTopmostPanel.AutoScrollMargin")));
			this.oTopmostPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oTopmostPanel.AutoScrollMinSize")));
			this.oTopmostPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oTopmostPanel.BackgroundImage")));
			this.oTopmostPanel.Controls.Add(this.lstSketchList);
			this.oTopmostPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oTopmostPanel.Dock")));
			this.oTopmostPanel.Enabled = ((bool)(resources.GetObject("oTopmostPanel.Enabled")));
			this.oTopmostPanel.Font = ((System.Drawing.Font)(resources.GetObject("oTopmostPanel.Font")));
			this.oTopmostPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oTopmostPanel.ImeMode")));
			this.oTopmostPanel.Location = ((System.Drawing.Point)(resources.GetObject("oTopmostPanel.Location")));
			this.oTopmostPanel.Name = "oTopmostPanel";
			this.oTopmostPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oTopmostPanel.RightToLeft")));
			this.oTopmostPanel.Size = ((System.Drawing.Size)(resources.GetObject("oTopmostPanel.Size")));
			this.oTopmostPanel.TabIndex = ((int)(resources.GetObject("oTopmostPanel.TabIndex")));
			this.oTopmostPanel.Text = resources.GetString("oTopmostPanel.Text");
			this.oToolTip.SetToolTip(this.oTopmostPanel, resources.GetString("oTopmostPanel.ToolTip"));
			this.oTopmostPanel.TopmostSize = new System.Drawing.Size(0, 250);
			this.oTopmostPanel.Visible = ((bool)(resources.GetObject("oTopmostPanel.Visible")));
			this.oTopmostPanel.MouseEnter += new System.EventHandler(this.oTopmostPanel_OnMouseEnter);
			this.oTopmostPanel.MouseLeave += new System.EventHandler(this.oTopmostPanel_OnMouseLeave);
			// 
			// tbZoomTo
			// 
			this.tbZoomTo.Enabled = ((bool)(resources.GetObject("tbZoomTo.Enabled")));
			this.tbZoomTo.ImageIndex = ((int)(resources.GetObject("tbZoomTo.ImageIndex")));
			this.tbZoomTo.Tag = "tbZoomTo";
			this.tbZoomTo.Text = resources.GetString("tbZoomTo.Text");
			this.tbZoomTo.ToolTipText = resources.GetString("tbZoomTo.ToolTipText");
			this.tbZoomTo.Visible = ((bool)(resources.GetObject("tbZoomTo.Visible")));
			// 
			// cSketchHandler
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
			this.Controls.Add(this.oTopmostPanel);
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.tlbToolBar);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(88));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cSketchHandler";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.DockStateChanged += new System.EventHandler(this.OnDockStateChanged);
			this.oTopmostPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnDockStateChanged(object sender, System.EventArgs e)
		{
			// The toolbar divider is shown only while the panel is docked to the top or bottom
			// bar.
			tlbToolBar.Divider = DockHelper.IsDockTopBar(DockState) || DockHelper.IsDockBottomBar(DockState);
		}

		#region UIControls handlers
		private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (DesignMode || m_oMapWND == null)
				return;

			//new map image file
			if (e.Button.Equals(tbTrackSketch))
			{
                // Switching the map to this extension's tool is what lets OnMouseDown capture a
                // sketch, since it checks that the track button is pushed.
                m_oMapWND.UserTool = (eUserToolTypes)this.m_oToolID_MyIdentify;
				m_oMapWND.Cursor = System.Windows.Forms.Cursors.Cross;
				m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString("Application.PromptNewMessage");
			}
				//delete map image file
			else if (e.Button.Equals(tbDeleteSketch))
			{
				// The item is read before removal so its files can still be deleted afterwards.
				int nIndex = lstSketchList.SelectedIndex;

				_cSkecthInfo oSkecthInfo = (_cSkecthInfo)lstSketchList.SelectedItem;
				lstSketchList.Items.RemoveAt(lstSketchList.SelectedIndex);
				// Keeps the same position unless it now lies past the end, then takes the last
				// item. With 4 items, deleting index 3 leaves 3 items; 3 is not below 2, so index
				// 2 is selected. Setting SelectedIndex reruns lstSketchList_SelectedIndexChanged,
				// which opens the newly selected file.
				lstSketchList.SelectedIndex = (nIndex < (lstSketchList.Items.Count - 1)) ? nIndex : lstSketchList.Items.Count -1;

				oSkecthInfo.DeleteFile();
			}
				//zoom to selected image extent
			else if (e.Button.Equals(tbZoomTo) && m_oImageFile != null && m_oImageFile.IsOpen() && m_oMapWND != null)
			{
				// Zooms to a clone of the open image's extent.
				m_oMapWND.DoZoomToExtent(m_oImageFile.GetExtent().Clone());
			}
		}

		private void lstSketchList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The buttons are disabled before the open, so they stay off if Open throws. Index 0,
			// or no selection, closes the image instead.
			if (lstSketchList.SelectedIndex > 0)
			{
				tbZoomTo.Enabled = tbDeleteSketch.Enabled = false;
				_cSkecthInfo oSkecthInfo = (_cSkecthInfo)lstSketchList.SelectedItem;
				try
				{					
					m_oImageFile.Open(oSkecthInfo.FileName, true, m_oMapWND.Workspace);
					m_oImageFile.Transparency.Enabled = true;
					m_oImageFile.Transparency.BlendFactor = 100;
					// Black is made transparent with a range of 20, so the sketch background does
					// not hide the map beneath it.
					m_oImageFile.Transparency.TransparentColor = ClassHelper.ToRGB(0, 0, 0);        //Black;
					m_oImageFile.Transparency.TransparentRange = 20;
					m_oImageFile.Transparency.ApplyChanges();

					tbZoomTo.Enabled = tbDeleteSketch.Enabled = true;
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"),
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
			else
			{
				tbZoomTo.Enabled = tbDeleteSketch.Enabled = false;
				m_oImageFile.Close();
			}

			// Asks the workspace to redraw so OnAfterRenderWorkspace shows the new state; this
			// returns early when no map is attached.
			MapInvalidate(false);
		}

		private void oTopmostPanel_OnMouseEnter(object sender, System.EventArgs e)
		{
			;
		}

		private void oTopmostPanel_OnMouseLeave(object sender, System.EventArgs e)
		{
			// When the mouse leaves the panel, the list scrolls so the selected entry is at the
			// top.
			lstSketchList.TopIndex = lstSketchList.SelectedIndex;
		}

		#endregion

		#region Helper Methods
		/// <summary>
		/// Passing true invalidates the map window directly; passing false sends a NeedInvalidate
		/// notice through the workspace.
		/// </summary>
		private void MapInvalidate(bool bShowProgressMessage)
		{
			if (m_oMapWND == null || m_oMapWND.Workspace == null)
				return;

			if (bShowProgressMessage)
				m_oMapWND.Invalidate(true);
			else
				m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
		}

		private bool MapDefined()
		{
			return m_oMapWND != null && m_oMapWND.Workspace != null && !(m_oMapWND.DrawingEngine.IsTracking);
		}
		#endregion
		
		#region Base::MapExtension Overrides
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			base.WriteAttributeString(oXwriter);
		}

		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			base.ParseAttributeString(oXreader);
		}

		public override bool Initialize(IMapApplication oApplication)
		{
			m_oApplication = oApplication;

			// This text entry has no file behind it; DisplayName shows the text itself because no
			// such file exists.
			lstSketchList.Items.Add(new _cSkecthInfo(LORVETEC.Data.ResourceHelper.GetString("Application.PromptNoneSketch")));
			lstSketchList.DisplayMember = "DisplayName";
			lstSketchList.ValueMember = "Value";

			//load sketch file
			if (Directory.Exists(SKETCH_PATH))
			{
				string[] sFileNames = FileHelper.GetFileNames(SKETCH_PATH + "*.png", false);
				if (sFileNames != null && sFileNames.GetLength(0) > 0)
				{
					foreach (string s in sFileNames)
					{
						lstSketchList.Items.Add(new _cSkecthInfo(s));
					}
				}
			}

			// Setting the index raises SelectedIndexChanged, which opens or closes the image to
			// match the selection.
			lstSketchList.SelectedIndex = 0;
			lstSketchList.Focus();
			lstSketchList.Select();

			return base.Initialize(oApplication);
		}

		public override void Terminate()
		{
			lstSketchList.Items.Clear();
			lstSketchList.SelectedIndex = -1;
			m_oApplication = null;

			base.Terminate();
		}

		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// The field is cleared first, so a null window or null workspace leaves the extension
			// detached.
			m_oMapWND = null;
			if (oMapWnd == null || oMapWnd.Workspace == null)
				return;

			m_oMapWND = oMapWnd;
			m_oMapWND.MouseDown +=new MouseEventHandler(OnMouseDown);
			m_oMapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(OnAfterRenderWorkspace);
			m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);

			// If the open image belongs to another workspace, setting the selection to -1 and back
			// forces SelectedIndexChanged to reopen the file in the new workspace.
			if (m_oImageFile != null && m_oImageFile.IsOpen() && m_oImageFile.Workspace != m_oMapWND.Workspace)
			{
				int index = lstSketchList.SelectedIndex;
				lstSketchList.SelectedIndex = -1;
				lstSketchList.SelectedIndex = index;
			}
			tbTrackSketch.Enabled = true;
			lstSketchList.Enabled = true;

			 base.AttachWindow(oMapWnd);
		}

		public override void DetachWindow()
		{
			// Unhooks the same three handlers that AttachWindow added, then drops the window
			// reference.
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				m_oMapWND.MouseDown -= new MouseEventHandler(OnMouseDown);
				m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
				m_oMapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(OnAfterRenderWorkspace);
				m_oMapWND = null;
			}

			tbTrackSketch.Enabled = false;
			lstSketchList.Enabled = false;

			base.DetachWindow();
		}

		public override string GetDescription()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtDescription");
		}

		public override string GetExtensionName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtName");
		}

		public override string GetCategoryName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtCategory");
		}
		#endregion

		#region MapWindow Event Handlers.
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (m_oMapWND != null && tbTrackSketch.Enabled && tbTrackSketch.Pushed)
			{
				cExtent pExtent;
				// Both a bitmap and an extent are needed; if either is null, nothing is saved.
				Bitmap pBitmap = m_oMapWND.DrawingEngine.TrackSketch(false, Color.Red, out pExtent);
				if (pBitmap != null && pExtent != null)
				{
					try
					{
						// An empty name or a cancelled prompt skips saving; the text is used as
						// the file name without its extension.
						string sFileName = LORVETEC.Forms.InputTextDlg.InputText(LORVETEC.Data.ResourceHelper.GetString("Application.PromptKyImageFile"),
							LORVETEC.Data.ResourceHelper.GetString("Application.Title"), string.Empty);
						if (sFileName != null && sFileName.Length > 0)
						{
							// The extent passes through the workspace's ResetTransform before it
							// is written with the image.
							pExtent = (cExtent)m_oMapWND.Workspace.ResetTransform(pExtent);
							if (!Directory.Exists(SKETCH_PATH))
							{
								Directory.CreateDirectory(SKETCH_PATH);
							}

							string f = SKETCH_PATH + sFileName + ".png";
							pBitmap.Save(f);
							// Writes the georeference file beside the PNG, using the bitmap's
							// pixel size and the extent.
							c3dImageFile.SaveGorgRsrFile(f, pBitmap.Size, pExtent);
							pBitmap.Dispose();

							// Add returns the index where the entry landed in the sorted list;
							// selecting it opens and displays the new sketch.
							lstSketchList.SelectedIndex = lstSketchList.Items.Add(new _cSkecthInfo(f));
						}
					}
					catch (Exception ex)
					{
						System.Windows.Forms.MessageBox.Show(ex.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"),
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					}
				}
			}
		}

		private void OnChangeUserTool(eUserToolTypes eUserTool) 
		{
			// The button is pushed only while the map's tool equals this extension's id, so
			// choosing any other tool releases it.
			tbTrackSketch.Pushed = (int)eUserTool == m_oToolID_MyIdentify;
		}

		private void OnAfterRenderWorkspace(c3dCamera oCamera)
		{
			// The open sketch is drawn again after every workspace render, so it stays on top of
			// each redraw.
			if (m_oImageFile != null && m_oImageFile.IsOpen())
			{
				try
				{
					m_oMapWND.Workspace.Render(m_oImageFile);
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"),
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				}
			}
		}
		#endregion

		/// <summary>
		/// List entry wrapping one sketch path, or a prompt string with no file behind it.
		/// </summary>
		private class _cSkecthInfo
		{
			private string m_sFileName;

			public _cSkecthInfo(string sFileName)
			{
				m_sFileName = sFileName;
			}

			public string DisplayName
			{
				// Returns the raw string when it is null or names no existing file. Otherwise it
				// returns the bare file name, so "...\Sketchs\road.png" shows as "road".
				get { return (m_sFileName == null || !File.Exists(m_sFileName)) ? m_sFileName : Path.GetFileNameWithoutExtension(m_sFileName); }
			}

			public string FileName
			{
				get { return  m_sFileName; }
			}

			public override string ToString()
			{
				return this.DisplayName;
			}

			public string Value
			{
				get 
				{ 
					return m_sFileName;
				}
			}

			/// <summary>
			/// Deletes the PNG, then the files with the same base name and the .bmw, .jgw and .tfw
			/// extensions, in that order. For "road.png" it deletes road.png, road.bmw, road.jgw
			/// and road.tfw. An exception stops the remaining deletes and is not rethrown. Only
			/// full success sets the stored name to empty.
			/// </summary>
			public void DeleteFile()
			{
				try
				{
					File.Delete(m_sFileName);

					m_sFileName = Path.ChangeExtension(m_sFileName, ".bmw");	//bitmap world file
					File.Delete(m_sFileName);

					m_sFileName = Path.ChangeExtension(m_sFileName, ".jgw");	//jpg world file
					File.Delete(m_sFileName);

					m_sFileName = Path.ChangeExtension(m_sFileName, ".tfw");	//tiff world file
					File.Delete(m_sFileName);

					m_sFileName = string.Empty;
				}
				catch (Exception ex)
				{
					string s = ex.Message;
				}
			}
		}
	}
}
