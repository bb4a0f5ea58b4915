using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors
{
	/// <summary>
	/// Caja de texto de los editores en celda: el tabulador no mueve el foco, llega como tecla
	/// (KeyDown) al formulario anfitrión, que pasa a la celda siguiente.
	/// </summary>
	internal class cTabTextBox : TextBox
	{
		protected override bool IsInputKey(Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.Tab)
				return true;
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// El tabulador no se escribe en el texto.
			if (e.KeyChar == '\t')
				e.Handled = true;
			base.OnKeyPress(e);
		}
	}

	/// <summary>
	/// Panel de los botones pintados a mano: doble búfer y repintado al redimensionar.
	/// </summary>
	internal class cPanelEx : Panel
	{
		public cPanelEx()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}
	}
}
