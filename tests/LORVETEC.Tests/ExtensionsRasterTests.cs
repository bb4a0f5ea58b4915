/*
 * Tests five extensions through the host, through the Editor and on their own. Most types are
 * loaded by DLL path with TypeOf and used through reflection, while cImageFilter's nested
 * cFilterInfo is reached directly through the Extensions alias. The App stub returns real panel
 * and progress objects, so extensions that write status text have something to write to. The DTM
 * test starts a stub server on a local TCP port and stops it in a finally block, so the port is
 * freed even when an assertion fails.
 */
extern alias Extensions;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    /// <summary>Map extensions 010, 015, 023, 050, 053, loaded as the map host does: by DLL path from bin/Extensions.</summary>
    public class ExtensionsRasterTests
    {
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsRasterTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));
        /// <summary>
        /// Covers both public and private instance members, for fields and methods that are not
        /// part of the public surface.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// A name with no dot is taken to be in the map extensions namespace. A dotted name, such
        /// as the DTM reader's, is used as it is.
        /// </summary>
        static Type TypeOf(string sDll, string sType)
        {
            return Assembly.LoadFile(Path.Combine(Dir, sDll + ".dll")).GetType(sType.Contains(".") ? sType : "LORVETEC.Controls.MapEngine.Extensions." + sType, true);
        }

        class App : IMapApplication
        {
            /// <summary>
            /// One panel serves all three status panels, since nothing here checks which panel an
            /// extension writes to.
            /// </summary>
            StatusBarPanel m_oPanel = new StatusBarPanel();
            ProgressBar m_oProgress = new ProgressBar();
            public override StatusBarPanel StatusMessagePanel { get { return m_oPanel; } }
            public override StatusBarPanel StatusCrPointPanel { get { return m_oPanel; } }
            public override StatusBarPanel StatusCrScalePanel { get { return m_oPanel; } }
            public override ProgressBar ProgressPanel { get { return m_oProgress; } }
            public override c3dWorkspace[] Workspaces { get { return new c3dWorkspace[0]; } }
            public override LORVETEC.Catalog.GeoModel.cMapAliases Aliases { get { return null; } }
        }

        [Fact]
        public void HostCreatesTheExtensionsEachWithItsOwnStrings()
        {
            cMapExtensions oExtensions = new cMapExtensions(new App(), Dir);
            Hashtable mNames = new Hashtable();
            // Enumerating the host yields every extension it created, keyed here by short type
            // name.
            foreach (IMapExtension oExtension in oExtensions)
                mNames[oExtension.GetType().Name] = oExtension.GetExtensionName();
            Assert.Equal("Rejilla CAD", mNames["cCADGrid"]);
            Assert.Equal("Modelo digital del terreno", mNames["cDtmHandler"]);
            Assert.Equal("Localizador en el globo", mNames["cGlobeLocatorForm"]);
            Assert.Equal("Seguimiento GPS", mNames["cGPSTracker"]);
            Assert.Equal("Filtro de imágenes", mNames["cImageFilter"]);
            oExtensions.Dispose();
        }

        [Fact]
        public void EditorAttachesTheGlobeLocatorWithTheMapsAliases()
        {
            ExtensionsSearchTests.TickInEditor("LORVETEC.Controls.MapEngine.Extensions.cGlobeLocatorForm", (oForm, oGlobe, oMapWnd) =>
            {
                // The extension must keep the Editor's own map window, not a copy.
                Assert.Same(oMapWnd, oGlobe.GetType().GetField("m_oMapWND", Any).GetValue(oGlobe));
                // Its own globe window's workspace takes the map's aliases.
                cMapWndCtrl oGlobeWnd = (cMapWndCtrl)oGlobe.GetType().GetField("m_oMainWND", Any).GetValue(oGlobe);
                // The aliases are compared through one key; DATA_PATH must resolve to the same
                // value in both workspaces.
                Assert.Equal(oMapWnd.Workspace.Aliases["DATA_PATH"], oGlobeWnd.Workspace.Aliases["DATA_PATH"]);
            });
        }

        [Fact]
        public void GlobeLocatorLabelsWholeMinutesOnBothHemispheres()
        {
            // Private static method: it takes an angle in radians and the letters for positive and
            // negative values. Worked: 0.5 rad is 28.6479°, and 0.6479 × 60 = 38.87 minutes, which
            // prints as 38, so minutes are cut down, not rounded. −0.5 gives the same text with S.
            // 10°05.5' prints as "05", padded to two digits.
            MethodInfo oDms = TypeOf("TcGlobeLocatorForm", "cGlobeLocatorForm").GetMethod("ToStringDMS", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal("28\u00BA38'N", oDms.Invoke(null, new object[] { 0.5, 'N', 'S' }));    // 28 deg 38.87 min
            Assert.Equal("28\u00BA38'S", oDms.Invoke(null, new object[] { -0.5, 'N', 'S' }));
            Assert.Equal("10\u00BA05'E", oDms.Invoke(null, new object[] { (10 + 5.5 / 60) * Math.PI / 180, 'E', 'W' }));
        }

        [Fact]
        public void CadGridSheetNamesFollowThePattern()
        {
            Type t = TypeOf("TcCADGrid", "cCADGrid");
            object oGrid = Activator.CreateInstance(t);
            object oElement = Activator.CreateInstance(TypeOf("TcCADGrid", "cCADGridElement"));
            // The format has two bracketed fields, NUM with a {04} width and ZONA.
            oElement.GetType().GetProperty("CADFormat").SetValue(oElement, "H[{04}NUM]_[ZONA].dwg");
            Array pElements = Array.CreateInstance(oElement.GetType(), 1);
            pElements.SetValue(oElement, 0);
            t.GetField("m_pCadGridElements", Any).SetValue(oGrid, pElements);
            // Selects the only grid element, so GetFieldList reads its format.
            t.GetField("m_nSelectedGridIndex", Any).SetValue(oGrid, 0);
            IList oFields = (IList)t.GetMethod("GetFieldList", Any).Invoke(oGrid, null);
            Assert.Equal(2, oFields.Count);
            MethodInfo oLeaf = t.GetMethod("GetLeafName", Any);
            // Each call fills in just the field it is given. NUM = 7 padded to four digits gives
            // 0007, and the ZONA brackets are left as they were.
            Assert.Equal("H0007_[ZONA].dwg", oLeaf.Invoke(oGrid, new object[] { new cProperty("NUM", ePropertyTypes.Integer, 7), oFields[0] }));
            // Filling in ZONA leaves the NUM token untouched.
            Assert.Equal("H[{04}NUM]_N12.dwg", oLeaf.Invoke(oGrid, new object[] { new cProperty("ZONA", ePropertyTypes.String, "N12"), oFields[1] }));
        }

        [Fact]
        public unsafe void ShadingLightsSlopesFacingTheLight()
        {
            // An empty c3dImageFile is enough here, since ComputeLight works only on the pixel
            // buffer it is given.
            Extensions::LORVETEC.Controls.MapEngine.Extensions.cImageFilter.cFilterInfo oFilter =
                new Extensions::LORVETEC.Controls.MapEngine.Extensions.cImageFilter.cFilterInfo(new c3dImageFile());
            oFilter.PaletteComp = "R";
            // 2x2 pixels of 32 bpp; the height is the first byte of each pixel.
            byte[] pFlat = new byte[16], pSlope = new byte[16];
            pFlat[0] = pFlat[4] = pFlat[8] = pFlat[12] = 100;
            pSlope[0] = pSlope[8] = 101; pSlope[4] = pSlope[12] = 100;   // east side one lower
            // Pins both arrays so the pointers stay valid while ComputeLight reads them. A stride
            // of 8 is two 4-byte pixels per row.
            fixed (byte* p1 = pFlat) fixed (byte* p2 = pSlope)
            {
                // A flat patch gives 204. A patch whose west column is one unit higher comes out
                // brighter, at 235.
                Assert.Equal(204, oFilter.ComputeLight(p1, 8, 0, 0));
                Assert.Equal(235, oFilter.ComputeLight(p2, 8, 0, 0));
            }
        }

        [Fact]
        public void DtmReaderGetsHeightsAndProfilesFromTheServer()
        {
            // The stub server listens on local port 18087, which the reader's URL below must
            // match.
            Stubs.DtmServer.ServidorDTM oServer = new Stubs.DtmServer.ServidorDTM(18087);
            try
            {
                double[,] z = new double[4, 4];   // z = x + 2y on a 10 m grid
                // Row j and column i lie at y = 10j and x = 10i, so z = x + 2y. For example, at
                // (30, 30) the height is 90.
                for (int j = 0; j < 4; j++) for (int i = 0; i < 4; i++) z[j, i] = 10 * i + 20 * j;
                oServer.AddCapa("MDT", 0, 0, 10, z);
                Type t = TypeOf("TcDtmHandler", "LORVETEC.Services.DtmServer.cDtmRmtReader");
                object oReader = Activator.CreateInstance(t, new object[] { "tcp", "tcp://127.0.0.1:18087/ServidorDTM" });
                // At (15, 5) the height is 15 + 2·5 = 25. That point lies between grid nodes, so
                // the reader has to interpolate.
                Assert.Equal(25.0, t.GetMethod("GetImageValue").Invoke(oReader, new object[] { "MDT", 15.0, 5.0 }));
                General.Perfil oPerfil = (General.Perfil)t.GetMethod("GetProfileDlg").Invoke(oReader, new object[] {
                    "MDT", new tPoint3D[] { new tPoint3D(0, 0, 0), new tPoint3D(30, 0, 0) }, 10.0 });
                // Along y = 0 from x = 0 to 30 in 10 m steps, the heights are x itself: 0, 10, 20,
                // 30.
                Assert.Equal(new double[] { 0, 10, 20, 30 }, oPerfil.Alturas);
                cExtent oExtent = (cExtent)t.GetMethod("GetUniverseExtent").Invoke(oReader, new object[] { "MDT" });
                // Four columns 10 m apart put the last node at x = 30.
                Assert.Equal(30.0, oExtent.xHigh);
            }
            finally
            {
                oServer.Stop();
            }
        }
    }
}
