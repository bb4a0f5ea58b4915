using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Componente (DLL de usuario) que da formato propio a los elementos y a la estructura de
	/// tabla de salida de una conversión (cGisConverter 'GisFormatter=', cFamilyGroupFile).
	/// </summary>
	public abstract class IGisFileFormatter
	{
		/// <summary>Devuelve el elemento de salida para un elemento leído del fichero de entrada.</summary>
		public abstract cElement MakeMyFormat(cElement oElement, cGisFile oInputFile);

		/// <summary>Devuelve la estructura de tabla de salida para la del fichero de entrada.</summary>
		public abstract cFieldsDef MakeMyFormat(cFieldsDef oTableDef, cGisFile oInputFile);

		/// <summary>Devuelve las propiedades de salida para las de un elemento de entrada.</summary>
		public abstract cProperty[] MakeMyFormat(cProperty[] pProperties, cGisFile oInputFile);
	}
}
