/*
 * Binds a property page's controls to the parameters of one cGpcTinMaker object: an output file
 * name and four flags. Initialize copies the parameters into the controls, IsDirty compares the
 * controls against the parameters, and UpdateData writes the controls back. The flags are stored
 * as integers, where any non-zero value means checked and the page writes back 1 or 0. The browse
 * button fills the file name box only with a name whose source type IGisRecordset recognises.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Property page for the TIN maker program.
	/// </summary>
	internal class cGpcTinMakerPage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		//Panel & controls variables...
		private System.Windows.Forms.TextBox txtOutputName;
		private System.Windows.Forms.Label lblSourceName;
		private System.Windows.Forms.Button cmdSelectOutputName;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.CheckBox chkForceCDT;
		private System.Windows.Forms.CheckBox chkForceCCDT;
		private System.Windows.Forms.CheckBox chkIgnoreSeqOutput;
		private System.Windows.Forms.CheckBox chkDeleteCHull;

		/// <summary>
		/// Container that owns the tooltip, so disposing it in Dispose releases the tooltip too.
		/// </summary>
		private System.ComponentModel.IContainer components;//To dispose the components...	

		//Other variables...
		protected cGpcTinMaker m_oRefObject = null;//Hold the Reference Object...

		//***************************************************************
		public cGpcTinMakerPage(cGpcTinMaker oRefObject) 
		{
			// Runs before any ResourceHelper.GetString call on this page, which the click handler
			// and GetTitle make.
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");

			InitializeComponent();

			// Stored after the controls exist; Initialize and UpdateData return early when this is
			// null.
			m_oRefObject = oRefObject;
		}

		//***************************************************************
		protected override void Dispose(bool disposing)
		{
			// Only the managed components are released here, and only on an explicit dispose.
			if(disposing && components != null) 
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcTinMakerPage));
			this.cmdSelectOutputName = new System.Windows.Forms.Button();
			this.txtOutputName = new System.Windows.Forms.TextBox();
			this.lblSourceName = new System.Windows.Forms.Label();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.chkDeleteCHull = new System.Windows.Forms.CheckBox();
			this.chkForceCDT = new System.Windows.Forms.CheckBox();
			this.chkForceCCDT = new System.Windows.Forms.CheckBox();
			this.chkIgnoreSeqOutput = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// cmdSelectOutputName
			// 
			this.cmdSelectOutputName.AccessibleDescription = ((string)(resources.GetObject("cmdSelectOutputName.AccessibleDescription")));
			this.cmdSelectOutputName.AccessibleName = ((string)(resources.GetObject("cmdSelectOutputName.AccessibleName")));
			this.cmdSelectOutputName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectOutputName.Anchor")));
			this.cmdSelectOutputName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectOutputName.BackgroundImage")));
			this.cmdSelectOutputName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectOutputName.Dock")));
			this.cmdSelectOutputName.Enabled = ((bool)(resources.GetObject("cmdSelectOutputName.Enabled")));
			this.cmdSelectOutputName.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectOutputName.FlatStyle")));
			this.cmdSelectOutputName.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectOutputName.Font")));
			this.cmdSelectOutputName.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectOutputName.Image")));
			this.cmdSelectOutputName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectOutputName.ImageAlign")));
			this.cmdSelectOutputName.ImageIndex = ((int)(resources.GetObject("cmdSelectOutputName.ImageIndex")));
			this.cmdSelectOutputName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectOutputName.ImeMode")));
			this.cmdSelectOutputName.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectOutputName.Location")));
			this.cmdSelectOutputName.Name = "cmdSelectOutputName";
			this.cmdSelectOutputName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectOutputName.RightToLeft")));
			this.cmdSelectOutputName.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectOutputName.Size")));
			this.cmdSelectOutputName.TabIndex = ((int)(resources.GetObject("cmdSelectOutputName.TabIndex")));
			this.cmdSelectOutputName.Text = resources.GetString("cmdSelectOutputName.Text");
			this.cmdSelectOutputName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectOutputName.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectOutputName, resources.GetString("cmdSelectOutputName.ToolTip"));
			this.cmdSelectOutputName.Visible = ((bool)(resources.GetObject("cmdSelectOutputName.Visible")));
			this.cmdSelectOutputName.Click += new System.EventHandler(this.cmdSelectOutputName_Click);
			// 
			// txtOutputName
			// 
			this.txtOutputName.AccessibleDescription = ((string)(resources.GetObject("txtOutputName.AccessibleDescription")));
			this.txtOutputName.AccessibleName = ((string)(resources.GetObject("txtOutputName.AccessibleName")));
			this.txtOutputName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtOutputName.Anchor")));
			this.txtOutputName.AutoSize = ((bool)(resources.GetObject("txtOutputName.AutoSize")));
			this.txtOutputName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtOutputName.BackgroundImage")));
			this.txtOutputName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtOutputName.Dock")));
			this.txtOutputName.Enabled = ((bool)(resources.GetObject("txtOutputName.Enabled")));
			this.txtOutputName.Font = ((System.Drawing.Font)(resources.GetObject("txtOutputName.Font")));
			this.txtOutputName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtOutputName.ImeMode")));
			this.txtOutputName.Location = ((System.Drawing.Point)(resources.GetObject("txtOutputName.Location")));
			this.txtOutputName.MaxLength = ((int)(resources.GetObject("txtOutputName.MaxLength")));
			this.txtOutputName.Multiline = ((bool)(resources.GetObject("txtOutputName.Multiline")));
			this.txtOutputName.Name = "txtOutputName";
			this.txtOutputName.PasswordChar = ((char)(resources.GetObject("txtOutputName.PasswordChar")));
			this.txtOutputName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtOutputName.RightToLeft")));
			this.txtOutputName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtOutputName.ScrollBars")));
			this.txtOutputName.Size = ((System.Drawing.Size)(resources.GetObject("txtOutputName.Size")));
			this.txtOutputName.TabIndex = ((int)(resources.GetObject("txtOutputName.TabIndex")));
			this.txtOutputName.Text = resources.GetString("txtOutputName.Text");
			this.txtOutputName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtOutputName.TextAlign")));
			this.oToolTip.SetToolTip(this.txtOutputName, resources.GetString("txtOutputName.ToolTip"));
			this.txtOutputName.Visible = ((bool)(resources.GetObject("txtOutputName.Visible")));
			this.txtOutputName.WordWrap = ((bool)(resources.GetObject("txtOutputName.WordWrap")));
			// 
			// lblSourceName
			// 
			this.lblSourceName.AccessibleDescription = ((string)(resources.GetObject("lblSourceName.AccessibleDescription")));
			this.lblSourceName.AccessibleName = ((string)(resources.GetObject("lblSourceName.AccessibleName")));
			this.lblSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSourceName.Anchor")));
			this.lblSourceName.AutoSize = ((bool)(resources.GetObject("lblSourceName.AutoSize")));
			this.lblSourceName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSourceName.Dock")));
			this.lblSourceName.Enabled = ((bool)(resources.GetObject("lblSourceName.Enabled")));
			this.lblSourceName.Font = ((System.Drawing.Font)(resources.GetObject("lblSourceName.Font")));
			this.lblSourceName.Image = ((System.Drawing.Image)(resources.GetObject("lblSourceName.Image")));
			this.lblSourceName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSourceName.ImageAlign")));
			this.lblSourceName.ImageIndex = ((int)(resources.GetObject("lblSourceName.ImageIndex")));
			this.lblSourceName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSourceName.ImeMode")));
			this.lblSourceName.Location = ((System.Drawing.Point)(resources.GetObject("lblSourceName.Location")));
			this.lblSourceName.Name = "lblSourceName";
			this.lblSourceName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSourceName.RightToLeft")));
			this.lblSourceName.Size = ((System.Drawing.Size)(resources.GetObject("lblSourceName.Size")));
			this.lblSourceName.TabIndex = ((int)(resources.GetObject("lblSourceName.TabIndex")));
			this.lblSourceName.Text = resources.GetString("lblSourceName.Text");
			this.lblSourceName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSourceName.TextAlign")));
			this.oToolTip.SetToolTip(this.lblSourceName, resources.GetString("lblSourceName.ToolTip"));
			this.lblSourceName.Visible = ((bool)(resources.GetObject("lblSourceName.Visible")));
			// 
			// chkDeleteCHull
			// 
			this.chkDeleteCHull.AccessibleDescription = ((string)(resources.GetObject("chkDeleteCHull.AccessibleDescription")));
			this.chkDeleteCHull.AccessibleName = ((string)(resources.GetObject("chkDeleteCHull.AccessibleName")));
			this.chkDeleteCHull.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkDeleteCHull.Anchor")));
			this.chkDeleteCHull.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkDeleteCHull.Appearance")));
			this.chkDeleteCHull.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkDeleteCHull.BackgroundImage")));
			this.chkDeleteCHull.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDeleteCHull.CheckAlign")));
			this.chkDeleteCHull.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkDeleteCHull.Dock")));
			this.chkDeleteCHull.Enabled = ((bool)(resources.GetObject("chkDeleteCHull.Enabled")));
			this.chkDeleteCHull.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkDeleteCHull.FlatStyle")));
			this.chkDeleteCHull.Font = ((System.Drawing.Font)(resources.GetObject("chkDeleteCHull.Font")));
			this.chkDeleteCHull.Image = ((System.Drawing.Image)(resources.GetObject("chkDeleteCHull.Image")));
			this.chkDeleteCHull.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDeleteCHull.ImageAlign")));
			this.chkDeleteCHull.ImageIndex = ((int)(resources.GetObject("chkDeleteCHull.ImageIndex")));
			this.chkDeleteCHull.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkDeleteCHull.ImeMode")));
			this.chkDeleteCHull.Location = ((System.Drawing.Point)(resources.GetObject("chkDeleteCHull.Location")));
			this.chkDeleteCHull.Name = "chkDeleteCHull";
			this.chkDeleteCHull.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkDeleteCHull.RightToLeft")));
			this.chkDeleteCHull.Size = ((System.Drawing.Size)(resources.GetObject("chkDeleteCHull.Size")));
			this.chkDeleteCHull.TabIndex = ((int)(resources.GetObject("chkDeleteCHull.TabIndex")));
			this.chkDeleteCHull.Text = resources.GetString("chkDeleteCHull.Text");
			this.chkDeleteCHull.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDeleteCHull.TextAlign")));
			this.oToolTip.SetToolTip(this.chkDeleteCHull, resources.GetString("chkDeleteCHull.ToolTip"));
			this.chkDeleteCHull.Visible = ((bool)(resources.GetObject("chkDeleteCHull.Visible")));
			// 
			// chkForceCDT
			// 
			this.chkForceCDT.AccessibleDescription = ((string)(resources.GetObject("chkForceCDT.AccessibleDescription")));
			this.chkForceCDT.AccessibleName = ((string)(resources.GetObject("chkForceCDT.AccessibleName")));
			this.chkForceCDT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkForceCDT.Anchor")));
			this.chkForceCDT.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkForceCDT.Appearance")));
			this.chkForceCDT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkForceCDT.BackgroundImage")));
			this.chkForceCDT.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceCDT.CheckAlign")));
			this.chkForceCDT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkForceCDT.Dock")));
			this.chkForceCDT.Enabled = ((bool)(resources.GetObject("chkForceCDT.Enabled")));
			this.chkForceCDT.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkForceCDT.FlatStyle")));
			this.chkForceCDT.Font = ((System.Drawing.Font)(resources.GetObject("chkForceCDT.Font")));
			this.chkForceCDT.Image = ((System.Drawing.Image)(resources.GetObject("chkForceCDT.Image")));
			this.chkForceCDT.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceCDT.ImageAlign")));
			this.chkForceCDT.ImageIndex = ((int)(resources.GetObject("chkForceCDT.ImageIndex")));
			this.chkForceCDT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkForceCDT.ImeMode")));
			this.chkForceCDT.Location = ((System.Drawing.Point)(resources.GetObject("chkForceCDT.Location")));
			this.chkForceCDT.Name = "chkForceCDT";
			this.chkForceCDT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkForceCDT.RightToLeft")));
			this.chkForceCDT.Size = ((System.Drawing.Size)(resources.GetObject("chkForceCDT.Size")));
			this.chkForceCDT.TabIndex = ((int)(resources.GetObject("chkForceCDT.TabIndex")));
			this.chkForceCDT.Text = resources.GetString("chkForceCDT.Text");
			this.chkForceCDT.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceCDT.TextAlign")));
			this.oToolTip.SetToolTip(this.chkForceCDT, resources.GetString("chkForceCDT.ToolTip"));
			this.chkForceCDT.Visible = ((bool)(resources.GetObject("chkForceCDT.Visible")));
			// 
			// chkForceCCDT
			// 
			this.chkForceCCDT.AccessibleDescription = ((string)(resources.GetObject("chkForceCCDT.AccessibleDescription")));
			this.chkForceCCDT.AccessibleName = ((string)(resources.GetObject("chkForceCCDT.AccessibleName")));
			this.chkForceCCDT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkForceCCDT.Anchor")));
			this.chkForceCCDT.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkForceCCDT.Appearance")));
			this.chkForceCCDT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkForceCCDT.BackgroundImage")));
			this.chkForceCCDT.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceCCDT.CheckAlign")));
			this.chkForceCCDT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkForceCCDT.Dock")));
			this.chkForceCCDT.Enabled = ((bool)(resources.GetObject("chkForceCCDT.Enabled")));
			this.chkForceCCDT.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkForceCCDT.FlatStyle")));
			this.chkForceCCDT.Font = ((System.Drawing.Font)(resources.GetObject("chkForceCCDT.Font")));
			this.chkForceCCDT.Image = ((System.Drawing.Image)(resources.GetObject("chkForceCCDT.Image")));
			this.chkForceCCDT.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceCCDT.ImageAlign")));
			this.chkForceCCDT.ImageIndex = ((int)(resources.GetObject("chkForceCCDT.ImageIndex")));
			this.chkForceCCDT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkForceCCDT.ImeMode")));
			this.chkForceCCDT.Location = ((System.Drawing.Point)(resources.GetObject("chkForceCCDT.Location")));
			this.chkForceCCDT.Name = "chkForceCCDT";
			this.chkForceCCDT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkForceCCDT.RightToLeft")));
			this.chkForceCCDT.Size = ((System.Drawing.Size)(resources.GetObject("chkForceCCDT.Size")));
			this.chkForceCCDT.TabIndex = ((int)(resources.GetObject("chkForceCCDT.TabIndex")));
			this.chkForceCCDT.Text = resources.GetString("chkForceCCDT.Text");
			this.chkForceCCDT.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkForceCCDT.TextAlign")));
			this.oToolTip.SetToolTip(this.chkForceCCDT, resources.GetString("chkForceCCDT.ToolTip"));
			this.chkForceCCDT.Visible = ((bool)(resources.GetObject("chkForceCCDT.Visible")));
			// 
			// chkIgnoreSeqOutput
			// 
			this.chkIgnoreSeqOutput.AccessibleDescription = ((string)(resources.GetObject("chkIgnoreSeqOutput.AccessibleDescription")));
			this.chkIgnoreSeqOutput.AccessibleName = ((string)(resources.GetObject("chkIgnoreSeqOutput.AccessibleName")));
			this.chkIgnoreSeqOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkIgnoreSeqOutput.Anchor")));
			this.chkIgnoreSeqOutput.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkIgnoreSeqOutput.Appearance")));
			this.chkIgnoreSeqOutput.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkIgnoreSeqOutput.BackgroundImage")));
			this.chkIgnoreSeqOutput.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkIgnoreSeqOutput.CheckAlign")));
			this.chkIgnoreSeqOutput.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkIgnoreSeqOutput.Dock")));
			this.chkIgnoreSeqOutput.Enabled = ((bool)(resources.GetObject("chkIgnoreSeqOutput.Enabled")));
			this.chkIgnoreSeqOutput.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkIgnoreSeqOutput.FlatStyle")));
			this.chkIgnoreSeqOutput.Font = ((System.Drawing.Font)(resources.GetObject("chkIgnoreSeqOutput.Font")));
			this.chkIgnoreSeqOutput.Image = ((System.Drawing.Image)(resources.GetObject("chkIgnoreSeqOutput.Image")));
			this.chkIgnoreSeqOutput.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkIgnoreSeqOutput.ImageAlign")));
			this.chkIgnoreSeqOutput.ImageIndex = ((int)(resources.GetObject("chkIgnoreSeqOutput.ImageIndex")));
			this.chkIgnoreSeqOutput.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkIgnoreSeqOutput.ImeMode")));
			this.chkIgnoreSeqOutput.Location = ((System.Drawing.Point)(resources.GetObject("chkIgnoreSeqOutput.Location")));
			this.chkIgnoreSeqOutput.Name = "chkIgnoreSeqOutput";
			this.chkIgnoreSeqOutput.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkIgnoreSeqOutput.RightToLeft")));
			this.chkIgnoreSeqOutput.Size = ((System.Drawing.Size)(resources.GetObject("chkIgnoreSeqOutput.Size")));
			this.chkIgnoreSeqOutput.TabIndex = ((int)(resources.GetObject("chkIgnoreSeqOutput.TabIndex")));
			this.chkIgnoreSeqOutput.Text = resources.GetString("chkIgnoreSeqOutput.Text");
			this.chkIgnoreSeqOutput.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkIgnoreSeqOutput.TextAlign")));
			this.oToolTip.SetToolTip(this.chkIgnoreSeqOutput, resources.GetString("chkIgnoreSeqOutput.ToolTip"));
			this.chkIgnoreSeqOutput.Visible = ((bool)(resources.GetObject("chkIgnoreSeqOutput.Visible")));
			// 
			// cGpcTinMakerPage
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkIgnoreSeqOutput);
			this.Controls.Add(this.chkForceCCDT);
			this.Controls.Add(this.chkForceCDT);
			this.Controls.Add(this.chkDeleteCHull);
			this.Controls.Add(this.cmdSelectOutputName);
			this.Controls.Add(this.txtOutputName);
			this.Controls.Add(this.lblSourceName);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcTinMakerPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}
		#endregion		

		//***************************************************************
		#region ********** Action Methods **********
		private void cmdSelectOutputName_Click(object sender, System.EventArgs e)
		{
			try
			{												
				//Define dialog...				
				System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();

				// The dialog starts in the process's working directory, and RestoreDirectory puts
				// that directory back after the dialog closes.
				dlg.InitialDirectory = System.Environment.CurrentDirectory;
				dlg.Title = LORVETEC.Data.ResourceHelper.GetString("GisFiles.FilterTitleOut");
				dlg.Filter = LORVETEC.Data.ResourceHelper.GetString("GisFiles.FilterExtensions");
				dlg.FilterIndex = 1;
				dlg.DefaultExt = "mdt";
				dlg.RestoreDirectory = true;
				dlg.OverwritePrompt = true;
				// Pre-selects whatever name the text box already holds.
				dlg.FileName = this.txtOutputName.Text;
			
				//Show dialog and evaluate results...
				if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// A name whose source type is Unknown is rejected with a message, and the text
					// box keeps its previous value.
					if(IGisRecordset.TypeOfSource(dlg.FileName) == eSourceTypes.Unknown)
					{
						System.Windows.Forms.MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("GisFiles.InvalidObject"), 
							LORVETEC.Data.ResourceHelper.GetString("Application.Title"), 
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					}
					else
					{
						this.txtOutputName.Text = dlg.FileName;
					}
				}				
			}
			catch (System.Exception Ex)
			{
				// Any failure while building or showing the dialog is reported in a message box
				// rather than thrown back to the caller.
				System.Windows.Forms.MessageBox.Show(Ex.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"),
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
			
			// Reached on every path (accepted, rejected, cancelled or failed), so focus always
			// returns to the name box.
			this.txtOutputName.Focus();
		}
		#endregion		

		//***************************************************************
		#region ********** IPropertyPage interface members **********
		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Description");
		}
		//**********
		public override bool IsDirty()
		{
			string sOutputFileName = System.Convert.ToString(this.m_oRefObject.GetParameter("OutputFileName").Value);
			// Any non-zero stored value counts as checked, so a stored 2 matches a ticked box and
			// is not reported as a change.
			bool lOutputSecuential = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("IgnoreSeqOutput").Value)) ? true : false;
			bool lDeleteCHull = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("DeleteCHull").Value)) ? true : false;
			bool lForceCDT = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("ForceCDT").Value)) ? true : false;
			bool lForceCCDT = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("ForceCCDT").Value)) ? true : false;

			// The file name comparison ignores case, so "Out.mdt" against "out.mdt" does not make
			// the page dirty.
			if(this.chkIgnoreSeqOutput.Checked != lOutputSecuential ||
				this.chkDeleteCHull.Checked != lDeleteCHull ||
				this.chkForceCDT.Checked != lForceCDT || this.chkForceCCDT.Checked != lForceCCDT ||	
				string.Compare(sOutputFileName, this.txtOutputName.Text, true) != 0)
			{
				return true; //True if any setting has changed...
			}
			
			return false;
		}
		//**********
		public override void Initialize()
		{       			
			// With no object, the controls keep the values InitializeComponent loaded from
			// resources.
			if(this.m_oRefObject == null)
				return;	
			//Fill output file name text box...
			this.txtOutputName.Text = this.m_oRefObject.GetParameter("OutputFileName").Value.ToString();
			//Fill controls...
			this.chkIgnoreSeqOutput.Checked = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("IgnoreSeqOutput").Value)) ? true : false;
			this.chkDeleteCHull.Checked = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("DeleteCHull").Value)) ? true : false;
			this.chkForceCDT.Checked = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("ForceCDT").Value)) ? true : false;
			this.chkForceCCDT.Checked = (0 != System.Convert.ToInt32(this.m_oRefObject.GetParameter("ForceCCDT").Value)) ? true : false;
		}
		//**********
		public override void UpdateData()
		{
			if(this.m_oRefObject == null)
				return;
			
			// The text is saved as typed, with no check of its source type. A typed name only gets
			// that check when it is picked through the browse button.
			this.m_oRefObject.GetParameter("OutputFileName").Value = this.txtOutputName.Text;
			
			// Flags are written back as 1 or 0, which Initialize and IsDirty read again through
			// the non-zero test.
			this.m_oRefObject.GetParameter("IgnoreSeqOutput").Value = (this.chkIgnoreSeqOutput.Checked) ? 1 : 0;		
			
			this.m_oRefObject.GetParameter("DeleteCHull").Value = (this.chkDeleteCHull.Checked) ? 1 : 0;
			
			this.m_oRefObject.GetParameter("ForceCDT").Value = (this.chkForceCDT.Checked) ? 1 : 0;
			
			this.m_oRefObject.GetParameter("ForceCCDT").Value = (this.chkForceCCDT.Checked) ? 1 : 0;
		}
		//**********
		public override void CancelData()
		{
		}
		//**********
		public override bool HandleObject(object oRefObject)
		{
			// Reference equality: only the exact object given to the constructor is handled, not
			// an equal copy.
			return (this.m_oRefObject == oRefObject) ? true : false;
		}
		#endregion		
	}
}
