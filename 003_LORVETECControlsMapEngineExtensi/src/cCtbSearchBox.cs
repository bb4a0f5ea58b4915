/*
 * Dialog that asks for a parcel reference of up to seven uppercase characters and whether it is
 * urban or rustic. Showing the form selects urban and focuses the reference box. The OK button or
 * Enter sets Accepted and closes the form, while Escape closes it and leaves Accepted false. The
 * caller then reads the reference through GetRef, or split into block and parcel by GetBlock and
 * GetParcel, whose split point depends on the chosen type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    internal class cCtbSearchBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox gbxSearch;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.RadioButton rbtnUrban;
        private System.Windows.Forms.RadioButton rbtnRustic;
        private System.Windows.Forms.GroupBox gbxType;
        private System.Windows.Forms.TextBox txtRef;
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Public Variables
        //Miembro que se usa para saber si se ha pulsado aceptar
        public bool Accepted = false;
        #endregion

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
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
            this.gbxSearch = new System.Windows.Forms.GroupBox();
            this.txtRef = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.rbtnUrban = new System.Windows.Forms.RadioButton();
            this.rbtnRustic = new System.Windows.Forms.RadioButton();
            this.gbxType = new System.Windows.Forms.GroupBox();
            this.gbxSearch.SuspendLayout();
            this.gbxType.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxSearch
            // 
            this.gbxSearch.Controls.Add(this.txtRef);
            this.gbxSearch.Location = new System.Drawing.Point(8, 8);
            this.gbxSearch.Name = "gbxSearch";
            this.gbxSearch.Size = new System.Drawing.Size(168, 64);
            this.gbxSearch.TabIndex = 2;
            this.gbxSearch.TabStop = false;
            this.gbxSearch.Text = "Referencia";
            // 
            // txtRef
            // 
            this.txtRef.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtRef.Location = new System.Drawing.Point(16, 24);
            this.txtRef.MaxLength = 7;
            this.txtRef.Name = "txtRef";
            this.txtRef.Size = new System.Drawing.Size(136, 20);
            this.txtRef.TabIndex = 0;
            this.txtRef.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtRef_KeyDown);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(88, 80);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(96, 24);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Aceptar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // rbtnUrban
            // 
            this.rbtnUrban.AutoSize = true;
            this.rbtnUrban.Location = new System.Drawing.Point(8, 16);
            this.rbtnUrban.Name = "rbtnUrban";
            this.rbtnUrban.Size = new System.Drawing.Size(60, 17);
            this.rbtnUrban.TabIndex = 0;
            this.rbtnUrban.TabStop = true;
            this.rbtnUrban.Text = "Urbana";
            this.rbtnUrban.UseVisualStyleBackColor = true;
            // 
            // rbtnRustic
            // 
            this.rbtnRustic.AutoSize = true;
            this.rbtnRustic.Location = new System.Drawing.Point(8, 40);
            this.rbtnRustic.Name = "rbtnRustic";
            this.rbtnRustic.Size = new System.Drawing.Size(61, 17);
            this.rbtnRustic.TabIndex = 1;
            this.rbtnRustic.TabStop = true;
            this.rbtnRustic.Text = "Rústica";
            this.rbtnRustic.UseVisualStyleBackColor = true;
            // 
            // gbxType
            // 
            this.gbxType.Controls.Add(this.rbtnRustic);
            this.gbxType.Controls.Add(this.rbtnUrban);
            this.gbxType.Location = new System.Drawing.Point(184, 8);
            this.gbxType.Name = "gbxType";
            this.gbxType.Size = new System.Drawing.Size(80, 64);
            this.gbxType.TabIndex = 4;
            this.gbxType.TabStop = false;
            // 
            // cCtbSearchBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(273, 111);
            this.Controls.Add(this.gbxType);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbxSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cCtbSearchBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Búsqueda de parcela";
            this.Shown += new System.EventHandler(this.cCtbSearchBox_Shown);
            this.gbxSearch.ResumeLayout(false);
            this.gbxSearch.PerformLayout();
            this.gbxType.ResumeLayout(false);
            this.gbxType.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public cCtbSearchBox() { InitializeComponent(); }

        /// <summary>
        /// Only trimmed here; inner spaces stay, unlike in GetBlock and GetParcel.
        /// </summary>
        public string GetRef()
        {
            return txtRef.Text.Trim();
        }
        /// <summary>
        /// The block is the first five characters of the space-stripped reference for urban and the
        /// first three for rustic, or the whole reference when shorter. Urban "12345AB" gives
        /// "12345"; rustic gives "123".
        /// </summary>
        public string GetBlock()
        {
            string refe = txtRef.Text.Trim().Replace(" ", "");
            if (rbtnUrban.Checked)                
            {
                if (refe.Length < 5) return refe;
                else return refe.Substring(0, 5);
            }
            else
            {
                if (refe.Length < 3) return refe;
                else return refe.Substring(0, 3);
            }
        }
        /// <summary>
        /// The parcel is what follows the block. Urban "12345AB" gives "AB", and an urban reference
        /// of five or fewer characters gives an empty string. Rustic "12345AB" gives "45AB", but
        /// three or fewer characters return the whole reference, so rustic "12" yields "12" as both
        /// block and parcel.
        /// </summary>
        public string GetParcel()
        {
            string refe = txtRef.Text.Trim().Replace(" ", "");
            if (rbtnUrban.Checked)                
            {
                if (refe.Length <= 5) return "";
                else return refe.Substring(5);
            }
            else
            {
                if (refe.Length <= 3) return refe;
                else return refe.Substring(3);
            }
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            Accepted = true;
            this.Close();
        }

        /// <summary>
        /// Runs on every showing, so the form opens with urban selected and the cursor in the
        /// reference box.
        /// </summary>
        private void cCtbSearchBox_Shown(object sender, EventArgs e)
        {
            rbtnUrban.Checked = true;
            txtRef.Focus();
        }

        private void txtRef_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                Accepted = true;
                this.Close();
            }
            // Escape closes without setting Accepted, which the caller reads as a cancel.
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }
    }
}
