/*
 * Defines the SOAP client for the terrain web service and the plain data classes its XML replies
 * are deserialized into. Each remote operation appears three times: a synchronous method that
 * calls Invoke with the operation name and boxed arguments, and a Begin/End pair that starts the
 * call and later collects the same result array. In each result array, slot 0 holds the return
 * value and later slots hold the out parameters in declaration order. The wire cTile and c3dTile
 * classes are separate from the program's tile classes, and cWebTerrainProvider copies them
 * across. Missing-documentation warning 1591 is switched off around the client class only.
 */
#pragma warning disable 1591

namespace LORVETEC.Services.TerrainServer.es.selrevel.seldavo.terrain {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="cWebTerrainServiceSoap", Namespace="http://tempuri.org/")]
    public class cWebTerrainService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public cWebTerrainService() {
            // The endpoint comes from the application setting named after this class (the
            // "webservice" connection string carries no host); without it, the default endpoint.
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["LORVETEC.Services.TerrainServer.es.selrevel.seldavo.terrain.cWebTerrainService"];
            // Any non-null setting wins, even an empty one; only a missing key falls back to the
            // built-in endpoint.
            this.Url = (urlSetting != null) ? urlSetting : "http://terrain-server.example/TcWebTerrainService/TcWebTerrainService.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AvailableUniversesAt", RequestNamespace="http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] AvailableUniversesAt(double x, double y) {
            // Invoke finds this method's SOAP settings by the name given, so the string must match
            // the method name. x and y are sent in parameter order.
            object[] results = this.Invoke("AvailableUniversesAt", new object[] {
                        x,
                        y});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAvailableUniversesAt(double x, double y, System.AsyncCallback callback, object asyncState) {
            // Starts the same operation without blocking. The callback runs on completion, and
            // asyncState comes back through the returned IAsyncResult.
            return this.BeginInvoke("AvailableUniversesAt", new object[] {
                        x,
                        y}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndAvailableUniversesAt(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the call started by BeginAvailableUniversesAt if it has not
            // finished, and raises any failure from that call here.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="AvailableUniversesAt1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AvailableUniversesAt2", RequestElementName="AvailableUniversesAt2", RequestNamespace="http://tempuri.org/", ResponseElementName="AvailableUniversesAt2Response", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("AvailableUniversesAt2Result")]
        public string[] AvailableUniversesAt(string sUniverseName, double x, double y) {
            // This overload is registered under MessageName AvailableUniversesAt1, so Invoke must
            // be given that name and not the C# method name. On the wire, its action and element
            // names end in 2.
            object[] results = this.Invoke("AvailableUniversesAt1", new object[] {
                        sUniverseName,
                        x,
                        y});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAvailableUniversesAt1(string sUniverseName, double x, double y, System.AsyncCallback callback, object asyncState) {
            // The asynchronous pair for the three-argument overload carries the 1 suffix so it
            // does not clash with the two-argument pair.
            return this.BeginInvoke("AvailableUniversesAt1", new object[] {
                        sUniverseName,
                        x,
                        y}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndAvailableUniversesAt1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AvailableUniverses", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] AvailableUniverses() {
            // No arguments are sent, hence the empty object array. The reply is base64 binary
            // decoded into bytes, whose layout this class does not interpret.
            object[] results = this.Invoke("AvailableUniverses", new object[0]);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAvailableUniverses(System.AsyncCallback callback, object asyncState) {
            // Result is collected by EndAvailableUniverses, which reads slot 0 as bytes.
            return this.BeginInvoke("AvailableUniverses", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndAvailableUniverses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUniverseInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetUniverseInfo(string UniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh, out double zLow, out double zHigh, out double dPixelSize, out int iNumScales) {
            // Only the universe name is sent. The bool result sits in slot 0 and the eight out
            // values follow it.
            object[] results = this.Invoke("GetUniverseInfo", new object[] {
                        UniverseName});
            // Slots 1 to 8 follow the out parameter order xLow, yLow, xHigh, yHigh, zLow, zHigh,
            // dPixelSize, iNumScales. Reordering the parameters means reordering these reads.
            xLow = ((double)(results[1]));
            yLow = ((double)(results[2]));
            xHigh = ((double)(results[3]));
            yHigh = ((double)(results[4]));
            zLow = ((double)(results[5]));
            zHigh = ((double)(results[6]));
            dPixelSize = ((double)(results[7]));
            iNumScales = ((int)(results[8]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUniverseInfo(string UniverseName, System.AsyncCallback callback, object asyncState) {
            // Only the name is sent here; the out values are produced later by EndGetUniverseInfo.
            return this.BeginInvoke("GetUniverseInfo", new object[] {
                        UniverseName}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndGetUniverseInfo(System.IAsyncResult asyncResult, out double xLow, out double yLow, out double xHigh, out double yHigh, out double zLow, out double zHigh, out double dPixelSize, out int iNumScales) {
            // Uses the same slot layout as the synchronous GetUniverseInfo: the bool in slot 0,
            // then the eight values in order.
            object[] results = this.EndInvoke(asyncResult);
            xLow = ((double)(results[1]));
            yLow = ((double)(results[2]));
            xHigh = ((double)(results[3]));
            yHigh = ((double)(results[4]));
            zLow = ((double)(results[5]));
            zHigh = ((double)(results[6]));
            dPixelSize = ((double)(results[7]));
            iNumScales = ((int)(results[8]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLegendImage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetLegendImage(string UniverseName, int iImageWidth) {
            // The width is sent as given, and the legend comes back as base64 decoded into bytes.
            object[] results = this.Invoke("GetLegendImage", new object[] {
                        UniverseName,
                        iImageWidth});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLegendImage(string UniverseName, int iImageWidth, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLegendImage", new object[] {
                        UniverseName,
                        iImageWidth}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetLegendImage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetImage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetImage(string UniverseName, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY) {
            // The extent and the two pixel counts are sent in parameter order. The returned image
            // bytes are passed on without interpretation.
            object[] results = this.Invoke("GetImage", new object[] {
                        UniverseName,
                        xLow,
                        yLow,
                        xHigh,
                        yHigh,
                        numPixelX,
                        numPixelY});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetImage(string UniverseName, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY, System.AsyncCallback callback, object asyncState) {
            // Sends the same seven arguments in the same order as GetImage; EndGetImage reads slot
            // 0 as bytes.
            return this.BeginInvoke("GetImage", new object[] {
                        UniverseName,
                        xLow,
                        yLow,
                        xHigh,
                        yHigh,
                        numPixelX,
                        numPixelY}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetImage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetImageTile", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cTile GetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow) {
            // Arguments go in the order name, library, scale, col, row. Row and column are both
            // int, so swapping them compiles but sends a different request.
            object[] results = this.Invoke("GetImageTile", new object[] {
                        sUniverseName,
                        gidLibrary,
                        iScale,
                        iCol,
                        iRow});
            // The reply is the wire cTile defined below, not the program's raster tile;
            // cWebTerrainProvider converts it.
            return ((cTile)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow, System.AsyncCallback callback, object asyncState) {
            // Uses the same argument order as GetImageTile; the tile is read from slot 0 by
            // EndGetImageTile.
            return this.BeginInvoke("GetImageTile", new object[] {
                        sUniverseName,
                        gidLibrary,
                        iScale,
                        iCol,
                        iRow}, callback, asyncState);
        }
        
        /// <remarks/>
        public cTile EndGetImageTile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((cTile)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetImageRootTiles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cTile[] GetImageRootTiles(string sUniverseName) {
            // The reply is an array of wire tiles. cWebTerrainProvider turns a null or empty array
            // into null.
            object[] results = this.Invoke("GetImageRootTiles", new object[] {
                        sUniverseName});
            return ((cTile[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetImageRootTiles(string sUniverseName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetImageRootTiles", new object[] {
                        sUniverseName}, callback, asyncState);
        }
        
        /// <remarks/>
        public cTile[] EndGetImageRootTiles(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((cTile[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTerrainTile", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public c3dTile GetTerrainTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow) {
            // Uses the same argument order as GetImageTile, but the reply is deserialized as the
            // wire c3dTile with elevation fields.
            object[] results = this.Invoke("GetTerrainTile", new object[] {
                        sUniverseName,
                        gidLibrary,
                        iScale,
                        iCol,
                        iRow});
            return ((c3dTile)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetTerrainTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow, System.AsyncCallback callback, object asyncState) {
            // Uses the same argument order as GetTerrainTile; EndGetTerrainTile casts slot 0 to
            // c3dTile.
            return this.BeginInvoke("GetTerrainTile", new object[] {
                        sUniverseName,
                        gidLibrary,
                        iScale,
                        iCol,
                        iRow}, callback, asyncState);
        }
        
        /// <remarks/>
        public c3dTile EndGetTerrainTile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((c3dTile)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTerrainRootTiles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public c3dTile[] GetTerrainRootTiles(string sUniverseName) {
            // Only the universe name is sent; the reply is an array of wire c3dTile objects.
            object[] results = this.Invoke("GetTerrainRootTiles", new object[] {
                        sUniverseName});
            return ((c3dTile[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetTerrainRootTiles(string sUniverseName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTerrainRootTiles", new object[] {
                        sUniverseName}, callback, asyncState);
        }
        
        /// <remarks/>
        public c3dTile[] EndGetTerrainRootTiles(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((c3dTile[])(results[0]));
        }
    }
}

#pragma warning restore 1591

namespace LORVETEC.Services.TerrainServer.es.selrevel.seldavo.terrain {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(c3dTile))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class cTile {
        
        /// <summary>
        /// The gid is taken as sent by the server and is copied, not rebuilt, by the client. The
        /// XmlInclude on this class lets the serializer accept a c3dTile wherever a cTile is
        /// declared.
        /// </summary>
        public ulong gid;
        
        public double LibPixelSize;
        
        public int Row;
        
        public int Col;
        
        public int Scale;
        
        public int ImageSize;
        
        public double xLow;
        
        public double yLow;
        
        public double xHigh;
        
        public double yHigh;
        
        /// <summary>
        /// Tagged base64Binary so the image bytes travel as base64 text inside the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Image;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class c3dTile : cTile {
        
        /// <summary>
        /// Elevation values delivered with the tile. The program's c3dTile takes this array by
        /// reference.
        /// </summary>
        public float[] zCoords;
        
        public int zCols;
        
        public int zRows;
        
        /// <summary>
        /// Z range of the tile, copied directly into the program's c3dTile.
        /// </summary>
        public double zLow;
        
        public double zHigh;
    }
}
