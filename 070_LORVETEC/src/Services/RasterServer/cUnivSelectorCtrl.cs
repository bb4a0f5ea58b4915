/*
 * Shows a tree of layers, universes and libraries read from an XML byte buffer, and lets the user
 * pick a universe and which of its libraries to use. The XML setter builds the tree through
 * LeerCapa and LeerMetadatos and keeps each XML element in its node's Tag. Nodes whose XML has
 * expands="true" get a placeholder child; on first expansion the OnResolveExpandableNode handler
 * supplies more XML, which is merged in and read. ImageIndex doubles as node state: 0 collapsed
 * layer, 1 expanded layer, 2 universe, 3 metadata, 5 included library, 6 excluded library.
 * SelectedUniverse converts between the selection and a path string, and GuardarEstado and
 * RestaurarEstado save and reapply expansion in traversal order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Xml;
using System.IO;

namespace LORVETEC.Services.RasterServer
{
	public partial class cUnivSelectorCtrl : System.Windows.Forms.UserControl
	{

		#region Initialization Methods

		private System.Windows.Forms.ImageList oImageList;
		private LORVETEC.Services.RasterServer.cUnivSelectorCtrl.MyTreeView oUniversesView;
		private System.Windows.Forms.ContextMenu oUniverseMenu;
		private System.Windows.Forms.MenuItem mnSelectLibAll;
		private System.Windows.Forms.MenuItem mnUnselectLibAll;
		private System.Windows.Forms.ContextMenu oLibraryMenu;
		private System.Windows.Forms.MenuItem mnAddLibPriority;
		private System.Windows.Forms.MenuItem mnRemLibPriority;

        /// <summary>
        /// Expansion flags saved by GuardarEstado, one per node with ImageIndex below 3, in
        /// post-order; RestaurarEstado reads them back by position.
        /// </summary>
        private ArrayList mEstado;

        public cUnivSelectorCtrl()
		{
			InitializeComponent();
			
			mEstado = new ArrayList(5000);
			// FullPath strings use "/", which SelectedUniverse and GetNodeByText depend on when
			// they build and match paths.
			oUniversesView.PathSeparator = "/";
		}

		#endregion 

		#region Event Members

		private void oUniversesView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			//No permitir que vuelva a actualizarse la informacion
			if(e.Node.ImageIndex == 0)
			{
				// Marks the layer as expanded; BeforeCollapse turns 1 back into 0.
				e.Node.ImageIndex = e.Node.SelectedImageIndex = 1;
			}
			if(e.Node.Tag != null)
			{
				XmlNode oXmlNode = (XmlNode) e.Node.Tag;
				XmlAttribute oAttribute = oXmlNode.Attributes["expands"];
				// The expands flag is set back to "false" after a successful fetch, so each node
				// asks the resolve handler only once.
				if(oAttribute != null && System.Convert.ToBoolean(oAttribute.Value))
				{
					if(UpdateExpandableNode(oXmlNode, e.Node))
					{
						oAttribute.Value = "false";
						if(e.Node.ImageIndex == 2)
						{
							// A universe that has just been filled gains the universe context
							// menu.
							oUniversesView.ContextMenu = oUniverseMenu;
						}
					}
				}
			}
		}

		private void oUniversesView_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if(e.Node.ImageIndex == 1)
			{
				e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
			}
		}

		private void oUniversesView_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Only universes and libraries may be selected; metadata and layer nodes are cancelled
			// below, and their context menu is cleared.
			bool IsUniverse = (e.Node.ImageIndex == 2);
			bool IsLibrary = (e.Node.ImageIndex == 5 || e.Node.ImageIndex == 6);
			if(e.Node != null && IsLibrary)
			{
				oUniversesView.ContextMenu = oLibraryMenu;
			}
			else if(e.Node != null && IsUniverse)
			{
				// The "select all / unselect all" menu applies only when the universe has at least
				// one library child.
				bool bSetContext = false;
				foreach(TreeNode oNode in e.Node.Nodes)
				{
					if(oNode.ImageIndex == 5 || oNode.ImageIndex == 6)
					{
						bSetContext = true;
						break;
					}
				}
				oUniversesView.ContextMenu = (bSetContext) ? oUniverseMenu : null;
			}
			else
			{
				e.Cancel = true;
				oUniversesView.ContextMenu = null;
			}
		}

		private void oUniversesView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Subscribers receive the SelectedUniverse string, so selecting a library reports its
			// parent universe path or its library list.
			if(e.Node != null && oSelectedUniverseEvent != null)
			{
				if(e.Node.ImageIndex == 2 || e.Node.ImageIndex == 5 || e.Node.ImageIndex == 6)
				{
					oSelectedUniverseEvent(SelectedUniverse);
				}
			}
		}

		public delegate void SelectedUniverseEventHandler(string sUniverse);

		private event SelectedUniverseEventHandler oSelectedUniverseEvent;

		public event SelectedUniverseEventHandler OnSelectedUniverse
		{
			add {oSelectedUniverseEvent += value;}
			remove {oSelectedUniverseEvent -= value;}
		}

		/// <summary>
		/// Collects the distinct numeric codes that follow "EPSG:" in any node text, in ascending
		/// order and with 0 added. Example: metadata texts "SRS: EPSG:4326" and "SRS: EPSG:23030 x"
		/// give [0, 4326, 23030]. An empty tree or no matches gives an empty array.
		/// </summary>
		public int[] SystemReferences()
		{
			if(oUniversesView.Nodes.Count > 0)
			{
				TreeNode[] aNodes = GetNodesByText(oUniversesView.Nodes, "EPSG:");
				if(aNodes != null && aNodes.GetLength(0) > 0) 
				{
					int nPos, nEnd;
					System.Collections.SortedList slSRef = new System.Collections.SortedList();
					foreach(TreeNode oNode in aNodes)
					{
						nPos = oNode.Text.IndexOf("EPSG:") + "EPSG:".Length;
						// The code ends at the next space, or at the end of the text when there is
						// none.
						nEnd = oNode.Text.IndexOf(" ", nPos);
						if(nEnd == -1) 
						{
							nEnd = oNode.Text.Length;
						}
						nPos = ClassHelper.ToInt32(oNode.Text.Substring(nPos, nEnd - nPos));
						//Evitar repetidos
						if(!slSRef.ContainsKey(nPos)) 
						{
							slSRef.Add(nPos, nPos);
						}
					}
					if(!slSRef.ContainsKey(0)) 
					{
						//Debe contener la referencia 0 para los casos en el que el servidor no tiene definida la referencia
						slSRef.Add(0, 0);
					}
					int[] aSRef = new int[slSRef.Values.Count];
					// The SortedList keeps its keys in ascending order, so reading by index yields
					// a sorted array.
					for(int i = 0, j = slSRef.Values.Count; i < j; i++)
					{
						aSRef[i] = (int) slSRef.GetByIndex(i);
					}
					return aSRef;
				}
			}
			return new int[0];
		}

		private void cUnivSelectorCtrl_Load(object sender, System.EventArgs e)
		{
			oUniversesView.Focus();	
		}

		private void oUniversesView_DoubleClick(object sender, System.EventArgs e)
		{
			// Uses the current cursor position because DoubleClick carries no coordinates; only a
			// library node under the cursor switches between included (5) and excluded (6).
			TreeNode oNode = oUniversesView.GetNodeAt(oUniversesView.PointToClient(Control.MousePosition));
			if(oNode != null && oNode.IsVisible)
			{
				if(oNode.ImageIndex == 5)
				{
					oNode.ImageIndex = oNode.SelectedImageIndex = 6;
				}
				else if(oNode.ImageIndex == 6)
				{
					oNode.ImageIndex = oNode.SelectedImageIndex = 5;				
				}
			}
		}

		/// <summary>
		/// Marks every library child of the selected universe as included; mnUnselectLibAll_Click
		/// below marks them all as excluded.
		/// </summary>
		private void mnSelectLibAll_Click(object sender, System.EventArgs e)
		{
			TreeNode oNode = oUniversesView.SelectedNode;
			if(oNode != null)
			{
				foreach(TreeNode oItem in oNode.Nodes)
				{
					if(oItem.ImageIndex == 5 || oItem.ImageIndex == 6)
					{
						oItem.ImageIndex = oItem.SelectedImageIndex = 5;
					}
				}
			}
		}

		private void mnUnselectLibAll_Click(object sender, System.EventArgs e)
		{
			TreeNode oNode = oUniversesView.SelectedNode;
			if(oNode != null)
			{
				foreach(TreeNode oItem in oNode.Nodes)
				{
					if(oItem.ImageIndex == 5 || oItem.ImageIndex == 6)
					{
						oItem.ImageIndex = oItem.SelectedImageIndex = 6;
					}
				}
			}
		}

		/// <summary>
		/// Moves the selected library one place up among its siblings; the order is kept in the
		/// tree and read back by SelectedUniverse. Moving the first node up is prevented because
		/// oLibraryMenu_Popup disables this item for it.
		/// </summary>
		private void mnAddLibPriority_Click(object sender, System.EventArgs e)
		{
			TreeNode oNode = oUniversesView.SelectedNode;
			if(oNode != null && oNode.Parent != null)
			{
				TreeNodeCollection oNodes = oNode.Parent.Nodes;
				int i, j = oNodes.Count;
				int nIndex = -1;
				for(i = 0; i < j; i++)
				{
					if(ReferenceEquals(oNode, oNodes[i]))
					{
						nIndex = i;
						break;
					}
				}
				if(nIndex != -1)
				{
					// The node's index is found by reference, removed, and reinserted one slot
					// earlier; reselecting restores the selection lost by the removal.
					oNodes.RemoveAt(nIndex);
					oNodes.Insert(nIndex - 1, oNode);
					oUniversesView.SelectedNode = oNode;
					oNode.EnsureVisible();
				}
			}
		}

		/// <summary>
		/// Mirror of mnAddLibPriority_Click: it moves the node one slot down, and the popup
		/// disables it for the last sibling.
		/// </summary>
		private void mnRemLibPriority_Click(object sender, System.EventArgs e)
		{
			TreeNode oNode = oUniversesView.SelectedNode;
			if(oNode != null && oNode.Parent != null)
			{
				TreeNodeCollection oNodes = oNode.Parent.Nodes;
				int i, j = oNodes.Count;
				int nIndex = -1;
				for(i = 0; i < j; i++)
				{
					if(ReferenceEquals(oNode, oNodes[i]))
					{
						nIndex = i;
						break;
					}
				}
				if(nIndex != -1)
				{
					oNodes.RemoveAt(nIndex);
					oNodes.Insert(nIndex + 1, oNode);
					oUniversesView.SelectedNode = oNode;
					oNode.EnsureVisible();
				}
			}
		}

		/// <summary>
		/// Enables Up and Down only for a library that is not already first or last among its
		/// siblings, which keeps the Insert calls in range.
		/// </summary>
		private void oLibraryMenu_Popup(object sender, System.EventArgs e)
		{
			TreeNode oNode = oUniversesView.SelectedNode;
			if(oNode != null && oNode.Parent != null && (oNode.ImageIndex == 5 || oNode.ImageIndex == 6))
			{
				mnAddLibPriority.Enabled = !ReferenceEquals(oNode, oNode.Parent.Nodes[0]);
				mnRemLibPriority.Enabled = !ReferenceEquals(oNode, oNode.Parent.Nodes[oNode.Parent.Nodes.Count - 1]);
			}
			else
			{
				mnAddLibPriority.Enabled = mnRemLibPriority.Enabled = false;
			}
		}

		/// <summary>
		/// Re-raises the tree view's mouse events as this control's own, so handlers attached to
		/// the user control still fire while the tree covers it.
		/// </summary>
		private void oUniversesView_MouseEnter(object sender, System.EventArgs e)
		{
			OnMouseEnter(e);
		}

		private void oUniversesView_MouseLeave(object sender, System.EventArgs e)
		{
			OnMouseLeave(e);
		}

		private void oUniversesView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseMove(e);
		}

		private void oUniversesView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		#endregion 

		#region Properties Members

		/// <summary>
		/// Replaces the whole tree with the content of the buffer; a null or empty buffer just
		/// clears it. The root element must have a Capas child; its Capa children, or all of its
		/// children if there is no Capa, each become top-level entries.
		/// </summary>
		public byte[] XML
		{
			set 
			{
				oUniversesView.Nodes.Clear();
				if(value != null && value.GetLength(0) > 0) 
				{
					//Construir el XML
					MemoryStream oMemoryStream = new MemoryStream(value);
					XmlDocument oXmlDocument = new XmlDocument();
					// With no resolver, external references in the XML are not fetched.
					oXmlDocument.XmlResolver = null;
					try 
					{
						oXmlDocument.Load(oMemoryStream);
					}
					catch(Exception exc)
					{
						throw new ApplicationException("Error al cargar el XML.", exc);
					}
					XmlNode oXmlRootNode = oXmlDocument.DocumentElement;
					XmlNode oXmlUniverseNode = oXmlRootNode.SelectSingleNode("child::Capas");
					if(oXmlUniverseNode == null) 
					{
						throw new ApplicationException("No existe el nodo Capas.");
					}
					XmlNodeList oUniverses = oXmlUniverseNode.SelectNodes("child::Capa");
					if(oUniverses.Count == 0 && oXmlUniverseNode.ChildNodes.Count > 0)
					{
						oUniverses = oXmlUniverseNode.ChildNodes;
					}
					for(int j = 0; j < oUniverses.Count; j++)
					{
						XmlNode oUniverseNode = oUniverses.Item(j);
						XmlNode oNameNode = oUniverseNode.SelectSingleNode("attribute::nombre");
						// An entry without a name, or with an empty one, is treated as a
						// container: each of its named child elements becomes a top-level node,
						// and those nodes are not expanded.
						if(oNameNode == null || oNameNode.Value != null && oNameNode.Value.Length <= 0)
						{
							//Se toman las capas universo o terreno
							XmlNodeList oUniChilds = oUniverseNode.SelectNodes("child::*");
							for(int ch = 0; ch < oUniChilds.Count; ch++)
							{
								oUniverseNode = oUniChilds.Item(ch);
								oNameNode = oUniverseNode.SelectSingleNode("attribute::nombre");
								if(oNameNode.Value != null && oNameNode.Value.Length > 0)
								{
									TreeNode oUniverseRootNode = new TreeNode(oNameNode.Value);
									// Elements named Universo (case-insensitive) get the universe
									// state 2; every other element gets the layer state 0.
									oUniverseRootNode.ImageIndex = oUniverseRootNode.SelectedImageIndex = (string.Compare(oUniverseNode.Name, "Universo", true) == 0) ? 2 : 0;
									oUniverseRootNode.Tag = oUniverseNode;
									oUniversesView.Nodes.Add(oUniverseRootNode);
									LeerCapa(oUniverseNode, oUniverseRootNode);
								}
							}
						}
						else if(oNameNode.Value != null && oNameNode.Value.Length > 0)
						{
							TreeNode oUniverseRootNode = new TreeNode(oNameNode.Value);
							oUniverseRootNode.ImageIndex = oUniverseRootNode.SelectedImageIndex = (string.Compare(oUniverseNode.Name, "Universo", true) == 0) ? 2 : 0;
							oUniverseRootNode.Tag = oUniverseNode;
							oUniversesView.Nodes.Add(oUniverseRootNode);
							LeerCapa(oUniverseNode, oUniverseRootNode);
							oUniverseRootNode.Expand();
						}
					}
				}
			}
		}

		public TreeView TreeView
		{
			get { return oUniversesView; }
		}

		/// <summary>
		/// Returns "" when nothing is selected. A selected library is replaced by its parent. For a
		/// universe with libraries A(5), B(6) and C(5) under path "G/U", the result is
		/// "G/U\A+G/U\C+". If every library is 5 or every library is 6, the plain universe path
		/// "G/U" is returned.
		/// </summary>
		public string SelectedUniverse
		{
			get
			{
				if(oUniversesView.SelectedNode == null) 
				{
					return string.Empty;
				}   
				TreeNode oCurrNode, oSelNode = oUniversesView.SelectedNode;
				string sUniName = oSelNode.FullPath;
				if(oSelNode.ImageIndex == 5 || oSelNode.ImageIndex == 6)
				{
					oSelNode = oSelNode.Parent;
					sUniName = oSelNode.FullPath;
				}
				if(oSelNode.ImageIndex == 2)
				{
					bool bIsEmpty = true;
					string sUniLib = string.Empty;
					for(int n = 0, j = oSelNode.Nodes.Count; n < j; n++)
					{
						oCurrNode = oSelNode.Nodes[n];
						if(oCurrNode.ImageIndex == 5)
						{
							sUniLib += oSelNode.FullPath + @"\" + oCurrNode.Text + '+';
						}
						else if(oCurrNode.ImageIndex == 6)
						{
							bIsEmpty = false;
						}
					}
					if(!bIsEmpty && sUniLib.Length > 0)
					{
						sUniName = sUniLib;
					}
				}
				return sUniName;
			}
			set
			{
				if(value == null || value.Length <= 0) 
				{
					oUniversesView.SelectedNode = null;
					return;
				}
				int nStart, nLen, nPos = 0;
				string sValue = value, sMember;
				ArrayList aMmbs = new ArrayList();
				// A "+" marks the library list format produced by the getter: each member is split
				// at its last "/" into universe path and library name, so "G/U\A+G/U\C+" gives
				// names [A, C] and sValue "G/U".
				if((nPos = sValue.IndexOf('+')) != -1)
				{
					string[] aMembers = sValue.Split(new char[] {'+'});
					nStart = 0;
					nLen = aMembers.GetLength(0);
					for(; nStart < nLen; nStart++)
					{
						sMember = aMembers[nStart].Replace('\\', '/');
						if(sMember != null && sMember.Length > 0) 
						{
							if((nPos = sMember.LastIndexOf('/')) != -1)
							{
								aMmbs.Add(sMember.Substring(nPos + 1));
								sValue = sMember.Substring(0, nPos);
							}
							else
							{
								aMmbs.Add(sMember);
							}
						}
					}
				}
				sValue = sValue.Replace('\\', '/');
				if(sValue.Length > 0) 
				{
					string[] aUniPaths = sValue.Split(new char[] {'/'});
					if(aUniPaths != null && aUniPaths.GetLength(0) > 0)
					{
						sMember = aUniPaths[0];
						TreeNodeCollection oUniTreeNodes = oUniversesView.Nodes;
						// Expands each ancestor of the target by matching growing full paths:
						// "G/U" expands "G" only, so the universe node itself becomes reachable
						// without being walked here.
						for(nStart = 1, nLen = aUniPaths.GetLength(0); nStart < nLen; nStart++) 
						{
							TreeNode oUniRootChildNode;
							if((oUniRootChildNode = GetNodeByText(oUniTreeNodes, sMember)) == null)
							{
								break;
							}
							oUniRootChildNode.Expand();
							oUniRootChildNode.EnsureVisible();							
							oUniTreeNodes = oUniRootChildNode.Nodes;
							sMember += "/" + aUniPaths[nStart];
						}
					}
				}
				if(aMmbs.Count > 0)
				{
					bool bSetTop;
					int nLastInd;
					TreeNode oUni = GetNodeByText(oUniversesView.Nodes, sValue);
					if(oUni != null)
					{
						oUniversesView.SelectedNode = oUni;
						oUni.Expand();
						oUni.EnsureVisible();
						// All libraries are first set to excluded (6), and then those named in the
						// list, compared case-insensitively, are set to included (5).
						ArrayList aUniMmbs = new ArrayList(oUni.Nodes.Count);
						foreach(TreeNode oChild in oUni.Nodes)
						{
							oChild.ImageIndex = oChild.SelectedImageIndex = 6;
							aUniMmbs.Add(oChild);
							foreach(string sSelId in aMmbs)
							{
								if(string.Compare(sSelId, oChild.Text, true) == 0)
								{
									oChild.ImageIndex = oChild.SelectedImageIndex = 5;
									break;							
								}
							}
						}
						// Checks whether the listed names already appear in the same relative
						// order as the children. Example: children [A, B, C] and list [C, A] puts
						// C at 2, then A at 0, which is below 2, so the children are rebuilt as
						// [C, A, B]: listed ones first in list order, then the rest.
						bSetTop = true;
						nLastInd = -1;
						nLen = aUniMmbs.Count;
						for(nStart = 0; nStart < aMmbs.Count; nStart++)
						{
							sMember = (string) aMmbs[nStart];
							for(nPos = 0; nPos < nLen; nPos++)
							{
								if(string.Compare(sMember, ((TreeNode) aUniMmbs[nPos]).Text, true) == 0)
								{
									if(nPos < nLastInd)
									{
										bSetTop = false;
									}
									nLastInd = nPos;
									break;
								}
							}
							if(!bSetTop)
							{
								break;
							}							
						}
						if(!bSetTop)
						{
							oUni.Nodes.Clear();
							foreach(string sUniMmbId in aMmbs)
							{
								foreach(TreeNode oChildNode in aUniMmbs)
								{
									if(string.Compare(sUniMmbId, oChildNode.Text, true) == 0)
									{
										oUni.Nodes.Add(oChildNode);
										// Removing inside the foreach is followed at once by
										// break, so the enumeration does not continue over the
										// changed list.
										aUniMmbs.Remove(oChildNode);
										break;
									}
								}
							}
							foreach(TreeNode oNode in aUniMmbs)
							{
								oUni.Nodes.Add(oNode);
							}
						}
					}
				}
				else
				{
					// Without "+" the value is looked up as a full path exactly as given, using
					// "/" separators and ignoring case.
					TreeNode oLibUni = GetNodeByText(oUniversesView.Nodes, value);
					if(oLibUni != null)
					{
						oUniversesView.SelectedNode = oLibUni;
						oLibUni.Expand();
						oLibUni.EnsureVisible();
					}
				}
			}
		}

		#endregion

		#region UI Methods

		/// <summary>
		/// Adds a placeholder child only to a node that has no children and whose XML has
		/// expands="true", so the tree shows an expand button before any data is loaded. Returns
		/// whether a placeholder was added.
		/// </summary>
		private static bool PrepareExpandableNode(XmlNode oXmlNode, TreeNode oTreeNode)
		{
			if(oTreeNode.Nodes.Count > 0) 
			{
				return false;
			}
			XmlAttribute oAttribute = oXmlNode.Attributes["expands"];
			if(oAttribute != null && System.Convert.ToBoolean(oAttribute.Value))
			{
				oTreeNode.Nodes.Add(new TreeNode("__EXPANDABLE__VIRTUAL__NODE__"));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lets the handler return XML for this node's full path and merges it in, then removes the
		/// placeholder. Returns true only if a placeholder was found, so BeforeExpand clears the
		/// expands flag only when one was there. Without a handler the placeholder is still
		/// removed.
		/// </summary>
		private bool UpdateExpandableNode(XmlNode oXmlNode, TreeNode oTreeNode)
		{
			if(oResolveExpandableNodeEvent != null) 
			{
                byte[] pChildXmlBuff = oResolveExpandableNodeEvent(oTreeNode.FullPath);
				AppendResolvedExpandableNodes(pChildXmlBuff, oXmlNode, oTreeNode);
			}
			foreach(TreeNode oChildNode in oTreeNode.Nodes) 
			{
				if(string.Compare(oChildNode.Text, "__EXPANDABLE__VIRTUAL__NODE__", true) == 0) 
				{
					oTreeNode.Nodes.Remove(oChildNode);
					return true;
				}
			}
			return false;
		}

		public delegate byte[] ResolveExpandableNodeEventHandler(string sNodeName);

		private event ResolveExpandableNodeEventHandler oResolveExpandableNodeEvent;

		public event ResolveExpandableNodeEventHandler OnResolveExpandableNode
		{
			add {oResolveExpandableNodeEvent += value;}
			remove {oResolveExpandableNodeEvent -= value;}
		}

		/// <summary>
		/// Imports every child element of the buffer's Capas node into the owner document of
		/// oXmlRootNode, appends them to it, and then rereads the merged XML node into the tree
		/// node. Any failure while parsing or importing is caught and ignored, so expansion goes on
		/// with whatever was appended.
		/// </summary>
		internal static void AppendResolvedExpandableNodes(byte[] pXmlBuffer, XmlNode oXmlRootNode, TreeNode oTreeRootNode)
		{
			if(pXmlBuffer != null && pXmlBuffer.GetLength(0) > 0)
			{
				try
				{
					XmlDocument oXmlRootNodeOwnerDocument = oXmlRootNode.OwnerDocument;
					XmlDocument oXmlDocument = new XmlDocument();
					oXmlDocument.XmlResolver = null;
					MemoryStream oMemoryStream = new MemoryStream(pXmlBuffer);
					oXmlDocument.Load(oMemoryStream);
					XmlNode oXmlNode = oXmlDocument.DocumentElement;
					oXmlNode = oXmlNode.SelectSingleNode("child::Capas");
					XmlNode oActNode;
					XmlNodeList aXmlNodeList = oXmlNode.SelectNodes("child::*");
					for(int i = 0; i < aXmlNodeList.Count; i++)
					{
						oActNode = aXmlNodeList.Item(i);
						oActNode = oXmlRootNodeOwnerDocument.ImportNode(oActNode, true);
						oXmlRootNode.AppendChild(oActNode);
					}
					oMemoryStream.Close();
					if(oTreeRootNode != null)
					{
						LeerCapa(oXmlRootNode, oTreeRootNode);               
					}
				}
				catch(Exception exc) 
				{
					string str = exc.Message;
				}
			}
		}

		/// <summary>
		/// Returns null unless ClassHelper.IsDerivedOfType reports the server as a
		/// cWebRasterProvider; otherwise that provider supplies the XML for sRootNode.
		/// </summary>
		public static byte[] AvailableExpandableUniverses(IRasterServer oRasterServer, string sRootNode)
		{
			if(oRasterServer == null || !ClassHelper.IsDerivedOfType(oRasterServer, typeof(cWebRasterProvider)))
			{
				return null;
			}
			return ((cWebRasterProvider)oRasterServer).AvailableExpandableUniverses(sRootNode);
		}

		/// <summary>
		/// Returns, in depth-first pre-order, every node whose text contains sNodeName, with
		/// case-sensitive matching.
		/// </summary>
		private TreeNode[] GetNodesByText(TreeNodeCollection oTreeNodes, string sNodeName)
		{
			ArrayList oTreeNodeList = new ArrayList();
			GetNodesByText(oTreeNodes, sNodeName, ref oTreeNodeList);
			return (TreeNode[]) oTreeNodeList.ToArray(typeof(TreeNode));
		}

		private static void GetNodesByText(TreeNodeCollection oTreeNodes, string sNodeName, ref ArrayList pNodeList)
		{
			for(int i = 0, j = oTreeNodes.Count; i < j; i++)
			{
				if(oTreeNodes[i].Text.IndexOf(sNodeName) != -1)
				{
					pNodeList.Add(oTreeNodes[i]);
				}
				GetNodesByText(oTreeNodes[i].Nodes, sNodeName, ref pNodeList);
			}
		}

		/// <summary>
		/// Depth-first search for the first node whose FullPath equals sFullPath, ignoring case; a
		/// node is checked before its descendants.
		/// </summary>
		private static TreeNode GetNodeByText(TreeNodeCollection treeNodes, string sFullPath)
		{
			TreeNode result;
			for(int i = 0, j = treeNodes.Count; i < j; i++)
			{
				if((result = GetNodeByText(treeNodes[i], sFullPath)) != null)
					return result;
				if((result = GetNodeByText(treeNodes[i].Nodes, sFullPath)) != null)
					return result;
			}
			return null;
		}

		private static TreeNode GetNodeByText(TreeNode treeNode, string sFullPath)
		{
			if(treeNode.FullPath == null || string.Compare(treeNode.FullPath, sFullPath, true) != 0)
				return null;
			return treeNode;
		}

		/// <summary>
		/// Turns each child element except Expands and Location into a "Name: text" node; Libreria
		/// elements become included libraries (5), and all others become metadata (3).
		/// </summary>
		private static void LeerMetadatos(XmlNode contextNode, TreeNode nodoRaiz)
		{
			string valor;
			XmlNodeList nodeList = contextNode.SelectNodes("child::*");
			for(int i = 0; i < nodeList.Count; i++)
			{
				XmlNode node = nodeList.Item(i);
				if(string.Compare(node.Name, "Expands", true) == 0 || string.Compare(node.Name, "Location", true) == 0)
				{
					continue;
				}
				valor = node.Name + ": ";
				valor += node.InnerText;
				TreeNode hija = new TreeNode(valor);
				if(string.Compare(node.Name, "Libreria", true) == 0)
				{
					hija.Tag = node;
					hija.ImageIndex = hija.SelectedImageIndex = 5;
				}
				else
				{
					hija.ImageIndex = hija.SelectedImageIndex = 3;
				}
				nodoRaiz.Nodes.Add(hija);
			}
		}

		/// <summary>
		/// Adds, in this order, the Library children as included libraries, the named Universo
		/// children with their metadata and a placeholder, and the Capa children as layers read
		/// recursively. Nodes are grouped by kind, not kept in document order. A missing nombre
		/// attribute throws an ApplicationException.
		/// </summary>
		private static void LeerCapa(XmlNode contextNode, TreeNode nodoRaiz)
		{
			XmlNode node;
			XmlNode attr;
			TreeNode hija;

			XmlNodeList lstBibliotecasNode = contextNode.SelectNodes("child::Library");
			for(int i = 0; i < lstBibliotecasNode.Count; i++)
			{
				node = lstBibliotecasNode.Item(i);
				attr = node.SelectSingleNode("attribute::nombre");
				if(attr == null)
				{
					throw new ApplicationException("La libreria no tiene nombre.");
				}

				hija = new TreeNode(attr.Value);
				hija.ImageIndex = hija.SelectedImageIndex = 5;
				hija.Tag = node;

				nodoRaiz.Nodes.Add(hija);
			}

			XmlNodeList lstUniversosNode = contextNode.SelectNodes("child::Universo");
			for(int i = 0; i < lstUniversosNode.Count; i++)
			{
				node = lstUniversosNode.Item(i);
				attr = node.SelectSingleNode("attribute::nombre");
				if(attr == null)
				{
					throw new ApplicationException("El universo no tiene nombre.");
				}

				if(attr.Value != null && attr.Value.Length > 0)
				{
					hija = new TreeNode(attr.Value);
					hija.ImageIndex = hija.SelectedImageIndex = 2;
					hija.Tag = node;

					nodoRaiz.Nodes.Add(hija);

					LeerMetadatos(node, hija);
					PrepareExpandableNode(node, hija);
				}

			}

			XmlNodeList lstTerrenosNode = contextNode.SelectNodes("child::Capa");
			for(int i = 0; i < lstTerrenosNode.Count; i++)
			{
				node = lstTerrenosNode.Item(i);
				attr = node.SelectSingleNode("attribute::nombre");
				if(attr == null)
				{
					throw new ApplicationException("La capa no tiene nombre.");
				}

				hija = new TreeNode(attr.Value);
				hija.ImageIndex = hija.SelectedImageIndex = 0;
				hija.Tag = node;

				nodoRaiz.Nodes.Add(hija);

				LeerCapa(node, hija);
			}

			// Runs after the children are added, so a placeholder is added only when this element
			// produced no child nodes.
			PrepareExpandableNode(contextNode, nodoRaiz);
		}

		///<summary>
		///GuardarEstado
		/// </summary>
		public void GuardarEstado()
		{
			mEstado.Clear();
			foreach(TreeNode nodoRaiz in oUniversesView.Nodes)
			{
				GuardarEstadoNodos(nodoRaiz);
			}
		}

		///<summary>
		///GuardarEstado
		/// </summary>
		private void GuardarEstadoNodos(TreeNode treeNode)
		{
			foreach(TreeNode nodoHijo in treeNode.Nodes)
			{
				GuardarEstadoNodos(nodoHijo);
			}
			if(treeNode.ImageIndex < 3)
			{
				bool IsExpand = false;
				if(treeNode.IsExpanded)
				{
					IsExpand = true;
				}
				else
				{
					IsExpand = false;
				}
				mEstado.Add(IsExpand);
			}

		}

		///<summary>
		///RestaurarEstado
		/// </summary>
		public void RestaurarEstado()
		{
			int index = 0;
			foreach(TreeNode nodoRaiz in oUniversesView.Nodes)
			{
				RestaurarEstadoNodos(nodoRaiz, ref index);
			}

		}

		private void RestaurarEstadoNodos(TreeNode treeNode, ref int index)
		{
			foreach(TreeNode nodoHijo in treeNode.Nodes)
			{
				RestaurarEstadoNodos(nodoHijo, ref index);
			}
			if(treeNode.ImageIndex < 3)
			{
				if((bool) mEstado[index++])
					treeNode.Expand();
			}
		}

		#endregion 
	}
}
