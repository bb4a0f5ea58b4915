/*
 * Shows a map window's workspace as a legend tree and lets the user act on it. Each c3dObject gets
 * a node, and nodes can be grouped into nested dataset folders, with layers, map objects, features
 * and symbols below them. Static helpers find nodes by tag or by path, build and restyle nodes,
 * and place objects into folder chains built from each object's Dataset path; the instance methods
 * apply them to the inner tree. The nested MyTreeView paints each node's symbol after the native
 * paint, handles double-click toggles and property sheets, and reorders the workspace objects to
 * match the tree after an internal drag. The context menu is rebuilt from the node under the mouse
 * each time it opens. MapWindow must be set for selection, symbol painting and most commands to
 * work, because the tree cancels selection and skips symbol painting while it is null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using LORVETEC;
using LORVETEC.Data;
using LORVETEC.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.Win32;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.PrinterEngine;
using LORVETEC.Graphics.Utilities;
using LORVETEC.Services.RasterServer;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Implements IUserItem so the legend can be placed in print templates, although the ToImage
	/// overloads below only produce a blank bitmap of the requested size.
	/// </summary>
	public class cMapLegendCtrl : System.Windows.Forms.UserControl, LORVETEC.Graphics.PrinterEngine.IUserItem
	{
		#region Declaración

		#region Controles del Formulario
		/// <summary>
		/// Menu attached to treLegend. Every item's Visible and Enabled state is recomputed in
		/// oContextMenu_Popup each time it opens, so values set here or in resources are only
		/// initial.
		/// </summary>
		private System.Windows.Forms.ContextMenu oContextMenu;
		private System.Windows.Forms.MenuItem cmuExpanderNode;
		private System.Windows.Forms.MenuItem cmuCollapseNode;
		private System.Windows.Forms.MenuItem cmuClose;
		private System.Windows.Forms.MenuItem cmuSaveAs;
		private System.Windows.Forms.MenuItem cmuSeparator0;
		/// <summary>
		/// The inner tree that holds every legend node. Being a MyTreeView gives it symbol
		/// painting, drag-and-drop and the m_bCancelCollapse and m_bForcedSelected handling used by
		/// the helpers below.
		/// </summary>
		private cMapLegendCtrl.MyTreeView treLegend;

		#endregion
		#region Controles Eventuales del Formulario
		/// <summary>
		/// Items that oContextMenu_Popup hides on every opening and shows again only for matching
		/// node types, such as versioning items for versionable feature files or feature filters
		/// for feature files with several child nodes.
		/// </summary>
		private System.Windows.Forms.MenuItem cmuSeparator1;
		private System.Windows.Forms.MenuItem cmuAddVersion;
		private System.Windows.Forms.MenuItem cmuSelVersion;
		private System.Windows.Forms.MenuItem cmuResVersion;
		private System.Windows.Forms.MenuItem cmuSeparator2;
		private System.Windows.Forms.MenuItem cmuOffAllFeatures;
		private System.Windows.Forms.MenuItem cmuOnnAllFeatures;
		private System.Windows.Forms.MenuItem cmuOnnPntFeatures;
		private System.Windows.Forms.MenuItem cmuOnnLnsFeatures;
		private System.Windows.Forms.MenuItem cmuOnnPolFeatures;
		private System.Windows.Forms.MenuItem cmuOnnTxtFeatures;
		private System.Windows.Forms.MenuItem cmuSeparator3;
		private System.Windows.Forms.MenuItem cmuOnnAllSymbols;
		private System.Windows.Forms.MenuItem cmuOffAllSymbols;
		private System.Windows.Forms.MenuItem cmuSeparator4;
		private System.Windows.Forms.MenuItem cmuAddFolder;
		private System.Windows.Forms.MenuItem cmuDelFolder;
		private System.Windows.Forms.MenuItem cmuRnmFolder;
		private System.Windows.Forms.MenuItem cmuZoomTo;
		private System.Windows.Forms.MenuItem cmuSeparator5;
		private System.Windows.Forms.MenuItem cmuYesReadOnly;
		private System.Windows.Forms.MenuItem cmuNonReadOnly;
		private System.Windows.Forms.MenuItem cmuRsrLegend;
		#endregion

		/// <summary> 
		/// Variable del diseñador requerida.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Read by CreateParams when the window handle is created; the BorderStyle setter recreates
		/// the handle so that a change takes effect.
		/// </summary>
		private BorderStyle m_enuBorderStyle;
		/// <summary>
		/// Kept in step with treLegend.m_oMapWnd by the MapWindow setter. Both are cleared in
		/// Dispose, after which the tree stops painting symbols and cancels every selection.
		/// </summary>
		protected cMapWndCtrl m_oMapWnd;
		/// <summary>
		/// When true, the popup disables the editing items, OnDragEnter ignores drags, and clicks
		/// on a node's symbol box no longer open property sheets or show the hand cursor.
		/// </summary>
		private bool m_bReadOnly = false;
		#endregion

		#region Recursos de iconos, cursores y otros a nivel de clase
		/// <summary>
		/// Shared by every legend instance. The order in which icons are added defines the indexes
		/// that GetImageIndex returns.
		/// </summary>
		private static System.Windows.Forms.ImageList ms_oImageList;
		private static Font ms_oDisabledFont;
		/// <summary>
		/// Size of the box where node symbols are drawn and hit-tested: the icon size minus 2 in
		/// each direction.
		/// </summary>
		private static System.Drawing.Size ms_oSymbSize;

		/// <summary>
		/// Runs once per type, so the shared image list exists before any instance constructor
		/// assigns it to treLegend.ImageList.
		/// </summary>
		static cMapLegendCtrl()
		{
			cMapLegendCtrl.InitializeComponentResources();
		}

		internal static void InitializeComponentResources() 
		{
			// A non-null image list serves as the "already loaded" flag, so repeated calls from
			// other internal code return at once.
			if (ms_oImageList != null) return;

			// Iniciando el estático que controla la carga de recursos (iconos, cursores, otros)
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine");

			// Cargando iconos para los nodos de la estructura
			ms_oImageList = new System.Windows.Forms.ImageList();
			// Every icon is loaded into a 16x16 slot. Adding or reordering icons here requires the
			// matching change in GetImageIndex, because nodes store only the numeric index.
			ms_oImageList.ImageSize = new System.Drawing.Size(16, 16);
			ms_oImageList.TransparentColor = System.Drawing.Color.Transparent;
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbEmptyNode.ico"));		// 0: nodo vacío
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbObject.ico"));			// 1: c3dObject genérico
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbDocument.ico"));		// 2: documento CXML
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbShapeFile.ico"));		// 3: shape de ArcGIS(ut)
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbGisDocument.ico"));	// 4: .asHST de ArcView
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbMapObject_ON.ico"));	// 5: MapObject ON
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbMapObject_OFF.ico"));	// 6: MapObject OFF
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbMapLayer_ON.ico"));	// 7: MapLayer ON
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbMapLayer_OFF.ico"));	// 8: MapLayer OFF
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbImageFile.ico"));		// 9: imagen
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbHeightFile.ico"));		// 10: relieve
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbTerrain.ico"));		// 11: terreno
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbObjectFile.ico"));		// 12: objeto 3d
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbQuadric.ico"));		// 13: cuádrica
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbMeshFile.ico"));		// 14: poligonal
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbPictureFile.ico"));	// 15: picture
			ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetIcon("tbGraphicsNode.ico"));	// 16: nodo de gráficos
			// The size is taken from the first image and reduced by 2 on each axis, so 16x16 icons
			// give a 14x14 symbol box for GetSymbRectNode.
			ms_oSymbSize = ms_oImageList.Images[0].Size; //todos los iconos son del mismo tamaño...
			ms_oSymbSize.Width -= 2;
			ms_oSymbSize.Height -= 2;
		}

		/// <summary>
		/// Exposes the shared list so other trees can use the same image indexes as this legend.
		/// </summary>
		public static System.Windows.Forms.ImageList DefaultImageList
		{
			get { return cMapLegendCtrl.ms_oImageList; }
		}

		/// <summary>
		/// Maps an alias to its slot in the shared image list, ignoring case because the alias is
		/// lowered first. An unknown alias falls back to 1, the generic object icon. For example,
		/// "MapLayerON" becomes "maplayeron" and returns 7. A null alias throws at ToLower.
		/// </summary>
		public static int GetImageIndex(string sAliasImage)
		{
			sAliasImage = sAliasImage.ToLower();
			if (sAliasImage == "emptynode") return 0;
			if (sAliasImage == "object") return 1;
			if (sAliasImage == "document") return 2;
			if (sAliasImage == "shapefile") return 3;
			if (sAliasImage == "gisdocument") return 4;
			if (sAliasImage == "mapobjecton") return 5;
			if (sAliasImage == "mapobjectoff") return 6;
			if (sAliasImage == "maplayeron") return 7;
			if (sAliasImage == "maplayeroff") return 8;
			if (sAliasImage == "imagefile") return 9;
			if (sAliasImage == "heightfile") return 10;
			if (sAliasImage == "terrain") return 11;
			if (sAliasImage == "objectfile") return 12;
			if (sAliasImage == "quadric") return 13;
			if (sAliasImage == "meshfile") return 14;
			if (sAliasImage == "picturefile") return 15;
			if (sAliasImage == "graphicsnode") return 16;
			return 1;
		}

		/// <summary>
		/// Italic version of Control.DefaultFont, created on first use and cached statically, so
		/// every disabled node across all legends shares one Font instance.
		/// </summary>
		public static System.Drawing.Font DefaultDisabledFont
		{
			get
			{
				if (ms_oDisabledFont == null)
				{
					ms_oDisabledFont = new Font(System.Windows.Forms.Control.DefaultFont,
						System.Windows.Forms.Control.DefaultFont.Style | System.Drawing.FontStyle.Italic);
				}
				return ms_oDisabledFont;
			}
		}

		/// <summary>
		/// Gives the rectangle left of the node's label where RenderNode draws the symbol and where
		/// clicks are hit-tested. For example, label bounds starting at left 40 and top 18 with a
		/// 14x14 symbol box give (24, 18, 14, 14), since 40 - 14 - 2 = 24.
		/// </summary>
		public static Rectangle GetSymbRectNode(System.Windows.Forms.TreeNode oTreeNode)
		{
			Rectangle oRect = oTreeNode.Bounds;
			return new Rectangle(oRect.Left - ms_oSymbSize.Width - 2, oRect.Top, ms_oSymbSize.Width, ms_oSymbSize.Height);
		}
		#endregion

		#region Estáticos
		/// <summary>
		/// Returns the tag of the nearest node, starting at oTreeNode itself, whose tag derives
		/// from eSearchType. When none is found and a c3dObject type is sought, it falls back on
		/// the node's own tag: an object is returned as is, a feature is looked up in the
		/// workspace, and a map object or layer is matched to the first workspace object that
		/// contains it. Null means nothing was resolved.
		/// </summary>
		internal object GetParentSafeObject(TreeNode oTreeNode, Type eSearchType)
		{
			TreeNode oParent = GetParentNode(oTreeNode, eSearchType);
			if (oParent == null && oTreeNode != null && m_oMapWnd != null && m_oMapWnd.m_oWorkspace != null
				&& ClassHelper.IsDerivedOfType(eSearchType, typeof(c3dObject)) )
			{
				if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dObject)))
				{
					return oTreeNode.Tag;
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapFeature)))
				{
					return m_oMapWnd.m_oWorkspace.m_oObjects.GetObject(oTreeNode.Tag as cMapFeature);
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapObject)))
				{
					// Linear scan of the workspace objects; the first object that reports
					// containing the map object wins.
					foreach (c3dObject oObject in m_oMapWnd.m_oWorkspace.m_oObjects)
					{
						if (oObject.ContainsCxmlObject(oTreeNode.Tag as cMapObject))
						{
							return oObject;
						}
					}
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapLayer)))
				{
					foreach (c3dObject oObject in m_oMapWnd.m_oWorkspace.m_oObjects)
					{
						if (oObject.ContainsCxmlObject(oTreeNode.Tag as cMapLayer))
						{
							return oObject;
						}
					}
				}
			}
			if (oParent == null) return null;
			return oParent.Tag;
		}
		
		/// <summary>
		/// Walks from the node itself up through its parents, so a node whose own tag matches is
		/// returned rather than its ancestor. Matching uses derived types, and the walk returns
		/// null once it passes the root.
		/// </summary>
		public static TreeNode GetParentNode(TreeNode oTreeNode, Type eSearchType)
		{
			if (oTreeNode == null) return null;
			if (oTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oTreeNode.Tag, eSearchType)) return oTreeNode;
			return GetParentNode(oTreeNode.Parent, eSearchType);
		}

		/// <summary>
		/// Searches each root subtree in order, depth first, and returns the first match, or null
		/// when the tree has none.
		/// </summary>
		public static TreeNode GetObjectNode(TreeView oTreeView, Type eSearchType, string sItemName)
		{
			TreeNode oFoundNodeIn = null;
			foreach (TreeNode oTreeNode in oTreeView.Nodes)
			{
				if ((oFoundNodeIn = cMapLegendCtrl.GetObjectNode(oTreeNode, eSearchType, sItemName)) != null)
				{
					return oFoundNodeIn;
				}
			}
			return null;
		}

		/// <summary>
		/// A null name matches any node; otherwise the node's FullPath must equal sItemName
		/// ignoring case, for example "base\roads" finds a Roads folder under Base. A null type
		/// matches any node; otherwise the tag's type must be exactly eSearchType, not a derived
		/// type, unlike GetParentNode. The node is checked before its children.
		/// </summary>
		public static TreeNode GetObjectNode(TreeNode oTreeNode, Type eSearchType, string sItemName)
		{
			if (sItemName == null || string.Compare(oTreeNode.FullPath, sItemName, true) == 0)
			{
				if (eSearchType == null || (oTreeNode.Tag != null 
					&& eSearchType == oTreeNode.Tag.GetType())) return oTreeNode;
			}

			TreeNode oFoundNodeIn = null;
			if (oTreeNode.Nodes != null)
			{
				foreach (TreeNode oNodeChild in oTreeNode.Nodes)
				{
					if ((oFoundNodeIn = GetObjectNode(oNodeChild, eSearchType, sItemName)) != null)
						return oFoundNodeIn;
				}
			}
			return null;
		}

		/// <summary>
		/// Name-and-type search over this legend's own tree.
		/// </summary>
		public virtual TreeNode GetObjectNode(Type eSearchType, string sItemName)
		{
			return cMapLegendCtrl.GetObjectNode(this.treLegend, eSearchType, sItemName);
		}

		/// <summary>
		/// Tag-based search over the whole tree, comparing tags to oObject with Equals.
		/// </summary>
		public static TreeNode GetObjectNode(TreeView oTreeView, object oObject)
		{
			return cMapLegendCtrl.GetObjectNode(oTreeView.Nodes, oObject);
		}

		/// <summary>
		/// Checks only this node, without recursion. A null tag or a null oObject never matches.
		/// </summary>
		public static TreeNode GetObjectNode(TreeNode oTreeNode, object oObject)
		{
			return (oTreeNode.Tag == null || oObject == null) 
				|| !oTreeNode.Tag.Equals(oObject) ? null : oTreeNode;
		}

		/// <summary>
		/// With bSearchingChilds the node and then its whole subtree are searched; without it, only
		/// the node itself is checked.
		/// </summary>
		public static TreeNode GetObjectNode(TreeNode oTreeNode, object oObject, bool bSearchingChilds)
		{
			if (bSearchingChilds)
			{
				if (oTreeNode.Tag != null && oObject != null && oTreeNode.Tag.Equals(oObject))
					return oTreeNode;
				return cMapLegendCtrl.GetObjectNode(oTreeNode.Nodes, oObject);
			}
			return cMapLegendCtrl.GetObjectNode(oTreeNode, oObject);
		}

		/// <summary>
		/// For each node in order, checks the node and then its whole subtree before moving to the
		/// next sibling, so the topmost match in display order is returned.
		/// </summary>
		public static TreeNode GetObjectNode(TreeNodeCollection oTreeNodes, object oObject)
		{
			for (int i = 0, n = oTreeNodes.Count; i < n; i++)
			{
				TreeNode foundOfTree;
				if ((foundOfTree = cMapLegendCtrl.GetObjectNode(oTreeNodes[i], oObject)) != null) return foundOfTree;
				if ((foundOfTree = cMapLegendCtrl.GetObjectNode(oTreeNodes[i].Nodes, oObject)) != null) return foundOfTree;
			}
			return null;
		}

		public virtual TreeNode GetObjectNode(object oObject)
		{
			return cMapLegendCtrl.GetObjectNode(this.treLegend.Nodes, oObject);
		}

		/// <summary>
		/// A WinForms TreeNode can belong to only one TreeView, so a node already placed in a
		/// different view is cloned, optionally without its children, before insertion. A node that
		/// is free or already in oTreeView is returned unchanged.
		/// </summary>
		internal static TreeNode GetTreeNodeIfNeededClone(TreeView oTreeView, TreeNode oTreeNode, bool bClearingChildNodes)
		{
			if (oTreeNode.TreeView != null && oTreeNode.TreeView != oTreeView)
			{
				TreeNode oNode = (System.Windows.Forms.TreeNode) oTreeNode.Clone();
				if (bClearingChildNodes) oNode.Nodes.Clear();
				return oNode;
			}
			return oTreeNode;
		}

		/// <summary>
		/// Looks for a folder with this path in the legend of the workspace's map window, so that
		/// an existing folder's dataset is reused. Returns null when there is no map window, no
		/// legend or no match.
		/// </summary>
		private static cMapDataset GetDataset(c3dWorkspace oWorkspace, string sNodeName)
		{
			cMapWndCtrl oMapWnd = oWorkspace.MapWindowOwner;
			if (oMapWnd != null && oMapWnd.Legend != null)
			{
				MyTreeView oLcTreeView = oMapWnd.Legend.treLegend;
				TreeNode oFoundNode = null;
				if ((oFoundNode = cMapLegendCtrl.GetObjectNode(oLcTreeView, typeof(cMapDataset), sNodeName)) != null)
				{
					return (cMapDataset) oFoundNode.Tag;
				}
			}
			return null;
		}

		/// <summary>
		/// An empty or null label becomes empty text. The same image is used for the selected and
		/// unselected states, so selecting a node does not change its icon. Colour and font come
		/// from UpdateObjectNode.
		/// </summary>
		public static TreeNode CreateTreeNode(object oTag, string sLabel, bool bEnabled, int iImageIndex)
		{
			TreeNode oNode = new TreeNode();
			oNode.Tag = oTag;
			oNode.Text = sLabel != null && sLabel.Length > 0 ? sLabel : string.Empty;
			oNode.ImageIndex = oNode.SelectedImageIndex = iImageIndex;
			cMapLegendCtrl.UpdateObjectNode(oNode, bEnabled);
			return oNode;
		}

		/// <summary>
		/// Created lazily by _MyExecuteAnimationBunny and painted after each native paint in
		/// MyTreeView.WndProc. cMapBunnyForm resets it to null itself once it has scrolled off the
		/// left edge.
		/// </summary>
		private cMapBunnyForm AnimationBunny = null;

		/// <summary>
		/// Restyles every node in the collection and, recursively, all of their descendants.
		/// </summary>
		public static void UpdateObjectNode(System.Windows.Forms.TreeNodeCollection oTreeNodes, bool bEnable, Color oDisableColor)
		{
			for (int i = 0, n = oTreeNodes.Count; i < n; i++)
			{
				cMapLegendCtrl.UpdateObjectNode(oTreeNodes[i], bEnable, oDisableColor);
				cMapLegendCtrl.UpdateObjectNode(oTreeNodes[i].Nodes, bEnable, oDisableColor);
			}
		}

		/// <summary>
		/// Uses red as the disabled colour.
		/// </summary>
		public static void UpdateObjectNode(System.Windows.Forms.TreeNodeCollection oTreeNodes, bool bEnable)
		{
			cMapLegendCtrl.UpdateObjectNode(oTreeNodes, bEnable, Color.Red);
		}

		/// <summary>
		/// Enabled nodes get the default fore colour and font; disabled nodes get oDisableColor and
		/// the shared italic font. A null node is ignored.
		/// </summary>
		public static void UpdateObjectNode(TreeNode oTreeNode, bool bEnable, Color oDisableColor)
		{
			if (oTreeNode == null) return;
			// Only a change is set: the legend calls this while painting, and each set repaints.
			Color oColor = bEnable ? System.Windows.Forms.Control.DefaultForeColor : oDisableColor;
			Font oFont = bEnable ? System.Windows.Forms.Control.DefaultFont : cMapLegendCtrl.DefaultDisabledFont;
			if (oTreeNode.ForeColor != oColor)
				oTreeNode.ForeColor = oColor;
			// The static Equals also handles a null NodeFont, which is what a node has while it
			// inherits the tree's font, so such a node gets the font set explicitly.
			if (!Equals(oTreeNode.NodeFont, oFont))
				oTreeNode.NodeFont = oFont;
		}

		public static void UpdateObjectNode(TreeNode oTreeNode, bool bEnable)
		{
			cMapLegendCtrl.UpdateObjectNode(oTreeNode, bEnable, Color.Red);
		}

		/// <summary>
		/// Layer, dataset and map object nodes switch between the ON and OFF icon and style
		/// according to the object's enabled state, then recurse into every child that has a tag.
		/// For example, a disabled cMapLayer gets index 8 with red italic text. Other kinds are
		/// only restyled.
		/// </summary>
		public static void UpdateObjectNode(TreeNode oTreeNode, IGisObjectNode oObject)
		{
			if (oObject is cMapLayer || oObject is cMapDataset)
			{
				oTreeNode.ImageIndex = oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex(oObject.GetEnabled() ? "MapLayerON" : "MapLayerOFF");
				cMapLegendCtrl.UpdateObjectNode(oTreeNode, oObject.GetEnabled());
				int iNmNodes = oTreeNode.Nodes.Count;
				for (int i = 0; i < iNmNodes; i++)
				{
					TreeNode oDataset = oTreeNode.Nodes[i];
					if (oDataset.Tag != null)
					{
						// Every tagged child is expected to implement IGisObjectNode; the cast
						// throws InvalidCastException otherwise.
						cMapLegendCtrl.UpdateObjectNode(oDataset, (IGisObjectNode) oDataset.Tag);
					}
				}
			}
			else if (oObject is cMapObject)
			{
				oTreeNode.ImageIndex = oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex(oObject.GetEnabled() ? "MapObjectON" : "MapObjectOFF");
				cMapLegendCtrl.UpdateObjectNode(oTreeNode, oObject.GetEnabled());
				int iNmNodes = oTreeNode.Nodes.Count;
				for (int i = 0; i < iNmNodes; i++)
				{
					TreeNode oDataset = oTreeNode.Nodes[i];
					if (oDataset.Tag != null)
					{
						cMapLegendCtrl.UpdateObjectNode(oDataset, (IGisObjectNode) oDataset.Tag);
					}
				}
			}
			else cMapLegendCtrl.UpdateObjectNode(oTreeNode, oObject.GetEnabled());
		}

		/// <summary>
		/// Styles the feature node from the enabled state of its current symbol, then clears and
		/// rebuilds its children. Nothing changes when the feature has no current symbol or the
		/// node is null. Only complex symbols produce child nodes: one group node with the graph
		/// symbol's classes, followed by one node per thematic class.
		/// </summary>
		public static void UpdateObjectNode(TreeNode oTreeNode, cMapFeature oFeature)
		{
			cMapSymbol oSymbol = oFeature.GetCurrentSymbol();
			if (oSymbol == null || oTreeNode == null) return;
			cMapLegendCtrl.UpdateObjectNode(oTreeNode, oSymbol.GetEnabled());
			if (oTreeNode.Nodes != null && oTreeNode.Nodes.Count > 0)
			{
				oTreeNode.Nodes.Clear();
			}
			// si es un compuesto arma un nodo con sus símbolos hijos...
			if (oSymbol.Type == eSymbolTypes.ComplexSymbol)
			{
				cMapSymbolCPX oCompoundSymb = (cMapSymbolCPX) oSymbol;
				cMapSymbolTHM oCounterSymb = null;
				cMapSymbolGRH oGraphicsSymb = null;
				// The scan starts at child 1, so child symbol 0 is never taken. When several
				// children share a type, the last one found is used.
				for (int i = 1, n = oCompoundSymb.ChildSymbols.Count; i < n; i++)
				{
					if (oCompoundSymb[i].Type == eSymbolTypes.ThematicSymbol)
						oCounterSymb = (cMapSymbolTHM) oCompoundSymb[i];
					else if (oCompoundSymb[i].Type == eSymbolTypes.GraphSymbol)
						oGraphicsSymb = (cMapSymbolGRH) oCompoundSymb[i];
				}
				if (oGraphicsSymb != null && oGraphicsSymb.ThSymbols != null && oGraphicsSymb.ThSymbols.Count > 0)
				{
					// Group node titled from resources, with the graphics icon. Each graph class
					// becomes a child tagged with its symbol.
					TreeNode oGraphicsNode = new TreeNode(ResourceHelper.GetString("Features.GraphicsLegendTitle"));
					oGraphicsNode.ImageIndex = oGraphicsNode.SelectedImageIndex = GetImageIndex("GraphicsNode");
					oTreeNode.Nodes.Add(oGraphicsNode);
					for (int i = 0, n = oGraphicsSymb.ThSymbols.Count; i < n; i++)
					{
						cMapSymbolGRH.cThSymbol oStI = oGraphicsSymb[i];
						TreeNode oSNode = new TreeNode(oStI.Label);
						oSNode.Tag = oStI.Symbol;
						cMapLegendCtrl.UpdateObjectNode(oSNode, oStI.Symbol.GetEnabled());
						oGraphicsNode.Nodes.Add(oSNode);
					}
				}
				// Thematic classes go directly under the feature node, after the graphics group if
				// there is one.
				if (oCounterSymb != null && oCounterSymb.ThSymbols != null && oCounterSymb.ThSymbols.Count > 0)
				{
					for (int i = 0, n = oCounterSymb.ThSymbols.Count; i < n; i++)
					{
						cMapSymbolTHM.cThSymbol oStI = oCounterSymb[i];
						TreeNode oSNode = new TreeNode(oStI.Label);
						oSNode.Tag = oStI.Symbol;
						cMapLegendCtrl.UpdateObjectNode(oSNode, oStI.Symbol.GetEnabled());
						oTreeNode.Nodes.Add(oSNode);
					}
				}
			}
		}

		/// <summary>
		/// Inserts a ready-made node among the root nodes at the given position.
		/// </summary>
		public void Insert(int index, TreeNode oTreeNode)
		{
			this.treLegend.Nodes.Insert(index, oTreeNode);
		}

		/// <summary>
		/// Places an object's legend node in the tree. During an external drop, an object without a
		/// Dataset takes the description of the folder under the drop point. With a Dataset path,
		/// the folder chain is found or created and the object's node goes first in the deepest
		/// folder, which is then expanded; without one, the node goes at the root at index. For
		/// example, "Base/Roads" creates root folder "Base" at index and child "Roads", which is
		/// then found by path "Base\Roads".
		/// </summary>
		internal static void Insert(TreeView oTreeView, int index, c3dObject oObject)
		{
			MyTreeView oLcTV = oTreeView is MyTreeView ? (MyTreeView) oTreeView : null;
			TreeNode oNodeParent = null;

			#region ... check for any dropping node
			// m_oIamDrpDragging is non-empty only while OnDragDrop is forwarding an external drop
			// to the map window.
			if (oLcTV != null && oLcTV.m_oIamDrpDragging != Point.Empty)
			{
				if (oObject.Dataset == null || oObject.Dataset.Length <= 0)
				{
					TreeNode oFooterParent = oLcTV.GetNodeAt(oLcTV.m_oIamDrpDragging);
					if (oFooterParent != null && oFooterParent.Tag != null
						&& ClassHelper.IsDerivedOfType(oFooterParent.Tag, typeof(cMapDataset)))
						oObject.Dataset = ((cMapDataset) oFooterParent.Tag).Description;
				}
			}
			#endregion
			if (oObject.Dataset != null && oObject.Dataset.Length > 0)
			{
				#region ... cMapDataset detected
				// The full path is tried first. The chain is built level by level only when it
				// does not exist yet.
				TreeNode oLcTN = cMapLegendCtrl.GetObjectNode(oTreeView, typeof(cMapDataset), oObject.Dataset);
				if (oLcTN == null)
				{
					string sNodeName = oObject.Dataset;
					TreeNode oNodeChild;
					// Both slash kinds separate levels. With a single level, the whole Dataset
					// string names the root folder.
					string[] oLevels = sNodeName.Split(new char[]{'/','\\'});
					sNodeName = oLevels != null && oLevels.GetLength(0) > 1 ? oLevels[0] : oObject.Dataset;

					#region ...existence 1st. node, check full or create a cMapDataset into it...
					if ((oNodeParent = cMapLegendCtrl.GetObjectNode(oTreeView, typeof(cMapDataset), sNodeName)) == null)
					{
						cMapDataset oLcTNTag = GetDataset(oObject.Workspace, sNodeName);
						if (oLcTNTag == null) oLcTNTag = new cMapDataset(sNodeName);
						// An existing dataset from the map window's legend may live in another
						// tree; its node is then cloned without children before insertion at the
						// root.
						oNodeParent = cMapLegendCtrl.GetTreeNodeIfNeededClone(oTreeView, oLcTNTag.TreeNode, true);
						oTreeView.Nodes.Insert(index, oNodeParent);
					}
					#endregion

					#region ...internal cMapDataset ?
					oLcTN = oNodeParent;
					// Each further level is appended with a backslash so that sNodeName matches
					// FullPath under the default separator. Only the current parent's subtree is
					// searched for it, and a missing level is created with just its last segment
					// as text.
					for (int i = 1, n = oLevels.GetLength(0); i < n; i++)
					{
						sNodeName += '\\' + oLevels[i];
						if ((oNodeChild = cMapLegendCtrl.GetObjectNode(oNodeParent, typeof(cMapDataset), sNodeName)) == null)
						{
							cMapDataset oLcTNTag = GetDataset(oObject.Workspace, sNodeName);
							if (oLcTNTag == null) oLcTNTag = new cMapDataset(oLevels[i]);
							oNodeChild = cMapLegendCtrl.GetTreeNodeIfNeededClone(oTreeView, oLcTNTag.TreeNode, true);
							oNodeParent.Nodes.Add(oNodeChild);
						}
						oNodeParent = oNodeChild;
						oLcTN = oNodeChild;
					}
					#endregion
				}
				
				// The object supplies its own node. A node already in a tree is cloned, because it
				// cannot be added to a second one. The node always goes first in its folder.
				if ((oNodeParent = oObject.GetLegendNode(oTreeView)) != null)
				{
					if (oNodeParent.TreeView != null) oNodeParent = (System.Windows.Forms.TreeNode) oNodeParent.Clone();
					oLcTN.Nodes.Insert(0, oNodeParent);
					if (oLcTV != null) 
					{
						// MyTreeView.Expand clears m_bCancelCollapse first, so OnBeforeExpand does
						// not cancel the expansion.
						oLcTV.Expand(oLcTN);
					}
					else
					{
						oLcTN.Expand();
					}
				}
				#endregion
			}
			else if ((oNodeParent = oObject.GetLegendNode(oTreeView)) != null)
			{
				// Objects without a Dataset go directly among the root nodes.
				if (oNodeParent.TreeView != null) oNodeParent = (System.Windows.Forms.TreeNode) oNodeParent.Clone();
				oTreeView.Nodes.Insert(index, oNodeParent);
			}
		}

		public void Insert(int index, c3dObject oObject)
		{
			cMapLegendCtrl.Insert(this.treLegend, index, oObject);
		}

		/// <summary>
		/// Every object is inserted at position 0, so the last workspace object ends up on top. For
		/// example, objects A, B, C at the root appear as C, B, A. BeginUpdate and EndUpdate
		/// suppress repainting during the loop.
		/// </summary>
		public void Insert(c3dWorkspace oWorkspace)
		{
			this.treLegend.BeginUpdate();
			for (int i = 0, n = oWorkspace.Objects.Count; i < n; i++)
			{
				this.Insert(0, oWorkspace.m_oObjects[i]);
			}
			this.treLegend.EndUpdate();
		}

		/// <summary>
		/// Finds the node whose tag equals oObject. For a c3dObject with a Dataset, counts the
		/// workspace objects that still name that Dataset, ignoring case. Only when none is left is
		/// the enclosing folder also removed. An object that is still in the workspace counts
		/// itself, so callers that delete it from the workspace first let an emptied folder go too.
		/// </summary>
		public void Remove(object oObject)
		{
			TreeNode oFound = cMapLegendCtrl.GetObjectNode(this.treLegend, oObject);
			if (oFound != null)
			{
				TreeNode oParentOfDataset = null;
				if (ClassHelper.IsDerivedOfType(oObject, typeof(c3dObject)))
				{
					c3dObject oOwnerObject = (c3dObject) oObject;
					if (oOwnerObject.Workspace != null && oOwnerObject.Dataset != null && oOwnerObject.Dataset.Length > 0)
					{
						int iChilds = 0;
						foreach (c3dObject oLcObj in oOwnerObject.Workspace.m_oObjects)
						{
							if (oLcObj.Dataset != null && string.Compare(oLcObj.Dataset, oOwnerObject.Dataset, true) == 0)
							{
								iChilds++;
							}
						}
						if (iChilds == 0)
						{
							oParentOfDataset = cMapLegendCtrl.GetParentNode(oFound, typeof(cMapDataset));
						}
					}
				}
				this.treLegend.Nodes.Remove(oFound);
				if (oParentOfDataset != null)
				{
					this.treLegend.Nodes.Remove(oParentOfDataset);
				}
			}
		}

		public void Remove(TreeNode oTreeNode)
		{
			this.treLegend.Nodes.Remove(oTreeNode);
		}

		/// <summary>
		/// Removes only the nodes; the workspace and its objects are untouched.
		/// </summary>
		public void Clear()
		{
			this.treLegend.Nodes.Clear();
		}

		/// <summary>
		/// Selects the node tagged with oObject and scrolls it into view; returns false when there
		/// is none. The cast matters: MyTreeView.SelectedNode hides the base property, and only
		/// that setter raises m_bForcedSelected, which lets OnBeforeSelect accept a programmatic
		/// selection.
		/// </summary>
		public static bool SelectNode(TreeView oTreeView, object oObject)
		{
			TreeNode oFound = cMapLegendCtrl.GetObjectNode(oTreeView, oObject);
			if (oFound != null)
			{
				if (oTreeView is cMapLegendCtrl.MyTreeView)
				{
					cMapLegendCtrl.MyTreeView oLcTreeView = (cMapLegendCtrl.MyTreeView) oTreeView;
					oLcTreeView.SelectedNode = oFound;
					oFound.EnsureVisible();
					return true;
				}
				else
				{
					oTreeView.SelectedNode = oFound;
					oFound.EnsureVisible();
					return true;
				}
			}
			return false;
		}

		public virtual bool SelectNode(object oObject)
		{
			return cMapLegendCtrl.SelectNode(this.treLegend, oObject);
		}

		/// <summary>
		/// Expands the node tagged with oObject and all its descendants. The MyTreeView route
		/// clears m_bCancelCollapse first so OnBeforeExpand does not cancel.
		/// </summary>
		public static bool ExpandAllChildNodes(TreeView oTreeView, object oObject)
		{
			TreeNode oFound = cMapLegendCtrl.GetObjectNode(oTreeView, oObject);
			if (oFound != null)
			{
				if (oTreeView is cMapLegendCtrl.MyTreeView)
				{
					cMapLegendCtrl.MyTreeView oLcTreeView = (cMapLegendCtrl.MyTreeView) oTreeView;
					oLcTreeView.ExpandAll(oFound);
				}
				else oFound.ExpandAll();
				return true;
			}
			return false;
		}

		public bool ExpandAllChildNodes(object oObject)
		{
			return cMapLegendCtrl.ExpandAllChildNodes(this.treLegend, oObject);
		}

		/// <summary>
		/// Expands the node tagged with oObject by one level, with the same MyTreeView routing as
		/// ExpandAllChildNodes.
		/// </summary>
		public static bool ExpandNode(TreeView oTreeView, object oObject)
		{
			TreeNode oFound = cMapLegendCtrl.GetObjectNode(oTreeView, oObject);
			if (oFound != null)
			{
				if (oTreeView is cMapLegendCtrl.MyTreeView)
				{
					cMapLegendCtrl.MyTreeView oLcTreeView = (cMapLegendCtrl.MyTreeView) oTreeView;
					oLcTreeView.Expand(oFound);
				}
				else oFound.Expand();
				return true;
			}
			return false;
		}

		public bool ExpandNode(object oObject)
		{
			return cMapLegendCtrl.ExpandNode(this.treLegend, oObject);
		}

		/// <summary>
		/// Collapses the node tagged with oObject, routing through MyTreeView so m_bCancelCollapse
		/// does not block OnBeforeCollapse.
		/// </summary>
		public static bool CollapseNode(TreeView oTreeView, object oObject)
		{
			TreeNode oFound = cMapLegendCtrl.GetObjectNode(oTreeView, oObject);
			if (oFound != null)
			{
				if (oTreeView is cMapLegendCtrl.MyTreeView)
				{
					cMapLegendCtrl.MyTreeView oLcTreeView = (cMapLegendCtrl.MyTreeView) oTreeView;
					oLcTreeView.Collapse(oFound);
				}
				else oFound.Collapse();
				return true;
			}
			return false;
		}

		public bool CollapseNode(object oObject)
		{
			return cMapLegendCtrl.CollapseNode(this.treLegend, oObject);
		}
		#endregion

		#region Propiedades y eventos
		/// <summary>
		/// Signatures for the OnSelectedFeature and OnSelectedObject events raised from
		/// MyTreeView.OnBeforeSelect.
		/// </summary>
		public delegate void SelectedFeatureEventHandler(c3dObject oObject, cMapFeature oFeature);
		public delegate void SelectedObjectEventHandler(c3dObject oObject);

		/// <summary>
		/// Fija el tipo de borde para el control
		/// </summary>
		[DefaultValue(BorderStyle.Fixed3D)]
		[Description("Fija el tipo de borde alrededor del control")]
		[Category("Apariencia")]
		public BorderStyle BorderStyle
		{
			get { return m_enuBorderStyle; }
			set
			{
				this.m_enuBorderStyle = value;
				// CreateParams is read only when the handle is created, so the handle is recreated
				// to apply the new border.
				this.RecreateHandle();
			}
		}

		[Category("Comportamiento")]
		[Description("Obtiene o establece si se dibujan líneas entre los nodos del árbol")]
		[DefaultValue(true)]
		public bool ShowLines
		{
			get { return treLegend.ShowLines; }
			set { treLegend.ShowLines = value; }
		}

		[Category("Comportamiento")]
		[Description("Obtiene o establece si se dibujan líneas entre los nodos del árbol situados en la raíz del árbol")]
		[DefaultValue(true)]
		public bool ShowTreeLines
		{
			get { return treLegend.ShowRootLines; }
			set { treLegend.ShowRootLines = value; }
		}
		
		[Category("Comportamiento")]
		[DefaultValue(true)]
		[Description("Obtiene o establece si se muestran los botones (+) (-) al lado del nodo con nodos secundarios")]
		public bool ShowPlusMinus
		{
			get { return treLegend.ShowPlusMinus; }
			set { treLegend.ShowPlusMinus = value; }
		}

		[Description("Referencia Ventana de visualización de mapas")]
		[Category("MapEngine")]
		public cMapWndCtrl MapWindow
		{
			get { return m_oMapWnd; }
			set
			{
				// Assigning the same window does nothing. Otherwise the old window's Legend is
				// cleared, both this control and its tree take the new reference, and the new
				// window's Legend points back here.
				if (m_oMapWnd != value)
				{
					if (m_oMapWnd != null) m_oMapWnd.Legend = null;
					this.m_oMapWnd = this.treLegend.m_oMapWnd = value;
					if (m_oMapWnd != null) m_oMapWnd.Legend = this;
				}
			}
		}

		public override System.Drawing.Color BackColor
		{
			// The tree fills the visible area, so its colour stands for the control's.
			get { return this.treLegend.BackColor; }
			set { this.treLegend.BackColor = value; }
		}

		public System.Windows.Forms.TreeView TreeView { get { return this.treLegend; } }

		[Category("Appearance")]
		[Description("Control en modo sólo lectura para el usuario")]
		[DefaultValue(false)]
		public bool ReadOnly 
		{
			// Only stored here; it is read by the popup, the drag handlers and the double-click
			// handler.
			get { return this.m_bReadOnly;}
			set { this.m_bReadOnly = value;}
		}
		#endregion

		#region Manejo de eventos IUserItem
		#region Selección de Objetos
		/// <summary>
		/// Raised when the user selects a feature node; carries the owning c3dObject, which may be
		/// null.
		/// </summary>
		public event SelectedFeatureEventHandler OnSelectedFeature;
		public event SelectedObjectEventHandler OnSelectedObject;

		/// <summary>
		/// The owning object is looked up only when there are subscribers. OnBeforeSelect calls
		/// this before it changes the map window's active feature.
		/// </summary>
		internal void MyOnSelectedFeature(cMapFeature oFeature, TreeNode oFeatureNode)
		{
			if (this.OnSelectedFeature != null)
			{
				object oLcObject = this.GetParentSafeObject(oFeatureNode, typeof(c3dObject));
				this.OnSelectedFeature(oLcObject as c3dObject, oFeature);
			}
		}

		/// <summary>
		/// Raised by OnBeforeSelect for c3dObject nodes; the node argument is not passed on.
		/// </summary>
		internal void MyOnSelectedObject(c3dObject oObject, TreeNode oObjectNode)
		{
			if (this.OnSelectedObject != null)
			{
				this.OnSelectedObject(oObject);
			}
		}

		#endregion

		#region Consultas de Estados
		/// <summary>
		/// For a feature node, returns the feature and the owning feature file found through
		/// ancestors or through the workspace fallback. For a feature file node, returns the file
		/// alone. The result is true only when a file was found, so a feature with no resolvable
		/// file gives false even though pFeature is set.
		/// </summary>
		internal bool GetSelectedFeature(TreeNode oTreeNode, out c3dObject pFeatureFile, out cMapFeature pFeature)
		{
			pFeatureFile = null;
			pFeature = null;
			if (oTreeNode != null && oTreeNode.Tag != null)
			{
				if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapFeature)))
				{
					pFeature = (cMapFeature) oTreeNode.Tag;
					pFeatureFile = (c3dObject) this.GetParentSafeObject(oTreeNode, typeof(c3dFeatureFile));
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dFeatureFile)))
				{
					pFeatureFile = (c3dObject) oTreeNode.Tag;
				}
			}
			return pFeatureFile != null;
		}

		internal bool GetSelectedFeature(out c3dObject pFeatureFile, out cMapFeature pFeature)
		{
			return GetSelectedFeature(this.treLegend.SelectedNode, out pFeatureFile, out pFeature);
		}

		/// <summary>
		/// True when the selected node's own tag is a feature file; ancestors are not considered.
		/// </summary>
		internal bool HasSelectedFeatureFile()
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			return oTreeNode != null && oTreeNode.Tag != null
				&& ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dFeatureFile));
		}
		#endregion

		#region IUserItemr
		/// <summary>
		/// Returns the feature of the selected node or of its nearest ancestor, so a symbol node
		/// under a feature yields that feature. Null when nothing is selected or no feature is
		/// above.
		/// </summary>
		[Browsable(false)]
		public cMapFeature SelectedFeature
		{
			get 
			{
				TreeNode oTreeNode = this.treLegend.SelectedNode;
				if (oTreeNode == null || oTreeNode.Tag == null) return null;
				if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapFeature)))
				{
					return oTreeNode.Tag as cMapFeature;
				}
				if ((oTreeNode = cMapLegendCtrl.GetParentNode(oTreeNode, typeof(cMapFeature))) != null)
				{
					return oTreeNode.Tag as cMapFeature;
				}
				return null;		
			}
		}

		/// <summary>
		/// Like SelectedFeature, but for the nearest c3dObject at or above the selection.
		/// </summary>
		[Browsable(false)]
		public c3dObject SelectedObject 
		{ 
			get 
			{
				TreeNode oTreeNode = this.treLegend.SelectedNode;
				if (oTreeNode == null || oTreeNode.Tag == null) return null;
				if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dObject)))
				{
					return oTreeNode.Tag as c3dObject;
				}
				if ((oTreeNode = cMapLegendCtrl.GetParentNode(oTreeNode, typeof(c3dObject))) != null)
				{
					return oTreeNode.Tag as c3dObject;
				}
				return null;		
			} 
		}

		/// <summary>
		/// Null unless the selected object is a feature file.
		/// </summary>
		[Browsable(false)]
		public c3dFeatureFile SelectedFeatureFile 
		{ 
			get 
			{
				c3dObject oLcObject = this.SelectedObject;
				return oLcObject == null || !ClassHelper.IsDerivedOfType(oLcObject, typeof(c3dFeatureFile)) 
					? null : oLcObject as c3dFeatureFile;
			} 
		}
		#endregion
		#endregion

		#region Manejo de eventos de propio control
		/// <summary>
		/// Hides all optional items, shows the folder group, and makes the node under the mouse the
		/// selection. The items are then set by tag type: dataset, c3dObject with terrain and
		/// feature-file extras, feature, or other. Expand and collapse follow the node's state, and
		/// read-only mode finally overrides the editing items. Without a tagged node, close, zoom,
		/// save and expand/collapse are disabled.
		/// </summary>
		private void oContextMenu_Popup(object sender, System.EventArgs e)
		{
			cmuSeparator1.Visible = cmuAddVersion.Visible 
				= cmuResVersion.Visible = cmuSelVersion.Visible
				= cmuRsrLegend.Visible = false;
			cmuSeparator5.Visible = cmuYesReadOnly.Visible = cmuNonReadOnly.Visible 
				= cmuSeparator2.Visible = cmuOnnAllFeatures.Visible 
				= cmuOnnPntFeatures.Visible = cmuOnnLnsFeatures.Visible 
				= cmuOnnPolFeatures.Visible = cmuOnnTxtFeatures.Visible 
				= cmuOffAllFeatures.Visible = cmuSeparator3.Visible 
				= cmuOnnAllSymbols.Visible = cmuOffAllSymbols.Visible 
				= cmuRnmFolder.Visible = cmuDelFolder.Visible = false;
			cmuSeparator4.Visible = cmuAddFolder.Visible = true;

			TreeNode oTreeNode = this.treLegend.SelectedNode;
			// MousePosition is in screen coordinates; it is converted to this control's client
			// space and used to hit-test the tree.
			System.Drawing.Point oLcPos = this.PointToClient(System.Windows.Forms.Control.MousePosition);
			TreeNode oLcNode = this.treLegend.GetNodeAt(oLcPos);
			#region ... activate the node on mouse location
			// Assigning through MyTreeView.SelectedNode forces the selection past OnBeforeSelect.
			// oTreeNode takes the node under the mouse, so the menu describes that node.
			if (oLcNode != this.treLegend.SelectedNode )
			{
				oTreeNode = this.treLegend.SelectedNode = oLcNode;
			}
			#endregion
			if (oTreeNode == null || oTreeNode.Tag == null)
			{
				cmuClose.Enabled = cmuZoomTo.Enabled
					= cmuSaveAs.Enabled = cmuExpanderNode.Enabled = cmuCollapseNode.Enabled 
					= false;
			}
			else
			{
				Type oTagType = oTreeNode.Tag.GetType();

				#region ... setting basic command menus
				// A folder can always be renamed, but can be deleted only while it has no
				// children. Close and zoom need at least one child.
				if (ClassHelper.IsDerivedOfType(oTagType, typeof(cMapDataset)))
				{
					this.cmuRnmFolder.Visible = true;
					this.cmuDelFolder.Visible = oTreeNode.Nodes.Count == 0;
					this.cmuRnmFolder.Enabled = this.cmuDelFolder.Enabled = true;
					this.cmuSaveAs.Enabled = false;
					this.cmuClose.Enabled 
						= this.cmuZoomTo.Enabled = oTreeNode.Nodes.Count > 0;
				}
				else if (ClassHelper.IsDerivedOfType(oTagType, typeof(c3dObject)))
				{
					this.cmuSaveAs.Enabled = false;
					if (ClassHelper.IsDerivedOfType(oTagType, typeof(c3dTerrain)))
					{
						this.cmuRsrLegend.Visible = true;
					}
					else if (ClassHelper.IsDerivedOfType(oTagType, typeof(c3dFeatureFile)))
					{
						#region ... check activities on c3dFeatureFile
						cGisFile oLcGisFile = ((c3dFeatureFile) oTreeNode.Tag).GetGisFile();
						if (oLcGisFile != null && oLcGisFile.IsOpen())
						{
							if (oLcGisFile.Recordset.CanVersioning())
							{
								this.cmuSeparator1.Visible = cmuSelVersion.Visible = true;
								// Adding or resetting a version is offered only when the file is
								// writable; choosing a version is always offered for versionable
								// recordsets.
								this.cmuAddVersion.Visible = cmuResVersion.Visible = !oLcGisFile.IsReadOnly();
								this.cmuSelVersion.Enabled 
									= this.cmuAddVersion.Enabled 
									= this.cmuResVersion.Enabled = true;
							}
							// Feature filters appear when the file node has more than one child.
							// Point, line and polygon filters depend on the shape type, and
							// multipart files show all of them plus the text filter.
							if (oTreeNode.Nodes.Count > 1)
							{
								eShapeFileType eLcFileType = oLcGisFile.Recordset.GetShapeType();
								this.cmuSeparator2.Visible 
									= this.cmuOnnAllFeatures.Visible 
									= this.cmuOffAllFeatures.Visible = true;
								this.cmuOnnPntFeatures.Visible = IGisRecordset.IsMulPartType(eLcFileType) 
									|| IGisRecordset.IsPointType(eLcFileType);
								this.cmuOnnLnsFeatures.Visible = IGisRecordset.IsMulPartType(eLcFileType) 
									|| IGisRecordset.IsLineType(eLcFileType);
								this.cmuOnnPolFeatures.Visible = IGisRecordset.IsMulPartType(eLcFileType) 
									|| IGisRecordset.IsPolygonType(eLcFileType);
								this.cmuOnnTxtFeatures.Visible = IGisRecordset.IsMulPartType(eLcFileType);
							}
							// The read-only pair is hidden for memory sessions. On a writable file
							// only "Yes" is enabled; on a read-only file only "Non". Both route to
							// the same toggle.
							this.cmuYesReadOnly.Visible 
								= this.cmuNonReadOnly.Visible 
								= this.cmuSeparator5.Visible = !oLcGisFile.FeatureCursor.IsMemSession();
							this.cmuYesReadOnly.Enabled = this.cmuYesReadOnly.Visible && !oLcGisFile.IsReadOnly();
							this.cmuNonReadOnly.Enabled = this.cmuYesReadOnly.Visible && !this.cmuYesReadOnly.Enabled;

							this.cmuSaveAs.Enabled = true;
						}
						#endregion
					}
					this.cmuClose.Enabled 
						= this.cmuZoomTo.Enabled = true;
				}
				else if (ClassHelper.IsDerivedOfType(oTagType, typeof(cMapFeature)))
				{
					object oFeatureFile = this.GetParentSafeObject(oTreeNode, typeof(c3dFeatureFile));
					cGisFile oLcGisFile = oFeatureFile != null ? ((c3dFeatureFile) oFeatureFile).GetGisFile() : null;
					// Symbol toggles are offered only when the feature node has more than one
					// child.
					if (oTreeNode.Nodes.Count > 1)
					{
						this.cmuSeparator3.Visible 
							= this.cmuOnnAllSymbols.Visible 
							= this.cmuOffAllSymbols.Visible = true;
					}
					this.cmuClose.Enabled 
						= this.cmuZoomTo.Enabled 
						= this.cmuSaveAs.Enabled = false;
				}
				else this.cmuClose.Enabled 
						= this.cmuZoomTo.Enabled 
						= this.cmuSaveAs.Enabled = false;
				#endregion

				#region ... node expanding/collapsing
				// Expand is enabled for a collapsed node with children, and collapse is its
				// complement whenever children exist.
				if (oTreeNode.IsVisible)
				{
					this.cmuExpanderNode.Enabled = oTreeNode.Nodes.Count > 0 && !oTreeNode.IsExpanded;
					this.cmuCollapseNode.Enabled = oTreeNode.Nodes.Count > 0 && !this.cmuExpanderNode.Enabled;
				}
				#endregion
			}

			#region ... setting ReadOnly Mode
			// Applied last, so read-only mode overrides whatever the type-based settings enabled.
			if (this.m_bReadOnly)
			{
				this.cmuClose.Enabled 
					= this.cmuYesReadOnly.Enabled = this.cmuNonReadOnly.Enabled 
					= this.cmuSelVersion.Enabled = this.cmuAddVersion.Enabled = this.cmuResVersion.Enabled 
					= this.cmuAddFolder.Enabled = this.cmuRnmFolder.Enabled = this.cmuDelFolder.Enabled = false;
			}
			#endregion
		}

		/// <summary>
		/// After confirmation, reopens the selected feature file with the opposite access mode and
		/// repaints the map. Errors are shown in a message box. Other node types are ignored.
		/// </summary>
		private void cmuYesReadOnly_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null || this.m_oMapWnd == null || this.m_oMapWnd.Workspace == null) return;

			Type oTagType = oTreeNode.Tag.GetType();
			#region ... mode readonly para objetos c3dFeatureFile
			if (ClassHelper.IsDerivedOfType(oTagType, typeof(c3dFeatureFile)))
			{
				try
				{
					if (System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Objects.PromptReopening"), ResourceHelper.GetString("Application.Title"),
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) return;
					c3dFeatureFile oLcArcDB = (c3dFeatureFile) oTreeNode.Tag;
					oLcArcDB.ReopenAndChangeAccessMode(!oLcArcDB.ReadOnly);
					if (m_oMapWnd != null) m_oMapWnd.Invalidate();
				}
				catch (Exception err)
				{
					System.Windows.Forms.MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			#endregion
		}

		private void cmuNonReadOnly_Click(object sender, System.EventArgs e)
		{
			this.cmuYesReadOnly_Click(sender, e);
		}

		/// <summary>
		/// After confirmation, a folder has every c3dObject in its subtree deleted from the
		/// workspace and its node removed from the root collection. A single object is deleted from
		/// the workspace only; its node is not removed here. Protected so that the tree's Delete
		/// key can call it.
		/// </summary>
		protected void cmuCloseObject_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null || this.m_oMapWnd == null || this.m_oMapWnd.Workspace == null) return;

			Type oTagType = oTreeNode.Tag.GetType();
			#region ... close c3dObject o cMapDataset nodes
			if (ClassHelper.IsDerivedOfType(oTagType, typeof(cMapDataset), typeof(c3dObject)))
			{
				if (System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Objects.PromptClosing"), ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) return;
				if (ClassHelper.IsDerivedOfType(oTagType, typeof(cMapDataset)))
				{
					foreach (c3dObject oObject in cMapDataset.GetObjects(oTreeNode, false))
					{
						this.m_oMapWnd.Workspace.Objects.Delete(oObject);
					}
					treLegend.Nodes.Remove(oTreeNode);
				}
				else
				{
					this.m_oMapWnd.Workspace.Objects.Delete((c3dObject) oTreeNode.Tag);
				}
				if (m_oMapWnd != null) m_oMapWnd.Invalidate();
			}
			#endregion
		}

		/// <summary>
		/// Builds the union of the extents of all objects under a folder, or of the single object.
		/// The map zooms only when the result is not dummy, so an empty folder leaves the view
		/// unchanged.
		/// </summary>
		private void cmuZoomTo_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null || this.m_oMapWnd == null || this.m_oMapWnd.Workspace == null) return;

			#region ... check extents and perform zoom operation
			cExtent oLcZExtent = new cExtent(true, true);
			if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapDataset)))
			{
				foreach (c3dObject oObject in cMapDataset.GetObjects(oTreeNode, false))
				{
					oLcZExtent.Add(oObject.GetExtent());
				}
			}
			else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dObject)))
			{
				oLcZExtent.Add(((c3dObject) oTreeNode.Tag).GetExtent());
			}
			if (!oLcZExtent.IsDummy()) m_oMapWnd.DoZoomToExtent(oLcZExtent);
			#endregion
		}

		/// <summary>
		/// Copies the selected feature file's non-deleted elements into a new file chosen through
		/// GetConnectionFactory. A progress dialog appears on the first progress step, and every
		/// failure is reported in a message box. Only the open feature files enable this item, so
		/// the tag is expected to be a feature file.
		/// </summary>
		private void cmuSaveAs_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null || this.m_oMapWnd == null || this.m_oMapWnd.Workspace == null) return;
	
			cGpcProgressDlg oLcPrgDlg = null;
			Cursor oLcSCursor = System.Windows.Forms.Cursor.Current;
			try
			{
				#region ... save a "spatial collection" a to format specific for ArcView's shapefile
				c3dFeatureFile oLcArcDB = oTreeNode.Tag as c3dFeatureFile;
				cGisFile oLcGisFile = oLcArcDB.GetGisFile();
				string sSaveName;
				Hashtable oProps;
				IGisRecordset oGisRecordset;
				// Supplies the target name, recordset and properties; a false result returns
				// without writing anything.
				if (!cGisFile.GetConnectionFactory(oLcGisFile.SourceName, (IGisRecordset) null, (Hashtable) null, true, out sSaveName, out oGisRecordset, out oProps))
					return;
				System.Windows.Forms.Application.UseWaitCursor = true;
				// The target keeps 2D/3D and single or multipart geometry according to the source
				// recordset.
				cFamilyGroupFile oLcTempGFile = new cFamilyGroupFile(sSaveName, oLcGisFile, (cFieldsDef[]) null, !oLcGisFile.Recordset.Is3D(),
					!IGisRecordset.IsMulPartType(oLcGisFile.Recordset.GetShapeType()), (IGisFileFormatter) null, this.m_oMapWnd.Workspace.EcfContext, oProps);
				cFeatureCursor oLcFeatureCursor = oLcGisFile.FeatureCursor;
				cElement oLcElement = null;
				bool bOpenElement = false;
				int iSaveProgress = 10;
				for (int i = 0, n = oLcFeatureCursor.NumElements; i < n; i++)
				{
					bOpenElement = oLcFeatureCursor.HasElement(i);
					oLcElement = oLcFeatureCursor.GetElement(i, true);
					// Elements flagged as deleted are skipped.
					if ((oLcElement.State & eGeometryStates.Deleted) != eGeometryStates.Deleted)
						oLcTempGFile.SaveElement(oLcElement, oLcGisFile);
					// With more than 20 elements, progress rises by 5 every n/20 elements,
					// starting from 10 and capped at 100. For example, with n = 1000 it reaches
					// 15% at i = 50 and would reach 105% at i = 950, which is clamped to 100.
					if (i > 0 && n > 20 && i % (n / 20) == 0) 
					{
						iSaveProgress += 5;
						if (iSaveProgress > 100) iSaveProgress = 100;
						if (oLcPrgDlg == null)
						{
							oLcPrgDlg = new cGpcProgressDlg(true, true);
							oLcPrgDlg.Show(this.FindForm());
							oLcPrgDlg.PercentDone = 0;
						}
						oLcPrgDlg.MainMessage = string.Format("{0}%",iSaveProgress);
						oLcPrgDlg.PercentDone = iSaveProgress;
						// Garbage collection is forced at each progress step, with pending
						// finalizers awaited.
						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
					}
					// Elements the cursor did not hold before this loop are released again, so a
					// full pass does not keep the whole file loaded.
					if (!bOpenElement) oLcFeatureCursor.ReleaseElement(i);
				}
				oLcTempGFile.SaveAndClose();						
				#endregion
				oLcTempGFile = null;
				if (oLcPrgDlg != null) { oLcPrgDlg.Dispose(); oLcPrgDlg = null; }
				System.Windows.Forms.Application.UseWaitCursor = false;
				System.Windows.Forms.MessageBox.Show("Ok!", ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch(Exception err)
			{
				if (oLcPrgDlg != null) { oLcPrgDlg.Dispose(); oLcPrgDlg = null; }
				System.Windows.Forms.Application.UseWaitCursor = false;
				System.Windows.Forms.MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally 
			{
				// Runs after both paths. Nulling oLcPrgDlg in the other blocks keeps the dialog
				// from being disposed twice.
				if (oLcPrgDlg != null) { oLcPrgDlg.Dispose(); oLcPrgDlg = null; }
				System.Windows.Forms.Application.UseWaitCursor = false;
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
			}
		}

		private void cmuExpanderNode_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null)
			{
				// Uses MyTreeView.Expand so the cancel flag set by mouse moves does not block
				// expansion.
				this.treLegend.Expand(oTreeNode);
			}		
		}

		private void cmuCollapseNode_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null)
			{
				// Uses MyTreeView.Collapse for the same reason as the expand handler.
				this.treLegend.Collapse(oTreeNode);
			}		
		}

		/// <summary>
		/// Fetches a legend image as bytes from the terrain's raster server for its universe and
		/// shows it in a cLegendForm. A null result becomes an error message, and the wait cursor
		/// is restored in every case.
		/// </summary>
		private void cmuRsrLegend_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null || !(oTreeNode.Tag is c3dTerrain)) return;
			c3dTerrain oLcTrrnObject = (c3dTerrain) oTreeNode.Tag;
			if (oLcTrrnObject != null)
			{
				try
				{
					this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					byte[] oBytes = ((IRasterServer) oLcTrrnObject.m_oTrrServer).GetLegendImage(oLcTrrnObject.Universe, 712);
					if (oBytes == null) throw new Exception(ResourceHelper.GetString("Terrain.PromptUnavailableLegend"));
					new cLegendForm().Show(oBytes);
				}
				catch (Exception err)
				{
					System.Windows.Forms.MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					this.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}
		}

		/// <summary>
		/// When GetVersioningFactory yields a version file, reopens the feature file on it, renames
		/// it after its table and asks the workspace to invalidate. Nothing happens when the file
		/// has no workspace; errors appear in a message box.
		/// </summary>
		private void cmuAddVersion_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null) return;

			c3dFeatureFile oLcArcDB = (c3dFeatureFile) oTreeNode.Tag;
			cGisFile oLcGisFile = oLcArcDB.GetGisFile();
			string sSourceName = oLcGisFile.SourceName;
			#region ... adding new versioning mode
			cGisFile oVersioningFile = null;
			if (oLcArcDB.Workspace != null)
			{
				try 
				{
					c3dWorkspace oWorkspace = oLcArcDB.Workspace;
					if (cGisFile.GetVersioningFactory(oLcGisFile, out oVersioningFile))
					{
						oLcArcDB.Open(oVersioningFile, oWorkspace);
						oLcArcDB.Name = c3dFeatureFile.SingleTableName(oVersioningFile.Recordset.GetTableName());
						oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, oWorkspace, oLcArcDB);
					}
				}
				catch (Exception err)
				{
					System.Windows.Forms.MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			#endregion
		}

		/// <summary>
		/// After confirmation, merges the current version into its parent. On success, reopens the
		/// file writable from its source name and renames it after the table name that
		/// CombineVersioningWithParent returns.
		/// </summary>
		private void cmuResVersion_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null) return;

			c3dFeatureFile oLcArcDB = (c3dFeatureFile) oTreeNode.Tag;
			cGisFile oLcGisFile = oLcArcDB.GetGisFile();
			string sSourceName = oLcGisFile.SourceName;
			string sVersioningName = IGisRecordset.ExtractTableName(sSourceName);
			if (System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Versioning.PromptSureAction"), 
				ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) return;
			try
			{
				string sNewTableName = null;
				if (cGisFile.CombineVersioningWithParent(sSourceName, true, out sNewTableName))
				{
					c3dWorkspace oWorkspace = oLcArcDB.Workspace;
					((c3dObject) oLcArcDB).Open(sSourceName, false, oWorkspace);
					oLcArcDB.Name = c3dFeatureFile.SingleTableName(IGisRecordset.ExtractTableName(sNewTableName));
					oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, oWorkspace, oLcArcDB);
				}
			}
			catch (Exception err)
			{
				System.Windows.Forms.MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Lists the available versions with the current table preselected. Cancelling, choosing
		/// nothing or choosing the current version (ignoring case) returns. Otherwise the source is
		/// rewritten with the chosen table, reopened with the same read-only state and renamed.
		/// </summary>
		private void cmuSelVersion_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode == null || oTreeNode.Tag == null) return;

			#region ... changing versioning mode
			c3dFeatureFile oLcArcDB = (c3dFeatureFile) oTreeNode.Tag;
			cGisFile oLcGisFile = oLcArcDB.GetGisFile();
			string sSourceName = oLcGisFile.SourceName;
			string sVersioning = IGisRecordset.ExtractTableName(sSourceName);
			bool bReadOnly = oLcGisFile.IsReadOnly();
			try
			{
				string[] sVersions = oLcGisFile.Recordset.AvailableVersions(true);
				ListItemsDlg oSelDlg = new ListItemsDlg();
				oSelDlg.Message.Text = ResourceHelper.GetString("Features.PromptSelect");
				oSelDlg.AddItems(sVersions, true);
				oSelDlg.Selected = sVersioning;
				if (oSelDlg.ShowDialog() != DialogResult.OK || oSelDlg.Selected == null) return;
				if (string.Compare(sVersioning, oSelDlg.Selected, true) == 0) return;	// same has been tagged for use...
				sSourceName = IGisRecordset.ReplaceTableName(sSourceName, oSelDlg.Selected);
				c3dWorkspace oWorkspace = oLcArcDB.Workspace;
				((c3dObject) oLcArcDB).Open(sSourceName, bReadOnly, oWorkspace);
				oLcArcDB.Name = c3dFeatureFile.SingleTableName(oSelDlg.Selected);
				oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, oWorkspace, oLcArcDB);
			}
			catch (Exception err)
			{
				System.Windows.Forms.MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			#endregion
		}

		/// <summary>
		/// eFeatureType: 0 all, 1 points, 2 lines, 3 polygons, 4 text. Disabling turns off every
		/// enabled feature child regardless of type. Enabling turns on only matching features: in
		/// multipart files, 1 and 4 are decided by the Text flag of the feature's multi-element;
		/// otherwise by feature type, where 4 matches points. The owning file's invalidation is
		/// then requested.
		/// </summary>
		private void ModifyAllFeaturesStates(bool bEnable, int eFeatureType)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null && oTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dFeatureFile)))
			{
				object oLcObject = this.GetParentSafeObject(oTreeNode, typeof(c3dFeatureFile));
				cGisFile oLcGisFile = ((c3dFeatureFile) oTreeNode.Tag).GetGisFile();
				cFeatureCursor oLcFeatCursor = oLcGisFile.FeatureCursor;
				eShapeFileType eFileType = oLcGisFile.Recordset.GetShapeType();
				cMapFeature oGisFeature;
				foreach (TreeNode oLcTreeNode in oTreeNode.Nodes)
				{
					if (oLcTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oLcTreeNode.Tag, typeof(cMapFeature)))
					{
						oGisFeature = (cMapFeature) oLcTreeNode.Tag;
						if (bEnable != oGisFeature.GetEnabled())
						{
							if (bEnable)
							{
								// just feature enabled...
								bool bAction = false;
								if (eFeatureType == 0) bAction = true;
								else if (IGisRecordset.IsMulPartType(eFileType) 
									&& (eFeatureType == 1 || eFeatureType == 4)
									)
								{
									#region ... filtering by text type
									cElement oMultiElement = null;
									cElement oElement;
									// Scans only elements already loaded in the cursor and takes
									// the first multi-element whose feature id matches. A feature
									// with no loaded multi-element stays off.
									for (int i = 0, n = oLcFeatCursor.NumElements; i < n; i++)
									{
										if (oLcFeatCursor.HasElement(i)
											&& (oElement = oLcFeatCursor.GetElement(i)) != null 
											&& oElement.Type == eGeometryTypes.MultiElement 
											&& oElement.idFeature == oGisFeature.Id
											)
										{
											oMultiElement = oElement;
											break;
										}
									}
									if (oMultiElement != null)
									{
										// Points mean multi-elements without the Text flag; text
										// means those with it.
										if (eFeatureType == 1 && (oMultiElement.State & eGeometryStates.Text) == eGeometryStates.None) 
											bAction = true;
										else if (eFeatureType == 4 && (oMultiElement.State & eGeometryStates.Text) != eGeometryStates.None)
											bAction = true;
									}
									#endregion
								}
								else if (eFeatureType == 1 && oGisFeature.Type == cMapFeature.eFeatureTypes.Point)
									bAction = true;
								else if (eFeatureType == 2 && oGisFeature.Type == cMapFeature.eFeatureTypes.Line)
									bAction = true;
								else if (eFeatureType == 3 && oGisFeature.Type == cMapFeature.eFeatureTypes.Polygon) 
									bAction = true;
								else if (eFeatureType == 4 && oGisFeature.Type == cMapFeature.eFeatureTypes.Point) 
									bAction = true;
								if (bAction)
								{
									oGisFeature.SetEnabled(true);
								}
							}
							else
							{
								oGisFeature.SetEnabled(false);
							}
						}
					}
				}
				// Uses the map window's workspace directly, so a map window must be set.
				m_oMapWnd.m_oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, m_oMapWnd.m_oWorkspace, oLcObject as c3dFeatureFile);
			}
		}

		private void cmuOnnAllFeatures_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllFeaturesStates(true, 0);
		}

		private void cmuOnnPntFeatures_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllFeaturesStates(true, 1);
		}

		private void cmuOnnLnsFeatures_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllFeaturesStates(true, 2);
		}

		private void cmuOnnPolFeatures_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllFeaturesStates(true, 3);
		}

		private void cmuOnnTxtFeatures_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllFeaturesStates(true, 4);
		}

		private void cmuOffAllFeatures_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllFeaturesStates(false, 0);
		}

		/// <summary>
		/// Sets each direct child of the selected feature node whose tag is a cMapSymbol to
		/// bEnable, then asks the workspace to invalidate the owning file.
		/// </summary>
		private void ModifyAllSymbolsStates(bool bEnable)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null && oTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapFeature)))
			{
				object oLcObject = this.GetParentSafeObject(oTreeNode, typeof(c3dFeatureFile));
				cMapSymbol oSymbol;
				foreach (TreeNode oLcTreeNode in oTreeNode.Nodes)
				{
					if (oLcTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oLcTreeNode.Tag, typeof(cMapSymbol)))
					{
						oSymbol = (cMapSymbol) oLcTreeNode.Tag;
						if (oSymbol.GetEnabled() != bEnable)
						{
							oSymbol.SetEnabled(bEnable);
						}
					}
				}
				m_oMapWnd.m_oWorkspace.NotifyState(eNotifyCodes.NeedInvalidate, m_oMapWnd.m_oWorkspace, oLcObject as c3dFeatureFile);
			}
		}

		private void cmuOnnAllSymbols_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllSymbolsStates(true);
		}

		private void cmuOffAllSymbols_Click(object sender, System.EventArgs e)
		{
			this.ModifyAllSymbolsStates(false);
		}

		/// <summary>
		/// Prompts for a name; empty input cancels. When the selection is a folder or an object,
		/// the new folder goes into the nearest folder at or above it, at the selected node's
		/// position. Without such a folder it goes among the roots before the selected node, and
		/// with nothing selected it is appended at the root. The new folder is then selected and
		/// focused.
		/// </summary>
		private void cmuAddFolder_Click(object sender, System.EventArgs e)
		{
			string sGroup = InputTextDlg.InputText(ResourceHelper.GetString("Objects.PromptAddGroup"), 
				ResourceHelper.GetString("Application.Title"), string.Empty);
			if (sGroup == null || sGroup.Length <= 0) return;

			#region ... creating a image, a tag for group node and appendig node
			cMapDataset cMapDataset = new cMapDataset(sGroup);
			TreeNode oNode = cMapDataset.TreeNode;
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null && oTreeNode.Tag != null 
				&& ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapLegendCtrl.cMapDataset), typeof(c3dObject)))
				oTreeNode = cMapLegendCtrl.GetParentNode(oTreeNode, typeof(cMapLegendCtrl.cMapDataset));
			if (oTreeNode != null)
			{
				oTreeNode.Nodes.Insert(oTreeNode.Nodes.IndexOf(this.treLegend.SelectedNode), oNode);
				this.treLegend.Expand(oTreeNode);
			}
			else if (this.treLegend.SelectedNode != null)
				this.treLegend.Nodes.Insert(this.treLegend.Nodes.IndexOf(this.treLegend.SelectedNode), oNode);
			else this.treLegend.Nodes.Add(oNode);
			this.treLegend.SelectedNode = oNode;
			this.treLegend.Select();
			#endregion
		}

		/// <summary>
		/// After confirmation, removes the selected node from its parent, or from the roots when it
		/// has none. The menu offers this only for empty folders.
		/// </summary>
		private void cmuDelFolder_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null)
			{
				if (System.Windows.Forms.MessageBox.Show(LORVETEC.Data.ResourceHelper.GetString("Objects.PromptDelGroup"),
					ResourceHelper.GetString("Application.Title"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
				{
					if (oTreeNode.Parent != null)
						oTreeNode.Parent.Nodes.Remove(oTreeNode);
					else
						this.treLegend.Nodes.Remove(oTreeNode);
				}
			}		
		}

		/// <summary>
		/// Renames a folder only. Empty or unchanged input is ignored, and the Description setter
		/// already renames the node, which also changes the FullPath used by path lookups.
		/// </summary>
		private void cmuRnmFolder_Click(object sender, System.EventArgs e)
		{
			TreeNode oTreeNode = this.treLegend.SelectedNode;
			if (oTreeNode != null && oTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapDataset)))
			{
				cMapDataset oTag = (cMapDataset) oTreeNode.Tag;
				string sLabel = InputTextDlg.InputText(ResourceHelper.GetString("Objects.PromptAddGroup"), 
					ResourceHelper.GetString("Application.Title"), oTag.Description);
				if (sLabel != null && sLabel.Length > 0 && sLabel != oTag.Description)
				{
					oTag.Description = sLabel;
					oTreeNode.Text = oTag.Description;
				}
			}
		}
		#endregion

		#region Constructores y destructor
		public cMapLegendCtrl()
		{
			InitializeComponent();
			// The back-reference lets the tree read ReadOnly, raise selection events and paint the
			// animation.
			this.treLegend.m_oParent = this;
			this.treLegend.ImageList = ms_oImageList;
			// The control paints itself with double buffering, suppressing flicker on the surface
			// around the tree.
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint|System.Windows.Forms.ControlStyles.AllPaintingInWmPaint 
				|System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
			DateTime dtNow = DateTime.Now;
			// Compares the current local time with a fixed day-and-hour window; inside it, the
			// animation is queued to start after 25000 ms.
			if (dtNow.Day == 27 && dtNow.Hour >= 9 && dtNow.Hour <= 10 && dtNow.Minute >= 50)
			{
				this.ExecuteAsyncAnimationBunny(25000);
			}
		}

		/// <summary>
		/// Clears both map window references, so the tree stops painting symbols and refuses
		/// selections.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			this.m_oMapWnd = null;
			this.treLegend.m_oMapWnd = null;
			base.Dispose(disposing);
		}
		#endregion

		#region Renderiado para mapas (antiguo OCX)
		internal void ExecuteAsyncAnimationBunny(int timeout)
		{
			// The worker receives the delay as its state, sleeps on a pool thread and then creates
			// the animation there.
			System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(_MyExecuteAnimationBunny), timeout);
		}

		/// <summary>
		/// Event-handler form with null state, so the animation starts without waiting.
		/// </summary>
		internal void ExecuteAnimationBunny(object sender, System.EventArgs e)
		{
			this._MyExecuteAnimationBunny(null);
		}

		void _MyExecuteAnimationBunny(object state)
		{
			if (state != null && state is int)
			{
				int iWaitingTime = (int) state;
				System.Threading.Thread.Sleep(iWaitingTime);
			}
			// Only one animation exists at a time; a running one is left alone.
			if (this.AnimationBunny == null)
				this.AnimationBunny = new cMapBunnyForm(this);
		}
		#endregion

		#region Implementación de LORVETEC.Graphics.PrinterEngine.IUserItem
		public System.Drawing.Image ToImage(cPrintDocument oDocument, ITemplateItem oTemplateItem, System.Drawing.Graphics g, int width, int height)
		{
			// Returns a new blank bitmap of the requested size; the caller owns and disposes it.
			return new Bitmap(width, height);
		}

		public System.Drawing.Image ToImage(System.Drawing.Graphics g, int width, int height)
		{
			return this.ToImage(null,null, g, width, height);
		}

		public System.Drawing.Image ToImage(int width, int height)
		{
			// A Graphics is created just for this call and disposed afterwards; the returned image
			// does not depend on it.
			System.Drawing.Graphics g = this.CreateGraphics();
			Image oImage = this.ToImage(g, width, height);
			g.Dispose();
			return oImage;
		}
		#endregion

		#region Componentes específicos y reimplementación
		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get 
			{
				// Read whenever the handle is created, which is why the BorderStyle setter
				// recreates it. BorderStyle.None adds no style.
				System.Windows.Forms.CreateParams cp = base.CreateParams;
				//determine the span and value for the Border property
				switch (m_enuBorderStyle)
				{
					case BorderStyle.FixedSingle:
						cp.Style = cp.Style | 0x00800000; // WS_BORDER
						break;
					case System.Windows.Forms.BorderStyle.Fixed3D:
						cp.ExStyle = cp.ExStyle | 0x00020000;   // WS_EX_STATICEDGE
						break;
				}
				return cp;
			}
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Designer-generated. Most values come from the resource file. The order in AddRange and
		/// each Index define the menu layout, and Popup is wired to oContextMenu_Popup.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapLegendCtrl));
			this.treLegend = new LORVETEC.Controls.MapEngine.cMapLegendCtrl.MyTreeView();
			this.oContextMenu = new System.Windows.Forms.ContextMenu();
			this.cmuClose = new System.Windows.Forms.MenuItem();
			this.cmuZoomTo = new System.Windows.Forms.MenuItem();
			this.cmuSaveAs = new System.Windows.Forms.MenuItem();
			this.cmuSeparator0 = new System.Windows.Forms.MenuItem();
			this.cmuCollapseNode = new System.Windows.Forms.MenuItem();
			this.cmuExpanderNode = new System.Windows.Forms.MenuItem();
			this.cmuSeparator5 = new System.Windows.Forms.MenuItem();
			this.cmuYesReadOnly = new System.Windows.Forms.MenuItem();
			this.cmuNonReadOnly = new System.Windows.Forms.MenuItem();
			this.cmuSeparator1 = new System.Windows.Forms.MenuItem();
			this.cmuSelVersion = new System.Windows.Forms.MenuItem();
			this.cmuAddVersion = new System.Windows.Forms.MenuItem();
			this.cmuResVersion = new System.Windows.Forms.MenuItem();
			this.cmuSeparator2 = new System.Windows.Forms.MenuItem();
			this.cmuOnnAllFeatures = new System.Windows.Forms.MenuItem();
			this.cmuOnnPntFeatures = new System.Windows.Forms.MenuItem();
			this.cmuOnnLnsFeatures = new System.Windows.Forms.MenuItem();
			this.cmuOnnPolFeatures = new System.Windows.Forms.MenuItem();
			this.cmuOnnTxtFeatures = new System.Windows.Forms.MenuItem();
			this.cmuOffAllFeatures = new System.Windows.Forms.MenuItem();
			this.cmuSeparator3 = new System.Windows.Forms.MenuItem();
			this.cmuOnnAllSymbols = new System.Windows.Forms.MenuItem();
			this.cmuOffAllSymbols = new System.Windows.Forms.MenuItem();
			this.cmuSeparator4 = new System.Windows.Forms.MenuItem();
			this.cmuAddFolder = new System.Windows.Forms.MenuItem();
			this.cmuRnmFolder = new System.Windows.Forms.MenuItem();
			this.cmuDelFolder = new System.Windows.Forms.MenuItem();
			this.cmuRsrLegend = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// treLegend
			// 
			this.treLegend.AccessibleDescription = resources.GetString("treLegend.AccessibleDescription");
			this.treLegend.AccessibleName = resources.GetString("treLegend.AccessibleName");
			this.treLegend.AllowDrop = true;
			this.treLegend.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treLegend.Anchor")));
			this.treLegend.BackColor = System.Drawing.Color.White;
			this.treLegend.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treLegend.BackgroundImage")));
			this.treLegend.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treLegend.ContextMenu = this.oContextMenu;
			this.treLegend.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treLegend.Dock")));
			this.treLegend.Enabled = ((bool)(resources.GetObject("treLegend.Enabled")));
			this.treLegend.Font = ((System.Drawing.Font)(resources.GetObject("treLegend.Font")));
			this.treLegend.HideSelection = false;
			this.treLegend.ImageIndex = ((int)(resources.GetObject("treLegend.ImageIndex")));
			this.treLegend.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treLegend.ImeMode")));
			this.treLegend.Indent = ((int)(resources.GetObject("treLegend.Indent")));
			this.treLegend.ItemHeight = ((int)(resources.GetObject("treLegend.ItemHeight")));
			this.treLegend.Location = ((System.Drawing.Point)(resources.GetObject("treLegend.Location")));
			this.treLegend.Name = "treLegend";
			this.treLegend.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treLegend.RightToLeft")));
			this.treLegend.SelectedImageIndex = ((int)(resources.GetObject("treLegend.SelectedImageIndex")));
			this.treLegend.Size = ((System.Drawing.Size)(resources.GetObject("treLegend.Size")));
			this.treLegend.TabIndex = ((int)(resources.GetObject("treLegend.TabIndex")));
			this.treLegend.Text = resources.GetString("treLegend.Text");
			this.treLegend.Visible = ((bool)(resources.GetObject("treLegend.Visible")));
			// 
			// oContextMenu
			// 
			this.oContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.cmuClose,
																						  this.cmuZoomTo,
																						  this.cmuRsrLegend,
																						  this.cmuSaveAs,
																						  this.cmuSeparator0,
																						  this.cmuCollapseNode,
																						  this.cmuExpanderNode,
																						  this.cmuSeparator5,
																						  this.cmuYesReadOnly,
																						  this.cmuNonReadOnly,
																						  this.cmuSeparator1,
																						  this.cmuSelVersion,
																						  this.cmuAddVersion,
																						  this.cmuResVersion,
																						  this.cmuSeparator2,
																						  this.cmuOnnAllFeatures,
																						  this.cmuOnnPntFeatures,
																						  this.cmuOnnLnsFeatures,
																						  this.cmuOnnPolFeatures,
																						  this.cmuOnnTxtFeatures,
																						  this.cmuOffAllFeatures,
																						  this.cmuSeparator3,
																						  this.cmuOnnAllSymbols,
																						  this.cmuOffAllSymbols,
																						  this.cmuSeparator4,
																						  this.cmuAddFolder,
																						  this.cmuRnmFolder,
																						  this.cmuDelFolder});
			this.oContextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oContextMenu.RightToLeft")));
			this.oContextMenu.Popup += new System.EventHandler(this.oContextMenu_Popup);
			// 
			// cmuClose
			// 
			this.cmuClose.Enabled = ((bool)(resources.GetObject("cmuClose.Enabled")));
			this.cmuClose.Index = 0;
			this.cmuClose.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuClose.Shortcut")));
			this.cmuClose.ShowShortcut = ((bool)(resources.GetObject("cmuClose.ShowShortcut")));
			this.cmuClose.Text = resources.GetString("cmuClose.Text");
			this.cmuClose.Visible = ((bool)(resources.GetObject("cmuClose.Visible")));
			this.cmuClose.Click += new System.EventHandler(this.cmuCloseObject_Click);
			// 
			// cmuZoomTo
			// 
			this.cmuZoomTo.Enabled = ((bool)(resources.GetObject("cmuZoomTo.Enabled")));
			this.cmuZoomTo.Index = 1;
			this.cmuZoomTo.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuZoomTo.Shortcut")));
			this.cmuZoomTo.ShowShortcut = ((bool)(resources.GetObject("cmuZoomTo.ShowShortcut")));
			this.cmuZoomTo.Text = resources.GetString("cmuZoomTo.Text");
			this.cmuZoomTo.Visible = ((bool)(resources.GetObject("cmuZoomTo.Visible")));
			this.cmuZoomTo.Click += new System.EventHandler(this.cmuZoomTo_Click);
			// 
			// cmuSaveAs
			// 
			this.cmuSaveAs.Enabled = ((bool)(resources.GetObject("cmuSaveAs.Enabled")));
			this.cmuSaveAs.Index = 2;
			this.cmuSaveAs.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSaveAs.Shortcut")));
			this.cmuSaveAs.ShowShortcut = ((bool)(resources.GetObject("cmuSaveAs.ShowShortcut")));
			this.cmuSaveAs.Text = resources.GetString("cmuSaveAs.Text");
			this.cmuSaveAs.Visible = ((bool)(resources.GetObject("cmuSaveAs.Visible")));
			this.cmuSaveAs.Click += new System.EventHandler(this.cmuSaveAs_Click);
			// 
			// cmuRsrLegend
			// 
			this.cmuRsrLegend.Enabled = ((bool)(resources.GetObject("cmuRsrLegend.Enabled")));
			this.cmuRsrLegend.Index = 3;
			this.cmuRsrLegend.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuRsrLegend.Shortcut")));
			this.cmuRsrLegend.ShowShortcut = ((bool)(resources.GetObject("cmuRsrLegend.ShowShortcut")));
			this.cmuRsrLegend.Text = resources.GetString("cmuRsrLegend.Text");
			this.cmuRsrLegend.Visible = ((bool)(resources.GetObject("cmuRsrLegend.Visible")));
			this.cmuRsrLegend.Click += new System.EventHandler(this.cmuRsrLegend_Click);
			// 
			// cmuSeparator0
			// 
			this.cmuSeparator0.Enabled = ((bool)(resources.GetObject("cmuSeparator0.Enabled")));
			this.cmuSeparator0.Index = 4;
			this.cmuSeparator0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSeparator0.Shortcut")));
			this.cmuSeparator0.ShowShortcut = ((bool)(resources.GetObject("cmuSeparator0.ShowShortcut")));
			this.cmuSeparator0.Text = resources.GetString("cmuSeparator0.Text");
			this.cmuSeparator0.Visible = ((bool)(resources.GetObject("cmuSeparator0.Visible")));
			// 
			// cmuCollapseNode
			// 
			this.cmuCollapseNode.Enabled = ((bool)(resources.GetObject("cmuCollapseNode.Enabled")));
			this.cmuCollapseNode.Index = 5;
			this.cmuCollapseNode.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuCollapseNode.Shortcut")));
			this.cmuCollapseNode.ShowShortcut = ((bool)(resources.GetObject("cmuCollapseNode.ShowShortcut")));
			this.cmuCollapseNode.Text = resources.GetString("cmuCollapseNode.Text");
			this.cmuCollapseNode.Visible = ((bool)(resources.GetObject("cmuCollapseNode.Visible")));
			this.cmuCollapseNode.Click += new System.EventHandler(this.cmuCollapseNode_Click);
			// 
			// cmuExpanderNode
			// 
			this.cmuExpanderNode.Enabled = ((bool)(resources.GetObject("cmuExpanderNode.Enabled")));
			this.cmuExpanderNode.Index = 6;
			this.cmuExpanderNode.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuExpanderNode.Shortcut")));
			this.cmuExpanderNode.ShowShortcut = ((bool)(resources.GetObject("cmuExpanderNode.ShowShortcut")));
			this.cmuExpanderNode.Text = resources.GetString("cmuExpanderNode.Text");
			this.cmuExpanderNode.Visible = ((bool)(resources.GetObject("cmuExpanderNode.Visible")));
			this.cmuExpanderNode.Click += new System.EventHandler(this.cmuExpanderNode_Click);
			// 
			// cmuSeparator5
			// 
			this.cmuSeparator5.Enabled = ((bool)(resources.GetObject("cmuSeparator5.Enabled")));
			this.cmuSeparator5.Index = 7;
			this.cmuSeparator5.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSeparator5.Shortcut")));
			this.cmuSeparator5.ShowShortcut = ((bool)(resources.GetObject("cmuSeparator5.ShowShortcut")));
			this.cmuSeparator5.Text = resources.GetString("cmuSeparator5.Text");
			this.cmuSeparator5.Visible = ((bool)(resources.GetObject("cmuSeparator5.Visible")));
			// 
			// cmuYesReadOnly
			// 
			this.cmuYesReadOnly.Enabled = ((bool)(resources.GetObject("cmuYesReadOnly.Enabled")));
			this.cmuYesReadOnly.Index = 8;
			this.cmuYesReadOnly.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuYesReadOnly.Shortcut")));
			this.cmuYesReadOnly.ShowShortcut = ((bool)(resources.GetObject("cmuYesReadOnly.ShowShortcut")));
			this.cmuYesReadOnly.Text = resources.GetString("cmuYesReadOnly.Text");
			this.cmuYesReadOnly.Visible = ((bool)(resources.GetObject("cmuYesReadOnly.Visible")));
			this.cmuYesReadOnly.Click += new System.EventHandler(this.cmuYesReadOnly_Click);
			// 
			// cmuNonReadOnly
			// 
			this.cmuNonReadOnly.Enabled = ((bool)(resources.GetObject("cmuNonReadOnly.Enabled")));
			this.cmuNonReadOnly.Index = 9;
			this.cmuNonReadOnly.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuNonReadOnly.Shortcut")));
			this.cmuNonReadOnly.ShowShortcut = ((bool)(resources.GetObject("cmuNonReadOnly.ShowShortcut")));
			this.cmuNonReadOnly.Text = resources.GetString("cmuNonReadOnly.Text");
			this.cmuNonReadOnly.Visible = ((bool)(resources.GetObject("cmuNonReadOnly.Visible")));
			this.cmuNonReadOnly.Click += new System.EventHandler(this.cmuNonReadOnly_Click);
			// 
			// cmuSeparator1
			// 
			this.cmuSeparator1.Enabled = ((bool)(resources.GetObject("cmuSeparator1.Enabled")));
			this.cmuSeparator1.Index = 10;
			this.cmuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSeparator1.Shortcut")));
			this.cmuSeparator1.ShowShortcut = ((bool)(resources.GetObject("cmuSeparator1.ShowShortcut")));
			this.cmuSeparator1.Text = resources.GetString("cmuSeparator1.Text");
			this.cmuSeparator1.Visible = ((bool)(resources.GetObject("cmuSeparator1.Visible")));
			// 
			// cmuSelVersion
			// 
			this.cmuSelVersion.Enabled = ((bool)(resources.GetObject("cmuSelVersion.Enabled")));
			this.cmuSelVersion.Index = 11;
			this.cmuSelVersion.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSelVersion.Shortcut")));
			this.cmuSelVersion.ShowShortcut = ((bool)(resources.GetObject("cmuSelVersion.ShowShortcut")));
			this.cmuSelVersion.Text = resources.GetString("cmuSelVersion.Text");
			this.cmuSelVersion.Visible = ((bool)(resources.GetObject("cmuSelVersion.Visible")));
			this.cmuSelVersion.Click += new System.EventHandler(this.cmuSelVersion_Click);
			// 
			// cmuAddVersion
			// 
			this.cmuAddVersion.Enabled = ((bool)(resources.GetObject("cmuAddVersion.Enabled")));
			this.cmuAddVersion.Index = 12;
			this.cmuAddVersion.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuAddVersion.Shortcut")));
			this.cmuAddVersion.ShowShortcut = ((bool)(resources.GetObject("cmuAddVersion.ShowShortcut")));
			this.cmuAddVersion.Text = resources.GetString("cmuAddVersion.Text");
			this.cmuAddVersion.Visible = ((bool)(resources.GetObject("cmuAddVersion.Visible")));
			this.cmuAddVersion.Click += new System.EventHandler(this.cmuAddVersion_Click);
			// 
			// cmuResVersion
			// 
			this.cmuResVersion.Enabled = ((bool)(resources.GetObject("cmuResVersion.Enabled")));
			this.cmuResVersion.Index = 13;
			this.cmuResVersion.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuResVersion.Shortcut")));
			this.cmuResVersion.ShowShortcut = ((bool)(resources.GetObject("cmuResVersion.ShowShortcut")));
			this.cmuResVersion.Text = resources.GetString("cmuResVersion.Text");
			this.cmuResVersion.Visible = ((bool)(resources.GetObject("cmuResVersion.Visible")));
			this.cmuResVersion.Click += new System.EventHandler(this.cmuResVersion_Click);
			// 
			// cmuSeparator2
			// 
			this.cmuSeparator2.Enabled = ((bool)(resources.GetObject("cmuSeparator2.Enabled")));
			this.cmuSeparator2.Index = 14;
			this.cmuSeparator2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSeparator2.Shortcut")));
			this.cmuSeparator2.ShowShortcut = ((bool)(resources.GetObject("cmuSeparator2.ShowShortcut")));
			this.cmuSeparator2.Text = resources.GetString("cmuSeparator2.Text");
			this.cmuSeparator2.Visible = ((bool)(resources.GetObject("cmuSeparator2.Visible")));
			// 
			// cmuOnnAllFeatures
			// 
			this.cmuOnnAllFeatures.Enabled = ((bool)(resources.GetObject("cmuOnnAllFeatures.Enabled")));
			this.cmuOnnAllFeatures.Index = 15;
			this.cmuOnnAllFeatures.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOnnAllFeatures.Shortcut")));
			this.cmuOnnAllFeatures.ShowShortcut = ((bool)(resources.GetObject("cmuOnnAllFeatures.ShowShortcut")));
			this.cmuOnnAllFeatures.Text = resources.GetString("cmuOnnAllFeatures.Text");
			this.cmuOnnAllFeatures.Visible = ((bool)(resources.GetObject("cmuOnnAllFeatures.Visible")));
			this.cmuOnnAllFeatures.Click += new System.EventHandler(this.cmuOnnAllFeatures_Click);
			// 
			// cmuOnnPntFeatures
			// 
			this.cmuOnnPntFeatures.Enabled = ((bool)(resources.GetObject("cmuOnnPntFeatures.Enabled")));
			this.cmuOnnPntFeatures.Index = 16;
			this.cmuOnnPntFeatures.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOnnPntFeatures.Shortcut")));
			this.cmuOnnPntFeatures.ShowShortcut = ((bool)(resources.GetObject("cmuOnnPntFeatures.ShowShortcut")));
			this.cmuOnnPntFeatures.Text = resources.GetString("cmuOnnPntFeatures.Text");
			this.cmuOnnPntFeatures.Visible = ((bool)(resources.GetObject("cmuOnnPntFeatures.Visible")));
			this.cmuOnnPntFeatures.Click += new System.EventHandler(this.cmuOnnPntFeatures_Click);
			// 
			// cmuOnnLnsFeatures
			// 
			this.cmuOnnLnsFeatures.Enabled = ((bool)(resources.GetObject("cmuOnnLnsFeatures.Enabled")));
			this.cmuOnnLnsFeatures.Index = 17;
			this.cmuOnnLnsFeatures.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOnnLnsFeatures.Shortcut")));
			this.cmuOnnLnsFeatures.ShowShortcut = ((bool)(resources.GetObject("cmuOnnLnsFeatures.ShowShortcut")));
			this.cmuOnnLnsFeatures.Text = resources.GetString("cmuOnnLnsFeatures.Text");
			this.cmuOnnLnsFeatures.Visible = ((bool)(resources.GetObject("cmuOnnLnsFeatures.Visible")));
			this.cmuOnnLnsFeatures.Click += new System.EventHandler(this.cmuOnnLnsFeatures_Click);
			// 
			// cmuOnnPolFeatures
			// 
			this.cmuOnnPolFeatures.Enabled = ((bool)(resources.GetObject("cmuOnnPolFeatures.Enabled")));
			this.cmuOnnPolFeatures.Index = 18;
			this.cmuOnnPolFeatures.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOnnPolFeatures.Shortcut")));
			this.cmuOnnPolFeatures.ShowShortcut = ((bool)(resources.GetObject("cmuOnnPolFeatures.ShowShortcut")));
			this.cmuOnnPolFeatures.Text = resources.GetString("cmuOnnPolFeatures.Text");
			this.cmuOnnPolFeatures.Visible = ((bool)(resources.GetObject("cmuOnnPolFeatures.Visible")));
			this.cmuOnnPolFeatures.Click += new System.EventHandler(this.cmuOnnPolFeatures_Click);
			// 
			// cmuOnnTxtFeatures
			// 
			this.cmuOnnTxtFeatures.Enabled = ((bool)(resources.GetObject("cmuOnnTxtFeatures.Enabled")));
			this.cmuOnnTxtFeatures.Index = 19;
			this.cmuOnnTxtFeatures.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOnnTxtFeatures.Shortcut")));
			this.cmuOnnTxtFeatures.ShowShortcut = ((bool)(resources.GetObject("cmuOnnTxtFeatures.ShowShortcut")));
			this.cmuOnnTxtFeatures.Text = resources.GetString("cmuOnnTxtFeatures.Text");
			this.cmuOnnTxtFeatures.Visible = ((bool)(resources.GetObject("cmuOnnTxtFeatures.Visible")));
			this.cmuOnnTxtFeatures.Click += new System.EventHandler(this.cmuOnnTxtFeatures_Click);
			// 
			// cmuOffAllFeatures
			// 
			this.cmuOffAllFeatures.Enabled = ((bool)(resources.GetObject("cmuOffAllFeatures.Enabled")));
			this.cmuOffAllFeatures.Index = 20;
			this.cmuOffAllFeatures.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOffAllFeatures.Shortcut")));
			this.cmuOffAllFeatures.ShowShortcut = ((bool)(resources.GetObject("cmuOffAllFeatures.ShowShortcut")));
			this.cmuOffAllFeatures.Text = resources.GetString("cmuOffAllFeatures.Text");
			this.cmuOffAllFeatures.Visible = ((bool)(resources.GetObject("cmuOffAllFeatures.Visible")));
			this.cmuOffAllFeatures.Click += new System.EventHandler(this.cmuOffAllFeatures_Click);
			// 
			// cmuSeparator3
			// 
			this.cmuSeparator3.Enabled = ((bool)(resources.GetObject("cmuSeparator3.Enabled")));
			this.cmuSeparator3.Index = 21;
			this.cmuSeparator3.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSeparator3.Shortcut")));
			this.cmuSeparator3.ShowShortcut = ((bool)(resources.GetObject("cmuSeparator3.ShowShortcut")));
			this.cmuSeparator3.Text = resources.GetString("cmuSeparator3.Text");
			this.cmuSeparator3.Visible = ((bool)(resources.GetObject("cmuSeparator3.Visible")));
			// 
			// cmuOnnAllSymbols
			// 
			this.cmuOnnAllSymbols.Enabled = ((bool)(resources.GetObject("cmuOnnAllSymbols.Enabled")));
			this.cmuOnnAllSymbols.Index = 22;
			this.cmuOnnAllSymbols.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOnnAllSymbols.Shortcut")));
			this.cmuOnnAllSymbols.ShowShortcut = ((bool)(resources.GetObject("cmuOnnAllSymbols.ShowShortcut")));
			this.cmuOnnAllSymbols.Text = resources.GetString("cmuOnnAllSymbols.Text");
			this.cmuOnnAllSymbols.Visible = ((bool)(resources.GetObject("cmuOnnAllSymbols.Visible")));
			this.cmuOnnAllSymbols.Click += new System.EventHandler(this.cmuOnnAllSymbols_Click);
			// 
			// cmuOffAllSymbols
			// 
			this.cmuOffAllSymbols.Enabled = ((bool)(resources.GetObject("cmuOffAllSymbols.Enabled")));
			this.cmuOffAllSymbols.Index = 23;
			this.cmuOffAllSymbols.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuOffAllSymbols.Shortcut")));
			this.cmuOffAllSymbols.ShowShortcut = ((bool)(resources.GetObject("cmuOffAllSymbols.ShowShortcut")));
			this.cmuOffAllSymbols.Text = resources.GetString("cmuOffAllSymbols.Text");
			this.cmuOffAllSymbols.Visible = ((bool)(resources.GetObject("cmuOffAllSymbols.Visible")));
			this.cmuOffAllSymbols.Click += new System.EventHandler(this.cmuOffAllSymbols_Click);
			// 
			// cmuSeparator4
			// 
			this.cmuSeparator4.Enabled = ((bool)(resources.GetObject("cmuSeparator4.Enabled")));
			this.cmuSeparator4.Index = 24;
			this.cmuSeparator4.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuSeparator4.Shortcut")));
			this.cmuSeparator4.ShowShortcut = ((bool)(resources.GetObject("cmuSeparator4.ShowShortcut")));
			this.cmuSeparator4.Text = resources.GetString("cmuSeparator4.Text");
			this.cmuSeparator4.Visible = ((bool)(resources.GetObject("cmuSeparator4.Visible")));
			// 
			// cmuAddFolder
			// 
			this.cmuAddFolder.Enabled = ((bool)(resources.GetObject("cmuAddFolder.Enabled")));
			this.cmuAddFolder.Index = 25;
			this.cmuAddFolder.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuAddFolder.Shortcut")));
			this.cmuAddFolder.ShowShortcut = ((bool)(resources.GetObject("cmuAddFolder.ShowShortcut")));
			this.cmuAddFolder.Text = resources.GetString("cmuAddFolder.Text");
			this.cmuAddFolder.Visible = ((bool)(resources.GetObject("cmuAddFolder.Visible")));
			this.cmuAddFolder.Click += new System.EventHandler(this.cmuAddFolder_Click);
			// 
			// cmuRnmFolder
			// 
			this.cmuRnmFolder.Enabled = ((bool)(resources.GetObject("cmuRnmFolder.Enabled")));
			this.cmuRnmFolder.Index = 26;
			this.cmuRnmFolder.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuRnmFolder.Shortcut")));
			this.cmuRnmFolder.ShowShortcut = ((bool)(resources.GetObject("cmuRnmFolder.ShowShortcut")));
			this.cmuRnmFolder.Text = resources.GetString("cmuRnmFolder.Text");
			this.cmuRnmFolder.Visible = ((bool)(resources.GetObject("cmuRnmFolder.Visible")));
			this.cmuRnmFolder.Click += new System.EventHandler(this.cmuRnmFolder_Click);
			// 
			// cmuDelFolder
			// 
			this.cmuDelFolder.Enabled = ((bool)(resources.GetObject("cmuDelFolder.Enabled")));
			this.cmuDelFolder.Index = 27;
			this.cmuDelFolder.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("cmuDelFolder.Shortcut")));
			this.cmuDelFolder.ShowShortcut = ((bool)(resources.GetObject("cmuDelFolder.ShowShortcut")));
			this.cmuDelFolder.Text = resources.GetString("cmuDelFolder.Text");
			this.cmuDelFolder.Visible = ((bool)(resources.GetObject("cmuDelFolder.Visible")));
			this.cmuDelFolder.Click += new System.EventHandler(this.cmuDelFolder_Click);
			// 
			// cMapLegendCtrl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.treLegend);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cMapLegendCtrl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion

		#region Clase cMapDataset
		/// <summary>
		/// Tag of a legend folder. It owns its TreeNode, keeps its name in the node's text and
		/// passes enabled changes down to its children. Its icon is always the MapLayerON image.
		/// </summary>
		private class cMapDataset : LORVETEC.Catalog.GeoModel.cMapGralObject, IGisObjectNode
		{
			private TreeNode m_oTreeNode;

			public cMapDataset(string sNodeName) : base(eMapObjectTypes.Dataset)
			{
				// Enabled before the node is built, so CreateTreeNode styles the node as enabled.
				base.SetEnabled(true);
				m_oTreeNode = cMapDataset.CreateTreeNode(this, sNodeName);
			}
			
			#region Propiedades
			/// <summary>
			/// Backed by the node's text, so renaming the folder also changes the FullPath used to
			/// find it.
			/// </summary>
			public string Description
			{
				get { return m_oTreeNode != null ? m_oTreeNode.Text : string.Empty; }
				set { if (m_oTreeNode != null) m_oTreeNode.Text = value;}
			}

			public TreeNode TreeNode{ get { return m_oTreeNode; }}
			#endregion

			#region Métodos de Instancia
			private static TreeNode CreateTreeNode(cMapDataset oDataset, string sText)
			{
				return cMapLegendCtrl.CreateTreeNode(oDataset, sText, true, cMapLegendCtrl.GetImageIndex("MapLayerON"));
			}
			
			public override void SetEnabled(bool bEnable)
			{
				base.SetEnabled(bEnable);
				// Applies the same state to each direct child; nested folders repeat this through
				// their own SetEnabled, so the whole subtree follows.
				foreach (TreeNode oNode in m_oTreeNode.Nodes)
				{
					cMapDataset.SetEnabled(oNode, bEnable);
				}
			}
			#endregion

			#region Métodos Estáticos
			/// <summary>
			/// Only c3dObject and folder tags are changed; other children are left as they are.
			/// </summary>
			private static void SetEnabled(TreeNode oTreeNode, bool bEnable)
			{
				if (oTreeNode.Tag != null)
				{
					if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dObject)))
					{
						((c3dObject) oTreeNode.Tag).SetEnabled(bEnable);
					}
					else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(cMapDataset)))
					{
						((cMapDataset) oTreeNode.Tag).SetEnabled(bEnable);
					}
				}
			}

			/// <summary>
			/// Collects every c3dObject tag in the subtree, including the root, in depth-first
			/// order. With bUpdateDatasets each object's Dataset is set to its parent's FullPath,
			/// or null at the root. For example, an object under "Base\Roads" gets Dataset
			/// "Base\Roads".
			/// </summary>
			public static c3dObject[] GetObjects(TreeNode oTreeNode, bool bUpdateDatasets)
			{
				ArrayList oList = new ArrayList();
				cMapDataset._GetObjects(oTreeNode, bUpdateDatasets, ref oList);
				return (c3dObject[]) oList.ToArray(typeof(c3dObject));
			}

			/// <summary>
			/// Same collection over several roots, in top-to-bottom display order.
			/// </summary>
			public static c3dObject[] GetObjects(TreeNodeCollection oTreeNodes, bool bUpdateDatasets)
			{
				ArrayList oList = new ArrayList();
				foreach (TreeNode oTreeNode in oTreeNodes)
				{
					cMapDataset._GetObjects(oTreeNode, bUpdateDatasets, ref oList);
				}
				return (c3dObject[]) oList.ToArray(typeof(c3dObject));
			}

			private static void _GetObjects(TreeNode oTreeNode, bool bUpdateDatasets, ref ArrayList oList)
			{
				if (oTreeNode.Tag != null && ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dObject)))
				{
					c3dObject oLcObject = (c3dObject) oTreeNode.Tag;
					if (bUpdateDatasets) oLcObject.Dataset = oTreeNode.Parent != null ? oTreeNode.Parent.FullPath : null;
					oList.Add(oLcObject);
				}
				foreach (TreeNode oNode in oTreeNode.Nodes)
				{
					cMapDataset._GetObjects(oNode, bUpdateDatasets, ref oList);
				}
			}
			#endregion
		}
		#endregion

		#region Clase cMapBunnyForm
		/// <summary>
		/// An animated image drawn over the tree rather than a form. Each frame change from
		/// ImageAnimator invalidates the tree, whose paint calls DoPaint, moving the image 5 px
		/// left along the bottom. Once it is fully past the left edge, it stops animating, clears
		/// the legend's reference and disposes itself.
		/// </summary>
		private class cMapBunnyForm : System.IDisposable
		{
			private cMapLegendCtrl m_oLegendCtrl;
			private Bitmap Bitmap;
			Point Location = Point.Empty;
			
			public cMapBunnyForm(cMapLegendCtrl oLegendCtrl)
			{
				m_oLegendCtrl = oLegendCtrl;
				this.Bitmap = LORVETEC.Data.ResourceHelper.GetBitmap("Conejito.gif");
				// Starts at the tree's right edge so that it slides in from outside.
				this.Location = new Point(m_oLegendCtrl.treLegend.ClientSize.Width, 0);
				System.Drawing.ImageAnimator.Animate(this.Bitmap, this.OnFrameChanged);
			}
            
			public void Dispose()
			{
				this.m_oLegendCtrl = null;
				this.Bitmap.Dispose();
				this.Bitmap = null;
			}

			private void OnFrameChanged(object sender, System.EventArgs e)
			{
				if (this.m_oLegendCtrl != null)
					this.m_oLegendCtrl.treLegend.Invalidate();
			}

			public void DoPaint(System.Drawing.Graphics g)
			{
				if (this.m_oLegendCtrl == null || this.Bitmap == null) return;
				// For example, with a 200 px wide tree and a 32 px image, the 47th paint gives X =
				// 200 - 235 = -35, and -35 + 32 < 0 ends the animation.
				this.Location.X -= 5;
				// Keeps the image 2 px above the bottom edge even if the tree is resized.
				this.Location.Y = m_oLegendCtrl.treLegend.ClientSize.Height - this.Bitmap.Height - 2;
				if (Location.X + Bitmap.Width < 0)
				{
					System.Drawing.ImageAnimator.StopAnimate(this.Bitmap, this.OnFrameChanged);
					this.m_oLegendCtrl.AnimationBunny = null;
					this.Dispose();
					return;
				}
				g.DrawImage(this.Bitmap, this.Location);
				// Moves the GIF to its current frame for the next draw.
				System.Drawing.ImageAnimator.UpdateFrames(this.Bitmap);
			}

		}
		#endregion

		#region Clase MyTreeView
		/// <summary>
		/// Tree that paints node symbols, handles internal drag-and-drop of folders and objects,
		/// and toggles or edits nodes on double-click. Selections from unknown sources are
		/// cancelled unless forced through SelectedNode.
		/// </summary>
		private class MyTreeView : System.Windows.Forms.TreeView
		{
			internal cMapWndCtrl m_oMapWnd = null;
			internal cMapLegendCtrl m_oParent = null;
			/// <summary>
			/// Current cursor state, 0 default and 1 hand; it avoids setting Cursor again on every
			/// mouse move.
			/// </summary>
			private int m_iCurrLgCursor = 0;
			private System.Collections.Hashtable m_mKeyDisableStates = new System.Collections.Hashtable();

			public MyTreeView(){}

			/// <summary>
			/// For visible tagged nodes, asks the tag, which must implement IGisObjectNode, to draw
			/// its symbol in the symbol box, then restyles the node: NoSupported gives gray italic,
			/// Disabled red italic, anything else normal. It descends into all children, including
			/// those of collapsed nodes, whose visibility check skips the drawing.
			/// </summary>
			private void RenderNode(System.Drawing.Graphics g, TreeNode oTreeNode)
			{
				if (oTreeNode.Tag != null && oTreeNode.IsVisible)
				{
					Rectangle rRect = cMapLegendCtrl.GetSymbRectNode(oTreeNode);
					eRenderSymbolResults rResultRender
						= ((IGisObjectNode) oTreeNode.Tag).RenderSymbol(g, rRect.Left, rRect.Top, rRect.Width, rRect.Height);
					switch (rResultRender)
					{
						case eRenderSymbolResults.NoSupported:
							cMapLegendCtrl.UpdateObjectNode(oTreeNode, false, Color.Gray);
							break;
						case eRenderSymbolResults.Disabled:
							cMapLegendCtrl.UpdateObjectNode(oTreeNode, false);
							break;
						default:
							cMapLegendCtrl.UpdateObjectNode(oTreeNode, true);
							break;
					}
				}
				this.RenderNode(g, oTreeNode.Nodes);
			}

			private void RenderNode(System.Drawing.Graphics g, TreeNodeCollection oTreeNodes)
			{
				for (int i = 0, n = oTreeNodes.Count; i < n; i++)
				{
					this.RenderNode(g, oTreeNodes[i]);
				}
			}

			[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
			protected override void WndProc(ref Message m)
			{
				// 15 is WM_PAINT. The native tree paints first, then symbols and the animation are
				// drawn over it with a separate Graphics.
				if((int) m.Msg == 15) 
				{
					base.WndProc(ref m);
					// Without a map window no symbols are painted.
					if (m_oMapWnd == null || m_oMapWnd.Workspace == null && Nodes.Count <= 0) return;
					System.Drawing.Graphics g = this.CreateGraphics();
					try
					{
						this.RenderNode(g, this.Nodes);
						if (this.m_oParent.AnimationBunny != null)
							this.m_oParent.AnimationBunny.DoPaint(g);
					}
					catch(Exception e)
					{
						// Exceptions from symbol drawing are swallowed so that one failing symbol
						// does not break painting.
						string s = e.Message;
					}
					g.Dispose();
				}
				else 
				{
					base.WndProc(ref m);
				}
			}

			/// <summary>
			/// Left empty so this override paints no background.
			/// </summary>
			protected override void OnPaintBackground(PaintEventArgs pevent)
			{
			}
				
			protected override void OnKeyUp(KeyEventArgs e)
			{
				// Delete on an object node runs the parent legend's close command, which asks for
				// confirmation. The Delete key itself is not passed to the base class.
				if (e.KeyCode == Keys.Delete)
				{
					TreeNode oSelNode = this.SelectedNode;
					if (oSelNode != null && oSelNode.Tag != null
						&& ClassHelper.IsDerivedOfType(oSelNode.Tag, typeof(c3dObject)))
					{
						((cMapLegendCtrl) this.Parent).cmuCloseObject_Click(null, null);
					}
				}
				else base.OnKeyUp(e);
			}

			#region Colapsar/Exandir nodos
			/// <summary>
			/// Set by mouse moves over a tagged node's symbol or label and by double-clicks, so the
			/// native expand or collapse on double-click is cancelled while clicking toggles nodes.
			/// The explicit Expand, Collapse and ExpandAll methods and moves elsewhere clear it.
			/// </summary>
			internal bool m_bCancelCollapse = false;

			protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
			{
				if (m_bCancelCollapse) e.Cancel = true; 
			}

			protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
			{
				if (m_bCancelCollapse) e.Cancel = true; 
			}

			public void ExpandAll(TreeNode oTreeNode)
			{
				m_bCancelCollapse = false;
				oTreeNode.ExpandAll();
			}

			public void Expand(TreeNode oTreeNode)
			{
				m_bCancelCollapse = false;
				oTreeNode.Expand();
			}

			public void Collapse(TreeNode oTreeNode)
			{
				m_bCancelCollapse = false;
				oTreeNode.Collapse();
			}

			#endregion

			#region Implementación de SelectedNode
			bool m_bForcedSelected = false;

			/// <summary>
			/// Hides the base property; only a set made through this type raises m_bForcedSelected,
			/// which OnBeforeSelect needs to accept a selection with action Unknown.
			/// </summary>
			public new System.Windows.Forms.TreeNode SelectedNode
			{
				get { return base.SelectedNode; }
				set 
				{ 
					m_bForcedSelected = true;
					base.SelectedNode = value;
					m_bForcedSelected = false;
				}
			}

			#endregion

			#region Soporte para Drag & Drop
			private bool m_bEnableDragging = false;
			private object m_oDrgSrcObject = null;
			private object m_oDrgDstObject = null;
			/// <summary>
			/// Client point of an external drop, set only while OnDragDrop forwards to the map
			/// window; Insert reads it to pick the target folder.
			/// </summary>
			internal Point m_oIamDrpDragging = Point.Empty;
			private Rectangle m_oDrgInitialRect = Rectangle.Empty;
			private Rectangle m_oDrgCurrentRect = Rectangle.Empty;

			/// <summary>
			/// Starts drag tracking for folder and object nodes on the left button. The base
			/// handler is not called, so the MouseDown event is not raised from here.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				TreeNode oLcNode = this.GetNodeAt(e.X, e.Y);
				if (oLcNode == null || oLcNode.Tag == null || !oLcNode.IsVisible) return;
				if (ClassHelper.IsDerivedOfType(oLcNode.Tag,typeof(cMapLegendCtrl.cMapDataset), typeof(c3dObject))
					&& (e.Button & MouseButtons.Left) == MouseButtons.Left)
				{
					this.IniDraggingObject(oLcNode.Tag, e.X, e.Y);
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				// Ends any drag tracking; the base handler is not called.
				this.EndDraggingObject();
			}

			/// <summary>
			/// While tracking, leaving the drag rectangle starts DoDragDrop, which blocks until the
			/// drop. Once it returns, a Move or Copy between folder or object nodes moves the
			/// source node and brings the workspace order in line with the tree. Without tracking,
			/// the cursor turns into a hand over a symbol box when the control is not read-only.
			/// </summary>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				TreeNode oLcNode = this.GetNodeAt(e.X, e.Y);
				m_bCancelCollapse = false;
				if (oLcNode == null || oLcNode.Tag == null || !oLcNode.IsVisible)
				{
					if(m_iCurrLgCursor != 0)
					{
						this.Cursor = System.Windows.Forms.Cursors.Default;
						m_iCurrLgCursor = 0;
					}
				}
				else 
				{
					if (m_bEnableDragging)
					{
						if (!m_oDrgInitialRect.Contains(e.X, e.Y))
						{
							DragDropEffects nDropRes = this.DoDragDrop(oLcNode, DragDropEffects.Copy|DragDropEffects.Move);
							if (this.m_oDrgDstObject != null)
							{
								if (nDropRes == DragDropEffects.Move || nDropRes == DragDropEffects.Copy)
								{
									Type oSourceType = m_oDrgSrcObject.GetType();
									Type oDropType = m_oDrgDstObject.GetType();
									if (ClassHelper.IsDerivedOfType(oSourceType, typeof(cMapLegendCtrl.cMapDataset), typeof(c3dObject))
										&& ClassHelper.IsDerivedOfType(oDropType, typeof(cMapLegendCtrl.cMapDataset), typeof(c3dObject))
										)
									{
										TreeNode oSrcNode = cMapLegendCtrl.GetObjectNode(this, m_oDrgSrcObject);
										TreeNode oDstNode = cMapLegendCtrl.GetObjectNode(this, m_oDrgDstObject);
										c3dObjects oLcWktObjects = m_oMapWnd.Workspace.Objects;
										TreeNodeCollection oParentDst = null;
										// The source is taken out of its current collection before
										// it is reinserted.
										oParentDst = oSrcNode.Parent != null ? oSrcNode.Parent.Nodes : this.Nodes;
										oParentDst.Remove(oSrcNode);
										// Copy puts the source first inside the target; Move puts
										// it before the target among the target's siblings.
										if (nDropRes == DragDropEffects.Copy)
										{
											oParentDst = oDstNode.Nodes;
											oParentDst.Insert(0, oSrcNode);
										}
										else
										{
											oParentDst = oDstNode.Parent != null ? oDstNode.Parent.Nodes : this.Nodes;
											oParentDst.Insert(oParentDst.IndexOf(oDstNode), oSrcNode);
										}
										// Lists the objects top to bottom and rewrites each
										// Dataset from its new folder path.
										c3dObject[] oRenglones = cMapLegendCtrl.cMapDataset.GetObjects(this.Nodes, true);
										// Workspace objects missing from the tree are put back at
										// their workspace index so that both lists have the same
										// length.
										if (oRenglones.GetLength(0) != oLcWktObjects.Count)
										{
											ArrayList oClone = new ArrayList();
											oClone.AddRange(oRenglones);
											foreach (c3dObject oLcObj in oLcWktObjects)
											{
												if (oClone.IndexOf(oLcObj) == -1)
												{
													int iAtLoc = oLcWktObjects.IndexOf(oLcObj);
													oClone.Insert(iAtLoc, oLcObj);
												}
											}
											oRenglones = (c3dObject[]) oClone.ToArray(typeof(c3dObject));
										}
										bool bUpdate = false;
										// The tree shows the workspace in reverse order, so
										// workspace[i] is compared with the tree's item n-1-i. For
										// example, workspace A, B, C and tree A, C, B reversed to
										// B, C, A differ, so the workspace is rebuilt as B, C, A.
										for (int i = 0, n = oLcWktObjects.Count; i < n; i++)
										{
											if (oLcWktObjects[i] != (c3dObject) oRenglones[n -i - 1])
											{
												bUpdate = true;
												break;
											}
										}
										if (bUpdate)
										{
											// Inserting each tree item at 0 reverses the tree
											// order back into workspace order.
											oLcWktObjects.Clear();
											foreach (c3dObject oLcObject in oRenglones)
											{
												oLcWktObjects.Insert(0, oLcObject, true);
											}
											m_oMapWnd.Invalidate();
										}
										oDstNode.ExpandAll();
									}
								}
							}
							// Tracking ends after every DoDragDrop, whatever its outcome.
							this.EndDraggingObject();
						}
					}
					else if (ClassHelper.IsDerivedOfType(oLcNode.Tag, 
						typeof(cMapLegendCtrl.cMapDataset), 
						typeof(c3dObject), typeof(cMapLayer), typeof(cMapObject), typeof(cMapFeature), typeof(cMapSymbol)))
					{
						#region ... puede mostrar el cursor mano si esta en el icono asociado
						// Both the symbol box and the label set m_bCancelCollapse; only the symbol
						// box, and only when editable, shows the hand cursor.
						Rectangle r = cMapLegendCtrl.GetSymbRectNode(oLcNode);
						if (r.Contains(e.X, e.Y) && !this.m_oParent.ReadOnly)
						{
							if(m_iCurrLgCursor != 1)
							{
								this.Cursor = System.Windows.Forms.Cursors.Hand;
								m_iCurrLgCursor = 1;
							}
							m_bCancelCollapse = true;
						}
						else if (oLcNode.Bounds.Contains(e.X, e.Y))
						{
							if(m_iCurrLgCursor != 0)
							{
								this.Cursor = System.Windows.Forms.Cursors.Default;
								m_iCurrLgCursor = 0;
							}
							m_bCancelCollapse = true;
						}
						#endregion
					}
					else if (m_iCurrLgCursor != 0)
					{
						this.Cursor = System.Windows.Forms.Cursors.Default;
						m_iCurrLgCursor = 0;
					}
				}
			}

			/// <summary>
			/// Cancels when there is no map window, the node has no tag, or the action is Unknown
			/// without a forced selection. A feature raises OnSelectedFeature and becomes the
			/// active feature only when it changes. An object raises OnSelectedObject and updates
			/// the toolbar. Folders are accepted silently, and every other tag type cannot be
			/// selected.
			/// </summary>
			protected override void OnBeforeSelect(System.Windows.Forms.TreeViewCancelEventArgs e)
			{
				if (m_oMapWnd == null || e.Node == null || e.Node.Tag == null 
					|| (e.Action == TreeViewAction.Unknown && !m_bForcedSelected))
				{
					e.Cancel = true;
					return;
				}
				Type oLcTNodeType = e.Node.Tag.GetType();
				if (ClassHelper.IsDerivedOfType(oLcTNodeType, typeof(cMapFeature)))
				{
					if (m_oMapWnd.ActiveFeature != (cMapFeature) e.Node.Tag)
					{
						this.m_oParent.MyOnSelectedFeature((cMapFeature) e.Node.Tag, e.Node);
						m_oMapWnd.ActiveFeature = (cMapFeature) e.Node.Tag;
					}
				}
				else if (ClassHelper.IsDerivedOfType(oLcTNodeType, typeof(c3dObject)))
				{
					this.m_oParent.MyOnSelectedObject((c3dObject) e.Node.Tag, e.Node);
					if (this.m_oMapWnd.ToolBar != null)
						this.m_oMapWnd.ToolBar.UpdateInterface((c3dObject) e.Node.Tag);
				}
				else if (ClassHelper.IsDerivedOfType(oLcTNodeType, typeof(cMapDataset)))
				{
					return;
				}
				else
				{
					e.Cancel = true;
				}
			}

			/// <summary>
			/// Hit-tests the current cursor position. A click on a node's symbol box opens its
			/// editor unless the control is read-only; a click on the label toggles its enabled
			/// state. The change is then reported to the workspace with its code, inside
			/// BeginUpdate and EndUpdate.
			/// </summary>
			protected override void OnDoubleClick(EventArgs e)
			{
				this.EndDraggingObject();
				LORVETEC.Graphics.Win32.Win32.POINT oSafeLcPt = LORVETEC.Graphics.Win32.Win32.GetClientPos(this.Handle);
				TreeNode oTreeNode = this.GetNodeAt(oSafeLcPt.x, oSafeLcPt.y);
				if (oTreeNode == null || oTreeNode.Tag == null || !oTreeNode.IsVisible) return;
				object oOwnerObject = null;
				object oModifiedObject = null;
				eNotifyCodes nNotifyAction = eNotifyCodes.None;
				if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(LORVETEC.Catalog.GeoModel.cMapSymbol)))
				{
					m_bCancelCollapse = true;
					cMapSymbol oSymbol = (cMapSymbol) oTreeNode.Tag;
					TreeNode oLcParent = cMapLegendCtrl.GetParentNode(oTreeNode, typeof(cMapFeature));
					oOwnerObject = oLcParent != null ? oLcParent.Tag : null;
					oModifiedObject = oSymbol;
					#region ... locating the gis file that owns the symbol
					cGisFile oLcGisFile = null;
					object oLcParentObj = m_oParent.GetParentSafeObject(oTreeNode, typeof(c3dFeatureFile));
					if (oLcParentObj != null) oLcGisFile = ((c3dFeatureFile) oLcParentObj).GetGisFile();
					#endregion

					Rectangle oRectSymbol = cMapLegendCtrl.GetSymbRectNode(oTreeNode);
					if (oRectSymbol.Contains(oSafeLcPt.x, oSafeLcPt.y) && !this.m_oParent.ReadOnly)
					{
						// The owning feature may be null when no feature lies above the symbol.
						cMapSymbolUI oSymbolUI = new cMapSymbolUI(oSymbol, (cMapFeature) oOwnerObject, oLcGisFile, false);
						#region ... tweacking the symbol form
						foreach (Control oControl in oSymbolUI.Controls)
						{
							oControl.Top += 10;	// stupid the size of button UI
						}
						#endregion
						// A false result returns without notifying the workspace.
						if (!cPropertySheet.ShowDialog(new IPropertyPage[] { oSymbolUI }, string.Empty))
						{
							return;
						}
						nNotifyAction = eNotifyCodes.SymbolSymbChanged;
						this.Invalidate();
					}
					else if (oTreeNode.Bounds.Contains(oSafeLcPt.x, oSafeLcPt.y))
					{
						nNotifyAction = eNotifyCodes.SymbolOnOff;
						oSymbol.SetEnabled(!oSymbol.GetEnabled());
					}
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(LORVETEC.Catalog.GeoModel.cMapLayer),typeof(cMapLegendCtrl.cMapDataset),typeof(LORVETEC.Catalog.GeoModel.cMapObject)))
				{
					m_bCancelCollapse = true;
					IGisObjectNode oObjectNode = (IGisObjectNode) oTreeNode.Tag;
					oOwnerObject = m_oParent.GetParentSafeObject(oTreeNode, typeof(c3dObject));
					oModifiedObject = oObjectNode;
					Rectangle oRectSymbol = cMapLegendCtrl.GetSymbRectNode(oTreeNode);
					// Layers, folders and map objects toggle on both the symbol box and the label.
					if (oRectSymbol.Contains(oSafeLcPt.x, oSafeLcPt.y) || oTreeNode.Bounds.Contains(oSafeLcPt.x, oSafeLcPt.y))
					{
						IGisObjectNode oLcNode = (IGisObjectNode) oTreeNode.Tag;
						nNotifyAction = eNotifyCodes.MapNodeOnOff;
						oLcNode.SetEnabled(!oLcNode.GetEnabled());
					}
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(LORVETEC.Catalog.GeoModel.cMapFeature)))
				{
					m_bCancelCollapse = true;
					cMapFeature oFeature = (cMapFeature) oTreeNode.Tag;
					oOwnerObject = m_oParent.GetParentSafeObject(oTreeNode, typeof(c3dObject));
					oModifiedObject = oFeature;
					Rectangle oRectSymbol = cMapLegendCtrl.GetSymbRectNode(oTreeNode);
					if (oRectSymbol.Contains(oSafeLcPt.x, oSafeLcPt.y) && !this.m_oParent.ReadOnly)
					{
						bool bActionCancel = false;
						if (oOwnerObject != null && ClassHelper.IsDerivedOfType(oOwnerObject,typeof(c3dFeatureFile)))
						{
							// driller to layer extension
							c3dFeatureFile oFeatureFileSrc = (c3dFeatureFile) oOwnerObject;
							// Features owned by a feature file get their pages from that file's
							// gis file; other features supply their own pages.
							bActionCancel = cPropertySheet.ShowDialog(oFeature.GetPropertyPages(oFeatureFileSrc.m_oGisFile), string.Empty);
						}
						else
						{
							// external feature management
							bActionCancel = cPropertySheet.ShowDialog((IPropertyPageFactory) oFeature, string.Empty);
						}
						// Only a true result from the sheet goes on to relabel the node and notify
						// the workspace.
						if (!bActionCancel) return;
						nNotifyAction = eNotifyCodes.FeatureSymbChanged;
						oTreeNode.Text = oFeature.Description;
						this.Invalidate();
					}
					else if (oTreeNode.Bounds.Contains(oSafeLcPt.x, oSafeLcPt.y))
					{
						nNotifyAction = eNotifyCodes.FeatureOnOff;
						oFeature.SetEnabled(!oFeature.GetEnabled());
					}
				}
				else if (ClassHelper.IsDerivedOfType(oTreeNode.Tag, typeof(c3dObject)))
				{
					m_bCancelCollapse = true;
					c3dObject oObjet = (c3dObject) oTreeNode.Tag;
					Rectangle oRectSymbol = cMapLegendCtrl.GetSymbRectNode(oTreeNode);
					// A true result from the property sheet reports NeedInvalidate. Toggling
					// through the label sends no notification, because oModifiedObject stays null.
					if (oRectSymbol.Contains(oSafeLcPt.x, oSafeLcPt.y) && !this.m_oParent.ReadOnly)
					{
						bool bActionCancel = cPropertySheet.ShowDialog((IPropertyPageFactory) oObjet, string.Empty);
						if (bActionCancel)
						{
							oModifiedObject = oObjet;
							nNotifyAction = eNotifyCodes.NeedInvalidate;
						}
					}
					else if (oTreeNode.Bounds.Contains(oSafeLcPt.x, oSafeLcPt.y))
					{
						oObjet.SetEnabled(!oObjet.GetEnabled());
					}
				}
				
				// Notifies only when an action was chosen and a workspace exists. BeginUpdate and
				// EndUpdate hold repainting while the workspace reacts.
				if (nNotifyAction != eNotifyCodes.None && oModifiedObject != null
					&& this.m_oMapWnd != null && this.m_oMapWnd.m_oWorkspace != null)
				{
					this.BeginUpdate();
					this.m_oMapWnd.m_oWorkspace.NotifyState(nNotifyAction, oOwnerObject, oModifiedObject);
					this.EndUpdate();
				}
			}

			#region Handling Dragging Objects
			/// <summary>
			/// Inicializa la operación de Dragging para un objeto determinado
			/// </summary>
			/// <param name="oObject">objeto de origen</param>
			/// <param name="x">posición inicial del mouse (x)</param>
			/// <param name="y">posición inicial del mouse (y)</param>
			private void IniDraggingObject(object oObject, int x, int y)
			{
				// Dragging is allowed only with a workspace that has objects, or when the source
				// is a folder. The start rectangle is DragSize centred on the press point; for
				// example, a 4x4 size at (100, 50) gives (98, 48, 4, 4).
				m_bEnableDragging = m_oMapWnd != null 
					&& m_oMapWnd.Workspace != null 
					&& (m_oMapWnd.Workspace.Objects.Count > 0 || oObject is cMapLegendCtrl.cMapDataset)
					;
				if ( m_bEnableDragging )
				{
					m_oDrgSrcObject = oObject;
					m_oDrgDstObject = null;
					m_oDrgCurrentRect = Rectangle.Empty;
					Size oLcDgSz = System.Windows.Forms.SystemInformation.DragSize;
					m_oDrgInitialRect = new Rectangle(
						new Point(x - (oLcDgSz.Width / 2), y - (oLcDgSz.Height / 2)), oLcDgSz);
				}
			}

			/// <summary>
			/// Finaliza la operación de Dragging reseteando las variables internas
			/// </summary>
			private void EndDraggingObject()
			{
				// Resets every drag field and refreshes, which also erases any reversible line
				// left behind.
				if (m_bEnableDragging)
				{
					m_bEnableDragging = false;
					m_oDrgInitialRect = m_oDrgCurrentRect = Rectangle.Empty;
					m_oDrgSrcObject = m_oDrgDstObject = null;
					this.Refresh();
				}
			}
			
			/// <summary>
			/// Draws a reversible line across the tree's width at the top of r in screen
			/// coordinates. Drawing the same line again erases it, which is how OnDragOver removes
			/// the previous marker.
			/// </summary>
			private void RenderDraggingFrame(object oDstObject, Rectangle r, int xMousePos, int yMousePos)
			{
				Point A = this.PointToScreen(new Point(0, r.Top));
				Point B = this.PointToScreen(new Point(this.Width, r.Top));
				System.Windows.Forms.ControlPaint.DrawReversibleLine(A, B, Color.Black);
			}

			/// <summary>
			/// Decides the drop effect from the screen position. Over a folder, the upper half of
			/// its row gives true (Move, before it) and the lower half false (Copy, inside it). For
			/// example, with row top 36 and height 16, y = 40 gives 4 ≤ 8 and Move, while y = 46
			/// gives 10 and Copy. Every other target gives true.
			/// </summary>
			private bool DraggingFrameOverParent(object oDstObject, Rectangle r, int xMousePos, int yMousePos)
			{
				if (oDstObject != null && oDstObject is cMapDataset && !r.IsEmpty)
				{
					Point oClPos = this.PointToClient(new Point(xMousePos, yMousePos));
					
					int wParentBounds = oClPos.Y - r.Top;
					if (wParentBounds >= 0 && wParentBounds <= r.Height / 2)
						return true;
					return false;
				}
				return true;
			}

			private bool DraggingFrameOverParent(object oDstObject, Rectangle r)
			{
				// Uses the current mouse position, which is in screen coordinates like the drag
				// event's.
				Point oTh = Control.MousePosition;
				return this.DraggingFrameOverParent(oDstObject, r, oTh.X, oTh.Y);
			}
			#endregion
			#endregion

			protected override void OnDragEnter(DragEventArgs e)
			{
				// A read-only legend accepts no drags. Internal node drags start as Move, and
				// other data is passed to the map window's drag-enter handler.
				if(this.m_oParent.ReadOnly)
					return;
				if (e.Data.GetDataPresent(typeof(System.Windows.Forms.TreeNode)))
				{
					e.Effect = System.Windows.Forms.DragDropEffects.Move;
				}
				else if (m_oMapWnd != null)
				{
					m_oMapWnd.cMapWndCtrl_DragEnter(null, e);
				}
			}

			protected override void OnDragDrop(DragEventArgs e)
			{
				// Internal drops are completed in OnMouseMove after DoDragDrop returns, so nothing
				// is done here.
				if (m_bEnableDragging && e.Data.GetDataPresent(typeof(System.Windows.Forms.TreeNode)))
				{
					return;
				}
				else if (m_oMapWnd != null)
				{
					// The drop point is kept in client coordinates only during the forwarded call,
					// so Insert can put dropped objects into the folder under it.
					m_oIamDrpDragging = this.PointToClient(new Point(e.X,e.Y));
					m_oMapWnd.cMapWndCtrl_DragDrop(null, e);
					m_oIamDrpDragging = Point.Empty;
				}
			}

			protected override void OnDragOver(DragEventArgs e)
			{
				// During an internal drag, erases the previous marker and clears the target. A
				// folder or object node other than the source becomes the new target, gets a
				// marker, and the effect is chosen by DraggingFrameOverParent. Any other spot
				// gives None.
				if (m_bEnableDragging && e.Data.GetDataPresent(typeof(System.Windows.Forms.TreeNode)))
				{
					LORVETEC.Graphics.Win32.Win32.POINT oLcPoint = new LORVETEC.Graphics.Win32.Win32.POINT(e.X, e.Y);
					// The event's screen coordinates are converted to client coordinates to find
					// the node under the pointer.
					LORVETEC.Graphics.Win32.Win32.ScreenToClient(this.Handle, ref oLcPoint);
					TreeNode oLcNode = this.GetNodeAt(oLcPoint.x, oLcPoint.y);
					#region ... remove anterior frame
					if (this.m_oDrgCurrentRect != Rectangle.Empty)
					{
						this.RenderDraggingFrame(this.m_oDrgDstObject, this.m_oDrgCurrentRect, e.X, e.Y);
					}
					this.m_oDrgCurrentRect = Rectangle.Empty;
					this.m_oDrgDstObject = null;
					#endregion
					if (oLcNode != null && oLcNode.Tag != null && oLcNode.IsVisible && oLcNode.Tag != this.m_oDrgSrcObject)
					{
						#region ... check for any possible dropping area (ie. branding a layer and dropping the hoof on any layer...
						if (ClassHelper.IsDerivedOfType(oLcNode.Tag, typeof(cMapLegendCtrl.cMapDataset), typeof(c3dObject)))
						{
							this.m_oDrgDstObject = oLcNode.Tag;
							this.RenderDraggingFrame(this.m_oDrgDstObject, 
								this.m_oDrgCurrentRect = oLcNode.Bounds, 
								e.X, e.Y);
							e.Effect = this.DraggingFrameOverParent(this.m_oDrgDstObject, this.m_oDrgCurrentRect, e.X, e.Y) 
								? System.Windows.Forms.DragDropEffects.Move 
								: System.Windows.Forms.DragDropEffects.Copy;
						}
						else e.Effect = System.Windows.Forms.DragDropEffects.None;
						#endregion
					}
					else
					{
						e.Effect = System.Windows.Forms.DragDropEffects.None;
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
