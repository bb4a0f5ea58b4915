/*
 * Shows the fields of an enum type in a drop-down list and exposes the selected field's numeric
 * value as a long. Setting EnumType, AcceptedValues or RejectedValues rebuilds the list through
 * FillCombo. FillCombo keeps the fields that pass ShowValue and records, in m_mOriginalIndexes,
 * each kept value's position at fill time. That position, not the current list index, picks the
 * caption from ItemsTexts, the picture from ItemsImageList and the result of ValueIndex, so it
 * stays fixed when Sorted reorders the items. Selection changes of the inner combo are re-raised
 * as SelectionChanged.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LORVETEC.Utils.GUI.CommonControls
{
    /// <summary>
    /// Combobox para mostrar un enumerado.
    /// </summary>
    [System.ComponentModel.DefaultEvent("SelectionChanged")]
    public class cEnumComboBox : UserControl
    {
        public cEnumComboBox()
        {
            InitializeComponent();
            // The list stays disabled until an enum type is assigned, and FillCombo enables it.
            m_cbItems.Enabled       = false;
            m_mOriginalIndexes = null;
            m_ilImages = null;
            m_pTexts = null;
        }
        public event EventHandler SelectionChanged;



        #region Public properties

        public Type EnumType
        {
            get { return m_enumType; }
            // Assigning this or either filter property discards the current items and selects the
            // first kept one again, so the previous selection is lost.
            set { m_enumType = value; FillCombo(); }
        }
        public long[] AcceptedValues
        {
            get { return (m_pAcceptedValues); }
            // Only values listed here are shown. Null or an empty array means no restriction.
            set { m_pAcceptedValues = value; FillCombo(); }
        }
        public long[] RejectedValues
        {
            get { return (m_pRejectedValues); }
            // Applied after AcceptedValues, so a value present in both arrays is hidden.
            set { m_pRejectedValues = value; FillCombo(); }
        }

        /// <summary>
        /// Captions are matched to items by their fill-time position among the shown fields, not by
        /// enum value. Positions beyond the array's length keep the field name.
        /// </summary>
        [System.ComponentModel.Localizable(true)]
        public string[] ItemsTexts
        {
            get { return (m_pTexts); }
            set { m_pTexts = value; SetItemsTexts(); }
        }

        /// <summary>
        /// A non-null list switches the combo to owner drawing so m_cbItems_DrawItem paints an
        /// image beside each caption. Null returns the combo to plain text drawing.
        /// </summary>
        public ImageList ItemsImageList
        {
            get { return (m_ilImages); }
            set {
                m_ilImages = value;
                if (m_ilImages == null) m_cbItems.DrawMode = System.Windows.Forms.DrawMode.Normal;
                else                  m_cbItems.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            }
        }

        /// <summary>
        /// Obtiene o establece el valor.
        /// Si se asigna un valor no existente, no seleccionará ninguno del combo.
        /// Si se obtiene un valor y ninguno está seleccionado, se obtendrá -1.
        /// </summary>
        public long Value
        {
            // Reads the value by reflection from the selected item's static enum field; GetValue
            // ignores its argument for static fields.
            get {
                long value = -1;
                if (m_cbItems.SelectedItem != null)
                {
                    FieldInfo fieldInfo  = ((cComboItem)m_cbItems.SelectedItem).FieldInfo;
                    value = Convert.ToInt64 (fieldInfo.GetValue(0));
                }
                return (value);
            }
            set {
                // Linear search for the first item with an equal value. Setting SelectedIndex
                // raises SelectionChanged; when nothing matches, the loop leaves the current
                // selection as it is.
                for (int i = 0; i < m_cbItems.Items.Count; i++)
                {
                    FieldInfo fieldInfo = ((cComboItem)m_cbItems.Items[i]).FieldInfo;
                    long     newValue  = Convert.ToInt64(fieldInfo.GetValue(0));
                    if (newValue == value)
                    {
                        m_cbItems.SelectedIndex = i;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Obtiene el índice del valor seleccionado.
        /// Si no hay ninguno seleccionado, se obtendrá -1.
        /// </summary>
        public int ValueIndex
        {
            get
            {
                long lValue = this.Value;
                int  iIndex = m_cbItems.SelectedIndex;

                // Gives the fill-time position of the selected value, which differs from
                // SelectedIndex once Sorted has reordered the items. Example: fields A=5 and B=7
                // kept in that order map 5→0 and 7→1.
                if (m_mOriginalIndexes != null) m_mOriginalIndexes.TryGetValue(lValue, out iIndex);

                return (iIndex);
            }
        }
        public override string Text
        {
            get { return (m_cbItems.Text); }
        }

        public bool Sorted
        {
            get { return (m_cbItems.Sorted); }
            set { m_cbItems.Sorted = value; }
        }
        public string ToolTip
        {
            get { return (m_ttToolTip.GetToolTip(m_cbItems)); }
            set { m_ttToolTip.SetToolTip(m_cbItems, value); }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Both size handlers pin the control's height to the inner combo's, so only the width can
        /// be changed from outside.
        /// </summary>
        private void cEnumSelector_SizeChanged(object sender, EventArgs e)
        {
            this.Height = m_cbItems.Height;
        }
        private void cEnumSelector_Resize(object sender, EventArgs e)
        {
            this.Height = m_cbItems.Height;
        }
        private void m_cbItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also fires for selections made in code, such as FillCombo choosing the first item or
            // the Value setter finding a match.
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }
        private void m_cbItems_KeyDown(object sender, KeyEventArgs e)
        {
            // Forwards key presses so handlers attached to this control see keys typed in the
            // inner combo.
            this.OnKeyDown(e);
        }
        private void m_cbItems_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            ComboBox cb = (ComboBox)sender;
            if (e.Index >= 0) // Cuando se redimensiona el combo, pueden lanzarse eventos con indice -1 que dan error al hacer Items[e.Index]
            {
                cComboItem oItem = (cComboItem)cb.Items[e.Index];
                // Text starts two pixels past the image column. With 16-pixel images the text
                // rectangle begins at x = 18.
                RectangleF oTextRect = new RectangleF(m_ilImages.ImageSize.Width + 2, e.Bounds.Top,
                                                     e.Bounds.Width - (m_ilImages.ImageSize.Width + 2), e.Bounds.Height);
                if (m_ilImages != null)
                {
                    // The image is chosen by fill-time position and is skipped when the list holds
                    // fewer images than that position.
                    int iOrigIndex = m_mOriginalIndexes[Convert.ToInt64(oItem.FieldInfo.GetValue(0))];
                    if (iOrigIndex < m_ilImages.Images.Count) m_ilImages.Draw(e.Graphics, e.Bounds.Left, e.Bounds.Top, iOrigIndex);
                }
                e.Graphics.DrawString(oItem.Name, SystemFonts.DefaultFont, System.Drawing.SystemBrushes.WindowText, oTextRect);
            }
            e.DrawFocusRectangle();
        }
        /// <summary>
        /// Wraps one enum field with the text shown for it. DisplayMember "Name" makes the combo
        /// display the Name property, which starts as the field name.
        /// </summary>
        private class  cComboItem
        {
            public cComboItem(FieldInfo oFieldInfo)
            {
                m_fieldInfo = oFieldInfo;
                if (m_fieldInfo != null) m_name = m_fieldInfo.Name;
            }
            public FieldInfo FieldInfo { get { return m_fieldInfo; } }
            public string    Name
            {
                get { return (m_name); }
                set { m_name = value; }
            }
            private FieldInfo m_fieldInfo;
            private string    m_name = "";
        }
        /// <summary>
        /// Recorre el enumerado construyendo los valores visibles del combobox
        /// </summary>
        private void FillCombo()
        {
            m_cbItems.Items.Clear();
            if (m_enumType != null)
            {
                // The position map is recreated on each fill, so positions always refer to the
                // current filter.
                m_mOriginalIndexes = new Dictionary<long, int>();
                m_cbItems.DisplayMember = "Name";
                // For an enum, GetFields returns one public static field per member plus the
                // special instance field holding the value, which ShowValue excludes through
                // IsSpecialName.
                FieldInfo[] fields = m_enumType.GetFields();
                for (int i = 0; i < fields.Length; i++)
                {
                    if (ShowValue(fields[i]))
                    {
                        try
                        {
                            // The position is read before the add, so it equals this item's index
                            // in fill order.
                            int iIndex = m_cbItems.Items.Count;
                            // Add throws for a second field with a value already seen, and
                            // Convert.ToInt64 throws for ulong values above long.MaxValue. The
                            // empty catch then skips that field, so the first field with a given
                            // value wins.
                            m_mOriginalIndexes.Add(Convert.ToInt64(fields[i].GetValue(0)), iIndex);
                            cComboItem oItem = new cComboItem(fields[i]);
                            if (m_pTexts != null && m_pTexts.Length > iIndex) oItem.Name = m_pTexts[iIndex];
                            m_cbItems.Items.Add(oItem);
                        }
                        catch
                        { }
                    }
                }
                // Selecting the first item raises SelectionChanged. If every field was filtered
                // out, nothing is selected and Value reads -1.
                if (m_cbItems.Items.Count > 0) m_cbItems.SelectedIndex = 0;
                m_cbItems.Enabled = true;
            }
            else m_cbItems.Enabled = false;
        }
        /// <summary>
        /// Example: for an enum A=0, B=1, C=2 with AcceptedValues {1,2} and RejectedValues {2}, A
        /// fails the accepted check, C is rejected, and only B is shown.
        /// </summary>
        private bool ShowValue(FieldInfo oFieldInfo)
        {
            bool show = false;
            if (oFieldInfo.IsSpecialName == false)
            {
                show = true;
                if (m_pAcceptedValues != null && m_pAcceptedValues.Length > 0)
                {
                    show = false;
                    long valor = Convert.ToInt64(oFieldInfo.GetValue(0));
                    foreach (long acceptedValue in m_pAcceptedValues)
                    {
                        if (acceptedValue == valor)
                        {
                            show = true;
                            break;
                        }
                    }
                }
                if (m_pRejectedValues != null && m_pRejectedValues.Length > 0)
                {
                    if (show == true)
                    {
                        long valor = Convert.ToInt64(oFieldInfo.GetValue(0));
                        foreach (long rejectedValue in m_pRejectedValues)
                        {
                            if (rejectedValue == valor)
                            {
                                show = false;
                                break;
                            }
                        }
                    }
                }
            }
            return (show);
        }
        /// <summary>
        /// Tries the casts in turn on the boxed value and returns the first that succeeds. If none
        /// fits, it throws an Exception.
        /// </summary>
        private long GetLong(Object val)
        {
            try { return (int)val; }
            catch { }
            try { return (long)val; }
            catch { }
            try { return (byte)val; }
            catch { }
            try { return (short)val; }
            catch { }
            try { return (int)val; }
            catch { }
            try { return (long)(ulong)val; }
            catch { }
            try { return (byte)val; }
            catch { }
            try { return (short)val; }
            catch { }
            throw new Exception("Invalid value.");
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_cbItems = new System.Windows.Forms.ComboBox();
            this.m_ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_cbItems
            // 
            this.m_cbItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_cbItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbItems.FormattingEnabled = true;
            this.m_cbItems.Location = new System.Drawing.Point(0, 0);
            this.m_cbItems.Name = "m_cbItems";
            this.m_cbItems.Size = new System.Drawing.Size(182, 21);
            this.m_cbItems.TabIndex = 0;
            this.m_cbItems.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.m_cbItems_DrawItem);
            this.m_cbItems.SelectedIndexChanged += new System.EventHandler(this.m_cbItems_SelectedIndexChanged);
            this.m_cbItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_cbItems_KeyDown);
            // 
            // cEnumSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cbItems);
            this.Name = "cEnumComboBox";
            this.Size = new System.Drawing.Size(182, 21);
            this.Resize += new System.EventHandler(this.cEnumSelector_Resize);
            this.SizeChanged += new System.EventHandler(this.cEnumSelector_SizeChanged);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Reapplies ItemsTexts to the existing items without rebuilding them. The loop runs over
        /// nothing if the list was never filled, and items whose position has no caption keep their
        /// current text.
        /// </summary>
        private void SetItemsTexts()
        {
            for (int i = 0; i < m_cbItems.Items.Count; i++)
            {
                cComboItem oItem = (cComboItem)m_cbItems.Items[i];
                int iIndex = m_mOriginalIndexes[Convert.ToInt64(oItem.FieldInfo.GetValue(0))];
                if (m_pTexts != null && m_pTexts.Length > iIndex) oItem.Name = m_pTexts[iIndex];
                // Reassigning the item makes the combo refresh its displayed text.
                m_cbItems.Items[i] = oItem;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private variables
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox m_cbItems;
        private System.Windows.Forms.ToolTip m_ttToolTip;

        private Type   m_enumType;
        private ImageList m_ilImages;
        private long[] m_pAcceptedValues;
        private long[] m_pRejectedValues;
        private string[] m_pTexts;

        /// <summary>
        /// Maps each shown enum value to its position at fill time. It is null until the first fill
        /// with a non-null EnumType.
        /// </summary>
        private Dictionary<long, int> m_mOriginalIndexes;
        #endregion
    }
}
