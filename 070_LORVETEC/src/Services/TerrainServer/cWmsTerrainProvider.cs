/*
 * Serves terrain requests by reusing the WMS raster provider's image tiles and wrapping each one
 * as a flat 3D tile, so the terrain carries imagery but no height data. Tile and universe queries
 * go straight to the base raster methods.
 */
namespace LORVETEC.Services.TerrainServer
{
	using LORVETEC.Services.RasterServer;


	internal class cWmsTerrainProvider : cWmsRasterProvider, ITerrainServer
	{
		public cWmsTerrainProvider( string sWmsHost, int eEPGSSystemReference ) : base( sWmsHost, eEPGSSystemReference )
		{}

		public static c3dTile ConvertToFlatTile3D( cTile oTile2D )
		{
			// A 2 by 2 grid with four zero-filled heights makes a flat quad at height zero.
			return new c3dTile( oTile2D ){zCols = 2, zRows = 2, zCoords = new float[4]};
		}
		
		public void GetUniverseInfo( string sUniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh, out double zLow, out double zHigh, out double dPixelSize, out int iNumScales)
		{
			// Heights are fixed at zero to match the flat tiles.
			zLow = zHigh = 0;
			this.GetUniverseInfo( sUniverseName, out xLow, out yLow, out xHigh, out yHigh, out dPixelSize, out iNumScales );
		}

		public c3dTile GetTerrainTile( string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow )
		{
			cTile oTile = base.GetImageTile( sUniverseName, gidLibrary, iScale, iCol, iRow );

			// A missing base tile yields null, not an empty tile.
			if( oTile == null)
			{
				return null;
			}
			else
			{
				return ConvertToFlatTile3D(oTile);
			}
		}

		public c3dTile[] GetTerrainRootTiles( string sUniverseName )
		{
			cTile[] oImageTiles = this.GetImageRootTiles(sUniverseName);
			
			// A null or empty root set both return null rather than an empty array.
			if( oImageTiles != null && oImageTiles.GetLength(0) > 0)
			{
				System.Collections.ArrayList o3DTileCollection = new System.Collections.ArrayList();

				foreach( cTile oTile in oImageTiles )
				{
					o3DTileCollection.Add( ConvertToFlatTile3D(oTile) );
				}
				return (c3dTile[]) o3DTileCollection.ToArray(typeof(c3dTile) );
			}
			else
				return null;
		}
	}
}
