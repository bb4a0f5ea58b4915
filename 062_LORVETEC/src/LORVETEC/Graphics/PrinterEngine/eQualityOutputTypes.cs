namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Calidad de salida de los elementos de usuario al imprimir. El orden es el de la lista del
	/// editor (cTemplateEditorCtrl), que convierte índice y valor con un cast.
	/// </summary>
	public enum eQualityOutputTypes
	{
		SuperFine = 0,
		Normal = 1,
		Normal2 = 2,
		Highest = 3
	}
}
