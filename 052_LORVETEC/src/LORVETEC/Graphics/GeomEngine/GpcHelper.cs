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
		/// Forwards to Module1; steps is passed by reference so the callee can report back through
		/// it.
		/// </summary>
		public static int ConvertBitsToInt32(System.Byte[] pBytes, int iSrcStartIndex, ref int steps) {
			return Module1.pq(pBytes, iSrcStartIndex, ref steps);
		}

		public static long ConvertBitsToInt64(System.Byte[] pBytes, int iSrcStartIndex, ref int steps) {
			return Module1.pp(pBytes, iSrcStartIndex, ref steps);
		}

		public static byte[] ConvertByteTo8Bits(byte oByte) {
			return Module1.pr(oByte);
		}

		/// <summary>
		/// The buffer is supplied by the caller and written from iSrcStartIndex onward; the return
		/// value is whatever Module1 reports.
		/// </summary>
		public static int ConvertInt32ToBits(int iValue, byte[] pBufferBytes, int iSrcStartIndex) {
			return Module1.po(iValue, pBufferBytes, iSrcStartIndex);
		}

		public static int ConvertInt64ToBits(long iValue, byte[] pBufferBytes, int iSrcStartIndex) {
			return Module1.pn(iValue, pBufferBytes, iSrcStartIndex);
		}

		/// <summary>
		/// Copies the counts and pointers into the native struct. The buffers they point to are
		/// shared, not duplicated, so the caller's vertex and index memory must stay alive while
		/// the native struct is used.
		/// </summary>
		private static unsafe void FrGpcGeometry(_gpc_geometry source, gpc_geometry* geometry) {
			geometry->num_parts = source.num_parts;
			geometry->num_vertices = source.num_vertices;
			geometry->index_parts = source.index_parts;
			geometry->vertex = source.vertex;
			// _fill_ is always set to this same constant, whatever the source holds.
			geometry->_fill_ = 16777216;
		}

		/// <summary>
		/// The result shares the native vertex and index buffers with source. It is valid only as
		/// long as that memory is, for example until the geometry is freed.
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
