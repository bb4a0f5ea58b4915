// Stands in for an outside WMS 1.1.1 map server: GetCapabilities lists the layers held here and
// GetMap draws the asked window of a layer (its coloured rectangles or pictures, EPSG:4326
// coordinates) at the asked size, as PNG or JPEG. Listens on 127.0.0.1 only.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs.Wms
{
    /// <summary>
    /// Answers WMS GetCapabilities and GetMap requests for the layers built with AddLayer,
    /// AddFeature and AddPicture. A background thread takes the requests one at a time. For GetMap
    /// it draws the features, given in EPSG:4326 map units, onto a bitmap of the asked size.
    /// </summary>
    public class WmsServer : IDisposable
    {
        class Layer { public string Name, Title; public RectangleF Extent; public ArrayList Features = new ArrayList(); }
        class Feature { public RectangleF Box; public Color Color; public Bitmap Picture; }

        readonly ArrayList m_aLayers = new ArrayList();
        readonly HttpListener m_oListener = new HttpListener();
        public readonly string Url;

        public WmsServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/wms";
            m_oListener.Prefixes.Add("http://127.0.0.1:" + port + "/");   // also the bare host the raster dialog gives
            m_oListener.Start();
            Thread t = new Thread(Serve);
            t.IsBackground = true;
            t.Start();
        }

        public void AddLayer(string name, string title, double xmin, double ymin, double xmax, double ymax)
        {
            Layer l = new Layer(); l.Name = name; l.Title = title;
            l.Extent = RectangleF.FromLTRB((float)xmin, (float)ymin, (float)xmax, (float)ymax);
            lock (m_aLayers) m_aLayers.Add(l);
        }

        public void AddFeature(string layer, double xmin, double ymin, double xmax, double ymax, Color color)
        {
            Feature f = new Feature(); f.Color = color;
            f.Box = RectangleF.FromLTRB((float)xmin, (float)ymin, (float)xmax, (float)ymax);
            FindLayer(layer).Features.Add(f);
        }

        /// <summary>Adds a picture (a map image) covering the given box of the layer.</summary>
        public void AddPicture(string layer, Bitmap picture, double xmin, double ymin, double xmax, double ymax)
        {
            Feature f = new Feature(); f.Picture = picture;
            f.Box = RectangleF.FromLTRB((float)xmin, (float)ymin, (float)xmax, (float)ymax);
            FindLayer(layer).Features.Add(f);
        }

        /// <summary>Draws the part of a picture covering box that falls in the window x0..x1, y0..y1 shown on w x h pixels.</summary>
        public static void DrawPicture(Graphics g, Bitmap picture, RectangleF box, double x0, double y0, double x1, double y1, int w, int h)
        {
            double l = Math.Max(x0, box.Left), r = Math.Min(x1, box.Right), b = Math.Max(y0, box.Top), t = Math.Min(y1, box.Bottom);
            if (l >= r || b >= t) return;
            double sx = picture.Width / (double)box.Width, sy = picture.Height / (double)box.Height;
            // map y grows upwards, image rows grow downwards
            RectangleF src = RectangleF.FromLTRB((float)((l - box.Left) * sx), (float)((box.Bottom - t) * sy), (float)((r - box.Left) * sx), (float)((box.Bottom - b) * sy));
            RectangleF dst = RectangleF.FromLTRB((float)((l - x0) / (x1 - x0) * w), (float)((y1 - t) / (y1 - y0) * h), (float)((r - x0) / (x1 - x0) * w), (float)((y1 - b) / (y1 - y0) * h));
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            lock (picture) g.DrawImage(picture, dst, src, GraphicsUnit.Pixel);
        }

        Layer FindLayer(string name)
        {
            lock (m_aLayers)
                foreach (Layer l in m_aLayers)
                    if (l.Name == name) return l;
            return null;
        }

        void Serve()
        {
            while (m_oListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_oListener.GetContext(); } catch { return; }
                try { Answer(ctx); }
                catch (Exception e) { Send(ctx, 400, "application/vnd.ogc.se_xml", Encoding.UTF8.GetBytes("<ServiceExceptionReport version=\"1.1.1\"><ServiceException>" + System.Security.SecurityElement.Escape(e.Message) + "</ServiceException></ServiceExceptionReport>")); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            NameValueCollection q = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            q.Add(ctx.Request.QueryString);
            // Only REQUEST, LAYERS, BBOX, WIDTH, HEIGHT, FORMAT and BGCOLOR are read; SRS, STYLES,
            // TRANSPARENT and EXCEPTIONS are ignored, whereas a WMS 1.1.1 server answers an SRS it
            // does not offer with an InvalidSRS service exception.
            string req = q["REQUEST"];
            if (string.Compare(req, "GetCapabilities", true) == 0)
                Send(ctx, 200, "application/vnd.ogc.wms_xml; charset=utf-8", Encoding.UTF8.GetBytes(Capabilities()));
            else if (string.Compare(req, "GetMap", true) == 0)
                Send(ctx, 200, q["FORMAT"], GetMap(q));
            else
                throw new ArgumentException("Unknown REQUEST " + req);
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        string Capabilities()
        {
            StringBuilder sb = new StringBuilder();
            // WMS 1.1.1 capabilities give each request a DCPType element with its HTTP address,
            // but none is written here.
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><WMT_MS_Capabilities version=\"1.1.1\"><Service><Name>OGC:WMS</Name><Title>WMS</Title></Service>");
            sb.Append("<Capability><Request><GetCapabilities><Format>application/vnd.ogc.wms_xml</Format></GetCapabilities>");
            sb.Append("<GetMap><Format>image/png</Format><Format>image/jpeg</Format></GetMap></Request>");
            lock (m_aLayers)
            {
                RectangleF all = RectangleF.Empty;
                foreach (Layer l in m_aLayers)
                    all = all.IsEmpty ? l.Extent : RectangleF.Union(all, l.Extent);
                sb.AppendFormat(CultureInfo.InvariantCulture,
                    "<Layer><Title>Root</Title><SRS>EPSG:4326</SRS><BoundingBox SRS=\"EPSG:4326\" minx=\"{0}\" miny=\"{1}\" maxx=\"{2}\" maxy=\"{3}\" />",
                    all.Left, all.Top, all.Right, all.Bottom);
                foreach (Layer l in m_aLayers)
                    sb.AppendFormat(CultureInfo.InvariantCulture,
                        "<Layer><Name>{0}</Name><Title>{1}</Title><SRS>EPSG:4326</SRS><BoundingBox SRS=\"EPSG:4326\" minx=\"{2}\" miny=\"{3}\" maxx=\"{4}\" maxy=\"{5}\" /></Layer>",
                        l.Name, l.Title, l.Extent.Left, l.Extent.Top, l.Extent.Right, l.Extent.Bottom);
            }
            sb.Append("</Layer></Capability></WMT_MS_Capabilities>");
            return sb.ToString();
        }

        byte[] GetMap(NameValueCollection q)
        {
            int w = int.Parse(q["WIDTH"]), h = int.Parse(q["HEIGHT"]);
            string[] b = q["BBOX"].Split(',');
            double x0 = double.Parse(b[0], CultureInfo.InvariantCulture), y0 = double.Parse(b[1], CultureInfo.InvariantCulture);
            double x1 = double.Parse(b[2], CultureInfo.InvariantCulture), y1 = double.Parse(b[3], CultureInfo.InvariantCulture);
            string bg = q["BGCOLOR"];
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(bg != null ? Color.FromArgb(Convert.ToInt32(bg.Substring(2), 16) | unchecked((int)0xFF000000)) : Color.White);
                foreach (string name in (q["LAYERS"] ?? "").Split(','))
                {
                    Layer l = FindLayer(name);
                    if (l == null) throw new ArgumentException("Unknown layer " + name);
                    foreach (Feature f in l.Features)
                    {
                        if (f.Picture != null) { DrawPicture(g, f.Picture, f.Box, x0, y0, x1, y1, w, h); continue; }
                        // map y grows upwards, image rows grow downwards
                        float px0 = (float)((f.Box.Left - x0) / (x1 - x0) * w), px1 = (float)((f.Box.Right - x0) / (x1 - x0) * w);
                        float py0 = (float)((y1 - f.Box.Bottom) / (y1 - y0) * h), py1 = (float)((y1 - f.Box.Top) / (y1 - y0) * h);
                        using (Brush br = new SolidBrush(f.Color))
                            g.FillRectangle(br, px0, py0, px1 - px0, py1 - py0);
                    }
                }
                MemoryStream ms = new MemoryStream();
                // Any FORMAT other than image/jpeg gets PNG bytes, which are still sent under the
                // asked content type, whereas a WMS 1.1.1 server answers a format it does not
                // offer with an InvalidFormat service exception.
                bmp.Save(ms, string.Compare(q["FORMAT"], "image/jpeg", true) == 0 ? ImageFormat.Jpeg : ImageFormat.Png);
                return ms.ToArray();
            }
        }

        public void Dispose()
        {
            m_oListener.Close();
        }
    }
}
