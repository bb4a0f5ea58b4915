/*
 * A property page for editing an AviScreenInfo's output file name, frame rate and source window.
 * The constructor fills the source list with localized entries and keeps the object being edited.
 * Initialize copies the object's values into the controls, IsDirty compares the controls against
 * the object, and UpdateData writes the controls back into it. Both IsDirty and UpdateData raise
 * frame rates below 20 to 20, so the two always agree.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.Utilities;
using LORVETEC.Graphics.GeomEngine.Utilities.AviFileIO;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	internal class cAviRecoderPage : IPropertyPage
	{
		#region Private Fields

		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.TextBox txtAviFileName;
		private System.Windows.Forms.Button cmdSelectAviFileName;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.TextBox txtAviFPS;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.ListBox lstSourceWNDs;
		private System.ComponentModel.IContainer components;

		#endregion Private Fields

		#region Protected Fields

		protected AviScreenInfo m_oRefObject;

		#endregion Protected Fields

		#region Public Constructors

		public cAviRecoderPage(AviScreenInfo oRefObject)
			: base()
		{
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			this.InitializeComponent();
			this.lstSourceWNDs.Items.Add(LORVETEC.Data.ResourceHelper.GetString("Application.AviSourceWindowAPP"));
			this.lstSourceWNDs.Items.Add(LORVETEC.Data.ResourceHelper.GetString("Application.AviSourceWindowESC"));
			// Index 0 is the first localized entry and stands for ExtractFromMainForm being true.
			// Initialize, IsDirty and UpdateData all rely on this ordering.
			this.lstSourceWNDs.SelectedIndex = 0;
			this.m_oRefObject = oRefObject;
		}

		#endregion Public Constructors

		#region Protected Methods

		/// <summary>
		/// Disposes the designer container, including the tooltip, before the base cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (this.components != null)
					this.components.Dispose();
			base.Dispose(disposing);
		}

		#endregion Protected Methods

		#region Private Methods

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cAviRecoderPage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdSelectAviFileName = new System.Windows.Forms.Button();
			this.txtAviFileName = new System.Windows.Forms.TextBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.txtAviFPS = new System.Windows.Forms.TextBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.lstSourceWNDs = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// cmdSelectAviFileName
			// 
			this.cmdSelectAviFileName.AccessibleDescription = resources.GetString("cmdSelectAviFileName.AccessibleDescription");
			this.cmdSelectAviFileName.AccessibleName = resources.GetString("cmdSelectAviFileName.AccessibleName");
			this.cmdSelectAviFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectAviFileName.Anchor")));
			this.cmdSelectAviFileName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectAviFileName.BackgroundImage")));
			this.cmdSelectAviFileName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectAviFileName.Dock")));
			this.cmdSelectAviFileName.Enabled = ((bool)(resources.GetObject("cmdSelectAviFileName.Enabled")));
			this.cmdSelectAviFileName.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectAviFileName.FlatStyle")));
			this.cmdSelectAviFileName.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectAviFileName.Font")));
			this.cmdSelectAviFileName.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectAviFileName.Image")));
			this.cmdSelectAviFileName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectAviFileName.ImageAlign")));
			this.cmdSelectAviFileName.ImageIndex = ((int)(resources.GetObject("cmdSelectAviFileName.ImageIndex")));
			this.cmdSelectAviFileName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectAviFileName.ImeMode")));
			this.cmdSelectAviFileName.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectAviFileName.Location")));
			this.cmdSelectAviFileName.Name = "cmdSelectAviFileName";
			this.cmdSelectAviFileName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectAviFileName.RightToLeft")));
			this.cmdSelectAviFileName.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectAviFileName.Size")));
			this.cmdSelectAviFileName.TabIndex = ((int)(resources.GetObject("cmdSelectAviFileName.TabIndex")));
			this.cmdSelectAviFileName.Text = resources.GetString("cmdSelectAviFileName.Text");
			this.cmdSelectAviFileName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectAviFileName.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectAviFileName, ((string)(resources.GetObject("cmdSelectAviFileName.ToolTip"))));
			this.cmdSelectAviFileName.Visible = ((bool)(resources.GetObject("cmdSelectAviFileName.Visible")));
			this.cmdSelectAviFileName.Click += new System.EventHandler(this.cmdSelectAviFileName_Click);
			// 
			// txtAviFileName
			// 
			this.txtAviFileName.AccessibleDescription = resources.GetString("txtAviFileName.AccessibleDescription");
			this.txtAviFileName.AccessibleName = resources.GetString("txtAviFileName.AccessibleName");
			this.txtAviFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtAviFileName.Anchor")));
			this.txtAviFileName.AutoSize = ((bool)(resources.GetObject("txtAviFileName.AutoSize")));
			this.txtAviFileName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtAviFileName.BackgroundImage")));
			this.txtAviFileName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtAviFileName.Dock")));
			this.txtAviFileName.Enabled = ((bool)(resources.GetObject("txtAviFileName.Enabled")));
			this.txtAviFileName.Font = ((System.Drawing.Font)(resources.GetObject("txtAviFileName.Font")));
			this.txtAviFileName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtAviFileName.ImeMode")));
			this.txtAviFileName.Location = ((System.Drawing.Point)(resources.GetObject("txtAviFileName.Location")));
			this.txtAviFileName.MaxLength = ((int)(resources.GetObject("txtAviFileName.MaxLength")));
			this.txtAviFileName.Multiline = ((bool)(resources.GetObject("txtAviFileName.Multiline")));
			this.txtAviFileName.Name = "txtAviFileName";
			this.txtAviFileName.PasswordChar = ((char)(resources.GetObject("txtAviFileName.PasswordChar")));
			this.txtAviFileName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtAviFileName.RightToLeft")));
			this.txtAviFileName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtAviFileName.ScrollBars")));
			this.txtAviFileName.Size = ((System.Drawing.Size)(resources.GetObject("txtAviFileName.Size")));
			this.txtAviFileName.TabIndex = ((int)(resources.GetObject("txtAviFileName.TabIndex")));
			this.txtAviFileName.Text = resources.GetString("txtAviFileName.Text");
			this.txtAviFileName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtAviFileName.TextAlign")));
			this.oToolTip.SetToolTip(this.txtAviFileName, ((string)(resources.GetObject("txtAviFileName.ToolTip"))));
			this.txtAviFileName.Visible = ((bool)(resources.GetObject("txtAviFileName.Visible")));
			this.txtAviFileName.WordWrap = ((bool)(resources.GetObject("txtAviFileName.WordWrap")));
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
			this.oToolTip.SetToolTip(this.lblCaption0, ((string)(resources.GetObject("lblCaption0.ToolTip"))));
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
			this.oToolTip.SetToolTip(this.lblCaption1, ((string)(resources.GetObject("lblCaption1.ToolTip"))));
			this.lblCaption1.Visible = ((bool)(resources.GetObject("lblCaption1.Visible")));
			// 
			// txtAviFPS
			// 
			this.txtAviFPS.AccessibleDescription = resources.GetString("txtAviFPS.AccessibleDescription");
			this.txtAviFPS.AccessibleName = resources.GetString("txtAviFPS.AccessibleName");
			this.txtAviFPS.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtAviFPS.Anchor")));
			this.txtAviFPS.AutoSize = ((bool)(resources.GetObject("txtAviFPS.AutoSize")));
			this.txtAviFPS.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtAviFPS.BackgroundImage")));
			this.txtAviFPS.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtAviFPS.Dock")));
			this.txtAviFPS.Enabled = ((bool)(resources.GetObject("txtAviFPS.Enabled")));
			this.txtAviFPS.Font = ((System.Drawing.Font)(resources.GetObject("txtAviFPS.Font")));
			this.txtAviFPS.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtAviFPS.ImeMode")));
			this.txtAviFPS.Location = ((System.Drawing.Point)(resources.GetObject("txtAviFPS.Location")));
			this.txtAviFPS.MaxLength = ((int)(resources.GetObject("txtAviFPS.MaxLength")));
			this.txtAviFPS.Multiline = ((bool)(resources.GetObject("txtAviFPS.Multiline")));
			this.txtAviFPS.Name = "txtAviFPS";
			this.txtAviFPS.PasswordChar = ((char)(resources.GetObject("txtAviFPS.PasswordChar")));
			this.txtAviFPS.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtAviFPS.RightToLeft")));
			this.txtAviFPS.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtAviFPS.ScrollBars")));
			this.txtAviFPS.Size = ((System.Drawing.Size)(resources.GetObject("txtAviFPS.Size")));
			this.txtAviFPS.TabIndex = ((int)(resources.GetObject("txtAviFPS.TabIndex")));
			this.txtAviFPS.Text = resources.GetString("txtAviFPS.Text");
			this.txtAviFPS.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtAviFPS.TextAlign")));
			this.oToolTip.SetToolTip(this.txtAviFPS, ((string)(resources.GetObject("txtAviFPS.ToolTip"))));
			this.txtAviFPS.Visible = ((bool)(resources.GetObject("txtAviFPS.Visible")));
			this.txtAviFPS.WordWrap = ((bool)(resources.GetObject("txtAviFPS.WordWrap")));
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
			this.oToolTip.SetToolTip(this.lblCaption2, ((string)(resources.GetObject("lblCaption2.ToolTip"))));
			this.lblCaption2.Visible = ((bool)(resources.GetObject("lblCaption2.Visible")));
			// 
			// lstSourceWNDs
			// 
			this.lstSourceWNDs.AccessibleDescription = resources.GetString("lstSourceWNDs.AccessibleDescription");
			this.lstSourceWNDs.AccessibleName = resources.GetString("lstSourceWNDs.AccessibleName");
			this.lstSourceWNDs.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstSourceWNDs.Anchor")));
			this.lstSourceWNDs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstSourceWNDs.BackgroundImage")));
			this.lstSourceWNDs.ColumnWidth = ((int)(resources.GetObject("lstSourceWNDs.ColumnWidth")));
			this.lstSourceWNDs.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstSourceWNDs.Dock")));
			this.lstSourceWNDs.Enabled = ((bool)(resources.GetObject("lstSourceWNDs.Enabled")));
			this.lstSourceWNDs.Font = ((System.Drawing.Font)(resources.GetObject("lstSourceWNDs.Font")));
			this.lstSourceWNDs.HorizontalExtent = ((int)(resources.GetObject("lstSourceWNDs.HorizontalExtent")));
			this.lstSourceWNDs.HorizontalScrollbar = ((bool)(resources.GetObject("lstSourceWNDs.HorizontalScrollbar")));
			this.lstSourceWNDs.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstSourceWNDs.ImeMode")));
			this.lstSourceWNDs.IntegralHeight = ((bool)(resources.GetObject("lstSourceWNDs.IntegralHeight")));
			this.lstSourceWNDs.ItemHeight = ((int)(resources.GetObject("lstSourceWNDs.ItemHeight")));
			this.lstSourceWNDs.Location = ((System.Drawing.Point)(resources.GetObject("lstSourceWNDs.Location")));
			this.lstSourceWNDs.Name = "lstSourceWNDs";
			this.lstSourceWNDs.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstSourceWNDs.RightToLeft")));
			this.lstSourceWNDs.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstSourceWNDs.ScrollAlwaysVisible")));
			this.lstSourceWNDs.Size = ((System.Drawing.Size)(resources.GetObject("lstSourceWNDs.Size")));
			this.lstSourceWNDs.TabIndex = ((int)(resources.GetObject("lstSourceWNDs.TabIndex")));
			this.oToolTip.SetToolTip(this.lstSourceWNDs, ((string)(resources.GetObject("lstSourceWNDs.ToolTip"))));
			this.lstSourceWNDs.Visible = ((bool)(resources.GetObject("lstSourceWNDs.Visible")));
			// 
			// cAviRecoderPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.lstSourceWNDs);
			this.Controls.Add(this.lblCaption2);
			this.Controls.Add(this.txtAviFPS);
			this.Controls.Add(this.lblCaption1);
			this.Controls.Add(this.lblCaption0);
			this.Controls.Add(this.cmdSelectAviFileName);
			this.Controls.Add(this.txtAviFileName);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cAviRecoderPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, ((string)(resources.GetObject("$this.ToolTip"))));
			this.ResumeLayout(false);
		}

		private void cmdSelectAviFileName_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog oDialog = new SaveFileDialog();
			oDialog.InitialDirectory = System.Environment.CurrentDirectory;
			oDialog.Title = LORVETEC.Data.ResourceHelper.GetString("Application.AviFilterTitle");
			oDialog.Filter = LORVETEC.Data.ResourceHelper.GetString("Application.AviFilterExtensions");
			oDialog.FilterIndex = 0;
			oDialog.RestoreDirectory = true;
			oDialog.OverwritePrompt = true;
			oDialog.CheckPathExists = true;
			oDialog.FileName = txtAviFileName.Text;
			oDialog.ShowDialog();

			// The dialog's result is not checked. Cancelling leaves FileName as it was prefilled
			// from the text box, so the text stays the same.
			if (oDialog.FileName != null && oDialog.FileName.Length > 0)
				txtAviFileName.Text = oDialog.FileName;

			txtAviFileName.Focus();
		}

		#endregion Private Methods

		#region Public Overridden Methods

		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.PromptAviRecoder");
		}

		public override bool IsDirty()
		{
			if (m_oRefObject == null)
				return false;
			// The file names are compared without regard to case. The frame rate is clamped
			// exactly as in UpdateData: with text "12" and a stored 20, the page is not dirty.
			return (string.Compare(m_oRefObject.SourceName, txtAviFileName.Text, true) != 0) ||
				(m_oRefObject.FrameRate != Math.Max(20, ClassHelper.ToInt32(txtAviFPS.Text))) ||
				((m_oRefObject.ExtractFromMainForm == true) != (lstSourceWNDs.SelectedIndex == 0));
		}

		public override void Initialize()
		{
			if (m_oRefObject == null)
				return;
			txtAviFileName.Text = m_oRefObject.SourceName;
			txtAviFPS.Text = m_oRefObject.FrameRate.ToString();
			lstSourceWNDs.SelectedIndex = m_oRefObject.ExtractFromMainForm == true ? 0 : 1;
		}

		public override void UpdateData()
		{
			if (m_oRefObject == null)
				return;
			m_oRefObject.SourceName = txtAviFileName.Text;
			// For example, "12" is stored as 20 and "30" stays 30.
			m_oRefObject.FrameRate = Math.Max(20, ClassHelper.ToInt32(txtAviFPS.Text));
			m_oRefObject.ExtractFromMainForm = (lstSourceWNDs.SelectedIndex == 0);
		}

		/// <summary>
		/// Nothing needs to be undone here, because the object changes only in UpdateData.
		/// </summary>
		public override void CancelData()
		{
			return;
		}

		public override bool HandleObject(object oRefObject)
		{
			// Uses reference equality, so the page handles only the exact instance it was built
			// with.
			return ((object)this.m_oRefObject == oRefObject);
		}

		#endregion Public Overridden Methods
	}
}
