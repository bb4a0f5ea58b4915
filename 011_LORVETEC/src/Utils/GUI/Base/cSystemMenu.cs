using System.Collections.Generic;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.Base
{
	/// <summary>
	/// Menú de sistema de un formulario. Bajo Mono el menú de sistema nativo no es accesible:
	/// las órdenes añadidas solo se guardan.
	/// </summary>
	public class cSystemMenu
	{
		private Form m_oForm;
		private SortedList<int, string> m_lItems = new SortedList<int, string>();

		private cSystemMenu(Form oForm)
		{
			m_oForm = oForm;
		}

		public static cSystemMenu FromForm(Form oForm)
		{
			return new cSystemMenu(oForm);
		}

		/// <summary>
		/// Añade una orden al final del menú. Un id repetido sustituye el texto.
		/// </summary>
		public bool AppendMenu(int nCommandId, string sText)
		{
			m_lItems[nCommandId] = sText;
			return true;
		}
	}
}
