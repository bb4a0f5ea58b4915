/*
 * Shows a map feature's id, description, source name and enabled state on a property page, and
 * writes edits back to the feature. Initialize copies the feature's values into the controls,
 * IsDirty compares the controls with the feature, and UpdateData writes the description and
 * enabled state back. The visibility of the enabled check box, fixed in the constructor, decides
 * whether the enabled state takes part in those comparisons and updates. Layout and texts come
 * from the page's resource manager.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Property page showing the general data of a map feature.
	/// </summary>
    internal class cMapFeaturePage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		#region Controls

		/// <summary>
		/// Released in Dispose only when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtFtDescription;
        private System.Windows.Forms.Label lblFtSourceName;
        private System.Windows.Forms.TextBox txtFtSourceName;
        private System.Windows.Forms.Label lblFtDescription;
        /// <summary>
        /// Read-only and left out of the tab order, because Initialize fills it from the feature's
        /// Id and nothing writes it back.
        /// </summary>
        private System.Windows.Forms.TextBox txtFtCode;
        private System.Windows.Forms.Label lblFtCode;
        /// <summary>
        /// Its Visible flag also decides whether IsDirty and UpdateData look at the enabled state.
        /// </summary>
        private System.Windows.Forms.CheckBox chkEnabled;

		#endregion 

		#region Attributes
		/// <summary>
		/// The reference object, it is used to update the data beetween the panel and the object
		/// </summary>
        protected cMapFeature m_oRefObject;
		#endregion

		#region Methods
		/// <summary>
		/// Initialize the Window Form
		/// </summary>
		/// <param name="oRefObject">reference object</param>
		/// <param name="bCanHasManyFeatureViews">indicate if the feature can has clones</param>
        public cMapFeaturePage(cMapFeature oRefObject, bool bCanHasManyFeatureViews)
		{
            // Prepares ResourceHelper for this namespace, which GetTitle later reads its caption
            // through.
            ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_oRefObject = oRefObject;
			// Set after InitializeComponent so it overrides the Visible value loaded from
			// resources; passing true hides the box.
			this.chkEnabled.Visible = !bCanHasManyFeatureViews;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not during finalization.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapFeaturePage));
			this.lblFtDescription = new System.Windows.Forms.Label();
			this.txtFtDescription = new System.Windows.Forms.TextBox();
			this.txtFtCode = new System.Windows.Forms.TextBox();
			this.lblFtCode = new System.Windows.Forms.Label();
			this.txtFtSourceName = new System.Windows.Forms.TextBox();
			this.lblFtSourceName = new System.Windows.Forms.Label();
			this.chkEnabled = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblFtDescription
			// 
			this.lblFtDescription.AccessibleDescription = resources.GetString("lblFtDescription.AccessibleDescription");
			this.lblFtDescription.AccessibleName = resources.GetString("lblFtDescription.AccessibleName");
			this.lblFtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblFtDescription.Anchor")));
			this.lblFtDescription.AutoSize = ((bool)(resources.GetObject("lblFtDescription.AutoSize")));
			this.lblFtDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblFtDescription.Dock")));
			this.lblFtDescription.Enabled = ((bool)(resources.GetObject("lblFtDescription.Enabled")));
			this.lblFtDescription.Font = ((System.Drawing.Font)(resources.GetObject("lblFtDescription.Font")));
			this.lblFtDescription.Image = ((System.Drawing.Image)(resources.GetObject("lblFtDescription.Image")));
			this.lblFtDescription.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFtDescription.ImageAlign")));
            this.lblFtDescription.ImageIndex = ((int)(resources.GetObject("lblFtDescription.ImageIndex")));
			this.lblFtDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblFtDescription.ImeMode")));
			this.lblFtDescription.Location = ((System.Drawing.Point)(resources.GetObject("lblFtDescription.Location")));
			this.lblFtDescription.Name = "lblFtDescription";
			this.lblFtDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblFtDescription.RightToLeft")));
			this.lblFtDescription.Size = ((System.Drawing.Size)(resources.GetObject("lblFtDescription.Size")));
			this.lblFtDescription.TabIndex = ((int)(resources.GetObject("lblFtDescription.TabIndex")));
			this.lblFtDescription.Text = resources.GetString("lblFtDescription.Text");
			this.lblFtDescription.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFtDescription.TextAlign")));
			this.lblFtDescription.Visible = ((bool)(resources.GetObject("lblFtDescription.Visible")));
			// 
			// txtFtDescription
			// 
			this.txtFtDescription.AccessibleDescription = resources.GetString("txtFtDescription.AccessibleDescription");
			this.txtFtDescription.AccessibleName = resources.GetString("txtFtDescription.AccessibleName");
			this.txtFtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFtDescription.Anchor")));
			this.txtFtDescription.AutoSize = ((bool)(resources.GetObject("txtFtDescription.AutoSize")));
			this.txtFtDescription.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFtDescription.BackgroundImage")));
			this.txtFtDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFtDescription.Dock")));
			this.txtFtDescription.Enabled = ((bool)(resources.GetObject("txtFtDescription.Enabled")));
			this.txtFtDescription.Font = ((System.Drawing.Font)(resources.GetObject("txtFtDescription.Font")));
			this.txtFtDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFtDescription.ImeMode")));
			this.txtFtDescription.Location = ((System.Drawing.Point)(resources.GetObject("txtFtDescription.Location")));
			this.txtFtDescription.MaxLength = ((int)(resources.GetObject("txtFtDescription.MaxLength")));
			this.txtFtDescription.Multiline = ((bool)(resources.GetObject("txtFtDescription.Multiline")));
			this.txtFtDescription.Name = "txtFtDescription";
			this.txtFtDescription.PasswordChar = ((char)(resources.GetObject("txtFtDescription.PasswordChar")));
			this.txtFtDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFtDescription.RightToLeft")));
			this.txtFtDescription.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFtDescription.ScrollBars")));
			this.txtFtDescription.Size = ((System.Drawing.Size)(resources.GetObject("txtFtDescription.Size")));
			this.txtFtDescription.TabIndex = ((int)(resources.GetObject("txtFtDescription.TabIndex")));
			this.txtFtDescription.Text = resources.GetString("txtFtDescription.Text");
			this.txtFtDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFtDescription.TextAlign")));
			this.txtFtDescription.Visible = ((bool)(resources.GetObject("txtFtDescription.Visible")));
			this.txtFtDescription.WordWrap = ((bool)(resources.GetObject("txtFtDescription.WordWrap")));
			// 
			// txtFtCode
			// 
			this.txtFtCode.AccessibleDescription = resources.GetString("txtFtCode.AccessibleDescription");
			this.txtFtCode.AccessibleName = resources.GetString("txtFtCode.AccessibleName");
			this.txtFtCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFtCode.Anchor")));
			this.txtFtCode.AutoSize = ((bool)(resources.GetObject("txtFtCode.AutoSize")));
			this.txtFtCode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFtCode.BackgroundImage")));
			this.txtFtCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFtCode.Dock")));
			this.txtFtCode.Enabled = ((bool)(resources.GetObject("txtFtCode.Enabled")));
			this.txtFtCode.Font = ((System.Drawing.Font)(resources.GetObject("txtFtCode.Font")));
			this.txtFtCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFtCode.ImeMode")));
			this.txtFtCode.Location = ((System.Drawing.Point)(resources.GetObject("txtFtCode.Location")));
			this.txtFtCode.MaxLength = ((int)(resources.GetObject("txtFtCode.MaxLength")));
			this.txtFtCode.Multiline = ((bool)(resources.GetObject("txtFtCode.Multiline")));
			this.txtFtCode.Name = "txtFtCode";
			this.txtFtCode.PasswordChar = ((char)(resources.GetObject("txtFtCode.PasswordChar")));
			this.txtFtCode.ReadOnly = true;
			this.txtFtCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFtCode.RightToLeft")));
			this.txtFtCode.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFtCode.ScrollBars")));
			this.txtFtCode.Size = ((System.Drawing.Size)(resources.GetObject("txtFtCode.Size")));
			this.txtFtCode.TabIndex = ((int)(resources.GetObject("txtFtCode.TabIndex")));
			this.txtFtCode.TabStop = false;
			this.txtFtCode.Text = resources.GetString("txtFtCode.Text");
			this.txtFtCode.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFtCode.TextAlign")));
			this.txtFtCode.Visible = ((bool)(resources.GetObject("txtFtCode.Visible")));
			this.txtFtCode.WordWrap = ((bool)(resources.GetObject("txtFtCode.WordWrap")));
			// 
			// lblFtCode
			// 
			this.lblFtCode.AccessibleDescription = resources.GetString("lblFtCode.AccessibleDescription");
			this.lblFtCode.AccessibleName = resources.GetString("lblFtCode.AccessibleName");
			this.lblFtCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblFtCode.Anchor")));
			this.lblFtCode.AutoSize = ((bool)(resources.GetObject("lblFtCode.AutoSize")));
			this.lblFtCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblFtCode.Dock")));
			this.lblFtCode.Enabled = ((bool)(resources.GetObject("lblFtCode.Enabled")));
			this.lblFtCode.Font = ((System.Drawing.Font)(resources.GetObject("lblFtCode.Font")));
			this.lblFtCode.Image = ((System.Drawing.Image)(resources.GetObject("lblFtCode.Image")));
			this.lblFtCode.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFtCode.ImageAlign")));
            this.lblFtCode.ImageIndex = ((int)(resources.GetObject("lblFtCode.ImageIndex")));
			this.lblFtCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblFtCode.ImeMode")));
			this.lblFtCode.Location = ((System.Drawing.Point)(resources.GetObject("lblFtCode.Location")));
			this.lblFtCode.Name = "lblFtCode";
			this.lblFtCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblFtCode.RightToLeft")));
			this.lblFtCode.Size = ((System.Drawing.Size)(resources.GetObject("lblFtCode.Size")));
			this.lblFtCode.TabIndex = ((int)(resources.GetObject("lblFtCode.TabIndex")));
			this.lblFtCode.Text = resources.GetString("lblFtCode.Text");
			this.lblFtCode.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFtCode.TextAlign")));
			this.lblFtCode.Visible = ((bool)(resources.GetObject("lblFtCode.Visible")));
			// 
			// txtFtSourceName
			// 
			this.txtFtSourceName.AccessibleDescription = resources.GetString("txtFtSourceName.AccessibleDescription");
			this.txtFtSourceName.AccessibleName = resources.GetString("txtFtSourceName.AccessibleName");
			this.txtFtSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtFtSourceName.Anchor")));
			this.txtFtSourceName.AutoSize = ((bool)(resources.GetObject("txtFtSourceName.AutoSize")));
			this.txtFtSourceName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtFtSourceName.BackgroundImage")));
			this.txtFtSourceName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtFtSourceName.Dock")));
			this.txtFtSourceName.Enabled = ((bool)(resources.GetObject("txtFtSourceName.Enabled")));
			this.txtFtSourceName.Font = ((System.Drawing.Font)(resources.GetObject("txtFtSourceName.Font")));
			this.txtFtSourceName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtFtSourceName.ImeMode")));
			this.txtFtSourceName.Location = ((System.Drawing.Point)(resources.GetObject("txtFtSourceName.Location")));
			this.txtFtSourceName.MaxLength = ((int)(resources.GetObject("txtFtSourceName.MaxLength")));
			this.txtFtSourceName.Multiline = ((bool)(resources.GetObject("txtFtSourceName.Multiline")));
			this.txtFtSourceName.Name = "txtFtSourceName";
			this.txtFtSourceName.PasswordChar = ((char)(resources.GetObject("txtFtSourceName.PasswordChar")));
			this.txtFtSourceName.ReadOnly = true;
			this.txtFtSourceName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtFtSourceName.RightToLeft")));
			this.txtFtSourceName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFtSourceName.ScrollBars")));
			this.txtFtSourceName.Size = ((System.Drawing.Size)(resources.GetObject("txtFtSourceName.Size")));
			this.txtFtSourceName.TabIndex = ((int)(resources.GetObject("txtFtSourceName.TabIndex")));
			this.txtFtSourceName.TabStop = false;
			this.txtFtSourceName.Text = resources.GetString("txtFtSourceName.Text");
			this.txtFtSourceName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFtSourceName.TextAlign")));
			this.txtFtSourceName.Visible = ((bool)(resources.GetObject("txtFtSourceName.Visible")));
			this.txtFtSourceName.WordWrap = ((bool)(resources.GetObject("txtFtSourceName.WordWrap")));
			// 
			// lblFtSourceName
			// 
			this.lblFtSourceName.AccessibleDescription = resources.GetString("lblFtSourceName.AccessibleDescription");
			this.lblFtSourceName.AccessibleName = resources.GetString("lblFtSourceName.AccessibleName");
			this.lblFtSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblFtSourceName.Anchor")));
			this.lblFtSourceName.AutoSize = ((bool)(resources.GetObject("lblFtSourceName.AutoSize")));
			this.lblFtSourceName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblFtSourceName.Dock")));
			this.lblFtSourceName.Enabled = ((bool)(resources.GetObject("lblFtSourceName.Enabled")));
			this.lblFtSourceName.Font = ((System.Drawing.Font)(resources.GetObject("lblFtSourceName.Font")));
			this.lblFtSourceName.Image = ((System.Drawing.Image)(resources.GetObject("lblFtSourceName.Image")));
			this.lblFtSourceName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFtSourceName.ImageAlign")));
            this.lblFtSourceName.ImageIndex = ((int)(resources.GetObject("lblFtSourceName.ImageIndex")));
			this.lblFtSourceName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblFtSourceName.ImeMode")));
			this.lblFtSourceName.Location = ((System.Drawing.Point)(resources.GetObject("lblFtSourceName.Location")));
			this.lblFtSourceName.Name = "lblFtSourceName";
			this.lblFtSourceName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblFtSourceName.RightToLeft")));
			this.lblFtSourceName.Size = ((System.Drawing.Size)(resources.GetObject("lblFtSourceName.Size")));
			this.lblFtSourceName.TabIndex = ((int)(resources.GetObject("lblFtSourceName.TabIndex")));
			this.lblFtSourceName.Text = resources.GetString("lblFtSourceName.Text");
			this.lblFtSourceName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblFtSourceName.TextAlign")));
			this.lblFtSourceName.Visible = ((bool)(resources.GetObject("lblFtSourceName.Visible")));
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
			this.chkEnabled.Visible = ((bool)(resources.GetObject("chkEnabled.Visible")));
			// 
			// cMapFeaturePage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkEnabled);
			this.Controls.Add(this.txtFtSourceName);
			this.Controls.Add(this.lblFtSourceName);
			this.Controls.Add(this.txtFtCode);
			this.Controls.Add(this.lblFtCode);
			this.Controls.Add(this.txtFtDescription);
			this.Controls.Add(this.lblFtDescription);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cMapFeaturePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region IMapPropertyControl implementation
		/// <summary>
		/// Return the caption of the panel to be drawn in the right panel
		/// </summary>
		/// <returns></returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptGeneral");
		}
		/// <summary>
		/// Indicates if the values in the page differ from the reference object.
		/// </summary>
		/// <returns></returns>
		public override bool IsDirty()
		{
			// With the box visible, an unchanged description but a toggled check still counts as
			// dirty; with it hidden, only the description is compared.
			if(this.chkEnabled.Visible)
				return string.Compare(m_oRefObject.Description,this.txtFtDescription.Text)!= 0
					|| m_oRefObject.GetEnabled() != this.chkEnabled.Checked;
			else
				return string.Compare(m_oRefObject.Description,this.txtFtDescription.Text)!= 0;
		}

		/// <summary>
		/// Load the data of the reference Object in the fields
		/// </summary>
		public override void Initialize()
		{
			// Verify the existence of the reference object
			if(m_oRefObject == null)
				return;
			// Skipped when no feature was given, so the controls keep their resource texts.
			this.chkEnabled.Checked = m_oRefObject.GetEnabled();
			// Passes the values from the reference entity to the compose controls
			txtFtCode.Text = m_oRefObject.Id.ToString();
			this.txtFtDescription.Text = m_oRefObject.Description;
			this.txtFtSourceName.Text = m_oRefObject.SourceName;
		}

		/// <summary>
		/// Updates the reference entity with the values of the fields
		/// </summary>
		public override void UpdateData()
		{
			// Verify the existence of the reference object
			if(m_oRefObject == null )
				return;

			// Update  the reference object with the value of the compose controls
			if(this.txtFtDescription.Text.Length > 0)
				m_oRefObject.Description = this.txtFtDescription.Text;
			// Compared first so SetEnabled is called only when the check differs from the
			// feature's current state.
			if(this.chkEnabled.Visible && this.chkEnabled.Checked != m_oRefObject.GetEnabled())
				m_oRefObject.SetEnabled(this.chkEnabled.Checked);					
		}
		#endregion

		#region ISchemaView implementation

		/// <summary>
		/// Undo or Cancel changes
		/// </summary>
		public override void CancelData()
		{
		}
		#endregion

		#region IPanelView implementation
		/// <summary>
		/// Verify if received object is equal to the local reference object
		/// </summary>
		/// <param name="oRefObject">object to compare with the reference object</param>
		public override bool HandleObject(System.Object oRefObject)
		{
			// Compares references, so an equal but separate feature object gives false.
			return ((System.Object)m_oRefObject == oRefObject);
		}
		#endregion	
	}
}
