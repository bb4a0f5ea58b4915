/*
 * Helpers for System.Drawing bitmaps. They load images, converting indexed palettes to 24-bit RGB,
 * and draw placeholder bitmaps with centered text. Format conversion redraws into a new bitmap of
 * the target format. If that draw runs out of memory, it re-encodes the source through JPEG at the
 * target bit depth instead.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace System
{
	internal sealed class BitmapHelper
	{
		#region BITMAP

		public static System.Drawing.Bitmap FromFile(string sImageFile)
		{
			Bitmap bm = (Bitmap)Bitmap.FromFile(sImageFile);
			// GDI+ cannot create a Graphics on an indexed pixel format, so these three are
			// converted before any caller draws on them.
			if (bm.PixelFormat == PixelFormat.Format1bppIndexed ||
				bm.PixelFormat == PixelFormat.Format4bppIndexed ||
				bm.PixelFormat == PixelFormat.Format8bppIndexed)
			{//KO: don't support indexed colors
				// true lets the loaded original be disposed once the 24-bit copy exists.
				bm = FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);
			}
			return bm;
		}

		public static System.Drawing.Bitmap FromStream(Stream oMstream)
		{
			// Embedded color management and image-data validation are both turned off.
			return (Bitmap)Bitmap.FromStream(oMstream, false, false);
		}

		public static System.Drawing.Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
		{
			// 32-bit ARGB, so a brush with alpha keeps its transparency in the result.
			Bitmap bm = new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bm))
			{
				g.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);
				StringFormat f = new StringFormat();
				f.Alignment = StringAlignment.Center;
				f.LineAlignment = StringAlignment.Center;
				Font fn = new Font("Arial Black", 24);
				// Both alignments are centered, and the layout box is the whole image, so the
				// label sits in the middle.
				g.DrawString(sTextLabel, fn, Brushes.Black, new Rectangle(Point.Empty, oImageSize), f);
			}
			return bm;
		}

		public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		{
			// When the format already matches, the input is returned as is and never disposed.
			if (bm.PixelFormat != ePixelFormat)
			{
				Bitmap bmOut = new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using (Graphics G = Graphics.FromImage(bmOut))
				{
					try
					{
						G.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						G.Dispose();
					}
					catch (OutOfMemoryException ex)
					{
						string dbg = ex.Message;
						G.Dispose();
						// Fallback: the source is saved as JPEG with ColorDepth set to the
						// target's bit count and then decoded, so the pixels become lossy JPEG
						// output.
						System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo = GetEncoderInfo("image/jpeg");
						System.Drawing.Imaging.Encoder myEncoder = Encoder.ColorDepth;
						EncoderParameters myEncoderParameters = new EncoderParameters(1);
						// Format24bppRgb gives 24; formats not listed in GetPixelFormatBits also
						// give 24.
						EncoderParameter myEncoderParameterColor = new EncoderParameter(myEncoder, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						myEncoderParameters.Param[0] = myEncoderParameterColor;
						bmOut.Dispose();
						MemoryStream ms = new MemoryStream();
						bm.Save(ms, myImageCodecInfo, myEncoderParameters);
						if (bReleaseInputIfNeeded && bm != null)
						{
							bm.Dispose();
							bm = null;
						}
						ms.Position = 0;
						using (Bitmap bmDecoded = new Bitmap(ms))
							bmOut = new Bitmap(bmDecoded); // copied, so it does not depend on the stream closed below
						ms.Close();
					}
				}
				// bm is null here when the fallback has already released it.
				if (bReleaseInputIfNeeded && bm != null) bm.Dispose();
				bm = bmOut;
			}
			return bm;
		}

		public static int GetPixelFormatBits(PixelFormat ePixelFormat)
		{
			switch (ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed: return 1;
				case PixelFormat.Format4bppIndexed: return 4;
				case PixelFormat.Format8bppIndexed: return 8;
				case PixelFormat.Format16bppRgb555: return 16;
				case PixelFormat.Format16bppRgb565: return 16;
				case PixelFormat.Format24bppRgb: return 24;
				case PixelFormat.Format32bppRgb: return 32;
				case PixelFormat.Format16bppArgb1555: return 16;
				case PixelFormat.Format16bppGrayScale: return 16;
				case PixelFormat.Format32bppArgb: return 32;
				case PixelFormat.Format32bppPArgb: return 32;
				case PixelFormat.Format48bppRgb: return 48;
				case PixelFormat.Format64bppArgb: return 64;
				case PixelFormat.Format64bppPArgb: return 64;
				default: return 24;
			}
		}

		/// <summary>
		/// Returns the image codec with the given mime type
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			// Returns the first encoder whose MIME type matches exactly, or null when none does.
			foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
				if (info.MimeType == mimeType)
					return info;
			return null;
		}

		#endregion //BITMAP
	}
}
