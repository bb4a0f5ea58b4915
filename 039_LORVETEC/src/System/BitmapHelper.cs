using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace System
{
	sealed class BitmapHelper
	{
		#region Public Method(s)
		public static Bitmap FromFile( String sImageFile)
		{
			// Only existing files ending in .tga, in any letter case, use the TGA reader. All
			// others go to GDI+.
			if ( File.Exists(sImageFile) && Path.GetExtension(sImageFile).ToLower() == ".tga")
			{
				return BitmapHelper.FromTgaFile( sImageFile);
			}

			Bitmap bmpOutput = (Bitmap) Image.FromFile( sImageFile);
			
			// Indexed images are converted to 24 bpp, and the loaded original is disposed.
			if ( bmpOutput.PixelFormat == PixelFormat.Format1bppIndexed || bmpOutput.PixelFormat == PixelFormat.Format4bppIndexed || bmpOutput.PixelFormat == PixelFormat.Format8bppIndexed) 
			{
				bmpOutput = FixPixelFormat( bmpOutput,PixelFormat.Format24bppRgb, true);
			}
	
			return bmpOutput;
		}

		public static Bitmap FromStream( Stream oMstream)
		{
			// GDI+ needs the stream kept open for the life of the returned bitmap. Color
			// management and data validation are off.
			return (Bitmap) Image.FromStream( oMstream, false, false);
		}

		public static Bitmap CreateBitmapLabeled( Size oImageSize, String sTextLabel, Brush oBackground)
		{
			// Create bitmap and set text...

			Bitmap bmpOutput = new Bitmap( oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);
			using (Graphics oGfx = Graphics.FromImage(bmpOutput)) 
			{  
				oGfx.FillRectangle( oBackground, 0, 0, oImageSize.Width, oImageSize.Height);  

				StringFormat oStringFormat = new StringFormat();
				oStringFormat.Alignment = StringAlignment.Center;
				oStringFormat.LineAlignment = StringAlignment.Center;

				Font oFont = new Font( "Arial Black", 24F);
				oGfx.DrawString( sTextLabel, oFont, Brushes.Black, new Rectangle( Point.Empty, oImageSize), oStringFormat);
			} 

			return bmpOutput;
		}
        #endregion

        #region Private Method(s)

        /// <summary>
        /// Returns the input unchanged when its format already matches. Otherwise it returns a new
        /// bitmap and, with bReleaseInputIfNeeded, disposes the input, so the caller must use only
        /// the result.
        /// </summary>
        static public Bitmap FixPixelFormat( Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		{		
			// Create empty input of expected PixelFormat

			if ( bm.PixelFormat != ePixelFormat) 
			{
				Bitmap bmTarget = new Bitmap( bm.Width, bm.Height, ePixelFormat);
				using ( Graphics gfx = Graphics.FromImage(bmTarget)) 
				{
					try
					{
						gfx.DrawImage( bm, 0, 0, bm.Width, bm.Height);
						gfx.Dispose();
					}
					catch ( OutOfMemoryException e) 
					{
						gfx.Dispose();

						// Try to save into compatible Stream and reopen from it...;

						ImageCodecInfo iinfo = GetEncoderInfo("image/jpeg");
						System.Drawing.Imaging.Encoder iencoder = System.Drawing.Imaging.Encoder.ColorDepth;
						EncoderParameters eparams = new EncoderParameters(1);
						EncoderParameter eparam = new EncoderParameter( iencoder, Convert.ToInt64( GetPixelFormatBits( ePixelFormat)));
						eparams.Param[0] = eparam;
						
						bmTarget.Dispose();

						MemoryStream msbmp = new MemoryStream();
						bm.Save( msbmp, iinfo, eparams);
						
						if (bReleaseInputIfNeeded && bm != null)
						{
							// Set to null so the release below does not dispose it a second time.
							bm.Dispose(); bm = null;
						}

						// new Bitmap(bmStream) copies the pixels, so the stream-backed bitmap and
						// the stream can both be released.
						using( Bitmap bmStream = new Bitmap( msbmp))
							bmTarget = new Bitmap( bmStream);
						msbmp.Close();
					}				
				}

				if (bReleaseInputIfNeeded && bm != null)
				{
					bm.Dispose();
				}

				bm = bmTarget;
			}
				
			return bm;
		}

		static public int GetPixelFormatBits( PixelFormat ePixelFormat)
		{
			switch(ePixelFormat)
			{
				case PixelFormat.Format16bppArgb1555:	return 16;
				case PixelFormat.Format16bppGrayScale:	return 16;
				case PixelFormat.Format16bppRgb555:		return 16;
				case PixelFormat.Format16bppRgb565:		return 16;
				case PixelFormat.Format1bppIndexed:		return 1;
				case PixelFormat.Format24bppRgb:		return 24;
				case PixelFormat.Format32bppArgb:		return 32;
				case PixelFormat.Format32bppPArgb:		return 32;
				case PixelFormat.Format32bppRgb:		return 32;
				case PixelFormat.Format48bppRgb:		return 48;
				case PixelFormat.Format4bppIndexed:		return 4;
				case PixelFormat.Format64bppArgb:		return 64;
				case PixelFormat.Format64bppPArgb:		return 64;
				case PixelFormat.Format8bppIndexed:		return 8;
				// Unlisted formats count as 24 bits.
				default:								return 24;
			}
		}

		/// <summary>
		/// Returns the first encoder with that MIME type, or null if none matches.
		/// </summary>
		static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo( String mimeType)
		{
			ImageCodecInfo[] oEncInfo = ImageCodecInfo.GetImageEncoders();
			
			foreach( ImageCodecInfo iinfo in oEncInfo)
			{
				if ( iinfo.MimeType == mimeType) 
				{
					return iinfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Decodes the whole image, not one row, because nelems is the pixel count. A packet byte
		/// with the high bit set repeats the next pixel ((b &amp; 0x7f) + 1) times; otherwise that
		/// many raw pixels follow. For example, 0x83 with 3-byte pixels gives 4 pixels, which is 12
		/// bytes.
		/// </summary>
		static private byte[] ReadTgaRleImageRow( int datasize, int nelems, BinaryReader oFreader)
		{
			int size = nelems * datasize;
			int cnt = 0;
			int i=0;
			int j=0;

			byte redundant;

			byte[] 	data = new byte[size];

			while (cnt < size)
			{
				// At end of stream the unread bytes stay zero.
				if ( oFreader.BaseStream.Position >= oFreader.BaseStream.Length)
				{
					return data;
				}
				redundant = oFreader.ReadByte();

				// RLE  packet 
				i = Math.Min(((redundant & 0x7f) + 1) * datasize, size - cnt);

				if ( (redundant & 0x80) != 0)
				{
					// Run length chunk
					// grab the pixel values
					byte[] temp = oFreader.ReadBytes(datasize);
					
					Array.Copy( temp, 0, data, cnt, temp.Length);
					
					if (datasize == 1) // 8bit - monochrome
					{
						for (j = 0; j < i-1; j++)
						{
							data[cnt+1+j] = data[cnt];
						}
					}
					else
					{
						// Copies the first pixel into every following slot of the run.
						for (j = datasize; j < i; j += datasize)
						{	
							Array.Copy( data, cnt, data, cnt+j, datasize);
						}
					}
				} //if RLE packet
				else // No RLE
				{
					byte[] temp = oFreader.ReadBytes( i);
					Array.Copy( temp, 0, data, cnt, temp.Length);
				}
				cnt = cnt + i;
			}

			return data;
		}

		static private Bitmap FromTgaFile( String sImageFile)
		{
			Bitmap bmp = null;

			using ( FileStream oFstream = new FileStream( sImageFile, FileMode.Open, FileAccess.Read))
			{
				using ( BinaryReader oFreader = new BinaryReader(oFstream))
				{
					_TgaHeader tga_hd = new _TgaHeader( oFstream, oFreader);

					// Selecting the pixel format
					PixelFormat pxfToUse = PixelFormat.Format32bppArgb;
					switch( tga_hd.imageType) 
					{
						case 0: // no image data
							break;

						case 1: // color mapped
						{
							pxfToUse = PixelFormat.Format8bppIndexed;
							break;
						}

						case 2:	// Uncompressed RGB
						{
							if (tga_hd.bpp == 32)
							{
								pxfToUse = PixelFormat.Format32bppArgb;
								
								// 32bit format is always Bgra - so no flip if needed
							}
							else if (tga_hd.bpp == 24)
							{
								pxfToUse = PixelFormat.Format24bppRgb;
							}
							else if (tga_hd.bpp == 16)
							{
								pxfToUse = PixelFormat.Format16bppArgb1555;
							}

							break;
						}

						case 3:	// Uncompressed, monochrome
							pxfToUse = PixelFormat.Format8bppIndexed;
							break;


						// compressed files
						case 9:	// color mapped
						{							
							pxfToUse = PixelFormat.Format8bppIndexed;
							break;
						}
							
						case 10: // rle rgb
						{							
							if (tga_hd.bpp == 32)
							{
								pxfToUse = PixelFormat.Format32bppArgb;						
								// 32bit format is always Bgra - so no flip if needed
							}
							else if (tga_hd.bpp == 24)
							{
								pxfToUse = PixelFormat.Format24bppRgb;
							}
							else if (tga_hd.bpp == 16)
							{
								pxfToUse = PixelFormat.Format16bppArgb1555;
							}						
							
							break;
						}

						case 11: // rle monochrome
						{						
							pxfToUse = PixelFormat.Format8bppIndexed;
							break;
						}
					}		
				
					// new bitmap
					bmp = new Bitmap( tga_hd.width, tga_hd.height, pxfToUse);

					// Reading the palette, if any
				
					if ( tga_hd.colorMapType == 1 && bmp.Palette != null)
					{							
						// colorMapSize is in bits per entry, so 24 gives 3 bytes.
						int pal_entrysize = tga_hd.colorMapSize / 8;
						// Entries are written from colorMapIndex up to index plus length, and
						// lower entries keep their default.
						int numentries = tga_hd.colorMapIndex + tga_hd.colorMapLength;

						ColorPalette pal = bmp.Palette;
								
						// Targa palletes are BGRA
						//
						
						if (pal_entrysize == 4)
						{
							for (int i=tga_hd.colorMapIndex; i < numentries; i++)
							{
								byte b = oFreader.ReadByte();								
								byte g = oFreader.ReadByte();
								byte r = oFreader.ReadByte();
								byte a = oFreader.ReadByte();									
									
								pal.Entries[i] = Color.FromArgb(a,r,g,b);
							}
						}
						else if (pal_entrysize == 3)
						{
							for (int i=tga_hd.colorMapIndex; i < numentries; i++)
							{
								byte b = oFreader.ReadByte();								
								byte g = oFreader.ReadByte();
								byte r = oFreader.ReadByte();
								pal.Entries[i] = Color.FromArgb(r,g,b);
							}
						}

						bmp.Palette = pal;

					} // RGB palette

					// else if monochrome image and palette is set
					else if ( tga_hd.imageType == 3 || tga_hd.imageType == 11)
					{
						int numEntries;
						ColorPalette pal = bmp.Palette;
						numEntries = pal.Entries.GetLength(0);
						for (int i=0, l = numEntries; i < l; i ++)
						{
							// Builds a grey ramp scaled to the palette size. With 256 entries the
							// factor is 1.0, so entry 100 becomes (100,100,100).
							int rep_value = (int)(i * (numEntries / 256.0f));
							pal.Entries[i] = Color.FromArgb(rep_value, rep_value, rep_value);
						}
						bmp.Palette = pal;
					} // else if monochrome palette

					// Reading the bitmap
				
					BitmapData bitmapData = bmp.LockBits( new Rectangle( 0, 0, tga_hd.width, tga_hd.height), ImageLockMode.WriteOnly, pxfToUse);

					// Types 9, 10 and 11 are the RLE variants.
					if (tga_hd.imageType >= 9) // compressed file
					{
						IntPtr pScanLine = bitmapData.Scan0;
						int  rowsize   = (tga_hd.bpp/8) * tga_hd.width;
						byte[] image = ReadTgaRleImageRow( tga_hd.bpp/8, tga_hd.width * tga_hd.height, oFreader);

						for (int i=0; i < tga_hd.height; ++i)
						{
							byte[] row = new byte[rowsize];
							Array.Copy( image, i * rowsize, row, 0, rowsize);
							
							// Stride is rounded up to 4 bytes, so it can exceed rowsize. For
							// example, width 101 at 24 bpp gives 303 row bytes and a 304-byte
							// stride. Capping at |Stride| keeps the copy inside one scan line.
							Marshal.Copy( row, 0, pScanLine, Math.Min( row.GetLength(0), Math.Abs( bitmapData.Stride)));

							// Stride may be negative for bottom-up bitmaps, and adding it still
							// steps to the next scan line. ToInt64 works for both 32- and 64-bit
							// pointers.
							pScanLine = new IntPtr( pScanLine.ToInt64() + bitmapData.Stride);
						}
					}
			
					else  // uncompressed file
					{
						IntPtr pScanLine = bitmapData.Scan0;
						int  datasize  = tga_hd.bpp / 8;
						int  rowsize   = datasize * tga_hd.width;
				
						for (int i=0; i < tga_hd.height; ++i)
						{
							byte[] row = oFreader.ReadBytes( rowsize);

							Marshal.Copy( row, 0, pScanLine, Math.Min( row.GetLength(0), Math.Abs( bitmapData.Stride)));

							pScanLine = new IntPtr( pScanLine.ToInt64() + bitmapData.Stride);
						}
					}

					// Must run before RotateFlip, because a locked bitmap cannot be flipped.
					bmp.UnlockBits( bitmapData);
			
					// This next little bit is used to check the top origin / bottom origin flag and flips
					// escanlines if the flag is set to be top origin.  Since by default, DevIL flips an image,
					// we have to flip it back to where it was originally. If you aren't seeing your image correctly,
					// you can disable this block of code, or put in a console print statement to see what type of
					// origin the file originally had.
					// bits 4 and 5 determines the top origin / bottom origin flag
					//
					
					bool flipV = ( ( tga_hd.descriptor & 0x10) != 0);
					// A set 0x10 bit and a clear 0x20 bit each call for a flip. Rotate180FlipX
					// equals a vertical flip, so the last branch mirrors top to bottom only.
					bool flipH = ( ( tga_hd.descriptor & 0x20) == 0);

					if (flipV && flipH)
					{
						bmp.RotateFlip( RotateFlipType.RotateNoneFlipXY);
					}
					else if (flipV) 
					{
						bmp.RotateFlip( RotateFlipType.RotateNoneFlipX);
					} 
					else if (flipH)
					{
						// vertical flip is default
						bmp.RotateFlip( RotateFlipType.Rotate180FlipX);
					}					

					oFreader.Close();
					oFstream.Close();
				}
			}

			return bmp;
		}
		#endregion

		#region _TgaHeader Structure

		// Header for tga file type -- for internal use
		struct _TgaHeader
		{
			// header used to load image
			public byte     idLength;
			public byte     colorMapType;
			public byte		imageType;
			public int		colorMapIndex;
			public int		colorMapLength;
			public byte		colorMapSize;
			public int		xOrigin;
			public int		yOrigin;
			public int		width;
			public int		height;
			public byte		bpp;
			public byte		descriptor;

			public _TgaHeader( FileStream oFstream, BinaryReader oFreader)
			{
				// The header is always read from offset 0. It is 18 bytes, and its 16-bit fields
				// are little-endian.
				oFstream.Position = 0;
				idLength = oFreader.ReadByte();
				colorMapType = oFreader.ReadByte();
				imageType = oFreader.ReadByte(); 
				byte cmIndexLo = oFreader.ReadByte();
				byte cmIndexHi = oFreader.ReadByte();
				byte cmLengthLo = oFreader.ReadByte();
				byte cmLengthHi = oFreader.ReadByte();
				colorMapSize = oFreader.ReadByte();
				byte xorgLo = oFreader.ReadByte();
				byte xorgHi = oFreader.ReadByte();
				byte yorgLo = oFreader.ReadByte();
				byte yorgHi = oFreader.ReadByte();
				byte widthLo = oFreader.ReadByte();
				byte widthHi = oFreader.ReadByte();
				byte heightLo = oFreader.ReadByte();
				byte heightHi = oFreader.ReadByte();
				bpp = oFreader.ReadByte();
				descriptor = oFreader.ReadByte();

				// For example, low byte 0x20 and high byte 0x03 give 800.
				width = (widthHi << 8)|(widthLo);
				height = (heightHi << 8)|(heightLo);
				xOrigin = (xorgHi << 8)|(xorgLo);
				yOrigin = (yorgHi << 8)|(yorgLo);
				colorMapIndex = (cmIndexHi << 8)|(cmIndexLo);
				colorMapLength = (cmLengthHi << 8)|(cmLengthLo);

				if (idLength > 0) // are there any id_chars?
				{
					// Leaves the stream at the color map, or at the pixels when there is no color
					// map.
					oFstream.Position += idLength; // move offset to first image data byte
				}				
			}
		}

		// the footer for the TGA file, with extra information
		struct _TgaFooter
		{
			// version 2 of the TGA format adds the following to the end of the file
			public uint	extensionAreaOffset;
			public uint	developerDirectoryOffset;
			public byte[] signature;

			public _TgaFooter( FileStream oFstream, BinaryReader oFreader)
			{
				long pos_save = oFstream.Position;
				
				// The footer is the last 26 bytes: two 4-byte offsets, 16 signature bytes and two
				// trailing bytes. A file shorter than 26 bytes makes the position negative and
				// throws. The position is restored afterwards.
				oFstream.Position = oFstream.Length - 26;				

				extensionAreaOffset = oFreader.ReadUInt32();
				developerDirectoryOffset = oFreader.ReadUInt32();
				signature = oFreader.ReadBytes( 16);
				oFreader.ReadByte();
				oFreader.ReadByte();

				oFstream.Position = pos_save;
			}
		}
		#endregion
	}
}
