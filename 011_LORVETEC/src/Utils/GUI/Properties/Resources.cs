/*
 * Supplies the GUI controls' images as new, fully transparent bitmaps of fixed sizes. Each
 * property getter calls Blank, so every read allocates a new Bitmap rather than returning a shared
 * one.
 */
using System.Drawing;

namespace LORVETEC.Utils.GUI.Properties
{
	/// <summary>
	/// Imágenes de los controles GUI. El arte original no está en el árbol: cada imagen es un
	/// marcador en blanco del tamaño que esperan los controles.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// new Bitmap(width, height) uses 32-bit ARGB with every pixel transparent. The caller owns
		/// the returned object and should dispose it, and two reads of one property never return
		/// the same instance.
		/// </summary>
		private static Bitmap Blank(int nWidth, int nHeight)
		{
			return new Bitmap(nWidth, nHeight);
		}

		/// <summary>
		/// Most images are 16 by 16. The exceptions are the 300 by 48 banner, the three 7 by 4
		/// arrows, the 32 by 32 EditBig, and the 9 by 9 plus and minus signs.
		/// </summary>
		internal static Bitmap Check { get { return Blank(16, 16); } }
		internal static Bitmap CheckAll2 { get { return Blank(16, 16); } }
		internal static Bitmap CheckNone2 { get { return Blank(16, 16); } }
		internal static Bitmap CheckSwitch2 { get { return Blank(16, 16); } }
		internal static Bitmap CoordinateInputBoxBanner { get { return Blank(300, 48); } }
		internal static Bitmap CopyHS { get { return Blank(16, 16); } }
		internal static Bitmap Document { get { return Blank(16, 16); } }
		internal static Bitmap DoubleDownSimple { get { return Blank(16, 16); } }
		internal static Bitmap DoubleLeft { get { return Blank(16, 16); } }
		internal static Bitmap DoubleRight { get { return Blank(16, 16); } }
		internal static Bitmap DoubleUpSimple { get { return Blank(16, 16); } }
		/// <summary>
		/// Repeated reads of one property, such as on every paint, each create another GDI+ bitmap.
		/// </summary>
		internal static Bitmap DropDownArrowDisabled { get { return Blank(7, 4); } }
		internal static Bitmap DropDownArrowNormal { get { return Blank(7, 4); } }
		internal static Bitmap DropUpArrowNormal { get { return Blank(7, 4); } }
		internal static Bitmap EditBig { get { return Blank(32, 32); } }
		internal static Bitmap EditSmall2 { get { return Blank(16, 16); } }
		internal static Bitmap FolderOpened { get { return Blank(16, 16); } }
		internal static Bitmap helpSmall { get { return Blank(16, 16); } }
		internal static Bitmap Left { get { return Blank(16, 16); } }
		internal static Bitmap LightiningSmall { get { return Blank(16, 16); } }
		internal static Bitmap MinusSimple { get { return Blank(9, 9); } }
		internal static Bitmap NewGuidSmall { get { return Blank(16, 16); } }
		internal static Bitmap PlusSimple { get { return Blank(9, 9); } }
		internal static Bitmap Right { get { return Blank(16, 16); } }
		internal static Bitmap Select { get { return Blank(16, 16); } }
		internal static Bitmap Splitter { get { return Blank(16, 16); } }
		internal static Bitmap strike { get { return Blank(16, 16); } }
		internal static Bitmap strike2 { get { return Blank(16, 16); } }
		internal static Bitmap Tick3 { get { return Blank(16, 16); } }
		internal static Bitmap Tick4 { get { return Blank(16, 16); } }
		internal static Bitmap Uncheck { get { return Blank(16, 16); } }
		internal static Bitmap Up { get { return Blank(16, 16); } }
	}
}
