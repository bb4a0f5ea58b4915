namespace SolnoNix.Properties
{
    /// <summary>
    /// Imágenes de los botones del seguidor GPS (SolnoNix.Properties.Resources). No hay arte en el
    /// árbol: cada imagen es null y el botón queda sin imagen.
    /// </summary>
    internal class Resources
    {
        internal static global::System.Drawing.Bitmap play { get { return null; } }
        internal static global::System.Drawing.Bitmap stop { get { return null; } }
        internal static global::System.Drawing.Bitmap Properties { get { return null; } }
        internal static global::System.Drawing.Bitmap centerView { get { return null; } }
        internal static global::System.Drawing.Bitmap centerViewAuto { get { return null; } }
    }
}
