/*
 * Modal dialog that asks for a whole grid size between 1 and 100. The caller passes the current
 * size to the constructor, shows the dialog and then reads GridSize. OK and Cancel close it
 * through their DialogResult, and Enter and Esc map to them through AcceptButton and CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Pide el tamaño de la rejilla del diseñador, en mm de la plantilla.
	/// </summary>
	public class cGridSizeDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.NumericUpDown txtGridSize;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		public cGridSizeDlg(int iGridSize)
		{
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.txtGridSize = new System.Windows.Forms.NumericUpDown();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lblCaption0.Bounds = new Rectangle(12, 16, 130, 16);
			this.lblCaption0.Text = "Tamaño de rejilla (mm):";
			// Un tamaño 0 dejaría la rejilla sin paso (división por cero al ajustar).
			this.txtGridSize.Bounds = new Rectangle(146, 12, 60, 20);
			this.txtGridSize.Minimum = 1;
			this.txtGridSize.Maximum = 100;
			// NumericUpDown throws if Value falls outside Minimum..Maximum, so the incoming size
			// is clamped first, after the limits are set. For example, 0 becomes 1 and 250 becomes
			// 100.
			this.txtGridSize.Value = Math.Max(1, Math.Min(100, iGridSize));
			this.cmdOK.Bounds = new Rectangle(50, 48, 75, 23);
			this.cmdOK.Text = "Aceptar";
			this.cmdOK.DialogResult = DialogResult.OK;
			this.cmdCancel.Bounds = new Rectangle(131, 48, 75, 23);
			this.cmdCancel.Text = "Cancelar";
			this.cmdCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { this.lblCaption0, this.txtGridSize, this.cmdOK, this.cmdCancel });
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new Size(218, 82);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Rejilla";
		}

		public int GridSize
		{
			// Returns the control's value even after Cancel, so the caller must check the dialog's
			// result before using it.
			get { return (int)this.txtGridSize.Value; }
		}
	}
}
