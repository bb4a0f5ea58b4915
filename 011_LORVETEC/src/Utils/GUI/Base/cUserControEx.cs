using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace LORVETEC.Utils.GUI.Base
{
	/// <summary>
	/// Classe que adiciona diversas funcionalidades ao UserControl do .Net.
	/// Entre elas, destacam-se:
	/// 
	/// - adicionar borda pintada pelo controle (no caso do UserControl do .Net,
	/// essa funcionalidade foi feita de modo que apenas uma borda do tipo de
	/// xP existisse no controle)
	/// </summary>
	public class cUserControEx : UserControl
	{
		/// <summary>
		/// Evento do controle para sua mensageria nativa
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);

			// The border is painted after the base handler has processed each message, so base
			// painting cannot cover it; the current Width and Height are passed every time.
			m_oBorderDrawer.DrawBorder(ref m, this.Width, this.Height);
		}

		/// <summary>
		/// Variável 'virtual' que armazena cor da borda
		/// </summary>
		[Category("Appearance")]
		public Color BorderColor
		{
			get { return m_oBorderDrawer.BorderColor; }
			set
			{
				m_oBorderDrawer.BorderColor = value;

				// Repaint so the new colour shows at once.
				this.Invalidate();
			}
		}

		/// <summary>
		/// Objeto para desenhar a borda
		/// </summary>
		private BorderDrawer m_oBorderDrawer = new BorderDrawer();


	}
}
