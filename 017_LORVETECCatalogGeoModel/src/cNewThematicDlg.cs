/*
 * A modal dialog that collects a thematic definition: a key field or a free expression, a thematic
 * type, a range count and a colour ramp. The constructor fills the field list, and each change of
 * field or type passes through CheckThematicDefinition. That check swaps a range request on an
 * Unknown-typed field back to exact values. The expression panel opens from the checkbox and
 * closes when the mouse leaves it. While an expression is present, it replaces the field list.
 * Callers read the result through GetSelectedData after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;

using System.Resources;

using LORVETEC.Data;
using LORVETEC.Graphics;
using LORVETEC.Controls;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
    /// <summary>
    /// Summary description for cNewThematicDlg.
    /// </summary>
    internal class cNewThematicDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdAccept;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.ComboBox lstThField;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.TextBox txtThFieldRanges;
		private System.Windows.Forms.ComboBox lstThTypes;
		private System.Windows.Forms.GroupBox frmFrame;
		private LORVETEC.Controls.TopmostPanel oTopmostPanel2;
		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.Button cmdDelExpression;
		private System.Windows.Forms.Button cmdAddExpression;
        private CheckBox chkSelectExpression;
        private cRampColorsUI oRampColorsUI;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Field set supplied by the caller. It fills the field list, is looked up by name in
        /// CheckThematicDefinition and is handed to the expression builder. It may be null.
        /// </summary>
        protected LORVETEC.Graphics.GeomEngine.cFieldsDef m_oFtFields;

        #region C o n s t r u c t o r / D e s t r u c t o r 


        public cNewThematicDlg(LORVETEC.Graphics.GeomEngine.cFieldsDef oFtFields)
		{
			// Must run before the selection assignments below. Those raise SelectedIndexChanged,
			// which can reach ResourceHelper.GetString.
			ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
            InitializeComponent();
            if (this.DesignMode)
                return;
            m_oFtFields = oFtFields;
            // With no fields, this returns before the type list gets a selection. SelectedIndex
            // then stays -1, so GetSelectedData falls through to UserData.
            if (m_oFtFields == null || m_oFtFields.Count <= 0)
                return;
			for (int i = 0; i < oFtFields.Count; i++)
			{
				if (m_oFtFields[i].IsNormalType())
				    lstThField.Items.Add(m_oFtFields[i].Name);
			}
            // The list is Sorted, so index 0 is the alphabetically first name, not the first field
            // in the set. Assigning it runs CheckThematicDefinition.
            if (lstThField.Items.Count > 0)
                lstThField.SelectedIndex = 0;
            // Raises lstThTypes_SelectedIndexChanged, which sets the initial enabled state of the
            // ranges box and the colour frame.
            lstThTypes.SelectedIndex = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(cNewThematicDlg));
			this.pctPictureBox = new System.Windows.Forms.PictureBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdAccept = new System.Windows.Forms.Button();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lstThField = new System.Windows.Forms.ComboBox();
			this.lstThTypes = new System.Windows.Forms.ComboBox();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.txtThFieldRanges = new System.Windows.Forms.TextBox();
			this.frmFrame = new System.Windows.Forms.GroupBox();
			this.oRampColorsUI = new cRampColorsUI();
			this.chkSelectExpression = new System.Windows.Forms.CheckBox();
			this.oTopmostPanel2 = new LORVETEC.Controls.TopmostPanel();
			this.cmdDelExpression = new System.Windows.Forms.Button();
			this.cmdAddExpression = new System.Windows.Forms.Button();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.frmFrame.SuspendLayout();
			this.oTopmostPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pctPictureBox
			// 
			this.pctPictureBox.AccessibleDescription = resources.GetString("pctPictureBox.AccessibleDescription");
			this.pctPictureBox.AccessibleName = resources.GetString("pctPictureBox.AccessibleName");
			this.pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctPictureBox.Anchor")));
			this.pctPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.BackgroundImage")));
			this.pctPictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctPictureBox.Dock")));
			this.pctPictureBox.Enabled = ((bool)(resources.GetObject("pctPictureBox.Enabled")));
			this.pctPictureBox.Font = ((System.Drawing.Font)(resources.GetObject("pctPictureBox.Font")));
			this.pctPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.Image")));
			this.pctPictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctPictureBox.ImeMode")));
			this.pctPictureBox.Location = ((System.Drawing.Point)(resources.GetObject("pctPictureBox.Location")));
			this.pctPictureBox.Name = "pctPictureBox";
			this.pctPictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctPictureBox.RightToLeft")));
			this.pctPictureBox.Size = ((System.Drawing.Size)(resources.GetObject("pctPictureBox.Size")));
			this.pctPictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctPictureBox.SizeMode")));
			this.pctPictureBox.TabIndex = ((int)(resources.GetObject("pctPictureBox.TabIndex")));
			this.pctPictureBox.TabStop = false;
			this.pctPictureBox.Text = resources.GetString("pctPictureBox.Text");
			this.pctPictureBox.Visible = ((bool)(resources.GetObject("pctPictureBox.Visible")));
			// 
			// cmdCancel
			// 
			this.cmdCancel.AccessibleDescription = resources.GetString("cmdCancel.AccessibleDescription");
			this.cmdCancel.AccessibleName = resources.GetString("cmdCancel.AccessibleName");
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdCancel.Anchor")));
			this.cmdCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdCancel.BackgroundImage")));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdCancel.Dock")));
			this.cmdCancel.Enabled = ((bool)(resources.GetObject("cmdCancel.Enabled")));
			this.cmdCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdCancel.FlatStyle")));
			this.cmdCancel.Font = ((System.Drawing.Font)(resources.GetObject("cmdCancel.Font")));
			this.cmdCancel.Image = ((System.Drawing.Image)(resources.GetObject("cmdCancel.Image")));
			this.cmdCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.ImageAlign")));
			this.cmdCancel.ImageIndex = ((int)(resources.GetObject("cmdCancel.ImageIndex")));
			this.cmdCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdCancel.ImeMode")));
			this.cmdCancel.Location = ((System.Drawing.Point)(resources.GetObject("cmdCancel.Location")));
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdCancel.RightToLeft")));
			this.cmdCancel.Size = ((System.Drawing.Size)(resources.GetObject("cmdCancel.Size")));
			this.cmdCancel.TabIndex = ((int)(resources.GetObject("cmdCancel.TabIndex")));
			this.cmdCancel.Text = resources.GetString("cmdCancel.Text");
			this.cmdCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.TextAlign")));
			this.cmdCancel.Visible = ((bool)(resources.GetObject("cmdCancel.Visible")));
			// 
			// cmdAccept
			// 
			this.cmdAccept.AccessibleDescription = resources.GetString("cmdAccept.AccessibleDescription");
			this.cmdAccept.AccessibleName = resources.GetString("cmdAccept.AccessibleName");
			this.cmdAccept.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAccept.Anchor")));
			this.cmdAccept.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAccept.BackgroundImage")));
			this.cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdAccept.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAccept.Dock")));
			this.cmdAccept.Enabled = ((bool)(resources.GetObject("cmdAccept.Enabled")));
			this.cmdAccept.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAccept.FlatStyle")));
			this.cmdAccept.Font = ((System.Drawing.Font)(resources.GetObject("cmdAccept.Font")));
			this.cmdAccept.Image = ((System.Drawing.Image)(resources.GetObject("cmdAccept.Image")));
			this.cmdAccept.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAccept.ImageAlign")));
			this.cmdAccept.ImageIndex = ((int)(resources.GetObject("cmdAccept.ImageIndex")));
			this.cmdAccept.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAccept.ImeMode")));
			this.cmdAccept.Location = ((System.Drawing.Point)(resources.GetObject("cmdAccept.Location")));
			this.cmdAccept.Name = "cmdAccept";
			this.cmdAccept.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAccept.RightToLeft")));
			this.cmdAccept.Size = ((System.Drawing.Size)(resources.GetObject("cmdAccept.Size")));
			this.cmdAccept.TabIndex = ((int)(resources.GetObject("cmdAccept.TabIndex")));
			this.cmdAccept.Text = resources.GetString("cmdAccept.Text");
			this.cmdAccept.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAccept.TextAlign")));
			this.cmdAccept.Visible = ((bool)(resources.GetObject("cmdAccept.Visible")));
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
			this.lblCaption0.Visible = ((bool)(resources.GetObject("lblCaption0.Visible")));
			// 
			// lstThField
			// 
			this.lstThField.AccessibleDescription = resources.GetString("lstThField.AccessibleDescription");
			this.lstThField.AccessibleName = resources.GetString("lstThField.AccessibleName");
			this.lstThField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstThField.Anchor")));
			this.lstThField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstThField.BackgroundImage")));
			this.lstThField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstThField.Dock")));
			this.lstThField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstThField.Enabled = ((bool)(resources.GetObject("lstThField.Enabled")));
			this.lstThField.Font = ((System.Drawing.Font)(resources.GetObject("lstThField.Font")));
			this.lstThField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstThField.ImeMode")));
			this.lstThField.IntegralHeight = ((bool)(resources.GetObject("lstThField.IntegralHeight")));
			this.lstThField.ItemHeight = ((int)(resources.GetObject("lstThField.ItemHeight")));
			this.lstThField.Location = ((System.Drawing.Point)(resources.GetObject("lstThField.Location")));
			this.lstThField.MaxDropDownItems = ((int)(resources.GetObject("lstThField.MaxDropDownItems")));
			this.lstThField.MaxLength = ((int)(resources.GetObject("lstThField.MaxLength")));
			this.lstThField.Name = "lstThField";
			this.lstThField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstThField.RightToLeft")));
			this.lstThField.Size = ((System.Drawing.Size)(resources.GetObject("lstThField.Size")));
			this.lstThField.Sorted = true;
			this.lstThField.TabIndex = ((int)(resources.GetObject("lstThField.TabIndex")));
			this.lstThField.Text = resources.GetString("lstThField.Text");
			this.lstThField.Visible = ((bool)(resources.GetObject("lstThField.Visible")));
			this.lstThField.SelectedIndexChanged += new System.EventHandler(this.lstThField_SelectedIndexChanged);
			// 
			// lstThTypes
			// 
			this.lstThTypes.AccessibleDescription = resources.GetString("lstThTypes.AccessibleDescription");
			this.lstThTypes.AccessibleName = resources.GetString("lstThTypes.AccessibleName");
			this.lstThTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstThTypes.Anchor")));
			this.lstThTypes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstThTypes.BackgroundImage")));
			this.lstThTypes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstThTypes.Dock")));
			this.lstThTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstThTypes.Enabled = ((bool)(resources.GetObject("lstThTypes.Enabled")));
			this.lstThTypes.Font = ((System.Drawing.Font)(resources.GetObject("lstThTypes.Font")));
			this.lstThTypes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstThTypes.ImeMode")));
			this.lstThTypes.IntegralHeight = ((bool)(resources.GetObject("lstThTypes.IntegralHeight")));
			this.lstThTypes.ItemHeight = ((int)(resources.GetObject("lstThTypes.ItemHeight")));
			this.lstThTypes.Items.AddRange(new object[] {
															resources.GetString("lstThTypes.Items"),
															resources.GetString("lstThTypes.Items1"),
															resources.GetString("lstThTypes.Items2")});
			this.lstThTypes.Location = ((System.Drawing.Point)(resources.GetObject("lstThTypes.Location")));
			this.lstThTypes.MaxDropDownItems = ((int)(resources.GetObject("lstThTypes.MaxDropDownItems")));
			this.lstThTypes.MaxLength = ((int)(resources.GetObject("lstThTypes.MaxLength")));
			this.lstThTypes.Name = "lstThTypes";
			this.lstThTypes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstThTypes.RightToLeft")));
			this.lstThTypes.Size = ((System.Drawing.Size)(resources.GetObject("lstThTypes.Size")));
			this.lstThTypes.TabIndex = ((int)(resources.GetObject("lstThTypes.TabIndex")));
			this.lstThTypes.Text = resources.GetString("lstThTypes.Text");
			this.lstThTypes.Visible = ((bool)(resources.GetObject("lstThTypes.Visible")));
			this.lstThTypes.SelectedIndexChanged += new System.EventHandler(this.lstThTypes_SelectedIndexChanged);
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
			this.lblCaption1.Visible = ((bool)(resources.GetObject("lblCaption1.Visible")));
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
			this.lblCaption2.Visible = ((bool)(resources.GetObject("lblCaption2.Visible")));
			// 
			// txtThFieldRanges
			// 
			this.txtThFieldRanges.AccessibleDescription = resources.GetString("txtThFieldRanges.AccessibleDescription");
			this.txtThFieldRanges.AccessibleName = resources.GetString("txtThFieldRanges.AccessibleName");
			this.txtThFieldRanges.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtThFieldRanges.Anchor")));
			this.txtThFieldRanges.AutoSize = ((bool)(resources.GetObject("txtThFieldRanges.AutoSize")));
			this.txtThFieldRanges.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtThFieldRanges.BackgroundImage")));
			this.txtThFieldRanges.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtThFieldRanges.Dock")));
			this.txtThFieldRanges.Enabled = ((bool)(resources.GetObject("txtThFieldRanges.Enabled")));
			this.txtThFieldRanges.Font = ((System.Drawing.Font)(resources.GetObject("txtThFieldRanges.Font")));
			this.txtThFieldRanges.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtThFieldRanges.ImeMode")));
			this.txtThFieldRanges.Location = ((System.Drawing.Point)(resources.GetObject("txtThFieldRanges.Location")));
			this.txtThFieldRanges.MaxLength = ((int)(resources.GetObject("txtThFieldRanges.MaxLength")));
			this.txtThFieldRanges.Multiline = ((bool)(resources.GetObject("txtThFieldRanges.Multiline")));
			this.txtThFieldRanges.Name = "txtThFieldRanges";
			this.txtThFieldRanges.PasswordChar = ((char)(resources.GetObject("txtThFieldRanges.PasswordChar")));
			this.txtThFieldRanges.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtThFieldRanges.RightToLeft")));
			this.txtThFieldRanges.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtThFieldRanges.ScrollBars")));
			this.txtThFieldRanges.Size = ((System.Drawing.Size)(resources.GetObject("txtThFieldRanges.Size")));
			this.txtThFieldRanges.TabIndex = ((int)(resources.GetObject("txtThFieldRanges.TabIndex")));
			this.txtThFieldRanges.Text = resources.GetString("txtThFieldRanges.Text");
			this.txtThFieldRanges.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtThFieldRanges.TextAlign")));
			this.txtThFieldRanges.Visible = ((bool)(resources.GetObject("txtThFieldRanges.Visible")));
			this.txtThFieldRanges.WordWrap = ((bool)(resources.GetObject("txtThFieldRanges.WordWrap")));
			// 
			// frmFrame
			// 
			this.frmFrame.AccessibleDescription = resources.GetString("frmFrame.AccessibleDescription");
			this.frmFrame.AccessibleName = resources.GetString("frmFrame.AccessibleName");
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame.Anchor")));
			this.frmFrame.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame.BackgroundImage")));
			this.frmFrame.Controls.Add(this.oRampColorsUI);
			this.frmFrame.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame.Dock")));
			this.frmFrame.Enabled = ((bool)(resources.GetObject("frmFrame.Enabled")));
			this.frmFrame.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame.Font")));
			this.frmFrame.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame.ImeMode")));
			this.frmFrame.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame.Location")));
			this.frmFrame.Name = "frmFrame";
			this.frmFrame.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame.RightToLeft")));
			this.frmFrame.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame.Size")));
			this.frmFrame.TabIndex = ((int)(resources.GetObject("frmFrame.TabIndex")));
			this.frmFrame.TabStop = false;
			this.frmFrame.Text = resources.GetString("frmFrame.Text");
			this.frmFrame.Visible = ((bool)(resources.GetObject("frmFrame.Visible")));
			// 
			// oRampColorsUI
			// 
			this.oRampColorsUI.AccessibleDescription = resources.GetString("oRampColorsUI.AccessibleDescription");
			this.oRampColorsUI.AccessibleName = resources.GetString("oRampColorsUI.AccessibleName");
			this.oRampColorsUI.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oRampColorsUI.Anchor")));
			this.oRampColorsUI.AutoScroll = ((bool)(resources.GetObject("oRampColorsUI.AutoScroll")));
			this.oRampColorsUI.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oRampColorsUI.AutoScrollMargin")));
			this.oRampColorsUI.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oRampColorsUI.AutoScrollMinSize")));
			this.oRampColorsUI.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oRampColorsUI.BackgroundImage")));
			this.oRampColorsUI.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oRampColorsUI.Dock")));
			this.oRampColorsUI.Enabled = ((bool)(resources.GetObject("oRampColorsUI.Enabled")));
			this.oRampColorsUI.Font = ((System.Drawing.Font)(resources.GetObject("oRampColorsUI.Font")));
			this.oRampColorsUI.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oRampColorsUI.ImeMode")));
			this.oRampColorsUI.Location = ((System.Drawing.Point)(resources.GetObject("oRampColorsUI.Location")));
			this.oRampColorsUI.Name = "oRampColorsUI";
			this.oRampColorsUI.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oRampColorsUI.RightToLeft")));
			this.oRampColorsUI.Size = ((System.Drawing.Size)(resources.GetObject("oRampColorsUI.Size")));
			this.oRampColorsUI.TabIndex = ((int)(resources.GetObject("oRampColorsUI.TabIndex")));
			this.oRampColorsUI.Visible = ((bool)(resources.GetObject("oRampColorsUI.Visible")));
			// 
			// chkSelectExpression
			// 
			this.chkSelectExpression.AccessibleDescription = resources.GetString("chkSelectExpression.AccessibleDescription");
			this.chkSelectExpression.AccessibleName = resources.GetString("chkSelectExpression.AccessibleName");
			this.chkSelectExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkSelectExpression.Anchor")));
			this.chkSelectExpression.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkSelectExpression.Appearance")));
			this.chkSelectExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkSelectExpression.BackgroundImage")));
			this.chkSelectExpression.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkSelectExpression.CheckAlign")));
			this.chkSelectExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkSelectExpression.Dock")));
			this.chkSelectExpression.Enabled = ((bool)(resources.GetObject("chkSelectExpression.Enabled")));
			this.chkSelectExpression.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkSelectExpression.FlatStyle")));
			this.chkSelectExpression.Font = ((System.Drawing.Font)(resources.GetObject("chkSelectExpression.Font")));
			this.chkSelectExpression.Image = ((System.Drawing.Image)(resources.GetObject("chkSelectExpression.Image")));
			this.chkSelectExpression.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkSelectExpression.ImageAlign")));
			this.chkSelectExpression.ImageIndex = ((int)(resources.GetObject("chkSelectExpression.ImageIndex")));
			this.chkSelectExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkSelectExpression.ImeMode")));
			this.chkSelectExpression.Location = ((System.Drawing.Point)(resources.GetObject("chkSelectExpression.Location")));
			this.chkSelectExpression.Name = "chkSelectExpression";
			this.chkSelectExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkSelectExpression.RightToLeft")));
			this.chkSelectExpression.Size = ((System.Drawing.Size)(resources.GetObject("chkSelectExpression.Size")));
			this.chkSelectExpression.TabIndex = ((int)(resources.GetObject("chkSelectExpression.TabIndex")));
			this.chkSelectExpression.Text = resources.GetString("chkSelectExpression.Text");
			this.chkSelectExpression.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkSelectExpression.TextAlign")));
			this.chkSelectExpression.Visible = ((bool)(resources.GetObject("chkSelectExpression.Visible")));
			this.chkSelectExpression.CheckedChanged += new System.EventHandler(this.chkSelectExpression_CheckedChanged);
			// 
			// oTopmostPanel2
			// 
			this.oTopmostPanel2.AccessibleDescription = resources.GetString("oTopmostPanel2.AccessibleDescription");
			this.oTopmostPanel2.AccessibleName = resources.GetString("oTopmostPanel2.AccessibleName");
			this.oTopmostPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oTopmostPanel2.Anchor")));
			this.oTopmostPanel2.AutoScroll = ((bool)(resources.GetObject("oTopmostPanel2.AutoScroll")));
			this.oTopmostPanel2.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oTopmostPanel2.AutoScrollMargin")));
			this.oTopmostPanel2.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oTopmostPanel2.AutoScrollMinSize")));
			this.oTopmostPanel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oTopmostPanel2.BackgroundImage")));
			this.oTopmostPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.oTopmostPanel2.Controls.Add(this.cmdDelExpression);
			this.oTopmostPanel2.Controls.Add(this.cmdAddExpression);
			this.oTopmostPanel2.Controls.Add(this.txtExpression);
			this.oTopmostPanel2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oTopmostPanel2.Dock")));
			this.oTopmostPanel2.Enabled = ((bool)(resources.GetObject("oTopmostPanel2.Enabled")));
			this.oTopmostPanel2.Font = ((System.Drawing.Font)(resources.GetObject("oTopmostPanel2.Font")));
			this.oTopmostPanel2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oTopmostPanel2.ImeMode")));
			this.oTopmostPanel2.Location = ((System.Drawing.Point)(resources.GetObject("oTopmostPanel2.Location")));
			this.oTopmostPanel2.Name = "oTopmostPanel2";
			this.oTopmostPanel2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oTopmostPanel2.RightToLeft")));
			this.oTopmostPanel2.Size = ((System.Drawing.Size)(resources.GetObject("oTopmostPanel2.Size")));
			this.oTopmostPanel2.TabIndex = ((int)(resources.GetObject("oTopmostPanel2.TabIndex")));
			this.oTopmostPanel2.Text = resources.GetString("oTopmostPanel2.Text");
			this.oTopmostPanel2.TopmostSize = new System.Drawing.Size(0, 0);
			this.oTopmostPanel2.Visible = ((bool)(resources.GetObject("oTopmostPanel2.Visible")));
			this.oTopmostPanel2.MouseLeave += new System.EventHandler(this.oTopmostPanel2_OnMouseLeave);
			// 
			// cmdDelExpression
			// 
			this.cmdDelExpression.AccessibleDescription = resources.GetString("cmdDelExpression.AccessibleDescription");
			this.cmdDelExpression.AccessibleName = resources.GetString("cmdDelExpression.AccessibleName");
			this.cmdDelExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdDelExpression.Anchor")));
			this.cmdDelExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDelExpression.BackgroundImage")));
			this.cmdDelExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdDelExpression.Dock")));
			this.cmdDelExpression.Enabled = ((bool)(resources.GetObject("cmdDelExpression.Enabled")));
			this.cmdDelExpression.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdDelExpression.FlatStyle")));
			this.cmdDelExpression.Font = ((System.Drawing.Font)(resources.GetObject("cmdDelExpression.Font")));
			this.cmdDelExpression.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelExpression.Image")));
			this.cmdDelExpression.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelExpression.ImageAlign")));
			this.cmdDelExpression.ImageIndex = ((int)(resources.GetObject("cmdDelExpression.ImageIndex")));
			this.cmdDelExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdDelExpression.ImeMode")));
			this.cmdDelExpression.Location = ((System.Drawing.Point)(resources.GetObject("cmdDelExpression.Location")));
			this.cmdDelExpression.Name = "cmdDelExpression";
			this.cmdDelExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdDelExpression.RightToLeft")));
			this.cmdDelExpression.Size = ((System.Drawing.Size)(resources.GetObject("cmdDelExpression.Size")));
			this.cmdDelExpression.TabIndex = ((int)(resources.GetObject("cmdDelExpression.TabIndex")));
			this.cmdDelExpression.Text = resources.GetString("cmdDelExpression.Text");
			this.cmdDelExpression.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelExpression.TextAlign")));
			this.cmdDelExpression.Visible = ((bool)(resources.GetObject("cmdDelExpression.Visible")));
			this.cmdDelExpression.Click += new System.EventHandler(this.cmdDelExpression_Click);
			// 
			// cmdAddExpression
			// 
			this.cmdAddExpression.AccessibleDescription = resources.GetString("cmdAddExpression.AccessibleDescription");
			this.cmdAddExpression.AccessibleName = resources.GetString("cmdAddExpression.AccessibleName");
			this.cmdAddExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAddExpression.Anchor")));
			this.cmdAddExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAddExpression.BackgroundImage")));
			this.cmdAddExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAddExpression.Dock")));
			this.cmdAddExpression.Enabled = ((bool)(resources.GetObject("cmdAddExpression.Enabled")));
			this.cmdAddExpression.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAddExpression.FlatStyle")));
			this.cmdAddExpression.Font = ((System.Drawing.Font)(resources.GetObject("cmdAddExpression.Font")));
			this.cmdAddExpression.Image = ((System.Drawing.Image)(resources.GetObject("cmdAddExpression.Image")));
			this.cmdAddExpression.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddExpression.ImageAlign")));
			this.cmdAddExpression.ImageIndex = ((int)(resources.GetObject("cmdAddExpression.ImageIndex")));
			this.cmdAddExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAddExpression.ImeMode")));
			this.cmdAddExpression.Location = ((System.Drawing.Point)(resources.GetObject("cmdAddExpression.Location")));
			this.cmdAddExpression.Name = "cmdAddExpression";
			this.cmdAddExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAddExpression.RightToLeft")));
			this.cmdAddExpression.Size = ((System.Drawing.Size)(resources.GetObject("cmdAddExpression.Size")));
			this.cmdAddExpression.TabIndex = ((int)(resources.GetObject("cmdAddExpression.TabIndex")));
			this.cmdAddExpression.Text = resources.GetString("cmdAddExpression.Text");
			this.cmdAddExpression.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddExpression.TextAlign")));
			this.cmdAddExpression.Visible = ((bool)(resources.GetObject("cmdAddExpression.Visible")));
			this.cmdAddExpression.Click += new System.EventHandler(this.cmdAddExpression_Click);
			// 
			// txtExpression
			// 
			this.txtExpression.AcceptsReturn = true;
			this.txtExpression.AccessibleDescription = resources.GetString("txtExpression.AccessibleDescription");
			this.txtExpression.AccessibleName = resources.GetString("txtExpression.AccessibleName");
			this.txtExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtExpression.Anchor")));
			this.txtExpression.AutoSize = ((bool)(resources.GetObject("txtExpression.AutoSize")));
			this.txtExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtExpression.BackgroundImage")));
			this.txtExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtExpression.Dock")));
			this.txtExpression.Enabled = ((bool)(resources.GetObject("txtExpression.Enabled")));
			this.txtExpression.Font = ((System.Drawing.Font)(resources.GetObject("txtExpression.Font")));
			this.txtExpression.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.txtExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtExpression.ImeMode")));
			this.txtExpression.Location = ((System.Drawing.Point)(resources.GetObject("txtExpression.Location")));
			this.txtExpression.MaxLength = ((int)(resources.GetObject("txtExpression.MaxLength")));
			this.txtExpression.Multiline = ((bool)(resources.GetObject("txtExpression.Multiline")));
			this.txtExpression.Name = "txtExpression";
			this.txtExpression.PasswordChar = ((char)(resources.GetObject("txtExpression.PasswordChar")));
			this.txtExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtExpression.RightToLeft")));
			this.txtExpression.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtExpression.ScrollBars")));
			this.txtExpression.Size = ((System.Drawing.Size)(resources.GetObject("txtExpression.Size")));
			this.txtExpression.TabIndex = ((int)(resources.GetObject("txtExpression.TabIndex")));
			this.txtExpression.Text = resources.GetString("txtExpression.Text");
			this.txtExpression.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtExpression.TextAlign")));
			this.txtExpression.Visible = ((bool)(resources.GetObject("txtExpression.Visible")));
			this.txtExpression.WordWrap = ((bool)(resources.GetObject("txtExpression.WordWrap")));
			this.txtExpression.TextChanged += new System.EventHandler(this.txtExpression_TextChanged);
			// 
			// cNewThematicDlg
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.oTopmostPanel2);
			this.Controls.Add(this.chkSelectExpression);
			this.Controls.Add(this.frmFrame);
			this.Controls.Add(this.txtThFieldRanges);
			this.Controls.Add(this.lblCaption2);
			this.Controls.Add(this.lstThTypes);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.lstThField);
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.pctPictureBox);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdAccept);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cNewThematicDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.frmFrame.ResumeLayout(false);
			this.oTopmostPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void lstThField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CheckThematicDefinition();
		}

		private void lstThTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Combo indexes are compared with eThematicTypes values, so the item order in the
			// resources must match the enum order.
			txtThFieldRanges.Enabled = (lstThTypes.SelectedIndex == (int)eThematicTypes.RangeValues);
			frmFrame.Enabled = (lstThTypes.SelectedIndex != (int)eThematicTypes.UserData);
			CheckThematicDefinition();
		}

		#region Raised Events
		private void chkSelectExpression_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkSelectExpression.Checked)
			{
				oTopmostPanel2.Location = chkSelectExpression.Location;
				oTopmostPanel2.Visible = true;
			}
			else
			{
				oTopmostPanel2.Visible = false;
			}
		}

		/// <summary>
		/// Unchecking hides the panel through chkSelectExpression_CheckedChanged.
		/// </summary>
		private void oTopmostPanel2_OnMouseLeave(object sender, System.EventArgs e)
		{
			chkSelectExpression.Checked = false;
		}

		private void cmdAddExpression_Click(object sender, System.EventArgs e)
		{
			// Closes the floating panel before the modal builder opens.
			chkSelectExpression.Checked = false;
			cGeoXPRBuilderDlg oForm = new cGeoXPRBuilderDlg(string.Empty, m_oFtFields, txtExpression.Text);
			if (oForm.ShowDialog(this) == DialogResult.OK)
				txtExpression.Text = oForm.Expression;
		}

		private void cmdDelExpression_Click(object sender, System.EventArgs e)
		{
			txtExpression.Text = string.Empty;
		}

		private void txtExpression_TextChanged(object sender, System.EventArgs e)
		{
			// A disabled field list makes CheckThematicDefinition ignore the field, and
			// GetSelectedData uses the expression instead.
			lstThField.Enabled = (txtExpression.Text.Length <= 0);
			cmdDelExpression.Enabled = (txtExpression.Text.Length > 0);
		}

		#endregion
		#region Private Methods
		private void CheckThematicDefinition()
		{
			// Looks up the field by its displayed name. The field is null when there are no
			// fields, nothing is selected or an expression is active.
			cFieldDef oFt = (m_oFtFields != null && lstThField.SelectedIndex != -1 && lstThField.Enabled) ?
				m_oFtFields[(string)lstThField.SelectedItem] : null;
			if (oFt != null && oFt.Type == ePropertyTypes.Unknown && lstThTypes.SelectedIndex == (int)eThematicTypes.RangeValues)
			{
				System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Thematics.PromptInvalidFd"),
					ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				// This assignment re-enters lstThTypes_SelectedIndexChanged and this method. With
				// ExactValue selected, the condition is false, so the nested call stops there.
				lstThTypes.SelectedIndex = (int)eThematicTypes.ExactValue;
			}
		}

		/// <summary>
		/// Returns the user selection (ok includes the validity of the selection)
		/// </summary>
		public bool GetSelectedData(out string pKeyField, out eThematicTypes pType, out cRampColor pRampColor, out int pRangeCount)
		{
			// An expression "A+B" becomes "§(A+B)". With no expression and no selected field,
			// pKeyField is null and the method returns false.
			pKeyField = (txtExpression.Text.Length > 0) ?
				"§(" + txtExpression.Text + ")" : (string)lstThField.SelectedItem;
			pRampColor = oRampColorsUI.GetSelectedRampColor();
			switch(lstThTypes.SelectedIndex)
			{
				case (int)eThematicTypes.ExactValue: pType = eThematicTypes.ExactValue;
					pRangeCount = 0;
					break;
				case (int)eThematicTypes.RangeValues:
					pType = eThematicTypes.RangeValues;
					// A converted value of zero or less, such as "0", becomes 10 ranges.
					pRangeCount = System.ClassHelper.ToInt32(txtThFieldRanges.Text);
					if (pRangeCount <= 0)
						pRangeCount = 10;
					break;
				case (int)eThematicTypes.UserData:
				// Also covers an unselected list (index -1).
				default: pType = eThematicTypes.UserData;
					pRangeCount = 0;
					break;
			}
			return !string.IsNullOrEmpty(pKeyField);
		}
		/// <summary>
		/// Returns the user selection (ok includes the validity of the selection)
		/// </summary>
		public bool GetSelectedData(ref cMapSymbolTHM pSymbol, out cRampColor pRampColor, out int pRangeCount)
		{
			string sKeyField;
			// ThematicType is passed directly as an out argument, which the language allows only
			// for a field, not a property.
			bool bRes = GetSelectedData(out sKeyField, out pSymbol.ThematicType,
				out pRampColor, out pRangeCount);
			pSymbol.KeyField = sKeyField;
			return bRes;
		}

		#endregion
	}
}
