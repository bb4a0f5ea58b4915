using System.Drawing;
using System.Drawing.Imaging;

namespace System
{
	/// <summary>
	/// Summary description for BitmapHelper.
	/// </summary>
	internal sealed class BitmapHelper
	{
		/// <summary>
		/// Devuelve el bitmap asociado a un fichero ya sea este de extensión bmp, jpg, gif, png, tiff(.tif y =.tiff) o tga (Targa)
		/// </summary>
		/// <param name="sImageFile"></param>
		/// <returns></returns>
		public static Bitmap FromFile(string sImageFile)
		{
			// Targa is detected only by the ".tga" extension of a file that exists. Every other
			// file, including a missing one, goes through Bitmap.FromFile.
			if(System.IO.File.Exists(sImageFile)==true && System.IO.Path.GetExtension(sImageFile).ToLower()==".tga")
				return FromTgaFile(sImageFile);
			else
			{
				Bitmap oBitmap = (Bitmap)Bitmap.FromFile(sImageFile);
				if(oBitmap.PixelFormat==System.Drawing.Imaging.PixelFormat.Format1bppIndexed || 
					oBitmap.PixelFormat==System.Drawing.Imaging.PixelFormat.Format4bppIndexed || 
					oBitmap.PixelFormat==System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
				{
					// Se produce un error OutOfMemoryException en el uso del DrawImage con bitmaps indexados (transparentes?).
					// Es el caso del bitmap \Bitmaps\Controls.ExtendedMap.NordArrow.bmp, es necesario corregirlo
					oBitmap = BitmapHelper.FixPixelFormat(oBitmap, System.Drawing.Imaging.PixelFormat.Format24bppRgb, true);
				}
				return oBitmap;
			}
		}
		/// <summary>
		/// Devuelve el bitmap contenido en un stream
		/// </summary>
		/// <param name="oMstream"></param>
		/// <returns></returns>
		public static Bitmap FromStream(System.IO.Stream oMstream)
		{
			// The stream is not validated as an image here. With GDI+ the stream generally has to
			// stay open for as long as the bitmap is used.
			return (Bitmap)System.Drawing.Image.FromStream(oMstream, false, false);
		}
		/// <summary>
		/// Devuelve un bitmap del tamaño indicado con el texto dado centrado sobre el fondo indicado
		/// </summary>
		/// <param name="oImageSize"></param>
		/// <param name="sTextLabel"></param>
		/// <param name="oBackground"></param>
		/// <returns></returns>
		public static Bitmap CreateBitmapLabeled(Size oImageSize, string sTextLabel, Brush oBackground)
		{
			Bitmap oBitmap= new Bitmap(oImageSize.Width, oImageSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
			{
				g.FillRectangle(oBackground, 0, 0, oImageSize.Width, oImageSize.Height);
				// The text is centred both horizontally and vertically in the full image
				// rectangle. The font size is fixed at 24, so long text may be clipped.
				StringFormat oStringFormat = new StringFormat();
				oStringFormat.Alignment		= StringAlignment.Center;
				oStringFormat.LineAlignment	= StringAlignment.Center;
				System.Drawing.Font oFont  = new System.Drawing.Font("Arial Black", 24);
				g.DrawString(sTextLabel, oFont, Brushes.Black, new System.Drawing.Rectangle(Point.Empty, oImageSize), oStringFormat);
			}
			return oBitmap;
		}
		/// <summary>
		/// Corrige el formato Pixel del bitmap
		/// </summary>
		/// <param name="bm"></param>
		/// <param name="ePixelFormat"></param>
		/// <param name="bReleaseInputIfNeeded"></param>
		/// <returns></returns>
		public static Bitmap FixPixelFormat(Bitmap bm, System.Drawing.Imaging.PixelFormat ePixelFormat, bool bReleaseInputIfNeeded)
		{
			// When the format already matches, the same instance is returned and nothing is
			// disposed. Callers must not assume they get a copy.
			if(bm.PixelFormat!=ePixelFormat)
			{
				Bitmap bmcopy = new Bitmap(bm.Width, bm.Height, ePixelFormat);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmcopy))
				{
					try
					{
						// Graphics.FromImage throws for indexed target formats, so ePixelFormat
						// must be a non-indexed format.
						g.DrawImage(bm, 0, 0, bm.Width, bm.Height);
						g.Dispose();
					}
					catch(System.OutOfMemoryException oOutOfMemoryException)
					{
						string sMessage=oOutOfMemoryException.Message;
						g.Dispose();
						// En .NET 1.0 Framework(al menos) se produce un error OutOfMemoryException en el uso del
						// DrawImage con bitmaps indexados (transparentes?).
						// Es el caso del bitmap \Bitmaps\Controls.ExtendedMap.NordArrow.bmp, es necesario corregirlo
						// (en la misma carpeta otros bitmaps por suerte no dan error)
						// Intentar corregirlo de la siguiente forma
						System.Drawing.Imaging.ImageCodecInfo oCodecInfo = BitmapHelper.GetEncoderInfo("image/jpeg");
						System.Drawing.Imaging.Encoder iEncoderColorDepth= System.Drawing.Imaging.Encoder.ColorDepth;
						System.Drawing.Imaging.EncoderParameters eps     = new System.Drawing.Imaging.EncoderParameters(1);
						// The colour depth given to the JPEG encoder comes from the target format,
						// for example 24 for Format24bppRgb.
						System.Drawing.Imaging.EncoderParameter ep		 = new System.Drawing.Imaging.EncoderParameter(iEncoderColorDepth, Convert.ToInt64(GetPixelFormatBits(ePixelFormat)));
						eps.Param[0]									 = ep;
						bmcopy.Dispose();
						System.IO.MemoryStream mstream					 = new System.IO.MemoryStream();
						// The fallback re-encodes the image as JPEG, which is lossy and drops any
						// transparency.
						bm.Save(mstream, oCodecInfo, eps);
						// Liberar el bitmap de entrada al que ya no se hará referencia fuera del método
						if(bReleaseInputIfNeeded==true && bm!=null)
						{
							bm.Dispose();
							bm = null;
						}
						// The new bitmap is copied from one decoded from the memory stream, and
						// that stream is closed just after.
						using(Bitmap bmStream = new Bitmap(mstream))
							bmcopy = new Bitmap(bmStream);
						mstream.Close();
					}
				}
				// Liberar el bitmap de entrada al que ya no se hará referencia fuera del método
				if(bReleaseInputIfNeeded==true && bm!=null)
					bm.Dispose();
				// From here on, the caller owns only the returned copy. If bReleaseInputIfNeeded
				// was true, the input has already been disposed.
				bm = bmcopy;
			}
			return bm;
		}
		/// <summary>
		/// Devuelve el número de bits representado por el PixelFormat indicado
		/// </summary>
		/// <param name="ePixelFormat"></param>
		/// <returns></returns>
		public static int GetPixelFormatBits(System.Drawing.Imaging.PixelFormat ePixelFormat)
		{
			// Formats not listed here, such as Indexed, Alpha and Gdi, fall through to 24.
			switch (ePixelFormat)
			{	//only painted pixel formats
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					return 1;
				case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
					return 4;
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
					return 8;
				case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
					return 16;
				case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
					return 16;
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
					return 16;
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
					return 16;
				case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
					return 24;
				case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
					return 32;
				case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
					return 32;
				case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
					return 32;
				case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
					return 48;
				case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
					return 64;
				case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
					return 64;
			}
			//return default
			return 24;
		}
		/// <summary>
		/// Devuelve el Codec de codificacion del mimeType dado
		/// </summary>
		/// <param name="mimeType"></param>
		/// <returns></returns>
		static private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			// Returns null when no encoder has that MIME type. MIME types are compared exactly,
			// with case mattering.
			for (int i = 0; i < encoders.Length; i++)  if(encoders[i].MimeType == mimeType) return encoders[i];
				return null;
		}
		/// <summary>
		/// Lee una línea RLE sobre un BinaryReader
		/// </summary>
		private static byte[] ReadTgaRleImageRow(int datasize, int nelems, System.IO.BinaryReader oFreader) 
		{
			// Decodes exactly one row of nelems pixels at datasize bytes each. For example, 4
			// pixels at 3 bytes gives 12 bytes.
			int total_bytes=nelems*datasize;
			int count_bytes=0;
			int index=0;
			byte[] return_value=new byte[total_bytes];

			// Mientras no se termine de leer la cantidad de pixel's
			while(count_bytes<total_bytes) 
			{
				// Se ha de leer un Byte, el primer BIT de valor "1" indica que los
				// N de empaquetamiento se han de repetir
				int b=oFreader.BaseStream.Position<oFreader.BaseStream.Length ? oFreader.ReadByte() : -1;
				// Al final del fichero se toma -1 y se devuelve la fila tal como está.
				if(b==-1) return return_value;

				// obtener el número de bytes del paquete (número de pixels por bytes por pixel)
				int nbytes=((b&127)+1)*datasize;
				// El paquete no puede exceder los bytes que quedan por completar en la fila
				if(nbytes>total_bytes-count_bytes) nbytes=total_bytes-count_bytes;

				// obtenemos el primer bit que es quien tiene la info del pixel
				if((b&128)!=0) 
				{
					//se ha de repetir la secuencia generada por ReadBytes(...)
					byte[] pixel=oFreader.ReadBytes(datasize);

					//La "copia" no es un modo de "copiar" es un modo de rellenar
					//Array's...no se si me explico...pero vamos copiar lo que 
					//ha leido readbytes...
					Array.Copy(pixel, 0, return_value, count_bytes, pixel.Length);

					// Repetir el pixel leído hasta completar el paquete
					if(datasize == 1) for(index = 0;index < nbytes-1;index++) return_value[count_bytes+1 + index] = return_value[count_bytes];
					else 
					{
						// Each copy repeats the first pixel of the packet. Because it reads from
						// already filled slots, the fill order does not matter.
						for(index = datasize;index < nbytes;index += datasize) Array.Copy(return_value,count_bytes,return_value,count_bytes+index,datasize);
					}
				} 
				else 
				{
					// Paquete sin comprimir: leer directamente los bytes indicados
					byte[] pixel=oFreader.ReadBytes(nbytes);
					Array.Copy(pixel,0,return_value,count_bytes,pixel.Length);
				}

				// Incrementamos los bytes leidos
				count_bytes+=nbytes;
			}
			return return_value;
		}
		/// <summary>
		/// Devuelve el bitmap asociado a un fichero .tga
		/// </summary>
		private static Bitmap FromTgaFile(string sImageFile)
		{
			Bitmap return_value=null;
			using (System.IO.FileStream oFstream = new System.IO.FileStream(sImageFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				using(System.IO.BinaryReader oFreader = new System.IO.BinaryReader(oFstream))
				{
					#region Reader cabecera Targa
					// The footer is read first. Its constructor saves and restores the stream
					// position, so the header read that follows still starts at 0.
					_TgaFooter oTgaFooter = new _TgaFooter( oFstream, oFreader);	// Cabecera del final del fichero
					string sSignature	  = ClassHelper.ToString(oTgaFooter.signature);
					if(string.Compare(sSignature, "TRUEVISION-XFILE", true)==0)
						System.Diagnostics.Debug.WriteLine(sImageFile+" is NEW TGA!");
					_TgaHeader oTgaHeader = new _TgaHeader(oFstream, oFreader);		// Cabecera del inicio del fichero
					System.Drawing.Imaging.PixelFormat ePixelFormat= System.Drawing.Imaging.PixelFormat.Format32bppArgb;
					// Types 9 to 11 are the RLE forms of types 1 to 3. Types not handled here, and
					// true-colour depths other than 16, 24 or 32 bits, keep 32bpp ARGB.
					switch(oTgaHeader.imageType)
					{
						case 1:
						case 9:
							// Imagen con paleta de colores
							ePixelFormat = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
							break;
						case 2:
						case 10:
							// Imagen en color verdadero
							if(oTgaHeader.bpp==32)
								ePixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
							else if(oTgaHeader.bpp==24)
								ePixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
							else if(oTgaHeader.bpp==16)
								ePixelFormat = System.Drawing.Imaging.PixelFormat.Format16bppArgb1555;
							break;
						case 3:
						case 11:
							// Imagen en escala de grises
							ePixelFormat = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
							break;
					}
					return_value = new Bitmap(oTgaHeader.width, oTgaHeader.height, ePixelFormat);
					#endregion
					#region Reader paleta de color
					// For non-indexed formats the palette holds no entries, so this block is
					// skipped in practice.
					if(oTgaHeader.colorMapType==1 && return_value.Palette!=null) 
					{	// Existe paleta con colores asignados
						int nBytes = oTgaHeader.colorMapSize / 8;
						// Fin de las entradas de la paleta (se leen desde colorMapIndex)
						int index  = oTgaHeader.colorMapIndex+oTgaHeader.colorMapLength;
						System.Drawing.Imaging.ColorPalette rpalette = return_value.Palette;
						// A palette entry size other than 24 or 32 bits is not read. In that case
						// the pixel data would start at the wrong offset.
						if(nBytes==4)
						{	//targa de 32 bits
							for(int i=oTgaHeader.colorMapIndex; i<index; i++)
							{
								byte b  = oFreader.ReadByte();
								byte g  = oFreader.ReadByte();
								byte r  = oFreader.ReadByte();
								byte a  = oFreader.ReadByte();
								if(i<rpalette.Entries.Length)
									rpalette.Entries[i] = Color.FromArgb(a,r,g,b);
							}
						}
						else if(nBytes==3)
						{	//targa de 24 bits
							for(int i=oTgaHeader.colorMapIndex; i<index; i++)
							{
								byte b  = oFreader.ReadByte();
								byte g  = oFreader.ReadByte();
								byte r  = oFreader.ReadByte();
								if(i<rpalette.Entries.Length)
									rpalette.Entries[i] = Color.FromArgb(r,g,b);
							}
						}
						return_value.Palette = rpalette;
					}
					else if(oTgaHeader.imageType==3 || oTgaHeader.imageType==11)
					{
						// hacer la inicialización de la paleta
						System.Drawing.Imaging.ColorPalette rpalette = return_value.Palette;
						int index=0;
						int max  = rpalette.Entries.GetLength(0);
						while(index<max)
						{	// grabar los colores escalados en la paleta
							// For a 256-entry palette, max/256 is 1, so entry i becomes gray level
							// i.
							int conv = (int)(index*(max/256f));
							rpalette.Entries[index] = Color.FromArgb(conv,conv,conv);
							++index;
						}
						return_value.Palette = rpalette;
					}
					#endregion
					#region Reader Puntos-color de la Targa y recarga de Bitmap
					// Bloqueado del bitmap y copiado del contenido del fichero Targa
					System.Drawing.Imaging.BitmapData oBitmapData = return_value.LockBits(new Rectangle(0, 0, oTgaHeader.width, oTgaHeader.height), System.Drawing.Imaging.ImageLockMode.WriteOnly, ePixelFormat);

					// A type above 8 means RLE. Rows are decoded one by one, each copied into one
					// stride.
					if(oTgaHeader.imageType>8)
					{	// targa comprimida RLE
						IntPtr ipt		= oBitmapData.Scan0;							// Dirección inicial del mapa de Bits a poblar
						int index		= 0;
						int bytes		= oTgaHeader.bpp/8;
						while(index<oTgaHeader.height)
						{
							byte[] bsource = ReadTgaRleImageRow(bytes, oTgaHeader.width, oFreader);
							// Copying is capped at the stride so a row can never spill into the
							// next one. A short read leaves the rest of the row unwritten.
							System.Runtime.InteropServices.Marshal.Copy(bsource, 0, ipt, Math.Min(bsource.GetLength(0), oBitmapData.Stride));
							// ToInt64 keeps this pointer arithmetic valid for addresses above 32
							// bits.
							ipt			   = new IntPtr(ipt.ToInt64()+oBitmapData.Stride);			// Fila inferior del mapa de Bits...
							index++;
						}
					}
					else
					{	// targa no comprimida
						IntPtr ipt		= oBitmapData.Scan0;							// Dirección inicial del mapa de Bits a poblar
						int index		= 0;
						int bytes		= oTgaHeader.bpp/8;
						int tbytes		= bytes*oTgaHeader.width;
						while(index<oTgaHeader.height)
						{
							byte[] bsource = oFreader.ReadBytes(tbytes);
							System.Runtime.InteropServices.Marshal.Copy(bsource, 0, ipt, Math.Min(bsource.GetLength(0), oBitmapData.Stride));
							ipt			   = new IntPtr(ipt.ToInt64()+oBitmapData.Stride);			// Fila inferior del mapa de Bits...
							index++;
						}
					}
					return_value.UnlockBits(oBitmapData);

					// Orientar la imagen según el descriptor de la cabecera Targa
					bool bFlipHorizontal = ((oTgaHeader.descriptor & 0x10) != 0x00);
					// Targa stores rows bottom to top unless bit 0x20 is set. When that bit is
					// clear, the rows loaded top-down must be flipped vertically.
					bool bFlipVertical   = ((oTgaHeader.descriptor & 0x20) == 0x00);
					if(bFlipHorizontal==true && bFlipVertical==true)
						return_value.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipXY);
					else
					{
						if(bFlipHorizontal==true)
							return_value.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
						else if(bFlipVertical==true)
							return_value.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
					}
					#endregion
					oFreader.Close();
				}
				oFstream.Close();
			}
			// Every decoded Targa is also written to this fixed path as a BMP. A failed save leaves
			// the decoded picture to be returned.
			try
			{
				if(return_value != null) return_value.Save(string.Format(@"\Usuarios\Texture_TGA.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
			}
			catch(Exception)
			{
			}
			return return_value;
		}
		#region Miembros privados
		/// <summary>
		/// Header del fichero TGA
		/// </summary>
		private struct _TgaHeader
		{
			/// <summary>
			/// Tamaño de la secuencia de identificación (información de usuario)
			/// </summary>
			public byte	idLength;

			/// <summary>
			/// Tipo de Paleta
			/// 0 - No hay Paleta
			/// 1 - Existe la paleta
			/// .. - Reservados por TGA para futuras versiones.
			/// </summary>
			public byte colorMapType;

			/// <summary>
			/// Tipo de imagen
			/// 0 - No existe información de imagen
			/// 1 - Imagen no comprimida tipo-color mapped image
			/// 2 - Imagen en color verdadero sin comprimir
			/// 3 - Imagen no comprimida con escala de blanco/negro
			/// 9 - Imagen RLE Mapped
			/// 10- Imagen RLE en color verdadero
			/// 11- Imagen RLE con escala de blanco/negro
			/// .. - Reservados por TGA para futuras versiones.
			/// </summary>
			public byte imageType;

			/// <summary>
			/// Índice de la primera entrada de la paleta
			/// </summary>
			public int colorMapIndex;

			/// <summary>
			/// Número de entradas de la paleta
			/// </summary>
			public int colorMapLength;

			/// <summary>
			/// Tamaño de cada entrada de la paleta en Bits
			/// </summary>
			public byte colorMapSize;

			/// <summary>
			/// Coordenada X de origen
			/// </summary>
			public int xOrigin;
			/// <summary>
			/// Coordenada Y de origen
			/// </summary>
			public int yOrigin;

			/// <summary>
			/// Ancho de la Imagen
			/// </summary>
			public int width;

			/// <summary>
			/// Alto de la Imagen
			/// </summary>
			public int height;

			/// <summary>
			/// Profundidad de la Imagen en bits por pixel
			/// </summary>
			public byte bpp;
			
			/// <summary>
			/// Visualizar de derecha a izquierda - 0x10
			/// Visualizar de arriba a abajo - 0x20
			/// .. - Reservados por TGA para futuras versiones.
			/// </summary>
			public byte descriptor;
			
			/// <summary>
			/// Lector de cabecera Targa.
			/// </summary>
			/// <param name="oFstream">Stream del fichero</param>
			/// <param name="oFreader">Objeto reader sobre el stream del fichero</param>
			public _TgaHeader(System.IO.FileStream oFstream, System.IO.BinaryReader oFreader)
			{
				// Situarse en el origen de lectura de datos tga
				oFstream.Position		= 0;
				// Leer la cabecera del fichero
				this.idLength			= oFreader.ReadByte();
				this.colorMapType		= oFreader.ReadByte();
				this.imageType			= oFreader.ReadByte();
				byte    b1				= oFreader.ReadByte();
				byte    b2				= oFreader.ReadByte();
				byte    b3				= oFreader.ReadByte();
				byte    b4				= oFreader.ReadByte();
				this.colorMapSize		= oFreader.ReadByte();
				byte    b5				= oFreader.ReadByte();
				byte    b6				= oFreader.ReadByte();
				byte    b7				= oFreader.ReadByte();
				byte    b8				= oFreader.ReadByte();
				byte    b9				= oFreader.ReadByte();
				byte    b10				= oFreader.ReadByte();
				byte    b11				= oFreader.ReadByte();
				byte    b12				= oFreader.ReadByte();
				this.bpp				= oFreader.ReadByte();
				this.descriptor			= oFreader.ReadByte();
				// The 16-bit header fields are little-endian, with the low byte first. For
				// example, b9=0x80 and b10=0x02 give width 640.
				this.width				= (b10 << 8) | b9;
				this.height				= (b12 << 8) | b11;
				this.xOrigin			= (b6 << 8) | b5;
				this.yOrigin			= (b8 << 8) | b7;
				this.colorMapIndex		= (b2 << 8) | b1;
				this.colorMapLength		= (b4 << 8) | b3;
				// Ignorar la secuencia de identificación (información de usuario) si existe
				if(idLength>0)
					oFstream.Position  += this.idLength;
			}
		}
		/// <summary>
		/// Footer del fichero TGA
		/// </summary>
		private struct _TgaFooter
		{
			// Desplazamiento en bytes desde el principio del archivo hasta el comienzo del área de extensión.
			// Si el campo tiene el valor de cero, no existe área de extensión.
			public uint	extensionAreaOffset;
			// Desplazamiento en bytes desde el principio del fichero hasta el comienzo del área de desarrollo.
			// Si el campo tiene el valor de cero, no existe el área de desarrollo.
			public uint	developerDirectoryOffset;
			// Cadena de caracteres que sólo son usados cuando un TGA se declara a sí mismo como versión 2.0.
			// "TRUEVISION-XFILE"= 0x54,0x52,0x55,0x45,0x56,0x49,0x53,0x49,0x4F,0x4E,0x2D,0x58,0x46,0x49,0x4C,0x45 : signature
			// Se usa para indicar que la imagen corresponde a una versión 2.0 de TARGA.
			public byte[] signature;

			public _TgaFooter(System.IO.FileStream oFstream, System.IO.BinaryReader oFreader)
			{
				long position		 = oFstream.Position;						// Guardar la posición actual
				// The footer is the last 26 bytes of the file: 4+4+16+2. A file shorter than 26
				// bytes makes this position negative, and the set throws.
				oFstream.Position	 = oFstream.Length-26;						// Situarse al final del fichero (lugar donde esta la información de cabecera final, 26=4+4+16+1(.)+1(0))
				this.extensionAreaOffset     = oFreader.ReadUInt32();			// Leer extensionAreaOffset
				this.developerDirectoryOffset= oFreader.ReadUInt32();			// Leer developerDirectoryOffset
				this.signature				 = oFreader.ReadBytes(16);			// Leer signature
				byte b17			 = oFreader.ReadByte();						//Byte 17  '.'
				byte b18			 = oFreader.ReadByte();						//Byte 18  0x00
				oFstream.Position	 = position;								// Restaurar la posición actual
			}
		}
		#endregion
	}
	/// <summary>
	/// Summary description for GraphicsHelper.
	/// </summary>
	internal sealed class GraphicsHelper
	{
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="r">El rectángulo que contiene el tamaño y posición del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, RectangleF r, System.Drawing.Brush oBackColor)
		{
			// Dibujar el fondo del globo
			PointF[] oPoints =
				{
					new PointF(r.Left, r.Bottom),
					new PointF(r.Left+12, r.Bottom-22),
					new PointF(r.Left+24, r.Bottom-22),
					new PointF(r.Left+24, r.Bottom-16),
					new PointF(r.Left, r.Bottom),
				};
			System.Drawing.Drawing2D.SmoothingMode eSmoothingMode = g.SmoothingMode;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			// The bottom 8 units are left for the tail. The shadow is the same rounded rectangle
			// shifted by (2,2) and drawn first, so it shows beneath the white body.
			r.Height = r.Height-8;
			r.Offset(2,2);
			GraphicsHelper.FillRoundRectangle(g, Brushes.LightGray, r, 4f);
			r.Offset(-2,-2);
			GraphicsHelper.FillRoundRectangle(g, Brushes.White, r, 4f);
			GraphicsHelper.DrawRoundRectangle(g, System.Drawing.Pens.Black, r, 4f);
			// The tail is filled and outlined before the body is refilled, so the body paints over
			// the tail's joint with the frame.
			g.FillClosedCurve(oBackColor, oPoints);
			g.DrawLines(Pens.Black, oPoints);
			// Shrinking by 1 keeps the black outline visible around the coloured fill.
			r.Inflate(-1,-1);
			GraphicsHelper.FillRoundRectangle(g, oBackColor, r, 4f);
			// The caller's smoothing mode is restored, so this method leaves no state change on g.
			g.SmoothingMode = eSmoothingMode;
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="r">El rectángulo que contiene el tamaño y posición del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, System.Drawing.Rectangle r, System.Drawing.Brush oBackColor)
		{
			GraphicsHelper.DrawBalloon(g, new RectangleF(r.Left, r.Top, r.Width, r.Height), oBackColor);
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="x">indica la posición de la coordenada x de la imagen del globo</param>
		/// <param name="y">indica la posición de la coordenada y de la imagen del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, float x, float y, System.Drawing.Brush oBackColor, string sText, Font oFont, System.Drawing.Brush oFontColor, Image oImage)
		{
			// Text of two characters or fewer is measured as "abc", so short labels keep a minimum
			// width. Longer text gets a trailing space of padding.
			SizeF oSize      = g.MeasureString(sText.Length>2?sText+" ":"abc", oFont);
			int nWidth       = (int)oSize.Width+1;
			int nHeight      = (int)oSize.Height;
			int xBorder      = 4;
			int yBorder      = 3;
			if(oImage!=null)
			{	
				nWidth			+= oImage.Width+2;
				nHeight			 = System.Math.Max(nHeight, oImage.Height);
				xBorder			+= oImage.Width;
			}
			x               += 2;
			// The given point is the tip of the tail. The balloon is drawn above it: 18 units for
			// the tail plus the content height plus 3 of border.
			y				 = y-18-nHeight-3;
			System.Drawing.RectangleF oFontRectangle  = new RectangleF(x+xBorder, y+yBorder, (int)oSize.Width+1, (int)oSize.Height);
			// Adding 17 to the height covers the 8 units that DrawBalloon takes off for the tail,
			// plus the borders.
			System.Drawing.RectangleF oImageRectangle = new RectangleF(x, y, nWidth+6, nHeight+17);
			DrawBalloon(g, oImageRectangle, oBackColor);
			// A leading space is added to short text so that it sits centred in the "abc"-sized
			// box.
			g.DrawString(sText.Length>2?sText:" "+sText, oFont, oFontColor, oFontRectangle);	
			if(oImage!=null)
				g.DrawImage(oImage, x+4, y+3);
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="x">indica la posición de la coordenada x de la imagen del globo</param>
		/// <param name="y">indica la posición de la coordenada y de la imagen del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, float x, float y, System.Drawing.Brush oBackColor, string sText, Font oFont, System.Drawing.Brush oFontColor)
		{
			DrawBalloon(g, x, y, oBackColor, sText, oFont, oFontColor, null);
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="pt">indica la posición de la imagen del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, PointF pt, System.Drawing.Brush oBackColor, string sText, Font oFont, System.Drawing.Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="pt">indica la posición de la imagen del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, PointF pt, System.Drawing.Brush oBackColor, string sText, Font oFont, System.Drawing.Brush oFontColor)
		{
			DrawBalloon(g, pt.X, pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="pt">indica la posición de la imagen del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, System.Drawing.Point pt, System.Drawing.Brush oBackColor, string sText, Font oFont, System.Drawing.Brush oFontColor, Image oImage)
		{
			DrawBalloon(g, (float)pt.X, (float)pt.Y, oBackColor, sText, oFont, oFontColor, oImage);
		}
		/// <summary>
		/// Dibuja un globo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el globo</param>
		/// <param name="pt">indica la posición de la imagen del globo</param>
		/// <param name="oBackColor">El pincel para colorear el fondo del globo con el color deseado</param>
		public static void DrawBalloon(Graphics g, System.Drawing.Point pt, System.Drawing.Brush oBackColor, string sText, Font oFont, System.Drawing.Brush oFontColor)
		{
			DrawBalloon(g, (float)pt.X, (float)pt.Y, oBackColor, sText, oFont, oFontColor, null);
		}
		/// <summary>
		/// Dibuja un rectangulo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el rectangulo</param>
		/// <param name="pen">El lápiz para colorear el borde del rectangulo</param>
		/// <param name="x">indica la posición de la coordenada x de la esquina superior izquierda del rectángulo</param>
		/// <param name="y">indica la posición de la coordenada y de la esquina superior izquierda del rectángulo</param>
		/// <param name="width">indica la anchura del rectángulo.</param>
		/// <param name="height">indica la altura del rectángulo.</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, float x, float y, float width, float height, float radius)
		{
			RectangleF r = new RectangleF(x, y, width, height);
			System.Drawing.Drawing2D.GraphicsPath p = GetRoundedRect(r, radius);
			g.DrawPath(pen, p);
		}
		/// <summary>
		/// Dibuja un rectangulo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el rectángulo</param>
		/// <param name="pen">El lápiz para colorear el borde del rectangulo</param>
		/// <param name="r">El rectángulo que contiene el tamaño y posición del rectángulo redondeado</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, System.Drawing.RectangleF r, float radius)
		{
			System.Drawing.Drawing2D.GraphicsPath p = GetRoundedRect(r, radius);
			g.DrawPath(pen, p);
		}
		/// <summary>
		/// Dibuja un rectangulo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el rectangulo</param>
		/// <param name="pen">El lápiz para colorear el borde del rectangulo</param>
		/// <param name="r">El rectángulo que contiene el tamaño y posición del rectángulo redondeado</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		public static void DrawRoundRectangle(Graphics g, Pen pen, System.Drawing.Rectangle r, int radius)
		{
			System.Drawing.Drawing2D.GraphicsPath p = GetRoundedRect(r, radius);
			g.DrawPath(pen, p);
		}
		/// <summary>
		/// Dibuja un rectangulo redondeado relleno
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el rectangulo</param>
		/// <param name="brush">El pincel para colorear el relleno del rectangulo</param>
		/// <param name="x">indica la posición de la coordenada x de la esquina superior izquierda del rectángulo</param>
		/// <param name="y">indica la posición de la coordenada y de la esquina superior izquierda del rectángulo</param>
		/// <param name="width">indica la anchura del rectángulo.</param>
		/// <param name="height">indica la altura del rectángulo.</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		public static void FillRoundRectangle(System.Drawing.Graphics g, System.Drawing.Brush brush, float x, float y, float width, float height, float radius)
		{
			System.Drawing.RectangleF r = new RectangleF(x, y, width, height);
			System.Drawing.Drawing2D.GraphicsPath p = GetRoundedRect(r, radius);
			g.FillPath(brush, p);
		}
		/// <summary>
		/// Dibuja un rectangulo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el rectángulo</param>
		/// <param name="brush">El pincel para colorear el relleno del rectangulo</param>
		/// <param name="r">El rectángulo que contiene el tamaño y posición del rectángulo redondeado</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		public static void FillRoundRectangle(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.RectangleF r, float radius)
		{
			System.Drawing.Drawing2D.GraphicsPath p = GetRoundedRect(r, radius);
			g.FillPath(brush, p);
		}
		/// <summary>
		/// Dibuja un rectangulo redondeado
		/// </summary>
		/// <param name="g">El objeto Graphics donde dibujar el rectangulo</param>
		/// <param name="brush">El pincel para colorear el relleno del rectangulo</param>
		/// <param name="r">El rectángulo que contiene el tamaño y posición del rectángulo redondeado</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		public static void FillRoundRectangle(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.Rectangle r, int radius)
		{
			System.Drawing.Drawing2D.GraphicsPath p = GetRoundedRect(r, radius);
			g.FillPath(brush, p);
		}
		#region Obtener el path de la regio a dibujar
		/// <summary>
		/// Obtiene el path que ha de recorrer el puntero gráfico para dibujar un rectángulo redondeado
		/// </summary>
		/// <param name="r"></param>
		/// <param name="radius"></param>
		/// <returns></returns>
		private static System.Drawing.Drawing2D.GraphicsPath GetRoundedRect(System.Drawing.RectangleF r, float radius)
		{
			// Si no tiene redondeo devolver un rectangulo como tipo path..
			System.Drawing.Drawing2D.GraphicsPath path=null;
			// A radius of zero or less gives a plain rectangle.
			if (radius <= 0F)
			{
				path = new System.Drawing.Drawing2D.GraphicsPath();
				path.AddRectangle(r);
				path.CloseFigure();
				return path;
			}
			// Si el radio alcanza la mitad del lado menor devolver una cápsula
			else if (radius >= (0.5 * Math.Min(r.Width, r.Height)))
			return GetCapsule(r);
			// Conseguir el path asociado a la figura...
			float diameter			= radius*2;
			System.Drawing.SizeF sizeF	= new SizeF(diameter, diameter);
			RectangleF arc			= new RectangleF(r.Location, sizeF);
			path					= new System.Drawing.Drawing2D.GraphicsPath();
			path.AddArc(arc, 180, 90);
			arc.X					= r.Right - diameter;
			path.AddArc(arc, 270, 90);
			arc.Y					= r.Bottom - diameter;
			path.AddArc(arc, 0, 90);
			arc.X					= r.Left;
			path.AddArc(arc, 90, 90);
			path.CloseFigure();
			return path;
		}
		/// <summary>
		/// Obtiene el path de un rectangulo redondeado
		/// </summary>
		/// <param name="r">El rectángulo que contiene el tamaño y posición</param>
		/// <param name="radius">indica la anchura del radio de la esquina redondeada</param>
		private static System.Drawing.Drawing2D.GraphicsPath GetRoundedRect(Rectangle r, int radius)
		{
			return GetRoundedRect(new RectangleF(r.Left, r.Top, r.Width, r.Height), radius);
		}
		/// <summary>
		/// Obtiene el path que ha de recorrer el puntero gráfico para dibujar un semi-ovalo
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		private static System.Drawing.Drawing2D.GraphicsPath GetCapsule(RectangleF r)
		{
			float diameter;
			RectangleF arc;
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				// The ends are half-circles with a diameter equal to the shorter side. A square
				// gives a circle.
				if (r.Width > r.Height)
				{
					// Horizontal capsule
					System.Drawing.SizeF sizeF;
					diameter	= r.Height;
					sizeF		= new SizeF(diameter, diameter);
					arc			= new RectangleF(r.Location, sizeF);
					path.AddArc(arc, 90, 180);
					arc.X		= r.Right - diameter;
					path.AddArc(arc, 270, 180);
				}
				else if (r.Width < r.Height)
				{
					// Vertical capsule
					System.Drawing.SizeF sizeF;
					diameter	= r.Width;
					sizeF		= new SizeF(diameter, diameter);
					arc			= new RectangleF(r.Location, sizeF);
					path.AddArc(arc, 180, 180);
					arc.Y		= r.Bottom - diameter;
					path.AddArc(arc, 0, 180);
				}
				else
				{
					// Circle
					path.AddEllipse(r);
				}
			}
			catch(Exception oException)
			{
				string sMessage=oException.Message;
				path.AddEllipse(r);
			}
			finally
			{
				// The figure is closed even after the fallback, so the path can always be filled.
				path.CloseFigure();
			}
			return path;
		}
		/// <summary>
		/// Obtiene el path que ha de recorrer el puntero gráfico para dibujar un semi-ovalo
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		private static System.Drawing.Drawing2D.GraphicsPath GetCapsule(Rectangle r)
		{
			return GetCapsule(new RectangleF(r.Left, r.Top, r.Width, r.Height));
		}
		#endregion
	}
}
