using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for eCentroidSearchingModes.
	/// </summary>
	[Serializable]
	public enum eCentroidSearchingModes
	{
		/// <summary>
		/// Within asks for a centroid lying inside the shape; Normal allows one outside it.
		/// </summary>
		Normal,
		Within
	}
}
