/*
 * Edits the settings of a route tracker object in a property page. Initialize copies the tracker's
 * values into the controls, IsDirty compares the controls with the tracker, and UpdateData writes
 * them back. Setting the feature file text opens that file and fills the field list. Selecting a
 * field fills the value list, and selecting a value stores it in m_sTrkValue. The chosen field and
 * value are kept in fields so that each reload can select them again.
 */
using System;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	///  Summary description for cRouteTrakerPage.
	/// </summary>
	internal class cRouteTrakerPage : IPropertyPage
	{
		#region Attributes
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.TextBox txtFeatureFile;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.Button cmdSelectFeatureFile;
		private System.Windows.Forms.ComboBox lstFields;
		private System.Windows.Forms.ComboBox lstValues;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.TrackBar trkTrackBar;
		private System.Windows.Forms.Label lblCaption3;
		private System.Windows.Forms.CheckBox chkStepFixed;
		private System.Windows.Forms.TextBox txtStepDistance;
		private System.Windows.Forms.Label lblVelocity;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.CheckBox chkMakeBezier;
		private System.Windows.Forms.TextBox txtBezierDistance;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The tracker being edited; every read and write-back in the page goes through this
		/// reference.
		/// </summary>
		protected cRouteTracker m_oRefObject;

		/// <summary>
		/// The feature file opened by txtFeatureFile_TextChanged; lstFields_SelectedIndexChanged
		/// reads its distinct values from it.
		/// </summary>
		protected cGisFile m_oTrkFile;
		/// <summary>
		/// The selected field name. It outlives list reloads, so a reloaded list can be matched
		/// against it case-insensitively.
		/// </summary>
		protected string m_sTrkField = String.Empty;
		/// <summary>
		/// The selected value; it is empty when no item in lstValues is selected.
		/// </summary>
		protected string m_sTrkValue = String.Empty;

		#endregion

		#region Windows-Controls Initialization
		public cRouteTrakerPage(cRouteTracker oRefObject)
		{
			// Required for Windows.Forms Class Composition Designer support
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			// The tracker reference is stored only after the controls are built, so m_oRefObject
			// is still null while the designer code runs.
			InitializeComponent();
			// Keeps the reference to the current object
			m_oRefObject = oRefObject;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Windows-Controls Initialization
	
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cRouteTrakerPage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdSelectFeatureFile = new System.Windows.Forms.Button();
			this.txtFeatureFile = new System.Windows.Forms.TextBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lstFields = new System.Windows.Forms.ComboBox();
			this.lstValues = new System.Windows.Forms.ComboBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.trkTrackBar = new System.Windows.Forms.TrackBar();
			this.lblCaption3 = new System.Windows.Forms.Label();
			this.chkStepFixed = new System.Windows.Forms.CheckBox();
			this.txtStepDistance = new System.Windows.Forms.TextBox();
			this.lblVelocity = new System.Windows.Forms.Label();
			this.chkMakeBezier = new System.Windows.Forms.CheckBox();
			this.txtBezierDistance = new System.Windows.Forms.TextBox();
			this.lblCaption1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trkTrackBar)).BeginInit();
			this.SuspendLayout();
			// 
			// cmdSelectFeatureFile
			// 
			this.cmdSelectFeatureFile.AccessibleDescription = resources.GetString("cmdSelectFeatureFile.AccessibleDescription");
			this.cmdSelectFeatureFile.AccessibleName = resources.GetString("cmdSelectFeatureFile.AccessibleName");
			this.cmdSelectFeatureFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectFeatureFile.Anchor")));
			this.cmdSelectFeatureFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectFeatureFile.BackgroundImage")));
			this.cmdSelectFeatureFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectFeatureFile.Dock")));
			this.cmdSelectFeatureFile.Enabled = ((bool)(resources.GetObject("cmdSelectFeatureFile.Enabled")));
			this.cmdSelectFeatureFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectFeatureFile.FlatStyle")));
			this.cmdSelectFeatureFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectFeatureFile.Font")));
			this.cmdSelectFeatureFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectFeatureFile.Image")));
			this.cmdSelectFeatureFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectFeatureFile.ImageAlign")));
			this.cmdSelectFeatureFile.ImageIndex = ((int)(resources.GetObject("cmdSelectFeatureFile.ImageIndex")));
			this.cmdSelectFeatureFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectFeatureFile.ImeMode")));
			this.cmdSelectFeatureFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectFeatureFile.Location")));
			this.cmdSelectFeatureFile.Name = "cmdSelectFeatureFile";
			this.cmdSelectFeatureFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectFeatureFile.RightToLeft")));
			this.cmdSelectFeatureFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectFeatureFile.Size")));
			this.cmdSelectFeatureFile.TabIndex = ((int)(resources.GetObject("cmdSelectFeatureFile.TabIndex")));
			this.cmdSelectFeatureFile.Text = resources.GetString("cmdSelectFeatureFile.Text");
			this.cmdSelectFeatureFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectFeatureFile.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectFeatureFile, resources.GetString("cmdSelectFeatureFile.ToolTip"));
			this.cmdSelectFeatureFile.Visible = ((bool)(resources.GetObject("cmdSelectFeatureFile.Visible")));
			this.cmdSelectFeatureFile.Click += new System.EventHandler(this.cmdSelectFeatureFile_Click);
			// 
			// txtFeatureFile
			// 
			this.txtFeatureFile.AccessibleDescription = resources.GetString("txtFeatureFile.AccessibleDescription");
			this.txtFeatureFile.AccessibleName = resources.GetString("txtFeatureFile.AccessibleName");
			this.txtFeatureFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFeatureFile.Anchor")));
			this.txtFeatureFile.AutoSize = ((bool)(resources.GetObject("txtFeatureFile.AutoSize")));
			this.txtFeatureFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFeatureFile.BackgroundImage")));
			this.txtFeatureFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFeatureFile.Dock")));
			this.txtFeatureFile.Enabled = ((bool)(resources.GetObject("txtFeatureFile.Enabled")));
			this.txtFeatureFile.Font = ((System.Drawing.Font)(resources.GetObject("txtFeatureFile.Font")));
			this.txtFeatureFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFeatureFile.ImeMode")));
			this.txtFeatureFile.Location = ((System.Drawing.Point)(resources.GetObject("txtFeatureFile.Location")));
			this.txtFeatureFile.MaxLength = ((int)(resources.GetObject("txtFeatureFile.MaxLength")));
			this.txtFeatureFile.Multiline = ((bool)(resources.GetObject("txtFeatureFile.Multiline")));
			this.txtFeatureFile.Name = "txtFeatureFile";
			this.txtFeatureFile.PasswordChar = ((char)(resources.GetObject("txtFeatureFile.PasswordChar")));
			this.txtFeatureFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFeatureFile.RightToLeft")));
			this.txtFeatureFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeatureFile.ScrollBars")));
			this.txtFeatureFile.Size = ((System.Drawing.Size)(resources.GetObject("txtFeatureFile.Size")));
			this.txtFeatureFile.TabIndex = ((int)(resources.GetObject("txtFeatureFile.TabIndex")));
			this.txtFeatureFile.Text = resources.GetString("txtFeatureFile.Text");
			this.txtFeatureFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeatureFile.TextAlign")));
			this.oToolTip.SetToolTip(this.txtFeatureFile, resources.GetString("txtFeatureFile.ToolTip"));
			this.txtFeatureFile.Visible = ((bool)(resources.GetObject("txtFeatureFile.Visible")));
			this.txtFeatureFile.WordWrap = ((bool)(resources.GetObject("txtFeatureFile.WordWrap")));
			this.txtFeatureFile.TextChanged += new System.EventHandler(this.txtFeatureFile_TextChanged);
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
			this.oToolTip.SetToolTip(this.lblCaption0, resources.GetString("lblCaption0.ToolTip"));
			this.lblCaption0.Visible = ((bool)(resources.GetObject("lblCaption0.Visible")));
			// 
			// lstFields
			// 
			this.lstFields.AccessibleDescription = resources.GetString("lstFields.AccessibleDescription");
			this.lstFields.AccessibleName = resources.GetString("lstFields.AccessibleName");
			this.lstFields.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstFields.Anchor")));
			this.lstFields.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstFields.BackgroundImage")));
			this.lstFields.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstFields.Dock")));
			this.lstFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstFields.Enabled = ((bool)(resources.GetObject("lstFields.Enabled")));
			this.lstFields.Font = ((System.Drawing.Font)(resources.GetObject("lstFields.Font")));
			this.lstFields.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstFields.ImeMode")));
			this.lstFields.IntegralHeight = ((bool)(resources.GetObject("lstFields.IntegralHeight")));
			this.lstFields.ItemHeight = ((int)(resources.GetObject("lstFields.ItemHeight")));
			this.lstFields.Location = ((System.Drawing.Point)(resources.GetObject("lstFields.Location")));
			this.lstFields.MaxDropDownItems = ((int)(resources.GetObject("lstFields.MaxDropDownItems")));
			this.lstFields.MaxLength = ((int)(resources.GetObject("lstFields.MaxLength")));
			this.lstFields.Name = "lstFields";
			this.lstFields.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstFields.RightToLeft")));
			this.lstFields.Size = ((System.Drawing.Size)(resources.GetObject("lstFields.Size")));
			this.lstFields.Sorted = true;
			this.lstFields.TabIndex = ((int)(resources.GetObject("lstFields.TabIndex")));
			this.lstFields.Text = resources.GetString("lstFields.Text");
			this.oToolTip.SetToolTip(this.lstFields, resources.GetString("lstFields.ToolTip"));
			this.lstFields.Visible = ((bool)(resources.GetObject("lstFields.Visible")));
			this.lstFields.SelectedIndexChanged += new System.EventHandler(this.lstFields_SelectedIndexChanged);
			// 
			// lstValues
			// 
			this.lstValues.AccessibleDescription = resources.GetString("lstValues.AccessibleDescription");
			this.lstValues.AccessibleName = resources.GetString("lstValues.AccessibleName");
			this.lstValues.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstValues.Anchor")));
			this.lstValues.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstValues.BackgroundImage")));
			this.lstValues.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstValues.Dock")));
			this.lstValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstValues.Enabled = ((bool)(resources.GetObject("lstValues.Enabled")));
			this.lstValues.Font = ((System.Drawing.Font)(resources.GetObject("lstValues.Font")));
			this.lstValues.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstValues.ImeMode")));
			this.lstValues.IntegralHeight = ((bool)(resources.GetObject("lstValues.IntegralHeight")));
			this.lstValues.ItemHeight = ((int)(resources.GetObject("lstValues.ItemHeight")));
			this.lstValues.Location = ((System.Drawing.Point)(resources.GetObject("lstValues.Location")));
			this.lstValues.MaxDropDownItems = ((int)(resources.GetObject("lstValues.MaxDropDownItems")));
			this.lstValues.MaxLength = ((int)(resources.GetObject("lstValues.MaxLength")));
			this.lstValues.Name = "lstValues";
			this.lstValues.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstValues.RightToLeft")));
			this.lstValues.Size = ((System.Drawing.Size)(resources.GetObject("lstValues.Size")));
			this.lstValues.Sorted = true;
			this.lstValues.TabIndex = ((int)(resources.GetObject("lstValues.TabIndex")));
			this.lstValues.Text = resources.GetString("lstValues.Text");
			this.oToolTip.SetToolTip(this.lstValues, resources.GetString("lstValues.ToolTip"));
			this.lstValues.Visible = ((bool)(resources.GetObject("lstValues.Visible")));
			this.lstValues.SelectedIndexChanged += new System.EventHandler(this.lstValues_SelectedIndexChanged);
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
			// trkTrackBar
			// 
			this.trkTrackBar.AccessibleDescription = resources.GetString("trkTrackBar.AccessibleDescription");
			this.trkTrackBar.AccessibleName = resources.GetString("trkTrackBar.AccessibleName");
			this.trkTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("trkTrackBar.Anchor")));
			this.trkTrackBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("trkTrackBar.BackgroundImage")));
			this.trkTrackBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("trkTrackBar.Dock")));
			this.trkTrackBar.Enabled = ((bool)(resources.GetObject("trkTrackBar.Enabled")));
			this.trkTrackBar.Font = ((System.Drawing.Font)(resources.GetObject("trkTrackBar.Font")));
			this.trkTrackBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("trkTrackBar.ImeMode")));
			this.trkTrackBar.Location = ((System.Drawing.Point)(resources.GetObject("trkTrackBar.Location")));
			this.trkTrackBar.Maximum = 200;
			this.trkTrackBar.Minimum = 1;
			this.trkTrackBar.Name = "trkTrackBar";
			this.trkTrackBar.Orientation = ((System.Windows.Forms.Orientation)(resources.GetObject("trkTrackBar.Orientation")));
			this.trkTrackBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("trkTrackBar.RightToLeft")));
			this.trkTrackBar.Size = ((System.Drawing.Size)(resources.GetObject("trkTrackBar.Size")));
			this.trkTrackBar.TabIndex = ((int)(resources.GetObject("trkTrackBar.TabIndex")));
			this.trkTrackBar.Text = resources.GetString("trkTrackBar.Text");
			this.trkTrackBar.TickFrequency = 10;
			this.oToolTip.SetToolTip(this.trkTrackBar, resources.GetString("trkTrackBar.ToolTip"));
			this.trkTrackBar.Value = 5;
			this.trkTrackBar.Visible = ((bool)(resources.GetObject("trkTrackBar.Visible")));
			this.trkTrackBar.ValueChanged += new System.EventHandler(this.trkTrackBar_ValueChanged);
			// 
			// lblCaption3
			// 
			this.lblCaption3.AccessibleDescription = resources.GetString("lblCaption3.AccessibleDescription");
			this.lblCaption3.AccessibleName = resources.GetString("lblCaption3.AccessibleName");
			this.lblCaption3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption3.Anchor")));
			this.lblCaption3.AutoSize = ((bool)(resources.GetObject("lblCaption3.AutoSize")));
			this.lblCaption3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption3.Dock")));
			this.lblCaption3.Enabled = ((bool)(resources.GetObject("lblCaption3.Enabled")));
			this.lblCaption3.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption3.Font")));
			this.lblCaption3.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption3.Image")));
			this.lblCaption3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption3.ImageAlign")));
			this.lblCaption3.ImageIndex = ((int)(resources.GetObject("lblCaption3.ImageIndex")));
			this.lblCaption3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption3.ImeMode")));
			this.lblCaption3.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption3.Location")));
			this.lblCaption3.Name = "lblCaption3";
			this.lblCaption3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption3.RightToLeft")));
			this.lblCaption3.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption3.Size")));
			this.lblCaption3.TabIndex = ((int)(resources.GetObject("lblCaption3.TabIndex")));
			this.lblCaption3.Text = resources.GetString("lblCaption3.Text");
			this.lblCaption3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption3.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption3, resources.GetString("lblCaption3.ToolTip"));
			this.lblCaption3.Visible = ((bool)(resources.GetObject("lblCaption3.Visible")));
			// 
			// chkStepFixed
			// 
			this.chkStepFixed.AccessibleDescription = resources.GetString("chkStepFixed.AccessibleDescription");
			this.chkStepFixed.AccessibleName = resources.GetString("chkStepFixed.AccessibleName");
			this.chkStepFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkStepFixed.Anchor")));
			this.chkStepFixed.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkStepFixed.Appearance")));
			this.chkStepFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkStepFixed.BackgroundImage")));
			this.chkStepFixed.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkStepFixed.CheckAlign")));
			this.chkStepFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkStepFixed.Dock")));
			this.chkStepFixed.Enabled = ((bool)(resources.GetObject("chkStepFixed.Enabled")));
			this.chkStepFixed.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkStepFixed.FlatStyle")));
			this.chkStepFixed.Font = ((System.Drawing.Font)(resources.GetObject("chkStepFixed.Font")));
			this.chkStepFixed.Image = ((System.Drawing.Image)(resources.GetObject("chkStepFixed.Image")));
			this.chkStepFixed.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkStepFixed.ImageAlign")));
			this.chkStepFixed.ImageIndex = ((int)(resources.GetObject("chkStepFixed.ImageIndex")));
			this.chkStepFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkStepFixed.ImeMode")));
			this.chkStepFixed.Location = ((System.Drawing.Point)(resources.GetObject("chkStepFixed.Location")));
			this.chkStepFixed.Name = "chkStepFixed";
			this.chkStepFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkStepFixed.RightToLeft")));
			this.chkStepFixed.Size = ((System.Drawing.Size)(resources.GetObject("chkStepFixed.Size")));
			this.chkStepFixed.TabIndex = ((int)(resources.GetObject("chkStepFixed.TabIndex")));
			this.chkStepFixed.Text = resources.GetString("chkStepFixed.Text");
			this.chkStepFixed.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkStepFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.chkStepFixed, resources.GetString("chkStepFixed.ToolTip"));
			this.chkStepFixed.Visible = ((bool)(resources.GetObject("chkStepFixed.Visible")));
			this.chkStepFixed.CheckedChanged += new System.EventHandler(this.chkStepFixed_CheckedChanged);
			// 
			// txtStepDistance
			// 
			this.txtStepDistance.AccessibleDescription = resources.GetString("txtStepDistance.AccessibleDescription");
			this.txtStepDistance.AccessibleName = resources.GetString("txtStepDistance.AccessibleName");
			this.txtStepDistance.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtStepDistance.Anchor")));
			this.txtStepDistance.AutoSize = ((bool)(resources.GetObject("txtStepDistance.AutoSize")));
			this.txtStepDistance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtStepDistance.BackgroundImage")));
			this.txtStepDistance.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtStepDistance.Dock")));
			this.txtStepDistance.Enabled = ((bool)(resources.GetObject("txtStepDistance.Enabled")));
			this.txtStepDistance.Font = ((System.Drawing.Font)(resources.GetObject("txtStepDistance.Font")));
			this.txtStepDistance.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtStepDistance.ImeMode")));
			this.txtStepDistance.Location = ((System.Drawing.Point)(resources.GetObject("txtStepDistance.Location")));
			this.txtStepDistance.MaxLength = ((int)(resources.GetObject("txtStepDistance.MaxLength")));
			this.txtStepDistance.Multiline = ((bool)(resources.GetObject("txtStepDistance.Multiline")));
			this.txtStepDistance.Name = "txtStepDistance";
			this.txtStepDistance.PasswordChar = ((char)(resources.GetObject("txtStepDistance.PasswordChar")));
			this.txtStepDistance.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtStepDistance.RightToLeft")));
			this.txtStepDistance.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtStepDistance.ScrollBars")));
			this.txtStepDistance.Size = ((System.Drawing.Size)(resources.GetObject("txtStepDistance.Size")));
			this.txtStepDistance.TabIndex = ((int)(resources.GetObject("txtStepDistance.TabIndex")));
			this.txtStepDistance.Text = resources.GetString("txtStepDistance.Text");
			this.txtStepDistance.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtStepDistance.TextAlign")));
			this.oToolTip.SetToolTip(this.txtStepDistance, resources.GetString("txtStepDistance.ToolTip"));
			this.txtStepDistance.Visible = ((bool)(resources.GetObject("txtStepDistance.Visible")));
			this.txtStepDistance.WordWrap = ((bool)(resources.GetObject("txtStepDistance.WordWrap")));
			this.txtStepDistance.TextChanged += new System.EventHandler(this.txtStepDistance_TextChanged);
			// 
			// lblVelocity
			// 
			this.lblVelocity.AccessibleDescription = resources.GetString("lblVelocity.AccessibleDescription");
			this.lblVelocity.AccessibleName = resources.GetString("lblVelocity.AccessibleName");
			this.lblVelocity.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblVelocity.Anchor")));
			this.lblVelocity.AutoSize = ((bool)(resources.GetObject("lblVelocity.AutoSize")));
			this.lblVelocity.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblVelocity.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblVelocity.Dock")));
			this.lblVelocity.Enabled = ((bool)(resources.GetObject("lblVelocity.Enabled")));
			this.lblVelocity.Font = ((System.Drawing.Font)(resources.GetObject("lblVelocity.Font")));
			this.lblVelocity.ForeColor = System.Drawing.SystemColors.Desktop;
			this.lblVelocity.Image = ((System.Drawing.Image)(resources.GetObject("lblVelocity.Image")));
			this.lblVelocity.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblVelocity.ImageAlign")));
			this.lblVelocity.ImageIndex = ((int)(resources.GetObject("lblVelocity.ImageIndex")));
			this.lblVelocity.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblVelocity.ImeMode")));
			this.lblVelocity.Location = ((System.Drawing.Point)(resources.GetObject("lblVelocity.Location")));
			this.lblVelocity.Name = "lblVelocity";
			this.lblVelocity.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblVelocity.RightToLeft")));
			this.lblVelocity.Size = ((System.Drawing.Size)(resources.GetObject("lblVelocity.Size")));
			this.lblVelocity.TabIndex = ((int)(resources.GetObject("lblVelocity.TabIndex")));
			this.lblVelocity.Text = resources.GetString("lblVelocity.Text");
			this.lblVelocity.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblVelocity.TextAlign")));
			this.oToolTip.SetToolTip(this.lblVelocity, resources.GetString("lblVelocity.ToolTip"));
			this.lblVelocity.Visible = ((bool)(resources.GetObject("lblVelocity.Visible")));
			// 
			// chkMakeBezier
			// 
			this.chkMakeBezier.AccessibleDescription = resources.GetString("chkMakeBezier.AccessibleDescription");
			this.chkMakeBezier.AccessibleName = resources.GetString("chkMakeBezier.AccessibleName");
			this.chkMakeBezier.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkMakeBezier.Anchor")));
			this.chkMakeBezier.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkMakeBezier.Appearance")));
			this.chkMakeBezier.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkMakeBezier.BackgroundImage")));
			this.chkMakeBezier.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkMakeBezier.CheckAlign")));
			this.chkMakeBezier.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkMakeBezier.Dock")));
			this.chkMakeBezier.Enabled = ((bool)(resources.GetObject("chkMakeBezier.Enabled")));
			this.chkMakeBezier.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkMakeBezier.FlatStyle")));
			this.chkMakeBezier.Font = ((System.Drawing.Font)(resources.GetObject("chkMakeBezier.Font")));
			this.chkMakeBezier.Image = ((System.Drawing.Image)(resources.GetObject("chkMakeBezier.Image")));
			this.chkMakeBezier.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkMakeBezier.ImageAlign")));
			this.chkMakeBezier.ImageIndex = ((int)(resources.GetObject("chkMakeBezier.ImageIndex")));
			this.chkMakeBezier.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkMakeBezier.ImeMode")));
			this.chkMakeBezier.Location = ((System.Drawing.Point)(resources.GetObject("chkMakeBezier.Location")));
			this.chkMakeBezier.Name = "chkMakeBezier";
			this.chkMakeBezier.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkMakeBezier.RightToLeft")));
			this.chkMakeBezier.Size = ((System.Drawing.Size)(resources.GetObject("chkMakeBezier.Size")));
			this.chkMakeBezier.TabIndex = ((int)(resources.GetObject("chkMakeBezier.TabIndex")));
			this.chkMakeBezier.Text = resources.GetString("chkMakeBezier.Text");
			this.chkMakeBezier.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkMakeBezier.TextAlign")));
			this.oToolTip.SetToolTip(this.chkMakeBezier, resources.GetString("chkMakeBezier.ToolTip"));
			this.chkMakeBezier.Visible = ((bool)(resources.GetObject("chkMakeBezier.Visible")));
			this.chkMakeBezier.CheckedChanged += new System.EventHandler(this.chkMakeBezier_CheckedChanged);
			// 
			// txtBezierDistance
			// 
			this.txtBezierDistance.AccessibleDescription = resources.GetString("txtBezierDistance.AccessibleDescription");
			this.txtBezierDistance.AccessibleName = resources.GetString("txtBezierDistance.AccessibleName");
			this.txtBezierDistance.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtBezierDistance.Anchor")));
			this.txtBezierDistance.AutoSize = ((bool)(resources.GetObject("txtBezierDistance.AutoSize")));
			this.txtBezierDistance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtBezierDistance.BackgroundImage")));
			this.txtBezierDistance.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtBezierDistance.Dock")));
			this.txtBezierDistance.Enabled = ((bool)(resources.GetObject("txtBezierDistance.Enabled")));
			this.txtBezierDistance.Font = ((System.Drawing.Font)(resources.GetObject("txtBezierDistance.Font")));
			this.txtBezierDistance.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtBezierDistance.ImeMode")));
			this.txtBezierDistance.Location = ((System.Drawing.Point)(resources.GetObject("txtBezierDistance.Location")));
			this.txtBezierDistance.MaxLength = ((int)(resources.GetObject("txtBezierDistance.MaxLength")));
			this.txtBezierDistance.Multiline = ((bool)(resources.GetObject("txtBezierDistance.Multiline")));
			this.txtBezierDistance.Name = "txtBezierDistance";
			this.txtBezierDistance.PasswordChar = ((char)(resources.GetObject("txtBezierDistance.PasswordChar")));
			this.txtBezierDistance.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtBezierDistance.RightToLeft")));
			this.txtBezierDistance.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtBezierDistance.ScrollBars")));
			this.txtBezierDistance.Size = ((System.Drawing.Size)(resources.GetObject("txtBezierDistance.Size")));
			this.txtBezierDistance.TabIndex = ((int)(resources.GetObject("txtBezierDistance.TabIndex")));
			this.txtBezierDistance.Text = resources.GetString("txtBezierDistance.Text");
			this.txtBezierDistance.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtBezierDistance.TextAlign")));
			this.oToolTip.SetToolTip(this.txtBezierDistance, resources.GetString("txtBezierDistance.ToolTip"));
			this.txtBezierDistance.Visible = ((bool)(resources.GetObject("txtBezierDistance.Visible")));
			this.txtBezierDistance.WordWrap = ((bool)(resources.GetObject("txtBezierDistance.WordWrap")));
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
			this.oToolTip.SetToolTip(this.lblCaption1, resources.GetString("lblCaption1.ToolTip"));
			this.lblCaption1.Visible = ((bool)(resources.GetObject("lblCaption1.Visible")));
			// 
			// cRouteTrakerPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.txtBezierDistance);
			this.Controls.Add(this.chkMakeBezier);
			this.Controls.Add(this.lblVelocity);
			this.Controls.Add(this.txtStepDistance);
			this.Controls.Add(this.trkTrackBar);
			this.Controls.Add(this.lstValues);
			this.Controls.Add(this.lblCaption2);
			this.Controls.Add(this.lstFields);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.cmdSelectFeatureFile);
			this.Controls.Add(this.txtFeatureFile);
			this.Controls.Add(this.chkStepFixed);
			this.Controls.Add(this.lblCaption3);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cRouteTrakerPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			((System.ComponentModel.ISupportInitialize)(this.trkTrackBar)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		#region Overrideable Checks
		private void cmdSelectFeatureFile_Click(object sender, System.EventArgs e)
		{
			// Must change focus to update internal settings
			this.txtFeatureFile.Focus();

			// Query for a file with feature source
			System.Windows.Forms.OpenFileDialog oFD = new OpenFileDialog();
			// The dialog opens in the process's current directory and starts from the file name
			// already typed in the text box.
			oFD.InitialDirectory = System.Environment.CurrentDirectory;
			oFD.Title = ResourceHelper.GetString("SourceTracker.FilterTitle");
			oFD.Filter = ResourceHelper.GetString("SourceTracker.FilterExtensions");
			oFD.FilterIndex = 1 ;
			oFD.RestoreDirectory = true;
			oFD.ShowReadOnly = true;
			oFD.ReadOnlyChecked = true;
			oFD.FileName = this.txtFeatureFile.Text;
			// If the dialog is cancelled, the text box and all selections stay as they were.
			if (oFD.ShowDialog() != DialogResult.OK) 
				return;

			// Verify that the selected file is valid
			if (System.IO.File.Exists(oFD.FileName) && IGisRecordset.IsKindOfSourceFeature(oFD.FileName))
			{
				// Setting the text fires txtFeatureFile_TextChanged, which reopens the file and
				// rebuilds both lists.
				this.txtFeatureFile.Text = oFD.FileName;
				return;
			}
			
			// Present an error message and try again
			MessageBox.Show(ResourceHelper.GetString("SourceTracker.PromptInvalidFile"), 
				ResourceHelper.GetString("Application.Title"), 
				MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		/// <summary>
		/// Rebuilds the field list for the file named in the text box. The file comes from the
		/// workspace if it is already loaded there, otherwise it is opened from disk as a new
		/// cGisFile.
		/// </summary>
		private void txtFeatureFile_TextChanged(object sender, System.EventArgs e)
		{
			// Backup values
			string sBackupField = this.m_sTrkField;

			// Update the list of fields and values
			this.lstFields.Items.Clear();

			// Validate all environment
			if (m_oRefObject == null || m_oRefObject.m_oMapWND == null ||
				m_oRefObject.m_oMapWND.Workspace == null) 
				return; // Не ініціалізований елемент

			// Update the values (?)
			c3dObject oRefObject;
			// Exceptions from the lookup or the open are swallowed; the IsOpen test below decides
			// whether the lists get filled.
			try
			{
				oRefObject = null;
				// Query the object from the workspace. If not present create a new object
				if ((oRefObject = m_oRefObject.m_oMapWND.Workspace.Objects.GetObject(
					this.txtFeatureFile.Text)) == null)
				{
					// Creates the graphics file
					this.m_oTrkFile = new cGisFile();
					this.m_oTrkFile.Open(this.txtFeatureFile.Text, true, false);
				}
				else
				{
					this.m_oTrkFile = ((c3dFeatureFile)oRefObject).GetGisFile();
				}
			}
			catch {}

			// Validate file and see if was possible to open it
			if (m_oTrkFile == null || !m_oTrkFile.IsOpen())
			{
				// With no usable file, both lists are left empty, but m_sTrkField and m_sTrkValue
				// keep their values.
				this.lstValues.Items.Clear();
				return; // No se reconoce a este elemento
			}

			// Fill the list with all available fields
			int iIndex = 0;
			cFieldsDef oFD = this.m_oTrkFile.Recordset.GetTableDef();
			for (iIndex = 0 ; iIndex < oFD.Count ; iIndex++)
			{
				// Only fields whose IsNormalType returns true are offered for selection.
				if (!oFD[iIndex].IsNormalType()) 
					continue;
				this.lstFields.Items.Add(oFD[iIndex].Name);
			}

			// Select the same value
			if (this.lstFields.Items.Count > 0)
			{
				for (iIndex = 0 ; iIndex < this.lstFields.Items.Count ; iIndex++)
				{
					if (string.Compare(sBackupField, this.lstFields.Items[iIndex].ToString(), true) == 0)
					{
						// Setting SelectedIndex fires lstFields_SelectedIndexChanged, which goes
						// on to fill the value list.
						this.lstFields.SelectedIndex = iIndex;
						break;
					}
				}

				// If selection index is not found select the first one
				if (this.lstFields.SelectedIndex == -1)
					this.lstFields.SelectedIndex = 0 ;
			}
		}
		/// <summary>
		/// Stores the chosen field, fills lstValues with that field's distinct values, and selects
		/// the previous value if it is present, else the first item.
		/// </summary>
		private void lstFields_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Backup values
			this.m_sTrkField = this.lstFields.Text;
			string sBackupValue = this.m_sTrkValue;

			// Update the list of fields and values
			this.lstValues.Items.Clear();

			// Fill the list with all available values for this fields
			int iIndex = 0;
			// A null result is treated as an empty list, so lstValues stays empty.
			System.Collections.ArrayList oFields = this.m_oTrkFile.Recordset.GetDistinctFieldValues(this.m_sTrkField);
			for (iIndex = 0 ; iIndex < (oFields != null ? oFields.Count : 0) ; iIndex++)
				this.lstValues.Items.Add(oFields[iIndex].ToString());

			// Select the same value
			if (this.lstValues.Items.Count > 0)
			{
				for (iIndex = 0 ; iIndex < this.lstValues.Items.Count ; iIndex++)
				{
					if (string.Compare(sBackupValue, this.lstValues.Items[iIndex].ToString(), true) == 0)
					{
						this.lstValues.SelectedIndex = iIndex;
						break;
					}
				}

				// If selection index is not found select the first one
				if (this.lstValues.SelectedIndex == -1)
					this.lstValues.SelectedIndex = 0 ;
			}
		}
		private void lstValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// If selection is -1 then keeps an empty parameter
			m_sTrkValue = (this.lstValues.SelectedIndex != -1) ? this.lstValues.Text : 
				string.Empty;
		}
		private void txtStepDistance_TextChanged(object sender, System.EventArgs e)
		{
			// Recomputes the velocity label whenever the step distance text changes.
			this.trkTrackBar_ValueChanged(sender, e);
		}
		private void trkTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
			// Worked example with Maximum 200: a slider value of 5 gives (200-5)*10 = 1950. At
			// value 200 the timeout is 0, which is replaced by 10 so the division below never
			// divides by zero.
			double dblTimeout = this.TrackTimeout;
			if (dblTimeout <= 0)
				dblTimeout = 10;

			// The second format argument is an integer percentage of the slider position, for
			// example 100*5/200 = 2.
			this.oToolTip.SetToolTip(trkTrackBar, string.Format(
				ResourceHelper.GetString("Application.FrecuencyTimeout"), dblTimeout, 
				100 * trkTrackBar.Value / trkTrackBar.Maximum));

			double dblRealDist = ClassHelper.ToDouble(this.txtStepDistance.Text);

			// For a step distance of 5 and a timeout of 1950, the label shows 5*3600/1950, about
			// 9.23.
			lblVelocity.Text = string.Format("~ {0:N} Km/h", dblRealDist * 3600/dblTimeout);
		}
		private void chkStepFixed_CheckedChanged(object sender, System.EventArgs e)
		{
			// The step distance box and the velocity label are only editable when a fixed step is
			// chosen.
			this.txtStepDistance.Enabled = this.lblVelocity.Enabled = this.chkStepFixed.Checked;
		}
		private void chkMakeBezier_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtBezierDistance.Enabled = this.chkMakeBezier.Checked;		
		}
		#endregion Overrideable Checks

		#region Public component properties
		// return the value of the tracker timeout from scroll slider
		public int TrackTimeout
		{
			// The timeout is inverted from the slider, so moving the slider right shortens it.
			// With a range of 1..200, the timeout runs from 1990 down to 0 in steps of 10.
			get { return (trkTrackBar.Maximum - trkTrackBar.Value) * 10; }
			// The setter uses integer division, so 1005 becomes a slider value of 100. A timeout
			// above 1990 gives a slider value below Minimum, and the TrackBar then throws
			// ArgumentOutOfRangeException.
			set { trkTrackBar.Value = trkTrackBar.Maximum - value/10; }
		}
		#endregion Public component properties

		#region Overrideable Methods
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptGeneral");
		}
		/// <summary>
		/// Text fields are compared without regard to case, and the distances are parsed and
		/// compared as exact doubles.
		/// </summary>
		public override bool IsDirty()
		{
			// Validate if the data has changed or not
			if (this.TrackTimeout != m_oRefObject.TrackTimeout ||
				this.chkStepFixed.Checked != m_oRefObject.StepFixed ||
				ClassHelper.ToDouble(this.txtStepDistance.Text) != m_oRefObject.StepDistance ||
				this.chkMakeBezier.Checked != m_oRefObject.SplineFixed ||
				ClassHelper.ToDouble(this.txtBezierDistance.Text) != m_oRefObject.SplineDistance ||
				string.Compare(this.txtFeatureFile.Text, m_oRefObject.TrackSource, true) != 0 ||
				string.Compare(this.m_sTrkField, m_oRefObject.TrackField, true) != 0 ||
				string.Compare(this.m_sTrkValue, m_oRefObject.TrackValue, true) != 0)
				return true;
			return false;
		}
		public override void Initialize()
		{
			// Validate the value of the current object and exit
			if (this.m_oRefObject == null) return;

			// Copy the flag to the variable value
			this.TrackTimeout = m_oRefObject.TrackTimeout;
			// Field and value are stored before the file name on purpose. Setting the file name
			// starts the reload chain, which then reselects them.
			this.m_sTrkField = m_oRefObject.TrackField;
			this.m_sTrkValue = m_oRefObject.TrackValue;
			this.txtFeatureFile.Text = m_oRefObject.TrackSource;
			this.chkStepFixed.Checked = m_oRefObject.StepFixed;
			// Setting this text fires txtStepDistance_TextChanged, which refreshes the velocity
			// label.
			this.txtStepDistance.Text = string.Format("{0}", m_oRefObject.StepDistance);
			this.chkMakeBezier.Checked = m_oRefObject.SplineFixed;
			this.txtBezierDistance.Text = string.Format("{0}", m_oRefObject.SplineDistance);
		}
		public override void UpdateData()
		{
			// Validate the value of the current object and exit
			if (this.m_oRefObject == null)
				return;

			// Copy the flag to the variable value
			m_oRefObject.TrackTimeout = TrackTimeout;
			m_oRefObject.TrackSource = this.txtFeatureFile.Text;
			m_oRefObject.TrackField = this.m_sTrkField;
			m_oRefObject.TrackValue = this.m_sTrkValue;
			m_oRefObject.StepFixed = this.chkStepFixed.Checked;
			m_oRefObject.StepDistance = ClassHelper.ToDouble(this.txtStepDistance.Text);
			m_oRefObject.SplineFixed = this.chkMakeBezier.Checked;
			// The spline distance is raised to at least 0.1, so 0 or text that cannot be parsed is
			// saved as 0.1. The step distance is saved as parsed.
			m_oRefObject.SplineDistance = Math.Max(0.1, ClassHelper.ToDouble(this.txtBezierDistance.Text));
		}
		public override void CancelData() {}
		/// <summary>
		/// Uses reference equality, so the page claims only the exact tracker instance it was built
		/// for.
		/// </summary>
		public override bool HandleObject(object oRefObject)
		{
			return m_oRefObject == oRefObject;
		}
		#endregion Overrideable Methods
	}
}
