/*
 * Tests the cadastre code through its public members: the diagram exporter's checks on a small
 * built parcel, the parcel's XML serialization and the XML dump of a construction record. Parcel
 * builds either a sound or a faulty parcel. The check tests compare the exporter's messages, in
 * order, with the expected Spanish texts. The XML tests load what was written into an XmlDocument
 * and query single nodes by XPath.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using GARVEREX.Cadastre.Diagrams;
using GARVEREX.Catastro;
using Xunit;

namespace LORVETEC.Tests
{
    public class CadastreTests
    {
        /// <summary>
        /// Each call builds a fresh exporter from codes that the texts built in Parcel also use,
        /// such as 1990, 1904, 1807, 3, 6 and 10.
        /// </summary>
        static DiagramExporter Exporter()
        {
            return new DiagramExporter(1990, 1904, 1807, 1810, 3, 6, 10, 9, 11, 7);
        }

        /// <summary>General floor of 100 m2 and floor 1: a home (unit 1) and a 20 m2 yard, or,
        /// faulty, a 30 m2 room with a bad use, the same unit number and no charge.</summary>
        static DiagramParcel Parcel(bool bFaulty)
        {
            DiagramParcel oParcel = new DiagramParcel("1234567AB1234");
            DiagramFloor oGen = new DiagramFloor("gen", 0);
            DiagramPrecinct oSite = new DiagramPrecinct(100, 5, 5);
            oSite.AddText(new DiagramText(1807, "", 5, 5));
            oGen.AddPrecinct(oSite);
            oGen.AddOuterText(new DiagramText(1990, "12,5", 0, -1));
            oGen.AddOuterText(new DiagramText(1904, "CL MAYOR", 0, -2));
            oParcel.AddFloor(oGen);
            DiagramFloor oFloor = new DiagramFloor("1", 1000);
            DiagramPrecinct oHome = new DiagramPrecinct(80, 4, 4);
            oHome.AddText(new DiagramText(3, "V.A", 4, 4));
            oHome.AddText(new DiagramText(6, "1", 4, 4));
            oHome.AddText(new DiagramText(10, "1", 4, 4));
            oFloor.AddPrecinct(oHome);
            // Floor 1 area: sound, 80 + 20 = 100, which equals the general floor's 100 and is not
            // reported; faulty, 80 + 30 = 110, which is greater and yields the area message.
            DiagramPrecinct oOther = new DiagramPrecinct(bFaulty ? 30 : 20, 8, 8);
            oOther.AddText(new DiagramText(3, bFaulty ? "almacen" : "PTO", 8, 8));
            // Only the faulty room repeats the home's "1" text, and in neither version does this
            // room get the code-10 text that the home carries.
            if (bFaulty) oOther.AddText(new DiagramText(6, "1", 8, 8));
            oFloor.AddPrecinct(oOther);
            oParcel.AddFloor(oFloor);
            return oParcel;
        }

        [Fact]
        public void ExporterCheckListsTheFaults()
        {
            // The sound parcel yields no message. The faulty one yields four, in the order use,
            // duplicate unit, missing charge, floor area, and the array comparison checks that
            // order too.
            Assert.Empty(Exporter().Check(Parcel(false)));
            Assert.Equal(new[] {
                "Texto de uso no válido (\"almacen\") en recinto de planta 1.",
                "Número de unidad urbana duplicado (1) en planta 1.",
                "Recinto sin texto de cargo en planta 1.",
                "La planta 1 tiene una superficie gráfica total (" + string.Format("{0:F2}", 110.0)
                    + "m) mayor que la de la planta general (" + string.Format("{0:F2}", 100.0) + "m)." },
                Exporter().Check(Parcel(true)));
            // An exporter built without the codes reports only its configuration fault, even for
            // the sound parcel.
            Assert.Equal(new[] { "Configuración de chequeo incorrecta." }, new DiagramExporter().Check(Parcel(false)));
        }

        [Fact]
        public void ExporterReportsMissingChargeForAnyUseNotStartingWithComun()
        {
            // "V.1.A" sorts after "COMUN", "A.1.A" before it; both need a charge text.
            foreach (string sUse in new[] { "V.1.A", "A.1.A" })
            {
                DiagramParcel oParcel = Parcel(false);
                // Area 0 keeps floor 1 at 100 m2 and unit "2" is new, so the missing code-10 text
                // is the only fault; neither use text is reported as invalid.
                DiagramPrecinct oRoom = new DiagramPrecinct(0, 6, 6);
                oRoom.AddText(new DiagramText(3, sUse, 6, 6));
                oRoom.AddText(new DiagramText(6, "2", 6, 6));
                oParcel.Floors.Last().AddPrecinct(oRoom);
                Assert.Equal(new[] { "Recinto sin texto de cargo en planta 1." }, Exporter().Check(oParcel));
            }
        }

        [Fact]
        public void ParcelWithFloorsAndUnitsExportedAsXml()
        {
            // The file is deleted right after loading, so a failing assert cannot leave it behind.
            string sFile = Path.GetTempFileName();
            Assert.True(Parcel(false).SerializeToXML(sFile));
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(sFile);
            File.Delete(sFile);
            Assert.Equal("1234567AB1234", oDoc.SelectSingleNode("/Parcel/@reference").Value);
            XmlNode oFloor = oDoc.SelectSingleNode("/Parcel/Floors/Floor[@name='1']");
            Assert.Equal("1000", oFloor.Attributes["codebase"].Value);
            Assert.Equal(2, oFloor.SelectNodes("Precincts/Precinct").Count);
            Assert.Equal("1", oFloor.SelectSingleNode("Precincts/Precinct[@area='80']/Texts/Text[@code='6']/@value").Value);
            Assert.Equal("CL MAYOR", oDoc.SelectSingleNode("/Parcel/Floors/Floor[@name='gen']/OuterTexts/OuterText[@code='1904']/@value").Value);
        }

        [Fact]
        public void ConstructionRecordWrittenAsXml()
        {
            Construccion oCons = new Construccion();
            oCons.RefParcela = new Parcela();
            oCons.RefParcela.RefCatastral = "1234567AB1234";
            oCons.RefParcela.CodDelegacion = 48;
            oCons.RefParcela.CodMunicipio = 20;
            oCons.NumeroOrden = 3;
            oCons.RefCargo = new Cargo();
            oCons.RefCargo.NumeroOrden = 2;
            oCons.Bloque = " 1"; oCons.Escalera = "A"; oCons.Planta = "02 "; oCons.Puerta = "B";
            oCons.UsoDestino = "V"; oCons.Superficie = 85;
            XmlDocument oDoc = Write(oCons);
            // The cadastral reference splits after seven characters: "1234567" goes to pc1 and
            // "AB1234" to pc2.
            Assert.Equal("1234567", oDoc.SelectSingleNode("/consce/conseam/idconscat/rcons/pc1").InnerText);
            Assert.Equal("AB1234", oDoc.SelectSingleNode("/consce/conseam/idconscat/rcons/pc2").InnerText);
            Assert.Equal("20", oDoc.SelectSingleNode("/consce/conseam/idconscat/locat/cmc").InnerText);
            // Planta was set to "02 " and comes back as "02", so the trailing blank is trimmed.
            Assert.Equal("02", oDoc.SelectSingleNode("/consce/conseam/dt/lourb/loint/pt").InnerText);
            // The charge's order number, the use and the area land in car, cdes and stl, which
            // join here as "2|V|85".
            Assert.Equal("2|V|85", string.Join("|", new[] { "car", "cdes", "stl" }.Select(n => oDoc.SelectSingleNode("/consce/conseam/dfcons/" + n).InnerText)));
            Assert.Null(oDoc.SelectSingleNode("//cuc"));
            // Marked as a removal, the record is written under conseb with movement type B and
            // order number 3 as noec, and the dt block is gone.
            oCons.EsBaja = true;
            oDoc = Write(oCons);
            Assert.Equal("B", oDoc.SelectSingleNode("/consce/conseb/movb/tmov").InnerText);
            Assert.Equal("3", oDoc.SelectSingleNode("/consce/conseb/idconscat/rcons/noec").InnerText);
            Assert.Null(oDoc.SelectSingleNode("//dt"));
        }

        static XmlDocument Write(Construccion oCons)
        {
            MemoryStream ms = new MemoryStream();
            oCons.VolcarXML(ms);
            // Rewinds the stream that VolcarXML wrote to; otherwise Load would start reading at
            // its end.
            ms.Position = 0;
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(ms);
            return oDoc;
        }
    }
}
