/*
 * Shows a control supplied by the caller as a dialog, above the Accept/Cancel bar. The dialog
 * closes with OK unless an AcceptClick handler cancels it, or with Cancel from the other button,
 * and it centers itself once shown.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace LORVETEC.Utils.GUI.CommonControls.EditionPanel
{
    internal partial class cEditionPanelModalForm : Form
    {
        private Control m_oContent;

        public cEditionPanelModalForm()
        {
            this.InitializeComponent();
        }

        public Control Content
        {
            get
            {
                return this.m_oContent;
            }
            set
            {
                this.m_oContent = value;
                if (this.m_oContent != null)
                {
                    this.m_oContent.Parent = this;
                    // The control at index 0 in the z-order is docked last, so a Fill-docked
                    // content gets the space left above the bottom button panel.
                    this.Controls.SetChildIndex(this.m_oContent, 0);
                }
            }
        }

        public event CancelEventHandler AcceptClick;
        private void m_btAccept_Click(object sender, EventArgs e)
        {
            if (AcceptClick != null)
            {
                CancelEventArgs oE = new CancelEventArgs();
                AcceptClick(this, oE);
                // A handler that sets Cancel keeps the dialog open, because DialogResult is then
                // left unset.
                if (oE.Cancel) return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void m_btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.CenterToScreen();
        }
    }
}
