/*
 * A controller tagged with a fixed GUID that takes its alias from a resource string and loads from
 * XML through the base controller, then searches for a reparcelation node.
 */
using System;
using LORVETEC.Controls.MapEngine;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using LORVETEC.Data;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan
{
	[Guid("75A50F68-D74F-40b0-A1E6-CA45E5F28CCC")]
	internal class cAltavanReparcelationController : cControllerBase
	{
		public cAltavanReparcelationController()
		{
			Alias = ResourceHelper.GetString("ReparcelatorAlias");
		}

		public override void LoadFromXML(LORVETEC.Persistency.ePersistencyContext oContext, XPathNavigator oNavigator)
		{
			// Shared controller settings load through the base before the descendant node search
			// below.
			base.LoadFromXML (oContext, oNavigator);

			System.Xml.XPath.XPathNavigator toNode = oNavigator.SelectSingleNode(".//ControladorReparcelación");
			if(toNode != null)
			{
			}
		}

	}
}
