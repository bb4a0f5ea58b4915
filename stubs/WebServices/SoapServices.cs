// Stands in for the two outside SOAP web services the raster and terrain providers call: the
// raster map service (WebMapService: universes, bounding boxes, images) and the terrain service
// (cWebTerrainService: universes, universe info, images). Each universe held here is an extent
// with a colour or a picture (and, for terrain, a height range); images draw it over a white
// ground for the asked window, as PNG. Document/literal SOAP 1.1 over HTTP on 127.0.0.1 only;
// only the operations the providers call are answered.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Stubs.WebServices
{
    public abstract class SoapServer : IDisposable
    {
        protected class Universe { public string Name; public RectangleF Extent; public Color Color; public Bitmap Picture; public double zLow, zHigh; }

        protected readonly ArrayList m_aUniverses = new ArrayList();
        readonly HttpListener m_oListener = new HttpListener();
        readonly string m_sNamespace;
        public readonly string Url;

        protected SoapServer(int port, string path, string sNamespace)
        {
            m_sNamespace = sNamespace;
            Url = "http://127.0.0.1:" + port + "/" + path;
            m_oListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_oListener.Start();
            Thread t = new Thread(Serve);
            t.IsBackground = true;
            t.Start();
        }

        public void AddUniverse(string name, double xmin, double ymin, double xmax, double ymax, Color color, double zLow, double zHigh)
        {
            Universe u = new Universe(); u.Name = name; u.Color = color; u.zLow = zLow; u.zHigh = zHigh;
            u.Extent = RectangleF.FromLTRB((float)xmin, (float)ymin, (float)xmax, (float)ymax);
            lock (m_aUniverses) m_aUniverses.Add(u);
        }

        /// <summary>A universe drawn from a picture that covers the given box.</summary>
        public void AddUniverse(string name, Bitmap picture, double xmin, double ymin, double xmax, double ymax, double zLow, double zHigh)
        {
            AddUniverse(name, xmin, ymin, xmax, ymax, Color.Empty, zLow, zHigh);
            Find(name).Picture = picture;
        }

        protected Universe Find(string name)
        {
            lock (m_aUniverses)
                foreach (Universe u in m_aUniverses)
                    if (string.Compare(u.Name, name, true) == 0) return u;
            throw new ArgumentException("Unknown universe " + name);
        }

        /// <summary>Inner XML of the response element for the operation (request element) and its arguments.</summary>
        protected abstract string Answer(string sOperation, XmlElement oArgs);

        /// <summary>
        /// Arguments are matched by local name only, so an argument element in any namespace is
        /// accepted. If no child has the name, the call ends as a fault.
        /// </summary>
        protected static string Arg(XmlElement oArgs, string name)
        {
            foreach (XmlNode n in oArgs.ChildNodes)
                if (n.LocalName == name) return n.InnerText;
            throw new ArgumentException("Missing " + name);
        }

        protected static double Num(XmlElement oArgs, string name)
        {
            return double.Parse(Arg(oArgs, name), CultureInfo.InvariantCulture);
        }

        protected static string F(double d) { return d.ToString("R", CultureInfo.InvariantCulture); }

        protected static string Image(Universe u, double x0, double y0, double x1, double y1, int w, int h)
        {
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                if (u.Picture != null)
                    Stubs.Wms.WmsServer.DrawPicture(g, u.Picture, u.Extent, x0, y0, x1, y1, w, h);
                else
                {
                    float px0 = (float)((u.Extent.Left - x0) / (x1 - x0) * w), px1 = (float)((u.Extent.Right - x0) / (x1 - x0) * w);
                    float py0 = (float)((y1 - u.Extent.Bottom) / (y1 - y0) * h), py1 = (float)((y1 - u.Extent.Top) / (y1 - y0) * h);
                    using (Brush br = new SolidBrush(u.Color))
                        g.FillRectangle(br, px0, py0, px1 - px0, py1 - py0);
                }
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Requests are answered one at a time on this single background thread, and a failure in
        /// any request becomes a SOAP fault with HTTP status 500.
        /// </summary>
        void Serve()
        {
            while (m_oListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_oListener.GetContext(); } catch { return; }
                string sBody;
                int status = 200;
                try
                {
                    XmlDocument oReq = new XmlDocument();
                    oReq.Load(ctx.Request.InputStream);
                    // The operation is taken from the local name of the first element inside the
                    // SOAP Body. The SOAPAction header, the HTTP method and that element's
                    // namespace are never looked at, unlike a default ASP.NET .asmx service, which
                    // routes requests on SOAPAction.
                    XmlElement oCall = (XmlElement)oReq.DocumentElement.SelectSingleNode("*[local-name()='Body']/*");
                    sBody = string.Format("<{0}Response xmlns=\"{1}\">{2}</{0}Response>", oCall.LocalName, m_sNamespace, Answer(oCall.LocalName, oCall));
                }
                catch (Exception e)
                {
                    status = 500;
                    sBody = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + System.Security.SecurityElement.Escape(e.Message) + "</faultstring></soap:Fault>";
                }
                byte[] b = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + sBody + "</soap:Body></soap:Envelope>");
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.ContentLength64 = b.Length;
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            m_oListener.Close();
        }
    }

    /// <summary>The raster map service (namespace http://ws.example/ws).</summary>
    public class WebMapServiceServer : SoapServer
    {
        public WebMapServiceServer(int port) : base(port, "WebMapService.asmx", "http://ws.example/ws") {}

        string Box(Universe u)
        {
            return string.Format("<srs xmlns=\"http://www.selrevel.es/ws\">0</srs><xmin xmlns=\"http://www.selrevel.es/ws\">{0}</xmin><ymin xmlns=\"http://www.selrevel.es/ws\">{1}</ymin><xmax xmlns=\"http://www.selrevel.es/ws\">{2}</xmax><ymax xmlns=\"http://www.selrevel.es/ws\">{3}</ymax>",
                (int)u.Extent.Left, (int)u.Extent.Top, (int)u.Extent.Right, (int)u.Extent.Bottom);
        }

        protected override string Answer(string sOperation, XmlElement a)
        {
            switch (sOperation)
            {
                case "getUniverses":
                    StringBuilder sb = new StringBuilder("<getUniversesResult>");
                    lock (m_aUniverses)
                        foreach (Universe u in m_aUniverses)
                            sb.Append("<string>" + System.Security.SecurityElement.Escape(u.Name) + "</string>");
                    return sb.Append("</getUniversesResult>").ToString();
                case "getBoundingBox":
                    Universe all = new Universe();
                    lock (m_aUniverses)
                        foreach (Universe u in m_aUniverses)
                            all.Extent = all.Extent.IsEmpty ? u.Extent : RectangleF.Union(all.Extent, u.Extent);
                    return "<getBoundingBoxResult>" + Box(all) + "</getBoundingBoxResult>";
                case "getBoundingBox2":
                    return "<getBoundingBox2Result>" + Box(Find(Arg(a, "universe"))) + "</getBoundingBox2Result>";
                case "getUniversesAndLibraries":
                    return "<getUniversesAndLibrariesResult>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("<Configuración><Capas /></Configuración>")) + "</getUniversesAndLibrariesResult>";
                case "getImage":
                case "getImage2":
                    Universe ui;
                    if (sOperation == "getImage")
                        lock (m_aUniverses) ui = (Universe)m_aUniverses[int.Parse(Arg(a, "universe"))];
                    else
                        ui = Find(Arg(a, "universe"));
                    return "<" + sOperation + "Result>" + Image(ui, Num(a, "xmin"), Num(a, "ymin"), Num(a, "xmax"), Num(a, "ymax"),
                        int.Parse(Arg(a, "width")), int.Parse(Arg(a, "height"))) + "</" + sOperation + "Result>";
            }
            throw new NotSupportedException(sOperation);
        }
    }

    /// <summary>The terrain service (namespace http://tempuri.org/).</summary>
    public class TerrainServiceServer : SoapServer
    {
        public TerrainServiceServer(int port) : base(port, "TcWebTerrainService.asmx", "http://tempuri.org/") {}

        protected override string Answer(string sOperation, XmlElement a)
        {
            switch (sOperation)
            {
                case "AvailableUniverses":
                    // A group with no name: the universe selector then gives each universe's own name.
                    StringBuilder sb = new StringBuilder("<Configuración><Capas><Capa>");
                    lock (m_aUniverses)
                        foreach (Universe u in m_aUniverses)
                            sb.Append("<Universo nombre=\"" + System.Security.SecurityElement.Escape(u.Name) + "\" />");
                    sb.Append("</Capa></Capas></Configuración>");
                    return "<AvailableUniversesResult>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(sb.ToString())) + "</AvailableUniversesResult>";
                case "GetUniverseInfo":
                    Universe ui = Find(Arg(a, "UniverseName"));
                    // No scales: a universe is drawn as one image, never asked for tiles.
                    return string.Format("<GetUniverseInfoResult>true</GetUniverseInfoResult><xLow>{0}</xLow><yLow>{1}</yLow><xHigh>{2}</xHigh><yHigh>{3}</yHigh><zLow>{4}</zLow><zHigh>{5}</zHigh><dPixelSize>{6}</dPixelSize><iNumScales>0</iNumScales>",
                        F(ui.Extent.Left), F(ui.Extent.Top), F(ui.Extent.Right), F(ui.Extent.Bottom), F(ui.zLow), F(ui.zHigh), F(ui.Extent.Width / 1024.0));
                case "GetImage":
                    return "<GetImageResult>" + Image(Find(Arg(a, "UniverseName")), Num(a, "xLow"), Num(a, "yLow"), Num(a, "xHigh"), Num(a, "yHigh"),
                        int.Parse(Arg(a, "numPixelX")), int.Parse(Arg(a, "numPixelY"))) + "</GetImageResult>";
            }
            throw new NotSupportedException(sOperation);
        }
    }
}
