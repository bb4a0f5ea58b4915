/*
 * Implements a modal Windows Forms dialog for creating a new CAD/GIS output object: the user picks
 * an output format, edits attribute fields and the geometry type, and adds format-specific seed
 * parameters as name/value rows. The typed Dataset holds two grid-bound tables, cFieldDef for
 * attributes and cParameterDef for parameters, and m_oTableDef carries the field list across
 * format changes. Construction runs InitializeComponent and then InitializeData, whose SourceType
 * assignment calls UpdateInterface to rebuild the fields for the chosen format. When ShowDialog
 * ends with OK, it asks for a target file, folder or database connection, and callers then read
 * OutputSourceName, OutputRecordsetDef and OutputUserParameters.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using LORVETEC.Data;
namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for cGisFileFactoryDlg.
	/// </summary>
	internal class cGisFileFactoryDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdAccept;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.TabControl frmFrame;
		private System.Windows.Forms.TabPage tabFormats;
		private System.Windows.Forms.TabPage tabTableDef;
		private System.Windows.Forms.TabPage tabGeometryDef;
		/// <summary>
		/// Field list kept between format switches: it is saved from the grid before each rebuild
		/// and merged into the new format's mandatory fields by UpdateInterface.
		/// </summary>
		private cFieldsDef m_oTableDef = null;
		/// <summary>
		/// Lookup table (int Type, string Description) bound to the grid's Type combo column so
		/// stored integers show as localized type labels.
		/// </summary>
		private System.Data.DataTable m_oDataTable = null;
		/// <summary>
		/// Seed source name from the constructor; it stays empty unless a non-empty name was
		/// passed, and it seeds the output table name, start folder and the preserve-feature marker
		/// test.
		/// </summary>
		private string m_sSeedSourceName = string.Empty;
		/// <summary>
		/// Set to false on the first selection-change event, which comes from InitializeData's
		/// SourceType assignment; that setter calls UpdateInterface itself, so the event is skipped
		/// to avoid rebuilding twice.
		/// </summary>
		private bool m_bFirstSelection = true;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.CheckBox chkGeometry3D;
		private System.Windows.Forms.ListBox lstGeometryTypes;
		private System.Windows.Forms.ListView lstFormats;
		private System.Windows.Forms.DataGrid oDataGrid;
		private Dataset oDataSet ;
		/// <summary>
		/// Result of ShowDialog: reset to empty on each call and set only when the follow-up file,
		/// folder or connection step succeeds.
		/// </summary>
		private string m_sOutputSourceName = string.Empty;
		private System.Windows.Forms.TabPage tabUserParameters;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private LORVETEC.Controls.WinFormsUI.DataGridComboBoxColumn dataGridComboBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.DataGrid oDataParameters;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
		private System.Windows.Forms.ContextMenu oDataContextMenu;
		private System.Windows.Forms.MenuItem mnSeedFile;
		private System.Windows.Forms.MenuItem mnCellFile;
		private System.Windows.Forms.MenuItem mnUtxtView;
		private System.Windows.Forms.MenuItem mnOrigin;
		private System.Windows.Forms.MenuItem mnPrecision;
		private LORVETEC.Controls.TopmostPanel oTopmostPanel;
		private System.Windows.Forms.Label lblUstationFile;
		private System.Windows.Forms.TextBox txtUstationFile;
		private System.Windows.Forms.Button cmdSelectCellFile;
		private System.Windows.Forms.TextBox txtCellFile;
		private System.Windows.Forms.Label lblCellFile;
		private System.Windows.Forms.MenuItem mnSeparator0;
		private System.Windows.Forms.MenuItem mnSkipCMPXA;
		private System.Windows.Forms.MenuItem mnSkipXYZID;
		private System.Windows.Forms.MenuItem mnSkipXYZDC;
		private System.Windows.Forms.MenuItem mnSaveXYZGM;
		private System.Windows.Forms.Label lblWarningDGN;
		private System.Windows.Forms.MenuItem mnSkipUASIG;

		private System.ComponentModel.IContainer components;
		/// <summary>
		///     Looking towards GIS tables ...
		///     It will emulate FileOpen dialog using GIS 
		///     workspace information.
		/// </summary>
		public cGisFileFactoryDlg()
		{
			// Must run before InitializeData, which reads every label and filter through
			// ResourceHelper.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Initialize
			//
			InitializeData(string.Empty, null, null);
		}
		/// <summary>
		///     Looking towards GIS tables ...
		///     It will emulate FileOpen dialog using GIS
		///     workspace and seed information.
		/// </summary>
		public cGisFileFactoryDlg(string sSeedSourceName, IGisRecordset oSeedRecordsetDef, System.Collections.Hashtable oUserParameters, bool bHideRecordsetUI)
		{
			// Must run before InitializeData, which reads every label and filter through
			// ResourceHelper.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Initialize
			//
			InitializeData(sSeedSourceName, oSeedRecordsetDef, oUserParameters);
			
			// With the recordset UI hidden, only the formats and user-parameter tabs remain; the
			// attribute grid and geometry list keep the values InitializeData loaded from the
			// seed, so the outputs still reflect the seed.
			if (bHideRecordsetUI)
			{
				frmFrame.TabPages.Remove(tabGeometryDef);
				frmFrame.TabPages.Remove(tabTableDef);
				
				// Reselects the first remaining page, the formats list, after the removals.
				frmFrame.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components (the tooltip and image list in the container) are disposed
			// here; the base call handles the form's own controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGisFileFactoryDlg));
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Archivo SHAPE", 0);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("Archivo DGN Microstation", 1);
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("Archivo DGN Microstation", 8);
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("Archivo DXF Autodesk", 9);
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("Archivo DWG Autodesk", 10);
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("Base de datos Puntos XY", 2);
			System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem("Personal Database", 3);
			System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem("Feature ArcSDE", 4);
			System.Windows.Forms.ListViewItem listViewItem9 = new System.Windows.Forms.ListViewItem("Archivo MDTop DIGI", 5);
			System.Windows.Forms.ListViewItem listViewItem10 = new System.Windows.Forms.ListViewItem("Archivo BIN DIGI", 6);
			System.Windows.Forms.ListViewItem listViewItem11 = new System.Windows.Forms.ListViewItem("Archivo XYZ de Puntos", 7);
			System.Windows.Forms.ListViewItem listViewItem12 = new System.Windows.Forms.ListViewItem("Archivo FICC de D.G.C.", 11);
			System.Windows.Forms.ListViewItem listViewItem13 = new System.Windows.Forms.ListViewItem("Archivo KML de Google", 12);
			this.pctPictureBox = new System.Windows.Forms.PictureBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdAccept = new System.Windows.Forms.Button();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lstFormats = new System.Windows.Forms.ListView();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.chkGeometry3D = new System.Windows.Forms.CheckBox();
			this.lstGeometryTypes = new System.Windows.Forms.ListBox();
			this.oDataGrid = new System.Windows.Forms.DataGrid();
			this.oDataSet = new LORVETEC.Graphics.GeomEngine.Dataset();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridComboBoxColumn1 = new LORVETEC.Controls.WinFormsUI.DataGridComboBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.oDataParameters = new System.Windows.Forms.DataGrid();
			this.oDataContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnSeedFile = new System.Windows.Forms.MenuItem();
			this.mnCellFile = new System.Windows.Forms.MenuItem();
			this.mnUtxtView = new System.Windows.Forms.MenuItem();
			this.mnOrigin = new System.Windows.Forms.MenuItem();
			this.mnPrecision = new System.Windows.Forms.MenuItem();
			this.mnSeparator0 = new System.Windows.Forms.MenuItem();
			this.mnSkipUASIG = new System.Windows.Forms.MenuItem();
			this.mnSkipCMPXA = new System.Windows.Forms.MenuItem();
			this.mnSkipXYZID = new System.Windows.Forms.MenuItem();
			this.mnSkipXYZDC = new System.Windows.Forms.MenuItem();
			this.mnSaveXYZGM = new System.Windows.Forms.MenuItem();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.txtUstationFile = new System.Windows.Forms.TextBox();
			this.cmdSelectCellFile = new System.Windows.Forms.Button();
			this.txtCellFile = new System.Windows.Forms.TextBox();
			this.frmFrame = new System.Windows.Forms.TabControl();
			this.tabFormats = new System.Windows.Forms.TabPage();
			this.tabGeometryDef = new System.Windows.Forms.TabPage();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.tabUserParameters = new System.Windows.Forms.TabPage();
			this.lblWarningDGN = new System.Windows.Forms.Label();
			this.oTopmostPanel = new LORVETEC.Controls.TopmostPanel();
			this.lblCellFile = new System.Windows.Forms.Label();
			this.lblUstationFile = new System.Windows.Forms.Label();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.tabTableDef = new System.Windows.Forms.TabPage();
			((System.ComponentModel.ISupportInitialize)(this.oDataGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.oDataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.oDataParameters)).BeginInit();
			this.frmFrame.SuspendLayout();
			this.tabFormats.SuspendLayout();
			this.tabGeometryDef.SuspendLayout();
			this.tabUserParameters.SuspendLayout();
			this.oTopmostPanel.SuspendLayout();
			this.tabTableDef.SuspendLayout();
			this.SuspendLayout();
			// 
			// pctPictureBox
			// 
			this.pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pctPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.Image")));
			this.pctPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pctPictureBox.Location = new System.Drawing.Point(0, 0);
			this.pctPictureBox.Name = "pctPictureBox";
			this.pctPictureBox.Size = new System.Drawing.Size(320, 31);
			this.pctPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pctPictureBox.TabIndex = 4;
			this.pctPictureBox.TabStop = false;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdCancel.Location = new System.Drawing.Point(190, 390);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(96, 32);
			this.cmdCancel.TabIndex = 6;
			this.cmdCancel.Text = "&Cancelar";
			// 
			// cmdAccept
			// 
			this.cmdAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdAccept.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdAccept.Location = new System.Drawing.Point(32, 390);
			this.cmdAccept.Name = "cmdAccept";
			this.cmdAccept.Size = new System.Drawing.Size(96, 32);
			this.cmdAccept.TabIndex = 5;
			this.cmdAccept.Text = "&Aceptar";
			// 
			// lstFormats
			// 
			this.lstFormats.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lstFormats.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstFormats.HideSelection = false;
			listViewItem1.Tag = eSourceTypes.ShapeFile;
			listViewItem2.Tag = eSourceTypes.DgnsFile;
			listViewItem3.Tag = eSourceTypes.DgnsFile;
			listViewItem4.Tag = eSourceTypes.DxfsFile;
			listViewItem5.Tag = eSourceTypes.DwgsFile;
			listViewItem6.Tag = eSourceTypes.GpntFile;
			listViewItem7.Tag = eSourceTypes.GmdbFile;
			listViewItem8.Tag = eSourceTypes.DbmsFile;
			listViewItem9.Tag = eSourceTypes.MdtsFile;
			listViewItem10.Tag = eSourceTypes.DigiFile;
			listViewItem11.Tag = eSourceTypes.PxyzFile;
			listViewItem12.Tag = eSourceTypes.FiccFile;
			listViewItem13.Tag = eSourceTypes.KmlsFile;
			this.lstFormats.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					   listViewItem1,
																					   listViewItem2,
																					   listViewItem3,
																					   listViewItem4,
																					   listViewItem5,
																					   listViewItem6,
																					   listViewItem7,
																					   listViewItem8,
																					   listViewItem9,
																					   listViewItem10,
																					   listViewItem11,
																					   listViewItem12,
																					   listViewItem13});
			this.lstFormats.LargeImageList = this.oImageList;
			this.lstFormats.Location = new System.Drawing.Point(0, 0);
			this.lstFormats.MultiSelect = false;
			this.lstFormats.Name = "lstFormats";
			this.lstFormats.Size = new System.Drawing.Size(304, 318);
			this.lstFormats.TabIndex = 0;
			this.oToolTip.SetToolTip(this.lstFormats, "Formatos disponibles");
			this.lstFormats.DoubleClick += new System.EventHandler(this.lstFormats_DoubleClick);
			this.lstFormats.SelectedIndexChanged += new System.EventHandler(this.lstFormats_SelectedIndexChanged);
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = new System.Drawing.Size(32, 32);
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// chkGeometry3D
			// 
			this.chkGeometry3D.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkGeometry3D.Location = new System.Drawing.Point(6, 10);
			this.chkGeometry3D.Name = "chkGeometry3D";
			this.chkGeometry3D.Size = new System.Drawing.Size(274, 16);
			this.chkGeometry3D.TabIndex = 2;
			this.chkGeometry3D.Text = "El objeto debe salvaguardar geometrías 3D.";
			this.oToolTip.SetToolTip(this.chkGeometry3D, "Indica que los elementos almacenan coordenada Z");
			// 
			// lstGeometryTypes
			// 
			this.lstGeometryTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstGeometryTypes.Items.AddRange(new object[] {
																  "Puntos",
																  "Lineas",
																  "Recintos"});
			this.lstGeometryTypes.Location = new System.Drawing.Point(5, 56);
			this.lstGeometryTypes.Name = "lstGeometryTypes";
			this.lstGeometryTypes.Size = new System.Drawing.Size(293, 251);
			this.lstGeometryTypes.TabIndex = 1;
			this.oToolTip.SetToolTip(this.lstGeometryTypes, "Tipo de geometría que va existir en el objeto que será creado");
			// 
			// oDataGrid
			// 
			this.oDataGrid.DataMember = "cFieldDef";
			this.oDataGrid.DataSource = this.oDataSet;
			this.oDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.oDataGrid.Location = new System.Drawing.Point(0, 0);
			this.oDataGrid.Name = "oDataGrid";
			this.oDataGrid.Size = new System.Drawing.Size(304, 318);
			this.oDataGrid.TabIndex = 0;
			this.oDataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								  this.dataGridTableStyle1});
			this.oToolTip.SetToolTip(this.oDataGrid, "Lista de atributos alfanuméricos a asociar a las entidades gráficas");
			// 
			// oDataSet
			// 
			this.oDataSet.DataSetName = "Dataset";
			this.oDataSet.Locale = new System.Globalization.CultureInfo("en-US");
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.oDataGrid;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn1,
																												  this.dataGridComboBoxColumn1,
																												  this.dataGridTextBoxColumn2});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "cFieldDef";
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Nombre";
			this.dataGridTextBoxColumn1.MappingName = "Name";
			this.dataGridTextBoxColumn1.NullText = "";
			this.dataGridTextBoxColumn1.Width = 90;
			// 
			// dataGridComboBoxColumn1
			// 
			this.dataGridComboBoxColumn1.DisplayMember = "Description";
			this.dataGridComboBoxColumn1.HeaderText = "Tipo";
			this.dataGridComboBoxColumn1.MappingName = "Type";
			this.dataGridComboBoxColumn1.NullText = "0";
			this.dataGridComboBoxColumn1.ValueMember = "Type";
			this.dataGridComboBoxColumn1.Width = 75;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Tamaño";
			this.dataGridTextBoxColumn2.MappingName = "Width";
			this.dataGridTextBoxColumn2.NullText = "0";
			this.dataGridTextBoxColumn2.Width = 75;
			// 
			// oDataParameters
			// 
			this.oDataParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.oDataParameters.ContextMenu = this.oDataContextMenu;
			this.oDataParameters.DataMember = "cParameterDef";
			this.oDataParameters.DataSource = this.oDataSet;
			this.oDataParameters.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.oDataParameters.Location = new System.Drawing.Point(0, 24);
			this.oDataParameters.Name = "oDataParameters";
			this.oDataParameters.Size = new System.Drawing.Size(304, 224);
			this.oDataParameters.TabIndex = 1;
			this.oDataParameters.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										this.dataGridTableStyle2});
			this.oToolTip.SetToolTip(this.oDataParameters, "Lista de parámetros semilla específicos del formato:\r\n SeedFile: C:/.../MySeedFile." +
				"dgn\r\n CellFile: C:/.../MyCellFile.cel;C:/.../ustation/ustation.exe\r\n TextsForUsvi" +
				"ew: true/false\r\n Origin: 0.0,0.0,0.0\r\n Precision: 1000.0\r\n IgnoreCMPX: 1\r\n Ignore" +
				"XYZID: 1\r\n DecimalsXYZ: 3\r\n SaveGeometryXYZ: 1\r\n ...");
			this.oDataParameters.DoubleClick += new System.EventHandler(this.oDataParameters_DoubleClick);
			// 
			// oDataContextMenu
			// 
			this.oDataContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.mnSeedFile,
																							 this.mnCellFile,
																							 this.mnUtxtView,
																							 this.mnOrigin,
																							 this.mnPrecision,
																							 this.mnSeparator0,
																							 this.mnSkipUASIG,
																							 this.mnSkipCMPXA,
																							 this.mnSkipXYZID,
																							 this.mnSkipXYZDC,
																							 this.mnSaveXYZGM});
			// 
			// mnSeedFile
			// 
			this.mnSeedFile.Index = 0;
			this.mnSeedFile.Text = "Archivo semilla";
			this.mnSeedFile.Click += new System.EventHandler(this.mnSeedFile_Click);
			// 
			// mnCellFile
			// 
			this.mnCellFile.Index = 1;
			this.mnCellFile.Text = "Archivo semilla de cells para DGNv95/J";
			this.mnCellFile.Click += new System.EventHandler(this.mnCellFile_Click);
			// 
			// mnUtxtView
			// 
			this.mnUtxtView.Index = 2;
			this.mnUtxtView.Text = "Generar los textos para ser visualizados correctamente en Microstation DGNv95/J";
			this.mnUtxtView.Click += new System.EventHandler(this.mnUtxtView_Click);
			// 
			// mnOrigin
			// 
			this.mnOrigin.Index = 3;
			this.mnOrigin.Text = "Origen ficticio para archivo semilla";
			this.mnOrigin.Click += new System.EventHandler(this.mnOrigin_Click);
			// 
			// mnPrecision
			// 
			this.mnPrecision.Index = 4;
			this.mnPrecision.Text = "Precisión de coordenadas para archivo semilla";
			this.mnPrecision.Click += new System.EventHandler(this.mnPrecision_Click);
			// 
			// mnSeparator0
			// 
			this.mnSeparator0.Index = 5;
			this.mnSeparator0.Text = "-";
			// 
			// mnSkipUASIG
			// 
			this.mnSkipUASIG.Index = 6;
			this.mnSkipUASIG.Text = "Al grabar a formato DGNv95/J no incluir ningún tipo de asignación";
			this.mnSkipUASIG.Click += new System.EventHandler(this.mnSkipUASIG_Click);
			// 
			// mnSkipCMPXA
			// 
			this.mnSkipCMPXA.Index = 7;
			this.mnSkipCMPXA.Text = "Al grabar a formato SHAPE no incluir los atributos complejos";
			this.mnSkipCMPXA.Click += new System.EventHandler(this.mnSkipCMPXA_Click);
			// 
			// mnSkipXYZID
			// 
			this.mnSkipXYZID.Index = 8;
			this.mnSkipXYZID.Text = "Al grabar a formato XYZ no incluir los identificadores";
			this.mnSkipXYZID.Click += new System.EventHandler(this.mnSkipXYZID_Click);
			// 
			// mnSkipXYZDC
			// 
			this.mnSkipXYZDC.Index = 9;
			this.mnSkipXYZDC.Text = "Al grabar a formato XYZ incluir un determinado número de decimales";
			this.mnSkipXYZDC.Click += new System.EventHandler(this.mnSkipXYZDC_Click);
			// 
			// mnSaveXYZGM
			// 
			this.mnSaveXYZGM.Index = 10;
			this.mnSaveXYZGM.Text = "Al grabar a formato XYZ incluir todos los puntos de los elementos a grabar";
			this.mnSaveXYZGM.Click += new System.EventHandler(this.mnSaveXYZGM_Click);
			// 
			// dataGridTableStyle2
			// 
			this.dataGridTableStyle2.DataGrid = this.oDataParameters;
			this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn3,
																												  this.dataGridTextBoxColumn4});
			this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle2.MappingName = "cParameterDef";
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Format = "";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "Nombre";
			this.dataGridTextBoxColumn3.MappingName = "Name";
			this.dataGridTextBoxColumn3.NullText = "";
			this.dataGridTextBoxColumn3.Width = 75;
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Format = "";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "Valor";
			this.dataGridTextBoxColumn4.MappingName = "Value";
			this.dataGridTextBoxColumn4.NullText = "";
			this.dataGridTextBoxColumn4.Width = 172;
			// 
			// txtUstationFile
			// 
			this.txtUstationFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtUstationFile.Enabled = false;
			this.txtUstationFile.Location = new System.Drawing.Point(4, 64);
			this.txtUstationFile.Name = "txtUstationFile";
			this.txtUstationFile.Size = new System.Drawing.Size(352, 20);
			this.txtUstationFile.TabIndex = 3;
			this.txtUstationFile.TabStop = false;
			this.txtUstationFile.Text = "";
			this.oToolTip.SetToolTip(this.txtUstationFile, "Nombre del fichero programa Microstation 95/J");
			// 
			// cmdSelectCellFile
			// 
			this.cmdSelectCellFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectCellFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectCellFile.Image")));
			this.cmdSelectCellFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectCellFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectCellFile.Location = new System.Drawing.Point(334, 16);
			this.cmdSelectCellFile.Name = "cmdSelectCellFile";
			this.cmdSelectCellFile.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectCellFile.TabIndex = 1;
			this.oToolTip.SetToolTip(this.cmdSelectCellFile, "Seleccionar fichero semilla de CELLs ...");
			this.cmdSelectCellFile.Click += new System.EventHandler(this.cmdSelectCellFile_Click);
			// 
			// txtCellFile
			// 
			this.txtCellFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCellFile.Location = new System.Drawing.Point(4, 18);
			this.txtCellFile.Name = "txtCellFile";
			this.txtCellFile.Size = new System.Drawing.Size(328, 20);
			this.txtCellFile.TabIndex = 0;
			this.txtCellFile.Text = "";
			this.oToolTip.SetToolTip(this.txtCellFile, "Nombre del Fichero semilla de CELLs a utilizar en la exportación");
			// 
			// frmFrame
			// 
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frmFrame.Controls.Add(this.tabFormats);
			this.frmFrame.Controls.Add(this.tabGeometryDef);
			this.frmFrame.Controls.Add(this.tabUserParameters);
			this.frmFrame.Controls.Add(this.tabTableDef);
			this.frmFrame.ItemSize = new System.Drawing.Size(110, 18);
			this.frmFrame.Location = new System.Drawing.Point(4, 36);
			this.frmFrame.Name = "frmFrame";
			this.frmFrame.SelectedIndex = 0;
			this.frmFrame.Size = new System.Drawing.Size(312, 344);
			this.frmFrame.TabIndex = 0;
			// 
			// tabFormats
			// 
			this.tabFormats.Controls.Add(this.lstFormats);
			this.tabFormats.Location = new System.Drawing.Point(4, 22);
			this.tabFormats.Name = "tabFormats";
			this.tabFormats.Size = new System.Drawing.Size(304, 318);
			this.tabFormats.TabIndex = 0;
			this.tabFormats.Text = "Formatos disponibles";
			// 
			// tabGeometryDef
			// 
			this.tabGeometryDef.Controls.Add(this.chkGeometry3D);
			this.tabGeometryDef.Controls.Add(this.lstGeometryTypes);
			this.tabGeometryDef.Controls.Add(this.lblCaption0);
			this.tabGeometryDef.Location = new System.Drawing.Point(4, 22);
			this.tabGeometryDef.Name = "tabGeometryDef";
			this.tabGeometryDef.Size = new System.Drawing.Size(304, 318);
			this.tabGeometryDef.TabIndex = 2;
			this.tabGeometryDef.Text = "Datos gráficos";
			// 
			// lblCaption0
			// 
			this.lblCaption0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCaption0.Location = new System.Drawing.Point(4, 36);
			this.lblCaption0.Name = "lblCaption0";
			this.lblCaption0.Size = new System.Drawing.Size(232, 16);
			this.lblCaption0.TabIndex = 0;
			this.lblCaption0.Text = "Tipo de geometría a almacenar:";
			// 
			// tabUserParameters
			// 
			this.tabUserParameters.Controls.Add(this.lblWarningDGN);
			this.tabUserParameters.Controls.Add(this.oTopmostPanel);
			this.tabUserParameters.Controls.Add(this.oDataParameters);
			this.tabUserParameters.Controls.Add(this.lblCaption1);
			this.tabUserParameters.Location = new System.Drawing.Point(4, 22);
			this.tabUserParameters.Name = "tabUserParameters";
			this.tabUserParameters.Size = new System.Drawing.Size(304, 318);
			this.tabUserParameters.TabIndex = 3;
			this.tabUserParameters.Text = "Usuario";
			// 
			// lblWarningDGN
			// 
			this.lblWarningDGN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblWarningDGN.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblWarningDGN.ForeColor = System.Drawing.Color.Firebrick;
			this.lblWarningDGN.Location = new System.Drawing.Point(0, 256);
			this.lblWarningDGN.Name = "lblWarningDGN";
			this.lblWarningDGN.Size = new System.Drawing.Size(304, 58);
			this.lblWarningDGN.TabIndex = 14;
			this.lblWarningDGN.Text = @"Es recomendable tener instalado en el PC la aplicación Microstation v95/J para que sea correctamente establecido el formato en los atributos de los elementos de tipo CELL y TEXT.";
			this.lblWarningDGN.Visible = false;
			// 
			// oTopmostPanel
			// 
			this.oTopmostPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.oTopmostPanel.Controls.Add(this.cmdSelectCellFile);
			this.oTopmostPanel.Controls.Add(this.txtCellFile);
			this.oTopmostPanel.Controls.Add(this.lblCellFile);
			this.oTopmostPanel.Controls.Add(this.txtUstationFile);
			this.oTopmostPanel.Controls.Add(this.lblUstationFile);
			this.oTopmostPanel.Location = new System.Drawing.Point(24, 136);
			this.oTopmostPanel.Name = "oTopmostPanel";
			this.oTopmostPanel.Size = new System.Drawing.Size(364, 96);
			this.oTopmostPanel.TabIndex = 13;
			this.oTopmostPanel.TopmostSize = new System.Drawing.Size(0, 0);
			this.oTopmostPanel.Visible = false;
			this.oTopmostPanel.MouseEnter += new System.EventHandler(this.oTopmostPanel_OnMouseEnter);
			this.oTopmostPanel.MouseLeave += new System.EventHandler(this.oTopmostPanel_OnMouseLeave);
			// 
			// lblCellFile
			// 
			this.lblCellFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCellFile.Location = new System.Drawing.Point(4, 2);
			this.lblCellFile.Name = "lblCellFile";
			this.lblCellFile.Size = new System.Drawing.Size(188, 16);
			this.lblCellFile.TabIndex = 11;
			this.lblCellFile.Text = "Fichero semilla de CELLs:";
			// 
			// lblUstationFile
			// 
			this.lblUstationFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblUstationFile.Location = new System.Drawing.Point(4, 48);
			this.lblUstationFile.Name = "lblUstationFile";
			this.lblUstationFile.Size = new System.Drawing.Size(220, 16);
			this.lblUstationFile.TabIndex = 8;
			this.lblUstationFile.Text = "Localización programa Microstation95/J:";
			// 
			// lblCaption1
			// 
			this.lblCaption1.Location = new System.Drawing.Point(2, 8);
			this.lblCaption1.Name = "lblCaption1";
			this.lblCaption1.Size = new System.Drawing.Size(288, 16);
			this.lblCaption1.TabIndex = 0;
			this.lblCaption1.Text = "Parámetros semilla específicos del formato:";
			// 
			// tabTableDef
			// 
			this.tabTableDef.Controls.Add(this.oDataGrid);
			this.tabTableDef.Location = new System.Drawing.Point(4, 22);
			this.tabTableDef.Name = "tabTableDef";
			this.tabTableDef.Size = new System.Drawing.Size(304, 318);
			this.tabTableDef.TabIndex = 1;
			this.tabTableDef.Text = "Atributos";
			// 
			// cGisFileFactoryDlg
			// 
			this.AcceptButton = this.cmdAccept;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(320, 429);
			this.Controls.Add(this.frmFrame);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdAccept);
			this.Controls.Add(this.pctPictureBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "cGisFileFactoryDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Crear nuevo objeto CAD/GIS...";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.oDataGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.oDataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.oDataParameters)).EndInit();
			this.frmFrame.ResumeLayout(false);
			this.tabFormats.ResumeLayout(false);
			this.tabGeometryDef.ResumeLayout(false);
			this.tabUserParameters.ResumeLayout(false);
			this.oTopmostPanel.ResumeLayout(false);
			this.tabTableDef.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Events
		/// <summary>
		/// Opens the parameter menu at the cursor so a double-click works like a right-click on the
		/// parameter grid.
		/// </summary>
		private void oDataParameters_DoubleClick(object sender, System.EventArgs e)
		{
			oDataContextMenu.Show(oDataParameters, oDataParameters.PointToClient(System.Windows.Forms.Control.MousePosition));
		}
		private void lstFormats_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The first change comes from InitializeData selecting the seed format while
			// UpdateInterface runs in the SourceType setter, so it is only consumed here.
			if (m_bFirstSelection)
			{
				m_bFirstSelection = false;
			}
			else
			{
				// A ListView selection change fires once for the deselection and once for the new
				// item; only events with a selected item rebuild the interface.
				ListView.SelectedListViewItemCollection oSelected = lstFormats.SelectedItems;
				if (oSelected != null)
				{
					if (oSelected.Count > 0)
					{
						// The grid's current fields are read back before rebuilding so fields the
						// user typed survive the switch to another format.
						m_oTableDef = DatasetToTableDef();
						UpdateInterface(oSelected, (eSourceTypes) oSelected[0].Tag);
					}
				}
			}

			// True when any selected item is a DGN format; in that case the parameter context menu
			// is also attached to the format list, otherwise the list has none.
			bool bDisableContextMenu = false;

			ListView.SelectedListViewItemCollection coll = lstFormats.SelectedItems;
			if (coll != null)
			{
				foreach (ListViewItem it in coll)
				{
					if ((eSourceTypes) it.Tag == eSourceTypes.DgnsFile)
					{
						bDisableContextMenu = true;

						break;
					}
				}
			}

			lstFormats.ContextMenu = bDisableContextMenu ? oDataContextMenu : null;
		}
		private void lstFormats_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking a format accepts the dialog, but only when an item is actually
			// selected, so a double-click on empty space does nothing.
			ListView.SelectedListViewItemCollection oSelected = lstFormats.SelectedItems;
			if (oSelected != null)
			{
				if (oSelected.Count > 0)
				{
					cmdAccept.PerformClick();
				}
			}
		}
		private void cmdSelectCellFile_Click(object sender, System.EventArgs e)
		{
			// Starts in the process's current directory unless the cell file box already names an
			// existing file, in which case its folder is used.
			string sInitialDirectory = System.Environment.CurrentDirectory;
			if (System.IO.File.Exists(txtCellFile.Text))
			{
				sInitialDirectory = System.IO.Path.GetDirectoryName(txtCellFile.Text);
			}
			OpenFileDialog oFileDialog = new OpenFileDialog();
			// The program path is needed before a cell file can be stored; when it is empty the
			// user is asked for the executable first, and giving it up hides the panel and stops.
			if (txtUstationFile.Text.Length <= 0)
			{
				oFileDialog.InitialDirectory = sInitialDirectory;
				oFileDialog.Title = ResourceHelper.GetString("FileFactory.FilterExeTitle");
				oFileDialog.Filter = ResourceHelper.GetString("FileFactory.FilterExeExtensions");
				oFileDialog.FilterIndex = 0;
				oFileDialog.FileName = "ustation.exe";
				oFileDialog.CheckFileExists = true;
				if (oFileDialog.ShowDialog() == DialogResult.OK)
				{
					if (System.IO.File.Exists(oFileDialog.FileName))
					{
						txtUstationFile.Text = oFileDialog.FileName;
					}
				}

				if (txtUstationFile.Text.Length <= 0)
				{
					oTopmostPanel.Hide();

					return;
				}
			}

			// The same OpenFileDialog object is reused for the cell file, so every property is set
			// again for the second prompt.
			oFileDialog.InitialDirectory = sInitialDirectory;
			oFileDialog.Title = ResourceHelper.GetString("FileFactory.FilterCllTitle");
			oFileDialog.Filter = ResourceHelper.GetString("FileFactory.FilterCllExtensions");
			oFileDialog.FilterIndex = 0;
			oFileDialog.FileName = txtCellFile.Text;
			oFileDialog.CheckFileExists = true;
			if (oFileDialog.ShowDialog() == DialogResult.OK)
			{
				if (System.IO.File.Exists(oFileDialog.FileName))
				{
					txtCellFile.Text = oFileDialog.FileName;

					// Both rows are added together so the cell file is never stored without the
					// program path; adding again appends new rows, and OutputUserParameters keeps
					// only the first row of each name.
					if (txtCellFile.Text.Length > 0 && txtUstationFile.Text.Length > 0)
					{
						Dataset.cParameterDefDataTable oParamTable = oDataSet.cParameterDef;

						oParamTable.Rows.Add(new object[]{"CellFile", txtCellFile.Text});
						oParamTable.Rows.Add(new object[]{"UstationFile", txtUstationFile.Text});
					}
				}
			}
			oTopmostPanel.Hide();
		}
		private void mnSkipCMPXA_Click(object sender, System.EventArgs e)
		{
			// Adds a fixed flag row; the menu can add it repeatedly, and only the first row of a
			// given name reaches OutputUserParameters.
			Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

			oTable.Rows.Add(new object[]{"IgnoreCMPX", "1"});
		}
		private void mnSkipXYZID_Click(object sender, System.EventArgs e)
		{
			Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

			oTable.Rows.Add(new object[]{"IgnoreXYZID", "1"});
		}
		private void mnSkipUASIG_Click(object sender, System.EventArgs e)
		{
			Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

			oTable.Rows.Add(new object[]{"IgnoreUSATTR", "1"});
		}
		private void mnSkipXYZDC_Click(object sender, System.EventArgs e)
		{
			// The prompt offers 3; the entry is parsed with ClassHelper.ToInt32 and written back
			// with the English culture, so for example an entry of 3 stores the row DecimalsXYZ =
			// "3".
			string sPromptText = ResourceHelper.GetString("Fields.PromptPrecision");
			string sTitle      = ResourceHelper.GetString("Application.Title");

			string sValue = LORVETEC.Forms.InputTextDlg.InputText(sPromptText, sTitle, "3");
			// A null or empty reply, as returned when the input box gives no text, adds no row.
			if (sValue != null)
			{
				if (sValue.Length > 0)
				{
					Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

					oTable.Rows.Add(new object[]{"DecimalsXYZ", Convert.ToString(ClassHelper.ToInt32(sValue),ClassHelper.EngCultureInfo)});
				}
			}
		}
		private void mnSaveXYZGM_Click(object sender, System.EventArgs e)
		{
			Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

			oTable.Rows.Add(new object[]{"SaveGeometryXYZ", "1"});
		}
		private void mnPrecision_Click(object sender, System.EventArgs e)
		{
			string sPromptText = ResourceHelper.GetString("Fields.PromptPrecision");
			string sTitle      = ResourceHelper.GetString("Application.Title");

			// Offers 1000.0 as default; the value is parsed as a double and written with the
			// English culture, so the row holds "1000" and always uses a dot as decimal separator.
			string sValue = LORVETEC.Forms.InputTextDlg.InputText(sPromptText, sTitle, "1000.0");
			if (sValue != null)
			{
				if (sValue.Length > 0)
				{
					Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

					oTable.Rows.Add(new object[]{"Precision", Convert.ToString(ClassHelper.ToDouble(sValue),ClassHelper.EngCultureInfo)});
				}
			}
		}
		private void mnOrigin_Click(object sender, System.EventArgs e)
		{
			// Starts from the empty point; the row is added only when the point dialog returns OK,
			// using the point's parsed-string form.
			tPoint3D oPoint = tPoint3D.Empty;

			if (LORVETEC.Forms.PointDlg.InputPoint(string.Empty, true, ref oPoint) == DialogResult.OK)
			{
				Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

				oTable.Rows.Add(new object[]{"Origin", oPoint.ToParsedString()});
			}
		}
		private void mnSeedFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog oFileDialog = new OpenFileDialog();

			oFileDialog.InitialDirectory = System.Environment.CurrentDirectory;
			oFileDialog.Title            = ResourceHelper.GetString("Documents.FilterTitle");
			oFileDialog.Filter           = ResourceHelper.GetString("Documents.FilterExtensions");
			// GetFilterIndex is given a sample .dgn path so the dialog opens on the filter entry
			// matching that extension.
			oFileDialog.FilterIndex      = FileHelper.GetFilterIndex("C:/tt.dgn",oFileDialog.Filter);
			oFileDialog.CheckFileExists  = true;
			if (oFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Adds the SeedFile row only for a file that exists after the dialog closes.
				if (System.IO.File.Exists(oFileDialog.FileName))
				{
					Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

					oTable.Rows.Add(new object[]{"SeedFile", oFileDialog.FileName});
				}
			}
		}
		private void mnCellFile_Click(object sender, System.EventArgs e)
		{
			// Pre-fills the program path when LocateUstationFile finds an existing file; otherwise
			// the box keeps its previous text and cmdSelectCellFile_Click will ask for it.
			string sLocalPath = cDgnFileIO.LocateUstationFile(string.Empty);
			if (System.IO.File.Exists(sLocalPath))
			{
				txtUstationFile.Text = sLocalPath;
			}

			// The panel appears slightly up and left of the cursor (offset -10, -30 screen
			// pixels), converted into the tab page's client coordinates where the panel lives.
			System.Drawing.Point pt = System.Windows.Forms.Control.MousePosition;
			pt.Offset(-10,-30);
			oTopmostPanel.Location = tabUserParameters.PointToClient(pt);
			oTopmostPanel.Visible  = true;
		}
		private void mnUtxtView_Click(object sender, System.EventArgs e)
		{
			Dataset.cParameterDefDataTable oTable = oDataSet.cParameterDef;

			oTable.Rows.Add(new object[]{"TextsForUsview", "true"});
		}
		private void oTopmostPanel_OnMouseEnter(object sender, System.EventArgs e)
		{
		}
		private void oTopmostPanel_OnMouseLeave(object sender, System.EventArgs e)
		{
			// The floating panel closes itself as soon as the mouse leaves it;
			// cmdSelectCellFile_Click also hides it when it finishes.
			oTopmostPanel.Visible  = false;
		}
		#endregion
		#region GeometryType
		/// <summary>
		/// Derives the output shape type in three stages: list index, then a fixed type for formats
		/// that force one, then promotion to the Z variant when the 3D box is checked.
		/// </summary>
		private eShapeFileType GeometryType
		{
			get
			{
				// Index 0, 1 and 2 map to the three listed items (points, lines, areas); no
				// selection (-1) leaves NullShape.
				int iSelectedIndex = lstGeometryTypes.SelectedIndex;

				eShapeFileType eReturn = eShapeFileType.NullShape;
				if (iSelectedIndex == 0)
				{
					eReturn = eShapeFileType.Point;
				}
				else if (iSelectedIndex == 1)
				{
					eReturn = eShapeFileType.Line;
				}
				else if (iSelectedIndex == 2)
				{
					eReturn = eShapeFileType.Polygon;
				}
				else if (iSelectedIndex == 3)
				{
					eReturn = eShapeFileType.MultiPatch;
				}

				// These formats override the list choice; for example an XYZ points file always
				// yields PointZ and the CAD-style formats yield MultiPatch whatever is selected.
				eSourceTypes eSourceType = this.SourceType;
				switch (eSourceType)
				{
					case eSourceTypes.GpntFile:
						eReturn = eShapeFileType.Point;
						break;
					case eSourceTypes.MdtsFile:
						eReturn = eShapeFileType.PolygonZ;
						break;
					case eSourceTypes.PxyzFile:
						eReturn = eShapeFileType.PointZ;
						break;
					case eSourceTypes.DigiFile:
					case eSourceTypes.DgnsFile:
					case eSourceTypes.DxfsFile:
					case eSourceTypes.DvssFile:
					case eSourceTypes.DwgsFile:
					case eSourceTypes.FiccFile:
					case eSourceTypes.KmlsFile:
						eReturn = eShapeFileType.MultiPatch;
						break;
				}

				// Example: ShapeFile with "Lineas" selected and 3D checked gives Line, then LineZ;
				// MultiPatch matches none of the three families and is returned unchanged.
				if (chkGeometry3D.Checked)
				{
					if (IGisRecordset.IsPointType(eReturn))
					{
						eReturn = eShapeFileType.PointZ;
					}
					else if (IGisRecordset.IsLineType(eReturn))
					{
						eReturn = eShapeFileType.LineZ;
					}
					else if (IGisRecordset.IsPolygonType(eReturn))
					{
						eReturn = eShapeFileType.PolygonZ;
					}
				}


				return eReturn;
			}
			set
			{
				// The list is enabled only for single-family types; the 3D box and list index are
				// set from the value's family, and a type of no family leaves the index as it was.
				chkGeometry3D.Checked    = IGisRecordset.Is3D(value);
				lstGeometryTypes.Enabled = IGisRecordset.IsSingleType(value);

				if (IGisRecordset.IsPointType(value))
				{
					lstGeometryTypes.SelectedIndex = 0;
				}
				else if (IGisRecordset.IsLineType(value))
				{
					lstGeometryTypes.SelectedIndex = 1;
				}
				else if (IGisRecordset.IsPolygonType(value))
				{
					lstGeometryTypes.SelectedIndex = 2;
				}
			}
		}
		#endregion
		#region SourceType
		private eSourceTypes SourceType
		{
			get
			{
				// Reads the first selected item's tag, or Unknown when nothing is selected.
				ListView.SelectedListViewItemCollection oSelected = lstFormats.SelectedItems;
				if (oSelected != null)
				{
					if (oSelected.Count > 0)
					{
						return (eSourceTypes) oSelected[0].Tag;
					}
				}

				return eSourceTypes.Unknown;
			}
			set
			{
				// Does nothing when the value is already selected, so UpdateInterface is not rerun
				// for the same format.
				if (this.SourceType != value)
				{
					lstFormats.SelectedItems.Clear();
					foreach (ListViewItem oItem in lstFormats.Items)
					{
						if (oItem.Tag != null)
						{
							// Selects only the first item carrying the value (the two DGN entries
							// share one tag); if none matches, for example DWG after
							// InitializeData removed it, the selection stays empty and
							// UpdateInterface is not called.
							if ((eSourceTypes) oItem.Tag == value)
							{
								oItem.Selected = true;
								UpdateInterface(lstFormats.SelectedItems, value);

								break;
							}
						}
					}
				}
			}
		}
		#endregion

		internal bool IsPreservedFeature
		{
			get
			{
				// Case-insensitive test for the $PRESERVE_FEATURE$ marker anywhere in the seed
				// name; an empty name gives false.
				return m_sSeedSourceName != null && m_sSeedSourceName.ToUpper().IndexOf("$PRESERVE_FEATURE$") != -1;
			}
		}

		/// <summary>
		/// Builds a template element whose geometry is a closed square of five points, (0,0)
		/// (100,0) (100,100) (0,100) back to (0,0), carrying one property per field definition.
		/// </summary>
		internal static cElement CreateElementDef(cFieldsDef oTableDef, bool bMustBe3D)
		{
			cFieldDef oFieldDef;

			// Create a defalut element ...
			//
			cElement oElement = new cElement();

			oElement.Geometry.NumPoints = 5;
			oElement.Geometry.pPoints = new tPoint3D[oElement.Geometry.NumPoints];

			oElement.Geometry.pPoints[0].x = oElement.Geometry.pPoints[4].x = 0;
			oElement.Geometry.pPoints[0].y = oElement.Geometry.pPoints[4].y = 0;
			oElement.Geometry.pPoints[1].x = 100;
			oElement.Geometry.pPoints[1].y = 0;
			oElement.Geometry.pPoints[2].x = 100;
			oElement.Geometry.pPoints[2].y = 100;
			oElement.Geometry.pPoints[3].x = 0;
			oElement.Geometry.pPoints[3].y = 100;

			if (bMustBe3D)
			{
				// For 3D output only the first two points get z = 100; the others keep the default
				// z.
				oElement.Geometry.pPoints[0].z = oElement.Geometry.pPoints[1].z = 100;
			}

			if (oTableDef != null)
			{
				System.Collections.ArrayList oList = new System.Collections.ArrayList(oTableDef.Count);
				for (int i=0, imax = oTableDef.Count; i < imax; i++)
				{
					oFieldDef = oTableDef[i];
					// Each field definition becomes a property via cFieldDef.ToPropertyDef, in
					// table order.
					oList.Add(cFieldDef.ToPropertyDef(oFieldDef));
				}

				oElement.pProperties = (cProperty[]) oList.ToArray(typeof(cProperty));
			}
			else
			{
                // Without a field list the element gets a single integer "feature" property
                // holding its idFeature.
                oElement.pProperties = new cProperty[]{new cProperty("feature", ePropertyTypes.Integer, oElement.idFeature)};
			}

			return oElement;
		}
		private void FillDatasetFromTableDef(cFieldsDef oTableDef)
		{
			Dataset.cFieldDefDataTable oDataTable = oDataSet.cFieldDef;
			// The grid is cleared first, so the table definition fully replaces what the user saw;
			// oTableDef must not be null.
			oDataTable.Rows.Clear();

			// Select editable fields...
			//
			cFieldDef oFieldDef;
			for(int i=0, imax = oTableDef.Count; i < imax; i ++)
			{
				oFieldDef = oTableDef[i];
				// Only normal-type fields are shown; others in the definition do not reach the
				// grid and so are lost when the grid is read back by DatasetToTableDef.
				if (oFieldDef.IsNormalType())
				{
					// Row layout (Name, Type as int, Width) must match the three columns read back
					// by DatasetToTableDef.
					oDataTable.Rows.Add(new object[]{oFieldDef.Name, (int)oFieldDef.Type, oFieldDef.Width});
				}
			}
		}
		private cFieldsDef DatasetToTableDef()
		{
			cFieldsDef oTableDef = new cFieldsDef();
			if (oDataSet != null)
			{
				Dataset.cFieldDefDataTable oDataTable = oDataSet.cFieldDef;
				for (int i=0, imax = oDataTable.Rows.Count; i < imax; i ++)
				{
					object[] oValues = oDataTable.Rows[i].ItemArray;
					if (oValues != null)
					{
						// Rows must have exactly three non-null cells and a non-empty name; other
						// rows are skipped silently.
						if (oValues.GetLength(0) == 3)
						{
							if (oValues[0] != null && oValues[1] != null && oValues[2] != null)
							{
								string sFieldName = oValues[0].ToString();
								int    iWidth     = ClassHelper.ToInt32(oValues[2]);
								if (sFieldName.Length > 0)
								{
									// A width of zero or less becomes 32; for example a row
									// ("CODE", String, 0) yields a String field of width 32.
									oTableDef.Add(new cFieldDef(sFieldName, (ePropertyTypes) oValues[1], (iWidth <= 0) ? 32 : iWidth));
								}
							}
						}
					}
				}
			}

			// "shape" is always placed at position 0, ahead of every grid field.
			oTableDef.Insert(0,new cFieldDef("shape", ePropertyTypes.Integer));
			
			return oTableDef;
		}
		/// <summary>
		/// Rebuilds the field list for a format: three fixed integer fields, then the user's normal
		/// fields from m_oTableDef, then format-specific fields, and finally refills the grid and
		/// the accept button.
		/// </summary>
		private void UpdateInterface(ListView.SelectedListViewItemCollection oSelected, eSourceTypes eSourceType)
		{
			// Always must be shapeId
			int i, imax;
			cFieldsDef oTableDef = new cFieldsDef();
			oTableDef.Add(new cFieldDef("shape",ePropertyTypes.Integer));
			oTableDef.Add(new cFieldDef("Feature",ePropertyTypes.Integer));
			oTableDef.Add(new cFieldDef("mslink",ePropertyTypes.Integer));

			cFieldDef oFieldDef = null;
			
			if (m_oTableDef != null)
			{
				for(i=0, imax = m_oTableDef.Count; i < imax; i ++)
				{
					oFieldDef = m_oTableDef[i];
					if (oFieldDef.IsNormalType())
					{
						// Names compared case-insensitively are skipped because the fixed fields
						// or the format switch below add them again, which keeps each from
						// appearing twice.
						if (string.Compare(oFieldDef.Name,"ObjectID", true) != 0 && 
							string.Compare(oFieldDef.Name,"Feature", true) != 0 && 
							string.Compare(oFieldDef.Name,"mslink", true) != 0)
						{
							// An "Action" field is carried over only for DvssFile, which adds its
							// own Action column below.
							if (eSourceType == eSourceTypes.DvssFile || string.Compare(oFieldDef.Name,"Action", true) != 0)
							{
								oTableDef.Add(new cFieldDef(oFieldDef));
							}
						}
					}
				}
			}

			// Special cases ...
			lstGeometryTypes.Enabled = true;
			// Enabled is reset to true first so a format that does not lock the geometry list
			// undoes the lock left by the previous format.
			switch (eSourceType)
			{
				case eSourceTypes.GpntFile:
					lstGeometryTypes.SelectedIndex = 0; 
					lstGeometryTypes.Enabled = false;
					break;
				case eSourceTypes.DbmsFile:
				case eSourceTypes.GmdbFile:
					// objectid at the first position...
					oTableDef.Insert(1, new cFieldDef("ObjectID", ePropertyTypes.Integer));
					break;
				case eSourceTypes.DvssFile:
					oTableDef.Add(new cFieldDef("Action",ePropertyTypes.Integer));
					lstGeometryTypes.Enabled = false;
					break;
				case eSourceTypes.MdtsFile:
					chkGeometry3D.Checked = true;
					lstGeometryTypes.SelectedIndex = 2; 
					lstGeometryTypes.Enabled = false;
					break;
				case eSourceTypes.DigiFile:
				case eSourceTypes.FiccFile:
				case eSourceTypes.KmlsFile:
					chkGeometry3D.Checked = true;
					lstGeometryTypes.Enabled = false;
					break;
				case eSourceTypes.PxyzFile:
					chkGeometry3D.Checked    = true;
					lstGeometryTypes.SelectedIndex = 0; 
					lstGeometryTypes.Enabled = false;
					break;
				case eSourceTypes.DgnsFile:
				case eSourceTypes.DxfsFile:
				case eSourceTypes.DwgsFile:
					lstGeometryTypes.Enabled = false;
					break;
			}
			if (oSelected != null)
			{
				if (oSelected.Count > 0)
				{
					// Image index 1 belongs to the first DGN entry; the Microstation warning is
					// shown only for that entry.
					if (oSelected[0].ImageIndex == 1)
					{
						lblWarningDGN.Visible = true;
					}
					else
					{
						lblWarningDGN.Visible = false;
					}
				}
			}

			// Finally, fill dataset ...
			//
			m_oTableDef = oTableDef;
			// m_oTableDef is assigned before the grid is filled, so the next format switch merges
			// from this list.
			FillDatasetFromTableDef(oTableDef);

			// Three fields are always added above, so the count test cannot fail; only an Unknown
			// source disables Accept.
			cmdAccept.Enabled = (eSourceType != eSourceTypes.Unknown && oTableDef.Count > 0);
		}
		private void InitializeData(string sSeedSourceName, IGisRecordset oSeedRecordsetDef, System.Collections.Hashtable oUserParameters)
		{
			// DWG output is only offered when its component handler is available.
			if (!cDwgFileIO.CheckComponentHandler(false))
			{
				// Removing while iterating is allowed here only because the loop breaks right
				// after the single removal.
				foreach (ListViewItem it in lstFormats.Items)
				{
					if ((eSourceTypes) it.Tag == eSourceTypes.DwgsFile)
					{
						lstFormats.Items.Remove(it);

						break;
					}
				}
			}

			m_oDataTable                 = new System.Data.DataTable("PropertyTpes");
			m_oDataTable.Columns.Add(new DataColumn("Type", typeof(int)));
			m_oDataTable.Columns.Add(new DataColumn("Description", typeof(string)));
			// Exactly three selectable types are offered: Integer, Double and String, each with
			// its localized label.
			m_oDataTable.Rows.Add(new object[]{(int)ePropertyTypes.Integer,
												  ResourceHelper.GetString("PropertyTypes.IntegerLabel")});
			m_oDataTable.Rows.Add(new object[]{(int)ePropertyTypes.Double,
												  ResourceHelper.GetString("PropertyTypes.DoubleLabel")});
			m_oDataTable.Rows.Add(new object[]{(int)ePropertyTypes.String,
												  ResourceHelper.GetString("PropertyTypes.StringLabel")});
			dataGridComboBoxColumn1.DataSource = m_oDataTable;

			Dataset.cParameterDefDataTable oParamTable = oDataSet.cParameterDef;
			{
				if (oUserParameters != null)
				{
					if (oUserParameters.Count > 0)
					{
						// put parameters ...
						//
                        System.Collections.IDictionaryEnumerator it = oUserParameters.GetEnumerator();

                        while (it.MoveNext())
						{
							// Every seed parameter becomes a grid row as strings through ToString;
							// a null value in the Hashtable would throw here.
							oParamTable.Rows.Add(new object[]{it.Key.ToString(), it.Value.ToString()});
						}
					}
				}

				if (sSeedSourceName != null)
				{
					if (sSeedSourceName.Length > 0)
					{
						m_sSeedSourceName = sSeedSourceName;
					}
				}

				// The source type is recognised from the seed name; an empty name gives Unknown,
				// which falls back to ShapeFile on the next lines.
				eSourceTypes eSource = (sSeedSourceName == null || sSeedSourceName.Length <= 0) ? eSourceTypes.Unknown : IGisRecordset.TypeOfSource(sSeedSourceName);
				// Set before SourceType so the UpdateInterface call in the setter merges the
				// seed's fields into the new list.
				m_oTableDef          = (oSeedRecordsetDef != null ? new cFieldsDef(oSeedRecordsetDef.GetTableDef()) : null);
				this.SourceType      = (eSource != eSourceTypes.Unknown ? eSource : eSourceTypes.ShapeFile);
				// Default list choice is Points; the seed's shape type then overrides it through
				// the GeometryType setter, which also sets the 3D box.
				lstGeometryTypes.SelectedIndex = 0;

				if (oSeedRecordsetDef != null)
				{
					// retrieve information from the seed ...
					//
					this.GeometryType = oSeedRecordsetDef.GetShapeType();
				}

				// The parameter grid's tooltip text is reused on its caption and tab page.
				this.oToolTip.SetToolTip(lblCaption1, this.oToolTip.GetToolTip(oDataParameters));
				this.oToolTip.SetToolTip(tabUserParameters, this.oToolTip.GetToolTip(oDataParameters));

				oTopmostPanel.Hide();
			}
		}
		/// <summary>
		/// This method hides the non-virtual Form.ShowDialog, so the output-name step runs only
		/// when called through this class.
		/// </summary>
		public virtual DialogResult ShowDialog(IWin32Window owner)
		{
			//
			// Process dialog ...
			//
			m_sOutputSourceName = string.Empty;

			DialogResult eReturn = owner != null ? base.ShowDialog(owner) : base.ShowDialog();

			if (eReturn == DialogResult.OK)
			{
				// retrieve file extension ...
				//
				string sFileExtension = string.Empty;
				// The seed's table name proposes the default table or file name for the next step.
				string sTableName = (m_sSeedSourceName == null ? null : IGisRecordset.ExtractTableName(m_sSeedSourceName));

				eSourceTypes eSourceType = this.SourceType;
				switch (eSourceType)
				{
					case eSourceTypes.ShapeFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_SHP");
						break;
					case eSourceTypes.MdtsFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_MDT");
						break;
					case eSourceTypes.DigiFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_BIN");
						break;
					case eSourceTypes.DvssFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_DVS");
						break;
					case eSourceTypes.DxfsFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_DXF");
						break;
					case eSourceTypes.DwgsFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_DWG");
						break;
					case eSourceTypes.DgnsFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_DGN");
						break;
					case eSourceTypes.PxyzFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_XYZ");
						break;
					case eSourceTypes.FiccFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_FIC");
						break;
					case eSourceTypes.KmlsFile:
						sFileExtension = ResourceHelper.GetString("Documents.FileFilterExtension_KML");
						break;
					case eSourceTypes.GpntFile:
						// Point databases use a connection dialog whose name is built from the
						// current grid fields; cancelling it cancels the whole dialog.
						cDbmsConnectionDlg oPntDbmsConnectionDlg = new cDbmsConnectionDlg(eSourceType, false, sTableName);

						oPntDbmsConnectionDlg.PreserveFeature = this.IsPreservedFeature;

						if (oPntDbmsConnectionDlg.ShowDialog() != DialogResult.OK)
						{
							return DialogResult.Cancel;
						}
					
						m_sOutputSourceName = oPntDbmsConnectionDlg.GetPntFeatureConnectionName(DatasetToTableDef());
						break;
					case eSourceTypes.DbmsFile:
					case eSourceTypes.GmdbFile:
						cDbmsConnectionDlg oDbmsConnectionDlg = new cDbmsConnectionDlg(eSourceType, false, sTableName);

						oDbmsConnectionDlg.PreserveFeature = this.IsPreservedFeature;

						if (oDbmsConnectionDlg.ShowDialog() != DialogResult.OK)
						{
							return DialogResult.Cancel;
						}
					
						// Database formats take their output name from the connection dialog; no
						// file extension is set, so the file step below is skipped.
						m_sOutputSourceName = oDbmsConnectionDlg.GetFeatureConnectionName();
						break;
					default:
						break;
				}
	
				if (sFileExtension.Length > 0)
				{
					string sInitDirectory = System.Environment.CurrentDirectory;

					if (m_sSeedSourceName != null)
					{
						// The save dialog starts in the seed's folder only when the seed is a file
						// source; otherwise the current directory is used.
						if (m_sSeedSourceName.Length > 0 && IGisRecordset.IsKindOfSourceFile(m_sSeedSourceName))
						{
							sInitDirectory = System.IO.Path.GetDirectoryName(m_sSeedSourceName);
						}
					}

					if (this.IsPreservedFeature)
					{
						FolderBrowserDialog oFolderDialog = new FolderBrowserDialog();

						oFolderDialog.Description = ResourceHelper.GetString("Documents.FolderTitle");
						oFolderDialog.ShowNewFolderButton = true;
						oFolderDialog.SelectedPath = System.IO.Path.GetDirectoryName(m_sSeedSourceName);

						if (oFolderDialog.ShowDialog() != DialogResult.OK)
						{
							return DialogResult.Cancel;
						}

						if (oFolderDialog.SelectedPath == null || oFolderDialog.SelectedPath.Length <= 0)
						{
							return DialogResult.Cancel;
						}

						// Keeps the text from two characters after the last '|'; for a filter
						// ending in "|*.shp" this yields ".shp".
						sFileExtension = sFileExtension.Substring(sFileExtension.LastIndexOf('|') + 2);
						// The output name is folder plus marker plus extension; the marker lets
						// later code recognise a preserve-feature target.
						m_sOutputSourceName = FileHelper.NormalizeDirectory(oFolderDialog.SelectedPath) + "$PRESERVE_FEATURE$" + sFileExtension;
					}
					else
					{
						SaveFileDialog oFileDialog = new SaveFileDialog();

						oFileDialog.InitialDirectory = sInitDirectory;
						oFileDialog.Title            = ResourceHelper.GetString("Documents.FilterTitleOut");
						// The seed's table name becomes the suggested file name, and the filter
						// index is picked to match its extension.
						oFileDialog.FileName         = IGisRecordset.ExtractTableName(m_sSeedSourceName);
						oFileDialog.Filter           = sFileExtension;
						oFileDialog.FilterIndex      = FileHelper.GetFilterIndex(oFileDialog.FileName,sFileExtension);
						oFileDialog.OverwritePrompt  = true;

						// Cancelling the save dialog turns the whole result into Cancel, even
						// though the main dialog ended with OK.
						if (oFileDialog.ShowDialog() != DialogResult.OK)
						{
							return DialogResult.Cancel;
						}

						if (oFileDialog.FileName == null || oFileDialog.FileName.Length <= 0)
						{
							return DialogResult.Cancel;
						}

						m_sOutputSourceName = oFileDialog.FileName;
					}
				}
			}

			// Reached with OK for formats needing no extra step, and with the name set after a
			// successful file, folder or connection step.
			return eReturn;
		}
		public virtual DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}
		public string OutputSourceName
		{
			get
			{
				return m_sOutputSourceName;
			}
		}
		public IGisRecordset OutputRecordsetDef
		{
			get
			{
				// Each call reads the current controls and grid afresh, so it reflects the state
				// after ShowDialog returns.
				eShapeFileType eShapeType = this.GeometryType;
				eSourceTypes   eSource    = this.SourceType;
				cFieldsDef     oTableDef  = this.DatasetToTableDef();
				bool           bHas3D     = chkGeometry3D.Checked;

				cElements oElements = new cElements();

				// it creates a default element...
				//
				cElement  oElement  = CreateElementDef(oTableDef, bHas3D);

				// Point, line and polygon families each produce one template element of that type.
				if (IGisRecordset.IsPointType(eShapeType))
				{
					oElement.Type = eGeometryTypes.Point;
				}
				else if (IGisRecordset.IsLineType(eShapeType))
				{
					oElement.Type = eGeometryTypes.Line;
				}
				else if (IGisRecordset.IsPolygonType(eShapeType))
				{
					oElement.Type = eGeometryTypes.Polygon;
				}
				else
				{
					// Other shape types, such as MultiPatch, get a polygon template and also a
					// line template for its perimeter.
					oElement.Type = eGeometryTypes.Polygon;
					oElements.Add(oElement);

					// it crates its perimeter ...
					//
					oElement = CreateElementDef(oTableDef, bHas3D);
					oElement.Type = eGeometryTypes.Line;
					oElements.Add(oElement);
				}

				oElements.Add(oElement);
				return new IMemRecordset(oElements, false, oTableDef);
			}
		}
		public System.Collections.Hashtable OutputUserParameters
		{
			get
			{
				System.Collections.Hashtable oReturn = new System.Collections.Hashtable();

				Dataset.cParameterDefDataTable oParamTable = oDataSet.cParameterDef;
				// AcceptChanges commits pending row edits before the rows are read.
				oParamTable.AcceptChanges();

				for (int i=0, imax = oParamTable.Rows.Count; i < imax; i++)
				{
					object[] oValues = oParamTable.Rows[i].ItemArray;
					if (oValues != null)
					{
						if (oValues.GetLength(0) == 2)
						{
							if (oValues[0] != null && oValues[1] != null)
							{
								string sParamName  = oValues[0].ToString();
								string sParamValue = oValues[1].ToString();

								// Rows with an empty name or value are dropped, and the first row
								// of a name wins; adding Precision 10 and then 1000 stores 10.
								if (sParamName.Length > 0 && sParamValue.Length > 0)
								{
									if (!oReturn.ContainsKey(sParamName))
									{
										oReturn.Add(sParamName, sParamValue);
									}
								}
							}
						}
					}
				}

				// Special cases...
				ListView.SelectedListViewItemCollection oSelected = lstFormats.SelectedItems;
				if (oSelected != null)
				{
					if (oSelected.Count > 0)
					{
						// Image index 8 belongs to the second DGN entry; selecting it adds a
						// "dgnv8" entry with the integer 1.
						if (oSelected[0].ImageIndex == 8)
						{
							oReturn["dgnv8"] = 1;
						}
					}
				}

				// An empty table is returned as null, not as an empty Hashtable.
				return oReturn.Count <= 0 ? null : oReturn;
			}
		}
	}
}
