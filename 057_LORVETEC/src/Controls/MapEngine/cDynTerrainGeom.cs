using System;
using System.Drawing;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Base, abstract class for rendering a surface with the height map as vertex info.
	/// 
	/// The derived implementations of this class implement the render method,
	/// DoRender(), plus may need to override others for special needs.
	/// 
	/// </summary>

	abstract internal class cDynTerrainGeom : IDisposable
	{
		#region Const.
        /// <summary>
        /// Results of the IsVisible tests; AllVisible means fully inside, so callers can skip
        /// further culling.
        /// </summary>
        internal const int VT_Invisible		= 0;
        internal const int VT_Visible		= 1;
        internal const int VT_AllVisible	= 2;
		#endregion

		#region Class vars.

		protected cHeightFile m_oHgtFile;
		protected cExtent m_oVwExtent;
		protected float[] m_pZCoords;

		//The texture bits:
		protected cTextures m_oTextures;
		protected bool m_bHasTextures = false;

		//The real geom data:
		protected float m_fXstep = 1;
		protected float m_fYstep = 1;

		//Culling:
		private cMapSymbolPOL m_oSymbolPOL;
		protected cFrustum m_oFrustum;
		protected tPoint3D m_oEyePos;
		protected _FPlane[] m_cullPlanes;
		#endregion

		#region Protected Class utils.

		protected IVertexRenderer m_oVtxRenderer;
		protected IRenderer m_oRenderer;
		#endregion

		#region Structs.

		protected class _FPlane
		{
			public float x;
			public float y;
			public float z;
			public float w;

			public _FPlane()
			{
			}

			public _FPlane(float a, float b, float c, float d)
			{
					x = a;  y = b;  z = c;  w = d;
			}

			public void Set(tPoint3D pt, tPoint3D n)
			{
				x = (float)n.x; 
				y = (float)n.y; 
				z = (float)n.z;
				// Plane in the form n·p + w = 0 through pt. Distance is signed, positive on the
				// side the normal points to.
				w = -(float)n.DotProduct(pt);
			}

			public void Set(float a, float b, float c, float d)
			{
				x = a;  y = b;  z = c;  w = d;
			}

			public float Distance(tPoint3D p)
			{ 
				return (Dot (p) + w);
			}

			public float Dot (tPoint3D rhs)
			{
				return (float)(x * rhs.x + y * rhs.y + z * rhs.z);
			}
		}
		#endregion

		#region Public interface
		///<summary>
		/// Contructor.
		/// Parameters:
		///		oHgtFile.- the tile of (potentially) many from a terrain.
		///		oTextures.- the textures for this tile.
		///		oVwExtent.- the geographic extent of the tile relative to the terrain;
		///		the terrain is drawn by pieces (tiles);
		///</summary>
		public cDynTerrainGeom(cExtent oVwExtent, cHeightFile oHgtFile, cTextures oTextures)
		{
			m_oHgtFile = oHgtFile;
			m_pZCoords = oHgtFile.zCoords;
			m_oVwExtent = oVwExtent;
			// Cells per tile are zCols-1 by zRows-1. For example, 65 columns over a width of 640
			// gives a step of 10. A grid with a single column or row divides by zero.
			m_fXstep = (float)(oVwExtent.GetWidth ()/(oHgtFile.zCols - 1));
			m_fYstep = (float)(oVwExtent.GetHeight()/(oHgtFile.zRows - 1));
			m_cullPlanes = new _FPlane[6];

			//needed when the frustum is absent, render a simple fill.
			for (int i = 0; i < 6; i++)
			{
				// These start as zero planes, so Distance is always 0 and every point counts as
				// visible until a frustum is set.
				m_cullPlanes[i] = new _FPlane();
			}

			SetTextureParameters (oTextures);
			//Either the standard texture or a POL:
			m_oSymbolPOL = new cMapSymbolPOL ();
			m_oSymbolPOL.Style = 1;
			m_oSymbolPOL.OutlineColor = (ColorTranslator.ToWin32 (Color.FromArgb (150, 150, 150)));
		}

		///<summary>
		///Destructor.
		///</summary>
		~cDynTerrainGeom()
		{
			// The finalizer only drops references; no native resources are released here.
			Dispose();
		}

		/// <summary>
		/// Destructor.
		/// Same as the owner, explicit call.
		/// </summary>
		public virtual void Dispose()
		{
			m_oHgtFile = null;
			m_pZCoords = null;
			m_oTextures = null;
			m_oVwExtent = null;
		}

		/// <summary>
		/// Renders the tile geometry; implemented by the derived classes.
		/// </summary>
		public abstract void DoRender();

		///<summary>
		/// This is the callback from the owner; handles a drawing
		/// logic to avoid rendering while off the view frustum:
		///</summary>
		public virtual void RenderObject(IRenderer oRenderer, cFrustum oFrustum, tPoint3D oEyePos)
		{
			// Tiles outside the frustum return early, before the renderer or culling planes are
			// touched.
			if (!oFrustum.Overlaps (m_oVwExtent))
			{
				//Nothing to do here, off the view frustum.
				return;
			}

			//Probably the first use:
			if (m_oVtxRenderer == null)
			{
				m_oVtxRenderer = oRenderer.VertexRenderer;
			}
			if (m_oVtxRenderer == null)
			{
				return;
			}

			//Living just for this render call.
			m_oFrustum = oFrustum;
			m_oEyePos = oEyePos;
			m_oRenderer = oRenderer;

			cPlane[] bplanes = oFrustum.GetBoundPlanes ();
			for (int i = 0; i < 6; i++)
			{
				// Normals are negated so that a positive distance means outside the frustum, which
				// matches the IsVisible tests.
				m_cullPlanes[i].Set (
					-(float)(bplanes[i].Normal.x),
					-(float)(bplanes[i].Normal.y),
					-(float)(bplanes[i].Normal.z),
					(float)(bplanes[i].Distance)
				);
			}

			// Push and Pop must stay paired; DoRender runs in grid units because of the
			// translate/scale set up in PushDrawingState.
			PushDrawingState (oRenderer);
			this.DoRender ();
			PopsDrawingState (oRenderer);

			// The renderer reference is cleared, so SendTexVertex can only be used from inside
			// DoRender.
			m_oRenderer = null;
		}

		/// <summary>
		/// Override to make a more complex renderer.
		/// </summary>
		protected virtual void PushDrawingState(IRenderer oRenderer)
		{
			oRenderer.PushMatrix ();
			oRenderer.Translate ((float)m_oVwExtent.xLow, (float)m_oVwExtent.yLow, 0f);
			// After this scale, grid indices ix and iy map directly to world positions: xLow +
			// ix*Xstep.
			oRenderer.Scale (m_fXstep, m_fYstep, 1f);

			if (m_bHasTextures)
			{
				m_oTextures.PushDrawingState ();
			}
			else
			{
				oRenderer.MyPushDrawingState (m_oSymbolPOL, null);
			}
		}

		/// <summary>
		/// Override it as the above.
		/// </summary>
		protected virtual void PopsDrawingState(IRenderer oRenderer)
		{
			if (m_bHasTextures)
			{
				m_oTextures.PopsDrawingState ();
			}
			else
			{
				oRenderer.MyPopsDrawingState (m_oSymbolPOL);
			}
			oRenderer.PopsMatrix ();
		}

		/// <summary>
		///  Set the texture definitions.
		/// </summary>
		public void SetTextureParameters(cTextures oTextures)
		{
			m_oTextures = oTextures;
			m_bHasTextures = (
					m_oTextures != null &&
					m_oTextures.pTextures != null &&
					m_oTextures.pTextures.GetLength (0) > 0
				);
			if (m_bHasTextures)
			{
				// Texture ranges depend on the grid size, so m_oHgtFile must already be set before
				// this is called, as the constructor does.
				m_oTextures.AssignXYranges (m_oHgtFile.zCols, m_oHgtFile.zRows);
			}
		}

		/// <summary>
		/// Sends the texture coordinates and the geom vertex.
		/// </summary>
		protected void SendTexVertex (int ix, int iy)
		{
			// texture first
			float tx, ty;
			if (m_bHasTextures && m_oTextures.GetTexPosition (ix, iy, out tx, out ty))
			{
				m_oVtxRenderer.SendTexPosition (tx, ty);
			}
			
			//Flatten the terrain when rendering in forced 2D.
			m_oVtxRenderer.SendVertex (
				(float)ix, 
				(float)iy, 
				m_oRenderer.m_oCamera.m_bForced2D ?
					0.0f :
					m_pZCoords[ix * m_oHgtFile.zRows + iy]
				);
		}

		/// <summary>
		/// Whether or not the grid size (iColumns x iRows) is square
		/// with a side of a power of 2 plus one.
		/// </summary>
		public static bool IsValidForLOD(int iColumns, int iRows)
		{
			// For example, 129 columns gives log2(128) = 7 and a size of 129, which is valid. 130
			// also gives level 7, but the size check then rejects it.
			int iMaxLevel = vt_log2(iColumns - 1);
			int col_size = (1 << iMaxLevel) + 1;
			if (iColumns != col_size || iRows != col_size) return false;
			return true;
		}

		///<summary>
		/// whether or not point is within the bounding frustum;
		/// the point *may* be a vertex on a quad tree cell;
		///</summary>
		protected int IsVisible(tPoint3D point)
		{ 
			// Only the first four planes (the sides) are tested; the near and far planes are
			// ignored.
			for (int p = 0; p < 4; p++)
			{
				if (m_cullPlanes[p].Distance (point) > 0)
				{
					return VT_Invisible;
				}
			}

			return VT_Visible;
		}

		/// <summary>
		/// whether or not a triangle is within the bounding frustum;
		/// the Tolerance value widens or narrows the test.
		/// </summary>
		protected int IsVisible(tPoint3D point0, tPoint3D point1, tPoint3D point2, float fTolerance)
		{
			int v0 = 0;
			int v1 = 0;
			int v2 = 0;
			{
				float fDistance;
				for (int p = 0; p < 4; p++)
				{
					fDistance = m_cullPlanes[p].Distance(point0);
					if (fDistance > fTolerance) 
						v0 |= (1 << p); 

					fDistance = m_cullPlanes[p].Distance(point1);
					if (fDistance > fTolerance) 
						v1 |= (1 << p); 

					fDistance = m_cullPlanes[p].Distance(point2);
					if (fDistance > fTolerance) 
						v2 |= (1 << p); 
				}
			}

			// Each bit marks the plane a vertex lies outside of. The triangle is invisible only
			// when all three vertices are outside the same plane.
			if ((v0 | v1 | v2) == 0)
				return VT_AllVisible;
			else if (!(v0 == 0 || v1 == 0 || v2 == 0))
			{
				if ((v0 & v1 & v2) != 0)
					return VT_Invisible;
				else
					return VT_Visible;
			}
			else
				return VT_Visible;
		}

		///<summary>
		/// whether or not a triangle is within the bounding frustum;
		///</summary>
		protected int IsVisible(tPoint3D point0, tPoint3D point1, tPoint3D point2)
		{ 
			return IsVisible (point0, point1, point2, 0f);
		}

		/// <summary>
		/// whether or not a point is inside the view frustum's radii;
		/// the point would a bounding volume with respect to a geometry;
		///
		/// VT_AllVisible	=2, inside the cull sphere;
		/// VT_Visible		=1, partially inside the cull sphere;
		/// VT_Invisible	=0, omitted (clipped);
		/// </summary>
		protected int IsVisible(tPoint3D point, float radius)
		{
			int c = 0;
			for (int p = 0; p < 4; p++)
			{
				float f = m_cullPlanes[p].Distance (point);
				// A sphere entirely outside any plane is rejected. The bits mark planes it lies
				// fully inside, and all four bits (15) means AllVisible.
				if (f > radius)
				{
					return VT_Invisible;
				}

				if (f < -radius)
				{
					c |= (1 << p);
				}
			}
			if (c != 15)
			{
				return VT_Visible;
			}
			return VT_AllVisible;
		}

		/// <summary>
		///  whether or not the wrapping sphere is inside the view frustum
		/// </summary>
		protected int IsVisible(cEllipse sphere)
		{
			return (IsVisible(sphere.Center, (float)sphere.Rad));
		}

		///<summary>
		///Log base 2 integer.
		///</summary>
		protected static int vt_log2(int n)
		{
			int l = n;
			int r = 0;
			// Floors the result: vt_log2(5) = 2, and 0 or negative input gives 0.
			while (l > 1)
			{
				l >>= 1;
				r++;
			}

			return r;
		}
		#endregion
	}
}
