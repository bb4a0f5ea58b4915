namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.Utilities
{
    using System;
    using System.Resources;

    /// <summary>
    /// Summary description for cMainForm.
    /// </summary>
    public partial class cMainForm
    {
        #region " Resources "
        private System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMainForm));
        #endregion " Resources "

        #region " Controls "
        private LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl oGeoProcessorCtrl;
        private System.Windows.Forms.MainMenu oMainMenu;
        private System.Windows.Forms.MenuItem mnuTools;
        private System.Windows.Forms.MenuItem mnuHelp;
        private System.Windows.Forms.MenuItem mnuLanguage;
        private System.Windows.Forms.MenuItem mnuSeparator0;
        private System.Windows.Forms.MenuItem mnuEcfContext;
        private System.Windows.Forms.MenuItem mnuSaveTL3X;
        private System.Windows.Forms.MenuItem mnuOneToOne;
        private System.Windows.Forms.MenuItem mnuSeparator1;
        private System.Windows.Forms.MenuItem mnuFileMRU;
        #endregion " Controls "

        #region " Managed Code "
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion " Managed Code "

        #region " Windows Form Designer generated code "
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.oGeoProcessorCtrl = new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl();
            this.oMainMenu = new System.Windows.Forms.MainMenu();
            this.mnuTools = new System.Windows.Forms.MenuItem();
            this.mnuFileMRU = new System.Windows.Forms.MenuItem();
            this.mnuSeparator1 = new System.Windows.Forms.MenuItem();
            this.mnuEcfContext = new System.Windows.Forms.MenuItem();
            this.mnuOneToOne = new System.Windows.Forms.MenuItem();
            this.mnuSaveTL3X = new System.Windows.Forms.MenuItem();
            this.mnuSeparator0 = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuLanguage = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // oGeoProcessorCtrl
            // 
            this.oGeoProcessorCtrl.AccessibleDescription = ((string)(resources.GetObject("oGeoProcessorCtrl.AccessibleDescription")));
            this.oGeoProcessorCtrl.AccessibleName = ((string)(resources.GetObject("oGeoProcessorCtrl.AccessibleName")));
            this.oGeoProcessorCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oGeoProcessorCtrl.Anchor")));
            this.oGeoProcessorCtrl.AutoScroll = ((bool)(resources.GetObject("oGeoProcessorCtrl.AutoScroll")));
            this.oGeoProcessorCtrl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oGeoProcessorCtrl.AutoScrollMargin")));
            this.oGeoProcessorCtrl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oGeoProcessorCtrl.AutoScrollMinSize")));
            this.oGeoProcessorCtrl.AutosaveInputSpatialIndexes = true;
            this.oGeoProcessorCtrl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oGeoProcessorCtrl.BackgroundImage")));
            this.oGeoProcessorCtrl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oGeoProcessorCtrl.Dock")));
            this.oGeoProcessorCtrl.EcfContext = null;
            this.oGeoProcessorCtrl.Enabled = ((bool)(resources.GetObject("oGeoProcessorCtrl.Enabled")));
            this.oGeoProcessorCtrl.ExecuteInputsOneToOne = false;
            this.oGeoProcessorCtrl.Font = ((System.Drawing.Font)(resources.GetObject("oGeoProcessorCtrl.Font")));
            this.oGeoProcessorCtrl.GridSize = 10;
            this.oGeoProcessorCtrl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oGeoProcessorCtrl.ImeMode")));
            this.oGeoProcessorCtrl.Location = ((System.Drawing.Point)(resources.GetObject("oGeoProcessorCtrl.Location")));
            this.oGeoProcessorCtrl.Name = "oGeoProcessorCtrl";
            this.oGeoProcessorCtrl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oGeoProcessorCtrl.RightToLeft")));
            this.oGeoProcessorCtrl.Size = ((System.Drawing.Size)(resources.GetObject("oGeoProcessorCtrl.Size")));
            this.oGeoProcessorCtrl.TabIndex = ((int)(resources.GetObject("oGeoProcessorCtrl.TabIndex")));
            this.oGeoProcessorCtrl.Visible = ((bool)(resources.GetObject("oGeoProcessorCtrl.Visible")));
            // 
            // oMainMenu
            // 
            this.oMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuTools});
            this.oMainMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oMainMenu.RightToLeft")));
            // 
            // mnuTools
            // 
            this.mnuTools.Enabled = ((bool)(resources.GetObject("mnuTools.Enabled")));
            this.mnuTools.Index = 0;
            this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFileMRU,
            this.mnuSeparator1,
            this.mnuEcfContext,
            this.mnuOneToOne,
            this.mnuSaveTL3X,
            this.mnuSeparator0,
            this.mnuHelp,
            this.mnuLanguage});
            this.mnuTools.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuTools.Shortcut")));
            this.mnuTools.ShowShortcut = ((bool)(resources.GetObject("mnuTools.ShowShortcut")));
            this.mnuTools.Text = resources.GetString("mnuTools.Text");
            this.mnuTools.Visible = ((bool)(resources.GetObject("mnuTools.Visible")));
            this.mnuTools.Popup += new System.EventHandler(this.mnuTools_Popup);
            // 
            // mnuFileMRU
            // 
            this.mnuFileMRU.Enabled = ((bool)(resources.GetObject("mnuFileMRU.Enabled")));
            this.mnuFileMRU.Index = 0;
            this.mnuFileMRU.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuFileMRU.Shortcut")));
            this.mnuFileMRU.ShowShortcut = ((bool)(resources.GetObject("mnuFileMRU.ShowShortcut")));
            this.mnuFileMRU.Text = resources.GetString("mnuFileMRU.Text");
            this.mnuFileMRU.Visible = ((bool)(resources.GetObject("mnuFileMRU.Visible")));
            // 
            // mnuSeparator1
            // 
            this.mnuSeparator1.Enabled = ((bool)(resources.GetObject("mnuSeparator1.Enabled")));
            this.mnuSeparator1.Index = 1;
            this.mnuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparator1.Shortcut")));
            this.mnuSeparator1.ShowShortcut = ((bool)(resources.GetObject("mnuSeparator1.ShowShortcut")));
            this.mnuSeparator1.Text = resources.GetString("mnuSeparator1.Text");
            this.mnuSeparator1.Visible = ((bool)(resources.GetObject("mnuSeparator1.Visible")));
            // 
            // mnuEcfContext
            // 
            this.mnuEcfContext.Enabled = ((bool)(resources.GetObject("mnuEcfContext.Enabled")));
            this.mnuEcfContext.Index = 2;
            this.mnuEcfContext.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuEcfContext.Shortcut")));
            this.mnuEcfContext.ShowShortcut = ((bool)(resources.GetObject("mnuEcfContext.ShowShortcut")));
            this.mnuEcfContext.Text = resources.GetString("mnuEcfContext.Text");
            this.mnuEcfContext.Visible = ((bool)(resources.GetObject("mnuEcfContext.Visible")));
            this.mnuEcfContext.Click += new System.EventHandler(this.mnuEcfContext_Click);
            // 
            // mnuOneToOne
            // 
            this.mnuOneToOne.Enabled = ((bool)(resources.GetObject("mnuOneToOne.Enabled")));
            this.mnuOneToOne.Index = 3;
            this.mnuOneToOne.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOneToOne.Shortcut")));
            this.mnuOneToOne.ShowShortcut = ((bool)(resources.GetObject("mnuOneToOne.ShowShortcut")));
            this.mnuOneToOne.Text = resources.GetString("mnuOneToOne.Text");
            this.mnuOneToOne.Visible = ((bool)(resources.GetObject("mnuOneToOne.Visible")));
            this.mnuOneToOne.Click += new System.EventHandler(this.mnuOneToOne_Click);
            // 
            // mnuSaveTL3X
            // 
            this.mnuSaveTL3X.Checked = true;
            this.mnuSaveTL3X.Enabled = ((bool)(resources.GetObject("mnuSaveTL3X.Enabled")));
            this.mnuSaveTL3X.Index = 4;
            this.mnuSaveTL3X.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSaveTL3X.Shortcut")));
            this.mnuSaveTL3X.ShowShortcut = ((bool)(resources.GetObject("mnuSaveTL3X.ShowShortcut")));
            this.mnuSaveTL3X.Text = resources.GetString("mnuSaveTL3X.Text");
            this.mnuSaveTL3X.Visible = ((bool)(resources.GetObject("mnuSaveTL3X.Visible")));
            this.mnuSaveTL3X.Click += new System.EventHandler(this.mnuSaveTL3X_Click);
            // 
            // mnuSeparator0
            // 
            this.mnuSeparator0.Enabled = ((bool)(resources.GetObject("mnuSeparator0.Enabled")));
            this.mnuSeparator0.Index = 5;
            this.mnuSeparator0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparator0.Shortcut")));
            this.mnuSeparator0.ShowShortcut = ((bool)(resources.GetObject("mnuSeparator0.ShowShortcut")));
            this.mnuSeparator0.Text = resources.GetString("mnuSeparator0.Text");
            this.mnuSeparator0.Visible = ((bool)(resources.GetObject("mnuSeparator0.Visible")));
            // 
            // mnuHelp
            // 
            this.mnuHelp.Enabled = ((bool)(resources.GetObject("mnuHelp.Enabled")));
            this.mnuHelp.Index = 6;
            this.mnuHelp.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelp.Shortcut")));
            this.mnuHelp.ShowShortcut = ((bool)(resources.GetObject("mnuHelp.ShowShortcut")));
            this.mnuHelp.Text = resources.GetString("mnuHelp.Text");
            this.mnuHelp.Visible = ((bool)(resources.GetObject("mnuHelp.Visible")));
            this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
            // 
            // mnuLanguage
            // 
            this.mnuLanguage.Enabled = ((bool)(resources.GetObject("mnuLanguage.Enabled")));
            this.mnuLanguage.Index = 7;
            this.mnuLanguage.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLanguage.Shortcut")));
            this.mnuLanguage.ShowShortcut = ((bool)(resources.GetObject("mnuLanguage.ShowShortcut")));
            this.mnuLanguage.Text = resources.GetString("mnuLanguage.Text");
            this.mnuLanguage.Visible = ((bool)(resources.GetObject("mnuLanguage.Visible")));
            this.mnuLanguage.Click += new System.EventHandler(this.mnuLanguage_Click);
            // 
            // cMainForm
            // 
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.oGeoProcessorCtrl);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.Menu = this.oMainMenu;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "cMainForm";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);

        }
        #endregion " Windows Form Designer generated code "

    }
}
