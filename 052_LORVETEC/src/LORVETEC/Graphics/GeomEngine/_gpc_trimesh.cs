/*
 * Triangle mesh record: vertices, indexes, break codes and boundary vertices, each array paired
 * with its count field.
 */
namespace LORVETEC.Graphics.GeomEngine {
	using System.Runtime.CompilerServices;

	public class _gpc_trimesh {

		public int type;

		public int num_vertices;

		public _gpc_vertex[] vertex;

		public int num_indexes;

		public int[] indexes;

		public int num_breakcodes;

		public int[] breakcodes;

		public int num_vertices_boundary;

		public _gpc_vertex[] boundary;

	}

}
