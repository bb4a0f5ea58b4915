/*
 * Shows one tab per recordset in a document's recordset list, each tab hosting a
 * cGisRecordsetCtrl, and keeps tab index and list index aligned so both can be read or removed by
 * the same selected index. Initialize rebuilds every tab from the document, and the remove button
 * deletes the selected tab and list entry together, raising OnRemoveRecordset. A description box
 * under the tabs is saved per recordset in a hashtable and reloaded when the selection changes.
 * Zoom, flash, hyperlink and search events from the child controls are forwarded to the document's
 * map views. The Extended flag is passed to every child, triggers a rebuild when changed, and is
 * round-tripped through XML.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.Text;

using System.IO;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls;

namespace LORVETEC.Controls.Editor
{
	public class cGisRecordsetsCtrl : UserControl, IPropertyPageFactory
	{
		private TabControl			tabFrame;
		private Button				cmdRemoveItem;
		private ToolTip				oToolTip;
		private Panel				panelEmpty;
		private TextBox				txtDescription;
		private Label				lblMsgDescription;
		private	IContainer			components;
		private cDocument			m_oDocument;
		/// <summary>
		/// Keyed by recordset object; values are description strings. DisposeComponents does not
		/// clear it, so descriptions survive a rebuild of the tabs.
		/// </summary>
		private Hashtable			m_oDescriptions = new Hashtable();
		private bool				m_bExtended = false;

		/// <summary>
		/// bLastRecordset is true when no tab page remains after the removal.
		/// </summary>
		public delegate void RemoveRecordsetEventHandler(IMemRecordset oRecordset, bool bLastRecordset);
		public event RemoveRecordsetEventHandler OnRemoveRecordset; 

		internal cGisRecordsetsCtrl()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The recordset controls inside the tab pages are not in the components container,
				// so they are disposed here.
				DisposeComponents();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGisRecordsetsCtrl));
			this.tabFrame = new System.Windows.Forms.TabControl();
			this.cmdRemoveItem = new System.Windows.Forms.Button();
			this.panelEmpty = new System.Windows.Forms.Panel();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblMsgDescription = new System.Windows.Forms.Label();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// tabFrame
			// 
			this.tabFrame.AccessibleDescription = resources.GetString("tabFrame.AccessibleDescription");
			this.tabFrame.AccessibleName = resources.GetString("tabFrame.AccessibleName");
			this.tabFrame.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabFrame.Alignment")));
			this.tabFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabFrame.Anchor")));
			this.tabFrame.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabFrame.Appearance")));
			this.tabFrame.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabFrame.BackgroundImage")));
			this.tabFrame.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabFrame.Dock")));
			this.tabFrame.Enabled = ((bool)(resources.GetObject("tabFrame.Enabled")));
			this.tabFrame.Font = ((System.Drawing.Font)(resources.GetObject("tabFrame.Font")));
			this.tabFrame.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabFrame.ImeMode")));
			this.tabFrame.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabFrame.ItemSize")));
			this.tabFrame.Location = ((System.Drawing.Point)(resources.GetObject("tabFrame.Location")));
			this.tabFrame.Name = "tabFrame";
			this.tabFrame.Padding = ((System.Drawing.Point)(resources.GetObject("tabFrame.Padding")));
			this.tabFrame.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabFrame.RightToLeft")));
			this.tabFrame.SelectedIndex = 0;
			this.tabFrame.ShowToolTips = ((bool)(resources.GetObject("tabFrame.ShowToolTips")));
			this.tabFrame.Size = ((System.Drawing.Size)(resources.GetObject("tabFrame.Size")));
			this.tabFrame.TabIndex = ((int)(resources.GetObject("tabFrame.TabIndex")));
			this.tabFrame.Text = resources.GetString("tabFrame.Text");
			this.oToolTip.SetToolTip(this.tabFrame, resources.GetString("tabFrame.ToolTip"));
			this.tabFrame.Visible = ((bool)(resources.GetObject("tabFrame.Visible")));
			this.tabFrame.SelectedIndexChanged += new System.EventHandler(this.tabFrame_SelectedIndexChanged);
			// 
			// cmdRemoveItem
			// 
			this.cmdRemoveItem.AccessibleDescription = resources.GetString("cmdRemoveItem.AccessibleDescription");
			this.cmdRemoveItem.AccessibleName = resources.GetString("cmdRemoveItem.AccessibleName");
			this.cmdRemoveItem.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdRemoveItem.Anchor")));
			this.cmdRemoveItem.BackColor = System.Drawing.Color.Silver;
			this.cmdRemoveItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdRemoveItem.BackgroundImage")));
			this.cmdRemoveItem.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdRemoveItem.Dock")));
			this.cmdRemoveItem.Enabled = ((bool)(resources.GetObject("cmdRemoveItem.Enabled")));
			this.cmdRemoveItem.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdRemoveItem.FlatStyle")));
			this.cmdRemoveItem.Font = ((System.Drawing.Font)(resources.GetObject("cmdRemoveItem.Font")));
			this.cmdRemoveItem.Image = ((System.Drawing.Image)(resources.GetObject("cmdRemoveItem.Image")));
			this.cmdRemoveItem.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdRemoveItem.ImageAlign")));
			this.cmdRemoveItem.ImageIndex = ((int)(resources.GetObject("cmdRemoveItem.ImageIndex")));
			this.cmdRemoveItem.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdRemoveItem.ImeMode")));
			this.cmdRemoveItem.Location = ((System.Drawing.Point)(resources.GetObject("cmdRemoveItem.Location")));
			this.cmdRemoveItem.Name = "cmdRemoveItem";
			this.cmdRemoveItem.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdRemoveItem.RightToLeft")));
			this.cmdRemoveItem.Size = ((System.Drawing.Size)(resources.GetObject("cmdRemoveItem.Size")));
			this.cmdRemoveItem.TabIndex = ((int)(resources.GetObject("cmdRemoveItem.TabIndex")));
			this.cmdRemoveItem.Text = resources.GetString("cmdRemoveItem.Text");
			this.cmdRemoveItem.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdRemoveItem.TextAlign")));
			this.oToolTip.SetToolTip(this.cmdRemoveItem, resources.GetString("cmdRemoveItem.ToolTip"));
			this.cmdRemoveItem.Visible = ((bool)(resources.GetObject("cmdRemoveItem.Visible")));
			this.cmdRemoveItem.Click += new System.EventHandler(this.cmdRemoveItem_Click);
			// 
			// panelEmpty
			// 
			this.panelEmpty.AccessibleDescription = resources.GetString("panelEmpty.AccessibleDescription");
			this.panelEmpty.AccessibleName = resources.GetString("panelEmpty.AccessibleName");
			this.panelEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelEmpty.Anchor")));
			this.panelEmpty.AutoScroll = ((bool)(resources.GetObject("panelEmpty.AutoScroll")));
			this.panelEmpty.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelEmpty.AutoScrollMargin")));
			this.panelEmpty.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelEmpty.AutoScrollMinSize")));
			this.panelEmpty.BackColor = System.Drawing.SystemColors.Window;
			this.panelEmpty.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelEmpty.BackgroundImage")));
			this.panelEmpty.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelEmpty.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelEmpty.Dock")));
			this.panelEmpty.Enabled = ((bool)(resources.GetObject("panelEmpty.Enabled")));
			this.panelEmpty.Font = ((System.Drawing.Font)(resources.GetObject("panelEmpty.Font")));
			this.panelEmpty.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelEmpty.ImeMode")));
			this.panelEmpty.Location = ((System.Drawing.Point)(resources.GetObject("panelEmpty.Location")));
			this.panelEmpty.Name = "panelEmpty";
			this.panelEmpty.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelEmpty.RightToLeft")));
			this.panelEmpty.Size = ((System.Drawing.Size)(resources.GetObject("panelEmpty.Size")));
			this.panelEmpty.TabIndex = ((int)(resources.GetObject("panelEmpty.TabIndex")));
			this.panelEmpty.Text = resources.GetString("panelEmpty.Text");
			this.oToolTip.SetToolTip(this.panelEmpty, resources.GetString("panelEmpty.ToolTip"));
			this.panelEmpty.Visible = ((bool)(resources.GetObject("panelEmpty.Visible")));
			// 
			// txtDescription
			// 
			this.txtDescription.AccessibleDescription = resources.GetString("txtDescription.AccessibleDescription");
			this.txtDescription.AccessibleName = resources.GetString("txtDescription.AccessibleName");
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtDescription.Anchor")));
			this.txtDescription.AutoSize = ((bool)(resources.GetObject("txtDescription.AutoSize")));
			this.txtDescription.BackColor = System.Drawing.SystemColors.Window;
			this.txtDescription.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtDescription.BackgroundImage")));
			this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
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
			this.txtDescription.Text = resources.GetString("txtDescription.Text");
			this.txtDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDescription.TextAlign")));
			this.oToolTip.SetToolTip(this.txtDescription, resources.GetString("txtDescription.ToolTip"));
			this.txtDescription.Visible = ((bool)(resources.GetObject("txtDescription.Visible")));
			this.txtDescription.WordWrap = ((bool)(resources.GetObject("txtDescription.WordWrap")));
			this.txtDescription.MouseLeave += new System.EventHandler(this.txtDescription_MouseLeave);
			// 
			// lblMsgDescription
			// 
			this.lblMsgDescription.AccessibleDescription = resources.GetString("lblMsgDescription.AccessibleDescription");
			this.lblMsgDescription.AccessibleName = resources.GetString("lblMsgDescription.AccessibleName");
			this.lblMsgDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMsgDescription.Anchor")));
			this.lblMsgDescription.AutoSize = ((bool)(resources.GetObject("lblMsgDescription.AutoSize")));
			this.lblMsgDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMsgDescription.Dock")));
			this.lblMsgDescription.Enabled = ((bool)(resources.GetObject("lblMsgDescription.Enabled")));
			this.lblMsgDescription.Font = ((System.Drawing.Font)(resources.GetObject("lblMsgDescription.Font")));
			this.lblMsgDescription.Image = ((System.Drawing.Image)(resources.GetObject("lblMsgDescription.Image")));
			this.lblMsgDescription.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMsgDescription.ImageAlign")));
			this.lblMsgDescription.ImageIndex = ((int)(resources.GetObject("lblMsgDescription.ImageIndex")));
			this.lblMsgDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMsgDescription.ImeMode")));
			this.lblMsgDescription.Location = ((System.Drawing.Point)(resources.GetObject("lblMsgDescription.Location")));
			this.lblMsgDescription.Name = "lblMsgDescription";
			this.lblMsgDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMsgDescription.RightToLeft")));
			this.lblMsgDescription.Size = ((System.Drawing.Size)(resources.GetObject("lblMsgDescription.Size")));
			this.lblMsgDescription.TabIndex = ((int)(resources.GetObject("lblMsgDescription.TabIndex")));
			this.lblMsgDescription.Text = resources.GetString("lblMsgDescription.Text");
			this.lblMsgDescription.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMsgDescription.TextAlign")));
			this.oToolTip.SetToolTip(this.lblMsgDescription, resources.GetString("lblMsgDescription.ToolTip"));
			this.lblMsgDescription.Visible = ((bool)(resources.GetObject("lblMsgDescription.Visible")));
			// 
			// cGisRecordsetsCtrl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.lblMsgDescription);
			this.Controls.Add(this.cmdRemoveItem);
			this.Controls.Add(this.tabFrame);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.panelEmpty);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGisRecordsetsCtrl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}

		//
		// OnSizeChanged
		//
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// The tab frame takes the height left after the description box and label. For
			// example, a height of 300 with a 64 box and a 16 label gives 220; with the frame
			// hidden both heights are 0 and the tabs fill the control.
			tabFrame.Size = new Size(Width, Height - txtDescription.Height -
				lblMsgDescription.Height);
		}

		//
		//	cmdRemoveItem_Click
		//
		private void cmdRemoveItem_Click(object sender, EventArgs e)
		{
			// if there are no tabs, leave
			tabFrame.Focus();
			int nSelectedIndex = tabFrame.SelectedIndex;
			if ((nSelectedIndex < 0) ||
				(m_oDocument == null) ||
				(m_oDocument.m_oRecordsets.Count < nSelectedIndex))
				return;

			// The description is dropped while the selected index still points at the recordset
			// being removed.
			IGisRecordset oCurrentRecordset = CurrentRecordset;
			if (oCurrentRecordset != null &&
				m_oDescriptions.ContainsKey(oCurrentRecordset))
				m_oDescriptions.Remove(oCurrentRecordset);

			// get selected tab
			TabPage oPage = tabFrame.TabPages[nSelectedIndex];
			tabFrame.TabPages.Remove(oPage);

			cGisRecordsetCtrl oRecordsetCtrl = null;
			if (oPage.Controls.Count > 0 && oPage.Controls[0] is cGisRecordsetCtrl)
			{
				oRecordsetCtrl = (cGisRecordsetCtrl)oPage.Controls[0];
				// Raised after the page is removed, so a page count of 0 means this was the last
				// recordset.
				if (OnRemoveRecordset != null)
					OnRemoveRecordset(oRecordsetCtrl.Recordset, tabFrame.TabPages.Count == 0);
				oRecordsetCtrl.Dispose();
			}

			// remove recordset from recordset collection
			if (m_oDocument == null)
				return;
			// The list entry is removed at the same index as the tab, keeping both aligned.
			m_oDocument.m_oRecordsets.RemoveAt(nSelectedIndex);
			if (tabFrame.TabPages.Count > 0)
			{
				// The document is detached while the selection moves, so the SelectedIndexChanged
				// raised by the assignment sees no current recordset. The handler is then called
				// again with the document restored to load the right description. Removing tab 2
				// selects tab 1; removing tab 0 keeps index 0, now the former tab 1.
				cDocument oBackupDoc = m_oDocument;
				m_oDocument = null;
				tabFrame.SelectedIndex = nSelectedIndex == 0 ? nSelectedIndex : nSelectedIndex - 1;
				m_oDocument = oBackupDoc;
				tabFrame_SelectedIndexChanged(this, EventArgs.Empty);
			}
			cmdRemoveItem.Visible = tabFrame.Visible =
				txtDescription.Visible = lblMsgDescription.Visible = 
				m_oDocument.m_oRecordsets.Count > 0;
			panelEmpty.Visible = !tabFrame.Visible;
			// repaint
			if (tabFrame.Visible)
			{
				// Hiding the tab strip and cycling its Appearance forces it to redraw after a page
				// is removed.
				TabAppearance oBackup = tabFrame.Appearance;
				tabFrame.Visible = false;
				tabFrame.Appearance = TabAppearance.Normal;
				tabFrame.Appearance = oBackup;
				tabFrame.Visible = true;
			}

			// dirty document
			m_oDocument.Invalidate();
		}

		//
		// tabFrame_SelectedIndexChanged
		//
		private void tabFrame_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Loads the saved description for the selected recordset, or empty text when there is
			// none.
			IGisRecordset oCurrentRecordset = CurrentRecordset;
			txtDescription.Text = oCurrentRecordset != null &&
				m_oDescriptions.ContainsKey(oCurrentRecordset) ?
				m_oDescriptions[oCurrentRecordset].ToString() : string.Empty;
		}

		//
		// txtDescription_MouseLeave
		//
		private void txtDescription_MouseLeave(object sender, EventArgs e)
		{
			// Leaving the box with the mouse is the only point where typed text is stored.
			IGisRecordset oCurrentRecordset = CurrentRecordset;
			if (oCurrentRecordset == null)
				return;
			if (m_oDescriptions.ContainsKey(oCurrentRecordset))
				m_oDescriptions[oCurrentRecordset] = txtDescription.Text;
			else
				m_oDescriptions.Add(oCurrentRecordset, txtDescription.Text);
		}

		//
		// ShowDescriptionFrame
		//
		internal void ShowDescriptionFrame(bool bShowFrame)
		{
			// Heights of 0 collapse the description area.
			lblMsgDescription.Height = bShowFrame ? 16 : 0;
			txtDescription.Height = bShowFrame ? 64 : 0;
			Rectangle r = Bounds;
			// Shrinking by one pixel and restoring the size forces a real size change, so
			// OnSizeChanged recomputes the tab frame for the new heights.
			SetBounds(0, 0, r.Width - 1, r.Height - 1, BoundsSpecified.Size);
			SetBounds(0, 0, r.Width, r.Height, BoundsSpecified.Size);
		}

		//
		//	Extended
		//
		public bool Extended
		{
			get 
			{
				return m_bExtended;	
			}
			set 
			{
				if (m_bExtended == value)
					return;
				m_bExtended = value;
				// Rebuilding all the tabs is how existing child controls receive the new flag.
				if (m_oDocument != null)
					Initialize(m_oDocument);
			}
		}

		//
		//	Serialize
		//
		public virtual void Serialize(XmlTextWriter oXwriter)
		{
			oXwriter.WriteStartElement("RecordsetExplorer");
			// bool.ToString writes "True" or "False", which Convert.ToBoolean reads back.
			oXwriter.WriteAttributeString("Extended", m_bExtended.ToString());
			oXwriter.WriteEndElement();
		}

		//
		//	Serialize
		//
		public virtual void Serialize(XmlTextReader oXreader)
		{
			// Goes through the property, so a changed value rebuilds the tabs when a document is
			// loaded. A missing attribute converts to false.
			Extended = Convert.ToBoolean(oXreader.GetAttribute("Extended"));
		}

		public IGisRecordset CurrentRecordset
		{
			get
			{
				// Returns null when there is no document or the index is outside the list,
				// including -1 when there are no tabs.
				int nSelectedIndex = tabFrame.SelectedIndex;
				return (m_oDocument == null ||
					nSelectedIndex < 0 ||
					nSelectedIndex >= m_oDocument.m_oRecordsets.Count) ?
					null :
					(IGisRecordset)m_oDocument.m_oRecordsets[nSelectedIndex];
			}
			set
			{
				// Replaces only the list entry at the selected tab; the tab's child control keeps
				// its old recordset.
				int nOldSelectedIndex = tabFrame.SelectedIndex;
				if (nOldSelectedIndex != -1 && m_oDocument != null)
					m_oDocument.m_oRecordsets[nOldSelectedIndex] = value;
			}
		}

		public void Clear()
		{
			Initialize(null);
		}

		//
		// Initialize
		//
		public void Initialize(cDocument oDocument)
		{
			// DisposeComponents clears m_oDocument, so the new document is assigned after it.
			DisposeComponents();

			m_oDocument = oDocument;
			// Reading Handle makes sure the control's window exists before the tab pages are
			// added.
			IntPtr hWnd = Handle;

			if (oDocument == null)
				return;

			int n = m_oDocument.m_oRecordsets.Count, nRecords = 0;
			SuspendLayout();

			cEcfConfiguration oEcfContext = m_oDocument.Workspace.EcfContext;
			for (int i = 0; i < n; i++)
			{
				IMemRecordset oRecordset = (IMemRecordset)m_oDocument.m_oRecordsets[i];
				cGisRecordsetCtrl oRecordsetCtrl = new cGisRecordsetCtrl();
				// The workspace is notified about the new child before the child is configured or
				// initialized.
				oDocument.m_oWorkspace.NotifyState(
					eNotifyCodes.WorkspacePrepareControl, this, oRecordsetCtrl);
				oRecordsetCtrl.Dock = DockStyle.Fill;
				oRecordsetCtrl.OnZoomElement += new cGisRecordsetCtrl.ZoomElementEventHandler(OnZoomElement);
				oRecordsetCtrl.OnFlashElement += new cGisRecordsetCtrl.FlashElementEventHandler(OnFlashElement);
				oRecordsetCtrl.OnHiperlinkElement += new cGisRecordsetCtrl.HiperlinkElementEventHandler(OnHiperlinkElement);
				oRecordsetCtrl.OnSearchedElements += new cGisRecordsetCtrl.SearchedElementsEventHandler(OnSearchedElements);

				// The title uses the zero-based list index, and the page name uses the table name
				// plus that index.
				TabPage oTab = new TabPage(string.Format("{0} {1}", ResourceHelper.GetString("Recordset.Title"), i));
				oTab.SuspendLayout();
				oTab.Name = string.Format("{0}_{1}", ((IGisRecordset)oRecordset).GetTableName(), i);
				oTab.Controls.Add(oRecordsetCtrl);
				oTab.ResumeLayout(false);
				tabFrame.Controls.Add(oTab);
				// Initialized after its page is added to the frame; the transform callbacks point
				// to the document's workspace.
				oRecordsetCtrl.Initialize(
					oEcfContext, 
					oRecordset, Extended, 
					new tPoint3D.ApplyTransformEventHandler(oDocument.m_oWorkspace.ApplyTransform), 
					new tPoint3D.ApplyTransformEventHandler(oDocument.m_oWorkspace.ResetTransform));
				nRecords += ((IGisRecordset)oRecordset).GetRecordCount();
			}
			cmdRemoveItem.Visible = tabFrame.Visible =
				txtDescription.Visible = lblMsgDescription.Visible = n > 0;
			panelEmpty.Visible = !tabFrame.Visible;
		    tabFrame.SendToBack();
		    txtDescription.SendToBack();
			// The last tab is selected with the document detached, so the selection handler leaves
			// the description box empty after a rebuild.
			cDocument oBackup = m_oDocument;
			m_oDocument = null;
			if (n > 0)
				tabFrame.SelectedIndex = n - 1;
			m_oDocument = oBackup;

			ResumeLayout(true);
		}

		private void DisposeComponents()
		{
			// Returns the control to its empty state: tabs hidden, placeholder panel shown,
			// children disposed, no document.
			cmdRemoveItem.Visible = tabFrame.Visible =
				txtDescription.Visible = lblMsgDescription.Visible = false;
			panelEmpty.Visible = true;
			foreach (TabPage oTab in tabFrame.TabPages)
			{
				foreach (Control c in oTab.Controls)
					c.Dispose();
				oTab.Controls.Clear();
			}
			tabFrame.TabPages.Clear();
			m_oDocument = null;
		}

		//
		//	OnZoomElement
		//
		private void OnZoomElement(cExtent oExtent)
		{
			if (m_oDocument == null || m_oDocument.Views == null)
				return;
			int nViews = m_oDocument.Views.Count;
			// The same extent is applied to every open view.
			for (int i = 0; i < nViews; i++)
				m_oDocument.Views[i].MapWindow.DoZoomToExtent(oExtent, false);
		}

		//
		//	OnFlashElement
		//
		private void OnFlashElement(cElement oElement)
		{
			if (m_oDocument == null || m_oDocument.Views == null)
				return;
			int nViews = m_oDocument.Views.Count;
			for (int i = 0; i < nViews; i++)
				m_oDocument.Views[i].MapWindow.FlashElement(oElement, 1);
		}

		//
		//	OnHiperlinkElement
		//
		private void OnHiperlinkElement(cElement oElement)
		{
			if (m_oDocument == null || m_oDocument.Views == null)
				return;
			// The hyperlink is looked up on the loaded feature of the current recordset's file
			// whose Id matches the element's feature; only the first match is used.
			IMemRecordset oRecordset = CurrentRecordset as IMemRecordset;
			if (oRecordset != null)
			{
				cGisFile oFile = oRecordset.OwnerFile;
				c3dFeatureFile oHotFile = m_oDocument.Workspace.Objects.GetObject(oFile);
				if (oHotFile != null)
				{
					foreach (cMapFeature oFeature in oHotFile.GetLoadedFeatures())
					{
						if (oFeature.Id == oElement.idFeature)
						{
							if (oFeature.Hiperlink != null && oFeature.Hiperlink.Length > 0)
								ExecuteHiperlink(oFeature, oElement);
							else
								MessageBox.Show(
									ResourceHelper.GetString("Recordset.PromptNullHiperlink"),
									ResourceHelper.GetString("Application.Title"),
									MessageBoxButtons.OK, 
									MessageBoxIcon.Asterisk);

							break;
						}
					}
				}
			}
		}

		//
		//	OnSearchedElements
		//
		private void OnSearchedElements(IMemRecordset oRecordset, bool bZoomToRecordset)
		{
			if (m_oDocument == null)
				return;
			// A null or empty search result only shows a message.
			if (oRecordset != null && oRecordset.GetRecordCount() > 0)
			{
				// With views open, the result becomes a selection in the first view. Without
				// views, the document's recordsets are replaced by the result and the tabs are
				// rebuilt.
				if (m_oDocument.HasViews())
				{
					// add searched recordset based on selected elements
					m_oDocument.m_oDocViews[0].Form.MapWindow.DoSelectElements(oRecordset);
				}
				else
				{
					// create tables with searched elements
					m_oDocument.Recordsets.Clear();
					m_oDocument.Recordsets.Add(oRecordset);
					Initialize(m_oDocument);
				}

				if (bZoomToRecordset && m_oDocument.HasViews())
					m_oDocument.m_oDocViews[0].Form.MapWindow.DoZoomToExtent(
						oRecordset.GetExtent());
			}
			else
			{
				MessageBox.Show(
					ResourceHelper.GetString("Recordset.PromptNullResult"),
					ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.OK, 
					MessageBoxIcon.Asterisk);
			}
		}

		//
		//	ExecuteHiperlink
		//
		private void ExecuteHiperlink(cMapFeature oFeature, cElement oElement)
		{
			string strFileToExecute = string.Empty;
			if (oFeature.Hiperlink != null && oFeature.Hiperlink.Length > 0)
			{
				try
				{
					// Resolution order: an existing path is used as is; a "§(...)" form uses the
					// inner text when that file exists, otherwise the inner text with its
					// expressions resolved against the element; anything else is passed through
					// unchanged. Substring(2, Length - 3) strips the prefix and the last
					// character, so "§(a.doc)" (8 chars) gives "a.doc".
					if (File.Exists(oFeature.Hiperlink))
						strFileToExecute = oFeature.Hiperlink;
					else if (oFeature.Hiperlink.Length > 2 &&
						oFeature.Hiperlink[0] == '§' && oFeature.Hiperlink[1] == '(' &&
						File.Exists(oFeature.Hiperlink.Substring(2, oFeature.Hiperlink.Length - 3)))
						strFileToExecute = oFeature.Hiperlink.Substring(2, oFeature.Hiperlink.Length - 3);
					else if (oFeature.Hiperlink.Length > 2 &&
						oFeature.Hiperlink[0] == '§' && oFeature.Hiperlink[1] == '(')
					{
						strFileToExecute = oFeature.Hiperlink.Substring(2, oFeature.Hiperlink.Length - 3);
						// filename has expressions
						strFileToExecute = cGisFile.ResolveExpr(strFileToExecute, oElement);
					}
					else
						strFileToExecute = oFeature.Hiperlink;

					// The wait cursor is reset on both the success and the failure path.
					Cursor.Current = Cursors.WaitCursor;
					Process oProc = new Process();
					oProc.StartInfo.FileName = System.FileHelper.NormalizeFileName(strFileToExecute);
					oProc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
					oProc.Start();
					Cursor.Current = Cursors.Default;
				}
				catch (Exception e)
				{
					Cursor.Current = Cursors.Default;
					// The message shows both the raw hyperlink and the resolved value, so a failed
					// resolution can be told apart from a failed start.
					MessageBox.Show(
						"Hiperlink: " + oFeature.Hiperlink + Environment.NewLine + 
						"-> " + strFileToExecute + Environment.NewLine +
						Environment.NewLine +
						"ERROR: " + e.Message,
						ResourceHelper.GetString("Application.Title"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}

		#region IPropertyPageFactory Members

		public virtual IPropertyPage[] GetPropertyPages()
		{
			// A single property page bound to this control.
			IPropertyPage[] arrPages = new IPropertyPage[1];
			arrPages[0] = new cGisRecordsetsPage(this);
			return arrPages;
		}

		#endregion
	}

}
