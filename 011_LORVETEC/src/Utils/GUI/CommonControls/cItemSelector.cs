/*
 * Shows a set of objects as a tree made of one root node, nested category nodes and item nodes,
 * and tracks which object is selected. Assigning Objects rebuilds the tree. The ResolveItemInfo
 * event turns each object into a cItemInfo, the item is placed under its backslash-separated
 * category path, and it is selected if it equals SelectedItem. Selecting a node afterwards updates
 * SelectedItem from the node's tag and raises SelectionChanged. SelectedItem and RootNodeText must
 * therefore be set before Objects for them to show in the tree.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;

using LORVETEC.Data;

using System.ComponentModel;
using System.ComponentModel.Design;

namespace LORVETEC.Utils.GUI.CommonControls
{
    public partial class cItemSelector : UserControl
    {
        /// <summary>
        /// The info is passed by ref so that a handler can either fill in the default instance or
        /// replace it.
        /// </summary>
        public delegate void ResolveItemInfoHandler(
            object oSender,
            object oItem,
            ref cItemInfo oInfo);

        /// <summary>
        /// Describes how one object is shown: Name is the node text, Category is a
        /// backslash-separated path such as "A\B", and Image is the node icon. Name and Category
        /// start empty, which places the item directly under the root.
        /// </summary>
        public class cItemInfo
        {
            object m_oObject;
            Image m_oImage;
            string m_sName="";
            string m_sCategory="";
            public cItemInfo(object oObject)
            {
                this.m_oObject = oObject;                
            }

            public object Object
            {
                get
                {
                    return this.m_oObject;
                }

            }

            public string Name
            {
                get
                {
                    return this.m_sName;
                }
                set
                {
                    this.m_sName = value;
                }
            }

            public string Category
            {
                get
                {
                    return this.m_sCategory;
                }
                set
                {
                    this.m_sCategory = value;
                }
            }

            public Image Image
            {
                get
                {
                    return this.m_oImage;
                }
                set
                {
                    this.m_oImage = value;
                }
            }
        }
        TreeNode m_oRootNode;
        private string m_sRootNodeText = ResourceHelper.GetString("Components");
        object m_oSelectedItem;
        Dictionary<object, cItemInfo> m_mObjects = new Dictionary<object, cItemInfo>();
        public cItemSelector()
        {
            this.InitializeComponent();
            // A null value makes the setter fall back to the Select resource, so the root starts
            // with a default icon.
            this.RootNodeImage = null;
                       
        }

        public Image Image
        {
            get
            {
                return this.m_stLabel.Image;
            }
            set
            {
                this.m_stLabel.Image = value;
            }
        }

        public string Label
        {
            get
            {
                return this.m_stLabel.Text;
            }
            set
            {
                this.m_stLabel.Text = value;
            }
        }

        public List<object> Objects
        {
            set 
            {
                this.m_tvTree.BeginUpdate();
                this.m_mObjects.Clear();
                this.m_tvTree.Nodes.Clear();
                // The root node uses image index 0, which the constructor fills through
                // RootNodeImage.
                this.m_oRootNode = new TreeNode(this.m_sRootNodeText,
                                          0, 0);
                this.m_tvTree.Nodes.Add(this.m_oRootNode); 
               
                foreach (object oObject in value)
                {                    
                    cItemInfo oInfo = this.OnResolveItemInfo(oObject);
                    TreeNode oNode=this.GetComponentNode(oInfo);
                    // Matching uses Equals on the resolved Object; when several objects match, the
                    // last one ends up selected.
                    if ((this.m_oSelectedItem != null)
                        &&
                        (this.m_oSelectedItem.Equals(oInfo.Object)))
                    {
                        this.m_tvTree.SelectedNode = oNode;                    
                    }
                }
                if (this.m_tvTree.SelectedNode != null)
                {
                    this.m_tvTree.SelectedNode.EnsureVisible();
                }
                this.m_oRootNode.ExpandAll();
                this.m_tvTree.EndUpdate();
            }            
        }

        public TreeNode GetCategoryNode(string category)
        {
            TreeNode oResult = null;

            // Leading and trailing backslashes are dropped, so "\A\B\" is treated as "A\B". A null
            // category throws at this call.
            category = category.Trim('\\');
            int nSplitIndex = category.LastIndexOf('\\');
            TreeNode oParent = null;
            string parent = "";
            string cat = "";
            if (nSplitIndex == -1)
            {
                oParent = this.m_oRootNode;
                cat = category;
            }
            else
            {
                parent = category.Substring(0, nSplitIndex);
                cat = category.Substring(nSplitIndex + 1);
                // The parent path is resolved recursively first. For "A\B\C" the calls find or
                // build A under the root, then B under A, and C is then found or added under B.
                oParent = this.GetCategoryNode(parent);
            }
            if (oParent != null)
            {
                // An empty category, reached when the path was empty or held only backslashes,
                // maps to the root node itself.
                if ((oParent == this.m_oRootNode)
                    && (string.IsNullOrEmpty(cat)))
                {
                    oResult = this.m_oRootNode;
                }
                else
                {
                    // Children are looked up by their Name key, so repeated paths reuse one
                    // category node; new category nodes use image index 1.
                    oResult = oParent.Nodes[cat];
                    if (oResult == null)
                    {
                        oResult = new TreeNode(cat, 1, 1);
                        oResult.Name = cat;
                        oParent.Nodes.Add(oResult);
                    }
                }
            }
            return oResult;
        }

        public TreeNode GetComponentNode(cItemInfo oInfo)
        {
            TreeNode oNode = this.GetCategoryNode(oInfo.Category);
            // Item nodes are keyed by the hash code of the cItemInfo instance in text form. A node
            // is added only when no child of the category already has that key.
            TreeNode oResult = oNode.Nodes[oInfo.GetHashCode().ToString()];
            if (oResult == null)
            {
                // The image list manager supplies the index for the info's Image, and it is used
                // for both the normal and the selected state. The Tag set below lets AfterSelect
                // map the node back to its object.
                int nImgIdx = this.m_oImageListManager.GetImageIndex(oInfo.Image);
                oResult = new TreeNode(oInfo.Name, nImgIdx, nImgIdx);
                oResult.Name = TextUtils.ConvertToString(oInfo.GetHashCode().ToString());
                oNode.Nodes.Add(oResult);
                oResult.Tag = oInfo;
            }
            return oResult;
        }
        public object SelectedItem
        {
            get
            {
                return this.m_oSelectedItem;
            }
            set
            {
                // This only stores the value; the tree selection follows it the next time Objects
                // is assigned.
                this.m_oSelectedItem = value;
            }            
        }

        public string LabelText
        {
            get
            {
                return this.m_stLabel.Text;
            }
            set
            {
                this.m_stLabel.Text = value;
            }
        }

        public string RootNodeText
        {
            get
            {
                return this.m_sRootNodeText;
            }
            set
            {
                this.m_sRootNodeText = value;
            }
        }
        public Image RootNodeImage
        {
            get
            {
                Image oRootImage = null;
                if ((this.m_ilImageList.Images.Count > 0))
                {
                    oRootImage=this.m_ilImageList.Images[0];
                }                
                return oRootImage;
            }
            set
            {
                this.m_oImageListManager.Clear();
                if (value == null)
                {
                    value = Properties.Resources.Select;
                }
                this.m_ilImageList.Images.Add(value);
            }
        }



        private void m_tvTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            cItemInfo oInfo=null;
            if (this.m_tvTree.SelectedNode != null)
            {
                // Root and category nodes carry no cItemInfo tag, so selecting one of them sets
                // SelectedItem to null.
                oInfo = this.m_tvTree.SelectedNode.Tag as cItemInfo;
            }            
            if (oInfo != null)
            {
                this.m_oSelectedItem= oInfo.Object;                
            }
            else
            {
                this.m_oSelectedItem = null;
            }
            this.OnSelectionChanged();
        }

        private void m_tvTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Tree double clicks are forwarded as this control's own MouseDoubleClick, with the
            // tree's coordinates in the event arguments.
            this.OnMouseDoubleClick(e);
        }

        public event EventHandler SelectionChanged;
        public virtual void OnSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                // The event is raised after every selection change, including a change to null,
                // with null EventArgs.
                this.SelectionChanged(this, null);
            }
        }

        public event ResolveItemInfoHandler ResolveItemInfo;
        protected virtual cItemInfo OnResolveItemInfo(object oItem)
        {
            // Without handlers, the default info has an empty Name and Category, so the item
            // appears under the root with empty text.
            cItemInfo oInfo = new cItemInfo(oItem);
            if (this.ResolveItemInfo != null)
            {
                this.ResolveItemInfo(this, oItem, ref oInfo);
            }
            return oInfo;
        }


    }
}
