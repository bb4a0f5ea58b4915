using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer
{
	/// <summary>
	/// Base de los motores de dibujo de una ventana de mapa (GDI: cGdRenderer; OpenGL:
	/// cGlRenderer). Guarda la cámara, el modo de pasada y el estado de selección que comparten.
	/// </summary>
	public abstract class IRenderer : IDisposable
	{
		#region Shared state

		internal static eQualityRenderers QualityRenderer = 0;
		internal static eHardwareVendors HardwareVendor = eHardwareVendors.Generic;

		internal c3dCamera				m_oCamera = new c3dCamera();
		internal eRenderingPassModes	m_eRenderMode = eRenderingPassModes.All;
		internal FormWindowState		m_eWindowState = FormWindowState.Normal;
		internal int					m_bSelecting = 0;
		internal c3dObject				m_pSelObject;
		internal int[]					m_pSelFeatures;
		internal c3dFeatureFile			m_oCrrShapeFile;
		internal c3dWorkspace			m_oCrrWorkspace;

		public eRenderingPassModes RenderMode
		{
			get { return m_eRenderMode; }
			set { m_eRenderMode = value; }
		}

		public bool Selecting
		{
			get { return m_bSelecting != 0; }
		}

		public c3dCamera Camera
		{
			get { return m_oCamera; }
			set { m_oCamera = value; }
		}

		#endregion

		#region Static helpers

		/// <summary>Escribe un error del motor en la traza de depuración.</summary>
		internal static void TraceErrorFile(string sMessage)
		{
			System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString() + " " + sMessage);
		}

		internal static bool MustbeUseMaterialColor()
		{
			return QualityRenderer == 0;
		}

		internal static bool MustbeUseMaterialObjectColor()
		{
			return false;
		}

		/// <summary>Imagen de fondo liso de la talla dada.</summary>
		public static Image ToBackgroundImage(int width, int height, Color oBackColor)
		{
			Bitmap bmp = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
				g.Clear(oBackColor);
			return bmp;
		}

		/// <summary>Si un símbolo del tipo dado se dibuja en la pasada actual.</summary>
		internal static bool CheckRenderingMode(eSymbolTypes eSymbolType, eRenderingPassModes eRenderMode)
		{
			return eRenderMode != eRenderingPassModes.None;
		}

		/// <summary>Recurso de dibujo que un renderer guarda en los datos de usuario de un elemento.</summary>
		internal class _cRenderingInfo
		{
			public object Resource;
			public _cRenderingInfo(object oResource)
			{
				Resource = oResource;
			}
		}

		#endregion

		#region Common pipeline

		public virtual bool IsOGLImplementation()
		{
			return false;
		}

		public virtual bool GetMaterialObjectColor(c3dObject oOwnerObject, out Color oColor)
		{
			oColor = Color.Empty;
			return false;
		}

		/// <summary>Ajusta la vista a la ventana y guarda el estado de la ventana.</summary>
		internal void MyResetView(c3dWorkspace oWorkspace, FormWindowState eWindowState, int iViewportWidth, int iViewportHeight)
		{
			m_eWindowState = eWindowState;
			m_oCrrWorkspace = oWorkspace;
			ResetView(eWindowState, iViewportWidth, iViewportHeight);
		}

		/// <summary>Dibuja el workspace sobre g con una talla de ventana dada.</summary>
		internal void MyRenderScene(c3dWorkspace oWorkspace, System.Drawing.Graphics g, int width, int height, Color oBackColor)
		{
			Size oOldViewport = m_oCamera.m_oViewport;
			m_oCamera.m_oViewport = new Size(width, height);
			try
			{
				RenderScene(oWorkspace, g, oBackColor);
			}
			finally
			{
				m_oCamera.m_oViewport = oOldViewport;
			}
		}

		internal void MyDeleteContext()
		{
			DeleteContext();
		}

		internal bool MyPushDrawingState(cMapSymbol oSymbol, cElement oElement)
		{
			return PushDrawingState(oSymbol, oSymbol != null ? oSymbol.Type : eSymbolTypes.eSTPolygon, oElement);
		}

		internal bool MyPopsDrawingState(cMapSymbol oSymbol)
		{
			return PopsDrawingState(oSymbol, oSymbol != null ? oSymbol.Type : eSymbolTypes.eSTPolygon);
		}

		/// <summary>Libera el recurso de dibujo que un elemento guarda.</summary>
		internal bool DisposeElement(cElement oElement)
		{
			object oInfo = oElement != null ? oElement.GetUserData(typeof(_cRenderingInfo)) : null;
			return oInfo != null && DisposeResource(((_cRenderingInfo)oInfo).Resource);
		}

		public virtual void Dispose()
		{
			DeleteContext();
		}

		#endregion

		#region Abstract interface

		public abstract string Description { get; }
		public abstract object Device { get; }
		public abstract bool SkipBorderAtDrawToBitmap();
		public abstract bool CreateContext(Control oOwnerWindow, bool bMakeCurrent);
		public abstract bool IsBitmapContext();
		public abstract void DeleteContext();
		public abstract bool SupportsHwShadow();
		public abstract bool SupportsRendering3D();
		public abstract bool CanResolveZoffsetInOnePass();
		public abstract bool CanGeneralizeFrame(eGeometryTypes eGeometryType, cExtent oExtent);
		public abstract void ResetView(FormWindowState eWindowState, int iViewportWidth, int iViewportHeight);
		public abstract Image ToImage(c3dWorkspace oWorkspace, System.Drawing.Graphics g, int width, int height);
		public abstract IFont CreateFont(string sFontName, bool bBold, bool bItalic, bool bUnderline, bool bStrikeout, int iFontHeight, bool bLockedHeight);
		protected abstract cFonts Fonts { get; }
		public abstract ITexture CreateTexture(System.Drawing.Bitmap bmp, cExtent oExtent, ITexture.cTransparency oTransparency, float fFactorOkX, float fFactorOkY);
		public abstract string GetError();
		public abstract void LoadName(int iObjectID);
		public abstract void PushMatrix();
		public abstract void PopsMatrix();
		public abstract void Translate(float x, float y, float z);
		public abstract void Translate(double x, double y, double z);
		public abstract void Scale(float x, float y, float z);
		public abstract void Scale(double x, double y, double z);
		public abstract void Rotate(float angle, float x, float y, float z);
		public abstract void Rotate(double angle, double x, double y, double z);
		public abstract void MultMatrix(double[] matrix);
		public abstract double[] GetModelviewMatrix();
		public abstract double[] GetProjectionMatrix();
		public abstract float GetDepthBias();
		public abstract float GetDepthScale();
		public abstract void PushDrawingPassState(eGeometryTypes eGeometryType);
		public abstract void PopsDrawingPassState(eGeometryTypes eGeometryType);
		public abstract void SetEnableDepthTest(bool bEnable, bool bDrawingPassShadow);
		public abstract void RenderScene(c3dWorkspace oWorkspace, System.Drawing.Graphics g, Color oBackColor);
		public abstract void SwapBuffers();
		public abstract System.Drawing.Graphics DrawingSurface(System.Drawing.Graphics g);
		public abstract void RenderBounds(double xLow, double yLow, double xHigh, double yHigh, double zLow, double zHigh, Color oForeColor, bool bBlending);
		public abstract IObjectRenderer CreateObjectRenderer(Object theObject);
		public abstract IVertexRenderer VertexRenderer { get; }
		public abstract float[] ReadDepthComponent(int winX, int winY, int sizeX, int sizeY);
		public abstract bool UnProject(int winX, int winY, float zDepth, out tPoint3D pt);
		public abstract bool UnProject(int winX, int winY, out tPoint3D pt);
		public abstract bool UnProject(Rectangle oRectWND, c3dWorkspace oWorkspace, out tPoint3D pt);
		public abstract bool Project(double x, double y, double z, out Point winPT);
		public abstract bool Project(tPoint3D[] pPoints);
		public abstract UserControl GetControlInfo(out string pVendorName, out string pRendererName, out string pRendererVersion, out string[] pRendererCapabilities);
		public abstract IMemRecordset[] SelectElements(c3dWorkspace oWorkspace, c3dObject oSelObject, int[] pIdFeatures, Rectangle oSelectWND);
		public abstract c3dObject[] SelectObjects(c3dWorkspace oWorkspace, Rectangle oSelectWND);
		public abstract bool DisposeResource(object oResource);
		public abstract bool PushDrawingState(cMapSymbol oSymbol, eSymbolTypes eSymbolType, cElement oElement);
		public abstract bool PopsDrawingState(cMapSymbol oSymbol, eSymbolTypes eSymbolType);
		public abstract bool RenderElement(cElement oElement, cMapSymbol oSymbol, eSymbolTypes eSymbolType, bool bGeneralized, int iUseColor);

		#endregion
	}
}
