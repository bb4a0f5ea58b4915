/*
 * Property page for editing the fields that cGPCFieldAdder appends to each output file, stored in
 * the program's "NewFields" parameter. Initialize loads the parameter's cNewField objects into a
 * sorted list box. Selecting an entry makes it m_currentField, and RefreshDialog fills the
 * configuration panel from it, showing whichever of the three overlaid default-value editors fits
 * the field type. Control handlers write straight into m_currentField. That is the same instance
 * the list holds and, after Initialize, the same one in the parameter array. UpdateData writes the
 * list's objects back in list order.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Página de propiedades del Algoritmo de añadido de campos.
    /// </summary>
    public class cGPCFieldAdderPP : IPropertyPage
    {
        #region Controles

        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_nWidth;
        private System.Windows.Forms.GroupBox m_stFieldConfig;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_nPrecission;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Text editor for the default value, used for String fields; it shares its position with
        /// m_nValue and m_cbBoolValue.
        /// </summary>
        private System.Windows.Forms.TextBox m_edValue;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ContextMenu m_contextMenu;
        private System.Windows.Forms.TextBox m_edName;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Combo bound to ePropertyTypes in the constructor; its Value is a long that the handlers
        /// cast to the enum.
        /// </summary>
        private cEnumComboBox m_cbType;
        /// <summary>
        /// Holds the items "True" then "False", so index 0 means true and index 1 means false.
        /// </summary>
        private System.Windows.Forms.ComboBox m_cbBoolValue;
        /// <summary>
        /// Numeric default-value editor for Integer and Double fields; RefreshDialog sets its range
        /// and decimal places for each type.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_nValue;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Each entry pairs a cNewField object with its display name; edits, additions and sorting
        /// happen here until UpdateData copies them out.
        /// </summary>
        private cSortedListBox m_sortedListBox;
        #endregion

        // Referencia a objeto GPC de pagina.
        private cGPCFieldAdder m_refObject;

        // Campo actual.
        private cGPCFieldAdder.cNewField m_currentField;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCFieldAdderPP));
            this.label2 = new System.Windows.Forms.Label();
            this.m_nWidth = new System.Windows.Forms.NumericUpDown();
            this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
            this.m_nValue = new System.Windows.Forms.NumericUpDown();
            this.m_cbBoolValue = new System.Windows.Forms.ComboBox();
            this.m_cbType = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.m_edName = new System.Windows.Forms.TextBox();
            this.m_edValue = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_nPrecission = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.m_sortedListBox = new LORVETEC.Utils.GUI.CommonControls.cSortedListBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.m_nWidth)).BeginInit();
            this.m_stFieldConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nPrecission)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_nWidth
            // 
            resources.ApplyResources(this.m_nWidth, "m_nWidth");
            this.m_nWidth.Name = "m_nWidth";
            this.m_nWidth.ValueChanged += new System.EventHandler(this.m_nWidth_ValueChanged);
            // 
            // m_stFieldConfig
            // 
            this.m_stFieldConfig.Controls.Add(this.m_nValue);
            this.m_stFieldConfig.Controls.Add(this.m_cbBoolValue);
            this.m_stFieldConfig.Controls.Add(this.m_cbType);
            this.m_stFieldConfig.Controls.Add(this.m_edName);
            this.m_stFieldConfig.Controls.Add(this.m_edValue);
            this.m_stFieldConfig.Controls.Add(this.label5);
            this.m_stFieldConfig.Controls.Add(this.m_nPrecission);
            this.m_stFieldConfig.Controls.Add(this.label4);
            this.m_stFieldConfig.Controls.Add(this.label3);
            this.m_stFieldConfig.Controls.Add(this.m_nWidth);
            this.m_stFieldConfig.Controls.Add(this.label2);
            this.m_stFieldConfig.Controls.Add(this.label1);
            resources.ApplyResources(this.m_stFieldConfig, "m_stFieldConfig");
            this.m_stFieldConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stFieldConfig.Name = "m_stFieldConfig";
            this.m_stFieldConfig.TabStop = false;
            // 
            // m_nValue
            // 
            resources.ApplyResources(this.m_nValue, "m_nValue");
            this.m_nValue.Name = "m_nValue";
            this.m_nValue.ValueChanged += new System.EventHandler(this.m_nValue_ValueChanged);
            // 
            // m_cbBoolValue
            // 
            resources.ApplyResources(this.m_cbBoolValue, "m_cbBoolValue");
            this.m_cbBoolValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbBoolValue.FormattingEnabled = true;
            this.m_cbBoolValue.Name = "m_cbBoolValue";
            this.m_cbBoolValue.SelectedIndexChanged += new System.EventHandler(this.m_cbBoolValue_SelectedIndexChanged);
            // 
            // m_cbType
            // 
            resources.ApplyResources(this.m_cbType, "m_cbType");
            this.m_cbType.EnumType = null;
            this.m_cbType.ItemsImageList = null;
            this.m_cbType.Name = "m_cbType";
            this.m_cbType.Sorted = true;
            this.m_cbType.Value = ((long)(-1));
            this.m_cbType.SelectionChanged += new System.EventHandler(this.m_cbType_SelectedIndexChanged);
            // 
            // m_edName
            // 
            resources.ApplyResources(this.m_edName, "m_edName");
            this.m_edName.Name = "m_edName";
            this.m_edName.TextChanged += new System.EventHandler(this.m_edName_TextChanged);
            // 
            // m_edValue
            // 
            resources.ApplyResources(this.m_edValue, "m_edValue");
            this.m_edValue.Name = "m_edValue";
            this.m_edValue.TextChanged += new System.EventHandler(this.m_edValue_TextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_nPrecission
            // 
            resources.ApplyResources(this.m_nPrecission, "m_nPrecission");
            this.m_nPrecission.Name = "m_nPrecission";
            this.m_nPrecission.ValueChanged += new System.EventHandler(this.m_nPrecission_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_sortedListBox
            // 
            this.m_sortedListBox.AllowEdit = true;
            this.m_sortedListBox.AllowSort = true;
            this.m_sortedListBox.AvaliableItemNames = null;
            this.m_sortedListBox.Caption = "Nuevos Campos";
            resources.ApplyResources(this.m_sortedListBox, "m_sortedListBox");
            this.m_sortedListBox.DynamicAvailableItemNames = true;
            this.m_sortedListBox.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_sortedListBox.Name = "m_sortedListBox";
            this.m_sortedListBox.SelectedIndex = -1;
            this.m_sortedListBox.SelectedObject = null;
            this.m_sortedListBox.SelectedIndexChanged += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evSelectedIndexChangedEvent(this.m_sortedListBox_SelectedIndexChanged);
            this.m_sortedListBox.ItemAdded += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evItemAddedEvent(this.m_sortedListBox_ItemAdded);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_sortedListBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_stFieldConfig);
            // 
            // cGPCFieldAdderPP
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "cGPCFieldAdderPP";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.m_nWidth)).EndInit();
            this.m_stFieldConfig.ResumeLayout(false);
            this.m_stFieldConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nPrecission)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="refObject">Referencia al programa GPC.</param>
        public cGPCFieldAdderPP(cGPCFieldAdder refObject)
        {
            // NewFields, IsDirty, UpdateData and HandleObject all work through this program
            // reference.
            m_refObject = refObject;
            m_currentField = null;
            // The controls are created here, so the setup below must come after it.
            InitializeComponent();

            // Incializa el combobox en tiempo de diseño.
            m_cbType.EnumType = typeof(LORVETEC.Graphics.GeomEngine.ePropertyTypes);

            // The order of these two items fixes the index mapping used by RefreshDialog and
            // m_cbBoolValue_SelectedIndexChanged.
            m_cbBoolValue.Items.Add(true.ToString());
            m_cbBoolValue.Items.Add(false.ToString());

            // The three value editors are stacked at one position so that showing only one of them
            // looks like a single field.
            m_nValue.Top = m_edValue.Top;

            m_cbBoolValue.Top = m_edValue.Top;

            // No field is selected yet, so only the text editor stays visible until RefreshDialog
            // chooses by type.
            m_nValue.Visible = false;
            m_cbBoolValue.Visible = false;
        }

        /// <summary>
        /// Ejecuta operaciones de destrucción.
        /// </summary>
        /// <param name="disposing">Indica que tiene que realizar las operaciones.</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Propiedades

        /// <summary>
        /// Propiedad propia de la definición de la página que accede a los
        /// los campos mediante la clase específica.
        /// </summary>
        private cGPCFieldAdder.cNewField[] NewFields
        {
            get
            {
                // The parameter starts null after cGPCFieldAdder.InitializeParameters, so callers
                // must handle a null array.
                return (cGPCFieldAdder.cNewField[])m_refObject.GetParameter("NewFields").Value;
            }
            set
            {
                m_refObject.GetParameter("NewFields").Value = value;
            }
        }

        #endregion

        #region IPropertyPage

        /// <summary>
        /// Obtiene el titulo de la página.
        /// </summary>
        /// <returns>El titulo.</returns>
        public override string GetTitle()
        {
            return ResourceHelper.GetString("Application.Description");
        }

        /// <summary>
        /// Indica si el contenido de la página es distinto al original o no.
        /// </summary>
        /// <returns>Si se ha modificado.</returns>
        public override bool IsDirty()
        {
            // Assumes a change unless the stored array and the list match entry for entry.
            bool bDirty = true;

            cGPCFieldAdder.cNewField[] newFields = NewFields;

            // A null parameter always counts as dirty, even when the list is empty.
            if ((NewFields != null) &&
                (newFields.Length == m_sortedListBox.ItemCount))
            {
                bDirty = false;
                cGPCFieldAdder.cNewField field = null;

                for (int i = 0; i < newFields.Length; i++)
                {
                    field = (cGPCFieldAdder.cNewField)m_sortedListBox.GetObjectAt(i);
                    // cNewField does not override Equals, so this compares references. The page
                    // counts as dirty when an entry was added, removed, replaced or moved.
                    if (!newFields[i].Equals(field))
                    {
                        bDirty = true;
                        break;
                    }
                }
            }

            return bDirty;
        }

        /// <summary>
        /// Inicializa el contenido de la página.
        /// </summary>
        public override void Initialize()
        {
            // Clearing the selection first makes the RefreshDialog call below disable the panel.
            m_currentField = null;

            if (m_refObject != null)
            {
                // Actualiza los campos disponibles.
                m_sortedListBox.Clear();

                cGPCFieldAdder.cNewField[] newFields = NewFields;

                if (newFields != null)
                {
                    for (int i = 0; i < newFields.Length; i++)
                    {
                        // Adds the parameter's own instance rather than a copy, so later edits in
                        // the panel change the objects already in the parameter array.
                        m_sortedListBox.AddItem(newFields[i], newFields[i].Name);
                    }
                }
            }

            RefreshDialog();
        }

        /// <summary>
        /// Actualiza los datos del objeto actual con los datos introducidos
        /// en los controles de la página.
        /// </summary>
        public override void UpdateData()
        {
            // Without a program reference there is nowhere to store the fields, and nothing is
            // written.
            if (m_refObject != null)
            {
                // Actualiza los campos disponibles.
                object[] items = m_sortedListBox.Items;
                // A new array, in the list's current order, which may have been sorted by the
                // user. DoProcess appends the fields to the output table in this order.
                cGPCFieldAdder.cNewField[] newFields = new cGPCFieldAdder.cNewField[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    newFields[i] = (cGPCFieldAdder.cNewField)items[i];
                }
                NewFields = newFields;
            }
        }

        /// <summary>
        /// Cancela la modificación de datos realizada por el usuario.
        /// </summary>
        public override void CancelData()
        {
        }

        /// <summary>
        /// Indica si la página es responsable o puede gestionar el objeto pasado por referencia.
        /// </summary>
        /// <param name="refObject">El objeto a comprobar.</param>
        /// <returns>Si puede gestionar la propiedad.</returns>
        public override bool HandleObject(object refObject)
        {
            // Reference comparison, so the page serves only the program instance it was built for.
            return m_refObject == refObject;
        }

        #endregion

        #region DIALOG HANDLERS

        /// <summary>
        /// Actualiza el contenido del panel de propiedades del campo.
        /// </summary>
        private void RefreshDialog()
        {
            if (m_currentField != null)
            {
                m_stFieldConfig.Enabled = true;

                // Setting these controls raises their change handlers, which write the same values
                // back into m_currentField. Setting the name also renames the selected list entry.
                m_edName.Text = m_currentField.Name;
                m_cbType.Value = (long)m_currentField.Type;
                m_nWidth.Value = m_currentField.Width;
                m_nPrecission.Value = m_currentField.Precission;

                if (m_currentField.Type == ePropertyTypes.String)
                {
                    m_nWidth.Enabled = true;
                    m_nPrecission.Enabled = false;
                    // Setting zero here goes through m_nPrecission_ValueChanged, so the field's
                    // Precission is also reset to 0.
                    m_nPrecission.Value = 0;

                    m_edValue.Enabled = true;
                    m_edValue.Visible = true;

                    m_nValue.Visible = false;
                    m_cbBoolValue.Visible = false;

                    m_edValue.Text = (m_currentField.DefaultValue != null) ? m_currentField.DefaultValue.ToString() : "";
                }
                else if (m_currentField.Type == ePropertyTypes.Integer)
                {
                    m_nWidth.Enabled = true;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;

                    m_edValue.Enabled = true;
                    m_edValue.Visible = false;

                    m_nValue.Visible = true;
                    m_cbBoolValue.Visible = false;

                    // Range and decimal places are set before Value, because NumericUpDown rejects
                    // a Value outside Minimum..Maximum.
                    m_nValue.Maximum = Convert.ToDecimal(Int32.MaxValue);
                    m_nValue.Minimum = Convert.ToDecimal(Int32.MinValue);
                    m_nValue.DecimalPlaces = 0;
                    // A null default shows as 0. This assignment raises m_nValue_ValueChanged,
                    // which stores the value back as an int.
                    m_nValue.Value = Convert.ToDecimal((m_currentField.DefaultValue != null) ? m_currentField.DefaultValue : 0);
                }
                else if (m_currentField.Type == ePropertyTypes.Double)
                {
                    m_nWidth.Enabled = true;
                    m_nPrecission.Enabled = true;

                    m_edValue.Enabled = true;
                    m_edValue.Visible = false;

                    m_nValue.Visible = true;
                    m_cbBoolValue.Visible = false;

                    m_nValue.Maximum = Decimal.MaxValue;
                    m_nValue.Minimum = Decimal.MinValue;
                    // Decimal places follow precision; for example, precision 4 shows a default of
                    // 0 as 0.0000.
                    m_nValue.DecimalPlaces = m_currentField.Precission;
                    m_nValue.Value = Convert.ToDecimal((m_currentField.DefaultValue != null) ? m_currentField.DefaultValue : 0);
                }
                else if (m_currentField.Type == ePropertyTypes.Boolean)
                {
                    m_nWidth.Enabled = false;
                    // Zeroing width and precision here also zeroes them on the field through the
                    // ValueChanged handlers.
                    m_nWidth.Value = 0;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;

                    m_edValue.Enabled = false;
                    m_nValue.Visible = false;
                    m_cbBoolValue.Visible = true;

                    bool bValue = false;

                    if (m_currentField.DefaultValue != null)
                    {
                        bValue = Convert.ToBoolean(m_currentField.DefaultValue);
                    }

                    // For example, a default of "False" converts to false and selects index 1.
                    m_cbBoolValue.SelectedIndex = bValue ? 0 : 1;
                }
                else
                {
                    // Types other than the four above get no default-value editor; all three value
                    // controls are hidden.
                    m_nWidth.Enabled = false;
                    m_nWidth.Value = 0;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;

                    m_edValue.Enabled = true;
                    m_edValue.Visible = false;

                    m_nValue.Visible = false;
                    m_cbBoolValue.Visible = false;

                    m_edValue.Text = "";
                }
            }
            else
            {
                // With m_currentField null, every handler's null guard ignores the control resets
                // below, so no field is changed.
                m_stFieldConfig.Enabled = false;

                m_edName.Text = "";
                m_cbType.Value = 0;
                m_nWidth.Value = 0;
                m_nPrecission.Value = 0;
            }
        }

        /// <summary>
        /// Handler al seleccionar un nuevo tipo de campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_cbType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Defaults reset only when the type really differs. A refresh that sets the same type
            // leaves the field's values alone.
            if ((m_currentField != null) && (m_currentField.Type != (ePropertyTypes)m_cbType.Value))
            {
                m_currentField.Type = (ePropertyTypes)m_cbType.Value;

                if (m_currentField.Type == ePropertyTypes.String)
                {
                    m_currentField.DefaultValue = "";
                    // Example: switching to String gives an empty default and width 20. Precision
                    // is then zeroed by RefreshDialog.
                    m_currentField.Width = 20;
                }
                else if (m_currentField.Type == ePropertyTypes.Integer)
                {
                    m_currentField.DefaultValue = 0;
                    m_currentField.Width = 32;
                }
                else if (m_currentField.Type == ePropertyTypes.Double)
                {
                    m_currentField.DefaultValue = 0.0;
                    m_currentField.Width = 32;
                    m_currentField.Precission = 4;
                }
                else if (m_currentField.Type == ePropertyTypes.Boolean)
                {
                    // Width and precision are not set here; RefreshDialog's Boolean branch sets
                    // both to 0.
                    m_currentField.DefaultValue = false;
                }
                else
                {
                    m_currentField.DefaultValue = null;
                }
            }

            // Runs on every selection change, so the panel and the visible value editor follow the
            // new type.
            RefreshDialog();
        }

        /// <summary>
        /// Handler al seleccionar un nuevo nombre de campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_edName_TextChanged(object sender, System.EventArgs e)
        {
            // SetItemText needs a valid selected index, so renaming waits until a list entry is
            // selected.
            if ((m_currentField != null) &&
                (m_sortedListBox.SelectedIndex != -1))
            {
                m_currentField.Name = m_edName.Text;
                m_sortedListBox.SetItemText(m_sortedListBox.SelectedIndex, m_currentField.Name);
            }
        }

        /// <summary>
        /// Handler al seleccionar un nuevo ancho de campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_nWidth_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_currentField != null)
            {
                m_currentField.Width = Convert.ToInt32(m_nWidth.Value);
            }
        }

        /// <summary>
        /// Handler al seleccionar una nueva precisión de campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_nPrecission_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_currentField != null)
            {
                // Stored for every type, but only a Double field's numeric editor shows decimal
                // places.
                m_currentField.Precission = Convert.ToInt32(m_nPrecission.Value);

                if (m_currentField.Type == ePropertyTypes.Double)
                {
                    m_nValue.DecimalPlaces = m_currentField.Precission;
                }
            }
        }

        /// <summary>
        /// Handler al seleccionar un nuevo valor por defecto del campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_edValue_TextChanged(object sender, System.EventArgs e)
        {
            // The text box also stays enabled for other types, but only a String field takes its
            // text as the default.
            if ((m_currentField != null) &&
                (m_currentField.Type == ePropertyTypes.String))
            {
                m_currentField.DefaultValue = m_edValue.Text;
            }
        }

        /// <summary>
        /// Handler al seleccionar un nuevo valor booleano por defecto del campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_cbBoolValue_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if ((m_currentField != null) &&
                (m_currentField.Type == ePropertyTypes.Boolean))
            {
                // Index 0 is the "True" item added first in the constructor.
                m_currentField.DefaultValue = (m_cbBoolValue.SelectedIndex == 0) ? true : false;
            }
        }

        /// <summary>
        /// Handler al seleccionar un nuevo valor por defecto del campo.
        /// </summary>
        /// <param name="sender">Objeto emisor.</param>
        /// <param name="e">parámetros.</param>
        private void m_nValue_ValueChanged(object sender, System.EventArgs e)
        {
            // Only Integer and Double fields use the numeric editor. The decimal value becomes an
            // int or a double to match the field type.
            if ((m_currentField != null) &&
                (m_currentField.Type == ePropertyTypes.Integer))
            {
                m_currentField.DefaultValue = Convert.ToInt32(m_nValue.Value);
            }
            else if ((m_currentField != null) &&
                (m_currentField.Type == ePropertyTypes.Double))
            {
                m_currentField.DefaultValue = Convert.ToDouble(m_nValue.Value);
            }
        }

        /// <summary>
        /// Cambio de campo seleccionado.
        /// </summary>
        /// <param name="newIndex"></param>
        private void m_sortedListBox_SelectedIndexChanged(object sender, int newIndex)
        {
            // Null when nothing is selected, which makes RefreshDialog disable the panel.
            m_currentField = (cGPCFieldAdder.cNewField)m_sortedListBox.SelectedObject;

            RefreshDialog();
        }

        /// <summary>
        /// Añadir un nuevo campo.
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <param name="itemName"></param>
        private void m_sortedListBox_ItemAdded(object sender, int itemIndex, string itemName)
        {
            // Comprueba si hay que añadirle el objeto.
            if (m_sortedListBox.GetObjectAt(itemIndex) == null)
            {
                // Añade un nuevo campo.
                m_currentField = new cGPCFieldAdder.cNewField("Nuevo",
                                                LORVETEC.Graphics.GeomEngine.ePropertyTypes.String,
                                                20, 0, "");
                // Items added without an object get a new String field with width 20 and an empty
                // default. Items that already carry an object keep it.
                m_sortedListBox.SetObjectAt(itemIndex, m_currentField, m_currentField.Name);
            }

            // Shows m_currentField, which is the new default field when one was just created here.
            RefreshDialog();
        }
        #endregion

    }
}
