using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Resources;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.Topology;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Summary description for cEdgeWorkspacePage.
	/// </summary>
	internal class cEdgeWorkspacePage : IPropertyPage
	{
		#region Control de creación de la página.
		private ToolTip oToolTip;
		private System.Windows.Forms.GroupBox frmFrame1;
		private System.Windows.Forms.ComboBox lstLockFields;
		private System.Windows.Forms.RadioButton optAttrLocked;
		private System.Windows.Forms.RadioButton optNonLocked;
		private System.Windows.Forms.GroupBox frmFrame2;
		private System.Windows.Forms.ComboBox lstExprFields;
		private System.Windows.Forms.Button cmdDelExpression;
		private System.Windows.Forms.Button cmdAddExpression;
		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.RadioButton optDirLocked;
		private System.Windows.Forms.RadioButton optExprWeight;
		private System.Windows.Forms.RadioButton optAttrWeight;
		private System.Windows.Forms.RadioButton optLenWeight;
		private System.Windows.Forms.CheckBox chkWeightAsLUnit;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Capa del espacio de trabajo gestionada por la página.
		/// </summary>
		protected cEdgeWorkspace m_oRefObject;
		
		/// <summary>
		/// Control para la gestión de parámetros de las capas del espacio de trabajo.
		/// </summary>
		/// <param name="oRefObject">Capa del espacio de trabajo a gestionar.</param>
		public cEdgeWorkspacePage (cEdgeWorkspace oRefObject)
			: base ()
		{
			// Inicialización de contenedor de recursos.
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			// Requerido para soporte del diseñador de Windows Forms
			InitializeComponent();

			// Establezco referencia al objeto a editar.
			m_oRefObject = oRefObject;

			// Comparto los tool tips de las opciones con sus listas de campos.
			oToolTip.SetToolTip(lstLockFields, oToolTip.GetToolTip(optAttrLocked));
			oToolTip.SetToolTip(lstExprFields, oToolTip.GetToolTip(optAttrWeight));

			// Cargo campos de las capas
			foreach (cFieldDef oField in oRefObject.OwnerFile.GetTableDef())
				if (oField.IsNumericType())
				{
					lstLockFields.Items.Add (oField.Name);
					lstExprFields.Items.Add (oField.Name);
				}

			// Desactivo opciones que no tienen los campos necesarios.
			optAttrLocked.Enabled = lstLockFields.Items.Count > 0;
			optAttrWeight.Enabled = lstExprFields.Items.Count > 0;

			// Seleccionanto el primer campo válido de cada lista.
			if (lstLockFields.Items.Count > 0)
				lstLockFields.SelectedIndex = 0;
			if (lstExprFields.Items.Count > 0)
				lstExprFields.SelectedIndex = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
				components.Dispose ();

			base.Dispose (disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			// Inicializo contenedor de recursos.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cEdgeWorkspacePage));
			this.components = new System.ComponentModel.Container();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.optAttrLocked = new System.Windows.Forms.RadioButton();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.optAttrWeight = new System.Windows.Forms.RadioButton();
			this.chkWeightAsLUnit = new System.Windows.Forms.CheckBox();
			this.frmFrame1 = new System.Windows.Forms.GroupBox();
			this.lstLockFields = new System.Windows.Forms.ComboBox();
			this.optDirLocked = new System.Windows.Forms.RadioButton();
			this.optNonLocked = new System.Windows.Forms.RadioButton();
			this.frmFrame2 = new System.Windows.Forms.GroupBox();
			this.cmdDelExpression = new System.Windows.Forms.Button();
			this.cmdAddExpression = new System.Windows.Forms.Button();
			this.optExprWeight = new System.Windows.Forms.RadioButton();
			this.lstExprFields = new System.Windows.Forms.ComboBox();
			this.optLenWeight = new System.Windows.Forms.RadioButton();
			this.frmFrame1.SuspendLayout();
			this.frmFrame2.SuspendLayout();
			this.SuspendLayout();
			// 
			// optAttrLocked
			// 
			this.optAttrLocked.Location = new System.Drawing.Point(8, 48);
			this.optAttrLocked.Name = "optAttrLocked";
			this.optAttrLocked.Size = new System.Drawing.Size(196, 16);
			this.optAttrLocked.TabIndex = 2;
			this.optAttrLocked.Text = "Bloqueo desde código en atributo:";
			this.oToolTip.SetToolTip(this.optAttrLocked, "Bloqueo desde código en atributo: 0=Sin bloqueo, 1=Bloqueo en dirección de " +
				"tramo, 2=Bloqueo en dirección contraria de tramo, 3=Ambas direcciones bloquea" +
				"das.");
			this.optAttrLocked.CheckedChanged += new System.EventHandler(this.optAttrLocked_CheckedChanged);
			// 
			// txtExpression
			// 
			this.txtExpression.AcceptsReturn = true;
			this.txtExpression.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				 | System.Windows.Forms.AnchorStyles.Left)
				 | System.Windows.Forms.AnchorStyles.Right;
			this.txtExpression.Enabled = false;
			this.txtExpression.Font = new System.Drawing.Font("Courier New", 9f);
			this.txtExpression.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.txtExpression.Location = new System.Drawing.Point(8, 120);
			this.txtExpression.Multiline = true;
			this.txtExpression.Name = "txtExpression";
			this.txtExpression.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtExpression.Size = new System.Drawing.Size(272, 80);
			this.txtExpression.TabIndex = 9;
			this.txtExpression.Text = "";
			this.oToolTip.SetToolTip(this.txtExpression, "Valor desde expresión a aplicar al tramo.");
			this.txtExpression.TextChanged += new System.EventHandler(this.txtExpression_TextChanged);
			// 
			// optAttrWeight
			// 
			this.optAttrWeight.Location = new System.Drawing.Point(8, 52);
			this.optAttrWeight.Name = "optAttrWeight";
			this.optAttrWeight.Size = new System.Drawing.Size(208, 16);
			this.optAttrWeight.TabIndex = 5;
			this.optAttrWeight.Text = "Valor del peso desde atributo:";
			this.oToolTip.SetToolTip(this.optAttrWeight, "Valor desde atributo a aplicar al tramo.");
			this.optAttrWeight.CheckedChanged += new System.EventHandler(this.optAttrWeight_CheckedChanged);
			// 
			// chkWeightAsLUnit
			// 
			this.chkWeightAsLUnit.Enabled = false;
			this.chkWeightAsLUnit.Location = new System.Drawing.Point(24, 72);
			this.chkWeightAsLUnit.Name = "chkWeightAsLUnit";
			this.chkWeightAsLUnit.Size = new System.Drawing.Size(168, 16);
			this.chkWeightAsLUnit.TabIndex = 7;
			this.chkWeightAsLUnit.Text = "... por unidad de longitud.";
			this.oToolTip.SetToolTip(this.chkWeightAsLUnit, "El valor es unitario, será multiplicado por su longitud para obtener el peso tota" +
				"l.");
			// 
			// frmFrame1
			// 
			this.frmFrame1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				 | System.Windows.Forms.AnchorStyles.Right)));
			this.frmFrame1.Controls.Add(this.lstLockFields);
			this.frmFrame1.Controls.Add(this.optAttrLocked);
			this.frmFrame1.Controls.Add(this.optDirLocked);
			this.frmFrame1.Controls.Add(this.optNonLocked);
			this.frmFrame1.Location = new System.Drawing.Point(8, 8);
			this.frmFrame1.Name = "frmFrame1";
			this.frmFrame1.Size = new System.Drawing.Size(312, 104);
			this.frmFrame1.TabIndex = 0;
			this.frmFrame1.TabStop = false;
			this.frmFrame1.Text = " Configuración de Bloqueos de tramos ";
			// 
			// lstLockFields
			// 
			this.lstLockFields.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				 | System.Windows.Forms.AnchorStyles.Right)));
			this.lstLockFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstLockFields.Enabled = false;
			this.lstLockFields.Location = new System.Drawing.Point(200, 44);
			this.lstLockFields.Name = "lstLockFields";
			this.lstLockFields.Size = new System.Drawing.Size(104, 21);
			this.lstLockFields.Sorted = true;
			this.lstLockFields.TabIndex = 2;
			// 
			// optDirLocked
			// 
			this.optDirLocked.Location = new System.Drawing.Point(8, 74);
			this.optDirLocked.Name = "optDirLocked";
			this.optDirLocked.Size = new System.Drawing.Size(296, 16);
			this.optDirLocked.TabIndex = 3;
			this.optDirLocked.Text = "La dirección contraria del tramo define bloqueo.";
			this.optDirLocked.CheckedChanged += new System.EventHandler(this.optDirLocked_CheckedChanged);
			// 
			// optNonLocked
			// 
			this.optNonLocked.Checked = true;
			this.optNonLocked.Location = new System.Drawing.Point(8, 24);
			this.optNonLocked.Name = "optNonLocked";
			this.optNonLocked.Size = new System.Drawing.Size(296, 16);
			this.optNonLocked.TabIndex = 0;
			this.optNonLocked.TabStop = true;
			this.optNonLocked.Text = "No se predefinen bloqueos.";
			this.optNonLocked.CheckedChanged += new System.EventHandler(this.optNonLocked_CheckedChanged);
			// 
			// frmFrame2
			// 
			this.frmFrame2.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				 | System.Windows.Forms.AnchorStyles.Left)
				 | System.Windows.Forms.AnchorStyles.Right);
			this.frmFrame2.Controls.Add(this.chkWeightAsLUnit);
			this.frmFrame2.Controls.Add(this.cmdDelExpression);
			this.frmFrame2.Controls.Add(this.cmdAddExpression);
			this.frmFrame2.Controls.Add(this.txtExpression);
			this.frmFrame2.Controls.Add(this.optExprWeight);
			this.frmFrame2.Controls.Add(this.lstExprFields);
			this.frmFrame2.Controls.Add(this.optAttrWeight);
			this.frmFrame2.Controls.Add(this.optLenWeight);
			this.frmFrame2.Location = new System.Drawing.Point(8, 120);
			this.frmFrame2.Name = "frmFrame2";
			this.frmFrame2.Size = new System.Drawing.Size(312, 208);
			this.frmFrame2.TabIndex = 1;
			this.frmFrame2.TabStop = false;
			this.frmFrame2.Text = " Configuración del cálculo del peso de tramos ";
			// 
			// cmdDelExpression
			// 
			this.cmdDelExpression.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdDelExpression.Enabled = false;
			this.cmdDelExpression.Image = ((System.Drawing.Image) (resources.GetObject("cmdDelExpression.Image")));
			this.cmdDelExpression.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.cmdDelExpression.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdDelExpression.Location = new System.Drawing.Point(284, 148);
			this.cmdDelExpression.Name = "cmdDelExpression";
			this.cmdDelExpression.Size = new System.Drawing.Size(24, 24);
			this.cmdDelExpression.TabIndex = 11;
			this.oToolTip.SetToolTip(this.cmdDelExpression, "Quitar expresión");
			this.cmdDelExpression.Click += new System.EventHandler(this.cmdDelExpression_Click);
			// 
			// cmdAddExpression
			// 
			this.cmdAddExpression.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdAddExpression.Enabled = false;
			this.cmdAddExpression.Image = ((System.Drawing.Image) (resources.GetObject("cmdAddExpression.Image")));
			this.cmdAddExpression.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.cmdAddExpression.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdAddExpression.Location = new System.Drawing.Point(284, 120);
			this.cmdAddExpression.Name = "cmdAddExpression";
			this.cmdAddExpression.Size = new System.Drawing.Size(24, 24);
			this.cmdAddExpression.TabIndex = 10;
			this.oToolTip.SetToolTip(this.cmdAddExpression, "Definir expresión");
			this.cmdAddExpression.Click += new System.EventHandler(this.cmdAddExpression_Click);
			// 
			// optExprWeight
			// 
			this.optExprWeight.Location = new System.Drawing.Point(8, 100);
			this.optExprWeight.Name = "optExprWeight";
			this.optExprWeight.Size = new System.Drawing.Size(208, 16);
			this.optExprWeight.TabIndex = 8;
			this.optExprWeight.Text = "Valor del peso desde expresión:";
			this.optExprWeight.CheckedChanged += new System.EventHandler(this.optExprWeight_CheckedChanged);
			// 
			// lstExprFields
			// 
			this.lstExprFields.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				 | System.Windows.Forms.AnchorStyles.Right)));
			this.lstExprFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstExprFields.Enabled = false;
			this.lstExprFields.Location = new System.Drawing.Point(200, 48);
			this.lstExprFields.Name = "lstExprFields";
			this.lstExprFields.Size = new System.Drawing.Size(104, 21);
			this.lstExprFields.Sorted = true;
			this.lstExprFields.TabIndex = 6;
			// 
			// optLenWeight
			// 
			this.optLenWeight.Checked = true;
			this.optLenWeight.Location = new System.Drawing.Point(8, 24);
			this.optLenWeight.Name = "optLenWeight";
			this.optLenWeight.Size = new System.Drawing.Size(296, 16);
			this.optLenWeight.TabIndex = 4;
			this.optLenWeight.TabStop = true;
			this.optLenWeight.Text = "La longitud es el valor del peso/coste del tramo.";
			this.optLenWeight.CheckedChanged += new System.EventHandler(this.optLenWeight_CheckedChanged);
			// 
			// cEdgeWorkspacePage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.frmFrame2);
			this.Controls.Add(this.frmFrame1);
			this.Name = "cEdgeWorkspacePage";
			this.Size = new System.Drawing.Size(328, 336);
			this.frmFrame1.ResumeLayout(false);
			this.frmFrame2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Eventos relacionados con la creación de expresiones.
		private void cmdAddExpression_Click(object sender, EventArgs e)
		{
			// Obtengo capa del espacio de trabajo.
			cEdgeWorkspace oEdgeWorkspace = (cEdgeWorkspace) m_oRefObject;
		
			// Creo cuadro de diálogo para creación del campo.
			cGeoXPRBuilderDlg oDlg = new cGeoXPRBuilderDlg (string.Empty, oEdgeWorkspace.OwnerFile.GetTableDef(), this.txtExpression.Text);

			// Si el usuario elige los cambios continuo con el proceso.
			if (oDlg.ShowDialog (this) == DialogResult.OK)
				// Actualizo los datos.
				this.txtExpression.Text = oDlg.Expression;
		}
		private void cmdDelExpression_Click(object sender, EventArgs e)
		{
			// Limpio la etiqueta de expresión entrada
			this.txtExpression.Text = string.Empty;
		}
		private void txtExpression_TextChanged(object sender, EventArgs e)
		{
			// Si hay cadena de texto en la expresión activo el borrado.
			this.cmdDelExpression.Enabled = (this.cmdAddExpression.Enabled && this.txtExpression.Text.Length > 0);
		}
		#endregion

		#region Eventos para la gestión de los botones radiales y checked button
		private void optNonLocked_CheckedChanged(object sender, System.EventArgs e)
		{
			this.lstLockFields.Enabled = (this.optAttrLocked.Enabled && this.optAttrLocked.Checked);
		}
		private void optAttrLocked_CheckedChanged(object sender, System.EventArgs e)
		{
			// Comparto evento con los demás checked buttons.
			optNonLocked_CheckedChanged(sender, e);
		}
		private void optDirLocked_CheckedChanged(object sender, System.EventArgs e)
		{
			// Comparto evento con los demás checked buttons.
			optNonLocked_CheckedChanged(sender, e);
		}
		private void optLenWeight_CheckedChanged(object sender, System.EventArgs e)
		{
			// Actualizo en función de los botones seleccionados.
			chkWeightAsLUnit.Enabled = this.lstExprFields.Enabled = (this.optAttrWeight.Enabled && this.optAttrWeight.Checked);
			this.txtExpression.Enabled = this.cmdAddExpression.Enabled = (this.optExprWeight.Enabled && this.optExprWeight.Checked);
			this.cmdDelExpression.Enabled = (this.cmdAddExpression.Enabled) && (this.txtExpression.Text.Length > 0);
		}
		private void optAttrWeight_CheckedChanged(object sender, System.EventArgs e)
		{
			// Comparto evento con los demás checked buttons.
			optLenWeight_CheckedChanged(sender, e);
		}
		private void optExprWeight_CheckedChanged(object sender, System.EventArgs e)
		{
			// Comparto evento con los demás checked buttons.
			optLenWeight_CheckedChanged(sender, e);
		}
		#endregion
		
		/// <summary>
		/// Lectura y escritura de la propiedad valor del campo seleccionado para establecer el peso de los tramos.
		/// </summary>
		private string SelectedWeightField
		{
			get
			{
				// Si hay expresión de peso
				if (this.optExprWeight.Enabled && this.optExprWeight.Checked && this.txtExpression.Text.Length > 0)
					// Notifico campo actual sea la expresión para evaluar el peso de los tramos.
					return "§(" + this.txtExpression.Text + ")";
				// Si hay campo de peso, propietario de las capas seleccionadas.
				else if (this.optAttrWeight.Enabled && this.optAttrWeight.Checked)
				{
					// Notifico campo actual para la evaluación
					if (!this.chkWeightAsLUnit.Checked)
						return "FIELD=" + this.lstExprFields.Text;
					else
						return "UFIELD=" + this.lstExprFields.Text;
				}
				// No hay ningún campo
				else return string.Empty;
			}
			set
			{
				// Controlo el valor nulo.
				if (value == null) value = string.Empty;
				// Si la expresión está en formato por defecto §(expr)
				if (value.Length > 2 && value [0] == '§' && value [1] == '(')
				{
					// Obtengo expresión.
					this.txtExpression.Text = value.Substring (2, value.Length -3);
					// Activo el botón de expresiones.
					this.optExprWeight.Checked = true;
				}
				// Si la expresión está en formato unitario UFIELD=xxxx
				else if (value.Length > 7  && value.Substring (0,7).ToUpper() == "UFIELD=")
				{
					// Obtengo el nombre del campo.
					string field = value.Substring (7);
					// Busco y selecciono campo en el combo box.
					for (int i = 0, count = this.lstExprFields.Items.Count; i < count; i++)
						if (string.Compare (this.lstExprFields.Items [i].ToString(), field, true) == 0)
						{
							this.lstExprFields.SelectedIndex = i;
							break;
						}
					// Si el campo no está dentro de la lista, selecciono el primero.
					if (this.lstExprFields.SelectedIndex == -1 && this.lstExprFields.Items.Count > 0)
						this.lstExprFields.SelectedIndex = 0;
					
					// Activo opción de peso por campo de atributo unitario.
					this.chkWeightAsLUnit.Checked = true;
					this.optAttrWeight.Checked = true;
				}
				// Si la expresión está en formato estándar FIELD=xxxx
				else if (value.Length > 6  && value.Substring (0,6).ToUpper() == "FIELD=")
				{
					// Obtengo el nombre del campo.
					string field = value.Substring (6);
					// Busco y selecciono campo en el combo box.
					for (int i = 0, count = this.lstExprFields.Items.Count; i < count; i++)
						if (string.Compare (this.lstExprFields.Items [i].ToString(), field, true) == 0)
						{
							this.lstExprFields.SelectedIndex = i;
							break;
						}
					// Si el campo no está dentro de la lista, selecciono el primero.
					if (this.lstExprFields.SelectedIndex == -1 && this.lstExprFields.Items.Count > 0)
						this.lstExprFields.SelectedIndex = 0;
					
					// Activo opción de peso por campo de atributo.
					this.optAttrWeight.Checked = true;
				}
				// Activo opción de peso por longitud.
				else this.optLenWeight.Checked = true;
			}
		}
		/// <summary>
		/// Lectura y escritura de la propiedad valor del campo seleccionado para establecer la bloqueo de tramos.
		/// </summary>
		public string SelectedLockedField
		{
			get
			{
				// Si se relaciona el bloqueo con la dirección de los tramos.
				if (this.optDirLocked.Enabled && this.optDirLocked.Checked)
					return "$PRESERVE_DIRECTION$";
				// Si se definen bloqueos según propiedad del tramo.
				else if (this.optAttrLocked.Enabled && this.optAttrLocked.Checked)
					return "FIELD=" + this.lstLockFields.Text;
				// No hay bloqueos.
				else return string.Empty;
			}
			set
			{
				// Controlo el valor nulo.
				if (value == null) value = string.Empty;
				// Si no impone el sentido de los tramos al trazar el itinerario.
				if (value.ToUpper() == "$PRESERVE_DIRECTION$")
					this.optDirLocked.Checked = true;
				// Si la expresión está en formato estándar FIELD=xxxx
				else if (value.Length > 6  && value.Substring (0,6).ToUpper() == "FIELD=" && this.optAttrLocked.Enabled)
				{
					// Obtengo el nombre del campo.
					string field = value.Substring (6);
					// Busco y selecciono campo en el combo box.
					for (int i = 0, count = this.lstLockFields.Items.Count; i < count; i++)
						if (string.Compare (this.lstLockFields.Items [i].ToString(), field, true) == 0)
						{
							// Selecciono.
							this.lstLockFields.SelectedIndex = i;
							break;
						}
					// Si el campo no está dentro de la lista, selecciono el primero.
					if (this.lstLockFields.SelectedIndex == -1)
						this.lstLockFields.SelectedIndex = 0;
					// Activo opción de atributo.
					this.optAttrLocked.Checked = true;
				}
				// No hay bloqueos.
				else this.optNonLocked.Checked = true;
			}
		}

		#region Gestión de la página de propiedades.
		/// <summary>
		/// Nombre de la página de propiedades.
		/// </summary>
		/// <returns>Retorna nombre de la página de propiedades.</returns>
		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString ("Application.PromptGeneral");
		}
		/// <summary>
		/// Determina si los valores de la página han cambiado.
		/// </summary>
		/// <returns>True, si los valores han cambiado, false en otro caso.</returns>
		public override bool IsDirty()
		{
			// Comparo los valores de la página con los del objeto asociado.
			return (string.Compare (this.SelectedLockedField, m_oRefObject.LockedField, true) != 0 ||
				string.Compare (this.SelectedWeightField, m_oRefObject.WeightField, true) != 0);
		}
		/// <summary>
		/// Obtiene los valores de las propiedades del objeto asociado y las aplica a los controles de la página.
		/// </summary>
		public override void Initialize()
		{
			// Si no hay objeto salgo.
			if (m_oRefObject == null) return;
			// Lo hago por métodos, explícitamente, para que no lo confundan con selección de ínidice.
			this.SelectedLockedField = ((cEdgeWorkspace) m_oRefObject).LockedField;
			this.SelectedWeightField = ((cEdgeWorkspace) m_oRefObject).WeightField;
		}
		/// <summary>
		/// Actualiza las propiedades del objeto asociado a partir de la página
		/// </summary>
		public override void UpdateData()
		{
			// Si no hay objeto salgo.
			if (m_oRefObject == null) return;
			// Guardo en el objeto los valores de los controles.
			// Lo hago por métodos, explícitamente, para que no lo confundan con selección de ínidice.
			((cEdgeWorkspace) m_oRefObject).LockedField = this.SelectedLockedField;
			((cEdgeWorkspace) m_oRefObject).WeightField = this.SelectedWeightField;
		}
		/// <summary>
		/// Cancela cualquier cambio aplicado en la página.
		/// </summary>
		public override void CancelData()
		{
		}
		/// <summary>
		/// Anuncia si puede controlar el objeto referenciado.
		/// </summary>
		/// <param name="oRefObject">Referencia al objeto a controlar.</param>
		/// <returns>True, si la página puede controlar el objeto pasado, false en otro caso.</returns>
		public override bool HandleObject(object oRefObject)
		{
			// Determino si se maneja el objeto pasado.
			return ((object) m_oRefObject == oRefObject);
		}
		#endregion
	}
}
