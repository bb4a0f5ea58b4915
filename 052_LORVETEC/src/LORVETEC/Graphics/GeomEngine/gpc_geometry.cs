namespace LORVETEC.Graphics.GeomEngine {
	using System.Runtime.InteropServices;

	/// <summary>
	/// The native helper's geometry (TcMgrInteropHelper GPC* calls): vertex points to num_vertices
	/// x,y,z doubles; index_parts to num_parts ints, each the end index (exclusive) of one part.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct gpc_geometry {
		public int num_vertices;
		public void* vertex;
		public int num_parts;
		public int* index_parts;
		public int _fill_;
	}
}
