/*
 * A WinForms panel for editing a calculated field made from an expression. Assigning CurrentObject
 * stores the field, passes it to the embedded base editor (which handles the name, type and
 * precision events), and then reloads the panel. Typing in the multiline text box writes straight
 * into the field's Expression. The formula button instead edits it in a builder dialog, and name
 * changes from the base editor are passed on through FireNameChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// -----------------------------------------------------------------------------
	/// <summary>
	/// Editor de campos calculados.
	/// </summary>
	/// -----------------------------------------------------------------------------
    internal class cExpressionFieldEditor : cGPCFieldComposer.IFieldEditor
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox m_stFieldConfig;
        private System.Windows.Forms.TextBox m_edExpression;
        private LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor m_baseEditor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btExpression;
        private System.Windows.Forms.Label m_stHelp;

        /// <summary>
        /// The field being edited. When it is null, RefreshDialog disables the whole configuration
        /// group.
        /// </summary>
        private cGPCFieldComposer.cExpressionField m_currentField;

        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            this.m_stFieldConfig = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btExpression = new System.Windows.Forms.Button();
            this.m_edExpression = new System.Windows.Forms.TextBox();
            this.m_baseEditor = new LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor();
            this.m_stHelp = new System.Windows.Forms.Label();
            this.m_stFieldConfig.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stFieldConfig
            // 
            this.m_stFieldConfig.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.m_stFieldConfig.Controls.Add(this.groupBox1);
            this.m_stFieldConfig.Controls.Add(this.m_baseEditor);
            this.m_stFieldConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stFieldConfig.Location = new System.Drawing.Point(0, 0);
            this.m_stFieldConfig.Name = "m_stFieldConfig";
            this.m_stFieldConfig.Size = new System.Drawing.Size(469, 356);
            this.m_stFieldConfig.TabIndex = 4;
            this.m_stFieldConfig.TabStop = false;
            this.m_stFieldConfig.Text = "Campo Calculado";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.m_stHelp);
            this.groupBox1.Controls.Add(this.m_btExpression);
            this.groupBox1.Controls.Add(this.m_edExpression);
            this.groupBox1.Location = new System.Drawing.Point(9, 163);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(454, 185);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Expresión";
            // 
            // m_btExpression
            // 
            this.m_btExpression.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.m_btExpression.Image = global::TcGpcFieldComposer.Properties.Resources.Formula;
            this.m_btExpression.Location = new System.Drawing.Point(423, 19);
            this.m_btExpression.Name = "m_btExpression";
            this.m_btExpression.Size = new System.Drawing.Size(25, 25);
            this.m_btExpression.TabIndex = 6;
            this.m_btExpression.UseVisualStyleBackColor = true;
            this.m_btExpression.Click += new System.EventHandler(this.m_btExpression_Click);
            // 
            // m_edExpression
            // 
            this.m_edExpression.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.m_edExpression.Location = new System.Drawing.Point(6, 19);
            this.m_edExpression.Multiline = true;
            this.m_edExpression.Name = "m_edExpression";
            this.m_edExpression.Size = new System.Drawing.Size(411, 89);
            this.m_edExpression.TabIndex = 5;
            this.m_edExpression.TextChanged += new System.EventHandler(this.m_edExpression_TextChanged);
            // 
            // m_baseEditor
            // 
            this.m_baseEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.m_baseEditor.AutoScroll = true;
            this.m_baseEditor.AutoScrollMinSize = new System.Drawing.Size(250, 125);
            this.m_baseEditor.CurrentObject = null;
            this.m_baseEditor.GPCProgram = null;
            this.m_baseEditor.Location = new System.Drawing.Point(9, 19);
            this.m_baseEditor.Name = "m_baseEditor";
            this.m_baseEditor.Size = new System.Drawing.Size(454, 138);
            this.m_baseEditor.TabIndex = 8;
            this.m_baseEditor.TypeChanged += new System.EventHandler(this.m_baseEditor_TypeChanged);
            this.m_baseEditor.PrecissionChanged += new System.EventHandler(this.m_baseEditor_PrecissionChanged);
            this.m_baseEditor.NameChanged += new System.EventHandler(this.m_baseEditor_NameChanged);
            // 
            // m_stHelp
            // 
            this.m_stHelp.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.m_stHelp.ForeColor = System.Drawing.Color.Blue;
            this.m_stHelp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_stHelp.Location = new System.Drawing.Point(6, 111);
            this.m_stHelp.Name = "m_stHelp";
            this.m_stHelp.Size = new System.Drawing.Size(442, 71);
            this.m_stHelp.TabIndex = 7;
            this.m_stHelp.Text = "NOTA : Los campos aquí referidos pertenecen a la fuente antes de ser modificada.\r" +
                "\nEs decir, no se podrá utilizar un campo nuevo o modificado en este módulo en la" +
                " expresión definida.";
            this.m_stHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cExpressionFieldEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(270, 360);
            this.Controls.Add(this.m_stFieldConfig);
            this.Name = "cExpressionFieldEditor";
            this.Size = new System.Drawing.Size(472, 388);
            this.m_stFieldConfig.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public cExpressionFieldEditor()
        {
            InitializeComponent();
        }


        // IFieldEditor implementation
        public override cGPCFieldComposer.IFieldDefinition CurrentObject
        {
            get { return (m_currentField); }
            set
            {
                // Assigning the same instance again skips the cast, the base editor update and the
                // reload.
                if (m_currentField != value)
                {
                    // A null value passes this cast, but any other type that is not a
                    // cExpressionField throws InvalidCastException before the base editor is
                    // touched.
                    m_currentField = (cGPCFieldComposer.cExpressionField)value;
                    m_baseEditor.CurrentObject = value;
                    RefreshDialog();
                }
            }//Set
        }//CurrentObject

        #region Handler

        /// <summary>
        /// Every keystroke updates the field right away, so there is no separate commit step.
        /// </summary>
        private void m_edExpression_TextChanged(object sender, System.EventArgs e)
        {
            if (m_currentField != null)
            {
                m_currentField.Expression = this.m_edExpression.Text;
            }
        }

        private void m_btExpression_Click(object sender, System.EventArgs e)
        {
            // The builder is given the field list from the program's root node table, along with
            // the field's current expression and its custom function names, prototypes and
            // descriptions.
            cFieldsDef fields = GPCProgram.GetRootNodeTableDef();
            cGeoXPRBuilderDlg dlg = new cGeoXPRBuilderDlg("", fields, m_currentField.Expression, m_currentField.CustomFunctionsNames, m_currentField.CustomFunctionsPrototypes, m_currentField.CustomFunctionsDescriptions);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_currentField.Expression = dlg.Expression;
            }
            // This runs even after Cancel, and it reloads the text box from the field.
            RefreshDialog();
        }

        private void m_baseEditor_TypeChanged(object sender, System.EventArgs e)
        {
            RefreshDialog();
        }

        private void m_baseEditor_NameChanged(object sender, System.EventArgs e)
        {
            // Name changes from the base editor are forwarded to this editor's own listeners.
            FireNameChanged();
        }

        private void m_baseEditor_PrecissionChanged(object sender, System.EventArgs e)
        {
        }
  
        #endregion

        #region Internal members

        /// <summary>
        /// Disabling the group also disables the nested button and text box, so their handlers can
        /// only run while a field is set. Setting Text raises TextChanged, which writes the same
        /// expression back into the field.
        /// </summary>
        private void RefreshDialog()
        {
            if (m_currentField != null)
            {
                m_stFieldConfig.Enabled = true;
                m_edExpression.Text = m_currentField.Expression;
            }
            else
            {
                m_stFieldConfig.Enabled = false;
            }
        }

        #endregion
    }
}
