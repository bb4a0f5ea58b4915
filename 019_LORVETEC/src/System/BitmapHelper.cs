/*
 * Turns image files and streams into System.Drawing bitmaps and converts pixel formats. FromFile
 * sends .tga files to a built-in TGA reader and everything else to GDI+, widening indexed results
 * to 24 bpp with FixPixelFormat. The TGA reader parses the header with _TgaHeader, picks a pixel
 * format from the image type, loads a palette when present, and copies raw or RLE-decoded pixel
 * data row by row into the locked bitmap. It then flips the image according to the descriptor
 * bits. FixPixelFormat redraws into a new bitmap and, when drawing runs out of memory, falls back
 * to a JPEG round trip through a memory stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace System
{
//****************************************************************************
// Clase auxiliar para gestión de imágenes
//****************************************************************************
internal sealed class BitmapHelper
{
	#region [Header Tga File]
	//***********************************************************************
	// Estructura de los ficheros TGAs
	//***********************************************************************
	struct _TgaHeader
	{
		/// <summary>
		/// Holds the 18-byte TGA header; the 16-bit fields are stored little-endian in the file and
		/// kept here widened to int.
		/// </summary>
		public	byte idLength;                  /* Length of Image ID field                             */
		public	byte colorMapType;              /* Whether a color map is included                      */
		public	byte imageType;                 /* Compression and color types (0-11)					*/
		public  int		colorMapIndex;
		public	int		colorMapLength;         
		public	byte	colorMapSize;
		public	int		xOrigin;                
		public	int		yOrigin;                
		public	int		width,                  
						height;                 
		public	byte    bpp;                    /* Bits per pixel (8,16,24,32)                          */
		public	byte    descriptor;             /* Descriptor bits (flipping, alpha)                    */

		// Constructor
		public _TgaHeader(FileStream oFstream, BinaryReader oFreader)
		{
			// Rewinds to the start, so the header is read from byte 0 whatever the stream position
			// was.
			oFstream.Position = 0;

			this.idLength = oFreader.ReadByte ();                   // ID length
			this.colorMapType = oFreader.ReadByte ();                // Color map type 
			this.imageType = oFreader.ReadByte ();                  // Image type(0-11)
			byte colorMapIndexLo = oFreader.ReadByte ();
			byte colorMapIndexHi = oFreader.ReadByte ();			
			byte colorMapLengthLo = oFreader.ReadByte ();
			byte colorMapLengthHi = oFreader.ReadByte ();
			this.colorMapSize = oFreader.ReadByte ();               // Color map size   
			byte xOriginLo = oFreader.ReadByte ();   
			byte xOriginHi = oFreader.ReadByte ();  
			byte yOriginLo = oFreader.ReadByte ();
			byte yOriginHi = oFreader.ReadByte ();
			byte widthLo = oFreader.ReadByte ();                    // Image width
			byte widthHi = oFreader.ReadByte ();
			byte heightLo = oFreader.ReadByte ();                   // Image height
			byte heightHi = oFreader.ReadByte ();
			this.bpp = oFreader.ReadByte ();                        // Pixel depth
			this.descriptor = oFreader.ReadByte ();                 // Descriptor bits        

			// Each 16-bit value is rebuilt from its low and high byte: widthLo = 0x80 and widthHi
			// = 0x02 give 0x280 = 640.
			this.width = widthHi << 8 | widthLo;
			this.height = heightHi << 8 | heightLo;
			this.xOrigin = xOriginHi << 8 | xOriginLo;
			this.yOrigin = yOriginHi << 8 | yOriginLo;
			this.colorMapIndex = colorMapIndexHi << 8 | colorMapIndexLo;
			this.colorMapLength = colorMapLengthHi << 8 | colorMapLengthLo;

			// Skipping the image ID field leaves the stream at the color map or, without one, at
			// the pixel data, which is where FromTgaFile continues reading.
			if (this.idLength > 0) {
				oFstream.Position +=  idLength;
			}
		}		
	};
	/// <summary>
	/// Reads the TGA footer from the end of the file without disturbing the caller's read position.
	/// </summary>
	struct _TgaFooter
	{
		public UInt32 extensionAreaOffset;
		public UInt32 developerDirectoryOffset;
		public byte[] signature;

		/// <summary>
		/// The footer is 26 bytes: two 4-byte offsets, a 16-byte signature, a period and a
		/// terminating zero byte.
		/// </summary>
		static int SizeOf { get { return 4 + 4 + 18; } } 

		// Constructor
		public _TgaFooter(FileStream oFstream, BinaryReader oFreader)
		{
			long oldPosition = oFstream.Position;

			oFstream.Position = oFstream.Length - _TgaFooter.SizeOf;							// 4 + 4 + 18
			extensionAreaOffset = oFreader.ReadUInt32();
			developerDirectoryOffset = oFreader.ReadUInt32();
			signature = oFreader.ReadBytes(16);

			byte dot = oFreader.ReadByte ();	//ASCII period character
			byte nul = oFreader.ReadByte ();	//binary zero string terminator

			// The saved position is restored, so a footer read can happen between the header and
			// pixel reads.
			oFstream.Position = oldPosition;
		}		
	};
	#endregion

	//**********************************************************************
	// Métodos auxiliares para System.Drawing.Bitmap y Graphics
	//**********************************************************************
	#region [Class Methods]
	//***********************************************************************
	// Creates a Bitmap from image file.
	//***********************************************************************
	public static System.Drawing.Bitmap FromFile(string sImageFile)
	{
		// The .tga test lowercases the extension and needs the file to exist; a missing file falls
		// through to Bitmap.FromFile, which throws.
		if (File.Exists(sImageFile) && Path.GetExtension(sImageFile).ToLower() == @".tga") {
			return BitmapHelper.FromTgaFile(sImageFile);
		}
		System.Drawing.Bitmap bm = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromFile(sImageFile);

		// GDI+ cannot create a Graphics on an indexed bitmap, so these bitmaps are replaced by a
		// 24 bpp copy and the original is disposed.
		if (bm.PixelFormat == PixelFormat.Format1bppIndexed || bm.PixelFormat == PixelFormat.Format4bppIndexed || bm.PixelFormat == PixelFormat.Format8bppIndexed) {
			bm = BitmapHelper.FixPixelFormat(bm, PixelFormat.Format24bppRgb, true);
		}
		return bm;
	}
	public static System.Drawing.Bitmap FromStream(Stream oMstream)
	{
		// Color management and image validation are both turned off; GDI+ needs the stream to stay
		// open for as long as the bitmap is used.
		return (Bitmap)System.Drawing.Bitmap.FromStream(oMstream, false, false);
	}
	//***********************************************************************
	// Creates a Bitmap of specified size, with text label.
	//***********************************************************************
	public static System.Drawing.Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
	{
		// The label is drawn in black Arial Black 24, centered both ways over the filled
		// background; text that does not fit is clipped to the image rectangle.
		System.Drawing.Bitmap bRslt = new System.Drawing.Bitmap(oImageSize.Width, oImageSize.Height, PixelFormat.Format32bppArgb);
		using (Graphics oGi = System.Drawing.Graphics.FromImage(bRslt)) {
			oGi.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);

			StringFormat oSformat = new StringFormat();
			oSformat.Alignment = StringAlignment.Center;
			oSformat.LineAlignment = StringAlignment.Center;
			Font oFont = new Font("Arial Black", 24);

			oGi.DrawString(sTextLabel, oFont, Brushes.Black, new Rectangle(Point.Empty, oImageSize), oSformat);
		}

		return bRslt;
	}

	//****************************************************************
	// Efectua una conversión segura del formato de píxel de la imagen 
	//****************************************************************
	public static System.Drawing.Bitmap FixPixelFormat(System.Drawing.Bitmap bm, PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
	{
		// A bitmap already in the requested format is returned as the same instance, untouched and
		// not disposed.
		if (bm.PixelFormat != ePixelFormat) {
			System.Drawing.Bitmap bRslt = new System.Drawing.Bitmap(bm.Width, bm.Height, ePixelFormat);
			using (Graphics oGi = Graphics.FromImage(bRslt)) {
				try {
					oGi.DrawImage(bm, 0, 0, bm.Width, bm.Height);
					oGi.Dispose();
				}
				catch (OutOfMemoryException e) {
					string msg = e.Message;
					oGi.Dispose();

					ImageCodecInfo oImageCodec = BitmapHelper.GetEncoderInfo("image/jpeg");
					Encoder encodeColorDepth = Encoder.ColorDepth;
					EncoderParameters oEncoderParams = new EncoderParameters(1);
					EncoderParameter oEncoderParam = new EncoderParameter(encodeColorDepth, Convert.ToInt64(BitmapHelper.GetPixelFormatBits(ePixelFormat)));

					oEncoderParams.Param[0] = oEncoderParam;
					bRslt.Dispose();
					bRslt = null;

					MemoryStream mstream = new MemoryStream();
					bm.Save(mstream, oImageCodec, oEncoderParams);

					// In this path the input is disposed and nulled early, so the check after the
					// using block does not dispose it a second time.
					if (bReleaseInputIfNeeded && bm != null) {
						bm.Dispose();
						bm = null;
					}
					mstream.Position = 0;
					using (Bitmap bmDecoded = new Bitmap(mstream))
						bRslt = new Bitmap(bmDecoded); // copied, so it does not depend on the stream closed below
					mstream.Close();
				}
			}
			// With bReleaseInputIfNeeded the caller hands ownership of bm over; otherwise bm stays
			// the caller's to dispose.
			if (bReleaseInputIfNeeded && bm != null) {
				bm.Dispose();
			}
			bm = bRslt;
		}
		return bm;
	}
	//****************************************************************
	// Get number of bits per pixel of the specified PixelFormat
	//****************************************************************
	public static int GetPixelFormatBits(PixelFormat ePixelFormat)
	{
		// Unlisted formats default to 24 bits; e.g. Format16bppRgb565 gives 16 and
		// Format64bppPArgb gives 64.
		switch (ePixelFormat) {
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

			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppPArgb:
				return 32;

			case PixelFormat.Format48bppRgb:
				return 48;
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
				return 64;
		}
		return 24;
	}


	private static ImageCodecInfo GetEncoderInfo(string mimeType)
	{
		// Returns the first installed encoder whose MIME type matches exactly, or null if none
		// does.
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		foreach (ImageCodecInfo t in encoders)
			if (t.MimeType == mimeType)
				return t;
		return null;
	}


	//*************************************************************************
	// Lee desde el Stream las lineas de un Tga con compresión RLE
	//*************************************************************************
	private	static byte[]   ReadTgaRleImageRow(int datasize, int nelems, BinaryReader oFreader)
	{
		// Decodes nelems pixels of datasize bytes each from TGA RLE packets; imageSize is the
		// total output length in bytes.
		int		imageSize = nelems * datasize;
		int		imagePos = 0;
		int     i = 0;
		int		packetHeader,
			    packetSize;
		byte[]	row = new byte[imageSize];

		while(imagePos < imageSize) {

			// At the end of the stream the header becomes -1, and the buffer is returned as filled
			// so far, with the rest left zero.
			packetHeader = oFreader.BaseStream.Position < oFreader.BaseStream.Length ? oFreader.ReadByte() : -1;
			if (packetHeader == -1) {
				return row;
			}

			// The low 7 bits plus one give the pixel count, and the byte size is clamped to the
			// space left. With datasize = 3 and header 0x82, the count is 3 and packetSize is 9.
			packetSize = Math.Min(((packetHeader & 0x7f) + 1) * datasize, imageSize - imagePos);
			// A set high bit marks a run packet: one pixel is read and repeated. In the 0x82
			// example three bytes are read and then copied to offsets 3 and 6.
			if ((packetHeader & 0x80) != 0) {
				byte[] packetData = oFreader.ReadBytes(datasize);	

				// Ce este un paquet RLE, copiez packetData in imagine
				// de packetSize ori
				Array.Copy(packetData, 0, row, imagePos, packetData.Length);

				// Copiez packetData in restul de imagine de 
				// packetSize/datasize-1 ori
				if (datasize == 1) {
					// Single-byte pixels are filled byte by byte after the first copy.
					i = 0;
					while(i < packetSize - 1) {
						row[imagePos + 1 + i] = row[imagePos];
						i++;
					}
				} 
				else {
					i = datasize;
					while (i < packetSize) {
						Array.Copy(row, imagePos, row, imagePos + i, datasize);
						i += datasize;
					}
				}
			}
			else {
				// A raw packet carries packetSize literal bytes; if the stream ends early, only
				// the bytes read are copied.
				byte[] pixel = oFreader.ReadBytes(packetSize); 
				Array.Copy(pixel, 0, row, imagePos, pixel.Length);
			}
			imagePos += packetSize;
		}
		return row;
	}

	//***********************************************************************
	// Create a Bitmap from one Tga file
	//***********************************************************************
	private static System.Drawing.Bitmap FromTgaFile(string sImageFile)
	{
		Bitmap bRslt = null;
		using (FileStream oFstream = new FileStream(sImageFile, FileMode.Open, FileAccess.Read)) {
			using (BinaryReader oFreader = new BinaryReader(oFstream)) {

				//** Read the header of file
				BitmapHelper._TgaHeader tgaHeader = new BitmapHelper._TgaHeader(oFstream, oFreader);
				PixelFormat ePformat = PixelFormat.Format32bppArgb;

				// Types 1 and 9 are color-mapped, 2 and 10 true-color, and 3 and 11 grayscale;
				// types 9 and above are RLE-compressed. Any other type keeps the 32bpp ARGB
				// default, as does a true-color depth other than 16, 24 or 32.
				switch(tgaHeader.imageType) {
					case 1:
					case 9:
						ePformat = PixelFormat.Format8bppIndexed;
						break;
					case 2:
					case 10:
						if (tgaHeader.bpp == 32) {
							ePformat = PixelFormat.Format32bppArgb;
						}
						else if (tgaHeader.bpp == 24) {
							ePformat = PixelFormat.Format24bppRgb;
						}
						else if (tgaHeader.bpp == 16) {
							ePformat = PixelFormat.Format16bppArgb1555;
						}
						break;
					case 3:
					case 11:
						ePformat = PixelFormat.Format8bppIndexed; //Grayscale
						break;
				}

				// Colores
				bRslt = new Bitmap(tgaHeader.width, tgaHeader.height, ePformat);

				// Load the palette file 
				if (tgaHeader.colorMapType ==1 && bRslt.Palette != null) {
					// colors is the byte size of one palette entry. Entries are read in blue,
					// green, red (and alpha) order into slots colorMapIndex through colorMapIndex
					// + colorMapLength - 1, and only 3- and 4-byte entries are read.
					int colors = tgaHeader.colorMapSize / 8;
					int cmapTotal = tgaHeader.colorMapIndex + tgaHeader.colorMapLength;
					ColorPalette pal = bRslt.Palette;
					if (colors == 4) {
						for (int i = tgaHeader.colorMapIndex; i < cmapTotal; i++) {
							byte b = oFreader.ReadByte();
							byte g = oFreader.ReadByte();
							byte r = oFreader.ReadByte();
							byte a = oFreader.ReadByte();
							pal.Entries[i] = Color.FromArgb(a, r, g, b);
						}
					}
					else if (colors == 3) {
						for (int i = tgaHeader.colorMapIndex; i < cmapTotal; i++) {
							byte b = oFreader.ReadByte();
							byte g = oFreader.ReadByte();
							byte r = oFreader.ReadByte();
							pal.Entries[i] = Color.FromArgb(r, g, b);
						}
					}
					bRslt.Palette = pal;
				} 
				else if (tgaHeader.imageType == 3 || tgaHeader.imageType == 11) {
					ColorPalette pal = bRslt.Palette;
					for (int i = 0, total = pal.Entries.GetLength(0); i < total; i++) {
						// Builds a linear gray ramp: with 256 entries, total / 256.0 is 1, so
						// entry 128 gets gray level 128.
						int nVal = (int)(i * ((float)total / 256.0)); 
						pal.Entries[i] = Color.FromArgb(nVal, nVal, nVal);
					}
					bRslt.Palette = pal;
				}


				// Read the match, dependind of the compression
				BitmapData oBdata = bRslt.LockBits(new Rectangle(0, 0, tgaHeader.width, tgaHeader.height), ImageLockMode.WriteOnly, ePformat);

				// The RLE branch decodes the whole image in one call and then copies it into the
				// bitmap a row at a time.
				if (tgaHeader.imageType >= 9) {
					IntPtr ptr = oBdata.Scan0;

					int i = 0, total = tgaHeader.bpp / 8;
					int nRowSize = total * tgaHeader.width;
					byte[] vImage = ReadTgaRleImageRow(total, tgaHeader.width * tgaHeader.height, oFreader);
					for (; i < tgaHeader.height; i++) {
						// Rows in the locked bitmap start Stride bytes apart, which may exceed the
						// packed row size: a 101-pixel 24 bpp row is 303 bytes against a Stride of
						// 304. Copying at most min(row, |Stride|) bytes keeps each copy inside its
						// row.
						Marshal.Copy(vImage, i * nRowSize, ptr, Math.Min(nRowSize, Math.Abs(oBdata.Stride)));
						ptr = IntPtr.Add(ptr, oBdata.Stride);
					}
				}
				else {	
					IntPtr ptr = oBdata.Scan0;

					// Uncompressed data is read row by row, each row Bpp * width bytes, straight
					// into the bitmap.
					int i = 0, Bpp = tgaHeader.bpp / 8;
					int nSize = Bpp * tgaHeader.width; 
					for (; i < tgaHeader.height; i++) {
						byte[] vRow = oFreader.ReadBytes(nSize);
						Marshal.Copy(vRow, 0, ptr, Math.Min(vRow.GetLength(0), Math.Abs(oBdata.Stride)));
						ptr = IntPtr.Add(ptr, oBdata.Stride);
					}
				}
				bRslt.UnlockBits(oBdata);


				// Flip decisions for best orientation
				bool bVFlip = ((tgaHeader.descriptor & 0x10) != 0x00);
				bool bHFlip = !((tgaHeader.descriptor & 0x20) != 0x00);
				if (bVFlip && bHFlip) {
					bRslt.RotateFlip(RotateFlipType.RotateNoneFlipXY);
				}
				else if (bVFlip) {
					bRslt.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				else if (bHFlip) {
					bRslt.RotateFlip(RotateFlipType.Rotate180FlipX);
				}

				oBdata = null;
				oFreader.Close();
				oFstream.Close();
			}
		}
		return bRslt;
	}
	#endregion

}	// class BitmapHelper

}	// namespace System
