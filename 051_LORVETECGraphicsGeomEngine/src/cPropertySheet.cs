/*
 * Hosts caller-owned property pages in the tabs of a fixed dialog sized to its largest page. Each
 * page's Initialize runs while the sheet is built. OK and Apply call UpdateData on every page
 * whose IsDirty is true and mark the sheet as updated; Cancel calls CancelData on every page and
 * closes. The static ShowDialog overloads build, show and dispose the sheet after detaching the
 * pages. They report whether any data was handed back, which stays true after an Apply followed by
 * Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Dialog hosting property pages in tabs; OK and Apply hand the dirty pages' data back.
	/// </summary>
	public class cPropertySheet : Form
	{
		private TabControl m_tabPages = new TabControl();
		private Button m_btOK = new Button();
		private Button m_btCancel = new Button();
		private Button m_btApply = new Button();
		private IPropertyPage[] m_pPages;
		private bool m_bUpdated = false;

		public cPropertySheet(IPropertyPage[] pPages, string sTitle)
		{
			m_pPages = pPages;
			Text = sTitle;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			// Pages smaller than 300 by 200 still get this minimum size.
			Size szPage = new Size(300, 200);
			foreach (IPropertyPage oPage in pPages)
			{
				oPage.Initialize();
				szPage = new Size(Math.Max(szPage.Width, oPage.Width), Math.Max(szPage.Height, oPage.Height));
				TabPage oTab = new TabPage(oPage.GetTitle());
				oPage.Dock = DockStyle.Fill;
				oTab.Controls.Add(oPage);
				m_tabPages.TabPages.Add(oTab);
			}
			// Example: with a single 320 by 180 page, szPage becomes 320 by 200, the tabs get 328
			// by 226 at (8, 8), and the client area becomes 344 by 274.
			m_tabPages.SetBounds(8, 8, szPage.Width + 8, szPage.Height + 26);
			m_tabPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			ClientSize = new Size(m_tabPages.Right + 8, m_tabPages.Bottom + 40);

			int x = ClientSize.Width - 8;
			// Buttons are placed right to left in 86-pixel steps, each 75 wide. With a client
			// width of 344, Apply lands at x 256, Cancel at 170 and OK at 84.
			foreach (Button oButton in new Button[] { m_btApply, m_btCancel, m_btOK })
			{
				x -= 80;
				oButton.SetBounds(x, ClientSize.Height - 32, 75, 23);
				oButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				x -= 6;
			}
			m_btOK.Text = "Aceptar";
			m_btCancel.Text = "Cancelar";
			m_btApply.Text = "Aplicar";
			m_btOK.Click += new EventHandler(OnOK);
			m_btCancel.Click += new EventHandler(OnCancel);
			m_btApply.Click += new EventHandler(OnApply);
			AcceptButton = m_btOK;
			CancelButton = m_btCancel;
			Controls.AddRange(new Control[] { m_tabPages, m_btOK, m_btCancel, m_btApply });
		}

		/// <summary>
		/// True once a page's data was handed back, by OK or by Apply.
		/// </summary>
		public bool Updated
		{
			get { return m_bUpdated; }
		}

		private void ApplyPages()
		{
			foreach (IPropertyPage oPage in m_pPages)
			{
				if (oPage.IsDirty())
				{
					oPage.UpdateData();
					// This stays set even if Cancel later closes the dialog, so Updated also
					// reports earlier Apply clicks.
					m_bUpdated = true;
				}
			}
		}

		private void OnOK(object sender, EventArgs e)
		{
			ApplyPages();
			DialogResult = DialogResult.OK;
		}

		private void OnCancel(object sender, EventArgs e)
		{
			foreach (IPropertyPage oPage in m_pPages)
				oPage.CancelData();
			DialogResult = DialogResult.Cancel;
		}

		private void OnApply(object sender, EventArgs e)
		{
			ApplyPages();
		}

		/// <summary>
		/// Shows the pages; true when their data was handed back.
		/// </summary>
		public static bool ShowDialog(IPropertyPage[] pPages, string sTitle, out DialogResult eResult)
		{
			eResult = DialogResult.Cancel;
			if (pPages == null || pPages.Length == 0)
				return false;
			using (cPropertySheet oSheet = new cPropertySheet(pPages, sTitle))
			{
				eResult = oSheet.ShowDialog();
				// The pages belong to their callers: take them out before the form is disposed.
				foreach (TabPage oTab in oSheet.m_tabPages.TabPages)
					oTab.Controls.Clear();
				return oSheet.Updated;
			}
		}

		public static bool ShowDialog(IPropertyPage[] pPages, string sTitle)
		{
			DialogResult eResult;
			return ShowDialog(pPages, sTitle, out eResult);
		}

		public static bool ShowDialog(IPropertyPageFactory oFactory, string sTitle)
		{
			// A null factory returns false without showing anything; the overload above does the
			// same for a null or empty page array.
			return oFactory != null && ShowDialog(oFactory.GetPropertyPages(), sTitle);
		}

		/// <summary>
		/// The pages of both arrays, first then second; either may be null.
		/// </summary>
		public static IPropertyPage[] ConcatPropertyPages(IPropertyPage[] pFirst, IPropertyPage[] pSecond)
		{
			// When one side is null, the other array itself is returned rather than a copy; when
			// both are null, the result is null.
			if (pFirst == null)
				return pSecond;
			if (pSecond == null)
				return pFirst;
			IPropertyPage[] pAll = new IPropertyPage[pFirst.Length + pSecond.Length];
			pFirst.CopyTo(pAll, 0);
			pSecond.CopyTo(pAll, pFirst.Length);
			return pAll;
		}
	}
}
