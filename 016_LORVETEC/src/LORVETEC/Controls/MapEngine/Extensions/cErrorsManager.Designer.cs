namespace LORVETEC.Controls.MapEngine.Extensions {
    using System;

    public partial class cErrorsManager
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cErrorsManager));
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.m_tlsToolBar = new System.Windows.Forms.ToolStrip();
            this.m_chShowErrors = new System.Windows.Forms.ToolStripButton();
            this.m_tssbFilters = new System.Windows.Forms.ToolStripSplitButton();
            this.m_tsmiCode = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tstxtCode = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiCodeConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiElement = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tstxtElement = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiElementConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiState = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tstxtState = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiStateConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiGisFile = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tstxtGisFile = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiGisFileConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsmiVisibility = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsmiUnmarkFilters = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsbCenterZoom = new System.Windows.Forms.ToolStripSplitButton();
            this.m_tsmi50Scale = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmi100Scale = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmi500Scale = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmi1000Scale = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmi5000Scale = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbSelect = new System.Windows.Forms.ToolStripButton();
            this.m_tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.m_tsbDeleteVarious = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbClean = new System.Windows.Forms.ToolStripButton();
            this.m_tsbCleanAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tsbUndoChanges = new System.Windows.Forms.ToolStripButton();
            this.m_tsbSaveChanges = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tslNumberErrors = new System.Windows.Forms.ToolStripLabel();
            this.m_tsbtnAddErrors = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.m_lvList = new LORVETEC.Utils.GUI.CommonControls.cEditableListView();
            this.m_tlsToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Código";
            this.columnHeader1.Width = 75;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Descripción";
            this.columnHeader2.Width = 307;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Id Elemento";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader3.Width = 75;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Estado";
            this.columnHeader4.Width = 75;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "GIS File asociado";
            this.columnHeader5.Width = 300;
            // 
            // m_tlsToolBar
            // 
            this.m_tlsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_chShowErrors,
            this.m_tssbFilters,
            this.m_tsbCenterZoom,
            this.toolStripSeparator1,
            this.m_tsbSelect,
            this.m_tsbDelete,
            this.m_tsbDeleteVarious,
            this.toolStripSeparator5,
            this.m_tsbClean,
            this.m_tsbCleanAll,
            this.toolStripSeparator2,
            this.m_tsbUndoChanges,
            this.m_tsbSaveChanges,
            this.toolStripSeparator6,
            this.m_tslNumberErrors,
            this.m_tsbtnAddErrors});
            this.m_tlsToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_tlsToolBar.Name = "m_tlsToolBar";
            this.m_tlsToolBar.Size = new System.Drawing.Size(836, 25);
            this.m_tlsToolBar.TabIndex = 0;
            this.m_tlsToolBar.Text = "toolStrip1";
            // 
            // m_chShowErrors
            // 
            this.m_chShowErrors.Checked = true;
            this.m_chShowErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chShowErrors.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_chShowErrors.Image = global::TcErrorsManager.Properties.Resources.eye;
            this.m_chShowErrors.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_chShowErrors.Name = "m_chShowErrors";
            this.m_chShowErrors.Size = new System.Drawing.Size(23, 22);
            this.m_chShowErrors.Text = "Mostrar Errores en el Mapa";
            this.m_chShowErrors.Click += new System.EventHandler(this.m_chShowErrors_Click);
            // 
            // m_tssbFilters
            // 
            this.m_tssbFilters.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsmiCode,
            this.m_tsmiElement,
            this.m_tsmiState,
            this.m_tsmiGisFile,
            this.toolStripSeparator4,
            this.m_tsmiVisibility,
            this.toolStripSeparator3,
            this.m_tsmiUnmarkFilters});
            this.m_tssbFilters.Image = global::TcErrorsManager.Properties.Resources.Filter;
            this.m_tssbFilters.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tssbFilters.Name = "m_tssbFilters";
            this.m_tssbFilters.Size = new System.Drawing.Size(68, 22);
            this.m_tssbFilters.Text = "Filtros";
            // 
            // m_tsmiCode
            // 
            this.m_tsmiCode.CheckOnClick = true;
            this.m_tsmiCode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tstxtCode,
            this.m_tsmiCodeConfigure});
            this.m_tsmiCode.Name = "m_tsmiCode";
            this.m_tsmiCode.Size = new System.Drawing.Size(256, 22);
            this.m_tsmiCode.Text = "Filtrar por código";
            this.m_tsmiCode.CheckStateChanged += new System.EventHandler(this.m_tsmiCode_CheckStateChanged);
            // 
            // m_tstxtCode
            // 
            this.m_tstxtCode.Enabled = false;
            this.m_tstxtCode.Name = "m_tstxtCode";
            this.m_tstxtCode.Size = new System.Drawing.Size(136, 22);
            this.m_tstxtCode.ToolTipText = "Valor del filtro de código";
            this.m_tstxtCode.Visible = false;
            // 
            // m_tsmiCodeConfigure
            // 
            this.m_tsmiCodeConfigure.Name = "m_tsmiCodeConfigure";
            this.m_tsmiCodeConfigure.Size = new System.Drawing.Size(136, 22);
            this.m_tsmiCodeConfigure.Text = "Configurar";
            this.m_tsmiCodeConfigure.ToolTipText = "Configurar el filtro de código";
            this.m_tsmiCodeConfigure.Click += new System.EventHandler(this.m_tsmiCodeConfigure_Click);
            // 
            // m_tsmiElement
            // 
            this.m_tsmiElement.CheckOnClick = true;
            this.m_tsmiElement.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tstxtElement,
            this.m_tsmiElementConfigure});
            this.m_tsmiElement.Name = "m_tsmiElement";
            this.m_tsmiElement.Size = new System.Drawing.Size(256, 22);
            this.m_tsmiElement.Text = "Filtrar por elemento";
            this.m_tsmiElement.CheckStateChanged += new System.EventHandler(this.m_tsmiElement_CheckStateChanged);
            // 
            // m_tstxtElement
            // 
            this.m_tstxtElement.Enabled = false;
            this.m_tstxtElement.Name = "m_tstxtElement";
            this.m_tstxtElement.Size = new System.Drawing.Size(136, 22);
            this.m_tstxtElement.ToolTipText = "Valor del filtro de elemento";
            this.m_tstxtElement.Visible = false;
            // 
            // m_tsmiElementConfigure
            // 
            this.m_tsmiElementConfigure.Name = "m_tsmiElementConfigure";
            this.m_tsmiElementConfigure.Size = new System.Drawing.Size(136, 22);
            this.m_tsmiElementConfigure.Text = "Configurar";
            this.m_tsmiElementConfigure.ToolTipText = "Configurar el filtro de elemento";
            this.m_tsmiElementConfigure.Click += new System.EventHandler(this.m_tsmiElementConfigure_Click);
            // 
            // m_tsmiState
            // 
            this.m_tsmiState.CheckOnClick = true;
            this.m_tsmiState.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tstxtState,
            this.m_tsmiStateConfigure});
            this.m_tsmiState.Name = "m_tsmiState";
            this.m_tsmiState.Size = new System.Drawing.Size(256, 22);
            this.m_tsmiState.Text = "Filtrar por estado";
            this.m_tsmiState.CheckStateChanged += new System.EventHandler(this.m_tsmiState_CheckStateChanged);
            // 
            // m_tstxtState
            // 
            this.m_tstxtState.Enabled = false;
            this.m_tstxtState.Name = "m_tstxtState";
            this.m_tstxtState.Size = new System.Drawing.Size(136, 22);
            this.m_tstxtState.ToolTipText = "Valor del filtro de estado";
            this.m_tstxtState.Visible = false;
            // 
            // m_tsmiStateConfigure
            // 
            this.m_tsmiStateConfigure.Name = "m_tsmiStateConfigure";
            this.m_tsmiStateConfigure.Size = new System.Drawing.Size(136, 22);
            this.m_tsmiStateConfigure.Text = "Configurar";
            this.m_tsmiStateConfigure.ToolTipText = "Configurar el filtro de estado";
            this.m_tsmiStateConfigure.Click += new System.EventHandler(this.m_tsmiStateConfigure_Click);
            // 
            // m_tsmiGisFile
            // 
            this.m_tsmiGisFile.CheckOnClick = true;
            this.m_tsmiGisFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tstxtGisFile,
            this.m_tsmiGisFileConfigure});
            this.m_tsmiGisFile.Name = "m_tsmiGisFile";
            this.m_tsmiGisFile.Size = new System.Drawing.Size(256, 22);
            this.m_tsmiGisFile.Text = "Filtrar por GIS File";
            this.m_tsmiGisFile.CheckStateChanged += new System.EventHandler(this.m_tsmiGisFile_CheckStateChanged);
            // 
            // m_tstxtGisFile
            // 
            this.m_tstxtGisFile.Enabled = false;
            this.m_tstxtGisFile.Name = "m_tstxtGisFile";
            this.m_tstxtGisFile.Size = new System.Drawing.Size(136, 22);
            this.m_tstxtGisFile.ToolTipText = "Valor del filtro de GIS File";
            this.m_tstxtGisFile.Visible = false;
            // 
            // m_tsmiGisFileConfigure
            // 
            this.m_tsmiGisFileConfigure.Name = "m_tsmiGisFileConfigure";
            this.m_tsmiGisFileConfigure.Size = new System.Drawing.Size(136, 22);
            this.m_tsmiGisFileConfigure.Text = "Configurar";
            this.m_tsmiGisFileConfigure.ToolTipText = "Configurar el filtro de GIS File";
            this.m_tsmiGisFileConfigure.Click += new System.EventHandler(this.m_tsmiGisFileConfigure_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(253, 6);
            // 
            // m_tsmiVisibility
            // 
            this.m_tsmiVisibility.CheckOnClick = true;
            this.m_tsmiVisibility.Name = "m_tsmiVisibility";
            this.m_tsmiVisibility.Size = new System.Drawing.Size(256, 22);
            this.m_tsmiVisibility.Text = "Mostrar errores features no visibles";
            this.m_tsmiVisibility.CheckStateChanged += new System.EventHandler(this.m_tsmiVisibility_CheckStateChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(253, 6);
            // 
            // m_tsmiUnmarkFilters
            // 
            this.m_tsmiUnmarkFilters.Name = "m_tsmiUnmarkFilters";
            this.m_tsmiUnmarkFilters.Size = new System.Drawing.Size(256, 22);
            this.m_tsmiUnmarkFilters.Text = "Desmarcar filtros";
            this.m_tsmiUnmarkFilters.ToolTipText = "Desmarca todos los filtros marcados";
            this.m_tsmiUnmarkFilters.Click += new System.EventHandler(this.m_tsmiUnmarkFilters_Click);
            // 
            // m_tsbCenterZoom
            // 
            this.m_tsbCenterZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbCenterZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsmi50Scale,
            this.m_tsmi100Scale,
            this.m_tsmi500Scale,
            this.m_tsmi1000Scale,
            this.m_tsmi5000Scale});
            this.m_tsbCenterZoom.Image = global::TcErrorsManager.Properties.Resources.centerView2;
            this.m_tsbCenterZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbCenterZoom.Name = "m_tsbCenterZoom";
            this.m_tsbCenterZoom.Size = new System.Drawing.Size(32, 22);
            this.m_tsbCenterZoom.Text = "Centrar";
            this.m_tsbCenterZoom.ToolTipText = "Centrar por escala";
            this.m_tsbCenterZoom.Click += new System.EventHandler(this.m_tsbCenterZoom_Click);
            // 
            // m_tsmi50Scale
            // 
            this.m_tsmi50Scale.Checked = true;
            this.m_tsmi50Scale.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_tsmi50Scale.Name = "m_tsmi50Scale";
            this.m_tsmi50Scale.Size = new System.Drawing.Size(152, 22);
            this.m_tsmi50Scale.Text = "Escala 1:50";
            this.m_tsmi50Scale.Click += new System.EventHandler(this.m_tsmi50Scale_Click);
            // 
            // m_tsmi100Scale
            // 
            this.m_tsmi100Scale.CheckOnClick = true;
            this.m_tsmi100Scale.Name = "m_tsmi100Scale";
            this.m_tsmi100Scale.Size = new System.Drawing.Size(152, 22);
            this.m_tsmi100Scale.Text = "Escala 1:100";
            this.m_tsmi100Scale.Click += new System.EventHandler(this.m_tsmi100Scale_Click);
            // 
            // m_tsmi500Scale
            // 
            this.m_tsmi500Scale.CheckOnClick = true;
            this.m_tsmi500Scale.Name = "m_tsmi500Scale";
            this.m_tsmi500Scale.Size = new System.Drawing.Size(152, 22);
            this.m_tsmi500Scale.Text = "Escala 1:500";
            this.m_tsmi500Scale.Click += new System.EventHandler(this.m_tsmi500Scale_Click);
            // 
            // m_tsmi1000Scale
            // 
            this.m_tsmi1000Scale.CheckOnClick = true;
            this.m_tsmi1000Scale.Name = "m_tsmi1000Scale";
            this.m_tsmi1000Scale.Size = new System.Drawing.Size(152, 22);
            this.m_tsmi1000Scale.Text = "Escala 1:1000";
            this.m_tsmi1000Scale.Click += new System.EventHandler(this.m_tsmi1000Scale_Click);
            // 
            // m_tsmi5000Scale
            // 
            this.m_tsmi5000Scale.Name = "m_tsmi5000Scale";
            this.m_tsmi5000Scale.Size = new System.Drawing.Size(152, 22);
            this.m_tsmi5000Scale.Text = "Escala 1:5000";
            this.m_tsmi5000Scale.Click += new System.EventHandler(this.m_tsmi5000Scale_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_tsbSelect
            // 
            this.m_tsbSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbSelect.Image = global::TcErrorsManager.Properties.Resources.SelectClickArrow;
            this.m_tsbSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbSelect.Name = "m_tsbSelect";
            this.m_tsbSelect.Size = new System.Drawing.Size(23, 22);
            this.m_tsbSelect.Text = "Seleccionar error";
            this.m_tsbSelect.Click += new System.EventHandler(this.m_tsbSelect_Click);
            // 
            // m_tsbDelete
            // 
            this.m_tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbDelete.Image = global::TcErrorsManager.Properties.Resources.DeleteClickArrow;
            this.m_tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbDelete.Name = "m_tsbDelete";
            this.m_tsbDelete.Size = new System.Drawing.Size(23, 22);
            this.m_tsbDelete.Text = "Borrar error";
            this.m_tsbDelete.Click += new System.EventHandler(this.m_tsbDelete_Click);
            // 
            // m_tsbDeleteVarious
            // 
            this.m_tsbDeleteVarious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbDeleteVarious.Image = global::TcErrorsManager.Properties.Resources.DeleteClickRect;
            this.m_tsbDeleteVarious.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbDeleteVarious.Name = "m_tsbDeleteVarious";
            this.m_tsbDeleteVarious.Size = new System.Drawing.Size(23, 22);
            this.m_tsbDeleteVarious.Text = "Borrar errores seleccionados";
            this.m_tsbDeleteVarious.Click += new System.EventHandler(this.m_tsbDeleteVarious_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // m_tsbClean
            // 
            this.m_tsbClean.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbClean.Image = global::TcErrorsManager.Properties.Resources.strike2;
            this.m_tsbClean.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbClean.Name = "m_tsbClean";
            this.m_tsbClean.Size = new System.Drawing.Size(23, 22);
            this.m_tsbClean.Text = "Borrar";
            this.m_tsbClean.ToolTipText = "Borrar el error seleccionado";
            this.m_tsbClean.Click += new System.EventHandler(this.m_tsbClean_Click);
            // 
            // m_tsbCleanAll
            // 
            this.m_tsbCleanAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbCleanAll.Image = global::TcErrorsManager.Properties.Resources.Clean;
            this.m_tsbCleanAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbCleanAll.Name = "m_tsbCleanAll";
            this.m_tsbCleanAll.Size = new System.Drawing.Size(23, 22);
            this.m_tsbCleanAll.Text = "Borrar Todos";
            this.m_tsbCleanAll.ToolTipText = "Borrar todos los errores";
            this.m_tsbCleanAll.Click += new System.EventHandler(this.m_tsbCleanAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // m_tsbUndoChanges
            // 
            this.m_tsbUndoChanges.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbUndoChanges.Image = global::TcErrorsManager.Properties.Resources.undo;
            this.m_tsbUndoChanges.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbUndoChanges.Name = "m_tsbUndoChanges";
            this.m_tsbUndoChanges.Size = new System.Drawing.Size(23, 22);
            this.m_tsbUndoChanges.Text = "Ignorar cambios";
            this.m_tsbUndoChanges.ToolTipText = "Ignorar todos los cambios realizados desde la última vez que se guardó";
            this.m_tsbUndoChanges.Click += new System.EventHandler(this.m_tsbUndoChanges_Click);
            // 
            // m_tsbSaveChanges
            // 
            this.m_tsbSaveChanges.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbSaveChanges.Image = global::TcErrorsManager.Properties.Resources.SaveAllSmall;
            this.m_tsbSaveChanges.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbSaveChanges.Name = "m_tsbSaveChanges";
            this.m_tsbSaveChanges.Size = new System.Drawing.Size(23, 22);
            this.m_tsbSaveChanges.Text = "Guardar";
            this.m_tsbSaveChanges.ToolTipText = "Guardar los cambios hechos en todos los errores";
            this.m_tsbSaveChanges.Click += new System.EventHandler(this.m_tsbSaveChanges_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // m_tslNumberErrors
            // 
            this.m_tslNumberErrors.Name = "m_tslNumberErrors";
            this.m_tslNumberErrors.Size = new System.Drawing.Size(0, 22);
            // 
            // m_tsbtnAddErrors
            // 
            this.m_tsbtnAddErrors.Image = global::TcErrorsManager.Properties.Resources.ImportList;
            this.m_tsbtnAddErrors.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbtnAddErrors.Name = "m_tsbtnAddErrors";
            this.m_tsbtnAddErrors.Size = new System.Drawing.Size(96, 22);
            this.m_tsbtnAddErrors.Text = "Añadir Errores";
            this.m_tsbtnAddErrors.Visible = false;
            this.m_tsbtnAddErrors.Click += new System.EventHandler(this.m_tsbtnAddErrors_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 23);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 23);
            // 
            // m_lvList
            // 
            this.m_lvList.BackColor = System.Drawing.SystemColors.Window;
            this.m_lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.m_lvList.ColumnSpringIndex = 1;
            this.m_lvList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_lvList.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_lvList.HideSelection = false;
            this.m_lvList.Location = new System.Drawing.Point(0, 25);
            this.m_lvList.Name = "m_lvList";
            this.m_lvList.Size = new System.Drawing.Size(836, 285);
            this.m_lvList.TabIndex = 1;
            this.m_lvList.OnSubItemDataChanged += new LORVETEC.Utils.GUI.CommonControls.cEditableListView.SubItemDataChanged(this.m_lvList_OnSubItemDataChanged);
            this.m_lvList.SelectedIndexChanged += new System.EventHandler(this.m_lvList_SelectedIndexChanged);
            // 
            // cErrorsManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(836, 310);
            this.Controls.Add(this.m_lvList);
            this.Controls.Add(this.m_tlsToolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "cErrorsManager";
            this.ShowHint = global::LORVETEC.Controls.WinFormsUI.DockState.Float;
            this.Text = "Gestor de Errores";
            this.m_tlsToolBar.ResumeLayout(false);
            this.m_tlsToolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ToolStrip m_tlsToolBar;
        private System.Windows.Forms.ToolStripSplitButton m_tssbFilters;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton m_tsbClean;
        private System.Windows.Forms.ToolStripButton m_tsbCleanAll;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiCode;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiElement;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiState;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiGisFile;
        private System.Windows.Forms.ToolStripButton m_tsbtnAddErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private LORVETEC.Utils.GUI.CommonControls.cEditableListView m_lvList;
        private System.Windows.Forms.ToolStripButton m_chShowErrors;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiUnmarkFilters;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiCodeConfigure;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiElementConfigure;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiGisFileConfigure;
        private System.Windows.Forms.ToolStripMenuItem m_tstxtGisFile;
        private System.Windows.Forms.ToolStripMenuItem m_tstxtCode;
        private System.Windows.Forms.ToolStripMenuItem m_tstxtElement;
        private System.Windows.Forms.ToolStripMenuItem m_tstxtState;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiStateConfigure;
        private System.Windows.Forms.ToolStripButton m_tsbSaveChanges;
        private System.Windows.Forms.ToolStripSplitButton m_tsbCenterZoom;
        private System.Windows.Forms.ToolStripMenuItem m_tsmi50Scale;
        private System.Windows.Forms.ToolStripMenuItem m_tsmi100Scale;
        private System.Windows.Forms.ToolStripMenuItem m_tsmi500Scale;
        private System.Windows.Forms.ToolStripMenuItem m_tsmi1000Scale;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiVisibility;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton m_tsbUndoChanges;
        private System.Windows.Forms.ToolStripButton m_tsbSelect;
        private System.Windows.Forms.ToolStripButton m_tsbDelete;
        private System.Windows.Forms.ToolStripButton m_tsbDeleteVarious;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripLabel m_tslNumberErrors;
        private System.Windows.Forms.ToolStripMenuItem m_tsmi5000Scale;
    }
}
