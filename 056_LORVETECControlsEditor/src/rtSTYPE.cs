namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Tipo de sistema de referencia que devuelve SystemConverter.GetTransformSystemType: geográfico
	/// (grados), proyectado en pies o en metros. Indexa "Documents.MeasureUnits".
	/// </summary>
	internal enum rtSTYPE
	{
		INCDI_LATLON = 0,
		INCDI_ENGLISH = 1,
		INCDI_METRIC = 2
	}
}
