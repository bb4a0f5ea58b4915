// Stand-in for the docking library (WinFormsUI, 1.0-era API) that the suite ships renamed as
// LORVETEC.Controls.WinFormsUI: DockContent, a form that a DockPanel shows as a tab of one of its
// panes, as a floating window or not at all. Written from the suite's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.WinFormsUI
{
	public class DockContent : Form
	{
		private DockAreas	m_eDockableAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight |
			DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document;
		private DockState	m_eShowHint = DockState.Unknown;
		private bool		m_bHideOnClose = false;
		private bool		m_bCloseButton = true;
		private string		m_sToolTipText = "";
		private double		m_dAutoHidePortion = 0.25;

		internal DockPanel	m_oDockPanel;
		internal DockPane	m_oPane;
		internal DockState	m_eDockState = DockState.Unknown;
		internal DockState	m_eVisibleState = DockState.Unknown;	// last state other than Hidden
		internal DockState	m_eDockedState = DockState.Unknown;		// last state other than Hidden and Float
		internal Rectangle	m_rcFloatBounds = Rectangle.Empty;		// last floating window bounds

		public event EventHandler DockStateChanged;

		public DockAreas DockableAreas
		{
			get { return m_eDockableAreas; }
			set { m_eDockableAreas = value; }
		}
		/// <summary>State taken by Show(DockPanel) the first time.</summary>
		public DockState ShowHint
		{
			get { return m_eShowHint; }
			set { m_eShowHint = value; }
		}
		/// <summary>The close button hides the content instead of closing it.</summary>
		public bool HideOnClose
		{
			get { return m_bHideOnClose; }
			set { m_bHideOnClose = value; }
		}
		public bool CloseButton
		{
			get { return m_bCloseButton; }
			set { m_bCloseButton = value; if (m_oPane != null) m_oPane.RefreshStrip(); }
		}
		/// <summary>Tooltip of the content's tab.</summary>
		public string ToolTipText
		{
			get { return m_sToolTipText; }
			set { m_sToolTipText = value; }
		}
		/// <summary>Part of the panel's height the content takes when it slides out of auto-hide.</summary>
		public double AutoHidePortion
		{
			get { return m_dAutoHidePortion; }
			set { m_dAutoHidePortion = value; }
		}
		public DockPanel DockPanel
		{
			get { return m_oDockPanel; }
		}
		public DockPane Pane
		{
			get { return m_oPane; }
		}
		public DockState DockState
		{
			get { return m_eDockState; }
		}
		public bool IsHidden
		{
			get { return m_eDockState == DockState.Hidden; }
		}
		public bool IsDockStateVisible()
		{
			return m_eDockState != DockState.Hidden && m_eDockState != DockState.Unknown;
		}
		internal bool IsDockStateValid(DockState eState)
		{
			DockAreas eArea = DockHelper.AreaOf(eState);
			return eArea != 0 && (m_eDockableAreas & eArea) != 0;
		}

		/// <summary>Shows the content in the panel: in its last visible state, else in ShowHint,
		/// else in the first area it accepts.</summary>
		public void Show(DockPanel oDockPanel)
		{
			DockState eState = m_eVisibleState;
			if (oDockPanel != m_oDockPanel || !IsDockStateValid(eState))
				eState = m_eShowHint;
			if (!IsDockStateValid(eState))
				eState = FirstValidState(true);
			Show(oDockPanel, eState);
		}
		internal DockState FirstValidState(bool bFloat)
		{
			foreach (DockState e in new DockState[] { DockState.Document, DockState.DockLeft, DockState.DockRight,
				DockState.DockTop, DockState.DockBottom, DockState.Float })
				if (IsDockStateValid(e) && (bFloat || e != DockState.Float)) return e;
			return DockState.Unknown;
		}
		public void Show(DockPanel oDockPanel, DockState eState)
		{
			if (oDockPanel == null)
				throw new ArgumentNullException("oDockPanel");
			if (!IsDockStateValid(eState))
				throw new InvalidOperationException("DockState " + eState + " no admitido por DockableAreas " + m_eDockableAreas);
			oDockPanel.SetDockState(this, eState);
			Activate();
		}
		/// <summary>Hides the content; Show(DockPanel) brings it back where it was.</summary>
		public new virtual void Hide()
		{
			if (m_oDockPanel != null)
				m_oDockPanel.SetDockState(this, DockState.Hidden);
			else
				base.Hide();
		}
		/// <summary>Brings the content's tab to the front of its pane (and its floating window).</summary>
		public new void Activate()
		{
			if (m_oPane == null)
			{
				if (m_oDockPanel == null) base.Activate();
				return;
			}
			m_oPane.SetActiveContent(this);
			if (m_eDockState == DockState.DockBottomAutoHide)
				m_oDockPanel.ActiveAutoHideContent = this;
			else if (m_oPane.FloatWindow != null)
				m_oPane.FloatWindow.Activate();
		}

		/// <summary>The string a saved layout keeps for this content (see DeserializeDockContent).</summary>
		protected virtual string GetPersistString()
		{
			return GetType().ToString();
		}
		internal string PersistString
		{
			get { return GetPersistString(); }
		}

		/// <summary>Lets a content keep its own settings as attributes of its entry in a saved layout.</summary>
		public virtual void WriteAttributeString(System.Xml.XmlTextWriter oXwriter)
		{
		}
		/// <summary>Reads back what WriteAttributeString kept, from the content's entry.</summary>
		public virtual void ParseAttributeString(System.Xml.XPath.XPathNavigator oXreader)
		{
		}

		protected virtual void OnDockStateChanging(DockState eNewState, CancelEventArgs e)
		{
		}
		protected virtual void OnDockStateChanged(EventArgs e)
		{
			if (DockStateChanged != null)
				DockStateChanged(this, e);
		}
		internal bool RaiseDockStateChanging(DockState eNewState)
		{
			CancelEventArgs e = new CancelEventArgs();
			OnDockStateChanging(eNewState, e);
			return !e.Cancel;
		}
		internal void RaiseDockStateChanged()
		{
			OnDockStateChanged(EventArgs.Empty);
		}
	}
}
