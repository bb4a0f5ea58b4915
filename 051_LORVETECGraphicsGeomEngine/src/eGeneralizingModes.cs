using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for eGeneralizingModes.
	/// </summary>
	[Serializable]
	public enum eGeneralizingModes
	{
		/// <summary>
		/// Chord, tube, or both combined as the simplification criterion.
		/// </summary>
		ChordTube,
		Chord,
		Tube
	}
}
