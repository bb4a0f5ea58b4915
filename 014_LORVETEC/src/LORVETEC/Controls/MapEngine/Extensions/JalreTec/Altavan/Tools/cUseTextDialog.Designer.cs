using System;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Tools {
    partial class cUseTextDialog : Form {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose (bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent () {
            this.btnAceptar = new System.Windows.Forms.Button();
            this.m_chAbreviated = new System.Windows.Forms.CheckBox();
            this.m_edValue = new System.Windows.Forms.TextBox();
            this.m_stValue = new System.Windows.Forms.GroupBox();
            this.m_stValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAceptar
            // 
            this.btnAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAceptar.Location = new System.Drawing.Point(73, 98);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(104, 24);
            this.btnAceptar.TabIndex = 1;
            this.btnAceptar.Text = "&Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            // 
            // m_chAbreviated
            // 
            this.m_chAbreviated.AutoSize = true;
            this.m_chAbreviated.Location = new System.Drawing.Point(6, 19);
            this.m_chAbreviated.Name = "m_chAbreviated";
            this.m_chAbreviated.Size = new System.Drawing.Size(129, 17);
            this.m_chAbreviated.TabIndex = 2;
            this.m_chAbreviated.Text = "Usar Texto Abreviado";
            this.m_chAbreviated.UseVisualStyleBackColor = true;
            this.m_chAbreviated.CheckedChanged += new System.EventHandler(this.m_chAbreviated_CheckedChanged);
            // 
            // m_edValue
            // 
            this.m_edValue.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.m_edValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_edValue.Location = new System.Drawing.Point(6, 42);
            this.m_edValue.MaxLength = 10;
            this.m_edValue.Name = "m_edValue";
            this.m_edValue.ReadOnly = true;
            this.m_edValue.Size = new System.Drawing.Size(204, 22);
            this.m_edValue.TabIndex = 0;
            this.m_edValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtText_KeyDown);
            // 
            // m_stValue
            // 
            this.m_stValue.Controls.Add(this.m_chAbreviated);
            this.m_stValue.Controls.Add(this.m_edValue);
            this.m_stValue.Location = new System.Drawing.Point(12, 12);
            this.m_stValue.Name = "m_stValue";
            this.m_stValue.Size = new System.Drawing.Size(220, 78);
            this.m_stValue.TabIndex = 0;
            this.m_stValue.TabStop = false;
            this.m_stValue.Text = "Valor:";
            // 
            // cUseTextDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(244, 134);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.m_stValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cUseTextDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuración texto de uso";
            this.m_stValue.ResumeLayout(false);
            this.m_stValue.PerformLayout();
            this.ResumeLayout(false);
        }

        private Button btnAceptar;
        private CheckBox m_chAbreviated;
        private TextBox m_edValue;
        private GroupBox m_stValue;
    }
}
