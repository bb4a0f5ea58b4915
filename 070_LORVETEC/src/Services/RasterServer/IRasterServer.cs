/*
 * Declares the contract for raster servers: listing universes, reading a universe's extent and
 * scale count, and fetching images, tiles and legends, plus serializable enums for request
 * parameters and image formats.
 */
using System;

namespace LORVETEC.Services.RasterServer{

	[Serializable]
	public enum eParameterTypes
	{
		Format,
		QFactor
	}
	
	[Serializable]
	public enum eFormatTypes
	{
		/// <summary>
		/// NULL is zero, so an unassigned value reads as NULL; TIFF, JPEG and PNG then take 1, 2
		/// and 3.
		/// </summary>
		NULL = 0,
		TIFF,
		JPEG,
		PNG
	}
	
	/// <summary>
	/// Interfaz de acceso a Servidores Raster 
	/// </summary>
	public interface IRasterServer 
	{	
		/// <summary>
		/// Devuelve la información de los universos disponibles en bytes.
		/// </summary>
		byte[] AvailableUniverses();
		
		string[] AvailableUniversesAt(double x, double y);

		string[] AvailableUniversesAt(string sUniverseName, double x, double y);

		/// <summary>
		/// Returns the extent corners, pixel size and scale count through out parameters.
		/// </summary>
		void GetUniverseInfo(	string sUniverseName, 
										out double xLow, out double yLow, out double xHigh, out double yHigh, 
										out double dPixelSize, out int iNumScales);
										
		byte[] GetImage(string sUniverseName, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY);
		
		cTile GetImageTile(   string sUniverseName,
						int gidLibrary, int iScale, int iCol, int iRow);

		cTile[] GetImageRootTiles(string sUniverseName);

		byte[] GetLegendImage(string sUniverseName, int iImageWidth);
	}
}
