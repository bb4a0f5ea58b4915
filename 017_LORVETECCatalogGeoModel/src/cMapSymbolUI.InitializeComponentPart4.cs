using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Summary description for cMapSymbolUI.
	/// </summary>
	public partial class cMapSymbolUI : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		//===============================================================================
		#region DESIGNER GENERATED INITIALIZATION BOOK

		private void InitializeComponentPart4()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapSymbolUI));
			this.optPctOptionNm2.AccessibleDescription = resources.GetString("optPctOptionNm2.AccessibleDescription");
			this.optPctOptionNm2.AccessibleName = resources.GetString("optPctOptionNm2.AccessibleName");
			this.optPctOptionNm2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optPctOptionNm2.Anchor")));
			this.optPctOptionNm2.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optPctOptionNm2.Appearance")));
			this.optPctOptionNm2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optPctOptionNm2.BackgroundImage")));
			this.optPctOptionNm2.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optPctOptionNm2.CheckAlign")));
			this.optPctOptionNm2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optPctOptionNm2.Dock")));
			this.optPctOptionNm2.Enabled = ((bool)(resources.GetObject("optPctOptionNm2.Enabled")));
			this.optPctOptionNm2.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optPctOptionNm2.FlatStyle")));
			this.optPctOptionNm2.Font = ((System.Drawing.Font)(resources.GetObject("optPctOptionNm2.Font")));
			this.optPctOptionNm2.Image = ((System.Drawing.Image)(resources.GetObject("optPctOptionNm2.Image")));
			this.optPctOptionNm2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optPctOptionNm2.ImageAlign")));
			this.optPctOptionNm2.ImageIndex = ((int)(resources.GetObject("optPctOptionNm2.ImageIndex")));
			this.optPctOptionNm2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optPctOptionNm2.ImeMode")));
			this.optPctOptionNm2.Location = ((System.Drawing.Point)(resources.GetObject("optPctOptionNm2.Location")));
			this.optPctOptionNm2.Name = "optPctOptionNm2";
			this.optPctOptionNm2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optPctOptionNm2.RightToLeft")));
			this.optPctOptionNm2.Size = ((System.Drawing.Size)(resources.GetObject("optPctOptionNm2.Size")));
			this.optPctOptionNm2.TabIndex = ((int)(resources.GetObject("optPctOptionNm2.TabIndex")));
			this.optPctOptionNm2.Text = resources.GetString("optPctOptionNm2.Text");
			this.optPctOptionNm2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optPctOptionNm2.TextAlign")));
			this.oToolTip.SetToolTip(this.optPctOptionNm2, resources.GetString("optPctOptionNm2.ToolTip"));
			this.optPctOptionNm2.Visible = ((bool)(resources.GetObject("optPctOptionNm2.Visible")));
			this.optPctOptionNm2.CheckedChanged += new System.EventHandler(this.optPctOptionNm2_CheckedChanged);
			//
			// optPctOptionNm1
			//
			this.optPctOptionNm1.AccessibleDescription = resources.GetString("optPctOptionNm1.AccessibleDescription");
			this.optPctOptionNm1.AccessibleName = resources.GetString("optPctOptionNm1.AccessibleName");
			this.optPctOptionNm1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optPctOptionNm1.Anchor")));
			this.optPctOptionNm1.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optPctOptionNm1.Appearance")));
			this.optPctOptionNm1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optPctOptionNm1.BackgroundImage")));
			this.optPctOptionNm1.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optPctOptionNm1.CheckAlign")));
			this.optPctOptionNm1.Checked = true;
			this.optPctOptionNm1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optPctOptionNm1.Dock")));
			this.optPctOptionNm1.Enabled = ((bool)(resources.GetObject("optPctOptionNm1.Enabled")));
			this.optPctOptionNm1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optPctOptionNm1.FlatStyle")));
			this.optPctOptionNm1.Font = ((System.Drawing.Font)(resources.GetObject("optPctOptionNm1.Font")));
			this.optPctOptionNm1.Image = ((System.Drawing.Image)(resources.GetObject("optPctOptionNm1.Image")));
			this.optPctOptionNm1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optPctOptionNm1.ImageAlign")));
			this.optPctOptionNm1.ImageIndex = ((int)(resources.GetObject("optPctOptionNm1.ImageIndex")));
			this.optPctOptionNm1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optPctOptionNm1.ImeMode")));
			this.optPctOptionNm1.Location = ((System.Drawing.Point)(resources.GetObject("optPctOptionNm1.Location")));
			this.optPctOptionNm1.Name = "optPctOptionNm1";
			this.optPctOptionNm1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optPctOptionNm1.RightToLeft")));
			this.optPctOptionNm1.Size = ((System.Drawing.Size)(resources.GetObject("optPctOptionNm1.Size")));
			this.optPctOptionNm1.TabIndex = ((int)(resources.GetObject("optPctOptionNm1.TabIndex")));
			this.optPctOptionNm1.TabStop = true;
			this.optPctOptionNm1.Text = resources.GetString("optPctOptionNm1.Text");
			this.optPctOptionNm1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optPctOptionNm1.TextAlign")));
			this.oToolTip.SetToolTip(this.optPctOptionNm1, resources.GetString("optPctOptionNm1.ToolTip"));
			this.optPctOptionNm1.Visible = ((bool)(resources.GetObject("optPctOptionNm1.Visible")));
			this.optPctOptionNm1.CheckedChanged += new System.EventHandler(this.optPctOptionNm1_CheckedChanged);
			//
			// frmPctFrame2
			//
			this.frmPctFrame2.AccessibleDescription = resources.GetString("frmPctFrame2.AccessibleDescription");
			this.frmPctFrame2.AccessibleName = resources.GetString("frmPctFrame2.AccessibleName");
			this.frmPctFrame2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmPctFrame2.Anchor")));
			this.frmPctFrame2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmPctFrame2.BackgroundImage")));
			this.frmPctFrame2.Controls.Add(this.cmdSelectPctFile);
			this.frmPctFrame2.Controls.Add(this.txtPctPictureFile);
			this.frmPctFrame2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmPctFrame2.Dock")));
			this.frmPctFrame2.Enabled = ((bool)(resources.GetObject("frmPctFrame2.Enabled")));
			this.frmPctFrame2.Font = ((System.Drawing.Font)(resources.GetObject("frmPctFrame2.Font")));
			this.frmPctFrame2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmPctFrame2.ImeMode")));
			this.frmPctFrame2.Location = ((System.Drawing.Point)(resources.GetObject("frmPctFrame2.Location")));
			this.frmPctFrame2.Name = "frmPctFrame2";
			this.frmPctFrame2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmPctFrame2.RightToLeft")));
			this.frmPctFrame2.Size = ((System.Drawing.Size)(resources.GetObject("frmPctFrame2.Size")));
			this.frmPctFrame2.TabIndex = ((int)(resources.GetObject("frmPctFrame2.TabIndex")));
			this.frmPctFrame2.TabStop = false;
			this.frmPctFrame2.Text = resources.GetString("frmPctFrame2.Text");
			this.oToolTip.SetToolTip(this.frmPctFrame2, resources.GetString("frmPctFrame2.ToolTip"));
			this.frmPctFrame2.Visible = ((bool)(resources.GetObject("frmPctFrame2.Visible")));
			//
			// cmdSelectPctFile
			//
			this.cmdSelectPctFile.AccessibleDescription = resources.GetString("cmdSelectPctFile.AccessibleDescription");
			this.cmdSelectPctFile.AccessibleName = resources.GetString("cmdSelectPctFile.AccessibleName");
			this.cmdSelectPctFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectPctFile.Anchor")));
			this.cmdSelectPctFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctFile.BackgroundImage")));
			this.cmdSelectPctFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectPctFile.Dock")));
			this.cmdSelectPctFile.Enabled = ((bool)(resources.GetObject("cmdSelectPctFile.Enabled")));
			this.cmdSelectPctFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectPctFile.FlatStyle")));
			this.cmdSelectPctFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectPctFile.Font")));
			this.cmdSelectPctFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctFile.Image")));
			this.cmdSelectPctFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctFile.ImageAlign")));
			this.cmdSelectPctFile.ImageIndex = ((int)(resources.GetObject("cmdSelectPctFile.ImageIndex")));
			this.cmdSelectPctFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectPctFile.ImeMode")));
			this.cmdSelectPctFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectPctFile.Location")));
			this.cmdSelectPctFile.Name = "cmdSelectPctFile";
			this.cmdSelectPctFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectPctFile.RightToLeft")));
			this.cmdSelectPctFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectPctFile.Size")));
			this.cmdSelectPctFile.TabIndex = ((int)(resources.GetObject("cmdSelectPctFile.TabIndex")));
			this.cmdSelectPctFile.Text = resources.GetString("cmdSelectPctFile.Text");
			this.cmdSelectPctFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctFile.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectPctFile, resources.GetString("cmdSelectPctFile.ToolTip"));
			this.cmdSelectPctFile.Visible = ((bool)(resources.GetObject("cmdSelectPctFile.Visible")));
			this.cmdSelectPctFile.Click += new System.EventHandler(this.cmdSelectPctFile_Click);
			//
			// txtPctPictureFile
			//
			this.txtPctPictureFile.AccessibleDescription = resources.GetString("txtPctPictureFile.AccessibleDescription");
			this.txtPctPictureFile.AccessibleName = resources.GetString("txtPctPictureFile.AccessibleName");
			this.txtPctPictureFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPctPictureFile.Anchor")));
			this.txtPctPictureFile.AutoSize = ((bool)(resources.GetObject("txtPctPictureFile.AutoSize")));
			this.txtPctPictureFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPctPictureFile.BackgroundImage")));
			this.txtPctPictureFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPctPictureFile.Dock")));
			this.txtPctPictureFile.Enabled = ((bool)(resources.GetObject("txtPctPictureFile.Enabled")));
			this.txtPctPictureFile.Font = ((System.Drawing.Font)(resources.GetObject("txtPctPictureFile.Font")));
			this.txtPctPictureFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPctPictureFile.ImeMode")));
			this.txtPctPictureFile.Location = ((System.Drawing.Point)(resources.GetObject("txtPctPictureFile.Location")));
			this.txtPctPictureFile.MaxLength = ((int)(resources.GetObject("txtPctPictureFile.MaxLength")));
			this.txtPctPictureFile.Multiline = ((bool)(resources.GetObject("txtPctPictureFile.Multiline")));
			this.txtPctPictureFile.Name = "txtPctPictureFile";
			this.txtPctPictureFile.PasswordChar = ((char)(resources.GetObject("txtPctPictureFile.PasswordChar")));
			this.txtPctPictureFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPctPictureFile.RightToLeft")));
			this.txtPctPictureFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPctPictureFile.ScrollBars")));
			this.txtPctPictureFile.Size = ((System.Drawing.Size)(resources.GetObject("txtPctPictureFile.Size")));
			this.txtPctPictureFile.TabIndex = ((int)(resources.GetObject("txtPctPictureFile.TabIndex")));
			this.txtPctPictureFile.Text = resources.GetString("txtPctPictureFile.Text");
			this.txtPctPictureFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPctPictureFile.TextAlign")));
			this.oToolTip.SetToolTip(this.txtPctPictureFile, resources.GetString("txtPctPictureFile.ToolTip"));
			this.txtPctPictureFile.Visible = ((bool)(resources.GetObject("txtPctPictureFile.Visible")));
			this.txtPctPictureFile.WordWrap = ((bool)(resources.GetObject("txtPctPictureFile.WordWrap")));
			this.txtPctPictureFile.TextChanged += new System.EventHandler(this.txtPctPictureFile_TextChanged);
			//
			// frmPctFrame1
			//
			this.frmPctFrame1.AccessibleDescription = resources.GetString("frmPctFrame1.AccessibleDescription");
			this.frmPctFrame1.AccessibleName = resources.GetString("frmPctFrame1.AccessibleName");
			this.frmPctFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmPctFrame1.Anchor")));
			this.frmPctFrame1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmPctFrame1.BackgroundImage")));
			this.frmPctFrame1.Controls.Add(this.cmdSelectPctDir);
			this.frmPctFrame1.Controls.Add(this.lstPctExtensions);
			this.frmPctFrame1.Controls.Add(this.lblCaption14);
			this.frmPctFrame1.Controls.Add(this.lstPctFields);
            this.frmPctFrame1.Controls.Add(this.lblCaption13);
			this.frmPctFrame1.Controls.Add(this.txtPctDirectory);
            this.frmPctFrame1.Controls.Add(this.lblCaption12);
			this.frmPctFrame1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmPctFrame1.Dock")));
			this.frmPctFrame1.Enabled = ((bool)(resources.GetObject("frmPctFrame1.Enabled")));
			this.frmPctFrame1.Font = ((System.Drawing.Font)(resources.GetObject("frmPctFrame1.Font")));
			this.frmPctFrame1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmPctFrame1.ImeMode")));
			this.frmPctFrame1.Location = ((System.Drawing.Point)(resources.GetObject("frmPctFrame1.Location")));
			this.frmPctFrame1.Name = "frmPctFrame1";
			this.frmPctFrame1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmPctFrame1.RightToLeft")));
			this.frmPctFrame1.Size = ((System.Drawing.Size)(resources.GetObject("frmPctFrame1.Size")));
			this.frmPctFrame1.TabIndex = ((int)(resources.GetObject("frmPctFrame1.TabIndex")));
			this.frmPctFrame1.TabStop = false;
			this.frmPctFrame1.Text = resources.GetString("frmPctFrame1.Text");
            this.oToolTip.SetToolTip(this.frmPctFrame1, resources.GetString("frmPctFrame1.ToolTip"));
			this.frmPctFrame1.Visible = ((bool)(resources.GetObject("frmPctFrame1.Visible")));
			//
			// cmdSelectPctDir
			//
            this.cmdSelectPctDir.AccessibleDescription = resources.GetString("cmdSelectPctDir.AccessibleDescription");
            this.cmdSelectPctDir.AccessibleName = resources.GetString("cmdSelectPctDir.AccessibleName");
            this.cmdSelectPctDir.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectPctDir.Anchor")));
            this.cmdSelectPctDir.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSelectPctDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctDir.BackgroundImage")));
            this.cmdSelectPctDir.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectPctDir.Dock")));
            this.cmdSelectPctDir.Enabled = ((bool)(resources.GetObject("cmdSelectPctDir.Enabled")));
            this.cmdSelectPctDir.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectPctDir.FlatStyle")));
            this.cmdSelectPctDir.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectPctDir.Font")));
            this.cmdSelectPctDir.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctDir.Image")));
            this.cmdSelectPctDir.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctDir.ImageAlign")));
            this.cmdSelectPctDir.ImageIndex = ((int)(resources.GetObject("cmdSelectPctDir.ImageIndex")));
            this.cmdSelectPctDir.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectPctDir.ImeMode")));
            this.cmdSelectPctDir.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectPctDir.Location")));
            this.cmdSelectPctDir.Name = "cmdSelectPctDir";
            this.cmdSelectPctDir.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectPctDir.RightToLeft")));
            this.cmdSelectPctDir.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectPctDir.Size")));
            this.cmdSelectPctDir.TabIndex = ((int)(resources.GetObject("cmdSelectPctDir.TabIndex")));
            this.cmdSelectPctDir.Text = resources.GetString("cmdSelectPctDir.Text");
            this.cmdSelectPctDir.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctDir.TextAlign")));
            this.oToolTip.SetToolTip(this.cmdSelectPctDir, resources.GetString("cmdSelectPctDir.ToolTip"));
            this.cmdSelectPctDir.Visible = ((bool)(resources.GetObject("cmdSelectPctDir.Visible")));
            this.cmdSelectPctDir.Click += new System.EventHandler(this.cmdSelectPctDir_Click);
            //
            // lstPctExtensions
            //
			this.lstPctExtensions.AccessibleDescription = resources.GetString("lstPctExtensions.AccessibleDescription");
            this.lstPctExtensions.AccessibleName = resources.GetString("lstPctExtensions.AccessibleName");
            this.lstPctExtensions.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstPctExtensions.Anchor")));
            this.lstPctExtensions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstPctExtensions.BackgroundImage")));
            this.lstPctExtensions.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstPctExtensions.Dock")));
            this.lstPctExtensions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPctExtensions.Enabled = ((bool)(resources.GetObject("lstPctExtensions.Enabled")));
            this.lstPctExtensions.Font = ((System.Drawing.Font)(resources.GetObject("lstPctExtensions.Font")));
            this.lstPctExtensions.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstPctExtensions.ImeMode")));
            this.lstPctExtensions.IntegralHeight = ((bool)(resources.GetObject("lstPctExtensions.IntegralHeight")));
            this.lstPctExtensions.ItemHeight = ((int)(resources.GetObject("lstPctExtensions.ItemHeight")));
            this.lstPctExtensions.Items.AddRange(new object[] {
                        resources.GetString("lstPctExtensions.Items"),
                        resources.GetString("lstPctExtensions.Items1"),
                        resources.GetString("lstPctExtensions.Items2"),
                        resources.GetString("lstPctExtensions.Items3"),
                        resources.GetString("lstPctExtensions.Items4"),
                        resources.GetString("lstPctExtensions.Items5"),
                        resources.GetString("lstPctExtensions.Items6"),
                        resources.GetString("lstPctExtensions.Items7")});
            this.lstPctExtensions.Location = ((System.Drawing.Point)(resources.GetObject("lstPctExtensions.Location")));
            this.lstPctExtensions.MaxDropDownItems = ((int)(resources.GetObject("lstPctExtensions.MaxDropDownItems")));
            this.lstPctExtensions.MaxLength = ((int)(resources.GetObject("lstPctExtensions.MaxLength")));
            this.lstPctExtensions.Name = "lstPctExtensions";
            this.lstPctExtensions.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstPctExtensions.RightToLeft")));
            this.lstPctExtensions.Size = ((System.Drawing.Size)(resources.GetObject("lstPctExtensions.Size")));
            this.lstPctExtensions.Sorted = true;
            this.lstPctExtensions.TabIndex = ((int)(resources.GetObject("lstPctExtensions.TabIndex")));
            this.lstPctExtensions.Text = resources.GetString("lstPctExtensions.Text");
            this.oToolTip.SetToolTip(this.lstPctExtensions, resources.GetString("lstPctExtensions.ToolTip"));
            this.lstPctExtensions.Visible = ((bool)(resources.GetObject("lstPctExtensions.Visible")));
            this.lstPctExtensions.SelectedIndexChanged += new System.EventHandler(this.lstPctExtensions_SelectedIndexChanged);
			//
			// lblCaption14
			//
			this.lblCaption14.AccessibleDescription = resources.GetString("lblCaption14.AccessibleDescription");
			this.lblCaption14.AccessibleName = resources.GetString("lblCaption14.AccessibleName");
			this.lblCaption14.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption14.Anchor")));
			this.lblCaption14.AutoSize = ((bool)(resources.GetObject("lblCaption14.AutoSize")));
			this.lblCaption14.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption14.Dock")));
			this.lblCaption14.Enabled = ((bool)(resources.GetObject("lblCaption14.Enabled")));
			this.lblCaption14.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption14.Font")));
			this.lblCaption14.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption14.Image")));
			this.lblCaption14.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption14.ImageAlign")));
			this.lblCaption14.ImageIndex = ((int)(resources.GetObject("lblCaption14.ImageIndex")));
			this.lblCaption14.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption14.ImeMode")));
			this.lblCaption14.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption14.Location")));
			this.lblCaption14.Name = "lblCaption14";
			this.lblCaption14.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption14.RightToLeft")));
			this.lblCaption14.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption14.Size")));
			this.lblCaption14.TabIndex = ((int)(resources.GetObject("lblCaption14.TabIndex")));
			this.lblCaption14.Text = resources.GetString("lblCaption14.Text");
			this.lblCaption14.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption14.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption14, resources.GetString("lblCaption14.ToolTip"));
			this.lblCaption14.Visible = ((bool)(resources.GetObject("lblCaption14.Visible")));
			//
			// lstPctFields
			//
			this.lstPctFields.AccessibleDescription = resources.GetString("lstPctFields.AccessibleDescription");
			this.lstPctFields.AccessibleName = resources.GetString("lstPctFields.AccessibleName");
			this.lstPctFields.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstPctFields.Anchor")));
			this.lstPctFields.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstPctFields.BackgroundImage")));
			this.lstPctFields.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstPctFields.Dock")));
			this.lstPctFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstPctFields.Enabled = ((bool)(resources.GetObject("lstPctFields.Enabled")));
			this.lstPctFields.Font = ((System.Drawing.Font)(resources.GetObject("lstPctFields.Font")));
			this.lstPctFields.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstPctFields.ImeMode")));
			this.lstPctFields.IntegralHeight = ((bool)(resources.GetObject("lstPctFields.IntegralHeight")));
			this.lstPctFields.ItemHeight = ((int)(resources.GetObject("lstPctFields.ItemHeight")));
			this.lstPctFields.Location = ((System.Drawing.Point)(resources.GetObject("lstPctFields.Location")));
			this.lstPctFields.MaxDropDownItems = ((int)(resources.GetObject("lstPctFields.MaxDropDownItems")));
			this.lstPctFields.MaxLength = ((int)(resources.GetObject("lstPctFields.MaxLength")));
			this.lstPctFields.Name = "lstPctFields";
			this.lstPctFields.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstPctFields.RightToLeft")));
			this.lstPctFields.Size = ((System.Drawing.Size)(resources.GetObject("lstPctFields.Size")));
			this.lstPctFields.Sorted = true;
			this.lstPctFields.TabIndex = ((int)(resources.GetObject("lstPctFields.TabIndex")));
			this.lstPctFields.Text = resources.GetString("lstPctFields.Text");
			this.oToolTip.SetToolTip(this.lstPctFields, resources.GetString("lstPctFields.ToolTip"));
			this.lstPctFields.Visible = ((bool)(resources.GetObject("lstPctFields.Visible")));
			//
			// lblCaption13
			//
			this.lblCaption13.AccessibleDescription = resources.GetString("lblCaption13.AccessibleDescription");
			this.lblCaption13.AccessibleName = resources.GetString("lblCaption13.AccessibleName");
			this.lblCaption13.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption13.Anchor")));
			this.lblCaption13.AutoSize = ((bool)(resources.GetObject("lblCaption13.AutoSize")));
			this.lblCaption13.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption13.Dock")));
			this.lblCaption13.Enabled = ((bool)(resources.GetObject("lblCaption13.Enabled")));
			this.lblCaption13.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption13.Font")));
			this.lblCaption13.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption13.Image")));
			this.lblCaption13.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption13.ImageAlign")));
			this.lblCaption13.ImageIndex = ((int)(resources.GetObject("lblCaption13.ImageIndex")));
			this.lblCaption13.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption13.ImeMode")));
			this.lblCaption13.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption13.Location")));
			this.lblCaption13.Name = "lblCaption13";
			this.lblCaption13.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption13.RightToLeft")));
			this.lblCaption13.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption13.Size")));
			this.lblCaption13.TabIndex = ((int)(resources.GetObject("lblCaption13.TabIndex")));
			this.lblCaption13.Text = resources.GetString("lblCaption13.Text");
			this.lblCaption13.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption13.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption13, resources.GetString("lblCaption13.ToolTip"));
			this.lblCaption13.Visible = ((bool)(resources.GetObject("lblCaption13.Visible")));
			//
			// txtPctDirectory
			//
			this.txtPctDirectory.AccessibleDescription = resources.GetString("txtPctDirectory.AccessibleDescription");
			this.txtPctDirectory.AccessibleName = resources.GetString("txtPctDirectory.AccessibleName");
			this.txtPctDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPctDirectory.Anchor")));
			this.txtPctDirectory.AutoSize = ((bool)(resources.GetObject("txtPctDirectory.AutoSize")));
			this.txtPctDirectory.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPctDirectory.BackgroundImage")));
			this.txtPctDirectory.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPctDirectory.Dock")));
			this.txtPctDirectory.Enabled = ((bool)(resources.GetObject("txtPctDirectory.Enabled")));
			this.txtPctDirectory.Font = ((System.Drawing.Font)(resources.GetObject("txtPctDirectory.Font")));
			this.txtPctDirectory.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPctDirectory.ImeMode")));
            this.txtPctDirectory.Location = ((System.Drawing.Point)(resources.GetObject("txtPctDirectory.Location")));
            this.txtPctDirectory.MaxLength = ((int)(resources.GetObject("txtPctDirectory.MaxLength")));
            this.txtPctDirectory.Multiline = ((bool)(resources.GetObject("txtPctDirectory.Multiline")));
			this.txtPctDirectory.Name = "txtPctDirectory";
			this.txtPctDirectory.PasswordChar = ((char)(resources.GetObject("txtPctDirectory.PasswordChar")));
			this.txtPctDirectory.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPctDirectory.RightToLeft")));
			this.txtPctDirectory.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPctDirectory.ScrollBars")));
			this.txtPctDirectory.Size = ((System.Drawing.Size)(resources.GetObject("txtPctDirectory.Size")));
			this.txtPctDirectory.TabIndex = ((int)(resources.GetObject("txtPctDirectory.TabIndex")));
            this.txtPctDirectory.Text = resources.GetString("txtPctDirectory.Text");
			this.txtPctDirectory.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPctDirectory.TextAlign")));
			this.oToolTip.SetToolTip(this.txtPctDirectory, resources.GetString("txtPctDirectory.ToolTip"));
			this.txtPctDirectory.Visible = ((bool)(resources.GetObject("txtPctDirectory.Visible")));
			this.txtPctDirectory.WordWrap = ((bool)(resources.GetObject("txtPctDirectory.WordWrap")));
			//
			// lblCaption12
			//
			this.lblCaption12.AccessibleDescription = resources.GetString("lblCaption12.AccessibleDescription");
			this.lblCaption12.AccessibleName = resources.GetString("lblCaption12.AccessibleName");
			this.lblCaption12.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption12.Anchor")));
			this.lblCaption12.AutoSize = ((bool)(resources.GetObject("lblCaption12.AutoSize")));
			this.lblCaption12.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption12.Dock")));
			this.lblCaption12.Enabled = ((bool)(resources.GetObject("lblCaption12.Enabled")));
			this.lblCaption12.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption12.Font")));
			this.lblCaption12.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption12.Image")));
			this.lblCaption12.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption12.ImageAlign")));
			this.lblCaption12.ImageIndex = ((int)(resources.GetObject("lblCaption12.ImageIndex")));
			this.lblCaption12.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption12.ImeMode")));
			this.lblCaption12.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption12.Location")));
			this.lblCaption12.Name = "lblCaption12";
			this.lblCaption12.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption12.RightToLeft")));
			this.lblCaption12.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption12.Size")));
			this.lblCaption12.TabIndex = ((int)(resources.GetObject("lblCaption12.TabIndex")));
			this.lblCaption12.Text = resources.GetString("lblCaption12.Text");
			this.lblCaption12.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption12.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption12, resources.GetString("lblCaption12.ToolTip"));
			this.lblCaption12.Visible = ((bool)(resources.GetObject("lblCaption12.Visible")));
            //
            // pctTrnspColor
            //
            this.pctTrnspColor.AccessibleDescription = resources.GetString("pctTrnspColor.AccessibleDescription");
            this.pctTrnspColor.AccessibleName = resources.GetString("pctTrnspColor.AccessibleName");
            this.pctTrnspColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctTrnspColor.Anchor")));
            this.pctTrnspColor.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pctTrnspColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctTrnspColor.BackgroundImage")));
            this.pctTrnspColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pctTrnspColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pctTrnspColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctTrnspColor.Dock")));
            this.pctTrnspColor.Enabled = ((bool)(resources.GetObject("pctTrnspColor.Enabled")));
            this.pctTrnspColor.Font = ((System.Drawing.Font)(resources.GetObject("pctTrnspColor.Font")));
            this.pctTrnspColor.Image = ((System.Drawing.Image)(resources.GetObject("pctTrnspColor.Image")));
            this.pctTrnspColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctTrnspColor.ImeMode")));
            this.pctTrnspColor.Location = ((System.Drawing.Point)(resources.GetObject("pctTrnspColor.Location")));
            this.pctTrnspColor.Name = "pctTrnspColor";
            this.pctTrnspColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctTrnspColor.RightToLeft")));
            this.pctTrnspColor.Size = ((System.Drawing.Size)(resources.GetObject("pctTrnspColor.Size")));
            this.pctTrnspColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctTrnspColor.SizeMode")));
            this.pctTrnspColor.TabIndex = ((int)(resources.GetObject("pctTrnspColor.TabIndex")));
            this.pctTrnspColor.TabStop = false;
            this.pctTrnspColor.Text = resources.GetString("pctTrnspColor.Text");
            this.oToolTip.SetToolTip(this.pctTrnspColor, resources.GetString("pctTrnspColor.ToolTip"));
            this.pctTrnspColor.Visible = ((bool)(resources.GetObject("pctTrnspColor.Visible")));
            this.pctTrnspColor.Click += new System.EventHandler(this.pctTrnspColor_Click);
            //
            // chkTransparency
            //
            this.chkTransparency.AccessibleDescription = resources.GetString("chkTransparency.AccessibleDescription");
            this.chkTransparency.AccessibleName = resources.GetString("chkTransparency.AccessibleName");
            this.chkTransparency.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkTransparency.Anchor")));
            this.chkTransparency.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkTransparency.Appearance")));
            this.chkTransparency.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkTransparency.BackgroundImage")));
            this.chkTransparency.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkTransparency.CheckAlign")));
            this.chkTransparency.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkTransparency.Dock")));
            this.chkTransparency.Enabled = ((bool)(resources.GetObject("chkTransparency.Enabled")));
            this.chkTransparency.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkTransparency.FlatStyle")));
            this.chkTransparency.Font = ((System.Drawing.Font)(resources.GetObject("chkTransparency.Font")));
            this.chkTransparency.Image = ((System.Drawing.Image)(resources.GetObject("chkTransparency.Image")));
            this.chkTransparency.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkTransparency.ImageAlign")));
            this.chkTransparency.ImageIndex = ((int)(resources.GetObject("chkTransparency.ImageIndex")));
            this.chkTransparency.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkTransparency.ImeMode")));
            this.chkTransparency.Location = ((System.Drawing.Point)(resources.GetObject("chkTransparency.Location")));
            this.chkTransparency.Name = "chkTransparency";
            this.chkTransparency.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkTransparency.RightToLeft")));
            this.chkTransparency.Size = ((System.Drawing.Size)(resources.GetObject("chkTransparency.Size")));
            this.chkTransparency.TabIndex = ((int)(resources.GetObject("chkTransparency.TabIndex")));
            this.chkTransparency.Text = resources.GetString("chkTransparency.Text");
            this.chkTransparency.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkTransparency.TextAlign")));
            this.oToolTip.SetToolTip(this.chkTransparency, resources.GetString("chkTransparency.ToolTip"));
            this.chkTransparency.Visible = ((bool)(resources.GetObject("chkTransparency.Visible")));
            this.chkTransparency.CheckedChanged += new System.EventHandler(this.chkTransparency_CheckedChanged);
			//
			// chkPctDinamic
			//
			this.chkPctDinamic.AccessibleDescription = resources.GetString("chkPctDinamic.AccessibleDescription");
			this.chkPctDinamic.AccessibleName = resources.GetString("chkPctDinamic.AccessibleName");
			this.chkPctDinamic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkPctDinamic.Anchor")));
			this.chkPctDinamic.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkPctDinamic.Appearance")));
			this.chkPctDinamic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkPctDinamic.BackgroundImage")));
			this.chkPctDinamic.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPctDinamic.CheckAlign")));
			this.chkPctDinamic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkPctDinamic.Dock")));
			this.chkPctDinamic.Enabled = ((bool)(resources.GetObject("chkPctDinamic.Enabled")));
			this.chkPctDinamic.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkPctDinamic.FlatStyle")));
			this.chkPctDinamic.Font = ((System.Drawing.Font)(resources.GetObject("chkPctDinamic.Font")));
			this.chkPctDinamic.Image = ((System.Drawing.Image)(resources.GetObject("chkPctDinamic.Image")));
			this.chkPctDinamic.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPctDinamic.ImageAlign")));
			this.chkPctDinamic.ImageIndex = ((int)(resources.GetObject("chkPctDinamic.ImageIndex")));
			this.chkPctDinamic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkPctDinamic.ImeMode")));
			this.chkPctDinamic.Location = ((System.Drawing.Point)(resources.GetObject("chkPctDinamic.Location")));
			this.chkPctDinamic.Name = "chkPctDinamic";
			this.chkPctDinamic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkPctDinamic.RightToLeft")));
			this.chkPctDinamic.Size = ((System.Drawing.Size)(resources.GetObject("chkPctDinamic.Size")));
			this.chkPctDinamic.TabIndex = ((int)(resources.GetObject("chkPctDinamic.TabIndex")));
			this.chkPctDinamic.Text = resources.GetString("chkPctDinamic.Text");
			this.chkPctDinamic.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPctDinamic.TextAlign")));
			this.oToolTip.SetToolTip(this.chkPctDinamic, resources.GetString("chkPctDinamic.ToolTip"));
			this.chkPctDinamic.Visible = ((bool)(resources.GetObject("chkPctDinamic.Visible")));
			this.chkPctDinamic.CheckedChanged += new System.EventHandler(this.chkPctDinamic_CheckedChanged);
			//
			// frmFrameGraphs
			//
			this.frmFrameGraphs.AccessibleDescription = resources.GetString("frmFrameGraphs.AccessibleDescription");
			this.frmFrameGraphs.AccessibleName = resources.GetString("frmFrameGraphs.AccessibleName");
			this.frmFrameGraphs.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameGraphs.Anchor")));
			this.frmFrameGraphs.AutoScroll = ((bool)(resources.GetObject("frmFrameGraphs.AutoScroll")));
			this.frmFrameGraphs.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrameGraphs.AutoScrollMargin")));
			this.frmFrameGraphs.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrameGraphs.AutoScrollMinSize")));
			this.frmFrameGraphs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameGraphs.BackgroundImage")));
			this.frmFrameGraphs.Controls.Add(this.chkGrhRender3D);
			this.frmFrameGraphs.Controls.Add(this.chkGrhRenderSH);
			this.frmFrameGraphs.Controls.Add(this.nmuGrhSize);
			this.frmFrameGraphs.Controls.Add(this.chkGrhSzFixed);
			this.frmFrameGraphs.Controls.Add(this.frmGrhFields);
			this.frmFrameGraphs.Controls.Add(this.lstGrhTypes);
			this.frmFrameGraphs.Controls.Add(this.lblCaption19);
			this.frmFrameGraphs.Controls.Add(this.chkGrhLabeling);
			this.frmFrameGraphs.Controls.Add(this.frmGrhHeight);
			this.frmFrameGraphs.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameGraphs.Dock")));
			this.frmFrameGraphs.Enabled = ((bool)(resources.GetObject("frmFrameGraphs.Enabled")));
			this.frmFrameGraphs.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameGraphs.Font")));
			this.frmFrameGraphs.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameGraphs.ImeMode")));
			this.frmFrameGraphs.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameGraphs.Location")));
			this.frmFrameGraphs.Name = "frmFrameGraphs";
			this.frmFrameGraphs.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameGraphs.RightToLeft")));
			this.frmFrameGraphs.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameGraphs.Size")));
			this.frmFrameGraphs.TabIndex = ((int)(resources.GetObject("frmFrameGraphs.TabIndex")));
			this.frmFrameGraphs.Text = resources.GetString("frmFrameGraphs.Text");
			this.oToolTip.SetToolTip(this.frmFrameGraphs, resources.GetString("frmFrameGraphs.ToolTip"));
			this.frmFrameGraphs.Visible = ((bool)(resources.GetObject("frmFrameGraphs.Visible")));
			//
			// chkGrhRender3D
			//
			this.chkGrhRender3D.AccessibleDescription = resources.GetString("chkGrhRender3D.AccessibleDescription");
			this.chkGrhRender3D.AccessibleName = resources.GetString("chkGrhRender3D.AccessibleName");
			this.chkGrhRender3D.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkGrhRender3D.Anchor")));
			this.chkGrhRender3D.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkGrhRender3D.Appearance")));
			this.chkGrhRender3D.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkGrhRender3D.BackgroundImage")));
			this.chkGrhRender3D.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhRender3D.CheckAlign")));
			this.chkGrhRender3D.Checked = true;
			this.chkGrhRender3D.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGrhRender3D.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkGrhRender3D.Dock")));
			this.chkGrhRender3D.Enabled = ((bool)(resources.GetObject("chkGrhRender3D.Enabled")));
			this.chkGrhRender3D.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkGrhRender3D.FlatStyle")));
			this.chkGrhRender3D.Font = ((System.Drawing.Font)(resources.GetObject("chkGrhRender3D.Font")));
			this.chkGrhRender3D.Image = ((System.Drawing.Image)(resources.GetObject("chkGrhRender3D.Image")));
			this.chkGrhRender3D.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhRender3D.ImageAlign")));
			this.chkGrhRender3D.ImageIndex = ((int)(resources.GetObject("chkGrhRender3D.ImageIndex")));
			this.chkGrhRender3D.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkGrhRender3D.ImeMode")));
			this.chkGrhRender3D.Location = ((System.Drawing.Point)(resources.GetObject("chkGrhRender3D.Location")));
			this.chkGrhRender3D.Name = "chkGrhRender3D";
			this.chkGrhRender3D.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkGrhRender3D.RightToLeft")));
			this.chkGrhRender3D.Size = ((System.Drawing.Size)(resources.GetObject("chkGrhRender3D.Size")));
			this.chkGrhRender3D.TabIndex = ((int)(resources.GetObject("chkGrhRender3D.TabIndex")));
			this.chkGrhRender3D.Text = resources.GetString("chkGrhRender3D.Text");
			this.chkGrhRender3D.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhRender3D.TextAlign")));
			this.oToolTip.SetToolTip(this.chkGrhRender3D, resources.GetString("chkGrhRender3D.ToolTip"));
			this.chkGrhRender3D.Visible = ((bool)(resources.GetObject("chkGrhRender3D.Visible")));
			//
			// chkGrhRenderSH
			//
			this.chkGrhRenderSH.AccessibleDescription = resources.GetString("chkGrhRenderSH.AccessibleDescription");
			this.chkGrhRenderSH.AccessibleName = resources.GetString("chkGrhRenderSH.AccessibleName");
			this.chkGrhRenderSH.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkGrhRenderSH.Anchor")));
			this.chkGrhRenderSH.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkGrhRenderSH.Appearance")));
			this.chkGrhRenderSH.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkGrhRenderSH.BackgroundImage")));
			this.chkGrhRenderSH.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhRenderSH.CheckAlign")));
			this.chkGrhRenderSH.Checked = true;
			this.chkGrhRenderSH.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGrhRenderSH.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkGrhRenderSH.Dock")));
			this.chkGrhRenderSH.Enabled = ((bool)(resources.GetObject("chkGrhRenderSH.Enabled")));
			this.chkGrhRenderSH.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkGrhRenderSH.FlatStyle")));
			this.chkGrhRenderSH.Font = ((System.Drawing.Font)(resources.GetObject("chkGrhRenderSH.Font")));
			this.chkGrhRenderSH.Image = ((System.Drawing.Image)(resources.GetObject("chkGrhRenderSH.Image")));
			this.chkGrhRenderSH.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhRenderSH.ImageAlign")));
			this.chkGrhRenderSH.ImageIndex = ((int)(resources.GetObject("chkGrhRenderSH.ImageIndex")));
			this.chkGrhRenderSH.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkGrhRenderSH.ImeMode")));
			this.chkGrhRenderSH.Location = ((System.Drawing.Point)(resources.GetObject("chkGrhRenderSH.Location")));
			this.chkGrhRenderSH.Name = "chkGrhRenderSH";
			this.chkGrhRenderSH.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkGrhRenderSH.RightToLeft")));
			this.chkGrhRenderSH.Size = ((System.Drawing.Size)(resources.GetObject("chkGrhRenderSH.Size")));
			this.chkGrhRenderSH.TabIndex = ((int)(resources.GetObject("chkGrhRenderSH.TabIndex")));
			this.chkGrhRenderSH.Text = resources.GetString("chkGrhRenderSH.Text");
			this.chkGrhRenderSH.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhRenderSH.TextAlign")));
			this.oToolTip.SetToolTip(this.chkGrhRenderSH, resources.GetString("chkGrhRenderSH.ToolTip"));
			this.chkGrhRenderSH.Visible = ((bool)(resources.GetObject("chkGrhRenderSH.Visible")));
			//
			// nmuGrhSize
			//
			this.nmuGrhSize.AccessibleDescription = resources.GetString("nmuGrhSize.AccessibleDescription");
			this.nmuGrhSize.AccessibleName = resources.GetString("nmuGrhSize.AccessibleName");
			this.nmuGrhSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("nmuGrhSize.Anchor")));
			this.nmuGrhSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("nmuGrhSize.Dock")));
			this.nmuGrhSize.Enabled = ((bool)(resources.GetObject("nmuGrhSize.Enabled")));
			this.nmuGrhSize.Font = ((System.Drawing.Font)(resources.GetObject("nmuGrhSize.Font")));
			this.nmuGrhSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("nmuGrhSize.ImeMode")));
			this.nmuGrhSize.Location = ((System.Drawing.Point)(resources.GetObject("nmuGrhSize.Location")));
			this.nmuGrhSize.Maximum = new decimal(new int[] {
																500,
																0,
																0,
																0});
			this.nmuGrhSize.Minimum = new decimal(new int[] {
																1,
																0,
																0,
																0});
			this.nmuGrhSize.Name = "nmuGrhSize";
			this.nmuGrhSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("nmuGrhSize.RightToLeft")));
			this.nmuGrhSize.Size = ((System.Drawing.Size)(resources.GetObject("nmuGrhSize.Size")));
			this.nmuGrhSize.TabIndex = ((int)(resources.GetObject("nmuGrhSize.TabIndex")));
			this.nmuGrhSize.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("nmuGrhSize.TextAlign")));
			this.nmuGrhSize.ThousandsSeparator = ((bool)(resources.GetObject("nmuGrhSize.ThousandsSeparator")));
			this.oToolTip.SetToolTip(this.nmuGrhSize, resources.GetString("nmuGrhSize.ToolTip"));
			this.nmuGrhSize.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("nmuGrhSize.UpDownAlign")));
			this.nmuGrhSize.Value = new decimal(new int[] {
															  50,
															  0,
															  0,
															  0});
			this.nmuGrhSize.Visible = ((bool)(resources.GetObject("nmuGrhSize.Visible")));
			//
			// chkGrhSzFixed
			//
			this.chkGrhSzFixed.AccessibleDescription = resources.GetString("chkGrhSzFixed.AccessibleDescription");
			this.chkGrhSzFixed.AccessibleName = resources.GetString("chkGrhSzFixed.AccessibleName");
			this.chkGrhSzFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkGrhSzFixed.Anchor")));
			this.chkGrhSzFixed.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkGrhSzFixed.Appearance")));
			this.chkGrhSzFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkGrhSzFixed.BackgroundImage")));
			this.chkGrhSzFixed.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhSzFixed.CheckAlign")));
			this.chkGrhSzFixed.Checked = true;
			this.chkGrhSzFixed.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGrhSzFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkGrhSzFixed.Dock")));
			this.chkGrhSzFixed.Enabled = ((bool)(resources.GetObject("chkGrhSzFixed.Enabled")));
			this.chkGrhSzFixed.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkGrhSzFixed.FlatStyle")));
			this.chkGrhSzFixed.Font = ((System.Drawing.Font)(resources.GetObject("chkGrhSzFixed.Font")));
			this.chkGrhSzFixed.Image = ((System.Drawing.Image)(resources.GetObject("chkGrhSzFixed.Image")));
			this.chkGrhSzFixed.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhSzFixed.ImageAlign")));
			this.chkGrhSzFixed.ImageIndex = ((int)(resources.GetObject("chkGrhSzFixed.ImageIndex")));
			this.chkGrhSzFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkGrhSzFixed.ImeMode")));
			this.chkGrhSzFixed.Location = ((System.Drawing.Point)(resources.GetObject("chkGrhSzFixed.Location")));
			this.chkGrhSzFixed.Name = "chkGrhSzFixed";
			this.chkGrhSzFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkGrhSzFixed.RightToLeft")));
			this.chkGrhSzFixed.Size = ((System.Drawing.Size)(resources.GetObject("chkGrhSzFixed.Size")));
			this.chkGrhSzFixed.TabIndex = ((int)(resources.GetObject("chkGrhSzFixed.TabIndex")));
			this.chkGrhSzFixed.Text = resources.GetString("chkGrhSzFixed.Text");
			this.chkGrhSzFixed.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhSzFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.chkGrhSzFixed, resources.GetString("chkGrhSzFixed.ToolTip"));
			this.chkGrhSzFixed.Visible = ((bool)(resources.GetObject("chkGrhSzFixed.Visible")));
			this.chkGrhSzFixed.CheckedChanged += new System.EventHandler(this.chkGrhSzFixed_CheckedChanged);
            //
            // frmGrhFields
            //
			this.frmGrhFields.AccessibleDescription = resources.GetString("frmGrhFields.AccessibleDescription");
			this.frmGrhFields.AccessibleName = resources.GetString("frmGrhFields.AccessibleName");
			this.frmGrhFields.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmGrhFields.Anchor")));
			this.frmGrhFields.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmGrhFields.BackgroundImage")));
			this.frmGrhFields.Controls.Add(this.frmFrameATR);
			this.frmGrhFields.Controls.Add(this.oTopmostPanel);
			this.frmGrhFields.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmGrhFields.Dock")));
			this.frmGrhFields.Enabled = ((bool)(resources.GetObject("frmGrhFields.Enabled")));
			this.frmGrhFields.Font = ((System.Drawing.Font)(resources.GetObject("frmGrhFields.Font")));
			this.frmGrhFields.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmGrhFields.ImeMode")));
			this.frmGrhFields.Location = ((System.Drawing.Point)(resources.GetObject("frmGrhFields.Location")));
			this.frmGrhFields.Name = "frmGrhFields";
			this.frmGrhFields.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmGrhFields.RightToLeft")));
			this.frmGrhFields.Size = ((System.Drawing.Size)(resources.GetObject("frmGrhFields.Size")));
			this.frmGrhFields.TabIndex = ((int)(resources.GetObject("frmGrhFields.TabIndex")));
			this.frmGrhFields.TabStop = false;
			this.frmGrhFields.Text = resources.GetString("frmGrhFields.Text");
			this.oToolTip.SetToolTip(this.frmGrhFields, resources.GetString("frmGrhFields.ToolTip"));
			this.frmGrhFields.Visible = ((bool)(resources.GetObject("frmGrhFields.Visible")));
			//
			// frmFrameATR
			//
			this.frmFrameATR.AccessibleDescription = resources.GetString("frmFrameATR.AccessibleDescription");
			this.frmFrameATR.AccessibleName = resources.GetString("frmFrameATR.AccessibleName");
			this.frmFrameATR.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameATR.Anchor")));
			this.frmFrameATR.AutoScroll = ((bool)(resources.GetObject("frmFrameATR.AutoScroll")));
			this.frmFrameATR.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrameATR.AutoScrollMargin")));
			this.frmFrameATR.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrameATR.AutoScrollMinSize")));
			this.frmFrameATR.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.frmFrameATR.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameATR.BackgroundImage")));
			this.frmFrameATR.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameATR.Dock")));
			this.frmFrameATR.Enabled = ((bool)(resources.GetObject("frmFrameATR.Enabled")));
			this.frmFrameATR.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameATR.Font")));
			this.frmFrameATR.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameATR.ImeMode")));
			this.frmFrameATR.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameATR.Location")));
			this.frmFrameATR.Name = "frmFrameATR";
			this.frmFrameATR.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameATR.RightToLeft")));
			this.frmFrameATR.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameATR.Size")));
			this.frmFrameATR.TabIndex = ((int)(resources.GetObject("frmFrameATR.TabIndex")));
			this.frmFrameATR.Text = resources.GetString("frmFrameATR.Text");
			this.oToolTip.SetToolTip(this.frmFrameATR, resources.GetString("frmFrameATR.ToolTip"));
			this.frmFrameATR.Visible = ((bool)(resources.GetObject("frmFrameATR.Visible")));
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
			this.oTopmostPanel.Controls.Add(this.pctGrhBitmap);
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
			this.oTopmostPanel.TopmostSize = new System.Drawing.Size(80, 80);
			this.oTopmostPanel.Visible = ((bool)(resources.GetObject("oTopmostPanel.Visible")));
			//
			// pctGrhBitmap
			//
			this.pctGrhBitmap.AccessibleDescription = resources.GetString("pctGrhBitmap.AccessibleDescription");
			this.pctGrhBitmap.AccessibleName = resources.GetString("pctGrhBitmap.AccessibleName");
			this.pctGrhBitmap.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctGrhBitmap.Anchor")));
			this.pctGrhBitmap.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctGrhBitmap.BackgroundImage")));
			this.pctGrhBitmap.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctGrhBitmap.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctGrhBitmap.Dock")));
			this.pctGrhBitmap.Enabled = ((bool)(resources.GetObject("pctGrhBitmap.Enabled")));
			this.pctGrhBitmap.Font = ((System.Drawing.Font)(resources.GetObject("pctGrhBitmap.Font")));
			this.pctGrhBitmap.Image = ((System.Drawing.Image)(resources.GetObject("pctGrhBitmap.Image")));
			this.pctGrhBitmap.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctGrhBitmap.ImeMode")));
			this.pctGrhBitmap.Location = ((System.Drawing.Point)(resources.GetObject("pctGrhBitmap.Location")));
			this.pctGrhBitmap.Name = "pctGrhBitmap";
			this.pctGrhBitmap.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctGrhBitmap.RightToLeft")));
			this.pctGrhBitmap.Size = ((System.Drawing.Size)(resources.GetObject("pctGrhBitmap.Size")));
			this.pctGrhBitmap.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctGrhBitmap.SizeMode")));
			this.pctGrhBitmap.TabIndex = ((int)(resources.GetObject("pctGrhBitmap.TabIndex")));
			this.pctGrhBitmap.TabStop = false;
			this.pctGrhBitmap.Text = resources.GetString("pctGrhBitmap.Text");
			this.oToolTip.SetToolTip(this.pctGrhBitmap, resources.GetString("pctGrhBitmap.ToolTip"));
			this.pctGrhBitmap.Visible = ((bool)(resources.GetObject("pctGrhBitmap.Visible")));
			//
			// lstGrhTypes
			//
			this.lstGrhTypes.AccessibleDescription = resources.GetString("lstGrhTypes.AccessibleDescription");
			this.lstGrhTypes.AccessibleName = resources.GetString("lstGrhTypes.AccessibleName");
			this.lstGrhTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstGrhTypes.Anchor")));
			this.lstGrhTypes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstGrhTypes.BackgroundImage")));
			this.lstGrhTypes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstGrhTypes.Dock")));
			this.lstGrhTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstGrhTypes.Enabled = ((bool)(resources.GetObject("lstGrhTypes.Enabled")));
			this.lstGrhTypes.Font = ((System.Drawing.Font)(resources.GetObject("lstGrhTypes.Font")));
			this.lstGrhTypes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstGrhTypes.ImeMode")));
			this.lstGrhTypes.IntegralHeight = ((bool)(resources.GetObject("lstGrhTypes.IntegralHeight")));
			this.lstGrhTypes.ItemHeight = ((int)(resources.GetObject("lstGrhTypes.ItemHeight")));
			this.lstGrhTypes.Location = ((System.Drawing.Point)(resources.GetObject("lstGrhTypes.Location")));
			this.lstGrhTypes.MaxDropDownItems = ((int)(resources.GetObject("lstGrhTypes.MaxDropDownItems")));
			this.lstGrhTypes.MaxLength = ((int)(resources.GetObject("lstGrhTypes.MaxLength")));
			this.lstGrhTypes.Name = "lstGrhTypes";
			this.lstGrhTypes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstGrhTypes.RightToLeft")));
			this.lstGrhTypes.Size = ((System.Drawing.Size)(resources.GetObject("lstGrhTypes.Size")));
			this.lstGrhTypes.TabIndex = ((int)(resources.GetObject("lstGrhTypes.TabIndex")));
			this.lstGrhTypes.Text = resources.GetString("lstGrhTypes.Text");
			this.oToolTip.SetToolTip(this.lstGrhTypes, resources.GetString("lstGrhTypes.ToolTip"));
			this.lstGrhTypes.Visible = ((bool)(resources.GetObject("lstGrhTypes.Visible")));
			this.lstGrhTypes.SelectedIndexChanged += new System.EventHandler(this.lstGrhTypes_SelectedIndexChanged);
			//
			// lblCaption19
			//
			this.lblCaption19.AccessibleDescription = resources.GetString("lblCaption19.AccessibleDescription");
			this.lblCaption19.AccessibleName = resources.GetString("lblCaption19.AccessibleName");
			this.lblCaption19.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption19.Anchor")));
			this.lblCaption19.AutoSize = ((bool)(resources.GetObject("lblCaption19.AutoSize")));
			this.lblCaption19.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption19.Dock")));
			this.lblCaption19.Enabled = ((bool)(resources.GetObject("lblCaption19.Enabled")));
			this.lblCaption19.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption19.Font")));
			this.lblCaption19.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption19.Image")));
			this.lblCaption19.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption19.ImageAlign")));
			this.lblCaption19.ImageIndex = ((int)(resources.GetObject("lblCaption19.ImageIndex")));
			this.lblCaption19.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption19.ImeMode")));
			this.lblCaption19.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption19.Location")));
			this.lblCaption19.Name = "lblCaption19";
			this.lblCaption19.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption19.RightToLeft")));
			this.lblCaption19.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption19.Size")));
			this.lblCaption19.TabIndex = ((int)(resources.GetObject("lblCaption19.TabIndex")));
			this.lblCaption19.Text = resources.GetString("lblCaption19.Text");
			this.lblCaption19.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption19.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption19, resources.GetString("lblCaption19.ToolTip"));
			this.lblCaption19.Visible = ((bool)(resources.GetObject("lblCaption19.Visible")));
			//
			// chkGrhLabeling
			//
			this.chkGrhLabeling.AccessibleDescription = resources.GetString("chkGrhLabeling.AccessibleDescription");
			this.chkGrhLabeling.AccessibleName = resources.GetString("chkGrhLabeling.AccessibleName");
			this.chkGrhLabeling.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkGrhLabeling.Anchor")));
			this.chkGrhLabeling.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkGrhLabeling.Appearance")));
			this.chkGrhLabeling.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkGrhLabeling.BackgroundImage")));
			this.chkGrhLabeling.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhLabeling.CheckAlign")));
			this.chkGrhLabeling.Checked = true;
			this.chkGrhLabeling.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGrhLabeling.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkGrhLabeling.Dock")));
			this.chkGrhLabeling.Enabled = ((bool)(resources.GetObject("chkGrhLabeling.Enabled")));
			this.chkGrhLabeling.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkGrhLabeling.FlatStyle")));
			this.chkGrhLabeling.Font = ((System.Drawing.Font)(resources.GetObject("chkGrhLabeling.Font")));
			this.chkGrhLabeling.Image = ((System.Drawing.Image)(resources.GetObject("chkGrhLabeling.Image")));
			this.chkGrhLabeling.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkGrhLabeling.ImageAlign")));
		}

		#endregion
	}
}
