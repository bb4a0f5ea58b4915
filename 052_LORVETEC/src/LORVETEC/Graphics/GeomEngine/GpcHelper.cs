/*
 * Wraps native geometry routines for clipping, buffering, convex hull and triangle strips, moving
 * cParts data to and from native memory. Each geometry method nests WithGeometry around
 * CallNative. WithGeometry pins the input's points and part end indexes into a gpc_geometry for
 * the length of the call. CallNative initialises a result geometry, runs the native call, copies
 * the result into a new cParts and always frees the native result. Results leave the anonymous
 * methods through captured locals and one-element int arrays. The conversion methods only forward
 * to SdeBinaryIntegers.
 */
namespace LORVETEC.Graphics.GeomEngine {

	using System;
	using System.Runtime.InteropServices;
	using LORVETEC;

	public sealed class GpcHelper {

		public GpcHelper() {
		}

		#region Native declaration

		// TcMgrInteropHelper
		[DllImport("TcMgrInteropHelper.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern unsafe void GPCClipGeometry(int operation, void* subject, void* clipper, void* result, double Tolerance, int bFixingPolygons, int* pInsertionCount);

		// TcMgrInteropHelper
		[DllImport("TcMgrInteropHelper.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern unsafe void GPCInitGeometry(void* geometry);

		// TcMgrInteropHelper
		[DllImport("TcMgrInteropHelper.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern unsafe void GPCFreeGeometry(void* geometry);

		// TcMgrInteropHelper
		[DllImport("TcMgrInteropHelper.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern unsafe void GPCBuffGeometry(int subjectType, void* subject, double distance, int quadrantSegments, int enumEndCapStyles, int* resultType, void* result);

		// TcMgrInteropHelper
		[DllImport("TcMgrInteropHelper.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern unsafe void GPCConvexHull(int subjectType, void* subject, int* resultType, void* result);

		// TcMgrInteropHelper
		[DllImport("TcMgrInteropHelper.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern unsafe void GPCTristripGeometry(void* subject, void* result);

		#endregion

		/// <summary>
		/// Clips subject by clipper (operation: eSpatialOperationTypes value); null when nothing is left.
		/// </summary>
		public static unsafe cParts ClipGeometry(eSpatialOperationTypes eOperation, cParts oSubject, cParts oClipper, double dTolerance) {
			// Assigned inside the innermost anonymous method, and left null when the native result
			// has no vertices.
			cParts oResult = null;
			// One-element array, so the native call can write through a pointer pinned only while
			// it runs.
			int[] pInsertions = new int[1];
			// The subject is pinned outermost and the clipper inside it, so both stay fixed while
			// the native clip runs.
			WithGeometry(oSubject, delegate(gpc_geometry* subject) {
				WithGeometry(oClipper, delegate(gpc_geometry* clipper) {
					oResult = CallNative(delegate(gpc_geometry* result) {
						fixed (int* pCount = pInsertions)
							GPCClipGeometry((int)eOperation, subject, clipper, result, dTolerance, 1, pCount);
					});
				});
			});
			return oResult;
		}

		/// <summary>
		/// Buffer of a geometry of type eType (eGeometryTypes value); eResultType gets the type built.
		/// iQuadrantSegments and eEndCap (eEndLineCapBufferStyles value) are handed on as given.
		/// </summary>
		public static unsafe cParts BuffGeometry(eGeometryTypes eType, cParts oSubject, double dDistance, int iQuadrantSegments, eEndLineCapBufferStyles eEndCap, out eGeometryTypes eResultType) {
			cParts oResult = null;
			// Receives the native call's result type through a pinned pointer.
			int[] pResultType = new int[1];
			WithGeometry(oSubject, delegate(gpc_geometry* subject) {
				oResult = CallNative(delegate(gpc_geometry* result) {
					fixed (int* pType = pResultType)
						GPCBuffGeometry((int)eType, subject, dDistance, iQuadrantSegments, (int)eEndCap, pType, result);
				});
			});
			// Read after the callbacks return; if the native call writes nothing, the cast yields
			// the enum value for 0.
			eResultType = (eGeometryTypes)pResultType[0];
			return oResult;
		}

		public static unsafe cParts ConvexHull(eGeometryTypes eType, cParts oSubject, out eGeometryTypes eResultType) {
			cParts oResult = null;
			int[] pResultType = new int[1];
			WithGeometry(oSubject, delegate(gpc_geometry* subject) {
				oResult = CallNative(delegate(gpc_geometry* result) {
					fixed (int* pType = pResultType)
						GPCConvexHull((int)eType, subject, pType, result);
				});
			});
			eResultType = (eGeometryTypes)pResultType[0];
			return oResult;
		}

		/// <summary>
		/// Triangle strips covering a polygon, one part per strip.
		/// </summary>
		public static unsafe cParts TristripGeometry(cParts oSubject) {
			cParts oResult = null;
			// Same pattern as ConvexHull, but with no result type to report.
			WithGeometry(oSubject, delegate(gpc_geometry* subject) {
				oResult = CallNative(delegate(gpc_geometry* result) {
					GPCTristripGeometry(subject, result);
				});
			});
			return oResult;
		}

		/// <summary>
		/// The pointer is valid only during the call, because the geometry lives on the stack over
		/// pinned arrays.
		/// </summary>
		private unsafe delegate void GeometryHandler(gpc_geometry* geometry);

		/// <summary>
		/// Hands the native call a view of the geometry: its points pinned in place and the end index
		/// of each part.
		/// </summary>
		private static unsafe void WithGeometry(cParts oGeometry, GeometryHandler fnHandler) {
			int iNumParts = oGeometry.GetSafeNumParts();
			// Holds at least one slot so fixed always pins a real array; with 0 parts the pointer
			// is still valid and num_parts is 0.
			int[] pIndexes = new int[System.Math.Max(iNumParts, 1)];
			for (int i = 0; i < iNumParts; i++)
				pIndexes[i] = (oGeometry.pIxParts != null && oGeometry.NumParts >= 2) ? oGeometry.pIxParts[i] : oGeometry.NumPoints;
			// A null point array is replaced by a one-element placeholder to pin; num_vertices is
			// then set to 0, so the native side sees no points.
			tPoint3D[] pPoints = oGeometry.pPoints ?? new tPoint3D[1];
			fixed (tPoint3D* pVertex = pPoints)
			fixed (int* pIndex = pIndexes) {
				_gpc_geometry source = new _gpc_geometry();
				source.num_vertices = oGeometry.pPoints == null ? 0 : oGeometry.NumPoints;
				source.vertex = pVertex;
				source.num_parts = iNumParts;
				source.index_parts = pIndex;
				gpc_geometry geometry;
				// Copies only pointers and counts, so the pinned arrays must outlive the handler
				// call below.
				FrGpcGeometry(source, &geometry);
				// The handler must not keep the pointer after returning, since the arrays are
				// unpinned when the fixed block ends.
				fnHandler(&geometry);
			}
		}

		/// <summary>
		/// Runs the native call on a result geometry and copies it out before freeing it; null when
		/// the result is empty.
		/// </summary>
		private static unsafe cParts CallNative(GeometryHandler fnCall) {
			gpc_geometry result;
			// Initialised before the try, so the finally always frees a geometry the native side
			// has set up.
			GPCInitGeometry(&result);
			try {
				fnCall(&result);
				_gpc_geometry oResult = ToGpcGeometry(&result);
				// A zero or negative vertex count yields null; the finally still frees the native
				// result.
				if (oResult.num_vertices <= 0)
					return null;
				cParts oParts = new cParts();
				oParts.NumPoints = oResult.num_vertices;
				// Vertices are copied into managed memory so the result survives GPCFreeGeometry.
				oParts.pPoints = new tPoint3D[oResult.num_vertices];
				tPoint3D* pVertex = (tPoint3D*)oResult.vertex;
				for (int i = 0; i < oResult.num_vertices; i++)
					oParts.pPoints[i] = pVertex[i];
				// Only results with two or more parts get pIxParts, matching WithGeometry, which
				// treats fewer than two parts as one part ending at NumPoints.
				if (oResult.num_parts >= 2) {
					oParts.NumParts = oResult.num_parts;
					oParts.pIxParts = new int[oResult.num_parts];
					for (int i = 0; i < oResult.num_parts; i++)
						oParts.pIxParts[i] = oResult.index_parts[i];
				}
				return oParts;
			} finally {
				// Runs on normal return, on the early null return and on exceptions.
				GPCFreeGeometry(&result);
			}
		}

		/// <summary>
		/// Forwards to SdeBinaryIntegers; steps is passed by reference so the callee can report back through
		/// it.
		/// </summary>
		public static int ConvertBitsToInt32(System.Byte[] pBytes, int iSrcStartIndex, ref int steps) {
			return SdeBinaryIntegers.ReadInt32(pBytes, iSrcStartIndex, ref steps);
		}

		public static long ConvertBitsToInt64(System.Byte[] pBytes, int iSrcStartIndex, ref int steps) {
			return SdeBinaryIntegers.ReadInt64(pBytes, iSrcStartIndex, ref steps);
		}

		public static byte[] ConvertByteTo8Bits(byte oByte) {
			return SdeBinaryIntegers.ToBits(oByte);
		}

		/// <summary>
		/// The buffer is supplied by the caller and written from iSrcStartIndex onward; the return
		/// value is whatever SdeBinaryIntegers reports.
		/// </summary>
		public static int ConvertInt32ToBits(int iValue, byte[] pBufferBytes, int iSrcStartIndex) {
			return SdeBinaryIntegers.WriteInt32(iValue, pBufferBytes, iSrcStartIndex);
		}

		public static int ConvertInt64ToBits(long iValue, byte[] pBufferBytes, int iSrcStartIndex) {
			return SdeBinaryIntegers.WriteInt64(iValue, pBufferBytes, iSrcStartIndex);
		}

		/// <summary>
		/// Shallow copy of counts and pointers; no vertex data is duplicated.
		/// </summary>
		private static unsafe void FrGpcGeometry(_gpc_geometry source, gpc_geometry* geometry) {
			geometry->num_parts = source.num_parts;
			geometry->num_vertices = source.num_vertices;
			geometry->index_parts = source.index_parts;
			geometry->vertex = source.vertex;
			geometry->_fill_ = 16777216;
		}

		/// <summary>
		/// Shallow copy whose pointers still refer to native memory, so they must be read before
		/// GPCFreeGeometry.
		/// </summary>
		private static unsafe _gpc_geometry ToGpcGeometry(gpc_geometry* source) {
			_gpc_geometry gpc_Geometry;
			gpc_Geometry = new _gpc_geometry();

			gpc_Geometry.num_parts = source->num_parts;
			gpc_Geometry.num_vertices = source->num_vertices;
			gpc_Geometry.index_parts = source->index_parts;
			gpc_Geometry.vertex = source->vertex;

			return gpc_Geometry;
		}

	}

}
