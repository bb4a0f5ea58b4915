/*
 * Keeps per-sketch alphanumeric data (floors, subareas and urban units, each counted by its
 * centroid elements) in step with the sketch editor's floor controller, and shows property pages
 * for the centroid picked in a recordset explorer. Assigning MapWindow drives everything: it
 * detaches the handlers bound to the old window, and for a sketch workspace it attaches map and
 * floor handlers and finds or creates the cAlphanumericContext kept in the sketch tag, loading its
 * Info from an XML file beside the sketch. Floor events check centroid additions and deletions and
 * keep the centroid counts, and the first current-floor change builds or reconciles Info through
 * SynchronizeCurrentContext. Info is written back to the XML file when the sketch is saved or
 * exported. Most helpers read CurrentContext.Info directly, so they need a context to be set
 * first.
 */
namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using LORVETEC.Persistency;
    using LORVETEC.Utils;
    using LORVETEC.Utils.GUI.PropertyPages;
    using LORVETEC.Controls.WinFormsUI;

    using GeomEngine = LORVETEC.Graphics.GeomEngine;

    using LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric;
    using LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric.Validation;
    using LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Utils;

    using System.Xml;
    using System.IO;
    using System.Xml.XPath;

    using LORVETEC.Data;

    /// <summary>
    /// Its state is split between instance fields (selection, property window, validator) and the
    /// context object that is shared through the sketch tag.
    /// </summary>
    internal class cAltavanAlphanumericController : LORVETEC.Controls.MapEngine.Extensions.JalreTec.cAlphanumericControllerBase
    {
        #region Miembros

        /// <summary>
        /// Holds the last searched recordset, or the first recordset of the last selection; it is
        /// null when the selection is empty.
        /// </summary>
        protected GeomEngine.IMemRecordset m_oSelection;
        
        // Contenedor de las propiedades
        protected cPropertyPagesContainerDockContent m_oPPContainer;

        // Validador
        protected cValidation m_oValidator;

        #endregion

        #region Miembros

        /// <summary>
        /// Backing field for CurrentContext. The same object is stored in the sketch tag under this
        /// controller's Id, so the MapWindow setter can fetch it again with GetTag when the
        /// workspace is reopened.
        /// </summary>
        private cAlphanumericContext m_oCurrentContext;

        #endregion

        /// <summary>
        /// Does no work; configuration comes from LoadFromXML and the per-window setup from the
        /// MapWindow setter.
        /// </summary>
        public cAltavanAlphanumericController()
        {
        }

        #region InitializableFromXML

        /// <summary>
        /// Inicializa el objeto mediante los datos que encuentra en XPath
        /// </summary>
        public override void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
        {
            // The base configuration loads first; the validator below is built on top of it.
            base.LoadFromXML(oContext, oNavigator);

            // The ".//" path searches all descendants of the current node, and only the first
            // match is used.
            XPathNavigator oAlphanumeric = oNavigator.SelectSingleNode(".//ControladorAlfanumérico");
            // The validator is only built in the configuration (Global) context; in any other context, and when
            // there is no Validación node, m_oValidator stays null and the floor and sketch checks
            // do nothing.
            if (oAlphanumeric != null && oContext == ePersistencyContext.Global)
            {
                XPathNavigator oValidation = null;

                // Validación
                oValidation = oAlphanumeric.SelectSingleNode("./Validación");
                if (oValidation != null)
                {
                    // The validator receives this controller so that it can reach the controller
                    // while checking.
                    m_oValidator = new cValidation(this);
                    m_oValidator.LoadFromXML(oValidation);
                }
            }
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Map window
        /// </summary>
        public override cMapWndCtrl MapWindow
        {
            get
            {
                return base.MapWindow;
            }
            set
            {
                // Here this.MapWindow is still the old window, because base.MapWindow is assigned
                // only further down.
                if (this.MapWindow != null)
                {
                    // Removing a handler with a freshly built delegate works because C# delegate
                    // equality compares target and method. Removing a handler that was never
                    // attached has no effect.
                    FloorController.CurrentFloorChanged -= new FloorEventHandler(FloorController_CurrentFloorChanged);
                    FloorController.FloorAdded -= new FloorEventHandler(FloorController_FloorAdded);
                    FloorController.FloorRemoved -= new FloorEventHandler(FloorController_FloorRemoved);

                    FloorController.AddedElement -= new SketchElementEventHandler(FloorController_AddedElement);
                    FloorController.AddingElement -= new CancelSketchElementEventHandler(FloorController_AddingElement);
                    FloorController.DeletingElement -= new CancelSketchElementEventHandler(FloorController_DeletingElement);
                    FloorController.DeletedElement -= new SketchElementEventHandler(FloorController_DeletedElement);

                    FloorController.SavingSketch -= new EventHandler(FloorController_SavingSketch);

                    // This branch runs only when the editor's floor controller is the Altavan
                    // type; otherwise AltavanFloorController is null.
                    if (AltavanFloorController != null)
                    {
                        AltavanFloorController.FloorsDataChanged -= new FloorEventHandler(FloorController_FloorsDataChanged);
                    }

                    // These window handlers are attached only for sketch workspaces, but removing
                    // them unconditionally is harmless.
                    MapWindow.OnLoadedRecordsetExplorer -= new GeomEngine.cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(MapWindow_OnLoadedRecordsetExplorer);
                    MapWindow.OnSearchedElements -= new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements);
                    MapWindow.OnSelectedElements -= new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements);

                    // Going through the property instead of the field also hides the property
                    // window and disables the commands through RefreshGUI.
                    CurrentContext = null;

                    if (m_oPPContainer != null)
                    {
                        m_oPPContainer.Clear();
                    }
                }

                // Handlers were detached above while the old window was still current, because
                // FloorController and AltavanFloorController resolve through the editor and must
                // be the same instances they were attached to.
                base.MapWindow = value;

                // Now reads the new value. It is null either when null was assigned or when the
                // base setter stored null.
                if (this.MapWindow != null)
                {
                    // Only sketch workspaces get an active controller. For any other workspace the
                    // else branch resets the base window, so this getter then returns null and
                    // later assignments detach nothing.
                    if (this.CroquisEditor.ExtractionController.IsSketch(this.MapWindow.Workspace))
                    {
                        MapWindow.OnLoadedRecordsetExplorer += new GeomEngine.cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(MapWindow_OnLoadedRecordsetExplorer);

                        MapWindow.OnSearchedElements += new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements);
                        MapWindow.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements);

                        cSketchTag oSketchTag = this.CroquisEditor.ExtractionController.GetSketchTag(value.Workspace);
                        // The "as" cast turns a tag of any other type into null, which is handled
                        // the same as having no context.
                        CurrentContext = oSketchTag.GetTag(this.Id.ToString()) as cAlphanumericContext;
                        // A stored context whose Info is null, for example after a failed XML
                        // load, is replaced by a fresh context and loaded again.
                        if (CurrentContext == null || CurrentContext.Info == null)
                        {
                            // Lo primero que hacemos cuando no hay contexto es crear uno y poner su
                            // referencia en el contexto del croquis
                            CurrentContext = new cAlphanumericContext();
                            // The context is stored in the tag before loading, so the tag keeps it
                            // even if LoadSketchXMLData fails and leaves Info null. In that case
                            // SynchronizeCurrentContext later builds Info from the sketch itself.
                            oSketchTag.SetTag(this.Id.ToString(), CurrentContext);

                            // Cargamos los datos del croquis
                            LoadSketchXMLData();
                        }

                        // Floor handlers are attached only after CurrentContext is set, because
                        // they all dereference it.
                        if (FloorController != null)
                        {
                            FloorController.CurrentFloorChanged += new FloorEventHandler(FloorController_CurrentFloorChanged);
                            FloorController.FloorAdded += new FloorEventHandler(FloorController_FloorAdded);
                            FloorController.FloorRemoved += new FloorEventHandler(FloorController_FloorRemoved);

                            FloorController.AddingElement += new CancelSketchElementEventHandler(FloorController_AddingElement);
                            FloorController.AddedElement += new SketchElementEventHandler(FloorController_AddedElement);

                            FloorController.DeletingElement += new CancelSketchElementEventHandler(FloorController_DeletingElement);
                            FloorController.DeletedElement += new SketchElementEventHandler(FloorController_DeletedElement);

                            FloorController.SavingSketch += new EventHandler(FloorController_SavingSketch);

                            if (AltavanFloorController != null)
                            {
                                AltavanFloorController.FloorsDataChanged += new FloorEventHandler(FloorController_FloorsDataChanged);
                            }
                        }
                    }
                    else
                    {
                        // No estamos sobre un croquis, eliminar referencia a la ventana ya que el controlador debe ser ignorado
                        base.MapWindow = null;
                    }
                }
            }
        }

        /// <summary>
        /// CheckFloor
        /// </summary>
        public override void CheckFloor(int nFloorId)
        {
            // Without a validator nothing is checked. The two error collections returned by the
            // validator are not used by this method.
            if (m_oValidator != null)
            {
                GeomEngine.cElements oLogicalErrorElements;
                GeomEngine.cElements oPositionErrorElements;

                m_oValidator.CheckFloor(nFloorId, out oLogicalErrorElements, out oPositionErrorElements);
            }
        }

        /// <summary>
        /// CheckSketch
        /// </summary>
        public override void CheckSketch()
        {
            // Same as CheckFloor, but over the whole sketch.
            if (m_oValidator != null)
            {
                GeomEngine.cElements oLogicalErrorElements;
                GeomEngine.cElements oPositionErrorElements;

                m_oValidator.CheckSketch(out oLogicalErrorElements, out oPositionErrorElements);
            }
        }

        /// <summary>
        /// ExportAlphanumericData : Necesario para poder acoplarse al evento de JalreTec que
        /// invoca a este método en los controladores alfanuméricos
        /// </summary>
        public override void ExportAlphanumericData()
        {
            // Writes the same file as the SavingSketch handler.
            SaveSketchXMLData();
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Setting it has side effects. Null hides and clears an open property window. A context
        /// that already inspects an object shows its pages again. Every assignment ends with
        /// RefreshGUI, so commands follow whether a context exists.
        /// </summary>
        public  cAlphanumericContext CurrentContext
        {
            set
            {
                // The field is assigned before ShowPropertyPages runs, because that method
                // compares against CurrentContext.InspectedObject. With the window visible it
                // therefore returns at once, and with the window hidden or closed it shows the
                // window again.
                m_oCurrentContext = value;

                if (m_oCurrentContext == null && m_oPPContainer != null)
                {
                    m_oPPContainer.Clear();
                    m_oPPContainer.Hide();
                }

                if (m_oCurrentContext != null && m_oCurrentContext.InspectedObject != null)
                {
                    ShowPropertyPages(m_oCurrentContext.InspectedObject);
                }

                RefreshGUI();
            }
            get
            {
                return m_oCurrentContext;
            }
        }

        /// <summary>
        /// Returns null for an unknown floor id. CurrentContext and its Info must both be non-null.
        /// </summary>
        public cAlphanumericInfo.cFloor GetFloorInfo(int nFloorId)
        {
            cAlphanumericInfo.cFloor oFloor = null;

            CurrentContext.Info.Floors.TryGetValue(nFloorId, out oFloor);

            return oFloor;
        }

        #endregion

        #region Eventos Propios
       
        #region Mapwindow

        /// <summary>
        /// Evento de actualizar el controlador de datos alfanuméricos
        /// </summary>
        void MapWindow_OnSearchedElements(GeomEngine.IMemRecordset oRecordset)
        {
            // A search result replaces whatever selection was held before.
            m_oSelection = oRecordset;
        }

        void MapWindow_OnSelectedElements(GeomEngine.IMemRecordset[] pRecordsets)
        {
            m_oSelection = null;
            // A null or empty array leaves the selection null. Otherwise only the first recordset
            // is kept.
            if (pRecordsets != null && pRecordsets.Length > 0)
            {
                m_oSelection = pRecordsets[0];
            }
        }

        #endregion

        #region FloorController

        void FloorController_CurrentFloorChanged(cFloorControllerContext oContext, cFloorInfo oCurrentFloorInfo)
        {
            // Synchronization runs only while Info is missing or not yet synchronized.
            // SynchronizeCurrentContext then sets Synchronized to true, so later floor changes
            // skip it.
            if (CurrentContext.Info == null || CurrentContext.Info.Synchronized == false)
            {
                if (oContext != null)
                {
                    SynchronizeCurrentContext();
                }
            }
        }

        void FloorController_DeletingElement(GeomEngine.cElement oElement, cFloorInfo oFloorInfo, GeomEngine.cGisFile oGisFile, ref bool bCancel)
        {
            // The element's feature id is mapped to a general floor feature so that it can be
            // compared with the eStandardFeatures values.
            int nFeature = FloorController.GetGeneralFloorFeature(oElement.idFeature);

            if (nFeature == (int)eStandardFeatures.FloorCentroid) // Centroide de planta
            {
                GeomEngine.cElements oFloorCentroids =  FloorController.GetFloorElements(nFeature, oFloorInfo);
                // Count == 1 means the element being deleted is the floor's last centroid, so the
                // delete is cancelled with a warning. A floor with two centroids lets the first
                // one go.
                if (oFloorCentroids != null && oFloorCentroids.Count == 1) // Proximo a eliminar último centroide
                {
                    MessageBox.Show(ResourceHelper.GetString("UnableToDeleteFloorCentroid"), ResourceHelper.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bCancel = true;
                }
            }
        }

        void FloorController_DeletedElement(GeomEngine.cElement oElement, cFloorInfo oFloorInfo, GeomEngine.cGisFile oGisFile)
        {
            int nFeature = FloorController.GetGeneralFloorFeature(oElement.idFeature);

            if (nFeature == (int)eStandardFeatures.SubareaCentroid) // Centroide de subárea
            {
                // The subarea is found through the element's numeric text. Non-numeric text or an
                // unknown id gives null and leaves the counts unchanged.
                cAlphanumericInfo.cSubarea oSubarea = GetSubarea(oElement);
                if (oSubarea != null)
                {
                    oSubarea.CentroidsCount--;
                    // CentroidsCount is the number of centroid elements that share one id. With
                    // two centroids for subarea 7, the first deletion takes the count from 2 to 1
                    // and keeps the entry; the second takes it to 0 and removes the subarea with
                    // its data.
                    if (oSubarea.CentroidsCount <= 0)
                    {
                        CurrentContext.Info.Subareas.Remove(oSubarea.Id);
                    }
                }
            }
            else if (nFeature == (int)eStandardFeatures.UrbanUnitCentroid) // Centroide de unidad urbana
            {
                cAlphanumericInfo.cUrbanUnit oUrbanUnit = GetUrbanUnit(oElement);
                if (oUrbanUnit != null)
                {
                    oUrbanUnit.CentroidsCount--;
                    if (oUrbanUnit.CentroidsCount <= 0)
                    {
                        CurrentContext.Info.UrbanUnits.Remove(oUrbanUnit.Id);
                    }
                }
            }
        }

        void FloorController_AddingElement(GeomEngine.cElement oElement, cFloorInfo oFloorInfo, GeomEngine.cGisFile oGisFile, ref bool bCancel)
        {
            // Elements flagged InvokedSketch skip every check below.
            if (oElement.HasFlagState(GeomEngine.eGeometryStates.InvokedSketch))
            {
                return;
            }

            int nFeature = FloorController.GetGeneralFloorFeature(oElement.idFeature);

            if (nFeature == (int)eStandardFeatures.SubareaCentroid) // Centroide de subárea
            {
                // The text property becomes the centroid's id, so it must be numeric; otherwise
                // the add is cancelled.
                string strText = (string)oElement.GetProperty("text").Value;
                if (!TextUtils.IsNumeric(strText))
                {
                    MessageBox.Show("El centroide de subárea debe ser un número");
                    bCancel = true;
                    return;
                }
            }
            else if (nFeature == (int)eStandardFeatures.UrbanUnitCentroid) // Centroide de unidad urbana
            {
                string strText = (string)oElement.GetProperty("text").Value;
                if (!TextUtils.IsNumeric(strText))
                {
                    MessageBox.Show("El centroide de unidad urbana debe ser un número");
                    bCancel = true;
                    return;
                }

                // GetUrbanUnit searches all of Info.UrbanUnits without looking at floors, so any
                // existing unit with this id cancels the add. Subareas, by contrast, may have
                // several centroids.
                cAlphanumericInfo.cUrbanUnit oUrbanUnit = GetUrbanUnit(oElement);
                if (oUrbanUnit != null) // Unidad urbana ya existe en la planta actual
                {
                    MessageBox.Show("La unidad urbana ya existe.");
                    bCancel = true;
                }
            }
        }

        void FloorController_AddedElement(GeomEngine.cElement oElement, cFloorInfo oFloorInfo, GeomEngine.cGisFile oGisFile)
        {
            int nFeature = FloorController.GetGeneralFloorFeature(oElement.idFeature);

            if (nFeature == (int)eStandardFeatures.SubareaCentroid) // Centroide de subárea
            {
                // The centroid's text becomes the subarea id. AddSubareaCentroid creates the entry
                // or raises its count by one.
                int nId = Convert.ToInt32(oElement.GetProperty("text").Value);

                AddSubareaCentroid(nId);
            }
            else if (nFeature == (int)eStandardFeatures.UrbanUnitCentroid) // Centroide de unidad urbana
            {
                int nId = Convert.ToInt32(oElement.GetProperty("text").Value);

                AddUrbanUnitCentroid(nId);

                // Links the unit to the floor the new element lies on, provided that both the unit
                // and the floor are known to Info.
                SetUrbanUnitFloor(oElement);
            }
        }

        void FloorController_FloorsDataChanged(cFloorControllerContext oContext, cFloorInfo oFloorInfo)
        {
            // Renumbers the floor orders and rewrites the labels of the floor centroids.
            RefreshFloorsData();
        }

        void FloorController_FloorRemoved(cFloorControllerContext oContext, cFloorInfo oFloorInfo)
        {
            if (CurrentContext.Info != null && oContext != null)
            {
                // Drops the alphanumeric data of the removed floor. Nothing happens when Info has
                // not been built yet.
                CurrentContext.Info.Floors.Remove(oFloorInfo.Id);
            }
        }

        void FloorController_FloorAdded(cFloorControllerContext oContext, cFloorInfo oFloorInfo)
        {
            if (CurrentContext.Info != null && oContext != null)
            {
                cAlphanumericInfo.cFloor oFloor = new cAlphanumericInfo.cFloor(oFloorInfo);
                // Using the count before insertion puts the new floor last; with three floors it
                // gets Order 3. RefreshFloorsData then renumbers every floor in the controller's
                // order.
                oFloor.Order = CurrentContext.Info.Floors.Count;

                CurrentContext.Info.Floors[oFloor.Id] = oFloor;

                RefreshFloorsData();
            }
        }

        void FloorController_SavingSketch(object sender, EventArgs e)
        {
            SaveSketchXMLData();
        }

        #endregion

        #region cGisRecordsetCtrl

        /// <summary>
        /// oRecordsetCtrl_OnLoadedRecordsetExplorer : manejador asociado cuando se carga un explorador de recordset cGisRecordsetCtrl
        /// </summary>
        void MapWindow_OnLoadedRecordsetExplorer(GeomEngine.cGisRecordsetCtrl oRecordsetCtrl)
        {
            // Each recordset explorer loaded in the window is tracked, so changing its current
            // element can open property pages. OnDisposed undoes both subscriptions.
            oRecordsetCtrl.OnChangeCurrentElement += new GeomEngine.cGisRecordsetCtrl.ChangeCurrentElementEventHandler(oRecordsetCtrl_OnChangeCurrentElement);
            oRecordsetCtrl.OnDisposed += new GeomEngine.cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(oRecordsetCtrl_OnDisposed);
        }

        /// <summary>
        /// oRecordsetCtrl_OnDisposed : manejador asociado cuando se dispone un explorador de recordset cGisRecordsetCtrl
        /// </summary>
        void oRecordsetCtrl_OnDisposed(GeomEngine.cGisRecordsetCtrl oRecordsetCtrl)
        {
            // Detaches both handlers when the explorer goes away, so it holds no references to
            // this controller.
            oRecordsetCtrl.OnChangeCurrentElement -= new GeomEngine.cGisRecordsetCtrl.ChangeCurrentElementEventHandler(oRecordsetCtrl_OnChangeCurrentElement);
            oRecordsetCtrl.OnDisposed -= new GeomEngine.cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(oRecordsetCtrl_OnDisposed);
        }

        /// <summary>
        /// oRecordsetCtrl_OnChangeCurrentElement : manejador de cuando se cambia el elemento actual de un explorador de recordset
        /// </summary>
        void oRecordsetCtrl_OnChangeCurrentElement(GeomEngine.cElement oElement, int index)
        {
            if (oElement != null)
            {
                cFloorInfo oFloor = FloorController.GetFloor(oElement);
                // This label is shown when the element lies on no known floor.
                string strFloorName = "Desconocido";
                if (oFloor != null)
                {
                    strFloorName = oFloor.Name;
                }

                int nFeature = FloorController.GetGeneralFloorFeature(oElement.idFeature);

                SetStatusText("Elemento Seleccionado. Planta : " + strFloorName + " Feature : " + nFeature);

                if (nFeature == (int)eStandardFeatures.SubareaCentroid) // Centroide de subárea
                {
                    int? oId = GetCentroidId(oElement);
                    int nId = oId.Value;

                    // Pages open only for subareas already present in Info. ShowPropertyPages
                    // creates the container when needed, before its title is set here.
                    cAlphanumericInfo.cSubarea oSubarea = GetSubarea(oElement);
                    if (oSubarea != null)
                    {
                        ShowPropertyPages(oSubarea);
                        m_oPPContainer.Text = ResourceHelper.GetString("PropertiesOf") + " " + ResourceHelper.GetString("Subarea");
                    }
                }
                else if (nFeature == (int)eStandardFeatures.UrbanUnitCentroid) // Centroide de unidad urbana
                {
                    int? oId = GetCentroidId(oElement);
                    int nId = oId.GetValueOrDefault();

                    // Same flow as for subareas, with the urban unit's pages and title.
                    cAlphanumericInfo.cUrbanUnit oUrbanUnit = GetUrbanUnit(oElement);

                    if (oUrbanUnit != null)
                    {
                        ShowPropertyPages(oUrbanUnit);
                        m_oPPContainer.Text = ResourceHelper.GetString("PropertiesOf") + " " + ResourceHelper.GetString("UrbanUnit");
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Otros Métodos

        protected override void BuildCommandList()
        {
            // The base builds the command list, including m_oCheckFloorCommand, so its text can
            // only be set afterwards.
            base.BuildCommandList();

            // Init Commands's Text
            m_oCheckFloorCommand.Text = ResourceHelper.GetString("CheckFloor");
        }

        /// <summary>
        /// Every command is enabled and visible exactly when a context exists, and disabled and
        /// hidden otherwise.
        /// </summary>
        protected override void RefreshGUI()
        {
            foreach (cCommand oCommand in m_lCommands)
            {
                bool bEnabled = (CurrentContext != null);

                oCommand.Enabled = bEnabled;
                oCommand.Visible = bEnabled;
            }
        }

        /// <summary>
        /// There are two paths. With no Info, it is built from the sketch tag data, the
        /// controller's floors and a count of centroid elements. With existing Info (for example
        /// from the XML file), the floors are reconciled with the controller and the subareas and
        /// urban units without centroids are dropped.
        /// </summary>
        protected void SynchronizeCurrentContext()
        {
            cFloorControllerContext oFloorContext = FloorController.CurrentContext;

            if (CurrentContext.Info == null)
            {
                CurrentContext.Info = new cAlphanumericInfo();
                // CurrentSketchTag is null when the extraction controller is not the Altavan type.
                CurrentContext.Info.ImportSketchData(CurrentSketchTag);

                // Floors get Order 0, 1, 2 and so on, in the floor controller's order.
                foreach (int nFloor in oFloorContext.Floors)
                {
                    cAlphanumericInfo.cFloor oFloor = new cAlphanumericInfo.cFloor(FloorController.GetFloor(nFloor));
                    oFloor.Order = CurrentContext.Info.Floors.Count;

                    CurrentContext.Info.Floors[oFloor.Id] = oFloor;
                }

                // Centroides de subárea
                GeomEngine.cElements oSubareas = FloorController.GetFeatureElements((int)eStandardFeatures.SubareaCentroid);
                // Each centroid with numeric text raises its subarea's count, and non-numeric text
                // is ignored. Centroids with the texts "5", "5" and "x" give subarea 5 a count of
                // 2.
                foreach (GeomEngine.cElement oSubarea in oSubareas)
                {
                    int? oId = GetCentroidId(oSubarea);
                    if (oId != null)
                    {
                        int nId = oId.Value;

                        AddSubareaCentroid(nId);
                    }
                }

                // Centroides de unidad urbana
                GeomEngine.cElements oUrbanUnits = FloorController.GetFeatureElements((int)eStandardFeatures.UrbanUnitCentroid);
                // Each counted urban-unit centroid is also linked to the floor it lies on.
                foreach (GeomEngine.cElement oUrbanUnit in oUrbanUnits)
                {
                    int? oId = GetCentroidId(oUrbanUnit);
                    if (oId != null)
                    {
                        int nId = oId.Value;

                        AddUrbanUnitCentroid(nId);

                        SetUrbanUnitFloor(oUrbanUnit);
                    }
                }
            }
            else
            {
                // Plantas conocidas hasta ahora
                List<int> aFloors = new List<int>();
                // The list starts with every floor id known to Info. Ids the controller still has
                // are removed from it below, and whatever remains is deleted. Known {1,2,3}
                // against controller {1,3,4} adds 4 and removes 2.
                foreach (cAlphanumericInfo.cFloor oFloor in CurrentContext.Info.Floors.Values)
                {
                    aFloors.Add(oFloor.Id);
                }

                foreach (int nFloor in oFloorContext.Floors)
                {
                    cFloorInfo oFloorInfo = FloorController.GetFloor(nFloor);
                    cAlphanumericInfo.cFloor oFloor = null;

                    if (CurrentContext.Info.Floors.TryGetValue(nFloor, out oFloor) == false)
                    {
                        oFloor = new cAlphanumericInfo.cFloor(oFloorInfo);
                        oFloor.Order = CurrentContext.Info.Floors.Count;

                        CurrentContext.Info.Floors[oFloor.Id] = oFloor;
                    }
                    else // Nombre y subsuelo pueden haber sido cambiados por la ventana de propiedades de centroides de planta
                    {
                        // For floors Info already knows, name and underground flag are copied from
                        // Info to the controller, not the other way round.
                        oFloorInfo.Name = oFloor.Name;
                        oFloorInfo.IsUnderground = oFloor.Underground;
                    }

                    aFloors.Remove(nFloor);
                }

                // Eliminar las plantas que ya no existen
                foreach (int nRemovedFloor in aFloors)
                {
                    CurrentContext.Info.Floors.Remove(nRemovedFloor);
                }

                // Ordenar
                RefreshFloorsData();

                // Rebuild Lists
                FloorController.RebuildFloorsLists();

                // Centroides de subárea
                GeomEngine.cElements oSubareas = FloorController.GetFeatureElements((int)eStandardFeatures.SubareaCentroid);
                // Centroids with non-numeric text are skipped, as in the first path.
                foreach (GeomEngine.cElement oSubarea in oSubareas)
                {
                    int? oId = GetCentroidId(oSubarea);
                    if (oId != null)
                    {
                        int nId = oId.Value;

                        AddSubareaCentroid(nId);
                    }
                }

                // Eliminar posibles subáreas inválidas
                List<cAlphanumericInfo.cSubarea> aZeroCount = new List<cAlphanumericInfo.cSubarea>();
                // Removal is done in a second pass, so Values is not changed while it is being
                // enumerated.
                foreach (cAlphanumericInfo.cSubarea oSubarea in CurrentContext.Info.Subareas.Values)
                {
                    // A zero count means no centroid element names this subarea, so its entry is
                    // dropped.
                    if (oSubarea.CentroidsCount == 0)
                    {
                        aZeroCount.Add(oSubarea);
                    }
                }

                foreach (cAlphanumericInfo.cSubarea oSubarea in aZeroCount)
                {
                    CurrentContext.Info.Subareas.Remove(oSubarea.Id);
                }

                // Centroides de unidad urbana
                GeomEngine.cElements oUrbanUnits = FloorController.GetFeatureElements((int)eStandardFeatures.UrbanUnitCentroid);
                foreach (GeomEngine.cElement oUrbanUnit in oUrbanUnits)
                {
                    int? oId = GetCentroidId(oUrbanUnit);
                    if (oId != null)
                    {
                        int nId = oId.Value;

                        AddUrbanUnitCentroid(nId);

                        SetUrbanUnitFloor(oUrbanUnit);
                    }
                }

                // Eliminar posibles unidades urbanas inválidas
                List<cAlphanumericInfo.cUrbanUnit> aZeroCount2 = new List<cAlphanumericInfo.cUrbanUnit>();
                // Same two-pass removal, for urban units left without centroids.
                foreach (cAlphanumericInfo.cUrbanUnit oUrbanUnit in CurrentContext.Info.UrbanUnits.Values)
                {
                    if (oUrbanUnit.CentroidsCount == 0)
                    {
                        aZeroCount2.Add(oUrbanUnit);
                    }
                }

                foreach (cAlphanumericInfo.cUrbanUnit oUrbanUnit in aZeroCount2)
                {
                    CurrentContext.Info.UrbanUnits.Remove(oUrbanUnit.Id);
                }
            }
            
            // Both paths end here. Afterwards CurrentFloorChanged stops calling this method for
            // the context.
            CurrentContext.Info.Synchronized = true;
        }

        #endregion

        #region Propiedades Privadas

        /// <summary>
        /// Resolved through CroquisEditor on every access, so it always follows the editor's
        /// current controller.
        /// </summary>
        protected iExtractionController ExtractionController
        {
            get
            {
                return CroquisEditor.ExtractionController;
            }
        }

        protected iFloorController FloorController
        {
            get
            {
                return CroquisEditor.FloorController;
            }
        }

        /// <summary>
        /// Null when the floor controller is not the Altavan type.
        /// </summary>
        protected cAltavanFloorController AltavanFloorController
        {
            get
            {
                return FloorController as cAltavanFloorController;
            }
        }

        /// <summary>
        /// Null when the extraction controller is not the Altavan type. It reads
        /// MapWindow.Workspace, so a window must be set.
        /// </summary>
        protected cAltavanSketchInfo CurrentSketchTag
        {
            get
            {
                cAltavanSketchInfo oInfo = null;
                cAltavanExtractionController oController = ExtractionController as cAltavanExtractionController;

                if (oController != null)
                {
                    oInfo = oController.GetSketchInfo(this.MapWindow.Workspace);
                }

                return oInfo;
            }
        }

        #endregion

        #region XML Sketch Data

        /// <summary>
        /// LoadSketchXMLData
        /// </summary>
        protected void LoadSketchXMLData()
        {
            // Any failure, including a missing file, bad XML or the empty name returned when there
            // is no sketch info, is traced and leaves Info null. SynchronizeCurrentContext then
            // builds Info from the sketch on the next floor change.
            try
            {
                string strXmlDataFileName = GetSketchXMLDataFileName();

                XmlDocument oDocument = new XmlDocument();
                oDocument.Load(strXmlDataFileName);

                CurrentContext.Info = new cAlphanumericInfo(oDocument.CreateNavigator());
            }
            catch (Exception ex)
            {
                Tracer.WriteError("Error cargando la información alfanumérica del croquis", ex);
                CurrentContext.Info = null;
            }
        }

        /// <summary>
        /// SaveSketchXMLData
        /// </summary>
        protected void SaveSketchXMLData()
        {
            try
            {
                string strXmlDataFileName = GetSketchXMLDataFileName();

                // Info is serialized, formatted, parsed again and saved. Errors, including a null
                // Info, are caught and shown in the status bar, not thrown.
                string strXml = XmlUtils.FormatXml(CurrentContext.Info.SaveToXML());

                XmlDocument oDocument = new XmlDocument();
                oDocument.LoadXml(strXml);

                oDocument.Save(strXmlDataFileName);

                SetStatusText(ResourceHelper.GetString("XmlDataSaved"));
            }
            catch (Exception e)
            {
                SetStatusText(ResourceHelper.GetString("XmlDataSaveFailed") + " " + e.Message);
            }

        }

        /// <summary>
        /// GetSketchXMLDataFileName
        /// </summary>
        protected string GetSketchXMLDataFileName()
        {
            // This empty default is returned when no Altavan sketch info is found.
            string strXmlDataFileName = "";

            cAltavanSketchInfo oTag = CurrentSketchTag;
            if (oTag != null)
            {
                // The data file sits beside the sketch file with the same name and an .xml
                // extension. For example, sketch "parcel.dxf" gives "parcel.xml". The method
                // returns an empty string when there is no Altavan sketch info.
                strXmlDataFileName = Path.ChangeExtension(oTag.FileName, ".xml");
            }

            return strXmlDataFileName;
        }

        protected void RefreshFloorsData()
        {
            // Runs only when both Info and a floor-controller context exist.
            if (CurrentContext.Info != null && FloorController.CurrentContext != null)
            {
                cAlphanumericInfo.cFloor oFloor;
                int nOrder = 0;
                // Order becomes the position in the controller's floor list: floors [10, 4, 7] get
                // orders 0, 1 and 2. The indexer expects every controller floor to be present in
                // Info.Floors.
                foreach (int nFloor in FloorController.CurrentContext.Floors)
                {
                    oFloor = CurrentContext.Info.Floors[nFloor];
                    oFloor.Order = nOrder++;
                }

                // Actualizar información de plantas en GeneralFloors
                cFloorInfo oCurrentFloorInfo;
                GeomEngine.cElements aFloors;
                // The second pass writes each floor's name into the text of its first
                // floor-centroid element, so the map label follows the name.
                foreach (int nFloor in FloorController.CurrentContext.Floors)
                {
                    oCurrentFloorInfo = FloorController.GetFloor(nFloor);

                    aFloors = FloorController.GetFloorElements((int)eStandardFeatures.FloorCentroid, oCurrentFloorInfo);
                    if (aFloors != null && aFloors.Count > 0)
                    {
                        aFloors[0].SetProperty("text", oCurrentFloorInfo.Name);
                    }
                }
            }
        }

        /// <summary>
        /// The id is the centroid's text read as a number: "12" gives 12, while "A" gives null.
        /// </summary>
        protected int? GetCentroidId(GeomEngine.cElement oCentroidElement)
        {
            int? oReturn = null;

            string strText = (string)oCentroidElement.GetProperty("text").Value;
            if (TextUtils.IsNumeric(strText))
            {
                oReturn = Convert.ToInt32(strText);
            }

            return oReturn;
        }

        /// <summary>
        /// Delegates to the id overload and returns null when the text is not numeric.
        /// </summary>
        protected cAlphanumericInfo.cSubarea GetSubarea(GeomEngine.cElement oSubareaElement)
        {
            cAlphanumericInfo.cSubarea oReturn = null;

            int? oId = GetCentroidId(oSubareaElement);

            if (oId != null)
            {
                oReturn = GetSubarea(oId.Value);
            }

            return oReturn;
        }

        /// <summary>
        /// Returns null when Info has no subarea with this id.
        /// </summary>
        protected cAlphanumericInfo.cSubarea GetSubarea(int nId)
        {
            cAlphanumericInfo.cSubarea oSubarea = null;

            CurrentContext.Info.Subareas.TryGetValue(nId, out oSubarea);

            return oSubarea;
        }

        /// <summary>
        /// A new subarea starts with count 0, so its first centroid gives it 1. Every later call
        /// for the same id adds one more.
        /// </summary>
        protected cAlphanumericInfo.cSubarea AddSubareaCentroid(int nId)
        {
            cAlphanumericInfo.cSubarea oSubarea = null;

            // Obtener información de la subárea
            if (CurrentContext.Info.Subareas.TryGetValue(nId, out oSubarea) == false)
            {
                oSubarea = new cAlphanumericInfo.cSubarea();
                oSubarea.Id = nId;

                CurrentContext.Info.Subareas[nId] = oSubarea;
            }

            oSubarea.CentroidsCount++;
            
            return oSubarea;
        }

        /// <summary>
        /// Same lookup path as GetSubarea, for urban units.
        /// </summary>
        protected cAlphanumericInfo.cUrbanUnit GetUrbanUnit(GeomEngine.cElement oUrbanUnitElement)
        {
            cAlphanumericInfo.cUrbanUnit oReturn = null;

            int? oId = GetCentroidId(oUrbanUnitElement);

            if (oId != null)
            {
                oReturn = GetUrbanUnit(oId.Value);
            }

            return oReturn;
        }

        /// <summary>
        /// Returns null when Info has no urban unit with this id.
        /// </summary>
        protected cAlphanumericInfo.cUrbanUnit GetUrbanUnit(int nId)
        {
            cAlphanumericInfo.cUrbanUnit oUrbanUnit = null;

            CurrentContext.Info.UrbanUnits.TryGetValue(nId, out oUrbanUnit);

            return oUrbanUnit;
        }

        /// <summary>
        /// Creates the entry for the first centroid and counts each call, exactly as
        /// AddSubareaCentroid does.
        /// </summary>
        protected cAlphanumericInfo.cUrbanUnit AddUrbanUnitCentroid(int nId)
        {
            cAlphanumericInfo.cUrbanUnit oUrbanUnit = null;

            if (CurrentContext.Info.UrbanUnits.TryGetValue(nId, out oUrbanUnit) == false)
            {
                oUrbanUnit = new cAlphanumericInfo.cUrbanUnit();
                oUrbanUnit.Id = nId;

                CurrentContext.Info.UrbanUnits[nId] = oUrbanUnit;
            }

            oUrbanUnit.CentroidsCount++;
            
            return oUrbanUnit;
        }

        protected void SetUrbanUnitFloor(GeomEngine.cElement oUrbanUnitElement)
        {
            // The floor is looked up from the element's position in the sketch.
            cFloorInfo oFloor = FloorController.GetFloor(oUrbanUnitElement);

            int? oId = GetCentroidId(oUrbanUnitElement);

            if (oId != null)
            {
                SetUrbanUnitFloor(oId.Value, oFloor.Id);
            }
        }

        /// <summary>
        /// Nothing is assigned unless both the unit and the floor are known to Info.
        /// </summary>
        protected void SetUrbanUnitFloor(int nUrbanUnitId, int nFloorId)
        {
            cAlphanumericInfo.cUrbanUnit oUrbanUnit = GetUrbanUnit(nUrbanUnitId);
            cAlphanumericInfo.cFloor oFloor = GetFloorInfo(nFloorId);

            if (oUrbanUnit != null && oFloor != null)
            {
                oUrbanUnit.Floor = oFloor;
            }
        }

        #endregion

        #region Propiedades Propias

        /// <summary>
        /// There are three cases: return early if the same object is already visible; clear the
        /// pages for an object without property pages; otherwise show the object. Each case except
        /// the early return also records the object as the inspected one.
        /// </summary>
        protected void ShowPropertyPages(object oObject)
        {
            iPropertyPages oPP = oObject as iPropertyPages;

            // Si no es el mismo objeto o simplemente no se había abierto la ventana, mostramos
            if (CurrentContext != null && CurrentContext.InspectedObject == oPP && m_oPPContainer != null && m_oPPContainer.DockState != DockState.Hidden)
            {
                return;
            }
            // En otro caso, si oPP == null, cancelamos vista, eliminando página actual
            else if (m_oPPContainer != null && oPP == null)
            {
                m_oPPContainer.Clear();
            }
            // En otro caso, si el objeto es nuevo, lo mostramos
            else
            {
                // The container is created lazily, and its events are hooked once for each new
                // instance.
                if (m_oPPContainer == null)
                {
                    m_oPPContainer = new cPropertyPagesContainerDockContent();
                    m_oPPContainer.FormClosed += new FormClosedEventHandler(m_oPPContainer_FormClosed);
                    m_oPPContainer.DockStateChanged += new EventHandler(m_oPPContainer_DockStateChanged);
                }
                m_oPPContainer.Show(CroquisEditor.DockPanel, oPP);
            }

            // The inspected object is stored even when it is null, so a later CurrentContext
            // assignment knows what to show again.
            if (CurrentContext != null)
            {
                CurrentContext.InspectedObject = oPP;
            }
        }

        /// <summary>
        /// Hiding the window also empties its pages.
        /// </summary>
        void m_oPPContainer_DockStateChanged(object sender, EventArgs e)
        {
            if (m_oPPContainer.DockState == DockState.Hidden)
            {
                m_oPPContainer.Clear();
            }
        }

        /// <summary>
        /// Closing drops the reference, so the next ShowPropertyPages creates a new container.
        /// </summary>
        void m_oPPContainer_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_oPPContainer.Clear();
            m_oPPContainer = null;
        }

        #endregion

        #region cAlphanumericContext

        /// <summary>
        /// Per-sketch state stored in the sketch tag by the MapWindow setter. Info is written to
        /// disk only through SaveSketchXMLData, and InspectedObject records the object whose pages
        /// were last shown.
        /// </summary>
        public class cAlphanumericContext
        {
            #region Miembros

            private cAlphanumericInfo m_oInfo;
            private iPropertyPages m_piInspectedObject;

            #endregion

            #region Propiedades

            [LORVETEC.Persistency.NonSerializableProperty]
            public cAlphanumericInfo Info
            {
                get                
                {
                    return m_oInfo;
                }
                set
                {
                    m_oInfo = value;
                }
            }

            [LORVETEC.Persistency.NonSerializableProperty]
            public iPropertyPages InspectedObject
            {
                get
                {
                    return m_piInspectedObject;
                }
                set
                {
                    m_piInspectedObject = value;
                }
            }

            #endregion
        }

        #endregion
    }
}
