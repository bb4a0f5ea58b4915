/*
 * Loads a GIS data source into a map-engine object and turns its elements into a draw list for
 * each frame. Open binds a cGisFile, aligns the SRS and coordinate transforms, builds the extent,
 * attaches a cgmdl symbology layer and may switch on streaming. PrepareRenderer then walks the
 * stream grid, the cursor's quad tree or every element, filters each one and appends it with its
 * resolved symbol to the _cKyPipelines buffer, which Render replays for each rendering pass.
 * Symbols come from m_oFeatures, a table of cMapFeature keyed by feature id; it is filled from
 * XML, from the cgmdl layer, or lazily by GetDefFeatureSymbol. MemReserved keeps an estimate of
 * loaded element memory so that PurgeResources can unload elements outside the frame once it
 * passes a fixed limit, and the m_bMskIs3D byte caches the 3D classification that the render-mode
 * checks read.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Controls.MapEngine.Renderer.OpenGL;
using LORVETEC.Controls.MapEngine.Streaming;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Win32;

namespace LORVETEC.Controls.MapEngine {
    #region class c3dFeatureFile
    [Serializable()]
    public class c3dFeatureFile : c3dObject {

        /// <summary>
        /// Open source backing this object: recordset, feature cursor, bounds and related-database
        /// info. Most methods return early or do nothing while it is null or not open.
        /// </summary>
        internal cGisFile m_oGisFile;
        /// <summary>
        /// Shape type read from the recordset on open. It is reset to 0 on close and drives the
        /// point, line, polygon and multipart branches in the render-mode checks.
        /// </summary>
        internal eShapeFileType m_eShapeType;

        /// <summary>
        /// Running estimate of memory held by loaded elements. LoadElement adds 24 per point, 4 per
        /// part and 30 per property, and PurgeElement and DisposeResources subtract the same
        /// amounts, so the figure only stays consistent if both sides keep these factors.
        /// </summary>
        public int MemReserved;
        /// <summary>
        /// Purge threshold: PurgeResources does nothing until MemReserved reaches this value and
        /// stops as soon as it falls back below it.
        /// </summary>
        private const int CNS_MEMR_STACK_MAXFILE = 2000000;

        /// <summary>
        /// Cursor over the file's elements, taken from m_oGisFile on open and nulled on close; its
        /// QuadTree, when present, selects the quad-tree preparation path.
        /// </summary>
        private cFeatureCursor m_oFeatureCursor;

        /// <summary>
        /// When true, Serialize writes the MapFeatures symbology block. Open sets it from the shape
        /// and source type unless the object was loaded from XML or already opened once.
        /// </summary>
        public bool ForceSavingSymbology;
        /// <summary>
        /// Cleared for image sources on open; when false, PreparePipeline never allows generalized
        /// drawing, so full vertices must be loaded.
        /// </summary>
        private bool m_bCanGeneralize;

        internal int m_iExplicitObjColor = -1;

        /// <summary>
        /// Set once the object has been read from XML or opened, which stops the file-based Open
        /// overload from recomputing ForceSavingSymbology.
        /// </summary>
        internal bool m_bSerialized;

        /// <summary>
        /// Symbol whose drawing state is currently pushed on the renderer. SetCurrentSymbol pops it
        /// before replacing it, so it must only hold a symbol that was actually pushed.
        /// </summary>
        internal cMapSymbol m_oCurrSymbol;

        /// <summary>
        /// Renderer seen by the last PrepareRenderer call. The static OnDestroyElement handler and
        /// DisposeResources use it to release per-element renderer resources outside a render call.
        /// </summary>
        private static IRenderer ms_oLastRenderer;
        internal static bool ms_bPolygonWireframe;
        /// <summary>
        /// Cached 3D classification bits; 0 means not yet computed. Is3D sets 0x01 or 0x02 and adds
        /// 0x10, while feature symbols add 0x04 (single polygon or line symbol) and 0x08 (single
        /// picture, text or point symbol).
        /// </summary>
        internal byte m_bMskIs3D;

        /// <summary>
        /// Reusable list of (symbol, element, generalized) entries built in PrepareRenderer and
        /// consumed in the same order by Render.
        /// </summary>
        private _cKyPipelines m_oKyPipelines;

        /// <summary>
        /// None, Element or Quad; set through the Streaming property and restored from XML.
        /// </summary>
        private eStreamingModes m_eStreaming;
        /// <summary>
        /// Grid of stream quads used only in Quad streaming mode; when not null it takes priority
        /// over the cursor's quad tree in PrepareRenderer and PurgeResources.
        /// </summary>
        private cStreamAtQuad[] m_pStreamQuadTree;

        /// <summary>
        /// Last feature ids resolved for point, line, polygon and text elements.
        /// GetDefFeatureSymbol reuses them for generalized elements without an id, which avoids a
        /// recordset property read; -9999 means none recorded yet.
        /// </summary>
        private int m_iFeatureID_PNT = -9999;
        private int m_iFeatureID_LNS = -9999;
        private int m_iFeatureID_POL = -9999;
        private int m_iFeatureID_TXT = -9999;

        #region Constructores
        /// <summary>
        /// Starts closed, with an empty feature table, no streaming, generalization allowed and
        /// symbology saving on. m_bMskIs3D at 0 makes the first Is3D call compute the mask.
        /// </summary>
        public c3dFeatureFile()
            : base() {
            m_oGisFile = new cGisFile();
            m_bMskIs3D = 0;

            m_eShapeType = 0;		//da igual
            m_oFeatures = new Hashtable();
            m_oCurrSymbol = null;
            m_eStreaming = eStreamingModes.None;
            m_bCanGeneralize = true;
            ForceSavingSymbology = true;
            m_bSerialized = false;
        }
        /// <summary>
        /// Only the base state is copied here; Serialize(c3dObject) is the member that copies the
        /// feature-file fields.
        /// </summary>
        public c3dFeatureFile(c3dFeatureFile oObject)
            : base(oObject) {
        }

        /// <summary>
        /// Subscribes once for the whole type, so that any destroyed cElement asks the last
        /// renderer to release its resources, whichever feature file owned it.
        /// </summary>
        static c3dFeatureFile() {
            cElement.OnDestroyElement += new EventHandler(OnDestroyElement);
        }
        #endregion

        #region Auxiliares funciones virtuales
        /// <summary>
        /// Pushes the SRS down to the open GIS file, then sets CheckingEquivsPT only for SRS 0 or
        /// when SystemConverter reports transform type 2, and clears it for every other value.
        /// </summary>
        public override int SRS {
            set {
                if (m_oGisFile != null)
                    m_oGisFile.SRS = value;

                if (value != 0 && SystemConverter.GetTransformSystemType(value) != 2)
                    m_eInitFlags &= ~eObjectFlags.CheckingEquivsPT;
                else
                    m_eInitFlags |= eObjectFlags.CheckingEquivsPT;

                base.SRS = value;
            }
        }
        
        /// <summary>
        /// Copies configuration from another feature file. The cGisFile reference is shared rather
        /// than reopened, while the feature table starts empty and the current symbol is dropped,
        /// so symbology is rebuilt on demand.
        /// </summary>
        public override void Serialize(c3dObject oObject) {
            base.Serialize(oObject);

            c3dFeatureFile oFtFile = (c3dFeatureFile)oObject;

            m_oGisFile = oFtFile.m_oGisFile;
            m_bMskIs3D = oFtFile.m_bMskIs3D;
            m_eShapeType = oFtFile.m_eShapeType;
            m_eStreaming = oFtFile.m_eStreaming;

            m_oFeatures = new Hashtable();
            m_oCurrSymbol = null;
            m_bCanGeneralize = oFtFile.m_bCanGeneralize;
            ForceSavingSymbology = oFtFile.ForceSavingSymbology;
            m_bSerialized = oFtFile.m_bSerialized;
        }

        /// <summary>
        /// Writes the object element with its attributes, the related-database block and, when
        /// ForceSavingSymbology is true, every loaded feature, and then closes the element itself.
        /// </summary>
        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement) {
            cMapAliases oCurrAliases = (m_oWorkspace != null) ? m_oWorkspace.m_oAliases : new cMapAliases(true);

            base.Serialize(oXwriter, false);
            oXwriter.WriteAttributeString("ForceSavingSymbology", ForceSavingSymbology.ToString());
            oXwriter.WriteAttributeString("Streaming", ((int)m_eStreaming).ToString ());

            // The database paths are rewritten through the workspace aliases only for writing; the
            // finally block puts the original strings back, so the in-memory paths stay expanded
            // even if serialization throws.
            if (m_oGisFile != null && m_oGisFile.RelGeoDBInfo != null) {
                string sLkDatabase = m_oGisFile.RelGeoDBInfo.LkDatabase;
                string sIxDatabase = m_oGisFile.RelGeoDBInfo.IxDatabase;

                try {
                    if (m_oGisFile.RelGeoDBInfo.LkDatabase != null)
                        m_oGisFile.RelGeoDBInfo.LkDatabase = oCurrAliases.Collapse(m_oGisFile.RelGeoDBInfo.LkDatabase);
                    if (m_oGisFile.RelGeoDBInfo.IxDatabase != null)
                        m_oGisFile.RelGeoDBInfo.IxDatabase = oCurrAliases.Collapse(m_oGisFile.RelGeoDBInfo.IxDatabase);

                    m_oGisFile.RelGeoDBInfo.Serialize(oXwriter);
                } finally {
                    m_oGisFile.RelGeoDBInfo.LkDatabase = sLkDatabase;
                    m_oGisFile.RelGeoDBInfo.IxDatabase = sIxDatabase;
                }
            }
            
            // Features are written in Hashtable order, so their order in the XML is not stable
            // between saves.
            if (m_oFeatures != null && m_oFeatures.Count > 0 && ForceSavingSymbology) {
                oXwriter.WriteStartElement("MapFeatures");
                
                foreach (cMapFeature oMapFeature in m_oFeatures.Values)
                    oMapFeature.Serialize(oXwriter, false, oCurrAliases);

                oXwriter.WriteEndElement();
            }

            oXwriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the object element, expands related-database paths through the aliases and
        /// rebuilds m_oFeatures from the nested MapFeatures block, notifying the workspace for each
        /// feature added.
        /// </summary>
        public override void Serialize(XmlTextReader oXreader) {
            cMapAliases oCurrAliases = (m_oWorkspace != null) ? m_oWorkspace.m_oAliases : new cMapAliases(true);

            // Set before base parsing so that a later Open keeps the ForceSavingSymbology value
            // read from the XML instead of recomputing it.
            m_bSerialized = true;
            base.Serialize(oXreader);

            // A missing attribute gives a null string, which Convert turns into false and 0, so
            // old XML loads with symbology saving off and streaming None.
            ForceSavingSymbology = Convert.ToBoolean(oXreader.GetAttribute("ForceSavingSymbology"));
            m_eStreaming = (eStreamingModes) Convert.ToInt32(oXreader.GetAttribute("Streaming"));

            if (cRelGeoDBInfo.HasGeoDBPresent(oXreader)) {
                m_oGisFile.RelGeoDBInfo = new cRelGeoDBInfo(oXreader);

                if (m_oGisFile.RelGeoDBInfo.LkDatabase != null)
                    m_oGisFile.RelGeoDBInfo.LkDatabase = oCurrAliases.Expand(m_oGisFile.RelGeoDBInfo.LkDatabase);
                if (m_oGisFile.RelGeoDBInfo.IxDatabase != null)
                    m_oGisFile.RelGeoDBInfo.IxDatabase = oCurrAliases.Expand(m_oGisFile.RelGeoDBInfo.IxDatabase);
            }

            // A self-closing element has no MapFeatures child, so the existing feature table is
            // left as it is.
            if (oXreader.IsEmptyElement)
                return;

            // Moves into the element's content; ReadInnerXml then consumes all the children, which
            // are wrapped in a MapFeatures root so the XPath below can address them.
            oXreader.Read();
            
            XmlDocument oDoc = new XmlDocument();

            oDoc.AppendChild (oDoc.CreateXmlDeclaration("1.0", "utf-8", null));

            XmlElement oElement = oDoc.CreateElement("MapFeatures");
            oElement.InnerXml = oXreader.ReadInnerXml();
            
            string sXml = oElement.OuterXml;
            
            XPathDocument oXdoc = new XPathDocument(new StringReader(sXml));
            XPathNavigator oXpath = oXdoc.CreateNavigator();

            XPathNodeIterator oXitr = oXpath.Select("./MapFeatures/MapFeature");

            // Existing features are dropped only once a MapFeatures block is being parsed.
            if (oXitr != null) {
                m_oFeatures.Clear();

                cMapFeature oFeature = null;

				while (oXitr.MoveNext()) {
                    XPathNavigator oXelem = oXitr.Current;

                    oFeature = new cMapFeature();
                    oFeature.Serialize(oXelem, oCurrAliases);
    				// Hashtable.Add throws on a repeated feature id, so two MapFeature entries
    				// with the same Id abort the load.
    				m_oFeatures.Add(oFeature.Id, oFeature);
                    MyOnLoadedFeature(oFeature);

                    if (m_oWorkspace != null)
                        m_oWorkspace.NotifyState(eNotifyCodes.FeatureAdded, this, oFeature);
				}
			}
        }

        /// <summary>
        /// Returns this object's page and the related-database page ahead of any pages supplied by
        /// DoPreparingPropertyPages.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages() {
            IPropertyPage[] pPages = new IPropertyPage[2];

            pPages[0] = new c3dFeatureFilePage(this);
            pPages[1] = new cRelGeoDBInfoPage(null, m_oGisFile);
            return cPropertySheet.ConcatPropertyPages(pPages, DoPreparingPropertyPages());
        }

        /// <summary>
        /// Builds the frame's draw list: reopens if needed, merges cgmdl features, updates feature
        /// views, resets the pipeline, then prepares elements through the stream grid, the cursor
        /// quad tree or a linear scan. Returns false when nothing should be drawn.
        /// </summary>
        protected override bool PrepareRenderer(IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll) {
            ms_oLastRenderer = oRenderer; 

            // With a forced feature enabled and vertices still needing initialization, the source
            // is reopened first; a failed reopen skips this object for the frame.
            if ((m_eInitFlags & eObjectFlags.InitVertices) != 0 && m_oForceUseFeature != null && m_oForceUseFeature.GetEnabled())
                if (!OpenInfo ())
                    return false;
            
            if (!base.PrepareRenderer(oRenderer, oCamera, ixObject, ref pSkipAll))
                return false;

            // The cgmdl layer's enabled features are merged into a clone so that m_oFeatures
            // itself is not changed; entries already in the table win over layer entries with the
            // same id.
            Hashtable hFeaturesMap = m_oFeatures;

            if (m_oCxmlTreeInfo != null && m_oCxmlTreeInfo.Layer != null) {
                hFeaturesMap = (Hashtable)hFeaturesMap.Clone();

                foreach (cMapFeature oFeature in m_oCxmlTreeInfo.Layer.GetFeatures()) {
                    if (oFeature.GetEnabled() && !hFeaturesMap.ContainsKey(oFeature.Id))
                        hFeaturesMap.Add(oFeature.Id, oFeature);
                }
            }
            
            if (hFeaturesMap != null && hFeaturesMap.Count > 0) {
                bool bUpdatedViews = oCamera.m_oFtViewState.UpdateFeatureViews(hFeaturesMap, this.GetExtent ());
                
                // Outside selection, if no feature view applies to this extent, the object is
                // flagged as not drawable and no pipeline is built, not even an empty one.
                if (oRenderer.m_bSelecting == 0 && !bUpdatedViews) {
                    m_bNeedDrawObject = false;  // No se pinta ni el void
                    return false;
                }
                
                // Computes the 3D mask lazily the first time features are present.
                if (m_bMskIs3D == 0)
                    Is3D();
            }

            int iElmCount = 0;

            // Clears the Pipelined flags left from the previous frame and empties the list;
            // without this, elements would be skipped as already added.
            m_oKyPipelines.PreparePipeline();
            SetCurrentSymbol(oRenderer, null);

            // Nuevo inicialización de features, solo en este momento se añaden los features al mapping
            oRenderer.InitFeatureReferences(this);
            double zEye = oCamera.m_oEyePos.z;

            // Stream quads take priority, then the cursor's quad tree, then a scan of every
            // element; the recursive paths may set pSkipAll to abort.
            if (m_pStreamQuadTree != null)
                PreparePipeline(m_pStreamQuadTree, hFeaturesMap, ref iElmCount, oRenderer, oCamera, oCamera.m_oFrustum, zEye, ref pSkipAll);
            else if (m_oFeatureCursor.QuadTree != null)
                PreparePipeline(m_oFeatureCursor.QuadTree, hFeaturesMap, ref iElmCount, oRenderer, oCamera, oCamera.m_oFrustum, zEye, ref pSkipAll);
            else
                PreparePipeline(m_oFeatureCursor, hFeaturesMap, ref iElmCount, oRenderer, oCamera, oCamera.m_oFrustum, zEye, ref pSkipAll);
            
            // Views are updated again after preparation, since preparing elements can add features
            // to hFeaturesMap through the shared table.
            oRenderer.FreeFeatureReferences();
            oCamera.m_oFtViewState.UpdateFeatureViews(hFeaturesMap, this.GetExtent());
            
            return true;
        }

        /// <summary>
        /// Replays the prepared pipeline. A symbol's drawing state is pushed only when the first
        /// element under it passes CheckRenderMode, so symbols with nothing to draw in this pass
        /// never touch the renderer state.
        /// </summary>
        protected override void Render(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll) {
            eRenderingPassModes eRenderMode = oRenderer.RenderMode;

            cMapSymbol oSymbol, oElemSymbol;
            _cKyPipeline oKyPipeline;
            
            oRenderer.InitFeatureReferences(this);

            SetCurrentSymbol(oRenderer, null);

            int iRenderMode = 0;
            bool bFirstRendering = false;
            bool bFileIs3D = IGisRecordset.Is3D(m_eShapeType);

            // Pipeline entries keep the order in which they were added; consecutive entries that
            // share a symbol reuse the pushed state.
            for (int i = 0, n = m_oKyPipelines.ItemsCount; i < n; i++) {
                oKyPipeline = m_oKyPipelines.Items[i];

                oElemSymbol = oKyPipeline.Symbol;
                oSymbol = m_oCurrSymbol;
                
                // On a symbol change, the previous state is popped and the mode mask recomputed.
                // m_oCurrSymbol stays null until an element is drawn, so a symbol with no drawn
                // element is rechecked for its next entry.
                if (!ReferenceEquals(oSymbol, oElemSymbol)) {
                    iRenderMode = GetKyPipeline(oRenderer, oCamera, oElemSymbol);
                    SetCurrentSymbol(oRenderer, null);

                    oSymbol = oElemSymbol;
                    bFirstRendering = true;
                }
                
                // Example: a 2D line entry with no 3D symbol bits, camera not forced 2D, is drawn
                // in the Lines2D pass and skipped in Lines3D.
                if (CheckRenderMode(oRenderer, oCamera, eRenderMode, iRenderMode, oKyPipeline.Element, bFileIs3D)) {
                    if (bFirstRendering) {
                        bFirstRendering = false;
                        SetCurrentSymbol(oRenderer, oElemSymbol);
                        oRenderer.MyPushDrawingState(oElemSymbol, oKyPipeline.Element);
                    }
                    
                    // In element-id selection, each element's id is loaded as its name so a hit
                    // can be mapped back to the element.
                    if(oRenderer.m_bSelecting == (int) eSelectionTypes.IdElement )
                        oRenderer.LoadName(oKyPipeline.Element.id);

                    oRenderer.MyRender(oKyPipeline.Element, oKyPipeline.Symbol, oKyPipeline.Generalized);

                    if (OnRenderElement != null)
                        OnRenderElement(this, oKyPipeline.Element, oKyPipeline.Symbol, oKyPipeline.Generalized);
                }
            }

            // Pops whatever symbol is still pushed, leaving the renderer's drawing state as it was
            // before Render.
            oRenderer.FreeFeatureReferences();
            SetCurrentSymbol(oRenderer, null);

            oCamera.m_oFtViewState.UpdateFeatureViews(m_oFeatures, this.GetExtent());
        }

        /// <summary>
        /// Walks the flat stream grid: loaded quads that overlap the frustum are prepared, and
        /// quads that overlap but are not loaded are handed to StmBuffer instead of being drawn
        /// this frame.
        /// </summary>
        private bool PreparePipeline(cStreamAtQuad[] pQuads, Hashtable hFeatures, ref int pElmCount, IRenderer oRenderer, c3dCamera oCamera, cFrustum oFrustum, double zEye, ref bool pSkipAll) {
            cStreamAtQuad oStreamAtQuad;
            cExtent oExtent;
            bool bHasPrepared = false;

            for (int i = 0, n = pQuads.GetLength(0); i < n; i++) {
                oStreamAtQuad = pQuads[i];
                oExtent = oStreamAtQuad.GetExtent();

                if (oFrustum.Overlaps2D(oExtent, zEye)) {
                    if (oStreamAtQuad.IsLoaded) {
                        bHasPrepared |= PreparePipeline(oStreamAtQuad, hFeatures, ref pElmCount, oRenderer, oCamera, oFrustum, zEye, ref pSkipAll);
                    } else {
                        StmBuffer.Add(m_oWorkspace, oStreamAtQuad, oStreamAtQuad, true);
                    }
                }
            }

            return bHasPrepared;
        }

        /// <summary>
        /// Recursive quad-tree walk: a quad outside the frustum, or one where no feature view
        /// applies, is skipped with its children but still returns true, because only an abort
        /// returns false.
        /// </summary>
        private bool PreparePipeline(cQuad oQuad, Hashtable hFeatures, ref int pElmCount, IRenderer oRenderer, c3dCamera oCamera, cFrustum oFrustum, double zEye, ref bool pSkipAll) {
            cExtent oExtent = oQuad.GetExtent();
            
            if (!oFrustum.Overlaps2D(oExtent, zEye))
                return true;

            if (!oCamera.m_oFtViewState.UpdateFeatureViews(hFeatures, oQuad.GetExtent()))
                return true;

            cElement oElement;
            int i = 0, ii = oQuad.RefsElements.Count, ixElement = 0;

            for (; i < ii; i++) {
                // Every 500 elements the key state for code 0x1B is polled; when it is down,
                // pSkipAll is set and false propagates up to stop preparation.
                if ((++pElmCount) % 500 == 0)
                    if (Win32.GetAsyncKeyState(0x1B) != 0) {
                        pSkipAll = true;
                        return false; // Abortar
                    }

                ixElement = (int)oQuad.RefsElements[i];
                
                oElement = m_oFeatureCursor.GetElement(ixElement);
                PreparePipeline(oRenderer, hFeatures, oCamera, oFrustum, zEye, oElement, ixElement);

            }

            // Children are visited after this quad's own element references, and an abort in any
            // child stops the walk at once.
            for (i = 0; i < 4; i++)
                if (oQuad.pcChilds[i] != null)
                    if (!PreparePipeline(oQuad.pcChilds[i], hFeatures, ref pElmCount, oRenderer, oCamera, oFrustum, zEye, ref pSkipAll))
                        return false;

            return true;
        }

        /// <summary>
        /// Linear path used when there is neither a stream grid nor a quad tree; it visits indices
        /// 0 to NumElements-1 and polls the abort key in the same way as the quad-tree walk.
        /// </summary>
        private bool PreparePipeline(cFeatureCursor oFeatureCursor, Hashtable hFeatures, ref int pElmCount, IRenderer oRenderer, c3dCamera oCamera, cFrustum oFrustum, double zEye, ref bool pSkipAll) {
            cElement oElement;
            
            for (int i = 0, ii = oFeatureCursor.NumElements; i < ii; i++) {
                if ((++pElmCount) % 500 == 0)
                    if (Win32.GetAsyncKeyState(0x1B) != 0) {
                        pSkipAll = true;
                        return false; // Abortar
                    }

                oElement = oFeatureCursor.GetElement(i);
                PreparePipeline(oRenderer, hFeatures, oCamera, oFrustum, zEye, oElement, i);
            }
            
            return true;
        }

        /// <summary>
        /// Decides whether one element joins the draw list. It passes through extent loading,
        /// state, selection, duplicate, frustum and feature-view filters, loads vertices if
        /// generalization is not allowed, resolves its symbol and appends it.
        /// </summary>
        private void PreparePipeline(IRenderer oRenderer, Hashtable hFeatures, c3dCamera oCamera, cFrustum oFrustum, double zEye, cElement oElement, int index) {
            // With Element streaming, LoadExtent hands the element to StmBuffer and returns false,
            // so the element waits for a later frame.
            if (oElement.pExtent == null) {
                if (!LoadExtent(oElement, index, false))
                    return;
            }

            // Deleted or hidden elements are never drawn.
            if ((oElement.State & eGeometryStates.Deleted) != 0 || (oElement.State & eGeometryStates.Hidded) != 0)
                return;

            // During element-id selection, elements with a feature id are kept only if the
            // renderer accepts them for selection.
            if (oRenderer.m_bSelecting == (int) eSelectionTypes.IdElement && oElement.idFeature != -9999 && !oRenderer.CheckSelectingElement(oElement))
                return;
            
            // Evita repetir elementos ya añadidos al pipeline
            if ((oElement.State & eGeometryStates.Pipelined) != 0)
                return;

            if (!oFrustum.Overlaps2D(oElement.pExtent, zEye))
                return;

            cMapFeature oFeature;
            int iFeatureIndexView;
            cMapFeatureView oFeatureView;

            // An element whose feature is known is drawn only if the feature has views, a current
            // view index other than -1, and that view is enabled.
            if (oElement.idFeature != -9999 && hFeatures.ContainsKey(oElement.idFeature)) {
                oFeature = hFeatures[oElement.idFeature] as cMapFeature;

                if (oFeature.Views == null || oFeature.Views.Count <= 0)
                    return;

                iFeatureIndexView = oFeature.Views.CurrentIndexView;

                if (iFeatureIndexView == -1)
                    return;

                oFeatureView = oFeature.Views[iFeatureIndexView];

                if (!oFeatureView.GetEnabled())
                    return;
            }

            // Generalization needs the file to allow it, no element-id selection, and the
            // renderer's approval for this type and extent; otherwise full vertices are required.
            bool bAllowGeneralization = m_bCanGeneralize && (oRenderer.m_bSelecting != (int)eSelectionTypes.IdElement) && oRenderer.CanGeneralizeFrame(oElement.Type, oElement.pExtent);

            // Calcula la posición de los vértices no generalizados
            if (!bAllowGeneralization && oElement.Geometry.pPoints == null && !LoadElement(oElement, index, false, true))
                return;

            // The symbol comes from the renderer, which may in turn call GetDefFeatureSymbol; a
            // null or disabled symbol drops the element.
            cMapSymbol pSymbol = oRenderer.UpdateDefaultSymbol(oElement, index, bAllowGeneralization, false); 

            if (pSymbol == null || !pSymbol.GetEnabled())
                return;

            // Si estaba pendiente de render... lo deshabilita
            if ((oElement.State&eGeometryStates.RenderTypePending) != 0) {
                oElement.State &= ~eGeometryStates.RenderTypePending;
                DisposeResources(oElement);
            }

            // Genera un frame de pintado por elemento
            if (m_oKyPipelines.AppendPipeline(pSymbol, oElement, bAllowGeneralization)) {
                if (OnBeforeRenderElement != null)
                    OnBeforeRenderElement(this, oElement, pSymbol, bAllowGeneralization);
            }
        }

        /// <summary>
        /// Builds the mask Render passes to CheckRenderMode: 0x0004 for a single polygon or line
        /// symbol when the camera is not forced 2D, 0x0008 for a single picture, text or point
        /// symbol, and 0x0100 during element-id selection.
        /// </summary>
        internal int GetKyPipeline (IRenderer oRenderer, c3dCamera oCamera, cMapSymbol oSymbol) {
            int iMask = 0;

            if (!oCamera.m_bForced2D && cMapSymbol.HasSingleSymbol (oSymbol, eSymbolTypes.PolygonSymbol | eSymbolTypes.LineSymbol, true))
                iMask |= 0x0004;

            if (cMapSymbol.HasSingleSymbol (oSymbol, eSymbolTypes.PictureSymbol | eSymbolTypes.TextSymbol | eSymbolTypes.PointSymbol, true))
                iMask |= 0x0008;

            if (oRenderer.m_bSelecting == (int) eSelectionTypes.IdElement)
                iMask |= 0x0100;

            return iMask;
        }

        /// <summary>
        /// Whole-file check of whether this object takes part in the current pass, based on the
        /// cached 3D mask, the shape type and the camera's forced-2D flag.
        /// </summary>
        protected override bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera) {
            eRenderingPassModes eRenderMode = oRenderer.RenderMode;

            if (eRenderMode == eRenderingPassModes.None)
                return false;

            bool bForced2D = oCamera.m_bForced2D;
            // Reads the cached mask without recomputing it, so the result depends on Is3D having
            // already run.
            bool bFileIs3D = !((m_bMskIs3D & 0x01) == 0);
            bool bFileIs2D = !bFileIs3D || bForced2D;

            bool bSymbol3D = !((m_bMskIs3D & 0x04) == 0) && !bForced2D;
            bool bSymbol2D = !((m_bMskIs3D & 0x08) == 0);

            // Points3D always passes, as does Points2D with a 2D symbol under a forced-2D camera;
            // multipart files and the All pass also always take part.
            if ((bSymbol2D && eRenderMode == eRenderingPassModes.Points2D && bForced2D) || eRenderMode == eRenderingPassModes.Points3D)
                return true;

            if (eRenderMode == eRenderingPassModes.All || IGisRecordset.IsMulPartType(m_eShapeType))
                    return true;

            if (IGisRecordset.IsPointType(m_eShapeType)) {
                if (eRenderMode == eRenderingPassModes.Points2D)
                    if (bFileIs2D || bForced2D)
                        return true;

                if (eRenderMode == eRenderingPassModes.Points3D)
                    if (bFileIs3D || bSymbol3D)
                        return true;

                return false;
            }

            if (IGisRecordset.IsLineType(m_eShapeType)) {
                if (eRenderMode == eRenderingPassModes.Lines2D)
                    if (bFileIs2D)
                        return true;

                if (eRenderMode == eRenderingPassModes.Lines3D)
                    if (bFileIs3D || bSymbol3D)
                        return true;

                return false;
            }

            // During selection, polygon files follow only the plain 2D and 3D rules, without the
            // 2D-file with 3D-symbol case below.
            if (oRenderer.m_bSelecting > 0) {
                if (eRenderMode == eRenderingPassModes.Polygons2D)
                    if (bFileIs2D)
                        return true;

                if (eRenderMode == eRenderingPassModes.Polygons3D)
                    if (bFileIs3D || bSymbol3D)
                        return true;

                return false;
            }

            // Outside the two point passes, a 2D file carrying a 3D symbol joins every pass.
            switch (eRenderMode) {
                case eRenderingPassModes.Points2D: break;
                case eRenderingPassModes.Points3D: break;

                default:
                    if (bFileIs2D && bSymbol3D)
                        return true;
                    break;
            }

            if (eRenderMode == eRenderingPassModes.Polygons2D || eRenderMode == eRenderingPassModes.Lines2D)
                if (bFileIs2D)
                    return true;

            if (eRenderMode == eRenderingPassModes.Polygons3D || eRenderMode == eRenderingPassModes.Lines3D)
                if (bFileIs3D || bSymbol3D)
                    return true;
            
            return false;
        }

        /// <summary>
        /// Element-level form of CheckRenderingMode. The element's own extent can make it 3D, and a
        /// 3D symbol keeps 2D elements out of 2D passes; a missing element, missing extent or None
        /// pass returns false.
        /// </summary>
        internal bool CheckRenderMode(IRenderer oRenderer, c3dCamera oCamera, eRenderingPassModes eRenderMode, int iKyPipeline, cElement oElement, bool bFeatureFileIs3D) {
            if (oElement == null || oElement.pExtent == null || eRenderMode == eRenderingPassModes.None)
                return false;

            bool bForced2D = oCamera.m_bForced2D;
            // An element counts as 3D if the file's shape type is 3D or its own extent is 3D; a
            // forced-2D camera makes it also count as 2D.
            bool bElemIs3D = bFeatureFileIs3D || oElement.pExtent.Is3D();
            bool bElemIs2D = !bElemIs3D || bForced2D;

            bool bSymbol3D = ((iKyPipeline & 0x0004) != 0) && !oCamera.m_bForced2D;
            bool bSymbol2D = !((iKyPipeline & 0x0008) == 0);

            if ((bSymbol2D && eRenderMode == eRenderingPassModes.Points2D && bForced2D) || eRenderMode == eRenderingPassModes.Points3D)
                return true;

            if (eRenderMode == eRenderingPassModes.All)
                return true;

            if (oElement.Type == eGeometryTypes.Point) {
                if (eRenderMode == eRenderingPassModes.Points2D)
                    if (bElemIs2D && !bSymbol3D)
                        return true;

                if (eRenderMode == eRenderingPassModes.Points3D)
                    if (bElemIs3D || bSymbol3D)
                        return true;

                return false;
            }

            // A line flagged NotArc is not treated as a line here and falls through to the polygon
            // rules.
            if (oElement.Type == eGeometryTypes.Line && (oElement.State & eGeometryStates.NotArc) == 0) {
                if (eRenderMode == eRenderingPassModes.Lines2D)
                    if (bElemIs2D && !bSymbol3D)
                        return true;

                if (eRenderMode == eRenderingPassModes.Lines3D)
                    if (bElemIs3D || bSymbol3D)
                        return true;

                return false;
            }

            // Example: a polygon element with a 3D extent in a Polygons3D pass is drawn; in
            // Polygons2D it is drawn only when the camera is forced 2D and the symbol has no 3D
            // bit.
            if (oRenderer.m_bSelecting > 0) {
                if (eRenderMode == eRenderingPassModes.Polygons2D)
                    if (bElemIs2D && !bSymbol3D)
                        return true;

                if (eRenderMode == eRenderingPassModes.Polygons3D)
                    if (bElemIs3D || bSymbol3D)
                        return true;

                return false;
            }

            if (eRenderMode == eRenderingPassModes.Polygons2D || eRenderMode == eRenderingPassModes.Lines2D)
                if (bElemIs2D && !bSymbol3D)
                    return true;

            if (eRenderMode == eRenderingPassModes.Polygons3D || eRenderMode == eRenderingPassModes.Lines3D)
                if (bElemIs3D || bSymbol3D) 
                    return true;

            return false;
        }

        /// <summary>
        /// Decides whether the object is drawn in the current 2D or 3D drawing step. It refuses
        /// line passes while a shadow is rendered and refuses any unopened source.
        /// </summary>
        internal override bool CheckNowDrawObject (c3dCamera oCamera, bool bDrawing3D) {
            if (m_oWorkspace != null && (m_oWorkspace.m_eInitFlags & eObjectFlags.RenderingShadow) != 0)
                if ((m_oWorkspace.m_oRenderer.RenderMode & (eRenderingPassModes.Lines2D | eRenderingPassModes.Lines3D)) != 0)
                    return false;
            
            if (!m_bNeedDrawObject || m_oWorkspace == null || m_oGisFile == null || !m_oGisFile.IsOpen ())
                return false;
            
            // A forced-2D camera draws every file during the 2D step, whatever its dimension.
            if (!bDrawing3D && oCamera.m_bForced2D)
                return true;

            if (m_bMskIs3D == 0)
                Is3D();

            bool bFileIs3D = !((m_bMskIs3D & 0x01) == 0);
            bool bSymbol3D = ((m_bMskIs3D & 0x04) != 0 && !oCamera.m_bForced2D);
            bool bSymbol2D = !((m_bMskIs3D & 0x08) == 0);

            // Pinta los objetos multiparte
            // Acepta objetos identificados 2D con símbolos 3D y
            // objetos identificados 3D con símbolos 2D
            if (IGisRecordset.IsMulPartType(m_eShapeType) || bSymbol3D || bSymbol2D)
                return true;

            // Is3D returns the cached answer here, since the mask was computed above.
            bFileIs3D = Is3D();

            return (bDrawing3D && bFileIs3D) || (!bDrawing3D && !bFileIs3D);
        }

        /// <summary>
        /// In OpenGL, when the camera is not forced 2D, a Z polygon offset specific to this object
        /// is set; with other renderers nothing is pushed.
        /// </summary>
        protected override void PushDrawingState(IRenderer oRenderer, c3dCamera oCamera, int ixObject) {
            eRenderingPassModes eRenderMode = oRenderer.RenderMode;

            if (!oCamera.m_bForced2D && oRenderer.IsOGLImplementation())
                (oRenderer as cGlRenderer).SetZPolygonOffset(this, ixObject);
        }

        /// <summary>
        /// Classifies the file and caches the result in m_bMskIs3D. Example: no terrain and a
        /// non-3D, non-multipart shape give 0x02 and false, but a feature with a single line symbol
        /// then ORs in 0x04, making 0x06 and true.
        /// </summary>
        public override bool Is3D() {
            // Only the exact value 0x02 means not 3D, so any symbol bit set later turns the answer
            // to true.
            if (m_bMskIs3D != 0)
                return m_bMskIs3D != 0x02;
            
            // With a 3D terrain every file counts as 3D (0x01); 0x10 additionally marks data that
            // is 3D itself, judged by the extent for multipart shapes and by the shape type
            // otherwise.
            if (m_oWorkspace.HasTerrain3D()) {
                if (IGisRecordset.IsMulPartType(m_eShapeType))
                    m_bMskIs3D = m_oExtent.Is3D() ? (byte) (0x01 | 0x10) : (byte) 0x01;

                else
                    m_bMskIs3D = IGisRecordset.Is3D(m_eShapeType) ? (byte) (0x01 | 0x10) : (byte) 0x01;

            } else {
                if (IGisRecordset.IsMulPartType(m_eShapeType))
                    m_bMskIs3D = m_oExtent.Is3D() ? (byte) (0x01 | 0x10) : (byte) 0x02;

                else
                    m_bMskIs3D = IGisRecordset.Is3D(m_eShapeType) ? (byte) (0x01 | 0x10) : (byte) 0x02;
            }

            // Scans every loaded feature for single-symbol kinds; later features are folded in by
            // MyOnLoadedFeature.
            if (m_oFeatures != null && m_oFeatures.Count > 0)
                foreach (cMapFeature oFeature in m_oFeatures.Values) {
                    if (oFeature.Views.HasSingleSymbol (eSymbolTypes.PolygonSymbol | eSymbolTypes.LineSymbol, true))
                        m_bMskIs3D |= 0x04;

                    if (oFeature.Views.HasSingleSymbol (eSymbolTypes.PictureSymbol | eSymbolTypes.TextSymbol | eSymbolTypes.PointSymbol, true))
                        m_bMskIs3D |= 0x08;
                }

            return m_bMskIs3D != 0x02;
        }

        /// <summary>
        /// Pops the state of the symbol currently pushed before recording the new one; the caller
        /// pushes the new symbol's state itself.
        /// </summary>
        internal void SetCurrentSymbol(IRenderer oRenderer, cMapSymbol oSymbol) {
            if (m_oCurrSymbol != null)
                oRenderer.MyPopsDrawingState(m_oCurrSymbol);

            m_oCurrSymbol = oSymbol;
        }

        internal cMapSymbol GetCurrentSymbol () {
            return m_oCurrSymbol;
        }

        /// <summary>
        /// Resolves an element's feature id and returns that feature's current symbol. Missing
        /// features are taken from the cgmdl layer or built from element data and added to
        /// m_oFeatures, and the id is remembered for its geometry type.
        /// </summary>
        internal cMapSymbol GetDefFeatureSymbol(cElement oElement, int index, bool bGeneralized) {
            cMapSymbol pSymbol = null;
            int idFeature = oElement.idFeature;

            // A forced feature overrides whatever id the element carries.
            if (m_oForceUseFeature != null)
                idFeature = oElement.idFeature = m_oForceUseFeature.Id;

            // With no feature id, generalized elements first try the last id resolved for their
            // type; for example a text point reuses m_iFeatureID_TXT, and only when that is also
            // -9999 are the properties read from the recordset.
            if (idFeature == -9999) {
                if (bGeneralized) {
                    switch (oElement.Type) {
                        case eGeometryTypes.Point:
                            idFeature = ((oElement.State & eGeometryStates.Text) != 0) ? m_iFeatureID_TXT : m_iFeatureID_PNT;
                            break;

                        case eGeometryTypes.Line:
                            idFeature = m_iFeatureID_LNS;
                            break;

                        case eGeometryTypes.Polygon:
                            idFeature = m_iFeatureID_POL;
                            break;
                    }

                    if (idFeature == -9999) {
                        m_oGisFile.Recordset.GetElementProps(oElement.id, oElement);
                        idFeature = oElement.idFeature;
                    }
                } else if (m_oForceUseFeature != null) {
                    // Non-generalized elements under a forced feature also get the id written into
                    // their "feature" property, when they have one.
                    int i = (oElement.pProperties != null) ? oElement.IndexOfProperty("feature") : (-1);
                    idFeature = oElement.idFeature = this.m_oForceUseFeature.Id;

                    if (i != -1)
                        oElement.pProperties[i].Value = this.m_oForceUseFeature.Id;
                } else {
                    m_oGisFile.Recordset.GetElementProps(oElement.id, oElement);
                    idFeature = oElement.idFeature;
                }
            }

            // Indexing a Hashtable with a missing key yields null, which leads into the creation
            // branch.
            object foundFeature = m_oFeatures[idFeature];

            if (foundFeature != null) {
                pSymbol = ((cMapFeature)foundFeature).GetCurrentSymbol();
            } else {
                cMapFeature oFeature = null;

                if (m_oCxmlTreeInfo != null)
                    oFeature = m_oCxmlTreeInfo.Layer.GetFeature(idFeature);

                // Symbol source order: the cgmdl layer feature, a default symbol built from the
                // element, or, for multipart shapes, a symbol built from the record's colour,
                // style, width and height fields.
                if (oFeature != null && oFeature.Views != null) {
                    pSymbol = oFeature.GetCurrentSymbol();
                } else if (!IGisRecordset.IsMulPartType(m_eShapeType)) {
                    pSymbol = IRenderer.CreateSymbol(oElement);
                } else {
                    int iColor, iWidth, iStyle;
                    string sHeightField;

                    GetSymbology(oElement, m_oGisFile.Recordset, index, out iColor, out iStyle, out iWidth, out sHeightField);
                    pSymbol = IRenderer.CreateSymbol(oElement, iColor, (byte)iStyle, (byte)iWidth, sHeightField);
                }

                // A layer feature without views gets one built from the new symbol; otherwise a
                // default feature is created, and either one is added to the table and announced.
                if (oFeature != null) {
                    if (oFeature.Views == null)
                        oFeature.Views = new cMapFeatureViews(new cMapFeatureView(idFeature, pSymbol));

                    this.UpdateDefaultFeature(oFeature, oElement.Type);
                } else
                    oFeature = CreateDefaultFeature(idFeature, pSymbol, oElement.Type);

                m_oFeatures.Add(idFeature, oFeature);
                MyOnLoadedFeature(oFeature);

                if (m_oWorkspace != null)
                    m_oWorkspace.NotifyState(eNotifyCodes.FeatureAdded, this, oFeature);
            }

            // Se actualizan las últimas referencias de Id
            switch (oElement.Type) {
                // Records the id for the next generalized element of the same kind; a NotArc line
                // is stored in the polygon slot, matching how CheckRenderMode treats NotArc lines
                // as polygons.
                case eGeometryTypes.Point:
                    if ((oElement.State&eGeometryStates.Text) != 0)
                        this.m_iFeatureID_TXT = idFeature;
                    else
                        this.m_iFeatureID_PNT = idFeature;

                    break;

                case eGeometryTypes.Line:
                    if ((oElement.State & eGeometryStates.NotArc) != 0)
                        this.m_iFeatureID_POL = idFeature;
                    else
                        this.m_iFeatureID_LNS = idFeature;
                    
                    break;

                case eGeometryTypes.Polygon:
                    this.m_iFeatureID_POL = idFeature;
                    break;
            }


            return pSymbol;
        }

        /// <summary>
        /// Reads colour, style, width and height field for an element from its record, or from its
        /// own properties through a one-element memory recordset. A negative index with no loaded
        /// properties throws.
        /// </summary>
        internal void GetSymbology(cElement oElement, IGisRecordset oRecordset, int index, out int iColor, out int iStyle, out int iWidth, out string sHeightField) {
            sHeightField = String.Empty;
            cFieldsDef oFieldsDef = oRecordset.GetTableDef();
            
            if (oElement.pProperties == null) {
                if (index < 0)
                    throw new Exception(ResourceHelper.GetString("Features.PromptInvalidRendering"));

                LoadElement(oElement, index, true, true);
            }

            // Loaded properties, or an index outside the record range, switch to a memory
            // recordset over this single element so the fields are read at row 0.
            if (oElement.pProperties != null || index < 0 || index >= oRecordset.GetRecordCount()) {
                oRecordset = new IMemRecordset(new cElements(oElement), false, oFieldsDef);
                oFieldsDef = oRecordset.GetTableDef();
                index = 0;
            }

            oRecordset.MoveTo(index);
            int ixField;

            // When an "rgbcolor" field exists it is used instead of "color"; a missing colour
            // field gives 0.
            bool bRgbcolor = (oFieldsDef.IndexOf("rgbcolor") != -1);
            
            // Text and arc elements use style 0 and width 1; plain points use width 5.
            if ((oElement.State & eGeometryStates.Text) != 0) {
                ixField = oFieldsDef.Index(bRgbcolor ? "rgbcolor" : "color");
                iColor = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;
                iStyle = 0;
                iWidth = 1;

                // Text records without a "height" field get "Size" as the height field name.
                if (oFieldsDef.IndexOf("height") == -1) {
                    sHeightField = "Size";
                }

            } else if ((oElement.State & eGeometryStates.Arc) != 0) {
                ixField = oFieldsDef.Index(bRgbcolor ? "rgbcolor" : "color");
                iColor = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;
                iStyle = 0;
                iWidth = 1;

            } else {
                if (oElement.Type == eGeometryTypes.Point) {
                    ixField = oFieldsDef.Index(bRgbcolor ? "rgbcolor" : "color");
                    iColor = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;
                    iStyle = 0;
                    iWidth = 5;
                } else if (oElement.Type == eGeometryTypes.Line) {
                    ixField = oFieldsDef.Index(bRgbcolor ? "rgbcolor" : "color");
                    iColor = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;

                    ixField = oFieldsDef.Index("style");
                    iStyle = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;

                    ixField = oFieldsDef.Index("weight");
                    iWidth = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;

                    // Line styles outside 0 to 4 fall back to 0, so a stored style of 7 becomes 0.
                    if (iStyle < 0 || iStyle > 4)
                        iStyle = 0;
                } else {
                    ixField = oFieldsDef.Index(bRgbcolor ? "rgbcolor" : "color");
                    iColor = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;

                    ixField = oFieldsDef.Index("weight");
                    iWidth = (ixField != -1) ? oRecordset.GetFieldValueINT(ixField) : 0;

                    // Polygon style is 1 when colour comes from "rgbcolor", otherwise 0.
                    iStyle = (bRgbcolor ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Fills a feature's source type, and its type and feature class from this file. The type
        /// is set from the shape type only when the geometry type is Null.
        /// </summary>
        internal override void UpdateDefaultFeature(cMapFeature oFeature, eGeometryTypes eGeometryType) {
            base.UpdateDefaultFeature(oFeature, eGeometryType);

            oFeature.SourceType = IGisRecordset.TypeOfSource(m_sSourceName);

            // Actualiza el rtype si no viene igual a
            if (eGeometryType == eGeometryTypes.Null) {
                if (IGisRecordset.IsPointType(m_eShapeType))
                   oFeature.Type = cMapFeature.eFeatureTypes.Point;

                else if (IGisRecordset.IsLineType(m_eShapeType))
                    oFeature.Type = cMapFeature.eFeatureTypes.Line;

                else if (IGisRecordset.IsPolygonType(m_eShapeType))
                    oFeature.Type = cMapFeature.eFeatureTypes.Polygon;

                else if (IGisRecordset.IsMulPartType(m_eShapeType))
                    oFeature.Type = cMapFeature.eFeatureTypes.MultiPoint;
            }

            if (m_oGisFile != null && m_oGisFile.IsOpen()) {
                IGisRecordset oRecordset = m_oGisFile.Recordset;
                oFeature.FeatureClass = oRecordset.GetTableName();
            }
        }

        /// <summary>
        /// Builds the legend node once and caches it with the ShapeFile image.
        /// </summary>
        protected override TreeNode GetTreeNode() {
            if (m_oTreeNode != null)
                return m_oTreeNode;

            m_oTreeNode = base.GetTreeNode();

            m_oTreeNode.ImageIndex = m_oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex("ShapeFile");

            return m_oTreeNode;
        }

        public cMapLayer CxmlLayer {
            get { return base.CxmlLayer; }
        }

       
        /// <summary>
        /// Returns the legend node with one child per feature, grouped through CreateLegendNode.
        /// When a groupable cgmdl tree is already present in the TreeView, it returns null instead
        /// so the group is not shown twice.
        /// </summary>
        public override TreeNode GetLegendNode(TreeView oTreeView) {
            if (m_oCxmlTreeInfo != null && m_oCxmlTreeInfo.Groupable && ContainsCxmlTreeNode(oTreeView))
                return null;

            TreeNode pMainNode = GetTreeNode();

            // Children are added only while the node is not attached to a tree, so repeated calls
            // do not duplicate them.
            if (pMainNode.TreeView == null) {
                if (m_oFeatures != null && m_oFeatures.Count > 0) {
                    TreeNode oNode;

                    cMapFeature[] oLstFeatures = cMapFeatures.GetOrderedByDescr(m_oFeatures.Values);
                    bool bNegativeFormat = false;

                    // Inserción del nodo actual
                    for (int idx = 0, n = oLstFeatures.GetLength(0); idx < n; idx++) {
                        oNode = CreateLegendNode(oTreeView, ref pMainNode, oLstFeatures, idx);
                        
                        TreeNode pChildNode = new TreeNode();

                        pChildNode.Tag = oLstFeatures[idx];
                        pChildNode.Text = oLstFeatures[idx].Description;
                        pChildNode.ImageIndex = pChildNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex("EmptyNode");

                        cMapLegendCtrl.UpdateObjectNode(pChildNode, oLstFeatures[idx]);
                        this.UpdateDefaultFeature(oLstFeatures[idx]);

                        int i, ii;
                        bNegativeFormat = false;
                        
                        // Inserts the child before the first sibling whose text sorts after it
                        // (ordinal-culture String.Compare); for example "Roads" goes ahead of
                        // "Rivers2" only if it compares lower. bNegativeFormat records that an
                        // insert happened, otherwise the child is appended.
                        for (i = 0, ii = oNode.Nodes.Count; i < ii; i++) {
                            if (String.Compare(pChildNode.Text, oNode.Nodes[i].Text) < 0) {
                                oNode.Nodes.Insert (i, pChildNode);
                                bNegativeFormat = true;
                                break;
                            }
                        }

                        if (!bNegativeFormat)
                            oNode.Nodes.Add (pChildNode);
                    }
                }
            }

            if (m_oCxmlTreeInfo != null && m_oCxmlTreeInfo.Groupable && ContainsCxmlTreeNode(oTreeView))
                return null;

            return pMainNode;
        }

        /// <summary>
        /// Raises OnLoadedFeature and, when the 3D mask is already computed, ORs in the new
        /// feature's symbol bits; an uncomputed mask picks them up on the next Is3D.
        /// </summary>
        internal void MyOnLoadedFeature(cMapFeature oFeature) {
            if (OnLoadedFeature != null)
                OnLoadedFeature(this, oFeature);

            if (m_bMskIs3D != 0 && oFeature.Views != null) {
                if (oFeature.Views.HasSingleSymbol(eSymbolTypes.PolygonSymbol | eSymbolTypes.LineSymbol, true))
                    m_bMskIs3D |= 0x04;

                if (oFeature.Views.HasSingleSymbol(eSymbolTypes.PictureSymbol | eSymbolTypes.TextSymbol | eSymbolTypes.PointSymbol, true))
                    m_bMskIs3D |= 0x08;
            }
        }

        #endregion

        #region Operaciones de E/S
        /// <summary>
        /// Opens by source name. If already open and listed in the workspace, the feature table and
        /// list position are saved, the object is closed, and both are restored after a successful
        /// reopen.
        /// </summary>
        public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace) {
            if (!NeedOpenSourceName(sSourceName, bReadOnly))
                return true;

            int iPrevIndex = -1;
            Hashtable hPrevFeatures = null;

            if (IsOpen()) {
                if ((iPrevIndex = oWorkspace.m_oObjects.IndexOf(this)) != -1) {
                    hPrevFeatures = new Hashtable(m_oFeatures);
                    oWorkspace.Objects.Remove(this);
                }

                Close();
                m_oWorkspace = oWorkspace;
            }

            eSourceTypes eSourceType = IGisRecordset.TypeOfSource(sSourceName);
            bool bIsSourceFile = IGisRecordset.IsKindOfSourceFile(eSourceType);
            
            // The GIS file is opened first, then the cGisFile overload finishes the setup; a
            // failure of either returns false without putting the object back into the workspace
            // list.
            if (m_oGisFile.Open(sSourceName, bReadOnly, bIsSourceFile) && this.Open(m_oGisFile, oWorkspace)) {
                if (iPrevIndex != -1) {
                    m_oFeatures = hPrevFeatures;
                    oWorkspace.m_oObjects.Insert(iPrevIndex, this);
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Main setup for an opened GIS file: binds cursor and shape type, aligns SRS and
        /// transforms, hooks file events, prepares the extent, loads or reuses the cgmdl symbology,
        /// chooses streaming and opens the base object.
        /// </summary>
        public bool Open(cGisFile oGisFile, c3dWorkspace oWorkspace, string sXmlSymbolFile, cMapConfiguration.IObjectFactory oXmlObjectFactory) {
            int iPrevIndex = -1;
            Hashtable hPrevFeatures = null;

            // Reopening is triggered only when a different source is given; the same source name
            // keeps the current state.
            if (IsOpen() && String.Compare(m_oGisFile.SourceName, oGisFile.SourceName) != 0) {
                if ((iPrevIndex = oWorkspace.m_oObjects.IndexOf(this)) != -1) {
                    hPrevFeatures = new Hashtable(m_oFeatures);
                    oWorkspace.Objects.Remove(this);
                }

                Close();
                m_oWorkspace = oWorkspace;
            }

            string sSourceName = oGisFile.SourceName;
            bool bReadOnly = oGisFile.IsReadOnly();
            eSourceTypes eSourceType = IGisRecordset.TypeOfSource(sSourceName);
            bool bIsSourceFile = IGisRecordset.IsKindOfSourceFile(eSourceType);

            if ((m_oGisFile = oGisFile) != null) {
                IGisRecordset pRecordset = m_oGisFile.Recordset;
                m_oFeatureCursor = m_oGisFile.FeatureCursor;
                m_eShapeType = pRecordset.GetShapeType();
                
                // Unnamed objects take the table name after its last '/'.
                if (Name.Length <= 0)
                    Name = SingleTableName(pRecordset.GetTableName());
                
                if (m_oWorkspace == null && oWorkspace != null)
                    m_oWorkspace = oWorkspace;

                m_oKyPipelines = new _cKyPipelines();

                //Transforms
                tPoint3D.ApplyTransformEventHandler fnFn = new tPoint3D.ApplyTransformEventHandler(MyApplyTransform);
                // AssignTransformers reports whether a transform applies; without one, the extent
                // and vertex initialization flags are cleared.
                tPoint3D.ApplyTransformEventHandler fnFn1 = new tPoint3D.ApplyTransformEventHandler(MyResetTransform);
                bool bTransformExists = m_oGisFile.AssignTransformers(fnFn, fnFn1);

                //Alligns to ShapeFile
                if (this.SRS == 0)
                    this.SRS = m_oGisFile.SRS;
                else
                    m_oGisFile.SRS = this.SRS;

                //Apllies transform to elements.
                if (!bTransformExists)
                    m_eInitFlags &= ~(eObjectFlags.InitGorgExtent | eObjectFlags.InitVertices);
                else if(m_oGisFile.FeatureCursor.IsMemSession ()) {
                    // For in-memory sessions the transform is applied at once to every loaded
                    // element with points that is not already marked Transformed, after making
                    // sure the workspace origin is initialized.
                    if ((oWorkspace.m_eInitFlags & eObjectFlags.InitGorgExtent) != 0)
                        oWorkspace.InitializeGorg();

                    cFeatureCursor oFeatureCursor = m_oGisFile.FeatureCursor;
                    cElement oElement = null;
                    
                    for (int i = 0, ii = m_oGisFile.Recordset.GetRecordCount (); i < ii; i++)
                        if (oFeatureCursor.HasElement (i)) {
                            oElement = oFeatureCursor[i];

                            if (oElement.Geometry.NumPoints > 0 && (oElement.State & eGeometryStates.Transformed) == 0)
                                oWorkspace.ApplyTransformToElement(this.SRS, oElement);
                        }
                }

                // File events keep the extent and stream grid current as elements are added or
                // changed; CloseSourceName removes the same handlers.
                m_oGisFile.OnAddedElement += new cGisFile.AddedElementEventHandler(OnModifiedElement);
                m_oGisFile.OnUpdatedElement += new cGisFile.UpdatedElementEventHandler(OnModifiedElement);
                m_oGisFile.OnUpdatedElementAttribute += new cGisFile.UpdatedElementEventHandler(OnUpdatedElementAttribute);

                m_oGisFile.OnGettingLkHandler += new cGisFile.GettingLkHandlerEventHandler(OnGettingLkHandler);

                //Prepares extend
                this.PrepareExtent(bTransformExists, null);

                // Symbology is saved by default for known shape types or DBMS sources, unless the
                // value was already read from XML.
                if (!this.m_bSerialized)
                    this.ForceSavingSymbology = (m_eShapeType != eShapeFileType.Unknow || eSourceType == eSourceTypes.DbmsFile);

                // Image sources never draw generalized elements.
                this.m_bCanGeneralize = !(eSourceType == eSourceTypes.ImageFile);

                // cgmdl lookup order: an existing explicit XML file, then the index file name with
                // .cgmdl, then the source file with .cgmdl, then global.cgmdl in the directory of
                // the last candidate.
                if (IGisRecordset.CanGetIndexFileName(eSourceType) || (sXmlSymbolFile != null && sXmlSymbolFile.Length > 0)) {
                    string sCxmlDefinition = Path.ChangeExtension(IGisRecordset.GetIndexFileName(sSourceName), "cgmdl");

                    if (sXmlSymbolFile != null && sXmlSymbolFile.Length > 0 && File.Exists(sXmlSymbolFile))
                        sCxmlDefinition = sXmlSymbolFile;

                    else if (!File.Exists(sCxmlDefinition)) {
                        if (IGisRecordset.IsKindOfSourceFile(sSourceName)) {
                            sCxmlDefinition = Path.ChangeExtension(sSourceName, "cgmdl");
                        }

                        if (!File.Exists(sCxmlDefinition)) {
                            sCxmlDefinition = String.Format("{0}\\global.cgmdl", Path.GetDirectoryName(sCxmlDefinition));
                        }
                    }
                    
                    bool bWasOpened = false;

                    // Groupable definitions are shared between files through the static buffer,
                    // matched by case-insensitive path.
                    if (ms_oCxmlBuffer.Count > 0) {
                        lock (ms_oCxmlBuffer) {
                            foreach (_cCxmlTreeInfo oCxmlTreeInfo in ms_oCxmlBuffer)
                                if (oCxmlTreeInfo.Groupable && String.Compare(oCxmlTreeInfo.SourceName, sCxmlDefinition, true) == 0) {
                                    m_oCxmlTreeInfo = oCxmlTreeInfo;
                                    bWasOpened = true;
                                    break;
                                }
                        }
                    }

                    // A newly loaded definition gets SOURCE_NAME, SOURCE_TITLE, SOURCE_DIR and
                    // SOURCE_EXTENSION aliases resolved in its layer before being added to the
                    // shared buffer.
                    if (!bWasOpened && File.Exists(sCxmlDefinition)) {
                        m_oCxmlTreeInfo = new _cCxmlTreeInfo(sCxmlDefinition, oXmlObjectFactory, this, oWorkspace);
                        cMapAliases oAliases = new cMapAliases(true);

                        oAliases.Add("SOURCE_NAME", sSourceName);
                        oAliases.Add("SOURCE_TITLE", pRecordset.GetTableName());

                        if (IGisRecordset.IsKindOfSourceFile(sSourceName) && File.Exists(sSourceName)) {
                            oAliases.Add("SOURCE_DIR", Path.GetDirectoryName(sSourceName));
                            oAliases.Add("SOURCE_EXTENSION", Path.GetExtension(sSourceName).Substring(1));
                        } else {
                            oAliases.Add("SOURCE_DIR", String.Empty);
                            oAliases.Add("SOURCE_EXTENSION", String.Empty);
                        }


                        m_oCxmlTreeInfo.Layer.ResolveAliases(oAliases);

                        ms_oCxmlBuffer.Add (m_oCxmlTreeInfo);
                    }
                }
                
                // Si el formato es dependiente de archivos externos, no se puede utilizar el Stream con clausulas SQL
                if (!bIsSourceFile || (oGisFile.IsOpen() && m_oGisFile.FeatureCursor.NumElements >= 50000)) {
                    // Streaming is enabled for non-file sources, or for open sources with 50000 or
                    // more elements; the setter then picks Element or Quad mode.
                    m_sSourceName = sSourceName;
                    this.Streaming = true;
                }

                m_bSerialized = true;
                
                // The base object is opened with the encoded connection string rather than the raw
                // source name.
                if (base.Open(cGisFile.EncodeConnectionString(sSourceName), bReadOnly, oWorkspace)) {
                    if (iPrevIndex != -1) {
                        m_oFeatures = hPrevFeatures;
                        oWorkspace.m_oObjects.Insert(iPrevIndex, this);
                    }

                    // Unless the cgmdl definition uses dynamic features, its layer features are
                    // added up front, without replacing any ids already present.
                    if (m_oFeatures != null && m_oCxmlTreeInfo != null && !m_oCxmlTreeInfo.DynamicFeatures && m_oCxmlTreeInfo.Layer != null) {
                        foreach (cMapFeature oFeature in m_oCxmlTreeInfo.Layer.GetFeatures())
                            if (!m_oFeatures.ContainsKey(oFeature.Id)) {
                                m_oFeatures.Add(oFeature.Id, oFeature);
                                MyOnLoadedFeature(oFeature);
                            }
                    }

                    // When an error-checking context is open, its errors for this file are loaded.
                    if (oWorkspace.EcfContext != null && oWorkspace.EcfContext.IsOpen()) {
                        oWorkspace.EcfContext.ErrorsHandler.LoadFromFile(m_oGisFile);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the default configuration factory for the cgmdl layer.
        /// </summary>
        public bool Open(cGisFile oGisFile, c3dWorkspace oWorkspace, string sXmlSymbolFile) {
            return Open(oGisFile, oWorkspace, sXmlSymbolFile, cMapConfiguration.DefaultFactory);
        }
        public bool Open(cGisFile oGisFile, c3dWorkspace oWorkspace) {
            return Open(oGisFile, oWorkspace, null);
        }
		/// <summary>
		/// Opens over an in-memory element list, with "__memory__" as its name. It follows the same
		/// save, close and restore steps as the file overload, without cgmdl or streaming setup,
		/// and with symbology saving off.
		/// </summary>
		public bool Open (cElements oElements, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			string sSourceName = "__memory__";
			int iPrevIndex = -1;
			Hashtable hPrevFeatures = null;

            if (IsOpen ()) {
				if ((iPrevIndex = oWorkspace.m_oObjects.IndexOf (this)) != -1) {
					hPrevFeatures = new Hashtable (m_oFeatures);
					oWorkspace.Objects.Remove (this);
				}

				Close();
				m_oWorkspace = oWorkspace;
			}

            if (m_oGisFile.Open(oElements, bReadOnly, null, false)) {
                IGisRecordset pRecordset = m_oGisFile.Recordset;
                m_oFeatureCursor = m_oGisFile.FeatureCursor;
                m_eShapeType = pRecordset.GetShapeType();
                
                if (Name.Length <= 0)
                    Name = "ElementStream";

                // For a memory recordset the element list is taken back from the recordset so the
                // transform below works on the stored elements.
                if (pRecordset is IMemRecordset)
                    oElements = ((IMemRecordset)pRecordset).GetElements();

                if (m_oWorkspace == null && oWorkspace != null)
                    m_oWorkspace = oWorkspace;

                m_oKyPipelines = new _cKyPipelines();

                //Transforms
                tPoint3D.ApplyTransformEventHandler fnFn = new tPoint3D.ApplyTransformEventHandler(MyApplyTransform);
                tPoint3D.ApplyTransformEventHandler fnFn1 = new tPoint3D.ApplyTransformEventHandler(MyResetTransform);
                bool bTransformExists = m_oGisFile.AssignTransformers(fnFn, fnFn1);

                //Alligns to ShapeFile
                if (this.SRS == 0)
                    this.SRS = m_oGisFile.SRS;
                else
                    m_oGisFile.SRS = this.SRS;

                //Apllies transform to elements.
                if (!bTransformExists)
                    m_eInitFlags &= ~(eObjectFlags.InitGorgExtent | eObjectFlags.InitVertices);
                else {				
					if ((oWorkspace.m_eInitFlags & eObjectFlags.InitGorgExtent) != 0)
						oWorkspace.InitializeGorg();

					// Every element not yet marked Transformed is transformed, with no check that
					// it has points.
					foreach (cElement oElement in (ArrayList) oElements)
						if ((oElement.State & eGeometryStates.Transformed) == 0)
							oWorkspace.ApplyTransformToElement(this.SRS, oElement);
                }

                m_oGisFile.OnAddedElement += new cGisFile.AddedElementEventHandler(OnModifiedElement);
                m_oGisFile.OnUpdatedElement += new cGisFile.UpdatedElementEventHandler(OnModifiedElement);
                m_oGisFile.OnUpdatedElementAttribute += new cGisFile.UpdatedElementEventHandler(OnUpdatedElementAttribute);

                m_oGisFile.OnGettingLkHandler += new cGisFile.GettingLkHandlerEventHandler(OnGettingLkHandler);

                //Prepares extend
                this.PrepareExtent(bTransformExists, null);
                this.ForceSavingSymbology = false;
                m_bCanGeneralize = true;
                m_bSerialized = true;

                if (base.Open(sSourceName, bReadOnly, oWorkspace)) {
					if (iPrevIndex != -1) {
						m_oFeatures = hPrevFeatures;
						oWorkspace.m_oObjects.Insert (iPrevIndex, this);
					}
				
					return true;
                }
            }
            
			return false;
        }

        /// <summary>
        /// Wraps a single element in a list and opens it as a memory source.
        /// </summary>
        public bool Open (cElement oElement, bool bReadOnly, c3dWorkspace oWorkspace) {
            return Open(new cElements(oElement), bReadOnly, oWorkspace);
        }

        /// <summary>
        /// Reopens with the stored source name, read-only flag and workspace.
        /// </summary>
        private bool OpenInfo () {
            return Open (m_sSourceName, m_bReadOnly, m_oWorkspace);
        }

        /// <summary>
        /// Reopens with the other access mode. It fails without change if there is no workspace,
        /// the mode already matches or the object is closed, and falls back to the old mode if the
        /// new one cannot be opened.
        /// </summary>
        public bool ReopenAndChangeAccessMode(bool bMustbeReadOnly) {
            if (m_oWorkspace == null || bMustbeReadOnly == m_bReadOnly || !IsOpen())
                return false;

            c3dWorkspace oWorkspace = m_oWorkspace;
            // Features are cloned before closing so they can be restored, and re-announced as
            // added after the reopen.
            Hashtable hPrevFeatures = m_oFeatures.Clone() as Hashtable;

            string sSourceName = m_sSourceName;
            bool bReadOnly = m_bReadOnly;
            bool bSuccess = false;

            try {
                oWorkspace.NotifyState(eNotifyCodes.ObjectRemoved, oWorkspace, this);

                this.Close();

                bSuccess = this.Open(sSourceName, bMustbeReadOnly, oWorkspace);
            } finally {
                // The finally block always tries to reopen, notifies the workspace and restores
                // the features, even when the first reopen throws.
                if (!bSuccess)
                    bSuccess = this.Open(sSourceName, bReadOnly, oWorkspace);
                
                oWorkspace.NotifyState(eNotifyCodes.ObjectAdded, oWorkspace, this);

                this.m_oFeatures = new Hashtable(hPrevFeatures);

                foreach (cMapFeature oMapFeature in hPrevFeatures.Values)
                    oWorkspace.NotifyState(eNotifyCodes.FeatureAdded, this, oMapFeature);
            }
            
            return bSuccess;
        }

        /// <summary>
        /// Frees renderer resources and saves the GIS file before closing it, then clears the
        /// cursor and pipeline and unhooks the file events; delegates compare by target and method,
        /// so new instances remove the earlier ones.
        /// </summary>
        protected override bool CloseSourceName () {
            if (this.IsOpen ()) {
                DisposeResources();
                m_oGisFile.Save();
                m_oGisFile.Close ();

                m_eShapeType = 0;
                m_oFeatureCursor = null;
                m_oKyPipelines = null;

                if (m_oWorkspace != null) {
                    m_oGisFile.OnApplyTransform -= new tPoint3D.ApplyTransformEventHandler(MyApplyTransform);
                    m_oGisFile.OnResetTransform -= new tPoint3D.ApplyTransformEventHandler(MyResetTransform);
                }

                m_oGisFile.OnAddedElement -= new cGisFile.AddedElementEventHandler(OnModifiedElement);
                m_oGisFile.OnUpdatedElement -= new cGisFile.UpdatedElementEventHandler(OnModifiedElement);
                m_oGisFile.OnUpdatedElementAttribute -= new cGisFile.UpdatedElementEventHandler(OnUpdatedElementAttribute);
                m_oGisFile.OnGettingLkHandler -= new cGisFile.GettingLkHandlerEventHandler(OnGettingLkHandler);

                return base.CloseSourceName();
            }

            return false;
        }

        public override bool IsOpen () {
            return m_oGisFile != null && m_oGisFile.IsOpen ();
        }
        #endregion

        #region Operaciones WorldView y World
        /// <summary>
        /// If the file was never created but a source name exists, it is opened and the base extent
        /// initialized; otherwise the result reflects the InitExtent flag.
        /// </summary>
        public override bool InitExtent() {
            if (m_oGisFile == null && m_sSourceName.Length > 0)
                if (Open(m_sSourceName, m_bReadOnly, m_oWorkspace))
                    return base.InitExtent();

            return (m_eInitFlags & eObjectFlags.InitExtent) != 0;
        }

        /// <summary>
        /// On the first call, while InitExtent is set, the extent is copied from the element or
        /// file bounds, transformed and Z-projected, and the flags are cleared. Later calls only
        /// grow it. An empty cursor returns false.
        /// </summary>
        private bool PrepareExtent (bool bNeedApplyTransform, cElement oElement) {
            if (m_oFeatureCursor.NumElements <= 0)
                return false;        

            if ((m_eInitFlags & eObjectFlags.InitExtent) != 0) {
                m_oExtent.Copy(((oElement != null) ? oElement.GetExtent() : m_oGisFile.pBounds));
                m_oExtent.VerifyNoNull(1.0, true);
                
                if (bNeedApplyTransform)
                    ExecuteTransform (m_oWorkspace, m_oExtent, true);
                else
                    m_eInitFlags &= ~eObjectFlags.NeedsTransform;

                ExecuteProjectsZ (m_oExtent);

                m_eInitFlags &= ~eObjectFlags.NeedsProjectsZ;
                m_eInitFlags &= ~eObjectFlags.InitExtent;
                
                return true;
            }

            m_oExtent.Add((oElement != null) ? oElement.GetExtent() : m_oGisFile.pBounds);
            m_oExtent.VerifyNoNull(1.0, false);
            
            return true;
        }

        /// <summary>
        /// Loads an element's extent. In Element streaming mode, unless told to ignore it, the
        /// element is handed to StmBuffer and false is returned; any exception also gives false.
        /// </summary>
        internal virtual bool LoadExtent(cElement oElement, int index, bool bIgnoreStreaming) {
            if (oElement.pExtent != null)
                return true;

            try {
                if (!bIgnoreStreaming && m_eStreaming == eStreamingModes.Element) {
                    StmBuffer.Add(m_oWorkspace, oElement, new cStreamAtElement (this, oElement, index), false);
                    return false;
                }
                
                bool bExtracted = m_oGisFile.LoadExtent(oElement, index);

                oElement.pExtent.VerifyNoNull(1.0);
                return bExtracted;

            } catch (Exception e) {
                string sMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads an element's geometry and properties, adds its estimated size to MemReserved and
        /// applies a forced feature id. Element streaming hands it to StmBuffer instead and returns
        /// false.
        /// </summary>
        internal virtual bool LoadElement(cElement oElement, int index, bool bIgnoreStreaming, bool bReadingProperties) {
            if (!bIgnoreStreaming && m_eStreaming == eStreamingModes.Element) {
                StmBuffer.Add(m_oWorkspace, oElement, new cStreamAtElement(this, oElement, index), false);
                return false;
            }

            if (!m_oGisFile.LoadElement(oElement, index, bReadingProperties))
                return false;

            // Example: 100 points, 2 parts and 5 properties add 2400 + 8 + 150 = 2558 to
            // MemReserved.
            if (oElement.Geometry.pPoints != null)
                MemReserved += oElement.Geometry.NumPoints * 24;

            if (oElement.Geometry.pIxParts != null)
                MemReserved += oElement.Geometry.NumParts * 4;

            if (oElement.pProperties != null)
                MemReserved += oElement.pProperties.Length * 30;

            if (m_oForceUseFeature != null) {
                int i = (oElement.pProperties != null) ? oElement.IndexOfProperty("feature") : (-1);

                oElement.idFeature = m_oForceUseFeature.Id;

                if (i != -1)
                    oElement.pProperties[i].Value = m_oForceUseFeature.Id;
            }

            return true;
        }

        /// <summary>
        /// Unloads one element and returns its estimated size. It returns 0 and keeps the element
        /// when it is not loaded, has no extent, is modified or overlaps the given frame extent.
        /// </summary>
        private int PurgeElement(int index, cExtent oFrExtent) {
            if (!m_oFeatureCursor.HasElement(index))
                return 0;

            cElement oElement = m_oFeatureCursor.GetElement(index);

            if (oElement.pExtent == null)
                return 0;

            if (oElement.IsModified ())
                return 0;
            
            if (oFrExtent != null && oElement.pExtent.Overlaps2D (oFrExtent))
                return 0;

            // The cached symbol user data is dropped before the cursor slot is cleared.
            if (oElement.GetUserData (typeof (cMapSymbol)) != null)
                oElement.DelUserData (typeof (cMapSymbol));

            int iPurgeMem = 0;

            if (oElement.Geometry.pPoints != null)
                iPurgeMem += oElement.Geometry.NumPoints * 24;

            if (oElement.Geometry.pIxParts != null)
                iPurgeMem += oElement.Geometry.NumParts * 4;

            if (oElement.pProperties != null)
                iPurgeMem += oElement.pProperties.Length * 30;

            DisposeResources(oElement);

            try {
                // Clearing the slot may throw for some cursors; the error is ignored and the
                // estimated size is still returned.
                m_oFeatureCursor[index] = null;
            } catch {
            }

            return iPurgeMem;
        }

        /// <summary>
        /// Supplies related-database info for a feature id. -9999 takes the first feature found
        /// with info, in Hashtable order; a forced feature overrides any other id.
        /// </summary>
        private cRelGeoDBInfo OnGettingLkHandler (int idFeature) {
            if (idFeature == -9999) {
                foreach (cMapFeature oFeature in m_oFeatures.Values)
                    if (oFeature.RelGeoDBInfo != null)
                        return oFeature.RelGeoDBInfo;

                return null;
            }

            if(m_oForceUseFeature != null)
                return m_oForceUseFeature.RelGeoDBInfo;

            if (m_oFeatures.ContainsKey (idFeature))
                return ((cMapFeature) m_oFeatures[idFeature]).RelGeoDBInfo;
            
            return null;
        }

        /// <summary>
        /// The extent is grown first so that a stream grid rebuilt for the element is sized to
        /// include it.
        /// </summary>
        private void OnModifiedElement (cElement oElement, int index, int itotCount) {
            this.PrepareExtent(false, oElement);
            
            if (this.Streaming)
                m_pStreamQuadTree = UpdateStreamQuadTree(oElement.Extent, index, m_pStreamQuadTree);
        }

        /// <summary>
        /// Attribute edits only signal the map window's editor that saving is pending.
        /// </summary>
        private void OnUpdatedElementAttribute(cElement pElement, int index, int itotCount) {
            cMapWndCtrl oMapWndCtrl = m_oWorkspace.MapWindowOwner;
           
            if (oMapWndCtrl != null && oMapWndCtrl.EditorProvider != null)
                oMapWndCtrl.EditorProvider.EnableSavePendingOperations();
        }

        /// <summary>
        /// Shifts every loaded element by the previous origin minus the new one; for example,
        /// origin x going from 100 to 60 moves each element by +40 in x.
        /// </summary>
        internal void ExecuteTransformToElements(tPoint3D oPrevOrgWorld, tPoint3D oOrgWorld) {
            tPoint3D v1 = oPrevOrgWorld - oOrgWorld;
            cElement oElement;

            for (int i = 0, ii = m_oFeatureCursor.NumElements; i < ii; i++)
                if (m_oFeatureCursor.HasElement(i)) {
                    oElement = m_oFeatureCursor.GetElement(i);
                    oElement.Translate(v1);
                }
        }

        /// <summary>
        /// After the base transform succeeds, the file bounds and the cursor's quad tree are
        /// transformed or reset the same way, and the 3D mask is cleared so it is recomputed.
        /// </summary>
        protected override bool ExecuteTransform (c3dWorkspace oWorkspace, cExtent oExtent, bool bApplyTransform) {
            if (oExtent == null || m_oGisFile == null || m_oFeatureCursor.NumElements <= 0)
				return false;

            bool oResult = base.ExecuteTransform(oWorkspace, oExtent, bApplyTransform);
          
                if (oResult) {
                    base.ExecuteTransform(oWorkspace, m_oGisFile.pBounds, bApplyTransform);
                    
                    if (m_oFeatureCursor.QuadTree != null)
                        if (bApplyTransform)
                            m_oWorkspace.ApplyTransform(this.SRS, m_oFeatureCursor.QuadTree);
                        else
                            m_oWorkspace.ResetTransform(this.SRS, m_oFeatureCursor.QuadTree);
                }

            if (oResult)
                m_bMskIs3D = 0;

            return oResult;
        }

        /// <summary>
        /// After the base Z projection, files not already 3D (no 0x10 bit) with a quad tree are
        /// lifted by the terrain's Z range.
        /// </summary>
        protected override bool ExecuteProjectsZ (cExtent oExtent) {
	        bool bResult = base.ExecuteProjectsZ (oExtent);

            // Example: terrain zLow 50 and zHigh 300 shift the bounds zLow by +50 and zHigh by
            // +300, with the same offsets applied to the quad tree.
            if (bResult && m_oGisFile.FeatureCursor.QuadTree != null && ((m_bMskIs3D & 0x10) == 0)) {
                c3dTerrain oTerrainModel = m_oWorkspace.m_oTerrainDEF;
                double zLow = oTerrainModel.m_oExtent.zLow;
                double zHigh = oTerrainModel.m_oExtent.zHigh;

                m_oGisFile.pBounds.zLow += zLow;
                m_oGisFile.pBounds.zHigh += zHigh;
                
                m_oFeatureCursor.QuadTree.ApplyZprjOffset(zLow, zHigh);

                // Loaded elements are draped onto the terrain only when it is 3D and its camera is
                // not forced 2D; the 3D mask is then reset.
                if (!oTerrainModel.m_oCamera.m_bForced2D && oTerrainModel.Is3D()) {
                    cFeatureCursor oFeatureCursor = m_oGisFile.FeatureCursor;
                    cElement oElement;

                    for (int i = 0, ii = oFeatureCursor.NumElements; i < ii; i++)
                        if (oFeatureCursor.HasElement(i)) {
                            oElement = oFeatureCursor[i];
                            
                            if (oElement.pExtent != null && oElement.Geometry.pPoints != null)
                                oTerrainModel.UpdateMdtZ(oElement);
                        }

                        m_bMskIs3D = 0;
                }
            }

            return bResult;
        }
        #endregion

        internal override bool IsKindOfSourceFile() {
            return m_oGisFile != null && IGisRecordset.IsKindOfSourceFile (m_oGisFile.SourceName);
        }
        internal override bool IsKindOfShapeType () {
            return true;
        }

        #region WorldView: Operaciones de operar sobre los elementos de forma reducida
        /// <summary>
        /// Frees memory only while MemReserved is at or above the limit, using the stream grid, the
        /// quad tree or a linear scan, and stops as soon as the estimate falls below it.
        /// </summary>
        protected override void PurgeResources(IRenderer oRenderer, cExtent oFrExtent) {
            if(MemReserved < CNS_MEMR_STACK_MAXFILE || !IsOpen ())
                return;
            
            if(m_pStreamQuadTree != null)
                for (int i = 0, n = m_pStreamQuadTree.GetLength(0); i < n; i++) {
                    if (MemReserved < CNS_MEMR_STACK_MAXFILE)
                        return;

                    cStreamAtQuad oStreamAtQuad = m_pStreamQuadTree[i];

                    // A loaded quad that does not overlap the frame has all of its elements purged
                    // and its references cleared; it stays marked loaded only if it had no
                    // references.
                    if (oStreamAtQuad.IsLoaded && !oFrExtent.Overlaps2D (oStreamAtQuad.GetExtent ())) {
                        int iElemIndex;
                        int iElemCount = 0;
                        int iLen = oStreamAtQuad.RefsElements.Count;

                        for (; iElemCount < iLen; iElemCount++) {
                            iElemIndex = (int)oStreamAtQuad.RefsElements[iElemCount];
                            MemReserved -= PurgeElement(iElemIndex, null);
                        }

                        oStreamAtQuad.RefsElements.Clear();
                        oStreamAtQuad.IsLoaded = (iLen == 0);
                    }
                }

            else if (m_oFeatureCursor.QuadTree != null)
                m_oFeatureCursor.Operation(PurgeQuadTree, true, true, oRenderer, oFrExtent);

            else
                for (int i = 0, n = m_oFeatureCursor.NumElements; i < n; i++) {
                    // In the linear path the frame extent is passed to PurgeElement, so visible
                    // elements are kept.
                    if (MemReserved < CNS_MEMR_STACK_MAXFILE)
                        return;

                    MemReserved -= PurgeElement(i, oFrExtent);
                }
        }

        /// <summary>
        /// Callback for the quad-tree operation: returning false once MemReserved falls below the
        /// limit stops the traversal, and quads that overlap the frame keep their elements.
        /// </summary>
        private bool PurgeQuadTree (cQuad pQuad, bool bStopppingThisFalse, bool bStopppingChildFalse, params object[] pParams) {
            if (MemReserved < CNS_MEMR_STACK_MAXFILE)
                return false;

            IRenderer oRenderer = (IRenderer)pParams [0];
            cExtent oFrExtent = (cExtent) pParams [1];

            if (!oFrExtent.Overlaps2D (pQuad.GetExtent ())) {
                for (int i = 0, n = pQuad.RefsElements.Count; i < n; i++) {
                    if (MemReserved < CNS_MEMR_STACK_MAXFILE)
                        return false;

                    int iElemIndex = (int)pQuad.RefsElements[i];
                    MemReserved -= PurgeElement(iElemIndex, null);
                }
            }

            return true;
        }

        /// <summary>
        /// Releases renderer resources for elements of one feature, or of all elements when
        /// int.MinValue is given. The 3D mask is reset even when nothing is released.
        /// </summary>
        internal void DisposeResources(int idFeature) {
            m_bMskIs3D = 0;

            if (m_oGisFile == null || !m_oGisFile.IsOpen () || (m_eInitFlags & eObjectFlags.OwnsObjGL) == 0)
                return;

            bool bEndAll = (idFeature == int.MinValue);

            try {
                cElement oElement;

                for (int i = 0, ii = m_oFeatureCursor.NumElements; i < ii; i++)
                    if (m_oFeatureCursor.HasElement(i)) {
                        oElement = m_oFeatureCursor[i];

                        if (bEndAll || idFeature == oElement.idFeature)
                            this.DisposeResources(oElement);
                    }

            } catch {
            }

            // Only a full release clears OwnsObjGL.
            if (bEndAll)
                m_eInitFlags &= ~eObjectFlags.OwnsObjGL;
        }

        internal void DisposeResources() {
            DisposeResources(int.MinValue);
        }

        /// <summary>
        /// Subtracts the point estimate only when the renderer reports that it disposed something.
        /// </summary>
        internal void DisposeResources(cElement oElement) {
            if (ms_oLastRenderer != null && ms_oLastRenderer.DisposeElement (oElement))
                MemReserved -= oElement.Geometry.NumPoints * 24;
        }

        /// <summary>
        /// Static handler registered in the static constructor; it does nothing until some file has
        /// prepared a render.
        /// </summary>
        private static void OnDestroyElement(object sender, EventArgs e) {
            if (ms_oLastRenderer != null)
                ms_oLastRenderer.DisposeElement(sender as cElement);
        }
        #endregion
        
		/// <summary>
		/// Builds the SQL filter dialog, preferring the feature's related-database info over the
		/// file's; a null feature uses id -9999. Throws when the file is not open.
		/// </summary>
		public cGeoSQLFilterDlg GetFilterDlg (cMapFeature oFeature, cGeoSQLFilterDlg.SearchedElementsEventHandler fnSearchedEventHandler) {
			if (m_oGisFile == null || !m_oGisFile.IsOpen ())
				throw new Exception ("Es necesario cargar el objeto para llamar a este método");
			
			cRelGeoDBInfo oRelGeoDbInfo = m_oGisFile.RelGeoDBInfo;
			
			if (oFeature != null && oFeature.RelGeoDBInfo != null)
				oRelGeoDbInfo = oFeature.RelGeoDBInfo;
			
			return m_oGisFile.GetFilterDlg (((oFeature != null) ? oFeature.Id : -9999), oRelGeoDbInfo, fnSearchedEventHandler);
		}
		
		public cGeoSQLFilterDlg GetFilterDlg(cMapFeature oFeature) {
            return this.GetFilterDlg(oFeature, null);
        }
        public bool HasVisibleFilterDlg () {
			return m_oGisFile != null && m_oGisFile.HasVisibleFilterDlg ();
		}

        public cGisFile GetGisFile() {
            return m_oGisFile;
        }

        /// <summary>
        /// Returns the loaded features in Hashtable order.
        /// </summary>
        public cMapFeature[] GetLoadedFeatures() {
            ArrayList oFeatures = ClassHelper.ToArrayList(m_oFeatures, false);
            return (cMapFeature[])oFeatures.ToArray(typeof(cMapFeature));
        }
		
		/// <summary>
		/// Returns only features with at least one non-deleted loaded element. When the file is
		/// closed or read-only, all loaded features are returned unfiltered.
		/// </summary>
		public cMapFeature[] GetLoadedAndNonEmtpyFeatures() {
			
			if (m_oGisFile == null || !m_oGisFile.IsOpen () || m_oGisFile.IsReadOnly ())
				return this.GetLoadedFeatures ();
			
			Hashtable hFeaturesCount = new Hashtable ();
			
			foreach (cMapFeature oMapFeature in this.m_oFeatures.Values) {
				hFeaturesCount.Add (oMapFeature.Id, 0);
			}
			
			cElement oElement;
			cFeatureCursor oFeatureCursor = m_oGisFile.FeatureCursor;

            for (int i = 0, n = oFeatureCursor.NumElements; i < n; i++) {
                if (oFeatureCursor.HasElement(i)) {
                    oElement = oFeatureCursor[i];
                    
                    // Elements whose feature id is not in the table are not counted.
                    if (oElement != null && (oElement.State & eGeometryStates.Deleted) == 0)
                        if (hFeaturesCount.ContainsKey (oElement.idFeature)) {
                            int iCount = (int) hFeaturesCount [oElement.idFeature];
                            hFeaturesCount [oElement.idFeature] = ++iCount;
                        }
                }
            }
			
			ArrayList oFeatures = new ArrayList (hFeaturesCount.Count);
			
			IDictionaryEnumerator enuHashtable = hFeaturesCount.GetEnumerator ();
			
			while (enuHashtable.MoveNext ()) {
				if ((int) enuHashtable.Value > 0)
                    oFeatures.Add(m_oFeatures[enuHashtable.Key]);
			}
			
			return (cMapFeature[])oFeatures.ToArray (typeof (cMapFeature));
		}

        /// <summary>
        /// Example: "db/schema/roads" becomes "roads"; a name with no '/' is returned unchanged.
        /// </summary>
        public static string SingleTableName(string sTableName) {
            // Cuestión habitual de las capas que no hace falta repetir
            int iIndex = sTableName.LastIndexOf('/');

            if (iIndex == -1)
                return sTableName;

            return sTableName.Substring(iIndex+1);
        }

        #region Streaming
        /// <summary>
        /// Lower values come first: 10 for enabled, open non-web sources, 1 for web sources, and
        /// 1000 when the object is disabled or closed.
        /// </summary>
        internal int StreamingPriority {
            get {
                if (m_bEnabled && m_oGisFile != null && m_oGisFile.IsOpen())
                    return m_oGisFile.SourceType != eSourceTypes.WebFile ? 10 : 1;

                return 1000;
            }
        }

        /// <summary>
        /// Enabling picks Element streaming for file sources and for open non-web sources that
        /// cannot resolve spatial SQL; any other source gets Quad streaming with a grid built from
        /// the current extent.
        /// </summary>
        public bool Streaming {
            get { return m_eStreaming != eStreamingModes.None; }
            set {
                if (value) {
                    eSourceTypes eSourceType = IGisRecordset.TypeOfSource(m_sSourceName);
                    bool bIsSourceFile = IGisRecordset.IsKindOfSourceFile(eSourceType);
                    
                    if (bIsSourceFile) {
                        m_eStreaming = eStreamingModes.Element;
                        m_pStreamQuadTree = null;
                    } else if (m_oGisFile != null && m_oGisFile.IsOpen() && eSourceType != eSourceTypes.WebFile && !m_oGisFile.Recordset.CanResolveSpatialSQLs()) {
                        m_eStreaming = eStreamingModes.Element;
                        m_pStreamQuadTree = null;
                    } else {
                        m_eStreaming = eStreamingModes.Quad;
                        m_pStreamQuadTree = CreateStreamQuadTree(m_oExtent, null);
                    }
                } else {
                    m_eStreaming = eStreamingModes.None;
                    m_pStreamQuadTree = null;
                }
            }
        }

        /// <summary>
        /// Builds the stream grid: a web source may return a mapping that defines the quads;
        /// otherwise the extent is split into a grid of up to 20 by 20. Indices passed in are then
        /// appended to every quad when their element is Clipped.
        /// </summary>
        private cStreamAtQuad[] CreateStreamQuadTree(cExtent oExtent, ArrayList oInsertIndexes) {
            ArrayList oRefQuadTree = null;
            /* Crea los cuadrantes para el tratamiento de los elementos dentro del Stream */
            
            /* Se tiene que comprobar si el tipo de capa tiene internamente
             * definida una malla de los elementos gráficos.
             **/
            bool bInvalidExtent = oExtent.IsDummy();
            bool bCanSerialize = false;

            // The web source is asked with a search query and must return a byte[] property
            // holding the mapping.
            if (!bInvalidExtent && IGisRecordset.TypeOfSource(m_oGisFile.SourceName) == eSourceTypes.WebFile) {
                cElements oElements = m_oGisFile.Search("quadtree_get_mapping=1");

                if (oElements != null && oElements.Count > 0) {
                    cProperty oProperty = oElements[0].GetProperty("quadtree_get_mapping");

                    if (oProperty != null && oProperty.Value != null && oProperty.Value is byte[]) {
                        oRefQuadTree = CreateMappingQuadTree(oExtent, (byte[])oProperty.Value);
                        bCanSerialize = true;
                    }
                }
            }

            if (!bCanSerialize) {
                int iOrderQdTreeX = 1, iOrderQdTreeY = 1; /* Orden de la malla */

                double dStptX = bInvalidExtent ? 0.0 : oExtent.GetWidth() / iOrderQdTreeX; /* Tamaño en X de cada STREAM */
                double dStptY = bInvalidExtent ? 0.0 : oExtent.GetHeight() / iOrderQdTreeY; /* Tamaño en Y de cada STREAM */

                /* Obtiene el orden de la malla dependiendo del elemento que tenga mayor tamaño de la MBR
                 * y que tanto el xy como y tenga menos de 200 metros o del máximo orden permitido (20)
                **/
                int iOrdTreeLen = (m_oGisFile != null && m_oGisFile.IsOpen ()) ? m_oGisFile.FeatureCursor.NumElements : 5000;
                
                // With more than 200 elements, each axis is split until cells are at most 200
                // units or the order reaches 20. Example: width 1000, height 500 gives 5 columns
                // of 200 and 3 rows of about 166.7, so 15 quads.
                if (iOrdTreeLen > 200) {
                    while (iOrderQdTreeX < 20 && dStptX > 200) // Orden inicial 1, orden máximo 20, tamaño máximo 200 metros
                        dStptX = oExtent.GetWidth() / ++iOrderQdTreeX;

                    while (iOrderQdTreeY < 20 && dStptY > 200) // Orden inicial 1, orden máximo 20, tamaño máximo 200 metros
                        dStptY = oExtent.GetHeight() / ++iOrderQdTreeY;
                }

                oRefQuadTree = new ArrayList(iOrderQdTreeX * iOrderQdTreeY);
            
                /* Crea la malla del stream y guarda las referencia a los elementos que lo involucran en su área */
                for (int i = 0; i < iOrderQdTreeX; i++)
                    for (int j = 0; j < iOrderQdTreeY; j++) {
                        double dMinX = oExtent.xLow + (i * dStptX);
                        double dMinY = oExtent.yLow + (j * dStptY);

                        oRefQuadTree.Add(new cStreamAtQuad(
                            this,
                            new cExtent(dMinX, dMinY, dMinX + dStptX, dMinY + dStptY)
                            ));
                    }
            }
            
            /* Si hay elementos que hay que insertarlos de manera condicionada */
            if (oInsertIndexes != null && oInsertIndexes.Count > 0 && m_oGisFile != null && oRefQuadTree != null) {
                int i, ii, index;
                cElement oElement;
                cFeatureCursor oFeatureCursor = m_oGisFile.FeatureCursor;

                for (i = 0, ii = oInsertIndexes.Count; i < ii; i++) {
                    index = (int)oInsertIndexes[i];

                    if (oFeatureCursor.HasElement(index)) {
                        oElement = oFeatureCursor.GetElement(index);

                        // Only Clipped elements are added back, and each is offered to every quad,
                        // which decides through AppendElement.
                        if ((oElement.State & eGeometryStates.Clipped) != 0)
                            foreach (cStreamAtQuad oQuad in oRefQuadTree)
                                oQuad.AppendElement(oElement.Extent, index, false);
                    }
                }
            }

            return oRefQuadTree == null ? null : (cStreamAtQuad[])oRefQuadTree.ToArray(typeof(cStreamAtQuad));
        }

        /// <summary>
        /// Adds an element to the stream grid. It appends to the current quads when the grid
        /// already covers the element's extent, and otherwise rebuilds the grid from m_oExtent with
        /// the old references plus the new index.
        /// </summary>
        private cStreamAtQuad[] UpdateStreamQuadTree (cExtent oExtent, int index, cStreamAtQuad[] pCurrQuadTree) {
            ArrayList oInsertIndexes = null;
            cExtent oLaQuadTree = new cExtent(true);
            cExtent oHdPreload = new cExtent(true);

            if (pCurrQuadTree != null) {
                // Expande y busca espacios vacios inferiores
                foreach (cStreamAtQuad oQuad in pCurrQuadTree) {
                    cExtent oActQuad = oQuad.GetExtent();
                    oLaQuadTree.AddCheckingDummy(oActQuad);

                    if (oQuad.RefsElements.Count > 0)
                        oHdPreload.AddCheckingDummy(oActQuad);
                }

                // Si falla, volver a reordenar el árbol y cargar
                if (oLaQuadTree.Contains2D(oExtent)) {
                    // Each quad is offered the element and decides itself whether it applies.
                    foreach (cStreamAtQuad oQuad in pCurrQuadTree)
                         oQuad.AppendElement(oExtent, index, false);
                    
                    return pCurrQuadTree;
                }

                // References are collected from every old quad before the grid is replaced.
                oInsertIndexes = new ArrayList();

                foreach (cStreamAtQuad oQuad in pCurrQuadTree)
                    oInsertIndexes.AddRange(oQuad.GetRefsElements(true));

                oInsertIndexes.Add(index);
            } else {
                oInsertIndexes = new ArrayList();
                oInsertIndexes.Add(index);
            }

            pCurrQuadTree = CreateStreamQuadTree(m_oExtent, oInsertIndexes);

            // Cargar previamente si hay alguno con cargado y que contenga elementos colindantes
            if (!oHdPreload.IsDummy()) {
                // New quads overlapping the area that held elements before are resolved at once.
                int iDontCare = 0, iLdElements = 0;

                foreach (cStreamAtQuad oQuad in pCurrQuadTree)
                    if (oQuad.GetExtent().Overlaps2D(oHdPreload))
                        oQuad.Resolve (ref iDontCare, ref iLdElements);
            }

            return pCurrQuadTree;
        }

        /// <summary>
        /// Builds stream quads from a square mapping grid whose side is the square root of the
        /// entry count. Entries of 0 or less produce no quad; larger entries are divided by 4 until
        /// they reach 64 or less, adding one split level each time.
        /// </summary>
        private ArrayList CreateMappingQuadTree(cExtent oExtent, short [] pQdMapping) {
            ArrayList oRefQuadTree = new ArrayList();
            int iOrderQdTree = (int)Math.Sqrt (pQdMapping.GetLength(0)); /* sqrt(length) */
            int i, j, ixMappedQuad;
            
            int ixMappedElm = 0;
            
            double dMaxWidth = oExtent.GetWidth()/iOrderQdTree;  /* Tamaño en X de cada STREAM */
            double dMinBaseX, dMinBaseY;
            double dMaxHeight = oExtent.GetHeight()/iOrderQdTree;  /* Tamaño en Y de cada STREAM */

            /* para cada cuadro con valor > 0 creamos un cuadrante para el streaming */
            for (i = 0; i < iOrderQdTree; i++)
                for (j = 0; j < iOrderQdTree; j++) {
                    if ((ixMappedQuad = pQdMapping[ixMappedElm++]) > 0) {
                        int iIdDividor = 1;

                        // Example: an entry of 300 becomes 75 and then 18, giving a divider of 3,
                        // so that cell is split into 3 by 3 sub-quads.
                        while (ixMappedQuad > 64) {
                            iIdDividor++;
                            ixMappedQuad /= 4;
                        }

                        dMinBaseX = oExtent.xLow + (dMaxWidth*i);
                        dMinBaseY = oExtent.yLow + (dMaxHeight*j);

                        if (iIdDividor > 1) {
                            double dMaxWidth1 = dMaxWidth / iIdDividor;
                            double dMaxHeight1 = dMaxHeight / iIdDividor;

                            for (int k = 0; k < iIdDividor; k++)
                                for (int l = 0; l < iIdDividor; l++) {
                                    double dMinX = dMinBaseX + (k * dMaxWidth1);
                                    double dMinY = dMinBaseY + (l * dMaxHeight1);

                                    oRefQuadTree.Add(
                                        new cStreamAtQuad(
                                        this,
                                        new cExtent(dMinX, dMinY, dMinX + dMaxWidth1, dMinY + dMaxHeight1)
                                        ));
                                }

                        } else {
                            double dMinX = dMinBaseX;
                            double dMinY = dMinBaseY;

                            oRefQuadTree.Add(new cStreamAtQuad(
                                this, 
                                new cExtent(dMinX, dMinY, dMinX + dMaxWidth, dMinY + dMaxHeight)
                                ));
                        }
                    }
                }

            return oRefQuadTree;
        }

        /// <summary>
        /// Reinterprets the byte array as 16-bit values in machine byte order, two bytes per value.
        /// </summary>
        private ArrayList CreateMappingQuadTree(cExtent oExtent, byte [] pQdMapping) {
            System.Int16 [] pIntQdMapping = new Int16[pQdMapping.GetLength(0)/2];

            Buffer.BlockCopy(pQdMapping, 0, pIntQdMapping, 0, pQdMapping.GetLength (0));

            return CreateMappingQuadTree(oExtent, pIntQdMapping);
        }

        /// <summary>
        /// One draw-list entry: the element, the symbol to draw it with, and whether the
        /// generalized form is used.
        /// </summary>
        private struct _cKyPipeline {
            public cMapSymbol Symbol;
            public cElement Element;
            public bool Generalized;

            public _cKyPipeline(cMapSymbol oSymbol, cElement oElement, bool bGeneralized) {
                this.Symbol = oSymbol;
                this.Element = oElement;
                this.Generalized = bGeneralized;
            }

            public void AssignPipeline(cMapSymbol oSymbol, cElement oElement, bool bGeneralized) {
                this.Symbol = oSymbol;
                this.Element = oElement;
                this.Generalized = bGeneralized;
            }
        }

        /// <summary>
        /// Growable array of draw-list entries, reused between frames so it is not reallocated each
        /// time.
        /// </summary>
        private class _cKyPipelines {
            private int m_iBufferCount;
            public _cKyPipeline[] Items;
            public int ItemsCount;

            public _cKyPipelines() {
                this.Items = null;
                this.ItemsCount = this.m_iBufferCount = 0;
            }
            ~_cKyPipelines() {
                this.Items = null;
                this.ItemsCount = this.m_iBufferCount = 0;
            }

            /// <summary>
            /// Clears the Pipelined flag on every entry before emptying the list, so elements can
            /// be added again next frame.
            /// </summary>
            public void PreparePipeline() {
                for (int i = 0; i < ItemsCount; i++)
                    Items[i].Element.State &= ~eGeometryStates.Pipelined;

                ItemsCount = 0;
            }

            /// <summary>
            /// Adds an element once per frame; the Pipelined flag makes a second add return false,
            /// as happens when several quads reference the same element.
            /// </summary>
            public bool AppendPipeline (cMapSymbol oSymbol, cElement oElement, bool bGeneralized) {
                if ((oElement.State&eGeometryStates.Pipelined) == 0) {
                    oElement.State |= eGeometryStates.Pipelined;
                    
                    // Capacity grows in steps of 4096; for example, the 4097th item allocates 8192
                    // slots and copies the first 4096.
                    if (ItemsCount >= m_iBufferCount) {
                        _cKyPipeline[] ppBuffer = this.Items;
                        int iItemsCounted = m_iBufferCount;
                        m_iBufferCount += 4096;

                        this.Items = new _cKyPipeline[m_iBufferCount];

                        if (ppBuffer != null)
                            Array.Copy(ppBuffer, 0, this.Items, 0, iItemsCounted);
                    }

                    this.Items[this.ItemsCount++].AssignPipeline(oSymbol, oElement, bGeneralized);
                
                    return true;
                }

                return false;
            }
        }

        public delegate void LoadedFeatureEventHandler (c3dFeatureFile oFeatureFile, cMapFeature oFeature);
        public delegate void RenderElementEventHandler (c3dFeatureFile oFeatureFile, cElement oElement, cMapSymbol oSymbol, bool bGeneralized);
        
        /// <summary>
        /// Raised when a feature enters m_oFeatures from XML, the cgmdl layer or symbol resolution.
        /// </summary>
        public event LoadedFeatureEventHandler OnLoadedFeature;
        /// <summary>
        /// Raised in PreparePipeline when an element is newly added to the draw list.
        /// </summary>
        public event RenderElementEventHandler OnBeforeRenderElement;
        /// <summary>
        /// Raised in Render right after each element is drawn.
        /// </summary>
        public event RenderElementEventHandler OnRenderElement;
        #endregion
    }
    #endregion
}
