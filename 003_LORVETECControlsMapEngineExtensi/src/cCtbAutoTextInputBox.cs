/*
 * Small modal box that edits the text for the automatic text tool and whether it auto-numbers. The
 * text box and the auto-number check box keep each other consistent through their change handlers.
 * The caller checks Accepted and then reads InputText and AutoNum.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Texto (y autonumeración) de la herramienta de texto automático. Como cCtbDoorInputBox:
    /// Accepted sólo con Aceptar o Return en la caja de texto.
    /// </summary>
    internal class cCtbAutoTextInputBox : Form
    {
        /// <summary>
        /// Becomes true only in btnAceptar_Click, so closing the window any other way leaves it
        /// false.
        /// </summary>
        private bool _accepted = false;
        private Label lblDescription;
        private TextBox txtText;
        private CheckBox chkAutoNum;
        private Button btnAceptar;

        public bool Accepted { get { return _accepted; } }
        public string InputText { get { return txtText.Text.Trim(); } }
        public bool AutoNum { get { return chkAutoNum.Checked; } }

        public cCtbAutoTextInputBox(string text, bool bAutoNum, string description)
        {
            InitializeComponent();
            lblDescription.Text = description != null ? description : "";
            txtText.Text = text;
            // The text is set before this line, so a true bAutoNum with text that
            // cCadsToolBar.IsNumeric rejects replaces that text with "1".
            chkAutoNum.Checked = bAutoNum;
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            _accepted = true;
            Close();
        }

        private void chkAutoNum_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAutoNum.Checked && !cCadsToolBar.IsNumeric(txtText.Text))
                txtText.Text = "1";
        }

        private void txtText_TextChanged(object sender, EventArgs e)
        {
            if (!cCadsToolBar.IsNumeric(txtText.Text))
                chkAutoNum.Checked = false;
        }

        private void txtText_KeyDown(object sender, KeyEventArgs e)
        {
            // Return in the text box accepts the same way the button does.
            if (e.KeyCode == Keys.Return)
                btnAceptar_Click(sender, e);
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.txtText = new TextBox();
            this.chkAutoNum = new CheckBox();
            this.btnAceptar = new Button();
            this.lblDescription.Location = new Point(16, 8);
            this.lblDescription.Size = new Size(216, 16);
            this.txtText.CharacterCasing = CharacterCasing.Upper;
            this.txtText.Location = new Point(16, 28);
            this.txtText.Size = new Size(120, 20);
            this.txtText.TextChanged += new EventHandler(this.txtText_TextChanged);
            this.txtText.KeyDown += new KeyEventHandler(this.txtText_KeyDown);
            this.chkAutoNum.Location = new Point(144, 28);
            this.chkAutoNum.Size = new Size(96, 20);
            this.chkAutoNum.Text = "Autonumérico";
            this.chkAutoNum.CheckedChanged += new EventHandler(this.chkAutoNum_CheckedChanged);
            this.btnAceptar.Location = new Point(72, 60);
            this.btnAceptar.Size = new Size(104, 24);
            this.btnAceptar.Text = "&Aceptar";
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.ClientSize = new Size(248, 92);
            this.Controls.AddRange(new Control[] { this.lblDescription, this.txtText, this.chkAutoNum, this.btnAceptar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Configuración texto automático";
        }
    }
}
