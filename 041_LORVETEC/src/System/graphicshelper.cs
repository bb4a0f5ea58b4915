using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System
{
	//
	// Summary:
	//     Provides common complex shapes to simplify working with native System.Drawing.GraphicsPath
    //     instances and other graphics components.

	internal sealed class GraphicsHelper
	{
		#region Static Public

		/// <summary>
		/// Draw a balloon with the given parameters.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="oBackColor"></param>
		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		{
			// Tail of the balloon: a closed shape that starts and ends at the lower-left corner
			// and rises 22 units within the first 24 units of width.
			PointF[] curve = new PointF[5];
			curve[0] = new PointF(r.Left, r.Bottom);
			curve[1] = new PointF(r.Left+12, r.Bottom-22);
			curve[2] = new PointF(r.Left+24, r.Bottom-22);
			curve[3] = new PointF(r.Left+24, r.Bottom-16);
			curve[4] = curve[0];

			SmoothingMode oSmoothingMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.HighQuality;

			// Keeps the bottom 8 units free for the tail, then draws a grey shadow offset by (2,2)
			// under the white body.
			r.Height -= 8;
			r.Offset(2, 2);
			FillRoundRectangle(g, Brushes.LightGray, r, 4);
			r.Offset(-2, -2);
			FillRoundRectangle(g, Brushes.White, r, 4);
			DrawRoundRectangle(g, Pens.Black, r, 4);

			g.FillClosedCurve(oBackColor, curve);

			g.DrawLines(Pens.Black, curve);

			// Shrinking by 1 on each side leaves the black outline visible around the fill.
			r.Inflate(-1, -1);
			FillRoundRectangle(g, oBackColor, r, 4);

			// Restores the caller's smoothing mode so the change doesn't leak out of this method.
			g.SmoothingMode = oSmoothingMode;
		}


		/// <summary>
		/// Draw a balloon with the given parameters.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="oBackColor"></param>
		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		{
			DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}//~ Metodo.


		/// <summary>
		/// Draw a balloon with the given parameters.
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
			// calc. the sizes of the text and bitmap
			SizeF oTextSize = g.MeasureString(sText.Length > 2 ? sText + " " : "abc", oFont);
			int nTotalWidth = (int)oTextSize.Width + 1;
			int nTotalHeigh = (int)oTextSize.Height;
			int nTextLeftMargin = 4;
			int nTextTopMargin = 3;

			// if oImage isn't null, recalculate the width and height just in case
			// adjusting the left margin for the text too.
			if (oImage != null)
			{
				nTotalWidth += oImage.Width + 2;
				nTotalHeigh = Math.Max(nTotalHeigh, oImage.Height);
				nTextLeftMargin += oImage.Width;
			}//~ if

			// give a small separation on the x-axis
			x += 2;
			// now displace on the yaxis                       bottom margin
			y -= (18 + nTotalHeigh + 3);

			// define the RectangleF for the text
			RectangleF oTextRect = new RectangleF(x + nTextLeftMargin, y + nTextTopMargin, (int)oTextSize.Width + 1, (int)oTextSize.Height);
			// and the RectangleF for the balloon
			RectangleF oBalloonRect = new RectangleF(x, y, nTotalWidth + 6, nTotalHeigh + 17);

			// draw the balloon ...
			DrawBalloon(g, oBalloonRect, oBackColor);
			// ... and text
			g.DrawString(sText.Length > 2 ? sText : " "+sText, oFont, oFontColor, oTextRect);
			// ... and image isn't null
			if (oImage != null) g.DrawImage(oImage, x + 4, y + 3);
		}//~ Metodo.


		/// <summary>
		/// Draw a balloon with the given parameters.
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
		}//~ Metodo.


		/// <summary>
		/// Draw a balloon with the given parameters.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pt"></param>
		/// <param name="oBackColor"></param>
		/// <param name="sText"></param>
		/// <param name="oFont"></param>
		/// <param name="oFontColor"></param>
		/// <param name="oImage"></param>
		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}//~ Metodo.


		/// <summary>
		/// Draw a balloon with the given parameters.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pt"></param>
		/// <param name="oBackColor"></param>
		/// <param name="sText"></param>
		/// <param name="oFont"></param>
		/// <param name="oFontColor"></param>
		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}//~ Metodo.


		/// <summary>
		/// Draw a balloon with the given parameters.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pt"></param>
		/// <param name="oBackColor"></param>
		/// <param name="sText"></param>
		/// <param name="oFont"></param>
		/// <param name="oFontColor"></param>
		/// <param name="oImage"></param>
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, (float)pt.X, (float)pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}//~ Metodo.


		/// <summary>
		/// Draw a balloon with the given parameters.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pt"></param>
		/// <param name="oBackColor"></param>
		/// <param name="sText"></param>
		/// <param name="oFont"></param>
		/// <param name="oFontColor"></param>
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, (float)pt.X, (float)pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}//~ Metodo.


		/// <summary>
		/// Draw a simple rounded rectangle with the given pen.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="radius"></param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y,
									   float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.DrawPath(pen, roundedRect);
		}//~ Metodo.


		/// <summary>
		/// Draw a simple rounded rectangle with the given pen.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="r"></param>
		/// <param name="radius"></param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.DrawPath(pen, roundedRect);
		}//~ Metodo.


		/// <summary>
		/// Draw a simple rounded rectangle with the given pen.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="r"></param>
		/// <param name="radius"></param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.DrawPath(pen, roundedRect);
		}//~ Metodo.


		/// <summary>
		/// Fills a simple rounded rectangle with the given brush.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="radius"></param>
		public static void FillRoundRectangle(Graphics g, Brush brush, float x, float y,
									   float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.FillPath(brush, roundedRect);
		}//~ Metodo.


		/// <summary>
		/// Fills a simple rounded rectangle with the given brush.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="r"></param>
		/// <param name="radius"></param>
		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.FillPath(brush, roundedRect);
		}//~ Metodo.


		/// <summary>
		/// Fills a simple rounded rectangle with the given brush.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="r"></param>
		/// <param name="radius"></param>
		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		{
			GraphicsPath roundedRect = GetRoundedRect(r, radius);
			g.FillPath(brush, roundedRect);
		}//~ Metodo.


		#endregion Static Public

		#region Utilities

		private static GraphicsPath GetRoundedRect(RectangleF r, float radius)
		{
			GraphicsPath roundedRect = null;

			// A radius of zero or less gives a plain rectangle.
			if (radius <= 0)
			{
				roundedRect = new GraphicsPath();
				roundedRect.AddRectangle(r);
				roundedRect.CloseFigure();
				return roundedRect;
			}//~ if (radius <= 0)

			// A radius of at least half the shorter side would make corner arcs overlap, so a
			// capsule is used instead.
			if (radius >= 0.5 * Math.Min(r.Width, r.Height))
			{
				return GetCapsule(r);
			}

			// Arcs are added clockwise from the top-left corner, and each corner uses a square
			// whose side is twice the radius.
			float d = radius * 2F;
			SizeF sizeF = new SizeF(d, d);
			RectangleF arc = new RectangleF(r.Location, sizeF);
			roundedRect = new GraphicsPath();
			roundedRect.AddArc(arc, 180, 90);
			arc.X = r.Right - d;
			roundedRect.AddArc(arc, 270, 90);
			arc.Y = r.Bottom - d;
			roundedRect.AddArc(arc, 0, 90);
			arc.X = r.Left;
			roundedRect.AddArc(arc, 90, 90);
			roundedRect.CloseFigure();

			return roundedRect;
		}//~ Metodo.


		private static GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), radius);
		}//~ Metodo.


		/// <summary>
		/// A capsule has semicircular ends on the shorter sides; a square gives a circle.
		/// </summary>
		private static GraphicsPath GetCapsule(RectangleF r)
		{
			// think of it in terms of either a square with semi circles at the end or an ellipse.
			RectangleF arc;
			float d;
			GraphicsPath capsule = new GraphicsPath();

			try
			{
				if (r.Width > r.Height)
				{
					// return a capsule with semi circles at the left and right
					d = r.Height;
					SizeF sizeF = new SizeF(d, d);
					arc = new RectangleF(r.Location, sizeF);
					capsule.AddArc(arc, 90, 180);
					arc.X = r.Right - d;
					capsule.AddArc(arc, 270, 180);
				}//~ if
				else if (r.Width < r.Height)
				{
					// return a capsule with semi circles at the top and bottom
					d = r.Width;
					SizeF sizeF = new SizeF(d, d);
					arc = new RectangleF(r.Location, sizeF);
					capsule.AddArc(arc, 180, 180);
					arc.Y = r.Bottom - d;
					capsule.AddArc(arc, 0, 180);
				}//~ if
				else
				{
					// return a circle
					capsule.AddEllipse(r);
				}//~ if
			}//~ try
			catch (Exception oException)
			{
				// When building the arcs fails, the method falls back to an ellipse inside r.
				string sError = oException.Message;
				capsule.AddEllipse(r);
			}//~ catch
			finally
			{
				// The figure is always closed, even after the fallback.
				capsule.CloseFigure();
			}//~ finally

			return capsule;
		}//~ Metodo.


		private static GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}//~ Metodo.

		#endregion Utilities
	}//~ class
}//~ namespace
