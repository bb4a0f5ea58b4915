using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{

    /// <summary>
    /// A label holding an array of strings and an index; it shows the string
    /// at that index, or the default text when the index is out of range.
    /// </summary>
    [
        DefaultProperty("Text"),
        ToolboxItem(true)
    ]
    public class cLabelArray : Label
    {

        //  Private variables.
        private String[] m_pTexts;
        /// <summary>
        /// Linked drop-down; while set, its ValueIndex drives Index.
        /// </summary>
        private cEnumComboBox m_cbEnumComboBox;
        private string m_defaultText = "";
        /// <summary>
        /// -1 means no text is selected and the default text shows.
        /// </summary>
        private long m_index = -1;


        /// <summary>
        /// Sets the class up for default properties
        /// </summary>
        public cLabelArray()
        {
            ForeColor = Color.Blue;
            TextAlign = ContentAlignment.MiddleCenter;
            AutoSize = false;
            // Takes the text present at construction as the default text, so the label starts by
            // showing it.
            DefaultText = Text;
        }

        protected override void Dispose(bool disposing)
        {
            // Setting null unhooks the SelectionChanged handler so the drop-down no longer keeps
            // this label alive.
            EnumComboBox = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the text shown when no valid index is selected.
        /// </summary>
        [DefaultValue("LabelDictionary"), Localizable(true)]
        public string DefaultText
        {
            get { return m_defaultText; }
            set
            {
                m_defaultText = value;
                RefreshDialog();
            }
        }

        /// <summary>
        /// Gets or sets the array of strings containing text messages
        /// to print.
        /// </summary>
        [Localizable(true), DefaultValue((string)null)]
        public string[] Texts
        {
            get { return m_pTexts; }
            set
            {
                m_pTexts = value;
                // Takes over the drop-down's current index, if one is linked, so the new array is
                // shown at that selection.
                OnComboSelectionChanged(null, null);
                RefreshDialog();
            } // end set Texts
        } // end Texts


        /// <summary>
        /// Gets or sets the array index of the string in m_pTexts to print;
        /// an index out of range shows the default text.
        /// </summary>
        [DefaultValue(-1)]
        public long Index
        {
            get { return m_index; }
            set
            {
                m_index = value;
                RefreshDialog();
            }
        } // end Index

        [DefaultValue(false), Browsable(true)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// Gets or sets this label's EnumComboBox.
        /// </summary>
        public cEnumComboBox EnumComboBox
        {
            get { return m_cbEnumComboBox; }
            set
            {
                // Assigning the same drop-down again returns early so the handler is never
                // attached twice.
                if (m_cbEnumComboBox == value) return;
                if (m_cbEnumComboBox != null)
                    m_cbEnumComboBox.SelectionChanged -= OnComboSelectionChanged;
                m_cbEnumComboBox = value;
                if (m_cbEnumComboBox != null)
                    m_cbEnumComboBox.SelectionChanged += OnComboSelectionChanged;
            }
        }

        /// <summary>
        /// Scans the array of texts and writes it in the this.Text area.
        /// Reads the array index and writes the appropriate text.
        /// </summary>
        public void RefreshDialog()
        {
            string text = m_defaultText;

            // Any index below zero, at or past the array length, or with no array shows the
            // default text.
            if (m_index >= 0 && (m_pTexts != null) && (m_index < m_pTexts.Length))
            {
                text = m_pTexts[m_index];
            }
            else
            {
                // Resets an invalid index to -1, so a later, longer array does not bring back the
                // old index.
                m_index = -1;
            } // end if-else

            Text = text;

        } // end RefreshDialog

        /// <summary>
        /// If the selection changes on the combo box, take over
        /// its index and refresh this label's text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComboSelectionChanged(object sender, EventArgs e)
        {
            if (m_cbEnumComboBox == null) return;
            // Stores the index directly rather than through Index, so RefreshDialog runs only
            // once.
            m_index = m_cbEnumComboBox.ValueIndex;
            RefreshDialog();
        }



    } // end cLabelArray class
} // end LORVETEC.Utils.GUI.CommonControls namespace
