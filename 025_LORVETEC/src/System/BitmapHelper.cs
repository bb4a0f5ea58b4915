/*
 * Static helpers that load bitmaps, draw a centered text label on a filled bitmap and convert a
 * bitmap to another pixel format. FromFile uses FixPixelFormat to turn indexed images into 24-bit
 * RGB. When drawing the copy runs out of memory, FixPixelFormat falls back to a JPEG round trip
 * whose color depth comes from GetPixelFormatBits.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace System
{
	/// <summary>
	/// Funciones de utilidad con bitmaps
	/// </summary>
	sealed internal class BitmapHelper 
	{
		public	static	Bitmap	FromFile(string	sImageFile)
		{
			Bitmap			bm	= (Bitmap)Image.FromFile(sImageFile);			

			// Indexed formats are converted because Graphics.FromImage can't draw on them. The
			// loaded original is released in the process.
			if(bm.PixelFormat == PixelFormat.Format1bppIndexed	||	bm.PixelFormat == PixelFormat.Format4bppIndexed	||	bm.PixelFormat == PixelFormat.Format8bppIndexed)
				bm	= FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);

			return bm;
		}
		
		
		public	static	Bitmap	FromStream(System.IO.Stream	oMstream)
		{
			// Neither embedded color management nor image data validation is used. GDI+ needs the
			// stream to stay open while the bitmap is used.
			return (Bitmap)Image.FromStream(oMstream, false, false);
		}
		
		
		public	static	Bitmap	CreateBitmapLabeled(Size	oImageSize, string	sTextLabel, Brush	oBackground)
		{
			// The caller owns the returned bitmap and keeps ownership of the brush.
			Bitmap	oNewBitmapPalletteColorGradient		= new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);
		
			using(Graphics	oNewBitmapGraphics	= Graphics.FromImage(oNewBitmapPalletteColorGradient))
			{
				oNewBitmapGraphics.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);
				
				StringFormat		f	= new StringFormat();
				f.Alignment				= StringAlignment.Center;
				f.LineAlignment			= StringAlignment.Center;

				// 24-point Arial Black, centered both ways inside the whole image rectangle.
				Font fr					= new Font("Arial Black", 24);
				oNewBitmapGraphics.DrawString(sTextLabel, fr, Brushes.Black, new Rectangle(Point.Empty, oImageSize), f);
			}
		
			return oNewBitmapPalletteColorGradient;
		}
		
		public	static	Bitmap FixPixelFormat(Bitmap	bm, PixelFormat	ePixelFormat, bool	bReleaseInputIfNeeded)
		{
			// An input already in the asked format comes back as the same object, and it is never
			// disposed.
			if(bm.PixelFormat != ePixelFormat)
			{
				Bitmap			oOutput				= new Bitmap(bm.Width, bm.Height, ePixelFormat);
			
				using(Graphics	oOutputGraphics		= Graphics.FromImage(oOutput))
				{
					try
					{
						oOutputGraphics.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						oOutputGraphics.Dispose();
					}
					catch(OutOfMemoryException	e)
					{
						// GDI+ reports many drawing failures as OutOfMemoryException. This branch
						// rebuilds the output by encoding the input as JPEG and decoding it again.
						string	px	= e.Message;
					
						oOutputGraphics.Dispose();
				
						System.Drawing.Imaging.ImageCodecInfo oCodecInfo			= GetEncoderInfo("image/jpeg");
						System.Drawing.Imaging.Encoder oEncoder						= Encoder.ColorDepth;
						System.Drawing.Imaging.EncoderParameters oEncoderParameters	= new EncoderParameters(1);
						// Color depth is the target format's bit count, for example 24 for
						// Format24bppRgb.
						System.Drawing.Imaging.EncoderParameter oEncoderParameter	= new EncoderParameter(oEncoder, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						oEncoderParameters.Param[0]									= oEncoderParameter;
				
						// The half-made output is dropped before the JPEG copy replaces it.
						oOutput.Dispose();
				
						System.IO.MemoryStream oMemoryStream	= new System.IO.MemoryStream();
						bm.Save(oMemoryStream, oCodecInfo, oEncoderParameters);
				
						if(bReleaseInputIfNeeded && bm != null)
						{
							bm.Dispose();
							// Setting bm to null keeps the release check after the using block
							// from disposing it a second time.
							bm					= null;
						}
				
						// The new bitmap is copied from an image read from the memory stream,
						// which is closed right after.
						using(Bitmap	oStreamBitmap	= new Bitmap(oMemoryStream))
							oOutput				= new Bitmap(oStreamBitmap);
				
						oMemoryStream.Close();
					}
				}
			
				// When release is asked for, the input is disposed and the caller must use only
				// the returned bitmap.
				if(bReleaseInputIfNeeded && bm != null)
					bm.Dispose();
				
				bm						= oOutput;
			}
		
			return bm;
			
		}
		
		public	static	int	GetPixelFormatBits(PixelFormat	ePixelFormat)
		{
			// Bits per pixel of the format. Formats not listed here, such as Format32bppArgb's
			// indexed neighbours, count as 24.
			switch(ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					return 1;

				case PixelFormat.Format4bppIndexed:
					return 4;

				case PixelFormat.Format8bppIndexed:
					return 8;

				case PixelFormat.Format16bppRgb555:
					return 16;

				case PixelFormat.Format16bppRgb565:
					return 16;

				case PixelFormat.Format24bppRgb:
					return 24;

				case PixelFormat.Format32bppRgb:
					return 32;

				case PixelFormat.Format16bppArgb1555:
					return 16;
		    		
				case PixelFormat.Format16bppGrayScale:
					return 16;
		    		
				case PixelFormat.Format32bppArgb:
					return 32;
		    		
				case PixelFormat.Format32bppPArgb:
					return 32;
		    		
				case PixelFormat.Format48bppRgb:
					return 48;
		    		
				case PixelFormat.Format64bppArgb:
					return 64;
		    		
				case PixelFormat.Format64bppPArgb:
					return 64;

				default:
					return 24;
			}
		}
		
		private	static	ImageCodecInfo	GetEncoderInfo(string mimeType)
		{
			ImageCodecInfo[] encoders;
			// Returns the first installed encoder with that MIME type, or null if none has it.
			encoders = ImageCodecInfo.GetImageEncoders();
			for (int j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}
	}
}
