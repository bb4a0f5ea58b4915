using System.Drawing;
using System.Drawing.Imaging;

namespace System
{
	/// <summary>
	/// This class contains some bitmap manipulation tools.
	/// </summary>
	internal sealed class BitmapHelper
	{
        /// <summary>
        /// Creates a bitmap from a file.
        /// </summary>
        /// <param name="sImageFile">Image file path.</param>
        /// <returns>The corresponding bitmap to sImageFile.</returns>
        public static Bitmap FromFile(string sImageFile)
        {
            // Copying into a new Bitmap and disposing the loaded image releases the lock GDI+
            // keeps on the file, so the file can be moved or deleted afterwards.
            Image oImage = Image.FromFile(sImageFile);
            Bitmap bm = new Bitmap(oImage);
            oImage.Dispose();
            return bm;
        }

        /// <summary>
        /// Creates a bitmap from a stream.
        /// </summary>
        /// <param name="oMstream">Image stream.</param>
        /// <returns>The corresponding bitmap to oMstream.</returns>
        public static Bitmap FromStream(System.IO.Stream oMstream)
        {
            // The copy does not depend on the stream, so the caller may close oMstream after this
            // returns.
            Image oImage = Image.FromStream(oMstream);
            Bitmap bm = new Bitmap(oImage);
            oImage.Dispose();
            return bm;
        }

        /// <summary>
        /// Returns a bitmap with the requested pixel format.
        /// </summary>
        /// <param name="bm">Source bitmap.</param>
        /// <param name="ePixelFormat">Requested pixel format.</param>
        /// <param name="bReleaseInputIfNeeded">True to dispose the source bitmap when a new one is created.</param>
        /// <returns>The source bitmap if it already has the format, otherwise a converted copy.</returns>
        public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
        {
            // When the format already matches, the same instance is returned and nothing is
            // disposed. Callers must not treat the result as a separate copy.
            if (bm.PixelFormat != ePixelFormat)
            {
                Rectangle oRect = new Rectangle(0, 0, bm.Width, bm.Height);
                Bitmap oNewBitmap = null;
                // An 8bpp indexed source is redrawn through Graphics. Graphics.FromImage throws
                // for indexed target formats, so ePixelFormat must not be indexed on this path.
                if (bm.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    oNewBitmap = new Bitmap(bm.Width, bm.Height, ePixelFormat);
                    Graphics oGraphics = Graphics.FromImage(oNewBitmap);
                    oGraphics.DrawImage(bm, 0, 0, bm.Width, bm.Height);
                    oGraphics.Dispose();
                }
                else
                {
                    // LockBits with a different format makes GDI+ convert into a temporary buffer.
                    // The wrapper bitmap shares that buffer, so Clone must copy it before
                    // UnlockBits releases it.
                    BitmapData oBitmapData = bm.LockBits(oRect, ImageLockMode.ReadOnly, ePixelFormat);
                    using (Bitmap oLockedView = new Bitmap(bm.Width, bm.Height, oBitmapData.Stride, ePixelFormat, oBitmapData.Scan0))
                        oNewBitmap = oLockedView.Clone(oRect, ePixelFormat);
                    bm.UnlockBits(oBitmapData);
                }
                // The input is disposed only when a new bitmap replaced it.
                if (bReleaseInputIfNeeded)
                    bm.Dispose();
                bm = oNewBitmap;
            }
            return bm;
        }
	}
}
