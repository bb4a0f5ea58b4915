/*
 * Keeps a dockable list of the errors held by the active workspace's errors handler, draws them on
 * the map, and lets the user filter, locate, change the state of, delete, save or roll back those
 * errors. AttachWindow subscribes to the handler and workspace events, LoadErrors copies every
 * error into m_lErrorList through AddError, and ShowErrors runs the filters into m_lShowErrorList
 * and rebuilds the list view from it. After each map render, the figure of every row in the view
 * is drawn while the eye button is checked, so the map follows the list. RefreshDialog runs after
 * most changes; it sets the toolbar state and the counter, and when m_bNoErrors is set it resets
 * every filter. Map clicks are routed through three user tool ids made when the object is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

using LORVETEC.Utils;
using LORVETEC.Utils.GUI.CommonControls;
using EditableListView = LORVETEC.Utils.GUI.CommonControls.EditableListView;
using LORVETEC.Data;
using LORVETEC.Controls.WinFormsUI;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Controls.MapEngine.Extensions {


    public partial class cErrorsManager : IMapExtension {

        #region Members

        /// <summary>
        /// Map window this extension is attached to. AttachWindow sets it only when the window has
        /// a workspace, and it is null otherwise, which sends RefreshDialog into its branch that
        /// disables every tool.
        /// </summary>
        internal cMapWndCtrl m_oMapWND;
        /// <summary>
        /// Supplies the list view's ImageList. The constructor adds four icons, and the state image
        /// indexes 0 to 3 used across this class depend on the order they are added in.
        /// </summary>
        cImageListManager m_ilImageListManager = new cImageListManager();

        /// <summary>
        /// Host given to Initialize. SetStatusPanelText and DocExists read it, and Terminate clears
        /// it.
        /// </summary>
        private IMapApplication m_oApplication;
        /// <summary>
        /// Configuration whose ErrorsHandler owns the errors. It is taken from the workspace's
        /// EcfContext on attach and again on every context change, and it serves feature lookups,
        /// saving, removal and clearing.
        /// </summary>
        private cEcfConfiguration m_oCatalog;

        /// <summary>
        /// Every error the extension knows of, before filtering. AddError never adds an item twice.
        /// DetachWindow sets it to null, and AddError creates a new list when it finds it null.
        /// </summary>
        private List<cEcfConfiguration.cErrorItem> m_lErrorList;
        /// <summary>
        /// Result of the last Filter call. The list view is rebuilt from it, so it holds the errors
        /// that passed every enabled filter at that moment.
        /// </summary>
        private List<cEcfConfiguration.cErrorItem> m_lShowErrorList;
        /// <summary>
        /// Snapshot of each error's state, keyed by the error item. AddError fills it once per
        /// error, UpdateUnSavedErrors refreshes it after a save, and the undo button reads it back.
        /// Entries leave it through RemoveErrors and the clear-all button.
        /// </summary>
        Hashtable m_mErrorsUnSaved = new Hashtable();

        /// <summary>
        /// Scale that CenterErrors passes to DoZoomToPoint. The scale menu items set it to 50, 100,
        /// 500, 1000 or 5000. It starts at 50, which matches the 1:50 item that is checked from the
        /// start.
        /// </summary>
        private double m_dZoomScale = 50;
        /// <summary>
        /// Distinct codes, elements and GIS files of the current errors, exposed through the
        /// properties below. AddError appends values it has not seen, RemoveErrors prunes values
        /// that no remaining error uses, and the filter check handlers take entry 0 as the first
        /// value to propose.
        /// </summary>
        private ArrayList m_lCodes = new ArrayList();
        private ArrayList m_lElements = new ArrayList();
        private ArrayList m_lGisFiles = new ArrayList();
        /// <summary>
        /// The four error states, filled once in the constructor. Unlike the three lists above, it
        /// is never cleared.
        /// </summary>
        private ArrayList m_lStates = new ArrayList();
        /// <summary>
        /// True until the state filter has been configured through a check. While it is true,
        /// checking the state filter opens its dialog. It goes back to true on cancel, on
        /// DetachWindow, and when the last error is gone.
        /// </summary>
        private bool m_bFirstStateClick = true;

        /// <summary>
        /// This field and the ones down to m_oCurrent serve only the add-errors button. m_nIndex
        /// counts its clicks and picks which kind of error to append, and the iterator keeps
        /// walking the elements of the selected GIS file from one click to the next.
        /// </summary>
        private int m_nIndex;
        /// <summary>
        /// Set when the last error goes away. The next RefreshDialog then empties the value lists,
        /// resets every filter and clears the flag. AddError also clears it.
        /// </summary>
        private bool m_bNoErrors;
        private cGisFile m_oGisFile;
        private cElements m_oGisFileElements;
        private System.Collections.IEnumerator m_oIterator;
        private cElement m_oCurrent;

        /// <summary>
        /// Holds the five filters registered in the constructor. Filter passes m_lErrorList through
        /// it, and RefreshStatus is called on attach and on object or feature notifications from
        /// the workspace.
        /// </summary>
        private cFiltersManager m_oFiltersManager;

        #region Filtros

        /// <summary>
        /// One instance of each filter, kept as fields so the menu handlers can set its value and
        /// its Enabled flag directly.
        /// </summary>
        cCodeFilter m_oCodeFilter = new cCodeFilter();
        cElementFilter m_oElementFilter = new cElementFilter();
        cStateFilter m_oStateFilter = new cStateFilter();
        cGisFileFilter m_oGisFileFilter = new cGisFileFilter();
        cVisibilityFileFilter m_oVisibilityFileFilter = new cVisibilityFileFilter();

        #endregion



        /// <summary>
        /// User tool ids for the select, delete-one and delete-by-rectangle map tools, made when
        /// the fields are initialised. The mouse-down and tool-change handlers compare the window's
        /// UserTool against them.
        /// </summary>
        int m_oSelectCommandId = (int)cMapWndCtrl.MakeUserToolID();
        int m_oDeleteCommandId = (int)cMapWndCtrl.MakeUserToolID();
        int m_oDeleteVariousCommandId = (int)cMapWndCtrl.MakeUserToolID();
        #endregion


        #region Constructors

        /// <summary>
        /// Constructor for objects of the class.
        /// </summary>
        public cErrorsManager() {
            // Must run before any ResourceHelper.GetString call in this class.
            ResourceHelper.InitResourceHelper("TcErrorsManager");
            //
            // Registro de Filtros.
            //
            m_oFiltersManager = new cFiltersManager(this);

            m_oCodeFilter.Manager = m_oFiltersManager;
            m_oFiltersManager.Filters.Add(m_oCodeFilter);
            
            m_oElementFilter.Manager = m_oFiltersManager;
            m_oFiltersManager.Filters.Add(m_oElementFilter);

            m_oStateFilter.Manager = m_oFiltersManager;
            m_oFiltersManager.Filters.Add(m_oStateFilter);

            m_oGisFileFilter.Manager = m_oFiltersManager;
            m_oFiltersManager.Filters.Add(m_oGisFileFilter);
            
            m_oVisibilityFileFilter.Manager = m_oFiltersManager;
            // The visibility filter is the only one enabled from the start. Checking its menu item
            // turns it off, and unchecking turns it back on.
            m_oVisibilityFileFilter.Enabled = true;
            m_oFiltersManager.Filters.Add(m_oVisibilityFileFilter);

            // m_oCatalog ends up null here; it only gets a value in AttachWindow or
            // Workspace_OnChangeEcfContext.
            m_oCatalog = new cEcfConfiguration();
            m_oCatalog = null;

            m_lErrorList = new List<cEcfConfiguration.cErrorItem>();
            m_lShowErrorList = new List<cEcfConfiguration.cErrorItem>();

            // Order matters: on its first check the state filter proposes entry 0, which is
            // Normal.
            m_lStates.Add(cEcfConfiguration.cErrorsHandler.eErrorStates.Normal);
            m_lStates.Add(cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved);
            m_lStates.Add(cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious);
            m_lStates.Add(cEcfConfiguration.cErrorsHandler.eErrorStates.Warning);

            // The controls exist only after this call, so the list view's ImageList can only be
            // assigned after it.
            InitializeComponent();

            m_lvList.ImageList = this.m_ilImageListManager.ImageList;

            // Added in state-index order: 0 Normal, 1 Resolved, 2 Warning, and 3 for every other
            // state. AddErrorToListView and the state-edit handler use these indexes.
            this.m_ilImageListManager.ImageList.Images.Add(global::TcErrorsManager.Properties.Resources.error2);
            this.m_ilImageListManager.ImageList.Images.Add(global::TcErrorsManager.Properties.Resources.Tick5);
            this.m_ilImageListManager.ImageList.Images.Add(global::TcErrorsManager.Properties.Resources.warningSmall2);
            this.m_ilImageListManager.ImageList.Images.Add(global::TcErrorsManager.Properties.Resources.InfoSmall2);
        }


        #endregion

        /// <summary>
        /// Each of these four properties returns the field itself, not a copy, so callers share the
        /// same list that AddError, RemoveErrors and RefreshDialog change.
        /// </summary>
        public ArrayList Codes
        {
            get { return m_lCodes; }
        }

        public ArrayList Elements
        {
            get { return m_lElements; }
        }

        public ArrayList GisFiles
        {
            get { return m_lGisFiles; }
        }

        public ArrayList States
        {
            get { return m_lStates; }
        }


        #region SubRuntime Events


        #region OnFilterError

        /// <summary>
        /// Represents the method that will handle the OnFilterError and OnFilterErrorVisibility events.
        /// </summary>
        public delegate void FilterErrorEventHandler(object oSender, cEcfConfiguration.cErrorItem oErrorItem, ref bool bFiltered);

        /// <summary>
        /// Raised only through FilterError. A handler reports its decision by writing the ref
        /// argument bFiltered.
        /// </summary>
        public event FilterErrorEventHandler OnFilterError;

        /// <summary>
        /// Triggers the OnFilterError event.
        /// </summary>
        public virtual bool FilterError(cEcfConfiguration.cErrorItem oErrorItem, ref bool bFilter)
        {
            // if the event is not null, then execute it:
            if (OnFilterError != null)
            {
                // With several subscribers, all of them share the same ref variable, so each one
                // sees the value left by the one before it, and the last value written is
                // returned.
                OnFilterError(this, oErrorItem, ref bFilter);
            }

            // With no subscribers, the caller's value comes back unchanged.
            return bFilter;
        }
        #endregion


        #region OnFilterErrorVisibility
        /// <summary>
        /// Raised only through FilterErrorVisibility, with the same handler signature as
        /// OnFilterError.
        /// </summary>
        public event FilterErrorEventHandler OnFilterErrorVisibility;

        /// <summary>
        /// Triggers the OnFilterErrorVisibility event.
        /// </summary>
        public virtual bool FilterErrorVisibility(cEcfConfiguration.cErrorItem oErrorItem, ref bool bVisible)
        {
            // if the event is not null, then execute it:
            if (OnFilterErrorVisibility != null)
            {
                // As in FilterError, the subscribers share bVisible through the ref argument, one
                // after another, and the final value is returned.
                OnFilterErrorVisibility(this, oErrorItem, ref bVisible);
            }

            return bVisible;
        }
        #endregion

        #region OnSelectedErrors

        /// <summary>
        /// Represents the method that will handle the OnSelectedErrors event.
        /// </summary>
        public delegate void SelectedErrorsEventHandler(object oSender, List<cEcfConfiguration.cErrorItem> lErrorItems);

        /// <summary>
        /// Raised when the list selection changes while rows are selected. It carries the error
        /// item of every selected row.
        /// </summary>
        public event SelectedErrorsEventHandler OnSelectedErrors;
  
        /// <summary>
        /// Triggers the OnSelectedErrors event.
        /// </summary>
        public virtual void SelectedErrors(List<cEcfConfiguration.cErrorItem> lErrorItems)
        {
            // if the event is not null, then execute it:
            if (OnSelectedErrors != null)
            {
                OnSelectedErrors(this, lErrorItems);
            }
        }
        #endregion

        #endregion

        #region Tipos de Filtros


        /// <summary>
        /// Useful to select the corresponding filter type to be applied.
        /// </summary>
        public enum eFilterTypes
        {
            /// <summary>
            /// Checked to filter by error code.
            /// </summary>
            Code, 

            /// <summary>
            /// Unchecked code filter.
            /// </summary>
            CodeUnchecked,

            /// <summary>
            /// Checked to filter by error element.
            /// </summary>
            Element, 

            /// <summary>
            /// Unchecked element filter.
            /// </summary>
            ElementUnchecked,

            /// <summary>
            /// Checked to filter by error state.
            /// </summary>
            State, 

            /// <summary>
            /// Unchecked state filter.
            /// </summary>
            StateUnchecked,

            /// <summary>
            /// Checked to filter by GIS File of error.
            /// </summary>
            GISFile,

            /// <summary>
            /// Unchecked GIS File filter.
            /// </summary>
            GISFileUnchecked
        }

        #endregion

        #region interface Methods

        /// <summary>
        /// Specifies the IMapExtension Interface implementation.
        /// </summary>
        /// <param name="oApplication"></param>
        public override bool Initialize(IMapApplication oApplication) {
            // Kept for status messages and for the workspace lookup in DocExists.
            m_oApplication             = oApplication;

            return base.Initialize(oApplication);
        }

        /// <summary>
        /// Specifies the IMapExtension Interface implementation.
        /// </summary>
        public override void Terminate() {
            // SetStatusPanelText reads m_oApplication without a null check, so status messages
            // need Initialize to have run and Terminate not yet.
            m_oApplication      = null;

            base.Terminate();
        }



        /// <summary>
        /// Specifies the IExtension Interface Implementation.
        /// </summary>
        protected override void OnExtensionSelected() {
            base.OnExtensionSelected();
        }

        /// <summary>
        /// Specifies the IExtension Interface Implementation.
        /// </summary>
        protected override void OnExtensionUnselected() {
            base.OnExtensionUnselected();
        }

        /// <summary>
        /// Specifies the IExtension Interface implementation.
        /// </summary>
        /// <param name="oMapWnd"></param>
        public override void AttachWindow (cMapWndCtrl oMapWnd) {

            // Cleared first, so a null window, or one without a workspace, leaves the extension
            // detached. In that case nothing is subscribed and RefreshDialog is not called from
            // here.
            m_oMapWND = null;

            if (oMapWnd != null) 
            {
                if (oMapWnd.Workspace != null)
                {
                    m_oMapWND = oMapWnd;

                    // Errors come from the workspace's current context.
                    // Workspace_OnChangeEcfContext repeats this whenever the context changes.
                    m_oCatalog = m_oMapWND.Workspace.EcfContext;


                    // Lets the filters manager refresh its status against the newly attached
                    // workspace before anything is filtered.
                    m_oFiltersManager.RefreshStatus();

                    if (m_oCatalog != null)
                    {
                        if (m_oCatalog.ErrorsHandler != null)
                        {
                            // Cleared before subscribing and loading, so the view is rebuilt only
                            // from this catalog's errors.
                            m_lvList.Items.Clear();

                            // The same three handlers are removed again in DetachWindow and in
                            // Workspace_OnChangeEcfContext, so the pairs must stay in step.
                            m_oCatalog.ErrorsHandler.OnAddedError += new cEcfConfiguration.cErrorsHandler.AddedErrorEventHandler(ErrorsHandler_OnAddedError);
                            m_oCatalog.ErrorsHandler.OnRemovedError += new cEcfConfiguration.cErrorsHandler.RemovedErrorEventHandler(ErrorsHandler_OnRemovedError);
                            m_oCatalog.ErrorsHandler.OnClearErrors += new cEcfConfiguration.cErrorsHandler.ClearErrorsEventHandler(ErrorsHandler_OnClearErrors);
                            
                            // LoadErrors fills m_lErrorList and the value lists, and ShowErrors
                            // then filters and rebuilds the view. The order matters because
                            // ShowErrors reads what LoadErrors fills.
                            LoadErrors();
                            ShowErrors();

                        }
                    }

                    // After-render draws the errors, state notifications refresh the filters, and
                    // a context change moves the subscriptions to the new catalog.
                    m_oMapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(Workspace_OnAfterRenderWorkspace);
                    m_oMapWND.Workspace.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(Workspace_OnNotifiedState);
                    m_oMapWND.Workspace.OnChangeEcfContext += new c3dWorkspace.ChangeEcfContextEventHandler(Workspace_OnChangeEcfContext);

                    // Mouse-down carries out the select and delete tools, and the tool-change
                    // event keeps the tool buttons and the cursor in step with the tool that is
                    // active.
                    m_oMapWND.MouseDown += new MouseEventHandler(m_oMapWND_MouseDown);
                    m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);

                    base.AttachWindow (oMapWnd);

                    // Runs only after m_oMapWND is set, so the buttons are enabled according to
                    // the errors just loaded.
                    RefreshDialog();
                }
            }
        }

        /// <summary>
        /// Specifies the IExtension Interface implementation.
        /// </summary>
        public override void DetachWindow () {

            // Workspace and window events are removed only when a window with a workspace was
            // attached. m_oMapWND is cleared inside that branch.
            if (m_oMapWND != null)
            {
                if (m_oMapWND.Workspace != null)
                {
                    m_oMapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(Workspace_OnAfterRenderWorkspace);
                    m_oMapWND.Workspace.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(Workspace_OnNotifiedState);
                    m_oMapWND.Workspace.OnChangeEcfContext -= new c3dWorkspace.ChangeEcfContextEventHandler(Workspace_OnChangeEcfContext);
                    
                    m_oMapWND.MouseDown -= new MouseEventHandler(m_oMapWND_MouseDown);
                    m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
                    
                    m_oMapWND = null;
                }
            }

            // Unsubscribes from the current catalog's errors handler. m_oCatalog itself is kept.
            if (m_oCatalog != null)
            {
                if (m_oCatalog.ErrorsHandler != null)
                {
                    m_oCatalog.ErrorsHandler.OnAddedError -= new cEcfConfiguration.cErrorsHandler.AddedErrorEventHandler(ErrorsHandler_OnAddedError);
                    m_oCatalog.ErrorsHandler.OnRemovedError -= new cEcfConfiguration.cErrorsHandler.RemovedErrorEventHandler(ErrorsHandler_OnRemovedError);
                    m_oCatalog.ErrorsHandler.OnClearErrors -= new cEcfConfiguration.cErrorsHandler.ClearErrorsEventHandler(ErrorsHandler_OnClearErrors);
                }
            }

            // Null tells RefreshDialog and ErrorsHandler_OnRemovedError that nothing is loaded.
            // AddError creates a new list on the next error.
            m_lErrorList = null;
            m_lCodes.Clear();
            m_lElements.Clear();
            m_lGisFiles.Clear();

            m_tsmiCode.Checked = m_tsmiElement.Checked = m_tsmiGisFile.Checked = m_tsmiState.Checked = false;
            m_tstxtCode.Text = m_tstxtElement.Text = m_tstxtGisFile.Text = m_tstxtState.Text = "";
            // Filter values go back to their unset markers: int.MinValue for the code and null for
            // the element and the GIS file. The check handlers read these as not configured yet
            // and open the dialog on the next check. The state filter uses m_bFirstStateClick for
            // the same purpose.
            m_oCodeFilter.Code = int.MinValue;
            m_oElementFilter.Element = null;
            m_oGisFileFilter.GisFile = null;
            m_bFirstStateClick = true;


            base.DetachWindow ();

            // m_oMapWND may be null by now, in which case this disables every tool.
            RefreshDialog();
        }

        /// <summary>
        /// Property from IMapExtension to return the description of the feature extension.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription() {
            // Name, description and category all come from the extension's resources under fixed
            // keys.
            return (ResourceHelper.GetString("Application_ExtDescription"));
        }

        /// <summary>
        /// Property from IMapExtension to return the name of the feature extension.
        /// </summary>
        /// <returns></returns>
        public override string GetExtensionName() {
            return (ResourceHelper.GetString("Application_ExtName"));
        }

        /// <summary>
        /// Property from IMapExtension to return the category of the feature extension.
        /// </summary>
        /// <returns></returns>
        public override string GetCategoryName() {
            return (ResourceHelper.GetString("Application_ExtCategory"));
        }

        #region Workspace events

        /// <summary>
        /// Draws the listed errors over the map.
        /// </summary>
        /// <param name="oCamera">Camera parameters</param>
        void Workspace_OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            // Row index of the selected error found during the pass, or -1 if no row is selected.
            // With several rows selected, the last one in list order wins.
            int nIndex = -1;
            // Nothing is drawn while the eye button is unchecked. m_chShowErrors_Click repaints
            // after each toggle.
            if (m_chShowErrors.Checked)
            {
                // An exception ends the drawing for this frame and is swallowed, so the render
                // caller never sees it.
                try
                {
                    foreach (ListViewItem oListViewItem in m_lvList.Items)
                    {
                        // AddErrorToListView stores the error item in each row's Tag. Rows without
                        // one are skipped.
                        cEcfConfiguration.cErrorItem oErrorItem = oListViewItem.Tag as cEcfConfiguration.cErrorItem;

                        if (oErrorItem != null)
                        {
                            // Each error gets a fresh symbol, built from the feature that matches
                            // its code and from its owning GIS file.
                            cGisFile oGisFile = oErrorItem.OwnerList.OwnerFile;
                            cEcfConfiguration.cFeature oFeature = m_oCatalog.GetFeature(oErrorItem.Code);
                            cMapSymbol oSymbolErrorFeature = cMapSymbol.CreateObject(oFeature, oGisFile);

                            // Selected rows get the highlight colour: on OutlineColor when the
                            // symbol is a cMapSymbolPOL, and on Color otherwise.
                            if (oListViewItem.Selected)
                            {
                                nIndex = oListViewItem.Index;
                                cMapSymbolPOL pol = oSymbolErrorFeature as cMapSymbolPOL;
                                if (pol != null)
                                    pol.OutlineColor = 0xFFFF00;
                                else
                                    oSymbolErrorFeature.Color = 0xFFFF00;
                            }

                            m_oMapWND.Workspace.Render(oErrorItem.Figure, oSymbolErrorFeature);
                        }
                    }

                    // The last selected row is drawn a second time after every other figure, so
                    // its highlighted symbol ends up on top of the figures drawn after it in the
                    // first pass.
                    if (nIndex != -1)
                    {
                        ListViewItem oListViewItem = m_lvList.Items[nIndex];
                        cEcfConfiguration.cErrorItem oErrorItem = oListViewItem.Tag as cEcfConfiguration.cErrorItem;

                        cGisFile oGisFile = oErrorItem.OwnerList.OwnerFile;
                        cEcfConfiguration.cFeature oFeature = m_oCatalog.GetFeature(oErrorItem.Code);
                        cMapSymbol oSymbolErrorFeature = cMapSymbol.CreateObject(oFeature, oGisFile);

                        cMapSymbolPOL pol = oSymbolErrorFeature as cMapSymbolPOL;
                        if (pol != null)
                            pol.OutlineColor = 0xFFFF00;
                        else
                            oSymbolErrorFeature.Color = 0xFFFF00;

                        m_oMapWND.Workspace.Render(oErrorItem.Figure, oSymbolErrorFeature);                 
                    }
                }
                catch
                {
                }
            }
        }

        bool Workspace_OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
        {
            // Feature file or feature on/off changes only update filter status. Files added or removed also
            // rebuild the list. The handler returns true in every case.
            if (eNotifyCode == eNotifyCodes.ObjectOnOff || eNotifyCode == eNotifyCodes.FeatureOnOff)
            {
                // Only the filters manager's status is refreshed here; the list is not rebuilt for
                // on/off changes.
                m_oFiltersManager.RefreshStatus();
            }

            if (eNotifyCode == eNotifyCodes.ObjectAdded || eNotifyCode == eNotifyCodes.ObjectRemoved)
            {
                m_oFiltersManager.RefreshStatus();
                // Added or removed objects also rebuild the list from the full error list through
                // the filters.
                ShowErrors();
            }

            return true;
        }

        #endregion

        #region Errors events

        /// <summary>
        /// The errors handler calls this for each new error. The error joins the full list and the
        /// value lists, and gets its row directly, not through Filter, so m_lShowErrorList is not
        /// updated.
        /// </summary>
        void ErrorsHandler_OnAddedError(cEcfConfiguration oEcfContext, cGisFile oOwnerFile, cElement oElement, cEcfConfiguration.cErrorItem oErrorItem, object userData)
        {
            AddError(oErrorItem);
            AddErrorToListView(oErrorItem);

            // Status text has the form <Error> "code: message" <ErrorsManager_Added>., where the
            // bracketed parts are resource strings.
            SetStatusPanelText(ResourceHelper.GetString("Error") + " \"" + oErrorItem.Code + ": " + oErrorItem.Message + "\" " + ResourceHelper.GetString("ErrorsManager_Added") + ".");
        }

        /// <summary>
        /// Removes the row that holds this exact error item and repaints. The whole handler is
        /// skipped while m_lErrorList is null, that is while the extension is detached.
        /// </summary>
        void ErrorsHandler_OnRemovedError(cEcfConfiguration oEcfContext, cGisFile oOwnerFile, cElement oElement, cEcfConfiguration.cErrorItem oErrorItem)
        {
            if (m_lErrorList != null)
            {
                m_lErrorList.Remove(oErrorItem);
                // An empty list sets m_bNoErrors, so the RefreshDialog below resets every filter
                // and clears the value lists.
                if (m_lErrorList.Count <= 0)
                    m_bNoErrors = true;
                foreach (ListViewItem oItem in m_lvList.Items)
                {
                    cEcfConfiguration.cErrorItem oTemp = oItem.Tag as cEcfConfiguration.cErrorItem;
                    if ((oTemp != null) && (oTemp == oErrorItem))
                    {
                        m_lvList.Items.Remove(oItem);
                        this.m_oMapWND.Refresh();
                        // The loop stops right after the removal, which both handles the first
                        // match only and avoids going on through the collection it just changed.
                        break;
                    }
                }

                RefreshDialog();
            }
        }

        void ErrorsHandler_OnClearErrors(cEcfConfiguration oEcfContext, bool bDeleteErrorsFile)
        {
            // The view is emptied even while detached. The lists and the dialog are only touched
            // when m_lErrorList exists.
            m_lvList.Items.Clear();
            if (m_lErrorList != null)
            {
                m_lErrorList.Clear();
                m_bNoErrors = true;

                RefreshDialog();
            }
        }

        #endregion

        /// <summary>
        /// Moves the three handler subscriptions from the old catalog to the workspace's new
        /// context, then reloads everything from it.
        /// </summary>
        void Workspace_OnChangeEcfContext(cEcfConfiguration oEcfContext)
        {
            if (m_oCatalog != null)
            {
                if (m_oCatalog.ErrorsHandler != null)
                {
                    m_oCatalog.ErrorsHandler.OnAddedError -= new cEcfConfiguration.cErrorsHandler.AddedErrorEventHandler(ErrorsHandler_OnAddedError);
                    m_oCatalog.ErrorsHandler.OnRemovedError -= new cEcfConfiguration.cErrorsHandler.RemovedErrorEventHandler(ErrorsHandler_OnRemovedError);
                    m_oCatalog.ErrorsHandler.OnClearErrors -= new cEcfConfiguration.cErrorsHandler.ClearErrorsEventHandler(ErrorsHandler_OnClearErrors);
                }
            }

            // m_oMapWND is read without a null check; this handler is only subscribed while a
            // window is attached.
            m_oCatalog = m_oMapWND.Workspace.EcfContext;

            if (m_oCatalog != null)
            {
                if (m_oCatalog.ErrorsHandler != null)
                {
                    m_lvList.Items.Clear();

                    m_oCatalog.ErrorsHandler.OnAddedError += new cEcfConfiguration.cErrorsHandler.AddedErrorEventHandler(ErrorsHandler_OnAddedError);
                    m_oCatalog.ErrorsHandler.OnRemovedError += new cEcfConfiguration.cErrorsHandler.RemovedErrorEventHandler(ErrorsHandler_OnRemovedError);
                    m_oCatalog.ErrorsHandler.OnClearErrors += new cEcfConfiguration.cErrorsHandler.ClearErrorsEventHandler(ErrorsHandler_OnClearErrors);
                     
                    // Emptied before LoadErrors because AddError only skips duplicates: without
                    // this, errors from the previous context would stay in the list.
                    if (m_lErrorList != null)
                    {
                        m_lErrorList.Clear();
                    }

                    LoadErrors();
                    ShowErrors();

                    RefreshDialog();
                }
            }
        }

        #endregion

        #region Event m_oMapWND Handlers

        void m_oMapWND_MouseDown(object sender, MouseEventArgs e)
        {

            List<cEcfConfiguration.cErrorItem> lErrorItems = new List<cEcfConfiguration.cErrorItem>();
            lErrorItems.Clear();

            // Select and delete-one pick a single error at the clicked point. The rectangle tool
            // takes every error inside a dragged rectangle.
            if (((int)m_oMapWND.UserTool == m_oSelectCommandId) || ((int)m_oMapWND.UserTool == m_oDeleteCommandId))
            {
                // Point picking is off while errors are hidden on the map.
                if (m_chShowErrors.Checked)
                {

                    tPoint3D oMapPoint = m_oMapWND.ToMapPoint(e.X, e.Y);

                    cEcfConfiguration.cErrorItem oErrorItemSelected = null;
                    // Searches the full list, not only the rows on show, and takes the first error
                    // whose figure extent contains the point. Overlapping errors therefore resolve
                    // to the one earlier in m_lErrorList. SelectErrors can only select rows that
                    // exist, so a picked error that a filter hides selects nothing.
                    foreach (cEcfConfiguration.cErrorItem oErrorItem in m_lErrorList)
                    {
                        if (oErrorItem.Figure.Extent.Contains(oMapPoint))
                        {
                            oErrorItemSelected = oErrorItem;
                            break;
                        }
                    }

                    if (oErrorItemSelected != null)
                    {
                        lErrorItems.Add(oErrorItemSelected);

                        if ((int)m_oMapWND.UserTool == m_oSelectCommandId)
                        {
                            SelectErrors(lErrorItems);
                        }
                        else
                        {
                            // Delete first selects the row because RemoveErrors works on the list
                            // view's selected rows; it then asks for confirmation before anything
                            // is removed.
                            SelectErrors(lErrorItems);
                            RemoveErrors();
                        }
                    }
                }
            }
            else if ((int)m_oMapWND.UserTool == m_oDeleteVariousCommandId)
            {
                // Lets the user drag a rectangle on the map. A null result ends the handler
                // without changes.
                cElement oElement = m_oMapWND.DrawingEngine.TrackRectangle(false);
                if (oElement != null)
                {
                    cExtent oWindowExtent = oElement.GetExtent();

                    foreach (cEcfConfiguration.cErrorItem oErrorItem in m_lErrorList)
                    {
                        // Unlike point picking, this tests each error's Location rather than its
                        // figure extent, and collects every match.
                        if (oWindowExtent.Contains(oErrorItem.Location))
                        {
                            lErrorItems.Add(oErrorItem);
                        }
                    }
                    // The matches are selected in the view and then go through the same
                    // confirmation and removal as single deletes.
                    if (lErrorItems.Count > 0)
                    {
                        SelectErrors(lErrorItems);
                        RemoveErrors();
                    }
                }
            }
        }

        void m_oMapWND_OnChangeUserTool(eUserToolTypes eUserTool)
        {
            // The current cursor is kept unless one of this extension's three tools is active.
            Cursor oCursor = m_oMapWND.Cursor;

            // Each button is checked only while its own tool id is active, so switching to any
            // other tool unchecks all three.
            m_tsbSelect.Checked = ((int)eUserTool == m_oSelectCommandId);
            m_tsbDelete.Checked = ((int)eUserTool == m_oDeleteCommandId);
            m_tsbDeleteVarious.Checked = ((int)eUserTool == m_oDeleteVariousCommandId);
            
            // Hand cursor for the select and delete-one tools, cross for the rectangle tool.
            if (m_tsbSelect.Checked || m_tsbDelete.Checked)
                oCursor = global::System.Windows.Forms.Cursors.Hand;
            else if (m_tsbDeleteVarious.Checked)
                oCursor = global::System.Windows.Forms.Cursors.Cross;

            m_oMapWND.Cursor = oCursor;
        }
        #endregion

        #region Event Handlers

        private void m_lvList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_oMapWND != null)
            {
                // Repaint first, so the after-render handler moves the highlight to the new
                // selection.
                this.m_oMapWND.Refresh();
            }

            if (m_lvList.SelectedItems.Count > 0)
            {
                int nIndex = m_lvList.SelectedIndices[0];
                List<cEcfConfiguration.cErrorItem> lErrorItems = new List<cEcfConfiguration.cErrorItem>();
                lErrorItems.Clear();
                // Collects the error item of every selected row, in the order of the selection
                // collection.
                foreach (ListViewItem oListViewItem in m_lvList.SelectedItems)
                {
                    cEcfConfiguration.cErrorItem oErrorItem = oListViewItem.Tag as cEcfConfiguration.cErrorItem;
                    lErrorItems.Add(oErrorItem);
                }

                // Subscribers get the full selection, not only the first row.
                SelectedErrors(lErrorItems);
            }
        }

        /// <summary>
        /// Runs after the user edits a row's state cell. It turns the cell text into a state and an
        /// icon, writes the state straight into the error item, and enables undo.
        /// </summary>
        private void m_lvList_OnSubItemDataChanged(cEditableListView.iItemEditor oEditor)
        {
            cEcfConfiguration.cErrorItem oErrorItem = (cEcfConfiguration.cErrorItem)oEditor.ListViewItem.Tag;


            int nImageIndex = 0;
            cEcfConfiguration.cErrorsHandler.eErrorStates nState = cEcfConfiguration.cErrorsHandler.eErrorStates.Normal;
            // The trimmed text is compared against three literal strings. Any other text becomes
            // Fictitious with icon 3.
            string sValue = oEditor.ListViewSubItem.Text.Trim();
            if (sValue.Equals("Activo"))
            {
                nImageIndex = 0;
                nState = cEcfConfiguration.cErrorsHandler.eErrorStates.Normal;
            }
            else if (sValue.Equals("Corregido"))
            {
                nImageIndex = 1;
                nState = cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved;
            }
            else if (sValue.Equals("Warning"))
            {
                nImageIndex = 2;
                nState = cEcfConfiguration.cErrorsHandler.eErrorStates.Warning;
            }
            else
            {
                nImageIndex = 3;
                nState = cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious;
            }
            oEditor.ListViewItem.ImageIndex = nImageIndex;
            // This State is what saving writes and what undo reverts. m_mErrorsUnSaved still holds
            // the earlier value.
            oErrorItem.State = nState;

            this.m_tsbUndoChanges.Enabled = true;
        }

        private void m_tsbCenterZoom_Click(object sender, EventArgs e)
        {
            // Zooms to the selected rows at the current scale without changing the scale.
            CenterErrors();
        }

        /// <summary>
        /// The scale items behave like radio buttons: each handler checks itself, unchecks the
        /// other four, stores its scale and recentres at once.
        /// </summary>
        private void m_tsmi50Scale_Click(object sender, EventArgs e)
        {
            m_tsmi50Scale.Checked = true;
            m_tsmi100Scale.Checked = m_tsmi500Scale.Checked = m_tsmi1000Scale.Checked = m_tsmi5000Scale.Checked = false;
            m_dZoomScale = 50d;
            CenterErrors();
        }

        private void m_tsmi100Scale_Click(object sender, EventArgs e)
        {
            m_tsmi100Scale.Checked = true;
            m_tsmi50Scale.Checked = m_tsmi500Scale.Checked = m_tsmi1000Scale.Checked = m_tsmi5000Scale.Checked = false;
            m_dZoomScale = 100d;
            CenterErrors();
        }

        private void m_tsmi500Scale_Click(object sender, EventArgs e)
        {
            m_tsmi500Scale.Checked = true;
            m_tsmi50Scale.Checked = m_tsmi100Scale.Checked = m_tsmi1000Scale.Checked = m_tsmi5000Scale.Checked = false;
            m_dZoomScale = 500d;
            CenterErrors();
        }

        private void m_tsmi1000Scale_Click(object sender, EventArgs e)
        {
            m_tsmi1000Scale.Checked = true;
            m_tsmi50Scale.Checked = m_tsmi100Scale.Checked = m_tsmi500Scale.Checked = m_tsmi5000Scale.Checked = false;
            m_dZoomScale = 1000d;
            CenterErrors();
        }

        private void m_tsmi5000Scale_Click(object sender, EventArgs e)
        {
            m_tsmi5000Scale.Checked = true;
            m_tsmi50Scale.Checked = m_tsmi100Scale.Checked = m_tsmi500Scale.Checked = m_tsmi1000Scale.Checked = false;
            m_dZoomScale = 5000d;
            CenterErrors();
        }

        private void m_tsbClean_Click(object sender, EventArgs e) {
            // Without a selected row nothing happens. RemoveErrors asks for confirmation and then
            // deletes every selected row.
            if (m_lvList.SelectedItems.Count < 1)
                return;

            RemoveErrors();
        }

        private void m_tsbCleanAll_Click(object sender, EventArgs e)
        {
            // After confirmation, the view, the handler's errors and every local list, the undo
            // snapshot included, are emptied. The handler's Clear is called with true.
            if (MessageBox.Show(ResourceHelper.GetString("RemoveAllErrors"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                m_lvList.Items.Clear();
                m_oCatalog.ErrorsHandler.Clear(true);
                
                m_lErrorList.Clear();
                m_lShowErrorList.Clear();
                m_mErrorsUnSaved.Clear();
                // Makes the RefreshDialog below reset every filter and empty the value lists.
                m_bNoErrors = true;

                RefreshDialog();

                this.m_oMapWND.Refresh();
            }
        }

        #region Filtrar por...

        /// <summary>
        /// On a check with no code set yet (int.MinValue), the handler proposes the first known
        /// code and opens the filter dialog. A cancel restores the unset marker and unchecks the
        /// item. A code kept from an earlier check is reused without a dialog.
        /// </summary>
        private void m_tsmiCode_CheckStateChanged(object sender, EventArgs e)
        {
            bool bCancel = false;
            if (m_tsmiCode.Checked)
            {
                if (m_oCodeFilter.Code == int.MinValue)
                {
                    // Needs at least one entry in m_lCodes.
                    m_oCodeFilter.Code = (int)m_lCodes[0];
                    m_oCodeFilter.Configure(out bCancel);
                }

                if (bCancel)
                {
                    m_oCodeFilter.Code = int.MinValue;
                    // Unchecking here raises CheckStateChanged again, and the nested call runs the
                    // else branch below, disabling the filter before this call goes on.
                    m_tsmiCode.Checked = false;
                }
                else
                {
                    m_oCodeFilter.Enabled = true;
                    m_tstxtCode.Text = m_oCodeFilter.Code.ToString();
                    m_tstxtCode.Visible = true;
                }
            }
            else
            {
                m_oCodeFilter.Enabled = false;
            }

            // Every branch rebuilds the list for the new filter set.
            ShowErrors();

            // The value item's check mark mirrors the filter's own.
            m_tstxtCode.Checked = m_tsmiCode.Checked;
        }

        /// <summary>
        /// Same flow as the code filter, with null as the unset marker and the first known element
        /// as the proposal. The element's id is shown as its value.
        /// </summary>
        private void m_tsmiElement_CheckStateChanged(object sender, EventArgs e)
        {
            bool bCancel = false;
            if (m_tsmiElement.Checked)
            {
                if (m_oElementFilter.Element == null)
                {
                    m_oElementFilter.Element = (m_lElements[0] as cElement);
                    m_oElementFilter.Configure(out bCancel);
                }

                if (bCancel)
                {
                    m_oElementFilter.Element = null;
                    m_tsmiElement.Checked = false;
                }
                else
                {
                    m_oElementFilter.Enabled = true;
                    m_tstxtElement.Text = m_oElementFilter.Element.id.ToString();
                    m_tstxtElement.Visible = true;
                }
            }
            else
            {
                m_oElementFilter.Enabled = false;
            }

            ShowErrors();

            m_tstxtElement.Checked = m_tsmiElement.Checked;
        }

        /// <summary>
        /// Uses m_bFirstStateClick in place of an unset value. The first check proposes the first
        /// entry of m_lStates and opens the dialog; later checks reuse the configured state and
        /// only refresh the shown label.
        /// </summary>
        private void m_tsmiState_CheckStateChanged(object sender, EventArgs e)
        {
            bool bCancel = false;
            if (m_tsmiState.Checked)
            {
                if (m_bFirstStateClick)
                {
                    // The entry is matched by name against the four states. With the constructor's
                    // order this picks Normal.
                    string sState = m_lStates[0].ToString();
                    if (sState == cEcfConfiguration.cErrorsHandler.eErrorStates.Normal.ToString())
                        m_oStateFilter.State = cEcfConfiguration.cErrorsHandler.eErrorStates.Normal;
                    else if (sState == cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious.ToString())
                        m_oStateFilter.State = cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious;
                    else if (sState == cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved.ToString())
                        m_oStateFilter.State = cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved;
                    else if (sState == cEcfConfiguration.cErrorsHandler.eErrorStates.Warning.ToString())
                        m_oStateFilter.State = cEcfConfiguration.cErrorsHandler.eErrorStates.Warning;

                    m_oStateFilter.Configure(out bCancel);

                    // Cleared before the cancel test, so that a cancelled dialog sets it back to
                    // true and the next check asks again.
                    m_bFirstStateClick = false;

                    if (bCancel)
                    {
                        m_bFirstStateClick = true;
                        // As with the code filter, unchecking re-enters this handler, whose else
                        // branch disables the state filter.
                        m_tsmiState.Checked = false;
                    }
                    else
                    {
                        m_oStateFilter.Enabled = true;
                        // Each state shows a resource label. Fictitious uses the Ignored_State
                        // text.
                        if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Normal)
                            m_tstxtState.Text = ResourceHelper.GetString("Normal_State");
                        else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious)
                            m_tstxtState.Text = ResourceHelper.GetString("Ignored_State");
                        else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved)
                            m_tstxtState.Text = ResourceHelper.GetString("Resolved_State");
                        else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Warning)
                            m_tstxtState.Text = ResourceHelper.GetString("Warning_State");

                        m_tstxtState.Visible = true;
                    }
                }
                else
                {
                    // The state from the earlier dialog is kept. Only the label is rewritten.
                    m_oStateFilter.Enabled = true;
                    if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Normal)
                        m_tstxtState.Text = ResourceHelper.GetString("Normal_State");
                    else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious)
                        m_tstxtState.Text = ResourceHelper.GetString("Ignored_State");
                    else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved)
                        m_tstxtState.Text = ResourceHelper.GetString("Resolved_State");
                    else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Warning)
                        m_tstxtState.Text = ResourceHelper.GetString("Warning_State");
                }
            }
            else
            {
                m_oStateFilter.Enabled = false;
            }

            ShowErrors();

            m_tstxtState.Checked = m_tsmiState.Checked;
        }

        /// <summary>
        /// Same flow as the code filter, with null as the unset marker and the first known GIS file
        /// as the proposal. The file's SourceName is shown.
        /// </summary>
        private void m_tsmiGisFile_CheckStateChanged(object sender, EventArgs e)
        {
            bool bCancel = false;
            if (m_tsmiGisFile.Checked)
            {
                if (m_oGisFileFilter.GisFile == null)
                {
                    m_oGisFileFilter.GisFile = (m_lGisFiles[0] as cGisFile);
                    m_oGisFileFilter.Configure(out bCancel);
                }

                if (bCancel)
                {
                    m_oGisFileFilter.GisFile = null;
                    m_tsmiGisFile.Checked = false;
                }
                else
                {
                    m_oGisFileFilter.Enabled = true;
                    m_tstxtGisFile.Text = m_oGisFileFilter.GisFile.SourceName;
                    m_tstxtGisFile.Visible = true;
                }
            }
            else
            {
                m_oGisFileFilter.Enabled = false;
            }

            ShowErrors();

            m_tstxtGisFile.Checked = m_tsmiGisFile.Checked;
        }

        #endregion

        #region Configurar...

        /// <summary>
        /// Opens the code dialog whether or not the filter is checked. On confirm it updates the
        /// shown value, and it rebuilds the list only while the filter is in use.
        /// </summary>
        private void m_tsmiCodeConfigure_Click(object sender, EventArgs e)
        {
            bool bCancel = false;

            m_oCodeFilter.Configure(out bCancel);

            if (!bCancel)
            {
                m_tstxtCode.Text = m_oCodeFilter.Code.ToString();
                if (m_tsmiCode.Checked)
                {
                    ShowErrors();
                }
            }
        }

        /// <summary>
        /// Same as the code configure item; the shown value is the chosen element's id.
        /// </summary>
        private void m_tsmiElementConfigure_Click(object sender, EventArgs e)
        {
            bool bCancel = false;

            m_oElementFilter.Configure(out bCancel);

            if (!bCancel)
            {
                m_tstxtElement.Text = m_oElementFilter.Element.id.ToString();
                if (m_tsmiElement.Checked)
                {
                    ShowErrors();
                }
            }
        }

        /// <summary>
        /// Same as the code configure item; the shown value is the chosen file's SourceName.
        /// </summary>
        private void m_tsmiGisFileConfigure_Click(object sender, EventArgs e)
        {
            bool bCancel = false;

            m_oGisFileFilter.Configure(out bCancel);

            if (!bCancel)
            {
                m_tstxtGisFile.Text = m_oGisFileFilter.GisFile.SourceName.ToString();
                if (m_tsmiGisFile.Checked)
                {
                    ShowErrors();
                }
            }
        }

        /// <summary>
        /// Does not clear m_bFirstStateClick, so the first later check still proposes the first
        /// state and opens the dialog again.
        /// </summary>
        private void m_tsmiStateConfigure_Click(object sender, EventArgs e)
        {
            bool bCancel = false;

            m_oStateFilter.Configure(out bCancel);

            if (!bCancel)
            {
                if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Normal)
                    m_tstxtState.Text = ResourceHelper.GetString("Normal_State");
                else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious)
                    m_tstxtState.Text = ResourceHelper.GetString("Ignored_State");
                else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved)
                    m_tstxtState.Text = ResourceHelper.GetString("Resolved_State");
                else if (m_oStateFilter.State == cEcfConfiguration.cErrorsHandler.eErrorStates.Warning)
                    m_tstxtState.Text = ResourceHelper.GetString("Warning_State");
                
                if (m_tsmiState.Checked)
                {
                    ShowErrors();
                }
            }
        }
        #endregion


        /// <summary>
        /// The menu item works the other way round from the filter: checking the item turns the
        /// visibility filter off, and unchecking turns it back on.
        /// </summary>
        private void m_tsmiVisibility_CheckStateChanged(object sender, EventArgs e)
        {
            if (m_tsmiVisibility.Checked)
            {
                m_oVisibilityFileFilter.Enabled = false;
            }
            else
            {
                m_oVisibilityFileFilter.Enabled = true;
            }

            ShowErrors();
        }

        /// <summary>
        /// The button has no CheckOnClick, so this handler toggles Checked itself and swaps the eye
        /// icon. The repaint then draws or leaves out the errors in
        /// Workspace_OnAfterRenderWorkspace.
        /// </summary>
        private void m_chShowErrors_Click(object sender, EventArgs e)
        {
            m_chShowErrors.Checked = !m_chShowErrors.Checked;
            m_chShowErrors.Image = m_chShowErrors.Checked ? global::TcErrorsManager.Properties.Resources.eye : global::TcErrorsManager.Properties.Resources.eyeStriked;

            if (m_oMapWND != null)
            {
                this.m_oMapWND.Refresh();
            }
        }

        private void m_tsmiUnmarkFilters_Click(object sender, EventArgs e)
        {
            //Unchecking all Filters without raising their events
            m_tsmiCode.CheckStateChanged -= new EventHandler(m_tsmiCode_CheckStateChanged);
            m_tsmiElement.CheckStateChanged -= new EventHandler(m_tsmiElement_CheckStateChanged);
            m_tsmiGisFile.CheckStateChanged -= new EventHandler(m_tsmiGisFile_CheckStateChanged);
            m_tsmiState.CheckStateChanged -= new EventHandler(m_tsmiState_CheckStateChanged);
            m_tsmiVisibility.CheckStateChanged -= new EventHandler(m_tsmiVisibility_CheckStateChanged);

            // Filter values, value items and m_bFirstStateClick are kept. Checking a filter again
            // therefore reuses its last value without opening its dialog. ShowErrors runs once,
            // after every filter is back to its unchecked state.
            m_oCodeFilter.Enabled = m_oElementFilter.Enabled = m_oGisFileFilter.Enabled = m_oStateFilter.Enabled = false;
            // The visibility filter goes back to its default, enabled, which matches its unchecked
            // menu item.
            m_oVisibilityFileFilter.Enabled = true;

            m_tsmiCode.Checked = m_tsmiElement.Checked = m_tsmiGisFile.Checked = m_tsmiState.Checked = m_tsmiVisibility.Checked = false;
            // The value items lose their check marks but keep their text and visibility.
            m_tstxtCode.Checked = m_tstxtElement.Checked = m_tstxtGisFile.Checked = m_tstxtState.Checked = false;

            ShowErrors();

            m_tsmiVisibility.CheckStateChanged += new EventHandler(m_tsmiVisibility_CheckStateChanged);
            m_tsmiCode.CheckStateChanged += new EventHandler(m_tsmiCode_CheckStateChanged);
            m_tsmiElement.CheckStateChanged += new EventHandler(m_tsmiElement_CheckStateChanged);
            m_tsmiGisFile.CheckStateChanged += new EventHandler(m_tsmiGisFile_CheckStateChanged);
            m_tsmiState.CheckStateChanged += new EventHandler(m_tsmiState_CheckStateChanged);
        }

        /// <summary>
        /// After confirmation, the handler saves the errors, the snapshot in m_mErrorsUnSaved takes
        /// the current states, and undo stays disabled until the next state edit.
        /// </summary>
        private void m_tsbSaveChanges_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(ResourceHelper.GetString("Save_Errors"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                m_oCatalog.ErrorsHandler.SaveAs(true, null);
                UpdateUnSavedErrors();
                this.m_tsbUndoChanges.Enabled = false;
            }
        }

        /// <summary>
        /// Restores the saved state of each error in the snapshot and rebuilds m_lErrorList from
        /// the snapshot's keys, so the list order follows the Hashtable's enumeration order. The
        /// list view is then rebuilt through ShowErrors.
        /// </summary>
        private void m_tsbUndoChanges_Click(object sender, EventArgs e)
        {
            this.m_tsbUndoChanges.Enabled = false;
            m_lErrorList.Clear();
            foreach (cEcfConfiguration.cErrorItem oErrorItem in m_mErrorsUnSaved.Keys)
            {
                oErrorItem.State = (cEcfConfiguration.cErrorsHandler.eErrorStates) m_mErrorsUnSaved[oErrorItem];
                m_lErrorList.Add(oErrorItem);
            }
            ShowErrors();
        }


        private int m_oPreviousToolId;

        /// <summary>
        /// Makes the select id the window's current tool. Map clicks are then handled in
        /// m_oMapWND_MouseDown while that tool is active. The tool in use before is stored in
        /// m_oPreviousToolId.
        /// </summary>
        private void m_tsbSelect_Click(object sender, EventArgs e)
        {
            m_oPreviousToolId = (int)m_oMapWND.UserTool;
            m_oMapWND.UserTool = (eUserToolTypes)m_oSelectCommandId;
        }

        /// <summary>
        /// Same as the select button, for the delete-one tool.
        /// </summary>
        private void m_tsbDelete_Click(object sender, EventArgs e)
        {
            m_oPreviousToolId = (int)m_oMapWND.UserTool;
            m_oMapWND.UserTool = (eUserToolTypes) m_oDeleteCommandId;
        }

        /// <summary>
        /// Same as the select button, for the rectangle delete tool.
        /// </summary>
        private void m_tsbDeleteVarious_Click(object sender, EventArgs e)
        {
            m_oPreviousToolId = (int)m_oMapWND.UserTool;
            m_oMapWND.UserTool = (eUserToolTypes) m_oDeleteVariousCommandId;
        }

        /// <summary>
        /// The button is hidden by InitializeComponent. Each click appends one error for the
        /// feature file selected in the legend, tied to the next element of that file. Any
        /// exception is swallowed.
        /// </summary>
        private void m_tsbtnAddErrors_Click(object sender, EventArgs e)
        {
            try
            {
                c3dFeatureFile oSelectedFile = m_oMapWND.Legend.SelectedObject as c3dFeatureFile;
                cGisFile oCurrentGisFile = oSelectedFile.GetGisFile();
                if (oSelectedFile != null)
                {
                    // m_nIndex 0 means no file has been opened yet. After that, a file with a
                    // different SourceName makes the iterator start again on the new file.
                    if ((m_nIndex == 0) || (!m_oGisFile.SourceName.Equals(oCurrentGisFile.SourceName)))
                    {
                        m_oGisFile = oSelectedFile.GetGisFile();
                        m_oGisFileElements = m_oGisFile.ToElements();
                        m_oIterator = m_oGisFileElements.GetEnumerator();
                    }
                    // Each click moves one element further through the file.
                    m_oIterator.MoveNext();
                    m_oCurrent = (cElement)m_oIterator.Current;

                    // The click count picks the case: the first click adds a Fictitious error at
                    // the element's centroid, with a null element; the second adds a Normal error,
                    // the third a Resolved error, and every later click a Warning error, each tied
                    // to the current element.
                    switch (m_nIndex)
                    {
                        case 0:
                            tPoint3D oLocation = m_oCurrent.GetCentroid();
                            m_oCatalog.ErrorsHandler.AppendError(m_oGisFile, null, 60001, cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious, oLocation, cEcfConfiguration.cErrorsHandler.eFigureTypes.Envelope, "(NULL)");
                            break;
                        case 1:
                            cElement oElement = new cElement();
                            oElement.id = 555;
                            m_oCatalog.ErrorsHandler.AppendError(m_oGisFile, m_oCurrent, 61603, cEcfConfiguration.cErrorsHandler.eErrorStates.Normal, cEcfConfiguration.cErrorsHandler.eFigureTypes.Envelope, "");
                            break;
                        case 2:
                            cElement oElement1 = new cElement();
                            oElement1.id = 333;
                            m_oCatalog.ErrorsHandler.AppendError(m_oGisFile, m_oCurrent, 61600, cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved, cEcfConfiguration.cErrorsHandler.eFigureTypes.Envelope, "");
                            break;
                        default:
                            cElement oElement2 = new cElement();
                            oElement2.id = 333;
                            m_oCatalog.ErrorsHandler.AppendError(m_oGisFile, m_oCurrent, 61205, cEcfConfiguration.cErrorsHandler.eErrorStates.Warning, cEcfConfiguration.cErrorsHandler.eFigureTypes.Envelope, "");
                            break;
                    }
                    // Counts every click that reaches this point, including clicks after a change
                    // of file.
                    m_nIndex++;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region interface Methods

        /// <summary>
        /// Updates current errors.
        /// </summary>
        public void RefreshGUI()
        {
            // Public entry point to refilter. It rebuilds the list and asks the workspace to
            // invalidate. A failure, for example with no window attached, is written to the trace
            // log instead of thrown.
            try
            {
                ShowErrors();
                m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, null, null);
            }
            catch (Exception ex)
            {
                Tracer.WriteError(ex);
            }
        }
        #endregion

        #region Methods

        private void AddErrorToListView(cEcfConfiguration.cErrorItem oError)
        {
            // The feature description and the error's own message are joined with ". " only when
            // both are non-empty. Description "A" with message "B" gives "A. B"; "A" with an empty
            // message gives "A"; no matching feature gives just the message.
            string sMessage = "";
            cEcfConfiguration.cFeature oFeature = m_oCatalog.GetFeature(oError.Code);
            if (oFeature != null)
                sMessage = oFeature.Description;

            if (sMessage != "" && oError.Message != "")
                sMessage += ". ";

            sMessage += oError.Message;

            // Columns follow the header order in InitializeComponent: code, message, element id,
            // state and GIS file name. The state text is left empty here, and column 3 gets the
            // editor below, so that index must match the state header.
            string[] asTemp = new string[5] { oError.Code.ToString(), sMessage, oError.OwnerList.Element.id.ToString(), "", oError.OwnerList.OwnerFile.SourceName };
            ListViewItem oLVI = new ListViewItem(asTemp);
            // Add returns the inserted item, whose Index and Tag are used below.
            oLVI = m_lvList.Items.Add(oLVI);
            oLVI.Tag = oError;

            EditableListView.Editors.cStandardItemEditor oErrorStateEditor = this.m_lvList.SetSubItemEditor(oLVI.Index, 3) as EditableListView.Editors.cStandardItemEditor;
            List<cEditableListView.cValue> lValues = new List<cEditableListView.cValue>();
            // Domain values 0 to 3 line up with the image indexes and with the switch below: 0
            // Normal, 1 Resolved, 2 Warning, 3 Ignored.
            lValues.Add(new cEditableListView.cValue(ResourceHelper.GetString("Normal_State"), 0));
            lValues.Add(new cEditableListView.cValue(ResourceHelper.GetString("Resolved_State"), 1));
            lValues.Add(new cEditableListView.cValue(ResourceHelper.GetString("Warning_State"), 2));
            lValues.Add(new cEditableListView.cValue(ResourceHelper.GetString("Ignored_State"), 3));
            oErrorStateEditor.Domain = lValues;

            switch (oError.State)
            {
                case cEcfConfiguration.cErrorsHandler.eErrorStates.Normal:
                    oErrorStateEditor.Value = 0;
                    oLVI.ImageIndex = 0;
                    break;
                case cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved:
                    oErrorStateEditor.Value = 1;
                    oLVI.ImageIndex = 1;
                    break;
                case cEcfConfiguration.cErrorsHandler.eErrorStates.Warning:
                    oErrorStateEditor.Value = 2;
                    oLVI.ImageIndex = 2;
                    break;
                // Every other state, Fictitious included, gets value 3 and icon 3.
                default:
                    oErrorStateEditor.Value = 3;
                    oLVI.ImageIndex = 3;
                    break;
            }

            // Runs once per row, so rebuilding a view of n rows refreshes the dialog n times.
            RefreshDialog();
        }


        /// <summary>
        /// Clears the view and adds one row per error in m_lShowErrorList, in that list's order.
        /// </summary>
        private void AddErrorsToListView()
        {
            m_lvList.Items.Clear();

            foreach (cEcfConfiguration.cErrorItem oError in m_lShowErrorList)
            {
                AddErrorToListView(oError);
            }
        }

        /// <summary>
        /// Registers an error once. An item already in the list is skipped; otherwise its code,
        /// element and GIS file join the value lists if they are new, and its current state becomes
        /// its undo snapshot.
        /// </summary>
        private void AddError(cEcfConfiguration.cErrorItem oError)
        {
            if (m_lErrorList == null)
            {
                m_lErrorList = new List<cEcfConfiguration.cErrorItem>();
            }

            if (!m_lErrorList.Contains(oError))
            {
                m_lErrorList.Add(oError);

                if (!m_lCodes.Contains(oError.Code))
                    m_lCodes.Add(oError.Code);
                if (!m_lElements.Contains(oError.OwnerList.Element))
                    m_lElements.Add(oError.OwnerList.Element);
                if (!m_lGisFiles.Contains(oError.OwnerList.OwnerFile))
                    m_lGisFiles.Add(oError.OwnerList.OwnerFile);

                m_mErrorsUnSaved[oError] = oError.State;
            }


            // Cleared even for a duplicate, since the list is non-empty in either case.
            m_bNoErrors = false;
        }

        /// <summary>
        /// Runs after a save. Only errors already in the snapshot get their current state; errors
        /// missing from it stay missing.
        /// </summary>
        private void UpdateUnSavedErrors()
        {
            foreach (cEcfConfiguration.cErrorItem oErrorItem in m_lErrorList)
            {
                if (m_mErrorsUnSaved.Contains(oErrorItem))
                {
                    m_mErrorsUnSaved[oErrorItem] = oErrorItem.State;
                }
            }
        }

        /// <summary>
        /// Public. It replaces the m_lShowErrorList reference with whatever the manager returns for
        /// the full list, so read the field after the call rather than keep an earlier reference.
        /// </summary>
        public void Filter()
        {
            m_lShowErrorList.Clear();
            m_lShowErrorList = m_oFiltersManager.Filter(m_lErrorList);
        }

        /// <summary>
        /// Walks every element the handler reports with errors and registers each of its errors
        /// through AddError. The view is not touched, so ShowErrors must follow.
        /// </summary>
        private void LoadErrors()
        {
            cEcfConfiguration.cErrorItem[] aErrors;
            foreach (cElement oListElement in m_oCatalog.ErrorsHandler.AvaliableElementsWithErrors())
            {
                aErrors = m_oCatalog.ErrorsHandler.GetErrors(oListElement);

                foreach (cEcfConfiguration.cErrorItem oError in aErrors)
                {
                    AddError(oError);
                }
            }
        }

        /// <summary>
        /// The usual path after any filter or list change: filter, rebuild the view from the
        /// result, then refresh the buttons and the counter.
        /// </summary>
        private void ShowErrors()
        {
            Filter();
            AddErrorsToListView();

            RefreshDialog();
        }

        /// <summary>
        /// Zooms to the selected rows' figures at m_dZoomScale. The first selected figure's extent
        /// is copied, each further one is added to it with cExtent.Add, and the zoom goes to the
        /// centre point of the result.
        /// </summary>
        private void CenterErrors()
        {
            cExtent oExtent = null;

            // Needs at least one selected row and an attached window; otherwise nothing happens.
            if (m_lvList.SelectedItems.Count > 0 && m_oMapWND != null)
            {
                cEcfConfiguration.cErrorItem oErrorItem = m_lvList.SelectedItems[0].Tag as cEcfConfiguration.cErrorItem;
                if (oErrorItem != null)
                {
                    // A copy is made so that Add below does not change the error's own figure
                    // extent.
                    oExtent = new cExtent(oErrorItem.Figure.Extent);
                }

                for (int i = 1; i < m_lvList.SelectedItems.Count; i++)
                {
                    cEcfConfiguration.cErrorItem oTempErrorItem = m_lvList.SelectedItems[i].Tag as cEcfConfiguration.cErrorItem;
                    if (oErrorItem != null)
                    {
                        if (oExtent == null)
                        {
                            oExtent = new cExtent(oTempErrorItem.Figure.Extent);
                        }
                        else
                        {
                            oExtent.Add(oTempErrorItem.Figure.Extent);
                        }
                    }
                }

                // Repainted right after the zoom, so the selected figures are highlighted at the
                // new view.
                m_oMapWND.DoZoomToPoint(oExtent.GetCenterPoint(), m_dZoomScale);
                this.m_oMapWND.Refresh();
            }
        }

        /// <summary>
        /// Asks for confirmation listing every selected error, then removes each one from the view,
        /// the handler, m_lErrorList and the undo snapshot, and prunes codes, elements and GIS
        /// files that no remaining error uses.
        /// </summary>
        private void RemoveErrors()
        {
            bool bExist = false;
            bool bExisto = false;
            bool bExistoGF = false;
            string sErrorString = "";

            foreach (ListViewItem oItem in m_lvList.SelectedItems)
            {
                cEcfConfiguration.cErrorItem oError = oItem.Tag as cEcfConfiguration.cErrorItem;
                // One "code: message" line per selected row for the confirmation text.
                sErrorString += oError.Code + ": " + oError.Message + Environment.NewLine;
            }

            if (MessageBox.Show(sErrorString + ResourceHelper.GetString("RemoveErrors"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                sErrorString = "";
                foreach (ListViewItem oListViewItem in m_lvList.SelectedItems)
                {
                    m_lvList.Items.Remove(oListViewItem);
                    cEcfConfiguration.cErrorItem oError = oListViewItem.Tag as cEcfConfiguration.cErrorItem;

                    // The status text reuses the same variable, this time as a comma-separated
                    // list of "code: message" entries.
                    sErrorString += oError.Code + ": " + oError.Message + ", ";
                                        
                    m_oCatalog.ErrorsHandler.RemoveErrors(oError);

                    m_lErrorList.Remove(oError);
                    m_mErrorsUnSaved.Remove(oError);
                }

                // Pruning loop: when an entry is removed, both the count and i step back, so the
                // entry that moves into the same index is checked next. With codes [5, 7, 9] and
                // only 9 left among the errors, i=0 removes 5, i=0 again removes 7, and i=0 then
                // finds 9, which stays.
                int nCodesCount = m_lCodes.Count;
                for (int i = 0; i < nCodesCount; i++)
                {
                    int nCode = (int)m_lCodes[i];
                    bExist = false;

                    foreach (cEcfConfiguration.cErrorItem oError in m_lErrorList)
                    {
                        if (oError.Code == nCode)
                        {
                            bExist = true;
                        }
                    }
                    if (!bExist)
                    {
                        m_lCodes.Remove(nCode);
                        nCodesCount--;
                        i--;
                    }
                }

                // Same pruning for elements, compared by reference with each remaining error's
                // owner element.
                int nElementsCount = m_lElements.Count;
                for (int i = 0; i < nElementsCount; i++)
                {
                    cElement oElement = (m_lElements[i] as cElement);
                    bExisto = false;

                    foreach (cEcfConfiguration.cErrorItem oError in m_lErrorList)
                    {
                        if (oError.OwnerList.Element == oElement)
                        {
                            bExisto = true;
                        }
                    }
                    if (!bExisto)
                    {
                        m_lElements.Remove(oElement);
                        nElementsCount--;
                        i--;
                    }
                }

                // Same pruning for GIS files, compared by reference with each remaining error's
                // owner file.
                int nGisFilesCount = m_lGisFiles.Count;
                for (int i = 0; i < nGisFilesCount; i++)
                {
                    cGisFile oGisFile = (m_lGisFiles[i] as cGisFile);
                    bExistoGF = false;

                    foreach (cEcfConfiguration.cErrorItem oError in m_lErrorList)
                    {
                        if (oError.OwnerList.OwnerFile == oGisFile)
                        {
                            bExistoGF = true;
                        }
                    }
                    if (!bExistoGF)
                    {
                        m_lGisFiles.Remove(oGisFile);
                        nGisFilesCount--;
                        i--;
                    }
                }

                // Text has the form <Errors_Selected> "list" <Removed>., with the bracketed parts
                // taken from resources.
                SetStatusPanelText(ResourceHelper.GetString("Errors_Selected") + " \"" + sErrorString + "\" " + ResourceHelper.GetString("Removed") + ".");

                // When the last error is gone, the RefreshDialog below runs the full filter reset.
                if (m_lErrorList.Count <= 0)
                    m_bNoErrors = true;

                RefreshDialog();
            }
        }

        /// <summary>
        /// Replaces the row selection with the rows whose error is in the given list, scrolls the
        /// first selected row into view and refreshes. Errors with no row in the view are ignored.
        /// </summary>
        private void SelectErrors(List<cEcfConfiguration.cErrorItem> lErrorItems)
        {
            this.m_lvList.SelectedItems.Clear();

            foreach (ListViewItem oListViewItem in m_lvList.Items)
            {
                if (lErrorItems.Contains((cEcfConfiguration.cErrorItem)oListViewItem.Tag))
                    oListViewItem.Selected = true;
            }

            if (this.m_lvList.SelectedItems.Count > 0)
            {
                this.m_lvList.SelectedItems[0].EnsureVisible();
            }

            this.RefreshDialog();
        }

        /// <summary>
        /// Brings the toolbar and the counter in line with the current state, and runs the pending
        /// reset when m_bNoErrors is set. With a window and a catalog, the error tools are enabled
        /// only while m_lErrorList has entries; without a window, every tool is disabled.
        /// </summary>
        private void RefreshDialog()
        {
            int nErrorCount = 0;
            int nShowErrorCount = 0;
            if (m_oMapWND != null)
            {
                if (m_lErrorList != null && m_oCatalog != null)
                {
                    // One flag drives every tool that needs at least one error.
                    bool bEnableErrorOperations = (m_lErrorList.Count > 0);
                    nErrorCount = m_lErrorList.Count;

                    m_tssbFilters.Enabled = bEnableErrorOperations;
                    m_tsbClean.Enabled = bEnableErrorOperations;
                    m_tsbCleanAll.Enabled = bEnableErrorOperations;
                    m_chShowErrors.Enabled = bEnableErrorOperations;
                    // Save stays enabled whenever a catalog exists, even with no errors. Undo is
                    // left as it is here.
                    m_tsbSaveChanges.Enabled = (m_oCatalog != null);
                    m_tsbCenterZoom.Enabled = bEnableErrorOperations;
                    m_tsbSelect.Enabled = bEnableErrorOperations;
                    m_tsbDelete.Enabled = bEnableErrorOperations;
                    m_tsbDeleteVarious.Enabled = bEnableErrorOperations;
                    m_tslNumberErrors.Enabled = bEnableErrorOperations;

                    // The shown count is the number of rows in the view, not the length of
                    // m_lShowErrorList.
                    if (m_lShowErrorList != null) nShowErrorCount = m_lvList.Items.Count;
                }
                // Without a catalog the add button is disabled and the view is emptied.
                if (m_oCatalog != null)
                    this.m_tsbtnAddErrors.Enabled = true;
                else
                {
                    this.m_tsbtnAddErrors.Enabled = false;
                    m_lvList.Items.Clear();
                }

                m_oMapWND.Refresh();
            }
            else
            {
                this.m_tsbtnAddErrors.Enabled = false;
                m_tssbFilters.Enabled = false;
                m_tsbClean.Enabled = false;
                m_tsbCleanAll.Enabled = false;
                m_chShowErrors.Enabled = false;
                m_tsbSaveChanges.Enabled = false;
                m_tsbCenterZoom.Enabled = false;
                m_tsbUndoChanges.Enabled = false;
                this.m_tsbSelect.Enabled = false;
                this.m_tsbDelete.Enabled = false;
                this.m_tsbDeleteVarious.Enabled = false;
                m_tslNumberErrors.Enabled = false;
            }
            // Reset after the last error is gone. The value lists are emptied; the filter handlers
            // are detached while every filter goes back to its unset value and the menu items are
            // unchecked, cleared and hidden; then the handlers are reattached and the flag
            // cleared. Unlike the unmark item, the filter values are thrown away, so the next
            // check of any filter opens its dialog again.
            if (m_bNoErrors)
            {
                m_lCodes.Clear();
                m_lElements.Clear();
                m_lGisFiles.Clear();
                SetStatusPanelText(ResourceHelper.GetString("AllErrorsRemoved"));

                m_tsmiCode.CheckStateChanged -= new EventHandler(m_tsmiCode_CheckStateChanged);
                m_tsmiElement.CheckStateChanged -= new EventHandler(m_tsmiElement_CheckStateChanged);
                m_tsmiGisFile.CheckStateChanged -= new EventHandler(m_tsmiGisFile_CheckStateChanged);
                m_tsmiState.CheckStateChanged -= new EventHandler(m_tsmiState_CheckStateChanged);
                m_tsmiVisibility.CheckStateChanged -= new EventHandler(m_tsmiVisibility_CheckStateChanged);

                m_oCodeFilter.Code = int.MinValue;
                m_oElementFilter.Element = null;
                m_bFirstStateClick = true;
                m_oGisFileFilter.GisFile = null;
                m_oCodeFilter.Enabled = m_oElementFilter.Enabled = m_oGisFileFilter.Enabled = m_oStateFilter.Enabled = false;
                m_oVisibilityFileFilter.Enabled = true;

                m_tsmiCode.Checked = m_tsmiElement.Checked = m_tsmiGisFile.Checked = m_tsmiState.Checked = m_tsmiVisibility.Checked = false;
                m_tstxtCode.Checked = m_tstxtElement.Checked = m_tstxtGisFile.Checked = m_tstxtState.Checked = false;

                m_tstxtCode.Text = m_tstxtElement.Text = m_tstxtGisFile.Text = m_tstxtState.Text = "";
                m_tstxtCode.Visible = m_tstxtElement.Visible = m_tstxtGisFile.Visible = m_tstxtState.Visible = false;

                m_tsmiVisibility.CheckStateChanged += new EventHandler(m_tsmiVisibility_CheckStateChanged);
                m_tsmiCode.CheckStateChanged += new EventHandler(m_tsmiCode_CheckStateChanged);
                m_tsmiElement.CheckStateChanged += new EventHandler(m_tsmiElement_CheckStateChanged);
                m_tsmiGisFile.CheckStateChanged += new EventHandler(m_tsmiGisFile_CheckStateChanged);
                m_tsmiState.CheckStateChanged += new EventHandler(m_tsmiState_CheckStateChanged);

                m_bNoErrors = false;
            }

            // The Number_Errors format gets the listed row count first and the total error count
            // second. Both stay 0 when detached or without a catalog.
            this.m_tslNumberErrors.Text = string.Format(ResourceHelper.GetString("Number_Errors"), nShowErrorCount, nErrorCount);
        }


        /// <summary>
        /// Linear search through the host's workspaces for one with this Guid. Returns false when
        /// no application is set.
        /// </summary>
        private Boolean DocExists(Guid docId)
        {
            if (m_oApplication != null)
            {
                for (int i = 0; i < m_oApplication.Workspaces.Length; i++)
                {
                    if (m_oApplication.Workspaces[i].Guid == docId)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes to the host's status panel only when it has one.
        /// </summary>
        private void SetStatusPanelText(string sText)
        {
            if (this.m_oApplication.StatusMessagePanel != null)
            {
                this.m_oApplication.StatusMessagePanel.Text = sText;
            }
        }
        #endregion
    }



}
