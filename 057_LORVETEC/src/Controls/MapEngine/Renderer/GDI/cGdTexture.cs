using System;
using System.Drawing;
using System.Drawing.Imaging;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
	/// <summary>
	/// A texture of the GDI renderer: a bitmap (its transparency applied) drawn into its extent
	/// through the renderer's world transform.
	/// </summary>
	internal class cGdTexture : ITexture
	{
		private Bitmap m_oBitmap;

		public cGdTexture(IRenderer oRenderer, Bitmap bmp, cExtent oExtent, cTransparency oTransparency, float fFactorOkX, float fFactorOkY)
			: base(oRenderer)
		{
			m_oBitmap = bmp;
			m_iXsize = bmp.Width;
			m_iYsize = bmp.Height;
			Extent = oExtent.Clone();
			FactorOkX = fFactorOkX;
			FactorOkY = fFactorOkY;
			m_oTransparency = oTransparency != null ? oTransparency : new cTransparency();
			m_oTransparency.UpdateTransparency(ref m_oBitmap);
			m_oTransparency.OnChanged += new cTransparency.ChangedEventHandler(OnTransparencyChanged);
		}

		private void OnTransparencyChanged(object oInitContext, cTransparency oTransparency)
		{
			if (m_oBitmap != null)
				oTransparency.UpdateTransparency(ref m_oBitmap);
		}

		public override void Dispose()
		{
			if (m_oBitmap != null)
			{
				m_oTransparency.OnChanged -= new cTransparency.ChangedEventHandler(OnTransparencyChanged);
				m_oBitmap.Dispose();
				m_oBitmap = null;
			}
		}

		public override void PushDrawingState(bool bFirstTexture)
		{
		}

		public override void PopsDrawingState(bool bLastTexture)
		{
		}

		public override void RenderObject(c3dObject oOwnerObject, bool bDoublesided)
		{
			RenderRegion(oOwnerObject, 0, 0, Extent.GetWidth(), Extent.GetHeight());
		}

		/// <summary>Draws the part of the texture over (xLow + xoff, yLow + yoff, width, height).</summary>
		public override void RenderRegion(c3dObject oOwnerObject, double xoff, double yoff, double width, double height)
		{
			cGdRenderer oRenderer = m_oRenderer as cGdRenderer;
			if (m_oBitmap == null || oRenderer == null || oRenderer.MyDevice == null || Extent.GetWidth() <= 0 || Extent.GetHeight() <= 0)
				return;

			double sx = m_iXsize * FactorOkX / Extent.GetWidth();
			double sy = m_iYsize * FactorOkY / Extent.GetHeight();
			// Bitmap rows run from the top; the extent's y from the bottom.
			RectangleF oSource = new RectangleF((float)(xoff * sx), (float)(m_iYsize * FactorOkY - (yoff + height) * sy), (float)(width * sx), (float)(height * sy));

			double x0 = Extent.xLow + xoff, y0 = Extent.yLow + yoff;
			PointF[] pDest = new PointF[] {
				oRenderer.ToGdiPoint(x0, y0 + height),
				oRenderer.ToGdiPoint(x0 + width, y0 + height),
				oRenderer.ToGdiPoint(x0, y0) };

			if (Wireframe)
			{
				oRenderer.MyDevice.DrawPolygon(oRenderer.RenderState.Pencil, oRenderer.ToGdiPoint(x0, y0, x0 + width, y0 + height));
				return;
			}
			// libgdiplus draws nothing for a parallelogram under a world transform: the corners go
			// to device pixels first, and are drawn with no transform.
			System.Drawing.Drawing2D.Matrix oTransform = oRenderer.MyDevice.Transform;
			oTransform.TransformPoints(pDest);
			oRenderer.MyDevice.ResetTransform();
			oRenderer.MyDevice.DrawImage(m_oBitmap, pDest, oSource, GraphicsUnit.Pixel);
			oRenderer.MyDevice.Transform = oTransform;
		}

		public override bool IsCompatible(IRenderer oRenderer)
		{
			return oRenderer is cGdRenderer;
		}
	}
}
