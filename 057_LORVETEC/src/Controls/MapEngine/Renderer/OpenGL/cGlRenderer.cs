using System;
using LORVETEC.Controls.MapEngine.Renderer.GDI;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
	/// <summary>
	/// The OpenGL renderer. WGL (OpenGL on a Windows device context) has no counterpart on this
	/// platform, so this renderer draws through the GDI renderer and reports itself as no OpenGL
	/// implementation: the OpenGL-only paths (IsOGLImplementation) are never taken.
	/// </summary>
	internal class cGlRenderer : cGdRenderer
	{
		private bool m_bBitmapContext;

		public cGlRenderer() : this(false, false)
		{
		}

		/// <summary>bBitmapContext: renders into a bitmap; bSharedLists is kept for the callers.</summary>
		public cGlRenderer(bool bBitmapContext, bool bSharedLists)
		{
			m_bBitmapContext = bBitmapContext;
		}

		public override string Description
		{
			get { return "OpenGL (GDI)"; }
		}

		public override bool IsBitmapContext()
		{
			return m_bBitmapContext || base.IsBitmapContext();
		}

		/// <summary>There is no rendering context to make current: true while the renderer can draw.</summary>
		public bool MakeCurrent(bool bCurrent)
		{
			return true;
		}

		/// <summary>Depth offset of a layer's polygons; GDI draws in layer order, so nothing to set.</summary>
		internal void SetZPolygonOffset(c3dFeatureFile oFeatureFile, int ixObject)
		{
		}

		/// <summary>No OpenGL resources are held, so there is nothing left to free.</summary>
		internal static void MyDisposeDisposeFinalResources(bool bCurrentRC)
		{
		}
	}
}
