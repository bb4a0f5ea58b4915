/*
 * Provides a property page for editing the list of CAD grid entries of a cCADGrid. Initialize
 * copies the object's element array into the page and lists the element names in m_lvGrids; each
 * selection change runs RefreshDialog, which loads the selected element into the editors. Editor
 * events write back into that element through m_selectedGrid, and add and delete replace the
 * array. UpdateData hands the array back to the object. The array and the list view must stay
 * index-aligned, so each change that touches both updates the array first.
 */
namespace LORVETEC.Controls.MapEngine.Extensions
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Data;
    using LORVETEC.Graphics.GeomEngine;
    using LORVETEC.Data;
    using LORVETEC.Utils.GUI.CommonControls;

    /// <summary>
    /// Summary description for cCADGridPP.
    /// </summary>
    public class cCADGridPP : IPropertyPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btAddGrid;
        private System.Windows.Forms.Button m_btDeleteGrid;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.GroupBox m_stGridFile;
        private System.Windows.Forms.GroupBox m_stCADFolder;
        private System.Windows.Forms.OpenFileDialog m_openFileDialog;
        private System.Windows.Forms.FolderBrowserDialog m_folderBrowserDialog;
        private System.Windows.Forms.ListView m_lvGrids;
        private System.Windows.Forms.GroupBox m_stConfig;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.TextBox m_edGridName;
        private cFileOrFolderChooser m_gridFileChooser;
        private System.Windows.Forms.GroupBox m_stCADFormat;
        private cFileOrFolderChooser m_folderChooser;
        /// <summary>
        /// Object being edited. HandleObject compares against it by reference.
        /// </summary>
        private cCADGrid m_refObject;
        /// <summary>
        /// Set by most edits, cleared by Initialize, UpdateData and CancelData.
        /// </summary>
        private bool m_bDirty;
        /// <summary>
        /// Number of grids added through this page instance. Initialize does not reset it, and it
        /// is used only to make default names distinct.
        /// </summary>
        private int m_newGridsCount;
        /// <summary>
        /// Index of the edited element in both m_cadGridElements and m_lvGrids, or -1 when no
        /// single item is selected.
        /// </summary>
        private int m_selectedGrid;
        private System.Windows.Forms.GroupBox m_stTBLFile;
        private cFileOrFolderChooser m_ffcTBLFile;
        private System.Windows.Forms.CheckBox m_chTBLFile;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox m_edCADExtension;
        private System.Windows.Forms.GroupBox m_stGridSRS;
        private System.Windows.Forms.GroupBox m_stCADSRS;
        private System.Windows.Forms.ComboBox m_cbCADSRS;
        private System.Windows.Forms.ComboBox m_cbGridSRS;
        /// <summary>
        /// Working array whose order matches the list view rows.
        /// </summary>
        private cCADGridElement[] m_cadGridElements;
        private System.Windows.Forms.TextBox m_edCADFormat;
        /// <summary>
        /// Available SRS codes: keys are cast to int and compared with the elements' SRS codes, and
        /// values are the objects shown in the combo boxes.
        /// </summary>
        private System.Collections.Hashtable m_mSRSTypes;
        private cCADGridElement[] CADGridElements 
        {
            get 
            {
                return m_cadGridElements;
            }
            set
            {
                // The field is assigned before the list is refilled, so any RefreshDialog
                // triggered by list changes indexes the new array. Each row uses image 4 of
                // m_imageList.
                m_cadGridElements = value;
                
                m_lvGrids.Items.Clear();

                for            (int i=0; i<m_cadGridElements.Length;++i) {
                    m_lvGrids.Items.Add(m_cadGridElements[i].Name,4);
                }
            }
        }

        public cCADGridPP(cCADGrid refObject)
        {
            m_refObject = refObject;
            // Loaded before RefreshDialog runs below, since RefreshDialog fills the SRS combos
            // from this table.
            m_mSRSTypes = tPoint3D.AvailableSystemSRSs(true);
            
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            
            m_newGridsCount = 0;
            m_bDirty = false;

            // No item is selected yet, so this disables the editors, sets m_selectedGrid to -1 and
            // leaves the null element array untouched.
            RefreshDialog();
        }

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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cCADGridPP));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_lvGrids = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_btAddGrid = new System.Windows.Forms.Button();
            this.m_stConfig = new System.Windows.Forms.GroupBox();
            this.m_stCADSRS = new System.Windows.Forms.GroupBox();
            this.m_cbCADSRS = new System.Windows.Forms.ComboBox();
            this.m_stGridSRS = new System.Windows.Forms.GroupBox();
            this.m_cbGridSRS = new System.Windows.Forms.ComboBox();
            this.m_stTBLFile = new System.Windows.Forms.GroupBox();
            this.m_chTBLFile = new System.Windows.Forms.CheckBox();
            this.m_ffcTBLFile = new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser();
            this.m_edGridName = new System.Windows.Forms.TextBox();
            this.m_stCADFolder = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_edCADExtension = new System.Windows.Forms.TextBox();
            this.m_folderChooser = new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser();
            this.m_stGridFile = new System.Windows.Forms.GroupBox();
            this.m_stCADFormat = new System.Windows.Forms.GroupBox();
            this.m_edCADFormat = new System.Windows.Forms.TextBox();
            this.m_gridFileChooser = new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser();
            this.m_btDeleteGrid = new System.Windows.Forms.Button();
            this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            this.m_stConfig.SuspendLayout();
            this.m_stCADSRS.SuspendLayout();
            this.m_stGridSRS.SuspendLayout();
            this.m_stTBLFile.SuspendLayout();
            this.m_stCADFolder.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.m_stGridFile.SuspendLayout();
            this.m_stCADFormat.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.m_lvGrids);
            this.groupBox1.Controls.Add(this.m_btAddGrid);
            this.groupBox1.Controls.Add(this.m_stConfig);
            this.groupBox1.Controls.Add(this.m_btDeleteGrid);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(680, 470);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Grids disponibles";
            // 
            // m_lvGrids
            // 
            this.m_lvGrids.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left);
            this.m_lvGrids.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                        this.columnHeader1});
            this.m_lvGrids.FullRowSelect = true;
            this.m_lvGrids.GridLines = true;
            this.m_lvGrids.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvGrids.HideSelection = false;
            this.m_lvGrids.Location = new System.Drawing.Point(10, 24);
            this.m_lvGrids.MultiSelect = false;
            this.m_lvGrids.Name = "m_lvGrids";
            this.m_lvGrids.Size = new System.Drawing.Size(158, 410);
            this.m_lvGrids.SmallImageList = this.m_imageList;
            this.m_lvGrids.TabIndex = 0;
            this.m_lvGrids.UseCompatibleStateImageBehavior = false;
            this.m_lvGrids.View = System.Windows.Forms.View.Details;
            this.m_lvGrids.SelectedIndexChanged += new System.EventHandler(this.m_lvGrids_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 170;
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "");
            this.m_imageList.Images.SetKeyName(1, "");
            this.m_imageList.Images.SetKeyName(2, "");
            this.m_imageList.Images.SetKeyName(3, "");
            this.m_imageList.Images.SetKeyName(4, "grid2.ico");
            this.m_imageList.Images.SetKeyName(5, "");
            // 
            // m_btAddGrid
            // 
            this.m_btAddGrid.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.m_btAddGrid.Location = new System.Drawing.Point(93, 440);
            this.m_btAddGrid.Name = "m_btAddGrid";
            this.m_btAddGrid.Size = new System.Drawing.Size(75, 23);
            this.m_btAddGrid.TabIndex = 2;
            this.m_btAddGrid.Text = "Nuevo";
            this.m_btAddGrid.Click += new System.EventHandler(this.m_btAddGrid_Click);
            // 
            // m_stConfig
            // 
            this.m_stConfig.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_stConfig.Controls.Add(this.m_stCADSRS);
            this.m_stConfig.Controls.Add(this.m_stGridSRS);
            this.m_stConfig.Controls.Add(this.m_stTBLFile);
            this.m_stConfig.Controls.Add(this.m_edGridName);
            this.m_stConfig.Controls.Add(this.m_stCADFolder);
            this.m_stConfig.Controls.Add(this.m_stGridFile);
            this.m_stConfig.Location = new System.Drawing.Point(178, 20);
            this.m_stConfig.Name = "m_stConfig";
            this.m_stConfig.Size = new System.Drawing.Size(496, 444);
            this.m_stConfig.TabIndex = 1;
            this.m_stConfig.TabStop = false;
            this.m_stConfig.Text = "Configuración";
            // 
            // m_stCADSRS
            // 
            this.m_stCADSRS.Controls.Add(this.m_cbCADSRS);
            this.m_stCADSRS.Location = new System.Drawing.Point(242, 174);
            this.m_stCADSRS.Name = "m_stCADSRS";
            this.m_stCADSRS.Size = new System.Drawing.Size(248, 50);
            this.m_stCADSRS.TabIndex = 5;
            this.m_stCADSRS.TabStop = false;
            this.m_stCADSRS.Text = "SRS de los ficheros CAD";
            // 
            // m_cbCADSRS
            // 
            this.m_cbCADSRS.FormattingEnabled = true;
            this.m_cbCADSRS.Location = new System.Drawing.Point(7, 19);
            this.m_cbCADSRS.Name = "m_cbCADSRS";
            this.m_cbCADSRS.Size = new System.Drawing.Size(235, 21);
            this.m_cbCADSRS.TabIndex = 0;
            this.m_cbCADSRS.SelectedIndexChanged += new System.EventHandler(this.m_cbCADSRS_SelectedIndexChanged);
            // 
            // m_stGridSRS
            // 
            this.m_stGridSRS.Controls.Add(this.m_cbGridSRS);
            this.m_stGridSRS.Location = new System.Drawing.Point(8, 174);
            this.m_stGridSRS.Name = "m_stGridSRS";
            this.m_stGridSRS.Size = new System.Drawing.Size(220, 50);
            this.m_stGridSRS.TabIndex = 4;
            this.m_stGridSRS.TabStop = false;
            this.m_stGridSRS.Text = "SRS del Grid";
            // 
            // m_cbGridSRS
            // 
            this.m_cbGridSRS.FormattingEnabled = true;
            this.m_cbGridSRS.Location = new System.Drawing.Point(6, 19);
            this.m_cbGridSRS.Name = "m_cbGridSRS";
            this.m_cbGridSRS.Size = new System.Drawing.Size(208, 21);
            this.m_cbGridSRS.TabIndex = 0;
            this.m_cbGridSRS.SelectedIndexChanged += new System.EventHandler(this.m_cbGridSRS_SelectedIndexChanged);
            // 
            // m_stTBLFile
            // 
            this.m_stTBLFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_stTBLFile.Controls.Add(this.m_chTBLFile);
            this.m_stTBLFile.Controls.Add(this.m_ffcTBLFile);
            this.m_stTBLFile.Location = new System.Drawing.Point(8, 361);
            this.m_stTBLFile.Name = "m_stTBLFile";
            this.m_stTBLFile.Size = new System.Drawing.Size(482, 77);
            this.m_stTBLFile.TabIndex = 3;
            this.m_stTBLFile.TabStop = false;
            // 
            // m_chTBLFile
            // 
            this.m_chTBLFile.AutoSize = true;
            this.m_chTBLFile.Location = new System.Drawing.Point(6, 0);
            this.m_chTBLFile.Name = "m_chTBLFile";
            this.m_chTBLFile.Size = new System.Drawing.Size(130, 17);
            this.m_chTBLFile.TabIndex = 1;
            this.m_chTBLFile.Text = "Fichero de simbología";
            this.m_chTBLFile.UseVisualStyleBackColor = true;
            this.m_chTBLFile.CheckedChanged += new System.EventHandler(this.m_chTBLFile_CheckedChanged);
            // 
            // m_ffcTBLFile
            // 
            this.m_ffcTBLFile.AcceptedExtensions = "Ficheros TBL|*.tbl";
            this.m_ffcTBLFile.AllowDrop = true;
            this.m_ffcTBLFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_ffcTBLFile.FileMustExist = true;
            this.m_ffcTBLFile.FileName = null;
            this.m_ffcTBLFile.FileNames = null;
            this.m_ffcTBLFile.FileSelectionEnabled = true;
            this.m_ffcTBLFile.FolderName = null;
            this.m_ffcTBLFile.FolderSelectionEnabled = false;
            this.m_ffcTBLFile.Location = new System.Drawing.Point(6, 19);
            this.m_ffcTBLFile.MultipleFileSelect = false;
            this.m_ffcTBLFile.Name = "m_ffcTBLFile";
            this.m_ffcTBLFile.ProcessSubfolders = false;
            this.m_ffcTBLFile.ProcessSubfolderSelectionEnabled = true;
            this.m_ffcTBLFile.ShowBorder = true;
            this.m_ffcTBLFile.SingleElementAutoSwitch = false;
            this.m_ffcTBLFile.SingleElementMode = false;
            this.m_ffcTBLFile.Size = new System.Drawing.Size(470, 44);
            this.m_ffcTBLFile.TabIndex = 0;
            this.m_ffcTBLFile.FileSelected += new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser.FileSelectedEvent(this.m_ffcTBLFile_FileSelected);
            // 
            // m_edGridName
            // 
            this.m_edGridName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_edGridName.Location = new System.Drawing.Point(6, 19);
            this.m_edGridName.Name = "m_edGridName";
            this.m_edGridName.Size = new System.Drawing.Size(478, 20);
            this.m_edGridName.TabIndex = 2;
            this.m_edGridName.TextChanged += new System.EventHandler(this.m_edGridName_TextChanged);
            // 
            // m_stCADFolder
            // 
            this.m_stCADFolder.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_stCADFolder.Controls.Add(this.groupBox3);
            this.m_stCADFolder.Controls.Add(this.m_folderChooser);
            this.m_stCADFolder.Location = new System.Drawing.Point(8, 230);
            this.m_stCADFolder.Name = "m_stCADFolder";
            this.m_stCADFolder.Size = new System.Drawing.Size(482, 125);
            this.m_stCADFolder.TabIndex = 1;
            this.m_stCADFolder.TabStop = false;
            this.m_stCADFolder.Text = "Ficheros CAD";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBox3.Controls.Add(this.m_edCADExtension);
            this.groupBox3.Location = new System.Drawing.Point(6, 19);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(470, 51);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Extensión de los ficheros";
            // 
            // m_edCADExtension
            // 
            this.m_edCADExtension.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_edCADExtension.Location = new System.Drawing.Point(12, 19);
            this.m_edCADExtension.Name = "m_edCADExtension";
            this.m_edCADExtension.Size = new System.Drawing.Size(452, 20);
            this.m_edCADExtension.TabIndex = 0;
            this.m_edCADExtension.TextChanged += new System.EventHandler(this.m_edCADExtension_TextChanged);
            // 
            // m_folderChooser
            // 
            this.m_folderChooser.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_folderChooser.AllowDrop = true;
            this.m_folderChooser.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_folderChooser.FileMustExist = true;
            this.m_folderChooser.FileName = null;
            this.m_folderChooser.FileNames = null;
            this.m_folderChooser.FileSelectionEnabled = false;
            this.m_folderChooser.FolderName = null;
            this.m_folderChooser.FolderSelectionEnabled = true;
            this.m_folderChooser.Location = new System.Drawing.Point(6, 75);
            this.m_folderChooser.MultipleFileSelect = false;
            this.m_folderChooser.Name = "m_folderChooser";
            this.m_folderChooser.ProcessSubfolders = false;
            this.m_folderChooser.ProcessSubfolderSelectionEnabled = false;
            this.m_folderChooser.ShowBorder = true;
            this.m_folderChooser.SingleElementAutoSwitch = false;
            this.m_folderChooser.SingleElementMode = false;
            this.m_folderChooser.Size = new System.Drawing.Size(470, 44);
            this.m_folderChooser.TabIndex = 0;
            this.m_folderChooser.FolderSelected += new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser.FolderSelectedEvent(this.m_folderChooser_FolderSelected);
            // 
            // m_stGridFile
            // 
            this.m_stGridFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_stGridFile.Controls.Add(this.m_stCADFormat);
            this.m_stGridFile.Controls.Add(this.m_gridFileChooser);
            this.m_stGridFile.Location = new System.Drawing.Point(8, 45);
            this.m_stGridFile.Name = "m_stGridFile";
            this.m_stGridFile.Size = new System.Drawing.Size(482, 123);
            this.m_stGridFile.TabIndex = 0;
            this.m_stGridFile.TabStop = false;
            this.m_stGridFile.Text = "Grid";
            // 
            // m_stCADFormat
            // 
            this.m_stCADFormat.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_stCADFormat.Controls.Add(this.m_edCADFormat);
            this.m_stCADFormat.Location = new System.Drawing.Point(6, 69);
            this.m_stCADFormat.Name = "m_stCADFormat";
            this.m_stCADFormat.Size = new System.Drawing.Size(470, 48);
            this.m_stCADFormat.TabIndex = 3;
            this.m_stCADFormat.TabStop = false;
            this.m_stCADFormat.Text = "Formato del nombre de los ficheros CAD";
            // 
            // m_edCADFormat
            // 
            this.m_edCADFormat.Location = new System.Drawing.Point(12, 20);
            this.m_edCADFormat.Name = "m_edCADFormat";
            this.m_edCADFormat.Size = new System.Drawing.Size(442, 20);
            this.m_edCADFormat.TabIndex = 0;
            this.m_edCADFormat.TextChanged += new System.EventHandler(this.m_edCADFormat_TextChanged);
            // 
            // m_gridFileChooser
            // 
            this.m_gridFileChooser.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_gridFileChooser.AllowDrop = true;
            this.m_gridFileChooser.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.m_gridFileChooser.FileMustExist = true;
            this.m_gridFileChooser.FileName = null;
            this.m_gridFileChooser.FileNames = null;
            this.m_gridFileChooser.FileSelectionEnabled = true;
            this.m_gridFileChooser.FolderName = null;
            this.m_gridFileChooser.FolderSelectionEnabled = false;
            this.m_gridFileChooser.Location = new System.Drawing.Point(6, 19);
            this.m_gridFileChooser.MultipleFileSelect = false;
            this.m_gridFileChooser.Name = "m_gridFileChooser";
            this.m_gridFileChooser.ProcessSubfolders = false;
            this.m_gridFileChooser.ProcessSubfolderSelectionEnabled = true;
            this.m_gridFileChooser.ShowBorder = true;
            this.m_gridFileChooser.SingleElementAutoSwitch = false;
            this.m_gridFileChooser.SingleElementMode = false;
            this.m_gridFileChooser.Size = new System.Drawing.Size(470, 44);
            this.m_gridFileChooser.TabIndex = 2;
            this.m_gridFileChooser.FileSelected += new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser.FileSelectedEvent(this.m_gridFileChooser_FileSelected);
            // 
            // m_btDeleteGrid
            // 
            this.m_btDeleteGrid.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.m_btDeleteGrid.Location = new System.Drawing.Point(12, 440);
            this.m_btDeleteGrid.Name = "m_btDeleteGrid";
            this.m_btDeleteGrid.Size = new System.Drawing.Size(75, 23);
            this.m_btDeleteGrid.TabIndex = 2;
            this.m_btDeleteGrid.Text = "Eliminar";
            this.m_btDeleteGrid.Click += new System.EventHandler(this.m_btDeleteGrid_Click);
            // 
            // m_openFileDialog
            // 
            this.m_openFileDialog.Filter = "Ficheros Shape|*.shp";
            // 
            // m_folderBrowserDialog
            // 
            this.m_folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // cCADGridPP
            // 
            this.AllowDrop = true;
            this.Controls.Add(this.groupBox1);
            this.Name = "cCADGridPP";
            this.Size = new System.Drawing.Size(692, 482);
            this.groupBox1.ResumeLayout(false);
            this.m_stConfig.ResumeLayout(false);
            this.m_stConfig.PerformLayout();
            this.m_stCADSRS.ResumeLayout(false);
            this.m_stGridSRS.ResumeLayout(false);
            this.m_stTBLFile.ResumeLayout(false);
            this.m_stTBLFile.PerformLayout();
            this.m_stCADFolder.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.m_stGridFile.ResumeLayout(false);
            this.m_stCADFormat.ResumeLayout(false);
            this.m_stCADFormat.PerformLayout();
            this.ResumeLayout(false);
        }	
        #endregion

        public override string GetTitle()
        {
            return ResourceHelper.GetString("Application.ExtName");
        }
        public override bool IsDirty() 
        {
            return m_bDirty;
        }
        public override void Initialize()
        {
            // Does nothing when the page was built without an object.
            if(m_refObject != null) {
                m_bDirty = false;
                
                CADGridElements = m_refObject.CADGridElements;

                if (m_lvGrids.Items.Count > 0) {
                    // Selecting the first row raises SelectedIndexChanged, which loads that
                    // element into the editors.
                    m_lvGrids.Items[0].Selected = true;
                }
            }
        }
        public override void UpdateData() 
        {
            if (m_refObject != null) 
            {
                // Hands back the page's current array, including added or removed entries.
                m_refObject.CADGridElements = CADGridElements;
                m_bDirty = false;
            }
        }
        public override void CancelData()
        {
            // Only clears the flag; it does not restore the array or element values held by the
            // page.
            m_bDirty = false;
        }
        public override bool HandleObject(object oRefObject)
        {
            return m_refObject == oRefObject;
        }

        #region Event handling
        private void m_btAddGrid_Click(object sender, System.EventArgs e)
        {
            // Default names run base, base (1), base (2)... For example, the third grid added on
            // this page gets " (2)" appended.
            string newGridName = ResourceHelper.GetString("CADGridPP.NewGrid");
            
            if (m_newGridsCount>0) {
                newGridName += " (" + m_newGridsCount.ToString() + ")";
            }

            // Grows the array by one, copying the existing references, before the list row is
            // added. Selecting the new row triggers RefreshDialog, which needs the element to
            // exist at that index.
            cCADGridElement[] newGrids = new cCADGridElement[m_cadGridElements.Length+1] ;
            
            for(int i=0; i<m_cadGridElements.Length;++i) {                
                newGrids[i] = m_cadGridElements[i] ;
            }

            cCADGridElement gridElement = new cCADGridElement(newGridName) ;
            
            newGrids[m_cadGridElements.Length] = gridElement ;
            m_cadGridElements = newGrids ;

            System.Windows.Forms.ListViewItem item = m_lvGrids.Items.Add(newGridName, 4);
            item.Selected = true;

            m_newGridsCount++;
            m_bDirty = true;
        }
        private void m_btDeleteGrid_Click(object sender, System.EventArgs e)
        {
            // Requires a selection; with none, nothing is removed.
            if (m_selectedGrid > -1) {
                
                // The array is rebuilt without the selected entry before the row is removed,
                // because removing a selected row can raise SelectedIndexChanged and RefreshDialog
                // would then index the array.
                cCADGridElement[] newGrids = new cCADGridElement[m_cadGridElements.Length-1] ;
                int iCount = 0 ;
                
                for(int i=0; i<m_cadGridElements.Length;++i) {
                    if (i != m_selectedGrid) {
                        newGrids[iCount] = m_cadGridElements[i] ;
                        iCount++ ;
                    }
                }

                m_cadGridElements = newGrids ;

                // The index is captured before RemoveAt, since RefreshDialog may reset
                // m_selectedGrid to -1 during the removal.
                int index = m_selectedGrid;
                m_lvGrids.Items.RemoveAt(m_selectedGrid);
                
                if (m_lvGrids.Items.Count <= index) {
                    // Clamps to the new last row. For example, deleting row 2 of 3 leaves 2 rows,
                    // so row 1 is selected.
                    index = m_lvGrids.Items.Count-1;
                }

                // Set the selection of the next elemento in the list view as the new selection
                if (m_lvGrids.Items.Count>0) {
                    m_lvGrids.Items[index].Selected = true;
                }

                m_bDirty = true;
            }
        }
        private void m_lvGrids_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RefreshDialog();
        }
        #endregion
        private void RefreshDialog()
        {
            // Editing is enabled only for exactly one selected row; the list view is
            // single-select, so otherwise nothing is selected.
            if (m_lvGrids.SelectedIndices.Count == 1) {
                m_selectedGrid = m_lvGrids.SelectedIndices[0];

                m_edGridName.Text = m_cadGridElements[m_selectedGrid].Name ;
                m_gridFileChooser.FileName = m_cadGridElements[m_selectedGrid].GridFileName ;
                m_folderChooser.FolderName = m_cadGridElements[m_selectedGrid].CadFolder ;
                // The checkbox reflects whether the stored symbology file exists on disk;
                // File.Exists gives false for a null or empty path.
                m_chTBLFile.Checked = File.Exists(m_cadGridElements[m_selectedGrid].TblFileName) ;
                m_ffcTBLFile.FileName = m_cadGridElements[m_selectedGrid].TblFileName ;
                m_edCADExtension.Text = m_cadGridElements[m_selectedGrid].FileExtension ;
                m_chTBLFile.Enabled = true ;
                m_stTBLFile.Enabled = true ;
                m_btDeleteGrid.Enabled = true;
                m_stConfig.Enabled = true ;
                m_stCADSRS.Enabled = true ;
                m_stGridSRS.Enabled = true ;
                m_edCADFormat.Text = m_cadGridElements[m_selectedGrid].CADFormat;

                m_cbGridSRS.Items.Clear();
                m_cbCADSRS.Items.Clear();

                object gridSrsName = null;
                object cadSrsName = null;

                // Fills both combos from the same table. A value already present is skipped, so
                // when two codes share a value only the first one enumerated can match.
                System.Collections.IDictionaryEnumerator de = m_mSRSTypes.GetEnumerator();

                while (de.MoveNext()) {
                    if (!m_cbCADSRS.Items.Contains(de.Value)) {
                        // The name matching GridSRS is found while filling the CAD combo, and the
                        // one matching CadSRS while filling the Grid combo. Both combos end up
                        // with the same items, so either lookup works.
                        if ((int)de.Key ==m_cadGridElements[m_selectedGrid].GridSRS) {
                            gridSrsName = de.Value;
                        }

                        m_cbCADSRS.Items.Add(de.Value);
                    }
                    
                    if (!m_cbGridSRS.Items.Contains(de.Value)) {
                        if ((int)de.Key ==m_cadGridElements[m_selectedGrid].CadSRS) {
                            cadSrsName = de.Value;
                        }
                        
                        m_cbGridSRS.Items.Add(de.Value);
                    }
                }
                
                // Sorting happens after filling, so the indexes below are looked up in the sorted
                // order. A name not found gives -1, which clears the selection.
                m_cbGridSRS.Sorted = true;
                m_cbCADSRS.Sorted = true;
                
                int gridIndex = m_cbGridSRS.Items.IndexOf(gridSrsName);
                int cadIndex = m_cbCADSRS.Items.IndexOf(cadSrsName);
                if (m_cbGridSRS.Items.Count>0) {
                    m_cbGridSRS.SelectedIndex = gridIndex;
                    m_cbCADSRS.SelectedIndex = cadIndex;
                    m_cbGridSRS.Enabled = true;
                    m_cbCADSRS.Enabled = true;
                }else{
                    m_cbCADSRS.Enabled = false;
                    m_cbGridSRS.Enabled = false;
                    // With no SRS types available, both codes of the element are reset to 0.
                    m_cadGridElements[m_selectedGrid].CadSRS = m_cadGridElements[m_selectedGrid].GridSRS = 0;
                }
            }else {
                // Shows placeholder texts and disables the editors. Handlers guarded by
                // m_selectedGrid ignore the text changes this causes.
                m_selectedGrid = -1;

                m_edGridName.Text = ResourceHelper.GetString("CADGridPP.SelectGrid") ;
                m_gridFileChooser.Clear();
                m_folderChooser.Clear() ;
                m_ffcTBLFile.Clear() ;
                m_btDeleteGrid.Enabled = false;
                m_stConfig.Enabled = false ;
                m_chTBLFile.Enabled = false ;
                m_stTBLFile.Enabled = false ;
                m_chTBLFile.Checked = false ;
                
                m_stGridSRS.Enabled = false ;
                m_stCADSRS.Enabled = false ;
    
                m_cbCADSRS.Items.Clear();
                m_cbCADSRS.Text = "????" ;

                m_cbGridSRS.Items.Clear();
                m_cbGridSRS.Text = "????" ;

                m_edCADExtension.Text = ResourceHelper.GetString("CADGridPP.SelectExtension");
                m_edCADFormat.Text = ResourceHelper.GetString("CadGridPP.CADFormat");

            }

            // Runs on both paths because CheckedChanged fires only when the check state actually
            // changes.
            m_ffcTBLFile.Enabled = m_chTBLFile.Checked ;
        }

        private void m_edGridName_TextChanged(object sender, System.EventArgs e)
        {
            // Comparing with the row text keeps RefreshDialog's loading of the same name from
            // marking the page dirty.
            if ((m_selectedGrid > -1) && (m_lvGrids.Items[m_selectedGrid].Text != m_edGridName.Text)) {
                m_cadGridElements[m_selectedGrid].Name = m_edGridName.Text ;
                m_lvGrids.Items[m_selectedGrid].Text = m_edGridName.Text ;
                m_bDirty = true;
            }
        }

        private void m_gridFileChooser_FileSelected(object source, string[] fileNames)
        {
            // Only the first chosen file is used, since the chooser is single-select.
            // RefreshDialog then reloads the whole element into the editors.
            m_cadGridElements[m_selectedGrid].GridFileName = fileNames[0] ;
            m_bDirty = true ;
            
            RefreshDialog() ;
        }

        private void m_folderChooser_FolderSelected(object source, string folderName)
        {
            m_cadGridElements[m_selectedGrid].CadFolder = folderName ;
            m_bDirty = true ;
        }

        private void m_ffcTBLFile_FileSelected(object source, string[] fileNames)
        {
            m_cadGridElements[m_selectedGrid].TblFileName = fileNames[0] ;
            m_bDirty = true ;
        }

        private void m_chTBLFile_CheckedChanged(object sender, System.EventArgs e)
        {
            // Unchecking clears both the chooser and the element's TBL path. Checking only enables
            // the chooser; a path is stored when a file is selected.
            m_ffcTBLFile.Enabled = m_chTBLFile.Checked ;
            
            if (!m_chTBLFile.Checked) {
                m_ffcTBLFile.Clear() ;
                if (m_selectedGrid != -1) {
                    m_cadGridElements[m_selectedGrid].TblFileName = "" ;
                }
            }

        }

        private void m_edCADExtension_TextChanged(object sender, System.EventArgs e)
        {
            // The comparison is against the stored value, but what gets stored is lowercased. A
            // typed "DWG" is saved as "dwg".
            if ((m_selectedGrid > -1) && (m_cadGridElements[m_selectedGrid].FileExtension != m_edCADExtension.Text)) {
                m_cadGridElements[m_selectedGrid].FileExtension = m_edCADExtension.Text.ToLower() ;
                m_bDirty = true;
            }

        }

        private void m_cbGridSRS_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // If the other combo is on its first item, it is moved to the same index so both SRSs
            // follow this choice.
            if (m_cbCADSRS.SelectedIndex == 0) {
                m_cbCADSRS.SelectedIndex = m_cbGridSRS.SelectedIndex ;    
            }
            
            System.Collections.IDictionaryEnumerator de = m_mSRSTypes.GetEnumerator();

            while (de.MoveNext()) {
                // == on object compares references. This matches because the combo items are the
                // very objects taken from m_mSRSTypes.
                if (de.Value == m_cbGridSRS.Items[m_cbGridSRS.SelectedIndex]) {
                    CADGridElements[m_selectedGrid].GridSRS = (int)de.Key ;
                }
            }
        }

        private void m_cbCADSRS_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Mirror of the Grid SRS handler: follows the other combo when it is on its first
            // item, then maps the chosen value back to its code.
            if (m_cbGridSRS.SelectedIndex == 0) {
                m_cbGridSRS.SelectedIndex = m_cbCADSRS.SelectedIndex ;    
            }
            
            System.Collections.IDictionaryEnumerator de = m_mSRSTypes.GetEnumerator();

            while (de.MoveNext()) {
                if (de.Value == m_cbCADSRS.Items[m_cbCADSRS.SelectedIndex]) {
                    CADGridElements[m_selectedGrid].CadSRS = (int)de.Key ;
                }
            }
        }

        private void m_edCADFormat_TextChanged(object sender, System.EventArgs e)
        {
            // There is no comparison with the stored value here, so every text change with a grid
            // selected, including the one RefreshDialog makes, writes back and marks the page
            // dirty.
            if (m_selectedGrid > -1) {
                m_cadGridElements[m_selectedGrid].CADFormat = m_edCADFormat.Text ;
                m_bDirty = true;
            }
        }
    }
}
