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
		Polygon					// 23
		};

	/// <summary>
	/// Bit flags combined with OR; each member must keep a distinct single bit.
	/// </summary>
	[ Flags ]
	[ Serializable ]
	public enum eGeometryStates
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

		ControlRepeated			= 0x00080000	// Error found again by a repeated quality control (ECF errors handler)
		};

	[ Serializable ] 
	public enum ePropertyTypes
		{
		Unknown					= 0x0000,
		Integer					= 0x0003,
		Double					= 0x0005,
		String					= 0x0008,
		Boolean					= 0x000B,

		IntegerP				= 0x000D,
		DoubleP					= 0x000F,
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
