/*
 * A user control that pairs a narrow code combo box, docked left, with a text combo box that fills
 * the rest, both fed from one ObjectCollection. The collection raises events after items are
 * added, removed or cleared, and the control copies those changes into the two inner combo boxes;
 * the code box receives items and is shown only when ValueMember is set. Picking from either list
 * selects the same item in the other. Typing in either box looks up a matching item, fills the
 * other box and raises SelectedIndexChanging, but the committed SelectedIndex and
 * SelectedIndexChanged wait until focus leaves. A reentrancy counter keeps the control's own
 * updates of one box from re-running the handlers of the other.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
    [DefaultProperty("Items")]
    [DefaultEvent("SelectedIndexChanged")]
    public partial class cCodeComboBox : UserControl
    {
        #region Members

        /// <summary>
        /// Nesting depth for IgnoreEvents; handlers return early while it is above zero, so every
        /// increment needs a matching decrement.
        /// </summary>
        private int m_nIgnoreEvents;

        /// <summary>
        /// Master list of items; SelectedIndex and the temporary index are positions in this list,
        /// not in the inner combo boxes, whose order can differ when Sorted is on.
        /// </summary>
        private ObjectCollection m_lItems = new ObjectCollection();
        /// <summary>
        /// Committed selection, -1 for none; it changes on a list pick, on Clear, or when focus
        /// leaves after typing.
        /// </summary>
        private int m_nSelectedIndex = -1;
        /// <summary>
        /// Index matched while the user types, held here until m_cbText_Leave commits it into
        /// m_nSelectedIndex.
        /// </summary>
        private int m_nTempSelectedIndex = -1;
        /// <summary>
        /// Set when typing produced an index different from the committed one, so that leaving the
        /// control raises SelectedIndexChanged once.
        /// </summary>
        private bool m_bMustNotifyOnLeave = false;

        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Raised while typing with the proposed master index, before it is committed.
        /// </summary>
        public event EventHandler<Events.IntEventArgs> SelectedIndexChanging;

        #endregion Members

        #region Contructors

        public cCodeComboBox()
            : base()
        {
            InitializeComponent();

            // These subscriptions are what keep the inner combo boxes in step with Items, so they
            // must be in place before any item is added.
            m_lItems.AddedItem += new cCodeComboBox.ObjectCollection.ItemEventHandler(m_lItems_AddedItem);
            m_lItems.AddedItems += new cCodeComboBox.ObjectCollection.ItemsEventHandler(m_lItems_AddedItems);
            m_lItems.RemovedItem += new cCodeComboBox.ObjectCollection.ItemEventHandler(m_lItems_RemovedItem);
            m_lItems.RemovedItems += new cCodeComboBox.ObjectCollection.ItemsEventHandler(m_lItems_RemovedItems);
            m_lItems.Cleared += new EventHandler(m_lItems_Cleared);

            // ValueMember is still empty here, so the code box starts hidden.
            this.RefreshGUI();
        }

        #endregion Contructors

        #region Properties

        public override string Text
        {
            get
            {
                return m_cbText.Text;
            }
            set
            {
                m_cbText.Text = value;
            }
        }

        public string CodeText
        {
            get
            {
                return m_cbCode.Text;
            }
        }

        [Editor(
            "System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", 
            typeof(System.Drawing.Design.UITypeEditor)
            )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public ObjectCollection Items
        {
            get 
            {
                return m_lItems; 
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex 
        {
            get
            {
                return m_nSelectedIndex;
            }
            set
            {
                // Translates a master index into the text box's own index by item lookup, since
                // sorting can reorder the text box; negative values such as -1 pass through
                // unchanged and clear the selection. The committed value then comes back through
                // m_cbText_SelectedIndexChanged, and an index outside m_lItems throws from the
                // ArrayList indexer.
                m_cbText.SelectedIndex = (value >= 0) ? m_cbText.Items.IndexOf(m_lItems[value]) : value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get
            {
                object selItem = null;
                int nSelIdx = this.SelectedIndex;
                if (nSelIdx >= 0)
                {
                    selItem = m_lItems[nSelIdx];
                }
                return selItem;
            }
            set
            {
                // An item not in the list gives IndexOf -1, which clears the selection.
                this.SelectedIndex = m_lItems.IndexOf(value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get
            {
                // Returns whatever is typed, even when it matches no item.
                return m_cbText.Text;
            }
            set
            {
                ComboBoxUtils.SelectItemByText(m_cbText, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedValue
        {
            get
            {
                object selValue = null;
                // Null when nothing is committed; while the user is typing, this still reflects
                // the last committed item.
                if (this.SelectedItem != null)
                {
                    selValue = ComboBoxUtils.GetItemValue(m_cbText, this.SelectedItem);
                }
                return selValue;
            }
            set
            {
                ComboBoxUtils.SelectItemByValue(m_cbText, value);
            }
        }

        public string DisplayMember
        {
            get
            {
                return m_cbText.DisplayMember;
            }
            set
            {
                m_cbText.DisplayMember = value;
            }
        }

        public string ValueMember
        {
            get
            {
                return m_cbText.ValueMember;
            }
            set
            {
                // The code box shows the value member of each item, so its entries are the codes.
                // Items added while ValueMember was empty were never copied into the code box, so
                // set this before filling Items.
                m_cbText.ValueMember = value;
                m_cbCode.DisplayMember = value;
                m_cbCode.ValueMember = value;
                // Shows the code box when ValueMember is non-empty and hides it otherwise.
                this.RefreshGUI();
            }
        }

        [DefaultValue(60)]
        public int CodeComboWidth
        {
            get
            {
                return m_cbCode.Width;
            }
            set
            {
                // A negative width falls back to 60 and anything from 0 to 29 is raised to 30; for
                // example -5 becomes 60, 10 becomes 30 and 45 stays 45.
                if (value < 0)
                {
                    value = 60;
                }
                if (value < 30)
                {
                    value = 30;
                }
                m_cbCode.Width = value;
            }
        }

        [DefaultValue(false)]
        public bool Sorted
        {
            get
            {
                return m_cbText.Sorted;
            }
            set
            {
                // Only the text box is sorted, which is why selections are always translated
                // between boxes by item rather than by position.
                m_cbText.Sorted = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Must be paired with EndUpdate; it suspends redrawing of both inner boxes.
        /// </summary>
        public void BeginUpdate()
        {
            m_cbCode.BeginUpdate();
            m_cbText.BeginUpdate();
        }

        public void EndUpdate()
        {
            m_cbCode.EndUpdate();
            m_cbText.EndUpdate();
        }

        #endregion Methods

        #region Events

        protected virtual void OnSelectedIndexChanged()
        {
            if (this.SelectedIndexChanged != null)
            {
                // Passes null rather than EventArgs.Empty, so handlers must not read the event
                // argument.
                SelectedIndexChanged(this, null);
            }
        }

        protected virtual void OnSelectedIndexChanging(int nIndex)
        {
            if (this.SelectedIndexChanging != null)
            {
                SelectedIndexChanging(this, new Events.IntEventArgs(nIndex));
            }
        }

        #endregion Events

        #region Collections
        
        /// <summary>
        /// Empties both inner boxes and resets both the committed and the pending index to -1.
        /// </summary>
        private void m_lItems_Cleared(object sender, EventArgs e)
        {
            m_cbCode.BeginUpdate();
            m_cbText.BeginUpdate();

            m_cbCode.Items.Clear();
            m_cbText.Items.Clear();
            m_nSelectedIndex = -1;
            m_nTempSelectedIndex = -1;

            m_cbText.EndUpdate();
            m_cbCode.EndUpdate();
        }

        private void m_lItems_RemovedItem(object sender, object oItem)
        {
            m_cbCode.BeginUpdate();
            m_cbText.BeginUpdate();

            // Located by item rather than by position because the boxes can be ordered
            // differently; with duplicate items IndexOf finds the first occurrence.
            int nIndex = m_cbText.Items.IndexOf(oItem);
            if (nIndex >= 0)
            {
                m_cbText.Items.RemoveAt(nIndex);
            }

            nIndex = m_cbCode.Items.IndexOf(oItem);
            if (nIndex >= 0)
            {
                m_cbCode.Items.RemoveAt(nIndex);
            }

            m_cbText.EndUpdate();
            m_cbCode.EndUpdate();
        }

        /// <summary>
        /// Same item-by-item lookup as the single removal, run once for the whole batch inside one
        /// BeginUpdate/EndUpdate pair.
        /// </summary>
        private void m_lItems_RemovedItems(object sender, System.Collections.ArrayList lItems)
        {
            m_cbCode.BeginUpdate();
            m_cbText.BeginUpdate();

            foreach (object item in lItems)
            {
                int nIndex = m_cbText.Items.IndexOf(item);
                if (nIndex >= 0)
                {
                    m_cbText.Items.RemoveAt(nIndex);
                }

                nIndex = m_cbCode.Items.IndexOf(item);
                if (nIndex >= 0)
                {
                    m_cbCode.Items.RemoveAt(nIndex);
                }
            }

            m_cbText.EndUpdate();
            m_cbCode.EndUpdate();
        }

        /// <summary>
        /// Items are appended to the inner boxes even when Insert placed them elsewhere in
        /// m_lItems; the positions line up only through item lookup.
        /// </summary>
        private void m_lItems_AddedItem(object sender, object oItem)
        {
            this.SuspendLayout();
            
            m_cbCode.BeginUpdate();
            m_cbText.BeginUpdate();

            m_cbText.Items.Add(oItem);
            // The code box is filled only when ValueMember names the code to display.
            if (!string.IsNullOrEmpty(this.ValueMember))
            {
                m_cbCode.Items.Add(oItem);
            }

            m_cbText.EndUpdate();
            m_cbCode.EndUpdate();

            this.ResumeLayout();
        }

        private void m_lItems_AddedItems(object sender, System.Collections.ArrayList lItems)
        {
            this.SuspendLayout();

            m_cbCode.BeginUpdate();
            m_cbText.BeginUpdate();

            foreach (object item in lItems)
            {
                m_cbText.Items.Add(item);
                if (!string.IsNullOrEmpty(this.ValueMember))
                {
                    m_cbCode.Items.Add(item);
                }
            }

            m_cbText.EndUpdate();
            m_cbCode.EndUpdate();

            this.ResumeLayout();
        }

        #endregion Collections
        
        /// <summary>
        /// Setting true increments the counter and false decrements it, never going below zero, so
        /// nested guarded sections keep events off until the outermost one ends.
        /// </summary>
        private bool IgnoreEvents
        {
            get
            {
                return (m_nIgnoreEvents > 0);
            }
            set
            {
                if (value)
                {
                    m_nIgnoreEvents++;
                }
                else
                {
                    m_nIgnoreEvents--;
                    if (m_nIgnoreEvents < 0)
                    {
                        m_nIgnoreEvents = 0;
                    }
                }
            }
        }

        private void m_cbCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ( this.IgnoreEvents )
            {
                return;
            }

            // Selecting the item in the text box raises its SelectedIndexChanged, and that handler
            // commits the index and notifies listeners, so none of that is repeated here.
            ComboBoxUtils.SelectItem(m_cbText, m_cbCode.SelectedItem);
        }

        private void m_cbText_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.IgnoreEvents)
            {
                return;
            }

            // A pick from the list commits at once, unlike typing, and the pending index is synced
            // so a later Leave does not undo it.
            m_nSelectedIndex = m_lItems.IndexOf(m_cbText.SelectedItem);
            m_nTempSelectedIndex = m_nSelectedIndex;

            if (!string.IsNullOrEmpty(this.ValueMember))
            {
                // The code box is updated only when it is in use.
                ComboBoxUtils.SelectItem(m_cbCode, m_cbText.SelectedItem);
            }

            this.OnSelectedIndexChanged();
        }

        private void m_cbText_TextUpdate(object sender, EventArgs e)
        {
            if (this.IgnoreEvents)
            {
                return;
            }

            // Setting m_cbCode.Text below would otherwise run m_cbCode_TextUpdate and feed back
            // into this box.
            this.IgnoreEvents = true;
            
            // The index returned by ItemIndexByText is treated as a position in m_cbText.Items and
            // translated into a master index, -1 when nothing matches.
            m_nTempSelectedIndex = this.GetRealSelectedIndex(m_cbText, ComboBoxUtils.ItemIndexByText(m_cbText));
            if (m_nTempSelectedIndex != m_nSelectedIndex)
            {
                this.OnSelectedIndexChanging(m_nTempSelectedIndex);
                m_bMustNotifyOnLeave = true;
            }

            if (!string.IsNullOrEmpty(this.ValueMember))
            {
                string code = "";
                if (m_nTempSelectedIndex >= 0)
                {
                    // The typed name's item supplies its value, which is written into the code box
                    // as text; with no match the code box is cleared.
                    code = ComboBoxUtils.GetItemValue(m_cbText, m_lItems[m_nTempSelectedIndex]).ToString();
                }
                m_cbCode.Text = code;
            }

            // Reverses the increment above so handlers run again.
            this.IgnoreEvents = false;
        }

        private void m_cbCode_TextUpdate(object sender, EventArgs e)
        {
            if (this.IgnoreEvents)
            {
                return;
            }

            this.IgnoreEvents = true;

            // Same lookup as for the text box, but the index is a position in the code box's
            // items.
            m_nTempSelectedIndex = this.GetRealSelectedIndex(m_cbCode, ComboBoxUtils.ItemIndexByText(m_cbCode));
            if (m_nTempSelectedIndex != m_nSelectedIndex)
            {
                this.OnSelectedIndexChanging(m_nTempSelectedIndex);
                m_bMustNotifyOnLeave = true;
            }

            string name = "";
            if (m_nTempSelectedIndex >= 0)
            {
                // The display text of the matching item replaces the text box content; an unknown
                // code therefore blanks the name.
                name = ComboBoxUtils.GetItemText(m_cbText, m_lItems[m_nTempSelectedIndex]);
            }
            m_cbText.Text = name;

            this.IgnoreEvents = false;
        }

        /// <summary>
        /// Wired to the Leave of both inner boxes, so leaving either one commits the index found
        /// while typing.
        /// </summary>
        private void m_cbText_Leave(object sender, EventArgs e)
        {
            m_nSelectedIndex = m_nTempSelectedIndex;
            // Re-selects the committed item so the displayed text matches it; changing the
            // selection this way can run m_cbText_SelectedIndexChanged.
            m_cbText.SelectedItem = this.SelectedItem;

            // SelectedIndexChanged is raised here only when typing had changed the index since the
            // last commit.
            if (m_bMustNotifyOnLeave)
            {
                this.OnSelectedIndexChanged();
            }
            m_bMustNotifyOnLeave = false;
        }

        private void RefreshGUI()
        {
            // The code box is visible only when ValueMember is set.
            m_cbCode.Visible = !string.IsNullOrEmpty(this.ValueMember);
        }

        /// <summary>
        /// Converts a position in one inner combo box into a position in m_lItems by item identity.
        /// For example, if a sorted text box shows B at 0 and m_lItems is [C, B], index 0 maps to
        /// 1; a negative index yields -1.
        /// </summary>
        private int GetRealSelectedIndex(ComboBox cbCombo, int nIndex)
        {
            int nRealIndex = -1;
            if (nIndex >= 0)
            {
                object oItem = cbCombo.Items[nIndex];
                nRealIndex = m_lItems.IndexOf(oItem);
            }
            return nRealIndex;
        }

        /// <summary>
        /// List wrapper over an ArrayList that raises a cancellable event before and a notification
        /// event after each change; cCodeComboBox subscribes to the after events. A before handler
        /// cancels by setting its ref flag to true, and a cancelled change leaves the list
        /// untouched.
        /// </summary>
        public class ObjectCollection : System.Collections.IList
        {
            private System.Collections.ArrayList m_lList;

            internal delegate void CancelEventHandler(Object sender, ref bool bCancel);
            internal delegate void CancelItemEventHandler(Object sender, Object oItem, ref bool bCancel);
            internal delegate void CancelItemsEventHandler(Object sender, System.Collections.ArrayList lItems, ref bool bCancel);
            internal delegate void ItemEventHandler(Object sender, Object oItem);
            internal delegate void ItemsEventHandler(Object sender, System.Collections.ArrayList lItems);

            internal event CancelEventHandler Clearing;
            internal event EventHandler Cleared;
            internal event CancelItemEventHandler AddingItem;
            internal event ItemEventHandler AddedItem;
            internal event CancelItemsEventHandler AddingItems;
            internal event ItemsEventHandler AddedItems;
            internal event CancelItemEventHandler RemovingItem;
            internal event ItemEventHandler RemovedItem;
            internal event CancelItemsEventHandler RemovingItems;
            internal event ItemsEventHandler RemovedItems;

            public ObjectCollection()
            {
                m_lList = new System.Collections.ArrayList();
            }

            /// <summary>
            /// Returns true when a handler asked to cancel; each handler sees the flag as left by
            /// the ones before it.
            /// </summary>
            protected virtual bool OnClearing()
            {
                bool bCancel = false;
                if (this.Clearing != null)
                {
                    this.Clearing(this, ref bCancel);
                }
                return bCancel;
            }

            protected virtual void OnCleared()
            {
                if (this.Cleared != null)
                {
                    Cleared(this, null);
                }
            }

            protected virtual bool OnAddingItem(Object oItem)
            {
                bool bCancel = false;
                if (this.AddingItem != null)
                {
                    this.AddingItem(this, oItem, ref bCancel);
                }
                return bCancel;
            }

            protected virtual void OnAddedItem(Object oItem)
            {
                if (this.AddedItem != null)
                {
                    this.AddedItem(this, oItem);
                }
            }

            protected virtual bool OnAddingItems(System.Collections.ArrayList lItems)
            {
                bool bCancel = false;
                if (this.AddingItems != null)
                {
                    this.AddingItems(this, lItems, ref bCancel);
                }
                return bCancel;
            }

            protected virtual void OnAddedItems(System.Collections.ArrayList lItems)
            {
                if (this.AddedItems != null)
                {
                    this.AddedItems(this, lItems);
                }
            }

            protected virtual bool OnRemovingItem(Object oItem)
            {
                bool bCancel = false;
                if (this.RemovingItem != null)
                {
                    this.RemovingItem(this, oItem, ref bCancel);
                }
                return bCancel;
            }

            protected virtual void OnRemovedItem(Object oItem)
            {
                if (this.RemovedItem != null)
                {
                    this.RemovedItem(this, oItem);
                }
            }

            protected virtual bool OnRemovingItems(System.Collections.ArrayList lItems)
            {
                bool bCancel = false;
                if (this.RemovingItems != null)
                {
                    this.RemovingItems(this, lItems, ref bCancel);
                }
                return bCancel;
            }

            protected virtual void OnRemovedItems(System.Collections.ArrayList lItems)
            {
                if (this.RemovedItems != null)
                {
                    this.RemovedItems(this, lItems);
                }
            }

            private Object[] ToArray()
            {
                return m_lList.ToArray();
            }

            /// <summary>
            /// Returns -1 when the add is cancelled, otherwise the ArrayList position of the new
            /// item.
            /// </summary>
            public int Add(Object oItem)
            {
                if (this.OnAddingItem(oItem))
                {
                    return -1;
                }

                int nInsertedPos = m_lList.Add(oItem);
                this.OnAddedItem(oItem);

                return nInsertedPos;
            }

            /// <summary>
            /// Copies the enumerable into a list first, so the before and after handlers receive
            /// the same items and the whole batch raises one event of each kind.
            /// </summary>
            public void AddRange(System.Collections.IEnumerable oCollection)
            {
                System.Collections.ArrayList lItems = new System.Collections.ArrayList();
                System.Collections.IEnumerator it = oCollection.GetEnumerator();

                while (it.MoveNext())
                {
                    lItems.Add(it.Current);
                }

                if (this.OnAddingItems(lItems))
                {
                    return;
                }

                m_lList.AddRange(lItems);
                this.OnAddedItems(lItems);
            }

            /// <summary>
            /// A cancelled clear keeps every item and raises no Cleared.
            /// </summary>
            public void Clear()
            {
                if (this.OnClearing())
                {
                    return;
                }

                m_lList.Clear();

                this.OnCleared();
            }

            public void Remove(Object oItem)
            {
                if (this.OnRemovingItem(oItem))
                {
                    return;
                }

                // ArrayList.Remove drops only the first equal item and does nothing if the item is
                // absent, yet RemovedItem is still raised in both cases.
                m_lList.Remove(oItem);

                this.OnRemovedItem(oItem);
            }

            public void RemoveAt(int index)
            {
                // Any exception, whether from an out-of-range index or from a handler, is caught
                // and ignored, so the call then does nothing visible.
                try
                {
                    Object oItem = m_lList[index];
                    this.Remove(oItem);
                }
                catch 
                { 
                }
            }

            public bool Contains(Object value)
            {
                return m_lList.Contains(value);
            }

            public int IndexOf(Object oItem)
            {
                return m_lList.IndexOf(oItem);
            }

            /// <summary>
            /// Insertion is cancelled and notified through the same AddingItem and AddedItem events
            /// as Add.
            /// </summary>
            public void Insert(int index, Object oItem)
            {
                if (this.OnAddingItem(oItem))
                {
                    return;
                }

                m_lList.Insert(index, oItem);
                this.OnAddedItem(oItem);
            }

            public Object this[int index]
            {
                get
                {
                    return m_lList[index];
                }
                // Replacement checks only AddingItem for cancellation, then raises RemovedItem for
                // the old item followed by AddedItem for the new one, so listeners see a remove
                // and an append rather than an in-place change.
                set
                {
                    if (this.OnAddingItem(value))
                    {
                        return;
                    }

                    Object oOldItem = m_lList[index];
                    m_lList[index] = value;
                    this.OnRemovedItem(oOldItem);
                    this.OnAddedItem(value);
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return m_lList.IsReadOnly;
                }
            }

            public bool IsFixedSize
            {
                get
                {
                    return m_lList.IsFixedSize;
                }
            }

            public void CopyTo(System.Array array, int arrayIndex)
            {
                m_lList.CopyTo(array, arrayIndex);
            }

            public bool IsSynchronized
            {
                get
                {
                    return m_lList.IsSynchronized;
                }
            }

            public Object SyncRoot
            {
                get
                {
                    return m_lList.SyncRoot;
                }
            }

            public int Count
            {
                get
                {
                    return m_lList.Count;
                }
            }

            /// <summary>
            /// Exposes only the non-generic enumerator, which is enough for foreach over object
            /// items.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return m_lList.GetEnumerator();
            }

        }
    }
}
