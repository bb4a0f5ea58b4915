/*
 * Shows a dialog where the user picks one symbol type from six radio buttons in a group box, and
 * maps the checked button to an eSymbolTypes value. InitializeComponent loads most control
 * properties from the form's resources. The accept and cancel buttons return OK and Cancel, and
 * the text option starts checked.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Catalog.GeoModel
{
	internal class cNewSymbolDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdAccept;
		private System.Windows.Forms.GroupBox frmFrame;
		private System.Windows.Forms.RadioButton optTextSymbol;
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.RadioButton optZprjSymbol;
		private System.Windows.Forms.RadioButton optThmSymbol;
		private System.Windows.Forms.RadioButton optZmdtSymbol;
		private System.Windows.Forms.RadioButton optSymSymbol;
		private System.Windows.Forms.RadioButton optGrhSymbol;
		private System.ComponentModel.Container components;

		public cNewSymbolDlg()
		{
			// Must run before GetSymbolTypeSelected, because the radio button fields stay null
			// until InitializeComponent creates them.
			InitializeComponent();
		}
		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cNewSymbolDlg));
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdAccept = new System.Windows.Forms.Button();
			this.frmFrame = new System.Windows.Forms.GroupBox();
			this.optGrhSymbol = new System.Windows.Forms.RadioButton();
			this.optSymSymbol = new System.Windows.Forms.RadioButton();
			this.optZmdtSymbol = new System.Windows.Forms.RadioButton();
			this.optThmSymbol = new System.Windows.Forms.RadioButton();
			this.optZprjSymbol = new System.Windows.Forms.RadioButton();
			this.optTextSymbol = new System.Windows.Forms.RadioButton();
			this.pctPictureBox = new System.Windows.Forms.PictureBox();
			this.frmFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdCancel
			// 
			this.cmdCancel.AccessibleDescription = resources.GetString("cmdCancel.AccessibleDescription");
			this.cmdCancel.AccessibleName = resources.GetString("cmdCancel.AccessibleName");
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdCancel.Anchor")));
			this.cmdCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdCancel.BackgroundImage")));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdCancel.Dock")));
			this.cmdCancel.Enabled = ((bool)(resources.GetObject("cmdCancel.Enabled")));
			this.cmdCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdCancel.FlatStyle")));
			this.cmdCancel.Font = ((System.Drawing.Font)(resources.GetObject("cmdCancel.Font")));
			this.cmdCancel.Image = ((System.Drawing.Image)(resources.GetObject("cmdCancel.Image")));
			this.cmdCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.ImageAlign")));
			this.cmdCancel.ImageIndex = ((int)(resources.GetObject("cmdCancel.ImageIndex")));
			this.cmdCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdCancel.ImeMode")));
			this.cmdCancel.Location = ((System.Drawing.Point)(resources.GetObject("cmdCancel.Location")));
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdCancel.RightToLeft")));
			this.cmdCancel.Size = ((System.Drawing.Size)(resources.GetObject("cmdCancel.Size")));
			this.cmdCancel.TabIndex = ((int)(resources.GetObject("cmdCancel.TabIndex")));
			this.cmdCancel.Text = resources.GetString("cmdCancel.Text");
			this.cmdCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.TextAlign")));
			this.cmdCancel.Visible = ((bool)(resources.GetObject("cmdCancel.Visible")));
			// 
			// cmdAccept
			// 
			this.cmdAccept.AccessibleDescription = resources.GetString("cmdAccept.AccessibleDescription");
			this.cmdAccept.AccessibleName = resources.GetString("cmdAccept.AccessibleName");
			this.cmdAccept.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAccept.Anchor")));
			this.cmdAccept.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAccept.BackgroundImage")));
			this.cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdAccept.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAccept.Dock")));
			this.cmdAccept.Enabled = ((bool)(resources.GetObject("cmdAccept.Enabled")));
			this.cmdAccept.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAccept.FlatStyle")));
			this.cmdAccept.Font = ((System.Drawing.Font)(resources.GetObject("cmdAccept.Font")));
			this.cmdAccept.Image = ((System.Drawing.Image)(resources.GetObject("cmdAccept.Image")));
			this.cmdAccept.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAccept.ImageAlign")));
			this.cmdAccept.ImageIndex = ((int)(resources.GetObject("cmdAccept.ImageIndex")));
			this.cmdAccept.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAccept.ImeMode")));
			this.cmdAccept.Location = ((System.Drawing.Point)(resources.GetObject("cmdAccept.Location")));
			this.cmdAccept.Name = "cmdAccept";
			this.cmdAccept.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAccept.RightToLeft")));
			this.cmdAccept.Size = ((System.Drawing.Size)(resources.GetObject("cmdAccept.Size")));
			this.cmdAccept.TabIndex = ((int)(resources.GetObject("cmdAccept.TabIndex")));
			this.cmdAccept.Text = resources.GetString("cmdAccept.Text");
			this.cmdAccept.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAccept.TextAlign")));
			this.cmdAccept.Visible = ((bool)(resources.GetObject("cmdAccept.Visible")));
			// 
			// frmFrame
			// 
			this.frmFrame.AccessibleDescription = resources.GetString("frmFrame.AccessibleDescription");
			this.frmFrame.AccessibleName = resources.GetString("frmFrame.AccessibleName");
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame.Anchor")));
			this.frmFrame.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame.BackgroundImage")));
			this.frmFrame.Controls.Add(this.optGrhSymbol);
			this.frmFrame.Controls.Add(this.optSymSymbol);
			this.frmFrame.Controls.Add(this.optZmdtSymbol);
			this.frmFrame.Controls.Add(this.optThmSymbol);
			this.frmFrame.Controls.Add(this.optZprjSymbol);
			this.frmFrame.Controls.Add(this.optTextSymbol);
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
			this.frmFrame.Visible = ((bool)(resources.GetObject("frmFrame.Visible")));
			// 
			// optGrhSymbol
			// 
			this.optGrhSymbol.AccessibleDescription = resources.GetString("optGrhSymbol.AccessibleDescription");
			this.optGrhSymbol.AccessibleName = resources.GetString("optGrhSymbol.AccessibleName");
			this.optGrhSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optGrhSymbol.Anchor")));
			this.optGrhSymbol.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optGrhSymbol.Appearance")));
			this.optGrhSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optGrhSymbol.BackgroundImage")));
			this.optGrhSymbol.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optGrhSymbol.CheckAlign")));
			this.optGrhSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optGrhSymbol.Dock")));
			this.optGrhSymbol.Enabled = ((bool)(resources.GetObject("optGrhSymbol.Enabled")));
			this.optGrhSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optGrhSymbol.FlatStyle")));
			this.optGrhSymbol.Font = ((System.Drawing.Font)(resources.GetObject("optGrhSymbol.Font")));
			this.optGrhSymbol.Image = ((System.Drawing.Image)(resources.GetObject("optGrhSymbol.Image")));
			this.optGrhSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optGrhSymbol.ImageAlign")));
			this.optGrhSymbol.ImageIndex = ((int)(resources.GetObject("optGrhSymbol.ImageIndex")));
			this.optGrhSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optGrhSymbol.ImeMode")));
			this.optGrhSymbol.Location = ((System.Drawing.Point)(resources.GetObject("optGrhSymbol.Location")));
			this.optGrhSymbol.Name = "optGrhSymbol";
			this.optGrhSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optGrhSymbol.RightToLeft")));
			this.optGrhSymbol.Size = ((System.Drawing.Size)(resources.GetObject("optGrhSymbol.Size")));
			this.optGrhSymbol.TabIndex = ((int)(resources.GetObject("optGrhSymbol.TabIndex")));
			this.optGrhSymbol.Text = resources.GetString("optGrhSymbol.Text");
			this.optGrhSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optGrhSymbol.TextAlign")));
			this.optGrhSymbol.Visible = ((bool)(resources.GetObject("optGrhSymbol.Visible")));
			// 
			// optSymSymbol
			// 
			this.optSymSymbol.AccessibleDescription = resources.GetString("optSymSymbol.AccessibleDescription");
			this.optSymSymbol.AccessibleName = resources.GetString("optSymSymbol.AccessibleName");
			this.optSymSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optSymSymbol.Anchor")));
			this.optSymSymbol.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optSymSymbol.Appearance")));
			this.optSymSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optSymSymbol.BackgroundImage")));
			this.optSymSymbol.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSymSymbol.CheckAlign")));
			this.optSymSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optSymSymbol.Dock")));
			this.optSymSymbol.Enabled = ((bool)(resources.GetObject("optSymSymbol.Enabled")));
			this.optSymSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optSymSymbol.FlatStyle")));
			this.optSymSymbol.Font = ((System.Drawing.Font)(resources.GetObject("optSymSymbol.Font")));
			this.optSymSymbol.Image = ((System.Drawing.Image)(resources.GetObject("optSymSymbol.Image")));
			this.optSymSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSymSymbol.ImageAlign")));
			this.optSymSymbol.ImageIndex = ((int)(resources.GetObject("optSymSymbol.ImageIndex")));
			this.optSymSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optSymSymbol.ImeMode")));
			this.optSymSymbol.Location = ((System.Drawing.Point)(resources.GetObject("optSymSymbol.Location")));
			this.optSymSymbol.Name = "optSymSymbol";
			this.optSymSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optSymSymbol.RightToLeft")));
			this.optSymSymbol.Size = ((System.Drawing.Size)(resources.GetObject("optSymSymbol.Size")));
			this.optSymSymbol.TabIndex = ((int)(resources.GetObject("optSymSymbol.TabIndex")));
			this.optSymSymbol.Text = resources.GetString("optSymSymbol.Text");
			this.optSymSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSymSymbol.TextAlign")));
			this.optSymSymbol.Visible = ((bool)(resources.GetObject("optSymSymbol.Visible")));
			// 
			// optZmdtSymbol
			// 
			this.optZmdtSymbol.AccessibleDescription = resources.GetString("optZmdtSymbol.AccessibleDescription");
			this.optZmdtSymbol.AccessibleName = resources.GetString("optZmdtSymbol.AccessibleName");
			this.optZmdtSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optZmdtSymbol.Anchor")));
			this.optZmdtSymbol.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optZmdtSymbol.Appearance")));
			this.optZmdtSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optZmdtSymbol.BackgroundImage")));
			this.optZmdtSymbol.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optZmdtSymbol.CheckAlign")));
			this.optZmdtSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optZmdtSymbol.Dock")));
			this.optZmdtSymbol.Enabled = ((bool)(resources.GetObject("optZmdtSymbol.Enabled")));
			this.optZmdtSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optZmdtSymbol.FlatStyle")));
			this.optZmdtSymbol.Font = ((System.Drawing.Font)(resources.GetObject("optZmdtSymbol.Font")));
			this.optZmdtSymbol.Image = ((System.Drawing.Image)(resources.GetObject("optZmdtSymbol.Image")));
			this.optZmdtSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optZmdtSymbol.ImageAlign")));
			this.optZmdtSymbol.ImageIndex = ((int)(resources.GetObject("optZmdtSymbol.ImageIndex")));
			this.optZmdtSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optZmdtSymbol.ImeMode")));
			this.optZmdtSymbol.Location = ((System.Drawing.Point)(resources.GetObject("optZmdtSymbol.Location")));
			this.optZmdtSymbol.Name = "optZmdtSymbol";
			this.optZmdtSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optZmdtSymbol.RightToLeft")));
			this.optZmdtSymbol.Size = ((System.Drawing.Size)(resources.GetObject("optZmdtSymbol.Size")));
			this.optZmdtSymbol.TabIndex = ((int)(resources.GetObject("optZmdtSymbol.TabIndex")));
			this.optZmdtSymbol.Text = resources.GetString("optZmdtSymbol.Text");
			this.optZmdtSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optZmdtSymbol.TextAlign")));
			this.optZmdtSymbol.Visible = ((bool)(resources.GetObject("optZmdtSymbol.Visible")));
			// 
			// optThmSymbol
			// 
			this.optThmSymbol.AccessibleDescription = resources.GetString("optThmSymbol.AccessibleDescription");
			this.optThmSymbol.AccessibleName = resources.GetString("optThmSymbol.AccessibleName");
			this.optThmSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optThmSymbol.Anchor")));
			this.optThmSymbol.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optThmSymbol.Appearance")));
			this.optThmSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optThmSymbol.BackgroundImage")));
			this.optThmSymbol.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optThmSymbol.CheckAlign")));
			this.optThmSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optThmSymbol.Dock")));
			this.optThmSymbol.Enabled = ((bool)(resources.GetObject("optThmSymbol.Enabled")));
			this.optThmSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optThmSymbol.FlatStyle")));
			this.optThmSymbol.Font = ((System.Drawing.Font)(resources.GetObject("optThmSymbol.Font")));
			this.optThmSymbol.Image = ((System.Drawing.Image)(resources.GetObject("optThmSymbol.Image")));
			this.optThmSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optThmSymbol.ImageAlign")));
			this.optThmSymbol.ImageIndex = ((int)(resources.GetObject("optThmSymbol.ImageIndex")));
			this.optThmSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optThmSymbol.ImeMode")));
			this.optThmSymbol.Location = ((System.Drawing.Point)(resources.GetObject("optThmSymbol.Location")));
			this.optThmSymbol.Name = "optThmSymbol";
			this.optThmSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optThmSymbol.RightToLeft")));
			this.optThmSymbol.Size = ((System.Drawing.Size)(resources.GetObject("optThmSymbol.Size")));
			this.optThmSymbol.TabIndex = ((int)(resources.GetObject("optThmSymbol.TabIndex")));
			this.optThmSymbol.Text = resources.GetString("optThmSymbol.Text");
			this.optThmSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optThmSymbol.TextAlign")));
			this.optThmSymbol.Visible = ((bool)(resources.GetObject("optThmSymbol.Visible")));
			// 
			// optZprjSymbol
			// 
			this.optZprjSymbol.AccessibleDescription = resources.GetString("optZprjSymbol.AccessibleDescription");
			this.optZprjSymbol.AccessibleName = resources.GetString("optZprjSymbol.AccessibleName");
			this.optZprjSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optZprjSymbol.Anchor")));
			this.optZprjSymbol.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optZprjSymbol.Appearance")));
			this.optZprjSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optZprjSymbol.BackgroundImage")));
			this.optZprjSymbol.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optZprjSymbol.CheckAlign")));
			this.optZprjSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optZprjSymbol.Dock")));
			this.optZprjSymbol.Enabled = ((bool)(resources.GetObject("optZprjSymbol.Enabled")));
			this.optZprjSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optZprjSymbol.FlatStyle")));
			this.optZprjSymbol.Font = ((System.Drawing.Font)(resources.GetObject("optZprjSymbol.Font")));
			this.optZprjSymbol.Image = ((System.Drawing.Image)(resources.GetObject("optZprjSymbol.Image")));
			this.optZprjSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optZprjSymbol.ImageAlign")));
			this.optZprjSymbol.ImageIndex = ((int)(resources.GetObject("optZprjSymbol.ImageIndex")));
			this.optZprjSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optZprjSymbol.ImeMode")));
			this.optZprjSymbol.Location = ((System.Drawing.Point)(resources.GetObject("optZprjSymbol.Location")));
			this.optZprjSymbol.Name = "optZprjSymbol";
			this.optZprjSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optZprjSymbol.RightToLeft")));
			this.optZprjSymbol.Size = ((System.Drawing.Size)(resources.GetObject("optZprjSymbol.Size")));
			this.optZprjSymbol.TabIndex = ((int)(resources.GetObject("optZprjSymbol.TabIndex")));
			this.optZprjSymbol.Text = resources.GetString("optZprjSymbol.Text");
			this.optZprjSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optZprjSymbol.TextAlign")));
			this.optZprjSymbol.Visible = ((bool)(resources.GetObject("optZprjSymbol.Visible")));
			// 
			// optTextSymbol
			// 
			this.optTextSymbol.AccessibleDescription = resources.GetString("optTextSymbol.AccessibleDescription");
			this.optTextSymbol.AccessibleName = resources.GetString("optTextSymbol.AccessibleName");
			this.optTextSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optTextSymbol.Anchor")));
			this.optTextSymbol.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optTextSymbol.Appearance")));
			this.optTextSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optTextSymbol.BackgroundImage")));
			this.optTextSymbol.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTextSymbol.CheckAlign")));
			this.optTextSymbol.Checked = true;
			this.optTextSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optTextSymbol.Dock")));
			this.optTextSymbol.Enabled = ((bool)(resources.GetObject("optTextSymbol.Enabled")));
			this.optTextSymbol.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optTextSymbol.FlatStyle")));
			this.optTextSymbol.Font = ((System.Drawing.Font)(resources.GetObject("optTextSymbol.Font")));
			this.optTextSymbol.Image = ((System.Drawing.Image)(resources.GetObject("optTextSymbol.Image")));
			this.optTextSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTextSymbol.ImageAlign")));
			this.optTextSymbol.ImageIndex = ((int)(resources.GetObject("optTextSymbol.ImageIndex")));
			this.optTextSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optTextSymbol.ImeMode")));
			this.optTextSymbol.Location = ((System.Drawing.Point)(resources.GetObject("optTextSymbol.Location")));
			this.optTextSymbol.Name = "optTextSymbol";
			this.optTextSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optTextSymbol.RightToLeft")));
			this.optTextSymbol.Size = ((System.Drawing.Size)(resources.GetObject("optTextSymbol.Size")));
			this.optTextSymbol.TabIndex = ((int)(resources.GetObject("optTextSymbol.TabIndex")));
			this.optTextSymbol.TabStop = true;
			this.optTextSymbol.Text = resources.GetString("optTextSymbol.Text");
			this.optTextSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optTextSymbol.TextAlign")));
			this.optTextSymbol.Visible = ((bool)(resources.GetObject("optTextSymbol.Visible")));
			// 
			// pctPictureBox
			// 
			this.pctPictureBox.AccessibleDescription = resources.GetString("pctPictureBox.AccessibleDescription");
			this.pctPictureBox.AccessibleName = resources.GetString("pctPictureBox.AccessibleName");
			this.pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctPictureBox.Anchor")));
			this.pctPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.BackgroundImage")));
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
			this.pctPictureBox.Visible = ((bool)(resources.GetObject("pctPictureBox.Visible")));
			// 
			// cNewSymbolDlg
			// 
			this.AcceptButton = this.cmdAccept;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.pctPictureBox);
			this.Controls.Add(this.frmFrame);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdAccept);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cNewSymbolDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.frmFrame.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		public eSymbolTypes GetSymbolTypeSelected()
		{
			// The first checked button in this order wins. NoneSymbol is returned only when none
			// of the six is checked.
			if (optTextSymbol.Checked) 
				return eSymbolTypes.TextSymbol;
			else if (optZprjSymbol.Checked) 
				return eSymbolTypes.ZprojectSymbol;
			else if (optZmdtSymbol.Checked) 
				return eSymbolTypes.ZmdtSymbol;
			else if (optThmSymbol.Checked) 
				return eSymbolTypes.ThematicSymbol;
			else if (optSymSymbol.Checked) 
				return eSymbolTypes.PictureSymbol;
			else if (optGrhSymbol.Checked) 
				return eSymbolTypes.GraphSymbol;
			else 
				return eSymbolTypes.NoneSymbol;
		}
	}
}
