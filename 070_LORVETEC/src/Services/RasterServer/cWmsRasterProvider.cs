/*
 * Wraps a WMS server as a raster provider. The constructor fetches GetCapabilities, picks a GetMap
 * output format, walks the nested Layer elements into _cWmsUniverse objects, stores each non-group
 * one in a lowercase path-keyed table, and writes an indented XML catalogue of those layers into a
 * memory stream. Bounds are converted into the document SRS while parsing, and the bounds the
 * server advertised are kept per SRS in SystemReferences so FixSRS can later switch back to them.
 * Callers then read the catalogue, look up bounds by key, test a point against stored bounds, or
 * request a GetMap image, which is returned as BMP bytes.
 */
using System;
using System.Text;
using System.Collections;
using System.Xml;
using System.Net;
using System.IO;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Services.RasterServer
{
  #region cWmsRasterProvider
  internal class cWmsRasterProvider : IRasterServer, IDisposable
  {
    private string m_sWmsHost = null;
    /// <summary>
    /// EPSG code of the caller's document; stored bounds, incoming points and requested boxes are
    /// all expressed in it.
    /// </summary>
    private int m_eDocSRS;
    /// <summary>
    /// Set by ReadAvailableFormats and sent as FORMAT in every GetMap request.
    /// </summary>
    private string m_sOutputFormat = null;
    /// <summary>
    /// Holds the UTF-8 catalogue XML written once by the constructor; it stays null when the
    /// capabilities have no top Layer.
    /// </summary>
    private MemoryStream m_pAvailableUniverses = null;

    /// <summary>
    /// Key is the lowercased root title, "/", then the lowercased universe title with '|' turned
    /// into '/', so root "World" and title "Roads|Main" give "world/roads/main"; GetUniverseInfo
    /// and GetImage look up exactly this form.
    /// </summary>
    private Hashtable m_mWmsUniverses = new Hashtable();

    public cWmsRasterProvider(string sWmsHost, int eEPGSSystemReference)
    {
      // An encoded "=" in the host query is restored so GetResponse can append its own parameters
      // after it.
      m_sWmsHost = sWmsHost.Replace("%3D", "=");
      // Zero or negative codes fall back to 4326.
      m_eDocSRS = (eEPGSSystemReference > 0) ? eEPGSSystemReference : 4326;

      ArrayList pRsltUniverses;
      XmlDocument xdoc = new XmlDocument();
      // With no resolver, external DTDs or entities referenced by the capabilities are not
      // fetched.
      xdoc.XmlResolver = null;
      string sResponse;

      // The request is tried a second time; if that also fails, the exception leaves the
      // constructor.
      try
      {
        sResponse = GetResponse("REQUEST=GetCapabilities&VERSION=1.1.1&SERVICE=WMS");
        xdoc.LoadXml(sResponse);
      }
      catch (Exception ex)
      {
        string sErrMsg = ex.Message;
        sResponse = GetResponse("REQUEST=GetCapabilities&VERSION=1.1.1&SERVICE=WMS");
        xdoc.LoadXml(sResponse);
      }

      // Runs before the layer parse, so the output format is set even when no top Layer exists.
      ReadAvailableFormats(xdoc);

      // The list receives every nested universe, each one added after its own descendants; the
      // root itself is only returned, not listed.
      _cWmsUniverse pRootUniverse = ReadAvailableUniverses(xdoc, out pRsltUniverses);

      // Without a root the catalogue stream stays null and the universe table stays empty.
      if (pRootUniverse != null)
      {
        if (pRootUniverse.Title.Length <= 0)
          pRootUniverse.Title = "default";

        // The capabilities document is no longer needed; the variable is reused to build the
        // catalogue.
        xdoc.RemoveAll();
        xdoc = new XmlDocument();
        xdoc.AppendChild(xdoc.CreateXmlDeclaration("1.0", "utf-8", null));

        string sUniverseTitle = null; 
        Hashtable pRsltXmlLayers = new Hashtable();
        XmlElement xmlElement = xdoc.CreateElement("Configuración");
        XmlElement xmlLayers = xdoc.CreateElement("Capas");
        XmlElement xmlLayer = xdoc.CreateElement("Capa");
        XmlElement xmlPrevWorkLayer = null;
        XmlElement xmlWorkLayer = xmlLayer;
        XmlElement xmlUniverse = null;
        XmlElement xmlSRS = null;
        string sKey;

        xmlLayer.SetAttribute("nombre", pRootUniverse.Title);
        sKey = pRootUniverse.Title.ToLower();
        // Maps a lowercase folder path ending in "/" to its Capa element; paths built from title
        // segments start from an empty string, not from this root key.
        pRsltXmlLayers.Add(sKey + "/", xmlLayer);

        foreach (_cWmsUniverse pUniverse in pRsltUniverses)
        {
          // Duplicate paths are skipped, so the first universe with a given path is the one kept.
          if (m_mWmsUniverses.ContainsKey(sKey + "/" + pUniverse.Title.Replace('|', '/').ToLower()))
            continue;

          // Group nodes only appear as folders, created from the '|' segments of their
          // descendants' titles.
          if (pUniverse.IsAGroupNode == true)
            continue;

          xmlUniverse = xdoc.CreateElement("Universo");
          sUniverseTitle = pUniverse.Title;
          xmlWorkLayer = xmlLayer;
          // Titles carry their ancestry joined by '|'; "Roads|Main" creates or reuses a "Capa"
          // named "Roads" under the root and puts a "Universo" named "Main" inside it.
          string[] sSplittedUniverseTitles = pUniverse.Title.Split('|');

          if (sSplittedUniverseTitles != null && sSplittedUniverseTitles.Length > 0)
          {
            string sKeyLayer = string.Empty;
            int iLayerCount = 0;

            foreach (string sLayer in sSplittedUniverseTitles)
            {
              // The last segment is the leaf name; empty inner segments are skipped and leave the
              // current folder unchanged.
              if (++iLayerCount == sSplittedUniverseTitles.GetLength(0))
              {
                sUniverseTitle = sLayer;
              }
              else if (sLayer.Length > 0)
              {
                sKeyLayer = sKeyLayer + sLayer.ToLower() + "/";

                // An existing folder is reused so sibling universes share one Capa element.
                if (pRsltXmlLayers.ContainsKey(sKeyLayer) == false)
                {
                  xmlPrevWorkLayer = xmlWorkLayer;

                  xmlWorkLayer = xdoc.CreateElement("Capa");

                  xmlWorkLayer.SetAttribute("nombre", sLayer);

                  xmlPrevWorkLayer.AppendChild(xmlWorkLayer);
                  pRsltXmlLayers.Add(sKeyLayer, xmlWorkLayer);
                }
                else
                {
                  xmlWorkLayer = (XmlElement)pRsltXmlLayers[sKeyLayer]; 
                }
              }
            }
          }

          xmlUniverse.SetAttribute("nombre", sUniverseTitle);

          // A layer that advertised no systems inherits the root's list; the two universes then
          // share the same list object.
          if ((pUniverse.SystemReferences == null) || (pUniverse.SystemReferences.Count <= 0))
            pUniverse.SystemReferences = pRootUniverse.SystemReferences;

          // Each SRS element is formatted like "EPSG:04326 (-10.00 35.00; 5.00 44.00)": the code
          // is padded to five digits and the decimal separator follows the current culture. With a
          // list, the bounds are those advertised in each system; otherwise the universe's
          // converted bounds are used.
          if (pUniverse.SystemReferences.Count > 0)
          {
            foreach (_cWmsSystemReference pSystemReference in pUniverse.SystemReferences)
            {
              xmlSRS = xdoc.CreateElement("SRS");
              xmlSRS.InnerText = string.Format(
                "EPSG:{4:00000} ({0:##0.00} {1:##0.00}; {2:##0.00} {3:##0.00})",
                pSystemReference.xLow, pSystemReference.yLow,
                pSystemReference.xHigh, pSystemReference.yHigh,
                pSystemReference.SRS
                );

              xmlUniverse.AppendChild(xmlSRS);
            }
          }
          else
          {
            xmlSRS = xdoc.CreateElement("SRS");
            xmlSRS.InnerText = string.Format(
              "EPSG:{4:00000} ({0:##0.00} {1:##0.00}; {2:##0.00} {3:##0.00})",
              pUniverse.xLow, pUniverse.yLow, pUniverse.xHigh, pUniverse.yHigh, pUniverse.SRS);

            xmlUniverse.AppendChild(xmlSRS);
          }

          xmlWorkLayer.AppendChild(xmlUniverse);
          // Same key as the duplicate check above, so a path added here is skipped when it comes
          // up again.
          m_mWmsUniverses.Add(sKey + "/" + pUniverse.Title.Replace('|', '/').ToLower(), pUniverse);
        }

        xmlLayers.AppendChild(xmlLayer);
        xmlElement.AppendChild(xmlLayers);
        xdoc.AppendChild(xmlElement);

        // The stream stays open with its position at the end; AvailableUniverses copies it with
        // ToArray, which ignores the position.
        m_pAvailableUniverses = new MemoryStream();

        XmlTextWriter xmlTextWriter = new XmlTextWriter(m_pAvailableUniverses, Encoding.UTF8);

        xmlTextWriter.Formatting = Formatting.Indented;

        xdoc.WriteContentTo(xmlTextWriter);

        // Flushing pushes the buffered bytes into the stream; the writer is left open so the
        // stream stays usable.
        xmlTextWriter.Flush();
      }

      xdoc.RemoveAll();
      xdoc = null;
    }

    /// <summary>
    /// Dispose checks for null before clearing, so running it again from the finalizer after an
    /// explicit call does nothing more.
    /// </summary>
    ~cWmsRasterProvider()
    {
      Dispose();
    }

    /// <summary>
    /// Once the table is null, GetUniverseInfo and GetImage dereference it, so the instance must
    /// not be used after Dispose; AvailableUniversesAt then returns null.
    /// </summary>
    public virtual void Dispose()
    {
      if (m_mWmsUniverses != null)
      {
        m_mWmsUniverses.Clear();
        m_mWmsUniverses = null;
      }

      if (m_pAvailableUniverses != null)
      {
        m_pAvailableUniverses = null;
      }

      m_sWmsHost = m_sOutputFormat = string.Empty;
    }

    /// <summary>
    /// Scans the GetMap Format children in order and stops at the first JPEG or PNG. Otherwise it
    /// keeps the last format without parameters, and falls back to JPEG if there is none;
    /// "image/gif" then "image/tiff" gives tiff. It returns false only when there is no GetMap
    /// element, which leaves the format empty.
    /// </summary>
    private bool ReadAvailableFormats(XmlDocument oDocument)
    {
      m_sOutputFormat = string.Empty;

      XmlElement xmlGetMapRequestElement = (XmlElement)oDocument.SelectSingleNode("WMT_MS_Capabilities/Capability/Request/GetMap");

      if (xmlGetMapRequestElement == null)
        return false;

      foreach (XmlNode node in xmlGetMapRequestElement.ChildNodes)
        if (node.NodeType == XmlNodeType.Element)
        {
          XmlElement xmlNode = (XmlElement)node;

          if (xmlNode.Name.ToLower().Equals("format"))
          {
            string sFormat = xmlNode.InnerText;

            // A format is skipped only when it contains both ';' and '=', as in "image/png;
            // mode=8bit".
            if (sFormat.IndexOf(';') == -1 || sFormat.IndexOf('=') == -1)
            {
              m_sOutputFormat = sFormat;

              if (string.Compare(sFormat, "image/jpeg", true) == 0 ||
                  string.Compare(sFormat, "image/png", true) == 0)
                return true;
            }
          }
        }

      if (m_sOutputFormat.Length <= 0)
        m_sOutputFormat = "image/jpeg";

      return true;
    }

    private _cWmsUniverse ReadAvailableUniverses(XmlDocument oDocument, out ArrayList oRsltUniverses)
    {
      oRsltUniverses = new ArrayList();

      XmlElement xmlLayerElement = (XmlElement)oDocument.SelectSingleNode("WMT_MS_Capabilities/Capability/Layer");

      if (xmlLayerElement == null)
        return null;

      // Passed by ref through the whole recursion: the root's first SRS and the first bounding box
      // read become the defaults for every layer parsed afterwards.
      int eGlbSysSRS = 4326;
      cExtent pGlbExtent = null;
      _cWmsUniverse pRootUniverse = null;

      return ReadUniverse(xmlLayerElement, ref pRootUniverse, null, ref eGlbSysSRS, ref pGlbExtent, oRsltUniverses);
    }

    /// <summary>
    /// A layer counts as root while no bounding box has been read yet. A root starts with SRS -1 so
    /// that its first SRS element is taken, while other layers start from the global SRS and
    /// extent.
    /// </summary>
    private _cWmsUniverse ReadUniverse(XmlElement oItemElement, ref _cWmsUniverse pRootUniverse,
                                       _cWmsUniverse oParentUniverse,
                                       ref int eGlbSysSRS, ref cExtent oGlbExtent,
                                       ArrayList oRsltUniverses)
    {
      string sElementName, sElementItemSysSRS;
      bool bIsRoot = (oGlbExtent == null);

      _cWmsUniverse oUniverse = new _cWmsUniverse(bIsRoot ? -1 : eGlbSysSRS, oGlbExtent);

      if (bIsRoot)
        pRootUniverse = oUniverse;

      if (oParentUniverse != null)
      {
        oParentUniverse.Childs.Add(oUniverse);
      }

      oUniverse.Parent = oParentUniverse;

      foreach (XmlNode node in oItemElement.ChildNodes)
      {
        if (node.NodeType == XmlNodeType.Element)
        {
          XmlElement xmlNode = (XmlElement)node;

          sElementName = xmlNode.Name.ToLower();

          if (sElementName.Equals("name"))
          {
            oUniverse.Name = xmlNode.InnerText;
          }
          else if (sElementName.Equals("title"))
          {
            // The title gets its parent's (already prefixed) title in front unless the parent is
            // the root.
            oUniverse.Title = FixHieraticalUniverseTitle(pRootUniverse, oParentUniverse, xmlNode.InnerText);
          }
          else if (sElementName.Equals("srs"))
          {
            sElementItemSysSRS = xmlNode.InnerText;
            // SRS text can list several codes separated by spaces; only the last one is used, so
            // "EPSG:4326 EPSG:3857" yields "EPSG:3857".
            int iIsSystemName = sElementItemSysSRS.IndexOf(' ');

            if (iIsSystemName != -1)
            {
              String[] arrSplitedSRS = sElementItemSysSRS.Split(' ');

              sElementItemSysSRS = arrSplitedSRS[arrSplitedSRS.GetLength(0) - 1];
            }

            int eEPSGCode = SystemConverter.GetSystemCode(sElementItemSysSRS);

            // A non-root layer keeps the last SRS element it sees; the root keeps its first one,
            // which also becomes the global default.
            if (bIsRoot == false)
            {
              oUniverse.SRS = eEPSGCode;
            }
            else
            {
              if (oUniverse.SRS == -1)
                oUniverse.SRS = eGlbSysSRS = eEPSGCode;
            }
          }
          else if (sElementName.Equals("latlonboundingbox") || sElementName.Equals("boundingbox"))
          {
            // Parsed with an English culture so '.' is the decimal separator; a missing attribute
            // throws here.
            oUniverse.xLow = Convert.ToDouble(xmlNode.Attributes["minx"].Value, ClassHelper.EngCultureInfo);
            oUniverse.yLow = Convert.ToDouble(xmlNode.Attributes["miny"].Value, ClassHelper.EngCultureInfo);
            oUniverse.xHigh = Convert.ToDouble(xmlNode.Attributes["maxx"].Value, ClassHelper.EngCultureInfo);
            oUniverse.yHigh = Convert.ToDouble(xmlNode.Attributes["maxy"].Value, ClassHelper.EngCultureInfo);

            // Boxes without an SRS attribute, such as LatLonBoundingBox in this WMS version, take
            // the global default.
            oUniverse.SRS = xmlNode.HasAttribute("SRS") ?
              SystemConverter.GetSystemCode(xmlNode.Attributes["SRS"].Value) : eGlbSysSRS;

            // When the converter reports type 2 for the layer SRS, the raw lat/lon values are
            // recorded under 4326 and then moved from 4326 into the layer SRS before the next
            // step.
            if (sElementName.Equals("latlonboundingbox") && SystemConverter.GetTransformSystemType(oUniverse.SRS) == 2)
            {
              int eSRSCode = 4326;

              if (oUniverse.SystemReferences.ContainsKey(eSRSCode) == false)
              {
                oUniverse.SystemReferences.Add(new _cWmsSystemReference(eSRSCode, oUniverse.ToExtent()));
              }

              SystemConverter.TransformSRS(eSRSCode, oUniverse.SRS,
                                                   ref oUniverse.xLow, ref oUniverse.yLow);
              SystemConverter.TransformSRS(eSRSCode, oUniverse.SRS,
                                                   ref oUniverse.xHigh, ref oUniverse.yHigh);
            }

            // Only the first box seen in each SRS is recorded as that system's advertised bounds.
            if (oUniverse.SystemReferences.ContainsKey(oUniverse.SRS) == false)
              oUniverse.SystemReferences.Add(new _cWmsSystemReference(oUniverse));

            // The corners are converted into the document SRS; these converted values are the ones
            // AvailableUniversesAt compares against.
            SystemConverter.TransformSRS(oUniverse.SRS, this.m_eDocSRS,
                                                 ref oUniverse.xLow, ref oUniverse.yLow);
            SystemConverter.TransformSRS(oUniverse.SRS, this.m_eDocSRS,
                                                 ref oUniverse.xHigh, ref oUniverse.yHigh);

            // The first converted box becomes the global extent, which seeds later universes and
            // ends root status for the layers that follow.
            if (oGlbExtent == null)
              oGlbExtent = new cExtent(oUniverse.xLow, oUniverse.yLow, oUniverse.xHigh, oUniverse.yHigh);
          }

          else if (sElementName.Equals("layer"))
          {
            oRsltUniverses.Add(ReadUniverse(
              xmlNode, ref pRootUniverse, oUniverse, ref eGlbSysSRS, ref oGlbExtent, oRsltUniverses
              ));
          }
        }
      }

      // A layer with a title but no name uses the title as its name, and becomes a group node when
      // it has children.
      if (oUniverse.Name.Length <= 0 && oUniverse.Title.Length > 0)
      {
        oUniverse.Name = oUniverse.Title;
        oUniverse.IsAGroupNode = oUniverse.Childs.Count > 0;
      }

      if (oUniverse.Title.Length <= 0 && oUniverse.Name.Length > 0)
      {
        oUniverse.Title = FixHieraticalUniverseTitle(pRootUniverse, oParentUniverse, oUniverse.Name);
      }

      return oUniverse;
    }

    /// <summary>
    /// Direct children of the root keep their plain title; deeper ones get "Parent|Child". Since
    /// the parent's title is already prefixed, depth accumulates as "A|B|C".
    /// </summary>
    private static string FixHieraticalUniverseTitle(_cWmsUniverse oRootUniverse, _cWmsUniverse oParentUniverse, string sUniverseTitle)
    {
      if (oParentUniverse != null && oParentUniverse != oRootUniverse)
        return oParentUniverse.Title + "|" + sUniverseTitle;
      else
        return sUniverseTitle;
    }

    /// <summary>
    /// Sends the query to the host and returns the body as text. It decodes with the HTTP charset,
    /// or ISO-8859-1 when none is given, and uses UTF-8 only for non-HTTP responses. An empty host
    /// returns an empty string, which LoadXml then rejects.
    /// </summary>
    private string GetResponse(string url)
    {
      // Initial request with a "fake userAgent".
      if (m_sWmsHost.Length > 0)
      {
        char cQueryPrefix = m_sWmsHost.IndexOf('?') == -1 ? '?' : '&';
        HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(m_sWmsHost + cQueryPrefix + url);

        webReq.Credentials = webReq.Proxy.Credentials = CredentialCache.DefaultCredentials;
        webReq.PreAuthenticate = true;
        webReq.UserAgent = "LORVETEC TcMapEngine; GetResponse()";

        using (WebResponse webRsps = webReq.GetResponse())
        {
          string sReadResult = null;
          Encoding enc = System.Text.Encoding.UTF8;

          if (webRsps is HttpWebResponse)
          {
            HttpWebResponse oHttpWebResponse = (HttpWebResponse)webRsps;
            if (oHttpWebResponse.CharacterSet != null && oHttpWebResponse.CharacterSet.Length > 0)
              enc = System.Text.Encoding.GetEncoding(oHttpWebResponse.CharacterSet);
            else
              enc = System.Text.Encoding.GetEncoding("ISO-8859-1");
          }

          using (StreamReader sr = new StreamReader(webRsps.GetResponseStream(), enc))
          {
            sReadResult = sr.ReadToEnd();
            sr.Close();
            return sReadResult;
          }
        }
      }
      else
        return string.Empty;
    }

    /// <summary>
    /// Fetches the image and decodes it through BitmapHelper, then re-encodes it as BMP, so the
    /// caller gets BMP bytes whatever FORMAT the server used.
    /// </summary>
    private byte[] GetImage(string url)
    {
      // Initial request with a "fake userAgent".
      if (m_sWmsHost.Length > 0)
      {
        char cQueryPrefix = m_sWmsHost.IndexOf('?') == -1 ? '?' : '&';
        HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(m_sWmsHost + cQueryPrefix + url);

        webReq.Credentials = webReq.Proxy.Credentials = CredentialCache.DefaultCredentials;
        webReq.PreAuthenticate = true;
        webReq.UserAgent = "LORVETEC TcMapEngine; GetImage()";

        using (Stream pSourceStream = webReq.GetResponse().GetResponseStream())
        {
          Bitmap pTempBmp = BitmapHelper.FromStream(pSourceStream);
          MemoryStream pTempStream = new MemoryStream();

          pTempBmp.Save(pTempStream, System.Drawing.Imaging.ImageFormat.Bmp);

          byte[] bBits = pTempStream.GetBuffer();

          pTempStream.Close();
          pTempBmp.Dispose();

          return bBits;
        }
      }
      else
        return null;
    }

    #region IRasterServer Members
    /// <summary>
    /// Scans every stored universe while holding the table lock; edges are inclusive. It returns
    /// the layer Names rather than the table keys, and null instead of an empty array when nothing
    /// matches.
    /// </summary>
    public string[] AvailableUniversesAt(double x, double y)
    {
      ArrayList oRsltUniverses = new ArrayList();

      if (m_mWmsUniverses != null)
      {
        lock (m_mWmsUniverses)
        {
          foreach (_cWmsUniverse oUniverse in m_mWmsUniverses.Values)
          {
            double tx = x, ty = y;

            // The point arrives in the document SRS, which is also the SRS of the stored bounds,
            // so it is compared as given.

            if (tx >= oUniverse.xLow && tx <= oUniverse.xHigh &&
                ty >= oUniverse.yLow && ty <= oUniverse.yHigh)
              oRsltUniverses.Add(oUniverse.Name);
          }
        }
      }

      return oRsltUniverses.Count > 0 ? (string[])oRsltUniverses.ToArray(typeof(string)) : null;
    }

    public string[] AvailableUniversesAt(string sUniverseName, double x, double y)
    {
      return null;
    }

    public byte[] AvailableUniverses()
    {
      if (m_pAvailableUniverses != null)
      {
        // The stream itself serves as the lock object.
        lock (m_pAvailableUniverses)
        {
          // Only the bytes of the written XML are returned.
          return m_pAvailableUniverses.ToArray();
        }
      }
      else
        return null;
    }

    /// <summary>
    /// The name is lowercased and must be a full table key. An unknown key yields zeros, and
    /// iNumScales is -1 in both cases.
    /// </summary>
    public void GetUniverseInfo(string sUniverseName, out double xLow, out double yLow,
                                out double xHigh, out double yHigh,
                                out double dPixelSize, out int iNumScales)
    {
      _cWmsUniverse resultUniverse = (_cWmsUniverse)m_mWmsUniverses[sUniverseName.ToLower()];

      if (resultUniverse != null)
      {
        // If the server advertised bounds in the document SRS, this permanently replaces the
        // converted bounds with those advertised ones.
        resultUniverse.FixSRS(m_eDocSRS);

        xLow = resultUniverse.xLow;
        yLow = resultUniverse.yLow;
        xHigh = resultUniverse.xHigh;
        yHigh = resultUniverse.yHigh;
        dPixelSize = resultUniverse.PixelSize;
        iNumScales = -1;
      }
      else
      {
        xLow = yLow = xHigh = yHigh = 0;
        dPixelSize = 0;
        iNumScales = -1;
      }
    }

    public byte[] GetLegendImage(string sUniverseName, int iImageWidth)
    {
      return null;
    }

    /// <summary>
    /// After FixSRS the requested box is converted from the document SRS into the layer SRS.
    /// Coordinates use '.' decimals, so a request looks like
    /// "...SRS=EPSG:4326&amp;BBOX=-10.5,35,5,44&amp;WIDTH=256...".
    /// </summary>
    private byte[] GetImage(_cWmsUniverse oUniverse, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY)
    {
      oUniverse.FixSRS(m_eDocSRS);

      SystemConverter.TransformSRS(this.m_eDocSRS, oUniverse.SRS,
                                           ref xLow, ref yLow);
      SystemConverter.TransformSRS(this.m_eDocSRS, oUniverse.SRS,
                                           ref xHigh, ref yHigh);

      string sServerRequest = string.Format(
        "REQUEST=GetMap&VERSION=1.1.1&SRS={1}&BBOX={2},{3},{4},{5}&WIDTH={6}&HEIGHT={7}&FORMAT={8}&LAYERS={0}&STYLES=&BGCOLOR=0xFFFFFF&TRANSPARENT=FALSE&EXCEPTIONS=application/vnd.ogc.se_xml",
        oUniverse.Name, "EPSG:" + oUniverse.SRS,
        Convert.ToString(xLow, ClassHelper.EngCultureInfo),
        Convert.ToString(yLow, ClassHelper.EngCultureInfo),
        Convert.ToString(xHigh, ClassHelper.EngCultureInfo),
        Convert.ToString(yHigh, ClassHelper.EngCultureInfo),
        numPixelX, numPixelY,
        m_sOutputFormat);

      return GetImage(sServerRequest);
    }

    public byte[] GetImage(string sUniverseName, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY)
    {
      // An unknown key returns null; a null name throws at ToLower.
      _cWmsUniverse oUniverse = (_cWmsUniverse)m_mWmsUniverses[sUniverseName.ToLower()];

      if (oUniverse == null)
        return null;

      return GetImage(oUniverse, xLow, yLow, xHigh, yHigh, numPixelX, numPixelY);
    }

    public cTile GetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow)
    {
      return null;
    }

    public cTile[] GetImageRootTiles(string sUniverseName)
    {
      return null;
    }

    #region internal _cWmsSystemReference
    /// <summary>
    /// Holds a snapshot of a universe's bounds in one SRS, copied when it is constructed.
    /// </summary>
    internal class _cWmsSystemReference
    {
      public int SRS;
      public double xLow, yLow;
      public double xHigh, yHigh;

      public _cWmsSystemReference(_cWmsUniverse oUniverse)
      {
        this.SRS = oUniverse.SRS;

        this.xLow = oUniverse.xLow;
        this.yLow = oUniverse.yLow;

        this.xHigh = oUniverse.xHigh;
        this.yHigh = oUniverse.yHigh;
      }

      public _cWmsSystemReference(int eSRSCode, cExtent oExtent)
      {
        this.SRS = eSRSCode;

        this.xLow = oExtent.xLow;
        this.yLow = oExtent.yLow;

        this.xHigh = oExtent.xHigh;
        this.yHigh = oExtent.yHigh;
      }
    }

    /// <summary>
    /// Searches are linear and match by SRS code; if duplicates exist, ItemByKey returns the first
    /// one.
    /// </summary>
    internal class _cWmsSystemReferences : ArrayList
    {

      public _cWmsSystemReferences()
        : base()
      { }

      public _cWmsSystemReferences(int capacity)
        : base(capacity)
      { }

      public new _cWmsSystemReference this[int index]
      {
        get
        {
          return (_cWmsSystemReference)base[index];
        }

        set
        {
          base[index] = value;
        }
      }

      public _cWmsSystemReference ItemByKey(int eSRSCode)
      {
        foreach (_cWmsSystemReference pSRSHandler in this)
        {
          if (pSRSHandler.SRS == eSRSCode)
            return pSRSHandler;
        }

        return null;
      }

      public bool ContainsKey(int eSRSCode)
      {
        foreach (_cWmsSystemReference pSRSHandler in this)
        {
          if (pSRSHandler.SRS == eSRSCode)
            return true;
        }

        return false;
      }
    }

    #endregion

    #region internal _cWmsUniverse
    internal class _cWmsUniverse
    {
      /// <summary>
      /// Shared by all universes; PixelSize depends on it.
      /// </summary>
      public static int NumScales = 5;

      public string Name, Title;
      public int SRS;
      public double xLow, yLow;
      public double xHigh, yHigh;
      public bool IsAGroupNode;
      public _cWmsUniverse Parent;
      public bool Expandable;

      /// <summary>
      /// Filled by ReadUniverse with each nested universe, in the order the layers are read.
      /// </summary>
      public ArrayList Childs = new ArrayList();
      public _cWmsSystemReferences SystemReferences = new _cWmsSystemReferences();

      /// <summary>
      /// With a null extent the bounds stay zero.
      /// </summary>
      public _cWmsUniverse(int eSRSCode, cExtent oExtent)
      {
        this.Name = this.Title = string.Empty;

        this.SRS = eSRSCode;

        if (oExtent != null)
        {
          this.xLow = oExtent.xLow;
          this.yLow = oExtent.yLow;

          this.xHigh = oExtent.xHigh;
          this.yHigh = oExtent.yHigh;
        }
      }

      public _cWmsUniverse(int eSRSCode, cExtent oExtent, string sName, string sTitle)
      {
        this.Name = sName;
        this.Title = sTitle;

        this.SRS = eSRSCode;

        if (oExtent != null)
        {
          this.xLow = oExtent.xLow;
          this.yLow = oExtent.yLow;

          this.xHigh = oExtent.xHigh;
          this.yHigh = oExtent.yHigh;
        }
      }

      /// <summary>
      /// Switches only when a reference in the target SRS exists; otherwise nothing changes, and
      /// callers convert coordinates themselves.
      /// </summary>
      internal void FixSRS(int eSRSCode)
      {
        if (this.SRS != eSRSCode && this.SystemReferences.Count > 0)
        {
          foreach (_cWmsSystemReference oSystemReference in this.SystemReferences)
          {
            if (oSystemReference.SRS == eSRSCode)
            {
              this.SRS = oSystemReference.SRS;

              this.xLow = oSystemReference.xLow;
              this.yLow = oSystemReference.yLow;
              this.xHigh = oSystemReference.xHigh;
              this.yHigh = oSystemReference.yHigh;

              break;
            }
          }
        }
      }

      /// <summary>
      /// Longer side divided by 2^(NumScales-1)*1024; with NumScales 5 and a 360 by 180 box this
      /// gives 360/16384, about 0.02197.
      /// </summary>
      public double PixelSize
      {
        get
        {
          double dWidth = xHigh - xLow;
          double dHeight = yHigh - yLow;
          double dPixelSize = (dWidth > dHeight) ? dWidth : dHeight;
          int iMaxNumImages = (int)Math.Pow(2, NumScales - 1);

          return dPixelSize / (iMaxNumImages * 1024);
        }
      }

      /// <summary>
      /// Comparisons are strict, so boxes that only touch along an edge do not overlap.
      /// </summary>
      public bool Overlaps2D(double xli, double yli, double xhi, double yhi)
      {
        return !(xhi <= xLow || xli >= xHigh || yhi <= yLow || yli >= yHigh);
      }

      public bool Overlaps2D(cExtent oExtent)
      {
        return !(oExtent.xHigh <= xLow || oExtent.xLow >= xHigh ||
          oExtent.yHigh <= yLow || oExtent.yLow >= yHigh);
      }

      public cExtent ToExtent()
      {
        return new cExtent(this.xLow, this.yLow, this.xHigh, this.yHigh);
      }

      /// <summary>
      /// Expands the box around its centre to whole squares with the short side's length, then
      /// doubles both counts. For a 10 by 4 box: ceil(2.5)=3 gives 3 by 1, the extent becomes 12 by
      /// 4, and the counts returned are 6 by 2, so each cell is 2 by 2. A zero width or height
      /// gives an infinite or NaN ratio, and Convert.ToInt32 then throws OverflowException.
      /// </summary>
      public cExtent CalculateLibraryGrid(out int pNumLibsX, out int pNumLibsY)
      {
        double dWidth = this.xHigh - this.xLow;
        double dHeight = this.yHigh - this.yLow;

        double dCenterX = this.xLow + 0.5 * dWidth;
        double dCenterY = this.yLow + 0.5 * dHeight;

        if (dWidth > dHeight)
        {
          pNumLibsX = Convert.ToInt32(Math.Ceiling(dWidth / dHeight));
          pNumLibsY = 1;

          dWidth = 0.5 * (pNumLibsX * dHeight);
          dHeight = 0.5 * (pNumLibsY * dHeight);
        }
        else
        {
          pNumLibsX = 1;
          pNumLibsY = Convert.ToInt32(Math.Ceiling(dHeight / dWidth));

          dHeight = 0.5 * (pNumLibsY * dWidth);
          dWidth = 0.5 * (pNumLibsX * dWidth);
        }

        pNumLibsX *= 2;
        pNumLibsY *= 2;

        return new cExtent(dCenterX - dWidth, dCenterY - dHeight, dCenterX + dWidth, dCenterY + dHeight);
      }
    }

    #endregion
    #endregion
  }
  #endregion
}
