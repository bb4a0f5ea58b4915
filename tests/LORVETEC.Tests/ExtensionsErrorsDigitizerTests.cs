/*
 * Finds and creates map extensions from the bin/Extensions folder and then checks two of them
 * directly. The errors manager's filter chain takes a list of error items and keeps those that the
 * enabled filters and the manager's OnFilterError hook let through. The digitizer's undo buffer
 * records edits, either as separate entries or grouped under a head step. When attached to a map
 * window, the digitizer becomes the window's editor provider and shows each edit as an undo or
 * redo menu entry. The FileUtils helpers are reached by reflection inside the errors manager's
 * assembly.
 */
extern alias Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;
using EM = Extensions::LORVETEC.Controls.MapEngine.Extensions;

namespace LORVETEC.Tests
{
    /// <summary>Map extensions, second group: 016 errors manager, 055 digitizer.</summary>
    public class ExtensionsErrorsDigitizerTests
    {
        /// <summary>
        /// CodeBase is a URI, so LocalPath turns it into a file path; the folder is three levels
        /// above the test assembly's folder, then bin/Extensions.
        /// </summary>
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsErrorsDigitizerTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

        [Fact]
        public void HostFindsAndCreatesExtensionsFromBinExtensions()
        {
            // No host is passed here; the test expects the extensions to be created without one.
            cMapExtensions oExtensions = new cMapExtensions(null, Dir);
            // The indexer is queried with the extension's full type name.
            IMapExtension oErrors = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cErrorsManager"];
            Assert.NotNull(oErrors);
            Assert.Equal("Manager de Errores.", oErrors.GetExtensionName());
            IMapExtension oDigitizer = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cDigitalizer"];
            Assert.NotNull(oDigitizer);
            Assert.Equal("Digitalizador", oDigitizer.GetExtensionName());
            oExtensions.Dispose();
        }

        /// <summary>
        /// Only the code matters to the filters tested here; the other fields are left null or
        /// default, and every item is in the Normal state.
        /// </summary>
        static cEcfConfiguration.cErrorItem Error(int iCode)
        {
            return new cEcfConfiguration.cErrorItem(null, iCode, cEcfConfiguration.cErrorsHandler.eErrorStates.Normal, new tPoint3D(), null, null);
        }

        /// <summary>The filter chain: a disabled filter lets all pass, an enabled code filter keeps the exact code,
        /// and the errors manager's OnFilterError hook has the last word.</summary>
        [Fact]
        public void ErrorsManagerCodeFilterChain()
        {
            EM.cErrorsManager oManager = new EM.cErrorsManager();
            EM.cFiltersManager oFilters = new EM.cFiltersManager(oManager);
            EM.cCodeFilter oCode = new EM.cCodeFilter();
            oCode.Manager = oFilters;
            oCode.Code = 61603;
            oFilters.Filters.Add(oCode);
            List<cEcfConfiguration.cErrorItem> lErrors = new List<cEcfConfiguration.cErrorItem>(new[] { Error(61603), Error(60001) });

            // A new code filter starts disabled, so both errors pass.
            Assert.Equal(2, oFilters.Filter(lErrors).Count);
            oCode.Enabled = true;
            // Once enabled, only the error with exactly 61603 is kept, and it is the same instance
            // as in the input list.
            Assert.Equal(new[] { lErrors[0] }, oFilters.Filter(lErrors));
            // The hook gets the chain's verdict by ref; OR-ing it keeps what already passed and
            // lets 60001 through, so the hook overrides the code filter's rejection.
            oManager.OnFilterError += delegate (object o, cEcfConfiguration.cErrorItem e, ref bool b) { b = b || e.Code == 60001; };
            Assert.Equal(2, oFilters.Filter(lErrors).Count);
            // A null list gives an empty result rather than an exception.
            Assert.Empty(oFilters.Filter(null));
        }

        /// <summary>Digitizer undo buffer: while grouping, later steps hang on the first one's chain; undoing
        /// the group runs every step of the chain, each telling the map window its elements changed.</summary>
        [Fact]
        public void DigitizerUndoBufferGroupsOperations()
        {
            // A dummy entry at index 0 sits ahead of the group, so the group head lands at index
            // 1.
            EM.IOperations oUndo = new EM.IOperations();
            oUndo.Add(new EM.cDummyOperation());
            oUndo.EnableGroupOperations = true;
            EM.IOperation oHead = new EM.cUpdateOperation(eUserToolTypes.None, "Unir", new IMemRecordset(), new cParts[0]);
            EM.IOperation oChild = new EM.cUpdateOperation(eUserToolTypes.None, "Unir", new IMemRecordset(), new cParts[0]);
            // While grouping, the first Add returns the new entry's index and each later Add
            // returns -1, because it is hung on the head's chain instead of becoming an entry.
            Assert.Equal(1, oUndo.Add(oHead));
            Assert.Equal(-1, oUndo.Add(oChild));
            oUndo.EnableGroupOperations = false;
            // Two entries: the dummy and the group head; the child is not counted.
            Assert.Equal(2, oUndo.Count);
            Assert.Same(oChild, oHead.ChildOperation);
            Assert.True(oUndo.HasDummyOperations());

            int n = 0;
            cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI");
            oMapWnd.OnModifiedElements += delegate (IMemRecordset r, eGeometryStates e) { n++; };
            // Undoing the head runs head and child, and each raises OnModifiedElements once, so n
            // reaches 2.
            oUndo[1].ExecuteUndo(oMapWnd);
            Assert.Equal(2, n);
        }

        /// <summary>A group is undone newest step first and redone in recorded order; a group purged for
        /// a file goes when any of its steps, not only the head, belongs to that file.</summary>
        [Fact]
        public void DigitizerRedoesAGroupInOrderAndPurgesItByAnyStep()
        {
            // Two distinct recordsets, so the order of the events tells which step ran.
            IMemRecordset oFirst = new IMemRecordset(), oSecond = new IMemRecordset();
            EM.IOperations oUndo = new EM.IOperations();
            oUndo.EnableGroupOperations = true;
            // No dummy here, so this group's head is at index 0.
            oUndo.Add(new EM.cUpdateOperation(eUserToolTypes.None, "Mover", oFirst, new cParts[0]));
            oUndo.Add(new EM.cUpdateOperation(eUserToolTypes.None, "Mover", oSecond, new cParts[0]));
            oUndo.EnableGroupOperations = false;

            List<IMemRecordset> lOrder = new List<IMemRecordset>();
            cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI");
            oMapWnd.OnModifiedElements += delegate (IMemRecordset r, eGeometryStates e) { lOrder.Add(r); };
            oUndo[0].ExecuteUndo(oMapWnd);
            // Undo runs the newest step first: the second recordset, then the first.
            Assert.Equal(new[] { oSecond, oFirst }, lOrder);
            lOrder.Clear();
            oUndo[0].ExecuteRedo(oMapWnd);
            Assert.Equal(new[] { oFirst, oSecond }, lOrder);

            // Only the second step of the next group works on a recordset owned by this file.
            cGisFile oFile = new cGisFile(new cElements(), false, new cFieldsDef(), false);
            IMemRecordset oOfFile = new IMemRecordset();
            oOfFile.OwnerFile = oFile;
            oUndo.EnableGroupOperations = true;
            oUndo.Add(new EM.cUpdateOperation(eUserToolTypes.None, "Mover", new IMemRecordset(), new cParts[0]));
            oUndo.Add(new EM.cUpdateOperation(eUserToolTypes.None, "Mover", oOfFile, new cParts[0]));
            oUndo.EnableGroupOperations = false;
            Assert.True(oUndo.AffectsFile(oFile));
            // The group goes even though its head has no owner file, because a child step belongs
            // to the file; the count drops from 2 to 1 and the first group stays.
            oUndo.PurgeOperations(oFile);
            Assert.Equal(1, oUndo.Count);
        }
    
        /// <summary>
        /// A minimal host: one panel serves all three status panels, with no progress bar, no
        /// workspaces and no aliases.
        /// </summary>
        class TestApplication : IMapApplication
        {
            readonly StatusBarPanel m_oPanel = new StatusBarPanel();
            public override StatusBarPanel StatusMessagePanel { get { return m_oPanel; } }
            public override StatusBarPanel StatusCrPointPanel { get { return m_oPanel; } }
            public override StatusBarPanel StatusCrScalePanel { get { return m_oPanel; } }
            public override ProgressBar ProgressPanel { get { return null; } }
            public override c3dWorkspace[] Workspaces { get { return new c3dWorkspace[0]; } }
            public override cMapAliases Aliases { get { return null; } }
        }

        /// <summary>Attached to a map window the digitizer is its editor provider: each edit through
        /// IEditorProvider goes on the undo menu (newest first); clicking an older entry undoes every
        /// newer one too and moves them to the redo menu, and a new edit empties the redo menu.</summary>
        [Fact]
        public void DigitizerIsTheEditorProviderWithUndoAndRedo()
        {
            using (Form oForm = new Form())
            using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
            {
                oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
                oForm.Controls.Add(oMapWnd);
                oForm.Show();
                EM.cDigitalizer oDigitizer = new EM.cDigitalizer();
                oDigitizer.Initialize(new TestApplication());
                // Attaching registers the digitizer as the window's EditorProvider, which is
                // checked next.
                oDigitizer.AttachWindow(oMapWnd);
                IEditorProvider oEditor = oMapWnd.EditorProvider;
                Assert.Same(oDigitizer, oEditor);

                // Each call makes a new empty recordset, so no two edits share one.
                Func<IMemRecordset> Empty = () => new IMemRecordset(new cElements(), false, null);
                cGisFile oFile = new cGisFile(new cElements(), false, new cFieldsDef(), false);
                Assert.True(oEditor.DoAppendRecordset(oFile, Empty(), "Alta"));
                Assert.True(oEditor.DoDeleteRecordset(oFile, Empty(), "Baja"));
                // This update returns false and, as the count of 2 below shows, adds no undo
                // entry.
                Assert.False(oEditor.DoUpdateRecordset(new cGisFile(), Empty(), null, "Cerrado"));
                Func<string, Menu> Menu = sName => (Menu)typeof(EM.cDigitalizer).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oDigitizer);
                Menu oUndo = Menu("oUndoPrevMenu"), oRedo = Menu("oUndoNextMenu");
                // The newest edit comes first: "Baja" at index 0, "Alta" at index 1.
                Assert.Equal(2, oUndo.MenuItems.Count);
                Assert.Contains("Baja", oUndo.MenuItems[0].Text);

                // Clicking the older entry undoes it and the newer "Baja" as well, so the undo
                // menu empties and the redo menu holds both.
                oUndo.MenuItems[1].PerformClick();
                Assert.Equal(0, oUndo.MenuItems.Count);
                Assert.Equal(2, oRedo.MenuItems.Count);
                // The first redo entry brings back "Alta" only, the earliest edit undone, and
                // leaves "Baja" waiting for redo.
                oRedo.MenuItems[0].PerformClick();
                Assert.Equal(1, oUndo.MenuItems.Count);
                Assert.Contains("Alta", oUndo.MenuItems[0].Text);
                // A new edit drops the pending "Baja" redo.
                Assert.True(oEditor.DoAppendRecordset(oFile, Empty(), "Alta 2"));
                Assert.Equal(0, oRedo.MenuItems.Count);
                Assert.True(oEditor.ClearUndoRedoBufferOperations());
                Assert.Equal(0, oUndo.MenuItems.Count);
                // Detaching clears the window's editor provider.
                oDigitizer.DetachWindow();
                Assert.Null(oMapWnd.EditorProvider);
            }
        }

        /// <summary>016 FileUtils: copying into a folder whose name holds a dot copies the files.</summary>
        [Fact]
        public void FileUtilsCopiesIntoAFolderWithADotInItsName()
        {
            // A GUID in "N" format gives a unique 32-hex-digit folder name with no hyphens.
            string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            try
            {
                File.WriteAllText(Path.Combine(sDir, "a.txt"), "a");
                // The overload with two string parameters is picked explicitly.
                MethodInfo oCopy = typeof(EM.cErrorsManager).Assembly.GetType("LORVETEC.Utils.FileUtils").GetMethod("CopyFiles", new[] { typeof(string), typeof(string) });
                // The destination does not exist yet; after the copy the test reads the file from
                // it.
                string sDest = Path.Combine(sDir, "v1.2");
                // The source is a wildcard pattern, not a single file.
                Assert.True((bool)oCopy.Invoke(null, new object[] { Path.Combine(sDir, "*.txt"), sDest }));
                Assert.Equal("a", File.ReadAllText(Path.Combine(sDest, "a.txt")));
            }
            finally
            {
                // Recursive delete, which runs even when an assertion fails.
                Directory.Delete(sDir, true);
            }
        }

        /// <summary>016 FileUtils: DeleteEmptyFolders returns how many folders it deleted.</summary>
        [Fact]
        public void FileUtilsDeleteEmptyFoldersCountsThem()
        {
            string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Three empty folders: b, then a once b is gone, and c.
            Directory.CreateDirectory(Path.Combine(sDir, "a", "b"));
            Directory.CreateDirectory(Path.Combine(sDir, "c"));
            try
            {
                MethodInfo oDelete = typeof(EM.cErrorsManager).Assembly.GetType("LORVETEC.Utils.FileUtils").GetMethod("DeleteEmptyFolders");
                // The count is 3 (b, a, c); the root is not counted, since GetDirectories on it
                // still works below.
                Assert.Equal(3, (int)oDelete.Invoke(null, new object[] { sDir }));
                Assert.Empty(Directory.GetDirectories(sDir));
            }
            finally
            {
                Directory.Delete(sDir, true);
            }
        }
    }
}
