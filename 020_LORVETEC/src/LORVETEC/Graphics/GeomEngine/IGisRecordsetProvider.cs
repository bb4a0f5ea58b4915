using System;
using System.Collections;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Proveedor/driver Gis externo a la biblioteca, cargado de la DLL indicada con
	/// 'GisProvider=' en el nombre del fuente (IGisRecordset.RcstOfSourceGisProvider).
	/// </summary>
	public interface IGisRecordsetProvider
	{
		/// <summary>Crea el recordset para el dato ('FeatureName='/'SourceName=') y el resto de argumentos.</summary>
		IGisRecordset CreateRecordset(string sProgramData, Hashtable oProgramArgs);

		/// <summary>Indica si el proveedor sirve la clase de feature 'Capa.Clase'.</summary>
		bool SupportsFeature(string sFeatureClass);
	}
}
