// Stands in for the remoting terrain server that the raster connection dialog's default type
// reaches (RasterServerType=Remoting: an ITerrainServer at tcp://host:port/TerrainRmtReader.soap,
// cRasterServerFactory.CreateRmtObject1): its universes are the height grids given to it; it
// answers the universe list, a universe's extent and height range, and the grey picture of a
// grid cut and scaled to the asked window, as PNG. A universe is drawn as one image (no tile
// pyramid, no scales), so the tile members are never called. Listens on 127.0.0.1 only.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using LORVETEC.Services.RasterServer;
using LORVETEC.Services.TerrainServer;

namespace Stubs.Servers
{
    public class TerrainRmtReader : MarshalByRefObject, ITerrainServer
    {
        readonly Hashtable m_mGrids = new Hashtable(StringComparer.OrdinalIgnoreCase);
        readonly ArrayList m_aNames = new ArrayList();

        /// <summary>Starts listening on 127.0.0.1:port (object URI "TerrainRmtReader.soap").</summary>
        public TerrainRmtReader(int port)
        {
            Hashtable props = new Hashtable();
            props["name"] = "TerrainRmtReader:" + port;
            props["port"] = port;
            props["bindTo"] = "127.0.0.1";
            props["machineName"] = "127.0.0.1";
            ChannelServices.RegisterChannel(new TcpChannel(props, null, null), false);
            RemotingServices.Marshal(this, "TerrainRmtReader.soap");
        }

        /// <summary>Lives as long as the program: no lease ends it.</summary>
        public override object InitializeLifetimeService() { return null; }

        public void AddUniverse(string name, AsciiGrid grid)
        {
            m_mGrids[name] = grid;
            m_aNames.Add(name);
        }

        AsciiGrid Find(string name)
        {
            AsciiGrid g = (AsciiGrid)m_mGrids[name];
            if (g == null) throw new ArgumentException("Unknown universe " + name);
            return g;
        }

        public byte[] AvailableUniverses()
        {
            // A group with no name: the universe selector then gives each universe's own name.
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><Configuración><Capas><Capa>");
            foreach (string name in m_aNames)
                sb.Append("<Universo nombre=\"" + System.Security.SecurityElement.Escape(name) + "\" />");
            sb.Append("</Capa></Capas></Configuración>");
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        public void GetUniverseInfo(string sUniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh,
            out double zLow, out double zHigh, out double dPixelSize, out int iNumScales)
        {
            AsciiGrid g = Find(sUniverseName);
            xLow = g.Extent.Left; yLow = g.Extent.Top; xHigh = g.Extent.Right; yHigh = g.Extent.Bottom;
            zLow = g.zLow; zHigh = g.zHigh;
            dPixelSize = g.Celda;
            iNumScales = 0;
        }

        public byte[] GetImage(string sUniverseName, double xLow, double yLow, double xHigh, double yHigh, int numPixelX, int numPixelY)
        {
            AsciiGrid g = Find(sUniverseName);
            using (Bitmap bmp = new Bitmap(numPixelX, numPixelY, PixelFormat.Format24bppRgb))
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.Clear(Color.White);
                Stubs.Wms.WmsServer.DrawPicture(gr, g.Picture, g.Extent, xLow, yLow, xHigh, yHigh, numPixelX, numPixelY);
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        #region members the suite doesn't call on this server
        public string[] AvailableUniversesAt(double x, double y) { throw new NotSupportedException(); }
        public string[] AvailableUniversesAt(string sUniverseName, double x, double y) { throw new NotSupportedException(); }
        public void GetUniverseInfo(string sUniverseName, out double xLow, out double yLow, out double xHigh, out double yHigh,
            out double dPixelSize, out int iNumScales) { throw new NotSupportedException(); }
        public cTile GetImageTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow) { throw new NotSupportedException(); }
        public cTile[] GetImageRootTiles(string sUniverseName) { throw new NotSupportedException(); }
        public byte[] GetLegendImage(string sUniverseName, int iImageWidth) { throw new NotSupportedException(); }
        public c3dTile GetTerrainTile(string sUniverseName, int gidLibrary, int iScale, int iCol, int iRow) { throw new NotSupportedException(); }
        public c3dTile[] GetTerrainRootTiles(string sUniverseName) { throw new NotSupportedException(); }
        #endregion
    }
}
