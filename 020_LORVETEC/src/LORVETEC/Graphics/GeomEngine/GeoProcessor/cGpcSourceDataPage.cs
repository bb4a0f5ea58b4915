/*
 * Edits one cGpcSourceData node through a property page that shows its source name, description
 * and four flags. Initialize copies the node's values into the controls, and UpdateData writes
 * them back. IsDirty compares the same six values, so a caller can tell whether anything was
 * edited. The four select buttons each fill the source text box from a dialog, and changes to that
 * box decide whether the recursive option is available. The two buffer checkboxes switch each
 * other off, so only one of them can be turned on by the user.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	/// <summary>
	/// Property page for the source data node
	/// </summary>
	internal class cGpcSourceDataPage : IPropertyPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// Interface controls ---------------------------------
		private System.Windows.Forms.TextBox txtSourceName;
		private System.Windows.Forms.Label lblSourceName;
		private System.Windows.Forms.Label lblSourceTitle;
		private System.Windows.Forms.Button cmdSelectSourceName;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Button cmdSelectSourceDir;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.CheckBox chkBufferToFile;
		private System.Windows.Forms.Button cmdSelectSourceWEB;
		private System.Windows.Forms.Button cmdSelectSourceDB;
		private System.Windows.Forms.CheckBox chkDoRecursive;
		private System.Windows.Forms.CheckBox chkAutombToFile;
		private System.Windows.Forms.CheckBox chkDisableNode;
		private System.Windows.Forms.GroupBox frmFrame0;
		private System.Windows.Forms.ToolTip oToolTip;
		// ----------------------------------------------------

		protected cGpcSourceData m_oRefObject = null;

		/// <summary>
		/// Registers the resource set that the later ResourceHelper.GetString calls read from. The
		/// node is stored by reference, and Initialize and UpdateData do nothing when it is null.
		/// </summary>
		public cGpcSourceDataPage (cGpcSourceData oRefObject): base()
		{
			// Load resource data
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
						
			InitializeComponent();
			m_oRefObject = oRefObject;
		}

		/// <summary>
		/// Disposing the container also disposes the tooltip component created inside it.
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Every layout, text and tooltip value is read from the resource file under keys of the
		/// form "control.Property", so these settings can be localized without code changes.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcSourceDataPage));
			this.lblSourceName = new System.Windows.Forms.Label();
			this.txtSourceName = new System.Windows.Forms.TextBox();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.cmdSelectSourceName = new System.Windows.Forms.Button();
			this.cmdSelectSourceDir = new System.Windows.Forms.Button();
			this.lblSourceTitle = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.chkBufferToFile = new System.Windows.Forms.CheckBox();
			this.cmdSelectSourceWEB = new System.Windows.Forms.Button();
			this.cmdSelectSourceDB = new System.Windows.Forms.Button();
			this.chkDoRecursive = new System.Windows.Forms.CheckBox();
			this.chkAutombToFile = new System.Windows.Forms.CheckBox();
			this.chkDisableNode = new System.Windows.Forms.CheckBox();
			this.frmFrame0 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// lblSourceName
			// 
			this.lblSourceName.AccessibleDescription = ((string)(resources.GetObject("lblSourceName.AccessibleDescription")));
			this.lblSourceName.AccessibleName = ((string)(resources.GetObject("lblSourceName.AccessibleName")));
			this.lblSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSourceName.Anchor")));
			this.lblSourceName.AutoSize = ((bool)(resources.GetObject("lblSourceName.AutoSize")));
			this.lblSourceName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSourceName.Dock")));
			this.lblSourceName.Enabled = ((bool)(resources.GetObject("lblSourceName.Enabled")));
			this.lblSourceName.Font = ((System.Drawing.Font)(resources.GetObject("lblSourceName.Font")));
			this.lblSourceName.Image = ((System.Drawing.Image)(resources.GetObject("lblSourceName.Image")));
			this.lblSourceName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSourceName.ImageAlign")));
			this.lblSourceName.ImageIndex = ((int)(resources.GetObject("lblSourceName.ImageIndex")));
			this.lblSourceName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSourceName.ImeMode")));
			this.lblSourceName.Location = ((System.Drawing.Point)(resources.GetObject("lblSourceName.Location")));
			this.lblSourceName.Name = "lblSourceName";
			this.lblSourceName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSourceName.RightToLeft")));
			this.lblSourceName.Size = ((System.Drawing.Size)(resources.GetObject("lblSourceName.Size")));
			this.lblSourceName.TabIndex = ((int)(resources.GetObject("lblSourceName.TabIndex")));
			this.lblSourceName.Text = resources.GetString("lblSourceName.Text");
			this.lblSourceName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSourceName.TextAlign")));
			this.oToolTip.SetToolTip(this.lblSourceName, resources.GetString("lblSourceName.ToolTip"));
			this.lblSourceName.Visible = ((bool)(resources.GetObject("lblSourceName.Visible")));
			// 
			// txtSourceName
			// 
			this.txtSourceName.AccessibleDescription = ((string)(resources.GetObject("txtSourceName.AccessibleDescription")));
			this.txtSourceName.AccessibleName = ((string)(resources.GetObject("txtSourceName.AccessibleName")));
			this.txtSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtSourceName.Anchor")));
			this.txtSourceName.AutoSize = ((bool)(resources.GetObject("txtSourceName.AutoSize")));
			this.txtSourceName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtSourceName.BackgroundImage")));
			this.txtSourceName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtSourceName.Dock")));
			this.txtSourceName.Enabled = ((bool)(resources.GetObject("txtSourceName.Enabled")));
			this.txtSourceName.Font = ((System.Drawing.Font)(resources.GetObject("txtSourceName.Font")));
			this.txtSourceName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtSourceName.ImeMode")));
			this.txtSourceName.Location = ((System.Drawing.Point)(resources.GetObject("txtSourceName.Location")));
			this.txtSourceName.MaxLength = ((int)(resources.GetObject("txtSourceName.MaxLength")));
			this.txtSourceName.Multiline = ((bool)(resources.GetObject("txtSourceName.Multiline")));
			this.txtSourceName.Name = "txtSourceName";
			this.txtSourceName.PasswordChar = ((char)(resources.GetObject("txtSourceName.PasswordChar")));
			this.txtSourceName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtSourceName.RightToLeft")));
			this.txtSourceName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtSourceName.ScrollBars")));
			this.txtSourceName.Size = ((System.Drawing.Size)(resources.GetObject("txtSourceName.Size")));
			this.txtSourceName.TabIndex = ((int)(resources.GetObject("txtSourceName.TabIndex")));
			this.txtSourceName.Text = resources.GetString("txtSourceName.Text");
			this.txtSourceName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtSourceName.TextAlign")));
			this.oToolTip.SetToolTip(this.txtSourceName, resources.GetString("txtSourceName.ToolTip"));
			this.txtSourceName.Visible = ((bool)(resources.GetObject("txtSourceName.Visible")));
			this.txtSourceName.WordWrap = ((bool)(resources.GetObject("txtSourceName.WordWrap")));
			this.txtSourceName.TextChanged += new System.EventHandler(this.txtSourceName_TextChanged);
			// 
			// txtDescription
			// 
			this.txtDescription.AcceptsReturn = true;
			this.txtDescription.AccessibleDescription = ((string)(resources.GetObject("txtDescription.AccessibleDescription")));
			this.txtDescription.AccessibleName = ((string)(resources.GetObject("txtDescription.AccessibleName")));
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
			// cmdSelectSourceName
			// 
			this.cmdSelectSourceName.AccessibleDescription = ((string)(resources.GetObject("cmdSelectSourceName.AccessibleDescription")));
			this.cmdSelectSourceName.AccessibleName = ((string)(resources.GetObject("cmdSelectSourceName.AccessibleName")));
			this.cmdSelectSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectSourceName.Anchor")));
			this.cmdSelectSourceName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceName.BackgroundImage")));
			this.cmdSelectSourceName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectSourceName.Dock")));
			this.cmdSelectSourceName.Enabled = ((bool)(resources.GetObject("cmdSelectSourceName.Enabled")));
			this.cmdSelectSourceName.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectSourceName.FlatStyle")));
			this.cmdSelectSourceName.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectSourceName.Font")));
			this.cmdSelectSourceName.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceName.Image")));
			this.cmdSelectSourceName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceName.ImageAlign")));
			this.cmdSelectSourceName.ImageIndex = ((int)(resources.GetObject("cmdSelectSourceName.ImageIndex")));
			this.cmdSelectSourceName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectSourceName.ImeMode")));
			this.cmdSelectSourceName.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectSourceName.Location")));
			this.cmdSelectSourceName.Name = "cmdSelectSourceName";
			this.cmdSelectSourceName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectSourceName.RightToLeft")));
			this.cmdSelectSourceName.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectSourceName.Size")));
			this.cmdSelectSourceName.TabIndex = ((int)(resources.GetObject("cmdSelectSourceName.TabIndex")));
			this.cmdSelectSourceName.Text = resources.GetString("cmdSelectSourceName.Text");
			this.cmdSelectSourceName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceName.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectSourceName, resources.GetString("cmdSelectSourceName.ToolTip"));
			this.cmdSelectSourceName.Visible = ((bool)(resources.GetObject("cmdSelectSourceName.Visible")));
			this.cmdSelectSourceName.Click += new System.EventHandler(this.cmdSelectSourceName_Click);
			// 
			// cmdSelectSourceDir
			// 
			this.cmdSelectSourceDir.AccessibleDescription = ((string)(resources.GetObject("cmdSelectSourceDir.AccessibleDescription")));
			this.cmdSelectSourceDir.AccessibleName = ((string)(resources.GetObject("cmdSelectSourceDir.AccessibleName")));
			this.cmdSelectSourceDir.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectSourceDir.Anchor")));
			this.cmdSelectSourceDir.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectSourceDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceDir.BackgroundImage")));
			this.cmdSelectSourceDir.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectSourceDir.Dock")));
			this.cmdSelectSourceDir.Enabled = ((bool)(resources.GetObject("cmdSelectSourceDir.Enabled")));
			this.cmdSelectSourceDir.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectSourceDir.FlatStyle")));
			this.cmdSelectSourceDir.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectSourceDir.Font")));
			this.cmdSelectSourceDir.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceDir.Image")));
			this.cmdSelectSourceDir.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceDir.ImageAlign")));
			this.cmdSelectSourceDir.ImageIndex = ((int)(resources.GetObject("cmdSelectSourceDir.ImageIndex")));
			this.cmdSelectSourceDir.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectSourceDir.ImeMode")));
			this.cmdSelectSourceDir.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectSourceDir.Location")));
			this.cmdSelectSourceDir.Name = "cmdSelectSourceDir";
			this.cmdSelectSourceDir.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectSourceDir.RightToLeft")));
			this.cmdSelectSourceDir.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectSourceDir.Size")));
			this.cmdSelectSourceDir.TabIndex = ((int)(resources.GetObject("cmdSelectSourceDir.TabIndex")));
			this.cmdSelectSourceDir.Text = resources.GetString("cmdSelectSourceDir.Text");
			this.cmdSelectSourceDir.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceDir.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectSourceDir, resources.GetString("cmdSelectSourceDir.ToolTip"));
			this.cmdSelectSourceDir.Visible = ((bool)(resources.GetObject("cmdSelectSourceDir.Visible")));
			this.cmdSelectSourceDir.Click += new System.EventHandler(this.cmdSelectSourceDir_Click);
			// 
			// lblSourceTitle
			// 
			this.lblSourceTitle.AccessibleDescription = ((string)(resources.GetObject("lblSourceTitle.AccessibleDescription")));
			this.lblSourceTitle.AccessibleName = ((string)(resources.GetObject("lblSourceTitle.AccessibleName")));
			this.lblSourceTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSourceTitle.Anchor")));
			this.lblSourceTitle.AutoSize = ((bool)(resources.GetObject("lblSourceTitle.AutoSize")));
			this.lblSourceTitle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSourceTitle.Dock")));
			this.lblSourceTitle.Enabled = ((bool)(resources.GetObject("lblSourceTitle.Enabled")));
			this.lblSourceTitle.Font = ((System.Drawing.Font)(resources.GetObject("lblSourceTitle.Font")));
			this.lblSourceTitle.Image = ((System.Drawing.Image)(resources.GetObject("lblSourceTitle.Image")));
			this.lblSourceTitle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSourceTitle.ImageAlign")));
			this.lblSourceTitle.ImageIndex = ((int)(resources.GetObject("lblSourceTitle.ImageIndex")));
			this.lblSourceTitle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSourceTitle.ImeMode")));
			this.lblSourceTitle.Location = ((System.Drawing.Point)(resources.GetObject("lblSourceTitle.Location")));
			this.lblSourceTitle.Name = "lblSourceTitle";
			this.lblSourceTitle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSourceTitle.RightToLeft")));
			this.lblSourceTitle.Size = ((System.Drawing.Size)(resources.GetObject("lblSourceTitle.Size")));
			this.lblSourceTitle.TabIndex = ((int)(resources.GetObject("lblSourceTitle.TabIndex")));
			this.lblSourceTitle.Text = resources.GetString("lblSourceTitle.Text");
			this.lblSourceTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSourceTitle.TextAlign")));
			this.oToolTip.SetToolTip(this.lblSourceTitle, resources.GetString("lblSourceTitle.ToolTip"));
			this.lblSourceTitle.Visible = ((bool)(resources.GetObject("lblSourceTitle.Visible")));
			// 
			// lblMessage
			// 
			this.lblMessage.AccessibleDescription = ((string)(resources.GetObject("lblMessage.AccessibleDescription")));
			this.lblMessage.AccessibleName = ((string)(resources.GetObject("lblMessage.AccessibleName")));
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessage.Anchor")));
			this.lblMessage.AutoSize = ((bool)(resources.GetObject("lblMessage.AutoSize")));
			this.lblMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblMessage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessage.Dock")));
			this.lblMessage.Enabled = ((bool)(resources.GetObject("lblMessage.Enabled")));
			this.lblMessage.Font = ((System.Drawing.Font)(resources.GetObject("lblMessage.Font")));
			this.lblMessage.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.lblMessage.Image = ((System.Drawing.Image)(resources.GetObject("lblMessage.Image")));
			this.lblMessage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessage.ImageAlign")));
			this.lblMessage.ImageIndex = ((int)(resources.GetObject("lblMessage.ImageIndex")));
			this.lblMessage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessage.ImeMode")));
			this.lblMessage.Location = ((System.Drawing.Point)(resources.GetObject("lblMessage.Location")));
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessage.RightToLeft")));
			this.lblMessage.Size = ((System.Drawing.Size)(resources.GetObject("lblMessage.Size")));
			this.lblMessage.TabIndex = ((int)(resources.GetObject("lblMessage.TabIndex")));
			this.lblMessage.Text = resources.GetString("lblMessage.Text");
			this.lblMessage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessage.TextAlign")));
			this.oToolTip.SetToolTip(this.lblMessage, resources.GetString("lblMessage.ToolTip"));
			this.lblMessage.Visible = ((bool)(resources.GetObject("lblMessage.Visible")));
			// 
			// chkBufferToFile
			// 
			this.chkBufferToFile.AccessibleDescription = ((string)(resources.GetObject("chkBufferToFile.AccessibleDescription")));
			this.chkBufferToFile.AccessibleName = ((string)(resources.GetObject("chkBufferToFile.AccessibleName")));
			this.chkBufferToFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkBufferToFile.Anchor")));
			this.chkBufferToFile.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkBufferToFile.Appearance")));
			this.chkBufferToFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkBufferToFile.BackgroundImage")));
			this.chkBufferToFile.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkBufferToFile.CheckAlign")));
			this.chkBufferToFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkBufferToFile.Dock")));
			this.chkBufferToFile.Enabled = ((bool)(resources.GetObject("chkBufferToFile.Enabled")));
			this.chkBufferToFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkBufferToFile.FlatStyle")));
			this.chkBufferToFile.Font = ((System.Drawing.Font)(resources.GetObject("chkBufferToFile.Font")));
			this.chkBufferToFile.Image = ((System.Drawing.Image)(resources.GetObject("chkBufferToFile.Image")));
			this.chkBufferToFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkBufferToFile.ImageAlign")));
			this.chkBufferToFile.ImageIndex = ((int)(resources.GetObject("chkBufferToFile.ImageIndex")));
			this.chkBufferToFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkBufferToFile.ImeMode")));
			this.chkBufferToFile.Location = ((System.Drawing.Point)(resources.GetObject("chkBufferToFile.Location")));
			this.chkBufferToFile.Name = "chkBufferToFile";
			this.chkBufferToFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkBufferToFile.RightToLeft")));
			this.chkBufferToFile.Size = ((System.Drawing.Size)(resources.GetObject("chkBufferToFile.Size")));
			this.chkBufferToFile.TabIndex = ((int)(resources.GetObject("chkBufferToFile.TabIndex")));
			this.chkBufferToFile.Text = resources.GetString("chkBufferToFile.Text");
			this.chkBufferToFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkBufferToFile.TextAlign")));
			this.oToolTip.SetToolTip(this.chkBufferToFile, resources.GetString("chkBufferToFile.ToolTip"));
			this.chkBufferToFile.Visible = ((bool)(resources.GetObject("chkBufferToFile.Visible")));
			this.chkBufferToFile.CheckedChanged += new System.EventHandler(this.chkBufferToFile_CheckedChanged);
			// 
			// cmdSelectSourceWEB
			// 
			this.cmdSelectSourceWEB.AccessibleDescription = ((string)(resources.GetObject("cmdSelectSourceWEB.AccessibleDescription")));
			this.cmdSelectSourceWEB.AccessibleName = ((string)(resources.GetObject("cmdSelectSourceWEB.AccessibleName")));
			this.cmdSelectSourceWEB.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectSourceWEB.Anchor")));
			this.cmdSelectSourceWEB.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectSourceWEB.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceWEB.BackgroundImage")));
			this.cmdSelectSourceWEB.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectSourceWEB.Dock")));
			this.cmdSelectSourceWEB.Enabled = ((bool)(resources.GetObject("cmdSelectSourceWEB.Enabled")));
			this.cmdSelectSourceWEB.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectSourceWEB.FlatStyle")));
			this.cmdSelectSourceWEB.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectSourceWEB.Font")));
			this.cmdSelectSourceWEB.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceWEB.Image")));
			this.cmdSelectSourceWEB.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceWEB.ImageAlign")));
			this.cmdSelectSourceWEB.ImageIndex = ((int)(resources.GetObject("cmdSelectSourceWEB.ImageIndex")));
			this.cmdSelectSourceWEB.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectSourceWEB.ImeMode")));
			this.cmdSelectSourceWEB.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectSourceWEB.Location")));
			this.cmdSelectSourceWEB.Name = "cmdSelectSourceWEB";
			this.cmdSelectSourceWEB.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectSourceWEB.RightToLeft")));
			this.cmdSelectSourceWEB.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectSourceWEB.Size")));
			this.cmdSelectSourceWEB.TabIndex = ((int)(resources.GetObject("cmdSelectSourceWEB.TabIndex")));
			this.cmdSelectSourceWEB.Text = resources.GetString("cmdSelectSourceWEB.Text");
			this.cmdSelectSourceWEB.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceWEB.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectSourceWEB, resources.GetString("cmdSelectSourceWEB.ToolTip"));
			this.cmdSelectSourceWEB.Visible = ((bool)(resources.GetObject("cmdSelectSourceWEB.Visible")));
			this.cmdSelectSourceWEB.Click += new System.EventHandler(this.cmdSelectSourceWEB_Click);
			// 
			// cmdSelectSourceDB
			// 
			this.cmdSelectSourceDB.AccessibleDescription = ((string)(resources.GetObject("cmdSelectSourceDB.AccessibleDescription")));
			this.cmdSelectSourceDB.AccessibleName = ((string)(resources.GetObject("cmdSelectSourceDB.AccessibleName")));
			this.cmdSelectSourceDB.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectSourceDB.Anchor")));
			this.cmdSelectSourceDB.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectSourceDB.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceDB.BackgroundImage")));
			this.cmdSelectSourceDB.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectSourceDB.Dock")));
			this.cmdSelectSourceDB.Enabled = ((bool)(resources.GetObject("cmdSelectSourceDB.Enabled")));
			this.cmdSelectSourceDB.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectSourceDB.FlatStyle")));
			this.cmdSelectSourceDB.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectSourceDB.Font")));
			this.cmdSelectSourceDB.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceDB.Image")));
			this.cmdSelectSourceDB.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceDB.ImageAlign")));
			this.cmdSelectSourceDB.ImageIndex = ((int)(resources.GetObject("cmdSelectSourceDB.ImageIndex")));
			this.cmdSelectSourceDB.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectSourceDB.ImeMode")));
			this.cmdSelectSourceDB.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectSourceDB.Location")));
			this.cmdSelectSourceDB.Name = "cmdSelectSourceDB";
			this.cmdSelectSourceDB.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectSourceDB.RightToLeft")));
			this.cmdSelectSourceDB.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectSourceDB.Size")));
			this.cmdSelectSourceDB.TabIndex = ((int)(resources.GetObject("cmdSelectSourceDB.TabIndex")));
			this.cmdSelectSourceDB.Text = resources.GetString("cmdSelectSourceDB.Text");
			this.cmdSelectSourceDB.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectSourceDB.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectSourceDB, resources.GetString("cmdSelectSourceDB.ToolTip"));
			this.cmdSelectSourceDB.Visible = ((bool)(resources.GetObject("cmdSelectSourceDB.Visible")));
			this.cmdSelectSourceDB.Click += new System.EventHandler(this.cmdSelectSourceDB_Click);
			// 
			// chkDoRecursive
			// 
			this.chkDoRecursive.AccessibleDescription = ((string)(resources.GetObject("chkDoRecursive.AccessibleDescription")));
			this.chkDoRecursive.AccessibleName = ((string)(resources.GetObject("chkDoRecursive.AccessibleName")));
			this.chkDoRecursive.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkDoRecursive.Anchor")));
			this.chkDoRecursive.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkDoRecursive.Appearance")));
			this.chkDoRecursive.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkDoRecursive.BackgroundImage")));
			this.chkDoRecursive.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDoRecursive.CheckAlign")));
			this.chkDoRecursive.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkDoRecursive.Dock")));
			this.chkDoRecursive.Enabled = ((bool)(resources.GetObject("chkDoRecursive.Enabled")));
			this.chkDoRecursive.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkDoRecursive.FlatStyle")));
			this.chkDoRecursive.Font = ((System.Drawing.Font)(resources.GetObject("chkDoRecursive.Font")));
			this.chkDoRecursive.Image = ((System.Drawing.Image)(resources.GetObject("chkDoRecursive.Image")));
			this.chkDoRecursive.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDoRecursive.ImageAlign")));
			this.chkDoRecursive.ImageIndex = ((int)(resources.GetObject("chkDoRecursive.ImageIndex")));
			this.chkDoRecursive.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkDoRecursive.ImeMode")));
			this.chkDoRecursive.Location = ((System.Drawing.Point)(resources.GetObject("chkDoRecursive.Location")));
			this.chkDoRecursive.Name = "chkDoRecursive";
			this.chkDoRecursive.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkDoRecursive.RightToLeft")));
			this.chkDoRecursive.Size = ((System.Drawing.Size)(resources.GetObject("chkDoRecursive.Size")));
			this.chkDoRecursive.TabIndex = ((int)(resources.GetObject("chkDoRecursive.TabIndex")));
			this.chkDoRecursive.Text = resources.GetString("chkDoRecursive.Text");
			this.chkDoRecursive.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDoRecursive.TextAlign")));
			this.oToolTip.SetToolTip(this.chkDoRecursive, resources.GetString("chkDoRecursive.ToolTip"));
			this.chkDoRecursive.Visible = ((bool)(resources.GetObject("chkDoRecursive.Visible")));
			// 
			// chkAutombToFile
			// 
			this.chkAutombToFile.AccessibleDescription = ((string)(resources.GetObject("chkAutombToFile.AccessibleDescription")));
			this.chkAutombToFile.AccessibleName = ((string)(resources.GetObject("chkAutombToFile.AccessibleName")));
			this.chkAutombToFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkAutombToFile.Anchor")));
			this.chkAutombToFile.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkAutombToFile.Appearance")));
			this.chkAutombToFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkAutombToFile.BackgroundImage")));
			this.chkAutombToFile.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkAutombToFile.CheckAlign")));
			this.chkAutombToFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkAutombToFile.Dock")));
			this.chkAutombToFile.Enabled = ((bool)(resources.GetObject("chkAutombToFile.Enabled")));
			this.chkAutombToFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkAutombToFile.FlatStyle")));
			this.chkAutombToFile.Font = ((System.Drawing.Font)(resources.GetObject("chkAutombToFile.Font")));
			this.chkAutombToFile.Image = ((System.Drawing.Image)(resources.GetObject("chkAutombToFile.Image")));
			this.chkAutombToFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkAutombToFile.ImageAlign")));
			this.chkAutombToFile.ImageIndex = ((int)(resources.GetObject("chkAutombToFile.ImageIndex")));
			this.chkAutombToFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkAutombToFile.ImeMode")));
			this.chkAutombToFile.Location = ((System.Drawing.Point)(resources.GetObject("chkAutombToFile.Location")));
			this.chkAutombToFile.Name = "chkAutombToFile";
			this.chkAutombToFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkAutombToFile.RightToLeft")));
			this.chkAutombToFile.Size = ((System.Drawing.Size)(resources.GetObject("chkAutombToFile.Size")));
			this.chkAutombToFile.TabIndex = ((int)(resources.GetObject("chkAutombToFile.TabIndex")));
			this.chkAutombToFile.Text = resources.GetString("chkAutombToFile.Text");
			this.chkAutombToFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkAutombToFile.TextAlign")));
			this.oToolTip.SetToolTip(this.chkAutombToFile, resources.GetString("chkAutombToFile.ToolTip"));
			this.chkAutombToFile.Visible = ((bool)(resources.GetObject("chkAutombToFile.Visible")));
			this.chkAutombToFile.CheckedChanged += new System.EventHandler(this.chkAutombToFile_CheckedChanged);
			// 
			// chkDisableNode
			// 
			this.chkDisableNode.AccessibleDescription = ((string)(resources.GetObject("chkDisableNode.AccessibleDescription")));
			this.chkDisableNode.AccessibleName = ((string)(resources.GetObject("chkDisableNode.AccessibleName")));
			this.chkDisableNode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkDisableNode.Anchor")));
			this.chkDisableNode.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkDisableNode.Appearance")));
			this.chkDisableNode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkDisableNode.BackgroundImage")));
			this.chkDisableNode.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDisableNode.CheckAlign")));
			this.chkDisableNode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkDisableNode.Dock")));
			this.chkDisableNode.Enabled = ((bool)(resources.GetObject("chkDisableNode.Enabled")));
			this.chkDisableNode.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkDisableNode.FlatStyle")));
			this.chkDisableNode.Font = ((System.Drawing.Font)(resources.GetObject("chkDisableNode.Font")));
			this.chkDisableNode.Image = ((System.Drawing.Image)(resources.GetObject("chkDisableNode.Image")));
			this.chkDisableNode.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDisableNode.ImageAlign")));
			this.chkDisableNode.ImageIndex = ((int)(resources.GetObject("chkDisableNode.ImageIndex")));
			this.chkDisableNode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkDisableNode.ImeMode")));
			this.chkDisableNode.Location = ((System.Drawing.Point)(resources.GetObject("chkDisableNode.Location")));
			this.chkDisableNode.Name = "chkDisableNode";
			this.chkDisableNode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkDisableNode.RightToLeft")));
			this.chkDisableNode.Size = ((System.Drawing.Size)(resources.GetObject("chkDisableNode.Size")));
			this.chkDisableNode.TabIndex = ((int)(resources.GetObject("chkDisableNode.TabIndex")));
			this.chkDisableNode.Text = resources.GetString("chkDisableNode.Text");
			this.chkDisableNode.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDisableNode.TextAlign")));
			this.oToolTip.SetToolTip(this.chkDisableNode, resources.GetString("chkDisableNode.ToolTip"));
			this.chkDisableNode.Visible = ((bool)(resources.GetObject("chkDisableNode.Visible")));
			this.chkDisableNode.CheckedChanged += new System.EventHandler(this.chkDisableNode_CheckedChanged);
			// 
			// frmFrame0
			// 
			this.frmFrame0.AccessibleDescription = ((string)(resources.GetObject("frmFrame0.AccessibleDescription")));
			this.frmFrame0.AccessibleName = ((string)(resources.GetObject("frmFrame0.AccessibleName")));
			this.frmFrame0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame0.Anchor")));
			this.frmFrame0.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame0.BackgroundImage")));
			this.frmFrame0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame0.Dock")));
			this.frmFrame0.Enabled = ((bool)(resources.GetObject("frmFrame0.Enabled")));
			this.frmFrame0.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame0.Font")));
			this.frmFrame0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame0.ImeMode")));
			this.frmFrame0.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame0.Location")));
			this.frmFrame0.Name = "frmFrame0";
			this.frmFrame0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame0.RightToLeft")));
			this.frmFrame0.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame0.Size")));
			this.frmFrame0.TabIndex = ((int)(resources.GetObject("frmFrame0.TabIndex")));
			this.frmFrame0.TabStop = false;
			this.frmFrame0.Text = resources.GetString("frmFrame0.Text");
			this.oToolTip.SetToolTip(this.frmFrame0, resources.GetString("frmFrame0.ToolTip"));
			this.frmFrame0.Visible = ((bool)(resources.GetObject("frmFrame0.Visible")));
			// 
			// cGpcSourceDataPage
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.frmFrame0);
			this.Controls.Add(this.chkDisableNode);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.chkAutombToFile);
			this.Controls.Add(this.chkDoRecursive);
			this.Controls.Add(this.cmdSelectSourceWEB);
			this.Controls.Add(this.cmdSelectSourceDB);
			this.Controls.Add(this.chkBufferToFile);
			this.Controls.Add(this.cmdSelectSourceDir);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblSourceTitle);
			this.Controls.Add(this.cmdSelectSourceName);
			this.Controls.Add(this.txtSourceName);
			this.Controls.Add(this.lblSourceName);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcSourceDataPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}

		#endregion

		private void cmdSelectSourceName_Click(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog fileDialog = new OpenFileDialog();

				fileDialog.InitialDirectory = System.Environment.CurrentDirectory;
				fileDialog.Title = ResourceHelper.GetString("Documents.FilterTitle");
				fileDialog.Filter = ResourceHelper.GetString("Documents.FilterExtensions");
				// With an empty box the dialog opens on filter 0; otherwise FileHelper picks the
				// filter entry that matches the current name.
				fileDialog.FilterIndex = (txtSourceName.Text.Length > 0) ? System.FileHelper.GetFilterIndex(txtSourceName.Text, fileDialog.Filter) : 0;
				fileDialog.RestoreDirectory = true;
				fileDialog.ShowReadOnly = false;
				fileDialog.ReadOnlyChecked = true;				
				fileDialog.FileName = txtSourceName.Text;

				// On cancel the focus is returned here, and the method exits before the shared
				// Focus call at its end.
				if (fileDialog.ShowDialog() != DialogResult.OK )
				{
					txtSourceName.Focus();
					return;
				}
				// A missing file, or one whose source type IGisRecordset reports as Unknown, only
				// raises a warning, and the text box keeps its old value.
				if (!File.Exists(fileDialog.FileName) || IGisRecordset.TypeOfSource(fileDialog.FileName) == eSourceTypes.Unknown )
				{
					MessageBox.Show(ResourceHelper.GetString("Documents.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				} 
				else
					txtSourceName.Text = fileDialog.FileName;
			}
			catch(Exception x)
			{
				MessageBox.Show(x.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			txtSourceName.Focus();			
		}

		private void cmdSelectSourceDir_Click(object sender, System.EventArgs e)
		{
			try
			{
				FolderBrowserDialog fileDialog = new FolderBrowserDialog();

				fileDialog.Description = ResourceHelper.GetString("Documents.FolderTitle");
				fileDialog.ShowNewFolderButton = true;
				// Chooses the starting folder. An existing file opens on its folder, an empty box
				// opens on the current directory, and any other text opens on its directory part,
				// so "C:\data\*.*" gives "C:\data".
				if( File.Exists(txtSourceName.Text))
					fileDialog.SelectedPath = Path.GetDirectoryName(txtSourceName.Text);
				else if (txtSourceName.Text.Length <=0)
					fileDialog.SelectedPath = System.Environment.CurrentDirectory;
				else
					fileDialog.SelectedPath = Path.GetDirectoryName(txtSourceName.Text);

				if (fileDialog.ShowDialog() == DialogResult.OK )
				{
					// The "\*.*" suffix gives a rooted path that is not an existing file, which
					// makes txtSourceName_TextChanged enable chkDoRecursive.
					txtSourceName.Text = fileDialog.SelectedPath + "\\*.*";
				} 
			}
			catch(Exception x)
			{
				MessageBox.Show(x.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			txtSourceName.Focus();			
		}

		private void cmdSelectSourceDB_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Open feature connection dialog
				cDbmsConnectionDlg oFormDbConnect = new cDbmsConnectionDlg(false);

				if (oFormDbConnect.ShowDialog() == DialogResult.OK)
				{
					string sConnection = oFormDbConnect.GetFeatureConnectionName();
					// An empty or null connection name leaves the current source unchanged.
					if (sConnection != null && sConnection.Length > 0)
						txtSourceName.Text = sConnection;
				}
			}
			catch( Exception x)
			{
				MessageBox.Show(x.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			txtSourceName.Focus();
		
		}

		private void cmdSelectSourceWEB_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Open web connection dialog
				cWebFileConnectionDlg oFormWebConnect = new cWebFileConnectionDlg(txtSourceName.Text);
				// The dialog is pre-filled with the current text, so an existing web source can be
				// edited.
				if( oFormWebConnect.ShowDialog(this) == DialogResult.OK)
				{
					string sConnection = oFormWebConnect.Connection;
					if (sConnection != null && sConnection.Length > 0)
						txtSourceName.Text = sConnection;
				}
			}
			catch( Exception x)
			{
				MessageBox.Show(x.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			txtSourceName.Focus();
		}

		private void txtSourceName_TextChanged(object sender, System.EventArgs e)
		{
			// This also runs when code sets the text, as Initialize does. "C:\data\*.*" enables
			// recursion, while an existing file, a relative name or an empty box disables it.
			chkDoRecursive.Enabled = (txtSourceName.Text.Length > 0 && Path.IsPathRooted(txtSourceName.Text) && !File.Exists(txtSourceName.Text));
		}

		private void chkBufferToFile_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking this box greys out the other buffer option, and the handler below does the
			// reverse.
			chkAutombToFile.Enabled = !chkBufferToFile.Checked;
		
		}

		private void chkAutombToFile_CheckedChanged(object sender, System.EventArgs e)
		{
			chkBufferToFile.Enabled= !chkAutombToFile.Checked;
		}

		private void chkDisableNode_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		#region IPropertyPage

		public override string GetTitle()
		{
			// The tab title comes from a shared application resource key rather than from this
			// page's own resources.
			return ResourceHelper.GetString("Application.PromptGeneral");
		}

		/// <summary>
		/// The recursive flag is compared as enabled-and-checked, the same way UpdateData stores
		/// it, so a checked but disabled box does not count as a change. The string comparisons are
		/// case-sensitive.
		/// </summary>
		public override bool IsDirty()
		{
			// Check each control for changes
			bool bIncludeSource = (chkDoRecursive.Enabled && chkDoRecursive.Checked);
			return (m_oRefObject.Disabled != chkDisableNode.Checked ||
					m_oRefObject.BufferToFile != chkBufferToFile.Checked ||
					m_oRefObject.AutombToFile != chkAutombToFile.Checked ||
					m_oRefObject.RecursivePath != bIncludeSource ||
					string.Compare(m_oRefObject.SourceName,txtSourceName.Text) != 0 ||
					string.Compare(m_oRefObject.Description,txtDescription.Text) != 0);
		}

		/// <summary>
		/// Setting the source text first runs TextChanged, which sets chkDoRecursive.Enabled before
		/// its Checked state is loaded.
		/// </summary>
		public override void Initialize()
		{
			if (m_oRefObject == null) return;

			txtSourceName.Text = m_oRefObject.SourceName;
			txtDescription.Text = m_oRefObject.Description;
			chkAutombToFile.Checked = m_oRefObject.AutombToFile;
			chkBufferToFile.Checked = m_oRefObject.BufferToFile;
			chkDoRecursive.Checked = m_oRefObject.RecursivePath;
			chkDisableNode.Checked = m_oRefObject.Disabled;
		}

		/// <summary>
		/// A checkbox that is disabled is saved as false even when it is shown checked.
		/// </summary>
		public override void UpdateData()
		{
			if ( m_oRefObject == null) return;
			
			m_oRefObject.SourceName = this.txtSourceName.Text;
			m_oRefObject.Description =this.txtDescription.Text;
			m_oRefObject.BufferToFile = (chkBufferToFile.Enabled && chkBufferToFile.Checked);
			m_oRefObject.AutombToFile = (chkAutombToFile.Enabled && chkAutombToFile.Checked);
			m_oRefObject.RecursivePath = (chkDoRecursive.Enabled && chkDoRecursive.Checked);
			m_oRefObject.Disabled = chkDisableNode.Checked;
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// This is a reference comparison, so it matches only the node instance this page was
			// built for.
			return ( m_oRefObject == oRefObject);
		}
		#endregion
	}
}
