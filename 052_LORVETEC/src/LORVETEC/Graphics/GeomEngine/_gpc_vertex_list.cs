/*
 * A vertex array paired with a count field for its length.
 */
namespace LORVETEC.Graphics.GeomEngine {
	public struct _gpc_vertex_list {

		public int num_vertices;

		public _gpc_vertex[] vertex;

	}

}
