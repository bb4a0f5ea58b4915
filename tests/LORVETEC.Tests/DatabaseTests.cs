/*
 * Runs the program's database code against a local ODBC server. Each test builds its own tables
 * through the DSN, then drives one path and checks what comes back: a layer open, a layer create
 * that fails, table listing, a property page, a lookup and an index build. The Setting file lets
 * the Access-style routes reach the same server. Each test instance gets its own temporary folder
 * for that file, removed on Dispose. Tests drop and recreate the tables they use, so they don't
 * depend on what an earlier run left on the server.
 */
extern alias GpcPrograms;
extern alias SpatialIndexBuilder;
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils.GUI.CommonControls;
using GpcPrograms::LORVETEC.Graphics.GeomEngine.GpcPrograms;
using Sib = SpatialIndexBuilder::LORVETEC.Graphics.Utilities.cSpatialIndexBuilder;
using Xunit;

namespace LORVETEC.Tests
{
    // The local server and its ODBC data source are set up by scripts/test.sh (MariaDB in MSSQL
    // mode, which reads the [bracketed] names of the given SQL; DSN "lorvetec_test").
    public class DatabaseTests : IDisposable
    {
        const string Dsn = "DSN=lorvetec_test;";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder under the
        /// temp path; the N format keeps the GUID to hex digits only.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "db" + Guid.NewGuid().ToString("N"));
        // The setting that points the Access routes at the server: it follows "Data Source=" in their
        // connection string, and its DSN makes AdoHelper open it through ODBC. Both routes want the
        // named file to exist (the page's chooser, the IXMDB container), so it does, empty.
        readonly string Setting;

        public DatabaseTests()
        {
            Directory.CreateDirectory(dir);
            // The assignment inside the call sets Setting and names the file in one step.
            File.WriteAllText(Setting = Path.Combine(dir, "lorvetec;DSN=lorvetec_test"), "");
        }
        /// <summary>
        /// Deletes the folder recursively, together with the empty Setting file and any shapefile
        /// parts a test wrote into it.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Runs a statement that returns no rows on an already open connection, disposing the
        /// command afterwards.
        /// </summary>
        static void Exec(OdbcConnection c, string sql)
        {
            using (var cmd = new OdbcCommand(sql, c)) cmd.ExecuteNonQuery();
        }

        [Fact]
        public void GeodatabaseLayerOpensThroughOdbcAndReadsItsTableDef()
        {
            using (var c = new OdbcConnection(Dsn))
            {
                c.Open();
                // Dropped first so a rerun on the same server starts from empty tables.
                foreach (string t in new[] { "GDB_ObjectClasses", "GDB_GeomColumns", "GDB_SpatialRefs", "parcelas" })
                    Exec(c, "DROP TABLE IF EXISTS " + t);
                Exec(c, "CREATE TABLE GDB_ObjectClasses (ID INT, Name VARCHAR(40))");
                Exec(c, "CREATE TABLE GDB_GeomColumns (TableName VARCHAR(40), FieldName VARCHAR(40), ShapeType INT, ExtentLeft DOUBLE, ExtentBottom DOUBLE, ExtentRight DOUBLE, ExtentTop DOUBLE, HasZ BIT, HasM BIT, SRID INT)");
                Exec(c, "CREATE TABLE GDB_SpatialRefs (SRID INT, SRTEXT VARCHAR(200))");
                Exec(c, "CREATE TABLE parcelas (OBJECTID INT, Shape BLOB, nombre VARCHAR(40), area DOUBLE)");
                Exec(c, "INSERT INTO GDB_ObjectClasses VALUES (1, 'parcelas')");
                // The layer's catalogue row has an extent of 10..110 by 20..220. The test expects
                // ExtentBottom 20 back as the layer's yLow, and ShapeType 4 to read as a polygon
                // layer.
                Exec(c, "INSERT INTO GDB_GeomColumns VALUES ('parcelas', 'Shape', 4, 10, 20, 110, 220, 0, 0, 1)");
                Exec(c, "INSERT INTO parcelas VALUES (3, NULL, 'a', 1.5), (8, NULL, 'b', 2.5)");
            }

            var file = new cGisFile();
            // The connection string carries both the DSN and the feature name. Dispose in finally
            // releases the file even when an assert fails.
            Assert.True(file.Open(Dsn + "Data Source=lorvetec;GmdbFeature=parcelas;", true, false));
            try
            {
                Assert.Equal(eSourceTypes.GmdbFile, file.SourceType);
                Assert.Equal(2, file.Recordset.GetRecordCount());
                Assert.Equal(eShapeFileType.Polygon, file.Recordset.GetShapeType());
                cFieldsDef def = file.GetTableDef();
                // Four fields, one per column of parcelas, looked up below by lower-case names
                // although some columns were created in upper or mixed case.
                Assert.Equal(4, def.Count);
                Assert.Equal(ePropertyTypes.Geometry, def["shape"].Type);
                Assert.Equal(ePropertyTypes.String, def["nombre"].Type);
                Assert.Equal(ePropertyTypes.Double, def["area"].Type);
                Assert.Equal(ePropertyTypes.Integer, def["objectid"].Type);
                Assert.Equal(20, file.pBounds.yLow);
            }
            finally { file.Dispose(); }
        }

        [Fact]
        public void DbmsCreateReturnsFalseWhenTheLayerCannotBeRegistered()
        {
            using (var c = new OdbcConnection(Dsn))
            {
                c.Open();
                Exec(c, "DROP TABLE IF EXISTS SDE_spatial_references");      // so registering fails
            }
            // The layer cache of the connection as an earlier open leaves it (this server cannot run
            // the catalogue query that fills it), holding another layer.
            string conn = Dsn + "Data Source=lorvetec;";
            // The cache is fetched with the same connection string that Create gets below, so the
            // entry added here is what Create sees.
            System.Collections.Hashtable layers = cDbmsFileIO.GetSdeLayers(conn);
            layers.Add("rios", new cSdeLayer());
            var defs = new cFieldsDef();
            defs.Add(new cFieldDef("nombre", ePropertyTypes.String, 40));
            var file = new cGisFile();
            // Create gets an empty in-memory recordset with one string field and must return false
            // with the references table gone. Clearing the cache in finally keeps the extra entry
            // out of later tests that use the same string.
            try { Assert.False(file.Create(conn + "DbmsFeature=calles;", new IMemRecordset(new cElements(), false, defs), null)); }
            finally { file.Dispose(); layers.Clear(); }
        }

        /// <summary>
        /// Returns the first column of the first row of the query's result.
        /// </summary>
        static object Scalar(OdbcConnection c, string sql)
        {
            using (var cmd = new OdbcCommand(sql, c)) return cmd.ExecuteScalar();
        }

        [Fact]
        public void OdbcTableNamesAreTheUserTablesOfTheConnectionsDatabase()
        {
            using (var c = new OdbcConnection(Dsn))
            {
                c.Open();
                // CREATE OR REPLACE lets the test rerun even if an earlier run left the view
                // behind.
                Exec(c, "CREATE OR REPLACE VIEW v_nombres AS SELECT 1 AS a");
                string[] names = AdoHelper.GetTableNames(c);
                Assert.Contains("v_nombres", names);
                Assert.DoesNotContain("TABLES", names);              // information_schema's own
                Assert.DoesNotContain("user", names);                // nor the server's
                Exec(c, "DROP VIEW v_nombres");
            }
        }

        [Fact]
        public void NavLimitsPageAcceptsOnlyADatabaseWithPolDib()
        {
            var prg = new cGPCNavLimitsProcessor();
            prg.InitObject(null, null);
            using (var page = new cGPCNavLimitsProcessorPP(prg))
            using (var c = new OdbcConnection(Dsn))
            {
                c.Open();
                // The chooser is a private field of the page, read by reflection so the test can
                // hand it a file directly.
                var chooser = (cFileOrFolderChooser)typeof(cGPCNavLimitsProcessorPP).GetField("m_dataBaseChooser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                Exec(c, "DROP TABLE IF EXISTS POL_DIB");
                string shown = null;
                // The rejection shows a modal message box, so SetItems does not return until that
                // box closes. This timer ticks inside the box's message loop, records the first
                // open form's title and closes it; without it the test would block.
                var timer = new Timer { Interval = 200 };
                timer.Tick += delegate { foreach (Form f in Application.OpenForms) { shown = f.Text; f.Close(); break; } };
                timer.Start();
                try { chooser.SetItems(new[] { Setting }, true); }
                finally { timer.Stop(); }
                Assert.NotNull(shown);                                // the error is shown and the choice cleared
                Assert.Null(chooser.FileName);

                // With the table present, the same setting is accepted and kept as the chosen
                // file.
                Exec(c, "CREATE TABLE POL_DIB (codmun INT, pol INT, nomdib VARCHAR(40))");
                chooser.SetItems(new[] { Setting }, true);
                Assert.Equal(Setting, chooser.FileName);
                // UpdateData copies the chooser's file into the program's DataBase parameter.
                page.UpdateData();
                Assert.Equal(Setting, prg.GetParameter("DataBase").Value);
            }
        }

        [Fact]
        public void NavLimitsLookupRunsOnTheDatabaseOfItsParameter()
        {
            using (var c = new OdbcConnection(Dsn))
            {
                c.Open();
                Exec(c, "DROP TABLE IF EXISTS POL_DIB");
                Exec(c, "CREATE TABLE POL_DIB (codmun INT, pol INT, nomdib VARCHAR(40))");
                using (var cmd = new OdbcCommand("INSERT INTO POL_DIB VALUES (?, ?, ?), (?, ?, ?)", c))
                {
                    // The parameters bind to the ? marks by position, filling two rows. The first
                    // name keeps a trailing space that the lookup below has to trim.
                    foreach (object v in new object[] { 28, 25, "A1234.dgn ", 28, 26, "B9.dgn" }) cmd.Parameters.Add(new OdbcParameter { Value = v });
                    cmd.ExecuteNonQuery();
                }
            }
            var prg = new cGPCNavLimitsProcessor();
            prg.InitObject(null, null);
            prg.GetParameter("DataBase").Value = Setting;
            // DoProcess opens its connection from the parameter; an empty layer asks for no element.
            cGpcResult[] outs = prg.DoProcess(new[] { new cGpcResult(new cGisFile(new cElements(), false, new cFieldsDef(), false), "", "", null) }, null, null);
            Assert.Equal(0, outs[0].GisFile.FeatureCursor.NumElements);

            // Its lookup, as DoProcess runs it for each element, on a connection opened the same way.
            IDbConnection conn = AdoHelper.OpenConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + prg.GetParameter("DataBase").Value);
            IDbCommand sel = conn.CreateCommand();
            sel.CommandText = "SELECT [nomdib] FROM [POL_DIB] WHERE [codmun] = ? AND [pol] = ?";
            // Positional parameters for codmun 28 and pol 25. Only the first inserted row matches,
            // so Read succeeds once, the value trims to A1234.dgn, and a second Read returns
            // false.
            foreach (int v in new[] { 28, 25 }) { IDbDataParameter p = sel.CreateParameter(); p.Value = v; sel.Parameters.Add(p); }
            using (IDataReader r = sel.ExecuteReader())
            {
                Assert.True(r.Read());
                Assert.Equal("A1234.dgn", r[0].ToString().Trim());
                Assert.False(r.Read());
            }
            conn.Close();
        }

        [Fact]
        public void IndexBuilderCreatesTheIxMdbTableOnTheServer()
        {
            // The .shp and the .shx get the same header-only bytes, giving a layer with no
            // records.
            string shp = Path.Combine(dir, "casas.shp");
            foreach (string f in new[] { shp, Path.ChangeExtension(shp, ".shx") })
                using (var w = new BinaryWriter(File.Create(f)))
                {   // an empty polygon layer: header only
                    w.Write(new byte[] { 0, 0, 0x27, 0x0A }); w.Write(new byte[20]); w.Write(new byte[] { 0, 0, 0, 50 });
                    w.Write(1000); w.Write(5); w.Write(new byte[64]);
                }
            var dbf = new cDbfFileIO();
            // The .dbf has a CODIGO field and an irecord field; irecord is the field the builder
            // should fall back to.
            Assert.True(dbf.Create(Path.ChangeExtension(shp, ".dbf")));
            dbf.AddField("CODIGO", ePropertyTypes.String, 10, 0);
            dbf.AddField("irecord", ePropertyTypes.Integer, 9, 0);
            dbf.Close();

            // SaveIxMdbFile is private and static, so it is found by reflection and invoked with a
            // null target. Its arguments are the shapefile, the database setting, the new table
            // name and the wanted link field.
            MethodInfo save = typeof(Sib).GetMethod("SaveIxMdbFile", BindingFlags.NonPublic | BindingFlags.Static);
            // No "numero" nor mslink: the link field falls back to irecord.
            Assert.True((bool)save.Invoke(null, new object[] { shp, Setting, "ix_casas", "numero" }));
            using (var c = new OdbcConnection(Dsn))
            {
                c.Open();
                // GROUP_CONCAT in column order turns the table's layout into one string: the link
                // field followed by the four bound columns.
                Assert.Equal("irecord,xLow,yLow,xHigh,yHigh", Scalar(c, "SELECT GROUP_CONCAT(COLUMN_NAME ORDER BY ORDINAL_POSITION) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'ix_casas'"));
                // The first index row of the table names irecord, so the table is indexed on the
                // link field.
                Assert.Equal("irecord", Scalar(c, "SELECT INDEX_NAME FROM INFORMATION_SCHEMA.STATISTICS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'ix_casas'"));
                // Dropped so the next run can create the table again.
                Exec(c, "DROP TABLE ix_casas");
            }
        }
    }
}
