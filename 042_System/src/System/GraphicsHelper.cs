/*
 * Draws rounded rectangles and speech-balloon callouts on a GDI+ Graphics. Every rounded shape is
 * built as a GraphicsPath by GetRoundedRect, which falls back to a plain rectangle for a
 * non-positive radius and to GetCapsule when the radius reaches half the shorter side. The core
 * DrawBalloon layers a shadow, a white outlined body, a tail and a colored inner fill from one
 * rectangle. The text overloads measure the text and an optional image, size a box above the given
 * point, and call the core overload before drawing the content; the remaining overloads only
 * convert points or rectangles and forward.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System
{
	/// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Summary description for Graphic Helper class.
	/// </summary>
	/// --------------------------------------------------------------------------------------------
	internal sealed class GraphicsHelper
	{
		#region Private Methods

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		/// --------------------------------------------------------------------------------------------
		{
			// The tail polygon starts and ends at the rectangle's bottom-left corner and reaches
			// 22 units up; it is built from the full rectangle before the height is reduced below,
			// so its tip stays at the original bottom edge.
			PointF[] triangle = new PointF[]
				{
					new PointF(r.Left, r.Bottom),
					new PointF(r.Left + 12, r.Bottom - 22),
					new PointF(r.Left + 24, r.Bottom - 22),
					new PointF(r.Left + 24, r.Bottom - 16),
					new PointF(r.Left, r.Bottom)
			};

			// High-quality smoothing is used for the curves, and the caller's mode is restored at
			// the end.
			SmoothingMode oldSmoothing = g.SmoothingMode;

			g.SmoothingMode = SmoothingMode.HighQuality;

			// The body is 8 units shorter than the box, leaving the bottom strip for the tail tip.
			r.Height -= 8f;

			// The drawing order builds the look: a light gray copy offset by 2 acts as a shadow,
			// then the white body and its black outline go on top.
			r.Offset(2, 2);
			FillRoundRectangle(g, Brushes.LightGray, r, 4);

			r.Offset(-2, -2);
			FillRoundRectangle(g, Brushes.White, r, 4);
			DrawRoundRectangle(g, Pens.Black, r, 4);

			// The tail is drawn after the body outline; the final fill, inset by 1 on each side,
			// then paints over the part of the tail inside the body while keeping the body's black
			// border.
			g.FillClosedCurve(oBackColor, triangle);
			g.DrawLines(Pens.Black, triangle);

			r.Inflate(-1f, -1f);
			FillRoundRectangle(g, oBackColor, r, 4);

			g.SmoothingMode = oldSmoothing;
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		/// --------------------------------------------------------------------------------------------
		{
			DrawBalloon(g, 
				new RectangleF(r.Left, r.Top, r.Width, r.Height), 
				oBackColor);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor, Image oImage)
		/// --------------------------------------------------------------------------------------------
		{
			// Gets Text Size
			SizeF size = g.MeasureString( (sText.Length > 2 ? sText + " " : "abc")
				, oFont); // Adds the default whitespace missing from MeasureString.

			// Calculate Total Width
			int width = (int) size.Width + 1;  // No Idea why I need this +1
			// Texts of two characters or fewer are measured as "abc" so the box keeps a minimum
			// width, and they are drawn below with a leading space.
			int height = (int) size.Height;

			// Calculate Rectangle location
			int padding = 4;
			// topPadding is the text's offset below the box top; padding is its offset from the
			// left, 4 plus the image width when there is an image.
			const int topPadding = 3;

			// An image sits left of the text: it widens the box by its width plus 2 and can raise
			// the height.
			if (oImage != null)
			{
				width += oImage.Width + 2;

				height = Math.Max(height, oImage.Height);

				padding += oImage.Width;
			}

			x += 2;
			// The box is placed above and right of the point. Worked through: x becomes x0 + 2 and
			// y becomes y0 - 21 - height, and the box is height + 17 tall, so its bottom edge and
			// the tail tip land at (x0 + 2, y0 - 4).
			y -= 18 + height + 3; // add an extra 3 padding gutter.

			// Locate Rectangle
			RectangleF r = new RectangleF(x + padding, y + topPadding, (int)size.Width + 1, (int)size.Height);

			// The width gets 6 extra units of margin; of the 17 extra units of height, the core
			// overload takes 8 for the tail strip.
			RectangleF box = new RectangleF(x, y, width + 6, height + 17);
			DrawBalloon(g, box, oBackColor);

			// Short texts get a leading space, in line with the wider "abc" measurement used for
			// the box.
			g.DrawString( sText.Length > 2 ? sText : " " + sText, oFont, oFontColor, r);

			if (oImage != null)
			{
				// The image is drawn after the text, at its natural size, 4 units right of and 3
				// below the box's top-left corner.
				g.DrawImage(oImage, x + 4, y + 3);
			}
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor)
		/// --------------------------------------------------------------------------------------------
		{
			DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor, Image oImage)
		/// --------------------------------------------------------------------------------------------
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor)
		/// --------------------------------------------------------------------------------------------
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor, Image oImage)
		/// --------------------------------------------------------------------------------------------
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor)
		/// --------------------------------------------------------------------------------------------
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawRoundRectangle(Graphics g, Pen pen, 
			float x, float y, float width, float height, float radius)
		/// --------------------------------------------------------------------------------------------
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		/// --------------------------------------------------------------------------------------------
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		/// --------------------------------------------------------------------------------------------
		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		/// --------------------------------------------------------------------------------------------
		{
			// The integer overloads convert to float and share the same path logic.
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		/// --------------------------------------------------------------------------------------------
		public static void FillRoundRectangle(Graphics g, Brush brush, 
			float x, float y, float width, float height, float radius)
		/// --------------------------------------------------------------------------------------------
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		/// --------------------------------------------------------------------------------------------
		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		/// --------------------------------------------------------------------------------------------
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		/// --------------------------------------------------------------------------------------------
		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		/// --------------------------------------------------------------------------------------------
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		/// --------------------------------------------------------------------------------------------
		private static GraphicsPath GetRoundedRect(RectangleF r, float radius)
		/// --------------------------------------------------------------------------------------------
		{
			GraphicsPath gp = null;

			// A zero or negative radius gives a plain rectangle path with square corners.
			if (radius <= 0.0F)
			{
				gp = new GraphicsPath(); // Rectangle Open
				gp.AddRectangle(r);
				gp.CloseFigure();
				return gp;
			}

			// Once the radius reaches half the shorter side, the corner arcs would meet or
			// overlap, so the shape becomes a capsule; for example a 100 x 40 rectangle switches
			// at radius 20.
			if (radius >= (0.5 * Math.Min(r.Width, r.Height)))
			{
				return GetCapsule(r);
			}

			// Each corner is a quarter circle inside a square of side 2 * radius; the arcs are
			// added clockwise from the top left, and the path joins consecutive arcs with straight
			// edges.
			float diameter = radius * 2.0F;

			SizeF sizeF = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(r.Location, sizeF);

			gp = new GraphicsPath();

			// top left arc
			gp.AddArc(arc, 180, 90);

			// top right arc
			arc.X = r.Right - diameter;
			gp.AddArc(arc, 270, 90);

			// bottom right arc
			arc.Y = r.Bottom - diameter;
			// Only one coordinate of the arc square changes per corner, which walks it around the
			// rectangle.
			gp.AddArc(arc, 0, 90);

			// bottom left arc
			arc.X = r.Left;
			gp.AddArc(arc, 90, 90);

			gp.CloseFigure();
			return gp;
		}

		/// --------------------------------------------------------------------------------------------
		private static GraphicsPath GetRoundedRect(Rectangle r, int radius)
		/// --------------------------------------------------------------------------------------------
		{
			return GetRoundedRect(
				new RectangleF(r.Left, r.Top, r.Width, r.Height), 
				(float)radius);
		}

		/// --------------------------------------------------------------------------------------------
		private static GraphicsPath GetCapsule(RectangleF r)
		/// --------------------------------------------------------------------------------------------
		{
			float diameter;
			RectangleF arc;
			GraphicsPath path = new GraphicsPath();

			try
			{
				// A wider rectangle gets half circles at its left and right ends with diameter
				// equal to its height; a taller one gets them at top and bottom with diameter
				// equal to its width; a square becomes a circle.
				if (r.Width > r.Height)
				{
					// horizontal
					diameter = r.Height;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(r.Location, sizeF);
					path.AddArc(arc, 90, 180);
					arc.X = r.Right - diameter;
					path.AddArc(arc, 270, 180);
				}
				else if (r.Width < r.Height)
				{
					// vertical
					diameter = r.Width;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(r.Location, sizeF);
					path.AddArc(arc, 180, 180);
					arc.Y = r.Bottom - diameter;
					path.AddArc(arc, 0, 180);
				}
				else // circle
				{
					path.AddEllipse(r);
				}
			}
			catch(Exception oEx)
			{
				// Any failure while adding arcs falls back to an ellipse filling the same
				// rectangle.
				string sVal = oEx.Message;
				path.AddEllipse(r);
			}
			finally
			{
				// The figure is closed in every case, including after the fallback.
				path.CloseFigure();
			}
			return path;
		}

		/// --------------------------------------------------------------------------------------------
		private static GraphicsPath GetCapsule(Rectangle r)
		/// --------------------------------------------------------------------------------------------
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}
		#endregion Private Methods
	}
}
