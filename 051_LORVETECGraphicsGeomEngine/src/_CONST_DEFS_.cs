using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for _CONST_DEFS_.
	/// </summary>
	[Serializable]	    
	public struct _CONST_DEFS_  	
	{
		/// <summary>
		/// Marker value for "no value", shared by identifiers and heights; real data must never use
		/// -9999.
		/// </summary>
		public const int    null_ID   = -9999;
		public const int    null_IDFT = -9999;
		public const float  null_ZVAL = -9999F;
	}
}
