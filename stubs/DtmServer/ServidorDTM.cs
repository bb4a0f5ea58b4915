// Stands in for the DTM server (.NET Remoting, tcp://host:8086/ServidorDTM, contract
// General.IServidorDTM): layers are height grids held here; it answers the layer list, the layer
// range, the height at a point, the profile along a polyline and a coloured image of a window.
// Listens on 127.0.0.1 only. The contract lives in the core library, which this project can't
// reference (the core references it), so calls are taken off the channel as messages and
// dispatched by method name; the palette and the profile are reached by their member names.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace Stubs.DtmServer
{
    public class ServidorDTM : IServerChannelSinkProvider, IServerChannelSink
    {
        class Capa { public double X0, Y0, Celda; public double[,] Z; }   // Z[fila, columna], fila 0 en Y0

        readonly Hashtable m_mCapas = new Hashtable();
        TcpChannel m_oChannel;

        /// <summary>Starts listening on 127.0.0.1:port (object URI "ServidorDTM").</summary>
        public ServidorDTM(int port)
        {
            Hashtable props = new Hashtable();
            props["name"] = "ServidorDTM:" + port;
            props["port"] = port;
            props["bindTo"] = "127.0.0.1";
            props["machineName"] = "127.0.0.1";
            m_oChannel = new TcpChannel(props, null, this);
            ChannelServices.RegisterChannel(m_oChannel, false);
        }

        public void Stop()
        {
            ChannelServices.UnregisterChannel(m_oChannel);
        }

        /// <summary>Adds a layer: grid of heights z[row, col], row 0 at y0, square cells.</summary>
        public void AddCapa(string nombre, double x0, double y0, double celda, double[,] z)
        {
            Capa c = new Capa(); c.X0 = x0; c.Y0 = y0; c.Celda = celda; c.Z = z;
            m_mCapas[nombre] = c;
        }

        Capa GetCapa(string nombre)
        {
            Capa c = (Capa)m_mCapas[nombre];
            if (c == null) throw new ArgumentException("Capa desconocida: " + nombre);
            return c;
        }

        static void Range(Capa c, out double xl, out double yl, out double xh, out double yh)
        {
            xl = c.X0; yl = c.Y0;
            xh = c.X0 + c.Celda * (c.Z.GetLength(1) - 1);
            yh = c.Y0 + c.Celda * (c.Z.GetLength(0) - 1);
        }

        /// <summary>Planar interpolation on the triangle (half cell) holding the point.</summary>
        static double Altura(Capa c, double x, double y)
        {
            int rows = c.Z.GetLength(0), cols = c.Z.GetLength(1);
            double u = (x - c.X0) / c.Celda, v = (y - c.Y0) / c.Celda;
            if (u < 0 || v < 0 || u > cols - 1 || v > rows - 1) return 0.0;
            int i = Math.Min((int)u, cols - 2), j = Math.Min((int)v, rows - 2);
            double fu = u - i, fv = v - j;
            double z00 = c.Z[j, i], z10 = c.Z[j, i + 1], z01 = c.Z[j + 1, i], z11 = c.Z[j + 1, i + 1];
            return (fu >= fv) ? z00 + fu * (z10 - z00) + fv * (z11 - z10)
                              : z00 + fv * (z01 - z00) + fu * (z11 - z01);
        }

        byte[] CapasDisponibles()
        {
            // A group with no name: the universe selector then gives each universe's own name.
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><Configuración><Capas><Capa>");
            foreach (string nombre in m_mCapas.Keys)
                sb.AppendFormat("<Universo nombre=\"{0}\" />", System.Security.SecurityElement.Escape(nombre));
            sb.Append("</Capa></Capas></Configuración>");
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        byte[] Imagen(double xMin, double yMin, double xMax, double yMax, ref int size, object paleta, string capa)
        {
            Capa c = GetCapa(capa);
            MethodInfo colorDe = paleta.GetType().GetMethod("ColorDeValor");
            double dx = xMax - xMin, dy = yMax - yMin;
            int w = (dx >= dy) ? size : Math.Max(1, (int)(size * dx / dy));
            int h = (dx >= dy) ? Math.Max(1, (int)(size * dy / dx)) : size;
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                for (int py = 0; py < h; py++)
                    for (int px = 0; px < w; px++)
                    {
                        double z = Altura(c, xMin + dx * (px + 0.5) / w, yMax - dy * (py + 0.5) / h);
                        bmp.SetPixel(px, py, (Color)colorDe.Invoke(paleta, new object[] { z }));
                    }
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        object GenerarPerfil(Type tPerfil, Array puntos, double resolucion, string capa)
        {
            Capa c = GetCapa(capa);
            ArrayList d = new ArrayList(), z = new ArrayList();
            double acum = 0, px = 0, py = 0;
            for (int n = 0; n < puntos.Length; n++)
            {
                object p = puntos.GetValue(n);
                double x = (double)p.GetType().GetField("X").GetValue(p), y = (double)p.GetType().GetField("Y").GetValue(p);
                if (n > 0)
                {
                    double len = Math.Sqrt((x - px) * (x - px) + (y - py) * (y - py));
                    for (double s = resolucion; s < len; s += resolucion)
                    {
                        d.Add(acum + s); z.Add(Altura(c, px + (x - px) * s / len, py + (y - py) * s / len));
                    }
                    acum += len;
                }
                d.Add(acum); z.Add(Altura(c, x, y));
                px = x; py = y;
            }
            object perfil = Activator.CreateInstance(tPerfil);
            tPerfil.GetField("Distancias").SetValue(perfil, d.ToArray(typeof(double)));
            tPerfil.GetField("Alturas").SetValue(perfil, z.ToArray(typeof(double)));
            return perfil;
        }

        IMessage Dispatch(IMethodCallMessage call)
        {
            object[] a = call.Args;
            object ret = null;
            try
            {
                switch (call.MethodName)
                {
                    case "CapasDisponibles":
                        ret = CapasDisponibles();
                        break;
                    case "Imagen":
                        int size = (int)a[4];
                        ret = Imagen((double)a[0], (double)a[1], (double)a[2], (double)a[3], ref size, a[5], (string)a[6]);
                        a[4] = size;
                        break;
                    case "ValorPuntual":
                        ret = Altura(GetCapa((string)a[3]), (double)a[0], (double)a[1]) * (double)a[4];
                        break;
                    case "GenerarPerfil":
                        ret = GenerarPerfil(((MethodInfo)call.MethodBase).ReturnType, (Array)a[0], (double)a[1], (string)a[2]);
                        break;
                    case "GetLayerRange":
                        double xl, yl, xh, yh;
                        Range(GetCapa((string)a[4]), out xl, out yl, out xh, out yh);
                        a[0] = xl; a[1] = yl; a[2] = xh; a[3] = yh;
                        break;
                    default:
                        throw new NotSupportedException(call.MethodName);
                }
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
            return new ReturnMessage(ret, a, a.Length, call.LogicalCallContext, call);
        }

        #region channel sink plumbing
        /// <summary>
        /// The value set is ignored and null is always given, so this sink is the last in the chain
        /// and handles the whole call itself.
        /// </summary>
        public IServerChannelSinkProvider Next { get { return null; } set { } }
        public IServerChannelSink CreateSink(IChannelReceiver channel) { return this; }
        public void GetChannelData(IChannelDataStore channelData) { }
        public IServerChannelSink NextChannelSink { get { return null; } }
        public IDictionary Properties { get { return null; } }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
            ITransportHeaders requestHeaders, Stream requestStream,
            out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            // The call is read with no URI handler, so its method is taken from the client's type
            // name instead of a server object registered under the URI.
            BinaryFormatter formatter = new BinaryFormatter();
            responseMsg = Dispatch((IMethodCallMessage)formatter.Deserialize(requestStream, null));
            responseHeaders = new TransportHeaders();
            responseStream = new MemoryStream();
            formatter.Serialize(responseStream, responseMsg);
            responseStream.Position = 0;
            return ServerProcessing.Complete;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers, Stream stream) { }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers) { return null; }
        #endregion
    }
}
