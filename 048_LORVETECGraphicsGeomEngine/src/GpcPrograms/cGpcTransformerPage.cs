/*
 * Provides a Windows Forms property page that edits a cGpcTransformer's offset, scale, MakeTo2D
 * flag and its InputSRS and OutputSRS settings. The Page properties read and write the on-screen
 * controls, and the Object properties read and write the transformer's named parameters.
 * Initialize copies Object values into the Page, UpdateData copies Page values back into the
 * transformer, and IsDirty compares the two sides. Both sides replace a scale of zero or less with
 * 1, so the comparison follows the same rule on each side. Initialize and UpdateData do nothing
 * when no transformer reference was supplied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Summary description for cGpcTransformerPage.
	/// </summary>
	internal class cGpcTransformerPage : IPropertyPage
	{
		private System.Windows.Forms.GroupBox frmFrame0;
		private System.Windows.Forms.TextBox txtPositionZ;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtPositionY;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtPositionX;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtScaleZ;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtScaleY;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox txtScaleX;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox frmFrame1;
		private System.Windows.Forms.GroupBox frmFrame2;
		private System.Windows.Forms.Label lblMessageINN;
		private System.Windows.Forms.ComboBox lstProjectionsINN;
		private System.Windows.Forms.ComboBox lstProjectionsOUT;
		private System.Windows.Forms.Label lblMessageOUT;
		private System.Windows.Forms.CheckBox chkMakeTo2D;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		// OBJECT POINTER FOR TRANSFORM CLASS. 
		protected cGpcTransformer m_oRefObject = null;

		// WE NEED TO SET THE OBJECT POINTER, WHICH WILL BE USED IN THIS CLASS.
		public cGpcTransformerPage(cGpcTransformer oRefObject) : base()
		{
			// INIT THE RESOURCE HELPER
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Every Object property, IsDirty, UpdateData and HandleObject work through this
			// reference, so it has to be set before any of them is used.
			m_oRefObject = oRefObject;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit Dispose, not during
			// finalization, but the base class is always given the chance to clean up.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcTransformerPage));
			this.frmFrame0 = new System.Windows.Forms.GroupBox();
			this.txtPositionZ = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtPositionY = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPositionX = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.frmFrame1 = new System.Windows.Forms.GroupBox();
			this.txtScaleZ = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtScaleY = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.txtScaleX = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.frmFrame2 = new System.Windows.Forms.GroupBox();
			this.lstProjectionsOUT = new System.Windows.Forms.ComboBox();
			this.lblMessageOUT = new System.Windows.Forms.Label();
			this.lstProjectionsINN = new System.Windows.Forms.ComboBox();
			this.lblMessageINN = new System.Windows.Forms.Label();
			this.chkMakeTo2D = new System.Windows.Forms.CheckBox();
			this.frmFrame0.SuspendLayout();
			this.frmFrame1.SuspendLayout();
			this.frmFrame2.SuspendLayout();
			this.SuspendLayout();
			// 
			// frmFrame0
			// 
			this.frmFrame0.AccessibleDescription = ((string)(resources.GetObject("frmFrame0.AccessibleDescription")));
			this.frmFrame0.AccessibleName = ((string)(resources.GetObject("frmFrame0.AccessibleName")));
			this.frmFrame0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame0.Anchor")));
			this.frmFrame0.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame0.BackgroundImage")));
			this.frmFrame0.Controls.Add(this.txtPositionZ);
			this.frmFrame0.Controls.Add(this.label3);
			this.frmFrame0.Controls.Add(this.txtPositionY);
			this.frmFrame0.Controls.Add(this.label2);
			this.frmFrame0.Controls.Add(this.txtPositionX);
			this.frmFrame0.Controls.Add(this.label1);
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
			this.frmFrame0.Visible = ((bool)(resources.GetObject("frmFrame0.Visible")));
			// 
			// txtPositionZ
			// 
			this.txtPositionZ.AccessibleDescription = ((string)(resources.GetObject("txtPositionZ.AccessibleDescription")));
			this.txtPositionZ.AccessibleName = ((string)(resources.GetObject("txtPositionZ.AccessibleName")));
			this.txtPositionZ.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPositionZ.Anchor")));
			this.txtPositionZ.AutoSize = ((bool)(resources.GetObject("txtPositionZ.AutoSize")));
			this.txtPositionZ.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPositionZ.BackgroundImage")));
			this.txtPositionZ.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPositionZ.Dock")));
			this.txtPositionZ.Enabled = ((bool)(resources.GetObject("txtPositionZ.Enabled")));
			this.txtPositionZ.Font = ((System.Drawing.Font)(resources.GetObject("txtPositionZ.Font")));
			this.txtPositionZ.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPositionZ.ImeMode")));
			this.txtPositionZ.Location = ((System.Drawing.Point)(resources.GetObject("txtPositionZ.Location")));
			this.txtPositionZ.MaxLength = ((int)(resources.GetObject("txtPositionZ.MaxLength")));
			this.txtPositionZ.Multiline = ((bool)(resources.GetObject("txtPositionZ.Multiline")));
			this.txtPositionZ.Name = "txtPositionZ";
			this.txtPositionZ.PasswordChar = ((char)(resources.GetObject("txtPositionZ.PasswordChar")));
			this.txtPositionZ.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPositionZ.RightToLeft")));
			this.txtPositionZ.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPositionZ.ScrollBars")));
			this.txtPositionZ.Size = ((System.Drawing.Size)(resources.GetObject("txtPositionZ.Size")));
			this.txtPositionZ.TabIndex = ((int)(resources.GetObject("txtPositionZ.TabIndex")));
			this.txtPositionZ.Text = resources.GetString("txtPositionZ.Text");
			this.txtPositionZ.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPositionZ.TextAlign")));
			this.txtPositionZ.Visible = ((bool)(resources.GetObject("txtPositionZ.Visible")));
			this.txtPositionZ.WordWrap = ((bool)(resources.GetObject("txtPositionZ.WordWrap")));
			this.txtPositionZ.Enter += new System.EventHandler(this.txtPositionZ_Enter);
			// 
			// label3
			// 
			this.label3.AccessibleDescription = ((string)(resources.GetObject("label3.AccessibleDescription")));
			this.label3.AccessibleName = ((string)(resources.GetObject("label3.AccessibleName")));
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label3.Anchor")));
			this.label3.AutoSize = ((bool)(resources.GetObject("label3.AutoSize")));
			this.label3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label3.Dock")));
			this.label3.Enabled = ((bool)(resources.GetObject("label3.Enabled")));
			this.label3.Font = ((System.Drawing.Font)(resources.GetObject("label3.Font")));
			this.label3.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
			this.label3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.ImageAlign")));
			this.label3.ImageIndex = ((int)(resources.GetObject("label3.ImageIndex")));
			this.label3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label3.ImeMode")));
			this.label3.Location = ((System.Drawing.Point)(resources.GetObject("label3.Location")));
			this.label3.Name = "label3";
			this.label3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label3.RightToLeft")));
			this.label3.Size = ((System.Drawing.Size)(resources.GetObject("label3.Size")));
			this.label3.TabIndex = ((int)(resources.GetObject("label3.TabIndex")));
			this.label3.Text = resources.GetString("label3.Text");
			this.label3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.TextAlign")));
			this.label3.Visible = ((bool)(resources.GetObject("label3.Visible")));
			// 
			// txtPositionY
			// 
			this.txtPositionY.AccessibleDescription = ((string)(resources.GetObject("txtPositionY.AccessibleDescription")));
			this.txtPositionY.AccessibleName = ((string)(resources.GetObject("txtPositionY.AccessibleName")));
			this.txtPositionY.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPositionY.Anchor")));
			this.txtPositionY.AutoSize = ((bool)(resources.GetObject("txtPositionY.AutoSize")));
			this.txtPositionY.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPositionY.BackgroundImage")));
			this.txtPositionY.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPositionY.Dock")));
			this.txtPositionY.Enabled = ((bool)(resources.GetObject("txtPositionY.Enabled")));
			this.txtPositionY.Font = ((System.Drawing.Font)(resources.GetObject("txtPositionY.Font")));
			this.txtPositionY.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPositionY.ImeMode")));
			this.txtPositionY.Location = ((System.Drawing.Point)(resources.GetObject("txtPositionY.Location")));
			this.txtPositionY.MaxLength = ((int)(resources.GetObject("txtPositionY.MaxLength")));
			this.txtPositionY.Multiline = ((bool)(resources.GetObject("txtPositionY.Multiline")));
			this.txtPositionY.Name = "txtPositionY";
			this.txtPositionY.PasswordChar = ((char)(resources.GetObject("txtPositionY.PasswordChar")));
			this.txtPositionY.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPositionY.RightToLeft")));
			this.txtPositionY.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPositionY.ScrollBars")));
			this.txtPositionY.Size = ((System.Drawing.Size)(resources.GetObject("txtPositionY.Size")));
			this.txtPositionY.TabIndex = ((int)(resources.GetObject("txtPositionY.TabIndex")));
			this.txtPositionY.Text = resources.GetString("txtPositionY.Text");
			this.txtPositionY.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPositionY.TextAlign")));
			this.txtPositionY.Visible = ((bool)(resources.GetObject("txtPositionY.Visible")));
			this.txtPositionY.WordWrap = ((bool)(resources.GetObject("txtPositionY.WordWrap")));
			this.txtPositionY.Enter += new System.EventHandler(this.txtPositionY_Enter);
			// 
			// label2
			// 
			this.label2.AccessibleDescription = ((string)(resources.GetObject("label2.AccessibleDescription")));
			this.label2.AccessibleName = ((string)(resources.GetObject("label2.AccessibleName")));
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label2.Anchor")));
			this.label2.AutoSize = ((bool)(resources.GetObject("label2.AutoSize")));
			this.label2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label2.Dock")));
			this.label2.Enabled = ((bool)(resources.GetObject("label2.Enabled")));
			this.label2.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
			this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
			this.label2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.ImageAlign")));
			this.label2.ImageIndex = ((int)(resources.GetObject("label2.ImageIndex")));
			this.label2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label2.ImeMode")));
			this.label2.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
			this.label2.Name = "label2";
			this.label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label2.RightToLeft")));
			this.label2.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
			this.label2.TabIndex = ((int)(resources.GetObject("label2.TabIndex")));
			this.label2.Text = resources.GetString("label2.Text");
			this.label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
			this.label2.Visible = ((bool)(resources.GetObject("label2.Visible")));
			// 
			// txtPositionX
			// 
			this.txtPositionX.AccessibleDescription = ((string)(resources.GetObject("txtPositionX.AccessibleDescription")));
			this.txtPositionX.AccessibleName = ((string)(resources.GetObject("txtPositionX.AccessibleName")));
			this.txtPositionX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPositionX.Anchor")));
			this.txtPositionX.AutoSize = ((bool)(resources.GetObject("txtPositionX.AutoSize")));
			this.txtPositionX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPositionX.BackgroundImage")));
			this.txtPositionX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPositionX.Dock")));
			this.txtPositionX.Enabled = ((bool)(resources.GetObject("txtPositionX.Enabled")));
			this.txtPositionX.Font = ((System.Drawing.Font)(resources.GetObject("txtPositionX.Font")));
			this.txtPositionX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPositionX.ImeMode")));
			this.txtPositionX.Location = ((System.Drawing.Point)(resources.GetObject("txtPositionX.Location")));
			this.txtPositionX.MaxLength = ((int)(resources.GetObject("txtPositionX.MaxLength")));
			this.txtPositionX.Multiline = ((bool)(resources.GetObject("txtPositionX.Multiline")));
			this.txtPositionX.Name = "txtPositionX";
			this.txtPositionX.PasswordChar = ((char)(resources.GetObject("txtPositionX.PasswordChar")));
			this.txtPositionX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPositionX.RightToLeft")));
			this.txtPositionX.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPositionX.ScrollBars")));
			this.txtPositionX.Size = ((System.Drawing.Size)(resources.GetObject("txtPositionX.Size")));
			this.txtPositionX.TabIndex = ((int)(resources.GetObject("txtPositionX.TabIndex")));
			this.txtPositionX.Text = resources.GetString("txtPositionX.Text");
			this.txtPositionX.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPositionX.TextAlign")));
			this.txtPositionX.Visible = ((bool)(resources.GetObject("txtPositionX.Visible")));
			this.txtPositionX.WordWrap = ((bool)(resources.GetObject("txtPositionX.WordWrap")));
			this.txtPositionX.Enter += new System.EventHandler(this.txtPositionX_Enter);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = ((string)(resources.GetObject("label1.AccessibleDescription")));
			this.label1.AccessibleName = ((string)(resources.GetObject("label1.AccessibleName")));
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// frmFrame1
			// 
			this.frmFrame1.AccessibleDescription = ((string)(resources.GetObject("frmFrame1.AccessibleDescription")));
			this.frmFrame1.AccessibleName = ((string)(resources.GetObject("frmFrame1.AccessibleName")));
			this.frmFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame1.Anchor")));
			this.frmFrame1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame1.BackgroundImage")));
			this.frmFrame1.Controls.Add(this.txtScaleZ);
			this.frmFrame1.Controls.Add(this.label7);
			this.frmFrame1.Controls.Add(this.txtScaleY);
			this.frmFrame1.Controls.Add(this.label8);
			this.frmFrame1.Controls.Add(this.txtScaleX);
			this.frmFrame1.Controls.Add(this.label9);
			this.frmFrame1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame1.Dock")));
			this.frmFrame1.Enabled = ((bool)(resources.GetObject("frmFrame1.Enabled")));
			this.frmFrame1.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame1.Font")));
			this.frmFrame1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame1.ImeMode")));
			this.frmFrame1.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame1.Location")));
			this.frmFrame1.Name = "frmFrame1";
			this.frmFrame1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame1.RightToLeft")));
			this.frmFrame1.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame1.Size")));
			this.frmFrame1.TabIndex = ((int)(resources.GetObject("frmFrame1.TabIndex")));
			this.frmFrame1.TabStop = false;
			this.frmFrame1.Text = resources.GetString("frmFrame1.Text");
			this.frmFrame1.Visible = ((bool)(resources.GetObject("frmFrame1.Visible")));
			// 
			// txtScaleZ
			// 
			this.txtScaleZ.AccessibleDescription = ((string)(resources.GetObject("txtScaleZ.AccessibleDescription")));
			this.txtScaleZ.AccessibleName = ((string)(resources.GetObject("txtScaleZ.AccessibleName")));
			this.txtScaleZ.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtScaleZ.Anchor")));
			this.txtScaleZ.AutoSize = ((bool)(resources.GetObject("txtScaleZ.AutoSize")));
			this.txtScaleZ.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtScaleZ.BackgroundImage")));
			this.txtScaleZ.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtScaleZ.Dock")));
			this.txtScaleZ.Enabled = ((bool)(resources.GetObject("txtScaleZ.Enabled")));
			this.txtScaleZ.Font = ((System.Drawing.Font)(resources.GetObject("txtScaleZ.Font")));
			this.txtScaleZ.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtScaleZ.ImeMode")));
			this.txtScaleZ.Location = ((System.Drawing.Point)(resources.GetObject("txtScaleZ.Location")));
			this.txtScaleZ.MaxLength = ((int)(resources.GetObject("txtScaleZ.MaxLength")));
			this.txtScaleZ.Multiline = ((bool)(resources.GetObject("txtScaleZ.Multiline")));
			this.txtScaleZ.Name = "txtScaleZ";
			this.txtScaleZ.PasswordChar = ((char)(resources.GetObject("txtScaleZ.PasswordChar")));
			this.txtScaleZ.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtScaleZ.RightToLeft")));
			this.txtScaleZ.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtScaleZ.ScrollBars")));
			this.txtScaleZ.Size = ((System.Drawing.Size)(resources.GetObject("txtScaleZ.Size")));
			this.txtScaleZ.TabIndex = ((int)(resources.GetObject("txtScaleZ.TabIndex")));
			this.txtScaleZ.Text = resources.GetString("txtScaleZ.Text");
			this.txtScaleZ.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtScaleZ.TextAlign")));
			this.txtScaleZ.Visible = ((bool)(resources.GetObject("txtScaleZ.Visible")));
			this.txtScaleZ.WordWrap = ((bool)(resources.GetObject("txtScaleZ.WordWrap")));
			this.txtScaleZ.Enter += new System.EventHandler(this.txtScaleZ_Enter);
			// 
			// label7
			// 
			this.label7.AccessibleDescription = ((string)(resources.GetObject("label7.AccessibleDescription")));
			this.label7.AccessibleName = ((string)(resources.GetObject("label7.AccessibleName")));
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label7.Anchor")));
			this.label7.AutoSize = ((bool)(resources.GetObject("label7.AutoSize")));
			this.label7.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label7.Dock")));
			this.label7.Enabled = ((bool)(resources.GetObject("label7.Enabled")));
			this.label7.Font = ((System.Drawing.Font)(resources.GetObject("label7.Font")));
			this.label7.Image = ((System.Drawing.Image)(resources.GetObject("label7.Image")));
			this.label7.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label7.ImageAlign")));
			this.label7.ImageIndex = ((int)(resources.GetObject("label7.ImageIndex")));
			this.label7.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label7.ImeMode")));
			this.label7.Location = ((System.Drawing.Point)(resources.GetObject("label7.Location")));
			this.label7.Name = "label7";
			this.label7.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label7.RightToLeft")));
			this.label7.Size = ((System.Drawing.Size)(resources.GetObject("label7.Size")));
			this.label7.TabIndex = ((int)(resources.GetObject("label7.TabIndex")));
			this.label7.Text = resources.GetString("label7.Text");
			this.label7.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label7.TextAlign")));
			this.label7.Visible = ((bool)(resources.GetObject("label7.Visible")));
			// 
			// txtScaleY
			// 
			this.txtScaleY.AccessibleDescription = ((string)(resources.GetObject("txtScaleY.AccessibleDescription")));
			this.txtScaleY.AccessibleName = ((string)(resources.GetObject("txtScaleY.AccessibleName")));
			this.txtScaleY.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtScaleY.Anchor")));
			this.txtScaleY.AutoSize = ((bool)(resources.GetObject("txtScaleY.AutoSize")));
			this.txtScaleY.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtScaleY.BackgroundImage")));
			this.txtScaleY.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtScaleY.Dock")));
			this.txtScaleY.Enabled = ((bool)(resources.GetObject("txtScaleY.Enabled")));
			this.txtScaleY.Font = ((System.Drawing.Font)(resources.GetObject("txtScaleY.Font")));
			this.txtScaleY.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtScaleY.ImeMode")));
			this.txtScaleY.Location = ((System.Drawing.Point)(resources.GetObject("txtScaleY.Location")));
			this.txtScaleY.MaxLength = ((int)(resources.GetObject("txtScaleY.MaxLength")));
			this.txtScaleY.Multiline = ((bool)(resources.GetObject("txtScaleY.Multiline")));
			this.txtScaleY.Name = "txtScaleY";
			this.txtScaleY.PasswordChar = ((char)(resources.GetObject("txtScaleY.PasswordChar")));
			this.txtScaleY.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtScaleY.RightToLeft")));
			this.txtScaleY.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtScaleY.ScrollBars")));
			this.txtScaleY.Size = ((System.Drawing.Size)(resources.GetObject("txtScaleY.Size")));
			this.txtScaleY.TabIndex = ((int)(resources.GetObject("txtScaleY.TabIndex")));
			this.txtScaleY.Text = resources.GetString("txtScaleY.Text");
			this.txtScaleY.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtScaleY.TextAlign")));
			this.txtScaleY.Visible = ((bool)(resources.GetObject("txtScaleY.Visible")));
			this.txtScaleY.WordWrap = ((bool)(resources.GetObject("txtScaleY.WordWrap")));
			this.txtScaleY.Enter += new System.EventHandler(this.txtScaleY_Enter);
			// 
			// label8
			// 
			this.label8.AccessibleDescription = ((string)(resources.GetObject("label8.AccessibleDescription")));
			this.label8.AccessibleName = ((string)(resources.GetObject("label8.AccessibleName")));
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label8.Anchor")));
			this.label8.AutoSize = ((bool)(resources.GetObject("label8.AutoSize")));
			this.label8.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label8.Dock")));
			this.label8.Enabled = ((bool)(resources.GetObject("label8.Enabled")));
			this.label8.Font = ((System.Drawing.Font)(resources.GetObject("label8.Font")));
			this.label8.Image = ((System.Drawing.Image)(resources.GetObject("label8.Image")));
			this.label8.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label8.ImageAlign")));
			this.label8.ImageIndex = ((int)(resources.GetObject("label8.ImageIndex")));
			this.label8.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label8.ImeMode")));
			this.label8.Location = ((System.Drawing.Point)(resources.GetObject("label8.Location")));
			this.label8.Name = "label8";
			this.label8.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label8.RightToLeft")));
			this.label8.Size = ((System.Drawing.Size)(resources.GetObject("label8.Size")));
			this.label8.TabIndex = ((int)(resources.GetObject("label8.TabIndex")));
			this.label8.Text = resources.GetString("label8.Text");
			this.label8.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label8.TextAlign")));
			this.label8.Visible = ((bool)(resources.GetObject("label8.Visible")));
			// 
			// txtScaleX
			// 
			this.txtScaleX.AccessibleDescription = ((string)(resources.GetObject("txtScaleX.AccessibleDescription")));
			this.txtScaleX.AccessibleName = ((string)(resources.GetObject("txtScaleX.AccessibleName")));
			this.txtScaleX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtScaleX.Anchor")));
			this.txtScaleX.AutoSize = ((bool)(resources.GetObject("txtScaleX.AutoSize")));
			this.txtScaleX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtScaleX.BackgroundImage")));
			this.txtScaleX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtScaleX.Dock")));
			this.txtScaleX.Enabled = ((bool)(resources.GetObject("txtScaleX.Enabled")));
			this.txtScaleX.Font = ((System.Drawing.Font)(resources.GetObject("txtScaleX.Font")));
			this.txtScaleX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtScaleX.ImeMode")));
			this.txtScaleX.Location = ((System.Drawing.Point)(resources.GetObject("txtScaleX.Location")));
			this.txtScaleX.MaxLength = ((int)(resources.GetObject("txtScaleX.MaxLength")));
			this.txtScaleX.Multiline = ((bool)(resources.GetObject("txtScaleX.Multiline")));
			this.txtScaleX.Name = "txtScaleX";
			this.txtScaleX.PasswordChar = ((char)(resources.GetObject("txtScaleX.PasswordChar")));
			this.txtScaleX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtScaleX.RightToLeft")));
			this.txtScaleX.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtScaleX.ScrollBars")));
			this.txtScaleX.Size = ((System.Drawing.Size)(resources.GetObject("txtScaleX.Size")));
			this.txtScaleX.TabIndex = ((int)(resources.GetObject("txtScaleX.TabIndex")));
			this.txtScaleX.Text = resources.GetString("txtScaleX.Text");
			this.txtScaleX.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtScaleX.TextAlign")));
			this.txtScaleX.Visible = ((bool)(resources.GetObject("txtScaleX.Visible")));
			this.txtScaleX.WordWrap = ((bool)(resources.GetObject("txtScaleX.WordWrap")));
			this.txtScaleX.Enter += new System.EventHandler(this.txtScaleX_Enter);
			// 
			// label9
			// 
			this.label9.AccessibleDescription = ((string)(resources.GetObject("label9.AccessibleDescription")));
			this.label9.AccessibleName = ((string)(resources.GetObject("label9.AccessibleName")));
			this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label9.Anchor")));
			this.label9.AutoSize = ((bool)(resources.GetObject("label9.AutoSize")));
			this.label9.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label9.Dock")));
			this.label9.Enabled = ((bool)(resources.GetObject("label9.Enabled")));
			this.label9.Font = ((System.Drawing.Font)(resources.GetObject("label9.Font")));
			this.label9.Image = ((System.Drawing.Image)(resources.GetObject("label9.Image")));
			this.label9.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label9.ImageAlign")));
			this.label9.ImageIndex = ((int)(resources.GetObject("label9.ImageIndex")));
			this.label9.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label9.ImeMode")));
			this.label9.Location = ((System.Drawing.Point)(resources.GetObject("label9.Location")));
			this.label9.Name = "label9";
			this.label9.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label9.RightToLeft")));
			this.label9.Size = ((System.Drawing.Size)(resources.GetObject("label9.Size")));
			this.label9.TabIndex = ((int)(resources.GetObject("label9.TabIndex")));
			this.label9.Text = resources.GetString("label9.Text");
			this.label9.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label9.TextAlign")));
			this.label9.Visible = ((bool)(resources.GetObject("label9.Visible")));
			// 
			// frmFrame2
			// 
			this.frmFrame2.AccessibleDescription = ((string)(resources.GetObject("frmFrame2.AccessibleDescription")));
			this.frmFrame2.AccessibleName = ((string)(resources.GetObject("frmFrame2.AccessibleName")));
			this.frmFrame2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame2.Anchor")));
			this.frmFrame2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame2.BackgroundImage")));
			this.frmFrame2.Controls.Add(this.lstProjectionsOUT);
			this.frmFrame2.Controls.Add(this.lblMessageOUT);
			this.frmFrame2.Controls.Add(this.lstProjectionsINN);
			this.frmFrame2.Controls.Add(this.lblMessageINN);
			this.frmFrame2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame2.Dock")));
			this.frmFrame2.Enabled = ((bool)(resources.GetObject("frmFrame2.Enabled")));
			this.frmFrame2.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame2.Font")));
			this.frmFrame2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame2.ImeMode")));
			this.frmFrame2.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame2.Location")));
			this.frmFrame2.Name = "frmFrame2";
			this.frmFrame2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame2.RightToLeft")));
			this.frmFrame2.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame2.Size")));
			this.frmFrame2.TabIndex = ((int)(resources.GetObject("frmFrame2.TabIndex")));
			this.frmFrame2.TabStop = false;
			this.frmFrame2.Text = resources.GetString("frmFrame2.Text");
			this.frmFrame2.Visible = ((bool)(resources.GetObject("frmFrame2.Visible")));
			// 
			// lstProjectionsOUT
			// 
			this.lstProjectionsOUT.AccessibleDescription = ((string)(resources.GetObject("lstProjectionsOUT.AccessibleDescription")));
			this.lstProjectionsOUT.AccessibleName = ((string)(resources.GetObject("lstProjectionsOUT.AccessibleName")));
			this.lstProjectionsOUT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstProjectionsOUT.Anchor")));
			this.lstProjectionsOUT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstProjectionsOUT.BackgroundImage")));
			this.lstProjectionsOUT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstProjectionsOUT.Dock")));
			this.lstProjectionsOUT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstProjectionsOUT.Enabled = ((bool)(resources.GetObject("lstProjectionsOUT.Enabled")));
			this.lstProjectionsOUT.Font = ((System.Drawing.Font)(resources.GetObject("lstProjectionsOUT.Font")));
			this.lstProjectionsOUT.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lstProjectionsOUT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstProjectionsOUT.ImeMode")));
			this.lstProjectionsOUT.IntegralHeight = ((bool)(resources.GetObject("lstProjectionsOUT.IntegralHeight")));
			this.lstProjectionsOUT.ItemHeight = ((int)(resources.GetObject("lstProjectionsOUT.ItemHeight")));
			this.lstProjectionsOUT.Location = ((System.Drawing.Point)(resources.GetObject("lstProjectionsOUT.Location")));
			this.lstProjectionsOUT.MaxDropDownItems = ((int)(resources.GetObject("lstProjectionsOUT.MaxDropDownItems")));
			this.lstProjectionsOUT.MaxLength = ((int)(resources.GetObject("lstProjectionsOUT.MaxLength")));
			this.lstProjectionsOUT.Name = "lstProjectionsOUT";
			this.lstProjectionsOUT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstProjectionsOUT.RightToLeft")));
			this.lstProjectionsOUT.Size = ((System.Drawing.Size)(resources.GetObject("lstProjectionsOUT.Size")));
			this.lstProjectionsOUT.TabIndex = ((int)(resources.GetObject("lstProjectionsOUT.TabIndex")));
			this.lstProjectionsOUT.Text = resources.GetString("lstProjectionsOUT.Text");
			this.lstProjectionsOUT.Visible = ((bool)(resources.GetObject("lstProjectionsOUT.Visible")));
			// 
			// lblMessageOUT
			// 
			this.lblMessageOUT.AccessibleDescription = ((string)(resources.GetObject("lblMessageOUT.AccessibleDescription")));
			this.lblMessageOUT.AccessibleName = ((string)(resources.GetObject("lblMessageOUT.AccessibleName")));
			this.lblMessageOUT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessageOUT.Anchor")));
			this.lblMessageOUT.AutoSize = ((bool)(resources.GetObject("lblMessageOUT.AutoSize")));
			this.lblMessageOUT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessageOUT.Dock")));
			this.lblMessageOUT.Enabled = ((bool)(resources.GetObject("lblMessageOUT.Enabled")));
			this.lblMessageOUT.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageOUT.Font")));
			this.lblMessageOUT.Image = ((System.Drawing.Image)(resources.GetObject("lblMessageOUT.Image")));
			this.lblMessageOUT.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageOUT.ImageAlign")));
			this.lblMessageOUT.ImageIndex = ((int)(resources.GetObject("lblMessageOUT.ImageIndex")));
			this.lblMessageOUT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessageOUT.ImeMode")));
			this.lblMessageOUT.Location = ((System.Drawing.Point)(resources.GetObject("lblMessageOUT.Location")));
			this.lblMessageOUT.Name = "lblMessageOUT";
			this.lblMessageOUT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessageOUT.RightToLeft")));
			this.lblMessageOUT.Size = ((System.Drawing.Size)(resources.GetObject("lblMessageOUT.Size")));
			this.lblMessageOUT.TabIndex = ((int)(resources.GetObject("lblMessageOUT.TabIndex")));
			this.lblMessageOUT.Text = resources.GetString("lblMessageOUT.Text");
			this.lblMessageOUT.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageOUT.TextAlign")));
			this.lblMessageOUT.Visible = ((bool)(resources.GetObject("lblMessageOUT.Visible")));
			// 
			// lstProjectionsINN
			// 
			this.lstProjectionsINN.AccessibleDescription = ((string)(resources.GetObject("lstProjectionsINN.AccessibleDescription")));
			this.lstProjectionsINN.AccessibleName = ((string)(resources.GetObject("lstProjectionsINN.AccessibleName")));
			this.lstProjectionsINN.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstProjectionsINN.Anchor")));
			this.lstProjectionsINN.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstProjectionsINN.BackgroundImage")));
			this.lstProjectionsINN.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstProjectionsINN.Dock")));
			this.lstProjectionsINN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstProjectionsINN.Enabled = ((bool)(resources.GetObject("lstProjectionsINN.Enabled")));
			this.lstProjectionsINN.Font = ((System.Drawing.Font)(resources.GetObject("lstProjectionsINN.Font")));
			this.lstProjectionsINN.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lstProjectionsINN.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstProjectionsINN.ImeMode")));
			this.lstProjectionsINN.IntegralHeight = ((bool)(resources.GetObject("lstProjectionsINN.IntegralHeight")));
			this.lstProjectionsINN.ItemHeight = ((int)(resources.GetObject("lstProjectionsINN.ItemHeight")));
			this.lstProjectionsINN.Location = ((System.Drawing.Point)(resources.GetObject("lstProjectionsINN.Location")));
			this.lstProjectionsINN.MaxDropDownItems = ((int)(resources.GetObject("lstProjectionsINN.MaxDropDownItems")));
			this.lstProjectionsINN.MaxLength = ((int)(resources.GetObject("lstProjectionsINN.MaxLength")));
			this.lstProjectionsINN.Name = "lstProjectionsINN";
			this.lstProjectionsINN.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstProjectionsINN.RightToLeft")));
			this.lstProjectionsINN.Size = ((System.Drawing.Size)(resources.GetObject("lstProjectionsINN.Size")));
			this.lstProjectionsINN.TabIndex = ((int)(resources.GetObject("lstProjectionsINN.TabIndex")));
			this.lstProjectionsINN.Text = resources.GetString("lstProjectionsINN.Text");
			this.lstProjectionsINN.Visible = ((bool)(resources.GetObject("lstProjectionsINN.Visible")));
			// 
			// lblMessageINN
			// 
			this.lblMessageINN.AccessibleDescription = ((string)(resources.GetObject("lblMessageINN.AccessibleDescription")));
			this.lblMessageINN.AccessibleName = ((string)(resources.GetObject("lblMessageINN.AccessibleName")));
			this.lblMessageINN.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessageINN.Anchor")));
			this.lblMessageINN.AutoSize = ((bool)(resources.GetObject("lblMessageINN.AutoSize")));
			this.lblMessageINN.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessageINN.Dock")));
			this.lblMessageINN.Enabled = ((bool)(resources.GetObject("lblMessageINN.Enabled")));
			this.lblMessageINN.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageINN.Font")));
			this.lblMessageINN.Image = ((System.Drawing.Image)(resources.GetObject("lblMessageINN.Image")));
			this.lblMessageINN.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageINN.ImageAlign")));
			this.lblMessageINN.ImageIndex = ((int)(resources.GetObject("lblMessageINN.ImageIndex")));
			this.lblMessageINN.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessageINN.ImeMode")));
			this.lblMessageINN.Location = ((System.Drawing.Point)(resources.GetObject("lblMessageINN.Location")));
			this.lblMessageINN.Name = "lblMessageINN";
			this.lblMessageINN.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessageINN.RightToLeft")));
			this.lblMessageINN.Size = ((System.Drawing.Size)(resources.GetObject("lblMessageINN.Size")));
			this.lblMessageINN.TabIndex = ((int)(resources.GetObject("lblMessageINN.TabIndex")));
			this.lblMessageINN.Text = resources.GetString("lblMessageINN.Text");
			this.lblMessageINN.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageINN.TextAlign")));
			this.lblMessageINN.Visible = ((bool)(resources.GetObject("lblMessageINN.Visible")));
			// 
			// chkMakeTo2D
			// 
			this.chkMakeTo2D.AccessibleDescription = ((string)(resources.GetObject("chkMakeTo2D.AccessibleDescription")));
			this.chkMakeTo2D.AccessibleName = ((string)(resources.GetObject("chkMakeTo2D.AccessibleName")));
			this.chkMakeTo2D.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkMakeTo2D.Anchor")));
			this.chkMakeTo2D.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkMakeTo2D.Appearance")));
			this.chkMakeTo2D.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkMakeTo2D.BackgroundImage")));
			this.chkMakeTo2D.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkMakeTo2D.CheckAlign")));
			this.chkMakeTo2D.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkMakeTo2D.Dock")));
			this.chkMakeTo2D.Enabled = ((bool)(resources.GetObject("chkMakeTo2D.Enabled")));
			this.chkMakeTo2D.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkMakeTo2D.FlatStyle")));
			this.chkMakeTo2D.Font = ((System.Drawing.Font)(resources.GetObject("chkMakeTo2D.Font")));
			this.chkMakeTo2D.Image = ((System.Drawing.Image)(resources.GetObject("chkMakeTo2D.Image")));
			this.chkMakeTo2D.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkMakeTo2D.ImageAlign")));
			this.chkMakeTo2D.ImageIndex = ((int)(resources.GetObject("chkMakeTo2D.ImageIndex")));
			this.chkMakeTo2D.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkMakeTo2D.ImeMode")));
			this.chkMakeTo2D.Location = ((System.Drawing.Point)(resources.GetObject("chkMakeTo2D.Location")));
			this.chkMakeTo2D.Name = "chkMakeTo2D";
			this.chkMakeTo2D.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkMakeTo2D.RightToLeft")));
			this.chkMakeTo2D.Size = ((System.Drawing.Size)(resources.GetObject("chkMakeTo2D.Size")));
			this.chkMakeTo2D.TabIndex = ((int)(resources.GetObject("chkMakeTo2D.TabIndex")));
			this.chkMakeTo2D.Text = resources.GetString("chkMakeTo2D.Text");
			this.chkMakeTo2D.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkMakeTo2D.TextAlign")));
			this.chkMakeTo2D.Visible = ((bool)(resources.GetObject("chkMakeTo2D.Visible")));
			// 
			// cGpcTransformerPage
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkMakeTo2D);
			this.Controls.Add(this.frmFrame2);
			this.Controls.Add(this.frmFrame1);
			this.Controls.Add(this.frmFrame0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcTransformerPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.frmFrame0.ResumeLayout(false);
			this.frmFrame1.ResumeLayout(false);
			this.frmFrame2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// Text Selection Routines
		private void txtPositionX_Enter(object sender, System.EventArgs e)
		{	
			// Selecting the whole text on entry means that typing replaces the old value instead
			// of appending to it; the other five Enter handlers do the same for their own boxes.
			txtPositionX.SelectAll();
		}

		private void txtPositionY_Enter(object sender, System.EventArgs e)
		{	
			txtPositionY.SelectAll();
		}

		private void txtPositionZ_Enter(object sender, System.EventArgs e)
		{	
			txtPositionZ.SelectAll();
		}

		private void txtScaleX_Enter(object sender, System.EventArgs e)
		{
			txtScaleX.SelectAll();
		}

		private void txtScaleY_Enter(object sender, System.EventArgs e)
		{
			txtScaleY.SelectAll();
		}

		private void txtScaleZ_Enter(object sender, System.EventArgs e)
		{
			txtScaleZ.SelectAll();
		}

		//Make To 2D Flag
		public bool PageMakeTo2D
		{
			get
			{
				// The checkbox holds the page-side flag; ObjectMakeTo2D holds the stored one.
				return chkMakeTo2D.Checked;
			}

			set
			{
				chkMakeTo2D.Checked = value;
			}
		}

		//Offset Values
		public tPoint3D PageOffset
		{
			get
			{
				double dX = ClassHelper.ToDouble(txtPositionX.Text);
				double dY = ClassHelper.ToDouble(txtPositionY.Text);
				double dZ = ClassHelper.ToDouble(txtPositionZ.Text);

				return new tPoint3D(dX, dY, dZ);
			}

			set
			{
				txtPositionX.Text = value.x.ToString();;
				txtPositionY.Text = value.y.ToString();;
				txtPositionZ.Text = value.z.ToString();;
			}
		}

		//Scale Values
		public tPoint3D PageScale
		{
			get
			{
				double dScaleX = ClassHelper.ToDouble(txtScaleX.Text);
				double dScaleY = ClassHelper.ToDouble(txtScaleY.Text);
				double dScaleZ = ClassHelper.ToDouble(txtScaleZ.Text);

				// A scale of zero or less falls back to 1, so typing "0" or "-2" yields 1 and
				// UpdateData never stores a non-positive scale.
				if(dScaleX <= 0) dScaleX = 1;
				if(dScaleY <= 0) dScaleY = 1;
				if(dScaleZ <= 0) dScaleZ = 1;

				return new tPoint3D(dScaleX, dScaleY, dScaleZ);
			}

			set
			{
				txtScaleX.Text = value.x.ToString();;
				txtScaleY.Text = value.y.ToString();;
				txtScaleZ.Text = value.z.ToString();;
			}
		}

		/// <summary>
		/// For getting and setting the attributes from the Transformed Object..
		/// </summary>
		public bool ObjectMakeTo2D
		{
			get
			{
				// The stored value is converted to an integer and any nonzero value counts as
				// true, so a stored 2 reads as checked.
				return (Convert.ToInt32(m_oRefObject.GetParameter("MakeTo2D").Value) == 0 ? false : true);
			}
			set
			{
				// The flag is always stored as the integer 1 or 0, never as a bool.
				m_oRefObject.GetParameter("MakeTo2D").Value = (value ? 1 : 0);
			}
		}

		/// <summary>
		/// For getting and setting the attributes from the Transformed Object..
		/// </summary>
		public tPoint3D ObjectOffset
		{
			get
			{
				double dX = ClassHelper.ToDouble(m_oRefObject.GetParameter("xOffset").Value);
				double dY = ClassHelper.ToDouble(m_oRefObject.GetParameter("yOffset").Value);
				double dZ = ClassHelper.ToDouble(m_oRefObject.GetParameter("zOffset").Value);

				return new tPoint3D(dX, dY, dZ);
			}
			set
			{
				// Each axis is written into its own named parameter as a double.
				m_oRefObject.GetParameter("xOffset").Value = value.x;
				m_oRefObject.GetParameter("yOffset").Value = value.y;
				m_oRefObject.GetParameter("zOffset").Value = value.z;
			}
		}

		/// <summary>
		/// For getting and setting the attributes from the Transformed Object..
		/// </summary>
		public tPoint3D ObjectScale
		{
			get
			{
				double dXScale = ClassHelper.ToDouble(m_oRefObject.GetParameter("xScale").Value);
				double dYScale = ClassHelper.ToDouble(m_oRefObject.GetParameter("yScale").Value);
				double dZScale = ClassHelper.ToDouble(m_oRefObject.GetParameter("zScale").Value);

				// This is the same clamp as in PageScale. A stored 0 reads as 1, Initialize shows
				// 1, and IsDirty then sees no difference.
				if(dXScale <= 0) dXScale = 1;
				if(dYScale <= 0) dYScale = 1;
				if(dZScale <= 0) dZScale = 1;

				return new tPoint3D(dXScale, dYScale, dZScale);
			}

			set
			{
				m_oRefObject.GetParameter("xScale").Value = value.x;
				m_oRefObject.GetParameter("yScale").Value = value.y;
				m_oRefObject.GetParameter("zScale").Value = value.z;
			}
		}

		/// <summary>
		///		Returns the Title of this page.. When you are writing your own 
		///		user interface, you can have more useful descriptions than the 
		///		object type - which is all that the Pages receive from the calling 
		///		program...
		///</summary>
		public override string GetTitle()
		{
			// The title is a resource string looked up through the ResourceHelper that the
			// constructor set up.
			return ResourceHelper.GetString("Application.Description");			
		}

		/// <summary>
		///		Determines if the data has been changed on the property sheet - and if so, 
		///		the calling application will then have to call UpdateData() for the property 
		///		sheet to copy your changes - or CancelData() to cancel out.
		/// </summary>
		public override bool IsDirty()
		{
			// The checks run in order and stop at the first difference; offset and scale rely on
			// tPoint3D's != operator.
			if(ObjectOffset != PageOffset)		return true;
			if(ObjectScale != PageScale)		return true;
			if(ObjectMakeTo2D != PageMakeTo2D)	return true;

			// The stored projection setting is cast to int and compared with the system currently
			// chosen in each drop-down list.
			if((int) m_oRefObject.GetParameter("InputSRS").Value != SystemConverter.GetSystemSelected(lstProjectionsINN))	return true;
			if((int) m_oRefObject.GetParameter("OutputSRS").Value != SystemConverter.GetSystemSelected(lstProjectionsOUT))	return true;

			return false;
		}

		/// <summary>
		///		Show the data in the Page. This function is called to initialize the 
		///		Page with the Object's current values.
		///</summary>
		public override void Initialize()
		{
			if(m_oRefObject == null)	return;

			// The text boxes and checkbox are loaded from the transformer first, and then each
			// projection list is filled with the stored InputSRS or OutputSRS value passed in.
			PageOffset = ObjectOffset;
			PageScale = ObjectScale;
			PageMakeTo2D = ObjectMakeTo2D;

			//Initializing the Projections.
			SystemConverter.FillAvailableSystems(this.lstProjectionsINN, true, (int) m_oRefObject.GetParameter("InputSRS").Value);
			SystemConverter.FillAvailableSystems(this.lstProjectionsOUT, true, (int) m_oRefObject.GetParameter("OutputSRS").Value);
		}

		/// <summary>
		///		Update the Object with the data from the Page. This function is called 
		///		to copy the Page values into the Object for persistence or upon command 
		///		from the property sheet save.
		///</summary>
		public override void UpdateData()
		{
			if(m_oRefObject == null)	return;

			// Assigning through the Object properties writes each axis and the flag into the
			// transformer's parameters, with scale already clamped by PageScale.
			ObjectOffset = PageOffset;
			ObjectScale = PageScale;
			ObjectMakeTo2D = PageMakeTo2D;

			//Updating Projections
			m_oRefObject.GetParameter("InputSRS").Value = SystemConverter.GetSystemSelected(this.lstProjectionsINN);
			m_oRefObject.GetParameter("OutputSRS").Value = SystemConverter.GetSystemSelected(this.lstProjectionsOUT);
			// This writes the same 1 or 0 that ObjectMakeTo2D stored above, taken straight from
			// the checkbox.
			m_oRefObject.GetParameter("MakeTo2D").Value = (chkMakeTo2D.Checked ? 1 : 0);
		}

		/// <summary>
		///		Abandon changes made in the page and revert to the Object's stored values. 
		///		Although the Page should continue to have the user's changes, subsequent 
		///		calls to IsDirty() must return FALSE.
		///</summary>
		public override void CancelData()
		{				
		}
		
		/// <summary>
		///		Called from the external program when the property sheet wants to know 
		///		if this page is the page responsible for handling the current open 
		///		object.
		///</summary>
		public override bool HandleObject(object oRefObject)
		{
			// The operand is typed object, so this compares references: only the exact transformer
			// instance given to the constructor is handled by this page.
			return m_oRefObject == oRefObject;
		}
	}
}
