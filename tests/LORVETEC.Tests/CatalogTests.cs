using System;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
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
            // Black to (255,100,50) in four steps: red climbs by 255/3 = 85 to 0, 85, 170, 255.
            // Green climbs by 100/3, so the middle values are truncated to 33 and 66 while the
            // last one lands exactly on 100.
            int[] pRamp = cRampColor.CalculateRampColors(ClassHelper.ToRGB(0, 0, 0), ClassHelper.ToRGB(255, 100, 50), 4);
            Assert.Equal(new[] { 0, 85, 170, 255 }, Array.ConvertAll(pRamp, c => (int)ClassHelper.GetRValue(c)));
            Assert.Equal(new[] { 0, 33, 66, 100 }, Array.ConvertAll(pRamp, c => (int)ClassHelper.GetGValue(c)));
            // Asking for zero colours is expected to give a one-element array holding 0, not an
            // empty one.
            Assert.Equal(new[] { 0 }, cRampColor.CalculateRampColors(1, 2, 0));
            // A user ramp (id -1) is stretched between its end colours; inverted, from the last one.
            cRampColor oUser = new cRampColor(-1, "user", new[] { ClassHelper.ToRGB(0, 0, 0), ClassHelper.ToRGB(0, 0, 255) });
            // Inverted, the three blues run from the last end colour down: 255, then 255/2
            // truncated to 127, then 0.
            Assert.Equal(new[] { 255, 127, 0 }, Array.ConvertAll(oUser.GetRampColors(true, 3), c => (int)ClassHelper.GetBValue(c)));
            // A ramp with a real id keeps its own three colours, whatever count is asked for.
            Assert.Equal(3, new cRampColor(5, "fixed", new[] { 1, 2, 3 }).GetRampColors(false, 7).Length);
        }

        [Fact]
        public void ThematicWorkbookThroughTheExcelStandIn()
        {
            // GetTempFileName creates both files. The template path is deleted first so SaveFile
            // writes the resource to a path that does not exist yet.
            string sTemplate = Path.GetTempFileName(), sBook = Path.GetTempFileName();
            File.Delete(sTemplate);
            Assert.True(ResourceHelper.SaveFile("xlThDocFeatures_EXACT.xlt", sTemplate));

            cXlApplication xlApp = new cXlApplication();
            cXlWorkbook xlBook = xlApp.GetWorkbooks().Add(sTemplate);
            cXlWorksheet xlSheet = xlBook.GetActiveWorksheet();
            // Cells are set by row and column, and also by a defined name ("ThField"). This checks
            // that both addressing forms reach the saved file.
            xlSheet.SetValue(3, 1, 255);
            xlSheet.SetValue(3, 7, "Rústica");
            xlSheet.SetValue("ThField", "USO");
            xlSheet.SetComment(2, 7, "Nombre de campo clave USO");
            xlBook.SaveAs(sBook);
            xlApp.Quit();

            // A second application reopens the saved book, so every value read below comes from
            // the file and not from the first workbook in memory.
            cXlApplication xlApp2 = new cXlApplication();
            cXlWorksheet xlRead = xlApp2.GetWorkbooks().Open(sBook).GetWorksheet("Datos");
            Assert.Equal(255, xlRead.GetValueINT(3, 1));
            Assert.Equal("Rústica", xlRead.GetValueSTR(3, 7));
            Assert.Equal("USO", xlRead.GetValueSTR("ThField"));
            // G2 was never written by the test; its "Valor" must come from the template through
            // SaveAs.
            Assert.Equal("Valor", xlRead.GetValueSTR("G2"));
            // A cell that was never set reads back as null, not as an empty string or zero.
            Assert.Null(xlRead.GetValue(4, 1));
            xlApp2.Quit();
            File.Delete(sTemplate);
            File.Delete(sBook);
        }

        /// <summary>
        /// Runs a writer callback against an XmlTextWriter over a StringWriter and returns the
        /// text. The Flush is needed because the XML writer buffers, and without it the
        /// StringWriter could hold only part of the output.
        /// </summary>
        static string Xml(Action<XmlTextWriter> write)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            write(xw);
            xw.Flush();
            return sw.ToString();
        }

        /// <summary>
        /// The XPath name is taken relative to the document root, so it matches only the top-level
        /// element. It gives null when that element is not named sName.
        /// </summary>
        static XPathNavigator Node(string sXml, string sName)
        {
            return new XPathDocument(new StringReader(sXml)).CreateNavigator().SelectSingleNode(sName);
        }

        // Layers, objects and features of a catalogue as text: ids, descriptions, states, and each
        // feature as its own writer gives it (views and symbols included).
        static string Tree(cMapLayer oLayer)
        {
            // Enabled states are part of the string, so a round trip that loses Enabled='False'
            // shows up as a difference.
            string s = "L" + oLayer.Id + ":" + oLayer.Description + ":" + oLayer.GetEnabled() + "(";
            foreach (cMapObject oObject in oLayer.GetObjects())
            {
                s += "O" + oObject.Id + ":" + oObject.Description + ":" + oObject.GetEnabled() + "(";
                // Each feature contributes its IgnoreParentInTreeView flag plus its full
                // serialized text, views and symbols included.
                foreach (cMapFeature oFeature in oObject.pFeatures)
                    s += oFeature.IgnoreParentInTreeView() + Xml(xw => oFeature.Serialize(xw, false, null));
                s += ")";
            }
            // Child layers come after the objects, recursively, so nesting is part of the
            // comparison.
            foreach (cMapLayer oChild in oLayer.GetLayers()) s += Tree(oChild);
            return s + ")";
        }

        [Fact]
        public void CatalogueFeatureReadWrittenAndReadAgain()
        {
            string sFile = Path.GetTempFileName();
            // Layer 1 holds layers 2 and 3; 3 is empty, object 11 is disabled, and feature 101
            // carries a relation and the IgnoreParentInTreeView flag. These give the round trip
            // something beyond default values to carry.
            File.WriteAllText(sFile, "<Documents><Document Title='GLOBAL'><MapLayer Id='1'><MapLayer Id='2' Description='Hidrografía'>" +
                "<MapObject Id='10' Description='Ríos'><MapFeature Id='100' Type='1' Description='Río' ToolTipAttributes='NOMBRE' TextLabelings='NOMBRE'>" +
                "<MapFeatureViews><MapFeatureView IdFeature='100' Description='Río' MinScale='0' MaxScale='50000'>" +
                "<MapSymbol Type='2' Enabled='True' Color='16711680' Width='2' Style='1' /></MapFeatureView></MapFeatureViews>" +
                "</MapFeature></MapObject><MapObject Id='11' Description='Pozos' Enabled='False'><MapFeature Id='101' Type='0' IgnoreParentInTreeView='True' RelLkDatabase='pozos.dbf' RelTableName='POZOS' RelFieldName='ID'>" +
                "<MapFeatureViews><MapFeatureView IdFeature='101'><MapSymbol Type='1' Color='255' Width='6' Style='2' /></MapFeatureView></MapFeatureViews>" +
                "</MapFeature></MapObject></MapLayer><MapLayer Id='3' Description='Vacía' /></MapLayer></Document></Documents>");
            cMapConfiguration oCfg = new cMapConfiguration();
            Assert.True(oCfg.LoadInfo(sFile, cMapConfiguration.DefaultFactory, null));

            // Feature 100 sits under object 10, and its view's line symbol keeps the colour
            // 16711680 from the XML.
            cMapFeature oFeature = oCfg.GetFeatures()[100] as cMapFeature;
            Assert.Equal(10, oFeature.Parent.Id);
            Assert.Equal(16711680, oFeature.Views[0].Symbol.Color);
            Assert.False(oCfg.GetObjects()[11].GetEnabled());
            // Feature written, read into a fresh instance, and written again. Equal views and
            // identical text prove that reading and writing are inverse for a feature.
            string sOut = Xml(xw => oFeature.Serialize(xw, false, null));
            cMapFeature oRead = new cMapFeature();
            oRead.Serialize(Node(sOut, "MapFeature"), (cMapAliases)null);
            Assert.Equal(oFeature.Views, oRead.Views);
            Assert.Equal(sOut, Xml(xw => oRead.Serialize(xw, false, null)));

            // The whole catalogue saved (its document has no title) and read again.
            File.WriteAllText(sFile, "<Documents>" + Xml(xw => oCfg.Serialize(xw)) + "</Documents>");
            cMapConfiguration oAgain = new cMapConfiguration();
            // The document is wrapped in <Documents> because that is the root the original file
            // used. An empty title is passed because the saved document has none.
            Assert.True(oAgain.LoadInfo(sFile, cMapConfiguration.DefaultFactory, string.Empty));
            File.Delete(sFile);
            // The tree strings compare ids, descriptions, states and serialized features at every
            // level of both loads.
            Assert.Equal(Tree(oCfg.GetRootLayer()), Tree(oAgain.GetRootLayer()));
            Assert.Equal(new[] { 10, 11 }, SortedKeys(oAgain.GetObjects()));
            Assert.Equal(new[] { 100, 101 }, SortedKeys(oAgain.GetFeatures()));
        }

        /// <summary>017 save and reload: a map object keeps its name, a feature its class, and a
        /// theme with no classes yet (so no key type is written) reads back.</summary>
        [Fact]
        public void NameClassAndEmptyThemeSurviveSaveAndReload()
        {
            // The object is written, parsed back through its XML constructor and compared by Name
            // alone.
            cMapObject oObject = new cMapObject { Id = 7, Name = "Ríos", Description = "Cauces" };
            Assert.Equal("Ríos", new cMapObject(Node(Xml(xw => oObject.Serialize(xw)), "MapObject"), null).Name);

            cMapFeature oFeature = new cMapFeature { FeatureClass = "hidrografia.rios" }, oRead = new cMapFeature();
            oRead.Serialize(Node(Xml(xw => oFeature.Serialize(xw, false, null)), "MapFeature"), (cMapAliases)null);
            Assert.Equal("hidrografia.rios", oRead.FeatureClass);

            // The theme has a KeyField but no classes, the case where no key type is written.
            cMapFeatureView oView = new cMapFeatureView(5, new cMapSymbolTHM(eSymbolTypes.PolygonSymbol) { KeyField = "USO" }), oBack = new cMapFeatureView();
            oBack.Serialize(Node(Xml(xw => oView.Serialize(xw)), "MapFeatureView"));
            Assert.Equal("USO", ((cMapSymbolTHM)oBack.Symbol).KeyField);
        }

        /// <summary>
        /// Hashtable key order is unspecified, so keys are copied out and sorted before comparing.
        /// Every key must be a boxed int, or the copy into int[] throws.
        /// </summary>
        static int[] SortedKeys(System.Collections.Hashtable oTable)
        {
            int[] p = new int[oTable.Count];
            oTable.Keys.CopyTo(p, 0);
            Array.Sort(p);
            return p;
        }

        static void Insert(OdbcConnection c, string sTable, params object[] pValues)
        {
            // One positional "?" per value, bound in the same order, so values must follow the
            // table's column order exactly. The table name is concatenated into the SQL.
            using (var cmd = new OdbcCommand("INSERT INTO " + sTable + " VALUES (" + string.Join(",", Array.ConvertAll(pValues, v => "?")) + ")", c))
            {
                // ODBC binds by position, so the parameter names stay empty. A null is sent as
                // DBNull.Value so the column gets SQL NULL.
                foreach (object v in pValues) cmd.Parameters.AddWithValue("", v ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns an open connection on the test DSN with every table from MapConfiguration.sql
        /// dropped and recreated empty. The caller owns and disposes the connection.
        /// </summary>
        static OdbcConnection OpenEmptyCatalogue()
        {
            var c = new OdbcConnection("DSN=lorvetec_test;");
            c.Open();
            string sSchema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MapConfiguration.sql"));
            // The script is split on ';'. Chunks without "CREATE TABLE " (blank tails, other
            // statements) are skipped, and any text before the keyword is cut off.
            foreach (string sCreate in sSchema.Split(';'))
            {
                int i = sCreate.IndexOf("CREATE TABLE ");
                if (i < 0) continue;
                // 13 is the length of "CREATE TABLE ", so the table name is the word after it up
                // to the first space. For "CREATE TABLE tblLayers (..." that gives "tblLayers", so
                // the name must be followed by a space.
                new OdbcCommand("DROP TABLE IF EXISTS " + sCreate.Substring(i + 13).Split(' ')[0], c).ExecuteNonQuery();
                new OdbcCommand(sCreate.Substring(i), c).ExecuteNonQuery();
            }
            return c;
        }

        [Fact]
        public void CatalogueKeepsLoadingPastAnObjectInTwoLayers()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "lorvetec-cat3");
            Directory.CreateDirectory(sDir);
            // Empty .shp files are enough: the other database test shows a feature without its
            // file being left out, so these files must exist.
            File.WriteAllText(Path.Combine(sDir, "rios.shp"), "");
            File.WriteAllText(Path.Combine(sDir, "lagos.shp"), "");
            using (var c = OpenEmptyCatalogue())
            {
                Insert(c, "tblGralAlias", 1, "datos", sDir);
                Insert(c, "tblLayers", 0, 0, 0, "", null, "Raíz", null, 0, -1, -1, -1, -1, 0, 1);
                Insert(c, "tblLayers", 2, 2, 0, "Hidrografia", null, "Hidrografía", "$DATOS$", 3, -1, -1, -1, -1, 0, 1);
                Insert(c, "tblLayers", 3, 3, 0, "Cauces", null, "Cauces", "$DATOS$", 4, -1, -1, -1, -1, 0, 1);
                Insert(c, "tblObjects", 10, "Rios", "Ríos", 1);
                Insert(c, "tblObjects", 12, "Lagos", "Lagos", 1);
                // Object 10 hangs under both layer 2 and layer 3, so its feature 100 comes up
                // twice while loading.
                Insert(c, "tblLayersToObjects", 2, 10);
                Insert(c, "tblLayersToObjects", 3, 10);
                Insert(c, "tblLayersToObjects", 2, 12);
                Insert(c, "tblFeatures", 100, 10, 1, "rios.shp", null, "Río", 12, 1, null, null, null, null);
                Insert(c, "tblFeatures", 102, 12, 2, "lagos.shp", null, "Lago", 1, 1, null, null, null, null);
            }
            cMapConfiguration oCfg = new cMapConfiguration();
            Assert.True(oCfg.LoadInfo("DSN=lorvetec_test;"));
            // Rows come by GbZOrder: 100 through layer 3 (4012), 100 again through layer 2, then 102.
            Assert.Equal(new[] { 100, 102 }, SortedKeys(oCfg.GetFeatures()));
            // The expected 4012 pairs layer 3's order value 4 with the feature's 12, just as 3012
            // in the next test pairs layer 2's 3 with 12. The first row seen is the one that keeps
            // the feature.
            Assert.Equal(4012, oCfg.GetFeatures()[100].ZOrder);
        }

        [Fact]
        public void CatalogueLoadsFromTheDatabase()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "lorvetec-cat2");
            Directory.CreateDirectory(sDir);
            File.WriteAllText(Path.Combine(sDir, "rios.shp"), "");
            using (var c = OpenEmptyCatalogue())
            {
                // Alias 1 maps "datos" to the temporary folder. Layers whose source is "$DATOS$"
                // resolve feature files there, as the SourceName check below expects.
                Insert(c, "tblGralAlias", 1, "datos", sDir);
                Insert(c, "tblGralStyles", 1, 3);
                Insert(c, "tblGralLabels", 5, "Nombres", "Arial", "NOMBRE", null, null, null);
                Insert(c, "tblLayers", 0, 0, 0, "", null, "Raíz", null, 0, -1, -1, -1, -1, 0, 1);
                Insert(c, "tblLayers", 1, 1, 0, "Base", null, "Base", null, 1, -1, -1, -1, -1, 0, 1);
                // This is the only layer with a real extent (0, 0, 100, 50); the other layers use
                // -1 in those four columns.
                Insert(c, "tblLayers", 2, 2, 0, "Base\\Hidro_Grafia", null, "Hidrografía", "$DATOS$", 3, 0, 0, 100, 50, 0, 1);
                Insert(c, "tblLayers", 3, 3, 0, "Base\\Pozos", null, "Pozos", "$DATOS$", 4, -1, -1, -1, -1, 0, 1);
                Insert(c, "tblObjects", 10, "Rios", "Ríos", 1);
                Insert(c, "tblObjects", 11, "Pozos", "Pozos", 1);
                Insert(c, "tblLayersToObjects", 2, 10);
                Insert(c, "tblLayersToObjects", 3, 11);
                // The description starts with "--". It is expected back as "Río", with
                // IgnoreParentInTreeView true.
                Insert(c, "tblFeatures", 100, 10, 1, "rios.shp", null, "--Río", 12, 1, null, null, null, null);
                // pozos.shp is never created, which is what drops layer 3, object 11 and feature
                // 101.
                Insert(c, "tblFeatures", 101, 11, 0, "pozos.shp", null, "Pozo", 1, 1, null, null, null, null);
                Insert(c, "tblGralThematicZDepths", 7, "Cota", "NULL", 3.5, 1.25);
                Insert(c, "tblGralThematicValues", 9, 1, 0, "Usos", "USO", "R", "Rústica", 1, 111, 4, 0, 0, null, null, null);
                // The view row ties feature 100 to scales 0 to 50000, colour 255, width 2, style
                // 1, label 5 at height 2.5, depth theme 7 and value theme 9. Style 1 is expected
                // to read back as 3, the value tblGralStyles pairs with 1.
                Insert(c, "tblFeaturesToViews", 100, 0, 50000, 1, 255, 2, 1, null, null, null, null, null, 5, 2.5, null, null, 7, 9);
            }
            cMapConfiguration oCfg = new cMapConfiguration();
            Assert.True(oCfg.LoadInfo("DSN=lorvetec_test;"));

            // The layer path "Base\Hidro_Grafia" hangs it under "Base"; a layer whose one feature
            // has no file (pozos.shp) is left out with its object and feature.
            cMapLayer oLayer = oCfg.GetRootLayer().GetLayer(2);
            Assert.Equal("Raíz", oCfg.GetRootLayer().Description);
            Assert.Same(oCfg.GetRootLayer().GetLayer(1), oLayer.Parent);
            Assert.Equal("Hidro_Grafia", oLayer.Name);
            Assert.Equal("base.hidrografia", oLayer.LayerClass);
            Assert.Null(oCfg.GetRootLayer().GetLayer(3));
            Assert.Equal(new[] { 10 }, SortedKeys(oCfg.GetObjects()));
            Assert.Equal(new[] { 100 }, SortedKeys(oCfg.GetFeatures()));

            cMapFeature oFeature = Assert.Single(oLayer.GetObjects()).pFeatures[0];
            // Backslashes are turned into slashes so the path compares equal to Path.Combine on a
            // Unix file system.
            Assert.Equal(Path.Combine(sDir, "rios.shp"), oFeature.SourceName.Replace('\\', '/'));
            Assert.Equal(new object[] { "rios", 3012, "Río", true }, new object[] { oFeature.FeatureClass, oFeature.ZOrder, oFeature.Description, oFeature.IgnoreParentInTreeView() });
            // The view's line symbol, wrapped with the label theme's text in the line colour, the
            // depth theme's heights and the value theme's classes.
            Assert.Equal(1, oFeature.Views.Count);
            cMapSymbolCPX oSymbol = (cMapSymbolCPX)oFeature.Views[0].Symbol;
            // Width and Style are compared as bytes because the object arrays are checked element
            // by element with their types.
            Assert.Equal(new object[] { 255, (byte)2, (byte)3 }, new object[] { oSymbol[0].Color, oSymbol[0].Width, oSymbol[0].Style });
            cMapSymbolTXT oLabel = (cMapSymbolTXT)oSymbol[1];
            Assert.Equal(new object[] { "NOMBRE", "Arial", 2.5, 255 }, new object[] { oLabel.TextField, oLabel.FontName, oLabel.HeightFixed, oLabel.Color });
            Assert.Equal(50000, oFeature.Views[0].MaxScale);
            Assert.Equal(new[] { 3.5, 1.25 }, new[] { ((cMapSymbolZPR)oSymbol[2]).ZprojectFixed, ((cMapSymbolZPR)oSymbol[2]).ZoffsetsFixed });
            cMapSymbolTHM oTheme = (cMapSymbolTHM)oSymbol[3];
            Assert.Equal("USO", oTheme.KeyField);
            Assert.Equal(111, oTheme.GetSymbol("R").Color);

            // The Editor reaches it through a workspace holding a GIS document on that connection:
            // the document opens the catalogue and makes an object for each enabled feature.
            string sWld = Path.Combine(sDir, "catalogo.wld");
            // The workspace file holds one read-only GIS document whose SourceName is the DSN
            // itself.
            File.WriteAllText(sWld, "<Workspace Name='w'><Objects><c3dGisDocument SourceName='DSN=lorvetec_test;' ReadOnly='True' IdRtLayer='1' /></Objects></Workspace>");
            c3dWorkspace oWorkspace = c3dWorkspace.CreateWorkspace(sWld, new cMapAliases());
            c3dGisDocument oDocument = (c3dGisDocument)oWorkspace.Objects[0];
            Assert.True(oDocument.IsOpen());
            Assert.Equal(oFeature.SourceName, oDocument.Objects[0].SourceName);
            // Closing the workspace releases the document and its catalogue before the next test
            // recreates the tables.
            oWorkspace.Close();
        }

        /// <summary>
        /// Builds an ECF line of 145 semicolon-separated fields. All fields default to "0", except
        /// the description in field 0, "-" in fields 5, 116, 118, 125 and 142, the id in 123, the
        /// GIS type letter in 133, the IDCR in 134 and an empty 136.
        /// </summary>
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
            // A line starting with "//" sits among the data lines, and Open must still succeed.
            Assert.True(oEcf.Open(0, new[] { "// parcelas", EcfLine("Parcela", 11, "R", 7), EcfLine("Linde", 12, "C", 7),
                EcfLine("Catastro/Centroide Rústica", 13, "B", 7), EcfLine("Vía Férrea", 20, "R", 8) }));
            int r, c, b;
            // IDCR 7 has one feature of each letter, so R, C and B come back as 11, 12 and 13.
            Assert.True(oEcf.GetFeatureByIDCR(7, out r, out c, out b));
            Assert.Equal(new[] { 11, 12, 13 }, new[] { r, c, b });
            // An IDCR with no features gives false and sets r to -9999.
            Assert.False(oEcf.GetFeatureByIDCR(9, out r, out c, out b));
            Assert.Equal(-9999, r);
            Assert.Equal(new[] { 7, 8 }, SortedIdcrs(oEcf));
            // Name lookup is expected to ignore accents and case: "via ferrea" finds "Vía Férrea".
            // "CENTROIDE_RUSTICA" finds the part after "/" in "Catastro/Centroide Rústica", with
            // "_" for the space.
            Assert.Equal(20, oEcf.GetFeature("via ferrea").id);
            Assert.Equal(13, oEcf.GetFeature("CENTROIDE_RUSTICA").id);
            Assert.Null(oEcf.GetFeature("Río"));
        }

        [Fact]
        public void EcfIdcrWithoutBorderFeatureListsNoBorderComposers()
        {
            cEcfConfiguration oEcf = new cEcfConfiguration();
            Assert.True(oEcf.Open(0, new[] { EcfLine("Parcela", 11, "R", 7), EcfLine("Linde", 13, "B", 7), EcfLine("Vía Férrea", 20, "R", 8) }));
            int r, c, b;
            int[] pB, pC;
            // IDCR 7 has "B" feature 13, so pB lists exactly that id.
            Assert.True(oEcf.GetFeatureByIDCR(7, out r, out c, out b, out pB, out pC));
            Assert.Equal(new[] { 13 }, pB);
            // Without a "B" feature no id is listed, so elements without a feature (-9999) match none.
            Assert.True(oEcf.GetFeatureByIDCR(8, out r, out c, out b, out pB, out pC));
            Assert.Empty(pB);
        }

        [Fact]
        public void EcfHeaderUnderscoreFieldKeepsItsCodeColumn()
        {
            // Program code columns start at 15: P1 owns the first, the "_" field the second, P3 the third.
            string[] p = EcfLine("Parcela", 11, "R", 7).Split(';');
            // Fields 15, 16 and 17 are the three code columns; the "_RES" header field owns 16, so
            // its 5 must not shift P3 off 7.
            p[15] = "3"; p[16] = "5"; p[17] = "7";
            string sFile = Path.ChangeExtension(Path.GetTempFileName(), ".ecf");
            File.WriteAllLines(sFile, new[] { "CABECERA;|P1*Programa uno;_RES;P3*Programa tres", string.Join(";", p) });
            cEcfConfiguration oEcf = new cEcfConfiguration();
            Assert.True(oEcf.Open(sFile));
            Assert.Equal(new[] { 3, 7 }, new[] { (int)oEcf.GetProgramCode("P1", 11).Value, (int)oEcf.GetProgramCode("P3", 11).Value });
            // A header field starting with "_" yields no program code, although it still takes a
            // column.
            Assert.Null(oEcf.GetProgramCode("_RES", 11));
            File.Delete(sFile);
        }

        static int[] SortedIdcrs(cEcfConfiguration oEcf)
        {
            int[] p = oEcf.AvailableIDCRs();
            Array.Sort(p);
            return p;
        }

        /// <summary>
        /// Returns fresh instances on each call, one per symbol kind, with non-default values. This
        /// lets a round trip show that each field is carried, and lets the render test disable them
        /// without affecting other tests.
        /// </summary>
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
            // The graph and theme symbols get one class each, so their class lists are written and
            // compared too.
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
                // Each view is written with its symbol, parsed back, and must give the same symbol
                // type and an equal view. The symbol's type description labels a failure.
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
                    // The centre pixel tells drawing kinds, which paint red, from the rest, which
                    // leave the white background.
                    Assert.Equal(bDraws ? Color.Red.ToArgb() : Color.White.ToArgb(), bmp.GetPixel(16, 16).ToArgb());
                    oSymbol.SetEnabled(false);
                    // Once disabled, rendering reports Disabled. This changes the sample symbol,
                    // which is not reused.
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
                // Index 2 of the style list is expected to be the circle marker.
                lstStyle.SelectedIndex = 2;     // "Círculo"
                ((CheckBox)oUI.Controls.Find("chkEnabled", true)[0]).Checked = false;
                Assert.True(oUI.IsDirty());
                // Changing controls marks the editor dirty but leaves the symbol untouched until
                // UpdateData.
                Assert.Equal((byte)eSymbolPointStyles.SquareMarker, oSymbol.Style);
                oUI.UpdateData();
            }
            Assert.Equal((byte)eSymbolPointStyles.CircleMarker, oSymbol.Style);
            Assert.False(oSymbol.GetEnabled());
            // Colour was not edited, so it keeps 255 after UpdateData writes the style and the
            // enabled state.
            Assert.Equal(255, oSymbol.Color);
        }
    }
}
