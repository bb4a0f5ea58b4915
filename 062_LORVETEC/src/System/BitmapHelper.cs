/*
 * Loads bitmaps from files and streams, with its own TGA decoder, and converts pixel formats.
 * FromFile sends .tga files to FromTgaFile. FromTgaFile parses the header with _TgaHeader, picks a
 * pixel format from the image type and depth, fills the palette, copies raw or RLE-decoded rows
 * (ReadTgaRleImageRow) into locked bitmap memory and flips the result as the descriptor requires.
 * Other files go through GDI+, and indexed results pass through FixPixelFormat to 24-bit RGB.
 * FixPixelFormat redraws onto a new bitmap and, when drawing throws OutOfMemoryException,
 * round-trips through JPEG using GetEncoderInfo and GetPixelFormatBits.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace System
{
	internal sealed class BitmapHelper
	{
		#region [TGA Header]
		/// <summary>
		/// The 18-byte TGA header; its 16-bit fields are stored little-endian.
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

			/// <summary>
			/// Rewinds to the start and leaves the stream just after the ID field, at the color map
			/// if any, else at pixel data; FromTgaFile reads on from exactly there.
			/// </summary>
			public _TgaHeader(FileStream oFstream, BinaryReader oFreader)
			{
				oFstream.Position = 0;
				this.idLength = oFreader.ReadByte();
				this.colorMapType = oFreader.ReadByte();
				this.imageType = oFreader.ReadByte();
				byte ciLo = oFreader.ReadByte();
				byte ciHi = oFreader.ReadByte();
				byte cmLo = oFreader.ReadByte();
				byte cmHi = oFreader.ReadByte();
				this.colorMapSize = oFreader.ReadByte();
				byte xoLo = oFreader.ReadByte();
				byte xoHi = oFreader.ReadByte();
				byte yoLo = oFreader.ReadByte();
				byte yoHi = oFreader.ReadByte();
				byte wLo = oFreader.ReadByte();
				byte wHi = oFreader.ReadByte();
				byte hLo = oFreader.ReadByte();
				byte hHi = oFreader.ReadByte();
				this.bpp = oFreader.ReadByte();
				this.descriptor = oFreader.ReadByte();

				// Low byte first: wLo 0x40 and wHi 0x01 give 0x0140 = 320.
				this.width = (wHi << 8 | wLo);
				this.height = (hHi << 8 | hLo);
				this.xOrigin = (xoHi << 8 | xoLo);
				this.yOrigin = (yoHi << 8 | yoLo);
				this.colorMapIndex = (ciHi << 8 | ciLo);
				this.colorMapLength = (cmHi << 8 | cmLo);

				// Skip the ID
				if (this.idLength > 0) oFstream.Position += this.idLength;
			}
		}

		private struct _TgaFooter
		{
			public uint extensionAreaOffset;
			public uint developerDirectoryOffset;
			public byte[] signature;

			public _TgaFooter(FileStream oFstream, BinaryReader oFreader)
			{
				long current = oFstream.Position;
				oFstream.Position = oFstream.Length - 26;
				this.extensionAreaOffset = oFreader.ReadUInt32();
				this.developerDirectoryOffset = oFreader.ReadUInt32();
				this.signature = oFreader.ReadBytes(16);

				// Footer contains '.' byte 18 (17?) and '\0' after that, account for those
				oFreader.ReadByte();
				oFreader.ReadByte();

				//restore position
				oFstream.Position = current;
			}
		}
		#endregion

		#region Static Methods
		#region Create Bitmap
		public static Bitmap FromFile(string sImageFile)
		{
			// The extension check ignores case, so "A.TGA" takes the TGA path; a missing file
			// falls through to Bitmap.FromFile, which throws FileNotFoundException.
			if (File.Exists(sImageFile) && Path.GetExtension(sImageFile).ToLower() == ".tga")
			{
				return (BitmapHelper.FromTgaFile(sImageFile));
			}

			Bitmap bm = (Bitmap)Bitmap.FromFile(sImageFile);
			// Graphics.FromImage does not accept indexed formats, so these are redrawn as 24-bit
			// RGB and the indexed original is released; TGA results are returned without this
			// step.
			if (bm.PixelFormat == PixelFormat.Format1bppIndexed || bm.PixelFormat == PixelFormat.Format4bppIndexed || bm.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				bm = BitmapHelper.FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);
			}
			return bm;
		}

		public static Bitmap FromStream(Stream oMstream)
		{
			// GDI+ needs the stream to stay open while the bitmap is in use; embedded color
			// management and data validation are both off.
			return ((Bitmap)Image.FromStream(oMstream, false, false));
		}

		/// <summary>
		/// Fills the whole size with the brush, then centers the label both ways in black Arial
		/// Black 24.
		/// </summary>
		public static Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
		{
			Bitmap oNewImage = new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);

			using (Graphics g = Graphics.FromImage(oNewImage))
			{
				g.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);

				StringFormat oFormat = new StringFormat();
				oFormat.Alignment = StringAlignment.Center;
				oFormat.LineAlignment = StringAlignment.Center;
				Font oFont = new Font("Arial Black", 24);
				g.DrawString(sTextLabel, oFont, Brushes.Black, new Rectangle(Point.Empty, oImageSize), oFormat);
			}
			return (oNewImage);
		}

		/// <summary>
		/// When the format already matches, the same instance comes back untouched. Otherwise the
		/// input is disposed only if bReleaseInputIfNeeded is set, so callers must use the returned
		/// bitmap.
		/// </summary>
		public static Bitmap FixPixelFormat(Bitmap bm, System.Drawing.Imaging.PixelFormat ePixelFormat, Boolean bReleaseInputIfNeeded)
		{
			System.Drawing.Imaging.PixelFormat ePF = bm.PixelFormat;
			if (ePF != ePixelFormat)
			{
				Bitmap newBitmap = new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using (Graphics g = Graphics.FromImage(newBitmap))
				{
					try
					{
						g.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						g.Dispose();
					}
					catch (OutOfMemoryException exc)
					{
						String s = exc.Message;
						g.Dispose();
						ImageCodecInfo myImageCodecInfo = GetEncoderInfo("image/jpeg");
						System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.ColorDepth;
						EncoderParameters myEncoderParameters = new EncoderParameters(1);
						EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						myEncoderParameters.Param[0] = myEncoderParameter;
						newBitmap.Dispose();
						System.IO.MemoryStream oMstream = new System.IO.MemoryStream(); 
						bm.Save(oMstream, myImageCodecInfo, myEncoderParameters);
						if (bReleaseInputIfNeeded && bm != null)
						{
							bm.Dispose();
							bm = null;
						}
						oMstream.Position = 0;
						using (Bitmap bmDecoded = new Bitmap(oMstream))
							newBitmap = new Bitmap(bmDecoded); // copied, so it does not depend on the stream closed below
						oMstream.Close();
					}
				}
				if (bReleaseInputIfNeeded && bm != null)
				{
					bm.Dispose();
				}
				bm = newBitmap;
			}
			return (bm);
		}

		/// <summary>
		/// Any format not listed maps to 24, e.g. PixelFormat.Canonical.
		/// </summary>
		public static int GetPixelFormatBits(System.Drawing.Imaging.PixelFormat ePixelFormat)
		{
			System.Drawing.Imaging.PixelFormat ePF = ePixelFormat;
			switch (ePF)
			{
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed: return (1);
				case System.Drawing.Imaging.PixelFormat.Format4bppIndexed: return (4);
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed: return (8);
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb555: return (16);
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb565: return (16);
				case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555: return (16);
				case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale: return (16);
				case System.Drawing.Imaging.PixelFormat.Format24bppRgb: return (24);
				case System.Drawing.Imaging.PixelFormat.Format32bppRgb: return (32);
				case System.Drawing.Imaging.PixelFormat.Format32bppArgb: return (32);
				case System.Drawing.Imaging.PixelFormat.Format32bppPArgb: return (32);
				case System.Drawing.Imaging.PixelFormat.Format48bppRgb: return (48);
				case System.Drawing.Imaging.PixelFormat.Format64bppArgb: return (64);
				case System.Drawing.Imaging.PixelFormat.Format64bppPArgb: return (64);
			}
			return (24);
		}
		#endregion
		#region Hellper Methods
		/// <summary>
		/// Returns the first installed encoder whose MimeType matches exactly, or null when none
		/// does.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
			{
				if (info.MimeType == mimeType) return info; 
			} 
			return null;
		}

		/// <summary>
		/// Decodes nelems pixels of datasize bytes. Each packet starts with a header byte whose low
		/// 7 bits plus 1 give a pixel count; with the high bit set, one pixel follows and is
		/// repeated, otherwise that many literal pixels follow. Runs are clamped to the buffer. At
		/// end of stream it returns early and leaves the rest zero.
		/// </summary>
		private static byte[] ReadTgaRleImageRow(int datasize, int nelems, BinaryReader oFreader)
		{
			int length = nelems * datasize;
			int pos = 0;
			int i = 0;
			byte[] row = new byte[length];

			while (pos < length)
			{
				int temp = oFreader.BaseStream.Position < oFreader.BaseStream.Length ? oFreader.ReadByte() : -1;
				if (temp < 0)
				{
					return row;
				}

				// Example: datasize 3 and header 0x82 give (2 + 1) * 3 = 9 bytes, a run of three
				// pixels.
				int rlenb = ((temp & ~128) + 1) * datasize;
				if (rlenb > length - pos)
				{
					rlenb = length - pos;
				}

				if ((temp & 128) != 0)
				{
					byte[] dpix = oFreader.ReadBytes(datasize);
					if (dpix.Length < datasize)
					{
						return row;
					}
					Array.Copy(dpix, 0, row, pos, datasize);

					// One-byte pixels are repeated byte by byte; wider pixels are copied whole, so
					// a 9-byte run of 3-byte pixels copies to offsets 3 and 6.
					if (datasize == 1)
					{
						for (i = 0; i < rlenb - 1; i++)
						{
							row[pos + 1 + i] = row[pos];
						}
					}
					else
					{
						for (i = datasize; i < rlenb; i += datasize)
						{
							Array.Copy(row, pos, row, pos + i, datasize);
						}
					}

				}
				else
				{
					byte[] tmpArray = oFreader.ReadBytes(rlenb);
					Array.Copy(tmpArray, 0, row, pos, tmpArray.Length);
					if (tmpArray.Length < rlenb)
					{
						return row;
					}
				}

				pos += rlenb;
			}

			return row;
		}

		private static Bitmap FromTgaFile(string sImageFile)
		{
			Bitmap newBitmap = null;
			using (FileStream oFstream = new FileStream(sImageFile, FileMode.Open, FileAccess.Read))
			{
				using (BinaryReader oFreader = new BinaryReader(oFstream))
				{
					_TgaHeader tgaInfo = new _TgaHeader(oFstream, oFreader);
					System.Drawing.Imaging.PixelFormat pf = System.Drawing.Imaging.PixelFormat.Format32bppArgb;

					// TGA types 1/9 are color-mapped, 2/10 true-color and 3/11 grayscale, with 9
					// and up RLE-compressed. Unknown types, and true-color depths other than 16,
					// 24 or 32, keep the 32bpp ARGB default.
					switch (tgaInfo.imageType)
					{
						case 1:
						case 9:
							pf = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
							break;

						case 2:
						case 10:
							if (tgaInfo.bpp == 32)
							{
								pf = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
							}
							else if (tgaInfo.bpp == 24)
							{
								pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
							}
							else if (tgaInfo.bpp == 16)
							{
								pf = System.Drawing.Imaging.PixelFormat.Format16bppArgb1555;
							}

							break;

						case 3:
						case 11:
							pf = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
							break;
					}

					newBitmap = new Bitmap(tgaInfo.width, tgaInfo.height, pf);

					// If there is a color map handle it here
					if (tgaInfo.colorMapType == 1 && newBitmap.Palette != null)
					{
						int colorMapEntrySize = tgaInfo.colorMapSize / 8;
						int colorMapEnd = tgaInfo.colorMapIndex + tgaInfo.colorMapLength;

						ColorPalette cp = (ColorPalette)newBitmap.Palette;

						if (colorMapEntrySize == 4)
						{
							for (int i = tgaInfo.colorMapIndex; i < colorMapEnd; i++)
							{
								byte r, g, b, a;
								b = oFreader.ReadByte();
								g = oFreader.ReadByte();
								r = oFreader.ReadByte();
								a = oFreader.ReadByte();

								if (i < cp.Entries.Length)
								{
									cp.Entries[i] = Color.FromArgb(a, r, g, b);
								}
							}
						}
						else if (colorMapEntrySize == 3)
						{
							for (int i = tgaInfo.colorMapIndex; i < colorMapEnd; i++)
							{
								byte r, g, b;
								b = oFreader.ReadByte();
								g = oFreader.ReadByte();
								r = oFreader.ReadByte();

								if (i < cp.Entries.Length)
								{
									cp.Entries[i] = Color.FromArgb(r, g, b);
								}
							}
						}

						newBitmap.Palette = cp;
					}
					else if (tgaInfo.imageType == 3 || tgaInfo.imageType == 11)
					{
						ColorPalette cp = newBitmap.Palette;
						for (int i = 0, max = cp.Entries.GetLength(0); i < max; i++)
						{
							// For an 8bpp palette max is 256, so key equals i: entry 128 becomes
							// (128, 128, 128).
							int key = (int)(i * (max / 256.0f));
							cp.Entries[i] = Color.FromArgb(key, key, key);
						}

						newBitmap.Palette = cp;
					}

					// Load in image data
					Rectangle rect = new Rectangle(0, 0, tgaInfo.width, tgaInfo.height);
					// Rows are written Stride bytes apart, and GDI+ pads Stride to a multiple of
					// 4: width 10 at 24bpp gives 30 data bytes per row and a Stride of 32.
					BitmapData bitmapData = newBitmap.LockBits(rect, ImageLockMode.WriteOnly, pf);
					IntPtr scan0 = bitmapData.Scan0;

					if (tgaInfo.imageType >= 9)
					{
						// Packets may span rows, so the whole image is decoded at once.
						byte[] tmpArray = BitmapHelper.ReadTgaRleImageRow(tgaInfo.bpp / 8, tgaInfo.width * tgaInfo.height, oFreader);
						for (int row = 0, height = tgaInfo.height, rowSize = tgaInfo.bpp / 8 * tgaInfo.width; row < height; ++row)
						{
							// The copy is clamped to the absolute Stride, so a row never spills
							// into the next one.
							Marshal.Copy(tmpArray, row * rowSize, scan0, Math.Min(rowSize, Math.Abs(bitmapData.Stride)));
							scan0 = scan0 + bitmapData.Stride;
						}
					}
					else
					{
						for (int row = 0, height = tgaInfo.height, dataSize = tgaInfo.bpp / 8, bufferSize = dataSize * tgaInfo.width; row < height; ++row)
						{
							byte[] tmpArray = oFreader.ReadBytes(bufferSize);
							Marshal.Copy(tmpArray, 0, scan0, Math.Min(tmpArray.GetLength(0), Math.Abs(bitmapData.Stride)));
							scan0 = scan0 + bitmapData.Stride;
						}
					}

					newBitmap.UnlockBits(bitmapData);

					// Rotate image if necessary
					bool flipHorz = (tgaInfo.descriptor & 0x10) != 0;
					bool flipVert = (tgaInfo.descriptor & 0x20) == 0;
					if (flipHorz && flipVert)
					{
						newBitmap.RotateFlip(RotateFlipType.RotateNoneFlipXY);
					}
					else if (flipHorz)
					{
						newBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
					else if (flipVert)
					{
						newBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
					}

					oFreader.Close();
					oFstream.Close();
				}
			}

			return newBitmap;
		}
		#endregion
		#endregion
	}
}
