using System;
using System.Drawing;
using System.Windows.Forms;

namespace General
{
	/// <summary>
	/// Contrato del servidor DTM (.NET Remoting, tcp://host:8086/ServidorDTM).
	/// </summary>
	public interface IServidorDTM
	{
		/// <summary>XML de las capas (Configuración/Capas/Capa/Universo nombre=...).</summary>
		byte[] CapasDisponibles();

		/// <summary>Imagen (PNG) de la capa en la ventana pedida, coloreada con la paleta; size es el lado mayor en píxeles.</summary>
		byte[] Imagen(double xMin, double yMin, double xMax, double yMax, ref int size,
			PaletaColor paleta, string capa, DTMFormatoImagen formato);

		/// <summary>Altura en (x, y) interpolada con el método dado, multiplicada por factorZ.</summary>
		double ValorPuntual(double x, double y, short metodo, string capa, double factorZ);

		/// <summary>Perfil de alturas a lo largo de la polilínea, una muestra cada resolucion unidades.</summary>
		Perfil GenerarPerfil(Punto[] puntos, double resolucion, string capa);

		void GetLayerRange(out double xLow, out double yLow, out double xHigh, out double yHigh, string capa);
	}

	[Serializable]
	public enum DTMFormatoImagen
	{
		eCOMPLETO
	}

	[Serializable]
	public enum TipoMetodoInterpolacion
	{
		Planar3P
	}

	[Serializable]
	public struct Punto
	{
		public double X;
		public double Y;
	}

	/// <summary>
	/// Perfil del terreno: distancia a lo largo del recorrido y altura de cada muestra.
	/// </summary>
	[Serializable]
	public class Perfil
	{
		public double[] Distancias = new double[0];
		public double[] Alturas = new double[0];

		/// <summary>Muestra el perfil en una ventana.</summary>
		public void Display()
		{
			Form f = new Form();
			f.Text = "DTM. Perfil";
			f.ClientSize = new Size(600, 300);
			f.BackColor = Color.White;
			f.Paint += new PaintEventHandler(DibujaPerfil);
			f.Resize += delegate { f.Invalidate(); };
			f.Show();
		}

		private void DibujaPerfil(object sender, PaintEventArgs e)
		{
			int n = Alturas.Length;
			if (n < 2) return;
			Rectangle r = Rectangle.Inflate(((Control)sender).ClientRectangle, -20, -20);
			double zMin = double.MaxValue, zMax = double.MinValue, dMax = Distancias[n - 1];
			foreach (double z in Alturas) { zMin = Math.Min(zMin, z); zMax = Math.Max(zMax, z); }
			if (zMax == zMin) zMax = zMin + 1;
			if (dMax <= 0) dMax = 1;
			PointF[] p = new PointF[n];
			for (int i = 0; i < n; i++)
				p[i] = new PointF(r.Left + (float)(r.Width * Distancias[i] / dMax),
					r.Bottom - (float)(r.Height * (Alturas[i] - zMin) / (zMax - zMin)));
			e.Graphics.DrawRectangle(Pens.Gray, r);
			e.Graphics.DrawLines(Pens.SaddleBrown, p);
			e.Graphics.DrawString(zMax.ToString("F1"), Control.DefaultFont, Brushes.Black, 0, r.Top - 16);
			e.Graphics.DrawString(zMin.ToString("F1"), Control.DefaultFont, Brushes.Black, 0, r.Bottom);
		}
	}
}
