using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Editor para el contenido de un campo existente.
	/// </summary>
	class cExistingFieldEditor : cGPCFieldComposer.IFieldEditor
	{
		#region Campos locales

		/// <summary>
		/// Campo mostrado por pantalla para su edición.
		/// </summary>
		private cGPCFieldComposer.cExistingField m_currentField;

		/// <summary>
		/// Flag para activar el inhibidor de eventos producidos por cambios internos en la lista de campos.
		/// </summary>
		private bool m_bSettingObject;

		/// <summary>
		/// Grupo de controles de edición del campo actual.
		/// </summary>
		private System.Windows.Forms.GroupBox m_stFieldConfig;

		/// <summary>
		/// Editor para campos base (elementos comunes a todos los tipos de campo).
		/// </summary>
		private cBaseFieldEditor m_baseEditor;

		/// <summary>
		/// Combo para seleccionar el campo de la lista de campos de la feature de entrada.
		/// </summary>
		private System.Windows.Forms.ComboBox m_cbField;

		/// <summary>
		/// Contenedor de componentes de ventana.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Grupo que contiene el combo de selección del nombre del campo existente.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox1;

		#endregion

		#region Operaciones locales

		/// <summary>
		/// Constructor por defecto.
		/// </summary>
		public cExistingFieldEditor()
		{
			// Inicializamos los valores de la visualización
			InitializeComponent();
		}

		#endregion

		#region Métodos de operación de IFieldEditor

		/// <summary>
		/// Campo editado actualmente.
		/// </summary>
		public override cGPCFieldComposer.IFieldDefinition CurrentObject
		{
			get
			{
				return m_currentField;
			}
			set
			{
				// Evitamos los eventos en cascada
				m_bSettingObject = true;

				// Actualizamos el objeto actual
				if (m_currentField != value)
				{
					// Throws InvalidCastException for any definition that is not a cExistingField.
					m_currentField = (cGPCFieldComposer.cExistingField) value;

					// Actualizar el campo
					m_baseEditor.CurrentObject = value;

					// Buscar y marcar el campo correspondiente
					cFieldDefWrapper oSelectedItem = null;
					// Matched by name, not index. The list is sorted, so positions differ from the
					// source table.
					for (int i=0; m_currentField != null && i < m_cbField.Items.Count; i++)
					{
						cFieldDefWrapper oWrapper = (cFieldDefWrapper) m_cbField.Items[i];
						if (oWrapper.FieldName == m_currentField.ExistingFieldName)
						{
							oSelectedItem = oWrapper;
							break;
						}
					}
					if (oSelectedItem != null)
					{
						m_cbField.SelectedItem = oSelectedItem;
					}
					else if (m_currentField != null)
					{
						// A name missing from the source list is still shown as text, with no item
						// selected.
						m_cbField.Text = m_currentField.ExistingFieldName;
					}
	
					// Actualizar el diálogo completo
					RefreshDialog();
				}

				// Habilitamos los eventos
				m_bSettingObject = false;
			}
		}

		/// <summary>
		/// Almacena GPCProgram asociado y e inicializa los campos cuyo valor depende de él.
		/// </summary>
		public override cGPCFieldComposer GPCProgram
		{
			get
			{
				return base.GPCProgram;
			}
			set
			{
				base.GPCProgram = value;

				// Actualizamos la lista de campos disponibles en la feature de entrada
				try
				{
					// Replaces the designer's DisplayMember so items show their field name.
					m_cbField.DisplayMember = "FieldName";
					m_cbField.Items.Clear();
					// Sorting reorders the items, so lookups go by FieldName.
					m_cbField.Sorted = true;
					cFieldsDef oField = GPCProgram.GetRootNodeTableDef();
					for (int i=0; i<oField.Count; i++)
					{
						cFieldDefWrapper oWrapper = (new cFieldDefWrapper(oField[i]));
						m_cbField.Items.Add(oWrapper);
					}
				}
				catch
				{
				}
			}
		}

		#endregion

		#region Métodos de gestión de datos locales

		/// <summary>
		/// Actualiza el valor del nombre cuando éste cambia en el editor de propiedades.
		/// </summary>
		/// <param name="sender">Objeto que envía el mensaje.</param>
		/// <param name="e">Parámetros del mensaje.</param>
		private void m_baseEditor_NameChanged(object sender, System.EventArgs e)
		{
			// Relays the base editor's NameChanged through this editor's own event.
			FireNameChanged();
		}

		/// <summary>
		/// Al cambiar el campo seleccionado actualizamos los valores dependientes de él.
		/// </summary>
		/// <param name="sender">Objeto que envía el mensaje.</param>
		/// <param name="e">Parámetros del mensaje.</param>
		private void m_cbField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Comprobamos el estado actual
			if (m_currentField != null && !m_bSettingObject)
			{
				// Obtenemos la definición del campo seleccionado o escrito
				cFieldDefWrapper oFieldDef = null;
				// Also wired to TextUpdate, so this runs on each typed change. Text that selects
				// no item becomes a new string-typed definition under the typed name.
				if (m_cbField.SelectedItem != null)
				{
					oFieldDef = (cFieldDefWrapper) m_cbField.SelectedItem;
				}
				else
				{
					// Generamos una definición por defecto
					oFieldDef = new cFieldDefWrapper(
						new cFieldDef(m_cbField.Text, ePropertyTypes.String)
					);
				}

				// Actualizamos los campos del objeto actual
				if (!m_bSettingObject)
				{
					// The output name follows the chosen source field and replaces any name set in
					// the base editor.
					m_currentField.Name = oFieldDef.FieldName;
				}
				m_currentField.ExistingFieldName = oFieldDef.FieldName;
				// Type, width and decimals are copied from the source definition so the output
				// field matches it. Decimals go into Precission.
				m_currentField.Type = oFieldDef.Type;
				m_currentField.Width = oFieldDef.Width;
				m_currentField.Precission = oFieldDef.Decimals;
			}

			// Actualizamos los valores
			m_baseEditor.CurrentObject = m_currentField;
		}

		#endregion

		#region Métodos de gestión de los datos de la interface de ususario

		/// <summary>
		/// Refresca los datos del diálogo.
		/// </summary>
		private void RefreshDialog()
		{
			// Habilitamos / Deshabilitamos campo de edición de propiedades del campo
			m_stFieldConfig.Enabled = (m_currentField != null) ? true : false;
		}

		#endregion

		#region Autogenerated code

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
			this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_cbField = new System.Windows.Forms.ComboBox();
			this.m_baseEditor = new LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor();
			this.m_stFieldConfig.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stFieldConfig
			// 
			this.m_stFieldConfig.Controls.Add(this.groupBox1);
			this.m_stFieldConfig.Controls.Add(this.m_baseEditor);
			this.m_stFieldConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stFieldConfig.Location = new System.Drawing.Point(0, 0);
			this.m_stFieldConfig.Name = "m_stFieldConfig";
			this.m_stFieldConfig.Size = new System.Drawing.Size(280, 220);
			this.m_stFieldConfig.TabIndex = 0;
			this.m_stFieldConfig.TabStop = false;
			this.m_stFieldConfig.Text = "Campo Existente";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.m_cbField);
			this.groupBox1.Location = new System.Drawing.Point(6, 19);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(268, 54);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Nombre del campo";
			// 
			// m_cbField
			// 
			this.m_cbField.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_cbField.DisplayMember = "Name";
			this.m_cbField.Location = new System.Drawing.Point(6, 19);
			this.m_cbField.Name = "m_cbField";
			this.m_cbField.Size = new System.Drawing.Size(256, 21);
			this.m_cbField.TabIndex = 1;
			this.m_cbField.SelectedIndexChanged += new System.EventHandler(this.m_cbField_SelectedIndexChanged);
			this.m_cbField.TextUpdate += new System.EventHandler(this.m_cbField_SelectedIndexChanged);
			// 
			// m_baseEditor
			// 
			this.m_baseEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_baseEditor.AutoScroll = true;
			this.m_baseEditor.AutoScrollMinSize = new System.Drawing.Size(250, 125);
			this.m_baseEditor.CurrentObject = null;
			this.m_baseEditor.GPCProgram = null;
			this.m_baseEditor.Location = new System.Drawing.Point(6, 79);
			this.m_baseEditor.Name = "m_baseEditor";
			this.m_baseEditor.Size = new System.Drawing.Size(268, 125);
			this.m_baseEditor.TabIndex = 0;
			this.m_baseEditor.NameChanged += new System.EventHandler(this.m_baseEditor_NameChanged);
			// 
			// cExistingFieldEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(270, 210);
			this.Controls.Add(this.m_stFieldConfig);
			this.Name = "cExistingFieldEditor";
			this.Size = new System.Drawing.Size(280, 220);
			this.m_stFieldConfig.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
