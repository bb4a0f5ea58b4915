/*
 * Draws a map scene with GDI+ behind the shared renderer interface, flattening the camera into one
 * 2D affine transform built from eye height, vertical field of view and viewport size.
 * RenderScene, ToImage and the two selection methods attach a Graphics object and apply that
 * transform. The workspace then calls back into RenderElement, which draws with the pen and brush
 * state set by PushDrawingState and reset by PopsDrawingState. For selection, each object or
 * feature is painted in a color derived from its ID, and the IDs are read back from the pixels
 * under the selection rectangle.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer.GDI;

namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
	/// <summary>
	/// Supports no 3D, no depth buffer and no hardware shadows; z coordinates are dropped by every
	/// transform, projection and matrix call here.
	/// </summary>
	internal class cGdRenderer : IRenderer
	{
		/// <summary>
		/// Pen, brush, color and smoothing settings shared by all drawing calls of one renderer;
		/// the brush is rebuilt on demand whenever a change makes it stale.
		/// </summary>
		internal class cRenderState
		{
			/// <summary>
			/// Back-reference used to read the renderer's selection flag, camera background and
			/// Graphics object, so a state cannot work without it.
			/// </summary>
			public cGdRenderer	m_oRenderer;
			
			// Width 0 draws one pixel, as LineWidth stores widths of 1 or less; 1 would be one map unit.
			public Pen				Pencil = new Pen (Color.White, 0);
			/// <summary>
			/// Null means the Brush getter builds a new brush from the current pen color and
			/// stipple settings on its next use.
			/// </summary>
			private Brush			m_oBrush;
			private bool			m_bEnablePolygonStipple;
			private HatchStyle		m_ePolygonStipple = HatchStyle.Cross;

			/// <summary>
			/// Kept private because the Color and ColorValue members dereference m_oRenderer, so a
			/// state without a renderer would fail on first use.
			/// </summary>
			private cRenderState ()
			{
			}

			internal cRenderState (cGdRenderer oRenderer)
			{
				m_oRenderer = oRenderer;
			}

			public Brush Brush
			{
				get
				{
					// Lazy build: a hatch brush with the pen color as foreground when stippling is
					// on, otherwise a solid brush in the pen color; a brush assigned through the
					// setter, such as a texture, is returned as is.
					if (m_oBrush == null)
					{
						if (m_bEnablePolygonStipple)
							m_oBrush = new HatchBrush (m_ePolygonStipple, Pencil.Color, ClassHelper.RgbToArgb (0, 0));
						else m_oBrush = new SolidBrush (Pencil.Color);
					}

					return m_oBrush;
				}
				set
				{
					m_oBrush = value;
				}
			}

			public Color Color
			{
				get
				{
					// While selecting, the getter reports white and the setter ignores changes, so
					// symbol colors cannot overwrite the ID color that LoadName writes straight
					// into the pen.
					if (m_oRenderer.m_bSelecting != 0)
						return Color.White;
					return Pencil.Color;
				}

				set 
				{
					if (m_oRenderer.m_bSelecting == 0 && Pencil.Color != value)
					{
						Pencil.Color = value;

						// A solid brush is recolored in place; a hatch brush is discarded, since
						// its colors are fixed when it is built, and rebuilt by the getter. A
						// texture brush is left untouched.
						if (m_oBrush != null && m_oBrush is SolidBrush)
							((SolidBrush) m_oBrush).Color = value;
						else if (m_oBrush != null && m_oBrush is HatchBrush)
							m_oBrush = null;
					}
				}
			}

			public int ColorValue
			{
				get { return ClassHelper.ToRGB(Color); }
				set 
				{
					// A color equal to the camera background is replaced by its inverse so the
					// element stays visible against the background.
					if (value == m_oRenderer.m_oCamera.m_iBackColor)
						value = ClassHelper.ToInverseRGB (value);

					Color = ClassHelper.RgbToArgb (value); 
				}
			}

			public float LineWidth
			{
				get { return Pencil.Width / 2.0f; }
				set 
				{
					// Widths of 1 or less map to pen width 0, which GDI+ draws as one pixel;
					// larger widths are doubled. Example: LineWidth = 3 stores 6 and the getter
					// returns 3; LineWidth = 1 stores 0 and the getter returns 0.
					float icWidth = (value > 1f) ? (value * 2.0f) : 0.0f;

					if (icWidth != Pencil.Width)
					{
						// The pen gets the inverse of the camera transform so its width is
						// measured in device pixels rather than being scaled with map units; this
						// is recomputed only when the stored width changes.
						Matrix icPenMatrix = m_oRenderer.ToGdiTransform ();
						icPenMatrix.Invert ();
						Pencil.Transform	= icPenMatrix;
						Pencil.Width		= icWidth;
					}
				}
			}

			/// <summary>
			/// Points share the pen width with lines, so a point size follows the same 1-or-less
			/// rule.
			/// </summary>
			public float PointSize
			{
				get { return LineWidth; }
				set { LineWidth = value; }
			}

			public bool EnablePolygonStipple
			{
				get { return m_bEnablePolygonStipple; }
				set
				{
					// Turning hatching on drops a solid brush and turning it off drops a hatch
					// brush; a texture brush survives both.
					if (m_bEnablePolygonStipple != value)
					{
						m_bEnablePolygonStipple = value;

						if (m_bEnablePolygonStipple && m_oBrush != null && m_oBrush is SolidBrush)
							m_oBrush = null;
						if (!m_bEnablePolygonStipple && m_oBrush != null && m_oBrush is HatchBrush)
							m_oBrush = null;
					}
				}
			}

			public HatchStyle PolygonStipple
			{
				get { return m_ePolygonStipple; }
				set
				{
					if (m_ePolygonStipple != value)
					{
						m_ePolygonStipple = value;
						m_oBrush = null;
					}
				}
			}

			public bool Blending
			{
				get
				{
					// Blending is GDI+ antialiasing on the renderer's Graphics, so it needs m_hRC
					// to be set, which RenderScene does only for the length of one frame.
					return m_oRenderer.m_hRC.SmoothingMode != SmoothingMode.None;
				}

				set
				{
					m_oRenderer.m_hRC.SmoothingMode = (value ? SmoothingMode.AntiAlias : SmoothingMode.None);
				}
			}
		}

		/// <summary>
		/// Graphics target of the frame being drawn; RenderScene sets it and nulls it again before
		/// returning.
		/// </summary>
		protected System.Drawing.Graphics	m_hRC;
		/// <summary>
		/// True only while ToImage renders into its offscreen bitmap.
		/// </summary>
		protected bool					m_bBitmaped;
		private Control					m_hWnd;
		public cRenderState				RenderState;
		/// <summary>
		/// Static, so these four object renderers are shared by every instance of this class once
		/// created.
		/// </summary>
		protected static cAxisRenderer	ms_oAxsRenderer;
		protected static cGridRenderer	ms_oGrdRenderer;
		protected static cFogRenderer	ms_oFogRenderer;
		protected static cSkyBoxRenderer ms_oSkyRenderer;
		protected cVtxRenderer			m_oVtxRenderer;
		/// <summary>
		/// Only indices 2 and 3 are written here: viewport width and height in pixels, set by
		/// ResetView and read by every projection.
		/// </summary>
		protected int[]					m_pViewportMatrix = new int[4];
		protected cMatrix44				m_oProjectionMatrix = new cMatrix44();
		protected cMatrix44				m_oModelviewMatrix = new cMatrix44();
		/// <summary>
		/// Saved world transforms for PushMatrix and PopsMatrix, capped at 32 entries.
		/// </summary>
		private ArrayList				m_oMatrixStack = new ArrayList (32);
		private string					m_sCurrentError;
		private cFonts					m_oFonts = new cFonts();
		/// <summary>
		/// Alpha applied to polygon fill colors: 255 by default, lowered by the gray fill styles in
		/// PushDrawingState and reset to 255 in PopsDrawingState.
		/// </summary>
		private uint					m_iAlphaComponent = 255;

		public static Matrix IdentityTransform = new Matrix();

		public cGdRenderer ()
		{
			RenderState = new cRenderState (this);
		}

		public System.Drawing.Graphics MyDevice
		{
			get { return m_hRC; }
		}

		/// <summary>
		/// Uses the current camera and the viewport size last stored by ResetView.
		/// </summary>
		private Matrix ToGdiTransform ()
		{
			return ToGdiTransform (m_oCamera, m_pViewportMatrix[2], m_pViewportMatrix[3]);
		}

		private static Matrix ToGdiTransform (c3dCamera oCamera, int iViewportWidth, int iViewportHeight)
		{
			// Maps map units to pixels. The visible model span is 2 * eyeZ * tan(fovY / 2);
			// landscape viewports give that span to the height, others give it to the width, and
			// the other side follows from the aspect ratio.
			float fRelation = (iViewportHeight != 0) ? ((float) iViewportWidth / (float) iViewportHeight) : 1.0f;
			double fModelWidth, fModelHeight;

			if (fRelation > 1.0f)
			{
				fModelHeight = 2 * oCamera.m_oEyePos.z * System.Math.Tan (0.5 * oCamera.m_fFovY);
				fModelWidth = fModelHeight * fRelation;
			}
			else
			{
				fModelWidth = 2 * oCamera.m_oEyePos.z * System.Math.Tan (0.5 * oCamera.m_fFovY);
				fModelHeight = fModelWidth / fRelation;
			}

			// Rotates by the angle between the camera up vector and the Y axis so the up vector
			// points up on screen.
			double fRotAngle = tPoint3D.GetAngle (oCamera.m_oUpVector.Normalized (), tPoint3D.AxisY, true);
			Matrix oTransf = new Matrix ();
			
			// Matrix calls prepend by default, so points are translated first, then scaled, then
			// rotated about the device origin.
			oTransf.RotateAt ((float) System.Math2.ToDegrees (fRotAngle), new PointF (0.0f, 0.0f));
			// The negative y factor flips the map's upward y axis into GDI+'s downward one.
			oTransf.Scale ((float) ((float) iViewportWidth / fModelWidth), 
				-(float) ((float) iViewportHeight / fModelHeight));
			// Worked example: eyeZ 100, fovY 90 degrees, 800x400 viewport. Span = 200, aspect 2,
			// so height 200 and width 400; scale 2 and -2. The eye point maps to ((0 + 200) * 2,
			// (-100) * -2) = (400, 200), the viewport centre.
			oTransf.Translate ((float) (-oCamera.m_oEyePos.x + 0.5 * fModelWidth), (float) (-oCamera.m_oEyePos.y - 0.5 * fModelHeight));

			return oTransf;
		}

		private static Matrix ToGdiTransform (cMatrix44 matrix)
		{
			// Only six of the sixteen values reach the GDI+ matrix, so z and perspective terms are
			// dropped.
			double[] pMatrizRev = matrix.Values;
			return new Matrix ((float) pMatrizRev[0], (float) pMatrizRev[4], (float) pMatrizRev[1], 
				(float) pMatrizRev[5], (float) pMatrizRev[3], (float) pMatrizRev[7]);
		}

		public PointF ToGdiPoint (double x, double y)
		{
			return new PointF ((float) x, (float) y);
		}

		public PointF ToGdiPoint (tPoint3D pt)
		{
			return new PointF ((float) pt.x, (float) pt.y);
		}

		public PointF[] ToGdiPoint (tPoint3D[] pts)
		{
			// Keeps x and y, narrows them to float and drops z.
			PointF[] icRetVal = new PointF [pts.GetLength(0)];

			for (int i = 0, c = pts.GetLength(0); i < c; i++)
			{
				icRetVal[i].X = (float) pts[i].x;
				icRetVal[i].Y = (float) pts[i].y;
			}

			return icRetVal;
		}

		public PointF[] ToGdiPoint (cPart oPart)
		{
			// Copies NumPoints points starting at StartIndex in the shared point array, so one
			// part of a multi-part geometry is converted on its own.
			tPoint3D[] pPoints = oPart.pElmPoints;
			PointF[] pRetVal = new PointF [oPart.NumPoints];

			int i = 0;
			int iPoints = oPart.NumPoints;
			int iOffStart = oPart.StartIndex;
			
			for (; i < iPoints; i++)
			{
				pRetVal[i].X = (float) pPoints[iOffStart+i].x;
				pRetVal[i].Y = (float) pPoints[iOffStart+i].y;
			}

			return pRetVal;
		}

		public PointF[] ToGdiPoint (cParts oParts)
		{
			return ToGdiPoint (oParts.pPoints);
		}

		public PointF[] ToGdiPoint (cExtent oExtent)
		{
			// Five points with the last repeating the first, so DrawLines closes the rectangle
			// outline.
			PointF[] pRetVal = new PointF[5];

			pRetVal[0] = new PointF ((float) oExtent.xLow, (float) oExtent.yLow);
			pRetVal[1] = new PointF ((float) oExtent.xHigh, (float) oExtent.yLow);
			pRetVal[2] = new PointF ((float) oExtent.xHigh, (float) oExtent.yHigh);
			pRetVal[3] = new PointF ((float) oExtent.xLow, (float) oExtent.yHigh);
			pRetVal[4] = new PointF ((float) oExtent.xLow, (float) oExtent.yLow);

			return pRetVal;
		}

		public PointF[] ToGdiPoint (double xLow, double yLow, double xHigh, double yHigh)
		{
			PointF[] pRetVal = new PointF[5];

			pRetVal[0] = new PointF ((float) xLow, (float) yLow);
			pRetVal[1] = new PointF ((float) xHigh, (float) yLow);
			pRetVal[2] = new PointF ((float) xHigh, (float) yHigh);
			pRetVal[3] = new PointF ((float) xLow, (float) yHigh);
			pRetVal[4] = new PointF ((float) xLow, (float) yLow);

			return pRetVal;
		}

		public override string Description
		{
			get { return "GDI"; }
		}

		public override object Device
		{
			get { return m_hRC; }
		}

		public override bool SkipBorderAtDrawToBitmap()
		{
			return false;
		}

		#region > ResetContext and CreateContext

		public override bool CreateContext (Control oOwnerWindow, bool bMakeCurrent)
		{
			// Only records the window; the Graphics object is created per frame in RenderScene, so
			// nothing else is prepared here.
			m_hRC = null;
			m_hWnd = oOwnerWindow;
			return true;
		}

		public override bool IsBitmapContext ()
		{
			return m_bBitmaped;
		}

		public override void DeleteContext ()
		{
			m_hWnd = null;
			m_hRC = null;
		}

		public override bool SupportsHwShadow()
		{
			return false;
		}

		public override bool SupportsRendering3D ()
		{
			return false;
		}

		public override bool CanResolveZoffsetInOnePass ()
		{
			return false;
		}

		/// <summary>
		/// Points are never generalized. Other geometries are, when their extent projects to less
		/// than 3 pixels on both axes; a tiny extent is then drawn as its bounding box or diagonal
		/// by RenderElement.
		/// </summary>
		public override bool CanGeneralizeFrame (eGeometryTypes eGeometryType, cExtent oExtent)
		{
			if (eGeometryType == eGeometryTypes.Point)
				return false;

			Point minPT, maxPT;
			// Project ignores z, so this depth choice has no effect on the pixel test.
			double zClip = m_oCamera.m_bForced2D ? 0.0 : oExtent.zLow;

			if (Project (oExtent.xLow, oExtent.yLow, zClip, out minPT) &&
				Project (oExtent.xHigh, oExtent.yHigh, zClip, out maxPT))
			{
				return ((System.Math.Abs (maxPT.X - minPT.X) < 3) && (System.Math.Abs (maxPT.Y - minPT.Y) < 3));
			}

			return false;
		}

		public override void ResetView (FormWindowState eWindowState, int iViewportWidth, int iViewportHeight)
		{
			if (eWindowState == FormWindowState.Minimized)
				return;

			// This renderer draws only in 2D, so the camera is switched into forced 2D mode on
			// every reset.
			if (!m_oCamera.Forced2D)
				m_oCamera.Forced2D = true;

			Size wndSize = m_oCamera.m_oViewport;

			// Non-positive sizes fall back to the camera's stored viewport, for callers that do
			// not know the size.
			if (iViewportWidth <= 0)
				iViewportWidth = wndSize.Width;
			if (iViewportHeight <= 0)
				iViewportHeight = wndSize.Height;

			// calcula los parámetros de la matriz de perspectiva.
			float fAspectRelation = (iViewportHeight != 0) ? ((float) iViewportWidth / (float) iViewportHeight) : 1.0f;

			m_oCamera.m_oViewport.Width	 = iViewportWidth;
			m_oCamera.m_oViewport.Height = iViewportHeight;

			m_pViewportMatrix[2] = iViewportWidth;
			m_pViewportMatrix[3] = iViewportHeight;

			// actualiza las matrices de modelview y projection
			m_oModelviewMatrix.LookAtRH (m_oCamera.m_oEyePos, m_oCamera.m_oLookAtPos, m_oCamera.m_oUpVector);
			m_oProjectionMatrix.PerspectiveFovRH (m_oCamera.m_fFovY, fAspectRelation, m_oCamera.m_fNear, m_oCamera.m_fFar);

			m_oCamera.ResetFrustumView (m_oModelviewMatrix.Values, m_oProjectionMatrix.Values, iViewportWidth, iViewportHeight);

		}

		public override Image ToImage (c3dWorkspace oWorkspace, 
				System.Drawing.Graphics g, int width, int height)
		{
			if (oWorkspace == null)
				return IRenderer.ToBackgroundImage (width, height, Color.White);

			bool bDrawn = false;

			// Marks the renderer as drawing to a bitmap for IsBitmapContext until the loop ends.
			m_bBitmaped = true;

			Bitmap bmpTMPImage = null;
			Bitmap bmpTargetImage = null;

			int iMaxWidth = width;
			int iMaxHeight = height;

			// Tries the requested size first and halves both sides after each failure, giving up
			// once a side is 24 pixels or less. Example: 4000x3000 failing once is retried at
			// 2000x1500.
			while (!bDrawn && (iMaxWidth > 24 && iMaxHeight > 24))
			{
				try
				{
					bmpTMPImage = new Bitmap (iMaxWidth, iMaxHeight, PixelFormat.Format32bppArgb);
					bmpTMPImage.SetResolution (g.DpiX, g.DpiY);

					cMapWndCtrl icWndOwner = oWorkspace.MapWindowOwner;
					if (icWndOwner != null)
						icWndOwner.m_oBmpRenderer = this;

					int iOldBackColor = m_oCamera.m_iBackColor;

					// A background value of 0 is swapped for white while drawing the image and
					// restored afterwards.
					if (iOldBackColor == 0)
						m_oCamera.m_iBackColor = ClassHelper.ToRGB (255, 255, 255);

					System.Drawing.Graphics hgMem = System.Drawing.Graphics.FromImage (bmpTMPImage);

					MyRenderScene (oWorkspace, hgMem, width, height, ClassHelper.RgbToArgb (m_oCamera.m_iBackColor));
					oWorkspace.RenderAfterPaint (hgMem, width, height);

					hgMem.Dispose ();
					m_oCamera.m_iBackColor = iOldBackColor;
					
					bmpTargetImage = bmpTMPImage;
					// Clearing the temporary reference hands ownership to bmpTargetImage so the
					// cleanup below does not dispose the finished image.
					bmpTMPImage = null;
					bDrawn = true;
				}
				catch (Exception e)
				{
					SetError (e.Message);
					if (bmpTMPImage != null)
					{
						bmpTMPImage.Dispose ();
						bmpTMPImage = null;
					}

					// Both sides are halved together, so after any failure both differ from the
					// request.
					iMaxWidth /= 2;
					iMaxHeight /= 2;
				}
			}

			m_bBitmaped = false;

			if (bmpTMPImage != null)
			{
					bmpTMPImage.Dispose ();
					bmpTMPImage = null;
			}

			// GetError clears the accumulated messages, so each failure is reported once in a
			// message box.
			string sErrorMessage = GetError ();
			if (sErrorMessage != null && sErrorMessage.Length > 0)
				MessageBox.Show (sErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

			// A bitmap drawn at reduced size is stretched back to the requested size; with no
			// bitmap at all, a blank bitmap compatible with g is returned.
			if (bmpTargetImage != null && iMaxWidth != width && iMaxHeight != height)
			{
				Bitmap icRetVal = new Bitmap (bmpTargetImage, width, height);
				bmpTargetImage.Dispose();
				return icRetVal;
			}
			else if (bmpTargetImage == null || iMaxWidth != width || iMaxHeight != height)
				return new Bitmap (width, height, g);

			return bmpTargetImage;
		}

		#endregion

		#region > Fonts & Textures management

		public override IFont CreateFont (string sFontName, bool bBold, bool bItalic, 
			bool bUnderline, bool bStrikeout, int iFontHeight, bool bLockedHeight)
		{
			return new cGdFont (sFontName, bBold, bItalic, bUnderline, bStrikeout, 
				iFontHeight, bLockedHeight);
		}

		protected override cFonts Fonts
		{
			get { return m_oFonts; }
		}

		public override ITexture CreateTexture (System.Drawing.Bitmap bmp, cExtent oExtent, ITexture.cTransparency oTransparency, float fFactorOkX, float fFactorOkY)
		{
			return new cGdTexture (this, bmp, oExtent, oTransparency, fFactorOkX, fFactorOkY);
		}

		#endregion

		#region > Renderer Errors Management

		public override string GetError ()
		{
			// Returns the accumulated text and clears it, so a second call returns null until a
			// new error is set.
			if (m_sCurrentError != null)
			{
				string pRetVal = m_sCurrentError;
				m_sCurrentError = null;
				return pRetVal;
			}

			return null;
		}

		internal void SetError (string sErrMsg)
		{
			// Messages are appended with a trailing semicolon each: "a" then "b" gives "a;b;".
			if (m_sCurrentError != null)
				m_sCurrentError += sErrMsg + ";";
			else m_sCurrentError = sErrMsg + ";";
		}

		#endregion

		#region > Rendering Functions

		public override void LoadName (int iObjectID)
		{
			// Only in selection mode: the pen is set directly because the Color setter is locked
			// while selecting. IDs of 0 or more become their encoded color; -1 or lower becomes
			// white, the selection background, so such shapes are never picked.
			if (m_bSelecting != 0)
			{
				RenderState.Pencil.Color = (iObjectID > -1) ? ClassHelper.RgbToArgb (iObjectID, 255) : Color.White;
				// Turning stippling off makes the Brush getter build a solid brush, which then
				// takes the same ID color for filled shapes.
				RenderState.EnablePolygonStipple = false;
				((SolidBrush) RenderState.Brush).Color = RenderState.Pencil.Color;
			}
		}

		public override void PushMatrix ()
		{
			// Stack overflow and underflow are recorded with SetError instead of throwing, so
			// drawing goes on with the current transform.
			if (m_oMatrixStack.Count < 32)
				m_oMatrixStack.Add (m_hRC.Transform.Clone());
			else SetError ("PushMatrix():WorldMatrixBuffer Full.");
		}

		public override void PopsMatrix ()
		{
			if (m_oMatrixStack.Count > 0)
			{
				m_hRC.Transform = (Matrix) m_oMatrixStack [m_oMatrixStack.Count - 1];
				m_oMatrixStack.RemoveAt (m_oMatrixStack.Count - 1);
			}
			else SetError ("PopsMatrix():WorldMatrixBuffer Empty.");
		}

		public override void Translate (float x, float y, float z)
		{
			// GDI+ transforms are 2D, so z is dropped here and in the other Translate and Scale
			// overloads.
			m_hRC.TranslateTransform (x, y);
		}

		public override void Translate (double x, double y, double z)
		{
			m_hRC.TranslateTransform ((float) x, (float) y);
		}

		public override void Scale (float x, float y, float z)
		{
			m_hRC.ScaleTransform (x, y);
		}

		public override void Scale (double x, double y, double z)
		{
			m_hRC.ScaleTransform ((float) x, (float) y);
		}

		public override void Rotate (float angle, float x, float y, float z)
		{
			tPoint3D icVector = new tPoint3D (x, y, z);

			// Only rotations about the Z axis exist in 2D; any other axis leaves the transform
			// unchanged.
			if (icVector == tPoint3D.AxisZ)
				m_hRC.RotateTransform (angle);
		}

		public override void Rotate (double angle, double x, double y, double z)
		{
			tPoint3D icVector = new tPoint3D (x, y, z);

			if (icVector == tPoint3D.AxisZ)
				m_hRC.RotateTransform ((float) angle);
		}

		public override void MultMatrix (double[] matrix)
		{
			cMatrix44 icMatrix = new cMatrix44 (matrix);
			// Works on a clone and assigns it back, because the Transform property does not change
			// the Graphics object's own matrix when edited in place.
			Matrix	gdiMatrix = m_hRC.Transform.Clone ();
			Matrix	newMatrix = ToGdiTransform (icMatrix);

			gdiMatrix.Multiply (newMatrix);
			m_hRC.Transform = gdiMatrix;
		}

		public override double[] GetModelviewMatrix ()
		{
			return m_oModelviewMatrix.Values;
		}

		public override double[] GetProjectionMatrix ()
		{
			return m_oProjectionMatrix.Values;
		}

		/// <summary>
		/// No depth buffer: bias 0 and scale 1 are neutral values for callers that apply them.
		/// </summary>
		public override float GetDepthBias ()
		{
			return 0.0f;
		}

		public override float GetDepthScale ()
		{
			return 1.0f;
		}

		public override void PushDrawingPassState (eGeometryTypes eGeometryType)
		{
			switch (eGeometryType)
			{
				case eGeometryTypes.Point:
				case eGeometryTypes.Line:
					// Points and lines start each pass with the one-pixel pen; antialiasing is
					// added only in quality mode, outside selection and when material colors are
					// not forced.
					RenderState.LineWidth = 1.0f;

					if (IRenderer.QualityRenderer != 0 && m_bSelecting == 0 &&
						!IRenderer.MustbeUseMaterialColor())
					{
						RenderState.Blending = true;
					}
					break;
			}
		}

		public override void PopsDrawingPassState (eGeometryTypes eGeometryType)
		{
			// Flushes pending GDI+ drawing before the pass state is reset.
			if (m_hRC != null)
				m_hRC.Flush ();

			switch (eGeometryType)
			{
				case eGeometryTypes.Line:
					RenderState.LineWidth = 1.0f;

					if (IRenderer.QualityRenderer != 0 && m_bSelecting == 0 &&
						!IRenderer.MustbeUseMaterialColor())
					{
						RenderState.Blending = false;
					}
					break;

				case eGeometryTypes.Polygon:
					RenderState.LineWidth = 1.0f;
					break;
			}
		}

		public override void SetEnableDepthTest (bool bEnable, bool bDrawingPassShadow)
		{
		}

		public override void RenderScene (c3dWorkspace oWorkspace, System.Drawing.Graphics g, Color oBackColor)
		{
			// Minimized windows are not drawn.
			if (m_eWindowState == FormWindowState.Minimized)
				return;

			try{
				// Uses the caller's Graphics if given, else creates one on the window; only a
				// self-created one is disposed at the end.
				m_hRC = (g != null) ? g : ((m_hWnd != null) ? m_hWnd.CreateGraphics () : null);

				if (m_hRC == null)
					return ;

				// The viewport size is taken from the full visible area after clearing any clip,
				// then the background is filled in device pixels before the camera transform is
				// applied.
				m_hRC.ResetClip ();
				RectangleF clipArea = m_hRC.VisibleClipBounds;
				MyResetView (oWorkspace, m_eWindowState, (int) clipArea.Width, (int) clipArea.Height);
				m_hRC.FillRectangle (new SolidBrush (oBackColor), 0, 0, m_pViewportMatrix[2], m_pViewportMatrix[3]);
				m_hRC.Transform = ToGdiTransform (m_oCamera, m_pViewportMatrix[2], m_pViewportMatrix[3]);
				RenderState.Color = Color.Gray;

				// The workspace draws every object by calling back into this renderer while m_hRC
				// and the camera transform are set.
				oWorkspace.RenderWorkspace (this, false);

				m_hRC.Transform = IdentityTransform;
				m_hRC.Flush (FlushIntention.Sync);
			}
			catch (Exception e)
			{
				SetError (e.ToString ());
				// Clears pushes left unbalanced by the failed frame so they do not leak into the
				// next one.
				m_oMatrixStack.Clear ();
			}

			if (g == null && m_hRC != null)
				m_hRC.Dispose ();
			// Nulled after every frame, so members that draw on m_hRC only work during
			// RenderScene.
			m_hRC = null;
		}

		public override void SwapBuffers()
		{
		}

		public override System.Drawing.Graphics DrawingSurface (System.Drawing.Graphics g)
		{
			return g;
		}

		public override void RenderBounds (double xLow, double yLow, double xHigh, double yHigh, double zLow,
			double zHigh, Color oForeColor, bool bBlending)
		{
			bool oldBlending = false;
			// Saves the line width and restores it at the end; blending is turned off again only
			// if this call turned it on.
			float oldLineWidth = RenderState.LineWidth;

			if (bBlending)
			{
				oldBlending = RenderState.Blending;
				RenderState.Blending = true;
			}

			RenderState.LineWidth = 1.0f;

			RenderState.Color = oForeColor;
			// Draws the closed bounding rectangle in x and y; the z bounds are not used for
			// drawing.
			PointF[] mbr_pts = ToGdiPoint (xLow, yLow, xHigh, yHigh);
			m_hRC.DrawLines (RenderState.Pencil, mbr_pts);

			if (bBlending && !oldBlending)
				RenderState.Blending = false;

			RenderState.LineWidth = oldLineWidth;
		}

		public override IObjectRenderer CreateObjectRenderer(Object theObject)
		{
			Type	theType = theObject.GetType();

			// The first matching base type wins. Terrain, mesh, quadric and face objects get a new
			// renderer each call; axis, grid, sky box and fog share one lazily created static
			// renderer; any other type yields null.
			if (ClassHelper.IsDerivedOfType(theType, typeof(c3dTerrain))) 
				return new cTerrainRenderer ();
			else if (ClassHelper.IsDerivedOfType(theType, typeof(cMeshFile))) 
				return new cMeshFileRenderer();
			else if (ClassHelper.IsDerivedOfType(theType, typeof(c3dQuadric))) 
				return new cQuadricRenderer();
			else if (ClassHelper.IsDerivedOfType(theType, typeof(cFaceObject))) 
				return new cFaceObjectRenderer ((cFaceObject) theObject);
			else if (ClassHelper.IsDerivedOfType(theType, typeof(c3dAxis))) 
			{
				if (ms_oAxsRenderer == null)
					ms_oAxsRenderer = new cAxisRenderer();
				return ms_oAxsRenderer;
			}
			else if (ClassHelper.IsDerivedOfType(theType, typeof(c3dGrid))) 
			{
				if (ms_oGrdRenderer == null)
					ms_oGrdRenderer = new cGridRenderer();
				return ms_oGrdRenderer;
			}
			else if (ClassHelper.IsDerivedOfType(theType, typeof(c3dSkyBox))) 
			{
				if (ms_oSkyRenderer == null)
					ms_oSkyRenderer = new cSkyBoxRenderer();
				return ms_oSkyRenderer;
			}
			else if (ClassHelper.IsDerivedOfType(theType, typeof(c3dFog))) 
			{
				if (ms_oFogRenderer == null)
					ms_oFogRenderer = new cFogRenderer();
				return ms_oFogRenderer;
			}
			else return null;
		}

		public override IVertexRenderer VertexRenderer
		{
			get 
			{
				// Created on first use and kept for the renderer's lifetime.
				if (m_oVtxRenderer == null)
					return m_oVtxRenderer = new cVtxRenderer (this);
				return m_oVtxRenderer;
			}
		}

		public override float[] ReadDepthComponent (int winX, int winY, int sizeX, int sizeY)
		{
			// Without a depth buffer every sample reports 1.0.
			float[] pRetVal = new float [sizeX*sizeY];

			for (int i = 0, c = sizeX * sizeY; i < c; i++)
				pRetVal[i] = 1.0f;

			return pRetVal;
		}

		public override bool UnProject (int winX, int winY, float zDepth, out tPoint3D pt)
		{
			// GDI+ functions work in pixels! No view adjustement here!!
			PointF[] pWinPT = new PointF [1];
			pWinPT[0] = new PointF (winX, winY);

			// Inverts the camera transform to turn a pixel into map coordinates; zDepth does not
			// enter the result, z is always 0, and the call always returns true.
			Matrix oMatrix = ToGdiTransform ();
			oMatrix.Invert ();
			oMatrix.TransformPoints (pWinPT);  

			pt = new tPoint3D (pWinPT[0].X, pWinPT[0].Y, 0.0);

			return true;
		}

		public override bool UnProject (int winX, int winY, out tPoint3D pt)
		{
			return UnProject (winX, winY, 1.0f, out pt);
		}

		public override bool UnProject (Rectangle oRectWND, c3dWorkspace oWorkspace, out tPoint3D pt)
		{
			// Uses the rectangle's centre pixel with integer halving; the workspace argument is
			// not consulted.
			return UnProject (oRectWND.Left + oRectWND.Width/2, oRectWND.Top + oRectWND.Height/2, 1.0f, out pt);
		}

		public override bool Project (double x, double y, double z, out Point winPT)
		{
			// GDI+ functions work in pixels! No view adjustement here!!
			PointF[] pWinPT = new PointF [1];
			pWinPT[0] = new PointF ((float) x, (float) y);

			Matrix oMatrix = ToGdiTransform ();
			oMatrix.TransformPoints (pWinPT);  

			// Pixel coordinates are floored, so 12.7 becomes 12 and -0.3 becomes -1.
			winPT = new Point ((int) System.Math.Floor (pWinPT[0].X), (int) System.Math.Floor (pWinPT[0].Y));

			return true;
		}

		/// <summary>
		/// Converts in place: x and y are overwritten with pixel coordinates and z is set to 0.
		/// </summary>
		public override bool Project (tPoint3D[] pPoints)
		{
			int i, iPts = pPoints.GetLength(0);
			PointF[] pWinPT = new PointF [iPts];
			for (i = 0; i < iPts; i++)
			{
				pWinPT[i].X = (float) pPoints[i].x;
				pWinPT[i].Y = (float) pPoints[i].y;
			}
			
			Matrix oMatrix = ToGdiTransform ();
			oMatrix.TransformPoints (pWinPT);  

			for (i = 0; i < iPts; i++)
			{
				pPoints[i].x = pWinPT[i].X;
				pPoints[i].y = pWinPT[i].Y;
				pPoints[i].z = 0.0;
			}

			return true;
		}

		public override UserControl GetControlInfo (out string pVendorName, out string pRendererName, out string pRendererVersion, out string[] pRendererCapabilities)
		{
			return new cGdRendererInfoCtrl (this, out pVendorName, out pRendererName, out pRendererVersion, out pRendererCapabilities);
		}

		public override IMemRecordset[] SelectElements (c3dWorkspace oWorkspace, c3dObject oSelObject, int[] pIdFeatures, Rectangle oSelectWND)
		{
			// Selection mode 2 picks features inside one object; it widens lines in
			// PushDrawingState and makes LoadName and the Color members encode IDs as colors.
			m_bSelecting = 2;
			ArrayList pIDs = null;

			try
			{
				int iBackColor = ClassHelper.RgbToArgb (0, 255).ToArgb ();
				int iBaseColor = Color.White.ToArgb ();

				// A selection smaller than 2x2 pixels is enlarged so at least four pixels are
				// read.
				if (oSelectWND.Width < 2)
					oSelectWND.Width = 2;
				if (oSelectWND.Height < 2)
					oSelectWND.Height = 2;

				Size oWndSize = m_oCamera.Viewport;

				m_pSelObject = oSelObject;
				m_pSelFeatures = pIdFeatures;

				// Renders the whole viewport offscreen with a white background, so pixels no shape
				// covered read as white.
				Bitmap bmpOutput = new Bitmap (oWndSize.Width, oWndSize.Height, PixelFormat.Format32bppArgb);

				/* Render selection mode */
				System.Drawing.Graphics hgMem = System.Drawing.Graphics.FromImage (bmpOutput);
				MyRenderScene (oWorkspace, hgMem, oWndSize.Width, oWndSize.Height, Color.White);
				hgMem.Dispose();

				// The white base color is passed as the value to skip and the other color as the
				// value subtracted from each pixel.
				pIDs = GetSelectedIDs (bmpOutput, oSelectWND, iBaseColor, iBackColor);
				bmpOutput.Dispose();
			}
			catch (Exception)
			{
				// Any failure while rendering or reading pixels gives an empty selection rather
				// than an exception.
				pIDs = new ArrayList ();
			}

			IMemRecordset[] pRetVal;

			if (pIDs.Count <= 0)
				pRetVal = new IMemRecordset [0];
			else if (ClassHelper.IsDerivedOfType (oSelObject, typeof (c3dFeatureFile)))
			{
				cGisFile icGisFile = ((c3dFeatureFile) oSelObject).m_oGisFile;
				cElements newFeatures = new cElements (pIDs.Count);
				cFeatureCursor pFeatures = icGisFile.FeatureCursor;
				// IDs outside the cursor's element range are skipped, and CheckSelectingElement
				// may filter the rest.
				for (int i = 0, c = pIDs.Count, iFeatures = icGisFile.FeatureCursor.NumElements; i < c; i++)
				{
					int iFoundID = (int) pIDs[i];
					if (iFoundID >= 0 && iFoundID < iFeatures)
					{
						cElement icElmFound = pFeatures.GetElement (iFoundID);
						if (CheckSelectingElement (icElmFound))
							newFeatures.Add (icElmFound);
					}
				}

				IMemRecordset icMemFeatures = new IMemRecordset (newFeatures, icGisFile.IsReadOnly(),
					icGisFile.Recordset.GetTableDef());
				icMemFeatures.OwnerFile = icGisFile;

				pRetVal = new IMemRecordset[] { icMemFeatures };
			}
			else pRetVal = null;

			// Selection state is reset on every path before returning; with no hits the result is
			// an empty array, and with hits on a non-feature object it is null.
			m_pSelObject = null;
			m_pSelFeatures = null;
			m_bSelecting = 0;

			return pRetVal;
		}

		public override c3dObject[] SelectObjects (c3dWorkspace oWorkspace, Rectangle oSelectWND)
		{
			// Selection mode 1 picks whole objects; the decoded IDs are used as indexes into the
			// workspace object list.
			m_bSelecting = 1;
			ArrayList pIDs = null;

			try
			{
				int iBackColor = ClassHelper.RgbToArgb (0, 255).ToArgb ();
				int iBaseColor = Color.White.ToArgb ();

				if (oSelectWND.Width < 2)
					oSelectWND.Width = 2;
				if (oSelectWND.Height < 2)
					oSelectWND.Height = 2;

				Size oWndSize = m_oCamera.Viewport;

				m_pSelObject = null;
				m_pSelFeatures = null;

				Bitmap bmpOutput = new Bitmap (oWndSize.Width, oWndSize.Height, PixelFormat.Format32bppArgb);

				/* Render selection mode */
				System.Drawing.Graphics hgMem = System.Drawing.Graphics.FromImage (bmpOutput);
				MyRenderScene (oWorkspace, hgMem, oWndSize.Width, oWndSize.Height, Color.White);
				hgMem.Dispose();

				pIDs = GetSelectedIDs (bmpOutput, oSelectWND, iBaseColor, iBackColor);
				bmpOutput.Dispose();
			}
			catch (Exception)
			{
				pIDs = new ArrayList ();
			}

			ArrayList	oRetVal = new ArrayList (pIDs.Count);
			c3dObject	theObject = null;
			for (int i = 0, c = pIDs.Count; i < c; i++)
			{
				theObject = oWorkspace.m_oObjects [(int) pIDs[i]];
				// Indexes whose workspace entry is null are skipped.
				if (theObject != null)
					oRetVal.Add (theObject);
			}

			m_pSelObject = null;
			m_pSelFeatures = null;
			m_bSelecting = 0;
			return (c3dObject[]) oRetVal.ToArray (typeof (c3dObject));
		}

		internal static ArrayList GetSelectedIDs (System.Drawing.Bitmap oBmpTarget, Rectangle oSelRectangle, int iBackColor, int iBaseColor)
		{
			// The hashtable drops duplicate IDs, since a shape usually covers many pixels; the
			// returned order follows the hashtable, not the pixels.
			System.Collections.Hashtable pHash = new System.Collections.Hashtable (32);
			int iID;

			Bitmap pBitmapBuffer = oBmpTarget;
			int x = Math.Max (0, oSelRectangle.Left);
			int y = Math.Max (0, oSelRectangle.Top);
			// Clamps the rectangle to the bitmap; these are the width and height of the clamped
			// area, not end coordinates.
			int xEnd = Math.Min (pBitmapBuffer.Width, oSelRectangle.Right) - x;
			int yEnd = Math.Min (pBitmapBuffer.Height, oSelRectangle.Bottom) - y;

			BitmapData data = pBitmapBuffer.LockBits (new Rectangle (x, y, xEnd, yEnd), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				unsafe
			{
				byte* pfByte;
				byte* pfBase = (byte*) data.Scan0.ToPointer ();
				pfByte = pfBase;

				int stride = data.Stride;

				int iRGB;

				for (int i = 0, c = yEnd; i < c; i++)
				{
					for (int j = 0, cs = xEnd; j < cs; j++)
					{
						// Reads the first three bytes of each 32-bit pixel and rebuilds the color
						// with alpha 255, so the stored alpha is ignored.
						iRGB = ClassHelper.ToRGB ((int) *pfByte, (int) ((byte*) (pfByte+1))[0], (int) ((byte*) (pfByte+2))[0]);
						Color icRGB = ClassHelper.RgbToArgb (iRGB, 255);
						iID = icRGB.ToArgb ();

						// Pixels equal to the third argument are skipped; the fourth is subtracted
						// from the rest and only non-negative results are kept as IDs.
						if (iID != iBackColor)
						{
							iID = iID - iBaseColor;
							if (iID > -1 && !pHash.ContainsKey(iID))
								pHash.Add (iID, iID);
						}

						pfByte += 4;
					}

					// Each row restarts from the base pointer plus the stride, because rows can be
					// longer than width * 4 bytes.
					pfByte = (byte*)pfBase + stride * (i+1);
				}
			}

			pBitmapBuffer.UnlockBits (data);
			// The caller owns the bitmap and disposes it after this returns.
			pBitmapBuffer = null; // dispose not allowed here!

			ArrayList	oRetVal = new ArrayList (pHash.Count);
			foreach (int iElmID in pHash.Values)
				oRetVal.Add (iElmID);

			return oRetVal;
		}

		public override bool DisposeResource (object oResource)
		{
			// Disposes cached path data and GraphicsPath objects; any other non-null resource is
			// left alone but still reported as handled.
			if (oResource != null)
			{
				if (oResource is _cRendereingElmInfo)
				{
					_cRendereingElmInfo rendererInfo = (_cRendereingElmInfo) oResource;
					rendererInfo.Dispose ();
				}
				else if (oResource is GraphicsPath)
				{
					GraphicsPath rendererInfo = (GraphicsPath) oResource;
					rendererInfo.Dispose ();
				}

				return true;
			}

			return false;
		}


		/////> ELEMENTS RENDERING METHODS
		#region > SYMBOLS

		public override bool PushDrawingState (cMapSymbol oSymbol, eSymbolTypes eSymbolType, cElement oElement)
		{
			// Prepares pen and brush for one symbol type and returns true when RenderElement can
			// draw it; complex and unknown types return false. Each call is paired with
			// PopsDrawingState, which undoes dash style, alpha, blending and texture changes.
			switch (eSymbolType)
			{
				case eSymbolTypes.PointSymbol:   
					// Point sizes of 1 or less are stored as 1, which LineWidth turns into a
					// one-pixel pen.
					RenderState.PointSize = (oSymbol.Width <= 1) ? 1.0f : oSymbol.Width;
					return true;

				case eSymbolTypes.LineSymbol:
					// Polygon outlines, which come here as line symbols, are antialiased under the
					// same conditions as a line pass.
					if (IRenderer.QualityRenderer != 0 && oSymbol.Type == eSymbolTypes.PolygonSymbol && 
						m_bSelecting == 0 && !IRenderer.MustbeUseMaterialColor())
					{
						RenderState.Blending = true;
					}

					// Polygon symbols carry their own outline style; plain line symbols use their
					// style value.
					eSymbolLineStyles eLineStyle = (oSymbol.Type == eSymbolTypes.PolygonSymbol) ? 
						((cMapSymbolPOL) oSymbol).OutlineStyle : (eSymbolLineStyles) oSymbol.Style;
					switch (eLineStyle)
					{
						case eSymbolLineStyles.SolidLine:
							RenderState.Pencil.DashStyle = DashStyle.Solid;
							break;
						case eSymbolLineStyles.DashLine:
							RenderState.Pencil.DashStyle = DashStyle.Dot;
							RenderState.Blending = false;
							break;
						case eSymbolLineStyles.DotLine:
							RenderState.Pencil.DashStyle = DashStyle.Dash;
							RenderState.Blending = false;
							break;
						case eSymbolLineStyles.DashDotLine:
							RenderState.Pencil.DashStyle = DashStyle.DashDot;
							RenderState.Blending = false;
							break;
						case eSymbolLineStyles.DashDotDotLine:
							RenderState.Pencil.DashStyle = DashStyle.DashDotDot;
							RenderState.Blending = false;
							break;
					}

					// Feature selection uses a 3-pixel line so thin lines are easier to hit.
					if (m_bSelecting == 2)
						RenderState.LineWidth = 3.0f;
					else RenderState.LineWidth = (oSymbol.Width <= 1) ? 1.0f : oSymbol.Width;
					return true;

				case eSymbolTypes.PolygonSymbol:
					bool b3DLines = ((m_eRenderMode & eRenderingPassModes.Lines2D) != 0) || 
						((m_eRenderMode & eRenderingPassModes.Lines3D) != 0);

					// In selection mode only a plain brush is needed, as the fill color encodes
					// the ID.
					if (m_bSelecting > 0)
					{
						RenderState.EnablePolygonStipple = false;
						return true;
					}

					// In a line pass, or for style 1 with an element, the polygon is prepared as
					// its outline line symbol.
					if (b3DLines || (oSymbol.Style == 1 && oElement != null))
					{
						return PushDrawingState (oSymbol, eSymbolTypes.LineSymbol, oElement);
					}

					switch ((eSymbolPolygonStyles) oSymbol.Style)
					{
						case eSymbolPolygonStyles.NoneFill:
							RenderState.EnablePolygonStipple = false;
							break;
						
						// The gray fills differ only in alpha: 60, 120 and 190 out of 255.
						// RenderElement applies it to the fill color.
						case eSymbolPolygonStyles.LightGrayFill:
							RenderState.EnablePolygonStipple = false;
							m_iAlphaComponent = 60;
							break;
						
						case eSymbolPolygonStyles.GrayFill:
							RenderState.EnablePolygonStipple = false;
							m_iAlphaComponent = 120;
							break;
						
						case eSymbolPolygonStyles.DarkGrayFill:
							RenderState.EnablePolygonStipple = false;
							m_iAlphaComponent = 190;
							break;
						
						case eSymbolPolygonStyles.SolidFill:
							RenderState.EnablePolygonStipple = false;
							break;

						case eSymbolPolygonStyles.HorizontalFill:
							RenderState.PolygonStipple = HatchStyle.Horizontal;
							RenderState.EnablePolygonStipple = true;
							break;

						case eSymbolPolygonStyles.VerticalFill:
							RenderState.PolygonStipple = HatchStyle.Vertical;
							RenderState.EnablePolygonStipple = true;
							break;
						
						case eSymbolPolygonStyles.DownwardDiagonalFill:
							RenderState.PolygonStipple = HatchStyle.BackwardDiagonal;
							RenderState.EnablePolygonStipple = true;
							break;
					
						case eSymbolPolygonStyles.UpwardDiagonalFill:
							RenderState.PolygonStipple = HatchStyle.ForwardDiagonal;
							RenderState.EnablePolygonStipple = true;
							break;
						
						case eSymbolPolygonStyles.CrossFill:
							RenderState.PolygonStipple = HatchStyle.Cross;
							RenderState.EnablePolygonStipple = true;
							break;
					
						case eSymbolPolygonStyles.DiagonalCrossFill:
							RenderState.PolygonStipple = HatchStyle.DiagonalCross;
							RenderState.EnablePolygonStipple = true;
							break;

						// Replaces the lazy brush with a tiling texture brush; with no image the
						// previous brush stays.
						case eSymbolPolygonStyles.TextureFill:
						{
							Image pImage = ((cMapSymbolPOL) oSymbol).TextureImage;
							if (pImage != null)
							{
								RenderState.Brush = new TextureBrush (pImage, WrapMode.Tile);
							}
							
							break;
						}
					}

					return true;

				case eSymbolTypes.ComplexSymbol:
					return false;

				default:
					return false;
			}
		}

		public override bool PopsDrawingState (cMapSymbol oSymbol, eSymbolTypes eSymbolType)
		{
			switch (eSymbolType)
			{
				case eSymbolTypes.PointSymbol:   
					return true;

				case eSymbolTypes.LineSymbol:
					// Restores full alpha and the solid dash style; blending is turned off only
					// for polygon outlines in quality mode.
					m_iAlphaComponent = (uint) 255;
					eSymbolLineStyles eLineStyle = (oSymbol.Type == eSymbolTypes.PolygonSymbol) ? 
						((cMapSymbolPOL) oSymbol).OutlineStyle : (eSymbolLineStyles) oSymbol.Style;

					if (IRenderer.QualityRenderer != 0 && oSymbol.Type == eSymbolTypes.PolygonSymbol)
						RenderState.Blending = false;
					if (eLineStyle != eSymbolLineStyles.SolidLine)
						RenderState.Pencil.DashStyle = DashStyle.Solid;
					return true;

				case eSymbolTypes.PolygonSymbol:
				{
					m_iAlphaComponent = (uint) 255;

					RenderState.EnablePolygonStipple = false;
					RenderState.Blending = false;

					// A texture brush is dropped so the next Brush use builds a solid or hatch
					// brush again.
					Brush oBrush = RenderState.Brush;
					if (oBrush != null && oBrush is TextureBrush)
						RenderState.Brush = null;

					return true;
				}

				case eSymbolTypes.ComplexSymbol:
					return false;

				default:
					return false;
			}
		}
		
		#endregion

		// renderiza el elemento
		public override bool RenderElement (cElement oElement, cMapSymbol oSymbol, eSymbolTypes eSymbolType, bool bGeneralized, int iUseColor)
		{
			tPoint3D[] pPoints	= oElement.Geometry.pPoints;

			// Elements filtered out by the pass mode, disabled symbols, style 255 and
			// ungeneralized elements without points all return true without drawing.
			if (! IRenderer.CheckRenderingMode (eSymbolType, m_eRenderMode))
				return true;

			if (oSymbol == null || !oSymbol.GetEnabled() || oSymbol.Style == 255 || !bGeneralized && pPoints == null)
				return true;

			// Symbols hidden while panning are skipped, and the camera is asked to redraw once
			// panning ends.
			if (m_oCamera.IsPanning && !oSymbol.ShowInPanning)
			{
				m_oCamera.RefreshAtPanningFinalized = true;
				return true;
			}

			bool bhRet = false;
			
			switch (eSymbolType)
			{
				case eSymbolTypes.PointSymbol:
				{
					// An explicit color wins; otherwise the symbol color is adjusted per element
					// by CalculateElementColor.
					RenderState.ColorValue = (iUseColor != eConstants.eOutOfColorRange) ? 
						iUseColor : CalculateElementColor (oElement, oSymbol.Color);
					PointF[] pWinPT = ToGdiPoint (pPoints);
					// Points are projected by hand and drawn under the identity transform so
					// markers keep a fixed pixel size whatever the zoom.
					Matrix gdiMatrix = m_hRC.Transform;
					gdiMatrix.TransformPoints (pWinPT);  
					m_hRC.Transform = IdentityTransform;

					// Markers reach 2 pixels to each side of the point, giving 4x4-pixel circles
					// and squares; the pen is set to width 1 directly.
					float fBase = 2.0f;
					RenderState.Pencil.Width = ((fBase > 2.0f) ? 2 : 1);

					switch ((eSymbolPointStyles) oSymbol.Style)
					{
						case eSymbolPointStyles.CircleMarker:
							for (int i = 0, c = oElement.Geometry.NumPoints; i < c; i++)
								m_hRC.FillEllipse (RenderState.Brush, pWinPT[i].X - fBase, pWinPT[i].Y - fBase, 2.0f*fBase, 2.0f*fBase);
							break;
						case eSymbolPointStyles.CrossMarker:
							for (int i = 0, c = oElement.Geometry.NumPoints; i < c; i++)
							{	
								m_hRC.DrawLine (RenderState.Pencil, pWinPT[i].X - fBase, pWinPT[i].Y + fBase, pWinPT[i].X + fBase, pWinPT[i].Y - fBase);
								m_hRC.DrawLine (RenderState.Pencil, pWinPT[i].X - fBase, pWinPT[i].Y - fBase, pWinPT[i].X + fBase, pWinPT[i].Y + fBase);
							}
							break;

						case eSymbolPointStyles.SquareMarker:
							for (int i = 0, c = oElement.Geometry.NumPoints; i < c; i++)
								m_hRC.FillRectangle (RenderState.Brush, pWinPT[i].X - fBase, pWinPT[i].Y - fBase, 2.0f*fBase, 2.0f*fBase);
							break;
						case eSymbolPointStyles.TriangleMarker:
							for (int i = 0, c = oElement.Geometry.NumPoints; i < c; i++)
							{	
								m_hRC.DrawLine (RenderState.Pencil, pWinPT[i].X - fBase, pWinPT[i].Y + fBase, pWinPT[i].X, pWinPT[i].Y - fBase);
								m_hRC.DrawLine (RenderState.Pencil, pWinPT[i].X, pWinPT[i].Y - fBase, pWinPT[i].X + fBase, pWinPT[i].Y + fBase);
								m_hRC.DrawLine (RenderState.Pencil, pWinPT[i].X + fBase, pWinPT[i].Y + fBase, pWinPT[i].X - fBase, pWinPT[i].Y + fBase);
							}
							break;
					}

					// Restores the camera transform for the elements drawn next.
					m_hRC.Transform = gdiMatrix;
					bhRet = true;
					break;

				}

				case eSymbolTypes.LineSymbol:
				{
					RenderState.ColorValue = CalculateElementColor (oElement, (iUseColor != eConstants.eOutOfColorRange) ? 
						iUseColor : oSymbol.Color);

					_cRendereingElmInfo pRenderingInfo = null;
					bool bUseCache = ((oElement.State & eGeometryStates.BestForRender) > 0);

					// A generalized line element is drawn as the diagonal of its extent, from the
					// low-low to the high-high corner.
					if (bGeneralized && oSymbol.Type == eSymbolTypes.LineSymbol)
					{
						PointF[] pPts = ToGdiPoint (oElement.pExtent);
						m_hRC.DrawLines (RenderState.Pencil, new PointF[]{pPts[0], pPts[2]});
						bhRet = true;
						break;
					}
                    
					// A generalized polygon outline is drawn as its closed bounding rectangle.
					if (bGeneralized)
					{
						PointF[] pWinPT = ToGdiPoint (oElement.pExtent);
						m_hRC.DrawLines (RenderState.Pencil, pWinPT);
						bhRet = true;
						break;
					}
					
					// Elements with other than two points are converted once into cached
					// GraphicsPath objects attached as user data and flagged BestForRender; later
					// calls reuse the cached path.
					if (oElement.Geometry.NumPoints != 2 && !bUseCache)
					{
						if ((pRenderingInfo = new _cRendereingElmInfo (oElement)) != null)
						{
							// registra la información en el elemento!!
							oElement.AddUserData (new IRenderer._cRenderingInfo (pRenderingInfo));
							oElement.State |= eGeometryStates.BestForRender;
							if (m_oCrrShapeFile != null)
							{
								m_oCrrShapeFile.m_eInitFlags |= eObjectFlags.OwnsObjGL;
								// Counts 24 bytes per point against the current file's reserved
								// memory.
								m_oCrrShapeFile.MemReserved += (oElement.Geometry.NumPoints * 24);
							}
						}
					}

					// A cache flag from an earlier call fetches the stored path; a path just built
					// is drawn directly; two-point elements are drawn part by part as polylines.
					if (bUseCache && pRenderingInfo == null)
					{
						pRenderingInfo = (_cRendereingElmInfo) ((IRenderer._cRenderingInfo) oElement.GetUserData (typeof (IRenderer._cRenderingInfo))).Resource;
						m_hRC.DrawPath (RenderState.Pencil, pRenderingInfo.ResourceLNS);
					}
					else if (pRenderingInfo != null)
						m_hRC.DrawPath (RenderState.Pencil, pRenderingInfo.ResourceLNS);
					else for (int i = 0, c = oElement.Geometry.GetSafeNumParts(); i < c; i++)
					{
						PointF[] pWinPT = ToGdiPoint (new cPart (oElement.Geometry, i));
						m_hRC.DrawLines (RenderState.Pencil, pWinPT);
					}

					bhRet = true;
					break;
				}

				case eSymbolTypes.PolygonSymbol:
					cMapSymbolPOL icSymbol = (cMapSymbolPOL) oSymbol;
					// The fill is drawn unless the style is 1; style 0 fills only when forced
					// solid or when the workspace has no terrain. Selection mode always fills so
					// the ID color lands on the bitmap.
					bool bRenderUsingFillColor = (oSymbol.Style != 1) && (oSymbol.Style != 0 || icSymbol.ForceSolid || 
						!m_oCrrWorkspace.HasTerrainEnabled());
					bool b3DLines = ((m_eRenderMode & eRenderingPassModes.Lines2D) != 0) || 
						((m_eRenderMode & eRenderingPassModes.Lines3D) != 0);

					if (! b3DLines)
					{
						if (m_bSelecting != 0 || bRenderUsingFillColor)
						{
							// Fill color takes the alpha from the current fill style, so gray
							// fills come out translucent.
							RenderState.Color = ClassHelper.RgbToArgb (
								(iUseColor != eConstants.eOutOfColorRange) ? 
									iUseColor : CalculateElementColor (oElement, icSymbol.Color),
								(int) m_iAlphaComponent);

							_cRendereingElmInfo pRenderingInfo = null;
							bool bUseCache = ((oElement.State & eGeometryStates.BestForRender) > 0);
							
							// Caching and generalization apply only while a current shape file is
							// set; otherwise the first part is filled directly.
							if (m_oCrrShapeFile != null)
							{
								if (bGeneralized)
								{
									PointF[] pWinPT = ToGdiPoint (oElement.pExtent);
									m_hRC.FillPolygon (RenderState.Brush, pWinPT);
									bhRet = true;
									break;
								}

								// Triangles, given as 3 points or 4 with the last equal to the
								// first, are not cached and are filled directly.
								if (oElement.Geometry.NumPoints != 3 && 
									!(oElement.Geometry.NumPoints == 4 && pPoints[0] == pPoints[3]))
								{
									if (!bUseCache && (pRenderingInfo = new _cRendereingElmInfo (oElement)) != null)
									{
										// registra la información en el elemento!!
										oElement.AddUserData (new IRenderer._cRenderingInfo (pRenderingInfo));
										oElement.State |= eGeometryStates.BestForRender;
										if (m_oCrrShapeFile != null)
										{
											m_oCrrShapeFile.m_eInitFlags |= eObjectFlags.OwnsObjGL;
											m_oCrrShapeFile.MemReserved += (oElement.Geometry.NumPoints * 24);
										}
									}
								}
							}

							Brush pBrush = RenderState.Brush;
							if (icSymbol.Style == (int) eSymbolPolygonStyles.TextureFill && pBrush is TextureBrush)
							{
								// ajusta el origen de la textura
								cExtent oExtent = oElement.pExtent;
								// Snaps the texture origin down to a multiple of 1000 map units so
								// neighbouring polygons share the tiling. Example: xLow 12345.6
								// gives int(12.3456) = 12, so 12000.
								float fX = (int) (oExtent.xLow * 0.001f) * 1000.0f;
								float fY = (int) (oExtent.yLow * 0.001f) * 1000.0f;
								TextureBrush pTxBrush = (TextureBrush) pBrush;
								Matrix oMatrix = pTxBrush.Transform;
								oMatrix.Reset ();
								oMatrix.Translate (fX, fY);
								// The negative y scale undoes the flipped y axis of the camera
								// transform so the texture is not drawn upside down.
								oMatrix.Scale (icSymbol.TextureFactor, -icSymbol.TextureFactor);
								pTxBrush.Transform = oMatrix;
							}

							if (bUseCache && pRenderingInfo == null)
							{
								pRenderingInfo = (_cRendereingElmInfo) ((IRenderer._cRenderingInfo) oElement.GetUserData (typeof (IRenderer._cRenderingInfo))).Resource;
								m_hRC.FillPath (pBrush, pRenderingInfo.ResourcePOL);
							}
							else if (pRenderingInfo != null)
								m_hRC.FillPath (pBrush, pRenderingInfo.ResourcePOL);
							else
							{
								// Without cached paths only part 0 of the element is filled.
								PointF[] pWinPT = ToGdiPoint (new cPart (oElement, 0));
								m_hRC.FillPolygon (pBrush, pWinPT);
							}

							// Outlines are drawn here by recursing as a line symbol only when no
							// shape file is current.
							if (icSymbol.Outline && m_oCrrShapeFile == null)
							{
								RenderElement(oElement, oSymbol, eSymbolTypes.LineSymbol, bGeneralized, icSymbol.OutlineColor);
							}
						}

						bhRet = true;
					}
					else
					{
						if (icSymbol.Outline)
						{
							// With terrain enabled and the symbol not forced solid, the outline
							// uses the fill color; the line branch then passes the resulting color
							// through CalculateElementColor again.
							int iOutlineColor = (! icSymbol.ForceSolid && 
								m_oCrrWorkspace.HasTerrainEnabled()) ? 
								icSymbol.Color : icSymbol.OutlineColor;
							iOutlineColor = CalculateElementColor (oElement, iOutlineColor);
							RenderElement (oElement, oSymbol, eSymbolTypes.LineSymbol, bGeneralized, 
								iOutlineColor);
						}

						bhRet = true;
					}

					break;

				// Picture and complex symbols draw nothing here but report success; other symbol
				// types return false.
				case eSymbolTypes.PictureSymbol:
				case eSymbolTypes.ComplexSymbol:
					bhRet = true;
					break;
			}

			return bhRet;
		}
		/////< ELEMENTS RENDERING METHODS

		#endregion

		private class _cRendereingElmInfo : IDisposable
		{
			/// <summary>
			/// The line path is always built; the polygon path only for polygons or multi-part
			/// geometries, and stays null otherwise.
			/// </summary>
			public GraphicsPath		ResourceLNS, ResourcePOL;

			public _cRendereingElmInfo (cElement oElement)
			{
				ResourceLNS = oElement.ToGraphicsPath (eGeometryTypes.Line);
				ResourcePOL = (oElement.Type == eGeometryTypes.Polygon || 
					(oElement.State & eGeometryStates.IsMultiPart) != 0) ? 
					oElement.ToGraphicsPath () : null;
			}

			public void Dispose ()
			{
				// Nulls each path after disposing it, so a second Dispose does nothing.
				if (ResourceLNS != null)
				{
					ResourceLNS.Dispose ();
					ResourceLNS = null;
				}

				if (ResourcePOL != null)
				{
					ResourcePOL.Dispose ();
					ResourcePOL = null;
				}
			}
		}
	}
}
