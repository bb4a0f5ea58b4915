/*
 * A point with three double coordinates, declared in the order x, y, z.
 */
namespace LORVETEC.Graphics.GeomEngine {
	using System.Runtime.CompilerServices;

	public struct _gpc_vertex {

		public double x;

		public double y;

		public double z;

	}
}
