// Starts the outside servers' stand-ins on 127.0.0.1 over the files it is given, and keeps them up
// until stopped (scripts/servers.sh FILE...): the DTM server (8086), the remoting terrain server
// (8085), the WMS (8081), the SOAP raster map service (8082) and the SOAP terrain service (8083).
// A height grid (ESRI ASCII grid, .asc) becomes a layer of the DTM server and a universe of both
// terrain servers; a picture with its world file (.png/.pgw, .jpg/.jgw, .tif/.tfw, ...) a layer
// of the WMS and a universe of the raster map service. Each is named after its file.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Stubs.Servers
{
    public class cServers
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: scripts/servers.sh FILE... (height grids .asc, pictures with their world file)");
                return 2;
            }
            Stubs.DtmServer.ServidorDTM oDtm = new Stubs.DtmServer.ServidorDTM(8086);
            TerrainRmtReader oRmt = new TerrainRmtReader(8085);
            Stubs.Wms.WmsServer oWms = new Stubs.Wms.WmsServer(8081);
            Stubs.WebServices.WebMapServiceServer oRsr = new Stubs.WebServices.WebMapServiceServer(8082);
            Stubs.WebServices.TerrainServiceServer oTrr = new Stubs.WebServices.TerrainServiceServer(8083);
            foreach (string sFile in args)
            {
                string sName = Path.GetFileNameWithoutExtension(sFile);
                if (string.Compare(Path.GetExtension(sFile), ".asc", true) == 0)
                {
                    AsciiGrid g = new AsciiGrid(sFile);
                    oDtm.AddCapa(sName, g.X0, g.Y0, g.Celda, g.Z);
                    oRmt.AddUniverse(sName, g);
                    oTrr.AddUniverse(sName, g.Picture, g.Extent.Left, g.Extent.Top, g.Extent.Right, g.Extent.Bottom, g.zLow, g.zHigh);
                    Console.WriteLine("{0}: height grid {1} x {2}, heights {3} to {4}", sName, g.Z.GetLength(1), g.Z.GetLength(0), g.zLow, g.zHigh);
                }
                else
                {
                    Bitmap oPicture = new Bitmap(sFile);
                    // World file: pixel width, two rotations (not read), pixel height (negative),
                    // and the centre of the upper left pixel.
                    string sExt = Path.GetExtension(sFile);
                    string sWorld = Path.ChangeExtension(sFile, sExt.Substring(0, 2) + sExt.Substring(sExt.Length - 1) + "w");
                    if (!File.Exists(sWorld)) sWorld = sFile + "w";
                    string[] w = File.ReadAllText(sWorld).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    double a = double.Parse(w[0], CultureInfo.InvariantCulture), e = double.Parse(w[3], CultureInfo.InvariantCulture);
                    double xmin = double.Parse(w[4], CultureInfo.InvariantCulture) - a / 2, ymax = double.Parse(w[5], CultureInfo.InvariantCulture) - e / 2;
                    double xmax = xmin + a * oPicture.Width, ymin = ymax + e * oPicture.Height;
                    oWms.AddLayer(sName, sName, xmin, ymin, xmax, ymax);
                    oWms.AddPicture(sName, oPicture, xmin, ymin, xmax, ymax);
                    oRsr.AddUniverse(sName, oPicture, xmin, ymin, xmax, ymax, 0, 0);
                    Console.WriteLine("{0}: picture {1} x {2}, from ({3}, {4}) to ({5}, {6})", sName, oPicture.Width, oPicture.Height, xmin, ymin, xmax, ymax);
                }
            }
            Console.WriteLine("DTM server tcp://127.0.0.1:8086/ServidorDTM, remoting terrain server tcp://127.0.0.1:8085/TerrainRmtReader.soap,");
            Console.WriteLine("WMS " + oWms.Url + ", raster map service " + oRsr.Url + ", terrain service " + oTrr.Url + "; Ctrl+C stops them.");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
