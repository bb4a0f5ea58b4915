/*
 * Adds a dockable toolbar to a map window and builds its buttons from a SearchManager.xml file,
 * searching several folders for it. Clicking an item-menu button opens a SQL filter dialog on the
 * matching feature files. The dialog's field list is cut down to the configured fields, and every
 * element it finds is zoomed to and selected. Clicking a select-menu button switches the map to
 * this class's own user tool, and the next mouse-down on the map selects elements at the click
 * point or inside a tracked shape. Initialize loads the config and adds the buttons, AttachWindow
 * subscribes to the map events and DetachWindow removes those subscriptions. The two tool fields
 * carry the clicked menu item from the click handler to the dialog callbacks and to the mouse
 * handler.
 */
extern alias PocketGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using LORVETEC.Controls.WinFormsUI;

using PocketGUI::LORVETEC.Controls.Editor.Extensions;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using System.IO;



namespace LORVETEC.Controls.MapEngine.Extensions
{
    public class cSearchManager : LORVETEC.Controls.MapEngine.IMapExtension
    {
        /// <summary>
        /// Created once for the class when the type is first used. The mouse and tool-change
        /// handlers compare the map's UserTool with this ID to tell whether the active tool is this
        /// extension's select mode.
        /// </summary>
        private static eUserToolTypes m_eToolID_MySelectELE = cMapWndCtrl.MakeUserToolID();//利用自定义工具类来显示方框

        #region Declarations

        /// <summary>
        /// Holds the buttons built from the config. OnDockStateChanging changes its layout style,
        /// and the docking code uses its size to resize the host window.
        /// </summary>
        private ToolStrip m_oMainBar;

        /// <summary>
        /// Stays null when no SearchManager.xml is found, and then AttachInterface adds no buttons.
        /// </summary>
        private cLkLocHandler m_oLkHandler;
        /// <summary>
        /// Holds the item-menu tool only while its filter dialog is open. The dialog callbacks read
        /// it, and it is set back to null once the dialog closes.
        /// </summary>
        private Object m_oSearchTool;
        /// <summary>
        /// Holds the last select-menu tool. It is not cleared when the user picks another tool, and
        /// the mouse-down handler casts it back to cLkItemMenu.
        /// </summary>
        private Object m_oIdentifyTool;

        private System.ComponentModel.IContainer components = null;

        #endregion

        


        #region Constructors

        public cSearchManager()
        {
            InitializeComponent();
            // Shows the hand cursor over the toolbar area.
            m_oMainBar.Cursor = Cursors.Hand;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Docking is allowed only as a floating window, as a document, or on the left or right
        /// side, so top and bottom docking cannot be chosen by the user.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cSearchManager));
            this.m_oMainBar = new System.Windows.Forms.ToolStrip();
            this.SuspendLayout();
            // 
            // m_oMainBar
            // 
            resources.ApplyResources(this.m_oMainBar, "m_oMainBar");
            this.m_oMainBar.Name = "m_oMainBar";
            // 
            // cSearchManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContainsToolbar = true;
            this.Controls.Add(this.m_oMainBar);
            this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)((((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.Document)
                        | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft)
                        | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cSearchManager";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region Variables

        /// <summary>
        /// Set by AttachWindow and cleared by DetachWindow. The click and mouse handlers check it
        /// for null so that they do nothing while no map is attached.
        /// </summary>
        internal cMapWndCtrl m_oMapWND = null;
        private IMapApplication m_oApplication = null;

        #endregion


        #region Overriden Members

        /// <summary>
        /// The config is searched for in this order: next to the executable, then in Extensions,
        /// then in Extensions\&lt;assembly name&gt;, then in ..\..\Resources. The first file that
        /// exists is used. For example, an assembly named Foo.dll leads to a check of
        /// Extensions\Foo\SearchManager.xml.
        /// </summary>
        public override bool Initialize(IMapApplication oApplication)
        {
            m_oApplication = oApplication;
            string sAssemblyPath = System.Reflection.Assembly.GetAssembly(this.GetType()).Location;
            string sDirectory = System.FileHelper.NormalizeDirectory(Path.GetDirectoryName(Application.ExecutablePath));
            string sFileName = sDirectory + "SearchManager.xml";
            if (!File.Exists(sFileName)) sFileName = sDirectory + "Extensions\\SearchManager.xml";
            if (!File.Exists(sFileName)) sFileName = sDirectory + "Extensions\\" + Path.GetFileNameWithoutExtension(sAssemblyPath) + "\\SearchManager.xml";
            if (!File.Exists(sFileName)) sFileName = sDirectory + "..\\..\\Resources\\SearchManager.xml";
            if (File.Exists(sFileName)) m_oLkHandler = new cLkLocHandler(sFileName);

            // This runs after m_oApplication and m_oLkHandler are set, because AttachInterface
            // needs both before it adds any buttons.
            AttachInterface();
            return base.Initialize(oApplication);
        }

        public override void Terminate()
        {
            // Clears the application reference. The mouse handler uses it for the not-found status
            // message.
            m_oApplication = null;
            base.Terminate();
        }

        /// <summary>
        /// Subscribes four handlers, and DetachWindow removes the same four. Removing with a new
        /// delegate works because delegates with the same target and method compare equal.
        /// </summary>
        public override void AttachWindow(cMapWndCtrl oMapWnd)
        {
            m_oMapWND = oMapWnd;
            // A null window is still passed on to the base class, but no handlers are subscribed.
            if (m_oMapWND != null)//判断窗体是否为空
            {
                m_oMapWND.MouseDown += new MouseEventHandler(m_oMapWND_MouseDown);
                m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
                m_oMapWND.OnChangeCurrentFeature += new cMapWndCtrl.ChangeCurrentFeatureEventHandler(m_oMapWND_OnChangeCurrentFeature);//自己添加的检测当前要素改变的方法
               m_oMapWND.Legend.OnSelectedObject += new cMapLegendCtrl.SelectedObjectEventHandler(Legend_OnSelectedObject);
            }
            base.AttachWindow(oMapWnd);
        }

        /// <summary>
        /// Removes the handlers in reverse order and then nulls the window. After that, any toolbar
        /// click returns at once.
        /// </summary>
        public override void DetachWindow()
        {
            if (m_oMapWND != null)
            {
                m_oMapWND.Legend.OnSelectedObject -= new cMapLegendCtrl.SelectedObjectEventHandler(Legend_OnSelectedObject);
                m_oMapWND.OnChangeCurrentFeature -= new cMapWndCtrl.ChangeCurrentFeatureEventHandler(m_oMapWND_OnChangeCurrentFeature);
                m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
                m_oMapWND.MouseDown -= new MouseEventHandler(m_oMapWND_MouseDown);
                m_oMapWND = null;
            }
            base.DetachWindow();
        }

       
        /// <summary>
        /// 利用自定义工具
        /// </summary>
        private void m_oMapWND_OnChangeUserTool(eUserToolTypes eUserTool)
        {
            // When the user switches to a tool other than this select mode, every toolbar button
            // is unchecked. While the select mode stays active, the checked button is left as it
            // is.
            if (m_oMapWND.UserTool != m_eToolID_MySelectELE)
            {
                foreach (ToolStripItem oButton in m_oMainBar.Items)
                {
                    if (oButton is ToolStripButton)
                    {
                        ((ToolStripButton)oButton).Checked = false;
                    }
                }
            }
        }

        private void m_oMapWND_OnChangeCurrentFeature(c3dObject oObject, LORVETEC.Catalog.GeoModel.cMapFeature oFeature)
        {
            
        }

        private void Legend_OnSelectedObject(c3dObject oObject)
        {
        }

        #endregion

        #region 窗体组合方法

        /// <summary>
        /// Picks the toolbar layout from the new dock state. Float uses a flowing layout. Document,
        /// top, bottom and bottom auto-hide stack the buttons vertically and resize the host's
        /// width. Every other state, such as left or right, stacks them horizontally and resizes
        /// the host's height.
        /// </summary>
        protected override void OnDockStateChanging(DockState dockState, System.ComponentModel.CancelEventArgs e)
        {
            if (dockState == DockState.Float)
            {
                m_oMainBar.LayoutStyle = ToolStripLayoutStyle.Flow;

                if ((this.Parent != null) && (this.Parent.Parent != null))
                {
                    // The host keeps its chrome height plus the toolbar's height. For example,
                    // host 250, this 200 and a 40-high toolbar give 50 + 40 = 90.
                    int nHeight = this.Parent.Parent.Height - this.Height;
                    this.Parent.Parent.Height = nHeight + m_oMainBar.Height;
                }
            }
            else
            {
                if ((dockState == DockState.Document) ||
                    (dockState == DockState.DockBottom) ||
                    (dockState == DockState.DockTop) ||
                    (dockState == DockState.DockBottomAutoHide))
                {
                    m_oMainBar.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;

                    if ((this.Parent != null) && (this.Parent.Parent != null))
                    {
                        // The host keeps its own chrome plus the toolbar's width. For example,
                        // host 400, this 300 and a 30-wide toolbar gives 100 + 30 = 130.
                        int nWidth = this.Parent.Parent.Width - this.Width; 
                        this.Parent.Parent.Width = nWidth + m_oMainBar.Width;
                    }
                }
                else
                {
                    // DockLeft, DockRight and the remaining auto-hide states land here.
                    m_oMainBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;

                    if ((this.Parent != null) && (this.Parent.Parent != null))
                    {
                        int nHeight = this.Parent.Parent.Height - this.Height;
                        this.Parent.Parent.Height = nHeight + m_oMainBar.Height;
                    }
                }
            }
            base.OnDockStateChanging(dockState, e);
        }

        /// <summary>
        /// Runs after the base layout so that the toolbar's size after wrapping is known. In Float
        /// the parent is set to exactly the toolbar height. In the left and right states nothing is
        /// resized here.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (this.DockState == DockState.Float)
            {
                if ((this.Parent != null) && (this.Parent.Parent != null))
                {
                    int nPrevHeight = this.Parent.Parent.Height - this.Height;
                    int nHeight = m_oMainBar.Height;

                    this.Parent.Parent.Height = nPrevHeight + nHeight;
                    // The immediate parent is set to the toolbar height, while the grandparent
                    // keeps its own extra height on top of that.
                    this.Parent.Height = nHeight;
                }
            }
            else if (
                (this.DockState == DockState.Document) ||
                (this.DockState == DockState.DockBottom) ||
                (this.DockState == DockState.DockTop) ||
                (this.DockState == DockState.DockBottomAutoHide))
            {
                if ((this.Parent != null) && (this.Parent.Parent != null))
                {
                    int nWidth = this.Parent.Parent.Width - this.Width; 
                    this.Parent.Parent.Width = nWidth + m_oMainBar.Width;
                }
            }
        }

        #endregion

        #region LkHandler

        /// <summary>
        /// Turns the config items into toolbar buttons and routes their clicks to
        /// m_oLkHandler_OnPerformClick. It does nothing when no config was loaded.
        /// </summary>
        private void AttachInterface()
        {
            if ((m_oApplication != null) && (m_oLkHandler != null))
            {
                m_oMainBar.Items.AddRange(m_oLkHandler.Items.ToButtonStrips());
                m_oLkHandler.OnPerformClick += new cLkLocHandler.ItemEventHandler(m_oLkHandler_OnPerformClick);
            }
        }

        /// <summary>
        /// Dispatches a config button click by menu type. ItemMenu runs a filtered search, and
        /// SelectMenu arms the map's select tool. Any other menu type is ignored.
        /// </summary>
        private void m_oLkHandler_OnPerformClick(cLkItemMenu oItemTool, Object sender, EventArgs e)
        {
            if (m_oMapWND == null) return;
            // Debug.WriteLine is a conditional call, so this trace exists only in debug builds.
            System.Diagnostics.Debug.WriteLine("Execute: " + oItemTool.Name + " Sender=" + sender.GetType().Name);

            switch (oItemTool.MenuType)
            {
                case cLkItemMenu.eItemMenuTypes.ItemMenu:
                    if (oItemTool.FeatureInfo.Count > 0)
                    {
                        // When the only feature entry has IdFeature -1, the map's built-in SQL
                        // query button is used and the filter dialog is skipped.
                        if ((oItemTool.FeatureInfo.Count == 1) && (((cLkLocFeatureInfo)oItemTool.FeatureInfo[0]).IdFeature == -1))
                        {
                            m_oMapWND.ToolBar.DoButtonClickAtQuerySQL();
                            break;
                        }

                        // The dialog is taken from the first matching file's GIS file. When no
                        // file matches, the click is dropped.
                        c3dFeatureFile[] aFeatureFile = GetFeatureFiles(m_oMapWND, oItemTool);
                        if ((aFeatureFile == null) || (aFeatureFile.GetLength(0) <= 0)) return;
                        // Set before the dialog opens because OnPreparingFilterCtrlTableDef and
                        // OnFilterCtrlSearchedElements read it while the dialog runs.
                        m_oSearchTool = oItemTool;
                        cGisFile oGisFile = aFeatureFile[0].GetGisFile();
                        // This is a static event, so it is subscribed just before the dialog is
                        // created and removed right after it closes. Without the removal, filter
                        // dialogs opened elsewhere would also get the trimmed field list and
                        // hidden SQL frame.
                        cGeoSQLFilterCtrl.OnPreparingControl += new cGeoSQLFilterCtrl.PreparingEventHandler(OnPreparingFilterCtrl);
                        cGeoSQLFilterDlg oFilterDlg = oGisFile.GetFilterDlg();
                        oFilterDlg.OnSearchedElements += new cGeoSQLFilterDlg.SearchedElementsEventHandler(OnFilterCtrlSearchedElements);
                        // The dialog result is not used. Zooming and selection happen in
                        // OnFilterCtrlSearchedElements while the dialog is open.
                        if (oFilterDlg.ShowDialog() == DialogResult.OK)
                        {
                        }
                        oFilterDlg.OnSearchedElements -= new cGeoSQLFilterDlg.SearchedElementsEventHandler(OnFilterCtrlSearchedElements);
                        cGeoSQLFilterCtrl.OnPreparingControl -= new cGeoSQLFilterCtrl.PreparingEventHandler(OnPreparingFilterCtrl);

                        m_oSearchTool = null;
                    }
                    break;

                case cLkItemMenu.eItemMenuTypes.SelectMenu:
                    if (oItemTool.FeatureInfo.Count > 0)
                    {
                        // Unchecks every button and then checks the clicked one, so one select
                        // button at most shows as active. The sender is cast to ToolStripButton.
                        foreach (ToolStripItem oButton in m_oMainBar.Items)
                        {
                            if (oButton is ToolStripButton)
                            {
                                ((ToolStripButton)oButton).Checked = false;
                            }
                        }
                        ((ToolStripButton)sender).Checked = true;

                        m_oIdentifyTool = oItemTool;
                        // Only the first feature entry's selection type sets the cursor. ByPoint
                        // gets a hand, and every shape type gets a cross. Both cases switch the
                        // map to the same user tool.
                        switch (((cLkLocFeatureInfo)oItemTool.FeatureInfo[0]).SelectionType)
                        {
                            case cLkItemMenu.eSelectionTypes.ByPoint:
                                this.m_oMapWND.UserTool = m_eToolID_MySelectELE;
                                this.m_oMapWND.Cursor = Cursors.Hand;
                                break;

                            default://现在只需要这种方式的
                                this.m_oMapWND.UserTool = m_eToolID_MySelectELE;
                                this.m_oMapWND.Cursor = Cursors.Cross;
                                break;

                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Collects the workspace's feature files that match any of the tool's feature entries. For
        /// a Feature-visibility entry, a file matches when its distinct "Feature" values contain
        /// IdFeature, or when its table name equals FeatureName, ignoring case. For any other
        /// entry, a file matches when its Dataset parses to IdFeature or equals Title, ignoring
        /// case. For example, an entry with IdFeature 5 matches a file whose Dataset is "5". The
        /// same file can be added more than once when several entries or both tests match.
        /// </summary>
        private static c3dFeatureFile[] GetFeatureFiles(cMapWndCtrl oMapWND, cLkItemMenu oItemTool)
        {
            List<c3dFeatureFile> oResults = new List<c3dFeatureFile>();

            if ((oMapWND != null) && (oMapWND.Workspace != null))
            {
                // Asks for every c3dFeatureFile object in the workspace, and each match test below
                // reads these files.
                ArrayList aObjects = oMapWND.Workspace.Objects.GetObjects(typeof(c3dFeatureFile), null, true);
                if ((aObjects == null) || (aObjects.Count <= 0)) return oResults.ToArray();

                foreach (c3dFeatureFile oFeatureFile in aObjects)
                {
                    foreach (cLkLocFeatureInfo oFeatureInfo in oItemTool.FeatureInfo)
                    {
                        if (oFeatureInfo.VisibilityType == cLkItemMenu.eVisibilityTypes.Feature)
                        {
                            ArrayList aDistinctValues = oFeatureFile.GetGisFile().Recordset.GetDistinctFieldValues("Feature");
                            if (aDistinctValues != null)
                            {
                                foreach (int nDistinctValue in aDistinctValues)
                                {
                                    if (nDistinctValue == oFeatureInfo.IdFeature)
                                    {
                                        oResults.Add(oFeatureFile);
                                        // This break leaves only the loop over distinct values, so
                                        // the FeatureName test still runs for the same entry.
                                        break;
                                    }
                                }
                            }
                            if ((oFeatureInfo.FeatureName != null) && (oFeatureInfo.FeatureName.Length > 0))
                            {
                                string sFeatureName = IGisRecordset.ExtractTableName(oFeatureFile.SourceName);
                                if (String.Compare(sFeatureName, oFeatureInfo.FeatureName, true) == 0)
                                {
                                    oResults.Add(oFeatureFile);
                                    // This break leaves the loop over feature entries, so the
                                    // file's remaining entries are not tested.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if ((oFeatureFile.Dataset != null) && (oFeatureFile.Dataset.Length > 0))
                            {
                                int nDefaultFeature = ClassHelper.ToInt32(oFeatureFile.Dataset);
                                if ((nDefaultFeature == oFeatureInfo.IdFeature) || (String.Compare(oFeatureFile.Dataset, oFeatureInfo.Title, true) == 0))
                                   oResults.Add(oFeatureFile);
                            }
                        }
                    }
                }

                // Nothing matched, so the legend's selected file is used; with no file selected
                // the caller gets an empty array, as for an empty workspace.
                if ((oResults.Count == 0) && (oMapWND.Legend.SelectedFeatureFile != null))
                    return new c3dFeatureFile[] { oMapWND.Legend.SelectedFeatureFile };
            }

            // Gives back an empty array when there is no map or workspace.
            return oResults.ToArray();
        }

        #endregion

        #region Filter Dialog

        /// <summary>
        /// Runs when the dialog builds its filter control. It hooks the field-list callback and
        /// hides the SQL text frame.
        /// </summary>
        private void OnPreparingFilterCtrl(cGeoSQLFilterCtrl oFilterCtrl)
        {
            oFilterCtrl.OnPreparingTableDef += new cGeoSQLFilterCtrl.PreparingTableDefEventHandler(OnPreparingFilterCtrlTableDef);
            oFilterCtrl.SQLFrameVisible = false;//查询语句不显示
        }

        /// <summary>
        /// Builds a new field list from the fields configured on every feature entry that also
        /// exist in the table. Each field is copied with its config Title as the alias, and the
        /// order follows the config. If no configured field exists, the table's own list is kept.
        /// The handler then unsubscribes itself, so it runs once per control.
        /// </summary>
        private cFieldsDef OnPreparingFilterCtrlTableDef(cGeoSQLFilterCtrl oFilterCtrl, IGisRecordset oOwnerFile, cFieldsDef oTableDef)
        {
            if ((m_oSearchTool != null) && (m_oSearchTool is cLkItemMenu))
            {
                cLkItemMenu oItemTool = (cLkItemMenu)m_oSearchTool;
                cFieldsDef oResults = new cFieldsDef();
                foreach (cLkLocFeatureInfo oFeatureInfo in oItemTool.FeatureInfo)
                {
                    foreach (cLkLocField oLocField in oFeatureInfo.Fields)
                    {
                        if (oTableDef[oLocField.Field] != null)
                        {
                            cFieldDef oFieldDef = new cFieldDef(oTableDef[oLocField.Field]);
                            oFieldDef.AliasName = oLocField.Title;
                            oResults.Add(oFieldDef);
                        }
                    }
                }
                if (oResults.Count > 0) oTableDef = oResults;
            }

            oFilterCtrl.OnPreparingTableDef -= new cGeoSQLFilterCtrl.PreparingTableDefEventHandler(OnPreparingFilterCtrlTableDef);
            return oTableDef;
        }

        /// <summary>
        /// Called when the dialog finds records. A non-empty result is zoomed to its extent and
        /// then selected on the map.
        /// </summary>
        private void OnFilterCtrlSearchedElements(IMemRecordset oRecordset)
        {
            if ((m_oSearchTool != null) && (m_oSearchTool is cLkItemMenu) && (oRecordset != null) && (oRecordset.GetRecordCount() > 0))
            {
               cLkItemMenu oItemTool = (cLkItemMenu)m_oSearchTool;
               cElements oElements = oRecordset.GetElements().GetElements(oItemTool.FeatureIDs);
            }
            if ((oRecordset != null) && (oRecordset.GetRecordCount() > 0))
            {
                m_oMapWND.DoZoomToExtent(oRecordset.GetExtent());
                m_oMapWND.DoSelectElements(oRecordset);
            }
        }
        #endregion

        #region IMapExtension Interface Members

        /// <summary>
        /// Each of these three names is read from resources.
        /// </summary>
        public override string GetDescription()
        {
            return ResourceHelper.GetString("Application_ExtDescription");
        }

        public override string GetExtensionName()
        {
            return ResourceHelper.GetString("Application_ExtName");
        }

        public override string GetCategoryName()
        {
            return ResourceHelper.GetString("Application_ExtCategory");
        }

        #endregion

        #region MouseDown
        /// <summary>
        /// 这个代码实际上是检测当鼠标按下时要选择的地物
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_oMapWND_MouseDown(object sender, MouseEventArgs e)
        {
            // Does nothing without a map or workspace. The mouse-down is acted on only while this
            // extension's select tool is active.
            if ((m_oMapWND == null) || (m_oMapWND.Workspace == null))
            {
                return;
            }

            if (m_oMapWND.UserTool == m_eToolID_MySelectELE)
            {
                cLkItemMenu oItemTool = (cLkItemMenu)m_oIdentifyTool;
                IMemRecordset[] aResults = null;
                // The shape is drawn once, for the first file, and serves every later file.
                cElement oSelelem = null;

                // Tries each matching file in turn until one gives hits.
                c3dFeatureFile[] aFeatureFile = GetFeatureFiles(m_oMapWND, oItemTool);
                foreach (c3dFeatureFile oFeatureFile in aFeatureFile)
                {

                    int[] aFeatureIDs = oItemTool.FeatureIDs;
                    // A tool with no feature IDs ends the handler at once, and no warning is
                    // shown.
                    if (aFeatureIDs.GetLength(0) <= 0) return;

                    bool bMouseSelection = false;
                    // Every file uses the selection type of the first feature entry.
                    cLkItemMenu.eSelectionTypes eSelType = ((cLkLocFeatureInfo)oItemTool.FeatureInfo[0]).SelectionType;
                    if (eSelType == cLkItemMenu.eSelectionTypes.ByRectangle)
                    {
                        // The ?? means tracking happens only while no shape exists yet.
                        oSelelem = oSelelem ?? m_oMapWND.DrawingEngine.TrackRectangle(true);//拖动鼠标框选要素
                    }
                    else if (eSelType == cLkItemMenu.eSelectionTypes.ByCircle)
                    {
                        oSelelem = oSelelem ?? m_oMapWND.DrawingEngine.TrackCircle(true);
                    }
                    else if (eSelType == cLkItemMenu.eSelectionTypes.ByLine)
                    {
                        oSelelem = oSelelem ?? m_oMapWND.DrawingEngine.TrackLine(true);
                    }
                    else if (eSelType == cLkItemMenu.eSelectionTypes.ByPolygon)
                    {
                        oSelelem = oSelelem ?? m_oMapWND.DrawingEngine.TrackPolygon(true);
                    }
                    else
                    {
                        // A point selection tests every file at the clicked pixel, and no shape is
                        // tracked.
                        bMouseSelection = true;
                        aResults = m_oMapWND.SelectElements(oFeatureFile, e.X, e.Y);//鼠标单击选择要素
                    }

                    if (!bMouseSelection)
                    {
                        // A null shape ends the handler without the not-found warning.
                        if (oSelelem == null) return;
                        aResults = m_oMapWND.SelectElements(oFeatureFile, oSelelem);
                    }

                    // Only the first result set's record count is checked; the first file with
                    // hits is selected and the handler stops. A file with no hits goes on to the
                    // next file, and the warning shows once no file has any.
                    if ((aResults != null) && (aResults.GetLength(0) > 0) && (aResults[0].GetRecordCount() > 0))
                    {
                        m_oMapWND.DoSelectElements(aResults);
                        return;
                    }
                }
                // Reached when no file gave hits, and also when no file matched at all.
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("ElementsNotFound");
                m_oApplication.FlashWarningMessagePanel(3);
            }
        }
        #endregion
    }
}
