using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;


using LORVETEC.Services.CoreServer;

namespace LORVETEC.Services.RasterServer
{
    /// <summary>
    /// Exception specialization class for the Raster server subsystem.
    /// </summary>
    [Serializable()]
    public class RasterException : Exception
    {
        public RasterException()
        {
        }

        public RasterException(string msg) : base(msg)
        {
        }

        public RasterException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }

    /// <summary>
    /// Clase que representa una libreria de cosntrucciones.
    /// </summary>
    class cLibrary : IDisposable
    {
        // Offset de la cabecera.
        protected static readonly int TAMANO_CABECERA;
        // Offset de los bits, dentro de la cabecera.
        protected static readonly int TAMANO_BITS;

        public int gid;
        protected double m_dPixelSize;
        protected int m_iEscalas;

        public double xLow;
        public double yLow;
        public double xHigh;
        public double yHigh;
        public double zLow;
        public double zHigh;

        protected int m_iType;
        internal int m_iLib_psize;
        internal int m_iTile_psize;
        protected int m_iCompresion;

        protected string m_sNombreFichero;
        protected System.IO.FileStream m_oFs;
        protected System.IO.BinaryReader m_oBr;

        // Extent valida. Partiendo de la extent original, un tile puede
        // no estar habitado o solo en parte. Estos parámetros indican la
        // extent habitada.
        internal double xValidLow;
        internal double yValidLow;
        internal double xValidHigh;
        internal double yValidHigh;

        // Image Provider.
        protected ILibraryImageProvider m_oImgReader;


        // Constructor estático.
        static cLibrary()
        {
            TAMANO_CABECERA = 1000000;
            TAMANO_BITS = 12500;
        }

        /// <summary>
        /// Constructor.
        /// Crea un objeto Library vacío.
        /// </summary>
        public cLibrary()
        {
            m_bIsNewFormat = true;
        }


        private bool m_bIsNewFormat = true;

        /// <summary>
        /// Constructor.
        /// Crea un objeto Library a partir de una librería.
        /// </summary>
        /// <param name="sLibFile">Nombre del fichero o directorio con el que se accede a la librería.</param>
        public cLibrary(string sLibFile)
        {
            // Source. ¿Es una imagen?
            if (ILibraryImageProvider.MatchSourceName(sLibFile))
            {
                if (this.m_oImgReader == null)
                {
                    if (!this.OpenLibraryImage(sLibFile))
                    {
                        this.Dispose();
                        throw new RasterException("Error al abrir " + sLibFile + ".");
                    }
                }

                return;
            }

            System.IO.FileStream oFS;
            try
            {
                oFS = new System.IO.FileStream(sLibFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            }
            catch (Exception e)
            {
                string sMessage = "Error al abrir " + sLibFile + ".\n" + e.Message;
                throw new RasterException(sMessage);
            }

            System.IO.BinaryReader oBr = new System.IO.BinaryReader(oFS);

            // La primer avez que se abre, asumimos que es el nuevo formato. El método
            // valor del método IsNewFormat() debería ser consistenta. Puede influir
            // muy poco, expectativas de lectura de cabecera, etc.
            m_bIsNewFormat = true;
            // The format flag is the last byte of the bit block that follows the 64-byte header
            // and the index area (64 + 1000000 + 12500 - 1 = 1012563). A value of 2 or more
            // selects the new layout. A file shorter than that makes ReadByte throw before any
            // header field is read.
            oFS.Position = 64 + TAMANO_CABECERA + TAMANO_BITS - 1;
            byte bNuevo = oBr.ReadByte();
            m_bIsNewFormat = (bNuevo >= 2);

            // Lee los atributos de la cabecera del fichero de la librería.
            oFS.Position = 0;

            if (m_bIsNewFormat)
            {
                // New layout: type at 0, pixel size at 8, scale count at 16, library and tile
                // pixel sizes at 20 and 24, compression at 28, and extent doubles at 32 to 63. The
                // skips keep the fields aligned, so reordering the reads shifts every field after
                // the change.
                m_iType = oBr.ReadInt16();
                oFS.Position += 6;
                m_dPixelSize = oBr.ReadDouble();
                m_iEscalas = oBr.ReadInt16();
                oFS.Position += 2;

                m_iLib_psize = oBr.ReadInt32();
                m_iTile_psize = oBr.ReadInt32();
                m_iCompresion = oBr.ReadInt16();
                oFS.Position += 2;

                xLow = oBr.ReadDouble();
                yLow = oBr.ReadDouble();
                xHigh = oBr.ReadDouble();
                yHigh = oBr.ReadDouble();
            }
            else
            {
                // Todas las formas de la librería son cuadradas y las coordenadas Z no están
                // en el nuevo formato.
                m_iType = oBr.ReadInt16();
                oFS.Position += 6;
                xLow = oBr.ReadDouble();
                yLow = oBr.ReadDouble();
                xHigh = oBr.ReadDouble();
                yHigh = oBr.ReadDouble();
                m_iLib_psize = oBr.ReadInt32();
                m_iTile_psize = oBr.ReadInt32();
                m_dPixelSize = oBr.ReadDouble();
                m_iEscalas = oBr.ReadInt16();
                oFS.Position += 2;
                m_iCompresion = oBr.ReadInt16();
                oFS.Position += 2;
            }

            // Binary libraries carry no Z range, so it is always zero.
            zLow = zHigh = 0;

            // For binary libraries the inhabited extent starts as the full extent.
            xValidLow = xLow;
            yValidLow = yLow;
            xValidHigh = xHigh;
            yValidHigh = yHigh;

            m_sNombreFichero = sLibFile;
            // The header reader is closed below. Tiles can only be read from a binary library
            // after ForceOpenLibrary opens its own stream.
            m_oFs = null;
            m_oBr = null;

            oBr.Close();
            oFS.Close();
        }



        /// <summary>
        /// Constructor.
        /// Crea un objeto Library a partir de una librería.]
        /// Ctor. copia.
        /// </summary>
        /// <param name="oSrcLibrary">Librería origen con la que hacer el ctor copia.</param>
        /// <param name="bOpenLibrary">Indica si la librería destino ha de abrirse al crearse.</param>
        public cLibrary(cLibrary oSrcLibrary, bool bOpenLibrary)
        {
            Copy(oSrcLibrary);
            if (bOpenLibrary)
            {
                ForceOpenLibrary();
            }
        }



        /// <summary>
        /// Destructor.
        /// </summary>
        ~cLibrary()
        {
            // Dispose may run more than once; each resource is nulled after release, so a second
            // call does nothing.
            Dispose();
        }

        /// <summary>
        /// Método público para desatacher de memoria ciertos recursos.
        /// Sólo debe ser llamado desde la clase
        /// </summary>
        public void Dispose()
        {
            if (this.m_oBr != null)
            {
                this.m_oBr.Close();
                this.m_oBr = null;
            }

            if (this.m_oFs != null)
            {
                this.m_oFs.Close();
                this.m_oFs = null;
            }

            if (this.m_oImgReader != null)
            {
                ILibraryImageProvider.DestroyInstance(ref this.m_oImgReader);
                this.m_oImgReader = null;
            }
        }

        internal bool HasLibraryImageProvider
        {
            get
            {
                return (this.m_oImgReader != null);
            }
        }

        /// <summary>
        /// Opens the binary stream only once, while m_oBr is null. Image sources get a provider
        /// instead and never open m_oFs.
        /// </summary>
        internal virtual void ForceOpenLibrary()
        {
            // Source. ¿Es una imagen?
            if (ILibraryImageProvider.MatchSourceName(this.m_sNombreFichero))
            {
                if (this.m_oImgReader == null)
                {
                    this.OpenLibraryImage(this.m_sNombreFichero);
                }

                return;
            }

            if (m_oBr == null)
            {
                try
                {
                    m_oFs = new System.IO.FileStream(m_sNombreFichero, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    m_oBr = new System.IO.BinaryReader(m_oFs);
                }
                catch (Exception e)
                {
                    string sMessage = "Error al abrir " + m_sNombreFichero + ".\n" + e.Message;
                    throw new RasterException(sMessage);
                }
            }
        }

        private bool OpenLibraryImage(string sImageFile)
        {
            int iWidth = 0;
            int iHeight = 0;
            int iCompresion = 1;

            double xLow = 0;
            double yLow = 0;
            double xHigh = 0;
            double yHigh = 0;
            double dPixelSizeFactorX = 0;
            double dPixelSizeFactorY = 0;


            this.m_oImgReader = ILibraryImageProvider.CreateInstance(sImageFile);
            if (this.m_oImgReader == null)
            {
                return false;
            }

            if (!this.m_oImgReader.OpenImage(sImageFile,
                ref xLow, ref yLow, ref xHigh, ref yHigh,
                ref iWidth, ref iHeight,
                ref iCompresion, ref dPixelSizeFactorX, ref dPixelSizeFactorY))
            {
                return false;
            }

            this.xValidLow = xLow;
            this.yValidLow = yLow;
            this.xValidHigh = xHigh;
            this.yValidHigh = yHigh;

            this.m_iType = 5;	// Sólo admite formas cuadradas.
            this.m_iTile_psize = 1024;
            this.m_iCompresion = iCompresion;
            // The smaller of the two absolute pixel factors becomes the reference pixel size.
            this.m_dPixelSize = Math.Abs(dPixelSizeFactorX) < Math.Abs(dPixelSizeFactorY) ? Math.Abs(dPixelSizeFactorX) : Math.Abs(dPixelSizeFactorY);
            this.m_iEscalas = 0;

            // Las dimensiones de la librería siempre son múltiplos de 2.
            int iPixelsX = iWidth - 1;
            int iPixelsY = iHeight - 1;
            int iTiles = this.m_iTile_psize;
            // Ceiling division into 1024-pixel tiles. For example, a width of 3001 gives 3000
            // pixels and 3 tiles per row.
            int iTilesRow = (iPixelsX % iTiles) != 0 ? 1 + (int)((double)iPixelsX / (double)iTiles) : (int)((double)iPixelsX / (double)iTiles);
            int iTilesCol = (iPixelsY % iTiles) != 0 ? 1 + (int)((double)iPixelsY / (double)iTiles) : (int)((double)iPixelsY / (double)iTiles);

            int iEscalas = 1;
            int iTilesEscalaRef = 1;
            // Rounds the tile count up to a power of two. Each doubling adds one scale. With 3
            // tiles the reference becomes 4, there are 3 scales, and the library side is 4096
            // pixels.
            while ((iTilesRow > iTilesEscalaRef) || (iTilesCol > iTilesEscalaRef))
            {
                iTilesEscalaRef *= 2;
                ++iEscalas;
            }

            this.m_iEscalas = iEscalas;
            this.m_iLib_psize = iTilesEscalaRef * iTiles;

            // Only the centre of the image extent is kept. The library extent is rebuilt as a
            // 4096-pixel-style square around that centre, while the valid extent keeps the real
            // image bounds.
            double dWidth = Math.Abs(xHigh - xLow);
            double dHeight = Math.Abs(yHigh - yLow);
            double xCenter = xLow + (0.5 * dWidth);
            double yCenter = yLow + (0.5 * dHeight);
            dWidth = (double)this.m_iLib_psize * Math.Abs(dPixelSizeFactorX);
            dHeight = (double)this.m_iLib_psize * Math.Abs(dPixelSizeFactorY);


            this.xLow = xCenter - (0.5 * dWidth);
            this.yLow = yCenter - (0.5 * dHeight);
            this.xHigh = xCenter + (0.5 * dWidth);
            this.yHigh = yCenter + (0.5 * dHeight);
            this.zLow = this.zHigh = 0;

            this.m_sNombreFichero = sImageFile;

            return true;
        }

        internal virtual cLibrary Clone(bool bOpenLibrary)
        {
            return new cLibrary(this, bOpenLibrary);
        }

        public virtual void Copy(cLibrary oSrcLibrary)
        {
            this.gid = oSrcLibrary.gid;
            this.m_iType = oSrcLibrary.m_iType;
            this.m_dPixelSize = oSrcLibrary.m_dPixelSize;
            this.m_iEscalas = oSrcLibrary.m_iEscalas;
            this.m_iLib_psize = oSrcLibrary.m_iLib_psize;
            this.m_iTile_psize = oSrcLibrary.m_iTile_psize;
            this.m_iCompresion = oSrcLibrary.m_iCompresion;
            this.xLow = oSrcLibrary.xLow;
            this.yLow = oSrcLibrary.yLow;
            this.xHigh = oSrcLibrary.xHigh;
            this.yHigh = oSrcLibrary.yHigh;
            this.zLow = oSrcLibrary.zLow;
            this.zHigh = oSrcLibrary.zHigh;
            this.m_sNombreFichero = oSrcLibrary.m_sNombreFichero;
            this.m_bIsNewFormat = oSrcLibrary.m_bIsNewFormat;

            this.xValidLow = oSrcLibrary.xValidLow;
            this.yValidLow = oSrcLibrary.yValidLow;
            this.xValidHigh = oSrcLibrary.xValidHigh;
            this.yValidHigh = oSrcLibrary.yValidHigh;

            // The image provider is cloned rather than shared. The file stream is never copied, so
            // each instance owns its own reader.
            if (oSrcLibrary.m_oImgReader != null)
            {
                this.m_oImgReader = ILibraryImageProvider.CloneInstance(oSrcLibrary.m_oImgReader);
            }
        }


        /// <summary>
        /// Obtiene la resolución de los píxels en una determinada escala.
        /// </summary>
        /// <param name="iScale">escala deseada</param>
        /// <returns>la resolución de los píxels a la escala pedida</returns>
        public double GetPixelSize(int iScale)
        {
            // Scale 1 is the finest, and each scale doubles the pixel size, capped at the library
            // width. With 0.5 at scale 1, scale 3 gives 2.
            double dRet = m_dPixelSize * Math.Pow((double)2, (iScale - 1));
            if (dRet > (xHigh - xLow))
                return (xHigh - xLow);
            else
                return dRet;
        }

        /// <summary>
        /// Obtiene la escala en la que la resolución de los píxels provoca que cada
        /// píxel ocupe 1 píxel de pantalla.
        /// </summary>
        /// <returns>la escala pedida</returns>
        public int GetCriticalScale()
        {
            int iTilesEscalaRef = m_iLib_psize / m_iTile_psize;
            // log2 of the tiles per side, plus one, is the first scale where one tile covers the
            // whole library. For 4096/1024 = 4 that is scale 3.
            double dCritica = Math.Log10((double)iTilesEscalaRef) / Math.Log10((double)2);
            return (1 + cTile.RoundDoubleToInt32(dCritica));
        }

        /// <summary>
        /// Obtiene el número de tiles que tiene cada lado de la librería en una escala determinada.
        /// </summary>
        /// <param name="iScale">Escala para la que calcular el número de tiles por lado.</param>
        /// <returns>El número de tiles por lado en la escala pedida</returns>
        public int NumTilesPerSide(int iScale)
        {
            int iTilesEscalaRef = m_iLib_psize / m_iTile_psize;
            // Halves per scale and never drops below 1. With 4 tiles, scale 2 gives 2, and scale 4
            // gives 0.5, which becomes 1.
            int iNumTilesLado = (int)((double)iTilesEscalaRef / Math.Pow((double)2, (iScale - 1)));
            if (iNumTilesLado < 1)
                iNumTilesLado = 1;
            return iNumTilesLado;
        }



        /// <summary>
        /// Calcula el byte al que hay que ir en el fichero de la librería
        /// para leer los datos de un determinado tile.
        /// </summary>
        /// <param name="escala">identificador de la escala</param>
        /// <param name="fila">fila del tile</param>
        /// <param name="columna">columna del tile</param>
        /// <returns>Offset al que hay que acudir para leer el tile.</returns>
        private int TileOffset(int escala, int fila, int columna)
        {
            // Index entries are stored scale by scale. Scale 1 holds side² entries, and each
            // following scale holds a quarter of the previous one, at least 1.
            int iTamGrupo = (m_iLib_psize / m_iTile_psize);	// lado en nº de tiles del grupo a escala mayor.
            iTamGrupo *= iTamGrupo;	// area en nº de tiles del grupo.


            int iOffset;
            if (escala == 1)
            {
                iOffset = 0;
            }
            else
            {
                iOffset = iTamGrupo;
            }

            double dAreaEscala;
            double dTileAreaEscala;
            for (int i = 2; i < escala; ++i)
            {
                dAreaEscala = iTamGrupo / Math.Pow(4, i - 1);	// Area en nº de tiles.
                dTileAreaEscala = dAreaEscala < 1 ? 1 : dAreaEscala;
                iOffset += (int)dTileAreaEscala;
            }

            int iTilesEscalaRef = (m_iLib_psize / m_iTile_psize); // El grupo de tiles a máxima resolución.
            int iNumTilesLado = (int)(iTilesEscalaRef / Math.Pow(2, escala - 1));	// El grupo de tiles a la escala pedida.
            if (iNumTilesLado < 1)
                iNumTilesLado = 1;

            // Rows and columns are 1-based and stored row-major within a scale. For example, with
            // side 4, scale 3, row 1, column 2: 16 + 4 + 0 + 1 = 21 entries, so the byte position
            // is 64 + 21 * 8 = 232.
            iOffset += iNumTilesLado * (fila - 1);
            iOffset += columna - 1;

            // Tras los 64 bytes de cabecera, cada entrada del índice ocupa
            // dos enteros de 4 bytes: offset y tamaño del tile.
            int iRet = 64 + iOffset * 4 * 2;
            return (iRet);
        }

        /// <summary>
        /// Lee del fichero de la libreria la imagen de un tile,
        /// </summary>
        /// <param name="iScale">Escala del tile, en la que se desea leer la imagen.</param>
        /// <param name="iCol">Columna del tile, en la que se desea leer la imagen.</param>
        /// <param name="iRow">Fila del tile, en la que se desea leer la imagen.</param>
        /// <param name="tile">Tile en el que se pondrán los datos y la imagen devueltos
        /// por el servidor de cartografía.</param>
        /// <returns>Verdad si pudo leerlo, falso en caso contrario.</returns>
        public bool ReadImageTile(int iScale, int iCol, int iRow, out cTile tile)
        {
            // Cálculo de parámetros geométricos del tile solicitado.
            int iNumTilesPerSide = NumTilesPerSide(iScale);
            // Columns count from xLow rightwards and rows from yHigh downwards, both starting at
            // 1. For example, with a 2048-unit library, 2 tiles per side and pixel size 1, a tile
            // spans 1024 units and 1024 pixels.
            double dExtentLado = (xHigh - xLow) / iNumTilesPerSide;
            double dTileTam = dExtentLado / GetPixelSize(iScale);
            int iTileTam = (int)Math.Round(dTileTam);
            double xLowTile = xLow + (iCol - 1) * dExtentLado;
            double xHighTile = xLowTile + dExtentLado;
            double yHighTile = yHigh - (iRow - 1) * dExtentLado;
            double yLowTile = yHighTile - dExtentLado;

            // Creación del tile.
            tile = new cTile(gid, m_dPixelSize, iRow, iCol, iScale,
                xLowTile, yLowTile, xHighTile, yHighTile, iTileTam);

            return this.ReadImageTile(tile);
        }

        /// <summary>
        /// Lee del fichero de la librería la imagen de un tile,
        /// </summary>
        /// <param name="tile">Tile en el que se pondrán los datos y la imagen devueltos
        /// por el servidor de cartografía.</param>
        /// <returns>Verdad si pudo leerlo, falso en caso contrario.</returns>
        public bool ReadImageTile(cTile tile)
        {
            if (this.m_oImgReader != null)
            {
                // Access to the provider is serialised per instance, since clones get their own
                // provider.
                lock (this.m_oImgReader)
                {
                    // Bajamos a las sublibrerías.
                    if (!this.m_oImgReader.OverlapsExtent(tile.xLow, tile.yLow, tile.xHigh, tile.yHigh))
                    {
                        return false;
                    }

                    int iCompresion = 0;
                    // Image sources always render at the fixed tile pixel size, whatever size the
                    // tile itself records.
                    tile.Image = this.m_oImgReader.GetViewImage(tile.xLow, tile.yLow, tile.xHigh, tile.yHigh,
                        this.m_iTile_psize, this.m_iTile_psize,
                        ref iCompresion);

                    // A null or zero-length image counts as not read.
                    return ((tile.Image != null) && (tile.Image.GetLength(0) > 0));
                }
            }


            // Cálculo del offset de los datos de ese tile.
            long iOffset = TileOffset(tile.Scale, tile.Row, tile.Col);
            // The 8-byte index entry must lie entirely inside the index area that follows the
            // 64-byte header.
            if (iOffset > (TAMANO_CABECERA - 8 + 64))
            {
                throw new RasterException("Se intenta leer más allá del límite de la cabecera.");
            }


            // Posiciona el offset dentro del fichero que contiene el offset del tile.
            try
            {
                // m_oFs is only set after ForceOpenLibrary. Without it this line fails and is
                // reported as a RasterException.
                m_oFs.Position = iOffset;
            }
            catch (Exception e)
            {
                throw new RasterException("Error al posicionar el FileStream para leer el tile.", e);
            }


            // Lee los datos de offset y tamaño del tile.
            // Está guardado como Long, pero no superará 2^31 bytes de tamaño.
            int iOffsetT, iTam;
            try
            {
                iOffsetT = m_oBr.ReadInt32();
                iTam = m_oBr.ReadInt32();
            }
            catch (Exception e)
            {
                throw new RasterException("Error al leer el offset y el tamaño del tile.", e);
            }

            // El tile está vacío.
            if (iOffsetT == -1)
            {
                return (false);
            }


            // En el nuevo formato el offset almacenado está desplazado según la fila y la
            // columna del tile. El siguiente código calcula el offset real.
            if (this.m_bIsNewFormat)
            {
                // For example, row 2 and column 3 subtract 2*2 + 3*3 = 13 from the stored offset.
                iOffsetT -= tile.Row * 2 + tile.Col * 3;
            }

            // Posiciona el offset dentro del Stream del fichero que contiene los tiles.
            try
            {
                m_oFs.Position = iOffsetT;
                // ReadBytes returns fewer bytes than iTam if the file ends first.
                tile.Image = m_oBr.ReadBytes(iTam);
            }
            catch (Exception e)
            {
                // A failed read leaves the tile without an image before the exception is raised.
                tile.Image = null;
                throw new RasterException("Error al leer el tile.", e);
            }


            return (true);
        }


        /// <summary>
        /// <para>Accede al valor de la resolución de un pixel en la escala de referencia.</para>
        /// </summary>
        public double PixelSize
        {
            get { return m_dPixelSize; }
        }

        /// <summary>
        /// <para>Accede al valor del número de escalas.</para>
        /// </summary>
        public int NumScales
        {
            get { return m_iEscalas; }
        }

        /// <summary>
        /// <para>Propiedad que devuelve el path completo de la librería.</para>
        /// </summary>
        public string SourceName
        {
            get { return this.m_sNombreFichero; }
        }
    }
}
