/*
 * Extends the raster tile with elevation data: a height array, its grid counts and a Z range. The
 * tile keeps the same footprint, gid and image as a 2D tile. Each constructor sets the 2D fields
 * through a base constructor and then sets the Z range. zCoords is left null until a caller fills
 * it.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Services.TerrainServer
{
	[Serializable]
	public class c3dTile : LORVETEC.Services.RasterServer.cTile
	{
		#region Public
		
        /// <summary>
        /// Stays null after every constructor here; only direct assignment, as cWebTerrainProvider
        /// does, fills it.
        /// </summary>
        public float[] zCoords;			//Z-Coordinates of the 3d tile
		public int zCols;
		public int zRows;
		public double zLow;             //minimum Z-value
		public double zHigh;            //Maximum Z-value

        public c3dTile()
        {
        }

        /// <summary>
        /// Passes library 0 and pixel size 100.0 to the base, so the gid is built from scale, row
        /// and col alone. For scale 3, row 4 and col 7 it is 3*1000000 + (4+1)*1000 + 7 = 3005007.
        /// </summary>
        public c3dTile(int iRow, int iCol, int iScale, cExtent oExtent, int iImageSize)
			:base(0, 100.0, iRow, iCol, iScale, oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, iImageSize)
		{
			zLow = oExtent.zLow;
			zHigh = oExtent.zHigh;
			zCoords = null;
		}

		/// <summary>
		/// Copies only the 2D fields, including the image reference. The Z range starts at 0, and
		/// zCols and zRows keep their default 0.
		/// </summary>
		public c3dTile(LORVETEC.Services.RasterServer.cTile oRstTile) 
			:base(oRstTile)
		{
			zLow = 0;
			zHigh = 0;
			zCoords = null;
		}

		/******************************************************************************
		Summary:		Constructs a new tile. 
		******************************************************************************/
		internal c3dTile(
			int gidLib, 
			double dLibPixelSize, 
			int iRow, 
			int iCol, 
			int iScale, 
			double xlow, 
			double ylow, 
			double xhigh, 
			double yhigh, 
			int iImageSize,
			double zlow,
			double zhigh)
			:base(gidLib, dLibPixelSize, iRow, iCol, iScale, xlow, ylow, xhigh, yhigh, iImageSize)
		{
			zLow = zlow;
			zHigh = zhigh;
			zCoords = null;
		}

		/******************************************************************************
		Summary:		Constructs a new tile. 
		******************************************************************************/
		internal c3dTile(
			int gidLib, 
			double dLibPixelSize, 
			int iRow, 
			int iCol, 
			int iScale, 
			cExtent oExtent, 
			int iImageSize)
			:base(gidLib, dLibPixelSize, iRow, iCol, iScale, oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, iImageSize)
		{
			zLow = oExtent.zLow;
			zHigh = oExtent.zHigh;
			zCoords = null;
		}
		#endregion

		#region Destructor
		/******************************************************************************
		Summary:		Disposes the tile data. 
		Input:			None
		Output:			None
		Returns:		Nothing
		******************************************************************************/
		public override void Dispose()
		{
			// Clears the base image buffer first, then drops the height array.
			base.Dispose ();
			zCoords = null;
		}
		#endregion
	}
}
