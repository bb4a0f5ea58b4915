using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System
{
	/// <summary>
	/// GraphicsHelper
	/// 
	/// Draw balloons (used in various classes)
	/// </summary>
	//----------------------------
	internal sealed class GraphicsHelper
	{
		#region 'public' methods <=> simple methods replicating tooltip

		/// <summary>
		/// dibuja un balloon
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="oBackColor"></param>
		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		{
			// The pointer outline is closed by repeating the tip. The tip is at the bottom-left
			// corner of r, and the other points lie 22 and 16 pixels above it, inside the box
			// whose bottom ends 8 pixels higher.
			PointF[] pts = new PointF[5] {	new PointF(r.Left, r.Bottom), 
				new PointF( r.Left + 12, r.Bottom - 22 ), 
				new PointF( r.Left + 24, r.Bottom - 22), 
				new PointF( r.Left + 24, r.Bottom -16 ), 
				new PointF(r.Left, r.Bottom) };

			// calidad
			SmoothingMode oSmoothingMode = g.SmoothingMode;
			// The previous mode is restored at the end so callers keep their setting. r is a copy,
			// so the shrinking and offsets below do not reach the caller.
			g.SmoothingMode = SmoothingMode.HighQuality;

			// corrección
			r.Height -= 8f;

			// Adds drop shadow
			r.Offset(2.0f, 2.0f);

			// draws drop shadow
			FillRoundRectangle(g, Brushes.LightGray, r, 4.0f);

			// Reduce drawingarea - so highlight don't overlap shadow
			r.Offset(-2.0f, -2.0f);

			// Draws highlight (rounded)
			FillRoundRectangle(g, Brushes.White, r, 4.0f);

			// Draws border (rounded)
			DrawRoundRectangle(g, Pens.Black, r, 4.0f);

			// Draws downpointer
			g.FillClosedCurve(oBackColor, pts);
			// Drawn before the inset fill below, which paints over the part of the pointer inside
			// the box and leaves only its outer edges and the 1-pixel border.
			g.DrawLines(Pens.Black, pts);

			// Reduce drawingarea - 1 Pixel 
			r.Inflate(-1.0f, -1.0f);

			// draws background color inside the rounded rect
			FillRoundRectangle(g, oBackColor, r, 4.0f);

			// recupera la calidad de dibujado a lo que haya ya establecido
			g.SmoothingMode = oSmoothingMode;
		}
		//----------------------------

		/// <summary>
		/// dibuja un balloon
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="oBackColor"></param>
		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		{
			DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}
		//----------------------------

		/// <summary>
		/// Draw a balloon
		/// </summary>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="oBackColor"></param>
		/// <param name="sText"></param>
		/// <param name="oFont"></param>
		/// <param name="oFontColor"></param>
		/// <param name="oImage"></param>
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			// calcula el tamaño del cuadro de texto 
			SizeF oTextSize = g.MeasureString((sText.Length > 2 ? sText + " " : "abc"), oFont);
			// Text of two characters or fewer is measured as "abc" to get a minimum width and is
			// drawn with a leading space. Longer text is measured with a trailing space for slack.
			int nWindowWidth = (int)oTextSize.Width + 1;
			int nWindowHeight = (int)oTextSize.Height;

			// margen a la izquierda del texto por si hay icono
			int startX = 4, startY = 3;
			if (oImage != null)
			{
				// The image sits at the left margin and the text starts after it. The box grows by
				// the image width plus 2 and is at least as tall as the image.
				nWindowWidth += oImage.Width + 2;
				nWindowHeight = Math.Max(nWindowHeight, oImage.Height);

				// extra en la X para el texto
				startX += oImage.Width;
			}

			// corrección de inicio
			x += 2;
			// Worked numbers: the rectangle is nWindowHeight + 17 tall, so its bottom, the pointer
			// tip, lands at (x+2, y-4) relative to the original point.
			y -= 18 + nWindowHeight + 3;

			// dibuja tipo globo que contenga al texto y el icono
			RectangleF drawRect = new RectangleF(x + startX, y + startY,
				(int)oTextSize.Width + 1, (int)oTextSize.Height);
			// Adds 6 pixels of horizontal margin; 8 of the extra 17 in height form the pointer
			// band.
			RectangleF r = new RectangleF(x, y, nWindowWidth + 6,
				nWindowHeight + 17);
			DrawBalloon(g, r, oBackColor);

			// dibuja el texto
			g.DrawString((sText.Length > 2 ? sText : " " + sText), oFont, oFontColor, drawRect);

			// dibuja la imagen
			if (oImage != null)
			{
				g.DrawImage(oImage, x + 4, y + 3);
			}
		}
		//----------------------------

		/// <summary>
		/// Draw a balloon
		/// </summary>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="oBackColor"></param>
		/// <param name="sText"></param>
		/// <param name="oFont"></param>
		/// <param name="oFontColor"></param>
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}
		//----------------------------

		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}
		//----------------------------

		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}
		//----------------------------

		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}
		//----------------------------

		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}
		#endregion

		#region 'public' complex methods to draw rounded rectangles

		/// <summary>
		/// Draws a round rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="radius">The radius of the corner arcs</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y,
			float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.DrawPath(pen, roundedRect);
		}
		//----------------------------

		/// <summary>
		/// Draws a round rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="r"></param>
		/// <param name="radius">The radius of the corner arcs</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.DrawPath(pen, roundedRect);
		}
		//----------------------------

		/// <summary>
		/// Draws a round rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="r"></param>
		/// <param name="radius">The radius of the corner arcs</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.DrawPath(pen, roundedRect);
		}
		//----------------------------

		/// <summary>
		/// Fills a round rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="radius">The radius of the corner arcs</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, float x, float y,
			float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.FillPath(brush, roundedRect);
		}
		//----------------------------

		/// <summary>
		/// Fills a round rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="r"></param>
		/// <param name="radius">The radius of the corner arcs</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.FillPath(brush, roundedRect);
		}
		//----------------------------

		/// <summary>
		/// Fills a round rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="r"></param>
		/// <param name="radius">The radius of the corner arcs</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.FillPath(brush, roundedRect);
		}
		#endregion

		#region '----- private -----'

		static GraphicsPath GetRoundedRect(RectangleF r, float radius)
		{
			GraphicsPath p = null;

			// A radius of zero or less gives a plain rectangle. A radius of at least half the
			// shorter side would make the arcs overlap, so a capsule is used; 40x20 with radius 10
			// becomes a capsule.
			if (radius <= 0.0F)
			{
				p = new GraphicsPath();
				p.AddRectangle(r);
				p.CloseFigure();
				return p;
			}
			else if (radius >= (0.5 * Math.Min(r.Width, r.Height)))
			{
				return GetCapsule(r);
			}

			// Arcs run clockwise from the top-left, and AddArc joins each one to the previous with
			// a straight line, which forms the edges.
			float d = radius * 2.0f;
			SizeF sizeF = new SizeF(d, d);
			RectangleF arc = new RectangleF(r.Location, sizeF);
			p = new GraphicsPath();

			// top left corner
			p.AddArc(arc, 180, 90);

			// top right corner
			arc.X = r.Right - d;
			p.AddArc(arc, 270, 90);

			// bottom right corner
			arc.Y = r.Bottom - d;
			p.AddArc(arc, 0, 90);

			// bottom left corner
			arc.X = r.Left;
			p.AddArc(arc, 90, 90);

			// close path
			p.CloseFigure();

			return p;
		}
		//----------------------------

		static GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), radius);
		}
		//----------------------------

		static GraphicsPath GetCapsule(RectangleF r)
		{
			float d;
			RectangleF arc;
			GraphicsPath p = new GraphicsPath();

			try
			{
				// When wider than tall, half circles of diameter r.Height cap the left and right;
				// when taller, half circles cap the top and bottom; a square becomes a circle.
				if (r.Width > r.Height)        // Horizontal Oval
				{
					// left arc
					d = r.Height;
					SizeF sizeF = new SizeF(d, d);
					arc = new RectangleF(r.Location, sizeF);
					p.AddArc(arc, 90, 180);

					// right arc
					arc.X = r.Right - d;
					p.AddArc(arc, 270, 180);
				}
				else if (r.Width < r.Height)    // Virtical Oval
				{
					// top arc
					d = r.Width;
					SizeF sizeF = new SizeF(d, d);
					arc = new RectangleF(r.Location, sizeF);
					p.AddArc(arc, 180, 180);

					// bottom arc
					arc.Y = r.Bottom - d;
					p.AddArc(arc, 0, 180);
				}
				else  // Circle
				{
					p.AddEllipse(r);
				}
			}
			catch (Exception exc)
			{
				// Any failure while building the arcs falls back to an ellipse over r, and the
				// figure is closed in every case.
				string s = exc.Message;

				p.AddEllipse(r);
			}
			finally
			{
				p.CloseFigure();
			}

			return p;
		}
		//----------------------------

		static GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}
		#endregion
	}
}
