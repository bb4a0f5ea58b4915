/*
 * Draws scene helpers and model geometry through the GDI+ renderer with classes that implement
 * IObjectRenderer. The drawing classes cast the renderer to cGdRenderer and the object to its
 * concrete type, then draw either with the renderer's Graphics device or with its vertex renderer.
 * The axis and grid draw straight lines over the full extent. The face renderer replays faces
 * pre-sorted by height inside a pushed transform, and the mesh renderer picks points, segments or
 * triangles from the mesh geometry type. Colour, line width and point size live in the shared
 * RenderState: the axis resets its width at its end and the mesh renderer resets point size in
 * PopsDrawingState.
 */
namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
	using System;
	using System.Collections;
	using System.Drawing;
	using LORVETEC.Graphics.GeomEngine;

	/// <summary>
	/// Draws two lines from the centre of the full extent, a red one toward +x and a blue one
	/// toward +y, each 0.4 of the extent hypotenuse long.
	/// </summary>
	internal class cAxisRenderer : IObjectRenderer
	{
		// IObjectRenderer
		public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
			cGdRenderer				ptrRenderer		= (cGdRenderer) oRenderer;
			c3dAxis					ptrAxis			= (c3dAxis) theObject;

			Graphics				ptrContext		= ptrRenderer.MyDevice;

			tPoint3D oTarget	= oFullExtent.GetCenterPoint();
			// For a hypotenuse of 500 units, rd = 0.4 × 500 = 200, so the red line ends 200 units
			// right of the centre.
			float	rd			= 0.4f * (float) oFullExtent.GetHypotenuse();

			PointF[]				pCoords		= new PointF[2];
			// Both lines share this start point; only pCoords[1] changes on each pass.
			pCoords[0]							= ptrRenderer.ToGdiPoint (oTarget);

			// Width is part of the shared render state, so the width of 4 is set back to 1 after
			// both lines; the colour is left at blue.
			ptrRenderer.RenderState.LineWidth	= 4.0f;

			for (int i = 0; i < 2; i++)
			{
				switch (i)
				{
				case 0:
					ptrRenderer.RenderState.Color	= Color.Red;
					pCoords[1]						= ptrRenderer.ToGdiPoint (oTarget.x + rd, oTarget.y);
					break;
				case 1:
					ptrRenderer.RenderState.Color	= Color.Blue;
					pCoords[1]						= ptrRenderer.ToGdiPoint (oTarget.x, oTarget.y + rd);
					break;
				}
				// With two points, DrawLines draws a single segment using the RenderState's
				// Pencil.
				ptrContext.DrawLines(ptrRenderer.RenderState.Pencil, pCoords);
			}
			ptrRenderer.RenderState.LineWidth		= 1.0f;
		}

		public void PushDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void Dispose()
		{
		}
	};

	/// <summary>
	/// Draws a 20 × 20 grid over the x/y bounds of the full extent in the grid object's colour.
	/// </summary>
	internal class cGridRenderer : IObjectRenderer
	{
		// IObjectRenderer
		public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
			cGdRenderer				ptrRenderer		= (cGdRenderer) oRenderer;
			c3dGrid					ptrGrid			= (c3dGrid) theObject;

			Graphics				ptrContext		= ptrRenderer.MyDevice;
			ptrRenderer.RenderState.ColorValue = ptrGrid.GridColor.ToRGB();

			int	i, iDivs		= 20;

			float					xLow			= (float) oFullExtent.xLow;
			float					yLow			= (float) oFullExtent.yLow;
			float					zLow			= (float) oFullExtent.zLow;				
			float					xUpp			= (float) oFullExtent.xHigh;
			float					yUpp			= (float) oFullExtent.yHigh;
			float					zUpp			= (float) oFullExtent.zHigh;

			// A width of 100 split into 20 divisions gives stepX = 5.
			float					stepX			= ((float) oFullExtent.GetWidth()) / iDivs;
			float					stepY			= ((float) oFullExtent.GetHeight()) / iDivs;

			PointF[]				pCoords			= new PointF[2];
			
			// The loop is inclusive (i <= iDivs), so 21 vertical lines are drawn; the last is at
			// xLow + 20 × 5 = xLow + 100, the right edge.
			for (i = 0; i <= iDivs; i++)
			{	float x = xLow + i * stepX;

				pCoords[0]	= ptrRenderer.ToGdiPoint(x, yLow);
				pCoords[1]	= ptrRenderer.ToGdiPoint(x, yUpp);

				ptrContext.DrawLines(ptrRenderer.RenderState.Pencil, pCoords);
			}

			// Horizontal lines run from yLow to yLow + height in the same way.
			for (i = 0; i <= iDivs; i++)
			{	float y = yLow + i * stepY;

				pCoords[0]	= ptrRenderer.ToGdiPoint(xLow,	y);
				pCoords[1]	= ptrRenderer.ToGdiPoint(xUpp, 	y);

				ptrContext.DrawLines(ptrRenderer.RenderState.Pencil, pCoords);
			}
		}

		public void PushDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void Dispose()
		{
		}
	};

	/// <summary>
	/// Every member is empty, so this renderer draws nothing and holds no state.
	/// </summary>
	internal class cFogRenderer : IObjectRenderer
	{
		// IObjectRenderer
		public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
		}

		public void PushDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void Dispose()
		{
		}
	};

	/// <summary>
	/// Every member is empty, so this renderer draws nothing and holds no state.
	/// </summary>
	internal class cSkyBoxRenderer : IObjectRenderer
	{
		// IObjectRenderer
		public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
		}

		public void PushDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void Dispose()
		{
		}
	};

	/// <summary>
	/// Flattens all faces of the model's drawable objects into one array at construction, sorted by
	/// ascending highest vertex z, and replays them in that order on each render, so higher faces
	/// are drawn after lower ones.
	/// </summary>
	internal class cFaceObjectRenderer : IObjectRenderer
	{
		// Instance
		private _cFaceInfo[]				m_pSortedFaces;

		// Builders
		public cFaceObjectRenderer(cFaceObject oFaceObject)
		{
			// There are two passes over the model objects: the first counts faces to size the
			// array and the second fills it. Both use the same filter (a default material and at
			// least one vertex). Each kept object must list exactly NumberOfFaces entries in
			// pFaces, or the fill overruns the array or leaves null entries the comparer cannot
			// read.
			int			numFaces = 0;
			int			i;

			foreach (t3DObject Element in oFaceObject.Model.Objects)
			{
				if (Element.DefaultMaterial != null && Element.pVertices != null && Element.pVertices.GetLength(0) > 0)
					numFaces += Element.NumberOfFaces;
			}

			m_pSortedFaces	= new _cFaceInfo[numFaces];

			i = 0;
			foreach (t3DObject Element in oFaceObject.Model.Objects)
			{
				if (Element.DefaultMaterial != null && Element.pVertices != null && Element.pVertices.GetLength(0) > 0)
				{
					t3DObject pObj = Element;
					foreach (tFace Element2 in Element.pFaces)
					{
						tFace pFace = Element2;

						m_pSortedFaces[i++]			= new _cFaceInfo(pObj, pFace);
					}
				}
			}

			// The order is computed once here, and RenderObject reuses it without sorting again.
			Array.Sort(m_pSortedFaces, new _cFaceInvPrioritizer());
		}

		// IObjectRenderer
		public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
			cFaceObject					ptrFaceObject	= (cFaceObject) theObject;

			// pParameters must hold at least five entries in this order: position, rotation and
			// scale as tPoint3D, then two bools, the first being wireframe. A shorter array or
			// other types throw here.
			tPoint3D					vPosition		= (tPoint3D) pParameters[0];
			tPoint3D					vRotation		= (tPoint3D) pParameters[1];
			tPoint3D					vScale			= (tPoint3D) pParameters[2];
			bool						bWireframe		= (bool)     pParameters[3];
			bool						bNiceMaterial	= (bool)     pParameters[4];

			// Saves the matrix.
			oRenderer.PushMatrix();

			// Draws the matrix transformation.
			oRenderer.Translate(vPosition.x,  vPosition.y,  vPosition.z);
			// A rotation z of -9999 means no rotation and skips the Rotate call; only the z angle
			// is applied, about the z axis.
			if (vRotation.z != -9999)
				oRenderer.Rotate(vRotation.z, 0.0, 0.0, 1.0);
			oRenderer.Scale(vScale.x, vScale.y, vScale.z);

			{	
				// Faces are drawn under the matrix pushed above, and PopsMatrix restores it so
				// this object's position, rotation and scale do not carry over to later objects.
				cGdRenderer		ptrRenderer	= (cGdRenderer) oRenderer;
				_cFaceInfo[]	pArray		= m_pSortedFaces;

				// After Dispose the array is null, so only the matrix push and pop happen.
				if (m_pSortedFaces != null)
				{
					int				iNumElements= pArray.GetLength(0);
					for (int i = 0; i < iNumElements; i++)
						pArray[i].Render(ptrRenderer, oOwnerObject, bWireframe);
				}
			}

			// Restores the matrix.
			oRenderer.PopsMatrix();
		}

		public void PushDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
		}

		public void Dispose()
		{
			if (m_pSortedFaces != null)
				m_pSortedFaces = null;
		}

		//
		// FaceInfoPrioritizer
		//
		//

		private class _cFaceInvPrioritizer : IComparer
		{
			/// <summary>
			/// Orders by zOrder ascending, so a face with zOrder 2 sorts before one with 5. The
			/// same reference or equal heights return 0, and Array.Sort does not keep their
			/// relative order.
			/// </summary>
			public int Compare(object oItem_1, object oItem_2)
			{
				// Extraemos Faces...
				if (oItem_1 == oItem_2)
					return 0;

				// Los descendentes...
				float				height_1		= ((_cFaceInfo) oItem_1).zOrder;
				float				height_2		= ((_cFaceInfo) oItem_2).zOrder;
				if (height_1 == height_2)
					return 0;
				if (height_1 > height_2)
					return +1;
				return -1;
			}
		};

		//
		// cFaceInfo...
		//
		//
		private class _cFaceInfo
		{
			// Instance
			private tFace				m_oFace;
			private t3DObject			m_oObject;

			/// <summary>
			/// Highest z among the face's three vertices; it is the sort key used by
			/// _cFaceInvPrioritizer.
			/// </summary>
			public float				zOrder;

			public _cFaceInfo(t3DObject oObject, tFace oFace)
			{
				m_oObject				= oObject;
				m_oFace					= oFace;

				// Starts low so the first vertex replaces it: vertex heights 2, 5 and 3 give
				// zOrder 5. A face whose vertices are all below -99999 keeps -99999.
				zOrder					= -99999.0f;
				for (int i = 0; i < 3; i++)
				{	// 3 por tRect
					int iIndex			= oFace.GetVertexIndex(i);

					float z	= (float) oObject.pVertices[iIndex].z;
					if (z > zOrder)
						zOrder			= z;
				}
			}

			// Methods		
			public void Render(cGdRenderer oRenderer, c3dObject oOwnerObject, bool bWireframe)
			{	
				// The face's own material wins over the object's default, and the default is never
				// null here because the constructor filtered on it.
				tMaterial	oMaterial	= m_oFace.Material != null ? m_oFace.Material : m_oObject.DefaultMaterial;
				oRenderer.RenderState.ColorValue = c3dColor.ToRGB(oMaterial.Diffuse);

				// Optimal color handling...
				Color color;
				// When the renderer is set to use material object colours and finds one for the
				// owner, that colour replaces the diffuse colour just set.
				if (IRenderer.MustbeUseMaterialObjectColor()
				&&	oRenderer.GetMaterialObjectColor(oOwnerObject, out color))
					oRenderer.RenderState.Color	= color;

				cVtxRenderer	oVtxRenderer	= (cVtxRenderer) oRenderer.VertexRenderer;
				if (bWireframe)
				{
					// Wireframe draws a closed outline as a 4-vertex line strip: the three
					// corners, then the first corner again.
					oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.LineStrip, 4);

					int i;
					for (i = 0; i < 3; i++)
					{	// 3 por tRect
						int iIndex				= m_oFace.GetVertexIndex(i);
					
						oVtxRenderer.SendVertex2D(m_oObject.pVertices[iIndex]);
					}
					oVtxRenderer.SendVertex2D(m_oObject.pVertices[m_oFace.GetVertexIndex(0)]);

					oVtxRenderer.End();
				}
				else
				{
					// Filled mode sends the same three corners as one triangle.
					oVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Triangles, 3);

					for (int i = 0; i < 3; i++)
					{	// 3 por tRect
						int iIndex				= m_oFace.GetVertexIndex(i);

						oVtxRenderer.SendVertex2D(m_oObject.pVertices[iIndex]);
					}

					oVtxRenderer.End();
				}
			}
		};
	};

	/// <summary>
	/// Draws a mesh file by geometry type: points, indexed segments, or indexed triangles with
	/// their edges outlined.
	/// </summary>
	internal class cMeshFileRenderer : IObjectRenderer
	{
		// IObjectRenderer
		public void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters)
		{
			c3dMeshFile					ptrOwner		= (c3dMeshFile) theOwner;
			cMeshFile					ptrMeshFile		= (cMeshFile) theObject;

			cGdRenderer					ptrRenderer		= (cGdRenderer) oRenderer;
			cVtxRenderer				ptrVtxRenderer	= (cVtxRenderer) ptrRenderer.VertexRenderer;

			cMesh						oMesh			= ptrMeshFile.ObjectMesh;
			tPoint3D[]					pVertices		= oMesh.Vertices;
			int[]						pIndexes		= oMesh.Indexes;

			// The base colour comes from the owning c3dMeshFile, and a material object colour
			// overrides it when that is enabled and found.
			ptrRenderer.RenderState.ColorValue			= ptrOwner.Color;

			// Optimal color handling...
			Color color;
			if (IRenderer.MustbeUseMaterialObjectColor()
			&&	oRenderer.GetMaterialObjectColor(oOwnerObject, out color))
				ptrRenderer.RenderState.Color	= color;

			// An empty mesh returns here, after its colour has already been written to
			// RenderState.
			if (pVertices == null || pVertices.GetLength(0) <= 0)
				return;

			ptrVtxRenderer.DefineTexFactorScales(ptrOwner.GetWireframe(), 1.0f, 1, 1.0f, 1);

			int i, index, numVertices;
			switch (oMesh.GeometryType)
			{
			// Points are sent straight from the vertex array in order, NumVertices of them,
			// without using pIndexes.
			case eGeometryTypes.Point:
				{	ptrVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Points, numVertices = oMesh.NumVertices);

					for (i = 0; i < numVertices; i++ )
						ptrVtxRenderer.SendVertex(pVertices[i]);

					ptrVtxRenderer.End();
				};
				break;

			case eGeometryTypes.Line:
				{	int	numSegments		= oMesh.NumSegments;			
					ptrVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Lines, numSegments * 2);

					for (i = 0, index = 0; i < numSegments; i++, index += 2)
					{	
						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index]]);
						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+1]]);
					}

					ptrVtxRenderer.End();
				};
				break;

			// Any other geometry type is treated as triangles of three consecutive indexes, so
			// pIndexes needs 3 × NumTriangles entries.
			default:
				{	int	numTriangles = oMesh.NumTriangles;

					// Force the object color to Black if is drawn with lines.
					// Esta no es una solución óptima, mejor sería trabajar en 
					// un ambiente multitexturas para poder realizar una mezzcla de colores (incluído el de los materiales)
					if (ptrOwner.GetWireframe() == false)
					{
						ptrVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Triangles, numTriangles * 3);

						for (i = 0, index = 0; i < numTriangles; i++, index += 3)
						{	
							ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+0]]);
							ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+1]]);
							ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+2]]);
						}
						ptrVtxRenderer.End();

						// After the fill pass the colour value becomes 0 for the edge pass below.
						// In wireframe mode the fill is skipped and the edges keep the mesh
						// colour.
						ptrRenderer.RenderState.ColorValue				= 0;
					}

					// Each triangle yields three separate segments (six vertices): indexes 4, 7
					// and 9 give 4–7, 7–9 and 9–4, so shared edges are sent twice.
					ptrVtxRenderer.Begin(IVertexRenderer.ePrimitiveTypes.Lines, numTriangles * 6);

					for (i = 0, index = 0; i < numTriangles; i++, index += 3)
					{	
						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+0]]);
						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+1]]);

						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+1]]);
						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+2]]);

						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+2]]);
						ptrVtxRenderer.SendVertex(pVertices[pIndexes[index+0]]);
					}
					ptrVtxRenderer.End();
				}
				break;
			}
		}

		/// <summary>
		/// Before RenderObject, sets point size 3 for point meshes and line width 1 for every other
		/// type.
		/// </summary>
		public void PushDrawingState(IRenderer oRenderer, object theObject)
		{
			cMeshFile					ptrMeshFile		= (cMeshFile) theObject;

			cGdRenderer					ptrRenderer		= (cGdRenderer) oRenderer;

			cMesh						oMesh			= ptrMeshFile.ObjectMesh;
			switch (oMesh.GeometryType)
			{
			case eGeometryTypes.Point:
				ptrRenderer.RenderState.PointSize = 3.0f;
				break;

			case eGeometryTypes.Line:
				ptrRenderer.RenderState.LineWidth = 1.0f;
				break;

			default:
				ptrRenderer.RenderState.LineWidth = 1.0f;
				break;
			}
		}

		public void PopsDrawingState(IRenderer oRenderer, object theObject)
		{
			cMeshFile					ptrMeshFile		= (cMeshFile) theObject;

			cGdRenderer					ptrRenderer		= (cGdRenderer) oRenderer;

			cMesh						oMesh			= ptrMeshFile.ObjectMesh;
			eGeometryTypes				iGeometryType	= oMesh.GeometryType;

			// Only the point size is set back, to 1; the line width from PushDrawingState is
			// already 1.
			if (iGeometryType == eGeometryTypes.Point)
				ptrRenderer.RenderState.PointSize = 1.0f;
		}

		public void Dispose()
		{
		}
	};
}
