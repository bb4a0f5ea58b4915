/*
 * Lets the user edit a map feature's hyperlink as a text expression inside a property page. The
 * constructor keeps the feature and fetches its field definitions from the owner file, and the
 * expression builder dialog offers those fields. Initialize loads the stored value through the
 * Hiperlink property, and UpdateData writes it back the same way. In the text box the value is
 * shown unwrapped, while the stored form is wrapped as "§(...)". The buttons build an expression,
 * clear it, or pick an existing file path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	internal class cMapHiperlinkPage : IPropertyPage
	{
		private System.Windows.Forms.Label lblCaption0;

		protected cMapFeature			m_oRefObject;
		protected cFieldsDef			m_oTableDef;

		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.Button cmdDelExpression;
		private System.Windows.Forms.Button cmdAddExpression;
		private System.Windows.Forms.Button cmdOpenFile;
		private System.ComponentModel.IContainer components;

		public cMapHiperlinkPage(cMapFeature oRefObject,cGisFile oOwnerFile)
		{
			//
			// Required for Windows Form Designer support
			//
			ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			InitializeComponent();
			m_oRefObject = oRefObject;
			// The field definitions are read once here and reused by every expression builder
			// dialog this page opens.
			m_oTableDef = m_oRefObject.GetTableDef(oOwnerFile);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapHiperlinkPage));
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.cmdDelExpression = new System.Windows.Forms.Button();
			this.cmdAddExpression = new System.Windows.Forms.Button();
			this.cmdOpenFile = new System.Windows.Forms.Button();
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
			this.lblCaption0.Visible = ((bool)(resources.GetObject("lblCaption0.Visible")));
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
			this.txtExpression.Visible = ((bool)(resources.GetObject("txtExpression.Visible")));
			this.txtExpression.WordWrap = ((bool)(resources.GetObject("txtExpression.WordWrap")));
			this.txtExpression.TextChanged += new System.EventHandler(this.txtExpression_TextChanged);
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
			this.cmdAddExpression.Visible = ((bool)(resources.GetObject("cmdAddExpression.Visible")));
			this.cmdAddExpression.Click += new System.EventHandler(this.cmdAddExpression_Click);
			// 
			// cmdOpenFile
			// 
			this.cmdOpenFile.AccessibleDescription = resources.GetString("cmdOpenFile.AccessibleDescription");
			this.cmdOpenFile.AccessibleName = resources.GetString("cmdOpenFile.AccessibleName");
			this.cmdOpenFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOpenFile.Anchor")));
			this.cmdOpenFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOpenFile.BackgroundImage")));
			this.cmdOpenFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOpenFile.Dock")));
			this.cmdOpenFile.Enabled = ((bool)(resources.GetObject("cmdOpenFile.Enabled")));
			this.cmdOpenFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOpenFile.FlatStyle")));
			this.cmdOpenFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdOpenFile.Font")));
			this.cmdOpenFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdOpenFile.Image")));
			this.cmdOpenFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOpenFile.ImageAlign")));
			this.cmdOpenFile.ImageIndex = ((int)(resources.GetObject("cmdOpenFile.ImageIndex")));
			this.cmdOpenFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOpenFile.ImeMode")));
			this.cmdOpenFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdOpenFile.Location")));
			this.cmdOpenFile.Name = "cmdOpenFile";
			this.cmdOpenFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOpenFile.RightToLeft")));
			this.cmdOpenFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdOpenFile.Size")));
			this.cmdOpenFile.TabIndex = ((int)(resources.GetObject("cmdOpenFile.TabIndex")));
			this.cmdOpenFile.Text = resources.GetString("cmdOpenFile.Text");
			this.cmdOpenFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOpenFile.TextAlign")));
			this.cmdOpenFile.Visible = ((bool)(resources.GetObject("cmdOpenFile.Visible")));
			this.cmdOpenFile.Click += new System.EventHandler(this.cmdOpenFile_Click);
			// 
			// cMapHiperlinkPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.cmdOpenFile);
			this.Controls.Add(this.cmdDelExpression);
			this.Controls.Add(this.cmdAddExpression);
			this.Controls.Add(this.txtExpression);
			this.Controls.Add(this.lblCaption0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cMapHiperlinkPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);
		}
		#endregion

		private void cmdAddExpression_Click(object sender, System.EventArgs e)
		{
			// The builder starts from the current text, which is replaced only when the dialog
			// returns OK.
			cGeoXPRBuilderDlg dlg = new cGeoXPRBuilderDlg(String.Empty,m_oTableDef,txtExpression.Text);
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				txtExpression.Text = dlg.Expression;
			}
		}

		private void cmdDelExpression_Click(object sender, System.EventArgs e)
		{
			txtExpression.Text = String.Empty;
		}

		private void txtExpression_TextChanged(object sender, System.EventArgs e)
		{
			// The delete button is usable only while there is text to clear.
			cmdDelExpression.Enabled = txtExpression.Text.Length > 0;
		}

		private void cmdOpenFile_Click(object sender, System.EventArgs e)
		{
			string sPath = String.Empty;
			try
			{
				// The dialog is pre-filled only when the current text names an existing file;
				// otherwise it starts with no file name.
				if(File.Exists(txtExpression.Text))
					sPath = txtExpression.Text;
			}
			catch(Exception)
			{
			}

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = Environment.CurrentDirectory;
			dlg.Title = ResourceHelper.GetString("Hiperlink.FilterTitle");
			dlg.Filter = ResourceHelper.GetString("Hiperlink.FilterExtensions");
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;
			dlg.FileName = sPath;

			if (dlg.ShowDialog() != DialogResult.OK)
				return;

			// A chosen name that does not exist on disk leaves the text unchanged.
			if(!File.Exists(dlg.FileName))
				return;
				
			txtExpression.Text = dlg.FileName;
		}

		/// <summary>
		/// An empty box maps to an empty string, so an empty hyperlink is never stored as "§()".
		/// </summary>
		private String Hiperlink
		{
			get
			{
				if(txtExpression.Text.Length <= 0)
					return String.Empty;

				return "§(" + txtExpression.Text +")";
			}
			set
			{
				if(value != null
					&&
					value.Length > 2
					&&
					value[0] == '§'
					&&
					value[1] == '(')
				{
					// This drops the two-character prefix and the final character, e.g. "§(abc)"
					// gives Substring(2, 3) = "abc".
					txtExpression.Text = value.Substring(2,value.Length-3);
					return;
				}

				// A null value leaves the box as it is; other unwrapped values are shown verbatim.
				if(value != null)
					txtExpression.Text = value;
			}
		}

		public override String GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptHiperlink");
		}

		public override bool IsDirty()
		{
			// A null stored value counts as empty, so a page left empty is not dirty.
			string sOldValue = m_oRefObject.Hiperlink != null ? m_oRefObject.Hiperlink : String.Empty;
			return Hiperlink != sOldValue;
		}

		// métodos implementados
		public override void Initialize()
		{
			if(m_oRefObject == null)
				return;

			Hiperlink = m_oRefObject.Hiperlink;
		}

		public override void UpdateData()
		{
			if(m_oRefObject == null)
				return;

			m_oRefObject.Hiperlink = Hiperlink;
		}

		public override void CancelData()
		{
			// nop
		}

		public override bool HandleObject(System.Object oRefObject)
		{
			return m_oRefObject == oRefObject;
		}
	}
}
