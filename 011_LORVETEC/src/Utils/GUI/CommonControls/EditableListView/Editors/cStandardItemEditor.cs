using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors
{
	/// <summary>
	/// Editor por defecto de una celda: con dominio, una lista desplegable de sus valores; sin él,
	/// una caja de texto cuyo texto se convierte al DataType del valor.
	/// </summary>
	public class cStandardItemEditor : cEditableListView.cSimpleItemEditorBase
	{
		private TextBox m_edText;
		private ComboBox m_cbDomain;

		public cStandardItemEditor()
		{
		}

		protected override Control CreateControl(ref Size oSize)
		{
			Control oControl;
			if (Domain != null && Domain.Count > 0)
			{
				m_cbDomain = new ComboBox();
				m_cbDomain.DropDownStyle = ComboBoxStyle.DropDownList;
				foreach (cEditableListView.cValue oValue in Domain)
					m_cbDomain.Items.Add(oValue);
				m_cbDomain.SelectedItem = ValueWrapper;
				oControl = m_cbDomain;
			}
			else
			{
				m_edText = new EditableListView.Editors.cTabTextBox();
				m_edText.BorderStyle = BorderStyle.None;
				m_edText.Text = (Value == null) ? "" : Value.ToString();
				oControl = m_edText;
			}
			oControl.Font = ListView.Font;
			oControl.BackColor = ListView.BackColor;
			oControl.ForeColor = ListView.ForeColor;
			return oControl;
		}

		protected override void DestroyControl()
		{
			if (m_edText != null)
				m_edText.Dispose();
			if (m_cbDomain != null)
				m_cbDomain.Dispose();
			m_edText = null;
			m_cbDomain = null;
		}

		/// <summary>
		/// Un texto vacío es el valor nulo (si se admite); uno que no se convierte al tipo deja el
		/// valor anterior.
		/// </summary>
		protected override void UpdateValue()
		{
			if (m_cbDomain != null)
			{
				if (m_cbDomain.SelectedItem != null)
					Value = m_cbDomain.SelectedItem;
				return;
			}
			if (m_edText == null)
				return;
			string sText = m_edText.Text;
			if (sText.Length == 0 && NullValueMode != cEditableListView.eNullValueMode.None)
			{
				Value = NullValue;
				return;
			}
			try
			{
				Value = (DataType == null || DataType == typeof(string)) ? sText : Convert.ChangeType(sText, DataType);
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
		}
	}
}
