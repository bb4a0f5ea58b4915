using System;
using System.Collections;
using LORVETEC.Catalog.GeoSQL;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Filtra los registros de un recordset con una condición GeoSQL (sin 'where').
	/// </summary>
	public class GeoSQLFilter
	{
		/// <summary>
		/// Devuelve los elementos no borrados que cumplen la condición; con información de fuente
		/// relacionada, cada elemento lleva además sus atributos relacionados antes de evaluarse.
		/// </summary>
		public static cElements EvalSQL(string sSQLWhere, IGisRecordset oRecordset, cRelGeoDBInfo oGeoLkInfo)
		{
			cElements oResult = new cElements();
			ArrayList oDefs = GeoSQLHandler.ResolveSQLWhere(sSQLWhere).SQLDefs;
			for (int i = 0, n = oRecordset.GetRecordCount(); i < n; i++)
			{
				cElement oElement = new cElement();
				if (!oRecordset.GetElement(i, oElement, true) || (oElement.State & eGeometryStates.Deleted) != 0)
					continue;
				if (oGeoLkInfo != null)
					oGeoLkInfo.LoadLkElementProps(oElement);
				foreach (GeoSQLDefinition oDef in oDefs)
				{
					if (oDef.EvalSQL(oElement, null))
					{
						oResult.Add(oElement);
						break;
					}
				}
			}
			return oResult;
		}
	}
}
