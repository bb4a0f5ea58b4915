/*
 * Builds and draws terrain tiles as height grids. RenderGeometryTile turns a tile's zCoords into a
 * core vertex buffer with one zig-zag index array per level of detail, plus four skirt strips
 * hanging below the tile borders. It then draws them itself or hands the core buffer to a
 * delegate. Index, x/y and texture layouts are rebuilt only when the grid size changes; a
 * same-size tile only pushes new heights. CompileTexture decodes a tile image into a renderer
 * texture, and the flat and bounding variants draw a tile without geometry.
 */
namespace LORVETEC.Controls.MapEngine.Renderer
{
	using System;
	using System.Collections;

	using LORVETEC.Graphics.GeomEngine;
	using LORVETEC.Services.TerrainServer;
	using LORVETEC.Controls.MapEngine;

	internal class cTerrainRenderer : IObjectRenderer
	{
		// Access
		public virtual bool RenderGeometryTile(IRenderer oRenderer, c3dTerrain oOwnerObject, c3dCamera oCamera, _QuadTerrainTile oQuadTile, int iVertexLevelLOD, float fVertexLevelMaxErrorLOD, _QuadTerrainTile oFinnestQuadTileWithTexture, ITexture oTexture, RendererGeometryTileHandler fnRendererGeometryTile)
		{
			c3dTile oTile = oQuadTile.Tile;

			float[]			zCoords		= oTile.zCoords;
			int				zCols		= oTile.zCols;
			int				zRows		= oTile.zRows;
			int				zPoints		= zCols * zRows;
			// Index count at full detail is two indexes per row for each of the zCols-1 column
			// pairs, so a 5 × 5 tile gives 4 × 10 = 40 indexes over 25 points.
			int				nPrims		= (zCols - 1) * (zRows * 2);

			int				iColumnBytes			= zCols * 4;

			// Indexes fit in 16 bits only when every vertex number is below 65535; otherwise the
			// core levels use 32-bit ints.
			bool			bCanWorkIndexesAsSHORTs = (zPoints < 65535);
			// Rebuilds when nothing is built yet or when the level-0 index array length differs,
			// which follows from a change in grid size. m_oCoreBuffer and all four m_pSkrtBuffer
			// entries must already exist.
			if (m_oCoreBuffer.IdxBuffer == null || ((Array) m_oCoreBuffer.IdxBuffer[0]).GetLength(0) != nPrims)
			{
				// Levels of detail		
				{
					cVertexBuffer		ptrBuffer	= m_oCoreBuffer;
					int					iNext		= 0;
					int					iNextTex		= 0;

					int[]				pIndexes	= bCanWorkIndexesAsSHORTs ? null : new int[nPrims];
					UInt16[]			pIndexesS	= bCanWorkIndexesAsSHORTs ? new UInt16[nPrims]: null;

					ptrBuffer.VtxCoords				= new float[3 * zPoints];
					ptrBuffer.TexCoords				= new float[2 * zPoints];
					ptrBuffer.IdxBuffer				= new ArrayList();

					if (bCanWorkIndexesAsSHORTs)
					{
						// Column pair i joins vertex numbers p1 = i × zRows and p2 = (i+1) ×
						// zRows. With zRows 5, i = 0 emits 5, 0, 6, 1, 7, 2, 8, 3, 9, 4,
						// zig-zagging between the two columns.
						for (int i = 0, p1 = 0, p2 = zRows; i < (zCols - 1); i++, p1 += zRows, p2 += zRows)
						{
							for (int j = 0; j < zRows; j++)
							{
								pIndexesS[iNext++] = (ushort) (p2 + j);
								pIndexesS[iNext++] = (ushort) (p1 + j);
							}
						}
						ptrBuffer.IdxBuffer.Add(pIndexesS);
					}
					else
					{
						// Same zig-zag order, stored as 32-bit indexes.
						for (int i = 0, p1 = 0, p2 = zRows; i < (zCols - 1); i++, p1 += zRows, p2 += zRows)
						{
							// Se puden asumir que ZSD guardará los polígonos de una forma similar a como les guardará GDI+ (+Simetría)
							// Podría haber problemas con esta asunción con implementaciones de IA3D
							for (int j = 0; j < zRows; j++)
							{
								pIndexes[iNext++] = p2 + j;
								pIndexes[iNext++] = p1 + j;
							}
						}
						ptrBuffer.IdxBuffer.Add(pIndexes);
					}

					int zLOD1, zLOD2, zLOD3;
					int iStride = 2;

					// Each coarser level halves the vertices per side, rounding up: 17 → 9 → 5 →
					// 3. The loop stops once a side is 3 or less, so a 17 × 17 tile gets the full
					// level plus levels of 9 and 5 vertices (strides 2 and 4). A side of 5 or
					// fewer gets only the full level.
					zLOD1 = 1 + ((zCols - 1) >> 1);
					zLOD2 = 1 + ((zRows - 1) >> 1);
					while (zLOD1 > 3 && zLOD2 > 3)
					{
						int		nLevelPrims	= (zLOD1 - 1) * (zLOD2 * 2);
						int[]	_pIndexes	= bCanWorkIndexesAsSHORTs ? null : new int[nLevelPrims];
						UInt16[]	_pIndexesS	= bCanWorkIndexesAsSHORTs ? new UInt16[nLevelPrims]: null;
								
						iNext = 0;
						zLOD3 = zLOD2;
						// iStride is the vertex stride of this level (2, 4, 8...), so iStep jumps iStride
						// columns and j * iStride skips iStride rows.
						int iStep = iStride * zRows;
						for (int i = 0, p1 = 0, p2 = iStep; i < (zLOD3 - 1); i++, p1 += iStep, p2 += iStep)
						{
							for (int j = 0; j < zLOD1; j++)
							{
								if (bCanWorkIndexesAsSHORTs)
								{
									_pIndexesS[iNext++] = (ushort) (p2 + j * iStride);
									_pIndexesS[iNext++] = (ushort) (p1 + j * iStride);
								}
								else
								{
									_pIndexes[iNext++] = p2 + j * iStride;
									_pIndexes[iNext++] = p1 + j * iStride;
								}
							}
						}

						if (bCanWorkIndexesAsSHORTs)
							ptrBuffer.IdxBuffer.Add(_pIndexesS);
						else
							ptrBuffer.IdxBuffer.Add(_pIndexes);

						zLOD1 = 1 + ((zLOD1 - 1) >> 1);
						zLOD2 = 1 + ((zLOD2 - 1) >> 1);
						iStride = iStride * 2;
					};
					
					// Calcula Vertextex y CTs

						int				rm1		= zRows - 1;
						// Vertices use grid units: x is the column, y is the row and z is the
						// height. Texture v is flipped, so with zRows 5, j = 0 gives (4 - 0) / 4 =
						// 1 and j = 4 gives 0.
						float			fUnit1	= 1.0f / ((float) (zCols - 1));
						float			fUnit2	= 1.0f / ((float) (zRows - 1));

						iNext = iNextTex = 0;
						// Heights are read per column from offset indexZ, which advances by zCols
						// after each column.
						int indexZ = 0;
						for (int i = 0; i < zCols; i++)
						{
							for (int j = 0; j < zRows; j++)
							{
								ptrBuffer.VtxCoords[iNext++]			= i;
								ptrBuffer.VtxCoords[iNext++]			= j;
								ptrBuffer.VtxCoords[iNext++]			= zCoords[indexZ + j];

								ptrBuffer.TexCoords[iNextTex++]			= fUnit1 * i;
								ptrBuffer.TexCoords[iNextTex++]			= fUnit2 * (rm1 - j);
							}
							indexZ += zCols;
						}
				}

				// Levels of detail of Skert ...
				{
					// Each skirt holds 2 × zCols vertices, forming two rows along one tile edge
					// whose heights are filled from zvlCoords on every render.
					int zCols_2   = zCols   << 1;

					m_pSkrtBuffer[0].VtxCoords		= new float[3 * zCols_2];
					m_pSkrtBuffer[0].TexCoords		= new float[2 * zCols_2];

					// Clone gives the other three skirts their own arrays of the same size.
					m_pSkrtBuffer[1].VtxCoords		= (float[]) m_pSkrtBuffer[0].VtxCoords.Clone();
					m_pSkrtBuffer[1].TexCoords		= (float[]) m_pSkrtBuffer[0].TexCoords.Clone();

					m_pSkrtBuffer[2].VtxCoords		= (float[]) m_pSkrtBuffer[0].VtxCoords.Clone();
					m_pSkrtBuffer[2].TexCoords		= (float[]) m_pSkrtBuffer[0].TexCoords.Clone();

					m_pSkrtBuffer[3].VtxCoords		= (float[]) m_pSkrtBuffer[0].VtxCoords.Clone();
					m_pSkrtBuffer[3].TexCoords		= (float[]) m_pSkrtBuffer[0].TexCoords.Clone();

					m_pSkrtBuffer[0].zvlCoords		= new float[zCols_2];
					m_pSkrtBuffer[1].zvlCoords		= new float[zCols_2];
					m_pSkrtBuffer[2].zvlCoords		= new float[zCols_2];
					m_pSkrtBuffer[3].zvlCoords		= new float[zCols_2];

						int cm1		= zCols - 1;
						int rm1		= zRows - 1;
						float fUnit1 = 1.0f / ((float) (zCols - 1));
						float fUnit2 = 1.0f / ((float) (zRows - 1));

					// Skirt 0 lies along x = 0, skirt 1 along x = zCols - 1, skirt 2 along y = 0,
					// and skirt 3 at y = zCols - 1. z starts at 0 and is replaced on each render.
					cVertexBuffer oSkirtBuffer = m_pSkrtBuffer[0];
					int iNext, iNextVtx;
					int iNextTex = 0; iNext = iNextTex; iNextVtx = iNextTex;
					for (int j = 0; j < zRows; j++)
					{
						oSkirtBuffer.VtxCoords[iNextVtx++]		= 0;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= j;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= 0;

						oSkirtBuffer.TexCoords[iNextTex++]		= 0;
						oSkirtBuffer.TexCoords[iNextTex++]		= fUnit2 * (rm1 - j);
					}

					// Buffer.BlockCopy counts bytes, and iColumnBytes is zCols floats. This copies
					// the first zCols vertices into the second half, giving both rows the same x,
					// y and texture coordinates.
					Buffer.BlockCopy(oSkirtBuffer.VtxCoords, 0, oSkirtBuffer.VtxCoords, 3 * iColumnBytes, 3 * iColumnBytes);
					Buffer.BlockCopy(oSkirtBuffer.TexCoords, 0, oSkirtBuffer.TexCoords, 2 * iColumnBytes, 2 * iColumnBytes);
						
					oSkirtBuffer = m_pSkrtBuffer[1];
					iNextTex = 0; iNext = iNextTex; iNextVtx = iNextTex;
					for (int j = 0; j < zRows; j++)
					{
						oSkirtBuffer.VtxCoords[iNextVtx++]		= zCols - 1;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= j;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= 0;

						oSkirtBuffer.TexCoords[iNextTex++]		= fUnit1 * cm1;
						oSkirtBuffer.TexCoords[iNextTex++]		= fUnit2 * (rm1 - j);
					}

					Buffer.BlockCopy(oSkirtBuffer.VtxCoords, 0, oSkirtBuffer.VtxCoords, 3 * iColumnBytes, 3 * iColumnBytes);
					Buffer.BlockCopy(oSkirtBuffer.TexCoords, 0, oSkirtBuffer.TexCoords, 2 * iColumnBytes, 2 * iColumnBytes);

					oSkirtBuffer = m_pSkrtBuffer[2];
					iNextTex = 0; iNext = iNextTex; iNextVtx = iNextTex;
					for (int i = 0; i < zCols ; i++)
					{
						oSkirtBuffer.VtxCoords[iNextVtx++]		= i;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= 0;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= 0;

						oSkirtBuffer.TexCoords[iNextTex++]		= fUnit1 * i;
						oSkirtBuffer.TexCoords[iNextTex++]		= fUnit2 * rm1;
					}

					Buffer.BlockCopy(oSkirtBuffer.VtxCoords, 0, oSkirtBuffer.VtxCoords, 3 * iColumnBytes, 3 * iColumnBytes);
					Buffer.BlockCopy(oSkirtBuffer.TexCoords, 0, oSkirtBuffer.TexCoords, 2 * iColumnBytes, 2 * iColumnBytes);

					oSkirtBuffer = m_pSkrtBuffer[3];
					iNextTex = 0; iNext = iNextTex; iNextVtx = iNextTex;
					for (int i = 0; i < zCols ; i++)
					{
						oSkirtBuffer.VtxCoords[iNextVtx++]		= i;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= zCols - 1;
						oSkirtBuffer.VtxCoords[iNextVtx++]		= 0;

						oSkirtBuffer.TexCoords[iNextTex++]		= fUnit1 * i;
						oSkirtBuffer.TexCoords[iNextTex++]		= 0;
					}

					Buffer.BlockCopy(oSkirtBuffer.VtxCoords, 0, oSkirtBuffer.VtxCoords, 3 * iColumnBytes, 3 * iColumnBytes);
					Buffer.BlockCopy(oSkirtBuffer.TexCoords, 0, oSkirtBuffer.TexCoords, 2 * iColumnBytes, 2 * iColumnBytes);

					// Levels of detail
					m_pSkrtBuffer[0].IdxBuffer			= new ArrayList(0);
					{
						// Skirt level 0 pairs vertex j + zCols with vertex j across the two rows,
						// so zCols 5 gives 5, 0, 6, 1, 7, 2, 8, 3, 9, 4.
						UInt16[] pIndexesS		= new UInt16[zCols_2];
						iNext = 0;
						for (int j = 0; j < zCols; j++)
						{
							pIndexesS[iNext++]	= (ushort) (j + zCols);
							pIndexesS[iNext++]	= (ushort) j;
						}
						m_pSkrtBuffer[0].IdxBuffer.Add(pIndexesS);
					}

					// Skirt levels use the same halving and strides as the core, so skirt level k
					// matches core level k along the edge; only zCols is tested here.
					int nLevelPrims, zLOD1 = 1 + ((zCols - 1) >> 1);
					int iStride = 2;
					while (zLOD1 > 3)
					{
						nLevelPrims		= zLOD1 * 2;
						UInt16[]	_pIndexesS	= new UInt16[nLevelPrims];
						
						iNext = 0;
						for (int j = 0; j < zLOD1; j++)
						{
							_pIndexesS[iNext++]	= (ushort) (j * iStride + zCols);
							_pIndexesS[iNext++]	= (ushort) (j * iStride);
						}

						m_pSkrtBuffer[0].IdxBuffer.Add(_pIndexesS);

						zLOD1 = 1 + ((zLOD1 - 1) >> 1);
						iStride = iStride * 2;
					};

					// All four skirts share one index list, so the first skirt disposed clears it
					// for the other three.
					m_pSkrtBuffer[1].IdxBuffer				=
					m_pSkrtBuffer[2].IdxBuffer				=
					m_pSkrtBuffer[3].IdxBuffer				=
					m_pSkrtBuffer[0].IdxBuffer;
				}

				// Resources are prepared only on a rebuild, and only after every coordinate and
				// index array is filled.
				m_oCoreBuffer.PrepareResources(this);
				m_pSkrtBuffer[0].PrepareResources(this);
				m_pSkrtBuffer[1].PrepareResources(this);
				m_pSkrtBuffer[2].PrepareResources(this);
				m_pSkrtBuffer[3].PrepareResources(this);
			}
			else
				m_oCoreBuffer.Update(this, zCols, zRows, zCoords);
			
			// When a delegate is given, it draws the core buffer and the skirts are not drawn.
			if (fnRendererGeometryTile != null)
			{
				// Delegamos...
				fnRendererGeometryTile(oRenderer, oQuadTile, m_oCoreBuffer, iVertexLevelLOD, oTexture);
				return true;
			}

			m_oCoreBuffer.Render(this, zCols, zRows, zPoints, bCanWorkIndexesAsSHORTs, iVertexLevelLOD);
			
			// Wireframe textures skip the skirts, leaving only the core grid.
			if (oTexture != null && oTexture.Wireframe == true)
				return true;

			// La correción de la zona a lo largo de los bordes, siempre que el tamaño de los tiles sea el mismo...
			int iSkirt = 0;

			// From here on, zPoints counts skirt vertices, 2 × zCols.
			zPoints = zCols * 2;
			foreach (cVertexBuffer ptrBuffer in m_pSkrtBuffer)
			{
				int i, j;
				switch (iSkirt++)
				{
				case 0:
					// Skirt 0 puts the first zCols heights into the second row (byte offset
					// iColumnBytes), and the first row becomes those heights minus
					// fVertexLevelMaxErrorLOD. An edge height of 100 with an error of 2.5 gives
					// 97.5, so the skirt hangs below the edge by the level's error.
					Buffer.BlockCopy(zCoords, 0, ptrBuffer.zvlCoords, iColumnBytes, iColumnBytes);
					for (i = 0, j = zCols; i < zCols; i++, j++)
						ptrBuffer.zvlCoords[i] = ptrBuffer.zvlCoords[j] - fVertexLevelMaxErrorLOD;
					break;

				case 1:
					// Skirt 1 takes the last column block, byte offset (zCols - 1) * iColumnBytes, into the
					// first row.
					Buffer.BlockCopy(zCoords, (zCols - 1) * iColumnBytes, ptrBuffer.zvlCoords, 0, iColumnBytes);
					// Here the edge heights sit in the first row and the lowered copy in the
					// second, the reverse of skirt 0.
					for (i = zCols, j = 0; j < zCols; j++)
						ptrBuffer.zvlCoords[i++] = ptrBuffer.zvlCoords[j] - fVertexLevelMaxErrorLOD;
					break;

				case 2:
					// Skirt 2 takes every zRows-th height starting at 0, the first entry of each
					// run of zRows heights.
					for (i = 0, j = 0; i < zCols; i++, j += zRows)
						ptrBuffer.zvlCoords[i] = zCoords[j];

					for (i = zCols, j = 0; j < zCols; j++)
						ptrBuffer.zvlCoords[i++] = ptrBuffer.zvlCoords[j] - fVertexLevelMaxErrorLOD;
					break;

				case 3:
					// Skirt 3 takes the last entry of each run of zRows, starting at zRows - 1,
					// and writes it at i + zRows; the first row is then the lowered copy of
					// entries from zRows onward.
					for (i = 0, j = zRows - 1; i < zCols; i++, j += zRows)
						ptrBuffer.zvlCoords[i + zRows] = zCoords[j];

					for (i = 0, j = zRows; i < zCols; i++, j++)
						ptrBuffer.zvlCoords[i] = ptrBuffer.zvlCoords[j] - fVertexLevelMaxErrorLOD;
					break;
				};

				// New heights go in as 1 column of 2 × zCols points. The skirt is then drawn as 2
				// columns of zRows rows with 16-bit indexes, at the same level of detail as the
				// core.
				ptrBuffer.Update (this, 1, zPoints, ptrBuffer.zvlCoords);
				ptrBuffer.Render (this, 2, zRows, zPoints, true, iVertexLevelLOD);
			}

			return true;
		}

		public virtual ITexture CompileTextureTile(IRenderer oRenderer, c3dTerrain oTerrain, c3dTile oTile)
		{
			// Overridable hook; the base version only calls CompileTexture.
			return CompileTexture(oRenderer, oTerrain, oTile);
		}

		public static ITexture CompileTexture(IRenderer oRenderer, c3dTerrain oTerrain, c3dTile oTile)
		{
			// Returns null when the tile has no image bytes or any step throws. iErr records the
			// last step reached and is added to the traced error.
			ITexture oTexture = null;

			int iErr = 0;
			// The c3dTile supplies the image and x/y bounds in its raster cTile form; the z bounds
			// come from the c3dTile itself.
			LORVETEC.Services.RasterServer.cTile oRasterTile = oTile;
			byte[] oData = oRasterTile.Image;
			if (oData != null)
			{
				try
				{	// atrapamos cualquier tipo de error, p. ej.:	
					// Incorrect digital signature, out of memory
					cExtent oExtent = new cExtent(oRasterTile.xLow, oRasterTile.yLow, oRasterTile.xHigh, oRasterTile.yHigh, oTile.zLow, oTile.zHigh);

					ITexture oNewTexture = null;

					iErr = 1;

					System.IO.MemoryStream oMemoryStream = new System.IO.MemoryStream(oData, false);

					iErr = 2;
				
					System.Drawing.Bitmap oBitmap = System.BitmapHelper.FromStream (oMemoryStream);

					iErr = 3;
					// Indexed 1-, 4- and 8-bit bitmaps are converted to 24-bit RGB before
					// NotifyLoadedTexture and CreateTexture receive them.
					if (oBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed
					||  oBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format4bppIndexed
					||  oBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
						oBitmap = System.BitmapHelper.FixPixelFormat (oBitmap, System.Drawing.Imaging.PixelFormat.Format24bppRgb, true);

					oTerrain.NotifyLoadedTexture(oBitmap, oExtent);

					// Crear Texture para la capa Target (Esto prepara una textura...)
					oNewTexture = oRenderer.CreateTexture(oBitmap, oExtent, oTerrain.m_oTransparency);

					iErr = 4;

					// The transform is applied to the new texture's extent only when the terrain
					// has a workspace.
					if (oTerrain.m_oWorkspace != null)
						oTerrain.MyApplyTransform(oNewTexture.Extent);

					iErr = 5;
					oNewTexture.Wireframe		= oTerrain.m_bWireframe;

					iErr = 6;
					// Outside a bitmap context the image bytes are dropped, so a later
					// CompileTexture on the same tile finds null and returns null.
					if (oRenderer.IsBitmapContext() == false)
						oRasterTile.Image = null;
				
					// The decoded bitmap and the stream are released here, after CreateTexture has
					// returned.
					if (oBitmap != null)
						oBitmap.Dispose();
					iErr = 7;

					oMemoryStream.Close();
					iErr = 8;

					oBitmap = null;
					iErr = 9;

					oTexture		= oNewTexture;
					iErr = 10;
				}
				catch (System.Exception th)
				{	IRenderer.TraceErrorFile("cTerrainRenderer::CompileTexture(); " + th.ToString() + " iErrStep=" + iErr);
					return null;
				}
			}
			return oTexture;
		}

		public virtual bool RenderFlatcoreTile(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, _QuadTerrainTile oQuadTile, _QuadTerrainTile oFinnestQuadTileWithTexture, ITexture oTexture)
		{
			{
				cExtent oExtent = oQuadTile.Extent;

				// These offsets and this tile's size select the part of the finest textured tile's
				// texture to draw: a tile at xLow 1200 inside a textured tile starting at 1000
				// gives xCorrection 200.
				double xCorrection = oExtent.xLow - oFinnestQuadTileWithTexture.Extent.xLow;
				double yCorrection = oExtent.yLow - oFinnestQuadTileWithTexture.Extent.yLow;

				double l_w = oExtent.xHigh - oExtent.xLow;
				double l_h = oExtent.yHigh - oExtent.yLow;

				oTexture.RenderRegion(oOwnerObject, xCorrection, yCorrection, l_w, l_h);
			}
			return true;
		}

		public virtual bool RenderBoundingTile(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, _QuadTerrainTile oQuadTile, _QuadTerrainTile oFinnestQuadTileWithTexture, ITexture oTexture)
		{
			// Outlines the tile extent in black; the last argument is true unless the renderer
			// quality is Fastest.
			oRenderer.RenderBounds(oQuadTile.Extent, System.Drawing.Color.Black, IRenderer.QualityRenderer != eQualityRenderers.Fastest);
			return true;
		}

		// IObjectRenderer
		public virtual void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
		}

		public virtual void PushDrawingState (IRenderer oRenderer, object theObject)
		{
		}
		public virtual void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		// IDisposable
		public virtual void Dispose()
		{
			// Skirts are disposed only when the core buffer exists, so m_pSkrtBuffer must be
			// non-null whenever m_oCoreBuffer is. Afterwards both are null and a second Dispose
			// does nothing.
			if (m_oCoreBuffer != null)
			{
				foreach (cTerrainRenderer.cVertexBuffer oElement in m_pSkrtBuffer)
				{
					oElement.Dispose();
				}
				m_pSkrtBuffer = null;
				m_oCoreBuffer.Dispose();
				m_oCoreBuffer = null;
			}
		}
		
		// Instance
		protected cVertexBuffer						m_oCoreBuffer;
		/// <summary>
		/// Four skirt buffers whose positions 0 to 3 match the edge cases in RenderGeometryTile's
		/// switch.
		/// </summary>
		protected cVertexBuffer[]					m_pSkrtBuffer;

		/// <summary>
		/// Holds one grid's coordinates and per-level index arrays, and subclasses turn them into
		/// drawable resources. IdxBuffer entry 0 is full detail and each later entry is a coarser
		/// level.
		/// </summary>
		abstract public class cVertexBuffer : IDisposable
		{
		  #region Datos del Buffer
			// Index Buffer
			public ArrayList						IdxBuffer;

			// Vtx. Buffer COORD
			public float[]							VtxCoords;

			// Tex Buffer COORD
			public float[]							TexCoords;

			// Clone Buffer COORD
			public float[]							zvlCoords;
		  #endregion

		  #region Métodos void ...
			abstract public void PrepareResources(cTerrainRenderer trRenderer);
			abstract public void Update(cTerrainRenderer trRenderer, int iNumCols, int iNumRows, float[] pZCoords);
			/// <summary>
			/// Render also receives the vertex count, whether the indexes are UInt16, and the level
			/// of detail to draw.
			/// </summary>
			abstract public void Render(cTerrainRenderer trRenderer, int iNumCols, int iNumRows, int vtxCount, bool bCanWorkIndexesAsSHORTs, int iVertexLevelLOD);

		  #endregion

			// IDisposable
			public virtual void Dispose()
			{
				// Because skirts share one index list, clearing it here also empties it for the
				// other skirts.
				if (IdxBuffer != null)
				{
					IdxBuffer.Clear();
					IdxBuffer = null;
				}
				VtxCoords = TexCoords = zvlCoords = null;
			}
		};

		/// <summary>
		/// Signature of the delegate that can take over drawing a tile's core buffer in
		/// RenderGeometryTile.
		/// </summary>
		public delegate void RendererGeometryTileHandler(IRenderer oRenderer, _QuadTerrainTile oQuadTile, cVertexBuffer oVertexBufer, int iVertexLevelLOD, ITexture oTexture);
	};
}
