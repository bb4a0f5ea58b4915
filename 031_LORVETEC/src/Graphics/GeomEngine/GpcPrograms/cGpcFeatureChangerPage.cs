/*
 * Property page for editing a cGpcFeatureChanger's parameters: five optional integer feature
 * values (BLK, TXT, PNT, LNS, POL), a filter expression and a data file path. Initialize loads the
 * parameters into the controls and builds the field list used by the expression builder.
 * UpdateData writes the controls back, and IsDirty compares the controls with the stored
 * parameters. All three treat -9999 as "feature not set", which maps to an unchecked box. The
 * TextChanged handlers make the expression and the data file exclude each other by enabling and
 * disabling their frames.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Page to edit feature and data file properties.
	/// </summary>
	public class cGpcFeatureChangerPage : IPropertyPage
	{
		/// <summary>
		/// Holds the five checkbox and text box pairs; each checkbox enables its own text box.
		/// </summary>
		private System.Windows.Forms.GroupBox frmFrame0;
		private System.Windows.Forms.CheckBox chkFeatureBLK;
		private System.Windows.Forms.CheckBox chkFeatureTXT;
		private System.Windows.Forms.CheckBox chkFeaturePNT;
		private System.Windows.Forms.CheckBox chkFeatureLNS;
		private System.Windows.Forms.CheckBox chkFeaturePOL;
		private System.Windows.Forms.TextBox txtFeatureBLK;
		private System.Windows.Forms.TextBox txtFeatureTXT;
		private System.Windows.Forms.TextBox txtFeaturePNT;
		private System.Windows.Forms.TextBox txtFeatureLNS;
		private System.Windows.Forms.TextBox txtFeaturePOL;
		/// <summary>
		/// Holds the data file path and its browse button.
		/// </summary>
		private System.Windows.Forms.GroupBox frmFrame1;
		/// <summary>
		/// Holds the expression box and its add and delete buttons.
		/// </summary>
		private System.Windows.Forms.GroupBox frmFrame2;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Button cmdDelExpression;
		private System.Windows.Forms.Button cmdAddExpression;
		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.Button cmdSelectPctFile;
		private System.Windows.Forms.TextBox txtFeatureDAT;
		private System.ComponentModel.IContainer components = null;

		// Constructor - Destructor
		public cGpcFeatureChangerPage(cGpcFeatureChanger oRefObject)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");

			InitializeComponent();
			// Initialize and UpdateData return at once when this is null.
			this.m_oRefObject = oRefObject;
		}
		protected override void Dispose(bool disposing )
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Visual Designer Generated Code
		/// <summary>
		/// Every visual property is read from the resource file under the control's name; the event
		/// handlers below are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcFeatureChangerPage));
			this.frmFrame0 = new System.Windows.Forms.GroupBox();
			this.txtFeaturePOL = new System.Windows.Forms.TextBox();
			this.chkFeaturePOL = new System.Windows.Forms.CheckBox();
			this.txtFeatureLNS = new System.Windows.Forms.TextBox();
			this.chkFeatureLNS = new System.Windows.Forms.CheckBox();
			this.txtFeaturePNT = new System.Windows.Forms.TextBox();
			this.chkFeaturePNT = new System.Windows.Forms.CheckBox();
			this.txtFeatureTXT = new System.Windows.Forms.TextBox();
			this.chkFeatureTXT = new System.Windows.Forms.CheckBox();
			this.txtFeatureBLK = new System.Windows.Forms.TextBox();
			this.chkFeatureBLK = new System.Windows.Forms.CheckBox();
			this.frmFrame1 = new System.Windows.Forms.GroupBox();
			this.txtFeatureDAT = new System.Windows.Forms.TextBox();
			this.cmdSelectPctFile = new System.Windows.Forms.Button();
			this.frmFrame2 = new System.Windows.Forms.GroupBox();
			this.cmdDelExpression = new System.Windows.Forms.Button();
			this.cmdAddExpression = new System.Windows.Forms.Button();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.frmFrame0.SuspendLayout();
			this.frmFrame1.SuspendLayout();
			this.frmFrame2.SuspendLayout();
			this.SuspendLayout();
			// 
			// frmFrame0
			// 
			this.frmFrame0.AccessibleDescription = resources.GetString("frmFrame0.AccessibleDescription");
			this.frmFrame0.AccessibleName = resources.GetString("frmFrame0.AccessibleName");
			this.frmFrame0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame0.Anchor")));
			this.frmFrame0.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame0.BackgroundImage")));
			this.frmFrame0.Controls.Add(this.txtFeaturePOL);
			this.frmFrame0.Controls.Add(this.chkFeaturePOL);
			this.frmFrame0.Controls.Add(this.txtFeatureLNS);
			this.frmFrame0.Controls.Add(this.chkFeatureLNS);
			this.frmFrame0.Controls.Add(this.txtFeaturePNT);
			this.frmFrame0.Controls.Add(this.chkFeaturePNT);
			this.frmFrame0.Controls.Add(this.txtFeatureTXT);
			this.frmFrame0.Controls.Add(this.chkFeatureTXT);
			this.frmFrame0.Controls.Add(this.txtFeatureBLK);
			this.frmFrame0.Controls.Add(this.chkFeatureBLK);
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
			// txtFeaturePOL
			// 
			this.txtFeaturePOL.AccessibleDescription = resources.GetString("txtFeaturePOL.AccessibleDescription");
			this.txtFeaturePOL.AccessibleName = resources.GetString("txtFeaturePOL.AccessibleName");
			this.txtFeaturePOL.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeaturePOL.Anchor")));
			this.txtFeaturePOL.AutoSize = ((bool)(resources.GetObject("txtFeaturePOL.AutoSize")));
			this.txtFeaturePOL.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeaturePOL.BackgroundImage")));
			this.txtFeaturePOL.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeaturePOL.Dock")));
			this.txtFeaturePOL.Enabled = ((bool)(resources.GetObject("txtFeaturePOL.Enabled")));
			this.txtFeaturePOL.Font = ((System.Drawing.Font)(resources.GetObject("txtFeaturePOL.Font")));
			this.txtFeaturePOL.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeaturePOL.ImeMode")));
			this.txtFeaturePOL.Location = ((System.Drawing.Point)(resources.GetObject("txtFeaturePOL.Location")));
			this.txtFeaturePOL.MaxLength = ((int)(resources.GetObject("txtFeaturePOL.MaxLength")));
			this.txtFeaturePOL.Multiline = ((bool)(resources.GetObject("txtFeaturePOL.Multiline")));
			this.txtFeaturePOL.Name = "txtFeaturePOL";
			this.txtFeaturePOL.PasswordChar = ((char)(resources.GetObject("txtFeaturePOL.PasswordChar")));
			this.txtFeaturePOL.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeaturePOL.RightToLeft")));
			this.txtFeaturePOL.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeaturePOL.ScrollBars")));
			this.txtFeaturePOL.Size = ((System.Drawing.Size)(resources.GetObject("txtFeaturePOL.Size")));
			this.txtFeaturePOL.TabIndex = ((int)(resources.GetObject("txtFeaturePOL.TabIndex")));
			this.txtFeaturePOL.Text = resources.GetString("txtFeaturePOL.Text");
			this.txtFeaturePOL.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeaturePOL.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeaturePOL, resources.GetString("txtFeaturePOL.ToolTip"));
			this.txtFeaturePOL.Visible = ((bool)(resources.GetObject("txtFeaturePOL.Visible")));
			this.txtFeaturePOL.WordWrap = ((bool)(resources.GetObject("txtFeaturePOL.WordWrap")));
			// 
			// chkFeaturePOL
			// 
			this.chkFeaturePOL.AccessibleDescription = resources.GetString("chkFeaturePOL.AccessibleDescription");
			this.chkFeaturePOL.AccessibleName = resources.GetString("chkFeaturePOL.AccessibleName");
			this.chkFeaturePOL.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFeaturePOL.Anchor")));
			this.chkFeaturePOL.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFeaturePOL.Appearance")));
			this.chkFeaturePOL.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFeaturePOL.BackgroundImage")));
			this.chkFeaturePOL.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeaturePOL.CheckAlign")));
			this.chkFeaturePOL.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFeaturePOL.Dock")));
			this.chkFeaturePOL.Enabled = ((bool)(resources.GetObject("chkFeaturePOL.Enabled")));
			this.chkFeaturePOL.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFeaturePOL.FlatStyle")));
			this.chkFeaturePOL.Font = ((System.Drawing.Font)(resources.GetObject("chkFeaturePOL.Font")));
			this.chkFeaturePOL.Image = ((System.Drawing.Image)(resources.GetObject("chkFeaturePOL.Image")));
			this.chkFeaturePOL.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeaturePOL.ImageAlign")));
			this.chkFeaturePOL.ImageIndex = ((int)(resources.GetObject("chkFeaturePOL.ImageIndex")));
			this.chkFeaturePOL.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFeaturePOL.ImeMode")));
			this.chkFeaturePOL.Location = ((System.Drawing.Point)(resources.GetObject("chkFeaturePOL.Location")));
			this.chkFeaturePOL.Name = "chkFeaturePOL";
			this.chkFeaturePOL.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFeaturePOL.RightToLeft")));
			this.chkFeaturePOL.Size = ((System.Drawing.Size)(resources.GetObject("chkFeaturePOL.Size")));
			this.chkFeaturePOL.TabIndex = ((int)(resources.GetObject("chkFeaturePOL.TabIndex")));
			this.chkFeaturePOL.Text = resources.GetString("chkFeaturePOL.Text");
			this.chkFeaturePOL.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeaturePOL.TextAlign")));
			this.oToolTip.SetToolTip(this.chkFeaturePOL, resources.GetString("chkFeaturePOL.ToolTip"));
			this.chkFeaturePOL.Visible = ((bool)(resources.GetObject("chkFeaturePOL.Visible")));
			this.chkFeaturePOL.CheckedChanged += new System.EventHandler(this.chkFeaturePOL_CheckedChanged);
			// 
			// txtFeatureLNS
			// 
			this.txtFeatureLNS.AccessibleDescription = resources.GetString("txtFeatureLNS.AccessibleDescription");
			this.txtFeatureLNS.AccessibleName = resources.GetString("txtFeatureLNS.AccessibleName");
			this.txtFeatureLNS.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeatureLNS.Anchor")));
			this.txtFeatureLNS.AutoSize = ((bool)(resources.GetObject("txtFeatureLNS.AutoSize")));
			this.txtFeatureLNS.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeatureLNS.BackgroundImage")));
			this.txtFeatureLNS.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeatureLNS.Dock")));
			this.txtFeatureLNS.Enabled = ((bool)(resources.GetObject("txtFeatureLNS.Enabled")));
			this.txtFeatureLNS.Font = ((System.Drawing.Font)(resources.GetObject("txtFeatureLNS.Font")));
			this.txtFeatureLNS.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeatureLNS.ImeMode")));
			this.txtFeatureLNS.Location = ((System.Drawing.Point)(resources.GetObject("txtFeatureLNS.Location")));
			this.txtFeatureLNS.MaxLength = ((int)(resources.GetObject("txtFeatureLNS.MaxLength")));
			this.txtFeatureLNS.Multiline = ((bool)(resources.GetObject("txtFeatureLNS.Multiline")));
			this.txtFeatureLNS.Name = "txtFeatureLNS";
			this.txtFeatureLNS.PasswordChar = ((char)(resources.GetObject("txtFeatureLNS.PasswordChar")));
			this.txtFeatureLNS.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeatureLNS.RightToLeft")));
			this.txtFeatureLNS.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeatureLNS.ScrollBars")));
			this.txtFeatureLNS.Size = ((System.Drawing.Size)(resources.GetObject("txtFeatureLNS.Size")));
			this.txtFeatureLNS.TabIndex = ((int)(resources.GetObject("txtFeatureLNS.TabIndex")));
			this.txtFeatureLNS.Text = resources.GetString("txtFeatureLNS.Text");
			this.txtFeatureLNS.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeatureLNS.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeatureLNS, resources.GetString("txtFeatureLNS.ToolTip"));
			this.txtFeatureLNS.Visible = ((bool)(resources.GetObject("txtFeatureLNS.Visible")));
			this.txtFeatureLNS.WordWrap = ((bool)(resources.GetObject("txtFeatureLNS.WordWrap")));
			// 
			// chkFeatureLNS
			// 
			this.chkFeatureLNS.AccessibleDescription = resources.GetString("chkFeatureLNS.AccessibleDescription");
			this.chkFeatureLNS.AccessibleName = resources.GetString("chkFeatureLNS.AccessibleName");
			this.chkFeatureLNS.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFeatureLNS.Anchor")));
			this.chkFeatureLNS.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFeatureLNS.Appearance")));
			this.chkFeatureLNS.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFeatureLNS.BackgroundImage")));
			this.chkFeatureLNS.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureLNS.CheckAlign")));
			this.chkFeatureLNS.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFeatureLNS.Dock")));
			this.chkFeatureLNS.Enabled = ((bool)(resources.GetObject("chkFeatureLNS.Enabled")));
			this.chkFeatureLNS.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFeatureLNS.FlatStyle")));
			this.chkFeatureLNS.Font = ((System.Drawing.Font)(resources.GetObject("chkFeatureLNS.Font")));
			this.chkFeatureLNS.Image = ((System.Drawing.Image)(resources.GetObject("chkFeatureLNS.Image")));
			this.chkFeatureLNS.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureLNS.ImageAlign")));
			this.chkFeatureLNS.ImageIndex = ((int)(resources.GetObject("chkFeatureLNS.ImageIndex")));
			this.chkFeatureLNS.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFeatureLNS.ImeMode")));
			this.chkFeatureLNS.Location = ((System.Drawing.Point)(resources.GetObject("chkFeatureLNS.Location")));
			this.chkFeatureLNS.Name = "chkFeatureLNS";
			this.chkFeatureLNS.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFeatureLNS.RightToLeft")));
			this.chkFeatureLNS.Size = ((System.Drawing.Size)(resources.GetObject("chkFeatureLNS.Size")));
			this.chkFeatureLNS.TabIndex = ((int)(resources.GetObject("chkFeatureLNS.TabIndex")));
			this.chkFeatureLNS.Text = resources.GetString("chkFeatureLNS.Text");
			this.chkFeatureLNS.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureLNS.TextAlign")));
			this.oToolTip.SetToolTip(this.chkFeatureLNS, resources.GetString("chkFeatureLNS.ToolTip"));
			this.chkFeatureLNS.Visible = ((bool)(resources.GetObject("chkFeatureLNS.Visible")));
			this.chkFeatureLNS.CheckedChanged += new System.EventHandler(this.chkFeatureLNS_CheckedChanged);
			// 
			// txtFeaturePNT
			// 
			this.txtFeaturePNT.AccessibleDescription = resources.GetString("txtFeaturePNT.AccessibleDescription");
			this.txtFeaturePNT.AccessibleName = resources.GetString("txtFeaturePNT.AccessibleName");
			this.txtFeaturePNT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeaturePNT.Anchor")));
			this.txtFeaturePNT.AutoSize = ((bool)(resources.GetObject("txtFeaturePNT.AutoSize")));
			this.txtFeaturePNT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeaturePNT.BackgroundImage")));
			this.txtFeaturePNT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeaturePNT.Dock")));
			this.txtFeaturePNT.Enabled = ((bool)(resources.GetObject("txtFeaturePNT.Enabled")));
			this.txtFeaturePNT.Font = ((System.Drawing.Font)(resources.GetObject("txtFeaturePNT.Font")));
			this.txtFeaturePNT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeaturePNT.ImeMode")));
			this.txtFeaturePNT.Location = ((System.Drawing.Point)(resources.GetObject("txtFeaturePNT.Location")));
			this.txtFeaturePNT.MaxLength = ((int)(resources.GetObject("txtFeaturePNT.MaxLength")));
			this.txtFeaturePNT.Multiline = ((bool)(resources.GetObject("txtFeaturePNT.Multiline")));
			this.txtFeaturePNT.Name = "txtFeaturePNT";
			this.txtFeaturePNT.PasswordChar = ((char)(resources.GetObject("txtFeaturePNT.PasswordChar")));
			this.txtFeaturePNT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeaturePNT.RightToLeft")));
			this.txtFeaturePNT.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeaturePNT.ScrollBars")));
			this.txtFeaturePNT.Size = ((System.Drawing.Size)(resources.GetObject("txtFeaturePNT.Size")));
			this.txtFeaturePNT.TabIndex = ((int)(resources.GetObject("txtFeaturePNT.TabIndex")));
			this.txtFeaturePNT.Text = resources.GetString("txtFeaturePNT.Text");
			this.txtFeaturePNT.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeaturePNT.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeaturePNT, resources.GetString("txtFeaturePNT.ToolTip"));
			this.txtFeaturePNT.Visible = ((bool)(resources.GetObject("txtFeaturePNT.Visible")));
			this.txtFeaturePNT.WordWrap = ((bool)(resources.GetObject("txtFeaturePNT.WordWrap")));
			// 
			// chkFeaturePNT
			// 
			this.chkFeaturePNT.AccessibleDescription = resources.GetString("chkFeaturePNT.AccessibleDescription");
			this.chkFeaturePNT.AccessibleName = resources.GetString("chkFeaturePNT.AccessibleName");
			this.chkFeaturePNT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFeaturePNT.Anchor")));
			this.chkFeaturePNT.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFeaturePNT.Appearance")));
			this.chkFeaturePNT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFeaturePNT.BackgroundImage")));
			this.chkFeaturePNT.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeaturePNT.CheckAlign")));
			this.chkFeaturePNT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFeaturePNT.Dock")));
			this.chkFeaturePNT.Enabled = ((bool)(resources.GetObject("chkFeaturePNT.Enabled")));
			this.chkFeaturePNT.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFeaturePNT.FlatStyle")));
			this.chkFeaturePNT.Font = ((System.Drawing.Font)(resources.GetObject("chkFeaturePNT.Font")));
			this.chkFeaturePNT.Image = ((System.Drawing.Image)(resources.GetObject("chkFeaturePNT.Image")));
			this.chkFeaturePNT.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeaturePNT.ImageAlign")));
			this.chkFeaturePNT.ImageIndex = ((int)(resources.GetObject("chkFeaturePNT.ImageIndex")));
			this.chkFeaturePNT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFeaturePNT.ImeMode")));
			this.chkFeaturePNT.Location = ((System.Drawing.Point)(resources.GetObject("chkFeaturePNT.Location")));
			this.chkFeaturePNT.Name = "chkFeaturePNT";
			this.chkFeaturePNT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFeaturePNT.RightToLeft")));
			this.chkFeaturePNT.Size = ((System.Drawing.Size)(resources.GetObject("chkFeaturePNT.Size")));
			this.chkFeaturePNT.TabIndex = ((int)(resources.GetObject("chkFeaturePNT.TabIndex")));
			this.chkFeaturePNT.Text = resources.GetString("chkFeaturePNT.Text");
			this.chkFeaturePNT.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeaturePNT.TextAlign")));
			this.oToolTip.SetToolTip(this.chkFeaturePNT, resources.GetString("chkFeaturePNT.ToolTip"));
			this.chkFeaturePNT.Visible = ((bool)(resources.GetObject("chkFeaturePNT.Visible")));
			this.chkFeaturePNT.CheckedChanged += new System.EventHandler(this.chkFeaturePNT_CheckedChanged);
			// 
			// txtFeatureTXT
			// 
			this.txtFeatureTXT.AccessibleDescription = resources.GetString("txtFeatureTXT.AccessibleDescription");
			this.txtFeatureTXT.AccessibleName = resources.GetString("txtFeatureTXT.AccessibleName");
			this.txtFeatureTXT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeatureTXT.Anchor")));
			this.txtFeatureTXT.AutoSize = ((bool)(resources.GetObject("txtFeatureTXT.AutoSize")));
			this.txtFeatureTXT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeatureTXT.BackgroundImage")));
			this.txtFeatureTXT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeatureTXT.Dock")));
			this.txtFeatureTXT.Enabled = ((bool)(resources.GetObject("txtFeatureTXT.Enabled")));
			this.txtFeatureTXT.Font = ((System.Drawing.Font)(resources.GetObject("txtFeatureTXT.Font")));
			this.txtFeatureTXT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeatureTXT.ImeMode")));
			this.txtFeatureTXT.Location = ((System.Drawing.Point)(resources.GetObject("txtFeatureTXT.Location")));
			this.txtFeatureTXT.MaxLength = ((int)(resources.GetObject("txtFeatureTXT.MaxLength")));
			this.txtFeatureTXT.Multiline = ((bool)(resources.GetObject("txtFeatureTXT.Multiline")));
			this.txtFeatureTXT.Name = "txtFeatureTXT";
			this.txtFeatureTXT.PasswordChar = ((char)(resources.GetObject("txtFeatureTXT.PasswordChar")));
			this.txtFeatureTXT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeatureTXT.RightToLeft")));
			this.txtFeatureTXT.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeatureTXT.ScrollBars")));
			this.txtFeatureTXT.Size = ((System.Drawing.Size)(resources.GetObject("txtFeatureTXT.Size")));
			this.txtFeatureTXT.TabIndex = ((int)(resources.GetObject("txtFeatureTXT.TabIndex")));
			this.txtFeatureTXT.Text = resources.GetString("txtFeatureTXT.Text");
			this.txtFeatureTXT.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeatureTXT.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeatureTXT, resources.GetString("txtFeatureTXT.ToolTip"));
			this.txtFeatureTXT.Visible = ((bool)(resources.GetObject("txtFeatureTXT.Visible")));
			this.txtFeatureTXT.WordWrap = ((bool)(resources.GetObject("txtFeatureTXT.WordWrap")));
			// 
			// chkFeatureTXT
			// 
			this.chkFeatureTXT.AccessibleDescription = resources.GetString("chkFeatureTXT.AccessibleDescription");
			this.chkFeatureTXT.AccessibleName = resources.GetString("chkFeatureTXT.AccessibleName");
			this.chkFeatureTXT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFeatureTXT.Anchor")));
			this.chkFeatureTXT.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFeatureTXT.Appearance")));
			this.chkFeatureTXT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFeatureTXT.BackgroundImage")));
			this.chkFeatureTXT.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureTXT.CheckAlign")));
			this.chkFeatureTXT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFeatureTXT.Dock")));
			this.chkFeatureTXT.Enabled = ((bool)(resources.GetObject("chkFeatureTXT.Enabled")));
			this.chkFeatureTXT.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFeatureTXT.FlatStyle")));
			this.chkFeatureTXT.Font = ((System.Drawing.Font)(resources.GetObject("chkFeatureTXT.Font")));
			this.chkFeatureTXT.Image = ((System.Drawing.Image)(resources.GetObject("chkFeatureTXT.Image")));
			this.chkFeatureTXT.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureTXT.ImageAlign")));
			this.chkFeatureTXT.ImageIndex = ((int)(resources.GetObject("chkFeatureTXT.ImageIndex")));
			this.chkFeatureTXT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFeatureTXT.ImeMode")));
			this.chkFeatureTXT.Location = ((System.Drawing.Point)(resources.GetObject("chkFeatureTXT.Location")));
			this.chkFeatureTXT.Name = "chkFeatureTXT";
			this.chkFeatureTXT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFeatureTXT.RightToLeft")));
			this.chkFeatureTXT.Size = ((System.Drawing.Size)(resources.GetObject("chkFeatureTXT.Size")));
			this.chkFeatureTXT.TabIndex = ((int)(resources.GetObject("chkFeatureTXT.TabIndex")));
			this.chkFeatureTXT.Text = resources.GetString("chkFeatureTXT.Text");
			this.chkFeatureTXT.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureTXT.TextAlign")));
			this.oToolTip.SetToolTip(this.chkFeatureTXT, resources.GetString("chkFeatureTXT.ToolTip"));
			this.chkFeatureTXT.Visible = ((bool)(resources.GetObject("chkFeatureTXT.Visible")));
			this.chkFeatureTXT.CheckedChanged += new System.EventHandler(this.chkFeatureTXT_CheckedChanged);
			// 
			// txtFeatureBLK
			// 
			this.txtFeatureBLK.AccessibleDescription = resources.GetString("txtFeatureBLK.AccessibleDescription");
			this.txtFeatureBLK.AccessibleName = resources.GetString("txtFeatureBLK.AccessibleName");
			this.txtFeatureBLK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeatureBLK.Anchor")));
			this.txtFeatureBLK.AutoSize = ((bool)(resources.GetObject("txtFeatureBLK.AutoSize")));
			this.txtFeatureBLK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeatureBLK.BackgroundImage")));
			this.txtFeatureBLK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeatureBLK.Dock")));
			this.txtFeatureBLK.Enabled = ((bool)(resources.GetObject("txtFeatureBLK.Enabled")));
			this.txtFeatureBLK.Font = ((System.Drawing.Font)(resources.GetObject("txtFeatureBLK.Font")));
			this.txtFeatureBLK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeatureBLK.ImeMode")));
			this.txtFeatureBLK.Location = ((System.Drawing.Point)(resources.GetObject("txtFeatureBLK.Location")));
			this.txtFeatureBLK.MaxLength = ((int)(resources.GetObject("txtFeatureBLK.MaxLength")));
			this.txtFeatureBLK.Multiline = ((bool)(resources.GetObject("txtFeatureBLK.Multiline")));
			this.txtFeatureBLK.Name = "txtFeatureBLK";
			this.txtFeatureBLK.PasswordChar = ((char)(resources.GetObject("txtFeatureBLK.PasswordChar")));
			this.txtFeatureBLK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeatureBLK.RightToLeft")));
			this.txtFeatureBLK.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeatureBLK.ScrollBars")));
			this.txtFeatureBLK.Size = ((System.Drawing.Size)(resources.GetObject("txtFeatureBLK.Size")));
			this.txtFeatureBLK.TabIndex = ((int)(resources.GetObject("txtFeatureBLK.TabIndex")));
			this.txtFeatureBLK.Text = resources.GetString("txtFeatureBLK.Text");
			this.txtFeatureBLK.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeatureBLK.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeatureBLK, resources.GetString("txtFeatureBLK.ToolTip"));
			this.txtFeatureBLK.Visible = ((bool)(resources.GetObject("txtFeatureBLK.Visible")));
			this.txtFeatureBLK.WordWrap = ((bool)(resources.GetObject("txtFeatureBLK.WordWrap")));
			// 
			// chkFeatureBLK
			// 
			this.chkFeatureBLK.AccessibleDescription = resources.GetString("chkFeatureBLK.AccessibleDescription");
			this.chkFeatureBLK.AccessibleName = resources.GetString("chkFeatureBLK.AccessibleName");
			this.chkFeatureBLK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFeatureBLK.Anchor")));
			this.chkFeatureBLK.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFeatureBLK.Appearance")));
			this.chkFeatureBLK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFeatureBLK.BackgroundImage")));
			this.chkFeatureBLK.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureBLK.CheckAlign")));
			this.chkFeatureBLK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFeatureBLK.Dock")));
			this.chkFeatureBLK.Enabled = ((bool)(resources.GetObject("chkFeatureBLK.Enabled")));
			this.chkFeatureBLK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFeatureBLK.FlatStyle")));
			this.chkFeatureBLK.Font = ((System.Drawing.Font)(resources.GetObject("chkFeatureBLK.Font")));
			this.chkFeatureBLK.Image = ((System.Drawing.Image)(resources.GetObject("chkFeatureBLK.Image")));
			this.chkFeatureBLK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureBLK.ImageAlign")));
			this.chkFeatureBLK.ImageIndex = ((int)(resources.GetObject("chkFeatureBLK.ImageIndex")));
			this.chkFeatureBLK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFeatureBLK.ImeMode")));
			this.chkFeatureBLK.Location = ((System.Drawing.Point)(resources.GetObject("chkFeatureBLK.Location")));
			this.chkFeatureBLK.Name = "chkFeatureBLK";
			this.chkFeatureBLK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFeatureBLK.RightToLeft")));
			this.chkFeatureBLK.Size = ((System.Drawing.Size)(resources.GetObject("chkFeatureBLK.Size")));
			this.chkFeatureBLK.TabIndex = ((int)(resources.GetObject("chkFeatureBLK.TabIndex")));
			this.chkFeatureBLK.Text = resources.GetString("chkFeatureBLK.Text");
			this.chkFeatureBLK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFeatureBLK.TextAlign")));
			this.oToolTip.SetToolTip(this.chkFeatureBLK, resources.GetString("chkFeatureBLK.ToolTip"));
			this.chkFeatureBLK.Visible = ((bool)(resources.GetObject("chkFeatureBLK.Visible")));
			this.chkFeatureBLK.CheckedChanged += new System.EventHandler(this.chkFeatureBLK_CheckedChanged);
			// 
			// frmFrame1
			// 
			this.frmFrame1.AccessibleDescription = resources.GetString("frmFrame1.AccessibleDescription");
			this.frmFrame1.AccessibleName = resources.GetString("frmFrame1.AccessibleName");
			this.frmFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame1.Anchor")));
			this.frmFrame1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame1.BackgroundImage")));
			this.frmFrame1.Controls.Add(this.txtFeatureDAT);
			this.frmFrame1.Controls.Add(this.cmdSelectPctFile);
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
			this.oToolTip.SetToolTip(this.frmFrame1, resources.GetString("frmFrame1.ToolTip"));
			this.frmFrame1.Visible = ((bool)(resources.GetObject("frmFrame1.Visible")));
			// 
			// txtFeatureDAT
			// 
			this.txtFeatureDAT.AccessibleDescription = resources.GetString("txtFeatureDAT.AccessibleDescription");
			this.txtFeatureDAT.AccessibleName = resources.GetString("txtFeatureDAT.AccessibleName");
			this.txtFeatureDAT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeatureDAT.Anchor")));
			this.txtFeatureDAT.AutoSize = ((bool)(resources.GetObject("txtFeatureDAT.AutoSize")));
			this.txtFeatureDAT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeatureDAT.BackgroundImage")));
			this.txtFeatureDAT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeatureDAT.Dock")));
			this.txtFeatureDAT.Enabled = ((bool)(resources.GetObject("txtFeatureDAT.Enabled")));
			this.txtFeatureDAT.Font = ((System.Drawing.Font)(resources.GetObject("txtFeatureDAT.Font")));
			this.txtFeatureDAT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeatureDAT.ImeMode")));
			this.txtFeatureDAT.Location = ((System.Drawing.Point)(resources.GetObject("txtFeatureDAT.Location")));
			this.txtFeatureDAT.MaxLength = ((int)(resources.GetObject("txtFeatureDAT.MaxLength")));
			this.txtFeatureDAT.Multiline = ((bool)(resources.GetObject("txtFeatureDAT.Multiline")));
			this.txtFeatureDAT.Name = "txtFeatureDAT";
			this.txtFeatureDAT.PasswordChar = ((char)(resources.GetObject("txtFeatureDAT.PasswordChar")));
			this.txtFeatureDAT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeatureDAT.RightToLeft")));
			this.txtFeatureDAT.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeatureDAT.ScrollBars")));
			this.txtFeatureDAT.Size = ((System.Drawing.Size)(resources.GetObject("txtFeatureDAT.Size")));
			this.txtFeatureDAT.TabIndex = ((int)(resources.GetObject("txtFeatureDAT.TabIndex")));
			this.txtFeatureDAT.Text = resources.GetString("txtFeatureDAT.Text");
			this.txtFeatureDAT.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeatureDAT.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeatureDAT, resources.GetString("txtFeatureDAT.ToolTip"));
			this.txtFeatureDAT.Visible = ((bool)(resources.GetObject("txtFeatureDAT.Visible")));
			this.txtFeatureDAT.WordWrap = ((bool)(resources.GetObject("txtFeatureDAT.WordWrap")));
			this.txtFeatureDAT.TextChanged += new System.EventHandler(this.txtFeatureDAT_TextChanged);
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
			// frmFrame2
			// 
			this.frmFrame2.AccessibleDescription = resources.GetString("frmFrame2.AccessibleDescription");
			this.frmFrame2.AccessibleName = resources.GetString("frmFrame2.AccessibleName");
			this.frmFrame2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame2.Anchor")));
			this.frmFrame2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame2.BackgroundImage")));
			this.frmFrame2.Controls.Add(this.cmdDelExpression);
			this.frmFrame2.Controls.Add(this.cmdAddExpression);
			this.frmFrame2.Controls.Add(this.txtExpression);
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
			this.oToolTip.SetToolTip(this.frmFrame2, resources.GetString("frmFrame2.ToolTip"));
			this.frmFrame2.Visible = ((bool)(resources.GetObject("frmFrame2.Visible")));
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
			this.oToolTip.SetToolTip(this.cmdDelExpression, resources.GetString("cmdDelExpression.ToolTip"));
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
			this.oToolTip.SetToolTip(this.cmdAddExpression, resources.GetString("cmdAddExpression.ToolTip"));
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
			this.oToolTip.SetToolTip(this.txtExpression, resources.GetString("txtExpression.ToolTip"));
			this.txtExpression.Visible = ((bool)(resources.GetObject("txtExpression.Visible")));
			this.txtExpression.WordWrap = ((bool)(resources.GetObject("txtExpression.WordWrap")));
			this.txtExpression.TextChanged += new System.EventHandler(this.txtExpression_TextChanged);
			// 
			// $this
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.frmFrame2);
			this.Controls.Add(this.frmFrame1);
			this.Controls.Add(this.frmFrame0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcFeatureChangerPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.frmFrame0.ResumeLayout(false);
			this.frmFrame1.ResumeLayout(false);
			this.frmFrame2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
    /// <summary>
    /// Initialize checks the box when a value is stored, and that runs this handler when the state
    /// changes, so the text box becomes editable.
    /// </summary>
    private void chkFeatureBLK_CheckedChanged(object sender, System.EventArgs e)
    {
      txtFeatureBLK.Enabled = chkFeatureBLK.Checked;
    }
    private void chkFeatureTXT_CheckedChanged(object sender, System.EventArgs e)
    {
      txtFeatureTXT.Enabled = chkFeatureTXT.Checked;
    }
    private void chkFeaturePNT_CheckedChanged(object sender, System.EventArgs e)
    {
      txtFeaturePNT.Enabled = chkFeaturePNT.Checked;
    }
    private void chkFeatureLNS_CheckedChanged(object sender, System.EventArgs e)
    {
      txtFeatureLNS.Enabled = chkFeatureLNS.Checked;
    }
    private void chkFeaturePOL_CheckedChanged(object sender, System.EventArgs e)
    {
      txtFeaturePOL.Enabled = chkFeaturePOL.Checked;
    }
    private void txtFeatureDAT_TextChanged(object sender, System.EventArgs e)
    {
      // A non-empty data path disables the expression frame.
      frmFrame2.Enabled = (txtFeatureDAT.Text.Length <= 0);
      // Length is never negative, so this always enables the data-file frame.
      frmFrame1.Enabled = (txtFeatureDAT.Text.Length >= 0);
    }
    private void cmdAddExpression_Click(object sender, System.EventArgs e)
    {
      // Uses the field list built in Initialize and the current expression; the text changes only
      // when the dialog returns OK.
      cGeoXPRBuilderDlg oDlg = new cGeoXPRBuilderDlg(string.Empty, m_oTableDef, txtExpression.Text);
      if (oDlg.ShowDialog(this) == DialogResult.OK)
        txtExpression.Text = oDlg.Expression;
    }
    private void cmdDelExpression_Click(object sender, System.EventArgs e)
    {
      // Clearing the text runs txtExpression_TextChanged, which re-enables the data-file frame and
      // disables this button.
      txtExpression.Text = string.Empty;
    }
    private void txtExpression_TextChanged(object sender, System.EventArgs e)
    {
      // Mirrors txtFeatureDAT_TextChanged: any expression disables the data-file frame.
      frmFrame1.Enabled = (txtExpression.Text.Length <= 0);
      frmFrame2.Enabled = (txtExpression.Text.Length >= 0);
      cmdDelExpression.Enabled = (txtExpression.Text.Length > 0);
    }
    private void cmdSelectPctFile_Click(object sender, System.EventArgs e)
    {
      txtFeatureDAT.Focus();
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.InitialDirectory = System.Environment.CurrentDirectory;
      dlg.Title = ResourceHelper.GetString("Documents.FilterTitle");
      dlg.Filter = ResourceHelper.GetString("Documents.FilterExtensions");
      // Preselects the filter that matches the current path and prefills the file name.
      dlg.FilterIndex = FileHelper.GetFilterIndex(txtFeatureDAT.Text, dlg.Filter);
      dlg.ShowReadOnly = false;
      dlg.ReadOnlyChecked = true;
      dlg.FileName = txtFeatureDAT.Text;
      if (dlg.ShowDialog() != DialogResult.OK) return;
      // A missing file shows a message and keeps the previous path; focus and selection are
      // restored either way.
      if (!File.Exists(dlg.FileName)) {
        MessageBox.Show(ResourceHelper.GetString("Documents.PromptInvalid"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else {
        txtFeatureDAT.Text = dlg.FileName;
      }
      txtFeatureDAT.Focus();
      txtFeatureDAT.SelectAll();
    }
    public override string GetTitle()
    {
      return ResourceHelper.GetString("Application.PromptData");
    }
    public override bool IsDirty()
    {
      // A checked box compares its converted text and an unchecked one compares -9999; e.g. stored
      // 5 with the box unchecked gives 5 != -9999, so the page is dirty. The first difference
      // returns true.
      if ((int)m_oRefObject.GetParameter("FeatureBLK").Value != (chkFeatureBLK.Checked ? ClassHelper.ToInt32(txtFeatureBLK.Text) : -9999)) return true;
      if ((int)m_oRefObject.GetParameter("FeatureTXT").Value != (chkFeatureTXT.Checked ? ClassHelper.ToInt32(txtFeatureTXT.Text) : -9999)) return true;
      if ((int)m_oRefObject.GetParameter("FeaturePNT").Value != (chkFeaturePNT.Checked ? ClassHelper.ToInt32(txtFeaturePNT.Text) : -9999)) return true;
      if ((int)m_oRefObject.GetParameter("FeatureLNS").Value != (chkFeatureLNS.Checked ? ClassHelper.ToInt32(txtFeatureLNS.Text) : -9999)) return true;
      if ((int)m_oRefObject.GetParameter("FeaturePOL").Value != (chkFeaturePOL.Checked ? ClassHelper.ToInt32(txtFeaturePOL.Text) : -9999)) return true;
      if ((string)m_oRefObject.GetParameter("FeatureXPR").Value != txtExpression.Text) return true;
      if ((string)m_oRefObject.GetParameter("FeatureDAT").Value != txtFeatureDAT.Text) return true;
      return false;
    }
    public override void Initialize()
    {
      if (m_oRefObject == null) return;
      cGisFile oContext = null;
      try {
        // Get the fields definition from the first recognized context source
        foreach (string sName in m_oRefObject.ContextSourceNames) {
          // Sources of unrecognized type are skipped, so the field list comes from the first
          // recognized one.
          if (IGisRecordset.TypeOfSource(sName) == eSourceTypes.Unknown) continue;
          // Closes a context left open under another name; the name comparison ignores case.
          if (oContext != null && oContext.IsOpen())
            if (string.Compare(oContext.SourceName, sName, true) != 0) {
              oContext.Close();
              oContext.Dispose();
              oContext = null;
            }
          if ((oContext == null) && (IGisRecordset.TypeOfSource(sName) != eSourceTypes.Unknown)) {
            oContext = new cGisFile();
            oContext.Open(sName, true, false);
          }
          if (oContext != null) {
            // Only the first source that opens is used, then the loop ends.
            m_oTableDef = new cFieldsDef(oContext.GetTableDef());
            break;
          }
        }
      }
      catch (System.Exception expn) {  // Error on reading data source
        // After an error m_oTableDef stays null, so the default fields below are used.
        MessageBox.Show(expn.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      finally {
        // Releases the context on success and on failure.
        if (oContext != null) {
          if (oContext.IsOpen()) oContext.Close();
          oContext.Dispose();
        }
      }
      // Possible values if no context source
      if (m_oTableDef == null) {
        // Default fields so the expression builder still has something to offer.
        m_oTableDef = new cFieldsDef();
        m_oTableDef.Add(new cFieldDef("Fd1", ePropertyTypes.String, 100, 0));
        m_oTableDef.Add(new cFieldDef("Fd2", ePropertyTypes.Integer, 11, 0));
      }
      int nFeature;
      // -9999 leaves the box in its designer state; any other value fills the text and checks the
      // box.
      if ((nFeature = (int)m_oRefObject.GetParameter("FeatureBLK").Value) != -9999) {      // Blocks
        txtFeatureBLK.Text = nFeature.ToString();
        chkFeatureBLK.Checked = true;
      }
      if ((nFeature = (int)m_oRefObject.GetParameter("FeatureTXT").Value) != -9999) {      // Texts
        txtFeatureTXT.Text = nFeature.ToString();
        chkFeatureTXT.Checked = true;
      }
      if ((nFeature = (int)m_oRefObject.GetParameter("FeaturePNT").Value) != -9999) {      // Points
        txtFeaturePNT.Text = nFeature.ToString();
        chkFeaturePNT.Checked = true;
      }
      if ((nFeature = (int)m_oRefObject.GetParameter("FeatureLNS").Value) != -9999) {      // Lines
        txtFeatureLNS.Text = nFeature.ToString();
        chkFeatureLNS.Checked = true;
      }
      if ((nFeature = (int)m_oRefObject.GetParameter("FeaturePOL").Value) != -9999) {      // Polygons
        txtFeaturePOL.Text = nFeature.ToString();
        chkFeaturePOL.Checked = true;
      }
      // When the text changes, the expression handler runs first and the data-file handler last,
      // so the data-file handler sets the final state of both frames.
      txtExpression.Text = (string)m_oRefObject.GetParameter("FeatureXPR").Value;
      txtFeatureDAT.Text = (string)m_oRefObject.GetParameter("FeatureDAT").Value;
    }
    public override void UpdateData()
    {
      if (m_oRefObject == null) return;
      // Unchecked features are stored as -9999, matching IsDirty and Initialize.
      m_oRefObject.GetParameter("FeatureBLK").Value = (chkFeatureBLK.Checked ? ClassHelper.ToInt32(txtFeatureBLK.Text) : -9999);
      m_oRefObject.GetParameter("FeatureTXT").Value = (chkFeatureTXT.Checked ? ClassHelper.ToInt32(txtFeatureTXT.Text) : -9999);
      m_oRefObject.GetParameter("FeaturePNT").Value = (chkFeaturePNT.Checked ? ClassHelper.ToInt32(txtFeaturePNT.Text) : -9999);
      m_oRefObject.GetParameter("FeatureLNS").Value = (chkFeatureLNS.Checked ? ClassHelper.ToInt32(txtFeatureLNS.Text) : -9999);
      m_oRefObject.GetParameter("FeaturePOL").Value = (chkFeaturePOL.Checked ? ClassHelper.ToInt32(txtFeaturePOL.Text) : -9999);
      m_oRefObject.GetParameter("FeatureXPR").Value = txtExpression.Text;
      m_oRefObject.GetParameter("FeatureDAT").Value = txtFeatureDAT.Text;
    }
    /// <summary>
    /// Nothing is written back, so the object's parameters keep their last saved values.
    /// </summary>
    public override void CancelData()
    {
    }
    public override bool HandleObject(object oRefObject)
    {
      // Reference comparison: the page handles only the object it was built with.
      return (m_oRefObject == oRefObject);
    }
    protected cGpcFeatureChanger m_oRefObject;
    /// <summary>
    /// Field definitions passed to the expression builder; set by Initialize.
    /// </summary>
    protected cFieldsDef         m_oTableDef;
	}
}
