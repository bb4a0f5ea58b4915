using System;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Kinds of thematic classification: one exact value, a range of values, or user data.
	/// </summary>
	[Serializable]
	public enum eThematicTypes
	{
		/// <summary> Exact Value </summary>
		ExactValue  = 0,
		/// <summary> Range of Values </summary>
		RangeValues = 1,
		/// <summary> User Data  </summary>
		UserData	= 2
	}
}
