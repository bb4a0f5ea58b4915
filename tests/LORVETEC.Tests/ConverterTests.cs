/*
 * Tests two command-line tools through their argument dialogs and their internals: the converter
 * dialog turning a setup file into command arguments and back, the index builder's defaults, its
 * DBF record numbering and its storey-height helper, and the start of both programs. The extern
 * aliases tell apart the two assemblies' cArgsFormDlg classes, which share one full name. Each
 * test gets its own temporary folder, made in the constructor and deleted with its contents in
 * Dispose. Private fields and methods are reached by reflection, so renaming them breaks these
 * tests.
 */
extern alias GisConverter;
extern alias SpatialIndexBuilder;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using Xunit;
using CvDlg = GisConverter::LORVETEC.Controls.cArgsFormDlg;
using SibDlg = SpatialIndexBuilder::LORVETEC.Controls.cArgsFormDlg;
using Sib = SpatialIndexBuilder::LORVETEC.Graphics.Utilities.cSpatialIndexBuilder;

namespace LORVETEC.Tests
{
    public class ConverterTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "conv" + Guid.NewGuid().ToString("N"));
        public ConverterTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Reads a private instance field by name. With a wrong name, GetField returns null and the
        /// call fails with NullReferenceException.
        /// </summary>
        static object Field(object o, string sName)
        {
            return o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        string Setup(string sName, string sBody)
        {
            string sFile = Path.Combine(dir, sName);
            // Wraps the body in the Document root named GisConverter.
            File.WriteAllText(sFile, "<?xml version=\"1.0\"?><Document Name=\"GisConverter\">" + sBody + "</Document>");
            return sFile;
        }

        [Fact]
        public void ConverterSetupFileIsReadIntoTheDialogAndWrittenBack()
        {
            string sSetup = Setup("job.cvgis", "<Source Recursive=\"True\"><SourceName>/d/a.shp</SourceName><SourceName>/d/*.dgn</SourceName></Source>" +
                "<Output Force3D=\"True\" EcfSourceName=\"\" GisFormatter=\"\" OutputType=\"1\" Offset=\"1,2,3\"><OutputName>/o/todo.shp</OutputName></Output>" +
                "<UserParameters SeedFile=\"seed.dgn\" />");
            CvDlg oDlg = new CvDlg(sSetup);
            string[] pArgs = oDlg.GetCommandArgs();
            // The two sources are joined with '+', and Recursive and Force3D become 1.
            // IgnoreCmpxFields and IgnoreNullPoints also appear as 1 although the file does not
            // set them.
            Assert.Equal(new[] { "/d/a.shp+/d/*.dgn", "/o/todo.shp", "OutputType=1", "Offset=1,2,3", "DoRecursive=1", "Force3D=1", "IgnoreCmpxFields=1", "IgnoreNullPoints=1" }, pArgs);
            Assert.Equal("seed.dgn", oDlg.UserParameters["SeedFile"]);

            string sBack = Path.Combine(dir, "back.cvgis");
            // Saving and then reading the copy must give the same arguments and user parameter, so
            // the round trip loses neither.
            Assert.True(oDlg.SaveXmlFile(sBack));
            CvDlg oBack = new CvDlg(sBack);
            Assert.Equal(pArgs, oBack.GetCommandArgs());
            Assert.Equal("seed.dgn", oBack.UserParameters["SeedFile"]);
        }

        [Fact]
        public void ConverterSetupSavedWithNoSourcesKeepsItsOutput()
        {
            CvDlg oDlg = new CvDlg(Setup("none.cvgis", "<Source Recursive=\"True\" />" +
                "<Output Force3D=\"False\" EcfSourceName=\"\" GisFormatter=\"\" OutputType=\"1\" Offset=\"0,0,0\"><OutputName>/o/todo.shp</OutputName></Output>"));
            // A Source with no SourceName leaves the list empty, yet the output name and the
            // output type (index 1) are still loaded.
            Assert.Equal(0, ((ListBox)Field(oDlg, "lstSourceNames")).Items.Count);
            Assert.Equal("/o/todo.shp", ((TextBox)Field(oDlg, "txtOutputName")).Text);
            Assert.Equal(1, ((ComboBox)Field(oDlg, "lstOutputTypes")).SelectedIndex);
        }

        [Fact]
        public void ConverterDialogArgumentRules()
        {
            Assert.False(new CvDlg().CanProcess());          // no source: nothing to convert
            // An empty catalogue file is written so that EcfSourceName names a file that exists,
            // unlike the formatter DLL.
            File.WriteAllText(Path.Combine(dir, "cat.ecf"), "");
            string sSetup = Setup("dgn.cvgis", "<Source><SourceName>/d/a.shp</SourceName></Source>" +
                "<Output Force3D=\"False\" EcfSourceName=\"" + Path.Combine(dir, "cat.ecf") + "\" GisFormatter=\"/none.dll\" OutputType=\"2\" Offset=\"0,0,0\" IgnoreNullPoints=\"False\"><OutputName>/o/x.dgn</OutputName></Output>");
            CvDlg oDlg = new CvDlg(sSetup);
            Assert.True(oDlg.CanProcess());
            // A DGN output holds no complex-field choice; a missing formatter DLL is not passed.
            Assert.Equal(new[] { "/d/a.shp", "/o/x.dgn", "OutputType=2", "Offset=0,0,0", "DoRecursive=0", "Force2D=1", "EcfSourceName=" + Path.Combine(dir, "cat.ecf") }, oDlg.GetCommandArgs());
        }

        [Fact]
        public void IndexBuilderDialogDefaultsAndOverrides()
        {
            SibDlg oDlg = new SibDlg();
            // With nothing changed, the source is every file in the normalized current directory,
            // the tree depth is 10 and only the DBF index is switched on.
            Assert.Equal(new[] { FileHelper.NormalizeDirectory(Environment.CurrentDirectory) + "*.*", "TreeDepth=10", "DoRecursive=0", "DeleteINDEX=0", "CreateIXDBF=1", "CreateIXFTE=0" }, oDlg.GetCommandArgs());
            ((CheckBox)Field(oDlg, "chkCreateIxREC")).Checked = true;
            ((CheckBox)Field(oDlg, "chkCreateIxMDB")).Checked = true;
            ((TextBox)Field(oDlg, "txtOutputDB")).Text = "/x/My DB.ixmdb";
            string[] pArgs = oDlg.GetCommandArgs();
            // The record index is named irecord. The database path is passed as one argument,
            // space included and unquoted. Ticking the database box also enables its frame.
            Assert.Contains("CreateIXREC=irecord", pArgs);
            Assert.Contains("IxMdbPath=/x/My DB.ixmdb", pArgs);
            Assert.True(((GroupBox)Field(oDlg, "frmFrameDB")).Enabled);
        }

        [Fact]
        public void IndexBuilderNumbersDbfRecordsAndDropsTheIndexField()
        {
            string sDbf = Path.Combine(dir, "casas.dbf");
            cDbfFileIO oDbf = new cDbfFileIO();
            Assert.True(oDbf.Create(sDbf));
            oDbf.AddField("NAME", ePropertyTypes.String, 10, 0);
            oDbf.AddField("index", ePropertyTypes.Integer, 0, 0);
            for (int i = 0; i < 3; i++) { oDbf.CreateRecord(); oDbf.SetFieldValue(0, "c" + i); oDbf.SaveRecord(); }
            cFieldsDef oDef = oDbf.GetTableDef();
            oDbf.Close();

            // A .dgn path is refused; a .shp path sharing the DBF's base name is accepted.
            Assert.False(Sib.BuildIndexesFile(Path.Combine(dir, "casas.dgn"), oDef, false, true, true, "irecord"));
            Assert.True(Sib.BuildIndexesFile(Path.ChangeExtension(sDbf, ".shp"), oDef, false, true, true, "irecord"));
            oDbf = new cDbfFileIO();
            oDbf.Open(sDbf, true);
            // Afterwards the old index field is gone, and each record's irecord value equals its
            // 0-based position.
            Assert.Equal(-1, oDbf.IndexOfField("index"));
            for (int i = 0; i < 3; i++) { oDbf.MoveTo(i); Assert.Equal(i, oDbf.GetFieldValue("irecord")); }
            oDbf.Close();
        }

        [Fact]
        public void IndexBuilderZplantaHeightFromStoreys()
        {
            MethodInfo oCalc = typeof(Sib).GetMethod("CalculateZplant", BindingFlags.NonPublic | BindingFlags.Static);
            // Worked: "+II" counts two storeys, 4 + 3 = 7, and the "+BJ" part adds nothing. "I"
            // gives only the 4 m ground floor. "BJ" alone gives 0.
            Assert.Equal(7, oCalc.Invoke(null, new object[] { "+II+BJ" }));     // 4 m ground floor + 3 m each
            Assert.Equal(4, oCalc.Invoke(null, new object[] { "I" }));
            Assert.Equal(0, oCalc.Invoke(null, new object[] { "BJ" }));
        }

        [Fact]
        public void IndexBuilderZplantaSkipsDashAlternatives()
        {
            // "II" or "III" in an old description: only the first storey count is taken.
            MethodInfo oCalc = typeof(Sib).GetMethod("CalculateZplant", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(7, oCalc.Invoke(null, new object[] { "+II-III.A" }));
        }

        [Theory]
        [InlineData(typeof(GisConverter::LORVETEC.Graphics.Utilities.cGisConverter))]
        [InlineData(typeof(Sib))]
        public void ProgramStartRefusesAtTheLicenceCheck(Type tProgram)
        {
            string sShown = null;
            // A Windows Forms timer ticks on the message loop, which the blocking message box
            // keeps running, so the tick can find and close that box.
            Timer oTimer = new Timer();
            oTimer.Interval = 200;
            oTimer.Tick += delegate
            {
                foreach (Form oForm in Application.OpenForms)
                {
                    FieldInfo oText = oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // Records the box's caption and, where the form has a private msgbox_text
                    // field, its text.
                    sShown = oForm.Text + ": " + (oText != null ? oText.GetValue(oForm) : null);
                    oForm.Close();
                    break;
                }
            };
            StringWriter oOut = new StringWriter();
            TextWriter oOld = Console.Out;
            Console.SetOut(oOut);
            oTimer.Start();
            // Main is private and static and is given a source and an output path. Standard output
            // is captured to prove nothing was written, and it is restored in finally for the
            // later tests.
            try { tProgram.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "/d/a.shp", "/o/b.dgn" } }); }
            finally { oTimer.Stop(); Console.SetOut(oOld); }
            Assert.StartsWith("ERROR: No protection dongle", sShown);
            Assert.Equal("", oOut.ToString());                // ended before any work
        }
    }
}
