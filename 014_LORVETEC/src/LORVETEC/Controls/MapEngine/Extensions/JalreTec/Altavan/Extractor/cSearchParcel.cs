/*
 * Collects municipio, poligono and parcela numbers and hands them to the controller for
 * extraction. The window is hidden rather than closed, so one instance is reused, and its fields
 * are cleared after a successful extraction or a cancel.
 */
using System;
using System.Windows.Forms.Layout;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Extractor
{
  public partial class cSearchParcel : DockContent
  {
    cAltavanExtractionController m_oController;

    public cSearchParcel(cAltavanExtractionController oController)
    {
      m_oController = oController;
      InitializeComponent();
    }

    private void m_btAccept_Click(object sender, EventArgs e)
    {
      try
      {
        // A conversion or extraction failure is swallowed, and the window still hides with its
        // text kept.
        int iMun = Convert.ToInt32(m_txMun.Text);
        int iPol = Convert.ToInt32(m_txPol.Text);
        int iParcel = Convert.ToInt32(m_txParcel.Text);

        m_oController.ExtractSketchParcelFromDialog(iMun, iPol, iParcel);
        m_txMun.Text = m_txPol.Text = m_txParcel.Text = "";
      }
      catch 
      {
        //no procesado
      }
      this.Hide();
    }

    private void m_btCancel_Click(object sender, EventArgs e)
    {
      m_txMun.Text = m_txPol.Text = m_txParcel.Text = "";
      this.Hide();
    }

    private void m_txMun_TextChanged(object sender, EventArgs e)
    {
      // All three boxes share this handler, so Accept stays enabled only while none is empty.
      if (m_txMun.Text == "" || m_txParcel.Text == "" || m_txPol.Text == "")
        m_btAccept.Enabled = false;
      else
        m_btAccept.Enabled = true;

    }

    /// <summary>
    /// Shown fires only on first display, so reshowing the hidden instance needs this handler to
    /// refocus.
    /// </summary>
    private void cSearchParcel_VisibleChanged(object sender, EventArgs e)
    {
      m_txMun.Focus();
    }

    private void cSearchParcel_Shown(object sender, EventArgs e)
    {
      m_txMun.Focus();
    }

  }
}
