/*
 * A property page that edits a rectangle item's border color, border width, fill color and whether
 * the fill is shown. Initialize copies the referenced item's values into the controls, IsDirty
 * compares the controls against the item, and UpdateData writes the controls back to it. Each
 * picture box's BackColor serves as the stored color choice, changed through a color dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.PrinterEngine
{
	internal class cTemplateRectanglePage : IPropertyPage
	{
		private ToolTip oToolTip;
		private PictureBox pctForeColor;
		private Label lblCaption1;
		private PictureBox pctBackColor;
		private ComboBox lstForeWidths;
		private Label lblCaption0;
		private CheckBox chkShowBack;
		private System.ComponentModel.IContainer components;        
         
		//con referencia al objeto
		protected cItemRectangle m_oRefObject=null;
		//constructores
		public cTemplateRectanglePage(cItemRectangle oRefObject) 
		{
			//
			// Required for Windows Form Designer support
			//
            Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");
			InitializeComponent();

			m_oRefObject = oRefObject;			

			// The list holds widths "1" to "12", so list index i stands for width i+1. Index 0
			// (width 1) is selected until Initialize runs.
			for (int i = 1;i< 13;i++)
			    lstForeWidths.Items.Add(i.ToString());    
			lstForeWidths.SelectedIndex =0;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cTemplateRectanglePage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pctForeColor = new System.Windows.Forms.PictureBox();
			this.pctBackColor = new System.Windows.Forms.PictureBox();
			this.lstForeWidths = new System.Windows.Forms.ComboBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.chkShowBack = new System.Windows.Forms.CheckBox();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pctForeColor
			// 
			this.pctForeColor.AccessibleDescription = ((string)(resources.GetObject("pctForeColor.AccessibleDescription")));
			this.pctForeColor.AccessibleName = ((string)(resources.GetObject("pctForeColor.AccessibleName")));
			this.pctForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctForeColor.Anchor")));
			this.pctForeColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctForeColor.BackgroundImage")));
			this.pctForeColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctForeColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctForeColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctForeColor.Dock")));
			this.pctForeColor.Enabled = ((bool)(resources.GetObject("pctForeColor.Enabled")));
			this.pctForeColor.Font = ((System.Drawing.Font)(resources.GetObject("pctForeColor.Font")));
			this.pctForeColor.Image = ((System.Drawing.Image)(resources.GetObject("pctForeColor.Image")));
			this.pctForeColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctForeColor.ImeMode")));
			this.pctForeColor.Location = ((System.Drawing.Point)(resources.GetObject("pctForeColor.Location")));
			this.pctForeColor.Name = "pctForeColor";
			this.pctForeColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctForeColor.RightToLeft")));
			this.pctForeColor.Size = ((System.Drawing.Size)(resources.GetObject("pctForeColor.Size")));
			this.pctForeColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctForeColor.SizeMode")));
			this.pctForeColor.TabIndex = ((int)(resources.GetObject("pctForeColor.TabIndex")));
			this.pctForeColor.TabStop = false;
			this.pctForeColor.Text = resources.GetString("pctForeColor.Text");
			this.oToolTip.SetToolTip(this.pctForeColor, resources.GetString("pctForeColor.ToolTip"));
			this.pctForeColor.Visible = ((bool)(resources.GetObject("pctForeColor.Visible")));
			this.pctForeColor.Click += new System.EventHandler(this.pctForeColor_Click);
			// 
			// pctBackColor
			// 
			this.pctBackColor.AccessibleDescription = ((string)(resources.GetObject("pctBackColor.AccessibleDescription")));
			this.pctBackColor.AccessibleName = ((string)(resources.GetObject("pctBackColor.AccessibleName")));
			this.pctBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctBackColor.Anchor")));
			this.pctBackColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctBackColor.BackgroundImage")));
			this.pctBackColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctBackColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctBackColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctBackColor.Dock")));
			this.pctBackColor.Enabled = ((bool)(resources.GetObject("pctBackColor.Enabled")));
			this.pctBackColor.Font = ((System.Drawing.Font)(resources.GetObject("pctBackColor.Font")));
			this.pctBackColor.Image = ((System.Drawing.Image)(resources.GetObject("pctBackColor.Image")));
			this.pctBackColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctBackColor.ImeMode")));
			this.pctBackColor.Location = ((System.Drawing.Point)(resources.GetObject("pctBackColor.Location")));
			this.pctBackColor.Name = "pctBackColor";
			this.pctBackColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctBackColor.RightToLeft")));
			this.pctBackColor.Size = ((System.Drawing.Size)(resources.GetObject("pctBackColor.Size")));
			this.pctBackColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctBackColor.SizeMode")));
			this.pctBackColor.TabIndex = ((int)(resources.GetObject("pctBackColor.TabIndex")));
			this.pctBackColor.TabStop = false;
			this.pctBackColor.Text = resources.GetString("pctBackColor.Text");
			this.oToolTip.SetToolTip(this.pctBackColor, resources.GetString("pctBackColor.ToolTip"));
			this.pctBackColor.Visible = ((bool)(resources.GetObject("pctBackColor.Visible")));
			this.pctBackColor.Click += new System.EventHandler(this.pctBackColor_Click);
			// 
			// lstForeWidths
			// 
			this.lstForeWidths.AccessibleDescription = ((string)(resources.GetObject("lstForeWidths.AccessibleDescription")));
			this.lstForeWidths.AccessibleName = ((string)(resources.GetObject("lstForeWidths.AccessibleName")));
			this.lstForeWidths.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstForeWidths.Anchor")));
			this.lstForeWidths.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstForeWidths.BackgroundImage")));
			this.lstForeWidths.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstForeWidths.Dock")));
			this.lstForeWidths.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstForeWidths.Enabled = ((bool)(resources.GetObject("lstForeWidths.Enabled")));
			this.lstForeWidths.Font = ((System.Drawing.Font)(resources.GetObject("lstForeWidths.Font")));
			this.lstForeWidths.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstForeWidths.ImeMode")));
			this.lstForeWidths.IntegralHeight = ((bool)(resources.GetObject("lstForeWidths.IntegralHeight")));
			this.lstForeWidths.ItemHeight = ((int)(resources.GetObject("lstForeWidths.ItemHeight")));
			this.lstForeWidths.Location = ((System.Drawing.Point)(resources.GetObject("lstForeWidths.Location")));
			this.lstForeWidths.MaxDropDownItems = ((int)(resources.GetObject("lstForeWidths.MaxDropDownItems")));
			this.lstForeWidths.MaxLength = ((int)(resources.GetObject("lstForeWidths.MaxLength")));
			this.lstForeWidths.Name = "lstForeWidths";
			this.lstForeWidths.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstForeWidths.RightToLeft")));
			this.lstForeWidths.Size = ((System.Drawing.Size)(resources.GetObject("lstForeWidths.Size")));
			this.lstForeWidths.TabIndex = ((int)(resources.GetObject("lstForeWidths.TabIndex")));
			this.lstForeWidths.Text = resources.GetString("lstForeWidths.Text");
			this.oToolTip.SetToolTip(this.lstForeWidths, resources.GetString("lstForeWidths.ToolTip"));
			this.lstForeWidths.Visible = ((bool)(resources.GetObject("lstForeWidths.Visible")));
			// 
			// lblCaption0
			// 
			this.lblCaption0.AccessibleDescription = ((string)(resources.GetObject("lblCaption0.AccessibleDescription")));
			this.lblCaption0.AccessibleName = ((string)(resources.GetObject("lblCaption0.AccessibleName")));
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
			// chkShowBack
			// 
			this.chkShowBack.AccessibleDescription = ((string)(resources.GetObject("chkShowBack.AccessibleDescription")));
			this.chkShowBack.AccessibleName = ((string)(resources.GetObject("chkShowBack.AccessibleName")));
			this.chkShowBack.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkShowBack.Anchor")));
			this.chkShowBack.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkShowBack.Appearance")));
			this.chkShowBack.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkShowBack.BackgroundImage")));
			this.chkShowBack.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShowBack.CheckAlign")));
			this.chkShowBack.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkShowBack.Dock")));
			this.chkShowBack.Enabled = ((bool)(resources.GetObject("chkShowBack.Enabled")));
			this.chkShowBack.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkShowBack.FlatStyle")));
			this.chkShowBack.Font = ((System.Drawing.Font)(resources.GetObject("chkShowBack.Font")));
			this.chkShowBack.Image = ((System.Drawing.Image)(resources.GetObject("chkShowBack.Image")));
			this.chkShowBack.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShowBack.ImageAlign")));
			this.chkShowBack.ImageIndex = ((int)(resources.GetObject("chkShowBack.ImageIndex")));
			this.chkShowBack.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkShowBack.ImeMode")));
			this.chkShowBack.Location = ((System.Drawing.Point)(resources.GetObject("chkShowBack.Location")));
			this.chkShowBack.Name = "chkShowBack";
			this.chkShowBack.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkShowBack.RightToLeft")));
			this.chkShowBack.Size = ((System.Drawing.Size)(resources.GetObject("chkShowBack.Size")));
			this.chkShowBack.TabIndex = ((int)(resources.GetObject("chkShowBack.TabIndex")));
			this.chkShowBack.Text = resources.GetString("chkShowBack.Text");
			this.chkShowBack.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShowBack.TextAlign")));
			this.oToolTip.SetToolTip(this.chkShowBack, resources.GetString("chkShowBack.ToolTip"));
			this.chkShowBack.Visible = ((bool)(resources.GetObject("chkShowBack.Visible")));
			this.chkShowBack.CheckedChanged += new System.EventHandler(this.chkShowBack_CheckedChanged);
			// 
			// lblCaption1
			// 
			this.lblCaption1.AccessibleDescription = ((string)(resources.GetObject("lblCaption1.AccessibleDescription")));
			this.lblCaption1.AccessibleName = ((string)(resources.GetObject("lblCaption1.AccessibleName")));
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
			// cTemplateRectanglePage
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.lstForeWidths);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.pctBackColor);
			this.Controls.Add(this.pctForeColor);
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.chkShowBack);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cTemplateRectanglePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);
		}
		#endregion

		private void chkShowBack_CheckedChanged(object sender, System.EventArgs e)
		{
			// The fill color swatch is shown only while the fill is enabled. A checked box means
			// the item is not Transparent.
			pctBackColor.Visible = chkShowBack.Checked;
		}

		private void pctForeColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog oDlg = new ColorDialog();
			oDlg.FullOpen = true;
			// The dialog opens on the swatch's current color. On cancel the swatch keeps its
			// color.
			oDlg.Color = pctForeColor.BackColor ;
			if (oDlg.ShowDialog() != DialogResult.OK)
				return;
			pctForeColor.BackColor = oDlg.Color;
		}

		private void pctBackColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog oDlg = new ColorDialog();
			oDlg.FullOpen = true;
			oDlg.Color = pctBackColor.BackColor ;
			if (oDlg.ShowDialog() != DialogResult.OK)
				return;
			pctBackColor.BackColor = oDlg.Color;
		}
		//***************************************************************************
		//Method  : GetTitle
		//Purpose : Gets the Item's Property Page Title
		//***************************************************************************
		public override string GetTitle()
		{
			return Data.ResourceHelper.GetString("Application.PromptSymbology");
		}

		public override bool IsDirty()
		{
			// Colors are compared after RgbToArgb, the same conversion Initialize uses. Width is
			// compared as list index against BorderWidth-1.
			bool bReturn =
				chkShowBack.Checked != (!m_oRefObject.Transparent) || 
				pctBackColor.BackColor != ClassHelper.RgbToArgb(m_oRefObject.BackColor) ||
				pctForeColor.BackColor != ClassHelper.RgbToArgb(m_oRefObject.ForeColor) || 
				!(lstForeWidths.SelectedIndex==(m_oRefObject.BorderWidth -1));				

			return bReturn;
		}

		public override void Initialize()
		{
			if (m_oRefObject==null)
				return;

			chkShowBack.Checked = !m_oRefObject.Transparent;
			pctBackColor.BackColor = ClassHelper.RgbToArgb(m_oRefObject.BackColor);
			pctForeColor.BackColor = ClassHelper.RgbToArgb(m_oRefObject.ForeColor);
			// Widths of 12 or more select the last index. For example, BorderWidth 20 gives index
			// 11, which is width 12.
			lstForeWidths.SelectedIndex = m_oRefObject.BorderWidth>=lstForeWidths.Items.Count? lstForeWidths.Items.Count-1: m_oRefObject.BorderWidth-1;
		}

		public override void UpdateData()
		{
			if (m_oRefObject==null)
				return;

			m_oRefObject.Transparent = !chkShowBack.Checked;
			m_oRefObject.BackColor = ClassHelper.ToRGB(pctBackColor.BackColor);;
			m_oRefObject.ForeColor = ClassHelper.ToRGB(pctForeColor.BackColor);;
			// Index 0 stores width 1.
			m_oRefObject.BorderWidth = lstForeWidths.SelectedIndex+1;            
		}

		public override void CancelData()
		{
			
		}

		public override bool HandleObject(object oRefObject)
		{
			// Matches by reference, so only the exact object given to the constructor is handled.
			return (m_oRefObject == oRefObject);
		}
	}
}
