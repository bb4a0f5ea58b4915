using System;
using System.Text.RegularExpressions;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Sistema de referencia de una definición WKT (la línea de un .prj).
	/// </summary>
	public class SystemReferences
	{
		/// <summary>
		/// El código EPSG del sistema es la última autoridad EPSG de la definición (la del sistema
		/// completo, las anteriores son de sus partes); 0 si no la lleva.
		/// </summary>
		public static int GetSystemSRS(string sWkt)
		{
			if (sWkt == null) return 0;
			MatchCollection oMatches = Regex.Matches(sWkt, "AUTHORITY\\[\\s*\"EPSG\"\\s*,\\s*\"?(\\d+)\"?\\s*\\]", RegexOptions.IgnoreCase);
			return oMatches.Count > 0 ? int.Parse(oMatches[oMatches.Count - 1].Groups[1].Value) : 0;
		}
	}
}
