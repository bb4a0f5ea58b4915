/*
 * A modal dialog reused for several coordinate-entry tasks: entering a point, a distance, a
 * rotation (a point plus an angle), a distance plus an angle, or a scale (a point plus a factor).
 * Each static Input* method builds the form through chained constructors that prefill the X/Y/Z
 * boxes and the optional value box. It then sets the title and helper label, shows the form
 * modally and TopMost, and on OK parses the text back into its ref parameters. On Cancel the ref
 * values are left untouched. Angles cross the boundary in radians but are edited in degrees, and
 * the SRS combo appears only when a nonzero input SRS code is passed.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace LORVETEC.Forms
{
	/// <summary>
	/// Form whose controls are laid out from resources; the static methods below are its intended
	/// entry points and read the private text boxes directly after the dialog closes.
	/// </summary>
	internal class PointDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdAccept;
		private System.Windows.Forms.TextBox txtPositionZ;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtPositionY;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtPositionX;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox frmSeparator;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.Label lblRotationMsg;
		private System.Windows.Forms.Label lblDisangleMsg;
		private System.Windows.Forms.Label lblDistanceMsg;
		private System.Windows.Forms.Label lblScaleMsg;
		private System.Windows.Forms.Label lblRotation;
		private System.Windows.Forms.Label lblScale;
		private System.Windows.Forms.GroupBox frmSeparator1;
		private System.Windows.Forms.ComboBox lstProjectionsOBJ;
		private System.Windows.Forms.Label lblMessageOBJ;
		
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Forces a period as decimal separator when formatting values
		/// </summary>
		private System.Globalization.CultureInfo m_oEngCultureInfo = new System.Globalization.CultureInfo("en-us");

		/// <summary>
		/// Starts false, so the first assignment of true to ShowSpatialSRS is what fills the
		/// projection list and enlarges the form.
		/// </summary>
		private bool m_bShowSpatialSRS;
		public PointDlg()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// When Z is disabled the box shows "0" whatever the point's z is; callers read Z back only
		/// when bEnableZ is true, so the caller's z survives.
		/// </summary>
		public PointDlg(LORVETEC.Graphics.GeomEngine.tPoint3D oInputPt, bool bEnableZ) : this()
		{
			txtPositionX.Text = oInputPt.x.ToString(this.m_oEngCultureInfo);
			txtPositionY.Text = oInputPt.y.ToString(this.m_oEngCultureInfo);
			txtPositionZ.Text = bEnableZ ? oInputPt.z.ToString(this.m_oEngCultureInfo) : "0"; 
			
			txtPositionZ.Enabled = bEnableZ;
		}
		
		/// <summary>
		/// The value box is made visible only through this constructor, so only the rotation and
		/// scale dialogs show it.
		/// </summary>
		public PointDlg(LORVETEC.Graphics.GeomEngine.tPoint3D oInputPt, double dValue, bool bEnableZ) : 
			this(oInputPt, bEnableZ)
		{
			txtValue.Text = dValue.ToString(this.m_oEngCultureInfo);
			txtValue.Visible = true;
		}

		/// <summary>
		/// Disabling Y as well leaves X as the only editable coordinate, which the
		/// distance-and-angle variant uses to hold a plain distance.
		/// </summary>
		public PointDlg(LORVETEC.Graphics.GeomEngine.tPoint3D oInputPt, double dValue, bool bEnableY, bool bEnableZ) : 
			this(oInputPt, dValue, bEnableZ)
		{
			txtPositionY.Enabled = bEnableY;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PointDlg));
			this.pctPictureBox = new System.Windows.Forms.PictureBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdAccept = new System.Windows.Forms.Button();
			this.txtPositionZ = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtPositionY = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPositionX = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblDistanceMsg = new System.Windows.Forms.Label();
			this.frmSeparator = new System.Windows.Forms.GroupBox();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.lblRotation = new System.Windows.Forms.Label();
			this.lblRotationMsg = new System.Windows.Forms.Label();
			this.lblDisangleMsg = new System.Windows.Forms.Label();
			this.lblScaleMsg = new System.Windows.Forms.Label();
			this.lblScale = new System.Windows.Forms.Label();
			this.frmSeparator1 = new System.Windows.Forms.GroupBox();
			this.lstProjectionsOBJ = new System.Windows.Forms.ComboBox();
			this.lblMessageOBJ = new System.Windows.Forms.Label();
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
			// txtPositionZ
			// 
			this.txtPositionZ.AccessibleDescription = resources.GetString("txtPositionZ.AccessibleDescription");
			this.txtPositionZ.AccessibleName = resources.GetString("txtPositionZ.AccessibleName");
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
			this.label3.AccessibleDescription = resources.GetString("label3.AccessibleDescription");
			this.label3.AccessibleName = resources.GetString("label3.AccessibleName");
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
			this.txtPositionY.AccessibleDescription = resources.GetString("txtPositionY.AccessibleDescription");
			this.txtPositionY.AccessibleName = resources.GetString("txtPositionY.AccessibleName");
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
			this.label2.AccessibleDescription = resources.GetString("label2.AccessibleDescription");
			this.label2.AccessibleName = resources.GetString("label2.AccessibleName");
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
			this.txtPositionX.AccessibleDescription = resources.GetString("txtPositionX.AccessibleDescription");
			this.txtPositionX.AccessibleName = resources.GetString("txtPositionX.AccessibleName");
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
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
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
			// lblDistanceMsg
			// 
			this.lblDistanceMsg.AccessibleDescription = resources.GetString("lblDistanceMsg.AccessibleDescription");
			this.lblDistanceMsg.AccessibleName = resources.GetString("lblDistanceMsg.AccessibleName");
			this.lblDistanceMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDistanceMsg.Anchor")));
			this.lblDistanceMsg.AutoSize = ((bool)(resources.GetObject("lblDistanceMsg.AutoSize")));
			this.lblDistanceMsg.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDistanceMsg.Dock")));
			this.lblDistanceMsg.Enabled = ((bool)(resources.GetObject("lblDistanceMsg.Enabled")));
			this.lblDistanceMsg.Font = ((System.Drawing.Font)(resources.GetObject("lblDistanceMsg.Font")));
			this.lblDistanceMsg.Image = ((System.Drawing.Image)(resources.GetObject("lblDistanceMsg.Image")));
			this.lblDistanceMsg.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDistanceMsg.ImageAlign")));
			this.lblDistanceMsg.ImageIndex = ((int)(resources.GetObject("lblDistanceMsg.ImageIndex")));
			this.lblDistanceMsg.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDistanceMsg.ImeMode")));
			this.lblDistanceMsg.Location = ((System.Drawing.Point)(resources.GetObject("lblDistanceMsg.Location")));
			this.lblDistanceMsg.Name = "lblDistanceMsg";
			this.lblDistanceMsg.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDistanceMsg.RightToLeft")));
			this.lblDistanceMsg.Size = ((System.Drawing.Size)(resources.GetObject("lblDistanceMsg.Size")));
			this.lblDistanceMsg.TabIndex = ((int)(resources.GetObject("lblDistanceMsg.TabIndex")));
			this.lblDistanceMsg.Text = resources.GetString("lblDistanceMsg.Text");
			this.lblDistanceMsg.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDistanceMsg.TextAlign")));
			this.lblDistanceMsg.Visible = ((bool)(resources.GetObject("lblDistanceMsg.Visible")));
			// 
			// frmSeparator
			// 
			this.frmSeparator.AccessibleDescription = resources.GetString("frmSeparator.AccessibleDescription");
			this.frmSeparator.AccessibleName = resources.GetString("frmSeparator.AccessibleName");
			this.frmSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmSeparator.Anchor")));
			this.frmSeparator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmSeparator.BackgroundImage")));
			this.frmSeparator.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmSeparator.Dock")));
			this.frmSeparator.Enabled = ((bool)(resources.GetObject("frmSeparator.Enabled")));
			this.frmSeparator.Font = ((System.Drawing.Font)(resources.GetObject("frmSeparator.Font")));
			this.frmSeparator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmSeparator.ImeMode")));
			this.frmSeparator.Location = ((System.Drawing.Point)(resources.GetObject("frmSeparator.Location")));
			this.frmSeparator.Name = "frmSeparator";
			this.frmSeparator.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmSeparator.RightToLeft")));
			this.frmSeparator.Size = ((System.Drawing.Size)(resources.GetObject("frmSeparator.Size")));
			this.frmSeparator.TabIndex = ((int)(resources.GetObject("frmSeparator.TabIndex")));
			this.frmSeparator.TabStop = false;
			this.frmSeparator.Text = resources.GetString("frmSeparator.Text");
			this.frmSeparator.Visible = ((bool)(resources.GetObject("frmSeparator.Visible")));
			// 
			// txtValue
			// 
			this.txtValue.AccessibleDescription = resources.GetString("txtValue.AccessibleDescription");
			this.txtValue.AccessibleName = resources.GetString("txtValue.AccessibleName");
			this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtValue.Anchor")));
			this.txtValue.AutoSize = ((bool)(resources.GetObject("txtValue.AutoSize")));
			this.txtValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtValue.BackgroundImage")));
			this.txtValue.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtValue.Dock")));
			this.txtValue.Enabled = ((bool)(resources.GetObject("txtValue.Enabled")));
			this.txtValue.Font = ((System.Drawing.Font)(resources.GetObject("txtValue.Font")));
			this.txtValue.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtValue.ImeMode")));
			this.txtValue.Location = ((System.Drawing.Point)(resources.GetObject("txtValue.Location")));
			this.txtValue.MaxLength = ((int)(resources.GetObject("txtValue.MaxLength")));
			this.txtValue.Multiline = ((bool)(resources.GetObject("txtValue.Multiline")));
			this.txtValue.Name = "txtValue";
			this.txtValue.PasswordChar = ((char)(resources.GetObject("txtValue.PasswordChar")));
			this.txtValue.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtValue.RightToLeft")));
			this.txtValue.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtValue.ScrollBars")));
			this.txtValue.Size = ((System.Drawing.Size)(resources.GetObject("txtValue.Size")));
			this.txtValue.TabIndex = ((int)(resources.GetObject("txtValue.TabIndex")));
			this.txtValue.Text = resources.GetString("txtValue.Text");
			this.txtValue.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtValue.TextAlign")));
			this.txtValue.Visible = ((bool)(resources.GetObject("txtValue.Visible")));
			this.txtValue.WordWrap = ((bool)(resources.GetObject("txtValue.WordWrap")));
			this.txtValue.Enter += new System.EventHandler(this.txtValue_Enter);
			// 
			// lblRotation
			// 
			this.lblRotation.AccessibleDescription = resources.GetString("lblRotation.AccessibleDescription");
			this.lblRotation.AccessibleName = resources.GetString("lblRotation.AccessibleName");
			this.lblRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblRotation.Anchor")));
			this.lblRotation.AutoSize = ((bool)(resources.GetObject("lblRotation.AutoSize")));
			this.lblRotation.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblRotation.Dock")));
			this.lblRotation.Enabled = ((bool)(resources.GetObject("lblRotation.Enabled")));
			this.lblRotation.Font = ((System.Drawing.Font)(resources.GetObject("lblRotation.Font")));
			this.lblRotation.Image = ((System.Drawing.Image)(resources.GetObject("lblRotation.Image")));
			this.lblRotation.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRotation.ImageAlign")));
			this.lblRotation.ImageIndex = ((int)(resources.GetObject("lblRotation.ImageIndex")));
			this.lblRotation.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblRotation.ImeMode")));
			this.lblRotation.Location = ((System.Drawing.Point)(resources.GetObject("lblRotation.Location")));
			this.lblRotation.Name = "lblRotation";
			this.lblRotation.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblRotation.RightToLeft")));
			this.lblRotation.Size = ((System.Drawing.Size)(resources.GetObject("lblRotation.Size")));
			this.lblRotation.TabIndex = ((int)(resources.GetObject("lblRotation.TabIndex")));
			this.lblRotation.Text = resources.GetString("lblRotation.Text");
			this.lblRotation.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRotation.TextAlign")));
			this.lblRotation.Visible = ((bool)(resources.GetObject("lblRotation.Visible")));
			// 
			// lblRotationMsg
			// 
			this.lblRotationMsg.AccessibleDescription = resources.GetString("lblRotationMsg.AccessibleDescription");
			this.lblRotationMsg.AccessibleName = resources.GetString("lblRotationMsg.AccessibleName");
			this.lblRotationMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblRotationMsg.Anchor")));
			this.lblRotationMsg.AutoSize = ((bool)(resources.GetObject("lblRotationMsg.AutoSize")));
			this.lblRotationMsg.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblRotationMsg.Dock")));
			this.lblRotationMsg.Enabled = ((bool)(resources.GetObject("lblRotationMsg.Enabled")));
			this.lblRotationMsg.Font = ((System.Drawing.Font)(resources.GetObject("lblRotationMsg.Font")));
			this.lblRotationMsg.Image = ((System.Drawing.Image)(resources.GetObject("lblRotationMsg.Image")));
			this.lblRotationMsg.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRotationMsg.ImageAlign")));
			this.lblRotationMsg.ImageIndex = ((int)(resources.GetObject("lblRotationMsg.ImageIndex")));
			this.lblRotationMsg.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblRotationMsg.ImeMode")));
			this.lblRotationMsg.Location = ((System.Drawing.Point)(resources.GetObject("lblRotationMsg.Location")));
			this.lblRotationMsg.Name = "lblRotationMsg";
			this.lblRotationMsg.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblRotationMsg.RightToLeft")));
			this.lblRotationMsg.Size = ((System.Drawing.Size)(resources.GetObject("lblRotationMsg.Size")));
			this.lblRotationMsg.TabIndex = ((int)(resources.GetObject("lblRotationMsg.TabIndex")));
			this.lblRotationMsg.Text = resources.GetString("lblRotationMsg.Text");
			this.lblRotationMsg.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRotationMsg.TextAlign")));
			this.lblRotationMsg.Visible = ((bool)(resources.GetObject("lblRotationMsg.Visible")));
			// 
			// lblDisangleMsg
			// 
			this.lblDisangleMsg.AccessibleDescription = resources.GetString("lblDisangleMsg.AccessibleDescription");
			this.lblDisangleMsg.AccessibleName = resources.GetString("lblDisangleMsg.AccessibleName");
			this.lblDisangleMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDisangleMsg.Anchor")));
			this.lblDisangleMsg.AutoSize = ((bool)(resources.GetObject("lblDisangleMsg.AutoSize")));
			this.lblDisangleMsg.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDisangleMsg.Dock")));
			this.lblDisangleMsg.Enabled = ((bool)(resources.GetObject("lblDisangleMsg.Enabled")));
			this.lblDisangleMsg.Font = ((System.Drawing.Font)(resources.GetObject("lblDisangleMsg.Font")));
			this.lblDisangleMsg.Image = ((System.Drawing.Image)(resources.GetObject("lblDisangleMsg.Image")));
			this.lblDisangleMsg.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDisangleMsg.ImageAlign")));
			this.lblDisangleMsg.ImageIndex = ((int)(resources.GetObject("lblDisangleMsg.ImageIndex")));
			this.lblDisangleMsg.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDisangleMsg.ImeMode")));
			this.lblDisangleMsg.Location = ((System.Drawing.Point)(resources.GetObject("lblDisangleMsg.Location")));
			this.lblDisangleMsg.Name = "lblDisangleMsg";
			this.lblDisangleMsg.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDisangleMsg.RightToLeft")));
			this.lblDisangleMsg.Size = ((System.Drawing.Size)(resources.GetObject("lblDisangleMsg.Size")));
			this.lblDisangleMsg.TabIndex = ((int)(resources.GetObject("lblDisangleMsg.TabIndex")));
			this.lblDisangleMsg.Text = resources.GetString("lblDisangleMsg.Text");
			this.lblDisangleMsg.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDisangleMsg.TextAlign")));
			this.lblDisangleMsg.Visible = ((bool)(resources.GetObject("lblDisangleMsg.Visible")));
			// 
			// lblScaleMsg
			// 
			this.lblScaleMsg.AccessibleDescription = resources.GetString("lblScaleMsg.AccessibleDescription");
			this.lblScaleMsg.AccessibleName = resources.GetString("lblScaleMsg.AccessibleName");
			this.lblScaleMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblScaleMsg.Anchor")));
			this.lblScaleMsg.AutoSize = ((bool)(resources.GetObject("lblScaleMsg.AutoSize")));
			this.lblScaleMsg.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblScaleMsg.Dock")));
			this.lblScaleMsg.Enabled = ((bool)(resources.GetObject("lblScaleMsg.Enabled")));
			this.lblScaleMsg.Font = ((System.Drawing.Font)(resources.GetObject("lblScaleMsg.Font")));
			this.lblScaleMsg.Image = ((System.Drawing.Image)(resources.GetObject("lblScaleMsg.Image")));
			this.lblScaleMsg.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblScaleMsg.ImageAlign")));
			this.lblScaleMsg.ImageIndex = ((int)(resources.GetObject("lblScaleMsg.ImageIndex")));
			this.lblScaleMsg.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblScaleMsg.ImeMode")));
			this.lblScaleMsg.Location = ((System.Drawing.Point)(resources.GetObject("lblScaleMsg.Location")));
			this.lblScaleMsg.Name = "lblScaleMsg";
			this.lblScaleMsg.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblScaleMsg.RightToLeft")));
			this.lblScaleMsg.Size = ((System.Drawing.Size)(resources.GetObject("lblScaleMsg.Size")));
			this.lblScaleMsg.TabIndex = ((int)(resources.GetObject("lblScaleMsg.TabIndex")));
			this.lblScaleMsg.Text = resources.GetString("lblScaleMsg.Text");
			this.lblScaleMsg.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblScaleMsg.TextAlign")));
			this.lblScaleMsg.Visible = ((bool)(resources.GetObject("lblScaleMsg.Visible")));
			// 
			// lblScale
			// 
			this.lblScale.AccessibleDescription = resources.GetString("lblScale.AccessibleDescription");
			this.lblScale.AccessibleName = resources.GetString("lblScale.AccessibleName");
			this.lblScale.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblScale.Anchor")));
			this.lblScale.AutoSize = ((bool)(resources.GetObject("lblScale.AutoSize")));
			this.lblScale.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblScale.Dock")));
			this.lblScale.Enabled = ((bool)(resources.GetObject("lblScale.Enabled")));
			this.lblScale.Font = ((System.Drawing.Font)(resources.GetObject("lblScale.Font")));
			this.lblScale.Image = ((System.Drawing.Image)(resources.GetObject("lblScale.Image")));
			this.lblScale.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblScale.ImageAlign")));
			this.lblScale.ImageIndex = ((int)(resources.GetObject("lblScale.ImageIndex")));
			this.lblScale.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblScale.ImeMode")));
			this.lblScale.Location = ((System.Drawing.Point)(resources.GetObject("lblScale.Location")));
			this.lblScale.Name = "lblScale";
			this.lblScale.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblScale.RightToLeft")));
			this.lblScale.Size = ((System.Drawing.Size)(resources.GetObject("lblScale.Size")));
			this.lblScale.TabIndex = ((int)(resources.GetObject("lblScale.TabIndex")));
			this.lblScale.Text = resources.GetString("lblScale.Text");
			this.lblScale.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblScale.TextAlign")));
			this.lblScale.Visible = ((bool)(resources.GetObject("lblScale.Visible")));
			// 
			// frmSeparator1
			// 
			this.frmSeparator1.AccessibleDescription = resources.GetString("frmSeparator1.AccessibleDescription");
			this.frmSeparator1.AccessibleName = resources.GetString("frmSeparator1.AccessibleName");
			this.frmSeparator1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmSeparator1.Anchor")));
			this.frmSeparator1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmSeparator1.BackgroundImage")));
			this.frmSeparator1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmSeparator1.Dock")));
			this.frmSeparator1.Enabled = ((bool)(resources.GetObject("frmSeparator1.Enabled")));
			this.frmSeparator1.Font = ((System.Drawing.Font)(resources.GetObject("frmSeparator1.Font")));
			this.frmSeparator1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmSeparator1.ImeMode")));
			this.frmSeparator1.Location = ((System.Drawing.Point)(resources.GetObject("frmSeparator1.Location")));
			this.frmSeparator1.Name = "frmSeparator1";
			this.frmSeparator1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmSeparator1.RightToLeft")));
			this.frmSeparator1.Size = ((System.Drawing.Size)(resources.GetObject("frmSeparator1.Size")));
			this.frmSeparator1.TabIndex = ((int)(resources.GetObject("frmSeparator1.TabIndex")));
			this.frmSeparator1.TabStop = false;
			this.frmSeparator1.Text = resources.GetString("frmSeparator1.Text");
			this.frmSeparator1.Visible = ((bool)(resources.GetObject("frmSeparator1.Visible")));
			// 
			// lstProjectionsOBJ
			// 
			this.lstProjectionsOBJ.AccessibleDescription = resources.GetString("lstProjectionsOBJ.AccessibleDescription");
			this.lstProjectionsOBJ.AccessibleName = resources.GetString("lstProjectionsOBJ.AccessibleName");
			this.lstProjectionsOBJ.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstProjectionsOBJ.Anchor")));
			this.lstProjectionsOBJ.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstProjectionsOBJ.BackgroundImage")));
			this.lstProjectionsOBJ.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstProjectionsOBJ.Dock")));
			this.lstProjectionsOBJ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstProjectionsOBJ.Enabled = ((bool)(resources.GetObject("lstProjectionsOBJ.Enabled")));
			this.lstProjectionsOBJ.Font = ((System.Drawing.Font)(resources.GetObject("lstProjectionsOBJ.Font")));
			this.lstProjectionsOBJ.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lstProjectionsOBJ.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstProjectionsOBJ.ImeMode")));
			this.lstProjectionsOBJ.IntegralHeight = ((bool)(resources.GetObject("lstProjectionsOBJ.IntegralHeight")));
			this.lstProjectionsOBJ.ItemHeight = ((int)(resources.GetObject("lstProjectionsOBJ.ItemHeight")));
			this.lstProjectionsOBJ.Location = ((System.Drawing.Point)(resources.GetObject("lstProjectionsOBJ.Location")));
			this.lstProjectionsOBJ.MaxDropDownItems = ((int)(resources.GetObject("lstProjectionsOBJ.MaxDropDownItems")));
			this.lstProjectionsOBJ.MaxLength = ((int)(resources.GetObject("lstProjectionsOBJ.MaxLength")));
			this.lstProjectionsOBJ.Name = "lstProjectionsOBJ";
			this.lstProjectionsOBJ.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstProjectionsOBJ.RightToLeft")));
			this.lstProjectionsOBJ.Size = ((System.Drawing.Size)(resources.GetObject("lstProjectionsOBJ.Size")));
			this.lstProjectionsOBJ.TabIndex = ((int)(resources.GetObject("lstProjectionsOBJ.TabIndex")));
			this.lstProjectionsOBJ.Text = resources.GetString("lstProjectionsOBJ.Text");
			this.lstProjectionsOBJ.Visible = ((bool)(resources.GetObject("lstProjectionsOBJ.Visible")));
			// 
			// lblMessageOBJ
			// 
			this.lblMessageOBJ.AccessibleDescription = resources.GetString("lblMessageOBJ.AccessibleDescription");
			this.lblMessageOBJ.AccessibleName = resources.GetString("lblMessageOBJ.AccessibleName");
			this.lblMessageOBJ.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessageOBJ.Anchor")));
			this.lblMessageOBJ.AutoSize = ((bool)(resources.GetObject("lblMessageOBJ.AutoSize")));
			this.lblMessageOBJ.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessageOBJ.Dock")));
			this.lblMessageOBJ.Enabled = ((bool)(resources.GetObject("lblMessageOBJ.Enabled")));
			this.lblMessageOBJ.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageOBJ.Font")));
			this.lblMessageOBJ.Image = ((System.Drawing.Image)(resources.GetObject("lblMessageOBJ.Image")));
			this.lblMessageOBJ.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageOBJ.ImageAlign")));
			this.lblMessageOBJ.ImageIndex = ((int)(resources.GetObject("lblMessageOBJ.ImageIndex")));
			this.lblMessageOBJ.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessageOBJ.ImeMode")));
			this.lblMessageOBJ.Location = ((System.Drawing.Point)(resources.GetObject("lblMessageOBJ.Location")));
			this.lblMessageOBJ.Name = "lblMessageOBJ";
			this.lblMessageOBJ.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessageOBJ.RightToLeft")));
			this.lblMessageOBJ.Size = ((System.Drawing.Size)(resources.GetObject("lblMessageOBJ.Size")));
			this.lblMessageOBJ.TabIndex = ((int)(resources.GetObject("lblMessageOBJ.TabIndex")));
			this.lblMessageOBJ.Text = resources.GetString("lblMessageOBJ.Text");
			this.lblMessageOBJ.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageOBJ.TextAlign")));
			this.lblMessageOBJ.Visible = ((bool)(resources.GetObject("lblMessageOBJ.Visible")));
			// 
			// PointDlg
			// 
			this.AcceptButton = this.cmdAccept;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.lstProjectionsOBJ);
			this.Controls.Add(this.lblMessageOBJ);
			this.Controls.Add(this.frmSeparator1);
			this.Controls.Add(this.lblScale);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.txtPositionZ);
			this.Controls.Add(this.txtPositionY);
			this.Controls.Add(this.txtPositionX);
			this.Controls.Add(this.lblRotation);
			this.Controls.Add(this.frmSeparator);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdAccept);
			this.Controls.Add(this.pctPictureBox);
			this.Controls.Add(this.lblScaleMsg);
			this.Controls.Add(this.lblRotationMsg);
			this.Controls.Add(this.lblDisangleMsg);
			this.Controls.Add(this.lblDistanceMsg);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "PointDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion
		#region Event
		/// <summary>
		/// Each Enter handler selects the whole text so that typing replaces the prefilled number
		/// instead of appending to it.
		/// </summary>
		private void txtPositionX_Enter(object sender, EventArgs e)
		{
			txtPositionX.SelectAll();		
		}

		private void txtPositionY_Enter(object sender, EventArgs e)
		{
			txtPositionY.SelectAll();		
		}

		private void txtPositionZ_Enter(object sender, EventArgs e)
		{
			txtPositionZ.SelectAll();		
		}

		private void txtValue_Enter(object sender, EventArgs e)
		{
			txtValue.SelectAll();		
		}
		#endregion
		#region Methods
		/// <summary>
        ///   This method displays dialog for user to enter a point.
        /// </summary>
        /// <param name="sTitle">
		///		Dialog title.
		///		If sTitle is Empty string or null, the default title is kept.
		/// </param>
		/// <param name="bEnableZ">whether to enable or disable the Z text box.</param>
		/// <param name="pInoutPt">input point and output point.</param>
		/// <param name="eInputSRS">Intput Spatial Reference System code.</param>
		/// <param name="eOutputSRS">Selected output Spatial Reference System code.</param>
		/// <returns> 
		///		DialogResult.OK when user clicks OK button. 
		///		DialogResult.Cancel when user clicks Cancel button. 
		///</returns>
		public static DialogResult InputPoint(
											string sTitle, 
											bool bEnableZ, 
											ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt, 
											int eInputSRS, out int eOutputSRS)
		{
			// An out parameter must be assigned on every path; it stays 0 on Cancel or when no
			// input SRS was given.
			eOutputSRS = 0;
			
			PointDlg oPoint3DDlg = new PointDlg(pInoutPt, bEnableZ);
			// A null or empty title keeps the caption loaded from resources.
			if (sTitle != null && sTitle.Length > 0)
			{
				oPoint3DDlg.Text = sTitle;
			}
			oPoint3DDlg.TopMost = true;
			// ShowSpatialSRS fills the list and selects index 0 first; SelectedSRS then moves the
			// selection to the matching code, and if none matches, index 0 stays selected.
			if (eInputSRS != 0)
			{
				oPoint3DDlg.ShowSpatialSRS = true;
				oPoint3DDlg.SelectedSRS = eInputSRS;
			}
			// OK comes from cmdAccept, whose DialogResult is OK, or from Enter via AcceptButton;
			// Esc maps to cmdCancel.
			if(oPoint3DDlg.ShowDialog() == DialogResult.OK)
			{
				pInoutPt.x = System.ClassHelper.ToDouble(oPoint3DDlg.txtPositionX.Text);
				pInoutPt.y = System.ClassHelper.ToDouble(oPoint3DDlg.txtPositionY.Text);
				// Skipping Z when it is disabled keeps the placeholder "0" from overwriting the
				// caller's z.
				if(bEnableZ)
				{
					pInoutPt.z = System.ClassHelper.ToDouble(oPoint3DDlg.txtPositionZ.Text);
				}
				// The combo's choice is reported only when the SRS controls were shown.
				if (eInputSRS != 0)
				{
					eOutputSRS = oPoint3DDlg.SelectedSRS;
				}
				
				return System.Windows.Forms.DialogResult.OK;
			}
			
			// No ref or out value is changed on this path except eOutputSRS, which is already 0.
			return System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
        ///   This method displays dialog for user to enter a point.
        /// </summary>
        /// <param name="sTitle">
		///		Dialog title.
		///		If sTitle is Empty string or null, the default title is kept.
		/// </param>
		/// <param name="bEnableZ">whether to enable or disable the Z text box.</param>
		/// <param name="pInoutPt">input point and output point.</param>
		/// <returns> 
		///		DialogResult.OK when user clicks OK button. 
		///		DialogResult.Cancel when user clicks Cancel button. 
		///</returns>
		public static DialogResult InputPoint(
											string sTitle, 
											bool bEnableZ, 
											ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt)
		{
			// The out value is discarded; passing 0 keeps the SRS controls hidden.
			System.Int32 eOutputSRS;
			return InputPoint(sTitle, bEnableZ, ref pInoutPt, 0, out eOutputSRS);
		}

		public static DialogResult InputPoint( 
											bool bEnableZ, 
											ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt,										
											int eInputSRS, out int eOutputSRS)
		{
			// string.Empty takes the keep-default-title branch in the full overload.
			return InputPoint(string.Empty, bEnableZ, ref pInoutPt, eInputSRS, out eOutputSRS);
		}

		public static DialogResult InputPoint( 
											bool bEnableZ, 
											ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt)
		{
			System.Int32 eOutputSRS;
			// Same as the other SRS-less overload, but with the default caption.
			return InputPoint(string.Empty, bEnableZ, ref pInoutPt, 0, out eOutputSRS);
		}
		
		#region public properties
		/// <summary>
		/// SRS code of the selected projection entry; 0 means no list has been loaded yet.
		/// </summary>
		public int SelectedSRS
		{
			get
			{
				if (lstProjectionsOBJ.Items.Count > 0)
				{
					// Decoding the selection into a code is left to
					// SystemConverter.GetSystemSelected.
					return LORVETEC.Graphics.GeomEngine.SystemConverter.GetSystemSelected(lstProjectionsOBJ);
				}
				return 0;
			}
			set
			{
				// The list is filled lazily, so setting a code works even without ShowSpatialSRS,
				// though the combo then stays hidden.
				if (lstProjectionsOBJ.Items.Count == 0)
				{
					LORVETEC.Graphics.GeomEngine.SystemConverter.FillAvailableSystems(lstProjectionsOBJ, true);
				}

				// Linear search that compares the code parsed from each item's text; the first
				// match wins, and no match leaves the current selection unchanged.
				for (int i = 0, iCount = lstProjectionsOBJ.Items.Count; i < iCount; i++)
				{
					if (LORVETEC.Graphics.GeomEngine.SystemConverter.GetSystemCode(lstProjectionsOBJ.Items[i].ToString()) == value)
					{
						lstProjectionsOBJ.SelectedIndex = i;
						break;
					}
				}
			}
		}
        /// <summary>
        ///   Gets/sets whether to show/hide available SRS. <para>When true - shows the controls for SRS selection, 
        ///   Otherwise - hides those controls. </para>
        ///</summary>
		public bool ShowSpatialSRS
		{
			get
			{
				return m_bShowSpatialSRS;
			}
			set
			{
				// Acting only on a change avoids refilling the list and resetting the selection
				// when true is assigned twice.
				if (m_bShowSpatialSRS != value)
				{
					frmSeparator1.Visible =
					lblMessageOBJ.Visible =
					lstProjectionsOBJ.Visible = value;
					if (!value)
					{
						// Fixed sizes: 240 pixels high without the SRS row, 320 with it, an extra
						// 80 pixels for the separator, label and combo.
						this.Size = new System.Drawing.Size(302, 240);
					}
					else
					{
						LORVETEC.Graphics.GeomEngine.SystemConverter.FillAvailableSystems(lstProjectionsOBJ, true);
						// Selects a default entry so SelectedSRS has a value even if the caller's
						// code is not found.
						lstProjectionsOBJ.SelectedIndex = 0;
						this.Size = new System.Drawing.Size(302, 320);
					}
				}

				// Stored after the visibility work so the comparison above sees the old value.
				m_bShowSpatialSRS = value;
			}
		}
		#endregion
        /// <summary>
        ///   Displays the dialog with distance properties.
        /// </summary>
        /// <param name="sTitle">Dialog title</param>
        /// <param name="bEnableZ">
        ///   Sets whether the dialog allows entering the Z coordinate of the measerement point.
        /// </param>
        /// <param name="pInoutDist">The source and destination measurment point.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputDistance(string sTitle, bool bEnableZ,
												 ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutDist)
		{
			PointDlg oDistDlg = new PointDlg(pInoutDist, bEnableZ);
			
			// The hidden lblDistanceMsg label holds the resource-localized default caption for
			// this mode.
			oDistDlg.Text = sTitle != null && sTitle.Length > 0 ? sTitle : oDistDlg.lblDistanceMsg.Text;
			oDistDlg.TopMost = true;
			if (oDistDlg.ShowDialog() == DialogResult.OK)
			{
				pInoutDist.x = System.ClassHelper.ToDouble(oDistDlg.txtPositionX.Text);
				pInoutDist.y = System.ClassHelper.ToDouble(oDistDlg.txtPositionY.Text);
				// As in InputPoint, Z is written back only when it was editable.
				if(bEnableZ) pInoutDist.z = System.ClassHelper.ToDouble(oDistDlg.txtPositionZ.Text);
				
				return System.Windows.Forms.DialogResult.OK;
			}		
	
			return System.Windows.Forms.DialogResult.Cancel;
		}
        /// <summary>
        ///   Displays the dialog with distance properties and the default title.
        /// </summary>
        /// <param name="bEnableZ">
        ///   Sets whether the dialog allows entering the Z coordinate of the measerement point.
        /// </param>
        /// <param name="pInoutDist">The source and destination measurment point.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputDistance(bool bEnableZ,
												 ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutDist)
		{
			// An empty title falls back to the distance caption from lblDistanceMsg.
			return InputDistance(string.Empty, bEnableZ, ref pInoutDist);
		}
        /// <summary>
        ///   Displays the dialog with rotation properties.
        /// </summary>
        /// <param name="sTitle">Dialog title</param>
        /// <param name="bEnableZ">
        ///   Sets whether the dialog allows entering the Z coordinate of the measerement point.
        /// </param>
        /// <param name="pInoutPt">The source and destination measurment point.</param>
        /// <param name="pAngle">The angle of rotation.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputRotation(string sTitle, bool bEnableZ,
												  ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt, 
												 ref double pAngle)
		{
			// Radians to degrees for display, e.g. π/2 becomes 90.
			double dAngle = (pAngle * 180.0 / System.Math.PI);
			PointDlg oRotateDlg = new PointDlg(pInoutPt, dAngle, bEnableZ);
			
			oRotateDlg.Text = sTitle != null && sTitle.Length > 0 ? sTitle : oRotateDlg.lblRotationMsg.Text;
			// Shows the label that names txtValue as an angle; the value box itself was made
			// visible by the constructor.
			oRotateDlg.lblRotation.Visible = true;
			oRotateDlg.TopMost = true;
			if (oRotateDlg.ShowDialog() == DialogResult.OK)
			{
				pInoutPt.x = System.ClassHelper.ToDouble(oRotateDlg.txtPositionX.Text);
				pInoutPt.y = System.ClassHelper.ToDouble(oRotateDlg.txtPositionY.Text);
				if(bEnableZ)
				{
					pInoutPt.z = System.ClassHelper.ToDouble(oRotateDlg.txtPositionZ.Text);
				}
                // Degrees back to radians, e.g. 45 becomes about 0.7854.
                pAngle = System.ClassHelper.ToDouble(oRotateDlg.txtValue.Text) * System.Math.PI / 180.0;
				return System.Windows.Forms.DialogResult.OK;
			}
			
			return System.Windows.Forms.DialogResult.Cancel;
		}
        /// <summary>
        ///   Displays the dialog with rotation properties.
        /// </summary>
        /// <param name="bEnableZ">
        ///   Sets whether the dialog allows entering the Z coordinate of the measerement point.
        /// </param>
        /// <param name="pInoutPt">The source and destination measurment point.</param>
        /// <param name="pAngle">The angle of rotation.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputRotation(bool bEnableZ,
												 ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt,
												 ref double pAngle)
		{	
			// An empty title falls back to the rotation caption from lblRotationMsg.
			return InputRotation(string.Empty, bEnableZ, ref pInoutPt, ref pAngle);
		}
        /// <summary>
        ///   Displays the dialog with distance and angle properties.
        /// </summary>
        /// <param name="sTitle">Dialog title</param>
        /// <param name="pInoutDist">The source and destination distance.</param>
        /// <param name="pAngle">The angle of count_circular arc.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputRotation(string sTitle,
												 ref double pInoutDist, 
												ref double pAngle)
		{
			// Same radians-to-degrees step as the point-based InputRotation.
			double dAngle = (pAngle * 180.0 / System.Math.PI);
			// The distance travels in the x slot with y and z set to zero, and both Y and Z are
			// disabled so only X is editable.
			LORVETEC.Graphics.GeomEngine.tPoint3D pTmpPt = new LORVETEC.Graphics.GeomEngine.tPoint3D(pInoutDist, 0, 0);
			PointDlg oRotateDlg = new PointDlg(pTmpPt, dAngle, false, false);
			
			// Its default caption comes from lblDisangleMsg, unlike the point-based rotation
			// overload.
			oRotateDlg.Text = sTitle != null && sTitle.Length > 0 ? sTitle : oRotateDlg.lblDisangleMsg.Text;
			oRotateDlg.lblRotation.Visible = true;
			oRotateDlg.TopMost = true;
			if (oRotateDlg.ShowDialog() == DialogResult.OK)
			{
				// Only X is read back, as the distance; Y and Z are ignored.
				pInoutDist = System.ClassHelper.ToDouble(oRotateDlg.txtPositionX.Text);
                pAngle = System.ClassHelper.ToDouble(oRotateDlg.txtValue.Text) * System.Math.PI / 180.0;
				return System.Windows.Forms.DialogResult.OK;
			}
			
			return System.Windows.Forms.DialogResult.Cancel;
		}
        /// <summary>
        ///   Displays the dialog with scaling properties.
        /// </summary>
        /// <param name="sTitle">The title of the dialog.</param>
        /// <param name="pInoutPt">The source and destination measurment point.</param>
        /// <param name="pScale">The scale factor.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputScale(string sTitle, bool bEnableZ,
											   ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt,
											  ref double pScale)
		{
			// The scale factor is shown and returned without unit conversion.
			PointDlg oScaleDlg = new PointDlg(pInoutPt, pScale, bEnableZ);
			
			oScaleDlg.Text = sTitle != null && sTitle.Length > 0 ? sTitle : oScaleDlg.lblScaleMsg.Text;
			// Shows the label that names txtValue as a scale factor.
			oScaleDlg.lblScale.Visible = true;
			oScaleDlg.TopMost = true;
			if (oScaleDlg.ShowDialog() == DialogResult.OK)
			{
				pInoutPt.x = System.ClassHelper.ToDouble(oScaleDlg.txtPositionX.Text);
				pInoutPt.y = System.ClassHelper.ToDouble(oScaleDlg.txtPositionY.Text);
				if(bEnableZ)
				{
					pInoutPt.z = System.ClassHelper.ToDouble(oScaleDlg.txtPositionZ.Text);
				}
				// A factor of 0 or a negative one is passed through unchanged; no range check is
				// made here.
				pScale = System.ClassHelper.ToDouble(oScaleDlg.txtValue.Text);
				return System.Windows.Forms.DialogResult.OK;
			}
			
			return System.Windows.Forms.DialogResult.Cancel;
		}
		
        /// <summary>
        ///   Displays the dialog with scaling properties.
        /// </summary>
        /// <param name="pInoutPt">The source and destination measurment point.</param>
        /// <param name="pScale">The scale factor.</param>
        /// <returns>Dialogs results.</returns>
		public static DialogResult InputScale(bool bEnableZ,
											  ref LORVETEC.Graphics.GeomEngine.tPoint3D pInoutPt,
											  ref double pScale)
		{
			// An empty title falls back to the scale caption from lblScaleMsg.
			return InputScale(string.Empty, bEnableZ, ref pInoutPt, ref pScale);
		}
		#endregion
	}
}
