/*
 * Declares the map engine's shared enumerations for snap methods, rendering passes, user tools and
 * shared-vertex editing, plus an internal two-float point struct; the snap and pass enums are bit
 * flags combined with bitwise OR.
 */
using System;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.Utilities;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
    #region Enumerations

	[Serializable]
	[Flags]
	public enum eSnapMethodTypes 
	{ 
		None = 0x00, 
		FinalVertex = 0x0001, 
		MiddleVertex = 0x0002, 
		Centroid = 0x0004, 
		ClosestTo = 0x0008, 
		Intersection = 0x0010, 
		PerpendicularTo = 0x0020, 
		PerpendicularFrom = 0x0040, 
        /// <summary>
        /// DirectionFrom is listed out of order at 0x1000, between LockedAngle 0x0800 and
        /// IgnoreFlags 0x8000, so every member still occupies its own single bit.
        /// </summary>
        DirectionFrom = 0x1000,
		LockedXY = 0x0080, 
		LockedZ = 0x0100, 
		LockedCoordZ = 0x0200,
		LockedDistance = 0x0400, 
		LockedAngle = 0x0800,
        IgnoreFlags = 0x8000,
        VirtualTracking = 0x10000
	};

    [Serializable]
    [Flags]
    public enum eRenderingPassModes
    {
        /// <summary>
        /// None is 0x0001 rather than zero, and All (0x007e = 0x02+0x04+0x08+0x10+0x20+0x40) covers
        /// every 2D and 3D pass but not the None bit.
        /// </summary>
        None = 0x0001,
        Polygons2D = 0x0002,
        Lines2D = 0x0004,
        Points2D =0x0008,
        Polygons3D = 0x0010,
        Lines3D = 0x0020,
        Points3D = 0x0040,
        All = 0x007e
    };

    public enum eUserToolTypes
    {
        None,
        ZoomWnd,
        ZoomIn,
        ZoomOut,
        ZoomPan,

        IdentifyByPoint,
        IdentifyByRect,
        IdentifyByCircle,
        IdentifyByLine,
        IdentifyByPolygon,

        MeasureByPoint,
        MeasureByLine,
        MeasureByPolygon,
        MeasureByAngle,
        SearchAttributes,

        /// <summary>
        /// Navigate is pinned to 20; SearchAttributes counts up from None to 14, leaving 15 through
        /// 19 unassigned.
        /// </summary>
        Navigate = 20,
    }

    [Serializable]
    public enum eSharedVertexTypes
    {
        None,
        ByCurrentFeature,
        ByFeatureSnappers
    }      

    #endregion

    #region Structures

    [Serializable]
    internal struct tPoint2F
    {
        public float x;
        public float y;
    };

    #endregion Structures
}
