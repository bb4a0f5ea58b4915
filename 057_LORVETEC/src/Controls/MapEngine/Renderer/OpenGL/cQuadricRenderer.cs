/*
 * Draws one primitive shape into the current OpenGL context by calling native helper functions,
 * choosing a square, sphere, cylinder, cone, disk, polyhedron, torus, teapot or globe from the
 * quadric's type. RenderObject reads the shape's transform, colour, wireframe flag and
 * tessellation counts, then sets culling, blending, lighting and normal rescaling. It pushes a
 * matrix, places and orients the unit-sized shape, and draws it. Afterwards it sets those switches
 * to fixed values and pops the matrix. PushDrawingState turns on polygon offset for filled faces;
 * PopsDrawingState and Dispose do nothing.
 */
namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    using System;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using System.Windows.Forms;
    using LORVETEC.Graphics.GeomEngine;
    using Bindings.Graphics.OpenGL;

    
    /// <summary>
    /// Renderer for c3dQuadric objects. It holds no fields, so one instance can draw any number of
    /// quadrics.
    /// </summary>
    internal class cQuadricRenderer : IObjectRenderer
    {
        // glu quadrics prototypes
        
        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderSquare(bool wireframe, double size);

        /// <summary>
        /// The textured argument is passed as true only for a globe with a texture. Every other
        /// sphere passes false.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderSphere(
            bool wireframe,
            double radius,
            int slices,
            int stacks,
            bool textured);

        /// <summary>
        /// RenderObject draws a disk at each end of this call, so a cylinder reaches the screen as
        /// a tube with two caps.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderCylinder(
            bool wireframe,
            double baseRadius,
            double topRadius,
            double height,
            int slices,
            int stacks);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderCone(
            bool wireframe,
            double baseRadius,
            double height,
            int slices,
            int stacks);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderDisk(
            bool wireframe,
            double innerRadius,
            double outerRadius,
            int slices,
            int loops);


        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderCube(bool wireframe, double size);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderDodecahedron(bool wireframe);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderOctahedron(bool wireframe);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderIcosahedron(bool wireframe);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderTetrahedron(bool wireframe);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderTorus(
            bool wireframe,
            double innerRadius,
            double outerRadius,
            int nsides,
            int rings);

        [DllImport("TcMgrInteropHelper.dll",  CharSet= CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GLURenderTeapot(
            bool wireframe,
            double scale);

        #region IObjectRenderer methods
        public void RenderObject(
            IRenderer oRenderer,
            c3dObject oOwnerObject,
            c3dCamera oCamera,
            cExtent oFullExtent,
            object theOwner,
            object theObject,
            object[] pParameters)
        {
            // The cast throws InvalidCastException if theObject is not a c3dQuadric.
            c3dQuadric oQuadric = (c3dQuadric)theObject;
            c3dWorkspace oWorkspace = oQuadric.m_oWorkspace;
            tPoint3D tPoint3DScale = oQuadric.m_oScale;

            tPoint3D tPoint3DRotate = oQuadric.Rotation;
            tPoint3D tPoint3DPosition = oQuadric.GorgedPosition;
            
            bool bWireframe = oQuadric.m_bWireframe;
            int iSlices = oQuadric.Slices;
            int iStacks = oQuadric.Stacks;
            ITexture oTexture = oQuadric.m_oTexture;

            c3dTerrain oTerrain = oQuadric.m_oTerrain;

            // A globe takes the special path only when it has a texture or a terrain. Otherwise it
            // is drawn like a plain sphere, with lighting and blending allowed.
            bool bRenderGlobe = (oQuadric.QuadricType == eQuadricTypes.Globe) &&
                                ((oTexture != null) || (oTerrain != null));

            // Solid shapes without terrain keep culling and use counter-clockwise front faces.
            // Wireframe and terrain shapes turn culling off so both sides show. The block near the
            // end tests the same condition to undo whichever branch ran.
            if ((oTerrain == null) && (!bWireframe))
            {
                Gl.glFrontFace(Gl.GL_CCW);
            }
            else
            {
                Gl.glDisable(Gl.GL_CULL_FACE);
            }
            int iContourColor = 0;
            byte a,b,c;
            // The contour colour lowers each channel by 20 and clamps it at 0. For example, R=200
            // becomes 180 and R=10 becomes 0. It is used only for the edge pass on the cube and
            // polyhedra, so it stays 0 in wireframe mode, where it is never read.
            if (!bWireframe)
            {
                a = ClassHelper.GetRValue(oQuadric.Color);
                a = (byte)Math.Max(a - 20, 0);
                
                b = ClassHelper.GetGValue(oQuadric.Color);
                b = (byte)Math.Max(b - 20, 0);
                
                c = ClassHelper.GetBValue(oQuadric.Color);
                c = (byte)Math.Max(c - 20, 0);
                
                iContourColor = ClassHelper.ToRGB(a,b,c);
            }

            // The quadric colour goes through glSafeRGB together with the camera's background
            // colour.
            Gl.glRGB(Gx.glSafeRGB(oQuadric.Color,oCamera.m_iBackColor));
            Color oDiffuse;
            bool bMaterialColorUsed;
            // The assignment inside the condition records the global material-colour flag even
            // when GetMaterialObjectColor finds no colour. The later blending, lighting and
            // globe-texture checks therefore depend on the flag alone.
            if((bMaterialColorUsed = IRenderer.MustbeUseMaterialObjectColor()) &&
                oRenderer.GetMaterialObjectColor(oOwnerObject,out oDiffuse))
            {
                Gl.glRGB(ClassHelper.ToRGB(oDiffuse));
            }
            
            // The current blending state is recorded so that blending turned on by an outer caller
            // is not switched off at the end.
            bool bWasBlending = Gl.glIsEnabled(Gl.GL_BLEND) != 0;
            if (!bWasBlending)
            {
                if (!bMaterialColorUsed && !bRenderGlobe &&
                    (IRenderer.QualityRenderer != 0) && !IRenderer.MustbeUseMaterialColor())
                {
                    Gl.glEnable(Gl.GL_BLEND);
                    Gl.glEnable(Gl.GL_LINE_SMOOTH);
                }
            }
            
            // Lighting is skipped for a camera forced to 2D and for a textured or terrain globe.
            bool bUseLighting = (oWorkspace.IsLighting && !oCamera.m_bForced2D) && !bRenderGlobe;
            if (bUseLighting)
            {
                // When a material colour is used, lighting is not turned on here. bUseLighting can
                // still be true, however, so the cleanup below still disables lighting and sets
                // flat shading.
                if (!bMaterialColorUsed)
                {
                    Gl.glEnable(Gl.GL_LIGHTING);
                    Gl.glEnable(Gl.GL_LIGHT0);
                    Gl.glShadeModel(Gl.GL_SMOOTH);
                }
            }

            // Pushing here confines every translate, rotate and scale below, including those
            // inside the switch, to this shape. They are undone by the final glPopMatrix.
            Gl.glPushMatrix();
            // The calls compose so that each vertex is first scaled, then rotated about Z, Y and
            // X, then given the globe turn, and finally moved to the position.
            Gl.glTranslated(tPoint3DPosition.x, tPoint3DPosition.y, tPoint3DPosition.z);
            
            if(bRenderGlobe)
            {
                // A textured globe is turned 90 degrees about Z and a terrain globe -180 degrees.
                Gl.glRotated(((oTexture != null)?90:-180),0,0,1);
            }

            {
                Gl.glRotated(tPoint3DRotate.x,1,0,0);
                Gl.glRotated(tPoint3DRotate.y,0,1,0);
                Gl.glRotated(tPoint3DRotate.z,0,0,1);
            }
            
            Gl.glScaled(tPoint3DScale.x, tPoint3DScale.y, tPoint3DScale.z);
            bool bIsNormalizedScale;
            // The sum test turns on GL_NORMALIZE when the scale is not (1,1,1). For example,
            // (1,1,2) sums to 4 and enables it, while (1,1,1) sums to 3 and leaves it off.
            if (bIsNormalizedScale = ((tPoint3DScale.x+tPoint3DScale.y+tPoint3DScale.z) != 3))
            {
                Gl.glEnable(Gl.GL_NORMALIZE);
            }

            {
                // Every shape is built at unit size around the origin, with radius 0.5 and height
                // 1, so the scale set above gives its real size.
                switch (oQuadric.QuadricType)
                {
                    case eQuadricTypes.Square:
                        // The origin is shifted by half of the size-1 square in X and Y before the
                        // square is drawn.
                        Gl.glTranslatef(-0.5f,-0.5f,0);
                        GLURenderSquare(bWireframe,1);
                    break;
                    case eQuadricTypes.Sphere:
                        GLURenderSphere(bWireframe,0.5, iSlices, iStacks, false);
                        break;
                    case eQuadricTypes.Cylinder:
                        // The origin moves down to z=-0.5 for the bottom cap and the height-1
                        // tube. It then moves up by 1 to z=+0.5 for the top cap, so the cylinder
                        // spans -0.5 to +0.5.
                        Gl.glTranslatef(0,0,-0.5f);
                        GLURenderDisk(bWireframe,0, 0.5, iSlices, iStacks);
                        GLURenderCylinder(bWireframe,0.5, 0.5, 1, iSlices, iStacks);
                        Gl.glTranslatef(0,0,1);
                        GLURenderDisk(bWireframe,0, 0.5, iSlices, iStacks);
                        break;
                    case eQuadricTypes.Cone:
                        // The base disk and cone start at z=-0.5, and the height-1 cone rises to
                        // the tip at z=+0.5.
                        Gl.glTranslatef(0,0,-0.5f);
                        GLURenderDisk(bWireframe,0, 0.5, iSlices, iStacks);
                        GLURenderCone(bWireframe,0.5, 1, iSlices, iStacks);
                        break;
                    case eQuadricTypes.Disk:
                        GLURenderDisk(bWireframe,0, 0.5, iSlices, iStacks);
                        break;
                    case eQuadricTypes.Cube:
                        // A solid cube is drawn filled in the quadric colour and then outlined in
                        // the darker contour colour. In wireframe mode only the outline is drawn,
                        // in the quadric colour. The other four solids follow the same pattern.
                        if(!bWireframe)
                        {
                            GLURenderCube(false,1);
                            Gl.glRGB(Gx.glSafeRGB(iContourColor,oCamera.m_iBackColor));
                        }

                        GLURenderCube(true,1);
                        break;
                    case eQuadricTypes.Tetrahedron:
                        if(!bWireframe)
                        {
                            GLURenderTetrahedron(false);
                            Gl.glRGB(Gx.glSafeRGB(iContourColor,oCamera.m_iBackColor));
                        }
                        GLURenderTetrahedron(true);
                        break;
                    case eQuadricTypes.Octahedron:
                        if(!bWireframe)
                        {
                            GLURenderOctahedron(false);
                            Gl.glRGB(Gx.glSafeRGB(iContourColor,oCamera.m_iBackColor));
                        }
                        GLURenderOctahedron(true);
                        break;
                    case eQuadricTypes.Dodecahedron:
                        if(!bWireframe)
                        {
                            GLURenderDodecahedron(false);
                            Gl.glRGB(Gx.glSafeRGB(iContourColor,oCamera.m_iBackColor));
                        }
                        GLURenderDodecahedron(true);
                        break;
                    case eQuadricTypes.Icosahedron:
                        if(!bWireframe)
                        {
                            GLURenderIcosahedron(false);
                            Gl.glRGB(Gx.glSafeRGB(iContourColor,oCamera.m_iBackColor));
                        }
                        GLURenderIcosahedron(true);
                        break;
                    case eQuadricTypes.Torus:
                        GLURenderTorus(bWireframe,0.15, 0.35, iSlices, iStacks);
                        break;
                    case eQuadricTypes.Teapot:
                        GLURenderTeapot(bWireframe,1);
                        break;
                    case eQuadricTypes.Globe:
                        // A textured globe wraps its texture on a sphere between the texture's
                        // push and pop of drawing state. The texture's wireframe flag is set to
                        // match first.
                        if ((oTexture != null) && (bRenderGlobe) && (!bMaterialColorUsed))
                        {
                            oTexture.Wireframe = bWireframe;
                            oTexture.PushDrawingState(true);
                            GLURenderSphere(bWireframe,0.5, iSlices, iStacks, true);
                            oTexture.PopsDrawingState(true);
                        }
                        else if((oTerrain != null) && (bRenderGlobe) && (!bMaterialColorUsed))
                        {
                            // The terrain call receives a local flag by reference, and its
                            // returned value is not read afterwards.
                            bool bZBufferWritePass = false;
                            oTerrain.MyRenderObject(oRenderer,
                                oCamera,oFullExtent,
                                0,
                                ref bZBufferWritePass,
                                true
                                );
                        }
                        else
                        {
                            // The plain sphere covers a globe with a material colour, or one with
                            // neither texture nor terrain.
                            GLURenderSphere(bWireframe,0.5, iSlices, iStacks, false);
                        }
                        break;
                }
            }

            // Blending and line smoothing are turned off only when they were not on beforehand, so
            // blending enabled by an outer caller is preserved.
            if (!bWasBlending && !bRenderGlobe)
            {
                if (IRenderer.QualityRenderer != 0)
                {
                    Gl.glDisable(Gl.GL_LINE_SMOOTH);
                    Gl.glDisable(Gl.GL_BLEND);
                }
            }

            if (bUseLighting)
            {
                Gl.glDisable(Gl.GL_LIGHTING);
                Gl.glDisable(Gl.GL_LIGHT0);
                Gl.glShadeModel(Gl.GL_FLAT);
            }
            
            // GL_NORMALIZE is turned off only if this call turned it on.
            if (bIsNormalizedScale)
            {
                Gl.glDisable(Gl.GL_NORMALIZE);
            }

            // The front face is set to clockwise, not to whatever it was before the call.
            if ((oTerrain == null) && (!bWireframe))
            {
                Gl.glFrontFace(Gl.GL_CW);
            }
            else
            {
                Gl.glEnable(Gl.GL_CULL_FACE);
            }

            Gl.glPopMatrix();
        }

        /// <summary>
        /// Filled polygons are pushed slightly deeper by factor and units of 1.3. Lines drawn over
        /// them, such as the contour pass, then win the depth test. GL_POLYGON_OFFSET_FILL affects
        /// filled faces only, not lines.
        /// </summary>
        public void PushDrawingState(IRenderer oRenderer,object theObject)
        {
            #region Polygon offset state management
            Gl.glEnable(Gl.GL_POLYGON_OFFSET_FILL);
            Gl.glPolygonOffset (1.3f, 1.3f);
            #endregion
        }

        /// <summary>
        /// Nothing is reverted here, so the polygon offset enabled in PushDrawingState stays on
        /// after this returns.
        /// </summary>
        public void PopsDrawingState(IRenderer oRenderer,object theObject)
        {
        }
        
        public void Dispose()
        {
        }
        #endregion
    }
}
