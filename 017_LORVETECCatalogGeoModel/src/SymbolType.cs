using System;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary> Point Styles </summary>
	[Serializable]
	public enum eSymbolPointStyles 
	{
		/// <summary> Nothing (Not Applicable) </summary>
		NoneMarker		= 255,
		/// <summary> Square </summary>
		SquareMarker	= 0,
		/// <summary> Circle </summary>
		CircleMarker	= 1,
		/// <summary> Triangle </summary>
		TriangleMarker	= 2,
		/// <summary> X Mark </summary>
		CrossMarker		= 3
	}

	/// <summary> Line Styles </summary>
	[Serializable]
	public enum eSymbolLineStyles
	{
		/// <summary> Nothing (Not Applicable) </summary>
		NoneLine		= 255,
		/// <summary> Normal </summary>
		SolidLine		= 0,
		/// <summary> - - - - - </summary>
		DashLine		= 1,
		/// <summary> . . . . . </summary> 
		DotLine			= 2, 
		/// <summary> - . - . - </summary>
		DashDotLine		= 3, 
		/// <summary> - . . - . . </summary>
		DashDotDotLine	= 4
	}

	/// <summary> Polygon Styles </summary>
	[Serializable]
	public enum eSymbolPolygonStyles
	{
		/// <summary> Nothing (Not Applicable) </summary>
		NoneFill			= 255, 
		/// <summary> Normal </summary>
		SolidFill			= 0, 
		/// <summary> Transparent </summary>
		TransparentFill		= 1, 
		/// <summary> Horizontal Hatch </summary>
		HorizontalFill		= 2, 
		/// <summary> Vertical Hatch </summary>
		VerticalFill		= 3, 
		/// <summary> / </summary>
		UpwardDiagonalFill	= 4,
		/// <summary> \ </summary>
		DownwardDiagonalFill= 5,
		/// <summary> + </summary>
		CrossFill			= 6,
		/// <summary> X </summary>
		DiagonalCrossFill	= 7,
		/// <summary> Light Color </summary>
		LightGrayFill		= 8,
		/// <summary> Middle Color </summary>
		GrayFill			= 9,
		/// <summary> Dark Color </summary>
		DarkGrayFill		= 10,
		/// <summary> Texture </summary>
		TextureFill			= 11
	}

	/// <summary> Symbol Types </summary>
	[Serializable]
	public enum eSymbolTypes 
	{
		/// <summary> Nothing (Not Applicable) </summary>
		NoneSymbol			= 0, 
		/// <summary> Points </summary>
		PointSymbol			= 1, 
		/// <summary> Lines </summary>
		LineSymbol			= 2, 
		/// <summary> Polygons </summary>
		PolygonSymbol		= 8, 
		/// <summary> Texts </summary>
		TextSymbol			= 16,
		/// <summary> Zprojects - Used in the display modes of Configuration Editor </summary>
		ZprojectSymbol		= 32,
		/// <summary> DTM - Used in the display modes of Configuration Editor </summary>
		ZmdtSymbol			= 64,
		/// <summary> Thematic - Used in the display modes of Configuration Editor </summary>
		ThematicSymbol		= 128,
		/// <summary> Picture - Used in the display modes of Configuration Editor </summary>
		PictureSymbol		= 256,
		/// <summary> Graph - Used in the display modes of Configuration Editor </summary>
		GraphSymbol			= 512,
		/// <summary> Complex - Used in the display modes of Configuration Editor </summary>
		ComplexSymbol		= 8092
	}

	/// <summary> Text Styles </summary>
	[Serializable]
	public enum eSymbolTextStyles
	{
		/// <summary> Nothing (Not Applicable) </summary>
		NoneText		= 255,
		/// <summary> Normal </summary>
		Normal			= 0, 
		/// <summary> LockedHeight </summary>
		LockedHeight	= 4 
	}
}
