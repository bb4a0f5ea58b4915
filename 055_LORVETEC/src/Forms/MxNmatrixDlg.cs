/*
 * A modal dialog that asks for the number of columns and rows of copies and their X and Y spacing.
 * InputMxNmatrix builds it from the caller's values and shows it. Only on OK does it write the
 * edited values back into the ref arguments, and it disposes the form afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Forms
{
	/// <summary>
	/// Pide una matriz de copias de M columnas por N filas y la separación entre ellas en X e Y.
	/// </summary>
	public class MxNmatrixDlg : Form
	{
		private NumericUpDown	m_nCols = new NumericUpDown(), m_nRows = new NumericUpDown();
		private TextBox			m_txtOffsetX = new TextBox(), m_txtOffsetY = new TextBox();

		private MxNmatrixDlg(string sTitle, int iCols, double dOffsetX, int iRows, double dOffsetY)
		{
			this.Text				= sTitle != null && sTitle.Length > 0 ? sTitle : "Matriz de copias";
			this.ClientSize			= new Size(250, 108);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.MaximizeBox		= this.MinimizeBox = this.ShowInTaskbar = false;
			this.StartPosition		= FormStartPosition.CenterParent;
			// Controls are listed in reading order, so i % 2 picks the column and i / 2 the row.
			// Columns and X spacing go on top, rows and Y spacing below, and each label sits 14
			// pixels above its field.
			Control[] pValues = { m_nCols, m_txtOffsetX, m_nRows, m_txtOffsetY };
			string[] pNames = { "Columnas", "Separación X", "Filas", "Separación Y" };
			for (int i = 0; i < 4; i++)
			{
				Label oLabel = new Label();
				oLabel.Text = pNames[i];
				oLabel.Bounds = new Rectangle(8 + 122 * (i % 2), 8 + 36 * (i / 2), 110, 14);
				pValues[i].Bounds = new Rectangle(8 + 122 * (i % 2), 22 + 36 * (i / 2), 110, 20);
				this.Controls.Add(oLabel);
				this.Controls.Add(pValues[i]);
			}
			m_nCols.Minimum = m_nRows.Minimum = 1;
			m_nCols.Maximum = m_nRows.Maximum = 1000;
			// Values are clamped to 1..1000 before assignment because NumericUpDown throws on a
			// Value outside Minimum..Maximum. For example, 0 columns shows as 1 and 5000 rows as
			// 1000.
			m_nCols.Value = Math.Max(1, Math.Min(1000, iCols));
			m_nRows.Value = Math.Max(1, Math.Min(1000, iRows));
			m_txtOffsetX.Text = dOffsetX.ToString(ClassHelper.EngCultureInfo);
			m_txtOffsetY.Text = dOffsetY.ToString(ClassHelper.EngCultureInfo);
			Button cmdAccept = new Button(), cmdCancel = new Button();
			cmdAccept.Text = "Aceptar";
			// A button with a DialogResult closes the modal form with that result without any
			// handler. AcceptButton and CancelButton map Enter and Esc to these buttons.
			cmdAccept.DialogResult = DialogResult.OK;
			cmdAccept.Bounds = new Rectangle(88, 80, 75, 24);
			cmdCancel.Text = "Cancelar";
			cmdCancel.DialogResult = DialogResult.Cancel;
			cmdCancel.Bounds = new Rectangle(169, 80, 75, 24);
			this.AcceptButton = cmdAccept;
			this.CancelButton = cmdCancel;
			this.Controls.AddRange(new Control[] { cmdAccept, cmdCancel });
		}

		/// <summary>Con OK devuelve en las referencias los valores escritos; si no, no las cambia.</summary>
		public static DialogResult InputMxNmatrix(string sTitle, ref int iCols, ref double dOffsetX, ref int iRows, ref double dOffsetY)
		{
			using (MxNmatrixDlg oDlg = new MxNmatrixDlg(sTitle, iCols, dOffsetX, iRows, dOffsetY))
			{
				DialogResult eResult = oDlg.ShowDialog();
				if (eResult == DialogResult.OK)
				{
					// Value is a decimal kept within 1..1000, so the int cast cannot overflow.
					iCols = (int)oDlg.m_nCols.Value;
					iRows = (int)oDlg.m_nRows.Value;
					dOffsetX = ClassHelper.ToDouble(oDlg.m_txtOffsetX.Text);
					dOffsetY = ClassHelper.ToDouble(oDlg.m_txtOffsetY.Text);
				}
				return eResult;
			}
		}
	}
}
