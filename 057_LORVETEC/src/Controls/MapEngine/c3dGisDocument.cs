/*
 * Loads a GIS document: Open reads a map configuration from a source and looks up the layer whose
 * id is IdRtLayer. An existing file path is wrapped in a Jet OLE DB connection string, and any
 * other string is passed on as it is. Open builds one child c3dObject per feature of that layer,
 * but opens only the children whose feature is enabled. Rendering, wireframe, purge and
 * terrain-height calls are forwarded to that child collection, and the cached extent is rebuilt
 * whenever the child count differs from m_iPrevCountObjects. The legend tree mirrors the layer
 * hierarchy, and closing closes every child before the configuration is unloaded.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Catalog.GeoModel;


namespace LORVETEC.Controls.MapEngine
{

	/// <summary>
	/// Clase que implementa la interface de comunicación con un documento GIS.
	/// </summary>

	[Serializable]

	public class c3dGisDocument:c3dObject
	{

		#region <Miembros públicos>

		/// <summary>
		/// Set only by Open and cleared by CloseSourceName; IsOpen needs both this and m_oObjects
		/// to be non-null.
		/// </summary>
		private cMapConfiguration m_oCfgInfo;
		/// <summary>
		/// Id of the configuration layer used as this document's root; defaults to 1 in the
		/// parameterless constructor, and Open throws if no layer has this id.
		/// </summary>
		public int IdRtLayer;

		internal c3dObjects m_oObjects;
		/// <summary>
		/// Child count when the extent was last computed; -1 means never, so any non-empty
		/// collection forces GetExtent or PrepareRenderer to rebuild the extent.
		/// </summary>
		private int m_iPrevCountObjects=-1;

		#endregion


		public c3dGisDocument()
		{
			this.IdRtLayer=1;
			this.m_oCfgInfo=null;
			this.m_oObjects=null;
		}

		public c3dGisDocument(c3dGisDocument oObject):base(oObject)
		{
		}

		#region <Métodos públicos>

		public override void Serialize(c3dObject oObject)
		{
			base.Serialize(oObject);
			// The cast throws InvalidCastException when the source is not a c3dGisDocument.
			c3dGisDocument oc3dObject=(c3dGisDocument)oObject;
			this.IdRtLayer=oc3dObject.IdRtLayer;
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			// The base writes its attributes with the element left open, so IdRtLayer can be added
			// before this method closes the element itself.
			base.Serialize(oXwriter,false);
			oXwriter.WriteAttributeString("IdRtLayer",this.IdRtLayer.ToString());
			oXwriter.WriteEndElement();
		}

		public override void Serialize(XmlTextReader oXreader)
		{
			base.Serialize(oXreader);
			// A missing attribute yields null, which Convert.ToInt32 turns into 0.
			this.IdRtLayer=Convert.ToInt32(oXreader.GetAttribute("IdRtLayer"));
		}

		#endregion


		public c3dObjects Objects
		{
			get
			{
				return this.m_oObjects;
			}
		}

		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			// Closing first releases the previous children and configuration, so reopening does
			// not leak or mix them.
			this.Close();

			string sSource;
			if(System.IO.File.Exists(sSourceName))
			{
				// A default Name is set only when none is given: the file name without extension
				// here, or the type name plus a hash of the Guid below.
				sSource=string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};",sSourceName);
				if(this.Name.Length<=0) this.Name=System.IO.Path.GetFileNameWithoutExtension(sSourceName);
			}
			else
			{
				sSource=sSourceName;
				if(this.Name.Length<=0) this.Name=this.GetType().Name+" "+this.Guid.GetHashCode().ToString();
			}

			m_oCfgInfo=new cMapConfiguration();
			if(m_oCfgInfo.LoadInfo(sSource))
			{
				cMapLayer oRtLayer=m_oCfgInfo.GetRootLayer().GetLayer(IdRtLayer);
				if(oRtLayer==null)
					throw new Exception(string.Format("Identifier IdRtLayer={0} not found in document configuration",IdRtLayer));
				oRtLayer.PurgeInvalidObjects();

				cMapFeature[] pFeatures=oRtLayer.GetFeaturesZOrdered();

				int i=0;
				int iCount=(pFeatures!=null)?pFeatures.Length:0;
				// This table exists only while the children are built; it is set back to null
				// after the extent is fixed.
				base.m_oFeatures=new Hashtable(iCount);
				m_oObjects=new c3dObjects(this.m_oWorkspace,iCount);

				// The extent is reset to empty so that only the children opened below add to it.
				m_oExtent.Dummy();
				// The z-ordered array is walked from its end, so for features [A,B,C] the children
				// are added as C, B, A.
				for(i=iCount-1;i>=0;i--)
				{
					cMapFeature oFeature=pFeatures[i];
					c3dObject oObject=c3dWorkspace.CreateObject(oFeature,false,bReadOnly,oWorkspace);
					if(oObject!=null)
					{
						// Keeping the feature on the child lets the second pass check whether it
						// is enabled; that cast assumes every feature is a cMapGralObject.
						oObject.m_oForceUseFeature=oFeature;
						oObject.SRS=this.SRS;
						this.m_oObjects.Add(oObject,true);
					}
				}

				// Second pass: disabled children stay unopened and add nothing to the extent;
				// storing the count stops GetExtent from rebuilding this extent right away.
				iCount=m_iPrevCountObjects=m_oObjects.Count;
				for(i=iCount-1;i>=0;i--)
				{
					c3dObject oObject=m_oObjects[i];
					if(((cMapGralObject)oObject.m_oForceUseFeature).GetEnabled())
					{
						oObject.Open(oObject.SourceName,oObject.m_bReadOnly,oWorkspace);
						this.m_oExtent.Add(oObject.GetExtent());
					}
				}

				cExtent oExtent=new cExtent(true);
				// A fixed layer extent is transformed to workspace coordinates and can only shrink
				// the computed one: computed x 0..100 with fixed x 10..50 gives 10..50, while
				// fixed x -20..200 leaves 0..100.
				if(oRtLayer.GetFixExtent(ref oExtent))
				{
					ExecuteTransform(oWorkspace,oExtent,true);
					m_eInitFlags |=eObjectFlags.InitGorgExtent;
					if(oExtent.xLow>m_oExtent.xLow) m_oExtent.xLow=oExtent.xLow;
					if(oExtent.yLow>m_oExtent.yLow) m_oExtent.yLow=oExtent.yLow;
					if(oExtent.xHigh<m_oExtent.xHigh) m_oExtent.xHigh=oExtent.xHigh;
					if(oExtent.yHigh<m_oExtent.yHigh) m_oExtent.yHigh=oExtent.yHigh;
				}
				
				m_oFeatures=null;

				if(m_oWorkspace!=null && m_oWorkspace.IsGorgLoaded())
					m_eInitFlags &=~eObjectFlags.InitRenderer;

				// The extent and error flags are cleared before the base Open records the source.
				m_eInitFlags &=~eObjectFlags.InitExtent;
				m_eInitFlags &=~eObjectFlags.InitError;
				return base.Open(sSourceName,bReadOnly,oWorkspace);
			}
			else
				return false;
		}

		/// <summary>
		/// Does nothing and returns false when no configuration is loaded, so calling Close twice
		/// is harmless.
		/// </summary>
		protected override bool CloseSourceName()
		{
			if(this.m_oCfgInfo!=null)
			{
				if(m_oObjects!=null)
				{
					int i=0;
					int iCount=this.m_oObjects.Count;
					for(;i<iCount;i++)
					{
						 // cada objeto cerrará sus objetos hijos
						this.m_oObjects[i].Close();
					}
					this.m_oObjects.Clear();
					this.m_oObjects=null;
				}
				// Resetting the count forces the next extent query to recompute.
				this.m_iPrevCountObjects=-1;
				m_oCfgInfo.UnloadInfo();
				m_oCfgInfo=null;
				return base.CloseSourceName();
			}
			return false;
		}

		public override bool IsOpen()
		{
			return (this.m_oCfgInfo!=null && this.m_oObjects!=null);
		}

		internal override bool IsKindOfGisDocument()
		{
			return true;
		}

		protected override TreeNode GetTreeNode()
		{
			if(m_oTreeNode!=null) return m_oTreeNode;
			m_oTreeNode=base.GetTreeNode();
			m_oTreeNode.ImageIndex=m_oTreeNode.SelectedImageIndex=cMapLegendCtrl.GetImageIndex("GisDocument");
			return m_oTreeNode;
		}

		/// <summary>
		/// Recursive: the root layer reuses the supplied tree node and every other layer gets its
		/// own node. A map object whose only feature has IgnoreParentInTreeView set is shown
		/// directly under the layer, while any other object gets a group node holding each
		/// feature's node. Features without a created child are skipped, and sub-layers follow in
		/// z-order.
		/// </summary>
		private TreeNode CreateLegendLayerNode(TreeView oTreeView, cMapLayer oLayer, TreeNode oRtTreeNode)
		{
			int i,iCount;
			TreeNode oLegendNode;
			if(oLayer.Id==this.IdRtLayer)
				oLegendNode=oRtTreeNode;
			else
			{
				oLegendNode=cMapLegendCtrl.CreateTreeNode(oLayer,oLayer.Description,oLayer.GetEnabled(),cMapLegendCtrl.GetImageIndex(oLayer.GetEnabled()?"MapLayerON":"MapLayerOFF"));
			}

			c3dObject oObject;
			TreeNode oTreeNode, oSubTreeNode;
			cMapObject oMapObject;
			cMapFeature oFeature;

			cMapObject[] pMapObjects=oLayer.GetObjectsOrderedByDescr();
			for(i=0,iCount=pMapObjects.Length;i<iCount;i++)
			{
				oMapObject=pMapObjects[i];
				// An object with no features would have no pFeatures[0], so it is skipped.
				if(oMapObject.NumFeatures==0) continue;
				if(oMapObject.NumFeatures>1 || !oMapObject.pFeatures[0].IgnoreParentInTreeView())
				{
					oLegendNode.Nodes.Add(
						oTreeNode=cMapLegendCtrl.CreateTreeNode(
							oMapObject,oMapObject.Description,
							oMapObject.GetEnabled(),cMapLegendCtrl.GetImageIndex(oMapObject.GetEnabled()?"MapObjectON":"MapObjectOFF")));

					for(int j=0,jCount=oMapObject.NumFeatures;j<jCount;j++)
					{
						oFeature=oMapObject.pFeatures[j];
						oObject=m_oObjects.GetObject(oFeature);
						if(oObject==null) continue;
						oSubTreeNode=oObject.GetLegendNode(oTreeView);
						oSubTreeNode=(TreeNode)oSubTreeNode.Nodes[0].Clone();	// el nodo representativo del objeto.
						oTreeNode.Nodes.Add(oSubTreeNode);
					}
				}
				else
				{
					oFeature=oMapObject.pFeatures[0];
					oObject=m_oObjects.GetObject(oFeature);
					if(oObject==null) continue;
					oSubTreeNode=oObject.GetLegendNode(oTreeView);
					oSubTreeNode=(TreeNode)oSubTreeNode.Nodes[0].Clone();	// el nodo representativo del objeto.
					oLegendNode.Nodes.Add(oSubTreeNode);
				}
			}

			cMapLayer[] pLayers=oLayer.GetLayersZOrdered();
			for(i=0,iCount=pLayers.Length;i<iCount;i++)
				oLegendNode.Nodes.Add(this.CreateLegendLayerNode(oTreeView,pLayers[i],oRtTreeNode));

			return oLegendNode;
		}

		public override TreeNode GetLegendNode(TreeView oTreeView)
		{
			TreeNode oGisDocNode=this.GetTreeNode();
			// The cached node is cleared first so that repeated calls rebuild the tree instead of
			// appending duplicates.
			oGisDocNode.Nodes.Clear();
			
			cMapLayer oRootLayer=(m_oCfgInfo!=null)?m_oCfgInfo.GetRootLayer().GetLayer(IdRtLayer):null;
			// Without a configuration or root layer the legend falls back to a flat list of the
			// children's own legend nodes.
			if(m_oCfgInfo==null || oRootLayer==null)
			{
				for(int i=0,iCount=(m_oObjects!=null)?m_oObjects.Count:0;i<iCount;i++)
					oGisDocNode.Nodes.Add(this.m_oObjects[i].GetLegendNode(oTreeView));
			}
			else
			{
				oGisDocNode=this.CreateLegendLayerNode(oTreeView,oRootLayer,oGisDocNode); 
			}
			return oGisDocNode;
		}

		internal override bool GetWireframe()
		{
			if(m_oObjects!=null)
			{
				// Reports true as soon as any child is in wireframe.
				foreach(c3dObject oObject in m_oObjects)
				{
					if(oObject.GetWireframe()) return true;
				}
			}
			return false;
		}

		internal override void SetWireframe(bool bWireframe)
		{
			if(m_oObjects!=null)
			{
				foreach(c3dObject oObject in m_oObjects)
					oObject.SetWireframe(bWireframe);
			}
		}

		protected override bool PrepareRenderer(IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll)
		{
			int i,iCount;

			iCount=(m_oObjects!=null)?m_oObjects.Count:0;
			// Unlike GetExtent, this rebuild also adds the extents of children that are still
			// empty.
			if(iCount>0 && m_iPrevCountObjects!=iCount)
			{
				m_oExtent.Dummy();
				for(i=0;i<iCount;i++)
					m_oExtent.Add(this.m_oObjects[i].GetExtent());
				m_iPrevCountObjects=iCount;
			}
			
			if(m_oObjects==null || !base.PrepareRenderer(oRenderer,oCamera,ixObject,ref pSkipAll))
				return false;
			if(pSkipAll) return false;

			for(i=0;i<iCount;i++)
			{
				// The flags are OR-ed, so one child that needs drawing makes the whole document
				// draw; pSkipAll aborts the pass at once.
				m_bNeedDrawObject|=m_oObjects[i].MyPrepareRenderer(oRenderer,oCamera,i,ref	pSkipAll);
				if(pSkipAll) return false;
			}

			return m_bNeedDrawObject;
		}

		protected override void Render(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll)
		{
			if(!m_bNeedDrawObject) return;

			// Compares enum values, so any pass mode declared with a higher value than Points2D
			// counts as a layer pass.
			bool bNowLayerPass=oRenderer.RenderMode>eRenderingPassModes.Points2D;

			int i,iCount;
			c3dObject oObject;

			iCount=m_oObjects.Count;
			for(i=0;i<iCount;i++)
			{
				oObject=m_oObjects[i];
				if(!oObject.CheckNowDrawObject(oCamera,bNowLayerPass)) continue;

				m_oWorkspace.m_OnBeforeRenderObject(oCamera, oObject, bNowLayerPass);

				oObject.MyRender(oRenderer,oCamera,oFullExtent,i,ref pSkipAll);
				// When the pass is aborted, the after-render callback for this object is not
				// raised.
				if(pSkipAll) return;

				m_oWorkspace.m_OnAfterRenderObject(oCamera, oObject, bNowLayerPass);
			}
		}

		protected override bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera)
		{
			// Always accepts the pass; each child filters itself in CheckNowDrawObject.
			return true;
		}

		public override bool Is3D()
		{
			return true;
		}

		public override cExtent GetExtent()
		{
			int iCount=(m_oObjects!=null)?m_oObjects.Count:0;
			if(iCount>0 && m_iPrevCountObjects!=iCount)
			{
				m_oExtent.Dummy();
				for(int i=0;i<iCount;i++)
				{
					cExtent oExtent=this.m_oObjects[i].GetExtent();
					// Children whose extent is still empty, such as unopened ones, are left out of
					// the union.
					if(!oExtent.IsDummy()) m_oExtent.Add(oExtent);
				}
				m_iPrevCountObjects=iCount;
			}
			return m_oExtent;
		}

		protected override void PurgeResources(IRenderer oRenderer, cExtent oFrExtent)
		{
			if(m_oObjects!=null)
			{
				for(int i=0,iCount=this.m_oObjects.Count;i<iCount;i++)
					m_oObjects[i].MyPurgeResources(oRenderer,oFrExtent);
			}
		}

		internal override double FixTrrHeight(double x,double y,double zTrrHeight)
		{
			// With no children the given terrain height is returned unchanged.
			return (m_oObjects!=null)?m_oObjects.FixTrrHeight(x,y,zTrrHeight):zTrrHeight;
		}
	}
}
