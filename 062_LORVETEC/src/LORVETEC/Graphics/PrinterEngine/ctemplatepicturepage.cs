/*
 * A property page that edits a picture item's image file path, stretch flag and editable flag, and
 * shows a preview of the image. The constructor stores the item. Initialize copies the item's
 * values into the controls. IsDirty compares the controls with the item, and UpdateData writes
 * them back. Whenever the path text changes, the preview reloads from that path, either as given
 * or relative to the template file's folder.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.PrinterEngine
{
	internal class cTemplatePicturePage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.TextBox txtImageFile;
		private System.Windows.Forms.Button cmdSelectImageFile;
		private System.Windows.Forms.CheckBox chkStretchImage;
		private System.Windows.Forms.GroupBox frmFrame;
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.CheckBox chkEditable;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The item being edited; Initialize and UpdateData do nothing while it is null.
		/// </summary>
		protected cItemPicture m_oRefObject;

		public cTemplatePicturePage(cItemPicture oRefObject)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");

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
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cTemplatePicturePage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtImageFile = new System.Windows.Forms.TextBox();
			this.cmdSelectImageFile = new System.Windows.Forms.Button();
			this.chkEditable = new System.Windows.Forms.CheckBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.chkStretchImage = new System.Windows.Forms.CheckBox();
			this.frmFrame = new System.Windows.Forms.GroupBox();
			this.pctPictureBox = new System.Windows.Forms.PictureBox();
			this.frmFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtImageFile
			// 
			this.txtImageFile.AccessibleDescription = resources.GetString("txtImageFile.AccessibleDescription");
			this.txtImageFile.AccessibleName = resources.GetString("txtImageFile.AccessibleName");
			this.txtImageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtImageFile.Anchor")));
			this.txtImageFile.AutoSize = ((bool)(resources.GetObject("txtImageFile.AutoSize")));
			this.txtImageFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtImageFile.BackgroundImage")));
			this.txtImageFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtImageFile.Dock")));
			this.txtImageFile.Enabled = ((bool)(resources.GetObject("txtImageFile.Enabled")));
			this.txtImageFile.Font = ((System.Drawing.Font)(resources.GetObject("txtImageFile.Font")));
			this.txtImageFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtImageFile.ImeMode")));
			this.txtImageFile.Location = ((System.Drawing.Point)(resources.GetObject("txtImageFile.Location")));
			this.txtImageFile.MaxLength = ((int)(resources.GetObject("txtImageFile.MaxLength")));
			this.txtImageFile.Multiline = ((bool)(resources.GetObject("txtImageFile.Multiline")));
			this.txtImageFile.Name = "txtImageFile";
			this.txtImageFile.PasswordChar = ((char)(resources.GetObject("txtImageFile.PasswordChar")));
			this.txtImageFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtImageFile.RightToLeft")));
			this.txtImageFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtImageFile.ScrollBars")));
			this.txtImageFile.Size = ((System.Drawing.Size)(resources.GetObject("txtImageFile.Size")));
			this.txtImageFile.TabIndex = ((int)(resources.GetObject("txtImageFile.TabIndex")));
			this.txtImageFile.Text = resources.GetString("txtImageFile.Text");
			this.txtImageFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtImageFile.TextAlign")));
			this.oToolTip.SetToolTip(this.txtImageFile, resources.GetString("txtImageFile.ToolTip"));
			this.txtImageFile.Visible = ((bool)(resources.GetObject("txtImageFile.Visible")));
			this.txtImageFile.WordWrap = ((bool)(resources.GetObject("txtImageFile.WordWrap")));
			this.txtImageFile.TextChanged += new System.EventHandler(this.txtImageFile_TextChanged);
			// 
			// cmdSelectImageFile
			// 
			this.cmdSelectImageFile.AccessibleDescription = resources.GetString("cmdSelectImageFile.AccessibleDescription");
			this.cmdSelectImageFile.AccessibleName = resources.GetString("cmdSelectImageFile.AccessibleName");
			this.cmdSelectImageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectImageFile.Anchor")));
			this.cmdSelectImageFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectImageFile.BackgroundImage")));
			this.cmdSelectImageFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectImageFile.Dock")));
			this.cmdSelectImageFile.Enabled = ((bool)(resources.GetObject("cmdSelectImageFile.Enabled")));
			this.cmdSelectImageFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectImageFile.FlatStyle")));
			this.cmdSelectImageFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectImageFile.Font")));
			this.cmdSelectImageFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectImageFile.Image")));
			this.cmdSelectImageFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectImageFile.ImageAlign")));
			this.cmdSelectImageFile.ImageIndex = ((int)(resources.GetObject("cmdSelectImageFile.ImageIndex")));
			this.cmdSelectImageFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectImageFile.ImeMode")));
			this.cmdSelectImageFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectImageFile.Location")));
			this.cmdSelectImageFile.Name = "cmdSelectImageFile";
			this.cmdSelectImageFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectImageFile.RightToLeft")));
			this.cmdSelectImageFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectImageFile.Size")));
			this.cmdSelectImageFile.TabIndex = ((int)(resources.GetObject("cmdSelectImageFile.TabIndex")));
			this.cmdSelectImageFile.Text = resources.GetString("cmdSelectImageFile.Text");
			this.cmdSelectImageFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectImageFile.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectImageFile, resources.GetString("cmdSelectImageFile.ToolTip"));
			this.cmdSelectImageFile.Visible = ((bool)(resources.GetObject("cmdSelectImageFile.Visible")));
			this.cmdSelectImageFile.Click += new System.EventHandler(this.cmdSelectImageFile_Click);
			// 
			// chkEditable
			// 
			this.chkEditable.AccessibleDescription = resources.GetString("chkEditable.AccessibleDescription");
			this.chkEditable.AccessibleName = resources.GetString("chkEditable.AccessibleName");
			this.chkEditable.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkEditable.Anchor")));
			this.chkEditable.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkEditable.Appearance")));
			this.chkEditable.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkEditable.BackgroundImage")));
			this.chkEditable.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEditable.CheckAlign")));
			this.chkEditable.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkEditable.Dock")));
			this.chkEditable.Enabled = ((bool)(resources.GetObject("chkEditable.Enabled")));
			this.chkEditable.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkEditable.FlatStyle")));
			this.chkEditable.Font = ((System.Drawing.Font)(resources.GetObject("chkEditable.Font")));
			this.chkEditable.Image = ((System.Drawing.Image)(resources.GetObject("chkEditable.Image")));
			this.chkEditable.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEditable.ImageAlign")));
			this.chkEditable.ImageIndex = ((int)(resources.GetObject("chkEditable.ImageIndex")));
			this.chkEditable.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkEditable.ImeMode")));
			this.chkEditable.Location = ((System.Drawing.Point)(resources.GetObject("chkEditable.Location")));
			this.chkEditable.Name = "chkEditable";
			this.chkEditable.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkEditable.RightToLeft")));
			this.chkEditable.Size = ((System.Drawing.Size)(resources.GetObject("chkEditable.Size")));
			this.chkEditable.TabIndex = ((int)(resources.GetObject("chkEditable.TabIndex")));
			this.chkEditable.Text = resources.GetString("chkEditable.Text");
			this.chkEditable.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkEditable.TextAlign")));
			this.oToolTip.SetToolTip(this.chkEditable, resources.GetString("chkEditable.ToolTip"));
			this.chkEditable.Visible = ((bool)(resources.GetObject("chkEditable.Visible")));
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
			// chkStretchImage
			// 
			this.chkStretchImage.AccessibleDescription = resources.GetString("chkStretchImage.AccessibleDescription");
			this.chkStretchImage.AccessibleName = resources.GetString("chkStretchImage.AccessibleName");
			this.chkStretchImage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkStretchImage.Anchor")));
			this.chkStretchImage.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkStretchImage.Appearance")));
			this.chkStretchImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkStretchImage.BackgroundImage")));
			this.chkStretchImage.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkStretchImage.CheckAlign")));
			this.chkStretchImage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkStretchImage.Dock")));
			this.chkStretchImage.Enabled = ((bool)(resources.GetObject("chkStretchImage.Enabled")));
			this.chkStretchImage.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkStretchImage.FlatStyle")));
			this.chkStretchImage.Font = ((System.Drawing.Font)(resources.GetObject("chkStretchImage.Font")));
			this.chkStretchImage.Image = ((System.Drawing.Image)(resources.GetObject("chkStretchImage.Image")));
			this.chkStretchImage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkStretchImage.ImageAlign")));
			this.chkStretchImage.ImageIndex = ((int)(resources.GetObject("chkStretchImage.ImageIndex")));
			this.chkStretchImage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkStretchImage.ImeMode")));
			this.chkStretchImage.Location = ((System.Drawing.Point)(resources.GetObject("chkStretchImage.Location")));
			this.chkStretchImage.Name = "chkStretchImage";
			this.chkStretchImage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkStretchImage.RightToLeft")));
			this.chkStretchImage.Size = ((System.Drawing.Size)(resources.GetObject("chkStretchImage.Size")));
			this.chkStretchImage.TabIndex = ((int)(resources.GetObject("chkStretchImage.TabIndex")));
			this.chkStretchImage.Text = resources.GetString("chkStretchImage.Text");
			this.chkStretchImage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkStretchImage.TextAlign")));
			this.oToolTip.SetToolTip(this.chkStretchImage, resources.GetString("chkStretchImage.ToolTip"));
			this.chkStretchImage.Visible = ((bool)(resources.GetObject("chkStretchImage.Visible")));
			// 
			// frmFrame
			// 
			this.frmFrame.AccessibleDescription = resources.GetString("frmFrame.AccessibleDescription");
			this.frmFrame.AccessibleName = resources.GetString("frmFrame.AccessibleName");
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame.Anchor")));
			this.frmFrame.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame.BackgroundImage")));
			this.frmFrame.Controls.Add(this.pctPictureBox);
			this.frmFrame.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame.Dock")));
			this.frmFrame.Enabled = ((bool)(resources.GetObject("frmFrame.Enabled")));
			this.frmFrame.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame.Font")));
			this.frmFrame.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame.ImeMode")));
			this.frmFrame.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame.Location")));
			this.frmFrame.Name = "frmFrame";
			this.frmFrame.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame.RightToLeft")));
			this.frmFrame.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame.Size")));
			this.frmFrame.TabIndex = ((int)(resources.GetObject("frmFrame.TabIndex")));
			this.frmFrame.TabStop = false;
			this.frmFrame.Text = resources.GetString("frmFrame.Text");
			this.oToolTip.SetToolTip(this.frmFrame, resources.GetString("frmFrame.ToolTip"));
			this.frmFrame.Visible = ((bool)(resources.GetObject("frmFrame.Visible")));
			// 
			// pctPictureBox
			// 
			this.pctPictureBox.AccessibleDescription = resources.GetString("pctPictureBox.AccessibleDescription");
			this.pctPictureBox.AccessibleName = resources.GetString("pctPictureBox.AccessibleName");
			this.pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctPictureBox.Anchor")));
			this.pctPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.BackgroundImage")));
			this.pctPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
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
			this.oToolTip.SetToolTip(this.pctPictureBox, resources.GetString("pctPictureBox.ToolTip"));
			this.pctPictureBox.Visible = ((bool)(resources.GetObject("pctPictureBox.Visible")));
			// 
			// cTemplatePicturePage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkEditable);
			this.Controls.Add(this.frmFrame);
			this.Controls.Add(this.chkStretchImage);
			this.Controls.Add(this.cmdSelectImageFile);
			this.Controls.Add(this.txtImageFile);
			this.Controls.Add(this.lblCaption0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cTemplatePicturePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.frmFrame.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cmdSelectImageFile_Click(object sender, System.EventArgs e)
		{
			txtImageFile.Focus();

			OpenFileDialog oOpenFileDialog = new OpenFileDialog();
			oOpenFileDialog.InitialDirectory = System.Environment.CurrentDirectory;
			oOpenFileDialog.Title = ResourceHelper.GetString("ImageFile.FilterTitle");
			oOpenFileDialog.Filter = ResourceHelper.GetString("ImageFile.FilterExtensions");
			oOpenFileDialog.FilterIndex = 1;
			oOpenFileDialog.RestoreDirectory = true;
			oOpenFileDialog.ShowReadOnly = true;
			oOpenFileDialog.ReadOnlyChecked = true;
			// Pre-fills the dialog with the current path, so it opens on the existing choice.
			oOpenFileDialog.FileName = txtImageFile.Text;

			if (oOpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				// If the chosen file does not exist, a message is shown and the text box keeps its
				// old path.
				if (System.IO.File.Exists(oOpenFileDialog.FileName))
				{
					txtImageFile.Text = oOpenFileDialog.FileName;
				}
				else
				{
					MessageBox.Show(ResourceHelper.GetString("ImageFile.PromptInvalidFile"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		private void txtImageFile_TextChanged(object sender, System.EventArgs e)
		{
			String sImageFile = string.Empty;

			cTemplateDesignerCtrl oContext = m_oRefObject.m_oContext;
			// A path that exists as typed is used directly; otherwise the text is treated as
			// relative to the template file.
			if (System.IO.File.Exists(txtImageFile.Text))
			{
				sImageFile = txtImageFile.Text;
			}
			else if(oContext != null && oContext.m_oTemplateItems != null)
			{
				String sTemplateFile = oContext.m_oTemplateItems.m_oDocument.m_sTemplateFile;
				if (sTemplateFile != null && System.IO.File.Exists(sTemplateFile))
				{
					// For example, template "C:\t\a.xml" and text "img.png" give "C:\t\img.png".
					sImageFile = System.IO.Path.GetDirectoryName(sTemplateFile) + "\\" + txtImageFile.Text;
				}
			}

			if (sImageFile != null && sImageFile.Length > 0 && System.IO.File.Exists(sImageFile))
			{
				try
				{
					// If loading fails, the exception is swallowed and the previous preview image
					// stays.
					pctPictureBox.Image = System.Drawing.Image.FromFile(sImageFile);
				}
				catch{}
			}
			else
			{
				// Clears the preview when neither path resolves to an existing file.
				pctPictureBox.Image = null;
			}
		}

		#region IPropertyPage implementation

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptSymbology");
		}

		public override bool IsDirty()
		{
			// The file name comparison ignores case, so "A.PNG" against "a.png" does not count as
			// a change.
			return m_oRefObject.Stretch != chkStretchImage.Checked ||
				m_oRefObject.Editable != chkEditable.Checked ||
				string.Compare(m_oRefObject.ImageFile, txtImageFile.Text, true) != 0;
		}

		public override void Initialize()
		{
			if(m_oRefObject == null)
			{
				return;
			}

			// Setting the text runs txtImageFile_TextChanged when the value differs, which loads
			// the preview.
			txtImageFile.Text = m_oRefObject.ImageFile;
			chkStretchImage.Checked = m_oRefObject.Stretch;
			chkEditable.Checked = m_oRefObject.Editable;
		}

		public override void UpdateData()
		{
			if(m_oRefObject == null)
			{
				return;
			}

			m_oRefObject.ImageFile= txtImageFile.Text;
			m_oRefObject.Stretch = chkStretchImage.Checked;
			m_oRefObject.Editable = chkEditable.Checked;
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Matches by reference, not by equal contents.
			return (m_oRefObject == oRefObject);
		}

		#endregion

	}
}
