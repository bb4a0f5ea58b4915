using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Shape types of the ESRI shapefile header, with their codes; Unknow when the type is left to
	/// be found from the elements.
	/// </summary>
	[Serializable]
	public enum eShapeFileType
	{
		Unknow		= -1,
		NullShape	= 0,
		Point		= 1,
		Line		= 3,
		Polygon		= 5,
		MultiPoint	= 8,
		PointZ		= 11,
		LineZ		= 13,
		PolygonZ	= 15,
		MultiPointZ	= 18,
		PointM		= 21,
		LineM		= 23,
		PolygonM	= 25,
		MultiPointM	= 28,
		MultiPatch	= 31
	}
}
