/*
 * Groups a server's layer table and its spatial references, both created empty on construction.
 */
using System.Collections;

namespace LORVETEC.Graphics.GeomEngine
{
	internal class cSdeServerInfo
	{
		public Hashtable SdeLayers = new Hashtable();
		public cSdeSpatialReferences SystemReferences = new cSdeSpatialReferences();

		public cSdeServerInfo()
		{
		}
	}
}
