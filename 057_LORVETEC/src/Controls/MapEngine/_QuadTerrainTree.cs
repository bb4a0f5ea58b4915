/*
 * Keeps a level-of-detail quadtree of terrain tiles whose roots are the image-bearing tiles given
 * to the constructor, and renders and refines it. Tiles ask the tree, through the Notify methods,
 * to load four children, drop their children or compile their textures, and each request becomes
 * an entry in one of two Hashtables keyed by tile. Two low-priority background threads drain those
 * tables: the loader fetches child tiles from the terrain server one step per cycle, and the
 * compiler builds textures and then runs any follow-up disposal. Entries are flagged in each
 * tile's State bitmask, the tables are accessed under their SyncRoot, and AutoResetEvents wake an
 * idle thread when the first entry arrives. Both threads run until Dispose marks Extent as dummy,
 * and height queries search the roots while holding a lock on the Childs array.
 */
using System;

using System.Collections;
using System.Threading;
using System.Windows.Forms;

using LORVETEC.Controls;

using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Services.RasterServer;
using LORVETEC.Services.TerrainServer;

using LORVETEC.Controls.MapEngine.Renderer;

namespace LORVETEC.Controls.MapEngine{
    //-----------------------------
    //-- TERRAIN BASE IMPLEMENTATION
    internal class _QuadTerrainTree : IDisposable{
        /// <summary>
        /// Largest Scale among the root tiles; int.MinValue means no roots, and
        /// CalculateTextureDistanceLOD then keeps its default texture LOD.
        /// </summary>
        private int m_iMaxTileScale = int.MinValue;
        /// <summary>
        /// Screen-error thresholds behind both LOD distances; the E and R keys change them in 0.25
        /// steps, and a decrease never goes below 0.25.
        /// </summary>
        public  double MaxVertexThreshold = 12, MaxTexelThreshold = 16;
        /// <summary>
        /// Each worker thread blocks on its own event while its table is empty; the event is set
        /// when the first entry is added, by Render when the request table is empty, and by
        /// Dispose.
        /// </summary>
        AutoResetEvent m_oRequestAsyncResetEvent = new AutoResetEvent(false);
        AutoResetEvent m_oCompileAsyncResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Tile to _cAsyncRequestEntry, holding at most one child request or child disposal per
        /// tile; Hashtable.Add throws on a duplicate key, so every Add is guarded by ContainsKey or
        /// a prior removal.
        /// </summary>
        Hashtable m_hRequestBuffer = new Hashtable();
        /// <summary>
        /// Tile to _cAsyncCompileEntry, drained by the compiler thread.
        /// </summary>
        Hashtable m_hCompileBuffer = new Hashtable();

        public readonly c3dTerrain Terrain;
        public readonly cExtent    Extent;
        /// <summary>
        /// Root tiles; Dispose sets this to null, and both threads skip their cycle when they see
        /// null.
        /// </summary>
        public        _QuadTerrainTile[] Childs;
        public IRenderer Renderer;
        /// <summary>
        /// Milliseconds added to each worker thread's sleep between cycles.
        /// </summary>
        public          int UpdateFrecuency;

        public _QuadTerrainTree(c3dTerrain oOwnerTerrain, c3dTile[] pTileList){
            this.Terrain = oOwnerTerrain;

            // Tiles without an Image are dropped here, so an empty or null list yields a tree with
            // no roots.
            pTileList = FindTileValidList(pTileList);
            int iChilds  = (pTileList != null)? pTileList.GetLength(0) : 0;
            if (iChilds > 0){
                // Sets a value shared by every texture from the first kept tile's ImageSize,
                // before any quad tile is built.
                ITexture.OPT_TEXTURE_SIZE = ((cTile)pTileList[0]).ImageSize; //- UPDATE STATIC SIZE 
            }

            this.Childs = new _QuadTerrainTile[iChilds];
            for(int i=0; i < iChilds; i++){
                // Root tiles get no parent; only tiles built later by the loader have one.
                this.Childs[i] = MakeQuadTile(pTileList[i], null);
            }

            // Extent starts from the terrain's extent and grows to cover every root; it also acts
            // as the stop signal for both threads, which loop while it is not dummy.
            this.Extent = oOwnerTerrain.GetExtent().Clone();
            foreach (_QuadTerrainTile oQuadTile in this.Childs){
                this.Extent.Add(oQuadTile.Extent);
                this.m_iMaxTileScale = System.Math.Max(this.m_iMaxTileScale, ((cTile)oQuadTile.Tile).Scale);
            }

            this.Terrain.Workspace.OnKeyPressed += new System.Windows.Forms.KeyEventHandler(Workspace_OnKeyPressed);
            // Worker threads start only when the terrain supports terrain mode.
            if (this.Terrain.SupportTerrainMode){
                Thread otr;
                otr = null; otr = new Thread(new ThreadStart(this.AsyncRequestUpdateThread));
                // Lowest priority keeps tile loading behind the UI, and IsBackground lets the
                // process exit without waiting for these endless loops.
                otr.Priority     = ThreadPriority.Lowest;
                otr.IsBackground = true;
                otr.Name         = "TerrainTileLoader";
                otr.Start();
                
                otr = null; otr = new Thread(new ThreadStart(this.AsyncCompileUpdateThread));
                otr.Priority     = ThreadPriority.Lowest;
                otr.IsBackground = true;
                otr.Name         = "TerrainTileCompiler";
                otr.Start();
            }
        }//constructor
        /// <summary>
        /// The finalizer only drops references; shutting down the threads is done by Dispose.
        /// </summary>
        ~_QuadTerrainTree(){
            this.Renderer = null;
            this.m_oRequestAsyncResetEvent = null;
            this.m_oCompileAsyncResetEvent = null;
        }
        /// <summary>
        /// The order matters: marking Extent dummy ends both loops, setting the events wakes a
        /// thread blocked in WaitOne so it can see that, the 50 ms sleep gives the threads time to
        /// leave, and Childs is nulled before the tiles are disposed so a running cycle skips them.
        /// </summary>
        public void Dispose(){
            this.Terrain.Workspace.OnKeyPressed -= new System.Windows.Forms.KeyEventHandler(Workspace_OnKeyPressed);
            this.Extent.Dummy3D();

            if (this.m_oRequestAsyncResetEvent != null){ this.m_oRequestAsyncResetEvent.Set(); }
            if (this.m_oCompileAsyncResetEvent != null){ this.m_oCompileAsyncResetEvent.Set(); }
            System.Threading.Thread.Sleep(50);
            if (this.Childs != null){
                _QuadTerrainTile[] pChilds = this.Childs;
                this.Childs = null;
                foreach (_QuadTerrainTile oQuadTile in pChilds){
                    oQuadTile.Dispose(true);
                }
            }
        }//Dispose

        #region " IMPLEMENTATION "

        /// <summary>
        /// Callback handed to every quad tile: before a tile's resource goes away, it drops any
        /// queued request or compile entry for that tile and clears the matching State flags, so no
        /// thread later acts on a disposed tile. Returns false while no renderer has been stored by
        /// Render.
        /// </summary>
        private bool OnDisposeResource(_QuadTerrainTile oQuadTile, object oResource){
            //--------------------------------
            //-- REMOVE ENTRY ASYNC ACTIONS
            //--
            if (oQuadTile != null && this.m_hRequestBuffer.ContainsKey(oQuadTile)) {
                lock(this.m_hRequestBuffer.SyncRoot) {
                    this.m_hRequestBuffer.Remove(oQuadTile);
                }
                //-- UPDATE FROM STATE BITMASK
                oQuadTile.State &= ~_QuadTerrainTile.eQuadTileStates.PendingRequestChilds;
                oQuadTile.State &= ~_QuadTerrainTile.eQuadTileStates.PendingDisposeChilds;
            }
            // The compile entry is located by the PendingExecuteCompile flag, which the compile
            // entry's constructor sets and its PerformFinalize clears.
            if (oQuadTile != null && (oQuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingExecuteCompile) != 0) {
                lock(this.m_hCompileBuffer.SyncRoot) {
                    this.m_hCompileBuffer.Remove(oQuadTile);
                }
                //-- UPDATE FROM STATE BITMASK
                oQuadTile.State &= ~_QuadTerrainTile.eQuadTileStates.PendingExecuteCompile;
            }

            // Renderer is set only by Render, so disposal before the first frame releases nothing.
            if (this.Renderer == null) {return false;}
            return this.Renderer.DisposeResource(oResource);
        }

        /// <summary>
        /// Each of the following forwarding methods does nothing after Dispose, when Childs is
        /// null.
        /// </summary>
        public void FixYoffset(double dYoffset){
            if (this.Childs != null){
                foreach (_QuadTerrainTile oQuadTile in this.Childs){
                    oQuadTile.FixYoffset(this, dYoffset);
                }
            }
        }//FixYoffset
        public void ExecuteTransform(bool bApplyTransform){
            if (this.Childs != null){
                foreach (_QuadTerrainTile oQuadTile in this.Childs){
                    oQuadTile.ExecuteTransform(this, bApplyTransform);
                }
            }
        }//ExecuteTransform
        public void DisposeIncompatible(IRenderer oRenderer){
            if (this.Childs != null){            
                foreach (_QuadTerrainTile oQuadTile in this.Childs){
                    oQuadTile.DisposeIncompatible(oRenderer);
                }
            }
        }//DisposeIncompatible
        public void SetWireframe(bool bWireframe){
            if (this.Childs != null){
                foreach (_QuadTerrainTile oQuadTile in this.Childs){
                    oQuadTile.SetWireframe(bWireframe);
                }
            }
        }//SetWireframe
        /// <summary>
        /// bExecuteFirstAtChilds is passed to each root, where it decides whether children run
        /// before their parent.
        /// </summary>
        public void DoRecursive(_QuadTerrainTile.RecursiveEventHandler fnRecursiveFunctionTile, object[] pParameters, bool bExecuteFirstAtChilds){
            if (this.Childs != null){
                foreach (_QuadTerrainTile oQuadTile in this.Childs){
                    oQuadTile.DoRecursive(this,fnRecursiveFunctionTile, pParameters, bExecuteFirstAtChilds);
                }
            }
        }//DoRecursive

        /// <summary>
        /// Returns an empty array rather than null for a null input; each element is cast to cTile
        /// by the foreach, so every element must be one.
        /// </summary>
        private static c3dTile[] FindTileValidList(c3dTile[] pTileList){
            //-------------------------------------
            //-- KEEP TILES WITH IMAGE
            //--
            ArrayList oTileArray = new ArrayList();
            if (pTileList != null){
                foreach (cTile oTile in pTileList) {
                    if (oTile.Image != null){
                        oTileArray.Add(oTile);
                    }
                }//foreach
            }

            //-- RETURN TYPED ARRAY
            return (c3dTile[])oTileArray.ToArray(typeof(c3dTile));
        }//FindTileValidList

        /// <summary>
        /// Finds the root from the same library as the tile by comparing gidTile_to_gidlib of their
        /// gids; returns null when no root matches.
        /// </summary>
        private _QuadTerrainTile FindBaseQuadTile(_QuadTerrainTile oQuadTile){
            int gidBase = cTile.gidTile_to_gidlib(oQuadTile.Tile.gid);
            foreach (_QuadTerrainTile oLookTile in this.Childs) {
                if (cTile.gidTile_to_gidlib(oLookTile.Tile.gid) == gidBase){ return oLookTile; }
            }
            return null;
        }//FindBaseQuadTile
        /// <summary>
        /// Every tile of the tree is created here, so each one reports its resource disposal back
        /// to OnDisposeResource.
        /// </summary>
        private _QuadTerrainTile MakeQuadTile(c3dTile oTerrainTile, _QuadTerrainTile oParentTile){
            _QuadTerrainTile oQuadTile = new _QuadTerrainTile(this, oTerrainTile, new _QuadTerrainTile.DisposeResourceEventHandler(this.OnDisposeResource));
            oQuadTile.ParentTile = oParentTile;

            return oQuadTile;
        }//MakeQuadTile
        /// <summary>
        /// Child index 0 is the upper-left quarter of the tile, 1 upper-right, 2 lower-left and 3
        /// lower-right, since yHigh is the top edge. Col and Row count child-sized cells from the
        /// base root's top-left corner, starting at 1. Example: base root xLow 0, yHigh 100; tile
        /// xLow 0, xHigh 50, yLow 50, yHigh 100, so the half size is 25; child 3 gives xRef 25,
        /// yRef 75, Col 1+(int)(0.02+1) = 2 and Row 2.
        /// </summary>
        static void CalculateChildTilePosition(_QuadTerrainTree oQuadTree, int indexChild, _QuadTerrainTile oQuadTile, out int iCol, out int iRow, ref cExtent pExtent){
            //-----------------------------
            //-- FIND BASE
            //--
            _QuadTerrainTile oBaseQuadTile = oQuadTree.FindBaseQuadTile(oQuadTile);

            //-----------------------------
            //-- FIND CHILD OFFSET
            //--
            double xRef = oQuadTile.Tile.xLow , yRef = oQuadTile.Tile.yHigh;
            double xBck = oQuadTile.Tile.xHigh-oQuadTile.Tile.xLow, yBck = oQuadTile.Tile.yHigh-oQuadTile.Tile.yLow;
            double xHalfBck = xBck*0.5, yHalfBck = yBck*0.5;
            switch(indexChild){
                case 1: xRef += xHalfBck; break;
                case 2: yRef -= yHalfBck; break;
                case 3: xRef += xHalfBck; yRef -= yHalfBck; break;
            }
            double xBaseRef = oBaseQuadTile.Tile.xLow , yBaseRef = oBaseQuadTile.Tile.yHigh;

            // The 0.02 added before truncating stops a quotient like 0.9999 from floating-point
            // error from dropping to 0.
            iCol = 1+(int)(0.02 + (xRef-xBaseRef)/xHalfBck);
            iRow = 1+(int)(0.02 + (yBaseRef-yRef)/yHalfBck);

            // The child's extent is written only when the caller passes one; the shorter overload
            // passes null.
            if (pExtent != null){
                pExtent.xLow    = xRef; pExtent.yHigh = yRef;
                pExtent.xHigh   = xRef+xHalfBck  ; pExtent.yLow  = yRef-yHalfBck;
            }
        }//CalculateChildTilePosition
        static void CalculateChildTilePosition(_QuadTerrainTree oQuadTree, int indexChild, _QuadTerrainTile oQuadTile, out int iCol, out int iRow){
            cExtent oRefExtent = null; 
            CalculateChildTilePosition(oQuadTree, indexChild, oQuadTile, out iCol, out iRow, ref oRefExtent);
        }//CalculateChildTilePosition
        #endregion

        #region " RENDER IMPLEMENTATION "

        /// <summary>
        /// Shift+E lowers and E raises the texel threshold; Shift+R and R do the same for the
        /// vertex threshold. The Shift tests must come first because the plain branches also match
        /// shifted keys. Each change requests a redraw so the new LOD is applied.
        /// </summary>
        private void Workspace_OnKeyPressed(object sender, System.Windows.Forms.KeyEventArgs e){
            if (e.KeyCode == System.Windows.Forms.Keys.E && (e.Modifiers & System.Windows.Forms.Keys.Shift)!=0){
                this.MaxTexelThreshold = System.Math.Max(0.25, this.MaxTexelThreshold-0.25);
                e.Handled = true;
                this.Terrain.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this.Terrain.Workspace, this.Terrain);
            } else if (e.KeyCode == System.Windows.Forms.Keys.E){
                this.MaxTexelThreshold = this.MaxTexelThreshold+0.25;
                e.Handled = true;
                this.Terrain.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this.Terrain.Workspace, this.Terrain);
            
            } else if (e.KeyCode == System.Windows.Forms.Keys.R && (e.Modifiers & System.Windows.Forms.Keys.Shift)!=0){
                this.MaxVertexThreshold = System.Math.Max(0.25, this.MaxVertexThreshold-0.25);
                e.Handled = true;
                this.Terrain.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this.Terrain.Workspace, this.Terrain);
            } else if (e.KeyCode == System.Windows.Forms.Keys.R ){
                this.MaxVertexThreshold = this.MaxVertexThreshold+0.25;
                e.Handled = true;
                this.Terrain.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this.Terrain.Workspace, this.Terrain);
            }
        }//Workspace_OnKeyPressed
        /// <summary>
        /// Returns the texture LOD distance and gives the vertex LOD distance through the out
        /// parameter. The terrain may replace both thresholds first via
        /// FixPredefinedErrorThreshold.
        /// </summary>
        private float CalculateTextureDistanceLOD(c3dCamera oCamera, out float fTVertexDistanceLOD){
            double dLODTextureError= 1;
            double dMaxTexelThreshold = this.MaxTexelThreshold;
            double dMaxVertexThreshold = this.MaxVertexThreshold;
            this.Terrain.FixPredefinedErrorThreshold(oCamera, ref dMaxTexelThreshold, ref dMaxVertexThreshold);

            double tan = System.Math.Tan(0.5 * oCamera.m_fFovY);
            // Viewport width over tan(half vertical FOV) converts a size at unit distance into
            // pixels; e.g. width 1000 and FOV 90 degrees give tan 1 and nSize 1000.
            double nSize = System.Math.Abs(oCamera.m_oViewport.Width / tan);

            if (this.m_iMaxTileScale != int.MinValue && this.Childs != null && this.Childs.GetLength(0) > 0) {
                int iResolution = ((cTile)this.Childs[0].Tile).ImageSize;
                // Divides the root extent by 2^(maxScale-1) to get the extent of a tile at the
                // finest scale. Example: max scale 3 gives 4; a root 1000 wide becomes 250; with
                // ImageSize 257 each texel spans 250/256 ≈ 0.98, and with threshold 16 and nSize
                // 1000 the texture LOD is about 61.
                float fScaleSize= (1 << (this.m_iMaxTileScale-1));
                cExtent oTileRendExtent = this.Terrain.ToRendererSystem(this.Childs[0].Extent);
                float fMaxTileExt = (float)System.Math.Max(oTileRendExtent.GetWidth(), oTileRendExtent.GetHeight())/fScaleSize;
                float fResTileExt = (float)fMaxTileExt/(iResolution-1);
                dLODTextureError = fResTileExt / dMaxTexelThreshold * nSize;
            }

            // With the default threshold 12 and nSize 1000 the vertex LOD distance is 1000/24 ≈
            // 41.7.
            fTVertexDistanceLOD = (float)(nSize / (2*dMaxVertexThreshold));
            return (float)dLODTextureError;
        }//CalculateTextureDistanceLOD
        /// <summary>
        /// Stores the renderer so both worker threads can use it and its camera; until the first
        /// call they idle. Roots are drawn nearest first, and oCurrText is passed by ref through
        /// all of them so the last bound texture state is popped once after the loop.
        /// </summary>
        public void Render(IRenderer oRenderer, c3dCamera oCamera, bool bBitmapContext, cTerrainRenderer.RendererGeometryTileHandler fnRendererGeometryTile){
            this.Renderer  = oRenderer;
            float fTVertexDistLOD = 0;
            float fTextureLOD = this.CalculateTextureDistanceLOD(oCamera, out fTVertexDistLOD);

            bool bLookAtAs2D = oCamera.IsLookAtAs2D();
            bool bForce2DRendering = oCamera.m_bForced2D || this.Terrain.m_bMakeAs2D;
            _QuadTerrainTile oTextLBase = null;
            ITexture         oCurrText  = null;
            Terrain.TerrainRenderer.PushDrawingState(oRenderer, Terrain);
            foreach(_QuadTerrainTile oQuadTile in _QuadTerrainTile.GetOrderedByDistance2D(this.Childs,oCamera)){
                oTextLBase = oQuadTile;
                oQuadTile.Render(oRenderer, oCamera, bBitmapContext, bForce2DRendering,bLookAtAs2D, this, ((cTile)oQuadTile.Tile).Scale, fTextureLOD, fTVertexDistLOD, oTextLBase,ref oCurrText, fnRendererGeometryTile);
            }
            if (oCurrText != null){
                oCurrText.PopsDrawingState(true); oCurrText = null;
            }
            Terrain.TerrainRenderer.PopsDrawingState(oRenderer, Terrain);

            // With nothing queued, wakes the loader so its next cycle reruns Update on every root
            // for the current camera, which may queue new requests.
            if (this.m_hRequestBuffer.Count == 0) {
                this.m_oRequestAsyncResetEvent.Set();
            }
        }//Render


        /// <summary>
        /// Loader loop: sleep, rerun Update on all roots, snapshot the request table under its
        /// lock, then run entries in priority order. PerformEntry returns true when an entry is
        /// finished, and the entry is then removed and finalized under the lock. The loop stops
        /// after an entry that does not allow continuing, so usually one child-building step is
        /// done per cycle.
        /// </summary>
        private void AsyncRequestUpdateThread(){
            ArrayList oRequestEntrys = new ArrayList();
            int ii=0; cMapWndCtrl oLookMapWnd = this.Terrain.Workspace.MapWindowOwner;
            while (this.Extent.IsDummy() == false){
                try {
                    System.Threading.Thread.Sleep(this.UpdateFrecuency+20);
                    IRenderer oRenderer = this.Renderer;
                    // Renderer is null before the first Render and Childs is null after Dispose;
                    // either way the cycle is skipped.
                    if (oRenderer == null || this.Childs == null){ continue; }
                    c3dCamera oCamera   = oRenderer.m_oCamera;

                    // The owning map window is looked up again here because it may not have
                    // existed when the thread started.
                    if (oLookMapWnd == null){ oLookMapWnd = this.Terrain.Workspace.MapWindowOwner; }
                    // No tile work is done while the drawing engine is tracking.
                    if (oLookMapWnd.DrawingEngine.IsTracking){ continue;}
                    bool bLookAtAs2D = oCamera.IsLookAtAs2D();
                    bool bForce2DRendering= oCamera.m_bForced2D || this.Terrain.m_bMakeAs2D;
                    float fTVertexDistLOD = 0;
                    float fTextureLOD = this.CalculateTextureDistanceLOD(oCamera, out fTVertexDistLOD);

                    foreach (_QuadTerrainTile oQuadTile in this.Childs){
                        oQuadTile.Update(oCamera, bForce2DRendering, bLookAtAs2D, this, ((cTile)oQuadTile.Tile).Scale, fTextureLOD);
                    }//foreach childs

                    oRequestEntrys.Clear();
                    lock(this.m_hRequestBuffer.SyncRoot) {
                        oRequestEntrys.AddRange(this.m_hRequestBuffer.Values);
                    }
                    //-------
                    //-- WAIT EVENT
                    if (oRequestEntrys.Count == 0){
                        // An empty table parks the thread until a Notify method or Render sets the
                        // event.
                        this.m_oRequestAsyncResetEvent.WaitOne(); continue;
                    }

                    //-----------------------
                    //-- MINIMIZE REQUEST TIME
                    //-- IMP: ORDERED EXECUTION IS REQUIRED BY PendingRequestChilds
                    bool bChangedState = false, bContinueAtOtherEntrys = false;
                    foreach(_cAsyncRequestEntry f in _cAsyncRequestEntry.GetOrderedByPriority(oRequestEntrys, oCamera)){
                        if (f.PerformEntry(oRenderer, this, oCamera, bLookAtAs2D, out bChangedState, out bContinueAtOtherEntrys) == true) {
                            lock(this.m_hRequestBuffer.SyncRoot) {
                                this.m_hRequestBuffer.Remove(f.QuadTile);
                                f.PerformFinalize(true);
                            }
                        }
                        if (!bContinueAtOtherEntrys){ break; }
                    }//foreach

                    // A redraw is requested only when the camera is still and no compile is
                    // queued, since the compiler requests its own redraw after compiling.
                    if (bChangedState == true && oCamera.IsFlying == false && oCamera.IsPanning == false && this.m_hCompileBuffer.Count == 0){
                        try { this.Terrain.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this.Terrain.Workspace, this.Terrain); } catch {}
                    }

                    // Forces a garbage collection every 100 cycles.
                    if (((++ii) % 100) == 0) {
                        System.GC.Collect();
                        ii = 0;
                    }
                } catch (System.Exception e) { IRenderer.TraceErrorFile("Terrain::AsyncRequestUpdateThread(); ERROR="+e.Message); }
            }//while
        }//AsyncRequestUpdateThread
        /// <summary>
        /// Compiler loop: snapshot the compile table, compile at most one tile per cycle in
        /// priority order, then prune coarse entries while the camera is still.
        /// </summary>
        private void AsyncCompileUpdateThread(){
            ArrayList oRequestEntrys = new ArrayList();
            int ii=0;
            while (this.Extent.IsDummy() == false){
                try {
                    // ii starts at 0 and becomes 20 once a compile is deferred, adding 20 ms to
                    // the following sleeps.
                    System.Threading.Thread.Sleep(this.UpdateFrecuency + ii);
                    IRenderer oRenderer = this.Renderer;
                    if (oRenderer == null || this.Childs == null){ continue; }
                    c3dCamera oCamera   = oRenderer.m_oCamera;
                    oRequestEntrys.Clear();
                    lock(this.m_hCompileBuffer.SyncRoot) {
                        oRequestEntrys.AddRange(this.m_hCompileBuffer.Values);
                    }

                    //-------
                    //-- WAIT EVENT
                    if (oRequestEntrys.Count == 0){
                        this.m_oCompileAsyncResetEvent.WaitOne(); continue;
                    }

                    //-----------------------
                    //-- MINIMIZE REQUEST TIME
                    bool bChangedState = false; int iMaxScaleDone = int.MaxValue;
                    _cAsyncRequestEntry[] pEntryOrdered = _cAsyncRequestEntry.GetOrderedByPriority(oRequestEntrys, oCamera);
                    foreach(_cAsyncRequestEntry f in pEntryOrdered){
                        _cAsyncCompileEntry e = (_cAsyncCompileEntry)f;
                        // A tile still marked PendingCompile is skipped while the loader has work
                        // queued.
                        if (this.m_hRequestBuffer.Count > 0 && ((e.QuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingCompile) != 0)){
                            ii = 20; continue;
                        } else if ((e.QuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingRequest) != 0){
                            lock(this.m_hCompileBuffer.SyncRoot) {
                                this.m_hCompileBuffer.Remove(e.QuadTile);
                                e.PerformFinalize(false);
                                continue;
                            }
                        } else if (e.PerformEntry(oRenderer, this,true) == true) {
                            lock(this.m_hCompileBuffer.SyncRoot) {
                                this.m_hCompileBuffer.Remove(e.QuadTile);
                                e.PerformFinalize(true);
                            }
                            //-- UPDATE BOOLEAN EVENT
                            bChangedState = true;
                            iMaxScaleDone = ((cTile)e.QuadTile.Tile).Scale;
                            break;
                        }
                        
                    }//foreach
                    
                    // Drops queued entries more than one scale above the tile just compiled; e.g.
                    // after a scale-3 compile, scale-5 entries go and scale-4 ones stay. With
                    // nothing compiled, iMaxScaleDone stays int.MaxValue, the difference is
                    // negative and nothing is dropped.
                    if (oCamera.IsFlying == false && oCamera.IsPanning == false){
                        foreach(_cAsyncRequestEntry f in pEntryOrdered){
                            _cAsyncCompileEntry e = (_cAsyncCompileEntry)f;
                            if (((cTile)e.QuadTile.Tile).Scale-iMaxScaleDone > 1){
                                lock(this.m_hCompileBuffer.SyncRoot) {
                                    this.m_hCompileBuffer.Remove(e.QuadTile);
                                    e.PerformFinalize(false);
                                }
                            }
                        }
                    }
                    if (bChangedState && oCamera.IsFlying == false && oCamera.IsPanning == false){
                        try { this.Terrain.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this.Terrain.Workspace, this.Terrain); } catch {}
                    }
                } catch (System.Exception e) { IRenderer.TraceErrorFile("Terrain::AsyncCompileUpdateThread(); ERROR="+e.Message); }
            }//while
        }//AsyncCompileUpdateThread

        /// <summary>
        /// Callers hold the request-table lock. The entry is removed only when the tile carries the
        /// given flag, and finalizing with false disposes any children already built for a child
        /// request.
        /// </summary>
        private void RemoveRequestEntryTile(_QuadTerrainTile oQuadTile, _QuadTerrainTile.eQuadTileStates eActionType){
            object oEntry = null;
            if ((oQuadTile.State & eActionType) != 0 && (oEntry = this.m_hRequestBuffer[oQuadTile])!=null){
                this.m_hRequestBuffer.Remove(oQuadTile);
                ((_cAsyncRequestEntry)oEntry).PerformFinalize(false);
            }
        }
        /// <summary>
        /// Ignored while a child request is already pending. A queued disposal of the same tile's
        /// children is cancelled first, since the two actions are opposites; a request is queued
        /// only for a tile without children and without an entry.
        /// </summary>
        public void NotifyRequestChildsTile(_QuadTerrainTile oQuadTile, bool bExecuteAsyncRequest){
            if ((oQuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingRequestChilds) != 0) return;

            lock(this.m_hRequestBuffer.SyncRoot) {
                this.RemoveRequestEntryTile(oQuadTile, _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds);
                //-------------------------------------
                //-- FIND OUT IF SUPPORT REQUEST
                //--
                if (oQuadTile.Childs == null && !this.m_hRequestBuffer.ContainsKey(oQuadTile)) {
                    if (bExecuteAsyncRequest){
                        this.m_hRequestBuffer.Add(oQuadTile, new _cAsyncRequestEntry(oQuadTile, _QuadTerrainTile.eQuadTileStates.PendingRequestChilds));

                        //-- INITIALIZE THREAD PROCESS                    
                        if (this.m_hRequestBuffer.Count == 1){ this.m_oRequestAsyncResetEvent.Set(); }
                    } else {
                        // The synchronous path needs Renderer already set by Render.
                        c3dCamera oCamera   = this.Renderer.m_oCamera;
                        bool bLookAtAs2D = oCamera.IsLookAtAs2D();
                        _cAsyncRequestEntry f = new _cAsyncRequestEntry(oQuadTile, _QuadTerrainTile.eQuadTileStates.PendingRequestChilds);
                        bool bChangedState, bContinueAtOtherEntrys;
                        // Each PerformEntry call builds at most one child and then returns, so
                        // four calls cover all four quadrants before finalizing.
                        for(int j=0; j < 4; j++){
                            f.PerformEntry(this.Renderer, this, oCamera, bLookAtAs2D, out bChangedState, out bContinueAtOtherEntrys);
                        }
                        f.PerformFinalize(true);
                    }
                }
            }//lock
        }//NotifyRequestChildsTile
        /// <summary>
        /// Ignored while a disposal is already pending; a pending child request for the tile is
        /// cancelled, disposing its partly built children, and a disposal is queued only when the
        /// tile has children.
        /// </summary>
        public void NotifyDestroyChildsTile(_QuadTerrainTile oQuadTile){
            if ((oQuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds) != 0) { return; }

            lock(this.m_hRequestBuffer.SyncRoot) {
                this.RemoveRequestEntryTile(oQuadTile, _QuadTerrainTile.eQuadTileStates.PendingRequestChilds);
                if (oQuadTile.Childs!=null){
                    this.m_hRequestBuffer.Add(oQuadTile, new _cAsyncRequestEntry(oQuadTile, _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds));
                    //-- INITIALIZE THREAD PROCESS                    
                    if (this.m_hRequestBuffer.Count == 1){ 
                        this.m_oRequestAsyncResetEvent.Set(); }
                }
            }//lock
        }//NotifyDestroyChildsTile
        /// <summary>
        /// Ignored while a compile is already pending. eRequestType becomes the entry's ActionType
        /// and chooses the follow-up after compiling.
        /// </summary>
        public void NotifyCompileTextureTile(_QuadTerrainTile oQuadTile, bool bExecuteAsyncRequest, _QuadTerrainTile.eQuadTileStates eRequestType, int iii){
            if ((oQuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingExecuteCompile) != 0) { return; }

            lock(this.m_hCompileBuffer.SyncRoot) {
                if (bExecuteAsyncRequest) {
                    if (!this.m_hCompileBuffer.ContainsKey(oQuadTile)) {
                        this.m_hCompileBuffer.Add(oQuadTile, new _cAsyncCompileEntry(oQuadTile, eRequestType));

                        //-- INITIALIZE THREAD PROCESS                    
                        if (this.m_hCompileBuffer.Count == 1){ this.m_oCompileAsyncResetEvent.Set(); }
                    }
                } else {
                    // The synchronous path first removes any queued entry so the compiler thread
                    // does not compile the tile again.
                    if (this.m_hCompileBuffer.ContainsKey(oQuadTile)){
                        this.m_hCompileBuffer.Remove(oQuadTile);
                    }
                    _cAsyncCompileEntry f = new _cAsyncCompileEntry(oQuadTile, eRequestType);
                    f.PerformEntry(this.Renderer, this, false);
                    f.PerformFinalize(true);
                }
            }//lock
        }//NotifyCompileTextureTile

        /// <summary>
        /// Locks the Childs array so height queries run one at a time; the first root that contains
        /// the point gives z.
        /// </summary>
        public bool SearchMdtZ(double x, double y, out double z){
            _QuadTerrainTile pQuadNode; bool bFounded;
            lock(this.Childs) {
                bFounded = this.NonLockedSearchMdtZ(x, y, out z, out pQuadNode);
            }
            return bFounded;
        }//SearchMdtZ
        public bool UpdateMdtZ(ref tPoint3D pt, double dZoffset){
            double z;
            if (this.SearchMdtZ(pt.x, pt.y, out z)) {
                // The offset is added to the found height; with no hit pt is left unchanged and
                // false is returned.
                pt.z = z + dZoffset;
                return true;
            }
            return false;
        }//UpdateMdtZ
        /// <summary>
        /// Sets the extent's z range from the terrain heights under its four corners, each
        /// converted back with MyResetTransform before the search. Example: corners at z 10, 12 and
        /// 15 with one miss give zLow 10 and zHigh 15, each plus dZoffset; with no hit both become
        /// dZoffset. Always returns true.
        /// </summary>
        public bool UpdateMdtZ(cExtent oExtent, double dZoffset){
            tPoint3D pt; double z, zLow = double.MaxValue, zHigh = double.MinValue;
            _QuadTerrainTile pLookQuad, pKeyQuad = null;
            
            lock(this.Childs) {
                tPoint3D[] poExtBoundPts = oExtent.GetBoundPoints();
                for(int i=0; i < 4; i++){
                    pt = (tPoint3D)this.Terrain.MyResetTransform(poExtBoundPts[i]);
                    if (this.NonLockedSearchMdtZ(pt.x, pt.y, out z, out pLookQuad)) {
                        if (z < zLow){ zLow = z; }
                        if (z > zHigh){ zHigh = z; }
                        pKeyQuad = pLookQuad;
                    }
                }//for
                oExtent.zLow  = dZoffset+((zLow != double.MaxValue)? zLow : pKeyQuad != null ? pKeyQuad.Tile.zLow : 0);
                oExtent.zHigh = dZoffset+((zHigh != double.MinValue)? zHigh : pKeyQuad != null ? pKeyQuad.Tile.zHigh : 0);
            }//lock
            return true;
        }//UpdateMdtZ
        /// <summary>
        /// Sets each geometry point's z to the terrain height plus offset, then the element's
        /// extent and centroid, all under one lock on Childs; points with no hit keep their z.
        /// </summary>
        public bool UpdateMdtZ(cElement oElement, double dZoffset){
            tPoint3D pt; double z, zLow = double.MaxValue, zHigh = double.MinValue;
            _QuadTerrainTile pLookQuad, pKeyQuad = null;

            lock(this.Childs) {
                if (oElement.Geometry.pPoints != null) {
                    tPoint3D[] poPoints = oElement.Geometry.pPoints;
                    for(int i=0, iCount = poPoints.GetLength(0); i < iCount; i++){
                        pt = (tPoint3D)this.Terrain.MyResetTransform(poPoints[i]);
                        if (this.NonLockedSearchMdtZ(pt.x, pt.y, out z, out pLookQuad)) {
                            if (z < zLow){ zLow = z; }
                            if (z > zHigh){ zHigh = z; }
                            poPoints[i].z = z+dZoffset; pKeyQuad = pLookQuad;
                        }
                    }
                    // An element that keeps extent fill data is flagged to have it refreshed after
                    // its points moved.
                    if((oElement.State & eGeometryStates.ExtentFillInfo) != 0){
                        oElement.State |= eGeometryStates.PendingExtentFillInfo;
                    }
                }
                if (oElement.pExtent!=null){
                    if (oElement.Geometry.pPoints != null) {
                        oElement.pExtent.zLow  = dZoffset+((zLow != double.MaxValue)? zLow : pKeyQuad != null ? pKeyQuad.Tile.zLow : 0);
                        oElement.pExtent.zHigh = dZoffset+((zHigh != double.MinValue)? zHigh : pKeyQuad != null ? pKeyQuad.Tile.zHigh : 0);
                    } else {
                        // Without points the extent gets its range from its own corners; this call
                        // takes the Childs lock again on the same thread, which a Monitor allows.
                        this.UpdateMdtZ(oElement.pExtent, dZoffset);
                    }
                }
                if (oElement.pCentroid!=null){
                    pt = (tPoint3D)this.Terrain.MyResetTransform(oElement.pCentroid[0]);
                    if (this.NonLockedSearchMdtZ(pt.x, pt.y, out z, out pLookQuad)) {
                        oElement.pCentroid[0].z = z+dZoffset;
                    }
                }
            }//lock
            return true;
        }//UpdateMdtZ
        /// <summary>
        /// Callers must hold the lock on Childs; z is 0 and the node is null on a miss.
        /// </summary>
        private bool NonLockedSearchMdtZ(double x, double y, out double z, out _QuadTerrainTile pQuadTreeNode){
            foreach (_QuadTerrainTile oQuadTile in Childs){
                if (oQuadTile.SearchMdtZ(x, y, out z, out pQuadTreeNode)){
                    return true;
                }
            } 
            z=0;
            pQuadTreeNode=null;
            return false;
        }//NonLockedSearchMdtZ
        #endregion

        #region " IRQ EVENT CONTAINER "
        /// <summary>
        /// One pending change to a tile's children. The constructor sets ActionType in the tile's
        /// State and PerformFinalize clears it, and Parameters keeps the four child slots between
        /// PerformEntry calls, so a request spanning several loader cycles resumes where it
        /// stopped.
        /// </summary>
        private class _cAsyncRequestEntry : IComparable{
            public readonly _QuadTerrainTile QuadTile;
            public _QuadTerrainTile.eQuadTileStates ActionType;
            private object Parameters;
            public  float EyeDistance;

            protected _cAsyncRequestEntry(){
                this.QuadTile   = null;
                this.ActionType = _QuadTerrainTile.eQuadTileStates.None;
            }
            public _cAsyncRequestEntry(_QuadTerrainTile oQuadTile, _QuadTerrainTile.eQuadTileStates eActionType){
                this.QuadTile   = oQuadTile;
                this.ActionType = eActionType;
                this.QuadTile.State |= eActionType;     //-- UPDATE FROM STATE BITMASK
            }
            /// <summary>
            /// Order: child disposals before other actions, then larger Scale first, then entries
            /// that already hold partial children, then nearer to the eye.
            /// </summary>
            public virtual int CompareTo(object obj){ 
                _cAsyncRequestEntry e = (_cAsyncRequestEntry)obj;
                if (this.ActionType != e.ActionType) {
                    return (this.ActionType == _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds)? -1 : 1;
                } else if (this.QuadTile.Tile.Scale != e.QuadTile.Tile.Scale) {
                    return (this.QuadTile.Tile.Scale <= e.QuadTile.Tile.Scale)? 1 : -1;
                } else if (this.Parameters != null || e.Parameters != null) {
                    return (this.Parameters == null)? 1 : -1;
                } else if (this.EyeDistance != e.EyeDistance) {
                    return (this.EyeDistance < e.EyeDistance)? -1: 1;
                } else {
                    return 0;
                }
            }//CompareTo
            /// <summary>
            /// EyeDistance is computed and the array sorted only when there is more than one entry.
            /// </summary>
            public static _cAsyncRequestEntry[] GetOrderedByPriority(ArrayList oRequestEntryList, c3dCamera oCamera){
                _cAsyncRequestEntry[] pRequestList = (_cAsyncRequestEntry[]) oRequestEntryList.ToArray(typeof(_cAsyncRequestEntry));
                if (oRequestEntryList.Count > 1) {
                    foreach (_cAsyncRequestEntry oQuadReq in pRequestList) {
                        oQuadReq.EyeDistance = (float)oQuadReq.QuadTile.GetAproxDistance2D(oCamera.m_oEyePos);
                    }
                    Array.Sort<_cAsyncRequestEntry>(pRequestList);
                }
                return pRequestList;
            }//GetOrderedByPriority
            public static _cAsyncRequestEntry[] GetOrderedByPriority(_cAsyncRequestEntry[] pRequestEntryList, c3dCamera oCamera){
                return _cAsyncRequestEntry.GetOrderedByPriority(new System.Collections.ArrayList((System.Collections.ICollection)pRequestEntryList), oCamera);
            }//GetOrderedByPriority
            /// <summary>
            /// On failure, children already built for a child request are disposed; they were never
            /// attached to the tile, since Childs is set only when the request completes.
            /// </summary>
            public virtual void PerformFinalize(bool bDoneOK){
                //-- 1) REMOVE ASYNC INDICATOR FROM BITMASK
                this.QuadTile.State &= ~ActionType;
                //-- 2) TRY REMOVE THEORIC TREE
                if (bDoneOK==false && this.Parameters != null){
                    switch(this.ActionType){
                        case _QuadTerrainTile.eQuadTileStates.PendingRequestChilds:                            
                            foreach (object oObject in (object[])this.Parameters) {
                                if (oObject != null && oObject is _QuadTerrainTile){
                                    _QuadTerrainTile oChildTile = (_QuadTerrainTile)oObject;
                                    oChildTile.Dispose(true);
                                }
                            }
                            break;
                    }//switch
                }//
                this.Parameters = null;
            }//PerformFinalize
            /// <summary>
            /// Returns true when the entry is finished and can be removed; bNeedInvalidate asks for
            /// a redraw and bContinueAtOtherEntrys lets the loader go on to the next entry this
            /// cycle.
            /// </summary>
            public virtual bool PerformEntry(IRenderer oRenderer, _QuadTerrainTree oQuadTree, c3dCamera oCamera, bool bLookAtAs2D, out bool bNeedInvalidate, out bool bContinueAtOtherEntrys){
                bNeedInvalidate = bContinueAtOtherEntrys = false;
                switch(this.ActionType){
                    case (_QuadTerrainTile.eQuadTileStates.PendingRequestChilds):
                    {
                        int gidParentBaseLib = cTile.gidTile_to_gidlib(this.QuadTile.Tile.gid);
                        // Children sit one scale below their parent, so no child is requested for
                        // a tile at scale 1 or below.
                        int iScaleRequest = this.QuadTile.Tile.Scale-1; 
                        // A tile that no longer overlaps the visible block has its request
                        // abandoned, partial children disposed, and the entry reports done.
                        if (!oQuadTree.Terrain.OverlapsBlockExtent(oCamera, bLookAtAs2D, this.QuadTile.Extent)){
                            this.PerformFinalize(false);
                            bContinueAtOtherEntrys = true;
                            return true;
                        }
                        object[] pParameters = (object[])this.Parameters;
                        if (pParameters == null) {
                            this.Parameters = pParameters = new object[4];
                        }
                        // Each call fills the first empty slot it can: a built child ends the
                        // call, and a failed request leaves a non-tile marker so that slot is not
                        // tried again.
                        int j = 0;
                        for(; j < 4; j++){
                            if (pParameters[j] == null && iScaleRequest > 0) {
                                int iCol, iRow; CalculateChildTilePosition(oQuadTree, j, this.QuadTile, out iCol, out iRow);
                                c3dTile pChildTile = ExecuteRequestTile(oQuadTree, gidParentBaseLib, iScaleRequest, iCol, iRow, true);
                                if (pChildTile != null) {
                                    _QuadTerrainTile pQuadSubTile = oQuadTree.MakeQuadTile(pChildTile, this.QuadTile);
                                    pParameters[j] = pQuadSubTile;
                                    break;
                                }
                                pParameters[j] = -9999;
                            }
                        }//for
                        //-------
                        //-- FINALIZE PARENT INFO
                        if (j >= 3) { 
                            ArrayList pChildsSupport = new ArrayList();
                            foreach(object pQuadSubTile in pParameters) {
                                if (pQuadSubTile != null && pQuadSubTile is _QuadTerrainTile) {
                                    _QuadTerrainTile pChildTile = (_QuadTerrainTile)pQuadSubTile;
                                    pChildsSupport.Add(pChildTile);
                                }
                            }
                            // Childs stays null when no slot produced a tile.
                            if (pChildsSupport.Count > 0){
                                this.QuadTile.Childs = (_QuadTerrainTile[]) pChildsSupport.ToArray(typeof(_QuadTerrainTile));
                                bNeedInvalidate      = true;
                            }
                        }
                        return j >= 3;
                    }
                    // Before dropping children, a tile still marked PendingRequest reloads its own
                    // tile, copying image and heights when the server returns one; the flag is
                    // cleared either way.
                    case (_QuadTerrainTile.eQuadTileStates.PendingDisposeChilds):
                        if ((this.QuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingRequest)!=0){
                            c3dTile puTileImageSupport = ExecuteRequestTile(oQuadTree, this.QuadTile.Tile, true);
                            if (puTileImageSupport != null){
                                cExtent pAdaptedExtent = null; oQuadTree.Terrain.FixPredefinedTile(puTileImageSupport, out pAdaptedExtent);
                                ((cTile)this.QuadTile.Tile).Image = ((cTile)puTileImageSupport).Image;
                                this.QuadTile.Tile.zCoords= puTileImageSupport.zCoords;
                                this.QuadTile.Tile.zLow   = puTileImageSupport.zLow;
                                this.QuadTile.Tile.zHigh  = puTileImageSupport.zHigh;
                            }
                            this.QuadTile.State &= ~_QuadTerrainTile.eQuadTileStates.PendingRequest;
                        } else {
                            bContinueAtOtherEntrys = true;
                        }
                        // A tile still needing compilation hands its children to the compiler
                        // thread, which disposes them after compiling so the parent is not left
                        // without a texture; otherwise they are disposed now.
                        if ((this.QuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingCompile) != 0){
                            oQuadTree.NotifyCompileTextureTile(this.QuadTile, true, _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds, 0);
                        } else if (this.QuadTile.Childs!=null){
                            _QuadTerrainTile[] pOldChilds = this.QuadTile.Childs;
                            this.QuadTile.Childs = null;
                            foreach (_QuadTerrainTile oQuadChild in pOldChilds) {
                                oQuadChild.Dispose(true);
                            }
                        }
                        bNeedInvalidate = true;
                        return true;
                }
                return false;
            }//PerformEntry
            
            /// <summary>
            /// Returns null when the server call throws, returns nothing, or, with
            /// bSkipIfNonImageTile, returns a tile without an Image.
            /// </summary>
            private static c3dTile ExecuteRequestTile(_QuadTerrainTree oQuadTree, int gidLibrary, int iScale, int iCol, int iRow, bool bSkipIfNonImageTile){
                c3dTile puTileImageSupport;
                try{
                    c3dTerrain oTerrain = oQuadTree.Terrain;       
                    puTileImageSupport = oTerrain.m_oTrrServer.GetTerrainTile(oTerrain.Universe, gidLibrary, iScale, iCol, iRow);              

                    return (puTileImageSupport!=null && (((cTile)puTileImageSupport).Image != null || !bSkipIfNonImageTile))? puTileImageSupport : null;    
                } catch(System.Exception){
                    return null;
                }
            }//ExecuteRequestTile
            private static c3dTile ExecuteRequestTile(_QuadTerrainTree oQuadTree, c3dTile oTerrainTile, bool bSkipIfNonImageTile){
                return ExecuteRequestTile(oQuadTree, cTile.gidTile_to_gidlib(oTerrainTile.gid), oTerrainTile.Scale, ((cTile)oTerrainTile).Col, ((cTile)oTerrainTile).Row, bSkipIfNonImageTile);
            }//ExecuteRequestTile
        }//_cAsyncRequestEntry
        /// <summary>
        /// The base constructor marks the tile PendingExecuteCompile, then ActionType is replaced
        /// by the follow-up action, so the State flag and ActionType differ for compile entries.
        /// </summary>
        private class _cAsyncCompileEntry : _cAsyncRequestEntry{
            public _cAsyncCompileEntry(_QuadTerrainTile oQuadTile, _QuadTerrainTile.eQuadTileStates eRequestType) : base(oQuadTile, _QuadTerrainTile.eQuadTileStates.PendingExecuteCompile){
                base.ActionType = eRequestType;
            }//constructor
            /// <summary>
            /// Same as the base order except that smaller Scale comes first and partial children
            /// play no part.
            /// </summary>
            public override int CompareTo(object obj) { 
                _cAsyncCompileEntry e = (_cAsyncCompileEntry)obj;
                if (this.ActionType != e.ActionType) {
                    return (this.ActionType == _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds)? -1 : 1;
                } else if (this.QuadTile.Tile.Scale != e.QuadTile.Tile.Scale) {
                    return (this.QuadTile.Tile.Scale >= e.QuadTile.Tile.Scale)? 1 : -1;
                } else if (this.EyeDistance != e.EyeDistance) {
                    return (this.EyeDistance < e.EyeDistance)? -1: 1;
                } else {
                    return 0;
                }
            }//CompareTo
            /// <summary>
            /// Clears only the compile flag, since ActionType holds the follow-up rather than a
            /// flag this entry set.
            /// </summary>
            public override void PerformFinalize(bool bDoneOK){
                //-- 1) REMOVE ASYNC INDICATOR FROM BITMASK
                this.QuadTile.State &= ~_QuadTerrainTile.eQuadTileStates.PendingExecuteCompile;
            }//PerformFinalize
            /// <summary>
            /// The loader-style call does nothing and reports done.
            /// </summary>
            public override bool PerformEntry(IRenderer oRenderer, _QuadTerrainTree oQuadTree, c3dCamera oCamera, bool bLookAtAs2D, out bool bNeedInvalidate, out bool bContinueAtOtherEntrys){
                bNeedInvalidate = false;
                bContinueAtOtherEntrys = true;
                return true;
            }//PerformEntry
            /// <summary>
            /// Compiles the tile, then runs the follow-up. After a child request, once every
            /// sibling has a full texture, the parent's own resources are released when it is not a
            /// root. After a disposal request the children are detached and disposed. Returns true
            /// once PendingCompile is cleared.
            /// </summary>
            public virtual bool PerformEntry(IRenderer oRenderer, _QuadTerrainTree oQuadTree, bool bExecuteAsyncCompile){
                this.QuadTile.CompileResourceTile(oRenderer, oQuadTree, bExecuteAsyncCompile);
                switch (this.ActionType) {
                    case _QuadTerrainTile.eQuadTileStates.PendingRequestChilds:
                        _QuadTerrainTile oParentTile = this.QuadTile.ParentTile;
                        if (oParentTile!=null && oParentTile.ParentTile != null) {
                            _QuadTerrainTile[] pChilds = oParentTile.Childs;
                            if (pChilds != null){
                                bool bPendingInterTexture = true;
                                foreach (_QuadTerrainTile oChild in pChilds) {
                                    if (!oChild.HasOverallTexture()){ bPendingInterTexture = false; break; }
                                }
                                //--
                                if (bPendingInterTexture) {
                                    oParentTile.Dispose(false);
                                }
                            }
                        }
                        break;
                    case _QuadTerrainTile.eQuadTileStates.PendingDisposeChilds:
                        if (this.QuadTile.Childs != null){
                            _QuadTerrainTile[] pOldChilds = this.QuadTile.Childs;
                            this.QuadTile.Childs = null;
                            foreach (_QuadTerrainTile oQuadChild in pOldChilds) {
                                oQuadChild.Dispose(true);
                            }
                        }
                        break;
                }//switch
                return ((this.QuadTile.State & _QuadTerrainTile.eQuadTileStates.PendingCompile) == 0);
            }//PerformEntry
        }//_cAsyncCompileEntry
        #endregion
   }//_QuadTerrainTree
}//namespace
