/*
 * Builds the layout of the modal edition form: a 40-pixel panel docked at the bottom that holds
 * Aceptar and Cancelar buttons. The buttons' clicks go to handlers in the form's other part, and
 * the designer container is disposed along with the form.
 */
namespace LORVETEC.Utils.GUI.CommonControls.EditionPanel
{
    internal partial class cEditionPanelModalForm
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only during managed disposal and only if one exists;
            // InitializeComponent here never creates one.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_stButtons = new System.Windows.Forms.Panel();
            this.m_btAccept = new System.Windows.Forms.Button();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_stButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stButtons
            // 
            this.m_stButtons.Controls.Add(this.m_btAccept);
            this.m_stButtons.Controls.Add(this.m_btCancel);
            this.m_stButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_stButtons.Location = new System.Drawing.Point(0, 346);
            this.m_stButtons.Name = "m_stButtons";
            this.m_stButtons.Size = new System.Drawing.Size(492, 40);
            this.m_stButtons.TabIndex = 14;
            // 
            // m_btAccept
            // 
            this.m_btAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btAccept.Image = global::LORVETEC.Utils.GUI.Properties.Resources.Tick3;
            this.m_btAccept.Location = new System.Drawing.Point(311, 6);
            this.m_btAccept.Name = "m_btAccept";
            this.m_btAccept.Size = new System.Drawing.Size(84, 27);
            this.m_btAccept.TabIndex = 7;
            this.m_btAccept.Text = "Aceptar";
            this.m_btAccept.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_btAccept.UseVisualStyleBackColor = true;
            this.m_btAccept.Click += new System.EventHandler(this.m_btAccept_Click);
            // 
            // m_btCancel
            // 
            this.m_btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btCancel.Image = global::LORVETEC.Utils.GUI.Properties.Resources.strike2;
            this.m_btCancel.Location = new System.Drawing.Point(401, 6);
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.Size = new System.Drawing.Size(84, 27);
            this.m_btCancel.TabIndex = 7;
            this.m_btCancel.Text = "Cancelar";
            this.m_btCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_btCancel.UseVisualStyleBackColor = true;
            this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
            // 
            // cEditionPanelModalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 386);
            this.Controls.Add(this.m_stButtons);
            this.Name = "cEditionPanelModalForm";
            this.Text = "EditionPanelModalForm";
            this.m_stButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel m_stButtons;
        private System.Windows.Forms.Button m_btAccept;
        private System.Windows.Forms.Button m_btCancel;
    }
}
