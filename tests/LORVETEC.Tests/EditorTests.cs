using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.Editor;
using Xunit;

namespace LORVETEC.Tests
{
    public class EditorTests
    {
        // A .wld with one picture object, written by the editor's own document.
        private static string WriteWorld()
        {
            string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(sDir);
            string sPicture = Path.Combine(sDir, "pic.png");
            using (Bitmap oBitmap = new Bitmap(4, 4)) oBitmap.Save(sPicture, ImageFormat.Png);
            cDocument oDocument = new cDocument("world", new cMapAliases());
            Assert.NotNull(oDocument.Add(sPicture, true, 0));
            string sFile = Path.Combine(sDir, "world.wld");
            Assert.True(oDocument.Save(sFile));
            return sFile;
        }

        [Fact]
        public void MainWindowOpensTheWldArgumentAsItsDocument()
        {
            string sFile = WriteWorld();
            using (cMainForm oForm = new cMainForm(sFile, cMainForm.eExecutionModes.Normal))
            {
                oForm.Show();
                Application.DoEvents();
                Assert.Equal(1, oForm.mi_Application.Documents.Count);
                cDocument oDocument = oForm.mi_Application.Documents[0];
                Assert.Equal(sFile, oDocument.FileName);
                Assert.True(oDocument.HasViews());
                Assert.Equal(1, oDocument.Workspace.Objects.Count);
            }
        }

        [Fact]
        public void SaveAsWritesAWldThatOpensWithTheSameObjects()
        {
            cDocument oDocument = new cDocument("world", new cMapAliases());
            Assert.True(oDocument.Open(WriteWorld()));
            // What Save As does once its dialog has given the new name.
            oDocument.FileName = Path.Combine(Path.GetDirectoryName(oDocument.FileName), "copy.wld");
            Assert.True(oDocument.Save(oDocument.FileName));
            cDocument oReopened = new cDocument("copy", new cMapAliases());
            Assert.True(oReopened.Open(oDocument.FileName));
            Assert.Equal(1, oReopened.Workspace.Objects.Count);
            Assert.Equal(oDocument.Workspace.Objects[0].SourceName, oReopened.Workspace.Objects[0].SourceName);
        }
    }
}
