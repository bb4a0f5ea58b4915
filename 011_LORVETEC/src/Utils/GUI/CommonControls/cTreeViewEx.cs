/*
 * Declares helper types for a TreeView subclass. cTreeNodeWrapper records a node's image indices
 * and colours, restyles the node as selected or disabled, and later writes the recorded values
 * back through Deselect or Enable. CancelEventArgs carries a current and a proposed value, and
 * PropertyEventArgs carries an updated value. Each is paired with a delegate of its own. The enums
 * name the multi-select modes, string format choices, mouse-clear regions and rubber-band modes. A
 * private comparer orders nodes by their sibling Index.
 */
namespace LORVETEC.Utils.GUI.CommonControls {
#region Using directives
  #region Native
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using System.Xml.Serialization;
  #endregion Native
#endregion Using directives

  /// <summary>
  /// Summary description for TreeViewEx.
  /// </summary>
  public partial class cTreeViewEx: TreeView {

    #region Internal Classes

    #region class cTreeNodeWrapper
    /// <summary>
    /// Pairs a TreeNode with the image indices and colours it had before the wrapper changed it, so
    /// they can be restored later.
    /// </summary>
    public class cTreeNodeWrapper {
        #region Private Members
        private TreeNode      m_oNode = null;
        /// <summary>
        /// -1 means no index was recorded. The disabled-colour constructor leaves both indices at
        /// -1.
        /// </summary>
        private int           m_nImageIndex = -1;
        private int           m_nSelectedImageIndex = -1;
        private Color         m_oBackColor = SystemColors.Window;
        private Color         m_oForeColor = SystemColors.WindowText;
        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Disabled-state constructor. It saves the node's current colours and then paints the node
        /// with the given disabled colours, but it does not record the image indices. Enable writes
        /// the saved colours back.
        /// </summary>
        public cTreeNodeWrapper(TreeNode tn, Color cDisabledTreeNodeBackColor, Color cDisabledTreeNodeForeColor){
            m_oNode = tn;
            m_oBackColor = tn.BackColor;
            m_oForeColor = tn.ForeColor;
            // The assignment is skipped when the colour already matches, so the node property is
            // only set when it changes.
            if (tn.BackColor != cDisabledTreeNodeBackColor)
                tn.BackColor = cDisabledTreeNodeBackColor;
            if (tn.ForeColor != cDisabledTreeNodeForeColor)
                tn.ForeColor = cDisabledTreeNodeForeColor;
        }

        /// <summary>
        /// Uses the system highlight colours, passing true so those colours are applied as the
        /// extended selection colours.
        /// </summary>
        public cTreeNodeWrapper(TreeNode tn) {
            SelectionConstructorMethod(tn, true, SystemColors.Highlight, SystemColors.HighlightText);
        }

        public cTreeNodeWrapper(TreeNode tn,bool bUseExtendedSelectionColors,Color cSelectedTreeNodeBackColor,Color cSelectedTreeNodeForeColor) {
            SelectionConstructorMethod(tn, bUseExtendedSelectionColors, cSelectedTreeNodeBackColor, cSelectedTreeNodeForeColor);
        }

        /// <summary>
        /// tn must already belong to a TreeView, because m_oNode.TreeView is dereferenced below
        /// without a check.
        /// </summary>
        private void SelectionConstructorMethod(TreeNode tn,bool bUseExtendedSelectionColors,Color cSelectedTreeNodeBackColor,Color cSelectedTreeNodeForeColor) {
            // Just like Treeview.OnLostFocus, we're saving the node's state here...
            m_oNode = tn;
            m_nImageIndex = m_oNode.ImageIndex;
            m_nSelectedImageIndex = m_oNode.SelectedImageIndex;
		    
            // ...and then setting it to selected
            if (m_nImageIndex != -1) {
                m_oNode.ImageIndex = m_nSelectedImageIndex;
            }
            else {
                // A node with no image index of its own (-1) shows the tree view's
                // SelectedImageIndex instead.
                m_oNode.ImageIndex = m_oNode.TreeView.SelectedImageIndex;
            }
            // The colours are saved before any recolouring below, so Deselect brings back how the
            // node looked before it was selected.
            m_oBackColor = tn.BackColor;
            m_oForeColor = tn.ForeColor; 
		    
            // Highlight colours are applied only while the tree shows its selection, which means
            // it is focused or HideSelection is off. Otherwise an enabled tree gives the node the
            // tree's own colours, and a disabled tree leaves the node's colours unchanged.
            if (m_oNode.TreeView.Focused || !m_oNode.TreeView.HideSelection) {
                // When this is false, the system highlight colours are used and the colours passed
                // in are ignored.
                if (bUseExtendedSelectionColors) {
                    if (tn.BackColor != cSelectedTreeNodeBackColor)
                        tn.BackColor = cSelectedTreeNodeBackColor;
                    if (tn.ForeColor != cSelectedTreeNodeForeColor) 
                        tn.ForeColor = cSelectedTreeNodeForeColor;
                }
                else {
                    if (tn.BackColor != SystemColors.Highlight)
                        tn.BackColor = SystemColors.Highlight;
                    if (tn.ForeColor != SystemColors.HighlightText) 
                        tn.ForeColor = SystemColors.HighlightText;
                }
            }
            else {
                if  ((m_oNode.TreeView.Enabled)) {
                    if (tn.BackColor != m_oNode.TreeView.BackColor)
                        tn.BackColor = m_oNode.TreeView.BackColor;
                    if (tn.ForeColor != m_oNode.TreeView.ForeColor) 
                        tn.ForeColor = m_oNode.TreeView.ForeColor;
                }
            }
        }
        #endregion Constructors

        #region Public Properties

        public TreeNode Node {
            get {
                return m_oNode;
            }
            set {
                m_oNode = value;
            }
        }

        public int ImageIndex {
            get {
                return m_nImageIndex;
            }
            set {
                m_nImageIndex = value;
            }
        }

        public int SelectedImageIndex {
            get {
                return m_nSelectedImageIndex;
            }
            set {
                m_nSelectedImageIndex = value;
            }
        }

        public Color BackColor {
            get {
                return m_oBackColor;
            }
            set {
                m_oBackColor = value;
            }
        }

        public Color ForeColor {
            get {
                return m_oForeColor;
            }
            set {
                m_oForeColor = value;
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Re-applies the saved selected image index and refreshes the saved colours from the
        /// node's current ones. A later Deselect therefore restores the colours the node has now,
        /// not the ones it had at construction. The node's colours themselves are not changed.
        /// </summary>
        public void Select() {
            m_oNode.ImageIndex = m_nSelectedImageIndex;
            m_oBackColor = m_oNode.BackColor;
            m_oForeColor = m_oNode.ForeColor;
        }

        /// <summary>
        /// Restores both image indices. Colours are restored only while the tree is enabled, so a
        /// disabled tree keeps its disabled look.
        /// </summary>
        public void Deselect() {
            m_oNode.ImageIndex = m_nImageIndex;
            m_oNode.SelectedImageIndex = m_nSelectedImageIndex;
            if (m_oNode.TreeView.Enabled) {
                m_oNode.BackColor = m_oBackColor;
                m_oNode.ForeColor = m_oForeColor;
            }
        }

        /// <summary>
        /// Restores the saved colours whatever state the tree is in, and leaves the image indices
        /// alone.
        /// </summary>
        public void Enable() {
            m_oNode.BackColor = m_oBackColor;
            m_oNode.ForeColor = m_oForeColor;
        }

        #endregion Public Methods

        #region Static Methods
        /// <summary>
        /// Works like the instance Select on the wrapper passed in.
        /// </summary>
        public static void Select(cTreeNodeWrapper mwtnw){
            mwtnw.Node.ImageIndex = mwtnw.SelectedImageIndex;
            mwtnw.BackColor = mwtnw.Node.BackColor;
            mwtnw.ForeColor = mwtnw.Node.ForeColor;
        }

        public static void Deselect(cTreeNodeWrapper mwtnw) {
            mwtnw.Node.ImageIndex = mwtnw.ImageIndex;
            mwtnw.Node.SelectedImageIndex = mwtnw.SelectedImageIndex;
            // A node that has been removed from its tree has no TreeView. In that case only the
            // image indices are restored.
            if (mwtnw.Node.TreeView != null) {
                if (mwtnw.Node.TreeView.Enabled) {
                    mwtnw.Node.BackColor = mwtnw.BackColor;
                    mwtnw.Node.ForeColor = mwtnw.ForeColor;
                }
            }
        }
        #endregion Static Methods

    }

    #endregion class cTreeNodeWrapper

    #region class CancelEventArgs
    /// <summary>
    /// Adds the current value and the proposed replacement to the standard cancel arguments, so a
    /// handler can compare the two and set Cancel to refuse the change.
    /// </summary>
    public class CancelEventArgs : System.ComponentModel.CancelEventArgs {
        private object m_oCurrent;
        private object m_oProposed;

        /// <summary>
        /// With this constructor, Current and Proposed both stay null.
        /// </summary>
        public CancelEventArgs() : base() {
        }

        public CancelEventArgs(object current, object proposed) {
            m_oCurrent = current;
            m_oProposed = proposed;
        }

        public object Current {
            get {
                return m_oCurrent;
            }
        }

        public object Proposed {
            get {
                return m_oProposed;
            }
        }
    }
    #endregion class CancelEventArgs

    #region class PropertyEventArgs
    /// <summary>
    /// Carries the value that was updated. The parameterless constructor leaves Updated null.
    /// </summary>
    public class PropertyEventArgs : EventArgs {
        private object m_oUpdated;

        #region Constructors

        public PropertyEventArgs() : base() {
        }

        public PropertyEventArgs(object updated) {
            m_oUpdated = updated;
        }
    #endregion Constructors

        #region Public Properties
        public object Updated {
            get {
                return m_oUpdated;
            }
        }
        #endregion Public Properties
    }
    #endregion class PropertyEventArgs
    #endregion Internal Classes

    #region Internal Delegate Definitions

    /// <summary>
    /// Inside this class the unqualified CancelEventArgs resolves to the nested type, so this
    /// delegate expects that type and not the System.ComponentModel one.
    /// </summary>
    public delegate void CancelEventHandler(object sender, CancelEventArgs e);
    public delegate void PropertyEventHandler(object sender, PropertyEventArgs e);
    #endregion Internal Delegate Definitions

    #region Internal Enums

    public enum StringFormatEnum{
        GenericDefault,
        GenericTypographic
    }
    
    public enum TreeViewMultiSelect {
        Classic,
        NoMulti,
      Multi,
      MultiSameBranchAndLevel,
        MultiSameBranch,
        MultiSameLevel,
        MultiPathToParent,
        MultiPathToParents,
        SinglePathToParent,
        SinglePathToParents,
        MultiAllDescendants
    }

    /// <summary>
    /// The values are explicit, so casting an int from 0 to 7 maps onto None through
    /// BottomAndBothSides.
    /// </summary>
    public enum eMouseClearSelNodes{
        None = 0,
        Bottom = 1,
        LeftSide = 2,
        RightSide = 3,
        BothSides = 4,
        BottomAndLeftSide = 5,
        BottomAndRightSide = 6,
        BottomAndBothSides = 7
    }

    public enum eRubberbandSelectionMode {
        None,
        RubberbandDashed
    }
    #endregion Internal Enums

    #region Internal Static Methods

    /// <summary>
    /// Compares two tree nodes by their index.
    /// </summary>
    private static int CompareNodesByIndex(TreeNode oNode1,TreeNode oNode2)
    {
      // Compares Index, which is the position among siblings. For example, nodes at Index 2 and
      // Index 5 give a negative result, so the first sorts before the second. Nodes under
      // different parents are compared by their sibling positions only.
      return oNode1.Index.CompareTo(oNode2.Index);
    }

    #endregion Internal Static Methods
  }
}
