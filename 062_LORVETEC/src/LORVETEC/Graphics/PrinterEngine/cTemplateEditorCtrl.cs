/*
 * A user control that lists a print document's editable template items as name/value rows and lets
 * the user edit the values, pick an output quality and choose a drawing scale. Initialize attaches
 * the document, which every handler then shares, and fills the list. It skips items that are not
 * editable and keeps each item in its row's Tag. Selecting a row lays either a text box (text
 * items) or a file button (picture items) over the value cell, placed with GetItemRect. Edits are
 * written back to the item's ContextValue and to the row's second column. Quality changes go
 * straight to the document, while the scale is only read on demand through SelectedScale.
 */
using System;
using System.IO;
using System.Drawing; 
using System.ComponentModel;
using System.Windows.Forms; 
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
    {
    /// <summary>
    /// cTemplateEditorCtrl export definition
    /// </summary>
    internal class cTemplateEditorCtrl : System.Windows.Forms.UserControl
        {
        #region Attributes
        private System.Windows.Forms.CheckBox chkShowLegend;
        private System.Windows.Forms.ToolTip oToolTip;
        private System.Windows.Forms.ComboBox lstScales;
        private System.Windows.Forms.ColumnHeader colHeaderName;
        private System.Windows.Forms.ColumnHeader colHeaderValue;
        private System.Windows.Forms.ListView treListItems;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Button cmdSelectImageFile;
        private System.Windows.Forms.Label lblCaption1;
        private System.Windows.Forms.Label lblCaption0;
        private System.Windows.Forms.ComboBox lstQualityTypes;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays null until Initialize is given a document; the quality handler does nothing while
        /// it is null.
        /// </summary>
        private cPrintDocument m_oPrintDocument;
        #endregion

        public cTemplateEditorCtrl()
            {
            // Must run before the quality captions below are fetched through ResourceHelper.
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");
            InitializeComponent();

            // Scale factors
            this.lstScales.Items.Add("< Actual >");
            // Entries use '.' as the thousands separator. The SelectedScale getter strips '.' and
            // ',' to parse them, and its setter matches them against "#,##0" formatted text. Index
            // 0 is the "< Actual >" placeholder, which is never parsed.
            this.lstScales.Items.Add("100");
            this.lstScales.Items.Add("200");
            this.lstScales.Items.Add("500");
            this.lstScales.Items.Add("1.000");
            this.lstScales.Items.Add("2.000");
            this.lstScales.Items.Add("2.500");
            this.lstScales.Items.Add("5.000");
            this.lstScales.Items.Add("10.000");
            this.lstScales.Items.Add("15.000");
            this.lstScales.Items.Add("20.000");
            this.lstScales.Items.Add("25.000");
            this.lstScales.Items.Add("50.000");
            this.lstScales.Items.Add("100.000");
            this.lstScales.Items.Add("200.000");
            this.lstScales.Items.Add("250.000");
            this.lstScales.Items.Add("500.000");
            this.lstScales.Items.Add("1.000.000");
            // Index 0 makes the SelectedScale getter fall back to the document's own scale.
            this.lstScales.SelectedIndex = 0;

            // Quality type
            lstQualityTypes.Items.Add(ResourceHelper.GetString("QualityOutput.Lowest"));
            lstQualityTypes.Items.Add(ResourceHelper.GetString("QualityOutput.Normal"));
            lstQualityTypes.Items.Add(ResourceHelper.GetString("QualityOutput.Normal2"));
            lstQualityTypes.Items.Add(ResourceHelper.GetString("QualityOutput.Highest"));
            // The order of these items must follow eQualityOutputTypes, because the combo index is
            // cast straight to and from that enum. Selecting index 1 here fires the change
            // handler, which does nothing while no document is attached.
            lstQualityTypes.SelectedIndex = 1;
            }

        #region Protected Methods
        /// <summary>
        ///  Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if ( disposing )
                {
                if ( components != null )
                    {
                    components.Dispose();
                    }
                }
            base.Dispose(disposing);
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (LORVETEC.Graphics.PrinterEngine.cTemplateEditorCtrl));
            this.chkShowLegend = new System.Windows.Forms.CheckBox();
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lstScales = new System.Windows.Forms.ComboBox();
            this.treListItems = new System.Windows.Forms.ListView();
            this.colHeaderName = new System.Windows.Forms.ColumnHeader();
            this.colHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.cmdSelectImageFile = new System.Windows.Forms.Button();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.lblCaption1 = new System.Windows.Forms.Label();
            this.lblCaption0 = new System.Windows.Forms.Label();
            this.lstQualityTypes = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // chkShowLegend
            // 
            this.chkShowLegend.AccessibleDescription = resources.GetString("chkShowLegend.AccessibleDescription");
            this.chkShowLegend.AccessibleName = resources.GetString("chkShowLegend.AccessibleName");
            this.chkShowLegend.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkShowLegend.Anchor")));
            this.chkShowLegend.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkShowLegend.Appearance")));
            this.chkShowLegend.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkShowLegend.BackgroundImage")));
            this.chkShowLegend.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShowLegend.CheckAlign")));
            this.chkShowLegend.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkShowLegend.Dock")));
            this.chkShowLegend.Enabled = ((bool)(resources.GetObject("chkShowLegend.Enabled")));
            this.chkShowLegend.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkShowLegend.FlatStyle")));
            this.chkShowLegend.Font = ((System.Drawing.Font)(resources.GetObject("chkShowLegend.Font")));
            this.chkShowLegend.Image = ((System.Drawing.Image)(resources.GetObject("chkShowLegend.Image")));
            this.chkShowLegend.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShowLegend.ImageAlign")));
            this.chkShowLegend.ImageIndex = ((int)(resources.GetObject("chkShowLegend.ImageIndex")));
            this.chkShowLegend.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkShowLegend.ImeMode")));
            this.chkShowLegend.Location = ((System.Drawing.Point)(resources.GetObject("chkShowLegend.Location")));
            this.chkShowLegend.Name = "chkShowLegend";
            this.chkShowLegend.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkShowLegend.RightToLeft")));
            this.chkShowLegend.Size = ((System.Drawing.Size)(resources.GetObject("chkShowLegend.Size")));
            this.chkShowLegend.TabIndex = ((int)(resources.GetObject("chkShowLegend.TabIndex")));
            this.chkShowLegend.Text = resources.GetString("chkShowLegend.Text");
            this.chkShowLegend.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShowLegend.TextAlign")));
            this.oToolTip.SetToolTip(this.chkShowLegend, resources.GetString("chkShowLegend.ToolTip"));
            this.chkShowLegend.Visible = ((bool)(resources.GetObject("chkShowLegend.Visible")));
            // 
            // lstScales
            // 
            this.lstScales.AccessibleDescription = resources.GetString("lstScales.AccessibleDescription");
            this.lstScales.AccessibleName = resources.GetString("lstScales.AccessibleName");
            this.lstScales.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstScales.Anchor")));
            this.lstScales.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstScales.BackgroundImage")));
            this.lstScales.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstScales.Dock")));
            this.lstScales.Enabled = ((bool)(resources.GetObject("lstScales.Enabled")));
            this.lstScales.Font = ((System.Drawing.Font)(resources.GetObject("lstScales.Font")));
            this.lstScales.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstScales.ImeMode")));
            this.lstScales.IntegralHeight = ((bool)(resources.GetObject("lstScales.IntegralHeight")));
            this.lstScales.ItemHeight = ((int)(resources.GetObject("lstScales.ItemHeight")));
            this.lstScales.Location = ((System.Drawing.Point)(resources.GetObject("lstScales.Location")));
            this.lstScales.MaxDropDownItems = ((int)(resources.GetObject("lstScales.MaxDropDownItems")));
            this.lstScales.MaxLength = ((int)(resources.GetObject("lstScales.MaxLength")));
            this.lstScales.Name = "lstScales";
            this.lstScales.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstScales.RightToLeft")));
            this.lstScales.Size = ((System.Drawing.Size)(resources.GetObject("lstScales.Size")));
            this.lstScales.TabIndex = ((int)(resources.GetObject("lstScales.TabIndex")));
            this.lstScales.Text = resources.GetString("lstScales.Text");
            this.oToolTip.SetToolTip(this.lstScales, resources.GetString("lstScales.ToolTip"));
            this.lstScales.Visible = ((bool)(resources.GetObject("lstScales.Visible")));
            // 
            // treListItems
            // 
            this.treListItems.AccessibleDescription = resources.GetString("treListItems.AccessibleDescription");
            this.treListItems.AccessibleName = resources.GetString("treListItems.AccessibleName");
            this.treListItems.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("treListItems.Alignment")));
            this.treListItems.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treListItems.Anchor")));
            this.treListItems.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treListItems.BackgroundImage")));
            this.treListItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.colHeaderName,
                                                                                           this.colHeaderValue});
            this.treListItems.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treListItems.Dock")));
            this.treListItems.Enabled = ((bool)(resources.GetObject("treListItems.Enabled")));
            this.treListItems.Font = ((System.Drawing.Font)(resources.GetObject("treListItems.Font")));
            this.treListItems.FullRowSelect = true;
            this.treListItems.HideSelection = false;
            this.treListItems.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treListItems.ImeMode")));
            this.treListItems.LabelWrap = ((bool)(resources.GetObject("treListItems.LabelWrap")));
            this.treListItems.Location = ((System.Drawing.Point)(resources.GetObject("treListItems.Location")));
            this.treListItems.MultiSelect = false;
            this.treListItems.Name = "treListItems";
            this.treListItems.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treListItems.RightToLeft")));
            this.treListItems.Size = ((System.Drawing.Size)(resources.GetObject("treListItems.Size")));
            this.treListItems.TabIndex = ((int)(resources.GetObject("treListItems.TabIndex")));
            this.treListItems.Text = resources.GetString("treListItems.Text");
            this.oToolTip.SetToolTip(this.treListItems, resources.GetString("treListItems.ToolTip"));
            this.treListItems.View = System.Windows.Forms.View.Details;
            this.treListItems.Visible = ((bool)(resources.GetObject("treListItems.Visible")));
            this.treListItems.ItemActivate += new System.EventHandler(this.treListItems_ItemActivate);
            this.treListItems.Enter += new System.EventHandler(this.treListItems_Enter);
            this.treListItems.SelectedIndexChanged += new System.EventHandler(this.treListItems_SelectedIndexChanged);
            this.treListItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treListItems_MouseMove);
            // 
            // colHeaderName
            // 
            this.colHeaderName.Text = resources.GetString("colHeaderName.Text");
            this.colHeaderName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colHeaderName.TextAlign")));
            this.colHeaderName.Width = ((int)(resources.GetObject("colHeaderName.Width")));
            // 
            // colHeaderValue
            // 
            this.colHeaderValue.Text = resources.GetString("colHeaderValue.Text");
            this.colHeaderValue.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colHeaderValue.TextAlign")));
            this.colHeaderValue.Width = ((int)(resources.GetObject("colHeaderValue.Width")));
            // 
            // cmdSelectImageFile
            // 
            this.cmdSelectImageFile.AccessibleDescription = resources.GetString("cmdSelectImageFile.AccessibleDescription");
            this.cmdSelectImageFile.AccessibleName = resources.GetString("cmdSelectImageFile.AccessibleName");
            this.cmdSelectImageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectImageFile.Anchor")));
            this.cmdSelectImageFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectImageFile.BackgroundImage")));
            this.cmdSelectImageFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectImageFile.Dock")));
            this.cmdSelectImageFile.Enabled = ((bool)(resources.GetObject("cmdSelectImageFile.Enabled")));
            this.cmdSelectImageFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectImageFile.FlatStyle")));
            this.cmdSelectImageFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectImageFile.Font")));
            this.cmdSelectImageFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectImageFile.Image")));
            this.cmdSelectImageFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectImageFile.ImageAlign")));
            this.cmdSelectImageFile.ImageIndex = ((int)(resources.GetObject("cmdSelectImageFile.ImageIndex")));
            this.cmdSelectImageFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectImageFile.ImeMode")));
            this.cmdSelectImageFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectImageFile.Location")));
            this.cmdSelectImageFile.Name = "cmdSelectImageFile";
            this.cmdSelectImageFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectImageFile.RightToLeft")));
            this.cmdSelectImageFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectImageFile.Size")));
            this.cmdSelectImageFile.TabIndex = ((int)(resources.GetObject("cmdSelectImageFile.TabIndex")));
            this.cmdSelectImageFile.Text = resources.GetString("cmdSelectImageFile.Text");
            this.cmdSelectImageFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectImageFile.TextAlign")));
            this.oToolTip.SetToolTip(this.cmdSelectImageFile, resources.GetString("cmdSelectImageFile.ToolTip"));
            this.cmdSelectImageFile.Visible = ((bool)(resources.GetObject("cmdSelectImageFile.Visible")));
            this.cmdSelectImageFile.Click += new System.EventHandler(this.cmdSelectImageFile_Click);
            // 
            // txtValue
            // 
            this.txtValue.AccessibleDescription = resources.GetString("txtValue.AccessibleDescription");
            this.txtValue.AccessibleName = resources.GetString("txtValue.AccessibleName");
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtValue.Anchor")));
            this.txtValue.AutoSize = ((bool)(resources.GetObject("txtValue.AutoSize")));
            this.txtValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtValue.BackgroundImage")));
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtValue.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtValue.Dock")));
            this.txtValue.Enabled = ((bool)(resources.GetObject("txtValue.Enabled")));
            this.txtValue.Font = ((System.Drawing.Font)(resources.GetObject("txtValue.Font")));
            this.txtValue.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtValue.ImeMode")));
            this.txtValue.Location = ((System.Drawing.Point)(resources.GetObject("txtValue.Location")));
            this.txtValue.MaxLength = ((int)(resources.GetObject("txtValue.MaxLength")));
            this.txtValue.Multiline = ((bool)(resources.GetObject("txtValue.Multiline")));
            this.txtValue.Name = "txtValue";
            this.txtValue.PasswordChar = ((char)(resources.GetObject("txtValue.PasswordChar")));
            this.txtValue.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtValue.RightToLeft")));
            this.txtValue.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtValue.ScrollBars")));
            this.txtValue.Size = ((System.Drawing.Size)(resources.GetObject("txtValue.Size")));
            this.txtValue.TabIndex = ((int)(resources.GetObject("txtValue.TabIndex")));
            this.txtValue.Text = resources.GetString("txtValue.Text");
            this.txtValue.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtValue.TextAlign")));
            this.oToolTip.SetToolTip(this.txtValue, resources.GetString("txtValue.ToolTip"));
            this.txtValue.Visible = ((bool)(resources.GetObject("txtValue.Visible")));
            this.txtValue.WordWrap = ((bool)(resources.GetObject("txtValue.WordWrap")));
            this.txtValue.Leave += new System.EventHandler(this.txtValue_Leave);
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
            // lstQualityTypes
            // 
            this.lstQualityTypes.AccessibleDescription = resources.GetString("lstQualityTypes.AccessibleDescription");
            this.lstQualityTypes.AccessibleName = resources.GetString("lstQualityTypes.AccessibleName");
            this.lstQualityTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstQualityTypes.Anchor")));
            this.lstQualityTypes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstQualityTypes.BackgroundImage")));
            this.lstQualityTypes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstQualityTypes.Dock")));
            this.lstQualityTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstQualityTypes.Enabled = ((bool)(resources.GetObject("lstQualityTypes.Enabled")));
            this.lstQualityTypes.Font = ((System.Drawing.Font)(resources.GetObject("lstQualityTypes.Font")));
            this.lstQualityTypes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstQualityTypes.ImeMode")));
            this.lstQualityTypes.IntegralHeight = ((bool)(resources.GetObject("lstQualityTypes.IntegralHeight")));
            this.lstQualityTypes.ItemHeight = ((int)(resources.GetObject("lstQualityTypes.ItemHeight")));
            this.lstQualityTypes.Location = ((System.Drawing.Point)(resources.GetObject("lstQualityTypes.Location")));
            this.lstQualityTypes.MaxDropDownItems = ((int)(resources.GetObject("lstQualityTypes.MaxDropDownItems")));
            this.lstQualityTypes.MaxLength = ((int)(resources.GetObject("lstQualityTypes.MaxLength")));
            this.lstQualityTypes.Name = "lstQualityTypes";
            this.lstQualityTypes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstQualityTypes.RightToLeft")));
            this.lstQualityTypes.Size = ((System.Drawing.Size)(resources.GetObject("lstQualityTypes.Size")));
            this.lstQualityTypes.TabIndex = ((int)(resources.GetObject("lstQualityTypes.TabIndex")));
            this.lstQualityTypes.Text = resources.GetString("lstQualityTypes.Text");
            this.oToolTip.SetToolTip(this.lstQualityTypes, resources.GetString("lstQualityTypes.ToolTip"));
            this.lstQualityTypes.Visible = ((bool)(resources.GetObject("lstQualityTypes.Visible")));
            this.lstQualityTypes.SelectedIndexChanged += new System.EventHandler(this.lstQualityTypes_SelectedIndexChanged);
            // 
            // cTemplateEditorCtrl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.lstQualityTypes);
            this.Controls.Add(this.lblCaption0);
            this.Controls.Add(this.cmdSelectImageFile);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.treListItems);
            this.Controls.Add(this.lstScales);
            this.Controls.Add(this.lblCaption1);
            this.Controls.Add(this.chkShowLegend);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "cTemplateEditorCtrl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.SizeChanged += new System.EventHandler(this.cTemplateEditorCtrl_SizeChanged);
            this.ResumeLayout(false);

            }
        #endregion

        #region User events
        private void cTemplateEditorCtrl_SizeChanged(object sender, System.EventArgs e)
            {
            // The name column is fixed and the value column takes the rest; for example, a client
            // width of 400 gives 400 - 130 - 22 = 248 pixels.
            this.colHeaderName.Width = 130;
            this.colHeaderValue.Width = this.ClientSize.Width - this.colHeaderName.Width - 22;            
            }

        private void treListItems_MouseMove(object sender,System.Windows.Forms.MouseEventArgs e)
            {
            // The hand cursor shows only while the pointer is inside a row's value cell (subitem
            // 1). Over empty space the method returns and leaves the cursor as it was.
            ListViewItem oItem = this.treListItems.GetItemAt(e.X, e.Y);
            if ( oItem == null )
                {
                return;
                }
                        
            Rectangle bounds = this.GetItemRect(oItem.Index, 1);
            this.Cursor = (bounds.Contains(e.X, e.Y))? Cursors.Hand : Cursors.Default;
            }

        private void cmdSelectImageFile_Click(object sender, System.EventArgs e)
            {
            // Also reached through treListItems_ItemActivate. With no tagged row selected, the
            // button is hidden and nothing else happens.
            ListViewItem oItem = this.SelectedItem;
            if ( oItem == null || oItem.Tag == null )
                {
                this.cmdSelectImageFile.Visible = false;
                return;
                }
            
            // Open the dialog attached for selecting the pictures files
            OpenFileDialog oDialog = new OpenFileDialog();
            oDialog.InitialDirectory = Environment.CurrentDirectory;
            oDialog.Title = ResourceHelper.GetString("ImageFile.FilterTitle");
            oDialog.Filter = ResourceHelper.GetString("ImageFile.FilterExtensions");
            oDialog.FilterIndex = 1;
            oDialog.RestoreDirectory = true;
            oDialog.ShowReadOnly = true;
            oDialog.ReadOnlyChecked = true;
            // The dialog opens on the item's current value, so an existing picture is preselected.
            oDialog.FileName = ((ITemplateItem) oItem.Tag).ContextValue;
            if ( oDialog.ShowDialog() != DialogResult.OK )
                {
                // Cancelling leaves the item and the row unchanged.
                return;
                }
            
            // verify if the file exists
            if ( File.Exists(oDialog.FileName) )
                {
                string sFileName = oDialog.FileName;

                // Adjust the filename
                if ( string.Compare(Path.GetDirectoryName(sFileName),Path.GetDirectoryName(this.m_oPrintDocument.m_sTemplateFile),true) == 0 )
                    {
                    // A picture in the same directory as the template file (compared
                    // case-insensitively) is stored by bare name. For example, template C:\T\a.xml
                    // with picture C:\T\logo.png stores "logo.png"; other files keep their full
                    // path.
                    sFileName = Path.GetFileName(sFileName);
                    }
                ((ITemplateItem) oItem.Tag).ContextValue = sFileName;
                oItem.SubItems[1].Text = sFileName;                
                }
            else
                {
                // A missing file only shows a message; the item keeps its old value.
                MessageBox.Show(ResourceHelper.GetString("ImageFile.PromptInvalidFile"),ResourceHelper.GetString("Application.Title"),MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
                }
            }

        private void treListItems_ItemActivate(object sender, System.EventArgs e)
            {
            // Activating a row opens the file dialog only for picture rows, the only rows that
            // show the button.
            if ( this.cmdSelectImageFile.Visible )
                {
                cmdSelectImageFile_Click(sender,e);
                }
            }

        private void treListItems_Enter(object sender, System.EventArgs e)
            {
            // Entering the list passes focus on to whichever editor overlay is showing.
            if ( this.cmdSelectImageFile.Visible )
                {
                cmdSelectImageFile.Select();                
                }
            else if ( this.txtValue.Visible )
                {
                this.txtValue.Focus();
                }
            }

        private void treListItems_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            // Verify the selected item
            this.txtValue.Visible = this.cmdSelectImageFile.Visible = false;
            // Both overlays were just hidden, so no selection, an untagged row or an item that is
            // neither text nor picture shows no editor.
            ListViewItem oItem = this.SelectedItem;
            if ( oItem == null || oItem.Tag == null )
                {
                return;
                }
            ITemplateItem    iItem   = (ITemplateItem) this.SelectedItem.Tag;
            Rectangle bounds = this.GetItemRect(oItem.Index, 1);

            if ( ClassHelper.IsDerivedOfType(iItem, typeof(cItemText)) )
                {
                // The text box covers the value cell exactly and starts with all its text
                // selected; txtValue_Leave commits the edit.
                this.txtValue.Bounds = bounds;
                this.txtValue.Text = iItem.ContextValue;
                this.txtValue.SelectAll();
                this.txtValue.Visible = true;
                this.txtValue.Focus();
                }
            else if ( ClassHelper.IsDerivedOfType(iItem, typeof(cItemPicture)) )
                {
                // The button sits right-aligned inside the value cell; for example, a cell with
                // Left 130 and Width 248 and a 24-pixel button gives x = 130 + 248 - 24 = 354.
                this.cmdSelectImageFile.Location = new Point(bounds.Left + bounds.Width - this.cmdSelectImageFile.Width, bounds.Top);
                this.cmdSelectImageFile.Visible = true;                
                this.cmdSelectImageFile.Select();
                }
            }

        private void txtValue_Leave(object sender, System.EventArgs e)
            {
            ListViewItem oItem = this.SelectedItem;
            // The Visible check keeps a hidden text box from writing its stale text into whichever
            // row is now selected.
            if ( oItem == null || oItem.Tag == null || ! this.txtValue.Visible )
                {
                return;
                }

            ITemplateItem    iItem  = ((ITemplateItem) this.SelectedItem.Tag);
            iItem.ContextValue = this.txtValue.Text;
            oItem.SubItems[1].Text = this.txtValue.Text;
            }

        private void lstQualityTypes_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            if ( this.m_oPrintDocument != null )
                {
                // The combo index is cast directly, so its items must stay in enum order.
                this.m_oPrintDocument.QualityOutput = (eQualityOutputTypes) this.lstQualityTypes.SelectedIndex;
                }
            }
        #endregion

        #region Properties
        /// <summary>
        /// Provides access to the print document attached
        /// </summary>
        public cPrintDocument PrintDocument
            {
            get { return (m_oPrintDocument); }
            }
        #endregion

        #region User methods
        /// <summary>
        /// Initialize attached elements
        /// </summary>
        public bool Initialize(cPrintDocument oDocument)
            {
            // The list is cleared before the null check, so passing null empties the editor,
            // detaches the document and returns false.
            this.treListItems.Items.Clear();
            this.m_oPrintDocument = oDocument;
            if ( this.m_oPrintDocument == null )
                {
                return (false);
                }

            // Initialize items of list
            this.treListItems.BeginUpdate();
            ListViewItem        oItem;
            ITemplateItem       iItem = null;
            for ( int i = 0, n = this.m_oPrintDocument.m_oTemplateItems.Count; i < n; i++ )
                {
                iItem = this.m_oPrintDocument.m_oTemplateItems[i];
                // Because non-editable items are skipped, row indexes differ from template item
                // indexes; handlers find a row's item through its Tag instead.
                if ( ! iItem.Editable )
                    {
                    continue;
                    }
                
                oItem = this.treListItems.Items.Add(new ListViewItem(new string[] { iItem.Description, iItem.ContextValue}));
                oItem.Tag = iItem;
                }

            // Initialize controls related to legend
            this.lstQualityTypes.SelectedIndex = (int) this.m_oPrintDocument.QualityOutput;
            // Disabling the scale combo also makes the SelectedScale getter return the document's
            // own scale.
            this.lblCaption1.Enabled = this.lstScales.Enabled = this.m_oPrintDocument.EnableScale;
            // A stored scale of zero or less keeps the combo's current selection.
            if ( this.m_oPrintDocument.EnableScale && this.m_oPrintDocument.SelectedScale > 0 )
                {
                this.SelectedScale = this.m_oPrintDocument.SelectedScale;
                }
            this.treListItems.EndUpdate();

            // Return the status
            return (true);
            }

        /// <summary>
        /// Provides access to the current list view item that is selected
        /// </summary>
        public virtual ListViewItem SelectedItem
            {
            get
                {
                ListView.SelectedListViewItemCollection oItems = this.treListItems.SelectedItems;
                if (oItems != null && oItems.Count > 0 )
                    {
                    // MultiSelect is off, so at most one row is selected; the property returns
                    // null when none is.
                    return (oItems[0]);
                    }

                // Return the default value
                return (null);
                }
            }     

        /// <summary>
        /// Provides access to the scale to process the drawing of the document attached
        /// </summary>
        public virtual double SelectedScale
            {
            get 
                {
                // Requires an attached document, because the document's scale is the starting
                // value.
                double iSelectedScale = this.m_oPrintDocument.SelectedScale;
                if ( this.lstScales.Enabled && this.lstScales.SelectedIndex > 0 )
                    {
                    // Get the value selected
                    string sValue = this.lstScales.Text;
                    // Stripping both separators turns "1.000.000" into "1000000" before
                    // conversion.
                    sValue = sValue.Replace(".","");
                    sValue = sValue.Replace(",","");
                    iSelectedScale = ClassHelper.ToDouble(sValue);
                    }

                // Return the result
                return (iSelectedScale);
                }
            set
                {
                // The culture's group separator is used here, so 25000 becomes "25.000" only where
                // that separator is '.'. A value with no matching entry leaves the selection
                // unchanged.
                string sValue = string.Format("{0:#,##0}",value);
                
                // Search the value into the scales items
                for ( int i = 0, n = this.lstScales.Items.Count; i < n; i++ )
                    {
                    if ( string.Compare(sValue,this.lstScales.Items[i].ToString(),true) == 0 )
                        {
                        this.lstScales.SelectedIndex = i;
                        break;
                        }
                    }
                }
            }

        /// <summary>
        /// Provides access to the bounds relative to a sub part of a line attached 
        /// </summary>
        /// <param name="index">Item</param>
        /// <param name="iSubIndex">Subitem</param>
        public virtual Rectangle GetItemRect(int index, int iSubIndex)
            {
            // Keeps the row's vertical bounds and replaces the horizontal extent with that of the
            // column. X is the sum of the earlier column widths; for subitem 1 with a 130-pixel
            // name column, X = 130 and Width is the value column's width.
            Rectangle bounds = this.treListItems.GetItemRect(index);

            // Enumerate widths of the columns
            int iLeft = 0;
            for( int i = 0; i < iSubIndex; i++)
                {
                iLeft += this.treListItems.Columns[i].Width;
                }
            // Define bounds
            bounds.X = iLeft;                    // Redefine left bounds
            bounds.Width = this.treListItems.Columns[iSubIndex].Width;
            return(bounds);
            }
        #endregion        
        } 
    }
