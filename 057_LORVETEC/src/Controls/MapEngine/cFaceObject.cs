using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// A model or picture read from a file, shared by every object and symbol that shows it
	/// (cFaceObjects counts the references). A picture (an image file) has a Transparency and its
	/// textures, laid centred on the origin one unit a pixel; a model has its Model, read by the
	/// IFaceReader registered for the file's extension. Either is drawn at a position, rotation
	/// and scale.
	/// </summary>
	internal class cFaceObject : IDisposable
	{
		/// <summary>Readers of model files by extension (".3ds"...); none is registered by default.</summary>
		internal static readonly Dictionary<string, IFaceReader> Readers = new Dictionary<string, IFaceReader>(StringComparer.OrdinalIgnoreCase);

		private static readonly string[] ms_pImageExtensions = { ".bmp", ".jpg", ".jpeg", ".png", ".gif", ".tif", ".tiff" };

		public int NumReferences = 0;
		public bool ForceRepeatTexture = false;

		private string m_sSourceName;
		private t3DModel m_oModel;
		private ITexture.cTransparency m_oTransparency;
		private Bitmap m_oPicture;
		private cExtent m_oExtent = new cExtent(true);
		private _cTexturesList m_oTexturesList = new _cTexturesList();
		private IRenderer m_oPreparedRenderer;
		private IObjectRenderer m_oModelRenderer;

		public cFaceObject(string sSourceName)
		{
			m_sSourceName = sSourceName;
			string sExtension = Path.GetExtension(sSourceName);
			if (Array.IndexOf(ms_pImageExtensions, sExtension.ToLower()) >= 0)
			{
				m_oPicture = new Bitmap(sSourceName);
				m_oTransparency = new ITexture.cTransparency();
				m_oExtent = new cExtent(-m_oPicture.Width / 2.0, -m_oPicture.Height / 2.0, m_oPicture.Width / 2.0, m_oPicture.Height / 2.0);
			}
			else if (Readers.ContainsKey(sExtension))
			{
				m_oModel = Readers[sExtension].ReadFile(sSourceName);
				if (m_oModel != null)
					m_oExtent = m_oModel.CalculateExtent();
			}
		}

		public string SourceName { get { return m_sSourceName; } }
		public t3DModel Model { get { return m_oModel; } }
		public ITexture.cTransparency Transparency { get { return m_oTransparency; } }
		public cExtent Extent { get { return m_oExtent; } }

		/// <summary>The picture's textures, one set a frame of an animated picture.</summary>
		public _cTexturesList TexturesList { get { return m_oTexturesList; } }

		/// <summary>Builds the picture's textures (or the model's renderer) for oRenderer, once.</summary>
		public void PrepareRenderer(IRenderer oRenderer)
		{
			if (m_oPreparedRenderer == oRenderer)
				return;
			DisposeResources(false);
			m_oPreparedRenderer = oRenderer;
			if (m_oPicture != null)
			{
				int iFrames = 1;
				System.Drawing.Imaging.FrameDimension oTime = System.Drawing.Imaging.FrameDimension.Time;
				try { iFrames = Math.Max(1, m_oPicture.GetFrameCount(oTime)); }
				catch (Exception) { }
				for (int i = 0; i < iFrames; i++)
				{
					if (iFrames > 1) m_oPicture.SelectActiveFrame(oTime, i);
					using (Bitmap oFrame = new Bitmap(m_oPicture))
						m_oTexturesList.Add(oRenderer.CreateTextures(oFrame, m_oExtent, m_oTransparency, false));
				}
			}
			else if (m_oModel != null)
				m_oModelRenderer = oRenderer.CreateObjectRenderer(this);
		}

		public void PushDrawingState(IRenderer oRenderer)
		{
			if (m_oTexturesList.Current != null) m_oTexturesList.Current.PushDrawingState();
			else if (m_oModelRenderer != null) m_oModelRenderer.PushDrawingState(oRenderer, this);
		}

		public void PopsDrawingState(IRenderer oRenderer)
		{
			if (m_oTexturesList.Current != null) m_oTexturesList.Current.PopsDrawingState();
			else if (m_oModelRenderer != null) m_oModelRenderer.PopsDrawingState(oRenderer, this);
		}

		/// <summary>Draws at oPosition, turned by oRotation (degrees) and scaled by oScale; bAnimateTexture steps to the next frame.</summary>
		public void Render(IRenderer oRenderer, c3dObject oOwnerObject, tPoint3D oPosition, tPoint3D oRotation, tPoint3D oScale,
			bool bWireframe, bool bForceDoubleSided, bool bAnimateTexture)
		{
			PrepareRenderer(oRenderer);
			if (m_oModelRenderer != null)
			{
				m_oModelRenderer.RenderObject(oRenderer, oOwnerObject, oRenderer.m_oCamera, m_oExtent, oOwnerObject, this,
					new object[] { oPosition, oRotation, oScale, bWireframe, bForceDoubleSided });
				return;
			}
			cTextures oTextures = m_oTexturesList.Current;
			if (oTextures == null)
				return;
			oRenderer.PushMatrix();
			oRenderer.Translate(oPosition.x, oPosition.y, oPosition.z);
			if (oRotation.z != 0 && oRotation.z != -9999)
				oRenderer.Rotate(oRotation.z, 0.0, 0.0, 1.0);
			oRenderer.Scale(oScale.x, oScale.y, oScale.z);
			foreach (ITexture oTexture in oTextures.pTextures)
			{
				oTexture.Wireframe = bWireframe;
				oTexture.RenderObject(oOwnerObject, bForceDoubleSided);
			}
			oRenderer.PopsMatrix();
			if (bAnimateTexture)
				m_oTexturesList.MoveNext();
		}

		/// <summary>Frees the renderer resources; bAll frees the picture too.</summary>
		public void DisposeResources(bool bAll)
		{
			foreach (cTextures oTextures in m_oTexturesList)
				oTextures.Dispose();
			m_oTexturesList.Clear();
			if (m_oModelRenderer != null)
			{
				m_oModelRenderer.Dispose();
				m_oModelRenderer = null;
			}
			m_oPreparedRenderer = null;
			if (bAll && m_oPicture != null)
			{
				m_oPicture.Dispose();
				m_oPicture = null;
			}
		}

		public void Dispose()
		{
			DisposeResources(true);
		}

		internal class _cTexturesList : List<cTextures>
		{
			private int m_iCurrent = 0;

			public cTextures Current
			{
				get { return Count > 0 ? this[m_iCurrent % Count] : null; }
			}

			public void MoveNext()
			{
				if (Count > 0) m_iCurrent = (m_iCurrent + 1) % Count;
			}
		}
	}

	/// <summary>A 3D model: its objects, each a triangle mesh with its materials.</summary>
	internal class t3DModel
	{
		public List<t3DObject> Objects = new List<t3DObject>();
		public List<tMaterial> Materials = new List<tMaterial>();

		public cExtent CalculateExtent()
		{
			cExtent oExtent = new cExtent(true);
			foreach (t3DObject oObject in Objects)
				if (oObject.pVertices != null)
					foreach (tPoint3D pt in oObject.pVertices)
						oExtent.Add(pt);
			return oExtent;
		}
	}

	internal class t3DObject
	{
		public string Name;
		public tPoint3D[] pVertices;
		public tPoint3D[] pNormals;
		public tPoint2F[] pTexVertices;
		public tFace[] pFaces;
		public tMaterial DefaultMaterial;

		public int NumberOfFaces
		{
			get { return pFaces != null ? pFaces.Length : 0; }
		}
	}

	/// <summary>A triangle: three vertex indexes into its object's pVertices, and its material (null: the object's).</summary>
	internal struct tFace
	{
		public int v0, v1, v2;
		public tMaterial Material;
		public bool SmoothNormal;

		public int GetVertexIndex(int i)
		{
			return i == 0 ? v0 : (i == 1 ? v1 : v2);
		}

		public tPoint3D CalculateNormal(t3DObject oObject)
		{
			tPoint3D a = oObject.pVertices[v0], b = oObject.pVertices[v1], c = oObject.pVertices[v2];
			double ux = b.x - a.x, uy = b.y - a.y, uz = b.z - a.z;
			double vx = c.x - a.x, vy = c.y - a.y, vz = c.z - a.z;
			double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
			double len = Math.Sqrt(nx * nx + ny * ny + nz * nz);
			if (len > 0) { nx /= len; ny /= len; nz /= len; }
			return new tPoint3D(nx, ny, nz);
		}
	}

	internal class tMaterial
	{
		public string Name;
		/// <summary>RGBA, 0..1.</summary>
		public float[] Diffuse = new float[] { 0.8f, 0.8f, 0.8f, 1.0f };
		public ITexture Texture;
		public bool DoubleSided;

		public bool HasTransparency
		{
			get { return Diffuse[3] < 1.0f; }
		}
	}
}
