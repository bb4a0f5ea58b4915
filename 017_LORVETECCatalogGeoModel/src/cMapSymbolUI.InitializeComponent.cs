/*
 * Builds the map symbol property page's controls, loading each one's layout and text from
 * localized resources and attaching event handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;
using Microsoft.Win32;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// cMapSymbolUI
	///
	///
	///  Class that controls the UI of a MapSymbol
	///
	/// </summary>
	public partial class cMapSymbolUI : IPropertyPage
	{
		/// <summary>
		/// Constructs every control before configuring any, so the InitializeComponentPart2 to
		/// Part5 calls at its end can use them all.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapSymbolUI));
			this.chkEnabled = new System.Windows.Forms.CheckBox();
			this.lblCaption3 = new System.Windows.Forms.Label();
			this.txtClassType = new System.Windows.Forms.TextBox();
			this.frmFrameThematic = new System.Windows.Forms.Panel();
			this.chkUseDefault = new System.Windows.Forms.CheckBox();
			this.txtThField = new System.Windows.Forms.TextBox();
			this.txtThType = new System.Windows.Forms.TextBox();
			this.cmdDelThematic = new System.Windows.Forms.Button();
			this.cmdSaveThDocument = new System.Windows.Forms.Button();
			this.cmdOpenThDocument = new System.Windows.Forms.Button();
			this.cmdNewThematic = new System.Windows.Forms.Button();
			this.lblCaption10 = new System.Windows.Forms.Label();
			this.lblCaption9 = new System.Windows.Forms.Label();
			this.treThSymbols = new MyListView();
			this.frmFrameZproject = new System.Windows.Forms.Panel();
			this.chkZprjTexturize = new System.Windows.Forms.CheckBox();
			this.txtZoffFixed = new System.Windows.Forms.TextBox();
			this.lstZoffField = new System.Windows.Forms.ComboBox();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.txtZprjFixed = new System.Windows.Forms.TextBox();
			this.lstZprjField = new System.Windows.Forms.ComboBox();
			this.lblCaption = new System.Windows.Forms.Label();
			this.frmZprjTexturize = new System.Windows.Forms.GroupBox();
			this.optTexOptionNm2 = new System.Windows.Forms.RadioButton();
			this.optTexOptionNm1 = new System.Windows.Forms.RadioButton();
			this.frmTexFrame2 = new System.Windows.Forms.GroupBox();
			this.cmdSelectTexFile = new System.Windows.Forms.Button();
			this.txtTexPictureFile = new System.Windows.Forms.TextBox();
			this.frmTexFrame1 = new System.Windows.Forms.GroupBox();
			this.cmdSelectTexDir = new System.Windows.Forms.Button();
			this.lstTexExtensions = new System.Windows.Forms.ComboBox();
			this.lblCaption23 = new System.Windows.Forms.Label();
			this.lstTexFields = new System.Windows.Forms.ComboBox();
			this.lblCaption22 = new System.Windows.Forms.Label();
			this.txtTexDirectory = new System.Windows.Forms.TextBox();
			this.lblCaption21 = new System.Windows.Forms.Label();
			this.chkRotationDynamic = new System.Windows.Forms.CheckBox();
			this.lblItemChCount = new System.Windows.Forms.Label();
			this.lstRotationField = new System.Windows.Forms.ComboBox();
			this.lstHeightField = new System.Windows.Forms.ComboBox();
			this.lstTextField = new System.Windows.Forms.ComboBox();
			this.cmdDelChSymbol = new System.Windows.Forms.Button();
			this.cmdAddChSymbol = new System.Windows.Forms.Button();
			this.txtRotationFixed = new System.Windows.Forms.TextBox();
			this.txtHeightFixed = new System.Windows.Forms.TextBox();
			this.lblRotationField = new System.Windows.Forms.Label();
			this.lblHeightField = new System.Windows.Forms.Label();
			this.lblTextField = new System.Windows.Forms.Label();
			this.txtFont = new System.Windows.Forms.TextBox();
			this.lblCaption7 = new System.Windows.Forms.Label();
			this.pctOutlineColor = new System.Windows.Forms.PictureBox();
			this.chkOutline = new System.Windows.Forms.CheckBox();
			this.pctSymbColor = new System.Windows.Forms.PictureBox();
			this.lblCaption6 = new System.Windows.Forms.Label();
			this.lblCaption5 = new System.Windows.Forms.Label();
			this.lstSymbStyle = new System.Windows.Forms.ComboBox();
			this.lstSymbWidth = new System.Windows.Forms.ComboBox();
			this.lblCaption4 = new System.Windows.Forms.Label();
			this.pctPicture = new System.Windows.Forms.PictureBox();
			this.lstSymbType = new System.Windows.Forms.ComboBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.scbScrollChBar = new System.Windows.Forms.HScrollBar();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdSelectZmdtFile = new System.Windows.Forms.Button();
			this.txtZmdtFile = new System.Windows.Forms.TextBox();
			this.txtTextFixed = new System.Windows.Forms.TextBox();
			this.chkForceSolid = new System.Windows.Forms.CheckBox();
			this.frmFrameZoffsmdt = new System.Windows.Forms.Panel();
			this.lblCaption11 = new System.Windows.Forms.Label();
			this.frmFramePicture = new System.Windows.Forms.Panel();
			this.chkPctAnimate = new System.Windows.Forms.CheckBox();
			this.cmdSelectPctScale = new System.Windows.Forms.Button();
			this.lblPctScale = new System.Windows.Forms.Label();
			this.lblCaption17 = new System.Windows.Forms.Label();
			this.cmdSelectPctRotation = new System.Windows.Forms.Button();
			this.lblPctRotation = new System.Windows.Forms.Label();
			this.lblCaption16 = new System.Windows.Forms.Label();
			this.cmdSelectPctOffset = new System.Windows.Forms.Button();
			this.lblPctOffset = new System.Windows.Forms.Label();
			this.lblCaption15 = new System.Windows.Forms.Label();
			this.optPctOptionNm2 = new System.Windows.Forms.RadioButton();
			this.optPctOptionNm1 = new System.Windows.Forms.RadioButton();
			this.frmPctFrame2 = new System.Windows.Forms.GroupBox();
			this.cmdSelectPctFile = new System.Windows.Forms.Button();
			this.txtPctPictureFile = new System.Windows.Forms.TextBox();
			this.frmPctFrame1 = new System.Windows.Forms.GroupBox();
			this.cmdSelectPctDir = new System.Windows.Forms.Button();
			this.lstPctExtensions = new System.Windows.Forms.ComboBox();
			this.lblCaption14 = new System.Windows.Forms.Label();
			this.lstPctFields = new System.Windows.Forms.ComboBox();
			this.lblCaption13 = new System.Windows.Forms.Label();
			this.txtPctDirectory = new System.Windows.Forms.TextBox();
			this.lblCaption12 = new System.Windows.Forms.Label();
			this.pctTrnspColor = new System.Windows.Forms.PictureBox();
			this.chkTransparency = new System.Windows.Forms.CheckBox();
			this.chkPctDinamic = new System.Windows.Forms.CheckBox();
			this.frmFrameGraphs = new System.Windows.Forms.Panel();
			this.chkGrhRender3D = new System.Windows.Forms.CheckBox();
			this.chkGrhRenderSH = new System.Windows.Forms.CheckBox();
			this.nmuGrhSize = new System.Windows.Forms.NumericUpDown();
			this.chkGrhSzFixed = new System.Windows.Forms.CheckBox();
			this.frmGrhFields = new System.Windows.Forms.GroupBox();
			this.frmFrameATR = new System.Windows.Forms.Panel();
			this.oTopmostPanel = new LORVETEC.Controls.TopmostPanel();
			this.pctGrhBitmap = new System.Windows.Forms.PictureBox();
			this.lstGrhTypes = new System.Windows.Forms.ComboBox();
			this.lblCaption19 = new System.Windows.Forms.Label();
			this.chkGrhLabeling = new System.Windows.Forms.CheckBox();
			this.frmGrhHeight = new System.Windows.Forms.GroupBox();
			this.lstGrhSzFields = new System.Windows.Forms.ComboBox();
			this.lblCaption20 = new System.Windows.Forms.Label();
			this.cmdSelectOffset = new System.Windows.Forms.Button();
			this.lblOffset = new System.Windows.Forms.Label();
			this.lblCaption18 = new System.Windows.Forms.Label();
			this.oTopmostPanel2 = new LORVETEC.Controls.TopmostPanel();
			this.cmdDelExpression = new System.Windows.Forms.Button();
			this.cmdAddExpression = new System.Windows.Forms.Button();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.chkSelectExpression = new System.Windows.Forms.CheckBox();
			this.lstJustificField = new System.Windows.Forms.ComboBox();
			this.lblJustificField = new System.Windows.Forms.Label();
			this.oJustificationUI = new System.Drawing.cJustificationUI();
			this.frmTexFrame3 = new System.Windows.Forms.GroupBox();
			this.lblCaption24 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.cmdSelectTexPatternFile = new System.Windows.Forms.Button();
			this.txtTexPatternFile = new System.Windows.Forms.TextBox();
			this.chkRenderArrow = new System.Windows.Forms.CheckBox();
			this.lstOutlineStyle = new System.Windows.Forms.ComboBox();
			this.lblOutlineStyle = new System.Windows.Forms.Label();
			this.frmFrameThematic.SuspendLayout();
			this.frmFrameZproject.SuspendLayout();
			this.frmZprjTexturize.SuspendLayout();
			this.frmTexFrame2.SuspendLayout();
			this.frmTexFrame1.SuspendLayout();
			this.frmFrameZoffsmdt.SuspendLayout();
			this.frmFramePicture.SuspendLayout();
			this.frmPctFrame2.SuspendLayout();
			this.frmPctFrame1.SuspendLayout();
			this.frmFrameGraphs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nmuGrhSize)).BeginInit();
			this.frmGrhFields.SuspendLayout();
			this.oTopmostPanel.SuspendLayout();
			this.frmGrhHeight.SuspendLayout();
			this.oTopmostPanel2.SuspendLayout();
			this.frmTexFrame3.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkEnabled
			// 
			this.chkEnabled.AccessibleDescription = resources.GetString("chkEnabled.AccessibleDescription");
			this.chkEnabled.AccessibleName = resources.GetString("chkEnabled.AccessibleName");
			this.chkEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkEnabled.Anchor")));
			this.chkEnabled.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkEnabled.Appearance")));
			this.chkEnabled.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkEnabled.BackgroundImage")));
			this.chkEnabled.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEnabled.CheckAlign")));
			this.chkEnabled.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkEnabled.Dock")));
			this.chkEnabled.Enabled = ((bool)(resources.GetObject("chkEnabled.Enabled")));
			this.chkEnabled.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkEnabled.FlatStyle")));
			this.chkEnabled.Font = ((System.Drawing.Font)(resources.GetObject("chkEnabled.Font")));
			this.chkEnabled.Image = ((System.Drawing.Image)(resources.GetObject("chkEnabled.Image")));
			this.chkEnabled.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEnabled.ImageAlign")));
			this.chkEnabled.ImageIndex = ((int)(resources.GetObject("chkEnabled.ImageIndex")));
			this.chkEnabled.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkEnabled.ImeMode")));
			this.chkEnabled.Location = ((System.Drawing.Point)(resources.GetObject("chkEnabled.Location")));
			this.chkEnabled.Name = "chkEnabled";
			this.chkEnabled.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkEnabled.RightToLeft")));
			this.chkEnabled.Size = ((System.Drawing.Size)(resources.GetObject("chkEnabled.Size")));
			this.chkEnabled.TabIndex = ((int)(resources.GetObject("chkEnabled.TabIndex")));
			this.chkEnabled.Text = resources.GetString("chkEnabled.Text");
			this.chkEnabled.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEnabled.TextAlign")));
			this.oToolTip.SetToolTip(this.chkEnabled, resources.GetString("chkEnabled.ToolTip"));
			this.chkEnabled.Visible = ((bool)(resources.GetObject("chkEnabled.Visible")));
			this.chkEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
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
			// txtClassType
			// 
			this.txtClassType.AccessibleDescription = resources.GetString("txtClassType.AccessibleDescription");
			this.txtClassType.AccessibleName = resources.GetString("txtClassType.AccessibleName");
			this.txtClassType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtClassType.Anchor")));
			this.txtClassType.AutoSize = ((bool)(resources.GetObject("txtClassType.AutoSize")));
			this.txtClassType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtClassType.BackgroundImage")));
			this.txtClassType.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtClassType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtClassType.Dock")));
			this.txtClassType.Enabled = ((bool)(resources.GetObject("txtClassType.Enabled")));
			this.txtClassType.Font = ((System.Drawing.Font)(resources.GetObject("txtClassType.Font")));
			this.txtClassType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtClassType.ImeMode")));
			this.txtClassType.Location = ((System.Drawing.Point)(resources.GetObject("txtClassType.Location")));
			this.txtClassType.MaxLength = ((int)(resources.GetObject("txtClassType.MaxLength")));
			this.txtClassType.Multiline = ((bool)(resources.GetObject("txtClassType.Multiline")));
			this.txtClassType.Name = "txtClassType";
			this.txtClassType.PasswordChar = ((char)(resources.GetObject("txtClassType.PasswordChar")));
			this.txtClassType.ReadOnly = true;
			this.txtClassType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtClassType.RightToLeft")));
			this.txtClassType.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtClassType.ScrollBars")));
			this.txtClassType.Size = ((System.Drawing.Size)(resources.GetObject("txtClassType.Size")));
			this.txtClassType.TabIndex = ((int)(resources.GetObject("txtClassType.TabIndex")));
			this.txtClassType.TabStop = false;
			this.txtClassType.Text = resources.GetString("txtClassType.Text");
			this.txtClassType.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtClassType.TextAlign")));
			this.oToolTip.SetToolTip(this.txtClassType, resources.GetString("txtClassType.ToolTip"));
			this.txtClassType.Visible = ((bool)(resources.GetObject("txtClassType.Visible")));
			this.txtClassType.WordWrap = ((bool)(resources.GetObject("txtClassType.WordWrap")));
			// 
			// frmFrameThematic
			// 
			this.frmFrameThematic.AccessibleDescription = resources.GetString("frmFrameThematic.AccessibleDescription");
			this.frmFrameThematic.AccessibleName = resources.GetString("frmFrameThematic.AccessibleName");
			this.frmFrameThematic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameThematic.Anchor")));
			this.frmFrameThematic.AutoScroll = ((bool)(resources.GetObject("frmFrameThematic.AutoScroll")));
			this.frmFrameThematic.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrameThematic.AutoScrollMargin")));
			this.frmFrameThematic.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrameThematic.AutoScrollMinSize")));
			this.frmFrameThematic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameThematic.BackgroundImage")));
			this.frmFrameThematic.Controls.Add(this.chkUseDefault);
			this.frmFrameThematic.Controls.Add(this.txtThField);
			this.frmFrameThematic.Controls.Add(this.txtThType);
			this.frmFrameThematic.Controls.Add(this.cmdDelThematic);
			this.frmFrameThematic.Controls.Add(this.cmdSaveThDocument);
			this.frmFrameThematic.Controls.Add(this.cmdOpenThDocument);
			this.frmFrameThematic.Controls.Add(this.cmdNewThematic);
			this.frmFrameThematic.Controls.Add(this.lblCaption10);
			this.frmFrameThematic.Controls.Add(this.lblCaption9);
			this.frmFrameThematic.Controls.Add(this.treThSymbols);
			this.frmFrameThematic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameThematic.Dock")));
			this.frmFrameThematic.Enabled = ((bool)(resources.GetObject("frmFrameThematic.Enabled")));
			this.frmFrameThematic.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameThematic.Font")));
			this.frmFrameThematic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameThematic.ImeMode")));
			this.frmFrameThematic.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameThematic.Location")));
			this.frmFrameThematic.Name = "frmFrameThematic";
			this.frmFrameThematic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameThematic.RightToLeft")));
			this.frmFrameThematic.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameThematic.Size")));
			this.frmFrameThematic.TabIndex = ((int)(resources.GetObject("frmFrameThematic.TabIndex")));
			this.frmFrameThematic.Text = resources.GetString("frmFrameThematic.Text");
			this.oToolTip.SetToolTip(this.frmFrameThematic, resources.GetString("frmFrameThematic.ToolTip"));
			this.frmFrameThematic.Visible = ((bool)(resources.GetObject("frmFrameThematic.Visible")));
			// 
			// chkUseDefault
			// 
			this.chkUseDefault.AccessibleDescription = resources.GetString("chkUseDefault.AccessibleDescription");
			this.chkUseDefault.AccessibleName = resources.GetString("chkUseDefault.AccessibleName");
			this.chkUseDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkUseDefault.Anchor")));
			this.chkUseDefault.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkUseDefault.Appearance")));
			this.chkUseDefault.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkUseDefault.BackgroundImage")));
			this.chkUseDefault.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkUseDefault.CheckAlign")));
			this.chkUseDefault.Checked = true;
			this.chkUseDefault.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseDefault.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkUseDefault.Dock")));
			this.chkUseDefault.Enabled = ((bool)(resources.GetObject("chkUseDefault.Enabled")));
			this.chkUseDefault.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkUseDefault.FlatStyle")));
			this.chkUseDefault.Font = ((System.Drawing.Font)(resources.GetObject("chkUseDefault.Font")));
			this.chkUseDefault.Image = ((System.Drawing.Image)(resources.GetObject("chkUseDefault.Image")));
			this.chkUseDefault.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkUseDefault.ImageAlign")));
			this.chkUseDefault.ImageIndex = ((int)(resources.GetObject("chkUseDefault.ImageIndex")));
			this.chkUseDefault.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkUseDefault.ImeMode")));
			this.chkUseDefault.Location = ((System.Drawing.Point)(resources.GetObject("chkUseDefault.Location")));
			this.chkUseDefault.Name = "chkUseDefault";
			this.chkUseDefault.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkUseDefault.RightToLeft")));
			this.chkUseDefault.Size = ((System.Drawing.Size)(resources.GetObject("chkUseDefault.Size")));
			this.chkUseDefault.TabIndex = ((int)(resources.GetObject("chkUseDefault.TabIndex")));
			this.chkUseDefault.Text = resources.GetString("chkUseDefault.Text");
			this.chkUseDefault.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkUseDefault.TextAlign")));
			this.oToolTip.SetToolTip(this.chkUseDefault, resources.GetString("chkUseDefault.ToolTip"));
			this.chkUseDefault.Visible = ((bool)(resources.GetObject("chkUseDefault.Visible")));
			// 
			// txtThField
			// 
			this.txtThField.AccessibleDescription = resources.GetString("txtThField.AccessibleDescription");
			this.txtThField.AccessibleName = resources.GetString("txtThField.AccessibleName");
			this.txtThField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtThField.Anchor")));
			this.txtThField.AutoSize = ((bool)(resources.GetObject("txtThField.AutoSize")));
			this.txtThField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtThField.BackgroundImage")));
			this.txtThField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtThField.Dock")));
			this.txtThField.Enabled = ((bool)(resources.GetObject("txtThField.Enabled")));
			this.txtThField.Font = ((System.Drawing.Font)(resources.GetObject("txtThField.Font")));
			this.txtThField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtThField.ImeMode")));
			this.txtThField.Location = ((System.Drawing.Point)(resources.GetObject("txtThField.Location")));
			this.txtThField.MaxLength = ((int)(resources.GetObject("txtThField.MaxLength")));
			this.txtThField.Multiline = ((bool)(resources.GetObject("txtThField.Multiline")));
			this.txtThField.Name = "txtThField";
			this.txtThField.PasswordChar = ((char)(resources.GetObject("txtThField.PasswordChar")));
			this.txtThField.ReadOnly = true;
			this.txtThField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtThField.RightToLeft")));
			this.txtThField.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtThField.ScrollBars")));
			this.txtThField.Size = ((System.Drawing.Size)(resources.GetObject("txtThField.Size")));
			this.txtThField.TabIndex = ((int)(resources.GetObject("txtThField.TabIndex")));
			this.txtThField.TabStop = false;
			this.txtThField.Text = resources.GetString("txtThField.Text");
			this.txtThField.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtThField.TextAlign")));
			this.oToolTip.SetToolTip(this.txtThField, resources.GetString("txtThField.ToolTip"));
			this.txtThField.Visible = ((bool)(resources.GetObject("txtThField.Visible")));
			this.txtThField.WordWrap = ((bool)(resources.GetObject("txtThField.WordWrap")));
			// 
			// txtThType
			// 
			this.txtThType.AccessibleDescription = resources.GetString("txtThType.AccessibleDescription");
			this.txtThType.AccessibleName = resources.GetString("txtThType.AccessibleName");
			this.txtThType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtThType.Anchor")));
			this.txtThType.AutoSize = ((bool)(resources.GetObject("txtThType.AutoSize")));
			this.txtThType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtThType.BackgroundImage")));
			this.txtThType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtThType.Dock")));
			this.txtThType.Enabled = ((bool)(resources.GetObject("txtThType.Enabled")));
			this.txtThType.Font = ((System.Drawing.Font)(resources.GetObject("txtThType.Font")));
			this.txtThType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtThType.ImeMode")));
			this.txtThType.Location = ((System.Drawing.Point)(resources.GetObject("txtThType.Location")));
			this.txtThType.MaxLength = ((int)(resources.GetObject("txtThType.MaxLength")));
			this.txtThType.Multiline = ((bool)(resources.GetObject("txtThType.Multiline")));
			this.txtThType.Name = "txtThType";
			this.txtThType.PasswordChar = ((char)(resources.GetObject("txtThType.PasswordChar")));
			this.txtThType.ReadOnly = true;
			this.txtThType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtThType.RightToLeft")));
			this.txtThType.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtThType.ScrollBars")));
			this.txtThType.Size = ((System.Drawing.Size)(resources.GetObject("txtThType.Size")));
			this.txtThType.TabIndex = ((int)(resources.GetObject("txtThType.TabIndex")));
			this.txtThType.TabStop = false;
			this.txtThType.Text = resources.GetString("txtThType.Text");
			this.txtThType.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtThType.TextAlign")));
			this.oToolTip.SetToolTip(this.txtThType, resources.GetString("txtThType.ToolTip"));
			this.txtThType.Visible = ((bool)(resources.GetObject("txtThType.Visible")));
			this.txtThType.WordWrap = ((bool)(resources.GetObject("txtThType.WordWrap")));
			// 
			// cmdDelThematic
			// 
			this.cmdDelThematic.AccessibleDescription = resources.GetString("cmdDelThematic.AccessibleDescription");
			this.cmdDelThematic.AccessibleName = resources.GetString("cmdDelThematic.AccessibleName");
			this.cmdDelThematic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdDelThematic.Anchor")));
			this.cmdDelThematic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDelThematic.BackgroundImage")));
			this.cmdDelThematic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdDelThematic.Dock")));
			this.cmdDelThematic.Enabled = ((bool)(resources.GetObject("cmdDelThematic.Enabled")));
			this.cmdDelThematic.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdDelThematic.FlatStyle")));
			this.cmdDelThematic.Font = ((System.Drawing.Font)(resources.GetObject("cmdDelThematic.Font")));
			this.cmdDelThematic.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelThematic.Image")));
			this.cmdDelThematic.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelThematic.ImageAlign")));
			this.cmdDelThematic.ImageIndex = ((int)(resources.GetObject("cmdDelThematic.ImageIndex")));
			this.cmdDelThematic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdDelThematic.ImeMode")));
			this.cmdDelThematic.Location = ((System.Drawing.Point)(resources.GetObject("cmdDelThematic.Location")));
			this.cmdDelThematic.Name = "cmdDelThematic";
			this.cmdDelThematic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdDelThematic.RightToLeft")));
			this.cmdDelThematic.Size = ((System.Drawing.Size)(resources.GetObject("cmdDelThematic.Size")));
			this.cmdDelThematic.TabIndex = ((int)(resources.GetObject("cmdDelThematic.TabIndex")));
			this.cmdDelThematic.Text = resources.GetString("cmdDelThematic.Text");
			this.cmdDelThematic.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelThematic.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdDelThematic, resources.GetString("cmdDelThematic.ToolTip"));
			this.cmdDelThematic.Visible = ((bool)(resources.GetObject("cmdDelThematic.Visible")));
			this.cmdDelThematic.Click += new System.EventHandler(this.cmdDelThematic_Click);
			// 
			// cmdSaveThDocument
			// 
			this.cmdSaveThDocument.AccessibleDescription = resources.GetString("cmdSaveThDocument.AccessibleDescription");
			this.cmdSaveThDocument.AccessibleName = resources.GetString("cmdSaveThDocument.AccessibleName");
			this.cmdSaveThDocument.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSaveThDocument.Anchor")));
			this.cmdSaveThDocument.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSaveThDocument.BackgroundImage")));
			this.cmdSaveThDocument.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSaveThDocument.Dock")));
			this.cmdSaveThDocument.Enabled = ((bool)(resources.GetObject("cmdSaveThDocument.Enabled")));
			this.cmdSaveThDocument.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSaveThDocument.FlatStyle")));
			this.cmdSaveThDocument.Font = ((System.Drawing.Font)(resources.GetObject("cmdSaveThDocument.Font")));
			this.cmdSaveThDocument.Image = ((System.Drawing.Image)(resources.GetObject("cmdSaveThDocument.Image")));
			this.cmdSaveThDocument.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSaveThDocument.ImageAlign")));
			this.cmdSaveThDocument.ImageIndex = ((int)(resources.GetObject("cmdSaveThDocument.ImageIndex")));
			this.cmdSaveThDocument.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSaveThDocument.ImeMode")));
			this.cmdSaveThDocument.Location = ((System.Drawing.Point)(resources.GetObject("cmdSaveThDocument.Location")));
			this.cmdSaveThDocument.Name = "cmdSaveThDocument";
			this.cmdSaveThDocument.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSaveThDocument.RightToLeft")));
			this.cmdSaveThDocument.Size = ((System.Drawing.Size)(resources.GetObject("cmdSaveThDocument.Size")));
			this.cmdSaveThDocument.TabIndex = ((int)(resources.GetObject("cmdSaveThDocument.TabIndex")));
			this.cmdSaveThDocument.Text = resources.GetString("cmdSaveThDocument.Text");
			this.cmdSaveThDocument.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSaveThDocument.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSaveThDocument, resources.GetString("cmdSaveThDocument.ToolTip"));
			this.cmdSaveThDocument.Visible = ((bool)(resources.GetObject("cmdSaveThDocument.Visible")));
			this.cmdSaveThDocument.Click += new System.EventHandler(this.cmdSaveThDocument_Click);
			// 
			// cmdOpenThDocument
			// 
			this.cmdOpenThDocument.AccessibleDescription = resources.GetString("cmdOpenThDocument.AccessibleDescription");
			this.cmdOpenThDocument.AccessibleName = resources.GetString("cmdOpenThDocument.AccessibleName");
			this.cmdOpenThDocument.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOpenThDocument.Anchor")));
			this.cmdOpenThDocument.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOpenThDocument.BackgroundImage")));
			this.cmdOpenThDocument.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOpenThDocument.Dock")));
			this.cmdOpenThDocument.Enabled = ((bool)(resources.GetObject("cmdOpenThDocument.Enabled")));
			this.cmdOpenThDocument.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOpenThDocument.FlatStyle")));
			this.cmdOpenThDocument.Font = ((System.Drawing.Font)(resources.GetObject("cmdOpenThDocument.Font")));
			this.cmdOpenThDocument.Image = ((System.Drawing.Image)(resources.GetObject("cmdOpenThDocument.Image")));
			this.cmdOpenThDocument.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOpenThDocument.ImageAlign")));
			this.cmdOpenThDocument.ImageIndex = ((int)(resources.GetObject("cmdOpenThDocument.ImageIndex")));
			this.cmdOpenThDocument.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOpenThDocument.ImeMode")));
			this.cmdOpenThDocument.Location = ((System.Drawing.Point)(resources.GetObject("cmdOpenThDocument.Location")));
			this.cmdOpenThDocument.Name = "cmdOpenThDocument";
			this.cmdOpenThDocument.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOpenThDocument.RightToLeft")));
			this.cmdOpenThDocument.Size = ((System.Drawing.Size)(resources.GetObject("cmdOpenThDocument.Size")));
			this.cmdOpenThDocument.TabIndex = ((int)(resources.GetObject("cmdOpenThDocument.TabIndex")));
			this.cmdOpenThDocument.Text = resources.GetString("cmdOpenThDocument.Text");
			this.cmdOpenThDocument.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOpenThDocument.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdOpenThDocument, resources.GetString("cmdOpenThDocument.ToolTip"));
			this.cmdOpenThDocument.Visible = ((bool)(resources.GetObject("cmdOpenThDocument.Visible")));
			this.cmdOpenThDocument.Click += new System.EventHandler(this.cmdOpenThDocument_Click);
			// 
			// cmdNewThematic
			// 
			this.cmdNewThematic.AccessibleDescription = resources.GetString("cmdNewThematic.AccessibleDescription");
			this.cmdNewThematic.AccessibleName = resources.GetString("cmdNewThematic.AccessibleName");
			this.cmdNewThematic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdNewThematic.Anchor")));
			this.cmdNewThematic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdNewThematic.BackgroundImage")));
			this.cmdNewThematic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdNewThematic.Dock")));
			this.cmdNewThematic.Enabled = ((bool)(resources.GetObject("cmdNewThematic.Enabled")));
			this.cmdNewThematic.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdNewThematic.FlatStyle")));
			this.cmdNewThematic.Font = ((System.Drawing.Font)(resources.GetObject("cmdNewThematic.Font")));
			this.cmdNewThematic.Image = ((System.Drawing.Image)(resources.GetObject("cmdNewThematic.Image")));
			this.cmdNewThematic.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNewThematic.ImageAlign")));
			this.cmdNewThematic.ImageIndex = ((int)(resources.GetObject("cmdNewThematic.ImageIndex")));
			this.cmdNewThematic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdNewThematic.ImeMode")));
			this.cmdNewThematic.Location = ((System.Drawing.Point)(resources.GetObject("cmdNewThematic.Location")));
			this.cmdNewThematic.Name = "cmdNewThematic";
			this.cmdNewThematic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdNewThematic.RightToLeft")));
			this.cmdNewThematic.Size = ((System.Drawing.Size)(resources.GetObject("cmdNewThematic.Size")));
			this.cmdNewThematic.TabIndex = ((int)(resources.GetObject("cmdNewThematic.TabIndex")));
			this.cmdNewThematic.Text = resources.GetString("cmdNewThematic.Text");
			this.cmdNewThematic.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNewThematic.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdNewThematic, resources.GetString("cmdNewThematic.ToolTip"));
			this.cmdNewThematic.Visible = ((bool)(resources.GetObject("cmdNewThematic.Visible")));
			this.cmdNewThematic.Click += new System.EventHandler(this.cmdNewThematic_Click);
			// 
			// lblCaption10
			// 
			this.lblCaption10.AccessibleDescription = resources.GetString("lblCaption10.AccessibleDescription");
			this.lblCaption10.AccessibleName = resources.GetString("lblCaption10.AccessibleName");
			this.lblCaption10.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption10.Anchor")));
			this.lblCaption10.AutoSize = ((bool)(resources.GetObject("lblCaption10.AutoSize")));
			this.lblCaption10.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption10.Dock")));
			this.lblCaption10.Enabled = ((bool)(resources.GetObject("lblCaption10.Enabled")));
			this.lblCaption10.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption10.Font")));
			this.lblCaption10.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption10.Image")));
			this.lblCaption10.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption10.ImageAlign")));
			this.lblCaption10.ImageIndex = ((int)(resources.GetObject("lblCaption10.ImageIndex")));
			this.lblCaption10.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption10.ImeMode")));
			this.lblCaption10.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption10.Location")));
			this.lblCaption10.Name = "lblCaption10";
			this.lblCaption10.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption10.RightToLeft")));
			this.lblCaption10.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption10.Size")));
			this.lblCaption10.TabIndex = ((int)(resources.GetObject("lblCaption10.TabIndex")));
			this.lblCaption10.Text = resources.GetString("lblCaption10.Text");
			this.lblCaption10.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption10.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption10, resources.GetString("lblCaption10.ToolTip"));
			this.lblCaption10.Visible = ((bool)(resources.GetObject("lblCaption10.Visible")));
			// 
			// lblCaption9
			// 
			this.lblCaption9.AccessibleDescription = resources.GetString("lblCaption9.AccessibleDescription");
			this.lblCaption9.AccessibleName = resources.GetString("lblCaption9.AccessibleName");
			this.lblCaption9.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption9.Anchor")));
			this.lblCaption9.AutoSize = ((bool)(resources.GetObject("lblCaption9.AutoSize")));
			this.lblCaption9.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption9.Dock")));
			this.lblCaption9.Enabled = ((bool)(resources.GetObject("lblCaption9.Enabled")));
			this.lblCaption9.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption9.Font")));
			this.lblCaption9.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption9.Image")));
			this.lblCaption9.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption9.ImageAlign")));
			this.lblCaption9.ImageIndex = ((int)(resources.GetObject("lblCaption9.ImageIndex")));
			this.lblCaption9.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption9.ImeMode")));
			this.lblCaption9.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption9.Location")));
			this.lblCaption9.Name = "lblCaption9";
			this.lblCaption9.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption9.RightToLeft")));
			this.lblCaption9.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption9.Size")));
			this.lblCaption9.TabIndex = ((int)(resources.GetObject("lblCaption9.TabIndex")));
			this.lblCaption9.Text = resources.GetString("lblCaption9.Text");
			this.lblCaption9.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption9.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption9, resources.GetString("lblCaption9.ToolTip"));
			this.lblCaption9.Visible = ((bool)(resources.GetObject("lblCaption9.Visible")));
			// 
			// treThSymbols
			// 
			this.treThSymbols.AccessibleDescription = resources.GetString("treThSymbols.AccessibleDescription");
			this.treThSymbols.AccessibleName = resources.GetString("treThSymbols.AccessibleName");
			this.treThSymbols.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("treThSymbols.Alignment")));
			this.treThSymbols.AllowColumnReorder = true;
			this.treThSymbols.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treThSymbols.Anchor")));
			this.treThSymbols.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treThSymbols.BackgroundImage")));
			this.treThSymbols.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treThSymbols.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treThSymbols.Dock")));
			this.treThSymbols.Enabled = ((bool)(resources.GetObject("treThSymbols.Enabled")));
			this.treThSymbols.Font = ((System.Drawing.Font)(resources.GetObject("treThSymbols.Font")));
			this.treThSymbols.FullRowSelect = true;
			this.treThSymbols.GridLines = true;
			this.treThSymbols.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treThSymbols.ImeMode")));
			this.treThSymbols.LabelWrap = ((bool)(resources.GetObject("treThSymbols.LabelWrap")));
			this.treThSymbols.Location = ((System.Drawing.Point)(resources.GetObject("treThSymbols.Location")));
			this.treThSymbols.MultiSelect = false;
			this.treThSymbols.Name = "treThSymbols";
			this.treThSymbols.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treThSymbols.RightToLeft")));
			this.treThSymbols.Size = ((System.Drawing.Size)(resources.GetObject("treThSymbols.Size")));
			this.treThSymbols.TabIndex = ((int)(resources.GetObject("treThSymbols.TabIndex")));
			this.treThSymbols.Text = resources.GetString("treThSymbols.Text");
			this.oToolTip.SetToolTip(this.treThSymbols, resources.GetString("treThSymbols.ToolTip"));
			this.treThSymbols.View = System.Windows.Forms.View.Details;
			this.treThSymbols.Visible = ((bool)(resources.GetObject("treThSymbols.Visible")));
			this.treThSymbols.DoubleClick += new System.EventHandler(this.treThSymbols_DoubleClick);
			this.treThSymbols.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treThSymbols_MouseMove);
			// 
			// frmFrameZproject
			// 
			this.frmFrameZproject.AccessibleDescription = resources.GetString("frmFrameZproject.AccessibleDescription");
			this.frmFrameZproject.AccessibleName = resources.GetString("frmFrameZproject.AccessibleName");
			this.frmFrameZproject.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameZproject.Anchor")));
			this.frmFrameZproject.AutoScroll = ((bool)(resources.GetObject("frmFrameZproject.AutoScroll")));
			this.frmFrameZproject.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("frmFrameZproject.AutoScrollMargin")));
			this.frmFrameZproject.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("frmFrameZproject.AutoScrollMinSize")));
			this.frmFrameZproject.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameZproject.BackgroundImage")));
			this.frmFrameZproject.Controls.Add(this.chkZprjTexturize);
			this.frmFrameZproject.Controls.Add(this.txtZoffFixed);
			this.frmFrameZproject.Controls.Add(this.lstZoffField);
			this.frmFrameZproject.Controls.Add(this.lblCaption1);
			this.frmFrameZproject.Controls.Add(this.txtZprjFixed);
			this.frmFrameZproject.Controls.Add(this.lstZprjField);
			this.frmFrameZproject.Controls.Add(this.lblCaption);
			this.frmFrameZproject.Controls.Add(this.frmZprjTexturize);
			this.frmFrameZproject.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameZproject.Dock")));
			this.frmFrameZproject.Enabled = ((bool)(resources.GetObject("frmFrameZproject.Enabled")));
			this.frmFrameZproject.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameZproject.Font")));
			this.frmFrameZproject.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameZproject.ImeMode")));
			this.frmFrameZproject.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameZproject.Location")));
			this.frmFrameZproject.Name = "frmFrameZproject";
			this.frmFrameZproject.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameZproject.RightToLeft")));
			this.frmFrameZproject.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameZproject.Size")));
			this.frmFrameZproject.TabIndex = ((int)(resources.GetObject("frmFrameZproject.TabIndex")));
			this.frmFrameZproject.Text = resources.GetString("frmFrameZproject.Text");
			this.oToolTip.SetToolTip(this.frmFrameZproject, resources.GetString("frmFrameZproject.ToolTip"));
			this.frmFrameZproject.Visible = ((bool)(resources.GetObject("frmFrameZproject.Visible")));
			// 
			// chkZprjTexturize
			// 
			this.chkZprjTexturize.AccessibleDescription = resources.GetString("chkZprjTexturize.AccessibleDescription");
			this.chkZprjTexturize.AccessibleName = resources.GetString("chkZprjTexturize.AccessibleName");
			this.chkZprjTexturize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkZprjTexturize.Anchor")));
			this.chkZprjTexturize.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkZprjTexturize.Appearance")));
			this.chkZprjTexturize.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkZprjTexturize.BackgroundImage")));
			this.chkZprjTexturize.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkZprjTexturize.CheckAlign")));
			this.chkZprjTexturize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkZprjTexturize.Dock")));
			this.chkZprjTexturize.Enabled = ((bool)(resources.GetObject("chkZprjTexturize.Enabled")));
			this.chkZprjTexturize.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkZprjTexturize.FlatStyle")));
			this.chkZprjTexturize.Font = ((System.Drawing.Font)(resources.GetObject("chkZprjTexturize.Font")));
			this.chkZprjTexturize.Image = ((System.Drawing.Image)(resources.GetObject("chkZprjTexturize.Image")));
			this.chkZprjTexturize.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkZprjTexturize.ImageAlign")));
			this.chkZprjTexturize.ImageIndex = ((int)(resources.GetObject("chkZprjTexturize.ImageIndex")));
			this.chkZprjTexturize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkZprjTexturize.ImeMode")));
			this.chkZprjTexturize.Location = ((System.Drawing.Point)(resources.GetObject("chkZprjTexturize.Location")));
			this.chkZprjTexturize.Name = "chkZprjTexturize";
			this.chkZprjTexturize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkZprjTexturize.RightToLeft")));
			this.chkZprjTexturize.Size = ((System.Drawing.Size)(resources.GetObject("chkZprjTexturize.Size")));
			this.chkZprjTexturize.TabIndex = ((int)(resources.GetObject("chkZprjTexturize.TabIndex")));
			this.chkZprjTexturize.Text = resources.GetString("chkZprjTexturize.Text");
			this.chkZprjTexturize.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkZprjTexturize.TextAlign")));
			this.oToolTip.SetToolTip(this.chkZprjTexturize, resources.GetString("chkZprjTexturize.ToolTip"));
			this.chkZprjTexturize.Visible = ((bool)(resources.GetObject("chkZprjTexturize.Visible")));
			this.chkZprjTexturize.CheckedChanged += new System.EventHandler(this.chkZprjTexturize_CheckedChanged);
			// 
			// txtZoffFixed
			// 
			this.txtZoffFixed.AccessibleDescription = resources.GetString("txtZoffFixed.AccessibleDescription");
			this.txtZoffFixed.AccessibleName = resources.GetString("txtZoffFixed.AccessibleName");
			this.txtZoffFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtZoffFixed.Anchor")));
			this.txtZoffFixed.AutoSize = ((bool)(resources.GetObject("txtZoffFixed.AutoSize")));
			this.txtZoffFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtZoffFixed.BackgroundImage")));
			this.txtZoffFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtZoffFixed.Dock")));
			this.txtZoffFixed.Enabled = ((bool)(resources.GetObject("txtZoffFixed.Enabled")));
			this.txtZoffFixed.Font = ((System.Drawing.Font)(resources.GetObject("txtZoffFixed.Font")));
			this.txtZoffFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtZoffFixed.ImeMode")));
			this.txtZoffFixed.Location = ((System.Drawing.Point)(resources.GetObject("txtZoffFixed.Location")));
			this.txtZoffFixed.MaxLength = ((int)(resources.GetObject("txtZoffFixed.MaxLength")));
			this.txtZoffFixed.Multiline = ((bool)(resources.GetObject("txtZoffFixed.Multiline")));
			this.txtZoffFixed.Name = "txtZoffFixed";
			this.txtZoffFixed.PasswordChar = ((char)(resources.GetObject("txtZoffFixed.PasswordChar")));
			this.txtZoffFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtZoffFixed.RightToLeft")));
			this.txtZoffFixed.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtZoffFixed.ScrollBars")));
			this.txtZoffFixed.Size = ((System.Drawing.Size)(resources.GetObject("txtZoffFixed.Size")));
			this.txtZoffFixed.TabIndex = ((int)(resources.GetObject("txtZoffFixed.TabIndex")));
			this.txtZoffFixed.Text = resources.GetString("txtZoffFixed.Text");
			this.txtZoffFixed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtZoffFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.txtZoffFixed, resources.GetString("txtZoffFixed.ToolTip"));
			this.txtZoffFixed.Visible = ((bool)(resources.GetObject("txtZoffFixed.Visible")));
			this.txtZoffFixed.WordWrap = ((bool)(resources.GetObject("txtZoffFixed.WordWrap")));
			// 
			// lstZoffField
			// 
			this.lstZoffField.AccessibleDescription = resources.GetString("lstZoffField.AccessibleDescription");
			this.lstZoffField.AccessibleName = resources.GetString("lstZoffField.AccessibleName");
			this.lstZoffField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstZoffField.Anchor")));
			this.lstZoffField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstZoffField.BackgroundImage")));
			this.lstZoffField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstZoffField.Dock")));
			this.lstZoffField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstZoffField.Enabled = ((bool)(resources.GetObject("lstZoffField.Enabled")));
			this.lstZoffField.Font = ((System.Drawing.Font)(resources.GetObject("lstZoffField.Font")));
			this.lstZoffField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstZoffField.ImeMode")));
			this.lstZoffField.IntegralHeight = ((bool)(resources.GetObject("lstZoffField.IntegralHeight")));
			this.lstZoffField.ItemHeight = ((int)(resources.GetObject("lstZoffField.ItemHeight")));
			this.lstZoffField.Location = ((System.Drawing.Point)(resources.GetObject("lstZoffField.Location")));
			this.lstZoffField.MaxDropDownItems = ((int)(resources.GetObject("lstZoffField.MaxDropDownItems")));
			this.lstZoffField.MaxLength = ((int)(resources.GetObject("lstZoffField.MaxLength")));
			this.lstZoffField.Name = "lstZoffField";
			this.lstZoffField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstZoffField.RightToLeft")));
			this.lstZoffField.Size = ((System.Drawing.Size)(resources.GetObject("lstZoffField.Size")));
			this.lstZoffField.Sorted = true;
			this.lstZoffField.TabIndex = ((int)(resources.GetObject("lstZoffField.TabIndex")));
			this.lstZoffField.Text = resources.GetString("lstZoffField.Text");
			this.oToolTip.SetToolTip(this.lstZoffField, resources.GetString("lstZoffField.ToolTip"));
			this.lstZoffField.Visible = ((bool)(resources.GetObject("lstZoffField.Visible")));
			this.lstZoffField.SelectedIndexChanged += new System.EventHandler(this.lstZoffField_SelectedIndexChanged);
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
			// txtZprjFixed
			// 
			this.txtZprjFixed.AccessibleDescription = resources.GetString("txtZprjFixed.AccessibleDescription");
			this.txtZprjFixed.AccessibleName = resources.GetString("txtZprjFixed.AccessibleName");
			this.txtZprjFixed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtZprjFixed.Anchor")));
			this.txtZprjFixed.AutoSize = ((bool)(resources.GetObject("txtZprjFixed.AutoSize")));
			this.txtZprjFixed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtZprjFixed.BackgroundImage")));
			this.txtZprjFixed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtZprjFixed.Dock")));
			this.txtZprjFixed.Enabled = ((bool)(resources.GetObject("txtZprjFixed.Enabled")));
			this.txtZprjFixed.Font = ((System.Drawing.Font)(resources.GetObject("txtZprjFixed.Font")));
			this.txtZprjFixed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtZprjFixed.ImeMode")));
			this.txtZprjFixed.Location = ((System.Drawing.Point)(resources.GetObject("txtZprjFixed.Location")));
			this.txtZprjFixed.MaxLength = ((int)(resources.GetObject("txtZprjFixed.MaxLength")));
			this.txtZprjFixed.Multiline = ((bool)(resources.GetObject("txtZprjFixed.Multiline")));
			this.txtZprjFixed.Name = "txtZprjFixed";
			this.txtZprjFixed.PasswordChar = ((char)(resources.GetObject("txtZprjFixed.PasswordChar")));
			this.txtZprjFixed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtZprjFixed.RightToLeft")));
			this.txtZprjFixed.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtZprjFixed.ScrollBars")));
			this.txtZprjFixed.Size = ((System.Drawing.Size)(resources.GetObject("txtZprjFixed.Size")));
			this.txtZprjFixed.TabIndex = ((int)(resources.GetObject("txtZprjFixed.TabIndex")));
			this.txtZprjFixed.Text = resources.GetString("txtZprjFixed.Text");
			this.txtZprjFixed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtZprjFixed.TextAlign")));
			this.oToolTip.SetToolTip(this.txtZprjFixed, resources.GetString("txtZprjFixed.ToolTip"));
			this.txtZprjFixed.Visible = ((bool)(resources.GetObject("txtZprjFixed.Visible")));
			this.txtZprjFixed.WordWrap = ((bool)(resources.GetObject("txtZprjFixed.WordWrap")));
			// 
			// lstZprjField
			// 
			this.lstZprjField.AccessibleDescription = resources.GetString("lstZprjField.AccessibleDescription");
			this.lstZprjField.AccessibleName = resources.GetString("lstZprjField.AccessibleName");
			this.lstZprjField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstZprjField.Anchor")));
			this.lstZprjField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstZprjField.BackgroundImage")));
			this.lstZprjField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstZprjField.Dock")));
			this.lstZprjField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstZprjField.Enabled = ((bool)(resources.GetObject("lstZprjField.Enabled")));
			this.lstZprjField.Font = ((System.Drawing.Font)(resources.GetObject("lstZprjField.Font")));
			this.lstZprjField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstZprjField.ImeMode")));
			this.lstZprjField.IntegralHeight = ((bool)(resources.GetObject("lstZprjField.IntegralHeight")));
			this.lstZprjField.ItemHeight = ((int)(resources.GetObject("lstZprjField.ItemHeight")));
			this.lstZprjField.Location = ((System.Drawing.Point)(resources.GetObject("lstZprjField.Location")));
			this.lstZprjField.MaxDropDownItems = ((int)(resources.GetObject("lstZprjField.MaxDropDownItems")));
			this.lstZprjField.MaxLength = ((int)(resources.GetObject("lstZprjField.MaxLength")));
			this.lstZprjField.Name = "lstZprjField";
			this.lstZprjField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstZprjField.RightToLeft")));
			this.lstZprjField.Size = ((System.Drawing.Size)(resources.GetObject("lstZprjField.Size")));
			this.lstZprjField.Sorted = true;
			this.lstZprjField.TabIndex = ((int)(resources.GetObject("lstZprjField.TabIndex")));
			this.lstZprjField.Text = resources.GetString("lstZprjField.Text");
			this.oToolTip.SetToolTip(this.lstZprjField, resources.GetString("lstZprjField.ToolTip"));
			this.lstZprjField.Visible = ((bool)(resources.GetObject("lstZprjField.Visible")));
			this.lstZprjField.SelectedIndexChanged += new System.EventHandler(this.lstZprjField_SelectedIndexChanged);
			// 
			// lblCaption
			// 
			this.lblCaption.AccessibleDescription = resources.GetString("lblCaption.AccessibleDescription");
			this.lblCaption.AccessibleName = resources.GetString("lblCaption.AccessibleName");
			this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption.Anchor")));
			this.lblCaption.AutoSize = ((bool)(resources.GetObject("lblCaption.AutoSize")));
			this.lblCaption.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption.Dock")));
			this.lblCaption.Enabled = ((bool)(resources.GetObject("lblCaption.Enabled")));
			this.lblCaption.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption.Font")));
			this.lblCaption.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption.Image")));
			this.lblCaption.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption.ImageAlign")));
			this.lblCaption.ImageIndex = ((int)(resources.GetObject("lblCaption.ImageIndex")));
			this.lblCaption.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption.ImeMode")));
			this.lblCaption.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption.Location")));
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption.RightToLeft")));
			this.lblCaption.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption.Size")));
			this.lblCaption.TabIndex = ((int)(resources.GetObject("lblCaption.TabIndex")));
			this.lblCaption.Text = resources.GetString("lblCaption.Text");
			this.lblCaption.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCaption, resources.GetString("lblCaption.ToolTip"));
			this.lblCaption.Visible = ((bool)(resources.GetObject("lblCaption.Visible")));
			// 
			// frmZprjTexturize
			// 
			this.frmZprjTexturize.AccessibleDescription = resources.GetString("frmZprjTexturize.AccessibleDescription");
			this.frmZprjTexturize.AccessibleName = resources.GetString("frmZprjTexturize.AccessibleName");
			this.frmZprjTexturize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmZprjTexturize.Anchor")));
			this.frmZprjTexturize.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmZprjTexturize.BackgroundImage")));
			this.frmZprjTexturize.Controls.Add(this.optTexOptionNm2);
			this.frmZprjTexturize.Controls.Add(this.optTexOptionNm1);
			this.frmZprjTexturize.Controls.Add(this.frmTexFrame2);
			this.frmZprjTexturize.Controls.Add(this.frmTexFrame1);
			this.frmZprjTexturize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmZprjTexturize.Dock")));
			this.frmZprjTexturize.Enabled = ((bool)(resources.GetObject("frmZprjTexturize.Enabled")));
			this.frmZprjTexturize.Font = ((System.Drawing.Font)(resources.GetObject("frmZprjTexturize.Font")));
			this.frmZprjTexturize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmZprjTexturize.ImeMode")));
			this.frmZprjTexturize.Location = ((System.Drawing.Point)(resources.GetObject("frmZprjTexturize.Location")));
			this.frmZprjTexturize.Name = "frmZprjTexturize";
			this.frmZprjTexturize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmZprjTexturize.RightToLeft")));
			this.frmZprjTexturize.Size = ((System.Drawing.Size)(resources.GetObject("frmZprjTexturize.Size")));
			this.frmZprjTexturize.TabIndex = ((int)(resources.GetObject("frmZprjTexturize.TabIndex")));
			this.frmZprjTexturize.TabStop = false;
			this.frmZprjTexturize.Text = resources.GetString("frmZprjTexturize.Text");
			this.oToolTip.SetToolTip(this.frmZprjTexturize, resources.GetString("frmZprjTexturize.ToolTip"));
			this.frmZprjTexturize.Visible = ((bool)(resources.GetObject("frmZprjTexturize.Visible")));
			// 
			// optTexOptionNm2
			// 
			this.optTexOptionNm2.AccessibleDescription = resources.GetString("optTexOptionNm2.AccessibleDescription");
			this.optTexOptionNm2.AccessibleName = resources.GetString("optTexOptionNm2.AccessibleName");
			this.optTexOptionNm2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optTexOptionNm2.Anchor")));
			this.optTexOptionNm2.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optTexOptionNm2.Appearance")));
			this.optTexOptionNm2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optTexOptionNm2.BackgroundImage")));
			this.optTexOptionNm2.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTexOptionNm2.CheckAlign")));
			this.optTexOptionNm2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optTexOptionNm2.Dock")));
			this.optTexOptionNm2.Enabled = ((bool)(resources.GetObject("optTexOptionNm2.Enabled")));
			this.InitializeComponentPart2();
			this.InitializeComponentPart3();
			this.InitializeComponentPart4();
			this.InitializeComponentPart5();
		}
	}
}
