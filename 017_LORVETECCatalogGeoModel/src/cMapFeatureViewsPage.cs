/*
 * A property page for editing a list of feature views, each with a minimum scale, a maximum scale
 * and a symbol, shown one at a time and stepped through with a horizontal scroll bar. All edits go
 * to a working list built from the reference list, and the reference list is only changed in
 * UpdateData. The form holds one view at a time, so every move to another view first saves the
 * form into the current index with SaveFtViewSymbol and then loads the new index with
 * LoadFtViewSymbol. IsDirty also saves first, so unsaved text box values are included in its
 * comparison.
 */
namespace LORVETEC.Catalog.GeoModel
{
	internal class cMapFeatureViewsPage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		#region Constructor/Destructor
		public cMapFeatureViewsPage(cMapFeatureViews oRefObject, cMapFeature oFeature, LORVETEC.Graphics.GeomEngine.cGisFile oOwnerFile)
		{
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			InitializeComponent();
		
			// Each frame's window long at the same offset is read and ORed with a flag bit, so the
			// bits already set are kept.
			LORVETEC.Graphics.Win32.Win32.SetWindowLong(frmFrame0.Handle, -20, 131072 | LORVETEC.Graphics.Win32.Win32.GetWindowLong(this.frmFrame0.Handle, -20));
			LORVETEC.Graphics.Win32.Win32.SetWindowLong(frmFrame1.Handle, -20, 131072 | LORVETEC.Graphics.Win32.Win32.GetWindowLong(this.frmFrame1.Handle, -20));

			m_oRefObject	= oRefObject;
			// The working list, not the reference list, is what the page edits.
			m_oTmpObject		= new cMapFeatureViews(m_oRefObject);
			oSymbolUI.Initialize(oFeature, oOwnerFile, true);			
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapFeatureViewsPage));
			this.scbScrollBar = new System.Windows.Forms.HScrollBar();
			this.cmdAddFtView = new System.Windows.Forms.Button();
			this.cmdDelFtView = new System.Windows.Forms.Button();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtMaxScale = new System.Windows.Forms.TextBox();
			this.txtMinScale = new System.Windows.Forms.TextBox();
			this.frmFrame0 = new System.Windows.Forms.Panel();
			this.oSymbolUI = new LORVETEC.Catalog.GeoModel.cMapSymbolUI();
			this.frmFrame1 = new System.Windows.Forms.Panel();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lblItemCount = new System.Windows.Forms.Label();
			this.frmFrame0.SuspendLayout();
			this.SuspendLayout();
			// 
			// scbScrollBar
			// 
			this.scbScrollBar.AccessibleDescription = resources.GetString("scbScrollBar.AccessibleDescription");
			this.scbScrollBar.AccessibleName = resources.GetString("scbScrollBar.AccessibleName");
			this.scbScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("scbScrollBar.Anchor")));
			this.scbScrollBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("scbScrollBar.BackgroundImage")));
			this.scbScrollBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("scbScrollBar.Dock")));
			this.scbScrollBar.Enabled = ((bool)(resources.GetObject("scbScrollBar.Enabled")));
			this.scbScrollBar.Font = ((System.Drawing.Font)(resources.GetObject("scbScrollBar.Font")));
			this.scbScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("scbScrollBar.ImeMode")));
			this.scbScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("scbScrollBar.Location")));
			this.scbScrollBar.Name = "scbScrollBar";
			this.scbScrollBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("scbScrollBar.RightToLeft")));
			this.scbScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("scbScrollBar.Size")));
			this.scbScrollBar.TabIndex = ((int)(resources.GetObject("scbScrollBar.TabIndex")));
			this.oToolTip.SetToolTip(this.scbScrollBar, resources.GetString("scbScrollBar.ToolTip"));
			this.scbScrollBar.Visible = ((bool)(resources.GetObject("scbScrollBar.Visible")));
			this.scbScrollBar.ValueChanged += new System.EventHandler(this.scbScrollBar_ValueChanged);
			// 
			// cmdAddFtView
			// 
			this.cmdAddFtView.AccessibleDescription = resources.GetString("cmdAddFtView.AccessibleDescription");
			this.cmdAddFtView.AccessibleName = resources.GetString("cmdAddFtView.AccessibleName");
			this.cmdAddFtView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAddFtView.Anchor")));
			this.cmdAddFtView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAddFtView.BackgroundImage")));
			this.cmdAddFtView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAddFtView.Dock")));
			this.cmdAddFtView.Enabled = ((bool)(resources.GetObject("cmdAddFtView.Enabled")));
			this.cmdAddFtView.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAddFtView.FlatStyle")));
			this.cmdAddFtView.Font = ((System.Drawing.Font)(resources.GetObject("cmdAddFtView.Font")));
			this.cmdAddFtView.Image = ((System.Drawing.Image)(resources.GetObject("cmdAddFtView.Image")));
			this.cmdAddFtView.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddFtView.ImageAlign")));
			this.cmdAddFtView.ImageIndex = ((int)(resources.GetObject("cmdAddFtView.ImageIndex")));
			this.cmdAddFtView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAddFtView.ImeMode")));
			this.cmdAddFtView.Location = ((System.Drawing.Point)(resources.GetObject("cmdAddFtView.Location")));
			this.cmdAddFtView.Name = "cmdAddFtView";
			this.cmdAddFtView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAddFtView.RightToLeft")));
			this.cmdAddFtView.Size = ((System.Drawing.Size)(resources.GetObject("cmdAddFtView.Size")));
			this.cmdAddFtView.TabIndex = ((int)(resources.GetObject("cmdAddFtView.TabIndex")));
			this.cmdAddFtView.Text = resources.GetString("cmdAddFtView.Text");
			this.cmdAddFtView.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddFtView.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdAddFtView, resources.GetString("cmdAddFtView.ToolTip"));
			this.cmdAddFtView.Visible = ((bool)(resources.GetObject("cmdAddFtView.Visible")));
			this.cmdAddFtView.Click += new System.EventHandler(this.cmdAddFtView_Click);
			// 
			// cmdDelFtView
			// 
			this.cmdDelFtView.AccessibleDescription = resources.GetString("cmdDelFtView.AccessibleDescription");
			this.cmdDelFtView.AccessibleName = resources.GetString("cmdDelFtView.AccessibleName");
			this.cmdDelFtView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdDelFtView.Anchor")));
			this.cmdDelFtView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDelFtView.BackgroundImage")));
			this.cmdDelFtView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdDelFtView.Dock")));
			this.cmdDelFtView.Enabled = ((bool)(resources.GetObject("cmdDelFtView.Enabled")));
			this.cmdDelFtView.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdDelFtView.FlatStyle")));
			this.cmdDelFtView.Font = ((System.Drawing.Font)(resources.GetObject("cmdDelFtView.Font")));
			this.cmdDelFtView.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelFtView.Image")));
			this.cmdDelFtView.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelFtView.ImageAlign")));
			this.cmdDelFtView.ImageIndex = ((int)(resources.GetObject("cmdDelFtView.ImageIndex")));
			this.cmdDelFtView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdDelFtView.ImeMode")));
			this.cmdDelFtView.Location = ((System.Drawing.Point)(resources.GetObject("cmdDelFtView.Location")));
			this.cmdDelFtView.Name = "cmdDelFtView";
			this.cmdDelFtView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdDelFtView.RightToLeft")));
			this.cmdDelFtView.Size = ((System.Drawing.Size)(resources.GetObject("cmdDelFtView.Size")));
			this.cmdDelFtView.TabIndex = ((int)(resources.GetObject("cmdDelFtView.TabIndex")));
			this.cmdDelFtView.Text = resources.GetString("cmdDelFtView.Text");
			this.cmdDelFtView.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelFtView.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdDelFtView, resources.GetString("cmdDelFtView.ToolTip"));
			this.cmdDelFtView.Visible = ((bool)(resources.GetObject("cmdDelFtView.Visible")));
			this.cmdDelFtView.Click += new System.EventHandler(this.cmdDelFtView_Click);
			// 
			// txtMaxScale
			// 
			this.txtMaxScale.AccessibleDescription = resources.GetString("txtMaxScale.AccessibleDescription");
			this.txtMaxScale.AccessibleName = resources.GetString("txtMaxScale.AccessibleName");
			this.txtMaxScale.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtMaxScale.Anchor")));
			this.txtMaxScale.AutoSize = ((bool)(resources.GetObject("txtMaxScale.AutoSize")));
			this.txtMaxScale.BackColor = System.Drawing.SystemColors.Info;
			this.txtMaxScale.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtMaxScale.BackgroundImage")));
			this.txtMaxScale.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtMaxScale.Dock")));
			this.txtMaxScale.Enabled = ((bool)(resources.GetObject("txtMaxScale.Enabled")));
			this.txtMaxScale.Font = ((System.Drawing.Font)(resources.GetObject("txtMaxScale.Font")));
			this.txtMaxScale.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtMaxScale.ImeMode")));
			this.txtMaxScale.Location = ((System.Drawing.Point)(resources.GetObject("txtMaxScale.Location")));
			this.txtMaxScale.MaxLength = ((int)(resources.GetObject("txtMaxScale.MaxLength")));
			this.txtMaxScale.Multiline = ((bool)(resources.GetObject("txtMaxScale.Multiline")));
			this.txtMaxScale.Name = "txtMaxScale";
			this.txtMaxScale.PasswordChar = ((char)(resources.GetObject("txtMaxScale.PasswordChar")));
			this.txtMaxScale.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtMaxScale.RightToLeft")));
			this.txtMaxScale.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtMaxScale.ScrollBars")));
			this.txtMaxScale.Size = ((System.Drawing.Size)(resources.GetObject("txtMaxScale.Size")));
			this.txtMaxScale.TabIndex = ((int)(resources.GetObject("txtMaxScale.TabIndex")));
			this.txtMaxScale.Text = resources.GetString("txtMaxScale.Text");
			this.txtMaxScale.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtMaxScale.TextAlign")));
			this.oToolTip.SetToolTip(this.txtMaxScale, resources.GetString("txtMaxScale.ToolTip"));
			this.txtMaxScale.Visible = ((bool)(resources.GetObject("txtMaxScale.Visible")));
			this.txtMaxScale.WordWrap = ((bool)(resources.GetObject("txtMaxScale.WordWrap")));
			// 
			// txtMinScale
			// 
			this.txtMinScale.AccessibleDescription = resources.GetString("txtMinScale.AccessibleDescription");
			this.txtMinScale.AccessibleName = resources.GetString("txtMinScale.AccessibleName");
			this.txtMinScale.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtMinScale.Anchor")));
			this.txtMinScale.AutoSize = ((bool)(resources.GetObject("txtMinScale.AutoSize")));
			this.txtMinScale.BackColor = System.Drawing.SystemColors.Info;
			this.txtMinScale.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtMinScale.BackgroundImage")));
			this.txtMinScale.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtMinScale.Dock")));
			this.txtMinScale.Enabled = ((bool)(resources.GetObject("txtMinScale.Enabled")));
			this.txtMinScale.Font = ((System.Drawing.Font)(resources.GetObject("txtMinScale.Font")));
			this.txtMinScale.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtMinScale.ImeMode")));
			this.txtMinScale.Location = ((System.Drawing.Point)(resources.GetObject("txtMinScale.Location")));
			this.txtMinScale.MaxLength = ((int)(resources.GetObject("txtMinScale.MaxLength")));
			this.txtMinScale.Multiline = ((bool)(resources.GetObject("txtMinScale.Multiline")));
			this.txtMinScale.Name = "txtMinScale";
			this.txtMinScale.PasswordChar = ((char)(resources.GetObject("txtMinScale.PasswordChar")));
			this.txtMinScale.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtMinScale.RightToLeft")));
			this.txtMinScale.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtMinScale.ScrollBars")));
			this.txtMinScale.Size = ((System.Drawing.Size)(resources.GetObject("txtMinScale.Size")));
			this.txtMinScale.TabIndex = ((int)(resources.GetObject("txtMinScale.TabIndex")));
			this.txtMinScale.Text = resources.GetString("txtMinScale.Text");
			this.txtMinScale.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtMinScale.TextAlign")));
			this.oToolTip.SetToolTip(this.txtMinScale, resources.GetString("txtMinScale.ToolTip"));
			this.txtMinScale.Visible = ((bool)(resources.GetObject("txtMinScale.Visible")));
			this.txtMinScale.WordWrap = ((bool)(resources.GetObject("txtMinScale.WordWrap")));
			// 
			// frmFrame0
			// 
			this.frmFrame0.AccessibleDescription = resources.GetString("frmFrame0.AccessibleDescription");
			this.frmFrame0.AccessibleName = resources.GetString("frmFrame0.AccessibleName");
			this.frmFrame0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame0.Anchor")));
			this.frmFrame0.AutoScroll = ((bool)(resources.GetObject("frmFrame0.AutoScroll")));
			this.frmFrame0.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrame0.AutoScrollMargin")));
			this.frmFrame0.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrame0.AutoScrollMinSize")));
			this.frmFrame0.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame0.BackgroundImage")));
			this.frmFrame0.Controls.Add(this.oSymbolUI);
			this.frmFrame0.Controls.Add(this.frmFrame1);
			this.frmFrame0.Controls.Add(this.txtMaxScale);
			this.frmFrame0.Controls.Add(this.txtMinScale);
			this.frmFrame0.Controls.Add(this.lblCaption1);
			this.frmFrame0.Controls.Add(this.lblCaption0);
			this.frmFrame0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame0.Dock")));
			this.frmFrame0.Enabled = ((bool)(resources.GetObject("frmFrame0.Enabled")));
			this.frmFrame0.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame0.Font")));
			this.frmFrame0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame0.ImeMode")));
			this.frmFrame0.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame0.Location")));
			this.frmFrame0.Name = "frmFrame0";
			this.frmFrame0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame0.RightToLeft")));
			this.frmFrame0.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame0.Size")));
			this.frmFrame0.TabIndex = ((int)(resources.GetObject("frmFrame0.TabIndex")));
			this.frmFrame0.Text = resources.GetString("frmFrame0.Text");
			this.oToolTip.SetToolTip(this.frmFrame0, resources.GetString("frmFrame0.ToolTip"));
			this.frmFrame0.Visible = ((bool)(resources.GetObject("frmFrame0.Visible")));
			// 
			// oSymbolUI
			// 
			this.oSymbolUI.AccessibleDescription = resources.GetString("oSymbolUI.AccessibleDescription");
			this.oSymbolUI.AccessibleName = resources.GetString("oSymbolUI.AccessibleName");
			this.oSymbolUI.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oSymbolUI.Anchor")));
			this.oSymbolUI.AutoScroll = ((bool)(resources.GetObject("oSymbolUI.AutoScroll")));
			this.oSymbolUI.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oSymbolUI.AutoScrollMargin")));
			this.oSymbolUI.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oSymbolUI.AutoScrollMinSize")));
			this.oSymbolUI.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oSymbolUI.BackgroundImage")));
			this.oSymbolUI.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oSymbolUI.Dock")));
			this.oSymbolUI.Enabled = ((bool)(resources.GetObject("oSymbolUI.Enabled")));
			this.oSymbolUI.Font = ((System.Drawing.Font)(resources.GetObject("oSymbolUI.Font")));
			this.oSymbolUI.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oSymbolUI.ImeMode")));
			this.oSymbolUI.Location = ((System.Drawing.Point)(resources.GetObject("oSymbolUI.Location")));
			this.oSymbolUI.Name = "oSymbolUI";
			this.oSymbolUI.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oSymbolUI.RightToLeft")));
			this.oSymbolUI.Size = ((System.Drawing.Size)(resources.GetObject("oSymbolUI.Size")));
			this.oSymbolUI.TabIndex = ((int)(resources.GetObject("oSymbolUI.TabIndex")));
			this.oToolTip.SetToolTip(this.oSymbolUI, resources.GetString("oSymbolUI.ToolTip"));
			this.oSymbolUI.Visible = ((bool)(resources.GetObject("oSymbolUI.Visible")));
			// 
			// frmFrame1
			// 
			this.frmFrame1.AccessibleDescription = resources.GetString("frmFrame1.AccessibleDescription");
			this.frmFrame1.AccessibleName = resources.GetString("frmFrame1.AccessibleName");
			this.frmFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame1.Anchor")));
			this.frmFrame1.AutoScroll = ((bool)(resources.GetObject("frmFrame1.AutoScroll")));
			this.frmFrame1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrame1.AutoScrollMargin")));
			this.frmFrame1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrame1.AutoScrollMinSize")));
			this.frmFrame1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame1.BackgroundImage")));
			this.frmFrame1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame1.Dock")));
			this.frmFrame1.Enabled = ((bool)(resources.GetObject("frmFrame1.Enabled")));
			this.frmFrame1.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame1.Font")));
			this.frmFrame1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame1.ImeMode")));
			this.frmFrame1.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame1.Location")));
			this.frmFrame1.Name = "frmFrame1";
			this.frmFrame1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame1.RightToLeft")));
			this.frmFrame1.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame1.Size")));
			this.frmFrame1.TabIndex = ((int)(resources.GetObject("frmFrame1.TabIndex")));
			this.frmFrame1.Text = resources.GetString("frmFrame1.Text");
			this.oToolTip.SetToolTip(this.frmFrame1, resources.GetString("frmFrame1.ToolTip"));
			this.frmFrame1.Visible = ((bool)(resources.GetObject("frmFrame1.Visible")));
			// 
			// lblCaption1
			// 
			this.lblCaption1.AccessibleDescription = resources.GetString("lblCaption1.AccessibleDescription");
			this.lblCaption1.AccessibleName = resources.GetString("lblCaption1.AccessibleName");
			this.lblCaption1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption1.Anchor")));
			this.lblCaption1.AutoSize = ((bool)(resources.GetObject("lblCaption1.AutoSize")));
			this.lblCaption1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption1.Dock")));
			this.lblCaption1.Enabled = ((bool)(resources.GetObject("lblCaption1.Enabled")));
			this.lblCaption1.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption1.Font")));
			this.lblCaption1.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption1.Image")));
			this.lblCaption1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption1.ImageAlign")));
			this.lblCaption1.ImageIndex = ((int)(resources.GetObject("lblCaption1.ImageIndex")));
			this.lblCaption1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption1.ImeMode")));
			this.lblCaption1.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption1.Location")));
			this.lblCaption1.Name = "lblCaption1";
			this.lblCaption1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption1.RightToLeft")));
			this.lblCaption1.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption1.Size")));
			this.lblCaption1.TabIndex = ((int)(resources.GetObject("lblCaption1.TabIndex")));
			this.lblCaption1.Text = resources.GetString("lblCaption1.Text");
			this.lblCaption1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption1.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption1, resources.GetString("lblCaption1.ToolTip"));
			this.lblCaption1.Visible = ((bool)(resources.GetObject("lblCaption1.Visible")));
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
			// lblItemCount
			// 
			this.lblItemCount.AccessibleDescription = resources.GetString("lblItemCount.AccessibleDescription");
			this.lblItemCount.AccessibleName = resources.GetString("lblItemCount.AccessibleName");
			this.lblItemCount.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblItemCount.Anchor")));
			this.lblItemCount.AutoSize = ((bool)(resources.GetObject("lblItemCount.AutoSize")));
			this.lblItemCount.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblItemCount.Dock")));
			this.lblItemCount.Enabled = ((bool)(resources.GetObject("lblItemCount.Enabled")));
			this.lblItemCount.Font = ((System.Drawing.Font)(resources.GetObject("lblItemCount.Font")));
			this.lblItemCount.Image = ((System.Drawing.Image)(resources.GetObject("lblItemCount.Image")));
			this.lblItemCount.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblItemCount.ImageAlign")));
			this.lblItemCount.ImageIndex = ((int)(resources.GetObject("lblItemCount.ImageIndex")));
			this.lblItemCount.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblItemCount.ImeMode")));
			this.lblItemCount.Location = ((System.Drawing.Point)(resources.GetObject("lblItemCount.Location")));
			this.lblItemCount.Name = "lblItemCount";
			this.lblItemCount.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblItemCount.RightToLeft")));
			this.lblItemCount.Size = ((System.Drawing.Size)(resources.GetObject("lblItemCount.Size")));
			this.lblItemCount.TabIndex = ((int)(resources.GetObject("lblItemCount.TabIndex")));
			this.lblItemCount.Text = resources.GetString("lblItemCount.Text");
			this.lblItemCount.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblItemCount.TextAlign")));
			this.oToolTip.SetToolTip(this.lblItemCount, resources.GetString("lblItemCount.ToolTip"));
			this.lblItemCount.Visible = ((bool)(resources.GetObject("lblItemCount.Visible")));
			// 
			// cMapFeatureViewsPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.cmdDelFtView);
			this.Controls.Add(this.cmdAddFtView);
			this.Controls.Add(this.scbScrollBar);
			this.Controls.Add(this.lblItemCount);
			this.Controls.Add(this.frmFrame0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cMapFeatureViewsPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.frmFrame0.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		#region Others
		private void LoadFtViewSymbol(int index, int indexChild)
		{
			// Out-of-range indexes are ignored, which covers m_iCurrentIndex being -1 before
			// Initialize runs.
			if (m_oTmpObject == null || index < 0 || index >= m_oTmpObject.Count)
				return;
			
			m_iCurrentIndex=index;

			// The label shows a 1-based position, so index 0 of 3 reads as 1 of 3.
			lblItemCount.Text	= string.Format(LORVETEC.Data.ResourceHelper.GetString("MapSymbol.RangesCount"), m_iCurrentIndex + 1, m_oTmpObject.Count);
			cmdAddFtView.Enabled = (m_oTmpObject.Count > 0);
			// Deleting needs at least two views, so the list can never be emptied through this
			// page.
			cmdDelFtView.Enabled = (m_oTmpObject.Count > 1);

			cMapFeatureView		oFtView;

			oFtView = m_oTmpObject[index];
			
			txtMinScale.Text = oFtView.MinScale.ToString();
			txtMaxScale.Text = oFtView.MaxScale.ToString();

			oSymbolUI.ReleaseSymbol();
			oSymbolUI.LoadSymbol(oFtView.Symbol, true);
			// The index and the form are updated before the scroll bar, so any ValueChanged this
			// raises saves and reloads the same view and cannot overwrite a different one.
			scbScrollBar.Value = m_iCurrentIndex;
		}
		private void SaveFtViewSymbol(int index)
		{
			if (m_oTmpObject == null || index < 0 || index >= m_oTmpObject.Count)
				return;

			cMapFeatureView		oFtView;

			oFtView = m_oTmpObject[index];
			oFtView.MinScale = System.ClassHelper.ToInt32(txtMinScale.Text);
			oFtView.MaxScale = System.ClassHelper.ToInt32(txtMaxScale.Text);
			// The symbol editor saves first, so that NormalizedSymbol returns the latest edits.
			oSymbolUI.SaveSymbol();
			oFtView.Symbol = oSymbolUI.NormalizedSymbol();
		}
		#endregion
		#region IPropertyPage implementation
		/// <summary>
		/// Gets the title of the IPropertyPage
		/// </summary>
		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.PromptSymbology");
		}
		/// <summary>
		/// Gets wether the value in a IPropertyPage has been changed
		/// </summary>
		public override bool IsDirty()
		{
			// The form is saved into the working list first, so edits not yet saved count as
			// changes.
			SaveFtViewSymbol(m_iCurrentIndex);
			return !m_oTmpObject.Equals(m_oRefObject);
		}
		/// <summary>
		/// Intializes the IPropertyPage
		/// </summary>
		public override void Initialize()
		{
			LoadFtViewSymbol(0, 0);
		}
		/// <summary>
		/// Applies changes from the IPropertyPage
		/// </summary>
		public override void UpdateData()
		{
			if (m_oTmpObject == null)
				return;

			SaveFtViewSymbol(m_iCurrentIndex);
			m_oRefObject.Dispose();
			// The reference list takes the working list's content, and the working list is then
			// cleared and dropped.
			m_oRefObject.Copy(m_oTmpObject);
			//Dispose temporary object.
			m_oTmpObject.Clear();
			m_oTmpObject = null;
		}
		/// <summary>
		/// Cancels changes from the IPropertyPage
		/// </summary>
		public override void CancelData()
		{
			m_oTmpObject.Clear();
			m_oTmpObject = null;
		}
		/// <summary>
		/// Checks to see whether the IPropertyPage can edit the passed in object
		/// </summary>
		public override bool HandleObject(object oRefObject)
		{
			// This is a reference comparison: only the exact object given to the constructor is
			// handled.
			return (m_oRefObject == oRefObject);
		}

		#endregion		
		#region Event Handlers
		private void cmdAddFtView_Click(object sender, System.EventArgs e)
		{
			//Trigger LostFocus event.
			this.frmFrame0.Focus();
			//Save current map symbol.
			SaveFtViewSymbol(m_iCurrentIndex);
			//Add symbol to new range at bottom of list
			cMapFeatureView oNewFtView = new cMapFeatureView(m_oTmpObject[m_oTmpObject.Count - 1]);
			// The new view starts where the last one ends, so a last view of 5000-10000 gives
			// 10000-11000, with the description "10000-11000".
			oNewFtView.MinScale = oNewFtView.MaxScale;
			oNewFtView.MaxScale += 1000;
			oNewFtView.Description = string.Format("{0}-{1}", oNewFtView.MinScale, oNewFtView.MaxScale);
			m_oTmpObject.Add(oNewFtView);
			//Set focus to new range
			LoadFtViewSymbol(m_oTmpObject.Count - 1, 0);
		}

		/// <summary>
		/// The button is only enabled with two or more views, so at least one remains after
		/// removal.
		/// </summary>
		private void cmdDelFtView_Click(object sender, System.EventArgs e)
		{
			//Trigger LostFocus event.
			this.frmFrame0.Focus();
			//Remove symbol from list
			m_oTmpObject.RemoveAt(m_iCurrentIndex);
			//Refresh to new range index.
			LoadFtViewSymbol((m_iCurrentIndex == m_oTmpObject.Count) ? (m_oTmpObject.Count - 1) : m_iCurrentIndex, 0);
		}

		private void scbScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			// A value past the end is clamped to the last index. Setting it raises ValueChanged
			// again, and that call takes the else branch.
			if (scbScrollBar.Value >= m_oTmpObject.Count)
				scbScrollBar.Value = m_oTmpObject.Count - 1;
			else
			{
				//Save current map symbol.
				SaveFtViewSymbol(m_iCurrentIndex);
				//Get selected symbol
				LoadFtViewSymbol(scbScrollBar.Value, 0);
			}
		}		
		#endregion
		#region Data member
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.HScrollBar scbScrollBar;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label lblItemCount;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.TextBox txtMaxScale;
		private System.Windows.Forms.TextBox txtMinScale;
		private System.Windows.Forms.Panel frmFrame1;
		private System.Windows.Forms.Panel frmFrame0;
		private System.Windows.Forms.Button cmdAddFtView;
		private System.Windows.Forms.Button cmdDelFtView;
		private cMapSymbolUI oSymbolUI;
		#endregion
		#region Protected data members
		protected cMapFeatureViews	m_oRefObject;
		protected cMapFeatureViews	m_oTmpObject;
		/// <summary>
		/// Stays -1 until Initialize loads index 0.
		/// </summary>
		protected int				m_iCurrentIndex = -1;
		#endregion
	}
}
