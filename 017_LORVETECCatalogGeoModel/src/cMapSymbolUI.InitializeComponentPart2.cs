/*
 * Loads each control's layout, text and tooltip from the cMapSymbolUI resources, nests controls in
 * their frames and wires event handlers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;


namespace LORVETEC.Catalog.GeoModel
{
	public	partial	class	cMapSymbolUI : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{

		/// <summary>
		/// Resource keys are control name plus property, so renaming a control without its resource
		/// entries breaks the lookups.
		/// </summary>
		private void InitializeComponentPart2()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapSymbolUI));
			// 
			// optTexOptionNm2
			// 
			this.optTexOptionNm2.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optTexOptionNm2.FlatStyle")));
			this.optTexOptionNm2.Font = ((System.Drawing.Font)(resources.GetObject("optTexOptionNm2.Font")));
			this.optTexOptionNm2.Image = ((System.Drawing.Image)(resources.GetObject("optTexOptionNm2.Image")));
			this.optTexOptionNm2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTexOptionNm2.ImageAlign")));
			this.optTexOptionNm2.ImageIndex = ((int)(resources.GetObject("optTexOptionNm2.ImageIndex")));
			this.optTexOptionNm2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optTexOptionNm2.ImeMode")));
			this.optTexOptionNm2.Location = ((System.Drawing.Point)(resources.GetObject("optTexOptionNm2.Location")));
			this.optTexOptionNm2.Name = "optTexOptionNm2";
			this.optTexOptionNm2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optTexOptionNm2.RightToLeft")));
			this.optTexOptionNm2.Size = ((System.Drawing.Size)(resources.GetObject("optTexOptionNm2.Size")));
			this.optTexOptionNm2.TabIndex = ((int)(resources.GetObject("optTexOptionNm2.TabIndex")));
			this.optTexOptionNm2.Text = resources.GetString("optTexOptionNm2.Text");
			this.optTexOptionNm2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTexOptionNm2.TextAlign")));
			this.oToolTip.SetToolTip(this.optTexOptionNm2, resources.GetString("optTexOptionNm2.ToolTip"));
			this.optTexOptionNm2.Visible = ((bool)(resources.GetObject("optTexOptionNm2.Visible")));
			this.optTexOptionNm2.CheckedChanged += new System.EventHandler(this.optTexOptionNm2_CheckedChanged);
			// 
			// optTexOptionNm1
			// 
			this.optTexOptionNm1.AccessibleDescription = resources.GetString("optTexOptionNm1.AccessibleDescription");
			this.optTexOptionNm1.AccessibleName = resources.GetString("optTexOptionNm1.AccessibleName");
			this.optTexOptionNm1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optTexOptionNm1.Anchor")));
			this.optTexOptionNm1.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optTexOptionNm1.Appearance")));
			this.optTexOptionNm1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optTexOptionNm1.BackgroundImage")));
			this.optTexOptionNm1.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTexOptionNm1.CheckAlign")));
			this.optTexOptionNm1.Checked = true;
			this.optTexOptionNm1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optTexOptionNm1.Dock")));
			this.optTexOptionNm1.Enabled = ((bool)(resources.GetObject("optTexOptionNm1.Enabled")));
			this.optTexOptionNm1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optTexOptionNm1.FlatStyle")));
			this.optTexOptionNm1.Font = ((System.Drawing.Font)(resources.GetObject("optTexOptionNm1.Font")));
			this.optTexOptionNm1.Image = ((System.Drawing.Image)(resources.GetObject("optTexOptionNm1.Image")));
			this.optTexOptionNm1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTexOptionNm1.ImageAlign")));
			this.optTexOptionNm1.ImageIndex = ((int)(resources.GetObject("optTexOptionNm1.ImageIndex")));
			this.optTexOptionNm1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optTexOptionNm1.ImeMode")));
			this.optTexOptionNm1.Location = ((System.Drawing.Point)(resources.GetObject("optTexOptionNm1.Location")));
			this.optTexOptionNm1.Name = "optTexOptionNm1";
			this.optTexOptionNm1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optTexOptionNm1.RightToLeft")));
			this.optTexOptionNm1.Size = ((System.Drawing.Size)(resources.GetObject("optTexOptionNm1.Size")));
			this.optTexOptionNm1.TabIndex = ((int)(resources.GetObject("optTexOptionNm1.TabIndex")));
			this.optTexOptionNm1.TabStop = true;
			this.optTexOptionNm1.Text = resources.GetString("optTexOptionNm1.Text");
			this.optTexOptionNm1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTexOptionNm1.TextAlign")));
			this.oToolTip.SetToolTip(this.optTexOptionNm1, resources.GetString("optTexOptionNm1.ToolTip"));
			this.optTexOptionNm1.Visible = ((bool)(resources.GetObject("optTexOptionNm1.Visible")));
			this.optTexOptionNm1.CheckedChanged += new System.EventHandler(this.optTexOptionNm1_CheckedChanged);
			// 
			// frmTexFrame2
			// 
			this.frmTexFrame2.AccessibleDescription = resources.GetString("frmTexFrame2.AccessibleDescription");
			this.frmTexFrame2.AccessibleName = resources.GetString("frmTexFrame2.AccessibleName");
			this.frmTexFrame2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmTexFrame2.Anchor")));
			this.frmTexFrame2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmTexFrame2.BackgroundImage")));
			this.frmTexFrame2.Controls.Add(this.cmdSelectTexFile);
			this.frmTexFrame2.Controls.Add(this.txtTexPictureFile);
			this.frmTexFrame2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmTexFrame2.Dock")));
			this.frmTexFrame2.Enabled = ((bool)(resources.GetObject("frmTexFrame2.Enabled")));
			this.frmTexFrame2.Font = ((System.Drawing.Font)(resources.GetObject("frmTexFrame2.Font")));
			this.frmTexFrame2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmTexFrame2.ImeMode")));
			this.frmTexFrame2.Location = ((System.Drawing.Point)(resources.GetObject("frmTexFrame2.Location")));
			this.frmTexFrame2.Name = "frmTexFrame2";
			this.frmTexFrame2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmTexFrame2.RightToLeft")));
			this.frmTexFrame2.Size = ((System.Drawing.Size)(resources.GetObject("frmTexFrame2.Size")));
			this.frmTexFrame2.TabIndex = ((int)(resources.GetObject("frmTexFrame2.TabIndex")));
			this.frmTexFrame2.TabStop = false;
			this.frmTexFrame2.Text = resources.GetString("frmTexFrame2.Text");
			this.oToolTip.SetToolTip(this.frmTexFrame2, resources.GetString("frmTexFrame2.ToolTip"));
			this.frmTexFrame2.Visible = ((bool)(resources.GetObject("frmTexFrame2.Visible")));
			// 
			// cmdSelectTexFile
			// 
			this.cmdSelectTexFile.AccessibleDescription = resources.GetString("cmdSelectTexFile.AccessibleDescription");
			this.cmdSelectTexFile.AccessibleName = resources.GetString("cmdSelectTexFile.AccessibleName");
			this.cmdSelectTexFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectTexFile.Anchor")));
			this.cmdSelectTexFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectTexFile.BackgroundImage")));
			this.cmdSelectTexFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectTexFile.Dock")));
			this.cmdSelectTexFile.Enabled = ((bool)(resources.GetObject("cmdSelectTexFile.Enabled")));
			this.cmdSelectTexFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectTexFile.FlatStyle")));
			this.cmdSelectTexFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectTexFile.Font")));
			this.cmdSelectTexFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectTexFile.Image")));
			this.cmdSelectTexFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectTexFile.ImageAlign")));
			this.cmdSelectTexFile.ImageIndex = ((int)(resources.GetObject("cmdSelectTexFile.ImageIndex")));
			this.cmdSelectTexFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectTexFile.ImeMode")));
			this.cmdSelectTexFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectTexFile.Location")));
			this.cmdSelectTexFile.Name = "cmdSelectTexFile";
			this.cmdSelectTexFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectTexFile.RightToLeft")));
			this.cmdSelectTexFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectTexFile.Size")));
			this.cmdSelectTexFile.TabIndex = ((int)(resources.GetObject("cmdSelectTexFile.TabIndex")));
			this.cmdSelectTexFile.Text = resources.GetString("cmdSelectTexFile.Text");
			this.cmdSelectTexFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectTexFile.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectTexFile, resources.GetString("cmdSelectTexFile.ToolTip"));
			this.cmdSelectTexFile.Visible = ((bool)(resources.GetObject("cmdSelectTexFile.Visible")));
			this.cmdSelectTexFile.Click += new System.EventHandler(this.cmdSelectTexFile_Click);
			// 
			// txtTexPictureFile
			// 
			this.txtTexPictureFile.AccessibleDescription = resources.GetString("txtTexPictureFile.AccessibleDescription");
			this.txtTexPictureFile.AccessibleName = resources.GetString("txtTexPictureFile.AccessibleName");
			this.txtTexPictureFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtTexPictureFile.Anchor")));
			this.txtTexPictureFile.AutoSize = ((bool)(resources.GetObject("txtTexPictureFile.AutoSize")));
			this.txtTexPictureFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtTexPictureFile.BackgroundImage")));
			this.txtTexPictureFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtTexPictureFile.Dock")));
			this.txtTexPictureFile.Enabled = ((bool)(resources.GetObject("txtTexPictureFile.Enabled")));
			this.txtTexPictureFile.Font = ((System.Drawing.Font)(resources.GetObject("txtTexPictureFile.Font")));
			this.txtTexPictureFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtTexPictureFile.ImeMode")));
			this.txtTexPictureFile.Location = ((System.Drawing.Point)(resources.GetObject("txtTexPictureFile.Location")));
			this.txtTexPictureFile.MaxLength = ((int)(resources.GetObject("txtTexPictureFile.MaxLength")));
			this.txtTexPictureFile.Multiline = ((bool)(resources.GetObject("txtTexPictureFile.Multiline")));
			this.txtTexPictureFile.Name = "txtTexPictureFile";
			this.txtTexPictureFile.PasswordChar = ((char)(resources.GetObject("txtTexPictureFile.PasswordChar")));
			this.txtTexPictureFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtTexPictureFile.RightToLeft")));
			this.txtTexPictureFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtTexPictureFile.ScrollBars")));
			this.txtTexPictureFile.Size = ((System.Drawing.Size)(resources.GetObject("txtTexPictureFile.Size")));
			this.txtTexPictureFile.TabIndex = ((int)(resources.GetObject("txtTexPictureFile.TabIndex")));
			this.txtTexPictureFile.Text = resources.GetString("txtTexPictureFile.Text");
			this.txtTexPictureFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtTexPictureFile.TextAlign")));
			this.oToolTip.SetToolTip(this.txtTexPictureFile, resources.GetString("txtTexPictureFile.ToolTip"));
			this.txtTexPictureFile.Visible = ((bool)(resources.GetObject("txtTexPictureFile.Visible")));
			this.txtTexPictureFile.WordWrap = ((bool)(resources.GetObject("txtTexPictureFile.WordWrap")));
			// 
			// frmTexFrame1
			// 
			this.frmTexFrame1.AccessibleDescription = resources.GetString("frmTexFrame1.AccessibleDescription");
			this.frmTexFrame1.AccessibleName = resources.GetString("frmTexFrame1.AccessibleName");
			this.frmTexFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmTexFrame1.Anchor")));
			this.frmTexFrame1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmTexFrame1.BackgroundImage")));
			this.frmTexFrame1.Controls.Add(this.cmdSelectTexDir);
			this.frmTexFrame1.Controls.Add(this.lstTexExtensions);
			this.frmTexFrame1.Controls.Add(this.lblCaption23);
			this.frmTexFrame1.Controls.Add(this.lstTexFields);
			this.frmTexFrame1.Controls.Add(this.lblCaption22);
			this.frmTexFrame1.Controls.Add(this.txtTexDirectory);
			this.frmTexFrame1.Controls.Add(this.lblCaption21);
			this.frmTexFrame1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmTexFrame1.Dock")));
			this.frmTexFrame1.Enabled = ((bool)(resources.GetObject("frmTexFrame1.Enabled")));
			this.frmTexFrame1.Font = ((System.Drawing.Font)(resources.GetObject("frmTexFrame1.Font")));
			this.frmTexFrame1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmTexFrame1.ImeMode")));
			this.frmTexFrame1.Location = ((System.Drawing.Point)(resources.GetObject("frmTexFrame1.Location")));
			this.frmTexFrame1.Name = "frmTexFrame1";
			this.frmTexFrame1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmTexFrame1.RightToLeft")));
			this.frmTexFrame1.Size = ((System.Drawing.Size)(resources.GetObject("frmTexFrame1.Size")));
			this.frmTexFrame1.TabIndex = ((int)(resources.GetObject("frmTexFrame1.TabIndex")));
			this.frmTexFrame1.TabStop = false;
			this.frmTexFrame1.Text = resources.GetString("frmTexFrame1.Text");
			this.oToolTip.SetToolTip(this.frmTexFrame1, resources.GetString("frmTexFrame1.ToolTip"));
			this.frmTexFrame1.Visible = ((bool)(resources.GetObject("frmTexFrame1.Visible")));
			// 
			// cmdSelectTexDir
			// 
			this.cmdSelectTexDir.AccessibleDescription = resources.GetString("cmdSelectTexDir.AccessibleDescription");
			this.cmdSelectTexDir.AccessibleName = resources.GetString("cmdSelectTexDir.AccessibleName");
			this.cmdSelectTexDir.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectTexDir.Anchor")));
			this.cmdSelectTexDir.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectTexDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectTexDir.BackgroundImage")));
			this.cmdSelectTexDir.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectTexDir.Dock")));
			this.cmdSelectTexDir.Enabled = ((bool)(resources.GetObject("cmdSelectTexDir.Enabled")));
			this.cmdSelectTexDir.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectTexDir.FlatStyle")));
			this.cmdSelectTexDir.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectTexDir.Font")));
			this.cmdSelectTexDir.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectTexDir.Image")));
			this.cmdSelectTexDir.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectTexDir.ImageAlign")));
			this.cmdSelectTexDir.ImageIndex = ((int)(resources.GetObject("cmdSelectTexDir.ImageIndex")));
			this.cmdSelectTexDir.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectTexDir.ImeMode")));
			this.cmdSelectTexDir.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectTexDir.Location")));
			this.cmdSelectTexDir.Name = "cmdSelectTexDir";
			this.cmdSelectTexDir.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectTexDir.RightToLeft")));
			this.cmdSelectTexDir.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectTexDir.Size")));
			this.cmdSelectTexDir.TabIndex = ((int)(resources.GetObject("cmdSelectTexDir.TabIndex")));
			this.cmdSelectTexDir.Text = resources.GetString("cmdSelectTexDir.Text");
			this.cmdSelectTexDir.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectTexDir.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectTexDir, resources.GetString("cmdSelectTexDir.ToolTip"));
			this.cmdSelectTexDir.Visible = ((bool)(resources.GetObject("cmdSelectTexDir.Visible")));
			this.cmdSelectTexDir.Click += new System.EventHandler(this.cmdSelectTexDir_Click);
			// 
			// lstTexExtensions
			// 
			this.lstTexExtensions.AccessibleDescription = resources.GetString("lstTexExtensions.AccessibleDescription");
			this.lstTexExtensions.AccessibleName = resources.GetString("lstTexExtensions.AccessibleName");
			this.lstTexExtensions.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstTexExtensions.Anchor")));
			this.lstTexExtensions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstTexExtensions.BackgroundImage")));
			this.lstTexExtensions.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstTexExtensions.Dock")));
			this.lstTexExtensions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTexExtensions.Enabled = ((bool)(resources.GetObject("lstTexExtensions.Enabled")));
			this.lstTexExtensions.Font = ((System.Drawing.Font)(resources.GetObject("lstTexExtensions.Font")));
			this.lstTexExtensions.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstTexExtensions.ImeMode")));
			this.lstTexExtensions.IntegralHeight = ((bool)(resources.GetObject("lstTexExtensions.IntegralHeight")));
			this.lstTexExtensions.ItemHeight = ((int)(resources.GetObject("lstTexExtensions.ItemHeight")));
			this.lstTexExtensions.Items.AddRange(new object[] {
            resources.GetString("lstTexExtensions.Items"),
            resources.GetString("lstTexExtensions.Items1"),
            resources.GetString("lstTexExtensions.Items2"),
            resources.GetString("lstTexExtensions.Items3"),
            resources.GetString("lstTexExtensions.Items4"),
            resources.GetString("lstTexExtensions.Items5"),
            resources.GetString("lstTexExtensions.Items6")});
			this.lstTexExtensions.Location = ((System.Drawing.Point)(resources.GetObject("lstTexExtensions.Location")));
			this.lstTexExtensions.MaxDropDownItems = ((int)(resources.GetObject("lstTexExtensions.MaxDropDownItems")));
			this.lstTexExtensions.MaxLength = ((int)(resources.GetObject("lstTexExtensions.MaxLength")));
			this.lstTexExtensions.Name = "lstTexExtensions";
			this.lstTexExtensions.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstTexExtensions.RightToLeft")));
			this.lstTexExtensions.Size = ((System.Drawing.Size)(resources.GetObject("lstTexExtensions.Size")));
			this.lstTexExtensions.Sorted = true;
			this.lstTexExtensions.TabIndex = ((int)(resources.GetObject("lstTexExtensions.TabIndex")));
			this.lstTexExtensions.Text = resources.GetString("lstTexExtensions.Text");
			this.oToolTip.SetToolTip(this.lstTexExtensions, resources.GetString("lstTexExtensions.ToolTip"));
			this.lstTexExtensions.Visible = ((bool)(resources.GetObject("lstTexExtensions.Visible")));
			// 
			// lblCaption23
			// 
			this.lblCaption23.AccessibleDescription = resources.GetString("lblCaption23.AccessibleDescription");
			this.lblCaption23.AccessibleName = resources.GetString("lblCaption23.AccessibleName");
			this.lblCaption23.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption23.Anchor")));
			this.lblCaption23.AutoSize = ((bool)(resources.GetObject("lblCaption23.AutoSize")));
			this.lblCaption23.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption23.Dock")));
			this.lblCaption23.Enabled = ((bool)(resources.GetObject("lblCaption23.Enabled")));
			this.lblCaption23.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption23.Font")));
			this.lblCaption23.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption23.Image")));
			this.lblCaption23.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption23.ImageAlign")));
			this.lblCaption23.ImageIndex = ((int)(resources.GetObject("lblCaption23.ImageIndex")));
			this.lblCaption23.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption23.ImeMode")));
			this.lblCaption23.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption23.Location")));
			this.lblCaption23.Name = "lblCaption23";
			this.lblCaption23.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption23.RightToLeft")));
			this.lblCaption23.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption23.Size")));
			this.lblCaption23.TabIndex = ((int)(resources.GetObject("lblCaption23.TabIndex")));
			this.lblCaption23.Text = resources.GetString("lblCaption23.Text");
			this.lblCaption23.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption23.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption23, resources.GetString("lblCaption23.ToolTip"));
			this.lblCaption23.Visible = ((bool)(resources.GetObject("lblCaption23.Visible")));
			// 
			// lstTexFields
			// 
			this.lstTexFields.AccessibleDescription = resources.GetString("lstTexFields.AccessibleDescription");
			this.lstTexFields.AccessibleName = resources.GetString("lstTexFields.AccessibleName");
			this.lstTexFields.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstTexFields.Anchor")));
			this.lstTexFields.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstTexFields.BackgroundImage")));
			this.lstTexFields.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstTexFields.Dock")));
			this.lstTexFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTexFields.Enabled = ((bool)(resources.GetObject("lstTexFields.Enabled")));
			this.lstTexFields.Font = ((System.Drawing.Font)(resources.GetObject("lstTexFields.Font")));
			this.lstTexFields.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstTexFields.ImeMode")));
			this.lstTexFields.IntegralHeight = ((bool)(resources.GetObject("lstTexFields.IntegralHeight")));
			this.lstTexFields.ItemHeight = ((int)(resources.GetObject("lstTexFields.ItemHeight")));
			this.lstTexFields.Location = ((System.Drawing.Point)(resources.GetObject("lstTexFields.Location")));
			this.lstTexFields.MaxDropDownItems = ((int)(resources.GetObject("lstTexFields.MaxDropDownItems")));
			this.lstTexFields.MaxLength = ((int)(resources.GetObject("lstTexFields.MaxLength")));
			this.lstTexFields.Name = "lstTexFields";
			this.lstTexFields.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstTexFields.RightToLeft")));
			this.lstTexFields.Size = ((System.Drawing.Size)(resources.GetObject("lstTexFields.Size")));
			this.lstTexFields.Sorted = true;
			this.lstTexFields.TabIndex = ((int)(resources.GetObject("lstTexFields.TabIndex")));
			this.lstTexFields.Text = resources.GetString("lstTexFields.Text");
			this.oToolTip.SetToolTip(this.lstTexFields, resources.GetString("lstTexFields.ToolTip"));
			this.lstTexFields.Visible = ((bool)(resources.GetObject("lstTexFields.Visible")));
			// 
			// lblCaption22
			// 
			this.lblCaption22.AccessibleDescription = resources.GetString("lblCaption22.AccessibleDescription");
			this.lblCaption22.AccessibleName = resources.GetString("lblCaption22.AccessibleName");
			this.lblCaption22.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption22.Anchor")));
			this.lblCaption22.AutoSize = ((bool)(resources.GetObject("lblCaption22.AutoSize")));
			this.lblCaption22.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption22.Dock")));
			this.lblCaption22.Enabled = ((bool)(resources.GetObject("lblCaption22.Enabled")));
			this.lblCaption22.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption22.Font")));
			this.lblCaption22.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption22.Image")));
			this.lblCaption22.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption22.ImageAlign")));
			this.lblCaption22.ImageIndex = ((int)(resources.GetObject("lblCaption22.ImageIndex")));
			this.lblCaption22.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption22.ImeMode")));
			this.lblCaption22.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption22.Location")));
			this.lblCaption22.Name = "lblCaption22";
			this.lblCaption22.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption22.RightToLeft")));
			this.lblCaption22.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption22.Size")));
			this.lblCaption22.TabIndex = ((int)(resources.GetObject("lblCaption22.TabIndex")));
			this.lblCaption22.Text = resources.GetString("lblCaption22.Text");
			this.lblCaption22.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption22.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption22, resources.GetString("lblCaption22.ToolTip"));
			this.lblCaption22.Visible = ((bool)(resources.GetObject("lblCaption22.Visible")));
			// 
			// txtTexDirectory
			// 
			this.txtTexDirectory.AccessibleDescription = resources.GetString("txtTexDirectory.AccessibleDescription");
			this.txtTexDirectory.AccessibleName = resources.GetString("txtTexDirectory.AccessibleName");
			this.txtTexDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtTexDirectory.Anchor")));
			this.txtTexDirectory.AutoSize = ((bool)(resources.GetObject("txtTexDirectory.AutoSize")));
			this.txtTexDirectory.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtTexDirectory.BackgroundImage")));
			this.txtTexDirectory.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtTexDirectory.Dock")));
			this.txtTexDirectory.Enabled = ((bool)(resources.GetObject("txtTexDirectory.Enabled")));
			this.txtTexDirectory.Font = ((System.Drawing.Font)(resources.GetObject("txtTexDirectory.Font")));
			this.txtTexDirectory.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtTexDirectory.ImeMode")));
			this.txtTexDirectory.Location = ((System.Drawing.Point)(resources.GetObject("txtTexDirectory.Location")));
			this.txtTexDirectory.MaxLength = ((int)(resources.GetObject("txtTexDirectory.MaxLength")));
			this.txtTexDirectory.Multiline = ((bool)(resources.GetObject("txtTexDirectory.Multiline")));
			this.txtTexDirectory.Name = "txtTexDirectory";
			this.txtTexDirectory.PasswordChar = ((char)(resources.GetObject("txtTexDirectory.PasswordChar")));
			this.txtTexDirectory.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtTexDirectory.RightToLeft")));
			this.txtTexDirectory.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtTexDirectory.ScrollBars")));
			this.txtTexDirectory.Size = ((System.Drawing.Size)(resources.GetObject("txtTexDirectory.Size")));
			this.txtTexDirectory.TabIndex = ((int)(resources.GetObject("txtTexDirectory.TabIndex")));
			this.txtTexDirectory.Text = resources.GetString("txtTexDirectory.Text");
			this.txtTexDirectory.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtTexDirectory.TextAlign")));
			this.oToolTip.SetToolTip(this.txtTexDirectory, resources.GetString("txtTexDirectory.ToolTip"));
			this.txtTexDirectory.Visible = ((bool)(resources.GetObject("txtTexDirectory.Visible")));
			this.txtTexDirectory.WordWrap = ((bool)(resources.GetObject("txtTexDirectory.WordWrap")));
			// 
			// lblCaption21
			// 
			this.lblCaption21.AccessibleDescription = resources.GetString("lblCaption21.AccessibleDescription");
			this.lblCaption21.AccessibleName = resources.GetString("lblCaption21.AccessibleName");
			this.lblCaption21.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption21.Anchor")));
			this.lblCaption21.AutoSize = ((bool)(resources.GetObject("lblCaption21.AutoSize")));
			this.lblCaption21.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption21.Dock")));
			this.lblCaption21.Enabled = ((bool)(resources.GetObject("lblCaption21.Enabled")));
			this.lblCaption21.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption21.Font")));
			this.lblCaption21.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption21.Image")));
			this.lblCaption21.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption21.ImageAlign")));
			this.lblCaption21.ImageIndex = ((int)(resources.GetObject("lblCaption21.ImageIndex")));
			this.lblCaption21.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption21.ImeMode")));
			this.lblCaption21.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption21.Location")));
			this.lblCaption21.Name = "lblCaption21";
			this.lblCaption21.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption21.RightToLeft")));
			this.lblCaption21.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption21.Size")));
			this.lblCaption21.TabIndex = ((int)(resources.GetObject("lblCaption21.TabIndex")));
			this.lblCaption21.Text = resources.GetString("lblCaption21.Text");
			this.lblCaption21.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption21.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption21, resources.GetString("lblCaption21.ToolTip"));
			this.lblCaption21.Visible = ((bool)(resources.GetObject("lblCaption21.Visible")));
			// 
			// chkRotationDynamic
			// 
			this.chkRotationDynamic.AccessibleDescription = resources.GetString("chkRotationDynamic.AccessibleDescription");
			this.chkRotationDynamic.AccessibleName = resources.GetString("chkRotationDynamic.AccessibleName");
			this.chkRotationDynamic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkRotationDynamic.Anchor")));
			this.chkRotationDynamic.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkRotationDynamic.Appearance")));
			this.chkRotationDynamic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkRotationDynamic.BackgroundImage")));
			this.chkRotationDynamic.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkRotationDynamic.CheckAlign")));
			this.chkRotationDynamic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkRotationDynamic.Dock")));
			this.chkRotationDynamic.Enabled = ((bool)(resources.GetObject("chkRotationDynamic.Enabled")));
			this.chkRotationDynamic.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkRotationDynamic.FlatStyle")));
			this.chkRotationDynamic.Font = ((System.Drawing.Font)(resources.GetObject("chkRotationDynamic.Font")));
			this.chkRotationDynamic.Image = ((System.Drawing.Image)(resources.GetObject("chkRotationDynamic.Image")));
			this.chkRotationDynamic.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkRotationDynamic.ImageAlign")));
			this.chkRotationDynamic.ImageIndex = ((int)(resources.GetObject("chkRotationDynamic.ImageIndex")));
			this.chkRotationDynamic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkRotationDynamic.ImeMode")));
			this.chkRotationDynamic.Location = ((System.Drawing.Point)(resources.GetObject("chkRotationDynamic.Location")));
			this.chkRotationDynamic.Name = "chkRotationDynamic";
			this.chkRotationDynamic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkRotationDynamic.RightToLeft")));
			this.chkRotationDynamic.Size = ((System.Drawing.Size)(resources.GetObject("chkRotationDynamic.Size")));
			this.chkRotationDynamic.TabIndex = ((int)(resources.GetObject("chkRotationDynamic.TabIndex")));
			this.chkRotationDynamic.Text = resources.GetString("chkRotationDynamic.Text");
			this.chkRotationDynamic.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkRotationDynamic.TextAlign")));
			this.oToolTip.SetToolTip(this.chkRotationDynamic, resources.GetString("chkRotationDynamic.ToolTip"));
			this.chkRotationDynamic.Visible = ((bool)(resources.GetObject("chkRotationDynamic.Visible")));
			this.chkRotationDynamic.CheckedChanged += new System.EventHandler(this.chkRotationDynamic_CheckedChanged);
			// 
			// lblItemChCount
			// 
			this.lblItemChCount.AccessibleDescription = resources.GetString("lblItemChCount.AccessibleDescription");
			this.lblItemChCount.AccessibleName = resources.GetString("lblItemChCount.AccessibleName");
			this.lblItemChCount.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblItemChCount.Anchor")));
			this.lblItemChCount.AutoSize = ((bool)(resources.GetObject("lblItemChCount.AutoSize")));
			this.lblItemChCount.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblItemChCount.Dock")));
			this.lblItemChCount.Enabled = ((bool)(resources.GetObject("lblItemChCount.Enabled")));
			this.lblItemChCount.Font = ((System.Drawing.Font)(resources.GetObject("lblItemChCount.Font")));
			this.lblItemChCount.Image = ((System.Drawing.Image)(resources.GetObject("lblItemChCount.Image")));
			this.lblItemChCount.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblItemChCount.ImageAlign")));
			this.lblItemChCount.ImageIndex = ((int)(resources.GetObject("lblItemChCount.ImageIndex")));
			this.lblItemChCount.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblItemChCount.ImeMode")));
			this.lblItemChCount.Location = ((System.Drawing.Point)(resources.GetObject("lblItemChCount.Location")));
			this.lblItemChCount.Name = "lblItemChCount";
			this.lblItemChCount.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblItemChCount.RightToLeft")));
			this.lblItemChCount.Size = ((System.Drawing.Size)(resources.GetObject("lblItemChCount.Size")));
			this.lblItemChCount.TabIndex = ((int)(resources.GetObject("lblItemChCount.TabIndex")));
			this.lblItemChCount.Text = resources.GetString("lblItemChCount.Text");
			this.lblItemChCount.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblItemChCount.TextAlign")));
			this.oToolTip.SetToolTip(this.lblItemChCount, resources.GetString("lblItemChCount.ToolTip"));
			this.lblItemChCount.Visible = ((bool)(resources.GetObject("lblItemChCount.Visible")));
			// 
			// lstRotationField
			// 
			this.lstRotationField.AccessibleDescription = resources.GetString("lstRotationField.AccessibleDescription");
			this.lstRotationField.AccessibleName = resources.GetString("lstRotationField.AccessibleName");
			this.lstRotationField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstRotationField.Anchor")));
			this.lstRotationField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstRotationField.BackgroundImage")));
			this.lstRotationField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstRotationField.Dock")));
			this.lstRotationField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstRotationField.Enabled = ((bool)(resources.GetObject("lstRotationField.Enabled")));
			this.lstRotationField.Font = ((System.Drawing.Font)(resources.GetObject("lstRotationField.Font")));
			this.lstRotationField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstRotationField.ImeMode")));
			this.lstRotationField.IntegralHeight = ((bool)(resources.GetObject("lstRotationField.IntegralHeight")));
			this.lstRotationField.ItemHeight = ((int)(resources.GetObject("lstRotationField.ItemHeight")));
			this.lstRotationField.Location = ((System.Drawing.Point)(resources.GetObject("lstRotationField.Location")));
			this.lstRotationField.MaxDropDownItems = ((int)(resources.GetObject("lstRotationField.MaxDropDownItems")));
			this.lstRotationField.MaxLength = ((int)(resources.GetObject("lstRotationField.MaxLength")));
			this.lstRotationField.Name = "lstRotationField";
			this.lstRotationField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstRotationField.RightToLeft")));
			this.lstRotationField.Size = ((System.Drawing.Size)(resources.GetObject("lstRotationField.Size")));
			this.lstRotationField.Sorted = true;
			this.lstRotationField.TabIndex = ((int)(resources.GetObject("lstRotationField.TabIndex")));
			this.lstRotationField.Text = resources.GetString("lstRotationField.Text");
			this.oToolTip.SetToolTip(this.lstRotationField, resources.GetString("lstRotationField.ToolTip"));
			this.lstRotationField.Visible = ((bool)(resources.GetObject("lstRotationField.Visible")));
			this.lstRotationField.SelectedIndexChanged += new System.EventHandler(this.lstRotationField_SelectedIndexChanged);
			// 
			// lstHeightField
			// 
			this.lstHeightField.AccessibleDescription = resources.GetString("lstHeightField.AccessibleDescription");
			this.lstHeightField.AccessibleName = resources.GetString("lstHeightField.AccessibleName");
			this.lstHeightField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstHeightField.Anchor")));
			this.lstHeightField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstHeightField.BackgroundImage")));
			this.lstHeightField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstHeightField.Dock")));
			this.lstHeightField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstHeightField.Enabled = ((bool)(resources.GetObject("lstHeightField.Enabled")));
			this.lstHeightField.Font = ((System.Drawing.Font)(resources.GetObject("lstHeightField.Font")));
			this.lstHeightField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstHeightField.ImeMode")));
			this.lstHeightField.IntegralHeight = ((bool)(resources.GetObject("lstHeightField.IntegralHeight")));
			this.lstHeightField.ItemHeight = ((int)(resources.GetObject("lstHeightField.ItemHeight")));
			this.lstHeightField.Location = ((System.Drawing.Point)(resources.GetObject("lstHeightField.Location")));
			this.lstHeightField.MaxDropDownItems = ((int)(resources.GetObject("lstHeightField.MaxDropDownItems")));
			this.lstHeightField.MaxLength = ((int)(resources.GetObject("lstHeightField.MaxLength")));
			this.lstHeightField.Name = "lstHeightField";
			this.lstHeightField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstHeightField.RightToLeft")));
			this.lstHeightField.Size = ((System.Drawing.Size)(resources.GetObject("lstHeightField.Size")));
			this.lstHeightField.Sorted = true;
			this.lstHeightField.TabIndex = ((int)(resources.GetObject("lstHeightField.TabIndex")));
			this.lstHeightField.Text = resources.GetString("lstHeightField.Text");
			this.oToolTip.SetToolTip(this.lstHeightField, resources.GetString("lstHeightField.ToolTip"));
			this.lstHeightField.Visible = ((bool)(resources.GetObject("lstHeightField.Visible")));
			this.lstHeightField.SelectedIndexChanged += new System.EventHandler(this.lstHeightField_SelectedIndexChanged);
			// 
			// lstTextField
			// 
			this.lstTextField.AccessibleDescription = resources.GetString("lstTextField.AccessibleDescription");
			this.lstTextField.AccessibleName = resources.GetString("lstTextField.AccessibleName");
			this.lstTextField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstTextField.Anchor")));
			this.lstTextField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstTextField.BackgroundImage")));
			this.lstTextField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstTextField.Dock")));
			this.lstTextField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTextField.Enabled = ((bool)(resources.GetObject("lstTextField.Enabled")));
			this.lstTextField.Font = ((System.Drawing.Font)(resources.GetObject("lstTextField.Font")));
			this.lstTextField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstTextField.ImeMode")));
			this.lstTextField.IntegralHeight = ((bool)(resources.GetObject("lstTextField.IntegralHeight")));
			this.lstTextField.ItemHeight = ((int)(resources.GetObject("lstTextField.ItemHeight")));
			this.lstTextField.Location = ((System.Drawing.Point)(resources.GetObject("lstTextField.Location")));
			this.lstTextField.MaxDropDownItems = ((int)(resources.GetObject("lstTextField.MaxDropDownItems")));
			this.lstTextField.MaxLength = ((int)(resources.GetObject("lstTextField.MaxLength")));
			this.lstTextField.Name = "lstTextField";
			this.lstTextField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstTextField.RightToLeft")));
			this.lstTextField.Size = ((System.Drawing.Size)(resources.GetObject("lstTextField.Size")));
			this.lstTextField.Sorted = true;
			this.lstTextField.TabIndex = ((int)(resources.GetObject("lstTextField.TabIndex")));
			this.lstTextField.Text = resources.GetString("lstTextField.Text");
			this.oToolTip.SetToolTip(this.lstTextField, resources.GetString("lstTextField.ToolTip"));
			this.lstTextField.Visible = ((bool)(resources.GetObject("lstTextField.Visible")));
			this.lstTextField.SelectedIndexChanged += new System.EventHandler(this.lstTextField_SelectedIndexChanged);
			// 
			// cmdDelChSymbol
			// 
			this.cmdDelChSymbol.AccessibleDescription = resources.GetString("cmdDelChSymbol.AccessibleDescription");
			this.cmdDelChSymbol.AccessibleName = resources.GetString("cmdDelChSymbol.AccessibleName");
			this.cmdDelChSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdDelChSymbol.Anchor")));
			this.cmdDelChSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDelChSymbol.BackgroundImage")));
			this.cmdDelChSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdDelChSymbol.Dock")));
			this.cmdDelChSymbol.Enabled = ((bool)(resources.GetObject("cmdDelChSymbol.Enabled")));
			this.cmdDelChSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdDelChSymbol.FlatStyle")));
			this.cmdDelChSymbol.Font = ((System.Drawing.Font)(resources.GetObject("cmdDelChSymbol.Font")));
			this.cmdDelChSymbol.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelChSymbol.Image")));
			this.cmdDelChSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelChSymbol.ImageAlign")));
			this.cmdDelChSymbol.ImageIndex = ((int)(resources.GetObject("cmdDelChSymbol.ImageIndex")));
			this.cmdDelChSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdDelChSymbol.ImeMode")));
			this.cmdDelChSymbol.Location = ((System.Drawing.Point)(resources.GetObject("cmdDelChSymbol.Location")));
			this.cmdDelChSymbol.Name = "cmdDelChSymbol";
			this.cmdDelChSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdDelChSymbol.RightToLeft")));
			this.cmdDelChSymbol.Size = ((System.Drawing.Size)(resources.GetObject("cmdDelChSymbol.Size")));
			this.cmdDelChSymbol.TabIndex = ((int)(resources.GetObject("cmdDelChSymbol.TabIndex")));
			this.cmdDelChSymbol.Text = resources.GetString("cmdDelChSymbol.Text");
			this.cmdDelChSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelChSymbol.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdDelChSymbol, resources.GetString("cmdDelChSymbol.ToolTip"));
			this.cmdDelChSymbol.Visible = ((bool)(resources.GetObject("cmdDelChSymbol.Visible")));
			this.cmdDelChSymbol.Click += new System.EventHandler(this.cmdDelChildSymbol_Click);
			// 
			// cmdAddChSymbol
			// 
			this.cmdAddChSymbol.AccessibleDescription = resources.GetString("cmdAddChSymbol.AccessibleDescription");
			this.cmdAddChSymbol.AccessibleName = resources.GetString("cmdAddChSymbol.AccessibleName");
			this.cmdAddChSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAddChSymbol.Anchor")));
			this.cmdAddChSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAddChSymbol.BackgroundImage")));
			this.cmdAddChSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAddChSymbol.Dock")));
			this.cmdAddChSymbol.Enabled = ((bool)(resources.GetObject("cmdAddChSymbol.Enabled")));
			this.cmdAddChSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAddChSymbol.FlatStyle")));
			this.cmdAddChSymbol.Font = ((System.Drawing.Font)(resources.GetObject("cmdAddChSymbol.Font")));
			this.cmdAddChSymbol.Image = ((System.Drawing.Image)(resources.GetObject("cmdAddChSymbol.Image")));
			this.cmdAddChSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddChSymbol.ImageAlign")));
			this.cmdAddChSymbol.ImageIndex = ((int)(resources.GetObject("cmdAddChSymbol.ImageIndex")));
			this.cmdAddChSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAddChSymbol.ImeMode")));
			this.cmdAddChSymbol.Location = ((System.Drawing.Point)(resources.GetObject("cmdAddChSymbol.Location")));
			this.cmdAddChSymbol.Name = "cmdAddChSymbol";
			this.cmdAddChSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAddChSymbol.RightToLeft")));
			this.cmdAddChSymbol.Size = ((System.Drawing.Size)(resources.GetObject("cmdAddChSymbol.Size")));
			this.cmdAddChSymbol.TabIndex = ((int)(resources.GetObject("cmdAddChSymbol.TabIndex")));
			this.cmdAddChSymbol.Text = resources.GetString("cmdAddChSymbol.Text");
			this.cmdAddChSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddChSymbol.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdAddChSymbol, resources.GetString("cmdAddChSymbol.ToolTip"));
			this.cmdAddChSymbol.Visible = ((bool)(resources.GetObject("cmdAddChSymbol.Visible")));
			this.cmdAddChSymbol.Click += new System.EventHandler(this.cmdAddChildSymbol_Click);
			// 
			// txtRotationFixed
			// 
			this.txtRotationFixed.AccessibleDescription = resources.GetString("txtRotationFixed.AccessibleDescription");
			this.txtRotationFixed.AccessibleName = resources.GetString("txtRotationFixed.AccessibleName");
			this.txtRotationFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtRotationFixed.Anchor")));
			this.txtRotationFixed.AutoSize = ((bool)(resources.GetObject("txtRotationFixed.AutoSize")));
			this.txtRotationFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtRotationFixed.BackgroundImage")));
			this.txtRotationFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtRotationFixed.Dock")));
			this.txtRotationFixed.Enabled = ((bool)(resources.GetObject("txtRotationFixed.Enabled")));
			this.txtRotationFixed.Font = ((System.Drawing.Font)(resources.GetObject("txtRotationFixed.Font")));
			this.txtRotationFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtRotationFixed.ImeMode")));
			this.txtRotationFixed.Location = ((System.Drawing.Point)(resources.GetObject("txtRotationFixed.Location")));
			this.txtRotationFixed.MaxLength = ((int)(resources.GetObject("txtRotationFixed.MaxLength")));
			this.txtRotationFixed.Multiline = ((bool)(resources.GetObject("txtRotationFixed.Multiline")));
			this.txtRotationFixed.Name = "txtRotationFixed";
			this.txtRotationFixed.PasswordChar = ((char)(resources.GetObject("txtRotationFixed.PasswordChar")));
			this.txtRotationFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtRotationFixed.RightToLeft")));
			this.txtRotationFixed.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtRotationFixed.ScrollBars")));
			this.txtRotationFixed.Size = ((System.Drawing.Size)(resources.GetObject("txtRotationFixed.Size")));
			this.txtRotationFixed.TabIndex = ((int)(resources.GetObject("txtRotationFixed.TabIndex")));
			this.txtRotationFixed.Text = resources.GetString("txtRotationFixed.Text");
			this.txtRotationFixed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtRotationFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.txtRotationFixed, resources.GetString("txtRotationFixed.ToolTip"));
			this.txtRotationFixed.Visible = ((bool)(resources.GetObject("txtRotationFixed.Visible")));
			this.txtRotationFixed.WordWrap = ((bool)(resources.GetObject("txtRotationFixed.WordWrap")));
			// 
			// txtHeightFixed
			// 
			this.txtHeightFixed.AccessibleDescription = resources.GetString("txtHeightFixed.AccessibleDescription");
			this.txtHeightFixed.AccessibleName = resources.GetString("txtHeightFixed.AccessibleName");
			this.txtHeightFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtHeightFixed.Anchor")));
			this.txtHeightFixed.AutoSize = ((bool)(resources.GetObject("txtHeightFixed.AutoSize")));
			this.txtHeightFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtHeightFixed.BackgroundImage")));
			this.txtHeightFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtHeightFixed.Dock")));
			this.txtHeightFixed.Enabled = ((bool)(resources.GetObject("txtHeightFixed.Enabled")));
			this.txtHeightFixed.Font = ((System.Drawing.Font)(resources.GetObject("txtHeightFixed.Font")));
			this.txtHeightFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtHeightFixed.ImeMode")));
			this.txtHeightFixed.Location = ((System.Drawing.Point)(resources.GetObject("txtHeightFixed.Location")));
			this.txtHeightFixed.MaxLength = ((int)(resources.GetObject("txtHeightFixed.MaxLength")));
			this.txtHeightFixed.Multiline = ((bool)(resources.GetObject("txtHeightFixed.Multiline")));
			this.txtHeightFixed.Name = "txtHeightFixed";
			this.txtHeightFixed.PasswordChar = ((char)(resources.GetObject("txtHeightFixed.PasswordChar")));
			this.txtHeightFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtHeightFixed.RightToLeft")));
			this.txtHeightFixed.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtHeightFixed.ScrollBars")));
			this.txtHeightFixed.Size = ((System.Drawing.Size)(resources.GetObject("txtHeightFixed.Size")));
			this.txtHeightFixed.TabIndex = ((int)(resources.GetObject("txtHeightFixed.TabIndex")));
			this.txtHeightFixed.Text = resources.GetString("txtHeightFixed.Text");
			this.txtHeightFixed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtHeightFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.txtHeightFixed, resources.GetString("txtHeightFixed.ToolTip"));
			this.txtHeightFixed.Visible = ((bool)(resources.GetObject("txtHeightFixed.Visible")));
			this.txtHeightFixed.WordWrap = ((bool)(resources.GetObject("txtHeightFixed.WordWrap")));
			// 
			// lblRotationField
			// 
			this.lblRotationField.AccessibleDescription = resources.GetString("lblRotationField.AccessibleDescription");
			this.lblRotationField.AccessibleName = resources.GetString("lblRotationField.AccessibleName");
			this.lblRotationField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblRotationField.Anchor")));
			this.lblRotationField.AutoSize = ((bool)(resources.GetObject("lblRotationField.AutoSize")));
			this.lblRotationField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblRotationField.Dock")));
			this.lblRotationField.Enabled = ((bool)(resources.GetObject("lblRotationField.Enabled")));
			this.lblRotationField.Font = ((System.Drawing.Font)(resources.GetObject("lblRotationField.Font")));
			this.lblRotationField.Image = ((System.Drawing.Image)(resources.GetObject("lblRotationField.Image")));
			this.lblRotationField.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRotationField.ImageAlign")));
			this.lblRotationField.ImageIndex = ((int)(resources.GetObject("lblRotationField.ImageIndex")));
			this.lblRotationField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblRotationField.ImeMode")));
			this.lblRotationField.Location = ((System.Drawing.Point)(resources.GetObject("lblRotationField.Location")));
			this.lblRotationField.Name = "lblRotationField";
			this.lblRotationField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblRotationField.RightToLeft")));
			this.lblRotationField.Size = ((System.Drawing.Size)(resources.GetObject("lblRotationField.Size")));
			this.lblRotationField.TabIndex = ((int)(resources.GetObject("lblRotationField.TabIndex")));
			this.lblRotationField.Text = resources.GetString("lblRotationField.Text");
			this.lblRotationField.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRotationField.TextAlign")));
			this.oToolTip.SetToolTip(this.lblRotationField, resources.GetString("lblRotationField.ToolTip"));
			this.lblRotationField.Visible = ((bool)(resources.GetObject("lblRotationField.Visible")));
			// 
			// lblHeightField
			// 
			this.lblHeightField.AccessibleDescription = resources.GetString("lblHeightField.AccessibleDescription");
			this.lblHeightField.AccessibleName = resources.GetString("lblHeightField.AccessibleName");
			this.lblHeightField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblHeightField.Anchor")));
			this.lblHeightField.AutoSize = ((bool)(resources.GetObject("lblHeightField.AutoSize")));
			this.lblHeightField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblHeightField.Dock")));
			this.lblHeightField.Enabled = ((bool)(resources.GetObject("lblHeightField.Enabled")));
			this.lblHeightField.Font = ((System.Drawing.Font)(resources.GetObject("lblHeightField.Font")));
			this.lblHeightField.Image = ((System.Drawing.Image)(resources.GetObject("lblHeightField.Image")));
			this.lblHeightField.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblHeightField.ImageAlign")));
			this.lblHeightField.ImageIndex = ((int)(resources.GetObject("lblHeightField.ImageIndex")));
			this.lblHeightField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblHeightField.ImeMode")));
			this.lblHeightField.Location = ((System.Drawing.Point)(resources.GetObject("lblHeightField.Location")));
			this.lblHeightField.Name = "lblHeightField";
			this.lblHeightField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblHeightField.RightToLeft")));
			this.lblHeightField.Size = ((System.Drawing.Size)(resources.GetObject("lblHeightField.Size")));
			this.lblHeightField.TabIndex = ((int)(resources.GetObject("lblHeightField.TabIndex")));
			this.lblHeightField.Text = resources.GetString("lblHeightField.Text");
			this.lblHeightField.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblHeightField.TextAlign")));
			this.oToolTip.SetToolTip(this.lblHeightField, resources.GetString("lblHeightField.ToolTip"));
			this.lblHeightField.Visible = ((bool)(resources.GetObject("lblHeightField.Visible")));
			// 
			// lblTextField
			// 
			this.lblTextField.AccessibleDescription = resources.GetString("lblTextField.AccessibleDescription");
			this.lblTextField.AccessibleName = resources.GetString("lblTextField.AccessibleName");
			this.lblTextField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblTextField.Anchor")));
			this.lblTextField.AutoSize = ((bool)(resources.GetObject("lblTextField.AutoSize")));
			this.lblTextField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblTextField.Dock")));
			this.lblTextField.Enabled = ((bool)(resources.GetObject("lblTextField.Enabled")));
			this.lblTextField.Font = ((System.Drawing.Font)(resources.GetObject("lblTextField.Font")));
			this.lblTextField.Image = ((System.Drawing.Image)(resources.GetObject("lblTextField.Image")));
			this.lblTextField.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTextField.ImageAlign")));
			this.lblTextField.ImageIndex = ((int)(resources.GetObject("lblTextField.ImageIndex")));
			this.lblTextField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblTextField.ImeMode")));
			this.lblTextField.Location = ((System.Drawing.Point)(resources.GetObject("lblTextField.Location")));
			this.lblTextField.Name = "lblTextField";
			this.lblTextField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblTextField.RightToLeft")));
			this.lblTextField.Size = ((System.Drawing.Size)(resources.GetObject("lblTextField.Size")));
			this.lblTextField.TabIndex = ((int)(resources.GetObject("lblTextField.TabIndex")));
			this.lblTextField.Text = resources.GetString("lblTextField.Text");
			this.lblTextField.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTextField.TextAlign")));
			this.oToolTip.SetToolTip(this.lblTextField, resources.GetString("lblTextField.ToolTip"));
			this.lblTextField.Visible = ((bool)(resources.GetObject("lblTextField.Visible")));
			// 
			// txtFont
			// 
			this.txtFont.AccessibleDescription = resources.GetString("txtFont.AccessibleDescription");
			this.txtFont.AccessibleName = resources.GetString("txtFont.AccessibleName");
			this.txtFont.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFont.Anchor")));
			this.txtFont.AutoSize = ((bool)(resources.GetObject("txtFont.AutoSize")));
			this.txtFont.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFont.BackgroundImage")));
			this.txtFont.Cursor = System.Windows.Forms.Cursors.Hand;
			this.txtFont.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFont.Dock")));
			this.txtFont.Enabled = ((bool)(resources.GetObject("txtFont.Enabled")));
			this.txtFont.Font = ((System.Drawing.Font)(resources.GetObject("txtFont.Font")));
			this.txtFont.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFont.ImeMode")));
			this.txtFont.Location = ((System.Drawing.Point)(resources.GetObject("txtFont.Location")));
			this.txtFont.MaxLength = ((int)(resources.GetObject("txtFont.MaxLength")));
			this.txtFont.Multiline = ((bool)(resources.GetObject("txtFont.Multiline")));
			this.txtFont.Name = "txtFont";
			this.txtFont.PasswordChar = ((char)(resources.GetObject("txtFont.PasswordChar")));
			this.txtFont.ReadOnly = true;
			this.txtFont.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFont.RightToLeft")));
			this.txtFont.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFont.ScrollBars")));
			this.txtFont.Size = ((System.Drawing.Size)(resources.GetObject("txtFont.Size")));
			this.txtFont.TabIndex = ((int)(resources.GetObject("txtFont.TabIndex")));
			this.txtFont.TabStop = false;
			this.txtFont.Text = resources.GetString("txtFont.Text");
			this.txtFont.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFont.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFont, resources.GetString("txtFont.ToolTip"));
			this.txtFont.Visible = ((bool)(resources.GetObject("txtFont.Visible")));
			this.txtFont.WordWrap = ((bool)(resources.GetObject("txtFont.WordWrap")));
			this.txtFont.DoubleClick += new System.EventHandler(this.txtFont_DoubleClick);
			this.txtFont.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtFont_MouseUp);
			// 
			// lblCaption7
			// 
			this.lblCaption7.AccessibleDescription = resources.GetString("lblCaption7.AccessibleDescription");
			this.lblCaption7.AccessibleName = resources.GetString("lblCaption7.AccessibleName");
			this.lblCaption7.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption7.Anchor")));
			this.lblCaption7.AutoSize = ((bool)(resources.GetObject("lblCaption7.AutoSize")));
			this.lblCaption7.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption7.Dock")));
			this.lblCaption7.Enabled = ((bool)(resources.GetObject("lblCaption7.Enabled")));
			this.lblCaption7.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption7.Font")));
			this.lblCaption7.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption7.Image")));
			this.lblCaption7.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption7.ImageAlign")));
			this.lblCaption7.ImageIndex = ((int)(resources.GetObject("lblCaption7.ImageIndex")));
			this.lblCaption7.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption7.ImeMode")));
			this.lblCaption7.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption7.Location")));
			this.lblCaption7.Name = "lblCaption7";
			this.lblCaption7.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption7.RightToLeft")));
			this.lblCaption7.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption7.Size")));
			this.lblCaption7.TabIndex = ((int)(resources.GetObject("lblCaption7.TabIndex")));
			this.lblCaption7.Text = resources.GetString("lblCaption7.Text");
			this.lblCaption7.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption7.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption7, resources.GetString("lblCaption7.ToolTip"));
			this.lblCaption7.Visible = ((bool)(resources.GetObject("lblCaption7.Visible")));
			// 
			// pctOutlineColor
			// 
			this.pctOutlineColor.AccessibleDescription = resources.GetString("pctOutlineColor.AccessibleDescription");
			this.pctOutlineColor.AccessibleName = resources.GetString("pctOutlineColor.AccessibleName");
			this.pctOutlineColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctOutlineColor.Anchor")));
			this.pctOutlineColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctOutlineColor.BackgroundImage")));
			this.pctOutlineColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctOutlineColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctOutlineColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctOutlineColor.Dock")));
			this.pctOutlineColor.Enabled = ((bool)(resources.GetObject("pctOutlineColor.Enabled")));
			this.pctOutlineColor.Font = ((System.Drawing.Font)(resources.GetObject("pctOutlineColor.Font")));
			this.pctOutlineColor.Image = ((System.Drawing.Image)(resources.GetObject("pctOutlineColor.Image")));
			this.pctOutlineColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctOutlineColor.ImeMode")));
			this.pctOutlineColor.Location = ((System.Drawing.Point)(resources.GetObject("pctOutlineColor.Location")));
			this.pctOutlineColor.Name = "pctOutlineColor";
			this.pctOutlineColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctOutlineColor.RightToLeft")));
			this.pctOutlineColor.Size = ((System.Drawing.Size)(resources.GetObject("pctOutlineColor.Size")));
			this.pctOutlineColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctOutlineColor.SizeMode")));
			this.pctOutlineColor.TabIndex = ((int)(resources.GetObject("pctOutlineColor.TabIndex")));
			this.pctOutlineColor.TabStop = false;
			this.pctOutlineColor.Text = resources.GetString("pctOutlineColor.Text");
			this.oToolTip.SetToolTip(this.pctOutlineColor, resources.GetString("pctOutlineColor.ToolTip"));
			this.pctOutlineColor.Visible = ((bool)(resources.GetObject("pctOutlineColor.Visible")));
			this.pctOutlineColor.Click += new System.EventHandler(this.pctOutlineColor_Click);
			// 
			// chkOutline
			// 
			this.chkOutline.AccessibleDescription = resources.GetString("chkOutline.AccessibleDescription");
			this.chkOutline.AccessibleName = resources.GetString("chkOutline.AccessibleName");
			this.chkOutline.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkOutline.Anchor")));
			this.chkOutline.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkOutline.Appearance")));
			this.chkOutline.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkOutline.BackgroundImage")));
			this.chkOutline.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkOutline.CheckAlign")));
			this.chkOutline.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkOutline.Dock")));
			this.chkOutline.Enabled = ((bool)(resources.GetObject("chkOutline.Enabled")));
			this.chkOutline.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkOutline.FlatStyle")));
		}
	}
}
