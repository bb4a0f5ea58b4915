using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Catalog.GeoModel
{
	public partial class cMapSymbolUI : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private void InitializeComponentPart3()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapSymbolUI));
			
			this.chkOutline.Font = ((System.Drawing.Font)(resources.GetObject("chkOutline.Font")));
			this.chkOutline.Image = ((System.Drawing.Image)(resources.GetObject("chkOutline.Image")));
			this.chkOutline.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkOutline.ImageAlign")));
			this.chkOutline.ImageIndex = ((int)(resources.GetObject("chkOutline.ImageIndex")));
			this.chkOutline.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkOutline.ImeMode")));
			this.chkOutline.Location = ((System.Drawing.Point)(resources.GetObject("chkOutline.Location")));
			this.chkOutline.Name = "chkOutline";
			this.chkOutline.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkOutline.RightToLeft")));
			this.chkOutline.Size = ((System.Drawing.Size)(resources.GetObject("chkOutline.Size")));
			this.chkOutline.TabIndex = ((int)(resources.GetObject("chkOutline.TabIndex")));
			this.chkOutline.Text = resources.GetString("chkOutline.Text");
			this.chkOutline.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkOutline.TextAlign")));
			this.oToolTip.SetToolTip(this.chkOutline, resources.GetString("chkOutline.ToolTip"));
			this.chkOutline.Visible = ((bool)(resources.GetObject("chkOutline.Visible")));
			this.chkOutline.CheckedChanged += new System.EventHandler(this.chkOutline_CheckedChanged);
			// 
			// pctSymbColor
			// 
			this.pctSymbColor.AccessibleDescription = resources.GetString("pctSymbColor.AccessibleDescription");
			this.pctSymbColor.AccessibleName = resources.GetString("pctSymbColor.AccessibleName");
			this.pctSymbColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctSymbColor.Anchor")));
			this.pctSymbColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctSymbColor.BackgroundImage")));
			this.pctSymbColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctSymbColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctSymbColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctSymbColor.Dock")));
			this.pctSymbColor.Enabled = ((bool)(resources.GetObject("pctSymbColor.Enabled")));
			this.pctSymbColor.Font = ((System.Drawing.Font)(resources.GetObject("pctSymbColor.Font")));
			this.pctSymbColor.Image = ((System.Drawing.Image)(resources.GetObject("pctSymbColor.Image")));
			this.pctSymbColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctSymbColor.ImeMode")));
			this.pctSymbColor.Location = ((System.Drawing.Point)(resources.GetObject("pctSymbColor.Location")));
			this.pctSymbColor.Name = "pctSymbColor";
			this.pctSymbColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctSymbColor.RightToLeft")));
			this.pctSymbColor.Size = ((System.Drawing.Size)(resources.GetObject("pctSymbColor.Size")));
			this.pctSymbColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctSymbColor.SizeMode")));
			this.pctSymbColor.TabIndex = ((int)(resources.GetObject("pctSymbColor.TabIndex")));
			this.pctSymbColor.TabStop = false;
			this.pctSymbColor.Text = resources.GetString("pctSymbColor.Text");
			this.oToolTip.SetToolTip(this.pctSymbColor, resources.GetString("pctSymbColor.ToolTip"));
			this.pctSymbColor.Visible = ((bool)(resources.GetObject("pctSymbColor.Visible")));
			this.pctSymbColor.Click += new System.EventHandler(this.pctSymbColor_Click);
			// 
			// lblCaption6
			// 
			this.lblCaption6.AccessibleDescription = resources.GetString("lblCaption6.AccessibleDescription");
			this.lblCaption6.AccessibleName = resources.GetString("lblCaption6.AccessibleName");
			this.lblCaption6.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption6.Anchor")));
			this.lblCaption6.AutoSize = ((bool)(resources.GetObject("lblCaption6.AutoSize")));
			this.lblCaption6.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption6.Dock")));
			this.lblCaption6.Enabled = ((bool)(resources.GetObject("lblCaption6.Enabled")));
			this.lblCaption6.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption6.Font")));
			this.lblCaption6.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption6.Image")));
			this.lblCaption6.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption6.ImageAlign")));
			this.lblCaption6.ImageIndex = ((int)(resources.GetObject("lblCaption6.ImageIndex")));
			this.lblCaption6.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption6.ImeMode")));
			this.lblCaption6.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption6.Location")));
			this.lblCaption6.Name = "lblCaption6";
			this.lblCaption6.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption6.RightToLeft")));
			this.lblCaption6.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption6.Size")));
			this.lblCaption6.TabIndex = ((int)(resources.GetObject("lblCaption6.TabIndex")));
			this.lblCaption6.Text = resources.GetString("lblCaption6.Text");
			this.lblCaption6.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption6.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption6, resources.GetString("lblCaption6.ToolTip"));
			this.lblCaption6.Visible = ((bool)(resources.GetObject("lblCaption6.Visible")));
			// 
			// lblCaption5
			// 
			this.lblCaption5.AccessibleDescription = resources.GetString("lblCaption5.AccessibleDescription");
			this.lblCaption5.AccessibleName = resources.GetString("lblCaption5.AccessibleName");
			this.lblCaption5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption5.Anchor")));
			this.lblCaption5.AutoSize = ((bool)(resources.GetObject("lblCaption5.AutoSize")));
			this.lblCaption5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption5.Dock")));
			this.lblCaption5.Enabled = ((bool)(resources.GetObject("lblCaption5.Enabled")));
			this.lblCaption5.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption5.Font")));
			this.lblCaption5.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption5.Image")));
			this.lblCaption5.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption5.ImageAlign")));
			this.lblCaption5.ImageIndex = ((int)(resources.GetObject("lblCaption5.ImageIndex")));
			this.lblCaption5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption5.ImeMode")));
			this.lblCaption5.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption5.Location")));
			this.lblCaption5.Name = "lblCaption5";
			this.lblCaption5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption5.RightToLeft")));
			this.lblCaption5.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption5.Size")));
			this.lblCaption5.TabIndex = ((int)(resources.GetObject("lblCaption5.TabIndex")));
			this.lblCaption5.Text = resources.GetString("lblCaption5.Text");
			this.lblCaption5.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption5.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption5, resources.GetString("lblCaption5.ToolTip"));
			this.lblCaption5.Visible = ((bool)(resources.GetObject("lblCaption5.Visible")));
			// 
			// lstSymbStyle
			// 
			this.lstSymbStyle.AccessibleDescription = resources.GetString("lstSymbStyle.AccessibleDescription");
			this.lstSymbStyle.AccessibleName = resources.GetString("lstSymbStyle.AccessibleName");
			this.lstSymbStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstSymbStyle.Anchor")));
			this.lstSymbStyle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstSymbStyle.BackgroundImage")));
			this.lstSymbStyle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstSymbStyle.Dock")));
			this.lstSymbStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstSymbStyle.Enabled = ((bool)(resources.GetObject("lstSymbStyle.Enabled")));
			this.lstSymbStyle.Font = ((System.Drawing.Font)(resources.GetObject("lstSymbStyle.Font")));
			this.lstSymbStyle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstSymbStyle.ImeMode")));
			this.lstSymbStyle.IntegralHeight = ((bool)(resources.GetObject("lstSymbStyle.IntegralHeight")));
			this.lstSymbStyle.ItemHeight = ((int)(resources.GetObject("lstSymbStyle.ItemHeight")));
			this.lstSymbStyle.Location = ((System.Drawing.Point)(resources.GetObject("lstSymbStyle.Location")));
			this.lstSymbStyle.MaxDropDownItems = ((int)(resources.GetObject("lstSymbStyle.MaxDropDownItems")));
			this.lstSymbStyle.MaxLength = ((int)(resources.GetObject("lstSymbStyle.MaxLength")));
			this.lstSymbStyle.Name = "lstSymbStyle";
			this.lstSymbStyle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstSymbStyle.RightToLeft")));
			this.lstSymbStyle.Size = ((System.Drawing.Size)(resources.GetObject("lstSymbStyle.Size")));
			this.lstSymbStyle.TabIndex = ((int)(resources.GetObject("lstSymbStyle.TabIndex")));
			this.lstSymbStyle.Text = resources.GetString("lstSymbStyle.Text");
			this.oToolTip.SetToolTip(this.lstSymbStyle, resources.GetString("lstSymbStyle.ToolTip"));
			this.lstSymbStyle.Visible = ((bool)(resources.GetObject("lstSymbStyle.Visible")));
			this.lstSymbStyle.SelectedIndexChanged += new System.EventHandler(this.lstSymbStyle_SelectedIndexChanged);
			// 
			// lstSymbWidth
			// 
			this.lstSymbWidth.AccessibleDescription = resources.GetString("lstSymbWidth.AccessibleDescription");
			this.lstSymbWidth.AccessibleName = resources.GetString("lstSymbWidth.AccessibleName");
			this.lstSymbWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstSymbWidth.Anchor")));
			this.lstSymbWidth.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstSymbWidth.BackgroundImage")));
			this.lstSymbWidth.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstSymbWidth.Dock")));
			this.lstSymbWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstSymbWidth.Enabled = ((bool)(resources.GetObject("lstSymbWidth.Enabled")));
			this.lstSymbWidth.Font = ((System.Drawing.Font)(resources.GetObject("lstSymbWidth.Font")));
			this.lstSymbWidth.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstSymbWidth.ImeMode")));
			this.lstSymbWidth.IntegralHeight = ((bool)(resources.GetObject("lstSymbWidth.IntegralHeight")));
			this.lstSymbWidth.ItemHeight = ((int)(resources.GetObject("lstSymbWidth.ItemHeight")));
			this.lstSymbWidth.Items.AddRange(new object[] {
			resources.GetString("lstSymbWidth.Items"),
			resources.GetString("lstSymbWidth.Items1"),
			resources.GetString("lstSymbWidth.Items2"),
			resources.GetString("lstSymbWidth.Items3"),
			resources.GetString("lstSymbWidth.Items4"),
			resources.GetString("lstSymbWidth.Items5"),
			resources.GetString("lstSymbWidth.Items6"),
			resources.GetString("lstSymbWidth.Items7"),
			resources.GetString("lstSymbWidth.Items8"),
			resources.GetString("lstSymbWidth.Items9"),
			resources.GetString("lstSymbWidth.Items10"),
			resources.GetString("lstSymbWidth.Items11"),
			resources.GetString("lstSymbWidth.Items12"),
			resources.GetString("lstSymbWidth.Items13"),
			resources.GetString("lstSymbWidth.Items14"),
			resources.GetString("lstSymbWidth.Items15"),
			resources.GetString("lstSymbWidth.Items16"),
			resources.GetString("lstSymbWidth.Items17"),
			resources.GetString("lstSymbWidth.Items18"),
			resources.GetString("lstSymbWidth.Items19"),
			resources.GetString("lstSymbWidth.Items20"),
			resources.GetString("lstSymbWidth.Items21"),
			resources.GetString("lstSymbWidth.Items22"),
			resources.GetString("lstSymbWidth.Items23"),
			resources.GetString("lstSymbWidth.Items24"),
			resources.GetString("lstSymbWidth.Items25"),
			resources.GetString("lstSymbWidth.Items26"),
			resources.GetString("lstSymbWidth.Items27"),
			resources.GetString("lstSymbWidth.Items28"),
			resources.GetString("lstSymbWidth.Items29"),
			resources.GetString("lstSymbWidth.Items30"),
			resources.GetString("lstSymbWidth.Items31"),
			resources.GetString("lstSymbWidth.Items32")});
			this.lstSymbWidth.Location = ((System.Drawing.Point)(resources.GetObject("lstSymbWidth.Location")));
			this.lstSymbWidth.MaxDropDownItems = ((int)(resources.GetObject("lstSymbWidth.MaxDropDownItems")));
			this.lstSymbWidth.MaxLength = ((int)(resources.GetObject("lstSymbWidth.MaxLength")));
			this.lstSymbWidth.Name = "lstSymbWidth";
			this.lstSymbWidth.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstSymbWidth.RightToLeft")));
			this.lstSymbWidth.Size = ((System.Drawing.Size)(resources.GetObject("lstSymbWidth.Size")));
			this.lstSymbWidth.TabIndex = ((int)(resources.GetObject("lstSymbWidth.TabIndex")));
			this.lstSymbWidth.Text = resources.GetString("lstSymbWidth.Text");
			this.oToolTip.SetToolTip(this.lstSymbWidth, resources.GetString("lstSymbWidth.ToolTip"));
			this.lstSymbWidth.Visible = ((bool)(resources.GetObject("lstSymbWidth.Visible")));
			this.lstSymbWidth.SelectedIndexChanged += new System.EventHandler(this.lstSymbWidth_SelectedIndexChanged);
			// 
			// lblCaption4
			// 
			this.lblCaption4.AccessibleDescription = resources.GetString("lblCaption4.AccessibleDescription");
			this.lblCaption4.AccessibleName = resources.GetString("lblCaption4.AccessibleName");
			this.lblCaption4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption4.Anchor")));
			this.lblCaption4.AutoSize = ((bool)(resources.GetObject("lblCaption4.AutoSize")));
			this.lblCaption4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption4.Dock")));
			this.lblCaption4.Enabled = ((bool)(resources.GetObject("lblCaption4.Enabled")));
			this.lblCaption4.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption4.Font")));
			this.lblCaption4.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption4.Image")));
			this.lblCaption4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption4.ImageAlign")));
			this.lblCaption4.ImageIndex = ((int)(resources.GetObject("lblCaption4.ImageIndex")));
			this.lblCaption4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption4.ImeMode")));
			this.lblCaption4.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption4.Location")));
			this.lblCaption4.Name = "lblCaption4";
			this.lblCaption4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption4.RightToLeft")));
			this.lblCaption4.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption4.Size")));
			this.lblCaption4.TabIndex = ((int)(resources.GetObject("lblCaption4.TabIndex")));
			this.lblCaption4.Text = resources.GetString("lblCaption4.Text");
			this.lblCaption4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption4.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption4, resources.GetString("lblCaption4.ToolTip"));
			this.lblCaption4.Visible = ((bool)(resources.GetObject("lblCaption4.Visible")));
			// 
			// pctPicture
			// 
			this.pctPicture.AccessibleDescription = resources.GetString("pctPicture.AccessibleDescription");
			this.pctPicture.AccessibleName = resources.GetString("pctPicture.AccessibleName");
			this.pctPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctPicture.Anchor")));
			this.pctPicture.BackColor = System.Drawing.Color.White;
			this.pctPicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctPicture.BackgroundImage")));
			this.pctPicture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctPicture.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctPicture.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctPicture.Dock")));
			this.pctPicture.Enabled = ((bool)(resources.GetObject("pctPicture.Enabled")));
			this.pctPicture.Font = ((System.Drawing.Font)(resources.GetObject("pctPicture.Font")));
			this.pctPicture.Image = ((System.Drawing.Image)(resources.GetObject("pctPicture.Image")));
			this.pctPicture.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctPicture.ImeMode")));
			this.pctPicture.Location = ((System.Drawing.Point)(resources.GetObject("pctPicture.Location")));
			this.pctPicture.Name = "pctPicture";
			this.pctPicture.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctPicture.RightToLeft")));
			this.pctPicture.Size = ((System.Drawing.Size)(resources.GetObject("pctPicture.Size")));
			this.pctPicture.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctPicture.SizeMode")));
			this.pctPicture.TabIndex = ((int)(resources.GetObject("pctPicture.TabIndex")));
			this.pctPicture.TabStop = false;
			this.pctPicture.Text = resources.GetString("pctPicture.Text");
			this.oToolTip.SetToolTip(this.pctPicture, resources.GetString("pctPicture.ToolTip"));
			this.pctPicture.Visible = ((bool)(resources.GetObject("pctPicture.Visible")));
			this.pctPicture.Click += new System.EventHandler(this.pctPicture_Click);
			this.pctPicture.Paint += new System.Windows.Forms.PaintEventHandler(this.pctPicture_Paint);
			// 
			// lstSymbType
			// 
			this.lstSymbType.AccessibleDescription = resources.GetString("lstSymbType.AccessibleDescription");
			this.lstSymbType.AccessibleName = resources.GetString("lstSymbType.AccessibleName");
			this.lstSymbType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstSymbType.Anchor")));
			this.lstSymbType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstSymbType.BackgroundImage")));
			this.lstSymbType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstSymbType.Dock")));
			this.lstSymbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstSymbType.Enabled = ((bool)(resources.GetObject("lstSymbType.Enabled")));
			this.lstSymbType.Font = ((System.Drawing.Font)(resources.GetObject("lstSymbType.Font")));
			this.lstSymbType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstSymbType.ImeMode")));
			this.lstSymbType.IntegralHeight = ((bool)(resources.GetObject("lstSymbType.IntegralHeight")));
			this.lstSymbType.ItemHeight = ((int)(resources.GetObject("lstSymbType.ItemHeight")));
			this.lstSymbType.Items.AddRange(new object[] {
			resources.GetString("lstSymbType.Items"),
			resources.GetString("lstSymbType.Items1")});
			this.lstSymbType.Location = ((System.Drawing.Point)(resources.GetObject("lstSymbType.Location")));
			this.lstSymbType.MaxDropDownItems = ((int)(resources.GetObject("lstSymbType.MaxDropDownItems")));
			this.lstSymbType.MaxLength = ((int)(resources.GetObject("lstSymbType.MaxLength")));
			this.lstSymbType.Name = "lstSymbType";
			this.lstSymbType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstSymbType.RightToLeft")));
			this.lstSymbType.Size = ((System.Drawing.Size)(resources.GetObject("lstSymbType.Size")));
			this.lstSymbType.TabIndex = ((int)(resources.GetObject("lstSymbType.TabIndex")));
			this.lstSymbType.Text = resources.GetString("lstSymbType.Text");
			this.oToolTip.SetToolTip(this.lstSymbType, resources.GetString("lstSymbType.ToolTip"));
			this.lstSymbType.Visible = ((bool)(resources.GetObject("lstSymbType.Visible")));
			this.lstSymbType.SelectedIndexChanged += new System.EventHandler(this.lstSymbType_SelectedIndexChanged);
			// 
			// lblCaption2
			// 
			this.lblCaption2.AccessibleDescription = resources.GetString("lblCaption2.AccessibleDescription");
			this.lblCaption2.AccessibleName = resources.GetString("lblCaption2.AccessibleName");
			this.lblCaption2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption2.Anchor")));
			this.lblCaption2.AutoSize = ((bool)(resources.GetObject("lblCaption2.AutoSize")));
			this.lblCaption2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption2.Dock")));
			this.lblCaption2.Enabled = ((bool)(resources.GetObject("lblCaption2.Enabled")));
			this.lblCaption2.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption2.Font")));
			this.lblCaption2.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption2.Image")));
			this.lblCaption2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption2.ImageAlign")));
			this.lblCaption2.ImageIndex = ((int)(resources.GetObject("lblCaption2.ImageIndex")));
			this.lblCaption2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption2.ImeMode")));
			this.lblCaption2.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption2.Location")));
			this.lblCaption2.Name = "lblCaption2";
			this.lblCaption2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption2.RightToLeft")));
			this.lblCaption2.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption2.Size")));
			this.lblCaption2.TabIndex = ((int)(resources.GetObject("lblCaption2.TabIndex")));
			this.lblCaption2.Text = resources.GetString("lblCaption2.Text");
			this.lblCaption2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption2.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption2, resources.GetString("lblCaption2.ToolTip"));
			this.lblCaption2.Visible = ((bool)(resources.GetObject("lblCaption2.Visible")));
			// 
			// scbScrollChBar
			// 
			this.scbScrollChBar.AccessibleDescription = resources.GetString("scbScrollChBar.AccessibleDescription");
			this.scbScrollChBar.AccessibleName = resources.GetString("scbScrollChBar.AccessibleName");
			this.scbScrollChBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("scbScrollChBar.Anchor")));
			this.scbScrollChBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("scbScrollChBar.BackgroundImage")));
			this.scbScrollChBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("scbScrollChBar.Dock")));
			this.scbScrollChBar.Enabled = ((bool)(resources.GetObject("scbScrollChBar.Enabled")));
			this.scbScrollChBar.Font = ((System.Drawing.Font)(resources.GetObject("scbScrollChBar.Font")));
			this.scbScrollChBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("scbScrollChBar.ImeMode")));
			this.scbScrollChBar.Location = ((System.Drawing.Point)(resources.GetObject("scbScrollChBar.Location")));
			this.scbScrollChBar.Name = "scbScrollChBar";
			this.scbScrollChBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("scbScrollChBar.RightToLeft")));
			this.scbScrollChBar.Size = ((System.Drawing.Size)(resources.GetObject("scbScrollChBar.Size")));
			this.scbScrollChBar.TabIndex = ((int)(resources.GetObject("scbScrollChBar.TabIndex")));
			this.oToolTip.SetToolTip(this.scbScrollChBar, resources.GetString("scbScrollChBar.ToolTip"));
			this.scbScrollChBar.Visible = ((bool)(resources.GetObject("scbScrollChBar.Visible")));
			this.scbScrollChBar.ValueChanged += new System.EventHandler(this.scbScrollChBar_ValueChanged);
			// 
			// cmdSelectZmdtFile
			// 
			this.cmdSelectZmdtFile.AccessibleDescription = resources.GetString("cmdSelectZmdtFile.AccessibleDescription");
			this.cmdSelectZmdtFile.AccessibleName = resources.GetString("cmdSelectZmdtFile.AccessibleName");
			this.cmdSelectZmdtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectZmdtFile.Anchor")));
			this.cmdSelectZmdtFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectZmdtFile.BackgroundImage")));
			this.cmdSelectZmdtFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectZmdtFile.Dock")));
			this.cmdSelectZmdtFile.Enabled = ((bool)(resources.GetObject("cmdSelectZmdtFile.Enabled")));
			this.cmdSelectZmdtFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectZmdtFile.FlatStyle")));
			this.cmdSelectZmdtFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectZmdtFile.Font")));
			this.cmdSelectZmdtFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectZmdtFile.Image")));
			this.cmdSelectZmdtFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectZmdtFile.ImageAlign")));
			this.cmdSelectZmdtFile.ImageIndex = ((int)(resources.GetObject("cmdSelectZmdtFile.ImageIndex")));
			this.cmdSelectZmdtFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectZmdtFile.ImeMode")));
			this.cmdSelectZmdtFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectZmdtFile.Location")));
			this.cmdSelectZmdtFile.Name = "cmdSelectZmdtFile";
			this.cmdSelectZmdtFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectZmdtFile.RightToLeft")));
			this.cmdSelectZmdtFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectZmdtFile.Size")));
			this.cmdSelectZmdtFile.TabIndex = ((int)(resources.GetObject("cmdSelectZmdtFile.TabIndex")));
			this.cmdSelectZmdtFile.Text = resources.GetString("cmdSelectZmdtFile.Text");
			this.cmdSelectZmdtFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectZmdtFile.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectZmdtFile, resources.GetString("cmdSelectZmdtFile.ToolTip"));
			this.cmdSelectZmdtFile.Visible = ((bool)(resources.GetObject("cmdSelectZmdtFile.Visible")));
			this.cmdSelectZmdtFile.Click += new System.EventHandler(this.cmdSelectZmdtFile_Click);
			// 
			// txtZmdtFile
			// 
			this.txtZmdtFile.AccessibleDescription = resources.GetString("txtZmdtFile.AccessibleDescription");
			this.txtZmdtFile.AccessibleName = resources.GetString("txtZmdtFile.AccessibleName");
			this.txtZmdtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtZmdtFile.Anchor")));
			this.txtZmdtFile.AutoSize = ((bool)(resources.GetObject("txtZmdtFile.AutoSize")));
			this.txtZmdtFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtZmdtFile.BackgroundImage")));
			this.txtZmdtFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtZmdtFile.Dock")));
			this.txtZmdtFile.Enabled = ((bool)(resources.GetObject("txtZmdtFile.Enabled")));
			this.txtZmdtFile.Font = ((System.Drawing.Font)(resources.GetObject("txtZmdtFile.Font")));
			this.txtZmdtFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtZmdtFile.ImeMode")));
			this.txtZmdtFile.Location = ((System.Drawing.Point)(resources.GetObject("txtZmdtFile.Location")));
			this.txtZmdtFile.MaxLength = ((int)(resources.GetObject("txtZmdtFile.MaxLength")));
			this.txtZmdtFile.Multiline = ((bool)(resources.GetObject("txtZmdtFile.Multiline")));
			this.txtZmdtFile.Name = "txtZmdtFile";
			this.txtZmdtFile.PasswordChar = ((char)(resources.GetObject("txtZmdtFile.PasswordChar")));
			this.txtZmdtFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtZmdtFile.RightToLeft")));
			this.txtZmdtFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtZmdtFile.ScrollBars")));
			this.txtZmdtFile.Size = ((System.Drawing.Size)(resources.GetObject("txtZmdtFile.Size")));
			this.txtZmdtFile.TabIndex = ((int)(resources.GetObject("txtZmdtFile.TabIndex")));
			this.txtZmdtFile.Text = resources.GetString("txtZmdtFile.Text");
			this.txtZmdtFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtZmdtFile.TextAlign")));
			this.oToolTip.SetToolTip(this.txtZmdtFile, resources.GetString("txtZmdtFile.ToolTip"));
			this.txtZmdtFile.Visible = ((bool)(resources.GetObject("txtZmdtFile.Visible")));
			this.txtZmdtFile.WordWrap = ((bool)(resources.GetObject("txtZmdtFile.WordWrap")));
			// 
			// txtTextFixed
			// 
			this.txtTextFixed.AccessibleDescription = resources.GetString("txtTextFixed.AccessibleDescription");
			this.txtTextFixed.AccessibleName = resources.GetString("txtTextFixed.AccessibleName");
			this.txtTextFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtTextFixed.Anchor")));
			this.txtTextFixed.AutoSize = ((bool)(resources.GetObject("txtTextFixed.AutoSize")));
			this.txtTextFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtTextFixed.BackgroundImage")));
			this.txtTextFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtTextFixed.Dock")));
			this.txtTextFixed.Enabled = ((bool)(resources.GetObject("txtTextFixed.Enabled")));
			this.txtTextFixed.Font = ((System.Drawing.Font)(resources.GetObject("txtTextFixed.Font")));
			this.txtTextFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtTextFixed.ImeMode")));
			this.txtTextFixed.Location = ((System.Drawing.Point)(resources.GetObject("txtTextFixed.Location")));
			this.txtTextFixed.MaxLength = ((int)(resources.GetObject("txtTextFixed.MaxLength")));
			this.txtTextFixed.Multiline = ((bool)(resources.GetObject("txtTextFixed.Multiline")));
			this.txtTextFixed.Name = "txtTextFixed";
			this.txtTextFixed.PasswordChar = ((char)(resources.GetObject("txtTextFixed.PasswordChar")));
			this.txtTextFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtTextFixed.RightToLeft")));
			this.txtTextFixed.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtTextFixed.ScrollBars")));
			this.txtTextFixed.Size = ((System.Drawing.Size)(resources.GetObject("txtTextFixed.Size")));
			this.txtTextFixed.TabIndex = ((int)(resources.GetObject("txtTextFixed.TabIndex")));
			this.txtTextFixed.Text = resources.GetString("txtTextFixed.Text");
			this.txtTextFixed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtTextFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.txtTextFixed, resources.GetString("txtTextFixed.ToolTip"));
			this.txtTextFixed.Visible = ((bool)(resources.GetObject("txtTextFixed.Visible")));
			this.txtTextFixed.WordWrap = ((bool)(resources.GetObject("txtTextFixed.WordWrap")));
			// 
			// chkForceSolid
			// 
			this.chkForceSolid.AccessibleDescription = resources.GetString("chkForceSolid.AccessibleDescription");
			this.chkForceSolid.AccessibleName = resources.GetString("chkForceSolid.AccessibleName");
			this.chkForceSolid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkForceSolid.Anchor")));
			this.chkForceSolid.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkForceSolid.Appearance")));
			this.chkForceSolid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkForceSolid.BackgroundImage")));
			this.chkForceSolid.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceSolid.CheckAlign")));
			this.chkForceSolid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkForceSolid.Dock")));
			this.chkForceSolid.Enabled = ((bool)(resources.GetObject("chkForceSolid.Enabled")));
			this.chkForceSolid.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkForceSolid.FlatStyle")));
			this.chkForceSolid.Font = ((System.Drawing.Font)(resources.GetObject("chkForceSolid.Font")));
			this.chkForceSolid.Image = ((System.Drawing.Image)(resources.GetObject("chkForceSolid.Image")));
			this.chkForceSolid.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceSolid.ImageAlign")));
			this.chkForceSolid.ImageIndex = ((int)(resources.GetObject("chkForceSolid.ImageIndex")));
			this.chkForceSolid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkForceSolid.ImeMode")));
			this.chkForceSolid.Location = ((System.Drawing.Point)(resources.GetObject("chkForceSolid.Location")));
			this.chkForceSolid.Name = "chkForceSolid";
			this.chkForceSolid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkForceSolid.RightToLeft")));
			this.chkForceSolid.Size = ((System.Drawing.Size)(resources.GetObject("chkForceSolid.Size")));
			this.chkForceSolid.TabIndex = ((int)(resources.GetObject("chkForceSolid.TabIndex")));
			this.chkForceSolid.Text = resources.GetString("chkForceSolid.Text");
			this.chkForceSolid.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceSolid.TextAlign")));
			this.oToolTip.SetToolTip(this.chkForceSolid, resources.GetString("chkForceSolid.ToolTip"));
			this.chkForceSolid.Visible = ((bool)(resources.GetObject("chkForceSolid.Visible")));
			this.chkForceSolid.CheckedChanged += new System.EventHandler(this.chkForceSolid_CheckedChanged);
			// 
			// frmFrameZoffsmdt
			// 
			this.frmFrameZoffsmdt.AccessibleDescription = resources.GetString("frmFrameZoffsmdt.AccessibleDescription");
			this.frmFrameZoffsmdt.AccessibleName = resources.GetString("frmFrameZoffsmdt.AccessibleName");
			this.frmFrameZoffsmdt.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameZoffsmdt.Anchor")));
			this.frmFrameZoffsmdt.AutoScroll = ((bool)(resources.GetObject("frmFrameZoffsmdt.AutoScroll")));
			this.frmFrameZoffsmdt.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrameZoffsmdt.AutoScrollMargin")));
			this.frmFrameZoffsmdt.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrameZoffsmdt.AutoScrollMinSize")));
			this.frmFrameZoffsmdt.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameZoffsmdt.BackgroundImage")));
			this.frmFrameZoffsmdt.Controls.Add(this.lblCaption11);
			this.frmFrameZoffsmdt.Controls.Add(this.cmdSelectZmdtFile);
			this.frmFrameZoffsmdt.Controls.Add(this.txtZmdtFile);
			this.frmFrameZoffsmdt.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameZoffsmdt.Dock")));
			this.frmFrameZoffsmdt.Enabled = ((bool)(resources.GetObject("frmFrameZoffsmdt.Enabled")));
			this.frmFrameZoffsmdt.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameZoffsmdt.Font")));
			this.frmFrameZoffsmdt.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameZoffsmdt.ImeMode")));
			this.frmFrameZoffsmdt.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameZoffsmdt.Location")));
			this.frmFrameZoffsmdt.Name = "frmFrameZoffsmdt";
			this.frmFrameZoffsmdt.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameZoffsmdt.RightToLeft")));
			this.frmFrameZoffsmdt.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameZoffsmdt.Size")));
			this.frmFrameZoffsmdt.TabIndex = ((int)(resources.GetObject("frmFrameZoffsmdt.TabIndex")));
			this.frmFrameZoffsmdt.Text = resources.GetString("frmFrameZoffsmdt.Text");
			this.oToolTip.SetToolTip(this.frmFrameZoffsmdt, resources.GetString("frmFrameZoffsmdt.ToolTip"));
			this.frmFrameZoffsmdt.Visible = ((bool)(resources.GetObject("frmFrameZoffsmdt.Visible")));
			// 
			// lblCaption11
			// 
			this.lblCaption11.AccessibleDescription = resources.GetString("lblCaption11.AccessibleDescription");
			this.lblCaption11.AccessibleName = resources.GetString("lblCaption11.AccessibleName");
			this.lblCaption11.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption11.Anchor")));
			this.lblCaption11.AutoSize = ((bool)(resources.GetObject("lblCaption11.AutoSize")));
			this.lblCaption11.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption11.Dock")));
			this.lblCaption11.Enabled = ((bool)(resources.GetObject("lblCaption11.Enabled")));
			this.lblCaption11.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption11.Font")));
			this.lblCaption11.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption11.Image")));
			this.lblCaption11.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption11.ImageAlign")));
			this.lblCaption11.ImageIndex = ((int)(resources.GetObject("lblCaption11.ImageIndex")));
			this.lblCaption11.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption11.ImeMode")));
			this.lblCaption11.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption11.Location")));
			this.lblCaption11.Name = "lblCaption11";
			this.lblCaption11.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption11.RightToLeft")));
			this.lblCaption11.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption11.Size")));
			this.lblCaption11.TabIndex = ((int)(resources.GetObject("lblCaption11.TabIndex")));
			this.lblCaption11.Text = resources.GetString("lblCaption11.Text");
			this.lblCaption11.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption11.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption11, resources.GetString("lblCaption11.ToolTip"));
			this.lblCaption11.Visible = ((bool)(resources.GetObject("lblCaption11.Visible")));
			// 
			// frmFramePicture
			// 
			this.frmFramePicture.AccessibleDescription = resources.GetString("frmFramePicture.AccessibleDescription");
			this.frmFramePicture.AccessibleName = resources.GetString("frmFramePicture.AccessibleName");
			this.frmFramePicture.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFramePicture.Anchor")));
			this.frmFramePicture.AutoScroll = ((bool)(resources.GetObject("frmFramePicture.AutoScroll")));
			this.frmFramePicture.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFramePicture.AutoScrollMargin")));
			this.frmFramePicture.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFramePicture.AutoScrollMinSize")));
			this.frmFramePicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFramePicture.BackgroundImage")));
			this.frmFramePicture.Controls.Add(this.chkPctAnimate);
			this.frmFramePicture.Controls.Add(this.cmdSelectPctScale);
			this.frmFramePicture.Controls.Add(this.lblPctScale);
			this.frmFramePicture.Controls.Add(this.lblCaption17);
			this.frmFramePicture.Controls.Add(this.cmdSelectPctRotation);
			this.frmFramePicture.Controls.Add(this.lblPctRotation);
			this.frmFramePicture.Controls.Add(this.lblCaption16);
			this.frmFramePicture.Controls.Add(this.cmdSelectPctOffset);
			this.frmFramePicture.Controls.Add(this.lblPctOffset);
			this.frmFramePicture.Controls.Add(this.lblCaption15);
			this.frmFramePicture.Controls.Add(this.optPctOptionNm2);
			this.frmFramePicture.Controls.Add(this.optPctOptionNm1);
			this.frmFramePicture.Controls.Add(this.frmPctFrame2);
			this.frmFramePicture.Controls.Add(this.frmPctFrame1);
			this.frmFramePicture.Controls.Add(this.pctTrnspColor);
			this.frmFramePicture.Controls.Add(this.chkTransparency);
			this.frmFramePicture.Controls.Add(this.chkPctDinamic);
			this.frmFramePicture.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFramePicture.Dock")));
			this.frmFramePicture.Enabled = ((bool)(resources.GetObject("frmFramePicture.Enabled")));
			this.frmFramePicture.Font = ((System.Drawing.Font)(resources.GetObject("frmFramePicture.Font")));
			this.frmFramePicture.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFramePicture.ImeMode")));
			this.frmFramePicture.Location = ((System.Drawing.Point)(resources.GetObject("frmFramePicture.Location")));
			this.frmFramePicture.Name = "frmFramePicture";
			this.frmFramePicture.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFramePicture.RightToLeft")));
			this.frmFramePicture.Size = ((System.Drawing.Size)(resources.GetObject("frmFramePicture.Size")));
			this.frmFramePicture.TabIndex = ((int)(resources.GetObject("frmFramePicture.TabIndex")));
			this.frmFramePicture.Text = resources.GetString("frmFramePicture.Text");
			this.oToolTip.SetToolTip(this.frmFramePicture, resources.GetString("frmFramePicture.ToolTip"));
			this.frmFramePicture.Visible = ((bool)(resources.GetObject("frmFramePicture.Visible")));
			// 
			// chkPctAnimate
			// 
			this.chkPctAnimate.AccessibleDescription = resources.GetString("chkPctAnimate.AccessibleDescription");
			this.chkPctAnimate.AccessibleName = resources.GetString("chkPctAnimate.AccessibleName");
			this.chkPctAnimate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkPctAnimate.Anchor")));
			this.chkPctAnimate.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkPctAnimate.Appearance")));
			this.chkPctAnimate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkPctAnimate.BackgroundImage")));
			this.chkPctAnimate.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPctAnimate.CheckAlign")));
			this.chkPctAnimate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkPctAnimate.Dock")));
			this.chkPctAnimate.Enabled = ((bool)(resources.GetObject("chkPctAnimate.Enabled")));
			this.chkPctAnimate.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkPctAnimate.FlatStyle")));
			this.chkPctAnimate.Font = ((System.Drawing.Font)(resources.GetObject("chkPctAnimate.Font")));
			this.chkPctAnimate.Image = ((System.Drawing.Image)(resources.GetObject("chkPctAnimate.Image")));
			this.chkPctAnimate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPctAnimate.ImageAlign")));
			this.chkPctAnimate.ImageIndex = ((int)(resources.GetObject("chkPctAnimate.ImageIndex")));
			this.chkPctAnimate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkPctAnimate.ImeMode")));
			this.chkPctAnimate.Location = ((System.Drawing.Point)(resources.GetObject("chkPctAnimate.Location")));
			this.chkPctAnimate.Name = "chkPctAnimate";
			this.chkPctAnimate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkPctAnimate.RightToLeft")));
			this.chkPctAnimate.Size = ((System.Drawing.Size)(resources.GetObject("chkPctAnimate.Size")));
			this.chkPctAnimate.TabIndex = ((int)(resources.GetObject("chkPctAnimate.TabIndex")));
			this.chkPctAnimate.Text = resources.GetString("chkPctAnimate.Text");
			this.chkPctAnimate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkPctAnimate.TextAlign")));
			this.oToolTip.SetToolTip(this.chkPctAnimate, resources.GetString("chkPctAnimate.ToolTip"));
			this.chkPctAnimate.Visible = ((bool)(resources.GetObject("chkPctAnimate.Visible")));
			// 
			// cmdSelectPctScale
			// 
			this.cmdSelectPctScale.AccessibleDescription = resources.GetString("cmdSelectPctScale.AccessibleDescription");
			this.cmdSelectPctScale.AccessibleName = resources.GetString("cmdSelectPctScale.AccessibleName");
			this.cmdSelectPctScale.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectPctScale.Anchor")));
			this.cmdSelectPctScale.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctScale.BackgroundImage")));
			this.cmdSelectPctScale.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectPctScale.Dock")));
			this.cmdSelectPctScale.Enabled = ((bool)(resources.GetObject("cmdSelectPctScale.Enabled")));
			this.cmdSelectPctScale.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectPctScale.FlatStyle")));
			this.cmdSelectPctScale.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectPctScale.Font")));
			this.cmdSelectPctScale.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctScale.Image")));
			this.cmdSelectPctScale.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctScale.ImageAlign")));
			this.cmdSelectPctScale.ImageIndex = ((int)(resources.GetObject("cmdSelectPctScale.ImageIndex")));
			this.cmdSelectPctScale.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectPctScale.ImeMode")));
			this.cmdSelectPctScale.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectPctScale.Location")));
			this.cmdSelectPctScale.Name = "cmdSelectPctScale";
			this.cmdSelectPctScale.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectPctScale.RightToLeft")));
			this.cmdSelectPctScale.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectPctScale.Size")));
			this.cmdSelectPctScale.TabIndex = ((int)(resources.GetObject("cmdSelectPctScale.TabIndex")));
			this.cmdSelectPctScale.Text = resources.GetString("cmdSelectPctScale.Text");
			this.cmdSelectPctScale.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctScale.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectPctScale, resources.GetString("cmdSelectPctScale.ToolTip"));
			this.cmdSelectPctScale.Visible = ((bool)(resources.GetObject("cmdSelectPctScale.Visible")));
			this.cmdSelectPctScale.Click += new System.EventHandler(this.cmdSelectPctScale_Click);
			// 
			// lblPctScale
			// 
			this.lblPctScale.AccessibleDescription = resources.GetString("lblPctScale.AccessibleDescription");
			this.lblPctScale.AccessibleName = resources.GetString("lblPctScale.AccessibleName");
			this.lblPctScale.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPctScale.Anchor")));
			this.lblPctScale.AutoSize = ((bool)(resources.GetObject("lblPctScale.AutoSize")));
			this.lblPctScale.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblPctScale.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblPctScale.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPctScale.Dock")));
			this.lblPctScale.Enabled = ((bool)(resources.GetObject("lblPctScale.Enabled")));
			this.lblPctScale.Font = ((System.Drawing.Font)(resources.GetObject("lblPctScale.Font")));
			this.lblPctScale.Image = ((System.Drawing.Image)(resources.GetObject("lblPctScale.Image")));
			this.lblPctScale.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPctScale.ImageAlign")));
			this.lblPctScale.ImageIndex = ((int)(resources.GetObject("lblPctScale.ImageIndex")));
			this.lblPctScale.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPctScale.ImeMode")));
			this.lblPctScale.Location = ((System.Drawing.Point)(resources.GetObject("lblPctScale.Location")));
			this.lblPctScale.Name = "lblPctScale";
			this.lblPctScale.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPctScale.RightToLeft")));
			this.lblPctScale.Size = ((System.Drawing.Size)(resources.GetObject("lblPctScale.Size")));
			this.lblPctScale.TabIndex = ((int)(resources.GetObject("lblPctScale.TabIndex")));
			this.lblPctScale.Text = resources.GetString("lblPctScale.Text");
			this.lblPctScale.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPctScale.TextAlign")));
			this.oToolTip.SetToolTip(this.lblPctScale, resources.GetString("lblPctScale.ToolTip"));
			this.lblPctScale.Visible = ((bool)(resources.GetObject("lblPctScale.Visible")));
			this.lblPctScale.Click += new System.EventHandler(this.lblPctScale_Click);
			// 
			// lblCaption17
			// 
			this.lblCaption17.AccessibleDescription = resources.GetString("lblCaption17.AccessibleDescription");
			this.lblCaption17.AccessibleName = resources.GetString("lblCaption17.AccessibleName");
			this.lblCaption17.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption17.Anchor")));
			this.lblCaption17.AutoSize = ((bool)(resources.GetObject("lblCaption17.AutoSize")));
			this.lblCaption17.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption17.Dock")));
			this.lblCaption17.Enabled = ((bool)(resources.GetObject("lblCaption17.Enabled")));
			this.lblCaption17.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption17.Font")));
			this.lblCaption17.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption17.Image")));
			this.lblCaption17.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption17.ImageAlign")));
			this.lblCaption17.ImageIndex = ((int)(resources.GetObject("lblCaption17.ImageIndex")));
			this.lblCaption17.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption17.ImeMode")));
			this.lblCaption17.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption17.Location")));
			this.lblCaption17.Name = "lblCaption17";
			this.lblCaption17.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption17.RightToLeft")));
			this.lblCaption17.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption17.Size")));
			this.lblCaption17.TabIndex = ((int)(resources.GetObject("lblCaption17.TabIndex")));
			this.lblCaption17.Text = resources.GetString("lblCaption17.Text");
			this.lblCaption17.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption17.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption17, resources.GetString("lblCaption17.ToolTip"));
			this.lblCaption17.Visible = ((bool)(resources.GetObject("lblCaption17.Visible")));
			// 
			// cmdSelectPctRotation
			// 
			this.cmdSelectPctRotation.AccessibleDescription = resources.GetString("cmdSelectPctRotation.AccessibleDescription");
			this.cmdSelectPctRotation.AccessibleName = resources.GetString("cmdSelectPctRotation.AccessibleName");
			this.cmdSelectPctRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectPctRotation.Anchor")));
			this.cmdSelectPctRotation.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctRotation.BackgroundImage")));
			this.cmdSelectPctRotation.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectPctRotation.Dock")));
			this.cmdSelectPctRotation.Enabled = ((bool)(resources.GetObject("cmdSelectPctRotation.Enabled")));
			this.cmdSelectPctRotation.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectPctRotation.FlatStyle")));
			this.cmdSelectPctRotation.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectPctRotation.Font")));
			this.cmdSelectPctRotation.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctRotation.Image")));
			this.cmdSelectPctRotation.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctRotation.ImageAlign")));
			this.cmdSelectPctRotation.ImageIndex = ((int)(resources.GetObject("cmdSelectPctRotation.ImageIndex")));
			this.cmdSelectPctRotation.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectPctRotation.ImeMode")));
			this.cmdSelectPctRotation.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectPctRotation.Location")));
			this.cmdSelectPctRotation.Name = "cmdSelectPctRotation";
			this.cmdSelectPctRotation.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectPctRotation.RightToLeft")));
			this.cmdSelectPctRotation.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectPctRotation.Size")));
			this.cmdSelectPctRotation.TabIndex = ((int)(resources.GetObject("cmdSelectPctRotation.TabIndex")));
			this.cmdSelectPctRotation.Text = resources.GetString("cmdSelectPctRotation.Text");
			this.cmdSelectPctRotation.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctRotation.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectPctRotation, resources.GetString("cmdSelectPctRotation.ToolTip"));
			this.cmdSelectPctRotation.Visible = ((bool)(resources.GetObject("cmdSelectPctRotation.Visible")));
			this.cmdSelectPctRotation.Click += new System.EventHandler(this.cmdSelectPctRotation_Click);
			// 
			// lblPctRotation
			// 
			this.lblPctRotation.AccessibleDescription = resources.GetString("lblPctRotation.AccessibleDescription");
			this.lblPctRotation.AccessibleName = resources.GetString("lblPctRotation.AccessibleName");
			this.lblPctRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPctRotation.Anchor")));
			this.lblPctRotation.AutoSize = ((bool)(resources.GetObject("lblPctRotation.AutoSize")));
			this.lblPctRotation.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblPctRotation.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblPctRotation.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPctRotation.Dock")));
			this.lblPctRotation.Enabled = ((bool)(resources.GetObject("lblPctRotation.Enabled")));
			this.lblPctRotation.Font = ((System.Drawing.Font)(resources.GetObject("lblPctRotation.Font")));
			this.lblPctRotation.Image = ((System.Drawing.Image)(resources.GetObject("lblPctRotation.Image")));
			this.lblPctRotation.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPctRotation.ImageAlign")));
			this.lblPctRotation.ImageIndex = ((int)(resources.GetObject("lblPctRotation.ImageIndex")));
			this.lblPctRotation.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPctRotation.ImeMode")));
			this.lblPctRotation.Location = ((System.Drawing.Point)(resources.GetObject("lblPctRotation.Location")));
			this.lblPctRotation.Name = "lblPctRotation";
			this.lblPctRotation.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPctRotation.RightToLeft")));
			this.lblPctRotation.Size = ((System.Drawing.Size)(resources.GetObject("lblPctRotation.Size")));
			this.lblPctRotation.TabIndex = ((int)(resources.GetObject("lblPctRotation.TabIndex")));
			this.lblPctRotation.Text = resources.GetString("lblPctRotation.Text");
			this.lblPctRotation.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPctRotation.TextAlign")));
			this.oToolTip.SetToolTip(this.lblPctRotation, resources.GetString("lblPctRotation.ToolTip"));
			this.lblPctRotation.Visible = ((bool)(resources.GetObject("lblPctRotation.Visible")));
			this.lblPctRotation.DoubleClick += new System.EventHandler(this.lblPctRotation_DoubleClick);
			// 
			// lblCaption16
			// 
			this.lblCaption16.AccessibleDescription = resources.GetString("lblCaption16.AccessibleDescription");
			this.lblCaption16.AccessibleName = resources.GetString("lblCaption16.AccessibleName");
			this.lblCaption16.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption16.Anchor")));
			this.lblCaption16.AutoSize = ((bool)(resources.GetObject("lblCaption16.AutoSize")));
			this.lblCaption16.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption16.Dock")));
			this.lblCaption16.Enabled = ((bool)(resources.GetObject("lblCaption16.Enabled")));
			this.lblCaption16.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption16.Font")));
			this.lblCaption16.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption16.Image")));
			this.lblCaption16.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption16.ImageAlign")));
			this.lblCaption16.ImageIndex = ((int)(resources.GetObject("lblCaption16.ImageIndex")));
			this.lblCaption16.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption16.ImeMode")));
			this.lblCaption16.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption16.Location")));
			this.lblCaption16.Name = "lblCaption16";
			this.lblCaption16.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption16.RightToLeft")));
			this.lblCaption16.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption16.Size")));
			this.lblCaption16.TabIndex = ((int)(resources.GetObject("lblCaption16.TabIndex")));
			this.lblCaption16.Text = resources.GetString("lblCaption16.Text");
			this.lblCaption16.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption16.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption16, resources.GetString("lblCaption16.ToolTip"));
			this.lblCaption16.Visible = ((bool)(resources.GetObject("lblCaption16.Visible")));
			// 
			// cmdSelectPctOffset
			// 
			this.cmdSelectPctOffset.AccessibleDescription = resources.GetString("cmdSelectPctOffset.AccessibleDescription");
			this.cmdSelectPctOffset.AccessibleName = resources.GetString("cmdSelectPctOffset.AccessibleName");
			this.cmdSelectPctOffset.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectPctOffset.Anchor")));
			this.cmdSelectPctOffset.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctOffset.BackgroundImage")));
			this.cmdSelectPctOffset.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectPctOffset.Dock")));
			this.cmdSelectPctOffset.Enabled = ((bool)(resources.GetObject("cmdSelectPctOffset.Enabled")));
			this.cmdSelectPctOffset.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectPctOffset.FlatStyle")));
			this.cmdSelectPctOffset.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectPctOffset.Font")));
			this.cmdSelectPctOffset.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPctOffset.Image")));
			this.cmdSelectPctOffset.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctOffset.ImageAlign")));
			this.cmdSelectPctOffset.ImageIndex = ((int)(resources.GetObject("cmdSelectPctOffset.ImageIndex")));
			this.cmdSelectPctOffset.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectPctOffset.ImeMode")));
			this.cmdSelectPctOffset.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectPctOffset.Location")));
			this.cmdSelectPctOffset.Name = "cmdSelectPctOffset";
			this.cmdSelectPctOffset.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectPctOffset.RightToLeft")));
			this.cmdSelectPctOffset.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectPctOffset.Size")));
			this.cmdSelectPctOffset.TabIndex = ((int)(resources.GetObject("cmdSelectPctOffset.TabIndex")));
			this.cmdSelectPctOffset.Text = resources.GetString("cmdSelectPctOffset.Text");
			this.cmdSelectPctOffset.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPctOffset.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectPctOffset, resources.GetString("cmdSelectPctOffset.ToolTip"));
			this.cmdSelectPctOffset.Visible = ((bool)(resources.GetObject("cmdSelectPctOffset.Visible")));
			this.cmdSelectPctOffset.Click += new System.EventHandler(this.cmdSelectPctOffset_Click);
			// 
			// lblPctOffset
			// 
			this.lblPctOffset.AccessibleDescription = resources.GetString("lblPctOffset.AccessibleDescription");
			this.lblPctOffset.AccessibleName = resources.GetString("lblPctOffset.AccessibleName");
			this.lblPctOffset.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPctOffset.Anchor")));
			this.lblPctOffset.AutoSize = ((bool)(resources.GetObject("lblPctOffset.AutoSize")));
			this.lblPctOffset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblPctOffset.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblPctOffset.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPctOffset.Dock")));
			this.lblPctOffset.Enabled = ((bool)(resources.GetObject("lblPctOffset.Enabled")));
			this.lblPctOffset.Font = ((System.Drawing.Font)(resources.GetObject("lblPctOffset.Font")));
			this.lblPctOffset.Image = ((System.Drawing.Image)(resources.GetObject("lblPctOffset.Image")));
			this.lblPctOffset.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPctOffset.ImageAlign")));
			this.lblPctOffset.ImageIndex = ((int)(resources.GetObject("lblPctOffset.ImageIndex")));
			this.lblPctOffset.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPctOffset.ImeMode")));
			this.lblPctOffset.Location = ((System.Drawing.Point)(resources.GetObject("lblPctOffset.Location")));
			this.lblPctOffset.Name = "lblPctOffset";
			this.lblPctOffset.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPctOffset.RightToLeft")));
			this.lblPctOffset.Size = ((System.Drawing.Size)(resources.GetObject("lblPctOffset.Size")));
			this.lblPctOffset.TabIndex = ((int)(resources.GetObject("lblPctOffset.TabIndex")));
			this.lblPctOffset.Text = resources.GetString("lblPctOffset.Text");
			this.lblPctOffset.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPctOffset.TextAlign")));
			this.oToolTip.SetToolTip(this.lblPctOffset, resources.GetString("lblPctOffset.ToolTip"));
			this.lblPctOffset.Visible = ((bool)(resources.GetObject("lblPctOffset.Visible")));
			this.lblPctOffset.DoubleClick += new System.EventHandler(this.lblPctOffset_DoubleClick);
			// 
			// lblCaption15
			// 
			this.lblCaption15.AccessibleDescription = resources.GetString("lblCaption15.AccessibleDescription");
			this.lblCaption15.AccessibleName = resources.GetString("lblCaption15.AccessibleName");
			this.lblCaption15.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption15.Anchor")));
			this.lblCaption15.AutoSize = ((bool)(resources.GetObject("lblCaption15.AutoSize")));
			this.lblCaption15.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption15.Dock")));
			this.lblCaption15.Enabled = ((bool)(resources.GetObject("lblCaption15.Enabled")));
			this.lblCaption15.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption15.Font")));
			this.lblCaption15.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption15.Image")));
			this.lblCaption15.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption15.ImageAlign")));
			this.lblCaption15.ImageIndex = ((int)(resources.GetObject("lblCaption15.ImageIndex")));
			this.lblCaption15.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption15.ImeMode")));
			this.lblCaption15.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption15.Location")));
			this.lblCaption15.Name = "lblCaption15";
			this.lblCaption15.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption15.RightToLeft")));
			this.lblCaption15.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption15.Size")));
			this.lblCaption15.TabIndex = ((int)(resources.GetObject("lblCaption15.TabIndex")));
			this.lblCaption15.Text = resources.GetString("lblCaption15.Text");
			this.lblCaption15.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption15.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption15, resources.GetString("lblCaption15.ToolTip"));
			this.lblCaption15.Visible = ((bool)(resources.GetObject("lblCaption15.Visible")));
		}
	}
}
