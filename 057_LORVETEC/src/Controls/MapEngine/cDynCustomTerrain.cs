/*
 * Renders a height grid as vertical triangle strips, optionally split into texture tiles. Each
 * tile's columns are walked at the LOD stride, and columns outside the view frustum are skipped.
 * Each column gets a strip plus a closing quad up to the tile's top edge. A final column then
 * reaches the tile's right edge. Holding Escape aborts the render.
 */
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Win32;

namespace LORVETEC.Controls.MapEngine
{
	//
	// Summary description for cDynCustomTerrain.
	//
	internal class cDynCustomTerrain : cDynTerrainGeom
	{
		private int		m_iLODStepXY;		

		public cDynCustomTerrain(cExtent oVwExtent,cHeightFile oHgtFile,Renderer.cTextures oTextures,int iLODStepXY) : base(oVwExtent,oHgtFile,oTextures)
		{
			m_iLODStepXY	= iLODStepXY;		
		}

		public override void DoRender()
		{
			int		xblk,yblk;
			int		xlo,xhi;
			int		ylo=0,yhi=0;
			int		iverts;
			int		yrow;

			int		xcols = m_oHgtFile.zCols;
			int		yrows = m_oHgtFile.zRows;
			// The sample stride: a level of 0 uses every sample, and 1 uses every second.
			int		lodstep = m_iLODStepXY+1;

			int		lxlo = 0;
			int		lxhi = xcols-1;
			int		lylo = 0;
			int		lyhi = yrows-1;

			cExtent	oTmpExtent			= new cExtent();
			

			int		xc;
			int yc;

			// Without textures, one block covers the full grid bounds set above.
			if(m_bHasTextures)
			{
				xc=m_oTextures.xImageCount;
				yc=m_oTextures.yImageCount;
			}
			else
			{
				xc=1;
				yc=1;
			}


			for(xblk=0;xblk<xc;xblk++)
				for(yblk=0;yblk<yc;yblk++)
				{
					if(m_bHasTextures)
					{
						// With integer division, xcols=129, xc=4 and lodstep=1 give block 1 the
						// range lxlo=32, lxhi=64.
						lxlo = xblk * (xcols-1) / xc;
						lylo = yblk * (yrows-1) / yc;
						lxhi = lxlo + (xcols-lodstep) / xc;
						lyhi = lylo + (yrows-lodstep) / yc;
						// Tiles without a texture are skipped entirely.
						if(m_oTextures.GetTextureByXYblock(xblk,yblk,xc,yc,true) == null)
							continue;
					}
					
					oTmpExtent.yLow		= m_oVwExtent.yLow + m_fYstep * lylo;
					oTmpExtent.yHigh	= m_oVwExtent.yLow + m_fYstep * lyhi;

					// The loop stops one stride short: in the example, xlo runs 32 to 62, and the
					// column from 63 to 64 is drawn after the loop.
					for (xlo = lxlo; xlo < lxhi-lodstep; xlo = xlo + lodstep)
					{
						xhi=xlo+lodstep;

						// 27 is the Escape virtual key, polled only when xlo is a multiple of 4.
						if(xlo % 4 == 0 && LORVETEC.Graphics.Win32.Win32.GetAsyncKeyState(27) != 0)return;
						
						oTmpExtent.xLow		= m_oVwExtent.xLow + m_fXstep * xlo;
						oTmpExtent.xHigh	= m_oVwExtent.xLow + m_fXstep * xhi;

						if(!m_oFrustum.Overlaps2D(oTmpExtent,m_oEyePos.z))continue;
						
						// Compute the number of vertices to render
						iverts=2 * (lyhi-lylo+lodstep) / lodstep;
						
						m_oVtxRenderer.Begin(Renderer.IVertexRenderer.ePrimitiveTypes.TriangleStrip, iverts);
						
						// Render the quad strip one row at a time
						yrow = lylo;
						while (yrow < lyhi)
						{
							SendTexVertex(xhi,yrow);
							SendTexVertex(xlo,yrow);
							yrow+=lodstep;
						}
						m_oVtxRenderer.End();

						xhi=xlo+lodstep;
						// ylo is the last row the strip emitted, and yhi is the tile's full top
						// edge, so this quad fills the gap the stride leaves.
						ylo=yrow-lodstep;
						yhi=lylo+(yrows-1) / yc;

						m_oVtxRenderer.Begin(Renderer.IVertexRenderer.ePrimitiveTypes.TriangleStrip, 4);
						SendTexVertex(xhi,ylo);
						SendTexVertex(xlo,ylo);
						SendTexVertex(xhi,yhi);
						SendTexVertex(xlo,yhi);
						m_oVtxRenderer.End();
					}

					// This uses the xlo the loop stopped on and stretches to the tile's right
					// edge.
					xhi=lxlo+(xcols-1) / xc;
					
					// Compute the number of vertices to render
					iverts=2 * (lyhi-lylo+lodstep) / lodstep;
										
					m_oVtxRenderer.Begin(Renderer.IVertexRenderer.ePrimitiveTypes.TriangleStrip, iverts);
										
					// Render the quad strip one row at a time
					yrow = lylo;
					while (yrow < lyhi)
					{
						SendTexVertex(xhi,yrow);
						SendTexVertex(xlo,yrow);
						yrow+=lodstep;
					}
					m_oVtxRenderer.End();

					ylo=yrow-lodstep;
					yhi=lylo+(yrows-1) / yc;

					m_oVtxRenderer.Begin(Renderer.IVertexRenderer.ePrimitiveTypes.TriangleStrip, 4);
					SendTexVertex(xhi,ylo);
					SendTexVertex(xlo,ylo);
					SendTexVertex(xhi,yhi);
					SendTexVertex(xlo,yhi);
					m_oVtxRenderer.End();

				}
		}
	}
}
