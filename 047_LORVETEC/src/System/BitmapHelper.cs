/*
 * Image utilities on System.Drawing: load images so indexed formats become 24-bit RGB, make a
 * filled bitmap with centered text, convert a bitmap to another pixel format, and map pixel
 * formats to bit depths. FromFile relies on FixPixelFormat for the conversion. FixPixelFormat
 * normally redraws into a new bitmap. If that draw runs out of memory, it re-encodes the image as
 * JPEG at the bit depth from GetPixelFormatBits and decodes it back. When the caller passes true,
 * the input bitmap is disposed once it has been replaced.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace System
{
	/// <summary>
    /// Summary description for BitmapHelper.
	/// </summary>
	internal sealed class BitmapHelper
	{
		public static Bitmap FromFile(String sImageFile)
		{
			Bitmap oBmp = (Bitmap) Image.FromFile(sImageFile);
			// Graphics.FromImage cannot draw on indexed formats, so 1, 4 and 8 bpp images are
			// converted to 24bpp and the loaded original is released.
			if (oBmp.PixelFormat == PixelFormat.Format1bppIndexed ||
				oBmp.PixelFormat == PixelFormat.Format4bppIndexed ||
				oBmp.PixelFormat == PixelFormat.Format8bppIndexed)
				oBmp = BitmapHelper.FixPixelFormat(oBmp, PixelFormat.Format24bppRgb, true);
			return oBmp;
		}

		public static Bitmap FromStream(Stream oMstream)
		{
			// No embedded color management and no image-data validation; GDI+ needs the stream
			// open for as long as the bitmap is used.
			Bitmap bm = (Bitmap) Image.FromStream(oMstream, false, false);
			return bm;
		}

		// Creates and returns the new image...
		public static Bitmap CreateBitmapLabeled(Size oImageSize, String sTextLabel, Brush oBackground)
		{
			// Create the new image (8 bits per channel, 32 bits in total, with alpha images)...
			Bitmap bm = new Bitmap(oImageSize.Width, 
				                   oImageSize.Height, 
				                   PixelFormat.Format32bppArgb);

			// Get the graphics object from the new image...
			using (Graphics gr = Graphics.FromImage(bm))
			{        
				// Fill the created Graphics with the background brush...
				gr.FillRectangle(oBackground,
								 0,
					             0,
					             oImageSize.Width, 
					             oImageSize.Height);

				// Text is centered on both axes within the whole image.
				StringFormat oStrF = new StringFormat();
				oStrF.Alignment 	= StringAlignment.Center;
				oStrF.LineAlignment = StringAlignment.Center;

				// Fixed 24-point font; long labels are clipped by the image bounds.
				Font oFont 	= new Font("Arial Black", 24);

				// The label is always black, whatever the background brush.
				gr.DrawString(sTextLabel, 
							  oFont, 
							  Brushes.Black,
							  new Rectangle(Point.Empty, oImageSize), 
							  oStrF);
			}

			// Return the bitmap...
			return bm;
		}

		/// <summary>
		/// This function gets a bitmap and, if its pixel format differs,
		/// returns an image of the requested pixel format
		/// </summary>
		public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, Boolean bReleaseInputIfNeeded)
		{
			// Same format returns the input itself, not disposed and not copied.
			if (bm.PixelFormat != ePixelFormat)
			{
				Bitmap bmRet 	= new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using (Graphics gr = Graphics.FromImage(bmRet))
				{
					try
					{
						// Explicit width and height keep the source size instead of scaling by
						// differing DPI.
						gr.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						gr.Dispose();
					}
					catch (OutOfMemoryException oEx)
					{
						String sMsg = oEx.Message;

						gr.Dispose();

						// Fallback when drawing runs out of memory: the image is saved as JPEG
						// with a ColorDepth parameter.
						ImageCodecInfo oICInfoJPEG 		= GetEncoderInfo("image/jpeg");
						Encoder oEncoder    			= Encoder.ColorDepth;

						EncoderParameters oEncParams 	= new EncoderParameters(1);

						// Depth comes from the target format, e.g. Format24bppRgb gives 24.
						EncoderParameter oEncParam 		= new EncoderParameter(oEncoder, Convert.ToInt64(BitmapHelper.GetPixelFormatBits(ePixelFormat)));
						oEncParams.Param[0] 			= oEncParam;

						bmRet.Dispose();

						System.IO.MemoryStream ms 		= new System.IO.MemoryStream();
						bm.Save(ms, oICInfoJPEG, oEncParams);

						// The input is released here and set to null, so the release after the
						// using block skips it.
						if (bReleaseInputIfNeeded)
						{
							if (bm != null)
							{
								bm.Dispose();
								bm = null;
							}
						}

						// The bitmap is copied from one read from the stream, and the stream is then closed.
						ms.Position = 0;
						using (Bitmap bmDecoded = new Bitmap(ms))
							bmRet 							= new Bitmap(bmDecoded);
						ms.Close();
					}
				}

				if (bReleaseInputIfNeeded)
				{
					if (bm != null)
						bm.Dispose();
				}

				// The caller receives the new bitmap in place of the input.
				bm = bmRet;
			}

			return bm;
		}

		/// <summary>
		/// Bits per pixel for the listed formats; any other format falls back to 24.
		/// </summary>
		public static int GetPixelFormatBits(PixelFormat ePixelFormat)
		{
			switch (ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					return 1;
				case PixelFormat.Format4bppIndexed:
					return 4;
				case PixelFormat.Format8bppIndexed:
					return 8;
				case PixelFormat.Format16bppArgb1555:
					return 16;
				case PixelFormat.Format16bppGrayScale:
					return 16;
				case PixelFormat.Format16bppRgb555:
					return 16;
				case PixelFormat.Format16bppRgb565:
					return 16;
				case PixelFormat.Format24bppRgb:
					return 24;
				case PixelFormat.Format32bppArgb:
					return 32;
				case PixelFormat.Format32bppPArgb:
					return 32;
				case PixelFormat.Format32bppRgb:
					return 32;
				case PixelFormat.Format48bppRgb:
					return 48;
				case PixelFormat.Format64bppArgb:
					return 64;
				case PixelFormat.Format64bppPArgb:
					return 64;
			}
			return 24;
		}

		/// <summary>
		/// Exact MIME-type match among the installed encoders; returns null when none matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for(int j = 0; j < encoders.Length; ++j)
			{
				if(encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}
	}
}
