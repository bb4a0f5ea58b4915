/*
 * Modal dialog for the light direction used in relief shading: azimuth runs 0 to 360 (default 315)
 * and elevation 0 to 90 (default 45), and OK or Cancel closes it with the matching DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace General
{
	/// <summary>
	/// DTM. Sombreado: dirección de la luz (acimut y elevación, en grados) con la que se sombrea el relieve.
	/// </summary>
	public class DTMColorDialogS : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelAcimut;
		private System.Windows.Forms.Label labelElevacion;
		private System.Windows.Forms.NumericUpDown nUDAcimut;
		private System.Windows.Forms.NumericUpDown nUDElevacion;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public DTMColorDialogS()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Assigning a value outside the spin box range throws, as NumericUpDown.Value does.
		/// </summary>
		public double Acimut		{ get { return (double)nUDAcimut.Value; } set { nUDAcimut.Value = (decimal)value; } }
		public double Elevacion		{ get { return (double)nUDElevacion.Value; } set { nUDElevacion.Value = (decimal)value; } }

		private void InitializeComponent()
		{
			this.labelAcimut = new System.Windows.Forms.Label();
			this.labelElevacion = new System.Windows.Forms.Label();
			this.nUDAcimut = new System.Windows.Forms.NumericUpDown();
			this.nUDElevacion = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelAcimut.Location = new System.Drawing.Point(16, 16);
			this.labelAcimut.Text = "Acimut";
			this.nUDAcimut.Location = new System.Drawing.Point(128, 16);
			this.nUDAcimut.Maximum = 360;
			this.nUDAcimut.Value = 315;
			this.labelElevacion.Location = new System.Drawing.Point(16, 48);
			this.labelElevacion.Text = "Elevación";
			this.nUDElevacion.Location = new System.Drawing.Point(128, 48);
			this.nUDElevacion.Maximum = 90;
			this.nUDElevacion.Value = 45;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(16, 88);
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(128, 88);
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(232, 124);
			this.Controls.AddRange(new Control[] { this.labelAcimut, this.nUDAcimut, this.labelElevacion, this.nUDElevacion, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "DTMColorDialogS";
			this.Text = "DTM. Sombreado";
		}
	}
}
