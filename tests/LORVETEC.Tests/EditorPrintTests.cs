/*
 * Opens the Editor's main form on a world file made for the test and hands its first map window to
 * each test. One test previews and prints through the print template and checks the PostScript it
 * writes; the other checks the map toolbar's button layout. Timers close modal dialogs so the
 * tests do not wait on a user.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.Editor;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.PrinterEngine;
using Xunit;

namespace LORVETEC.Tests
{
    public class EditorPrintTests
    {
        // The Editor opened on a .wld with one picture; its first map window goes to the job.
        private static void WithEditorMapWindow(Action<cDocument, cMapWndCtrl> oJob)
        {
            // A fresh folder holds a 4 by 4 PNG and the .wld that lists it, so the Editor has one
            // picture to load.
            string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(sDir);
            string sPicture = Path.Combine(sDir, "pic.png"), sFile = Path.Combine(sDir, "world.wld");
            using (Bitmap oBitmap = new Bitmap(4, 4)) oBitmap.Save(sPicture, ImageFormat.Png);
            cDocument oWorld = new cDocument("world", new cMapAliases());
            Assert.NotNull(oWorld.Add(sPicture, true, 0));
            Assert.True(oWorld.Save(sFile));
            try
            {
                using (cMainForm oForm = new cMainForm(sFile, EditorTests.Modes))
                {
                    oForm.Show();
                    // Once loaded, a background thread hides the splash (shown by the first window only).
                    for (int i = 0; i < 250 && Application.OpenForms.OfType<cSplashForm>().Any(f => f.Visible); i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    // The job gets the first document and the map window of its first view while
                    // the form is still open.
                    cDocument oDocument = oForm.mi_Application.Documents[0];
                    oJob(oDocument, oDocument.Views[0].MapWindow);
                }
            }
            finally
            {
                // Application.OpenForms is copied first because closing a form removes it from
                // that collection during the loop. This also closes any splash or dialog a failed
                // job left open.
                foreach (Form oLeft in new System.Collections.ArrayList(Application.OpenForms))
                    oLeft.Close();
            }
        }

        // Archivo > Vista previa, then Imprimir (here to a file), as cMainForm's handlers do with
        // the template the Editor copies to Data/printTemplate.xml.
        [Fact]
        public void PreviewThenPrintPutsTheMapOnTheTemplatePage()
        {
            string sTemplate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "printTemplate.xml");
            string sOutput = Path.GetTempFileName();
            // The printer settings are shared static state, so PrintToFile is switched back off in
            // finally to keep later prints from going to the file.
            PrinterSettings oSettings = cPrinterEngine.ms_oPrinterSettings;
            WithEditorMapWindow(delegate(cDocument oDocument, cMapWndCtrl oMapWnd)
            {
                // The preview dialog (or any other) is closed once it has drawn.
                Timer oTimer = new Timer { Interval = 1000 };
                // Closes only modal forms, one per tick, so the main form stays open;
                // PreviewDocument blocks until its dialog is closed here.
                oTimer.Tick += delegate { foreach (Form oOpen in Application.OpenForms) if (oOpen.Modal) { oOpen.Close(); break; } };
                oTimer.Start();
                oMapWnd.PrinterEngine.PreviewDocument(oDocument.Name, sTemplate, oMapWnd.Camera.IsLookAtAs2D(), oMapWnd.CurrentScale);
                oSettings.PrintToFile = true;
                oSettings.PrintFileName = sOutput;
                try
                {
                    // With PrintToFile set, the output goes to the temp file named above, and
                    // PrintDocument must report success.
                    Assert.True(oMapWnd.PrinterEngine.PrintDocument(oDocument.Name, sTemplate, false, oMapWnd.Camera.IsLookAtAs2D(), oMapWnd.CurrentScale));
                }
                finally
                {
                    oSettings.PrintToFile = false;
                    oTimer.Stop();
                }
            });
            string sPostScript = File.ReadAllText(sOutput);
            File.Delete(sOutput);
            Assert.Contains("%%Pages: 1", sPostScript);
            // The template's one item is the map window, drawn as a picture 190 mm wide (in points).
            Match oImage = Regex.Match(sPostScript, @"\[ (\S+) 0 0 \S+ \S+ \S+ \] concat\s+/cairo_ascii85_file");
            // 190 mm is 190 * 72 / 25.4 = 538.58 points. Precision 0 rounds both values to whole
            // numbers, so the width must round to 539.
            Assert.Equal(190 * 72 / 25.4, double.Parse(oImage.Groups[1].Value, CultureInfo.InvariantCulture), 0);
        }

        [Fact]
        public void MapToolBarButtonsStandInItsOneDockedRow()
        {
            WithEditorMapWindow(delegate(cDocument oDocument, cMapWndCtrl oMapWnd)
            {
                // A button that wrapped to a second row would have its bottom below the toolbar's
                // height; the tooltip text names the failing button.
                foreach (ToolBarButton oButton in oMapWnd.ToolBar.Control.Buttons)
                    if (oButton.Visible)
                        Assert.True(oButton.Rectangle.Bottom <= oMapWnd.ToolBar.Height, oButton.ToolTipText);
            });
        }
    }
}
