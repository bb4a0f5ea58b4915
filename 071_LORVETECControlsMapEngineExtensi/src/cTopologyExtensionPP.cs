/*
 * Modal form for choosing the colour ramp of a topology extension. The constructor builds the
 * controls and derives the whole layout from the size and position of the ramp selector. The
 * chosen ramp is copied into the extension only when the form is closed, and only if it was closed
 * with OK and a ramp is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine.Extensions
{
  /// <summary>
  /// Configuración de la extensión de topología: la rampa de colores con la que se pintan los
  /// recintos generados. Aceptar la guarda en la extensión.
  /// </summary>
  internal class cTopologyExtensionPP : Form
  {
    private cTopologyExtension  m_oExtension;
    private Label               m_lbRampColor = new Label();
    private cRampColorsUI       m_oRampColorsUI = new cRampColorsUI();
    private Button              m_btOk        = new Button();
    private Button              m_btCancel    = new Button();

    public cTopologyExtensionPP(cTopologyExtension oExtension)
    {
      m_oExtension            = oExtension;

      this.Text               = ResourceHelper.GetString("Properties_Title");
      this.FormBorderStyle    = FormBorderStyle.FixedDialog;
      this.StartPosition      = FormStartPosition.CenterParent;
      this.MaximizeBox        = false;
      this.MinimizeBox        = false;
      this.ShowInTaskbar      = false;

      m_lbRampColor.Text      = ResourceHelper.GetString("Properties_RampColor");
      m_lbRampColor.SetBounds(8, 8, 300, 16);
      // Set before Bottom and Right are read below, since both depend on this location.
      m_oRampColorsUI.Location = new Point(8, 28);

      m_btOk.Text             = "Aceptar";
      m_btOk.DialogResult     = DialogResult.OK;
      m_btCancel.Text         = "Cancelar";
      m_btCancel.DialogResult = DialogResult.Cancel;
      // The buttons sit 10 px below the selector and end at its right edge, with a 10 px gap
      // between them. If Right is 308, OK spans 148–223 and Cancel spans 233–308.
      int nTop                = m_oRampColorsUI.Bottom + 10;
      m_btOk.SetBounds(m_oRampColorsUI.Right - 160, nTop, 75, 23);
      m_btCancel.SetBounds(m_oRampColorsUI.Right - 75, nTop, 75, 23);

      this.Controls.AddRange(new Control[] { m_lbRampColor, m_oRampColorsUI, m_btOk, m_btCancel });
      this.AcceptButton       = m_btOk;
      this.CancelButton       = m_btCancel;
      // 8 px margin on the right; the height covers the 23 px buttons plus a 10 px margin below.
      this.ClientSize         = new Size(m_oRampColorsUI.Right + 8, nTop + 33);
    }

    protected override void OnClosed(EventArgs e)
    {
      // Closing by Cancel, Esc or the title bar leaves the extension's ramp as it was. So does OK
      // with no ramp selected.
      if (this.DialogResult == DialogResult.OK && m_oRampColorsUI.GetSelectedRampColor() != null)
        m_oExtension.m_oRampColor = m_oRampColorsUI.GetSelectedRampColor();
      // The ramp is stored before the Closed event is raised, so its handlers already see the new
      // value.
      base.OnClosed(e);
    }
  }
}
