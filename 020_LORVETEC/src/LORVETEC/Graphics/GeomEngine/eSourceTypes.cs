using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Clases de fuente de datos que reconoce IGisRecordset.TypeOfSource a partir del nombre.
	/// </summary>
	[Serializable]
	public enum eSourceTypes
	{
		Unknown = 0,
		ShapeFile,
		DvssFile,
		DigiFile,
		DgnsFile,
		DxfsFile,
		DwgsFile,
		MdtsFile,
		KmlsFile,
		PxyzFile,
		GisDocument,
		DbmsFile,
		GmdbFile,
		GpntFile,
		HeightFile,
		WebFile,
		Terrain,
		ImageFile,
		ObjectFile,
		FiccFile,
		Quadric,
		MeshFile
	}
}
