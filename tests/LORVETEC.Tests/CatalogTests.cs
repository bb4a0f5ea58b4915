using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    public class CatalogTests
    {
        [Fact]
        public void ColourRampInterpolation()
        {
            int[] pRamp = cRampColor.CalculateRampColors(ClassHelper.ToRGB(0, 0, 0), ClassHelper.ToRGB(255, 100, 50), 4);
            Assert.Equal(new[] { 0, 85, 170, 255 }, Array.ConvertAll(pRamp, c => (int)ClassHelper.GetRValue(c)));
            Assert.Equal(new[] { 0, 33, 66, 100 }, Array.ConvertAll(pRamp, c => (int)ClassHelper.GetGValue(c)));
            Assert.Equal(new[] { 0 }, cRampColor.CalculateRampColors(1, 2, 0));
            // A user ramp (id -1) is stretched between its end colours; inverted, from the last one.
            cRampColor oUser = new cRampColor(-1, "user", new[] { ClassHelper.ToRGB(0, 0, 0), ClassHelper.ToRGB(0, 0, 255) });
            Assert.Equal(new[] { 255, 127, 0 }, Array.ConvertAll(oUser.GetRampColors(true, 3), c => (int)ClassHelper.GetBValue(c)));
            Assert.Equal(3, new cRampColor(5, "fixed", new[] { 1, 2, 3 }).GetRampColors(false, 7).Length);
        }

        [Fact]
        public void ThematicWorkbookThroughTheExcelStandIn()
        {
            string sTemplate = Path.GetTempFileName(), sBook = Path.GetTempFileName();
            File.Delete(sTemplate);
            Assert.True(ResourceHelper.SaveFile("xlThDocFeatures_EXACT.xlt", sTemplate));

            cXlApplication xlApp = new cXlApplication();
            cXlWorkbook xlBook = xlApp.GetWorkbooks().Add(sTemplate);
            cXlWorksheet xlSheet = xlBook.GetActiveWorksheet();
            xlSheet.SetValue(3, 1, 255);
            xlSheet.SetValue(3, 7, "Rústica");
            xlSheet.SetValue("ThField", "USO");
            xlSheet.SetComment(2, 7, "Nombre de campo clave USO");
            xlBook.SaveAs(sBook);
            xlApp.Quit();

            cXlApplication xlApp2 = new cXlApplication();
            cXlWorksheet xlRead = xlApp2.GetWorkbooks().Open(sBook).GetWorksheet("Datos");
            Assert.Equal(255, xlRead.GetValueINT(3, 1));
            Assert.Equal("Rústica", xlRead.GetValueSTR(3, 7));
            Assert.Equal("USO", xlRead.GetValueSTR("ThField"));
            Assert.Equal("Valor", xlRead.GetValueSTR("G2"));
            Assert.Null(xlRead.GetValue(4, 1));
            xlApp2.Quit();
            File.Delete(sTemplate);
            File.Delete(sBook);
        }

        static string Xml(Action<XmlTextWriter> write)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            write(xw);
            xw.Flush();
            return sw.ToString();
        }

        static XPathNavigator Node(string sXml, string sName)
        {
            return new XPathDocument(new StringReader(sXml)).CreateNavigator().SelectSingleNode(sName);
        }

        // Layers, objects and features of a catalogue as text: ids, descriptions, states, and each
        // feature as its own writer gives it (views and symbols included).
        static string Tree(cMapLayer oLayer)
        {
            string s = "L" + oLayer.Id + ":" + oLayer.Description + ":" + oLayer.GetEnabled() + "(";
            foreach (cMapObject oObject in oLayer.GetObjects())
            {
                s += "O" + oObject.Id + ":" + oObject.Description + ":" + oObject.GetEnabled() + "(";
                foreach (cMapFeature oFeature in oObject.pFeatures)
                    s += oFeature.IgnoreParentInTreeView() + Xml(xw => oFeature.Serialize(xw, false, null));
                s += ")";
            }
            foreach (cMapLayer oChild in oLayer.GetLayers()) s += Tree(oChild);
            return s + ")";
        }

        [Fact]
        public void CatalogueFeatureReadWrittenAndReadAgain()
        {
            string sFile = Path.GetTempFileName();
            File.WriteAllText(sFile, "<Documents><Document Title='GLOBAL'><MapLayer Id='1'><MapLayer Id='2' Description='Hidrografía'>" +
                "<MapObject Id='10' Description='Ríos'><MapFeature Id='100' Type='1' Description='Río' ToolTipAttributes='NOMBRE' TextLabelings='NOMBRE'>" +
                "<MapFeatureViews><MapFeatureView IdFeature='100' Description='Río' MinScale='0' MaxScale='50000'>" +
                "<MapSymbol Type='2' Enabled='True' Color='16711680' Width='2' Style='1' /></MapFeatureView></MapFeatureViews>" +
                "</MapFeature></MapObject><MapObject Id='11' Description='Pozos' Enabled='False'><MapFeature Id='101' Type='0' IgnoreParentInTreeView='True' RelLkDatabase='pozos.dbf' RelTableName='POZOS' RelFieldName='ID'>" +
                "<MapFeatureViews><MapFeatureView IdFeature='101'><MapSymbol Type='1' Color='255' Width='6' Style='2' /></MapFeatureView></MapFeatureViews>" +
                "</MapFeature></MapObject></MapLayer><MapLayer Id='3' Description='Vacía' /></MapLayer></Document></Documents>");
            cMapConfiguration oCfg = new cMapConfiguration();
            Assert.True(oCfg.LoadInfo(sFile, cMapConfiguration.DefaultFactory, null));

            cMapFeature oFeature = oCfg.GetFeatures()[100] as cMapFeature;
            Assert.Equal(10, oFeature.Parent.Id);
            Assert.Equal(16711680, oFeature.Views[0].Symbol.Color);
            Assert.False(oCfg.GetObjects()[11].GetEnabled());
            string sOut = Xml(xw => oFeature.Serialize(xw, false, null));
            cMapFeature oRead = new cMapFeature();
            oRead.Serialize(Node(sOut, "MapFeature"), (cMapAliases)null);
            Assert.Equal(oFeature.Views, oRead.Views);
            Assert.Equal(sOut, Xml(xw => oRead.Serialize(xw, false, null)));

            // The whole catalogue saved (its document has no title) and read again.
            File.WriteAllText(sFile, "<Documents>" + Xml(xw => oCfg.Serialize(xw)) + "</Documents>");
            cMapConfiguration oAgain = new cMapConfiguration();
            Assert.True(oAgain.LoadInfo(sFile, cMapConfiguration.DefaultFactory, string.Empty));
            File.Delete(sFile);
            Assert.Equal(Tree(oCfg.GetRootLayer()), Tree(oAgain.GetRootLayer()));
            Assert.Equal(new[] { 10, 11 }, SortedKeys(oAgain.GetObjects()));
            Assert.Equal(new[] { 100, 101 }, SortedKeys(oAgain.GetFeatures()));
        }

        static int[] SortedKeys(System.Collections.Hashtable oTable)
        {
            int[] p = new int[oTable.Count];
            oTable.Keys.CopyTo(p, 0);
            Array.Sort(p);
            return p;
        }

        static string EcfLine(string sDescription, int id, string sTypeGIS, int IDCR)
        {
            string[] p = new string[145];
            for (int i = 0; i < p.Length; i++) p[i] = "0";
            p[0] = sDescription; p[5] = p[116] = p[118] = p[125] = p[142] = "-";
            p[123] = id.ToString(); p[133] = sTypeGIS; p[134] = IDCR.ToString(); p[136] = string.Empty;
            return string.Join(";", p);
        }

        [Fact]
        public void EcfLookupsByIdcrAndClass()
        {
            cEcfConfiguration oEcf = new cEcfConfiguration();
            Assert.True(oEcf.Open(0, new[] { "// parcelas", EcfLine("Parcela", 11, "R", 7), EcfLine("Linde", 12, "C", 7),
                EcfLine("Catastro/Centroide Rústica", 13, "B", 7), EcfLine("Vía Férrea", 20, "R", 8) }));
            int r, c, b;
            Assert.True(oEcf.GetFeatureByIDCR(7, out r, out c, out b));
            Assert.Equal(new[] { 11, 12, 13 }, new[] { r, c, b });
            Assert.False(oEcf.GetFeatureByIDCR(9, out r, out c, out b));
            Assert.Equal(-9999, r);
            Assert.Equal(new[] { 7, 8 }, SortedIdcrs(oEcf));
            Assert.Equal(20, oEcf.GetFeature("via ferrea").id);
            Assert.Equal(13, oEcf.GetFeature("CENTROIDE_RUSTICA").id);
            Assert.Null(oEcf.GetFeature("Río"));
        }

        static int[] SortedIdcrs(cEcfConfiguration oEcf)
        {
            int[] p = oEcf.AvailableIDCRs();
            Array.Sort(p);
            return p;
        }

        static cMapSymbol[] SampleSymbols()
        {
            int red = ClassHelper.ToRGB(255, 0, 0);
            cMapSymbolPNT pnt = new cMapSymbolPNT { Color = red, Width = 12, Style = (byte)eSymbolPointStyles.SquareMarker };
            cMapSymbolLNS lns = new cMapSymbolLNS { Color = red, Width = 3, Style = (byte)eSymbolLineStyles.SolidLine, ShowInPanning = false };
            cMapSymbolPOL pol = new cMapSymbolPOL { Color = red, Style = (byte)eSymbolPolygonStyles.SolidFill, OutlineColor = 255, ForceSolid = true };
            cMapSymbolTXT txt = new cMapSymbolTXT { Color = red, FontName = "Tahoma", Bold = true, TextFixed = "Hola", HeightFixed = 2.5, Offset = new tPoint3D(1, 2, 0) };
            cMapSymbolZPR zpr = new cMapSymbolZPR { ZprojectField = "COTA", ZoffsetsFixed = 1.5, Texturize = true, PictureFile = "fachada.jpg" };
            cMapSymbolMDT mdt = new cMapSymbolMDT { MdtSourceName = "terreno.mdt" };
            cMapSymbolSYM sym = new cMapSymbolSYM { SymbolField = "FOTO", TransparentColor = 0, Offset = new tPoint3D(0.5, 0, 1), AnimatePicture = true };
            cMapSymbolGRH grh = new cMapSymbolGRH { GraphType = cMapSymbolGRH.eGraphTypes.Pie, GraphField = "TOTAL", ShowLabels = false };
            grh.ThSymbols.Add(new cMapSymbolPOL { Color = 255 }, "AREA", "Área");
            cMapSymbolTHM thm = new cMapSymbolTHM(eSymbolTypes.TextSymbol) { KeyField = "USO", ThSymbols = new cMapSymbolTHM.cThSymbols() };
            thm.ThSymbols.Add(new cMapSymbolTXT { TextFixed = "R" }, "Rústica", "Rus");
            cMapSymbolCPX cpx = new cMapSymbolCPX(new cMapSymbolPNT { Color = red, Width = 12 });
            cpx.ChildSymbols.Add(new cMapSymbolLNS { Width = 4 });
            return new cMapSymbol[] { pnt, lns, pol, txt, zpr, mdt, sym, grh, thm, cpx };
        }

        [Fact]
        public void EachSymbolKindReadsBackEqualAndDraws()
        {
            foreach (cMapSymbol oSymbol in SampleSymbols())
            {
                cMapFeatureView oView = new cMapFeatureView(5, oSymbol), oRead = new cMapFeatureView();
                oRead.Serialize(Node(Xml(xw => oView.Serialize(xw)), "MapFeatureView"));
                Assert.Equal(oSymbol.GetType(), oRead.Symbol.GetType());
                Assert.True(oView.Equals(oRead), oSymbol.GetDescriptionType());

                // Points, lines, polygons, texts and complex symbols draw their legend box in the
                // symbol colour (red); the others only report Ok.
                using (Bitmap bmp = new Bitmap(32, 32))
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    Assert.Equal(eRenderSymbolResults.Ok, oSymbol.RenderSymbol(g, 0, 0, 32, 32));
                    bool bDraws = oSymbol is cMapSymbolPNT || oSymbol is cMapSymbolLNS || oSymbol is cMapSymbolPOL || oSymbol is cMapSymbolTXT || oSymbol is cMapSymbolCPX;
                    Assert.Equal(bDraws ? Color.Red.ToArgb() : Color.White.ToArgb(), bmp.GetPixel(16, 16).ToArgb());
                    oSymbol.SetEnabled(false);
                    Assert.Equal(eRenderSymbolResults.Disabled, oSymbol.RenderSymbol(g, 0, 0, 32, 32));
                }
            }
        }

        [Fact]
        public void SymbolEditorAppliesChanges()
        {
            cMapSymbolPNT oSymbol = new cMapSymbolPNT { Color = 255 };
            using (cMapSymbolUI oUI = new cMapSymbolUI(oSymbol, new cMapFeature(), null, true))
            {
                oUI.Initialize();
                Assert.False(oUI.IsDirty());
                ComboBox lstStyle = (ComboBox)oUI.Controls.Find("lstSymbStyle", true)[0];
                lstStyle.SelectedIndex = 2;     // "Círculo"
                ((CheckBox)oUI.Controls.Find("chkEnabled", true)[0]).Checked = false;
                Assert.True(oUI.IsDirty());
                Assert.Equal((byte)eSymbolPointStyles.SquareMarker, oSymbol.Style);
                oUI.UpdateData();
            }
            Assert.Equal((byte)eSymbolPointStyles.CircleMarker, oSymbol.Style);
            Assert.False(oSymbol.GetEnabled());
            Assert.Equal(255, oSymbol.Color);
        }
    }
}
