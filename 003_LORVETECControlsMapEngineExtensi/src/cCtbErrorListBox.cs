/*
 * Fixed-size dialog that shows a description line above a list of errors and closes with a single
 * button. It builds its controls in the constructor and leaves their content to the code that
 * creates it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Lista de errores del chequeo del croquis: el llamador rellena lblDescription y lbxErrors.
    /// </summary>
    internal class cCtbErrorListBox : Form
    {
        /// <summary>
        /// Internal rather than private, so code in the same assembly can fill these before showing
        /// the form.
        /// </summary>
        internal Label lblDescription;
        internal ListBox lbxErrors;
        private Button btnAceptar;

        public cCtbErrorListBox()
        {
            this.lblDescription = new Label();
            this.lbxErrors = new ListBox();
            this.btnAceptar = new Button();
            this.lblDescription.Location = new Point(8, 8);
            this.lblDescription.Size = new Size(376, 16);
            this.lbxErrors.Location = new Point(8, 28);
            this.lbxErrors.Size = new Size(376, 200);
            // Long error lines scroll sideways instead of being cut off.
            this.lbxErrors.HorizontalScrollbar = true;
            this.btnAceptar.Location = new Point(144, 236);
            this.btnAceptar.Size = new Size(104, 24);
            this.btnAceptar.Text = "&Aceptar";
            // With this DialogResult the button closes a form shown by ShowDialog, and
            // AcceptButton makes Enter do the same.
            this.btnAceptar.DialogResult = DialogResult.OK;
            this.ClientSize = new Size(392, 268);
            this.Controls.AddRange(new Control[] { this.lblDescription, this.lbxErrors, this.btnAceptar });
            this.AcceptButton = this.btnAceptar;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
