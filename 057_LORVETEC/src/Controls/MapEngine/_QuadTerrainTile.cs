using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace LORVETEC.Controls.MapEngine
{
    //===========================================================================
    //===========================================================================
    /// <summary>
    /// Implementa la funcionalidad de los n-odos de un arbol cuaternario <br/>
    /// que gestiona bloque del terreno.
    /// </summary>
    internal class _QuadTerrainTile : IDisposable
    {

        //===========================================================================
        [Flags]
        public enum eQuadTileStates
        {
            None = 0,
            PendingRequest = 1,
            PendingRequestChilds = 2,
            PendingDisposeChilds = 4,
            PendingCompile = 8,
            PendingExecuteCompile = 0x10,
        }
        public eQuadTileStates State = eQuadTileStates.PendingCompile;
        
        /// <summary>
        /// Manejador de evento para liberar los recursos.
        /// </summary>
        public delegate bool DisposeResourceEventHandler(_QuadTerrainTile oQuadTile, object oResource);
        /// <summary>
        /// Manejador de evento para recorrer la estructura del ábol cuaternario del terreno
        /// </summary>
        public delegate void RecursiveEventHandler(_QuadTerrainTree oQuadTree, _QuadTerrainTile oQuadTile, object[] pParameters);

        //============================================
        /// <summary>
        /// Sirve para comparar la distancia al ojo de cada tile
        /// </summary>
        private class _cComparerNearestTile : IComparable
        {
            public readonly _QuadTerrainTile Tile;
            public readonly double EyeDistance;

            /// <summary>
            /// The distance is captured once on construction, so sorting does not recompute it for
            /// every comparison.
            /// </summary>
            private _cComparerNearestTile(_QuadTerrainTile oTerrainTile, c3dCamera oCamera)
            {
                this.Tile = oTerrainTile;
                this.EyeDistance = oTerrainTile.GetAproxDistance2D(oCamera.m_oEyePos);
            }

            public int CompareTo(object obj)
            {
                _cComparerNearestTile oOther = (_cComparerNearestTile)obj;
                if (this.EyeDistance == oOther.EyeDistance)
                    return 0;
                return (this.EyeDistance < oOther.EyeDistance) ? -1 : 1;
            }

            /// <summary>
            /// Ordena los tiles dados por menor distancia a la posición del ojo en orden ascendente.
            /// </summary>
            /// <param name="pTileList">Lista de tiles a ordenar</param>
            /// <param name="oCamera">Camara de la que se extraen las coordenadas de posición</param>
            /// <returns>Lista de tiles ordenados</returns>
            public static _QuadTerrainTile[] GetOrderedByDistance2D(_QuadTerrainTile[] pTileList, c3dCamera oCamera)
            {
                int i;
                int iArraySize = pTileList.Length;
                if (iArraySize == 0)
                    return (_QuadTerrainTile[])pTileList.Clone();

                _cComparerNearestTile[] pArray = new _cComparerNearestTile[iArraySize];

                for (i = 0; i < iArraySize; i++)
                {
                    pArray[i] = new _cComparerNearestTile(pTileList[i], oCamera);
                }

                Array.Sort(pArray);

                _QuadTerrainTile[] pResult = new _QuadTerrainTile[iArraySize];

                for (i = 0; i < iArraySize; i++)
                {
                    pResult[i] = pArray[i].Tile;
                }

                return pResult;
            }
        }
        //============================================

        public readonly LORVETEC.Services.TerrainServer.c3dTile Tile;
        public readonly LORVETEC.Graphics.GeomEngine.cExtent Extent;
        public readonly Int32 DebugColor;

        public _QuadTerrainTile[] Childs;
        public _QuadTerrainTile ParentTile;

        protected LORVETEC.Controls.MapEngine.Renderer.ITexture m_oTexture;
        protected Object Resource;
        private float[] m_pMipmappingVtxErrors = null;

        private DisposeResourceEventHandler m_fnDisposeResource = null;

        //===========================================================================
        /// <summary>
        /// Cosntructor, inicializa el nodo.
        /// </summary>
        /// <param name="oQuadTree">El arbol cuaternario de dibujado</param>
        /// <param name="oTile">El tile correspondiente del servidor de terreno</param>
        /// <param name="fnDisposeResource">El manejador para liberar los recursos</param>
        public _QuadTerrainTile(_QuadTerrainTree oQuadTree, LORVETEC.Services.TerrainServer.c3dTile oTile, DisposeResourceEventHandler fnDisposeResource)
        {
            c3dTerrain oTerrain = oQuadTree.Terrain;

            this.Tile = oTile;
            // The terrain offset is applied before the extent is built, so the predefined-tile fix
            // and the workspace transform both see shifted Y values.
            this.Tile.yLow += oTerrain.m_dYoffset;
            this.Tile.yHigh += oTerrain.m_dYoffset;

            if (!oTerrain.FixPredefinedTile(this.Tile, out this.Extent))
            {
                this.Extent = (LORVETEC.Graphics.GeomEngine.cExtent)oTerrain.m_oWorkspace.ApplyTransform(new LORVETEC.Graphics.GeomEngine.cExtent(this.Tile.xLow, this.Tile.yLow, this.Tile.xHigh, this.Tile.yHigh, this.Tile.zLow, this.Tile.zHigh));
            }

            this.DebugColor = ClassHelper.ToRGB(System.Drawing.Color.Gray);
            this.m_fnDisposeResource = fnDisposeResource;
        }
        ~_QuadTerrainTile()
        {
            // The finalizer runs the full Dispose, which also recurses into children and calls the
            // dispose handler. There is no GC.SuppressFinalize, so an explicit Dispose is followed
            // by a second pass here.
            this.Dispose(true);
        }

        public void Dispose(bool bDisposeChilds)
        {
            if (bDisposeChilds && this.Childs != null)
            {
                foreach (_QuadTerrainTile oNodo in this.Childs)
                {
                    oNodo.Dispose(bDisposeChilds);
                }
                this.State &= ~eQuadTileStates.PendingDisposeChilds;
                this.Childs = null;
            }

            this.DisposeResources();
            // Marking the tile as pending request makes Render and SearchMdtZ treat its data as
            // unavailable until it is requested again.
            this.State |= eQuadTileStates.PendingRequest;

            this.Tile.Dispose();
        }
        public void Dispose()
        {
            this.Dispose(true);
        }
        
        private void DisposeResources()
        {
            this.State |= eQuadTileStates.PendingCompile;

            if (this.m_fnDisposeResource != null)
            {
                // The handler gets the resource before it is cleared, and the field is cleared
                // only when a handler exists.
                this.m_fnDisposeResource(this, this.Resource);
                this.Resource = null;
            }

            if (this.m_oTexture != null)
            {
                this.m_oTexture.Dispose();
                this.m_oTexture = null;
            }
        }

        /// <summary>
        /// Calcula el vector de errores máximos de estimacion de geomipmapping.
        /// </summary>
        /// <param name="oTile">Tile del que se calcula</param>
        /// <returns>Vector de errores ordenados de proximo a lejano.</returns>
        private static float[] ComputeGeoMipmappingErrors(LORVETEC.Services.TerrainServer.c3dTile oTile)
        {
            if (oTile == null || oTile.zCoords == null)
            {
                return null;
            }

            float[] pZCoords = oTile.zCoords;
            int iZCols = oTile.zCols;
            int iZRows = oTile.zRows;
            float fMaxError = 0.0f, fMaxTotalError = 0.0f;
            float fVtxError;
            float fVtx1, fVtx2, fVtx3;

            ArrayList oTotalVtxMdtError = new ArrayList();
            // Index 0 is full resolution with zero error. Each pass of the loop appends the error
            // for the next halving of the grid.
            oTotalVtxMdtError.Add(0.0f);
            int iCols = 1 + (oTile.zCols - 1) / 2;
            int iRows = 1 + (oTile.zRows - 1) / 2;
            int d = 2;
            int d_2 = d / 2;
            // Each pass halves the grid and doubles the sample step d. Example: 33x33 samples give
            // 17, 9, 5, 3 points per side, so three levels are added after the zero. The loop
            // stops once a side would have 3 or fewer points.
            while (iCols > 3 && iRows > 3)
            {
                fMaxError = 0;

                int rows = 1, i = d;
                while (rows < iCols)
                {
                    int cols = 0, j = 0;
                    while (cols < iRows)
                    {
                        fVtx1 = GetMdtZ(i - d, j, pZCoords, iZCols, iZRows);
                        // Zero and -9999 are both treated as no-data, and -9999 is also the
                        // out-of-range value from GetMdtZ. A triple containing either is skipped,
                        // so real heights of exactly zero never add to the error.
                        if (fVtx1 != 0.0f && fVtx1 != -9999.0f)
                        {
                            fVtx2 = GetMdtZ(i - d_2, j, pZCoords, iZCols, iZRows);
                            if (fVtx2 != 0.0f && fVtx2 != -9999.0f)
                            {
                                fVtx3 = GetMdtZ(i, j, pZCoords, iZCols, iZRows);
                                if (fVtx3 != 0.0f && fVtx3 != -9999.0f)
                                {
                                    // Error of the midpoint against linear interpolation of its
                                    // two neighbours d apart. Example: 10, 14, 12 gives |14 - 11|
                                    // = 3.
                                    fVtxError = Math.Abs(fVtx2 - (fVtx1 + 0.5f * (fVtx3 - fVtx1)));
                                    fMaxError = Math.Max(fMaxError, fVtxError);
                                }
                            }
                        }
                        ++cols;
                        j += d;
                    }
                    ++rows;
                    i += d;
                }

                int cols1 = 0, i1 = 0;
                while (cols1 < iCols)
                {
                    int rows1 = 1, j1 = d;
                    while (rows1 < iRows)
                    {
                        fVtx1 = GetMdtZ(i1, j1 - d, pZCoords, iZCols, iZRows);
                        if (fVtx1 != 0.0f && fVtx1 != -9999.0f)
                        {
                            fVtx2 = GetMdtZ(i1, j1 - d_2, pZCoords, iZCols, iZRows);
                            if (fVtx2 != 0.0f && fVtx2 != -9999.0f)
                            {
                                fVtx3 = GetMdtZ(i1, j1, pZCoords, iZCols, iZRows);
                                if (fVtx3 != 0.0f && fVtx3 != -9999.0f)
                                {
                                    fVtxError = Math.Abs(fVtx2 - (fVtx1 + 0.5f * (fVtx3 - fVtx1)));
                                    fMaxError = Math.Max(fMaxError, fVtxError);
                                }
                            }
                        }
                        ++rows1;
                        j1 += d;
                    }
                    ++cols1;
                    i1 += d;
                }

                // The running maximum keeps the table non-decreasing, so a coarser level never
                // reports less error than a finer one. The backward search in Render depends on
                // this ordering.
                fMaxTotalError = Math.Max(fMaxTotalError, fMaxError);
                oTotalVtxMdtError.Add(fMaxTotalError);

                iCols = 1 + (iCols - 1) / 2;
                iRows = 1 + (iRows - 1) / 2;
                d *= 2;
                d_2 *= 2;
            }

            return ((float[])oTotalVtxMdtError.ToArray(typeof(float)));
        }

        /// <summary>
        /// Hace que el eje z del tile empieze en la posición indicada.
        /// </summary>
        /// <param name="oQuadTree">Arbol cuaternario</param>
        /// <param name="dYoffset">Desplazamiento z</param>
        public void FixYoffset(_QuadTerrainTree oQuadTree, double dYoffset)
        {
            this.Tile.yLow += dYoffset;
            this.Tile.yHigh += dYoffset;
            // The extent is shifted along with the tile, so transforms and height lookups keep
            // agreeing. Children are shifted by the same delta.
            this.Extent.yLow += dYoffset;
            this.Extent.yHigh += dYoffset;

            if (this.Childs != null)
            {
                foreach (_QuadTerrainTile oTile in this.Childs)
                {
                    oTile.FixYoffset(oQuadTree, dYoffset);
                }
            }
        }

        /// <summary>
        /// Modifica el rectangulo de este y de sus hijos por la transformación aplicada, <br/>ya sea 2D o 3D.
        /// </summary>
        /// <param name="oQuadTree">Arbol cuaternario</param>
        /// <param name="bApplyTransform">True si la transformación se aplica en 3D</param>
        public void ExecuteTransform(_QuadTerrainTree oQuadTree, bool bApplyTransform)
        {
            if (bApplyTransform)
                oQuadTree.Terrain.MyApplyTransform(this.Extent);
            else
                oQuadTree.Terrain.MyResetTransform(this.Extent);

            if (this.m_oTexture != null)
            {
                // The texture's extent is kept as a copy of the transformed tile extent so drawing
                // stays aligned with it.
                this.m_oTexture.Extent.Copy(this.Extent);
            }
            if (this.Childs != null)
            {
                foreach (_QuadTerrainTile oTile in this.Childs)
                {
                    oTile.ExecuteTransform(oQuadTree, bApplyTransform);
                }
            }
        }

        /// <summary>
        /// Destruye los recursos incompatibles con el renderizador activo
        /// </summary>
        /// <param name="oRenderer">Renderizador activo</param>
        public void DisposeIncompatible(LORVETEC.Controls.MapEngine.Renderer.IRenderer oRenderer)
        {
            if (this.m_oTexture != null && !this.m_oTexture.IsCompatible(oRenderer))
            {
                this.Texture = null;
            }

            if (this.Childs != null)
            {
                foreach (_QuadTerrainTile oTile in this.Childs)
                {
                    oTile.DisposeIncompatible(oRenderer);
                }
            }
        }

        /// <summary>
        /// Cambia el estado wireframe de la textura
        /// </summary>
        /// <param name="bWireframe">Flag de wireframe activado/desactivado</param>
        public void SetWireframe(bool bWireframe)
        {
            if (this.m_oTexture != null)
                this.m_oTexture.Wireframe = bWireframe;

            if (this.Childs != null)
            {
                foreach (_QuadTerrainTile oTile in this.Childs)
                {
                    oTile.SetWireframe(bWireframe);
                }
            }
        }

        /// <summary>
        /// Propiedad auto-disposable para la textura de renderizado.
        /// </summary>
        public Renderer.ITexture Texture
        {
            get { return this.m_oTexture; }
            set
            {
                if (this.m_oTexture != null)
                {
                    this.m_oTexture.Dispose();
                    this.m_oTexture = null;

                    // Dropping a texture marks the tile for recompile. Assigning null therefore
                    // forces a rebuild on a later Render.
                    this.State |= eQuadTileStates.PendingCompile;
                }

                if (value != null)
                {
                    // Setting a texture clears the pending-compile flag without recomputing the
                    // mipmapping error table.
                    this.State &= ~eQuadTileStates.PendingCompile;
                    this.m_oTexture = value;
                }
            }
        }

        /// <summary>
        /// Permite saber si los hijos tienen una superposición de texturas.
        /// </summary>
        /// <returns></returns>
        public bool HasOverallTexture()
        {
            if (this.Childs != null)
            {
                Boolean b = true;
                foreach (_QuadTerrainTile oTile in this.Childs)
                {
                    if (!oTile.HasOverallTexture())
                    {
                        b = false;
                        break;
                    }
                }
                // True only when every child is covered, recursively. Otherwise the tile falls
                // back to its own texture.
                if (b)
                    return true;
            }
            return this.m_oTexture != null;
        }

        /// <summary>
        /// Realiza una llamada recursiva a las funciones del controlador.
        /// </summary>
        /// <param name="oQuadTree">Arbol cuaternario</param>
        /// <param name="fnRecursiveFunctionTile">Manejador a la función del controlador</param>
        /// <param name="pParameters">Añade los parámetros que se necesiten</param>
        /// <param name="bExecuteFirstAtChilds">Ejecuta primero la función en los hijos</param>
        public void DoRecursive(_QuadTerrainTree oQuadTree, RecursiveEventHandler fnRecursiveFunctionTile, object[] pParameters, bool bExecuteFirstAtChilds)
        {
            if (this.Childs != null)
            {
                if (bExecuteFirstAtChilds)
                {
                    foreach (_QuadTerrainTile oTile in this.Childs)
                    {
                        oTile.DoRecursive(oQuadTree, fnRecursiveFunctionTile, pParameters, bExecuteFirstAtChilds);
                    }
                }
            }

            // The callback runs after the children when bExecuteFirstAtChilds is true
            // (post-order), and before them otherwise (pre-order).
            fnRecursiveFunctionTile(oQuadTree, this, pParameters);

            if (this.Childs != null)
            {
                if (!bExecuteFirstAtChilds)
                {
                    foreach (_QuadTerrainTile oTile in this.Childs)
                    {
                        oTile.DoRecursive(oQuadTree, fnRecursiveFunctionTile, pParameters, bExecuteFirstAtChilds);
                    }
                }
            }
        }

        /// <summary>
        /// Calcula el nivel optimo de la textura en función de la posición en z del ojo
        /// y el extent.
        /// </summary>
        /// <param name="oExtent">Extent de renderizado</param>
        /// <param name="oCamera">Cámara de renderizador</param>
        /// <param name="bForcedAs2D">Indica si el renderizador es explícitamente 2D</param>
        /// <param name="bLookAtAs2D">Indica si la cámara del renderizador es 2D</param>
        /// <param name="iMaxTileScale">Nivel maximo de tile</param>
        /// <param name="fMaxTextureDistanceLOD">Distancia proporcional maxima de la textura</param>
        /// <returns></returns>
        private int ComputeTextureLOD(LORVETEC.Graphics.GeomEngine.cExtent oExtent, c3dCamera oCamera, Boolean bForcedAs2D, Boolean bLookAtAs2D, int iMaxTileScale, float fMaxTextureDistanceLOD, out float pEyeDistance)
        {
            double d;

            // When the view is top-down and the frustum covers the block, vertical height alone
            // sets the level. In forced 2D that height is measured from 0 rather than the block
            // floor.
            if (bLookAtAs2D && oCamera.m_oFrustum.Overlaps2D(oExtent, oCamera.m_oEyePos.z))
            {
                d = Math.Abs(oCamera.m_oEyePos.z - (bForcedAs2D ? 0.0 : oExtent.zLow));
            }
            else
            {
                d = GetAproxDistance(oExtent, oCamera.m_oEyePos, bForcedAs2D);
            }

            pEyeDistance = (float)d;

            // The constant is 1/ln 2, so this is log2(distance / fMaxTextureDistanceLOD). Example:
            // distance 800 with fMaxTextureDistanceLOD 100 gives log2(8) = 3. Ratios below 1 are
            // clamped to 1 first, giving log 0, so the result never goes negative before the clamp
            // below.
            d = Math.Log(Math.Max(1.0, d / fMaxTextureDistanceLOD)) * 1.4426950216293335;
            // Truncation then clamping keeps the level in [1, iMaxTileScale]. A ratio of 3.9 still
            // yields level 1, and level 0 is never returned.
            return Math.Min(iMaxTileScale, Math.Max(1, (int)d));
        }
        private int ComputeTextureLOD(LORVETEC.Graphics.GeomEngine.cExtent oExtent, c3dCamera oCamera, Boolean bForcedAs2D, Boolean bLookAtAs2D, int iMaxTileScale, float fMaxTextureDistanceLOD)
        {
            float temp;
            return ComputeTextureLOD(oExtent, oCamera, bForcedAs2D, bLookAtAs2D, iMaxTileScale, fMaxTextureDistanceLOD, out temp);
        }

        /// <summary>
        /// Actualiza el estado de la lista de recursos.
        /// </summary>
        /// <param name="oCamera">Cámara del renderizador</param>
        /// <param name="bForcedAs2D">Indica si la actulización debe forzarse en 2D</param>
        /// <param name="bLookAtAs2D">Indica si la cámara del renderizador es 2D</param>
        /// <param name="oQuadTree">Arbol cuaternario</param>
        /// <param name="iMaxTileScale">Nivel maximo de tile</param>
        /// <param name="fMaxTextureDistanceLOD">Distancia proporcional maxima de la textura</param>
        public void Update(c3dCamera oCamera, Boolean bForcedAs2D, Boolean bLookAtAs2D, _QuadTerrainTree oQuadTree, int iMaxTileScale, float fMaxTextureDistanceLOD)
        {
            LORVETEC.Graphics.GeomEngine.cExtent oExtent = oQuadTree.Terrain.ToRendererSystem(this.Extent);

            int iTextureLOD = ComputeTextureLOD(oExtent, oCamera, bForcedAs2D, bLookAtAs2D, iMaxTileScale, fMaxTextureDistanceLOD);
            // A scale at or below the wanted level means children are finer than needed, so the
            // tree is asked to drop them.
            if (this.Tile.Scale <= iTextureLOD)
            {
                //Borrar los hijos, si procede
                oQuadTree.NotifyDestroyChildsTile(this);
            }
            else if (this.Childs != null)
            {
                foreach (_QuadTerrainTile oNodo in this.Childs)
                {
                    oNodo.Update(oCamera, bForcedAs2D, bLookAtAs2D, oQuadTree, iMaxTileScale, fMaxTextureDistanceLOD);
                }
            }
        }

        /// <summary>
        /// Realiza el pintado de terreno.
        /// </summary>
        /// <param name="oRenderer">Renderizador activo</param>
        /// <param name="oCamera">Cámara del renderizador</param>
        /// <param name="bBitmapContext">Inidica el contexto del renderizador es un tile cache de textura</param>
        /// <param name="bForcedAs2D">Indica si el renderizado debe forzarse en 2D</param>
        /// <param name="bLookAtAs2D">Indica si la cámara del renderizador es 2D</param>
        /// <param name="oQuadTree">Arbol cuaternario</param>
        /// <param name="iMaxTileScale">Nivel maximo de tile</param>
        /// <param name="fMaxTextureDistanceLOD">Distancia proporcional maxima de la textura</param>
        /// <param name="fMaxTVertexDistanceLOD">Distancia proporcional maxima de los vertices</param>
        /// <param name="oFinnestQuadTileWithTexture">Tile del nivel mas proximo con textura</param>
        /// <param name="pLastusedTexture">Textura activa en el stack del pintor</param>
        /// <param name="fnRendererGeometryTile">Manejador de evento del controlador para renderizar la geometria en este tile</param>
        /// <returns>True si este nodo o alguno de sus hijos estan renderizados</returns>
        public bool Render(LORVETEC.Controls.MapEngine.Renderer.IRenderer oRenderer, c3dCamera oCamera,
            bool bBitmapContext, bool bForcedAs2D, bool bLookAtAs2D,
            _QuadTerrainTree oQuadTree, int iMaxTileScale, float fMaxTextureDistanceLOD, float fMaxTVertexDistanceLOD,
            _QuadTerrainTile oFinnestQuadTileWithTexture, ref Renderer.ITexture pLastusedTexture,
            LORVETEC.Controls.MapEngine.Renderer.cTerrainRenderer.RendererGeometryTileHandler fnRendererGeometryTile)
        {
            LORVETEC.Graphics.GeomEngine.cExtent oExtent = oQuadTree.Terrain.ToRendererSystem(this.Extent);

            if (oQuadTree.Terrain.OverlapsBlockExtent(oCamera, bLookAtAs2D, oExtent))
            {
                //Parametros de LOD
                float fDeepRange = (float)oExtent.GetDepth();
                float fEyeDistance;
                Int32 iDepthLOD = -1;
                int iTextureLOD = ComputeTextureLOD(oExtent, oCamera, bForcedAs2D, bLookAtAs2D, iMaxTileScale, fMaxTextureDistanceLOD, out fEyeDistance);

                //Pintado manual, se destruyen recursos si procede
                if (this.Tile.Scale > iTextureLOD && this.Tile.Scale > 1)
                {
                    //Recursos para los hijos, si procede
                    if (bBitmapContext || (this.State & eQuadTileStates.PendingRequest) == 0)
                    {
                        oQuadTree.NotifyRequestChildsTile(this, !bBitmapContext);
                    }
                }
                if ((this.State & eQuadTileStates.PendingCompile) == 0 && this.m_oTexture != null)
                {
                    // The finest compiled, textured ancestor is passed down. Children without
                    // their own texture can then draw with it.
                    oFinnestQuadTileWithTexture = this;
                }

                Boolean bRendered = false;
                if (this.Childs != null)
                {
                    // Children are drawn nearest first. If any child draws, this tile skips
                    // drawing itself, so parents only fill gaps.
                    foreach (_QuadTerrainTile oNodo in _cComparerNearestTile.GetOrderedByDistance2D(this.Childs, oCamera))
                    {
                        bRendered |= oNodo.Render(oRenderer, oCamera,
                            bBitmapContext, bForcedAs2D, bLookAtAs2D,
                            oQuadTree, iMaxTileScale, fMaxTextureDistanceLOD, fMaxTVertexDistanceLOD,
                            oFinnestQuadTileWithTexture, ref pLastusedTexture, fnRendererGeometryTile);
                    }
                }

                //Pintado del terreno
                if (!bRendered && (this.State & eQuadTileStates.PendingRequest) == 0)
                {
                    //Recurso pendiente en esta ejecución, si procede
                    if ((this.State & eQuadTileStates.PendingCompile) != 0 && this.m_oTexture == null)
                    {
                        oQuadTree.NotifyCompileTextureTile(this, !bBitmapContext, eQuadTileStates.PendingRequestChilds, 0);
                    }
                    //Obtengo datos necesarios para el renderizado.
                    c3dTerrain oTerrain = oQuadTree.Terrain;
                    LORVETEC.Controls.MapEngine.Renderer.ITexture oRenderTexture = oFinnestQuadTileWithTexture.m_oTexture;
                    if (this.m_oTexture != null
                        && !Object.ReferenceEquals(oRenderTexture, this.m_oTexture)
                        && this.Tile.Scale <= oFinnestQuadTileWithTexture.Tile.Scale)
                    {
                        oFinnestQuadTileWithTexture = this;
                        oRenderTexture = this.m_oTexture;
                    }
                    //Se cambia la textura actual<->new
                    if (oRenderTexture != null && !Object.ReferenceEquals(oRenderTexture, pLastusedTexture))
                    {
                        oRenderTexture.PushDrawingState(pLastusedTexture == null);
                        pLastusedTexture = oRenderTexture;
                    }
                    if (oRenderTexture == null && !Object.ReferenceEquals(oRenderTexture, pLastusedTexture))
                    {
                        pLastusedTexture.PushDrawingState(pLastusedTexture == null);
                        oRenderTexture = pLastusedTexture;
                    }
                    //Renderizado del tile, flatcore o geometryCore
                    if (bForcedAs2D || this.Tile.zRows <= 2 || this.Tile.zCols <= 2)
                    {
                        oTerrain.TerrainRenderer.RenderFlatcoreTile(oRenderer, oTerrain, oCamera,
                            this, oFinnestQuadTileWithTexture, pLastusedTexture);
                        iDepthLOD = 0;
                    }
                    else
                    {
                        // The error table holds one entry per simplification level, so its last
                        // index is the coarsest level available. With no table the tile is drawn
                        // at full detail.
                        iDepthLOD = (m_pMipmappingVtxErrors != null) ? m_pMipmappingVtxErrors.GetLength(0) - 1 : 0;
                        // Walks down from the coarsest level until the eye is far enough away. A
                        // level is kept only while fEyeDistance >= error * fMaxTVertexDistanceLOD.
                        // Example: errors {0, 0.5, 2} with factor 100 at distance 120 stop at
                        // level 1, since 120 < 200 but 120 >= 50.
                        for (; iDepthLOD > 0 && fEyeDistance < m_pMipmappingVtxErrors[iDepthLOD] * fMaxTVertexDistanceLOD; --iDepthLOD)
                        {
                        }

                        //El renderizador 3D necesita ajustar escalas
                        oRenderer.PushMatrix();
                        if (fnRendererGeometryTile == null)
                        {
                            // Scaling maps grid indices to world units. Example: a width of 1000
                            // with 11 columns gives 100 per step, and Z is scaled by the camera
                            // exaggeration.
                            double x = (this.Tile.xHigh - this.Tile.xLow) / (double)(this.Tile.zCols - 1);
                            double y = (this.Tile.yHigh - this.Tile.yLow) / (double)(this.Tile.zRows - 1);
                            oRenderer.Translate(this.Extent.xLow, this.Extent.yLow, 0.0);
                            oRenderer.Scale(x, y, oCamera.VerticalExag);
                        }

                        oTerrain.TerrainRenderer.RenderGeometryTile(oRenderer, oTerrain, oCamera,
                            this, iDepthLOD, fDeepRange, oFinnestQuadTileWithTexture, pLastusedTexture, fnRendererGeometryTile);

                        oRenderer.PopsMatrix();
                    }
                    bRendered = true;
                }
                return bRendered;
            }
            //Borrar los hijos, si procede
            oQuadTree.NotifyDestroyChildsTile(this);
            return false;
        }

        /// <summary>
        /// Compila la textura.
        /// </summary>
        /// <param name="oRenderer">Renderizador activo</param>
        /// <param name="oQuadTree">Arbol cuaternario</param>
        /// <param name="bExecuteAsyncCompile">Ejecutar la compilación de forma asíncrona (bloqueante)</param>
        /// <returns></returns>
        public bool CompileResourceTile(LORVETEC.Controls.MapEngine.Renderer.IRenderer oRenderer, _QuadTerrainTree oQuadTree, bool bExecuteAsyncCompile)
        {
            // Returns false with no work when nothing is pending, so repeated calls are cheap.
            if ((this.State & eQuadTileStates.PendingCompile) == 0)
            {
                return false;
            }

            //Compilando textura del tile
            this.m_oTexture = bExecuteAsyncCompile ? 
                oQuadTree.Terrain.TerrainRenderer.CompileTextureTile(oRenderer, oQuadTree.Terrain, this.Tile) : 
                LORVETEC.Controls.MapEngine.Renderer.cTerrainRenderer.CompileTexture(oRenderer, oQuadTree.Terrain, this.Tile);

            //Calculando errores geo-mipmapping
            if (this.m_pMipmappingVtxErrors == null)
            {
                this.m_pMipmappingVtxErrors = ComputeGeoMipmappingErrors(this.Tile);
            }

            this.State &= ~eQuadTileStates.PendingCompile;

            // The pending flag is cleared even if compiling produced no texture, so a failed
            // compile is not retried here.
            return (this.m_oTexture != null);
        }

        /// <summary>
        /// Añadimos a la cola de manejador de evento para liberar los recursos.
        /// </summary>
        public event DisposeResourceEventHandler OnDisposeResource
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_fnDisposeResource += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_fnDisposeResource -= value; }
        }

        /// <summary>
        /// Ordena los tiles dados por menor distancia a la posición del ojo en orden ascendente.
        /// </summary>
        /// <param name="pTerrainTiles"></param>
        /// <param name="oCamera"></param>
        /// <returns></returns>
        public static _QuadTerrainTile[] GetOrderedByDistance2D(_QuadTerrainTile[] pTerrainTiles, c3dCamera oCamera)
        {
            return _cComparerNearestTile.GetOrderedByDistance2D(pTerrainTiles, oCamera);
        }

        /// <summary>
        /// Calcula la distancia del tile hasta el punto en 2D
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public double GetAproxDistance2D(LORVETEC.Graphics.GeomEngine.tPoint3D pt)
        {
            // The half width is used as the radius for both axes, treating the tile as square. The
            // result is the distance to the centre minus the radius, and it goes negative inside.
            double dRadius = 0.5 * (this.Extent.xHigh - this.Extent.xLow);
            return LORVETEC.Graphics.GeomEngine.tPoint3D.Length2D(pt.x - this.Extent.xLow - dRadius, pt.y - this.Extent.yLow - dRadius) - dRadius;
        }

        private double GetAproxDistance(LORVETEC.Graphics.GeomEngine.cExtent oExtent, LORVETEC.Graphics.GeomEngine.tPoint3D pt, Boolean bForcedAs2D)
        {
            double dDist;
            double dRadius = 0.5 * (oExtent.xHigh - oExtent.xLow);
            double dHeight = Math.Abs(pt.z - (bForcedAs2D ? 0 : oExtent.zLow));

            // Inside the block the nearest face distance is used. Directly above or below, only
            // height counts.
            if (oExtent.Contains(pt))
                return oExtent.GetLkMinDistance(pt);
            if (oExtent.Contains2D(pt))
                return dHeight;

            dDist = LORVETEC.Graphics.GeomEngine.tPoint3D.Length2D(pt.x - oExtent.xLow - dRadius, pt.y - oExtent.yLow - dRadius) - dRadius;

            // Dividing by cos(atan2(h, d)) equals sqrt(d^2 + h^2). Example: d=3, h=4 gives 5.
            return (dHeight == 0) ? dDist : dDist / Math.Cos(Math.Atan2(dHeight, dDist));
        }

        /// <summary>
        /// Calcula la posición del eje z del tile dada los ejes xy.
        /// </summary>
        /// <param name="x">Eje x</param>
        /// <param name="y">Eje y<</param>
        /// <param name="z">Eje z del tile</param>
        /// <param name="pQuadNode">El tile de mayo resolución con el eje calculado</param>
        /// <returns></returns>
        public bool SearchMdtZ(double x, double y, out double z, out _QuadTerrainTile pQuadNode)
        {
            z = this.Tile.zLow;
            pQuadNode = null;

            // Children are searched first, so the finest loaded tile containing the point answers.
            // Tiles still pending give no result and let the caller fall back.
            if (!this.ContainsMdtXY(x, y))
            {
                return false;
            }
            if (this.Childs != null)
            {
                foreach (_QuadTerrainTile oTile in this.Childs)
                {
                    if (oTile.SearchMdtZ(x, y, out z, out pQuadNode))
                    {
                        return true;
                    }
                }
            }
            if ((this.State & eQuadTileStates.PendingRequest) != 0)
            {
                return false;
            }

            pQuadNode = this;

            // Grids of 2 or fewer samples on a side return zLow as the height.
            if (this.Tile.zCols > 2 && this.Tile.zRows > 2)
                return this.GetFilteredMdtZ(x, y, out z);

            return true;
        }

        /// <summary>
        /// Comprueba si el punto dado por los eje xy esta contenido en el tile,
        /// ignorando el eje z.
        /// </summary>
        /// <param name="x">Eje x</param>
        /// <param name="y">Eje y</param>
        /// <returns>True si el punto está dentro</returns>
        private bool ContainsMdtXY(double x, double y)
        {
            return (this.Tile.xLow <= x && this.Tile.xHigh >= x && this.Tile.yLow <= y && this.Tile.yHigh >= y);
        }

        /// <summary>
        /// Devuelve la coordenada z guardada en el tile con los indices
        /// de fila i y columna j dadas.
        /// </summary>
        /// <param name="i">Fila</param>
        /// <param name="j">Columna</param>
        /// <param name="pZCoords">Formato de la grid de los ejes z</param>
        /// <param name="zCols">Columnas</param>
        /// <param name="zRows">Filas</param>
        /// <returns>Coordenada z si está dentro de indices, si no devolvuelve -9999.0f</returns>
        private static float GetMdtZ(int i, int j, float[] pZCoords, int zCols, int zRows)
        {
            // Out-of-range indices return the same -9999 sentinel as no-data, so callers cannot
            // tell the two apart.
            if (i < 0 || i > zCols - 1 || j < 0 || j > zRows - 1)
            {
                return -9999.0f;
            }
            // The grid is column-major, with column i as the outer index and zRows values per
            // column. Example: zRows 5, i=2, j=3 gives index 13.
            return pZCoords[i * zRows + j];
        }
        private float GetMdtZ(int i, int j)
        {
            if (i < 0 || i > this.Tile.zCols - 1 || j < 0 || j > this.Tile.zRows - 1)
            {
                return -9999.0f;
            }
            return (float)this.Tile.zCoords[i * this.Tile.zRows + j];
        }

        private bool GetFilteredMdtZ(double x, double y, out double z)
        {
            // The exact interpolation is tried first, and this averaging path runs only when that
            // fails, for example near no-data cells.
            if (!ContainsMdtXY(x, y) || !GetFilteredMdtZ_2(x, y, out z))
            {
                z = this.Tile.zLow;

                int i1;
                int i2;
                int j1;
                int j2;

                double dFraction_x = (x - this.Tile.xLow) / (this.Tile.xHigh - this.Tile.xLow);
                double dFraction_y = (y - this.Tile.yLow) / (this.Tile.yHigh - this.Tile.yLow);
                // The 1e-10 bias keeps values such as 2.9999999 from truncating down a cell. i2
                // rounds to the nearest index and is only used for the range check.
                i1 = (int)((dFraction_x * (this.Tile.zCols - 1)) + 1e-10);
                i2 = (int)((dFraction_x * (this.Tile.zCols - 1)) + 0.5);
                if (i2 < 0 || i2 > this.Tile.zCols)
                {
                    return false;
                }
                j1 = (int)((dFraction_y * (this.Tile.zRows - 1)) + 1e-10);
                j2 = (int)((dFraction_y * (this.Tile.zRows - 1)) + 0.5);
                if (j2 < 0 || j2 > this.Tile.zRows)
                {
                    return false;
                }
                double dx = dFraction_x * (this.Tile.zCols - 1);
                double dy = dFraction_y * (this.Tile.zRows - 1);
                double re, he, be, ae, st;
                int i;
                double t;

                i = 0;
                t = 0;
                re = GetMdtZ(i1, j1);
                ae = GetMdtZ((i1 + 1), j1);
                he = GetMdtZ(i1, (j1 + 1));
                be = GetMdtZ((i1 + 1), (j1 + 1));
                if (re != -9999.0)
                {
                    t += re;
                    i++;
                }
                if (ae != -9999.0)
                {
                    t += ae;
                    i++;
                }
                if (he != -9999.0)
                {
                    t += he;
                    i++;
                }
                if (be != -9999.0)
                {
                    t += be;
                    i++;
                }
                // With four valid corners the result is bilinear. With three it is their plain
                // average. With fewer, no height is returned.
                if (i == 4)
                {
                    double ddx = dx - i1;
                    double ddy = dy - j1;
                    st = (re + ((ae - re) * ddx) + ((he - re) * ddy) + ((be - he - ae + re) * ddx * ddy));
                }
                else if (i == 3)
                {
                    st = t / i;
                }
                else
                {
                    st = -9999.0;
                }
                if (st != -9999.0)
                {
                    z = st;
                    return true;
                }

                return false;
            }

            return true;
        }
        private bool GetFilteredMdtZ_2(double x, double y, out double z)
        {
            z = this.Tile.zLow;

            int i1;
            int j1;

            double dFraction_x = (x - this.Tile.xLow) / (this.Tile.xHigh - this.Tile.xLow);
            double dFraction_y = (y - this.Tile.yLow) / (this.Tile.yHigh - this.Tile.yLow);
            i1 = (int)((dFraction_x * (this.Tile.zCols - 1)) + 1e-10);
            if (i1 < 0 || i1 >= this.Tile.zCols)
            {
                return false;
            }
            j1 = (int)((dFraction_y * (this.Tile.zRows - 1)) + 1e-10);
            if (j1 < 0 || j1 >= this.Tile.zRows)
            {
                return false;
            }
            double i = dFraction_x * (this.Tile.zCols - 1);
            double j = dFraction_y * (this.Tile.zRows - 1);
            double re, be, he, ae, st;

            // On the last column or row there is no next sample, so the height is interpolated
            // along the remaining edge only, or taken directly at the corner.
            if (i1 == this.Tile.zCols - 1)
            {
                if (j1 == this.Tile.zRows - 1)
                {
                    st = GetMdtZ(i1, j1);
                }
                else
                {
                    re = GetMdtZ(i1, j1);
                    he = GetMdtZ(i1, (j1 + 1));
                    if (re == -9999.0 || he == -9999.0)
                    {
                        return false;
                    }
                    double dj = j - j1;
                    st = re + ((he - re) * dj);
                }
            }
            else if (j1 == this.Tile.zRows - 1)
            {
                re = GetMdtZ(i1, j1);
                ae = GetMdtZ((i1 + 1), j1);
                if (re == -9999.0 || ae == -9999.0)
                {
                    return false;
                }
                double di = i - i1;
                st = re + ((ae - re) * di);
            }
            else
            {
                double di = i - i1;
                double dj = j - j1;
                re = GetMdtZ(i1, j1);
                ae = GetMdtZ((i1 + 1), j1);
                he = GetMdtZ(i1, (j1 + 1));
                be = GetMdtZ((i1 + 1), (j1 + 1));
                if (re != -9999.0 && ae != -9999.0 && he != -9999.0 && be != -9999.0)
                {
                    // Bilinear interpolation. Example: corners 0, 10, 20, 30 at di=dj=0.5 give 15.
                    st = re + ((ae - re) * di) + ((he - re) * dj) + ((be - he - ae + re) * di * dj);
                }
                else
                {
                    st = -9999.0;
                }
            }
            if (st != -9999.0)
            {
                z = st;
                return true;
            }

            return false;
        }

    }
}
