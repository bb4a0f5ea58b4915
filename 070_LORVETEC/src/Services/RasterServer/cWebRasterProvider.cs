using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Net;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Services.RasterServer
{
                /// <summary>
    /// Provides access to web services publishing raster maps.
    /// Entry point when working with raster maps.
    /// </summary>
    class cWebRasterProvider: LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster.WebMapService, IRasterServer, IDisposable
    {
        #region constructors/destructor
        private string m_sRsrHost;
        private Hashtable m_mRsrUniverses = Hashtable.Synchronized(new Hashtable());
        private MemoryStream m_pAvailableUniverses;

                /// <summary>
        /// Initializes a new instance of the <see cref="cWebRasterProvider"/> class.
        /// <b>Connection to a raster data provider</b>
        /// </summary>
        /// <param name="sRsrHost">URL to the Web service.</param>
        /// <param name="sUsername">The name of the user that is opening the connection.</param>
        /// <param name="sPassword">The password of the user that is opening the connection.</param>
        public cWebRasterProvider(string sRsrHost, string sUsername, string sPassword)
        {
            // The default system proxy is used with the Windows logon credentials, independently
            // of the service credentials set below.
            Proxy = System.Net.WebProxy.GetDefaultProxy();
            Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // When either credential is null, the service keeps its default credentials and no
            // pre-authentication is requested.
            if ((sUsername != null) && (sPassword != null))
                try
                {
                    // An empty user name falls back to the Windows logon credentials instead of an
                    // explicit user and password.
                    Credentials = (sUsername.Length > 0) ? new NetworkCredential(sUsername, sPassword) : CredentialCache.DefaultCredentials;
                    PreAuthenticate = true;
                }
                catch (Exception ex)
                {
                    // A credential failure only warns the user; construction continues and the
                    // catalogue is still requested from the server.
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                        Url = sRsrHost;

                        m_sRsrHost = sRsrHost;

                        // memorizamos los universos presentados por el servidor
                        XmlDocument xUniversos = new XmlDocument();
            // Calls the service before the catalogue is built, so a missing host or failed request
            // throws out of the constructor.
            ArrayList alUniversos = ReadAvailableUniverses();
            xUniversos.RemoveAll();


                        // creamos el arból con el formato requerido por la clase cUnivSelectorCtrl
                        xUniversos = new XmlDocument();
            xUniversos.AppendChild(xUniversos.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement eConfig = xUniversos.CreateElement("Configuración");
            XmlElement eCapas = xUniversos.CreateElement("Capas");
            XmlElement eCapa = xUniversos.CreateElement("Capa");
            XmlElement eUniverse = null;

                                    // añadimos los mono imagen
                                    if ((alUniversos != null) && (alUniversos.Count > 0))
                foreach (cWmsRasterProvider._cWmsUniverse wmsU in alUniversos)
                {
                    eUniverse = xUniversos.CreateElement("Universo");
                    eUniverse.SetAttribute("nombre", wmsU.Name);
                    eCapa.AppendChild(eUniverse);

                                        // Keys are lower-cased titles, so every lookup must
                                        // lower-case the name too; a second universe whose title
                                        // differs only in case makes Add throw.
                                        m_mRsrUniverses.Add(wmsU.Title.ToLower(), wmsU);
                }

                        // añadimos los multi capa
                        byte[] bXml = AvailableExpandableUniverses("");
            // Groups and multi-layer rasters are merged under the same Capa element as the
            // single-image universes; a null byte array from the swallowed server error is passed
            // through unchanged.
            cUnivSelectorCtrl.AppendResolvedExpandableNodes(bXml, eCapa, null);

            eCapas.AppendChild(eCapa);
            eConfig.AppendChild(eCapas);
            xUniversos.AppendChild(eConfig);

                        // almacenamos el XML en memoria
                        m_pAvailableUniverses = new MemoryStream();
            // The writer is only flushed, never closed, so the memory stream stays open for later
            // reads by AvailableUniverses.
            XmlTextWriter xtw = new XmlTextWriter(m_pAvailableUniverses, System.Text.Encoding.UTF8);

                        xtw.Formatting = Formatting.Indented;
            // Writes the declaration and root element into the stream as UTF-8.
            xUniversos.WriteContentTo(xtw);

                                xtw.Flush();

                                xUniversos.RemoveAll();
            xUniversos = null;
        }

                /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Clearing and nulling the table makes any later lookup through this instance throw a
            // null reference exception.
            if (m_mRsrUniverses != null)
            {
                m_mRsrUniverses.Clear();
                m_mRsrUniverses = null;
            }

                        if (m_pAvailableUniverses != null)
                m_pAvailableUniverses = null;

                        m_sRsrHost = string.Empty;

                        // Releases the underlying web service client after the local state is
                        // cleared.
                        base.Dispose();
        }
        #endregion

        #region IRasterServer

                        /// <summary>
        /// Reads the mono image universes list and converts them into cWmsUniverse object
        /// that can be accessed and indexed by 0..n.
        /// </summary>
        ArrayList ReadAvailableUniverses()
        {
            ArrayList alUniverses = new ArrayList();

            LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster.BoundingBox pBoundingBox = GetBoundingBox();
            // The overall service bounding box is shared by every single-image universe; the
            // trailing zeros are passed unchanged to cExtent.
            cExtent ext = new cExtent(pBoundingBox.xmin, pBoundingBox.ymin, pBoundingBox.xmax, pBoundingBox.ymax, 0, 0);

                        string[] sUniverses = GetUniverses(LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster.Language.castellano);

                        // A null answer from the server yields an empty list rather than an
                        // exception.
                        for (int i = 0; i < (sUniverses != null ? sUniverses.GetLength(0) : 0); i++)
            {
                // The index i becomes the universe's position and the same string is used as both
                // name and title.
                cWmsRasterProvider._cWmsUniverse uni = new cWmsRasterProvider._cWmsUniverse(i, ext, sUniverses[i], sUniverses[i]);

                                alUniverses.Add(uni);

                            }

                        return alUniverses;
        }

                /// <summary>
        /// Returns a byte array depicting an XML structure representing available groups of mono image rasters
        /// (raster libraries) and multi-layer rasters and attributes of network nodes.
        /// </summary>
        public byte[] AvailableExpandableUniverses(string sRootNode)
        {
            Cursor cOriginal = Cursor.Current;
            // Shows the busy cursor for the duration of the remote call; the finally block
            // restores it even when the call throws.
            Cursor.Current = Cursors.AppStarting;

                        try
            {
                return GetMonoImageUniversesAndLibraries(sRootNode);
            }
            catch (Exception e)
            {
                // Only errors whose message contains RSMIGENERAL, in any case, are treated as no
                // result; every other error is rethrown.
                if (e.Message.ToUpper().IndexOf("RSMIGENERAL") != -1)
                    return null;
                else
                    throw e;
            }
            finally
            {
                Cursor.Current = cOriginal;
            }
        }

                /// <summary>
        /// Returns a set of raster images at any given point.
        /// </summary>
        public string[] AvailableUniversesAt(double x, double y)
        {
            return GetUniverses(LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster.Language.castellano, x, y);
        }

                /// <summary>
        /// Returns a set of raster images in any given location of a terrain subset.
        /// </summary>
        public string[] AvailableUniversesAt(string sUniverseName, double x, double y)
        {
            return GetMonoImageUniversesAndLibraries(sUniverseName, x, y);
        }

                /// <summary>
        /// Returns a byte array depicting an XML structure representing the available raster maps (universes) stored the server.
        /// </summary>
        public byte[] AvailableUniverses()
        {
            if (m_pAvailableUniverses != null)
            {
                // Locks on the stream object itself so concurrent callers read it one at a time.
                lock (m_pAvailableUniverses)
                {
                    // ToArray copies only the bytes up to the stream length, so the result holds
                    // just the written XML document.
                    return m_pAvailableUniverses.ToArray();
                }
            }
            else
                return null;
        }

                /// <summary>
        /// Returns a byte array depicting image legend in .BMP format.
        /// </summary>
        public byte[] GetLegendImage(string sUniverseName, int iImageWidth)
        {
            cWmsRasterProvider._cWmsUniverse pUniverse = (cWmsRasterProvider._cWmsUniverse)m_mRsrUniverses[sUniverseName.ToLower()];
            if (pUniverse == null)
            {
                                    double xLow, yLow, xHigh, yHigh, dPixelSize;
                int iNumScales;
                // Called only for its side effect of registering the universe in the table; the
                // out values are discarded.
                GetUniverseInfo(sUniverseName, out xLow, out yLow, out xHigh, out yHigh, out dPixelSize, out iNumScales);
                pUniverse = (cWmsRasterProvider._cWmsUniverse)m_mRsrUniverses[sUniverseName.ToLower()];
            }

                        if (pUniverse == null)
            {
                return null;
            }

                        // The width is cast to uint, so a negative width wraps to a large value
                        // instead of failing here.
                        return base.GetLegendImage(sUniverseName, (uint)iImageWidth);
        }

                /// <summary>
        /// Returns information regarding a raster map
        /// </summary>
        /// <param name="sUniverseName">External identifier of the raster map from which information is required.</param>
        /// <param name="xLow">Lower X-coordinate of the terrain subset.</param>
        /// <param name="yLow">Lower Y-coordinate of the terrain subset.</param>
        /// <param name="xHigh">Higher X-coordinate of the terrain subset.</param>
        /// <param name="yHigh">Higher Y-coordinate of the terrain subset.</param>
        /// <param name="dPixelSize">Pixel size of the requested raster image corresponding to the terrain subset.</param>
        /// <param name="iNumScales">Number of scales of the requested raster image corresponding to the terrain subset.</param>
        public void GetUniverseInfo(string sUniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh, out double dPixelSize, out int iNumScales)
        {
                        
                        cWmsRasterProvider._cWmsUniverse pUniverse = (cWmsRasterProvider._cWmsUniverse)m_mRsrUniverses[sUniverseName.ToLower()];
            // Names not yet known are looked up on the server and cached as expandable universes,
            // so later calls skip the request.
            if (pUniverse == null)
            {
                try
                {
                    // obtenemos el bounding box real del raster
                    
                    LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster.BoundingBox pBoundingBox = GetBoundingBox(sUniverseName);
                    cExtent ext = new cExtent(pBoundingBox.xmin, pBoundingBox.ymin, pBoundingBox.xmax, pBoundingBox.ymax, 0, 0);

                                        pUniverse = new cWmsRasterProvider._cWmsUniverse(0, ext, sUniverseName, sUniverseName);
                    pUniverse.Expandable = true;
                    // The title equals the given name, so the lower-cased key matches the lookup
                    // key used above.
                    m_mRsrUniverses.Add(pUniverse.Title.ToLower(), pUniverse);
                }
                catch (System.Exception) {}
            }

            if (pUniverse != null)
            {
                xLow = pUniverse.xLow;
                yLow = pUniverse.yLow;
                xHigh = pUniverse.xHigh;
                yHigh = pUniverse.yHigh;
                dPixelSize = pUniverse.PixelSize;
                // The number of scales is never known here, so -1 is returned in both branches.
                iNumScales = -1;
            }
            else
            {
                // All-zero bounds tell the caller the universe could not be resolved.
                xLow = yLow = xHigh = yHigh = dPixelSize = 0;
                iNumScales = -1;
            }
        }

                /// <summary>
        /// Returns a series of raster images in any given location of a terrain subset.
        /// </summary>
        /// <param name="sUniverseName">External identifier of the raster maps (sum of pMonoImages pseudo-universe) to request.</param>
        /// <param name="xLow">Lower X-coordinate of the terrain subset.</param>
        /// <param name="yLow">Lower Y-coordinate of the terrain subset.</param>
        /// <param name="xHigh">Higher X-coordinate of the terrain subset.</param>
        /// <param name="yHigh">Higher Y-coordinate of the terrain subset.</param>
        /// <param name="numPixelX">Pixel size of the requested raster image along the X axis.</param>
        /// <param name="numPixelY">Pixel size of the requested raster image along the Y axis.</param>
        /// <returns> Byte array containing the image raster.</returns>
        public byte[] GetImage(string sUniverseName, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY)
        {
                        // Only universes already in the table are served; unknown names return
                        // null without a server request.
                        cWmsRasterProvider._cWmsUniverse pUniverse = (cWmsRasterProvider._cWmsUniverse)m_mRsrUniverses[sUniverseName.ToLower()];

                        if (pUniverse != null)
            {
                if (!pUniverse.Expandable)      // devolvemos una imagen de una única capa
                {
                                        // Single-layer universes are requested by their SRS field, which
                                        // holds their position in the server's list, through the
                                        // overload taking uint sizes.
                                        return GetImage(pUniverse.SRS, xLow, yLow, xHigh, yHigh, Convert.ToUInt32(numPixelX), Convert.ToUInt32(numPixelY));
                }
                else
                {
                                        // Expandable universes are requested through the base
                                        // service by name; Convert.ToUInt32 throws on negative
                                        // pixel counts.
                                        return base.GetImage(pUniverse.Name, xLow, yLow, xHigh, yHigh, Convert.ToUInt32(numPixelX), Convert.ToUInt32(numPixelY));
                }
            }

                        return null;
        }

                /// <summary>
        /// Returns an image tile.
        /// </summary>
        /// <param name="sUniverseName">External identifier of the raster map that contained the requested raster image.</param>
        /// <param name="gidLibrary">Global identifier of the raster library that contained the requested raster image.</param>
        /// <param name="iScale">Scale of the requested raster image (0 = maximum scale).</param>
        /// <param name="iCol">Column in which the requested raster image is located.</param>
        /// <param name="iRow">Row in which the requested raster image is located.</param>
        /// <returns> Byte array containing the image raster or null if no tile is found.</returns>
        public cTile GetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow)
        {
            // This method is not available

                        return null;
        }

                /// <summary>
        /// Returns a list of root tiles of the tiled image.
        /// </summary>
        /// <param name="sUniverseName">External identifier of the universe that contained the requested tiles.</param>
        /// <returns> Array of root tiles including scale 0 or null if no tile is found.</returns>
        public cTile[] GetImageRootTiles(string sUniverseName)
        {
            // This method is not available

                        return null;
        }
        #endregion
    }
}
