namespace LORVETEC.Services.TerrainServer
{
	/// <summary>
	/// Interfaz de acceso a Servidores de Modelo del Terreno 
	/// </summary>
	public interface ITerrainServer : LORVETEC.Services.RasterServer.IRasterServer 
	{
		/// <summary>
		/// Adds the height range zLow to zHigh to the inherited extent query; both overloads stay
		/// available.
		/// </summary>
		void GetUniverseInfo(	string sUniverseName, 
			out double xLow, out double yLow, out double xHigh, out double yHigh, 
			out double zLow, out double zHigh, 
			out double dPixelSize, out int iNumScales);
		
		/// <summary>
		/// Same addressing as GetImageTile, but returns a 3D tile.
		/// </summary>
		c3dTile GetTerrainTile(	string sUniverseName, 
			int gidLibrary, int iScale, int iCol, int iRow);
		
		c3dTile[] GetTerrainRootTiles(string sUniverseName);
	}
}
