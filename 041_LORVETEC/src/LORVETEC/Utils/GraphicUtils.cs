using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Common useful methods for application and plugin development.
    /// </summary>
    static class GraphicUtils
    {
        /// <summary>
        /// Konvertiert ein Image in ein Icon
        /// </summary>
        /// <param name="oImage"></param>
        /// <returns></returns>
        public static Icon ConvertToIcon(Image oImage)
        {
            Icon oIcon = null;
            if (oImage != null)
            {
                Bitmap oBitmap = oImage as Bitmap;
                if (oBitmap == null)
                {
                    // A non-Bitmap image is copied into a new Bitmap because only Bitmap exposes
                    // GetHicon.
                    oBitmap = new Bitmap(oImage);
                }
                // GetHicon creates a native icon handle that Icon.FromHandle does not take
                // ownership of, so disposing the Icon does not release it.
                oIcon = Icon.FromHandle(oBitmap.GetHicon());
            }
            return oIcon;
        }

        /// <summary>
        /// Konvertiert ein Image in ein Icon und skaliert es auf die gewünschte Größe.
        /// </summary>
        /// <param name="oImage"></param>
        /// <returns></returns>
        public static Icon ConvertToIcon(Image oImage, int w, int h)
        {
            Icon oIcon = null;
            if (oImage != null)
            {
                Bitmap oBitmap = oImage as Bitmap;
                if (oBitmap == null)
                {
                    oBitmap = new Bitmap(oImage);
                }
                if ((oBitmap.Width != w) || (oBitmap.Height != h))
                {
                    // Scaling ignores aspect ratio; the bitmap is stretched to exactly w by h.
                    oBitmap = new Bitmap(oBitmap, w, h);
                }
                oIcon = Icon.FromHandle(oBitmap.GetHicon());
            }
            return oIcon;
        }
        
        /// <summary>
        /// Replace the old color with the new color
        /// </summary>
        public static void ReplaceColor(Bitmap oBitmap, Color oOldColor, Color oNewColor)
        {
            for (int i = 0; i < oBitmap.Width; i++)
            {
                for (int j = 0; j < oBitmap.Height; j++)
                {
                    Color oColor = oBitmap.GetPixel(i, j);
                    // Alpha is compared too, so a colour that differs only in transparency is left
                    // alone. GetPixel and SetPixel per pixel make this slow for large bitmaps.
                    if (GraphicUtils.Equals(oColor, oOldColor))
                    {
                        oBitmap.SetPixel(i, j, oNewColor);
                    }
                }
            }            
        }
        
        /// <summary>
        /// Checks if two colors are equal.
        /// </summary>
        public static bool Equals(Color oColor1, Color oColor2)
        {
            // Compares only ARGB channels; Color.Equals would also compare names, so Color.Red and
            // an ARGB value equal to it would differ.
            return  oColor1.R == oColor2.R &&
                    oColor1.G == oColor2.G &&
                    oColor1.B == oColor2.B &&
                    oColor1.A == oColor2.A;
        }
        
        /// <summary>
        /// Clears the Bitmap.
        /// </summary>
        public static void ClearBitmap(Bitmap oBitmap)
        {
            System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oBitmap);
            // Every pixel becomes fully transparent; on a pixel format without alpha this shows as
            // black.
            oGraphics.Clear(Color.Transparent);
        }
        
        /// <summary>
        /// Paints an image with Transparency.
        /// </summary>
        public static void DrawImage(System.Drawing.Graphics oGraphics, Image oImage, System.Drawing.Point oPoint)            
        {
            // The image's own size is passed explicitly so it is not rescaled by DPI differences
            // between the image and the target.
            oGraphics.DrawImage(oImage, oPoint.X, oPoint.Y, oImage.Width, oImage.Height);
        }
    }
}
