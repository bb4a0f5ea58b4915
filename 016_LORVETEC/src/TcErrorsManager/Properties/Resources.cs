using System.Drawing;

namespace TcErrorsManager.Properties
{
	/// <summary>
	/// Imágenes del manager de errores (barra de herramientas e iconos de estado). El arte original
	/// no está en el árbol: cada imagen es un marcador en blanco de 16x16.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap Blank()
		{
			return new Bitmap(16, 16);
		}

		internal static Bitmap centerView2 { get { return Blank(); } }
		internal static Bitmap Clean { get { return Blank(); } }
		internal static Bitmap DeleteClickArrow { get { return Blank(); } }
		internal static Bitmap DeleteClickRect { get { return Blank(); } }
		internal static Bitmap error2 { get { return Blank(); } }
		internal static Bitmap eye { get { return Blank(); } }
		internal static Bitmap eyeStriked { get { return Blank(); } }
		internal static Bitmap Filter { get { return Blank(); } }
		internal static Bitmap ImportList { get { return Blank(); } }
		internal static Bitmap InfoSmall2 { get { return Blank(); } }
		internal static Bitmap SaveAllSmall { get { return Blank(); } }
		internal static Bitmap SelectClickArrow { get { return Blank(); } }
		internal static Bitmap strike2 { get { return Blank(); } }
		internal static Bitmap Tick5 { get { return Blank(); } }
		internal static Bitmap undo { get { return Blank(); } }
		internal static Bitmap warningSmall2 { get { return Blank(); } }
	}
}
