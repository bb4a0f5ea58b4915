using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI
{
	/// <summary>
	/// Selección de elementos de un ComboBox por texto, valor (ValueMember) o elemento.
	/// </summary>
	internal static class ComboBoxUtils
	{
		/// <summary>
		/// Texto del elemento tal como lo muestra el combo (DisplayMember).
		/// </summary>
		public static string GetItemText(ComboBox oCombo, object oItem)
		{
			return oCombo.GetItemText(oItem);
		}

		/// <summary>
		/// Valor del elemento según ValueMember; sin ValueMember, el propio elemento.
		/// </summary>
		public static object GetItemValue(ComboBox oCombo, object oItem)
		{
			if (oItem == null || String.IsNullOrEmpty(oCombo.ValueMember))
				return oItem;
			PropertyDescriptor oProp = TypeDescriptor.GetProperties(oItem).Find(oCombo.ValueMember, true);
			return (oProp != null) ? oProp.GetValue(oItem) : oItem;
		}

		/// <summary>
		/// Índice del elemento cuyo texto es el texto escrito en el combo, o -1.
		/// </summary>
		public static int ItemIndexByText(ComboBox oCombo)
		{
			return oCombo.FindStringExact(oCombo.Text);
		}

		/// <summary>
		/// Selecciona el elemento; uno que no está en la lista deja el combo sin selección.
		/// </summary>
		public static void SelectItem(ComboBox oCombo, object oItem)
		{
			oCombo.SelectedIndex = (oItem == null) ? -1 : oCombo.Items.IndexOf(oItem);
		}

		public static void SelectItemByText(ComboBox oCombo, string sText)
		{
			oCombo.SelectedIndex = (sText == null) ? -1 : oCombo.FindStringExact(sText);
		}

		public static void SelectItemByValue(ComboBox oCombo, object oValue)
		{
			int nIndex = -1;
			for (int i = 0; i < oCombo.Items.Count && nIndex < 0; i++)
			{
				if (Object.Equals(GetItemValue(oCombo, oCombo.Items[i]), oValue))
					nIndex = i;
			}
			oCombo.SelectedIndex = nIndex;
		}
	}
}
