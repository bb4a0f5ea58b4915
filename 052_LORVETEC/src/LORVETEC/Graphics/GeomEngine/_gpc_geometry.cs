/*
 * Managed record of a geometry: vertex pointer, vertex count, part count and part index pointer.
 */
namespace LORVETEC.Graphics.GeomEngine {
	using System.Runtime.CompilerServices;

	public class _gpc_geometry {
		public int num_vertices;

		public unsafe void* vertex;

		public int num_parts;

		public unsafe int* index_parts;
	}

}
