/*
 * Wraps an OpenGL 2D texture built from a bitmap, an image file or a square grid of floats, and
 * draws it as a quad over its extent. Construction uploads the pixels on texture unit 2 and then
 * rebinds unit 0, so the texture bound for drawing is left alone. Textures exactly
 * OPT_TEXTURE_SIZE square take and return their texture names through the static ms_oTextures_BFF
 * pool. Textures created while m_bIsBitmapRC is set are listed in ms_oTextures_BMP until
 * DisposeTexturesBuffered frees them. Rendering runs PushDrawingState (first texture), then
 * RenderObject or RenderRegion, then PopsDrawingState (last texture); transparency events re-read
 * and re-upload pixels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using Bindings.Graphics.OpenGL;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    /// <summary>
    /// cTexture encapsulates a OpenGL texture. A texture is create from a bitmap.
    /// </summary>
    [Serializable()]
    internal partial class cGlTexture : ITexture
    {
        /// <summary>
        /// Textures whose m_iTBitmapID was generated while m_bIsBitmapRC was set;
        /// DisposeTexturesBuffered(true) calls DisposeBitmaped on each and clears the list.
        /// </summary>
        private static ArrayList ms_oTextures_BMP;
        /// <summary>
        /// Spare texture names (boxed ints) for OPT_TEXTURE_SIZE square textures, guarded by
        /// SyncRoot. CreateTexture takes names from the end, and Dispose puts names back up to a
        /// hardware-dependent cap.
        /// </summary>
        private static ArrayList ms_oTextures_BFF;
        /// <summary>
        /// Texture name used outside bitmap contexts; 0 means none, and Dispose zeroes it once the
        /// name is pooled or deleted.
        /// </summary>
        private int m_iTextureID;
        /// <summary>
        /// Texture name used when m_bIsBitmapRC is set, created lazily by PushDrawingState; 0 means
        /// none.
        /// </summary>
        private int m_iTBitmapID;

        /// <summary>
        /// Runs once per type: creates both pools and hooks the global transparency begin/end
        /// events that bracket a batch of OnTransparencyChanged calls.
        /// </summary>
        static cGlTexture()
        {
            ms_oTextures_BMP = new ArrayList();
            ms_oTextures_BFF = new ArrayList(8);

            // The object OnInitTransparencyChanged returns is the kind that OnTransparencyChanged
            // casts its oInitContext to, and OnEndTransparencyChanged disposes it.
            cTransparency.OnInitChanged += new cTransparency.InitChangedEventHandler(OnInitTransparencyChanged);
            cTransparency.OnEndChanged += new cTransparency.EndChangedEventHandler(OnEndTransparencyChanged);
        }

        /// <summary>
        /// The six coordinates are packed into a cExtent; factors of 1.0 map the full texture
        /// across the quad.
        /// </summary>
        public cGlTexture(IRenderer oRenderer, Bitmap bm, double xLow, double yLow, double xHigh, double yHigh, double zLow, double zHigh, cTransparency oTransparency)
            :
            base(oRenderer)
        {
            this.CreateTexture(bm, new cExtent(xLow, yLow, xHigh, yHigh, zLow, zHigh), oTransparency, 1.0f, 1.0f);
        }

        public cGlTexture(IRenderer oRenderer, Bitmap bm, cExtent oExtent, cTransparency oTransparency)
            :
            base(oRenderer)
        {
            this.CreateTexture(bm, oExtent, oTransparency, 1.0f, 1.0f);
        }

        /// <summary>
        /// Factors below 1.0 shrink the texture coordinates used by RenderObject. For example,
        /// fFactorOkX = 0.5 shows only the left half of the image across the full width.
        /// </summary>
        public cGlTexture(IRenderer oRenderer, Bitmap bm, cExtent oExtent, cTransparency oTransparency, float fFactorOkX, float fFactorOkY)
            :
            base(oRenderer)
        {
            this.CreateTexture(bm, oExtent, oTransparency, fFactorOkX, fFactorOkY);
        }

        /// <summary>
        /// The file is loaded into a bitmap, uploaded, and the bitmap is disposed straight after.
        /// </summary>
        public cGlTexture(IRenderer oRenderer, string sTextureFile, cExtent oExtent, cTransparency oTransparency)
            :
            base(oRenderer)
        {
            this.CreateTexture(sTextureFile, oExtent, oTransparency, 1.0f, 1.0f);
        }

        public cGlTexture(IRenderer oRenderer, string sTextureFile, cExtent oExtent, cTransparency oTransparency, float fFactorOkX, float fFactorOkY)
            :
            base(oRenderer)
        {
            this.CreateTexture(sTextureFile, oExtent, oTransparency, fFactorOkX, fFactorOkY);
        }

        /// <summary>
        /// Builds a single-channel float texture from values, whose length should be a perfect
        /// square.
        /// </summary>
        public cGlTexture(IRenderer oRenderer, float[] values, cExtent oExtent) : base(oRenderer)
        {
            this.CreateTextureFValuemap(values, oExtent);
        }

        /// <summary>
        /// Releases the transparency subscription, then either returns the texture name to the pool
        /// or deletes it, so a later CreateTexture of the same size can reuse the name without
        /// reallocating.
        /// </summary>
        public override void Dispose()
        {
            if (m_oTransparency != null)
            {
                m_oTransparency.OnChanged -= new cTransparency.ChangedEventHandler(this.OnTransparencyChanged);
                m_oTransparency = null;
            }

            // Only OPT_TEXTURE_SIZE square textures are pooled, because the pooled path in
            // CreateTexture only re-uploads with glTexSubImage2D and needs storage of exactly that
            // size.
            if (m_iTextureID != 0 && m_iXsize == OPT_TEXTURE_SIZE && m_iYsize == OPT_TEXTURE_SIZE && ms_oTextures_BFF != null)
            {
                lock (ms_oTextures_BFF.SyncRoot)
                {
                    // Pool cap: 6 names for hardware generation 2 or lower, 10 otherwise. When the
                    // pool is full, the name falls through to the delete below.
                    int iBufferCount = Gx.HardwareGeneration <= 2 ? 6 : 10;

                    if (ms_oTextures_BFF.Count < iBufferCount)
                    {
                        ms_oTextures_BFF.Add(m_iTextureID);
                        // Zeroing here hands ownership to the pool and stops the delete block
                        // below from freeing a name that is now pooled.
                        m_iTextureID = 0;
                    }
                }
            }

            if (m_iTextureID != 0)
            {
                // A failed delete is swallowed and the name is still cleared, so Dispose never
                // retries on the same name.
                try
                {
                    Gx.gcDeleteTextures(m_iTextureID);
                    m_iTextureID = 0;
                }
                catch (Exception ex)
                {
                    string sV = ex.Message;

                    m_iTextureID = 0;
                }
            }

            ValidRangeX1 = ValidRangeX2 = ValidRangeY1 = ValidRangeY2 = 0;

            base.Dispose();
        }

        /// <summary>
        /// Frees the bitmap-context texture name. glDeleteTextures is used when a rendering context
        /// is active (bActiveRC); otherwise the Gx delete call is used.
        /// </summary>
        internal void DisposeBitmaped(bool bActiveRC)
        {
            if (m_iTBitmapID > 0)
            {
                if (bActiveRC)
                {
                    Gl.glDeleteTextures(1, ref m_iTBitmapID);
                }
                else
                    Gx.gcDeleteTextures(m_iTBitmapID);

                m_iTBitmapID = 0;
            }
        }
        
        /// <summary>
        /// The cast assumes m_oRenderer is a cGlRenderer; callers check m_oRenderer for null before
        /// using this.
        /// </summary>
        private cGlRenderer Renderer
        {
            get { return (cGlRenderer)this.m_oRenderer; }
        }

        /// <summary>
        /// Selects textureARB, disables 2D texturing there and unbinds it. When bMakeActiveARB is
        /// true it then switches to textureActiveARB and enables 2D texturing on that unit, leaving
        /// it active.
        /// </summary>
        private static void DisableTextureARB(int textureARB, bool bMakeActiveARB, int textureActiveARB)
        {
            cGlTexture.ActiveTextureARB(textureARB);

            Gl.glDisable(Gl.GL_TEXTURE_2D);

            if (Gx.m_bTextureObjectEXT)
                Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, 0);
            else
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            if (bMakeActiveARB)
            {
                cGlTexture.ActiveTextureARB(textureActiveARB);
                Gl.glEnable(Gl.GL_TEXTURE_2D);
            }
        }

        /// <summary>
        /// Does nothing when neither multitexture entry point is loaded. The unit index is clamped
        /// to the last unit: with 4 units, TEXTURE0+5 gives i = 5 &gt; 4, so TEXTURE0+3 is
        /// selected.
        /// </summary>
        public static void ActiveTextureARB(int textureARB)
        {
            if (Gx.glActiveTextureARB != null || Gx.glClientActiveTextureARB != null)
            {
                int i = textureARB - Gl.GL_TEXTURE0_ARB;

                if (i > Gx.m_iTextureUnits)
                    textureARB = Gl.GL_TEXTURE0_ARB + Gx.m_iTextureUnits - 1;

                // For one vendor value the client-active entry point is called instead of
                // glActiveTextureARB.
                if (eHardwareVendors.ATI != IRenderer.HardwareVendor)
                    Gx.glActiveTextureARB(textureARB);
                else
                    Gx.glClientActiveTextureARB(textureARB);

            }

        }

        /// <summary>
        /// Works on unit 2 so the drawing binding on unit 0 is untouched. When the texture has no
        /// name, only the unit switch-back happens.
        /// </summary>
        public void UpdateTextureFromImage(Bitmap bm)
        {
            cGlTexture.ActiveTextureARB(Gl.GL_TEXTURE2_ARB);

            if (m_iTextureID > 0)
            {
                if (Gx.m_bTextureObjectEXT)
                    Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, m_iTextureID);
                else
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);

                this.UpdateTexImage(bm);
            }

            cGlTexture.DisableTextureARB(Gl.GL_TEXTURE2_ARB, true, Gl.GL_TEXTURE0_ARB);
        }

        /// <summary>
        /// Overwrites the existing texture storage in place with glTexSubImage2D. The bitmap must
        /// therefore cover at least m_iXsize by m_iYsize pixels, or LockBits throws.
        /// </summary>
        private void UpdateTexImage(Bitmap bm)
        {
            Gl.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 4);
            // A row length of m_iXsize pixels matches the 32bpp stride, which is always a multiple
            // of 4 and so fits the 4-byte alignment.
            Gl.glPixelStorei(Gl.GL_UNPACK_ROW_LENGTH, m_iXsize);
            Gl.glPixelStorei(Gl.GL_UNPACK_SKIP_ROWS, 0);
            Gl.glPixelStorei(Gl.GL_UNPACK_SKIP_PIXELS, 0);
            Gl.glPixelTransferi(Gl.GL_MAP_COLOR, 0);
            Gl.glPixelTransferi(Gl.GL_MAP_STENCIL, 0);
            Gl.glPixelStorei(Gl.GL_UNPACK_SWAP_BYTES, Gl.GL_FALSE);

            // Min and mag filters are re-applied from the current transparency settings on every
            // update.
            int i = m_oTransparency.MinFilter == cTransparency.eTextureFilterModes.Linear ? Gl.GL_LINEAR : Gl.GL_NEAREST;
            int j = m_oTransparency.MagFilter == cTransparency.eTextureFilterModes.Linear ? Gl.GL_LINEAR : Gl.GL_NEAREST;

            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_GENERATE_MIPMAP, Gl.GL_FALSE);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, i);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, j);

            Rectangle rec = new Rectangle(0, 0, m_iXsize, m_iYsize);

            // The lock is read-write only when transparency is enabled, because UpdateTransparency
            // may then rewrite pixels in the locked buffer before upload.
            System.Drawing.Imaging.BitmapData bmData = bm.LockBits(rec, this.m_oTransparency.Enabled ? System.Drawing.Imaging.ImageLockMode.ReadWrite : System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            if (m_oTransparency != null)
                m_oTransparency.UpdateTransparency(bmData);

            // BGRA with unsigned bytes matches Format32bppArgb's in-memory byte order on
            // little-endian machines, so no channel swap is needed.
            Gl.glTexSubImage2D(Gl.GL_TEXTURE_2D, 0, 0, 0, m_iXsize, m_iYsize, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, bmData.Scan0);
            bm.UnlockBits(bmData);
        }

        /// <summary>
        /// Sends a vertex properly texture-mapped. The texture coords are (tx,ty). These tx, ty coords are factors (between 0.0 and 1.0) which will be multiplied by FactorX and FactorY resp.
        /// The true texture coords that will be sent to OpenGL are tx*FactorX and ty*FactorY.
        /// Only affect the first texture unit used. 
        /// </summary>
        /// <param name="x">x coord of the vertex</param>
        /// <param name="y">y coord of the vertex</param>
        public static void SendTexVertex(double x, double y, float tx, float ty)
        {
            // With multitexture available, the coordinate goes explicitly to unit 0; otherwise
            // plain glTexCoord2f targets the current unit.
            if (Gx.glActiveTextureARB != null)
                Gx.glMultiTexCoord2fARB(Gl.GL_TEXTURE0_ARB, tx, ty);
            else
                Gl.glTexCoord2f(tx, ty);


            Gl.glVertex3d(x, y, 0.0);
        }

        /// <summary>
        /// Same as the 2D overload, but with an explicit z.
        /// </summary>
        public static void SendTexVertex(double x, double y, double z, float tx, float ty)
        {
            if (Gx.glActiveTextureARB != null)
                Gx.glMultiTexCoord2fARB(Gl.GL_TEXTURE0_ARB, tx, ty);
            else
                Gl.glTexCoord2f(tx, ty);

            Gl.glVertex3d(x, y, z);
        }

        /// <summary>
        /// The double texture coordinates are narrowed to float before being sent.
        /// </summary>
        public static void SendTexVertex(double x, double y, double z, double tx, double ty)
        {
            if (Gx.glActiveTextureARB != null)
                Gx.glMultiTexCoord2fARB(Gl.GL_TEXTURE0_ARB, (float)tx, (float)ty);
            else
                Gl.glTexCoord2d((float)tx, (float)ty);

            Gl.glVertex3d(x, y, z);
        }

        public static void SendTexVertex(tPoint3D vertex, double tx, double ty)
        {
            if (Gx.glActiveTextureARB != null)
                Gx.glMultiTexCoord2fARB(Gl.GL_TEXTURE0_ARB, (float)tx, (float)ty);
            else
                Gl.glTexCoord2d((float)tx, (float)ty);

            Gl.glVertex3d(vertex.x, vertex.y, vertex.z);
        }

        /// <summary>
        /// The texture coordinate comes from a tPoint2F.
        /// </summary>
        public static void SendTexVertex(tPoint3D vertex, tPoint2F tex_vertex)
        {
            if (Gx.glActiveTextureARB != null)
                Gx.glMultiTexCoord2fARB(Gl.GL_TEXTURE0_ARB, tex_vertex.x, tex_vertex.y);
            else
                Gl.glTexCoord2d(tex_vertex.x, tex_vertex.y);

            Gl.glVertex3d(vertex.x, vertex.y, vertex.z);
        }

        /// <summary>
        /// vertex must point to three consecutive doubles (x, y, z), which glVertex3dv reads.
        /// </summary>
        public static unsafe void SendTexVertex(void* vertex, float tx, float ty)
        {
            if (Gx.glActiveTextureARB != null)
                Gx.glMultiTexCoord2fARB(Gl.GL_TEXTURE0_ARB, tx, ty);
            else
                Gl.glTexCoord2f(tx, ty);

            Gx.glVertex3dv(vertex);
        }

        /// <summary>
        /// puede solo ser llamado si no existe ningun RC para el thread corriente
        /// </summary>
        internal static void InitializeTexturesBuffered(int iBufferCount)
        {
            // bUnmake decides both whether capabilities are re-read now and whether the context is
            // released with MakeCurrent(Zero, Zero) at the end.
            bool bUnmake = Gx.MakeCurrentFromBuffer(false);

            if (bUnmake)
                Gx.ReadCapabilities();

            if (ms_oTextures_BFF != null)
            {
                lock (ms_oTextures_BFF.SyncRoot)
                {
                    // iBufferCount becomes the number of textures to construct: a request of 10
                    // with 3 already pooled builds 7.
                    iBufferCount = iBufferCount - ms_oTextures_BFF.Count;
                    if (iBufferCount > 0)
                    {
                        // One blank OPT_TEXTURE_SIZE square bitmap serves every construction, so
                        // each new texture gets storage of the pooled size.
                        Bitmap bm = new Bitmap(OPT_TEXTURE_SIZE, OPT_TEXTURE_SIZE, PixelFormat.Format32bppArgb);
                        var ids = new ArrayList(iBufferCount);

                        cGlTexture tex = null;

                        for (int i = 0; i < iBufferCount; i++)
                        {
                            // The constructor takes the pool lock again on the same thread, which
                            // Monitor allows because it is re-entrant.
                            tex = new cGlTexture(null, bm, new cExtent(0, 0, 10, 10), null);

                            ids.Add(tex.m_iTextureID);
                            // The name is moved into ids before Dispose, so Dispose neither pools
                            // nor deletes it.
                            tex.m_iTextureID = 0;
                            tex.Dispose();
                        }

                        ms_oTextures_BFF.AddRange(ids);
                        bm.Dispose();
                    }
                }
            }

            if (bUnmake)
                Gx.MakeCurrent(IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Returns false when no context of the requested kind exists. When more than one exists it
        /// returns true without freeing anything. Only with exactly one context does it empty the
        /// matching list.
        /// </summary>
        internal static bool DisposeTexturesBuffered(bool bBitmapRC)
        {
            int iRCCount = Gx.NumberOfType(bBitmapRC);

            if (iRCCount == 0) return false;
            if (iRCCount != 1) return true;


            ArrayList com = bBitmapRC ? ms_oTextures_BMP : ms_oTextures_BFF;
            if (com != null)
            {
                lock (com.SyncRoot)
                {
                    int iCount = com.Count;

                    // An empty list with no pending finalizers needs no context switch, so it
                    // returns at once.
                    if (iCount == 0 && Gx.gcHasPendingFinalizers() == false)
                        return true;

                    bool bMake = Gx.MakeCurrentFromBuffer(bBitmapRC);
                    // bCurrRC selects how names are freed: glDeleteTextures on the current
                    // context, or the Gx delete call when none is current.
                    bool bCurrRC = Gx.HasCurrentRC();


                    int id;

                    try
                    {
                        if (bBitmapRC == false)
                        {
                            // Pooled entries are plain names; zeros are skipped.
                            for (int i = 0; i < iCount; i++)
                            {
                                id = (int)com[i];

                                if (id != 0)
                                {
                                    if (bCurrRC)
                                        Gl.glDeleteTextures(1, ref id);
                                    else
                                        Gx.gcDeleteTextures(id);
                                }
                            }

                            com.Clear();
                        }
                        else
                        {
                            // Bitmap-context entries are textures, each freeing its own
                            // m_iTBitmapID.
                            foreach (cGlTexture tex in com)
                                tex.DisposeBitmaped(bCurrRC);
                            com.Clear();
                        }

                        // Renderer-level final resources are released in the same context, after
                        // the texture names.
                        cGlRenderer.MyDisposeDisposeFinalResources(bCurrRC);

                        if (bCurrRC)
                            Gx.gcCollect();
                    }
                    catch (Exception ex)
                    {
                        string sMsg = ex.Message;
                    }

                    if (bBitmapRC == false)
                        Gx.FreeHwShadow();

                    // The context is released only if this call made it current and it is still
                    // current.
                    if (bMake && bCurrRC)
                        Gx.MakeCurrent(IntPtr.Zero, IntPtr.Zero);
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the shared read-back buffer and context switch for one batch of transparency
        /// changes.
        /// </summary>
        private static object OnInitTransparencyChanged()
        {
            return new _cTrnspContext();
        }

        /// <summary>
        /// The type check lets contexts created by other subscribers pass through untouched.
        /// </summary>
        private static void OnEndTransparencyChanged(object oInitContext)
        {
            if (oInitContext != null && ClassHelper.IsDerivedOfType(oInitContext, typeof(_cTrnspContext)))
                ((_cTrnspContext)oInitContext).Dispose();
        }

        /// <summary>
        /// The texture is refreshed only when it is bound to this same transparency object. The
        /// current pixels are read back, transparency is applied again, and the result is uploaded.
        /// A texture larger than the OPT_TEXTURE_SIZE context bitmap is read back into its own bitmap.
        /// </summary>
        private void OnTransparencyChanged(object oInitContext, cTransparency oTransparency)
        {
            // Only acts on a texture with a valid size and name that is subscribed to the same
            // transparency object that raised the event.
            if (m_iXsize > 0 && m_iYsize > 0 && m_iTextureID > 0 && oInitContext != null && m_oTransparency != null && m_oTransparency == oTransparency)
            {
                _cTrnspContext oCtx = (_cTrnspContext)oInitContext;

                if (Gx.m_bTextureObjectEXT)
                    Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, m_iTextureID);
                else
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);

                Bitmap bmTmp = null;
                BitmapData bmData = oCtx.bmData;

                if (m_iXsize > OPT_TEXTURE_SIZE || m_iYsize > OPT_TEXTURE_SIZE)
                {
                    bmTmp = new Bitmap(m_iXsize, m_iYsize, PixelFormat.Format32bppArgb);
                    bmData = bmTmp.LockBits(new Rectangle(0, 0, m_iXsize, m_iYsize), ImageLockMode.ReadWrite, bmTmp.PixelFormat);
                }

                // Reads level 0 back as BGRA bytes into bmData, reapplies transparency to that
                // buffer, then writes the same bytes back over the texture.
                Gl.glGetTexImage(Gl.GL_TEXTURE_2D, 0, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, bmData.Scan0);
                oTransparency.UpdateTransparency(bmData);
                Gl.glTexSubImage2D(Gl.GL_TEXTURE_2D, 0, 0, 0, m_iXsize, m_iYsize, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, bmData.Scan0);

                if (bmTmp != null)
                {
                    bmTmp.UnlockBits(bmData);
                    bmTmp.Dispose();
                }

                // glFlush pushes the re-upload to the GPU before the batch's context is switched
                // back in Dispose.
                Gl.glFlush();
            }
        }

        /// <summary>
        /// Sets the drawing state for this texture using automatic generation of texture coords. The texture coords are computed as: 
        /// for u => u = (vertexXcoord - minXscene)/sizeXscene
        /// for v => v = (vertexYcoord - minYscene)/sizeYscene
        /// </summary>
        /// <param name="bFirstTexture">true if this texture is the first drawn texture</param>
        /// <param name="fPlaneFactorXY">the planes which which will compute the texture coords (u and v)</param>
        public void PushDrawingAutomaticGenState(bool bFirstTexture, float fPlaneFactorXY)
        {
            // Builds on the normal drawing state, then swaps explicit texture coordinates for
            // generated ones.
            this.PushDrawingState(bFirstTexture);

            Gl.glDisableClientState(Gl.GL_TEXTURE_COORD_ARRAY);
            Gl.glDisableClientState(Gl.GL_TEXTURE_COORD_ARRAY);

            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_REPEAT);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_REPEAT);

            // Object-linear generation gives s = fPlaneFactorXY·x and t = fPlaneFactorXY·y in
            // object coordinates. For example, a factor of 0.01 maps x = 250 to s = 2.5, and
            // GL_REPEAT tiles the image every 100 units.
            float[] sPlaneS = { fPlaneFactorXY, 0, 0, 0 };
            float[] sPlaneT = { 0, fPlaneFactorXY, 0, 0 };

            // Object-linear mode is selected here, and the planes are supplied as object planes.
            Gl.glTexGeni(Gl.GL_S, Gl.GL_TEXTURE_GEN_MODE, Gl.GL_OBJECT_LINEAR);
            Gl.glTexGeni(Gl.GL_T, Gl.GL_TEXTURE_GEN_MODE, Gl.GL_OBJECT_LINEAR);

            Gl.glTexGenfv(Gl.GL_S, Gl.GL_OBJECT_PLANE, sPlaneS);
            Gl.glTexGenfv(Gl.GL_T, Gl.GL_OBJECT_PLANE, sPlaneT);

            Gl.glEnable(Gl.GL_TEXTURE_GEN_S);
            Gl.glEnable(Gl.GL_TEXTURE_GEN_T);
        }

        /// <summary>
        /// Attributes are pushed only for the first texture of a batch, so nested textures share
        /// one saved state that PopsDrawingState(true) restores.
        /// </summary>
        public override void PushDrawingState(bool bFirstTexture)
        {
            // White colour under the GL_MODULATE environment set in CreateTexture leaves texel
            // colours unchanged.
            Gl.glColor4ub(255, 255, 255, 255);

            if (bFirstTexture)
            {
                Gl.glNormal3f(0.0f, 0.0f, 1.0f);
                Gl.glPushAttrib(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_ENABLE_BIT | Gl.GL_POLYGON_BIT);

                Gl.glDisable(Gl.GL_STENCIL_TEST);
                Gl.glDisable(Gl.GL_POINT_SMOOTH);
                Gl.glDisable(Gl.GL_LINE_SMOOTH);
                Gl.glDisable(Gl.GL_POLYGON_SMOOTH);

                // With transparency enabled, texels with alpha 0 are discarded, and blending is
                // turned on unless BlendFactor is exactly 100. All of this is skipped when
                // material colour must be used.
                if (m_oTransparency != null && m_oTransparency.Enabled == true && !IRenderer.MustbeUseMaterialColor())
                {
                    Gl.glEnable(Gl.GL_ALPHA_TEST);
                    Gl.glAlphaFunc(Gl.GL_GREATER, 0.0f);

                    if (m_oTransparency.BlendFactor != 100)
                        Gl.glEnable(Gl.GL_BLEND);

                }

                // Wireframe draws both faces as lines; otherwise front faces are filled and back
                // faces outlined.
                if (Wireframe == true)
                    Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
                else
                {
                    Gl.glPolygonMode(Gl.GL_FRONT, Gl.GL_FILL);
                    Gl.glPolygonMode(Gl.GL_BACK, Gl.GL_LINE);
                }

                cGlTexture.ActiveTextureARB(Gl.GL_TEXTURE0_ARB);

                Gl.glEnable(Gl.GL_TEXTURE_2D);

                Gl.glDisable(Gl.GL_TEXTURE_GEN_S);
                Gl.glDisable(Gl.GL_TEXTURE_GEN_T);
                Gl.glDisable(Gl.GL_TEXTURE_GEN_R);
                Gl.glDisable(Gl.GL_TEXTURE_GEN_Q);

                Gl.glEnableClientState(Gl.GL_TEXTURE_COORD_ARRAY);
                if (Gx.m_bVertexArrayEXT)
                    Gl.glEnableClientState(Gl.GL_TEXTURE_COORD_ARRAY);

            }

            // The texture matrix is reset to identity so coordinates reach the sampler unscaled;
            // the mode is then returned to modelview for the vertex transforms.
            Gl.glMatrixMode(Gl.GL_TEXTURE);
            Gl.glLoadIdentity();
            Gl.glScalef(1.0f, 1.0f, 1.0f);

            Gl.glMatrixMode(Gl.GL_MODELVIEW);

            // In a bitmap context, the first draw of a texture that has a normal name copies its
            // pixels into a new bitmap-context texture.
            if (Gx.m_bIsBitmapRC && m_iTextureID > 0 && m_iTBitmapID == 0)
                this.CreateTexture(this, m_oTransparency);

            if (Gx.m_bIsBitmapRC)
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTBitmapID);
            else
            {
                if (Gx.m_bTextureObjectEXT)
                    Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, m_iTextureID);
                else
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);
            }
        }

        /// <summary>
        /// Only the last texture of a batch restores state. glPopAttrib undoes the enables, blend,
        /// alpha test and polygon modes saved in PushDrawingState; unit 0 is unbound and the colour
        /// is left at grey 160.
        /// </summary>
        public override void PopsDrawingState(bool bLastTexture)
        {
            if (bLastTexture)
            {
                Gl.glPopAttrib();
                cGlTexture.DisableTextureARB(Gl.GL_TEXTURE0_ARB, false, 0);

                Gl.glDisableClientState(Gl.GL_TEXTURE_COORD_ARRAY);
                if (Gx.m_bVertexArrayEXT)
                    Gl.glDisableClientState(Gl.GL_TEXTURE_COORD_ARRAY);

                Gl.glColor4ub(160, 160, 160, 255);
            }
        }

        /// <summary>
        /// render the quadrangle bounding this texture.
        /// </summary>
        public override void RenderObject(c3dObject oOwnerObject, bool bDoublesided)
        {
            // Textured path: taken when creation succeeded and no owner object forces material
            // colour.
            if (m_bInvalid == false && !(oOwnerObject != null && IRenderer.MustbeUseMaterialObjectColor()))
            {
                // Double-sided quads fill their back faces with culling off; single-sided ones
                // cull and outline back faces.
                if (bDoublesided)
                {
                    Gl.glDisable(Gl.GL_CULL_FACE);
                    Gl.glPolygonMode(Gl.GL_BACK, Gl.GL_FILL);
                }
                else
                {
                    Gl.glEnable(Gl.GL_CULL_FACE);
                    Gl.glPolygonMode(Gl.GL_BACK, Gl.GL_LINE);
                }

                // Vertices are sent relative to (xLow, yLow) and the translation is undone
                // afterwards, so the modelview matrix returns unchanged.
                Gl.glTranslated(Extent.xLow, Extent.yLow, 0.0);

                float fx = (float)Extent.GetWidth();
                float fy = (float)Extent.GetHeight();

                if (m_oRenderer != null)
                {
                    IVertexRenderer vr = this.Renderer.VertexRenderer;
                    vr.Begin(IVertexRenderer.ePrimitiveTypes.TriangleFan, 4);

                    // The bottom-left corner gets v = FactorOkY and the top-left gets v = 0, so
                    // the bitmap's first row is drawn at the top edge.
                    vr.SendTexVertex(0.0f, 0.0f, 0.0f, 0.0f, this.FactorOkY);
                    vr.SendTexVertex(0.0f, fy, 0.0f, 0.0f, 0.0f);
                    vr.SendTexVertex(fx, fy, 0.0f, this.FactorOkX, 0.0f);
                    vr.SendTexVertex(fx, 0.0f, 0.0f, this.FactorOkX, this.FactorOkY);

                    vr.End();
                }
                else
                {
                    // Without a renderer, immediate-mode quads send the same four corners.
                    Gl.glBegin(Gl.GL_QUADS);
                    SendTexVertex(0.0f, 0.0f, 0.0f, this.FactorOkY);
                    SendTexVertex(0.0f, fy, 0.0f, 0.0f);
                    SendTexVertex(fx, fy, this.FactorOkX, 0.0f);
                    SendTexVertex(fx, 0.0f, this.FactorOkX, this.FactorOkY);

                    Gl.glEnd();
                }

                Gl.glTranslated(-Extent.xLow, -Extent.yLow, 0.0);
                return;
            }

            // Fallback path: texturing is switched off, and the extent is drawn as a filled box in
            // the material colour or as red bounds for an invalid texture. Texturing is re-enabled
            // at the end.
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            System.Drawing.Color clr;
            bool useFill = false;

            if (m_bInvalid == false && oOwnerObject != null && IRenderer.MustbeUseMaterialObjectColor())
            {
                useFill = true;
                m_oRenderer.GetMaterialObjectColor(oOwnerObject, out clr);
            }
            else clr = Color.Red;

            
            Gl.glRGB(ClassHelper.ToRGB(clr));

            Gl.glLineWidth(1);

            if (useFill == true)
                Gx.glRenderFillBox(Extent);
            else
                Gx.glRenderBounds(Extent, IRenderer.QualityRenderer != eQualityRenderers.Fastest);

            Gl.glEnable(Gl.GL_TEXTURE_2D);
        }

        /// <summary>
        /// render the quadrangle bounding this texture.
        /// </summary>
        public override void RenderRegion(c3dObject oOwnerObject, double xoff, double yoff, double width, double height)
        {
            // Draws the sub-rectangle (xoff, yoff, width, height), in extent-local units, with
            // matching texture coordinates. For example, with w = 100, h = 50, xoff = 25, yoff =
            // 10, width = 50 and height = 20: s runs 0.25 to 0.75 and v runs 0.4 (top, y = 30) to
            // 0.8 (bottom, y = 10).
            if (m_bInvalid == false && !(oOwnerObject != null && IRenderer.MustbeUseMaterialObjectColor()))
            {
                Gl.glTranslated(Extent.xLow, Extent.yLow, 0.0);

                double w = Extent.GetWidth();
                double h = Extent.GetHeight();

                double sx = xoff;
                double sy = yoff;

                double ex = sx + width;
                double ey = sy + height;

                float psx = (float)(sx / w);
                float pex = (float)(ex / w);

                // v is flipped against y so that v = 0 corresponds to the extent's top edge, as in
                // RenderObject.
                float psy = 1.0f - (float)(ey / h);
                float pey = 1.0f - (float)(sy / h);

                if (m_oRenderer != null)
                {
                    IVertexRenderer vr = this.Renderer.VertexRenderer;
                    vr.Begin(IVertexRenderer.ePrimitiveTypes.TriangleFan, 4);

                    vr.SendTexVertex((float)sx, (float)sy, 0.0f, psx, pey);
                    vr.SendTexVertex((float)sx, (float)ey, 0.0f, psx, psy);
                    vr.SendTexVertex((float)ex, (float)ey, 0.0f, pex, psy);
                    vr.SendTexVertex((float)ex, (float)sy, 0.0f, pex, pey);

                    vr.End();
                }
                else
                {
                    Gl.glBegin(Gl.GL_QUADS);
                    SendTexVertex(sx, sy, psx, pey);
                    SendTexVertex(sx, ey, psx, psy);
                    SendTexVertex(ex, ey, pex, psy);
                    SendTexVertex(ex, sy, pex, pey);

                    Gl.glEnd();
                }

                Gl.glTranslated(-Extent.xLow, -Extent.yLow, 0.0);
                return;
            }

            Gl.glDisable(Gl.GL_TEXTURE_2D);
            System.Drawing.Color clr;
            bool useFill = false;

            if (m_bInvalid == false && oOwnerObject != null && IRenderer.MustbeUseMaterialObjectColor())
            {
                useFill = true;
                m_oRenderer.GetMaterialObjectColor(oOwnerObject, out clr);
            }
            else clr = Color.Red;

            
            Gl.glRGB(ClassHelper.ToRGB(clr));

            Gl.glLineWidth(1);

            // The fallback box is offset into world coordinates by the extent origin, because no
            // translation is active on this path.
            if (useFill == true)
                Gx.glRenderFillBox(Extent.xLow + xoff, Extent.yLow + yoff, Extent.xLow + xoff + width, Extent.yLow + yoff + height, Extent.zLow);
            else
                Gx.glRenderBounds(Extent.xLow + xoff, Extent.yLow + yoff, Extent.xLow + xoff + width, Extent.yLow + yoff + height, Extent.zLow, Extent.zHigh, IRenderer.QualityRenderer != eQualityRenderers.Fastest);

            Gl.glEnable(Gl.GL_TEXTURE_2D);
        }

        /// <summary>
        /// Returns false only when the texture exists solely as a bitmap-context name and the given
        /// renderer is a bitmap context; every other case returns true.
        /// </summary>
        public override bool IsCompatible(IRenderer oRenderer)
        {
            return m_iTBitmapID > 0 && m_iTextureID == 0 && oRenderer.IsBitmapContext() ? false : true;
        }

        /// <summary>
        /// m_iXsize and m_iYsize come from the bitmap. Any failure is traced and sets m_bInvalid,
        /// which makes RenderObject draw bounds instead. The finally block always copies the extent
        /// and restores unit 0.
        /// </summary>
        private void CreateTexture(Bitmap bm, cExtent oExtent, cTransparency oTransparency, float fFactorOkX, float fFactorOkY)
        {
            m_iXsize = bm.Width;
            m_iYsize = bm.Height;
            this.FactorOkX = fFactorOkX;
            this.FactorOkY = fFactorOkY;

            this.ValidRangeX1 = this.ValidRangeX2 = this.ValidRangeY1 = this.ValidRangeY2 = 0;

            ActiveTextureARB(Gl.GL_TEXTURE2_ARB);

            // A shared transparency object is subscribed for later change events; without one, a
            // private disabled object supplies filter and wrap defaults.
            if (oTransparency != null)
            {
                m_oTransparency = oTransparency;
                m_oTransparency.OnChanged += new cTransparency.ChangedEventHandler(this.OnTransparencyChanged);
            }
            else
            {
                m_oTransparency = new cTransparency();
                m_oTransparency.Enabled = false;
            }

            BitmapData bmData = null;

            try
            {
                // A bitmap context always gets a fresh name and registers this texture for bulk
                // disposal.
                if (Gx.m_bIsBitmapRC)
                {
                    Gl.glGenTextures(1, out m_iTBitmapID);
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTBitmapID);

                    lock ((ms_oTextures_BMP))
                    { ms_oTextures_BMP.Add(this); }
                }
                else
                {
                    if (m_iXsize == OPT_TEXTURE_SIZE && m_iYsize == OPT_TEXTURE_SIZE && ms_oTextures_BFF != null)
                    {
                        int stop;
                        lock (ms_oTextures_BFF.SyncRoot)
                        {
                            stop = ms_oTextures_BFF.Count;

                            if (stop > 0)
                            {
                                // The pool is used last-in first-out. The name is taken inside the
                                // lock, and binding and upload happen outside it.
                                m_iTextureID = (int)ms_oTextures_BFF[stop - 1];

                                ms_oTextures_BFF.RemoveAt(stop - 1);
                            }
                        }

                        if (m_iTextureID > 0)
                        {
                            if (Gx.m_bTextureObjectEXT)
                                Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, m_iTextureID);
                            else
                                Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);

                            this.Extent.Copy(oExtent);

                            // A pooled name already has storage of this size, so only the
                            // sub-image is replaced. The early return skips parameter setup, and
                            // the finally block still restores the units.
                            this.UpdateTexImage(bm);
                            return;
                        }
                        else
                        {
                            if (Gx.m_bTextureObjectEXT)
                            {
                                Gx.glGenTexturesEXT(1, out m_iTextureID);
                                Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, m_iTextureID);
                            }
                            else
                            {
                                Gl.glGenTextures(1, out m_iTextureID);
                                Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);
                            }
                        }
                    }
                    else if (Gx.m_bTextureObjectEXT)
                    {
                        Gx.glGenTexturesEXT(1, out m_iTextureID);
                        Gx.glBindTextureEXT(Gl.GL_TEXTURE_2D, m_iTextureID);
                    }
                    else
                    {
                        Gl.glGenTextures(1, out m_iTextureID);
                        Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);
                    }
                }

                int minf = m_oTransparency.MinFilter == cTransparency.eTextureFilterModes.Linear ? Gl.GL_LINEAR : Gl.GL_NEAREST;
                int magf = m_oTransparency.MagFilter == cTransparency.eTextureFilterModes.Linear ? Gl.GL_LINEAR : Gl.GL_NEAREST;

                if (Gx.m_bIsBitmapRC == false)
                {
                    // Mipmap generation is switched off outside bitmap contexts, so only level 0
                    // is defined.
                    Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_GENERATE_MIPMAP, Gl.GL_FALSE);
                }

                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, minf);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, magf);
                Gl.glTexEnvi(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);

                int texwrap = Gl.GL_REPEAT;

                // Clamp-to-edge is used when the extension is available; otherwise GL_CLAMP
                // samples the transparent white border set below.
                if (cTransparency.eTextureWrappingModes.ClampToEdge == m_oTransparency.WrappingMode)
                    texwrap = Gx.m_bTextureEdgeClampEXT ? Gl.GL_CLAMP_TO_EDGE : Gl.GL_CLAMP;

                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, texwrap);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, texwrap);

                float[] color = { 1.0f, 1.0f, 1.0f, 0.0f };
                Gl.glTexParameterfv(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_BORDER_COLOR, color);

                Gl.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 4);
                Gl.glPixelStorei(Gl.GL_UNPACK_ROW_LENGTH, m_iXsize);
                Gl.glPixelStorei(Gl.GL_UNPACK_SKIP_ROWS, 0);
                Gl.glPixelStorei(Gl.GL_UNPACK_SKIP_PIXELS, 0);
                Gl.glPixelTransferi(Gl.GL_MAP_COLOR, 0);
                Gl.glPixelTransferi(Gl.GL_MAP_STENCIL, 0);
                Gl.glPixelStorei(Gl.GL_UNPACK_SWAP_BYTES, Gl.GL_FALSE);

                // These two calls replace the alignment and row length set just above, so the
                // upload reads tightly packed rows of bm.Width pixels.
                Gl.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 1);
                Gl.glPixelStorei(Gl.GL_UNPACK_ROW_LENGTH, 0);

                Rectangle rec = new Rectangle(0, 0, m_iXsize, m_iYsize);

                bmData = bm.LockBits(rec, this.m_oTransparency.Enabled ? ImageLockMode.ReadWrite : ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                // Transparency is applied only for a caller-supplied object; the private disabled
                // default leaves pixels as they are.
                if (oTransparency != null)
                    oTransparency.UpdateTransparency(bmData);

                Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, m_iXsize, m_iYsize, 0, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, bmData.Scan0);
            }
            catch (Exception ex)
            {
                IRenderer.TraceErrorFile("cTexture::CreateTexture(); " + ex.ToString());

                m_bInvalid = true;
            }
            finally
            {
                if (bmData != null)
                {
                    try { bm.UnlockBits(bmData); bmData = null; }
                    catch { }
                }

                this.Extent.Copy(oExtent);
                DisableTextureARB(Gl.GL_TEXTURE2_ARB, true, Gl.GL_TEXTURE0_ARB);
            }
        }

        /// <summary>
        /// Textura de valores (alturas de una tesela para el vertex shader): la malla cuadrada de
        /// valores se sube tal cual en coma flotante, de un canal y sin filtrar.
        /// </summary>
        private void CreateTextureFValuemap(float[] values, cExtent oExtent)
        {
            // The side length is the truncated square root: 4096 values give 64×64. With 4100
            // values the side is still 64, and only the first 4096 values are read.
            m_iXsize = m_iYsize = (int)Math.Sqrt(values.Length);
            this.FactorOkX = this.FactorOkY = 1.0f;
            m_oTransparency = new cTransparency();
            m_oTransparency.Enabled = false;

            // Pinning keeps the array from moving while glTexImage2D reads it through the raw
            // address. The handle is freed in finally.
            System.Runtime.InteropServices.GCHandle hValues = System.Runtime.InteropServices.GCHandle.Alloc(values, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                Gl.glGenTextures(1, out m_iTextureID);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_iTextureID);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_NEAREST);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_NEAREST);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_CLAMP_TO_EDGE);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_CLAMP_TO_EDGE);
                Gl.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 1);
                Gl.glPixelStorei(Gl.GL_UNPACK_ROW_LENGTH, 0);
                Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, 0x8818 /*GL_LUMINANCE32F_ARB*/, m_iXsize, m_iYsize, 0, 0x1909 /*GL_LUMINANCE*/, Gl.GL_FLOAT, hValues.AddrOfPinnedObject());
            }
            catch (Exception ex)
            {
                IRenderer.TraceErrorFile("cTexture::CreateTextureFValuemap(); " + ex.ToString());
                m_bInvalid = true;
            }
            finally
            {
                hValues.Free();
                this.Extent.Copy(oExtent);
            }
        }

        /// <summary>
        /// The bitmap is disposed after upload, even if the upload failed and marked the texture
        /// invalid.
        /// </summary>
        private void CreateTexture(string sTextureFile, cExtent oExtent, cTransparency oTransparency, float fFactorOkX, float fFactorOkY)
        {
            Bitmap bm = BitmapHelper.FromFile(sTextureFile);

            this.CreateTexture(bm, oExtent, oTransparency, fFactorOkX, fFactorOkY);
            bm.Dispose();
        }

        /// <summary>
        /// Copies an existing texture's pixels into a new texture for the current bitmap context.
        /// The pixels are read in the buffer context, then the saved DC and RC are restored before
        /// re-uploading.
        /// </summary>
        private void CreateTexture(cGlTexture oSrcTexture, cTransparency oTransparency)
        {
            int xsize = oSrcTexture.m_iXsize;
            int ysize = oSrcTexture.m_iYsize;

            if (xsize > 0 && ysize > 0 && oSrcTexture.m_iTextureID > 0)
            {
                Bitmap bm = new Bitmap(xsize, ysize, PixelFormat.Format32bppArgb);
                BitmapData bmData = bm.LockBits(new Rectangle(0, 0, xsize, ysize), ImageLockMode.ReadOnly, bm.PixelFormat);

                IntPtr drawDC = Gx.CurrentDC;
                IntPtr renderRC = Gx.CurrentRC;

                // A bitmap context is released first, so that MakeCurrentFromBuffer can make the
                // buffer context current for the read-back.
                if (Gx.IsBitmapRC())
                    Gx.MakeCurrent(IntPtr.Zero, IntPtr.Zero, true);

                bool bMake = Gx.MakeCurrentFromBuffer(false);

                int textype = Gl.GL_TEXTURE_2D;
                Gl.glBindTexture(textype, oSrcTexture.m_iTextureID);

                Gl.glGetTexImage(textype, 0, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, bmData.Scan0);

                if (bmData != null)
                {
                    try { bm.UnlockBits(bmData); bmData = null; }
                    catch { }
                }

                if (bMake)
                    Gx.MakeCurrent(IntPtr.Zero, IntPtr.Zero, true);

                // The caller's context is restored only when both saved handles were non-zero.
                if (drawDC != IntPtr.Zero && renderRC != IntPtr.Zero)
                    bMake = Gx.MakeCurrent(drawDC, renderRC);

                // Transparency is passed only when the restored context is not a bitmap context;
                // otherwise CreateTexture falls back to a disabled default.
                this.CreateTexture(bm, oSrcTexture.Extent, Gx.IsBitmapRC() ? null : oTransparency, oSrcTexture.FactorOkX, oSrcTexture.FactorOkY);
                bm.Dispose();
            }

        }
        /// <summary>
        /// Batch context for transparency changes: holds a locked OPT_TEXTURE_SIZE square read-back
        /// bitmap and switches to the buffer context. Dispose undoes both.
        /// </summary>
        private class _cTrnspContext : IDisposable
        {
            public Bitmap bm;
            public BitmapData bmData;
            IntPtr m_hCurrDC;
            IntPtr m_hCurrRC;
            bool m_bUnmakeRC;

            public _cTrnspContext()
            {
                bm = new Bitmap(OPT_TEXTURE_SIZE, OPT_TEXTURE_SIZE, PixelFormat.Format32bppArgb);
                bmData = bm.LockBits(new Rectangle(0, 0, OPT_TEXTURE_SIZE, OPT_TEXTURE_SIZE), ImageLockMode.ReadWrite, bm.PixelFormat);

                // The current DC and RC are saved so that Dispose can make them current again.
                m_hCurrDC = Gx.CurrentDC;
                m_hCurrRC = Gx.CurrentRC;

                if (Gx.IsBitmapRC())
                    Gx.MakeCurrent(IntPtr.Zero, IntPtr.Zero, true);

                m_bUnmakeRC = Gx.MakeCurrentFromBuffer(false);
            }

            /// <summary>
            /// Unlocks before disposing the bitmap, releases the buffer context if it was made
            /// here, and then restores the saved handles.
            /// </summary>
            public void Dispose()
            {
                if (bmData != null)
                {
                    bm.UnlockBits(bmData);
                    bmData = null;
                }

                if (bm != null)
                {
                    bm.Dispose();
                    bm = null;
                }

                if (m_bUnmakeRC)
                    Gx.MakeCurrent(IntPtr.Zero, IntPtr.Zero, true);

                if (m_hCurrDC != IntPtr.Zero && m_hCurrRC != IntPtr.Zero)
                    m_bUnmakeRC = Gx.MakeCurrent(m_hCurrDC, m_hCurrRC);
            }
        }
    }
}
