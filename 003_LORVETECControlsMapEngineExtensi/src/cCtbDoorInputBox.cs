/*
 * Asks whether to add a door and, if so, for its value and whether that value auto-numbers. The
 * caller can preset the form through the three-argument constructor, shows it, and then reads
 * Accepted, UseDoor, DoorInputText and AutoNum. The value group is enabled only while the use-door
 * box is checked. The text box and the auto-number box keep each other consistent in both
 * directions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    internal class cCtbDoorInputBox : Form
    {
        /// <summary>
        /// Set only by the accept button or by Enter in the text box, so a close through the window
        /// frame leaves it false.
        /// </summary>
        private bool _accepted = false;
        private TextBox txtText;
        private Button btnAceptar;
        private CheckBox chkAutoNum;
        private GroupBox gbxValue;
        private CheckBox chkUseDoor;

        public bool Accepted { get { return _accepted; } }
        public bool UseDoor { get { return chkUseDoor.Checked; } }
        /// <summary>
        /// The value is returned trimmed; the box itself uppercases input and caps it at ten
        /// characters.
        /// </summary>
        public string DoorInputText { get { return txtText.Text.Trim(); } }
        public bool AutoNum { get { return chkAutoNum.Checked; } }

        /// <summary>
        /// Variable necesaria del Diseñador.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public cCtbDoorInputBox()
        {
            InitializeComponent();

            // The value group starts disabled until the use-door check box or the preset
            // constructor enables it.
            gbxValue.Enabled = false;
        }

        public cCtbDoorInputBox(bool useDoor, string text, bool bAutoNum)
            : this()
        {
            // The text is assigned before the auto-number flag. Its TextChanged handler may clear
            // auto-number, and the flag set next then wins. With text "A" and bAutoNum true, the
            // box ends up checked, and its handler replaces "A" with "1".
            txtText.Text = text;
            chkAutoNum.Checked = bAutoNum;

            if (useDoor)
            {
                chkUseDoor.Checked = true;
                gbxValue.Enabled = true;
                txtText.Focus();
            }
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            _accepted = true;
            Close();
        }

        private void chkAutoNum_CheckedChanged(object sender, EventArgs e)
        {
            // Auto-number cannot start on non-numeric text; the text is reset to "1" instead.
            if (chkAutoNum.Checked && !cCadsToolBar.IsNumeric(txtText.Text))
                txtText.Text = "1";
        }

        private void chkUseDoor_CheckedChanged(object sender, EventArgs e)
        {
            gbxValue.Enabled = chkUseDoor.Checked;

            if (gbxValue.Enabled)
                txtText.Focus();
        }

        private void txtText_TextChanged(object sender, EventArgs e)
        {
            // Typing non-numeric text turns auto-number off.
            if (!cCadsToolBar.IsNumeric(txtText.Text))
                chkAutoNum.Checked = false;
        }

        private void txtText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                _accepted = true;
                Close();
            }
        }

        #region varios

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtText = new System.Windows.Forms.TextBox();
            this.btnAceptar = new System.Windows.Forms.Button();
            this.chkAutoNum = new System.Windows.Forms.CheckBox();
            this.gbxValue = new System.Windows.Forms.GroupBox();
            this.chkUseDoor = new System.Windows.Forms.CheckBox();
            this.gbxValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtText
            // 
            this.txtText.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtText.Location = new System.Drawing.Point(16, 21);
            this.txtText.MaxLength = 10;
            this.txtText.Name = "txtText";
            this.txtText.Size = new System.Drawing.Size(88, 22);
            this.txtText.TabIndex = 0;
            this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
            this.txtText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtText_KeyDown);
            // 
            // btnAceptar
            // 
            this.btnAceptar.Location = new System.Drawing.Point(72, 96);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(104, 24);
            this.btnAceptar.TabIndex = 1;
            this.btnAceptar.Text = "&Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            // 
            // chkAutoNum
            // 
            this.chkAutoNum.AutoSize = true;
            this.chkAutoNum.Location = new System.Drawing.Point(120, 24);
            this.chkAutoNum.Name = "chkAutoNum";
            this.chkAutoNum.Size = new System.Drawing.Size(91, 17);
            this.chkAutoNum.TabIndex = 1;
            this.chkAutoNum.Text = "Autonumérico";
            this.chkAutoNum.UseVisualStyleBackColor = true;
            this.chkAutoNum.CheckedChanged += new System.EventHandler(this.chkAutoNum_CheckedChanged);
            // 
            // gbxValue
            // 
            this.gbxValue.Controls.Add(this.chkAutoNum);
            this.gbxValue.Controls.Add(this.txtText);
            this.gbxValue.Location = new System.Drawing.Point(16, 32);
            this.gbxValue.Name = "gbxValue";
            this.gbxValue.Size = new System.Drawing.Size(216, 56);
            this.gbxValue.TabIndex = 0;
            this.gbxValue.TabStop = false;
            this.gbxValue.Text = "Valor:";
            // 
            // chkUseDoor
            // 
            this.chkUseDoor.AutoSize = true;
            this.chkUseDoor.Location = new System.Drawing.Point(8, 8);
            this.chkUseDoor.Name = "chkUseDoor";
            this.chkUseDoor.Size = new System.Drawing.Size(89, 17);
            this.chkUseDoor.TabIndex = 2;
            this.chkUseDoor.Text = "Añadir puerta";
            this.chkUseDoor.UseVisualStyleBackColor = true;
            this.chkUseDoor.CheckedChanged += new System.EventHandler(this.chkUseDoor_CheckedChanged);
            // 
            // cCtbDoorInputBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(244, 126);
            this.Controls.Add(this.chkUseDoor);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.gbxValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cCtbDoorInputBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuración texto de uso";
            this.gbxValue.ResumeLayout(false);
            this.gbxValue.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion varios
    }
}
