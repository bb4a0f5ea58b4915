/*
 * Draws speech-balloon callouts and rounded rectangles with GDI+ paths. The text overloads of
 * DrawBalloon size a box from the measured text and optional image, place it above and right of an
 * anchor point, and call the rectangle form. That form layers a shadow, a white body, an outline,
 * a tail and an inner fill. Rounded shapes come from GetRoundedRect, which gives a plain rectangle
 * for radius ≤ 0 and hands over to GetCapsule once the radius reaches half the shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System
{
	internal sealed class GraphicsHelper
	{
		#region Static Methods
		#region [DrawBalloon]
		/// <summary>
		/// The tail points use the original bottom, so the tip sits at the bottom-left corner. Its
		/// top edge, 22 up, lies inside the body after the height is cut by 8. The inner fill,
		/// inset by 1, then covers the tail's lines inside the body, leaving only the part below it
		/// outlined. The caller's smoothing mode is restored at the end.
		/// </summary>
		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		{
			PointF[] ptPath = new PointF[5]{
                    new PointF(r.Left, r.Bottom),
                    new PointF(r.Left+12,r.Bottom-22),
                    new PointF(r.Left+24,r.Bottom-22),
                    new PointF(r.Left+24,r.Bottom-16),
                    new PointF(r.Left, r.Bottom)
                };
			SmoothingMode eOldModeSmooth = g.SmoothingMode;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			r.Height -= 8;
			r.Offset(2, 2);
			FillRoundRectangle(g, Brushes.LightGray, r, 4);
			r.Offset(-2, -2);
			FillRoundRectangle(g, Brushes.White, r, 4);
			DrawRoundRectangle(g, Pens.Black, r, 4);
			g.FillClosedCurve(oBackColor, ptPath);
			g.DrawLines(Pens.Black, ptPath);
			r.Inflate(-1, -1);
			FillRoundRectangle(g, oBackColor, r, 4);
			g.SmoothingMode = eOldModeSmooth;
		}

		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		{
			DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}

		public static void DrawBalloon(Graphics g, Single x, Single y, Brush oBackColor, String sText, Font oFont, Brush oFontColor, Image oImage)
		{
			// Text of two characters or fewer is measured as "abc" for a minimum width and drawn
			// with a leading space, so "7" is sized like "abc" and drawn as " 7".
			SizeF oSizeText = g.MeasureString(sText.Length > 2 ? sText + " " : "abc", oFont);

			//Calcola l'ingombro massimo del balloon
			int w = (int)oSizeText.Width + 1;
			int h = (int)oSizeText.Height;
				
			//Imposta corrente che dovrà contenere o l'immagine o il testo
			int xlocalFrame = (4);
			int ylocalFrame = (3);

			if (oImage != null)
			{
				// An image widens the box by its width plus 2 and pushes the text right of it; the
				// image itself is drawn at x+4, y+3.
				w += oImage.Width+2;
				h = Math.Max(h, oImage.Height);
				xlocalFrame += oImage.Width;
			}

			//Imposta le coordinate dalla posizione assoluta
			x += 2;
			// The box is h+17 tall and starts h+21 above the anchor, so its bottom, the tail tip,
			// lands 4 above it: with h = 20 and y = 100, the box spans 59 to 96.
			y -= (18 + h + 3);

			//Calcola i rettangoli delle due risorse 
			RectangleF rFont = new RectangleF(x + (xlocalFrame), y + (ylocalFrame), (int)oSizeText.Width + 1, (int)oSizeText.Height);
			RectangleF r = new RectangleF(x, y, w + 6, h + 17);

			GraphicsHelper.DrawBalloon(g, r, oBackColor);

			//Disegna testo e immagine
			g.DrawString(sText.Length > 2 ? sText : " " + sText, oFont, oFontColor, rFont);
			if (oImage != null)
			{
				g.DrawImage(oImage, x + 1 + 3, y + 1 + 2);
			}
		}

		public static void DrawBalloon(Graphics g, Single x, Single y, Brush oBackColor, String sText, Font oFont, Brush oFontColor)
		{
			GraphicsHelper.DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}

		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, String sText, Font oFont, Brush oFontColor, Image oImage)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, String sText, Font oFont, Brush oFontColor)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, String sText, Font oFont, Brush oFontColor, Image oImage)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, String sText, Font oFont, Brush oFontColor)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}
		#endregion

		#region [Draw and Fill RoundedRectangles]
		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath gp = GraphicsHelper.GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		{
			GraphicsPath gp = GraphicsHelper.GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		{
			GraphicsPath gp = GraphicsHelper.GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		public static void FillRoundRectangle(Graphics g, Brush brush, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath gp = GraphicsHelper.GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		{
			GraphicsPath gp = GraphicsHelper.GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		{
			GraphicsPath gp = GraphicsHelper.GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}


		/// <summary>
		/// Builds four corner arcs of diameter 2·radius, clockwise from top-left; the path joins
		/// them with straight edges. For (0,0,100,40) with radius 4, the arc boxes are 8×8 at
		/// (0,0), (92,0), (92,32) and (0,32); a radius of 20 or more gives a capsule.
		/// </summary>
		private static GraphicsPath GetRoundedRect(RectangleF r, float radius)
		{
			GraphicsPath gp = null;
			if (radius <= 0.0F)
			{
				gp = new System.Drawing.Drawing2D.GraphicsPath();
				gp.AddRectangle(r);
				gp.CloseFigure();
				return gp;
			}
			else if (radius >= (0.5 * Math.Min(r.Width, r.Height)))
			{
				return GetCapsule(r);
			}

			float d = radius * 2.0f;
			SizeF sizeF = new SizeF(d, d);
			RectangleF arc = new RectangleF(r.Location, sizeF);
			gp = new System.Drawing.Drawing2D.GraphicsPath();

			// top left arc  
			gp.AddArc(arc, 180, 90);

			// top right arc  
			arc.X = r.Right - d;
			gp.AddArc(arc, 270, 90);

			// bottom right arc  
			arc.Y = r.Bottom - d;
			gp.AddArc(arc, 0, 90);

			// bottom left arc 
			arc.X = r.Left;
			gp.AddArc(arc, 90, 90);

			gp.CloseFigure();
			return gp;
		}

		private static GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), radius);
		}


		/// <summary>
		/// A wide rectangle gets half-circles of diameter Height at left and right, a tall one gets
		/// them at top and bottom, and a square becomes a circle. If adding arcs throws, it falls
		/// back to an ellipse, and the figure is closed in every case.
		/// </summary>
		private static GraphicsPath GetCapsule(RectangleF r)
		{
			float num;
			RectangleF layoutRectangle;
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				if (r.Width > r.Height)
				{
					num = r.Height;
					SizeF layoutRectangleSize = new SizeF(num, num);
					layoutRectangle = new RectangleF(r.Location, layoutRectangleSize);
					gp.AddArc(layoutRectangle, 90f, 180f);
					layoutRectangle.X = r.Right - num;
					gp.AddArc(layoutRectangle, 270f, 180f);
				}
				else if (r.Width < r.Height)
				{
					num = r.Width;
					SizeF layoutRectangleSize = new SizeF(num, num);
					layoutRectangle = new RectangleF(r.Location, layoutRectangleSize);
					gp.AddArc(layoutRectangle, 180f, 180f);
					layoutRectangle.Y = r.Bottom - num;
					gp.AddArc(layoutRectangle, 0f, 180f);
				}
				else
				{
					gp.AddEllipse(r);
				}
			}
			catch (Exception exc)
			{
				String s = exc.Message;
				gp.AddEllipse(r);
			}
			finally
			{
				gp.CloseFigure();
			}
			return gp;
		}

		private static GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}
		#endregion
		#endregion
	}
}
