using System;
using System.CodeDom;
using System.Security.Cryptography;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Geometry kinds; values are persisted through serialization, so existing numbers must not be
	/// renumbered.
	/// </summary>
	[ Serializable ]  
	public enum eGeometryTypes
		{
		Null		= 0x0000,
		Point		= 0x0015,	// 21
		/// <summary>
		/// Implicit value 22, one above Point; inserting a member before Line shifts Line and
		/// Polygon.
		/// </summary>
		Line,					// 22
		Polygon,				// 23
		MultiElement,			// 24: element of a multi-part file (any kind of geometry)
		TextAligned				// 25: text laid along its own baseline (digitizer)
		};

	/// <summary>
	/// Bit flags combined with OR; each member must keep a distinct single bit. 64 bits wide: the
	/// low 32 are those a shapefile's .sbe keeps.
	/// </summary>
	[ Flags ]
	[ Serializable ]
	public enum eGeometryStates : long
		{
		None					= 0x00000000,
		Text					= 0x00000001,	// Text Geometry
		Cell					= 0x00000002,	// Complex Type 
		Circle					= 0x00000004,	// Circle Type
		Arc						= 0x00000008,	// Arc Type
		Curve					= 0x00000010,	// Curve Type

		Edited					= 0x00000020,	// Geometry was edited
		Deleted					= 0x00000040,
		Added					= 0x00000080,

		NeedFlushing			= 0x00000100,
		Hidded					= 0x00000200,	// Item hidden from the screen

		/// <summary>
		/// The Owns flags mark what this item allocated; only an item holding the flag should
		/// release that memory.
		/// </summary>
		OwnsSymbol				= 0x00000400,	// Memory allocated for symbolization

		OwnsZmdts				= 0x00000800,	// Memory allocated for ZMDTs 

		OwnsObjGL				= 0x00001000,	// Memory allocated for objGL 

		Pipelined				= 0x00002000,	// Item is Pipelined

		FreeObjGL				= 0x00004000,

		Transformed				= 0x00008000,	// State of Transformed

		Generalized				= 0x00010000,	// State of Generalized

		NeedFlushingA			= 0x00020000,

		VirtualPolygon			= 0x00040000,

		ControlRepeated			= 0x00080000,	// Error found again by a repeated quality control (ECF errors handler)

		// Map engine (057) rendering states
		BestForRender			= 0x00100000,	// Rendering info cached in the element's user data
		IsMultiPart				= 0x00200000,	// Multi-part element: its path is filled too
		ExtentFillInfo			= 0x00400000,	// Element holds extent fill info
		PendingExtentFillInfo	= 0x00800000,	// Extent fill info must be recomputed (z changed)
		Clipped					= 0x01000000,	// Element crosses quad cells: offered to every new cell
		RenderTypePending		= 0x02000000,	// Rendering resources pending: released on next pass
		NotArc					= 0x04000000,	// Line that is a closed ring: rendered as polygon
		IsNoGeomType			= 0x08000000,	// Rendered with no geometry type (as plain vertices)

		// Drawing states kept in a shapefile's .sbe (one 32-bit word per record)
		Drawable				= 0x10000000,
		Flipped					= 0x20000000,
		Labeled					= 0x40000000,
		Selected				= 0x80000000,

		// States above 32 bits (not kept in the .sbe)
		PostOnEdit				= 0x0000000100000000,
		MustRefreshDimension	= 0x0000000200000000,
		IsNameSet				= 0x0000000400000000,	// Element name was set
		IsStyled				= 0x0000000800000000,	// Element style was set
		Properties				= 0x0000001000000000,	// Element attributes were changed
		TableRow				= 0x0000002000000000,	// Record with no geometry (table row only)
		CandidateToClose		= 0x0000004000000000,	// Line whose first and last points are equal
		RuleElement				= 0x0000008000000000,	// Point kinds told apart by the exploder (029): rule,
		PolyRuleElement			= 0x0000010000000000,	// poly-rule
		PadElement				= 0x0000020000000000,	// and pad points
		Highlighted				= 0x0000040000000000,	// Item shown highlighted (digitizer rotation keeps text angles of selected or highlighted items)
		InvokedSketch			= 0x0000080000000000	// Element put in the sketch by its controllers, not drawn by the user
		};

	[ Serializable ] 
	public enum ePropertyTypes
		{
		Unknown					= 0x0000,
		Integer					= 0x0003,
		Double					= 0x0005,
		DateTime				= 0x0007,
		String					= 0x0008,
		Boolean					= 0x000B,

		IntegerP				= 0x000D,
		DoubleP					= 0x000F,
		Binary					= 0x0011,	// byte[]
		StringP					= 0x0012,

		/// <summary>
		/// Shares the value 0x0015 with eGeometryTypes.Point.
		/// </summary>
		Geometry				= 0x0015,
		Extent					= 0x0016,
		
		PropertyP				= 0x0032
		};

	[ Serializable ]  
	public enum eSpatialOperationTypes
		{
		/// <summary>
		/// Zero, so a default-initialized value means Difference.
		/// </summary>
		Difference				= 0x0000,
		Intersection			= 0x0001,
		ExclusiveOr				= 0x0002,
		Join					= 0x0003,
		Within					= 0x0004
		};

	/// <summary>
	/// How a run of points joins a line when it is added or inserted (cParts.Add/InsertRange).
	/// </summary>
	[ Serializable, Flags ]  
	public enum eLinearDivisionExtensionModes
		{
		None					= 0x0000,
		BackTo					= 0x0001,
		InFrontTo				= 0x0002
		};

	[ Serializable ]  
	public enum eSearchingModes
		{
		None					= 0x0000,
		Crosses					= 0x0001,
		Overlaps				= 0x0002,
		Contains				= 0x0003,
		Within					= 0x0004,
		Touches					= 0x0005
		};

	[ Serializable ]  
	public enum eSearchingClosestModes
		{
		/// <summary>
		/// Zero, so the default closest mode is MinimunDistance.
		/// </summary>
		MinimunDistance			= 0x0000,
		ProjectTo				= 0x0001,
		ProjectAndInsideTo		= 0x0002
		};
}
