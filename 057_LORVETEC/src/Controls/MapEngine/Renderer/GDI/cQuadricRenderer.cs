/*
 * Draws a quadric object as a flat 2D shape. It pushes the object's offset, z rotation and scale
 * onto the renderer's matrix stack, then fills the shape with the object's colour or a material
 * colour. When the object is not wireframe and material colouring is off, it outlines the shape in
 * a darker shade. Squares, spheres and tori use direct GDI+ fill and draw calls in a unit box
 * around the origin. The polyhedra send the static 2D vertex tables at the bottom to the vertex
 * renderer. The matrix is popped at the end, so no transform leaks to the caller.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
	//
	// Summary description for cQuadricRenderer.
	//
	internal class cQuadricRenderer : IObjectRenderer
	{
		public void	RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
			// The object must be a c3dQuadric, the renderer a cGdRenderer and its vertex renderer
			// a cVtxRenderer; otherwise these casts throw InvalidCastException.
			c3dQuadric			oQuadric		= (c3dQuadric)theObject;
			c3dWorkspace			oWorkspace		= oQuadric.m_oWorkspace;

			cGdRenderer			oGdRenderer		= (cGdRenderer)oRenderer;
			System.Drawing.Graphics				m_oGraphics		= oGdRenderer.MyDevice;
			cVtxRenderer		oVtxRenderer	= (cVtxRenderer)oRenderer.VertexRenderer;

			tPoint3D			oScale			= oQuadric.m_oScale;
			tPoint3D			mRotation		= oQuadric.Rotation;
			// Only Rotation.z is applied below, so the shape turns only within the drawing plane.
			tPoint3D			mOffset			= oQuadric.GorgedPosition;

			bool				bWireFrame		= oQuadric.m_bWireframe;

			int					lCurvColor		= 0;


			if(!bWireFrame)
			{
				// Each channel is lowered by 20 and clamped at zero rather than wrapping: R=200
				// gives 180, while R=12 gives 0 instead of 248.
				System.Byte	R= System.ClassHelper.GetRValue(oQuadric.Color);
				if(R>=20)R-=20;
				else R=0;
				
				System.Byte	G= System.ClassHelper.GetGValue(oQuadric.Color);
				if(G>=20)G-=20;
				else G=0;
					
				System.Byte	B= System.ClassHelper.GetBValue(oQuadric.Color);
				if(B>=20)B-=20;
				else B=0;
				lCurvColor=System.ClassHelper.ToRGB(R,G,B);
			}

			// The cases below draw in unit coordinates around the origin, and these calls map that
			// box to the object's position, heading and size.
			oRenderer.PushMatrix();
			oRenderer.Translate(mOffset.x, mOffset.y, mOffset.z);
			oRenderer.Rotate(mRotation.z , 0 , 0 , 1);
			oRenderer.Scale(oScale.x,oScale.y,oScale.z);
			
			oGdRenderer.RenderState.ColorValue=oQuadric.Color;

			System.Drawing.Color matcol;
			bool matuse;
			// matuse records whether material colouring is requested at all, even when
			// GetMaterialObjectColor finds no colour; because of the short-circuit, the lookup
			// runs only when matuse is true, and a true matuse suppresses every outline pass.
			if((matuse=IRenderer.MustbeUseMaterialObjectColor()) && oRenderer.GetMaterialObjectColor(oOwnerObject,out matcol))
				oGdRenderer.RenderState.Color=matcol;
			

			switch(oQuadric.QuadricType)
			{
				case eQuadricTypes.Square:
				case eQuadricTypes.Cube:
					// The fill spans -0.5 to 0.5 on both axes, a unit square centred on the
					// origin, and Cube shares this footprint.
					m_oGraphics.FillRectangle(oGdRenderer.RenderState.Brush, -0.5F, -0.5F, 1, 1);

					if(!bWireFrame && !matuse)
					{
						// The outline colour is set only after the fill, so the fill keeps the
						// object colour.
						oGdRenderer.RenderState.ColorValue=lCurvColor;
						m_oGraphics.DrawRectangle(oGdRenderer.RenderState.Pencil, -0.5F, -0.5F, 1, 1);
					}
					break;
	
				case eQuadricTypes.Tetrahedron:
					// The six table points, taken as Triangles, give two triangles.
					oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Triangles, 6);
					foreach(System.Drawing.PointF v in gdut_tetrahedron_vtx)oVtxRenderer.SendVertex(v.X,v.Y,0);
					oVtxRenderer.End();
					if(!bWireFrame && !matuse)
					{
						oGdRenderer.RenderState.ColorValue=lCurvColor;
						// The outline reuses the same points as one LineStrip, so edges are traced
						// in table order.
						oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.LineStrip, 6);
						foreach(System.Drawing.PointF v in gdut_tetrahedron_vtx)oVtxRenderer.SendVertex(v.X,v.Y,0);
						oVtxRenderer.End();
					}
					break;

				case eQuadricTypes.Octahedron:
					oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Triangles, 12);
					foreach(System.Drawing.PointF v in gdut_octahedron_vtx)oVtxRenderer.SendVertex(v.X,v.Y,0);
					oVtxRenderer.End();
					if(!bWireFrame && !matuse)
					{
						oGdRenderer.RenderState.ColorValue=lCurvColor;
						oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.LineStrip, 12);
						foreach(System.Drawing.PointF v in gdut_octahedron_vtx)oVtxRenderer.SendVertex(v.X,v.Y,0);
						oVtxRenderer.End();
					}
					break;

				case eQuadricTypes.Icosahedron:
					// This extra scale applies only to x and y, on top of the object scale, and
					// lasts until PopsMatrix.
					oRenderer.Scale(0.5875441F,0.5875441F,1);

					// The 24 table points make eight triangles.
					oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Triangles, 24);
					foreach(System.Drawing.PointF v in gdut_icosahedron_vtx)oVtxRenderer.SendVertex(v.X,v.Y,0);
					oVtxRenderer.End();
					if(!bWireFrame && !matuse)
					{
						oGdRenderer.RenderState.ColorValue=lCurvColor;
						oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.LineStrip, 24);
						foreach(System.Drawing.PointF v in gdut_icosahedron_vtx)oVtxRenderer.SendVertex(v.X,v.Y,0);
						oVtxRenderer.End();
					}
					break;

				case eQuadricTypes.Dodecahedron:
					oRenderer.Scale(0.5F,0.5F,0.5F);
					
					int icounter=0;
					int csum=0;
					// The 20-point table is read as four fans of five; resetting csum to
					// 5*(icounter+1) lands where csum++ already stopped, e.g. 5 after the first
					// fan.
					for(icounter=0;icounter<4;icounter++)
					{
						oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.TriangleFan, 5);
						for(int index=0;index<5;index++)
						{
							System.Drawing.PointF v =gdut_dodecahedron_vtx[csum++];
							oVtxRenderer.SendVertex(v.X, v.Y,0);
						}
						oVtxRenderer.End();
						csum=5*(icounter+1);
					}
					if(!bWireFrame && !matuse)
					{
						oGdRenderer.RenderState.ColorValue=lCurvColor;

						// The outline pass starts again from index 0 and re-reads the same four
						// groups.
						csum=0;
						for(icounter=0;icounter<4;icounter++)
						{
							oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.LineStrip, 5);
							for(int index=0;index<5;index++)
							{
								System.Drawing.PointF v =gdut_dodecahedron_vtx[csum++];
								oVtxRenderer.SendVertex(v.X, v.Y,0);
							}
							oVtxRenderer.End();
							csum=5*(icounter+1);
						}
					}
					break;

				case eQuadricTypes.Torus:
					// A white disc of diameter 0.5 is painted over the centre of the unit disc,
					// leaving a ring; tori get no outline pass.
					m_oGraphics.FillEllipse(oGdRenderer.RenderState.Brush, -0.5F, -0.5F, 1, 1);

					oGdRenderer.RenderState.Color=Color.White;
					m_oGraphics.FillEllipse(oGdRenderer.RenderState.Brush, -0.25F, -0.25F, 0.5F, 0.5F);
					break;

				case eQuadricTypes.Sphere:
				// Any QuadricType without its own case is drawn as a sphere.
				default:
					m_oGraphics.FillEllipse(oGdRenderer.RenderState.Brush, -0.5F, -0.5F, 1, 1);

					if(!bWireFrame && !matuse)
					{
						oGdRenderer.RenderState.ColorValue=lCurvColor;
						m_oGraphics.DrawEllipse(oGdRenderer.RenderState.Pencil, -0.5F, -0.5F, 1, 1);
					}
					break;
				
			}
			
			// This restores the matrix pushed before the switch, which also drops the extra scales
			// from the Icosahedron and Dodecahedron cases.
			oRenderer.PopsMatrix();
		}

		/// <summary>
		/// These members satisfy IObjectRenderer and hold no state, so they do nothing.
		/// </summary>
		public void	PushDrawingState(IRenderer oRenderer, object theObject)
		{
		}
		public void	PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}
		public void	Dispose()
		{
		}

		public cQuadricRenderer()
		{
		}

		/// <summary>
		/// All instances share these static tables; changing a table's length requires changing the
		/// count passed to Begin for that shape.
		/// </summary>
		private static System.Drawing.PointF []gdut_tetrahedron_vtx = new PointF[6]{new System.Drawing.PointF(-0.577F, -0.577F),
								 new System.Drawing.PointF(-0.577F,  0.577F),
								 new System.Drawing.PointF( 0.577F,  0.577F),
								 new System.Drawing.PointF(-0.577F, -0.577F),
								 new System.Drawing.PointF( 0.577F, -0.577F), 
								 new System.Drawing.PointF( 0.577F,  0.577F)};

		/// <summary>
		/// Four triangles, each with one corner at the origin and two on the axes at distance 0.5.
		/// </summary>
		private static System.Drawing.PointF []gdut_octahedron_vtx = new PointF[] {new System.Drawing.PointF(-0.5F, 0),	new System.Drawing.PointF( 0, -0.5F),	new System.Drawing.PointF( 0, 0),
								 new System.Drawing.PointF( 0.5F,   0), new System.Drawing.PointF(0, -0.5F),   new System.Drawing.PointF( 0, 0),
								 new System.Drawing.PointF(-0.5F, 0),   new System.Drawing.PointF( 0,  0.5F),	new System.Drawing.PointF( 0, 0),
								 new System.Drawing.PointF(0.5F,   0), new System.Drawing.PointF(0,  0.5F), new System.Drawing.PointF(0, 0)};

		/// <summary>
		/// Four groups of five points, consumed in order by the fan loops; regrouping them also
		/// requires changing the loop bounds 4 and 5.
		/// </summary>
		private static System.Drawing.PointF []gdut_dodecahedron_vtx=new System.Drawing.PointF[] {
								 new System.Drawing.PointF(-0.618F,  0), new System.Drawing.PointF(0.618F,  0), new System.Drawing.PointF(     1,  1), new System.Drawing.PointF(     0,  1.618F), new System.Drawing.PointF(    -1,  1),
								 new System.Drawing.PointF( 0.618F,  0), new System.Drawing.PointF(-0.618F,  0), new System.Drawing.PointF(    -1, -1), new System.Drawing.PointF(     0, -1.618F), new System.Drawing.PointF(     1, -1),
								 new System.Drawing.PointF( 0.618F,  0), new System.Drawing.PointF(     1, -1), new System.Drawing.PointF(1.618F, -0.618F), new System.Drawing.PointF( 1.618F,  0.618F), new System.Drawing.PointF(     1,  1),
								 new System.Drawing.PointF(    -1, -1), new System.Drawing.PointF(-1.618F, -0.618F), new System.Drawing.PointF(-1.618F,  0.618F), new System.Drawing.PointF(    -1,  1), new System.Drawing.PointF(-0.618F,  0)
							};

		private static System.Drawing.PointF []gdut_icosahedron_vtx=new System.Drawing.PointF[] {
							 new System.Drawing.PointF(-0.851F, 0.526F), new System.Drawing.PointF(-0.851F, -0.526F), new System.Drawing.PointF(-0.526F, 0   ),
							 new System.Drawing.PointF(-0.851F, -0.526F), new System.Drawing.PointF(0      , -0.851F), new System.Drawing.PointF(-0.526F, 0   ),
							 new System.Drawing.PointF(-0.526F,     0),   new System.Drawing.PointF(0      , -0.851F), new System.Drawing.PointF(0.526F,     0),
							 new System.Drawing.PointF(0      , -0.851F), new System.Drawing.PointF(0.851F, -0.526F),new System.Drawing.PointF(0.526F, 0   ),

							 new System.Drawing.PointF(0.851F, 0.526F), new System.Drawing.PointF(0.851F, -0.526F), new System.Drawing.PointF(0.526F, 0   ),
							 new System.Drawing.PointF(0    ,  0.851F), new System.Drawing.PointF(0.851F,  0.526F), new System.Drawing.PointF(0.526F, 0   ),
							 new System.Drawing.PointF(-0.526F, 0   ), new System.Drawing.PointF(0    ,  0.851F), new System.Drawing.PointF(0.526F, 0   ),

							 new System.Drawing.PointF(-0.526F,    0), new System.Drawing.PointF(-0.851F, 0.526F), new System.Drawing.PointF(0, 0.851F)};
	}
}
