using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace System
{
	/// <summary>
	/// Helpers for loading bitmaps and converting their pixel formats.
	/// </summary>
	internal sealed class BitmapHelper
	{
		#region Public methods

		public static Bitmap FromFile(string sImageFile)
		{
			Bitmap bm = (Bitmap)System.Drawing.Image.FromFile(sImageFile);
			// Converts indexed formats to 24-bit RGB, because GDI+ can't create a Graphics over an
			// indexed bitmap.
			if (bm.PixelFormat == PixelFormat.Format1bppIndexed || bm.PixelFormat == PixelFormat.Format4bppIndexed ||
				bm.PixelFormat == PixelFormat.Format8bppIndexed)
				bm = FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);
			return bm;
		}

		public static Bitmap FromStream(Stream oMstream)
		{
			//se lee el bmp como un Image para mantener la transparencia
			return (Bitmap)System.Drawing.Image.FromStream(oMstream, false, false);
		}


		/// <summary>
		/// Create a new image by drawing a text label over the background. For example,
		/// you can use it to create an image for a PictureParams instance.
		/// The default Font is Arial Black 24 pts.
		/// </summary>
		/// <param name="oImageSize"></param>
		/// <param name="sTextLabel"></param>
		/// <param name="oBackground"></param>
		/// <returns></returns>
		public static Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
		{
			Bitmap bm = new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);

			using (Graphics g = Graphics.FromImage(bm))
			{
				g.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);

				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;

				// The font is created on every call.
				Font oFont = new Font("Arial Black", 24);
				g.DrawString(sTextLabel, oFont, Brushes.Black, new Rectangle(Point.Empty, oImageSize), sf);
			}
			return bm;
		}


		public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		{
			// When the formats already match, the same instance is returned and it is never
			// released.
			if (bm.PixelFormat != ePixelFormat)
			{
				Bitmap bmNew = new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using (Graphics g = Graphics.FromImage(bmNew))
				{
					Exception oError;
					try
					{
						g.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						// The using block disposes g again after this; a second Dispose has no
						// effect.
						g.Dispose();
					}
					catch (OutOfMemoryException oOutOfMemoryException)
					{
						// Fallback: re-encode the source as JPEG in memory, then decode it into a
						// bitmap that doesn't depend on the source file.
						oError = oOutOfMemoryException;

						// An instance of OutOfMemoryException is thrown if the bitmap is opened
						// directly from the graphic object or image from a file or the access
						// is denied to the file. A call to Save is then made that requests
						// save in the JPG format by hard-coding.

						g.Dispose(); // we have to dispose because the file on which bitmap
						//is based is in use. If disposed file will be free

						// Now we need to get an encoder that supports the mime type jpeg.
						ImageCodecInfo oICI = GetEncoderInfo("image/jpeg");

						// here we set the colour depth that we desire
						System.Drawing.Imaging.Encoder oEncoder = System.Drawing.Imaging.Encoder.ColorDepth;

						EncoderParameters oEncoderParams = new EncoderParameters(1);
						EncoderParameter oEncoderParam =
							new EncoderParameter(oEncoder, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						oEncoderParams.Param[0] = oEncoderParam;

						bmNew.Dispose();
						MemoryStream memoryStream = new MemoryStream();
						bm.Save(memoryStream, oICI, oEncoderParams);
						if (bReleaseInputIfNeeded && bm != null) { bm.Dispose(); bm = null; }

						// Bitmap built from a stream needs that stream to stay alive for the
						// bitmap's lifetime, so bmNew is copied from it before the stream is closed.
						memoryStream.Position = 0;
						using (Bitmap bmDecoded = new Bitmap(memoryStream))
						{
							bmNew = new Bitmap(bmDecoded); // Create new Bitmap without dependency to original file
						}
						memoryStream.Close(); // memoryStream is redundant for this purpose and must be
						//closed else it is just consuming memory
					}
				}
				// In the fallback branch bm was already set to null, so it isn't disposed twice.
				if (bReleaseInputIfNeeded && bm != null)
					bm.Dispose();
				bm = bmNew;
			}
			return bm;
		}


		#endregion Public methods

		#region Utilities

		/// <summary>
		/// Formats not listed here fall back to 24 bits.
		/// </summary>
		public static int GetPixelFormatBits(PixelFormat ePixelFormat)
		{
			switch(ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed: return 1;
				case PixelFormat.Format4bppIndexed: return 4;
				case PixelFormat.Format8bppIndexed: return 8;
				case PixelFormat.Format16bppRgb555: return 16;
				case PixelFormat.Format16bppRgb565: return 16;
				case PixelFormat.Format16bppArgb1555: return 16;
				case PixelFormat.Format16bppGrayScale: return 16;
				case PixelFormat.Format24bppRgb: return 24;
				case PixelFormat.Format32bppArgb: return 32;
				case PixelFormat.Format32bppPArgb: return 32;
				case PixelFormat.Format32bppRgb: return 32;
				case PixelFormat.Format48bppRgb: return 48;
				case PixelFormat.Format64bppArgb: return 64;
				case PixelFormat.Format64bppPArgb: return 64;
				default: return 24;
			}
		}

		/// <summary>
		/// Returns null when no encoder has that MIME type.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			foreach (ImageCodecInfo oImageCodecInfo in ImageCodecInfo.GetImageEncoders())
			{
				if (oImageCodecInfo.MimeType == mimeType) return oImageCodecInfo;
			}
			return null;
		}

		#endregion Utilities
	}//~ class
}//~ namespace.
