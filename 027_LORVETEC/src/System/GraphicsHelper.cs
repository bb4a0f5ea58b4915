using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace System
{
	/// <summary>
	/// Primarily used as a static class for drawing graphic primitives.
	/// </summary>
	internal sealed class GraphicsHelper
	{
		#region METODOS PUBLICOS
		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="r">The rectangle where to draw the balloon.</param>
		/// <param name="oBackColor">The background color to paint</param>
		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		{
			// Tail of the balloon: it starts at the bottom-left corner and rises 22 units to meet
			// the body, which ends 8 units above the bottom.
			PointF[] aPointsPolygon = new PointF[]{                                    
                                                      new PointF(r.Left, r.Bottom), 
                                                      new PointF(r.Left + 12, r.Bottom - 22),
                                                      new PointF(r.Left + 24, r.Bottom - 22),
                                                      new PointF(r.Left + 24, r.Bottom - 16),
                                                      new PointF(r.Left, r.Bottom)
                                                  };
			SmoothingMode oOldSmothingMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.HighQuality;

			// The body is shortened by 8 so the tail fits under it; a gray copy offset by 2,2
			// forms the drop shadow.
			r.Height -= 8;
			r.Offset(2, 2);
    		FillRoundRectangle(g, Brushes.LightGray, r, 4);		    
			r.Offset(-2, -2);
			FillRoundRectangle(g, Brushes.White, r, 4);
			DrawRoundRectangle(g, Pens.Black, r, 4);

			// The tail is filled after the body outline so it covers the border where the two
			// join.
			g.FillClosedCurve(oBackColor, aPointsPolygon);
			g.DrawLines(Pens.Black, aPointsPolygon);

			// Refills the inside 1 unit in from the border so the background colour also covers
			// the tail joint, leaving the black border visible.
			r.Inflate(-1, -1);
			FillRoundRectangle(g, oBackColor, r, 4);
			g.SmoothingMode = oOldSmothingMode;
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="r">The rectangle where to draw the balloon.</param>
		/// <param name="oBackColor">The background color to paint</param>
		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		{
			DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="x">The location of the base of the ballon.</param>
		/// <param name="y">The location of the base of the ballon.</param>
		/// <param name="oBackColor">The background color to paint.</param>
		/// <param name="sText">The string that will be shown in the balloon.</param>
		/// <param name="oFont">The font that will be used to draw the string.</param>
		/// <param name="oFontColor">The color of the label.</param>
		/// <param name="oImage">The image that will be shown at left before text.</param>
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor, System.Drawing.Image oImage)
		{ 
			// Texts of two characters or fewer are measured as "abc" so short labels still get a
			// minimum width; longer texts get one extra space.
			SizeF size = g.MeasureString(sText.Length > 2 ? sText + " " : "abc", oFont);
			int nWidthBalloon = (int)size.Width + 1;
			int nHeightBalloon = (int)size.Height;
			int nInit = 4;
			int nDelta = 3;

			if(oImage != null)
			{
				nWidthBalloon += oImage.Width + 2;
				nHeightBalloon = Math.Max(nHeightBalloon, oImage.Height);
				nInit += oImage.Width;
			}

			x += 2;
			// Moves the balloon above the anchor point: 18 for the tail plus the content height
			// plus a 3-unit gap, so the tail tip ends near (x, y).
			y -= 18 + nHeightBalloon + 3;
			RectangleF rText = new RectangleF(x + nInit, y + nDelta, (int)size.Width + 1, (int)size.Height);
			// Adds 6 units of horizontal padding and 17 of height, 8 of which the body loses to
			// the tail.
			RectangleF rBalloon = new RectangleF(x, y, nWidthBalloon + 6, nHeightBalloon + 17);
    		DrawBalloon(g, rBalloon, oBackColor);
		    // Short texts get a leading space to roughly centre them inside the "abc"-wide box.
		    g.DrawString(sText.Length > 2 ? sText : " " + sText, oFont, oFontColor, rText);
			if(oImage != null)
				g.DrawImage(oImage, x + 4, y + 3) ;
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="x">The location of the base of the ballon.</param>
		/// <param name="y">The location of the base of the ballon.</param>
		/// <param name="oBackColor">The background color to paint.</param>
		/// <param name="sText">The string that will be shown in the balloon.</param>
		/// <param name="oFont">The font that will be used to draw the string.</param>
		/// <param name="oFontColor">The color of the label.</param>
		public static void DrawBalloon(Graphics g, float x, float y, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor)
		{ 
			DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="pt">The position of the balloon.</param>
		/// <param name="oBackColor">The background color to paint.</param>
		/// <param name="sText">The string that will be shown in the balloon.</param>
		/// <param name="oFont">The font that will be used to draw the string.</param>
		/// <param name="oFontColor">The color of the label.</param>
		/// <param name="oImage">The image that will be shown at left before text.</param>
		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor, System.Drawing.Image oImage)
		{ 
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="pt">The position of the balloon.</param>
		/// <param name="oBackColor">The background color to paint.</param>
		/// <param name="sText">The string that will be shown in the balloon.</param>
		/// <param name="oFont">The font that will be used to draw the string.</param>
		/// <param name="oFontColor">The color of the label.</param>
		public static void DrawBalloon(Graphics g, PointF pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor)
		{ 
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="pt">The position of the balloon.</param>
		/// <param name="oBackColor">The background color to paint.</param>
		/// <param name="sText">The string that will be shown in the balloon.</param>
		/// <param name="oFont">The font that will be used to draw the string.</param>
		/// <param name="oFontColor">The color of the label.</param>
		/// <param name="oImage">The image that will be shown at left before text.</param>
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor, System.Drawing.Image oImage)
		{ 
			DrawBalloon(g, (float) pt.X, (float) pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		/// <summary>
		/// Draws a Balloon in the specific rectangle and using the specific type brush.
		/// </summary>
		/// <param name="g">The graphics to use for drawing.</param>
		/// <param name="pt">The position of the balloon.</param>
		/// <param name="oBackColor">The background color to paint.</param>
		/// <param name="sText">The string that will be shown in the balloon.</param>
		/// <param name="oFont">The font that will be used to draw the string.</param>
		/// <param name="oFontColor">The color of the label.</param>
		public static void DrawBalloon(Graphics g, Point pt, Brush oBackColor, 
			string sText, Font oFont, Brush oFontColor)
		{ 
			DrawBalloon(g, (float) pt.X, (float) pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		/// <summary>
		/// Draws a round-rectangle.
		/// </summary>
		/// <param name="g">The graphics where to draw.</param>
		/// <param name="pen">The pen to use.</param>
		/// <param name="x">The x location</param>
		/// <param name="y">The y location</param>
		/// <param name="width">Width of the wanted rectangle.</param>
		/// <param name="height">Height of the wanted rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		/// <summary>
		/// Draws a round-rectangle
		/// </summary>
		/// <param name="g">The graphics where to draw.</param>
		/// <param name="pen">The pen to use.</param>
		/// <param name="r">The rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		/// <summary>
		/// Draws a round-rectangle.
		/// </summary>
		/// <param name="g">The graphics where to draw.</param>
		/// <param name="pen">The pen to use.</param>
		/// <param name="r">The rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.DrawPath(pen, gp);
		}

		/// <summary>
		/// Draws a round-rectangle
		/// </summary>
		/// <param name="g">The graphics where to draw.</param>
		/// <param name="pen">The brush to use.</param>
		/// <param name="x">The x location</param>
		/// <param name="y">The y location</param>
		/// <param name="width">Width of the wanted rectangle.</param>
		/// <param name="height">Height of the wanted rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		/// <summary>
		/// Draws a round-rectangle
		/// </summary>
		/// <param name="g">The graphics where to draw.</param>
		/// <param name="pen">The brush to use.</param>
		/// <param name="r">The rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}

		/// <summary>
		/// Draws a round-rectangle
		/// </summary>
		/// <param name="g">The graphics where to draw.</param>
		/// <param name="pen">The brush to use.</param>
		/// <param name="r">The rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		{
			GraphicsPath gp = GetRoundedRect(r, radius);
			g.FillPath(brush, gp);
		}
		#endregion METODOS PUBLICOS

		#region METODOS PRIVADOS
		/// <summary>
		/// Gets a path for drawing a rounded rectangle.
		/// </summary>
		/// <param name="r">The rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		/// <returns>Graphics path for given rounded rectangle.</returns>
		private static GraphicsPath GetRoundedRect(RectangleF r, float radius)
		{
			// A radius of zero or less gives sharp corners.
			GraphicsPath gp = null;

			// Check if there is nothing to round:
			if(radius <= 0.0F)
			{//If so, do a standard rectangle!
				gp = new GraphicsPath();
				gp.AddRectangle(r);
				gp.CloseFigure();

				return gp;
			}

			// If this (or bigger) radius is specified, it would pass outside the rectangle (needs to be trimmed off)...
			if(radius >= (0.5 * Math.Min(r.Width, r.Height)))
				return GetCapsule(r);

			// Make the rectangle to define the radius arc (width _and_ height are radius x2:
			float diameter = radius * 2.0F;
			// Each corner arc uses a square whose side equals the diameter, moved to each corner
			// in clockwise order starting at the top left.
			SizeF sizeArc = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(r.Location, sizeArc);
			gp = new GraphicsPath();

			// Top left radius:
			gp.AddArc(arc, 180, 90);

			// Top right radius:
			arc.X = r.Right - diameter;
			gp.AddArc(arc, 270, 90);

			// Bottom right radius:
			arc.Y = r.Bottom - diameter;
			gp.AddArc(arc, 0, 90);

			// Bottom left radius:
			arc.X = r.Left;
			gp.AddArc(arc, 90, 90);
			gp.CloseFigure();

			return gp;
		}

		/// <summary>
		/// Gets a path for drawing a rounded rectangle.
		/// </summary>
		/// <param name="r">The rectangle.</param>
		/// <param name="radius">The radius of the rounded corners.</param>
		/// <returns>Graphics path for given rounded rectangle.</returns>
		private static GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), radius);
		}

		/// <summary>
		/// Gets a path for drawing a capsule-shape (or 'pill'). Uses the smallest dimension as the capsule 'diameter':
		/// </summary>
		/// <param name="r">The rectangle.</param>
		private static GraphicsPath GetCapsule(RectangleF r)
		{
			float diameter;
			RectangleF arc;
			GraphicsPath gp = new GraphicsPath();

			try
			{
				// The shorter side becomes the diameter, e.g. 100x20 gives two half circles of
				// diameter 20 at the left and right ends.
				if(r.Width > r.Height)
				{
					// Horizontal capsule
					diameter = r.Height;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(r.Location, sizeF);
					gp.AddArc(arc, 90, 180);
					arc.X = r.Right - diameter;
					gp.AddArc(arc, 270, 180);
				}
				else if(r.Width < r.Height)
				{
					// Vertical capsule
					diameter = r.Width;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(r.Location, sizeF);
					gp.AddArc(arc, 180, 180);
					arc.Y = r.Bottom - diameter;
					gp.AddArc(arc, 0, 180);
				}
				else
				{
					// Circle
					gp.AddEllipse(r);
				}
			}
			catch(Exception e)
			{
				string s = e.Message;
				// Shouldn't fall to here but it's better to be safe:
				gp.AddEllipse(r);
			}
			finally
			{
				// The figure is always closed, including after the ellipse fallback.
				gp.CloseFigure();
			}
			return gp;
		}

		/// <summary>
		/// Gets a path for drawing a capsule-shape (or 'pill'). Uses the smallest dimension as the capsule 'diameter':
		/// </summary>
		/// <param name="r">The rectangle.</param>
		private static GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}
		#endregion
	}
}
