namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    partial class cGPCExtractorPP
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCExtractorPP));
            this.m_stProperties = new System.Windows.Forms.GroupBox();
            this.cAutoSizePanel1 = new LORVETEC.Utils.GUI.CommonControls.cAutoSizePanel();
            this.cCollapsableGroupBox2 = new LORVETEC.Utils.GUI.CommonControls.cCollapsableGroupBox();
            this.m_chExtractInsiders = new System.Windows.Forms.CheckBox();
            this.m_chClip = new System.Windows.Forms.CheckBox();
            this.cCollapsableGroupBox1 = new LORVETEC.Utils.GUI.CommonControls.cCollapsableGroupBox();
            this.m_cbNamingMode = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.m_stNamingDescription = new System.Windows.Forms.Label();
            this.m_stGrid = new System.Windows.Forms.GroupBox();
            this.m_oSource = new LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI.cGPCSourceChooser();
            this.m_stGridField = new System.Windows.Forms.GroupBox();
            this.m_cbGridField = new System.Windows.Forms.ComboBox();
            this.m_stProperties.SuspendLayout();
            this.cAutoSizePanel1.SuspendLayout();
            this.cCollapsableGroupBox2.SuspendLayout();
            this.cCollapsableGroupBox1.SuspendLayout();
            this.m_stGrid.SuspendLayout();
            this.m_stGridField.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stProperties
            // 
            this.m_stProperties.Controls.Add(this.cAutoSizePanel1);
            this.m_stProperties.Controls.Add(this.m_stGrid);
            resources.ApplyResources(this.m_stProperties, "m_stProperties");
            this.m_stProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stProperties.Name = "m_stProperties";
            this.m_stProperties.TabStop = false;
            // 
            // cAutoSizePanel1
            // 
            resources.ApplyResources(this.cAutoSizePanel1, "cAutoSizePanel1");
            this.cAutoSizePanel1.Controls.Add(this.cCollapsableGroupBox2);
            this.cAutoSizePanel1.Controls.Add(this.cCollapsableGroupBox1);
            this.cAutoSizePanel1.Name = "cAutoSizePanel1";
            this.cAutoSizePanel1.ResizeParentBottom = false;
            // 
            // cCollapsableGroupBox2
            // 
            resources.ApplyResources(this.cCollapsableGroupBox2, "cCollapsableGroupBox2");
            this.cCollapsableGroupBox2.Controls.Add(this.m_chExtractInsiders);
            this.cCollapsableGroupBox2.Controls.Add(this.m_chClip);
            this.cCollapsableGroupBox2.Name = "cCollapsableGroupBox2";
            this.cCollapsableGroupBox2.TabStop = false;
            // 
            // m_chExtractInsiders
            // 
            resources.ApplyResources(this.m_chExtractInsiders, "m_chExtractInsiders");
            this.m_chExtractInsiders.Name = "m_chExtractInsiders";
            this.m_chExtractInsiders.UseVisualStyleBackColor = true;
            // 
            // m_chClip
            // 
            resources.ApplyResources(this.m_chClip, "m_chClip");
            this.m_chClip.Name = "m_chClip";
            this.m_chClip.UseVisualStyleBackColor = true;
            // 
            // cCollapsableGroupBox1
            // 
            resources.ApplyResources(this.cCollapsableGroupBox1, "cCollapsableGroupBox1");
            this.cCollapsableGroupBox1.Controls.Add(this.m_cbNamingMode);
            this.cCollapsableGroupBox1.Controls.Add(this.m_stNamingDescription);
            this.cCollapsableGroupBox1.Name = "cCollapsableGroupBox1";
            this.cCollapsableGroupBox1.TabStop = false;
            // 
            // m_cbNamingMode
            // 
            this.m_cbNamingMode.AcceptedValues = null;
            resources.ApplyResources(this.m_cbNamingMode, "m_cbNamingMode");
            this.m_cbNamingMode.EnumType = null;
            this.m_cbNamingMode.ItemsImageList = null;
            this.m_cbNamingMode.ItemsTexts = null;
            this.m_cbNamingMode.Name = "m_cbNamingMode";
            this.m_cbNamingMode.RejectedValues = null;
            this.m_cbNamingMode.Sorted = false;
            this.m_cbNamingMode.ToolTip = "";
            this.m_cbNamingMode.Value = -1;
            this.m_cbNamingMode.SelectionChanged += new System.EventHandler(this.m_cbNamingMode_SelectionChanged);
            // 
            // m_stNamingDescription
            // 
            resources.ApplyResources(this.m_stNamingDescription, "m_stNamingDescription");
            this.m_stNamingDescription.ForeColor = System.Drawing.Color.Blue;
            this.m_stNamingDescription.Name = "m_stNamingDescription";
            // 
            // m_stGrid
            // 
            resources.ApplyResources(this.m_stGrid, "m_stGrid");
            this.m_stGrid.Controls.Add(this.m_oSource);
            this.m_stGrid.Controls.Add(this.m_stGridField);
            this.m_stGrid.Name = "m_stGrid";
            this.m_stGrid.TabStop = false;
            // 
            // m_oSource
            // 
            this.m_oSource.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_oSource.AllowDrop = true;
            resources.ApplyResources(this.m_oSource, "m_oSource");
            this.m_oSource.Name = "m_oSource";
            this.m_oSource.Source = null;
            this.m_oSource.SourceType = LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI.cGPCSourceChooser.eSourceType.File;
            this.m_oSource.SourceChanged += new System.EventHandler(this.m_oSource_SourceChanged);
            // 
            // m_stGridField
            // 
            resources.ApplyResources(this.m_stGridField, "m_stGridField");
            this.m_stGridField.Controls.Add(this.m_cbGridField);
            this.m_stGridField.Name = "m_stGridField";
            this.m_stGridField.TabStop = false;
            // 
            // m_cbGridField
            // 
            resources.ApplyResources(this.m_cbGridField, "m_cbGridField");
            this.m_cbGridField.FormattingEnabled = true;
            this.m_cbGridField.Name = "m_cbGridField";
            // 
            // cGPCExtractorPP
            // 
            this.Controls.Add(this.m_stProperties);
            this.Name = "cGPCExtractorPP";
            resources.ApplyResources(this, "$this");
            this.m_stProperties.ResumeLayout(false);
            this.cAutoSizePanel1.ResumeLayout(false);
            this.cCollapsableGroupBox2.ResumeLayout(false);
            this.cCollapsableGroupBox1.ResumeLayout(false);
            this.m_stGrid.ResumeLayout(false);
            this.m_stGridField.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_stProperties;
        private System.Windows.Forms.GroupBox m_stGrid;
        private System.Windows.Forms.GroupBox m_stGridField;
        private System.Windows.Forms.ComboBox m_cbGridField;
        private System.Windows.Forms.CheckBox m_chExtractInsiders;
        private System.Windows.Forms.CheckBox m_chClip;
        private LORVETEC.Utils.GUI.CommonControls.cAutoSizePanel cAutoSizePanel1;
        private LORVETEC.Utils.GUI.CommonControls.cCollapsableGroupBox cCollapsableGroupBox2;
        private LORVETEC.Utils.GUI.CommonControls.cCollapsableGroupBox cCollapsableGroupBox1;
        private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbNamingMode;
        private System.Windows.Forms.Label m_stNamingDescription;
        private GUI.cGPCSourceChooser m_oSource;


    }
}
