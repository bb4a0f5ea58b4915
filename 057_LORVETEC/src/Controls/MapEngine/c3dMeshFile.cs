/*
 * Shows a mesh file as a workspace object. Open loads the file, takes its extent, moves mesh and
 * extent into workspace coordinates and clears the init flags. The first PushDrawingState creates
 * an object renderer from the active renderer, which Render and PopsDrawingState then reuse.
 * CloseSourceName disposes that renderer and the mesh. Color is the only value this class adds to
 * serialization.
 */
using System;
using System.IO;
using System.Xml;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Objeto 3D de un fichero de malla (cMeshFile): puntos, segmentos o triángulos en un color,
	/// rellenos o en alambre; los dibuja el renderizador de mallas del motor.
	/// </summary>
	[Serializable]
	public class c3dMeshFile : c3dObject
	{
		internal cMeshFile m_oMeshFile;
		private IObjectRenderer m_oObRenderer;

		public int Color = 0x808080;

		public c3dMeshFile()
		{
		}

		public c3dMeshFile(c3dMeshFile oObject) : base(oObject)
		{
		}

		public override void Serialize(c3dObject oObject)
		{
			base.Serialize(oObject);
			Color = ((c3dMeshFile)oObject).Color;
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			// Passing false keeps the header element open so the Color attribute can still be
			// written into it.
			base.Serialize(oXwriter, false);
			oXwriter.WriteAttributeString("Color", Color.ToString());
			if (bCloseHdrElement)
				oXwriter.WriteEndElement();
		}

		public override void Serialize(XmlTextReader oXreader)
		{
			base.Serialize(oXreader);
			string sValue = oXreader.GetAttribute("Color");
			// A missing or empty attribute keeps the current Color (0x808080 by default); a
			// non-numeric value makes Convert.ToInt32 throw.
			if (sValue != null && sValue.Length > 0)
				Color = Convert.ToInt32(sValue);
		}

		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			// If the same source is already open this way, it returns true without reloading.
			if (!this.NeedOpenSourceName(sSourceName, bReadOnly)) return true;

			// Releases any previous mesh and object renderer before replacing them.
			this.Close();
			try
			{
				m_oMeshFile = new cMeshFile(sSourceName);
				if (!m_oMeshFile.IsOpen()) return false;
				if (this.Name.Length <= 0) this.Name = Path.GetFileNameWithoutExtension(sSourceName);
				m_oExtent = m_oMeshFile.GetExtent();
				m_oExtent.VerifyNoNull(1, false);
				// La malla y su extensión pasan juntas a coordenadas del workspace.
				if (ExecuteTransform(oWorkspace, m_oExtent, true))
					m_oWorkspace.ApplyTransform(SRS, m_oMeshFile);
				m_eInitFlags &= ~eObjectFlags.InitExtent;
				m_eInitFlags &= ~eObjectFlags.InitError;
				return base.Open(sSourceName, true, oWorkspace);
			}
			catch (Exception)
			{
				return false;
			}
		}

		protected override bool CloseSourceName()
		{
			if (m_oObRenderer != null)
			{
				m_oObRenderer.Dispose();
				m_oObRenderer = null;
			}
			if (m_oMeshFile != null)
			{
				m_oMeshFile.Dispose();
				m_oMeshFile = null;
			}
			return base.CloseSourceName();
		}

		public override bool IsOpen()
		{
			return m_oMeshFile != null && m_oMeshFile.IsOpen();
		}

		public override bool Is3D()
		{
			return m_oMeshFile != null && m_oMeshFile.Is3D();
		}

		protected override bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera)
		{
			eRenderingPassModes eRendMode = oRenderer.RenderMode;
			// A mesh that is not 3D, or any mesh under a camera forced to 2D, draws only in the
			// Polygons2D pass; a 3D mesh under a 3D camera draws only in Polygons3D. The All mode
			// accepts both.
			return eRendMode == eRenderingPassModes.All
				|| eRendMode == (oCamera.m_bForced2D || !Is3D() ? eRenderingPassModes.Polygons2D : eRenderingPassModes.Polygons3D);
		}

		protected override void PushDrawingState(IRenderer oRenderer, c3dCamera oCamera, int ixObject)
		{
			// The object renderer is built lazily because it depends on the renderer doing the
			// drawing.
			if (m_oObRenderer == null && m_oMeshFile != null)
				m_oObRenderer = oRenderer.CreateObjectRenderer(m_oMeshFile);
			if (m_oObRenderer != null)
				m_oObRenderer.PushDrawingState(oRenderer, m_oMeshFile);
		}

		protected override void Render(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll)
		{
			// If no object renderer could be created, nothing is drawn.
			if (m_oObRenderer != null)
				m_oObRenderer.RenderObject(oRenderer, this, oCamera, oFullExtent, this, m_oMeshFile, null);
		}

		protected override void PopsDrawingState(IRenderer oRenderer)
		{
			if (m_oObRenderer != null)
				m_oObRenderer.PopsDrawingState(oRenderer, m_oMeshFile);
		}
	}
}
