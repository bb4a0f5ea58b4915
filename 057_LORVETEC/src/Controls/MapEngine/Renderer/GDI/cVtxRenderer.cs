/*
 * Draws 2D primitives with GDI+ from vertices gathered one at a time. Begin resets the write index
 * and sizes the buffer, SendVertex stores x and y, and End turns the stored points into dots,
 * lines or triangles on the renderer's Graphics using its current brush and pen. Between
 * BeginCompile and EndCompile, End also appends the same shapes to a GraphicsPath that the caller
 * holds and can replay later with RenderCompile. Texture and normal input is accepted but has no
 * effect; of that input, only the wireframe flag from DefineTexFactorScales changes output.
 */
using System;
using System.Drawing;
using LORVETEC.Controls.MapEngine;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
    [SerializableAttribute()]
    class cVtxRenderer : IVertexRenderer
    {
        /// <summary>
        /// Supplies the Graphics device and the render state whose Brush and Pencil are read at
        /// each End and RenderCompile.
        /// </summary>
        private cGdRenderer m_oRenderer;

        /// <summary>
        /// Number of vertices sent since the last Begin, which is also the next write slot in
        /// m_pVtxCoords.
        /// </summary>
        protected int m_ixv;
        /// <summary>
        /// Capacity of m_pVtxCoords; it only grows, so the buffer is reused across primitives.
        /// </summary>
        protected int m_iVtxSize;
        protected PointF[] m_pVtxCoords;
        protected bool m_bWireframe;
        /// <summary>
        /// Path being recorded between BeginCompile and EndCompile; while it is null, End only
        /// draws.
        /// </summary>
        private GraphicsPath m_oResourceCompile;


        public cVtxRenderer(cGdRenderer oRenderer)
        {
            m_oRenderer = oRenderer;
        }
        /// <summary>
        /// Grows the buffer to exactly iVtxCount when that exceeds the capacity; zero, negative or
        /// already-fitting counts leave it as is. Array.Resize also allocates the first array when
        /// m_pVtxCoords is still null. Because SendVertex asks for one more slot each time,
        /// vertices beyond the count given to Begin grow the array by one element per call.
        /// </summary>
        void CheckBufferSize(int iVtxCount)
        {
            if (iVtxCount <= 0 || iVtxCount <= m_iVtxSize)
                return;

            m_iVtxSize = iVtxCount;
            Array.Resize(ref m_pVtxCoords, m_iVtxSize);
        }

        /// <summary>
        /// Only the wireframe flag is kept; the texture factors and sizes are ignored. The flag is
        /// read by End and again by RenderCompile at replay time, so triangles compiled as filled
        /// shapes are drawn as outlines if the flag is set later.
        /// </summary>
        public override void DefineTexFactorScales(bool bWireframe, float txFactor, int xTextureSize, float tyFactor, int yTextureSize)
        {
            m_bWireframe = bWireframe;
        }
        public override void ResetTexFactorScales()
        {
            
        }

        /// <summary>
        /// Resets the write index so older vertices are overwritten, and pre-sizes the buffer from
        /// the expected count, which may be zero.
        /// </summary>
        public override void Begin(ePrimitiveTypes ePrimitiveType, int iVtxCount, bool bTexCoordsAsNmrCoords)
        {
            m_eCurrPrimitiveType = ePrimitiveType;
            m_ixv = 0;
            CheckBufferSize(iVtxCount);
        }
        /// <summary>
        /// z is dropped; only x and y reach the 2D device.
        /// </summary>
        public override void SendVertex(float x, float y, float z)
        {
            CheckBufferSize(m_ixv + 1);

            m_pVtxCoords[m_ixv].X = x;
            m_pVtxCoords[m_ixv].Y = y;

            m_ixv++;
        }
        public override void SendTexPosition(float tx, float ty)
        {
            
        }
        public override void SendNmrPosition(float nx, float ny, float nz)
        {
            
        }
        protected override void End(ePrimitiveTypes ePrimitiveType)
        {
            // Nothing was sent since Begin, so nothing is drawn or recorded.
            if (m_ixv <= 0) return;

            System.Drawing.Graphics oGraphics = m_oRenderer.MyDevice;

            int nmrVtx, ix;
            int psCount;
            GraphicsPath oResourceCompile = m_oResourceCompile;

            switch (ePrimitiveType)
            {
                case ePrimitiveTypes.Points:
                    m_oRenderer.RenderState.EnablePolygonStipple = false;
                    Brush oBrush1 = m_oRenderer.RenderState.Brush;
                    // Every sent vertex becomes a point; for 6 vertices, 6 dots are drawn.
                    psCount = m_ixv;
                    for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                    {
                        // Each dot is a 2x2 ellipse centred on the vertex: a vertex at (10, 5)
                        // fills the box from (9, 4) to (11, 6).
                        oGraphics.FillEllipse(oBrush1, m_pVtxCoords[nmrVtx].X - 1f, m_pVtxCoords[nmrVtx].Y - 1f, 2f, 2f);
                    }
                    if (oResourceCompile == null) break;
                    for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                    {
                        oResourceCompile.AddEllipse(m_pVtxCoords[nmrVtx].X - 1f, m_pVtxCoords[nmrVtx].Y - 1f, 2f, 2f);
                    }
                    break;
                case ePrimitiveTypes.Lines:
                    Pen oPen1 = m_oRenderer.RenderState.Pencil;
                    // Vertices are taken in pairs, so an odd count leaves the last one unused: 5
                    // vertices give segments 0-1 and 2-3.
                    psCount = m_ixv / 2;
                    nmrVtx = ix = 0;
                    while (nmrVtx < psCount)
                    {
                        oGraphics.DrawLine(oPen1, m_pVtxCoords[ix], m_pVtxCoords[ix + 1]);
                        nmrVtx++;
                        ix += 2;
                    }
                    if (oResourceCompile == null) break;
                    nmrVtx = ix = 0;
                    while (nmrVtx < psCount)
                    {
                        oResourceCompile.AddLine(m_pVtxCoords[ix], m_pVtxCoords[ix + 1]);
                        nmrVtx++;
                        ix += 2;
                    }
                    break;
                case ePrimitiveTypes.LineStrip:
                    Pen oPen2 = m_oRenderer.RenderState.Pencil;
                    // Consecutive vertices are joined, so n vertices give n - 1 segments and a
                    // single vertex gives none.
                    psCount = m_ixv - 1;
                    for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                    {
                        oGraphics.DrawLine(oPen2, m_pVtxCoords[nmrVtx], m_pVtxCoords[nmrVtx + 1]);
                    }
                    if (oResourceCompile == null) break;
                    for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                    {
                        oResourceCompile.AddLine(m_pVtxCoords[nmrVtx], m_pVtxCoords[nmrVtx + 1]);
                    }
                    break;
                case ePrimitiveTypes.Triangles:
                    // Stipple is switched off before the point and triangle cases; the two line
                    // cases leave it untouched.
                    m_oRenderer.RenderState.EnablePolygonStipple = false;
                    Brush oBrush31 = m_oRenderer.RenderState.Brush;
                    Pen oPen31 = m_oRenderer.RenderState.Pencil;
                    // Only whole triples are drawn: 7 vertices give triangles 0-1-2 and 3-4-5, and
                    // vertex 6 is ignored.
                    psCount = m_ixv / 3;
                    // Wireframe needs a fourth point equal to the first so DrawLines closes the
                    // outline; filled mode passes the three corners to FillPolygon.
                    PointF[] apt3 = new PointF[m_bWireframe ? 4 : 3];

                    if (m_bWireframe)
                    {
                        nmrVtx = ix = 0;
                        while (nmrVtx < psCount)
                        {
                            apt3[0] = apt3[3] = m_pVtxCoords[ix];
                            apt3[1] = m_pVtxCoords[ix + 1];
                            apt3[2] = m_pVtxCoords[ix + 2];
                            oGraphics.DrawLines(oPen31, apt3);
                            if (oResourceCompile != null) oResourceCompile.AddLines(apt3);
                            nmrVtx++;
                            ix += 3;
                        }
                    }
                    else
                    {
                        nmrVtx = ix = 0;
                        while (nmrVtx < psCount)
                        {
                            apt3[0] = m_pVtxCoords[ix];
                            apt3[1] = m_pVtxCoords[ix + 1];
                            apt3[2] = m_pVtxCoords[ix + 2];
                            oGraphics.FillPolygon(oBrush31, apt3);
                            if (oResourceCompile != null) oResourceCompile.AddPolygon(apt3);
                            nmrVtx++;
                            ix += 3;
                        }
                    }
                    break;
                case ePrimitiveTypes.TriangleFan:
                    m_oRenderer.RenderState.EnablePolygonStipple = false;
                    Brush oBrush4 = m_oRenderer.RenderState.Brush;
                    Pen oPen4 = m_oRenderer.RenderState.Pencil;
                    // Every triangle shares vertex 0: 5 vertices give 0-1-2, 0-2-3 and 0-3-4. With
                    // fewer than 3 vertices the count is zero or negative and neither loop runs.
                    psCount = m_ixv - 2;
                    PointF[] apt4 = new PointF[m_bWireframe ? 4 : 3];
                    apt4[0] = m_pVtxCoords[0];
                    if (m_bWireframe)
                    {
                        for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                        {
                            apt4[1] = m_pVtxCoords[nmrVtx + 1];
                            apt4[2] = m_pVtxCoords[nmrVtx + 2];
                            apt4[3] = apt4[0];
                            oGraphics.DrawLines(oPen4, apt4);
                            if (oResourceCompile != null) oResourceCompile.AddLines(apt4);
                        }
                    }
                    else
                    {
                        for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                        {
                            apt4[1] = m_pVtxCoords[nmrVtx + 1];
                            apt4[2] = m_pVtxCoords[nmrVtx + 2];
                            oGraphics.FillPolygon(oBrush4, apt4);
                            if (oResourceCompile != null) oResourceCompile.AddPolygon(apt4);
                        }
                    }
                    break;
                case ePrimitiveTypes.TriangleStrip:
                    m_oRenderer.RenderState.EnablePolygonStipple = false;
                    Brush oBrush5 = m_oRenderer.RenderState.Brush;
                    Pen oPen5 = m_oRenderer.RenderState.Pencil;
                    // Each window of three consecutive vertices is a triangle: 5 vertices give
                    // 0-1-2, 1-2-3 and 2-3-4.
                    psCount = m_ixv - 2;
                    PointF[] apt5 = new PointF[m_bWireframe ? 4 : 3];
                    if (m_bWireframe)
                    {
                        for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                        {
                            apt5[0] = apt5[3] = m_pVtxCoords[nmrVtx];
                            apt5[1] = m_pVtxCoords[nmrVtx + 1];
                            apt5[2] = m_pVtxCoords[nmrVtx + 2];
                            oGraphics.DrawLines(oPen5, apt5);
                            if (oResourceCompile != null) oResourceCompile.AddLines(apt5);
                        }
                    }
                    else
                    {
                        for (nmrVtx = 0; nmrVtx < psCount; nmrVtx++)
                        {
                            apt5[0] = m_pVtxCoords[nmrVtx];
                            apt5[1] = m_pVtxCoords[nmrVtx + 1];
                            apt5[2] = m_pVtxCoords[nmrVtx + 2];
                            oGraphics.FillPolygon(oBrush5, apt5);
                            if (oResourceCompile != null) oResourceCompile.AddPolygon(apt5);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts recording: End calls made before EndCompile append their shapes to this new path
        /// as well as drawing them. The returned path is the resource to pass to RenderCompile.
        /// </summary>
        public override object BeginCompile(ePrimitiveTypes ePrimitiveType)
        {
            m_oResourceCompile = new GraphicsPath();
            return m_oResourceCompile;
        }
        /// <summary>
        /// Replays a compiled path with the brush and pen current at replay, not those in effect
        /// when it was recorded; resources that are not a GraphicsPath are ignored.
        /// </summary>
        public override void RenderCompile(ePrimitiveTypes ePrimitiveType, object oResource)
        {
            if (oResource != null && oResource is GraphicsPath)
            {
                System.Drawing.Graphics oGraphics = m_oRenderer.MyDevice;
                GraphicsPath gp = oResource as GraphicsPath;
                switch (ePrimitiveType)
                {
                    case ePrimitiveTypes.Points:
                        m_oRenderer.RenderState.EnablePolygonStipple = false;
                        // Points were recorded as small ellipses, so filling the path redraws the
                        // dots.
                        oGraphics.FillPath(m_oRenderer.RenderState.Brush, gp);
                        break;
                    case ePrimitiveTypes.Lines:
                    case ePrimitiveTypes.LineStrip:
                        oGraphics.DrawPath(m_oRenderer.RenderState.Pencil, gp);
                        break;
                    case ePrimitiveTypes.Triangles:
                    case ePrimitiveTypes.TriangleStrip:
                    case ePrimitiveTypes.TriangleFan:
                        m_oRenderer.RenderState.EnablePolygonStipple = false;
                        if (m_bWireframe) oGraphics.DrawPath(m_oRenderer.RenderState.Pencil, gp);
                        else oGraphics.FillPath(m_oRenderer.RenderState.Brush, gp);
                        break;
                }
            }
        }
        public override void EndCompile(ePrimitiveTypes ePrimitiveType, object oResource)
        {
            // Only stops recording; the caller still holds the path returned by BeginCompile.
            m_oResourceCompile = null;
        }
    }
}
