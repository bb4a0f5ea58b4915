/*
 * Edits the parameters of a spatial filter process object through a property page. Initialize
 * copies the stored method index, file name, SQL where text and output parameter ID into the
 * controls. UpdateData writes them back, and IsDirty compares the two. Two radio buttons choose
 * whether the source is a file or an entry of the work-parameter list; when the file is chosen,
 * the ID is stored as -9999. The filter button opens the chosen file and shows a dialog that
 * builds the where text.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;
using LORVETEC.Data;
using TcGis = LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Property page of the spatial filter process.
	/// </summary>
	public class cGpcSpatialFilterPage : IPropertyPage
	{
		#region IPropertyPage functions
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptData");
		}
		public override bool IsDirty()
		{
			// This must use the same -9999 rule as UpdateData. Otherwise a page that was just
			// saved with the file source selected would still report changes.
			int iOutputParamID = (optSourcePrms.Checked)
				? (int)lstWorkParameters.SelectedId
				: -9999;

			//*** IMPORTANT: have in count that porperty value could be of reference type.
			//*** in this case ease PageProperites2.IsDirty dont compare values but references!!!
			return (int)((cProperty)m_oRefObject.GetParameter("SfMethod")).Value != this.cmbOperationSpatial.SelectedIndex ||
				(string)((cProperty)m_oRefObject.GetParameter("StrNameCadFile")).Value != this.txtNameFile.Text ||
				(string)((cProperty)m_oRefObject.GetParameter("StrSQLWhere")).Value != this.TxtSqlWhere.Text ||
				(int)((cProperty)m_oRefObject.GetParameter("OutputParamID")).Value != iOutputParamID;
		}
		public override void Initialize()
		{
			if (m_oRefObject == null)
			{
				return;
			}

			// The stored method value is used directly as a combo index, so it must fall within
			// the six items added in InitializeComponent (0 to 5). Any other value makes
			// SelectedIndex throw.
			this.cmbOperationSpatial.SelectedIndex = (int)((cProperty)m_oRefObject.GetParameter("SfMethod")).Value;
			this.txtNameFile.Text = Convert.ToString(((cProperty)m_oRefObject.GetParameter("StrNameCadFile")).Value);
			this.TxtSqlWhere.Text = Convert.ToString(((cProperty)m_oRefObject.GetParameter("StrSQLWhere")).Value);
			int iOutputParamID = Convert.ToInt32(((cProperty)m_oRefObject.GetParameter("OutputParamID")).Value);
            lstWorkParameters.Initialize((IGpcProgram)m_oRefObject, iOutputParamID);

			//Radio of outputparams is enabled only if this dialog is connected to a process with name param as input param.
			optSourcePrms.Enabled = lstWorkParameters.Items.Count > 0;
				// The parameter radio is checked only when the list has entries and one of them is
				// selected. In every other case the file radio keeps the checked state set by the
				// designer.
				optSourcePrms.Checked = optSourcePrms.Enabled && lstWorkParameters.Selected != null;
                
            if (optSourcePrms.Checked)
            {
                // The click handler is called directly, with null arguments, so the file controls
                // are disabled and the list is enabled to match the radio state set above.
                optSourcePrms_Click(null,null);
            }
		}
		public override void UpdateData()
		{
			if (m_oRefObject == null)
			{
				return;
			}

			// -9999 marks "no output parameter". This is the value IsDirty expects when the file
			// radio is selected.
			int iOutputParamID = (optSourcePrms.Checked)
				? (int)lstWorkParameters.SelectedId
				: -9999;

			((cProperty)m_oRefObject.GetParameter("SfMethod")).Value = this.cmbOperationSpatial.SelectedIndex;
			((cProperty)m_oRefObject.GetParameter("StrNameCadFile")).Value = this.txtNameFile.Text;
			((cProperty)m_oRefObject.GetParameter("StrSQLWhere")).Value = this.TxtSqlWhere.Text;
			((cProperty)m_oRefObject.GetParameter("OutputParamID")).Value = iOutputParamID;
		}
		public override void CancelData()
		{
		}
		public override bool HandleObject(object oRefObject)
		{
			// Reference identity: the page handles only the exact object it was built for.
			return (m_oRefObject == oRefObject);
		}
		#endregion

		protected cGpcSpatialFilter m_oRefObject;
		private System.Windows.Forms.ComboBox cmbOperationSpatial;
		private System.Windows.Forms.Label lblOperation;
		private System.Windows.Forms.OpenFileDialog dlgOpenFile;
		private System.Windows.Forms.GroupBox grpSourceFile;
		private System.Windows.Forms.Button BtSelectFile;
		private System.Windows.Forms.TextBox txtNameFile;
		private System.Windows.Forms.Button BTFilter;
		private System.Windows.Forms.TextBox TxtSqlWhere;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton optSourceFile;
		private System.Windows.Forms.RadioButton optSourcePrms;
		private System.Windows.Forms.GroupBox groupBox1;
        private LORVETEC.Graphics.GeomEngine.GeoProcessor.cGpcOutputData.cWorkAsParameterListCtrl lstWorkParameters;
		
		private System.ComponentModel.Container components = null;

		protected Hashtable			m_oOutputDataPrms = new Hashtable();

		/// <summary>
		/// The resource helper is set up before InitializeComponent. The reference object may be
		/// null, in which case Initialize and UpdateData do nothing.
		/// </summary>
		public cGpcSpatialFilterPage(cGpcSpatialFilter oRefObject)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			m_oRefObject = oRefObject;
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcSpatialFilterPage));
			this.cmbOperationSpatial = new System.Windows.Forms.ComboBox();
			this.lblOperation = new System.Windows.Forms.Label();
			this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.grpSourceFile = new System.Windows.Forms.GroupBox();
			this.BTFilter = new System.Windows.Forms.Button();
			this.TxtSqlWhere = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.BtSelectFile = new System.Windows.Forms.Button();
			this.txtNameFile = new System.Windows.Forms.TextBox();
			this.optSourceFile = new System.Windows.Forms.RadioButton();
			this.optSourcePrms = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lstWorkParameters = new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGpcOutputData.cWorkAsParameterListCtrl();
			this.grpSourceFile.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbOperationSpatial
			// 
			this.cmbOperationSpatial.AccessibleDescription = resources.GetString("cmbOperationSpatial.AccessibleDescription");
			this.cmbOperationSpatial.AccessibleName = resources.GetString("cmbOperationSpatial.AccessibleName");
			this.cmbOperationSpatial.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmbOperationSpatial.Anchor")));
			this.cmbOperationSpatial.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmbOperationSpatial.BackgroundImage")));
			this.cmbOperationSpatial.DisplayMember = "1";
			this.cmbOperationSpatial.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmbOperationSpatial.Dock")));
			this.cmbOperationSpatial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOperationSpatial.Enabled = ((bool)(resources.GetObject("cmbOperationSpatial.Enabled")));
			this.cmbOperationSpatial.Font = ((System.Drawing.Font)(resources.GetObject("cmbOperationSpatial.Font")));
			this.cmbOperationSpatial.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmbOperationSpatial.ImeMode")));
			this.cmbOperationSpatial.IntegralHeight = ((bool)(resources.GetObject("cmbOperationSpatial.IntegralHeight")));
			this.cmbOperationSpatial.ItemHeight = ((int)(resources.GetObject("cmbOperationSpatial.ItemHeight")));
			this.cmbOperationSpatial.Items.AddRange(new object[] {
																	 resources.GetString("cmbOperationSpatial.Items"),
																	 resources.GetString("cmbOperationSpatial.Items1"),
																	 resources.GetString("cmbOperationSpatial.Items2"),
																	 resources.GetString("cmbOperationSpatial.Items3"),
																	 resources.GetString("cmbOperationSpatial.Items4"),
																	 resources.GetString("cmbOperationSpatial.Items5")});
			this.cmbOperationSpatial.Location = ((System.Drawing.Point)(resources.GetObject("cmbOperationSpatial.Location")));
			this.cmbOperationSpatial.MaxDropDownItems = ((int)(resources.GetObject("cmbOperationSpatial.MaxDropDownItems")));
			this.cmbOperationSpatial.MaxLength = ((int)(resources.GetObject("cmbOperationSpatial.MaxLength")));
			this.cmbOperationSpatial.Name = "cmbOperationSpatial";
			this.cmbOperationSpatial.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmbOperationSpatial.RightToLeft")));
			this.cmbOperationSpatial.Size = ((System.Drawing.Size)(resources.GetObject("cmbOperationSpatial.Size")));
			this.cmbOperationSpatial.TabIndex = ((int)(resources.GetObject("cmbOperationSpatial.TabIndex")));
			this.cmbOperationSpatial.Text = resources.GetString("cmbOperationSpatial.Text");
			this.cmbOperationSpatial.ValueMember = "1";
			this.cmbOperationSpatial.Visible = ((bool)(resources.GetObject("cmbOperationSpatial.Visible")));
			// 
			// lblOperation
			// 
			this.lblOperation.AccessibleDescription = resources.GetString("lblOperation.AccessibleDescription");
			this.lblOperation.AccessibleName = resources.GetString("lblOperation.AccessibleName");
			this.lblOperation.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblOperation.Anchor")));
			this.lblOperation.AutoSize = ((bool)(resources.GetObject("lblOperation.AutoSize")));
			this.lblOperation.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblOperation.Dock")));
			this.lblOperation.Enabled = ((bool)(resources.GetObject("lblOperation.Enabled")));
			this.lblOperation.Font = ((System.Drawing.Font)(resources.GetObject("lblOperation.Font")));
			this.lblOperation.Image = ((System.Drawing.Image)(resources.GetObject("lblOperation.Image")));
			this.lblOperation.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblOperation.ImageAlign")));
			this.lblOperation.ImageIndex = ((int)(resources.GetObject("lblOperation.ImageIndex")));
			this.lblOperation.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblOperation.ImeMode")));
			this.lblOperation.Location = ((System.Drawing.Point)(resources.GetObject("lblOperation.Location")));
			this.lblOperation.Name = "lblOperation";
			this.lblOperation.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblOperation.RightToLeft")));
			this.lblOperation.Size = ((System.Drawing.Size)(resources.GetObject("lblOperation.Size")));
			this.lblOperation.TabIndex = ((int)(resources.GetObject("lblOperation.TabIndex")));
			this.lblOperation.Text = resources.GetString("lblOperation.Text");
			this.lblOperation.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblOperation.TextAlign")));
			this.lblOperation.Visible = ((bool)(resources.GetObject("lblOperation.Visible")));
			// 
			// dlgOpenFile
			// 
			this.dlgOpenFile.Filter = resources.GetString("dlgOpenFile.Filter");
			this.dlgOpenFile.Title = resources.GetString("dlgOpenFile.Title");
			// 
			// grpSourceFile
			// 
			this.grpSourceFile.AccessibleDescription = resources.GetString("grpSourceFile.AccessibleDescription");
			this.grpSourceFile.AccessibleName = resources.GetString("grpSourceFile.AccessibleName");
			this.grpSourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpSourceFile.Anchor")));
			this.grpSourceFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpSourceFile.BackgroundImage")));
			this.grpSourceFile.Controls.Add(this.BTFilter);
			this.grpSourceFile.Controls.Add(this.TxtSqlWhere);
			this.grpSourceFile.Controls.Add(this.label2);
			this.grpSourceFile.Controls.Add(this.BtSelectFile);
			this.grpSourceFile.Controls.Add(this.txtNameFile);
			this.grpSourceFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpSourceFile.Dock")));
			this.grpSourceFile.Enabled = ((bool)(resources.GetObject("grpSourceFile.Enabled")));
			this.grpSourceFile.Font = ((System.Drawing.Font)(resources.GetObject("grpSourceFile.Font")));
			this.grpSourceFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpSourceFile.ImeMode")));
			this.grpSourceFile.Location = ((System.Drawing.Point)(resources.GetObject("grpSourceFile.Location")));
			this.grpSourceFile.Name = "grpSourceFile";
			this.grpSourceFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpSourceFile.RightToLeft")));
			this.grpSourceFile.Size = ((System.Drawing.Size)(resources.GetObject("grpSourceFile.Size")));
			this.grpSourceFile.TabIndex = ((int)(resources.GetObject("grpSourceFile.TabIndex")));
			this.grpSourceFile.TabStop = false;
			this.grpSourceFile.Text = resources.GetString("grpSourceFile.Text");
			this.grpSourceFile.Visible = ((bool)(resources.GetObject("grpSourceFile.Visible")));
			// 
			// BTFilter
			// 
			this.BTFilter.AccessibleDescription = resources.GetString("BTFilter.AccessibleDescription");
			this.BTFilter.AccessibleName = resources.GetString("BTFilter.AccessibleName");
			this.BTFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("BTFilter.Anchor")));
			this.BTFilter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BTFilter.BackgroundImage")));
			this.BTFilter.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("BTFilter.Dock")));
			this.BTFilter.Enabled = ((bool)(resources.GetObject("BTFilter.Enabled")));
			this.BTFilter.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("BTFilter.FlatStyle")));
			this.BTFilter.Font = ((System.Drawing.Font)(resources.GetObject("BTFilter.Font")));
			this.BTFilter.Image = ((System.Drawing.Image)(resources.GetObject("BTFilter.Image")));
			this.BTFilter.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("BTFilter.ImageAlign")));
			this.BTFilter.ImageIndex = ((int)(resources.GetObject("BTFilter.ImageIndex")));
			this.BTFilter.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("BTFilter.ImeMode")));
			this.BTFilter.Location = ((System.Drawing.Point)(resources.GetObject("BTFilter.Location")));
			this.BTFilter.Name = "BTFilter";
			this.BTFilter.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("BTFilter.RightToLeft")));
			this.BTFilter.Size = ((System.Drawing.Size)(resources.GetObject("BTFilter.Size")));
			this.BTFilter.TabIndex = ((int)(resources.GetObject("BTFilter.TabIndex")));
			this.BTFilter.Text = resources.GetString("BTFilter.Text");
			this.BTFilter.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("BTFilter.TextAlign")));
			this.BTFilter.Visible = ((bool)(resources.GetObject("BTFilter.Visible")));
			this.BTFilter.Click += new System.EventHandler(this.BTFilter_Click);
			// 
			// TxtSqlWhere
			// 
			this.TxtSqlWhere.AccessibleDescription = resources.GetString("TxtSqlWhere.AccessibleDescription");
			this.TxtSqlWhere.AccessibleName = resources.GetString("TxtSqlWhere.AccessibleName");
			this.TxtSqlWhere.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("TxtSqlWhere.Anchor")));
			this.TxtSqlWhere.AutoSize = ((bool)(resources.GetObject("TxtSqlWhere.AutoSize")));
			this.TxtSqlWhere.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TxtSqlWhere.BackgroundImage")));
			this.TxtSqlWhere.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("TxtSqlWhere.Dock")));
			this.TxtSqlWhere.Enabled = ((bool)(resources.GetObject("TxtSqlWhere.Enabled")));
			this.TxtSqlWhere.Font = ((System.Drawing.Font)(resources.GetObject("TxtSqlWhere.Font")));
			this.TxtSqlWhere.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.TxtSqlWhere.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("TxtSqlWhere.ImeMode")));
			this.TxtSqlWhere.Location = ((System.Drawing.Point)(resources.GetObject("TxtSqlWhere.Location")));
			this.TxtSqlWhere.MaxLength = ((int)(resources.GetObject("TxtSqlWhere.MaxLength")));
			this.TxtSqlWhere.Multiline = ((bool)(resources.GetObject("TxtSqlWhere.Multiline")));
			this.TxtSqlWhere.Name = "TxtSqlWhere";
			this.TxtSqlWhere.PasswordChar = ((char)(resources.GetObject("TxtSqlWhere.PasswordChar")));
			this.TxtSqlWhere.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("TxtSqlWhere.RightToLeft")));
			this.TxtSqlWhere.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("TxtSqlWhere.ScrollBars")));
			this.TxtSqlWhere.Size = ((System.Drawing.Size)(resources.GetObject("TxtSqlWhere.Size")));
			this.TxtSqlWhere.TabIndex = ((int)(resources.GetObject("TxtSqlWhere.TabIndex")));
			this.TxtSqlWhere.Text = resources.GetString("TxtSqlWhere.Text");
			this.TxtSqlWhere.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("TxtSqlWhere.TextAlign")));
			this.TxtSqlWhere.Visible = ((bool)(resources.GetObject("TxtSqlWhere.Visible")));
			this.TxtSqlWhere.WordWrap = ((bool)(resources.GetObject("TxtSqlWhere.WordWrap")));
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
			// BtSelectFile
			// 
			this.BtSelectFile.AccessibleDescription = resources.GetString("BtSelectFile.AccessibleDescription");
			this.BtSelectFile.AccessibleName = resources.GetString("BtSelectFile.AccessibleName");
			this.BtSelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("BtSelectFile.Anchor")));
			this.BtSelectFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtSelectFile.BackgroundImage")));
			this.BtSelectFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("BtSelectFile.Dock")));
			this.BtSelectFile.Enabled = ((bool)(resources.GetObject("BtSelectFile.Enabled")));
			this.BtSelectFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("BtSelectFile.FlatStyle")));
			this.BtSelectFile.Font = ((System.Drawing.Font)(resources.GetObject("BtSelectFile.Font")));
			this.BtSelectFile.Image = ((System.Drawing.Image)(resources.GetObject("BtSelectFile.Image")));
			this.BtSelectFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("BtSelectFile.ImageAlign")));
			this.BtSelectFile.ImageIndex = ((int)(resources.GetObject("BtSelectFile.ImageIndex")));
			this.BtSelectFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("BtSelectFile.ImeMode")));
			this.BtSelectFile.Location = ((System.Drawing.Point)(resources.GetObject("BtSelectFile.Location")));
			this.BtSelectFile.Name = "BtSelectFile";
			this.BtSelectFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("BtSelectFile.RightToLeft")));
			this.BtSelectFile.Size = ((System.Drawing.Size)(resources.GetObject("BtSelectFile.Size")));
			this.BtSelectFile.TabIndex = ((int)(resources.GetObject("BtSelectFile.TabIndex")));
			this.BtSelectFile.Text = resources.GetString("BtSelectFile.Text");
			this.BtSelectFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("BtSelectFile.TextAlign")));
			this.BtSelectFile.Visible = ((bool)(resources.GetObject("BtSelectFile.Visible")));
			this.BtSelectFile.Click += new System.EventHandler(this.BtSelectFile_Click);
			// 
			// txtNameFile
			// 
			this.txtNameFile.AccessibleDescription = resources.GetString("txtNameFile.AccessibleDescription");
			this.txtNameFile.AccessibleName = resources.GetString("txtNameFile.AccessibleName");
			this.txtNameFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtNameFile.Anchor")));
			this.txtNameFile.AutoSize = ((bool)(resources.GetObject("txtNameFile.AutoSize")));
			this.txtNameFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtNameFile.BackgroundImage")));
			this.txtNameFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtNameFile.Dock")));
			this.txtNameFile.Enabled = ((bool)(resources.GetObject("txtNameFile.Enabled")));
			this.txtNameFile.Font = ((System.Drawing.Font)(resources.GetObject("txtNameFile.Font")));
			this.txtNameFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtNameFile.ImeMode")));
			this.txtNameFile.Location = ((System.Drawing.Point)(resources.GetObject("txtNameFile.Location")));
			this.txtNameFile.MaxLength = ((int)(resources.GetObject("txtNameFile.MaxLength")));
			this.txtNameFile.Multiline = ((bool)(resources.GetObject("txtNameFile.Multiline")));
			this.txtNameFile.Name = "txtNameFile";
			this.txtNameFile.PasswordChar = ((char)(resources.GetObject("txtNameFile.PasswordChar")));
			this.txtNameFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtNameFile.RightToLeft")));
			this.txtNameFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtNameFile.ScrollBars")));
			this.txtNameFile.Size = ((System.Drawing.Size)(resources.GetObject("txtNameFile.Size")));
			this.txtNameFile.TabIndex = ((int)(resources.GetObject("txtNameFile.TabIndex")));
			this.txtNameFile.Text = resources.GetString("txtNameFile.Text");
			this.txtNameFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtNameFile.TextAlign")));
			this.txtNameFile.Visible = ((bool)(resources.GetObject("txtNameFile.Visible")));
			this.txtNameFile.WordWrap = ((bool)(resources.GetObject("txtNameFile.WordWrap")));
			this.txtNameFile.TextChanged += new System.EventHandler(this.txtNameFile_TextChanged);
			// 
			// optSourceFile
			// 
			this.optSourceFile.AccessibleDescription = resources.GetString("optSourceFile.AccessibleDescription");
			this.optSourceFile.AccessibleName = resources.GetString("optSourceFile.AccessibleName");
			this.optSourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optSourceFile.Anchor")));
			this.optSourceFile.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optSourceFile.Appearance")));
			this.optSourceFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optSourceFile.BackgroundImage")));
			this.optSourceFile.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSourceFile.CheckAlign")));
			this.optSourceFile.Checked = true;
			this.optSourceFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optSourceFile.Dock")));
			this.optSourceFile.Enabled = ((bool)(resources.GetObject("optSourceFile.Enabled")));
			this.optSourceFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optSourceFile.FlatStyle")));
			this.optSourceFile.Font = ((System.Drawing.Font)(resources.GetObject("optSourceFile.Font")));
			this.optSourceFile.Image = ((System.Drawing.Image)(resources.GetObject("optSourceFile.Image")));
			this.optSourceFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSourceFile.ImageAlign")));
			this.optSourceFile.ImageIndex = ((int)(resources.GetObject("optSourceFile.ImageIndex")));
			this.optSourceFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optSourceFile.ImeMode")));
			this.optSourceFile.Location = ((System.Drawing.Point)(resources.GetObject("optSourceFile.Location")));
			this.optSourceFile.Name = "optSourceFile";
			this.optSourceFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optSourceFile.RightToLeft")));
			this.optSourceFile.Size = ((System.Drawing.Size)(resources.GetObject("optSourceFile.Size")));
			this.optSourceFile.TabIndex = ((int)(resources.GetObject("optSourceFile.TabIndex")));
			this.optSourceFile.TabStop = true;
			this.optSourceFile.Text = resources.GetString("optSourceFile.Text");
			this.optSourceFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSourceFile.TextAlign")));
			this.optSourceFile.Visible = ((bool)(resources.GetObject("optSourceFile.Visible")));
			this.optSourceFile.Click += new System.EventHandler(this.optSourceFile_Click);
			// 
			// optSourcePrms
			// 
			this.optSourcePrms.AccessibleDescription = resources.GetString("optSourcePrms.AccessibleDescription");
			this.optSourcePrms.AccessibleName = resources.GetString("optSourcePrms.AccessibleName");
			this.optSourcePrms.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optSourcePrms.Anchor")));
			this.optSourcePrms.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optSourcePrms.Appearance")));
			this.optSourcePrms.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optSourcePrms.BackgroundImage")));
			this.optSourcePrms.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSourcePrms.CheckAlign")));
			this.optSourcePrms.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optSourcePrms.Dock")));
			this.optSourcePrms.Enabled = ((bool)(resources.GetObject("optSourcePrms.Enabled")));
			this.optSourcePrms.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optSourcePrms.FlatStyle")));
			this.optSourcePrms.Font = ((System.Drawing.Font)(resources.GetObject("optSourcePrms.Font")));
			this.optSourcePrms.Image = ((System.Drawing.Image)(resources.GetObject("optSourcePrms.Image")));
			this.optSourcePrms.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSourcePrms.ImageAlign")));
			this.optSourcePrms.ImageIndex = ((int)(resources.GetObject("optSourcePrms.ImageIndex")));
			this.optSourcePrms.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optSourcePrms.ImeMode")));
			this.optSourcePrms.Location = ((System.Drawing.Point)(resources.GetObject("optSourcePrms.Location")));
			this.optSourcePrms.Name = "optSourcePrms";
			this.optSourcePrms.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optSourcePrms.RightToLeft")));
			this.optSourcePrms.Size = ((System.Drawing.Size)(resources.GetObject("optSourcePrms.Size")));
			this.optSourcePrms.TabIndex = ((int)(resources.GetObject("optSourcePrms.TabIndex")));
			this.optSourcePrms.Text = resources.GetString("optSourcePrms.Text");
			this.optSourcePrms.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSourcePrms.TextAlign")));
			this.optSourcePrms.Visible = ((bool)(resources.GetObject("optSourcePrms.Visible")));
			this.optSourcePrms.Click += new System.EventHandler(this.optSourcePrms_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
			this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
			this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
			this.groupBox1.Controls.Add(this.lstWorkParameters);
			this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
			this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
			this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
			this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
			this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
			this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
			this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = resources.GetString("groupBox1.Text");
			this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
			// 
			// lstWorkParameters
			// 
			this.lstWorkParameters.AccessibleDescription = resources.GetString("lstWorkParameters.AccessibleDescription");
			this.lstWorkParameters.AccessibleName = resources.GetString("lstWorkParameters.AccessibleName");
			this.lstWorkParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstWorkParameters.Anchor")));
			this.lstWorkParameters.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstWorkParameters.BackgroundImage")));
			this.lstWorkParameters.ColumnWidth = ((int)(resources.GetObject("lstWorkParameters.ColumnWidth")));
			this.lstWorkParameters.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstWorkParameters.Dock")));
			this.lstWorkParameters.Enabled = ((bool)(resources.GetObject("lstWorkParameters.Enabled")));
			this.lstWorkParameters.Font = ((System.Drawing.Font)(resources.GetObject("lstWorkParameters.Font")));
			this.lstWorkParameters.HorizontalExtent = ((int)(resources.GetObject("lstWorkParameters.HorizontalExtent")));
			this.lstWorkParameters.HorizontalScrollbar = ((bool)(resources.GetObject("lstWorkParameters.HorizontalScrollbar")));
			this.lstWorkParameters.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstWorkParameters.ImeMode")));
			this.lstWorkParameters.IntegralHeight = ((bool)(resources.GetObject("lstWorkParameters.IntegralHeight")));
			this.lstWorkParameters.ItemHeight = ((int)(resources.GetObject("lstWorkParameters.ItemHeight")));
			this.lstWorkParameters.Location = ((System.Drawing.Point)(resources.GetObject("lstWorkParameters.Location")));
			this.lstWorkParameters.Name = "lstWorkParameters";
			this.lstWorkParameters.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstWorkParameters.RightToLeft")));
			this.lstWorkParameters.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstWorkParameters.ScrollAlwaysVisible")));
			this.lstWorkParameters.Size = ((System.Drawing.Size)(resources.GetObject("lstWorkParameters.Size")));
			this.lstWorkParameters.TabIndex = ((int)(resources.GetObject("lstWorkParameters.TabIndex")));
			this.lstWorkParameters.Visible = ((bool)(resources.GetObject("lstWorkParameters.Visible")));
			// 
			// cGpcSpatialFilterPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.optSourcePrms);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.optSourceFile);
			this.Controls.Add(this.grpSourceFile);
			this.Controls.Add(this.lblOperation);
			this.Controls.Add(this.cmbOperationSpatial);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcSpatialFilterPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.grpSourceFile.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void BtSelectFile_Click(object sender, System.EventArgs e)
		{
			if(dlgOpenFile.ShowDialog() == DialogResult.OK)
			{
				this.txtNameFile.Text = dlgOpenFile.FileName;
			}
		}

		private void txtNameFile_TextChanged(object sender, System.EventArgs e)
		{
			// The where text and filter button are enabled only for a non-empty path to an
			// existing file of a source type that IGisRecordset accepts. The file name box and
			// browse button keep their own state.
			this.TxtSqlWhere.Enabled = this.BTFilter.Enabled =
				this.txtNameFile.Text.Length > 0 && System.IO.File.Exists(this.txtNameFile.Text) &&
				IGisRecordset.TypeOfSourceValid(this.txtNameFile.Text); ;
		}

		private void BTFilter_Click(object sender, System.EventArgs e)
		{
			// The file is opened before the dialog so the filter dialog can read its contents. If
			// opening fails, an error message is shown and no dialog appears.
			cGisFile srcFile = new cGisFile();
			try
			{
				srcFile.Open(this.txtNameFile.Text,true, false);
			}
			catch(Exception ex)
			{
				MessageBox.Show( String.Format(ResourceHelper.GetString("Application.ErrorParam2"), this.txtNameFile.Text) + 
					System.Environment.NewLine + "ERROR: " + ex.Message);
				return;
			}

			// The dialog gets -9999 and a null database info. The where text is replaced only when
			// the user confirms with OK.
			cGeoSQLFilterDlg dlgFilter = new cGeoSQLFilterDlg(
				ResourceHelper.GetString("FilterDialg.Caption"), srcFile, -9999, (cRelGeoDBInfo)null);
			if(dlgFilter.ShowDialog() == DialogResult.OK)
			{
				this.TxtSqlWhere.Text = dlgFilter.GetSQLWhere();
			}

			// The file is closed and disposed whether the dialog was confirmed or cancelled.
			srcFile.Close();
			srcFile.Dispose();
		}

		private void optSourceFile_Click(object sender, System.EventArgs e)
		{
			// The file controls are enabled and the list is disabled. The text-changed check then
			// runs again, so the where box and filter button are gated once more by whether the
			// file is valid.
			bool bFileSelected = optSourceFile.Checked;

			this.txtNameFile.Enabled = this.BtSelectFile.Enabled =
				this.TxtSqlWhere.Enabled = this.BTFilter.Enabled = bFileSelected;
			this.lstWorkParameters.Enabled = !bFileSelected;
			if(bFileSelected)
			{
				this.txtNameFile_TextChanged(sender, e);
			}
		}

		private void optSourcePrms_Click(object sender, System.EventArgs e)
		{
			// This mirrors optSourceFile_Click with the flag inverted. When the parameter radio is
			// checked, every file control is disabled and the list is enabled.
			bool bFileSelected = !optSourcePrms.Checked;

			//Enabled de fuente no seleccionada
			this.txtNameFile.Enabled = this.BtSelectFile.Enabled =
				this.TxtSqlWhere.Enabled = this.BTFilter.Enabled = bFileSelected;

			//Enabled de origenes de resultado
			this.lstWorkParameters.Enabled = !bFileSelected;
			if(bFileSelected)
			{
				this.txtNameFile_TextChanged(sender, e);
			}
		}
	}
}
