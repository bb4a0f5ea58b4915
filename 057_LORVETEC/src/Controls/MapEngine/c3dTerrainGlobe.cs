/*
 * Renders terrain on a globe by wrapping quad tiles around a c3dQuadric container.
 * FixPredefinedTerrain has to run first, because it records the texture extent. FixPredefinedTile
 * later divides each tile's bounds by that extent's size and samples a 3x3 grid into spherical
 * space to get the tile's extent. PushDrawingState rebuilds the container matrix from the
 * quadric's rotation, scale and position before drawing, and ToRendererSystem reuses that matrix
 * to project extents. FixPredefinedRendererTile streams a tile's indexed vertices as triangle
 * strips and converts each vertex to spherical coordinates as it is sent.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Services.TerrainServer;
using LORVETEC.Services.RasterServer;

namespace LORVETEC.Controls.MapEngine
{
	[Serializable]
	internal class c3dTerrainGlobe : c3dTerrain
	{
		//< Members

		private c3dQuadric m_oContainer = null;
		/// <summary>
		/// Container transform built by PushDrawingState; until that runs it holds whatever a new
		/// cMatrix44 starts as, and ToRendererSystem reads it as is.
		/// </summary>
		cMatrix44 m_oContainerMatrix = new cMatrix44();
        /// <summary>
        /// Extent given to FixPredefinedTerrain; its width and height divide every tile's bounds in
        /// FixPredefinedTile, which hits a null reference if this was never set.
        /// </summary>
        LORVETEC.Graphics.GeomEngine.cExtent m_oTexExtent = null;

		//>
		#region Constructors

        /// <summary>
        /// Constructs a terrain object
        /// </summary>
        /// <param name="oContainer"></param>
        public c3dTerrainGlobe(c3dQuadric oContainer)
        {
            // The base part comes from its parameterless constructor, and the texture extent stays
            // null until FixPredefinedTerrain runs.
            m_oContainer = oContainer;
        }

        /// <summary>
        /// Constructs an object derived from another.
        /// </summary>
        /// <param name="oObject"></param>
        public c3dTerrainGlobe(c3dTerrainGlobe oObject): base(oObject) 
        {
            // The container gets its own c3dQuadric copy, but the texture extent is not carried
            // over and the matrix starts fresh, so the copy needs FixPredefinedTerrain and
            // PushDrawingState again before tiles are fixed or extents projected.
            m_oContainer = new c3dQuadric(oObject.m_oContainer);
        }

		#endregion

		// -----------------------------------------------------
		#region Converison of coordinates

		//-------------------------------------------------------------------------------
		//	When rendering QuadTiles, the current transformation matrix (of the draw context)
		//	contains all transposation and scaling operations took from this<c3dPolyhedron>.
		//	During rendering process, each further vertex read, will be transformed from
		//	source object coordinate to rendered polyhedron's ones, using the current transformation
		//	matrix.
		//-------------------------------------------------------------------------------
		/// <summary>
		///   This method is called automatically by engine, when the according object is the current one.
		///   All desired path and extra parameters concering the presentation of polyhedron's faces,
		///   have to be pushed to the current drawing context.
		/// </summary>
		/// <param name="oRenderer"><see cref="IRenderer"/> Interface.</param>
		/// <param name="oCamera">Reference to current <see cref="c3dCamera"/> oCamera.</param>
		/// <param name="ixObject">Index of renderering objects in scene's container.</param>
        protected override void PushDrawingState(IRenderer oRenderer, c3dCamera oCamera, int ixObject)
		{
			tPoint3D position = m_oContainer.GorgedPosition;
			tPoint3D rotation = m_oContainer.Rotation;
			tPoint3D scale = m_oContainer.Scale;

			// Order matters: the fixed Z turn comes first, then the container's X, Y and Z
			// rotations given in degrees, then scale, then translation, applied in this call
			// order.
			m_oContainerMatrix.Identity();
			// A textured container is turned 90 degrees about Z, an untextured one -180 degrees.
			m_oContainerMatrix.Rotate(Math2.ToRadians(m_oContainer.m_oTexture != null ? 90 : -180), tPoint3D.AxisZ);      // Let the texture to cover the whole globe.
			m_oContainerMatrix.Rotate(Math2.ToRadians(rotation.x), tPoint3D.AxisX);
			m_oContainerMatrix.Rotate(Math2.ToRadians(rotation.y), tPoint3D.AxisY);
			m_oContainerMatrix.Rotate(Math2.ToRadians(rotation.z), tPoint3D.AxisZ);
			m_oContainerMatrix.Scale(scale.x, scale.y, scale.z);
			m_oContainerMatrix.Translate(position);

			// The matrix is complete before handing over to the base class, so from here on it
			// reflects the current container pose.
			base.PushDrawingState(oRenderer, oCamera, ixObject);
		}

        //  .............................................................................
        internal override bool OverlapsBlockExtent(c3dCamera oCamera, bool bLookAtAs2D, cExtent oBlckExtent)
        {
            // 2D look-at is always passed as false to the base test, and a block the base rejects
            // is rejected here with no further checks.
            if (!base.OverlapsBlockExtent(oCamera, false, oBlckExtent))
            {
                return false;
            }

            // Check the scale along with azimut of camera viewange against the current bonding box
            tPoint3D eyePos = oCamera.m_oEyePos;
            tPoint3D terrCenter = m_oExtent.GetCenterPoint();
            tPoint3D blckCenter = oBlckExtent.GetCenterPoint();
            // A block centred exactly on the terrain's centre skips the angle test and is
            // accepted.
            if (blckCenter != terrCenter)
            {
                double fWidthRatio = oBlckExtent.GetWidth() / m_oExtent.GetWidth();
                double fHeightRatio = oBlckExtent.GetHeight() / m_oExtent.GetHeight();
                // A block whose width or height matches the terrain's within 0.1 percent is
                // accepted without the angle test, e.g. widths 1000.5 and 1000 give ratio 1.0005,
                // a difference of 0.0005.
                if (System.Math.Abs(fWidthRatio - 1) <= 1.0e-3 ||
                    System.Math.Abs(fHeightRatio - 1) < 1.0e-3)
                    return true;

                // v1 points from the terrain centre to the block centre, v2 from the eye to the
                // terrain centre; normalizing both makes the angle depend on direction only.
                tPoint3D v01 = blckCenter - terrCenter;
                tPoint3D v02 = terrCenter - eyePos;
                tPoint3D v1, v2;
                v1 = v01.Normalized();
                v2 = v02.Normalized();
                double fAngle = System.Math.Abs(tPoint3D.GetAngle(v1, v2, false));
                // The block is rejected when the absolute angle is below m_fFovY minus 0.02, and
                // passes otherwise.
                if (oCamera.m_fFovY - 2 * 0.01 > System.Math.Abs(fAngle))
                    return false;
            }
            return true;
		}

        internal override bool FixPredefinedTerrain(cExtent oTerrainExtent)
        {
            m_oTexExtent = oTerrainExtent.Clone();
            // The terrain's own extent becomes the container's, while the extent passed in is kept
            // only for rescaling tiles.
            m_oExtent.Copy(m_oContainer.m_oExtent);
            m_dYoffset = 0;                    // No offset is required - the spherical terrain is created onto a quadric object 
            // Only the manual coordinate-system flag is cleared; all other init flags keep their
            // values.
            m_eInitFlags = m_eInitFlags & ~eObjectFlags.flgManualCoordSystem ;
            return true;
        }

        internal override bool FixPredefinedTile(LORVETEC.Services.TerrainServer.c3dTile oTile, out cExtent pTransformedExtent)
        {
            tPoint3D t00 = tPoint3D.Empty;
            cExtent ext = new cExtent(true);

            // Number of grid points depends on the tile scale
            int iCoverage = (int)Math.Pow(2, ((LORVETEC.Services.RasterServer.cTile)oTile).Scale) * 2;
            // Grid side count starts at 2^Scale * 2, e.g. Scale 2 gives 8, and above Scale 3 it is
            // raised to at least 32.
            if ((iCoverage < 32) && (((LORVETEC.Services.RasterServer.cTile)oTile).Scale > 3))
                iCoverage = 32;
            // One more point than intervals, so Scale 2 ends with a 9 by 9 grid and 81 height
            // slots.
            iCoverage = iCoverage + 1;
            oTile.zCols = oTile.zRows = iCoverage;
            // A fresh array is allocated, so all heights start at zero.
            oTile.zCoords = new float[iCoverage * iCoverage];
            int i, j;
            // The divisions below rewrite the tile's bounds in place as fractions of the texture
            // extent, e.g. xLow 250 over width 1000 becomes 0.25; a second call would divide them
            // again.
            double fWidth = m_oTexExtent.GetWidth();
            double fHeight = m_oTexExtent.GetHeight();

            ((LORVETEC.Services.RasterServer.cTile)oTile).xLow /= fWidth;
            ((LORVETEC.Services.RasterServer.cTile)oTile).xHigh /= fWidth;
            ((LORVETEC.Services.RasterServer.cTile)oTile).yLow /= fHeight;
            ((LORVETEC.Services.RasterServer.cTile)oTile).yHigh /= fHeight;
            // The extent comes from a 3 by 3 sample of corners, edge midpoints and centre, however
            // large iCoverage is.
            int cols = 3;
            int rows = 3;
            double xAnchor = ((LORVETEC.Services.RasterServer.cTile)oTile).xLow;
            double yAnchor = ((LORVETEC.Services.RasterServer.cTile)oTile).yLow;
            // With xLow 0.2 and xHigh 0.4 the step is 0.1, so samples fall at 0.2, 0.3 and 0.4.
            double xStep = (((LORVETEC.Services.RasterServer.cTile)oTile).xHigh - ((LORVETEC.Services.RasterServer.cTile)oTile).xLow) / (cols - 1);
            double yStep = (((LORVETEC.Services.RasterServer.cTile)oTile).yHigh - ((LORVETEC.Services.RasterServer.cTile)oTile).yLow) / (rows - 1);
            for (i = 0; i < cols; i++)
            {
                // Walk on y-direction
                for (j = 0; j < rows; j++)
                {
                    // i and j are grid indices; ToSphericalSystem turns them into tile coordinates
                    // through the anchor and step.
                    t00.x = i;
                    t00.y = j;

                    //  .....................................................................
                    //  Transformation to spherical system          
                    t00 = ToSphericalSystem(t00, xAnchor, yAnchor, xStep, yStep);

                    // The extent grows to enclose every spherical sample, and the caller receives
                    // it as the tile's transformed extent.
                    ext.Add(t00);
                }
            }


            pTransformedExtent = ext;
            return true;
        }

        /// <summary>
        /// Maps a grid position to tile coordinates as offset plus position times step, converts
        /// the point with tPoint3D.ToSphericSystem with its z unchanged, then halves the result.
        /// </summary>
        private static tPoint3D ToSphericalSystem(tPoint3D pt, double offsetX, double offsetY, double scaleX, double scaleY)
        {
            pt.x = offsetX + pt.x * scaleX;
            pt.y = offsetY + pt.y * scaleY;

            // Transform into spherical system
            pt = pt.ToSphericSystem();
            // Halving x, y and z alike pulls the point toward the origin without changing its
            // direction.
            pt.x = pt.x * 0.5;
            pt.y = pt.y * 0.5;
            pt.z = pt.z * 0.5;
            return pt;
        }

		//  .............................................................................
        internal override void  FixPredefinedRendererTile(IRenderer oRenderer, _QuadTerrainTile oQuadTile, LORVETEC.Controls.MapEngine.Renderer.cTerrainRenderer.cVertexBuffer oVertexBufer, int iVertexLevelLOD, ITexture oTexture)
		{
            // Level of detail is forced to 0 whatever the caller passes, so the vertex step is 1
            // and the index buffer at slot 0 is always used.
            iVertexLevelLOD = 0 ;
            int iCols = oQuadTile.Tile.zCols;
            int iRows = oQuadTile.Tile.zRows;
            int vertexTotal = (iCols * iRows);
            // Index width follows the vertex count: a 33 by 33 tile has 1089 vertices and uses
            // ushort, and the buffer stored at slot 0 must be of that same type or the cast
            // throws.
            bool is_ushort = (vertexTotal < 65535);

            if (is_ushort)
            {
                ushort[] pIdxBuffer = (ushort[])oVertexBufer.IdxBuffer[iVertexLevelLOD];
                FixPredefinedRendererTile<ushort>(oRenderer, oQuadTile, oVertexBufer, iVertexLevelLOD, pIdxBuffer, oTexture);
            }
            else
            {
                int[] pIdxBuffer = (int[])oVertexBufer.IdxBuffer[iVertexLevelLOD];
                FixPredefinedRendererTile<int>(oRenderer, oQuadTile, oVertexBufer, iVertexLevelLOD, pIdxBuffer, oTexture);
            }
		}

        private void FixPredefinedRendererTile<T>(IRenderer oRenderer, _QuadTerrainTile oQuadTile, LORVETEC.Controls.MapEngine.Renderer.cTerrainRenderer.cVertexBuffer oVertexBufer, int iVertexLevelLOD, T[] pIdxBuffer, ITexture oTexture)
        {
            int iColsTotal = (int)oQuadTile.Tile.zCols;
            int iRowsTotal = (int)oQuadTile.Tile.zRows;

            //  .................................................................
            int vertexStep = (int)Math.Pow(2, iVertexLevelLOD);
            // Above 2 points the count thins by the vertex step, e.g. 17 columns at step 2 become
            // 9; at step 1 it is unchanged.
            int iCols = iColsTotal > 2 ? 1 + (iColsTotal - 1) / vertexStep : iColsTotal;
            int iRows = iRowsTotal > 2 ? 1 + (iRowsTotal - 1) / vertexStep : iRowsTotal;


            LORVETEC.Controls.MapEngine.Renderer.IVertexRenderer pVertexRenderer = oRenderer.VertexRenderer;
            tPoint3D pt = tPoint3D.Empty;
            // Each strip sends two indexed vertices per row, hence 2 * iRows vertices per strip.
            int t, v, i, j, vIdx = 0, vStrip = (2 * iRows);
            double xAnchor = oQuadTile.Tile.xLow;
            double yAnchor = oQuadTile.Tile.yLow;
            // Tile span per grid interval, so a vertex at grid position x maps to xLow + x * xStep
            // before the spherical conversion.
            double xStep = (oQuadTile.Tile.xHigh - oQuadTile.Tile.xLow) / (iCols - 1);
            double yStep = (oQuadTile.Tile.yHigh - oQuadTile.Tile.yLow) / (iRows - 1);

            //  .....................................................................
            bool bTxtEnabled = (oTexture != null);

            //  .....................................................................
            float[] pVertexArray = oVertexBufer.VtxCoords;
            float[] pTexelArray = oVertexBufer.TexCoords;
            // One triangle strip per gap between columns, so 17 columns give 16 strips.
            for (i = 0; i < iCols - 1; i++)
            {
                // Walk on y-direction
                pVertexRenderer.Begin(LORVETEC.Controls.MapEngine.Renderer.IVertexRenderer.ePrimitiveTypes.TriangleStrip, vStrip);
                for (j = 0; j < iRows; j++)
                {
                    //  .....................................................................
                    t = 3 * Convert.ToInt32(pIdxBuffer[vIdx]);
                    v = 2 * Convert.ToInt32(pIdxBuffer[vIdx]);
                    pt.x = pVertexArray[t];
                    pt.y = pVertexArray[t + 1];
                    pt.z = pVertexArray[t + 2];
                    // Vertex coordinates are read as grid positions: x 4 with anchor 0.2 and step
                    // 0.01 becomes 0.24 before conversion.
                    pVertexRenderer.SendVertex(ToSphericalSystem(pt,xAnchor,yAnchor,xStep,yStep));

                    //  .....................................................................
                    //  Add texture
                    if (bTxtEnabled)
                        pVertexRenderer.SendTexPosition(pTexelArray[v + 0], pTexelArray[v + 1]);

                    //  .....................................................................
                    t = 3 * Convert.ToInt32(pIdxBuffer[vIdx + 1]);
                    v = 2 * Convert.ToInt32(pIdxBuffer[vIdx + 1]);
                    pt.x = pVertexArray[t];
                    pt.y = pVertexArray[t + 1];
                    pt.z = pVertexArray[t + 2];
                    pVertexRenderer.SendVertex(ToSphericalSystem(pt,xAnchor,yAnchor,xStep,yStep));

                    //  .....................................................................
                    //  Add texture
                    if (bTxtEnabled)
                        pVertexRenderer.SendTexPosition(pTexelArray[v + 0], pTexelArray[v + 1]);


                    //  Next stroke
                    vIdx += 2;
                }

                // vIdx is not reset between strips, so the index buffer must hold 2 * iRows *
                // (iCols - 1) entries strip after strip, 544 for a 17 by 17 tile.
                pVertexRenderer.End();
            }
        }

		#endregion

        #region Self check

        /// <summary>
        /// Check this<c3dCamera> oCamera parameters to find out the criterion of
        /// texel-substitution.
        /// </summary>
        /// <param name="oCamera"></param>
        /// <param name="dMaxTexelThreshold"></param>
        /// <param name="dMaxVertexThreshold"></param>
        /// <returns></returns>
        internal override bool FixPredefinedErrorThreshold(c3dCamera oCamera,
                                                           ref double dMaxTexelThreshold, ref double dMaxVertexThreshold)
        {
            // Both thresholds are set to 100 without consulting the camera.
            dMaxTexelThreshold = dMaxVertexThreshold = 100;
            return true;
        }

        #endregion

        #region Coordinar reprojection

        internal override cExtent ToRendererSystem(cExtent oExtent)
		{
			tPoint3D[] boundpts = oExtent.GetBoundPoints();

			// The bound points are transformed by the container matrix from the most recent
			// PushDrawingState call.
			m_oContainerMatrix.Transform(boundpts);

			// A new box is grown to enclose all transformed points and returned in place of the
			// input extent.
			cExtent bbox = new cExtent(true, true);
			foreach(tPoint3D p in boundpts)
			{
				bbox.Add(p);
			}

			return bbox;
		}

        #endregion
	}
}
