/*
 * Shows each cell as the DisplayMember text of the DataSource item whose ValueMember equals the
 * cell value, and edits it with a single hidden ComboBox. That combo is parented to the grid and
 * moved over the cell being edited. Edit records the row and preselects the matching item. Commit
 * writes back the selected item's value only while that same row is still being edited, and both
 * Commit and Abort hide the combo again. Painting and size measuring both go through GetText, so
 * the text drawn and the text measured always agree.
 */
namespace LORVETEC.Controls.WinFormsUI
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Columna de DataGrid que muestra el texto (DisplayMember) del elemento de DataSource cuyo
	/// ValueMember es el valor de la celda, y lo edita con una lista desplegable.
	/// </summary>
	public class DataGridComboBoxColumn : DataGridColumnStyle
	{
		private ComboBox m_oCombo = new ComboBox();
		private CurrencyManager m_oSource = null;
		/// <summary>
		/// -1 means no edit is in progress. Together with m_oSource it tells Commit whether the
		/// combo holds a value for the row being committed.
		/// </summary>
		private int m_iRow = -1;

		public DataGridComboBoxColumn()
		{
			m_oCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			m_oCombo.Visible = false;
		}

		public object DataSource { get { return m_oCombo.DataSource; } set { m_oCombo.DataSource = value; } }
		public string DisplayMember { get { return m_oCombo.DisplayMember; } set { m_oCombo.DisplayMember = value; } }
		public string ValueMember { get { return m_oCombo.ValueMember; } set { m_oCombo.ValueMember = value; } }

		private string GetText(object oValue)
		{
			if (oValue == null || oValue is DBNull) return NullText;
			for (int i = 0; i < m_oCombo.Items.Count; i++)
			{
				object oItem = m_oCombo.Items[i];
				// Values are compared as strings, so a cell holding the int 3 matches an item
				// whose value is "3". A value that matches no item is shown as its own text.
				if (Convert.ToString(ValueOf(oItem)) == Convert.ToString(oValue)) return m_oCombo.GetItemText(oItem);
			}
			return Convert.ToString(oValue);
		}
		private object ValueOf(object oItem)
		{
			// With no ValueMember, or one the item has no property for, the item itself is taken
			// as the value.
			if (ValueMember == null || ValueMember.Length == 0) return oItem;
			System.ComponentModel.PropertyDescriptor oProp = System.ComponentModel.TypeDescriptor.GetProperties(oItem)[ValueMember];
			return (oProp != null) ? oProp.GetValue(oItem) : oItem;
		}

		protected override void SetDataGridInColumn(DataGrid value)
		{
			base.SetDataGridInColumn(value);
			// Moves the single combo from any previous grid into the new one, so it can be laid
			// over that grid's cells.
			if (m_oCombo.Parent != null) m_oCombo.Parent.Controls.Remove(m_oCombo);
			if (value != null) value.Controls.Add(m_oCombo);
		}
		protected override void Abort(int rowNum)
		{
			m_oCombo.Visible = false; m_oSource = null; m_iRow = -1;
		}
		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			// With no selection, or a different row than the one Edit recorded, nothing is
			// written, but the edit still ends and returns true.
			if (m_oSource != null && m_iRow == rowNum && m_oCombo.SelectedIndex != -1)
			{
				try { SetColumnValueAtRow(dataSource, rowNum, ValueOf(m_oCombo.SelectedItem)); }
				catch (Exception) { return false; }
			}
			m_oCombo.Visible = false; m_oSource = null; m_iRow = -1;
			return true;
		}
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
		{
			m_oSource = source; m_iRow = rowNum;
			string sText = GetText(GetColumnValueAtRow(source, rowNum));
			// Selection goes through the display text. A text that is not in the list makes
			// FindStringExact return -1, which leaves nothing selected.
			m_oCombo.SelectedIndex = m_oCombo.FindStringExact(sText);
			if (cellIsVisible && !readOnly && !this.ReadOnly)
			{
				m_oCombo.Bounds = bounds; m_oCombo.Visible = true; m_oCombo.Focus();
			}
		}
		protected override int GetMinimumHeight() { return m_oCombo.PreferredHeight; }
		protected override int GetPreferredHeight(Graphics g, object value) { return m_oCombo.PreferredHeight; }
		protected override Size GetPreferredSize(Graphics g, object value)
		{
			// The width is the measured text plus 20 pixels: a text 60 pixels wide asks for 80.
			return new Size((int)g.MeasureString(GetText(value), m_oCombo.Font).Width + 20, m_oCombo.PreferredHeight);
		}
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
		{
			Paint(g, bounds, source, rowNum, false);
		}
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
		{
			Paint(g, bounds, source, rowNum, SystemBrushes.Window, SystemBrushes.WindowText, alignToRight);
		}
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			g.FillRectangle(backBrush, bounds);
			g.DrawString(GetText(GetColumnValueAtRow(source, rowNum)), m_oCombo.Font, foreBrush, bounds);
		}
	}
}
