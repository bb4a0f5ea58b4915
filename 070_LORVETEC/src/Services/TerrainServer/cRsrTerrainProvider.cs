/*
 * Serves a web raster source through the terrain interface by fetching image tiles with the
 * inherited methods and wrapping each one as a flat 3D tile.
 */
using LORVETEC.Services.RasterServer;

namespace LORVETEC.Services.TerrainServer
{
	internal class cRsrTerrainProvider : cWebRasterProvider, ITerrainServer
	{
		#region ITerrainServer Members

		public cRsrTerrainProvider(string sRsrHost, string sUsername, string sPassword) : base(sRsrHost, sUsername, sPassword)
		{
		}

		public void GetUniverseInfo(string sUniverseName, 
			out double xLow, out double yLow, out double xHigh, out double yHigh,
			out double zLow, out double zHigh,
			out double dPixelSize, out int iNumScales)
		{
			// The height range is reported as zero; every other output comes from the inherited
			// overload without z bounds.
			zLow = zHigh = 0;
			GetUniverseInfo(sUniverseName, out xLow, out yLow, out xHigh, out yHigh,
				out dPixelSize, out iNumScales);
		}

		public c3dTile GetTerrainTile(string sUniverseName, int gidLibrary, int iScale,
			int iCol, int iRow)
		{
			cTile t = this.GetImageTile(
				sUniverseName, gidLibrary, iScale, iCol, iRow);
			// A missing image tile gives null, not an empty 3D tile.
			if (t == null) return null;

			return cWmsTerrainProvider.ConvertToFlatTile3D(t);
		}

		public c3dTile[] GetTerrainRootTiles(string sUniverseName)
		{
			cTile[] ta = this.GetImageRootTiles(sUniverseName);
			// A null or empty root array both return null, so callers never receive an empty
			// array.
			if(ta != null && ta.GetLength(0) > 0) 
			{
				System.Collections.ArrayList al = new System.Collections.ArrayList();
				foreach(cTile t in ta) 
				{
					al.Add(cWmsTerrainProvider.ConvertToFlatTile3D(t));
				}
				return (c3dTile[])al.ToArray(typeof(c3dTile));
			}

			return null;
		}

		#endregion
	}
}
