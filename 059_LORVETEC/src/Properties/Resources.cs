namespace cZenvaRa.Properties
{
    using System.Drawing;

    /// <summary>
    /// Imágenes de la barra de herramientas y del menú del navegador NaCU1. No hay arte en el
    /// árbol: cada imagen es un marcador en blanco de 16x16.
    /// </summary>
    internal class Resources
    {
        private static Bitmap Blank() { return new Bitmap(16, 16); }

        internal static Bitmap SelectRect { get { return Blank(); } }
        internal static Bitmap SelectPoly { get { return Blank(); } }
        internal static Bitmap BuildingHollow { get { return Blank(); } }
        internal static Bitmap Building { get { return Blank(); } }
        internal static Bitmap Strike2Shadow { get { return Blank(); } }
        internal static Bitmap Filter { get { return Blank(); } }
        internal static Bitmap Tree { get { return Blank(); } }
        internal static Bitmap iexplorer { get { return Blank(); } }
        internal static Bitmap centerView { get { return Blank(); } }
        internal static Bitmap AltavanSmall { get { return Blank(); } }
        internal static Bitmap Find { get { return Blank(); } }
    }
}
