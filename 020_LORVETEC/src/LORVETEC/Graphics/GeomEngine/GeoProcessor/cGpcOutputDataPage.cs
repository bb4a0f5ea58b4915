/*
 * Property page that edits a cGpcOutputData object's output name, description, four option flags
 * and a private copy of its user parameter table. The constructor takes a string copy of the
 * object's parameters. Initialize loads the controls from the object, IsDirty compares the
 * controls and the copy against it, and UpdateData writes them back. The browse button passes the
 * current name to cGisFile.GetConnectionFactory, which can return a new name and a replacement
 * parameter table. The preserve-feature check box swaps the table name inside the output name for
 * a placeholder and back again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
    internal class cGpcOutputDataPage : IPropertyPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblOutputTitle;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.GroupBox frmOutputData;
        private System.Windows.Forms.CheckBox chkPreserveEmpty;
        private System.Windows.Forms.CheckBox chkPreserveFt;
        private System.Windows.Forms.Button cmdSelectOutputName;
        private System.Windows.Forms.TextBox txtOutputName;
        private System.Windows.Forms.CheckBox chkWorkAsPrm;
        private System.Windows.Forms.Label lblPrmMessage;
        private System.Windows.Forms.CheckBox chkCheckExist;
        private System.Windows.Forms.ToolTip oToolTip;

        protected cGpcOutputData m_oRefObject = null;
        /// <summary>
        /// Working copy of the user parameters that the page edits. It stays null when the object
        /// had none, is replaced by a successful browse, and is written back only in UpdateData.
        /// </summary>
        protected Hashtable m_oUserParameters = null;
        /// <summary>
        /// Table name saved when preserve-feature is checked, so that unchecking can put it back
        /// into the output name.
        /// </summary>
        protected string m_sPreservedFeature = null;

		public cGpcOutputDataPage(cGpcOutputData oRefObject) : base()
		{
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			m_oRefObject = oRefObject;
            
            // Only a non-empty table is copied. Keys and values are stored as strings in a new
            // Hashtable, so browsing never changes the object's own table.
            if (m_oRefObject.UserParameters != null && m_oRefObject.UserParameters.Count > 0)
            {
                m_oUserParameters = new Hashtable();
                IDictionaryEnumerator oEnum = m_oRefObject.UserParameters.GetEnumerator();
                while (oEnum.MoveNext())
                    m_oUserParameters.Add(oEnum.Key.ToString(), oEnum.Value.ToString());
            }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && ( components != null ) ) components.Dispose();
			base.Dispose(disposing);                        
		}

		// NOTE: The following procedure is required by the Windows Form Designer.
		// It can be modified using the Windows Form Designer.
		// Do not modify it using the code editor.
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcOutputDataPage));
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblOutputTitle = new System.Windows.Forms.Label();
            this.frmOutputData = new System.Windows.Forms.GroupBox();
            this.chkCheckExist = new System.Windows.Forms.CheckBox();
            this.chkPreserveEmpty = new System.Windows.Forms.CheckBox();
            this.chkPreserveFt = new System.Windows.Forms.CheckBox();
            this.cmdSelectOutputName = new System.Windows.Forms.Button();
            this.txtOutputName = new System.Windows.Forms.TextBox();
            this.chkWorkAsPrm = new System.Windows.Forms.CheckBox();
            this.lblPrmMessage = new System.Windows.Forms.Label();
            this.frmOutputData.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            this.txtDescription.AcceptsReturn = true;
            this.txtDescription.AccessibleDescription = resources.GetString("txtDescription.AccessibleDescription");
            this.txtDescription.AccessibleName = resources.GetString("txtDescription.AccessibleName");
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtDescription.Anchor")));
            this.txtDescription.AutoSize = ((bool)(resources.GetObject("txtDescription.AutoSize")));
            this.txtDescription.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtDescription.BackgroundImage")));
            this.txtDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtDescription.Dock")));
            this.txtDescription.Enabled = ((bool)(resources.GetObject("txtDescription.Enabled")));
            this.txtDescription.Font = ((System.Drawing.Font)(resources.GetObject("txtDescription.Font")));
            this.txtDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtDescription.ImeMode")));
            this.txtDescription.Location = ((System.Drawing.Point)(resources.GetObject("txtDescription.Location")));
            this.txtDescription.MaxLength = ((int)(resources.GetObject("txtDescription.MaxLength")));
            this.txtDescription.Multiline = ((bool)(resources.GetObject("txtDescription.Multiline")));
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.PasswordChar = ((char)(resources.GetObject("txtDescription.PasswordChar")));
            this.txtDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtDescription.RightToLeft")));
            this.txtDescription.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtDescription.ScrollBars")));
            this.txtDescription.Size = ((System.Drawing.Size)(resources.GetObject("txtDescription.Size")));
            this.txtDescription.TabIndex = ((int)(resources.GetObject("txtDescription.TabIndex")));
            this.txtDescription.Text = resources.GetString("txtDescription.Text");
            this.txtDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDescription.TextAlign")));
            this.oToolTip.SetToolTip(this.txtDescription, resources.GetString("txtDescription.ToolTip"));
            this.txtDescription.Visible = ((bool)(resources.GetObject("txtDescription.Visible")));
            this.txtDescription.WordWrap = ((bool)(resources.GetObject("txtDescription.WordWrap")));
            // 
            // lblOutputTitle
            // 
            this.lblOutputTitle.AccessibleDescription = resources.GetString("lblOutputTitle.AccessibleDescription");
            this.lblOutputTitle.AccessibleName = resources.GetString("lblOutputTitle.AccessibleName");
            this.lblOutputTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblOutputTitle.Anchor")));
            this.lblOutputTitle.AutoSize = ((bool)(resources.GetObject("lblOutputTitle.AutoSize")));
            this.lblOutputTitle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblOutputTitle.Dock")));
            this.lblOutputTitle.Enabled = ((bool)(resources.GetObject("lblOutputTitle.Enabled")));
            this.lblOutputTitle.Font = ((System.Drawing.Font)(resources.GetObject("lblOutputTitle.Font")));
            this.lblOutputTitle.Image = ((System.Drawing.Image)(resources.GetObject("lblOutputTitle.Image")));
            this.lblOutputTitle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblOutputTitle.ImageAlign")));
            this.lblOutputTitle.ImageIndex = ((int)(resources.GetObject("lblOutputTitle.ImageIndex")));
            this.lblOutputTitle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblOutputTitle.ImeMode")));
            this.lblOutputTitle.Location = ((System.Drawing.Point)(resources.GetObject("lblOutputTitle.Location")));
            this.lblOutputTitle.Name = "lblOutputTitle";
            this.lblOutputTitle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblOutputTitle.RightToLeft")));
            this.lblOutputTitle.Size = ((System.Drawing.Size)(resources.GetObject("lblOutputTitle.Size")));
            this.lblOutputTitle.TabIndex = ((int)(resources.GetObject("lblOutputTitle.TabIndex")));
            this.lblOutputTitle.Text = resources.GetString("lblOutputTitle.Text");
            this.lblOutputTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblOutputTitle.TextAlign")));
            this.oToolTip.SetToolTip(this.lblOutputTitle, resources.GetString("lblOutputTitle.ToolTip"));
            this.lblOutputTitle.Visible = ((bool)(resources.GetObject("lblOutputTitle.Visible")));
            // 
            // frmOutputData
            // 
            this.frmOutputData.AccessibleDescription = resources.GetString("frmOutputData.AccessibleDescription");
            this.frmOutputData.AccessibleName = resources.GetString("frmOutputData.AccessibleName");
            this.frmOutputData.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmOutputData.Anchor")));
            this.frmOutputData.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmOutputData.BackgroundImage")));
            this.frmOutputData.Controls.Add(this.chkCheckExist);
            this.frmOutputData.Controls.Add(this.chkPreserveEmpty);
            this.frmOutputData.Controls.Add(this.chkPreserveFt);
            this.frmOutputData.Controls.Add(this.cmdSelectOutputName);
            this.frmOutputData.Controls.Add(this.txtOutputName);
            this.frmOutputData.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmOutputData.Dock")));
            this.frmOutputData.Enabled = ((bool)(resources.GetObject("frmOutputData.Enabled")));
            this.frmOutputData.Font = ((System.Drawing.Font)(resources.GetObject("frmOutputData.Font")));
            this.frmOutputData.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmOutputData.ImeMode")));
            this.frmOutputData.Location = ((System.Drawing.Point)(resources.GetObject("frmOutputData.Location")));
            this.frmOutputData.Name = "frmOutputData";
            this.frmOutputData.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmOutputData.RightToLeft")));
            this.frmOutputData.Size = ((System.Drawing.Size)(resources.GetObject("frmOutputData.Size")));
            this.frmOutputData.TabIndex = ((int)(resources.GetObject("frmOutputData.TabIndex")));
            this.frmOutputData.TabStop = false;
            this.frmOutputData.Text = resources.GetString("frmOutputData.Text");
            this.oToolTip.SetToolTip(this.frmOutputData, resources.GetString("frmOutputData.ToolTip"));
            this.frmOutputData.Visible = ((bool)(resources.GetObject("frmOutputData.Visible")));
            // 
            // chkCheckExist
            // 
            this.chkCheckExist.AccessibleDescription = resources.GetString("chkCheckExist.AccessibleDescription");
            this.chkCheckExist.AccessibleName = resources.GetString("chkCheckExist.AccessibleName");
            this.chkCheckExist.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkCheckExist.Anchor")));
            this.chkCheckExist.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkCheckExist.Appearance")));
            this.chkCheckExist.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkCheckExist.BackgroundImage")));
            this.chkCheckExist.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckExist.CheckAlign")));
            this.chkCheckExist.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkCheckExist.Dock")));
            this.chkCheckExist.Enabled = ((bool)(resources.GetObject("chkCheckExist.Enabled")));
            this.chkCheckExist.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkCheckExist.FlatStyle")));
            this.chkCheckExist.Font = ((System.Drawing.Font)(resources.GetObject("chkCheckExist.Font")));
            this.chkCheckExist.Image = ((System.Drawing.Image)(resources.GetObject("chkCheckExist.Image")));
            this.chkCheckExist.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckExist.ImageAlign")));
            this.chkCheckExist.ImageIndex = ((int)(resources.GetObject("chkCheckExist.ImageIndex")));
            this.chkCheckExist.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkCheckExist.ImeMode")));
            this.chkCheckExist.Location = ((System.Drawing.Point)(resources.GetObject("chkCheckExist.Location")));
            this.chkCheckExist.Name = "chkCheckExist";
            this.chkCheckExist.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkCheckExist.RightToLeft")));
            this.chkCheckExist.Size = ((System.Drawing.Size)(resources.GetObject("chkCheckExist.Size")));
            this.chkCheckExist.TabIndex = ((int)(resources.GetObject("chkCheckExist.TabIndex")));
            this.chkCheckExist.Text = resources.GetString("chkCheckExist.Text");
            this.chkCheckExist.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckExist.TextAlign")));
            this.oToolTip.SetToolTip(this.chkCheckExist, resources.GetString("chkCheckExist.ToolTip"));
            this.chkCheckExist.Visible = ((bool)(resources.GetObject("chkCheckExist.Visible")));
            // 
            // chkPreserveEmpty
            // 
            this.chkPreserveEmpty.AccessibleDescription = resources.GetString("chkPreserveEmpty.AccessibleDescription");
            this.chkPreserveEmpty.AccessibleName = resources.GetString("chkPreserveEmpty.AccessibleName");
            this.chkPreserveEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkPreserveEmpty.Anchor")));
            this.chkPreserveEmpty.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkPreserveEmpty.Appearance")));
            this.chkPreserveEmpty.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkPreserveEmpty.BackgroundImage")));
            this.chkPreserveEmpty.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPreserveEmpty.CheckAlign")));
            this.chkPreserveEmpty.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkPreserveEmpty.Dock")));
            this.chkPreserveEmpty.Enabled = ((bool)(resources.GetObject("chkPreserveEmpty.Enabled")));
            this.chkPreserveEmpty.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkPreserveEmpty.FlatStyle")));
            this.chkPreserveEmpty.Font = ((System.Drawing.Font)(resources.GetObject("chkPreserveEmpty.Font")));
            this.chkPreserveEmpty.Image = ((System.Drawing.Image)(resources.GetObject("chkPreserveEmpty.Image")));
            this.chkPreserveEmpty.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPreserveEmpty.ImageAlign")));
            this.chkPreserveEmpty.ImageIndex = ((int)(resources.GetObject("chkPreserveEmpty.ImageIndex")));
            this.chkPreserveEmpty.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkPreserveEmpty.ImeMode")));
            this.chkPreserveEmpty.Location = ((System.Drawing.Point)(resources.GetObject("chkPreserveEmpty.Location")));
            this.chkPreserveEmpty.Name = "chkPreserveEmpty";
            this.chkPreserveEmpty.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkPreserveEmpty.RightToLeft")));
            this.chkPreserveEmpty.Size = ((System.Drawing.Size)(resources.GetObject("chkPreserveEmpty.Size")));
            this.chkPreserveEmpty.TabIndex = ((int)(resources.GetObject("chkPreserveEmpty.TabIndex")));
            this.chkPreserveEmpty.Text = resources.GetString("chkPreserveEmpty.Text");
            this.chkPreserveEmpty.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPreserveEmpty.TextAlign")));
            this.oToolTip.SetToolTip(this.chkPreserveEmpty, resources.GetString("chkPreserveEmpty.ToolTip"));
            this.chkPreserveEmpty.Visible = ((bool)(resources.GetObject("chkPreserveEmpty.Visible")));
            // 
            // chkPreserveFt
            // 
            this.chkPreserveFt.AccessibleDescription = resources.GetString("chkPreserveFt.AccessibleDescription");
            this.chkPreserveFt.AccessibleName = resources.GetString("chkPreserveFt.AccessibleName");
            this.chkPreserveFt.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkPreserveFt.Anchor")));
            this.chkPreserveFt.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkPreserveFt.Appearance")));
            this.chkPreserveFt.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkPreserveFt.BackgroundImage")));
            this.chkPreserveFt.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPreserveFt.CheckAlign")));
            this.chkPreserveFt.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkPreserveFt.Dock")));
            this.chkPreserveFt.Enabled = ((bool)(resources.GetObject("chkPreserveFt.Enabled")));
            this.chkPreserveFt.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkPreserveFt.FlatStyle")));
            this.chkPreserveFt.Font = ((System.Drawing.Font)(resources.GetObject("chkPreserveFt.Font")));
            this.chkPreserveFt.Image = ((System.Drawing.Image)(resources.GetObject("chkPreserveFt.Image")));
            this.chkPreserveFt.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPreserveFt.ImageAlign")));
            this.chkPreserveFt.ImageIndex = ((int)(resources.GetObject("chkPreserveFt.ImageIndex")));
            this.chkPreserveFt.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkPreserveFt.ImeMode")));
            this.chkPreserveFt.Location = ((System.Drawing.Point)(resources.GetObject("chkPreserveFt.Location")));
            this.chkPreserveFt.Name = "chkPreserveFt";
            this.chkPreserveFt.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkPreserveFt.RightToLeft")));
            this.chkPreserveFt.Size = ((System.Drawing.Size)(resources.GetObject("chkPreserveFt.Size")));
            this.chkPreserveFt.TabIndex = ((int)(resources.GetObject("chkPreserveFt.TabIndex")));
            this.chkPreserveFt.Text = resources.GetString("chkPreserveFt.Text");
            this.chkPreserveFt.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPreserveFt.TextAlign")));
            this.oToolTip.SetToolTip(this.chkPreserveFt, resources.GetString("chkPreserveFt.ToolTip"));
            this.chkPreserveFt.Visible = ((bool)(resources.GetObject("chkPreserveFt.Visible")));
            this.chkPreserveFt.CheckedChanged += new System.EventHandler(this.chkPreserveFt_CheckedChanged);
            // 
            // cmdSelectOutputName
            // 
            this.cmdSelectOutputName.AccessibleDescription = resources.GetString("cmdSelectOutputName.AccessibleDescription");
            this.cmdSelectOutputName.AccessibleName = resources.GetString("cmdSelectOutputName.AccessibleName");
            this.cmdSelectOutputName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectOutputName.Anchor")));
            this.cmdSelectOutputName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectOutputName.BackgroundImage")));
            this.cmdSelectOutputName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectOutputName.Dock")));
            this.cmdSelectOutputName.Enabled = ((bool)(resources.GetObject("cmdSelectOutputName.Enabled")));
            this.cmdSelectOutputName.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectOutputName.FlatStyle")));
            this.cmdSelectOutputName.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectOutputName.Font")));
            this.cmdSelectOutputName.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectOutputName.Image")));
            this.cmdSelectOutputName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectOutputName.ImageAlign")));
            this.cmdSelectOutputName.ImageIndex = ((int)(resources.GetObject("cmdSelectOutputName.ImageIndex")));
            this.cmdSelectOutputName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectOutputName.ImeMode")));
            this.cmdSelectOutputName.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectOutputName.Location")));
            this.cmdSelectOutputName.Name = "cmdSelectOutputName";
            this.cmdSelectOutputName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectOutputName.RightToLeft")));
            this.cmdSelectOutputName.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectOutputName.Size")));
            this.cmdSelectOutputName.TabIndex = ((int)(resources.GetObject("cmdSelectOutputName.TabIndex")));
            this.cmdSelectOutputName.Text = resources.GetString("cmdSelectOutputName.Text");
            this.cmdSelectOutputName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectOutputName.TextAlign")));
            this.oToolTip.SetToolTip(this.cmdSelectOutputName, resources.GetString("cmdSelectOutputName.ToolTip"));
            this.cmdSelectOutputName.Visible = ((bool)(resources.GetObject("cmdSelectOutputName.Visible")));
            this.cmdSelectOutputName.Click += new System.EventHandler(this.cmdSelectOutputName_Click);
            // 
            // txtOutputName
            // 
            this.txtOutputName.AccessibleDescription = resources.GetString("txtOutputName.AccessibleDescription");
            this.txtOutputName.AccessibleName = resources.GetString("txtOutputName.AccessibleName");
            this.txtOutputName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtOutputName.Anchor")));
            this.txtOutputName.AutoSize = ((bool)(resources.GetObject("txtOutputName.AutoSize")));
            this.txtOutputName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtOutputName.BackgroundImage")));
            this.txtOutputName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtOutputName.Dock")));
            this.txtOutputName.Enabled = ((bool)(resources.GetObject("txtOutputName.Enabled")));
            this.txtOutputName.Font = ((System.Drawing.Font)(resources.GetObject("txtOutputName.Font")));
            this.txtOutputName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtOutputName.ImeMode")));
            this.txtOutputName.Location = ((System.Drawing.Point)(resources.GetObject("txtOutputName.Location")));
            this.txtOutputName.MaxLength = ((int)(resources.GetObject("txtOutputName.MaxLength")));
            this.txtOutputName.Multiline = ((bool)(resources.GetObject("txtOutputName.Multiline")));
            this.txtOutputName.Name = "txtOutputName";
            this.txtOutputName.PasswordChar = ((char)(resources.GetObject("txtOutputName.PasswordChar")));
            this.txtOutputName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtOutputName.RightToLeft")));
            this.txtOutputName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtOutputName.ScrollBars")));
            this.txtOutputName.Size = ((System.Drawing.Size)(resources.GetObject("txtOutputName.Size")));
            this.txtOutputName.TabIndex = ((int)(resources.GetObject("txtOutputName.TabIndex")));
            this.txtOutputName.Text = resources.GetString("txtOutputName.Text");
            this.txtOutputName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtOutputName.TextAlign")));
            this.oToolTip.SetToolTip(this.txtOutputName, resources.GetString("txtOutputName.ToolTip"));
            this.txtOutputName.Visible = ((bool)(resources.GetObject("txtOutputName.Visible")));
            this.txtOutputName.WordWrap = ((bool)(resources.GetObject("txtOutputName.WordWrap")));
            // 
            // chkWorkAsPrm
            // 
            this.chkWorkAsPrm.AccessibleDescription = resources.GetString("chkWorkAsPrm.AccessibleDescription");
            this.chkWorkAsPrm.AccessibleName = resources.GetString("chkWorkAsPrm.AccessibleName");
            this.chkWorkAsPrm.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkWorkAsPrm.Anchor")));
            this.chkWorkAsPrm.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkWorkAsPrm.Appearance")));
            this.chkWorkAsPrm.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkWorkAsPrm.BackgroundImage")));
            this.chkWorkAsPrm.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkWorkAsPrm.CheckAlign")));
            this.chkWorkAsPrm.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkWorkAsPrm.Dock")));
            this.chkWorkAsPrm.Enabled = ((bool)(resources.GetObject("chkWorkAsPrm.Enabled")));
            this.chkWorkAsPrm.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkWorkAsPrm.FlatStyle")));
            this.chkWorkAsPrm.Font = ((System.Drawing.Font)(resources.GetObject("chkWorkAsPrm.Font")));
            this.chkWorkAsPrm.Image = ((System.Drawing.Image)(resources.GetObject("chkWorkAsPrm.Image")));
            this.chkWorkAsPrm.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkWorkAsPrm.ImageAlign")));
            this.chkWorkAsPrm.ImageIndex = ((int)(resources.GetObject("chkWorkAsPrm.ImageIndex")));
            this.chkWorkAsPrm.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkWorkAsPrm.ImeMode")));
            this.chkWorkAsPrm.Location = ((System.Drawing.Point)(resources.GetObject("chkWorkAsPrm.Location")));
            this.chkWorkAsPrm.Name = "chkWorkAsPrm";
            this.chkWorkAsPrm.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkWorkAsPrm.RightToLeft")));
            this.chkWorkAsPrm.Size = ((System.Drawing.Size)(resources.GetObject("chkWorkAsPrm.Size")));
            this.chkWorkAsPrm.TabIndex = ((int)(resources.GetObject("chkWorkAsPrm.TabIndex")));
            this.chkWorkAsPrm.Text = resources.GetString("chkWorkAsPrm.Text");
            this.chkWorkAsPrm.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkWorkAsPrm.TextAlign")));
            this.oToolTip.SetToolTip(this.chkWorkAsPrm, resources.GetString("chkWorkAsPrm.ToolTip"));
            this.chkWorkAsPrm.Visible = ((bool)(resources.GetObject("chkWorkAsPrm.Visible")));
            this.chkWorkAsPrm.CheckedChanged += new System.EventHandler(this.chkWorkAsPrm_CheckedChanged);
            // 
            // lblPrmMessage
            // 
            this.lblPrmMessage.AccessibleDescription = resources.GetString("lblPrmMessage.AccessibleDescription");
            this.lblPrmMessage.AccessibleName = resources.GetString("lblPrmMessage.AccessibleName");
            this.lblPrmMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPrmMessage.Anchor")));
            this.lblPrmMessage.AutoSize = ((bool)(resources.GetObject("lblPrmMessage.AutoSize")));
            this.lblPrmMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblPrmMessage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPrmMessage.Dock")));
            this.lblPrmMessage.Enabled = ((bool)(resources.GetObject("lblPrmMessage.Enabled")));
            this.lblPrmMessage.Font = ((System.Drawing.Font)(resources.GetObject("lblPrmMessage.Font")));
            this.lblPrmMessage.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblPrmMessage.Image = ((System.Drawing.Image)(resources.GetObject("lblPrmMessage.Image")));
            this.lblPrmMessage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPrmMessage.ImageAlign")));
            this.lblPrmMessage.ImageIndex = ((int)(resources.GetObject("lblPrmMessage.ImageIndex")));
            this.lblPrmMessage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPrmMessage.ImeMode")));
            this.lblPrmMessage.Location = ((System.Drawing.Point)(resources.GetObject("lblPrmMessage.Location")));
            this.lblPrmMessage.Name = "lblPrmMessage";
            this.lblPrmMessage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPrmMessage.RightToLeft")));
            this.lblPrmMessage.Size = ((System.Drawing.Size)(resources.GetObject("lblPrmMessage.Size")));
            this.lblPrmMessage.TabIndex = ((int)(resources.GetObject("lblPrmMessage.TabIndex")));
            this.lblPrmMessage.Text = resources.GetString("lblPrmMessage.Text");
            this.lblPrmMessage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPrmMessage.TextAlign")));
            this.oToolTip.SetToolTip(this.lblPrmMessage, resources.GetString("lblPrmMessage.ToolTip"));
            this.lblPrmMessage.Visible = ((bool)(resources.GetObject("lblPrmMessage.Visible")));
            // 
            // $this
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.chkWorkAsPrm);
            this.Controls.Add(this.frmOutputData);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblOutputTitle);
            this.Controls.Add(this.lblPrmMessage);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "cGpcOutputDataPage";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.frmOutputData.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void cmdSelectOutputName_Click(object sender, System.EventArgs e)
        {
            string sNewName = txtOutputName.Text;
			// An empty text box starts the lookup from a fixed default path.
			if (sNewName.Length <= 0)
                sNewName = "C:\\temp\\file.shp";

            // While preserve-feature is on, the table part of the name is replaced by the
            // placeholder before the lookup.
            if (chkPreserveFt.Checked)
                sNewName = IGisRecordset.ReplaceTableName(sNewName, "$PRESERVE_FEATURE$");

            IGisRecordset oRecordset;
            Hashtable oUserParameters;
			// If this returns false, the text box and the parameter copy are left unchanged.
			if (!cGisFile.GetConnectionFactory(sNewName, null, m_oUserParameters, 
                            true, out sNewName, out oRecordset, out oUserParameters))
				return;

			txtOutputName.Text = sNewName;
			txtOutputName.Focus();
			txtOutputName.SelectAll();

            // The parameter copy is replaced only after a successful lookup.
            m_oUserParameters = oUserParameters;
        }

        private void chkPreserveFt_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkPreserveFt.Checked)
            {
                // Saves the current table name before it is overwritten by the placeholder.
                m_sPreservedFeature = IGisRecordset.ExtractTableName(txtOutputName.Text);
                txtOutputName.Text = IGisRecordset.ReplaceTableName(txtOutputName.Text, "$PRESERVE_FEATURE$");
            }
            else
            {
                // If no name was saved earlier, the table is renamed to a fixed default.
                if (m_sPreservedFeature == null || m_sPreservedFeature.Length <= 0)
                    m_sPreservedFeature = "MyFeature";

                txtOutputName.Text = IGisRecordset.ReplaceTableName(txtOutputName.Text, m_sPreservedFeature);
            }
        }

        private void chkWorkAsPrm_CheckedChanged(object sender, System.EventArgs e)
        {
            // The output frame and the parameter message are always shown in opposite states.
            frmOutputData.Visible = !chkWorkAsPrm.Checked;
            lblPrmMessage.Visible = !frmOutputData.Visible;
        }

        /// <summary>
        /// Returns true when both tables are null. If only one is null, it returns false. Otherwise
        /// both must have the same count, and every key of the second must be in the first with a
        /// string-equal value, ignoring case. For example, {"a":"X"} and {"a":"x"} count as
        /// equivalent.
        /// </summary>
        private static bool EquivUserParameters(Hashtable oHash_1, Hashtable oHash_2)
        {
            if (oHash_1 == null && oHash_2 == null)
                return true;
            else if (oHash_1 == null && oHash_2 != null)
                return false;
            else if (oHash_1 != null && oHash_2 == null)
                return false;
            else if (oHash_1.Count != oHash_2.Count)
                return false;
            else
            {
                IDictionaryEnumerator oHashEnum = oHash_2.GetEnumerator();
                while (oHashEnum.MoveNext())
                {
                    if (!oHash_1.ContainsKey(oHashEnum.Key))
                        return false;
                    else if (string.Compare(oHash_1[oHashEnum.Key].ToString(), oHashEnum.Value.ToString(), true) != 0)
                        return false;
                }

                return true;
            }
        }

		public override string GetTitle()
		{
            return ResourceHelper.GetString("Application.PromptGeneral");
		}

        public override bool IsDirty()
        {
            // The output name and description are compared case-sensitively, while parameter
            // values are matched ignoring case through EquivUserParameters.
            return m_oRefObject.WorkAsParameter != chkWorkAsPrm.Checked ||
                    m_oRefObject.PreserveFeature != chkPreserveFt.Checked ||
                    m_oRefObject.PreserveEmptyResults != chkPreserveEmpty.Checked ||
                    m_oRefObject.QueryOutputAlreadyExist != chkCheckExist.Checked ||
                    string.Compare(m_oRefObject.OutputName, txtOutputName.Text) != 0 ||
                    string.Compare(m_oRefObject.Description, txtDescription.Text) != 0 ||
                    !EquivUserParameters(m_oRefObject.UserParameters, m_oUserParameters);
        }

		public override void Initialize()
		{
			// Without a target object, the controls keep their designer defaults.
			if (m_oRefObject == null) return;

			// Make Sure The checkboxes are current
			txtOutputName.Text = m_oRefObject.OutputName;
			// The output name is set before the check boxes because setting chkPreserveFt.Checked
			// can raise its handler, which reads and rewrites that text.
			txtDescription.Text = m_oRefObject.Description;
			chkPreserveFt.Checked = m_oRefObject.PreserveFeature;
			chkPreserveEmpty.Checked = m_oRefObject.PreserveEmptyResults;
			chkWorkAsPrm.Checked = m_oRefObject.WorkAsParameter;
			chkCheckExist.Checked = m_oRefObject.QueryOutputAlreadyExist;
		}

		public override void UpdateData()
		{
			if (m_oRefObject == null) return;
            			
			// Copy Data to our script
			m_oRefObject.OutputName = txtOutputName.Text;
			m_oRefObject.Description = txtDescription.Text;
			m_oRefObject.PreserveFeature = chkPreserveFt.Checked;
			m_oRefObject.PreserveEmptyResults = chkPreserveEmpty.Checked;
			m_oRefObject.WorkAsParameter = chkWorkAsPrm.Checked;
			m_oRefObject.QueryOutputAlreadyExist = chkCheckExist.Checked;
            
            // The object's parameter table is touched only when its contents differ from the copy.
            if (!EquivUserParameters(m_oRefObject.UserParameters, m_oUserParameters))
            {
                // An empty or null copy clears the object's table to null.
                if (m_oUserParameters == null || m_oUserParameters.Count <= 0)
                    m_oRefObject.UserParameters = null;
                else if (m_oRefObject.UserParameters == null)
                    m_oRefObject.UserParameters = m_oUserParameters;
                else
                {
                    // An existing table is refilled in place, so the object keeps its own
                    // instance.
                    m_oRefObject.UserParameters.Clear();
                    IDictionaryEnumerator oEnum = m_oUserParameters.GetEnumerator();
                    while (oEnum.MoveNext())
                        m_oRefObject.UserParameters.Add(oEnum.Key.ToString(), oEnum.Value.ToString());
                }
            }
		}

		/// <summary>
		/// The object is only written in UpdateData, so there is nothing to undo here.
		/// </summary>
		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
            // Matches by reference, not by value.
            return m_oRefObject == oRefObject;
		}
	}
}
