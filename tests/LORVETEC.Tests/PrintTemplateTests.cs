/*
 * Exercises the print template code end to end: templates are built in the designer control, saved
 * to temporary files and read back, rendered onto bitmaps, previewed or printed to a PostScript
 * file, and edited through the designer's item list. The static constructor attaches a handler to
 * the static cPrintDocument.OnResolveUserItem event before any test runs, so every test opens
 * templates that hold user items. SaveTemplate and SavePrintableTemplate write the temporary
 * template files that the tests later delete. Render receives two scales: one for fixed edges and
 * one that spreads the sheet over the paper size.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.PrinterEngine;
using Xunit;

namespace LORVETEC.Tests
{
    public class PrintTemplateTests
    {
        /// <summary>
        /// Runs once when the class is first used; because the event is static, the handler stays
        /// attached for every test in the process.
        /// </summary>
        static PrintTemplateTests()
        {
            // Templates open only when the application resolves user items (069 answers null).
            cPrintDocument.OnResolveUserItem += delegate(string sKeyName, string sKeyItem, out IUserItem pUserItem) { pUserItem = null; };
        }

        // One item of each kind, saved by the designer control.
        private static string SaveTemplate(cTemplateDesignerCtrl oCtrl)
        {
            // Items go into the control's own list, so SaveToFile writes exactly these six.
            cTemplateItems oItems = oCtrl.m_oTemplateItems;
            // The first argument is x1 and the fourth is y2, as the copy test's offsets show.
            oItems.CreateLine(100, 10, 20, 50);
            ((cItemRectangle)oItems.Add(ITemplateItem.eTemplateItemTypes.Rectangle, 10, 60, 90, 40)).BackColor = 0x00FF00;
            cItemText oText = (cItemText)oItems.Add(ITemplateItem.eTemplateItemTypes.Text, 10, 110, 90, 20);
            oText.SourceText = "Título";
            oText.Alignment = eAlignmentTypes.LeftTop;
            oText.Editable = true;
            ((cItemPicture)oItems.Add(ITemplateItem.eTemplateItemTypes.Picture, 110, 60, 80, 80)).ImageFile = "logo.png";
            // This flag pattern pins the left and right edges, as the expected values in
            // PageRectangleFollowsThePaperExceptFixedEdges show.
            oItems.Add(ITemplateItem.eTemplateItemTypes.Scale, 10, 140, 60, 10).FixedRectangle = new RectangleB(true, false, true, false);
            cItemUser oUser = (cItemUser)oItems.Add(ITemplateItem.eTemplateItemTypes.UserItem, 10, 160, 190, 120);
            oUser.KeyName = "MapWindow";
            oUser.KeyItem = "1";
            // The caller owns the returned file and deletes it.
            string sFile = Path.GetTempFileName();
            Assert.True(oCtrl.SaveToFile(sFile));
            return sFile;
        }

        /// <summary>
        /// Items are compared by their serialized XML text, so a read-back item matches only if
        /// every saved attribute survives.
        /// </summary>
        private static string ToXml(ITemplateItem oItem)
        {
            StringWriter oText = new StringWriter();
            XmlTextWriter oWriter = new XmlTextWriter(oText);
            oItem.Serialize(oWriter, true);
            // Flush pushes any buffered output into the StringWriter before its text is read.
            oWriter.Flush();
            return oText.ToString();
        }

        [Fact]
        public void TemplateWithEachItemKindReadsBackEqual()
        {
            using (cTemplateDesignerCtrl oCtrl = new cTemplateDesignerCtrl())
            {
                string sFile = SaveTemplate(oCtrl);
                cTemplateItems oRead = new cTemplateItems(null);
                Assert.True(cTemplateDesignerCtrl.OpenFromFile(sFile, null, oRead));
                // Six is one item of each kind written by SaveTemplate: line, rectangle, text,
                // picture, scale and user item.
                Assert.Equal(6, oRead.Count);
                for (int i = 0; i < oRead.Count; i++)
                    Assert.Equal(ToXml(oCtrl.m_oTemplateItems[i]), ToXml(oRead[i]));
                File.Delete(sFile);
            }
        }

        [Fact]
        public void PageRectangleFollowsThePaperExceptFixedEdges()
        {
            cTemplateItems oItems = new cTemplateItems(null);
            ITemplateItem oFree = oItems.Add(ITemplateItem.eTemplateItemTypes.Rectangle, 10, 20, 100, 50);
            ITemplateItem oPinned = oItems.Add(ITemplateItem.eTemplateItemTypes.Rectangle, 10, 20, 100, 50);
            oPinned.FixedRectangle = new RectangleB(true, false, true, false);
            // An A3 sheet printed as cPrinterEngine does: 3.937 units per mm for fixed edges, the
            // sheet spread over 210 x 297 mm for the others.
            Rectangle oSheet = new Rectangle(0, 0, 1169, 1654);
            // The bitmap only supplies a Graphics object; the assertions read the rectangles
            // computed during Render, not pixels.
            using (Bitmap oBitmap = new Bitmap(100, 100))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
                oItems.Render(IPrinterGraphics.CreateGraphics(g), new PrintPageEventArgs(g, oSheet, oSheet, null), true, false,
                              new SizeF(3.937f, 3.937f), new SizeF(oSheet.Width / 210f, oSheet.Height / 297f));
            // The free item uses the paper scale: left 10 × 1169/210 ≈ 55.7 → 55, top 20 ×
            // 1654/297 ≈ 111.4 → 111, right 110 × 5.567 ≈ 612.4 → 612, bottom 70 × 5.569 ≈ 389.8 →
            // 389, so fractions are dropped.
            Assert.Equal(Rectangle.FromLTRB(55, 111, 612, 389), oItems.m_oDocument.GetPageSystemRectangle(oFree));
            // Pinned left and right use 3.937 per mm: 10 × 3.937 ≈ 39.4 → 39 and 110 × 3.937 ≈
            // 433.1 → 433, while top and bottom match the free item.
            Assert.Equal(Rectangle.FromLTRB(39, 111, 433, 389), oItems.m_oDocument.GetPageSystemRectangle(oPinned));
        }

        // A green filled rectangle (10,60)-(100,100) mm and a line, saved by the designer control.
        private static string SavePrintableTemplate()
        {
            using (cTemplateDesignerCtrl oCtrl = new cTemplateDesignerCtrl())
            {
                // The line runs from (10,40) to (200,280). At x = 150 it is near y = 217, well
                // away from the white probe at (150,20).
                oCtrl.m_oTemplateItems.CreateLine(10, 40, 200, 280);
                cItemRectangle oRect = (cItemRectangle)oCtrl.m_oTemplateItems.Add(ITemplateItem.eTemplateItemTypes.Rectangle, 10, 60, 90, 40);
                oRect.BackColor = 0x00FF00;
                // The rectangle must be opaque for the preview to contain lime pixels.
                oRect.Transparent = false;
                string sFile = Path.GetTempFileName();
                Assert.True(oCtrl.SaveToFile(sFile));
                return sFile;
            }
        }

        // The preview's run (PreviewDocument without its dialog) under Mono needs the CUPS queue
        // of scripts/printer.sh.
        [Fact]
        public void PreviewPageShowsTheTemplateItems()
        {
            string sFile = SavePrintableTemplate();
            cPrinterEngine oEngine = new cPrinterEngine();
            Assert.True(oEngine.PushPrintDocumentState(null, "t", sFile, false, false, 0));
            PreviewPrintController oController = new PreviewPrintController();
            // Replacing the controller makes Print render the pages into images instead of sending
            // them to a printer.
            oEngine.TemplateItems.m_oDocument.PrintController = oController;
            oEngine.TemplateItems.m_oDocument.Print();
            // The state is popped only after Print has finished, so the pushed template stays in
            // place for the whole print run.
            oEngine.PopsPrintDocumentState();
            Bitmap oPage = (Bitmap)oController.GetPreviewPageInfo()[0].Image;
            // The probe at 55 mm, 80 mm falls inside the rectangle (x 10..100, y 60..100). The
            // probe is placed as a fraction of the page size, so it does not depend on the preview
            // resolution.
            Assert.Equal(Color.Lime.ToArgb(), oPage.GetPixel(oPage.Width * 55 / 210, oPage.Height * 80 / 297).ToArgb());
            Assert.Equal(Color.White.ToArgb(), oPage.GetPixel(oPage.Width * 150 / 210, oPage.Height * 20 / 297).ToArgb());
            File.Delete(sFile);
        }

        [Fact]
        public void PrintToFileWritesThePage()
        {
            string sFile = SavePrintableTemplate(), sOutput = Path.GetTempFileName();
            // These settings are static and shared, so PrintToFile is reset in the finally block.
            PrinterSettings oSettings = cPrinterEngine.ms_oPrinterSettings;
            Assert.True(oSettings.IsValid);   // else PrintDocument would stop on a message box
            oSettings.PrintToFile = true;
            oSettings.PrintFileName = sOutput;
            try
            {
                Assert.True(new cPrinterEngine().PrintDocument("t", sFile, false));
            }
            finally
            {
                oSettings.PrintToFile = false;
            }
            string sPostScript = File.ReadAllText(sOutput);
            // "%%Pages: 1" confirms a single page; "0 1 0 rg" is the pure green fill written as
            // red, green and blue operands.
            Assert.Contains("%%Pages: 1", sPostScript);
            Assert.Contains("0 1 0 rg", sPostScript);
            File.Delete(sFile);
            File.Delete(sOutput);
        }

        [Fact]
        public void DesignerCopyAndClearKeepTheListAndTheLinePlace()
        {
            using (cTemplateDesignerCtrl oCtrl = new cTemplateDesignerCtrl())
            {
                oCtrl.m_oTemplateItems.CreateLine(100, 10, 20, 50);
                ComboBox oList = (ComboBox)oCtrl.Controls["lstTemplateItems"];
                Assert.True(oCtrl.CopyItems(false));
                Assert.Equal(2, oList.Items.Count);
                // The copy is shifted by two grid steps on both axes; with grid size G, x1 becomes
                // 100 + 2G.
                int iOffset = 2 * oCtrl.m_oTemplateItems.m_oContext.GridSize;
                cItemLine oCopy = (cItemLine)oCtrl.m_oTemplateItems[1];
                Assert.Equal(100 + iOffset, oCopy.x1);
                Assert.Equal(50 + iOffset, oCopy.y2);
                oCtrl.ClearItems(false);
                Assert.Empty(oList.Items);
            }
        }

        // A picture whose file changes is drawn from the new file, and one not stretched stays
        // inside its slot.
        [Fact]
        public void PictureRedrawsANewFileAndFitsItsSlot()
        {
            // The ".png" suffix names a new path next to each temporary file; only these two paths
            // are deleted at the end.
            string sRed = Path.GetTempFileName() + ".png", sBlue = Path.GetTempFileName() + ".png";
            using (Bitmap oImg = new Bitmap(40, 10)) { using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oImg)) g.Clear(Color.Red); oImg.Save(sRed); }
            using (Bitmap oImg = new Bitmap(40, 10)) { using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oImg)) g.Clear(Color.Blue); oImg.Save(sBlue); }
            cTemplateItems oItems = new cTemplateItems(null);
            cItemPicture oPicture = (cItemPicture)oItems.Add(ITemplateItem.eTemplateItemTypes.Picture, 0, 0, 20, 10);
            oPicture.ImageFile = sRed;
            oPicture.Stretch = false;
            Rectangle oSheet = new Rectangle(0, 0, 100, 100);
            using (Bitmap oPage = new Bitmap(100, 100))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oPage))
            {
                // The page is cleared before each pass, so it ends up showing only the second
                // render.
                foreach (string sFile in new[] { sRed, sBlue })
                {
                    // Changing the source between passes requires the picture to load the new file
                    // rather than reuse the red image it drew first.
                    oPicture.ContextValue = sFile;
                    g.Clear(Color.White);
                    oItems.Render(IPrinterGraphics.CreateGraphics(g), new PrintPageEventArgs(g, oSheet, oSheet, null), true, false,
                                  new SizeF(1f, 1f), new SizeF(1f, 1f));
                }
                Rectangle rc = oItems.m_oDocument.GetPageSystemRectangle(oPicture);
                Assert.Equal(Color.Blue.ToArgb(), oPage.GetPixel(rc.Left + 2, rc.Top + 1).ToArgb());
                // The 40×10 image goes into a 20-unit-wide slot and is not stretched; the pixel
                // just right of the slot must stay white.
                Assert.Equal(Color.White.ToArgb(), oPage.GetPixel(rc.Right + 2, rc.Top + 1).ToArgb());
            }
            oPicture.Dispose();
            File.Delete(sRed);
            File.Delete(sBlue);
        }

        [Fact]
        public void TextPageIsCleanRightAfterInitialize()
        {
            cTemplateItems oItems = new cTemplateItems(null);
            cItemText oText = (cItemText)oItems.Add(ITemplateItem.eTemplateItemTypes.Text, 10, 110, 90, 20);
            oText.SourceText = "Título";
            cTemplateTextPage oPage = new cTemplateTextPage(oText);
            // Loading the item's values into the page must not count as an edit.
            oPage.Initialize();
            Assert.False(oPage.IsDirty());
        }

        [Fact]
        public void DesignerOpensTemplateAndListsItsItems()
        {
            string sFile;
            // The first control only saves and is disposed; a fresh control then opens the file,
            // so nothing carries over in memory.
            using (cTemplateDesignerCtrl oCtrl = new cTemplateDesignerCtrl())
                sFile = SaveTemplate(oCtrl);
            using (cTemplateDesignerCtrl oCtrl = new cTemplateDesignerCtrl())
            {
                string sActive = null;
                oCtrl.OnActiveDocumentChanged += delegate(string s) { sActive = s; };
                Assert.True(oCtrl.OpenFromFile(sFile));
                ComboBox oList = (ComboBox)oCtrl.Controls["lstTemplateItems"];
                Assert.Equal(6, oList.Items.Count);
                // List entries are the item names, in the same order as the items.
                Assert.Equal(oCtrl.m_oTemplateItems[5].Name, oList.Items[5]);
                Assert.Equal(sFile, sActive);
                Assert.False(oCtrl.IsModified);
            }
            File.Delete(sFile);
        }
    }
}
