/*
 * Main MDI window of a map and 3D-object editor, built around a docking panel that hosts document
 * forms and tool windows. The constructor reads the execution-mode flags to decide which menus and
 * tool windows exist. The Load handler then restores the saved dock layout, opens the startup
 * document, fills the scale list, sets the working directory and help file, and hides the splash
 * form. Every open command leads either to AppendDocument, for .wld files, or to AppendObject,
 * which asks the user to pick or create a target document. UpdateSavingInterfaceUI keeps the save
 * buttons and the '*' caption marks in step with each document's IsDirty flag. Closing saves,
 * deletes temporary documents, writes the layout and disposes everything in that order.
 */
#region USING DIRECTIVES

using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.PrinterEngine;

using LORVETEC.Controls.MapEngine;

using LORVETEC.Services.RasterServer;

using LORVETEC.Controls.WinFormsUI;
#endregion

// ************************ COMIENZO DEL CODIGO **************************
namespace LORVETEC.Controls.Editor
{
    /// <summary> Resumen de cMainForm. </summary>
    public class cMainForm : System.Windows.Forms.Form, IMruClient
    {
        #region PRIVATE CONSTANTS, DELEGATES AND TYPES

        //* ****** delegados e imports *******
        private delegate void AsyncHideSplashFormHander();

        /// <summary>
        /// Bit flags: callers combine values with | and every check in this class tests a single
        /// bit with (mode &amp; flag) != 0.
        /// </summary>
        [Flags]
        public enum eExecutionModes : int
        {
            /// <summary>
            /// Normal has no bits, so (mode &amp; Normal) is always zero; it can only mean that no
            /// flag is set and cannot be tested like the other values.
            /// </summary>
            Normal = 0,
            /// <summary>
            /// SingleDocument hides Open, Save As, Rename and the MRU list, shows Restore, always
            /// creates the legend window, and makes Restore clear every open document after a Yes
            /// prompt.
            /// </summary>
            SingleDocument = 1,
            /// <summary>
            /// LocatorVisible has an effect only together with SingleDocument, where it shows the
            /// locator menu item and creates the locator window.
            /// </summary>
            LocatorVisible = 2,
            /// <summary>
            /// SelectorVisible likewise takes effect only with SingleDocument, creating the
            /// selector window and showing its menu item.
            /// </summary>
            SelectorVisible = 4,
            /// <summary>
            /// EditorEnabled creates the geoprocessor window and shows its menu item; without it
            /// AppendObject forces every new object to open with write mode off.
            /// </summary>
            EditorEnabled = 8,
            /// <summary>
            /// ForceDocument2D is applied in OnNotifyDocumentCreated by setting Camera.Forced2D on
            /// each new document view.
            /// </summary>
            ForceDocument2D = 16,
        }
        #endregion

        #region PRIVATE FIELDS

        //* ********* campos ***********
        private static cSplashForm ms_oSplashForm = new cSplashForm(true);

        private System.Windows.Forms.MainMenu oMainMenu;
        private System.Windows.Forms.MenuItem mnuConfig;
        private System.Windows.Forms.ToolBar tlbMainToolbar;
        /// <summary>
        /// Status bar and its three panels are internal so other types in the assembly can reach
        /// them; PanelClick and MouseMove locate the scale panel by adding up the widths of the
        /// first two panels.
        /// </summary>
        internal System.Windows.Forms.StatusBar stbMainStbar;
        internal System.Windows.Forms.StatusBarPanel stbMainMessage;
        internal System.Windows.Forms.StatusBarPanel stbCurrPoint;
        internal System.Windows.Forms.StatusBarPanel stbCurrScale;

        /// <summary>
        /// Central application object, created in the constructor with this form; it owns
        /// Documents, Aliases and Extensions, and Closing disposes it and sets it to null, which is
        /// why several handlers check it for null first.
        /// </summary>
        internal IApplication mi_Application;
        internal System.Windows.Forms.ProgressBar prgPercentDone;
        /// <summary>
        /// Scale combo that is floated over the scale panel of the status bar on click, and hidden
        /// again on mouse leave or once a new scale has been applied.
        /// </summary>
        private System.Windows.Forms.ComboBox lstScales;
        private System.Windows.Forms.MenuItem mnuSpatialBuilder;
        private System.Windows.Forms.PictureBox hdrPictureBox1;
        private System.Windows.Forms.PictureBox hdrPictureBox2;
        private System.Windows.Forms.ToolBarButton tbNewFILE;
        private System.Windows.Forms.ToolBarButton tbOpenPICT;
        private System.Windows.Forms.ToolBarButton tbSeparator3;
        private System.Windows.Forms.MenuItem mnuExit;
        private System.Windows.Forms.ImageList oImageList;
        private System.Windows.Forms.MenuItem mnuCreaFILE;
        private System.Windows.Forms.ToolTip oToolTip;
        private System.Windows.Forms.MenuItem mnuHelp;
        private System.Windows.Forms.MenuItem mnuAbout;
        private System.Windows.Forms.ToolBarButton tbOpenDBMS;
        private System.Windows.Forms.MenuItem mnuOpenDBMS;
        private System.Windows.Forms.MenuItem mnuSeparatorT1;
        private System.Windows.Forms.MenuItem mnuOptions;
        private System.Windows.Forms.MenuItem mnuSeparatorF1;

        /// <summary>
        /// Docking host for document forms and tool windows; Closing sets it to null after saving
        /// the layout, so late events test it before use.
        /// </summary>
        private LORVETEC.Controls.WinFormsUI.DockPanel dockManager;
        private System.Windows.Forms.MenuItem mnuPrintDocument;
        private System.Windows.Forms.MenuItem mnuPrintPreview;
        private System.Windows.Forms.MenuItem mnuPrintSetup;
        private System.Windows.Forms.MenuItem mnuTools;
        private System.Windows.Forms.MenuItem mnuSeparatorT0;

        //operaciones sobre los documentos
        private cGeoProcessorForm   m_oGeoProcessor = null;
        /// <summary>
        /// Created in both branches of the constructor, so the RecordsetExplorer property and the
        /// layout serializers can use it once construction is done.
        /// </summary>
        private cGisRecordsetsForm  m_oGisRecordsets = null;

        private System.Windows.Forms.MenuItem mnuRenameDocument;
        private System.Windows.Forms.ToolBarButton tbOpenDOCM;
        private System.Windows.Forms.ToolBarButton tbSaveDOCM;
        private System.Windows.Forms.ToolBarButton tbSaveDOCS;
        private System.Windows.Forms.MenuItem mnuOpenFILE;
        private System.Windows.Forms.ToolBarButton tbOpenFILE;
        private System.Windows.Forms.ToolBarButton tbOpenRSRF;
        private System.Windows.Forms.MenuItem mnuSeparatorF2;
        private System.Windows.Forms.MenuItem mnuSeparatorF0;
        private System.Windows.Forms.MenuItem mnuOpenDOCS;
        private System.Windows.Forms.MenuItem mnuSaveAsDOC;
        private System.Windows.Forms.ToolBarButton tbOpenFWEB;
        private System.Windows.Forms.MenuItem mnuExtensions;
        private System.Windows.Forms.MenuItem mnuOpenQDRC;
        private System.Windows.Forms.ToolBarButton tbOpenQDRC;
        private System.Windows.Forms.MenuItem mnuWebUpdater;

        /// <summary>
        /// Single-document tool windows: all stay null unless SingleDocument is set, and then
        /// locator and selector also depend on their own flags; Closing disposes any that exist.
        /// </summary>
        internal cSingleLegendForm  m_oSngLegendForm = null;
        internal cSingleLocatorForm m_oSngLocatorForm = null;
        internal cSingleSelectorForm m_oSngSelectrForm = null;
        private System.Windows.Forms.ToolBarButton tbNewDOCM;
        private System.Windows.Forms.ToolBarButton tbWebUpdater;
        private System.Windows.Forms.ToolBarButton tbHelp;
        private System.Windows.Forms.ToolBarButton tbPrint;
        private System.Windows.Forms.ToolBarButton tbPreview;
        private System.Windows.Forms.ToolBarButton tbPageSettings;
        private System.Windows.Forms.ToolBarButton tbSeparatorT1;
        private System.Windows.Forms.ToolBarButton tbSeparatorT2;
        private System.Windows.Forms.ToolBarButton tbSeparatorT0;
        private System.Windows.Forms.ToolBarButton tbSeparatorT3;
        private System.Windows.Forms.MenuItem mnuSeparatorH0;
        private System.Windows.Forms.MenuItem mnuHelpContents;
        private System.Windows.Forms.MenuItem mnuHelpIndex;
        private System.Windows.Forms.MenuItem mnuHelpSearch;
        private System.Windows.Forms.MenuItem mnuLanguage;
        private System.Windows.Forms.HelpProvider oHelpProvider;

        private System.Windows.Forms.MenuItem mnuSingleLegend;
        private System.Windows.Forms.MenuItem mnuSingleLocator;
        private System.Windows.Forms.MenuItem mnuGisProcessor;
        private System.Windows.Forms.MenuItem mnuAliasSettings;
        private System.Windows.Forms.MenuItem mnuSingleSelector;
        private System.Windows.Forms.MenuItem mnuRestoreDOC;
        private System.Windows.Forms.MenuItem mnuFileMRU;
        /// <summary>
        /// Container that owns the image list and tooltip; Dispose releases it only when called
        /// with disposing true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region PUBLIC PROPERTIES

        //* ********* propiedades ***********
        public cGisRecordsetsCtrl RecordsetExplorer
        {
            // Forwards to the recordsets window, which the constructor always creates, so this is
            // non-null after construction.
            get { return m_oGisRecordsets.RecordsetExplorer; }
        }
        internal cGisRecordsetsForm RecordsetForm
        {
            get { return m_oGisRecordsets; }
        }
        public System.Windows.Forms.HelpProvider HelpProvider
        {
            get
            {
                return oHelpProvider;
            }
        }
        /// <summary>
        /// Hidden from the property grid; the value is fixed by the constructor argument.
        /// </summary>
        [Browsable(false)]
        public eExecutionModes ExecutionMode
        {
            get { return m_eExecutionMode; }
        }
        #endregion

        #region PRIVATE FIELDS

        //* ******** campos *********
        internal eExecutionModes m_eExecutionMode = eExecutionModes.LocatorVisible | eExecutionModes.SelectorVisible | eExecutionModes.EditorEnabled;

        /// <summary>
        /// Last .wld chosen through a file dialog, offered again as the preselected file the next
        /// time a document is opened.
        /// </summary>
        private string                      m_sLastDocSourceName = string.Empty;
        /// <summary>
        /// Last non-document source opened or created; SelectOpenFile uses it to preselect the file
        /// and pick the filter index.
        /// </summary>
        private string                      m_sLastSourceName = string.Empty;
        /// <summary>
        /// Startup document, null unless the path exists and ends in .wld; it also limits which
        /// persisted documents GetContentFromPersistString reloads.
        /// </summary>
        private string                      m_sDocumentFile = null;

        /// <summary>
        /// The three seed fields hold the last choices made in GetConnectionFactory and are passed
        /// back to it, so each new file creation starts from the previous settings.
        /// </summary>
        private IGisRecordset               m_oSeedRecordsetDef = null;
        private Hashtable                   m_oSeedParameters = null;
        private string                      m_sSeedSourceName = string.Empty;

        /// <summary>
        /// Computed once at construction as Data\printTemplate.xml beside the executable, and
        /// passed to every print and preview call.
        /// </summary>
        private string                      m_sXmlPrinterTemplateFile = Path.GetDirectoryName(Application.ExecutablePath) + @"\Data\printTemplate.xml";
        /// <summary>
        /// Bound to mnuFileMRU in the constructor; picking an entry calls back through
        /// IMruClient.OpenMruFile.
        /// </summary>
        private cMruManager                 m_oMruManager = new cMruManager();
        #endregion

        #region CONSTRUCTORS AND DESTRUCTORS
        /// <summary> Constructor de la clase. </summary>
        public cMainForm(string sDocumentFile, eExecutionModes eExecutionMode)
        {
            //
            // Necesario para admitir el Diseñador de Windows Forms
            //
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");
            // Example: an existing "C:\maps\city.WLD" is kept because the extension is lowercased
            // before comparing, while "city.shp" or a missing file gives null and no document is
            // opened at load.
            m_sDocumentFile = sDocumentFile != null && File.Exists(sDocumentFile) && Path.GetExtension(sDocumentFile).ToLower() == ".wld" ? sDocumentFile : null;
            //
            m_eExecutionMode = eExecutionMode;
            // Must run before the following lines, which all touch controls it creates.
            InitializeComponent();

            // Both save buttons start disabled and are enabled later only by
            // UpdateSavingInterfaceUI when some document is dirty.
            tbSaveDOCM.Enabled = tbSaveDOCS.Enabled = false;
            // Stays minimized until HideSplashForm maximizes it once the splash is gone.
            WindowState = FormWindowState.Minimized;

            // Created after the controls exist because it receives this form and works through its
            // menus and panels.
            mi_Application = new IApplication(this);

            // Gives the MRU manager the menu it fills and this form as the client it calls back.
            m_oMruManager.Initialize(this, mnuFileMRU);
            
            //si es unico puedo abrir,restaurar o guardar como
            if ((m_eExecutionMode & eExecutionModes.SingleDocument) != 0)
            {
                // In single-document mode the multi-document file commands are hidden and Restore
                // is shown instead.
                mnuOpenDOCS.Visible = mnuSaveAsDOC.Visible = mnuRenameDocument.Visible = mnuFileMRU.Visible = false;
                mnuRestoreDOC.Visible = true;

                mnuSingleLegend.Visible = true;
                // Locator and selector menu items follow their own flags, and their windows below
                // are created only when the item is visible.
                mnuSingleLocator.Visible = ((m_eExecutionMode & eExecutionModes.LocatorVisible) != 0);
                mnuSingleSelector.Visible = ((m_eExecutionMode & eExecutionModes.SelectorVisible) != 0);

                // The legend window is created unconditionally in single-document mode; Load shows
                // it if the restored layout left it hidden.
                m_oSngLegendForm = new cSingleLegendForm(mi_Application);
                if (mnuSingleLocator.Visible) m_oSngLocatorForm = new cSingleLocatorForm(mi_Application, false);
                if (mnuSingleSelector.Visible) m_oSngSelectrForm = new cSingleSelectorForm(mi_Application, false);

                // Tells the dock panel to run in its single-document mode.
                dockManager.SingleDocument = true;
            }

            // Both branches create the recordsets window; only the editor branch adds the
            // geoprocessor window and shows its menu item.
            if ((m_eExecutionMode & eExecutionModes.EditorEnabled) != 0)
            {
                mnuGisProcessor.Visible = true;
                m_oGeoProcessor = new cGeoProcessorForm(mi_Application);
                m_oGisRecordsets = new cGisRecordsetsForm(mi_Application);
            }
            else
            {
                mnuGisProcessor.Visible = false;
                m_oGisRecordsets = new cGisRecordsetsForm(mi_Application);
            }

            // The window title is the executable name without extension, replacing the resource
            // text set during InitializeComponent.
            Text = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
        }

        /// <summary> Limpiar los recursos que se estén utilizando. </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            // Any exception from the base Dispose is caught and discarded, so this method does not
            // throw from that call.
            try
            {
                base.Dispose(disposing);
            }
            catch
            {
            }
        }
        #endregion

        #region CONTAINER COMPONENT HANDLERS

        //* **** Eventos COMPONENTES e INICIALIZACION ****
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMainForm));
			this.oMainMenu = new System.Windows.Forms.MainMenu();
			this.mnuConfig = new System.Windows.Forms.MenuItem();
			this.mnuOpenDOCS = new System.Windows.Forms.MenuItem();
			this.mnuSaveAsDOC = new System.Windows.Forms.MenuItem();
			this.mnuRestoreDOC = new System.Windows.Forms.MenuItem();
			this.mnuFileMRU = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorF0 = new System.Windows.Forms.MenuItem();
			this.mnuCreaFILE = new System.Windows.Forms.MenuItem();
			this.mnuOpenFILE = new System.Windows.Forms.MenuItem();
			this.mnuOpenDBMS = new System.Windows.Forms.MenuItem();
			this.mnuOpenQDRC = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorF1 = new System.Windows.Forms.MenuItem();
			this.mnuPrintSetup = new System.Windows.Forms.MenuItem();
			this.mnuPrintPreview = new System.Windows.Forms.MenuItem();
			this.mnuPrintDocument = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorF2 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuTools = new System.Windows.Forms.MenuItem();
			this.mnuRenameDocument = new System.Windows.Forms.MenuItem();
			this.mnuSingleLegend = new System.Windows.Forms.MenuItem();
			this.mnuSingleSelector = new System.Windows.Forms.MenuItem();
			this.mnuSingleLocator = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorT0 = new System.Windows.Forms.MenuItem();
			this.mnuGisProcessor = new System.Windows.Forms.MenuItem();
			this.mnuExtensions = new System.Windows.Forms.MenuItem();
			this.mnuAliasSettings = new System.Windows.Forms.MenuItem();
			this.mnuSpatialBuilder = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorT1 = new System.Windows.Forms.MenuItem();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuLanguage = new System.Windows.Forms.MenuItem();
			this.mnuWebUpdater = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpContents = new System.Windows.Forms.MenuItem();
			this.mnuHelpIndex = new System.Windows.Forms.MenuItem();
			this.mnuHelpSearch = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorH0 = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tlbMainToolbar = new System.Windows.Forms.ToolBar();
			this.tbSeparatorT0 = new System.Windows.Forms.ToolBarButton();
			this.tbNewDOCM = new System.Windows.Forms.ToolBarButton();
			this.tbOpenDOCM = new System.Windows.Forms.ToolBarButton();
			this.tbSaveDOCM = new System.Windows.Forms.ToolBarButton();
			this.tbSaveDOCS = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorT1 = new System.Windows.Forms.ToolBarButton();
			this.tbNewFILE = new System.Windows.Forms.ToolBarButton();
			this.tbOpenFILE = new System.Windows.Forms.ToolBarButton();
			this.tbOpenDBMS = new System.Windows.Forms.ToolBarButton();
			this.tbOpenFWEB = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.tbOpenRSRF = new System.Windows.Forms.ToolBarButton();
			this.tbOpenQDRC = new System.Windows.Forms.ToolBarButton();
			this.tbOpenPICT = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorT2 = new System.Windows.Forms.ToolBarButton();
			this.tbPrint = new System.Windows.Forms.ToolBarButton();
			this.tbPreview = new System.Windows.Forms.ToolBarButton();
			this.tbPageSettings = new System.Windows.Forms.ToolBarButton();
			this.tbHelp = new System.Windows.Forms.ToolBarButton();
			this.tbWebUpdater = new System.Windows.Forms.ToolBarButton();
			this.tbSeparatorT3 = new System.Windows.Forms.ToolBarButton();
			this.stbMainStbar = new System.Windows.Forms.StatusBar();
			this.stbMainMessage = new System.Windows.Forms.StatusBarPanel();
			this.stbCurrPoint = new System.Windows.Forms.StatusBarPanel();
			this.stbCurrScale = new System.Windows.Forms.StatusBarPanel();
			this.dockManager = new Controls.WinFormsUI.DockPanel();
			this.prgPercentDone = new System.Windows.Forms.ProgressBar();
			this.lstScales = new System.Windows.Forms.ComboBox();
			this.hdrPictureBox1 = new System.Windows.Forms.PictureBox();
			this.hdrPictureBox2 = new System.Windows.Forms.PictureBox();
			this.oHelpProvider = new System.Windows.Forms.HelpProvider();
			((System.ComponentModel.ISupportInitialize)(this.stbMainMessage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbCurrPoint)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbCurrScale)).BeginInit();
			this.SuspendLayout();
			// 
			// oMainMenu
			// 
			this.oMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuConfig,
																					  this.mnuTools,
																					  this.mnuHelp});
			this.oMainMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oMainMenu.RightToLeft")));
			// 
			// mnuConfig
			// 
			this.mnuConfig.Enabled = ((bool)(resources.GetObject("mnuConfig.Enabled")));
			this.mnuConfig.Index = 0;
			this.mnuConfig.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuOpenDOCS,
																					   this.mnuSaveAsDOC,
																					   this.mnuRestoreDOC,
																					   this.mnuFileMRU,
																					   this.mnuSeparatorF0,
																					   this.mnuCreaFILE,
																					   this.mnuOpenFILE,
																					   this.mnuOpenDBMS,
																					   this.mnuOpenQDRC,
																					   this.mnuSeparatorF1,
																					   this.mnuPrintSetup,
																					   this.mnuPrintPreview,
																					   this.mnuPrintDocument,
																					   this.mnuSeparatorF2,
																					   this.mnuExit});
			this.mnuConfig.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuConfig.Shortcut")));
			this.mnuConfig.ShowShortcut = ((bool)(resources.GetObject("mnuConfig.ShowShortcut")));
			this.mnuConfig.Text = resources.GetString("mnuConfig.Text");
			this.mnuConfig.Visible = ((bool)(resources.GetObject("mnuConfig.Visible")));
			this.mnuConfig.Popup += new System.EventHandler(this.mnuConfig_Popup);
			// 
			// mnuOpenDOCS
			// 
			this.mnuOpenDOCS.Enabled = ((bool)(resources.GetObject("mnuOpenDOCS.Enabled")));
			this.mnuOpenDOCS.Index = 0;
			this.mnuOpenDOCS.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOpenDOCS.Shortcut")));
			this.mnuOpenDOCS.ShowShortcut = ((bool)(resources.GetObject("mnuOpenDOCS.ShowShortcut")));
			this.mnuOpenDOCS.Text = resources.GetString("mnuOpenDOCS.Text");
			this.mnuOpenDOCS.Visible = ((bool)(resources.GetObject("mnuOpenDOCS.Visible")));
			this.mnuOpenDOCS.Click += new System.EventHandler(this.mnuOpenDOCS_Click);
			// 
			// mnuSaveAsDOC
			// 
			this.mnuSaveAsDOC.Enabled = ((bool)(resources.GetObject("mnuSaveAsDOC.Enabled")));
			this.mnuSaveAsDOC.Index = 1;
			this.mnuSaveAsDOC.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSaveAsDOC.Shortcut")));
			this.mnuSaveAsDOC.ShowShortcut = ((bool)(resources.GetObject("mnuSaveAsDOC.ShowShortcut")));
			this.mnuSaveAsDOC.Text = resources.GetString("mnuSaveAsDOC.Text");
			this.mnuSaveAsDOC.Visible = ((bool)(resources.GetObject("mnuSaveAsDOC.Visible")));
			this.mnuSaveAsDOC.Click += new System.EventHandler(this.mnuSaveAsDOC_Click);
			// 
			// mnuRestoreDOC
			// 
			this.mnuRestoreDOC.Enabled = ((bool)(resources.GetObject("mnuRestoreDOC.Enabled")));
			this.mnuRestoreDOC.Index = 2;
			this.mnuRestoreDOC.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuRestoreDOC.Shortcut")));
			this.mnuRestoreDOC.ShowShortcut = ((bool)(resources.GetObject("mnuRestoreDOC.ShowShortcut")));
			this.mnuRestoreDOC.Text = resources.GetString("mnuRestoreDOC.Text");
			this.mnuRestoreDOC.Visible = ((bool)(resources.GetObject("mnuRestoreDOC.Visible")));
			this.mnuRestoreDOC.Click += new System.EventHandler(this.mnuRestoreDOC_Click);
			// 
			// mnuFileMRU
			// 
			this.mnuFileMRU.Enabled = ((bool)(resources.GetObject("mnuFileMRU.Enabled")));
			this.mnuFileMRU.Index = 3;
			this.mnuFileMRU.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuFileMRU.Shortcut")));
			this.mnuFileMRU.ShowShortcut = ((bool)(resources.GetObject("mnuFileMRU.ShowShortcut")));
			this.mnuFileMRU.Text = resources.GetString("mnuFileMRU.Text");
			this.mnuFileMRU.Visible = ((bool)(resources.GetObject("mnuFileMRU.Visible")));
			// 
			// mnuSeparatorF0
			// 
			this.mnuSeparatorF0.Enabled = ((bool)(resources.GetObject("mnuSeparatorF0.Enabled")));
			this.mnuSeparatorF0.Index = 4;
			this.mnuSeparatorF0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorF0.Shortcut")));
			this.mnuSeparatorF0.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorF0.ShowShortcut")));
			this.mnuSeparatorF0.Text = resources.GetString("mnuSeparatorF0.Text");
			this.mnuSeparatorF0.Visible = ((bool)(resources.GetObject("mnuSeparatorF0.Visible")));
			// 
			// mnuCreaFILE
			// 
			this.mnuCreaFILE.Enabled = ((bool)(resources.GetObject("mnuCreaFILE.Enabled")));
			this.mnuCreaFILE.Index = 5;
			this.mnuCreaFILE.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuCreaFILE.Shortcut")));
			this.mnuCreaFILE.ShowShortcut = ((bool)(resources.GetObject("mnuCreaFILE.ShowShortcut")));
			this.mnuCreaFILE.Text = resources.GetString("mnuCreaFILE.Text");
			this.mnuCreaFILE.Visible = ((bool)(resources.GetObject("mnuCreaFILE.Visible")));
			this.mnuCreaFILE.Click += new System.EventHandler(this.mnuCreaFILE_Click);
			// 
			// mnuOpenFILE
			// 
			this.mnuOpenFILE.Enabled = ((bool)(resources.GetObject("mnuOpenFILE.Enabled")));
			this.mnuOpenFILE.Index = 6;
			this.mnuOpenFILE.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOpenFILE.Shortcut")));
			this.mnuOpenFILE.ShowShortcut = ((bool)(resources.GetObject("mnuOpenFILE.ShowShortcut")));
			this.mnuOpenFILE.Text = resources.GetString("mnuOpenFILE.Text");
			this.mnuOpenFILE.Visible = ((bool)(resources.GetObject("mnuOpenFILE.Visible")));
			this.mnuOpenFILE.Click += new System.EventHandler(this.mnuOpenFILE_Click);
			// 
			// mnuOpenDBMS
			// 
			this.mnuOpenDBMS.Enabled = ((bool)(resources.GetObject("mnuOpenDBMS.Enabled")));
			this.mnuOpenDBMS.Index = 7;
			this.mnuOpenDBMS.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOpenDBMS.Shortcut")));
			this.mnuOpenDBMS.ShowShortcut = ((bool)(resources.GetObject("mnuOpenDBMS.ShowShortcut")));
			this.mnuOpenDBMS.Text = resources.GetString("mnuOpenDBMS.Text");
			this.mnuOpenDBMS.Visible = ((bool)(resources.GetObject("mnuOpenDBMS.Visible")));
			this.mnuOpenDBMS.Click += new System.EventHandler(this.mnuOpenDBMS_Click);
			// 
			// mnuOpenQDRC
			// 
			this.mnuOpenQDRC.Enabled = ((bool)(resources.GetObject("mnuOpenQDRC.Enabled")));
			this.mnuOpenQDRC.Index = 8;
			this.mnuOpenQDRC.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOpenQDRC.Shortcut")));
			this.mnuOpenQDRC.ShowShortcut = ((bool)(resources.GetObject("mnuOpenQDRC.ShowShortcut")));
			this.mnuOpenQDRC.Text = resources.GetString("mnuOpenQDRC.Text");
			this.mnuOpenQDRC.Visible = ((bool)(resources.GetObject("mnuOpenQDRC.Visible")));
			this.mnuOpenQDRC.Click += new System.EventHandler(this.mnuOpenQDRC_Click);
			// 
			// mnuSeparatorF1
			// 
			this.mnuSeparatorF1.Enabled = ((bool)(resources.GetObject("mnuSeparatorF1.Enabled")));
			this.mnuSeparatorF1.Index = 9;
			this.mnuSeparatorF1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorF1.Shortcut")));
			this.mnuSeparatorF1.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorF1.ShowShortcut")));
			this.mnuSeparatorF1.Text = resources.GetString("mnuSeparatorF1.Text");
			this.mnuSeparatorF1.Visible = ((bool)(resources.GetObject("mnuSeparatorF1.Visible")));
			// 
			// mnuPrintSetup
			// 
			this.mnuPrintSetup.Enabled = ((bool)(resources.GetObject("mnuPrintSetup.Enabled")));
			this.mnuPrintSetup.Index = 10;
			this.mnuPrintSetup.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuPrintSetup.Shortcut")));
			this.mnuPrintSetup.ShowShortcut = ((bool)(resources.GetObject("mnuPrintSetup.ShowShortcut")));
			this.mnuPrintSetup.Text = resources.GetString("mnuPrintSetup.Text");
			this.mnuPrintSetup.Visible = ((bool)(resources.GetObject("mnuPrintSetup.Visible")));
			this.mnuPrintSetup.Click += new System.EventHandler(this.mnuPrintSetup_Click);
			// 
			// mnuPrintPreview
			// 
			this.mnuPrintPreview.Enabled = ((bool)(resources.GetObject("mnuPrintPreview.Enabled")));
			this.mnuPrintPreview.Index = 11;
			this.mnuPrintPreview.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuPrintPreview.Shortcut")));
			this.mnuPrintPreview.ShowShortcut = ((bool)(resources.GetObject("mnuPrintPreview.ShowShortcut")));
			this.mnuPrintPreview.Text = resources.GetString("mnuPrintPreview.Text");
			this.mnuPrintPreview.Visible = ((bool)(resources.GetObject("mnuPrintPreview.Visible")));
			this.mnuPrintPreview.Click += new System.EventHandler(this.mnuPrintPreview_Click);
			// 
			// mnuPrintDocument
			// 
			this.mnuPrintDocument.Enabled = ((bool)(resources.GetObject("mnuPrintDocument.Enabled")));
			this.mnuPrintDocument.Index = 12;
			this.mnuPrintDocument.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuPrintDocument.Shortcut")));
			this.mnuPrintDocument.ShowShortcut = ((bool)(resources.GetObject("mnuPrintDocument.ShowShortcut")));
			this.mnuPrintDocument.Text = resources.GetString("mnuPrintDocument.Text");
			this.mnuPrintDocument.Visible = ((bool)(resources.GetObject("mnuPrintDocument.Visible")));
			this.mnuPrintDocument.Click += new System.EventHandler(this.mnuPrintDocument_Click);
			// 
			// mnuSeparatorF2
			// 
			this.mnuSeparatorF2.Enabled = ((bool)(resources.GetObject("mnuSeparatorF2.Enabled")));
			this.mnuSeparatorF2.Index = 13;
			this.mnuSeparatorF2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorF2.Shortcut")));
			this.mnuSeparatorF2.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorF2.ShowShortcut")));
			this.mnuSeparatorF2.Text = resources.GetString("mnuSeparatorF2.Text");
			this.mnuSeparatorF2.Visible = ((bool)(resources.GetObject("mnuSeparatorF2.Visible")));
			// 
			// mnuExit
			// 
			this.mnuExit.Enabled = ((bool)(resources.GetObject("mnuExit.Enabled")));
			this.mnuExit.Index = 14;
			this.mnuExit.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuExit.Shortcut")));
			this.mnuExit.ShowShortcut = ((bool)(resources.GetObject("mnuExit.ShowShortcut")));
			this.mnuExit.Text = resources.GetString("mnuExit.Text");
			this.mnuExit.Visible = ((bool)(resources.GetObject("mnuExit.Visible")));
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuTools
			// 
			this.mnuTools.Enabled = ((bool)(resources.GetObject("mnuTools.Enabled")));
			this.mnuTools.Index = 1;
			this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuRenameDocument,
																					  this.mnuSingleLegend,
																					  this.mnuSingleSelector,
																					  this.mnuSingleLocator,
																					  this.mnuSeparatorT0,
																					  this.mnuGisProcessor,
																					  this.mnuExtensions,
																					  this.mnuAliasSettings,
																					  this.mnuSpatialBuilder,
																					  this.mnuSeparatorT1,
																					  this.mnuOptions,
																					  this.mnuLanguage,
																					  this.mnuWebUpdater});
			this.mnuTools.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuTools.Shortcut")));
			this.mnuTools.ShowShortcut = ((bool)(resources.GetObject("mnuTools.ShowShortcut")));
			this.mnuTools.Text = resources.GetString("mnuTools.Text");
			this.mnuTools.Visible = ((bool)(resources.GetObject("mnuTools.Visible")));
			this.mnuTools.Popup += new System.EventHandler(this.mnuTools_Popup);
			// 
			// mnuRenameDocument
			// 
			this.mnuRenameDocument.Enabled = ((bool)(resources.GetObject("mnuRenameDocument.Enabled")));
			this.mnuRenameDocument.Index = 0;
			this.mnuRenameDocument.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuRenameDocument.Shortcut")));
			this.mnuRenameDocument.ShowShortcut = ((bool)(resources.GetObject("mnuRenameDocument.ShowShortcut")));
			this.mnuRenameDocument.Text = resources.GetString("mnuRenameDocument.Text");
			this.mnuRenameDocument.Visible = ((bool)(resources.GetObject("mnuRenameDocument.Visible")));
			this.mnuRenameDocument.Click += new System.EventHandler(this.mnuRenameDocument_Click);
			// 
			// mnuSingleLegend
			// 
			this.mnuSingleLegend.Enabled = ((bool)(resources.GetObject("mnuSingleLegend.Enabled")));
			this.mnuSingleLegend.Index = 1;
			this.mnuSingleLegend.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSingleLegend.Shortcut")));
			this.mnuSingleLegend.ShowShortcut = ((bool)(resources.GetObject("mnuSingleLegend.ShowShortcut")));
			this.mnuSingleLegend.Text = resources.GetString("mnuSingleLegend.Text");
			this.mnuSingleLegend.Visible = ((bool)(resources.GetObject("mnuSingleLegend.Visible")));
			this.mnuSingleLegend.Click += new System.EventHandler(this.mnuSingleLegend_Click);
			// 
			// mnuSingleSelector
			// 
			this.mnuSingleSelector.Enabled = ((bool)(resources.GetObject("mnuSingleSelector.Enabled")));
			this.mnuSingleSelector.Index = 2;
			this.mnuSingleSelector.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSingleSelector.Shortcut")));
			this.mnuSingleSelector.ShowShortcut = ((bool)(resources.GetObject("mnuSingleSelector.ShowShortcut")));
			this.mnuSingleSelector.Text = resources.GetString("mnuSingleSelector.Text");
			this.mnuSingleSelector.Visible = ((bool)(resources.GetObject("mnuSingleSelector.Visible")));
			this.mnuSingleSelector.Click += new System.EventHandler(this.mnuSingleTownships_Click);
			// 
			// mnuSingleLocator
			// 
			this.mnuSingleLocator.Enabled = ((bool)(resources.GetObject("mnuSingleLocator.Enabled")));
			this.mnuSingleLocator.Index = 3;
			this.mnuSingleLocator.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSingleLocator.Shortcut")));
			this.mnuSingleLocator.ShowShortcut = ((bool)(resources.GetObject("mnuSingleLocator.ShowShortcut")));
			this.mnuSingleLocator.Text = resources.GetString("mnuSingleLocator.Text");
			this.mnuSingleLocator.Visible = ((bool)(resources.GetObject("mnuSingleLocator.Visible")));
			this.mnuSingleLocator.Click += new System.EventHandler(this.mnuSingleLocator_Click);
			// 
			// mnuSeparatorT0
			// 
			this.mnuSeparatorT0.Enabled = ((bool)(resources.GetObject("mnuSeparatorT0.Enabled")));
			this.mnuSeparatorT0.Index = 4;
			this.mnuSeparatorT0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorT0.Shortcut")));
			this.mnuSeparatorT0.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorT0.ShowShortcut")));
			this.mnuSeparatorT0.Text = resources.GetString("mnuSeparatorT0.Text");
			this.mnuSeparatorT0.Visible = ((bool)(resources.GetObject("mnuSeparatorT0.Visible")));
			// 
			// mnuGisProcessor
			// 
			this.mnuGisProcessor.Enabled = ((bool)(resources.GetObject("mnuGisProcessor.Enabled")));
			this.mnuGisProcessor.Index = 5;
			this.mnuGisProcessor.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuGisProcessor.Shortcut")));
			this.mnuGisProcessor.ShowShortcut = ((bool)(resources.GetObject("mnuGisProcessor.ShowShortcut")));
			this.mnuGisProcessor.Text = resources.GetString("mnuGisProcessor.Text");
			this.mnuGisProcessor.Visible = ((bool)(resources.GetObject("mnuGisProcessor.Visible")));
			this.mnuGisProcessor.Click += new System.EventHandler(this.mnuGisProcessor_Click);
			// 
			// mnuExtensions
			// 
			this.mnuExtensions.Enabled = ((bool)(resources.GetObject("mnuExtensions.Enabled")));
			this.mnuExtensions.Index = 6;
			this.mnuExtensions.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuExtensions.Shortcut")));
			this.mnuExtensions.ShowShortcut = ((bool)(resources.GetObject("mnuExtensions.ShowShortcut")));
			this.mnuExtensions.Text = resources.GetString("mnuExtensions.Text");
			this.mnuExtensions.Visible = ((bool)(resources.GetObject("mnuExtensions.Visible")));
			this.mnuExtensions.Click += new System.EventHandler(this.mnuExtensions_Click);
			// 
			// mnuAliasSettings
			// 
			this.mnuAliasSettings.Enabled = ((bool)(resources.GetObject("mnuAliasSettings.Enabled")));
			this.mnuAliasSettings.Index = 7;
			this.mnuAliasSettings.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuAliasSettings.Shortcut")));
			this.mnuAliasSettings.ShowShortcut = ((bool)(resources.GetObject("mnuAliasSettings.ShowShortcut")));
			this.mnuAliasSettings.Text = resources.GetString("mnuAliasSettings.Text");
			this.mnuAliasSettings.Visible = ((bool)(resources.GetObject("mnuAliasSettings.Visible")));
			this.mnuAliasSettings.Click += new System.EventHandler(this.mnuAliasSettings_Click);
			// 
			// mnuSpatialBuilder
			// 
			this.mnuSpatialBuilder.Enabled = ((bool)(resources.GetObject("mnuSpatialBuilder.Enabled")));
			this.mnuSpatialBuilder.Index = 8;
			this.mnuSpatialBuilder.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSpatialBuilder.Shortcut")));
			this.mnuSpatialBuilder.ShowShortcut = ((bool)(resources.GetObject("mnuSpatialBuilder.ShowShortcut")));
			this.mnuSpatialBuilder.Text = resources.GetString("mnuSpatialBuilder.Text");
			this.mnuSpatialBuilder.Visible = ((bool)(resources.GetObject("mnuSpatialBuilder.Visible")));
			this.mnuSpatialBuilder.Click += new System.EventHandler(this.mnuSpatialBuilder_Click);
			// 
			// mnuSeparatorT1
			// 
			this.mnuSeparatorT1.Enabled = ((bool)(resources.GetObject("mnuSeparatorT1.Enabled")));
			this.mnuSeparatorT1.Index = 9;
			this.mnuSeparatorT1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorT1.Shortcut")));
			this.mnuSeparatorT1.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorT1.ShowShortcut")));
			this.mnuSeparatorT1.Text = resources.GetString("mnuSeparatorT1.Text");
			this.mnuSeparatorT1.Visible = ((bool)(resources.GetObject("mnuSeparatorT1.Visible")));
			// 
			// mnuOptions
			// 
			this.mnuOptions.Enabled = ((bool)(resources.GetObject("mnuOptions.Enabled")));
			this.mnuOptions.Index = 10;
			this.mnuOptions.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOptions.Shortcut")));
			this.mnuOptions.ShowShortcut = ((bool)(resources.GetObject("mnuOptions.ShowShortcut")));
			this.mnuOptions.Text = resources.GetString("mnuOptions.Text");
			this.mnuOptions.Visible = ((bool)(resources.GetObject("mnuOptions.Visible")));
			this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
			// 
			// mnuLanguage
			// 
			this.mnuLanguage.Enabled = ((bool)(resources.GetObject("mnuLanguage.Enabled")));
			this.mnuLanguage.Index = 11;
			this.mnuLanguage.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLanguage.Shortcut")));
			this.mnuLanguage.ShowShortcut = ((bool)(resources.GetObject("mnuLanguage.ShowShortcut")));
			this.mnuLanguage.Text = resources.GetString("mnuLanguage.Text");
			this.mnuLanguage.Visible = ((bool)(resources.GetObject("mnuLanguage.Visible")));
			this.mnuLanguage.Click += new System.EventHandler(this.mnuLanguage_Click);
			// 
			// mnuWebUpdater
			// 
			this.mnuWebUpdater.Enabled = ((bool)(resources.GetObject("mnuWebUpdater.Enabled")));
			this.mnuWebUpdater.Index = 12;
			this.mnuWebUpdater.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuWebUpdater.Shortcut")));
			this.mnuWebUpdater.ShowShortcut = ((bool)(resources.GetObject("mnuWebUpdater.ShowShortcut")));
			this.mnuWebUpdater.Text = resources.GetString("mnuWebUpdater.Text");
			this.mnuWebUpdater.Visible = ((bool)(resources.GetObject("mnuWebUpdater.Visible")));
			this.mnuWebUpdater.Click += new System.EventHandler(this.mnuWebUpdater_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Enabled = ((bool)(resources.GetObject("mnuHelp.Enabled")));
			this.mnuHelp.Index = 2;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpContents,
																					this.mnuHelpIndex,
																					this.mnuHelpSearch,
																					this.mnuSeparatorH0,
																					this.mnuAbout});
			this.mnuHelp.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelp.Shortcut")));
			this.mnuHelp.ShowShortcut = ((bool)(resources.GetObject("mnuHelp.ShowShortcut")));
			this.mnuHelp.Text = resources.GetString("mnuHelp.Text");
			this.mnuHelp.Visible = ((bool)(resources.GetObject("mnuHelp.Visible")));
			// 
			// mnuHelpContents
			// 
			this.mnuHelpContents.Enabled = ((bool)(resources.GetObject("mnuHelpContents.Enabled")));
			this.mnuHelpContents.Index = 0;
			this.mnuHelpContents.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelpContents.Shortcut")));
			this.mnuHelpContents.ShowShortcut = ((bool)(resources.GetObject("mnuHelpContents.ShowShortcut")));
			this.mnuHelpContents.Text = resources.GetString("mnuHelpContents.Text");
			this.mnuHelpContents.Visible = ((bool)(resources.GetObject("mnuHelpContents.Visible")));
			this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
			// 
			// mnuHelpIndex
			// 
			this.mnuHelpIndex.Enabled = ((bool)(resources.GetObject("mnuHelpIndex.Enabled")));
			this.mnuHelpIndex.Index = 1;
			this.mnuHelpIndex.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelpIndex.Shortcut")));
			this.mnuHelpIndex.ShowShortcut = ((bool)(resources.GetObject("mnuHelpIndex.ShowShortcut")));
			this.mnuHelpIndex.Text = resources.GetString("mnuHelpIndex.Text");
			this.mnuHelpIndex.Visible = ((bool)(resources.GetObject("mnuHelpIndex.Visible")));
			this.mnuHelpIndex.Click += new System.EventHandler(this.mnuHelpIndex_Click);
			// 
			// mnuHelpSearch
			// 
			this.mnuHelpSearch.Enabled = ((bool)(resources.GetObject("mnuHelpSearch.Enabled")));
			this.mnuHelpSearch.Index = 2;
			this.mnuHelpSearch.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelpSearch.Shortcut")));
			this.mnuHelpSearch.ShowShortcut = ((bool)(resources.GetObject("mnuHelpSearch.ShowShortcut")));
			this.mnuHelpSearch.Text = resources.GetString("mnuHelpSearch.Text");
			this.mnuHelpSearch.Visible = ((bool)(resources.GetObject("mnuHelpSearch.Visible")));
			this.mnuHelpSearch.Click += new System.EventHandler(this.mnuHelpSearch_Click);
			// 
			// mnuSeparatorH0
			// 
			this.mnuSeparatorH0.Enabled = ((bool)(resources.GetObject("mnuSeparatorH0.Enabled")));
			this.mnuSeparatorH0.Index = 3;
			this.mnuSeparatorH0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorH0.Shortcut")));
			this.mnuSeparatorH0.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorH0.ShowShortcut")));
			this.mnuSeparatorH0.Text = resources.GetString("mnuSeparatorH0.Text");
			this.mnuSeparatorH0.Visible = ((bool)(resources.GetObject("mnuSeparatorH0.Visible")));
			// 
			// mnuAbout
			// 
			this.mnuAbout.Enabled = ((bool)(resources.GetObject("mnuAbout.Enabled")));
			this.mnuAbout.Index = 4;
			this.mnuAbout.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuAbout.Shortcut")));
			this.mnuAbout.ShowShortcut = ((bool)(resources.GetObject("mnuAbout.ShowShortcut")));
			this.mnuAbout.Text = resources.GetString("mnuAbout.Text");
			this.mnuAbout.Visible = ((bool)(resources.GetObject("mnuAbout.Visible")));
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("oImageList.ImageSize")));
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tlbMainToolbar
			// 
			this.tlbMainToolbar.AccessibleDescription = resources.GetString("tlbMainToolbar.AccessibleDescription");
			this.tlbMainToolbar.AccessibleName = resources.GetString("tlbMainToolbar.AccessibleName");
			this.tlbMainToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tlbMainToolbar.Anchor")));
			this.tlbMainToolbar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("tlbMainToolbar.Appearance")));
			this.tlbMainToolbar.AutoSize = ((bool)(resources.GetObject("tlbMainToolbar.AutoSize")));
			this.tlbMainToolbar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlbMainToolbar.BackgroundImage")));
			this.tlbMainToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							  this.tbSeparatorT0,
																							  this.tbNewDOCM,
																							  this.tbOpenDOCM,
																							  this.tbSaveDOCM,
																							  this.tbSaveDOCS,
																							  this.tbSeparatorT1,
																							  this.tbNewFILE,
																							  this.tbOpenFILE,
																							  this.tbOpenDBMS,
																							  this.tbOpenFWEB,
																							  this.tbSeparator3,
																							  this.tbOpenRSRF,
																							  this.tbOpenQDRC,
																							  this.tbOpenPICT,
																							  this.tbSeparatorT2,
																							  this.tbPrint,
																							  this.tbPreview,
																							  this.tbPageSettings,
																							  this.tbHelp,
																							  this.tbWebUpdater,
																							  this.tbSeparatorT3});
			this.tlbMainToolbar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("tlbMainToolbar.ButtonSize")));
			this.tlbMainToolbar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tlbMainToolbar.Dock")));
			this.tlbMainToolbar.DropDownArrows = ((bool)(resources.GetObject("tlbMainToolbar.DropDownArrows")));
			this.tlbMainToolbar.Enabled = ((bool)(resources.GetObject("tlbMainToolbar.Enabled")));
			this.tlbMainToolbar.Font = ((System.Drawing.Font)(resources.GetObject("tlbMainToolbar.Font")));
			this.oHelpProvider.SetHelpKeyword(this.tlbMainToolbar, resources.GetString("tlbMainToolbar.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.tlbMainToolbar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tlbMainToolbar.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.tlbMainToolbar, resources.GetString("tlbMainToolbar.HelpString"));
			this.tlbMainToolbar.ImageList = this.oImageList;
			this.tlbMainToolbar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tlbMainToolbar.ImeMode")));
			this.tlbMainToolbar.Location = ((System.Drawing.Point)(resources.GetObject("tlbMainToolbar.Location")));
			this.tlbMainToolbar.Name = "tlbMainToolbar";
			this.tlbMainToolbar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tlbMainToolbar.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.tlbMainToolbar, ((bool)(resources.GetObject("tlbMainToolbar.ShowHelp"))));
			this.tlbMainToolbar.ShowToolTips = ((bool)(resources.GetObject("tlbMainToolbar.ShowToolTips")));
			this.tlbMainToolbar.Size = ((System.Drawing.Size)(resources.GetObject("tlbMainToolbar.Size")));
			this.tlbMainToolbar.TabIndex = ((int)(resources.GetObject("tlbMainToolbar.TabIndex")));
			this.tlbMainToolbar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("tlbMainToolbar.TextAlign")));
			this.oToolTip.SetToolTip(this.tlbMainToolbar, resources.GetString("tlbMainToolbar.ToolTip"));
			this.tlbMainToolbar.Visible = ((bool)(resources.GetObject("tlbMainToolbar.Visible")));
			this.tlbMainToolbar.Wrappable = ((bool)(resources.GetObject("tlbMainToolbar.Wrappable")));
			this.tlbMainToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbMainToolbar_ButtonClick);
			// 
			// tbSeparatorT0
			// 
			this.tbSeparatorT0.Enabled = ((bool)(resources.GetObject("tbSeparatorT0.Enabled")));
			this.tbSeparatorT0.ImageIndex = ((int)(resources.GetObject("tbSeparatorT0.ImageIndex")));
			this.tbSeparatorT0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparatorT0.Text = resources.GetString("tbSeparatorT0.Text");
			this.tbSeparatorT0.ToolTipText = resources.GetString("tbSeparatorT0.ToolTipText");
			this.tbSeparatorT0.Visible = ((bool)(resources.GetObject("tbSeparatorT0.Visible")));
			// 
			// tbNewDOCM
			// 
			this.tbNewDOCM.Enabled = ((bool)(resources.GetObject("tbNewDOCM.Enabled")));
			this.tbNewDOCM.ImageIndex = ((int)(resources.GetObject("tbNewDOCM.ImageIndex")));
			this.tbNewDOCM.Tag = "tbNewDOCM";
			this.tbNewDOCM.Text = resources.GetString("tbNewDOCM.Text");
			this.tbNewDOCM.ToolTipText = resources.GetString("tbNewDOCM.ToolTipText");
			this.tbNewDOCM.Visible = ((bool)(resources.GetObject("tbNewDOCM.Visible")));
			// 
			// tbOpenDOCM
			// 
			this.tbOpenDOCM.Enabled = ((bool)(resources.GetObject("tbOpenDOCM.Enabled")));
			this.tbOpenDOCM.ImageIndex = ((int)(resources.GetObject("tbOpenDOCM.ImageIndex")));
			this.tbOpenDOCM.Text = resources.GetString("tbOpenDOCM.Text");
			this.tbOpenDOCM.ToolTipText = resources.GetString("tbOpenDOCM.ToolTipText");
			this.tbOpenDOCM.Visible = ((bool)(resources.GetObject("tbOpenDOCM.Visible")));
			// 
			// tbSaveDOCM
			// 
			this.tbSaveDOCM.Enabled = ((bool)(resources.GetObject("tbSaveDOCM.Enabled")));
			this.tbSaveDOCM.ImageIndex = ((int)(resources.GetObject("tbSaveDOCM.ImageIndex")));
			this.tbSaveDOCM.Text = resources.GetString("tbSaveDOCM.Text");
			this.tbSaveDOCM.ToolTipText = resources.GetString("tbSaveDOCM.ToolTipText");
			this.tbSaveDOCM.Visible = ((bool)(resources.GetObject("tbSaveDOCM.Visible")));
			// 
			// tbSaveDOCS
			// 
			this.tbSaveDOCS.Enabled = ((bool)(resources.GetObject("tbSaveDOCS.Enabled")));
			this.tbSaveDOCS.ImageIndex = ((int)(resources.GetObject("tbSaveDOCS.ImageIndex")));
			this.tbSaveDOCS.Text = resources.GetString("tbSaveDOCS.Text");
			this.tbSaveDOCS.ToolTipText = resources.GetString("tbSaveDOCS.ToolTipText");
			this.tbSaveDOCS.Visible = ((bool)(resources.GetObject("tbSaveDOCS.Visible")));
			// 
			// tbSeparatorT1
			// 
			this.tbSeparatorT1.Enabled = ((bool)(resources.GetObject("tbSeparatorT1.Enabled")));
			this.tbSeparatorT1.ImageIndex = ((int)(resources.GetObject("tbSeparatorT1.ImageIndex")));
			this.tbSeparatorT1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparatorT1.Text = resources.GetString("tbSeparatorT1.Text");
			this.tbSeparatorT1.ToolTipText = resources.GetString("tbSeparatorT1.ToolTipText");
			this.tbSeparatorT1.Visible = ((bool)(resources.GetObject("tbSeparatorT1.Visible")));
			// 
			// tbNewFILE
			// 
			this.tbNewFILE.Enabled = ((bool)(resources.GetObject("tbNewFILE.Enabled")));
			this.tbNewFILE.ImageIndex = ((int)(resources.GetObject("tbNewFILE.ImageIndex")));
			this.tbNewFILE.Text = resources.GetString("tbNewFILE.Text");
			this.tbNewFILE.ToolTipText = resources.GetString("tbNewFILE.ToolTipText");
			this.tbNewFILE.Visible = ((bool)(resources.GetObject("tbNewFILE.Visible")));
			// 
			// tbOpenFILE
			// 
			this.tbOpenFILE.Enabled = ((bool)(resources.GetObject("tbOpenFILE.Enabled")));
			this.tbOpenFILE.ImageIndex = ((int)(resources.GetObject("tbOpenFILE.ImageIndex")));
			this.tbOpenFILE.Tag = "tbOpenFILE";
			this.tbOpenFILE.Text = resources.GetString("tbOpenFILE.Text");
			this.tbOpenFILE.ToolTipText = resources.GetString("tbOpenFILE.ToolTipText");
			this.tbOpenFILE.Visible = ((bool)(resources.GetObject("tbOpenFILE.Visible")));
			// 
			// tbOpenDBMS
			// 
			this.tbOpenDBMS.Enabled = ((bool)(resources.GetObject("tbOpenDBMS.Enabled")));
			this.tbOpenDBMS.ImageIndex = ((int)(resources.GetObject("tbOpenDBMS.ImageIndex")));
			this.tbOpenDBMS.Tag = "tbOpenDBMS";
			this.tbOpenDBMS.Text = resources.GetString("tbOpenDBMS.Text");
			this.tbOpenDBMS.ToolTipText = resources.GetString("tbOpenDBMS.ToolTipText");
			this.tbOpenDBMS.Visible = ((bool)(resources.GetObject("tbOpenDBMS.Visible")));
			// 
			// tbOpenFWEB
			// 
			this.tbOpenFWEB.Enabled = ((bool)(resources.GetObject("tbOpenFWEB.Enabled")));
			this.tbOpenFWEB.ImageIndex = ((int)(resources.GetObject("tbOpenFWEB.ImageIndex")));
			this.tbOpenFWEB.Tag = "tbOpenFWEB";
			this.tbOpenFWEB.Text = resources.GetString("tbOpenFWEB.Text");
			this.tbOpenFWEB.ToolTipText = resources.GetString("tbOpenFWEB.ToolTipText");
			this.tbOpenFWEB.Visible = ((bool)(resources.GetObject("tbOpenFWEB.Visible")));
			// 
			// tbSeparator3
			// 
			this.tbSeparator3.Enabled = ((bool)(resources.GetObject("tbSeparator3.Enabled")));
			this.tbSeparator3.ImageIndex = ((int)(resources.GetObject("tbSeparator3.ImageIndex")));
			this.tbSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator3.Text = resources.GetString("tbSeparator3.Text");
			this.tbSeparator3.ToolTipText = resources.GetString("tbSeparator3.ToolTipText");
			this.tbSeparator3.Visible = ((bool)(resources.GetObject("tbSeparator3.Visible")));
			// 
			// tbOpenRSRF
			// 
			this.tbOpenRSRF.Enabled = ((bool)(resources.GetObject("tbOpenRSRF.Enabled")));
			this.tbOpenRSRF.ImageIndex = ((int)(resources.GetObject("tbOpenRSRF.ImageIndex")));
			this.tbOpenRSRF.Tag = "tbOpenRSRF";
			this.tbOpenRSRF.Text = resources.GetString("tbOpenRSRF.Text");
			this.tbOpenRSRF.ToolTipText = resources.GetString("tbOpenRSRF.ToolTipText");
			this.tbOpenRSRF.Visible = ((bool)(resources.GetObject("tbOpenRSRF.Visible")));
			// 
			// tbOpenQDRC
			// 
			this.tbOpenQDRC.Enabled = ((bool)(resources.GetObject("tbOpenQDRC.Enabled")));
			this.tbOpenQDRC.ImageIndex = ((int)(resources.GetObject("tbOpenQDRC.ImageIndex")));
			this.tbOpenQDRC.Tag = "tbOpenQDRC";
			this.tbOpenQDRC.Text = resources.GetString("tbOpenQDRC.Text");
			this.tbOpenQDRC.ToolTipText = resources.GetString("tbOpenQDRC.ToolTipText");
			this.tbOpenQDRC.Visible = ((bool)(resources.GetObject("tbOpenQDRC.Visible")));
			// 
			// tbOpenPICT
			// 
			this.tbOpenPICT.Enabled = ((bool)(resources.GetObject("tbOpenPICT.Enabled")));
			this.tbOpenPICT.ImageIndex = ((int)(resources.GetObject("tbOpenPICT.ImageIndex")));
			this.tbOpenPICT.Tag = "tbOpenPICT";
			this.tbOpenPICT.Text = resources.GetString("tbOpenPICT.Text");
			this.tbOpenPICT.ToolTipText = resources.GetString("tbOpenPICT.ToolTipText");
			this.tbOpenPICT.Visible = ((bool)(resources.GetObject("tbOpenPICT.Visible")));
			// 
			// tbSeparatorT2
			// 
			this.tbSeparatorT2.Enabled = ((bool)(resources.GetObject("tbSeparatorT2.Enabled")));
			this.tbSeparatorT2.ImageIndex = ((int)(resources.GetObject("tbSeparatorT2.ImageIndex")));
			this.tbSeparatorT2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparatorT2.Text = resources.GetString("tbSeparatorT2.Text");
			this.tbSeparatorT2.ToolTipText = resources.GetString("tbSeparatorT2.ToolTipText");
			this.tbSeparatorT2.Visible = ((bool)(resources.GetObject("tbSeparatorT2.Visible")));
			// 
			// tbPrint
			// 
			this.tbPrint.Enabled = ((bool)(resources.GetObject("tbPrint.Enabled")));
			this.tbPrint.ImageIndex = ((int)(resources.GetObject("tbPrint.ImageIndex")));
			this.tbPrint.Tag = "tbPrint";
			this.tbPrint.Text = resources.GetString("tbPrint.Text");
			this.tbPrint.ToolTipText = resources.GetString("tbPrint.ToolTipText");
			this.tbPrint.Visible = ((bool)(resources.GetObject("tbPrint.Visible")));
			// 
			// tbPreview
			// 
			this.tbPreview.Enabled = ((bool)(resources.GetObject("tbPreview.Enabled")));
			this.tbPreview.ImageIndex = ((int)(resources.GetObject("tbPreview.ImageIndex")));
			this.tbPreview.Tag = "tbPreview";
			this.tbPreview.Text = resources.GetString("tbPreview.Text");
			this.tbPreview.ToolTipText = resources.GetString("tbPreview.ToolTipText");
			this.tbPreview.Visible = ((bool)(resources.GetObject("tbPreview.Visible")));
			// 
			// tbPageSettings
			// 
			this.tbPageSettings.Enabled = ((bool)(resources.GetObject("tbPageSettings.Enabled")));
			this.tbPageSettings.ImageIndex = ((int)(resources.GetObject("tbPageSettings.ImageIndex")));
			this.tbPageSettings.Tag = "tbPageSettings";
			this.tbPageSettings.Text = resources.GetString("tbPageSettings.Text");
			this.tbPageSettings.ToolTipText = resources.GetString("tbPageSettings.ToolTipText");
			this.tbPageSettings.Visible = ((bool)(resources.GetObject("tbPageSettings.Visible")));
			// 
			// tbHelp
			// 
			this.tbHelp.Enabled = ((bool)(resources.GetObject("tbHelp.Enabled")));
			this.tbHelp.ImageIndex = ((int)(resources.GetObject("tbHelp.ImageIndex")));
			this.tbHelp.Text = resources.GetString("tbHelp.Text");
			this.tbHelp.ToolTipText = resources.GetString("tbHelp.ToolTipText");
			this.tbHelp.Visible = ((bool)(resources.GetObject("tbHelp.Visible")));
			// 
			// tbWebUpdater
			// 
			this.tbWebUpdater.Enabled = ((bool)(resources.GetObject("tbWebUpdater.Enabled")));
			this.tbWebUpdater.ImageIndex = ((int)(resources.GetObject("tbWebUpdater.ImageIndex")));
			this.tbWebUpdater.Text = resources.GetString("tbWebUpdater.Text");
			this.tbWebUpdater.ToolTipText = resources.GetString("tbWebUpdater.ToolTipText");
			this.tbWebUpdater.Visible = ((bool)(resources.GetObject("tbWebUpdater.Visible")));
			// 
			// tbSeparatorT3
			// 
			this.tbSeparatorT3.Enabled = ((bool)(resources.GetObject("tbSeparatorT3.Enabled")));
			this.tbSeparatorT3.ImageIndex = ((int)(resources.GetObject("tbSeparatorT3.ImageIndex")));
			this.tbSeparatorT3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparatorT3.Text = resources.GetString("tbSeparatorT3.Text");
			this.tbSeparatorT3.ToolTipText = resources.GetString("tbSeparatorT3.ToolTipText");
			this.tbSeparatorT3.Visible = ((bool)(resources.GetObject("tbSeparatorT3.Visible")));
			// 
			// stbMainStbar
			// 
			this.stbMainStbar.AccessibleDescription = resources.GetString("stbMainStbar.AccessibleDescription");
			this.stbMainStbar.AccessibleName = resources.GetString("stbMainStbar.AccessibleName");
			this.stbMainStbar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stbMainStbar.Anchor")));
			this.stbMainStbar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stbMainStbar.BackgroundImage")));
			this.stbMainStbar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stbMainStbar.Dock")));
			this.stbMainStbar.Enabled = ((bool)(resources.GetObject("stbMainStbar.Enabled")));
			this.stbMainStbar.Font = ((System.Drawing.Font)(resources.GetObject("stbMainStbar.Font")));
			this.oHelpProvider.SetHelpKeyword(this.stbMainStbar, resources.GetString("stbMainStbar.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.stbMainStbar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("stbMainStbar.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.stbMainStbar, resources.GetString("stbMainStbar.HelpString"));
			this.stbMainStbar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stbMainStbar.ImeMode")));
			this.stbMainStbar.Location = ((System.Drawing.Point)(resources.GetObject("stbMainStbar.Location")));
			this.stbMainStbar.Name = "stbMainStbar";
			this.stbMainStbar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																							 this.stbMainMessage,
																							 this.stbCurrPoint,
																							 this.stbCurrScale});
			this.stbMainStbar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stbMainStbar.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.stbMainStbar, ((bool)(resources.GetObject("stbMainStbar.ShowHelp"))));
			this.stbMainStbar.ShowPanels = true;
			this.stbMainStbar.Size = ((System.Drawing.Size)(resources.GetObject("stbMainStbar.Size")));
			this.stbMainStbar.TabIndex = ((int)(resources.GetObject("stbMainStbar.TabIndex")));
			this.stbMainStbar.Text = resources.GetString("stbMainStbar.Text");
			this.oToolTip.SetToolTip(this.stbMainStbar, resources.GetString("stbMainStbar.ToolTip"));
			this.stbMainStbar.Visible = ((bool)(resources.GetObject("stbMainStbar.Visible")));
			this.stbMainStbar.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.stbMainStbar_PanelClick);
			this.stbMainStbar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.stbMainStbar_MouseMove);
			// 
			// stbMainMessage
			// 
			this.stbMainMessage.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("stbMainMessage.Alignment")));
			this.stbMainMessage.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.stbMainMessage.Icon = ((System.Drawing.Icon)(resources.GetObject("stbMainMessage.Icon")));
			this.stbMainMessage.MinWidth = ((int)(resources.GetObject("stbMainMessage.MinWidth")));
			this.stbMainMessage.Text = resources.GetString("stbMainMessage.Text");
			this.stbMainMessage.ToolTipText = resources.GetString("stbMainMessage.ToolTipText");
			this.stbMainMessage.Width = ((int)(resources.GetObject("stbMainMessage.Width")));
			// 
			// stbCurrPoint
			// 
			this.stbCurrPoint.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("stbCurrPoint.Alignment")));
			this.stbCurrPoint.Icon = ((System.Drawing.Icon)(resources.GetObject("stbCurrPoint.Icon")));
			this.stbCurrPoint.MinWidth = ((int)(resources.GetObject("stbCurrPoint.MinWidth")));
			this.stbCurrPoint.Text = resources.GetString("stbCurrPoint.Text");
			this.stbCurrPoint.ToolTipText = resources.GetString("stbCurrPoint.ToolTipText");
			this.stbCurrPoint.Width = ((int)(resources.GetObject("stbCurrPoint.Width")));
			// 
			// stbCurrScale
			// 
			this.stbCurrScale.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("stbCurrScale.Alignment")));
			this.stbCurrScale.Icon = ((System.Drawing.Icon)(resources.GetObject("stbCurrScale.Icon")));
			this.stbCurrScale.MinWidth = ((int)(resources.GetObject("stbCurrScale.MinWidth")));
			this.stbCurrScale.Text = resources.GetString("stbCurrScale.Text");
			this.stbCurrScale.ToolTipText = resources.GetString("stbCurrScale.ToolTipText");
			this.stbCurrScale.Width = ((int)(resources.GetObject("stbCurrScale.Width")));
			// 
			// dockManager
			// 
			this.dockManager.AccessibleDescription = resources.GetString("dockManager.AccessibleDescription");
			this.dockManager.AccessibleName = resources.GetString("dockManager.AccessibleName");
			this.dockManager.ActiveAutoHideContent = null;
			this.dockManager.AllowDrop = true;
			this.dockManager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dockManager.Anchor")));
			this.dockManager.AutoScroll = ((bool)(resources.GetObject("dockManager.AutoScroll")));
			this.dockManager.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("dockManager.AutoScrollMargin")));
			this.dockManager.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("dockManager.AutoScrollMinSize")));
			this.dockManager.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dockManager.BackgroundImage")));
			this.dockManager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dockManager.Dock")));
			this.dockManager.DockBottomPortion = 0.15;
			this.dockManager.DockLeftPortion = 0.15;
			this.dockManager.DockRightPortion = 0.15;
			this.dockManager.DockTopPortion = 0.15;
			this.dockManager.Enabled = ((bool)(resources.GetObject("dockManager.Enabled")));
			this.dockManager.Font = ((System.Drawing.Font)(resources.GetObject("dockManager.Font")));
			this.oHelpProvider.SetHelpKeyword(this.dockManager, resources.GetString("dockManager.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.dockManager, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("dockManager.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.dockManager, resources.GetString("dockManager.HelpString"));
			this.dockManager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dockManager.ImeMode")));
			this.dockManager.Location = ((System.Drawing.Point)(resources.GetObject("dockManager.Location")));
			this.dockManager.Name = "dockManager";
			this.dockManager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dockManager.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.dockManager, ((bool)(resources.GetObject("dockManager.ShowHelp"))));
			this.dockManager.Size = ((System.Drawing.Size)(resources.GetObject("dockManager.Size")));
			this.dockManager.TabIndex = ((int)(resources.GetObject("dockManager.TabIndex")));
			this.dockManager.Text = resources.GetString("dockManager.Text");
			this.oToolTip.SetToolTip(this.dockManager, resources.GetString("dockManager.ToolTip"));
			this.dockManager.Visible = ((bool)(resources.GetObject("dockManager.Visible")));
			this.dockManager.ContentRemoved += new Controls.WinFormsUI.DockPanel.DockContentEventHandler(this.dockManager_PaneRemoved);
			this.dockManager.ContentAdded += new Controls.WinFormsUI.DockPanel.DockContentEventHandler(this.dockManager_PaneAdded);
			this.dockManager.OnReadXmlUserConfiguration += new Controls.WinFormsUI.DockPanel.ReadXmlUserConfigurationHandler(this.dockManager_OnReadXmlUserConfiguration);
			this.dockManager.OnSaveXmlUserConfiguration += new Controls.WinFormsUI.DockPanel.SaveXmlUserConfigurationHandler(this.dockManager_OnSaveXmlUserConfiguration);
			this.dockManager.ActiveDocumentChanged += new System.EventHandler(this.dockManager_ActiveDocumentChanged);
			this.dockManager.DragEnter += new System.Windows.Forms.DragEventHandler(this.dockManager_DragEnter);
			this.dockManager.DragDrop += new System.Windows.Forms.DragEventHandler(this.dockManager_DragDrop);
			// 
			// prgPercentDone
			// 
			this.prgPercentDone.AccessibleDescription = resources.GetString("prgPercentDone.AccessibleDescription");
			this.prgPercentDone.AccessibleName = resources.GetString("prgPercentDone.AccessibleName");
			this.prgPercentDone.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("prgPercentDone.Anchor")));
			this.prgPercentDone.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("prgPercentDone.BackgroundImage")));
			this.prgPercentDone.Cursor = System.Windows.Forms.Cursors.AppStarting;
			this.prgPercentDone.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("prgPercentDone.Dock")));
			this.prgPercentDone.Enabled = ((bool)(resources.GetObject("prgPercentDone.Enabled")));
			this.prgPercentDone.Font = ((System.Drawing.Font)(resources.GetObject("prgPercentDone.Font")));
			this.oHelpProvider.SetHelpKeyword(this.prgPercentDone, resources.GetString("prgPercentDone.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.prgPercentDone, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("prgPercentDone.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.prgPercentDone, resources.GetString("prgPercentDone.HelpString"));
			this.prgPercentDone.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("prgPercentDone.ImeMode")));
			this.prgPercentDone.Location = ((System.Drawing.Point)(resources.GetObject("prgPercentDone.Location")));
			this.prgPercentDone.Name = "prgPercentDone";
			this.prgPercentDone.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("prgPercentDone.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.prgPercentDone, ((bool)(resources.GetObject("prgPercentDone.ShowHelp"))));
			this.prgPercentDone.Size = ((System.Drawing.Size)(resources.GetObject("prgPercentDone.Size")));
			this.prgPercentDone.TabIndex = ((int)(resources.GetObject("prgPercentDone.TabIndex")));
			this.prgPercentDone.Text = resources.GetString("prgPercentDone.Text");
			this.oToolTip.SetToolTip(this.prgPercentDone, resources.GetString("prgPercentDone.ToolTip"));
			this.prgPercentDone.Visible = ((bool)(resources.GetObject("prgPercentDone.Visible")));
			// 
			// lstScales
			// 
			this.lstScales.AccessibleDescription = resources.GetString("lstScales.AccessibleDescription");
			this.lstScales.AccessibleName = resources.GetString("lstScales.AccessibleName");
			this.lstScales.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstScales.Anchor")));
			this.lstScales.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstScales.BackgroundImage")));
			this.lstScales.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstScales.Dock")));
			this.lstScales.Enabled = ((bool)(resources.GetObject("lstScales.Enabled")));
			this.lstScales.Font = ((System.Drawing.Font)(resources.GetObject("lstScales.Font")));
			this.oHelpProvider.SetHelpKeyword(this.lstScales, resources.GetString("lstScales.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.lstScales, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lstScales.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.lstScales, resources.GetString("lstScales.HelpString"));
			this.lstScales.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstScales.ImeMode")));
			this.lstScales.IntegralHeight = ((bool)(resources.GetObject("lstScales.IntegralHeight")));
			this.lstScales.ItemHeight = ((int)(resources.GetObject("lstScales.ItemHeight")));
			this.lstScales.Location = ((System.Drawing.Point)(resources.GetObject("lstScales.Location")));
			this.lstScales.MaxDropDownItems = ((int)(resources.GetObject("lstScales.MaxDropDownItems")));
			this.lstScales.MaxLength = ((int)(resources.GetObject("lstScales.MaxLength")));
			this.lstScales.Name = "lstScales";
			this.lstScales.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstScales.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.lstScales, ((bool)(resources.GetObject("lstScales.ShowHelp"))));
			this.lstScales.Size = ((System.Drawing.Size)(resources.GetObject("lstScales.Size")));
			this.lstScales.TabIndex = ((int)(resources.GetObject("lstScales.TabIndex")));
			this.lstScales.TabStop = false;
			this.lstScales.Text = resources.GetString("lstScales.Text");
			this.oToolTip.SetToolTip(this.lstScales, resources.GetString("lstScales.ToolTip"));
			this.lstScales.Visible = ((bool)(resources.GetObject("lstScales.Visible")));
			this.lstScales.TextChanged += new System.EventHandler(this.lstScales_TextChanged);
			this.lstScales.MouseLeave += new System.EventHandler(this.lstScales_MouseLeave);
			// 
			// hdrPictureBox1
			// 
			this.hdrPictureBox1.AccessibleDescription = resources.GetString("hdrPictureBox1.AccessibleDescription");
			this.hdrPictureBox1.AccessibleName = resources.GetString("hdrPictureBox1.AccessibleName");
			this.hdrPictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("hdrPictureBox1.Anchor")));
			this.hdrPictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("hdrPictureBox1.BackgroundImage")));
			this.hdrPictureBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("hdrPictureBox1.Dock")));
			this.hdrPictureBox1.Enabled = ((bool)(resources.GetObject("hdrPictureBox1.Enabled")));
			this.hdrPictureBox1.Font = ((System.Drawing.Font)(resources.GetObject("hdrPictureBox1.Font")));
			this.oHelpProvider.SetHelpKeyword(this.hdrPictureBox1, resources.GetString("hdrPictureBox1.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.hdrPictureBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("hdrPictureBox1.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.hdrPictureBox1, resources.GetString("hdrPictureBox1.HelpString"));
			this.hdrPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("hdrPictureBox1.Image")));
			this.hdrPictureBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("hdrPictureBox1.ImeMode")));
			this.hdrPictureBox1.Location = ((System.Drawing.Point)(resources.GetObject("hdrPictureBox1.Location")));
			this.hdrPictureBox1.Name = "hdrPictureBox1";
			this.hdrPictureBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("hdrPictureBox1.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.hdrPictureBox1, ((bool)(resources.GetObject("hdrPictureBox1.ShowHelp"))));
			this.hdrPictureBox1.Size = ((System.Drawing.Size)(resources.GetObject("hdrPictureBox1.Size")));
			this.hdrPictureBox1.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("hdrPictureBox1.SizeMode")));
			this.hdrPictureBox1.TabIndex = ((int)(resources.GetObject("hdrPictureBox1.TabIndex")));
			this.hdrPictureBox1.TabStop = false;
			this.hdrPictureBox1.Text = resources.GetString("hdrPictureBox1.Text");
			this.oToolTip.SetToolTip(this.hdrPictureBox1, resources.GetString("hdrPictureBox1.ToolTip"));
			this.hdrPictureBox1.Visible = ((bool)(resources.GetObject("hdrPictureBox1.Visible")));
			// 
			// hdrPictureBox2
			// 
			this.hdrPictureBox2.AccessibleDescription = resources.GetString("hdrPictureBox2.AccessibleDescription");
			this.hdrPictureBox2.AccessibleName = resources.GetString("hdrPictureBox2.AccessibleName");
			this.hdrPictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("hdrPictureBox2.Anchor")));
			this.hdrPictureBox2.BackColor = System.Drawing.Color.White;
			this.hdrPictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("hdrPictureBox2.BackgroundImage")));
			this.hdrPictureBox2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("hdrPictureBox2.Dock")));
			this.hdrPictureBox2.Enabled = ((bool)(resources.GetObject("hdrPictureBox2.Enabled")));
			this.hdrPictureBox2.Font = ((System.Drawing.Font)(resources.GetObject("hdrPictureBox2.Font")));
			this.oHelpProvider.SetHelpKeyword(this.hdrPictureBox2, resources.GetString("hdrPictureBox2.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.hdrPictureBox2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("hdrPictureBox2.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.hdrPictureBox2, resources.GetString("hdrPictureBox2.HelpString"));
			this.hdrPictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("hdrPictureBox2.Image")));
			this.hdrPictureBox2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("hdrPictureBox2.ImeMode")));
			this.hdrPictureBox2.Location = ((System.Drawing.Point)(resources.GetObject("hdrPictureBox2.Location")));
			this.hdrPictureBox2.Name = "hdrPictureBox2";
			this.hdrPictureBox2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("hdrPictureBox2.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.hdrPictureBox2, ((bool)(resources.GetObject("hdrPictureBox2.ShowHelp"))));
			this.hdrPictureBox2.Size = ((System.Drawing.Size)(resources.GetObject("hdrPictureBox2.Size")));
			this.hdrPictureBox2.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("hdrPictureBox2.SizeMode")));
			this.hdrPictureBox2.TabIndex = ((int)(resources.GetObject("hdrPictureBox2.TabIndex")));
			this.hdrPictureBox2.TabStop = false;
			this.hdrPictureBox2.Text = resources.GetString("hdrPictureBox2.Text");
			this.oToolTip.SetToolTip(this.hdrPictureBox2, resources.GetString("hdrPictureBox2.ToolTip"));
			this.hdrPictureBox2.Visible = ((bool)(resources.GetObject("hdrPictureBox2.Visible")));
			// 
			// oHelpProvider
			// 
			this.oHelpProvider.HelpNamespace = resources.GetString("oHelpProvider.HelpNamespace");
			// 
			// cMainForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.hdrPictureBox2);
			this.Controls.Add(this.hdrPictureBox1);
			this.Controls.Add(this.lstScales);
			this.Controls.Add(this.prgPercentDone);
			this.Controls.Add(this.dockManager);
			this.Controls.Add(this.stbMainStbar);
			this.Controls.Add(this.tlbMainToolbar);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.oHelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.IsMdiContainer = true;
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.Menu = this.oMainMenu;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cMainForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.stbMainMessage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbCurrPoint)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbCurrScale)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion

        #region PRIVATE METHODS

        //* **** procedimientos privados del formulario ****
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            // The splash is shown unless GetCommandLineArgument reports a HideSplashForm argument;
            // in that case AsyncHideSplashForm runs right here on the UI thread, clears the splash
            // and maximizes the window at once.
            if (ms_oSplashForm != null && !System.ApplicationHelper.GetCommandLineArgument(Environment.GetCommandLineArgs(), "HideSplashForm"))
            ms_oSplashForm.Show();
            else AsyncHideSplashForm();
            
            // The finally block runs the rest of the setup even if layout loading, document
            // opening or ExecuteOnLoading throws; the exception still propagates afterwards.
            try
            {
                //establecemos la configuración y el layout del panel de los controles
                string sConfiguration = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DockManager.config");
                // The layout file is optional; when present, GetContentFromPersistString maps each
                // saved entry back to a window, and only if that left no documents open is the
                // startup document opened next.
                if (File.Exists(sConfiguration))
                    dockManager.LoadFromXml(sConfiguration, new Controls.WinFormsUI.DeserializeDockContent(GetContentFromPersistString));

                // cargamos por defecto el documento que tenemos que cargar
                if (m_sDocumentFile != null && mi_Application.Documents.Count == 0)
                    AppendDocument(m_sDocumentFile);

                // establecemos los evenots que puede capturar la aplicación.
                mi_Application.ExecuteOnLoading();
            }
            finally
            {
                // Executable folder, used below for the Data, Help and PrinterExtensions paths.
                string sPath = Path.GetDirectoryName(Application.ExecutablePath);

                //añadimos las escalas al combo
                lstScales.BeginUpdate();
                // Entries use '.' as thousands separator; lstScales_TextChanged strips "1:", '.'
                // and ',' before parsing, so "1:25.000" becomes 25000.
                lstScales.Items.Add("1:100");
                lstScales.Items.Add("1:200");
                lstScales.Items.Add("1:500");
                lstScales.Items.Add("1:1.000");
                lstScales.Items.Add("1:2.000");
                lstScales.Items.Add("1:2.500");
                lstScales.Items.Add("1:5.000");
                lstScales.Items.Add("1:10.000");
                lstScales.Items.Add("1:20.000");
                lstScales.Items.Add("1:25.000");
                lstScales.Items.Add("1:50.000");
                lstScales.Items.Add("1:100.000");
                lstScales.Items.Add("1:200.000");
                lstScales.Items.Add("1:250.000");
                lstScales.Items.Add("1:500.000");
                lstScales.Items.Add("1:1.000.000");
                lstScales.EndUpdate();

                //creamos el directorio de datos y lo activamos como directorio de trabajo
                Directory.CreateDirectory(sPath + @"\" + @"Data");
                // CreateDirectory does nothing if Data already exists; making it the current
                // directory means the file dialogs, which start from CurrentDirectory, open there.
                Environment.CurrentDirectory = sPath + @"\" + @"Data";

                //configuramos la ayuda de la aplicación
                string sHelpFile = @"mainHelp.chm";

                // miramos si exite la ayuda del DIRECTORIO DE LA APLICACION
                string sFile = string.Format(@"{0}\Help\{1}", sPath, sHelpFile);
                // The general Help\mainHelp.chm is tried first.
                if (File.Exists(sFile)) oHelpProvider.HelpNamespace = sFile;

                // miramos si exite la ayuda del IDIOMA CONFIGURADO
                sFile = string.Format(@"{0}\Help\{2}\{1}", sPath, sHelpFile, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                // Checked second so a language-specific file wins; for a UI culture of es-ES,
                // TwoLetterISOLanguageName is "es" and the path is Help\es\mainHelp.chm.
                if (File.Exists(sFile)) oHelpProvider.HelpNamespace = sFile;

                // All three help items are enabled only if some non-empty HelpNamespace is set,
                // which may also come from the resource value loaded in InitializeComponent.
                mnuHelpContents.Enabled = mnuHelpIndex.Enabled = mnuHelpSearch.Enabled =
                    oHelpProvider.HelpNamespace != null && oHelpProvider.HelpNamespace.Length > 0;

                // Fallback search in the Help folder when no namespace is set.
                if (!mnuHelpContents.Enabled)
                {
                    // The array starts null so the first pattern is always tried; each later
                    // pattern runs only if the earlier ones found nothing, giving the order *.chm,
                    // index.html, *.html, index.htm, *.htm, *.pdf, *.doc.
                    string[] oHelpFileNames = null;
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\*.chm", false);
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\index.html", false);
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\*.html", false);
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\index.htm", false);
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\*.htm", false);
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\*.pdf", false);
                    if (oHelpFileNames == null || oHelpFileNames.GetLength(0) <= 0) oHelpFileNames = System.FileHelper.GetFileNames(sPath + @"\Help\*.doc", false);
                    // The first file found becomes the help namespace, and only Contents is
                    // enabled; Index and Search stay disabled.
                    if (oHelpFileNames != null && oHelpFileNames.GetLength(0) > 0)
                    {
                        oHelpProvider.HelpNamespace = oHelpFileNames[0];
                        mnuHelpContents.Enabled = true;
                    }
                }

                //desactivamos todo lo que no este implmentado
                tbOpenFWEB.Enabled = false;

                //cargamos los extensions en el menu de impesion
                dockManager.Visible = true;
                // Extensions are refreshed before printer extensions are loaded and before
                // ExecuteOnLoaded runs.
                mi_Application.UpdateExtensionsState();
                // Printer extensions from the PrinterExtensions folder are added under
                // mnuPrintDocument; their click goes to mnuPrintDocument_OnItemPrinterMenuClick,
                // which prints only if the item's Tag is an IPrinterGraphics.
                LORVETEC.Graphics.PrinterEngine.IPrinterGraphics.LoadExtensions(Path.GetDirectoryName(Application.ExecutablePath) + "\\PrinterExtensions", mnuPrintDocument, new EventHandler(mnuPrintDocument_OnItemPrinterMenuClick));

                //si es SingleDocument mostramos la leyenda
                if ((m_eExecutionMode & eExecutionModes.SingleDocument) != 0 && m_oSngLegendForm != null && !m_oSngLegendForm.IsDockStateVisible())
                    m_oSngLegendForm.Show(dockManager);

                //ocultamos el splash en segundo plano
                if (ms_oSplashForm != null)
                {
                    // If the splash was already cleared earlier in this handler, the field is null
                    // and no thread starts. The background thread only calls AsyncHideSplashForm,
                    // whose Invoke waits for the UI thread, so the hide happens once the message
                    // loop is free; IsBackground keeps it from holding the process open.
                    Thread oThread = new Thread(new ThreadStart(AsyncHideSplashForm));
                    oThread.Priority = ThreadPriority.BelowNormal;
                    oThread.IsBackground = true;
                    oThread.Name = "HideSplashForm";
                    oThread.Start();
                }

                //comenzamos a ejecutar codigo al haber cargado la aplicación
                mi_Application.ExecuteOnLoaded();
            }
        }
        /// <summary>
        /// Order matters: extensions are told first, documents are saved next, temporary files are
        /// removed, then the layout is written, and only then are tool windows and the application
        /// disposed.
        /// </summary>
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Extensions are notified while every document is still open.
            if (mi_Application != null) mi_Application.ExecuteOnUnloading();

            //guardamos los datos si estos han sido modificados y no se han guardado
            if (mi_Application != null)
            {
                // The save runs before the cleanup loop below, which deletes temporary document
                // files.
                mi_Application.Save(true);

                //eliminilamos los documentos de salvado
                foreach (cDocument oDocument in mi_Application.Documents.ToArray())
                {
                    // The loop runs over a ToArray copy so removing documents does not disturb
                    // enumeration. A document that is still dirty and flagged RemoveFileOnDestroy
                    // has its file deleted, ignoring errors, and is removed from the collection.
                    if (oDocument.IsDirty && oDocument.RemoveFileOnDestroy)
                    {
                        if (File.Exists(oDocument.FileName))
                        {
                            try { File.Delete(oDocument.FileName); }
                            catch { };
                        }
                        // Marked clean before removal from the collection.
                        oDocument.IsDirty = false;
                        mi_Application.Documents.Remove(oDocument);
                    }
                    // Every document left in the collection is marked clean here, whatever its
                    // previous state.
                    oDocument.IsDirty = false;
                }

                //desactivamos los iniciadores de salvado
                UpdateSavingInterfaceUI(false, true);
            }


            //cerramos todos los objetos y controles que tiene la aplicación en uso
            if (dockManager != null)
            {
                //salvamos el layout
                string sConfiguration = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DockManager.config");
                // Written to the same DockManager.config that Load reads; saving raises
                // OnSaveXmlUserConfiguration, which adds the aliases and the recordset explorer
                // state. The panel field is then set to null.
                dockManager.SaveAsXml(sConfiguration);

                //desvinculamos
                dockManager = null;
            }
            // Tool windows created for single-document mode are disposed here, before the
            // application object itself.
            if (mi_Application != null)
            {
                //eliminamos los controles no contenidos
                if (m_oSngLegendForm != null) { m_oSngLegendForm.Dispose(); m_oSngLegendForm = null; }
                if (m_oSngLocatorForm != null) { m_oSngLocatorForm.Dispose(); m_oSngLocatorForm = null; }
                if (m_oSngSelectrForm != null) { m_oSngSelectrForm.Dispose(); m_oSngSelectrForm = null; }

                //cerramos la aplicación
                mi_Application.Dispose();
                // Later events such as ActiveDocumentChanged and PanelClick check for null and
                // return.
                mi_Application = null;
            }
        }
        /// <summary>
        /// Runs on the UI thread; nulling the static field makes it run only once, and it maximizes
        /// the window that the constructor left minimized.
        /// </summary>
        private void HideSplashForm()
        {
            if (ms_oSplashForm != null)
            {
                ms_oSplashForm.Hide();
                ms_oSplashForm = null;
                GC.Collect();
                WindowState = FormWindowState.Maximized;
                Focus();
            }
        }
        /// <summary>
        /// Invoke blocks the calling thread until HideSplashForm has run on the UI thread; called
        /// from the UI thread itself it runs at once.
        /// </summary>
        private void AsyncHideSplashForm()
        {
            this.Invoke(new AsyncHideSplashFormHander(this.HideSplashForm));
        }

        //* ** ventana principal de edicion ***
        private void mnuConfig_Popup(object sender, System.EventArgs e)
        {
            // Save As, print and preview, in both the menu and the toolbar, are enabled only while
            // the dock panel has an active document.
            mnuSaveAsDOC.Enabled =
                mnuPrintDocument.Enabled = tbPrint.Enabled =
                mnuPrintPreview.Enabled = tbPreview.Enabled =
                    dockManager != null && dockManager.ActiveDocument != null;

            // Only the save buttons are refreshed here; captions are left as they are.
            UpdateSavingInterfaceUI(true, false);
        }

        //* ********** gestion de aplicacion ************
        public MainMenu MainMenu
        {
            get { return oMainMenu; }
        }
        public ToolBar MainToolBar
        {
            get { return tlbMainToolbar; }
        }
        /// <summary>
        /// Used by the scale combo and the status bar; returns the map window of the first view
        /// only.
        /// </summary>
        internal cMapWndCtrl GetCurrentWindow()
        {
            // An extension docked among the documents is no map document. A document with no
            // views gives null.
            if (!(dockManager.ActiveDocument is cDocumentForm)) return null;
            // Only the first view of the document is used, wherever its other views are.
            cDocument oDocument = ((cDocumentForm)dockManager.ActiveDocument).DocumentView.Document;
            return oDocument.Views.Count <= 0 ? null : oDocument.Views[0].MapWindow;
        }
        /// <summary>
        /// Null when nothing is active or the active content is not a document form.
        /// </summary>
        internal cDocument GetCurrentDocument()
        {
            return !(dockManager.ActiveDocument is cDocumentForm) ? null : ((cDocumentForm)dockManager.ActiveDocument).DocumentView.Document;
        }

        //* ********** selecion de objetos ************
        internal bool SelectOpenFile(ref string pFileName, string sLastSourceName, string sDialogTitle, string sFilterExtensions)
        {
            // Returns false on cancel without a message; returns true and fills pFileName only
            // when the chosen file exists and is either a source that c3dObject.ValidSourceName
            // accepts or a .wld file.
            OpenFileDialog oFileDlg = new OpenFileDialog();
            oFileDlg.InitialDirectory = System.Environment.CurrentDirectory;
            oFileDlg.Title = sDialogTitle;
            oFileDlg.Filter = sFilterExtensions;
            // The filter that matches the last source name is preselected.
            oFileDlg.FilterIndex = System.FileHelper.GetFilterIndex(sLastSourceName, sFilterExtensions);
            oFileDlg.RestoreDirectory = true;

            // A last source that no longer exists is not offered.
            oFileDlg.FileName = File.Exists(sLastSourceName) ? sLastSourceName : string.Empty;
            if (oFileDlg.ShowDialog(this) != DialogResult.OK) return false;

            // The .wld extension test ignores case, so "CITY.WLD" passes.
            if (!File.Exists(oFileDlg.FileName) || (!c3dObject.ValidSourceName(oFileDlg.FileName) && string.Compare(Path.GetExtension(oFileDlg.FileName), ".wld", true) != 0))
            {
                MessageBox.Show(ResourceHelper.GetString("Documents.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            pFileName = oFileDlg.FileName;
            return true;
        }
        /// <summary>
        /// pNewObjects runs parallel to pSourceNames: a null entry lets the document build the
        /// object from its name, a non-null entry is a prebuilt object added under that name.
        /// Returns false only if the document dialog is cancelled or gives no document; after that
        /// it returns true even when adding fails, since the error is shown as a warning.
        /// </summary>
        private bool AppendObject(string[] pSourceNames, bool bCanWritemode, ref c3dObject[] pNewObjects)
        {
            bool bCreate = false;
            cDocument oDocument = null;

            bool bReadOnly = true;
            // SRS code 0 until the dialog supplies the user's choice.
            int nSRSCode = 0;//sin proyeccion
            
            // Without EditorEnabled the dialog is never offered write mode.
            if ((m_eExecutionMode & eExecutionModes.EditorEnabled) == 0)
                bCanWritemode = false;

            //seleccionamos o creamos un documento con el que trabajar
            ListDocumentsDlg   oSelectDlg = new ListDocumentsDlg(this, pSourceNames, bCanWritemode);
            // The dialog either returns an existing document or a new one, with bCreate set to
            // true for a new one.
            if (oSelectDlg.ShowDialog(this) != DialogResult.OK || (oDocument = oSelectDlg.SelectedDocument(out bCreate)) == null)
                return false;

            // One read-only flag and one SRS code apply to every source in the batch.
            bReadOnly = oSelectDlg.ObjectReadOnly;
            nSRSCode = oSelectDlg.ObjectSRS;

            //al momento de abrir se le asigna su proyeccion
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Sources are added one by one; an exception stops the rest of the batch and goes
                // to the catch below.
                for (int i = 0, n = pSourceNames.GetLength(0); i < n; i++)
                {
                    string sSourceName = pSourceNames[i];

                    // A .tl3x extension, in any case, is cut off by its 5 characters:
                    // "C:\d\area.TL3X" becomes "C:\d\area".
                    if (Path.HasExtension(sSourceName) && Path.GetExtension(sSourceName).ToLower() == ".tl3x")
                        sSourceName = sSourceName.Substring(0, sSourceName.Length - 5);

                    // Prebuilt objects get their SRS after Add, while named sources receive it as
                    // an Add argument.
                    if (pNewObjects[i] != null) 
                    {
                        pNewObjects[i] = oDocument.Add(pNewObjects[i],
                            sSourceName, bReadOnly);
                        pNewObjects[i].SRS = nSRSCode;
                    }
                    else pNewObjects[i] = oDocument.Add(sSourceName,
                        bReadOnly, nSRSCode);
                }
                
                // A new document is registered, flagged as temporary so Closing or Save As deletes
                // its file, given a default file name and zoomed to all. An existing document is
                // zoomed to all only in single-document mode when it holds exactly one object;
                // otherwise it is only invalidated.
                if (bCreate)
                {   
                    mi_Application.Documents.Add(oDocument);
                    oDocument.RemoveFileOnDestroy = true;
                    oDocument.FileName = mi_Application.DefDocumentFileName();
                    oDocument.Views[0].MapWindow.DoZoomAll(true);
                }
                else if ((m_eExecutionMode & eExecutionModes.SingleDocument) != 0 && oDocument.m_oWorkspace.Objects.Count == 1) oDocument.Views[0].MapWindow.DoZoomAll(true);
                else oDocument.Invalidate();

                //ajustamos el estado
                if (oDocument != mi_Application.ActiveDocument) oDocument.Views[0].Form.Activate();
                // The target document's first view is activated if it is not already the active
                // document, and its map window gets focus.
                oDocument.Views[0].MapWindow.Focus();
            }
            catch (Exception e)
            {
                // Failures are reported as a warning and do not change the return value.
                System.Windows.Forms.MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            // The cursor is reset after both the success path and the catch.
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            return true;
        }
        /// <summary>
        /// Wraps one prebuilt object in a one-element array and copies back the object that the
        /// document returned.
        /// </summary>
        private bool AppendObject(string sSourceName, bool bCanWritemode, ref c3dObject pNewObject)
        {
            c3dObject[] oNewObjects = new c3dObject[1] { pNewObject };
            if (!AppendObject(new string[1] { sSourceName }, bCanWritemode, ref oNewObjects)) return false;
            pNewObject = oNewObjects[0];
            return true;
        }
        /// <summary>
        /// Every entry is null, so each object is built by the document from its source name.
        /// </summary>
        private bool AppendObject(string[] pSourceNames, bool bCanWritemode)
        {
            c3dObject[] pNewObjects = new c3dObject[pSourceNames.GetLength(0)];
            return AppendObject(pSourceNames, bCanWritemode, ref pNewObjects);
        }
        /// <summary>
        /// Single-name form with no prebuilt object.
        /// </summary>
        private bool AppendObject(string sSourceName, bool bCanWritemode)
        {
            c3dObject[] pNewObjects = new c3dObject[1] { null };
            return AppendObject(new string[] { sSourceName }, bCanWritemode, ref pNewObjects);
        }
        /// <summary>
        /// Same flow as AppendObject for an already created GIS file: the dialog receives no source
        /// names and no write mode. Unlike AppendObject, a new document here is not flagged
        /// RemoveFileOnDestroy. It returns true after the dialog even if adding fails.
        /// </summary>
        private bool AppendFeatureFile(cGisFile oGisFile, ref c3dObject oNewObject)
        {
            bool bCreate = false;
            cDocument oDocument = null;

            //seleccionamos o creamos un documento con el que trabajar
            ListDocumentsDlg oSelectDlg = new ListDocumentsDlg(this, null, false);
            if (oSelectDlg.ShowDialog(this) != DialogResult.OK || (oDocument = oSelectDlg.SelectedDocument(out bCreate)) == null)
                return false;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The file is added with the SRS chosen in the dialog.
                oNewObject = oDocument.Add(oGisFile, oSelectDlg.ObjectSRS);
                if (bCreate)
                {
                    mi_Application.Documents.Add(oDocument);
                    oDocument.FileName = mi_Application.DefDocumentFileName();
                    oDocument.Views[0].MapWindow.DoZoomAll(true);
                }
                else if ((m_eExecutionMode & eExecutionModes.SingleDocument) != 0 && oDocument.m_oWorkspace.Objects.Count == 1) oDocument.Views[0].MapWindow.DoZoomAll(true);
                else oDocument.Invalidate();

                //ajustamos el estado
                if (oDocument != mi_Application.ActiveDocument) oDocument.Views[0].Form.Activate();
                oDocument.Views[0].MapWindow.Focus();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Cursor.Current = Cursors.Default;
            return true;
        }
        private bool AppendFeatureFile(cGisFile oGisFile)
        {
            c3dObject pNewObject = null;
            return AppendFeatureFile(oGisFile, ref pNewObject);
        }
        /// <summary>
        /// Applies ForceDocument2D to the new view's camera, then refreshes both the save buttons
        /// and the captions.
        /// </summary>
        internal void OnNotifyDocumentCreated(cDocument oDocument, cDocumentView oDocumentView)
        {
            //let's see what we need to do
            if ((m_eExecutionMode & eExecutionModes.ForceDocument2D) != 0)
                oDocumentView.MapWindow.Camera.Forced2D = true;

            UpdateSavingInterfaceUI(true, true);
        }
        /// <summary>
        /// Documents are keyed by file name without extension, so opening D:\b\city.wld while
        /// C:\a\city.wld is open is refused because "city" exists. Returns false only in that case;
        /// a load failure shows a message and removes the path from the MRU list, yet still returns
        /// true.
        /// </summary>
        public bool AppendDocument(string sSourceName)
        {
            string sName = Path.GetFileNameWithoutExtension(sSourceName);
            cDocument oDocument = mi_Application.Documents[sName];
            if (oDocument != null)
            {
                System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Documents.AlreadyExist"),
                    ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                //cargamos y abrimos el documento
                oDocument = new cDocument(sName, mi_Application.Aliases);
                // Open reads the file; an exception goes to the catch below, before the document
                // is added.
                oDocument.Open(sSourceName);
                // A file chosen by the user is never deleted on close.
                oDocument.RemoveFileOnDestroy = false;

                //aniadimos todas las vistas
                mi_Application.Documents.Add(oDocument);

                // The path enters the MRU list only after the document has been added.
                m_oMruManager.Add(sSourceName);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                // A path that fails to load is dropped from the MRU list.
                m_oMruManager.Remove(sSourceName);
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return true;
        }
        /// <summary>
        /// Two independent passes. With no application, no documents or no current document, both
        /// save buttons are disabled and the method returns at once, skipping the caption pass even
        /// when checkDocumentTitle is true.
        /// </summary>
        protected internal void UpdateSavingInterfaceUI(bool checkButtonsState, bool checkDocumentTitle)
        {
            cDocument oDocument = null;

            //comprovamos los botones de salvado si se nos pide
            if (checkButtonsState)
            {
                // GetCurrentDocument returns null for non-document content, so an active extension
                // window also disables both buttons.
                if (mi_Application == null || mi_Application.Documents == null ||
                  mi_Application.Documents.Count == 0 || (oDocument = GetCurrentDocument()) == null)
                {
                    tbSaveDOCM.Enabled = tbSaveDOCS.Enabled = false;
                    return;
                }
                else if (oDocument != null)
                {
                    // Save-current follows the current document; Save-all starts from the same
                    // value.
                    tbSaveDOCM.Enabled = tbSaveDOCS.Enabled = oDocument.IsDirty;
                    // When the current document is clean, Save-all is still enabled if any other
                    // document is dirty.
                    if (!oDocument.IsDirty) foreach (cDocument oTmpDocument in mi_Application.Documents)
                        {
                            if (oTmpDocument.IsDirty)
                            {
                                tbSaveDOCS.Enabled = true;
                                break;
                            }
                        }
                }
            }

            //comprovamos el titulo de los documentos si se nos pide
            if (checkDocumentTitle)
            {
                // Adds or removes a trailing '*' on every view caption: a dirty "city" becomes
                // "city*", a clean "city*" becomes "city". Each caption must be non-empty, because
                // its last character is read.
                foreach (cDocument oDoc in mi_Application.Documents)
                    foreach (cDocumentView oView in oDoc.Views)
                    {
                        cDocumentForm oForm = oView.Form;
                        string sCaption = oForm.Text;
                        if (oDoc.IsDirty)
                        {
                            //pintamos el documento de forma que se indique que esta modificado
                            if (sCaption[sCaption.Length - 1] != '*') oForm.Text = sCaption + '*';
                        }
                        else
                        {
                            //pintamos el documento de forma que se indique que no esta modificado
                            if (sCaption[sCaption.Length - 1] == '*') oForm.Text = sCaption.Substring(0, sCaption.Length - 1);
                        }
                    }
            }
        }
        /// <summary>
        /// Returns false for a null or empty list. Existing .wld files are opened first; if at
        /// least one was, the list is cut down to the other entries, and returning true ends the
        /// call when nothing remains. Example: [a.wld, b.shp] opens a.wld and passes [b.shp] to
        /// AppendObject.
        /// </summary>
        internal bool OnDragDropped(string[] pSourceNames)
        {
            if (pSourceNames != null && pSourceNames.GetLength(0) > 0)
            {
                int i, n;
                bool bFail = false;

                //cargamos los documentos
                for (i = 0, n = pSourceNames.GetLength(0); i < n; i++)
                {
                    string sFile = pSourceNames[i];
                    // Only existing files with a .wld extension, compared in lowercase, are opened
                    // as documents here.
                    if (!File.Exists(pSourceNames[i]) || !Path.GetExtension(sFile).ToLower().Equals(".wld"))
                        continue;
                    // AppendDocument reports its own errors; any exception that escapes it is
                    // ignored.
                    try { AppendDocument(sFile); }
                    catch { }
                    // Set after every .wld attempt, whether or not the document opened.
                    bFail = true;
                }
                // When no .wld was present the whole list, including missing files, goes to
                // AppendObject.
                if (bFail)
                {
                    ArrayList oFileList = new ArrayList(pSourceNames.GetLength(0));
                    for (i = 0, n = pSourceNames.GetLength(0); i < n; i++)
                    {
                        string sFile = pSourceNames[i];
                        // Keeps the entries that are missing or are not .wld, that is, everything
                        // the first pass skipped.
                        if (!File.Exists(sFile) || !Path.GetExtension(sFile).ToLower().Equals(".wld"))
                            oFileList.Add(pSourceNames[i]);
                    }
                    // An emptied list becomes null and ends the call with true.
                    pSourceNames = oFileList.Count <= 0 ? null : (string[])oFileList.ToArray(typeof(string));
                    if (pSourceNames == null || pSourceNames.GetLength(0) <= 0)
                        return true;
                }

                //cargamos el objeto, creamos un documento para cargarlo o cargamos el objeto en el documento actual
                return AppendObject(pSourceNames, true);
            }
            return false;
        }
        #endregion

        #region PUBLIC METHODS

        //* ********* gestion de actualizacion ************
        public LORVETEC.Controls.WinFormsUI.DockContent LocatorForm
        {
            // Null unless the locator was created in single-document mode.
            get { return m_oSngLocatorForm; }
        }
        public LORVETEC.Controls.WinFormsUI.DockContent SelectorForm
        {
            get { return m_oSngSelectrForm; }
        }
        public LORVETEC.Controls.WinFormsUI.DockPanel DockPanel
        {
            get { return dockManager; }
        }
        /// <summary>
        /// DefaultWorld from the app settings is expanded through the aliases; empty or missing
        /// means "defaultWorld.wld". A path that does not exist as given, relative to the Data
        /// working directory, is retried under DirectoryForDocuments.
        /// </summary>
        public bool CanRestoreDefaultDocument()
        {
            if (mi_Application != null)
            {
                cMapAliases oAliases = mi_Application.Aliases;
                // Expand receives whatever AppSettings returns, including null when the key is
                // missing.
                string sDefaultWorld = oAliases.Expand(ConfigurationManager.AppSettings["DefaultWorld"]);
                if (sDefaultWorld == null || sDefaultWorld.Length <= 0) sDefaultWorld = "defaultWorld.wld";
                if (!File.Exists(sDefaultWorld))
                    sDefaultWorld = oAliases.Expand(mi_Application.DirectoryForDocuments + @"\" + sDefaultWorld);
                return File.Exists(sDefaultWorld);
            }
            return false;
        }
        /// <summary>
        /// Runs the same handler as the Restore menu item, so the single-document prompt still
        /// applies.
        /// </summary>
        public bool RestoreDefaultDocument()
        {
            if (CanRestoreDefaultDocument())
            {
                mnuRestoreDOC_Click(this, null);
                return true;
            }
            return false;
        }
        /// <summary>
        /// In single-document mode the user is asked first: No returns, Yes clears every open
        /// document. In other modes the restored copy is added beside the open documents.
        /// </summary>
        private void mnuRestoreDOC_Click(object sender, System.EventArgs e)
        {
            bool bDestroyPrevious = (m_eExecutionMode & eExecutionModes.SingleDocument) != 0;
            if (bDestroyPrevious && System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Documents.PromptRestoring"), ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
                return;
            else if (bDestroyPrevious) mi_Application.Documents.Clear();

            //obtenemos la localización del fichero
            cMapAliases oAliases = mi_Application.Aliases;
            // Same lookup as CanRestoreDefaultDocument, except that the fallback folder here is
            // Aliases.DataPath.
            string sDefaultWorld = oAliases.Expand(ConfigurationManager.AppSettings["DefaultWorld"]);
            if (sDefaultWorld == null || sDefaultWorld.Length <= 0) sDefaultWorld = "defaultWorld.wld";
            if (!File.Exists(sDefaultWorld)) 
                sDefaultWorld = oAliases.Expand(Path.Combine(mi_Application.Aliases.DataPath, sDefaultWorld));

            //copiamos el fichero
            try
            {
                //leemos la información del fichero
                string sSourceName = mi_Application.DefDocumentFileName();
                // The template is copied to a fresh default file name; File.Copy does not
                // overwrite, so an existing target throws and goes to the error message below.
                File.Copy(sDefaultWorld, sSourceName);
                string sName = Path.GetFileNameWithoutExtension(sSourceName);
                
                //desactivamos el R/O
                FileAttributes oAttributes;
                // Clears a read-only flag inherited from the template: attributes ReadOnly|Archive
                // become Archive. Failures are ignored.
                try
                {
                    oAttributes = File.GetAttributes(sSourceName);
                    if ((oAttributes & FileAttributes.ReadOnly) != 0)
                    {
                        oAttributes &= ~FileAttributes.ReadOnly;
                        File.SetAttributes(sSourceName, oAttributes);
                    }
                }
                catch { }

                //abrimos el documento
                cDocument oDocument = new cDocument(sName, mi_Application.Aliases);
                // The document is named after the new copy, not after the template.
                oDocument.Open(sSourceName);

                //aniadimos todas las vistas
                oDocument.Name = sName;
                // Marked dirty so the save buttons light up and the caption gets its '*'; it is
                // not flagged RemoveFileOnDestroy.
                oDocument.IsDirty = true;
                mi_Application.Documents.Add(oDocument);

                //ajustamos el estado
                oDocument.Views[0].MapWindow.Focus();
                // Buttons and captions are refreshed after the new view has focus.
                UpdateSavingInterfaceUI(true, true);
            }
            catch (Exception ee)
            {
                System.Windows.Forms.MessageBox.Show(ee.Message, ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        //* ********* gestion de ficheros y objetos ***********
        private void mnuOpenDOCS_Click(object sender, System.EventArgs e)
        {
            //seleccionamos un objeto válido a abrir
            string sSourceName = string.Empty;
            // The current directory is switched for the dialog, which starts in CurrentDirectory,
            // and restored afterwards.
            string sLastDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = mi_Application.DirectoryForDocuments;

            //cargamos el documento
            if (SelectOpenFile(ref sSourceName, m_sLastDocSourceName, ResourceHelper.GetString("Documents.FilterWLDTitle"), ResourceHelper.GetString("Documents.FilterWLDExtensions")))
                if (AppendDocument(sSourceName)) m_sLastDocSourceName = sSourceName;
            // Restored even when no document was opened.
            Environment.CurrentDirectory = sLastDirectory;
        }
        /// <summary>
        /// When onlyCurrentDocument is true and tbSaveDOCM is enabled, only the current document is
        /// saved. If it is true but tbSaveDOCM is disabled, control reaches the second branch,
        /// which saves every dirty document when tbSaveDOCS is enabled. The button states come from
        /// UpdateSavingInterfaceUI.
        /// </summary>
        private void mnuSaveDOCS_Click(bool onlyCurrentDocument)
        {
            //debemos de guardar solo el documento actual
            if (onlyCurrentDocument && tbSaveDOCM.Enabled)
            {
                // tbSaveDOCM is enabled only while a current document exists, so this is non-null
                // here.
                cDocument oDocument = GetCurrentDocument();
                if (oDocument.IsDirty) oDocument.QuerySave();
                UpdateSavingInterfaceUI(true, true);
                return;
            }

            //debemos de guardar todos los documentos que lo necesiten
            else if (tbSaveDOCS.Enabled)
            {
                // Only dirty documents are asked to save.
                foreach (cDocument oDocument in mi_Application.Documents)
                    if (oDocument.IsDirty) oDocument.QuerySave();
                UpdateSavingInterfaceUI(true, true);
            }
        }
        /// <summary>
        /// The cast assumes the active content is a document form.
        /// </summary>
        private void mnuSaveAsDOC_Click(object sender, System.EventArgs e)
        {
            if (dockManager.ActiveDocument == null)
                return;

            cDocument oDocument = ((cDocumentForm)dockManager.ActiveDocument).DocumentView.Document;
            SaveFileDialog oSaveFileDlg = new SaveFileDialog();

            //salvamos el documento activo
            oSaveFileDlg.InitialDirectory = System.Environment.CurrentDirectory;
            oSaveFileDlg.Filter = ResourceHelper.GetString("Documents.FilterWLDExtensions");
            oSaveFileDlg.FilterIndex = 0;
            oSaveFileDlg.DefaultExt = "wld";
            oSaveFileDlg.RestoreDirectory = true;
            oSaveFileDlg.OverwritePrompt = true;
            // The dialog starts from the document's current file name.
            oSaveFileDlg.FileName = oDocument.FileName;
            if (oSaveFileDlg.ShowDialog(this) != DialogResult.OK || oSaveFileDlg.FileName == null || oSaveFileDlg.FileName.Length <= 0)
                return;

            //eliminamos el fichero si es temporal
            if (oDocument.RemoveFileOnDestroy && File.Exists(oDocument.FileName))
            {
                // A temporary file is deleted before the document moves to the chosen path; errors
                // are ignored.
                try { File.Delete(oDocument.FileName); }
                catch { };
            }


            //guardamos el documento en el fichero temporal definitivo
            oDocument.FileName = oSaveFileDlg.FileName;
            // Once saved under a user-chosen name, the file is no longer temporary.
            oDocument.RemoveFileOnDestroy = false;
            // The document is written to the new path, then buttons and captions are refreshed.
            oDocument.Save(oDocument.FileName);
            UpdateSavingInterfaceUI(true, true);
        }
        /// <summary>
        /// Asks GetConnectionFactory for a source name, recordset definition and parameters,
        /// starting from the previous seeds. Cancel returns. A failed Create throws with the source
        /// name as its message and is shown after the PromptErrorCreate text.
        /// </summary>
        private void mnuCreaFILE_Click(object sender, System.EventArgs e)
        {
            try
            {
                string sSourceName;
                Hashtable uParameters;
                IGisRecordset oRecordsetDef;

                // On success the returned values become the seeds for the next call.
                if (cGisFile.GetConnectionFactory(m_sSeedSourceName, m_oSeedRecordsetDef, m_oSeedParameters, false, 
                    out sSourceName, out oRecordsetDef, out uParameters))
                {
                    m_sSeedSourceName = sSourceName;
                    m_oSeedRecordsetDef = oRecordsetDef;
                    m_oSeedParameters = uParameters;
                }
                else return;

                cGisFile oGisFile = new cGisFile();
                // A false result is turned into an exception so the catch reports it.
                if (!oGisFile.Create(sSourceName, oRecordsetDef, uParameters))
                    throw new Exception(sSourceName);

                //aniadimos el fichero
                c3dObject oNewObject = null;
                // If the document dialog is cancelled, the new file is closed and disposed; on
                // success its source name is remembered.
                if (!AppendFeatureFile(oGisFile, ref oNewObject))
                {
                    oGisFile.Close();
                    oGisFile.Dispose();
                    oGisFile = null;
                }
                else
                {
                    m_sLastSourceName = oGisFile.SourceName;
                }
            }
            catch (Exception ee)
            {
                System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Documents.PromptErrorCreate") + "\n" + ee.Message, ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// The same dialog opens either kind: a .wld path goes to AppendDocument, any other source
        /// to AppendObject with write mode allowed.
        /// </summary>
        private void mnuOpenFILE_Click(object sender, System.EventArgs e)
        {
            string sSourceName = string.Empty;
            string sFilterExtensions = ResourceHelper.GetString("Documents.FilterExtensions");
            string sDialogTitle = ResourceHelper.GetString("Documents.FilterTitle");

            //seleccionamos un objeto válido a abrir
            if (SelectOpenFile(ref sSourceName, m_sLastSourceName, sDialogTitle, sFilterExtensions))
            {
                // The extension test ignores case.
                if (string.Compare(Path.GetExtension(sSourceName), ".wld", true) == 0)
                {
                    if (AppendDocument(sSourceName))
                        m_sLastDocSourceName = sSourceName;
                }
                else if (AppendObject(sSourceName, true))
                    m_sLastSourceName = sSourceName;
            }
        }
        /// <summary>
        /// Cancel or an empty connection name ends without opening anything.
        /// </summary>
        private void mnuOpenDBMS_Click(object sender, System.EventArgs e)
        {
            cDbmsConnectionDlg oDbmsConnectionDlg = new cDbmsConnectionDlg(false);
            if (oDbmsConnectionDlg.ShowDialog(this) != DialogResult.OK)
                return;
            string sSourceConName = oDbmsConnectionDlg.GetFeatureConnectionName();
            if (sSourceConName == null || sSourceConName.Length <= 0)
                return;
            if (AppendObject(sSourceConName, true))
            {
                string sFeatureFn = oDbmsConnectionDlg.GetFeatureFileName();
                // The remembered source is the feature file name from the dialog, or empty when it
                // has none.
                m_sLastSourceName = sFeatureFn.Length <= 0 ? string.Empty : sFeatureFn;
            }
        }
        /// <summary>
        /// Web sources open without write mode; Load disables its toolbar button.
        /// </summary>
        private void mnuOpenFWEB_Click(object sender, System.EventArgs e)
        {
            cWebFileConnectionDlg oWebFileConnectionDlg = new cWebFileConnectionDlg(string.Empty);
            if (oWebFileConnectionDlg.ShowDialog(this) != DialogResult.OK)
                return;
            AppendObject(oWebFileConnectionDlg.Connection, false);
        }
        /// <summary>
        /// Host and port are preset from the SERVER_HOST and SERVER_PORT aliases, with an empty
        /// port passed as 0.
        /// </summary>
        private void mnuOpenRSRF_Click(object sender, System.EventArgs e)
        {
            string sServerHost = mi_Application.Aliases["SERVER_HOST"];
            string sServerPort = mi_Application.Aliases["SERVER_PORT"];
            cRasterConnectionDlg oRasterConnectionDlg = new cRasterConnectionDlg(string.Empty, sServerHost, string.IsNullOrEmpty(sServerPort) ? 0 : System.ClassHelper.ToInt32(sServerPort));
            if (oRasterConnectionDlg.ShowDialog(this) != DialogResult.OK)
                return;
            AppendObject(oRasterConnectionDlg.Connection, false);
            string sSelectedHost = oRasterConnectionDlg.SelectedHost;
            string sSelectedPort = oRasterConnectionDlg.SelectedPort.ToString();
            // If the host differs, ignoring case, or the port text differs, both aliases are
            // overwritten; for example a stored "8080" and a chosen 9090 store "9090". This
            // happens even when AppendObject returned false.
            if (string.Compare(sSelectedHost, sServerHost, true) != 0 ||
                sServerPort != sSelectedPort)
            {
                mi_Application.Aliases["SERVER_HOST"] = sSelectedHost;
                mi_Application.Aliases["SERVER_PORT"] = sSelectedPort;
            }
        }
        /// <summary>
        /// A prebuilt sphere quadric is added under the name "QuadricType=Sphere;"; on success a
        /// property sheet opens for the object the document returned.
        /// </summary>
        private void mnuOpenQDRC_Click(object sender, System.EventArgs e)
        {
            c3dObject oNewObject = new c3dQuadric();
            if (AppendObject("QuadricType=Sphere;", false, ref oNewObject))
            {
                cPropertySheet.ShowDialog(oNewObject.GetPropertyPages(), string.Empty);
            }
        }
        /// <summary>
        /// Picture sources open read-only, through the shared file dialog and the picture filter.
        /// </summary>
        private void mnuOpenPICT_Click(object sender, System.EventArgs e)
        {
            //seleccionamos un objeto válido a abrir
            string sSourceName = string.Empty;
            string sFilterExtensions = ResourceHelper.GetString("Pictures.FilterExtensions");
            string sDialogTitle = ResourceHelper.GetString("Documents.FilterTitle");
            if (SelectOpenFile(ref sSourceName, m_sLastSourceName, sDialogTitle, sFilterExtensions))
            {
                c3dObject oNewObject = null;
                // Terrain sources get a prebuilt picture-file object; other types stay null so the
                // document builds the object from the name.
                if (IGisRecordset.TypeOfSource(sSourceName) == eSourceTypes.Terrain)
                    oNewObject = new c3dPictureFile();
                if (AppendObject(sSourceName, false, ref oNewObject))
                    m_sLastSourceName = sSourceName;
            }
        }
        /// <summary>
        /// Only an item whose Tag is an IPrinterGraphics, clicked while the current document has a
        /// view, prints.
        /// </summary>
        private void mnuPrintDocument_OnItemPrinterMenuClick(object sender, System.EventArgs e)
        {
            cDocument oDocument = GetCurrentDocument();
            if (oDocument != null && oDocument.Views.Count > 0 && sender != null && sender is MenuItem)
            {
                MenuItem oMenuItem = (MenuItem)sender;
                if (oMenuItem.Tag != null && System.ClassHelper.IsDerivedOfType(oMenuItem.Tag, typeof(LORVETEC.Graphics.PrinterEngine.IPrinterGraphics)))
                {
                    LORVETEC.Graphics.PrinterEngine.IPrinterGraphics oPrinter = (LORVETEC.Graphics.PrinterEngine.IPrinterGraphics)oMenuItem.Tag;
                    // The first view's map window prints through the chosen printer, using the
                    // document name and the shared template.
                    oDocument.Views[0].MapWindow.PrinterEngine.PrintDocument(oPrinter, oDocument.Name, m_sXmlPrinterTemplateFile, true);
                }
            }
        }
        /// <summary>
        /// The first view's 2D state and current scale are read just before printing and passed to
        /// the print engine.
        /// </summary>
        private void mnuPrintDocument_Click(object sender, System.EventArgs e)
        {
            cDocument oDocument = GetCurrentDocument();
            if (oDocument != null && oDocument.Views.Count > 0)
            {
                cMapWndCtrl oMapWnd = oDocument.Views[0].MapWindow;
                bool b2D = oMapWnd.Camera.IsLookAtAs2D();
                double dScale = oMapWnd.CurrentScale;
                oMapWnd.PrinterEngine.PrintDocument(oDocument.Name, m_sXmlPrinterTemplateFile, true, b2D, dScale);
            }
        }
        /// <summary>
        /// Same inputs as printing, sent to the preview instead.
        /// </summary>
        private void mnuPrintPreview_Click(object sender, System.EventArgs e)
        {
            cDocument oDocument = GetCurrentDocument();
            if (oDocument != null && oDocument.Views.Count > 0)
            {
                cMapWndCtrl oMapWnd = oDocument.Views[0].MapWindow;
                bool b2D = oMapWnd.Camera.IsLookAtAs2D();
                double dScale = oMapWnd.CurrentScale;
                oMapWnd.PrinterEngine.PreviewDocument(oDocument.Name, m_sXmlPrinterTemplateFile, b2D, dScale);
            }
        }
        private void mnuPrintSetup_Click(object sender, System.EventArgs e)
        {
            cPrinterEngine.SetupPrinter();
        }
        /// <summary>
        /// Close raises Closing, which saves and disposes everything before Exit ends the message
        /// loop.
        /// </summary>
        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            Close();
            Application.Exit();
        }

        //* ********* menu de ventana/herramientas ***********
        private void mnuTools_Popup(object sender, System.EventArgs e)
        {
            // Check marks show whether each tool window is visible in the dock panel; a window
            // that was never created shows unchecked.
            mnuGisProcessor.Checked = m_oGeoProcessor != null && m_oGeoProcessor.IsDockStateVisible();
            // Rename and Options need an active document in the dock panel.
            mnuRenameDocument.Enabled = dockManager != null &&
                dockManager.ActiveDocument != null;
            mnuOptions.Enabled = dockManager != null &&
                dockManager.ActiveDocument != null;

            mnuSingleLegend.Checked = m_oSngLegendForm != null && m_oSngLegendForm.IsDockStateVisible();
            mnuSingleLocator.Checked = m_oSngLocatorForm != null && m_oSngLocatorForm.IsDockStateVisible();
            mnuSingleSelector.Checked = m_oSngSelectrForm != null && m_oSngSelectrForm.IsDockStateVisible();
        }
        /// <summary>
        /// The cast assumes the active content is a document form.
        /// </summary>
        private void mnuRenameDocument_Click(object sender, System.EventArgs e)
        {
            if (dockManager.ActiveDocument == null)
                return;

            //establecemos el nombre del documento
            cDocument oDocument = ((cDocumentForm)dockManager.ActiveDocument).DocumentView.Document;
            // An empty name, or the same name in a different case ("city" to "CITY"), changes
            // nothing.
            string sNewName = InputTextDlg.InputText(ResourceHelper.GetString("Documents.PromptName"),ResourceHelper.GetString("Application.Title"), oDocument.Name);
            if (sNewName.Length <= 0 || string.Compare(sNewName, oDocument.Name, true) == 0) return;

            //ajustamos el nombre del documento
            if (mi_Application.Documents[sNewName] != null)
            {
                System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Documents.AlreadyExist"), ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            // The document name and the tab text change together.
            oDocument.Name = dockManager.ActiveDocument.Text = sNewName;
            UpdateSavingInterfaceUI(true, true);
            // The status panel confirms the rename using the PromptEdited format.
            mi_Application.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Documents.PromptEdited"), oDocument.Name);
        }
        /// <summary>
        /// Toggle: a visible window is hidden, otherwise it is shown in the dock panel. The legend,
        /// locator and selector handlers below follow the same pattern.
        /// </summary>
        private void mnuGisProcessor_Click(object sender, System.EventArgs e)
        {
            if (m_oGeoProcessor.IsDockStateVisible())
            {
                m_oGeoProcessor.Hide();
                return;
            }
            m_oGeoProcessor.Show(dockManager);
        }
        private void mnuSingleLegend_Click(object sender, System.EventArgs e)
        {
            if (m_oSngLegendForm.IsDockStateVisible())
            {
                m_oSngLegendForm.Hide();
                return;
            }
            m_oSngLegendForm.Show(dockManager);
        }
        private void mnuSingleLocator_Click(object sender, System.EventArgs e)
        {
            if (m_oSngLocatorForm.IsDockStateVisible())
            {
                m_oSngLocatorForm.Hide();
                return;
            }
            m_oSngLocatorForm.Show(dockManager);
        }
        /// <summary>
        /// Wired to the selector menu item; it toggles the selector window.
        /// </summary>
        private void mnuSingleTownships_Click(object sender, System.EventArgs e)
        {
            if (m_oSngSelectrForm.IsDockStateVisible())
            {
                m_oSngSelectrForm.Hide();
                return;
            }
            m_oSngSelectrForm.Show(dockManager);
        }
        /// <summary>
        /// Collects property pages from the first map view, the recordset explorer and an ECF
        /// configuration, reusing the workspace's configuration or starting a new one.
        /// </summary>
        private void mnuOptions_Click(object sender, System.EventArgs e)
        {
            cDocument oDocument = GetCurrentDocument();
            if (oDocument == null || oDocument.Views.Count <= 0)
                return;

            cEcfConfiguration oEcfConfiguration = oDocument.m_oWorkspace.EcfContext != null ?
                oDocument.m_oWorkspace.EcfContext : new cEcfConfiguration();

            //cargamos las paginas y las mostramos
            ArrayList oPages = new ArrayList(oDocument.Views[0].MapWindow.GetPropertyPages());
            oPages.AddRange(RecordsetExplorer.GetPropertyPages());
            oPages.AddRange(oEcfConfiguration.GetPropertyPages());

            // Changes are applied only when the sheet returns true.
            if (cPropertySheet.ShowDialog((IPropertyPage[])oPages.ToArray(typeof(IPropertyPage)), string.Empty))
            {
                // The configuration is kept only if it is open, otherwise the workspace context is
                // cleared; the workspace is then told to redraw.
                oDocument.m_oWorkspace.EcfContext = oEcfConfiguration.IsOpen() ? oEcfConfiguration : null;
                oDocument.m_oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, oDocument.m_oWorkspace, this);
            }
        }
        /// <summary>
        /// Returns OK only after the application dialog returns OK and the extension state is
        /// refreshed; anything else, including a null application, gives Cancel.
        /// </summary>
        public DialogResult ShowExtensionDlg()
        {
            if (mi_Application != null &&
                mi_Application.ShowExtensionDlg() == DialogResult.OK)
            {
                mi_Application.UpdateExtensionsState();
                return DialogResult.OK;
            }
            return DialogResult.Cancel;
        }
        private void mnuExtensions_Click(object sender, System.EventArgs e)
        {
            ShowExtensionDlg();
        }
        /// <summary>
        /// The dialog works on the application aliases; on OK they are copied back into the
        /// application and then into every document's workspace.
        /// </summary>
        private void mnuAliasSettings_Click(object sender, System.EventArgs e)
        {
            cMapAliasesDlg oMapAliasesDlg = new cMapAliasesDlg(string.Empty,
                mi_Application.m_oAliases);
            if (oMapAliasesDlg.ShowDialog(this) == DialogResult.OK)
            {
                mi_Application.m_oAliases.Copy(
                    oMapAliasesDlg.Aliases);
                foreach (cDocument oDocument in mi_Application.Documents)
                {
                    oDocument.m_oWorkspace.Aliases.Copy(
                        mi_Application.m_oAliases);
                }
                // Invalidate(true) repaints this form and all child controls.
                this.Invalidate(true);
            }
        }
        private void mnuSpatialBuilder_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("FALTA IMPLEMENTAR!!!");
        }
        /// <summary>
        /// Repaints the whole form after the language choice.
        /// </summary>
        private void mnuLanguage_Click(object sender, System.EventArgs e)
        {
            cResourceHelperDlg.SelectLanguage();
            this.Invalidate(true);
        }
        private void mnuWebUpdater_Click(object sender, System.EventArgs e)
        {
        }
        private static bool OnFilterFileAtWebUpdating(string fileName)
        {
            return false;
        }
        private void OnAvailableAtWebUpdating(bool isAvailable)
        {
            if (this.InvokeRequired)
                this.BeginInvoke(new WaitCallback(MyAvailableAtWebUpdating), new object[1] { isAvailable });
            else MyAvailableAtWebUpdating(isAvailable);
        }
        private void MyAvailableAtWebUpdating(object isAvailable)
        {
            if (isAvailable is Array)
                tbWebUpdater.Enabled = Convert.ToBoolean(((object[])isAvailable)[0]);
            else tbWebUpdater.Enabled = Convert.ToBoolean(isAvailable);
        }
        /// <summary>
        /// The three help handlers use whichever HelpNamespace Load chose; Search opens the Find
        /// tab with an empty keyword.
        /// </summary>
        private void mnuHelpContents_Click(object sender, System.EventArgs e)
        {
            Help.ShowHelp(this, oHelpProvider.HelpNamespace);
        }
        private void mnuHelpIndex_Click(object sender, System.EventArgs e)
        {
            Help.ShowHelpIndex(this, oHelpProvider.HelpNamespace);
        }
        private void mnuHelpSearch_Click(object sender, System.EventArgs e)
        {
            Help.ShowHelp(this, oHelpProvider.HelpNamespace, HelpNavigator.Find, "");
        }
        private void mnuAbout_Click(object sender, System.EventArgs e)
        {
            cRendererInfoDlg oAboutDlg = new cRendererInfoDlg();
            oAboutDlg.ShowDialog(this);
        }

        //* ********** gestion de la barra de herramientas ************
        private void tlbMainToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons are matched by identity and routed to the matching menu handler with null
            // arguments; the New button restores the default document, and the two save buttons
            // save the current document or all of them.
            if (e.Button.Equals(tbNewDOCM)) mnuRestoreDOC_Click(null, null);
            else if (e.Button.Equals(tbOpenDOCM)) mnuOpenDOCS_Click(null, null);
            else if (e.Button.Equals(tbSaveDOCM)) mnuSaveDOCS_Click(true);
            else if (e.Button.Equals(tbSaveDOCS)) mnuSaveDOCS_Click(false);

            else if (e.Button.Equals(tbNewFILE)) mnuCreaFILE_Click(null, null);
            else if (e.Button.Equals(tbOpenFILE)) mnuOpenFILE_Click(null, null);
            else if (e.Button.Equals(tbOpenDBMS)) mnuOpenDBMS_Click(null, null);
            else if (e.Button.Equals(tbOpenFWEB)) mnuOpenFWEB_Click(null, null);
            else if (e.Button.Equals(tbOpenRSRF)) mnuOpenRSRF_Click(null, null);
            else if (e.Button.Equals(tbOpenQDRC)) mnuOpenQDRC_Click(null, null);
            else if (e.Button.Equals(tbOpenPICT)) mnuOpenPICT_Click(null, null);

            else if (e.Button.Equals(tbPrint)) mnuPrintDocument_Click(null, null);
            else if (e.Button.Equals(tbPreview)) mnuPrintPreview_Click(null, null);
            else if (e.Button.Equals(tbPageSettings)) mnuPrintSetup_Click(null, null);

            else if (e.Button.Equals(tbHelp)) mnuHelpContents_Click(null, null);
            // A plain if rather than else-if; since each button matches at most one branch, the
            // outcome is the same.
            if (e.Button.Equals(tbWebUpdater)) mnuWebUpdater_Click(null, null);
        }

        //* ********* gestion de la barra de estados ************
        private void stbMainStbar_PanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
        {
            // Ignored once Closing has cleared either field.
            if (dockManager == null || mi_Application == null)
                return;

            // Only the scale panel reacts, and only for a document form whose map has a workspace
            // and is looked at as 2D.
            if (e.StatusBarPanel == stbCurrScale &&
                    dockManager.ActiveDocument != null &&
                    dockManager.ActiveDocument is LORVETEC.Controls.Editor.cDocumentForm)
            {
                cMapWndCtrl oMapWnd = GetCurrentWindow();
                if (oMapWnd != null && oMapWnd.Workspace != null && oMapWnd.Camera.IsLookAtAs2D())
                {
                    double dWindowScale = oMapWnd.CurrentScale;
                    System.Drawing.Point oTopLeft = stbMainStbar.Location;
                    // The combo sits right of the first two panels plus 2 pixels: widths 400 and
                    // 150 give an offset of 552, 2 from the status bar's location.
                    System.Drawing.Point oPosToSet = new System.Drawing.Point(stbMainMessage.Width + stbCurrPoint.Width + 2, 2);
                    lstScales.Location = new System.Drawing.Point(oTopLeft.X + oPosToSet.X, oTopLeft.Y + oPosToSet.Y);
                    lstScales.Size = new System.Drawing.Size(stbCurrScale.Width, stbMainStbar.Height);
                    // The current scale is shown as "1:" plus a rounded, grouped number; setting
                    // Text raises TextChanged, which changes the scale only if the parsed number
                    // differs from the current one.
                    lstScales.Text = string.Format("1:{0:#,##0}", dWindowScale);
                    lstScales.BringToFront();
                    lstScales.Show();
                }
            }
        }
        /// <summary>
        /// Shows a hand cursor over the scale panel while it has text, using the same geometry as
        /// PanelClick.
        /// </summary>
        private void stbMainStbar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (stbCurrScale.Text.Length > 0)
            {
                System.Drawing.Point oPos = stbMainStbar.PointToClient(System.Windows.Forms.Control.MousePosition);
                System.Drawing.Point oPosToSet = new System.Drawing.Point(stbMainMessage.Width + stbCurrPoint.Width + 2, 2);
                System.Drawing.Rectangle oArea = new System.Drawing.Rectangle(oPosToSet.X, oPosToSet.Y,
                    stbCurrScale.Width, stbMainStbar.Height);
                // The area spans the scale panel's width and the full bar height.
                if (oArea.Contains(oPos))
                {
                    stbMainStbar.Cursor = System.Windows.Forms.Cursors.Hand;
                    return;
                }
            }
            stbMainStbar.Cursor = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Leaving the combo with the mouse closes it without applying anything.
        /// </summary>
        private void lstScales_MouseLeave(object sender, System.EventArgs e)
        {
            lstScales.Hide();
        }
        /// <summary>
        /// Runs on every text change, typed or selected, and only for a 2D map with a workspace.
        /// </summary>
        private void lstScales_TextChanged(object sender, System.EventArgs e)
        {
            cMapWndCtrl oMapWnd = GetCurrentWindow();
            string sValue = lstScales.Text;
            if (sValue.Length > 0 && oMapWnd != null && oMapWnd.Workspace != null && oMapWnd.Camera.IsLookAtAs2D())
            {
                // The "1:" prefix is stripped only when text follows it.
                if (sValue.Length > 2 && sValue.Substring(0, 2) == @"1:")
                    sValue = sValue.Substring(2);
                // Both separators are removed, so "1:10.000" and "1:10,000" each become 10000, and
                // "1:2.5" would become 25.
                sValue = sValue.Replace(@".", "");
                sValue = sValue.Replace(@",", "");
                double dWindowScale = oMapWnd.CurrentScale;
                // The new scale is applied, and the combo hidden, only when the number differs
                // from the current scale rounded to an integer.
                if (System.ClassHelper.ToDouble(sValue) != Convert.ToInt32(dWindowScale))
                {
                    oMapWnd.CurrentScale = System.ClassHelper.ToDouble(sValue);
                    lstScales.Hide();
                }
            }
        }

        //* ********* gestion de persistencia ***********
        private LORVETEC.Controls.WinFormsUI.DockContent FindContent(string text)
        {
            foreach (LORVETEC.Controls.WinFormsUI.DockContent content in dockManager.Documents)
                if (content.Text == text)
                    return content;
            return null;
        }
        /// <summary>
        /// Layout callback for LoadFromXml: known tool-window type names map to their fields, which
        /// may be null in modes where they were not created; next comes an extension lookup, then
        /// document entries.
        /// </summary>
        private LORVETEC.Controls.WinFormsUI.DockContent GetContentFromPersistString(string sPersistString)
        {
            LORVETEC.Controls.WinFormsUI.DockContent result = null;
            // Compared with the type's full name, as returned by ToString.
            if (sPersistString == typeof(LORVETEC.Controls.Editor.cSingleLegendForm).ToString())
            {
                return m_oSngLegendForm;
            }
            if (sPersistString == typeof(LORVETEC.Controls.Editor.cSingleLocatorForm).ToString())
            {
                return m_oSngLocatorForm;
            }
            if (sPersistString == typeof(LORVETEC.Controls.Editor.cSingleSelectorForm).ToString())
            {
                return m_oSngSelectrForm;
            }
            if (sPersistString == typeof(LORVETEC.Controls.Editor.cGeoProcessorForm).ToString())
            {
                return m_oGeoProcessor;
            }
            if (sPersistString == typeof(LORVETEC.Controls.Editor.cGisRecordsetsForm).ToString())
            {
                return m_oGisRecordsets;
            }

            //extensions
            result = mi_Application.Extensions[sPersistString];
            // A matching extension is activated before being returned.
            if (result != null)
            {
                result.Activate();
                return result;
            }

            try
            {
                // A document entry has three comma-separated parts, such as
                // "X,C:\maps\city.wld,city": part 1 is the path, expanded through the aliases, and
                // part 2 the document name. A string with fewer than two parts throws on oKey[1]
                // and ends in the catch with null.
                string[] oKey = sPersistString.Split(',');
                string sSourceName = mi_Application.Aliases != null ?
                    mi_Application.Aliases.Expand(oKey[1]) : oKey[1];
                // Rejected unless there are exactly three parts, the file exists and the extension
                // is .wld; a path containing a comma therefore never loads.
                if (oKey.Length != 3 || !File.Exists(sSourceName) ||
                    string.Compare(Path.GetExtension(sSourceName), @".wld", true) != 0)
                    result = null;
                else if (m_sDocumentFile == null || string.Compare(m_sDocumentFile, sSourceName, true) == 0)
                {
                    // With a startup document given, only an entry pointing to that same file
                    // (ignoring case) is reloaded; with none given, every valid entry is.
                    cDocument oDocument = new cDocument(oKey[2],
                        mi_Application.Aliases);
                    if (oDocument.Open(sSourceName))
                        mi_Application.Documents.Add(oDocument);
                    // The document is added only if Open succeeds; the first view's form is
                    // returned so the panel can dock it, or null when there is no view.
                    result = oDocument.HasViews() ?
                        oDocument.Views[0].Form : null;
                }
                else result = null;
            }
            catch (Exception)
            {
                // Any failure leaves the entry without content.
                result = null;
            }
            return result;
        }
        private void dockManager_PaneAdded(object sender, Controls.WinFormsUI.DockContentEventArgs e)
        {
        }
        private void dockManager_PaneRemoved(object sender, Controls.WinFormsUI.DockContentEventArgs e)
        {
        }
        /// <summary>
        /// Keeps the application's active document in step with the dock panel and enables or
        /// disables the direct mnuConfig items whose Tag implements IPrinterGraphics.
        /// </summary>
        private void dockManager_ActiveDocumentChanged(object sender, System.EventArgs e)
        {
            //activamos el documento en el motor de edicion
            if (dockManager == null || mi_Application == null)
                return;

            // Non-document content, such as an extension window, counts as no active document.
            if (dockManager.ActiveDocument != null &&
                dockManager.ActiveDocument is cDocumentForm)
            {
                mi_Application.ActiveDocument = ((cDocumentForm)dockManager.ActiveDocument).DocumentView.Document;
                foreach (MenuItem oMenu in mnuConfig.MenuItems)
                {
                    if (oMenu.Tag != null && System.ClassHelper.IsInterfaceOfType(oMenu.Tag, typeof(LORVETEC.Graphics.PrinterEngine.IPrinterGraphics)))
                        oMenu.Enabled = true;
                }
            }
            else
            {
                mi_Application.ActiveDocument = null;
                foreach (MenuItem oMenu in mnuConfig.MenuItems)
                {
                    if (oMenu.Tag != null && System.ClassHelper.IsInterfaceOfType(oMenu.Tag, typeof(LORVETEC.Graphics.PrinterEngine.IPrinterGraphics)))
                        oMenu.Enabled = false;
                }
            }
            // Reuses the popup logic to refresh Save As, print, preview and the save buttons.
            mnuConfig_Popup(sender, e);
        }
        private void dockManager_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Only file drops are accepted, as copies.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }
        internal void dockManager_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The effect set in DragEnter is checked again.
            if (e.Effect == DragDropEffects.Copy && e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                object oList = e.Data.GetData(DataFormats.FileDrop);
                // The drop data may be a string array or a single object; a single object is
                // turned into one name with ToString.
                string[] pSourceNames = oList is string[] ? (string[])oList : new string[1] { oList.ToString() };

                //analizamos los ficheros que debemos de cargar
                if (pSourceNames != null) OnDragDropped(pSourceNames);
            }
        }
        /// <summary>
        /// Reads child elements until the closing element: "mapaliases" loads the aliases and
        /// reopens the locator and selector with them; "recordsetexplorer" restores the explorer.
        /// Any other node gets one extra Read to skip it.
        /// </summary>
        private void dockManager_OnReadXmlUserConfiguration(XmlTextReader oXreader)
        {
            // Element names are compared in lowercase.
            while (oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
            {
                switch (oXreader.Name.ToLower())
                {
                    case @"mapaliases":
                        // The locator and selector reopen only after the aliases they depend on
                        // are loaded.
                        mi_Application.m_oAliases.Serialize(oXreader, true);
                        if (m_oSngLocatorForm != null)
                            m_oSngLocatorForm.OpenWorkspace(mi_Application);
                        if (m_oSngSelectrForm != null)
                            m_oSngSelectrForm.OpenWorkspace(mi_Application);
                        // Known cases continue without the extra Read and leave positioning to the
                        // Serialize calls.
                        continue;
                    case @"recordsetexplorer":
                        m_oGisRecordsets.RecordsetExplorer.Serialize(oXreader);
                        continue;
                }
                oXreader.Read();
            }
        }
        /// <summary>
        /// Runs inside SaveAsXml during Closing; it writes the aliases and the recordset explorer
        /// state into the layout file.
        /// </summary>
        private void dockManager_OnSaveXmlUserConfiguration(XmlTextWriter oXwriter)
        {
            if (mi_Application != null)
                mi_Application.m_oAliases.Serialize(oXwriter);
            if (m_oGisRecordsets != null && m_oGisRecordsets.RecordsetExplorer != null)
                m_oGisRecordsets.RecordsetExplorer.Serialize(oXwriter);
        }
        #endregion

        #region IMruClient Members

        /// <summary>
        /// A document already open from this file, matched ignoring case, is activated and its
        /// first view gets focus; otherwise the file goes to AppendDocument, which also refuses a
        /// different file with the same name.
        /// </summary>
        void IMruClient.OpenMruFile(string sFileName)
        {
            foreach (cDocument oDocument in mi_Application.Documents)
                if (string.Compare(oDocument.FileName, sFileName, true) == 0)
                {
                    oDocument.Views[0].Form.Activate();
                    oDocument.Views[0].MapWindow.Focus();
                    return;
                }
            AppendDocument(sFileName);
        }
        #endregion
    }
}
// ************************* TERMINA EL ARCHIVO **************************
