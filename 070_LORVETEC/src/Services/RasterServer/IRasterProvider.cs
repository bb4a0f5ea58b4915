using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace LORVETEC.Services.RasterServer
{
    /// <summary>
    /// Summary description for IRasterProvider.
    /// </summary>
    internal abstract class IRasterProvider : IRasterServer, IDisposable
    {
        #region Miembros Protegidos

        /// <summary>
        /// Copo del XML que contiene los universos disponibles
        /// </summary>
        protected MemoryStream m_pUniDisponibles;

        /// <summary>
        /// Universos cargados
        /// </summary>
        protected ArrayList m_oUniversos;

        /// <summary>
        /// Universos cargados sincronizados
        /// </summary>
        protected ArrayList m_oUniversosSync;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the area list and an in-memory XML summary of it from a config file. A path
        /// ending in .ecw, .jp2 or .sid (in any letter case) skips the XML and is served as a
        /// single area.
        /// </summary>
        public IRasterProvider(string sXmlConfigFile)
        {
            // creamos la lista de universos
            m_oUniversos = new ArrayList();

            // cargamos XML de configuración
            XmlDocument xmlConfig = null;
            bool bFicheroUnico = false;
            try
            {
                string oExt = Path.GetExtension(sXmlConfigFile).ToLower();
                // The extension is lower-cased first, so "MAP.ECW" also counts as a single image
                // file.
                if (oExt == ".ecw" || oExt == ".jp2" || oExt == ".sid")
                {
                    bFicheroUnico = true;
                }
                else
                {
                    xmlConfig = new XmlDocument();
                    xmlConfig.Load(sXmlConfigFile);
                }
            }
            catch (Exception ex)
            {
                // Any load failure, including a missing file or malformed XML, surfaces as a
                // RasterException that keeps the original as its inner exception.
                throw new RasterException(string.Format("Error de carga en configuración XML '{0}'.", sXmlConfigFile), ex);
            }

            // creamos el XML de los universos disponibles que nos servirá como configuración de salida
            XmlDocument pUniDisponiblesDoc = new XmlDocument();
            XmlElement uniDispCapasNode;
            XmlElement uniDispUniversosNode;
            try
            {
                // creamos 'Universos' node
                pUniDisponiblesDoc.AppendChild(pUniDisponiblesDoc.CreateXmlDeclaration("1.0", "utf-8", null));
                uniDispUniversosNode = pUniDisponiblesDoc.CreateElement("Universos");

                // creamos 'Capas' node
                uniDispCapasNode = pUniDisponiblesDoc.CreateElement("Capas");
                uniDispUniversosNode.AppendChild(uniDispCapasNode);

                // añadimos 'Universos' node al root
                pUniDisponiblesDoc.AppendChild(uniDispUniversosNode);
            }
            catch (Exception ex)
            {
                throw new RasterException("Error al crear el documento XML de los universos disponibles", ex);
            }

            // recorremos todas las capas Y universos
            XmlElement uniDisp;
            if (bFicheroUnico)
            {
                // A single image file gives one area named after the file without its extension,
                // for example "C:\maps\norte.ecw" gives "norte".
                cUniverse uni = new cUniverse(Path.GetFileNameWithoutExtension(sXmlConfigFile));
                m_oUniversos.Add(uni);
                uni.AddLibrary(sXmlConfigFile);
                // The library list is only complete once AddLibrary is done, so the synchronized
                // view is made afterwards.
                uni.CreateLibrariesSync();

                uniDisp = pUniDisponiblesDoc.CreateElement("Universo");
                uniDisp.SetAttribute("nombre", uni.Name);
                // In this mode the summary holds one "Universo" element directly under "Capas",
                // with no "Capa" level.
                uniDispCapasNode.AppendChild(uniDisp);
            }
            else
            {
                XmlNode root = xmlConfig.DocumentElement;
                XmlNode nodeCapas = root.SelectSingleNode("child::Capas");
                // Without a "Capas" element the whole load fails; an empty "Capas" is accepted and
                // yields no areas.
                if (nodeCapas == null) throw new RasterException("No existe el nodo Capas en el fichero de configuración.");
                XmlNodeList capasNodes = nodeCapas.SelectNodes("child::Capa");
                string strPathUniverso;
                for (int iCapas = 0; iCapas < capasNodes.Count; iCapas++)
                {
                    XmlNode nodeCapa = capasNodes.Item(iCapas);
                    XmlNode nodeNombreCapa = nodeCapa.SelectSingleNode("attribute::nombre");
                    if (nodeNombreCapa == null) throw new RasterException("La capa no tiene nombre.");
                    // The top-level layer name becomes the first segment of every area path below
                    // it.
                    strPathUniverso = nodeNombreCapa.Value;
                    uniDisp = pUniDisponiblesDoc.CreateElement("Capa");
                    uniDisp.SetAttribute("nombre", nodeNombreCapa.Value);
                    uniDispCapasNode.AppendChild(uniDisp);

                    // Areas and nested layers are read depth-first, so areas are added in document
                    // order.
                    LeerCapa(sXmlConfigFile, pUniDisponiblesDoc, nodeCapa, uniDisp, strPathUniverso);
                }
            }

            // establecemos los universos como sincronizados
            m_oUniversosSync = ArrayList.Synchronized(m_oUniversos);

            // copiamos el xml resultado a memoria
            try
            {
                m_pUniDisponibles = new MemoryStream();
                // The stream is left open and unrewound after writing; readers take a copy of its
                // contents.
                XmlTextWriter textWriter = new XmlTextWriter(m_pUniDisponibles, System.Text.Encoding.UTF8);
                textWriter.Formatting = Formatting.Indented;
                pUniDisponiblesDoc.WriteContentTo(textWriter);
                textWriter.Flush();
            }
            catch (Exception ex)
            {
                throw new RasterException("Error de generación de XML con universos disponibles en configuración.", ex);
            }

            // forzamos libreración de memoria dinámica
            GC.Collect();
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Dispose only drops references, so running it from the finalizer touches no other
        /// finalizable object.
        /// </summary>
        ~IRasterProvider()
        {
            Dispose();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implementación del interface IDisposable
        /// </summary>
        public virtual void Dispose()
        {
            // xml
            m_pUniDisponibles = null;

            // universos (y así indirectamente todas las librerías)
            m_oUniversos = null;
            m_oUniversosSync = null;
        }

        #endregion

        #region Métodos Protegidos

        /// <summary>
        /// Lee recursivamente el árbol de la configuración
        /// </summary>
        private void LeerCapa(string sXmlConfigFile,
            XmlDocument uniDisponiblesDoc,
            XmlNode contextNode,
            XmlNode nodoRaiz,
            string pathUniverso)
        {
            // leemos los universos de la capa
            XmlNodeList universosNodes = contextNode.SelectNodes("child::Universo");
            for (int iUni = 0; iUni < universosNodes.Count; iUni++)
            {
                XmlNode nodeUniverso = universosNodes.Item(iUni);
                XmlNode nodeNombre = nodeUniverso.SelectSingleNode("attribute::nombre");
                if (nodeNombre == null) throw new RasterException("El universo no tiene nombre.");
                string strPathUniverso;
                // Area names carry the full layer path. For example, layer "A", sub-layer "B" and
                // area "U" give "A/B/U". Lookups later compare this full name.
                if (pathUniverso != null && pathUniverso.Length > 0)
                    strPathUniverso = pathUniverso + '/' + nodeNombre.Value;
                else
                    strPathUniverso = nodeNombre.Value;
                cUniverse uni = new cUniverse(strPathUniverso);
                // The area is registered before its libraries are read, so
                // ProcessLibraryAttributes gets an area that is already in the list.
                m_oUniversos.Add(uni);
                LeerLibrerias(sXmlConfigFile, nodeUniverso, uni);
                uni.CreateLibrariesSync();

                XmlElement uniDisp = uniDisponiblesDoc.CreateElement("Universo");
                uniDisp.SetAttribute("nombre", nodeNombre.Value);
                XmlNodeList uniInfoList = nodeUniverso.ChildNodes;
                for (int i = 0; i < uniInfoList.Count; i++)
                {
                    XmlNode item = uniInfoList.Item(i);
                    // Library file paths and XML comments are left out of the summary. Every other
                    // child, such as year or resolution, is copied as an element holding only its
                    // text.
                    if (item.Name == "librería") continue;
                    if (item.NodeType == XmlNodeType.Comment) continue;
                    XmlElement itemCopy = uniDisponiblesDoc.CreateElement(item.Name);
                    itemCopy.InnerText = item.InnerText;
                    uniDisp.AppendChild(itemCopy);
                }
                nodoRaiz.AppendChild(uniDisp);
            }

            // nos llamamos a nosotros mismos recursivamente
            XmlNodeList capasNodes = contextNode.SelectNodes("child::Capa");
            string strPath;
            for (int iCapas = 0; iCapas < capasNodes.Count; iCapas++)
            {
                XmlNode nodeCapa = capasNodes.Item(iCapas);
                XmlNode nodeNombreCapa = nodeCapa.SelectSingleNode("attribute::nombre");
                if (nodeNombreCapa == null) throw new RasterException("La capa no tiene nombre.");
                // The parent path is always non-empty here because the top level passes a layer
                // name, so nested paths never start with a slash.
                strPath = pathUniverso + '/' + nodeNombreCapa.Value;
                XmlElement uniDisp = uniDisponiblesDoc.CreateElement("Capa");
                uniDisp.SetAttribute("nombre", nodeNombreCapa.Value);
                nodoRaiz.AppendChild(uniDisp);

                LeerCapa(sXmlConfigFile, uniDisponiblesDoc, nodeCapa, uniDisp, strPath);
            }
        }

        /// <summary>
        /// Lee las librerías nuevas de la configuración y las añáde a uni
        /// </summary>
        /// <param name="contextNode">Nodo con hijos para recorrer</param>
        /// <param name="uni">Al que universo associar las nuevas librerías</param>
        private void LeerLibrerias(string sXmlConfigFile, XmlNode contextNode, cUniverse uni)
        {
            // Each "librería" element's text is the library file. Its attributes, if any, go to
            // the overridable hook.
            XmlNodeList libNodesList = contextNode.SelectNodes("child::librería");
            for (int iLibs = 0, libsCount = libNodesList.Count; iLibs < libsCount; iLibs++)
            {
                XmlNode libNode = libNodesList.Item(iLibs);

                // obtenemos el nombre del fichero asociado a la librería
                string sLibFileName = FixLibFileName(sXmlConfigFile, libNode.InnerText);

                // associamos una nueva librería al universo
                cLibrary lib = uni.AddLibrary(sLibFileName);

                // obtenemos los atributos de la librería (objeto Xml)
                if (libNode.Attributes != null && libNode.Attributes.Count > 0)
                {
                    XmlAttributeCollection libAttribs = libNode.Attributes;
                    ProcessLibraryAttributes(sXmlConfigFile, uni, lib, libAttribs);
                }
            }
        }

        /// <summary>
        /// Procesa los atributos de una libreria
        /// </summary>
        protected virtual void ProcessLibraryAttributes(string sXmlConfigFile, cUniverse oUniverse, cLibrary oLibrary, XmlAttributeCollection oXmlAttributes)
        {
        }

        /// <summary>
        /// Resolves a library path by trying, in order, the path as given, the current directory,
        /// then the config file's directory. If none exists, the name comes back unchanged and the
        /// failure is left to whoever opens it.
        /// </summary>
        protected static string FixLibFileName(string sXmlConfigFile, string sLibFileName)
        {
            if (File.Exists(sLibFileName))
            {
                return sLibFileName;
            }
            else if (File.Exists(Environment.CurrentDirectory + '\\' + sLibFileName))
            {
                return Environment.CurrentDirectory + '\\' + sLibFileName;
            }
            else
            {
                string sXmlConfigDir = Path.GetDirectoryName(sXmlConfigFile);
                if (File.Exists(sXmlConfigDir + '\\' + sLibFileName))
                {
                    return sXmlConfigDir + '\\' + sLibFileName;
                }
            }
            return sLibFileName;
        }

        #endregion

        #region IRasterServer Members

        /// <summary>
        /// Universos disponibles en una coordenada
        /// </summary>
        public string[] AvailableUniversesAt(double x, double y)
        {
            ArrayList listaUniversos = new ArrayList();
            if (m_oUniversosSync != null)
            {
                foreach (cUniverse currUni in m_oUniversosSync)
                {
                    double xx = x;
                    double yy = y;
                    // Adjustment works on copies, so each area sees the caller's original
                    // coordinates. Bounds are inclusive on all four sides.
                    currUni.FixPetitionData(ref xx, ref yy);
                    if (xx >= currUni.xLow && xx <= currUni.xHigh && yy >= currUni.yLow && yy <= currUni.yHigh) listaUniversos.Add(currUni.Name);
                }
            }
            // No match returns null, not an empty array.
            if (listaUniversos.Count <= 0) return null;
            return (string[])listaUniversos.ToArray(typeof(string));
        }

        public string[] AvailableUniversesAt(string sUniverseName, double x, double y)
        {
            // buscamos el universo destino
            cUniverse uni = null;
            foreach (cUniverse currUni in m_oUniversosSync)
            {
                // Area names match without regard to letter case.
                if (string.Compare(currUni.Name, sUniverseName, true) == 0)
                {
                    uni = currUni;
                    break;
                }
            }
            if (uni == null) throw new Exception(string.Format("El universo {0} no existe.", sUniverseName));

            // recorremos todas las librerias del universo destino y añadimos las que
            // estén definidas en unas coordenadas concretas
            ArrayList listaCapas = new ArrayList();
            double xx = x;
            double yy = y;
            uni.FixPetitionData(ref xx, ref yy);
            if (xx >= uni.xLow && xx <= uni.xHigh && yy >= uni.yLow && yy <= uni.yHigh)
            {
                foreach (cLibrary lib in uni.m_oLibreriasSync)
                {
                    if (xx >= lib.xLow && xx <= lib.xHigh && yy >= lib.yLow && yy <= lib.yHigh)
                    {
                        // Entries look like "areaName/libraryFileWithoutExtension".
                        listaCapas.Add(uni.Name + '/' + Path.GetFileNameWithoutExtension(lib.SourceName));
                    }
                }
            }
            if (listaCapas.Count <= 0) return null;
            return (string[])listaCapas.ToArray(typeof(string));
        }

        /// <summary>
        /// Retorna los universos disponibles
        /// </summary>
        public byte[] AvailableUniverses()
        {
            if (m_pUniDisponibles != null)
            {
                lock (m_pUniDisponibles)
                {
                    // Returns a copy of the written bytes only.
                    return m_pUniDisponibles.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Información sobre un universo
        /// </summary>
        public void GetUniverseInfo(string sUniverseName,
            out double xLow, out double yLow, out double xHigh, out double yHigh,
            out double dPixelSize, out int iNumScales)
        {
            foreach (cUniverse uni in m_oUniversosSync)
            {
                if (string.Compare(uni.Name, sUniverseName, true) == 0)
                {
                    xLow = uni.xLow;
                    yLow = uni.yLow;
                    xHigh = uni.xHigh;
                    yHigh = uni.yHigh;

                    dPixelSize = uni.PixelSize;
                    iNumScales = uni.NumScales;
                    return;
                }
            }
            throw new ApplicationException(string.Format("El universo {0} no existe.", sUniverseName));
        }

        public byte[] GetLegendImage(string sUniverseName, int iImageWidth)
        {
            return null;
        }

        public byte[] GetImage(
          string sUniverseName,
          double xLow, double yLow, double xHigh, double yHigh,
          int numPixelX, int numPixelY)
        {
            return null;
        }

        /// <summary>
        /// Retorna la información del tile de imagen solicitado
        /// </summary>
        public cTile GetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow)
        {
            // localizamos el universo solicitado
            cUniverse uni = null;
            foreach (cUniverse currUni in m_oUniversosSync)
            {
                if (string.Compare(currUni.Name, sUniverseName, true) == 0)
                {
                    uni = currUni;
                    break;
                }
            }
            if (uni == null) throw new Exception(string.Format("El universo {0} no existe.", sUniverseName));
            if (uni.m_oLibreriasSync == null || uni.m_oLibreriasSync.Count <= 0) return null;

            // localizamos la librería
            foreach (cLibrary lib in uni.m_oLibreriasSync)
            {
                if (lib.gid == gidLibrary)
                {
                    // obtenemos una copia de la libreria
                    cLibrary pLibraryCopy = lib.Clone(true);

                    // leemos el tile de la imagen
                    cTile tile;
                    // A tile that fails to read is still returned as whatever ReadImageTile set.
                    pLibraryCopy.ReadImageTile(iScale, iCol, iRow, out tile);

                    // liberamos la memoria de la copia de la libreria
                    pLibraryCopy.Dispose();

                    // devolvemos el tile leido
                    return tile;
                }
            }

            // no se ha localizado la librería
            return null;
        }

        /// <summary>
        /// Retorna la información de los tiles raíz correspondientes a los tiles de la escala crítica
        /// </summary>
        public cTile[] GetImageRootTiles(string sUniverseName)
        {
            // localizamos el universo solicitado
            cUniverse uni = null;
            foreach (cUniverse currUni in m_oUniversosSync)
            {
                if (string.Compare(currUni.Name, sUniverseName, true) == 0)
                {
                    uni = currUni;
                    break;
                }
            }
            if (uni == null) throw new Exception(string.Format("El universo {0} no existe.", sUniverseName));
            if (uni.m_oLibreriasSync == null || uni.m_oLibreriasSync.Count <= 0) return null;

            // buscamos la máxima escala crítica del universo
            int iMaxCriticalScale = int.MaxValue;
            foreach (cLibrary lib in uni.m_oLibreriasSync)
            {
                iMaxCriticalScale = Math.Min(iMaxCriticalScale, lib.GetCriticalScale());
            }

            // leemos todos los tiles
            ArrayList tiles = new ArrayList();
            foreach (cLibrary lib in uni.m_oLibreriasSync)
            {
                // obtenemos una copia de la libreria
                cLibrary pLibraryCopy = lib.Clone(true);

                // leemos todos los tiles raiz (los de la escala critica) del universo
                int numTilesPerSide = lib.NumTilesPerSide(iMaxCriticalScale);
                for (int iCol = 0; iCol < numTilesPerSide; iCol++)
                {
                    for (int iRow = 0; iRow < numTilesPerSide; iRow++)
                    {
                        cTile tile;
                        // Tile indices passed to ReadImageTile start at 1, so the loop's 0-based
                        // counters are shifted.
                        if (pLibraryCopy.ReadImageTile(iMaxCriticalScale, iCol + 1, iRow + 1, out tile))
                            tiles.Add(tile);
                    }
                }

                // liberamos la memoria de la copia de la libreria
                pLibraryCopy.Dispose();
            }

            // si no hemos podido leer tiles...
            if (tiles.Count <= 0) return null;

            // retornamos los tiles raiz leidos
            return (cTile[])tiles.ToArray(typeof(cTile));
        }
        #endregion
    }
}
