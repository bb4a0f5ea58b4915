using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System
{
	/// <summary>
    /// Summary description for GraphicsHelper.
	/// </summary>
	internal sealed class GraphicsHelper
	{
		public static void DrawBalloon(Graphics g, RectangleF r, Brush oBackColor)
		{
			// The tail runs from the bottom-left corner up to the box bottom, 22 units above,
			// spanning 24 units wide.
			PointF[] apBalloon = { new PointF(r.Left, r.Bottom),
								   new PointF(r.Left + 12, r.Bottom - 22),
								   new PointF(r.Left + 24, r.Bottom - 22),
								   new PointF(r.Left + 24, r.Bottom - 16),
								   new PointF(r.Left, r.Bottom)};

			SmoothingMode eSMSaved = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.HighQuality;
			// The box gives up 8 units of height so the tail shows below it.
			r.Height -= 8;
			// The light-grey copy drawn 2 units down and right acts as a drop shadow before the
			// white box goes on top.
			r.Offset(2, 2);
			GraphicsHelper.FillRoundRectangle(g, Brushes.LightGray, r, 4);
			r.Offset(-2, -2);
			GraphicsHelper.FillRoundRectangle(g, Brushes.White, r, 4);
			GraphicsHelper.DrawRoundRectangle(g, Pens.Black, r, 4);
			// The tail is filled and outlined after the box so it overlaps the box's bottom
			// border.
			g.FillClosedCurve(oBackColor, apBalloon);
			g.DrawLines(Pens.Black, apBalloon);
			// The inner fill is inset 1 unit so the black outline stays visible around it.
			r.Inflate(-1, -1);
			GraphicsHelper.FillRoundRectangle(g, oBackColor, r, 4);
			// The caller's smoothing mode is put back because the Graphics object is shared.
			g.SmoothingMode = eSMSaved;
		}

		public static void DrawBalloon(Graphics g, Rectangle r, Brush oBackColor)
		{
			GraphicsHelper
				.DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}

		public static void DrawBalloon(Graphics g, float x, float y,
									   Brush oBackColor, String sText, 
									   Font oFont, Brush oFontColor,
									   Image oImage)
		{
			// Text of two characters or fewer is measured as "abc", giving short labels a minimum
			// width; longer text gets a trailing space of padding.
			SizeF textsize 	= g.MeasureString(sText.Length > 2 ? sText + " " : "abc", oFont);												
			int nW 			= (int) textsize.Width + 1;  
			int nH 			= (int) textsize.Height;
			int nLM 		= 4;
			int nTM 		= 3;

			if (oImage != null)
			{	
				// An image widens the balloon by its width plus 2, and the text margin moves right
				// past it.
				nW += oImage.Width + 2;
				nH = Math.Max(nH, oImage.Height);
				nLM += oImage.Width;
			}

			x += 2;
			// The point is the tail tip; for nH = 20 the box top lands 41 units above it.
			y -= 18 + (nH + 3);

			RectangleF rText = new RectangleF(x + nLM, y + nTM, (int) textsize.Width + 1, (int) textsize.Height);
			// Width adds 6 for margins; height adds 17, of which 8 is taken back for the tail.
			RectangleF r 	 = new RectangleF(x, y, nW + 6, nH + 17);
																	
			GraphicsHelper.DrawBalloon(g, r, oBackColor);					
			// Short text is drawn with a leading space to sit centred in the "abc"-sized area.
			g.DrawString(sText.Length > 2 ? sText : " " + sText, oFont, oFontColor, rText);

			if (oImage != null)
				g.DrawImage(oImage, x + 4, y + 3);			
		}

		public static void DrawBalloon(Graphics g, float x, float y,
			                           Brush oBackColor, String sText, 
			                           Font oFont, Brush oFontColor)
		{
			GraphicsHelper.DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}

		public static void DrawBalloon(Graphics g, PointF pt, 
			                           Brush oBackColor, String sText, 
									   Font oFont, Brush oFontColor,
									   Image oImage)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		public static void DrawBalloon(Graphics g, PointF pt, 
			Brush oBackColor, String sText, 
			Font oFont, Brush oFontColor)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		public static void DrawBalloon(Graphics g, Point pt, 
			                           Brush oBackColor, String sText, 
									   Font oFont, Brush oFontColor,
									   Image oImage)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}

		public static void DrawBalloon(Graphics g, Point pt, 
									   Brush oBackColor, String sText, 
									   Font oFont, Brush oFontColor)
		{
			GraphicsHelper.DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}

		#region RoundRect
		/// <summary> 
		/// Draws a rounded rectangle specified by a pair of coordinates, a width, a height, 
		/// and the x and y diameters of the arcs that make the rounded edges. 
		/// </summary> 
		/// <param name="g">The Graphics device being drawn to.</param> 
		/// <param name="pen">Pen that determines the color, width and style of the rectangle.</param> 
		/// <param name="x">The x-coordinate of the upper-left corner of the rounded rectangle to draw.</param> 
		/// <param name="y">The y-coordinate of the upper-left corner of the rounded rectangle to draw.</param> 
		/// <param name="width">Width of the rounded rectangle to draw.</param> 
		/// <param name="height">Height of the rounded rectangle to draw.</param> 
		/// <param name="radius">Radius of the circle whose perimeter will be used to round the corners</param> 
		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath p = GetRoundedRect(r, radius);
			g.DrawPath(pen, p);
		}

		/// <summary> 
		/// Draws a rounded rectangle specified by a RectangleF structure, and the x and y diameters of the arcs 
		/// that make the rounded edges. 
		/// </summary> 
		/// <param name="g">The GraphicsDevice being drawn to.</param> 
		/// <param name="pen">Pen that determines the color, width and style of the rectangle.</param> 
		/// <param name="r">The RectangleF structure that represents the dimensions of the rounded rectangle.</param> 
		/// <param name="radius">Radius of the circle whose perimeter will be used to round the corners.</param> 
		public static void DrawRoundRectangle(Graphics g, Pen pen, RectangleF r, float radius)
		{
			GraphicsPath p = GetRoundedRect(r, radius);
			g.DrawPath(pen, p);
		}

		/// <summary> 
		/// Draws a rounded rectangle specified by a Rectangle structure, and the x and y diameters of the arcs that 
		/// make the rounded edges. 
		/// </summary> 
		/// <param name="g">The GraphicsDevice being drawn to.</param> 
		/// <param name="pen">Pen that determines the color, width and style of the rectangle.</param> 
		/// <param name="r">The Rectangle structure that represents the dimensions of the rounded rectangle.</param> 
		/// <param name="radius">Radius of the circle whose perimeter will be used to round the corners.</param> 
		public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int radius)
		{
			GraphicsPath p = GetRoundedRect(r, radius);
			g.DrawPath(pen, p);
		}

		/// <summary> 
		/// Fills the interior of a rounded rectangle specified by a pair of coordinates, a width, a height, and the x and y 
		/// diameters of the arcs that make the rounded edges. 
		/// </summary> 
		/// <param name="g">The Graphics device being drawn to.</param> 
		/// <param name="brush">Brush that determines the characteristics of the fill.</param> 
		/// <param name="x">The x-coordinate of the upper-left corner of the rounded rectangle to fill.</param> 
		/// <param name="y">The y-coordinate of the upper-left corner of the rounded rectangle to fill.</param> 
		/// <param name="width">Width of the rounded rectangle to fill.</param> 
		/// <param name="height">Height of the rounded rectangle to fill .</param> 
		/// <param name="radius">Radius of the circle whose perimeter will be used to round the corners.</param> 
		public static void FillRoundRectangle(Graphics g, Brush brush, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			GraphicsPath p = GetRoundedRect(r, radius);
			g.FillPath(brush, p);
		}

		/// <summary> 
		/// Fills the interior of a rounded rectangle specified by a RectangleF structure, and the x and y diameters 
		/// of the arcs that make the rounded edges. 
		/// </summary> 
		/// <param name="g">The GraphicsDevice being drawn to.</param> 
		/// <param name="brush">Brush that determines the characteristics of the fill.</param> 
		/// <param name="r">The RectangleF structure that represents the dimensions of the rounded rectangle.</param> 
		/// <param name="radius">Radius of the circle whose perimeter will be used to round the corners.</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, RectangleF r, float radius)
		{
			GraphicsPath p = GetRoundedRect(r, radius);
			g.FillPath(brush, p);
		}

		/// <summary> 
		/// Fills the interior of a rounded rectangle specified by a Rectangle structure, and the x and y diameters of 
		/// the arcs that make the rounded edges. 
		/// </summary> 
		/// <param name="g">The GraphicsDevice being drawn to.</param> 
		/// <param name="brush">Brush that determines the characteristics of the fill.</param> 
		/// <param name="r">The RectangleF structure that represents the dimensions of the rounded rectangle.</param> 
		/// <param name="radius">Radius of the circle whose perimeter will be used to round the corners.</param>
		public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int radius)
		{
			GraphicsPath p = GetRoundedRect(r, radius);
			g.FillPath(brush, p);
		}
		#endregion

		#region RoundedRect

		/// <summary>
		/// The diameter is twice the radius; for radius 4 each corner arc lives in an 8 by 8 box.
		/// </summary>
		private static GraphicsPath GetRoundedRect(RectangleF r, float radius)
		{
			GraphicsPath p = null;
			
			// if corner radius is less than or equal to zero, 
			// return the original rectangle 
			if (radius <= 0.0f)
			{
				p = new GraphicsPath();
				p.AddRectangle(r);
				p.CloseFigure();		// close the figure, preventing a line from the start to the end of the figure from being drawn
				return p;
			}

			// if the corner radius is greater than or equal to 
			// half the width, or height (whichever is shorter) 
			// then return a capsule instead of a lozenge 
			if (radius >= (0.5f * Math.Min(r.Width, r.Height)) )
				return GetCapsule(r);

			// create the arc for the rectangle sides and declare 
			// a graphics path object for the drawing 
			float diameter 	= radius * 2.0F;
			SizeF sizeF 	= new SizeF(diameter, diameter);
			RectangleF arc 	= new RectangleF(r.Location, sizeF);
			p 			 	= new GraphicsPath();

			// top left arc 
			p.AddArc(arc, 180, 90);

			// top right arc 
			arc.X = r.Right - diameter;
			// Arcs are added clockwise from the top-left, and the path joins each arc to the next
			// with a straight side.
			p.AddArc(arc, 270, 90);

			// bottom right arc 
			arc.Y = r.Bottom - diameter;
			p.AddArc(arc, 0, 90);

			// bottom left arc
			arc.X = r.Left;
			p.AddArc(arc, 90, 90);

			// close the path 
			p.CloseFigure();
			return p;
		} 

		private static GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), radius);
		}

		private static GraphicsPath GetCapsule(RectangleF r)
		{
			float diameter;
			RectangleF arc;

			GraphicsPath p = new GraphicsPath();

			try
			{
				// determine the orientation of the capsule 
				// and set the diameter 
				if (r.Width > r.Height)
				{
					// horizontal 
					diameter 		= r.Height;
					SizeF sizeF 	= new SizeF(diameter, diameter);
					arc 			= new RectangleF(r.Location, sizeF);
					// Horizontal capsule: two half circles the height of the rectangle, on the
					// left and right ends.
					p.AddArc(arc, 90, 180);

					arc.X = r.Right - diameter;
					p.AddArc(arc, 270, 180);
				}
				else if (r.Width < r.Height)
				{
					// vertical 
					diameter 		= r.Width;
					SizeF sizeF 	= new SizeF(diameter, diameter);
					arc 			= new RectangleF(r.Location, sizeF);
					// Vertical capsule: two half circles the width of the rectangle, top and
					// bottom.
					p.AddArc(arc, 180, 180);

					arc.Y = r.Bottom - diameter;
					p.AddArc(arc, 0, 180);
				}
				else
				{
					// circle	
					p.AddEllipse(r);
				}
			}
			catch (Exception ex) // if shape fails to close, 
			{                    // add a ellipse to the path 
				String sEx	= ex.Message;
				// If building the arcs throws, an ellipse over the rectangle is used instead.
				p.AddEllipse(r);
			}
			finally
			{
				// The figure is closed even after the fallback, so the path is always one closed
				// shape.
				p.CloseFigure();
			}

			return p;
		}

		private static GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}
		#endregion
	}
}
