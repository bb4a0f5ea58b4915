/*
 * Edits a cGPCExploder: Initialize copies its field list, operation type, flags and naming mode
 * into the controls and into local fields, and UpdateData writes those values back to the object.
 * While the page is open, the event handlers keep m_operationType, m_operationFlags and
 * m_namingMode in step with the controls. They also edit the selected cFieldFormat held by
 * m_lvFields in place. RefreshDialog is called after nearly every change. It shows the settings
 * panel for the checked operation radio button and loads the selected field's name, separator and
 * width into the editors. The attribute names offered in m_cbAttributeName are read from the first
 * context source, opened as a GIS file.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Utils;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Página de propiedades del separador de elementos.
	/// </summary>
	public class cGPCExploderPP : IPropertyPage
	{
		/// <summary>
		/// Variable del diseñador requerida.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox m_stFieldConfig;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox m_edSeparator;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown m_nWidth;
		private System.Windows.Forms.ContextMenu m_contextMenu;
		private LORVETEC.Utils.GUI.CommonControls.cSplitterButton m_scConfig;
		private LORVETEC.Utils.GUI.CommonControls.cSplitterButton splitContainer2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton m_rbCatalog;
		private System.Windows.Forms.RadioButton m_rbGeometry;
		private System.Windows.Forms.RadioButton m_rbAttributes;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label m_stDescription;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel m_stAttribsConfig;
		private System.Windows.Forms.Panel m_stGeometryConfig;
		private System.Windows.Forms.CheckBox m_chConsiderPointTypes;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel m_stCatalogConfig;
		private System.Windows.Forms.CheckBox m_chUseCatalogDescription;
		private System.Windows.Forms.Label label5;
		private LORVETEC.Utils.GUI.CommonControls.cCollapsableGroupBox cCollapsableGroupBox1;
		private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbNamingMode;
		private LORVETEC.Utils.GUI.CommonControls.cSortedListBox m_lvFields;
		private System.Windows.Forms.ComboBox m_cbAttributeName;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label m_stNamingDescription;
		/// <summary>
		/// El control Exploder que se edita
		/// </summary>
		cGPCExploder				m_refObject = null;

		/// <summary>
		/// Modo de nomenclatura seleccionado
		/// </summary>
		cGPCExploder.eNamingMode	m_namingMode = cGPCExploder.eNamingMode.OutputPath;
		
		/// <summary>
		/// Operación seleccionada
		/// </summary>
		cGPCExploder.eOperationType	m_operationType = cGPCExploder.eOperationType.ByField;

		/// <summary>
		/// Opciones de operación seleccionadas
		/// </summary>
		cGPCExploder.eOperationFlags	m_operationFlags = cGPCExploder.eOperationFlags.ConsiderPointTypes;

		/// <summary>
		/// Lista de ayuda de los modos de nomenclatura
		/// </summary>
		List<string>				m_lNamingModeHelp = new List<string>();


		/// <summary>
		/// m_refObject is set before the controls exist. RefreshDialog uses the numeric naming mode
		/// as an index into m_lNamingModeHelp, so the texts and help entries must stay in the
		/// enum's numeric order.
		/// </summary>
		public cGPCExploderPP( cGPCExploder refObj ) 
		{
			m_refObject = refObj;
			
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();

			m_cbNamingMode.EnumType = typeof(cGPCExploder.eNamingMode);
			m_cbNamingMode.ItemsTexts = new string[] {
				Data.ResourceHelper.GetString( "NamingMode.None"),
				Data.ResourceHelper.GetString( "NamingMode.Feature"),
				Data.ResourceHelper.GetString( "NamingMode.FeatureAppend"),
				Data.ResourceHelper.GetString( "NamingMode.OutputPath"),
				Data.ResourceHelper.GetString( "NamingMode.OutputPathAppend"),
				};

			m_lNamingModeHelp.Add( Data.ResourceHelper.GetString( "NamingMode.None.Help"));
			m_lNamingModeHelp.Add( Data.ResourceHelper.GetString( "NamingMode.Feature.Help"));
			m_lNamingModeHelp.Add( Data.ResourceHelper.GetString( "NamingMode.FeatureAppend.Help"));
			m_lNamingModeHelp.Add( Data.ResourceHelper.GetString( "NamingMode.OutputPath.Help"));
			m_lNamingModeHelp.Add( Data.ResourceHelper.GetString( "NamingMode.OutputPathAppend.Help"));
		}


		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's component container is released here; the controls are released
			// by the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Obtener el título de la página de propiedades
		/// </summary>
		public override string GetTitle() 
		{
			return Data.ResourceHelper.GetString( "Application.Description");
		}

		/// <summary>
		/// Always reports the page as modified, whether or not anything was edited.
		/// </summary>
		public override bool IsDirty() 
		{
			return true;
		}

		
		/// <summary>
		/// The list is cleared first so that calling Initialize again does not duplicate fields.
		/// </summary>
		public override void Initialize() 
		{
			m_lvFields.Clear();

			if( m_refObject != null )
			{
				try
				{
					// Only the first context source is opened. With no sources, the attribute
					// combo stays empty and new fields keep the name typed into the list.
					string[] asContexts = m_refObject.ContextSourceNames;
					// Obtenemos los nombres de los atributos del contexto
					m_cbAttributeName.Items.Clear();
					if (asContexts != null && asContexts.GetLength(0)>0)
					{
						cGisFile ctxFile = new cGisFile();
						ctxFile.Open( asContexts[0], true, false);
						cFieldsDef	tableDef = ctxFile.Recordset.GetTableDef();
						for (int i = 0; i< tableDef.Count; i++)
						{
							m_cbAttributeName.Items.Add( tableDef[i].Name);
						}
						ctxFile.Close();
					}
					// Rellenar los nombres de los campos
					foreach( cGPCExploder.cFieldFormat ff in m_refObject.FieldList )
					{
						// Each item carries its cFieldFormat object, so m_lvFields_ItemAdded
						// leaves it alone because GetObjectAt is not null.
						m_lvFields.AddItem( ff, ff.Field);
					}
					if( m_lvFields.ItemCount > 0 )
					{
						m_lvFields.SelectedIndex = 0;
					}
				}
				catch( Exception ex )
				{
					// A failure while reading attributes or fields is shown as a warning. The
					// naming mode, operation type and flags below are still loaded.
					MessageBox.Show( ex.Message, GetTitle(), MessageBoxButtons.OK, MessageBoxIcon.Warning );
				}

				// Modo de nomenclatura
				m_namingMode = m_refObject.NamingMode;
				// The enum value is stored in the combo as a long and read back in
				// m_cbNamingMode_SelectionChanged and RefreshDialog.
				m_cbNamingMode.Value = (long) m_namingMode;

				// Tipo de operación
				m_operationType = m_refObject.OperationType;
				// Checking a radio button raises CheckedChanged, and m_rbAttributes_CheckedChanged
				// then derives m_operationType from the buttons again. If the type matches none of
				// the three branches, the button checked by the designer (attributes) is kept.
				if( m_operationType == cGPCExploder.eOperationType.ByField )
				{
					m_rbAttributes.Checked = true;
				}
				else if( m_operationType == cGPCExploder.eOperationType.ByGeometry )
				{
					m_rbGeometry.Checked = true;
				}
				else if( m_operationType == cGPCExploder.eOperationType.ByCatalog )
				{
					m_rbCatalog.Checked = true;
				}

				// Opciones de operación
				m_operationFlags = m_refObject.OperationFlags;
				// Setting Checked runs the checkbox handler, which sets or clears the same flag
				// bit it was read from.
				m_chConsiderPointTypes.Checked = ( (m_operationFlags & cGPCExploder.eOperationFlags.ConsiderPointTypes ) == cGPCExploder.eOperationFlags.ConsiderPointTypes );
				m_chUseCatalogDescription.Checked = ( (m_operationFlags & cGPCExploder.eOperationFlags.UseCatalogDescriptions ) == cGPCExploder.eOperationFlags.UseCatalogDescriptions );

				// The catalog option is offered only when the object has a catalog context.
				m_rbCatalog.Enabled = ( m_refObject.EcfContext != null );
			}

			// Also runs when there is no object, so the help text and panels are still laid out.
			RefreshDialog();
		}

		
		public override void UpdateData() 
		{
			if( m_refObject != null )
			{
				// The items are taken in their current list order, including any reordering done
				// by the user.
				ArrayList lFields = new ArrayList((object[])m_lvFields.Items);
				m_refObject.FieldList = (cGPCExploder.cFieldFormat[]) lFields.ToArray(typeof(cGPCExploder.cFieldFormat));
				m_refObject.OperationType = m_operationType;
				m_refObject.OperationFlags = m_operationFlags;
				m_refObject.NamingMode = m_namingMode;
			}
		}

		
		public override void CancelData() 
		{
		}

		
		/// <summary>
		/// Matches by reference, so only the exact instance passed to the constructor is handled.
		/// </summary>
		public override bool HandleObject( object refObject ) 
		{
			return (m_refObject == refObject);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCExploderPP));
			this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
			this.m_cbAttributeName = new System.Windows.Forms.ComboBox();
			this.m_nWidth = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.m_edSeparator = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_contextMenu = new System.Windows.Forms.ContextMenu();
			this.m_scConfig = new LORVETEC.Utils.GUI.CommonControls.cSplitterButton();
			this.m_lvFields = new LORVETEC.Utils.GUI.CommonControls.cSortedListBox();
			this.splitContainer2 = new LORVETEC.Utils.GUI.CommonControls.cSplitterButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_rbCatalog = new System.Windows.Forms.RadioButton();
			this.m_rbGeometry = new System.Windows.Forms.RadioButton();
			this.m_rbAttributes = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.m_stAttribsConfig = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.m_stGeometryConfig = new System.Windows.Forms.Panel();
			this.m_chConsiderPointTypes = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.m_stCatalogConfig = new System.Windows.Forms.Panel();
			this.m_chUseCatalogDescription = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.m_stDescription = new System.Windows.Forms.Label();
			this.cCollapsableGroupBox1 = new LORVETEC.Utils.GUI.CommonControls.cCollapsableGroupBox();
			this.m_stNamingDescription = new System.Windows.Forms.Label();
			this.m_cbNamingMode = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
			this.m_stFieldConfig.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nWidth)).BeginInit();
			this.m_scConfig.Panel1.SuspendLayout();
			this.m_scConfig.Panel2.SuspendLayout();
			this.m_scConfig.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.m_stAttribsConfig.SuspendLayout();
			this.m_stGeometryConfig.SuspendLayout();
			this.m_stCatalogConfig.SuspendLayout();
			this.cCollapsableGroupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stFieldConfig
			// 
			this.m_stFieldConfig.Controls.Add(this.m_cbAttributeName);
			this.m_stFieldConfig.Controls.Add(this.m_nWidth);
			this.m_stFieldConfig.Controls.Add(this.label2);
			this.m_stFieldConfig.Controls.Add(this.m_edSeparator);
			this.m_stFieldConfig.Controls.Add(this.label6);
			this.m_stFieldConfig.Controls.Add(this.label1);
			this.m_stFieldConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stFieldConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_stFieldConfig.Location = new System.Drawing.Point(0, 0);
			this.m_stFieldConfig.Name = "m_stFieldConfig";
			this.m_stFieldConfig.Size = new System.Drawing.Size(410, 322);
			this.m_stFieldConfig.TabIndex = 1;
			this.m_stFieldConfig.TabStop = false;
			this.m_stFieldConfig.Text = "Configuración del Atributo";
			// 
			// m_cbAttributeName
			// 
			this.m_cbAttributeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cbAttributeName.FormattingEnabled = true;
			this.m_cbAttributeName.Location = new System.Drawing.Point(78, 19);
			this.m_cbAttributeName.Name = "m_cbAttributeName";
			this.m_cbAttributeName.Size = new System.Drawing.Size(326, 21);
			this.m_cbAttributeName.TabIndex = 4;
			this.m_cbAttributeName.SelectedIndexChanged += new System.EventHandler(this.m_cbAttributeName_TextUpdate);
			this.m_cbAttributeName.TextUpdate += new System.EventHandler(this.m_cbAttributeName_TextUpdate);
			// 
			// m_nWidth
			// 
			this.m_nWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_nWidth.Location = new System.Drawing.Point(78, 73);
			this.m_nWidth.Name = "m_nWidth";
			this.m_nWidth.Size = new System.Drawing.Size(326, 20);
			this.m_nWidth.TabIndex = 3;
			this.m_nWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_nWidth.ValueChanged += new System.EventHandler(this.m_nWidth_ValueChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(6, 73);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(66, 18);
			this.label2.TabIndex = 2;
			this.label2.Text = "Ancho :";
			// 
			// m_edSeparator
			// 
			this.m_edSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_edSeparator.Location = new System.Drawing.Point(78, 47);
			this.m_edSeparator.Name = "m_edSeparator";
			this.m_edSeparator.Size = new System.Drawing.Size(326, 20);
			this.m_edSeparator.TabIndex = 1;
			this.m_edSeparator.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_edSeparator.TextChanged += new System.EventHandler(this.m_edSeparator_TextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(6, 22);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(66, 18);
			this.label6.TabIndex = 0;
			this.label6.Text = "Nombre : ";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 50);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(66, 18);
			this.label1.TabIndex = 0;
			this.label1.Text = "Separador :";
			// 
			// m_scConfig
			// 
			this.m_scConfig.ButtonImage = ((System.Drawing.Image)(resources.GetObject("m_scConfig.ButtonImage")));
			this.m_scConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_scConfig.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.m_scConfig.Location = new System.Drawing.Point(0, 0);
			this.m_scConfig.Name = "m_scConfig";
			// 
			// m_scConfig.Panel1
			// 
			this.m_scConfig.Panel1.Controls.Add(this.m_lvFields);
			// 
			// m_scConfig.Panel2
			// 
			this.m_scConfig.Panel2.Controls.Add(this.m_stFieldConfig);
			this.m_scConfig.Size = new System.Drawing.Size(580, 322);
			this.m_scConfig.SplitterButtonStyle = LORVETEC.Utils.GUI.CommonControls.cSplitterButton.eSplitterButtonStyle.Graphic;
			this.m_scConfig.SplitterDistance = 163;
			this.m_scConfig.TabIndex = 4;
			// 
			// m_lvFields
			// 
			this.m_lvFields.AllowEdit = true;
			this.m_lvFields.AllowRemove = true;
			this.m_lvFields.AllowSort = true;
			this.m_lvFields.AvaliableItemNames = null;
			this.m_lvFields.Caption = "Atributos";
			this.m_lvFields.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lvFields.DynamicAvailableItemNames = false;
			this.m_lvFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_lvFields.Location = new System.Drawing.Point(0, 0);
			this.m_lvFields.Name = "m_lvFields";
			this.m_lvFields.SelectedIndex = -1;
			this.m_lvFields.SelectedObject = null;
			this.m_lvFields.ShowRemoveAll = false;
			this.m_lvFields.Size = new System.Drawing.Size(163, 322);
			this.m_lvFields.TabIndex = 0;
			this.m_lvFields.SelectedIndexChanged += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evSelectedIndexChangedEvent(this.m_lvFields_SelectedIndexChanged);
			this.m_lvFields.ItemAdded += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evItemAddedEvent(this.m_lvFields_ItemAdded);
			this.m_lvFields.ItemRemoved += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evItemRemovedEvent(this.m_lvFields_ItemRemoved);
			// 
			// splitContainer2
			// 
			this.splitContainer2.ButtonImage = ((System.Drawing.Image)(resources.GetObject("splitContainer2.ButtonImage")));
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.groupBox1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.groupBox2);
			this.splitContainer2.Panel2.Controls.Add(this.cCollapsableGroupBox1);
			this.splitContainer2.Size = new System.Drawing.Size(777, 491);
			this.splitContainer2.SplitterButtonStyle = LORVETEC.Utils.GUI.CommonControls.cSplitterButton.eSplitterButtonStyle.Graphic;
			this.splitContainer2.SplitterDistance = 184;
			this.splitContainer2.TabIndex = 4;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.m_rbCatalog);
			this.groupBox1.Controls.Add(this.m_rbGeometry);
			this.groupBox1.Controls.Add(this.m_rbAttributes);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(184, 491);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Tipo de operación";
			// 
			// m_rbCatalog
			// 
			this.m_rbCatalog.AutoSize = true;
			this.m_rbCatalog.Location = new System.Drawing.Point(6, 65);
			this.m_rbCatalog.Name = "m_rbCatalog";
			this.m_rbCatalog.Size = new System.Drawing.Size(124, 17);
			this.m_rbCatalog.TabIndex = 0;
			this.m_rbCatalog.Text = "Separar por catálogo";
			this.m_rbCatalog.UseVisualStyleBackColor = true;
			this.m_rbCatalog.CheckedChanged += new System.EventHandler(this.m_rbAttributes_CheckedChanged);
			// 
			// m_rbGeometry
			// 
			this.m_rbGeometry.AutoSize = true;
			this.m_rbGeometry.Location = new System.Drawing.Point(6, 42);
			this.m_rbGeometry.Name = "m_rbGeometry";
			this.m_rbGeometry.Size = new System.Drawing.Size(166, 17);
			this.m_rbGeometry.TabIndex = 0;
			this.m_rbGeometry.Text = "Separar por tipo de geometría";
			this.m_rbGeometry.UseVisualStyleBackColor = true;
			this.m_rbGeometry.CheckedChanged += new System.EventHandler(this.m_rbAttributes_CheckedChanged);
			// 
			// m_rbAttributes
			// 
			this.m_rbAttributes.AutoSize = true;
			this.m_rbAttributes.Checked = true;
			this.m_rbAttributes.Location = new System.Drawing.Point(6, 19);
			this.m_rbAttributes.Name = "m_rbAttributes";
			this.m_rbAttributes.Size = new System.Drawing.Size(123, 17);
			this.m_rbAttributes.TabIndex = 0;
			this.m_rbAttributes.TabStop = true;
			this.m_rbAttributes.Text = "Separar por atributos";
			this.m_rbAttributes.UseVisualStyleBackColor = true;
			this.m_rbAttributes.CheckedChanged += new System.EventHandler(this.m_rbAttributes_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.m_stAttribsConfig);
			this.groupBox2.Controls.Add(this.m_stGeometryConfig);
			this.groupBox2.Controls.Add(this.m_stCatalogConfig);
			this.groupBox2.Controls.Add(this.m_stDescription);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Location = new System.Drawing.Point(0, 89);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(586, 402);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Configuración";
			// 
			// m_stAttribsConfig
			// 
			this.m_stAttribsConfig.Controls.Add(this.m_scConfig);
			this.m_stAttribsConfig.Controls.Add(this.label3);
			this.m_stAttribsConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stAttribsConfig.Location = new System.Drawing.Point(3, 16);
			this.m_stAttribsConfig.Name = "m_stAttribsConfig";
			this.m_stAttribsConfig.Size = new System.Drawing.Size(580, 383);
			this.m_stAttribsConfig.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.label3.ForeColor = System.Drawing.Color.Blue;
			this.label3.Location = new System.Drawing.Point(0, 322);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(580, 61);
			this.label3.TabIndex = 5;
			this.label3.Text = "Separa los elementos según los valores de los atributos seleccionados";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_stGeometryConfig
			// 
			this.m_stGeometryConfig.Controls.Add(this.m_chConsiderPointTypes);
			this.m_stGeometryConfig.Controls.Add(this.label4);
			this.m_stGeometryConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stGeometryConfig.Location = new System.Drawing.Point(3, 16);
			this.m_stGeometryConfig.Name = "m_stGeometryConfig";
			this.m_stGeometryConfig.Size = new System.Drawing.Size(580, 383);
			this.m_stGeometryConfig.TabIndex = 1;
			// 
			// m_chConsiderPointTypes
			// 
			this.m_chConsiderPointTypes.AutoSize = true;
			this.m_chConsiderPointTypes.Location = new System.Drawing.Point(3, 3);
			this.m_chConsiderPointTypes.Name = "m_chConsiderPointTypes";
			this.m_chConsiderPointTypes.Size = new System.Drawing.Size(297, 17);
			this.m_chConsiderPointTypes.TabIndex = 7;
			this.m_chConsiderPointTypes.Text = "Separar elementos puntuales por su tipo (textos o células)";
			this.m_chConsiderPointTypes.UseVisualStyleBackColor = true;
			this.m_chConsiderPointTypes.CheckedChanged += new System.EventHandler(this.m_chConsiderPointTypes_CheckedChanged);
			// 
			// label4
			// 
			this.label4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.label4.ForeColor = System.Drawing.Color.Blue;
			this.label4.Location = new System.Drawing.Point(0, 322);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(580, 61);
			this.label4.TabIndex = 6;
			this.label4.Text = "Separa los elementos según su tipo de geometría (puntos, líneas, recintos).";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_stCatalogConfig
			// 
			this.m_stCatalogConfig.Controls.Add(this.m_chUseCatalogDescription);
			this.m_stCatalogConfig.Controls.Add(this.label5);
			this.m_stCatalogConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stCatalogConfig.Location = new System.Drawing.Point(3, 16);
			this.m_stCatalogConfig.Name = "m_stCatalogConfig";
			this.m_stCatalogConfig.Size = new System.Drawing.Size(580, 383);
			this.m_stCatalogConfig.TabIndex = 5;
			// 
			// m_chUseCatalogDescription
			// 
			this.m_chUseCatalogDescription.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_chUseCatalogDescription.Location = new System.Drawing.Point(3, 3);
			this.m_chUseCatalogDescription.Name = "m_chUseCatalogDescription";
			this.m_chUseCatalogDescription.Size = new System.Drawing.Size(312, 40);
			this.m_chUseCatalogDescription.TabIndex = 7;
			this.m_chUseCatalogDescription.Text = "Utilizar las descripciones del catálogo para generar los ficheros de salida";
			this.m_chUseCatalogDescription.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_chUseCatalogDescription.UseVisualStyleBackColor = true;
			this.m_chUseCatalogDescription.CheckedChanged += new System.EventHandler(this.m_chUseCatalogDescription_CheckedChanged);
			// 
			// label5
			// 
			this.label5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.label5.ForeColor = System.Drawing.Color.Blue;
			this.label5.Location = new System.Drawing.Point(0, 322);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(580, 61);
			this.label5.TabIndex = 6;
			this.label5.Text = "Separa los elementos según el catálogo.";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_stDescription
			// 
			this.m_stDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stDescription.ForeColor = System.Drawing.Color.Blue;
			this.m_stDescription.Location = new System.Drawing.Point(3, 16);
			this.m_stDescription.Name = "m_stDescription";
			this.m_stDescription.Size = new System.Drawing.Size(580, 383);
			this.m_stDescription.TabIndex = 4;
			this.m_stDescription.Text = "label3";
			this.m_stDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_stDescription.Visible = false;
			// 
			// cCollapsableGroupBox1
			// 
			this.cCollapsableGroupBox1.CaptionText = "Opciones de Nomenclatura";
			this.cCollapsableGroupBox1.Controls.Add(this.m_stNamingDescription);
			this.cCollapsableGroupBox1.Controls.Add(this.m_cbNamingMode);
			this.cCollapsableGroupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.cCollapsableGroupBox1.Location = new System.Drawing.Point(0, 0);
			this.cCollapsableGroupBox1.Name = "cCollapsableGroupBox1";
			this.cCollapsableGroupBox1.Size = new System.Drawing.Size(586, 89);
			this.cCollapsableGroupBox1.TabIndex = 1;
			this.cCollapsableGroupBox1.TabStop = false;
			// 
			// m_stNamingDescription
			// 
			this.m_stNamingDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_stNamingDescription.ForeColor = System.Drawing.Color.Blue;
			this.m_stNamingDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_stNamingDescription.Location = new System.Drawing.Point(3, 43);
			this.m_stNamingDescription.Name = "m_stNamingDescription";
			this.m_stNamingDescription.Size = new System.Drawing.Size(580, 43);
			this.m_stNamingDescription.TabIndex = 3;
			this.m_stNamingDescription.Text = "label1";
			this.m_stNamingDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_cbNamingMode
			// 
			this.m_cbNamingMode.AcceptedValues = null;
			this.m_cbNamingMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cbNamingMode.EnumType = null;
			this.m_cbNamingMode.ItemsImageList = null;
			this.m_cbNamingMode.ItemsTexts = null;
			this.m_cbNamingMode.Location = new System.Drawing.Point(6, 19);
			this.m_cbNamingMode.Name = "m_cbNamingMode";
			this.m_cbNamingMode.RejectedValues = null;
			this.m_cbNamingMode.Size = new System.Drawing.Size(574, 21);
			this.m_cbNamingMode.Sorted = false;
			this.m_cbNamingMode.TabIndex = 2;
			this.m_cbNamingMode.ToolTip = "";
			this.m_cbNamingMode.Value = ((long)(-1));
			this.m_cbNamingMode.SelectionChanged += new System.EventHandler(this.m_cbNamingMode_SelectionChanged);
			// 
			// cGPCExploderPP
			// 
			this.Controls.Add(this.splitContainer2);
			this.Name = "cGPCExploderPP";
			this.Size = new System.Drawing.Size(777, 491);
			this.m_stFieldConfig.ResumeLayout(false);
			this.m_stFieldConfig.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nWidth)).EndInit();
			this.m_scConfig.Panel1.ResumeLayout(false);
			this.m_scConfig.Panel2.ResumeLayout(false);
			this.m_scConfig.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.m_stAttribsConfig.ResumeLayout(false);
			this.m_stGeometryConfig.ResumeLayout(false);
			this.m_stGeometryConfig.PerformLayout();
			this.m_stCatalogConfig.ResumeLayout(false);
			this.cCollapsableGroupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#region Manejo de los eventos de IHM
		/// <summary>
		/// Converts the combo's long value back to the naming enum before refreshing the help text.
		/// </summary>
		private void m_cbNamingMode_SelectionChanged(object sender, EventArgs e)
		{
			m_namingMode = (cGPCExploder.eNamingMode) m_cbNamingMode.Value;
			RefreshDialog();
		}

		/// <summary>
		/// Handles both typing and picking from the list. The new name is written into the selected
		/// cFieldFormat, and the list entry's caption is updated to match.
		/// </summary>
		private void m_cbAttributeName_TextUpdate(object sender, EventArgs e)
		{
			int selectedIndex = m_lvFields.SelectedIndex;
			if( selectedIndex >= 0 )
			{
				cGPCExploder.cFieldFormat ff = (cGPCExploder.cFieldFormat) ((object[]) m_lvFields.Items)[ selectedIndex ];
					ff.Field = m_cbAttributeName.Text;
				m_lvFields.SetItemText( selectedIndex, ff.Field );
			}
		}

		/// <summary>
		/// TextChanged also fires when RefreshDialog loads a field's separator, which writes the
		/// same value back.
		/// </summary>
		private void m_edSeparator_TextChanged(object sender, EventArgs e)
		{
			int selectedIndex = m_lvFields.SelectedIndex;
			if( selectedIndex >= 0 )
			{
				cGPCExploder.cFieldFormat ff = (cGPCExploder.cFieldFormat) ((object[]) m_lvFields.Items)[ selectedIndex ];
				ff.Separator = m_edSeparator.Text;
			}
		}

		/// <summary>
		/// The decimal value is truncated to int. The control keeps its default range of 0 to 100,
		/// so RefreshDialog can show only widths in that range.
		/// </summary>
		private void m_nWidth_ValueChanged(object sender, EventArgs e)
		{
			int selectedIndex = m_lvFields.SelectedIndex;
			if( selectedIndex >= 0 )
			{
				cGPCExploder.cFieldFormat ff = (cGPCExploder.cFieldFormat) ((object[]) m_lvFields.Items)[ selectedIndex ];
				ff.FieldWidth = (int) m_nWidth.Value;
			}
		}

		/// <summary>
		/// Only new entries without an attached object get a default format: the first attribute
		/// name if any are known, otherwise the typed name, with separator "-" and width 3. For
		/// example, with attributes CODE and NAME, adding "x" gives Field "CODE".
		/// </summary>
		private void m_lvFields_ItemAdded(object sender, int itemIndex, string itemName)
		{
			if( m_lvFields.GetObjectAt( itemIndex ) == null )
			{
				string	field = itemName;
				if ( m_cbAttributeName.Items.Count > 0 )
				{
					field = (string) m_cbAttributeName.Items[0];
				}
				cGPCExploder.cFieldFormat ff = new cGPCExploder.cFieldFormat( field, "-", 3);
				m_lvFields.SetObjectAt( itemIndex, ff );
				RefreshDialog();
			}
		}

		private void m_lvFields_ItemRemoved(object sender, object removedObject)
		{
		}

		/// <summary>
		/// Reloads the field editors for the newly selected entry.
		/// </summary>
		private void m_lvFields_SelectedIndexChanged(object sender, int newIndex)
		{
			RefreshDialog();
		}

		/// <summary>
		/// Shared by all three radio buttons. It runs for both the button that is cleared and the
		/// button that is checked, and each time it reads the buttons' current state.
		/// </summary>
		private void m_rbAttributes_CheckedChanged(object sender, EventArgs e)
		{
			if( m_rbAttributes.Checked )
			{
				m_operationType = cGPCExploder.eOperationType.ByField;
			}
			else if( m_rbGeometry.Checked )
			{
				m_operationType = cGPCExploder.eOperationType.ByGeometry;
			}
			else if( m_rbCatalog.Checked )
			{
				m_operationType = cGPCExploder.eOperationType.ByCatalog;
			}
			RefreshDialog();
		}

		/// <summary>
		/// Sets or clears only the ConsiderPointTypes bit, leaving any other flags untouched.
		/// </summary>
		private void m_chConsiderPointTypes_CheckedChanged(object sender, EventArgs e)
		{
			if ( m_chConsiderPointTypes.Checked )
			{
				m_operationFlags |= cGPCExploder.eOperationFlags.ConsiderPointTypes;
			}
			else
			{
				m_operationFlags &= ~cGPCExploder.eOperationFlags.ConsiderPointTypes;
			}
			RefreshDialog();
		}

		/// <summary>
		/// Sets or clears only the UseCatalogDescriptions bit, leaving any other flags untouched.
		/// </summary>
		private void m_chUseCatalogDescription_CheckedChanged(object sender, EventArgs e)
		{
			if ( m_chUseCatalogDescription.Checked )
			{
				m_operationFlags |= cGPCExploder.eOperationFlags.UseCatalogDescriptions;
			}
			else
			{
				m_operationFlags &= ~cGPCExploder.eOperationFlags.UseCatalogDescriptions;
			}
			RefreshDialog();
		}
		#endregion

		
		private void RefreshDialog()
		{
			// The combo value -1 set by the designer, or any value outside the help list, leaves
			// the previous help text in place.
			int selectedIndex = (int) m_cbNamingMode.Value;
			if( selectedIndex >= 0 && selectedIndex < m_lNamingModeHelp.Count )
			{
				m_stNamingDescription.Text = m_lNamingModeHelp[ selectedIndex ];
			}

			if( m_rbAttributes.Checked )
			{
				m_stDescription.Visible = false;
				m_stAttribsConfig.Visible = true;
				m_stGeometryConfig.Visible = false;
				m_stCatalogConfig.Visible = false;
			}
			else if( m_rbGeometry.Checked )
			{
				m_stDescription.Visible = false;
				m_stAttribsConfig.Visible = false;
				m_stGeometryConfig.Visible = true;
				m_stCatalogConfig.Visible = false;
			}
			else if( m_rbCatalog.Checked )
			{
				// In catalog mode, the description label and the catalog panel are both shown, and
				// both are docked to fill the same group box.
				m_stDescription.Visible = true;
				m_stAttribsConfig.Visible = false;
				m_stGeometryConfig.Visible = false;
				m_stCatalogConfig.Visible = true;
			}

			// The editors are enabled only when the selected entry has a cFieldFormat attached.
			if( ( m_lvFields.SelectedIndex >= 0 ) && ( m_lvFields.SelectedObject != null ) )
			{
				cGPCExploder.cFieldFormat ff = (cGPCExploder.cFieldFormat) m_lvFields.SelectedObject;
				m_stFieldConfig.Enabled = true;
				m_cbAttributeName.Text = ff.Field;
				m_edSeparator.Text = ff.Separator;
				m_nWidth.Value = ff.FieldWidth;
			}
			else
			{
				// The attribute name combo is not cleared here; only the separator and width are
				// reset.
				m_stFieldConfig.Enabled = false;
				m_edSeparator.Text = "";
				m_nWidth.Value = 0;
			}
		}
	}
}
