/*
 * Polygon record: contours stored as vertex lists, with a hole array and a key.
 */
namespace LORVETEC.Graphics.GeomEngine {
	using System.Runtime.CompilerServices;

	public class _gpc_polygon {

		public _gpc_polygon() {
		}

		public int key;

		public int num_contours;

		public int[] hole;

		public _gpc_vertex_list[] contour;
	}
}
