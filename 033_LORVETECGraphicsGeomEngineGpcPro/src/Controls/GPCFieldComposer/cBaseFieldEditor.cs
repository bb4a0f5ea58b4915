/*
 * Edits a field definition's name, type, width and precision, writing each control change straight
 * back into the current field. Assigning CurrentObject loads the field into the controls through
 * RefreshDialog. Setting a control value raises its change handler, so loading also flows back
 * into the field, and any values RefreshDialog forces to zero are stored in the field too. The
 * m_bSettingObject flag is set only during that assignment and keeps TypeChanged from firing while
 * a field is loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer
{
    public partial class cBaseFieldEditor : cGPCFieldComposer.IFieldEditor
    {
        public cBaseFieldEditor() : base()
        {
            InitializeComponent();

            // The type combo lists ePropertyTypes values. RefreshDialog and the type handler
            // convert between its long Value and the field's Type through integer casts.
            m_cbType.EnumType = typeof(ePropertyTypes);
        }

        public override cGPCFieldComposer.IFieldDefinition CurrentObject
        {
            get
            {
                return m_currentField;
            }
            set
            {
                // Set before RefreshDialog so the type handler, which the refresh triggers, does
                // not raise TypeChanged. The refresh still runs when the same field is assigned
                // again.
                m_bSettingObject = true;
                if(m_currentField != value)
                {
                    m_currentField = value;
                }
                RefreshDialog();
                m_bSettingObject = false;
            }
        }

        public event EventHandler TypeChanged = null;
        public event EventHandler PrecissionChanged = null;

        public TextBox NameEditor
        {
            get
            {
                return m_edName;
            }
        }

        public LORVETEC.Utils.GUI.CommonControls.cEnumComboBox TypeCombo
        {
            get
            {
                return m_cbType;
            }

        }
        public NumericUpDown WidthEditor
        {
            get
            {
                return m_nWidth;
            }
        }
        public NumericUpDown PrecissionEditor
        {
            get
            {
                return m_nPrecission;
            }
        }


        private cGPCFieldComposer.IFieldDefinition m_currentField = null;
        private bool m_bSettingObject = false;

        /// <summary>
        /// After storing the new type, refreshes so the width and precision controls match it. For
        /// example, switching a Double field with precision 3 to Integer disables precision and
        /// sets it to 0; that control's handler then writes Precission = 0 and raises
        /// PrecissionChanged.
        /// </summary>
        private void m_cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_currentField != null)
            {
                if ((int)m_currentField.Type != (int)m_cbType.Value)
                {
                    m_currentField.Type = (ePropertyTypes)(int)m_cbType.Value;
                }
                if(m_bSettingObject == false && this.TypeChanged != null)
                {
                    this.TypeChanged(this, null);
                }
            }

            RefreshDialog();
        }

        /// <summary>
        /// Runs on every keystroke and also when RefreshDialog loads or clears the name.
        /// FireNameChanged is called even when there is no current field.
        /// </summary>
        private void m_edName_TextChanged(object sender, EventArgs e)
        {
            if (m_currentField != null)
            {
                m_currentField.Name = m_edName.Text;
            }
            FireNameChanged();
        }

        private void m_nWidth_ValueChanged(object sender, EventArgs e)
        {
            if (m_currentField != null)
            {
                m_currentField.Width = Convert.ToInt32(m_nWidth.Value);
            }
        }

        private void m_nPrecission_ValueChanged(object sender, EventArgs e)
        {
            if (m_currentField != null)
            {
                m_currentField.Precission = Convert.ToInt32(m_nPrecission.Value);
                // Unlike TypeChanged, this is not gated by m_bSettingObject, so it also fires when
                // loading a field changes the precision control.
                if (this.PrecissionChanged != null)
                {
                    this.PrecissionChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Shows the current field, or an empty, disabled group when there is none. Width and
        /// precision go into NumericUpDown controls with a range of 0 to 1000, so a stored value
        /// outside that range makes the Value setter throw.
        /// </summary>
        private void RefreshDialog()
        {
            if (m_currentField != null)
            {
                m_stFieldConfig.Enabled = true;

                m_edName.Text = m_currentField.Name;
                m_cbType.Value = (long)m_currentField.Type;
                m_nWidth.Value = m_currentField.Width;
                m_nPrecission.Value = m_currentField.Precission;

                // Only Double keeps an editable precision. String and Integer keep an editable
                // width, while Geometry and any other type get neither, and the zeroed controls
                // push 0 back into the field through their handlers.
                if (m_currentField.Type == ePropertyTypes.String)
                {
                    m_nWidth.Enabled = true;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;
                }
                else if (m_currentField.Type == ePropertyTypes.Integer)
                {
                    m_nWidth.Enabled = true;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;
                }
                else if (m_currentField.Type == ePropertyTypes.Double)
                {
                    m_nWidth.Enabled = true;
                    m_nPrecission.Enabled = true;
                }
                else if (m_currentField.Type == ePropertyTypes.Geometry)
                {
                    m_nWidth.Enabled = false;
                    m_nWidth.Value = 0;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;
                }
                else
                {
                    m_nWidth.Enabled = false;
                    m_nWidth.Value = 0;
                    m_nPrecission.Enabled = false;
                    m_nPrecission.Value = 0;
                }
            }
            else
            {
                // With no field, the handlers skip their writes, so these resets change only the
                // controls.
                m_stFieldConfig.Enabled = false;
                m_edName.Text = "";
                m_cbType.Value = 0;
                m_nWidth.Value = 0;
                m_nPrecission.Value = 0;
            }
        }
    }
}
