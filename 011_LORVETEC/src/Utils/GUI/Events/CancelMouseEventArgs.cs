using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.Events
{
	public delegate void CancelMouseEventHandler(object sender, CancelMouseEventArgs e);

	/// <summary>
	/// Evento de ratón que el receptor puede cancelar (Cancel = true lo descarta).
	/// </summary>
	public class CancelMouseEventArgs : MouseEventArgs
	{
		private bool m_bCancel = false;

		public CancelMouseEventArgs(MouseButtons eButton, int nClicks, int nX, int nY, int nDelta)
			: base(eButton, nClicks, nX, nY, nDelta)
		{
		}

		public CancelMouseEventArgs(MouseEventArgs e)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
		}

		public bool Cancel
		{
			get { return m_bCancel; }
			set { m_bCancel = value; }
		}

		/// <summary>
		/// Construye el evento de un mensaje de botón de ratón: el botón y los clics salen del
		/// mensaje, la posición (cliente) de LParam.
		/// </summary>
		public static CancelMouseEventArgs FromMessage(ref Message m)
		{
			MouseButtons eButton = MouseButtons.None;
			int nClicks = 1;
			switch (m.Msg)
			{
				case LORVETEC.Graphics.Win32.Win32.WM_LBUTTONDOWN: eButton = MouseButtons.Left; break;
				case LORVETEC.Graphics.Win32.Win32.WM_LBUTTONUP: eButton = MouseButtons.Left; nClicks = 0; break;
				case LORVETEC.Graphics.Win32.Win32.WM_LBUTTONDBLCLK: eButton = MouseButtons.Left; nClicks = 2; break;
				case 0x0204: eButton = MouseButtons.Right; break;
				case 0x0205: eButton = MouseButtons.Right; nClicks = 0; break;
				case 0x0206: eButton = MouseButtons.Right; nClicks = 2; break;
				case 0x0207: eButton = MouseButtons.Middle; break;
				case 0x0208: eButton = MouseButtons.Middle; nClicks = 0; break;
				case 0x0209: eButton = MouseButtons.Middle; nClicks = 2; break;
				default: nClicks = 0; break;
			}
			int nLParam = (int)m.LParam.ToInt64();
			return new CancelMouseEventArgs(eButton, nClicks, (short)(nLParam & 0xFFFF), (short)((nLParam >> 16) & 0xFFFF), 0);
		}
	}

	/// <summary>
	/// Evento con un entero (p. ej. el índice que va a seleccionarse).
	/// </summary>
	public class IntEventArgs : EventArgs
	{
		private int m_nValue;

		public IntEventArgs(int nValue)
		{
			m_nValue = nValue;
		}

		public int Value
		{
			get { return m_nValue; }
		}
	}
}
