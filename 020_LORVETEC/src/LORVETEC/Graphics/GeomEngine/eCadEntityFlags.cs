using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Tipo de entidad de la columna "entity" de una tabla de features SDE (sin geometría, punto,
	/// línea, línea simple, área).
	/// </summary>
	public enum eCadEntityFlags
	{
		NoGraphic	= 0,
		Point		= 1,
		Line		= 2,
		Arc			= 4,	// línea simple
		Area		= 8
	}

	/// <summary>
	/// Máscaras que se suman al tipo de entidad SDE: Circle marca la geometría multiparte.
	/// </summary>
	[Flags]
	public enum eGeometryMasks
	{
		Circle		= 0x100
	}
}
