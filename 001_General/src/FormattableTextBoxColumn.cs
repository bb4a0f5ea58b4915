using System;
using System.Drawing;
using System.Windows.Forms;

namespace General
{
	/// <summary>
	/// Datos de la celda que se va a pintar: la fila y el color de fondo que le da el manejador.
	/// </summary>
	public class FormatCellEventArgs : EventArgs
	{
		private int mRowNumber;
		private Color mBrushColor = Color.Empty;

		public FormatCellEventArgs(int rowNumber)
		{
			mRowNumber = rowNumber;
		}

		public int RowNumber		{ get { return mRowNumber; } }
		public Color BrushColor		{ get { return mBrushColor; } set { mBrushColor = value; } }
	}

	/// <summary>
	/// Columna de texto de DataGrid que pregunta a OnFormatCell el color de fondo de cada celda.
	/// </summary>
	public class FormattableTextBoxColumn : DataGridTextBoxColumn
	{
		public delegate void FormatCell(object sender, FormatCellEventArgs e);

		public event FormatCell OnFormatCell;

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,
			Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			FormatCellEventArgs e = new FormatCellEventArgs(rowNum);
			if (OnFormatCell != null)
				OnFormatCell(this, e);
			if (e.BrushColor.IsEmpty)
				base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
			else
				using (Brush b = new SolidBrush(e.BrushColor))
					base.Paint(g, bounds, source, rowNum, b, foreBrush, alignToRight);
		}
	}
}
