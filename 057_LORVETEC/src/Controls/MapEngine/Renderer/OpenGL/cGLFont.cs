/*
 * Draws text labels in an OpenGL map view using Windows font glyphs compiled into display lists,
 * one list per character code from 32 to 255. The first Render builds the lists through a screen
 * device context. The POL set holds filled outline polygons, or plain bitmaps when the height is
 * locked. The LNS set holds line outlines and is only built off nVIDIA hardware. Per-glyph metrics
 * are kept in m_pgmfs. Render positions, rotates or screen-aligns the string, draws a filled pass
 * and, depending on renderer quality, an outline pass over it, then restores the GL state it
 * touched. Dispose deletes the lists and zeroes their bases.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Win32;
using Bindings.Graphics.OpenGL;
using Win32 = LORVETEC.Graphics.Win32.Win32;
using OpenGLGdi = Bindings.Graphics.OpenGL.Gdi;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    // http://support.microsoft.com/?kbid=126748

    [Serializable]
    internal class cGlFont : cMyFont
    {
        /// <summary>
        /// Each glyph list set covers codes ms_iMinAsciiChar to ms_iMaxAsciiChar inclusive, which
        /// is 224 lists. A character's list offset is its code minus 32.
        /// </summary>
        protected static byte ms_iMinAsciiChar = 32;
        protected static byte ms_iMaxAsciiChar = 255;

        /// <summary>
        /// These fields are the arguments BuildGlyphs passes to Win32 CreateFont, which receives
        /// zero for both height and width.
        /// </summary>
        public string FaceName = null;
        public int Height = -12;
        public int Escapement = 0;
        public int Orientation = 0;
        public int Weight = 300;
        public bool Italic = false;
        public bool Underline = false;
        public bool Strikeout = false;
        public int CharSet = (int)Win32.EFontCharSets.DEFAULT_CHARSET;
        public int OutPrecision = (int)Win32.EFontPrecisions.OUT_TT_PRECIS;
        public int ClipPrecision = (int)Win32.EFontClipPrecisions.CLIP_DEFAULT_PRECIS;
        public int Quality = (int)Win32.EFontQualities.ANTIALIASED_QUALITY;
        public int PitchAndFamily = (int)Win32.EFontFamilies.FF_DONTCARE;

        /// <summary>
        /// True while the glyph lists still need building. The constructor, Dispose and a failed
        /// build set it; only a successful BuildGlyphs clears it, so Dispose deletes lists only
        /// when it is false.
        /// </summary>
        protected bool m_bBuildGlyphs = false;
        /// <summary>
        /// List bases returned by glGenLists, where 0 means no lists exist.
        /// </summary>
        protected int m_iGlyphLists_POL = 0;
        protected int m_iGlyphLists_LNS = 0;
        /// <summary>
        /// When set, glyphs are bitmaps drawn at a raster position, so text keeps a fixed pixel
        /// size and skips the scale, rotation and outline pass used for outline glyphs.
        /// </summary>
        protected bool m_bLockedHeight = false;

        //

        public cGlFont(string sFaceName, bool bBold, bool bItalic, bool bUnderline, bool bStrikeout,
                       int iFontHeight, bool bLockedHeight)
        {
            FaceName = sFaceName;
            Weight = bBold ? 700 : 400;
            Italic = bItalic;
            Underline = bUnderline;
            Strikeout = bStrikeout;
            m_bBuildGlyphs = true;
            m_bLockedHeight = bLockedHeight;
            // Integer arithmetic gives a negative height: iFontHeight 10 gives -12, and 15 gives
            // -180/10 = -18.
            Height = -12 * iFontHeight / 10;
            m_fCharDepth = 0.0f;
            m_fCordalDeviation = 0.05f;
        }

        public override void Dispose()
        {
            if (!m_bBuildGlyphs)
            {
                // Errors while deleting lists are swallowed so that the reset and base.Dispose
                // below still run.
                try
                {
                    // Raising the flag first makes a repeated Dispose skip the deletion, and a
                    // later Render would rebuild the glyphs.
                    m_bBuildGlyphs = true;
                    int iNumberOfListsInGlyphLists = ms_iMaxAsciiChar - ms_iMinAsciiChar + 1;
                    if (m_iGlyphLists_POL > 0)
                    {
                        Gx.gcDeleteLists(m_iGlyphLists_POL, iNumberOfListsInGlyphLists);
                    }
                    if (m_iGlyphLists_LNS > 0)
                    {
                        Gx.gcDeleteLists(m_iGlyphLists_LNS, iNumberOfListsInGlyphLists);
                    }
                }
                catch {}
            }
            m_iGlyphLists_POL = 0;
            m_iGlyphLists_LNS = 0;
            base.Dispose();
        }

        //

        static private Win32.GLYPHMETRICSFLOAT ToGlyphMetricFloat(OpenGLGdi.GLYPHMETRICSFLOAT gmf)
        {
            Win32.GLYPHMETRICSFLOAT gmf_out = new Win32.GLYPHMETRICSFLOAT();
            gmf_out.BlackBoxX = gmf.gmfBlackBoxX;
            gmf_out.BlackBoxY = gmf.gmfBlackBoxY;
            gmf_out.GlyphOrigin.X = gmf.gmfptGlyphOrigin.X;
            gmf_out.GlyphOrigin.Y = gmf.gmfptGlyphOrigin.Y;
            gmf_out.CellIncX = gmf.gmfCellIncX;
            gmf_out.CellIncY = gmf.gmfCellIncY;
            return gmf_out;
        }

        static private Win32.GLYPHMETRICSFLOAT[] ToGlyphMetricFloat(OpenGLGdi.GLYPHMETRICSFLOAT[] gmf, byte iMinAsciiChar)
        {
            // The output is indexed directly by character code and has 256 entries; entries 0 to
            // 31 stay default. For example, gmf[0] lands at index 32 and gmf[33] at index 65, the
            // code of 'A'.
            Win32.GLYPHMETRICSFLOAT[] gmf_out = new Win32.GLYPHMETRICSFLOAT[ms_iMaxAsciiChar + 1];
            for (int i = 0, iCt = gmf.GetLength(0); i < iCt; i++)
            {
                gmf_out[iMinAsciiChar + i] = ToGlyphMetricFloat(gmf[i]);
            }
            return gmf_out;
        }

        private bool BuildGlyphs()
        {
            // A smaller chordal deviation gives finer outline tessellation. Highest quality uses
            // half the Normal value, and Cg-capable hardware halves it again; other qualities use
            // 0.02.
            if (IRenderer.QualityRenderer == eQualityRenderers.Normal)
                m_fCordalDeviation = Gx.m_bCgProgramSupported ? 0.004f : 0.0080f;
            else if (IRenderer.QualityRenderer == eQualityRenderers.Highest)
                m_fCordalDeviation = Gx.m_bCgProgramSupported ? 0.002f : 0.0040f;
            else
                m_fCordalDeviation = 0.02f;
            // The screen DC is only a surface for selecting the font while glyphs are extracted.
            // It is released after the catch block.
            IntPtr hdc_Bmp = Win32.GetDC(System.IntPtr.Zero);
            try
            {
                IntPtr hFont = Win32.CreateFont(
                    0,
                    0,
                    Escapement,
                    Orientation,
                    Weight,
                    Italic,
                    Underline,
                    Strikeout,
                    CharSet,
                    OutPrecision,
                    ClipPrecision,
                    Quality,
                    PitchAndFamily,
                    FaceName);
                // If font creation fails, the face falls back to Arial and the flag stays true, so
                // the next Render retries with Arial.
                if (hFont == System.IntPtr.Zero)
                {
                    FaceName = "Arial";
                    return false;
                }
                Win32.SelectObject(hdc_Bmp, hFont);
                //
                int iNumberOfListsInGlyphLists = ms_iMaxAsciiChar - ms_iMinAsciiChar + 1;
                // glGenLists returns 0 when it cannot reserve the 224 consecutive lists, which is
                // treated as out of memory.
                m_iGlyphLists_POL = Gl.glGenLists(iNumberOfListsInGlyphLists);
                if (m_iGlyphLists_POL == 0)
                {
                    throw new Exception(string.Format("El sistema no dispone de suficiente memoria para inicializar el gestor " +
                                                      "TEXT de '{0}'. Cierre las aplicaciones innecesarias e inténtelo de nuevo.",
                                                      FaceName));
                }
                OpenGLGdi.GLYPHMETRICSFLOAT[] pgmfGlyphMetrics = new OpenGLGdi.GLYPHMETRICSFLOAT[iNumberOfListsInGlyphLists];
                // Besides compiling the filled polygons, this pass fills pgmfGlyphMetrics. These
                // metrics are the ones stored at the end, even when bitmaps replace the polygon
                // lists.
                m_bBuildGlyphs = Wgl.wglUseFontOutlines(hdc_Bmp, ms_iMinAsciiChar, iNumberOfListsInGlyphLists,
                                                        m_iGlyphLists_POL, m_fCordalDeviation, m_fCharDepth,
                                                        Gdi.WGL_FONT_POLYGONS, pgmfGlyphMetrics);
                if (!m_bBuildGlyphs)
                {
                    throw new Exception(string.Format("El sistema no dispone de suficiente memoria para inicializar el gestor " +
                                                      "TEXT de '{0}'. Cierre las aplicaciones innecesarias e inténtelo de nuevo.",
                                                      FaceName));
                }
                // With a locked height, the polygon lists are discarded and regenerated as bitmap
                // glyphs. In that case m_bBuildGlyphs takes the bitmap call's result.
                if (m_bLockedHeight)
                {
                    Gl.glDeleteLists(m_iGlyphLists_POL, iNumberOfListsInGlyphLists);
                    m_iGlyphLists_POL = Gl.glGenLists(iNumberOfListsInGlyphLists);
                    m_bBuildGlyphs = Wgl.wglUseFontBitmaps(hdc_Bmp, ms_iMinAsciiChar, iNumberOfListsInGlyphLists,
                                                           m_iGlyphLists_POL);
                }
                else if (IRenderer.HardwareVendor != eHardwareVendors.nVIDIA)
                {
                    // The result of the line-outline pass is not used. If no lists were generated,
                    // LNS stays 0 and the list-selecting RenderChars falls back to the polygon
                    // lists.
                    m_iGlyphLists_LNS = Gl.glGenLists(iNumberOfListsInGlyphLists);
                    if (m_iGlyphLists_LNS > 0)
                    {
                        Wgl.wglUseFontOutlines(hdc_Bmp, ms_iMinAsciiChar, iNumberOfListsInGlyphLists,
                                               m_iGlyphLists_LNS, m_fCordalDeviation, m_fCharDepth,
                                               Gdi.WGL_FONT_LINES, pgmfGlyphMetrics);
                    }
                }
                Win32.DeleteObject(hFont);
                // This check only ever sees a false value from the bitmap pass, since a failed
                // outline pass has already thrown.
                if (!m_bBuildGlyphs)
                {
                    throw new Exception(string.Format("El sistema no puede crear el gestor TEXT de '{0}'. Verifique que su sistema " +
                                                      "dispone de dicha fuente de Windows.",
                                                      FaceName));
                }
                // Clearing the flag marks the glyphs as built, so Render and Dispose treat them as
                // existing.
                m_bBuildGlyphs = false;
                m_pgmfs = ToGlyphMetricFloat(pgmfGlyphMetrics, ms_iMinAsciiChar);
            }
            catch (Exception e)
            {
                string sError = e.Message;
                // A failed build falls back to Arial with the flag raised, so the next Render
                // attempts a fresh build.
                FaceName = "Arial";
                m_bBuildGlyphs = true;
            }
            // cleanup
            Win32.ReleaseDC(System.IntPtr.Zero, hdc_Bmp);
            // The value returned is the needs-build flag, which is false after a successful build;
            // Render ignores it.
            return m_bBuildGlyphs;
        }

        protected override void RenderChar(IRenderer oRenderer, byte iAsciiCode)
        {
            // glCallLists adds this offset to the current glListBase. For example, 'A' (65)
            // becomes offset 33, which is list base + 33.
            Gl.glCallLists(1, Gl.GL_UNSIGNED_BYTE, new byte[] { (byte)(iAsciiCode - ms_iMinAsciiChar) });
        }

        //

        private void RenderChars(IRenderer oRenderer, string sText, bool bUsePolygonFont, bool bCalculateStringExt)
        {
            // Polygon lists are used when requested or when no line lists exist; otherwise the
            // line outlines are used.
            Gl.glListBase(bUsePolygonFont || (m_iGlyphLists_LNS == 0) ? m_iGlyphLists_POL : m_iGlyphLists_LNS);
            RenderChars(oRenderer, sText, bCalculateStringExt);
        }

        //

        public override void Render(IRenderer oRenderer, cElement oElement, string sText, cMapSymbolTXT oSymbol,
                                    tPoint3D oOrigin, tPoint3D oOffset, eAlignmentTypes eUseAlignment,
                                    double dRotation, double dHeight)
        {
            // p0 starts as the anchor shifted by the label offset, and is later moved by
            // justification.
            tPoint3D p0 = oOrigin + oOffset; // punto base que marca el inicio de la cadena
            c3dCamera pCamera = oRenderer.m_oCamera;
            //
            if (m_bBuildGlyphs)
                BuildGlyphs();
            //
            if (dHeight > 10.0E+3)
                dHeight = 2500.0; // caso claramente excesivo
            //
            if (oSymbol.RenderArrow && !oOffset.IsEmpty())
            {
                // A leader line joins the element's anchor to the displaced label start.
                Gl.glBegin(Gl.GL_LINES);
                Gx.glVertex3d(oOrigin);
                Gx.glVertex3d(p0);
                Gl.glEnd();
            }
            //
            float fRasterCharHeight = 0;
            //
            Gl.glPushAttrib(Gl.GL_LIST_BIT | Gl.GL_POLYGON_BIT | Gl.GL_LINE_BIT);
            // The pushed list, polygon and line attribute groups bring back the list base, polygon
            // mode, line width and smoothing at glPopAttrib. GL_BLEND is in none of those groups,
            // hence its manual save and restore below.
            Gl.glDisable(Gl.GL_POLYGON_STIPPLE);
            Gl.glDisable(Gl.GL_POLYGON_SMOOTH);
            Gl.glDisable(Gl.GL_LINE_STIPPLE);
            Gl.glDisable(Gl.GL_LINE_SMOOTH);
            Gl.glLineWidth(Gx.m_fLineMinRange);
            bool bGL_BLEND_U = Gl.glIsEnabled(Gl.GL_BLEND) != Gl.GL_FALSE;
            if (bGL_BLEND_U)
                Gl.glDisable(Gl.GL_BLEND);
            //
            fRasterCharHeight = (float)(12.0 * (dHeight > 0.0 ? dHeight : 10.0) / (double)m_fPointSize);
            if (fRasterCharHeight <= 0)
                fRasterCharHeight = 1.0f;
            // An explicit alignment argument overrides the symbol's own alignment.
            CalculateJustify(eUseAlignment != eAlignmentTypes.Unknown ? eUseAlignment : oSymbol.Alignment,
                             out m_enumJustifyX, out m_enumJustifyY);
            //
            Gl.glRGB(Gx.glSafeRGB(oRenderer.CalculateElementColor(oElement, ((cMapSymbol)oSymbol).Color), oRenderer.m_oCamera.m_iBackColor));

            // The string extent must be computed before FixCalculatedStringExt shifts p0 for
            // justification, rotation and scale.
            CalculateStringExt(sText);
            p0 = FixCalculatedStringExt(p0, dRotation, fRasterCharHeight, m_enumJustifyX, m_enumJustifyY);
            // A forced 2D camera flattens the text onto z = 0.
            double x = p0.x, y = p0.y, z = pCamera.m_bForced2D ? 0 : p0.z; // base de la cadena
            // Comienzo del tratamineto de la cadena
            Gl.glPushMatrix();
            // Bitmaps draw at the raster position, which is set at the translated base point.
            if (m_bLockedHeight)
            {
                Gl.glTranslated(x, y, z);
                Gl.glRasterPos3f(0, 0, 0);
            }
            else if (dRotation == -9999)
            {
                // A rotation of -9999 selects text that stays facing the screen; the base is
                // raised by half the scaled maximum string height.
                z += 0.5 * fRasterCharHeight * m_fMaxStringHeight;
                //
                // caso: textos de anotación planos contra el interfaz
                {
                    // The base point is taken relative to the translation held in elements 12 to
                    // 14 of the inverse modelview matrix. It is then projected onto the matrix's
                    // first three columns, giving its coordinates in that matrix's frame.
                    double[] pModelview = pCamera.m_pModelviewInvMatrix;
                    //
                    x -= pModelview[12]; y -= pModelview[13]; z -= pModelview[14];
                    //
                    double dx_z = x * pModelview[0] + y * pModelview[1] + z * pModelview[2],
                           dy_z = x * pModelview[4] + y * pModelview[5] + z * pModelview[6],
                           dz_z = x * pModelview[8] + y * pModelview[9] + z * pModelview[10];

                    // After multiplying by the inverse modelview, the translation places the
                    // glyphs at the anchor in a camera-aligned frame, where they are then scaled.
                    Gl.glMultMatrixd(pModelview);
                    Gl.glTranslated(dx_z, dy_z, dz_z);
                    Gl.glScalef(fRasterCharHeight, fRasterCharHeight, fRasterCharHeight);
                }
            }
            else
            {
                //
                // caso: textos rotables y/o diferentes al caso anterior.
                z += 0.2 * fRasterCharHeight * m_fMaxStringHeight;
                // Rotatable text is raised by 0.2 of the scaled maximum height, turned about Z in
                // degrees, and scaled.
                Gl.glTranslated(x, y, z);
                if (dRotation != 0.0)
                    Gl.glRotatef((float)dRotation, 0, 0, 1); // en sistema modelado solo se gira en Z.
                Gl.glScalef(fRasterCharHeight, fRasterCharHeight, fRasterCharHeight);
            }
            // e-Rasterizado
            Gl.glPushMatrix();
            // Font display lists advance the modelview after each glyph. The push and pop put the
            // outline pass back at the string start.
            RenderChars(oRenderer, sText, true, false);
            Gl.glPopMatrix();
            // e-Tesselación
            bool bUsePolygonFont = IRenderer.HardwareVendor == eHardwareVendors.nVIDIA;
            // The outline pass draws glyph edges as lines over the filled text. On nVIDIA, where
            // no line lists exist, the polygon lists are drawn in line mode. Blending is added
            // only on hardware generation 2 or later when material colour is not required.
            if (!m_bLockedHeight && IRenderer.QualityRenderer == eQualityRenderers.Highest &&
                Gx.HardwareGeneration >= 2 && !IRenderer.MustbeUseMaterialColor())
            {
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
                Gl.glEnable(Gl.GL_BLEND);
                Gl.glEnable(Gl.GL_LINE_SMOOTH);
                RenderChars(oRenderer, sText, bUsePolygonFont, false);
                Gl.glDisable(Gl.GL_LINE_SMOOTH);
                Gl.glDisable(Gl.GL_BLEND);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            }
            else if (!m_bLockedHeight && IRenderer.QualityRenderer == eQualityRenderers.Highest)
            {
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
                Gl.glEnable(Gl.GL_LINE_SMOOTH);
                RenderChars(oRenderer, sText, bUsePolygonFont, false);
                Gl.glEnable(Gl.GL_LINE_SMOOTH);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            }
            else if (!m_bLockedHeight && IRenderer.QualityRenderer == eQualityRenderers.Normal)
            {
                // Normal quality draws the outlines without smoothing or blending; other qualities
                // and bitmap glyphs get no outline pass.
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
                RenderChars(oRenderer, sText, bUsePolygonFont, false);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            }
            // This pop undoes the translation, rotation, scale or camera matrix set up for this
            // string.
            Gl.glPopMatrix();
            if (bGL_BLEND_U)
                Gl.glEnable(Gl.GL_BLEND);
            Gl.glPopAttrib();
        }
    }
}
