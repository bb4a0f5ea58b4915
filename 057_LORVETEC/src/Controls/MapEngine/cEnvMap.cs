/*
 * Defines fog hint and fog formula choices, notification codes, and internal per-object state
 * flags. The notification codes are laid out in numbered blocks for objects, features, symbols,
 * map nodes, view-level events and queries, so each block can grow without shifting the values of
 * the others.
 */
using System;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Utilities;

namespace LORVETEC.Controls.MapEngine
{
    #region Enumerations

    [Serializable]
	public enum eFogHintTypes
	{
        Normal,
        Nicest,
	};

	[Serializable]
	public enum eFogTypes
	{
		Linear,
		Exponential,
		Exponential2,
	};

    [Serializable]
    public enum eNotifyCodes
    {
       None,
       ObjectAdded,
       ObjectRemoved,
       ObjectOnOff, 
       ObjectSymbChanged,
       ObjectOpened,
       ObjectClosing,
       ObjectClosed,
       ObjectSaved,
       
       /// <summary>
       /// Restarts at 10 after ObjectSaved ends at 8, leaving 9 unused.
       /// </summary>
       FeatureAdded = 10,
       FeatureOnOff, 
       FeatureSymbChanged,
       FeatureReset,

       SymbolOnOff = 20, 
       SymbolSymbChanged,
       
       MapNodeOnOff = 30,
       
       /// <summary>
       /// View-level codes start at 90, and the query-style codes below jump to 150.
       /// </summary>
       NeedInvalidate = 90,
       CameraStateChanged,
       NewWorkspace,
       NewCamera,
       
       GetMapWindowOwner = 150,
        WorkspacePrepareControl,
        GetMapLayer
    }

    [Serializable]
    [Flags]
    internal enum eObjectFlags
    {
        /// <summary>
        /// InitAll (0x0f) is the union of InitVertices through InitGorgExtent (1+2+4+8);
        /// InitGorgFixing and the Init flags from 0x00020000 upward are not part of it.
        /// </summary>
        InitNone      = 0x00,
        InitVertices  = 0x01,
        InitExtent    = 0x02,
        InitZoffExtent= 0x04,
        InitGorgExtent= 0x08,
        InitAll       = 0x0f,
        InitGorgFixing= 0x10,

        /// <summary>
        /// Bits 0x0020 through 0x0200 are unassigned, so the next flag group starts at 0x0400.
        /// </summary>
        OwnsObjGL	    = 0x0400,
		Pipelined	= 0x0800,
		FreeObjGL	= 0x1000,
		RenderingShadow = 0x2000,

        // test state for ECF/MAP geometries
        UnavaliableData     = 0x4000,
        CheckingEquivsPT    = 0x8000,

        // request to reload geometry asynchronously
        AsyncReloading= 0x00010000,

        // state of the object's pieces (cleared to have them built again)
        InitPosition        = 0x00020000,
        InitAttributes      = 0x00040000,
        InitPolymap         = 0x00080000,
        InitNoGeometry      = 0x00100000,
        InitMetadata        = 0x00200000,
        InitResources       = 0x00400000,
        InitRenderer        = 0x00800000,
        InitError           = 0x01000000,
        UpdatedToTerrain    = 0x02000000,
        NeedsTransform      = 0x04000000,
        NeedsProjectsZ      = 0x08000000,
        /// <summary>
        /// The highest bit in use, still below the sign bit of the int underlying type.
        /// </summary>
        flgManualCoordSystem= 0x10000000,
    }

    #endregion    
}
