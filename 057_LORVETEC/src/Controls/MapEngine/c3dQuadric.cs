/*
 * Draws a 3D primitive shape (sphere, cube, teapot and others) in the map engine, or, when its
 * type is Globe, a globe backed by terrain data or a bundled world bitmap. Open parses a source
 * name such as "QuadricType=Cube;" into the shape type, gives unnamed objects a numbered default
 * name, and then hands off to the base Open. The QuadricType setter keeps the workspace's single
 * globe reference up to date and disposes cached render resources whenever the shape changes.
 * PrepareRenderer lazily rebuilds those resources, which Render and PushDrawingState then use.
 * RenderQuadric reuses one shared hidden instance to draw a shape at any position.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;


using LORVETEC.Data;

using LORVETEC.Controls.MapEngine;
using	LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Controls.MapEngine.Renderer.OpenGL;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
	[System.Serializable]	public class	c3dQuadric : c3dObjectAtPos {

		//	Object renderer...
		protected	IObjectRenderer		m_oObRenderer = null;

		//	When the globe is displayed ...
		internal	ITexture	m_oTexture = null;
		/// <summary>
		/// Globe terrain opened from GlobeSourceName. While it is set, Position and SetWireframe
		/// forward to it, and PrepareRenderer will not build the fallback texture.
		/// </summary>
		internal	c3dTerrainGlobe m_oTerrain = null;

		/// <summary>
		/// Shared by all instances and incremented in Open, so each unnamed quadric gets a
		/// different numbered default name.
		/// </summary>
		static int ms_iNameIds_OB = 0;

		/// <summary>
		/// Initialises the resource helper for this namespace before any instance looks up strings
		/// or bitmaps.
		/// </summary>
		static c3dQuadric() {
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine");
		}

		//	Quadric properties...
		private eQuadricTypes m_eQuadricType = eQuadricTypes.Sphere;

		//	Interior color...
		public int Color = 255;	//	BLUE...

		//	Resolution...
		public int Slices = 20;
		/// <summary>
		/// Slices and Stacks are written to and read from XML as they are, with no range check
		/// here.
		/// </summary>
		public int Stacks = 20;

		//	For globe...
		private string m_sGlobeSourceName = String.Empty;
		internal string m_sGlobeUniverse = String.Empty;

	//	Construction...
		public c3dQuadric() {
			// Only the parameterless constructor sets this default scale of 100 on each axis. The
			// copy constructor leaves scale to the base.
			this.m_oScale = new tPoint3D(100, 100, 100);
		}
	//	Copy ops...
		public c3dQuadric(c3dQuadric oObject) : base(oObject) {
		}
	//	Serialization...
		public override void Serialize(c3dObject oObject) {
			base.Serialize (oObject);
			// Throws InvalidCastException if the source object is not a c3dQuadric.
			c3dQuadric oQuadric = (c3dQuadric)oObject;
			// Assigns through the property rather than the field, so resource disposal and globe
			// registration run for the copied type.
			this.QuadricType = oQuadric.m_eQuadricType;
			this.Slices = oQuadric.Slices;
			this.Stacks = oQuadric.Stacks;
			this.Color = oQuadric.Color;
			this.m_sGlobeSourceName = oQuadric.m_sGlobeSourceName;
			this.m_sGlobeUniverse = oQuadric.m_sGlobeUniverse;
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement) {
			// Passes false so the element stays open for the attributes below. It is closed at the
			// end of this method.
			base.Serialize (oXwriter, false);
			// Stores the enum as its integer value, which the reader converts back.
			oXwriter.WriteAttributeString("QuadricType", ((int)this.m_eQuadricType).ToString());
			oXwriter.WriteAttributeString("Color", this.Color.ToString());
			oXwriter.WriteAttributeString("Slices", this.Slices.ToString());
			oXwriter.WriteAttributeString("Stacks", this.Stacks.ToString());
			oXwriter.WriteAttributeString("GlobeSourceName", this.m_sGlobeSourceName.ToString());
			oXwriter.WriteAttributeString("GlobeUniverse", this.m_sGlobeUniverse.ToString());
			oXwriter.WriteEndElement();
		}

		public override void Serialize(XmlTextReader oXreader) {
			base.Serialize (oXreader);
			// GetAttribute returns null for a missing attribute. Convert.ToInt32(null) gives 0, so
			// a missing Color, Slices or Stacks becomes 0, and a missing QuadricType becomes the
			// enum member with value 0.
			this.m_sGlobeSourceName = oXreader.GetAttribute("GlobeSourceName");
			this.m_sGlobeUniverse = oXreader.GetAttribute("GlobeUniverse");
			this.Color = Convert.ToInt32(oXreader.GetAttribute("Color"));
			this.Slices = Convert.ToInt32(oXreader.GetAttribute("Slices"));
			this.Stacks = Convert.ToInt32(oXreader.GetAttribute("Stacks"));
			// Set last and through the setter, so its disposal and globe logic runs after the
			// other fields are loaded.
			this.QuadricType = (eQuadricTypes)Convert.ToInt32(oXreader.GetAttribute("QuadricType"));
		}
	//	Properties...
		public eQuadricTypes QuadricType {
			get {return (this.m_eQuadricType);}
			set {
				// Worked out before the field changes: the window is repainted only for a real
				// type change in a workspace that holds objects.
				bool bUpdateNeeded =
						(m_eQuadricType != value) &&
						(m_oWorkspace != null) &&
						(m_oWorkspace.Objects.Count > 0);
				// A different shape makes the cached renderer, texture and terrain stale. The next
				// PrepareRenderer rebuilds them.
				if(this.m_eQuadricType != value) {
					DisposeResources();
				}
				// Rewrites the source name only when one is already set, so IsOpen stays true; for
				// example, Cube gives "QuadricType=Cube;".
				if(this.m_sSourceName.Length > 0) {
					this.m_sSourceName = "QuadricType=" + ToQuadricName(value) + ";";
				}
				m_eQuadricType = value;
				if(m_oWorkspace != null) {
					// The workspace holds one globe reference. Becoming a Globe claims it, and
					// leaving Globe releases it only if this object held it.
					if(value == eQuadricTypes.Globe) {
						m_oWorkspace.m_oGlobeDEF = this;
					} else if(m_oWorkspace.m_oGlobeDEF == this) {
						m_oWorkspace.m_oGlobeDEF = null;
					}
					if(bUpdateNeeded) {
						cMapWndCtrl oWndOwner = m_oWorkspace.MapWindowOwner;
						if(oWndOwner != null) {
							oWndOwner.Invalidate();
						}
					}
				}
			}
		}

		public string GlobeSourceName {
			get {
				return (m_sGlobeSourceName);
			}
			set {
				// The comparison ignores case, so a change in letter case alone keeps the loaded
				// terrain.
				if(String.Compare(m_sGlobeSourceName, value, true) != 0) {
					DisposeResources();
				}
				m_sGlobeSourceName = value;
			}
		}

		public override tPoint3D Position {
			set {
				base.Position = value;
				if(m_oTerrain != null) {
					// Copies this object's extent into the terrain after the base setter has run.
					m_oTerrain.m_oExtent.Copy(m_oExtent);
				}
			}
		}

		internal override void SetWireframe(bool bWireframe)
		{
			base.SetWireframe (bWireframe);
			if(m_oTerrain != null) {
				m_oTerrain.SetWireframe(bWireframe);
			}
		}
	//	Property pages...
		//	virtual function...
		public override	IPropertyPage[] GetPropertyPages() {
			IPropertyPage[] oPgs = new IPropertyPage[3];
			oPgs[0] = new c3dObjectPage(this);
			oPgs[1] = new c3dObjectAtPosPage(this);
			oPgs[2] = new c3dQuadricPage(this);
			return cPropertySheet.ConcatPropertyPages(oPgs, DoPreparingPropertyPages());
		}

		protected override bool PrepareRenderer(IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll) {
			if(!base.PrepareRenderer (oRenderer, oCamera, ixObject, ref pSkipAll)) {
				// When the base returns false, visibility is worked out here from the enabled flag
				// and a 2D frustum test.
				m_bNeedDrawObject = m_bEnabled && IsObjectInFrustum2D(oCamera);
			}
			//	Create the terrain for the globe ...
			if(m_bNeedDrawObject && m_eQuadricType == eQuadricTypes.Globe) {
				// Built only when neither a texture nor a terrain exists. DisposeResources clears
				// both to force a rebuild.
				if(m_oTexture == null && m_oTerrain == null) {
				//	Open source name for globe...
					bool bUseWorldImage = true;
					if(m_sGlobeSourceName != null && m_sGlobeSourceName.Length > 0) {
						try
	  					{
						//	Open with attributes...
							m_oTerrain = new c3dTerrainGlobe(this);
							m_oTerrain.Open(m_sGlobeSourceName, true, m_oWorkspace);
							bUseWorldImage = false;
						}
						catch(Exception Excp) 
	  					{
							// A terrain that failed to open is disposed, a warning is shown, and
							// the bundled bitmap is used instead.
							if(m_oTerrain != null) {
								m_oTerrain.Dispose();
								m_oTerrain = null;
							}
							MessageBox.Show(ResourceHelper.GetString("Globe.InvalidDataSource") + Environment.NewLine + Excp.Message,
													ResourceHelper.GetString("Application.Title"),
													MessageBoxButtons.OK,
													MessageBoxIcon.Warning);
						}
					}
					if(bUseWorldImage) {
						Bitmap oBitmap = ResourceHelper.GetBitmap("land_shallow_topo_1024.jpg");
						// Reorients the bitmap before upload. The texture extent runs from 0 to
						// 100 on both axes.
						oBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
						m_oTexture = oRenderer.CreateTexture(oBitmap, new cExtent(0, 0, 100, 100));
						oBitmap.Dispose();
						oBitmap = null;
					}
				}
			}
			//	Please prepare the whole terrain (if any)...
			if(m_bNeedDrawObject && m_oTerrain != null) {
					// The terrain is always prepared with index 0, whatever ixObject is.
					m_oTerrain.MyPrepareRenderer (oRenderer, oCamera, 0, ref pSkipAll);
			}
			// Created lazily for every shape, and created again after DisposeResources clears it.
			if(m_oObRenderer == null) {
				m_oObRenderer = oRenderer.CreateObjectRenderer(this);
			}
			return m_bNeedDrawObject;
		}

		protected override void Render(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll) {
			if(m_oObRenderer != null) {
				m_oObRenderer.RenderObject(oRenderer, this,
												   oCamera,
												   oFullExtent,
												   m_oWorkspace,
												   this,
												   null);
			}
		}

		protected override	void PushDrawingState(IRenderer oRenderer, c3dCamera oCamera, int ixObject) {
			if(m_oObRenderer != null) {
				m_oObRenderer.PushDrawingState(oRenderer, this);
			}
		}

		/// <summary>
		/// In forced-2D camera mode the object draws in the Polygons2D pass, otherwise in
		/// Polygons3D. The All pass draws it in both modes.
		/// </summary>
		protected override	bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera) {
			eRenderingPassModes eRendMode = oRenderer.RenderMode;
			//	If forced 2D is enabled, view objects as 2D in 3D...
			if(!oCamera.m_bForced2D) {
				return ((eRendMode == eRenderingPassModes.All) ||
						(eRendMode == eRenderingPassModes.Polygons3D));
			}
			return ((eRendMode == eRenderingPassModes.All) ||
					(eRendMode == eRenderingPassModes.Polygons2D));
		}

		public override	bool Is3D() {
			return true;
		}
	//	TreeNode services...
		protected override TreeNode GetTreeNode()
		{
			// Caches the node: the first call builds it from the base and sets the quadric icon.
			if(m_oTreeNode != null) {
				return m_oTreeNode;
			}
			m_oTreeNode = base.GetTreeNode ();
			m_oTreeNode.ImageIndex = m_oTreeNode.SelectedImageIndex =
			cMapLegendCtrl.GetImageIndex ("Quadric");
			return m_oTreeNode;
		}

	//	Helpers...
		private static eQuadricTypes ToQuadricType(string sQuadricName) {
			// Matches English and Spanish names after lowercasing, and falls back to Sphere for
			// anything else. A null name throws.
			sQuadricName = sQuadricName.ToLower();
			if(sQuadricName == "square") {
				return eQuadricTypes.Square;
			}
			if(sQuadricName == "sphere") {
				return eQuadricTypes.Sphere;
			}
			if(sQuadricName == "cylinder") {
				return eQuadricTypes.Cylinder;
			}
			if(sQuadricName == "cone") {
				return eQuadricTypes.Cone;
			}
			if(sQuadricName == "disk") {
				return eQuadricTypes.Disk;
			}
			if(sQuadricName == "cube") {
				return eQuadricTypes.Cube;
			}
			if(sQuadricName == "tetrahedron") {
				return eQuadricTypes.Tetrahedron;
			}
			if(sQuadricName == "octahedron") {
				return eQuadricTypes.Octahedron;
			}
			if(sQuadricName == "dodecahedron") {
				return eQuadricTypes.Dodecahedron;
			}
			if(sQuadricName == "icosahedron") {
				return eQuadricTypes.Icosahedron;
			}
			if(sQuadricName == "torus") {
				return eQuadricTypes.Torus;
			}
			if(sQuadricName == "teapot") {
				return eQuadricTypes.Teapot;
			}
			if(sQuadricName == "globe") {
				return eQuadricTypes.Globe;
			}

			if(sQuadricName == "cuadrado") {
				return eQuadricTypes.Square;
			}
			if(sQuadricName == "esfera") {
				return eQuadricTypes.Sphere;
			}
			if(sQuadricName == "cilindro") {
				return eQuadricTypes.Cylinder;
			}
			if(sQuadricName == "cono") {
				return eQuadricTypes.Cone;
			}
			if(sQuadricName == "disco") {
				return eQuadricTypes.Disk;
			}
			if(sQuadricName == "cubo") {
				return eQuadricTypes.Cube;
			}
			if(sQuadricName == "tetraedro") {
				return eQuadricTypes.Tetrahedron;
			}
			if(sQuadricName == "octaedro") {
				return eQuadricTypes.Octahedron;
			}
			if(sQuadricName == "dodecaedro") {
				return eQuadricTypes.Dodecahedron;
			}
			if(sQuadricName == "icosaedro") {
				return eQuadricTypes.Icosahedron;
			}
			if(sQuadricName == "toro") {
				return eQuadricTypes.Torus;
			}
			if(sQuadricName == "tetera") {
				return eQuadricTypes.Teapot;
			}
			if(sQuadricName == "globo") {
				return eQuadricTypes.Globe;
			}
			//	esfera por defecto..
			return eQuadricTypes.Sphere;
		}

		/// <summary>
		/// Maps the enum back to the English names used in source names. An unlisted value gives
		/// "Sphere".
		/// </summary>
		private static string ToQuadricName(eQuadricTypes eQuadricType) {
			switch (eQuadricType) {
				case eQuadricTypes.Square:
					return "Square";
				case eQuadricTypes.Sphere:
					return "Sphere";
				case eQuadricTypes.Cylinder:
					return "Cylinder";
				case eQuadricTypes.Cone:
					return "Cone";
				case eQuadricTypes.Disk:
					return "Disk";
				case eQuadricTypes.Cube:
					return "Cube";
				case eQuadricTypes.Tetrahedron:
					return "Tetrahedron";
				case eQuadricTypes.Octahedron:
					return "Octahedron";
				case eQuadricTypes.Dodecahedron:
					return "Dodecahedron";
				case eQuadricTypes.Icosahedron:
					return "Icosahedron";
				case eQuadricTypes.Torus:
					return "Torus";
				case eQuadricTypes.Teapot:
					return "Teapot";
				case eQuadricTypes.Globe:
					return "Globe";
			}
			//	esfera por defecto..
			return "Sphere";
		}

	//	Services...
		static	cExtent ms_oQdrcExtent = new cExtent(-0.5, -0.5, 0.5, 0.5, -0.5, 0.5);
		/// <summary>
		/// A unit box centred on the origin. GetInstanceExtent returns this same instance for every
		/// open quadric, so changing it would affect all of them.
		/// </summary>
		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			// When the base reports that no reopen is needed, returns success without changing
			// anything.
			if(!NeedOpenSourceName(sSourceName, bReadOnly)) {
				return true;
			}
			//	Close (if already open) and set default values...
			Close();

			//
			//	Chop attributes...
			//
			try
	  		{
				m_oWorkspace = oWorkspace;
				string sQuadricType = "Sphere";
				// "QuadricType=Cube;" splits into "QuadricType" and "Cube;", and removing ';'
				// leaves "Cube". Text with a second '=' such as "QuadricType=Cube;Slices=9" yields
				// "CubeSlices", which maps to Sphere. With no '=' the current type is kept.
				string [] sAttrs = sSourceName.Split('=');
				if(sAttrs != null && sAttrs.GetLength(0) >= 2) {
					sQuadricType = sAttrs[1];
					sQuadricType = sQuadricType.Replace(";", "");
					this.QuadricType = ToQuadricType(sQuadricType);
				}
				//	Get unique names in the workspace space...
				if(this.Name.Length <= 0) {
					// Produces the localized default name followed by " 1", " 2" and so on, using
					// the shared counter, and centres the new object.
					this.Name = ResourceHelper.GetString("QuadricType.DefaultName") + " " + (++ms_iNameIds_OB).ToString();
					this.FixToCenteredPosition();
				}
				m_sSourceName = sSourceName;

				// Assigns the current position to itself so the setter runs and syncs the terrain
				// extent.
				this.Position = this.m_oPosition;

				// Clears these init flags, then opens the base read-only whatever bReadOnly was.
				m_eInitFlags &= ~eObjectFlags.InitAll;
				m_eInitFlags &= ~eObjectFlags.InitNoGeometry;
				return base.Open (sSourceName, true, oWorkspace);
			}
			catch(Exception oExcp)
   			{
				// Any exception makes Open return false.
				string sMess = oExcp.Message;
				return false;
			}
		}

		protected override bool CloseSourceName() {
			if(IsOpen()) {
				// Releases the workspace globe slot only if this object holds it.
				if(m_oWorkspace != null && m_oWorkspace.m_oGlobeDEF == this) {
					m_oWorkspace.m_oGlobeDEF = null;
				}
				DisposeResources();
				return base.CloseSourceName();
			}
			return false;
		}

		public override	bool IsOpen() {
			// Being open means only that the source name is not empty.
			return (m_sSourceName.Length > 0);
		}

		protected override	cExtent GetInstanceExtent() {
			if(!IsOpen()) {
				return null;
			}
			return ms_oQdrcExtent;
		}

		/// <summary>
		/// Each resource is null-checked and set to null after release, so repeated calls do
		/// nothing more. Clearing InitRenderer makes renderer setup run again.
		/// </summary>
		private	void DisposeResources() {
			if(m_oObRenderer != null) {
				m_oObRenderer.Dispose();
				m_oObRenderer = null;
			}
			if(m_oTexture != null) {
				m_oTexture.Dispose();
				m_oTexture = null;
			}
			if(m_oTerrain != null) {
				m_oTerrain.Close();
				m_oTerrain.Dispose();
				m_oTerrain = null;
			}
			m_eInitFlags &= ~eObjectFlags.InitRenderer;
		}

		//	Drawing helper (ground references)...
		static c3dQuadric ms_oQuadric = null;
		/// <summary>
		/// Draws with one shared instance whose fields are overwritten on every call.
		/// </summary>
		internal static void RenderQuadric(IRenderer oRenderer,
									 c3dWorkspace oWorkspace,
									 cExtent oFullExtent,
									 eQuadricTypes eQuadricType,
									 int Color,
									 bool bWireframe,
									 int eInputSRS,
									 tPoint3D oPosition,
									 tPoint3D oRotation,
									 tPoint3D oScale) {
			bool bSkipAll = false;
			if(ms_oQuadric == null) {
				ms_oQuadric = new c3dQuadric();
			}
			ms_oQuadric.m_oWorkspace = oWorkspace;
			// Resets the flags so the prepare path starts fresh on each call.
			ms_oQuadric.m_eInitFlags = eObjectFlags.InitNone;
			ms_oQuadric.m_bWireframe = bWireframe;
			ms_oQuadric.Color = Color;
			// Converts the position from the input spatial reference through the workspace before
			// use.
			ms_oQuadric.Position = (tPoint3D)oWorkspace.ResetTransform(eInputSRS, oPosition);
			ms_oQuadric.Rotation = oRotation;
			ms_oQuadric.Scale = oScale;
			ms_oQuadric.m_oExtent = oFullExtent;
			// Assigns the field directly, skipping the setter's disposal, source-name and globe
			// logic.
			ms_oQuadric.m_eQuadricType = eQuadricType;
			if(ms_oQuadric.PrepareRenderer(oRenderer, oRenderer.m_oCamera, 0, ref bSkipAll)) {
				ms_oQuadric.MyRender(oRenderer, oRenderer.m_oCamera, oFullExtent, 0, ref bSkipAll);
			}
			// Drops the workspace reference so the shared instance holds none between calls.
			ms_oQuadric.m_oWorkspace = null;
		}
	}
}
