/*
 * Sets an element's feature id and, when it has a "feature" property, keeps that property's value
 * in step.
 */
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Utils.GisEngine
{
	public static class GeomEngine
	{
		public static void SetFeature(cElement oElement, int nNewFeature)
		{
			oElement.idFeature = nNewFeature;
			cProperty oProperty = oElement.GetProperty("feature");
			if (oProperty != null)
			{
				oProperty.Value = nNewFeature;
			}
		}
	}
}
