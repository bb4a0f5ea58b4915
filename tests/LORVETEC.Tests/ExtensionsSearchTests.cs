using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.Editor;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Catalog.GeoModel;
using Xunit;

namespace LORVETEC.Tests
{
    /// <summary>Map extension 065 (search manager) over 061's locator classes, both loaded from bin/Extensions.</summary>
    public class ExtensionsSearchTests
    {
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsSearchTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

        static object Get(object o, string sName)
        {
            return o.GetType().GetField(sName).GetValue(o);
        }

        /// <summary>The shipped SearchManager.xml as the search manager reads it: tools, their targets and fields, one button each.</summary>
        [Fact]
        public void SearchDefinitionsAreReadFromTheXml()
        {
            Type t = Assembly.LoadFile(Path.Combine(Dir, "TcPocketGUI.dll")).GetType("LORVETEC.Controls.Editor.Extensions.cLkLocHandler");
            object oHandler = Activator.CreateInstance(t, new object[] { Path.Combine(Dir, "SearchManager.xml") });
            IList aItems = (IList)Get(oHandler, "Items");
            Assert.Equal(new string[] { "ItemMenu", "ItemMenu", "Separator", "SelectMenu" },
                Array.ConvertAll(new ArrayList(aItems).ToArray(), o => Get(o, "MenuType").ToString()));

            // the generic SQL query (-1); a search by one field of feature 1; a rectangle selection on feature 1
            Assert.Equal(-1, Get(((IList)Get(aItems[0], "FeatureInfo"))[0], "IdFeature"));
            object oInfo = ((IList)Get(aItems[1], "FeatureInfo"))[0];
            Assert.Equal(new int[] { 1 }, aItems[1].GetType().GetProperty("FeatureIDs").GetValue(aItems[1], null));
            Assert.Equal("Parcelas", Get(oInfo, "FeatureName"));
            object oField = ((IList)Get(oInfo, "Fields"))[0];
            Assert.Equal("REFCAT", Get(oField, "Field"));
            Assert.Equal("Referencia catastral", Get(oField, "Title"));
            Assert.Equal("ByRectangle", Get(((IList)Get(aItems[3], "FeatureInfo"))[0], "SelectionType").ToString());

            ToolStripItem[] aButtons = (ToolStripItem[])aItems.GetType().GetMethod("ToButtonStrips").Invoke(aItems, null);
            Assert.Equal(4, aButtons.Length);
            Assert.IsType<ToolStripSeparator>(aButtons[2]);
            Assert.Equal("Buscar parcela", aButtons[1].Text);
        }

        /// <summary>A target written self-closing takes no fields and leaves the next tool alone.</summary>
        [Fact]
        public void SelfClosingSearchToolKeepsTheToolsAfterIt()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "searchtools_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sFile, "<searchtools>"
                + "<searchtool id=\"1\" type=\"itemmenu\" name=\"Consulta SQL\" idfeature=\"-1\"/>"
                + "<searchtool id=\"2\" type=\"itemmenu\" name=\"Buscar parcela\" idfeature=\"1\"><field name=\"REFCAT\" title=\"Referencia catastral\"/></searchtool>"
                + "</searchtools>");
            try
            {
                Type t = Assembly.LoadFile(Path.Combine(Dir, "TcPocketGUI.dll")).GetType("LORVETEC.Controls.Editor.Extensions.cLkLocHandler");
                IList aItems = (IList)Get(Activator.CreateInstance(t, new object[] { sFile }), "Items");
                Assert.Equal(2, aItems.Count);
                Assert.Empty((IList)Get(((IList)Get(aItems[0], "FeatureInfo"))[0], "Fields"));
                Assert.Equal("Buscar parcela", Get(aItems[1], "Name"));
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        [Fact]
        public void HostFindsAndCreatesTheSearchManager()
        {
            cMapExtensions oExtensions = new cMapExtensions(null, Dir);
            IMapExtension oSearch = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cSearchManager"];
            Assert.NotNull(oSearch);
            Assert.Equal("Gestor de búsquedas", oSearch.GetExtensionName());
        }

        class CountingApplication : IMapApplication
        {
            public int Asked;
            readonly StatusBarPanel m_oPanel = new StatusBarPanel();
            public CountingApplication() { new StatusBar().Panels.Add(m_oPanel); }
            public override StatusBarPanel StatusMessagePanel { get { Asked++; return m_oPanel; } }
            public override StatusBarPanel StatusCrPointPanel { get { return m_oPanel; } }
            public override StatusBarPanel StatusCrScalePanel { get { return m_oPanel; } }
            public override ProgressBar ProgressPanel { get { return null; } }
            public override c3dWorkspace[] Workspaces { get { return new c3dWorkspace[0]; } }
            public override cMapAliases Aliases { get { return null; } }
        }

        /// <summary>A select tool over two feature files, neither with hits at the click: the
        /// "not found" warning is shown once, not once per file.</summary>
        [Fact]
        public void SelectToolWarnsOnceWhenNoFileHasHits()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "searchtools_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sFile, "<searchtools><searchtool id=\"1\" type=\"selectmenu\" name=\"Seleccionar\" idobject=\"7\"/></searchtools>");
            try
            {
                cMapExtensions oExtensions = new cMapExtensions(null, Dir);
                IMapExtension oSearch = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cSearchManager"];
                Type t = oSearch.GetType();
                BindingFlags eFlags = BindingFlags.NonPublic | BindingFlags.Instance;
                CountingApplication oApp = new CountingApplication();
                t.GetField("m_oApplication", eFlags).SetValue(oSearch, oApp);
                object oHandler = Activator.CreateInstance(t.GetField("m_oLkHandler", eFlags).FieldType, new object[] { sFile });
                t.GetField("m_oIdentifyTool", eFlags).SetValue(oSearch, ((IList)Get(oHandler, "Items"))[0]);
                using (Form oForm = new Form())
                using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
                {
                    oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
                    for (int i = 0; i < 2; i++)
                    {
                        c3dFeatureFile oLayer = new c3dFeatureFile();
                        oLayer.Dataset = "7";
                        oMapWnd.Workspace.Objects.Add(oLayer);
                    }
                    oForm.Controls.Add(oMapWnd);
                    oForm.Show();
                    t.GetField("m_oMapWND", eFlags).SetValue(oSearch, oMapWnd);
                    oMapWnd.UserTool = (eUserToolTypes)t.GetField("m_eToolID_MySelectELE", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    t.GetMethod("m_oMapWND_MouseDown", eFlags).Invoke(oSearch, new object[] { oMapWnd, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
                }
                // Once for the text and once for the flash.
                Assert.Equal(2, oApp.Asked);
                oExtensions.Dispose();
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        /// <summary>A search tool whose target no feature file matches, with no layer selected in the
        /// legend: the click finds no file to search and opens nothing.</summary>
        [Fact]
        public void SearchToolWithoutMatchOrSelectedLayerOpensNothing()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "searchtools_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sFile, "<searchtools><searchtool id=\"1\" type=\"itemmenu\" name=\"Buscar\" idobject=\"7\"/></searchtools>");
            try
            {
                cMapExtensions oExtensions = new cMapExtensions(null, Dir);
                IMapExtension oSearch = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cSearchManager"];
                Type t = oSearch.GetType();
                BindingFlags eFlags = BindingFlags.NonPublic | BindingFlags.Instance;
                object oHandler = Activator.CreateInstance(t.GetField("m_oLkHandler", eFlags).FieldType, new object[] { sFile });
                using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
                {
                    oMapWnd.Legend = new cMapLegendCtrl();
                    oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
                    c3dFeatureFile oLayer = new c3dFeatureFile();
                    oLayer.Dataset = "8";
                    oMapWnd.Workspace.Objects.Add(oLayer);
                    t.GetField("m_oMapWND", eFlags).SetValue(oSearch, oMapWnd);
                    t.GetMethod("m_oLkHandler_OnPerformClick", eFlags).Invoke(oSearch, new object[] { ((IList)Get(oHandler, "Items"))[0], new ToolStripButton(), EventArgs.Empty });
                    Assert.Null(t.GetField("m_oSearchTool", eFlags).GetValue(oSearch));
                }
                oExtensions.Dispose();
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        /// <summary>The Editor on its default world ticks one extension as Herramientas > Extensiones does and its own
        /// host (IApplication) attaches it; the document is brought back to the front, and its map window handed on.</summary>
        internal static void TickInEditor(string sType, Action<cMainForm, IMapExtension, cMapWndCtrl> oCheck)
        {
            using (cMainForm oForm = new cMainForm(Path.Combine(Dir, "..", "Data", "defaultWorld.wld"), EditorTests.Modes))
            {
                oForm.Show();
                // Once loaded, a background thread hides the splash.
                for (int i = 0; i < 250 && Array.Exists(new ArrayList(Application.OpenForms).ToArray(), o => o is cSplashForm && ((Form)o).Visible); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                IApplication oApp = oForm.mi_Application;
                oApp.m_oExtensions = new cMapExtensions(oApp, Dir);
                IMapExtension oExtension = oApp.Extensions[sType];
                oExtension.MakeExtensionSelected(true);
                oApp.UpdateExtensionsState();
                oApp.ActiveDocument = oApp.Documents[0];
                oCheck(oForm, oExtension, oApp.Documents[0].GetFirstMapWindow());
            }
            foreach (Form oLeft in new ArrayList(Application.OpenForms))
                oLeft.Close();
        }

        [Fact]
        public void EditorShowsTheSearchManagerAndAttachesItToTheMapWindow()
        {
            TickInEditor("LORVETEC.Controls.MapEngine.Extensions.cSearchManager", (oForm, oSearch, oMapWnd) =>
            {
                // Laid out as a document, it keeps the dock panel whole (it once cut it to nothing and Mono died).
                Assert.True(oSearch.IsDockStateVisible());
                Assert.Equal(oForm.DockPanel.Parent.ClientSize.Width, oForm.DockPanel.Width);
                Assert.Same(oMapWnd, oSearch.GetType().GetField("m_oMapWND", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oSearch));
                // In front among the documents it is no map document: the menus refresh without one.
                oSearch.Activate();
                Assert.Same(oSearch, oForm.DockPanel.ActiveDocument);
                Assert.Null(oForm.GetCurrentDocument());
            });
        }
    }
}
