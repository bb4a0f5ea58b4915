using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for eEndLineCapBufferStyles.
	/// </summary>
	[Serializable]
	public enum eEndLineCapBufferStyles
	{
		/// <summary>
		/// Explicit values keep the number stored with serialized data stable.
		/// </summary>
		Round  = 0,
		Flat   = 1,
		Square = 2
	}
}
