using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.Base
{
	/// <summary>
	/// Pinta el borde de un control, de un píxel y del color BorderColor (por defecto el de los
	/// controles XP), tras cada mensaje de pintado.
	/// </summary>
	public class BorderDrawer
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_NCPAINT = 0x0085;
		private Color m_oBorderColor = Color.FromArgb(127, 157, 185);

		public Color BorderColor
		{
			get { return m_oBorderColor; }
			set { m_oBorderColor = value; }
		}

		public void DrawBorder(ref Message m, int nWidth, int nHeight)
		{
			if ((m.Msg != WM_PAINT && m.Msg != WM_NCPAINT) || m_oBorderColor.IsEmpty || nWidth <= 0 || nHeight <= 0)
				return;
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(m.HWnd))
			using (Pen oPen = new Pen(m_oBorderColor))
				g.DrawRectangle(oPen, 0, 0, nWidth - 1, nHeight - 1);
		}
	}
}
