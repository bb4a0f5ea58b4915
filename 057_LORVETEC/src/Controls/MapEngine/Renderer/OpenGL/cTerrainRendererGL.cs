/*
 * Draws quadtree terrain tiles with OpenGL. When GLSL is available, a vertex shader reads
 * per-vertex heights; otherwise plain client-side arrays are used. The nested vertex buffer
 * uploads positions, texture coordinates and, on nVIDIA hardware, per-LOD index lists into buffer
 * objects. It then applies new heights in Update and issues one triangle strip per column pair in
 * Render. RenderGeometryTile creates the shader lazily, sets either a material colour or a texture
 * matrix into the textured ancestor, and delegates to the base class. Texture tiles are compiled
 * on one shared background thread with its own GL context, handed over through a pair of events.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Bindings.Graphics.OpenGL;
using LORVETEC.Controls.MapEngine.Renderer.OpenGL.Gpu;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Services;
using LORVETEC.Services.TerrainServer;
using LORVETEC.Data;
using Color = System.Drawing.Color;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    internal class cTerrainRendererGL : cTerrainRenderer
    {
        /// <summary>
        /// One compiler, and so one worker thread and one GL context, is shared by every instance
        /// of this renderer.
        /// </summary>
        private static _cCompiler ms_oCompilerGL;

        static cTerrainRendererGL()
        {
            ms_oCompilerGL = new _cCompiler();
        }

        public cTerrainRendererGL()
        {
            // Creating the GL subclass for each buffer makes m_pSkrtBuffer and m_oCoreBuffer run
            // the OpenGL PrepareResources, Update and Render overrides below.
            m_pSkrtBuffer = new _cVertexBuffer[] {
                new _cVertexBuffer(), new _cVertexBuffer(), new _cVertexBuffer(), new _cVertexBuffer() };

            m_oCoreBuffer = new _cVertexBuffer();
        }

        /// <summary>
        /// Created on the first suitable RenderGeometryTile call when GLSL is supported; while it
        /// is null, vertex buffers fall back to CPU-side heights and client arrays.
        /// </summary>
        private cGlProgram m_oGpuProgram = null;
        /// <summary>
        /// Handle to the shader's m_height vertex attribute, which Update feeds with each tile's
        /// heights.
        /// </summary>
        private cGlParameterShader m_oGpuHeightAttribute = null;

        /// <summary>
        /// The attribute handle comes from the program, so it is dropped before the program is
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            if (m_oGpuProgram != null)
            {
                m_oGpuHeightAttribute = null;
                m_oGpuProgram.Dispose();
                m_oGpuProgram = null;
            }
            base.Dispose();
        }

        #region class _cVertexBuffer ----------------------------------------------------
        private class _cVertexBuffer : cVertexBuffer
        {
            /// <summary>
            /// GL buffer names: [0] holds packed xyz floats and [1] holds st floats, then on nVIDIA
            /// one index buffer per LOD at [2 + LOD]; null while nothing is uploaded.
            /// </summary>
            private UInt32[] m_pObjects_VBO;

            public override void Dispose()
            {
                if (m_pObjects_VBO != null)
                {
                    Gx.glDeleteBuffersARB_ptr(m_pObjects_VBO.GetLength(0), m_pObjects_VBO);
                    m_pObjects_VBO = null;
                }
                base.Dispose();
            }

            /// <summary>
            /// Uploads the CPU vertex data to buffer objects only when GLSL is supported and the
            /// shader already exists; otherwise the array stays null and Render uses client arrays.
            /// </summary>
            public override void PrepareResources(cTerrainRenderer trRenderer)
            {
                int vtxCount = VtxCoords.GetLength(0) / 3;
                cTerrainRendererGL trGL = (cTerrainRendererGL)trRenderer;

                // Freeing the previous names first keeps repeated calls from piling up buffer
                // objects.
                if (Gx.SupportsGLSL && m_pObjects_VBO != null)
                {
                    Gx.glDeleteBuffersARB_ptr(m_pObjects_VBO.GetLength(0), m_pObjects_VBO);
                    m_pObjects_VBO = null;
                }

                if (Gx.SupportsGLSL && trGL.m_oGpuProgram != null)
                {
                    // Must agree with the flag Render receives: each IdxBuffer entry is expected
                    // to be ushort[] when this is true and int[] otherwise, and the casts below
                    // depend on it.
                    bool bCanWorkIndexesAsSHORTs = vtxCount < 65535;
                    // Index lists go into buffer objects only on nVIDIA; elsewhere Render draws
                    // from the CPU index arrays while vertices may still come from buffers.
                    bool bCreateVtxIndexVBOs = IRenderer.HardwareVendor == eHardwareVendors.nVIDIA;
                    int glMode = Gl.STATIC_DRAW_ARB;

                    m_pObjects_VBO = new UInt32[2 + (bCreateVtxIndexVBOs ? IdxBuffer.Count : 0)];
                    Gx.glGenBuffersARB_ptr(m_pObjects_VBO.GetLength(0), m_pObjects_VBO);

                    Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, m_pObjects_VBO[0]);
                    // Byte size is vtxCount × 3 floats × 4 bytes, e.g. 1089 vertices give 13068
                    // bytes.
                    Gx.glBufferDataARB_float(Gl.ARRAY_BUFFER_ARB, (IntPtr)(vtxCount * 3 * 4), VtxCoords, glMode);

                    Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, m_pObjects_VBO[1]);
                    // Two floats per vertex, so 1089 vertices give 8712 bytes.
                    Gx.glBufferDataARB_float(Gl.ARRAY_BUFFER_ARB, (IntPtr)(vtxCount * 2 * 4), TexCoords, glMode);

                    if (bCreateVtxIndexVBOs)
                    {
                        if (bCanWorkIndexesAsSHORTs)
                        {
                            for (int iLOD = 0; iLOD < IdxBuffer.Count; iLOD++)
                            {
                                ushort[] pIdx_buffer = (ushort[])(IdxBuffer[iLOD]);

                                Gx.glBindBufferARB(Gl.ELEMENT_ARRAY_BUFFER_ARB, m_pObjects_VBO[iLOD + 2]);
                                // Byte size is index count × 2; LOD n lands in name slot n + 2,
                                // which is where Render binds it.
                                Gx.glBufferDataARB_ushort(Gl.ELEMENT_ARRAY_BUFFER_ARB,
                                    (IntPtr)(pIdx_buffer.Length * (sizeof(ushort) / sizeof(byte))), pIdx_buffer, glMode);
                            }
                        }
                        else
                        {
                            for (int iLOD = 0; iLOD < IdxBuffer.Count; iLOD++)
                            {
                                int[] pIdx_buffer = (int[])(IdxBuffer[iLOD]);

                                Gx.glBindBufferARB(Gl.ELEMENT_ARRAY_BUFFER_ARB, m_pObjects_VBO[iLOD + 2]);
                                Gx.glBufferDataARB_int(Gl.ELEMENT_ARRAY_BUFFER_ARB,
                                    (IntPtr)(pIdx_buffer.Length * (sizeof(int) / sizeof(byte))), pIdx_buffer, glMode);
                            }
                        }
                    }

                    // Unbinding matters because, while a buffer is bound, the pointer calls in
                    // Render's client-array path would be read as offsets into it.
                    Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, 0);
                    Gx.glBindBufferARB(Gl.ELEMENT_ARRAY_BUFFER_ARB, 0);
                }
            }

            public override void Update(cTerrainRenderer trRenderer, int iNumCols, int iNumRows, float[] pZCoords)
            {
                cTerrainRendererGL trGL = (cTerrainRendererGL)trRenderer;

                if (Gx.SupportsGLSL && trGL.m_oGpuProgram != null)
                {
                    // GPU path: heights go to the shader attribute and the uploaded vertex data
                    // stays untouched; enabling the program is also what lets Render take the
                    // buffer-object path.
                    trGL.m_oGpuHeightAttribute.SetVertexAttributeValue(pZCoords, 1, 0);
                    trGL.m_oGpuProgram.Enabled = true;
                }
                else
                {
                    // CPU path: heights are written into the z slot of each packed xyz triple
                    // (index 2, 5, 8, ...), read from pZCoords[iCol·iNumCols + iRow]; for a 3×3
                    // grid, pZCoords[0..8] go in order to VtxCoords[2], [5], ... [26].
                    int i_VtxCoords = 2;
                    for (int iCol = 0, iXbase = 0; iCol < iNumCols; iCol++, iXbase += iNumCols)
                        for (int iRow = 0; iRow < iNumRows; iRow++)
                        {
                            VtxCoords[i_VtxCoords] = pZCoords[iXbase + iRow];
                            i_VtxCoords += 3;
                        }
                }
            }

            /// <summary>
            /// Draws one tile at the given LOD as iNumCols − 1 triangle strips; vtxCount and
            /// bCanWorkIndexesAsSHORTs must match what PrepareResources uploaded.
            /// </summary>
            public override unsafe void Render(cTerrainRenderer trRenderer,
                int iNumCols, int iNumRows, int vtxCount, bool bCanWorkIndexesAsSHORTs, int iVertexLevelLOD)
            {

                cTerrainRendererGL trGL = (cTerrainRendererGL)trRenderer;

                bool bCreateVtxIndexVBOs = IRenderer.HardwareVendor == eHardwareVendors.nVIDIA;
                bool bPerformedVBOBinding = false;

                // Buffer objects are used only if they were uploaded and the program is currently
                // enabled: Update enables it, while PopsDrawingState and the flat and bounding
                // paths disable it.
                if (Gx.SupportsGLSL && trGL.m_oGpuProgram != null && m_pObjects_VBO != null
                    && m_pObjects_VBO[0] != 0 && trGL.m_oGpuProgram.Enabled)
                {
                    if (Gx.m_bVertexArrayEXT)
                    {
                        Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, m_pObjects_VBO[0]);
                        // With a buffer bound, the null pointer means offset zero into that
                        // buffer.
                        Gx.glVertexPointerEXT_ptr(3,
                            Gl.FLOAT, 0, vtxCount, null);

                        Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, m_pObjects_VBO[1]);
                        Gx.glTexCoordPointerEXT_ptr(2,
                            Gl.FLOAT, 0, vtxCount, null);
                    }
                    else
                    {
                        Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, m_pObjects_VBO[0]);
                        Gl.glVertexPointer(3, Gl.FLOAT, 0, IntPtr.Zero);

                        Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, m_pObjects_VBO[1]);
                        Gl.glTexCoordPointer(2, Gl.FLOAT, 0, IntPtr.Zero);
                    }

                    // Selects the index buffer for this LOD; without it, the draw calls below read
                    // client-side indices.
                    if (bCreateVtxIndexVBOs)
                        Gx.glBindBufferARB(Gl.ELEMENT_ARRAY_BUFFER_ARB, m_pObjects_VBO[2 + iVertexLevelLOD]);

                    bPerformedVBOBinding = true;
                }
                else
                {
                    if (Gx.m_bVertexArrayEXT)
                    {
                        Gx.glTexCoordPointerEXT(2,
                            Gl.FLOAT, 0, vtxCount, TexCoords);
                        Gx.glVertexPointerEXT(3,
                            Gl.FLOAT, 0, vtxCount, VtxCoords);
                    }
                    else
                    {
                        Gx.glTexCoordPointer(2, Gl.FLOAT, 0, TexCoords);
                        Gl.glVertexPointer(3, Gl.FLOAT, 0, VtxCoords);
                    }
                }

                // Each LOD halves the grid with factor 2^LOD, so a 33-column grid at LOD 2 becomes
                // 1 + 32/4 = 9 columns; grids of two or fewer columns or rows are not reduced.
                int iOffsetFactor = (int)Math.Pow(2, iVertexLevelLOD);
                iNumCols = iNumCols > 2 ? 1 + (iNumCols - 1) / iOffsetFactor : iNumCols;
                iNumRows = iNumRows > 2 ? 1 + (iNumRows - 1) / iOffsetFactor : iNumRows;

                try
                {
                    // Each strip alternates between two neighbouring columns and so has two
                    // indices per row; 9 rows give 18 indices.
                    int indCnt = 2 * iNumRows;

                    if (bPerformedVBOBinding && bCreateVtxIndexVBOs)
                    {
                        if (bCanWorkIndexesAsSHORTs)
                        {
                            // Starting from null makes the pointer a byte offset into the bound
                            // index buffer; adding indCnt to a ushort* advances indCnt × 2 bytes,
                            // so each strip starts right after the previous one.
                            ushort* pOffSet = null;
                            for (int j = 0; j < iNumCols - 1; j++)
                            {
                                Gl.glDrawElements(Gl.TRIANGLE_STRIP, indCnt, Gl.UNSIGNED_SHORT, (void*)pOffSet);
                                pOffSet += indCnt;
                            }
                        }
                        else
                        {
                            int* pOffSet = null;
                            for (int j = 0; j < iNumCols - 1; j++)
                            {
                                Gl.glDrawElements(Gl.TRIANGLE_STRIP, indCnt, Gl.UNSIGNED_INT, (void*)pOffSet);
                                pOffSet += indCnt;
                            }
                        }
                    }
                    else
                    {
                        // Without index buffers, the array for this LOD is pinned so its address
                        // stays valid across every glDrawElements call.
                        if (bCanWorkIndexesAsSHORTs)
                            fixed (ushort* idx = (ushort[])IdxBuffer[iVertexLevelLOD])
                            {
                                ushort* pOffSet = idx;
                                for (int j = 0; j < iNumCols - 1; j++)
                                {
                                    Gl.glDrawElements(Gl.TRIANGLE_STRIP, indCnt, Gl.UNSIGNED_SHORT, (void*)pOffSet);
                                    pOffSet += indCnt;
                                }
                            }
                        else
                            fixed (int* idx = (int[])IdxBuffer[iVertexLevelLOD])
                            {
                                int* pOffSet = idx;
                                for (int j = 0; j < iNumCols - 1; j++)
                                {
                                    Gl.glDrawElements(Gl.TRIANGLE_STRIP, indCnt, Gl.UNSIGNED_INT, (void*)pOffSet);
                                    pOffSet += indCnt;
                                }
                            }
                    }
                }
                catch (Exception ex)
                {
                    string sMessage = ex.Message;
                }

                // Unbinding returns GL to client-array mode for whatever is drawn next.
                if (bPerformedVBOBinding)
                {
                    Gx.glBindBufferARB(Gl.ARRAY_BUFFER_ARB, 0);
                    Gx.glBindBufferARB(Gl.ELEMENT_ARRAY_BUFFER_ARB, 0);
                }
            }


        }
        #endregion

        /// <summary>
        /// A positive polygon offset pushes filled terrain slightly back in depth, so lines and
        /// features drawn at the same depth afterwards pass the depth test.
        /// </summary>
        public override void PushDrawingState(IRenderer oRenderer, object theObject)
        {
            Gl.glEnable(Gl.POLYGON_OFFSET_FILL);
            Gl.glPolygonOffset(3.0f, 3.0f);
        }

        /// <summary>
        /// Turns the height shader off so later drawing uses the fixed pipeline.
        /// </summary>
        public override void PopsDrawingState(IRenderer oRenderer, object theObject)
        {
            if (m_oGpuProgram != null)
                m_oGpuProgram.Enabled = false;

            Gl.glDisable(Gl.POLYGON_OFFSET_FILL);
        }

        /// <summary>
        /// Sets the colour or texture transform for one tile, then lets the base class draw it and
        /// returns the base result.
        /// </summary>
        public override bool RenderGeometryTile(IRenderer oRenderer,
            c3dTerrain oOwnerObject, c3dCamera oCamera,
            _QuadTerrainTile oQuadTile, int iVertexLevelLOD, float fVertexLevelMaxErrorLOD,
            _QuadTerrainTile oFinnestQuadTileWithTexture, ITexture oTexture,
            RendererGeometryTileHandler fnRendererGeometryTile)
        {
            // The shader is built once, on the first call with no custom tile handler; whether
            // that call had a texture picks the shader source for all later tiles.
            if (Gx.SupportsGLSL && m_oGpuProgram == null && fnRendererGeometryTile == null)
            {
                TextReader oSourceGL = new StreamReader(
                    ResourceHelper.GetFile(oTexture != null ? "TileVertexShader.glsl" : "TileVertexShaderGlColor.glsl"));
                m_oGpuProgram = new cGlProgram(oSourceGL.ReadToEnd(), null);
                m_oGpuHeightAttribute = m_oGpuProgram.CreateParameter("m_height", true);
            }


            bool bMustReleaseColorResources;
            // Both assignments feed the flag, so it is true only when a material colour is
            // required and actually obtained; texturing then stays off until after the base draw.
            if (bMustReleaseColorResources = IRenderer.MustbeUseMaterialObjectColor())
            {
                Color oColor;
                if (bMustReleaseColorResources = oRenderer.GetMaterialObjectColor(oOwnerObject, out oColor))
                {
                    Gl.glDisable(Gl.TEXTURE_2D);
                    Gl.glRGB(ClassHelper.ToRGB(oColor));
                }
            }
            else
                if (oTexture != null)
                {
                    // The texture belongs to oFinnestQuadTileWithTexture, which covers this tile;
                    // the texture matrix maps the tile's 0..1 coordinates onto its sub-rectangle.
                    cExtent oExt = oQuadTile.Extent;
                    double dx = oExt.xLow - oFinnestQuadTileWithTexture.Extent.xLow;
                    double dy = oExt.yLow - oFinnestQuadTileWithTexture.Extent.yLow;
                    double dw = oExt.xHigh - oExt.xLow;
                    double dh = oExt.yHigh - oExt.yLow;

                    double oExtW = oFinnestQuadTileWithTexture.Extent.GetWidth();
                    double oExtH = oFinnestQuadTileWithTexture.Extent.GetHeight();

                    Gl.glMatrixMode(Gl.TEXTURE);
                    Gl.glLoadIdentity();
                    // Example: ancestor spans 0..100 in x and y, and the tile spans x 50..75 and y
                    // 25..50. That gives _tx = 0.5, _ty = 1 − 50/100 = 0.5 and scale 0.25, so s
                    // and t span 0.5..0.75; t counts from the top edge, hence the 1 − ....
                    double _dx = dx;
                    double _dy = dy + dh;
                    double _tx = _dx / oExtW;
                    double _ty = 1.0d - _dy / oExtH;
                    double _dw = dw / oExtW;
                    double _dh = dh / oExtH;

                    Gl.glTranslatef((float)(_tx), (float)(_ty), 0);
                    Gl.glScalef((float)_dw, (float)_dh, 1);
                    Gl.glMatrixMode(Gl.MODELVIEW);
                }
                else
                    Gl.glRGB(oQuadTile.DebugColor);

            bool bRetVal = base.RenderGeometryTile(oRenderer,
               oOwnerObject, oCamera,
               oQuadTile, iVertexLevelLOD, fVertexLevelMaxErrorLOD,
               oFinnestQuadTileWithTexture, oTexture,
               fnRendererGeometryTile);

            // Restores texturing only if it was disabled above.
            if (bMustReleaseColorResources)
            {
                Gl.glEnable(Gl.TEXTURE_2D);
            }

            return bRetVal;
        }

        /// <summary>
        /// Blocks until the shared worker thread has built the texture; the result is null if
        /// compilation threw or no tile was given.
        /// </summary>
        public override ITexture CompileTextureTile(IRenderer oRenderer, c3dTerrain oTerrain, c3dTile oTile)
        {
            return ms_oCompilerGL.CompileTextureTile(oTerrain, oTile);
        }

        public override bool RenderFlatcoreTile(IRenderer oRenderer,
            c3dObject oOwnerObject, c3dCamera oCamera,
            _QuadTerrainTile oQuadTile, _QuadTerrainTile oFinnestQuadTileWithTexture, ITexture oTexture)
        {
            // Flat-core tiles are drawn without the height attribute, so the shader is switched
            // off first.
            if (m_oGpuProgram != null)
                m_oGpuProgram.Enabled = false;

            return base.RenderFlatcoreTile(oRenderer, oOwnerObject, oCamera,
                oQuadTile, oFinnestQuadTileWithTexture, oTexture);
        }

        public override bool RenderBoundingTile(IRenderer oRenderer,
            c3dObject oOwnerObject, c3dCamera oCamera,
            _QuadTerrainTile oQuadTile, _QuadTerrainTile oFinnestQuadTileWithTexture, ITexture oTexture)
        {
            if (m_oGpuProgram != null)
                m_oGpuProgram.Enabled = false;

            Color oColor = Color.Black;
            // The colour encodes the textured tile's scale from 1 to 10, and any other scale stays
            // black; the cast requires that tile to be a raster-server tile.
            switch (((LORVETEC.Services.RasterServer.cTile)oFinnestQuadTileWithTexture.Tile).Scale)
            {
                case 1: oColor = Color.Red; break;
                case 2: oColor = Color.Blue; break;
                case 3: oColor = Color.Green; break;
                case 4: oColor = Color.Brown; break;
                case 5: oColor = Color.Cyan; break;
                case 6: oColor = Color.Violet; break;
                case 7: oColor = Color.Coral; break;
                case 8: oColor = Color.Crimson; break;
                case 9: oColor = Color.Gray; break;
                case 10: oColor = Color.Fuchsia; break;
            }
            Gl.glRGB(ClassHelper.ToRGB(oColor));

            cExtent oExt = oQuadTile.Extent;
            // In forced 2D view, the box is drawn from the extent corners with an explicit 2.0
            // argument instead of the cExtent overload.
            if (oCamera.Forced2D)
                Gx.glRenderFillBox(oExt.xLow, oExt.yLow, oExt.xHigh, oExt.yHigh, 2.0d);
            else
                Gx.glRenderFillBox(oExt);

            return base.RenderBoundingTile(oRenderer, oOwnerObject, oCamera,
                oQuadTile, oFinnestQuadTileWithTexture, oTexture);
        }

        /// <summary>
        /// Turns texture compilation into a blocking call carried out on one dedicated thread that
        /// owns its own GL context.
        /// </summary>
        private class _cCompiler
        {
            /// <summary>
            /// Static lock object that serialises CompileTextureTile callers, so the single request
            /// slot m_oCurrentTile holds one request at a time.
            /// </summary>
            private static Hashtable ms_hThSemaphore = new Hashtable();

            public _cCompiler()
            {
                // Background and lowest priority: the thread never keeps the process alive and
                // yields to other work.
                m_oThrRenderer = new cGlRenderer(false, true);
                Thread hThrTextureCompiler = new Thread(thrd_CompileTexture);
                hThrTextureCompiler.IsBackground = true;
                hThrTextureCompiler.Name = "TerrainCompiler";
                hThrTextureCompiler.Priority = ThreadPriority.Lowest;
                hThrTextureCompiler.Start();
            }

            /// <summary>
            /// Sets the exit flag and wakes the worker so its loop can end, waiting at most 100 ms
            /// before deleting both GL contexts.
            /// </summary>
            ~_cCompiler()
            {
                m_oCurrentTile = null;

                m_bExitThreads = true;
                m_oThEvent_INN.Set();
                m_oThEvent_OUT.WaitOne(100, true);

                if (m_oThrRenderer != null)
                {
                    m_oThrRenderer.MakeCurrent(false);
                    m_oThrRenderer.MyDeleteContext();
                    m_oThrRenderer = null;
                }

                if (m_oTmpRenderer != null)
                {
                    m_oTmpRenderer.MakeCurrent(false);
                    m_oTmpRenderer.MyDeleteContext();
                    m_oTmpRenderer = null;
                }
            }

            public ITexture CompileTextureTile(c3dTerrain oTerrain, c3dTile oTile)
            {
                lock (ms_hThSemaphore)
                {
                    var oCurrTile = m_oCurrentTile = new _cTerrainTile(oTerrain, oTile);
                    m_oThEvent_INN.Set();

                    // The caller resets OUT after waking, so the next request waits for a fresh
                    // signal.
                    m_oThEvent_OUT.WaitOne();
                    m_oThEvent_OUT.Reset();

                    return oCurrTile.Texture;
                }
            }

            private cGlRenderer m_oThrRenderer;
            private cGlRenderer m_oTmpRenderer;
            private _cTerrainTile m_oCurrentTile = null;
            private bool m_bExitThreads = false;
            /// <summary>
            /// INN means a request is waiting, and the worker resets it before signalling OUT so
            /// the same request is not run twice; OUT means the request is finished.
            /// </summary>
            private ManualResetEvent m_oThEvent_INN = new ManualResetEvent(false);
            private ManualResetEvent m_oThEvent_OUT = new ManualResetEvent(false);

            /// <summary>
            /// Worker loop; its GL calls run in m_oTmpRenderer's context, which is made current on
            /// this thread.
            /// </summary>
            private void thrd_CompileTexture()
            {
                if (m_oTmpRenderer == null)
                    m_oTmpRenderer = new cGlRenderer(false, false);

                // If the context cannot be made current, a warning is shown but the loop still
                // runs and retries MakeCurrent for each request.
                bool bResult = m_oTmpRenderer.MakeCurrent(true);
                if (!bResult)
                {
                    MessageBox.Show(ResourceHelper.GetString("MapWnd.ContextFailed"),
                        "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    cGlTexture.InitializeTexturesBuffered(8);
                    Gl.glFlush();
                    Gl.glFinish();
                }

                while (!m_bExitThreads)
                {
                    try
                    {
                        m_oThEvent_INN.WaitOne();

                        _cTerrainTile _Tile = m_oCurrentTile;
                        // A request without a tile leaves Texture null but still completes the
                        // handshake.
                        if (_Tile.Tile != null)
                        {
                            bResult = m_oTmpRenderer.MakeCurrent(true);
                            Gx.gcCollect();
                            _Tile.Texture = CompileTexture(m_oTmpRenderer, _Tile.Terrain, _Tile.Tile);
                            m_oTmpRenderer.MakeCurrent(false);
                        }

                        m_oThEvent_INN.Reset();
                        m_oThEvent_OUT.Set();
                    }
                    catch (ThreadAbortException)
                    {
                        return;
                    }
                    catch (Exception e)
                    {
                        // A failed request still signals completion and leaves its texture null.
                        IRenderer.TraceErrorFile("cTerrainLoader::UpdateNewerTiles(); " + e.ToString());
                        m_oThEvent_INN.Reset();
                        m_oThEvent_OUT.Set();
                    }
                };
            }

            /// <summary>
            /// One request and its result: the worker writes Texture, and the waiting caller reads
            /// it after OUT is set.
            /// </summary>
            private class _cTerrainTile
            {
                public readonly c3dTerrain Terrain;
                public readonly c3dTile Tile;
                public ITexture Texture;

                public _cTerrainTile(c3dTerrain oTerrain, c3dTile oTile)
                {
                    Terrain = oTerrain;
                    Tile = oTile;
                }
            }
        }
    }
}
