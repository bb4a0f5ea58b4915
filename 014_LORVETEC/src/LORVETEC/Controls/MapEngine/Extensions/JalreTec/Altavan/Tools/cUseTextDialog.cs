/*
 * Lets the user pick between an option's full key and its abbreviation: the checkbox swaps the
 * read-only text, Enter presses the OK button, and the caller reads Abreviated and Value.
 */
using System;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Tools {
    internal partial class cUseTextDialog : Form {
        /// <summary>
        /// Stays null with the parameterless constructor, where the disabled group keeps the
        /// checkbox from firing.
        /// </summary>
        private cUseTextTool.cUseOption m_oOption;

        public bool Abreviated {
            get { return m_chAbreviated.Checked; }
        }

        public string Value {
            get { return m_edValue.Text.Trim(); }
        }

        public cUseTextDialog () {
            InitializeComponent();

            m_stValue.Enabled = false;
        }

        public cUseTextDialog (bool bUseAbreviations, cUseTextTool.cUseOption oOption) : this() {
            m_stValue.Enabled = true;
            m_oOption = oOption;
            m_chAbreviated.Checked = bUseAbreviations;
            // Called directly because setting Checked to its current value raises no
            // CheckedChanged, which would leave the box empty.
            m_chAbreviated_CheckedChanged(null, null);
        }

        private void txtText_KeyDown (object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) { btnAceptar.PerformClick(); }
        }

        private void m_chAbreviated_CheckedChanged (object sender, EventArgs e) {
            m_edValue.Text = m_chAbreviated.Checked ? m_oOption.Abreviation : m_oOption.Key;
        }
    }
}
