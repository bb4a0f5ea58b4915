/*
 * A reusable list editor: a single-select ListView whose rows each carry a display text and a
 * caller object in Tag, with buttons to add, remove, remove all and move the selected row up or
 * down, and events that report each change. When AvaliableItemNames is set and
 * DynamicAvailableItemNames is true, the names act as a pool: adding a row takes a name out of it,
 * and removing or clearing puts the name back and re-sorts it. RefreshDialog recomputes which
 * buttons are enabled from the selection, the Allow flags and the pool, and runs after most
 * changes of state. m_bIgnoreEvents keeps SelectedIndexChanged quiet while the control changes the
 * selection itself, and m_lastSelectedIndex drops ListView notifications that leave the selected
 * index unchanged.
 */
#region SyriLix::CommonControls::cSortedListBox.cs v2.1.0 - 14/06/2021

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using LORVETEC.Data;

namespace LORVETEC.Utils.GUI.CommonControls
{
    public partial class cSortedListBox : UserControl
    {
        public delegate void evSelectedIndexChangedEvent(object sender, int newIndex);
        public delegate void evItemAddedEvent(object sender, int itemIndex, string itemName);
        /// <summary>
        /// Receives the Tag of the removed row; RemoveItemAt raises it once for each row it
        /// removes.
        /// </summary>
        public delegate void evItemRemovedEvent(object sender, object removedObject);
        /// <summary>
        /// A handler sets bCancel to true to keep the row. Only the Remove button asks this;
        /// RemoveItemAt called directly removes without raising it.
        /// </summary>
        public delegate void evItemRemovingEvent(object sender, int itemIndex, object removedObject, ref bool bCancel);
        public delegate void evRemovingAllItemsEvent(object sender, cRemovingAllItemsArgs e);

        /// <summary>
        /// Passed to RemovingAllItems with this control as Control; setting Cancel to true stops
        /// the remove-all button before any row is removed.
        /// </summary>
        public class cRemovingAllItemsArgs : ControlEventArgs
        {
            private bool m_bCancel;

            public bool Cancel
            {
                get { return this.m_bCancel; }
                set { this.m_bCancel = value; }
            }

            public cRemovingAllItemsArgs(Control control)
                : base(control)
            {
            }
        } 
        #region definitions 
        /// <summary>
        /// Vertical gap in pixels between stacked custom buttons, added after each button's height
        /// in RefreshCustomButtons.
        /// </summary>
        private const int BUTTONS_SEPARATION = 2;
		#endregion // definitions

		#region data
        /// <summary>
        /// Names the Add button offers. Null means Add inserts a generic localized name instead.
        /// The setter sorts the list, and names put back are re-sorted, so the menu shows them in
        /// order.
        /// </summary>
        private List<string> m_availableItemNames;
        /// <summary>
        /// When false the pool is a fixed menu: names are neither consumed on add nor returned on
        /// remove, so one name can be added many times.
        /// </summary>
        private bool m_bDynamicAvailableItemNames = true;
        /// <summary>
        /// Starts false, so the remove-all panel stays hidden until ShowRemoveAll is set;
        /// RefreshDialog applies it.
        /// </summary>
        private bool m_bShowRemoveAll;
        /// <summary>
        /// True only while the control clears or moves the selection itself; the selection handler
        /// and SelectIndex then skip SelectedIndexChanged.
        /// </summary>
        private bool m_bIgnoreEvents;
        private bool m_bAllowEdit = true;
        private bool m_bAllowSort = true;
        private bool m_bAllowMoveUp = true;
        private bool m_bAllowMoveDown = true;
        private bool m_bAllowAdd = true;
        private bool m_bAllowRemove = true;
        private List<Button> m_lCustomButtons = new List<Button>();
        /// <summary>
        /// Last index the selection handler has seen, -1 for none; it is updated even while events
        /// are ignored.
        /// </summary>
        private int m_lastSelectedIndex = -1;
        #endregion // data

		#region construction + destruction
        /// <summary>
        /// RefreshDialog runs before any row exists, so Remove, Up and Down start disabled and Add
        /// is enabled.
        /// </summary>
        public cSortedListBox()
		{
			InitializeComponent();

            m_ttToolTip.SetToolTip(m_btAdd, ResourceHelper.GetString("cSortedListBox.m_btAdd.ToolTip"));
            m_ttToolTip.SetToolTip(m_btRemove, ResourceHelper.GetString("cSortedListBox.m_btRemove.ToolTip"));
            m_ttToolTip.SetToolTip(m_btRemoveAll, ResourceHelper.GetString("cSortedListBox.m_btRemoveAll.ToolTip"));
            m_ttToolTip.SetToolTip(m_btUp, ResourceHelper.GetString("cSortedListBox.m_btUp.ToolTip"));
            m_ttToolTip.SetToolTip(m_btDown, ResourceHelper.GetString("cSortedListBox.m_btDown.ToolTip"));

			RefreshDialog();

            // ensure the handle is created because it is not in the control creation
            m_lvList.CreateControl();
        }
		#endregion // construction + destruction

		#region events
        //***************************************************
        // Name: SelectedIndexChanged
        // Type: Event Delegate
        //
        // Parameters:  <object, int>			The changes paramenters
        //
        // Saida: None
        //
        // Descricao: Event triggered when the selected index changes
        //***************************************************
        public event evSelectedIndexChangedEvent SelectedIndexChanged;

        //***************************************************
        // Name: ItemAdded
        // Type: Event Delegate
        //
        // Parameters:  <object, int, string>   The new item index and name
        //
        // Saida: None
        //
        // Descricao: Event triggered when a new item is added
        //***************************************************
        public event evItemAddedEvent ItemAdded;

        //***************************************************
        // Name: ItemRemoved
        // Type: Event Delegate
        //
        // Parameters:  <object, object>        The removed object
        //
        // Saida: None
        //
        // Descricao: Event triggered when a item is removed
        //***************************************************
        public event evItemRemovedEvent ItemRemoved;

        //***************************************************
        // Name: ItemRemoving
        // Type: Event Delegate
        //
        // Parameters:  <object, int, object, bool>  The removed object and the index that is going to be removed
        //
        // Saida: None
        //
        // Descricao: Event triggered when a item is being removed
        //***************************************************
        public event evItemRemovingEvent ItemRemoving;

        //***************************************************
        // Name: RemovingAllItem
        // Type: Event Delegate
        //
        // Parameters:  <object, cRemovingAllItemsArgs> save the data before we delete all itens
        //
        // Saida: None
        //
        // Descricao: Event triggered before we remove all items
        //***************************************************
        public event evRemovingAllItemsEvent RemovingAllItems;

        /// <summary>
        /// Raised with null EventArgs after each Up or Down move.
        /// </summary>
        public event EventHandler OrderChanged;
        #endregion // events

        #region members
        public string Caption
        {
            get { return this.m_stItems.Text; }
            set { this.m_stItems.Text = value; }
        }

        /// <summary>
        /// -1 means no selection. Setting the current index does nothing, and setting an index
        /// outside 0..ItemCount-1 clears the selection.
        /// </summary>
        public int SelectedIndex
        {
            get { return this.GetSelectedIndex(); }
            set { this.SelectIndex(value); }
        }

        /// <summary>
        /// Works on the Tag of the selected row. Without a selection the getter returns null and
        /// the setter does nothing.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                int iIndex = this.GetSelectedIndex();
                if (iIndex >= 0)
                {
                    ListViewItem item = this.m_lvList.Items[iIndex];
                    return item.Tag;
                }
                return null;
            }
            set
            {
                int iIndex = this.GetSelectedIndex();
                if (iIndex >= 0)
                {
                    ListViewItem item = this.m_lvList.Items[this.GetSelectedIndex()];
                    item.Tag = value;
                }
            }
        }

        /// <summary>
        /// The setter sorts the given list in place and keeps that same list, so later changes by
        /// the control show up in the caller's list too. Setting null turns off pool mode.
        /// </summary>
        public List<string> AvaliableItemNames
        {
            get { return this.m_availableItemNames; }
            set
            {
                this.m_availableItemNames = value;
                if (this.m_availableItemNames != null)
                    this.m_availableItemNames.Sort();
                this.RefreshDialog();
            }
        }

        /// <summary>
        /// Has no RefreshDialog call; changing it leaves the pool contents as they are.
        /// </summary>
        public bool DynamicAvailableItemNames 
        {
            get { return this.m_bDynamicAvailableItemNames; }
            set { this.m_bDynamicAvailableItemNames = value; }
        }

        public int ItemCount
        {
            get { return this.m_lvList.Items.Count; }
        }

        /// <summary>
        /// Builds a new array of the Tags in display order; changing the array does not change the
        /// rows.
        /// </summary>
        public object[] Items
        {
            get
            {
                object[] items = new object[this.m_lvList.Items.Count];
                for (int i = 0; i < this.m_lvList.Items.Count; i++)
                    items[i] = this.m_lvList.Items[i].Tag;
                return items;
            }
        }
        
        /// <summary>
        /// Together with AllowAdd and AllowRemove it gates Add, Remove and remove-all; it has no
        /// effect on Up and Down.
        /// </summary>
        public bool AllowEdit
        {
            get { return this.m_bAllowEdit; }
            set 
            {
                this.m_bAllowEdit = value;
                this.RefreshDialog();
            }
        }

        /// <summary>
        /// Together with AllowMoveUp and AllowMoveDown it gates the Up and Down buttons.
        /// </summary>
        public bool AllowSort
        {
            get { return this.m_bAllowSort; }
            set 
            { 
                this.m_bAllowSort = value;
                this.RefreshDialog();
            }
        }

        public bool AllowMoveUp
        {
            get { return this.m_bAllowMoveUp; }
            set 
            { 
                this.m_bAllowMoveUp = value;
                this.RefreshDialog();
            }
        }

        public bool AllowMoveDown
        {
            get { return this.m_bAllowMoveDown; }
            set 
            { 
                this.m_bAllowMoveDown = value;
                this.RefreshDialog();
            }
        }

        public bool AllowAdd
        {
            get { return this.m_bAllowAdd; }
            set 
            { 
                this.m_bAllowAdd = value;
                this.RefreshDialog();
            }
        }

        public bool AllowRemove
        {
            get { return this.m_bAllowRemove; }
            set 
            { 
                this.m_bAllowRemove = value;
                this.RefreshDialog();
            }
        }

        public bool ShowRemoveAll 
        {
            get { return this.m_bShowRemoveAll; }
            set
            {
                this.m_bShowRemoveAll = value;
                this.RefreshDialog();
            }
        }

        /// <summary>
        /// Shows or hides the Add panel at once, without RefreshDialog; a hidden button stays
        /// hidden whatever its Enabled state.
        /// </summary>
        public bool ShowAdd
        {
            get { return this.m_stAdd.Visible; }
            set
            {
                this.m_stAdd.Visible = value;
            }
        }

        public bool ShowRemove
        {
            get { return this.m_stRemove.Visible; }
            set
            {
                this.m_stRemove.Visible = value;
            }
        }

        /// <summary>
        /// Returns the live list. Buttons added to it are sized and stacked only on the next
        /// SetBoundsCore, not when they are added.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<Button> CustomButtons
        {
            get { return this.m_lCustomButtons; }
        }

        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        [Editor("System.Windows.Forms.Design.ColumnHeaderCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public ListView.ColumnHeaderCollection Columns
        {
            get { return this.m_lvList.Columns; }
        }

        public ColumnHeaderStyle HeaderStyle 
        {
            get { return this.m_lvList.HeaderStyle; }
            set 
            {
                // Clickable is stored as Nonclickable, so the header never acts as clickable; any
                // other style is kept as given.
                this.m_lvList.HeaderStyle = value == ColumnHeaderStyle.Clickable ? ColumnHeaderStyle.Nonclickable : value;
            }
        }


        #endregion // members

        #region methods
        /// <summary>
        /// Puts every row text back into the pool before the rows go, then re-sorts it. Neither
        /// RemovingAllItems nor ItemRemoved is raised.
        /// </summary>
        public void Clear()
        {
            if (this.m_availableItemNames != null && this.m_bDynamicAvailableItemNames)
            {
                for (int i = 0; i < this.m_lvList.Items.Count; i++)
                    this.m_availableItemNames.Add(this.m_lvList.Items[i].Text);
                this.m_availableItemNames.Sort();
            }
            this.m_lvList.Items.Clear();
            this.RefreshDialog();
        }

        /// <summary>
        /// Index must name an existing row; otherwise the ListView collection throws
        /// ArgumentOutOfRangeException. The same holds for the accessors below.
        /// </summary>
        public string GetItemText(int index)
        {
            return this.m_lvList.Items[index].Text;
        }

        public void SetItemText(int index, string text)
        {
            this.m_lvList.Items[index].Text = text;
        }

        /// <summary>
        /// Subitem 0 is the row text itself; the columns after it exist because AddNewItem pads
        /// each new row to the column count.
        /// </summary>
        public void SetSubItemText(int index, int subitem, string text)
        {
            this.m_lvList.Items[index].SubItems[subitem].Text = text;
        }

        public string GetSubItemText(int index, int subitem)
        {
            return this.m_lvList.Items[index].SubItems[subitem].Text;
        }

        public object GetObjectAt(int index)
        {
            return this.m_lvList.Items[index].Tag;
        }

        public void SetObjectAt(int index, object obj)
        {
            this.m_lvList.Items[index].Tag = obj;
        }

        /// <summary>
        /// The new text does not go through the pool, so in pool mode the old name is neither
        /// returned nor the new one consumed.
        /// </summary>
        public void SetObjectAt(int index, object obj, string text)
        {
            this.m_lvList.Items[index].Tag = obj;
            this.SetItemText(index, text);
        }

        /// <summary>
        /// Appends at the end. In pool mode the text must be in the pool: with pool {A, B},
        /// AddItem(x, "B") leaves {A} and returns the new row's index, while AddItem(x, "C") adds
        /// nothing and returns -1.
        /// </summary>
        public int AddItem(object obj, string text)
        {
            int iPos = -1;
            bool bDoAdd = true;

            if (this.m_availableItemNames != null && this.m_bDynamicAvailableItemNames)
            {
                if (this.m_availableItemNames.Contains(text))
                    this.m_availableItemNames.Remove(text);
                else
                    bDoAdd = false;
            }
            if (bDoAdd)
                iPos = this.AddNewItem(this.m_lvList.Items.Count, text, obj);
            return iPos;
        }

        /// <summary>
        /// Selection moves to the row that took the removed row's place, or to the new last row.
        /// Example: with 3 rows, removing index 2 selects 1; removing the only row selects -1,
        /// which leaves nothing selected.
        /// </summary>
        public void RemoveItemAt(int index)
        {
            ListViewItem item = this.m_lvList.Items[index];
            this.m_lvList.Items.Remove(item);
            if (index < this.m_lvList.Items.Count)
                this.SelectIndex(index);
            else
                this.SelectIndex(this.m_lvList.Items.Count - 1);

            if (this.m_availableItemNames != null && this.m_bDynamicAvailableItemNames)
            {
                this.m_availableItemNames.Add(item.Text);
                this.m_availableItemNames.Sort();
            }

            // Raised after the name is back in the pool, so handlers see the updated pool.
            if (this.ItemRemoved != null)
                this.ItemRemoved(this, item.Tag);
        }

        /// <summary>
        /// Collects the current row texts in upper case and returns what
        /// TextUtils.GetNextSequenceText gives for baseText against them.
        /// </summary>
        public string GetNextNewItemText(string baseText)
        {
            List<string> currentNames = new List<string>();
            foreach (ListViewItem item in this.m_lvList.Items)
                currentNames.Add(item.Text.ToUpper());
            return TextUtils.GetNextSequenceText(baseText, currentNames);
        }

        /// <summary>
        /// Must be paired with EndUpdate; it forwards to the ListView to hold repainting during
        /// bulk changes.
        /// </summary>
        public void BeginUpdate()
        {
            this.m_lvList.BeginUpdate();
        }

        public void EndUpdate()
        {
            this.m_lvList.EndUpdate();
        }
        #endregion // methods

        #region overrides
        /// <summary>
        /// Each move or resize re-stretches the single column and lays out the custom buttons
        /// again; this is the only caller of RefreshCustomButtons.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            this.AdjustColumnWidth();
            this.RefreshCustomButtons();
        }
        #endregion // overrides

        #region events-handling
        /// <summary>
        /// The ListView raises this for each item whose selection state flips, so comparing against
        /// m_lastSelectedIndex drops calls where the selected index has not changed. RefreshDialog
        /// still runs while events are ignored.
        /// </summary>
        private void m_lvList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            int iIndex = this.GetSelectedIndex();
            if (this.m_lastSelectedIndex != iIndex)
            {
                this.RefreshDialog();

                if (!this.m_bIgnoreEvents)
                {
                    if (this.SelectedIndexChanged != null)
                        this.SelectedIndexChanged(this, iIndex);
                }
                this.m_lastSelectedIndex = iIndex;
            }
        }

        /// <summary>
        /// Up is enabled only with a row selected above index 0, so iNewPos is at least 0. Example:
        /// rows A, B, C with C selected: C is taken out and put back at 1, giving A, C, B, and 1 is
        /// reported.
        /// </summary>
        private void m_btUp_Click(object sender, EventArgs e)
        {
            this.m_bIgnoreEvents = true;

            int iIndex = this.GetSelectedIndex();
            int iNewPos = iIndex - 1;
            ListViewItem toMove = this.m_lvList.Items[iIndex];
            this.m_lvList.Items.Remove(toMove);
            this.m_lvList.Items.Insert(iNewPos, toMove);

            this.m_bIgnoreEvents = false;

            // The flag was cleared just above, so SelectedIndexChanged is raised with the new
            // position whenever a handler is attached, and OrderChanged follows.
            if (!this.m_bIgnoreEvents)
            {
                if (this.SelectedIndexChanged != null)
                    this.SelectedIndexChanged(this, iNewPos);
            }
            OrderChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Down is enabled only when the selected row is not the last. Example: rows A, B, C with A
        /// selected give B, A, C, and 1 is reported.
        /// </summary>
        private void m_btDown_Click(object sender, EventArgs e)
        {
            this.m_bIgnoreEvents = true;

            int iIndex = this.GetSelectedIndex();
            int iNewPos = iIndex + 1;
            ListViewItem toMove = this.m_lvList.Items[iIndex];
            this.m_lvList.Items.Remove(toMove);
            this.m_lvList.Items.Insert(iNewPos, toMove);

            this.m_bIgnoreEvents = false;

            if (!this.m_bIgnoreEvents)
            {
                if (this.SelectedIndexChanged != null)
                    this.SelectedIndexChanged(this, iNewPos);
            }
            OrderChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Remove is enabled only with a selection, so iCurPos is a valid row. ItemRemoving can
        /// cancel before anything changes.
        /// </summary>
        private void m_btRemove_Click(object sender, EventArgs e)
        {
            int iCurPos = this.GetSelectedIndex();
            object obj = this.GetObjectAt(iCurPos);

            if (this.ItemRemoving != null)
            {
                bool bCancel = false;
                this.ItemRemoving(this, iCurPos, obj, ref bCancel);
                if (bCancel)
                    return;
            }

            this.RemoveItemAt(iCurPos);
            this.RefreshDialog();
        }

        private void m_btRemoveAll_Click(object sender, EventArgs e)
        {
            if (this.RemovingAllItems != null)
            {
                cRemovingAllItemsArgs args = new cRemovingAllItemsArgs(this);
                this.RemovingAllItems(this, args);
                if (args.Cancel)
                    return;
            }

            // The count is read once because ItemCount shrinks as rows go; removing index 0 that
            // many times empties the list, raising ItemRemoved and returning each name to the
            // pool.
            int const_Itens = this.ItemCount;
            for (int i = 0; i < const_Itens; i++)
                this.RemoveItemAt(0);
            this.RefreshDialog();
        }

        /// <summary>
        /// With more than one pooled name, a menu listing them in pool order opens at the Add
        /// button's top-right. With one name it is inserted at once, and without a pool a generic
        /// localized name is used. RefreshDialog disables Add while the pool is empty.
        /// </summary>
        private void m_btAdd_Click(object sender, EventArgs e)
        {
            if (this.m_availableItemNames != null)
            {
                if (this.m_availableItemNames.Count > 1)
                {
                    this.m_contextMenu.MenuItems.Clear();
                    MenuItem menuItem = null;
                    for (int i = 0; i < this.m_availableItemNames.Count; ++i)
                    {
                        menuItem = new MenuItem(this.m_availableItemNames[i], new EventHandler(m_contextMenu_ItemClick));
                        this.m_contextMenu.MenuItems.Add(menuItem);
                    }
                    Point p = new Point(this.m_btAdd.Right, this.m_btAdd.Top);
                    this.m_contextMenu.Show(this.m_btAdd, p);
                }
                else
                {
                    // New rows go just after the selected row, or at the end when nothing is
                    // selected (-1 + 1 = 0). Example: with row 2 selected the row goes to 3.
                    int iNewPos = this.GetSelectedIndex() + 1;
                    if (iNewPos == 0)
                        iNewPos = this.m_lvList.Items.Count;

                    string strText = this.m_availableItemNames[0];
                    // The single remaining name is consumed here only when
                    // DynamicAvailableItemNames is set.
                    if (this.m_bDynamicAvailableItemNames)
                        this.m_availableItemNames.Clear();
                    this.AddNewItem(iNewPos, strText, null);
                }
            }
            else
            {
                int iNewPos = this.GetSelectedIndex() + 1;
                if (iNewPos == 0)
                    iNewPos = this.m_lvList.Items.Count;
                this.AddNewItem(iNewPos, ResourceHelper.GetString("Common.NewItem"), null);
            }
        }

        /// <summary>
        /// The menu was built from the pool in order, so a menu item's Index is its position in the
        /// pool; the pool has to stay unchanged between showing the menu and the click.
        /// </summary>
        private void m_contextMenu_ItemClick(object sender, EventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            string strText = this.m_availableItemNames[menuItem.Index];
            if (this.m_bDynamicAvailableItemNames)
                this.m_availableItemNames.RemoveAt(menuItem.Index);

            int iNewPos = this.GetSelectedIndex() + 1;
            if (iNewPos == 0)
                iNewPos = this.m_lvList.Items.Count;
            this.AddNewItem(iNewPos, strText, null);
        }

        #endregion // events-handling 

        #region internal-methods
        /// <summary>
        /// Add needs AllowEdit, AllowAdd and either no pool or a non-empty pool. Remove, Up and
        /// Down need a selection. Example: with 3 rows and row 2 selected, Up is enabled and Down
        /// is not, since 2 &lt; 2 is false.
        /// </summary>
        private void RefreshDialog()
        {
            if (this.m_bAllowEdit && this.m_bAllowAdd)
            {
                if (this.m_availableItemNames != null)
                    this.m_btAdd.Enabled = this.m_availableItemNames.Count > 0;
                else
                    this.m_btAdd.Enabled = true;
            }
            else
            {
                this.m_btAdd.Enabled = false;
            }

            if (this.GetSelectedIndex() >= 0)
            {
                int iCurPos = this.m_lvList.SelectedIndices[0];
                this.m_btRemove.Enabled = this.m_bAllowEdit && this.m_bAllowRemove;
                this.m_btUp.Enabled = iCurPos > 0 && this.m_bAllowSort && this.m_bAllowMoveUp;
                this.m_btDown.Enabled = iCurPos < this.m_lvList.Items.Count - 1 && this.m_bAllowSort && this.m_bAllowMoveDown;
            }
            else
            {
                this.m_btRemove.Enabled = false;
                this.m_btUp.Enabled = false;
                this.m_btDown.Enabled = false;
            }

            // Remove-all is shown only by ShowRemoveAll and enabled only when rows exist and both
            // AllowEdit and AllowRemove hold.
            this.m_stRemoveAll.Visible = this.m_bShowRemoveAll;
            this.m_stRemoveAll.Enabled = this.m_lvList.Items.Count > 0 &&  this.m_bAllowEdit && this.m_bAllowRemove;

            this.AdjustColumnWidth();
        }

        /// <summary>
        /// Stacks the buttons from the top of the panel, each taking the Add button's size and left
        /// edge. Example: two 28x26 buttons get tops 0 and 28, and the panel height becomes 56.
        /// With no buttons the panel is hidden and 0 high.
        /// </summary>
        private void RefreshCustomButtons()
        {
            this.SuspendLayout();

            int iTop = 0;
            this.m_stCustomButtons.Visible = this.m_lCustomButtons.Count > 0;
            foreach (Button bt in this.m_lCustomButtons)
            {
                bt.Size = this.m_btAdd.Size;
                bt.Location = this.m_btAdd.Location;
                bt.Top = iTop;
                iTop = iTop + bt.Height + BUTTONS_SEPARATION;

                // Setting Parent moves the button into the custom panel, so it leaves any
                // container it was in before.
                bt.Parent = this.m_stCustomButtons;
            }

            this.m_stCustomButtons.Height = iTop;
            this.ResumeLayout();
        }

        /// <summary>
        /// Acts only with exactly one column and no header; the column is then made 4 pixels
        /// narrower than the list, e.g. 318 gives 314.
        /// </summary>
        private void AdjustColumnWidth()
        {
            if (this.m_lvList.Columns.Count == 1 && this.m_lvList.HeaderStyle == ColumnHeaderStyle.None)
            {
                this.m_lvList.Columns[0].Width = this.m_lvList.Width - 4;
            }
        }

        /// <summary>
        /// MultiSelect is off, so the first selected index is the only one; -1 when nothing is
        /// selected.
        /// </summary>
        private int GetSelectedIndex()
        {
            int iCurPos = -1;
            if (this.m_lvList.SelectedIndices.Count > 0)
                iCurPos = this.m_lvList.SelectedIndices[0];
            return iCurPos;
        }

        private void SelectIndex(int index)
        {
            this.SelectIndex(index, false);
        }

        /// <summary>
        /// For the current index nothing changes, but bForceNotify re-raises SelectedIndexChanged
        /// unless events are ignored. Otherwise the selection is cleared with events suppressed, so
        /// the handler records -1 quietly and then reports the new row once. Out-of-range indexes
        /// leave nothing selected.
        /// </summary>
        public void SelectIndex(int index, bool bForceNotify)
        {
            if (index == this.GetSelectedIndex())
            {
                if (!this.m_bIgnoreEvents)
                {
                    if (bForceNotify)
                    {
                        if (this.SelectedIndexChanged != null)
                            this.SelectedIndexChanged(this, index);
                    }
                }
                return;
            }

            this.m_bIgnoreEvents = true;
            this.m_lvList.SelectedIndices.Clear();
            this.m_bIgnoreEvents = false;

            if (index >= 0 && index < this.m_lvList.Items.Count)
            {
                this.m_lvList.Items[index].Selected = true;
            }
        }

        /// <summary>
        /// Clamps index into 0..Count, so 7 with 3 rows becomes 3 and -2 becomes 0. ItemAdded is
        /// raised with that index before the new row is selected, and the row's final Index is
        /// returned.
        /// </summary>
        private int AddNewItem(int index, string text, object obj)
        {
            if (index < 0)
                index = 0;
            if (index > this.m_lvList.Items.Count)
                index = this.m_lvList.Items.Count;

            ListViewItem item = this.m_lvList.Items.Insert(index, text);
            item.Tag = obj;

            //Create a columns if it does not have
            if (this.m_lvList.Columns.Count == 0)
            {
                ColumnHeader header = new ColumnHeader();
                this.m_lvList.Columns.AddRange(new ColumnHeader[] { header });
            }
            else
            {
                if (this.m_lvList.Columns.Count > item.SubItems.Count)
                { 
                    for (int i = item.SubItems.Count; i < this.m_lvList.Columns.Count; i++)
                        item.SubItems.Add("");
                }
            }
            this.RefreshDialog();
            if (this.ItemAdded != null)
                this.ItemAdded(this, index, item.Text);
            this.SelectIndex(item.Index);
            return item.Index;
        }
        #endregion // intenral-methods

    }
}
#endregion // SyriLix::CommonControls::cSortedListBox.cs v2.1.0 - 14/06/2021
