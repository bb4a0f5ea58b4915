using System.Drawing;

namespace LORVETEC.Utils.GUI
{
	/// <summary>
	/// Dibujo de los botones pintados a mano de los editores.
	/// </summary>
	internal static class DrawingUtils
	{
		/// <summary>
		/// Dibuja la imagen a su tamaño, centrada en el rectángulo.
		/// </summary>
		public static void DrawCenteredImage(System.Drawing.Graphics g, Image oImage, Rectangle oRect)
		{
			if (oImage == null)
				return;
			int nX = oRect.X + (oRect.Width - oImage.Width) / 2;
			int nY = oRect.Y + (oRect.Height - oImage.Height) / 2;
			g.DrawImage(oImage, nX, nY, oImage.Width, oImage.Height);
		}

		/// <summary>
		/// Marca de botón bajo el cursor: relleno translúcido y borde del color de selección. La
		/// trama se alinea con la pantalla (oScreenOrigin es el origen del control en pantalla).
		/// </summary>
		public static void DrawSelectionFrame(System.Drawing.Graphics g, Rectangle oRect, Point oScreenOrigin)
		{
			Point oOldOrigin = g.RenderingOrigin;
			g.RenderingOrigin = new Point(-oScreenOrigin.X, -oScreenOrigin.Y);
			using (Brush oBrush = new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)))
				g.FillRectangle(oBrush, oRect);
			using (Pen oPen = new Pen(SystemColors.Highlight))
				g.DrawRectangle(oPen, oRect.X, oRect.Y, oRect.Width - 1, oRect.Height - 1);
			g.RenderingOrigin = oOldOrigin;
		}
	}
}
