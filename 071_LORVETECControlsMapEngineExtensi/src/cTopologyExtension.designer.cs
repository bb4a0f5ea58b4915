namespace LORVETEC.Controls.MapEngine.Extensions
{
    partial class cTopologyExtension
    {
        /// <summary> 
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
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
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cTopologyExtension));
            this.m_tlbToolBar = new System.Windows.Forms.ToolStrip();
            this.tbButtonConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btShowPolygons = new System.Windows.Forms.ToolStripButton();
            this.m_btShowConvexHull = new System.Windows.Forms.ToolStripButton();
            this.m_btShowIsles = new System.Windows.Forms.ToolStripButton();
            this.m_btShowErrors = new System.Windows.Forms.ToolStripButton();
            this.m_btShowOpenNodes = new System.Windows.Forms.ToolStripButton();
            this.m_btShowArea = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btUseCentroids = new System.Windows.Forms.ToolStripButton();
            this.m_btMessageArea = new System.Windows.Forms.ToolStripButton();
            this.m_btCleanTopology = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_btMakePolygons = new System.Windows.Forms.ToolStripButton();
            this.m_cbComboIDCRs = new System.Windows.Forms.ToolStripComboBox();
            this.m_tlbToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tlbToolBar
            // 
            this.m_tlbToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbButtonConfig,
            this.toolStripSeparator2,
            this.m_btCleanTopology,
            this.m_btShowConvexHull,
            this.m_btShowIsles,
            this.m_btShowErrors,
            this.m_btShowOpenNodes,
            this.m_btShowArea,
            this.toolStripSeparator3,
            this.m_btUseCentroids,
            this.m_btMessageArea,
            this.m_btShowPolygons,
            this.toolStripSeparator5,
            this.m_btMakePolygons,
            this.m_cbComboIDCRs});
            resources.ApplyResources(this.m_tlbToolBar, "m_tlbToolBar");
            this.m_tlbToolBar.Name = "m_tlbToolBar";
            this.m_tlbToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_tlbToolBar_ItemClicked);
            // 
            // tbButtonConfig
            // 
            this.tbButtonConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbButtonConfig.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.Properties;
            resources.ApplyResources(this.tbButtonConfig, "tbButtonConfig");
            this.tbButtonConfig.Name = "tbButtonConfig";
            this.tbButtonConfig.Click += new System.EventHandler(this.m_btConfig_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // m_btShowPolygons
            // 
            this.m_btShowPolygons.CheckOnClick = true;
            this.m_btShowPolygons.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_btShowPolygons, "m_btShowPolygons");
            this.m_btShowPolygons.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.ShowPrecincts;
            this.m_btShowPolygons.Name = "m_btShowPolygons";
            this.m_btShowPolygons.Click += new System.EventHandler(this.m_btShow_Click);
            // 
            // m_btShowConvexHull
            // 
            this.m_btShowConvexHull.CheckOnClick = true;
            this.m_btShowConvexHull.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btShowConvexHull.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.ShowConvexHull;
            resources.ApplyResources(this.m_btShowConvexHull, "m_btShowConvexHull");
            this.m_btShowConvexHull.Name = "m_btShowConvexHull";
            this.m_btShowConvexHull.Click += new System.EventHandler(this.m_btShow_Click);
            // 
            // m_btShowIsles
            // 
            this.m_btShowIsles.CheckOnClick = true;
            this.m_btShowIsles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btShowIsles.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.ShowIsles;
            resources.ApplyResources(this.m_btShowIsles, "m_btShowIsles");
            this.m_btShowIsles.Name = "m_btShowIsles";
            this.m_btShowIsles.Click += new System.EventHandler(this.m_btShow_Click);
            // 
            // m_btShowErrors
            // 
            this.m_btShowErrors.CheckOnClick = true;
            this.m_btShowErrors.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_btShowErrors, "m_btShowErrors");
            this.m_btShowErrors.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.ShowErrors;
            this.m_btShowErrors.Name = "m_btShowErrors";
            this.m_btShowErrors.Click += new System.EventHandler(this.m_btShowErrors_Click);
            // 
            // m_btShowOpenNodes
            // 
            this.m_btShowOpenNodes.CheckOnClick = true;
            this.m_btShowOpenNodes.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_btShowOpenNodes, "m_btShowOpenNodes");
            this.m_btShowOpenNodes.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.ShowOpenLines;
            this.m_btShowOpenNodes.Name = "m_btShowOpenNodes";
            this.m_btShowOpenNodes.Click += new System.EventHandler(this.m_btShowOpenNodes_Click);
            // 
            // m_btShowArea
            // 
            this.m_btShowArea.CheckOnClick = true;
            this.m_btShowArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_btShowArea, "m_btShowArea");
            this.m_btShowArea.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.ShowArea;
            this.m_btShowArea.Name = "m_btShowArea";
            this.m_btShowArea.Click += new System.EventHandler(this.m_btShowArea_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // m_btUseCentroids
            // 
            this.m_btUseCentroids.Checked = true;
            this.m_btUseCentroids.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btUseCentroids.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btUseCentroids.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.UseCentroids;
            resources.ApplyResources(this.m_btUseCentroids, "m_btUseCentroids");
            this.m_btUseCentroids.Name = "m_btUseCentroids";
            this.m_btUseCentroids.Click += new System.EventHandler(this.m_btUseCentroids_Click);
            // 
            // m_btMessageArea
            // 
            this.m_btMessageArea.CheckOnClick = true;
            this.m_btMessageArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_btMessageArea, "m_btMessageArea");
            this.m_btMessageArea.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.area_info;
            this.m_btMessageArea.Name = "m_btMessageArea";
            this.m_btMessageArea.Click += new System.EventHandler(this.m_btMessageArea_Click);
            // 
            // m_btCleanTopology
            // 
            this.m_btCleanTopology.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btCleanTopology.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.HideAll;
            resources.ApplyResources(this.m_btCleanTopology, "m_btCleanTopology");
            this.m_btCleanTopology.Name = "m_btCleanTopology";
            this.m_btCleanTopology.Click += new System.EventHandler(this.m_btCleanTopology_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // m_btMakePolygons
            // 
            this.m_btMakePolygons.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btMakePolygons.Image = global::LORVETEC.Controls.MapEngine.Extensions.Properties.Resources.GeneratePrecincts;
            resources.ApplyResources(this.m_btMakePolygons, "m_btMakePolygons");
            this.m_btMakePolygons.Name = "m_btMakePolygons";
            this.m_btMakePolygons.Click += new System.EventHandler(this.m_btMakePolygons_Click);
            // 
            // m_cbComboIDCRs
            // 
            this.m_cbComboIDCRs.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_cbComboIDCRs.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cbComboIDCRs.Name = "m_cbComboIDCRs";
            resources.ApplyResources(this.m_cbComboIDCRs, "m_cbComboIDCRs");
            this.m_cbComboIDCRs.Click += new System.EventHandler(this.m_cbComboIDCRs_Click);
            // 
            // cTopologyExtension
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContainsToolbar = true;
            this.Controls.Add(this.m_tlbToolBar);
            this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)((((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockTop) 
            | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom) 
            | LORVETEC.Controls.WinFormsUI.DockAreas.Document)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cTopologyExtension";
            this.ShowIcon = false;
            this.m_tlbToolBar.ResumeLayout(false);
            this.m_tlbToolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.ToolStrip m_tlbToolBar;
        private System.Windows.Forms.ToolStripButton m_btMakePolygons;
        private System.Windows.Forms.ToolStripButton m_btUseCentroids;
        private System.Windows.Forms.ToolStripButton m_btShowPolygons;
        private System.Windows.Forms.ToolStripButton m_btShowConvexHull;
        private System.Windows.Forms.ToolStripButton m_btShowIsles;
        private System.Windows.Forms.ToolStripComboBox m_cbComboIDCRs;
        private System.Windows.Forms.ToolStripButton tbButtonConfig;
        private System.Windows.Forms.ToolStripButton m_btShowOpenNodes;
        private System.Windows.Forms.ToolStripButton m_btShowErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton m_btShowArea;
        private System.Windows.Forms.ToolStripButton m_btCleanTopology;
        private System.Windows.Forms.ToolStripButton m_btMessageArea;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        #endregion
    }
}
