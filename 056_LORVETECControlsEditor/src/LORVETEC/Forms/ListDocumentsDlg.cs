/*
 * A document-picker dialog: the user chooses an open document or a new one to receive the given
 * sources, and sets read-only mode and the spatial reference systems. The constructor checks each
 * source's type to decide whether writable mode and the object SRS choice are allowed. It then
 * fills the list with an optional new-document entry and the open documents, and preselects the
 * active one. The selection handler turns the name and SRS fields on or off. Once the dialog
 * closes, the caller reads SelectedDocument, ObjectReadOnly and ObjectSRS; SelectedDocument may
 * still prompt the user for a name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Controls.Editor;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine;

namespace LORVETEC.Forms
{
	internal class ListDocumentsDlg : LORVETEC.Forms.ListItemsDlg
	{
		//--- ListDocumentsDlg Class ---
		//---------------
		// Construction
		//---------------

		public ListDocumentsDlg (cMainForm oMainForm, string[] pSourceNames, bool bCanWritemode)
		{
			// Stored before anything else because the selection handler and SelectedDocument reach
			// the application only through this field.
			m_oMainForm = oMainForm;

			InitializeComponent ();

			cDocument oCurDoc = oMainForm.mi_Application.ActiveDocument;
			cDocuments oCol = oMainForm.mi_Application.Documents;

			// Initialize controls ...
			this.SuspendLayout ();

			Message.Text = ResourceHelper.GetString ("Documents.PromptSelect");
			ListView.Items.Clear ();
			chkReadOnly.Checked = true;

			// The element list and tree are shortened by the settings group's height so that the
			// group has room beside them.
			int iDocBarHeight = grpDocumentDAT.Height;
			lstElements.Size = new System.Drawing.Size (lstElements.Width, lstElements.Height - iDocBarHeight);
			treElements.Size = new System.Drawing.Size (treElements.Width, treElements.Height - iDocBarHeight);

			// Take care about selected objects
			m_bCanSupportsSRS = true;
			m_eInputObjSRS = 0;

			// Both combo boxes get the same list of systems, so an index in one points to the same
			// system in the other; lstProjectionsDOC_SelectedIndexChanged relies on this when it
			// copies the index.
			SystemConverter.FillAvailableSystems (lstProjectionsOBJ, true);
			SystemConverter.FillAvailableSystems (lstProjectionsDOC, true);

			int i, iCount, iCurrent, iSRS;

			// Check if we can load these objects in a writable mode
			if (pSourceNames != null && pSourceNames.GetLength (0) > 0)
				for (i = 0; i < pSourceNames.GetLength (0); i++)
				{
					// Each source can only clear bCanWritemode and m_bCanSupportsSRS, never set
					// them. m_eInputObjSRS is overwritten by each Terrain or default source, so
					// the last such source decides the preselected object SRS.
					eSourceTypes eType = IGisRecordset.TypeOfSource (pSourceNames [i]);
					switch (eType)
					{
						case eSourceTypes.GisDocument:
						{
							bCanWritemode = false;
							break;
						}
						case eSourceTypes.Unknown:
						case eSourceTypes.ImageFile:
						case eSourceTypes.Quadric:
						{
							bCanWritemode = m_bCanSupportsSRS = false;
							break;
						}
						case eSourceTypes.Terrain:
						{
							// Whatever it can be, no modification
							bCanWritemode = false;
							string strSRS = ClassHelper.SplitComplexItems (pSourceNames [i], "SystemReference");
							// The SRS code is read as up to five characters from offset 5 of the
							// SystemReference item ("EPSG:4326" gives 4326). A missing or too short
							// item falls back to the fixed code below.
							if (strSRS != null && strSRS.Length > 5)
								m_eInputObjSRS = ClassHelper.ToInt32 (strSRS.Substring (5, Math.Min (5, strSRS.Length - 5)));
							else
								m_eInputObjSRS = 23030;
							// Writing mode is disabled on any SRSs
							break;
						}
						default:
						{
							// Writable mode is dropped when the documents collection already
							// returns an object under this source name.
							if (bCanWritemode && oCol.Object (pSourceNames [i]) != null)
								bCanWritemode = false;
							m_eInputObjSRS = IGisRecordset.SpatialReferenceSystemOfSource (pSourceNames [i]);
							break;
						}
					}
				}

			lstProjectionsOBJ.Enabled = m_bCanSupportsSRS;
			chkReadOnly.Enabled = bCanWritemode;
			// Index 0 holds the new-document entry unless the application is in single-document
			// mode with a document open; SelectedDocumentIsNew treats index 0 as new only when its
			// text begins with '<'.
			iCurrent = 0;

			// Fill the views
			if ((oMainForm.ExecutionMode & cMainForm.eExecutionModes.SingleDocument) == 0 || oCol.Count <= 0)
				ListView.Items.Add (ResourceHelper.GetString ("Documents.DefaultNewTitle"));
			for (i = 0, iCount = oCol.Count; i < iCount; i++)
				ListView.Items.Add (oCol [i].Name);

			// The active document is matched to the list text without regard to case; if nothing
			// matches, the selection stays at index 0.
			if (oCurDoc != null)
				for (i = 0, iCount = ListView.Items.Count; i < iCount; i++)
					if (String.Compare (oCurDoc.Name, ListView.Items [i].ToString(), true) == 0)
					{
						iCurrent = i;
						break;
					}
			ListView.SelectedIndex = iCurrent;

			// Apply the configuration
			if (m_eInputObjSRS != 0)
			{
				// The object SRS entry whose code equals the input SRS is preselected; if no entry
				// matches, the combo keeps its default selection.
				for (i = 0, iCount = lstProjectionsOBJ.Items.Count; i < iCount; i++)
				{
					SystemConverter.GetSystemData (lstProjectionsOBJ.Items [i].ToString(), out iSRS);
					if (iSRS == m_eInputObjSRS)
					{
						lstProjectionsOBJ.SelectedIndex = i;
						break;
					}
				}
			}

			this.ResumeLayout (true);
			// Keeps the dialog above other windows while the user chooses.
			this.TopMost = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LORVETEC.Forms.ListDocumentsDlg));
			this.grpDocumentDAT = new System.Windows.Forms.GroupBox();
			this.grpSeparator = new System.Windows.Forms.GroupBox();
			this.chkReadOnly = new System.Windows.Forms.CheckBox();
			this.txtDocumentName = new System.Windows.Forms.TextBox();
			this.lblMessageNME = new System.Windows.Forms.Label();
			this.lstProjectionsOBJ = new System.Windows.Forms.ComboBox();
			this.lblMessageOBJ = new System.Windows.Forms.Label();
			this.lstProjectionsDOC = new System.Windows.Forms.ComboBox();
			this.lblMessageDOC = new System.Windows.Forms.Label();
			this.grpDocumentDAT.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstElements
			// 
			this.lstElements.Name = "lstElements";
			this.lstElements.SelectedIndexChanged += new System.EventHandler(this.lstElements_SelectedIndexChanged);
			this.lstElements.DoubleClick += new System.EventHandler(this.lstElements_DoubleClick);
			// 
			// treElements
			// 
			this.treElements.Name = "treElements";
			this.treElements.Size = ((System.Drawing.Size)(resources.GetObject("treElements.Size")));
			this.treElements.DoubleClick += new System.EventHandler(this.lstElements_DoubleClick);
			// 
			// grpDocumentDAT
			// 
			this.grpDocumentDAT.AccessibleDescription = resources.GetString("grpDocumentDAT.AccessibleDescription");
			this.grpDocumentDAT.AccessibleName = resources.GetString("grpDocumentDAT.AccessibleName");
			this.grpDocumentDAT.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpDocumentDAT.Anchor")));
			this.grpDocumentDAT.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpDocumentDAT.BackgroundImage")));
			this.grpDocumentDAT.Controls.Add(this.grpSeparator);
			this.grpDocumentDAT.Controls.Add(this.chkReadOnly);
			this.grpDocumentDAT.Controls.Add(this.txtDocumentName);
			this.grpDocumentDAT.Controls.Add(this.lblMessageNME);
			this.grpDocumentDAT.Controls.Add(this.lstProjectionsOBJ);
			this.grpDocumentDAT.Controls.Add(this.lblMessageOBJ);
			this.grpDocumentDAT.Controls.Add(this.lstProjectionsDOC);
			this.grpDocumentDAT.Controls.Add(this.lblMessageDOC);
			this.grpDocumentDAT.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpDocumentDAT.Dock")));
			this.grpDocumentDAT.Enabled = ((bool)(resources.GetObject("grpDocumentDAT.Enabled")));
			this.grpDocumentDAT.Font = ((System.Drawing.Font)(resources.GetObject("grpDocumentDAT.Font")));
			this.grpDocumentDAT.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpDocumentDAT.ImeMode")));
			this.grpDocumentDAT.Location = ((System.Drawing.Point)(resources.GetObject("grpDocumentDAT.Location")));
			this.grpDocumentDAT.Name = "grpDocumentDAT";
			this.grpDocumentDAT.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpDocumentDAT.RightToLeft")));
			this.grpDocumentDAT.Size = ((System.Drawing.Size)(resources.GetObject("grpDocumentDAT.Size")));
			this.grpDocumentDAT.TabIndex = ((int)(resources.GetObject("grpDocumentDAT.TabIndex")));
			this.grpDocumentDAT.TabStop = false;
			this.grpDocumentDAT.Text = resources.GetString("grpDocumentDAT.Text");
			this.grpDocumentDAT.Visible = ((bool)(resources.GetObject("grpDocumentDAT.Visible")));
			// 
			// grpSeparator
			// 
			this.grpSeparator.AccessibleDescription = resources.GetString("grpSeparator.AccessibleDescription");
			this.grpSeparator.AccessibleName = resources.GetString("grpSeparator.AccessibleName");
			this.grpSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpSeparator.Anchor")));
			this.grpSeparator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpSeparator.BackgroundImage")));
			this.grpSeparator.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpSeparator.Dock")));
			this.grpSeparator.Enabled = ((bool)(resources.GetObject("grpSeparator.Enabled")));
			this.grpSeparator.Font = ((System.Drawing.Font)(resources.GetObject("grpSeparator.Font")));
			this.grpSeparator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpSeparator.ImeMode")));
			this.grpSeparator.Location = ((System.Drawing.Point)(resources.GetObject("grpSeparator.Location")));
			this.grpSeparator.Name = "grpSeparator";
			this.grpSeparator.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpSeparator.RightToLeft")));
			this.grpSeparator.Size = ((System.Drawing.Size)(resources.GetObject("grpSeparator.Size")));
			this.grpSeparator.TabIndex = ((int)(resources.GetObject("grpSeparator.TabIndex")));
			this.grpSeparator.TabStop = false;
			this.grpSeparator.Text = resources.GetString("grpSeparator.Text");
			this.grpSeparator.Visible = ((bool)(resources.GetObject("grpSeparator.Visible")));
			// 
			// chkReadOnly
			// 
			this.chkReadOnly.AccessibleDescription = resources.GetString("chkReadOnly.AccessibleDescription");
			this.chkReadOnly.AccessibleName = resources.GetString("chkReadOnly.AccessibleName");
			this.chkReadOnly.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkReadOnly.Anchor")));
			this.chkReadOnly.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkReadOnly.Appearance")));
			this.chkReadOnly.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkReadOnly.BackgroundImage")));
			this.chkReadOnly.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkReadOnly.CheckAlign")));
			this.chkReadOnly.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkReadOnly.Dock")));
			this.chkReadOnly.Enabled = ((bool)(resources.GetObject("chkReadOnly.Enabled")));
			this.chkReadOnly.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkReadOnly.FlatStyle")));
			this.chkReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkReadOnly.Font")));
			this.chkReadOnly.Image = ((System.Drawing.Image)(resources.GetObject("chkReadOnly.Image")));
			this.chkReadOnly.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkReadOnly.ImageAlign")));
			this.chkReadOnly.ImageIndex = ((int)(resources.GetObject("chkReadOnly.ImageIndex")));
			this.chkReadOnly.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkReadOnly.ImeMode")));
			this.chkReadOnly.Location = ((System.Drawing.Point)(resources.GetObject("chkReadOnly.Location")));
			this.chkReadOnly.Name = "chkReadOnly";
			this.chkReadOnly.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkReadOnly.RightToLeft")));
			this.chkReadOnly.Size = ((System.Drawing.Size)(resources.GetObject("chkReadOnly.Size")));
			this.chkReadOnly.TabIndex = ((int)(resources.GetObject("chkReadOnly.TabIndex")));
			this.chkReadOnly.Text = resources.GetString("chkReadOnly.Text");
			this.chkReadOnly.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkReadOnly.TextAlign")));
			this.chkReadOnly.Visible = ((bool)(resources.GetObject("chkReadOnly.Visible")));
			// 
			// txtDocumentName
			// 
			this.txtDocumentName.AccessibleDescription = resources.GetString("txtDocumentName.AccessibleDescription");
			this.txtDocumentName.AccessibleName = resources.GetString("txtDocumentName.AccessibleName");
			this.txtDocumentName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtDocumentName.Anchor")));
			this.txtDocumentName.AutoSize = ((bool)(resources.GetObject("txtDocumentName.AutoSize")));
			this.txtDocumentName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtDocumentName.BackgroundImage")));
			this.txtDocumentName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtDocumentName.Dock")));
			this.txtDocumentName.Enabled = ((bool)(resources.GetObject("txtDocumentName.Enabled")));
			this.txtDocumentName.Font = ((System.Drawing.Font)(resources.GetObject("txtDocumentName.Font")));
			this.txtDocumentName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtDocumentName.ImeMode")));
			this.txtDocumentName.Location = ((System.Drawing.Point)(resources.GetObject("txtDocumentName.Location")));
			this.txtDocumentName.MaxLength = ((int)(resources.GetObject("txtDocumentName.MaxLength")));
			this.txtDocumentName.Multiline = ((bool)(resources.GetObject("txtDocumentName.Multiline")));
			this.txtDocumentName.Name = "txtDocumentName";
			this.txtDocumentName.PasswordChar = ((char)(resources.GetObject("txtDocumentName.PasswordChar")));
			this.txtDocumentName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtDocumentName.RightToLeft")));
			this.txtDocumentName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtDocumentName.ScrollBars")));
			this.txtDocumentName.Size = ((System.Drawing.Size)(resources.GetObject("txtDocumentName.Size")));
			this.txtDocumentName.TabIndex = ((int)(resources.GetObject("txtDocumentName.TabIndex")));
			this.txtDocumentName.Text = resources.GetString("txtDocumentName.Text");
			this.txtDocumentName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDocumentName.TextAlign")));
			this.txtDocumentName.Visible = ((bool)(resources.GetObject("txtDocumentName.Visible")));
			this.txtDocumentName.WordWrap = ((bool)(resources.GetObject("txtDocumentName.WordWrap")));
			// 
			// lblMessageNME
			// 
			this.lblMessageNME.AccessibleDescription = resources.GetString("lblMessageNME.AccessibleDescription");
			this.lblMessageNME.AccessibleName = resources.GetString("lblMessageNME.AccessibleName");
			this.lblMessageNME.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessageNME.Anchor")));
			this.lblMessageNME.AutoSize = ((bool)(resources.GetObject("lblMessageNME.AutoSize")));
			this.lblMessageNME.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessageNME.Dock")));
			this.lblMessageNME.Enabled = ((bool)(resources.GetObject("lblMessageNME.Enabled")));
			this.lblMessageNME.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageNME.Font")));
			this.lblMessageNME.Image = ((System.Drawing.Image)(resources.GetObject("lblMessageNME.Image")));
			this.lblMessageNME.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageNME.ImageAlign")));
			this.lblMessageNME.ImageIndex = ((int)(resources.GetObject("lblMessageNME.ImageIndex")));
			this.lblMessageNME.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessageNME.ImeMode")));
			this.lblMessageNME.Location = ((System.Drawing.Point)(resources.GetObject("lblMessageNME.Location")));
			this.lblMessageNME.Name = "lblMessageNME";
			this.lblMessageNME.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessageNME.RightToLeft")));
			this.lblMessageNME.Size = ((System.Drawing.Size)(resources.GetObject("lblMessageNME.Size")));
			this.lblMessageNME.TabIndex = ((int)(resources.GetObject("lblMessageNME.TabIndex")));
			this.lblMessageNME.Text = resources.GetString("lblMessageNME.Text");
			this.lblMessageNME.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageNME.TextAlign")));
			this.lblMessageNME.Visible = ((bool)(resources.GetObject("lblMessageNME.Visible")));
			// 
			// lstProjectionsOBJ
			// 
			this.lstProjectionsOBJ.AccessibleDescription = resources.GetString("lstProjectionsOBJ.AccessibleDescription");
			this.lstProjectionsOBJ.AccessibleName = resources.GetString("lstProjectionsOBJ.AccessibleName");
			this.lstProjectionsOBJ.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstProjectionsOBJ.Anchor")));
			this.lstProjectionsOBJ.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstProjectionsOBJ.BackgroundImage")));
			this.lstProjectionsOBJ.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstProjectionsOBJ.Dock")));
			this.lstProjectionsOBJ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstProjectionsOBJ.Enabled = ((bool)(resources.GetObject("lstProjectionsOBJ.Enabled")));
			this.lstProjectionsOBJ.Font = ((System.Drawing.Font)(resources.GetObject("lstProjectionsOBJ.Font")));
			this.lstProjectionsOBJ.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lstProjectionsOBJ.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstProjectionsOBJ.ImeMode")));
			this.lstProjectionsOBJ.IntegralHeight = ((bool)(resources.GetObject("lstProjectionsOBJ.IntegralHeight")));
			this.lstProjectionsOBJ.ItemHeight = ((int)(resources.GetObject("lstProjectionsOBJ.ItemHeight")));
			this.lstProjectionsOBJ.Location = ((System.Drawing.Point)(resources.GetObject("lstProjectionsOBJ.Location")));
			this.lstProjectionsOBJ.MaxDropDownItems = ((int)(resources.GetObject("lstProjectionsOBJ.MaxDropDownItems")));
			this.lstProjectionsOBJ.MaxLength = ((int)(resources.GetObject("lstProjectionsOBJ.MaxLength")));
			this.lstProjectionsOBJ.Name = "lstProjectionsOBJ";
			this.lstProjectionsOBJ.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstProjectionsOBJ.RightToLeft")));
			this.lstProjectionsOBJ.Size = ((System.Drawing.Size)(resources.GetObject("lstProjectionsOBJ.Size")));
			this.lstProjectionsOBJ.TabIndex = ((int)(resources.GetObject("lstProjectionsOBJ.TabIndex")));
			this.lstProjectionsOBJ.Text = resources.GetString("lstProjectionsOBJ.Text");
			this.lstProjectionsOBJ.Visible = ((bool)(resources.GetObject("lstProjectionsOBJ.Visible")));
			// 
			// lblMessageOBJ
			// 
			this.lblMessageOBJ.AccessibleDescription = resources.GetString("lblMessageOBJ.AccessibleDescription");
			this.lblMessageOBJ.AccessibleName = resources.GetString("lblMessageOBJ.AccessibleName");
			this.lblMessageOBJ.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessageOBJ.Anchor")));
			this.lblMessageOBJ.AutoSize = ((bool)(resources.GetObject("lblMessageOBJ.AutoSize")));
			this.lblMessageOBJ.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessageOBJ.Dock")));
			this.lblMessageOBJ.Enabled = ((bool)(resources.GetObject("lblMessageOBJ.Enabled")));
			this.lblMessageOBJ.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageOBJ.Font")));
			this.lblMessageOBJ.Image = ((System.Drawing.Image)(resources.GetObject("lblMessageOBJ.Image")));
			this.lblMessageOBJ.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageOBJ.ImageAlign")));
			this.lblMessageOBJ.ImageIndex = ((int)(resources.GetObject("lblMessageOBJ.ImageIndex")));
			this.lblMessageOBJ.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessageOBJ.ImeMode")));
			this.lblMessageOBJ.Location = ((System.Drawing.Point)(resources.GetObject("lblMessageOBJ.Location")));
			this.lblMessageOBJ.Name = "lblMessageOBJ";
			this.lblMessageOBJ.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessageOBJ.RightToLeft")));
			this.lblMessageOBJ.Size = ((System.Drawing.Size)(resources.GetObject("lblMessageOBJ.Size")));
			this.lblMessageOBJ.TabIndex = ((int)(resources.GetObject("lblMessageOBJ.TabIndex")));
			this.lblMessageOBJ.Text = resources.GetString("lblMessageOBJ.Text");
			this.lblMessageOBJ.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageOBJ.TextAlign")));
			this.lblMessageOBJ.Visible = ((bool)(resources.GetObject("lblMessageOBJ.Visible")));
			// 
			// lstProjectionsDOC
			// 
			this.lstProjectionsDOC.AccessibleDescription = resources.GetString("lstProjectionsDOC.AccessibleDescription");
			this.lstProjectionsDOC.AccessibleName = resources.GetString("lstProjectionsDOC.AccessibleName");
			this.lstProjectionsDOC.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstProjectionsDOC.Anchor")));
			this.lstProjectionsDOC.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstProjectionsDOC.BackgroundImage")));
			this.lstProjectionsDOC.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstProjectionsDOC.Dock")));
			this.lstProjectionsDOC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstProjectionsDOC.Enabled = ((bool)(resources.GetObject("lstProjectionsDOC.Enabled")));
			this.lstProjectionsDOC.Font = ((System.Drawing.Font)(resources.GetObject("lstProjectionsDOC.Font")));
			this.lstProjectionsDOC.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lstProjectionsDOC.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstProjectionsDOC.ImeMode")));
			this.lstProjectionsDOC.IntegralHeight = ((bool)(resources.GetObject("lstProjectionsDOC.IntegralHeight")));
			this.lstProjectionsDOC.ItemHeight = ((int)(resources.GetObject("lstProjectionsDOC.ItemHeight")));
			this.lstProjectionsDOC.Location = ((System.Drawing.Point)(resources.GetObject("lstProjectionsDOC.Location")));
			this.lstProjectionsDOC.MaxDropDownItems = ((int)(resources.GetObject("lstProjectionsDOC.MaxDropDownItems")));
			this.lstProjectionsDOC.MaxLength = ((int)(resources.GetObject("lstProjectionsDOC.MaxLength")));
			this.lstProjectionsDOC.Name = "lstProjectionsDOC";
			this.lstProjectionsDOC.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstProjectionsDOC.RightToLeft")));
			this.lstProjectionsDOC.Size = ((System.Drawing.Size)(resources.GetObject("lstProjectionsDOC.Size")));
			this.lstProjectionsDOC.TabIndex = ((int)(resources.GetObject("lstProjectionsDOC.TabIndex")));
			this.lstProjectionsDOC.Text = resources.GetString("lstProjectionsDOC.Text");
			this.lstProjectionsDOC.Visible = ((bool)(resources.GetObject("lstProjectionsDOC.Visible")));
			this.lstProjectionsDOC.SelectedIndexChanged += new System.EventHandler(this.lstProjectionsDOC_SelectedIndexChanged);
			// 
			// lblMessageDOC
			// 
			this.lblMessageDOC.AccessibleDescription = resources.GetString("lblMessageDOC.AccessibleDescription");
			this.lblMessageDOC.AccessibleName = resources.GetString("lblMessageDOC.AccessibleName");
			this.lblMessageDOC.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessageDOC.Anchor")));
			this.lblMessageDOC.AutoSize = ((bool)(resources.GetObject("lblMessageDOC.AutoSize")));
			this.lblMessageDOC.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessageDOC.Dock")));
			this.lblMessageDOC.Enabled = ((bool)(resources.GetObject("lblMessageDOC.Enabled")));
			this.lblMessageDOC.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageDOC.Font")));
			this.lblMessageDOC.Image = ((System.Drawing.Image)(resources.GetObject("lblMessageDOC.Image")));
			this.lblMessageDOC.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageDOC.ImageAlign")));
			this.lblMessageDOC.ImageIndex = ((int)(resources.GetObject("lblMessageDOC.ImageIndex")));
			this.lblMessageDOC.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessageDOC.ImeMode")));
			this.lblMessageDOC.Location = ((System.Drawing.Point)(resources.GetObject("lblMessageDOC.Location")));
			this.lblMessageDOC.Name = "lblMessageDOC";
			this.lblMessageDOC.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessageDOC.RightToLeft")));
			this.lblMessageDOC.Size = ((System.Drawing.Size)(resources.GetObject("lblMessageDOC.Size")));
			this.lblMessageDOC.TabIndex = ((int)(resources.GetObject("lblMessageDOC.TabIndex")));
			this.lblMessageDOC.Text = resources.GetString("lblMessageDOC.Text");
			this.lblMessageDOC.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessageDOC.TextAlign")));
			this.lblMessageDOC.Visible = ((bool)(resources.GetObject("lblMessageDOC.Visible")));
			// 
			// ListDocumentsDlg
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.grpDocumentDAT);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ListDocumentsDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Controls.SetChildIndex(this.lstElements, 0);
			this.Controls.SetChildIndex(this.treElements, 0);
			this.Controls.SetChildIndex(this.grpDocumentDAT, 0);
			this.grpDocumentDAT.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void lstElements_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking either the list or the tree accepts the dialog, but only when an
			// accept button is set.
			if (this.AcceptButton != null)
				this.AcceptButton.PerformClick();
		}

		private void lstProjectionsDOC_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With no known source SRS, the object SRS follows the document SRS choice index for
			// index.
			if (m_eInputObjSRS == 0)
				lstProjectionsOBJ.SelectedIndex = lstProjectionsDOC.SelectedIndex;
		}
		private void lstElements_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			cDocument oDoc = null;
			bool	  bIsNew = SelectedDocumentIsNew;

			// A new document keeps the document SRS editable; its name can be edited only outside
			// single-document mode and starts as a fresh valid name.
			if (bIsNew)
			{
				lstProjectionsDOC.Enabled = lblMessageDOC.Enabled = true;
				txtDocumentName.Enabled = lblMessageNME.Enabled = (m_oMainForm.ExecutionMode & cMainForm.eExecutionModes.SingleDocument) == 0;
				txtDocumentName.Text = m_oMainForm.mi_Application.Documents.GetNewValidName();
			}
			else
			{
				// An existing document locks the name and document SRS fields and shows its name
				// taken from the list text.
				lstProjectionsDOC.Enabled = lblMessageDOC.Enabled = txtDocumentName.Enabled = lblMessageNME.Enabled =
				false;
				txtDocumentName.Text = ListView.Text;
				oDoc = m_oMainForm.mi_Application.Documents [txtDocumentName.Text];
			}
			// The object SRS can be chosen only when the sources support SRS and the selection is
			// new or an existing document with a non-zero SRS.
			lstProjectionsOBJ.Enabled = lblMessageOBJ.Enabled = m_bCanSupportsSRS && (oDoc == null || oDoc.m_oWorkspace.SRS != 0);
			int iDocSRS = oDoc != null ? oDoc.m_oWorkspace.SRS : 0;

			int i, iCount, iSRS;

			// Selects the entry matching the document's SRS; for a new document iDocSRS is 0, so
			// it selects the entry with code 0 if there is one.
			for (i = 0, iCount = lstProjectionsDOC.Items.Count; i < iCount; i++)
			{
				SystemConverter.GetSystemData (lstProjectionsDOC.Items [i].ToString(), out iSRS);
				if (iSRS == iDocSRS)
				{
					lstProjectionsDOC.SelectedIndex = i;
					break;
				}
			}
		}

		//--- ListDocumentsDlg Class ---
		//private ------ Fields/properties -----
		private bool SelectedDocumentIsNew		{ get { return (lstElements.SelectedIndex == 0 && lstElements.Text.Length > 0 && (lstElements.Text.Substring (0, 1) == "<")); } }

		//public ------ Fields/properties -----
		public   bool ObjectReadOnly						{ get { return (!chkReadOnly.Enabled || chkReadOnly.Checked); } }
		/// <summary>
		/// Returns 0 whenever the object SRS combo is disabled.
		/// </summary>
		public   int ObjectSRS								{ get { int iSRS = 0; if (lstProjectionsOBJ.Enabled) SystemConverter.GetSystemData (lstProjectionsOBJ.Text, out iSRS);  return iSRS; } }
		public   cDocument SelectedDocument (out bool bIsNewDocument)
		{
			cDocument oDoc = null;
			String	strName;

			// bIsNewDocument is assigned inside the condition, so it is set on every path,
			// including the null return after a rejected name.
			if (bIsNewDocument = SelectedDocumentIsNew)
			{
				// Request a new document name
				strName = txtDocumentName.Text.Length > 0 ? txtDocumentName.Text : m_oMainForm.mi_Application.Documents.GetNewValidName();
				// Document already exists, ask user to provide a valid name
				while ((oDoc = m_oMainForm.mi_Application.Documents [strName]) != null)
				{
					// The prompt is filled with the clashing name and repeats until the name is
					// unused; an empty or cancelled answer returns null.
					strName = InputTextDlg.InputText (ResourceHelper.GetString ("Documents.AlreadyExist") + Environment.NewLine + ResourceHelper.GetString ("Documents.PromptName"), ResourceHelper.GetString ("Application.Title"), strName);
					if (strName == null || strName.Length <= 0)
						// Name rejected
						return null;
				}
				// The new document is marked dirty and takes its SRS from the document SRS combo.
				oDoc = new cDocument (strName, m_oMainForm.mi_Application.Aliases);
				// Document has been modified
				oDoc.IsDirty = true;
				// Default SRS
				SystemConverter.GetSystemData (lstProjectionsDOC.Text, out oDoc.m_oWorkspace.SRS);
			}
			else if ((m_oMainForm.ExecutionMode & cMainForm.eExecutionModes.SingleDocument) != 0)
				oDoc = m_oMainForm.mi_Application.Documents [0];
			else
				oDoc = m_oMainForm.mi_Application.Documents [ListView.Text];

			// An existing selection resolves to the first document in single-document mode;
			// otherwise it resolves to the document named by the list text.
			return oDoc;
		}

		//--- ListDocumentsDlg Class ---
		//---------------
		// Events
		//---------------
		protected override void OnShown(System.EventArgs e)
		{

			// Restore the focus
			System.Windows.Forms.Form frmParent = (System.Windows.Forms.Form) IMapApplication.MainWindow;
			// The main window is activated first and then the dialog, so that focus comes back to
			// the dialog once it is shown.
			if (frmParent!=null)
			{
				frmParent.Activate();
				frmParent.Focus();
			}

			this.Activate();
			this.Focus();

			base.OnShown (e);
		}

		//--- ListDocumentsDlg Class ---
		//private ------ Fields/properties -----
		private   cMainForm m_oMainForm;

		// SRS
		private   int		m_eInputObjSRS;
		/// <summary>
		/// Cleared when any source is of unknown, image or Quadric type. Together with
		/// m_eInputObjSRS, where 0 means no known source SRS, it controls whether the object SRS
		/// combo is enabled and preselected.
		/// </summary>
		private   bool		m_bCanSupportsSRS = true;



		// Designer host
		private System.Windows.Forms.ComboBox lstProjectionsOBJ;
		private System.Windows.Forms.Label lblMessageOBJ;
		private System.Windows.Forms.ComboBox lstProjectionsDOC;
		private System.Windows.Forms.Label lblMessageDOC;
		private System.Windows.Forms.GroupBox grpDocumentDAT;
		private System.Windows.Forms.Label lblMessageNME;
		private System.Windows.Forms.TextBox txtDocumentName;
		private System.Windows.Forms.GroupBox grpSeparator;
		private System.Windows.Forms.CheckBox chkReadOnly;
		private System.ComponentModel.IContainer components = null;
	}
}
