/*
 * Edits a cGpcJunction object's description and its list of SQL WHERE filters on a property page.
 * Initialize splits the object's Filters into plain filter strings, which go into the list, and
 * two marker entries, which set the remain-filter check box and the cloner radio button.
 * UpdateData writes them back the other way, appending the markers after the listed filters. The
 * Add button and a double-click on a filter both open a query builder through BuildSQLWhere, which
 * reuses the source file cached in m_oGisFile.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	#region cGpcJunctionPage

	internal class cGpcJunctionPage : IPropertyPage
	{
		#region Инициализация

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblProgramTitle;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblFilters;
		private System.Windows.Forms.ListBox lstFilters;
		private System.Windows.Forms.Button cmdDelLink;
		private System.Windows.Forms.Button cmdAddLink;
		private System.Windows.Forms.CheckBox chkRemainFilter;
		private System.Windows.Forms.GroupBox frmFrameSQL;
		private System.Windows.Forms.GroupBox frmFrameCLN;
		private System.Windows.Forms.RadioButton optFilterMode;
		private System.Windows.Forms.RadioButton optClonerMode;
		private System.Windows.Forms.ToolTip oToolTip;
		protected cGpcJunction				m_oRefObject;
		/// <summary>
		/// Cached source file for the query builder. It is kept open across calls while its
		/// SourceName matches the chosen source (ignoring case), and closed and replaced when
		/// another source is picked.
		/// </summary>
		protected cGisFile					m_oGisFile;


		public cGpcJunctionPage(cGpcJunction oRefObject)
		{
			// Sets up the resource lookup that GetTitle, Initialize, IsDirty and UpdateData use to
			// fetch the title and the two marker strings.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");

			InitializeComponent();

			m_oRefObject = oRefObject;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcJunctionPage));
			this.components = new System.ComponentModel.Container();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblProgramTitle = new System.Windows.Forms.Label();
			this.lblFilters = new System.Windows.Forms.Label();
			this.lstFilters = new System.Windows.Forms.ListBox();
			this.cmdDelLink = new System.Windows.Forms.Button();
			this.cmdAddLink = new System.Windows.Forms.Button();
			this.chkRemainFilter = new System.Windows.Forms.CheckBox();
			this.frmFrameSQL = new System.Windows.Forms.GroupBox();
			this.frmFrameCLN = new System.Windows.Forms.GroupBox();
			this.optFilterMode = new System.Windows.Forms.RadioButton();
			this.optClonerMode = new System.Windows.Forms.RadioButton();
			this.frmFrameSQL.SuspendLayout();
			this.SuspendLayout();
			//
			// txtDescription
			//
			this.txtDescription.AcceptsReturn = true;
			this.txtDescription.AccessibleDescription = ((string)(resources.GetObject("txtDescription.AccessibleDescription")));
			this.txtDescription.AccessibleName = ((string)(resources.GetObject("txtDescription.AccessibleName")));
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtDescription.Anchor")));
			this.txtDescription.AutoSize = ((bool)(resources.GetObject("txtDescription.AutoSize")));
			this.txtDescription.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtDescription.BackgroundImage")));
			this.txtDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtDescription.Dock")));
			this.txtDescription.Enabled = ((bool)(resources.GetObject("txtDescription.Enabled")));
			this.txtDescription.Font = ((System.Drawing.Font)(resources.GetObject("txtDescription.Font")));
			this.txtDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtDescription.ImeMode")));
			this.txtDescription.Location = ((System.Drawing.Point)(resources.GetObject("txtDescription.Location")));
			this.txtDescription.MaxLength = ((int)(resources.GetObject("txtDescription.MaxLength")));
			this.txtDescription.Multiline = ((bool)(resources.GetObject("txtDescription.Multiline")));
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.PasswordChar = ((char)(resources.GetObject("txtDescription.PasswordChar")));
			this.txtDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtDescription.RightToLeft")));
			this.txtDescription.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtDescription.ScrollBars")));
			this.txtDescription.Size = ((System.Drawing.Size)(resources.GetObject("txtDescription.Size")));
			this.txtDescription.TabIndex = ((int)(resources.GetObject("txtDescription.TabIndex")));
			this.txtDescription.Text = resources.GetString("txtDescription.Text");
			this.txtDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDescription.TextAlign")));
			this.oToolTip.SetToolTip(this.txtDescription, resources.GetString("txtDescription.ToolTip"));
			this.txtDescription.Visible = ((bool)(resources.GetObject("txtDescription.Visible")));
			this.txtDescription.WordWrap = ((bool)(resources.GetObject("txtDescription.WordWrap")));
			//
			// lblProgramTitle
			//
			this.lblProgramTitle.AccessibleDescription = ((string)(resources.GetObject("lblProgramTitle.AccessibleDescription")));
			this.lblProgramTitle.AccessibleName = ((string)(resources.GetObject("lblProgramTitle.AccessibleName")));
			this.lblProgramTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblProgramTitle.Anchor")));
			this.lblProgramTitle.AutoSize = ((bool)(resources.GetObject("lblProgramTitle.AutoSize")));
			this.lblProgramTitle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblProgramTitle.Dock")));
			this.lblProgramTitle.Enabled = ((bool)(resources.GetObject("lblProgramTitle.Enabled")));
			this.lblProgramTitle.Font = ((System.Drawing.Font)(resources.GetObject("lblProgramTitle.Font")));
			this.lblProgramTitle.Image = ((System.Drawing.Image)(resources.GetObject("lblProgramTitle.Image")));
			this.lblProgramTitle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProgramTitle.ImageAlign")));
			this.lblProgramTitle.ImageIndex = ((int)(resources.GetObject("lblProgramTitle.ImageIndex")));
			this.lblProgramTitle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblProgramTitle.ImeMode")));
			this.lblProgramTitle.Location = ((System.Drawing.Point)(resources.GetObject("lblProgramTitle.Location")));
			this.lblProgramTitle.Name = "lblProgramTitle";
			this.lblProgramTitle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblProgramTitle.RightToLeft")));
			this.lblProgramTitle.Size = ((System.Drawing.Size)(resources.GetObject("lblProgramTitle.Size")));
			this.lblProgramTitle.TabIndex = ((int)(resources.GetObject("lblProgramTitle.TabIndex")));
			this.lblProgramTitle.Text = resources.GetString("lblProgramTitle.Text");
			this.lblProgramTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProgramTitle.TextAlign")));
			this.oToolTip.SetToolTip(this.lblProgramTitle, resources.GetString("lblProgramTitle.ToolTip"));
			this.lblProgramTitle.Visible = ((bool)(resources.GetObject("lblProgramTitle.Visible")));
			//
			// lblFilters
			//
			this.lblFilters.AccessibleDescription = ((string)(resources.GetObject("lblFilters.AccessibleDescription")));
			this.lblFilters.AccessibleName = ((string)(resources.GetObject("lblFilters.AccessibleName")));
			this.lblFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblFilters.Anchor")));
			this.lblFilters.AutoSize = ((bool)(resources.GetObject("lblFilters.AutoSize")));
			this.lblFilters.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblFilters.Dock")));
			this.lblFilters.Enabled = ((bool)(resources.GetObject("lblFilters.Enabled")));
			this.lblFilters.Font = ((System.Drawing.Font)(resources.GetObject("lblFilters.Font")));
			this.lblFilters.Image = ((System.Drawing.Image)(resources.GetObject("lblFilters.Image")));
			this.lblFilters.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFilters.ImageAlign")));
			this.lblFilters.ImageIndex = ((int)(resources.GetObject("lblFilters.ImageIndex")));
			this.lblFilters.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblFilters.ImeMode")));
			this.lblFilters.Location = ((System.Drawing.Point)(resources.GetObject("lblFilters.Location")));
			this.lblFilters.Name = "lblFilters";
			this.lblFilters.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblFilters.RightToLeft")));
			this.lblFilters.Size = ((System.Drawing.Size)(resources.GetObject("lblFilters.Size")));
			this.lblFilters.TabIndex = ((int)(resources.GetObject("lblFilters.TabIndex")));
			this.lblFilters.Text = resources.GetString("lblFilters.Text");
			this.lblFilters.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFilters.TextAlign")));
			this.oToolTip.SetToolTip(this.lblFilters, resources.GetString("lblFilters.ToolTip"));
			this.lblFilters.Visible = ((bool)(resources.GetObject("lblFilters.Visible")));
			//
			// lstFilters
			//
			this.lstFilters.AccessibleDescription = ((string)(resources.GetObject("lstFilters.AccessibleDescription")));
			this.lstFilters.AccessibleName = ((string)(resources.GetObject("lstFilters.AccessibleName")));
			this.lstFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstFilters.Anchor")));
			this.lstFilters.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstFilters.BackgroundImage")));
			this.lstFilters.ColumnWidth = ((int)(resources.GetObject("lstFilters.ColumnWidth")));
			this.lstFilters.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lstFilters.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstFilters.Dock")));
			this.lstFilters.Enabled = ((bool)(resources.GetObject("lstFilters.Enabled")));
			this.lstFilters.Font = ((System.Drawing.Font)(resources.GetObject("lstFilters.Font")));
			this.lstFilters.ForeColor = System.Drawing.Color.Navy;
			this.lstFilters.HorizontalExtent = ((int)(resources.GetObject("lstFilters.HorizontalExtent")));
			this.lstFilters.HorizontalScrollbar = ((bool)(resources.GetObject("lstFilters.HorizontalScrollbar")));
			this.lstFilters.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstFilters.ImeMode")));
			this.lstFilters.IntegralHeight = ((bool)(resources.GetObject("lstFilters.IntegralHeight")));
			this.lstFilters.ItemHeight = ((int)(resources.GetObject("lstFilters.ItemHeight")));
			this.lstFilters.Location = ((System.Drawing.Point)(resources.GetObject("lstFilters.Location")));
			this.lstFilters.Name = "lstFilters";
			this.lstFilters.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstFilters.RightToLeft")));
			this.lstFilters.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstFilters.ScrollAlwaysVisible")));
			this.lstFilters.Size = ((System.Drawing.Size)(resources.GetObject("lstFilters.Size")));
			this.lstFilters.TabIndex = ((int)(resources.GetObject("lstFilters.TabIndex")));
			this.oToolTip.SetToolTip(this.lstFilters, resources.GetString("lstFilters.ToolTip"));
			this.lstFilters.Visible = ((bool)(resources.GetObject("lstFilters.Visible")));
			this.lstFilters.DoubleClick += new System.EventHandler(this.lstFilters_DoubleClick);
			//
			// cmdDelLink
			//
			this.cmdDelLink.AccessibleDescription = ((string)(resources.GetObject("cmdDelLink.AccessibleDescription")));
			this.cmdDelLink.AccessibleName = ((string)(resources.GetObject("cmdDelLink.AccessibleName")));
			this.cmdDelLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdDelLink.Anchor")));
			this.cmdDelLink.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDelLink.BackgroundImage")));
			this.cmdDelLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdDelLink.Dock")));
			this.cmdDelLink.Enabled = ((bool)(resources.GetObject("cmdDelLink.Enabled")));
			this.cmdDelLink.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdDelLink.FlatStyle")));
			this.cmdDelLink.Font = ((System.Drawing.Font)(resources.GetObject("cmdDelLink.Font")));
			this.cmdDelLink.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelLink.Image")));
			this.cmdDelLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelLink.ImageAlign")));
			this.cmdDelLink.ImageIndex = ((int)(resources.GetObject("cmdDelLink.ImageIndex")));
			this.cmdDelLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdDelLink.ImeMode")));
			this.cmdDelLink.Location = ((System.Drawing.Point)(resources.GetObject("cmdDelLink.Location")));
			this.cmdDelLink.Name = "cmdDelLink";
			this.cmdDelLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdDelLink.RightToLeft")));
			this.cmdDelLink.Size = ((System.Drawing.Size)(resources.GetObject("cmdDelLink.Size")));
			this.cmdDelLink.TabIndex = ((int)(resources.GetObject("cmdDelLink.TabIndex")));
			this.cmdDelLink.Text = resources.GetString("cmdDelLink.Text");
			this.cmdDelLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelLink.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdDelLink, resources.GetString("cmdDelLink.ToolTip"));
			this.cmdDelLink.Visible = ((bool)(resources.GetObject("cmdDelLink.Visible")));
			this.cmdDelLink.Click += new System.EventHandler(this.cmdDelLink_Click);
			//
			// cmdAddLink
			//
			this.cmdAddLink.AccessibleDescription = ((string)(resources.GetObject("cmdAddLink.AccessibleDescription")));
			this.cmdAddLink.AccessibleName = ((string)(resources.GetObject("cmdAddLink.AccessibleName")));
			this.cmdAddLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAddLink.Anchor")));
			this.cmdAddLink.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAddLink.BackgroundImage")));
			this.cmdAddLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAddLink.Dock")));
			this.cmdAddLink.Enabled = ((bool)(resources.GetObject("cmdAddLink.Enabled")));
			this.cmdAddLink.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAddLink.FlatStyle")));
			this.cmdAddLink.Font = ((System.Drawing.Font)(resources.GetObject("cmdAddLink.Font")));
			this.cmdAddLink.Image = ((System.Drawing.Image)(resources.GetObject("cmdAddLink.Image")));
			this.cmdAddLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddLink.ImageAlign")));
			this.cmdAddLink.ImageIndex = ((int)(resources.GetObject("cmdAddLink.ImageIndex")));
			this.cmdAddLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAddLink.ImeMode")));
			this.cmdAddLink.Location = ((System.Drawing.Point)(resources.GetObject("cmdAddLink.Location")));
			this.cmdAddLink.Name = "cmdAddLink";
			this.cmdAddLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAddLink.RightToLeft")));
			this.cmdAddLink.Size = ((System.Drawing.Size)(resources.GetObject("cmdAddLink.Size")));
			this.cmdAddLink.TabIndex = ((int)(resources.GetObject("cmdAddLink.TabIndex")));
			this.cmdAddLink.Text = resources.GetString("cmdAddLink.Text");
			this.cmdAddLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddLink.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdAddLink, resources.GetString("cmdAddLink.ToolTip"));
			this.cmdAddLink.Visible = ((bool)(resources.GetObject("cmdAddLink.Visible")));
			this.cmdAddLink.Click += new System.EventHandler(this.cmdAddLink_Click);
			//
			// chkRemainFilter
			//
			this.chkRemainFilter.AccessibleDescription = ((string)(resources.GetObject("chkRemainFilter.AccessibleDescription")));
			this.chkRemainFilter.AccessibleName = ((string)(resources.GetObject("chkRemainFilter.AccessibleName")));
			this.chkRemainFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkRemainFilter.Anchor")));
			this.chkRemainFilter.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkRemainFilter.Appearance")));
			this.chkRemainFilter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkRemainFilter.BackgroundImage")));
			this.chkRemainFilter.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkRemainFilter.CheckAlign")));
			this.chkRemainFilter.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkRemainFilter.Dock")));
			this.chkRemainFilter.Enabled = ((bool)(resources.GetObject("chkRemainFilter.Enabled")));
			this.chkRemainFilter.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkRemainFilter.FlatStyle")));
			this.chkRemainFilter.Font = ((System.Drawing.Font)(resources.GetObject("chkRemainFilter.Font")));
			this.chkRemainFilter.Image = ((System.Drawing.Image)(resources.GetObject("chkRemainFilter.Image")));
			this.chkRemainFilter.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkRemainFilter.ImageAlign")));
			this.chkRemainFilter.ImageIndex = ((int)(resources.GetObject("chkRemainFilter.ImageIndex")));
			this.chkRemainFilter.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkRemainFilter.ImeMode")));
			this.chkRemainFilter.Location = ((System.Drawing.Point)(resources.GetObject("chkRemainFilter.Location")));
			this.chkRemainFilter.Name = "chkRemainFilter";
			this.chkRemainFilter.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkRemainFilter.RightToLeft")));
			this.chkRemainFilter.Size = ((System.Drawing.Size)(resources.GetObject("chkRemainFilter.Size")));
			this.chkRemainFilter.TabIndex = ((int)(resources.GetObject("chkRemainFilter.TabIndex")));
			this.chkRemainFilter.Text = resources.GetString("chkRemainFilter.Text");
			this.chkRemainFilter.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkRemainFilter.TextAlign")));
			this.oToolTip.SetToolTip(this.chkRemainFilter, resources.GetString("chkRemainFilter.ToolTip"));
			this.chkRemainFilter.Visible = ((bool)(resources.GetObject("chkRemainFilter.Visible")));
			//
			// frmFrameSQL
			//
			this.frmFrameSQL.AccessibleDescription = ((string)(resources.GetObject("frmFrameSQL.AccessibleDescription")));
			this.frmFrameSQL.AccessibleName = ((string)(resources.GetObject("frmFrameSQL.AccessibleName")));
			this.frmFrameSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameSQL.Anchor")));
			this.frmFrameSQL.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameSQL.BackgroundImage")));
			this.frmFrameSQL.Controls.Add(this.lstFilters);
			this.frmFrameSQL.Controls.Add(this.cmdDelLink);
			this.frmFrameSQL.Controls.Add(this.cmdAddLink);
			this.frmFrameSQL.Controls.Add(this.lblFilters);
			this.frmFrameSQL.Controls.Add(this.chkRemainFilter);
			this.frmFrameSQL.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameSQL.Dock")));
			this.frmFrameSQL.Enabled = ((bool)(resources.GetObject("frmFrameSQL.Enabled")));
			this.frmFrameSQL.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameSQL.Font")));
			this.frmFrameSQL.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameSQL.ImeMode")));
			this.frmFrameSQL.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameSQL.Location")));
			this.frmFrameSQL.Name = "frmFrameSQL";
			this.frmFrameSQL.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameSQL.RightToLeft")));
			this.frmFrameSQL.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameSQL.Size")));
			this.frmFrameSQL.TabIndex = ((int)(resources.GetObject("frmFrameSQL.TabIndex")));
			this.frmFrameSQL.TabStop = false;
			this.frmFrameSQL.Text = resources.GetString("frmFrameSQL.Text");
			this.oToolTip.SetToolTip(this.frmFrameSQL, resources.GetString("frmFrameSQL.ToolTip"));
			this.frmFrameSQL.Visible = ((bool)(resources.GetObject("frmFrameSQL.Visible")));
			//
			// frmFrameCLN
			//
			this.frmFrameCLN.AccessibleDescription = ((string)(resources.GetObject("frmFrameCLN.AccessibleDescription")));
			this.frmFrameCLN.AccessibleName = ((string)(resources.GetObject("frmFrameCLN.AccessibleName")));
			this.frmFrameCLN.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrameCLN.Anchor")));
			this.frmFrameCLN.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrameCLN.BackgroundImage")));
			this.frmFrameCLN.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrameCLN.Dock")));
			this.frmFrameCLN.Enabled = ((bool)(resources.GetObject("frmFrameCLN.Enabled")));
			this.frmFrameCLN.Font = ((System.Drawing.Font)(resources.GetObject("frmFrameCLN.Font")));
			this.frmFrameCLN.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrameCLN.ImeMode")));
			this.frmFrameCLN.Location = ((System.Drawing.Point)(resources.GetObject("frmFrameCLN.Location")));
			this.frmFrameCLN.Name = "frmFrameCLN";
			this.frmFrameCLN.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrameCLN.RightToLeft")));
			this.frmFrameCLN.Size = ((System.Drawing.Size)(resources.GetObject("frmFrameCLN.Size")));
			this.frmFrameCLN.TabIndex = ((int)(resources.GetObject("frmFrameCLN.TabIndex")));
			this.frmFrameCLN.TabStop = false;
			this.frmFrameCLN.Text = resources.GetString("frmFrameCLN.Text");
			this.oToolTip.SetToolTip(this.frmFrameCLN, resources.GetString("frmFrameCLN.ToolTip"));
			this.frmFrameCLN.Visible = ((bool)(resources.GetObject("frmFrameCLN.Visible")));
			//
			// optFilterMode
			//
			this.optFilterMode.AccessibleDescription = ((string)(resources.GetObject("optFilterMode.AccessibleDescription")));
			this.optFilterMode.AccessibleName = ((string)(resources.GetObject("optFilterMode.AccessibleName")));
			this.optFilterMode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optFilterMode.Anchor")));
			this.optFilterMode.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optFilterMode.Appearance")));
			this.optFilterMode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optFilterMode.BackgroundImage")));
			this.optFilterMode.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optFilterMode.CheckAlign")));
			this.optFilterMode.Checked = true;
			this.optFilterMode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optFilterMode.Dock")));
			this.optFilterMode.Enabled = ((bool)(resources.GetObject("optFilterMode.Enabled")));
			this.optFilterMode.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optFilterMode.FlatStyle")));
			this.optFilterMode.Font = ((System.Drawing.Font)(resources.GetObject("optFilterMode.Font")));
			this.optFilterMode.Image = ((System.Drawing.Image)(resources.GetObject("optFilterMode.Image")));
			this.optFilterMode.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optFilterMode.ImageAlign")));
			this.optFilterMode.ImageIndex = ((int)(resources.GetObject("optFilterMode.ImageIndex")));
			this.optFilterMode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optFilterMode.ImeMode")));
			this.optFilterMode.Location = ((System.Drawing.Point)(resources.GetObject("optFilterMode.Location")));
			this.optFilterMode.Name = "optFilterMode";
			this.optFilterMode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optFilterMode.RightToLeft")));
			this.optFilterMode.Size = ((System.Drawing.Size)(resources.GetObject("optFilterMode.Size")));
			this.optFilterMode.TabIndex = ((int)(resources.GetObject("optFilterMode.TabIndex")));
			this.optFilterMode.TabStop = true;
			this.optFilterMode.Text = resources.GetString("optFilterMode.Text");
			this.optFilterMode.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optFilterMode.TextAlign")));
			this.oToolTip.SetToolTip(this.optFilterMode, resources.GetString("optFilterMode.ToolTip"));
			this.optFilterMode.Visible = ((bool)(resources.GetObject("optFilterMode.Visible")));
			this.optFilterMode.CheckedChanged += new System.EventHandler(this.optFilterMode_CheckedChanged);
			//
			// optClonerMode
			//
			this.optClonerMode.AccessibleDescription = ((string)(resources.GetObject("optClonerMode.AccessibleDescription")));
			this.optClonerMode.AccessibleName = ((string)(resources.GetObject("optClonerMode.AccessibleName")));
			this.optClonerMode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optClonerMode.Anchor")));
			this.optClonerMode.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optClonerMode.Appearance")));
			this.optClonerMode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optClonerMode.BackgroundImage")));
			this.optClonerMode.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optClonerMode.CheckAlign")));
			this.optClonerMode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optClonerMode.Dock")));
			this.optClonerMode.Enabled = ((bool)(resources.GetObject("optClonerMode.Enabled")));
			this.optClonerMode.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optClonerMode.FlatStyle")));
			this.optClonerMode.Font = ((System.Drawing.Font)(resources.GetObject("optClonerMode.Font")));
			this.optClonerMode.Image = ((System.Drawing.Image)(resources.GetObject("optClonerMode.Image")));
			this.optClonerMode.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optClonerMode.ImageAlign")));
			this.optClonerMode.ImageIndex = ((int)(resources.GetObject("optClonerMode.ImageIndex")));
			this.optClonerMode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optClonerMode.ImeMode")));
			this.optClonerMode.Location = ((System.Drawing.Point)(resources.GetObject("optClonerMode.Location")));
			this.optClonerMode.Name = "optClonerMode";
			this.optClonerMode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optClonerMode.RightToLeft")));
			this.optClonerMode.Size = ((System.Drawing.Size)(resources.GetObject("optClonerMode.Size")));
			this.optClonerMode.TabIndex = ((int)(resources.GetObject("optClonerMode.TabIndex")));
			this.optClonerMode.Text = resources.GetString("optClonerMode.Text");
			this.optClonerMode.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optClonerMode.TextAlign")));
			this.oToolTip.SetToolTip(this.optClonerMode, resources.GetString("optClonerMode.ToolTip"));
			this.optClonerMode.Visible = ((bool)(resources.GetObject("optClonerMode.Visible")));
			this.optClonerMode.CheckedChanged += new System.EventHandler(this.optClonerMode_CheckedChanged);
			//
			// cGpcJunctionPage
			//
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.optClonerMode);
			this.Controls.Add(this.optFilterMode);
			this.Controls.Add(this.frmFrameCLN);
			this.Controls.Add(this.frmFrameSQL);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblProgramTitle);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcJunctionPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.frmFrameSQL.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code

		private void cmdAddLink_Click(object sender, System.EventArgs e)
		{
			// Opens the builder with empty text. A cancelled dialog returns an empty string, so
			// nothing is added.
			string sWhere = BuildSQLWhere(string.Empty);
			if(sWhere != null && sWhere.Length > 0)
			{
				lstFilters.Items.Add(sWhere);
				// Selects the new entry so Delete acts on it straight away.
				lstFilters.SelectedIndex = lstFilters.Items.Count - 1;
				cmdDelLink.Enabled = true;
			}
		}

		private void cmdDelLink_Click(object sender, System.EventArgs e)
		{
			if(lstFilters.SelectedIndex != -1)
			{
				lstFilters.Items.RemoveAt(lstFilters.SelectedIndex);
				// Delete becomes unusable once the list is empty, matching the check in
				// Initialize.
				cmdDelLink.Enabled = (lstFilters.Items.Count > 0);
			}
		}

		private void lstFilters_DoubleClick(object sender, System.EventArgs e)
		{
			if(lstFilters.SelectedIndex != -1)
			{
				// lstFilters.Text holds the selected item, so the dialog opens on the current
				// filter. On cancel the entry stays unchanged.
				string sWhere = BuildSQLWhere(lstFilters.Text);
				if(sWhere != null && sWhere.Length > 0)
					lstFilters.Items[lstFilters.SelectedIndex] = sWhere;
			}
		}

		private void optFilterMode_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each mode button enables only its own group box. Both buttons sit in the same
			// container, so checking one unchecks the other and both handlers run.
			frmFrameSQL.Enabled = optFilterMode.Checked;
		}

		private void optClonerMode_CheckedChanged(object sender, System.EventArgs e)
		{
			frmFrameCLN.Enabled = optClonerMode.Checked;
		}

		private string BuildSQLWhere(string sSQLWhere)
		{
			IGisRecordset oGisRS = null;
			try
			{
				// Uses the first context source whose type is known and stops there. If no source
				// qualifies, oGisRS stays null.
				foreach(string sName in m_oRefObject.GetContextSourceNames())
				{
					if(IGisRecordset.TypeOfSource(sName) != eSourceTypes.Unknown)
					{
						if(m_oGisFile != null && m_oGisFile.IsOpen() &&
							string.Compare(m_oGisFile.SourceName, sName, true) != 0)
						{
							// открыт другой файл
							m_oGisFile.Close();
							m_oGisFile.Dispose();
							m_oGisFile = null;
						}
					
						if(m_oGisFile == null && IGisRecordset.TypeOfSource(sName) != eSourceTypes.Unknown)
						{
							// файл открывается первый раз
							m_oGisFile = new cGisFile();
							m_oGisFile.Open(sName, true, false);
						}
						if(m_oGisFile != null)
						{
							oGisRS = m_oGisFile.Recordset;
							break;
						}
					}
				}
				
			}
			catch(Exception oError)
			{
				// After an open error the method goes on to the placeholder recordset, so the
				// dialog still appears.
				MessageBox.Show(oError.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			if(oGisRS == null)
			{
				// заглушка для параметра редактора запросов
				cFieldsDef oFieldsDef = new cFieldsDef();
				// The placeholder gives the query editor two fields, a string and an integer, to
				// offer when no real source could be opened.
				oFieldsDef.Add(new cFieldDef("Fd1", ePropertyTypes.String, 100, 0));
				oFieldsDef.Add(new cFieldDef("Fd2", ePropertyTypes.Integer, 11, 0));

				oGisRS = new IMemRecordset(new cElements(), false, oFieldsDef);
			}

			cGeoSQLBuilderDlg oDlg = new cGeoSQLBuilderDlg(string.Empty, oGisRS, sSQLWhere, null);
			// An empty result is how both callers recognise a cancel.
			if(oDlg.ShowDialog() != DialogResult.OK)
				return string.Empty;
			
			return oDlg.GetSQLWhere();
		}

		#region Реализация IPropertyPage
		
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptGeneral");
		}

		public override bool IsDirty()
		{
			// The list holds only plain filters, while Filters also stores the marker entries.
			if(m_oRefObject.Filters.Count != lstFilters.Items.Count)
				return true;
			
			int i = 0, j = m_oRefObject.Filters.Count;
			for(; i < j; i++)
				if(string.Compare(lstFilters.Items[i].ToString(), m_oRefObject.Filters[i].ToString(), true) != 0)
					return true;
			
			// check filter mode
			bool bRemainFilter = false, bRemainCloner = false;
			string sRemainFilter = ResourceHelper.GetString("GeoProcessor.PromptRemainFilter").ToUpper(),
				sRemainCloner = ResourceHelper.GetString("GeoProcessor.PromptRemainCloner").ToUpper();

			// Markers are recognised by comparing uppercased strings, so their case does not
			// matter.
			foreach(string sClc in m_oRefObject.Filters)
				if(sClc.ToUpper() == sRemainFilter)
					bRemainFilter = true;
				else if(sClc.ToUpper() == sRemainCloner)
					bRemainCloner = true;

			if(bRemainFilter != chkRemainFilter.Checked)
				return true;
			
			// Cloner mode is stored only as the presence of the cloner marker in Filters.
			if(bRemainCloner != optClonerMode.Checked)
				return true;

			// The description comparison is case-sensitive, unlike the filter comparison above.
			if (string.Compare(m_oRefObject.Description, txtDescription.Text) != 0)
				return true;

			return false;
		}

		public override void Initialize()
		{
			if(m_oRefObject == null)
				return;

			bool bRemainFilter = false, bRemainCloner = false;
			string sRemainFilter = ResourceHelper.GetString("GeoProcessor.PromptRemainFilter").ToUpper(),
				sRemainCloner = ResourceHelper.GetString("GeoProcessor.PromptRemainCloner").ToUpper();

			txtDescription.Text = m_oRefObject.Description;
			
			lstFilters.Items.Clear();
			int i = 0, j = m_oRefObject.Filters.Count;
			string sFilter;
			while (i < j)
			{
				sFilter = m_oRefObject.Filters[i].ToString();
				if (sFilter.ToUpper() == sRemainFilter)
					bRemainFilter = true;
				else if (sFilter.ToUpper() == sRemainCloner)
					bRemainCloner = true;
				else
					lstFilters.Items.Add(sFilter);

				i++;
			}
			cmdDelLink.Enabled = lstFilters.Items.Count > 0;

			chkRemainFilter.Checked = bRemainFilter;
			// Setting the radio button raises CheckedChanged, which enables the matching group
			// box.
			optClonerMode.Checked = bRemainCloner;
		}
			
		public override void UpdateData() 
		{
			if(m_oRefObject == null)
				return;

			m_oRefObject.Description = txtDescription.Text;
			
			// Rebuilds Filters from scratch: first the listed filters in display order, then the
			// markers in their resource spelling.
			m_oRefObject.Filters.Clear();
			int i = 0, j = lstFilters.Items.Count;
			while(i < j)
				m_oRefObject.Filters.Add(lstFilters.Items[i++].ToString());

			if(chkRemainFilter.Checked)
				m_oRefObject.Filters.Add(ResourceHelper.GetString("GeoProcessor.PromptRemainFilter"));
			
			if(optClonerMode.Checked)
				m_oRefObject.Filters.Add(ResourceHelper.GetString("GeoProcessor.PromptRemainCloner"));
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Matches by reference identity only, not by equal content.
			return object.ReferenceEquals(m_oRefObject, oRefObject);
		}	

		#endregion
	}

	#endregion cGpcJunctionPage
}
