/*
 * Drives the map editor's main window and documents under Windows Forms: starting the program,
 * menu commands, toolbar layout, closing, saving and opening .wld files. WriteWorld makes a fresh
 * world file holding one small picture. StartForm opens the main window on such a file and waits
 * for the splash to hide. CloseLeftForms shuts the forms that remain. Modal dialogs opened by a
 * command are answered by a timer whose Tick runs on the loop that the dialog itself pumps;
 * setting a modal form's DialogResult closes it. Private menu handlers are called by reflection
 * with a null sender and null arguments.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.Editor;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    public class EditorTests
    {
        // The mode cEditorMain starts the main window with.
        internal const cMainForm.eExecutionModes Modes = cMainForm.eExecutionModes.LocatorVisible | cMainForm.eExecutionModes.SelectorVisible | cMainForm.eExecutionModes.EditorEnabled;

        // A .wld with one picture object, written by the editor's own document.
        private static string WriteWorld()
        {
            // Each call uses a new random folder, so no two tests share a world file.
            string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(sDir);
            string sPicture = Path.Combine(sDir, "pic.png");
            using (Bitmap oBitmap = new Bitmap(4, 4)) oBitmap.Save(sPicture, ImageFormat.Png);
            cDocument oDocument = new cDocument("world", new cMapAliases());
            Assert.NotNull(oDocument.Add(sPicture, true, 0));
            string sFile = Path.Combine(sDir, "world.wld");
            // The document's own Save writes the file, so it has the format that Open reads.
            Assert.True(oDocument.Save(sFile));
            return sFile;
        }

        /// <summary>
        /// True while any open cSplashForm is still visible.
        /// </summary>
        private static bool SplashShown()
        {
            foreach (Form oOpen in Application.OpenForms)
                if (oOpen is cSplashForm && oOpen.Visible) return true;
            return false;
        }

        private static cMainForm StartForm(string sFile)
        {
            cMainForm oForm = new cMainForm(sFile, Modes);
            oForm.Show();
            // Once loaded, a background thread hides the splash.
            for (int i = 0; i < 250 && SplashShown(); i++)
            {
                // Up to 250 rounds of 20 ms, about five seconds, pumping messages so the form can
                // load and the splash can be hidden.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // If the splash is still shown after that wait, the test fails instead of going on.
            Assert.False(SplashShown());
            return oForm;
        }

        // The hidden splash stays open: close it, so later tests find no form of ours.
        private static void CloseLeftForms()
        {
            // Copies the list first, because closing a form removes it from Application.OpenForms
            // while the list is being walked.
            foreach (Form oLeft in new ArrayList(Application.OpenForms))
                oLeft.Close();
        }

        [Fact]
        public void ProgramStartShowsTheGeoprocessorAndNoSinglePaneItems()
        {
            string[] sTools = null;
            Timer oTimer = new Timer { Interval = 200 };
            oTimer.Tick += delegate
            {
                foreach (Form oOpen in Application.OpenForms)
                    if (oOpen is cMainForm && !SplashShown())
                    {
                        // Stops at once so a later tick cannot touch the disposed form. The
                        // visible items of the second top-level menu are read before disposing,
                        // which lets the entry point below return.
                        oTimer.Stop();
                        sTools = oOpen.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Where(m => m.Visible).Select(m => m.Text).ToArray();
                        oOpen.Dispose();
                        break;
                    }
            };
            oTimer.Start();
            // Runs the program's own entry point with the world file as its only argument; the
            // call blocks until the main form goes away.
            try { typeof(cMainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { WriteWorld() } }); }
            finally { oTimer.Stop(); CloseLeftForms(); }
            // Of the four pane items, &Geoprocesador must be visible and the other three hidden;
            // Intersect keeps only the visible ones.
            Assert.Equal(new[] { "&Geoprocesador" }, sTools.Intersect(new[] { "&Geoprocesador", "&Leyenda", "&Selector", "L&ocalizador" }));
        }

        [Fact]
        public void AddSphereAddsItToTheDocumentAndOpensItsPages()
        {
            using (cMainForm oForm = StartForm(WriteWorld()))
            {
                Form oSheet = null;
                Timer oTimer = new Timer { Interval = 200 };
                oTimer.Tick += delegate
                {
                    // The document chosen is accepted; the pages (or a message box) are closed.
                    foreach (Form oOpen in new ArrayList(Application.OpenForms))
                        if (oOpen.Modal)
                        {
                            // The property sheet is remembered to show that the command opened it.
                            // Every modal form except the document list is cancelled.
                            if (oOpen is cPropertySheet) oSheet = oOpen;
                            oOpen.DialogResult = oOpen is LORVETEC.Forms.ListDocumentsDlg ? DialogResult.OK : DialogResult.Cancel;
                        }
                };
                oTimer.Start();
                try { typeof(cMainForm).GetMethod("mnuOpenQDRC_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { null, null }); }
                finally { oTimer.Stop(); }
                Assert.NotNull(oSheet);
                cDocument oDocument = oForm.mi_Application.Documents[0];
                // The picture keeps index 0, so the added sphere is object 1, and it heads the
                // legend tree.
                c3dQuadric oSphere = Assert.IsType<c3dQuadric>(oDocument.Workspace.Objects[1]);
                Assert.Equal(oSphere.Name, oDocument.m_oDocViews[0].MapWindow.Legend.TreeView.Nodes[0].Text);
            }
            CloseLeftForms();
        }

        [Fact]
        public void AliasDialogCopiesTheAliasesIntoTheOpenDocuments()
        {
            using (cMainForm oForm = StartForm(WriteWorld()))
            {
                Timer oTimer = new Timer { Interval = 200 };
                oTimer.Tick += delegate
                {
                    foreach (Form oOpen in new ArrayList(Application.OpenForms))
                        if (oOpen is cMapAliasesDlg && oOpen.Modal) oOpen.DialogResult = DialogResult.OK;
                };
                oTimer.Start();
                try { typeof(cMainForm).GetMethod("mnuAliasSettings_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { null, null }); }
                finally { oTimer.Stop(); }
                cMapAliases oAliases = oForm.mi_Application.Documents[0].Workspace.Aliases;
                // After OK, the document's workspace must hold aliases, as many as the application
                // has.
                Assert.NotEmpty(oAliases.Keys);
                Assert.Equal(oForm.mi_Application.Aliases.Count, oAliases.Count);
            }
            CloseLeftForms();
        }

        [Fact]
        public void MainToolbarButtonsStandInOneRowWhereAClickReachesThem()
        {
            using (cMainForm oForm = StartForm(null))
            {
                ToolBar oBar = oForm.MainToolBar;
                ToolBarButton[] oButtons = oBar.Buttons.Cast<ToolBarButton>().Where(b => b.Style != ToolBarButtonStyle.Separator).ToArray();
                // With separators left out, 16 real buttons remain.
                Assert.Equal(16, oButtons.Length);
                // All buttons share one Top, so none has wrapped onto a second row.
                Assert.Single(oButtons.Select(b => b.Rectangle.Top).Distinct());
                foreach (ToolBarButton oButton in oButtons)
                {
                    Assert.NotEqual("", oButton.ToolTipText);
                    Rectangle r = oButton.Rectangle;
                    // Hit-tests each button's centre in form coordinates, with the toolbar's
                    // offset added. Getting the toolbar itself back means that no other visible
                    // control covers the button.
                    Assert.Same(oBar, oForm.GetChildAtPoint(new Point(oBar.Left + (r.Left + r.Right) / 2, oBar.Top + (r.Top + r.Bottom) / 2), GetChildAtPointSkip.Invisible));
                }
            }
            CloseLeftForms();
        }

        [Fact]
        public void MainWindowOpensTheWldArgumentAsItsDocument()
        {
            string sFile = WriteWorld();
            using (cMainForm oForm = StartForm(sFile))
            {
                Assert.Equal(1, oForm.mi_Application.Documents.Count);
                cDocument oDocument = oForm.mi_Application.Documents[0];
                // The document keeps the argument's path as its file name, and the legend names
                // the object after the picture file without its extension.
                Assert.Equal(sFile, oDocument.FileName);
                Assert.True(oDocument.HasViews());
                Assert.Equal(1, oDocument.Workspace.Objects.Count);
                // Its map window's legend lists the object.
                Assert.Equal("pic", oDocument.m_oDocViews[0].MapWindow.Legend.TreeView.Nodes[0].Text);
            }
            CloseLeftForms();
        }

        [Fact]
        public void ClosingAModifiedDocumentWhoseSaveFailsKeepsItAndItsWindowOpen()
        {
            string sFile = WriteWorld();
            using (cMainForm oForm = StartForm(sFile))
            {
                cDocument oDocument = oForm.mi_Application.Documents[0];
                // Marked as modified so that closing the window goes through the save.
                oDocument.IsDirty = true;
                oDocument.RemoveFileOnDestroy = false;
                // Its folder would be inside a file, so the save cannot write it.
                oDocument.FileName = Path.Combine(sFile, "world.wld");
                cDocumentForm oDocForm = oDocument.m_oDocViews[0].Form;
                Timer oTimer = new Timer { Interval = 200 };
                oTimer.Tick += delegate
                {
                    // Yes to closing and to saving, OK to any error.
                    foreach (Form oOpen in new ArrayList(Application.OpenForms))
                        if (oOpen.Modal) oOpen.DialogResult = DialogResult.Yes;
                };
                oTimer.Start();
                // Close waits while the timer answers each modal box. The failed save must cancel
                // the close and keep the document, its window and its view.
                try { oDocForm.Close(); }
                finally { oTimer.Stop(); }
                Assert.True(oForm.mi_Application.Documents.Contains(oDocument));
                Assert.NotNull(oDocument.Workspace);
                Assert.False(oDocForm.IsDisposed);
                Assert.NotNull(oDocForm.DocumentView);
                oDocument.IsDirty = false;
                // Without changes the same close takes the document and its window away.
                oTimer.Start();
                // The timer is started again because it was stopped after the first close.
                try { oDocForm.Close(); }
                finally { oTimer.Stop(); }
                Assert.False(oForm.mi_Application.Documents.Contains(oDocument));
                // This time the close removes the document and detaches the view from the form.
                Assert.Null(oDocForm.DocumentView);
            }
            CloseLeftForms();
        }

        [Fact]
        public void SaveAsWritesAWldThatOpensWithTheSameObjects()
        {
            cDocument oDocument = new cDocument("world", new cMapAliases());
            Assert.True(oDocument.Open(WriteWorld()));
            // What Save As does once its dialog has given the new name.
            oDocument.FileName = Path.Combine(Path.GetDirectoryName(oDocument.FileName), "copy.wld");
            // Saving under the new name and reopening the file in a fresh document must give the
            // same single object from the same source.
            Assert.True(oDocument.Save(oDocument.FileName));
            cDocument oReopened = new cDocument("copy", new cMapAliases());
            Assert.True(oReopened.Open(oDocument.FileName));
            Assert.Equal(1, oReopened.Workspace.Objects.Count);
            Assert.Equal(oDocument.Workspace.Objects[0].SourceName, oReopened.Workspace.Objects[0].SourceName);
        }

        [Fact]
        public void OpenTakesAWldNamedWithoutADirectory()
        {
            string sFile = WriteWorld();
            string sCurrentDir = Directory.GetCurrentDirectory();
            // The current directory belongs to the whole process, so it is restored in finally
            // whatever the asserts do.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(sFile));
            try
            {
                cDocument oDocument = new cDocument("world", new cMapAliases());
                // A bare file name is resolved against the current directory set above.
                Assert.True(oDocument.Open("world.wld"));
                Assert.Equal(1, oDocument.Workspace.Objects.Count);
                // Opening again first closes the document opened by that name.
                Assert.True(oDocument.Open("world.wld"));
            }
            finally { Directory.SetCurrentDirectory(sCurrentDir); }
        }

        [Fact]
        public void DocumentListTakesTheShortEpsgCodeOfATerrainServer()
        {
            using (cMainForm oForm = StartForm(WriteWorld()))
            using (LORVETEC.Forms.ListDocumentsDlg oDlg = new LORVETEC.Forms.ListDocumentsDlg(oForm,
                new[] { "RasterServerType=WmsService;RmtHost=http://127.0.0.1:18181/wms;SystemReference=EPSG:4326" }, true))
            {
                // After construction, the private field m_eInputObjSRS must hold 4326, taken from
                // the SystemReference part "EPSG:4326" of the service description.
                Assert.Equal(4326, typeof(LORVETEC.Forms.ListDocumentsDlg).GetField("m_eInputObjSRS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oDlg));
            }
            CloseLeftForms();
        }
    }
}
