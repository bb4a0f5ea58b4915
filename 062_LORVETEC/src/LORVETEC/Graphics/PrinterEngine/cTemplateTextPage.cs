/*
 * A property page for one cItemText that edits its source text, font, color, alignment and
 * editable flag. Initialize copies the object's values into the controls, IsDirty compares the
 * controls against the object, and UpdateData writes the controls back. The font is picked through
 * a FontDialog that opens from the read-only font field. While the reference object is null,
 * Initialize and UpdateData do nothing and IsDirty reports false. Until Initialize runs, the
 * controls hold designer defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
	internal class cTemplateTextPage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label lblTextField;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.TextBox txtFontStyle;
		private System.Windows.Forms.TextBox txtSourceText;
		private System.Windows.Forms.Label lblCaption1;
		private System.Drawing.cJustificationUI oJustificationUI;
		private System.Windows.Forms.CheckBox chkEditable;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The edited object, set only in the constructor and compared by reference in
		/// HandleObject.
		/// </summary>
		protected cItemText m_oRefObject = null;

		public cTemplateTextPage(cItemText oRefObject)
		{
			// Runs before InitializeComponent so that the later ResourceHelper.GetString calls for
			// the title and the font description can use it.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.m_oRefObject = oRefObject;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The container owns oToolTip, so disposing it also releases the tooltip.
				if(components != null) components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cTemplateTextPage));
			this.txtFontStyle = new System.Windows.Forms.TextBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtSourceText = new System.Windows.Forms.TextBox();
			this.chkEditable = new System.Windows.Forms.CheckBox();
			this.lblTextField = new System.Windows.Forms.Label();
			this.oJustificationUI = new System.Drawing.cJustificationUI();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtFontStyle
			// 
			this.txtFontStyle.AccessibleDescription = ((string)(resources.GetObject("txtFontStyle.AccessibleDescription")));
			this.txtFontStyle.AccessibleName = ((string)(resources.GetObject("txtFontStyle.AccessibleName")));
			this.txtFontStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFontStyle.Anchor")));
			this.txtFontStyle.AutoSize = ((bool)(resources.GetObject("txtFontStyle.AutoSize")));
			this.txtFontStyle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFontStyle.BackgroundImage")));
			this.txtFontStyle.Cursor = System.Windows.Forms.Cursors.Hand;
			this.txtFontStyle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFontStyle.Dock")));
			this.txtFontStyle.Enabled = ((bool)(resources.GetObject("txtFontStyle.Enabled")));
			this.txtFontStyle.Font = ((System.Drawing.Font)(resources.GetObject("txtFontStyle.Font")));
			this.txtFontStyle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFontStyle.ImeMode")));
			this.txtFontStyle.Location = ((System.Drawing.Point)(resources.GetObject("txtFontStyle.Location")));
			this.txtFontStyle.MaxLength = ((int)(resources.GetObject("txtFontStyle.MaxLength")));
			this.txtFontStyle.Multiline = ((bool)(resources.GetObject("txtFontStyle.Multiline")));
			this.txtFontStyle.Name = "txtFontStyle";
			this.txtFontStyle.PasswordChar = ((char)(resources.GetObject("txtFontStyle.PasswordChar")));
			this.txtFontStyle.ReadOnly = true;
			this.txtFontStyle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFontStyle.RightToLeft")));
			this.txtFontStyle.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFontStyle.ScrollBars")));
			this.txtFontStyle.Size = ((System.Drawing.Size)(resources.GetObject("txtFontStyle.Size")));
			this.txtFontStyle.TabIndex = ((int)(resources.GetObject("txtFontStyle.TabIndex")));
			this.txtFontStyle.TabStop = false;
			this.txtFontStyle.Text = resources.GetString("txtFontStyle.Text");
			this.txtFontStyle.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFontStyle.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFontStyle, resources.GetString("txtFontStyle.ToolTip"));
			this.txtFontStyle.Visible = ((bool)(resources.GetObject("txtFontStyle.Visible")));
			this.txtFontStyle.WordWrap = ((bool)(resources.GetObject("txtFontStyle.WordWrap")));
			this.txtFontStyle.DoubleClick += new System.EventHandler(this.txtFontStyle_DoubleClick);
			this.txtFontStyle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtFontStyle_MouseUp);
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
			// txtSourceText
			// 
			this.txtSourceText.AcceptsReturn = true;
			this.txtSourceText.AcceptsTab = true;
			this.txtSourceText.AccessibleDescription = ((string)(resources.GetObject("txtSourceText.AccessibleDescription")));
			this.txtSourceText.AccessibleName = ((string)(resources.GetObject("txtSourceText.AccessibleName")));
			this.txtSourceText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtSourceText.Anchor")));
			this.txtSourceText.AutoSize = ((bool)(resources.GetObject("txtSourceText.AutoSize")));
			this.txtSourceText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtSourceText.BackgroundImage")));
			this.txtSourceText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtSourceText.Dock")));
			this.txtSourceText.Enabled = ((bool)(resources.GetObject("txtSourceText.Enabled")));
			this.txtSourceText.Font = ((System.Drawing.Font)(resources.GetObject("txtSourceText.Font")));
			this.txtSourceText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtSourceText.ImeMode")));
			this.txtSourceText.Location = ((System.Drawing.Point)(resources.GetObject("txtSourceText.Location")));
			this.txtSourceText.MaxLength = ((int)(resources.GetObject("txtSourceText.MaxLength")));
			this.txtSourceText.Multiline = ((bool)(resources.GetObject("txtSourceText.Multiline")));
			this.txtSourceText.Name = "txtSourceText";
			this.txtSourceText.PasswordChar = ((char)(resources.GetObject("txtSourceText.PasswordChar")));
			this.txtSourceText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtSourceText.RightToLeft")));
			this.txtSourceText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtSourceText.ScrollBars")));
			this.txtSourceText.Size = ((System.Drawing.Size)(resources.GetObject("txtSourceText.Size")));
			this.txtSourceText.TabIndex = ((int)(resources.GetObject("txtSourceText.TabIndex")));
			this.txtSourceText.Text = resources.GetString("txtSourceText.Text");
			this.txtSourceText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtSourceText.TextAlign")));
			this.oToolTip.SetToolTip(this.txtSourceText, resources.GetString("txtSourceText.ToolTip"));
			this.txtSourceText.Visible = ((bool)(resources.GetObject("txtSourceText.Visible")));
			this.txtSourceText.WordWrap = ((bool)(resources.GetObject("txtSourceText.WordWrap")));
			// 
			// chkEditable
			// 
			this.chkEditable.AccessibleDescription = ((string)(resources.GetObject("chkEditable.AccessibleDescription")));
			this.chkEditable.AccessibleName = ((string)(resources.GetObject("chkEditable.AccessibleName")));
			this.chkEditable.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkEditable.Anchor")));
			this.chkEditable.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkEditable.Appearance")));
			this.chkEditable.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkEditable.BackgroundImage")));
			this.chkEditable.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEditable.CheckAlign")));
			this.chkEditable.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkEditable.Dock")));
			this.chkEditable.Enabled = ((bool)(resources.GetObject("chkEditable.Enabled")));
			this.chkEditable.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkEditable.FlatStyle")));
			this.chkEditable.Font = ((System.Drawing.Font)(resources.GetObject("chkEditable.Font")));
			this.chkEditable.Image = ((System.Drawing.Image)(resources.GetObject("chkEditable.Image")));
			this.chkEditable.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEditable.ImageAlign")));
			this.chkEditable.ImageIndex = ((int)(resources.GetObject("chkEditable.ImageIndex")));
			this.chkEditable.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkEditable.ImeMode")));
			this.chkEditable.Location = ((System.Drawing.Point)(resources.GetObject("chkEditable.Location")));
			this.chkEditable.Name = "chkEditable";
			this.chkEditable.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkEditable.RightToLeft")));
			this.chkEditable.Size = ((System.Drawing.Size)(resources.GetObject("chkEditable.Size")));
			this.chkEditable.TabIndex = ((int)(resources.GetObject("chkEditable.TabIndex")));
			this.chkEditable.Text = resources.GetString("chkEditable.Text");
			this.chkEditable.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEditable.TextAlign")));
			this.oToolTip.SetToolTip(this.chkEditable, resources.GetString("chkEditable.ToolTip"));
			this.chkEditable.Visible = ((bool)(resources.GetObject("chkEditable.Visible")));
			// 
			// lblTextField
			// 
			this.lblTextField.AccessibleDescription = ((string)(resources.GetObject("lblTextField.AccessibleDescription")));
			this.lblTextField.AccessibleName = ((string)(resources.GetObject("lblTextField.AccessibleName")));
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
			// oJustificationUI
			// 
			this.oJustificationUI.AccessibleDescription = ((string)(resources.GetObject("oJustificationUI.AccessibleDescription")));
			this.oJustificationUI.AccessibleName = ((string)(resources.GetObject("oJustificationUI.AccessibleName")));
			this.oJustificationUI.Alignment = LORVETEC.Graphics.GeomEngine.eAlignmentTypes.LeftBottom;
			this.oJustificationUI.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oJustificationUI.Anchor")));
			this.oJustificationUI.AutoScroll = ((bool)(resources.GetObject("oJustificationUI.AutoScroll")));
			this.oJustificationUI.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oJustificationUI.AutoScrollMargin")));
			this.oJustificationUI.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oJustificationUI.AutoScrollMinSize")));
			this.oJustificationUI.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oJustificationUI.BackgroundImage")));
			this.oJustificationUI.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oJustificationUI.Dock")));
			this.oJustificationUI.Enabled = ((bool)(resources.GetObject("oJustificationUI.Enabled")));
			this.oJustificationUI.Font = ((System.Drawing.Font)(resources.GetObject("oJustificationUI.Font")));
			this.oJustificationUI.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oJustificationUI.ImeMode")));
			this.oJustificationUI.Location = ((System.Drawing.Point)(resources.GetObject("oJustificationUI.Location")));
			this.oJustificationUI.Name = "oJustificationUI";
			this.oJustificationUI.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oJustificationUI.RightToLeft")));
			this.oJustificationUI.Size = ((System.Drawing.Size)(resources.GetObject("oJustificationUI.Size")));
			this.oJustificationUI.TabIndex = ((int)(resources.GetObject("oJustificationUI.TabIndex")));
			this.oToolTip.SetToolTip(this.oJustificationUI, resources.GetString("oJustificationUI.ToolTip"));
			this.oJustificationUI.Visible = ((bool)(resources.GetObject("oJustificationUI.Visible")));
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
			// cTemplateTextPage
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkEditable);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.oJustificationUI);
			this.Controls.Add(this.lblTextField);
			this.Controls.Add(this.txtFontStyle);
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.txtSourceText);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cTemplateTextPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Seeds a FontDialog with the field's current font and color, and on OK stores the choice
		/// in the field only. The object is unchanged until UpdateData runs. On OK or cancel, the
		/// field's selection is cleared and focus moves to the source text box.
		/// </summary>
		private void txtFontStyle_DoubleClick(object sender, System.EventArgs e)
		{
			// Show the font dialog.
			FontDialog oFontDlg = new FontDialog();
			oFontDlg.FontMustExist = true;
			// Lets the dialog return a color together with the font.
			oFontDlg.ShowColor = true;

			// Initialize the font properties.
			oFontDlg.Font = this.txtFontStyle.Font;
			oFontDlg.Color = this.txtFontStyle.ForeColor;

			// Show dialog to allow user to make selection.
			if(oFontDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Update the target with the new properties.
				txtFontStyle.Font = oFontDlg.Font;
				txtFontStyle.ForeColor = oFontDlg.Color;
				// This is display text only; the resource format receives the name, size in points
				// and style as arguments 0, 1 and 2.
				txtFontStyle.Text = string.Format(
					ResourceHelper.GetString("TemplateText.FormatFont"), oFontDlg.Font.Name, 
					oFontDlg.Font.SizeInPoints, oFontDlg.Font.Style);
			}

			// Remove text, if any, from the font style field.
			// This is required since mouse-up also gets message like double-click.
			txtFontStyle.SelectedText = string.Empty;

			// Send focus back to the source text box.
			txtSourceText.Focus();
		}

		private void txtFontStyle_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A single click opens the dialog too; passing null is harmless because the handler
			// never reads its event args.
			txtFontStyle_DoubleClick(sender, null);
		}

		// Returns the title for the property page.
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptSymbology");
		}

		// Returns true if the object data is different that the UI data.
		public override bool IsDirty()
		{
			// Check the UI against its object..
			if(this.m_oRefObject == null)
				return false;

			// Font uses object.Equals, so an equal font in a different instance is not a change.
			// Color is converted to RGB to match the form stored on the object.
			if( this.m_oRefObject.SourceText != this.txtSourceText.Text ||
				this.m_oRefObject.Color != ClassHelper.ToRGB(this.txtFontStyle.ForeColor) ||
				!object.Equals(this.m_oRefObject.Font, this.txtFontStyle.Font) ||
				this.m_oRefObject.Alignment != this.oJustificationUI.Alignment ||
				this.m_oRefObject.Editable != this.chkEditable.Checked)
			{
				return true;
			}
			else
				return false;
		}

		// Initializes the property page.
		public override void Initialize()
		{
			if(this.m_oRefObject == null)
				return;

			// Initialize the UI controls.
			this.txtSourceText.Text		= this.m_oRefObject.SourceText;						
			// Cloned so the control and the object never share one Font instance.
			this.txtFontStyle.Font		= (Font)this.m_oRefObject.Font.Clone();
			this.txtFontStyle.Text		= string.Format(ResourceHelper.GetString("TemplateText.FormatFont"),
				this.txtFontStyle.Font.Name, this.txtFontStyle.Font.SizeInPoints, 
				this.txtFontStyle.Font.Style);

			// RgbToArgb is the reverse of the ToRGB conversion used in IsDirty and UpdateData.
			this.txtFontStyle.ForeColor	= ClassHelper.RgbToArgb(this.m_oRefObject.Color);
			this.oJustificationUI.Alignment = this.m_oRefObject.Alignment;
			this.chkEditable.Checked = this.m_oRefObject.Editable;
		}

		// updates the object with the data in the UI.
		public override void UpdateData()
		{
			if(this.m_oRefObject == null)
				return;

			this.m_oRefObject.SourceText	= this.txtSourceText.Text;
			this.m_oRefObject.Font		= (Font)this.txtFontStyle.Font.Clone();
			this.m_oRefObject.Color			= ClassHelper.ToRGB(this.txtFontStyle.ForeColor);
			this.m_oRefObject.Alignment		= this.oJustificationUI.Alignment;			
			this.m_oRefObject.Editable		= this.chkEditable.Checked;
		}

        /// <summary>
        /// Does nothing, so the object keeps its values and the controls keep any edits.
        /// </summary>
        public override void CancelData()
        {
        }

		// Overridable: Allows each property page to support different types of objects.
		// Overrides should compare the object with this page and return true if the page can handle it.
		// This method allows a pooling system for property pages if needed.
		public override bool HandleObject(object oRefObject)
		{
			// Reference equality, so only the instance passed to the constructor matches.
			return (this.m_oRefObject == oRefObject) ? true : false;
		}
	}
}
