using System.Drawing;
using System.Drawing.Printing;
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Default implementation that forwards every call unchanged to the wrapped
	/// System.Drawing.Graphics, which the caller still owns.
	/// </summary>
	internal class cDrawingGraphics : IPrinterGraphics
	{
		#region Memeber
		private readonly System.Drawing.Graphics m_g;
		private bool m_bToPrinter;
		#endregion

		#region Ctor
		internal cDrawingGraphics(System.Drawing.Graphics g)
		{
			m_g = g;
		}
		#endregion

		#region Override Methods
		public override string GetDescriptionMenu()
		{
			return (ResourceHelper.GetString("PrinterGraphics.PromptDescrMenu"));
		}

		public override void FillRectangle(Brush brush, Rectangle rect)
		{
			m_g.FillRectangle(brush, rect);
		}

		public override void DrawRectangle(Pen pen, Rectangle rect)
		{
			m_g.DrawRectangle(pen, rect);
		}

		public override void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
		{
			m_g.DrawLine(pen, x1,y1,x2,y2);
		}

		public override void DrawString(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
		{
			m_g.DrawString(text, font, brush, layoutRectangle, format);
		}

		/// <summary>
		/// En la impresora la unidad Display es 1/100": libgdiplus (Mono) no la aplica al destino
		/// de DrawImage en PostScript, como sí a las demás figuras. En puntos a escala 0,72 la
		/// medida es la misma, y así también la de la imagen.
		/// </summary>
		public override void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
		{
			System.Drawing.Drawing2D.GraphicsState oState = m_g.Save();
			if (m_bToPrinter)
			{
				m_g.PageUnit = GraphicsUnit.Point;
				m_g.ScaleTransform(0.72f, 0.72f);
			}
			m_g.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit);
			m_g.Restore(oState);
		}

		/// <summary>
		/// Draws straight onto the supplied Graphics; it only notes whether that is the printer's.
		/// </summary>
		public override void BeginPrint(cPrintDocument oDocument, PrintPageEventArgs e)
		{
			m_bToPrinter = !oDocument.m_bDesignMode && !oDocument.PrintController.IsPreview;
		}
		#endregion
	}
}
