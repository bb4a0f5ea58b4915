/*
 * Draws a line symbol's legend sample as a horizontal stroke through the middle of the box, using
 * the colour, width and dash style given by CreatePen, which caps the width at 5. For a box (0, 0,
 * 20, 10) the stroke runs from (0, 5) to (20, 5).
 */
using System;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Line symbol: a line (eSymbolLineStyles) of Width pixels in Color.
	/// </summary>
	[Serializable]
	public class cMapSymbolLNS : cMapSymbol
	{
		public cMapSymbolLNS() : base(eSymbolTypes.LineSymbol)
		{
		}

		public cMapSymbolLNS(cMapSymbolLNS oSymbol) : base(oSymbol)
		{
		}

		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
		{
			if(!m_bEnabled) return eRenderSymbolResults.Disabled;

			eSymbolLineStyles eStyle = (eSymbolLineStyles)this.Style;
			if(eStyle != eSymbolLineStyles.NoneLine)
				g.DrawLine(CreatePen(this.Color, this.Width, eStyle), x, y + cy / 2, x + cx, y + cy / 2);
			return eRenderSymbolResults.Ok;
		}
	}
}
