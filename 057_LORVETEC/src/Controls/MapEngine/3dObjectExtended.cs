/*
 * Places a model or picture from a source file on the map by holding one face element from a
 * factory shared by every instance, and hands the prepare, push, render and pop calls on to it. A
 * frame runs PrepareRenderer to decide whether to draw, then PushDrawingState, Render and
 * PopsDrawingState. Three drawing flags are carried through copying and XML. The static MyRender
 * runs that same sequence for a bare source name, with no object. The picture subclass adds
 * transparency settings, which are read from XML before the source opens and applied when they are
 * first read after it opens.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine
{
	using Renderer;
	using Graphics.GeomEngine;

	[System.Serializable]
	public class c3dObjectFile : c3dObjectAtPos
	{
		/// <summary>
		/// Open takes a new element from it with CreateInstance, CloseSourceName hands it back with
		/// DestroyInstance, and MyRender uses GetOrCreateInstance, which may reuse an element for
		/// the same source name.
		/// </summary>
		internal static readonly cFaceObjects FaceObjectFactory = new cFaceObjects();
		internal cFaceObject				m_oFaceElement=null;
		/// <summary>
		/// This counter is static, so default names are numbered across all instances: opening a
		/// source named tree.3ds twice gives "tree 1" and then "tree 2".
		/// </summary>
		static int ms_iNameIds_OB = 0;
		private bool						m_bForceRepeatTexture;
		private bool						m_bForceDoubleSided;
		private bool						m_bAnimateTexture;
		
		public c3dObjectFile() : base()
		{
			m_bForceDoubleSided = false;
			m_bForceRepeatTexture = false;
			m_bAnimateTexture = false;
		}

		public override void Serialize(c3dObject oObject)
		{
			base.Serialize (oObject);
			// If oObject is not a c3dObjectFile, this cast throws InvalidCastException.
			c3dObjectFile oSerObject = (c3dObjectFile)oObject;
			m_bForceDoubleSided = oSerObject.m_bForceDoubleSided;
			m_bForceRepeatTexture = oSerObject.m_bForceRepeatTexture;
			m_bAnimateTexture = oSerObject.m_bAnimateTexture;
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			// Passing false leaves the base element open so these attributes land on it; the
			// element is closed here only when the caller asks.
			base.Serialize(oXwriter, false);
			oXwriter.WriteAttributeString("ForceDoubleSided", m_bForceDoubleSided.ToString());
			oXwriter.WriteAttributeString("ForceRepeatTexture", m_bForceRepeatTexture.ToString());
			oXwriter.WriteAttributeString("AnimateTexture", m_bAnimateTexture.ToString());
			if (bCloseHdrElement)
				oXwriter.WriteEndElement();
		}

		public override void Serialize(XmlTextReader oXreader)
		{
			base.Serialize(oXreader);
			// Convert.ToBoolean turns a missing (null) attribute into false, but an empty string
			// throws FormatException.
			m_bForceDoubleSided = Convert.ToBoolean(oXreader.GetAttribute("ForceDoubleSided"));
			m_bForceRepeatTexture = Convert.ToBoolean(oXreader.GetAttribute("ForceRepeatTexture"));
			// An absent or empty AnimateTexture attribute leaves the current value as it is.
			string sValue = oXreader.GetAttribute("AnimateTexture");
			if (sValue!=null && sValue.Length>0)
				AnimateTexture = Convert.ToBoolean(sValue);
		}

		public c3dObjectFile(c3dObjectFile oObject) : base(oObject)
		{
		}

		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] aPages = cPropertySheet.ConcatPropertyPages(
				new IPropertyPage[] {
					new c3dObjectPage(this),
					new c3dObjectAtPosPage(this),
					new c3dObjectFilePage(this) },
				DoPreparingPropertyPages());
			
			return aPages;
		}

		public bool	ForceRepeatTexture
		{
			get
			{
				return m_bForceRepeatTexture;
			}
			set
			{
				// The face element is only told when the value changes; the field is set in every
				// case.
				if (m_bForceRepeatTexture != value)
				{
					if (m_oFaceElement!=null)
						m_oFaceElement.ForceRepeatTexture = value;
				}
				m_bForceRepeatTexture = value;
			}
		}

		public bool	ForceDoubleSided
		{
			get
			{
				return m_bForceDoubleSided;
			}
			set
			{
				m_bForceDoubleSided = value;
			}
		}

		public bool	AnimateTexture
		{
			get
			{
				return m_bAnimateTexture;
			}
			set
			{
				m_bAnimateTexture = value;
			}
		}

		protected override bool PrepareRenderer(IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll)
		{
			// This is the same test IsOpen uses, so an object that is not open is never drawn.
			if (m_oFaceElement==null || (m_oFaceElement.Model == null && m_oFaceElement.Transparency == null))
			{
				m_bNeedDrawObject = false;
				return m_bNeedDrawObject;
			}

			// If the base call returns false, visibility is worked out again from the enabled flag
			// and a 2D frustum test.
			if (!base.PrepareRenderer(oRenderer, oCamera, ixObject, ref pSkipAll))
			{
				m_bNeedDrawObject = m_bEnabled && IsObjectInFrustum2D(oRenderer.m_oCamera);
			}

			if (m_bNeedDrawObject)
			{
				m_oFaceElement.PrepareRenderer(oRenderer);
			}
			return m_bNeedDrawObject;
		}
		internal static void MyRender(string sSourceName, IRenderer oRenderer, tPoint3D oPosition, tPoint3D oRotation, tPoint3D oScale, int iTransparentColor,
			bool bForceDoubleSided, bool bAnimateTexture)
		{
			cFaceObject oFaceElement = FaceObjectFactory.GetOrCreateInstance(sSourceName);
			if (oFaceElement != null)
			{
				// Transparency is only set for elements that have transparency but no model. A
				// value of -1 turns it off, and ApplyChanges runs only when the colour really
				// changes.
				if (oFaceElement.Transparency!=null && oFaceElement.Model == null)
				{
					if (iTransparentColor != -1)
					{
						oFaceElement.Transparency.Enabled = true;
						if (oFaceElement.Transparency.TransparentColor != iTransparentColor)
						{
							oFaceElement.Transparency.TransparentColor = iTransparentColor;
							oFaceElement.Transparency.ApplyChanges();
						}
					}
					else
					{
						oFaceElement.Transparency.Enabled = false;
					}
				}

				oFaceElement.PrepareRenderer(oRenderer);
				oFaceElement.PushDrawingState(oRenderer);
				oFaceElement.Render (oRenderer, null, oPosition, oRotation, oScale, false, bForceDoubleSided, bAnimateTexture);
				oFaceElement.PopsDrawingState(oRenderer);
			}
		}
		protected override void Render(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll)
		{
			// The position goes through the workspace transform when a workspace is set; otherwise
			// the stored position is used as it is.
			tPoint3D oObjAtPosition = (m_oWorkspace != null ? (tPoint3D)MyApplyTransform(this.m_oPosition) : this.m_oPosition);

			if (m_oFaceElement!=null)
				m_oFaceElement.Render (oRenderer, this, oObjAtPosition, Rotation, m_oScale, m_bWireframe, m_bForceDoubleSided, m_bAnimateTexture);
		}

		protected override bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera)
		{
			eRenderingPassModes oMode = oRenderer.RenderMode;
			// The object is drawn in the 3D polygon pass, or in the 2D pass when the camera is
			// forced to 2D. Both cases also accept the All pass.
			if (!this.Camera.m_bForced2D)
				return (oMode == eRenderingPassModes.Polygons3D) || (oMode == eRenderingPassModes.All);
			else
				return (oMode == eRenderingPassModes.Polygons2D) || (oMode == eRenderingPassModes.All);
		}

		protected override void PushDrawingState(IRenderer oRenderer, c3dCamera oCamera, int ixObject)
		{
			if (m_oFaceElement!=null)
				m_oFaceElement.PushDrawingState(oRenderer);
		}

		protected override void PopsDrawingState(IRenderer oRenderer)
		{
			if (m_oFaceElement!=null)
				m_oFaceElement.PopsDrawingState(oRenderer);
		}

		public override bool Is3D()
		{
			return true;
		}

		protected override System.Windows.Forms.TreeNode GetTreeNode()
		{
			// The node is built once and then reused.
			if (m_oTreeNode != null)
				return m_oTreeNode;
			TreeNode oTreeNode = base.GetTreeNode();
			oTreeNode.ImageIndex = oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex("ObjectFile");
			m_oTreeNode = oTreeNode;
			return m_oTreeNode;
		}

		internal override void	SetWireframe (bool bWireframe)
		{
			if (m_bWireframe != bWireframe && m_oFaceElement!=null)
			{
				// Resources are released only when the mode really changes and an element exists.
				m_oFaceElement.DisposeResources(false);
			}
			m_bWireframe = bWireframe;
		}

		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			// Returns true straight away when NeedOpenSourceName says there is no need to reopen.
			if (!NeedOpenSourceName(sSourceName,bReadOnly))
				return true;

			Close();
			
			try
			{
				// If CreateInstance throws, or returns null so that the next line throws, the
				// catch below makes Open return false.
				m_oFaceElement = FaceObjectFactory.CreateInstance(sSourceName);
				m_oFaceElement.ForceRepeatTexture = m_bForceRepeatTexture;
				
				if (this.Name.Length <= 0)
				{
					// Only an object with no name gets an automatic name and a centred position.
					this.Name = System.IO.Path.GetFileNameWithoutExtension(sSourceName) + " " + (++ms_iNameIds_OB).ToString();
					FixToCenteredPosition();
				}

				this.Position = this.m_oPosition;
				// Both init flags are cleared before the base Open runs.
				m_eInitFlags &= (~eObjectFlags.InitExtent);
				m_eInitFlags &= (~eObjectFlags.InitPosition);

				// The base is always opened read-only, whatever bReadOnly holds.
				return base.Open (sSourceName, true, oWorkspace);
			}
			catch(Exception oExc)
			{
				string sMessage = oExc.Message;
			}
			return false;
		}

		protected override bool CloseSourceName()
		{
			// When nothing is open, this returns false and the base close is skipped.
			if (IsOpen() == false)
				return false;
			FaceObjectFactory.DestroyInstance (m_oFaceElement);
			m_oFaceElement = null;

			return base.CloseSourceName();
		}

		public override bool IsOpen()
		{
			return m_oFaceElement!=null && (m_oFaceElement.Model!=null || m_oFaceElement.Transparency!=null);
		}

		public override bool InitExtent()
		{
			// With no face element but a stored source name, the source is opened again on demand
			// before the extent is built.
			if (m_oFaceElement == null && m_sSourceName.Length > 0)
			{
				if (Open(m_sSourceName, m_bReadOnly, m_oWorkspace))
					return base.InitExtent();
			}
			if ((m_eInitFlags & eObjectFlags.InitExtent) != 0)
				return true;
			return false;
		}

		protected override cExtent GetInstanceExtent()
		{
			if (IsOpen() == false)
				return null;
			return m_oFaceElement.Extent;
		}
	}

	[System.Serializable]
	public class c3dPictureFile : c3dObjectFile
	{
		public c3dPictureFile() : base()
		{
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			base.Serialize (oXwriter, false);
			if (Transparency!=null)
				Transparency.Serialize(oXwriter);
			// The transparency is written as child content, and the element is always closed
			// afterwards, whatever bCloseHdrElement holds.
			oXwriter.WriteEndElement();
		}

		/// <summary>
		/// Holds transparency read from XML until the source is open; the Transparency getter
		/// copies it into the face element once and then clears it.
		/// </summary>
		LORVETEC.Controls.MapEngine.Renderer.ITexture.cTransparency m_oSerTransparency;
		public override void Serialize(XmlTextReader oXreader)
		{
			base.Serialize (oXreader);
			if (m_oSerTransparency == null)
				m_oSerTransparency = new LORVETEC.Controls.MapEngine.Renderer.ITexture.cTransparency();
			m_oSerTransparency.Serialize(oXreader);
		}

		public c3dPictureFile(c3dPictureFile oObject) : base(oObject)
		{
		}

		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] aPages;
			// The transparency page is offered only when the object is open, because Transparency
			// is null until then.
			if (!IsOpen())
			{
				aPages = cPropertySheet.ConcatPropertyPages(
					new IPropertyPage[] {
						new c3dObjectPage(this),
						new c3dObjectAtPosPage(this) },
					DoPreparingPropertyPages());
			}
			else
			{
				aPages = cPropertySheet.ConcatPropertyPages(
					new IPropertyPage[] {
						new c3dObjectPage(this),
						new c3dObjectAtPosPage(this),
						new c3dTransparencyPage(Transparency, m_oWorkspace) },
					DoPreparingPropertyPages());
			}
			return aPages;
		}

		public LORVETEC.Controls.MapEngine.Renderer.ITexture.cTransparency	Transparency
		{
			get
			{
				if (!IsOpen())
					return null;
				if (m_oSerTransparency != null)
				{
					// Copying here means settings loaded before opening override the element's
					// defaults, and they are applied only once.
					m_oFaceElement.Transparency.Copy(m_oSerTransparency);
					m_oSerTransparency = null;
				}
				return m_oFaceElement.Transparency;
			}
		}

		protected override System.Windows.Forms.TreeNode GetTreeNode()
		{
			if (m_oTreeNode != null)
				return m_oTreeNode;
			TreeNode oTreeNode = base.GetTreeNode();
			oTreeNode.ImageIndex = oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex("PictureFile");
			m_oTreeNode = oTreeNode;
			return m_oTreeNode;
		}
	}
}
