/*
 * Values are six times the horizontal position plus the vertical one, e.g. RightCenter = 2*6+1 =
 * 13.
 */
using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for eAlignmentTypes.
	/// </summary>
	[Serializable]	    
  public enum eAlignmentTypes	: int
	{
		Unknown      = -1,
		LeftTop      = 0,
		LeftCenter   = 1,
		LeftBottom   = 2,
		CenterTop    = 6,
		CenterCenter = 7,
		CenterBottom = 8,
		RightTop     = 12,
		RightCenter  = 13,
		RightBottom  = 14,
	}
}
