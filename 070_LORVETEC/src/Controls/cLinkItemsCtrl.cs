/*
 * Keeps a sorted list box of link strings in step with an ArrayList of _cLink objects, each
 * holding a link and its description, and shows the selected link and its editable description in
 * two text boxes. Every lookup between the two lists compares link text case-insensitively,
 * because the list box sorts its items and positions differ. Links are added through an input
 * dialog, removed by button, and saved to and loaded from an XML file made of a Document root, a
 * Links element and Link entries.
 */
namespace LORVETEC.Controls
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Xml;
	using System.Windows.Forms;
	using LORVETEC.Data;

	/// <summary>
	/// cLinkItemsCtrl. Control con la lista de vínculos y sus descripciones
	/// </summary>
	internal class cLinkItemsCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ListBox lstLinks;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.Button cmdDelLink;
		private System.Windows.Forms.Button cmdAddLink;
		private System.Windows.Forms.TextBox txtDescription;
		private System.ComponentModel.IContainer components;

		// Lista de vínculos
		private ArrayList m_oLinks = new ArrayList();

		public delegate void SelectLinkEvenntHandler(object sender, string sSelectedLink);

		public event SelectLinkEvenntHandler OnSelectedLink;
		/// <summary>
		/// Hides the UserControl event so it is raised only from lstLinks_DoubleClick, and only for
		/// an item that matches a stored link.
		/// </summary>
		public new event System.EventHandler DoubleClick;

		public cLinkItemsCtrl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cLinkItemsCtrl));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdDelLink = new System.Windows.Forms.Button();
			this.cmdAddLink = new System.Windows.Forms.Button();
			this.lstLinks = new System.Windows.Forms.ListBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// cmdDelLink
			// 
			this.cmdDelLink.AccessibleDescription = resources.GetString("cmdDelLink.AccessibleDescription");
			this.cmdDelLink.AccessibleName = resources.GetString("cmdDelLink.AccessibleName");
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
			this.cmdAddLink.AccessibleDescription = resources.GetString("cmdAddLink.AccessibleDescription");
			this.cmdAddLink.AccessibleName = resources.GetString("cmdAddLink.AccessibleName");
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
			// lstLinks
			// 
			this.lstLinks.AccessibleDescription = resources.GetString("lstLinks.AccessibleDescription");
			this.lstLinks.AccessibleName = resources.GetString("lstLinks.AccessibleName");
			this.lstLinks.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstLinks.Anchor")));
			this.lstLinks.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstLinks.BackgroundImage")));
			this.lstLinks.ColumnWidth = ((int)(resources.GetObject("lstLinks.ColumnWidth")));
			this.lstLinks.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstLinks.Dock")));
			this.lstLinks.Enabled = ((bool)(resources.GetObject("lstLinks.Enabled")));
			this.lstLinks.Font = ((System.Drawing.Font)(resources.GetObject("lstLinks.Font")));
			this.lstLinks.HorizontalExtent = ((int)(resources.GetObject("lstLinks.HorizontalExtent")));
			this.lstLinks.HorizontalScrollbar = ((bool)(resources.GetObject("lstLinks.HorizontalScrollbar")));
			this.lstLinks.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstLinks.ImeMode")));
			this.lstLinks.IntegralHeight = ((bool)(resources.GetObject("lstLinks.IntegralHeight")));
			this.lstLinks.ItemHeight = ((int)(resources.GetObject("lstLinks.ItemHeight")));
			this.lstLinks.Location = ((System.Drawing.Point)(resources.GetObject("lstLinks.Location")));
			this.lstLinks.Name = "lstLinks";
			this.lstLinks.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstLinks.RightToLeft")));
			this.lstLinks.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstLinks.ScrollAlwaysVisible")));
			this.lstLinks.Size = ((System.Drawing.Size)(resources.GetObject("lstLinks.Size")));
			this.lstLinks.Sorted = true;
			this.lstLinks.TabIndex = ((int)(resources.GetObject("lstLinks.TabIndex")));
			this.oToolTip.SetToolTip(this.lstLinks, resources.GetString("lstLinks.ToolTip"));
			this.lstLinks.Visible = ((bool)(resources.GetObject("lstLinks.Visible")));
			this.lstLinks.SelectedIndexChanged += new System.EventHandler(this.lstLinks_SelectedIndexChanged);
			this.lstLinks.DoubleClick += new System.EventHandler(this.lstLinks_DoubleClick);
			// 
			// label6
			// 
			this.label6.AccessibleDescription = resources.GetString("label6.AccessibleDescription");
			this.label6.AccessibleName = resources.GetString("label6.AccessibleName");
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label6.Anchor")));
			this.label6.AutoSize = ((bool)(resources.GetObject("label6.AutoSize")));
			this.label6.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label6.Dock")));
			this.label6.Enabled = ((bool)(resources.GetObject("label6.Enabled")));
			this.label6.Font = ((System.Drawing.Font)(resources.GetObject("label6.Font")));
			this.label6.Image = ((System.Drawing.Image)(resources.GetObject("label6.Image")));
			this.label6.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label6.ImageAlign")));
			this.label6.ImageIndex = ((int)(resources.GetObject("label6.ImageIndex")));
			this.label6.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label6.ImeMode")));
			this.label6.Location = ((System.Drawing.Point)(resources.GetObject("label6.Location")));
			this.label6.Name = "label6";
			this.label6.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label6.RightToLeft")));
			this.label6.Size = ((System.Drawing.Size)(resources.GetObject("label6.Size")));
			this.label6.TabIndex = ((int)(resources.GetObject("label6.TabIndex")));
			this.label6.Text = resources.GetString("label6.Text");
			this.label6.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label6.TextAlign")));
			this.oToolTip.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
			this.label6.Visible = ((bool)(resources.GetObject("label6.Visible")));
			// 
			// txtHost
			// 
			this.txtHost.AccessibleDescription = resources.GetString("txtHost.AccessibleDescription");
			this.txtHost.AccessibleName = resources.GetString("txtHost.AccessibleName");
			this.txtHost.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtHost.Anchor")));
			this.txtHost.AutoSize = ((bool)(resources.GetObject("txtHost.AutoSize")));
			this.txtHost.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtHost.BackgroundImage")));
			this.txtHost.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtHost.Dock")));
			this.txtHost.Enabled = ((bool)(resources.GetObject("txtHost.Enabled")));
			this.txtHost.Font = ((System.Drawing.Font)(resources.GetObject("txtHost.Font")));
			this.txtHost.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtHost.ImeMode")));
			this.txtHost.Location = ((System.Drawing.Point)(resources.GetObject("txtHost.Location")));
			this.txtHost.MaxLength = ((int)(resources.GetObject("txtHost.MaxLength")));
			this.txtHost.Multiline = ((bool)(resources.GetObject("txtHost.Multiline")));
			this.txtHost.Name = "txtHost";
			this.txtHost.PasswordChar = ((char)(resources.GetObject("txtHost.PasswordChar")));
			this.txtHost.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtHost.RightToLeft")));
			this.txtHost.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtHost.ScrollBars")));
			this.txtHost.Size = ((System.Drawing.Size)(resources.GetObject("txtHost.Size")));
			this.txtHost.TabIndex = ((int)(resources.GetObject("txtHost.TabIndex")));
			this.txtHost.Text = resources.GetString("txtHost.Text");
			this.txtHost.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtHost.TextAlign")));
			this.oToolTip.SetToolTip(this.txtHost, resources.GetString("txtHost.ToolTip"));
			this.txtHost.Visible = ((bool)(resources.GetObject("txtHost.Visible")));
			this.txtHost.WordWrap = ((bool)(resources.GetObject("txtHost.WordWrap")));
			// 
			// label7
			// 
			this.label7.AccessibleDescription = resources.GetString("label7.AccessibleDescription");
			this.label7.AccessibleName = resources.GetString("label7.AccessibleName");
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label7.Anchor")));
			this.label7.AutoSize = ((bool)(resources.GetObject("label7.AutoSize")));
			this.label7.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label7.Dock")));
			this.label7.Enabled = ((bool)(resources.GetObject("label7.Enabled")));
			this.label7.Font = ((System.Drawing.Font)(resources.GetObject("label7.Font")));
			this.label7.Image = ((System.Drawing.Image)(resources.GetObject("label7.Image")));
			this.label7.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label7.ImageAlign")));
			this.label7.ImageIndex = ((int)(resources.GetObject("label7.ImageIndex")));
			this.label7.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label7.ImeMode")));
			this.label7.Location = ((System.Drawing.Point)(resources.GetObject("label7.Location")));
			this.label7.Name = "label7";
			this.label7.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label7.RightToLeft")));
			this.label7.Size = ((System.Drawing.Size)(resources.GetObject("label7.Size")));
			this.label7.TabIndex = ((int)(resources.GetObject("label7.TabIndex")));
			this.label7.Text = resources.GetString("label7.Text");
			this.label7.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label7.TextAlign")));
			this.oToolTip.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
			this.label7.Visible = ((bool)(resources.GetObject("label7.Visible")));
			// 
			// txtDescription
			// 
			this.txtDescription.AccessibleDescription = resources.GetString("txtDescription.AccessibleDescription");
			this.txtDescription.AccessibleName = resources.GetString("txtDescription.AccessibleName");
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtDescription.Anchor")));
			this.txtDescription.AutoSize = ((bool)(resources.GetObject("txtDescription.AutoSize")));
			this.txtDescription.BackColor = System.Drawing.Color.Cornsilk;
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
			this.txtDescription.TabStop = false;
			this.txtDescription.Text = resources.GetString("txtDescription.Text");
			this.txtDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDescription.TextAlign")));
			this.oToolTip.SetToolTip(this.txtDescription, resources.GetString("txtDescription.ToolTip"));
			this.txtDescription.Visible = ((bool)(resources.GetObject("txtDescription.Visible")));
			this.txtDescription.WordWrap = ((bool)(resources.GetObject("txtDescription.WordWrap")));
			this.txtDescription.Leave += new System.EventHandler(this.txtDescription_Leave);
			// 
			// cLinkItemsCtrl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.cmdDelLink);
			this.Controls.Add(this.cmdAddLink);
			this.Controls.Add(this.lstLinks);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtHost);
			this.Controls.Add(this.label7);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cLinkItemsCtrl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);
		}

		#endregion

		#region Eventos de los controles

		/// <summary>
		/// The list text is copied into txtHost first, so SelectedLink follows the selection even
		/// when no stored link matches. A match loads its description; no match clears the
		/// description box.
		/// </summary>
		private void lstLinks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_cLink oLink = SelectedItemLink;
			txtHost.Text = lstLinks.Text;
			if(oLink != null)
			{
				txtDescription.Text = oLink.Description;
				// Fires only for a selection matching a stored link, and carries the link
				// text.
				if(OnSelectedLink != null)
				{
					OnSelectedLink(this, oLink.Link);
					return;
				}
			}
			else
			{
				txtDescription.Text = string.Empty;
			}
		}

		private void lstLinks_DoubleClick(object sender, System.EventArgs e)
		{
			if(DoubleClick != null && SelectedItemLink != null)
			{
				DoubleClick(sender, e);
			}
		}

		/// <summary>
		/// Description edits are stored only when focus leaves the box, onto whichever link is
		/// selected at that moment.
		/// </summary>
		private void txtDescription_Leave(object sender, System.EventArgs e)
		{
			_cLink oLink = SelectedItemLink;
			if(oLink != null)
			{
				oLink.Description = txtDescription.Text;
			}
		}

		private void cmdAddLink_Click(object sender, System.EventArgs e)
		{
			string sLink = LORVETEC.Forms.InputTextDlg.InputText(ResourceHelper.GetString("Application.PromptWmsLinkMessage"), ResourceHelper.GetString("Application.Title"), txtHost.Text, true);
			// A link is accepted only if it is non-empty and differs, case-sensitively and before
			// trimming, from the current host text.
			if(sLink != null && sLink.Length > 0 && !sLink.Equals(txtHost.Text))
			{
				sLink = sLink.Trim();
				string sDescription = txtDescription.Text;
				int iPos;
				string sFile;
				foreach(_cLink oLink in m_oLinks)
				{
					// If another link already has this description (compared case-insensitively),
					// a new one is built from the lower-cased host and the file name without its
					// extension. For example, HOST/dir/File.xml gives host - File.
					if(string.Compare(oLink.Description, sDescription, true) == 0)
					{
						// Descripción repetida: la generamos a partir del host y del nombre del recurso
						sDescription = sLink.ToLower().Replace('\\', '/');
						sDescription = sDescription.Replace("http://", "");
						sDescription = sDescription.Replace("https://", "");
						sDescription = sDescription.TrimStart('/');
						if((iPos = sDescription.IndexOf('/')) == -1)
							break;
						sDescription = sDescription.Substring(0, iPos);
						// Backslashes count as separators for the host but not here, so
						// host\dir\f.xml keeps just host as its description.
						if((iPos = sLink.LastIndexOf('/')) == -1)
							break;
						sFile = sLink.Substring(iPos + 1);
						if((iPos = sFile.LastIndexOf('.')) != -1)
							sFile = sFile.Substring(0, iPos);
						sDescription = sDescription + " - " + sFile;
						break;
					}
				}
				// This must come before the list box add, because selecting the new item runs a
				// lookup in m_oLinks.
				m_oLinks.Add(new _cLink(sLink, sDescription));
				// Add returns the sorted position of the new item, and selecting it shows its
				// description through SelectedIndexChanged.
				lstLinks.SelectedIndex = lstLinks.Items.Add(sLink);
				cmdDelLink.Enabled = true;
			}
			lstLinks.Focus();
		}

		/// <summary>
		/// Removes the selected item and the first stored link that matches it case-insensitively.
		/// It then selects the item now at the same position, or the last item if the removed one
		/// was last.
		/// </summary>
		private void cmdDelLink_Click(object sender, System.EventArgs e)
		{
			int iIndex = lstLinks.SelectedIndex;
			int iLinkIndex = -1;
			if(iIndex != -1)
			{
				string sLink = lstLinks.Items[iIndex].ToString();
				lstLinks.Items.RemoveAt(iIndex);
				foreach(_cLink oLink in m_oLinks)
				{
					if(string.Compare(oLink.Link, sLink, true) == 0)
					{
						iLinkIndex = m_oLinks.IndexOf(oLink);
						break;
					}
				}
				if(iLinkIndex != -1)
					m_oLinks.RemoveAt(iLinkIndex);

				cmdDelLink.Enabled = lstLinks.Items.Count > 0;
				if(cmdDelLink.Enabled)
				{
					if(iIndex >= lstLinks.Items.Count)
						iIndex = lstLinks.Items.Count - 1;
					lstLinks.SelectedIndex = iIndex;
				}
			}
			lstLinks.Focus();
		}

		#endregion

		#region Propiedades

		/// <summary>
		/// Returns the first stored link matching the selected item, or null when nothing is
		/// selected or nothing matches. The setter selects the matching item and does nothing when
		/// there is none.
		/// </summary>
		private _cLink SelectedItemLink
		{
			get
			{
				int iIndex = lstLinks.SelectedIndex;
				if(iIndex != -1)
				{
					string sLink = lstLinks.Items[iIndex].ToString();
					foreach(_cLink oLink in m_oLinks)
					{
						if(string.Compare(oLink.Link, sLink, true) == 0)
							return oLink;
					}
				}
				return null;
			}
			set
			{
				for(int i = 0, iCount = lstLinks.Items.Count; i < iCount; i++)
				{
					if(string.Compare(lstLinks.Items[i].ToString(), value.Link, true) == 0)
					{
						lstLinks.SelectedIndex = i;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Reads the trimmed host text, which may have been typed and not be in the list. Setting a
		/// value selects a matching item; otherwise the value is only put, trimmed, into the host
		/// box.
		/// </summary>
		public string SelectedLink
		{
			get
			{
				return txtHost.Text.Trim();
			}
			set
			{
				for(int i = 0, iCount = lstLinks.Items.Count; i < iCount; i++)
				{
					if(string.Compare(lstLinks.Items[i].ToString(), value, true) == 0)
					{
						lstLinks.SelectedIndex = i;
						return;
					}
				}
				txtHost.Text = value.Trim();
			}
		}

		public new string Text
		{
			get
			{
				return SelectedLink;
			}
			set
			{
				SelectedLink = value;
			}
		}

		#endregion

		#region Serialización

		/// <summary>
		/// Writes a Document root with a Date attribute around the Links element, and returns false
		/// on any exception.
		/// </summary>
		public virtual bool SaveToFile(string sXmlFileName)
		{
			try
			{
				XmlTextWriter oXwriter = new XmlTextWriter(sXmlFileName, System.Text.Encoding.UTF8);
				oXwriter.Formatting = Formatting.Indented;
				oXwriter.WriteStartDocument();
				oXwriter.WriteComment("Documento de lista de vínculos.");
				oXwriter.WriteComment("Sample Works, Inc. - author@sample.example ");
				oXwriter.WriteStartElement("Document");
				oXwriter.WriteAttributeString("Date", DateTime.Now.ToString());
				Serialize(oXwriter);
				oXwriter.WriteEndElement();
				oXwriter.WriteEndDocument();
				oXwriter.Flush();
				oXwriter.Close();
				oXwriter = null;
				return true;
			}
			catch(Exception ex)
			{
				string s = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Both lists are cleared first, so a missing or unreadable file leaves only the default
		/// link, if one is given. Links parsed before a read error are kept. The first item is
		/// selected, and the result says whether any item exists.
		/// </summary>
		public virtual bool ReadFromFile(string sXmlFileName, string sDefaultLink, string sDefaultDescription)
		{
			m_oLinks.Clear();
			lstLinks.Items.Clear();

			XmlTextReader oXreader = null;
			try
			{
				try
				{
					if(File.Exists(sXmlFileName))
					{
						oXreader = new XmlTextReader(sXmlFileName);
						// With no resolver, external entities and DTDs are not fetched.
						oXreader.XmlResolver = null;
						oXreader.WhitespaceHandling = WhitespaceHandling.None;
						oXreader.MoveToContent();
						if(oXreader.Name != "Document")
							throw new ArgumentException("Formato de documento XML incorrecto");
						Serialize(oXreader);
						oXreader.Close();
						oXreader = null;
					}
				}
				catch(Exception ex)
				{
					string s = ex.Message;
				}
			}
			finally
			{
				if(oXreader != null)
				{
					oXreader.Close();
					oXreader = null;
				}
			}

			if(m_oLinks.Count == 0 && sDefaultLink != null && sDefaultLink.Length > 0)
				m_oLinks.Add(new _cLink(sDefaultLink, sDefaultDescription));

			foreach(_cLink oLink in m_oLinks)
				lstLinks.Items.Add(oLink.Link);

			if(lstLinks.Items.Count > 0)
				lstLinks.SelectedIndex = 0;
			return lstLinks.Items.Count > 0;
		}

		public virtual bool ReadFromFile(string sXmlFileName, string sDefaultLink)
		{
			return ReadFromFile(sXmlFileName, sDefaultLink, string.Empty);
		}

		protected virtual void Serialize(XmlTextWriter oXwriter)
		{
			oXwriter.WriteStartElement("Links");
			foreach(_cLink oLink in m_oLinks)
				oLink.Serialize(oXwriter);
			oXwriter.WriteEndElement();
		}

		/// <summary>
		/// Starts on the Document node and reads until the first end element, which in the written
		/// layout is the close of Links. The Links start tag is skipped as a non-Link node, and
		/// each self-closing Link element becomes a _cLink.
		/// </summary>
		protected virtual void Serialize(XmlTextReader oXreader)
		{
			while(oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
			{
				if(string.Compare(oXreader.LocalName, "Link", true) == 0)
				{
					_cLink oLink = new _cLink(oXreader);
					m_oLinks.Add(oLink);
				}
			}
		}

		#endregion

		#region Clase _cLink

		/// <summary>
		/// _cLink. Vínculo y su descripción
		/// </summary>
		private class _cLink
		{
			public string Link;
			public string Description;

			public _cLink()
			{
				Link = Description = string.Empty;
			}
			public _cLink(string sLink, string sDescription)
			{
				Link = sLink;
				Description = sDescription;
			}
			public _cLink(XmlTextReader oXreader) : this()
			{
				Serialize(oXreader);
			}

			public virtual void Serialize(XmlTextWriter oXwriter)
			{
				oXwriter.WriteStartElement("Link");
				oXwriter.WriteAttributeString("Key", Link);
				oXwriter.WriteAttributeString("Description", Description);
				oXwriter.WriteEndElement();
			}
			public virtual void Serialize(XmlTextReader oXreader)
			{
				// A missing attribute leaves the field null rather than empty.
				Link = oXreader.GetAttribute("Key");
				Description = oXreader.GetAttribute("Description");
			}
		}

		#endregion
	}
}
