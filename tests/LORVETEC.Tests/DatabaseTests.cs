using System;
using System.Data.Odbc;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    // The local server and its ODBC data source are set up by scripts/test.sh (MariaDB in MSSQL
    // mode, which reads the [bracketed] names of the given SQL; DSN "lorvetec_test").
    public class DatabaseTests
    {
        const string Dsn = "DSN=lorvetec_test;";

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
                foreach (string t in new[] { "GDB_ObjectClasses", "GDB_GeomColumns", "GDB_SpatialRefs", "parcelas" })
                    Exec(c, "DROP TABLE IF EXISTS " + t);
                Exec(c, "CREATE TABLE GDB_ObjectClasses (ID INT, Name VARCHAR(40))");
                Exec(c, "CREATE TABLE GDB_GeomColumns (TableName VARCHAR(40), FieldName VARCHAR(40), ShapeType INT, ExtentLeft DOUBLE, ExtentBottom DOUBLE, ExtentRight DOUBLE, ExtentTop DOUBLE, HasZ BIT, HasM BIT, SRID INT)");
                Exec(c, "CREATE TABLE GDB_SpatialRefs (SRID INT, SRTEXT VARCHAR(200))");
                Exec(c, "CREATE TABLE parcelas (OBJECTID INT, Shape BLOB, nombre VARCHAR(40), area DOUBLE)");
                Exec(c, "INSERT INTO GDB_ObjectClasses VALUES (1, 'parcelas')");
                Exec(c, "INSERT INTO GDB_GeomColumns VALUES ('parcelas', 'Shape', 4, 10, 20, 110, 220, 0, 0, 1)");
                Exec(c, "INSERT INTO parcelas VALUES (3, NULL, 'a', 1.5), (8, NULL, 'b', 2.5)");
            }

            var file = new cGisFile();
            Assert.True(file.Open(Dsn + "Data Source=lorvetec;GmdbFeature=parcelas;", true, false));
            try
            {
                Assert.Equal(eSourceTypes.GmdbFile, file.SourceType);
                Assert.Equal(2, file.Recordset.GetRecordCount());
                Assert.Equal(eShapeFileType.Polygon, file.Recordset.GetShapeType());
                cFieldsDef def = file.GetTableDef();
                Assert.Equal(4, def.Count);
                Assert.Equal(ePropertyTypes.Geometry, def["shape"].Type);
                Assert.Equal(ePropertyTypes.String, def["nombre"].Type);
                Assert.Equal(ePropertyTypes.Double, def["area"].Type);
                Assert.Equal(ePropertyTypes.Integer, def["objectid"].Type);
                Assert.Equal(20, file.pBounds.yLow);
            }
            finally { file.Dispose(); }
        }
    }
}
