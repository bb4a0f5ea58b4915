namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer
{
    partial class cBaseFieldEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
            this.m_cbType = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.m_edName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_nPrecission = new System.Windows.Forms.NumericUpDown();
            this.m_nWidth = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_stFieldConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nPrecission)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // m_stFieldConfig
            // 
            this.m_stFieldConfig.Controls.Add(this.m_cbType);
            this.m_stFieldConfig.Controls.Add(this.m_edName);
            this.m_stFieldConfig.Controls.Add(this.label5);
            this.m_stFieldConfig.Controls.Add(this.m_nPrecission);
            this.m_stFieldConfig.Controls.Add(this.m_nWidth);
            this.m_stFieldConfig.Controls.Add(this.label2);
            this.m_stFieldConfig.Controls.Add(this.label1);
            this.m_stFieldConfig.Controls.Add(this.label3);
            this.m_stFieldConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stFieldConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stFieldConfig.Location = new System.Drawing.Point(0, 0);
            this.m_stFieldConfig.Name = "m_stFieldConfig";
            this.m_stFieldConfig.Size = new System.Drawing.Size(258, 125);
            this.m_stFieldConfig.TabIndex = 5;
            this.m_stFieldConfig.TabStop = false;
            this.m_stFieldConfig.Text = "Parámetros Básicos";
            // 
            // m_cbType
            // 
            this.m_cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cbType.EnumType = null;
            this.m_cbType.ItemsImageList = null;
            this.m_cbType.Location = new System.Drawing.Point(64, 45);
            this.m_cbType.Name = "m_cbType";
            this.m_cbType.Size = new System.Drawing.Size(182, 21);
            this.m_cbType.Sorted = true;
            this.m_cbType.TabIndex = 2;
            this.m_cbType.Value = ((long)(-1));
            this.m_cbType.SelectionChanged += new System.EventHandler(this.m_cbType_SelectedIndexChanged);
            // 
            // m_edName
            // 
            this.m_edName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edName.Location = new System.Drawing.Point(64, 19);
            this.m_edName.Name = "m_edName";
            this.m_edName.Size = new System.Drawing.Size(182, 20);
            this.m_edName.TabIndex = 1;
            this.m_edName.TextChanged += new System.EventHandler(this.m_edName_TextChanged);
            // 
            // label5
            // 
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(6, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 18);
            this.label5.TabIndex = 4;
            this.label5.Text = "Nombre :";
            // 
            // m_nPrecission
            // 
            this.m_nPrecission.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nPrecission.Location = new System.Drawing.Point(64, 98);
            this.m_nPrecission.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nPrecission.Name = "m_nPrecission";
            this.m_nPrecission.Size = new System.Drawing.Size(182, 20);
            this.m_nPrecission.TabIndex = 4;
            this.m_nPrecission.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nPrecission.ValueChanged += new System.EventHandler(this.m_nPrecission_ValueChanged);
            // 
            // m_nWidth
            // 
            this.m_nWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nWidth.Location = new System.Drawing.Point(64, 72);
            this.m_nWidth.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nWidth.Name = "m_nWidth";
            this.m_nWidth.Size = new System.Drawing.Size(182, 20);
            this.m_nWidth.TabIndex = 3;
            this.m_nWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nWidth.ValueChanged += new System.EventHandler(this.m_nWidth_ValueChanged);
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(6, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "Ancho :";
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(6, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Tipo :";
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(6, 100);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 18);
            this.label3.TabIndex = 4;
            this.label3.Text = "Precisión :";
            // 
            // cBaseFieldEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(250, 125);
            this.Controls.Add(this.m_stFieldConfig);
            this.Name = "cBaseFieldEditor";
            this.Size = new System.Drawing.Size(258, 125);
            this.m_stFieldConfig.ResumeLayout(false);
            this.m_stFieldConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nPrecission)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nWidth)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_stFieldConfig;
        private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbType;
        private System.Windows.Forms.TextBox m_edName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_nPrecission;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_nWidth;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
