/*
 * Triangulates polygon geometry and draws it through one shared static cVtxRenderer. Tesselate2D
 * and Tesselate3D lock that renderer, store the geometry in a static field and call Tesselate,
 * which first drops parts of two or fewer points. It then tries a cMesh triangulation sent as
 * triangles. If that throws, it falls back to triangle strips drawn with counter-clockwise front
 * faces. The result is true only when the mesh path finished, so the strip fallback returns false
 * even after drawing.
 */
using System;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    using Gl          = Bindings.Graphics.OpenGL.Gl;

    using cParts      = LORVETEC.Graphics.GeomEngine.cParts;
    using cMesh       = LORVETEC.Graphics.GeomEngine.cMesh;
    using cPart       = LORVETEC.Graphics.GeomEngine.cPart;

    using tPoint3D    = LORVETEC.Graphics.GeomEngine.tPoint3D;

    /// <summary>
    /// Summary description for cVtxTesselator.
    /// </summary>
	class cVtxTesselator 
	{
		private cVtxTesselator()
		{
		}

        /// <summary>
        /// Tesselar usando esta clase, que está operando sobre el renderizador, por defecto
        /// </summary>
        private static bool Tesselate( bool bForced2D )
        {
            // Works on a local copy so that filtering out small parts never changes the caller's
            // geometry stored in ms_oGeometry.
            cParts oGeometry = ms_oGeometry;

            //---------------------------------
            // Quitar los polígonos pequeños
            bool bFirst = false;

            // A first pass only checks whether any part has two or fewer points; the geometry is
            // rebuilt only when one does.
            for(int i=0,iSafeNumParts=oGeometry.GetSafeNumParts();i<iSafeNumParts;++i)
            {
                cPart oPart = new cPart(oGeometry,i);
                if(oPart.NumPoints <= 2)
                {
                    bFirst = true;
                    break;
                }
            }

            if(bFirst)
            {
                // Keeps only parts of more than two points; for parts of 4, 2 and 5 points, the
                // new geometry holds the 4- and 5-point parts.
                cParts oNewGeometry = new cParts();
                for(int i=0,iSafeNumParts=oGeometry.GetSafeNumParts();i<iSafeNumParts;++i)
                {
                    cPart oPart = new cPart(oGeometry,i);
                    if(oPart.NumPoints > 2)
                        oNewGeometry.Add(oPart,true);
                }

                oGeometry = oNewGeometry;
                // If the filtered parts add up to two or fewer points, nothing is drawn and false
                // is returned.
                if(oGeometry.NumPoints <= 2)
                    return false;
            }

            //--------------------------
            // Tesselar
            bool bTesselated = false;
            
            try
            {
                cMesh oMesh = cMesh.CreateTriangulation(oGeometry);
                
                // Each triangle takes three index entries, so 4 triangles announce 12 vertices.
                ms_oVtxRenderer.Begin( IVertexRenderer.ePrimitiveTypes.Triangles,3*oMesh.NumTriangles);

                tPoint3D[] pVertices = oMesh.Vertices;
                int[] pIndexes = oMesh.Indexes;

                if(bForced2D) 
                {
                    // Vertices are sent by index, so a shared vertex is sent once for each
                    // triangle that uses it.
                    for(int i=0,n=oMesh.NumIndexes;i<n;++i)
                        ms_oVtxRenderer.SendVertex2D(pVertices[pIndexes[i]]);
                } 
                else 
                {
                    for(int i=0,n=oMesh.NumIndexes;i<n;++i)
                        ms_oVtxRenderer.SendVertex(pVertices[pIndexes[i]]);
                }

                ms_oVtxRenderer.End();

                bTesselated = true;
            }
            catch(Exception oEx)
            {
                // Any exception from triangulation or drawing leaves bTesselated false, which
                // sends control to the strip fallback below.
                String sMsg = oEx.Message;
            }

            //----------------------------
            // Si falla, se usa el tesselator tristripper

            if(!bTesselated)
            {
                // Strips are wound counter-clockwise while drawing; GL_CW is set again afterwards.
                Gl.glFrontFace(Gl.GL_CCW);

                oGeometry = oGeometry.ToTristripGeometry();
                if(oGeometry == null) 
                    return false;

                foreach(cPart part in oGeometry)
                {
                    tPoint3D[] pPoints = part.pElmPoints;
                    ms_oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.TriangleStrip,part.NumPoints); 
                    {
                        // A part's points start at StartIndex inside the shared pElmPoints array,
                        // not at zero.
                        for(int i=part.StartIndex,n=i+part.NumPoints;i<n;++i)
                            ms_oVtxRenderer.SendVertex(pPoints[i]);
                    } 
                    ms_oVtxRenderer.End(); 
                }

                Gl.glFrontFace(Gl.GL_CW);
            }

            return bTesselated;
        }

		public static bool Tesselate2D(cParts oGeometry)
		{
			// The lock serializes callers, since ms_oGeometry and the renderer's buffers are
			// shared static state.
			lock(ms_oVtxRenderer)
			{
				ms_oGeometry = oGeometry;
				return Tesselate(true);
			}
		}

		public static bool Tesselate3D(cParts oGeometry)
		{
			lock(ms_oVtxRenderer)
			{
				ms_oGeometry = oGeometry;
				return Tesselate(false);
			}
		}

		static cVtxRenderer ms_oVtxRenderer = new cVtxRenderer();
		static cParts       ms_oGeometry    = null;
	}
}
