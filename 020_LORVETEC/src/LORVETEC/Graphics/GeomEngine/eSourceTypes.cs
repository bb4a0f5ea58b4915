using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Kinds of source a recordset is opened from, as IGisRecordset.TypeOfSource tells them from
	/// the source name.
	/// </summary>
	[Serializable]
	public enum eSourceTypes
	{
		Unknown = 0,
		ShapeFile,		// .shp .shx .sbn
		DvssFile,		// .dvs
		DigiFile,		// .bin
		DgnsFile,		// .dgn
		DxfsFile,		// .dxf
		DwgsFile,		// .dwg
		MdtsFile,		// .mdt
		KmlsFile,		// .kml .kmz
		PxyzFile,		// .xyz
		GisDocument,	// .mdb, gisdocument=
		DbmsFile,		// .tcsde, dbmsfeature=
		GmdbFile,		// .tcmdb, gmdbfeature=
		GpntFile,		// .tcpnt, gpntfeature=
		HeightFile,		// .acw .bt .dem
		WebFile,		// featureservertype=
		Terrain,		// .ecw .jp2 .sid, rasterservertype=
		ImageFile,		// .bmp .jpg .gif .tga .png .tif
		ObjectFile,		// .3ds .wrl
		FiccFile,		// .a (.p .s .t .x)
		Quadric,		// quadrictype=
		MeshFile,		// .node .poly .smesh .stl
		Oracle,			// database sources the digitizer tells apart (no reader here: TypeOfSource never returns them)
		PostGIS,
		BGMK
	}
}
