using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Ventana no modal con la imagen de leyenda de un universo de terreno (la que sirve el
	/// servidor raster).
	/// </summary>
	internal class cLegendForm : Form
	{
		private PictureBox pctLegend = new PictureBox();

		public cLegendForm()
		{
			this.Text = "Leyenda";
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.AutoScroll = true;
			pctLegend.SizeMode = PictureBoxSizeMode.AutoSize;
			this.Controls.Add(pctLegend);
		}

		/// <summary>Muestra la imagen codificada en oBytes (PNG, JPEG, ...).</summary>
		public void Show(byte[] oBytes)
		{
			pctLegend.Image = BitmapHelper.FromStream(new MemoryStream(oBytes));
			this.ClientSize = new Size(Math.Min(pctLegend.Image.Width, 800), Math.Min(pctLegend.Image.Height, 600));
			this.Show();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && pctLegend.Image != null)
				pctLegend.Image.Dispose();
			base.Dispose(disposing);
		}
	}
}
