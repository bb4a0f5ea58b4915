// Stand-in for the docking library (WinFormsUI, 1.0-era API) that the suite ships renamed as
// LORVETEC.Controls.WinFormsUI: DockPane, one area of a DockPanel (or one floating window) that
// shows its contents as tabs, and FloatWindow, the form a floating content lives in.
// Written from the suite's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.WinFormsUI
{
	public class DockPane : Panel
	{
		/// <summary>
		/// Each pane has only this tab strip. There is no caption bar with a title and buttons,
		/// unlike the tool-window panes of the docking library.
		/// </summary>
		private const int StripHeight = 20;

		private DockPanel			m_oDockPanel;
		private DockState			m_eState;
		private FloatWindow			m_oFloatWindow;
		private Panel				m_oStrip;
		private ToolTip				m_oToolTip;
		private string				m_sToolTip = "";
		internal List<DockContent>	m_aContents = new List<DockContent>();
		internal DockContent		m_oActive;

		internal DockPane(DockPanel oDockPanel, DockState eState, FloatWindow oFloatWindow)
		{
			m_oDockPanel = oDockPanel;
			m_eState = eState;
			m_oFloatWindow = oFloatWindow;
			m_oStrip = new Panel();
			m_oStrip.Height = StripHeight;
			m_oStrip.Dock = eState == DockState.Document ? DockStyle.Top : DockStyle.Bottom;
			m_oStrip.BackColor = SystemColors.ControlDark;
			m_oStrip.Paint += new PaintEventHandler(Strip_Paint);
			m_oStrip.MouseDown += new MouseEventHandler(Strip_MouseDown);
			m_oStrip.MouseMove += new MouseEventHandler(Strip_MouseMove);
			m_oStrip.DoubleClick += new EventHandler(Strip_DoubleClick);
			m_oToolTip = new ToolTip();
			Controls.Add(m_oStrip);
			Visible = false;
		}

		/// <summary>The floating window holding this pane, null for the panel's own areas.</summary>
		public FloatWindow FloatWindow
		{
			get { return m_oFloatWindow; }
		}
		internal DockState State
		{
			get { return m_eState; }
		}

		internal void AddContent(DockContent oContent)
		{
			if (oContent.TopLevel) oContent.TopLevel = false;
			if (oContent.FormBorderStyle != FormBorderStyle.None) oContent.FormBorderStyle = FormBorderStyle.None;
			oContent.Dock = DockStyle.Fill;
			oContent.Visible = false;
			m_aContents.Add(oContent);
			Controls.Add(oContent);
			Controls.SetChildIndex(oContent, 0);	// the strip is laid out first
			oContent.TextChanged += new EventHandler(Content_TextChanged);
			SetActiveContent(oContent);
		}
		internal void RemoveContent(DockContent oContent)
		{
			oContent.TextChanged -= new EventHandler(Content_TextChanged);
			m_aContents.Remove(oContent);
			if (m_oActive == oContent) m_oActive = null;
			if (IsDisposed || Disposing) return;
			if (m_oFloatWindow != null)
				oContent.m_rcFloatBounds = m_oFloatWindow.Bounds;
			if (!oContent.IsDisposed && oContent.Parent == this)
			{
				oContent.Visible = false;
				Controls.Remove(oContent);
			}
			if (m_oActive == null && m_aContents.Count > 0)
				SetActiveContent(m_aContents[m_aContents.Count - 1]);
			RefreshStrip();
		}
		internal void SetActiveContent(DockContent oContent)
		{
			if (m_oActive != oContent)
			{
				m_oActive = oContent;
				// The new tab is shown before the old one goes, so the pane never shows empty.
				oContent.Visible = true;
				foreach (DockContent c in m_aContents)
					if (c != oContent) c.Visible = false;
				if (m_oFloatWindow != null) m_oFloatWindow.Text = oContent.Text;
			}
			RefreshStrip();
			m_oDockPanel.OnPaneActiveChanged(this);
		}
		internal void RefreshStrip()
		{
			// The document pane of a single-document panel shows no tabs.
			m_oStrip.Visible = m_aContents.Count > 0 &&
				!(m_eState == DockState.Document && m_oDockPanel.SingleDocument);
			m_oStrip.Invalidate();
		}

		private Rectangle GetTabRect(int nIndex)
		{
			int x = 2;
			for (int i = 0; i <= nIndex; i++)
			{
				int w = TextRenderer.MeasureText(m_aContents[i].Text, Font).Width + 12;
				if (i == nIndex) return new Rectangle(x, 1, w, StripHeight - 3);
				x += w + 2;
			}
			return Rectangle.Empty;
		}
		private Rectangle GetCloseRect()
		{
			return new Rectangle(m_oStrip.Width - StripHeight, 2, StripHeight - 5, StripHeight - 5);
		}
		private int HitTab(Point pt)
		{
			for (int i = 0; i < m_aContents.Count; i++)
				if (GetTabRect(i).Contains(pt)) return i;
			return -1;
		}
		private void Strip_Paint(object sender, PaintEventArgs e)
		{
			System.Drawing.Graphics g = e.Graphics;
			for (int i = 0; i < m_aContents.Count; i++)
			{
				Rectangle rc = GetTabRect(i);
				g.FillRectangle(m_aContents[i] == m_oActive ? SystemBrushes.Window : SystemBrushes.Control, rc);
				g.DrawRectangle(SystemPens.ControlDarkDark, rc);
				TextRenderer.DrawText(g, m_aContents[i].Text, Font, rc, SystemColors.ControlText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			if (m_oActive != null && m_oActive.CloseButton)
			{
				Rectangle rc = GetCloseRect();
				g.FillRectangle(SystemBrushes.Control, rc);
				g.DrawRectangle(SystemPens.ControlDarkDark, rc);
				rc.Inflate(-4, -4);
				g.DrawLine(SystemPens.ControlText, rc.Left, rc.Top, rc.Right, rc.Bottom);
				g.DrawLine(SystemPens.ControlText, rc.Left, rc.Bottom, rc.Right, rc.Top);
			}
		}
		private void Strip_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_eState != DockState.DockBottomAutoHide)
				m_oDockPanel.ActiveAutoHideContent = null;
			if (e.Button == MouseButtons.Left && m_oActive != null && m_oActive.CloseButton && GetCloseRect().Contains(e.Location))
			{
				CloseContent(m_oActive);
				return;
			}
			int i = HitTab(e.Location);
			if (i < 0) return;
			DockContent oContent = m_aContents[i];
			oContent.Activate();
			if (e.Button == MouseButtons.Right)
				BuildMenu(oContent).Show(m_oStrip, e.Location);
		}
		/// <summary>
		/// Moving the mouse over the strip only updates the tooltip. Tabs cannot be dragged to
		/// another pane or out into a floating window, unlike the docking library, where dragging a
		/// tab docks the content again. Here only a double click or the context menu changes where
		/// a content sits.
		/// </summary>
		private void Strip_MouseMove(object sender, MouseEventArgs e)
		{
			int i = HitTab(e.Location);
			string s = i < 0 ? "" : m_aContents[i].ToolTipText;
			if (s != m_sToolTip)
				m_oToolTip.SetToolTip(m_oStrip, m_sToolTip = s);
		}
		private void Strip_DoubleClick(object sender, EventArgs e)
		{
			// A double click floats a docked content and docks a floating one back.
			DockContent oContent = m_oActive;
			if (oContent == null) return;
			if (m_eState != DockState.Float && oContent.IsDockStateValid(DockState.Float))
				oContent.Show(m_oDockPanel, DockState.Float);
			else if (m_eState == DockState.Float)
			{
				DockState eState = oContent.IsDockStateValid(oContent.m_eDockedState) ?
					oContent.m_eDockedState : oContent.FirstValidState(false);
				if (eState != DockState.Unknown) oContent.Show(m_oDockPanel, eState);
			}
		}
		private void Content_TextChanged(object sender, EventArgs e)
		{
			if (m_oFloatWindow != null && sender == m_oActive) m_oFloatWindow.Text = m_oActive.Text;
			m_oStrip.Invalidate();
		}

		/// <summary>What the close button does: hide or close, as the content asks.</summary>
		internal void CloseContent(DockContent oContent)
		{
			if (oContent.HideOnClose)
				oContent.Hide();
			else
				oContent.Close();
		}

		private ContextMenu BuildMenu(DockContent oContent)
		{
			ContextMenu oMenu = new ContextMenu();
			AddStateItem(oMenu, oContent, "Flotante", DockState.Float);
			AddStateItem(oMenu, oContent, "Acoplar a la izquierda", DockState.DockLeft);
			AddStateItem(oMenu, oContent, "Acoplar a la derecha", DockState.DockRight);
			AddStateItem(oMenu, oContent, "Acoplar arriba", DockState.DockTop);
			AddStateItem(oMenu, oContent, "Acoplar abajo", DockState.DockBottom);
			AddStateItem(oMenu, oContent, "Ocultar automáticamente", DockState.DockBottomAutoHide);
			AddStateItem(oMenu, oContent, "Documento", DockState.Document);
			oMenu.MenuItems.Add("-");
			oMenu.MenuItems.Add(oContent.HideOnClose ? "Ocultar" : "Cerrar",
				delegate(object sender, EventArgs e) { CloseContent(oContent); });
			return oMenu;
		}
		private void AddStateItem(ContextMenu oMenu, DockContent oContent, string sText, DockState eState)
		{
			MenuItem oItem = oMenu.MenuItems.Add(sText,
				delegate(object sender, EventArgs e) { oContent.Show(m_oDockPanel, eState); });
			oItem.Checked = oContent.DockState == eState;
			oItem.Enabled = !oItem.Checked && oContent.IsDockStateValid(eState);
		}
	}

	/// <summary>The window of a floating content.</summary>
	public class FloatWindow : Form
	{
		private DockPane	m_oPane;
		internal bool		m_bClosingByPanel;

		internal FloatWindow(DockPanel oDockPanel)
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			m_oPane = new DockPane(oDockPanel, DockState.Float, this);
			m_oPane.Dock = DockStyle.Fill;
			m_oPane.Visible = true;
			Controls.Add(m_oPane);
			Form oOwner = oDockPanel.FindForm();
			if (oOwner != null) Owner = oOwner;
		}
		internal DockPane Pane
		{
			get { return m_oPane; }
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The window's own close button acts as the content's close button.
			if (!m_bClosingByPanel && e.CloseReason == CloseReason.UserClosing && m_oPane.m_oActive != null)
			{
				e.Cancel = true;
				m_oPane.CloseContent(m_oPane.m_oActive);
				return;
			}
			base.OnFormClosing(e);
		}
	}
}
