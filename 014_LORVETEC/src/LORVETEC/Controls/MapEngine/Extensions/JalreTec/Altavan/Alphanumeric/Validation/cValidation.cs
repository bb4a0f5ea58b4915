/*
 * Loads floor-validation rules from an XML block and applies them to a floor's sketch elements.
 * The XML yields two rule sets: one for the general floor and one for all other floors. CheckFloor
 * first checks how many elements of each configured feature exist and what text they carry. It
 * then builds polygon topology once per configured IDCR and groups the resulting polygons by the
 * integer read from their interior label. cWorkPolygons separately indexes labelled polygons of
 * floor 0 so that a point can be mapped to the key of the enclosing polygon. Most rule violations
 * are raised as exceptions through cManagerError.SaveError, and CheckFloor catches and displays
 * them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using System.Windows.Forms;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Persistency.Xml;
using LORVETEC.Utils;
using LORVETEC.Data;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric.Validation
{
    /// <summary>
    /// Holds one polygon found by GetInfoPoly, together with the floor it came from and the label
    /// collection built for it.
    /// </summary>
    internal class cGrahpInfoPolygon
    {
        private int m_aFloorId;
        private cElement m_aElementPoly;
        private int m_nSubareaId;
        private cElements m_aElemenstLabel;

        public int SubareaId
        {
            get { return m_nSubareaId; }
            set { m_nSubareaId = value; }
        }
        public cGrahpInfoPolygon(int FloorId, cElement oElementPoly, cElements m_ElemenstLabel)
        {
            m_aFloorId = FloorId;
            m_aElementPoly = oElementPoly;
            m_aElemenstLabel = m_ElemenstLabel;
        }
    }
    /// <summary>
    /// Base for the polygon groups built in LoadPolygons: Id is the integer read from the polygons'
    /// labels, and GrahpInfoPolygonBase collects every polygon that carried that same number.
    /// </summary>
    internal class cGraphListInfoPolygon
    {
        private int m_Id;
        private List<cGrahpInfoPolygon> m_lGrahpInfoPolygonBase = new List<cGrahpInfoPolygon>();

        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public List<cGrahpInfoPolygon> GrahpInfoPolygonBase
        {
            get { return m_lGrahpInfoPolygonBase; }
            set { m_lGrahpInfoPolygonBase = value; }
        }
        /// <summary>
        /// The base rule accepts every group; derived groups in this file do not override it.
        /// </summary>
        public virtual bool Validate()
        {
            return true;
        }
    }
    /// <summary>
    /// Group of polygons for the CommonSpace IDCR that share one label number.
    /// </summary>
    internal class cGraphCommonSpace: cGraphListInfoPolygon
    {
        private int m_nDestUseCodeEC;
        List<cGraphDiscoveredElement> m_ListDiscoveredElement = new List<cGraphDiscoveredElement>();

        public cGraphCommonSpace(int Id)
        {
            this.Id = Id;
        }
    }
    /// <summary>
    /// Group of polygons for the UrbanUnit IDCR that share one label number.
    /// </summary>
    internal class cGraphUrbanUnitGraph : cGraphListInfoPolygon
    {
        private int m_nDestUseCode;
        private double m_fSurface;
        private double m_fClosedSurface;
        private double m_fSurfaceED;
        private string m_sDoor = "";
        List<cGraphDiscoveredElement> m_ListGraphDiscoveredElement = new List<cGraphDiscoveredElement>();

        public cGraphUrbanUnitGraph(int Id)
        {
            this.Id = Id;
        }
    }
    /// <summary>
    /// Indexes the polygons of floor 0 for three fixed IDCRs, keeping each polygon's label text as
    /// a key, so that GetKeyValue can find which of those polygons contains a point. LoadInfo must
    /// run before GetKeyValue, or the index is empty.
    /// </summary>
    internal class cWorkPolygons
    {
        /// <summary>
        /// The IDCRs whose polygons LoadInfo collects: normal subarea, below-grade subarea and
        /// stair.
        /// </summary>
        int[] m_aIdcrsWorkPolygons = { (int)Utils.eStandarIdcrs.SubareaNormal, (int)Utils.eStandarIdcrs.SubareaBajoRasante, (int)Utils.eStandarIdcrs.Stair };
        cValidation m_Validation;
        private cElements m_oElementsPolygon = new cElements();
        /// <summary>
        /// Spatial index over m_oElementsPolygon, built lazily by GetKeyValue and discarded by Add
        /// whenever the polygon set grows.
        /// </summary>
        private cGisFile m_oMemFile;

        public cWorkPolygons(cValidation pValidation)
        {
            m_Validation = pValidation;
        }
        /// <summary>
        /// Builds the topology of floor 0 once per work IDCR and adds the resulting polygons, each
        /// tagged with that IDCR's label feature. If floor 0 does not exist, nothing is loaded.
        /// </summary>
        public void LoadInfo()
        {
            cTopology oTopology = new cTopology();
            cFloorInfo FloorInfo = m_Validation.FloorController.GetFloor(0);
            if (FloorInfo == null)
                return;
            cElements oFloorElements = m_Validation.FloorController.GetFloorElements(FloorInfo);
            for (int offset = 0; offset < this.m_aIdcrsWorkPolygons.Length; offset++)
            {
                cConfigIdcr configIdcr = m_Validation.ConfigValidadateGeneral.GetConfigIdcr(this.m_aIdcrsWorkPolygons[offset]);
                // This overload takes no IDCR, so every pass builds polygons from the same floor
                // elements. The passes differ only in the feature code that Add uses to pick
                // labels.
                cElements oPolyElements = oTopology.CreateTopology(oFloorElements, m_Validation.FloorController.Catalog, true, false);
                Add(oPolyElements, configIdcr.FeatureC,oTopology);
                oPolyElements = null;       
            }

            oTopology = null;
        }
        /// <summary>
        /// Appends pElements to m_oElementsPolygon; the collection is never cleared here, so
        /// repeated LoadInfo calls accumulate polygons. Each copy carries a cInfoWorkPolygon with
        /// the feature code and the text of its label.
        /// </summary>
        private void Add(cElements pElements,int pIfeatureC,cTopology poTopology)
        {
            cProperty field = null;
            // The cached index was built from the previous polygon set, so it is closed and
            // dropped. GetKeyValue will then rebuild it with the new polygons.
            if (m_oMemFile != null)
            {
                m_oMemFile.Close();
                m_oMemFile = null;
            }
            // Declared outside the loop and reset for each polygon, so a polygon with no matching
            // label gets a null key.
            string sCodSubArea = null;
            foreach (cElement oElementPoly in pElements)
            {
                sCodSubArea = null;
                // A clone is stored so that the user data attached below goes onto this copy
                // rather than onto the topology's own element.
                cElement pElement = new cElement(oElementPoly, eAssignDataModes.Clone, eAssignDataModes.Clone);

                cElements oTextElements = poTopology.getCentroidFromPolygon(oElementPoly);
                // Every label inside the polygon is scanned, so when several labels of the feature
                // carry text, the last one wins. For example, labels "A" then "B" give the key
                // "B".
                for(int i = 0; i < oTextElements.Count; i++)
                {
                    cElement oTextEl = oTextElements[i];
                    if (oTextEl.idFeature == pIfeatureC)
                    {
                        if ((field = oTextEl.GetProperty("text")) != null)
                        {
                            sCodSubArea = (string)field.Value;
                        }
                    } 
                }

                pElement.AddUserData(new cInfoWorkPolygon(pIfeatureC, sCodSubArea));
                m_oElementsPolygon.Add(pElement);
            }
        }
        /// <summary>
        /// Finds the polygon that contains oStudyPoint and whose label feature matches the feature
        /// of idCR, and returns its key. On failure it returns null and puts a message in serror.
        /// GetConfigIdcr throws if idCR is not configured.
        /// </summary>
        public string GetKeyValue(tPoint3D oStudyPoint, int idCR, out string serror)
        {
            string Key = null;
            serror = null;
            cConfigIdcr configIdcr = m_Validation.ConfigValidadateGeneral.GetConfigIdcr(idCR);
            // The index is built on first use from all polygons collected so far.
            if (m_oMemFile == null)
                m_oMemFile = new cGisFile(m_oElementsPolygon, true, (cFieldsDef)null, true);

            // Polygons from all three work IDCRs are in the index, so the hits are filtered by
            // feature below.
            cElements oFoundEl = m_oMemFile.Search(oStudyPoint, eSearchingModes.Within, "");
            if (oFoundEl.Count == 0)
            {
                serror = "No se ha encontrado ningún recinto";
                return null;
            }
            cElement oEleFound = null;
            bool bNoData = false;
            // Only hits with the requested feature count. With hits of features 7, 9 and 7 and a
            // request for 7, the second 7 triggers the "more than one" error. With just one 7, its
            // key is returned. The flag bNoData is set after the first match.
            for (int i = 0;i < oFoundEl.Count;i++)
            {
                oEleFound = oFoundEl[i];
                cWorkPolygons.cInfoWorkPolygon oInfoWorkPolygon = (cWorkPolygons.cInfoWorkPolygon)oEleFound.GetUserData(typeof(cWorkPolygons.cInfoWorkPolygon));
                if (oInfoWorkPolygon.FeatureC == configIdcr.FeatureC)
                {
                    if (bNoData)
                    {
                        serror = "Se ha encontrado mas de un recinto";
                        return null;
                    }
                    Key = oInfoWorkPolygon.Key;
                    bNoData = true;
                }
            }

            // This can still be null when the single match had no labelled text inside it, or when
            // no hit had the requested feature; in both cases serror stays null.
            return Key;
        }

        /// <summary>
        /// User data attached to each indexed polygon: the label feature it was tagged with and its
        /// label text, which may be null.
        /// </summary>
        private class cInfoWorkPolygon
        {
            string m_skey;
            int m_FeatureC;
            public cInfoWorkPolygon(int pFeatureC, string pskey)
            {
                m_FeatureC = pFeatureC;      
                m_skey = pskey;
            }
            public int FeatureC
            {
                get { return m_FeatureC; }
            }
            public string Key
            {
                get { return m_skey; }
            }
        }
    }
    /// <summary>
    /// Holds the two validation rule sets loaded from XML and runs them against a floor. Polygon
    /// groups found during CheckFloor are kept in the three dictionaries, keyed by label number.
    /// </summary>
    internal class cValidation : iPersistency
    {
        cAltavanAlphanumericController m_oAlphanumericController;

        /// <summary>
        /// Rules for the general floor and for every other floor. Both stay null until
        /// LoadFromXML(XPathNavigator) accepts a "Validación" node.
        /// </summary>
        cConfigValidate m_ConfigValidateGeneral;
        cConfigValidate m_ConfigValidateFloor;

        cTopology m_oTopology;
        cWorkPolygons m_oWorkPolygons;

        public cConfigValidate ConfigValidadateGeneral
        {
            get { return m_ConfigValidateGeneral; }
        }
        /// <summary>
        /// Polygon groups keyed by the integer label read in GetInfoPoly, one map per IDCR type
        /// handled in LoadPolygons.
        /// </summary>
        Dictionary<int, cGraphUrbanUnitGraph> m_lElementsUrbanUnits = new Dictionary<int, cGraphUrbanUnitGraph>();
        Dictionary<int, cGraphCommonSpace> m_lElementsCommonSpace = new Dictionary<int, cGraphCommonSpace>();
        Dictionary<int, cGraphDiscoveredElement> m_lElementsDiscovered = new Dictionary<int, cGraphDiscoveredElement>();

        public cValidation(cAltavanAlphanumericController oAlphanumericController)
        {
            m_oAlphanumericController = oAlphanumericController;
            m_oWorkPolygons = new cWorkPolygons(this);
        }

        /// <summary>
        /// Empties all three polygon-group maps; ValidatePolygons calls it before loading each
        /// IDCR's polygons.
        /// </summary>
        void InitInfo()
        {
            m_lElementsUrbanUnits.Clear();
            m_lElementsDiscovered.Clear();
            m_lElementsCommonSpace.Clear();
        }

        #region iPersistency Members

        /// <summary>
        /// Parses the text and loads it. Any parse or load exception is only traced, so the rule
        /// sets stay as far as they had been loaded before the failure.
        /// </summary>
        public void LoadFromXML(string xml)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xml);
                this.LoadFromXML(doc.CreateNavigator());
            }
            catch (Exception e)
            {
                Tracer.WriteError(e);
            }
        }
        /// <summary>
        /// Reads one rule set from the child element named skey: first the feature rules under
        /// Elementos, then each IDCR with its interior elements and numbered exclusive groups.
        /// </summary>
        void LoadFromXMLInfoFloor(cConfigValidate oValidateConfig, string skey, XPathNavigator oMainNavigator)
        {

            XPathNodeIterator oNodeIterator = oMainNavigator.Select(@"./" + skey  +@"/Elementos/Elemento");
            while (oNodeIterator.MoveNext())
            {
                XPathNavigator oSubAreaNavigator = oNodeIterator.Current;
                // XPathNavigator.GetAttribute returns an empty string for a missing attribute.
                // AddFeature then converts Feature to an integer, so an empty or non-numeric
                // Feature throws.
                oValidateConfig.AddFeature(oSubAreaNavigator.GetAttribute("Feature", ""), oSubAreaNavigator.GetAttribute("Cardinalidad", ""), oSubAreaNavigator.GetAttribute("Description", ""), (oSubAreaNavigator.GetAttribute("Literal","") == null) ? "" : oSubAreaNavigator.GetAttribute("Literal", ""));
            }
            oNodeIterator = oMainNavigator.Select(@"./" + skey  + @"/IDCRs/IDCR");
            while (oNodeIterator.MoveNext())
            {
                XPathNavigator oSubAreaNavigator = oNodeIterator.Current;

                // Numero must parse as an integer; AddIdcr throws if the same number appears twice
                // within one rule set.
                int iIdcr = Convert.ToInt32(oSubAreaNavigator.GetAttribute("Numero", ""));
                oValidateConfig.AddIdcr(oSubAreaNavigator.GetAttribute("Numero", ""),oSubAreaNavigator.GetAttribute("Description", ""));
                // An IDCR with no child nodes gets no interior elements. Its entry still exists,
                // so ValidatePolygons still processes it.
                if (oSubAreaNavigator.HasChildren)
                {
                    XPathNodeIterator oSubNodeIterator = oSubAreaNavigator.Select(@"./ElementosInteriores/Elemento");
                    while (oSubNodeIterator.MoveNext())
                    {
                        XPathNavigator oElementNavigator = oSubNodeIterator.Current;
                        oValidateConfig.AddConfigIdcr(iIdcr, oElementNavigator.GetAttribute("Feature", ""), oElementNavigator.GetAttribute("Cardinalidad", ""),"0");
                    }

                    //Carga de los elementos excluyentes
                    int iCounterExc = 1;
                    // Reads ElementosExcluyentesGrupo1, 2, … and stops at the first group with no
                    // Elemento nodes. If only groups 1 and 3 exist, group 3 is never read. Plain
                    // interior elements are stored with group 0.
                    int iComputeElements = 1;
                    while(iComputeElements != 0)
                    {
                        oSubNodeIterator = oSubAreaNavigator.Select(@"./ElementosInteriores/ElementosExcluyentesGrupo" + iCounterExc.ToString() + "/Elemento");
                        iComputeElements = oSubNodeIterator.Count;
                        while (oSubNodeIterator.MoveNext())
                        {
                            XPathNavigator oElementNavigator = oSubNodeIterator.Current;
                            oValidateConfig.AddConfigIdcr(iIdcr, oElementNavigator.GetAttribute("Feature", ""), oElementNavigator.GetAttribute("Cardinalidad", ""), iCounterExc.ToString());
                        }
                        iCounterExc++;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds both rule sets from the navigator, which must sit on a "Validación" element;
        /// any other node is ignored and the previous rule sets remain.
        /// </summary>
        public void LoadFromXML(XPathNavigator oMainNavigator)
        {
            if (oMainNavigator.Name != "Validación")
                return;

            // Both rule sets need the floor controller because AddIdcr asks its catalog for the
            // feature that belongs to each IDCR.
            m_ConfigValidateGeneral = new cConfigValidate(m_oAlphanumericController.CroquisEditor.FloorController);
            m_ConfigValidateFloor = new cConfigValidate(m_oAlphanumericController.CroquisEditor.FloorController);

            LoadFromXMLInfoFloor(m_ConfigValidateGeneral, "PlantaGeneral", oMainNavigator);
            LoadFromXMLInfoFloor(m_ConfigValidateFloor, "RestoPlantas", oMainNavigator);
        }
       
        public string SaveToXML()
        {
            return "";
        }
        #endregion

        #region PublicMethodsForValidation

        /// <summary>
        /// Validates floor nFloorId. An unknown floor returns false with empty outputs. Rule
        /// violations arrive as exceptions from cManagerError.SaveError, are shown in a message box
        /// and make the method return false.
        /// </summary>
        public bool CheckFloor(int nFloorId, out cElements oPrecincts, out cElements oErrors)
        {
            oPrecincts = new cElements();
            oErrors = new cElements();
            bool bOk = false;
            cFloorInfo oFloor = this.FloorController.GetFloor(nFloorId);
            if (oFloor != null)
            {
                cElements oFloorElements = this.FloorController.GetFloorElements(oFloor);
                // Cardinality is checked first, so a cardinality error stops the check before any
                // topology is built. Its boolean is replaced by the polygon result.
                try
                {
                    //Validar cardinalidades de los elementos de entrada
                    if (oFloor.IsGeneral)
                        bOk = ValidateCardinality(m_ConfigValidateGeneral, oFloorElements,oFloor.Name);
                    else
                        bOk = ValidateCardinality(m_ConfigValidateFloor, oFloorElements,oFloor.Name);
                     //Validar los poligonos con sus respectivos IDCR.
                    if (oFloor.IsGeneral)
                        bOk = ValidatePolygons(m_ConfigValidateGeneral, oFloorElements, oPrecincts,oErrors,oFloor.Name,nFloorId);
                    else
                        bOk = ValidatePolygons(m_ConfigValidateFloor, oFloorElements, oPrecincts, oErrors, oFloor.Name,nFloorId);

                }
                catch (Exception ex)
                {
                    // Every exception, including the topology error raised after catalog errors
                    // were appended, ends here.
                    MessageBox.Show("Error :" + ex.Message, "Validación");
                    return false;
                }
            }

            return bOk;
        }

        /// <summary>
        /// For each configured IDCR, builds the polygons of that IDCR from the floor elements.
        /// Topology errors are appended to the catalog and then raised. A clean IDCR has its
        /// polygons grouped by label number.
        /// </summary>
        bool ValidatePolygons(cConfigValidate m_ConfigFloor, cElements oFloorElements,cElements oPrecincts, cElements oErrors,string sNameFloor, int nFloorId)
        {

            cEcfConfiguration oCatalog = this.FloorController.Catalog;
            m_oTopology = null;
            // A fresh topology is used for each call. It must process centroids so that
            // GetInfoPoly can find the labels inside each polygon.
            m_oTopology = new cTopology();
            m_oTopology.ProcessCentroids = true;
            List<int> aIdcrs = m_ConfigFloor.GetIdcrs();
            for(int i = 0;i <aIdcrs.Count;i++)
            {
                cConfigIdcr oIdcrConfig = m_ConfigFloor.GetConfigIdcr(aIdcrs[i]);

                // The topology's error collections are read straight after this call, so they
                // describe only the IDCR just built.
                cElements oPolyElements = m_oTopology.CreateTopology(oFloorElements, oCatalog, aIdcrs[i], true, false);
           
                //Validar topologia.
                if (m_oTopology.ErrorPolygonNoCentroid.Count > 0)
                    cManagerError.SaveError(oCatalog, this.FloorController, m_oTopology.ErrorPolygonNoCentroid, enumError.ErrorPolygonNoCentroid, cEcfConfiguration.cErrorsHandler.eErrorStates.mxeSolucionado_Pendiente_320K);
                if (m_oTopology.ErrorTextDuplicate.Count > 0)
                    cManagerError.SaveError(oCatalog, this.FloorController, m_oTopology.ErrorTextDuplicate, enumError.ErrorTextDuplicate, cEcfConfiguration.cErrorsHandler.eErrorStates.mxeSolucionado_Pendiente_320K);
                if (m_oTopology.ErrorTextNoPolygon.Count > 0)
                    cManagerError.SaveError(oCatalog, this.FloorController, m_oTopology.ErrorTextNoPolygon, enumError.ErrorTextNoPolygon, cEcfConfiguration.cErrorsHandler.eErrorStates.mxeSolucionado_Pendiente_320K);
                // After all three error kinds have been appended, SaveError(string) throws, and
                // CheckFloor reports "Errores de topología".
                if (m_oTopology.ErrorPolygonNoCentroid.Count > 0 || m_oTopology.ErrorTextDuplicate.Count > 0 || m_oTopology.ErrorTextNoPolygon.Count > 0)
                {
                    cManagerError.SaveError("Errores de topología");
                    return false;
                }
                // The maps are cleared on each pass, so after the loop they hold only the groups
                // of the last IDCR processed.
                InitInfo();
                LoadPolygons(oIdcrConfig, nFloorId,oPolyElements);
            }
            return true ;
        }
         /// <summary>
         /// Puts each polygon that has a non-zero numeric label into the map for its IDCR type,
         /// creating the group on first sight of a number. Two polygons labelled 5 end up in the
         /// same group.
         /// </summary>
         void LoadPolygons(cConfigIdcr oIdcrConfig, int nFloorId,cElements oPolyElements)
        {
            for (int i = 0; i < oPolyElements.Count; i++)
            {
                int iIdPolyWork = 0;
                cGrahpInfoPolygon oIdGrahpInfoPolygonBase = null;
                iIdPolyWork = GetInfoPoly(oPolyElements[i], oIdcrConfig.FeatureC,nFloorId, out oIdGrahpInfoPolygonBase);
                if (iIdPolyWork != -1)
                {
                    // Only the UrbanUnit, ElementDiscovered and CommonSpace IDCRs are grouped;
                    // polygons of any other IDCR are read but not stored.
                    switch(oIdcrConfig.Idcr)
                    {
                        case (int)Utils.eStandarIdcrs.UrbanUnit:
                            cGraphUrbanUnitGraph oGraphUrbanUnit = null;
                            if (!m_lElementsUrbanUnits.ContainsKey(iIdPolyWork))
                                m_lElementsUrbanUnits.Add(iIdPolyWork, oGraphUrbanUnit = new cGraphUrbanUnitGraph(iIdPolyWork));
                            else
                                oGraphUrbanUnit = m_lElementsUrbanUnits[iIdPolyWork];
                            oGraphUrbanUnit.GrahpInfoPolygonBase.Add(oIdGrahpInfoPolygonBase);
                            break;
                        case (int)Utils.eStandarIdcrs.ElementDiscovered:
                            cGraphDiscoveredElement oGraphDiscoveredElement = null;
                            if (!m_lElementsDiscovered.ContainsKey(iIdPolyWork))
                                m_lElementsDiscovered.Add(iIdPolyWork, oGraphDiscoveredElement = new cGraphDiscoveredElement(iIdPolyWork));
                            else
                                oGraphDiscoveredElement = m_lElementsDiscovered[iIdPolyWork];
                            oGraphDiscoveredElement.GrahpInfoPolygonBase.Add(oIdGrahpInfoPolygonBase);
                            break;
                        case (int)Utils.eStandarIdcrs.CommonSpace:
                            cGraphCommonSpace oGraphCommonSpace = null;
                            if (!m_lElementsCommonSpace.ContainsKey(iIdPolyWork))
                                m_lElementsCommonSpace.Add(iIdPolyWork, oGraphCommonSpace = new cGraphCommonSpace(iIdPolyWork));
                            else
                                oGraphCommonSpace = m_lElementsCommonSpace[iIdPolyWork];
                            oGraphCommonSpace.GrahpInfoPolygonBase.Add(oIdGrahpInfoPolygonBase);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-zero integer found in the text of a label inside the polygon whose
        /// general-floor feature equals featureC, and builds the polygon info for it. It returns -1
        /// when no such label exists.
        /// </summary>
        private int GetInfoPoly(cElement oPolyElement, int featureC,int nFloorId, out cGrahpInfoPolygon oGrahpInfoPolygonBase)
        {
            oGrahpInfoPolygonBase = null;
            cProperty oTextProperty = null;
            cElements oElementsTextPolygon = m_oTopology.getCentroidFromPolygon(oPolyElement);
            for (int u = 0; u < oElementsTextPolygon.Count; u++)
            {
                cElement oElementText = oElementsTextPolygon[u];
                // Labels are compared by their general-floor feature, so a label drawn on another
                // floor can still match the IDCR's feature.
                if (this.FloorController.GetGeneralFloorFeature(oElementText.idFeature) == featureC)
                {
                    //Get identificador.
                    if ((oTextProperty = oElementText.GetProperty("text")) != null)
                    {
                        string stext = (string)oTextProperty.Value;
                        cElements oLabels = new cElements(oElementText);
                        oLabels.Remove(oElementText);
                        int iVal = 0;
                        try
                        {
                            // A failed conversion leaves iVal at 0. For example, "12" gives 12,
                            // while "A3" and "0" are both skipped, and the search moves on to the
                            // next label.
                            iVal = Convert.ToInt32(stext);
                        }
                        catch { }
                        if (iVal != 0)
                        {
                            oGrahpInfoPolygonBase = new cGrahpInfoPolygon(nFloorId, oPolyElement, oLabels);
                            return iVal;
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Checks each configured feature against the floor: element count by cardinality, then
        /// label text by literal. The first violation throws through SaveError, so it returns true
        /// only when nothing failed.
        /// </summary>
        bool ValidateCardinality(cConfigValidate oConfig, cElements oFloorElements, string sNameFloor)
        {
            for (int i = 0; i < oConfig.m_lFeatureElementsIn.Count; i++)
            {
                cElements oElements = oFloorElements.GetElements(oConfig.m_lFeatureElementsIn[i]);
                // "1..1" needs exactly one element. Zero elements raise E001, and two or more
                // raise E002. Any cardinality other than "1..1" and "1..*" is not checked.
                if (String.Compare(oConfig.m_lCardinality[i], "1..1") == 0)
                {
                    if (oElements.Count == 0)
                        cManagerError.SaveError(string.Format(ResourceHelper.GetString("E001_ErrorCardinality1"), oConfig.m_lDescription[i], sNameFloor));
                    if (oElements.Count > 1)
                        cManagerError.SaveError(string.Format(ResourceHelper.GetString("E002_ErrorCardinality2"), oConfig.m_lDescription[i], sNameFloor));
                }
                // "1..*" only needs at least one element; zero raises E001.
                if (String.Compare(oConfig.m_lCardinality[i], "1..*") == 0)
                {
                    if (oElements.Count == 0)
                        cManagerError.SaveError(string.Format(ResourceHelper.GetString("E001_ErrorCardinality1"), oConfig.m_lDescription[i], sNameFloor));
                }

                // An empty literal means no text rule. When a literal is set, every text element
                // of the feature must match it, and the first mismatch throws E003.
                if (oConfig.m_lLiteral[i].Length > 0)
                {
                    //Buscar literal (solo Text y Solved)
                    foreach(cElement oElement in oElements)
                    {
                        // Only text elements are compared with the literal. The comparison
                        // ignores case, so "Planta" matches "PLANTA".
                        if (oElement.HasFlagState(eGeometryStates.Text))
                        {
                            cProperty oTextProperty;
                            if ((oTextProperty = oElement.GetProperty("text")) != null)
                            {
                                string stext = (string)oTextProperty.Value;

                                if(stext.ToUpper().CompareTo(oConfig.m_lLiteral[i].ToUpper()) != 0 )
                                    cManagerError.SaveError(string.Format(ResourceHelper.GetString("E003_ErrorLiteral"), oConfig.m_lDescription[i], sNameFloor));
                            }
                        }
                    }
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Returns true with empty precinct and error collections.
        /// </summary>
        public bool CheckSketch(out cElements oPrecincts, out cElements oErrors)
        {
            oPrecincts = new cElements();
            oErrors = new cElements();
            cElements oFloorElements = this.FloorController.GetElements();
            return true;
        }
 
        #region Acceso a servicios
        /// <summary>
        /// Read through the controller chain on each access rather than cached.
        /// </summary>
        public iFloorController FloorController
        {
            get { return m_oAlphanumericController.CroquisEditor.FloorController; }
        }
        /// <summary>
        /// The as cast yields null when the floor controller is not a cAltavanFloorController.
        /// </summary>
        public cAltavanFloorController AltavanFloorController
        {
            get { return this.FloorController as cAltavanFloorController; }
        }
        #endregion
    }
    /// <summary>
    /// Configuration of one IDCR: its number, its description, the label feature the catalog links
    /// to it, and its interior feature rules.
    /// </summary>
    internal class cConfigIdcr
    {
        int m_Idcr;
        string m_Description;
        int     m_iFeatureC;
        public cConfigIdcr(int pIdcr, string pDescription, cEcfConfiguration catalog)
        {
            int iClfeature = 0, iPriority = 0;
            m_Idcr = pIdcr;
            m_Description = pDescription;
            // The catalog maps the IDCR to features; only the label feature is kept, in
            // m_iFeatureC.
            catalog.GetFeatureByIDCR(pIdcr, out iClfeature, out m_iFeatureC, out iPriority);
        }
        

        #region AccessProperties

        public int Idcr
        {
            get { return m_Idcr; }
        }
        public int FeatureC
        {
            get { return m_iFeatureC; }
        }
        public string Description
        {
            get { return m_Description; }
        }
        #endregion 

        /// <summary>
        /// Parallel lists indexed together; m_lGroupExclu holds 0 for plain interior elements and N
        /// for ElementosExcluyentesGrupoN.
        /// </summary>
        private List<int> m_lFeatureElementsIn = new List<int>();
        private List<string> m_lCardinality = new List<string>();
        private List<int> m_lGroupExclu = new List<int>();
        

        /// <summary>
        /// Adds one interior feature rule; feature and group are appended together so the lists
        /// keep the same length.
        /// </summary>
        public void AddIdcrConfig(int FeatureElementIn, string sCardinality,int piExcluyeGroup)
        {
            m_lFeatureElementsIn.Add(FeatureElementIn);
            m_lGroupExclu.Add(piExcluyeGroup);
        }
    }
    /// <summary>
    /// One rule set: per-feature cardinality and literal rules, plus the IDCRs keyed by number.
    /// </summary>
    internal class cConfigValidate
    {
        iFloorController m_iFloorController;

        /// <summary>
        /// Four parallel lists indexed together by AddFeature; ValidateCardinality reads them all
        /// at the same index.
        /// </summary>
        public List<int> m_lFeatureElementsIn = new List<int>();
        public List<string> m_lCardinality = new List<string>();
        public List<string> m_lDescription = new List<string>();
        public List<string> m_lLiteral = new List<string>();
        Dictionary<int, cConfigIdcr> m_lConfigIdcr = new Dictionary<int, cConfigIdcr>();

        public cConfigValidate(iFloorController p_iFloorController)
        {
            m_iFloorController = p_iFloorController;
        }

        protected iFloorController FloorController
        {
            get { return m_iFloorController; }
        }
        /// <summary>
        /// Cardinality, description and literal are trimmed, so " 1..1 " still matches "1..1" in
        /// ValidateCardinality.
        /// </summary>
        public void AddFeature(string sFeature, string sCardinality, string Description,string sLiteral)
        {

            m_lFeatureElementsIn.Add(Convert.ToInt32(sFeature));
            m_lCardinality.Add(sCardinality.Trim());
            m_lDescription.Add(Description.Trim());
            m_lLiteral.Add(sLiteral.Trim());
        }
        /// <summary>
        /// A repeated IDCR number raises a configuration error before anything is added, because
        /// SaveError throws.
        /// </summary>
        public void AddIdcr(string sIdcr, string sDescription)
        {
            if (m_lConfigIdcr.ContainsKey(Convert.ToInt32(sIdcr)))
                cManagerError.SaveError("Error de configuracion en el XML. Ya existe el IDCR " + sIdcr);
            m_lConfigIdcr.Add(Convert.ToInt32(sIdcr),new cConfigIdcr(Convert.ToInt32(sIdcr),sDescription,this.FloorController.Catalog));
        }

        /// <summary>
        /// Returns the IDCR numbers in the dictionary's enumeration order; ValidatePolygons
        /// processes them in this order.
        /// </summary>
        public List<int> GetIdcrs()
        {
            List<int> lIdcrConfig = new List<int>();
            foreach (cConfigIdcr oConfigIdcr in m_lConfigIdcr.Values)
                lIdcrConfig.Add(oConfigIdcr.Idcr);
            return lIdcrConfig;
        }
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an IDCR that was never added.
        /// </summary>
        public cConfigIdcr GetConfigIdcr(int pIdcr)
        {
            return m_lConfigIdcr[pIdcr];
        }
       

        /// <summary>
        /// The IDCR must already exist, since the indexer throws for an unknown key.
        /// LoadFromXMLInfoFloor calls AddIdcr before adding any interior elements. Feature and
        /// group must be integer strings.
        /// </summary>
        public bool AddConfigIdcr(int pIdcr, string psFeature, string psCardinality, string psExcluyeGroup)
        {
            cConfigIdcr oIdcrConfig = m_lConfigIdcr[pIdcr];
            if (oIdcrConfig == null)
                return false;
            oIdcrConfig.AddIdcrConfig(Convert.ToInt32(psFeature), psCardinality, Convert.ToInt32(psExcluyeGroup));
            return true;
        }
    }
}
