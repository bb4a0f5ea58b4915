using System;
using System.IO;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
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
    }
}
