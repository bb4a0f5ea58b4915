/*
 * Integration tests for the GIS file formats and the forms built on them, each run in a fresh
 * temporary folder that the constructor creates and Dispose deletes. Files are written byte by
 * byte or with the format classes, opened through the matching reader, often picked by
 * IGisRecordset.RcstOfSource from the extension, and checked through record counts, extents and
 * table definitions. Private parsers and event handlers are reached by reflection. Where an open
 * may show a form, a Forms timer closes the first open form every 200 ms so the test cannot block.
 * The extern alias brings in the assembly that holds the field composer used in the last test.
 */
extern alias GpcPrograms;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.Editor;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI;
using Xunit;
using Composer = GpcPrograms::LORVETEC.Graphics.GeomEngine.GpcPrograms.cGPCFieldComposer;

namespace LORVETEC.Tests
{
    public class GisFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder; "N" writes
        /// the Guid as 32 hex digits without dashes.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "gis" + Guid.NewGuid().ToString("N"));
        public GisFileTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// Recursive, so every file a test leaves goes with the folder.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void DbfTableIsCreatedWrittenAndReadBack()
        {
            string name = Path.Combine(dir, "t.dbf");
            var dbf = new cDbfFileIO();
            Assert.True(dbf.Create(name));
            // A 20-character string and a 12-wide double with 3 decimals.
            dbf.AddField("NAME", ePropertyTypes.String, 20, 0);
            dbf.AddField("AREA", ePropertyTypes.Double, 12, 3);
            for (int i = 0; i < 2; i++)
            {
                // Each row is created, filled by field name or by zero-based position (1 is AREA),
                // then saved; the two rows get 10.5 and 21.0.
                Assert.True(dbf.CreateRecord());
                dbf.SetFieldValue("NAME", "parcela ñ" + i);
                dbf.SetFieldValue(1, 10.5 * (i + 1));
                Assert.True(dbf.SaveRecord());
            }
            dbf.AppendField("CODE", ePropertyTypes.Integer, 0, 0);   // restructures, keeps rows
            // MoveTo counts from 0, so this edits the second row; EditRecord comes before the
            // value is set, and "code" finds "CODE" despite case.
            dbf.MoveTo(1); dbf.EditRecord(); dbf.SetFieldValue("code", 7); dbf.SaveRecord();
            dbf.Close();

            dbf = new cDbfFileIO();
            // The true flag opens the table read-only, which is why EditRecord fails further down.
            Assert.True(dbf.Open(name, true));
            Assert.Equal(2, dbf.GetRecordCount());
            cFieldsDef def = dbf.GetTableDef();
            Assert.Equal(3, def.Count);
            Assert.Equal(ePropertyTypes.Double, def["area"].Type);
            // Index counts from 1 while GetFieldValue takes a position from 0, so CODE is 3 here
            // and 2 below.
            Assert.Equal(3, def.Index("CODE"));
            Assert.Null(def["missing"]);
            dbf.MoveTo(1);
            Assert.Equal("parcela ñ1", dbf.GetFieldValue(0));
            // Values come back typed: a double for AREA and an int for CODE, since Assert.Equal
            // compares the boxed values as objects.
            Assert.Equal(21.0, dbf.GetFieldValue(1));
            Assert.Equal(7, dbf.GetFieldValue(2));
            Assert.False(dbf.EditRecord());                          // read-only
            dbf.Close();
        }

        /// <summary>
        /// Writes only a 100-byte header: the big-endian file code, 20 unused bytes and the length,
        /// then in little-endian the version 1000, the shape type and the x/y bounds, and 32 zero
        /// bytes for the Z and M ranges.
        /// </summary>
        static void WriteShpHeader(string path, int shapeType, double x0, double y0, double x1, double y1)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { 0, 0, 0x27, 0x0A }); w.Write(new byte[20]);
                // 50 words are 100 bytes, the header alone, so the file declares no records.
                w.Write(new byte[] { 0, 0, 0, 50 });          // length in 16-bit words, big-endian
                w.Write(1000); w.Write(shapeType);
                w.Write(x0); w.Write(y0); w.Write(x1); w.Write(y1); w.Write(new byte[32]);
            }
        }

        [Fact]
        public void ShpHeaderAndTableDefinitionAreRead()
        {
            string shp = Path.Combine(dir, "p.shp");
            // The .shx gets the same header, and a .dbf with one field completes the set the
            // reader opens.
            WriteShpHeader(shp, 11, 1.5, 2.5, 10.0, 20.0);
            WriteShpHeader(Path.ChangeExtension(shp, ".shx"), 11, 1.5, 2.5, 10.0, 20.0);
            var dbf = new cDbfFileIO();
            Assert.True(dbf.Create(Path.ChangeExtension(shp, ".dbf")));
            dbf.AddField("CODE", ePropertyTypes.Integer, 9, 0);
            dbf.Close();

            var io = new cShpFileIO();
            Assert.True(io.Open(shp, true, null));
            // Type 11 reads as PointZ.
            Assert.Equal(eShapeFileType.PointZ, io.GetShapeType());
            Assert.Equal(0, io.GetRecordCount());
            cExtent ext = io.GetExtent();
            // The extent comes straight from the header bounds.
            Assert.Equal(1.5, ext.xLow); Assert.Equal(20.0, ext.yHigh);
            Assert.Equal(ePropertyTypes.Integer, io.GetTableDef()["code"].Type);
            io.Close();
            File.WriteAllText(Path.ChangeExtension(shp, ".prj"), "PROJCS[\"Sistema_local\",GEOGCS[\"ETRS89\",AUTHORITY[\"EPSG\",\"4258\"]],AUTHORITY[\"EPSG\",\"25830\"]]");
            Assert.Equal(25830, io.GetSRS(shp));                // unknown name: the WKT's own EPSG code
        }

        [Fact]
        public void XyzPointsAreReadSkippingOtherLines()
        {
            string xyz = Path.Combine(dir, "p.xyz");
            // The comment line is skipped; values split on space, comma, semicolon or tab, and
            // "8\t9" still counts as a point though it has no height.
            File.WriteAllText(xyz, "# cabecera\n1 2 3\n4.5,6;7\n8\t9\n");
            IGisRecordset io = IGisRecordset.RcstOfSource(xyz);
            Assert.True(io.Open(xyz, true, null));
            Assert.Equal(3, io.GetRecordCount());
            cExtent ext = io.GetExtent();
            // The points are (1,2,3), (4.5,6,7) and (8,9): x starts at 1, y reaches 9 and z
            // reaches 7.
            Assert.Equal(1.0, ext.xLow); Assert.Equal(9.0, ext.yHigh); Assert.Equal(7.0, ext.zHigh);
            io.Close();
        }

        [Fact]
        public void PolygonTriangulationKeepsOnlyInsideTriangles()
        {
            var sq = new cParts();
            sq.Add(new[] { new tPoint3D(0, 0, 0), new tPoint3D(2, 0, 0), new tPoint3D(2, 2, 0), new tPoint3D(0, 2, 0) }, true);
            // A square splits into two triangles.
            Assert.Equal(2, cMesh.CreateTriangulation(sq).NumTriangles);
            var ell = new cParts();                             // concave L: 4 unit squares' worth minus one
            ell.Add(new[] { new tPoint3D(0, 0, 0), new tPoint3D(2, 0, 0), new tPoint3D(2, 1, 0), new tPoint3D(1, 1, 0),
                            new tPoint3D(1, 2, 0), new tPoint3D(0, 2, 0) }, true);
            // The L covers 4 − 1 = 3; each triangle's signed area below is half the cross product
            // of its two edges from a.
            cMesh m = cMesh.CreateTriangulation(ell);
            double area = 0;
            for (int i = 0; i < m.NumIndexes; i += 3)
            {
                tPoint3D a = m.Vertices[m.Indexes[i]], b = m.Vertices[m.Indexes[i + 1]], c = m.Vertices[m.Indexes[i + 2]];
                area += ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
            }
            Assert.Equal(3.0, area, 9);                         // counter-clockwise, none outside the L
        }

        [Fact]
        public void StlWithBareSolidLineOrSolidHeaderLoadsEitherWay()
        {
            string ascii = Path.Combine(dir, "a.stl");
            // The ASCII file's "solid" line has no name after it.
            File.WriteAllText(ascii, "solid\nfacet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 0 0\nvertex 0 1 0\nendloop\nendfacet\nendsolid\n");
            string binary = Path.Combine(dir, "b.stl");
            using (var w = new BinaryWriter(File.Create(binary)))
            {
                // The 80-byte header starts with "solid", just as an ASCII file does; BinaryWriter
                // writes these ASCII chars one byte each.
                w.Write("solid exported".PadRight(80).ToCharArray());
                w.Write(1);
                // One triangle: normal (0,0,1) and three vertices, then the 2-byte attribute
                // field.
                foreach (float f in new float[] { 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0 }) w.Write(f);
                w.Write((short)0);
            }
            foreach (string stl in new[] { ascii, binary })
            {
                var mesh = new cMeshFile();
                // Both files must load to a three-vertex mesh.
                Assert.True(mesh.Open(stl));
                Assert.Equal(3, mesh.ObjectMesh.NumVertices);
            }
        }

        [Fact]
        public void KmzIsWrittenAsZipAndItsSchemaReadBack()
        {
            string kmz = Path.Combine(dir, "k.kmz");
            IGisRecordset io = IGisRecordset.RcstOfSource(kmz);
            // No records are added; Create and Close alone produce the archive.
            Assert.True(io.Create(kmz, null, null));
            io.Close();                                         // writes doc.kml into the zip
            // A new reader opens the saved archive, whose schema carries shape and name even with
            // zero records.
            io = IGisRecordset.RcstOfSource(kmz);
            Assert.True(io.Open(kmz, true, null));
            Assert.Equal(0, io.GetRecordCount());
            Assert.Equal(ePropertyTypes.Geometry, io.GetTableDef()["shape"].Type);
            Assert.Equal(ePropertyTypes.String, io.GetTableDef()["name"].Type);
            io.Close();
        }

        [Fact]
        public void KmlCoordinatesWithoutHeightKeepTheirPoints()
        {
            // XmlUtils is a private nested class, named with '+', so its static ParseCoordinates
            // is fetched by reflection.
            var parse = typeof(IGisRecordset).Assembly.GetType("LORVETEC.Graphics.GeomEngine.cKmlFileIO_base+XmlUtils")
                .GetMethod("ParseCoordinates", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Wraps the text in a coordinates element and hands the navigator and a namespace
            // manager to the parser.
            Func<string, tPoint3D[]> read = text =>
            {
                var nav = new System.Xml.XPath.XPathDocument(new StringReader("<coordinates>" + text + "</coordinates>")).CreateNavigator();
                // Moves from the document root to the coordinates element the parser reads.
                nav.MoveToFirstChild();
                return (tPoint3D[])parse.Invoke(null, new object[] { nav, new System.Xml.XmlNamespaceManager(nav.NameTable) });
            };
            // Three 2D points are six values, which also divides into two 3D points.
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6 }, read("\n  1,2 3,4\n  5,6 ").SelectMany(p => new[] { p.x, p.y }).ToArray());
            // Commas separate values within a tuple and whitespace, newlines included, separates
            // tuples; with three values a tuple each point gets its height.
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6 }, read("1,2,3 4,5,6").SelectMany(p => new[] { p.x, p.y, p.z }).ToArray());
        }

        [Fact]
        public void KmlColorsAreEightHexDigits()
        {
            // ClassHelper is looked up by name in the same assembly; for alpha 255, blue 10, green
            // 2 and red 1 the digits are FF, 0A, 02 and 01, small values keeping their leading
            // zero.
            var hex = typeof(IGisRecordset).Assembly.GetType("System.ClassHelper").GetMethod("ToHexadecimalRGB");
            // KML writes aabbggrr with two digits a channel.
            Assert.Equal("FF0A0201", hex.Invoke(null, new object[] { System.Drawing.Color.FromArgb(255, 1, 2, 10) }));
        }

        [Fact]
        public void KmlSchemaIsReadWhateverTheRootAttributes()
        {
            // The body closes </kml>, so each root below makes a complete document; one root
            // declares namespaces, the other none.
            const string body = "<Document><Schema><name>TcGISElement</name><SimpleField><name>height</name><type>double</type></SimpleField></Schema></Document></kml>";
            foreach (string root in new[] { "<kml xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns=\"http://www.opengis.net/kml/2.2\">", "<kml>" })
            {
                string kml = Path.Combine(dir, "s.kml");
                File.WriteAllText(kml, root + body);
                IGisRecordset io = IGisRecordset.RcstOfSource(kml);
                // Either way the schema's SimpleField must give height as Double.
                Assert.True(io.Open(kml, true, null));
                Assert.Equal(ePropertyTypes.Double, io.GetTableDef()["height"].Type);
                io.Close();
            }
        }

        [Fact]
        public void FiccOpenFailsOnAMalformedRecordOfAnyOfItsFiles()
        {
            string a = Path.Combine(dir, "f.a");
            string[] kinds = { ".p", ".x", ".t", ".s", ".a" };
            // Each of the five files gets an 80-character header line (the extension's letter in
            // upper case, "R", spaces, then CRLF); only the file named by bad also gets a record
            // line starting with '*', so with null all five hold headers only.
            Action<string> write = bad => { foreach (string ext in kinds) File.WriteAllText(Path.ChangeExtension(a, ext),
                char.ToUpper(ext[1]) + "R".PadRight(79) + "\r\n" + (ext == bad ? "*abcdefghijklmnop 0123456789 0123456789\r\n" : "")); };
            // A Forms timer ticks on the UI thread while a form's message loop runs, so a dialog
            // shown during Open is closed instead of waiting for input.
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate { foreach (Form f in Application.OpenForms) { f.Close(); break; } };
            timer.Start();
            try
            {
                write(null);
                IGisRecordset io = IGisRecordset.RcstOfSource(a);
                // With headers only, the set opens read-only.
                Assert.True(io.Open(a, true, null));
                io.Close();
                foreach (string bad in kinds)
                {
                    write(bad);
                    io = IGisRecordset.RcstOfSource(a);
                    // Each kind in turn must make Open fail and leave the reader closed; bad is
                    // passed as the assertion message.
                    Assert.False(io.Open(a, false, null), bad);    // the open fails, as for a bad header
                    Assert.False(io.IsOpen(), bad);
                }
            }
            finally { timer.Stop(); }
        }

        [Fact]
        public void AcwWithTooFewValuesLeavesTheHeightFileClosed()
        {
            string acw = Path.Combine(dir, "h.acw");
            // The .asc holds three values where the grid needs four, so Open fails.
            File.WriteAllText(acw, "10\n0\n0\n0\n100\n200\n");
            File.WriteAllText(Path.ChangeExtension(acw, ".txt"), "2 x 2\n");
            File.WriteAllText(Path.ChangeExtension(acw, ".asc"), "1 2 3\n");
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate { foreach (Form f in Application.OpenForms) { f.Close(); break; } };
            timer.Start();
            var hgt = new cHeightFile();
            try { Assert.False(hgt.Open(acw)); }                // the count error is shown
            finally { timer.Stop(); }
            // After the failure the object is reset: closed, no rows and no height array.
            Assert.False(hgt.IsOpen());
            Assert.Equal(0, hgt.zRows);
            Assert.Null(hgt.zCoords);
            File.WriteAllText(Path.ChangeExtension(acw, ".asc"), "1 2\n3 4\n");
            // The same object opens once the .asc holds four values.
            Assert.True(hgt.Open(acw));
            // Rows are given top first and stored by column starting from the bottom row: column 0
            // gives 3 then 1, column 1 gives 4 then 2.
            Assert.Equal(new float[] { 3, 1, 4, 2 }, hgt.zCoords);
        }

        /// <summary>
        /// Compares two trees node by node: extents, element references and children. The non-null
        /// children of a are matched in order against the first children of b, so empty slots are
        /// expected to be packed away in the tree read back.
        /// </summary>
        static void SameTree(cQuad a, cQuad b)
        {
            Assert.Equal(new[] { a.GetExtent().xLow, a.GetExtent().yLow, a.GetExtent().xHigh, a.GetExtent().yHigh },
                         new[] { b.GetExtent().xLow, b.GetExtent().yLow, b.GetExtent().xHigh, b.GetExtent().yHigh });
            Assert.Equal(a.RefsElements.ToArray(), b.RefsElements.ToArray());
            var kids = Array.FindAll(a.pcChilds, q => q != null);
            Assert.Equal(kids.Length, b.GetChildsCount());
            for (int i = 0; i < kids.Length; i++) SameTree(kids[i], b.pcChilds[i]);
        }

        [Fact]
        public void QuadTreeOfExtentsIsWrittenAndReadBack()
        {
            // The root covers 0..8000, and each level halves the side: 4000, 2000, 1000.
            var root = new cQuadRoot(new cFeatureCursor(), new cExtent(0, 0, 8000, 8000), 3, true);
            // 10..20 fits the lower-left square at every level, so it goes three levels down.
            Assert.True(root.AppendElement(new cExtent(10, 10, 20, 20), 0, true));        // deep in the lower-left
            Assert.True(root.AppendElement(new cExtent(4800, 4800, 7200, 7200), 1, true));
            // 800..6400 crosses the centre at 4000, so no child can hold it and it stays at the
            // root.
            Assert.True(root.AppendElement(new cExtent(800, 800, 6400, 6400), 2, true));  // spans the centre
            Assert.Equal(new object[] { 2 }, root.RefsElements.ToArray());
            Assert.Equal(new object[] { 0 }, root.pcChilds[0].pcChilds[0].pcChilds[0].RefsElements.ToArray());
            string tl3x = Path.Combine(dir, "q.tl3x");
            // Serialize writes the tree to the file, and the reading constructor rebuilds it from
            // there.
            using (var w = new BinaryWriter(File.Create(tl3x))) root.Serialize(w, null);
            using (var fs = File.OpenRead(tl3x))
            {
                var back = new cQuadRoot(null, fs, new BinaryReader(fs), 3);
                SameTree(root, back);
                // With true, references come from every level; they are sorted because the
                // traversal order is not what is checked.
                Assert.Equal(new object[] { 0, 1, 2 }, back.GetRefsElements(true).ToArray().OrderBy(x => x).ToArray());
            }
            // Four and then 24 zero bytes, followed by a child count of 9 as a little-endian int.
            File.WriteAllBytes(tl3x, new byte[] { 0, 0, 0, 0 }.Concat(new byte[24]).Concat(new byte[] { 9, 0, 0, 0 }).ToArray());
            using (var fs = File.OpenRead(tl3x))                                       // 9 children: corrupt
                Assert.Throws<InvalidDataException>(() => new cQuadRoot(null, fs, new BinaryReader(fs), 3));
        }

        // Un shapefile de recintos vacío con los campos NOMBRE y AREA.
        string WriteShapefile()
        {
            // Type 5 with bounds 0..10 goes into both header files, and the three files share the
            // base name r.
            string shp = Path.Combine(dir, "r.shp");
            WriteShpHeader(shp, 5, 0, 0, 10, 10);
            WriteShpHeader(Path.ChangeExtension(shp, ".shx"), 5, 0, 0, 10, 10);
            var dbf = new cDbfFileIO();
            Assert.True(dbf.Create(Path.ChangeExtension(shp, ".dbf")));
            dbf.AddField("NOMBRE", ePropertyTypes.String, 20, 0);
            dbf.AddField("AREA", ePropertyTypes.Double, 12, 3);
            dbf.Close();
            return shp;
        }

        [Fact]
        public void FileFactoryDialogOpensWithShapeChosenAndTellsTheDgnV8Entry()
        {
            // Archivo > Crear fichero GIS la primera vez: sin semilla.
            using (var dlg = new cGisFileFactoryDlg(string.Empty, null, null, false))
            {
                // Showing the dialog creates its window handles, which the list view needs in
                // order to keep and report a selection.
                dlg.Show();
                // With true, Find searches nested containers for a control of that name.
                var formats = (ListView)dlg.Controls.Find("lstFormats", true)[0];
                // With an empty seed the shapefile entry is preselected and no output parameters
                // exist yet.
                Assert.Equal(eSourceTypes.ShapeFile, formats.SelectedItems[0].Tag);
                Assert.Null(dlg.OutputUserParameters);
                formats.Items[2].Selected = true;               // el segundo "Archivo DGN Microstation"
                // The entry sets dgnv8 to the int 1.
                Assert.Equal(1, dlg.OutputUserParameters["dgnv8"]);
            }
        }

        [Fact]
        public void FileFactoryDialogTellsTheDgnV8EntryOverAGivenDgnV8Parameter()
        {
            // The given value is the string "1"; after the entry is selected the assertion wants
            // the int 1, so the dialog writes its own value over it.
            var oParams = new System.Collections.Hashtable { { "dgnv8", "1" } };
            using (var dlg = new cGisFileFactoryDlg(string.Empty, null, oParams, false))
            {
                dlg.Show();
                var formats = (ListView)dlg.Controls.Find("lstFormats", true)[0];
                formats.Items[2].Selected = true;
                Assert.Equal(1, dlg.OutputUserParameters["dgnv8"]);
            }
        }

        [Fact]
        public void RecordsetsPaneOpensARecordsetWithTheFieldsOfAGisFile()
        {
            var io = new cShpFileIO();
            // The shapefile is opened only to borrow its table definition for the in-memory
            // recordset, and is closed once that recordset is added.
            Assert.True(io.Open(WriteShapefile(), true, null));
            var doc = new cDocument("w", new cMapAliases());
            doc.m_oRecordsets.Add(new IMemRecordset(new cElements(), true, io.GetTableDef()));
            io.Close();
            using (var pane = new cGisRecordsetsCtrl())
            {
                pane.Initialize(doc);
                // The first tab of tabFrame holds the control for the first recordset; with no
                // records its state label reads "0 / 0".
                var ctrl = (cGisRecordsetCtrl)((TabControl)pane.Controls.Find("tabFrame", true)[0]).TabPages[0].Controls[0];
                Assert.Equal("0 / 0", ctrl.Controls.Find("lblRecordState", false)[0].Text);
            }
        }

        [Fact]
        public void RemovingARecordsetTabShowsTheDescriptionOfTheTabThatTakesItsPlace()
        {
            var io = new cShpFileIO();
            Assert.True(io.Open(WriteShapefile(), true, null));
            var doc = new cDocument("w", new cMapAliases());
            for (int i = 0; i < 2; i++)
                doc.m_oRecordsets.Add(new IMemRecordset(new cElements(), true, io.GetTableDef()));
            io.Close();
            using (var form = new Form())
            using (var pane = new cGisRecordsetsCtrl())
            {
                // The pane is shown in a form before Initialize, so the tab switches below act on
                // a live control.
                form.Controls.Add(pane);
                form.Show();
                pane.Initialize(doc);
                var tabs = (TabControl)pane.Controls.Find("tabFrame", true)[0];
                var text = (TextBox)pane.Controls.Find("txtDescription", true)[0];
                // The handlers are private, so they are invoked by reflection with the sender and
                // arguments they expect.
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // The second recordset gets a description; the first one is then removed.
                tabs.SelectedIndex = 1;
                text.Text = "segunda";
                // The MouseLeave handler stores the text as the description of the selected
                // recordset, here the second.
                typeof(cGisRecordsetsCtrl).GetMethod("txtDescription_MouseLeave", flags).Invoke(pane, new object[] { text, EventArgs.Empty });
                tabs.SelectedIndex = 0;
                // With the first tab selected the first recordset is removed; the second moves to
                // index 0 and its description must fill the box.
                typeof(cGisRecordsetsCtrl).GetMethod("cmdRemoveItem_Click", flags).Invoke(pane, new object[] { null, EventArgs.Empty });
                Assert.Equal("segunda", text.Text);
            }
        }

        [Fact]
        public void SpatialFieldEditorChoosesItsGisFileAndListsItsFields()
        {
            string shp = WriteShapefile();
            // The composer comes from the aliased assembly; the field defines SUP as a double 12
            // wide with 3 decimals, taken from AREA of the shapefile with the Contains search
            // mode.
            var program = new Composer();
            var field = new Composer.cSpatialField("SUP", ePropertyTypes.Double, 12, 3, shp, "AREA", Composer.cSpatialField.eSearchingModesEx.Contains);
            using (var canvas = new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl())   // el flujo que lo contiene
            {
                // The program is bound to a processor canvas before its field editor is requested.
                program.InitObject(canvas, null);
                using (Control editor = field.GetEditor(program))
                {
                    var chooser = (cGPCSourceChooser)editor.Controls.Find("m_gfcInput", true)[0];
                    // The editor's chooser is set to read a file, and to this very path.
                    Assert.Equal(cGPCSourceChooser.eSourceType.File, chooser.SourceType);
                    Assert.Equal(shp, chooser.Source);
                    var fields = (ComboBox)editor.Controls.Find("m_cbField", true)[0];
                    // The combo lists both .dbf fields and also shape, the geometry field, in this
                    // order.
                    Assert.Equal(new[] { "AREA", "NOMBRE", "shape" }, fields.Items.Cast<object>().Select(f => fields.GetItemText(f)).ToArray());
                }
            }
        }
    }
}
