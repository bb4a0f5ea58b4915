namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    partial class GpcJoinerPropertyPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpcJoinerPropertyPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_rbByPath = new System.Windows.Forms.RadioButton();
            this.m_rbAll = new System.Windows.Forms.RadioButton();
            this.m_rbByFeatureName = new System.Windows.Forms.RadioButton();
            this.m_stHelp = new System.Windows.Forms.Label();
            this.m_stAdvancedOptions = new System.Windows.Forms.GroupBox();
            this.m_edFeatureName = new System.Windows.Forms.TextBox();
            this.m_chUsePathAsFeatureName = new System.Windows.Forms.CheckBox();
            this.m_chSetFeatureName = new System.Windows.Forms.CheckBox();
            this.m_chClearResultPath = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.m_stAdvancedOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.m_stHelp);
            this.groupBox1.Controls.Add(this.m_stAdvancedOptions);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_rbByPath);
            this.groupBox2.Controls.Add(this.m_rbAll);
            this.groupBox2.Controls.Add(this.m_rbByFeatureName);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_rbByPath
            // 
            resources.ApplyResources(this.m_rbByPath, "m_rbByPath");
            this.m_rbByPath.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_rbByPath.Name = "m_rbByPath";
            this.m_rbByPath.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_rbByPath_MouseMove);
            this.m_rbByPath.CheckedChanged += new System.EventHandler(this.m_rbAll_CheckedChanged);
            // 
            // m_rbAll
            // 
            resources.ApplyResources(this.m_rbAll, "m_rbAll");
            this.m_rbAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_rbAll.Name = "m_rbAll";
            this.m_rbAll.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_rbAll_MouseMove);
            this.m_rbAll.CheckedChanged += new System.EventHandler(this.m_rbAll_CheckedChanged);
            // 
            // m_rbByFeatureName
            // 
            resources.ApplyResources(this.m_rbByFeatureName, "m_rbByFeatureName");
            this.m_rbByFeatureName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_rbByFeatureName.Name = "m_rbByFeatureName";
            this.m_rbByFeatureName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_rbByFeatureName_MouseMove);
            this.m_rbByFeatureName.CheckedChanged += new System.EventHandler(this.m_rbAll_CheckedChanged);
            // 
            // m_stHelp
            // 
            resources.ApplyResources(this.m_stHelp, "m_stHelp");
            this.m_stHelp.ForeColor = System.Drawing.Color.Blue;
            this.m_stHelp.Name = "m_stHelp";
            // 
            // m_stAdvancedOptions
            // 
            resources.ApplyResources(this.m_stAdvancedOptions, "m_stAdvancedOptions");
            this.m_stAdvancedOptions.Controls.Add(this.m_edFeatureName);
            this.m_stAdvancedOptions.Controls.Add(this.m_chUsePathAsFeatureName);
            this.m_stAdvancedOptions.Controls.Add(this.m_chSetFeatureName);
            this.m_stAdvancedOptions.Controls.Add(this.m_chClearResultPath);
            this.m_stAdvancedOptions.Name = "m_stAdvancedOptions";
            this.m_stAdvancedOptions.TabStop = false;
            // 
            // m_edFeatureName
            // 
            resources.ApplyResources(this.m_edFeatureName, "m_edFeatureName");
            this.m_edFeatureName.Name = "m_edFeatureName";
            // 
            // m_chUsePathAsFeatureName
            // 
            resources.ApplyResources(this.m_chUsePathAsFeatureName, "m_chUsePathAsFeatureName");
            this.m_chUsePathAsFeatureName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_chUsePathAsFeatureName.Name = "m_chUsePathAsFeatureName";
            this.m_chUsePathAsFeatureName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_chUsePathAsFeatureName_MouseMove);
            this.m_chUsePathAsFeatureName.CheckedChanged += new System.EventHandler(this.m_chUsePathAsFeatureName_CheckedChanged);
            // 
            // m_chSetFeatureName
            // 
            this.m_chSetFeatureName.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_chSetFeatureName, "m_chSetFeatureName");
            this.m_chSetFeatureName.Name = "m_chSetFeatureName";
            this.m_chSetFeatureName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_chSetFeatureName_MouseMove);
            this.m_chSetFeatureName.CheckedChanged += new System.EventHandler(this.m_chSetFeatureName_CheckedChanged);
            // 
            // m_chClearResultPath
            // 
            resources.ApplyResources(this.m_chClearResultPath, "m_chClearResultPath");
            this.m_chClearResultPath.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_chClearResultPath.Name = "m_chClearResultPath";
            this.m_chClearResultPath.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_chClearResultPath_MouseMove);
            this.m_chClearResultPath.CheckedChanged += new System.EventHandler(this.m_chClearResultPath_CheckedChanged);
            // 
            // GpcJoinerPropertyPage
            // 
            this.Controls.Add(this.groupBox1);
            this.Name = "GpcJoinerPropertyPage";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.m_stAdvancedOptions.ResumeLayout(false);
            this.m_stAdvancedOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton m_rbAll;
        private System.Windows.Forms.RadioButton m_rbByFeatureName;
        private System.Windows.Forms.RadioButton m_rbByPath;
        private System.Windows.Forms.GroupBox m_stAdvancedOptions;
        private System.Windows.Forms.Label m_stHelp;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox m_chClearResultPath;
        private System.Windows.Forms.TextBox m_edFeatureName;
        private System.Windows.Forms.CheckBox m_chSetFeatureName;
        private System.Windows.Forms.CheckBox m_chUsePathAsFeatureName;
    }
}
