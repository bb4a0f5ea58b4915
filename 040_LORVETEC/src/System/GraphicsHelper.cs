/*
 * Draws speech-balloon callouts and rounded rectangles with GDI+. Each point-based DrawBalloon
 * overload forwards to the float x/y one. That overload sizes a box from the measured text and an
 * optional image, places it above the point, and draws the body through the RectangleF overload.
 * Every rounded shape comes from GetRoundedRect. It returns a plain rectangle when the radius is
 * zero or less. It returns a capsule or circle from GetCapsule when the radius reaches half the
 * shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace System
{
	internal sealed class GraphicsHelper
	{

		#region BALLOONS

		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		{
			// The tail is built from the full rectangle before its height is cut by 8. Its tip is
			// the original bottom-left corner, and it rises 22 px, so its top overlaps the body.
			PointF[] pts = new PointF[] {
        new PointF(r.Left,r.Bottom),
        new PointF(r.Left + 12, r.Bottom-22),
        new PointF(r.Left + 24,r.Bottom-22),
        new PointF(r.Left + 24,r.Bottom-16),
        new PointF(r.Left,r.Bottom)
      };
			// The caller's smoothing mode is saved here and restored at the end.
			SmoothingMode m = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.HighQuality;

			// draw shadow, border and handle
			r.Height -= 8;
			// A light-gray copy shifted by (2,2) becomes a drop shadow once the white body is
			// painted back at the original position.
			r.Offset(2, 2);
			FillRoundRectangle(g, Brushes.LightGray, r, 4);
			r.Offset(-2, -2);
			FillRoundRectangle(g, Brushes.White, r, 4);
			DrawRoundRectangle(g, Pens.Black, r, 4);
			// The tail is filled and outlined after the body border, so it covers the border where
			// the two meet.
			g.FillClosedCurve(oBackColor, pts);
			g.DrawLines(Pens.Black, pts);

			// another fillRectangle to get a border effect
			r.Inflate(-1, -1);
			// This inset fill also paints over the part of the tail's outline that lies inside the
			// body, leaving the tail joined to the body.
			FillRoundRectangle(g, oBackColor, r, 4);

			// restore settings
			g.SmoothingMode = m;
		}

		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		{
			DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}

		/// <summary>
		/// Draw a standard balloon at a point with text and image inside of ellbox
		/// </summary>
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			SizeF szF;

			// Text of two characters or fewer is measured as "abc" to give a minimum width; longer
			// text is measured with a trailing space as padding.
			szF = g.MeasureString((sText.Length > 2) ? sText + " " : "abc", oFont);

			int ix2 = (int)szF.Width + 1;
			int iy2 = (int)szF.Height;
			int margX = 4;
			int margY = 3;
			// An image widens the box by its width + 2, makes it at least as tall as the image,
			// and pushes the text right by its width.
			if (oImage != null)
			{
				ix2 += (oImage.Width + 2);
				iy2 = Math.Max(iy2, oImage.Height);
				margX += oImage.Width;
			}
			x += 2;
			// With a 14 px text height the top moves up 35 px. The box height is 14 + 17 = 31, so
			// the tail tip lands at (x + 2, y − 4) relative to the given point.
			y -= (18 + iy2 + 3);
			RectangleF rText = new RectangleF(x + margX, y + margY, (int)szF.Width + 1, (int)szF.Height);
			RectangleF rBalloon = new RectangleF(x, y, ix2 + 6, iy2 + 17);
			DrawBalloon(g, rBalloon, oBackColor);
			// Short text gets a leading space to match its padded measurement.
			g.DrawString((sText.Length > 2) ? sText : " " + sText, oFont, oFontColor, rText);
			if (oImage != null)
			{
				g.DrawImage(oImage, x + 4, y + 3);
			}
		}

		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}

		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// <summary>
		/// Draw a standard balloon at a point with text
		/// </summary>
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		/// <summary>Draw a standard balloon at a point with text
		/// </summary>
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, string sText, Font oFont, Brush oFontColor)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			System.Drawing.Drawing2D.GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}
		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}
		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}
		public static void FillRoundRectangle(Graphics g, Brush brush, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			System.Drawing.Drawing2D.GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}
		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}
		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		/// <summary>Returns a GraphicsPath containing a rounded rectangle
		/// </summary>
		private static System.Drawing.Drawing2D.GraphicsPath GetRoundedRect(RectangleF r, float radius)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = null;

			// A non-positive radius gives a plain rectangle.
			if (radius <= 0.0F)
			{
				gp = new System.Drawing.Drawing2D.GraphicsPath();
				gp.AddRectangle(r);
				gp.CloseFigure();
				return gp;
			}
			else if (radius >= (0.5 * Math.Min(r.Width, r.Height)))
				return GetCapsule(r);

			// Each corner arc sits in a box of side 2 × radius, so radius 4 uses 8×8 boxes. The
			// arcs run clockwise from top-left (180°) through top-right, bottom-right and
			// bottom-left, and the path joins them with straight edges.
			float d = radius * 2.0F;
			SizeF arcSize = new SizeF(d, d);
			RectangleF arcArea = new RectangleF(r.Location, arcSize);

			gp = new System.Drawing.Drawing2D.GraphicsPath();
			gp.AddArc(arcArea, 180, 90);
			arcArea.X = r.Right - d;
			gp.AddArc(arcArea, 270, 90);
			arcArea.Y = r.Bottom - d;
			gp.AddArc(arcArea, 0, 90);
			arcArea.X = r.Left;
			gp.AddArc(arcArea, 90, 90);

			gp.CloseFigure();
			return gp;
		}

		private static System.Drawing.Drawing2D.GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), (float)radius);
		}

		private static System.Drawing.Drawing2D.GraphicsPath GetCapsule(RectangleF r)
		{
			float d;
			RectangleF arc;
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

			try
			{
				// Wider than tall: two half-circles of diameter equal to the height cap the left
				// and right ends. Taller than wide: the top and bottom are capped instead. Equal
				// sides give a circle.
				if (r.Width > r.Height)
				{
					// Horizontal capsule
					d = r.Height;
					SizeF sizeF = new SizeF(d, d);
					arc = new RectangleF(r.Location, sizeF);
					gp.AddArc(arc, 90, 180);
					arc.X = r.Right - d;
					gp.AddArc(arc, 270, 180);
				}
				else if (r.Width < r.Height)
				{
					// Vertical capsule
					d = r.Width;
					SizeF sizeF = new SizeF(d, d);
					arc = new RectangleF(r.Location, sizeF);
					gp.AddArc(arc, 180, 180);
					arc.Y = r.Bottom - d;
					gp.AddArc(arc, 0, 180);
				}
				else // Circle
					gp.AddEllipse(r);
			}
			catch (Exception ex)
			{
				string dbg = ex.Message;
				gp.AddEllipse(r);
			}
			finally
			{
				gp.CloseFigure();
			}
			return gp;
		}

		private static System.Drawing.Drawing2D.GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}

		#endregion

	}
}
