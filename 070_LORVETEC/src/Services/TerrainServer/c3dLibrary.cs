using System;
using System.Web;
using System.Web.Services;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;

using LORVETEC.Services.RasterServer;



namespace LORVETEC.Services.TerrainServer{
	/// <summary>
	/// La libreria extiende la libreria raster y añade lo que 
	/// concierne a los datos en 3d.
	/// </summary>
	internal class c3dLibrary : cLibrary{
		
		// Campos para datos específicos en formato MDT.
		//
		// Número de escalas mínimas que contiene la libreria
		protected int m_mdt_iEscalas;
		
		// Escala en la que acaban de estar los tiles 3d de la libreria.
		protected int m_mdt_iCorteEscalas;

		internal int m_mdt_iTile_psize; //Tamanio en pixeles del tile 3D
		
		/// <summary>
		/// Constructor. Extrae las informaciones sobre el archivo 
		///              desde el fichero z.lib, 
		///              el cual ha de existir y ser accesible.
		/// </summary>
		/// <param name="sZLibFile"> Nombre calificado (path relativo o absoluto) 
		///                          del fichero de librería </param>
		public c3dLibrary(string sZLibFile, cLibrary oRasterLibrary):base(){

			// Copies the raster fields first. The MDT fields are then overwritten from the z file.
			this.Copy(oRasterLibrary);

			FileStream fs;
			string error;

			// Abre el fichero de librería z
			try{
				fs = new System.IO.FileStream(sZLibFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			}catch(Exception e){
				error = "Error al abrir " + sZLibFile + ".\n" + e.Message;
				throw(new RasterException(error));
			};

			BinaryReader br = new BinaryReader(fs);

			// Salta los campos de la clase base que ya están inicializados.
			fs.Position += 8 /*Acumulador.Tam*/ + 8 /*Offset a la cabecera*/ + 8 /* xHigh, xLow */
						 +8 /* yHigh, yLow */;

			// Comienza la descripción del fichero de información con z lib
			oRasterLibrary.zLow =  this.zLow = br.ReadDouble(); // Level of the dem, low and high
			// Both libraries receive the same z range, so the raster library's values change too.
			oRasterLibrary.zHigh = this.zHigh = br.ReadDouble();

			// Tile z (mddt tile) features
			this.m_mdt_iTile_psize = br.ReadInt32(); // mdt tile size
			this.m_mdt_iEscalas = br.ReadInt16(); // Number of scales
			this.m_mdt_iCorteEscalas = br.ReadInt16();

			// Copia el dato 'nombre de fichero' a la propiedad de la libreria
			m_sNombreFichero = sZLibFile;
			// No stream stays open here. ReadMdtTile reads through m_oFs and m_oBr, so it has to
			// run on a copy made with bForceOpenLibrary true.
			m_oFs = null;
			m_oBr = null;
			br.Close();
			fs.Close();
		}

		/// <summary>
		/// Constructor de copia. <b> NUNCA</b> llama al constructor base interno, dado que
		/// eso indicaría que se han de leer de nuevo los datos del fichero de información y puede
		/// que no se disponga del path al fichero necesario, dado el uso habitual de este constructor de
		/// copia para poner en una pila de disponibilidad las libs de z.
		/// </summary>
		/// <param name="oSrcLibrary"> Librería origen </param>
		/// <param name="bForceOpenLibrary"> true si se ha de abrir el fichero de la librería </param>
		public c3dLibrary(c3dLibrary oSrcLibrary, bool bForceOpenLibrary):base(oSrcLibrary, bForceOpenLibrary){
		}

		internal virtual c3dLibrary Clone(bool bForceOpenLibrary){
			return new c3dLibrary(this, bForceOpenLibrary);
		}

		/// <summary>
		/// Copia una libreria sobre otra.
		/// </summary>
		public override void Copy(cLibrary oSrcLibrary){
			base.Copy(oSrcLibrary);
			
			// When the source is a plain cLibrary, the MDT fields keep their current values.
			if(oSrcLibrary is c3dLibrary){
				c3dLibrary oLibZ = (c3dLibrary)oSrcLibrary;
				
				this.m_mdt_iCorteEscalas = oLibZ.m_mdt_iCorteEscalas;
				this.m_mdt_iEscalas = oLibZ.m_mdt_iEscalas;
				this.m_mdt_iTile_psize = oLibZ.m_mdt_iTile_psize;
			}
		}

		/// <summary>
		/// Lee los valores de la librería de z y guarda el tile3d en tile
		/// </summary>
		public bool ReadMdtTile(c3dTile tile){
			int escala = tile.Scale;
			int fila = tile.Row;
			int columna = tile.Col;
			//posicionarse a principio de la cabecera
			int offset = TileOffsetZ(escala, fila, columna);
			
			// Compruebe que no se accede más allá de la cabecera.
			// Dado que la posición se determina asumiendo el máximo número de
			// entradas, la única forma que hay de detectarlo es saber hasta
			// qué posición llega la cabecera: 8 + 56; es decir, traduciendolo
			// a 'TAMANO_CABECERA' es: 8 + 56 - cabecera.zBase - 8, donde 8 es el
			// tamaño de los datos que indican el offset y el tamaño de los datos
			// que contiene cabecera, cabecera.zBase es siempre ZBASE=56 y se ha de
			// restar puesto que TILE_OFFSET ya inició desde la base de zbase (esa es
			// la intuición que hay detrás de este algoritmo).
			if(offset > cLibrary.TAMANO_CABECERA-8+56){
				throw(new RasterException("Se intenta leer más allá del límite de la cabecera."));
			}

			// Lee el offset y el tamaño del tile
			int coorlen;
			try{
				m_oFs.Position = offset;
			}catch(Exception e){
				throw(new RasterException("Error al posicionar el FileStream para leer el tile3D.", e));
			}
			
			try{
				offset = m_oBr.ReadInt32();
				coorlen = m_oBr.ReadInt32();
			}catch(Exception e){
				throw(new RasterException("Error al leer el offset y el tamaño del tile3D.", e));
			}
			
			// Si es un tile vacío, retorne false y no lea nada.
			if(offset== -1){
				return(false);
			}

			// Ahora mira la zona de coordenadas en funcion del tamaño del tile.
			tile.zRows = tile.zCols = (int)(Math.Sqrt( ((double)(coorlen-8))  / 4.0 )); // Tile cuadrado
			tile.zCoords = new float[tile.zCols*tile.zRows];
			if(tile.zCoords == null ){
				throw(new RasterException("Error al reservar memoria para el tile."));
			}
			
			// Va al offset correspondiente dentro del segmento de datos 
			// de las coordenadas.
			offset -= (fila*2 + columna*3);

			try{
				m_oFs.Seek(offset, System.IO.SeekOrigin.Begin);
			}catch(Exception e){
				tile.zCoords = null;
				throw(new RasterException("Error al posicionar el cursor para la lectura del tile.", e));
			}

			try{
				// Toma los datos en bruto haciendo una copia de los bytes,
				// ya que la conversión se produce en el mismo momento de la copia.
				byte[] bytes4tile = null;

				// Lee todo el tile
				int lengthTile = tile.zCols*tile.zRows*4;
				// ReadBytes returns fewer bytes at end of file. BlockCopy then throws, and the
				// handler below turns that into a RasterException.
				bytes4tile = m_oBr.ReadBytes(lengthTile);
				// Copia de los bytes leídos a los bytes que han de convertirse en
				// la zona de coordenadas del tile.
				Buffer.BlockCopy(bytes4tile, 0, tile.zCoords, 0, lengthTile);

				// Lee los máximos y mínimos del tile
				float[] maxMin = new float[2];
				bytes4tile = m_oBr.ReadBytes(2*4);
				// The file stores the low value first, then the high value.
				Buffer.BlockCopy(bytes4tile, 0, maxMin, 0, 8);

				tile.zLow = maxMin[0];
				tile.zHigh = maxMin[1];
			}catch(Exception e){
				// Clears the grid so a failed read leaves no partly filled tile.
				tile.zCoords = null;
				throw(new RasterException("Error de lectura de buffer en tile3D.", e));
			}

			return(true);
		}

		//
		//	Calcula el offset del tile 3D en la zona data del .zlib.
		//
		private int TileOffsetZ(int escala, int fila, int columna){
			// Primero calcula el offset cuando los tiles están completos.
			int lado;
			int totalTiles = 0;
			// Scales, rows and columns are 1-based. Every earlier scale adds its full square of
			// entries, so scale 1 adds none.
			for(int s=1; s<escala; s++){
				lado = NumZTilesPerSide(s);
				totalTiles += lado * lado;
			}
			
			// Ahora usa la escala actual
			lado = NumZTilesPerSide(escala);
			// Al menos un tile por lado
			if(lado < 1) lado = 1;

			// Coloca los siguientes tiles contando las filas
			totalTiles += lado * (fila - 1);
			// ...y finalmente las columnas.
			totalTiles += columna - 1;//posicion total en unidades de tiles
			
			//cada entrada de la cabecera ocupa dos enteros de 4 bytes
			//(offset y tamaño del tile)
			return 56 + totalTiles * 4 * 2;
		}
		/// <summary>
		/// Toma el número de columnas y filas.
		///  Está pensado en el caso de que el tile no esté completo, supuesto en el que se corta el número
		/// de datos  que se asume en algoritmos paramétricos.
		/// </summary>
		private int NumZTilesPerSide(int escala){//numero de tiles 3D por lado de la escala
			// Si la escala es inferior a la escala de corte (a partir de la cual hay menos tiles mdt)
			// Retorna 2 elevado a la diferencia entre el número de escalas y la escala de corte.
			if(m_mdt_iCorteEscalas > escala){
				return (int)(Math.Pow(2.0, m_mdt_iEscalas-m_mdt_iCorteEscalas));
			}else{
				// Below the cut scale the count per side stays fixed. For example, with 8 scales
				// and a cut at 3, scales 1 and 2 give 2^5 = 32 and scale 5 gives 2^3 = 8.
				return (int)(Math.Pow(2.0, m_mdt_iEscalas - escala));
			}
		}
	}
}
