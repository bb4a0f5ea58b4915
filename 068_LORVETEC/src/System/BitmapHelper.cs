using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace System
{
	/// <summary>
	/// BitmapHelper
	/// 
	/// Simple class to handle image files, including support for TARGA (.TGA) files.
	/// </summary>
	//---------------------------
	internal sealed class BitmapHelper
	{
		#region 'private' structures holders

		/// <summary>
		/// Header structure of the TGA files (TrueVision Targa(*.tga)")
		/// </summary>
		private struct _TgaHeader
		{
			public byte idLength, colorMapType, imageType;

			public int colorMapIndex, colorMapLength;
			public byte colorMapSize;

			public int xOrigin, yOrigin;

			public int width, height;
			public byte bpp, descriptor;

			/// <summary>
			/// Reads the 18-byte header from offset 0 whatever the stream position. It then skips
			/// the image ID field so the stream sits at the color map or pixel data. A truncated
			/// header throws EndOfStreamException.
			/// </summary>
			public _TgaHeader(FileStream oFstream, BinaryReader oFreader)
			{
				oFstream.Position = 0;

				idLength = oFreader.ReadByte();

				colorMapType = oFreader.ReadByte();
				imageType = oFreader.ReadByte();

				byte bColorLow = oFreader.ReadByte();
				byte bColorHigh = oFreader.ReadByte();
				byte bCntLow = oFreader.ReadByte();
				byte bCntHigh = oFreader.ReadByte();

				colorMapSize = oFreader.ReadByte();

				byte xOriginLow = oFreader.ReadByte();
				byte xOriginHigh = oFreader.ReadByte();
				byte yOriginLow = oFreader.ReadByte();
				byte yOriginHigh = oFreader.ReadByte();

				byte tgaWidthLow = oFreader.ReadByte();
				byte tgaWidthHigh = oFreader.ReadByte();
				byte tgaHeightLow = oFreader.ReadByte();
				byte tgaHeightHigh = oFreader.ReadByte();

				bpp = oFreader.ReadByte();
				descriptor = oFreader.ReadByte();

				// Fields are little endian: low 0x40 and high 0x01 give 320.
				width = tgaWidthHigh << 8 | tgaWidthLow;
				height = tgaHeightHigh << 8 | tgaHeightLow;
				xOrigin = xOriginHigh << 8 | xOriginLow;
				yOrigin = yOriginHigh << 8 | yOriginLow;

				colorMapIndex = bColorHigh << 8 | bColorLow;
				colorMapLength = bCntHigh << 8 | bCntLow;

				if (idLength > 0)
				{
					oFstream.Position += idLength;
				}
			}
		}
		//---------------------------

		/// <summary>
		/// Footer structure of the Targa files
		/// </summary>
		private struct _TgaFooter
		{
			public uint extensionAreaOffset, developerDirectoryOffset;
			public byte[] signature;

			public _TgaFooter(FileStream oFstream, BinaryReader oFreader)
			{
				long oldpos = oFstream.Position;
				// The footer is the last 26 bytes: two 4-byte offsets, a 16-byte signature and two
				// terminator bytes. A file under 26 bytes gives a negative position, which throws.
				// The caller's position is restored afterwards.
				oFstream.Position = oFstream.Length - 26;

				extensionAreaOffset = oFreader.ReadUInt32();
				developerDirectoryOffset = oFreader.ReadUInt32();
				signature = oFreader.ReadBytes(16);

				oFreader.ReadByte(); // 2E
				oFreader.ReadByte(); // 00

				oFstream.Position = oldpos;
			}
		}
		#endregion

		#region 'public' methods

		public static Bitmap FromFile(string sImageFile)
		{
			// Only an existing file with a .tga extension, in any letter case, takes the TGA
			// reader; everything else goes to GDI+.
			if (File.Exists(sImageFile) && Path.GetExtension(sImageFile).ToLower() == ".tga")
			{
				return FromTgaFile(sImageFile);
			}

			// the image.
			Bitmap oBm = (Bitmap)Image.FromFile(sImageFile, false);

			// converts pixel non-supported format
			if (oBm.PixelFormat == PixelFormat.Format1bppIndexed
				|| oBm.PixelFormat == PixelFormat.Format4bppIndexed
				|| oBm.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				// The indexed original is disposed here, so only the converted bitmap is returned.
				oBm = FixPixelFormat(oBm, PixelFormat.Format24bppRgb, true);
			}

			return oBm;
		}
		//---------------------------

		/// <summary>
		/// The stream must already be open.
		/// </summary>
		/// <param name="oMstream"></param>
		/// <returns></returns>
		public static Bitmap FromStream(Stream oMstream)
		{
			// the image.
			Bitmap oBm = (Bitmap)Image.FromStream(oMstream, false, false);
			// The bitmap may read from oMstream after this returns, so the stream must stay open
			// while the bitmap is in use. With validation off, corrupt data may fail only on first
			// use.
			return oBm;
		}
		//---------------------------

		/// <summary>
		/// Crea una imagen del tamaño indicado con el fondo dado y un texto centrado
		/// </summary>
		/// <returns>La imagen de Bitmap creada</returns>
		public static Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
		{
			// the labeled image.
			Bitmap oBm;

			// creates the bitmap with the same size as render surface
			oBm = new Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);

			// 32 bpp ARGB keeps any transparency in oBackground.
			using (Graphics oGr = Graphics.FromImage(oBm))
			{
				// fills the background
				oGr.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);

				// fills with a label centered
				StringFormat sfCenter = new StringFormat();
				sfCenter.Alignment = StringAlignment.Center;
				sfCenter.LineAlignment = StringAlignment.Center;
				// The font size is fixed at 24 points whatever oImageSize is; text that does not
				// fit is clipped to the rectangle.
				Font oF = new Font("Arial Black", 24);
				oGr.DrawString(sTextLabel, oF, Brushes.Black, new Rectangle(System.Drawing.Point.Empty, oImageSize), sfCenter);
			}

			return oBm;
		}
		//---------------------------

		#region tga

		/// <summary>
		/// <para>bm = BitmapHelper.FixPixelFormat( bm, PixelFormat.Format24bppRgb, true ) ;</para>
		/// </summary>
		/// <param name="bm">Input bitmap</param>
		/// <param name="ePixelFormat"></param>
		/// <param name="bReleaseInputIfNeeded">Release input bitmap if new created</param>
		/// <returns></returns>
		public static Bitmap FixPixelFormat(Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		{
			// Returns the same instance when the format already matches. ePixelFormat must not be
			// indexed, because Graphics.FromImage throws for indexed formats.
			if (bm.PixelFormat != ePixelFormat)
			{
				Bitmap tmp = new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using (Graphics g = Graphics.FromImage(tmp))
				{
					try
					{
						g.DrawImage(bm, 0, 0, bm.Width, bm.Height);

						g.Dispose();
					}
					catch (OutOfMemoryException ofex)
					{
						// GDI+ reports many failures as OutOfMemoryException. The fallback
						// re-encodes as JPEG at the target color depth and decodes it, so the
						// result is lossy and its format is whatever the decoder yields.
						string s = ofex.Message;

						g.Dispose();

						// file encoder
						ImageCodecInfo jpgEncoder = GetEncoderInfo("image/jpeg");

						// Create an Encoder object for the ColorDepth parameter category.
						Encoder myEncoder;
						myEncoder = Encoder.ColorDepth;

						// Create an EncoderParameters object.
						// An EncoderParameters object has an array of EncoderParameter objects.
						// In this case, there is only one EncoderParameter object in the array.
						EncoderParameters myEncoderParameters = new EncoderParameters(1);

						EncoderParameter myEncoderParameter;

						// For Format24bppRgb this requests a color depth of 24.
						myEncoderParameter = new EncoderParameter(myEncoder, Convert.ToInt64(BitmapHelper.GetPixelFormatBits(ePixelFormat)));

						myEncoderParameters.Param[0] = myEncoderParameter;

						tmp.Dispose();

						System.IO.MemoryStream msTmp = new System.IO.MemoryStream();
						bm.Save(msTmp, jpgEncoder, myEncoderParameters);

						if (bReleaseInputIfNeeded && (bm != null))
						{
							bm.Dispose();
							// Cleared so the release after the using block does not dispose it a
							// second time.
							bm = null;
						}

						msTmp.Position = 0;
						using (Bitmap bmDecoded = new Bitmap(msTmp))
							tmp = new Bitmap(bmDecoded); // copied, so it does not depend on the stream closed below
						msTmp.Close();
					}
				}

				// release the old one
				if (bReleaseInputIfNeeded && (bm != null))
				{
					bm.Dispose();
				}

				bm = tmp;
			} // end if

			return bm;
		}
		//---------------------------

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
				case PixelFormat.Format16bppGrayScale:
				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppRgb565:
					return 16;

				case PixelFormat.Format24bppRgb:
					return 24;

				case PixelFormat.Format32bppArgb:
				case PixelFormat.Format32bppPArgb:
				case PixelFormat.Format32bppRgb:
					return 32;

				case PixelFormat.Format48bppRgb:
					return 48;

				case PixelFormat.Format64bppArgb:
				case PixelFormat.Format64bppPArgb:
					return 64;
			}
			// Formats not listed above count as 24 bits.
			return 24;
		}
		//---------------------------

		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();

			for (int i = 0; i < encoders.Length; i++)
			{
				if (encoders[i].MimeType == mimeType)
				{
					return encoders[i];
				}
			}

			// Returns null when no encoder matches; the MIME comparison is exact and case
			// sensitive.
			return null;
		}

		//------------------------------------------------------

		/// <summary>
		/// ReadTgaRleImageRow
		/// 
		/// lee una fila de una imagen en RLE
		/// </summary>
		/// <param name="datasize"></param>
		/// <param name="nelems"></param>
		/// <param name="oFreader"></param>
		/// <returns></returns>
		private static byte[] ReadTgaRleImageRow(int datasize, int nelems, BinaryReader oFreader)
		{
			// Decodes nelems pixels of datasize bytes each from TGA RLE packets that may span
			// rows. A datasize of zero (bpp under 8) gives an empty buffer and reads nothing.
			int bytes2read = nelems * datasize, bytes_readed = 0;
			int i, cnt;

			byte[] row = new byte[bytes2read];

			while (bytes_readed < bytes2read)
			{
				// El primer byte es un contador del número de pixeles...
				int tag = oFreader.BaseStream.Position < oFreader.BaseStream.Length ? oFreader.ReadByte() : -1;

				// hit end of file
				if (tag == -1)
				{
					// At end of stream the rest of the buffer stays zero.
					return row;
				}

				// según si el bit alto es 1 o 0
				cnt = ((tag & ~128) + 1) * datasize;
				// Clamps writes so a packet reaching past the buffer end cannot overflow it.
				// bytes_readed still advances by the full cnt, which ends the loop.
				int fit = Math.Min(cnt, bytes2read - bytes_readed);

				if ((tag & 128) != 0)
				{
					//Called a "Run Length Packet", this is some 
					// sequence of identical bytes 
					// that can be represented by two bytes only
					// "repetition count, datum" 
					// Retrieve pixel
					byte[] oRleCount = oFreader.ReadBytes(datasize);

					// Fill output buffer with pixel n times according to header tag
					Array.Copy(oRleCount, 0, row, bytes_readed, Math.Min(oRleCount.Length, fit));
					if (datasize == 1)
					{
						for (i = 0; i < (fit - 1); i++)
						{
							row[bytes_readed + 1 + i] = (row[bytes_readed]);
						}
					}
					else
					{
						// Repeats the first pixel into each following slot. fit is always a
						// multiple of datasize because bytes2read is.
						for (i = datasize; i < fit; i += datasize)
						{
							Array.Copy(row, bytes_readed, row, (bytes_readed + i), datasize);
						}
					} // end if

				}
				else
				{
					// Called a "Raw" packet, which is a numbers of bytes
					// that are to be output "as is" without any 
					// compression or decompression
					// Retrieve the number of pixels in this packet and not repeated
					byte[] oPixelCount = oFreader.ReadBytes(cnt);

					// ReadBytes returns fewer bytes near the end of the stream, so the copy length
					// is clamped to what was read.
					Array.Copy(oPixelCount, 0, row, bytes_readed, Math.Min(oPixelCount.Length, fit));
				} // end if

				bytes_readed += cnt;
			} // end while

			return row;
		}
		//-------------------------------

		/// <summary>
		/// This is a private method in charge of loading TGA files
		/// into a system Bitmap class.
		/// </summary>
		/// <param name="sImageFile"></param>
		/// <returns></returns>
		private static Bitmap FromTgaFile(string sImageFile)
		{
			#region 'variables'
			Bitmap oBitmap = null;
			#endregion

			using (FileStream oFstream = new FileStream(sImageFile, FileMode.Open, FileAccess.Read))
			{
				using (BinaryReader oFreader = new BinaryReader(oFstream))
				{
					_TgaHeader oHeader = new _TgaHeader(oFstream, oFreader);

					#region Creamos el Bitmap de sistema
					// Types 1/9 are color mapped, 2/10 true color and 3/11 grayscale; types 9 and
					// above are RLE. Unknown types and unlisted bpp values keep this 32 bpp
					// default.
					PixelFormat fmt = PixelFormat.Format32bppArgb;
					switch (oHeader.imageType)
					{
						case 1:
						case 9:
							// Paleta indexada.
							fmt = PixelFormat.Format8bppIndexed;
							break;
						case 2:
						case 10:
							// rgb, rgba.
							// 15, 24 bits: format is B5G5R5, no alpha data.
							// 32 bits: format is B8G8R8A8, blending enabled.
							if (oHeader.bpp == 32)
							{
								fmt = PixelFormat.Format32bppArgb;
							}
							else if (oHeader.bpp == 24)
							{
								fmt = PixelFormat.Format24bppRgb;
							}
							else if (oHeader.bpp == 16)
							{
								fmt = PixelFormat.Format16bppArgb1555;
							}
							break;
						case 3:
						case 11:
							// Escala de grises.
							fmt = PixelFormat.Format8bppIndexed;
							break;
						default:
							break;
					}

					// creamos el bitmap
					oBitmap = new Bitmap(oHeader.width, oHeader.height, fmt);
					#endregion

					#region inforamcion de paleta según formato
					if (oHeader.colorMapType == 1 && oBitmap.Palette != null)
					{
						// Entry size in bytes: 24 bits gives 3 and 32 gives 4; other sizes read no
						// entries. colorMapIndex plus colorMapLength must not exceed the 256
						// entries of an 8 bpp palette.
						int n = oHeader.colorMapSize / 8;
						int cnt = oHeader.colorMapIndex + oHeader.colorMapLength;
						ColorPalette pal = oBitmap.Palette;

						// Create a palette for the image.
						if (n == 4)
						{
							for (int i = oHeader.colorMapIndex; i < cnt; i++)
							{
								int blue = oFreader.ReadByte();
								int green = oFreader.ReadByte();
								int red = oFreader.ReadByte();
								int alpha = oFreader.ReadByte();

								pal.Entries[i] = Color.FromArgb(alpha, red, green, blue);
							}
						}
						else if (n == 3)
						{
							for (int i = oHeader.colorMapIndex; i < cnt; i++)
							{
								int blue = oFreader.ReadByte();
								int green = oFreader.ReadByte();
								int red = oFreader.ReadByte();

								pal.Entries[i] = Color.FromArgb(red, green, blue);
							}
						}

						// Palette returns a copy, so edits take effect only when it is assigned
						// back.
						oBitmap.Palette = pal;
					}
					else if (oHeader.imageType == 3 || oHeader.imageType == 11)
					{
						// Escala de grises
						ColorPalette pal = oBitmap.Palette;

						for (int i = 0, dim = pal.Entries.GetLength(0); i < dim; i++)
						{
							// With 256 entries this is an identity ramp: entry 128 becomes gray
							// 128.
							int color = (int)(i * (dim / 256f));
							pal.Entries[i] = Color.FromArgb(color, color, color);
						}

						oBitmap.Palette = pal;
					}
					#endregion

					#region Lock the bitmap data
					// Lock the bitmap's bits.
					BitmapData data = oBitmap.LockBits(new Rectangle(0, 0,
						oHeader.width, oHeader.height), ImageLockMode.WriteOnly, fmt);

					// Set the destination pointer for the raw read
					IntPtr dst = data.Scan0;
					#endregion

					#region TGA rle compression
					// TARGA RLE
					// Read the pixel data
					if (oHeader.imageType >= 9)
					{
						int bytesperpixel = oHeader.bpp / 8;

						// Packets may span rows, so the whole image is decoded at once
						byte[] lpImage = ReadTgaRleImageRow(bytesperpixel, oHeader.width * oHeader.height, oFreader);
						int cbRow = bytesperpixel * oHeader.width;

						for (int y = 0; y < oHeader.height; y++)
						{
							// Stride is padded to 4 bytes and can be negative, so only the packed
							// row is copied. Width 3 at 24 bpp is 9 bytes copied into a 12-byte
							// stride.
							Marshal.Copy(lpImage, y * cbRow, dst, Math.Min(cbRow, Math.Abs(data.Stride)));

							// Move to the next row in the image (accounting for source padding)
							long aux = dst.ToInt64() + data.Stride;
							dst = new IntPtr(aux);
						}
					}
					else
					{
						// Read the pixel data
						IntPtr temp = data.Scan0;
						int bytesperpixel = (oHeader.bpp / 8);
						int cbImageDataLength = bytesperpixel * oHeader.width;

						for (int y = 0; y < oHeader.height; ++y)
						{
							// Uncompressed rows are width times bytes per pixel with no padding. A
							// short read at end of file copies only what was read.
							byte[] abyteData = oFreader.ReadBytes(cbImageDataLength);
							Marshal.Copy(abyteData, 0, temp, Math.Min(abyteData.GetLength(0), Math.Abs(data.Stride)));

							// Move to the next row in the image (accounting for source padding)
							long aux = temp.ToInt64() + data.Stride;
							temp = new IntPtr(aux);
						}
					}
					#endregion

					#region finalizar
					// Unlock the bits.
					oBitmap.UnlockBits(data);

					// Decode image orientation information from the descriptor bits
					bool bFlipV = (!((oHeader.descriptor & 16) == 0) ? true : false);
					bool bFlipH = ((oHeader.descriptor & 32) == 0 ? true : false);

					// Runs after UnlockBits, because a locked bitmap cannot be rotated.
					if (bFlipV && bFlipH == true)
					{
						oBitmap.RotateFlip(RotateFlipType.RotateNoneFlipXY);
					}
					else if (bFlipV)
					{
						oBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
					else if (bFlipH)
					{
						oBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
					}
					#endregion

					oFreader.Close();
					oFstream.Close();
				}
			}


			return oBitmap;
		}
		#endregion
		#endregion
	}
}
