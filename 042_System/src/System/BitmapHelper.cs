/*
 * Loads image files into GDI+ bitmaps and converts their pixel formats. FromFile sends existing
 * files with a .tga extension to a TGA decoder built on the _TgaHeader struct and
 * ReadTgaRleImageRow, and everything else to Image.FromFile, widening indexed results to 24-bit
 * RGB through FixPixelFormat. FixPixelFormat redraws a bitmap into the target format and, if GDI+
 * runs out of memory, re-encodes it through an in-memory JPEG round trip instead.
 * GetPixelFormatBits and GetEncoderInfo support that fallback, and CreateBitmapLabeled renders a
 * text placeholder image.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace System
{
	/// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Summary description for Bitmap Helper class.
	/// </summary>
	/// --------------------------------------------------------------------------------------------
	internal sealed class BitmapHelper
	{
		#region Private implementation Structures
		/// <summary>
		/// Fields of the 18-byte TGA file header; the 16-bit values are stored little-endian and
		/// are assembled from their low and high bytes in the constructor.
		/// </summary>
		private struct _TgaHeader
		{
			public byte idLength;
			public byte colorMapType;
			public byte imageType;

			public int colorMapIndex;
			public int colorMapLength;
			public byte colorMapSize;
			public int xOrigin;
			public int yOrigin;
			public int width;
			public int height;
			public byte bpp;
			public byte descriptor;

			/// --------------------------------------------------------------------------------------------
			public _TgaHeader(FileStream oFstream, BinaryReader oFreader)
			/// --------------------------------------------------------------------------------------------
			{
				byte colorMapIndexLo, colorMapIndexHi;
				byte colorMapLengthLo, colorMapLengthHi;
				byte xOriginLo, xOriginHi;
				byte yOriginLo, yOriginHi;
				byte widthLo, widthHi;
				byte heightLo, heightHi;
                
				// The header always starts at offset 0, whatever the stream position was before.
				oFstream.Position = 0; // reset position pointer

				idLength = oFreader.ReadByte();
				colorMapType = oFreader.ReadByte();
				imageType = oFreader.ReadByte();
              
				colorMapIndexLo = oFreader.ReadByte();
				colorMapIndexHi = oFreader.ReadByte();
				colorMapLengthLo = oFreader.ReadByte();
				colorMapLengthHi = oFreader.ReadByte();
				colorMapSize = oFreader.ReadByte();
              
				xOriginLo = oFreader.ReadByte();
				xOriginHi = oFreader.ReadByte();
				yOriginLo = oFreader.ReadByte();
				yOriginHi = oFreader.ReadByte();
				widthLo = oFreader.ReadByte();
				widthHi = oFreader.ReadByte();
				heightLo = oFreader.ReadByte();
				heightHi = oFreader.ReadByte();
				bpp = oFreader.ReadByte();
				descriptor = oFreader.ReadByte();

				// Little-endian pairs: for example widthLo 0x40 and widthHi 0x01 give 0x0140,
				// which is 320 pixels.
				width = (widthHi << 8) + widthLo;
				height = (heightHi << 8) + heightLo;
				xOrigin = (xOriginHi << 8) + xOriginLo;
				yOrigin = (yOriginHi << 8) + yOriginLo;
				colorMapIndex = (colorMapIndexHi << 8) + colorMapIndexLo;
				colorMapLength = (colorMapLengthHi << 8) + colorMapLengthLo;
                
				// Skips the optional image ID block, so on return the stream sits at the color
				// map, or at the pixel data when there is none.
				if (idLength > 0)
				{
					oFstream.Position += idLength;
				}
			}
		}

		/// <summary>
		/// The fixed 26-byte TGA footer at the end of the file: two 32-bit offsets, a 16-byte
		/// signature and two trailing bytes.
		/// </summary>
		private struct _TgaFooter
		{
			public uint extensionAreaOffset;
			public uint developerDirectoryOffset;
			public byte[] signature;

			/// --------------------------------------------------------------------------------------------
			public _TgaFooter(FileStream oFstream, BinaryReader oFreader)
			/// --------------------------------------------------------------------------------------------
			{
				// Saves and restores the stream position so reading the footer does not disturb
				// sequential reading of the header and pixel data.
				long nCurrPos = oFstream.Position;

				oFstream.Position = oFstream.Length - 26;

				extensionAreaOffset = oFreader.ReadUInt32();
				developerDirectoryOffset = oFreader.ReadUInt32();
				signature = oFreader.ReadBytes(16);
				// The last two footer bytes are consumed but not stored.
				oFreader.ReadByte();
				oFreader.ReadByte();
                
				oFstream.Position = nCurrPos;
			}
		}
		#endregion Private implementation Structures
        
		#region Private Methods
		/// --------------------------------------------------------------------------------------------
		/// <summary>
		/// Converts the given indexed bitmap, with the pixel format 1bppIndexed, 4bppIndexed or 
		/// 8bppIndexed, into a 24-bit RGB bitmap.
		/// </summary>
		/// <param name="sImageFile">Source file name with the full path.</param>
		/// <returns>Bitmap</returns>
		/// --------------------------------------------------------------------------------------------
		public static Bitmap FromFile(string sImageFile)
		/// --------------------------------------------------------------------------------------------
		{
			// TGAs are incompatable with System.Drawing.Image so use our conversion methods

			if(File.Exists(sImageFile) && Path.GetExtension(sImageFile).ToLower() == ".tga")
			{
				// The extension test is case-insensitive; a .tga path that does not exist falls
				// through to Image.FromFile, which then reports the missing file.
				return FromTgaFile(sImageFile);
			}

			Bitmap bm = (Bitmap)Image.FromFile(sImageFile);
            
			// Indexed results are widened to 24-bit RGB and the loaded original is disposed, so
			// this path never returns a 1, 4 or 8 bpp indexed bitmap.
			if (bm.PixelFormat == PixelFormat.Format1bppIndexed ||
				bm.PixelFormat == PixelFormat.Format4bppIndexed ||
				bm.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				bm = FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);
			}

			return bm;
		}

		public static Bitmap FromStream(Stream oMstream)
		{
			// Color management and image data validation are both turned off; GDI+ requires the
			// stream to stay open for the lifetime of the returned bitmap.
			return (Bitmap)Image.FromStream(oMstream, false, false);
		}
		/// --------------------------------------------------------------------------------------------
		/// <summary>
		/// This routine can be used to create a bitmap image whose purpose is to expalin the 
		/// the existance of some skipped datasets.
		/// </summary>
		/// <param name="oImageSize">The size of bitmsp to create.</param>
		/// <param name="sTextLabel">The label to show on the generated image.</param>
		/// <param name="oBackground">The background to use.</param>
		/// <returns>The created bitmap</returns>
		/// --------------------------------------------------------------------------------------------
		public static Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
		/// --------------------------------------------------------------------------------------------
		{
			// Now DrawString to an Image.

			Bitmap oBmap = new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);
            
			// The bitmap is filled with the given brush, then the label is drawn in black 24-point
			// Arial Black, centered both ways in the full image area.
			using(Graphics graphics = Graphics.FromImage(oBmap))
			{
				graphics.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);

				StringFormat oFmt = new StringFormat();
				oFmt.Alignment = StringAlignment.Center;
				oFmt.LineAlignment = StringAlignment.Center;

				Font f = new Font("Arial Black", 24);
				graphics.DrawString(sTextLabel, f, Brushes.Black, new Rectangle(Point.Empty, oImageSize), oFmt);
			}

			return oBmap;
		}

		/// --------------------------------------------------------------------------------------------
		public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		/// --------------------------------------------------------------------------------------------
		{
			// When the bitmap already has the requested format it is returned as is, and
			// bReleaseInputIfNeeded has no effect.
			if (bm.PixelFormat != ePixelFormat)
			{
				Bitmap bmNew = new Bitmap(bm.Width, bm.Height, ePixelFormat);

				using (Graphics g = Graphics.FromImage(bmNew))
				{
					try
					{
						// The normal path: the source is drawn at full size onto a blank bitmap of
						// the target format.
						g.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						g.Dispose();
					}
					catch (OutOfMemoryException oErr)
					{
						// GDI+ reports some drawing failures as OutOfMemoryException; the fallback
						// re-encodes the source with the JPEG encoder, asking for the target
						// format's bit depth, for example 24 for Format24bppRgb, and decodes the
						// result again.
						string sVal = oErr.Message;
						g.Dispose();
                        
						ImageCodecInfo CodecInfo = GetEncoderInfo("image/jpeg");
						System.Drawing.Imaging.Encoder QualityEncoder = System.Drawing.Imaging.Encoder.ColorDepth;

						EncoderParameters EncoderParams = new EncoderParameters(1);
						EncoderParameter EncoderParam = new EncoderParameter(QualityEncoder, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						EncoderParams.Param[0] = EncoderParam;
	
						// The partly drawn target bitmap is discarded; its replacement comes from
						// the decoded stream.
						bmNew.Dispose();

						// Now save and reload Image as a memory stream.
						// This is to optimize memory and performance for large image.

						MemoryStream oMstream = new MemoryStream();					
						
						bm.Save(oMstream, CodecInfo, EncoderParams);
						
						// Disposing and nulling the input here lets the release block after the
						// using statement skip it, so it is disposed once.
						if(bReleaseInputIfNeeded)
						{
							if(bm!=null)
							{
								bm.Dispose();
								bm = null;
							}
						}
						
						// Rewinds the stream so decoding starts at the first byte written by Save.
						oMstream.Position = 0;
						using (Bitmap bmDecoded = new Bitmap(oMstream))
							bmNew = new Bitmap(bmDecoded); // copied, so it does not depend on the stream closed below
						oMstream.Close();
					}
				}
				// On the normal path the input is released here when asked; on the fallback path
				// it may already be null.
				if(bReleaseInputIfNeeded)
				{
					if(bm!=null)
					{
						bm.Dispose();
					}
				}
				// The caller gets the new bitmap; with bReleaseInputIfNeeded false, the original
				// remains the caller's to dispose.
				bm = bmNew;
			}

			return bm;
		}

		/// --------------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the number of bits per pixel of the given pixel format.
		/// </summary>
		/// --------------------------------------------------------------------------------------------
		public static int GetPixelFormatBits(PixelFormat ePixelFormat)
		/// --------------------------------------------------------------------------------------------
		{
			// Formats not listed here fall through to the default of 24 bits.
			switch (ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed: return 1;
				case PixelFormat.Format4bppIndexed: return 4;
				case PixelFormat.Format8bppIndexed: return 8;
				case PixelFormat.Format16bppArgb1555: return 16;
				case PixelFormat.Format16bppGrayScale: return 16;
				case PixelFormat.Format16bppRgb555: return 16;
				case PixelFormat.Format16bppRgb565: return 16;
				case PixelFormat.Format24bppRgb: return 24;
				case PixelFormat.Format32bppArgb: return 32;
				case PixelFormat.Format32bppPArgb: return 32;
				case PixelFormat.Format32bppRgb: return 32;
				case PixelFormat.Format48bppRgb: return 48;
				case PixelFormat.Format64bppArgb: return 64;
				case PixelFormat.Format64bppPArgb: return 64;
				default: break;
			}
			return 24;
		}
        
		/// --------------------------------------------------------------------------------------------
		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		/// --------------------------------------------------------------------------------------------
		{
			// Linear search over the installed encoders by exact MIME type; the result is null
			// when none matches.
			ImageCodecInfo[] AvailableCodecs = ImageCodecInfo.GetImageEncoders();
			foreach (ImageCodecInfo CodecInfo in AvailableCodecs)
			{
				if (CodecInfo.MimeType == mimeType)
				{
					return CodecInfo;
				}
			}
			return null;
		}
		#region Implementation
		/// --------------------------------------------------------------------------------------------
		private static byte[] ReadTgaRleImageRow(int datasize, int nelems, BinaryReader oFreader)
		/// --------------------------------------------------------------------------------------------
		{
			// Decodes rleelems = nelems * datasize bytes of TGA run-length data, packet by packet;
			// each packet header's high bit selects a run or raw packet, and its low seven bits
			// hold the pixel count minus one.
			int rleelems = nelems * datasize;
			int elemnum = 0;
			int i = 0;
			int bytecount;
			byte packet;
			byte[] elems = new byte[rleelems];
              
			while (elemnum < rleelems)
			{
				// Truncated data ends decoding early; the unfilled tail of the buffer stays zero.
				if (oFreader.BaseStream.Position >= oFreader.BaseStream.Length) break;
				packet = oFreader.ReadByte();

				// Example with datasize 3: header 0x82 gives (2 + 1) * 3 = 9 bytes; the count is
				// clamped to the bytes still free, so a packet never writes past the buffer.
				bytecount = Math.Min(((packet & ~0x80) + 1) * datasize, rleelems - elemnum);

				if ((packet & 0x80) >> 7 == 1) // runlength packet
				{
					// A run packet stores one pixel, which is copied into place and then repeated
					// to fill bytecount bytes.
					byte[] rle = oFreader.ReadBytes(datasize);
					System.Array.Copy(rle, 0, elems, elemnum, rle.Length);

					if (datasize == 1)
					{
						i = 0;

						// Single-byte pixels are repeated byte by byte; for example header 0x83
						// with value 7 yields four 7s.
						while(i < bytecount - 1)
						{
							elems[elemnum+1+i] = elems[elemnum];
							i++;
						}
					}
					else
					{
						i = datasize;

						// Multi-byte pixels are copied whole from the first slot; for example 9
						// bytes with datasize 3 gives copies at offsets 3 and 6.
						while(i < bytecount)
						{
							System.Array.Copy(elems, elemnum, elems, elemnum+i, datasize);
							i += datasize;
						}
					}
				}
				else // RAW packet
				{
					// A raw packet holds bytecount bytes of literal pixels read straight into
					// place; at the end of the stream only the bytes actually read are copied.
					byte[] raw = oFreader.ReadBytes(bytecount);
					System.Array.Copy(raw, 0, elems, elemnum, raw.Length);
				}
				
				elemnum += bytecount;
			}

			return elems;
		}

		/// --------------------------------------------------------------------------------------------
		private static Bitmap FromTgaFile(string sImageFile)
		/// --------------------------------------------------------------------------------------------
		{
			Bitmap btmImage = null;

			using (FileStream oFstream = new FileStream(sImageFile, FileMode.Open, FileAccess.Read))
			{
				using (BinaryReader oFreader = new BinaryReader(oFstream))
				{
					// Read the standard header

					_TgaHeader oTgaHeader = new _TgaHeader(oFstream, oFreader);

					// Verify and switch to the correct PixelFormat

					PixelFormat pxlFormat = PixelFormat.Format32bppArgb;
           							
					// In the TGA format, image types 1 and 9 are color-mapped, 2 and 10
					// true-color, and 3 and 11 grayscale, the higher number being the run-length
					// variant of each; true-color depths other than 32, 24 or 16 keep the
					// 32bppArgb default.
					switch(oTgaHeader.imageType)
					{
						case 1:
						case 9:
							pxlFormat = PixelFormat.Format8bppIndexed;
							break;

						case 2:
						case 10:
							if (oTgaHeader.bpp == 32)
							{
								pxlFormat = PixelFormat.Format32bppArgb;
							}
							else if (oTgaHeader.bpp == 24)
							{
								pxlFormat = PixelFormat.Format24bppRgb;
							}
							else if (oTgaHeader.bpp == 16)
							{
								pxlFormat = PixelFormat.Format16bppArgb1555;
							}
							break;

						case 3:
						case 11:
							pxlFormat = PixelFormat.Format8bppIndexed;
							break;
					}

					// Create a new bitmap
					btmImage = new Bitmap(oTgaHeader.width, oTgaHeader.height, pxlFormat);

					// Process the color map if it exists

					if (oTgaHeader.colorMapType == 1 && btmImage.Palette != null)
					{
						// A palette is filled only when the file has a color map and the bitmap
						// has a palette. Entries are stored blue, green, red, then alpha for
						// 32-bit entries, and entry sizes other than 24 or 32 bits are not read.
						// Filling starts at colorMapIndex; for example index 0 with length 256
						// fills entries 0 to 255.
						int nElemSize = oTgaHeader.colorMapSize / 8;
						int nColorLength = oTgaHeader.colorMapIndex + oTgaHeader.colorMapLength;
						ColorPalette pltImage = btmImage.Palette;

						if (nElemSize == 4)
						{
							for(int i = oTgaHeader.colorMapIndex; i < nColorLength; i++)
							{
								byte bytBlue = oFreader.ReadByte();
								byte bytGreen = oFreader.ReadByte();
								byte bytRed = oFreader.ReadByte();
								byte bytAlpha = oFreader.ReadByte();
								pltImage.Entries[i] = Color.FromArgb(bytAlpha, bytRed, bytGreen, bytBlue);
							}
						}
						else if (nElemSize == 3)
						{
							for(int i = oTgaHeader.colorMapIndex; i < nColorLength; i++)
							{
								byte bytBlue = oFreader.ReadByte();
								byte bytGreen = oFreader.ReadByte();
								byte bytRed = oFreader.ReadByte();
								pltImage.Entries[i] = Color.FromArgb(bytRed, bytGreen, bytBlue);
							}
						}

						// Palette returns a copy, so the edited palette must be assigned back to
						// take effect.
						btmImage.Palette = pltImage;
					}
					else if (oTgaHeader.imageType == 3 || oTgaHeader.imageType == 11)
					{
						// Grayscale images get a ramp palette; with the 256-entry 8-bit palette,
						// len / 256f is 1, so entry 100 becomes gray 100.
						ColorPalette pltImage = btmImage.Palette;
                    
						for(int i = 0, len = pltImage.Entries.GetLength(0); i < len; i++)
						{
							int val = (int)(i * (len / 256f));	// need to cast to ints
							pltImage.Entries[i] = Color.FromArgb(val, val, val);
						}

						btmImage.Palette = pltImage;
					}

					// Lock image and prepare for image processing

					BitmapData btmData = btmImage.LockBits(new Rectangle(0, 0, oTgaHeader.width, oTgaHeader.height), ImageLockMode.WriteOnly, pxlFormat);

					// Every image type from 9 up is handled here as run-length encoded.
					if (oTgaHeader.imageType >= 9)
					{
						// Image Format is RLE.  This is currently unsupported by GDI+
                    
						IntPtr pixels = btmData.Scan0;
						int nHeight = oTgaHeader.height;
						int nElemSize = oTgaHeader.bpp / 8;
                    
						// Packets may span rows, so the whole image is decoded at once
						byte[] imageData = ReadTgaRleImageRow(nElemSize, oTgaHeader.width * nHeight, oFreader);
						// Decoded rows are packed with no padding, nElemSize * width bytes each;
						// for example 3 * 320 = 960 bytes for 24-bit data 320 pixels wide.
						int nRowPixelSize = nElemSize * oTgaHeader.width;

						for(int row = 0; row < nHeight; row++)
						{
							// Copied a row at a time because of the stride
							System.Runtime.InteropServices.Marshal.Copy(imageData, row * nRowPixelSize, pixels, Math.Min(nRowPixelSize, Math.Abs(btmData.Stride)));

							// The destination advances by Stride, which includes the GDI+ row
							// padding, while the source advances by the packed row size.
							pixels = new IntPtr(pixels.ToInt64() + btmData.Stride);
						}
					}
					else
					{
						IntPtr pixels = btmData.Scan0;
						int nHeight = oTgaHeader.height;
						int nElemSize = oTgaHeader.bpp / 8;
						int nRowPixelSize = nElemSize * oTgaHeader.width;
                    
						for(int nRow = 0; nRow < nHeight; nRow++)
						{
							// Has to be done a row at a time because of the packet sizes
							byte[] rowData = oFreader.ReadBytes(nRowPixelSize);
							// Short reads at the end of the file copy only the bytes actually read
							// into the row.
							System.Runtime.InteropServices.Marshal.Copy(rowData, 0, pixels, Math.Min(rowData.GetLength(0), Math.Abs(btmData.Stride)));

							pixels = new IntPtr(pixels.ToInt64() + btmData.Stride);
						}
					}

					// Clean up after image processing

					btmImage.UnlockBits(btmData);

					// Process the Y and X origins for the proper image orientation
            
					bool bFlippedY = ((oTgaHeader.descriptor & 0x10) != 0);
					// In the TGA descriptor, bit 0x10 flags right-to-left pixel order and bit 0x20
					// flags top-to-bottom rows; the bitmap is filled top-down, so when 0x20 is
					// clear the rows are in bottom-up order.
					bool bFlippedX = ((oTgaHeader.descriptor & 0x20) == 0);
                    
					// Rotate180FlipX amounts to a vertical flip, so 0x20 clear flips the rows,
					// 0x10 set flips the columns, and both conditions together flip both axes.
					if (bFlippedY && bFlippedX)
					{
						btmImage.RotateFlip(RotateFlipType.RotateNoneFlipXY);
					}
					else if (bFlippedY == true)
					{
						btmImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
					else if (bFlippedX == true)
					{
						btmImage.RotateFlip(RotateFlipType.Rotate180FlipX);
					}

					oFreader.Close();
					oFstream.Close();
				}
			}

			// The bitmap is returned unlocked and independent of the file, which the using blocks
			// close.
			return btmImage;
		}
		#endregion Implementation
		#endregion Private Methods
	}
}
