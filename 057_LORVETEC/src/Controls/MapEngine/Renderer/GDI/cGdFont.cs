/*
 * Draws map text labels through GDI+ using a System.Drawing font and a shared StringFormat. Render
 * first saves and adjusts the renderer's brush, text hint and polygon stipple, then sets alignment
 * from the symbol, and draws the string either in device space (locked height) or through a
 * translate/rotate/scale transform pushed on the renderer's matrix stack. It may then draw a
 * leader line from the anchor to the offset position, and finally restores the saved state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
	[Serializable()]
	internal class cGdFont : cMyFont
	{

		private System.Drawing.Font m_oFont;
		/// <summary>
		/// Reused by every Render call; each call overwrites its Alignment and LineAlignment.
		/// </summary>
		StringFormat m_oStringFormat = new StringFormat(StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoClip);
		protected bool m_bLockedHeight;

		public cGdFont(string sFaceName, bool bBold, bool bItalic, bool bUnderline, bool bStrikeout, int iFontHeight, bool bLockedHeight)
		{
			FontStyle e = FontStyle.Regular;
			float z = 10.0f;
			if (bBold) e |= FontStyle.Bold;
			if (bItalic) e |= FontStyle.Italic;
			if (bUnderline) e |= FontStyle.Underline;
			if (bStrikeout) e |= FontStyle.Strikeout;
			this.m_bLockedHeight = bLockedHeight;
			// The font is always built at 10 points, so the on-screen size comes from the
			// renderer's scale transform, not from the font itself.
			m_oFont = new System.Drawing.Font(sFaceName, z, e, GraphicsUnit.Point, 1, false);
		}

		public override void Dispose()
		{
			if (m_oFont != null)
			{
				m_oFont.Dispose();
				m_oFont = null;
			}
			base.Dispose();
		}

		/// <summary>
		/// Drawing goes through DrawString in Render, so there is no per-character drawing here.
		/// </summary>
		protected override void RenderChar(IRenderer oRenderer, byte iAsciiCode)
		{
			return;
		}

		public override void Render(IRenderer oRenderer, cElement oElement, string sText, cMapSymbolTXT oSymbol, tPoint3D oOrigin, tPoint3D oOffset, eAlignmentTypes eUseAlignment, double dRotation, double dHeight)
		{
			tPoint3D oOriginOffset = oOrigin + oOffset;
			c3dCamera oCamera = oRenderer.m_oCamera;
			cGdRenderer oGdRenderer = (cGdRenderer)oRenderer;
			System.Drawing.Graphics oDevice = oGdRenderer.MyDevice;
			if (dHeight > 10000)
				dHeight = 2500;

			System.Drawing.Brush oOldBrush = oGdRenderer.RenderState.Brush;

			// A solid brush is left in place and never restored, while a texture brush is cleared
			// for the text and restored at the end.
			if (oOldBrush != null && oOldBrush is SolidBrush)
				oOldBrush = null;
			else if (oOldBrush != null && oOldBrush is TextureBrush)
				oGdRenderer.RenderState.Brush = null;

			System.Drawing.Text.TextRenderingHint ttr = oDevice.TextRenderingHint;
			// Selection passes and material-color mode use 1-bit text without anti-aliasing.
			if (!oRenderer.Selecting && !IRenderer.MustbeUseMaterialColor())
			{
				switch ((int)IRenderer.QualityRenderer)
				{
					case (int)eQualityRenderers.Fastest:
						oDevice.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
						break;
					case (int)eQualityRenderers.Normal:
						oDevice.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
						break;
					case (int)eQualityRenderers.Highest:
						oDevice.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
						break;
				}
			}
			else
				oDevice.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;

			bool bPolyStipple = oGdRenderer.RenderState.EnablePolygonStipple;
			if (bPolyStipple)
				oGdRenderer.RenderState.EnablePolygonStipple = false;


			// Example: with dHeight 5 and m_fPointSize 4, fSize is 8*5/4 = 10, then 0.2 in a
			// bitmap context or 1 otherwise; a non-positive dHeight counts as 10.
			float fSize = (float)((8 * (dHeight > 0 ? dHeight : 10) / this.m_fPointSize));
			if (fSize <= 0)
				fSize = 1;

			if (oRenderer.IsBitmapContext())
				fSize = fSize / 50;
			else
				fSize = fSize / 10;

			// An alignment of -1 means "use the symbol's own alignment".
			cMyFont.CalculateJustify(eUseAlignment != (eAlignmentTypes)(-1) ? eUseAlignment : oSymbol.Alignment, out m_enumJustifyX, out m_enumJustifyY);
			switch (m_enumJustifyX)
			{
				case eTokensTTF.tBEGIN:
					m_oStringFormat.Alignment = StringAlignment.Near;
					break;
				case eTokensTTF.tMIDDLE:
					m_oStringFormat.Alignment = StringAlignment.Center;
					break;
				case eTokensTTF.tEND:
					m_oStringFormat.Alignment = StringAlignment.Far;
					break;
			}
			switch (m_enumJustifyY)
			{
				case eTokensTTF.tBEGIN:
					m_oStringFormat.LineAlignment = StringAlignment.Near;
					break;
				case eTokensTTF.tMIDDLE:
					m_oStringFormat.LineAlignment = StringAlignment.Center;
					break;
				case eTokensTTF.tEND:
					m_oStringFormat.LineAlignment = StringAlignment.Far;
					break;
			}
			oGdRenderer.RenderState.ColorValue = oRenderer.CalculateElementColor(oElement, ((cMapSymbol)oSymbol).Color);
			oRenderer.PushMatrix();
			if (m_bLockedHeight)
			{
				// The anchor is mapped to device coordinates and drawn under the identity
				// transform, so the text keeps its fixed font size and ignores rotation and zoom;
				// the old transform is restored afterwards.
				PointF[] ptGdi = new PointF[1];
				ptGdi[0] = new PointF((float)oOriginOffset.x, (float)oOriginOffset.y);

				Matrix old = oDevice.Transform;
				old.TransformPoints(ptGdi);
				oDevice.Transform = cGdRenderer.IdentityTransform;
				oDevice.DrawString(sText, m_oFont, oGdRenderer.RenderState.Brush, ptGdi[0], m_oStringFormat);
				oDevice.Transform = old;
			}
			else
			{
				oRenderer.Translate(oOriginOffset.x, oOriginOffset.y, 0);
				// A rotation of 0 or -9999 skips the rotate.
				if (dRotation != 0 && dRotation != -9999)
					oRenderer.Rotate(dRotation, 0, 0, 1);
				// The negative y factor mirrors the vertical axis for the glyphs.
				oRenderer.Scale(fSize, -fSize, fSize);
				oDevice.DrawString(sText, m_oFont, oGdRenderer.RenderState.Brush, PointF.Empty, m_oStringFormat);
			}
			oRenderer.PopsMatrix();
			// The leader line is drawn only when the label is actually offset from its anchor.
			if (oSymbol.RenderArrow && !oOffset.IsEmpty())
			{
				PointF ptA = oGdRenderer.ToGdiPoint(oOrigin);
				PointF ptB = oGdRenderer.ToGdiPoint(oOriginOffset);

				oDevice.DrawLine(oGdRenderer.RenderState.Pencil, ptA, ptB);
			}

			// restoring values;
			oDevice.TextRenderingHint = ttr;
			if (bPolyStipple)
				oGdRenderer.RenderState.EnablePolygonStipple = true;
			if (oOldBrush != null)
				oGdRenderer.RenderState.Brush = oOldBrush;
		}
	}
}
