/*
 * Draws a point symbol's legend sample centred in the box: a filled square, circle or triangle, or
 * a cross. The default Width of 5 makes a new symbol's marker visible.
 */
using System;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Point symbol: a marker (eSymbolPointStyles) of Width pixels in Color.
	/// </summary>
	[Serializable]
	public class cMapSymbolPNT : cMapSymbol
	{
		public cMapSymbolPNT() : base(eSymbolTypes.PointSymbol)
		{
			Width = 5;
		}

		public cMapSymbolPNT(cMapSymbolPNT oSymbol) : base(oSymbol)
		{
		}

		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
		{
			if(!m_bEnabled) return eRenderSymbolResults.Disabled;

			// The marker is centred in the box, never larger than the box.
			int iSize = Math.Max(2, Math.Min((int)Width, Math.Min(cx, cy)));
			// Width 5 in a 16 by 12 box gives size 5 and origin (x + 5, y + 3); a Width of 0 gives
			// the minimum size of 2.
			int xo = x + (cx - iSize) / 2, yo = y + (cy - iSize) / 2;
			System.Drawing.Color oColor = ClassHelper.RgbToArgb(this.Color);
			switch((eSymbolPointStyles)this.Style)
			{
				case eSymbolPointStyles.NoneMarker:
					break;
				case eSymbolPointStyles.CircleMarker:
					g.FillEllipse(new SolidBrush(oColor), xo, yo, iSize, iSize);
					break;
				case eSymbolPointStyles.TriangleMarker:
					g.FillPolygon(new SolidBrush(oColor), new Point[]{
						new Point(xo + iSize / 2, yo), new Point(xo + iSize, yo + iSize), new Point(xo, yo + iSize)});
					break;
				case eSymbolPointStyles.CrossMarker:
					// The cross always uses a 2-pixel pen, whatever the Width.
					Pen oPen = new Pen(oColor, 2.0f);
					g.DrawLine(oPen, xo, yo, xo + iSize, yo + iSize);
					g.DrawLine(oPen, xo, yo + iSize, xo + iSize, yo);
					break;
				case eSymbolPointStyles.SquareMarker:
				// Any unrecognised style falls back to the square.
				default:
					g.FillRectangle(new SolidBrush(oColor), xo, yo, iSize, iSize);
					break;
			}
			return eRenderSymbolResults.Ok;
		}
	}
}
