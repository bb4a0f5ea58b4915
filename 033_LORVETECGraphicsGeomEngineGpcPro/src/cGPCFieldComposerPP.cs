namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using LORVETEC.Data;
	using LORVETEC.Graphics.GeomEngine;

	/// <summary>
	/// Página de propiedades para el programa cGPCFieldComposer.
	/// </summary>
	public class cGPCFieldComposerPP : IPropertyPage
	{
		#region Campos locales

		/// <summary>
		/// Contenedor de componentes de ventana.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Grupo para configurar propiedades de los filtros, conjuntos de campos asociados a una feature dada.
		/// </summary>
		private System.Windows.Forms.GroupBox m_stConfig;

		/// <summary>
		/// Panel en el que colocar el editor de elementos de la lista de filtros.
		/// </summary>
		private System.Windows.Forms.Panel m_stFieldsConfig;

		/// <summary>
		/// Edit donde se muestra el fichero de salida configurado.
		/// </summary>
		private System.Windows.Forms.TextBox m_edFileName;

		/// <summary>
		/// Label del campo de fichero y nombre de feature.
		/// </summary>
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Grupo de opciones de la feature resultado, modo de nomenclatura y nombre.
		/// </summary>
		private System.Windows.Forms.GroupBox m_stOutputFeature;

		/// <summary>
		/// Combo para elegir el modo de nomenclatura del resultado.
		/// </summary>
		private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbNamingMode;

		/// <summary>
		/// Label del campo de modo de nomenclatura.
		/// </summary>
		private System.Windows.Forms.Label label3;

		/// <summary>
		/// Ayuda del modo de nomenclatura, explica el significado del modo seleccionado.
		/// </summary>
		private LORVETEC.Utils.GUI.CommonControls.cLabelArray m_stNamingModeHelp;

		/// <summary>
		/// Contenedor de la GroupBox de configuración de la feature resultado.
		/// </summary>
		private System.Windows.Forms.Panel m_stFeatureConfig;

		/// <summary>
		/// Objeto cGPCFieldComposer al que se le aplica la propiedad.
		/// </summary>
		private cGPCFieldComposer m_oRefObject;

		/// <summary>
		/// Filtro mostrado actualmente para su edición.
		/// </summary>
		private cGPCFieldComposer.cFeatureFilter m_oCurrentFilter;

		/// <summary>
		/// Editor actual para la edición de la lista de campos del feature filter.
		/// </summary>
		private cGPCFieldComposerEditor m_oCurrentEditor;

		/// <summary>
		/// Flag para activar el inhibidor de eventos causados por cambios internos en los controles de datos.
		/// </summary>
		private bool m_bSettingObject;

		/// <summary>
		/// Nombre de la feature resultado del filtro actual al cargar o aplicar la página.
		/// </summary>
		private string m_sOriginalOutputFeature;

		/// <summary>
		/// Modo de nomenclatura del filtro actual al cargar o aplicar la página.
		/// </summary>
		private cGPCFieldComposer.cFeatureFilter.eNamingMode m_eOriginalOutputFeatureMode;

		#endregion

		#region Métodos de dispose y autogenerados de VS.NET forms

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose (disposing);
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_stConfig = new System.Windows.Forms.GroupBox();
			this.m_stFieldsConfig = new System.Windows.Forms.Panel();
			this.m_stFeatureConfig = new System.Windows.Forms.Panel();
			this.m_stOutputFeature = new System.Windows.Forms.GroupBox();
			this.m_stNamingModeHelp = new LORVETEC.Utils.GUI.CommonControls.cLabelArray();
			this.m_cbNamingMode = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
			this.m_edFileName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_stConfig.SuspendLayout();
			this.m_stFeatureConfig.SuspendLayout();
			this.m_stOutputFeature.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stConfig
			// 
			this.m_stConfig.Controls.Add(this.m_stFieldsConfig);
			this.m_stConfig.Controls.Add(this.m_stFeatureConfig);
			this.m_stConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stConfig.Location = new System.Drawing.Point(0, 0);
			this.m_stConfig.Name = "m_stConfig";
			this.m_stConfig.Size = new System.Drawing.Size(633, 691);
			this.m_stConfig.TabIndex = 0;
			this.m_stConfig.TabStop = false;
			this.m_stConfig.Text = "Compositor de Campos";
			// 
			// m_stFieldsConfig
			// 
			this.m_stFieldsConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stFieldsConfig.Location = new System.Drawing.Point(3, 141);
			this.m_stFieldsConfig.Name = "m_stFieldsConfig";
			this.m_stFieldsConfig.Size = new System.Drawing.Size(627, 547);
			this.m_stFieldsConfig.TabIndex = 1;
			// 
			// m_stFeatureConfig
			// 
			this.m_stFeatureConfig.Controls.Add(this.m_stOutputFeature);
			this.m_stFeatureConfig.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_stFeatureConfig.Location = new System.Drawing.Point(3, 16);
			this.m_stFeatureConfig.Name = "m_stFeatureConfig";
			this.m_stFeatureConfig.Padding = new System.Windows.Forms.Padding(3);
			this.m_stFeatureConfig.Size = new System.Drawing.Size(627, 125);
			this.m_stFeatureConfig.TabIndex = 0;
			// 
			// m_stOutputFeature
			// 
			this.m_stOutputFeature.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_stOutputFeature.Controls.Add(this.m_stNamingModeHelp);
			this.m_stOutputFeature.Controls.Add(this.m_cbNamingMode);
			this.m_stOutputFeature.Controls.Add(this.m_edFileName);
			this.m_stOutputFeature.Controls.Add(this.label3);
			this.m_stOutputFeature.Controls.Add(this.label2);
			this.m_stOutputFeature.Location = new System.Drawing.Point(6, 3);
			this.m_stOutputFeature.Name = "m_stOutputFeature";
			this.m_stOutputFeature.Size = new System.Drawing.Size(615, 112);
			this.m_stOutputFeature.TabIndex = 4;
			this.m_stOutputFeature.TabStop = false;
			this.m_stOutputFeature.Text = "Opciones de Nomenclatura del Resultado";
			// 
			// m_stNamingModeHelp
			// 
			this.m_stNamingModeHelp.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_stNamingModeHelp.DefaultText = "";
			this.m_stNamingModeHelp.EnumComboBox = this.m_cbNamingMode;
			this.m_stNamingModeHelp.ForeColor = System.Drawing.Color.Blue;
			this.m_stNamingModeHelp.Index = -1;
			this.m_stNamingModeHelp.Location = new System.Drawing.Point(6, 69);
			this.m_stNamingModeHelp.Name = "m_stNamingModeHelp";
			this.m_stNamingModeHelp.Size = new System.Drawing.Size(597, 40);
			this.m_stNamingModeHelp.TabIndex = 5;
			this.m_stNamingModeHelp.Text = "cLabelArray1";
			this.m_stNamingModeHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_cbNamingMode
			// 
			this.m_cbNamingMode.AcceptedValues = null;
			this.m_cbNamingMode.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_cbNamingMode.EnumType = null;
			this.m_cbNamingMode.ItemsImageList = null;
			this.m_cbNamingMode.ItemsTexts = null;
			this.m_cbNamingMode.Location = new System.Drawing.Point(55, 19);
			this.m_cbNamingMode.Name = "m_cbNamingMode";
			this.m_cbNamingMode.RejectedValues = null;
			this.m_cbNamingMode.Size = new System.Drawing.Size(548, 21);
			this.m_cbNamingMode.Sorted = false;
			this.m_cbNamingMode.TabIndex = 4;
			this.m_cbNamingMode.ToolTip = "";
			this.m_cbNamingMode.Value = ((long)(-1));
			this.m_cbNamingMode.SelectionChanged += new System.EventHandler(this.m_cbFeatureMode_SelectionChanged);
			// 
			// m_edFileName
			// 
			this.m_edFileName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_edFileName.Location = new System.Drawing.Point(55, 46);
			this.m_edFileName.Name = "m_edFileName";
			this.m_edFileName.Size = new System.Drawing.Size(548, 20);
			this.m_edFileName.TabIndex = 3;
			this.m_edFileName.TextChanged += new System.EventHandler(this.m_edFileName_TextChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Modo :";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(37, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Valor :";
			// 
			// cGPCFieldComposerPP
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.m_stConfig);
			this.Name = "cGPCFieldComposerPP";
			this.Size = new System.Drawing.Size(633, 691);
			this.m_stConfig.ResumeLayout(false);
			this.m_stFeatureConfig.ResumeLayout(false);
			this.m_stOutputFeature.ResumeLayout(false);
			this.m_stOutputFeature.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor por defecto de la página.
		/// </summary>
		/// <param name="refObject">Referencia al objeto al que se le aplicara la página.</param>
		public cGPCFieldComposerPP(cGPCFieldComposer refObject)
		{
			// Inicializamos los valores de referencia
			m_oRefObject = refObject;

			// Inicializamos los valores del interface de usuario
			InitializeComponent();

			// Generamos el texto del combo
			m_cbNamingMode.EnumType = typeof(cGPCFieldComposer.cFeatureFilter.eNamingMode);
			// The five texts follow the naming modes None, Feature, FeatureAppend, OutputPath and
			// OutputPathAppend. The help texts below keep the same positions, so a new mode needs
			// an entry at the same index in both arrays.
			m_cbNamingMode.ItemsTexts = new string[]
				{
					ResourceHelper.GetString("NamingMode.None"),
					ResourceHelper.GetString("NamingMode.Feature"),
					ResourceHelper.GetString("NamingMode.FeatureAppend"),
					ResourceHelper.GetString("NamingMode.OutputPath"),
					ResourceHelper.GetString("NamingMode.OutputPathAppend"),
				};
			// This array is kept in step with ItemsTexts above. The label is bound to
			// m_cbNamingMode in InitializeComponent.
			m_stNamingModeHelp.Texts = new string[]
				{
					ResourceHelper.GetString("NamingMode.None.Help"),
					ResourceHelper.GetString("NamingMode.Feature.Help"),
					ResourceHelper.GetString("NamingMode.FeatureAppend.Help"),
					ResourceHelper.GetString("NamingMode.OutputPath.Help"),
					ResourceHelper.GetString("NamingMode.OutputPathAppend.Help"),
				};
		}

		#endregion

		#region Operaciones de IPropertyPage

		/// <summary>
		/// Nuevo conjunto de filtros definidos en la página.
		/// </summary>
		private cGPCFieldComposer.cFeatureFilter[] NewFields
		{
			// Null or empty until the program has a filter; Initialize handles both cases.
			get { return (cGPCFieldComposer.cFeatureFilter[]) m_oRefObject.GetParameter("NewFields").Value; }
			set { m_oRefObject.GetParameter("NewFields").Value = value; }
		}

		/// <summary>
		/// Devuelve el título de la página de propiedades.
		/// </summary>
		/// <returns>El título de la página.</returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		/// <summary>
		/// Devuelve si la página está sucia después de la carga.
		/// Con frecuencia va cableado a true
		/// </summary>
		/// <returns>True si la página está sucia.</returns>
		public override bool IsDirty()
		{
			// Always true, so the page never reports itself as unchanged.
			return true;
		}

		/// <summary>
		/// Inicializa la página de propiedades con los valores del objeto que estamos editando.
		/// </summary>
		public override void Initialize()
		{
			// Stays null when there is no program, and SetCurrentFilter(null) then leaves the
			// configuration group disabled.
			cGPCFieldComposer.cFeatureFilter oFilter = null;
			bool bGenerateEmptyFields = false;
			if (m_oRefObject != null)
			{
				cGPCFieldComposer.cFeatureFilter[] oFilters = NewFields;
				if (oFilters != null && oFilters.Length >= 1)
				{
					// Tomamos el primer filtro, ignoramos el resto
					oFilter = oFilters[0];
				}
				else
				{
					// Añadimos un nuevo filtro
					oFilter = new cGPCFieldComposer.cFeatureFilter();
					// Marks a brand-new filter so it is seeded with the source fields below. A
					// loaded filter keeps its own list.
					bGenerateEmptyFields = true;
				}
			}
			// Must run before the editor check, since it is what creates m_oCurrentEditor.
			SetCurrentFilter(oFilter);

			// Si es un valor nuevo y el editor es válido metemos por defecto los campos de la feature de origen como campos existentes
			if (m_oCurrentEditor != null)
			{
				if (bGenerateEmptyFields)
				{
					m_oCurrentEditor.AddSourceFields();
				}
			}

			RefreshDialog();
		}


		/// <summary>
		/// Actualiza el objeto editado con los valores cambiados en la página.
		/// </summary>
		public override void UpdateData()
		{
			// Actualizamos el filtro actual
			if (m_oCurrentEditor != null && m_oCurrentEditor.IsDirty())
			{
				// Pushes the editor's pending edits into m_oCurrentFilter before that filter is
				// stored.
				m_oCurrentEditor.UpdateData();
			}

			// Lo metemos en el nuevo array de filtros de cGPCFieldComposer.
			if (m_oRefObject != null)
			{
				// Replaces the whole array with a single element. Filters after the first, which
				// are ignored on load, are not kept.
				NewFields = new cGPCFieldComposer.cFeatureFilter[]{ m_oCurrentFilter };
				if (m_oCurrentFilter != null)
				{
					m_sOriginalOutputFeature = m_oCurrentFilter.OutputFeature;
					m_eOriginalOutputFeatureMode = m_oCurrentFilter.OutputFeatureMode;
				}
			}
		}

		/// <summary>
		/// Ignora los datos que hubiesemos metido.
		/// </summary>
		public override void CancelData()
		{
			if (m_oCurrentFilter != null)
			{
				m_oCurrentFilter.OutputFeature = m_sOriginalOutputFeature;
				m_oCurrentFilter.OutputFeatureMode = m_eOriginalOutputFeatureMode;
			}
		}

		/// <summary>
		/// Asocia la página a un objeto cGPCFieldComposer.
		/// </summary>
		/// <param name="refObject">Referencia al objeto que pide el handler.</param>
		/// <returns>True si lo maneja, false si no lo maneja.</returns>
		public override bool HandleObject(object refObject)
		{
			// Reference comparison: only the instance given to the constructor is handled.
			return m_oRefObject == refObject;
		}
		#endregion

		#region Métodos de gestión de datos

		/// <summary>
		/// Actualiza los datos del interface de ususario tras el cambio de la feature actual.
		/// </summary>
		private void RefreshDialog()
		{
			// Habilitamos / Deshabilitamos campos de edición de propiedades del item
			m_stConfig.Enabled = (m_oCurrentFilter != null) ? true : false;

			// Deshabilitamos el campo de texto para los modos en que no hay texto
			m_edFileName.Enabled = !(m_cbNamingMode.Value == (long)cGPCFieldComposer.cFeatureFilter.eNamingMode.None);
		}

		/// <summary>
		/// Establece el item que se vera y editara en el interface de ususario.
		/// </summary>
		/// <param name="oFilter">Item que se vera y editara en el interface de ususario.</param>
		private void SetCurrentFilter(cGPCFieldComposer.cFeatureFilter oFilter)
		{
			// Evitamos los eventos en cascada
			m_bSettingObject = true;

			// Limpiamos el estado actual del interface de usuario y el item editado
			if (m_oCurrentFilter != null && m_oCurrentEditor != null)
			{
				m_oCurrentFilter = null;
				if (m_oCurrentEditor.IsDirty())
				{
					m_oCurrentEditor.UpdateData();
				}
				// The old editor is hidden and detached from m_stFieldsConfig before disposal,
				// leaving the panel to the new editor docked with Fill.
				m_oCurrentEditor.Hide();
				m_oCurrentEditor.Parent = null;
				m_oCurrentEditor.Dispose();
				// Reset while m_bSettingObject is true, so the change handlers do not write these
				// values into any filter.
				m_cbNamingMode.Value = (long)cGPCFieldComposer.cFeatureFilter.eNamingMode.None;
				m_edFileName.Text = "";
			}
			
			// A partir de ahora el nuevo item será el actual
			m_oCurrentFilter = oFilter;

			// Poblamos los controles de interface de ususario
			if (m_oCurrentFilter != null)
			{
				// Evitamos los eventos en cascada
				m_bSettingObject = true;
				// The change handlers return early while the flag is set, so loading these values
				// does not write them back into the filter.
				m_cbNamingMode.Value = (long)m_oCurrentFilter.OutputFeatureMode;
				m_edFileName.Text = m_oCurrentFilter.OutputFeature;
				m_sOriginalOutputFeature = m_oCurrentFilter.OutputFeature;
				m_eOriginalOutputFeatureMode = m_oCurrentFilter.OutputFeatureMode;
				m_bSettingObject = false;

				// Inicializamos el editor
				m_oCurrentEditor = new cGPCFieldComposerEditor(m_oRefObject, m_oCurrentFilter);
				m_oCurrentEditor.Parent = m_stFieldsConfig;
				m_oCurrentEditor.Dock = DockStyle.Fill;
				m_oCurrentEditor.Show();
				m_oCurrentEditor.Initialize();
			}

			// Habilitamos los eventos
			m_bSettingObject = false;
			// Runs after the flag is cleared and uses the mode just loaded. With None the name box
			// is disabled.
			RefreshDialog();
		}

		/// <summary>
		/// Acepta el cambio de nombre de la feature resultado.
		/// </summary>
		/// <param name="sender">Objeto que envía el mensaje.</param>
		/// <param name="e">Parámetros del mensaje.</param>
		private void m_edFileName_TextChanged(object sender, System.EventArgs e)
		{
			// Comprobamos si es nosotros los que hemos cambiado la interface y no el ususario, en tal caso, abortamos
			if (m_bSettingObject) return;

			// Actualizamos los datos de la interface de ususario pero no el objeto del modelo, esto se hará al aplicar
			if (m_oCurrentFilter != null)
			{
				// Writes into the filter object itself, which NewFields receives when UpdateData
				// runs.
				m_oCurrentFilter.OutputFeature = m_edFileName.Text;
			}
		}

		/// <summary>
		/// Se ha seleccionado un nuevo modo para la feature de resultado.
		/// </summary>
		/// <param name="sender">Objeto que envía el mensaje.</param>
		/// <param name="e">Parámetros del mensaje.</param>
		private void m_cbFeatureMode_SelectionChanged(object sender, System.EventArgs e)
		{
			// Comprobamos si es nosotros los que hemos cambiado la interface y no el ususario, en tal caso, abortamos
			if (m_bSettingObject) return;

			// Actualizamos los datos de la interface de ususario pero no el objeto del modelo, esto se hará al aplicar
			if (m_oCurrentFilter != null)
			{
				// The combo value is a long holding the enum value. RefreshDialog then enables or
				// disables the name box for the new mode.
				m_oCurrentFilter.OutputFeatureMode = (cGPCFieldComposer.cFeatureFilter.eNamingMode)m_cbNamingMode.Value;
				RefreshDialog();
			}
		}

		#endregion
	}
}
