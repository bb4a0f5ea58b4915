using System;
using System.Collections;
using LORVETEC.Services.RasterServer;

namespace LORVETEC.Services.TerrainServer
{
    ///<summary>Servidor de Mapas COTS-VADMapper por librerías.</summary>
    ///<remarks>
    ///<para>Los nodos de primer nivel deben ser o capas o universos.</para>
    ///<para>Las capas pueden contener universos o otras capas. Son simples agrupaciones.</para>
    ///<para>Los universos son los objetos que contienen las librerías. Una librería es asociada a un universo obligatoriamente. Una capa no puede contener librerías.</para>
    ///<para>Esto permite hacer muchas combinaciones de combinación entre librerías y universos.</para>
    ///<para>La estructura del archivo que sirve de configuración para el proveedor de mapas es:</para>
    ///<code>
    ///&lt;?xml version="1.0" encoding="utf-8" ?> 
    ///&lt;Universos>
    ///  &lt;Capas>
    ///    &lt;Capa nombre="FSDB Spain 1k">
    ///      &lt;Universo nombre="U_EUR_ESP_0000m">
    ///        &lt;año>2005&lt;/año>
    ///        &lt;resolución>3.0&lt;/resolución>
    ///        &lt;librería>.\FSDB_1k_Raster_ESP\FSDB_tiles_server.lib&lt;/librería>
    ///      &lt;/Universo>
    ///      &lt;Universo nombre="U_EUR_ESP_2000m">
    ///        &lt;año>2005&lt;/año>
    ///        &lt;resolución>9.0&lt;/resolución>
    ///        &lt;librería>.\FSDB_1k_Raster_ESP_2000m\FSDB_tiles_server.lib&lt;/librería>
    ///      &lt;/Universo>
    ///      &lt;Universo nombre="U_EUR_ESP_2000m_24bits">
    ///        &lt;año>2005&lt;/año>
    ///        &lt;resolución>9.0&lt;/resolución>
    ///        &lt;librería>.\FSDB_1k_Raster_ESP_2000m_24bits\FSDB_tiles_server.lib&lt;/librería>
    ///      &lt;/Universo>
    ///    &lt;/Capa>
    ///  &lt;/Capas>
    ///&lt;/Universos>
    ///</code>
    ///</remarks>
    class cTerrainProvider : IRasterProvider, ITerrainServer
    {
        #region Miembros Privados

        /// <summary>
        /// Universos cargados (xml terreno especifico)
        /// </summary>
        private ArrayList m_oUniversosMDT;

        /// <summary>
        /// Universos cargados (xml terreno general)
        /// </summary>
        protected ArrayList m_oUniversosSyncMDT;

        #endregion

        #region Constructor

        /// <summary>
        /// m_oUniversosMDT is filled while the base constructor runs, through the
        /// ProcessLibraryAttributes override, so it is already set when this body starts. It stays
        /// null if no library had a "libreríaZ" attribute.
        /// </summary>
        public cTerrainProvider(string sConfigXmlFile)
            : base(sConfigXmlFile)
        {
            if (m_oUniversosMDT != null)
            {
                // limpiamos los datos en altimetria de los universos de la config. general
                // y calculamos los zLow y zHigh a partir de los datos de las librerias de altimetria
                foreach (cUniverse currUniMdt in m_oUniversosMDT)
                {
                    // The seeds are replaced by the first library's values. An area with no
                    // elevation libraries keeps MaxValue/MinValue.
                    currUniMdt.zLow = double.MaxValue;
                    currUniMdt.zHigh = double.MinValue;

                    foreach (cLibrary currLibMdt in currUniMdt.m_oLibrerias)
                    {
                        if (currLibMdt.zLow < currUniMdt.zLow) currUniMdt.zLow = currLibMdt.zLow;
                        if (currLibMdt.zHigh > currUniMdt.zHigh) currUniMdt.zHigh = currLibMdt.zHigh;
                    }

                    // The wrapper is made after all elevation libraries have been added during
                    // loading.
                    currUniMdt.m_oLibreriasSync = ArrayList.Synchronized(currUniMdt.m_oLibrerias);

                    // buscamos el mismo universo en la configuración general y le calculamos los niveles bajo y alto de altimetria
                    cUniverse uni = GetUniverse(m_oUniversos, currUniMdt.Name);
                    if (uni != null)
                    {
                        uni.zLow = currUniMdt.zLow;
                        uni.zHigh = currUniMdt.zHigh;
                    }
                }

                // establecemos los universos como sincronizados
                m_oUniversosSyncMDT = ArrayList.Synchronized(m_oUniversosMDT);
            }
        }

        #endregion

        #region Destructor

        ~cTerrainProvider()
        {
            Dispose();
        }

        #endregion 
 
        #region IDisposable Members

        /// <summary>
        /// Liberación de recursos
        /// </summary>
        public override void Dispose()
        {
            // universos
            m_oUniversosMDT = null;
            m_oUniversosSyncMDT = null;

            // nos llamamos a nosotros mismos
            base.Dispose();
        }

        #endregion IDisposable Members

        #region Métodos Protegidos

        protected static cUniverse GetUniverse(ArrayList oUniverses, string sUniverseName)
        {
            foreach (cUniverse Universe in oUniverses)
                if (string.Compare(Universe.Name, sUniverseName, true) == 0)
                    return Universe;
            return null;
        }

        protected static c3dLibrary GetLibrary(ArrayList oLibraries, int gid)
        {
            foreach (c3dLibrary Library in oLibraries)
                if (Library.gid == gid)
                    return Library;
            return null;
        }

        #endregion 

        #region IRasterProvider Overrides

        /// <summary>
        /// Procesa los atributos de una libreria de la configuracion
        /// </summary>
        protected override void ProcessLibraryAttributes(string sXmlConfigFile,
            cUniverse oUniverse, cLibrary oLibrary, System.Xml.XmlAttributeCollection oXmlAttributes)
        {
            // The base hook does nothing; it is called to keep the chain intact.
            base.ProcessLibraryAttributes(sXmlConfigFile, oUniverse, oLibrary, oXmlAttributes);

            // si encontramos un atributo 'libreríaZ'...
            for (int iLibAttrib = 0, iLibAttribCount = oXmlAttributes.Count; iLibAttrib < iLibAttribCount; iLibAttrib++)
            {
                if (string.Compare(oXmlAttributes[iLibAttrib].Name, "libreríaZ", true) == 0)
                {
                    // lib mdt Z
                    string sLibParalajeFileName = oXmlAttributes[iLibAttrib].Value;

                    // arreglamos el nombre y path de la librería
                    sLibParalajeFileName = FixLibFileName(sXmlConfigFile, sLibParalajeFileName);

                    // buscamos en los universos del mdt recopilado anteriormente
                    cUniverse uni3d = null;
                    // Created lazily because this runs from the base constructor, before any
                    // initialization in this class.
                    if (m_oUniversosMDT == null) m_oUniversosMDT = new ArrayList();
                    foreach (cUniverse u3d in m_oUniversosMDT)
                    {
                        if (string.Compare(u3d.Name, oUniverse.Name, true) == 0)
                        {
                            uni3d = u3d;
                            break;
                        }
                    }

                    // si no hemos encontrado universo...
                    if (uni3d == null)
                    {
                        // The elevation area is built from the imagery area and shares its name,
                        // which is the key used to pair them later.
                        uni3d = new cUniverse(oUniverse);
                        m_oUniversosMDT.Add(uni3d);
                    }

                    // construimos una libreria de paralajes y la metemos en el universo
                    uni3d.m_oLibrerias.Add(new c3dLibrary(sLibParalajeFileName, oLibrary));

                    // Only the first "libreríaZ" attribute of a library is used.
                    break;
                }
            }
        }

        /// <summary>
        /// Retorna la información del tile de terreno solicitado
        /// </summary>
        protected c3dTile ReadTerrainTile(string sUniverseName, int gidLibrary, cTile tile)
        {
            if (tile != null)
            {
                c3dTile terrainTile = new c3dTile(tile);
                if (m_oUniversosSyncMDT != null)
                {
                    cUniverse universe = GetUniverse(m_oUniversosSyncMDT, sUniverseName);
                    if (universe != null)
                    {
                        c3dLibrary lib = GetLibrary(universe.m_oLibreriasSync, gidLibrary);
                        if (lib != null)
                        {
                            // The read goes through a copy made for this call, not through the
                            // shared elevation library.
                            lib = lib.Clone(true);
                            lib.ReadMdtTile(terrainTile);
                            lib.Dispose();
                        }
                    }
                }

                // With no elevation data, the tile gets a flat 2x2 grid of zero heights, so
                // callers always receive coordinates.
                if (terrainTile.zCoords == null)
                {
                    terrainTile.zCols = 2;
                    terrainTile.zRows = 2;
                    terrainTile.zCoords = new float[4];
                }

                // retornamos el tile terreno
                return terrainTile;
            }

            // retornamos null si no estaba el tile imagen buscado
            return null;
        }

        #endregion

        #region ITerrainServer Members
 
        /// <summary>
        /// Información sobre un universo
        /// </summary>
        public void GetUniverseInfo(string sUniverseName,
            out double xLow, out double yLow, out double xHigh, out double yHigh, out double zLow, out double zHigh,
            out double dPixelSize, out int iNumScales)
        {
            foreach (cUniverse uni in m_oUniversosSync)
            {
                if (string.Compare(uni.Name, sUniverseName, true) == 0)
                {
                    // The valid extent is preferred when both its width and height are non-zero.
                    // Otherwise the full extent is reported.
                    if (uni.xValidHigh - uni.xValidLow != 0 && uni.yValidHigh - uni.yValidLow != 0)
                    {
                        xLow = uni.xValidLow;
                        yLow = uni.yValidLow;
                        xHigh = uni.xValidHigh;
                        yHigh = uni.yValidHigh;
                    }
                    else
                    {
                        xLow = uni.xLow;
                        yLow = uni.yLow;
                        xHigh = uni.xHigh;
                        yHigh = uni.yHigh;
                    }
                    zLow = uni.zLow;
                    zHigh = uni.zHigh;

                    dPixelSize = uni.PixelSize;
                    iNumScales = uni.NumScales;
                    return;
                }
            }
            throw new ApplicationException(string.Format("El universo {0} no existe.", sUniverseName));
        }

        /// <summary>
        /// Retorna la información del tile de terreno solicitado
        /// </summary>
        public c3dTile GetTerrainTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow)
        {
            // obtenemos el tile de imagen
            cTile itile = GetImageTile(sUniverseName, gidLibrary, iScale, iCol, iRow);

            // adaptamos el tiletemplate usando la librería de terreno
            return ReadTerrainTile(sUniverseName, gidLibrary, itile);
        }

        /// <summary>
        /// Retorna la información de los tiles raíz correspondientes a los tiles de la escala crítica
        /// </summary>
        public c3dTile[] GetTerrainRootTiles(string sUniverseName)
        {
            // obtenemos los root tiles de la imagen
            cTile[] itiles = GetImageRootTiles(sUniverseName);

            // adaptamos los tiletemplates usando la librería de terreno
            if (itiles != null && itiles.GetLength(0) > 0)
            {
                ArrayList tiles = new ArrayList();
                foreach (cTile iti in itiles)
                    tiles.Add(ReadTerrainTile(sUniverseName, cTile.gidTile_to_gidlib(iti.gid), iti));
                return (c3dTile[])tiles.ToArray(typeof(c3dTile));
            }
            return null;
        }

        #endregion
    }
}
