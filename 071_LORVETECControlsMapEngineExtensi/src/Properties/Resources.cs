using System.Drawing;

namespace LORVETEC.Controls.MapEngine.Extensions.Properties
{
	/// <summary>
	/// Imágenes de la barra de topología. El arte original no está en el árbol: cada imagen es un
	/// marcador en blanco del tamaño de un botón.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap Blank()
		{
			return new Bitmap(16, 16);
		}

		internal static Bitmap area_info { get { return Blank(); } }
		internal static Bitmap DoNotUseCentroids { get { return Blank(); } }
		internal static Bitmap GeneratePrecincts { get { return Blank(); } }
		internal static Bitmap HideAll { get { return Blank(); } }
		internal static Bitmap Properties { get { return Blank(); } }
		internal static Bitmap ShowArea { get { return Blank(); } }
		internal static Bitmap ShowConvexHull { get { return Blank(); } }
		internal static Bitmap ShowErrors { get { return Blank(); } }
		internal static Bitmap ShowIsles { get { return Blank(); } }
		internal static Bitmap ShowOpenLines { get { return Blank(); } }
		internal static Bitmap ShowPrecincts { get { return Blank(); } }
		internal static Bitmap UseCentroids { get { return Blank(); } }
	}
}
