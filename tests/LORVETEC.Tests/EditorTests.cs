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

        private static bool SplashShown()
        {
            foreach (Form oOpen in Application.OpenForms)
                if (oOpen is cSplashForm && oOpen.Visible) return true;
            return false;
        }

        [Fact]
        public void MainWindowOpensTheWldArgumentAsItsDocument()
        {
            string sFile = WriteWorld();
            using (cMainForm oForm = new cMainForm(sFile, cMainForm.eExecutionModes.Normal))
            {
                oForm.Show();
                // Once loaded, a background thread hides the splash.
                for (int i = 0; i < 250 && SplashShown(); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.False(SplashShown());
                Assert.Equal(1, oForm.mi_Application.Documents.Count);
                cDocument oDocument = oForm.mi_Application.Documents[0];
                Assert.Equal(sFile, oDocument.FileName);
                Assert.True(oDocument.HasViews());
                Assert.Equal(1, oDocument.Workspace.Objects.Count);
                // Its map window's legend lists the object.
                Assert.Equal("pic", oDocument.m_oDocViews[0].MapWindow.Legend.TreeView.Nodes[0].Text);
            }
            // The hidden splash stays open: close it, so later tests find no form of ours.
            foreach (Form oLeft in new System.Collections.ArrayList(Application.OpenForms))
                oLeft.Close();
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
