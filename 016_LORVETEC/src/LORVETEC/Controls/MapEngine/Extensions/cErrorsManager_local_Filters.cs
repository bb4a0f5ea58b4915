/*
 * Narrows a list of error items through a chain of filter objects. cFiltersManager holds the chain
 * and, for each candidate, asks every enabled filter in list order, stopping at the first
 * rejection, then hands the verdict by ref to its cErrorsManager before keeping the item. Each
 * concrete filter compares one property of the item (code, owning element, state, owning GIS file)
 * with a value picked in a cConfigurer dialog. The visibility filter instead checks the map
 * workspace and caches feature lookups that RefreshStatus rebuilds. Filters reach the errors
 * manager through Manager, so that property must be set before Configure, RefreshStatus or the
 * visibility check runs.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    //
    // Patron de disenho = Chain of Responsibilities
    //
    abstract internal class cFilter
    {
        /// <summary>
        /// Back reference to the owning chain; subclasses read Manager.ErrorsManager from it, so it
        /// must be assigned before they are used.
        /// </summary>
        private cFiltersManager m_oManager;
        /// <summary>
        /// Defaults to false, so a newly added filter is skipped by cFiltersManager.Filter until
        /// Enabled is set to true.
        /// </summary>
        private bool m_bEnabled;
        /// <summary>
        /// Returns true to keep the item; one false from any enabled filter drops it from the
        /// chain's result.
        /// </summary>
        public abstract bool Filter(LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem);
        /// <summary>
        /// bCancel is set to true only when the user cancels the dialog, so the caller can discard
        /// a filter that was never configured.
        /// </summary>
        public abstract void Configure(out bool bCancel);
        public abstract void RefreshStatus();

        public cFiltersManager Manager { get { return m_oManager; } set { m_oManager = value; } }
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
    }

    //
    // Gestiona cadena de filtros.
    // 

    internal class cFiltersManager
    {
        /// <summary>
        /// Filters run in list order, and evaluation stops at the first rejection, so cheaper or
        /// more selective filters placed first save calls.
        /// </summary>
        private List<cFilter> m_lFilters = new List<cFilter>();
        private cErrorsManager m_oManager;

        public cFiltersManager(cErrorsManager oManager)
        {
            m_oManager = oManager;
        }

        public cErrorsManager ErrorsManager { get { return m_oManager; } }

        public List<cFilter> Filters{get { return m_lFilters; }}

        /// <summary>
        /// Returns a new list and leaves lCandidates untouched. With no filters, or none enabled,
        /// every item reaches FilterError as accepted; FilterError gets the flag by ref and its
        /// value after that call decides whether the item is kept.
        /// </summary>
        public List<LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem> Filter(List<LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem> lCandidates)
        {
            List<LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem> lFiltered = new List<LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem>();

            if (lCandidates != null)
            {
                bool bAccepted;
                foreach (LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem in lCandidates)
                {
                    bAccepted = true;
                    // Disabled filters are ignored rather than counted as rejections; the break
                    // skips the remaining filters once one says no.
                    foreach (cFilter oFilter in m_lFilters)
                    {
                        if (oFilter.Enabled)
                        {
                            if (!oFilter.Filter(oItem))
                            {
                                bAccepted = false;
                                break;
                            }
                        }
                    }

                    //
                    // Persona que usa el sistema
                    //
                    m_oManager.FilterError(oItem, ref bAccepted);

                    //
                    // Finalmente, si pasa los filtros, anade a la lista seleccionada
                    //
                    if (bAccepted)
                    {
                        lFiltered.Add(oItem);
                    }
                }
            }

            // A null candidate list yields an empty list, not null.
            return lFiltered;
        }

        /// <summary>
        /// Every filter is refreshed, enabled or not, so a filter that is enabled later already has
        /// current state.
        /// </summary>
        public void RefreshStatus()
        {
            foreach (cFilter oFilter in m_lFilters)
            {
                oFilter.RefreshStatus();
            }
        }
    }

    /// <summary>
    /// Keeps only items whose Code equals the configured code.
    /// </summary>
    internal class cCodeFilter : cFilter
    {
        public override bool Filter(LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem)
        {
            return (oItem.Code == m_nCode);
        }

        public int Code { get { return m_nCode; } set { m_nCode = value; } }

        /// <summary>
        /// Until Configure or the Code setter runs, only items whose code is int.MinValue pass.
        /// </summary>
        private int m_nCode = int.MinValue;
        
        /// <summary>
        /// The dialog lists the errors manager's Codes. OK copies the chosen code; Cancel sets
        /// bCancel; any other result leaves both the code and bCancel unchanged.
        /// </summary>
        public override void Configure(out bool bCancel)
        {
            bCancel = false;

            cConfigurer oConfigurer = new cConfigurer(this.Manager.ErrorsManager.Codes, eTypes.Code);
            DialogResult eDialogResult = oConfigurer.ShowDialog();
            switch (eDialogResult)
            {
                case DialogResult.OK:
                    this.Code = oConfigurer.Code;
                    break;
                case DialogResult.Cancel:
                    bCancel = true;
                    break;
            }

        }

        public override void RefreshStatus()
        {
        }
    }

    /// <summary>
    /// Keeps only items whose owning list belongs to the configured element; while Element is unset
    /// (null) it matches only lists whose Element is null.
    /// </summary>
    internal class cElementFilter : cFilter
    {
        public override bool Filter(LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem)
        {
            return (oItem.OwnerList.Element == m_oElement);
        }

        public cElement Element { get { return m_oElement; } set { m_oElement = value; } }

        private cElement m_oElement;        
        public override void Configure(out bool bCancel)
        {
            bCancel = false;

            cConfigurer oConfigurer = new cConfigurer(Manager.ErrorsManager.Elements, eTypes.Element);
            DialogResult eDialogResult = oConfigurer.ShowDialog();
            switch (eDialogResult)
            {
                case DialogResult.OK:
                    this.Element = oConfigurer.Element;
                    break;
                case DialogResult.Cancel:
                    bCancel = true;
                    break;
            }

        }

        public override void RefreshStatus()
        {
        }
    }

    /// <summary>
    /// Keeps only items in the configured state; until configured, m_eState holds the enum's
    /// default (zero) value.
    /// </summary>
    internal class cStateFilter : cFilter
    {
        public override bool Filter(LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem)
        {
            return (oItem.State == m_eState);
        }

        public LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorsHandler.eErrorStates State { get { return m_eState; } set { m_eState = value; } }

        private LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorsHandler.eErrorStates m_eState;

        public override void Configure(out bool bCancel)
        {
            bCancel = false;

            cConfigurer oConfigurer = new cConfigurer(Manager.ErrorsManager.States, eTypes.State);
            DialogResult eDialogResult = oConfigurer.ShowDialog();
            switch(eDialogResult)
            {
                case DialogResult.OK:
                    this.State = oConfigurer.State;
                    break;
                case DialogResult.Cancel:
                    bCancel = true;
                    break;
            }
        }

        public override void RefreshStatus()
        {
        }
    }

    /// <summary>
    /// Keeps only items whose owning list came from the configured GIS file; unset, it matches
    /// lists whose OwnerFile is null.
    /// </summary>
    internal class cGisFileFilter : cFilter
    {
        public override bool Filter(LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem)
        {
            return (oItem.OwnerList.OwnerFile == m_oGisFile);
        }

        public cGisFile GisFile { get { return m_oGisFile; } set { m_oGisFile = value; } }

        private cGisFile m_oGisFile;      
        public override void Configure(out bool bCancel)
        {
            bCancel = false;

            cConfigurer oConfigurer = new cConfigurer(Manager.ErrorsManager.GisFiles, eTypes.GISFile);
            DialogResult eDialogResult = oConfigurer.ShowDialog();
            switch (eDialogResult)
            {
                case DialogResult.OK:
                    this.GisFile = oConfigurer.GisFile;
                    break;
                case DialogResult.Cancel:
                    bCancel = true;
                    break;
            }

        }

        public override void RefreshStatus()
        {
        }
    }

    /// <summary>
    /// Keeps items whose GIS file is shown and enabled in the map workspace and whose feature is
    /// not disabled.
    /// </summary>
    internal class cVisibilityFileFilter : cFilter
    {
        /// <summary>
        /// Both caches are keyed by the same GIS files: RefreshStatus fills them together, which is
        /// why Filter can index m_mMapFeatures directly once m_mFeatureFiles has the key.
        /// </summary>
        private Dictionary<cGisFile, c3dFeatureFile> m_mFeatureFiles = new Dictionary<cGisFile, c3dFeatureFile>();
        private Dictionary<cGisFile, Dictionary<int, cMapFeature>> m_mMapFeatures = new Dictionary<cGisFile, Dictionary<int, cMapFeature>>();

        public override bool Filter(LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorItem oItem)
        {
            bool bVisible = true;
            c3dFeatureFile o3dFeatureFile;
            cGisFile oGisFile = oItem.OwnerList.OwnerFile;
            // A file missing from the cache, including every file before the first RefreshStatus,
            // makes the item invisible.
            if (!m_mFeatureFiles.TryGetValue(oGisFile, out o3dFeatureFile))
            {
                bVisible = false;
            }
            else
            {
                if (!o3dFeatureFile.GetEnabled())
                {
                    bVisible = false;
                }
                else
                {
                    cMapFeature oMapFeature = null;
                    Dictionary<int, cMapFeature> mfFileFeatures = m_mMapFeatures[oGisFile];
                    // A feature id absent from the cache reloads that file's loaded features once
                    // and retries, so features loaded since the last refresh are found.
                    if (!mfFileFeatures.TryGetValue(oItem.OwnerList.Element.idFeature, out oMapFeature))
                    {
                        mfFileFeatures = LoadMapFeatures(o3dFeatureFile); 
                        m_mMapFeatures[oGisFile] = mfFileFeatures;
                        mfFileFeatures.TryGetValue(oItem.OwnerList.Element.idFeature, out oMapFeature);
                    }

                    // An item whose feature is still not found stays visible; only a found,
                    // disabled feature hides it.
                    if ((oMapFeature != null) && (!oMapFeature.GetEnabled()))
                    {
                        bVisible = false;
                    }
                }
            }

            // The errors manager gets the last word and may change bVisible in either direction.
            Manager.ErrorsManager.FilterErrorVisibility(oItem, ref bVisible);

            return bVisible;
        }

        /// <summary>
        /// Needs no settings, so no dialog is shown and it never reports cancellation.
        /// </summary>
        public override void Configure(out bool bCancel)
        {
            bCancel = false;
        }

        /// <summary>
        /// Both caches are cleared first, so files removed from the workspace stop matching.
        /// </summary>
        public override void RefreshStatus()
        {
            m_mFeatureFiles.Clear();
            m_mMapFeatures.Clear();
            
            // With no map window or workspace the caches stay empty and every item starts out
            // invisible.
            if (Manager.ErrorsManager.m_oMapWND != null && 
                Manager.ErrorsManager.m_oMapWND.Workspace != null)
            {
                c3dFeatureFile o3dFeatureFile = null;
                cGisFile oGisFile = null;
                Dictionary<int, cMapFeature> mfFileFeatures = null;

                foreach (c3dObject o3dObject in Manager.ErrorsManager.m_oMapWND.Workspace.Objects)
                {
                    o3dFeatureFile = o3dObject as c3dFeatureFile;
                    if (o3dFeatureFile != null)
                    {
                        oGisFile = o3dFeatureFile.GetGisFile();
                        // If two workspace objects share a GIS file, the later one replaces the
                        // earlier in both caches.
                        m_mFeatureFiles[oGisFile] = o3dFeatureFile;

                        mfFileFeatures = LoadMapFeatures(o3dFeatureFile);
                        m_mMapFeatures[oGisFile] = mfFileFeatures;
                    }
                }
            }
        }

        /// <summary>
        /// Indexes the file's currently loaded features by Id; a duplicate Id keeps the last
        /// feature seen.
        /// </summary>
        private Dictionary<int, cMapFeature> LoadMapFeatures(c3dFeatureFile o3dFeatureFile)
        {
            Dictionary<int, cMapFeature> dictMapFeatures = new Dictionary<int, cMapFeature>();
            
            cMapFeature[] aFeatures = o3dFeatureFile.GetLoadedFeatures();
            foreach(cMapFeature oFeature in aFeatures)
            {
                dictMapFeatures[oFeature.Id] = oFeature;
            }
            return dictMapFeatures;
        }

    }

}
