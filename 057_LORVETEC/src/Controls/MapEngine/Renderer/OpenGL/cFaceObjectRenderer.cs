/*
 * Draws a model's triangle faces with OpenGL inside a transform built from per-call parameters.
 * RenderObject unpacks the parameter array, sets up the matrix, normal scaling and smooth shading,
 * calls Render, then leaves a fixed set of GL states. Render walks the objects and their faces,
 * switching texture, lighting, blending and culling only when the face material changes, and sends
 * three vertices per face. Unless Gx.m_bIsBitmapRC is set, the first Render records this into a
 * display list that later calls replay; Dispose deletes the list.
 */
using LORVETEC.Controls.MapEngine;
using System;
using LORVETEC.Graphics;
using Bindings.Graphics.OpenGL;
using LORVETEC.Graphics.GeomEngine;
using System.Drawing;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    unsafe class cFaceObjectRenderer : IObjectRenderer
    {
        /// <summary>
        /// Display list name; 0 means none is compiled, and Dispose resets it to 0 so the next
        /// Render records again.
        /// </summary>
        int m_iListGL = 0;
        void Render(IRenderer oRenderer, c3dObject oOwnerObject, cFaceObject oMyFaceObject, bool bWireframe, bool bForceDoubleSided)
        {
            int iObject, iObjectCount;
            int i, iFaceCount, j, vi;
            t3DObject oObject;

            tMaterial oMaterial, oLastMaterial = null;
            ITexture oMaterialTexture;
            ITexture pCurrTexture = null;

            // With a display list the geometry is built once: later calls replay it and return, so
            // wireframe, double-sided and object colour choices passed after the first call have
            // no effect until Dispose. GL_COMPILE records without drawing, which is why the list
            // is called after glEndList.
            if (!Gx.m_bIsBitmapRC)
            {
                if (m_iListGL == 0)
                {
                    Gl.glNewList(m_iListGL = Gl.glGenLists(1), Gl.GL_COMPILE);
                }
                else
                {
                    Gl.glCallList(m_iListGL);
                    return;
                }
            }

            tFace pFace;

            bool bMustbeUseMaterialObjectColor;
            System.Drawing.Color oMatObjColor;
            tPoint3D normal;

            for (iObject = 0, iObjectCount = oMyFaceObject.Model.Objects.Count; iObject < iObjectCount; iObject++)
            {
                oObject = oMyFaceObject.Model.Objects[iObject];
                // Objects lacking a default material, vertices or normals are skipped entirely.
                if (oObject.DefaultMaterial != null &&
                    oObject.pVertices != null &&
                    oObject.pVertices.GetLength(0) > 0 &&
                    oObject.pNormals != null &&
                    oObject.pNormals.GetLength(0) > 0)
                {

                    // Pins the arrays so vertex and normal pointers can be handed to the GL calls.
                    fixed (tPoint3D* pVertices = oObject.pVertices,
                                     pNormals = oObject.pNormals)
                    {
                        // oLastMaterial carries over between objects, so this Begin stays open
                        // when an object starts with the same material as the previous object's
                        // last face; otherwise the material switch closes it at once.
                        Gl.glBegin(bWireframe ? Gl.GL_LINE_STRIP : Gl.GL_TRIANGLES);
                        for (i = 0, iFaceCount = oObject.NumberOfFaces; i < iFaceCount; i++)
                        {
                            pFace = oObject.pFaces[i];
                            oMaterial = pFace.Material != null ? pFace.Material : oObject.DefaultMaterial;
                            oMaterialTexture = oMaterial.Texture;

                            // State is set only when the material changes, compared by reference.
                            // OpenGL does not allow glEnable and similar calls between glBegin and
                            // glEnd, hence the End before and the Begin after.
                            if (oLastMaterial != oMaterial)
                            {
                                Gl.glEnd();
                                oLastMaterial = oMaterial;
                                Gl.glColor4fv(oMaterial.Diffuse);

                                bMustbeUseMaterialObjectColor = IRenderer.MustbeUseMaterialObjectColor();
                                if (bMustbeUseMaterialObjectColor && oRenderer.GetMaterialObjectColor(oOwnerObject, out oMatObjColor))
                                {
                                    Gl.glRGB(ClassHelper.ToRGB(oMatObjColor));
                                }

                                // With a texture and no forced object colour, texturing is on and
                                // lighting off. With forced object colour, texturing and lighting
                                // are off. Otherwise lighting is on and blending follows the
                                // material's transparency.
                                if (oMaterialTexture != null && !bMustbeUseMaterialObjectColor)
                                {
                                    // Only the first texture is pushed with true, and only the
                                    // last one is popped, after all objects.
                                    oMaterialTexture.PushDrawingState(pCurrTexture == null);
                                    pCurrTexture = oMaterialTexture;
                                    Gl.glEnable(Gl.GL_TEXTURE_2D);
                                    Gl.glDisable(Gl.GL_LIGHTING);
                                    Gl.glDisable(Gl.GL_LIGHT0);
                                    Gl.glDisable(Gl.GL_BLEND);
                                }
                                else if (bMustbeUseMaterialObjectColor)
                                {
                                    Gl.glDisable(Gl.GL_TEXTURE_2D);
                                    Gl.glDisable(Gl.GL_LIGHTING);
                                    Gl.glDisable(Gl.GL_LIGHT0);
                                    Gl.glEnableState(Gl.GL_BLEND, false);
                                }
                                else
                                {
                                    Gl.glDisable(Gl.GL_TEXTURE_2D);
                                    Gl.glEnable(Gl.GL_LIGHTING);
                                    Gl.glEnable(Gl.GL_LIGHT0);
                                    Gl.glEnableState(Gl.GL_BLEND, oMaterial.HasTransparency);
                                }

                                if (bForceDoubleSided || oMaterial.DoubleSided)
                                {
                                    Gl.glDisable(Gl.GL_CULL_FACE);
                                    Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
                                }
                                else
                                {
                                    Gl.glEnable(Gl.GL_CULL_FACE);
                                    Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
                                }

                                Gl.glBegin(bWireframe ? Gl.GL_LINE_STRIP : Gl.GL_TRIANGLES);
                            }

                            // Textured faces send texture coordinates with each vertex and no
                            // normals; other faces send a normal per vertex, computed from the
                            // face when SmoothNormal is false.
                            if (oMaterialTexture != null && oObject.pTexVertices != null)
                            {
                                for (j = 0; j < 3; j++)
                                {
                                    vi = pFace.GetVertexIndex(j);
                                    cGlTexture.SendTexVertex(pVertices + vi, oObject.pTexVertices[vi].x, oObject.pTexVertices[vi].y);
                                }
                            }
                            else
                            {
                                for (j = 0; j < 3; j++)
                                {
                                    vi = pFace.GetVertexIndex(j);
                                    if (!pFace.SmoothNormal)
                                    {
                                        normal = pFace.CalculateNormal(oObject);
                                        Gx.glNormal3d(normal);
                                    }
                                    else Gx.glNormal3dv(pNormals + vi);
                                    Gx.glVertex3dv(pVertices + vi);
                                }
                            }

                            // In wireframe each face is its own line strip made of the three
                            // corners plus the vertex at v0; a new strip then starts so
                            // consecutive faces are not joined.
                            if (bWireframe)
                            {
                                Gx.glVertex3dv(pVertices + pFace.v0);
                                Gl.glEnd();
                                Gl.glBegin(Gl.GL_LINE_STRIP);
                            }
                        }
                    }

                    Gl.glEnd();
                }
            }

            if (pCurrTexture != null)
            {
                pCurrTexture.PopsDrawingState(true);
            }
            if (!Gx.m_bIsBitmapRC)
            {
                Gl.glEndList();
                Gl.glCallList(m_iListGL);
            }
        }
        public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
        {
            cFaceObject oMyFaceObject = (cFaceObject)theObject;
            tPoint3D translate = (tPoint3D)pParameters[0];
            tPoint3D rotation = (tPoint3D)pParameters[1];
            tPoint3D scale = (tPoint3D)pParameters[2];
            bool bWireframe = (bool)pParameters[3];
            bool bForceDoubleSided = (bool)pParameters[4];

            Gl.glPushMatrix();
            // When rotation.x equals -9999 the angles are unused and the object is placed through
            // the camera's inverse modelview. The offset from the matrix translation (elements 12
            // to 14) is dotted with elements 0-2, 4-6 and 8-10. With an identity rotation,
            // translation (4, 0, 0) and translate (10, 0, 0), the offset is (6, 0, 0), and
            // multiplying then translating lands at (10, 0, 0).
            if (rotation.x == -9999)
            {
                double[] modelview = oCamera.m_pModelviewInvMatrix;

                double per0 = translate.x - modelview[3 * 4 + 0];
                double per1 = translate.y - modelview[3 * 4 + 1];
                double per2 = translate.z - modelview[3 * 4 + 2];

                double nx = per0 * modelview[0] + per1 * modelview[1] + per2 * modelview[2];
                double ny = per0 * modelview[4] + per1 * modelview[5] + per2 * modelview[6];
                double nz = per0 * modelview[8] + per1 * modelview[9] + per2 * modelview[10];

                Gl.glMultMatrixd(modelview);
                Gl.glTranslated(nx, ny, nz);
            }
            else
            {
                Gl.glTranslated(translate.x, translate.y, translate.z);
                Gl.glRotated(rotation.x, 1.0, 0.0, 0.0);
                Gl.glRotated(rotation.y, 0.0, 1.0, 0.0);
                Gl.glRotated(rotation.z, 0.0, 0.0, 1.0);
            }
            Gl.glScaled(scale.x, scale.y, scale.z);

            // Scaling changes normal lengths, so GL_NORMALIZE is enabled unless the components sum
            // to 3: (1, 1, 1) skips it, while (2, 1, 1) sums to 4 and enables it.
            if (scale.x + scale.y + scale.z != 3)
            {
                Gl.glEnable(Gl.GL_NORMALIZE);
            }

            Gl.glShadeModel(Gl.GL_SMOOTH);

            Render(oRenderer, oOwnerObject, oMyFaceObject, bWireframe, bForceDoubleSided);

            // Afterwards lighting is off, shading flat, polygons drawn as lines and culling on,
            // whatever Render set per material.
            Gl.glDisable(Gl.GL_LIGHT0);
            Gl.glDisable(Gl.GL_LIGHTING);

            Gl.glShadeModel(Gl.GL_FLAT);
            if (scale.x + scale.y + scale.z != 3)
            {
                Gl.glDisable(Gl.GL_NORMALIZE);
            }

            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
            Gl.glEnable(Gl.GL_CULL_FACE);

            Gl.glPopMatrix();
        }
        public void PushDrawingState(IRenderer oRenderer, object theObject)
        {
            Gl.glEnable(Gl.GL_POLYGON_OFFSET_FILL);

            // Pushes filled polygons back in depth so lines drawn on the same surfaces are not
            // hidden by them; PopsDrawingState turns the offset off again.
            Gl.glPolygonOffset(1.3f, 1.3f);
        }
        public void PopsDrawingState(IRenderer oRenderer, object theObject)
        {
            Gl.glDisable(Gl.GL_POLYGON_OFFSET_FILL);
        }
        public void Dispose()
        {
            // Deletes the list only if one exists, and clears the name so a repeated Dispose does
            // nothing.
            if (m_iListGL > 0)
            {
                Gx.gcDeleteLists(m_iListGL);
                m_iListGL = 0;
            }
        }
    }
}
