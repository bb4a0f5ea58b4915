using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

namespace System
{
	/// <summary>
	/// A bitmap helper class.
	/// </summary>
	internal sealed class BitmapHelper
	{
		#region METODOS PUBLICOS
		/// <summary>
		/// Makes a bitmap from a given file.
		/// </summary>
		/// <param name="sImageFile"></param>
		/// <returns></returns>
		public static Bitmap FromFile(string sImageFile)
		{
			Bitmap bm = (Bitmap)Bitmap.FromFile(sImageFile);
			// Indexed bitmaps are converted to 24-bit RGB because GDI+ cannot create a Graphics on
			// indexed formats, which later drawing needs.
			if(bm.PixelFormat == PixelFormat.Format1bppIndexed || 
				bm.PixelFormat == PixelFormat.Format4bppIndexed ||
				bm.PixelFormat == PixelFormat.Format8bppIndexed)
				bm = FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);

			return bm;
		}

		/// <summary>
		/// Makes a bitmap from a given stream.
		/// </summary>
		/// <param name="oMstream"></param>
		/// <returns></returns>
		public static Bitmap FromStream(Stream oMstream)
		{
			// Image data is not validated; a non-bitmap image makes the cast throw.
			return (Bitmap)Image.FromStream(oMstream, false, false);
		}

		/// <summary>
		/// Creates a bitmap with a given label.
		/// </summary>
		/// <param name="oImageSize"></param>
		/// <param name="sTextLabel"></param>
		/// <param name="oBackground"></param>
		/// <returns></returns>
		public static Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel,  Brush oBackground)
		{
			Bitmap bm = new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);
			using(Graphics gr = Graphics.FromImage(bm))
			{
				gr.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);

				StringFormat strFormat = new StringFormat();
				strFormat.Alignment = StringAlignment.Center;
				strFormat.LineAlignment = StringAlignment.Center;
				Font fNew = new Font("Arial Black", 24);
				gr.DrawString(sTextLabel, fNew, Brushes.Black, 
					new Rectangle(Point.Empty, oImageSize), strFormat);
			}
			
			return bm;
		}

		/// <summary>
		/// Fixes to an specific pixelformat.
		/// </summary>
		/// <param name="bm"></param>
		/// <param name="ePixelFormat"></param>
		/// <param name="bReleaseInputIfNeeded"></param>
		/// <returns></returns>
		public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		{
			// When the format already matches, the input bitmap is returned as it is and is not
			// released.
			if(bm.PixelFormat != ePixelFormat)
			{
				Bitmap bm24bpp = new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using(Graphics gr = Graphics.FromImage(bm24bpp))
				{
					try
					{
						// Draws at the source's pixel size so that resolution differences do not
						// rescale the image.
						gr.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						gr.Dispose();
					}
					catch(OutOfMemoryException oe)
					{
						string sMessage = oe.Message;

						gr.Dispose();

						// When the copy runs out of memory, the image is re-encoded as JPEG at the
						// target bit depth and loaded back from memory; with no JPEG encoder
						// found, the save throws.
						ImageCodecInfo myImageCodecInfo = GetEncoderInfo("image/jpeg");
						Encoder myEncoder = Encoder.ColorDepth;
						EncoderParameters myEncoderParameters = new EncoderParameters(1); 
						EncoderParameter myEncoderParameter = 
							new EncoderParameter(myEncoder, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						myEncoderParameters.Param[0] = myEncoderParameter; 
						bm24bpp.Dispose();
						MemoryStream tempStream = new MemoryStream();
						bm.Save(tempStream, myImageCodecInfo, myEncoderParameters); 
						// In the fallback path the input is released early, and set to null so it
						// is not disposed a second time below.
						if(bReleaseInputIfNeeded && bm != null)
						{
							bm.Dispose();
							bm = null;
						}
						// Copied, so the bitmap does not use the stream closed below.
						using (Bitmap tempBitmap = new Bitmap(tempStream))
							bm24bpp = new Bitmap(tempBitmap);
						tempStream.Close();
					}
				}
				
				if(bReleaseInputIfNeeded && bm != null)
				{
					bm.Dispose();
				}
				bm = bm24bpp;
			}
			return bm;
		}

		/// <summary>
		/// Gets the pixelformat bits.
		/// </summary>
		/// <param name="ePixelFormat"></param>
		/// <returns></returns>
		public static int GetPixelFormatBits(PixelFormat ePixelFormat)
		{
			switch(ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					return 1;
				case PixelFormat.Format4bppIndexed:
					return 4;
				case PixelFormat.Format8bppIndexed:
					return 8;
				case PixelFormat.Format16bppGrayScale:
				case PixelFormat.Format16bppArgb1555:
				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppRgb565:
					return 16;
				case PixelFormat.Format24bppRgb:
					return 24;
				case PixelFormat.Format32bppPArgb:
				case PixelFormat.Format32bppArgb:
				case PixelFormat.Format32bppRgb:
					return 32;
				case PixelFormat.Format48bppRgb:
					return 48;
				case PixelFormat.Format64bppPArgb:
				case PixelFormat.Format64bppArgb:
					return 64;
			}
			// Unlisted formats are treated as 24 bits.
			return 24;
		}
		#endregion METODOS

		#region METODOS PRIVADOS
		/// <summary>
		/// Get the gets encoder information.
		/// </summary>
		/// <param name="mimeType"></param>
		/// <returns></returns>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			foreach(ImageCodecInfo enc in encoders)
				if(enc.MimeType == mimeType)
					return enc;
			return null;
		}
		#endregion
	}
}
