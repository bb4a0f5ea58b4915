/*
 * Lets the user pick a municipality, then a cadastral polygon and a parcel, and turns the
 * cadastral drawings around that parcel into a per-parcel output file that is opened as a sketch
 * document. LoadFromXML reads the configuration in the global context and the selected
 * municipality in the local one. Init hooks the map events and opens the cadastral catalog, and
 * CreatingWorkspace adds the raster and municipalities layers and builds the command bar. Choosing
 * a municipality fills the polygon combo from the polygon database, and choosing a polygon loads
 * its DGN plus the municipality limits DGN into a temporary layer and fills the parcel combo.
 * Extraction first tries LoadParcel, which finds or opens an existing output file by a GUID
 * derived from its name, and otherwise writes a new file and then loads it. The selected
 * municipality and parcel, m_oParcels, m_lastDGN and m_polSelected are shared by all these steps
 * and must stay consistent with the combos.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.Common;
using System.Collections;

using System.Xml.XPath;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;


using System.ComponentModel;

using LORVETEC.Controls.Editor;
using LORVETEC.Controls.MapEngine.Extensions;
using LORVETEC.Controls.WinFormsUI;


using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Persistency;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Extractor;
using JalreTecControllerAltavan.Properties;


using System.IO;


using System.Data.Odbc;

using LORVETEC.Persistency.Xml;
using LORVETEC.Data;
using LORVETEC.Utils.GisEngine;
using LORVETEC.Utils;
using System.Text;



namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan
{
    //
    // Controlador para generar croquis a partir de datos catastrales de ALTAVAN.
    // Extrae las geometrías del fichero catastral y las guarda como croquis

    public class cAltavanExtractionController : cExtractionControllerBase
    {
        /// <summary>
        /// Has no fields; Init stores a new instance through the AltavanExtractionTag property,
        /// which forwards it to ExtractionTag.SetInfo only when ExtractionTag exists.
        /// </summary>
        protected class cAltavanExtractionTag
        {
            public cAltavanExtractionTag()
            {
            }
        };

        // propiedades
        private int m_nSRS;
        /// <summary>
        /// SRS of the cadastral DGN coordinates; used to project parcel centroids into m_nSRS and
        /// to reproject untransformed extracted points into OutputSRS.
        /// </summary>
        private int m_nCadastrySRS;
        /// <summary>
        /// Assigned to the terrain layer before it is opened in CreatingWorkspace.
        /// </summary>
        private int m_nRasterSRS;

        /// <summary>
        /// Passed to ExtractPrecinct; stays 0 unless Croquis/Tolerancia is configured.
        /// </summary>
        private double m_nExtractionTolerance = 0d;

        
        // parámetros de configuración	
        private string m_sSymbologyFile = "";

        /// <summary>
        /// Connection string for the polygon database; GetPolygonsConnection picks ODBC or OLE DB
        /// from its text, and an empty value makes Loadpolygons return no polygons.
        /// </summary>
        private string m_sBbddPolygons  =""; // Fichero mdb
        /// <summary>
        /// Table queried by Loadpolygons and GetDGNName for the codmun, pol and nomdib columns.
        /// </summary>
        private string m_sTablePolygons ="";

        /// <summary>
        /// Root folder that holds one input subfolder per municipality, named "D" plus the
        /// three-digit municipality id.
        /// </summary>
        private string m_sCadastryPath = "";
        /// <summary>
        /// Path handed to cEcfConfiguration in Init; if opening it throws, the catalog stays null.
        /// </summary>
        private string m_sCadastryCatalog = "";

        /// <summary>
        /// Shape file opened as the municipalities layer in CreatingWorkspace.
        /// </summary>
        private string m_sMunicipalitiesFileName = "";
        /// <summary>
        /// Attribute read by GetMunicipalityId; its value is unboxed straight to int.
        /// </summary>
        private string m_sMunicipalitiesIdField = "";
        /// <summary>
        /// Attribute whose string value names each municipality in the combo, the tooltip and the
        /// saved selection.
        /// </summary>
        private string m_sMunicipalitiesNameField = "";
        /// <summary>
        /// Made absolute against RootPath when configured as a relative path.
        /// </summary>
        private string m_sMunicipalitiesSymbologyFile = "";

        /// <summary>
        /// Connection string for the raster universe; when empty no raster layer is created.
        /// </summary>
        private string m_sRasterUniverse = "";
        /// <summary>
        /// Display name given to the raster layer once it opens.
        /// </summary>
        private string m_sRasterName = "";

        /// <summary>
        /// Root folder for extracted parcel files, laid out as D&lt;mun&gt;\&lt;pol&gt; by
        /// GetParcelDataPath.
        /// </summary>
        private string m_sOutputPath = "";
        /// <summary>
        /// Passed as the "SeedFile" creation option when an output parcel file is created.
        /// </summary>
        private string m_sOutputSeedFile = "";

        // capas	
        private c3dTerrain m_oRasterLayer = null;
        /// <summary>
        /// Created once, in the first CreatingWorkspace call, and later searched for municipality
        /// lookups by point or id.
        /// </summary>
        private c3dFeatureFile m_oMunicipalitiesLayer = null;
        /// <summary>
        /// Temporary layer holding the elements of the current polygon DGN plus the municipality
        /// limits DGN; rebuilt by LoadPoligonParcels and torn down by LoadMunicipality.
        /// </summary>
        private c3dFeatureFile m_oCurrentMunicipalityLayer = null;

        // variables internas 
        private cElement m_oSelectedMunicipality = null;
        /// <summary>
        /// Orange outline drawn over the selected municipality after each workspace render, while
        /// the highlight command is checked.
        /// </summary>
        private cMapSymbolPOL m_oSelectedMunicipalitySymbolPol = null;
        /// <summary>
        /// Current parcel; drives the parcel highlight, the centre command and the extract command.
        /// </summary>
        private cElement m_oSelectedParcel = null;
        /// <summary>
        /// Green outline drawn over the selected parcel after each workspace render.
        /// </summary>
        private cMapSymbolPOL m_oSelectedParcelSymbolPol = null;

        /// <summary>
        /// Maps raw DGN elements to catalog features; when null, elements keep their own idFeature.
        /// </summary>
        private cEcfConfiguration m_oCadastryCatalog = null;

        /// <summary>
        /// Catalog feature ids that mark parcels; an element matching any of the three is treated
        /// as a parcel. Each stays 0 when its Extracción node is missing.
        /// </summary>
        private int m_nUrbanParcelFeature = 0;
        private int m_nRusticParcelFeature = 0;
        private int m_nMixtParcelFeature = 0;

        /// <summary>
        /// Parcels of the currently loaded polygon only; limits-file parcels are never added, so
        /// clicks and FindParcel only see these.
        /// </summary>
        private cElements m_oParcels = new cElements();
        /// <summary>
        /// Created and registered with the editor in Init, and released in Destroy.
        /// </summary>
        private cAltavanReparcelationController m_oReparcelationController = null;
        // comandos
        private bool m_polSelected = false;
        /// <summary>
        /// Search dialog that calls back into ExtractSketchParcelFromDialog; recreated if showing
        /// it throws.
        /// </summary>
        private cSearchParcel m_oSearchParcelForm;
        /// <summary>
        /// Lists only municipalities whose data folder has DGN files; each entry's Tag is the
        /// municipality element.
        /// </summary>
        private cCommandCombo m_oMunicipalitiesCommand = null;
        private cCommand m_oSelectMunicipalityCommand = null;
        private cCommand m_oHighlightMunicipalityCommand = null;
        private cCommand m_oCenterMunicipalityCommand = null;
        private cCommand m_oFindCommand = null;

        /// <summary>
        /// Entries are parcel names such as "07 - 0123 (U)", each tagged with its parcel element.
        /// </summary>
        private cCommandCombo m_oParcelsCommand = null;
        private cCommand m_oSelectParcelCommand = null;
        private cCommand m_oHighlightParcelCommand = null;
        private cCommand m_oCenterParcelCommand = null;
        private cCommand m_oExtractCommand = null;
        /// <summary>
        /// Entries are polygon ids as text from the database; their text is parsed back to integers
        /// to query DGN names.
        /// </summary>
        private cCommandCombo m_oPolygonsCommand = null;
        /// <summary>
        /// Opens the parcel search dialog.
        /// </summary>
        private cCommand m_oParcelExtractorCommand = null;


        /// <summary>
        /// Shared tooltip for both selection tools, hidden when the pointer leaves the map.
        /// </summary>
        private ToolTip m_oToolTip = new ToolTip();
        /// <summary>
        /// Name of the DGN currently loaded in m_oCurrentMunicipalityLayer; compared before
        /// reloading and reset to "" when the municipality layer is torn down.
        /// </summary>
        private String m_lastDGN = "";
        // constructores
        public cAltavanExtractionController() 
        {
            // Alias comes from the resource table, so it follows the UI language.
            Alias = ResourceHelper.GetString("ExtractorAlias");

            // Fill colour is set equal to the outline colour; with ForceSolid false and Outline
            // true only the thick border is meant to show.
            m_oSelectedMunicipalitySymbolPol = new cMapSymbolPOL();
            m_oSelectedMunicipalitySymbolPol.ForceSolid = false;
            m_oSelectedMunicipalitySymbolPol.Outline = true;
            m_oSelectedMunicipalitySymbolPol.Width = 6;
            m_oSelectedMunicipalitySymbolPol.OutlineColor = ClassHelper.ToRGB(Color.Orange);
            m_oSelectedMunicipalitySymbolPol.Color = m_oSelectedMunicipalitySymbolPol.OutlineColor;
            m_oSelectedMunicipalitySymbolPol.Style = 1;

            // Same settings as the municipality symbol, in green, so the two highlights can be
            // told apart when both are drawn.
            m_oSelectedParcelSymbolPol = new cMapSymbolPOL();
            m_oSelectedParcelSymbolPol.ForceSolid = false;
            m_oSelectedParcelSymbolPol.Outline = true;
            m_oSelectedParcelSymbolPol.Width = 6;
            m_oSelectedParcelSymbolPol.OutlineColor = ClassHelper.ToRGB(Color.Green);
            m_oSelectedParcelSymbolPol.Color = m_oSelectedParcelSymbolPol.OutlineColor;
            m_oSelectedParcelSymbolPol.Style = 1;

            // creamos el Form/Dialogo de búsqueda
            m_oSearchParcelForm = new cSearchParcel(this);
            
        }

        // persistencia
        public override void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
        {
            // The base reads its own settings first; this override only adds the
            // ControladorExtracción subtree.
            base.LoadFromXML(oContext, oNavigator);
            
            // The ".//" path finds the controller node at any depth below the current one.
            XPathNavigator oControllerNode = oNavigator.SelectSingleNode(".//ControladorExtracción");
            if (oControllerNode != null)
            {
                XPathNavigator oSubNode = null;

                // The global context carries configuration paths and ids, and the local context
                // carries the session's selected municipality and sketches.
                if (oContext == ePersistencyContext.Global)
                {

                    // internal and common values of controller
                    oSubNode = oControllerNode.SelectSingleNode("./SRS");
                    // XPathNavigator.ValueAsInt throws on non-integer text, so a malformed SRS
                    // aborts the rest of the load.
                    if (oSubNode != null) m_nSRS = oSubNode.ValueAsInt;
                    oSubNode = oControllerNode.SelectSingleNode("./Simbología");
                    if (oSubNode != null) m_sSymbologyFile = oSubNode.Value;


                    // configuration
                    oSubNode = oControllerNode.SelectSingleNode("./BbbddDgnsPol/BBDD");
                    if (oSubNode != null) m_sBbddPolygons = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./BbbddDgnsPol/Table");
                    if (oSubNode != null) m_sTablePolygons = oSubNode.Value;

                    oSubNode = oControllerNode.SelectSingleNode("./Catastro/Ruta");
                    if (oSubNode != null) m_sCadastryPath = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./Catastro/Catálogo");
                    if (oSubNode != null) m_sCadastryCatalog = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./Catastro/SRS");
                    if (oSubNode != null) m_nCadastrySRS = oSubNode.ValueAsInt;
                        
                    oSubNode = oControllerNode.SelectSingleNode("./ShapeMunicipios/Ruta");
                    if (oSubNode != null) m_sMunicipalitiesFileName = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./ShapeMunicipios/Simbología");
                    if (oSubNode != null)
                    {
                        m_sMunicipalitiesSymbologyFile = oSubNode.Value;
                        // Relative paths are joined to RootPath with a backslash; for example
                        // "mun.sym" becomes RootPath + "\mun.sym".
                        if (!Path.IsPathRooted(m_sMunicipalitiesSymbologyFile)) m_sMunicipalitiesSymbologyFile = RootPath + "\\" + m_sMunicipalitiesSymbologyFile;
                    }
                    oSubNode = oControllerNode.SelectSingleNode("./ShapeMunicipios/CampoNombre");
                    if (oSubNode != null) m_sMunicipalitiesNameField = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./ShapeMunicipios/CampoId");
                    if (oSubNode != null) m_sMunicipalitiesIdField = oSubNode.Value;
                    
                    oSubNode = oControllerNode.SelectSingleNode("./UniversoRaster/CadenaConexión");
                    if (oSubNode != null) m_sRasterUniverse = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./UniversoRaster/Nombre");
                    if (oSubNode != null) m_sRasterName = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./UniversoRaster/SRS");
                    if (oSubNode != null) m_nRasterSRS = oSubNode.ValueAsInt;

                    
                    oSubNode = oControllerNode.SelectSingleNode("./Croquis/Ruta");
                    if (oSubNode != null) m_sOutputPath = oSubNode.Value;
                    oSubNode = oControllerNode.SelectSingleNode("./Croquis/Semilla");
                    if (oSubNode != null)
                    {
                        m_sOutputSeedFile=oSubNode.Value;
                        // Resolved like the municipality symbology, so a relative seed name is
                        // taken from RootPath.
                        if (!Path.IsPathRooted(m_sOutputSeedFile)) m_sOutputSeedFile = RootPath + "\\" + m_sOutputSeedFile;
                     }
                    oSubNode = oControllerNode.SelectSingleNode("./Croquis/Tolerancia");
                    if (oSubNode != null) m_nExtractionTolerance = TextUtils.ConvertToDouble(oSubNode.Value);


                    oSubNode = oControllerNode.SelectSingleNode("./Extracción/ParcelaUrbana");
                    // Convert.ToInt32 throws on non-numeric text; a missing node leaves the
                    // feature id at 0.
                    if (oSubNode != null) m_nUrbanParcelFeature = Convert.ToInt32(oSubNode.Value);
                    oSubNode = oControllerNode.SelectSingleNode("./Extracción/ParcelaRústica");
                    if (oSubNode != null) m_nRusticParcelFeature = Convert.ToInt32(oSubNode.Value);
                    oSubNode = oControllerNode.SelectSingleNode("./Extracción/ParcelaMixta");
                    if (oSubNode != null) m_nMixtParcelFeature = Convert.ToInt32(oSubNode.Value);
                }
                else if (oContext == ePersistencyContext.Local)
                {
                    string sMunicipalityName = "";
                    oSubNode = oControllerNode.SelectSingleNode("./MunicipioSeleccionado");
                    if (oSubNode != null)
                    {
                        sMunicipalityName=oSubNode.Value;
                        // The string overload only selects the matching entry in the
                        // municipalities combo by text; it does not set m_oSelectedMunicipality
                        // itself.
                        SelectMunicipality(sMunicipalityName);
                    }
                   
                    oSubNode = oControllerNode.SelectSingleNode("./Croquis");
                    if (oSubNode != null)
                    {

                        List<cAltavanSketchInfo> lInfo = new List<cAltavanSketchInfo>();
                        // If deserialisation yields something that is not a
                        // List<cAltavanSketchInfo>, the empty list is kept.
                        lInfo = XmlSerializer.DeSerialize(oSubNode) as List<cAltavanSketchInfo> ?? lInfo;
                        foreach (cAltavanSketchInfo oInfo in lInfo)
                        {
                        }

                    }

                }

            }

        }
        // guardado
        public override string SaveToXML(ePersistencyContext oContext)
        {
            // Only the local context gets the selected municipality and sketch info appended;
            // other contexts return the base XML unchanged.
            string sXML= base.SaveToXML(oContext);
            if (oContext == ePersistencyContext.Local )
            {
                // cargamos el xml completo para incrustar los croquis correctamente
                XmlDocument oXml = new XmlDocument();
                // If the base XML does not parse, the document stays empty and a fresh
                // ControladorExtracción node is created below.
                try
                {
                    oXml.LoadXml(sXML);
                }
                catch { }

                // The first node of the parsed base XML is used as the parent for the nodes added
                // here.
                XmlNode oNode = oXml.FirstChild;
                if (oNode == null) oNode = XmlUtils.AddNode(oXml, "ControladorExtracción");


                // añadimos el municipio seleccionado
                if (m_oSelectedMunicipality != null)
                {
                    string sMunicipalityName = "";
                    // The municipality is saved by name, and LoadFromXML restores it by selecting
                    // the combo entry with that name.
                    sMunicipalityName = GetMunicipalityName(m_oSelectedMunicipality);
                    XmlUtils.AddNode(oNode, "MunicipioSeleccionado", sMunicipalityName);
                }


                // Guardamos los documentos de tipo Croquis
                List<cAltavanSketchInfo> lInfo = new List<cAltavanSketchInfo>();
                // Collects the info of every sketch document whose tag has an entry under this
                // controller's Id; documents without a tag or entry are skipped.
                foreach (cDocument oDocument in m_mSketchesDocuments.Values)
                {
                    
                    cSketchTag oTag = GetSketchTag(oDocument);
                    if (oTag != null)
                    {
                        cAltavanSketchInfo oInfo = oTag.GetTag(Id.ToString()) as cAltavanSketchInfo;
                        if (oInfo != null) lInfo.Add(oInfo);
                    }
                }
                // Serialized under "Croquis", the node name LoadFromXML deserialises from.
                string sInfo = XmlSerializer.Serialize(lInfo, "Croquis");
                XmlUtils.AddBranch(oNode, sInfo);

               sXML = oXml.OuterXml;
            }

            return sXML;
        }

        // inicialización
        public override bool Init(IApplication oApplication, cCroquisEditor oCroquisEditor)
        {
            // The base result is returned, but the map events and the catalog are set up whatever
            // it is.
            bool bSucceeded = base.Init(oApplication, oCroquisEditor);
            
            MapWindow.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(this.MapWindow_OnChangeUserTool);
            MapWindow.MouseClick += new MouseEventHandler(MapWindow_MouseClick);
            MapWindow.MouseMove += new MouseEventHandler(MapWindow_MouseMove);
            MapWindow.MouseLeave += new EventHandler(MapWindow_MouseLeave);

            MapWindow.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements);
            MapWindow.OnSearchedElements += new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements);
            // The post-render hook is where the selected municipality and parcel outlines are
            // drawn.
            MapWindow.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(Workspace_OnAfterRenderWorkspace);

            // catastro
            
            try
            {
                // Any failure to open the catalog leaves it null, and GetCadastryFileElements then
                // keeps each element's raw feature id.
                m_oCadastryCatalog = new cEcfConfiguration(m_sCadastryCatalog);
            }
            catch
            {
                m_oCadastryCatalog = null;
            }

            // reparcelation
            m_oReparcelationController = new cAltavanReparcelationController();
            // The reparcelation controller is created fresh on each Init and registered with the
            // editor.
            this.CroquisEditor.RegisterCustomController(m_oReparcelationController);


            // registramos el tag en la herramienta de extracción
            AltavanExtractionTag = new cAltavanExtractionController.cAltavanExtractionTag();
            
            return bSucceeded;
        }

        // destroy
        public override void Destroy()
        {
            base.Destroy();
            // The base is destroyed first; this only drops the reference to the reparcelation
            // controller.
            m_oReparcelationController = null;
        }

        // atención a comandos
        public override void ExecuteCommand(cCommand oCommand, Object oData)
        {

            // Commands are matched by Id and then by parent combo, so BuildCommandList must have
            // created every command field before any command arrives.
            if (oCommand.Id == m_oExtractCommand.Id)
            {
                ExtractParcel(m_oSelectedParcel);
            }
            else if (oCommand.Id == m_oSelectMunicipalityCommand.Id)
            {
                // The Tag holds the user tool id made in BuildCommandList; switching to it lets
                // the mouse handlers react to clicks with this tool.
                MapWindow.UserTool = (eUserToolTypes)m_oSelectMunicipalityCommand.Tag;
            }
            else if (oCommand.Id == m_oHighlightMunicipalityCommand.Id)
            {
                // Toggling only changes what Workspace_OnAfterRenderWorkspace draws, so a refresh
                // is needed to repaint.
                m_oHighlightMunicipalityCommand.Checked = !m_oHighlightMunicipalityCommand.Checked;
                MapWindow.Refresh();
            }
            else if (oCommand.Id == m_oCenterMunicipalityCommand.Id)
            {
                // Does nothing without a selected municipality; otherwise fits the camera to its
                // extent.
                if (m_oSelectedMunicipality != null)
                {
                    MapWindow.Camera.FitExtent(m_oSelectedMunicipality.Extent);
                    MapWindow.Refresh();
                }
            }
            else if (oCommand.Id == m_oSelectParcelCommand.Id)
            {
                MapWindow.UserTool = (eUserToolTypes)m_oSelectParcelCommand.Tag;
            }
            else if (oCommand.Id == m_oHighlightParcelCommand.Id)
            {
                m_oHighlightParcelCommand.Checked = !m_oHighlightParcelCommand.Checked;
                MapWindow.Refresh();
            }
            else if (oCommand.Id == m_oCenterParcelCommand.Id)
            {
                if (m_oSelectedParcel != null)
                {
                    MapWindow.Camera.FitExtent(m_oSelectedParcel.Extent);
                    MapWindow.Refresh();
                }
            }
            else if (oCommand.Parent == m_oMunicipalitiesCommand)
            {
                // The polygon list is emptied first; LoadMunicipality refills it for the new
                // municipality.
                m_oPolygonsCommand.Clear();
               
                cElement oMunElement = oCommand.Tag as cElement;
                if (oMunElement != null)
                {
                   
                    SelectMunicipality(oMunElement);
                  
                }

            }
            else if (oCommand.Parent == m_oParcelsCommand)
            {
                // Parcel combo entries carry their parcel element in Tag.
                cElement oParElement = oCommand.Tag as cElement;
                if (oParElement != null)
                    SelectParcel(oParElement);

            }
            else if (oCommand.Parent == m_oPolygonsCommand)
            {
                // A polygon is only handled while a named municipality is selected.
                var munName = GetMunicipalityName(this.m_oSelectedMunicipality);
                
                if (munName != "")
                {
                    var munId = GetMunicipalityId(this.m_oSelectedMunicipality);
                    // Entry text is the polygon id, for example "7", so it converts straight to
                    // the pol key used in the database.
                    var polId = Convert.ToInt32(this.m_oPolygonsCommand.Commands[this.m_oPolygonsCommand.SelectedIndex].Text);
                    var currentDGN=GetDGNName(munId, polId);
                    // Several polygons may share one DGN; for example if polygons 1 and 2 both map
                    // to the same nomdib, switching between them does not reload the layer.
                    if (currentDGN != m_lastDGN)
                    {
                        LoadPoligonParcels(currentDGN, munId, munName);
                        m_lastDGN = currentDGN;
                    }
                    // Marking a polygon as chosen enables the parcel combo on the following
                    // RefreshGUI.
                    m_polSelected = true;
                    RefreshGUI();

                }
               
            }
            else if (oCommand.Id == m_oParcelExtractorCommand.Id)
            {
                try
                {
                    // Any exception while showing the dialog replaces it with a new instance,
                    // which is only shown on the next invocation.
                    m_oSearchParcelForm.Show(CroquisEditor.DockPanel);
                    m_oSearchParcelForm.Focus();
                    HideProgressBar();
                }
                catch
                {
                    m_oSearchParcelForm = new cSearchParcel(this);
                }
                HideProgressBar();
            }
           
            
        }

        // eventos del mapa
        private void MapWindow_OnChangeUserTool(eUserToolTypes eUserTool)
        {
            // Each tool command is checked exactly when its tool id matches the active map tool.
            int nUserTool = (int)eUserTool;
            m_oSelectMunicipalityCommand.Checked = nUserTool == (int)m_oSelectMunicipalityCommand.Tag;
            m_oSelectParcelCommand.Checked = nUserTool == (int)m_oSelectParcelCommand.Tag;
        }

        private void MapWindow_MouseClick(object sender, MouseEventArgs e)
        {
            // A click with the municipality tool selects the municipality under the point; one
            // without DGN data becomes null, which clears the selection and unloads the current
            // layer.
            if ((int)MapWindow.UserTool == (int)m_oSelectMunicipalityCommand.Tag)
            {
                tPoint3D oMapPoint = MapWindow.ToMapPoint(e.X, e.Y);
                cElement oElement = GetMunicipalityElement(oMapPoint);
                if (!IsMunicipalityDataAvailable(oElement))
                    oElement = null;
                   
                SelectMunicipality(oElement);
            }
            else if ((int)MapWindow.UserTool == (int)m_oSelectParcelCommand.Tag)
            {
                tPoint3D oMapPoint = MapWindow.ToMapPoint(e.X, e.Y);
                // Clicks outside every loaded parcel leave the parcel selection as it was.
                cElement oElement = GetParcelElement(oMapPoint);
                if (oElement != null)
                {
                    SelectParcel(oElement);
                }
            }
        }
        private void MapWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip shows the name under the pointer, offset by the cursor size so the
            // cursor does not hide it.
            if ((int)MapWindow.UserTool == (int)m_oSelectMunicipalityCommand.Tag)
            {
                string sTooltip = "";
                tPoint3D oMapPoint = MapWindow.ToMapPoint(e.X, e.Y);
                cElement oElement = GetMunicipalityElement(oMapPoint);
                if (oElement != null)
                    sTooltip = GetMunicipalityName(oElement);

                if (sTooltip != "")
                {
                    // The combo only holds municipalities with data, so a name missing from it
                    // gets the localized "WithoutData" suffix.
                    if (!m_oMunicipalitiesCommand.ContainsCommandByText(sTooltip))
                        sTooltip += " - (" + ResourceHelper.GetString("WithoutData") + ")";
                    m_oToolTip.Show(sTooltip, MapWindow, e.X + Cursor.Current.Size.Width, e.Y + Cursor.Current.Size.Height);
                }
                else
                    m_oToolTip.Hide(MapWindow);
            }
            // The two tool ids come from separate MakeUserToolID calls, so at most one of these
            // branches is expected to match.
            if ((int)MapWindow.UserTool == (int)m_oSelectParcelCommand.Tag)
            {
                string sTooltip = "";
                tPoint3D oMapPoint = MapWindow.ToMapPoint(e.X, e.Y);
                cElement oElement = GetParcelElement(oMapPoint);
                if (oElement!=null)
                    sTooltip= GetParcelName(oElement);

                if (sTooltip != "") 
                    m_oToolTip.Show(sTooltip, MapWindow, e.X + Cursor.Current.Size.Width, e.Y + Cursor.Current.Size.Height);
                else
                    m_oToolTip.Hide(MapWindow);
            }
        }
        private void MapWindow_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the map hides the tooltip so it does not linger after the last move.
            m_oToolTip.Hide(MapWindow);
        }

        private void MapWindow_OnSearchedElements(IMemRecordset oRecordset)
        {
        }

        private void MapWindow_OnSelectedElements(IMemRecordset[] pRecordsets)
        {
        }

        /// <summary>
        /// Runs after every workspace render; the parcel is drawn after the municipality so its
        /// outline lies on top.
        /// </summary>
        private void Workspace_OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            if (m_oSelectedMunicipality != null && m_oHighlightMunicipalityCommand.Checked)
                MapWindow.Workspace.Render(m_oSelectedMunicipality, m_oSelectedMunicipalitySymbolPol);

            if (m_oSelectedParcel != null && m_oHighlightParcelCommand.Checked)
                MapWindow.Workspace.Render(m_oSelectedParcel, m_oSelectedParcelSymbolPol);

        }

        #region EVENTOS DE COMANDOS

        private void m_oSelectMunicipalityCommand_CheckedChanged(object sender, EventArgs e)
        {
            // Status hint shown only when the tool becomes checked, not when it is unchecked.
            if (m_oSelectMunicipalityCommand.Checked)
                SetStatusText("Extractor de Croquis. Carga de datos: Seleccione un municipio ...");
        }
        private void m_oSelectParcelCommand_CheckedChanged(object sender, EventArgs e)
        {
            if (m_oSelectParcelCommand.Checked)
                SetStatusText("Extractor de Croquis: Seleccione una Parcela ...");
        }
        private void m_oParcelFinder_FormClosed(object sender, FormClosedEventArgs e)
        {
            RefreshGUI();
        }

        // cuando un municipio termina de cargar hay que sustituir el tema
        private void m_oMunicipalitiesLayer_OnLoadedElement(cGisFile oGisFile, cElement oElement)
        {
            // Each element read from the municipalities file is reassigned to one fixed feature
            // id, so every municipality takes the same feature in the layer.
            oGisFile.ChangeFeature(oElement, 2311);
        }

        private void m_oCurrentMunicipalityLayer_OnLoadedFeature(c3dFeatureFile oFeatureFile, cMapFeature oFeature)
        {
            // Feature descriptions become "<catalog id> - <catalog description>"; without a
            // catalog or a matching feature they are left unchanged.
            if (m_oCadastryCatalog != null)
            {
                cEcfConfiguration.cFeature oCFeature = m_oCadastryCatalog.GetFeature(oFeature.Id);
                if (oCFeature != null)  
                    oFeature.Description = oCFeature.id + " - " + oCFeature.Description; 
              
            }
 
        }

        #endregion


        #region PROPIEDADES y TAGS
        // propiedades 
        //===================================

        // Extracted sketches : devolvemos la información para un documento específico
        public cAltavanSketchInfo GetSketchInfo(c3dWorkspace oWorkspace)
        {
            // Returns null when the workspace has no sketch tag or the tag has no entry under this
            // controller's Id.
            cAltavanSketchInfo oInfo = null;

            cSketchTag oTag = GetSketchTag(oWorkspace);
            if (oTag != null)
                oInfo = oTag.GetTag(Id.ToString()) as cAltavanSketchInfo;

            return oInfo;
        }
        public void SetSketchInfo(c3dWorkspace oWorkspace, cAltavanSketchInfo oInfo)
        {
            // Does nothing when the workspace has no sketch tag.
            cSketchTag oTag = GetSketchTag(oWorkspace);
            if (oTag != null)
                oTag.SetTag(Id.ToString(), oInfo);
        }
        #endregion

        /// <summary>
        /// Returns null when there is no ExtractionTag or its info is not a cAltavanExtractionTag.
        /// </summary>
        protected cAltavanExtractionTag AltavanExtractionTag
        {
            get
            {
                if (ExtractionTag == null) return null;
                return ExtractionTag.GetInfo() as cAltavanExtractionTag;
            }
            set
            {
                if (ExtractionTag != null)
                    ExtractionTag.SetInfo(value);
            }
        }


        #region INICIALIZACIÓN y GUI

        protected override void SetExistingDocument(cDocument oDocument)
        {
            // The base sets m_oDocument; its workspace then gets the same layers and commands a
            // new workspace would get.
            base.SetExistingDocument(oDocument);

            if (m_oDocument != null)
            {
                c3dWorkspace oWorkspace = m_oDocument.Workspace;
                CreatingWorkspace(ref oWorkspace);

                cAltavanExtractionTag oTag = AltavanExtractionTag;
            }
        }


        // carga de las capas del mapa
        protected override void CreatingWorkspace(ref c3dWorkspace oWorkspace)
        {
            // The working workspace uses the configured map SRS; cadastral data and rasters are
            // given their own SRS on their layers.
            oWorkspace.SRS = m_nSRS;


            // raster
            if (m_sRasterUniverse != "" && m_oRasterLayer == null)
            {
                m_oRasterLayer = new c3dTerrain();
                 m_oRasterLayer.SRS=m_nRasterSRS;
                 if (m_oRasterLayer.Open(m_sRasterUniverse, true, oWorkspace))
                {
                    m_oRasterLayer.Temporary = true;
                    m_oRasterLayer.Name = m_sRasterName;
                    oWorkspace.Objects.Add(m_oRasterLayer);
                }
                else
                    m_oRasterLayer = null;
            }

            // municipios
            if (m_oMunicipalitiesLayer == null)
            {
                m_oMunicipalitiesLayer = new c3dFeatureFile();
                m_oMunicipalitiesLayer.SRS = m_nSRS;
                cGisFile oGisFile = new cGisFile();

                if (oGisFile.Open(m_sMunicipalitiesFileName, true,true))
                {
                    // The handler is attached before the layer opens so it runs for each element
                    // as it loads.
                    oGisFile.OnLoadedElement += new cGisFile.LoadedElementEventHandler(m_oMunicipalitiesLayer_OnLoadedElement);
                    m_oMunicipalitiesLayer.Open(oGisFile, oWorkspace, m_sMunicipalitiesSymbologyFile);
                    m_oMunicipalitiesLayer.Temporary = true;
                    m_oMunicipalitiesLayer.Name = ResourceHelper.GetString("Municipalities");
                    oWorkspace.Objects.Add(m_oMunicipalitiesLayer);
                }
            }

            // Commands are rebuilt after the layers exist because the municipality combo is filled
            // from the municipalities layer.
            BuildCommandList();
        }

        protected override void RefreshGUI()
        {
            base.RefreshGUI();

            // The polygon combo and the parcel tools need a municipality, the parcel combo needs a
            // chosen polygon, and centring or extracting needs a selected parcel.
            m_oFindCommand.Enabled = (m_oSelectedMunicipality != null);

            m_oCenterMunicipalityCommand.Enabled = (m_oSelectedMunicipality != null);
            m_oPolygonsCommand.Enabled = (m_oSelectedMunicipality != null);
            m_oParcelsCommand.Enabled = m_polSelected;

            m_oSelectParcelCommand.Enabled = (m_oSelectedMunicipality != null);
            m_oHighlightParcelCommand.Enabled = (m_oSelectedMunicipality != null); 
            m_oCenterParcelCommand.Enabled = (m_oSelectedParcel != null);


            m_oExtractCommand.Enabled = (m_oSelectedParcel != null);

        }

        protected override void BuildCommandList()
        {
            base.BuildCommandList();

            // A new combo is built on each call; only non-deleted municipalities with geometry and
            // a data folder with DGN files are listed.
            m_oMunicipalitiesCommand = new cCommandCombo(this);

            cGisFile oFile = m_oMunicipalitiesLayer.GetGisFile();
            for (int i = 0; i < oFile.FeatureCursor.NumElements; i++)
            {
                cElement oElement = oFile.FeatureCursor.GetElement(i);
                if (oElement != null && oElement.Geometry != null && !oElement.HasFlagState(eGeometryStates.Deleted))
                {
                    if (IsMunicipalityDataAvailable(oElement))
                    {   
                        // Entry text is the municipality name, which SelectMunicipality later uses
                        // to select the entry again.
                        cCommand oCommand = m_oMunicipalitiesCommand.AddCommand((string)oElement.GetProperty(m_sMunicipalitiesNameField).Value);
                        oCommand.Tag = oElement;
                    }
                }
            }
            // Sorting by name makes the combo alphabetical regardless of the file order.
            m_oMunicipalitiesCommand.SortByName();

            m_lCommands.Add(new cCommandLabel("Mun :"));
            m_lCommands.Add(m_oMunicipalitiesCommand);

            m_oSelectMunicipalityCommand = new cCommand(this);
            m_oSelectMunicipalityCommand.Text = ResourceHelper.GetString("SelectMunicipality");
            m_oSelectMunicipalityCommand.Image = Resources.SelectClick;
            // MakeUserToolID supplies a tool id that is stored in Tag and compared against
            // MapWindow.UserTool in the mouse handlers.
            m_oSelectMunicipalityCommand.Tag = (int)cMapWndCtrl.MakeUserToolID();
            m_oSelectMunicipalityCommand.CheckedChanged += new EventHandler(m_oSelectMunicipalityCommand_CheckedChanged);

            m_lCommands.Add(m_oSelectMunicipalityCommand);

            m_oHighlightMunicipalityCommand = new cCommand(this);
            m_oHighlightMunicipalityCommand.Text = ResourceHelper.GetString("HighlightMunicipality");
            m_oHighlightMunicipalityCommand.Image = Resources.HighLightSmall;
            // Not added to m_lCommands; starting checked means the selected municipality is
            // outlined by default.
            m_oHighlightMunicipalityCommand.Checked = true;

            m_oCenterMunicipalityCommand = new cCommand(this);
            m_oCenterMunicipalityCommand.Text = ResourceHelper.GetString("CenterMunicipality");
            m_oCenterMunicipalityCommand.Image = Resources.centerView;
            m_oCenterMunicipalityCommand.Enabled = (m_oSelectedMunicipality != null);
            m_lCommands.Add(m_oCenterMunicipalityCommand);
            m_lCommands.Add(new cCommandSeparator());

            // Built empty here; LoadMunicipality fills it with polygon ids.
            m_oPolygonsCommand = new cCommandCombo(this);

            m_oPolygonsCommand.SortByName();
            m_lCommands.Add(new cCommandLabel("Pol :"));
            m_lCommands.Add(m_oPolygonsCommand);
            m_lCommands.Add(new cCommandSeparator());

            m_oParcelsCommand = new cCommandCombo(this);
            m_lCommands.Add(new cCommandLabel("Par :"));
            m_lCommands.Add(m_oParcelsCommand);

            m_oSelectParcelCommand = new cCommand(this);
            m_oSelectParcelCommand.Text = ResourceHelper.GetString("SelectParcel");
            m_oSelectParcelCommand.Image = Resources.SelectClick;
            m_oSelectParcelCommand.Tag = (int)cMapWndCtrl.MakeUserToolID();
            m_oSelectParcelCommand.CheckedChanged += new EventHandler(m_oSelectParcelCommand_CheckedChanged);
            m_lCommands.Add(m_oSelectParcelCommand);

            m_oHighlightParcelCommand = new cCommand(this);
            m_oHighlightParcelCommand.Text = ResourceHelper.GetString("HighlightParcel");
            m_oHighlightParcelCommand.Image = Resources.HighLightSmall;
            // Like the municipality highlight, this starts checked and is not added to
            // m_lCommands.
            m_oHighlightParcelCommand.Checked = true;

            m_oCenterParcelCommand = new cCommand(this);
            m_oCenterParcelCommand.Text = ResourceHelper.GetString("CenterParcel");
            m_oCenterParcelCommand.Image = Resources.centerView;
            m_oCenterParcelCommand.Enabled = (m_oSelectedMunicipality != null);
            m_lCommands.Add(m_oCenterParcelCommand);
            m_lCommands.Add(new cCommandSeparator());


            // Not added to m_lCommands; RefreshGUI only updates its enabled state.
            m_oFindCommand = new cCommand(this);
            m_oFindCommand.Text = ResourceHelper.GetString("FindParcel");
            m_oFindCommand.Image = Resources.search;

            m_oExtractCommand = new cCommand(this);
            m_oExtractCommand.Text = ResourceHelper.GetString("ExtractParcel");
            m_oExtractCommand.Image = Resources.extract;
            m_lCommands.Add(m_oExtractCommand);
            m_lCommands.Add(new cCommandSeparator());

            // Shares its text with the extract command but opens the parcel search dialog instead.
            m_oParcelExtractorCommand = new cCommand(this);
            m_oParcelExtractorCommand.Text = ResourceHelper.GetString("ExtractParcel");
            m_oParcelExtractorCommand.Image = Resources.search;
            m_lCommands.Add(m_oParcelExtractorCommand);

            // Sets initial enabled states from the current selection.
            RefreshGUI();
        }

        // cargar los datos de un municipio
        private void LoadMunicipality(cElement oMunElement)
        {
            try
            {
                // The previous municipality's layer is detached from events, removed from the map
                // and closed before anything new is loaded.
                if (m_oCurrentMunicipalityLayer != null)
                {
                    m_oCurrentMunicipalityLayer.OnLoadedFeature -= new c3dFeatureFile.LoadedFeatureEventHandler(m_oCurrentMunicipalityLayer_OnLoadedFeature);

                    MapWindow.Workspace.Objects.Remove(m_oCurrentMunicipalityLayer);
                    m_oCurrentMunicipalityLayer.Close();
                    m_oCurrentMunicipalityLayer = null;
                    // Clearing m_lastDGN ensures the next polygon choice reloads even if its DGN
                    // name matches the old one.
                    m_lastDGN = "";
                    m_oPolygonsCommand.Clear();

                }
                if (oMunElement != null)
                {
                    string sMunName = (string)oMunElement.GetProperty(m_sMunicipalitiesNameField).Value;
                    string sInputDataPath = GetMunicipalityInputDataPath(oMunElement);
                  
                    // The DGN file list is only used to size the progress bar: one step per file
                    // plus one.
                    List<string> list = FileUtils.GetFileNames(sInputDataPath, "*.dgn", false);

                    SetProgressBarSteps(list.Count + 1);
                    m_oPolygonsCommand.Clear();
                    
                    SetNextProgressBarStep();



                    int munId = GetMunicipalityId(oMunElement);
                    List<String> polygonLst = new List<string>();
                    // Polygon ids come from the polygon database by municipality id, not from the
                    // files on disk.
                    polygonLst = Loadpolygons(munId);
                    m_oPolygonsCommand.Clear();

                    foreach (String pol in polygonLst)
                    {
                        
                        m_oPolygonsCommand.AddCommand(pol);
                    }
                   
                    m_oPolygonsCommand.NotifyCommandChanged();
                    m_oParcelsCommand.Clear();
                    // No polygon is chosen yet, so the parcel combo is disabled until one is.
                    m_polSelected = false;

                    // Comprobamos si hay un solo DGN para cargar las parcelas en estricto orden
                    string dgnFile = "";
                    // When every polygon maps to the same DGN, it is loaded at once and the first
                    // polygon is selected; for example polygons 1, 2 and 3 all stored with one
                    // nomdib load that one file.
                    if (SingleDGN(munId, out dgnFile))
                    {

                        LoadPoligonParcels(dgnFile, munId, GetMunicipalityName(oMunElement));
                        this.m_oPolygonsCommand.SelectCommandByText(m_oPolygonsCommand.Commands[0].Text);
                        m_polSelected = true;
                    }



                }
                else
                {
                    // With no municipality only a repaint is needed, since the old layer has
                    // already been removed.
                    MapWindow.Refresh();
                }

                m_oPolygonsCommand.NotifyCommandChanged();

            }
            catch (Exception oException)
            {

            }
        }

        /// <summary>
        /// Runs one database query per polygon entry and stops at the first name that differs from
        /// the first one found.
        /// </summary>
        private bool SingleDGN(int munId, out string dgnFile)
        {
            dgnFile = "";
            
           for (int i = 0; i < m_oPolygonsCommand.Commands.Count; i++)
           {
               int polId = int.Parse(m_oPolygonsCommand.Commands[i].Text);
               if (dgnFile == "")
               {
                   dgnFile=GetDGNName(munId,polId);
               }
               else if (GetDGNName(munId,polId)!=dgnFile)
               {
                   return false;
               }

            }
            // Recording the name prevents ExecuteCommand from reloading the same file when a
            // polygon is then picked.
            m_lastDGN = dgnFile;
            return true;
            
        }

        // La BBDD de polígonos (BbbddDgnsPol/BBDD): una cadena con DSN= va por ODBC; si no, OLE DB.
        private DbConnection GetPolygonsConnection()
        {
            // The check is case-insensitive and matches "DSN=" anywhere in the string.
            if (m_sBbddPolygons.ToUpper().IndexOf("DSN=") != -1)
                return new OdbcConnection(m_sBbddPolygons);
            return DataBaseUtils.OleDb.GetConnection(m_sBbddPolygons);
        }

        /// <summary>
        /// Returns the pol values for the municipality as strings in reader order, or an empty list
        /// when no database is configured.
        /// </summary>
        private List<String> Loadpolygons(int idMun)
        {
            List<String> result = new List<String>();
            if (this.m_sBbddPolygons != "")
            {

                DbConnection conObj = GetPolygonsConnection();
                DbCommand cmd = conObj.CreateCommand();
                conObj.Open();
                // The "?" placeholder is positional under both OLE DB and ODBC, so parameters must
                // be added in placeholder order.
                string strSQL = "SELECT pol FROM " +this.m_sTablePolygons + " WHERE codmun=?";
                cmd.CommandText = strSQL;
                DbParameter oMunParam = cmd.CreateParameter();
                oMunParam.Value = idMun;
                cmd.Parameters.Add(oMunParam);
                DbDataReader myReader = cmd.ExecuteReader();
                while (myReader.Read())
                {
                    result.Add(myReader.GetValue(0).ToString());
                }

                myReader.Close();
                myReader = null;
                cmd = null;
                conObj.Close();
                conObj = null;

            }
            return result;
        }




        /// <summary>
        /// Returns nomdib from the first matching row, or "" when no row matches.
        /// </summary>
        private string GetDGNName(int idMun, int idPol)
        {
            string result = "";

            DbConnection conObj = GetPolygonsConnection();
            DbCommand cmd = conObj.CreateCommand();
            conObj.Open();

            // Parameters are positional: codmun is added before pol to match the placeholder
            // order.
            cmd.CommandText = "SELECT nomdib FROM " + this.m_sTablePolygons + " WHERE codmun= ? AND pol= ?";
            DbParameter oMunParam = cmd.CreateParameter();
            oMunParam.Value = idMun;
            cmd.Parameters.Add(oMunParam);
            DbParameter oPolParam = cmd.CreateParameter();
            oPolParam.Value = idPol;
            cmd.Parameters.Add(oPolParam);
            DbDataReader myReader = cmd.ExecuteReader();
            if (myReader.Read())
            {
                result = myReader.GetValue(0).ToString();
            }

            myReader.Close();
            myReader = null;
            cmd = null;
            conObj.Close();
            conObj = null;
            
            return result;
        }

        /// <summary>
        /// For example municipality 7 gives "D007LM.DGN", the limits file read together with each
        /// polygon DGN.
        /// </summary>
        private string GetDGNLimitsName(int idMun)
        {
            return "D" + idMun.ToString("000") + "LM.DGN";
        }

        /// <summary>
        /// Reads one DGN and returns copies of the elements that are parcels or features listed in
        /// m_oExtractionInfo; the parcels list holds the same instances as the element list.
        /// </summary>
        private void GetCadastryFileElements(string fileName, out cElements oElements, out cElements oParcels)
        {
            oElements = new cElements();
            oParcels = new cElements();
            Cursor oCursor = MapWindow.Cursor;
            // The wait cursor and progress bar cover the file read; the previous cursor is
            // restored afterwards.
            MapWindow.Cursor = Cursors.WaitCursor;
            ShowProgressBar(10);

            cGisFile oDGN = new cGisFile();

            oDGN.Open(fileName, true, false);

            foreach (cElement oElement in oDGN.FeatureCursor)
            {
                if (oElement != null && oElement.Geometry != null && !oElement.HasFlagState(eGeometryStates.Deleted))
                {
                    // Without a catalog the element keeps its own feature id; with one, elements
                    // the catalog cannot classify get 0.
                    int nFeature = oElement.idFeature;
                    if (m_oCadastryCatalog != null)
                    {
                        cEcfConfiguration.cFeature oFeature = m_oCadastryCatalog.GetFeature(oElement, oDGN);
                        if (oFeature != null)
                            nFeature = oFeature.id;
                        else
                            nFeature = 0;
                    }

                    // An element is a parcel when its feature matches any of the three configured
                    // parcel feature ids.
                    bool bIsParcel = (nFeature == m_nRusticParcelFeature ||
                                        nFeature == m_nUrbanParcelFeature ||
                                        nFeature == m_nMixtParcelFeature);

                    if (bIsParcel || m_oExtractionInfo.ContainsFeature(nFeature))
                    {
                        // Copies are taken so the elements stay usable after the DGN is closed.
                        cElement oNewElement = oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                        oNewElement.idFeature = nFeature;
                        oNewElement.GetProperty("feature").Value = nFeature;
                        // Ids are sequential positions in the result list: 0, 1, 2 and so on.
                        oNewElement.id = oElements.Count; ;
                        oElements.Add(oNewElement);

                        if (bIsParcel)
                            oParcels.Add(oNewElement);
                    }
                }
            }
            oDGN.Close();
            SetNextProgressBarStep();
            MapWindow.Cursor = oCursor;
        }

        private void LoadPoligonParcels(string fileName, int nMunId, string sMunName)
        {
           
            

            // The old layer is removed from the map before its replacement is built from the new
            // DGN.
            MapWindow.Workspace.Objects.Remove(m_oCurrentMunicipalityLayer);
            m_oParcels.Clear();
            // Clearing the parcel selection also clears its highlight and disables the
            // parcel-dependent commands.
            SelectParcel(null);
            m_oParcelsCommand.Clear();


            string sInputDataPath = GetMunicipalityInputDataPath(m_oSelectedMunicipality);

            cElements oElements;
            cElements oParcels;
            // The polygon DGN supplies the selectable parcels; the limits DGN only adds drawn
            // elements.
            GetCadastryFileElements(sInputDataPath + "\\" + fileName, out  oElements, out oParcels);

            cElements oLimitsElements;
            cElements oLimitsParcels;
            GetCadastryFileElements(sInputDataPath + "\\" + GetDGNLimitsName(nMunId), out oLimitsElements, out oLimitsParcels);
            oElements.AddRange(oLimitsElements);
            // No se guardan en m_oParcel pero sí en m_oCurrentMunicipalityLayer

            m_oParcels = oParcels;
            foreach (cElement oPar in m_oParcels)
            {
                string sParcelName = GetParcelName(oPar);
                // Entry names look like "07 - 0123 (U)", the same format SelectParcel parses back.
                cCommand oCommand = m_oParcelsCommand.AddCommand(sParcelName);
                oCommand.Tag = oPar;
            }


            m_oCurrentMunicipalityLayer = new c3dFeatureFile();
            // Attached before Open so every feature gets its catalog description as it loads.
            m_oCurrentMunicipalityLayer.OnLoadedFeature += new c3dFeatureFile.LoadedFeatureEventHandler(m_oCurrentMunicipalityLayer_OnLoadedFeature);

            m_oCurrentMunicipalityLayer.Name = sMunName;
            // The layer keeps cadastral coordinates; the workspace transforms them for display.
            m_oCurrentMunicipalityLayer.SRS = m_nCadastrySRS;

            m_oCurrentMunicipalityLayer.Open(oElements, true, MapWindow.Workspace);
            MapWindow.Workspace.Objects.Add(m_oCurrentMunicipalityLayer);
            MapWindow.Invalidate(true);
            HideProgressBar();
            SetStatusText("Carga de  " + sMunName + " finalizada.");
            // Sorted after all entries are added, then the combo is told to refresh.
            m_oParcelsCommand.SortByName();
            m_oParcelsCommand.NotifyCommandChanged();
        }

        #endregion



        #region SELECCIÓN DE MUNICIPIO

        // seleccionar un municipio del fichero de municipios
        private void SelectMunicipality(cElement oMunElement)
        {

            // Reselecting the current municipality, or null twice, returns early and reloads
            // nothing.
            if (oMunElement == m_oSelectedMunicipality)
                return;

            m_oSelectedMunicipality = oMunElement;
            if (m_oSelectedMunicipality != null)
            {
                string sMunName = (string)oMunElement.GetProperty(m_sMunicipalitiesNameField).Value;
                // lo seleccionamos
                m_oMunicipalitiesCommand.SelectCommandByText(sMunName);
               
            }
            // Passing null removes the current municipality layer without loading another.
            LoadMunicipality(m_oSelectedMunicipality);
            MapWindow.Refresh();

            RefreshGUI();
        }
        private void SelectMunicipality(string sMunName)
        {
            m_oMunicipalitiesCommand.SelectCommandByText(sMunName);
        }

        /// <summary>
        /// For example id 7 gives m_sCadastryPath + "\D007".
        /// </summary>
        private string GetMunicipalityInputDataPath(cElement oMunElement)
        {
            int nId = GetMunicipalityId(oMunElement);
            return m_sCadastryPath + "\\D" + nId.ToString("000");
        }
        /// <summary>
        /// Data is available when the folder holds at least one .dgn file; any exception while
        /// counting leaves the count 0, so the answer is false.
        /// </summary>
        private bool IsMunicipalityDataAvailable(cElement oMunElement)
        {
            if (oMunElement == null)
                return false;

            string sOuput = GetMunicipalityInputDataPath(oMunElement);

            int nCount = 0;
            try
            {
                nCount = FileUtils.GetFileCount(sOuput, "*.dgn", false);
            }
            catch
            {
                // han dado el error al cerrar el programa y detectar movimientos d eratón
            }
            return (nCount>0);
        }

        private cElement GetMunicipalityElement(tPoint3D oMapPoint)
        {
            cElement oFound = null;

            if (m_oMunicipalitiesLayer != null )
            {
                cGisFile oGisFile=m_oMunicipalitiesLayer.GetGisFile();

                // Municipalities containing the point are sorted by area and the first one is
                // returned; null when none contains it.
                cElements oElements = oGisFile.Search(oMapPoint, eSearchingModes.Within);
                if (oElements != null && oElements.Count > 0)
                {
                    oElements = oElements.SortByArea(true);
                    oFound = oElements[0];
                }
            }
            return oFound;
        }

        /// <summary>
        /// Scans every element of the municipalities file; when several share the id the last one
        /// wins, and null is returned when none match.
        /// </summary>
        private cElement GetMunicipalityElement(int oMunId)
        {
            cElement oFound = null;

          
            {
                cGisFile oGisFile = m_oMunicipalitiesLayer.GetGisFile();
                for(int i=0;i<oGisFile.FeatureCursor.NumElements;i++ )
                {
                    cElement oEnt = oGisFile.FeatureCursor.GetElement(i);
                    if (GetMunicipalityId(oEnt)==oMunId )
                        oFound = oEnt;
                }
                
            }
            return oFound;
        }

        private string GetMunicipalityName(cElement oElement)
        {
            string sName = "";
            if (oElement != null)
                sName = (string)oElement.GetProperty(m_sMunicipalitiesNameField).Value;

            return sName;
        }
        /// <summary>
        /// The id attribute is unboxed directly to int.
        /// </summary>
        private int GetMunicipalityId(cElement oMunElement)
        {
            return (int)oMunElement.GetProperty(m_sMunicipalitiesIdField).Value;
        }
        #endregion

        #region SELECCIÓN DE PARCELA

        /// <summary>
        /// Reselecting the same parcel returns early; passing null clears the selection and leaves
        /// the combos untouched.
        /// </summary>
        private void SelectParcel(cElement oParElement)
        {
            if (oParElement == m_oSelectedParcel)
                return;

            m_oSelectedParcel = oParElement;
            string sParName = GetParcelName(m_oSelectedParcel);
            if (sParName != "") 
            {
                // The polygon is parsed back from the name: "07 - 0123 (U)" gives "07 ", and
                // int.Parse turns that into 7, whose text "7" matches the polygon combo entry.
                string str = sParName.Substring(0, sParName.IndexOf('-'));
                this.m_oPolygonsCommand.SelectCommandByText(int.Parse(str).ToString());
                
                m_oParcelsCommand.SelectCommandByText(sParName);
            }
            MapWindow.Refresh();

            RefreshGUI();
        }

        private cElement GetParcelElement(tPoint3D oMapPoint)
        {
            cElement oFound = null;

            if(m_oParcels!=null )
            {
                // Only parcels of the loaded polygon are searched; the one picked is the first
                // after sorting by area.
                cElements oElements =m_oParcels.CheckSpatial(oMapPoint, eSearchingModes.Within);
                if (oElements != null && oElements.Count > 0)
                {
                    oElements = oElements.SortByArea(true);
                    oFound = oElements[0];
                }
            }
            return oFound;
        }

        /// <summary>
        /// The attributes array holds the type at index 1, the polygon at index 2 and the parcel at
        /// index 3; a missing or short array yields 0.
        /// </summary>
        private int GetParcelId(cElement oParElement)
        {
            int nId = 0;

            int[] oAttr = (int[])oParElement.GetProperty("attributes").Value;
            if (oAttr != null && oAttr.Length > 3)
                nId = oAttr[3];

            return nId;
        }
        private int GetPolygonId(cElement oParElement)
        {
            int nId = 0;

            int[] oAttr = (int[])oParElement.GetProperty("attributes").Value;
            if (oAttr != null && oAttr.Length >= 3)
                nId = oAttr[2];

            return nId;
        }
        private int GetParcelType(cElement oParElement)      
        {
            int nType = 0;

            int[] oAttr = (int[])oParElement.GetProperty("attributes").Value;
            if (oAttr != null && oAttr.Length >= 3)
                nType= oAttr[1];

            return nType;
        }
        /// <summary>
        /// For example type 1, polygon 7 and parcel 123 give "07 - 0123 (U)"; type 3 gives "R" and
        /// any other type "?".
        /// </summary>
        private string GetParcelName(cElement oParElement)
        {
            string sName = "";
            if (oParElement != null)
            {
                int nId=GetParcelId(oParElement);
                int nPolId=GetPolygonId(oParElement);
                int nType=GetParcelType(oParElement);

                string sType="?";
                if (nType==1) 
                    sType="U";
                else if (nType==3)
                    sType="R";

                sName = nPolId.ToString("00") + " - " + nId.ToString("0000") + " (" +sType+")";
            }
            return sName;
        }

        /// <summary>
        /// The parcel's municipality is found from its centroid, so the point must be in the
        /// municipalities layer's coordinates before searching.
        /// </summary>
        private int GetParcelMunicipality(cElement oParElement)
        {
            tPoint3D oPoint = oParElement.GetCentroid();

            // An untransformed centroid is projected from the cadastral SRS to the map SRS and
            // then through the workspace transform.
            if (!oParElement.HasFlagState(eGeometryStates.Transformed))
            {
                SystemConverter.TransformSRS(m_nCadastrySRS, m_nSRS, ref oPoint.x, ref oPoint.y, ref oPoint.z);
                oPoint = (tPoint3D)MapWindow.Workspace.ApplyTransform(oPoint);
            }

            cElement oMunElement = GetMunicipalityElement(oPoint);
            return GetMunicipalityId(oMunElement);
            
        }

        /// <summary>
        /// For example municipality 7, polygon 3 and parcel 45 give "00703" + "0045" + ".dgn", that
        /// is "007030045.dgn".
        /// </summary>
        private string GetParcelFileName(cElement oParElement)
        {
            int nMunId=GetParcelMunicipality(oParElement);
            int nPolId=GetPolygonId(oParElement);
            int nId = GetParcelId(oParElement);

            string sName =  nMunId.ToString("000") 
                          + nPolId.ToString("00") 
                          + nId.ToString("0000") + ".dgn";     
            return sName;
        }
        private string GetParcelDataPath(cElement oParElement)
        {
            if (oParElement != null)
            {
                int nMunId = GetParcelMunicipality(oParElement);
                int nPolId = GetPolygonId(oParElement);

                return GetParcelDataPath(nMunId, nPolId);
            }
            return null;
        }
        private string GetParcelDataPath(cElement oMunElement, cElement oParElement)
        {
            int nMunId = GetMunicipalityId(oMunElement);
            int nPolId = GetPolygonId(oParElement);


            return GetParcelDataPath(nMunId, nPolId);
        }
        /// <summary>
        /// For example municipality 7 and polygon 3 give m_sOutputPath + "\D007\003"; the polygon
        /// has three digits here but two in the file name.
        /// </summary>
        private string GetParcelDataPath(int munId, int polId)
        {
            return m_sOutputPath + "\\D" + munId.ToString("000") + "\\" + polId.ToString("000");
        }

        // cargamos los datos i devolvemos false si no están
        private bool LoadParcel(cElement oParElement)
        {
            // Returns true when a sketch for the parcel is already open or its output file can be
            // opened, and activates that document; any exception returns false.
            bool bLoaded = false;

            try
            {
                int nMunId = GetParcelMunicipality(oParElement);
                cElement oMunElement = GetMunicipalityElement(nMunId);
                string sMunName = GetMunicipalityName(oMunElement);

                int nParId = GetParcelId(oParElement);
                int nPolId = GetPolygonId(oParElement);
                int nParType = GetParcelType(oParElement);
                string sPath = GetParcelDataPath(oMunElement,oParElement);
                string sFileName = GetParcelFileName(oParElement);
                string sAlias = Path.GetFileNameWithoutExtension(sFileName);

                // The GUID is derived from the file name, so the same parcel always maps to the
                // same sketch document.
                Guid oGuid = TextUtils.GetGuidFromString(sFileName); 
                cDocument oDocument = GetSketch(oGuid);
                if (oDocument == null)
                {
                    string sMunicipalityName = GetMunicipalityName(oMunElement);
                    string sParcelName = GetParcelName(oParElement);
                    cGisFile oGisFile = new cGisFile();
                    // comprobamos si la convención de nombres existe en la BBDD
                    if (oGisFile.Open(sPath + "\\" + sFileName, false, true))
                    {

                        // The workspace is named "<municipality> (<parcel name>) " plus the
                        // localized sketch word and uses the floor controller's SRS.
                        c3dWorkspace oWorkspace = new c3dWorkspace(sMunicipalityName + " (" + sParcelName + ") " + ResourceHelper.GetString("Sketch"), Application.Aliases);
                        oWorkspace.SRS = OutputSRS;
                        c3dFeatureFile oObject = new c3dFeatureFile();
                        oObject.Open(oGisFile, oWorkspace, CroquisEditor.FloorController.SymbologyFile);
                   

                        oObject.SRS = OutputSRS;
                        oWorkspace.Objects.Add(oObject);

                        // Setting the GUID lets GetSketch find this document the next time the
                        // parcel is loaded.
                        oWorkspace.Guid = oGuid;
                        oDocument = new cDocument(oWorkspace);
                        oDocument.RemoveFileOnDestroy = false;

                        cSketchTag oTag = new cSketchTag();
                        oTag.ResourcesPath = sPath;
                        oTag.Alias = oWorkspace.Name;
                        
                        cAltavanSketchInfo oInfo = new cAltavanSketchInfo();
                        // The info is registered under this controller's Id and then filled in;
                        // SaveToXML later collects it from the tag.
                        oTag.SetTag(Id.ToString(), oInfo);
                        oInfo.FileName=sPath + "\\" + sFileName;
                        oInfo.MunId = nMunId;
                        oInfo.MunName = sMunName;
                        oInfo.PolygonId = nPolId;
                       
                        oInfo.ParcelId = nParId;
                        oInfo.ParcelType = nParType;

                        SetSketchTag(oDocument, oTag);
                        AddSketch(oDocument);
                    }
                }
                if (oDocument != null)
                {
                    // Activamos el documento
                    Application.ActiveDocument = oDocument;

                    bLoaded = true;
                }
            }
            catch
            {
            }
         
            return bLoaded;
        }

        // extraer la geometría de la parcela seleccionada por el usuario
        private void ExtractParcel(cElement oParElement)
        {
            try
            {
                // An existing output file is reused; extraction from the loaded layer only runs
                // when none can be loaded.
                if (!LoadParcel(oParElement))
                {
                    if (m_oCurrentMunicipalityLayer != null)
                    {
                        cGisFile oGisFile = m_oCurrentMunicipalityLayer.GetGisFile();
                        cElements oCandidates =oGisFile.ToElements();

                        // The output folder comes from the selected municipality and the parcel's
                        // polygon.
                        string sOutput =  GetParcelDataPath(m_oSelectedMunicipality,oParElement);
                        ExtractParcel(oParElement, oCandidates, sOutput);
                    }
                }
            }
           
            catch (Exception oException)
            {
            }
        }
        /// <summary>
        /// Writes a new output file: extracts the precinct, deletes old files with the same name
        /// prefix, creates the file from the seed, reprojects, adds a label, removes duplicate
        /// lines, saves, and finally loads the result.
        /// </summary>
        private void ExtractParcel(cElement oParElement, cElements oCandidates, string sOutputPath)
        {
            if (oParElement != null)
            {
                cElements oExtracted = ExtractPrecinct(oParElement, oCandidates, m_nExtractionTolerance);
                // Nothing is written without an output catalog, because line features are looked
                // up in it.
                if (OutputCatalog != null)
                {
                    string sOutput = GetParcelFileName(oParElement);

                    if (!Directory.Exists(sOutputPath))
                        Directory.CreateDirectory(sOutputPath);

                    // Deletes every file starting with the output name, for example
                    // "007030045.dgn*".
                    FileUtils.DeleteFiles(sOutputPath + "\\" + sOutput + "*");

                    // creamos el fichero para las parcelas
                    cGisFile oGisFile = new cGisFile();
                    Hashtable oCreationOptions = new Hashtable();
                    oCreationOptions["SeedFile"] = m_sOutputSeedFile;
                    try
                    {
                        if (oGisFile.Create(sOutputPath + "\\" + sOutput,
                                            eShapeFileType.Unknow,
                                            new cFieldsDef(),
                                            oCreationOptions))
                        {
                            // realizamos transformaciones

                            for (int i = 0; i < oExtracted.Count; i++)
                            {
                                cElement oElement = oExtracted[i];
                                // Transformed elements have the workspace transform undone and are
                                // projected from the map SRS; others are projected from the
                                // cadastral SRS only when it differs from OutputSRS.
                                if (oElement.HasFlagState(eGeometryStates.Transformed))
                                {
                                    oElement = (cElement)MapWindow.Workspace.ResetTransform(oElement);
                                    for (int j = 0; j < oElement.Geometry.NumPoints; j++)
                                    {
                                        tPoint3D oPoint = oElement.Geometry.pPoints[j];
                                        SystemConverter.TransformSRS(m_nSRS, OutputSRS, ref oPoint.x, ref oPoint.y, ref oPoint.z);
                                        oElement.Geometry.pPoints[j] = oPoint;
                                    }
                                }
                                else if (m_nCadastrySRS != OutputSRS)
                                {
                                    for (int j = 0; j < oElement.Geometry.NumPoints; j++)
                                    {
                                        tPoint3D oPoint = oElement.Geometry.pPoints[j];
                                        SystemConverter.TransformSRS(m_nCadastrySRS, OutputSRS, ref oPoint.x, ref oPoint.y, ref oPoint.z);
                                        oElement.Geometry.pPoints[j] = oPoint;
                                    }

                                }
                                // Clearing the extent forces it to be recomputed from the
                                // reprojected points.
                                oElement.Extent = null;

                                oElement.SetProperty("Level", 1);
                               
                                oExtracted[i] = oElement;
                            }
                            // añadimos el texto de planta general
                            cExtent oExtent = oExtracted.GetExtent();
                            // The label sits 5 units left of and below the lower-left corner of
                            // the extracted extent, in output coordinates.
                            tPoint3D oTextPoint = new tPoint3D(oExtent.xLow - 5, oExtent.yLow - 5);

                            cElement oText = oGisFile.MakeText(ResourceHelper.GetString("GeneralFloor"),
                                                                        oTextPoint,
                                                                        0, 1, 2);

                            // The label gets the output file's property schema so it can be
                            // appended like the other elements.
                            oText.pProperties = oGisFile.Recordset.GetTableDef().ToProperties(oText.pProperties);
                            GeomEngine.SetFeature(oText, (int)Utils.eStandardFeatures.FloorCentroid);
                            oText.State |= eGeometryStates.Transformed;

                            oExtracted.Add(oText);
                           
                            // En el caso de líneas, eliminar las que están duplicadas dentro del rango de tolerancia
                            List<int> lineFeatures = new List<int>();
                            // Collects the output features that the catalog marks as line types;
                            // only those take part in duplicate removal.
                            foreach (int feature in m_oExtractionInfo.OrderedOutputFeatures)
                            {
                                cEcfConfiguration.cFeature oFeatureEntry = OutputCatalog.GetFeature(feature);
                                if (oFeatureEntry.IsLineType())
                                {
                                    lineFeatures.Add(feature);
                                }
                            }
                            cElements oLinesToRemove = new cElements();
                            cElements oOtherSketches = new cElements();
                            // Elements are split by geometry type so lines can be deduplicated on
                            // their own.
                            foreach (cElement oSketchElement in oExtracted)
                            {
                                if (oSketchElement.Type == eGeometryTypes.Line)
                                {
                                    oLinesToRemove.Add(oSketchElement);
                                }
                                else
                                {
                                    oOtherSketches.Add(oSketchElement);
                                }
                            }
                            // Duplicate removal runs only when there are at least two lines and at
                            // least one line feature.
                            if (oLinesToRemove.Count > 1 && lineFeatures.Count > 0)
                            {
                                cTopology topology = new cTopology();
                                oLinesToRemove = topology.getLinesNoDuplicates(oLinesToRemove, lineFeatures.ToArray());

                            }
                            // The list is rebuilt with lines first and then every other element,
                            // which is the order they are appended to the file.
                            oExtracted.Clear();
                            foreach (cElement oNewSketchElement in oLinesToRemove)
                            {
                                oExtracted.Add(oNewSketchElement);
                            }
                            foreach (cElement oLocalSketchElement in oOtherSketches)
                            {
                                oExtracted.Add(oLocalSketchElement);
                            }

                            foreach (cElement oSketchElement in oExtracted)
                            {
                                oGisFile.AppendElement(oSketchElement, false);
                            }

                            oGisFile.Save();

                            // cerramos Gis file
                            oGisFile.Close();
                            oGisFile.Dispose();
                            // cargamos el recinto creado
                            LoadParcel(oParElement);
                        }
                    }
                    catch (Exception oException)
                    {
                        // On error the failure is traced and the output file is closed and
                        // disposed.
                        Tracer.WriteError(oException);

                        if (oGisFile != null)
                        {
                            oGisFile.Close();
                            oGisFile.Dispose();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Entry point for the search dialog; a municipality other than the selected one is read
        /// straight from its DGN files without changing the selection or the map layers.
        /// </summary>
        public void ExtractSketchParcelFromDialog(int nMunId, int nPolId, int nParId) 
        {
            // si la selección es distinta a la actual, cargamos el municipio
            if (m_oSelectedMunicipality == null || GetMunicipalityId(m_oSelectedMunicipality) != nMunId)
            {
                // For example municipality 7 gives m_sCadastryPath + "\D007"; with that prefix the
                // path is never empty, so the check depends on the DGN name found.
                string sInputDataPath = m_sCadastryPath + "\\D" + nMunId.ToString("000");
                string dgnFileName = GetDGNName(nMunId, nPolId);
                if (sInputDataPath != "" && dgnFileName != "")
                {
                    cElements oElements;
                    cElements oParcels;
                    GetCadastryFileElements(sInputDataPath + "\\" + dgnFileName, out oElements, out oParcels);

                    cElements oLimitsElements;
                    cElements oLimitsParcels;
                    GetCadastryFileElements(sInputDataPath + "\\" + GetDGNLimitsName(nMunId), out oLimitsElements, out oLimitsParcels);

                    oElements.AddRange(oLimitsElements);
                    // The parcel is looked up only among the parcels of that polygon's DGN, not
                    // among those of the limits file.
                    cElement oParcel = FindParcel(oParcels, nPolId, nParId);
                    if (oParcel != null)
                    {
                        // Si la parcela ya se extrajo antes, LoadParcel abre su documento
                        string sOutputPath = GetParcelDataPath(oParcel);
                        // An already extracted parcel is opened instead of being extracted again.
                        if (!LoadParcel(oParcel))
                        {
                            ExtractParcel(oParcel, oElements, sOutputPath);
                        }
                    }
                    else
                    {
                        MessageBox.Show(ResourceHelper.GetString("InvalidParcel"), 
                            ResourceHelper.GetString("Message"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show(ResourceHelper.GetString("InvalidParameters"), 
                        ResourceHelper.GetString("Message"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else 
            {
                // For the selected municipality the already loaded parcels are searched and the
                // usual extraction path is used.
                cElement oParcel = FindParcel(this.m_oParcels, nPolId, nParId);
                  ExtractParcel(oParcel);
      
            }

        }

        /// <summary>
        /// Returns the first parcel matching both polygon and parcel id, or null when none matches.
        /// </summary>
        private cElement FindParcel(cElements oParcels, int nPolId, int nParId)
        {
            cElement parcel = null;
            foreach (cElement oParElement in oParcels)
            {
                int nId = GetParcelId(oParElement);
                int nPoliId = GetPolygonId(oParElement);
                if (nPoliId == nPolId)
                {
                    if (nId == nParId)
                    {
                        parcel = oParElement;
                        break;
                    }
                }
            }
            return parcel;
        }

        // extraemos las capas de información
        protected override bool ExtractElement(cElement oCandidate, ref cElements oExtractedElements, cFeatureExtractionInfo oFeatureInfo)
        {
            // An output feature of 0 means the candidate is not extracted and false is returned.
            bool bValid = false;
            if (oFeatureInfo.OutFeature != 0)
            {
                bValid = true;
                if (OutputCatalog != null)
                {
                    cEcfConfiguration.cFeature oOutputFeature = OutputCatalog.GetFeature(oFeatureInfo.OutFeature);
                    // separamos las líneas de las cadenas
                    if (oOutputFeature != null && oCandidate.Type == eGeometryTypes.MultiElement && oOutputFeature.IsLineType())
                    {
                        // Multi-element candidates bound for a line feature replace whatever is in
                        // the list with one Line element per part, each a copy of the candidate's
                        // data.
                        oExtractedElements.Clear();
                        for (int i = 0, nParts = oCandidate.Geometry.GetSafeNumParts(); i < nParts; i++)
                        {
                            cPart oPart = oCandidate.Geometry[i];
                            cElement oSketch = oCandidate.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
                            oSketch.Type = eGeometryTypes.Line;
                            oSketch.Geometry = new cParts();
                            oSketch.Geometry.Add(oPart, true);
                            oExtractedElements.Add(oSketch);
                        }
                    }
                }
                // Every extracted element gets the output feature in both idFeature and the
                // "feature" property, and is set to level 1.
                foreach (cElement oElement in oExtractedElements)
                {
                    oElement.idFeature = oFeatureInfo.OutFeature;
                    oElement.GetProperty("feature").Value = oFeatureInfo.OutFeature;
                    
                    oElement.GetProperty("Level").Value=1;
                }
            }
            return bValid;
        }

        #endregion


        #region PROPIEDADES DE EXTRACCIÓN

        /// <summary>
        /// Read from the floor controller on each access, so it follows whatever catalog that
        /// controller holds.
        /// </summary>
        protected cEcfConfiguration OutputCatalog
        {
            get
            {
                return CroquisEditor.FloorController.Catalog;
            }
        }
        /// <summary>
        /// Target SRS for written parcel files and opened sketches, read from the floor controller
        /// on each access.
        /// </summary>
        protected int OutputSRS
        {
            get
            {
                return CroquisEditor.FloorController.SRS;
            }
        }
 
        #endregion
        
       
    }
}
