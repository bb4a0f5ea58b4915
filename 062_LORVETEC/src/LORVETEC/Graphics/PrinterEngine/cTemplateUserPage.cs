/*
 * Edits the KeyName and KeyItem strings of one cItemUser. Initialize copies both values into the
 * two text boxes. IsDirty compares the boxes with the item, and UpdateData writes the boxes back
 * to the item. Layout, captions and tooltips come from this class's resource file through
 * InitializeComponent.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Page for entering the key name and key item of a user item
	/// </summary>
	internal class cTemplateUserPage : IPropertyPage
	{
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.TextBox txtKeyName;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.TextBox txtKeyItem;
		private System.ComponentModel.IContainer components;
		#region Members
	
		protected cItemUser	m_oRefObject;	// Selected item
		#endregion
		#region Constructor

		public cTemplateUserPage(cItemUser oRefObject)
		{
			m_oRefObject	= oRefObject;

			// Sets up ResourceHelper for this namespace so that GetTitle can read its title string
			// later.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");

			InitializeComponent();
			
		}

		#endregion

		#region IPropertyPage implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cTemplateUserPage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.txtKeyName = new System.Windows.Forms.TextBox();
			this.txtKeyItem = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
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
			// txtKeyName
			// 
			this.txtKeyName.AccessibleDescription = resources.GetString("txtKeyName.AccessibleDescription");
			this.txtKeyName.AccessibleName = resources.GetString("txtKeyName.AccessibleName");
			this.txtKeyName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtKeyName.Anchor")));
			this.txtKeyName.AutoSize = ((bool)(resources.GetObject("txtKeyName.AutoSize")));
			this.txtKeyName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtKeyName.BackgroundImage")));
			this.txtKeyName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtKeyName.Dock")));
			this.txtKeyName.Enabled = ((bool)(resources.GetObject("txtKeyName.Enabled")));
			this.txtKeyName.Font = ((System.Drawing.Font)(resources.GetObject("txtKeyName.Font")));
			this.txtKeyName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtKeyName.ImeMode")));
			this.txtKeyName.Location = ((System.Drawing.Point)(resources.GetObject("txtKeyName.Location")));
			this.txtKeyName.MaxLength = ((int)(resources.GetObject("txtKeyName.MaxLength")));
			this.txtKeyName.Multiline = ((bool)(resources.GetObject("txtKeyName.Multiline")));
			this.txtKeyName.Name = "txtKeyName";
			this.txtKeyName.PasswordChar = ((char)(resources.GetObject("txtKeyName.PasswordChar")));
			this.txtKeyName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtKeyName.RightToLeft")));
			this.txtKeyName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtKeyName.ScrollBars")));
			this.txtKeyName.Size = ((System.Drawing.Size)(resources.GetObject("txtKeyName.Size")));
			this.txtKeyName.TabIndex = ((int)(resources.GetObject("txtKeyName.TabIndex")));
			this.txtKeyName.Text = resources.GetString("txtKeyName.Text");
			this.txtKeyName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtKeyName.TextAlign")));
			this.oToolTip.SetToolTip(this.txtKeyName, resources.GetString("txtKeyName.ToolTip"));
			this.txtKeyName.Visible = ((bool)(resources.GetObject("txtKeyName.Visible")));
			this.txtKeyName.WordWrap = ((bool)(resources.GetObject("txtKeyName.WordWrap")));
			// 
			// txtKeyItem
			// 
			this.txtKeyItem.AccessibleDescription = resources.GetString("txtKeyItem.AccessibleDescription");
			this.txtKeyItem.AccessibleName = resources.GetString("txtKeyItem.AccessibleName");
			this.txtKeyItem.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtKeyItem.Anchor")));
			this.txtKeyItem.AutoSize = ((bool)(resources.GetObject("txtKeyItem.AutoSize")));
			this.txtKeyItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtKeyItem.BackgroundImage")));
			this.txtKeyItem.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtKeyItem.Dock")));
			this.txtKeyItem.Enabled = ((bool)(resources.GetObject("txtKeyItem.Enabled")));
			this.txtKeyItem.Font = ((System.Drawing.Font)(resources.GetObject("txtKeyItem.Font")));
			this.txtKeyItem.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtKeyItem.ImeMode")));
			this.txtKeyItem.Location = ((System.Drawing.Point)(resources.GetObject("txtKeyItem.Location")));
			this.txtKeyItem.MaxLength = ((int)(resources.GetObject("txtKeyItem.MaxLength")));
			this.txtKeyItem.Multiline = ((bool)(resources.GetObject("txtKeyItem.Multiline")));
			this.txtKeyItem.Name = "txtKeyItem";
			this.txtKeyItem.PasswordChar = ((char)(resources.GetObject("txtKeyItem.PasswordChar")));
			this.txtKeyItem.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtKeyItem.RightToLeft")));
			this.txtKeyItem.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtKeyItem.ScrollBars")));
			this.txtKeyItem.Size = ((System.Drawing.Size)(resources.GetObject("txtKeyItem.Size")));
			this.txtKeyItem.TabIndex = ((int)(resources.GetObject("txtKeyItem.TabIndex")));
			this.txtKeyItem.Text = resources.GetString("txtKeyItem.Text");
			this.txtKeyItem.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtKeyItem.TextAlign")));
			this.oToolTip.SetToolTip(this.txtKeyItem, resources.GetString("txtKeyItem.ToolTip"));
			this.txtKeyItem.Visible = ((bool)(resources.GetObject("txtKeyItem.Visible")));
			this.txtKeyItem.WordWrap = ((bool)(resources.GetObject("txtKeyItem.WordWrap")));
			// 
			// cTemplateUserPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.txtKeyItem);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.txtKeyName);
			this.Controls.Add(this.lblCaption0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cTemplateUserPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}
		#endregion

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptSymbology");
		}

		public override bool IsDirty()
		{
			// With no item the page is never dirty. Otherwise the page is dirty if either box
			// differs from the item, for example KeyName "A" against a typed "B".
			return m_oRefObject != null && (
				m_oRefObject.KeyName != txtKeyName.Text ||
				m_oRefObject.KeyItem != txtKeyItem.Text);
		}

		public override void Initialize()
		{
			// With no item the boxes keep the text they got from the resource file.
			if (m_oRefObject == null)
				return;

			// Transfer data from object to page
			txtKeyName.Text	= m_oRefObject.KeyName;
			txtKeyItem.Text = m_oRefObject.KeyItem;
		}	
		
		public override void UpdateData()
		{
			if (m_oRefObject == null)
				return;

			// Transfer data from page to object
			m_oRefObject.KeyName	= txtKeyName.Text;
			m_oRefObject.KeyItem	= txtKeyItem.Text;
		}


		/// <summary>
		/// Edits reach the item only through UpdateData, so there is nothing to undo.
		/// </summary>
		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// The comparison is by reference, so only the exact instance passed to the constructor
			// matches.
			return (m_oRefObject == oRefObject); 
		}
		#endregion
	}
}
