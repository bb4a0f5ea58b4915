/*
 * Edits the default value of a new field in the field composer, while the embedded base editor
 * handles name, type and precision. Assigning CurrentObject stores the field, hands it to the base
 * editor and calls RefreshDialog. RefreshDialog shows at most one of three value controls (text
 * box, numeric spinner, true/false list), chosen by the field type, and loads the stored default
 * into it. Each control's change handler writes back only when the field type matches that
 * control. A type change from the base editor first resets the default to a neutral value for the
 * new type and then refreshes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;
using cGPCFieldComposer = LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms {
    /// <summary>
    /// Editor del campo seleccionado
    /// </summary>
    class cNewFieldEditor : cGPCFieldComposer.IFieldEditor {

        private System.ComponentModel.IContainer components;
        private GroupBox m_stFieldConfig;
        /// <summary>
        /// Propiedad que guarda el campo que se está editando
        /// </summary>
        private cGPCFieldComposer.cNewField m_currentField = null;
        private NumericUpDown m_nValue;
        private System.Windows.Forms.ComboBox m_cbBoolValue;
        private System.Windows.Forms.TextBox m_edValue;
        private LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor m_baseEditor;
        private GroupBox groupBox1;

        /// <summary>
        /// Disposes the components container only when called with disposing true and the container
        /// exists, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designe

        /// <summary>
        /// The outer group holds the base editor at the top and a "default value" group below it.
        /// The three value controls are laid out on separate rows here; the constructor later moves
        /// them onto one row.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_edValue = new System.Windows.Forms.TextBox();
            this.m_cbBoolValue = new System.Windows.Forms.ComboBox();
            this.m_nValue = new System.Windows.Forms.NumericUpDown();
            this.m_baseEditor = new LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor();
            this.m_stFieldConfig.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nValue)).BeginInit();
            this.SuspendLayout();
            // 
            // m_stFieldConfig
            // 
            this.m_stFieldConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stFieldConfig.Controls.Add(this.groupBox1);
            this.m_stFieldConfig.Controls.Add(this.m_baseEditor);
            this.m_stFieldConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stFieldConfig.Location = new System.Drawing.Point(0, 0);
            this.m_stFieldConfig.Name = "m_stFieldConfig";
            this.m_stFieldConfig.Size = new System.Drawing.Size(280, 270);
            this.m_stFieldConfig.TabIndex = 4;
            this.m_stFieldConfig.TabStop = false;
            this.m_stFieldConfig.Text = "Campo Nuevo";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.m_edValue);
            this.groupBox1.Controls.Add(this.m_cbBoolValue);
            this.groupBox1.Controls.Add(this.m_nValue);
            this.groupBox1.Location = new System.Drawing.Point(9, 163);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(265, 101);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Valor por defecto";
            // 
            // m_edValue
            // 
            this.m_edValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edValue.Location = new System.Drawing.Point(6, 19);
            this.m_edValue.Name = "m_edValue";
            this.m_edValue.Size = new System.Drawing.Size(253, 20);
            this.m_edValue.TabIndex = 5;
            this.m_edValue.TextChanged += new System.EventHandler(this.m_edValue_TextChanged);
            // 
            // m_cbBoolValue
            // 
            this.m_cbBoolValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cbBoolValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbBoolValue.FormattingEnabled = true;
            this.m_cbBoolValue.Location = new System.Drawing.Point(6, 45);
            this.m_cbBoolValue.Name = "m_cbBoolValue";
            this.m_cbBoolValue.Size = new System.Drawing.Size(253, 21);
            this.m_cbBoolValue.TabIndex = 6;
            this.m_cbBoolValue.SelectedIndexChanged += new System.EventHandler(this.m_cbBoolValue_SelectedIndexChanged);
            // 
            // m_nValue
            // 
            this.m_nValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nValue.Location = new System.Drawing.Point(6, 72);
            this.m_nValue.Name = "m_nValue";
            this.m_nValue.Size = new System.Drawing.Size(253, 20);
            this.m_nValue.TabIndex = 7;
            this.m_nValue.ValueChanged += new System.EventHandler(this.m_nValue_ValueChanged);
            // 
            // m_baseEditor
            // 
            this.m_baseEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_baseEditor.AutoScroll = true;
            this.m_baseEditor.AutoScrollMinSize = new System.Drawing.Size(250, 125);
            this.m_baseEditor.CurrentObject = null;
            this.m_baseEditor.GPCProgram = null;
            this.m_baseEditor.Location = new System.Drawing.Point(9, 19);
            this.m_baseEditor.Name = "m_baseEditor";
            this.m_baseEditor.Size = new System.Drawing.Size(265, 138);
            this.m_baseEditor.TabIndex = 8;
            this.m_baseEditor.TypeChanged += new System.EventHandler(this.m_baseEditor_TypeChanged);
            this.m_baseEditor.PrecissionChanged += new System.EventHandler(this.m_baseEditor_PrecissionChanged);
            this.m_baseEditor.NameChanged += new System.EventHandler(this.m_baseEditor_NameChanged);
            // 
            // cNewFieldEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(270, 270);
            this.Controls.Add(this.m_stFieldConfig);
            this.Name = "cNewFieldEditor";
            this.Size = new System.Drawing.Size(280, 270);
            this.m_stFieldConfig.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nValue)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public cNewFieldEditor()
        {
            InitializeComponent();
            // The order matters: index 0 means true and index 1 means false, and both the bool
            // handler and RefreshDialog rely on it.
            m_cbBoolValue.Items.Add(ResourceHelper.GetString("True"));
            m_cbBoolValue.Items.Add(ResourceHelper.GetString("False"));
            // The value controls share one position because RefreshDialog shows only the one that
            // matches the field type.
            m_nValue.Top = m_edValue.Top;
            m_cbBoolValue.Top = m_edValue.Top;
            m_nValue.Visible = false;
            m_cbBoolValue.Visible = false;
        }

        /// <summary>
        /// Propiedad que establece la definición del campo actual.
        /// </summary>
        public override cGPCFieldComposer.IFieldDefinition CurrentObject
        {
            get
            {
                return m_currentField;
            }
            set
            {
                // Reassigning the same field does nothing, so the dialog is not reloaded from it.
                if (m_currentField != value)
                {
                    // A null value passes the cast and disables the dialog in RefreshDialog. A
                    // non-null definition of another class throws InvalidCastException.
                    m_currentField = (cGPCFieldComposer.cNewField)value;
                    m_baseEditor.CurrentObject = value;
                    RefreshDialog();
                }
            }
        }

        #region Eventos controles
        /// <summary>
        /// Evento producido al cambiar el valor por defecto del campo cuando el valor es
        /// de tipo string
        /// </summary>
        private void m_edValue_TextChanged(object sender, EventArgs e)
        {
            // The type check stops a hidden control from overwriting a default that belongs to
            // another type.
            if (m_currentField != null && m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.String)
            {
                m_currentField.DefaultValue = m_edValue.Text;
            }
        }
        /// <summary>
        /// Evento producido al cambiar el valor por defecto del campo cuando el valor es
        /// de tipo booleano
        /// </summary>
        private void m_cbBoolValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_currentField != null && m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Boolean)
            {
                // Index 0 gives true; index 1, or -1 with nothing selected, gives false.
                m_currentField.DefaultValue = (m_cbBoolValue.SelectedIndex == 0) ? true : false;
            }
        }

        /// <summary>
        /// Evento producido al cambiar el valor por defecto del campo cuando el valor es
        /// de tipo numérico
        /// </summary>
        private void m_nValue_ValueChanged(object sender, EventArgs e)
        {
            if (m_currentField != null && m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Integer)
            {
                // Convert.ToInt32 rounds the decimal to the nearest integer, with halves going to
                // the even number, so 2.5 gives 2.
                m_currentField.DefaultValue = Convert.ToInt32(m_nValue.Value);
            }
            else if (m_currentField != null && m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Double)
            {
                m_currentField.DefaultValue = Convert.ToDouble(m_nValue.Value);
            }
        }
        #endregion

        #region Eventos del cBaseFieldEditor
        /// <summary>
        /// Evento producido al cambiar el tipo de campo, lo que obliga a
        /// cambiar el valor por defecto por defecto
        /// </summary>
        private void m_baseEditor_TypeChanged(object sender, EventArgs e)
        {
            // RefreshDialog still runs with no field, which disables the configuration group.
            if (m_currentField != null)
            {
                // The old default may not convert to the new type. For example, "abc" kept after
                // switching to Integer would make Convert.ToDecimal in RefreshDialog throw
                // FormatException.
                if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.String)
                {
                    m_currentField.DefaultValue = "";
                }
                else if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Integer)
                {
                    m_currentField.DefaultValue = 0;
                }
                else if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Double)
                {
                    m_currentField.DefaultValue = 0.0;
                }
                else if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Boolean)
                {
                    m_currentField.DefaultValue = false;
                }
                else
                {
                    // Other types get no default, and RefreshDialog shows no value control for
                    // them.
                    m_currentField.DefaultValue = null;
                }
            }
            RefreshDialog();
        }
        /// <summary>
        /// Evento producido al cambiar el nombre del campo
        /// </summary>
        private void m_baseEditor_NameChanged(object sender, EventArgs e)
        {
            // Relays the name change through FireNameChanged; the default value is left untouched.
            FireNameChanged();
        }

        /// <summary>
        /// Evento producido al cambiar la precisión del campo
        /// </summary>
        private void m_baseEditor_PrecissionChanged(object sender, EventArgs e)
        {
            if (m_currentField != null)
            {
                // Only the spinner's display changes here; the stored default is not rounded to
                // the new precision.
                m_nValue.DecimalPlaces = m_currentField.Precission;
            }

        }

        #endregion

        /// <summary>
        /// Syncs the controls with m_currentField. Setting Text, Value or SelectedIndex here can
        /// raise the matching change handler, which writes the shown value back to the field in
        /// that control's type.
        /// </summary>
        private void RefreshDialog()
        {
            if (m_currentField != null)
            {
                m_stFieldConfig.Enabled = true;
                
                if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.String)
                {
                    m_edValue.Enabled = true;
                    m_edValue.Visible = true;
                    m_nValue.Visible = false;
                    m_cbBoolValue.Visible = false;
                    m_edValue.Text = (m_currentField.DefaultValue != null) ? m_currentField.DefaultValue.ToString() : "";
                }
                else if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Integer)
                {
                    m_edValue.Enabled = true;
                    m_edValue.Visible = false;
                    m_nValue.Visible = true;
                    m_cbBoolValue.Visible = false;
                    // The limits are set before Value because NumericUpDown rejects a Value
                    // outside Minimum..Maximum. With its default range of 0 to 100, a default of
                    // 250 or -5 would throw.
                    m_nValue.Maximum = Convert.ToDecimal(Int32.MaxValue);
                    m_nValue.Minimum = Convert.ToDecimal(Int32.MinValue);
                    m_nValue.DecimalPlaces = 0;
                    // A null default shows as 0.
                    m_nValue.Value = Convert.ToDecimal((m_currentField.DefaultValue != null) ? m_currentField.DefaultValue : 0);
                }
                else if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Double)
                {
                    m_edValue.Enabled = true;
                    m_edValue.Visible = false;
                    m_nValue.Visible = true;
                    m_cbBoolValue.Visible = false;
                    m_nValue.Maximum = Decimal.MaxValue;
                    m_nValue.Minimum = Decimal.MinValue;
                    // The precision sets the decimal places shown; with a precision of 3, a
                    // default of 1.25 displays as 1.250.
                    m_nValue.DecimalPlaces = m_currentField.Precission;
                    m_nValue.Value = Convert.ToDecimal((m_currentField.DefaultValue != null) ? m_currentField.DefaultValue : 0);
                }
                else if (m_currentField.Type == LORVETEC.Graphics.GeomEngine.ePropertyTypes.Boolean)
                {
                    // The text box is both disabled and hidden, so only the true/false list can
                    // change a boolean default.
                    m_edValue.Enabled = false;
                    m_edValue.Visible = false;
                    m_nValue.Visible = false;
                    m_cbBoolValue.Visible = true;
                    bool bDefaultValue = false;
                    if ( m_currentField.DefaultValue != null)
                    {
                        // Convert.ToBoolean accepts a bool or a string such as "True"; a default
                        // that cannot be converted throws here.
                        bDefaultValue = Convert.ToBoolean( m_currentField.DefaultValue);
                    }
                    // Selects "True" at index 0 or "False" at index 1.
                    m_cbBoolValue.SelectedIndex = (bDefaultValue)?0: 1;
                }
                else
                {
                    // Clearing the text raises TextChanged, but the String type check in that
                    // handler keeps it from touching the field.
                    m_edValue.Enabled = true;
                    m_edValue.Visible = false;
                    m_nValue.Visible = false;
                    m_cbBoolValue.Visible = false;
                    m_edValue.Text = "";
                }
            }
            else
            {
                // With no field, the whole configuration group is disabled and the old values stay
                // on screen.
                m_stFieldConfig.Enabled = false;
            }
        }
    }
}
