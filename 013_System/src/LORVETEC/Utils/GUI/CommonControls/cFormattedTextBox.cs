using System;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
	/// <summary>Formatos de cFormattedTextBox.</summary>
	public enum tbFormats
	{
		/// <summary>Sólo dígitos.</summary>
		SimDigits
	}

	/// <summary>
	/// Caja de texto que sólo admite las teclas de su formato, más las de UserValues.
	/// </summary>
	public class cFormattedTextBox : TextBox
	{
		tbFormats m_eFormat = tbFormats.SimDigits;
		byte m_nDecimals = 0;
		char m_cDecSeparator = '.';
		string m_sUserValues = "";

		public tbFormats Format { get { return m_eFormat; } set { m_eFormat = value; } }
		public byte Decimals { get { return m_nDecimals; } set { m_nDecimals = value; } }
		public char DecSeparator { get { return m_cDecSeparator; } set { m_cDecSeparator = value; } }
		public string UserValues { get { return m_sUserValues; } set { m_sUserValues = value; } }

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && m_sUserValues.IndexOf(e.KeyChar) < 0)
				e.Handled = true;
			base.OnKeyPress(e);
		}
	}
}
