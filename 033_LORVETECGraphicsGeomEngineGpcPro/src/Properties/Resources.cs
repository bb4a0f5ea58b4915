/*
 * Exposes named bitmaps from the assembly's embedded resources through one lazily created
 * ResourceManager. Each property goes through GetBitmap, which asks the manager again on every
 * read, using the current UI culture, and casts the result.
 */
namespace TcGpcFieldComposer.Properties
{
    using System;

    /// <summary>
    /// Recursos del ensamblado TcGpcFieldComposer (imágenes de los botones de los editores de
    /// campos), leídos de TcGpcFieldComposer.Properties.Resources; una imagen ausente es null.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Created on the first ResourceManager access and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("TcGpcFieldComposer.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name)
        {
            // GetObject returns null for a name that is not in the resources; an entry that is not
            // a Bitmap makes the cast throw InvalidCastException.
            return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject(name)));
        }

        /// <summary>
        /// Each property's key string must match the resource name exactly, or that property
        /// returns null.
        /// </summary>
        internal static global::System.Drawing.Bitmap Contains { get { return GetBitmap("Contains"); } }
        internal static global::System.Drawing.Bitmap CopyHS { get { return GetBitmap("CopyHS"); } }
        internal static global::System.Drawing.Bitmap Crosses { get { return GetBitmap("Crosses"); } }
        internal static global::System.Drawing.Bitmap Formula { get { return GetBitmap("Formula"); } }
        internal static global::System.Drawing.Bitmap ImportList { get { return GetBitmap("ImportList"); } }
        internal static global::System.Drawing.Bitmap Overlaps { get { return GetBitmap("Overlaps"); } }
        internal static global::System.Drawing.Bitmap Refresh { get { return GetBitmap("Refresh"); } }
        internal static global::System.Drawing.Bitmap Touches { get { return GetBitmap("Touches"); } }
        internal static global::System.Drawing.Bitmap Within { get { return GetBitmap("Within"); } }
        internal static global::System.Drawing.Bitmap WithinCentroid { get { return GetBitmap("WithinCentroid"); } }
    }
}
