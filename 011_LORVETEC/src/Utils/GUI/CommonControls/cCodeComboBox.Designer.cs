namespace LORVETEC.Utils.GUI.CommonControls
{
    partial class cCodeComboBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_cbText = new System.Windows.Forms.ComboBox();
            this.m_cbCode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // m_cbText
            // 
            this.m_cbText.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_cbText.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cbText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_cbText.FormattingEnabled = true;
            this.m_cbText.Location = new System.Drawing.Point(60, 0);
            this.m_cbText.Name = "m_cbText";
            this.m_cbText.Size = new System.Drawing.Size(153, 21);
            this.m_cbText.TabIndex = 0;
            this.m_cbText.SelectedIndexChanged += new System.EventHandler(this.m_cbText_SelectedIndexChanged);
            this.m_cbText.Leave += new System.EventHandler(this.m_cbText_Leave);
            this.m_cbText.TextUpdate += new System.EventHandler(this.m_cbText_TextUpdate);
            // 
            // m_cbCode
            // 
            this.m_cbCode.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_cbCode.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cbCode.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_cbCode.FormattingEnabled = true;
            this.m_cbCode.Location = new System.Drawing.Point(0, 0);
            this.m_cbCode.Name = "m_cbCode";
            this.m_cbCode.Size = new System.Drawing.Size(60, 21);
            this.m_cbCode.TabIndex = 1;
            this.m_cbCode.SelectedIndexChanged += new System.EventHandler(this.m_cbCode_SelectedIndexChanged);
            this.m_cbCode.Leave += new System.EventHandler(this.m_cbText_Leave);
            this.m_cbCode.TextUpdate += new System.EventHandler(this.m_cbCode_TextUpdate);
            // 
            // cCodeComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cbText);
            this.Controls.Add(this.m_cbCode);
            this.Name = "cCodeComboBox";
            this.Size = new System.Drawing.Size(213, 22);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox m_cbText;
        private System.Windows.Forms.ComboBox m_cbCode;
    }
}
