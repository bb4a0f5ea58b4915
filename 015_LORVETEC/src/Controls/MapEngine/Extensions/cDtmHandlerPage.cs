/*
 * A property page that edits three settings of a cDtmHandler: the remoting channel, the remoting
 * host and the palette file path. The constructor fills in defaults. Initialize copies the
 * handler's stored values into the controls, IsDirty compares the controls with the handler, and
 * UpdateData writes the control values back. A static constructor deserializes a default color
 * palette once for the whole type, and DefaultPalette exposes it. A static helper uses reflection
 * to read the file name chosen inside a DTMColorDialog.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using General;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	internal class cDtmHandlerPage : IPropertyPage
	{

		#region Static Constructor
		/// <summary>
		/// Runs once before the type is first used. It reads DtmColorPalette.pcl through
		/// ResourceHelper and binary-deserializes it into a PaletaColor. If the stream or
		/// deserialization throws, the type initializer fails and every later use of the class
		/// throws.
		/// </summary>
		static cDtmHandlerPage()
		{
			// Default palette
			if(ms_oDefaultPalette==null)
			{
				Stream oStream = ResourceHelper.GetFile("DtmColorPalette.pcl");
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter iBinForm;
				iBinForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				ms_oDefaultPalette = (PaletaColor) iBinForm.Deserialize(oStream);
				oStream.Close();
			}
		}
		#endregion

		#region Construction
		/// <summary>
		/// InitializeComponent must fill the channel list before index 0 is selected. The host
		/// falls back to the current user name when sDefaultHost is null or empty. Initialize may
		/// later replace both values with the handler's stored ones.
		/// </summary>
		public cDtmHandlerPage(cDtmHandler oRefObject, string sDefaultHost)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			InitializeComponent();
			lstRmtChannels.SelectedIndex = 0;
			optRemotingServer.Checked = true;
			txtRmtHost.Text = (((sDefaultHost!=null) && (sDefaultHost.Length>0))? sDefaultHost : System.Environment.UserName);
			m_oRefObject = oRefObject;
		}
		#endregion

		#region Disposing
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
		#endregion

		#region Auto-generated Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cDtmHandlerPage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.optRemotingServer = new System.Windows.Forms.RadioButton();
			this.frmFrame1 = new System.Windows.Forms.GroupBox();
			this.txtRmtHost = new System.Windows.Forms.TextBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.lstRmtChannels = new System.Windows.Forms.ComboBox();
			this.lblCaption = new System.Windows.Forms.Label();
			this.txtPaletteName = new System.Windows.Forms.TextBox();
			this.cmdSelectPaletteFile = new System.Windows.Forms.Button();
			this.frmFrame1.SuspendLayout();
			this.SuspendLayout();
			// 
			// optRemotingServer
			// 
			this.optRemotingServer.AccessibleDescription = resources.GetString("optRemotingServer.AccessibleDescription");
			this.optRemotingServer.AccessibleName = resources.GetString("optRemotingServer.AccessibleName");
			this.optRemotingServer.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optRemotingServer.Anchor")));
			this.optRemotingServer.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optRemotingServer.Appearance")));
			this.optRemotingServer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optRemotingServer.BackgroundImage")));
			this.optRemotingServer.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optRemotingServer.CheckAlign")));
			this.optRemotingServer.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optRemotingServer.Dock")));
			this.optRemotingServer.Enabled = ((bool)(resources.GetObject("optRemotingServer.Enabled")));
			this.optRemotingServer.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optRemotingServer.FlatStyle")));
			this.optRemotingServer.Font = ((System.Drawing.Font)(resources.GetObject("optRemotingServer.Font")));
			this.optRemotingServer.Image = ((System.Drawing.Image)(resources.GetObject("optRemotingServer.Image")));
			this.optRemotingServer.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optRemotingServer.ImageAlign")));
			this.optRemotingServer.ImageIndex = ((int)(resources.GetObject("optRemotingServer.ImageIndex")));
			this.optRemotingServer.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optRemotingServer.ImeMode")));
			this.optRemotingServer.Location = ((System.Drawing.Point)(resources.GetObject("optRemotingServer.Location")));
			this.optRemotingServer.Name = "optRemotingServer";
			this.optRemotingServer.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optRemotingServer.RightToLeft")));
			this.optRemotingServer.Size = ((System.Drawing.Size)(resources.GetObject("optRemotingServer.Size")));
			this.optRemotingServer.TabIndex = ((int)(resources.GetObject("optRemotingServer.TabIndex")));
			this.optRemotingServer.Text = resources.GetString("optRemotingServer.Text");
			this.optRemotingServer.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optRemotingServer.TextAlign")));
			this.oToolTip.SetToolTip(this.optRemotingServer, resources.GetString("optRemotingServer.ToolTip"));
			this.optRemotingServer.Visible = ((bool)(resources.GetObject("optRemotingServer.Visible")));
			// 
			// frmFrame1
			// 
			this.frmFrame1.AccessibleDescription = resources.GetString("frmFrame1.AccessibleDescription");
			this.frmFrame1.AccessibleName = resources.GetString("frmFrame1.AccessibleName");
			this.frmFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame1.Anchor")));
			this.frmFrame1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame1.BackgroundImage")));
			this.frmFrame1.Controls.Add(this.txtRmtHost);
			this.frmFrame1.Controls.Add(this.lblCaption2);
			this.frmFrame1.Controls.Add(this.lblCaption1);
			this.frmFrame1.Controls.Add(this.lstRmtChannels);
			this.frmFrame1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame1.Dock")));
			this.frmFrame1.Enabled = ((bool)(resources.GetObject("frmFrame1.Enabled")));
			this.frmFrame1.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame1.Font")));
			this.frmFrame1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame1.ImeMode")));
			this.frmFrame1.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame1.Location")));
			this.frmFrame1.Name = "frmFrame1";
			this.frmFrame1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame1.RightToLeft")));
			this.frmFrame1.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame1.Size")));
			this.frmFrame1.TabIndex = ((int)(resources.GetObject("frmFrame1.TabIndex")));
			this.frmFrame1.TabStop = false;
			this.frmFrame1.Text = resources.GetString("frmFrame1.Text");
			this.oToolTip.SetToolTip(this.frmFrame1, resources.GetString("frmFrame1.ToolTip"));
			this.frmFrame1.Visible = ((bool)(resources.GetObject("frmFrame1.Visible")));
			// 
			// txtRmtHost
			// 
			this.txtRmtHost.AccessibleDescription = resources.GetString("txtRmtHost.AccessibleDescription");
			this.txtRmtHost.AccessibleName = resources.GetString("txtRmtHost.AccessibleName");
			this.txtRmtHost.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtRmtHost.Anchor")));
			this.txtRmtHost.AutoSize = ((bool)(resources.GetObject("txtRmtHost.AutoSize")));
			this.txtRmtHost.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtRmtHost.BackgroundImage")));
			this.txtRmtHost.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtRmtHost.Dock")));
			this.txtRmtHost.Enabled = ((bool)(resources.GetObject("txtRmtHost.Enabled")));
			this.txtRmtHost.Font = ((System.Drawing.Font)(resources.GetObject("txtRmtHost.Font")));
			this.txtRmtHost.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtRmtHost.ImeMode")));
			this.txtRmtHost.Location = ((System.Drawing.Point)(resources.GetObject("txtRmtHost.Location")));
			this.txtRmtHost.MaxLength = ((int)(resources.GetObject("txtRmtHost.MaxLength")));
			this.txtRmtHost.Multiline = ((bool)(resources.GetObject("txtRmtHost.Multiline")));
			this.txtRmtHost.Name = "txtRmtHost";
			this.txtRmtHost.PasswordChar = ((char)(resources.GetObject("txtRmtHost.PasswordChar")));
			this.txtRmtHost.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtRmtHost.RightToLeft")));
			this.txtRmtHost.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtRmtHost.ScrollBars")));
			this.txtRmtHost.Size = ((System.Drawing.Size)(resources.GetObject("txtRmtHost.Size")));
			this.txtRmtHost.TabIndex = ((int)(resources.GetObject("txtRmtHost.TabIndex")));
			this.txtRmtHost.Text = resources.GetString("txtRmtHost.Text");
			this.txtRmtHost.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtRmtHost.TextAlign")));
			this.oToolTip.SetToolTip(this.txtRmtHost, resources.GetString("txtRmtHost.ToolTip"));
			this.txtRmtHost.Visible = ((bool)(resources.GetObject("txtRmtHost.Visible")));
			this.txtRmtHost.WordWrap = ((bool)(resources.GetObject("txtRmtHost.WordWrap")));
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
			this.oToolTip.SetToolTip(this.lblCaption2, resources.GetString("lblCaption2.ToolTip"));
			this.lblCaption2.Visible = ((bool)(resources.GetObject("lblCaption2.Visible")));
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
			// lstRmtChannels
			// 
			this.lstRmtChannels.AccessibleDescription = resources.GetString("lstRmtChannels.AccessibleDescription");
			this.lstRmtChannels.AccessibleName = resources.GetString("lstRmtChannels.AccessibleName");
			this.lstRmtChannels.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstRmtChannels.Anchor")));
			this.lstRmtChannels.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstRmtChannels.BackgroundImage")));
			this.lstRmtChannels.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstRmtChannels.Dock")));
			this.lstRmtChannels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstRmtChannels.Enabled = ((bool)(resources.GetObject("lstRmtChannels.Enabled")));
			this.lstRmtChannels.Font = ((System.Drawing.Font)(resources.GetObject("lstRmtChannels.Font")));
			this.lstRmtChannels.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstRmtChannels.ImeMode")));
			this.lstRmtChannels.IntegralHeight = ((bool)(resources.GetObject("lstRmtChannels.IntegralHeight")));
			this.lstRmtChannels.ItemHeight = ((int)(resources.GetObject("lstRmtChannels.ItemHeight")));
			this.lstRmtChannels.Items.AddRange(new object[] {
																resources.GetString("lstRmtChannels.Items"),
																resources.GetString("lstRmtChannels.Items1")});
			this.lstRmtChannels.Location = ((System.Drawing.Point)(resources.GetObject("lstRmtChannels.Location")));
			this.lstRmtChannels.MaxDropDownItems = ((int)(resources.GetObject("lstRmtChannels.MaxDropDownItems")));
			this.lstRmtChannels.MaxLength = ((int)(resources.GetObject("lstRmtChannels.MaxLength")));
			this.lstRmtChannels.Name = "lstRmtChannels";
			this.lstRmtChannels.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstRmtChannels.RightToLeft")));
			this.lstRmtChannels.Size = ((System.Drawing.Size)(resources.GetObject("lstRmtChannels.Size")));
			this.lstRmtChannels.TabIndex = ((int)(resources.GetObject("lstRmtChannels.TabIndex")));
			this.lstRmtChannels.Text = resources.GetString("lstRmtChannels.Text");
			this.oToolTip.SetToolTip(this.lstRmtChannels, resources.GetString("lstRmtChannels.ToolTip"));
			this.lstRmtChannels.Visible = ((bool)(resources.GetObject("lstRmtChannels.Visible")));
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
			// txtPaletteName
			// 
			this.txtPaletteName.AccessibleDescription = resources.GetString("txtPaletteName.AccessibleDescription");
			this.txtPaletteName.AccessibleName = resources.GetString("txtPaletteName.AccessibleName");
			this.txtPaletteName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPaletteName.Anchor")));
			this.txtPaletteName.AutoSize = ((bool)(resources.GetObject("txtPaletteName.AutoSize")));
			this.txtPaletteName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPaletteName.BackgroundImage")));
			this.txtPaletteName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPaletteName.Dock")));
			this.txtPaletteName.Enabled = ((bool)(resources.GetObject("txtPaletteName.Enabled")));
			this.txtPaletteName.Font = ((System.Drawing.Font)(resources.GetObject("txtPaletteName.Font")));
			this.txtPaletteName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPaletteName.ImeMode")));
			this.txtPaletteName.Location = ((System.Drawing.Point)(resources.GetObject("txtPaletteName.Location")));
			this.txtPaletteName.MaxLength = ((int)(resources.GetObject("txtPaletteName.MaxLength")));
			this.txtPaletteName.Multiline = ((bool)(resources.GetObject("txtPaletteName.Multiline")));
			this.txtPaletteName.Name = "txtPaletteName";
			this.txtPaletteName.PasswordChar = ((char)(resources.GetObject("txtPaletteName.PasswordChar")));
			this.txtPaletteName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPaletteName.RightToLeft")));
			this.txtPaletteName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPaletteName.ScrollBars")));
			this.txtPaletteName.Size = ((System.Drawing.Size)(resources.GetObject("txtPaletteName.Size")));
			this.txtPaletteName.TabIndex = ((int)(resources.GetObject("txtPaletteName.TabIndex")));
			this.txtPaletteName.Text = resources.GetString("txtPaletteName.Text");
			this.txtPaletteName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPaletteName.TextAlign")));
			this.oToolTip.SetToolTip(this.txtPaletteName, resources.GetString("txtPaletteName.ToolTip"));
			this.txtPaletteName.Visible = ((bool)(resources.GetObject("txtPaletteName.Visible")));
			this.txtPaletteName.WordWrap = ((bool)(resources.GetObject("txtPaletteName.WordWrap")));
			// 
			// cmdSelectPaletteFile
			// 
			this.cmdSelectPaletteFile.AccessibleDescription = resources.GetString("cmdSelectPaletteFile.AccessibleDescription");
			this.cmdSelectPaletteFile.AccessibleName = resources.GetString("cmdSelectPaletteFile.AccessibleName");
			this.cmdSelectPaletteFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSelectPaletteFile.Anchor")));
			this.cmdSelectPaletteFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSelectPaletteFile.BackgroundImage")));
			this.cmdSelectPaletteFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSelectPaletteFile.Dock")));
			this.cmdSelectPaletteFile.Enabled = ((bool)(resources.GetObject("cmdSelectPaletteFile.Enabled")));
			this.cmdSelectPaletteFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSelectPaletteFile.FlatStyle")));
			this.cmdSelectPaletteFile.Font = ((System.Drawing.Font)(resources.GetObject("cmdSelectPaletteFile.Font")));
			this.cmdSelectPaletteFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPaletteFile.Image")));
			this.cmdSelectPaletteFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPaletteFile.ImageAlign")));
			this.cmdSelectPaletteFile.ImageIndex = ((int)(resources.GetObject("cmdSelectPaletteFile.ImageIndex")));
			this.cmdSelectPaletteFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSelectPaletteFile.ImeMode")));
			this.cmdSelectPaletteFile.Location = ((System.Drawing.Point)(resources.GetObject("cmdSelectPaletteFile.Location")));
			this.cmdSelectPaletteFile.Name = "cmdSelectPaletteFile";
			this.cmdSelectPaletteFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSelectPaletteFile.RightToLeft")));
			this.cmdSelectPaletteFile.Size = ((System.Drawing.Size)(resources.GetObject("cmdSelectPaletteFile.Size")));
			this.cmdSelectPaletteFile.TabIndex = ((int)(resources.GetObject("cmdSelectPaletteFile.TabIndex")));
			this.cmdSelectPaletteFile.Text = resources.GetString("cmdSelectPaletteFile.Text");
			this.cmdSelectPaletteFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSelectPaletteFile.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdSelectPaletteFile, resources.GetString("cmdSelectPaletteFile.ToolTip"));
			this.cmdSelectPaletteFile.Visible = ((bool)(resources.GetObject("cmdSelectPaletteFile.Visible")));
			this.cmdSelectPaletteFile.Click += new System.EventHandler(this.cmdSelectPaletteName_Click);
			// 
			// cDtmHandlerPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.cmdSelectPaletteFile);
			this.Controls.Add(this.txtPaletteName);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.optRemotingServer);
			this.Controls.Add(this.frmFrame1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cDtmHandlerPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.frmFrame1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// When the box holds text, the filter index comes from FileHelper for that file name;
		/// otherwise it is 0. A cancelled dialog returns early. A chosen file that does not exist
		/// only shows a warning and keeps the old text. Any exception is reported in a message box.
		/// Focus returns to the palette text box on every path.
		/// </summary>
		private void cmdSelectPaletteName_Click(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog oFileDlg = new OpenFileDialog();

				// Init openfile dialog
				oFileDlg.InitialDirectory = System.Environment.CurrentDirectory;
				oFileDlg.Title = ResourceHelper.GetString("Palette.FilterTitle");
				oFileDlg.Filter = ResourceHelper.GetString("Palette.FilterExtensions");
				oFileDlg.FilterIndex = (txtPaletteName.Text.Length>0 ? 
					System.FileHelper.GetFilterIndex(txtPaletteName.Text, oFileDlg.Filter) :
					0);
				oFileDlg.RestoreDirectory = true;
				oFileDlg.ShowReadOnly = false;
				oFileDlg.ReadOnlyChecked = true;
				oFileDlg.FileName = txtPaletteName.Text;
				
				// show openfile dialog
				if(oFileDlg.ShowDialog()!=DialogResult.OK)
				{
					txtPaletteName.Focus();
					return;
				}

				// check object
				if(!File.Exists(oFileDlg.FileName))
				{
					MessageBox.Show(ResourceHelper.GetString("Palette.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					this.txtPaletteName.Text = oFileDlg.FileName;
				}
			}
			catch(Exception oError)
			{
				MessageBox.Show(oError.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			txtPaletteName.Focus();
		}
		#endregion

		#region Member Variables
		protected cDtmHandler	m_oRefObject;
		#endregion

		#region Properties
		public static PaletaColor DefaultPalette
		{
			get
			{
				return ms_oDefaultPalette;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Retrieves the palette select file from the specified DTM color dialog component.
		/// </summary>
		/// <param name="oColorDlg">The DTM color dialog component from where the name must be retrieved.</param>
		/// <returns>Returns the name for the palette file, or an empty string if no palette file were selected.</returns>
		/// <remarks>This method only identifies the filename of the template file as it is selected in the dialog component.</remarks>
		public static string GetSelectPaletteFile(General.DTMColorDialog oColorDlg)
		{
			string sFilename = string.Empty;
			FieldInfo[] oFields = oColorDlg.GetType().GetFields(BindingFlags.NonPublic| BindingFlags.Instance| BindingFlags.Public);
			// Every instance field typed as an open or save dialog is checked. A later match with
			// a non-empty FileName overwrites an earlier one, so the field that GetFields returns
			// last wins. Null dialogs and empty names are skipped.
			foreach(FieldInfo oField in oFields)
			{
				if(System.ClassHelper.IsDerivedOfType(oField.FieldType, typeof(OpenFileDialog)))
				{
					OpenFileDialog oTemplateDlg = (OpenFileDialog) oField.GetValue(oColorDlg); 
					if((oTemplateDlg != null)&&(oTemplateDlg.FileName.Length>0))
					{
						sFilename = oTemplateDlg.FileName;
					}
				}
				else if(System.ClassHelper.IsDerivedOfType(oField.FieldType, typeof(SaveFileDialog)))
				{
					SaveFileDialog oTemplateDlg = (SaveFileDialog) oField.GetValue(oColorDlg); 
					if((oTemplateDlg != null)&&(oTemplateDlg.FileName.Length>0))
					{
						sFilename = oTemplateDlg.FileName;
					}
				}
			}
			return sFilename;
		}

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptGeneral");
		}
		
		public override bool IsDirty()
		{
			// Comparisons ignore case, so "TCP" against "tcp" does not count as a change.
			return (( string.Compare(m_oRefObject.m_sServerCnnl, lstRmtChannels.Text, true) != 0) || 
				(string.Compare(m_oRefObject.m_sServerHost, txtRmtHost.Text, true) != 0) ||
				(string.Compare(m_oRefObject.PaletteFile, txtPaletteName.Text, true) != 0));
		}
		
		public override void Initialize()
		{
			// The cast to object makes this a reference null check that bypasses any == operator
			// on cDtmHandler.
			if((object)m_oRefObject == null)
			{
				return;
			}
			// When no item matches the stored channel ignoring case, the current selection (index
			// 0 from the constructor) stays.
			for(int i=0, ni=lstRmtChannels.Items.Count; i<ni; i++)
			{
				if(string.Compare(m_oRefObject.m_sServerCnnl, lstRmtChannels.Items[i].ToString(), true) == 0)
				{
					lstRmtChannels.SelectedIndex = i;
					break;
				}
			}
			// Empty stored host or palette values leave the constructor defaults in the controls.
			if(m_oRefObject.m_sServerHost.Length > 0)
			{
				txtRmtHost.Text = m_oRefObject.m_sServerHost;
			}
			if(m_oRefObject.PaletteFile.Length > 0)
			{
				txtPaletteName.Text = m_oRefObject.PaletteFile;
			}
		}

		public override void UpdateData()
		{
			if((object)m_oRefObject == null)
			{
				return;
			}
			// Values are written as shown in the controls, including empty strings.
			m_oRefObject.m_sServerCnnl = lstRmtChannels.Text;
			m_oRefObject.m_sServerHost = txtRmtHost.Text;
			m_oRefObject.PaletteFile = txtPaletteName.Text;
		}

		public override void CancelData()
		{

		}

		public override bool HandleObject(	object oRefObject)
		{
			// Reference equality: the page handles only the exact handler instance it was built
			// with.
			return( (object)m_oRefObject == oRefObject);
		}
		
		#endregion

		#region Auxiliary Implementation
		/// <summary>
		/// One palette instance is shared by all pages and returned as-is by DefaultPalette.
		/// </summary>
		private static PaletaColor ms_oDefaultPalette = null;
		private ToolTip oToolTip;
		private RadioButton optRemotingServer;
		private GroupBox frmFrame1;
		private TextBox txtRmtHost;
		private Label lblCaption2;
		private Label lblCaption1;
		private ComboBox lstRmtChannels;
		private Label lblCaption;
		private Button cmdSelectPaletteFile;
		private TextBox txtPaletteName;
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
