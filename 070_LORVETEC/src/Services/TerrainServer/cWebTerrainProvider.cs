/*
 * Adapts the generated SOAP client to the terrain and raster server interfaces. Each interface
 * call forwards to the inherited web method and turns the returned wire tiles into the program's
 * own cTile and c3dTile objects. The constructor optionally attaches network credentials before
 * any call is made. Two private converters copy fields one by one, so the wire tile classes are
 * never handed out. The root-tile calls collapse a null or empty reply into null.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace LORVETEC.Services.TerrainServer
{
	/******************************************************************************
	Summary:		Web Terrain Provider
	******************************************************************************/
	internal class cWebTerrainProvider : es.selrevel.seldavo.terrain.cWebTerrainService, ITerrainServer, LORVETEC.Services.RasterServer.IRasterServer
	{
		/******************************************************************************
		Summary:		Constructor. 
		Parameters:		Username, password
		******************************************************************************/
		public cWebTerrainProvider(string sUsername, string sPassword)
		{
			// A null or empty username, or a null password, leaves the client without credentials.
			// An empty password is still accepted.
			if((sUsername == null) || (sUsername.Length == 0)) return;
			if(sPassword == null) return;

			// Any exception while setting credentials is shown to the user as a warning instead of
			// being thrown, so construction still completes.
			try
			{
				this.Credentials = new NetworkCredential(sUsername, sPassword);
				// Asks the protocol to send these credentials with requests up front.
				this.PreAuthenticate = true;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/******************************************************************************
		Summary:		Destructor. 
		******************************************************************************/
		~cWebTerrainProvider()
		{
			Dispose();
		}

		#region Private
		/******************************************************************************
		Summary:		Converts a webservicetile to a cTile object.
		Input:			[In] The web service tile.
		Output:			None
		Returns:		New cTile object
		******************************************************************************/
		private static LORVETEC.Services.RasterServer.cTile ConvertToTile2D(es.selrevel.seldavo.terrain.cTile tileWEB)
		{
			// Builds the tile through the parameterless constructor, so the gid comes straight
			// from the reply instead of being rebuilt from library, scale, row and col. The Image
			// array is shared by reference, not copied.
			LORVETEC.Services.RasterServer.cTile tile = new LORVETEC.Services.RasterServer.cTile();
			tile.gid = tileWEB.gid;
			tile.LibPixelSize = tileWEB.LibPixelSize;
			tile.Scale = tileWEB.Scale;
			tile.Col = tileWEB.Col;
			tile.Row = tileWEB.Row;
			tile.ImageSize = tileWEB.ImageSize;
			tile.Image = tileWEB.Image;
			tile.xLow = tileWEB.xLow;
			tile.yLow = tileWEB.yLow;
			tile.xHigh = tileWEB.xHigh;
			tile.yHigh = tileWEB.yHigh;
			return tile;
		}

		/******************************************************************************
		Summary:		Converts a webservice3dtile to a c3dTile object.
		Input:			[In] The web service tile.
		Output:			None
		Returns:		New c3dTile object
		******************************************************************************/
		private static c3dTile ConvertToTile3D(es.selrevel.seldavo.terrain.c3dTile tileWEB)
		{
			// Does the same copy as ConvertToTile2D plus the five elevation fields. zCoords, like
			// Image, ends up referencing the reply's array.
			c3dTile tile = new c3dTile();
			tile.gid = tileWEB.gid;
			tile.LibPixelSize = tileWEB.LibPixelSize;
			tile.Scale = tileWEB.Scale;
			tile.Col = tileWEB.Col;
			tile.Row = tileWEB.Row;
			tile.ImageSize = tileWEB.ImageSize;
			tile.Image = tileWEB.Image;
			tile.xLow = tileWEB.xLow;
			tile.yLow = tileWEB.yLow;
			tile.xHigh = tileWEB.xHigh;
			tile.yHigh = tileWEB.yHigh;
			tile.zCols = tileWEB.zCols;
			tile.zRows = tileWEB.zRows;
			tile.zCoords = tileWEB.zCoords;
			tile.zLow = tileWEB.zLow;
			tile.zHigh = tileWEB.zHigh;
			return tile;
		}
		#endregion

        #region interface ITerrainServer
        public void GetUniverseInfo(string sUniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh, out double dPixelSize, out int iNumScales)
        {
            // The Z range is fetched and then dropped, because this overload reports only the
            // planar extent and pixel size.
            double zLow, zHigh;
            this.GetUniverseInfo(sUniverseName, out xLow, out yLow, out xHigh, out yHigh, out zLow, out zHigh, out dPixelSize, out iNumScales);
        }

        public void GetUniverseInfo(string sUniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh, out double zLow, out double zHigh, out double dPixelSize, out int iNumScales)
        {
            // The bool returned by the web method is not passed on; callers get only the out
            // values.
            base.GetUniverseInfo(sUniverseName, out xLow, out yLow, out xHigh, out yHigh, out zLow, out zHigh, out dPixelSize, out iNumScales);
        }

        public byte[] GetLegendImage(string sUniverseName, int iImageWidth)
        {
            return base.GetLegendImage(sUniverseName, iImageWidth); 
        }

        public LORVETEC.Services.RasterServer.cTile GetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow)
        {
            // The web method takes scale, then col, then row, unlike the cTile constructors, which
            // take row before col. Both are int, so a swap would still compile.
            return ConvertToTile2D(base.GetImageTile(sUniverseName, gidLibrary, iScale, iCol, iRow));
        }

        public LORVETEC.Services.RasterServer.cTile[] GetImageRootTiles(string sUniverseName)
        {
            es.selrevel.seldavo.terrain.cTile[] aTerrainTiles = base.GetImageRootTiles(sUniverseName);

            // A missing or empty reply yields null rather than an empty array, so callers must
            // test for null.
            if ((aTerrainTiles == null) || (aTerrainTiles.GetLength(0) == 0)) 
                return null;

            // Collecting into an ArrayList and calling ToArray with the element type yields a
            // typed cTile array that the cast accepts. The reply's order is kept.
            System.Collections.ArrayList aTiles = new System.Collections.ArrayList();
            foreach (es.selrevel.seldavo.terrain.cTile oTerrainTile in aTerrainTiles)
                aTiles.Add(ConvertToTile2D(oTerrainTile));

            return (LORVETEC.Services.RasterServer.cTile[]) aTiles.ToArray(typeof(LORVETEC.Services.RasterServer.cTile));
        }

        public c3dTile GetTerrainTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow)
        {
            // Converts the wire c3dTile so the elevation arrays and Z range arrive along with the
            // 2D fields.
            return ConvertToTile3D(base.GetTerrainTile(sUniverseName, gidLibrary, iScale, iCol, iRow));
        }

        public c3dTile[] GetTerrainRootTiles(string sUniverseName)
        {
            // Applies the same null-for-empty rule as GetImageRootTiles to terrain tiles.
            es.selrevel.seldavo.terrain.c3dTile[] aTerrainTiles = base.GetTerrainRootTiles(sUniverseName);

            if ((aTerrainTiles == null) || (aTerrainTiles.GetLength(0) == 0))
                return null;

            System.Collections.ArrayList aTiles = new System.Collections.ArrayList();
            foreach (es.selrevel.seldavo.terrain.c3dTile oTerrainTile in aTerrainTiles)
                aTiles.Add(ConvertToTile3D(oTerrainTile));

            // ToArray with typeof(c3dTile) is what makes the cast to c3dTile[] valid.
            return (c3dTile[]) aTiles.ToArray(typeof(c3dTile));
        }
        #endregion
    }
}
