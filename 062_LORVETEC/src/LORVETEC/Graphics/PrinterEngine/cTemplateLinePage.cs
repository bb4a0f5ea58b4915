/*
 * Lets the user edit the colour, width and dash style of a referenced line item. The constructor
 * fills the width and style lists, and Initialize then copies the item's values into the controls.
 * IsDirty compares the controls with the item, and UpdateData writes them back. The width list
 * index is always width minus one. The style list order must match the two switch statements that
 * map between list indexes and DashStyle values.
 */
using System;

namespace LORVETEC.Graphics.PrinterEngine
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using LORVETEC.Data;
	using LORVETEC.Graphics.GeomEngine;

	#region class : cTemplateLinePage

	internal class cTemplateLinePage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		#region (Designer code)

		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.PictureBox pctForeColor;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.ComboBox lstForeWidths;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.ComboBox lstPenStyles;
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing) 
		{
			if (disposing && components != null) 
				components.Dispose();

			base.Dispose (disposing);
		}

		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (cTemplateLinePage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pctForeColor = new System.Windows.Forms.PictureBox();
			this.lstForeWidths = new System.Windows.Forms.ComboBox();
			this.lstPenStyles = new System.Windows.Forms.ComboBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pctForeColor
			// 
			this.pctForeColor.AccessibleDescription = resources.GetString ("pctForeColor.AccessibleDescription");
			this.pctForeColor.AccessibleName = resources.GetString ("pctForeColor.AccessibleName");
			this.pctForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject ("pctForeColor.Anchor")));
			this.pctForeColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject ("pctForeColor.BackgroundImage")));
			this.pctForeColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pctForeColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctForeColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject ("pctForeColor.Dock")));
			this.pctForeColor.Enabled = ((bool)(resources.GetObject ("pctForeColor.Enabled")));
			this.pctForeColor.Font = ((System.Drawing.Font)(resources.GetObject ("pctForeColor.Font")));
			this.pctForeColor.Image = ((System.Drawing.Image)(resources.GetObject ("pctForeColor.Image")));
			this.pctForeColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("pctForeColor.ImeMode")));
			this.pctForeColor.Location = ((System.Drawing.Point)(resources.GetObject ("pctForeColor.Location")));
			this.pctForeColor.Name = "pctForeColor";
			this.pctForeColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("pctForeColor.RightToLeft")));
			this.pctForeColor.Size = ((System.Drawing.Size)(resources.GetObject ("pctForeColor.Size")));
			this.pctForeColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject ("pctForeColor.SizeMode")));
			this.pctForeColor.TabIndex = ((int)(resources.GetObject ("pctForeColor.TabIndex")));
			this.pctForeColor.TabStop = false;
			this.pctForeColor.Text = resources.GetString ("pctForeColor.Text");
			this.oToolTip.SetToolTip(this.pctForeColor, resources.GetString ("pctForeColor.ToolTip"));
			this.pctForeColor.Visible = ((bool)(resources.GetObject ("pctForeColor.Visible")));
			this.pctForeColor.Click += new System.EventHandler(this.pctForeColor_Click);
			// 
			// lstForeWidths
			// 
			this.lstForeWidths.AccessibleDescription = resources.GetString ("lstForeWidths.AccessibleDescription");
			this.lstForeWidths.AccessibleName = resources.GetString ("lstForeWidths.AccessibleName");
			this.lstForeWidths.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject ("lstForeWidths.Anchor")));
			this.lstForeWidths.BackgroundImage = ((System.Drawing.Image)(resources.GetObject ("lstForeWidths.BackgroundImage")));
			this.lstForeWidths.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject ("lstForeWidths.Dock")));
			this.lstForeWidths.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstForeWidths.Enabled = ((bool)(resources.GetObject ("lstForeWidths.Enabled")));
			this.lstForeWidths.Font = ((System.Drawing.Font)(resources.GetObject ("lstForeWidths.Font")));
			this.lstForeWidths.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("lstForeWidths.ImeMode")));
			this.lstForeWidths.IntegralHeight = ((bool)(resources.GetObject ("lstForeWidths.IntegralHeight")));
			this.lstForeWidths.ItemHeight = ((int)(resources.GetObject ("lstForeWidths.ItemHeight")));
			this.lstForeWidths.Location = ((System.Drawing.Point)(resources.GetObject ("lstForeWidths.Location")));
			this.lstForeWidths.MaxDropDownItems = ((int)(resources.GetObject ("lstForeWidths.MaxDropDownItems")));
			this.lstForeWidths.MaxLength = ((int)(resources.GetObject ("lstForeWidths.MaxLength")));
			this.lstForeWidths.Name = "lstForeWidths";
			this.lstForeWidths.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("lstForeWidths.RightToLeft")));
			this.lstForeWidths.Size = ((System.Drawing.Size)(resources.GetObject ("lstForeWidths.Size")));
			this.lstForeWidths.TabIndex = ((int)(resources.GetObject ("lstForeWidths.TabIndex")));
			this.lstForeWidths.Text = resources.GetString ("lstForeWidths.Text");
			this.oToolTip.SetToolTip(this.lstForeWidths, resources.GetString ("lstForeWidths.ToolTip"));
			this.lstForeWidths.Visible = ((bool)(resources.GetObject ("lstForeWidths.Visible")));
			// 
			// lstPenStyles
			// 
			this.lstPenStyles.AccessibleDescription = resources.GetString ("lstPenStyles.AccessibleDescription");
			this.lstPenStyles.AccessibleName = resources.GetString ("lstPenStyles.AccessibleName");
			this.lstPenStyles.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject ("lstPenStyles.Anchor")));
			this.lstPenStyles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject ("lstPenStyles.BackgroundImage")));
			this.lstPenStyles.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject ("lstPenStyles.Dock")));
			this.lstPenStyles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstPenStyles.Enabled = ((bool)(resources.GetObject ("lstPenStyles.Enabled")));
			this.lstPenStyles.Font = ((System.Drawing.Font)(resources.GetObject ("lstPenStyles.Font")));
			this.lstPenStyles.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("lstPenStyles.ImeMode")));
			this.lstPenStyles.IntegralHeight = ((bool)(resources.GetObject ("lstPenStyles.IntegralHeight")));
			this.lstPenStyles.ItemHeight = ((int)(resources.GetObject ("lstPenStyles.ItemHeight")));
			this.lstPenStyles.Location = ((System.Drawing.Point)(resources.GetObject ("lstPenStyles.Location")));
			this.lstPenStyles.MaxDropDownItems = ((int)(resources.GetObject ("lstPenStyles.MaxDropDownItems")));
			this.lstPenStyles.MaxLength = ((int)(resources.GetObject ("lstPenStyles.MaxLength")));
			this.lstPenStyles.Name = "lstPenStyles";
			this.lstPenStyles.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("lstPenStyles.RightToLeft")));
			this.lstPenStyles.Size = ((System.Drawing.Size)(resources.GetObject ("lstPenStyles.Size")));
			this.lstPenStyles.TabIndex = ((int)(resources.GetObject ("lstPenStyles.TabIndex")));
			this.lstPenStyles.Text = resources.GetString ("lstPenStyles.Text");
			this.oToolTip.SetToolTip(this.lstPenStyles, resources.GetString ("lstPenStyles.ToolTip"));
			this.lstPenStyles.Visible = ((bool)(resources.GetObject ("lstPenStyles.Visible")));
			// 
			// lblCaption0
			// 
			this.lblCaption0.AccessibleDescription = resources.GetString ("lblCaption0.AccessibleDescription");
			this.lblCaption0.AccessibleName = resources.GetString ("lblCaption0.AccessibleName");
			this.lblCaption0. Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject ("lblCaption0.Anchor")));
			this.lblCaption0.AutoSize = ((bool)(resources.GetObject ("lblCaption0.AutoSize")));
			this.lblCaption0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject ("lblCaption0.Dock")));
			this.lblCaption0.Enabled = ((bool)(resources.GetObject ("lblCaption0.Enabled")));
			this.lblCaption0.Font = ((System.Drawing.Font)(resources.GetObject ("lblCaption0.Font")));
			this.lblCaption0.Image = ((System.Drawing.Image)(resources.GetObject ("lblCaption0.Image")));
			this.lblCaption0.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject ("lblCaption0.ImageAlign")));
			this.lblCaption0.ImageIndex = ((int)(resources.GetObject ("lblCaption0.ImageIndex")));
			this.lblCaption0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("lblCaption0.ImeMode")));
			this.lblCaption0.Location = ((System.Drawing.Point)(resources.GetObject ("lblCaption0.Location")));
			this.lblCaption0.Name = "lblCaption0";
			this.lblCaption0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("lblCaption0.RightToLeft")));
			this.lblCaption0.Size = ((System.Drawing.Size)(resources.GetObject ("lblCaption0.Size")));
			this.lblCaption0.TabIndex = ((int)(resources.GetObject ("lblCaption0.TabIndex")));
			this.lblCaption0.Text = resources.GetString ("lblCaption0.Text");
			this.lblCaption0.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject ("lblCaption0.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption0, resources.GetString ("lblCaption0.ToolTip"));
			this.lblCaption0.Visible = ((bool)(resources.GetObject ("lblCaption0.Visible")));
			// 
			// lblCaption1
			// 
			this.lblCaption1.AccessibleDescription = resources.GetString ("lblCaption1.AccessibleDescription");
			this.lblCaption1.AccessibleName = resources.GetString ("lblCaption1.AccessibleName");
			this.lblCaption1. Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject ("lblCaption1.Anchor")));
			this.lblCaption1.AutoSize = ((bool)(resources.GetObject ("lblCaption1.AutoSize")));
			this.lblCaption1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject ("lblCaption1.Dock")));
			this.lblCaption1.Enabled = ((bool)(resources.GetObject ("lblCaption1.Enabled")));
			this.lblCaption1.Font = ((System.Drawing.Font)(resources.GetObject ("lblCaption1.Font")));
			this.lblCaption1.Image = ((System.Drawing.Image)(resources.GetObject ("lblCaption1.Image")));
			this.lblCaption1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject ("lblCaption1.ImageAlign")));
			this.lblCaption1.ImageIndex = ((int)(resources.GetObject ("lblCaption1.ImageIndex")));
			this.lblCaption1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("lblCaption1.ImeMode")));
			this.lblCaption1.Location = ((System.Drawing.Point)(resources.GetObject ("lblCaption1.Location")));
			this.lblCaption1.Name = "lblCaption1";
			this.lblCaption1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("lblCaption1.RightToLeft")));
			this.lblCaption1.Size = ((System.Drawing.Size)(resources.GetObject ("lblCaption1.Size")));
			this.lblCaption1.TabIndex = ((int)(resources.GetObject ("lblCaption1.TabIndex")));
			this.lblCaption1.Text = resources.GetString ("lblCaption1.Text");
			this.lblCaption1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject ("lblCaption1.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption1, resources.GetString ("lblCaption1.ToolTip"));
			this.lblCaption1.Visible = ((bool)(resources.GetObject ("lblCaption1.Visible")));
			// 
			// lblCaption2
			// 
			this.lblCaption2.AccessibleDescription = resources.GetString ("lblCaption2.AccessibleDescription");
			this.lblCaption2.AccessibleName = resources.GetString ("lblCaption2.AccessibleName");
			this.lblCaption2. Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject ("lblCaption2.Anchor")));
			this.lblCaption2.AutoSize = ((bool)(resources.GetObject ("lblCaption2.AutoSize")));
			this.lblCaption2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject ("lblCaption2.Dock")));
			this.lblCaption2.Enabled = ((bool)(resources.GetObject ("lblCaption2.Enabled")));
			this.lblCaption2.Font = ((System.Drawing.Font)(resources.GetObject ("lblCaption2.Font")));
			this.lblCaption2.Image = ((System.Drawing.Image)(resources.GetObject ("lblCaption2.Image")));
			this.lblCaption2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject ("lblCaption2.ImageAlign")));
			this.lblCaption2.ImageIndex = ((int)(resources.GetObject ("lblCaption2.ImageIndex")));
			this.lblCaption2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("lblCaption2.ImeMode")));
			this.lblCaption2.Location = ((System.Drawing.Point)(resources.GetObject ("lblCaption2.Location")));
			this.lblCaption2.Name = "lblCaption2";
			this.lblCaption2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("lblCaption2.RightToLeft")));
			this.lblCaption2.Size = ((System.Drawing.Size)(resources.GetObject ("lblCaption2.Size")));
			this.lblCaption2.TabIndex = ((int)(resources.GetObject ("lblCaption2.TabIndex")));
			this.lblCaption2.Text = resources.GetString ("lblCaption2.Text");
			this.lblCaption2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject ("lblCaption2.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption2, resources.GetString ("lblCaption2.ToolTip"));
			this.lblCaption2.Visible = ((bool)(resources.GetObject ("lblCaption2.Visible")));
			// 
			// $this
			// 
			this.AccessibleDescription = resources.GetString ("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString ("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject ("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject ("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject ("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject ("$this.BackgroundImage")));
			this.Controls.Add(this.lstPenStyles);
			this.Controls.Add(this.lblCaption2);
			this.Controls.Add(this.lstForeWidths);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.pctForeColor);
			this.Controls.Add(this.lblCaption0);

			this.Enabled = ((bool)(resources.GetObject ("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject ("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject ("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject ("$this.Location")));
			this.Name = "cTemplateLinePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject ("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject ("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString ("$this.ToolTip"));
			this.ResumeLayout(false);
		}
		#endregion

		private void pctForeColor_Click(object sender, System.EventArgs e)
		{
			// The dialog opens on the swatch's current colour, so confirming without a change
			// keeps it.
			ColorDialog oColorDialog = new ColorDialog();
			oColorDialog.FullOpen = true;
			oColorDialog.Color = pctForeColor.BackColor;
			if (oColorDialog.ShowDialog() != DialogResult.OK)
				return;				// abgebrochen --> raus!
			pctForeColor.BackColor = oColorDialog.Color;
		}

		#region IPropertyPage members

		public override string GetTitle()
		{
			return(ResourceHelper.GetString("Application.PromptSymbology"));
		}

		public override bool IsDirty()
		{
			// The swatch holds an ARGB colour converted from the item's stored RGB value, so both
			// sides are compared in converted form.
			if	(pctForeColor.BackColor != ClassHelper.RgbToArgb(m_oRefObject.ForeColor))				return(true);
			// List index 2 stands for width 3.
			if	(lstForeWidths.SelectedIndex != m_oRefObject.BorderWidth-1)					return(true);
			if	(this.GetDashStyle() != m_oRefObject.DashStyle)									return(true);
			return(false);
		}

		/// <summary>
		/// A width at or above the item count selects the last entry. With 12 items, width 15 gives
		/// index 11 (width 12).
		/// </summary>
		public override void Initialize()
		{
			if	(m_oRefObject == null)															return;
			
			// colors
			pctForeColor.BackColor = ClassHelper.RgbToArgb(m_oRefObject.ForeColor);

			// forewidth
			lstForeWidths.SelectedIndex = (m_oRefObject.BorderWidth < lstForeWidths.Items.Count) ? m_oRefObject.BorderWidth-1 : lstForeWidths.Items.Count-1;
			// Dash styles outside these five leave the current selection unchanged.
			switch	(m_oRefObject.DashStyle)
			{
				case	DashStyle.Solid:		lstPenStyles.SelectedIndex = 0;		break;
				case	DashStyle.Dash:			lstPenStyles.SelectedIndex = 1;		break;
				case	DashStyle.Dot:			lstPenStyles.SelectedIndex = 2;		break;
				case	DashStyle.DashDot:		lstPenStyles.SelectedIndex = 3;		break;
				case	DashStyle.DashDotDot:	lstPenStyles.SelectedIndex = 4;		break;
			}
		}

		public override void UpdateData()
		{
			if	(m_oRefObject == null)			return;
			
			m_oRefObject.ForeColor = ClassHelper.ToRGB(pctForeColor.BackColor);
			// Index 0 stores width 1.
			m_oRefObject.BorderWidth = lstForeWidths.SelectedIndex + 1;
			m_oRefObject.DashStyle = this.GetDashStyle();
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Compares references, so the page handles only the exact object it was built for.
			return((object)m_oRefObject == oRefObject);
		}

		#endregion
		
		#region support function

		protected cItemLine m_oRefObject;
		
		public cTemplateLinePage(cItemLine oRefObject)
		{
			// Runs before the GetString calls below that fill the style list.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");
			InitializeComponent();

			m_oRefObject = oRefObject;

			// Adds twelve entries, widths 1 to 12.
			for	(int ixOpt = 1; ixOpt < 13; ixOpt++)											lstForeWidths.Items.Add(ixOpt.ToString());
			lstForeWidths.SelectedIndex = 0;
			
			// Item order sets the index mapping used by Initialize and GetDashStyle.
			lstPenStyles.Items.Add(ResourceHelper.GetString("TemplateLine.StyleNormal"));	//DashStyle.Solid: 
			lstPenStyles.Items.Add(ResourceHelper.GetString("TemplateLine.StyleDash"));		//DashStyle.Dash:
			lstPenStyles.Items.Add(ResourceHelper.GetString("TemplateLine.StyleDot"));		//DashStyle.Dot:
			lstPenStyles.Items.Add(ResourceHelper.GetString("TemplateLine.StyleDashDot"));	//DashStyle.DashDot:
			lstPenStyles.Items.Add(ResourceHelper.GetString("TemplateLine.StyleDashDotDot"));	//DashStyle.DashDotDot:
			lstPenStyles.SelectedIndex = 0;
		}

		private System.Drawing.Drawing2D.DashStyle GetDashStyle()
		{
			// Any other index, including -1 when nothing is selected, falls back to Solid.
			switch	(lstPenStyles.SelectedIndex)
			{
				case	0:		return(DashStyle.Solid);
				case	1:		return(DashStyle.Dash);
				case	2:		return(DashStyle.Dot);
				case	3:		return(DashStyle.DashDot);
				case	4:		return(DashStyle.DashDotDot);
			}
			return(DashStyle.Solid);
		}
		#endregion
	}

	#endregion
}
