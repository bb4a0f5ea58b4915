using System.Drawing;

namespace DalmeVik.Properties
{
	/// <summary>
	/// Las imágenes de la barra del selector de capas. No hay arte en el árbol: cada una es un
	/// hueco en blanco del tamaño de un botón.
	/// </summary>
	internal class Resources
	{
		internal static Bitmap properties
		{
			get { return new Bitmap(16, 16); }
		}

		internal static Bitmap layers_allon
		{
			get { return new Bitmap(16, 16); }
		}

		internal static Bitmap layers_alloff
		{
			get { return new Bitmap(16, 16); }
		}
	}
}
