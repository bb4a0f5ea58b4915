using System;
using System.IO;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    public class GisFileTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "gis" + Guid.NewGuid().ToString("N"));
        public GisFileTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void DbfTableIsCreatedWrittenAndReadBack()
        {
            string name = Path.Combine(dir, "t.dbf");
            var dbf = new cDbfFileIO();
            Assert.True(dbf.Create(name));
            dbf.AddField("NAME", ePropertyTypes.String, 20, 0);
            dbf.AddField("AREA", ePropertyTypes.Double, 12, 3);
            for (int i = 0; i < 2; i++)
            {
                Assert.True(dbf.CreateRecord());
                dbf.SetFieldValue("NAME", "parcela ñ" + i);
                dbf.SetFieldValue(1, 10.5 * (i + 1));
                Assert.True(dbf.SaveRecord());
            }
            dbf.AppendField("CODE", ePropertyTypes.Integer, 0, 0);   // restructures, keeps rows
            dbf.MoveTo(1); dbf.EditRecord(); dbf.SetFieldValue("code", 7); dbf.SaveRecord();
            dbf.Close();

            dbf = new cDbfFileIO();
            Assert.True(dbf.Open(name, true));
            Assert.Equal(2, dbf.GetRecordCount());
            cFieldsDef def = dbf.GetTableDef();
            Assert.Equal(3, def.Count);
            Assert.Equal(ePropertyTypes.Double, def["area"].Type);
            Assert.Equal(3, def.Index("CODE"));
            Assert.Null(def["missing"]);
            dbf.MoveTo(1);
            Assert.Equal("parcela ñ1", dbf.GetFieldValue(0));
            Assert.Equal(21.0, dbf.GetFieldValue(1));
            Assert.Equal(7, dbf.GetFieldValue(2));
            Assert.False(dbf.EditRecord());                          // read-only
            dbf.Close();
        }
    }
}
