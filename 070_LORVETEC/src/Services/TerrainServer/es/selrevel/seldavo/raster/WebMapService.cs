/*
 * Calls a remote map service over SOAP on HTTP, using the inherited SoapHttpClientProtocol
 * machinery to serialize arguments and parse replies. Each operation has a blocking method plus a
 * Begin/End pair for asynchronous use. The blocking method passes an operation name and an
 * argument array to Invoke and casts the first element of the returned array. Overloads with the
 * same C# name are kept apart by MessageName values such as GetUniverses1, and those exact strings
 * must be passed to Invoke and BeginInvoke. Every call goes to whatever Url the proxy holds at
 * that moment, so one instance carries endpoint, timeout and credential settings for all its
 * calls.
 */
namespace LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WebMapServiceSoap", Namespace="http://ws.example/ws")]
    public class WebMapService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public WebMapService() {
            // Sets the default endpoint, and callers may assign Url after construction. Each later
            // Invoke or BeginInvoke reads Url at call time, so a change affects only calls made
            // after it.
            this.Url = "https://gis.example/webservices/WebMapService.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getUniverses", RequestElementName="getUniverses", RequestNamespace="http://ws.example/ws", ResponseElementName="getUniversesResponse", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("getUniversesResult")]
        public string[] GetUniverses(Language selectedLang) {
            // Invoke uses the name "GetUniverses" to find this method's SOAP attributes. It wraps
            // selectedLang in the getUniverses request element and blocks until a reply arrives. A
            // SOAP fault comes back as a SoapException rather than a return value.
            object[] results = this.Invoke("GetUniverses", new object[] {
                        selectedLang});
            // The results array holds the return value first, followed by any out parameters, and
            // this operation has none. A null result casts to null. A value of another type throws
            // InvalidCastException.
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUniverses(Language selectedLang, System.AsyncCallback callback, object asyncState) {
            // Returns at once without waiting for the server. The callback runs when the reply
            // arrives, and asyncState comes back through the returned IAsyncResult.
            return this.BeginInvoke("GetUniverses", new object[] {
                        selectedLang}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndGetUniverses(System.IAsyncResult asyncResult) {
            // Needs the IAsyncResult produced by BeginGetUniverses on this same proxy. It blocks
            // if the call is still running, and it rethrows any fault or transport error from the
            // request.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getUniversesByCoordinate", RequestElementName="getUniversesByCoordinate", RequestNamespace="http://ws.example/ws", ResponseElementName="getUniversesByCoordinateResponse", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute(MessageName="GetUniverses1")]
        [return: System.Xml.Serialization.XmlArrayAttribute("getUniversesByCoordinateResult")]
        public string[] GetUniverses(Language selectedLang, double coordinateX, double coordinateY) {
            // The string must equal this overload's MessageName "GetUniverses1". The plain name
            // "GetUniverses" would resolve to the one-argument overload, whose parameter list does
            // not fit these three values.
            object[] results = this.Invoke("GetUniverses1", new object[] {
                        selectedLang,
                        coordinateX,
                        coordinateY});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUniverses1(Language selectedLang, double coordinateX, double coordinateY, System.AsyncCallback callback, object asyncState) {
            // The asynchronous call reuses the GetUniverses1 message name, so it is named
            // BeginGetUniverses1 rather than being an overload of BeginGetUniverses.
            return this.BeginInvoke("GetUniverses1", new object[] {
                        selectedLang,
                        coordinateX,
                        coordinateY}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndGetUniverses1(System.IAsyncResult asyncResult) {
            // Pairs only with BeginGetUniverses1. An IAsyncResult from BeginGetUniverses would
            // carry a reply shaped for the other operation.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getUniversesAndLibraries", RequestElementName="getUniversesAndLibraries", RequestNamespace="http://ws.example/ws", ResponseElementName="getUniversesAndLibrariesResponse", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getUniversesAndLibrariesResult", DataType="base64Binary")]
        public byte[] GetMonoImageUniversesAndLibraries(string node) {
            // The reply element is declared base64Binary, so the returned byte array is already
            // decoded from the base64 text in the response.
            object[] results = this.Invoke("GetMonoImageUniversesAndLibraries", new object[] {
                        node});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMonoImageUniversesAndLibraries(string node, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMonoImageUniversesAndLibraries", new object[] {
                        node}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetMonoImageUniversesAndLibraries(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getUniversesAndLibrariesByCoordinate", RequestElementName="getUniversesAndLibrariesByCoordinate", RequestNamespace="http://ws.example/ws", ResponseElementName="getUniversesAndLibrariesByCoordinateResponse", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute(MessageName="GetMonoImageUniversesAndLibraries1")]
        [return: System.Xml.Serialization.XmlArrayAttribute("getUniversesAndLibrariesByCoordinateResult")]
        public string[] GetMonoImageUniversesAndLibraries(string node, double coordinateX, double coordinateY) {
            // This overload returns string[] while the one-argument form returns byte[]. The two
            // are separate SOAP operations, so a change to one does not affect the other.
            object[] results = this.Invoke("GetMonoImageUniversesAndLibraries1", new object[] {
                        node,
                        coordinateX,
                        coordinateY});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMonoImageUniversesAndLibraries1(string node, double coordinateX, double coordinateY, System.AsyncCallback callback, object asyncState) {
            // Argument order matches the synchronous call: node, then coordinateX, then
            // coordinateY. The framework binds the values by position.
            return this.BeginInvoke("GetMonoImageUniversesAndLibraries1", new object[] {
                        node,
                        coordinateX,
                        coordinateY}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndGetMonoImageUniversesAndLibraries1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getImage", RequestElementName="getImage", RequestNamespace="http://ws.example/ws", ResponseElementName="getImageResponse", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getImageResult", DataType="base64Binary")]
        public byte[] GetImage(int universe, double xmin, double ymin, double xmax, double ymax, uint width, uint height) {
            // Values are matched to the parameters by position, in the order universe, xmin, ymin,
            // xmax, ymax, width, height. For example, swapping ymin and xmax here would send a box
            // with mixed-up corners and raise no local error.
            object[] results = this.Invoke("GetImage", new object[] {
                        universe,
                        xmin,
                        ymin,
                        xmax,
                        ymax,
                        width,
                        height});
            // The result element is declared base64Binary, so the image bytes arrive already
            // decoded. A null reply becomes a null array.
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetImage(int universe, double xmin, double ymin, double xmax, double ymax, uint width, uint height, System.AsyncCallback callback, object asyncState) {
            // The array must keep the same seven-value order as GetImage, or the asynchronous
            // request would send different coordinates from the blocking one.
            return this.BeginInvoke("GetImage", new object[] {
                        universe,
                        xmin,
                        ymin,
                        xmax,
                        ymax,
                        width,
                        height}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetImage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getImage2", RequestElementName="getImage2", RequestNamespace="http://ws.example/ws", ResponseElementName="getImage2Response", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute(MessageName="GetImage1")]
        [return: System.Xml.Serialization.XmlElementAttribute("getImage2Result", DataType="base64Binary")]
        public byte[] GetImage(string universe, double xmin, double ymin, double xmax, double ymax, uint width, uint height) {
            // Same parameter layout as the int overload, but universe is sent as a string. The
            // request goes to the getImage2 operation through the message name GetImage1.
            object[] results = this.Invoke("GetImage1", new object[] {
                        universe,
                        xmin,
                        ymin,
                        xmax,
                        ymax,
                        width,
                        height});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetImage1(string universe, double xmin, double ymin, double xmax, double ymax, uint width, uint height, System.AsyncCallback callback, object asyncState) {
            // Uses the GetImage1 message name, so it is paired with EndGetImage1 and not with
            // EndGetImage.
            return this.BeginInvoke("GetImage1", new object[] {
                        universe,
                        xmin,
                        ymin,
                        xmax,
                        ymax,
                        width,
                        height}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetImage1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/GetLegendImage", RequestNamespace="http://ws.example/ws", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetLegendImage(string universe, uint width) {
            // No RequestElementName is given here, so the wrapped request element takes the
            // operation's own name. universe and width are sent in that order.
            object[] results = this.Invoke("GetLegendImage", new object[] {
                        universe,
                        width});
            // The result is declared base64Binary, so the bytes returned are decoded image data.
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLegendImage(string universe, uint width, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLegendImage", new object[] {
                        universe,
                        width}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetLegendImage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/GetLegend", RequestNamespace="http://ws.example/ws", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetLegend(int universe, double minX, double minY, double maxX, double maxY, uint width, uint height) {
            // The reply content is returned as an unconverted XmlNode. Callers must read the
            // legend structure from the XML themselves.
            object[] results = this.Invoke("GetLegend", new object[] {
                        universe,
                        minX,
                        minY,
                        maxX,
                        maxY,
                        width,
                        height});
            // An XmlNode cast succeeds for any element the serializer hands back. A null reply
            // yields null rather than an exception.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLegend(int universe, double minX, double minY, double maxX, double maxY, uint width, uint height, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLegend", new object[] {
                        universe,
                        minX,
                        minY,
                        maxX,
                        maxY,
                        width,
                        height}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndGetLegend(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/GetImageAndLegend", RequestNamespace="http://ws.example/ws", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ImagePlus GetImageAndLegend(int universe, double minX, double minY, double maxX, double maxY, uint width, uint height) {
            // The reply is deserialized into an ImagePlus, so the shape that can be read back
            // depends on that type's XML serialization mapping.
            object[] results = this.Invoke("GetImageAndLegend", new object[] {
                        universe,
                        minX,
                        minY,
                        maxX,
                        maxY,
                        width,
                        height});
            return ((ImagePlus)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetImageAndLegend(int universe, double minX, double minY, double maxX, double maxY, uint width, uint height, System.AsyncCallback callback, object asyncState) {
            // Sends the same seven values in the same order as GetImageAndLegend. The result is
            // read through EndGetImageAndLegend.
            return this.BeginInvoke("GetImageAndLegend", new object[] {
                        universe,
                        minX,
                        minY,
                        maxX,
                        maxY,
                        width,
                        height}, callback, asyncState);
        }
        
        /// <remarks/>
        public ImagePlus EndGetImageAndLegend(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ImagePlus)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getBoundingBox", RequestElementName="getBoundingBox", RequestNamespace="http://ws.example/ws", ResponseElementName="getBoundingBoxResponse", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getBoundingBoxResult")]
        public BoundingBox GetBoundingBox() {
            // Passes an empty array rather than null because the operation takes no parameters.
            // The reply is still read from element zero.
            object[] results = this.Invoke("GetBoundingBox", new object[0]);
            // A missing result element leaves the cast value null, so callers should check before
            // reading the box's fields.
            return ((BoundingBox)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetBoundingBox(System.AsyncCallback callback, object asyncState) {
            // Uses the same empty argument array as the blocking call. Pair it with
            // EndGetBoundingBox.
            return this.BeginInvoke("GetBoundingBox", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public BoundingBox EndGetBoundingBox(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BoundingBox)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.example/ws/getBoundingBox2", RequestElementName="getBoundingBox2", RequestNamespace="http://ws.example/ws", ResponseElementName="getBoundingBox2Response", ResponseNamespace="http://ws.example/ws", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute(MessageName="GetBoundingBox1")]
        [return: System.Xml.Serialization.XmlElementAttribute("getBoundingBox2Result")]
        public BoundingBox GetBoundingBox(string universe) {
            // Sends one string universe to the getBoundingBox2 operation through the message name
            // GetBoundingBox1. This keeps it apart from the parameterless GetBoundingBox.
            object[] results = this.Invoke("GetBoundingBox1", new object[] {
                        universe});
            return ((BoundingBox)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetBoundingBox1(string universe, System.AsyncCallback callback, object asyncState) {
            // Uses the same GetBoundingBox1 message name as the blocking overload.
            return this.BeginInvoke("GetBoundingBox1", new object[] {
                        universe}, callback, asyncState);
        }
        
        /// <remarks/>
        public BoundingBox EndGetBoundingBox1(System.IAsyncResult asyncResult) {
            // Must receive the IAsyncResult from BeginGetBoundingBox1. Any fault from that request
            // is rethrown here, when the result is collected.
            object[] results = this.EndInvoke(asyncResult);
            return ((BoundingBox)(results[0]));
        }
    }
}
