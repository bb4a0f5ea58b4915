/*
 * Wraps a raster or terrain "universe" served by an ITerrainServer as a workspace object. Open
 * creates the server from a connection string, and assigning Universe then loads its extent, pixel
 * size and tiles. A positive pixel size means terrain mode: a quad tree of server tiles is
 * compiled once into an object renderer. Otherwise one background texture covering the map window
 * extent is fetched and rebuilt whenever the render camera changes. A northing offset, in whole
 * millions, is computed against the other workspace objects' extent and added to this extent and
 * the tree. Close or Dispose release the tree and renderer through DisposeResources.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Services.RasterServer;
using LORVETEC.Services.TerrainServer;

namespace LORVETEC.Controls.MapEngine
{
	[Serializable()]	
	public class c3dTerrain : c3dObject
	{
		/// <summary>
		/// An empty name means no universe is loaded; IsOpen needs both this name and a server.
		/// </summary>
		private string m_sUniverse = string.Empty;

		/// <summary>
		/// Created by the factory in Open and set to null in CloseSourceName; most queries return
		/// false or null while it is null.
		/// </summary>
		internal ITerrainServer m_oTrrServer;
		/// <summary>
		/// Holds the server's root tiles in terrain mode, or a single tile carrying the background
		/// texture otherwise; DisposeResources and UpdateDrawingBackgroundImage replace or release
		/// it.
		/// </summary>
		internal _QuadTerrainTree m_oTrrTree;
		/// <summary>
		/// Copy of the last render camera, compared in PrepareRenderer to detect changes; its
		/// m_bForced2D flag turns off all Z lookups.
		/// </summary>
		internal c3dCamera m_oCamera = new c3dCamera();
		/// <summary>
		/// Northing shift currently added to the extent and the tree: zero or plus or minus 2, 3 or
		/// 4 million, as chosen by CalculateYoffset.
		/// </summary>
		internal double m_dYoffset; 
		internal ITexture.cTransparency m_oTransparency = new ITexture.cTransparency();
		/// <summary>
		/// When set, PrepareRenderer forces 2D and Is3D returns false.
		/// </summary>
		internal bool m_bMakeAs2D;
		/// <summary>
		/// Height added to Z values by the UpdateMdtZ overloads.
		/// </summary>
		public float ZoffsetToTerrain3D;
		/// <summary>
		/// Also serves as the terrain-mode flag through SupportTerrainMode: positive means terrain
		/// mode, -1 means plain 2D image.
		/// </summary>
		internal double m_dPixelSize = 1;
		/// <summary>
		/// Built lazily in PrepareRenderer, and only in terrain mode.
		/// </summary>
		protected IObjectRenderer m_oObRenderer;
		
		public delegate void LoadedTextureEventHandler(c3dTerrain oOwnerFile, Bitmap oTexture, cExtent oExtent);
		private LoadedTextureEventHandler m_evLoadedTexture;

		internal bool m_bWireframe;

		/// <summary>
		/// Wraps a caught exception so that Open can copy the inner HResult through a public setter
		/// before testing it.
		/// </summary>
		private class _Exception : Exception
		{
			public _Exception(string message, Exception innerException) : base(message, innerException)
			{
			}
			public new int HResult
			{
				get {return base.HResult;}
				set {base.HResult = value;}
			}
		}

		public c3dTerrain() : base()
		{
			new cElement();
		}

		public c3dTerrain(c3dTerrain oObject) : base((c3dObject)oObject)
		{
			new cElement();
		}
	
		/// <summary>
		/// Releases the renderer and tree before the base object is disposed.
		/// </summary>
		public override void Dispose()
		{
			DisposeResources();
			base.Dispose ();
		}

		/// <summary>
		/// Copies display settings only; the server, universe and tree are not shared with the
		/// source object.
		/// </summary>
		public override void Serialize(c3dObject oObject)
		{
			base.Serialize (oObject);
			c3dTerrain oTerrain = (c3dTerrain)oObject;
			m_dYoffset = oTerrain.m_dYoffset;
			m_oTransparency.Copy(oTerrain.m_oTransparency);
			m_bMakeAs2D = oTerrain.m_bMakeAs2D;
			ZoffsetToTerrain3D = oTerrain.ZoffsetToTerrain3D;
		}
	
		/// <summary>
		/// The Yoffset attribute is recalculated against the workspace rather than taken from the
		/// field. Passing false keeps the element open so the attributes and the transparency can
		/// be written before it is closed here.
		/// </summary>
		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			double dYoffsetToSerialize = CalculateYoffset(true);
			base.Serialize(oXwriter, false);
			oXwriter.WriteAttributeString("Yoffset", dYoffsetToSerialize.ToString());
			oXwriter.WriteAttributeString("MakeAs2D", m_bMakeAs2D.ToString());
			oXwriter.WriteAttributeString("ZoffsetToTerrain3D", ZoffsetToTerrain3D.ToString(ClassHelper.EngCultureInfo));
			m_oTransparency.Serialize(oXwriter);
			oXwriter.WriteEndElement();
		}
	
		/// <summary>
		/// When the MakeAs2D or ZoffsetToTerrain3D attributes are missing or empty, they default to
		/// false and 0.
		/// </summary>
		public override void Serialize(XmlTextReader oXreader)
		{
			base.Serialize(oXreader);
			m_dYoffset = Convert.ToDouble(oXreader.GetAttribute("Yoffset"));
			string sVal = oXreader.GetAttribute("MakeAs2D");
			m_bMakeAs2D = (sVal != null && sVal.Length > 0) ? Convert.ToBoolean(sVal) : false;
			sVal = oXreader.GetAttribute("ZoffsetToTerrain3D");
			ZoffsetToTerrain3D = (sVal != null && sVal.Length > 0) ? ClassHelper.ToSingle(sVal) : 0;
			m_oTransparency.Serialize(oXreader);
		}

		public ITexture.cTransparency Transparency
		{
			get {return m_oTransparency;}
		}

		internal cTerrainRenderer TerrainRenderer
		{
			get {return m_oObRenderer as cTerrainRenderer;}
		}

		/// <summary>
		/// Three pages of its own come first, followed by any pages added by
		/// DoPreparingPropertyPages.
		/// </summary>
		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] ppPages = new IPropertyPage[3];
			ppPages[0] = new c3dTerrainPage(this);
			ppPages[1] = new c3dTerrainUniversesPage(this);
			ppPages[2] = new c3dTransparencyPage(m_oTransparency, this.m_oWorkspace);
			return cPropertySheet.ConcatPropertyPages(ppPages, DoPreparingPropertyPages());
		}

		/// <summary>
		/// Raised with the bitmap as decoded, before it is padded to the square texture size.
		/// </summary>
		internal void NotifyLoadedTexture(Bitmap bmp, cExtent oExtent)
		{
			if (m_evLoadedTexture !=null) m_evLoadedTexture(this, bmp, oExtent);
		}
		/// <summary>
		/// Both accessors are synchronized, so subscriptions from several threads do not race on
		/// the delegate.
		/// </summary>
		public event LoadedTextureEventHandler OnLoadedTexture
		{
			[MethodImpl(MethodImplOptions.Synchronized)] 
			add	{m_evLoadedTexture += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {m_evLoadedTexture -= value;}
		}
		
		/// <summary>
		/// Writes a temporary XML configuration listing each image library, then opens it through
		/// the local server. The file is deleted in finally, once Open has returned, so the server
		/// has to read it during that call. The object is marked Temporary even if opening fails.
		/// </summary>
		public bool Open(string sUniverseName, string[] pLibraryImgFiles, string[] pLibraryMdtFiles, c3dWorkspace oWorkspace)
		{
			string sTmpDoc = FileHelper.GetTempFileName(@"xml");
			try
			{
				using (XmlTextWriter oXmlTw = new XmlTextWriter(sTmpDoc, System.Text.Encoding.UTF8))
				{
					oXmlTw.Formatting = Formatting.Indented;
					oXmlTw.WriteStartDocument();
					oXmlTw.WriteComment("Documento temporal de configuración de universo ráster 2D/3D.");
					oXmlTw.WriteComment("Example Cartography Ltd. - author@cartography.example ");
					oXmlTw.WriteStartElement("Configuración");
					oXmlTw.WriteStartElement("Remoting");
					oXmlTw.WriteEndElement();
					oXmlTw.WriteStartElement("Capas");
					oXmlTw.WriteStartElement("Capa");
					oXmlTw.WriteAttributeString("nombre", string.Empty);
					oXmlTw.WriteStartElement("Universo");
					oXmlTw.WriteAttributeString("nombre", sUniverseName);
					int i=0; 
					int iMaxImgZip = pLibraryImgFiles.GetLength(0);
					// When no Z library array is given, -1 never equals the image count, so no Z
					// attribute is written.
					int iMaxMdtZip = pLibraryMdtFiles !=null ? pLibraryMdtFiles.GetLength(0) : -1;
					for (;i<iMaxImgZip;i++)
					{
						oXmlTw.WriteStartElement("librería");
						oXmlTw.WriteString(pLibraryImgFiles[i]);
						// Z libraries are paired with image libraries by index only when both
						// arrays have the same length; empty entries are skipped.
						if (iMaxImgZip == iMaxMdtZip)
							if (pLibraryMdtFiles[i] != string.Empty)
								oXmlTw.WriteAttributeString("libreríaz", pLibraryMdtFiles[i]);
						oXmlTw.WriteEndElement();	
					}
					oXmlTw.WriteEndElement();
					oXmlTw.WriteEndElement();
					oXmlTw.WriteEndElement();
					oXmlTw.WriteEndElement();
					oXmlTw.WriteEndDocument();
					oXmlTw.Flush();
					oXmlTw.Close();
				}
				// For example, universe "U1" with config "t.xml" gives
				// "RasterServerType=LocalGDI;XmlConfigFile=t.xml;Universe=U1;".
				return Open(string.Format("RasterServerType=LocalGDI;XmlConfigFile={0};Universe={1};", sTmpDoc, sUniverseName), true, oWorkspace);
			}
			finally
			{
				this.Temporary = true;
				File.Delete(sTmpDoc);
			}
		}

		/// <summary>
		/// Returns true at once if the same source is already open; otherwise closes the current
		/// universe first. Assigning Universe is the step that loads extent and tiles, so it must
		/// run after m_oTrrServer is set.
		/// </summary>
		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
		{
			//Si estamos ante el mismo universo, todo correcto..
			if (!NeedOpenSourceName(cGisFile.EncodeConnectionString(sSourceName), bReadOnly))
				return true;
			//Cerramos el universo 
			this.Close();
			try
			{	
				//Reseteamos y decodificamos el string de conexión 
				sSourceName = cGisFile.DecodeConnectionString(sSourceName);
				//Solicitamos un servidor ráster en función del string de conexión
				int iSRS;
				m_oTrrServer = cRasterServerFactory.CreateObject(sSourceName, out iSRS);
				// A zero SRS from the factory leaves the current SRS unchanged.
				if (iSRS != 0) SRS = iSRS;
				if (oWorkspace != null) m_oWorkspace = oWorkspace;
				// Single-file formats take the universe name from the file name; any other source
				// reads it from a case-insensitive "Universe=" pair, and the first match wins.
				string sName = Path.GetExtension(sSourceName).ToLower();
				switch (sName)
				{
					case @".ecw":
					case ".jp2":
					case ".sid":
						Universe = Path.GetFileNameWithoutExtension(sSourceName);
						break;
					default:
						string[] pParams = sSourceName.Split(';');
						for (int i=0,max=pParams.GetLength(0); i<max; i++)
						{
							string[] pParam = pParams[i].Split('=');
							if (pParam.GetLength(0)==2 && string.Compare(pParam[0],"Universe",true)==0)
							{
								Universe = pParam[1];
								break;
							}
						}
						break;
				}
				//Asignamos las marcas 
				m_eInitFlags &= ~(eObjectFlags.InitExtent | eObjectFlags.InitAttributes);
				// The Universe setter raised InitExtent; these flags are cleared again before the
				// base class opens the encoded source.
				return base.Open(cGisFile.EncodeConnectionString(sSourceName), bReadOnly, oWorkspace);
			}
			catch(Exception oErr)
			{
				// Every error ends in a false return. The message box and the trace appear only
				// for one HResult value, and only once per object, because UnavaliableData stays
				// set afterwards.
				_Exception ex = new _Exception(string.Empty, oErr);
				ex.HResult = oErr.HResult;
				if (ex.HResult==-2146233088 &&
					(m_eInitFlags & eObjectFlags.UnavaliableData)==0)
				{
					MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Objects.PromptUnauthorized") + Environment.NewLine + oErr.Message, LORVETEC.Data.ResourceHelper.GetString("Application.Title"),MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					m_eInitFlags |=  eObjectFlags.UnavaliableData;
					IRenderer.TraceErrorFile(@"c3dTerrain::Open(); " + oErr.ToString());
				}
			}
			return false;
		}

		/// <summary>
		/// If this object was the workspace's default terrain, that role passes to the first other
		/// terrain that supports terrain mode, or to none. Then the tree, universe, extent and
		/// offset are reset.
		/// </summary>
		protected override bool CloseSourceName()
		{
			if (IsOpen())
			{
				if (m_oWorkspace != null)
				{
					if (m_oWorkspace.m_oTerrainDEF == this)
					{
						m_oWorkspace.m_oTerrainDEF = null;
						foreach(c3dTerrain oFileTrr in m_oWorkspace.Objects.GetObjects(typeof(c3dTerrain), null, true))
						{
							if (oFileTrr != this && oFileTrr!=null && oFileTrr.SupportTerrainMode)
							{
								m_oWorkspace.m_oTerrainDEF = oFileTrr;
								break;
							}
						}
					}
				}
				DisposeResources();
				m_sUniverse = string.Empty;
				m_eInitFlags |= eObjectFlags.InitExtent;
				m_oExtent.Dummy();
				m_dYoffset = 0;
				m_oTrrServer = null;
				return base.CloseSourceName ();
			}
			return false;
		}

		/// <summary>
		/// Releases the object renderer and the tree, then forces a full collection and waits for
		/// finalizers before clearing InitPolymap.
		/// </summary>
		protected virtual void DisposeResources()
		{
			//Liberamos chismes 3D
			if (m_oObRenderer != null)
			{
				m_oObRenderer.Dispose();
				m_oObRenderer =null;
			}
			if (m_oTrrTree != null)
			{
				m_oTrrTree.Dispose();
				m_oTrrTree = null;
			}
			System.GC.Collect(); 
			System.GC.WaitForPendingFinalizers();
			m_eInitFlags &= ~eObjectFlags.InitPolymap;
		}

		public override bool IsOpen()
		{
			return( m_oTrrServer !=null && m_sUniverse.Length>0 );
		}

		/// <summary>
		/// Reopens lazily when the server is gone but a source name is kept; otherwise reports
		/// whether InitExtent is still pending.
		/// </summary>
		public override bool InitExtent()
		{
			if (m_oTrrServer==null && m_sSourceName.Length>0)
				if (Open(m_sSourceName, m_bReadOnly, m_oWorkspace))
					return base.InitExtent();
	
			return ((m_eInitFlags & eObjectFlags.InitExtent) != 0);
		}
		
		protected override TreeNode GetTreeNode()
		{
			if (this.m_oTreeNode != null)
				return m_oTreeNode;
			m_oTreeNode = base.GetTreeNode ();
			m_oTreeNode.ImageIndex = m_oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex("Terrain");
			return m_oTreeNode;
		}
		
		/// <summary>
		/// With no tree, returns false with z set to 0.
		/// </summary>
		public bool SearchMdtZ(tPoint3D pt, out double z)
		{
			if (m_oTrrTree==null)
			{
				z = 0;
				return false;
			}
			return m_oTrrTree.SearchMdtZ(pt.x, pt.y, out z);
		}
		
		public bool SearchMdtZ(double x, double y, out double z)
		{
			return SearchMdtZ(new tPoint3D(x, y), out z);
		}

		/// <summary>
		/// These overloads do nothing and return false when there is no tree or the camera is
		/// forced to 2D; otherwise the tree adds ZoffsetToTerrain3D.
		/// </summary>
		public bool UpdateMdtZ(ref tPoint3D pt)
		{
			if (m_oTrrTree==null || m_oCamera.m_bForced2D==true)
				return false;
			else			
				return m_oTrrTree.UpdateMdtZ(ref pt, ZoffsetToTerrain3D);
		}

		public bool UpdateMdtZ(cExtent oExtent)
		{
			if (m_oTrrTree==null || m_oCamera.m_bForced2D==true)
				return false;
			else			
				return m_oTrrTree.UpdateMdtZ(oExtent, ZoffsetToTerrain3D);
		}

		public bool UpdateMdtZ(cElement oElement)
		{
			if (m_oTrrTree==null || m_oCamera.m_bForced2D==true)
				return false;
			else			
				return m_oTrrTree.UpdateMdtZ(oElement, ZoffsetToTerrain3D);
		}

		/// <summary>
		/// The point is first taken back into this terrain's SRS through ResetTransform; if no
		/// height is found, the height passed in is returned.
		/// </summary>
		internal override double FixTrrHeight(double x, double y, double zTrrHeight)
		{
			if (m_oTrrTree != null)
			{
				double z;
				tPoint3D pWld = (tPoint3D)m_oWorkspace.ResetTransform(this.SRS, new tPoint3D(x,y));
				if (m_oTrrTree.SearchMdtZ(pWld.x, pWld.y, out z) )
					return z;
			}
			return zTrrHeight;
		}

		/// <summary>
		/// Adds a nonzero offset to both Y bounds and to the tree. Zero only clears the field
		/// without touching the extent, so any earlier offset must already have been removed, as
		/// ResetGorgOffset does.
		/// </summary>
		protected void FixYoffset(double dYoffset)
		{
			if (dYoffset != 0)
			{
				m_dYoffset = dYoffset;
				m_oExtent.yLow += m_dYoffset;
				m_oExtent.yHigh += m_dYoffset;
				if (m_oTrrTree != null) 
					m_oTrrTree.FixYoffset(m_dYoffset);
			}
			else
				m_dYoffset = 0;
		}
		/// <summary>
		/// Removes the current offset from the extent and the tree first, so offsets never add up,
		/// then computes and applies a new one against the given extent.
		/// </summary>
		internal void ResetGorgOffset(cExtent oWldExtent, bool bResetTransformAtWorkspaceExtent)
		{
			if (m_dYoffset != 0)
			{
				m_oExtent.yLow -= m_dYoffset;
				m_oExtent.yHigh -= m_dYoffset;
				if (m_oTrrTree != null) 
					m_oTrrTree.FixYoffset(-m_dYoffset);
				m_dYoffset = 0;
			}
			FixYoffset(CalculateYoffset(oWldExtent, bResetTransformAtWorkspaceExtent));
		}
		/// <summary>
		/// Compares against the extent of the workspace's other objects; with no workspace it keeps
		/// the current offset.
		/// </summary>
		protected double CalculateYoffset(bool bResetTransformAtWorkspaceExtent)
		{
			double dFixOffset = m_dYoffset;
			if (m_oWorkspace == null)
				return dFixOffset;
			int iImgType;
			cExtent oNoterrExtent = m_oWorkspace.CalculateObjectsExtent(false, null, null, false, out iImgType);
			return CalculateYoffset(oNoterrExtent, bResetTransformAtWorkspaceExtent);
		}
		/// <summary>
		/// Both lower Y values are rounded down to whole millions. An offset is chosen only when
		/// neither extent contains the other in 2D. For example, a workspace yLow of 4,512,300
		/// gives 4,000,000 and a terrain yLow of 512,300 gives 0, so the difference of 4,000,000
		/// selects +4,000,000. A difference under 2,000,000 keeps the current offset.
		/// </summary>
		internal double CalculateYoffset(cExtent oNoterrExtent, bool bResetTransformAtWorkspaceExtent)
		{
			double dFixOffset = m_dYoffset;
			if (m_oWorkspace == null)
				return dFixOffset;
			cExtent oThisExtent;
			oThisExtent = m_oExtent;
			// When InitGorgExtent is set, this extent is first transformed into the workspace
			// system so both extents are compared in the same system.
			if (!oThisExtent.IsDummy() && (m_eInitFlags & eObjectFlags.InitGorgExtent)!=0)
				oThisExtent = (cExtent)m_oWorkspace.ApplyTransform(this.SRS, oThisExtent.Clone());
			if (!oNoterrExtent.IsDummy() && !oThisExtent.IsDummy())
			{
				if (bResetTransformAtWorkspaceExtent)
				{
					oNoterrExtent = (cExtent)m_oWorkspace.ResetTransform(this.SRS, oNoterrExtent.Clone());
					oThisExtent = (cExtent)m_oWorkspace.ResetTransform(this.SRS, oThisExtent.Clone());
				}
				double yLow1 = System.Math.Floor(oNoterrExtent.yLow/1000000.0) * 1000000.0;
				double yLow2 = System.Math.Floor(oThisExtent.yLow/1000000.0) * 1000000.0;
				if  (!oNoterrExtent.Contains2D(oThisExtent) && !oThisExtent.Contains2D(oNoterrExtent))
				{
					if (yLow1 - yLow2 >= 4000000.0)
						dFixOffset = 4000000.0d;
					else if (yLow1 - yLow2 >= 3000000.0)
							dFixOffset = 3000000.0d;
					else if (yLow1 - yLow2 >= 2000000.0)
						dFixOffset = 2000000.0d;
					else if (yLow2 - yLow1 >= 4000000.0)
						dFixOffset = -4000000.0d;
					else if (yLow2 - yLow1 >= 3000000.0)
						dFixOffset = -3000000.0d;
					else if (yLow2 - yLow1 >= 2000000.0)
						dFixOffset = -2000000.0d;
				}
			}
			return dFixOffset;
		}

		/// <summary>
		/// Swaps between the paired codes 23030/23130 and 25830/25930 only when the offset is
		/// exactly plus or minus 4,000,000; any other combination returns SRS unchanged.
		/// </summary>
		internal int CalculatedSRS
		{
			get
			{
				int iSRS = this.SRS;
				if (iSRS == 23030 && this.m_dYoffset == 4000000)
					iSRS = 23130;
				else if (iSRS == 25830 && this.m_dYoffset == 4000000)
					iSRS = 25930;
				else if (iSRS == 23130 && this.m_dYoffset == -4000000)
					iSRS = 23030;
				else if (iSRS == 25930 && this.m_dYoffset == -4000000)
					iSRS = 25830;
				return iSRS;
			}
		}

		/// <summary>
		/// Rebuilds the source name keeping only the segments that split into exactly one key and
		/// value, and replaces the Universe value. For example, "A=1;Universe=X;" with "Y" becomes
		/// "A=1;Universe=Y;".
		/// </summary>
		internal void UpdateSourceName(string sUniverseName)
		{
			string sNewSourceName = string.Empty;
			string[] pParams = m_sSourceName.Split(';');
			for (int i=0,max=pParams.GetLength(0); i<max; i++)
			{
				string[] pParam = pParams[i].Split('=');
				if (pParam.GetLength(0)==2)
				{
					if (string.Compare(pParam[0],"Universe",true)==0)
						sNewSourceName += string.Format("{0}={1};", pParam[0], sUniverseName);
					else
						sNewSourceName += string.Format("{0};", pParams[i]);
				}
			}
			m_sSourceName = sNewSourceName;
		}
	
		/// <summary>
		/// Ignored when there is no server or the name matches case-insensitively. Otherwise it
		/// drops the old resources, queries the universe's extent, pixel size and type, then
		/// applies the offset, the workspace transform and the Z projection, in that order.
		/// </summary>
		public virtual string Universe
		{
			get {return m_sUniverse;}
			set
			{
				if (m_oTrrServer == null || (string.Compare(m_sUniverse, value, true) == 0))
					return;
				DisposeResources();
				
				m_sUniverse = value;
				m_eInitFlags |= eObjectFlags.InitExtent;
				m_oExtent.Dummy();
				if (Name.Length <=0 )
					Name = m_sUniverse;
				int iTrrType;
				cExtent oTrrExtent = new cExtent(true);
				m_oTrrServer.GetUniverseInfo(m_sUniverse, out oTrrExtent.xLow, out oTrrExtent.yLow, out oTrrExtent.xHigh, out oTrrExtent.yHigh,
					                                      out oTrrExtent.zLow, out oTrrExtent.zHigh, out m_dPixelSize, out iTrrType);
				// A type above zero turns on terrain mode. The setter keeps the pixel size just
				// read, or uses 1 if it is not positive; false sets it to -1.
				SupportTerrainMode = (iTrrType > 0);
				m_oExtent.Copy(oTrrExtent);
				FixYoffset(CalculateYoffset(true));
				m_oExtent.VerifyNoNull(1, false);
				ExecuteTransform(m_oWorkspace, m_oExtent, true);
				ExecuteProjectsZ(m_oExtent);	
				FixPredefinedTerrain(oTrrExtent);
				//Si el  terreno soporta el modo terreno, entonces..
				if (SupportTerrainMode)
				{
					if (m_oTrrTree == null)
						InitTerrainTiles();
					//Velamos por la consistencia del universo actual 
					if (m_oWorkspace != null)
					{
						c3dTerrain oTerrainCln = m_oWorkspace.m_oTerrainDEF;
						m_oWorkspace.m_oTerrainDEF = this;
						if (oTerrainCln !=null && oTerrainCln!=this && oTerrainCln.Is3D()!=Is3D())
							foreach(c3dFeatureFile oFileVct in m_oWorkspace.m_oObjects.GetObjects(typeof(c3dFeatureFile), null, true))
							{
								oFileVct.m_bMskIs3D = 0;
								oFileVct.DisposeResources();
							}
					}
				}
				else 
				if (m_oWorkspace != null && m_oWorkspace.m_oTerrainDEF == null)
				{
					m_oWorkspace.m_oTerrainDEF = this;
				}
			}
		}

		/// <summary>
		/// Returns null rather than an empty array when the server is missing or reports no names.
		/// </summary>
		public string[] AvailableUniversesAt(double x, double y)
		{
			if (m_oTrrServer!= null)
			{
				string[] pTrrNames = m_oTrrServer.AvailableUniversesAt(x, y);
				if (pTrrNames!= null && pTrrNames.GetLength(0)>0)
					return pTrrNames;
			}
			return null;

		}

		public string[] AvailableUniversesAt(string sUniverseName, double x, double y)
		{
			if (m_oTrrServer!= null)
			{
				string[] pTrrNames = m_oTrrServer.AvailableUniversesAt(sUniverseName, x, y);
				if (pTrrNames!= null && pTrrNames.GetLength(0)>0)
					return pTrrNames;
			}
			return null;

		}

		/// <summary>
		/// Shows the wait cursor while the root tiles load, and restores it in finally even if the
		/// server throws.
		/// </summary>
		protected virtual bool InitTerrainTiles()
		{
			Cursor cCls = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				m_oTrrTree = new _QuadTerrainTree(this, m_oTrrServer.GetTerrainRootTiles(m_sUniverse));
			}
				finally
			{
				Cursor.Current = cCls;
			}
			return (m_oTrrTree != null);
		}

		/// <summary>
		/// The state must be an object array holding the renderer and then the extent;
		/// AsyncReloading stays set for the whole update.
		/// </summary>
		private void AsyncUpdateDrawingBackgroundImage(object state)
		{
			object[] pArgs = (object[])state;
			m_eInitFlags |= eObjectFlags.AsyncReloading;
			UpdateDrawingBackgroundImage(pArgs[0] as IRenderer, pArgs[1] as cExtent, true);
			m_eInitFlags &= ~eObjectFlags.AsyncReloading;
		}
		
		/// <summary>
		/// Requests one image of the unprojected frame extent, scaled so its longer side is 1024.
		/// For example, a 2000 by 1000 extent gives 1024 by 512, and a square extent gives 1024 by
		/// 1024.
		/// </summary>
		internal virtual bool UpdateDrawingBackgroundImage(IRenderer oRenderer, cExtent oFrExtent, bool bExecuteAsyncCompile)
		{
			cExtent oUnProjExtent = (cExtent)MyResetTransform(oFrExtent.Clone());
			Cursor cCls = Cursor.Current;
			Cursor.Current = Cursors.AppStarting;
			try
			{	
				//Calculamos el tamaño de las tiles en función del extent y el pixel realsize.
				int OPT_TEXTURE_SIZE = 1024;
				ITexture.OPT_TEXTURE_SIZE = OPT_TEXTURE_SIZE;
				double dExtentWdt = oUnProjExtent.xHigh - oUnProjExtent.xLow;
				double dExtentHgt = oUnProjExtent.yHigh - oUnProjExtent.yLow;
				int iWidth  = (dExtentWdt>dExtentHgt) ? OPT_TEXTURE_SIZE : (int)(OPT_TEXTURE_SIZE * (dExtentWdt/dExtentHgt));
				int iHeight = (dExtentWdt<dExtentHgt) ? OPT_TEXTURE_SIZE : (int)(OPT_TEXTURE_SIZE * (dExtentHgt/dExtentWdt));
				//Obtenemos la imagen..
				Bitmap bmpTileFix = null;
				MemoryStream oMemStream = null;
				try
				{
					// The offset is taken off the Y bounds because the server works in unshifted
					// coordinates.
					byte[] pImage = m_oTrrServer.GetImage(m_sUniverse, oUnProjExtent.xLow, oUnProjExtent.yLow-m_dYoffset, oUnProjExtent.xHigh, oUnProjExtent.yHigh-m_dYoffset, iWidth,iHeight);
					if (pImage == null || pImage.GetLength(0)<=0)
					{
						Cursor.Current = cCls;
						return false;
					}
					oMemStream = new MemoryStream(pImage);
					bmpTileFix = BitmapHelper.FromStream(oMemStream);
				}
				catch(Exception oErr)
				{
					IRenderer.TraceErrorFile(@"c3dTerrain::UpdateDrawingBackgroundImage_1(); " + oErr.ToString());
					bmpTileFix = BitmapHelper.CreateBitmapLabeled(new Size(iWidth, iHeight), string.Format(LORVETEC.Data.ResourceHelper.GetString("Terrain.PromptUnavailableImage"), oErr.Message), Brushes.LightCyan);
				}						
				//Notificamos de la carga..
				if (bmpTileFix.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed
					||  bmpTileFix.PixelFormat == System.Drawing.Imaging.PixelFormat.Format4bppIndexed
					||  bmpTileFix.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
				{
					bmpTileFix = BitmapHelper.FixPixelFormat(bmpTileFix, System.Drawing.Imaging.PixelFormat.Format24bppRgb, true);
				}
				NotifyLoadedTexture(bmpTileFix, oFrExtent);
				//Redimensioamos la textura a los cánones..
				float fFracDimX = 1;
				float fFracDimY = 1;
				// A non-square image is drawn at the top left of a white 1024 square, and the
				// factors record the used fraction; 512 of 1024 gives 0.5.
				if (iWidth != OPT_TEXTURE_SIZE  ||  iHeight != OPT_TEXTURE_SIZE)
				{
					fFracDimX = (float)iWidth / (float)OPT_TEXTURE_SIZE;
					fFracDimY = (float)iHeight / (float)OPT_TEXTURE_SIZE;
					Bitmap bmpTileFix2 = new Bitmap(OPT_TEXTURE_SIZE, OPT_TEXTURE_SIZE, bmpTileFix.PixelFormat);
					System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpTileFix2);
					g.FillRectangle(Brushes.White, 0, 0, OPT_TEXTURE_SIZE, OPT_TEXTURE_SIZE);
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					g.DrawImage(bmpTileFix, 0, 0, iWidth, iHeight);
					g.Dispose();
					bmpTileFix.Dispose();
					bmpTileFix = bmpTileFix2;
				}
				//Guardamos la textura..
				c3dTile oTrrTile = new c3dTile(1, 1, 1, oUnProjExtent.Clone(), OPT_TEXTURE_SIZE);
				oTrrTile.Image = new byte[0];
				_QuadTerrainTree oNewTrrTree = new _QuadTerrainTree( this, new c3dTile[]{oTrrTile} );
				ITexture oTexture = null;
				// In the async path the bitmap is encoded, as BMP for 32-bit ARGB and JPEG
				// otherwise, and compiled by the terrain renderer, after which the workspace is
				// asked to repaint. Otherwise the renderer creates the texture straight from the
				// bitmap.
				if (bExecuteAsyncCompile)
				{
					//Lanzamos el proceso de compilación de la tile en el thread de la operación gráfica
					MemoryStream oMemStreamBmp = new MemoryStream();
					bmpTileFix.Save(oMemStreamBmp, bmpTileFix.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Jpeg);
					oTrrTile.Image = oMemStreamBmp.GetBuffer(); oMemStreamBmp.Close();

					//Esperamos que compile la textura para saber cuando refrescar la pantalla para pintarla..
					oTexture = TerrainRenderer.CompileTextureTile(oRenderer, this, oTrrTile);
					oTexture.FactorOkX = fFracDimX; oTexture.FactorOkY = fFracDimY;
					m_oWorkspace.NotifyInvalidate();
				}
				else oTexture = oRenderer.CreateTexture(bmpTileFix, oFrExtent, m_oTransparency, fFracDimX, fFracDimY);
				oNewTrrTree.Childs[0].Texture = oTexture;
				//Eliminamos la imagen obtenida del servidor de manera sincrona.
				if (oMemStream != null) oMemStream.Close();
				bmpTileFix.Dispose();
				//Liberamos esquema antiguo y asignamos el nuevo
				_QuadTerrainTree oOldTrrTree = m_oTrrTree; 
				m_oTrrTree = oNewTrrTree; 
				if (oOldTrrTree != null) {oOldTrrTree.Dispose(); oOldTrrTree=null;}
			}
			catch(Exception oErr)
			{
				IRenderer.TraceErrorFile(@"c3dTerrain::UpdateDrawingBackgroundImage(); ERROR=" + oErr.ToString());
			}
			Cursor.Current = cCls;
			return (m_oTrrTree != null);
		}

		/// <summary>
		/// Makes the stored viewport one pixel smaller in each dimension, so it no longer matches
		/// the viewport of the next render camera.
		/// </summary>
		internal void ResetCameraState()
		{
			Size szPrev = m_oCamera.Viewport;
			m_oCamera.m_oViewport = new Size(szPrev.Width-1, szPrev.Height-1);
		}

		//Función virtual que supone el enganche para la gestión de la presentación del 
		//terreno predefino del marco de referencia.
		internal virtual bool FixPredefinedTerrain(cExtent oTerrainExtent)
		{
			return false;
		}
		//Función virtual que supone el enganche para la gestión de la presentación del 
		//terreno predefino del marco de referencia.
		internal virtual bool FixPredefinedTile(c3dTile oTile, out cExtent pTransformedExtent)
		{
			pTransformedExtent = null;
			return false;
		}
		//Función virtual que supone el enganche para la gestión de la presentación del 
		//terreno predefino del marco de referencia.
		internal virtual void FixPredefinedRendererTile(IRenderer oRenderer, 
			                                   _QuadTerrainTile oQuadTile, 
											   cTerrainRenderer.cVertexBuffer oVertexBufer, 
											   int iVertexLevelLOD,
											   ITexture oTexture)
		{
		}
		//Función virtual que supone el enganche para la gestión de la presentación del 
		//terreno predefino del marco de referencia.
		internal virtual cExtent ToRendererSystem(cExtent oExtent)
		{
			return oExtent;
		}
		//Función virtual que supone el enganche para la gestión de la presentación del 
		//terreno predefino del marco de referencia.
		internal virtual bool FixPredefinedErrorThreshold(c3dCamera oCamera,
													 ref double dMaxTexelThreshold,
													 ref double dMaxVertexThreshold)
		{
			return false;
		}

		/// <summary>
		/// Outside forced 2D this returns the live extent, so changing it changes this object; in
		/// forced 2D it returns a new copy without Z.
		/// </summary>
		public override cExtent GetExtent()
		{
			if (!m_oCamera.m_bForced2D)
				return m_oExtent;
			else
				return new cExtent(m_oExtent.xLow, m_oExtent.yLow, m_oExtent.xHigh, m_oExtent.yHigh);
		}
		/// <summary>
		/// The tree is transformed only after the base transform succeeds.
		/// </summary>
		protected override bool ExecuteTransform(c3dWorkspace oWorkspace, cExtent oExtent, bool bApplyTransform)
		{
			if (base.ExecuteTransform (oWorkspace, oExtent, bApplyTransform))
			{
				if (m_oTrrTree != null)
					m_oTrrTree.ExecuteTransform(bApplyTransform);
				return true;
			}
			return false;
		}
		//Función que controlará que un extent está dentro del extent del frustum de la cámara.
		internal virtual bool OverlapsBlockExtent(c3dCamera oCamera, bool bLookAtAs2D, cExtent oExtent)
		{
			// The 2D test also uses the eye height.
			if (bLookAtAs2D)
				return oCamera.m_oFrustum.Overlaps2D(oExtent, oCamera.m_oEyePos.z);
			return oCamera.m_oFrustum.Overlaps(oExtent);
		}

		/// <summary>
		/// Forced 2D applies when either the camera or this object asks for it. Camera tracking and
		/// resource building are skipped during shadow passes.
		/// </summary>
		protected override bool PrepareRenderer(IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll)
		{
			m_oCamera.m_bForced2D = oCamera.m_bForced2D || this.m_bMakeAs2D;
			if (m_oTrrServer == null || !base.PrepareRenderer (oRenderer, oCamera, ixObject, ref pSkipAll))
				return false;
			//Comprobamos si la cámara de render del terreno ha cambiado y aprovechamos para preparar compilar las tiles 2D (en caso de necesitarlo)
			if ((m_oWorkspace.m_eInitFlags & eObjectFlags.RenderingShadow) == 0)
			{
				c3dCameraPos oPrevCamera = new c3dCameraPos(m_oCamera);
				c3dCameraPos oNextCamera = new c3dCameraPos(oCamera);
				// The change is measured before the new camera is copied into m_oCamera; reversing
				// this order would never report a change.
				bool hasCameraChanged = (oPrevCamera != oNextCamera);
				oNextCamera.CopyAt(m_oCamera);
				
				//Los terrenos 2D 
				if (!SupportTerrainMode)
				{
					// While panning no rebuild happens; the camera is asked to refresh once
					// panning ends.
					if (oCamera.IsPanning)
					{
						hasCameraChanged = false; 
						oCamera.RefreshAtPanningFinalized = true;
					}
					// The image is rebuilt synchronously when there is no tree yet, or when the
					// camera changed outside bitmap export.
					if (m_oTrrTree == null || (hasCameraChanged && !oRenderer.IsBitmapContext()))
					{
						cMapWndCtrl oMapWindow = this.m_oWorkspace.MapWindowOwner;
						if (oMapWindow == null)
							return false;
						UpdateDrawingBackgroundImage(oRenderer, oMapWindow.GetExtent(true), false);
					}
				}
					// Verificamos si debe construirse el objeto renderizador de los objetos 3D del terreno TIN-MDT
				else
				if (m_oObRenderer == null) 
				{
					//Compilamos también las texturas para que todo quede bien apilado en la gráfica..
					if (m_oTrrTree != null && m_oTrrTree.Childs !=null)
						foreach (_QuadTerrainTile oChild in m_oTrrTree.Childs)
							oChild.CompileResourceTile(oRenderer, m_oTrrTree, false);
					m_oObRenderer = oRenderer.CreateObjectRenderer (this);
				}
			}
			return true;
		}
		
		/// <summary>
		/// In 2D mode the single tile's texture is drawn if present. After a bitmap export,
		/// textures that do not match that renderer are released.
		/// </summary>
		protected override void Render(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll)
		{
			if (!SupportTerrainMode)
			{
				ITexture oPlainTexture = (m_oTrrTree!=null ? m_oTrrTree.Childs[0].Texture : null);
				if (oPlainTexture == null)
					return;
				oPlainTexture.PushDrawingState(true);
				oPlainTexture.RenderObject(this, false);
				oPlainTexture.PopsDrawingState(true);
				//Liberamos la textura -en las proyecciones de la cámara - si la proyección es en bitmap..
				//nos saltamos los frames sin render o AsVector=true.
				if (oRenderer.IsBitmapContext())
					m_oTrrTree.DisposeIncompatible(oRenderer);
			}
			else
				MyRenderObject(oRenderer, oCamera, oFullExtent, ixObject, ref pSkipAll, false);
		}
		/// <summary>
		/// Redefined mode passes FixPredefinedRendererTile to the tree as a per-tile handler;
		/// otherwise no handler is used.
		/// </summary>
		internal void MyRenderObject(IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll, bool bRedefinedMode)
		{
			if (m_oTrrTree == null)
				return;
			//Mostramos el terreno
			PushDrawingState(oRenderer, oCamera, ixObject);
			//En caso de ser una proyección procedente de la exportación bitmap, evitamos el refresco.
			bool bBitmapState = oRenderer.IsBitmapContext();
			if (bRedefinedMode)
			{
				m_oTrrTree.Render(oRenderer, oCamera, bBitmapState, new cTerrainRenderer.RendererGeometryTileHandler(FixPredefinedRendererTile));
			}
			else
			{
				m_oTrrTree.Render(oRenderer, oCamera, bBitmapState, null);
			}
			PopsDrawingState(oRenderer);
			//Liberamos la textura si la proyección es en bitmap..
			//nos saltamos los frames sin render o AsVector=true.
			if (bBitmapState)
				m_oTrrTree.DisposeIncompatible(oRenderer);
		}

		/// <summary>
		/// Left empty so that no drawing state of the base class is applied around the terrain.
		/// </summary>
		protected override void PushDrawingState(IRenderer oRenderer, c3dCamera oCamera, int ixObject)
		{
		}
		protected override void PopsDrawingState(IRenderer oRenderer)
		{
		}
		/// <summary>
		/// Draws only in the All, Polygons2D and Polygons3D passes.
		/// </summary>
		protected override bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera)
		{
			eRenderingPassModes en = (eRenderingPassModes)oRenderer.RenderMode;
			return (en == eRenderingPassModes.All ||
				en == eRenderingPassModes.Polygons2D   	     
				   || en == eRenderingPassModes.Polygons3D);
		}

		/// <summary>
		/// True only for a 3D extent when MakeAs2D is off.
		/// </summary>
		public override bool Is3D()
		{
			return( m_oExtent.Is3D() && !m_bMakeAs2D );
		}

		internal bool SupportTerrainMode
		{
			get {return (m_dPixelSize > 0);}
			set {m_dPixelSize = value ? (m_dPixelSize<=0 ? 1: m_dPixelSize) : -1;}
		}

		internal override bool GetWireframe()
		{
			return m_bWireframe;
		}
		/// <summary>
		/// The new setting is also passed to the tree when one exists.
		/// </summary>
		internal override void SetWireframe(bool bWireframe)
		{
			m_bWireframe = bWireframe;
			if (m_oTrrTree != null)
				m_oTrrTree.SetWireframe(bWireframe);
		}
		
		/// <summary>
		/// Always true for this class.
		/// </summary>
		internal override bool IsKindOfTerrainType()
		{
			return true;
		}
	}
}
