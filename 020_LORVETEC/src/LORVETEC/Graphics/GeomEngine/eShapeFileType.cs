using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Tipos de geometría de un recordset: los códigos de tipo de shape de ESRI (cabecera y
	/// registros de los ficheros .shp).
	/// </summary>
	[Serializable]
	public enum eShapeFileType
	{
		NullShape   = 0,
		Point       = 1,
		Line        = 3,
		Polygon     = 5,
		MultiPoint  = 8,
		PointZ      = 11,
		LineZ       = 13,
		PolygonZ    = 15,
		MultiPointZ = 18,
		PointM      = 21,
		LineM       = 23,
		PolygonM    = 25,
		MultiPointM = 28,
		MultiPatch  = 31
	}
}
