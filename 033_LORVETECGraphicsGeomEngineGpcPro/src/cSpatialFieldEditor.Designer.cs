namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    partial class cSpatialFieldEditor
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

        #region Código generado por el Diseñador de componentes

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_cbField = new System.Windows.Forms.ComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_stSpatialSearchPic = new LORVETEC.Utils.GUI.CommonControls.cPictureBoxArray();
            this.m_cbSpatialSearchMode = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.m_stSpatialSearchHelp = new LORVETEC.Utils.GUI.CommonControls.cLabelArray();
            this.m_gfcInput = new LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI.cGPCSourceChooser();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_btSQLQuery = new System.Windows.Forms.Button();
            this.m_edSQLFilter = new System.Windows.Forms.TextBox();
            this.m_baseEditor = new LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor();
            this.m_stFieldConfig.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_stSpatialSearchPic)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stFieldConfig
            // 
            this.m_stFieldConfig.Controls.Add(this.groupBox2);
            this.m_stFieldConfig.Controls.Add(this.groupBox3);
            this.m_stFieldConfig.Controls.Add(this.m_gfcInput);
            this.m_stFieldConfig.Controls.Add(this.groupBox4);
            this.m_stFieldConfig.Controls.Add(this.m_baseEditor);
            this.m_stFieldConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stFieldConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stFieldConfig.Location = new System.Drawing.Point(0, 0);
            this.m_stFieldConfig.Name = "m_stFieldConfig";
            this.m_stFieldConfig.Size = new System.Drawing.Size(372, 485);
            this.m_stFieldConfig.TabIndex = 5;
            this.m_stFieldConfig.TabStop = false;
            this.m_stFieldConfig.Text = "Campo De Búsqueda Espacial";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.m_cbField);
            this.groupBox2.Location = new System.Drawing.Point(6, 272);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(360, 48);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Campo de la Fuente";
            // 
            // m_cbField
            // 
            this.m_cbField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cbField.FormattingEnabled = true;
            this.m_cbField.Location = new System.Drawing.Point(6, 19);
            this.m_cbField.Name = "m_cbField";
            this.m_cbField.Size = new System.Drawing.Size(348, 21);
            this.m_cbField.TabIndex = 0;
            this.m_cbField.SelectedIndexChanged += new System.EventHandler(this.m_cbField_SelectedIndexChanged);
            this.m_cbField.TextUpdate += new System.EventHandler(this.m_cbField_SelectedIndexChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.m_stSpatialSearchPic);
            this.groupBox3.Controls.Add(this.m_stSpatialSearchHelp);
            this.groupBox3.Controls.Add(this.m_cbSpatialSearchMode);
            this.groupBox3.Location = new System.Drawing.Point(6, 88);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(360, 97);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Tipo de Búsqueda Espacial";
            // 
            // m_stSpatialSearchPic
            // 
            this.m_stSpatialSearchPic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_stSpatialSearchPic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_stSpatialSearchPic.EnumComboBox = this.m_cbSpatialSearchMode;
            this.m_stSpatialSearchPic.Index = -1;
            this.m_stSpatialSearchPic.Location = new System.Drawing.Point(276, 19);
            this.m_stSpatialSearchPic.Name = "m_stSpatialSearchPic";
            this.m_stSpatialSearchPic.Size = new System.Drawing.Size(78, 72);
            this.m_stSpatialSearchPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_stSpatialSearchPic.TabIndex = 4;
            this.m_stSpatialSearchPic.TabStop = false;
            // 
            // m_cbSpatialSearchMode
            // 
            this.m_cbSpatialSearchMode.AcceptedValues = null;
            this.m_cbSpatialSearchMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cbSpatialSearchMode.EnumType = null;
            this.m_cbSpatialSearchMode.ItemsImageList = null;
            this.m_cbSpatialSearchMode.ItemsTexts = null;
            this.m_cbSpatialSearchMode.Location = new System.Drawing.Point(6, 19);
            this.m_cbSpatialSearchMode.Name = "m_cbSpatialSearchMode";
            this.m_cbSpatialSearchMode.RejectedValues = null;
            this.m_cbSpatialSearchMode.Size = new System.Drawing.Size(268, 21);
            this.m_cbSpatialSearchMode.Sorted = false;
            this.m_cbSpatialSearchMode.TabIndex = 0;
            this.m_cbSpatialSearchMode.Value = -1;
            this.m_cbSpatialSearchMode.SelectionChanged += new System.EventHandler(this.m_cbSpatialSearchMode_SelectionChanged);
            // 
            // m_stSpatialSearchHelp
            // 
            this.m_stSpatialSearchHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stSpatialSearchHelp.DefaultText = "";
            this.m_stSpatialSearchHelp.EnumComboBox = this.m_cbSpatialSearchMode;
            this.m_stSpatialSearchHelp.ForeColor = System.Drawing.Color.Blue;
            this.m_stSpatialSearchHelp.Index = -1;
            this.m_stSpatialSearchHelp.Location = new System.Drawing.Point(6, 43);
            this.m_stSpatialSearchHelp.Name = "m_stSpatialSearchHelp";
            this.m_stSpatialSearchHelp.Size = new System.Drawing.Size(264, 48);
            this.m_stSpatialSearchHelp.TabIndex = 3;
            this.m_stSpatialSearchHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_gfcInput
            // 
            this.m_gfcInput.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_gfcInput.AllowDrop = true;
            this.m_gfcInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gfcInput.Location = new System.Drawing.Point(6, 19);
            this.m_gfcInput.Name = "m_gfcInput";
            this.m_gfcInput.Size = new System.Drawing.Size(360, 63);
            this.m_gfcInput.Source = null;
            this.m_gfcInput.TabIndex = 10;
            this.m_gfcInput.SourceChanged += new System.EventHandler(this.m_gfcInput_SourceChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.m_btSQLQuery);
            this.groupBox4.Controls.Add(this.m_edSQLFilter);
            this.groupBox4.Location = new System.Drawing.Point(6, 191);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(360, 75);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Filtro SQL";
            // 
            // m_btSQLQuery
            // 
            this.m_btSQLQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btSQLQuery.Image = global::TcGpcFieldComposer.Properties.Resources.Formula;
            this.m_btSQLQuery.Location = new System.Drawing.Point(329, 19);
            this.m_btSQLQuery.Name = "m_btSQLQuery";
            this.m_btSQLQuery.Size = new System.Drawing.Size(25, 25);
            this.m_btSQLQuery.TabIndex = 7;
            this.m_btSQLQuery.UseVisualStyleBackColor = true;
            this.m_btSQLQuery.Click += new System.EventHandler(this.m_btSQLQuery_Click);
            // 
            // m_edSQLFilter
            // 
            this.m_edSQLFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edSQLFilter.Location = new System.Drawing.Point(6, 19);
            this.m_edSQLFilter.Multiline = true;
            this.m_edSQLFilter.Name = "m_edSQLFilter";
            this.m_edSQLFilter.Size = new System.Drawing.Size(317, 50);
            this.m_edSQLFilter.TabIndex = 0;
            this.m_edSQLFilter.TextChanged += new System.EventHandler(this.m_edSQLFilter_TextChanged);
            // 
            // m_baseEditor
            // 
            this.m_baseEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_baseEditor.AutoScroll = true;
            this.m_baseEditor.AutoScrollMinSize = new System.Drawing.Size(250, 125);
            this.m_baseEditor.CurrentObject = null;
            this.m_baseEditor.GPCProgram = null;
            this.m_baseEditor.Location = new System.Drawing.Point(6, 326);
            this.m_baseEditor.Name = "m_baseEditor";
            this.m_baseEditor.Size = new System.Drawing.Size(360, 138);
            this.m_baseEditor.TabIndex = 8;
            this.m_baseEditor.NameChanged += new System.EventHandler(this.m_baseEditor_NameChanged);
            // 
            // cSpatialFieldEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(350, 485);
            this.Controls.Add(this.m_stFieldConfig);
            this.Name = "cSpatialFieldEditor";
            this.Size = new System.Drawing.Size(372, 485);
            this.m_stFieldConfig.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_stSpatialSearchPic)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private global::System.Windows.Forms.GroupBox m_stFieldConfig;
        private global::LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor m_baseEditor;
        private global::System.Windows.Forms.GroupBox groupBox2;
        private global::System.Windows.Forms.ComboBox m_cbField;
        private global::System.Windows.Forms.GroupBox groupBox3;
        private global::LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbSpatialSearchMode;
        private global::LORVETEC.Utils.GUI.CommonControls.cLabelArray m_stSpatialSearchHelp;
        private global::LORVETEC.Utils.GUI.CommonControls.cPictureBoxArray m_stSpatialSearchPic;
        private global::LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI.cGPCSourceChooser m_gfcInput;
        private global::System.Windows.Forms.GroupBox groupBox4;
        private global::System.Windows.Forms.TextBox m_edSQLFilter;
        private global::System.Windows.Forms.Button m_btSQLQuery;
    }
}
