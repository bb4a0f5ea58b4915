/*
 * Gathers the elements of every enabled loaded feature from the feature file's GIS data. Features
 * are read in the order GetLoadedFeatures returns them, and each one's elements are appended in
 * that order.
 */
using System.Collections.Generic;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Utils.GisEngine
{
	public static class MapEngine
	{
		public static cElements GetVisibleElements(c3dFeatureFile oFeatureFile)
		{
			List<int> lidFeatures = new List<int>();
			foreach (cMapFeature oFeature in oFeatureFile.GetLoadedFeatures())
			{
				if (oFeature.GetEnabled())
				{
					lidFeatures.Add(oFeature.Id);
				}
			}
			// The whole GIS file is converted to elements once, then filtered by each enabled id.
			cElements elms = oFeatureFile.GetGisFile().ToElements();
			int[] idFeatures = new int[lidFeatures.Count];
			idFeatures = lidFeatures.ToArray();
			cElements pRes = new cElements();
			for (int i = 0; i < idFeatures.Length; i++)
			{
				pRes.AddRange(elms.GetElements(idFeatures[i]));
			}
			return pRes;
		}
	}
}
