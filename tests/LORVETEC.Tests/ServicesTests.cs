/*
 * Tests the terrain and raster provider factory against local stub servers, along with the colour
 * palette and the remote DTM service. Each test uses its own port numbers.
 * cRasterServerFactory.CreateObject reads a semicolon-separated connection string, returns the
 * matching ITerrainServer, and reports the SRS code from SystemReference through an out parameter.
 * The catalogue bytes that providers return are UTF-8 XML. Some tests stop their stub servers in a
 * finally block; others dispose them in a using block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting;
using General;
using LORVETEC.Services.RasterServer;
using LORVETEC.Services.TerrainServer;
using Xunit;

namespace LORVETEC.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// The layer covers 0..10 on both axes, and the red feature fills x 0..5, leaving the right
        /// half as background.
        /// </summary>
        static Stubs.Wms.WmsServer StartWms(int port)
        {
            Stubs.Wms.WmsServer oWms = new Stubs.Wms.WmsServer(port);
            oWms.AddLayer("streets", "Streets", 0, 0, 10, 10);
            oWms.AddFeature("streets", 0, 0, 5, 10, Color.Red);   // left half red, right half background
            return oWms;
        }

        [Fact]
        public void ConnectionStringPicksEachProvider()
        {
            using (StartWms(18181))
            using (Stubs.WebServices.WebMapServiceServer oRsr = new Stubs.WebServices.WebMapServiceServer(18183))
            {
                oRsr.AddUniverse("Orto", 0, 0, 100, 50, Color.Blue, 0, 0);
                int iSRS;
                ITerrainServer oWms = cRasterServerFactory.CreateObject("TerrainServerType=WmsService;RmtHost=http://127.0.0.1:18181/wms;SystemReference=EPSG:4326", out iSRS);
                Assert.IsType<cWmsTerrainProvider>(oWms);
                Assert.Equal(4326, iSRS);
                Assert.IsType<cWebTerrainProvider>(cRasterServerFactory.CreateObject("terrainservertype=WEBSERVICE;Username=u;Password=p", out iSRS));
                Assert.Equal(0, iSRS);
                ITerrainServer oWeb = cRasterServerFactory.CreateObject("RasterServerType=WebRsrService;RmtHost=" + oRsr.Url, out iSRS);
                Assert.IsType<cRsrTerrainProvider>(oWeb);
                using (Bitmap oBmp = new Bitmap(new MemoryStream(oWeb.GetImage("orto", 0, 0, 200, 50, 40, 10))))
                    Assert.Equal(new[] { Color.Blue.ToArgb(), Color.White.ToArgb() }, new[] { oBmp.GetPixel(5, 5).ToArgb(), oBmp.GetPixel(35, 5).ToArgb() });
                // Nothing is started on port 18199. Only the proxy's type is checked, and no call
                // is made through it.
                Assert.True(RemotingServices.IsTransparentProxy(cRasterServerFactory.CreateObject("RasterServerType=Remoting;RmtChannel=tcp;RmtHost=127.0.0.1;RmtPort=18199", out iSRS)));
            }
        }

        [Fact]
        public void WmsGetMapReturnsTheAskedSize()
        {
            using (StartWms(18182))
            {
                int iSRS;
                ITerrainServer oWms = cRasterServerFactory.CreateObject("TerrainServerType=WmsService;RmtHost=http://127.0.0.1:18182/wms", out iSRS);
                Assert.Contains("Streets", System.Text.Encoding.UTF8.GetString(oWms.AvailableUniverses()));
                using (Bitmap oBmp = new Bitmap(new MemoryStream(oWms.GetImage("root/streets", 0, 0, 10, 10, 40, 20))))
                {
                    Assert.Equal(new Size(40, 20), oBmp.Size);
                    // Over the 10-unit extent, pixel 5 of 40 maps to x 1.25, inside the red half,
                    // and pixel 35 maps to x 8.75, in the background.
                    Assert.Equal(Color.Red.ToArgb(), oBmp.GetPixel(5, 10).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), oBmp.GetPixel(35, 10).ToArgb());
                }
                // An unknown layer path gives null rather than an image.
                Assert.Null(oWms.GetImage("root/none", 0, 0, 1, 1, 4, 4));
            }
        }

        [Fact]
        public void WmsCatalogueEndsWithItsXmlAndLayersAreFoundInTheDocumentSrs()
        {
            using (Stubs.Wms.WmsServer oWms = new Stubs.Wms.WmsServer(18184))
            {
                oWms.AddLayer("streets", "Streets", -4, 40, -3, 41);
                int iSRS;
                ITerrainServer oSrv = cRasterServerFactory.CreateObject("TerrainServerType=WmsService;RmtHost=http://127.0.0.1:18184/wms;SystemReference=EPSG:23030", out iSRS);
                // Ordinal EndsWith requires the closing tag to be the very last text of the
                // catalogue.
                Assert.EndsWith("</Configuración>", System.Text.Encoding.UTF8.GetString(oSrv.AvailableUniverses()), StringComparison.Ordinal);
                // UTM 30N (ED50) of 3.5 W, 40.5 N: inside the layer, whose own SRS is EPSG:4326.
                Assert.Equal(new[] { "streets" }, oSrv.AvailableUniversesAt(457600, 4483400));
            }
        }

        [Fact]
        public void LibraryCatalogueEndsWithItsXmlAndRequestsMillionsBelowAreMovedOntoTheUniverse()
        {
            // A unique directory keeps the library and its configuration apart from other runs; it
            // is deleted recursively in the finally block.
            string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            try
            {
                // A new-format binary library over x 400000..500000, y 4400000..4500000.
                using (BinaryWriter oBw = new BinaryWriter(File.Create(Path.Combine(sDir, "lib.lib"))))
                {
                    oBw.Write((short)5); oBw.Write(new byte[6]); oBw.Write(1.0); oBw.Write((short)1); oBw.Write(new byte[2]);
                    oBw.Write(1024); oBw.Write(1024); oBw.Write((short)1); oBw.Write(new byte[2]);
                    oBw.Write(400000.0); oBw.Write(4400000.0); oBw.Write(500000.0); oBw.Write(4500000.0);
                    oBw.Write(new byte[1000000 + 12500 - 1]); oBw.Write((byte)2);
                }
                string sXml = Path.Combine(sDir, "config.xml");
                // The library is referenced by a relative name, resolved next to the configuration
                // file.
                File.WriteAllText(sXml, "<Configuración><Capas><Capa nombre=\"c\"><Universo nombre=\"u\"><librería>lib.lib</librería></Universo></Capa></Capas></Configuración>");
                int iSRS;
                ITerrainServer oSrv = cRasterServerFactory.CreateObject("XmlConfigFile=" + sXml, out iSRS);
                Assert.EndsWith("</Universos>", System.Text.Encoding.UTF8.GetString(oSrv.AvailableUniverses()), StringComparison.Ordinal);
                Assert.Equal(new[] { "c/u" }, oSrv.AvailableUniversesAt(450000, 4450000));
                // 2450000 lies exactly 2,000,000 below the library's y range of 4400000..4500000,
                // yet it is still reported in c/u.
                Assert.Equal(new[] { "c/u" }, oSrv.AvailableUniversesAt(450000, 2450000));
            }
            finally
            {
                Directory.Delete(sDir, true);
            }
        }

        [Fact]
        public void PaletteSavedAndLoadedBack()
        {
            PaletaColor oPal = new PaletaColor(1000, 0, 0, Color.White, Color.Black, Color.Black);
            // Both additions return 1, even though the second one becomes the first interval.
            Assert.Equal(1, oPal.NuevoIntervalo(100, 200, Color.FromArgb(0, 0, 0), Color.FromArgb(200, 100, 0)));
            Assert.Equal(1, oPal.NuevoIntervalo(0, 100, Color.Blue, Color.Green));   // kept in order of heights
            Assert.Throws<PaletaColorDTMException>(() => oPal.NuevoIntervalo(150, 300, Color.Red, Color.Red));
            Assert.Throws<PaletaColorDTMException>(() => oPal.NuevoIntervalo(300, 300, Color.Red, Color.Red));
            oPal.CustomColors = new[] { 1, 2 };
            string sFile = Path.GetTempFileName();
            oPal.SalvarEnDisco(sFile);
            PaletaColor oBack = PaletaColor.CrearDesdeFichero(sFile);
            File.Delete(sFile);
            Assert.Equal(oPal.NIntervalos, oBack.NIntervalos);
            Assert.Equal(new[] { 0.0, 100.0 }, new[] { oBack.SelectMin(0), oBack.SelectMin(1) });
            Assert.Equal(oPal.SelectColorMax(1), oBack.SelectColorMax(1));
            Assert.Equal(new[] { 1, 2 }, oBack.CustomColors);
            Assert.Equal(1000.0, oBack.Max);
            // Half way up the second interval, past the maximum, and in the gap in between.
            Assert.Equal(Color.FromArgb(100, 50, 0).ToArgb(), oBack.ColorDeValor(150).ToArgb());
            Assert.Equal(Color.White.ToArgb(), oBack.ColorDeValor(1500).ToArgb());
            Assert.Equal(Color.White.ToArgb(), oBack.ColorDeValor(500).ToArgb());
            Assert.Throws<PaletaColorDTMException>(() => PaletaColor.CrearDesdeFichero(sFile));
        }

        [Fact]
        public void ProfileFromTheDtmServer()
        {
            Stubs.DtmServer.ServidorDTM oServer = new Stubs.DtmServer.ServidorDTM(18086);
            try
            {
                double[,] z = new double[4, 4];   // z = x + 2y on a 10 m grid
                // Node (i, j) sits at x = 10i, y = 10j, so z = x + 2y; for example, node (3,1)
                // holds 30 + 20 = 50.
                for (int j = 0; j < 4; j++) for (int i = 0; i < 4; i++) z[j, i] = 10 * i + 20 * j;
                oServer.AddCapa("MDT", 0, 0, 10, z);
                IServidorDTM oDtm = (IServidorDTM)Activator.GetObject(typeof(IServidorDTM), "tcp://127.0.0.1:18086/ServidorDTM");
                Punto[] pts = new Punto[3];
                // The points are (0,0), (30,0) and (30,20). Unset fields keep their zero defaults,
                // which the assignments here show are value-type elements.
                pts[1].X = 30; pts[2].X = 30; pts[2].Y = 20;
                Perfil oPerfil = oDtm.GenerarPerfil(pts, 10, "MDT");
                // Sampled every 10 units along a path of 30 + 20 = 50: heights 0, 10, 20, 30 along
                // y = 0, then 30 + 20 = 50 at (30,10) and 30 + 40 = 70 at (30,20).
                Assert.Equal(new double[] { 0, 10, 20, 30, 50, 70 }, oPerfil.Alturas);
                Assert.Equal(new double[] { 0, 10, 20, 30, 40, 50 }, oPerfil.Distancias);
                // On the plane z = x + 2y, the point (15,5) gives 15 + 10 = 25.
                Assert.Equal(25.0, oDtm.ValorPuntual(15, 5, (short)TipoMetodoInterpolacion.Planar3P, "MDT", 1.0));
                double xl, yl, xh, yh;
                oDtm.GetLayerRange(out xl, out yl, out xh, out yh, "MDT");
                // Four nodes at 10-unit spacing from the origin span 0..30 on each axis.
                Assert.Equal(new[] { 0.0, 0.0, 30.0, 30.0 }, new[] { xl, yl, xh, yh });
                Assert.Throws<ArgumentException>(() => oDtm.GenerarPerfil(pts, 10, "none"));
            }
            finally
            {
                oServer.Stop();
            }
        }
    }
}
