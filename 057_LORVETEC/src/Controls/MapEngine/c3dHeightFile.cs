/*
 * Shows an elevation file as renderable terrain. Open loads a cHeightFile, resizes its grid when
 * the LOD method needs it and computes a transformed extent. The terrain geometry and its textures
 * are created lazily in PrepareRenderer, textures first, so the terrain can receive them. The
 * property setters dispose whichever of the two a change affects, and the next PrepareRenderer
 * rebuilds it. Settings are copied between objects or stored as XML attributes, and FixTrrHeight
 * samples the grid at a workspace point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer;


namespace LORVETEC.Controls.MapEngine
{

	/// <summary>
	/// Clase que implementa la interface de comunicación con un fichero de elevación.
	/// </summary>

	[Serializable]

	public class c3dHeightFile:c3dObject
	{
		/// <summary>
		/// McNally builds a cDynSeumasTerrain; None builds a cDynCustomTerrain that uses LODStepXY.
		/// </summary>
		public enum eLODMethodTypes
		{
			None=0,
			McNally=1
		}

		/// <summary>
		/// HeightMap builds a bitmap from the elevations; Image loads TextureFile.
		/// </summary>
		public enum eTextureMethodTypes
		{
			None=0,
			HeightMap=1,
			Image=2
		}

		internal cHeightFile m_oHgtFile;


		#region <Propiedades>

		private eLODMethodTypes m_eLODMethod;
		private eTextureMethodTypes m_eTextureMethod;

		private cDynTerrainGeom m_oDynTerrain;
		private cTextures m_oTextures;
		private bool m_bWireframe;

		internal string m_sTextureFile=string.Empty;

		/// <summary>
		/// Passed only to the terrain built when the LOD method is None.
		/// </summary>
		private int m_iLODStepXY=4;
		internal bool m_bZzeroIsOcean;
		/// <summary>
		/// Width and height in pixels of the bitmap built for the HeightMap texture method.
		/// </summary>
		private int m_iHBmSize=1024;

		#endregion


		public c3dHeightFile()
		{
		}

		public c3dHeightFile(c3dHeightFile oObject):base(oObject)
		{
		}

		#region <Métodos públicos>

		/// <summary>
		/// Only settings are copied; the wireframe flag and the loaded file, terrain and textures
		/// are not.
		/// </summary>
		public override void Serialize(c3dObject oObject)
		{
			base.Serialize(oObject);
			c3dHeightFile oc3dObject=(c3dHeightFile)oObject;
			m_eTextureMethod=oc3dObject.m_eTextureMethod;
			m_sTextureFile=oc3dObject.m_sTextureFile;
			m_iLODStepXY=oc3dObject.m_iLODStepXY;
			m_eLODMethod=oc3dObject.m_eLODMethod;
			m_bZzeroIsOcean=oc3dObject.m_bZzeroIsOcean;
			m_iHBmSize=oc3dObject.m_iHBmSize;
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			base.Serialize(oXwriter,false);
			oXwriter.WriteAttributeString("TextureMethod",((int)m_eTextureMethod).ToString());
			oXwriter.WriteAttributeString("TextureFile",m_sTextureFile);
			oXwriter.WriteAttributeString("LODMethod",((int)m_eLODMethod).ToString());
			oXwriter.WriteAttributeString("LODStepXY",m_iLODStepXY.ToString());
			// bool.ToString writes "True" or "False", which Convert.ToBoolean reads back.
			oXwriter.WriteAttributeString("ZzeroIsOcean",m_bZzeroIsOcean.ToString());
			oXwriter.WriteAttributeString("HeightBitmapSize",m_iHBmSize.ToString());
			oXwriter.WriteEndElement();
		}

		public override void Serialize(XmlTextReader oXreader)
		{
			// The fields are set directly, so existing terrain or textures are not disposed.
			// Missing attributes become 0, false or a null TextureFile.
			base.Serialize(oXreader);
			m_eTextureMethod=(eTextureMethodTypes)Convert.ToInt32(oXreader.GetAttribute("TextureMethod"));
			m_sTextureFile=oXreader.GetAttribute("TextureFile");
			m_eLODMethod=(eLODMethodTypes)Convert.ToInt32(oXreader.GetAttribute("LODMethod"));
			m_iLODStepXY=Convert.ToInt32(oXreader.GetAttribute("LODStepXY"));
			m_bZzeroIsOcean=Convert.ToBoolean(oXreader.GetAttribute("ZzeroIsOcean"));
			m_iHBmSize=Convert.ToInt32(oXreader.GetAttribute("HeightBitmapSize"));
		}

		#endregion


		#region <Propiedades públicas>

		public eLODMethodTypes LODMethod
		{
			get
			{
				return m_eLODMethod;
			}

			set
			{
				// A changed LOD method discards only the geometry and keeps the textures; the grid
				// is then re-checked for the new method.
				if(m_oDynTerrain!=null && m_eLODMethod!=value)
				{
					m_oDynTerrain.Dispose();
					m_oDynTerrain=null;
				}
				m_eLODMethod=value;
				this.CheckHeightFileLOD();
			}
		}

		public eTextureMethodTypes TextureMethod
		{
			get
			{
				return m_eTextureMethod;
			}

			set
			{
				// Both the terrain and the textures are dropped because they were created with the
				// old method.
				if(m_eTextureMethod!=value)
					DisposeTerrain(true,true);

				m_eTextureMethod=value;
			}
		}

		public string TextureFile
		{
			get
			{
				return m_sTextureFile;
			}

			set
			{
				// The name is compared without case, and only a texture actually loaded from an
				// image is discarded.
				if(string.Compare(m_sTextureFile,value,true)!=0 && m_eTextureMethod==eTextureMethodTypes.Image)
					DisposeTerrain(true,true);

				m_sTextureFile=value;
			}
		}

		public int LODStepXY
		{
			get
			{
				return m_iLODStepXY;
			}

			set
			{
				// The step only affects the terrain built when the method is None, so only that
				// terrain is rebuilt and its textures are kept.
				if(m_iLODStepXY!=value && m_eLODMethod==eLODMethodTypes.None)
					DisposeTerrain(true,false);
				
				m_iLODStepXY=value;
			}
		}

		public bool ZzeroIsOcean
		{
			get
			{
				return m_bZzeroIsOcean;
			}

			set
			{
				// This flag and HBmSize only shape the generated height bitmap, so they only
				// matter for HeightMap.
				if(m_bZzeroIsOcean!=value && m_eTextureMethod==eTextureMethodTypes.HeightMap)
					DisposeTerrain(true,true);

				m_bZzeroIsOcean=value;
			}
		}

		public int HBmSize
		{
			get
			{
				return m_iHBmSize;
			}

			set
			{
				if(m_iHBmSize!=value && m_eTextureMethod==eTextureMethodTypes.HeightMap)
					DisposeTerrain(true,true);

				m_iHBmSize=value;
			}
		}

		#endregion

		#region <Métodos protegidos>

		protected override bool PrepareRenderer(IRenderer oRenderer,c3dCamera oCamera,int ixObject,ref bool pSkipAll)
		{
			if(!base.PrepareRenderer(oRenderer,oCamera,ixObject,ref pSkipAll)) return false;

			if(m_oTextures==null && m_eTextureMethod!=eTextureMethodTypes.None)
			{
				// If texture creation fails the method falls back to None, so later frames do not
				// retry and show an error every frame.
				m_oTextures=CreateTextures(oRenderer);
				if(m_oTextures==null)
					m_eTextureMethod=eTextureMethodTypes.None;
				// A terrain that already exists is given the new textures.
				if(m_oDynTerrain!=null)
					m_oDynTerrain.SetTextureParameters(m_oTextures);
			}

			// The terrain is built after the textures so its constructor receives them.
			if(m_oDynTerrain==null)
				m_oDynTerrain=CreateTerrain();

			return true;
		}

		protected override void Render(IRenderer oRenderer,c3dCamera oCamera,cExtent oFullExtent,
										int ixObject,ref bool pSkipAll)
		{
			if(m_oDynTerrain!=null)
			{
				oRenderer.VertexRenderer.DefineTexFactorScales(m_bWireframe,1.0f,1,1.0f,1);
				m_oDynTerrain.RenderObject(oRenderer,oCamera.m_oFrustum,oCamera.m_oEyePos);
			}
		}

		public override bool Is3D()
		{
			return true;
		}

		protected override bool CheckRenderingMode(IRenderer oRenderer,c3dCamera oCamera)
		{
			eRenderingPassModes RenderMode=oRenderer.RenderMode;
			// Terrain draws only during the All pass or the polygon passes.
			return RenderMode==eRenderingPassModes.All || RenderMode==eRenderingPassModes.Polygons2D || RenderMode==eRenderingPassModes.Polygons3D;
		}

		internal override bool IsKindOfTerrainType()
		{
			return true;
		}

		protected override TreeNode GetTreeNode()
		{
			if(m_oTreeNode!=null) return m_oTreeNode;
			m_oTreeNode=base.GetTreeNode();
			m_oTreeNode.ImageIndex=m_oTreeNode.SelectedImageIndex=cMapLegendCtrl.GetImageIndex("HeightFile");
			return m_oTreeNode;
		}

		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			// When the same source is already open, Open returns true without reloading.
			if(!this.NeedOpenSourceName(sSourceName,bReadOnly)) return true;

			this.Close();

			try
			{
				m_oHgtFile=new cHeightFile(sSourceName);
				// The grid is resized before the extent is read.
				this.CheckHeightFileLOD();
				if(this.Name.Length<=0) this.Name=Path.GetFileNameWithoutExtension(sSourceName);
				m_oExtent=m_oHgtFile.GetExtent();
				m_oExtent.VerifyNoNull(1,false);
				ExecuteTransform(oWorkspace,m_oExtent,true);
				ExecuteProjectsZ(m_oExtent);
				m_eInitFlags &=~eObjectFlags.InitExtent;
				m_eInitFlags &=~eObjectFlags.InitError;
				// The base is always opened read-only, whatever bReadOnly is.
				return base.Open(sSourceName,true,oWorkspace);
			}
			catch(Exception)
			{
				return false;
			}
		}

		protected override bool CloseSourceName()
		{
			if(this.IsOpen())
			{
				// The textures and terrain are disposed before the height file they were built
				// from.
				if(m_oTextures!=null)
				{
					m_oTextures.Dispose();
					m_oTextures=null;
				}
				if(m_oDynTerrain!=null)
				{
					m_oDynTerrain.Dispose();
					m_oDynTerrain=null;
				}
				if(m_oHgtFile!=null)
				{
					m_oHgtFile.Dispose();
					m_oHgtFile=null;
				}
				m_eInitFlags &=~eObjectFlags.InitResources;
				GC.Collect();
				return base.CloseSourceName();
			}
			return false;
		}

		public override bool IsOpen()
		{
			return m_oHgtFile!=null && m_oHgtFile.IsOpen();
		}

		public override bool InitExtent()
		{
			// Opens the source lazily when no file is loaded and a source name is known; otherwise
			// it reports whether the InitExtent flag is still set.
			if(this.m_oHgtFile==null && this.m_sSourceName.Length>0 && this.Open(this.m_sSourceName,this.m_bReadOnly,this.m_oWorkspace))
				return base.InitExtent();
			return ((this.m_eInitFlags & eObjectFlags.InitExtent)!=0);
		}

		#endregion

		#region <Métodos privados>

		private void DisposeTerrain(bool bDisposeTerrain, bool bDisposeTextures)
		{
			if(bDisposeTerrain && m_oDynTerrain!=null)
			{
				m_oDynTerrain.Dispose();
				m_oDynTerrain=null;
			}

			if(bDisposeTextures && m_oTextures!=null)
			{
				m_oTextures.Dispose();
				m_oTextures=null;
				// When the terrain is kept but its textures are gone, it is detached from them so
				// it does not hold disposed textures.
				if(m_oDynTerrain!=null)
					m_oDynTerrain.SetTextureParameters(null);
			}
		}

		private bool CheckHeightFileLOD()
		{
			// Only LOD methods other than None need a special grid size. The larger axis is
			// rounded with RoundToBase(n,2,true), and both axes become that value plus one: if it
			// returns 512, the grid becomes 513 by 513.
			if(m_oHgtFile!=null && m_eLODMethod!=eLODMethodTypes.None && !cDynTerrainGeom.IsValidForLOD(m_oHgtFile.zCols, m_oHgtFile.zRows))
			{
				int iNewAxis=System.Math2.RoundToBase((m_oHgtFile.zCols>m_oHgtFile.zRows)?m_oHgtFile.zCols:m_oHgtFile.zRows,2,true);
				return m_oHgtFile.Calibrate(iNewAxis+1,iNewAxis+1);
			}
			return true;
		}

		private cDynTerrainGeom CreateTerrain()
		{
			switch(this.m_eLODMethod)
			{
				case eLODMethodTypes.McNally:
				{
					return new cDynSeumasTerrain(m_oExtent,m_oHgtFile,m_oTextures);
				}
				default:
				{
					return new cDynCustomTerrain(m_oExtent,m_oHgtFile,m_oTextures,m_iLODStepXY);
				}
			}
		}

		private cTextures CreateTextures(IRenderer oRenderer)
		{
			Cursor oCursor=Cursor.Current;
			// The wait cursor is restored on every return path, including errors.
			Cursor.Current=Cursors.WaitCursor;

			try
			{
				switch(m_eTextureMethod)
				{
					case eTextureMethodTypes.HeightMap:
					{
						Bitmap oBitmap=m_oHgtFile.CreateHeightBitmap(m_iHBmSize,m_iHBmSize,true,m_bZzeroIsOcean);
						cTextures oTextures=oRenderer.CreateTextures(oBitmap,m_oExtent,null,m_bWireframe);
						// The bitmap is not kept once the textures have been created from it.
						oBitmap.Dispose();
						Cursor.Current=oCursor;
						return oTextures;
					}
					case eTextureMethodTypes.Image:
					{
						cTextures oTextures=oRenderer.CreateTextures(m_sTextureFile,m_oExtent,null,m_bWireframe);
						Cursor.Current=oCursor;
						return oTextures;
					}
					default:
					{
						Cursor.Current=oCursor;
						return null;
					}
				}
			}
			catch(Exception e)
			{
				Cursor.Current=oCursor;
				// The error is shown and null is returned, which PrepareRenderer turns into the
				// None method.
				MessageBox.Show(e.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}

			return null;
		}

		internal override bool GetWireframe()
		{
			return m_bWireframe;
		}

		internal override void SetWireframe(bool bWireframe)
		{
			m_bWireframe=bWireframe;
			if(m_oTextures!=null)
			{
				// Textures already created take the new flag; textures created later receive it
				// through CreateTextures.
				foreach(ITexture texture in m_oTextures.pTextures)
					texture.Wireframe=bWireframe;
			}
		}

		internal override double FixTrrHeight(double x,double y,double zTrrHeight)
		{
			if(m_oHgtFile!=null)
			{
				// The workspace point is converted into this file's SRS before the grid is
				// searched; a point the search cannot resolve keeps the given height.
				tPoint3D oPt3D=(tPoint3D)m_oWorkspace.ResetTransform(this.SRS,new tPoint3D(x,y));
				double z;
				if(m_oHgtFile.SearchMdtZ(oPt3D.x,oPt3D.y,out z))
					return z;
			}
			return zTrrHeight;
		}

		#endregion

		public override IPropertyPage[] GetPropertyPages()
		{
			// The general object page comes first, then the height-file page, and both are joined
			// with the pages from DoPreparingPropertyPages.
			IPropertyPage[]	oPages=new IPropertyPage[2];
			oPages[0]=new c3dObjectPage(this);
			oPages[1]=new c3dHeightFilePage(this);
			return cPropertySheet.ConcatPropertyPages(oPages,this.DoPreparingPropertyPages());
		}
	}
}
