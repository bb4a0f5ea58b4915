/*
 * Makes a ListView item act as a tree node. Each instance owns a child collection created with
 * itself as the owner, and keeps a reference to its parent item. It finds the
 * cEditableTreeListView that holds it through the Parent control of its list view. Every
 * constructor passes its arguments to the matching ListViewItem constructor and then creates the
 * child collection, so Items is never null once an item exists. Setting Parent moves the item
 * between the parents' child collections, so the parent link and the collections stay in step.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
  /// <summary>
  /// A list view item that can hold child items.
  /// </summary>
  public class cTreeListViewItem : System.Windows.Forms.ListViewItem {

    #region Protected Members

        /// <summary>
        /// The parent item, if any
        /// </summary>
        protected cTreeListViewItem m_oParent;

        /// <summary>
        /// The child items
        /// </summary>
        protected cEditableTreeListView.cTreeListViewItemCollection m_lItems;

    #endregion Protected Members

    #region Constructors

        public cTreeListViewItem()
        {
            // The collection gets this item as its owner. Every constructor below repeats this
            // step, so any new constructor must do it too, or Items will return null.
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string text) : base(text)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string[] items) : base(items)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(ListViewItem.ListViewSubItem[] subItems, int imageIndex) : base(subItems, imageIndex)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(ListViewItem.ListViewSubItem[] subItems, string imageKey) : base(subItems, imageKey)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string text, string imageKey) : base(text, imageKey)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string[] items, int imageIndex) : base(items, imageIndex)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string[] items, ListViewGroup group) : base(items, group)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string[] items, string imageKey) : base(items, imageKey)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string[] items, int imageIndex, Color foreColor, Color backColor, Font font) : base(items, imageIndex, foreColor, backColor, font)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

        public cTreeListViewItem(string[] items, string imageKey, Color foreColor, Color backColor, Font font) : base(items, imageKey, foreColor, backColor, font)
        {
            m_lItems = new cEditableTreeListView.cTreeListViewItemCollection(this);
        }

    #endregion Constructors

    #region Public Properties

        /// <summary>
        /// Returns the tree list view that owns this item's list view.
        /// </summary>
        public cEditableTreeListView TreeListView
        {
            get
            {
                // An item that has not been added to a ListView has no ListView, so null is
                // returned here instead of dereferencing it.
                if (ListView == null)
                {
                    return null;
                }
                // The tree list view must be the ListView's parent control. If the parent is any
                // other kind of control, the as cast gives null.
                return ListView.Parent as cEditableTreeListView;
            }
        }

        /// <summary>
        /// Gets or sets the parent item.
        /// </summary>
        public cTreeListViewItem Parent
        {
            get
            {
                return m_oParent;
            }
            set
            {
                // The item is detached from its current parent first, so it never sits in two
                // child collections. Setting the same parent again removes the item and then adds
                // it back.
                if (m_oParent != null)
                {
                    m_oParent.Items.Remove(this);
                }
                m_oParent = value;
                // Assigning null only detaches the item and leaves it with no parent.
                if (m_oParent != null)
                {
                    m_oParent.Items.Add(this);
                }
            }
        }

        /// <summary>
        /// Returns the child items.
        /// </summary>
        public cEditableTreeListView.cTreeListViewItemCollection Items
        {
            get
            {
                return m_lItems;
            }
        }

    #endregion Public Properties
  }
}
