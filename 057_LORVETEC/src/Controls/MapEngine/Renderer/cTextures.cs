using System;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer
{
	/// <summary>
	/// An image laid over an extent as a grid of texture tiles (xImageCount x yImageCount), each at
	/// most ITexture.OPT_TEXTURE_SIZE pixels a side. Tile (i, j) is column i from the left, row j
	/// from the bottom; pTextures holds them row after row.
	/// </summary>
	public class cTextures : IDisposable
	{
		public ITexture[] pTextures;
		public int xImageCount;
		public int yImageCount;
		public int ImageWidth;
		public int ImageHeight;

		private cExtent m_oExtent;
		private int m_iGridCols = 0, m_iGridRows = 0;

		public cTextures(IRenderer oRenderer, Bitmap oBitmap, cExtent oExtent, ITexture.cTransparency oTransparency, bool bWireframe)
		{
			m_oExtent = oExtent.Clone();
			ImageWidth = oBitmap.Width;
			ImageHeight = oBitmap.Height;
			int iTile = ITexture.OPT_TEXTURE_SIZE;
			xImageCount = Math.Max(1, (ImageWidth + iTile - 1) / iTile);
			yImageCount = Math.Max(1, (ImageHeight + iTile - 1) / iTile);
			pTextures = new ITexture[xImageCount * yImageCount];

			for (int j = 0; j < yImageCount; j++)
			{
				// Row 0 is the bottom of the image: bitmap rows run from the top.
				int iPixTop = Math.Max(0, ImageHeight - (j + 1) * iTile);
				int iPixHgt = ImageHeight - j * iTile - iPixTop;
				for (int i = 0; i < xImageCount; i++)
				{
					int iPixLeft = i * iTile;
					int iPixWdt = Math.Min(iTile, ImageWidth - iPixLeft);
					Bitmap oTile = oBitmap.Clone(new Rectangle(iPixLeft, iPixTop, iPixWdt, iPixHgt), oBitmap.PixelFormat);
					ITexture oTexture = oRenderer.CreateTexture(oTile, TileExtent(i, j), oTransparency, 1.0f, 1.0f);
					oTexture.Wireframe = bWireframe;
					pTextures[j * xImageCount + i] = oTexture;
				}
			}
		}

		private cExtent TileExtent(int i, int j)
		{
			int iTile = ITexture.OPT_TEXTURE_SIZE;
			double dx = m_oExtent.GetWidth() / ImageWidth, dy = m_oExtent.GetHeight() / ImageHeight;
			return new cExtent(m_oExtent.xLow + i * iTile * dx, m_oExtent.yLow + j * iTile * dy,
				m_oExtent.xLow + Math.Min(ImageWidth, (i + 1) * iTile) * dx, m_oExtent.yLow + Math.Min(ImageHeight, (j + 1) * iTile) * dy);
		}

		public ITexture GetTextureByIJ(int i, int j)
		{
			if (i < 0 || j < 0 || i >= xImageCount || j >= yImageCount)
				return null;
			return pTextures[j * xImageCount + i];
		}

		/// <summary>
		/// The tile under block (xBlock, yBlock) of a grid of xBlocks x yBlocks laid over the same
		/// extent; bValidOnly leaves out tiles with no image data.
		/// </summary>
		public ITexture GetTextureByXYblock(int xBlock, int yBlock, int xBlocks, int yBlocks, bool bValidOnly)
		{
			int i = (int)((xBlock + 0.5) * xImageCount / xBlocks);
			int j = (int)((yBlock + 0.5) * yImageCount / yBlocks);
			ITexture oTexture = GetTextureByIJ(i, j);
			if (bValidOnly && oTexture != null && (oTexture.ImageSizeX == 0 || oTexture.ImageSizeY == 0))
				return null;
			return oTexture;
		}

		/// <summary>Sets, per tile, the range of grid samples (iCols x iRows over the extent) it covers.</summary>
		public void AssignXYranges(int iCols, int iRows)
		{
			m_iGridCols = iCols;
			m_iGridRows = iRows;
			int iTile = ITexture.OPT_TEXTURE_SIZE;
			for (int j = 0; j < yImageCount; j++)
				for (int i = 0; i < xImageCount; i++)
				{
					ITexture oTexture = GetTextureByIJ(i, j);
					oTexture.ValidRangeX1 = (int)Math.Floor((double)i * iTile * (iCols - 1) / ImageWidth);
					oTexture.ValidRangeX2 = (int)Math.Ceiling((double)Math.Min(ImageWidth, (i + 1) * iTile) * (iCols - 1) / ImageWidth);
					oTexture.ValidRangeY1 = (int)Math.Floor((double)j * iTile * (iRows - 1) / ImageHeight);
					oTexture.ValidRangeY2 = (int)Math.Ceiling((double)Math.Min(ImageHeight, (j + 1) * iTile) * (iRows - 1) / ImageHeight);
				}
		}

		/// <summary>Texture coordinates (0..1 across the whole image) of grid sample (ix, iy).</summary>
		public bool GetTexPosition(int ix, int iy, out float tx, out float ty)
		{
			if (m_iGridCols < 2 || m_iGridRows < 2)
			{
				tx = ty = 0;
				return false;
			}
			tx = (float)ix / (m_iGridCols - 1);
			ty = (float)iy / (m_iGridRows - 1);
			return true;
		}

		/// <summary>Lays the tiles over a new extent.</summary>
		public void Reproject(cExtent oExtent)
		{
			m_oExtent = oExtent.Clone();
			for (int j = 0; j < yImageCount; j++)
				for (int i = 0; i < xImageCount; i++)
					GetTextureByIJ(i, j).Extent = TileExtent(i, j);
		}

		public void PushDrawingState()
		{
			for (int k = 0; k < pTextures.Length; k++)
				pTextures[k].PushDrawingState(k == 0);
		}

		public void PopsDrawingState()
		{
			for (int k = pTextures.Length - 1; k >= 0; k--)
				pTextures[k].PopsDrawingState(k == 0);
		}

		public void Dispose()
		{
			if (pTextures == null)
				return;
			foreach (ITexture oTexture in pTextures)
				if (oTexture != null)
					oTexture.Dispose();
			pTextures = null;
		}
	}
}
