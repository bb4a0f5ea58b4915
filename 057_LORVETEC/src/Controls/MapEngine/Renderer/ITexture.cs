/*
 * Holds per-texture transparency settings and applies them by rewriting the alpha byte of 32-bit
 * pixel buffers; it is also the abstract base for renderer-specific textures. cTransparency holds
 * the blend factor, key color, tolerance, filter and wrapping modes, and saves and loads them as
 * XML attributes. ApplyChanges raises a static start event, the object's own change event and a
 * static end event. Its UpdateTransparency overloads lead a Bitmap, a locked BitmapData or a byte
 * array into one pointer loop.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer.OpenGL;

namespace LORVETEC.Controls.MapEngine.Renderer
{
	public abstract class ITexture : IDisposable
	{
		internal static int OPT_TEXTURE_SIZE = 1024;

		/// <summary>
		/// BlendFactor is opacity in percent, TransparentColor -1 means no key color, and
		/// TransparentRange is the tolerance for each channel around that key.
		/// </summary>
		public class cTransparency
		{
			public bool Enabled;
			public int BlendFactor = 100;
			public int TransparentColor = -1;
			public int TransparentRange = 0;
			public eTextureFilterModes MagFilter = eTextureFilterModes.Linear;
			public eTextureFilterModes MinFilter = eTextureFilterModes.Nearest;
			public eTextureWrappingModes WrappingMode = eTextureWrappingModes.ClampToEdge;

			public enum eTextureWrappingModes { ClampToEdge = 0, Repeat = 1 }
			public enum eTextureFilterModes { Nearest = 0, Linear = 1 }

			public cTransparency()
			{
			}

			public cTransparency(cTransparency oTransparency)
			{
				Copy(oTransparency);
			}
            
            /// <summary>
            /// Copies every setting but not the OnChanged subscribers.
            /// </summary>
            public void Copy (cTransparency oTransparency)
            {
				Enabled = oTransparency.Enabled;
				BlendFactor = oTransparency.BlendFactor;
				TransparentColor = oTransparency.TransparentColor;
				TransparentRange = oTransparency.TransparentRange;
				WrappingMode = oTransparency.WrappingMode;
				MinFilter = oTransparency.MinFilter;
				MagFilter = oTransparency.MagFilter;
			}

			/// <summary>
			/// A null argument gives false rather than an exception.
			/// </summary>
			internal bool EqualValues(cTransparency t2)
			{
				return t2 != null
					&& Enabled == t2.Enabled
					&& BlendFactor == t2.BlendFactor
					&& TransparentColor == t2.TransparentColor
					&& TransparentRange == t2.TransparentRange
					&& WrappingMode == t2.WrappingMode
					&& MinFilter == t2.MinFilter
					&& MagFilter == t2.MagFilter;
			}

			/// <summary>
			/// Setting Transparency to 30 stores a BlendFactor of 70.
			/// </summary>
			public int Transparency // 0 ... 100					(uses BlendFactor for easier UI use)
			{
				get
				{
					return 100 - BlendFactor;
				}
				set
				{
					BlendFactor = 100 - value;
				}
			}

			public void Serialize(XmlTextWriter oXwriter)
			{
				oXwriter.WriteStartElement("MapTransparency");
				oXwriter.WriteAttributeString("Enabled", Enabled.ToString());
				oXwriter.WriteAttributeString("BlendFactor", BlendFactor.ToString());
				oXwriter.WriteAttributeString("TransparentColor", TransparentColor.ToString());
				oXwriter.WriteAttributeString("TransparentRange", TransparentRange.ToString());
				oXwriter.WriteAttributeString("MinFilter", ((int)MinFilter).ToString());
				oXwriter.WriteAttributeString("MagFilter", ((int)MagFilter).ToString());
				oXwriter.WriteAttributeString("WrappingMode", ((int)WrappingMode).ToString());
				oXwriter.WriteEndElement();
			}

			/// <summary>
			/// Reads nodes up to the next end element and takes attributes from each one. Convert
			/// turns a missing Enabled into false and missing numbers into 0, while the modes keep
			/// their values when their attributes are absent or empty.
			/// </summary>
			public void Serialize(XmlTextReader oXreader)
			{
				if (!oXreader.IsEmptyElement)
				{
					while (oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
					{
						Enabled = Convert.ToBoolean(oXreader.GetAttribute("Enabled"));
						BlendFactor = Convert.ToInt32(oXreader.GetAttribute("BlendFactor"));
						TransparentColor = Convert.ToInt32(oXreader.GetAttribute("TransparentColor"));
						TransparentRange = Convert.ToInt32(oXreader.GetAttribute("TransparentRange"));
						string sMinFilter = oXreader.GetAttribute("MinFilter");
						if (sMinFilter != null && sMinFilter.Length > 0)
							MinFilter = (eTextureFilterModes)Convert.ToInt32(sMinFilter);
						string sMagFilter = oXreader.GetAttribute("MagFilter");
						if (sMagFilter != null && sMagFilter.Length > 0)
							MagFilter = (eTextureFilterModes)Convert.ToInt32(sMagFilter);
						string sWrappingMode = oXreader.GetAttribute("WrappingMode");
						if (sWrappingMode != null && sWrappingMode.Length > 0)
							WrappingMode = (eTextureWrappingModes)Convert.ToInt32(sWrappingMode);
					}
				}
			}

			/// <summary>
			/// Only when Enabled do pending window messages run and the events fire, with the start
			/// handler's return value passed to the other two; the workspace is notified either
			/// way.
			/// </summary>
			public void ApplyChanges(c3dWorkspace oWorkspace)
			{
				if (Enabled)
				{
					Application.DoEvents();
					object oInitChanged = null;
					{
						if (OnInitChanged != null)
							oInitChanged = OnInitChanged();
						if (OnChanged != null)
							OnChanged(oInitChanged, this);
						if (OnEndChanged != null)
							OnEndChanged(oInitChanged);
					}
				}
				if (oWorkspace != null)
					oWorkspace.NotifyInvalidate(this);
			}

			public void ApplyChanges()
			{
				ApplyChanges(null);
			}

			public delegate object InitChangedEventHandler();
			public delegate void EndChangedEventHandler(object oInitContext);
			public delegate void ChangedEventHandler(object oInitContext, cTransparency oTransparency);

			public static event InitChangedEventHandler OnInitChanged;		// called once
			public event ChangedEventHandler OnChanged;					    // called per texture-object
			public static event EndChangedEventHandler OnEndChanged;		// called again once

			/// <summary>
			/// Converts to 32-bit ARGB when needed, which replaces the caller's reference, then
			/// locks the bits for reading and writing so alpha is rewritten in place. When
			/// disabled, it returns false and leaves the bitmap alone.
			/// </summary>
			public bool UpdateTransparency(ref Bitmap bm)
			{
				if (!Enabled)
					return false;

				Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);

				if (bm.PixelFormat != PixelFormat.Format32bppArgb)
					bm = BitmapHelper.FixPixelFormat(bm, PixelFormat.Format32bppArgb, true);

				BitmapData bitmapData = bm.LockBits(rect, ImageLockMode.ReadWrite, bm.PixelFormat);
				UpdateTransparency(bitmapData);
				bm.UnlockBits(bitmapData);

				return true;
			}

			/// <summary>
			/// Each 4-byte pixel is read in memory order blue, green, red, alpha, and only alpha is
			/// written: 0 for a key match, BF otherwise.
			/// </summary>
			public unsafe bool UpdateTransparency(byte* image, int stride, int iImageSizeX, int iImageSizeY)
			{
				if (!Enabled)
					return false;

				int i, j;
				// Integer scaling: a BlendFactor of 70 gives 17850 / 100 = 178.
				byte BF = (byte)((BlendFactor * 255) / 100);	// Range: 0 ... 255
				byte* pegImage = image;

				if (TransparentColor != -1 && TransparentRange > 0)
				{
					byte blue = ClassHelper.GetBValue(TransparentColor);
					byte green = ClassHelper.GetGValue(TransparentColor);
					byte red = ClassHelper.GetRValue(TransparentColor);

					for (i = 0; i < iImageSizeY; i++)
					{
						for (j = 0; j < iImageSizeX; j++)
						{
							byte blueP = *pegImage;
							byte greenP = *(pegImage + 1);
							byte redP = *(pegImage + 2);

							// With a range of 10 and a key red of 200, a red of 205 passes.
							if (Math.Abs(blueP - blue) <= TransparentRange &&
								Math.Abs(greenP - green) <= TransparentRange &&
								Math.Abs(redP - red) <= TransparentRange)
								*(pegImage + 3) = 0;
							else
								*(pegImage + 3) = BF;

							pegImage += 4; // 32 bits
						}
						// Restarting each row at image plus stride times the row count skips any
						// row padding.
						pegImage = image + (stride * (i + 1));
					}
				}
				else if (TransparentColor != -1)
				{
					byte blue = ClassHelper.GetBValue(TransparentColor);
					byte green = ClassHelper.GetGValue(TransparentColor);
					byte red = ClassHelper.GetRValue(TransparentColor);

					for (i = 0; i < iImageSizeY; i++)
					{
						for (j = 0; j < iImageSizeX; j++)
						{
							byte blueP = *pegImage;
							byte greenP = *(pegImage + 1);
							byte redP = *(pegImage + 2);

							if (blueP == blue && greenP == green && redP == red)
								*(pegImage + 3) = 0;
							else
								*(pegImage + 3) = BF;

							pegImage += 4; // 32 bits
						}
						pegImage = image + (stride * (i + 1));
					}
				}
				else if (stride == 0) // Disable/Enable
				{
					// A stride of zero is taken as tightly packed rows, so the pointer runs
					// straight through.
					for (i = 0; i < iImageSizeY; i++)
						for (j = 0; j < iImageSizeX; j++)
						{
							*(pegImage + 3) = BF;
							pegImage += 4; // 32 bits
						}
				}
				else // Change blend factor
				{
					for (i = 0; i < iImageSizeY; i++)
					{
						for (j = 0; j < iImageSizeX; j++)
						{
							*(pegImage + 3) = BF;
							pegImage += 4; // 32 bits
						}
						pegImage = image + (stride * (i + 1));
					}
				}
				return true;
			}

			public unsafe bool UpdateTransparency(BitmapData bitmapData)
			{
				byte* image = (byte*)bitmapData.Scan0;
				return UpdateTransparency(image, bitmapData.Stride, bitmapData.Width, bitmapData.Height);
			}

			public unsafe bool UpdateTransparency(byte[] image, int stride, int iImageSizeX, int iImageSizeY)
			{
				// Pinning keeps the garbage collector from moving the array while the pointer loop
				// writes into it.
				GCHandle m_gchandleImage = GCHandle.Alloc(image, GCHandleType.Pinned);
				IntPtr m_pentImage = System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement((Array)m_gchandleImage.Target, 0);
				bool bOK = UpdateTransparency((byte*)m_pentImage, stride, iImageSizeX, iImageSizeY);
				m_gchandleImage.Free();
				return bOK;
			}
		}

		public ITexture(IRenderer oRenderer)
		{
			m_oRenderer = oRenderer;
		}

		~ITexture()
		{
			Dispose();
		}

        public virtual void Dispose()
        {
		}

		public int ImageSizeX { get { return m_iXsize; } }
		public int ImageSizeY { get { return m_iYsize; } }

		public cExtent Extent = new cExtent();

		public float FactorOkX = 1.0f;
		public float FactorOkY = 1.0f;

		public abstract void PushDrawingState(bool bFirstTexture);
		public abstract void PopsDrawingState(bool bLastTexture);
		public abstract void RenderObject(c3dObject oOwnerObject, bool bDoublesided);
		public abstract void RenderRegion(c3dObject oOwnerObject, double xoff, double yoff, double width, double height);
		public abstract bool IsCompatible(IRenderer oRenderer);

		public cTransparency Transparency { get { return m_oTransparency; } }

        protected IRenderer m_oRenderer;
        public bool Wireframe;

        protected bool m_bInvalid;
        protected int m_iXsize;
        protected int m_iYsize;
		public int ValidRangeX1, ValidRangeX2, ValidRangeY1, ValidRangeY2; // last defined values range
        protected cTransparency m_oTransparency;

		internal static bool DisposeGraphicResourcesBuffered(bool bBitmapRC)
		{
			if (cGlTexture.DisposeTexturesBuffered(bBitmapRC))
				return true;
			return false;
		}

		/// <summary>
		/// Rounds each dimension with Math2.RoundToBase; when either changes, it returns a resized
		/// copy and disposes the input, so callers must keep only the returned bitmap.
		/// </summary>
		public static Bitmap FixImageSize(Bitmap bm)
		{
			int iXsize = Math2.RoundToBase(bm.Width, 2); // 2 for texture visibility (otherwise black/white)
			int iYsize = Math2.RoundToBase(bm.Height, 2);

			if (iXsize != bm.Width || iYsize != bm.Height)
			{
				Bitmap oTexImageBitmap = new Bitmap(bm, iXsize, iYsize);
				bm.Dispose();
				return oTexImageBitmap;
			}
			return bm;
		}
	}
}
