// Stand-in for the docking library (WinFormsUI, 1.0-era API) that the suite ships renamed as
// LORVETEC.Controls.WinFormsUI: DockPanel, the control that holds the dock areas (left, right,
// top, bottom, documents, a bottom auto-hide strip) and the floating windows of its contents, and
// saves/loads their layout as XML. Written from the suite's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace LORVETEC.Controls.WinFormsUI
{
	/// <summary>
	/// Keeps each content it is handed in a list and in one of six panes (left, right, top, bottom,
	/// documents, bottom auto-hide) or in a floating window of its own. SetDockState moves a
	/// content between these places, and the side areas are resized from their portions. The
	/// arrangement can be saved to XML and loaded back. A content joins the panel on its first
	/// SetDockState and leaves it when it is closed or disposed, raising ContentAdded and
	/// ContentRemoved. Unlike the library's DockPanel, it offers no dragging of contents from one
	/// area to another with the mouse.
	/// </summary>
	public class DockPanel : Panel
	{
		public delegate void DockContentEventHandler(object sender, DockContentEventArgs e);
		public delegate void ReadXmlUserConfigurationHandler(XmlTextReader oXreader);
		public delegate void SaveXmlUserConfigurationHandler(XmlTextWriter oXwriter);

		public event DockContentEventHandler ContentAdded;
		public event DockContentEventHandler ContentRemoved;
		public event EventHandler ActiveDocumentChanged;
		/// <summary>Reads the application's own section of a layout; the reader stands on its start element.</summary>
		public event ReadXmlUserConfigurationHandler OnReadXmlUserConfiguration;
		/// <summary>Writes the application's own elements into a layout being saved.</summary>
		public event SaveXmlUserConfigurationHandler OnSaveXmlUserConfiguration;

		private List<DockContent>	m_aContents = new List<DockContent>();
		private DockPane			m_oDocumentPane, m_oLeftPane, m_oRightPane, m_oTopPane, m_oBottomPane, m_oAutoHidePane;
		private Splitter			m_oLeftSplitter, m_oRightSplitter, m_oTopSplitter, m_oBottomSplitter;
		private Panel				m_oAutoHideStrip;
		private DockContent			m_oActiveDocument, m_oActiveAutoHideContent;
		private double				m_dLeftPortion = 0.25, m_dRightPortion = 0.25, m_dTopPortion = 0.25, m_dBottomPortion = 0.25;
		private bool				m_bSingleDocument;

		public DockPanel()
		{
			// Docking lays out the last added control first: the auto-hide strip takes the bottom
			// edge, then the left, right, top and bottom areas, and the documents fill the rest.
			m_oDocumentPane = new DockPane(this, DockState.Document, null);
			m_oDocumentPane.Dock = DockStyle.Fill;
			m_oDocumentPane.BackColor = SystemColors.AppWorkspace;
			m_oDocumentPane.Visible = true;
			Controls.Add(m_oDocumentPane);
			m_oBottomPane = AddSide(DockState.DockBottom, DockStyle.Bottom, out m_oBottomSplitter);
			m_oTopPane = AddSide(DockState.DockTop, DockStyle.Top, out m_oTopSplitter);
			m_oRightPane = AddSide(DockState.DockRight, DockStyle.Right, out m_oRightSplitter);
			m_oLeftPane = AddSide(DockState.DockLeft, DockStyle.Left, out m_oLeftSplitter);
			// In this stub auto-hide exists only along the bottom edge, with a single strip of
			// buttons, while the library's DockPanel also auto-hides contents on the left, right
			// and top edges, each with a strip of its own.
			m_oAutoHideStrip = new Panel();
			m_oAutoHideStrip.Dock = DockStyle.Bottom;
			m_oAutoHideStrip.Height = 22;
			m_oAutoHideStrip.Visible = false;
			Controls.Add(m_oAutoHideStrip);
			// The auto-hide pane slides over the other areas, above the strip.
			m_oAutoHidePane = new DockPane(this, DockState.DockBottomAutoHide, null);
			Controls.Add(m_oAutoHidePane);
		}
		private DockPane AddSide(DockState eState, DockStyle eDock, out Splitter oSplitter)
		{
			oSplitter = new Splitter();
			oSplitter.Dock = eDock;
			oSplitter.Visible = false;
			oSplitter.SplitterMoved += new SplitterEventHandler(Splitter_SplitterMoved);
			Controls.Add(oSplitter);
			DockPane oPane = new DockPane(this, eState, null);
			oPane.Dock = eDock;
			Controls.Add(oPane);
			return oPane;
		}

		#region Properties
		public DockContent ActiveDocument
		{
			get { return m_oActiveDocument; }
		}
		/// <summary>The auto-hidden content slid out over the panel, or null.</summary>
		public DockContent ActiveAutoHideContent
		{
			get { return m_oActiveAutoHideContent; }
			set
			{
				if (value == m_oActiveAutoHideContent) return;
				if (value != null && value.DockState != DockState.DockBottomAutoHide) value = null;
				m_oActiveAutoHideContent = value;
				if (value != null) m_oAutoHidePane.SetActiveContent(value);
				LayoutAutoHide();
			}
		}
		public DockContent[] Documents
		{
			get { return m_oDocumentPane.m_aContents.ToArray(); }
		}
		/// <summary>The documents are shown without tabs.</summary>
		public bool SingleDocument
		{
			get { return m_bSingleDocument; }
			set { m_bSingleDocument = value; m_oDocumentPane.RefreshStrip(); }
		}
		// Sizes of the side areas: a part of the panel (up to 1) or pixels.
		public double DockLeftPortion
		{
			get { return m_dLeftPortion; }
			set { m_dLeftPortion = value; ApplyPortions(); }
		}
		public double DockRightPortion
		{
			get { return m_dRightPortion; }
			set { m_dRightPortion = value; ApplyPortions(); }
		}
		public double DockTopPortion
		{
			get { return m_dTopPortion; }
			set { m_dTopPortion = value; ApplyPortions(); }
		}
		public double DockBottomPortion
		{
			get { return m_dBottomPortion; }
			set { m_dBottomPortion = value; ApplyPortions(); }
		}
		#endregion

		#region Contents and panes
		/// <summary>Moves a content to a state, joining it to this panel first.</summary>
		internal void SetDockState(DockContent oContent, DockState eState)
		{
			if (oContent.m_oDockPanel != this)
			{
				if (oContent.m_oDockPanel != null) oContent.m_oDockPanel.RemoveContent(oContent);
				oContent.m_oDockPanel = this;
				m_aContents.Add(oContent);
				oContent.FormClosed += new FormClosedEventHandler(Content_FormClosed);
				oContent.Disposed += new EventHandler(Content_Disposed);
				if (ContentAdded != null) ContentAdded(this, new DockContentEventArgs(oContent));
			}
			if (oContent.m_eDockState == eState || !oContent.RaiseDockStateChanging(eState))
				return;

			oContent.m_eDockState = eState;
			if (eState != DockState.Hidden) oContent.m_eVisibleState = eState;
			if (eState != DockState.Hidden && eState != DockState.Float) oContent.m_eDockedState = eState;
			if (oContent == m_oActiveAutoHideContent) m_oActiveAutoHideContent = null;
			LeavePane(oContent);
			if (eState != DockState.Hidden)
			{
				DockPane oPane = GetPane(oContent, eState);
				oContent.m_oPane = oPane;
				oPane.AddContent(oContent);
				if (oPane.FloatWindow != null) oPane.FloatWindow.Show();
			}
			else
				oContent.Visible = false;
			RefreshPanes();
			oContent.RaiseDockStateChanged();
		}
		private DockPane GetPane(DockContent oContent, DockState eState)
		{
			switch (eState)
			{
				case DockState.DockLeft: return m_oLeftPane;
				case DockState.DockRight: return m_oRightPane;
				case DockState.DockTop: return m_oTopPane;
				case DockState.DockBottom: return m_oBottomPane;
				case DockState.DockBottomAutoHide: return m_oAutoHidePane;
				case DockState.Document: return m_oDocumentPane;
			}
			// Float: a window of its own, where it last floated or centred on the panel.
			FloatWindow oWindow = new FloatWindow(this);
			Rectangle rcLast = oContent.m_rcFloatBounds;
			if (!rcLast.IsEmpty)
				oWindow.Bounds = rcLast;
			else
			{
				Size sz = oContent.Size;
				oWindow.ClientSize = new Size(Math.Max(sz.Width, 150), Math.Max(sz.Height, 100) + 20);
				Point pt = PointToScreen(new Point(Width / 2, Height / 2));
				oWindow.Location = new Point(pt.X - oWindow.Width / 2, pt.Y - oWindow.Height / 2);
			}
			return oWindow.Pane;
		}
		private void LeavePane(DockContent oContent)
		{
			DockPane oPane = oContent.m_oPane;
			if (oPane == null) return;
			oContent.m_oPane = null;
			oPane.RemoveContent(oContent);
			FloatWindow oWindow = oPane.FloatWindow;
			if (oWindow != null && oPane.m_aContents.Count == 0 && !oWindow.IsDisposed)
			{
				oWindow.m_bClosingByPanel = true;
				oWindow.Close();
			}
		}
		/// <summary>A content closed or disposed leaves the panel.</summary>
		internal void RemoveContent(DockContent oContent)
		{
			if (!m_aContents.Remove(oContent)) return;
			oContent.FormClosed -= new FormClosedEventHandler(Content_FormClosed);
			oContent.Disposed -= new EventHandler(Content_Disposed);
			if (oContent == m_oActiveAutoHideContent) m_oActiveAutoHideContent = null;
			LeavePane(oContent);
			oContent.m_oDockPanel = null;
			oContent.m_eDockState = oContent.m_eVisibleState = DockState.Unknown;
			RefreshPanes();
			if (ContentRemoved != null) ContentRemoved(this, new DockContentEventArgs(oContent));
		}
		private void Content_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A closed form is disposed, as a closed top-level form would be.
			DockContent oContent = (DockContent)sender;
			RemoveContent(oContent);
			oContent.Dispose();
		}
		private void Content_Disposed(object sender, EventArgs e)
		{
			RemoveContent((DockContent)sender);
		}
		internal void OnPaneActiveChanged(DockPane oPane)
		{
			if (oPane == m_oDocumentPane) UpdateActiveDocument();
		}
		private void UpdateActiveDocument()
		{
			DockContent oActive = m_oDocumentPane.m_oActive;
			if (oActive == m_oActiveDocument) return;
			m_oActiveDocument = oActive;
			if (ActiveDocumentChanged != null) ActiveDocumentChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Layout
		private void RefreshPanes()
		{
			if (IsDisposed || Disposing) return;
			SuspendLayout();
			m_oLeftSplitter.Visible = m_oLeftPane.Visible = m_oLeftPane.m_aContents.Count > 0;
			m_oRightSplitter.Visible = m_oRightPane.Visible = m_oRightPane.m_aContents.Count > 0;
			m_oTopSplitter.Visible = m_oTopPane.Visible = m_oTopPane.m_aContents.Count > 0;
			m_oBottomSplitter.Visible = m_oBottomPane.Visible = m_oBottomPane.m_aContents.Count > 0;
			m_oDocumentPane.RefreshStrip();
			// One button for each auto-hidden content; a click slides it out or back.
			foreach (Control oButton in m_oAutoHideStrip.Controls) oButton.Dispose();
			m_oAutoHideStrip.Controls.Clear();
			List<DockContent> aHidden = m_oAutoHidePane.m_aContents;
			for (int i = aHidden.Count - 1; i >= 0; i--)
			{
				Button oButton = new Button();
				oButton.Text = aHidden[i].Text;
				oButton.Tag = aHidden[i];
				oButton.FlatStyle = FlatStyle.Flat;
				oButton.Dock = DockStyle.Left;
				oButton.Width = TextRenderer.MeasureText(oButton.Text, Font).Width + 20;
				oButton.Click += new EventHandler(AutoHideButton_Click);
				m_oAutoHideStrip.Controls.Add(oButton);
			}
			m_oAutoHideStrip.Visible = aHidden.Count > 0;
			ApplyPortions();
			ResumeLayout(true);
			LayoutAutoHide();
			UpdateActiveDocument();
		}
		private void AutoHideButton_Click(object sender, EventArgs e)
		{
			DockContent oContent = (DockContent)((Control)sender).Tag;
			ActiveAutoHideContent = oContent == m_oActiveAutoHideContent ? null : oContent;
		}
		private void LayoutAutoHide()
		{
			m_oAutoHidePane.Visible = m_oActiveAutoHideContent != null;
			if (m_oActiveAutoHideContent == null) return;
			int nBottom = m_oAutoHideStrip.Visible ? m_oAutoHideStrip.Top : ClientSize.Height;
			int nHeight = Portion(m_oActiveAutoHideContent.AutoHidePortion, ClientSize.Height);
			m_oAutoHidePane.Bounds = new Rectangle(0, nBottom - nHeight, ClientSize.Width, nHeight);
			m_oAutoHidePane.BringToFront();
		}
		private static int Portion(double dPortion, int nSize)
		{
			return dPortion > 1 ? (int)dPortion : (int)(dPortion * nSize);
		}
		private void ApplyPortions()
		{
			Size sz = ClientSize;
			if (sz.Width <= 0 || sz.Height <= 0) return;
			m_oLeftPane.Width = Portion(m_dLeftPortion, sz.Width);
			m_oRightPane.Width = Portion(m_dRightPortion, sz.Width);
			m_oTopPane.Height = Portion(m_dTopPortion, sz.Height);
			m_oBottomPane.Height = Portion(m_dBottomPortion, sz.Height);
		}
		private void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			Size sz = ClientSize;
			if (sz.Width <= 0 || sz.Height <= 0) return;
			if (sender == m_oLeftSplitter) m_dLeftPortion = (double)m_oLeftPane.Width / sz.Width;
			else if (sender == m_oRightSplitter) m_dRightPortion = (double)m_oRightPane.Width / sz.Width;
			else if (sender == m_oTopSplitter) m_dTopPortion = (double)m_oTopPane.Height / sz.Height;
			else m_dBottomPortion = (double)m_oBottomPane.Height / sz.Height;
		}
		protected override void OnResize(EventArgs e)
		{
			ApplyPortions();
			base.OnResize(e);
			LayoutAutoHide();
		}
		#endregion

		#region Layout persistence
		/// <summary>Writes the layout: the area sizes, each content by its persist string with its
		/// state, its floating bounds and whether it is its pane's front tab, then the application's
		/// own section.</summary>
		public void SaveAsXml(string sFileName)
		{
			// The library's own layout files also record panes, docked windows and floating
			// windows in elements of their own, and its loader reads them. This stub writes only
			// the area portions, one element per content and a UserConfiguration section, so a
			// layout saved by one is not a layout the other restores.
			List<DockContent> aContents = new List<DockContent>();
			foreach (DockPane oPane in new DockPane[] { m_oLeftPane, m_oRightPane, m_oTopPane, m_oBottomPane, m_oDocumentPane, m_oAutoHidePane })
				aContents.AddRange(oPane.m_aContents);
			foreach (DockContent oContent in m_aContents)
				if (!aContents.Contains(oContent)) aContents.Add(oContent);

			XmlTextWriter oXwriter = new XmlTextWriter(sFileName, System.Text.Encoding.UTF8);
			try
			{
				oXwriter.Formatting = Formatting.Indented;
				oXwriter.WriteStartDocument();
				oXwriter.WriteStartElement("DockPanel");
				oXwriter.WriteAttributeString("DockLeftPortion", m_dLeftPortion.ToString(CultureInfo.InvariantCulture));
				oXwriter.WriteAttributeString("DockRightPortion", m_dRightPortion.ToString(CultureInfo.InvariantCulture));
				oXwriter.WriteAttributeString("DockTopPortion", m_dTopPortion.ToString(CultureInfo.InvariantCulture));
				oXwriter.WriteAttributeString("DockBottomPortion", m_dBottomPortion.ToString(CultureInfo.InvariantCulture));
				oXwriter.WriteStartElement("Contents");
				foreach (DockContent oContent in aContents)
				{
					Rectangle rc = oContent.m_oPane != null && oContent.m_oPane.FloatWindow != null ?
						oContent.m_oPane.FloatWindow.Bounds : oContent.m_rcFloatBounds;
					oXwriter.WriteStartElement("Content");
					oXwriter.WriteAttributeString("PersistString", oContent.PersistString);
					oXwriter.WriteAttributeString("DockState", oContent.DockState.ToString());
					oXwriter.WriteAttributeString("VisibleState", Convert.ToString(oContent.m_eVisibleState));
					oXwriter.WriteAttributeString("Active", (oContent.m_oPane != null && oContent.m_oPane.m_oActive == oContent).ToString());
					if (!rc.IsEmpty)
						oXwriter.WriteAttributeString("FloatBounds", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", rc.X, rc.Y, rc.Width, rc.Height));
					oContent.WriteAttributeString(oXwriter);
					oXwriter.WriteEndElement();
				}
				oXwriter.WriteEndElement();
				oXwriter.WriteStartElement("UserConfiguration");
				if (OnSaveXmlUserConfiguration != null) OnSaveXmlUserConfiguration(oXwriter);
				oXwriter.WriteEndElement();
				oXwriter.WriteEndElement();
				oXwriter.WriteEndDocument();
			}
			finally
			{
				oXwriter.Close();
			}
		}

		/// <summary>Restores a layout written by SaveAsXml. Each content is asked for by its persist
		/// string through oDeserialize; a null answer leaves that entry out.</summary>
		public void LoadFromXml(string sFileName, DeserializeDockContent oDeserialize)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(sFileName);
			XmlElement oRoot = oDoc.DocumentElement;
			m_dLeftPortion = ReadPortion(oRoot, "DockLeftPortion", m_dLeftPortion);
			m_dRightPortion = ReadPortion(oRoot, "DockRightPortion", m_dRightPortion);
			m_dTopPortion = ReadPortion(oRoot, "DockTopPortion", m_dTopPortion);
			m_dBottomPortion = ReadPortion(oRoot, "DockBottomPortion", m_dBottomPortion);

			List<DockContent> aActive = new List<DockContent>();
			foreach (XmlElement oNode in oRoot.SelectNodes("Contents/Content"))
			{
				DockContent oContent = oDeserialize(oNode.GetAttribute("PersistString"));
				if (oContent == null) continue;
				oContent.ParseAttributeString(oNode.CreateNavigator());
				DockState eState = ReadState(oNode, "DockState");
				DockState eVisible = ReadState(oNode, "VisibleState");
				string[] asBounds = oNode.GetAttribute("FloatBounds").Split(',');
				if (asBounds.Length == 4)
					oContent.m_rcFloatBounds = new Rectangle(int.Parse(asBounds[0], CultureInfo.InvariantCulture),
						int.Parse(asBounds[1], CultureInfo.InvariantCulture), int.Parse(asBounds[2], CultureInfo.InvariantCulture),
						int.Parse(asBounds[3], CultureInfo.InvariantCulture));
				// A state the content no longer accepts leaves it as it is.
				if (eState == DockState.Hidden)
				{
					SetDockState(oContent, DockState.Hidden);
					if (oContent.IsDockStateValid(eVisible)) oContent.m_eVisibleState = eVisible;
				}
				else if (oContent.IsDockStateValid(eState))
					oContent.Show(this, eState);
				if (oNode.GetAttribute("Active") == bool.TrueString && oContent.IsDockStateVisible())
					aActive.Add(oContent);
			}
			foreach (DockContent oContent in aActive)
				oContent.Activate();
			ActiveAutoHideContent = null;
			ApplyPortions();

			XmlElement oUser = oRoot["UserConfiguration"];
			if (oUser != null && OnReadXmlUserConfiguration != null)
			{
				XmlTextReader oXreader = new XmlTextReader(new StringReader(oUser.OuterXml));
				oXreader.WhitespaceHandling = WhitespaceHandling.None;
				try
				{
					oXreader.MoveToContent();
					OnReadXmlUserConfiguration(oXreader);
				}
				finally
				{
					oXreader.Close();
				}
			}
		}
		private static double ReadPortion(XmlElement oNode, string sName, double dDefault)
		{
			double d;
			return double.TryParse(oNode.GetAttribute(sName), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : dDefault;
		}
		private static DockState ReadState(XmlElement oNode, string sName)
		{
			try { return (DockState)Enum.Parse(typeof(DockState), oNode.GetAttribute(sName)); }
			catch (ArgumentException) { return DockState.Unknown; }
		}
		#endregion
	}
}
