/*
 * Lets the user browse a folder tree of municipalities, polygons and parcel drawings, and show or
 * hide each parcel's floors as 3D elements in a temporary feature file of the attached map
 * workspace. The Config setter opens the parcels GIS file and sets the root path on cMainManager.
 * That manager builds cMunManager nodes from 'D'-prefixed folders; those lazily build cPolManager
 * nodes, which in turn lazily build cBuilding entries from drawing files. Show and hide requests
 * go to a per-workspace cWorkspaceManager, which queues them and runs them on its own thread; its
 * start and finish events are forwarded to the panel, which posts UI updates back with
 * BeginInvoke. Each cBuilding reads its floor list from a text sidecar and creates cBuildingFloor
 * objects, which pick, tag and stack the drawing's elements. The map tools turn a clicked point or
 * a tracked region into parcels through the parcels file's Dcodmun, Dpoligono and Dparcela fields,
 * then drive the three list views to them.
 */
namespace LORVETEC.Controls.MapEngine.Extensions
{
    using System;
    using System.Xml;
    using System.Windows.Forms;
    using System.IO;
    using System.Threading;
    using System.Collections;
    using System.Collections.Generic;
    using LORVETEC.Graphics.GeomEngine;
    using LORVETEC.Catalog.GeoModel;
    using LORVETEC.Data;
    using LORVETEC.Utils;
    using LORVETEC.Utils.GUI.CommonControls;
    using LORVETEC.Graphics.Win32;
    using cZenvaRa.Properties;

    /// <summary>
    /// Panel that derives from IMapExtension and is attached to one map window at a time through
    /// AttachWindow and DetachWindow. Its three list views cascade through their
    /// SelectedIndexChanged handlers: municipality, then polygon, then parcel. Each list keeps in
    /// its Tag the manager it currently shows, and each item keeps its manager or building in its
    /// own Tag.
    /// </summary>
    public class cNaCU1Browser : IMapExtension
    {
        /// <summary>
        /// Pattern searched for in each polygon folder to discover parcels. The path that is found
        /// keeps this extension, and cBuilding passes DRAWING_REAL_EXTENSION separately to
        /// cGisFile.Open when it loads the geometry.
        /// </summary>
        private const string DRAWING_FILE_EXTENSION = ".000";
        private const string DRAWING_REAL_EXTENSION = ".dgn";
        /// <summary>
        /// Extension of the text sidecar read next to each drawing. Its [PLANTAS] section gives the
        /// floor count, and each [PLANTA] block gives one floor's drawing level, number,
        /// description and type.
        /// </summary>
        private const string ALPHA_NUMERIC_EXTENSION = ".lvl";
        /// <summary>
        /// Vertical step between stacked floors. The nth kept floor of a building (counting from 0
        /// after sorting) gets FloorBaseZ = n * 4.0. Every element gets this value as its height,
        /// except polygons whose type is 8888.
        /// </summary>
        private const double FLOOR_HEIGHT = 4.0;

        /// <summary>
        /// Schema of the temporary feature file that receives building elements. cBuildingFloor
        /// replaces each copied element's properties with ToProperties() of this definition, so
        /// every property name it sets must be declared here. The usage thematic keys on 'util',
        /// and the link tool reads 'building'.
        /// </summary>
        internal static cFieldsDef m_sBuildingsFileTableDef =
            new cFieldsDef(new cFieldDef[] {
            new cFieldDef("feature", ePropertyTypes.Integer),
            new cFieldDef("baseZ", ePropertyTypes.Double),
            new cFieldDef("floorBaseZ", ePropertyTypes.Double),
            new cFieldDef("height", ePropertyTypes.Double),
            new cFieldDef("descr", ePropertyTypes.String, 40),
            new cFieldDef("building", ePropertyTypes.String, 40),
            new cFieldDef("util", ePropertyTypes.Integer),
            new cFieldDef("utilDesc", ePropertyTypes.String, 40),
            new cFieldDef("type", ePropertyTypes.Integer)
            });
        /// <summary>
        /// Values written into the 'feature' property. Decoration lines always get
        /// DECORATION_LINE_FEATURE, and usage polygons on a level that GetFeatureFromLevel does not
        /// list fall back to URBAN_UNIT_FEATURE.
        /// </summary>
        private const int URBAN_UNIT_FEATURE = 1001;
        private const int DECORATION_LINE_FEATURE = 1002;
        /// <summary>
        /// Floor features step by 10 per storey: level n maps to 1000 + 10n for n from 1 to 19, the
        /// half level maps to 1005, and levels 96 and 97 get the two separate values at the end.
        /// </summary>
        private const int FEATURE_FLOOR_0 = 1000;
        private const int FEATURE_FLOOR_0_5 = 1005;
        private const int FEATURE_FLOOR_1 = 1010;
        private const int FEATURE_FLOOR_2 = 1020;
        private const int FEATURE_FLOOR_3 = 1030;
        private const int FEATURE_FLOOR_4 = 1040;
        private const int FEATURE_FLOOR_5 = 1050;
        private const int FEATURE_FLOOR_6 = 1060;
        private const int FEATURE_FLOOR_7 = 1070;
        private const int FEATURE_FLOOR_8 = 1080;
        private const int FEATURE_FLOOR_9 = 1090;
        private const int FEATURE_FLOOR_10 = 1100;
        private const int FEATURE_FLOOR_11 = 1110;
        private const int FEATURE_FLOOR_12 = 1120;
        private const int FEATURE_FLOOR_13 = 1130;
        private const int FEATURE_FLOOR_14 = 1140;
        private const int FEATURE_FLOOR_15 = 1150;
        private const int FEATURE_FLOOR_16 = 1160;
        private const int FEATURE_FLOOR_17 = 1170;
        private const int FEATURE_FLOOR_18 = 1180;
        private const int FEATURE_FLOOR_19 = 1190;
        private const int FEATURE_FLOOR_ATIC = 1500;
        private const int FEATURE_FLOOR_OVER_ATIC = 1510;

        /// <summary>
        /// Map window currently attached. It is null while the panel is detached, so most handlers
        /// check it and its Workspace before use.
        /// </summary>
        internal cMapWndCtrl m_mapWND;
        private IMapApplication m_application;
        /// <summary>
        /// Current settings. The value is null until the first assignment; after that the Config
        /// setter replaces null with a default instance, so it is never null again.
        /// </summary>
        private cNaCU1BrowserConfig m_oConfig;
        /// <summary>
        /// Parcel GIS file used for the point and region hit-tests. The Config setter opens it only
        /// when the configured file exists, and it is closed on Terminate or when the configured
        /// path changes. While it is null the spot and region tools find nothing.
        /// </summary>
        private cGisFile m_oUrbanParcels;
        /// <summary>
        /// Holds the municipality tree and one cWorkspaceManager per map workspace. It is created
        /// once in the constructor and lives as long as the panel.
        /// </summary>
        private cMainManager m_oMainManager;

        /// <summary>
        /// Parcels picked by the last spot or region selection. The Show and Hide context menu
        /// items use them and then set this back to null.
        /// </summary>
        private cBuilding[] m_pSelectedParcels = null;
        /// <summary>
        /// True while RefreshParList bulk-adds pre-checked items, so that m_lvParList_ItemChecked
        /// does not queue a show request for each building that is already visible.
        /// </summary>
        private bool m_bIgnoreCheckEvents = false;
        /// <summary>
        /// Legend feature that the floor filter and the usage thematic act on. It is set only when
        /// the feature belongs to this workspace's feature file and its parent has id 12; otherwise
        /// it is null and both buttons are disabled.
        /// </summary>
        private cMapFeature m_oSelectedFeature = null;

        private ToolStrip m_tbToolBar;
        private ToolStripButton m_btConfig;
        private ToolStripSeparator toolStripSeparator1;
        private cSplitterButton splitContainer1;
        private GroupBox m_stMuns;
        private ListView m_lvMunList;
        private ToolStrip toolStrip3;
        private ToolStripTextBox m_edMunFilter;
        private ToolStripButton m_btMunFind;
        private cSplitterButton splitContainer2;
        private GroupBox m_stPols;
        private ListView m_lvPolList;
        private ToolStrip toolStrip2;
        private ToolStripTextBox m_edPolFilter;
        private ToolStripButton m_btPolFind;
        private GroupBox m_stPars;
        private ListView m_lvParList;
        private ToolStrip toolStrip1;
        private ToolStripTextBox m_edParFilter;
        private ToolStripButton m_btParFind;
        private ImageList m_ilImageList;
        private ToolStripButton m_btSelect;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton m_btSelectSquare;
        private ToolStripButton m_btSelectPoly;
        private ToolStripButton m_tbHideAll;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSplitButton m_btParCenterView;
        private ToolStripMenuItem m_mniCenterNorth;
        private ToolStripMenuItem m_mniCenterSouth;
        private ToolStripMenuItem m_mniCenterEast;
        private ToolStripMenuItem m_mniCenterWest;
        private ColumnHeader m_clMunName;
        private ColumnHeader m_clPolName;
        private ColumnHeader m_clParName;
        private ContextMenuStrip m_mnSelectionActions;
        private ToolStripMenuItem m_mniShowSelection;
        private ToolStripMenuItem m_mniHideSelection;
        private ToolStripButton m_btCancelOperations;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton m_btShowFloor;
        private ToolStripButton m_btUtilFilter;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton m_btLink;
        private ToolStripButton m_btCatLink;
        private ToolStripMenuItem m_mniCenterView;
        private ToolStripMenuItem m_mniCatLink;
        private ToolStripMenuItem m_mniCenterNorth2;
        private ToolStripMenuItem m_mniCenterSouth2;
        private ToolStripMenuItem m_mniCenterEast2;
        private ToolStripMenuItem m_mniCenterWest2;

        /// <summary>
        /// Custom user-tool ids stored in the map window's UserTool. OnMouseDown dispatches on
        /// them, and OnChangeUserTool mirrors them onto the toolbar buttons. Assigning 0 clears the
        /// tool.
        /// </summary>
        private const int m_toolIDSelectBySpot = 4011;
        private const int m_toolIDSelectBySquare = 4012;
        private const int m_toolIDSelectByPolygon = 4013;
        private const int m_toolIDShowLink = 4014;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lookup tables indexed by usage code 0 to 99. Static fields initialise in declaration
        /// order, so both tables exist before any instance is created.
        /// </summary>
        internal static string[] m_pUtilDescriptions = BuildUtilThematicDescriptions();
        internal static int[] m_pUtilColors = BuildUtilThematicColors();


        /// <summary>
        /// Fixed table of 100 usage labels, indexed by the code that GetElementUtil reads from the
        /// element attributes. Codes 0 and 3 share the same label.
        /// </summary>
        private static string[] BuildUtilThematicDescriptions()
        {
            string[] pDescriptions = new string[100];

            pDescriptions[0] = "DESCONOCIDO";
            pDescriptions[1] = "SUELO";
            pDescriptions[2] = "CAMPO DE GOLF";
            pDescriptions[3] = "DESCONOCIDO";
            pDescriptions[4] = "VIVIENDA";
            pDescriptions[5] = "ALMACEN";
            pDescriptions[6] = "DESVAN";
            pDescriptions[7] = "BAJERA SIN USO";
            pDescriptions[8] = "ESTABLO APRISCO";
            pDescriptions[9] = "LOCALES COMERCIALES";
            pDescriptions[10] = "LOCALES INDUSTRIALES";
            pDescriptions[11] = "APARCAMIENTO SUBTERRANEO";
            pDescriptions[12] = "NAVE INDUSTRIAL";
            pDescriptions[13] = "ALMACEN INDUSTRIAL";
            pDescriptions[14] = "VESTUARIOS, COMEDORES";
            pDescriptions[15] = "GRANJAS";
            pDescriptions[16] = "SILOS";
            pDescriptions[17] = "OFICINAS";
            pDescriptions[18] = "OFICINA PUBLICA";
            pDescriptions[19] = "CASA CONSISTORIAL";
            pDescriptions[20] = "AUDIENCIA, JUZGADO";
            pDescriptions[21] = "UNIVERSIDAD";
            pDescriptions[22] = "INSTITUTO";
            pDescriptions[23] = "ESCUELA PROFESIONAL";
            pDescriptions[24] = "ESCUELA E.G.B.";
            pDescriptions[25] = "COLEGIO, ACADEMIA";
            pDescriptions[26] = "GUARDERIA";
            pDescriptions[27] = "BIBLIOTECA";
            pDescriptions[28] = "MUSEO";
            pDescriptions[29] = "CASA DE CULTURA";
            pDescriptions[30] = "CASINO";
            pDescriptions[31] = "TEATRO";
            pDescriptions[32] = "CINE";
            pDescriptions[33] = "AUDITORIO";
            pDescriptions[34] = "SALA DE FIESTAS";
            pDescriptions[35] = "PLAZA DE TOROS";
            pDescriptions[36] = "ESTADIOS";
            pDescriptions[37] = "POLIDEPORTIVOS";
            pDescriptions[38] = "PISCINA";
            pDescriptions[39] = "FRONTON";
            pDescriptions[40] = "PISTAS DEPORTIVAS";
            pDescriptions[41] = "HOTEL";
            pDescriptions[42] = "RESIDENCIA";
            pDescriptions[43] = "RESTAURANTE";
            pDescriptions[44] = "CAFETERIA BAR";
            pDescriptions[45] = "PENSION";
            pDescriptions[46] = "SOCIEDAD";
            pDescriptions[47] = "MOLINO";
            pDescriptions[48] = "CONSTRUCCION (INDEFINIDO)";
            pDescriptions[49] = "RELIGIOSO";
            pDescriptions[50] = "PARQUE EOLICO";
            pDescriptions[51] = "TELEFONIA MOVIL";
            pDescriptions[52] = "BIENES ESPECIALES";
            pDescriptions[53] = "ASILO";
            pDescriptions[54] = "CONVENTO";
            pDescriptions[55] = "HOSPITAL";
            pDescriptions[56] = "CLINICA";
            pDescriptions[57] = "AMBULATORIO";
            pDescriptions[58] = "DISPENSARIO";
            pDescriptions[59] = "CUARTELES";
            pDescriptions[60] = "CARCELES";
            pDescriptions[61] = "ESTACION FERROCARRIL";
            pDescriptions[62] = "BODEGA";
            pDescriptions[63] = "SERVICIOS PUBLICOS";
            pDescriptions[64] = "CASTILLO";
            pDescriptions[65] = "CEMENTERIO";
            pDescriptions[66] = "TRANSFORMADOR";
            pDescriptions[67] = "ALMACEN AGRICOLA";
            pDescriptions[68] = "DEPURADORA DE AGUAS";
            pDescriptions[69] = "LAVADERO";
            pDescriptions[70] = "BASCULA";
            pDescriptions[71] = "DEPOSITO DE AGUAS";
            pDescriptions[72] = "CASETA BOMBA DE AGUA";
            pDescriptions[73] = "ESTANQUE";
            pDescriptions[74] = "FOSOS";
            pDescriptions[75] = "PARQUE";
            pDescriptions[76] = "CUEVA";
            pDescriptions[77] = "MUELLES";
            pDescriptions[78] = "RUINAS";
            pDescriptions[79] = "PORCHE";
            pDescriptions[80] = "EDIFICACION ESPECIAL";
            pDescriptions[81] = "COMUN PORTAL-ESCALERAS";
            pDescriptions[82] = "COMUN TERRAZA";
            pDescriptions[83] = "EDIFICIO MENOR";
            pDescriptions[84] = "JARDINERIA";
            pDescriptions[85] = "PAVIMENTO";
            pDescriptions[86] = "URBANIZACION";
            pDescriptions[87] = "GARAJE ESTANCIA";
            pDescriptions[88] = "SALA DE CALDERAS";
            pDescriptions[89] = "EN CONSTRUCCION";
            pDescriptions[90] = "ESTACION SERVICIOS";
            pDescriptions[91] = "SEDE PARTIDO POLITICO";
            pDescriptions[92] = "CASA DE CAMPO";
            pDescriptions[93] = "LABORATORIO";
            pDescriptions[94] = "ESTACION DE AUTOBUS";
            pDescriptions[95] = "DEPOSITO";
            pDescriptions[96] = "ESTUDIO";
            pDescriptions[97] = "SUBESTACION ELECTRICA";
            pDescriptions[98] = "TRASTERO";
            pDescriptions[99] = "POZO DE AGUA";

            return pDescriptions;
        }

        /// <summary>
        /// Gives each usage code a colour from a Random created with the default time-based seed.
        /// The thematic colours therefore differ from one run of the application to the next, but
        /// they stay fixed for the whole process because this table is built only once.
        /// </summary>
        private static int[] BuildUtilThematicColors()
        {
            Random pRandom = new Random();
            int[] pColors = new int[100];

            pColors[0] = pRandom.Next();
            pColors[1] = pRandom.Next();
            pColors[2] = pRandom.Next();
            pColors[3] = pRandom.Next();
            pColors[4] = pRandom.Next();
            pColors[5] = pRandom.Next();
            pColors[6] = pRandom.Next();
            pColors[7] = pRandom.Next();
            pColors[8] = pRandom.Next();
            pColors[9] = pRandom.Next();
            pColors[10] = pRandom.Next();
            pColors[11] = pRandom.Next();
            pColors[12] = pRandom.Next();
            pColors[13] = pRandom.Next();
            pColors[14] = pRandom.Next();
            pColors[15] = pRandom.Next();
            pColors[16] = pRandom.Next();
            pColors[17] = pRandom.Next();
            pColors[18] = pRandom.Next();
            pColors[19] = pRandom.Next();
            pColors[20] = pRandom.Next();
            pColors[21] = pRandom.Next();
            pColors[22] = pRandom.Next();
            pColors[23] = pRandom.Next();
            pColors[24] = pRandom.Next();
            pColors[25] = pRandom.Next();
            pColors[26] = pRandom.Next();
            pColors[27] = pRandom.Next();
            pColors[28] = pRandom.Next();
            pColors[29] = pRandom.Next();
            pColors[30] = pRandom.Next();
            pColors[31] = pRandom.Next();
            pColors[32] = pRandom.Next();
            pColors[33] = pRandom.Next();
            pColors[34] = pRandom.Next();
            pColors[35] = pRandom.Next();
            pColors[36] = pRandom.Next();
            pColors[37] = pRandom.Next();
            pColors[38] = pRandom.Next();
            pColors[39] = pRandom.Next();
            pColors[40] = pRandom.Next();
            pColors[41] = pRandom.Next();
            pColors[42] = pRandom.Next();
            pColors[43] = pRandom.Next();
            pColors[44] = pRandom.Next();
            pColors[45] = pRandom.Next();
            pColors[46] = pRandom.Next();
            pColors[47] = pRandom.Next();
            pColors[48] = pRandom.Next();
            pColors[49] = pRandom.Next();
            pColors[50] = pRandom.Next();
            pColors[51] = pRandom.Next();
            pColors[52] = pRandom.Next();
            pColors[53] = pRandom.Next();
            pColors[54] = pRandom.Next();
            pColors[55] = pRandom.Next();
            pColors[56] = pRandom.Next();
            pColors[57] = pRandom.Next();
            pColors[58] = pRandom.Next();
            pColors[59] = pRandom.Next();
            pColors[60] = pRandom.Next();
            pColors[61] = pRandom.Next();
            pColors[62] = pRandom.Next();
            pColors[63] = pRandom.Next();
            pColors[64] = pRandom.Next();
            pColors[65] = pRandom.Next();
            pColors[66] = pRandom.Next();
            pColors[67] = pRandom.Next();
            pColors[68] = pRandom.Next();
            pColors[69] = pRandom.Next();
            pColors[70] = pRandom.Next();
            pColors[71] = pRandom.Next();
            pColors[72] = pRandom.Next();
            pColors[73] = pRandom.Next();
            pColors[74] = pRandom.Next();
            pColors[75] = pRandom.Next();
            pColors[76] = pRandom.Next();
            pColors[77] = pRandom.Next();
            pColors[78] = pRandom.Next();
            pColors[79] = pRandom.Next();
            pColors[80] = pRandom.Next();
            pColors[81] = pRandom.Next();
            pColors[82] = pRandom.Next();
            pColors[83] = pRandom.Next();
            pColors[84] = pRandom.Next();
            pColors[85] = pRandom.Next();
            pColors[86] = pRandom.Next();
            pColors[87] = pRandom.Next();
            pColors[88] = pRandom.Next();
            pColors[89] = pRandom.Next();
            pColors[90] = pRandom.Next();
            pColors[91] = pRandom.Next();
            pColors[92] = pRandom.Next();
            pColors[93] = pRandom.Next();
            pColors[94] = pRandom.Next();
            pColors[95] = pRandom.Next();
            pColors[96] = pRandom.Next();
            pColors[97] = pRandom.Next();
            pColors[98] = pRandom.Next();
            pColors[99] = pRandom.Next();

            return pColors;
        }

        /// <summary>
        /// Returns the label for a usage code. Any code outside 0 to 99, including the -1 that
        /// GetElementUtil returns when it finds no signature, raises an index exception that is
        /// swallowed, so the result is an empty string.
        /// </summary>
        internal static string GetDescriptionForUtil(int util)
        {
            string sDescription = "";
            try
            {
                sDescription = m_pUtilDescriptions[util];
            }
            catch
            {
            }
            return sDescription;
        }
        /// <summary>
        /// Same pattern as the description lookup: a code outside the table, such as -1, gives
        /// colour 0.
        /// </summary>
        internal static int GetColorForUtil(int util)
        {
            int iColor = 0;
            try
            {
                iColor = m_pUtilColors[util];
            }
            catch
            {
            }

            return iColor;
        }

        /// <summary>
        /// Predicate holder for List.FindIndex. One constructor stores an item for reference
        /// comparison and the other stores a text for substring search; whichever field a
        /// constructor does not set stays null.
        /// </summary>
        internal class cListViewItemFinder
        {
            private ListViewItem m_oComparer;
            private string m_text;
            public cListViewItemFinder(ListViewItem item)
            {
                m_oComparer = item;
            }

            /// <summary>
            /// True only for the very same ListViewItem instance, not for an item with equal text.
            /// </summary>
            public bool Compare(ListViewItem item)
            {
                return (item == m_oComparer);
            }

            public cListViewItemFinder(string text)
            {
                m_text = text;
            }

            /// <summary>
            /// Case-sensitive substring match on the item text. An empty search text matches every
            /// non-null item. For example, the text '12' matches both '0012' and '1203'.
            /// </summary>
            public bool FindText(ListViewItem item)
            {
                if (item == null)
                    return false;
                if (m_text == "")
                    return true;
                return (item.Text.IndexOf(m_text) != -1);
            }
        }

        /// <summary>
        /// Configuration and map window start unset. The manager's start and finish events are
        /// subscribed once here for the panel's whole lifetime. ResourceHelper is initialised
        /// before the title is read from the resources.
        /// </summary>
        public cNaCU1Browser()
        {
            m_mapWND = null;
            m_application = null;
            m_oConfig = null;
            
            m_oUrbanParcels = null;

            ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
            InitializeComponent();
            this.Text = ResourceHelper.GetString("Application.ExtName");

            m_oMainManager = new cMainManager();
            m_oMainManager.OperationsFinished += new EventHandler(OnOperationsFinished);
            m_oMainManager.OperationsStarted += new EventHandler(OnOperationsStarted);
        }

        /// <summary>
        /// Applying a configuration reopens the parcels file only when its path changed. It always
        /// pushes the symbology file to the workspace managers. It rebuilds the three lists only
        /// when the root path differs from the current one.
        /// </summary>
        internal cNaCU1BrowserConfig Config
        {
            get { return m_oConfig; }
            set
            {
                m_oConfig = value;
                if (m_oConfig == null)
                {
                    m_oConfig = new cNaCU1BrowserConfig();
                }
                if (m_oUrbanParcels != null)
                {
                    // The file is reopened only for a different path, so assigning the same
                    // configuration again keeps the file that is already open.
                    if (m_oUrbanParcels.SourceName != m_oConfig.ParcelsFile)
                    {
                        m_oUrbanParcels.Close();
                        m_oUrbanParcels = null;
                    }
                }
                if (m_oUrbanParcels == null)
                {
                    // A null or missing path leaves m_oUrbanParcels null; the spot and region
                    // selection tools then report that no parcel was found.
                    if (m_oConfig.ParcelsFile != null && System.IO.File.Exists(m_oConfig.ParcelsFile))
                    {
                        m_oUrbanParcels = new cGisFile();
                        m_oUrbanParcels.Open(m_oConfig.ParcelsFile, true, true);
                    }
                }

                m_oMainManager.SymbologyFile = m_oConfig.SymbologyFile;

                // The comparison matters because cMainManager.RootPath rescans the directory tree,
                // and discards all loaded managers, whenever its value changes.
                if (m_oMainManager.RootPath != m_oConfig.Path)
                {
                    // Setting RootPath refills the municipality dictionary from the 'D' folders.
                    // The list views are then cleared so that no item still points at a manager
                    // from the previous tree.
                    m_oMainManager.RootPath = m_oConfig.Path;

                    m_edMunFilter.Text = "";
                    m_edPolFilter.Text = "";
                    m_edParFilter.Text = "";

                    m_btMunFind.Enabled = false;
                    m_btPolFind.Enabled = false;
                    m_btParFind.Enabled = false;

                    m_lvMunList.Items.Clear();
                    m_lvPolList.Items.Clear();
                    m_lvParList.Items.Clear();

                    m_btCancelOperations.Enabled = false;

                    // With the municipality list now empty, these calls clear the polygon and
                    // parcel lists and disable their group boxes and the parcel buttons.
                    RefreshPolList();
                    RefreshParList();

                    cMunManager[] pMuns = m_oMainManager.GetMunicipalities();
                    if (pMuns != null && pMuns.Length > 0)
                    {
                        foreach (cMunManager oMun in pMuns)
                        {
                            ListViewItem item = m_lvMunList.Items.Add(oMun.Name, 0);
                            item.Tag = oMun;
                        }
                    }

                    // Called directly to fit the single column to the new names; the handler uses
                    // only its sender argument.
                    ListView_SizeChanged(m_lvMunList, null);
                }
            }
        }

        #region Event Handlers
        #region Map Notifications
        /// <summary>
        /// Keeps the four tool buttons in step with the map window's active tool. This also covers
        /// tools changed elsewhere and the resets to 0 that follow a selection.
        /// </summary>
        private void OnChangeUserTool(eUserToolTypes eUserTool)
        {
            m_btSelect.Checked = ((int)eUserTool == m_toolIDSelectBySpot);
            m_btSelectSquare.Checked = ((int)eUserTool == m_toolIDSelectBySquare);
            m_btSelectPoly.Checked = ((int)eUserTool == m_toolIDSelectByPolygon);
            m_btLink.Checked = ((int)eUserTool == m_toolIDShowLink);
        }
        /// <summary>
        /// Dispatches on the active custom tool. Spot selection hit-tests the parcels file at the
        /// click. Square and polygon selection track a shape and collect the parcels inside it. The
        /// link tool picks a building element from the feature file.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (m_mapWND == null || m_mapWND.Workspace == null)
                return;

            if ((int)m_mapWND.UserTool == m_toolIDSelectBySpot)
            {
                if (m_oUrbanParcels != null)
                {
                    //Get the point witch user clicked
                    tPoint3D point = m_mapWND.ToMapPoint(e.X, e.Y);
                    // ResetTransform maps the clicked point back to the workspace's untransformed
                    // coordinates, so it can be compared with the parcels file.
                    point = (tPoint3D)m_mapWND.Workspace.ResetTransform(point);
                    // Aligns y with the parcels file when they differ by the 4,000,000 offset. For
                    // example, y = 740,000 against a file whose yLow is 4,700,000 becomes
                    // 4,740,000, and the opposite case subtracts 4,000,000. Points already on the
                    // same side as the file are left unchanged.
                    if (point.y < 4000000 && m_oUrbanParcels.Recordset.GetExtent().yLow > 4000000)
                        point.y += 4000000;
                    else if (point.y > 4000000 && m_oUrbanParcels.Recordset.GetExtent().yHigh < 4000000)
                        point.y -= 4000000;

                    //Make the search over this point
                    cElements oParcels = m_oUrbanParcels.Search(point, eSearchingModes.Contains, "");

                    //If found an cElements ...
                    bool bParcelFound = false;
                    // When several parcels contain the point, only the first hit is used.
                    if (oParcels.Count > 0)
                    {
                        //... get the municipality, polygon and parcel
                        int munId = (int)oParcels[0].GetProperty("Dcodmun").Value;
                        int polId = (int)oParcels[0].GetProperty("Dpoligono").Value;
                        int parId = (int)oParcels[0].GetProperty("Dparcela").Value;

                        // SelectParcel drives the three list views to the hit, while FindParcel
                        // resolves the building through the manager tree on its own. A parcel that
                        // has no drawing in the folder tree still ends with the 'not found'
                        // message.
                        SelectParcel(munId, polId, parId);

                        cBuilding oBuilding = FindParcel(munId, polId, parId);
                        if (oBuilding != null)
                        {
                            // A building whose floors were never loaded has no centroid yet. The
                            // parcel polygon's centroid, raised to the terrain height, is cached
                            // on it so that the camera commands work before the building is shown.
                            if (oBuilding.Centroid == tPoint3D.Empty)
                            {
                                tPoint3D pCentroid = oParcels[0].GetCentroid(eCentroidSearchingModes.Normal, true);
                                pCentroid.z = GetZ(pCentroid, m_mapWND.Workspace);

                                oBuilding.Centroid = pCentroid;
                            }

                            // A single-parcel selection shows the camera and link entries in the
                            // context menu; a region selection hides them.
                            m_pSelectedParcels = new cBuilding[] { oBuilding };
                            m_mniCatLink.Visible = true;
                            m_mniCenterView.Visible = true;
                            m_mnSelectionActions.Show(Cursor.Position);

                            //Restore the UserTool
                            m_mapWND.UserTool = 0;
                            this.Focus();

                            bParcelFound = true;
                        }
                    }

                    if (!bParcelFound)
                    {
                        System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("NoParcelFound"),
                                this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            }
            else if ((int)m_mapWND.UserTool == m_toolIDSelectBySquare ||
                     (int)m_mapWND.UserTool == m_toolIDSelectByPolygon)
            {
                // FindParcels treats the returned shape's points as window pixels. A null result
                // leaves the tool active, so the user can try again.
                cElement oPrecinct = ((int)m_mapWND.UserTool == m_toolIDSelectBySquare ? 
                    m_mapWND.DrawingEngine.TrackRectangle(true) : 
                    m_mapWND.DrawingEngine.TrackPolygon(true));
                if (oPrecinct != null)
                {
                    m_pSelectedParcels = FindParcels(oPrecinct);
                    if (m_pSelectedParcels != null && m_pSelectedParcels.Length > 0)
                    {
                        m_mniCatLink.Visible = false;
                        m_mniCenterView.Visible = false;
                        m_mnSelectionActions.Show(Cursor.Position);
                    }
                    else
                        System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("NoParcelFound"),
                                this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                    m_mapWND.UserTool = 0;
                    this.Focus();
                }
            }
            else if ((int)m_mapWND.UserTool == m_toolIDShowLink)
            {
                // Link tool: the first non-empty result of the hit-test on the feature file
                // provides the element, and the link is built from its 'building' property.
                cElement selectedElement = null;
                c3dFeatureFile featureFile = m_oMainManager.GetFeatureFile(m_mapWND.Workspace);
                IMemRecordset[] pResults = m_mapWND.SelectElements(featureFile, e.X, e.Y);
                foreach (IMemRecordset pResult in pResults)
                {
                    if (pResult != null && pResult.GetRecordCount() > 0)
                    {
                        selectedElement = pResult.GetElement(0);
                        // The 'building' value is the drawing file name without extension, which
                        // GetBuildingParameters splits into municipality, polygon and parcel
                        // numbers.
                        String description = (String)selectedElement.GetProperty("building").Value;

                        ShowCatLink(description);
                        m_mapWND.UserTool = 0;
                        this.Focus();

                        break;
                    }
                }
            }
        }
        #endregion

        #region Configuration Button
        private void m_btConfig_Click(object sender, EventArgs e)
        {
            ShowPropertyPage();
        }
        #endregion

        /// <summary>
        /// Fits the single column to its content. Any error, such as a list that has no columns, is
        /// caught and ignored.
        /// </summary>
        private void ListView_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                ListView lv = (ListView)sender;
                lv.SuspendLayout();
                lv.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                lv.ResumeLayout();
            }
            catch (Exception oError)
            {
                String sError = oError.Message;
            }
        }

        /// <summary>
        /// Each tool button toggles its own checked state and then sets or clears the map tool.
        /// OnChangeUserTool is what unchecks the other tool buttons.
        /// </summary>
        private void m_btSelect_Click(object sender, EventArgs e)
        {
            m_btSelect.Checked = !m_btSelect.Checked;
            if (m_btSelect.Checked)
                m_mapWND.UserTool = (eUserToolTypes)m_toolIDSelectBySpot;
            else
                m_mapWND.UserTool = 0;
        }
        private void m_btSelectSquare_Click(object sender, EventArgs e)
        {
            m_btSelectSquare.Checked = !m_btSelectSquare.Checked;
            if (m_btSelectSquare.Checked)
                m_mapWND.UserTool = (eUserToolTypes)m_toolIDSelectBySquare;
            else
                m_mapWND.UserTool = 0;
        }
        private void m_btSelectPoly_Click(object sender, EventArgs e)
        {
            m_btSelectPoly.Checked = !m_btSelectPoly.Checked;
            if (m_btSelectPoly.Checked)
                m_mapWND.UserTool = (eUserToolTypes)m_toolIDSelectByPolygon;
            else
                m_mapWND.UserTool = 0;
        }
        private void m_btLink_Click(object sender, EventArgs e)
        {
            m_btLink.Checked = !m_btLink.Checked;
            if (m_btLink.Checked)
                m_mapWND.UserTool = (eUserToolTypes)m_toolIDShowLink;
            else
                m_mapWND.UserTool = 0;
        }
        /// <summary>
        /// The search starts after the current selection and wraps around; see SelectNext.
        /// </summary>
        private void m_btMunFind_Click(object sender, EventArgs e)
        {
            SelectNext(m_lvMunList, m_edMunFilter.Text);
        }
        /// <summary>
        /// Enter runs the same search as the button, but only while the filter text is non-empty,
        /// because the button is enabled only then.
        /// </summary>
        private void m_edMunFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                if (m_btMunFind.Enabled) m_btMunFind_Click(m_btMunFind, new EventArgs());
        }
        private void m_edMunFilter_TextChanged(object sender, EventArgs e)
        {
            m_btMunFind.Enabled = (m_edMunFilter.Text.Length > 0);
        }

        private void m_btPolFind_Click(object sender, EventArgs e)
        {
            SelectNext(m_lvPolList, m_edPolFilter.Text);
        }
        private void m_edPolFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                if (m_btPolFind.Enabled) m_btPolFind_Click(m_btPolFind, new EventArgs());
        }
        private void m_edPolFilter_TextChanged(object sender, EventArgs e)
        {
            m_btPolFind.Enabled = (m_edPolFilter.Text.Length > 0);
        }

        private void m_btParFind_Click(object sender, EventArgs e)
        {
            SelectNext(m_lvParList, m_edParFilter.Text);
        }
        private void m_edParFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                if (m_btParFind.Enabled) m_btParFind_Click(m_btParFind, new EventArgs());
        }
        private void m_edParFilter_TextChanged(object sender, EventArgs e)
        {
            m_btParFind.Enabled = (m_edParFilter.Text.Length > 0);
        }

        /// <summary>
        /// The main face of the split button uses the same view as the first menu entry.
        /// </summary>
        private void m_btParCenterView_ButtonClick(object sender, EventArgs e)
        {
            m_mniCenterNorth_Click(sender, e);
        }
        /// <summary>
        /// Frames the selected parcel: the camera looks at the parcel's centroid, the eye is 100
        /// units above it and 250 units lower in y, and Z is the up vector. The other three
        /// direction handlers differ only in the axis and sign of the 250-unit offset and in how z
        /// is chosen.
        /// </summary>
        private void m_mniCenterNorth_Click(object sender, EventArgs e)
        {
            if (m_mapWND != null && m_mapWND.Workspace != null && m_lvParList.SelectedItems.Count > 0)
            {
                cBuilding oBuilding = (cBuilding)m_lvParList.SelectedItems[0].Tag;

                tPoint3D centroid = oBuilding.Centroid;
                tPoint3D eyePos = tPoint3D.Empty;
                // An Empty centroid means the building has neither loaded floors nor a cached
                // parcel centroid, and the camera is left unchanged.
                if (centroid != tPoint3D.Empty)
                {
                    // Adds or removes the 4,000,000 offset so that the centroid matches the
                    // workspace, judged by its extent's yHigh plus the world origin.
                    // ApplyTransform then converts the centroid to display coordinates.
                    if (centroid.y < 4000000)
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y > 4000000)
                            centroid.y += 4000000;
                    }
                    else 
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y < 4000000)
                            centroid.y -= 4000000;
                    }
                    centroid = (tPoint3D)m_mapWND.Workspace.ApplyTransform(centroid);
                    // This handler keeps a non-zero z from the centroid; the south, east and west
                    // handlers always replace z with BuildingBaseZ.
                    if (centroid.z == 0)
                        centroid.z = oBuilding.BuildingBaseZ;
                    // Example: a centroid of (1000, 2000, 50) gives an eye at (1000, 1750, 150).
                    eyePos = centroid;
                    eyePos.z += 100;
                    eyePos.y -= 250;

                    m_mapWND.Camera.SetLookAtPos(centroid);
                    m_mapWND.Camera.SetEyePos(eyePos);
                    m_mapWND.Camera.SetUpVector(tPoint3D.AxisZ);

                    MapInvalidate(false);
                }
            }
        }
        /// <summary>
        /// The eye is placed 250 units higher in y than the centroid and 100 units above the
        /// building base.
        /// </summary>
        private void m_mniCenterSouth_Click(object sender, EventArgs e)
        {
            if (m_mapWND != null && m_mapWND.Workspace != null && m_lvParList.SelectedItems.Count > 0)
            {
                cBuilding oBuilding = (cBuilding)m_lvParList.SelectedItems[0].Tag;

                tPoint3D centroid = oBuilding.Centroid;
                tPoint3D eyePos = tPoint3D.Empty;
                if (centroid != tPoint3D.Empty)
                {
                    if (centroid.y < 4000000)
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y > 4000000)
                            centroid.y += 4000000;
                    }
                    else 
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y < 4000000)
                            centroid.y -= 4000000;
                    }
                    centroid = (tPoint3D)m_mapWND.Workspace.ApplyTransform(centroid);
                    centroid.z = oBuilding.BuildingBaseZ;
                    eyePos = centroid;
                    eyePos.z += 100;
                    eyePos.y += 250;

                    m_mapWND.Camera.SetLookAtPos(centroid);
                    m_mapWND.Camera.SetEyePos(eyePos);
                    m_mapWND.Camera.SetUpVector(tPoint3D.AxisZ);

                    MapInvalidate(false);
                }
            }
        }
        /// <summary>
        /// The eye is placed 250 units lower in x than the centroid and 100 units above the
        /// building base.
        /// </summary>
        private void m_mniCenterEast_Click(object sender, EventArgs e)
        {
            if (m_mapWND != null && m_mapWND.Workspace != null && m_lvParList.SelectedItems.Count > 0)
            {
                cBuilding oBuilding = (cBuilding)m_lvParList.SelectedItems[0].Tag;

                tPoint3D centroid = oBuilding.Centroid;
                tPoint3D eyePos = tPoint3D.Empty;
                if (centroid != tPoint3D.Empty)
                {
                    if (centroid.y < 4000000)
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y > 4000000)
                            centroid.y += 4000000;
                    }
                    else 
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y < 4000000)
                            centroid.y -= 4000000;
                    }
                    centroid = (tPoint3D)m_mapWND.Workspace.ApplyTransform(centroid);
                    centroid.z = oBuilding.BuildingBaseZ;
                    eyePos = centroid;
                    eyePos.z += 100;
                    eyePos.x -= 250;

                    m_mapWND.Camera.SetLookAtPos(centroid);
                    m_mapWND.Camera.SetEyePos(eyePos);
                    m_mapWND.Camera.SetUpVector(tPoint3D.AxisZ);

                    MapInvalidate(false);
                }
            }
        }
        /// <summary>
        /// The eye is placed 250 units higher in x than the centroid and 100 units above the
        /// building base.
        /// </summary>
        private void m_mniCenterWest_Click(object sender, EventArgs e)
        {
            if (m_mapWND != null && m_mapWND.Workspace != null && m_lvParList.SelectedItems.Count > 0)
            {
                cBuilding oBuilding = (cBuilding)m_lvParList.SelectedItems[0].Tag;

                tPoint3D centroid = oBuilding.Centroid;
                tPoint3D eyePos = tPoint3D.Empty;
                if (centroid != tPoint3D.Empty)
                {
                    if (centroid.y < 4000000)
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y > 4000000)
                            centroid.y += 4000000;
                    }
                    else 
                    {
                        if (m_mapWND.Workspace.Objects.GetExtent().yHigh + m_mapWND.Workspace.GetOrgWorld().y < 4000000)
                            centroid.y -= 4000000;
                    }
                    centroid = (tPoint3D)m_mapWND.Workspace.ApplyTransform(centroid);
                    centroid.z = oBuilding.BuildingBaseZ;
                    eyePos = centroid;
                    eyePos.z += 100;
                    eyePos.x += 250;

                    m_mapWND.Camera.SetLookAtPos(centroid);
                    m_mapWND.Camera.SetEyePos(eyePos);
                    m_mapWND.Camera.SetUpVector(tPoint3D.AxisZ);

                    MapInvalidate(false);
                }
            }
        }

        /// <summary>
        /// Shared by the toolbar button and the context menu entry. Both link the parcel selected
        /// in the list, whose Description is the drawing file name without extension.
        /// </summary>
        private void m_btCatLink_Click(object sender, EventArgs e)
        {
            if (m_mapWND != null && m_mapWND.Workspace != null && m_lvParList.SelectedItems.Count > 0)
            {
                cBuilding oBuilding = (cBuilding)m_lvParList.SelectedItems[0].Tag;
                if (oBuilding != null)
                {
                    String description = oBuilding.Description;
                    ShowCatLink(description);
                }
            }
        }
        /// <summary>
        /// First step of the cascade: repopulating the polygons then repopulates the parcels.
        /// </summary>
        private void m_lvMunList_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshPolList();
        }
        private void m_lvPolList_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshParList();
        }
        /// <summary>
        /// The camera and link buttons need a selected parcel.
        /// </summary>
        private void m_lvParList_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_btParCenterView.Enabled = (m_lvParList.SelectedItems.Count > 0);
            m_btCatLink.Enabled = (m_lvParList.SelectedItems.Count > 0);
        }
        /// <summary>
        /// Checking an item queues a show and unchecking queues a hide. The icon changes at once (3
        /// is the filled building, 2 the hollow one), while the actual load runs on the workspace
        /// manager's thread.
        /// </summary>
        private void m_lvParList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (m_bIgnoreCheckEvents)
                return;

            if (m_mapWND != null && m_mapWND.Workspace != null)
            {
                ListViewItem item = e.Item;
                cBuilding oBuilding = (cBuilding)item.Tag;
                m_oMainManager.ShowBuilding(m_mapWND.Workspace, oBuilding, item.Checked);
                item.ImageIndex = (item.Checked) ? 3 : 2;

                MapInvalidate(false);
            }
        }

        /// <summary>
        /// Clearing the polygon selection empties the parcel list through RefreshParList. The
        /// manager then clears its queue and queues a hide for every visible building.
        /// </summary>
        private void m_tbHideAll_Click(object sender, EventArgs e)
        {
            if (m_mapWND != null && m_mapWND.Workspace != null)
            {
                m_lvPolList.SelectedItems.Clear();
                m_oMainManager.HideAll(m_mapWND.Workspace);
            }
        }
        /// <summary>
        /// With more than one parcel the polygon selection is cleared, which empties the parcel
        /// list, because a region can cover parcels of several polygons. The stored selection is
        /// discarded either way.
        /// </summary>
        private void m_mniShowSelection_Click(object sender, EventArgs e)
        {
            if (m_pSelectedParcels != null && m_pSelectedParcels.Length > 0)
            {
                if (m_pSelectedParcels.Length > 1)
                    m_lvPolList.SelectedItems.Clear();

                foreach (cBuilding parcel in m_pSelectedParcels)
                    m_oMainManager.ShowBuilding(m_mapWND.Workspace, parcel, true);
            }
            m_pSelectedParcels = null;
        }
        private void m_mniHideSelection_Click(object sender, EventArgs e)
        {
            if (m_pSelectedParcels != null && m_pSelectedParcels.Length > 0)
            {
                if (m_pSelectedParcels.Length > 1)
                    m_lvPolList.SelectedItems.Clear();

                foreach (cBuilding parcel in m_pSelectedParcels)
                    m_oMainManager.ShowBuilding(m_mapWND.Workspace, parcel, false);
            }
            m_pSelectedParcels = null;
        }

        /// <summary>
        /// Drops the queued show and hide requests in every workspace; an operation the worker has
        /// already taken from the queue still completes.
        /// </summary>
        private void m_btCancelOperations_Click(object sender, EventArgs e)
        {
            m_oMainManager.CancelOperations();
        }

        /// <summary>
        /// The event handlers below run on a workspace manager's worker thread, so they post their
        /// UI changes to the control's thread with BeginInvoke.
        /// </summary>
        private delegate void VoidDelegate();
        /// <summary>
        /// On finish the cancel button is disabled and every parcel check box is resynchronised
        /// with its building's Visible flag, which the worker thread changed.
        /// </summary>
        private void OnOperationsFinished(object sender, EventArgs e)
        {
            this.BeginInvoke(new VoidDelegate(
                delegate
                {
                    m_btCancelOperations.Enabled = false;
                    if (m_application != null)
                        m_application.StatusMessagePanel.Text = ResourceHelper.GetString("ProcessFinished");
                    RefreshParListStatus();
                }));
        }
        private void OnOperationsStarted(object sender, EventArgs e)
        {
            this.BeginInvoke(new VoidDelegate(
                delegate
                {
                    m_btCancelOperations.Enabled = true;
                    if (m_application != null)
                        m_application.StatusMessagePanel.Text = ResourceHelper.GetString("ProcessStarted");
                }));
        }

        /// <summary>
        /// Toggles the floor filter for the legend-selected feature. ShowFloor reports whether a
        /// floor is now isolated, and that becomes the button's checked state.
        /// </summary>
        private void m_btShowFloor_Click(object sender, EventArgs e)
        {
            cWorkspaceManager oWorkspaceManager = m_oMainManager.GetWorkspace(m_mapWND.Workspace);
            if (oWorkspaceManager != null)
            {
                m_btShowFloor.Checked = oWorkspaceManager.ShowFloor(m_oSelectedFeature);
            }
            RefreshGUI();
        }

        /// <summary>
        /// The legend selection is kept only when the object is this workspace's feature file and
        /// the feature's parent has id 12. Any other selection clears it, which disables the floor
        /// and thematic buttons.
        /// </summary>
        private void Legend_OnSelectedFeature(c3dObject o3dObject, cMapFeature oFeature)
        {
            m_oSelectedFeature = null;
            c3dFeatureFile featureFile = m_oMainManager.GetFeatureFile(m_mapWND.Workspace);
            if (featureFile != null && featureFile.Equals(o3dObject))
            {
                if (oFeature.Parent != null && oFeature.Parent.Id == 12)
                    m_oSelectedFeature = oFeature;
            }
            RefreshGUI();
        }

        /// <summary>
        /// Toggles a usage thematic on the selected feature's first view, then tells the workspace
        /// that the symbology changed so that it redraws.
        /// </summary>
        private void m_btUtilFilter_Click(object sender, EventArgs e)
        {
            if (m_btUtilFilter.Checked)
            {
                RemoveUtilThematic(m_oSelectedFeature);
                m_btUtilFilter.Checked = false;
            }
            else
            {
                AddUtilThematic(m_oSelectedFeature);
                m_btUtilFilter.Checked = true;
            }

            c3dFeatureFile featureFile = m_oMainManager.GetFeatureFile(m_mapWND.Workspace);
            m_mapWND.Workspace.NotifyState(eNotifyCodes.ObjectSymbChanged, featureFile, m_oSelectedFeature);
        }

        /// <summary>
        /// Treats the thematic as present when the composite symbol of the first view holds a
        /// thematic child or a text child. RefreshGUI uses this to set the button's checked state.
        /// A null feature gives false.
        /// </summary>
        private bool HasUtilThematic(cMapFeature oFeature)
        {
            bool bHasUtilThematic = false;
            if (oFeature != null)
            {
                cMapFeatureView oView = oFeature.Views[0];
                cMapSymbolCPX pSymbolCPX = oView.Symbol as cMapSymbolCPX;
                if (pSymbolCPX != null)
                {
                    cMapSymbolTHM pThematicSymbol = null;
                    cMapSymbolTXT pTextSymbol = null;
                    // The scan stops once both kinds are found, and only the first child of each
                    // kind counts.
                    for (int i = 0; i < pSymbolCPX.ChildSymbols.Count; i++)
                    {
                        if (pThematicSymbol == null)
                            pThematicSymbol = pSymbolCPX.ChildSymbols[i] as cMapSymbolTHM;
                        if (pTextSymbol == null)
                            pTextSymbol = pSymbolCPX.ChildSymbols[i] as cMapSymbolTXT;
                        if (pThematicSymbol != null && pTextSymbol != null)
                            break;
                    }
                    bHasUtilThematic = (pThematicSymbol != null || pTextSymbol != null);
                }
            }
            return bHasUtilThematic;
        }

        /// <summary>
        /// Removes the first thematic child and the first text child from the composite symbol. A
        /// feature whose symbol is not composite is left unchanged. The feature must not be null,
        /// since its Views are read at once.
        /// </summary>
        private void RemoveUtilThematic(cMapFeature oFeature)
        {
            cMapFeatureView oView = oFeature.Views[0];
            cMapSymbolCPX pSymbolCPX = oView.Symbol as cMapSymbolCPX;
            if (pSymbolCPX != null)
            {
                cMapSymbolTHM pThematicSymbol = null;
                cMapSymbolTXT pTextSymbol = null;
                for (int i = 0; i < pSymbolCPX.ChildSymbols.Count; i++)
                {
                    if (pThematicSymbol == null)
                        pThematicSymbol = pSymbolCPX.ChildSymbols[i] as cMapSymbolTHM;
                    if (pTextSymbol == null)
                        pTextSymbol = pSymbolCPX.ChildSymbols[i] as cMapSymbolTXT;
                    if (pThematicSymbol != null && pTextSymbol != null)
                        break;
                }
                if (pThematicSymbol != null)
                    pSymbolCPX.ChildSymbols.Remove(pThematicSymbol);
                if (pTextSymbol != null)
                    pSymbolCPX.ChildSymbols.Remove(pTextSymbol);
            }
        }

        /// <summary>
        /// Rebuilds the thematic from scratch. The old children are removed first, so repeated
        /// calls do not stack symbols.
        /// </summary>
        private void AddUtilThematic(cMapFeature oFeature)
        {
            RemoveUtilThematic(oFeature);

            cMapFeatureView oView = oFeature.Views[0];
            cMapSymbolCPX pSymbolCPX = oView.Symbol as cMapSymbolCPX;
            if (pSymbolCPX != null)
            {
                c3dFeatureFile featureFile = m_oMainManager.GetFeatureFile(m_mapWND.Workspace);
                if (featureFile != null)
                {
                    cMapSymbolTHM pThematicSymbol = new cMapSymbolTHM(eSymbolTypes.ThematicSymbol);
                    pThematicSymbol.KeyField = "util";
                    pThematicSymbol.ThematicType = eThematicTypes.ExactValue;

                    cGisFile gisFile = featureFile.GetGisFile();
                    // Gathers the distinct usage codes among this feature's elements, so the
                    // thematic lists only codes that actually occur.
                    cElements pElements = gisFile.Search("feature = " + oFeature.Id);
                    IMemRecordset pRecordset = new IMemRecordset(pElements, true, gisFile.Recordset.GetTableDef());

                    ArrayList lUtils = pRecordset.GetDistinctFieldValues(pThematicSymbol.KeyField);

                    pThematicSymbol.ThSymbols = new cMapSymbolTHM.cThSymbols();
                    foreach (object key in lUtils)
                    {
                        // Each code gets a solid polygon symbol in its table colour and a label
                        // made of the code padded to two digits and its description; code 4, for
                        // example, is labelled '04 - VIVIENDA'.
                        int util = Convert.ToInt32(key);
                        cMapSymbolPOL pPolSymbol = new cMapSymbolPOL();
                        pPolSymbol.Color = GetColorForUtil(util);
                        pPolSymbol.ForceSolid = true;
                        cMapSymbolTHM.cThSymbol oThSymbol = new cMapSymbolTHM.
                            cThSymbol(pPolSymbol, util);
                        oThSymbol.Label = util.ToString("00") + " - " + GetDescriptionForUtil(util);
                        pThematicSymbol.ThSymbols.Add(oThSymbol);
                    }
                    
                    pSymbolCPX.ChildSymbols.Add(pThematicSymbol);

                    // A text child prints each element's 'util' value at a fixed height of 2. Both
                    // offset terms are zero, so the offset is (0, 0, 0).
                    cMapSymbolTXT pTxtSymbol = new cMapSymbolTXT();
                    pTxtSymbol.HeightFixed = 2;
                    pTxtSymbol.RotationFixed = -9999;
                    pTxtSymbol.Color = 0;
                    pTxtSymbol.TextField = "util";
                    double dZAdjust = 0;
                    double dZOffset = 0;
                    pTxtSymbol.Offset = new tPoint3D(0, 0, dZAdjust + dZOffset);

                    pSymbolCPX.ChildSymbols.Add(pTxtSymbol);
                }
            }
        }
        #endregion

        #region IMapExtension members
        /// <summary>
        /// Saves the three paths as attributes under the names that ParseAttributeString reads
        /// back. Nothing is written when no configuration was ever set.
        /// </summary>
        public override void WriteAttributeString(XmlTextWriter oXwriter)
        {
            if (m_oConfig != null)
            {
                oXwriter.WriteAttributeString("SketchesPath", m_oConfig.Path);
                oXwriter.WriteAttributeString("SymbologyFile", m_oConfig.SymbologyFile);
                oXwriter.WriteAttributeString("UrbanParcelsFile", m_oConfig.ParcelsFile);
            }
            base.WriteAttributeString(oXwriter);
        }

        /// <summary>
        /// Builds a new configuration from the saved attributes, where a missing attribute becomes
        /// null. It is applied through the Config setter, which opens the files and rebuilds the
        /// lists.
        /// </summary>
        public override void ParseAttributeString(Hashtable oAttributes)
        {
            cNaCU1BrowserConfig oConfig = new cNaCU1BrowserConfig();
            oConfig.Path = (string)oAttributes["SketchesPath"];
            oConfig.SymbologyFile = (string)oAttributes["SymbologyFile"];
            oConfig.ParcelsFile = (string)oAttributes["UrbanParcelsFile"];
            Config = oConfig;
            base.ParseAttributeString(oAttributes);
        }

        /// <summary>
        /// The stored application is used only to write status messages; while it is null those
        /// messages are skipped.
        /// </summary>
        public override bool Initialize(IMapApplication oApplication)
        {
            m_application = oApplication;
            return base.Initialize(oApplication);
        }

        /// <summary>
        /// Closes the parcels file and stops every workspace manager's worker loop. The
        /// configuration and the list contents are kept.
        /// </summary>
        public override void Terminate()
        {
            m_application = null;
            if (m_oUrbanParcels != null)
            {
                m_oUrbanParcels.Close();
                m_oUrbanParcels = null;
            }
            m_oMainManager.RemoveAllWorkspaces();
            base.Terminate();
        }

        /// <summary>
        /// A null window, or one without a workspace, leaves the panel detached with m_mapWND null.
        /// Otherwise the tool, mouse and legend events are subscribed and the button states are
        /// refreshed.
        /// </summary>
        public override void AttachWindow(cMapWndCtrl oMapWnd)
        {
            m_mapWND = null;
            if (oMapWnd == null || oMapWnd.Workspace == null)
                return;

            m_mapWND = oMapWnd;
            m_mapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
            m_mapWND.MouseDown += new MouseEventHandler(OnMouseDown);
            m_mapWND.Legend.OnSelectedFeature += new cMapLegendCtrl.SelectedFeatureEventHandler(Legend_OnSelectedFeature);
            RefreshGUI();
            base.AttachWindow(oMapWnd);
        }

        /// <summary>
        /// Unsubscribing works with new delegate instances, because delegates compare equal when
        /// their target and method match.
        /// </summary>
        public override void DetachWindow()
        {
            if (m_mapWND != null && m_mapWND.Workspace != null)
            {
                m_mapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
                m_mapWND.MouseDown -= new MouseEventHandler(OnMouseDown);
                m_mapWND.Legend.OnSelectedFeature -= new cMapLegendCtrl.SelectedFeatureEventHandler(Legend_OnSelectedFeature);
                m_mapWND = null;
            }
            RefreshGUI();
            base.DetachWindow();
        }

        /// <summary>
        /// These strings come from the resources initialised in the constructor.
        /// </summary>
        public override string GetDescription()
        {
            return ResourceHelper.GetString("Application.ExtDescription");
        }

        public override string GetExtensionName()
        {
            return ResourceHelper.GetString("Application.ExtName");
        }

        public override string GetCategoryName()
        {
            return ResourceHelper.GetString("Application.ExtCategory");
        }
        #endregion

        #region Private members
        /// <summary>
        /// Shows the modal property sheet with a busy cursor. The page receives this panel, and the
        /// dialog result is not used.
        /// </summary>
        private void ShowPropertyPage()
        {
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.AppStarting;

            IPropertyPage[] pPages = new IPropertyPage[] { new cNaCU1BrowserPP(this) };
            DialogResult result;
            cPropertySheet.ShowDialog(pPages, ResourceHelper.GetString("Application.PromptConfiguration"), out result);

            Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Either repaints the window directly or asks the workspace to invalidate through its
        /// notification codes. Every caller in this class passes false.
        /// </summary>
        private void MapInvalidate(bool bShowProgressMessage)
        {
            if (m_mapWND == null || m_mapWND.Workspace == null)
                return;

            if (bShowProgressMessage)
                m_mapWND.Invalidate(true);
            else
                m_mapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
        }

        /// <summary>
        /// Button states follow from the attach state and the legend selection. The floor button
        /// stays enabled while it is checked, so an active filter can still be turned off after the
        /// selection is lost.
        /// </summary>
        private void RefreshGUI()
        {
            m_btConfig.Enabled = (m_mapWND != null);
            m_btShowFloor.Enabled = (m_oSelectedFeature != null || m_btShowFloor.Checked);
            m_btUtilFilter.Enabled = (m_oSelectedFeature != null);
            m_btUtilFilter.Checked = HasUtilThematic(m_oSelectedFeature);
        }

        /// <summary>
        /// Repopulates the polygons only when the selected municipality differs from the one stored
        /// in the list's Tag. Reselecting the same municipality therefore keeps the polygon
        /// selection.
        /// </summary>
        private void RefreshPolList()
        {
            if (m_lvMunList.SelectedItems.Count == 0)
            {
                m_lvPolList.Items.Clear();
                m_lvPolList.SelectedItems.Clear();
                m_lvPolList.Tag = null;
                RefreshParList();
            }
            else
            {
                cMunManager oMun = (cMunManager)m_lvMunList.SelectedItems[0].Tag;
                // The Tag records which manager the list shows, and it is the guard that makes
                // repeated refreshes cost nothing.
                if (m_lvPolList.Tag != oMun)
                {
                    m_lvPolList.SuspendLayout();
                    m_lvPolList.Items.Clear();
                    m_lvPolList.Tag = oMun;

                    // GetPolygons triggers the municipality's lazy directory scan the first time
                    // it is called.
                    cPolManager[] pPols = oMun.GetPolygons();
                    if (pPols != null && pPols.Length > 0)
                    {
                        ListViewItem[] pItems = new ListViewItem[pPols.Length];
                        for (int i = 0; i < pPols.Length; i++)
                        {
                            pItems[i] = new ListViewItem(pPols[i].Name, 1);
                            pItems[i].Tag = pPols[i];
                        }
                        m_lvPolList.Items.AddRange(pItems);
                    }
                    m_lvPolList.ResumeLayout();
                    ListView_SizeChanged(m_lvPolList, null);

                    RefreshParList();
                }
            }
            // The group box is disabled whenever there is nothing to list.
            m_stPols.Enabled = (m_lvPolList.Items.Count > 0);
        }

        /// <summary>
        /// Same Tag guard as RefreshPolList, applied to the parcels of the selected polygon. Each
        /// item's check box and icon reflect its building's Visible flag.
        /// </summary>
        private void RefreshParList()
        {
            if (m_lvPolList.SelectedItems.Count == 0)
            {
                m_lvParList.Items.Clear();
                m_lvParList.SelectedItems.Clear();
                m_lvParList.Tag = null;
            }
            else
            {
                cPolManager oPol = (cPolManager)m_lvPolList.SelectedItems[0].Tag;
                if (m_lvParList.Tag != oPol)
                {
                    m_lvParList.Items.Clear();
                    m_lvParList.SuspendLayout();
                    m_lvParList.Tag = oPol;

                    cBuilding[] pBuildings = oPol.GetBuildings();
                    if (pBuildings != null && pBuildings.Length > 0)
                    {
                        ListViewItem[] pItems = new ListViewItem[pBuildings.Length];
                        for (int i = 0; i < pBuildings.Length; i++)
                        {
                            pItems[i] = new ListViewItem(pBuildings[i].Name);
                            pItems[i].Tag = pBuildings[i];
                            pItems[i].Checked = pBuildings[i].Visible;
                            pItems[i].ImageIndex = (pItems[i].Checked) ? 3 : 2;
                        }
                        // AddRange raises ItemChecked for pre-checked items; the flag keeps those
                        // events from queuing show requests.
                        m_bIgnoreCheckEvents = true;
                        m_lvParList.Items.AddRange(pItems);
                        m_bIgnoreCheckEvents = false;
                    }
                    m_lvParList.ResumeLayout();
                    ListView_SizeChanged(m_lvParList, null);
                }
            }
            m_stPars.Enabled = (m_lvParList.Items.Count > 0);
            m_btParCenterView.Enabled = (m_lvParList.SelectedItems.Count > 0);
            m_btCatLink.Enabled = (m_lvParList.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Resynchronises the check boxes after background operations; an item whose state already
        /// matches does not change.
        /// </summary>
        private void RefreshParListStatus()
        {
            m_lvParList.SuspendLayout();
            foreach (ListViewItem item in m_lvParList.Items)
            {
                cBuilding oBuilding = (cBuilding)item.Tag;
                item.Checked = oBuilding.Visible;
            }
            m_lvParList.ResumeLayout();
        }

        /// <summary>
        /// Splits a drawing name by fixed widths: three characters for the municipality, two for
        /// the polygon and the rest for the parcel. Example: '12303000456' gives 123, 3 and 456,
        /// with the leading zeros dropped by Convert.ToInt32. Names that are shorter or not numeric
        /// throw.
        /// </summary>
        private void GetBuildingParameters(string buildingDescription, out int munId, out int polId, out int parId)
        {
            munId = Convert.ToInt32(buildingDescription.Substring(0, 3));
            polId = Convert.ToInt32(buildingDescription.Substring(3, 2));
            parId = Convert.ToInt32(buildingDescription.Substring(5));
        }

        private cBuilding FindParcel(string buildingDescription)
        {
            int munId, polId, parId;
            GetBuildingParameters(buildingDescription, out munId, out polId, out parId);
            return FindParcel(munId, polId, parId);
        }

        /// <summary>
        /// Walks the municipality, polygon and building dictionaries. Each level can trigger a lazy
        /// directory scan, and null is returned as soon as a level is missing.
        /// </summary>
        private cBuilding FindParcel(int munId, int polId, int parId)
        {
            cBuilding oBuilding = null;
            cMunManager oMun = m_oMainManager.GetMunicipality(munId);
            if (oMun != null)
            {
                cPolManager oPol = oMun.GetPolygon(polId);
                if (oPol != null)
                    oBuilding = oPol.GetBuilding(parId);
            }
            return oBuilding;
        }

        /// <summary>
        /// Converts the tracked shape from window pixels to parcels-file coordinates, then returns
        /// the buildings of every parcel lying within it. Parcels without a drawing in the folder
        /// tree are skipped, and null is returned when none remain or the parcels file is not open.
        /// </summary>
        private cBuilding[] FindParcels(cElement oPrecinct)
        {
            cBuilding[] pParcels = null;
            if (m_oUrbanParcels != null)
            {
                //Convert the precinct to parcels file coordinates
                for (int i = 0; i < oPrecinct.Geometry.NumPoints; i++)
                {
                    // The coordinates are truncated to integer pixels before conversion, with the
                    // same offset alignment as the spot tool.
                    tPoint3D point = m_mapWND.ToMapPoint(Convert.ToInt32(oPrecinct.Geometry.pPoints[i].x), Convert.ToInt32(oPrecinct.Geometry.pPoints[i].y));
                    point = (tPoint3D)m_mapWND.Workspace.ResetTransform(point);
                    if (point.y < 4000000 && m_oUrbanParcels.Recordset.GetExtent().yLow > 4000000)
                        point.y += 4000000;
                    else if (point.y > 4000000 && m_oUrbanParcels.Recordset.GetExtent().yHigh < 4000000)
                        point.y -= 4000000;
                    // The precinct's own points are overwritten, so the shape passed in is changed
                    // by this call.
                    oPrecinct.Geometry.pPoints[i] = point;
                }

                cElements oParcels = m_oUrbanParcels.Search(oPrecinct, eSearchingModes.Within, "");
                if (oParcels != null && oParcels.Count > 0)
                {
                    List<cBuilding> lParcels = new List<cBuilding>();
                    for (int i = 0; i < oParcels.Count; i++)
                    {
                        int munId = (int)oParcels[i].GetProperty("Dcodmun").Value;
                        int polId = (int)oParcels[i].GetProperty("Dpoligono").Value;
                        int parId = (int)oParcels[i].GetProperty("Dparcela").Value;
                        cBuilding oBuilding = FindParcel(munId, polId, parId);
                        if (oBuilding != null)
                            lParcels.Add(oBuilding);
                    }
                    if (lParcels.Count > 0)
                        pParcels = lParcels.ToArray();
                }
            }
            return pParcels;
        }

        /// <summary>
        /// Text overload: parses the drawing name first, then selects by numbers.
        /// </summary>
        private bool SelectParcel(string buildingDescription)
        {
            int munId, polId, parId;
            GetBuildingParameters(buildingDescription, out munId, out polId, out parId);
            return SelectParcel(munId, polId, parId);
        }

        /// <summary>
        /// Selecting the municipality item raises its SelectedIndexChanged, which repopulates the
        /// polygon list before the polygon lookup runs; the parcel list is refreshed the same way.
        /// Returns true only when all three items were found.
        /// </summary>
        private bool SelectParcel(int munId, int polId, int parId)
        {
            bool bSelected = false;
            // FindItemWithText does a prefix search, so ids are padded the way the managers name
            // their items. Municipality 7 is searched as '007', polygon 3 as '0003'.
            ListViewItem munItem = m_lvMunList.FindItemWithText(munId.ToString("000"));
            if (munItem != null)
            {
                munItem.Selected = true;
                ListViewItem polItem = m_lvPolList.FindItemWithText(polId.ToString("0000"));
                if (polItem != null)
                {
                    if (!polItem.Selected)
                        polItem.Selected = true;
                    ListViewItem parItem = m_lvParList.FindItemWithText(parId.ToString("0000"));
                    if (parItem != null)
                    {
                        parItem.Selected = true;
                        parItem.EnsureVisible();
                        parItem.Checked = ((cBuilding)parItem.Tag).Visible;
                        parItem.ImageIndex = (parItem.Checked) ? 3 : 2;
                        bSelected = true;
                    }
                }
            }
            return bSelected;
        }

        private void RefreshParcelStatus(string buildingDescription)
        {
            int munId, polId, parId;
            GetBuildingParameters(buildingDescription, out munId, out polId, out parId);
            RefreshParcelStatus(munId, polId, parId);
        }

        /// <summary>
        /// Updates one parcel's check box and icon only when its municipality and polygon are the
        /// ones currently shown.
        /// </summary>
        private void RefreshParcelStatus(int munId, int polId, int parId)
        {
            if (m_lvMunList.SelectedItems.Count > 0 && m_lvMunList.SelectedItems[0].Text == munId.ToString("000"))
            {
                if (m_lvPolList.SelectedItems.Count > 0 && m_lvPolList.SelectedItems[0].Text == polId.ToString("0000"))
                {
                    ListViewItem parItem = m_lvParList.FindItemWithText(parId.ToString("0000"));
                    if (parItem != null)
                    {
                        parItem.Checked = ((cBuilding)parItem.Tag).Visible;
                        parItem.ImageIndex = (parItem.Checked) ? 3 : 2;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the items into a list so that FindIndex can run the predicate from a start index.
        /// A start past the end resets to 0. Returns null when nothing matches.
        /// </summary>
        private ListViewItem SearchNext(ListView listView, int fromIndex, string text)
        {
            ListViewItem foundItem = null;
            if (listView.Items.Count > 0)
            {
                ListViewItem[] pItems = new ListViewItem[listView.Items.Count];
                listView.Items.CopyTo(pItems, 0);
                List<ListViewItem> lItems = new List<ListViewItem>(pItems);
                if (fromIndex >= lItems.Count)
                    fromIndex = 0;

                int index = lItems.FindIndex(fromIndex, new cListViewItemFinder(text).FindText);
                if (index >= 0)
                    foundItem = lItems[index];
            }
            return foundItem;
        }

        /// <summary>
        /// Searches from just after the current selection and, if that fails, once more from the
        /// top, so repeated Find clicks cycle through every match. Example: with 5 items and item 3
        /// selected, the search covers item 4 first, then items 0 to 4.
        /// </summary>
        private void SelectNext(ListView listView, string text)
        {
            int fromIndex = 0;
            if (listView.SelectedIndices.Count > 0)
            {
                fromIndex = listView.SelectedIndices[0] + 1;
                if (fromIndex >= listView.Items.Count)
                    fromIndex = 0;
            }

            ListViewItem item = SearchNext(listView, fromIndex, text);
            if (item == null && fromIndex > 0)
                item = SearchNext(listView, 0, text);

            if (item == null)
            {
                System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("NoMatch"),
                        this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                if (!item.Selected)
                    item.Selected = true;
                item.EnsureVisible();
            }
        }

        /// <summary>
        /// Replaces the [Muni], [Pol] and [Par] placeholders in a resource string with the unpadded
        /// numbers, then opens the result with the shell's Open verb and waits for that call.
        /// </summary>
        private void ShowCatLink(string buildingDescription)
        {
            int munId, polId, parId;
            GetBuildingParameters(buildingDescription, out munId, out polId, out parId);

            string sLink = ResourceHelper.GetString("LinkCatastro");
            sLink = sLink.Replace("[Muni]", munId.ToString());
            sLink = sLink.Replace("[Pol]", polId.ToString());
            sLink = sLink.Replace("[Par]", parId.ToString());

            Win32.ShellExecuteSync(IntPtr.Zero, "Open", sLink, "", "", Win32.eShowWindowCommands.SW_SHOWNORMAL);
        }

        /// <summary>
        /// Returns the terrain height under a point given in untransformed coordinates, or 0 when
        /// the workspace has no 3D terrain. The point is shifted by the 4,000,000 offset to match
        /// the workspace extent and transformed before the last terrain is queried.
        /// </summary>
        internal static double GetZ(tPoint3D oPoint, c3dWorkspace oWorkspace)
        {
            double z = 0;
            if (oWorkspace.HasTerrain3D())
            {
                tPoint3D point = oPoint;
                if (point.y < 4000000 && oWorkspace.Objects.GetExtent().yHigh + oWorkspace.GetOrgWorld().y > 4000000)
                    point.y += 4000000;
                else if (point.y > 4000000 && oWorkspace.Objects.GetExtent().yHigh + oWorkspace.GetOrgWorld().y < 4000000)
                    point.y -= 4000000;
                point = (tPoint3D)oWorkspace.ApplyTransform(point);

                c3dTerrain oTerrain = oWorkspace.LastTerrain;
                oTerrain.SearchMdtZ(point, out z);
            }
            return z;
        }

        /// <summary>
        /// Root of the data tree and registry of workspace managers. Municipalities are rebuilt on
        /// every RootPath change. Workspace managers are created on demand, and their thread events
        /// are forwarded through this class's own events.
        /// </summary>
        internal class cMainManager
        {
            private string m_rootPath;
            private string m_symbologyFile;
            private Dictionary<c3dWorkspace, cWorkspaceManager> m_mWorkspaces;
            private Dictionary<int, cMunManager> m_mMunicipalities;

            public cMainManager()
            {
                m_rootPath = "";
                m_symbologyFile = "";
                m_mWorkspaces = new Dictionary<c3dWorkspace, cWorkspaceManager>();
                m_mMunicipalities = new Dictionary<int, cMunManager>();
            }

            public string RootPath
            {
                get { return m_rootPath; }
                set
                {
                    // Assigning the same path keeps the existing municipality managers and the
                    // buildings they have already loaded.
                    if (m_rootPath != value)
                    {
                        m_rootPath = value;
                        FillMunicipalities();
                    }
                }
            }
            /// <summary>
            /// Set-only. The file is stored for managers created later and also given to the
            /// existing ones, which read it only in Start when their feature file is created.
            /// </summary>
            public string SymbologyFile
            {
                set
                {
                    m_symbologyFile = value;
                    foreach (cWorkspaceManager w in m_mWorkspaces.Values)
                    {
                        w.SymbologyFile = m_symbologyFile;
                    }
                }
            }

            /// <summary>
            /// Registers each subdirectory named 'D' followed by digits as a municipality; 'D007',
            /// for example, becomes id 7. Other folders are ignored, and a missing root leaves the
            /// dictionary empty.
            /// </summary>
            private void FillMunicipalities()
            {
                m_mMunicipalities.Clear();

                if (m_rootPath != null && Directory.Exists(m_rootPath))
                {
                    string[] dirNames = Directory.GetDirectories(m_rootPath);
                    foreach (string dir in dirNames)
                    {
                        string dirName = Path.GetFileName(dir);
                        if (dirName[0] == 'D')
                        {
                            if (TextUtils.IsNumeric(dirName.Substring(1)))
                            {
                                int id = Convert.ToInt32(dirName.Substring(1));
                                cMunManager oMun = new cMunManager(dir, id);
                                m_mMunicipalities.Add(id, oMun);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Ids are formatted as three digits in dictionary order. The result is null when there
            /// are none.
            /// </summary>
            public string[] GetMunicipalitiesNames()
            {
                string[] ids = null;
                if (m_mMunicipalities.Keys.Count > 0)
                {
                    int[] keysArr = new int[m_mMunicipalities.Keys.Count];
                    ids = new string[keysArr.Length];

                    m_mMunicipalities.Keys.CopyTo(keysArr, 0);
                    for (int i = 0; i < keysArr.Length; i++)
                    {
                        ids[i] = keysArr[i].ToString("000");
                    }
                }
                return ids;
            }
            /// <summary>
            /// Returns null instead of an empty array when no municipality was found; callers check
            /// for both.
            /// </summary>
            public cMunManager[] GetMunicipalities()
            {
                cMunManager[] muns = null;
                if (m_mMunicipalities.Keys.Count > 0)
                {
                    muns = new cMunManager[m_mMunicipalities.Keys.Count];
                    m_mMunicipalities.Values.CopyTo(muns, 0);
                }
                return muns;
            }
            public cMunManager GetMunicipality(int munId)
            {
                cMunManager oMun = null;
                m_mMunicipalities.TryGetValue(munId, out oMun);
                return oMun;
            }

            public event EventHandler OperationsFinished;
            public event EventHandler OperationsStarted;

            /// <summary>
            /// Goes through GetWorkspace, so asking for the feature file of a new workspace creates
            /// and starts its manager.
            /// </summary>
            public c3dFeatureFile GetFeatureFile(c3dWorkspace workspace)
            {
                c3dFeatureFile featureFile = null;
                cWorkspaceManager oWorkspaceManager = GetWorkspace(workspace);
                if (oWorkspaceManager != null)
                    featureFile = oWorkspaceManager.FeatureFile;
                return featureFile;
            }
            /// <summary>
            /// On the first request for a workspace, the new manager gets the event forwarders and
            /// the symbology file, and it is registered before Start creates its feature file and
            /// launches its worker thread.
            /// </summary>
            public cWorkspaceManager GetWorkspace(c3dWorkspace workspace)
            {
                cWorkspaceManager oWorkspace = null;

                //Get its associated parameters.
                m_mWorkspaces.TryGetValue(workspace, out oWorkspace);
                if (oWorkspace == null)
                {
                    oWorkspace = new cWorkspaceManager(workspace);
                    oWorkspace.OperationsFinished += new EventHandler(OnOperationsFinished);
                    oWorkspace.OperationsStarted += new EventHandler(OnOperationsStarted);
                    oWorkspace.SymbologyFile = m_symbologyFile;

                    m_mWorkspaces.Add(workspace, oWorkspace);

                    oWorkspace.Start();
                }
                return oWorkspace;
            }

            /// <summary>
            /// Stops the manager's worker loop and forgets it; a later GetWorkspace for the same
            /// workspace creates a new manager.
            /// </summary>
            public void RemoveWorkspace(c3dWorkspace workspace)
            {
                cWorkspaceManager oWorkspace = null;

                //Get its associated parameters.
                m_mWorkspaces.TryGetValue(workspace, out oWorkspace);
                if (oWorkspace != null)
                {
                    oWorkspace.Stop();
                    oWorkspace.OperationsFinished -= new EventHandler(OnOperationsFinished);
                    oWorkspace.OperationsStarted -= new EventHandler(OnOperationsStarted);
                    m_mWorkspaces.Remove(workspace);
                }
            }

            /// <summary>
            /// The dictionary is cleared after the loop, since it cannot change while it is being
            /// enumerated.
            /// </summary>
            public void RemoveAllWorkspaces()
            {
                foreach (cWorkspaceManager oWorkspace in m_mWorkspaces.Values)
                {
                    oWorkspace.Stop();
                    oWorkspace.OperationsFinished -= new EventHandler(OnOperationsFinished);
                    oWorkspace.OperationsStarted -= new EventHandler(OnOperationsStarted);
                }

                m_mWorkspaces.Clear();
            }

            /// <summary>
            /// Creates the workspace manager if needed, then queues a show or a hide.
            /// </summary>
            public void ShowBuilding(c3dWorkspace oWorkspace, cBuilding oBuilding, bool bShow)
            {
                cWorkspaceManager oWorkspaceManager = GetWorkspace(oWorkspace);
                if (oWorkspaceManager != null)
                {
                    if (bShow)
                        oWorkspaceManager.ShowBuilding(oBuilding);
                    else
                        oWorkspaceManager.HideBuilding(oBuilding);
                }
            }

            /// <summary>
            /// Unlike ShowBuilding, this does not create a manager; a workspace without one has
            /// nothing visible.
            /// </summary>
            public void HideAll(c3dWorkspace workspace)
            {
                cWorkspaceManager oWorkspaceManager = null;

                m_mWorkspaces.TryGetValue(workspace, out oWorkspaceManager);
                if (oWorkspaceManager != null)
                    oWorkspaceManager.HideAll();
            }

            public void CancelOperations()
            {
                foreach (cWorkspaceManager oWorkspaceManager in m_mWorkspaces.Values)
                {
                    oWorkspaceManager.CancelOperations();
                }
            }

            /// <summary>
            /// The forwarders run on the worker thread that raised the event, so subscribers
            /// receive them on that thread.
            /// </summary>
            private void OnOperationsFinished(object sender, EventArgs e)
            {
                if (OperationsFinished != null)
                    OperationsFinished(sender, e);
            }
            private void OnOperationsStarted(object sender, EventArgs e)
            {
                if (OperationsStarted != null)
                    OperationsStarted(sender, e);
            }
        }

        /// <summary>
        /// Per-workspace owner of the temporary feature file and of a worker thread that applies
        /// queued show and hide operations. m_mxMutex guards the queue, the visible-building map
        /// and the hide-all flag.
        /// </summary>
        internal class cWorkspaceManager
        {
            private c3dWorkspace m_oWorkspace;
            private c3dFeatureFile m_o3dFeatureFile;
            private string m_symbologyFile;

            /// <summary>
            /// Pending operations in first-in, first-out order. There is at most one entry per
            /// building, because ShowBuilding and HideBuilding cancel an opposite pending entry
            /// instead of adding a second one.
            /// </summary>
            private List<cWorkspaceManagerOperation> m_lShowQueue;
            private object m_mxMutex;
            private bool m_bStarted;
            private Thread m_hThread;
            /// <summary>
            /// Set while operations are queued and on Stop, and reset when the queue empties or is
            /// cleared. The worker blocks on it.
            /// </summary>
            private ManualResetEvent m_hQueueEmpty;
            
            /// <summary>
            /// Set by HideAll so that a show the worker had already taken off the queue is undone
            /// once it completes.
            /// </summary>
            private bool m_bHideAllIssued;
            /// <summary>
            /// Buildings whose floors are currently in the feature file, keyed by parcel id. Only
            /// the worker thread changes it, and it does so under the lock.
            /// </summary>
            private Dictionary<int, cBuilding> m_mVisibleBuildings;

            public event EventHandler OperationsFinished;
            public event EventHandler OperationsStarted;

            /// <summary>
            /// Feature isolated by ShowFloor, or null while every feature is enabled.
            /// </summary>
            private cMapFeature m_oShownFloor = null;

            public cWorkspaceManager(c3dWorkspace oWorkspace)
            {
                m_oWorkspace = oWorkspace;
                m_o3dFeatureFile = null;

                m_lShowQueue = new List<cWorkspaceManagerOperation>();
                m_mxMutex = new object();
                m_bStarted = false;
                // The thread is created here but started only by Start; a Thread object cannot be
                // started twice.
                m_hThread = new Thread(new ThreadStart(ShowQueueThread));
                m_hQueueEmpty = new ManualResetEvent(false);

                m_bHideAllIssued = false;

                m_symbologyFile = "";
                m_mVisibleBuildings = new Dictionary<int, cBuilding>();
            }

            public string SymbologyFile
            {
                get { return m_symbologyFile; }
                set { m_symbologyFile = value; }
            }
            public c3dFeatureFile FeatureFile
            {
                get { return m_o3dFeatureFile; }
            }

            /// <summary>
            /// Runs once. It creates an empty GIS file with the buildings schema and opens it as a
            /// temporary feature file named 'Croquis' with the current symbology. It adds that file
            /// to the workspace while holding the workspace's lock, then starts the worker.
            /// </summary>
            public void Start()
            {
                c3dWorkspace cWorkspace;
                lock (m_mxMutex)
                {
                    if (!m_bStarted)
                    {
                        //Create the 3d feature file used to deal with underground drawings.
                        if (m_o3dFeatureFile == null)
                        {
                            cGisFile oFile = new cGisFile(new cElements(), false, cNaCU1Browser.m_sBuildingsFileTableDef, false);

                            m_o3dFeatureFile = new c3dFeatureFile();
                            m_o3dFeatureFile.Temporary = true;
                            m_o3dFeatureFile.Name = "Croquis";
                            // If Open fails, the feature file object is kept but is not added to
                            // the workspace.
                            if (m_o3dFeatureFile.Open(oFile, m_oWorkspace, m_symbologyFile))
                            {
                                cWorkspace = m_oWorkspace;
                                lock (cWorkspace)
                                {
                                    m_oWorkspace.Objects.Add(m_o3dFeatureFile);
                                }
                            }
                        }

                        m_bStarted = true;
                        m_hQueueEmpty.Reset();
                        m_lShowQueue.Clear();
                        // The apartment state has to be chosen before Thread.Start.
                        m_hThread.SetApartmentState(ApartmentState.MTA);
                        m_hThread.Start();
                        m_bStarted = true;
                    }
                }
            }

            /// <summary>
            /// Clears the flag and sets the event, so a waiting worker wakes, sees the flag and
            /// leaves its loop, closing the feature file on the way out. Stop does not wait for the
            /// thread to end.
            /// </summary>
            public void Stop()
            {
                lock (m_mxMutex)
                {
                    m_bStarted = false;
                    m_hQueueEmpty.Set();
                    m_hThread = null;
                }
            }

            /// <summary>
            /// Worker loop. It reports 'finished' when the queue is empty and waits for work. It
            /// then reports 'started', takes the head operation under the lock and performs it
            /// outside the lock, so the UI thread can keep queuing or cancelling meanwhile.
            /// </summary>
            private void ShowQueueThread()
            {
                while (m_bStarted)
                {
                    // Raised on every pass that finds the queue empty, including the first pass
                    // after Start; this is what lets the panel disable its cancel button.
                    if (m_lShowQueue.Count == 0)
                    {
                        if (OperationsFinished != null)
                            OperationsFinished(this, null);
                    }
                    m_hQueueEmpty.WaitOne();
                    if (!m_bStarted)
                        break;

                    if (OperationsStarted != null)
                        OperationsStarted(this, null);

                    cWorkspaceManagerOperation oManagerOperation = null;
                    lock (m_mxMutex)
                    {
                        if (m_lShowQueue.Count > 0)
                        {
                            oManagerOperation = m_lShowQueue[0];
                            // RemoveOperation resets the event when this was the last entry, so
                            // the next pass blocks again.
                            RemoveOperation(0);
                            // Clearing the flag at dequeue means that only a HideAll issued while
                            // this operation runs can affect it.
                            m_bHideAllIssued = false;
                        }
                    }

                    if (oManagerOperation != null)
                    {
                        try
                        {
                            // Loading the drawing and editing the feature file happen outside the
                            // lock.
                            if (oManagerOperation.m_bShow)
                                oManagerOperation.m_oBuilding.AddToWorkspace(m_o3dFeatureFile, m_oWorkspace);
                            else
                                oManagerOperation.m_oBuilding.RemoveFromWorkspace(m_o3dFeatureFile, m_oWorkspace);

                            // The visible-building bookkeeping and the hide-all correction are
                            // done together under the lock.
                            lock (m_mxMutex)
                            {
                                if (oManagerOperation.m_bShow)
                                    m_mVisibleBuildings.Add(oManagerOperation.m_oBuilding.Id, oManagerOperation.m_oBuilding);
                                else
                                    m_mVisibleBuildings.Remove(oManagerOperation.m_oBuilding.Id);

                                // HideAll cleared the queue while this show was running, and the
                                // building was not yet in the visible map, so HideAll queued no
                                // hide for it; the building is removed again here.
                                if (m_bHideAllIssued && oManagerOperation.m_bShow)
                                {
                                    oManagerOperation.m_oBuilding.RemoveFromWorkspace(m_o3dFeatureFile, m_oWorkspace);
                                    m_mVisibleBuildings.Remove(oManagerOperation.m_oBuilding.Id);
                                }
                                m_bHideAllIssued = false;
                            }
                            // Every operation that completes requests a redraw; any exception from
                            // the operation is swallowed, and the loop goes on.
                            m_oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
                        }
                        catch
                        {
                        }
                    }
                }
                // Reached only after Stop; the worker itself releases the feature file.
                if (m_o3dFeatureFile != null)
                {
                    m_o3dFeatureFile.Close();
                    m_o3dFeatureFile.Dispose();
                }
            }

            /// <summary>
            /// Called on the UI thread. A pending hide for the same building is cancelled instead
            /// of queuing a show. A building that is already visible, or already queued to show, is
            /// left alone.
            /// </summary>
            public void ShowBuilding(cBuilding oBuilding)
            {
                cBuilding oVisibleBuilding;
                lock (m_mxMutex)
                {
                    oVisibleBuilding = null;

                    int pos = SearchBuilding(oBuilding);
                    if (pos >= 0)
                    {
                        cWorkspaceManagerOperation oManagerOperation = m_lShowQueue[pos];
                        if (!oManagerOperation.m_bShow)
                            RemoveOperation(pos);
                    }
                    else
                    {
                        if (!m_mVisibleBuildings.TryGetValue(oBuilding.Id, out oVisibleBuilding))
                        {
                            cWorkspaceManagerOperation oManagerOperation = new cWorkspaceManagerOperation(oBuilding, true);
                            m_lShowQueue.Add(oManagerOperation);
                            m_hQueueEmpty.Set();
                        }
                    }
                }
            }

            /// <summary>
            /// Mirror of ShowBuilding: it cancels a pending show, or queues a hide only when the
            /// building is currently visible.
            /// </summary>
            public void HideBuilding(cBuilding oBuilding)
            {
                cBuilding oVisibleBuilding;
                lock (m_mxMutex)
                {
                    oVisibleBuilding = null;

                    int pos = SearchBuilding(oBuilding);
                    if (pos >= 0)
                    {
                        cWorkspaceManagerOperation oManagerOperation = m_lShowQueue[pos];
                        if (oManagerOperation.m_bShow)
                            RemoveOperation(pos);
                    }
                    else
                    {
                        if (m_mVisibleBuildings.TryGetValue(oBuilding.Id, out oVisibleBuilding))
                        {
                            cWorkspaceManagerOperation oManagerOperation = new cWorkspaceManagerOperation(oBuilding, false);
                            m_lShowQueue.Add(oManagerOperation);
                            m_hQueueEmpty.Set();
                        }
                    }
                }
            }

            /// <summary>
            /// Toggles isolation of one feature. Every loaded feature is re-enabled first. Then, if
            /// a different non-null feature is passed, every other feature is disabled. Passing the
            /// shown feature again, or null, clears the filter, so two calls with the same feature
            /// isolate it and then restore all.
            /// </summary>
            public bool ShowFloor(cMapFeature oSelectedFeature)
            {
                if (m_oShownFloor != null)
                {
                    //get all features
                    cMapFeature[] features = m_o3dFeatureFile.GetLoadedFeatures();
                    foreach (cMapFeature oFeature in features)
                    {
                        oFeature.SetEnabled(true);
                    }
                }
                if (m_oShownFloor != oSelectedFeature && oSelectedFeature != null)
                {
                    m_oShownFloor = oSelectedFeature;

                    //get all features
                    cMapFeature[] features = m_o3dFeatureFile.GetLoadedFeatures();
                    //Check all features, if are the same as currently 
                    //selected, they must be shown, otherwise they must be 
                    //hidden.
                    foreach (cMapFeature oFeature in features)
                    {
                        if (!oFeature.Equals(m_oShownFloor))
                        {
                            oFeature.SetEnabled(false);
                        }
                        else
                        {
                            oFeature.SetEnabled(true);
                        }
                    }
                }
                else
                {
                    m_oShownFloor = null;
                }

                m_oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);

                // Refreshes the tree view that holds the feature file's node, so the new enabled
                // states are drawn.
                m_o3dFeatureFile.GetTreeNode("").TreeView.Refresh();

                return (m_oShownFloor != null);
            }
            /// <summary>
            /// Clears the pending operations and queues a hide for every visible building, while
            /// the flag catches a show already in progress. HideBuilding takes the lock again,
            /// which Monitor allows on the same thread.
            /// </summary>
            public void HideAll()
            {
                lock (m_mxMutex)
                {
                    m_bHideAllIssued = true;
                    m_lShowQueue.Clear();
                    // The event is reset after Clear, and HideBuilding sets it again if it queues
                    // anything.
                    m_hQueueEmpty.Reset();
                    foreach (cBuilding oBuilding in m_mVisibleBuildings.Values)
                    {
                        HideBuilding(oBuilding);
                    }
                }
            }

            /// <summary>
            /// Discards pending work only; buildings that are already visible stay shown.
            /// </summary>
            public void CancelOperations()
            {
                lock (m_mxMutex)
                {
                    m_lShowQueue.Clear();
                    m_hQueueEmpty.Reset();
                }
            }

            /// <summary>
            /// Finds a queued operation by reference equality. Callers already hold the lock, and
            /// Monitor locks are re-entrant.
            /// </summary>
            private int SearchBuilding(cBuilding oBuilding)
            {
                lock (m_mxMutex)
                {
                    for (int i = 0; i < m_lShowQueue.Count; i++)
                    {
                        if (m_lShowQueue[i].m_oBuilding == oBuilding)
                            return i;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Out-of-range indexes are ignored. The event is reset whenever the queue becomes
            /// empty, keeping it in step with the queue.
            /// </summary>
            private void RemoveOperation(int index)
            {
                lock (m_mxMutex)
                {
                    if (index >= 0 && index < m_lShowQueue.Count)
                        m_lShowQueue.RemoveAt(index);
                    if (m_lShowQueue.Count == 0)
                        m_hQueueEmpty.Reset();
                }
            }

            /// <summary>
            /// One queued request: the building, plus a flag that is true for show and false for
            /// hide.
            /// </summary>
            private class cWorkspaceManagerOperation
            {
                public cBuilding m_oBuilding;
                public bool m_bShow;

                public cWorkspaceManagerOperation(cBuilding oBuilding, bool bShow)
                {
                    m_oBuilding = oBuilding;
                    m_bShow = bShow;
                }
            }
        }

        /// <summary>
        /// Municipality node. Its polygon folders are scanned lazily on first access and cached for
        /// the node's lifetime.
        /// </summary>
        internal class cMunManager
        {
            private string m_rootPath;
            private int m_id;
            private Dictionary<int, cPolManager> m_mPolygons;

            public cMunManager(string rootPath, int munId)
            {
                m_rootPath = rootPath;
                m_id = munId;
                m_mPolygons = null;
            }

            public int Id
            {
                get { return m_id; }
            }
            /// <summary>
            /// Three-digit padded id, matching the text SelectParcel searches for.
            /// </summary>
            public string Name
            {
                get { return m_id.ToString("000"); }
            }
            public string[] GetPolygonsNames()
            {
                FillPolygons();

                string[] ids = null;
                if (m_mPolygons != null && m_mPolygons.Keys.Count > 0)
                {
                    int[] keysArr = new int[m_mPolygons.Keys.Count];
                    ids = new string[keysArr.Length];

                    m_mPolygons.Keys.CopyTo(keysArr, 0);
                    for (int i = 0; i < keysArr.Length; i++)
                    {
                        ids[i] = keysArr[i].ToString("0000");
                    }
                }
                return ids;
            }
            /// <summary>
            /// Returns null instead of an empty array when the folder has no numeric subfolders.
            /// </summary>
            public cPolManager[] GetPolygons()
            {
                FillPolygons();

                cPolManager[] urbanPols = null;
                if (m_mPolygons != null && m_mPolygons.Keys.Count > 0)
                {
                    urbanPols = new cPolManager[m_mPolygons.Keys.Count];
                    m_mPolygons.Values.CopyTo(urbanPols, 0);
                }
                return urbanPols;
            }

            public cPolManager GetPolygon(int polId)
            {
                cPolManager pol = null;

                FillPolygons();
                if (m_mPolygons != null)
                {
                    //Get its associated parameters.
                    m_mPolygons.TryGetValue(polId, out pol);
                }

                return pol;
            }

            /// <summary>
            /// Each all-digit subfolder becomes a polygon keyed by its numeric value; '0012', for
            /// example, becomes 12. The scan runs only while the dictionary is still null.
            /// </summary>
            private void FillPolygons()
            {
                if (m_mPolygons == null)
                {
                    m_mPolygons = new Dictionary<int, cPolManager>();

                    //Load associated polygons:
                    string[] fileNames = Directory.GetDirectories(m_rootPath);
                    foreach (string file in fileNames)
                    {
                        string fileName = Path.GetFileName(file);
                        if (TextUtils.IsNumeric(fileName))
                        {
                            int id = Convert.ToInt32(fileName);
                            cPolManager oPol = new cPolManager(this, file, id);
                            m_mPolygons.Add(id, oPol);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polygon node that lazily lists the parcel drawings in its folder.
        /// </summary>
        internal class cPolManager
        {
            private cMunManager m_oParent;
            private string m_rootPath;
            private int m_id;
            private Dictionary<int, cBuilding> m_mBuildings;

            public int Id
            {
                get { return m_id; }
            }
            /// <summary>
            /// Four-digit padded id, matching the '0000' format SelectParcel searches for.
            /// </summary>
            public string Name
            {
                get { return m_id.ToString("0000"); }
            }

            public cPolManager(cMunManager oParent, string rootPath, int polId)
            {
                m_oParent = oParent;
                m_rootPath = rootPath;
                m_id = polId;
                m_mBuildings = null;
            }

            public string[] GetBuildingsNames()
            {
                FillBuildings();

                string[] ids = null;
                if (m_mBuildings != null && m_mBuildings.Keys.Count > 0)
                {
                    int[] keysArr = new int[m_mBuildings.Keys.Count];
                    ids = new string[keysArr.Length];

                    m_mBuildings.Keys.CopyTo(keysArr, 0);
                    for (int i = 0; i < keysArr.Length; i++)
                    {
                        ids[i] = keysArr[i].ToString("0000");
                    }
                }
                return ids;
            }
            public cBuilding[] GetBuildings()
            {
                FillBuildings();

                cBuilding[] buildings = null;
                if (m_mBuildings != null && m_mBuildings.Keys.Count > 0)
                {
                    buildings = new cBuilding[m_mBuildings.Keys.Count];
                    m_mBuildings.Values.CopyTo(buildings, 0);
                }
                return buildings;
            }

            /// <summary>
            /// Scans the folder on first use, then looks up the parcel id; returns null when it is
            /// absent.
            /// </summary>
            public cBuilding GetBuilding(int parId)
            {
                cBuilding building = null;

                FillBuildings();
                if (m_mBuildings != null)
                {
                    //Get its associated parameters.
                    m_mBuildings.TryGetValue(parId, out building);
                }

                return building;
            }

            /// <summary>
            /// Registers every all-digit file with the .000 extension as a parcel, using the
            /// characters after the fifth as its id: '12303000456.000' gives 456. Names of five
            /// characters or fewer throw inside the try and are skipped, and so are duplicate ids.
            /// </summary>
            private void FillBuildings()
            {
                if (m_mBuildings == null)
                {
                    m_mBuildings = new Dictionary<int, cBuilding>();

                    //Load associated buildings:
                    string[] fileNames = Directory.GetFiles(m_rootPath, "*" + DRAWING_FILE_EXTENSION);
                    foreach (string file in fileNames)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(file);
                        if (TextUtils.IsNumeric(fileName))
                        {
                            try
                            {
                                int id = Convert.ToInt32(fileName.Substring(5));
                                cBuilding building = new cBuilding(this, id, file);
                                m_mBuildings.Add(id, building);
                            }
                            catch (Exception ex)
                            { 
                                string s = ex.Message;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parcel drawing. Its floors are read from disk the first time it is shown and kept
        /// afterwards; Visible tells whether they are currently in the feature file.
        /// </summary>
        internal class cBuilding
        {
            private cPolManager m_oParent;
            private int m_id;
            private string m_fileName;
            private List<cBuildingFloor> m_lFloors;
            private bool m_bVisible;
            /// <summary>
            /// Centroid supplied from the parcel polygon before any floors are loaded; it is
            /// ignored once floors exist.
            /// </summary>
            private tPoint3D m_tempCentroid = tPoint3D.Empty;

            public string FileName
            {
                get { return m_fileName; }
                set { m_fileName = value; }
            }
            public int Id
            {
                get { return m_id; }
            }
            public string Name
            {
                get { return m_id.ToString("0000"); }
            }
            /// <summary>
            /// File name without directory or extension, which is the text GetBuildingParameters
            /// splits.
            /// </summary>
            public string Description
            {
                get { return Path.GetFileNameWithoutExtension(m_fileName); }
            }
            /// <summary>
            /// After sorting, the first floor is the lowest level, and it supplies the centroid,
            /// extent and base height.
            /// </summary>
            public tPoint3D Centroid
            {
                get 
                {
                    if (m_lFloors != null && m_lFloors.Count > 0)
                        return m_lFloors[0].Centroid;
                    else
                        return m_tempCentroid;
                }
                set 
                {
                    m_tempCentroid = value;
                }
            }
            public cExtent Extent
            {
                get
                {
                    if (m_lFloors != null && m_lFloors.Count > 0)
                        return m_lFloors[0].Extent;
                    else
                        return null;
                }
            }
            public double BuildingBaseZ
            {
                get
                {
                    if (m_lFloors != null && m_lFloors.Count > 0)
                        return m_lFloors[0].BuildingBaseZ;
                    else
                        return 0;
                }
            }

            public cBuilding(cPolManager oParent, int id, string fileName)
            {
                m_oParent = oParent;
                m_id = id;
                m_fileName = fileName;
                m_lFloors = null;
                m_bVisible = false;
            }

            public bool Visible { get { return m_bVisible; } }

            /// <summary>
            /// Runs on the worker thread. On the first call it opens the drawing, reads the floor
            /// count from the sidecar's [PLANTAS] section, builds one cBuildingFloor per entry,
            /// keeps the visible ones and sorts them by level. Every call then assigns base heights
            /// and appends the floor elements to the feature file.
            /// </summary>
            public bool AddToWorkspace(c3dFeatureFile featureFile, c3dWorkspace workspace)
            {
                bool bCreated = false;
                if (m_lFloors == null)
                {
                    cGisFile oFloorGisFile = new cGisFile();
                    // If the drawing cannot be opened, m_lFloors stays null, so the next call
                    // tries again and nothing is shown.
                    if (oFloorGisFile.Open(m_fileName, DRAWING_REAL_EXTENSION, true, false))
                    {
                        m_lFloors = new List<cBuildingFloor>();

                        string sAlphaNumeric = Path.GetDirectoryName(m_fileName) + "\\" +
                            Path.GetFileNameWithoutExtension(m_fileName) +
                             ALPHA_NUMERIC_EXTENSION;
                        string sLine = "";
                        int iFloorNumber = 0;
                        System.Text.Encoding win1252Encoding = System.Text.Encoding.GetEncoding(1252);
                        // The sidecar is read as Windows-1252 text. One reader is shared by all
                        // the floor constructors, and each one consumes the next [PLANTA] block in
                        // order.
                        StreamReader oSourceReader = new StreamReader(sAlphaNumeric, win1252Encoding);
                        bool bOk = TextUtils.FindLine(oSourceReader, "[PLANTAS]", true, true);
                        if (bOk)
                        {
                            sLine = oSourceReader.ReadLine();
                            // The line after [PLANTAS] is read as 'numero=<n>'; 'numero=3', for
                            // example, reads three floors. A missing section or a count of 0
                            // leaves the floor list empty.
                            iFloorNumber = Convert.ToInt32(sLine.Replace("numero=", ""));
                            bOk = (iFloorNumber > 0);
                        }
                        for (int i = 0; i < iFloorNumber; i++)
                        {
                            cBuildingFloor oFloor = new cBuildingFloor(oSourceReader, oFloorGisFile);
                            if (oFloor.IsVisible)
                                m_lFloors.Add(oFloor);
                        }
                    }
                    // Closed once every floor has taken its elements.
                    oFloorGisFile.Close();

                    SortFloors();
                }

                if (m_lFloors != null)
                {
                    if (featureFile != null)
                    {
                        double dBuildingBaseZ = 0;
                        double dFloorBaseZ = 0;

                        // The base height comes from the terrain under the lowest floor's
                        // centroid, and is 0 without terrain or without floors.
                        if (workspace.HasTerrain3D())
                        {
                            if (m_lFloors.Count > 0)
                            {
                                dBuildingBaseZ = cNaCU1Browser.GetZ(m_lFloors[0].Centroid, workspace);
                            }
                        }

                        // Stacks the sorted floors from the base: the nth kept floor, counting
                        // from 0, gets FloorBaseZ = n * 4. Example: levels 0, 1 and 3 get 0, 4 and
                        // 8, because gaps in the level numbers are not kept.
                        foreach (cBuildingFloor floor in m_lFloors)
                        {
                            floor.BuildingBaseZ = dBuildingBaseZ;
                            floor.FloorBaseZ = dFloorBaseZ;
                            dFloorBaseZ += FLOOR_HEIGHT;
                        }

                        foreach (cBuildingFloor floor in m_lFloors)
                        {
                            // AddToGisFile skips floors that are already shown, so a repeated show
                            // does not duplicate elements.
                            floor.AddToGisFile(featureFile);
                        }

                        m_bVisible = true;
                        bCreated = true;
                    }
                }

                return bCreated;
            }

            /// <summary>
            /// Deletes each floor's elements from the feature file by the ids recorded when they
            /// were appended. A building whose floors were never loaded has nothing to remove and
            /// returns false.
            /// </summary>
            public bool RemoveFromWorkspace(c3dFeatureFile featureFile, c3dWorkspace workspace)
            {
                bool bCreated = false;
                if (m_lFloors != null)
                {
                    cGisFile oGisFile = featureFile.GetGisFile();
                    if (oGisFile != null)
                    {
                        foreach (cBuildingFloor floor in m_lFloors)
                        {
                            floor.RemoveFromGisFile(oGisFile);
                        }

                        m_bVisible = false;
                        bCreated = true;
                    }
                }

                return bCreated;
            }

            /// <summary>
            /// Ascending by level, so level 0.5 sorts between 0 and 1, and levels 96 and 97 come
            /// last.
            /// </summary>
            private void SortFloors()
            {
                if (m_lFloors != null)
                    m_lFloors.Sort(
                        delegate(cBuildingFloor floor1, cBuildingFloor floor2)
                        {
                            if (floor1.FloorLevel < floor2.FloorLevel)
                                return -1;
                            else if (floor1.FloorLevel > floor2.FloorLevel)
                                return 1;
                            else return 0;
                        }
                        );
            }

        }

        /// <summary>
        /// One storey of a drawing. It parses its [PLANTA] line, selects and tags the elements on
        /// its drawing level, and tracks whether those elements are in the feature file.
        /// </summary>
        internal class cBuildingFloor
        {
            private int m_fileLevel;
            private double m_floorLevel;
            private string m_description;
            private string m_building;
            private string m_type;
            private bool m_bShown;
            private double m_buildingBaseZ;
            private double m_floorBaseZ;
            private cElements m_elements;
            

            /// <summary>
            /// Reads the next [PLANTA] block. The line after it holds the drawing level in field 0,
            /// then the floor number, the description and the type in tab-separated fields 1 to 3.
            /// Only type 'S' with a numeric floor number gets a level; every other floor keeps -1
            /// and is later dropped as not visible.
            /// </summary>
            public cBuildingFloor(StreamReader reader, cGisFile gisFile)
            {
                bool bFound = true;
                m_fileLevel = 0;
                m_floorLevel = -1;
                m_description = "";
                m_building = "";
                m_type = "";
                m_bShown = false;
                m_elements = null;

                m_buildingBaseZ = 0;
                m_floorBaseZ = 0;

                //Read level info.
                bFound = TextUtils.FindLine(reader, "[PLANTA]", true, true);
                if (bFound)
                {
                    String s = reader.ReadLine();
                    m_fileLevel = Convert.ToInt32(TextUtils.GetField(s, 0));
                    String floor = TextUtils.GetField(s, 1, '\t');
                    m_description = TextUtils.GetField(s, 2, '\t');
                    m_building = Path.GetFileNameWithoutExtension(gisFile.SourceName);
                    m_type = TextUtils.GetField(s, 3, '\t');
                    
                    if ((m_type == "S") && TextUtils.IsNumeric(floor))
                    {
                        m_floorLevel = Convert.ToDouble(floor);
                        // Two numbers are remapped: 99 becomes level 0 and 94 becomes 0.5. Every
                        // other number is kept as it is.
                        if (m_floorLevel == 99)
                            m_floorLevel = 0;
                        else if (m_floorLevel == 94)
                            m_floorLevel = 0.5;
                    }

                    //Read elements.
                    cElements elements = gisFile.Search("level = " + m_fileLevel);
                    // The elements on this drawing level are split into usage polygons and
                    // decoration lines; any other element is dropped.
                    if (elements != null && elements.Count > 0)
                    {
                        //Separate urban elements and decoration elements
                        cElements urbanElements = new cElements();
                        cElements decorationElements = new cElements();
                        foreach (cElement element in elements)
                        {
                            if (IsUrbanUnit(element))
                                urbanElements.Add(element);
                            else if (IsDecorationLine(element))
                                decorationElements.Add(element);
                        }

                        //Now that we have classified all elements, create our cElements
                        if (urbanElements.Count > 0)
                        {
                            // Decoration lines are kept only when at least one usage polygon
                            // exists. A level holding only lines yields no elements, so the floor
                            // is not visible.
                            m_elements = new cElements();
                            foreach (object oEntity in urbanElements)
                            {
                                cElement element = (cElement)oEntity;
                                // Usage and type are read from the new element before pProperties
                                // is replaced with the buildings schema, which has no 'attributes'
                                // field.
                                cElement newElement = new cElement(element);
                                int util = GetElementUtil(newElement);
                                int type = GetElementType(newElement);
                                int feature = element.idFeature;
                                
                                newElement.pProperties = m_sBuildingsFileTableDef.ToProperties();
                                newElement.GetProperty("descr").Value = m_description;
                                newElement.GetProperty("building").Value = m_building;
                                newElement.GetProperty("util").Value = util;
                                newElement.GetProperty("utilDesc").Value = cNaCU1Browser.GetDescriptionForUtil(util);
                                newElement.GetProperty("type").Value = type;
                                // The feature value comes from the floor level, so all usage
                                // polygons of one storey share one feature id.
                                newElement.GetProperty("feature").Value = GetFeatureFromLevel();

                                AssignHeight(newElement);
                                m_elements.Add(newElement);
                            }

                            foreach (object oEntity in decorationElements)
                            {
                                cElement element = (cElement)oEntity;
                                cElement newElement = new cElement(element);
                                int util = GetElementUtil(newElement);
                                int type = GetElementType(newElement);
                                int feature = element.idFeature;

                                newElement.pProperties = m_sBuildingsFileTableDef.ToProperties();
                                newElement.GetProperty("descr").Value = m_description;
                                newElement.GetProperty("building").Value = m_building;
                                newElement.GetProperty("util").Value = util;
                                newElement.GetProperty("type").Value = type;
                                // Decoration lines get a fixed feature value and no usage
                                // description.
                                newElement.GetProperty("feature").Value = DECORATION_LINE_FEATURE;

                                AssignHeight(newElement);
                                m_elements.Add(newElement);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Example: level 3 gives 1030, level 0.5 gives 1005 and level 96 gives 1500; a level
            /// such as 25 falls back to 1001.
            /// </summary>
            private int GetFeatureFromLevel()
            {
                if (m_floorLevel == 0)
                    return FEATURE_FLOOR_0;
                if (m_floorLevel == 0.5)
                    return FEATURE_FLOOR_0_5;
                else if (m_floorLevel == 1)
                    return FEATURE_FLOOR_1;
                else if (m_floorLevel == 2)
                    return FEATURE_FLOOR_2;
                else if (m_floorLevel == 3)
                    return FEATURE_FLOOR_3;
                else if (m_floorLevel == 4)
                    return FEATURE_FLOOR_4;
                else if (m_floorLevel == 5)
                    return FEATURE_FLOOR_5;
                else if (m_floorLevel == 6)
                    return FEATURE_FLOOR_6;
                else if (m_floorLevel == 7)
                    return FEATURE_FLOOR_7;
                else if (m_floorLevel == 8)
                    return FEATURE_FLOOR_8;
                else if (m_floorLevel == 9)
                    return FEATURE_FLOOR_9;
                else if (m_floorLevel == 10)
                    return FEATURE_FLOOR_10;
                else if (m_floorLevel == 11)
                    return FEATURE_FLOOR_11;
                else if (m_floorLevel == 12)
                    return FEATURE_FLOOR_12;
                else if (m_floorLevel == 13)
                    return FEATURE_FLOOR_13;
                else if (m_floorLevel == 14)
                    return FEATURE_FLOOR_14;
                else if (m_floorLevel == 15)
                    return FEATURE_FLOOR_15;
                else if (m_floorLevel == 16)
                    return FEATURE_FLOOR_16;
                else if (m_floorLevel == 17)
                    return FEATURE_FLOOR_17;
                else if (m_floorLevel == 18)
                    return FEATURE_FLOOR_18;
                else if (m_floorLevel == 19)
                    return FEATURE_FLOOR_19;
                if (m_floorLevel == 96)
                    return FEATURE_FLOOR_ATIC;
                if (m_floorLevel == 97)
                    return FEATURE_FLOOR_OVER_ATIC;
                else
                    return URBAN_UNIT_FEATURE;
            }

            /// <summary>
            /// A floor is kept only when its type is 'S', it produced elements and its level is not
            /// negative.
            /// </summary>
            public bool IsVisible { get { return (m_type == "S" && m_elements != null && m_floorLevel >= 0); } }
            
            /// <summary>
            /// Requires m_elements to be non-null, which IsVisible guarantees for every floor
            /// cBuilding keeps.
            /// </summary>
            public tPoint3D Centroid { get { return m_elements.GetCentroid(eCentroidSearchingModes.Normal); } }
            public cExtent Extent { get { return m_elements.GetExtent(); } }
            public double BuildingBaseZ {
                get { return m_buildingBaseZ; }
                set { m_buildingBaseZ = value; }
            }
            public double FloorBaseZ {
                get { return m_floorBaseZ; }
                set { m_floorBaseZ = value; }
            }
            public double FloorLevel
            {
                get { return m_floorLevel; }
            }

            /// <summary>
            /// Every element is 4 units tall, except polygons whose 'type' property is 8888, which
            /// get 2.
            /// </summary>
            private void AssignHeight(cElement element)
            {
                double dHeight = FLOOR_HEIGHT;
                if (element.Type == eGeometryTypes.Polygon)
                {
                    int utilType = (int)element.GetProperty("type").Value;
                    if (utilType == 8888)
                    {
                        //Desnivel
                        dHeight = 2;
                    }
                }
                element.GetProperty("height").Value = dHeight;
            }

            /// <summary>
            /// Finds the first adjacent pair 4115, 16384 in the attributes array and returns the
            /// value six places after the 4115, or -1 when there is no such pair. Example: for
            /// [4115, 16384, a, b, c, d, 17] the result is 17.
            /// </summary>
            private int GetElementUtil(cElement element)
            {
                int util = -1;
                int[] pAttributes = (int[])element.GetProperty("attributes").Value;
                if (pAttributes != null && pAttributes.Length > 6)
                {
                    for (int i = 0; i < pAttributes.Length - 1; i++)
                    {
                        //The values 4115 and 16384 represent a signature of the attributes array definition 
                        //used in this building drawings set.
                        if (pAttributes[i] == 4115 && pAttributes[i + 1] == 16384)
                        {
                            util = pAttributes[i + 6];
                            break;
                        }
                    }
                }
                return util;
            }
            /// <summary>
            /// Same signature search as GetElementUtil, but the type is the value three places
            /// after the 4115; in the example above that is b.
            /// </summary>
            private int GetElementType(cElement element)
            {
                int type = -1;
                int[] pAttributes = (int[])element.GetProperty("attributes").Value;
                if (pAttributes != null && pAttributes.Length > 6)
                {
                    for (int i = 0; i < pAttributes.Length - 1; i++)
                    {
                        //The values 4115 and 16384 represent a signature of the attributes array definition 
                        //used in this building drawings set.
                        if (pAttributes[i] == 4115 && pAttributes[i + 1] == 16384)
                        {
                            type = pAttributes[i + 3];
                            break;
                        }
                    }
                }
                return type;
            }

            /// <summary>
            /// A usage polygon is a polygon with feature id 3509 whose usage code was found and is
            /// not one of the excluded codes below. Elements that are not polygons return false.
            /// </summary>
            private bool IsUrbanUnit(cElement element)
            {
                bool bIsUrbanUnit = false;
                if (element.Type == eGeometryTypes.Polygon)
                {
                    bIsUrbanUnit = true;
                    if (element.idFeature != 3509)
                        return false;

                    int util = GetElementUtil(element);
                    if (util == -1)
                        return false;
                    // Codes rejected here: 1, 2, 3, 11, 38, 40, 50, 70, 73 to 79, and 84 to 87.
                    if (util == 1)
                        return false;
                    if (util == 2)
                        return false;
                    if (util == 3)
                        return false;
                    if (util == 11)
                        return false;
                    if (util == 38)
                        return false;
                    if (util == 40)
                        return false;
                    if (util == 50)
                        return false;
                    if (util == 70)
                        return false;
                    if (util == 73)
                        return false;
                    if (util == 74)
                        return false;
                    if (util == 75)
                        return false;
                    if (util == 76)
                        return false;
                    if (util == 77)
                        return false;
                    if (util == 78)
                        return false;
                    if (util == 79)
                        return false;
                    if (util == 84)
                        return false;
                    if (util == 85)
                        return false;
                    if (util == 86)
                        return false;
                    if (util == 87)
                        return false;
                }
                return bIsUrbanUnit;
            }

            /// <summary>
            /// Any line element whose feature id is not 3543 counts as decoration; every other
            /// element returns false.
            /// </summary>
            private bool IsDecorationLine(cElement element)
            {
                bool IsDecoLine = false;
                if (element.Type == eGeometryTypes.Line)
                {
                    if (element.idFeature != 3543)
                    {
                        return true;
                    }
                }
                return IsDecoLine;
            }

            /// <summary>
            /// Before appending, all elements are shifted up by 4,000,000 in y when the first point
            /// lies below that value and the workspace extent plus origin reaches above it. The
            /// translation is made in place, so a later show of the same floor finds the shifted
            /// value and does not shift again.
            /// </summary>
            public bool AddToGisFile(c3dFeatureFile featureFile)
            {
                if (!m_bShown && m_elements != null)
                {
                    if (m_elements[0].Geometry.pPoints[0].y < 4000000)
                    {
                        if (featureFile.Workspace.Objects.GetExtent().yHigh + featureFile.Workspace.GetOrgWorld().y > 4000000) 
                        {
                            foreach (cElement pElement in m_elements)
                                pElement.Translate(0, 4000000, 0);
                        }
                    }
                    AddToGisFile(featureFile.GetGisFile());
                }
                return (m_elements != null && m_bShown);
            }
            /// <summary>
            /// Writes the base heights into the properties and sets every vertex z to the building
            /// base plus the floor offset; terrain 350 and floor offset 8, for example, give z =
            /// 358. A clone of each element is appended, and the id the file assigns is stored so
            /// RemoveFromGisFile can delete it later.
            /// </summary>
            public bool AddToGisFile(cGisFile gisFile)
            {
                if (!m_bShown && m_elements != null)
                {
                    foreach (cElement element in m_elements)
                    {
                        element.GetProperty("baseZ").Value = m_buildingBaseZ;
                        element.GetProperty("floorBaseZ").Value = m_floorBaseZ;
                        for (int i=0; i < element.Geometry.pPoints.Length; i++)
                        {
                            element.Geometry.pPoints[i].z = m_buildingBaseZ + m_floorBaseZ;
                        }
                        element.GetCentroid(eCentroidSearchingModes.Normal, true);
                        element.id = gisFile.AppendElement(element.Clone(), tPoint3D.Empty, true).id;
                    }
                    m_bShown = true;
                }
                return (m_elements != null && m_bShown);
            }

            /// <summary>
            /// Deletes the elements by their stored ids and marks the floor as not shown, so a
            /// later AddToGisFile appends it again.
            /// </summary>
            public void RemoveFromGisFile(cGisFile gisFile)
            {
                if (m_bShown && m_elements != null)
                {
                    foreach (cElement element in m_elements)
                    {
                        gisFile.DeleteElement(element.id, false);
                    }
                    m_bShown = false;
                }
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Disposes the components container, which owns the image list and context menu created
        /// with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and the selection context menu, plus two nested split panels holding
        /// the municipality, polygon and parcel lists with their search boxes. The toolbar
        /// direction entries and the context menu direction entries route to the same four camera
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cNaCU1Browser));
            this.m_tbToolBar = new System.Windows.Forms.ToolStrip();
            this.m_btConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btSelect = new System.Windows.Forms.ToolStripButton();
            this.m_btSelectSquare = new System.Windows.Forms.ToolStripButton();
            this.m_btSelectPoly = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tbHideAll = new System.Windows.Forms.ToolStripButton();
            this.m_btCancelOperations = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btShowFloor = new System.Windows.Forms.ToolStripButton();
            this.m_btUtilFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btLink = new System.Windows.Forms.ToolStripButton();
            this.m_ilImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_mnSelectionActions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mniShowSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniHideSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterView = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCatLink = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new LORVETEC.Utils.GUI.CommonControls.cSplitterButton();
            this.m_stMuns = new System.Windows.Forms.GroupBox();
            this.m_lvMunList = new System.Windows.Forms.ListView();
            this.m_clMunName = new System.Windows.Forms.ColumnHeader();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.m_edMunFilter = new System.Windows.Forms.ToolStripTextBox();
            this.m_btMunFind = new System.Windows.Forms.ToolStripButton();
            this.splitContainer2 = new LORVETEC.Utils.GUI.CommonControls.cSplitterButton();
            this.m_stPols = new System.Windows.Forms.GroupBox();
            this.m_lvPolList = new System.Windows.Forms.ListView();
            this.m_clPolName = new System.Windows.Forms.ColumnHeader();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.m_edPolFilter = new System.Windows.Forms.ToolStripTextBox();
            this.m_btPolFind = new System.Windows.Forms.ToolStripButton();
            this.m_stPars = new System.Windows.Forms.GroupBox();
            this.m_lvParList = new System.Windows.Forms.ListView();
            this.m_clParName = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_edParFilter = new System.Windows.Forms.ToolStripTextBox();
            this.m_btParFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btParCenterView = new System.Windows.Forms.ToolStripSplitButton();
            this.m_mniCenterNorth = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterSouth = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterEast = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterWest = new System.Windows.Forms.ToolStripMenuItem();
            this.m_btCatLink = new System.Windows.Forms.ToolStripButton();
            this.m_mniCenterNorth2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterSouth2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterEast2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mniCenterWest2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tbToolBar.SuspendLayout();
            this.m_mnSelectionActions.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.m_stMuns.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.m_stPols.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.m_stPars.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tbToolBar
            // 
            this.m_tbToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btConfig,
            this.toolStripSeparator1,
            this.m_btSelect,
            this.m_btSelectSquare,
            this.m_btSelectPoly,
            this.toolStripSeparator3,
            this.m_tbHideAll,
            this.m_btCancelOperations,
            this.toolStripSeparator4,
            this.m_btShowFloor,
            this.m_btUtilFilter,
            this.toolStripSeparator5,
            this.m_btLink});
            this.m_tbToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_tbToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_tbToolBar.Name = "m_tbToolBar";
            this.m_tbToolBar.Size = new System.Drawing.Size(438, 25);
            this.m_tbToolBar.TabIndex = 0;
            this.m_tbToolBar.Text = "m_tbToolBar";
            // 
            // m_btConfig
            // 
            this.m_btConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btConfig.Image = ((System.Drawing.Image)(resources.GetObject("m_btConfig.Image")));
            this.m_btConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btConfig.Name = "m_btConfig";
            this.m_btConfig.Size = new System.Drawing.Size(23, 22);
            this.m_btConfig.Text = "Config";
            this.m_btConfig.Click += new System.EventHandler(this.m_btConfig_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_btSelect
            // 
            this.m_btSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btSelect.Image = ((System.Drawing.Image)(resources.GetObject("m_btSelect.Image")));
            this.m_btSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btSelect.Name = "m_btSelect";
            this.m_btSelect.Size = new System.Drawing.Size(23, 22);
            this.m_btSelect.Text = "Seleccionar";
            this.m_btSelect.Click += new System.EventHandler(this.m_btSelect_Click);
            // 
            // m_btSelectSquare
            // 
            this.m_btSelectSquare.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btSelectSquare.Image = global::cZenvaRa.Properties.Resources.SelectRect;
            this.m_btSelectSquare.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btSelectSquare.Name = "m_btSelectSquare";
            this.m_btSelectSquare.Size = new System.Drawing.Size(23, 22);
            this.m_btSelectSquare.Text = "Seleccionar Región Rectangular";
            this.m_btSelectSquare.ToolTipText = "Seleccionar Región Rectangular";
            this.m_btSelectSquare.Click += new System.EventHandler(this.m_btSelectSquare_Click);
            // 
            // m_btSelectPoly
            // 
            this.m_btSelectPoly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btSelectPoly.Image = global::cZenvaRa.Properties.Resources.SelectPoly;
            this.m_btSelectPoly.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btSelectPoly.Name = "m_btSelectPoly";
            this.m_btSelectPoly.Size = new System.Drawing.Size(23, 22);
            this.m_btSelectPoly.Text = "Seleccionar Región Poligonal";
            this.m_btSelectPoly.Click += new System.EventHandler(this.m_btSelectPoly_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // m_tbHideAll
            // 
            this.m_tbHideAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tbHideAll.Image = global::cZenvaRa.Properties.Resources.BuildingHollow;
            this.m_tbHideAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tbHideAll.Name = "m_tbHideAll";
            this.m_tbHideAll.Size = new System.Drawing.Size(23, 22);
            this.m_tbHideAll.Text = "Ocultar Todo";
            this.m_tbHideAll.ToolTipText = "Ocultar Todo";
            this.m_tbHideAll.Click += new System.EventHandler(this.m_tbHideAll_Click);
            // 
            // m_btCancelOperations
            // 
            this.m_btCancelOperations.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btCancelOperations.Image = global::cZenvaRa.Properties.Resources.Strike2Shadow;
            this.m_btCancelOperations.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btCancelOperations.Name = "m_btCancelOperations";
            this.m_btCancelOperations.Size = new System.Drawing.Size(23, 22);
            this.m_btCancelOperations.Text = "Cancelar Operación";
            this.m_btCancelOperations.Click += new System.EventHandler(this.m_btCancelOperations_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // m_btShowFloor
            // 
            this.m_btShowFloor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btShowFloor.Image = global::cZenvaRa.Properties.Resources.Filter;
            this.m_btShowFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btShowFloor.Name = "m_btShowFloor";
            this.m_btShowFloor.Size = new System.Drawing.Size(23, 22);
            this.m_btShowFloor.Text = "Filtrar por piso";
            this.m_btShowFloor.Click += new System.EventHandler(this.m_btShowFloor_Click);
            // 
            // m_btUtilFilter
            // 
            this.m_btUtilFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btUtilFilter.Image = global::cZenvaRa.Properties.Resources.Tree;
            this.m_btUtilFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btUtilFilter.Name = "m_btUtilFilter";
            this.m_btUtilFilter.Size = new System.Drawing.Size(23, 22);
            this.m_btUtilFilter.Text = "Temático por uso";
            this.m_btUtilFilter.Click += new System.EventHandler(this.m_btUtilFilter_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // m_btLink
            // 
            this.m_btLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btLink.Image = global::cZenvaRa.Properties.Resources.iexplorer;
            this.m_btLink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btLink.Name = "m_btLink";
            this.m_btLink.Size = new System.Drawing.Size(23, 22);
            this.m_btLink.Text = "Enlace a catastro";
            this.m_btLink.Visible = false;
            this.m_btLink.Click += new System.EventHandler(this.m_btLink_Click);
            // 
            // m_ilImageList
            // 
            this.m_ilImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilImageList.ImageStream")));
            this.m_ilImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilImageList.Images.SetKeyName(0, "Mun.ico");
            this.m_ilImageList.Images.SetKeyName(1, "Pol.ico");
            this.m_ilImageList.Images.SetKeyName(2, "BuildingHollow.ico");
            this.m_ilImageList.Images.SetKeyName(3, "Building.ico");
            // 
            // m_mnSelectionActions
            // 
            this.m_mnSelectionActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mniShowSelection,
            this.m_mniHideSelection,
            this.m_mniCenterView,
            this.m_mniCatLink});
            this.m_mnSelectionActions.Name = "m_mnSelectionActions";
            this.m_mnSelectionActions.Size = new System.Drawing.Size(171, 114);
            // 
            // m_mniShowSelection
            // 
            this.m_mniShowSelection.Image = global::cZenvaRa.Properties.Resources.Building;
            this.m_mniShowSelection.Name = "m_mniShowSelection";
            this.m_mniShowSelection.Size = new System.Drawing.Size(170, 22);
            this.m_mniShowSelection.Text = "Mostrar";
            this.m_mniShowSelection.Click += new System.EventHandler(this.m_mniShowSelection_Click);
            // 
            // m_mniHideSelection
            // 
            this.m_mniHideSelection.Image = global::cZenvaRa.Properties.Resources.BuildingHollow;
            this.m_mniHideSelection.Name = "m_mniHideSelection";
            this.m_mniHideSelection.Size = new System.Drawing.Size(170, 22);
            this.m_mniHideSelection.Text = "Ocultar";
            this.m_mniHideSelection.Click += new System.EventHandler(this.m_mniHideSelection_Click);
            // 
            // m_mniCenterView
            // 
            this.m_mniCenterView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mniCenterNorth2,
            this.m_mniCenterSouth2,
            this.m_mniCenterEast2,
            this.m_mniCenterWest2});
            this.m_mniCenterView.Image = global::cZenvaRa.Properties.Resources.centerView;
            this.m_mniCenterView.Name = "m_mniCenterView";
            this.m_mniCenterView.Size = new System.Drawing.Size(170, 22);
            this.m_mniCenterView.Text = "Centrar Cámara";
            // 
            // m_mniCatLink
            // 
            this.m_mniCatLink.Image = global::cZenvaRa.Properties.Resources.AltavanSmall;
            this.m_mniCatLink.Name = "m_mniCatLink";
            this.m_mniCatLink.Size = new System.Drawing.Size(170, 22);
            this.m_mniCatLink.Text = "Enlace a Catastro";
            this.m_mniCatLink.Click += new System.EventHandler(this.m_btCatLink_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.ButtonImage = ((System.Drawing.Image)(resources.GetObject("splitContainer1.ButtonImage")));
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_stMuns);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(438, 246);
            this.splitContainer1.SplitterDistance = 116;
            this.splitContainer1.SplitterStyle = LORVETEC.Utils.GUI.CommonControls.cSplitterButton.eSplitterStyle.None;
            this.splitContainer1.TabIndex = 0;
            // 
            // m_stMuns
            // 
            this.m_stMuns.Controls.Add(this.m_lvMunList);
            this.m_stMuns.Controls.Add(this.toolStrip3);
            this.m_stMuns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stMuns.Location = new System.Drawing.Point(0, 0);
            this.m_stMuns.Name = "m_stMuns";
            this.m_stMuns.Size = new System.Drawing.Size(116, 246);
            this.m_stMuns.TabIndex = 2;
            this.m_stMuns.TabStop = false;
            this.m_stMuns.Text = "Municipios";
            // 
            // m_lvMunList
            // 
            this.m_lvMunList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_clMunName});
            this.m_lvMunList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvMunList.FullRowSelect = true;
            this.m_lvMunList.GridLines = true;
            this.m_lvMunList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvMunList.HideSelection = false;
            this.m_lvMunList.Location = new System.Drawing.Point(3, 41);
            this.m_lvMunList.MultiSelect = false;
            this.m_lvMunList.Name = "m_lvMunList";
            this.m_lvMunList.ShowGroups = false;
            this.m_lvMunList.ShowItemToolTips = true;
            this.m_lvMunList.Size = new System.Drawing.Size(110, 202);
            this.m_lvMunList.SmallImageList = this.m_ilImageList;
            this.m_lvMunList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvMunList.TabIndex = 1;
            this.m_lvMunList.UseCompatibleStateImageBehavior = false;
            this.m_lvMunList.View = System.Windows.Forms.View.Details;
            this.m_lvMunList.SelectedIndexChanged += new System.EventHandler(this.m_lvMunList_SelectedIndexChanged);
            this.m_lvMunList.SizeChanged += new System.EventHandler(this.ListView_SizeChanged);
            // 
            // m_clMunName
            // 
            this.m_clMunName.Text = "Nombre";
            // 
            // toolStrip3
            // 
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_edMunFilter,
            this.m_btMunFind});
            this.toolStrip3.Location = new System.Drawing.Point(3, 16);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.Size = new System.Drawing.Size(110, 25);
            this.toolStrip3.TabIndex = 0;
            this.toolStrip3.Text = "m_tbMunToolBar";
            // 
            // m_edMunFilter
            // 
            this.m_edMunFilter.Name = "m_edMunFilter";
            this.m_edMunFilter.Size = new System.Drawing.Size(50, 25);
            this.m_edMunFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_edMunFilter_KeyDown);
            this.m_edMunFilter.TextChanged += new System.EventHandler(this.m_edMunFilter_TextChanged);
            // 
            // m_btMunFind
            // 
            this.m_btMunFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btMunFind.Image = global::cZenvaRa.Properties.Resources.Find;
            this.m_btMunFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btMunFind.Name = "m_btMunFind";
            this.m_btMunFind.Size = new System.Drawing.Size(23, 22);
            this.m_btMunFind.Text = "Buscar";
            this.m_btMunFind.Click += new System.EventHandler(this.m_btMunFind_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.ButtonImage = ((System.Drawing.Image)(resources.GetObject("splitContainer2.ButtonImage")));
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.m_stPols);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.m_stPars);
            this.splitContainer2.Size = new System.Drawing.Size(315, 246);
            this.splitContainer2.SplitterDistance = 112;
            this.splitContainer2.SplitterStyle = LORVETEC.Utils.GUI.CommonControls.cSplitterButton.eSplitterStyle.None;
            this.splitContainer2.TabIndex = 1;
            // 
            // m_stPols
            // 
            this.m_stPols.Controls.Add(this.m_lvPolList);
            this.m_stPols.Controls.Add(this.toolStrip2);
            this.m_stPols.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stPols.Location = new System.Drawing.Point(0, 0);
            this.m_stPols.Name = "m_stPols";
            this.m_stPols.Size = new System.Drawing.Size(112, 246);
            this.m_stPols.TabIndex = 3;
            this.m_stPols.TabStop = false;
            this.m_stPols.Text = "Polígonos";
            // 
            // m_lvPolList
            // 
            this.m_lvPolList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_clPolName});
            this.m_lvPolList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvPolList.FullRowSelect = true;
            this.m_lvPolList.GridLines = true;
            this.m_lvPolList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvPolList.HideSelection = false;
            this.m_lvPolList.Location = new System.Drawing.Point(3, 41);
            this.m_lvPolList.MultiSelect = false;
            this.m_lvPolList.Name = "m_lvPolList";
            this.m_lvPolList.ShowGroups = false;
            this.m_lvPolList.ShowItemToolTips = true;
            this.m_lvPolList.Size = new System.Drawing.Size(106, 202);
            this.m_lvPolList.SmallImageList = this.m_ilImageList;
            this.m_lvPolList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvPolList.TabIndex = 2;
            this.m_lvPolList.UseCompatibleStateImageBehavior = false;
            this.m_lvPolList.View = System.Windows.Forms.View.Details;
            this.m_lvPolList.SelectedIndexChanged += new System.EventHandler(this.m_lvPolList_SelectedIndexChanged);
            this.m_lvPolList.SizeChanged += new System.EventHandler(this.ListView_SizeChanged);
            // 
            // m_clPolName
            // 
            this.m_clPolName.Text = "Nombre";
            // 
            // toolStrip2
            // 
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_edPolFilter,
            this.m_btPolFind});
            this.toolStrip2.Location = new System.Drawing.Point(3, 16);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(106, 25);
            this.toolStrip2.TabIndex = 0;
            this.toolStrip2.Text = "m_tbPolToolBar";
            // 
            // m_edPolFilter
            // 
            this.m_edPolFilter.Name = "m_edPolFilter";
            this.m_edPolFilter.Size = new System.Drawing.Size(50, 25);
            this.m_edPolFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_edPolFilter_KeyDown);
            this.m_edPolFilter.TextChanged += new System.EventHandler(this.m_edPolFilter_TextChanged);
            // 
            // m_btPolFind
            // 
            this.m_btPolFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btPolFind.Image = global::cZenvaRa.Properties.Resources.Find;
            this.m_btPolFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btPolFind.Name = "m_btPolFind";
            this.m_btPolFind.Size = new System.Drawing.Size(23, 22);
            this.m_btPolFind.Text = "Buscar";
            this.m_btPolFind.Click += new System.EventHandler(this.m_btPolFind_Click);
            // 
            // m_stPars
            // 
            this.m_stPars.Controls.Add(this.m_lvParList);
            this.m_stPars.Controls.Add(this.toolStrip1);
            this.m_stPars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stPars.Location = new System.Drawing.Point(0, 0);
            this.m_stPars.Name = "m_stPars";
            this.m_stPars.Size = new System.Drawing.Size(196, 246);
            this.m_stPars.TabIndex = 3;
            this.m_stPars.TabStop = false;
            this.m_stPars.Text = "Parcelas";
            // 
            // m_lvParList
            // 
            this.m_lvParList.CheckBoxes = true;
            this.m_lvParList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_clParName});
            this.m_lvParList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvParList.FullRowSelect = true;
            this.m_lvParList.GridLines = true;
            this.m_lvParList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvParList.HideSelection = false;
            this.m_lvParList.Location = new System.Drawing.Point(3, 41);
            this.m_lvParList.MultiSelect = false;
            this.m_lvParList.Name = "m_lvParList";
            this.m_lvParList.ShowGroups = false;
            this.m_lvParList.ShowItemToolTips = true;
            this.m_lvParList.Size = new System.Drawing.Size(190, 202);
            this.m_lvParList.SmallImageList = this.m_ilImageList;
            this.m_lvParList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvParList.TabIndex = 2;
            this.m_lvParList.UseCompatibleStateImageBehavior = false;
            this.m_lvParList.View = System.Windows.Forms.View.Details;
            this.m_lvParList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_lvParList_ItemChecked);
            this.m_lvParList.SelectedIndexChanged += new System.EventHandler(this.m_lvParList_SelectedIndexChanged);
            this.m_lvParList.SizeChanged += new System.EventHandler(this.ListView_SizeChanged);
            // 
            // m_clParName
            // 
            this.m_clParName.Text = "Nombre";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_edParFilter,
            this.m_btParFind,
            this.toolStripSeparator2,
            this.m_btParCenterView,
            this.m_btCatLink});
            this.toolStrip1.Location = new System.Drawing.Point(3, 16);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(190, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "m_tbParToolBar";
            // 
            // m_edParFilter
            // 
            this.m_edParFilter.Name = "m_edParFilter";
            this.m_edParFilter.Size = new System.Drawing.Size(50, 25);
            this.m_edParFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_edParFilter_KeyDown);
            this.m_edParFilter.TextChanged += new System.EventHandler(this.m_edParFilter_TextChanged);
            // 
            // m_btParFind
            // 
            this.m_btParFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btParFind.Image = global::cZenvaRa.Properties.Resources.Find;
            this.m_btParFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btParFind.Name = "m_btParFind";
            this.m_btParFind.Size = new System.Drawing.Size(23, 22);
            this.m_btParFind.Text = "Buscar";
            this.m_btParFind.Click += new System.EventHandler(this.m_btParFind_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // m_btParCenterView
            // 
            this.m_btParCenterView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btParCenterView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mniCenterNorth,
            this.m_mniCenterSouth,
            this.m_mniCenterEast,
            this.m_mniCenterWest});
            this.m_btParCenterView.Image = global::cZenvaRa.Properties.Resources.centerView;
            this.m_btParCenterView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btParCenterView.Name = "m_btParCenterView";
            this.m_btParCenterView.Size = new System.Drawing.Size(32, 22);
            this.m_btParCenterView.Text = "Centrar Vista";
            this.m_btParCenterView.ButtonClick += new System.EventHandler(this.m_btParCenterView_ButtonClick);
            // 
            // m_mniCenterNorth
            // 
            this.m_mniCenterNorth.Name = "m_mniCenterNorth";
            this.m_mniCenterNorth.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterNorth.Text = "Hacia el Norte";
            this.m_mniCenterNorth.Click += new System.EventHandler(this.m_mniCenterNorth_Click);
            // 
            // m_mniCenterSouth
            // 
            this.m_mniCenterSouth.Name = "m_mniCenterSouth";
            this.m_mniCenterSouth.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterSouth.Text = "Hacia el Sur";
            this.m_mniCenterSouth.Click += new System.EventHandler(this.m_mniCenterSouth_Click);
            // 
            // m_mniCenterEast
            // 
            this.m_mniCenterEast.Name = "m_mniCenterEast";
            this.m_mniCenterEast.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterEast.Text = "Hacia el Este";
            this.m_mniCenterEast.Click += new System.EventHandler(this.m_mniCenterEast_Click);
            // 
            // m_mniCenterWest
            // 
            this.m_mniCenterWest.Name = "m_mniCenterWest";
            this.m_mniCenterWest.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterWest.Text = "Hacia el Oeste";
            this.m_mniCenterWest.Click += new System.EventHandler(this.m_mniCenterWest_Click);
            // 
            // m_btCatLink
            // 
            this.m_btCatLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btCatLink.Image = global::cZenvaRa.Properties.Resources.AltavanSmall;
            this.m_btCatLink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btCatLink.Name = "m_btCatLink";
            this.m_btCatLink.Size = new System.Drawing.Size(23, 22);
            this.m_btCatLink.Text = "Enlace a catastro";
            this.m_btCatLink.Click += new System.EventHandler(this.m_btCatLink_Click);
            // 
            // m_mniCenterNorth2
            // 
            this.m_mniCenterNorth2.Name = "m_mniCenterNorth2";
            this.m_mniCenterNorth2.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterNorth2.Text = "Hacia el Norte";
            this.m_mniCenterNorth2.Click += new System.EventHandler(this.m_mniCenterNorth_Click);
            // 
            // m_mniCenterSouth2
            // 
            this.m_mniCenterSouth2.Name = "m_mniCenterSouth2";
            this.m_mniCenterSouth2.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterSouth2.Text = "Hacia el Sur";
            this.m_mniCenterSouth2.Click += new System.EventHandler(this.m_mniCenterSouth_Click);
            // 
            // m_mniCenterEast2
            // 
            this.m_mniCenterEast2.Name = "m_mniCenterEast2";
            this.m_mniCenterEast2.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterEast2.Text = "Hacia el Este";
            this.m_mniCenterEast2.Click += new System.EventHandler(this.m_mniCenterEast_Click);
            // 
            // m_mniCenterWest2
            // 
            this.m_mniCenterWest2.Name = "m_mniCenterWest2";
            this.m_mniCenterWest2.Size = new System.Drawing.Size(154, 22);
            this.m_mniCenterWest2.Text = "Hacia el Oeste";
            this.m_mniCenterWest2.Click += new System.EventHandler(this.m_mniCenterWest_Click);
            // 
            // cNaCU1Browser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(438, 271);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.m_tbToolBar);
            this.Name = "cNaCU1Browser";
            this.ShowHint = LORVETEC.Controls.WinFormsUI.DockState.Float;
            this.m_tbToolBar.ResumeLayout(false);
            this.m_tbToolBar.PerformLayout();
            this.m_mnSelectionActions.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.m_stMuns.ResumeLayout(false);
            this.m_stMuns.PerformLayout();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.m_stPols.ResumeLayout(false);
            this.m_stPols.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.m_stPars.ResumeLayout(false);
            this.m_stPars.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
