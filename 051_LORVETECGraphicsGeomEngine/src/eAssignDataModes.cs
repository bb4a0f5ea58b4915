using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for eAssignDataModes.
	/// </summary>
	[Serializable]	    
	public enum eAssignDataModes
	{
    /// <summary>
    /// How data is taken over: not at all, by sharing the same instance, or as an independent copy.
    /// </summary>
    None,
    Reference,
    Clone,
  }
}
