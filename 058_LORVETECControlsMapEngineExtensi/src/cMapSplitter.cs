/*
 * Lets the user compare two visibility configurations of a map workspace by rendering the map once
 * per configuration and showing one image on each side of a split line that follows the mouse.
 * Toolbar buttons either pick a horizontal, vertical or rotated split tool on the attached map
 * window, or open a checkbox tree panel where one configuration is edited. The checked states are
 * stored per workspace in cSwipeInfo tables. On mouse down with a split tool, the objects' enabled
 * states are saved, each configuration is applied and rendered into m_oBitmap1 or m_oBitmap2, and
 * the saved states are put back. Mouse move paints pieces of both bitmaps straight onto the
 * window, and mouse up disposes them; every handler returns early until AttachWindow has stored a
 * map window.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Xml.XPath;

using LORVETEC.Controls.WinFormsUI;

using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Map extension that compares two object visibility configurations
	/// by swiping a horizontal, vertical or rotated split line over the map.
	/// </summary>
	public sealed class cMapSplitter : IMapExtension
	{
		// Main attributes and members -------------------------------------------
		private static eUserToolTypes m_eToolID_MySplitHORZ=cMapWndCtrl.MakeUserToolID();
		/// <summary>
		/// Static, so all cMapSplitter instances share the three tool IDs; the mouse and
		/// tool-change handlers compare them with m_oMapWND.UserTool to decide which split mode is
		/// active.
		/// </summary>
		private static eUserToolTypes m_eToolID_MySplitVERT=cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes m_eToolID_MySplitROTZ=cMapWndCtrl.MakeUserToolID();
        
		/// <summary>
		/// Holds both configurations for one workspace. Each state table maps a tree node Tag to
		/// its checked bool, and each root node holds the cloned tree saved when the panel closes,
		/// used later to walk parent chains.
		/// </summary>
		private class cSwipeInfo
		{
			public readonly Hashtable SelectedState1=new Hashtable();
			public readonly TreeNode  SelectedNTree1=new TreeNode("ROOT_1");
			public readonly Hashtable SelectedState2=new Hashtable();
			public readonly TreeNode  SelectedNTree2=new TreeNode("ROOT_2");
		}
		/// <summary>
		/// Keyed by workspace object; GetCurrentSwipeState adds entries lazily and nothing in this
		/// class removes them.
		/// </summary>
		private Hashtable    m_hSwipeInfos=new Hashtable();
		// Main windows handle & subclassing reference -----------------------------	
		internal cMapWndCtrl m_oMapWND;
		private IMapApplication m_oApplication;
		// Component member variables
		private ToolTip      oToolTip;
		// Known controls
		private TreeView treElements;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolBarButton tbSplitMap1;
		private System.Windows.Forms.ToolBarButton tbSplitMap2;
		private System.Windows.Forms.ToolBarButton tbSplitHorz;
		private System.Windows.Forms.ToolBarButton tbSplitVert;
		private System.Windows.Forms.ToolBarButton tbSplitRotz;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Angle of the rotated split line, set on mouse down; horizontal and vertical drags reset
		/// it to zero and only the rotated branch of OnMouseMove reads it.
		/// </summary>
		private double m_oSplitANG;
		/// <summary>
		/// Both bitmaps exist only between mouse down and mouse up of a split drag; OnMouseMove
		/// draws nothing while either is null.
		/// </summary>
		private System.Drawing.Bitmap m_oBitmap1;
		private System.Drawing.Bitmap m_oBitmap2;

		
		// Subclassed controls
		private Controls.TopmostPanel oTopmostPanel;
		// Main constructor & destructor -----------------------------------------
		public cMapSplitter()
		{
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if  ( components != null ) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapSplitter));
		    this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
		    this.treElements = new System.Windows.Forms.TreeView();
		    this.oImageList = new System.Windows.Forms.ImageList(this.components);
		    this.tlbToolBar = new System.Windows.Forms.ToolBar();
		    this.tbSplitMap1 = new System.Windows.Forms.ToolBarButton();
		    this.tbSplitMap2 = new System.Windows.Forms.ToolBarButton();
		    this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
		    this.tbSplitHorz = new System.Windows.Forms.ToolBarButton();
		    this.tbSplitVert = new System.Windows.Forms.ToolBarButton();
		    this.tbSplitRotz = new System.Windows.Forms.ToolBarButton();
		    this.oTopmostPanel = new Controls.TopmostPanel();
		    this.oTopmostPanel.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // treElements
		    // 
		    this.treElements.CheckBoxes = true;
		    this.treElements.Cursor = System.Windows.Forms.Cursors.Hand;
		    this.treElements.Dock = System.Windows.Forms.DockStyle.Fill;

		    this.treElements.HideSelection = false;
		    this.treElements.ImageIndex = -1;
		    this.treElements.Location = new System.Drawing.Point(0, 0);
		    this.treElements.Name = "treElements";
		    this.treElements.SelectedImageIndex = -1;
		    this.treElements.Size = new System.Drawing.Size(200, 200);
		    this.treElements.TabIndex = 0;
		    this.oToolTip.SetToolTip(this.treElements, "Lista de objetos a considerar");
		    // 
		    // oImageList
		    // 
		    this.oImageList.ImageSize = new System.Drawing.Size(18, 18);
		    this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("oImageList.ImageStream")));
		    this.oImageList.TransparentColor = System.Drawing.Color.Silver;
		    // 
		    // tlbToolBar
		    // 
		    this.tlbToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
		    this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
		                                                                                  this.tbSplitMap1,
		                                                                                  this.tbSplitMap2,
		                                                                                  this.tbSeparator0,
		                                                                                  this.tbSplitHorz,
		                                                                                  this.tbSplitVert,
		                                                                                  this.tbSplitRotz});
		    this.tlbToolBar.ButtonSize = new System.Drawing.Size(25, 24);

		    this.tlbToolBar.Divider = false;
		    this.tlbToolBar.DropDownArrows = true;
		    this.tlbToolBar.ImageList = this.oImageList;
		    this.tlbToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		    this.tlbToolBar.Location = new System.Drawing.Point(0, 0);
		    this.tlbToolBar.Name = "tlbToolBar";
		    this.tlbToolBar.ShowToolTips = true;
		    this.tlbToolBar.Size = new System.Drawing.Size(296, 28);
		    this.tlbToolBar.TabIndex = 2;
		    this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
		    // 
		    // tbSplitMap1
		    // 
		    this.tbSplitMap1.Enabled = false;
		    this.tbSplitMap1.ImageIndex = 0;
		    this.tbSplitMap1.Tag = "tbSplitMap1";
		    this.tbSplitMap1.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		    this.tbSplitMap1.ToolTipText = "Configuración de vista 1 ...";
		    // 
		    // tbSplitMap2
		    // 
		    this.tbSplitMap2.Enabled = false;
		    this.tbSplitMap2.ImageIndex = 1;
		    this.tbSplitMap2.Tag = "tbSplitMap2";
		    this.tbSplitMap2.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		    this.tbSplitMap2.ToolTipText = "Configuración de vista 2 ...";
		    // 
		    // tbSeparator0
		    // 
		    this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		    this.tbSeparator0.Tag = "tbSeparator0";
		    // 
		    // tbSplitHorz
		    // 
		    this.tbSplitHorz.Enabled = false;
		    this.tbSplitHorz.ImageIndex = 2;
		    this.tbSplitHorz.Tag = "tbSplitHorz";
		    this.tbSplitHorz.ToolTipText = "Definir visualización simultánea horizontal";
		    // 
		    // tbSplitVert
		    // 
		    this.tbSplitVert.Enabled = false;
		    this.tbSplitVert.ImageIndex = 3;
		    this.tbSplitVert.Tag = "tbSplitVert";
		    this.tbSplitVert.ToolTipText = "Definir visualización simultánea vertical";
		    // 
		    // tbSplitRotz
		    // 
		    this.tbSplitRotz.Enabled = false;
		    this.tbSplitRotz.ImageIndex = 4;
		    this.tbSplitRotz.Tag = "tbSplitRotz";
		    this.tbSplitRotz.ToolTipText = "Definir visualización simultánea girada";
		    // 
		    // oTopmostPanel
		    // 
		    this.oTopmostPanel.Controls.Add(this.treElements);
		    this.oTopmostPanel.Location = new System.Drawing.Point(144, 16);
		    this.oTopmostPanel.Name = "oTopmostPanel";
		    this.oTopmostPanel.Size = new System.Drawing.Size(200, 200);
		    this.oTopmostPanel.TabIndex = 0;
		    this.oTopmostPanel.TopmostSize = new System.Drawing.Size(262, 296);
		    this.oTopmostPanel.Visible = false;
		    this.oTopmostPanel.MouseEnter += new System.EventHandler(this.oTopmostPanel_MouseEnter);
		    this.oTopmostPanel.MouseLeave += new System.EventHandler(this.oTopmostPanel_MouseLeave);
		    // 
		    // cMapSplitter
		    // 
		    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		    this.ClientSize = new System.Drawing.Size(296, 25);
		    this.ContainsToolbar = true;
		    this.Controls.Add(this.oTopmostPanel);
		    this.Controls.Add(this.tlbToolBar);
		    this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas) (((LORVETEC.Controls.WinFormsUI.DockAreas.Document | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft) 
		        | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight) 
		        | LORVETEC.Controls.WinFormsUI.DockAreas.Float));
		    this.MinimumSize = new System.Drawing.Size(50, 50);
		    this.Name = "cMapSplitter";
		    this.Text = " Visualización simultánea";
		    this.oTopmostPanel.ResumeLayout(false);
		    this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Split buttons only change the map window's user tool. The two configuration buttons show
		/// the tree panel; which configuration it edits is decided later from tbSplitMap1.Pushed,
		/// true for configuration 1 and otherwise configuration 2.
		/// </summary>
		private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			//do nothing if we are in design mode
			if(this.DesignMode || m_oMapWND==null)return;


			//raise the extension's command
			if(e.Button.Equals(tbSplitHorz))
			{
				m_oMapWND.UserTool=m_eToolID_MySplitHORZ;
			}
			else 
				if(e.Button.Equals(tbSplitVert))
			{
				m_oMapWND.UserTool=m_eToolID_MySplitVERT;
			}
			else 
				if(e.Button.Equals(tbSplitRotz))
			{
				m_oMapWND.UserTool=m_eToolID_MySplitROTZ;
			}
			else 
				if(e.Button.Equals(tbSplitMap1))
			{
				//get the bar's location
				Point pPosition=tlbToolBar.Location;
				//determine the proper location on screen
				pPosition.Offset(tbSplitMap1.Rectangle.Location.X,0);
				// The panel is placed at the toolbar origin shifted by the button's left edge,
				// e.g. toolbar at (0,0) and button at x=25 gives (25,0), so it opens under the
				// clicked button.
				oTopmostPanel.Location=pPosition;
				oTopmostPanel.Visible=true;

			}
			else 
				if(e.Button.Equals(tbSplitMap2))
			{
				//get the bar's location
				Point pPosition=tlbToolBar.Location;
				//determine the proper location on screen
				pPosition.Offset(tbSplitMap2.Rectangle.Location.X,0);
				oTopmostPanel.Location=pPosition;
				oTopmostPanel.Visible=true;

			}
		}
		/// <summary>
		/// Refills the tree from the workspace each time the pointer enters, then sets the check
		/// boxes from the stored state of the configuration chosen by tbSplitMap1.Pushed.
		/// </summary>
		private void oTopmostPanel_MouseEnter(object sender, System.EventArgs e)
		{
			TreeNode pSelNTree=treElements.SelectedNode;
			if(pSelNTree!=null)
			{
				pSelNTree.EnsureVisible();
			}
			treElements.Focus();

			//update the tree on this control
			m_oMapWND.Workspace.FillTreeView(treElements,false);
			//get the selected tree state
			Hashtable hSwipeState=GetCurrentSwipeState(m_oMapWND.Workspace,tbSplitMap1.Pushed);

			//update the visibility of objects
			treElements.BeginUpdate();
			// Visits every node depth first; see MyReadTreeNodeSwipeState for the order in which a
			// check value is chosen.
			this.DoTreeNodeSwipeState(treElements.Nodes,
				new TreeNodeNavigatorDelegate(MyReadTreeNodeSwipeState),
				new object[]{hSwipeState});
			treElements.ExpandAll();
			treElements.EndUpdate();
		}
		/// <summary>
		/// Closing the panel commits the edits: the check boxes are written into the
		/// configuration's state table and the tree is copied into its snapshot root.
		/// </summary>
		private void oTopmostPanel_MouseLeave(object sender, System.EventArgs e)
		{
			oTopmostPanel.Visible=false;
	
			//get the selected tree state
			TreeNode pSelNTree;
			Hashtable hSwipeState=GetCurrentSwipeState(m_oMapWND.Workspace,tbSplitMap1.Pushed,out pSelNTree);

			//we only do something if we are in selected mode
			if (pSelNTree!=null)
			{
				//first of all we store the current selection
				hSwipeState.Clear();
				// The table is cleared first because MySaveTreeNodeSwipeState uses Hashtable.Add,
				// which throws on a key that is already present; two nodes sharing one Tag would
				// also throw here.
				this.DoTreeNodeSwipeState(treElements.Nodes,
					new TreeNodeNavigatorDelegate(MySaveTreeNodeSwipeState),
					new object[]{hSwipeState});
				// The snapshot is rebuilt from clones of the top-level nodes, and TreeNode.Clone
				// copies their child nodes too, so MyUpdateObjectEnableState can walk parents in a
				// copy that later FillTreeView calls do not touch.
				pSelNTree.Nodes.Clear();
				foreach(TreeNode pCNTree in treElements.Nodes)
				{
					pSelNTree.Nodes.Add((TreeNode)pCNTree.Clone());
				}
			}
			// Both configuration buttons are released so the next click starts from an unpushed
			// toggle.
			tbSplitMap1.Pushed=tbSplitMap2.Pushed=false;
		}
		/// <summary>
		/// Applies one configuration's states to the workspace objects and renders the map at the
		/// window's client size. The objects are left in that state; OnMouseDown restores them
		/// after both renders.
		/// </summary>
		private Bitmap CreateBitmapFromConfig(bool bMustBeConfig1)
		{
			//get the size of the bmp buffer
			Size pSize=m_oMapWND.ClientSize;

			//get the current tab swipe state
			TreeNode pSelNTree=null;
			Hashtable hSwipeState=GetCurrentSwipeState(m_oMapWND.Workspace,bMustBeConfig1,out pSelNTree);

			//update the visibility of objects by hand
			m_oMapWND.Workspace.Objects.DoNavigateObject(
				new c3dObjects.NavigatorDelegate(MyUpdateObjectEnableState),
				new object[]{bMustBeConfig1,hSwipeState,pSelNTree});
			
			Image pNImage;
			Bitmap pCBitmap;
			try
			{
				pNImage=m_oMapWND.ToImage(pSize.Width,pSize.Height);
				// ToImage may return a non-Bitmap image; it is then copied into a new Bitmap and
				// the original disposed, so the caller always owns exactly one Bitmap.
				if(pNImage is Bitmap)
					pCBitmap=(Bitmap)pNImage;
				else
				{
					pCBitmap=new Bitmap(pNImage);
					pNImage.Dispose();
				}
					
			}catch(Exception uError)
			{
				// On any render error the message is shown and null is returned, which makes
				// OnMouseMove skip all drawing for that drag.
				MessageBox.Show(uError.Message,LORVETEC.Data.ResourceHelper.GetString("Application.Title"),System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
                pCBitmap = null;
			}
			return pCBitmap;
		}
		private Hashtable GetCurrentSwipeState(c3dWorkspace oWorkspace,bool bMustBeConfig1)
		{
			TreeNode pSelNTree;
			return GetCurrentSwipeState(oWorkspace,bMustBeConfig1,out pSelNTree);
		}
		/// <summary>
		/// Creates the cSwipeInfo for a workspace on first use. The out node is always one of the
		/// readonly snapshot roots, so it is never null.
		/// </summary>
		private Hashtable GetCurrentSwipeState(c3dWorkspace oWorkspace,bool bMustBeConfig1, out TreeNode pSelectedNTree)
		{
			cSwipeInfo oInfo=null;
			if(m_hSwipeInfos.ContainsKey(oWorkspace)==false)
			{
				oInfo=new cSwipeInfo();
				m_hSwipeInfos.Add(oWorkspace,oInfo);
			}
			else
			{
				oInfo=m_hSwipeInfos[oWorkspace] as cSwipeInfo;
			}
			if(bMustBeConfig1)
			{
				pSelectedNTree=oInfo.SelectedNTree1;
				return oInfo.SelectedState1;
			}
			pSelectedNTree=oInfo.SelectedNTree2;
			return oInfo.SelectedState2;
		}
		// Auxiliar methods and delegates ------------------------------------------
		private delegate void TreeNodeNavigatorDelegate(TreeNode oTreeNode, object[] pUserParameters);
		/// <summary>
		/// Together with the overload below this is a preorder walk: each node's handler runs
		/// before those of its children, down to every depth.
		/// </summary>
		private void DoTreeNodeSwipeState(TreeNodeCollection oTreeNodes,TreeNodeNavigatorDelegate fnFunction,object[] pUserParameters)
		{
			foreach(TreeNode oTreeNode in oTreeNodes)
			{
				DoTreeNodeSwipeState(oTreeNode,fnFunction,pUserParameters);
			}
		}
		private void DoTreeNodeSwipeState(TreeNode oTreeNode,TreeNodeNavigatorDelegate fnFunction,object[] pUserParameters)
		{
			//fire this one...
			fnFunction(oTreeNode,pUserParameters);
			DoTreeNodeSwipeState(oTreeNode.Nodes,fnFunction,pUserParameters);
		}

		/// <summary>
		/// The check value comes from the stored table when the Tag is a key; otherwise from the
		/// object's current GetEnabled when the Tag implements IGisObjectNode; otherwise it
		/// defaults to true. Untagged nodes always end up checked.
		/// </summary>
		private void MyReadTreeNodeSwipeState(TreeNode oTreeNode, object[] pUserParameters)
		{
			Hashtable hSwipeState=(Hashtable)pUserParameters[0];
			if(oTreeNode.Tag!=null && hSwipeState.ContainsKey(oTreeNode.Tag))
			{
				oTreeNode.Checked=(bool)hSwipeState[oTreeNode.Tag];
			}
			else
			{
				if(oTreeNode.Tag!=null && ClassHelper.IsInterfaceOfType(oTreeNode.Tag, typeof(LORVETEC.Graphics.GeomEngine.IGisObjectNode) ))
				{
					oTreeNode.Checked=((IGisObjectNode)oTreeNode.Tag).GetEnabled();
				}
				else
				{
				//default visibility value...
				oTreeNode.Checked=true;
				}
			}
		}
		/// <summary>
		/// Untagged nodes are skipped, so they never enter the table and always read back as
		/// checked.
		/// </summary>
		private void MySaveTreeNodeSwipeState(TreeNode oTreeNode, object[] pUserParameters)
		{
			Hashtable hSwipeState=(Hashtable)pUserParameters[0];
			if(oTreeNode.Tag!=null)
			{
				hSwipeState.Add(oTreeNode.Tag,oTreeNode.Checked);
			}
		}
		/// <summary>
		/// An object whose key is absent from the table stays enabled. The table is keyed by tree
		/// node Tags, so an object matches only when a node's Tag is that object itself.
		/// </summary>
		private void MyUpdateObjectEnableState(c3dObject oObject, object[] pUserParameters)
		{
			//get the user's parameters
			bool bMustBeConfig1=(bool)pUserParameters[0];
			Hashtable hSwipeState=(Hashtable)pUserParameters[1];
			TreeNode pSelNTree=(TreeNode)pUserParameters[2];

			bool bEnabled=true;
			Object oTag=oObject as Object;
			if(hSwipeState.ContainsKey(oTag))
			{
				bEnabled=((bool)hSwipeState[oTag]);
				//search for disabled states on parents...
				TreeNode pCNTree=cMapLegendCtrl.GetObjectNode(pSelNTree,oTag,true);
				// Walks up the snapshot tree while still enabled; the first ancestor stored as
				// false disables the object. E.g. object checked but its parent layer unchecked
				// gives false; ancestors missing from the table keep the current value.
				while(bEnabled && (pCNTree!=null) && (pCNTree.Parent!=null))
				{
					pCNTree=pCNTree.Parent;
					oTag=pCNTree.Tag;
					if(oTag!=null)
						if(hSwipeState.ContainsKey(oTag))
					{
						bEnabled=((bool)hSwipeState[oTag]);
					}
				}
			}
			oObject.SetEnabled(bEnabled);
		}
		/// <summary>
		/// Uses Add, so the table must be new for each pass; OnMouseDown creates a fresh one before
		/// every render.
		/// </summary>
		private void MyReadObjectEnableState(c3dObject oObject, object[] pUserParameters)
		{
			Hashtable hSwipeState=(Hashtable)pUserParameters[0];
			hSwipeState.Add(oObject,oObject.GetEnabled());
		}
		/// <summary>
		/// Only objects recorded by MyReadObjectEnableState are restored; any others keep the state
		/// the last render gave them.
		/// </summary>
		private void MySaveObjectEnableState(c3dObject oObject, object[] pUserParameters)
		{
			Hashtable hSwipeState=(Hashtable)pUserParameters[0];
			if(hSwipeState.ContainsKey(oObject))
			{
				oObject.SetEnabled((bool)hSwipeState[oObject]);
			}
		}


		//===========================================================
		//Object persistance routines
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			// Only the base attributes are written; the swipe configurations are not persisted and
			// exist only for the session.
			base.WriteAttributeString (oXwriter);//call the base members!!!
		}
		/// <summary>
		/// Reads only what the base class reads, matching WriteAttributeString.
		/// </summary>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			base.ParseAttributeString (oXreader);//call the base members!!!
		}
		//===========================================================
		//IMapExtension implementation...
		public override bool Initialize(IMapApplication oApplication)
		{
			//keep the application object
			m_oApplication=oApplication;
			// m_oApplication must be set here before any split tool is chosen, because
			// OnChangeUserTool writes prompts through it.
			return base.Initialize(oApplication);
		}
		public override void Terminate()
		{
			//release the application object
			m_oApplication=null;
			
			base.Terminate ();
		}	

		/// <summary>
		/// The stored window is cleared first, so a null window or a window without a workspace
		/// leaves the extension detached and the toolbar buttons unchanged.
		/// </summary>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			//isolate from map & check input!
			m_oMapWND=null;
			if(oMapWnd==null) return;
			if(oMapWnd.Workspace==null) return;

			//store the new map window pointer...
			m_oMapWND=oMapWnd;
			//add the mouse handlers
			m_oMapWND.MouseDown +=new MouseEventHandler(OnMouseDown);
			m_oMapWND.MouseMove +=new MouseEventHandler(OnMouseMove);
			m_oMapWND.MouseUp   +=new MouseEventHandler(OnMouseUp);			
			//the tool change handler
			m_oMapWND.OnChangeUserTool   +=new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);

			//enable the toolbar
			tbSplitMap1.Enabled=tbSplitMap2.Enabled=
				tbSplitHorz.Enabled=tbSplitVert.Enabled=tbSplitRotz.Enabled=true;

			base.AttachWindow(oMapWnd);
			
		}
		/// <summary>
		/// Handlers are removed only when the stored window still has a workspace; the toolbar is
		/// disabled in every case.
		/// </summary>
		public override void DetachWindow()
		{
			//unregister the tool change handler
			if(m_oMapWND!=null && m_oMapWND.Workspace!=null)
			{
				// Removing with new delegate instances works because delegates compare equal when
				// target and method match.
				m_oMapWND.OnChangeUserTool  -=new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
				m_oMapWND.MouseDown -=new MouseEventHandler(OnMouseDown);
				m_oMapWND.MouseMove -=new MouseEventHandler(OnMouseMove);
				m_oMapWND.MouseUp   -=new MouseEventHandler(OnMouseUp);			
				m_oMapWND=null;
			}

			//disable the toolbar
			tbSplitMap1.Enabled=tbSplitMap2.Enabled=
				tbSplitHorz.Enabled=tbSplitVert.Enabled=tbSplitRotz.Enabled=false;

			base.DetachWindow();
		}
		//Information methods...
		public override string GetDescription()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtDescription");
		}
		public override string GetExtensionName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtName");
		}
		public override string GetCategoryName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.ExtCategory");
		}
		//===========================================================
		//mouse handler
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(m_oMapWND==null) return;
			if(m_oMapWND.Workspace==null) return;

			eUserToolTypes eTid=m_oMapWND.UserTool;
			// Horizontal and vertical drags share the same preparation and differ only in the
			// final cursor.
			if (eTid==m_eToolID_MySplitHORZ || eTid==m_eToolID_MySplitVERT)
			{
				//some basic settings
				m_oSplitANG=0;
				// The busy cursor covers the two renders; the clip keeps the pointer inside the
				// window's client area until OnMouseUp releases it.
				m_oMapWND.Cursor=System.Windows.Forms.Cursors.AppStarting;
				//confine the cursor
				Cursor.Clip =m_oMapWND.RectangleToScreen(m_oMapWND.ClientRectangle);

				//get the current enable state to affect the visibility of the objects
				Hashtable hSwipeState=new Hashtable();
				// Saves each object's current enabled state so the renders below cannot change the
				// live map.
				m_oMapWND.Workspace.Objects.DoNavigateObject(
					new c3dObjects.NavigatorDelegate(MyReadObjectEnableState),
					new object[]{hSwipeState});
				//avoid the timer...
				m_oMapWND.BeginUpdate();
				// Configuration 1 is rendered before configuration 2, each from its own state
				// table, inside BeginUpdate/EndUpdate(false).
				m_oBitmap1=CreateBitmapFromConfig(true);
				m_oBitmap2=CreateBitmapFromConfig(false);
				// After both renders the saved states are written back, so only the bitmaps carry
				// the two configurations.
				m_oMapWND.EndUpdate(false);
				//reset the object state...
				m_oMapWND.Workspace.Objects.DoNavigateObject(
					new c3dObjects.NavigatorDelegate(MySaveObjectEnableState),
					new object[]{hSwipeState});

				//beautify cursor...
				if(eTid==m_eToolID_MySplitHORZ)
					m_oMapWND.Cursor=System.Windows.Forms.Cursors.HSplit;
				else
					m_oMapWND.Cursor=System.Windows.Forms.Cursors.VSplit;
				return;
			}
			if(eTid==m_eToolID_MySplitROTZ)
			{
				// The user first draws a line that sets the split angle; a null result cancels and
				// no bitmaps are made.
				cElement pCLine=m_oMapWND.DrawingEngine.TrackLine(true,2);
				if(pCLine==null)return;
				tPoint3D pIni=pCLine.Geometry.pPoints[0];
				tPoint3D pFin=pCLine.Geometry.pPoints[1];
				// The ends are ordered by x so the angle is measured from the left end, e.g.
				// (10,0) to (0,10) is swapped to start at (0,10).
				if(pIni.x>pFin.x)
				{
					tPoint3D pBaux=pIni;
					pIni=pFin;
					pFin=pBaux;
				}
				//calculate the angle between the points and the AxisX
				m_oSplitANG=tPoint3D.GetAngle(pIni, pFin, pIni+tPoint3D.AxisX,true);

				//some basic settings
				m_oMapWND.Cursor=System.Windows.Forms.Cursors.AppStarting;
				//confine the cursor
				Cursor.Clip =m_oMapWND.RectangleToScreen(m_oMapWND.ClientRectangle);

				//get the current enable state to affect the visibility of the objects
				Hashtable hSwipeState=new Hashtable();
				m_oMapWND.Workspace.Objects.DoNavigateObject(
					new c3dObjects.NavigatorDelegate(MyReadObjectEnableState),
					new object[]{hSwipeState});
				//avoid the timer...
				m_oMapWND.BeginUpdate();
				m_oBitmap1=CreateBitmapFromConfig(true);
				m_oBitmap2=CreateBitmapFromConfig(false);
				m_oMapWND.EndUpdate(false);
				//reset the object state...
				m_oMapWND.Workspace.Objects.DoNavigateObject(
					new c3dObjects.NavigatorDelegate(MySaveObjectEnableState),
					new object[]{hSwipeState});

				//beautify cursor...
				m_oMapWND.Cursor=System.Windows.Forms.Cursors.SizeAll;
				return;
			}
		}
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(m_oMapWND==null) return;
			if(m_oMapWND.Workspace==null) return;
			// Bitmaps are null when no drag is in progress or a render failed.
			if(m_oBitmap1==null || m_oBitmap2==null)return;

			eUserToolTypes eTid=m_oMapWND.UserTool;
			if (eTid==m_eToolID_MySplitHORZ)
			{
				Size pWndSize=m_oMapWND.ClientSize;
				int iWidth=pWndSize.Width;
				int iHeight=pWndSize.Height;
				using(System.Drawing.Graphics myGraphics=System.Drawing.Graphics.FromHwnd(m_oMapWND.Handle))
				{
					// Rows above the pointer come from configuration 1 and the rest from
					// configuration 2. The same rectangle is used as source and target, so both
					// images stay aligned; e.g. height 400 and e.Y=150 gives 150 rows of image 1
					// and 250 of image 2.
					Rectangle pRect1=new Rectangle(0,0,iWidth,e.Y);
					Rectangle pRect2=new Rectangle(0,e.Y,pWndSize.Width,pWndSize.Height-(e.Y));

					myGraphics.DrawImage(m_oBitmap1,pRect1,pRect1,GraphicsUnit.Pixel);
					myGraphics.DrawImage(m_oBitmap2,pRect2,pRect2,GraphicsUnit.Pixel);

					// A black, white, black band of three pixels stays visible over light or dark
					// map content.
					myGraphics.DrawLine(Pens.Black,0,e.Y-1,iWidth,e.Y-1);
					myGraphics.DrawLine(Pens.White,0,e.Y  ,iWidth,e.Y  );
					myGraphics.DrawLine(Pens.Black,0,e.Y+1,iWidth,e.Y+1);
				}
			}
			else
				if (eTid==m_eToolID_MySplitVERT)
			{
				Size pWndSize=m_oMapWND.ClientSize;
				int iWidth=pWndSize.Width;
				int iHeight=pWndSize.Height;
				using(System.Drawing.Graphics myGraphics=System.Drawing.Graphics.FromHwnd(m_oMapWND.Handle))
				{
					// Columns left of the pointer come from configuration 1, e.g. width 500 and
					// e.X=100 gives 100 columns of image 1 and 400 of image 2.
					Rectangle pRect1=new Rectangle(0,0,e.X,iHeight);
					Rectangle pRect2=new Rectangle(e.X,0,iWidth-(e.X),pWndSize.Height);

					myGraphics.DrawImage(m_oBitmap1,pRect1,pRect1,GraphicsUnit.Pixel);
					myGraphics.DrawImage(m_oBitmap2,pRect2,pRect2,GraphicsUnit.Pixel);

					myGraphics.DrawLine(Pens.Black,e.X-1,0,e.X-1,iHeight);
					myGraphics.DrawLine(Pens.White,e.X  ,0,e.X  ,iHeight);
					myGraphics.DrawLine(Pens.Black,e.X+1,0,e.X+1,iHeight);
				}
			}
			else			
				if (eTid==m_eToolID_MySplitROTZ)
			{
				Size pWndSize=m_oMapWND.ClientSize;
				int iWidth=pWndSize.Width;
				int iHeight=pWndSize.Height;

				using(System.Drawing.Graphics myGraphics=System.Drawing.Graphics.FromHwnd(m_oMapWND.Handle))
				{
					//draw both bitmaps rotating...
					Rectangle pRect1=new Rectangle(0,0,iWidth,iHeight);

					// Builds a line through the pointer at m_oSplitANG reaching 3000 pixels each
					// way, long enough to cross windows smaller than that. pCtl, two pixels above
					// the pointer before rotation, marks the side that shows configuration 1.
					tPoint3D pIni=new tPoint3D(e.X,e.Y);
					tPoint3D pFin=new tPoint3D(e.X+3000,e.Y);
					pFin.Rotate(m_oSplitANG,pIni,tPoint3D.AxisZ);
					tPoint3D pEnd=new tPoint3D(e.X-3000,e.Y);
					pEnd.Rotate(m_oSplitANG,pIni,tPoint3D.AxisZ);

					tPoint3D pCtl=new tPoint3D(e.X,e.Y-2);
					pCtl.Rotate(m_oSplitANG,pIni,tPoint3D.AxisZ);

					// The window extent, padded by two pixels, is cut by the line; nothing is
					// drawn when the cut fails or leaves a single part because the line misses the
					// window.
					cElement pCWnd=new cExtent(0,0,iWidth+2,iHeight+2).ToElement();//+2!!
					cParts[] pCPolta=pCWnd.MakePolygonalDivision(new tPoint3D[]{pFin,pIni,pEnd});
					if(pCPolta==null)return;
					if(pCPolta.Length>1)
					{
						pCWnd.Geometry=new cParts();
						pCWnd.Geometry.Add(pCPolta[0]);
						// If the first part holds the marker point, the parts are swapped, so
						// pCPolta[1] is the marker's side and gets image 1; at angle zero that is
						// above the line, as in the horizontal mode.
						if(pCWnd.IsPointIn2(pCtl))
						{
							//swap parts
							cParts pCAux=pCPolta[0];
							pCPolta[0]=pCPolta[1];
							pCPolta[1]=pCAux;
						}

						//get the projections
						int index,points;
						
                        //draw the first
						cParts pCPart1=pCPolta[1];
						Point[] pPoints1=new Point[points=pCPart1.NumPoints];
						for(index=0;index<points;index++)
						{
							// Polygon coordinates are truncated to whole pixels for GraphicsPath.
							pPoints1[index].X=(int)pCPart1.pPoints[index].x;
							pPoints1[index].Y=(int)pCPart1.pPoints[index].y;
						}
						GraphicsPath pCPath1=new GraphicsPath();
						pCPath1.AddPolygon(pPoints1);

                        //also continue drawing the second
						cParts pCPart2=pCPolta[0];
						Point[] pPoints2=new Point[points=pCPart2.NumPoints];
						for(index=0;index<points;index++)
						{
							pPoints2[index].X=(int)pCPart2.pPoints[index].x;
							pPoints2[index].Y=(int)pCPart2.pPoints[index].y;
						}
						GraphicsPath pCPath2=new GraphicsPath();
						pCPath2.AddPolygon(pPoints2);

						//clip the part1 and draw bmp1
						myGraphics.Clip=new Region(pCPath1);
						myGraphics.DrawImage(m_oBitmap1,pRect1);

						//clip the part2 and draw bmp2
						myGraphics.Clip=new Region(pCPath2);
						myGraphics.DrawImage(m_oBitmap2,pRect1);

						//reset the clipping area 
						myGraphics.Clip=new Region();
						myGraphics.SmoothingMode=SmoothingMode.AntiAlias;


						//overlay with lines...
						for(index=0;index<3;index++)
						{
							// Offsets of +1, 0 and -1 pixel with index%2 give black, white, black
							// lines, the rotated form of the straight modes' band.
							switch (index)
							{
								case 0:
									pIni=new tPoint3D(e.X,e.Y+1);
									pFin=new tPoint3D(e.X+2000,e.Y+1);
									pEnd=new tPoint3D(e.X-2000,e.Y+1);
									break;
								case 1:
									pIni=new tPoint3D(e.X,e.Y);
									pFin=new tPoint3D(e.X+2000,e.Y);
									pEnd=new tPoint3D(e.X-2000,e.Y);
									break;
								default:
									pIni=new tPoint3D(e.X,e.Y-1);
									pFin=new tPoint3D(e.X+2000,e.Y-1);
									pEnd=new tPoint3D(e.X-2000,e.Y-1);
									break;
							}
							pFin.Rotate(m_oSplitANG,pIni,tPoint3D.AxisZ);
							pEnd.Rotate(m_oSplitANG,pIni,tPoint3D.AxisZ);

							Point p1=new Point((int)pFin.x,(int)pFin.y);
							Point p2=new Point((int)pEnd.x,(int)pEnd.y);

							myGraphics.DrawLine((index%2)==0?Pens.Black:Pens.White,p1,p2);
						}
					}
				}
			}
		}
		/// <summary>
		/// Ends a drag for any split tool: frees both bitmaps, releases the cursor clip, restores
		/// the tool's idle cursor and invalidates the window so a normal repaint replaces the swipe
		/// drawing.
		/// </summary>
		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(m_oMapWND==null) return;
			if(m_oMapWND.Workspace==null) return;

			eUserToolTypes eTid=m_oMapWND.UserTool;
			if (eTid==m_eToolID_MySplitHORZ || eTid==m_eToolID_MySplitVERT || eTid==m_eToolID_MySplitROTZ)
			{
				//dispose the bitmaps...
				if(m_oBitmap1!=null)
				{
					m_oBitmap1.Dispose();
					m_oBitmap1=null;
				}
				if(m_oBitmap2!=null)
				{
					m_oBitmap2.Dispose();
					m_oBitmap2=null;
				}
				//restore cursor clipping...
				Cursor.Clip =Rectangle.Empty;

				//beautify cursor...
				if(eTid==m_eToolID_MySplitROTZ)
					m_oMapWND.Cursor=System.Windows.Forms.Cursors.Cross;
				else
					m_oMapWND.Cursor=System.Windows.Forms.Cursors.Hand;

				//final repaint to get rid-off artifacts
				m_oMapWND.Invalidate(true);
				return;
			}
		}
		//==============================================================================
		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{
			//toggle the pushed state of the toolbar
			tbSplitHorz.Pushed=(eUserTool==m_eToolID_MySplitHORZ);
			// At most one split button stays pushed, the one matching the current tool; any other
			// tool releases all three.
			tbSplitVert.Pushed=(eUserTool==m_eToolID_MySplitVERT);
			tbSplitRotz.Pushed=(eUserTool==m_eToolID_MySplitROTZ);

			// Each split tool sets its idle cursor, turns snapping off and shows its prompt; other
			// tools leave cursor, snapping and status text untouched.
			if(eUserTool==m_eToolID_MySplitHORZ)
			{
				//beautify cursor...
				m_oMapWND.Cursor=System.Windows.Forms.Cursors.Hand;
				//disable snapping!
				m_oMapWND.DrawingEngine.AlwaysSnapping=false;
				//set the right prompt...
				m_oApplication.StatusMessagePanel.Text=LORVETEC.Data.ResourceHelper.GetString("Splitter.PromptSplitHORZ");
				return ;
			}
			if(eUserTool==m_eToolID_MySplitVERT)
			{
				//beautify cursor...
				m_oMapWND.Cursor=System.Windows.Forms.Cursors.Hand;
				//disable snapping!
				m_oMapWND.DrawingEngine.AlwaysSnapping=false;
				//set the right prompt...
				m_oApplication.StatusMessagePanel.Text=LORVETEC.Data.ResourceHelper.GetString("Splitter.PromptSplitVERT");
				return ;
			}
			if(eUserTool==m_eToolID_MySplitROTZ)
			{
				//beautify cursor...
				m_oMapWND.Cursor=System.Windows.Forms.Cursors.Cross;
				//disable snapping!
				m_oMapWND.DrawingEngine.AlwaysSnapping=false;
				//set the right prompt...
				m_oApplication.StatusMessagePanel.Text=LORVETEC.Data.ResourceHelper.GetString("Splitter.PromptSplitROTZ");
				return ;
			}
		}	
	}
}
