using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors;
using LORVETEC.Utils.GUI.Events;
using LORVETEC.Graphics.Win32;
using System.ComponentModel;

namespace LORVETEC.Utils.GUI.CommonControls
{
    /// <summary>
    /// The control holds a single inner list docked to fill it; most properties and events below
    /// pass straight through to that list, while editing, hit-testing, tooltips and the context
    /// menu are handled here.
    /// </summary>
    [DefaultEvent("SelectedIndexChanged")]
    [DefaultProperty("Items")]
    [Docking(DockingBehavior.Ask)]
    public class cEditableListView : UserControl
    {
        /// <summary>
        /// Inner list that reports paint and scroll messages as events and lets subscribers cancel
        /// a left-button double click before the ListView itself processes it.
        /// </summary>
        protected class cCustomListView : cListViewEx
        {
            /// <summary>
            /// Win32 message codes compared against Message.Msg in WndProc.
            /// </summary>
            private const int WM_PAINT = 0x000F;
            private const int WM_HSCROLL = 0x0114;
            private const int WM_VSCROLL = 0x0115;
            private const int WM_LBUTTONDBLCLK = 0x0203;

            /// <summary>
            /// OnScroll and OnPaint are raised with a null EventArgs, so handlers must not read
            /// their second argument.
            /// </summary>
            public event EventHandler OnScroll = null;
            public event EventHandler OnPaint = null;
            public event CancelMouseEventHandler MouseDoubleClickEx = null;

            /// <summary>
            /// Paint and scroll notifications are raised before base processing and never stop it;
            /// only the double-click message can be swallowed.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_PAINT && OnPaint != null)
                {
                    // Raised on every WM_PAINT, which the outer control uses to re-sync its
                    // context menu item visibility.
                    OnPaint(this, null);
                }
                if(m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL)
                {
                    if(OnScroll != null)
                    {
                        OnScroll(this, null);
                    }
                }

                // The double click is checked at the message level so that a cancel can keep the
                // ListView from ever seeing it.
                if (m.Msg == WM_LBUTTONDBLCLK)
                {
                    CancelMouseEventArgs e = CancelMouseEventArgs.FromMessage(ref m);
                    // When a handler sets Cancel, the method returns without calling base.WndProc,
                    // so the ListView does no processing for this double click.
                    if (OnMouseDoubleClickEx(e)) return;
                }

                base.WndProc(ref m);
            }

            protected override void OnMouseDoubleClick(MouseEventArgs e)
            {
                base.OnMouseDoubleClick(e);
            }

            /// <summary>
            /// Returns whatever Cancel holds after the handlers run; with no subscribers it returns
            /// the value the arguments were created with.
            /// </summary>
            protected virtual bool OnMouseDoubleClickEx(CancelMouseEventArgs e)
            {
                if (MouseDoubleClickEx != null)
                {
                    MouseDoubleClickEx(this, e);
                }
                return e.Cancel;
            }
        }

        /// <summary>
        /// Wraps a value together with optional display text and an image; editors store their
        /// value in one of these, and domain lists are lists of them.
        /// </summary>
        public class cValue
        {
            /// <summary>
            /// The casts to string and Image pick the intended overload of the four-argument
            /// constructor.
            /// </summary>
            public cValue(object oValue) : this((string)null, (Image)null, oValue) { }
            public cValue(string sForcedText, object oValue) : this(sForcedText, (Image)null, oValue) { }
            public cValue(Image oImage, object oValue) : this((string)null, oImage, oValue) { }
            public cValue(string sForcedText, Image oImage, object oValue)
            {
                m_sForcedText = sForcedText;
                m_oImage = oImage;
                m_oValue = oValue;
            }

            /// <summary>
            /// Text is resolved by priority: ForcedText, then the text set through this setter,
            /// then Value.ToString(), and finally NULL_TAG. For example, a wrapper holding 5 with
            /// no texts shows "5", while the same wrapper with ForcedText "Five" shows "Five".
            /// </summary>
            public string Text
            {
                get
                {
                    string sText = cEditableListView.NULL_TAG;
                    if (m_sForcedText != null)
                    {
                        sText = m_sForcedText;
                    }
                    else if (m_sText != null)
                    {
                        sText = m_sText;
                    }
                    else if (this.Value != null)
                    {
                        sText = this.Value.ToString();
                    }
                    return sText;
                }
                // The stored text only applies while ForcedText is null, since ForcedText is
                // checked first.
                set
                {
                    m_sText = value;
                }
            }
            public string ForcedText
            {
                get
                {
                    return m_sForcedText;
                }
                set
                {
                    m_sForcedText = value;
                }
            }
            public Image Image
            {
                get
                {
                    return m_oImage;
                }
                set
                {
                    m_oImage = value;
                }
            }
            public object Value
            {
                get
                {
                    return m_oValue;
                }
                set
                {
                    m_oValue = value;
                }
            }

            /// <summary>
            /// Returning Text makes any code that calls ToString on a wrapper show the same text as
            /// the Text property.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }

            /// <summary>
            /// Compares only the wrapped values; texts and images are ignored, so two wrappers with
            /// different captions but equal values are equal.
            /// </summary>
            public override bool Equals(object oObj)
            {
                cEditableListView.cValue oWrapper = oObj as cEditableListView.cValue;
                if (oWrapper == null) return false;

                // Null matches only null; a null on either side against a non-null value is
                // unequal.
                if (m_oValue == null)
                {
                    return oWrapper.Value == null;
                }

                if (oWrapper.Value == null)
                {
                    return false;
                }

                Type oMyType = m_oValue.GetType();
                Type oType = oWrapper.Value.GetType();

                // When the runtime types differ and this side is one of the listed numeric types,
                // both are converted to double. For example, a wrapper holding Int32 5 equals one
                // holding double 5.0, but a wrapper holding Int64 5 does not equal one holding
                // Int32 5, because Int64 is not listed and Int64.Equals rejects an Int32.
                if (oMyType != oType)
                {
                    if (
                        oMyType == typeof(Int32) ||
                        oMyType == typeof(UInt32) ||
                        oMyType == typeof(Int16) ||
                        oMyType == typeof(UInt16) ||
                        oMyType == typeof(byte) ||
                        oMyType == typeof(float) ||
                        oMyType == typeof(double)
                        )
                    {
                        double d1 = Convert.ToDouble(m_oValue);
                        double d2 = Convert.ToDouble(oWrapper.Value);

                        return d1.Equals(d2);
                    }
                }

                // Same types, or a first type outside the numeric list, fall back to the value's
                // own Equals.
                return this.Value.Equals(oWrapper.Value);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            private string m_sForcedText = null;
            private string m_sText = null;
            private Image m_oImage = null;
            private object m_oValue = null;
        }


        /// <summary>
        /// Text shown for a null value, both by cValue.Text and by the object editors' UpdateGUI.
        /// </summary>
        public const string NULL_TAG = "<Null>";
        /// <summary>
        /// Check and uncheck images drawn in column 0 by custom-drawn subitems when CheckBoxes is
        /// on, because owner drawing replaces the native check boxes.
        /// </summary>
        internal static Image g_oCheckImage = Properties.Resources.Check;
        internal static Image g_oUnCheckImage = Properties.Resources.Uncheck;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Runs the designer setup and then overrides some of its values: the designer sets
        /// MultiSelect to false, but the control always starts with MultiSelect true, clickable
        /// headers, grid lines and full-row selection.
        /// </summary>
        public cEditableListView()
        {
            InitializeComponent();

            // The designer items are copied before any menu is shown, because OnShowContextMenu
            // clears m_msContext.Items each time and rebuilds it from this list.
            foreach (ToolStripItem item in m_msContext.Items)
            {
                m_lOriginalContextMenuItems.Add(item);
            }

            m_lvList.MultiSelect = true;
            m_lvList.OwnerDraw = true;
            m_lvList.View = View.Details;
            m_lvList.HeaderStyle = ColumnHeaderStyle.Clickable;
            m_lvList.GridLines = true;
            m_lvList.FullRowSelect = true;
            // Reading Handle creates the inner list's native window if it does not exist yet.
            Win32.SetSafeWindowsStyles(m_lvList.Handle);

            // Setting base.Font bypasses this class's Font override, which would write the same
            // font back into the list.
            base.Font = m_lvList.Font;
            // Going through the overriding BackColor and ForeColor setters creates the solid
            // brushes used for drawing; the setters skip reassigning the list because the colours
            // already match.
            this.BackColor = m_lvList.BackColor;
            this.ForeColor = m_lvList.ForeColor;
            // Shows or hides the selection menu items to match MultiSelect, which is now true.
            RefreshGUI();
        }

        /// <summary>
        /// Disposing the components container disposes the context menu and the tooltip, which were
        /// created with it as their container.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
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
            this.m_lvList = new cCustomListView();
            this.m_msContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.m_miCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_miSelectionSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.m_miClearSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.m_miSwitchSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_msContext.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lvList
            // 
            this.m_lvList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvList.LabelWrap = false;
            this.m_lvList.Location = new System.Drawing.Point(0, 0);
            this.m_lvList.MultiSelect = false;
            this.m_lvList.Name = "m_lvList";
            this.m_lvList.OwnerDraw = true;
            this.m_lvList.Size = new System.Drawing.Size(150, 150);
            this.m_lvList.TabIndex = 0;
            this.m_lvList.UseCompatibleStateImageBehavior = false;
            this.m_lvList.View = System.Windows.Forms.View.Details;
            this.m_lvList.MouseDoubleClickEx += new LORVETEC.Utils.GUI.Events.CancelMouseEventHandler(this.m_lvList_MouseDoubleClickEx);
            this.m_lvList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_lvList_MouseClick);
            this.m_lvList.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.m_lvList_DrawItem);
            this.m_lvList.OnPaint += new System.EventHandler(this.m_lvList_OnPaint);
            this.m_lvList.OnScroll += new System.EventHandler(this.m_lvList_OnScroll);
            this.m_lvList.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.m_lvList_DrawSubItem);
            this.m_lvList.MouseEnter += new System.EventHandler(this.m_lvList_MouseEnter);
            this.m_lvList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_lvList_MouseMove);
            this.m_lvList.MouseLeave += new System.EventHandler(this.m_lvList_MouseLeave);
            this.m_lvList.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.m_lvList_DrawColumnHeader);
            this.m_lvList.MouseCaptureChanged += new System.EventHandler(this.m_lvList_MouseCaptureChanged);
            // 
            // m_msContext
            // 
            this.m_msContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_miEdit,
            this.m_miCopy,
            this.m_miSelectionSeparator,
            this.m_miSelectAll,
            this.m_miClearSelection,
            this.m_miSwitchSelection});
            this.m_msContext.Name = "m_msContext";
            this.m_msContext.Size = new System.Drawing.Size(169, 120);
            this.m_msContext.Text = "m_msContextMenu";
            // 
            // m_miEdit
            // 
            this.m_miEdit.Image = global::LORVETEC.Utils.GUI.Properties.Resources.EditSmall2;
            this.m_miEdit.Name = "m_miEdit";
            this.m_miEdit.Size = new System.Drawing.Size(168, 22);
            this.m_miEdit.Text = "Editar valor";
            this.m_miEdit.Click += new System.EventHandler(this.m_miEdit_Click);
            // 
            // m_miCopy
            // 
            this.m_miCopy.Image = global::LORVETEC.Utils.GUI.Properties.Resources.CopyHS;
            this.m_miCopy.Name = "m_miCopy";
            this.m_miCopy.Size = new System.Drawing.Size(168, 22);
            this.m_miCopy.Text = "Copiar";
            this.m_miCopy.Click += new System.EventHandler(this.m_miCopy_Click);
            // 
            // m_miSelectionSeparator
            // 
            this.m_miSelectionSeparator.Name = "m_miSelectionSeparator";
            this.m_miSelectionSeparator.Size = new System.Drawing.Size(165, 6);
            // 
            // m_miSelectAll
            // 
            this.m_miSelectAll.Image = global::LORVETEC.Utils.GUI.Properties.Resources.CheckAll2;
            this.m_miSelectAll.Name = "m_miSelectAll";
            this.m_miSelectAll.Size = new System.Drawing.Size(168, 22);
            this.m_miSelectAll.Text = "Seleccionar Todo";
            this.m_miSelectAll.Click += new System.EventHandler(this.m_miSelectAll_Click);
            // 
            // m_miClearSelection
            // 
            this.m_miClearSelection.Image = global::LORVETEC.Utils.GUI.Properties.Resources.CheckNone2;
            this.m_miClearSelection.Name = "m_miClearSelection";
            this.m_miClearSelection.Size = new System.Drawing.Size(168, 22);
            this.m_miClearSelection.Text = "Limpiar Selección";
            this.m_miClearSelection.Click += new System.EventHandler(this.m_miClearSelection_Click);
            // 
            // m_miSwitchSelection
            // 
            this.m_miSwitchSelection.Image = global::LORVETEC.Utils.GUI.Properties.Resources.CheckSwitch2;
            this.m_miSwitchSelection.Name = "m_miSwitchSelection";
            this.m_miSwitchSelection.Size = new System.Drawing.Size(168, 22);
            this.m_miSwitchSelection.Text = "Invertir Selección";
            this.m_miSwitchSelection.Click += new System.EventHandler(this.m_miSwitchSelection_Click);
            // 
            // m_ttToolTip
            // 
            this.m_ttToolTip.AutomaticDelay = 1000;
            this.m_ttToolTip.AutoPopDelay = 5000;
            this.m_ttToolTip.InitialDelay = 1000;
            this.m_ttToolTip.ReshowDelay = 500;
            this.m_ttToolTip.UseAnimation = false;
            this.m_ttToolTip.UseFading = false;
            // 
            // cEditableListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lvList);
            this.Name = "cEditableListView";
            this.m_msContext.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Location of the last right click in list coordinates; the Edit and Copy menu handlers
        /// run later, after the pointer may have moved, and hit-test this stored point instead.
        /// </summary>
        private Point m_oRightMouseClick = Point.Empty;
        /// <summary>
        /// Cursor the control falls back to when the hovered editor has no cursor of its own; the
        /// Cursor property setter updates it.
        /// </summary>
        private Cursor m_oCursor = Cursors.Default;
        /// <summary>
        /// Snapshot of the designer's menu items, re-added at the top of every context menu.
        /// </summary>
        private List<ToolStripItem> m_lOriginalContextMenuItems = new List<ToolStripItem>();

        /// <summary>
        /// Raised from oItemEditor_OnEditFinished whenever an editor finishes without the Cancel
        /// flag.
        /// </summary>
        public event SubItemDataChanged OnSubItemDataChanged;

        private void FireOnSubItemDataChanged(iItemEditor oEditor)
        {
            if (OnSubItemDataChanged != null)
            {
                OnSubItemDataChanged(oEditor);
            }
        }

        #region Events


        /// <summary>
        /// These events forward subscriptions to the inner list, so the sender seen by handlers is
        /// the inner list rather than this control.
        /// </summary>
        public event System.EventHandler SelectedIndexChanged
        {
            add { m_lvList.SelectedIndexChanged += value; }
            remove { m_lvList.SelectedIndexChanged -= value; }
        }

        public event ColumnClickEventHandler ColumnClick
        {
            add { m_lvList.ColumnClick += value; }
            remove { m_lvList.ColumnClick -= value; }
        }
        public event ColumnReorderedEventHandler ColumnReordered
        {
            add { m_lvList.ColumnReordered += value; }
            remove { m_lvList.ColumnReordered -= value; }
        }
        public event ColumnWidthChangedEventHandler ColumnWidthChanged
        {
            add { m_lvList.ColumnWidthChanged += value; }
            remove { m_lvList.ColumnWidthChanged -= value; }
        }
        public event ColumnWidthChangingEventHandler ColumnWidthChanging
        {
            add { m_lvList.ColumnWidthChanging += value; }
            remove { m_lvList.ColumnWidthChanging -= value; }
        }
        public event ItemCheckEventHandler ItemCheck
        {
            add { m_lvList.ItemCheck += value; }
            remove { m_lvList.ItemCheck -= value; }
        }
        public event ItemCheckedEventHandler ItemChecked
        {
            add { m_lvList.ItemChecked += value; }
            remove { m_lvList.ItemChecked -= value; }
        }

        /// <summary>
        /// Live event for context menu requests.
        /// [Sender] -> The editable list view.
        /// [oHitTestInfo] -> Mouse right click hit test information
        /// [lMenuItems] -> List of requested tool strip items to show on the context menu.
        /// </summary>
        public event ContextMenuEventHandler ShowContextMenu;
        /// <summary>
        /// Handlers add items to lMenuItems; the control appends them after the fixed items and any
        /// subitem items, separated by a separator.
        /// </summary>
        public delegate void ContextMenuEventHandler(object sender, ListViewHitTestInfo oHitTestInfo, List<ToolStripItem> lMenuItems);
        /// <summary>
        /// Signature of iItemEditor.OnEditFinished; the flags tell whether the edit was cancelled
        /// and whether editing should move on to the next subitem.
        /// </summary>
        public delegate void EditFinishedHandler(iItemEditor oEditor, eEditFinishedFlags oFlags);
        public delegate void SubItemDataChanged(iItemEditor oEditor);

        /// <summary>
        /// Rebuilds the shared menu in a fixed order: the original items, then the hit subitem's
        /// items, then the event handlers' items, each added group preceded by a separator. For
        /// example, a subitem supplying two items and a handler supplying one gives originals,
        /// separator, two items, separator, one item.
        /// </summary>
        protected virtual ContextMenuStrip OnShowContextMenu(ListViewHitTestInfo oHitTestInfo)
        {
            // Clearing first keeps items from a previous opening from piling up; the originals are
            // restored from m_lOriginalContextMenuItems below.
            m_msContext.Items.Clear();

            List<ToolStripItem> lItems = new List<ToolStripItem>();
            
            // Only a subitem whose Tag implements iSubItemContextMenu contributes items, and
            // GetContextMenuItems may return null, which is checked before use.
            iSubItemContextMenu item = null;
            if(oHitTestInfo.SubItem != null)
            {
                item = oHitTestInfo.SubItem.Tag as iSubItemContextMenu;
            }
            if (item != null)
            {
                lItems = item.GetContextMenuItems();
            }

            List<ToolStripItem> lMenuItems = new List<ToolStripItem>();
            if (ShowContextMenu != null)
            {
                // Handlers receive an empty list to fill; anything they add is shown only for this
                // opening.
                ShowContextMenu(this, oHitTestInfo, lMenuItems);
            }

            // The original items keep the visibility set elsewhere, by RefreshGUI for the
            // selection items and by the right-click handler for Edit.
            foreach (ToolStripItem oItem in m_lOriginalContextMenuItems)
            {
                m_msContext.Items.Add(oItem);
            }
            if (lItems != null && lItems.Count > 0)
            {
                m_msContext.Items.Add(new ToolStripSeparator());
                foreach (ToolStripItem oItem in lItems)
                {
                    m_msContext.Items.Add(oItem);
                }
            }
            if (lMenuItems != null && lMenuItems.Count > 0)
            {
                m_msContext.Items.Add(new ToolStripSeparator());
                foreach (ToolStripItem oItem in lMenuItems)
                {
                    m_msContext.Items.Add(oItem);
                }
            }

            // The same ContextMenuStrip instance is returned every time; only its contents change.
            return m_msContext;
        }

        public event System.Windows.Forms.ItemDragEventHandler ItemDrag
        {
            add { m_lvList.ItemDrag += value; }
            remove { m_lvList.ItemDrag -= value; }
        }
        public event System.EventHandler SortingChanged
        {
            add { m_lvList.SortingChanged += value; }
            remove { m_lvList.SortingChanged -= value; }
        }
        
        #endregion


        #region Properties

        /// <summary>
        /// Protected so derived controls can reach the inner list with its extra events.
        /// </summary>
        protected cCustomListView m_lvList;
        private ContextMenuStrip m_msContext;
        private ToolStripMenuItem m_miEdit;
        private ToolTip m_ttToolTip;
        private ToolStripMenuItem m_miCopy;
        private ToolStripSeparator m_miSelectionSeparator;
        private ToolStripMenuItem m_miSelectAll;
        private ToolStripMenuItem m_miClearSelection;
        private ToolStripMenuItem m_miSwitchSelection;

        /// <summary>
        /// The DefaultValue attributes on these pass-through properties match the values the
        /// constructor assigns to the inner list.
        /// </summary>
        [DefaultValue(ColumnHeaderStyle.Clickable)]
        public ColumnHeaderStyle HeaderStyle
        {
            get { return m_lvList.HeaderStyle; }
            set { m_lvList.HeaderStyle = value; }
        }

        [DefaultValue(true)]
        public bool GridLines
        {
            get { return m_lvList.GridLines; }
            set { m_lvList.GridLines = value; }
        }

        [DefaultValue(true)]
        public bool FullRowSelect
        {
            get { return m_lvList.FullRowSelect; }
            set { m_lvList.FullRowSelect = value; }
        }

        [DefaultValue(true)]
        public bool HideSelection
        {
            get { return m_lvList.HideSelection; }
            set { m_lvList.HideSelection = value; }
        }

        /// <summary>
        /// Maps to the inner list's SmallImageList, which custom-drawn column 0 also uses when a
        /// subitem has no image of its own.
        /// </summary>
        [DefaultValue(null)]
        public ImageList ImageList
        {
            get { return m_lvList.SmallImageList; }
            set { m_lvList.SmallImageList = value; }
        }

        /// <summary>
        /// Rebuilt by the ForeColor and BackColor setters; object editors use ForeColorBrush as
        /// their fallback text brush.
        /// </summary>
        private Brush m_oForeColorBrush;
        private Brush m_oBackColorBrush;
        /// <summary>
        /// Control-wide read-only switch; editors combine it with their own flag in
        /// EffectiveReadOnly, so setting it blocks every editor from starting.
        /// </summary>
        private bool m_bReadOnly = false;
        /// <summary>
        /// Chooses whether a single left click or a double click starts editing.
        /// </summary>
        private eEditMode m_oEditMode = eEditMode.Click;

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return m_bReadOnly; }
            set { m_bReadOnly = value; }
        }

        [DefaultValue(eEditMode.Click)]
        public eEditMode EditMode
        {
            get { return m_oEditMode; }
            set { m_oEditMode = value; }
        }

        /// <summary>
        /// Exposed with content serialization so the designer edits the inner list's columns
        /// directly.
        /// </summary>
        [Localizable(true)]
        [MergableProperty(false)]
        [Editor("System.Windows.Forms.Design.ColumnHeaderCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListView.ColumnHeaderCollection Columns
        {
            get { return m_lvList.Columns; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        [MergableProperty(false)]
        [Editor("System.Windows.Forms.Design.ListViewItemCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public virtual ListView.ListViewItemCollection Items
        {
            get { return m_lvList.Items; }
        }

        /// <summary>
        /// Keeps the outer and inner fonts equal; editors draw with the outer control's Font.
        /// </summary>
        [Localizable(true)]
        [AmbientValue("")]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                m_lvList.Font = value;
            }
        }

        /// <summary>
        /// Each set creates a new brush; the inner list is only updated when its colour differs.
        /// </summary>
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                m_oForeColorBrush = new SolidBrush(value);

                if (m_lvList.ForeColor != value)
                {
                    m_lvList.ForeColor = value;
                }
            }
        }
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                m_oBackColorBrush = new SolidBrush(value);

                if (m_lvList.BackColor != value)
                {
                    m_lvList.BackColor = value;
                }
            }
        }

        /// <summary>
        /// Fallback text brush for custom-drawn subitems whose own fore brush is null.
        /// </summary>
        public Brush ForeColorBrush
        {
            get { return m_oForeColorBrush; }
        }
        public Brush BackColorBrush
        {
            get { return m_oBackColorBrush; }
        }

        #region ListViewEx Inherited Properties

        /// <summary>
        /// Pass-throughs to the spring-column behaviour implemented by cListViewEx.
        /// </summary>
        [DefaultValue(cListViewEx.eColumnSpringMode.None)]
        public cListViewEx.eColumnSpringMode ColumnSpringMode
        {
            get { return m_lvList.ColumnSpringMode; }
            set { m_lvList.ColumnSpringMode = value; }
        }
        [DefaultValue(-1)]
        public int ColumnSpringIndex
        {
            get { return m_lvList.ColumnSpringIndex; }
            set { m_lvList.ColumnSpringIndex = value; }
        }
        [DefaultValue(false)]
        public bool GridLinesColumnResize
        {
            // ListView here is this control's ListView property, so the value is read from and
            // written to the inner list.
            get { return ListView.GridLinesColumnResize; }
            set { ListView.GridLinesColumnResize = value; }
        }

        #endregion


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListView.SelectedIndexCollection SelectedIndices
        {
            get { return m_lvList.SelectedIndices; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListView.SelectedListViewItemCollection SelectedItems
        {
            get { return m_lvList.SelectedItems; }
        }

        /// <summary>
        /// Changing MultiSelect re-runs RefreshGUI so the selection menu items appear only in
        /// multi-select mode.
        /// </summary>
        [DefaultValue(true)]
        public bool MultiSelect
        {
            get { return m_lvList.MultiSelect; }
            set
            {
                m_lvList.MultiSelect = value;
                RefreshGUI();
            }
        }
        
        [DefaultValue(false)]
        public bool CheckBoxes
        {
            get { return m_lvList.CheckBoxes; }
            set { m_lvList.CheckBoxes = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListView.CheckedIndexCollection CheckedIndices
        {
            get { return m_lvList.CheckedIndices; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListView.CheckedListViewItemCollection CheckedItems
        {
            get { return m_lvList.CheckedItems; }
        }

        /// <summary>
        /// Pass-through to the inner list's comparer used for sorting.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public cListViewEx.cComparer Comparer
        {
            get { return m_lvList.Comparer; }
            set { m_lvList.Comparer = value; }
        }

        [DefaultValue(SortOrder.None)]
        public virtual SortOrder Sorting
        {
            get { return m_lvList.Sorting; }
            set { m_lvList.Sorting = value; }
        }

        /// <summary>
        /// Maps to the tooltip's Active flag; MouseMove skips all tooltip updates while it is
        /// false.
        /// </summary>
        [DefaultValue(true)]
        public bool ToolTipEnabled
        {
            get { return m_ttToolTip.Active; }
            set { m_ttToolTip.Active = value; }
        }

        #region Internal controls' properties

        /// <summary>
        /// Gives access to the inner list typed as cListViewEx; editors reach the native ListView
        /// through it.
        /// </summary>
        public cListViewEx ListView
        {
            get { return m_lvList; }
        }

        #endregion
        /// <summary>
        /// In design mode the stored cursor is returned; at run time the base cursor is returned,
        /// which MouseMove keeps replacing with the hovered editor's cursor.
        /// </summary>
        [AmbientValue("")]
        public override Cursor Cursor
        {
            get { return this.DesignMode ? m_oCursor : base.Cursor; }

            // Setting stores the fallback cursor used whenever the hovered editor has no cursor.
            set 
            { 
                m_oCursor = value;
                base.Cursor = m_oCursor;
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Attaches a new cStandardItemEditor through the generic overload.
        /// </summary>
        public iItemEditor SetSubItemEditor(int itemIndex, int subitemIndex)
        {
            return this.SetSubItemEditor<cStandardItemEditor>(itemIndex, subitemIndex, new cStandardItemEditor());
        }
        /// <summary>
        /// The item and subitem indexers throw for indexes outside the list or the row. A null
        /// editor detaches the current one; a non-null editor is initialized against this control
        /// and subscribed to.
        /// </summary>
        public iItemEditor SetSubItemEditor(int itemIndex, int subitemIndex, iItemEditor oEditor)
        {
            ListViewItem         oListViewItem = m_lvList.Items[itemIndex];
            ListViewItem.ListViewSubItem oSubitem     = oListViewItem.SubItems[subitemIndex];

            if (oEditor ==  null)
            {
                // Removal only applies to a Tag that is an iItemEditor; any other Tag object is
                // simply replaced with null.
                iItemEditor oOldEditor = oSubitem.Tag as iItemEditor;
                if (oOldEditor != null)
                {
                    oOldEditor.Destroy();
                    // Removing a freshly created delegate works because delegate removal matches
                    // on target and method, not on instance.
                    oOldEditor.OnEditFinished -= new EditFinishedHandler(oItemEditor_OnEditFinished);
                    oOldEditor = null;
                }
                oSubitem.Tag = null;
            }
            else
            {
                // cItemEditorBase.Initialize stores the editor in the subitem's Tag, which is how
                // hit-testing, drawing and GetSubItemValue find it later.
                oEditor.Initialize(this, itemIndex, subitemIndex);
                oEditor.OnEditFinished += new EditFinishedHandler(oItemEditor_OnEditFinished);
            }

            // Returns the editor passed in, which is null after a removal.
            return oEditor;
        }
        public T SetSubItemEditor<T>(int itemIndex, int subitemIndex, T oEditor) where T : class, iItemEditor
        {
            // The cast back to T succeeds because the non-generic overload returns the same object
            // it received.
            return this.SetSubItemEditor(itemIndex, subitemIndex, (iItemEditor)oEditor) as T;
        }

        /// <summary>
        /// Returns null when the subitem's Tag is empty or holds something other than an editor.
        /// </summary>
        public iItemEditor GetSubItemEditor(int itemIndex, int subitemIndex)
        {
            ListViewItem         oListViewItem = m_lvList.Items[itemIndex];
            ListViewItem.ListViewSubItem oSubitem     = oListViewItem.SubItems[subitemIndex];

            return oSubitem.Tag as iItemEditor;
        }

        /// <summary>
        /// Returns the typed value when the subitem has an object editor and the displayed text
        /// otherwise. For example, a cell showing "12" with an Int32 object editor returns a boxed
        /// 12, while the same cell without an editor returns the string "12".
        /// </summary>
        public object GetSubItemValue(int itemIndex, int subitemIndex)
        {
            ListViewItem         oListViewItem = m_lvList.Items[itemIndex];
            ListViewItem.ListViewSubItem oSubitem = oListViewItem.SubItems[subitemIndex];

            object oValue = oSubitem.Text;

            iItemObjectEditor oEditor = oSubitem.Tag as iItemObjectEditor;
            if(oEditor != null)
            {
                oValue = oEditor.Value;
            }

            return oValue;
        }


        #region ListViewExMethods

        /// <summary>
        /// Resizes all columns based on some criteria (@see System.Windows.Forms.ColumnHeaderAutoResizeStyle)
        /// </summary>
        /// <param name="oStyle">Resize criteria</param>
        public void AutoResizeColumns(System.Windows.Forms.ColumnHeaderAutoResizeStyle oStyle)
        {
            this.m_lvList.AutoResizeColumns(oStyle);
        }

        /// <summary>
        /// Resizes a given column based on a given criteria
        /// </summary>
        /// <param name="nColumnIndex">The column to resize</param>
        /// <param name="oStyle">Resize criteria</param>
        public void AutoResizeColumn(int nColumnIndex, System.Windows.Forms.ColumnHeaderAutoResizeStyle oStyle)
        {
            this.m_lvList.AutoResizeColumn(nColumnIndex, oStyle);
        }

        /// <summary>
        /// Resizes a given column based on a given criteria
        /// </summary>
        /// <param name="nColumnIndex">The column to resize</param>
        /// <param name="oStyle">Resize criteria</param>
        public void AutoResizeColumn(int nColumnIndex, cEditableListView.ColumnHeaderAutoResizeStyle oStyle)
        {
            // The first three members of this enum have the same numbers as the system
            // ColumnHeaderAutoResizeStyle (None 0, HeaderSize 1, ColumnContent 2), so values below
            // 3 are cast across; ColumnSpring (3) takes the other branch.
            Int64 nSystemStyle = (Int64)oStyle;
            if (nSystemStyle < 3)
            {
                this.AutoResizeColumn(nColumnIndex, (System.Windows.Forms.ColumnHeaderAutoResizeStyle)oStyle);
            }
            else
            {
                // The current spring settings are saved so they can be put back after the column
                // has been switched to single-column spring mode.
                int nSpringIndex = m_lvList.ColumnSpringIndex;
                cListViewEx.eColumnSpringMode oSpringMode = m_lvList.ColumnSpringMode;

                m_lvList.ColumnSpringIndex = nColumnIndex;
                m_lvList.ColumnSpringMode = cListViewEx.eColumnSpringMode.SingleColumn;

                // Restores the caller's spring index and mode.
                m_lvList.ColumnSpringIndex = nSpringIndex;
                m_lvList.ColumnSpringMode = oSpringMode;

            }
        }

        /// <summary>
        /// Gets the next text available for a new item based on the passed text
        /// </summary>
        /// <param name="baseText">The base text for a new item</param>
        /// <returns>The next possible text base on the baseText parameter</returns>
        /// <example>If there is already a column with the Text "Column", GetNextNewItemText("Column") will return "Column (1)"; otherwise, it will return "Column"</example>
        /// <example>If there is already a column with the Text "Column" and another with "Column (1)", GetNextNewItemText("Column") will return "Column (2)"; otherwise, it will return "Column"</example>
        public string GetNextNewItemText(string baseText)
        {
            // The naming scheme is implemented by cListViewEx.
            return m_lvList.GetNextNewItemText(baseText);
        }

        /// <summary>
        /// Supresses the repaint of the listview when modifying
        /// </summary>
        public void BeginUpdate()
        {
            // Must be paired with EndUpdate; the calls go straight to the inner list.
            this.m_lvList.BeginUpdate();
        }

        /// <summary>
        /// Continue normal behaviour of the listview after BeginUpdate has been called
        /// </summary>
        public void EndUpdate()
        {
            this.m_lvList.EndUpdate();
        }

        #endregion

        /// <summary>
        /// Handler for every editor attached through SetSubItemEditor. The two flags act
        /// independently: Cancel only suppresses OnSubItemDataChanged, and EditNext still moves on
        /// even when combined with Cancel.
        /// </summary>
        private void oItemEditor_OnEditFinished(iItemEditor oEditor, eEditFinishedFlags oFlags)
        {
            if (!SystemUtils.HasFlag(oFlags, eEditFinishedFlags.Cancel))
            {
                FireOnSubItemDataChanged(oEditor);
            }

            // Edit next
            if (SystemUtils.HasFlag(oFlags, eEditFinishedFlags.EditNext))
            {
                // The row index is read from the editor, which takes it from its item's current
                // Index, so it stays correct after the list is re-sorted.
                int itemIndex = oEditor.ListViewItemIndex;


                // Scans the subitems to the right of the finished one, up to the last column. For
                // example, finishing subitem 1 in a four-column list checks subitems 2 and then 3
                // and starts the first one that has an editor not marked read-only.
                for (int i = oEditor.ListViewSubItemIndex + 1, count = this.Columns.Count; i <= count - 1; i++)
                {
                    // Each row is expected to hold a subitem for every column; the SubItems
                    // indexer throws for an index the row does not have.
                    ListViewItem.ListViewSubItem oSubItem = this.Items[itemIndex].SubItems[i];
                    if (oSubItem != null)
                    {
                        iItemEditor oNextEditor = oSubItem.Tag as iItemEditor;
                        if (oNextEditor != null)
                        {
                            // Only the editor's own ReadOnly flag is checked here; StartEditing
                            // itself also honours the control-wide ReadOnly and returns without
                            // editing.
                            if (!oNextEditor.ReadOnly)
                            {
                                oNextEditor.StartEditing();
                                return;
                            }
                        }
                    }
                }
            }

        }

        #region Standard Envents

        /// <summary>
        /// Headers are drawn by the system even though OwnerDraw is on.
        /// </summary>
        private void m_lvList_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Whole-row drawing is turned off so that each cell is painted by DrawSubItem.
        /// </summary>
        private void m_lvList_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = false;
        }

        /// <summary>
        /// Subitems whose Tag implements iSubItemRenderer paint themselves; all others use the
        /// default drawing.
        /// </summary>
        private void m_lvList_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            iSubItemRenderer oRenderer = e.SubItem.Tag as iSubItemRenderer;
            if (oRenderer == null)
            {
                e.DrawDefault = true;
                return;
            }

            // Passed by ref so the renderer can set DrawDefault on the same argument object.
            oRenderer.DrawSubItem(ref e);
        }

        private void m_lvList_OnScroll(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on every paint message, keeping the selection menu items in line with MultiSelect.
        /// </summary>
        private void m_lvList_OnPaint(object sender, EventArgs e)
        {
            RefreshGUI();
        }

        #region Mouse events

        /// <summary>
        /// Order of handling: the editor's own MouseClick hook may cancel everything, then a left
        /// click can start editing, then a right click opens the context menu.
        /// </summary>
        private void m_lvList_MouseClick(object sender, MouseEventArgs e)
        {
            // Null unless the click hit the label part of a subitem whose Tag is an editor.
            iItemEditor oHitEditor = HitTest(e.X, e.Y);

            // ISubItemMouseEvents::MouseClick
            iSubItemMouseEvents oHitEditor_iSubItemMouseEvents = oHitEditor as iSubItemMouseEvents;
            if (oHitEditor_iSubItemMouseEvents != null)
            {
                CancelMouseEventArgs e_CancelEvent = new CancelMouseEventArgs(e);
                oHitEditor_iSubItemMouseEvents.MouseClick(e_CancelEvent);
                // A cancelled click skips both editing and the context menu.
                if (e_CancelEvent.Cancel) return;
            }

            //Start editing on click
            if (oHitEditor != null && 
                e.Button == MouseButtons.Left &&
                this.m_oEditMode == eEditMode.Click)
            {
                // Without multi-select any left click edits; with multi-select, a click while
                // Shift or Control is held only changes the selection.
                if((!m_lvList.MultiSelect) ||
                    (m_lvList.MultiSelect && 
                     (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0))  //If multiselect, editing but not with "control" pressed
                {
                    oHitEditor.StartEditing();
                }
            }

            // Right Click
            if (e.Button == MouseButtons.Right)
            {
                // A separate cell hit test is used because the menu is also built for cells
                // without editors.
                ListViewHitTestInfo oCellHitTest = m_lvList.HitTest(e.X, e.Y);

                m_oRightMouseClick = e.Location;

                // Edit is shown only over an editor and enabled only when that editor's own
                // ReadOnly flag is false.
                m_miEdit.Visible = (oHitEditor != null);
                m_miEdit.Enabled = (oHitEditor != null && !oHitEditor.ReadOnly);
                ContextMenuStrip msMenu = this.OnShowContextMenu(oCellHitTest);
                // The list is docked to fill this control at (0, 0), so list coordinates can be
                // converted with this control's PointToScreen.
                msMenu.Show(this.PointToScreen(e.Location));
            }
        }

        /// <summary>
        /// Called from the inner list's WndProc before the ListView processes the double click;
        /// setting e.Cancel swallows the message there.
        /// </summary>
        private void m_lvList_MouseDoubleClickEx(object sender, CancelMouseEventArgs e)
        {
            iItemEditor oHitEditor = HitTest(e.X, e.Y);

            // ISubItemMouseEvents::MouseDoubleClick
            iSubItemMouseEvents oHitEditor_iSubItemMouseEvents = oHitEditor as iSubItemMouseEvents;
            if (oHitEditor_iSubItemMouseEvents != null)
            {
                CancelMouseEventArgs e_CancelEvent = new CancelMouseEventArgs(e);
                oHitEditor_iSubItemMouseEvents.MouseDoubleClick(e_CancelEvent);
                // The editor's hook can cancel before any editing starts; that cancel does not set
                // e.Cancel, so the ListView still processes the message.
                if (e_CancelEvent.Cancel) return;
            }

            // Over any editor the double click is consumed, even in Click mode, so the ListView
            // does not act on it; elsewhere it is passed through unchanged.
            if (oHitEditor != null)
            {
                if (m_oEditMode == eEditMode.DoubleClick)
                {
                    oHitEditor.StartEditing();
                }

                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// Editor currently under the pointer, kept so that each MouseEnter is followed by exactly
        /// one MouseLeave.
        /// </summary>
        private iSubItemMouseEvents m_piCursorOverEditor = null;
        /// <summary>
        /// Works together with MouseEnter, which captures the mouse so that move messages keep
        /// arriving after the pointer leaves the list.
        /// </summary>
        private void m_lvList_MouseMove(object sender, MouseEventArgs e)
        {
            // The capture is released once the pointer is outside the list.
            if (m_lvList.Capture && e.Button == MouseButtons.None && !m_lvList.ClientRectangle.Contains(e.Location))
            {
                // A move outside the list with no button pressed is treated as leaving: capture is
                // released and the hovered editor gets its MouseLeave.
                m_lvList_MouseLeave(sender, EventArgs.Empty);
                return;
            }

            iItemEditor oHitEditor = null;

            ListViewHitTestInfo oCellHitTest = m_lvList.HitTest(e.X, e.Y);
            // Same test as HitTest; it is repeated inline because the hit-test result is reused
            // below for the tooltip text.
            if(
                (oCellHitTest != null) && 
                (oCellHitTest.SubItem != null) && 
                (oCellHitTest.Location & ListViewHitTestLocations.Label) != 0)
            {
                oHitEditor = (oCellHitTest.SubItem.Tag as iItemEditor);
            }

            iSubItemMouseEvents oHitEditor_iSubItemMouseEvents = (oHitEditor as iSubItemMouseEvents);
            // On a change of hovered editor the old one gets MouseLeave before the new one gets
            // MouseEnter. Moving from editor A onto a plain cell calls A.MouseLeave and clears the
            // tracker.
            if(oHitEditor_iSubItemMouseEvents != m_piCursorOverEditor)
            {
                // Transition
                if (m_piCursorOverEditor != null)
                {
                    m_piCursorOverEditor.MouseLeave();
                }

                m_piCursorOverEditor = oHitEditor_iSubItemMouseEvents;

                if(m_piCursorOverEditor != null)
                {
                    m_piCursorOverEditor.MouseEnter();
                }
            }

            if (oHitEditor_iSubItemMouseEvents != null)
            {
                CancelMouseEventArgs oEvent = new CancelMouseEventArgs(e);
                oHitEditor_iSubItemMouseEvents.MouseMove(oEvent);
                // A cancelled move leaves the tooltip and the cursor as they were.
                if(oEvent.Cancel)
                {
                    // No Tooltip, no cursor change
                    return;
                }
            }

            // Tooltip text priority: the editor's ToolTip, then the subitem text, then the item's
            // ToolTipText, falling back to the item text when that is empty; over empty space the
            // text is empty.
            if (this.ToolTipEnabled)
            {
                String msTip = "";
                if (oHitEditor != null)
                {
                    msTip = oHitEditor.ToolTip;
                }
                else if (oCellHitTest.SubItem != null)
                {
                    msTip = oCellHitTest.SubItem.Text;
                }
                else if (oCellHitTest.Item != null)
                {
                    if (String.IsNullOrEmpty(oCellHitTest.Item.ToolTipText))
                    {
                        msTip = oCellHitTest.Item.Text;
                    }
                    else
                    {
                        msTip = oCellHitTest.Item.ToolTipText;
                    }
                }
                // Resetting only when the text changes keeps the same tip from being hidden and
                // re-armed on every mouse move.
                if (m_ttToolTip.GetToolTip(m_lvList) != msTip)
                {
                    // Text changed, refresh tooltip
                    try
                    {
                        // Any exception from Hide is ignored so that the new text is still set.
                        m_ttToolTip.Hide(m_lvList);
                    }
                    catch { }

                    m_ttToolTip.SetToolTip(m_lvList, msTip);
                }


            }

            //Cursors
            Cursor oCursor = null;
            // The hovered editor's cursor wins; a null cursor falls back to the stored one.
            if (oHitEditor != null)
            {
                oCursor = oHitEditor.Cursor;
            }
            if (oCursor == null)
            {
                oCursor = m_oCursor;
            }
            // Assigned through base.Cursor so that the Cursor override does not overwrite the
            // stored fallback m_oCursor.
            base.Cursor = oCursor;
        }

        private void m_lvList_MouseEnter(object sender, EventArgs e)
        {
            // Capture is what makes MouseMove see the pointer leaving the list.
            m_lvList.Capture = true;
        }

        /// <summary>
        /// Also called from MouseMove when the pointer has left the captured list.
        /// </summary>
        private void m_lvList_MouseLeave(object sender, EventArgs e)
        {
            m_lvList.Capture = false;

            if (!m_lvList.Capture)
            {
                // The hovered editor is told the pointer has left, and tracking restarts from
                // null.
                if (m_piCursorOverEditor != null)
                {
                    m_piCursorOverEditor.MouseLeave();
                }
                m_piCursorOverEditor = null;
            }
        }

        private void m_lvList_MouseCaptureChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns an editor only when the point lies on the label part of a subitem whose Tag is
        /// an iItemEditor; icons, empty space and plain cells give null.
        /// </summary>
        private iItemEditor HitTest(int nMouseX, int nMouseY)
        {
            iItemEditor oEditor = null;

            ListViewHitTestInfo oCellHitTest = m_lvList.HitTest(nMouseX, nMouseY);
            if(oCellHitTest != null && 
                oCellHitTest.SubItem != null &&
                (oCellHitTest.Location & ListViewHitTestLocations.Label) != 0)
            {
                oEditor = oCellHitTest.SubItem.Tag as iItemEditor;
            }

            return oEditor;
        }



        #endregion

        #region Context Menu Events

        private void m_miEdit_Click(object sender, EventArgs e)
        {
            // Uses the stored right-click point, since the menu click arrives after the pointer
            // has moved to the menu.
            iItemEditor oEditor = HitTest(m_oRightMouseClick.X, m_oRightMouseClick.Y);

            if (oEditor != null)
            {
                oEditor.StartEditing();
            }
        }
        private void m_miCopy_Click(object sender, EventArgs e)
        {
            // Hit-tests the stored right-click point rather than the current mouse position.
            ListViewHitTestInfo oHitTestInfo = m_lvList.HitTest(m_oRightMouseClick.X, m_oRightMouseClick.Y);

            // Subitem text        
            string msCopyText = null;
            // Subitem text is preferred; the item text is used only when no subitem was hit, and
            // nothing is copied when neither was.
            if (oHitTestInfo.SubItem != null)
            {
                msCopyText = oHitTestInfo.SubItem.Text;
            }
            // Item text        
            else if (oHitTestInfo.Item != null)
            {
                msCopyText = oHitTestInfo.Item.Text;
            }
            
            if (msCopyText != null)
            {
                Clipboard.SetText(msCopyText);
            }
        }


        private void m_miSelectAll_Click(object sender, EventArgs e)
        {
            // BeginUpdate and EndUpdate batch the repaint of all selection changes.
            m_lvList.BeginUpdate();
            foreach (ListViewItem oItem in m_lvList.Items)
            {
                oItem.Selected = true;
            }
            m_lvList.EndUpdate();
        }
        private void m_miClearSelection_Click(object sender, EventArgs e)
        {
            m_lvList.BeginUpdate();
            m_lvList.SelectedItems.Clear();
            m_lvList.EndUpdate();
        }
        /// <summary>
        /// Flips each item's selection; with no items selected, this selects every item.
        /// </summary>
        private void m_miSwitchSelection_Click(object sender, EventArgs e)
        {
            m_lvList.BeginUpdate();
            foreach (ListViewItem oItem in m_lvList.Items)
            {
                oItem.Selected = !oItem.Selected;
            }
            m_lvList.EndUpdate();
        }
        #endregion
        #endregion

        /// <summary>
        /// The separator and the three selection items make sense only in multi-select mode, so all
        /// four follow MultiSelect.
        /// </summary>
        private void RefreshGUI()
        {
            m_miSelectionSeparator.Visible = m_lvList.MultiSelect;
            m_miClearSelection.Visible = m_lvList.MultiSelect;
            m_miSelectAll.Visible = m_lvList.MultiSelect;
            m_miSwitchSelection.Visible = m_lvList.MultiSelect;
        }

        #endregion

        /// <summary>
        /// Kept numerically aligned with the system enum for its first three members;
        /// AutoResizeColumn relies on that when it casts values below 3.
        /// </summary>
        public enum ColumnHeaderAutoResizeStyle
        {
            None,
            HeaderSize,
            ColumnContent,
            ColumnSpring
        }

        public enum eNullValueMode
        {
            /// <summary>
            /// Null values are not allowed.
            /// Trying to set a null value throws an exception.
            /// </summary>
            None,

            /// <summary>
            /// Null values will be equals to <c>null</c>
            /// </summary>
            Null,

            /// <summary>
            /// Null values will be equals to <c>System.DBNull.Value</c>
            /// </summary>
            DBNull
        }

        /// <summary>
        /// Read by the click and double-click handlers to decide which gesture calls StartEditing.
        /// </summary>
        public enum eEditMode
        {
            Click,
            DoubleClick
        }

        /// <summary>
        /// Values combine as bits; Tab in the simple editor sends EditNext, Escape sends Cancel.
        /// </summary>
        [Flags]
        public enum eEditFinishedFlags
        {
            None = 0x0,
            Cancel = 0x1,
            EditNext = 0x2
        }

        /// <summary>
        /// Contract for cell editors: Initialize binds the editor to one cell, StartEditing and
        /// StopEditing bracket an edit, and OnEditFinished reports the end of an edit to the
        /// control.
        /// </summary>
        public interface iItemEditor
        {
            void Initialize(cEditableListView lvListView, int itemIndex, int subitemIndex);
            void Destroy();

            void StartEditing();
            void StopEditing(eEditFinishedFlags eFlags);
            bool IsEditing { get; }
            /// <summary>
            /// The control subscribes to this in SetSubItemEditor and unsubscribes when the editor
            /// is removed.
            /// </summary>
            event EditFinishedHandler OnEditFinished;

            bool ReadOnly { get; set; }

            cEditableListView ListView { get; }
            ListViewItem ListViewItem { get; }
            ListViewItem.ListViewSubItem ListViewSubItem { get; }
            Int32 ListViewItemIndex { get; }
            Int32 ListViewSubItemIndex { get; }

            string ToolTip { get; set; }
            Cursor Cursor { get; set; }
        }

        /// <summary>
        /// Implemented by the domain editor base; SetDomain wraps raw values into cValue entries.
        /// </summary>
        public interface iDomainValues
        {
            List<cEditableListView.cValue> Domain { get; set; }
            void SetDomain(List<object> lDomain);
        }

        /// <summary>
        /// Editor that holds a typed value; GetSubItemValue returns Value for subitems carrying one
        /// of these.
        /// </summary>
        public interface iItemObjectEditor : iItemEditor
        {
            object Value { get; set; }
            cValue ValueWrapper { get; set; }

            System.Type DataType { get; set; }
            eNullValueMode NullValueMode { get; set; }
            /// <summary>
            /// Value used in place of null or DBNull according to NullValueMode.
            /// </summary>
            object NullValue { get; }
        }

        /// <summary>
        /// Allows a subitem to show a context menu that will be appended to the [cEditableListView]'s context menu.
        /// </summary>
        public interface iSubItemContextMenu
        {
            /// <summary>
            /// Called each time a context menu opens over this subitem; the returned items are
            /// appended after a separator, and null means no extra items.
            /// </summary>
            List<ToolStripItem> GetContextMenuItems();
        }

        /// <summary>
        /// Hooks the control calls for the editor under the pointer; setting Cancel in the
        /// arguments stops the control's own handling of that click, double click or move.
        /// </summary>
        public interface iSubItemMouseEvents
        {
            void MouseMove(CancelMouseEventArgs e);

            void MouseClick(CancelMouseEventArgs e);
            void MouseDoubleClick(CancelMouseEventArgs e);
            void MouseEnter();
            void MouseLeave();
        }

        /// <summary>
        /// Subitem that implements this interface will be responsible of drawing.
        /// </summary>
        public interface iSubItemRenderer
        {
            /// <summary>
            /// Called only for subitems whose Tag implements this interface; other subitems are
            /// drawn by default.
            /// </summary>
            void DrawSubItem(ref DrawListViewSubItemEventArgs e);
        }



        /// <summary>
        /// Common editor state: the owning control, the bound item and subitem, read-only and
        /// colour settings applied to the subitem, and the editing flag that controls when
        /// OnEditFinished is raised.
        /// </summary>
        public abstract class cItemEditorBase : iItemEditor
        {
            public cItemEditorBase()
            {
            }

            // Implements iItemEditor
            public virtual void Initialize(cEditableListView lvListView, int itemIndex, int subitemIndex)
            {
                m_lvListView = lvListView;

                // The index is resolved through the inner list, so an index out of range throws
                // here.
                m_oListViewItem = m_lvListView.ListView.Items[itemIndex];
                m_oListViewSubItem = m_oListViewItem.SubItems[subitemIndex];
                // The ReadOnly setter colours the subitem only once a subitem is known, so
                // assigning the property to itself now applies the matching fore colour.
                this.ReadOnly = ReadOnly;

                // Applies the stored background colour, which may have been set before the editor
                // was bound.
                this.m_oListViewSubItem.BackColor = m_oBackColor;

                // The subitem index is stored as a number, while the item index is read live from
                // the item, so re-sorting rows keeps ListViewItemIndex correct.
                m_nSubitemIndex = subitemIndex;

                // Storing the editor in Tag is what lets the control find it when hit-testing,
                // drawing and reading values.
                m_oListViewSubItem.Tag = this;
            }

            /// <summary>
            /// Called by SetSubItemEditor when the editor is removed; the base version does
            /// nothing.
            /// </summary>
            public virtual void Destroy()
            {

            }

            /// <summary>
            /// Only sets the editing flag; derived editors show their UI and call this so that a
            /// later StopEditing raises OnEditFinished.
            /// </summary>
            public virtual void StartEditing()
            {
                if (EffectiveReadOnly) return;

                m_bEditing = true;
            }

            /// <summary>
            /// Maps a plain cancel flag onto the flag overload; false means None, so the edit is
            /// committed without moving on.
            /// </summary>
            public void StopEditing(bool bCancel)
            {
                this.StopEditing(bCancel ? eEditFinishedFlags.Cancel : eEditFinishedFlags.None);
            }
            /// <summary>
            /// OnEditFinished is raised only while editing, so a second StopEditing in a row raises
            /// nothing.
            /// </summary>
            public virtual void StopEditing(eEditFinishedFlags eFlags)
            {
                if (m_bEditing)
                {
                    this.FireEditFinished(eFlags);
                }
                // The flag is cleared only after the handlers have run, so IsEditing is still true
                // inside an OnEditFinished handler.
                m_bEditing = false;
            }

            public bool IsEditing
            {
                get { return m_bEditing; }
            }

            public event EditFinishedHandler OnEditFinished;

            /// <summary>
            /// Read-only subitems are shown in DisabledForeColor and editable ones in ForeColor;
            /// before Initialize only the flag is stored.
            /// </summary>
            public virtual bool ReadOnly
            {
                get
                {
                    return m_bReadonly;
                }
                set
                {
                    m_bReadonly = value;
                    if (m_oListViewSubItem != null)
                    {
                        if (m_bReadonly)
                            m_oListViewSubItem.ForeColor = m_oDisabledForeColor;
                        else
                            m_oListViewSubItem.ForeColor = m_oForeColor;
                    }
                }
            }

            public virtual Color ForeColor
            {
                get { return m_oForeColor; }
                set
                {
                    m_oForeColor = value;
                    // Re-assigning ReadOnly recolours the subitem with the new colour if the
                    // editor is editable.
                    ReadOnly = ReadOnly;
                }
            }

            public virtual Color DisabledForeColor
            {
                get { return m_oDisabledForeColor; }
                set
                {
                    m_oDisabledForeColor = value;
                    ReadOnly = ReadOnly;
                }
            }

            /// <summary>
            /// Applied immediately when a subitem is bound, otherwise later in Initialize.
            /// </summary>
            public virtual Color BackColor
            {
                get { return m_oBackColor; }
                set 
                {
                    m_oBackColor = value;
                    if (this.ListViewSubItem != null)
                    {
                        this.ListViewSubItem.BackColor = value;
                    }
                }
            }


            public cEditableListView ListView
            {
                get { return m_lvListView; }
            }

            public ListViewItem ListViewItem
            {
                get { return m_oListViewItem;    }
            }

            public ListViewItem.ListViewSubItem ListViewSubItem
            {
                get { return m_oListViewSubItem; }
            }

            /// <summary>
            /// Read from the item each time, so it follows the row's current position.
            /// </summary>
            public int ListViewItemIndex
            {
                get { return m_oListViewItem.Index; }
            }

            public int ListViewSubItemIndex
            {
                get { return m_nSubitemIndex; }
            }

            /// <summary>
            /// Without an explicit tooltip the subitem's current text is shown.
            /// </summary>
            public virtual string ToolTip
            {
                get
                {
                    String msTip = m_sToolTip;
                    if (msTip == null)
                    {
                        msTip = ListViewSubItem.Text;
                    }
                    return msTip;
                }
                set
                {
                    m_sToolTip = value;
                }
            }
            public virtual Cursor Cursor
            {
                get { return this.m_oCursor; }
                set { m_oCursor = value; }
            }

            // ---
            protected void FireEditFinished(eEditFinishedFlags oFlags)
            {
                if (OnEditFinished != null)
                {
                    OnEditFinished(this, oFlags);
                }
            }

            /// <summary>
            /// An editor may start only if neither its own flag nor the owning control's ReadOnly
            /// is set; before Initialize only the own flag counts.
            /// </summary>
            protected bool EffectiveReadOnly
            {
                get
                {
                    if (m_lvListView == null) return ReadOnly;
                    return ReadOnly || m_lvListView.ReadOnly;
                }
            }

            // Attributes
            private cEditableListView m_lvListView;
            private ListViewItem m_oListViewItem;
            private ListViewItem.ListViewSubItem m_oListViewSubItem;
            private int m_nSubitemIndex;

            /// <summary>
            /// Set by StartEditing and cleared by StopEditing; it decides whether StopEditing
            /// raises OnEditFinished.
            /// </summary>
            private bool m_bEditing;
            /// <summary>
            /// Default colours are the system window colours; DisabledForeColor defaults to
            /// GrayText, which RefreshForeColorBrush treats as needing no custom brush.
            /// </summary>
            private Color m_oForeColor = SystemColors.WindowText;
            private Color m_oBackColor = SystemColors.Window;

            private bool m_bReadonly = false;
            private Color m_oDisabledForeColor = SystemColors.GrayText;

            private string m_sToolTip = null;
            private Cursor m_oCursor = null;
        }

        // Non displayable value editors
        public abstract class cItemObjectEditorBase : cItemEditorBase, iItemObjectEditor, iSubItemRenderer
        {
            /// <summary>
            /// Starts as a wrapper around null; Initialize replaces it with the subitem's text.
            /// </summary>
            private cValue m_oValue = new cValue(null);

            /// <summary>
            /// Inferred from the first non-null value unless set explicitly; the Int32 and double
            /// types trigger conversion and right alignment.
            /// </summary>
            private Type m_oDataType = null;
            /// <summary>
            /// With None, assigning null or DBNull to Value throws.
            /// </summary>
            private eNullValueMode m_oNullValueMode = eNullValueMode.None;
            private object m_oNullValue = null;
            /// <summary>
            /// Null means the shared standard format is used; creating one through TextAlign also
            /// turns on custom drawing.
            /// </summary>
            private StringFormat m_oStringFormat = null;
            /// <summary>
            /// A null brush means the default colour applies; see RefreshForeColorBrush.
            /// </summary>
            private SolidBrush m_oForeColorBrush = null;
            private SolidBrush m_oBackColorBrush = null;

            /// <summary>
            /// Derived editors copy the edited data into Value here; the simple editor calls it on
            /// a committed stop and the modal editor after an OK result.
            /// </summary>
            protected abstract void UpdateValue();

            public cItemObjectEditorBase()
            {
            }

            // Implements iItemObjectEditor
            public virtual object Value
            {
                get
                {
                    return this.m_oValue.Value;
                }
                set
                {
                    // Null and DBNull are treated alike: rejected when NullValueMode is None,
                    // otherwise replaced by NullValue. For example, with mode DBNull, assigning
                    // null stores DBNull.Value.
                    if ((value == null || value == DBNull.Value) &&
                         NullValueMode == eNullValueMode.None)
                    {
                        throw new Exception("Null values not allowed. NullValue == None");
                    }
                    if ((value == null || value == DBNull.Value) )
                    {
                        value = this.NullValue;
                    }

                    // A cValue argument is stored as is, with its own text and image; a raw value
                    // is wrapped and keeps the current image.
                    cValue oValue = value as cValue;
                    if (oValue == null)
                    {
                        if (m_oValue == null)
                        {
                            oValue = new cValue(value);
                        }
                        else
                        {
                            oValue = new cValue(m_oValue.Image, value);
                        }
                    }
                    m_oValue = oValue;

                    // The data type is taken from the first non-null value and then kept. For
                    // example, setting 3 first fixes it as Int32, and a later string value does
                    // not change it.
                    if (m_oValue.Value != null && m_oDataType == null)
                    {
                        m_oDataType = m_oValue.Value.GetType();
                    }

                    // Pushes the new value's text into the subitem.
                    UpdateGUI();
                    return;
                }
            }

            public virtual cValue ValueWrapper
            {
                get
                {
                    return this.m_oValue;
                }
                set
                {
                    // Routed through the virtual Value setter so that null handling and domain
                    // checks also apply to wrappers.
                    this.Value = value;
                }
            }

            /// <summary>
            /// Setting Int32 or double converts the current value and right-aligns the text unless
            /// a string format already exists; other types drop a left-aligned custom format.
            /// </summary>
            public virtual Type DataType
            {
                get
                {
                    return m_oDataType;
                }
                set
                {
                    m_oDataType = value;

                    if (m_oDataType == typeof(Int32))
                    {
                        if (this.Value != null)
                        {
                            try
                            {
                                // Convert.ToInt32 rounds to the nearest integer, with halves going
                                // to the even number, so "42" becomes 42 and 2.7 becomes 3; a
                                // value that cannot be converted becomes 0.
                                this.Value = Convert.ToInt32(this.Value);
                            }
                            catch
                            {
                                this.Value = 0;
                            }
                        }
                        // Right alignment is applied only when no string format was chosen yet, so
                        // an alignment set earlier through TextAlign is kept.
                        if (m_oStringFormat == null) this.TextAlign = HorizontalAlignment.Right;
                    }
                    else if (m_oDataType == typeof(double))
                    {
                        if (this.Value != null)
                        {
                            try
                            {
                                this.Value = Convert.ToDouble(this.Value);
                            }
                            catch
                            {
                                this.Value = 0.0;
                            }
                        }
                        if (m_oStringFormat == null) this.TextAlign = HorizontalAlignment.Right;
                    }
                    else
                    {
                        // For other types a left-aligned custom format is dropped, letting the
                        // shared standard format apply again.
                        if (TextAlign == HorizontalAlignment.Left)
                        {
                            m_oStringFormat = null;
                        }
                    }

                    UpdateGUI();
                }
            }

            /// <summary>
            /// Null sets NullValue to null and DBNull sets it to DBNull.Value; None leaves the
            /// previous NullValue unchanged.
            /// </summary>
            public eNullValueMode NullValueMode
            {
                get
                {
                    return m_oNullValueMode;
                }
                set
                {
                    this.m_oNullValueMode = value;
                    switch (value)
                    {
                        case eNullValueMode.Null:
                            this.m_oNullValue = null;
                            break;
                        case eNullValueMode.DBNull:
                            this.m_oNullValue = DBNull.Value;
                            break;
                        default:
                            break;
                    }
                }
            }

            public object NullValue
            {
                get
                {
                    return m_oNullValue;
                }
            }

            /// <summary>
            /// Stored on the current wrapper; later raw values assigned to Value keep this image.
            /// </summary>
            public Image Image
            {
                get
                {
                    return ValueWrapper.Image;
                }
                set
                {
                    ValueWrapper.Image = value;
                }
            }

            public override void Initialize(cEditableListView lvListView, int itemIndex, int subitemIndex)
            {
                base.Initialize(lvListView, itemIndex, subitemIndex);

                // The subitem text is always a string, so the wrapper built below always starts
                // out holding that string.
                object oText = ListViewSubItem.Text;

                // The wrapper is replaced directly rather than through the Value setter, so the
                // null checks and domain checks do not run for this initial value.
                this.m_oValue = oText as cValue;
                if (this.m_oValue == null)
                {
                    this.m_oValue = new cValue(oText);
                }

                // A DataType set before Initialize is re-applied so the string is converted. For
                // example, text "12" becomes Int32 12; without a preset type the type becomes
                // String.
                if (m_oDataType != null)
                {
                    DataType = m_oDataType;
                }
                else
                {
                    if (m_oValue.Value != null)
                    {
                        m_oDataType = m_oValue.Value.GetType();
                    }
                }

                UpdateGUI();
            }


            /// <summary>
            /// Shared format: one line, vertically centred, trimmed with an ellipsis; TextAlign
            /// copies it before changing alignment so the shared instance is never altered.
            /// </summary>
            private static StringFormat GetStandardStringFormat()
            {
                StringFormat oStringFormat = new System.Drawing.StringFormat();
                oStringFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                oStringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                oStringFormat.FormatFlags = System.Drawing.StringFormatFlags.NoWrap |
                                            System.Drawing.StringFormatFlags.LineLimit;

                return oStringFormat;
            }

            private static StringFormat m_oStandardStringFormat = GetStandardStringFormat();

            /// <summary>
            /// Writes the value's display text into the subitem; a value that is the same object as
            /// NullValue shows NULL_TAG.
            /// </summary>
            protected virtual void UpdateGUI()
            {
                if (ListViewSubItem == null) return;
                string oText = NULL_TAG;

                // The comparison is between object references, so, for instance, a DBNull value
                // with NullValue DBNull.Value shows NULL_TAG.
                if (this.m_oValue.Value != this.NullValue)
                {
                    oText = this.m_oValue.ToString();
                }

                ListViewSubItem.Text = oText;
            }

            /// <summary>
            /// Draws the cell only when CustomDraw is true, in this order: background, image or
            /// list icon, check box, text, focus rectangle, then the AfterSubItemDraw hook.
            /// </summary>
            public virtual void DrawSubItem(ref DrawListViewSubItemEventArgs e)
            {
                if (!CustomDraw)
                {
                    e.DrawDefault = true;
                    return;
                }

                string sText;
                Image oImage;
                Font oFont;
                StringFormat oStringFormat;
                Brush oForeBrush;
                Brush oBackBrush;

                Rectangle oSubItemBounds;
                Rectangle oTextBounds;
                Rectangle oImageBounds;

                // All layout and brushes come from GetSubItemDrawParameters so derived editors can
                // change them without rewriting the drawing order.
                GetSubItemDrawParameters(ref e, out sText, out oImage, out oFont, out oStringFormat, out oForeBrush, out oBackBrush, out oSubItemBounds, out oTextBounds, out oImageBounds);

                // A null back brush means the cell uses the list's default background drawing.
                if (oBackBrush != null)
                {
                    e.Graphics.FillRectangle(oBackBrush, oSubItemBounds);
                }
                else
                {
                    e.DrawBackground();
                }

                if (oImage != null)
                {
                    e.Graphics.DrawImage(oImage, oImageBounds);
                }
                else
                {
                    // Without an own image, column 0 falls back to the item's icon from the
                    // control's ImageList.
                    if (e.ColumnIndex == 0 && ListView.ImageList != null)
                    {
                        if (e.Item.ImageIndex >= 0)
                        {
                            ListView.ImageList.Draw(e.Graphics, oImageBounds.Location, e.Item.ImageIndex);
                        }

                    }
                }


                // Owner drawing replaces the native check box, so column 0 draws the check image
                // itself.
                if (e.ColumnIndex == 0 && ListView.CheckBoxes)
                {
                    Image oCheckImage = e.Item.Checked ? g_oCheckImage : g_oUnCheckImage;

                    Rectangle oLabel   = e.Item.GetBounds(ItemBoundsPortion.ItemOnly);
                    Rectangle oIconRec = e.Item.GetBounds(ItemBoundsPortion.Icon);
                    
                    // The check image is placed just left of the icon. For example, with the icon
                    // at x = 20 and a 13-pixel-wide check image, the image is drawn at x = 5.
                    oLabel.X      = oIconRec.X - oCheckImage.Width - 2;
                    oLabel.Y     += 1;

                    e.Graphics.DrawImageUnscaled(oCheckImage, oLabel);
                    
                }

                e.Graphics.DrawString(sText, oFont, oForeBrush, oTextBounds, oStringFormat);

                // The focused item gets a focus rectangle in every custom-drawn cell of its row.
                if (e.Item.Focused)
                {
                    Rectangle oBounds = e.Bounds;
                    // Column 0 starts at the label so the icon stays outside, and is grown by one
                    // pixel above and below and two in width.
                    if (e.ColumnIndex == 0)
                    {
                        oBounds.X = e.Item.GetBounds(ItemBoundsPortion.Label).X;
                        oBounds.Inflate(0, 1);
                        oBounds.Width += 2;
                    }
                    else
                    {
                        // Other cells are grown by one pixel on each side, and all but the last
                        // column get one more pixel of width.
                        oBounds.Inflate(1, 1);
                        if (e.ColumnIndex < ListView.Columns.Count - 1)
                        {
                            oBounds.Width += 1;
                        }
                    }

                    e.DrawFocusRectangle(oBounds);
                }

                // Values are passed by ref so a derived editor can add drawing using the same
                // layout.
                AfterSubItemDraw(ref e, ref sText, oImage, oFont, oStringFormat, oForeBrush, oBackBrush, ref oSubItemBounds, ref oTextBounds, ref oImageBounds);
            }

            /// <summary>
            /// Computes the text, image, brushes and rectangles for one cell; derived editors
            /// override it to change layout or colours.
            /// </summary>
            protected virtual void GetSubItemDrawParameters(ref DrawListViewSubItemEventArgs e, out string sText, out Image oImage, out Font oFont, out StringFormat oStringFormat, out Brush oForeBrush, out Brush oBackBrush, out Rectangle oBackRect, out Rectangle oTextRect, out Rectangle oImageRect)
            {
                sText = e.SubItem.Text;
                oImage = Image;
                // The highlight brush is used only while the inner list has focus; an unfocused
                // selected row draws with the editor's own background.
                oBackBrush = (this.ItemSelected) ? SystemBrushes.Highlight : m_oBackColorBrush;

                oBackRect = e.Bounds;
                oFont = ListView.Font;
                // Null values always use the standard format, so a custom alignment does not apply
                // to NULL_TAG.
                oStringFormat = (this.Value == this.NullValue) ? m_oStandardStringFormat : m_oStringFormat;
                if (oStringFormat == null)
                {
                    oStringFormat = m_oStandardStringFormat;
                }

                // Falls back to the control's ForeColorBrush when the editor has no non-default
                // fore colour.
                oForeBrush = m_oForeColorBrush;
                if (oForeBrush == null)
                {
                    oForeBrush = ListView.ForeColorBrush;
                }

                oTextRect = e.Bounds;
                // The image rectangle starts at the cell's top-left corner with the image's own
                // size.
                oImageRect = new Rectangle(e.Bounds.Location, (Image != null) ? oImage.Size : Size.Empty);

                // In column 0 the text and background use the label bounds and the image takes the
                // icon's position.
                if (e.ColumnIndex == 0)
                {
                    // Label
                    oBackRect = e.Item.GetBounds(ItemBoundsPortion.Label);
                    // Icon
                    oImageRect.Location = e.Item.GetBounds(ItemBoundsPortion.Icon).Location;
                    oTextRect = e.Item.GetBounds(ItemBoundsPortion.Label);
                }
                else if (oStringFormat.Alignment != StringAlignment.Far)
                {
                    // Other cells get a 4-pixel gap on the side the text is aligned to: moved
                    // right for near or centred text, left for far-aligned text.
                    oTextRect.X += 4;
                }
                else
                {
                    oTextRect.X -= 4;
                }

                if (oImage != null)
                {
                    // The image gets 2 pixels of padding and the text moves past it. For example,
                    // in a cell at x = 100 and 80 wide with left-aligned text and a 16-pixel
                    // image, the image goes to x = 102 and the text to x = 122 with width 66, then
                    // is clipped to 58 so it ends at x = 180.
                    if (e.ColumnIndex > 0 || oTextRect.X < oImageRect.Right)
                    {
                        oImageRect.X += 2;
                        oTextRect.X += oImageRect.Width + 2;
                        oTextRect.Width -= oImageRect.Width - 2;
                    }
                }

                // Clips the text so it never runs past the right edge of the background rectangle.
                if (oTextRect.Right > oBackRect.Right)
                {
                    oTextRect.Width -= oTextRect.Right - oBackRect.Right;
                }
            }

            /// <summary>
            /// Empty hook called after all drawing with the final layout values.
            /// </summary>
            protected virtual void AfterSubItemDraw(ref DrawListViewSubItemEventArgs e, ref string sText, Image oImage, Font oFont, StringFormat oStringFormat, Brush oForeBrush, Brush oBackBrush, ref Rectangle oBackRect, ref Rectangle oTextRect, ref Rectangle oImageRect)
            {
            }



            /// <summary>
            /// The text brush depends on the read-only state, so it is rebuilt on every change.
            /// </summary>
            public override bool ReadOnly
            {
                get { return base.ReadOnly; }
                set
                {
                    base.ReadOnly = value;
                    this.RefreshForeColorBrush();
                }
            }

            public override Color ForeColor
            {
                get
                {
                    return base.ForeColor;
                }
                set
                {
                    base.ForeColor = value;
                    this.RefreshForeColorBrush();
                }
            }

            public override Color DisabledForeColor
            {
                get
                {
                    return base.DisabledForeColor;
                }
                set
                {
                    base.DisabledForeColor = value;
                    this.RefreshForeColorBrush();
                }
            }

            /// <summary>
            /// A background equal to the control's BackColor needs no brush, so the cell falls back
            /// to default background drawing; before Initialize, ListView is null and a brush is
            /// always created.
            /// </summary>
            public override Color BackColor
            {
                get
                {
                    return base.BackColor;
                }
                set
                {
                    if (this.ListView != null &&
                        value == ListView.BackColor)
                    {
                        m_oBackColorBrush = null;
                    }
                    else
                    {
                        m_oBackColorBrush = new SolidBrush(value);
                    }
                    
                    base.BackColor = value;
                }
            }

            /// <summary>
            /// Maps the string format's alignment to a HorizontalAlignment, using the shared
            /// standard format when no custom one exists.
            /// </summary>
            public HorizontalAlignment TextAlign
            {
                get
                {
                    HorizontalAlignment oAlign = HorizontalAlignment.Left;
                    StringFormat oStringFormat = m_oStringFormat;
                    if (oStringFormat == null)
                    {
                        oStringFormat = m_oStandardStringFormat;
                    }

                    if (oStringFormat.Alignment == StringAlignment.Near)
                    {
                        oAlign = HorizontalAlignment.Left;
                    }
                    else if (oStringFormat.Alignment == StringAlignment.Center)
                    {
                        oAlign = HorizontalAlignment.Center;
                    }
                    else if (oStringFormat.Alignment == StringAlignment.Far)
                    {
                        oAlign = HorizontalAlignment.Right;
                    }

                    return oAlign;
                }
                set
                {
                    // The first change copies the shared standard format; from then on CustomDraw
                    // is true for this editor.
                    if (this.m_oStringFormat == null)
                    {
                        m_oStringFormat = new StringFormat(m_oStandardStringFormat);
                    }

                    if (value == HorizontalAlignment.Left)
                    {
                        m_oStringFormat.Alignment = StringAlignment.Near;
                    }
                    else if (value == HorizontalAlignment.Center)
                    {
                        m_oStringFormat.Alignment = StringAlignment.Center;
                    }
                    else if (value == HorizontalAlignment.Right)
                    {
                        m_oStringFormat.Alignment = StringAlignment.Far;
                    }
                }
            }

            /// <summary>
            /// Stores a brush only when the colour differs from the default for the current state:
            /// the control's ForeColor when editable, GrayText when read-only.
            /// </summary>
            protected void RefreshForeColorBrush()
            {
                Color oColor = (this.ReadOnly) ? this.DisabledForeColor : this.ForeColor;
                if (ListView != null)
                {
                    // With default colours the brush stays null, which lets CustomDraw stay false;
                    // the subitem's ForeColor, set by the base ReadOnly setter, still colours the
                    // default drawing.
                    if((!ReadOnly && oColor == ListView.ForeColor) ||
                        ReadOnly && oColor == SystemColors.GrayText)
                    {
                        m_oForeColorBrush = null;
                        return;
                    }
                }
                
                // Before Initialize, ListView is null and a brush is always created.
                m_oForeColorBrush = new SolidBrush(oColor);
            }

            /// <summary>
            /// Custom drawing is needed only for an image, a custom string format or a non-default
            /// text colour; a background colour alone is drawn by default painting from the
            /// subitem's BackColor.
            /// </summary>
            protected virtual bool CustomDraw
            {
                get 
                {
                    if(ValueWrapper != null && ValueWrapper.Image != null)
                    {
                        return true;
                    }

                    return m_oStringFormat != null || m_oForeColorBrush != null;
                }
            }

            /// <summary>
            /// Counts a row as selected only while the inner list has focus, matching how the list
            /// shows selection.
            /// </summary>
            private bool ItemSelected
            {
                get
                {
                    bool bItemSelected = this.ListViewItem.Selected;
                    if (!ListView.ListView.Focused) bItemSelected = false;
                    return bItemSelected;
                }
            }
        }

        // Predefined domain value editors
        public abstract class cItemObjectDomainEditorBase : cItemObjectEditorBase, iDomainValues
        {
            public cItemObjectDomainEditorBase()
            {
            }

            /// <summary>
            /// Initialization may push values through the Value setter, for example when a preset
            /// DataType converts the subitem text; the flag makes out-of-domain values fall back
            /// instead of throwing during that time.
            /// </summary>
            public override void Initialize(cEditableListView lvListView, int itemIndex, int subitemIndex)
            {
                m_bAvoidOutOfDomainErrors = true;
                base.Initialize(lvListView, itemIndex, subitemIndex);
                m_bAvoidOutOfDomainErrors = false;
            }

            public override object Value
            {
                get
                {
                    return base.Value;
                }
                set
                {
                    // With no domain any value is passed to the base setter unchecked.
                    if (this.m_lDomain != null)
                    {
                        cValue oNewValue = (value as cValue);
                        if(oNewValue == null)
                        {
                            oNewValue = new cValue(value);
                        }

                        // Null passes when the null mode allows it or when it is the NullValue;
                        // with mode None a null still reaches the base setter, which rejects it.
                        if((NullValueMode != eNullValueMode.None && oNewValue.Value == null) ||
                            oNewValue.Value == NullValue)
                        {
                            base.Value = oNewValue;
                            return;
                        }

                        // Matching uses cValue.Equals, so numeric types cross-match and the
                        // domain's own wrapper is stored with its text and image. For example,
                        // with a domain entry 2 captioned "Two", assigning 2.0 stores that entry
                        // and shows "Two".
                        foreach(cValue oValue in m_lDomain)
                        {
                            if(oValue.Equals(oNewValue))
                            {
                                base.Value = oValue;
                                return;
                            }
                        }

                        // Outside initialization an unmatched value throws; during it, NullValue
                        // is used when nulls are allowed, otherwise the first domain entry, which
                        // needs the domain to have at least one entry.
                        if(m_bAvoidOutOfDomainErrors)
                        {
                            if (NullValueMode != eNullValueMode.None)
                            {
                                base.Value = NullValue;
                                return;
                            }
                            base.Value = m_lDomain[0];
                            return;
                        }
                        else
                        {
                            throw new Exception("Value out of Domain");
                        }
                    }
                    else
                    {
                        base.Value = value;
                    }
                }
            }

            /// <summary>
            /// Assigning a non-empty domain also sets DataType from the first entry's value when no
            /// type is set yet, then refreshes the subitem text.
            /// </summary>
            public List<cValue> Domain
            {
                get
                {
                    return m_lDomain;
                }
                set
                {
                    m_lDomain = value;
                    if(m_lDomain != null &&
                        m_lDomain.Count > 0 &&
                        DataType == null)
                    {
                        DataType = m_lDomain[0].Value.GetType();
                    }
                    UpdateGUI();
                }
            }

            /// <summary>
            /// Unlike the Domain setter, SetDomain neither infers DataType nor refreshes the
            /// subitem text; a null list removes the domain.
            /// </summary>
            public void SetDomain(List<object> lDomain)
            {
                if (lDomain == null)
                {
                    this.m_lDomain = null;
                    return;
                }

                m_lDomain = new System.Collections.Generic.List<cValue>();
                foreach (object oDomainValue in lDomain)
                {
                    // Entries that are already cValue wrappers keep their own text and image;
                    // other entries are wrapped.
                    cValue oDomainValueWrapper = (oDomainValue as cValue);
                    if (oDomainValueWrapper == null)
                    {
                        oDomainValueWrapper = new cValue(oDomainValue);
                    }

                    m_lDomain.Add(oDomainValueWrapper);
                }
            }
            /// <summary>
            /// Copies a typed list into an object list so the non-generic overload can wrap each
            /// entry; a null list clears the domain.
            /// </summary>
            public void SetDomain<T>(List<T> lDomain)
            {
                List<object> lObjectList = null;
                if (lDomain != null)
                {
                    lObjectList = new List<object>();

                    foreach (T oItemValue in lDomain)
                    {
                        lObjectList.Add(oItemValue);
                    }
                }

                SetDomain(lObjectList);
            }

            private System.Collections.Generic.List<cValue> m_lDomain = null;
            /// <summary>
            /// True only while Initialize runs; see the Value setter.
            /// </summary>
            private bool m_bAvoidOutOfDomainErrors = false;

        }

        /// <summary>
        /// Edits a cell with a control placed in a borderless floating form laid over the cell;
        /// derived classes supply the control through CreateControl and DestroyControl.
        /// </summary>
        public abstract class cSimpleItemEditorBase : cItemObjectDomainEditorBase
        {
            private const int GWL_EXSTYLE = -20;
            private const int WS_EX_TOPMOST = 0x00000008;
            private const int WS_EX_TOOLWINDOW = 0x00000080;
            private const int WS_EX_CONTROLPARENT = 0x00010000;

            protected cSimpleItemEditorBase()
            {
            }

            /// <summary>
            /// Prepares the host form once per editor: no border, no taskbar button, and KeyPreview
            /// so the form sees Enter, Escape and Tab before the hosted control does.
            /// </summary>
            public override void Initialize(cEditableListView lvListView, int itemIndex, int subitemIndex)
            {
                base.Initialize(lvListView, itemIndex, subitemIndex);

                this.m_oCurrentControlHost.FormBorderStyle = FormBorderStyle.None;
                this.m_oCurrentControlHost.ShowInTaskbar = false;
                this.m_oCurrentControlHost.CreateControl();
                this.m_oCurrentControlHost.KeyPreview = true;

                int iExStyle = Win32.GetWindowLong(m_oCurrentControlHost.Handle, GWL_EXSTYLE);
                // WS_EX_TOPMOST keeps the host above other windows, WS_EX_TOOLWINDOW keeps it out
                // of the taskbar and the Alt+Tab list, and WS_EX_CONTROLPARENT lets the keyboard
                // move focus among its child controls.
                iExStyle |= WS_EX_CONTROLPARENT | WS_EX_TOOLWINDOW | WS_EX_TOPMOST;
                Win32.SetWindowLong(m_oCurrentControlHost.Handle, GWL_EXSTYLE, iExStyle);
            }

            public override void StartEditing()
            {
                if (this.EffectiveReadOnly) return;

                // The cell rectangle is converted to screen coordinates because the host form is a
                // top-level window.
                Rectangle oEditorBounds = ListView.RectangleToScreen(ListViewSubItem.Bounds);

                // For subitem 0 the bounds span the whole row, so the other columns' widths are
                // subtracted. For example, with columns 100, 60 and 40 wide, a row width of 200
                // becomes 200 - 60 - 40 = 100.
                if (ListViewSubItemIndex == 0)
                {
                    for (int i = 1; i < ListView.Columns.Count; i++)
                    {
                        oEditorBounds.Width -= ListView.Columns[i].Width;
                    }
                }

                Size oEditorSize = oEditorBounds.Size;

                // The derived class may change the size it is given; the host form is sized from
                // the result.
                m_oCurrentControl = CreateControl(ref oEditorSize);

                oEditorBounds.Size = oEditorSize;
                // The host is shifted right by one 3D border width and grown by that width and by
                // two border heights.
                oEditorBounds.X = oEditorBounds.X + SystemInformation.Border3DSize.Width;
                oEditorBounds.Width = oEditorBounds.Width + SystemInformation.Border3DSize.Width;
                oEditorBounds.Height = oEditorBounds.Height + SystemInformation.Border3DSize.Height * 2;

                // A null control makes the editor read-only from then on; the editing flag is
                // never set, so no OnEditFinished is raised.
                if (m_oCurrentControl == null)
                {
                    this.ReadOnly = true;
                    return;
                }
                Win32.SetSafeWindowsStyles(m_oCurrentControl.Handle);

                // The control is parented into the host form at its top-left corner.
                m_oCurrentControl.Parent = m_oCurrentControlHost;
                m_oCurrentControl.Location = System.Drawing.Point.Empty;
                m_oCurrentControl.Size = oEditorSize;
                m_oCurrentControl.Show();

                // The host is shown at the cell and focused, then the control gets focus inside
                // it.
                m_oCurrentControlHost.Bounds = oEditorBounds;
                m_oCurrentControlHost.Show();
                m_oCurrentControlHost.Focus();
                m_oCurrentControlHost.Select();

                m_oCurrentControl.BringToFront();
                m_oCurrentControl.Select();
                m_oCurrentControl.Focus();

                // Handlers are attached on every start and removed in StopEditing, so each edit
                // has exactly one subscription.
                m_oCurrentControlHost.Deactivate += new EventHandler(m_oCurrentControlHost_Deactivate);
                m_oCurrentControlHost.KeyDown += new KeyEventHandler(m_oCurrentControlHost_KeyDown);

                // The base call comes last and sets the editing flag, which StopEditing needs in
                // order to raise OnEditFinished.
                base.StartEditing();
            }

            /// <summary>
            /// Teardown runs only while a control is shown: handlers are detached, the value is
            /// committed unless cancelled, the control is removed from the host and released, and
            /// the host is hidden; then the base raises OnEditFinished and the text is refreshed.
            /// </summary>
            public override void StopEditing(eEditFinishedFlags oFlags)
            {
                bool bCancel = SystemUtils.HasFlag(oFlags, eEditFinishedFlags.Cancel);
                if (m_oCurrentControl != null)
                {
                    m_oCurrentControlHost.Deactivate -= new EventHandler(m_oCurrentControlHost_Deactivate);
                    m_oCurrentControlHost.KeyDown -= new KeyEventHandler(m_oCurrentControlHost_KeyDown);

                    if (!bCancel)
                    {
                        // UpdateValue runs before the control is hidden and detached, so the
                        // derived class can still read it.
                        UpdateValue();
                    }

                    m_oCurrentControl.Visible = false; 
                    // The control's native window is moved under the owning control's parent
                    // before Parent is cleared.
                    Win32.SetParent(m_oCurrentControl.Handle, ListView.Parent.Handle);

                    m_oCurrentControl.Parent = null;
                    m_oCurrentControl = null;

                    // Lets the derived class release the control after it has been detached.
                    DestroyControl();

                    m_oCurrentControlHost.Hide();
                }

                // Raises OnEditFinished with the original flags, so Tab's EditNext reaches the
                // control's handler.
                base.StopEditing(oFlags);

                // Refreshes the subitem text from the value, including after a cancel.
                UpdateGUI();
            }

            /// <summary>
            /// Enter commits, Escape cancels, and Tab commits and asks the control to start the
            /// next editable subitem in the row; Keys.Enter and Keys.Return are the same value.
            /// </summary>
            private void m_oCurrentControlHost_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                {
                    StopEditing(false);
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    StopEditing(true);
                }
                else if (e.KeyCode == Keys.Tab)
                {
                    StopEditing(eEditFinishedFlags.EditNext);
                }
            }

            /// <summary>
            /// Losing activation ends the edit unless m_bIgnoreFocusLost is set;
            /// m_bCancelOnFocusLost chooses between cancelling and committing.
            /// </summary>
            void m_oCurrentControlHost_Deactivate(object sender, EventArgs e)
            {
                if (!m_bIgnoreFocusLost)
                    StopEditing(m_bCancelOnFocusLost);
            }

            /// <summary>
            /// Returns the editing control, and may change the requested size; returning null makes
            /// the editor read-only.
            /// </summary>
            protected abstract Control CreateControl(ref Size oSize);
            protected abstract void DestroyControl();

            protected Control CurrentControl
            {
                get
                {
                    return m_oCurrentControl;
                }
            }

            /// <summary>
            /// Derived editors set these to change what happens when the host form loses
            /// activation.
            /// </summary>
            protected bool m_bCancelOnFocusLost = false;
            protected bool m_bIgnoreFocusLost = false;

            /// <summary>
            /// Each editor owns one host form, created with the editor and reused for every edit.
            /// </summary>
            private Form m_oCurrentControlHost = new System.Windows.Forms.Form();
            private System.Windows.Forms.Control m_oCurrentControl = null;
        }

        /// <summary>
        /// Edits a cell through a modal dialog supplied by ShowForm; StartEditing returns only
        /// after ShowForm has returned.
        /// </summary>
        public abstract class cModalItemEditorBase : cItemObjectDomainEditorBase
        {
            protected cModalItemEditorBase()
            {
            }

            public override void Initialize(cEditableListView lvListView, int itemIndex, int subitemIndex)
            {
                base.Initialize(lvListView, itemIndex, subitemIndex);
            }

            public override void StartEditing()
            {
                if (EffectiveReadOnly) return;

                // Must be called before showing form
                base.StartEditing();

                // The owning control is passed as the dialog's owner window.
                DialogResult eResult = ShowForm(ListView);

                // OK commits through UpdateValue before stopping; any other result stops with
                // Cancel, which suppresses OnSubItemDataChanged.
                if (eResult == DialogResult.OK)
                {
                    UpdateValue();
                    StopEditing(false);
                }
                else
                {
                    StopEditing(true);
                }
            }
            public override void StopEditing(eEditFinishedFlags oFlags)
            {
                // Must be called when form has been closed
                base.StopEditing(oFlags);

                // Refreshes the subitem text after OnEditFinished has been raised.
                UpdateGUI();
            }

            /// <summary>
            /// Shows the editing dialog and returns its result; only DialogResult.OK commits the
            /// value.
            /// </summary>
            protected abstract DialogResult ShowForm(System.Windows.Forms.IWin32Window oParent);
        }



    }
}
