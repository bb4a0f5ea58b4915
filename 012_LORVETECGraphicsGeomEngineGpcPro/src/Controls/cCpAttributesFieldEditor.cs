/*
 * Edits a cCpAttributesField. A base editor handles the name, type and width, and three drop-down
 * lists choose the version, the assignation type and the field. Each list is filled from the
 * field's data for the choice made in the list above it. Setting CurrentObject fills the version
 * list, and then FillTypes and FillFields fill the lists below it. Each selection handler writes
 * its list's choice back to the field as a string. When the user changes a choice, the handler
 * also refills the lists below it. m_bSettingObject stops those refills while CurrentObject runs
 * its own cascade.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.FieldComposer.CPFields.Controls
{
    /// <summary>
    /// Editor del campo de asignación de Concentración Parcelaria: nombre, tipo y ancho del campo
    /// (editor base del compositor) más la versión de atributos, el tipo de asignación y el campo
    /// de la tabla de atributos que se extrae.
    /// </summary>
    public class cCpAttributesFieldEditor : cGPCFieldComposer.IFieldEditor
    {
        /// <summary>
        /// Null when CurrentObject is given something that is not a cCpAttributesField; the
        /// selection handlers then do nothing.
        /// </summary>
        private cCpAttributesField m_currentField = null;
        /// <summary>
        /// True only while the CurrentObject setter runs, so handlers fired by its SelectName calls
        /// store the choice but leave the refilling to the setter.
        /// </summary>
        private bool m_bSettingObject = false;
        private cBaseFieldEditor m_baseEditor;
        private ComboBox m_cbVersion;
        private ComboBox m_cbType;
        private ComboBox m_cbField;

        public cCpAttributesFieldEditor()
        {
            m_baseEditor = new cBaseFieldEditor();
            m_baseEditor.Dock = DockStyle.Fill;
            m_baseEditor.NameChanged += new EventHandler(m_baseEditor_NameChanged);
            GroupBox oGroup = new GroupBox();
            oGroup.Text = "Tabla de atributos";
            oGroup.Dock = DockStyle.Top;
            oGroup.Height = 100;
            // Rows sit 27 pixels apart (16, 43, 70) inside the 100-pixel group.
            m_cbVersion = AddCombo(oGroup, "Versión:", 16);
            m_cbType = AddCombo(oGroup, "Tipo:", 43);
            m_cbField = AddCombo(oGroup, "Campo:", 70);
            m_cbVersion.SelectedIndexChanged += new EventHandler(m_cbVersion_SelectedIndexChanged);
            m_cbType.SelectedIndexChanged += new EventHandler(m_cbType_SelectedIndexChanged);
            m_cbField.SelectedIndexChanged += new EventHandler(m_cbField_SelectedIndexChanged);
            // WinForms docks later-added controls first, so the group takes the top 100 pixels and
            // the Fill editor gets the rest.
            Controls.Add(m_baseEditor);
            Controls.Add(oGroup);
            Size = new System.Drawing.Size(280, 240);
        }

        private static ComboBox AddCombo(GroupBox oGroup, string sLabel, int y)
        {
            Label oLabel = new Label();
            oLabel.Text = sLabel;
            oLabel.SetBounds(6, y + 3, 60, 20);
            ComboBox oCombo = new ComboBox();
            // DropDownList lets the user pick only listed entries, so SelectedItem is always one
            // of the name strings added here.
            oCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            oCombo.SetBounds(70, y, 200, 21);
            oGroup.Controls.Add(oLabel);
            oGroup.Controls.Add(oCombo);
            return oCombo;
        }

        public override cGPCFieldComposer.IFieldDefinition CurrentObject
        {
            get { return m_currentField; }
            set
            {
                m_bSettingObject = true;
                m_currentField = value as cCpAttributesField;
                // The base editor gets the raw value, even when it is not a cCpAttributesField.
                m_baseEditor.CurrentObject = value;
                m_cbVersion.Items.Clear();
                if (m_currentField != null)
                {
                    // The automatic version's name is always the first entry, ahead of the field's
                    // own versions.
                    m_cbVersion.Items.Add(new cCpAttributesField.cAutoVersionInfo().Name);
                    foreach (cCpAttributesField.cVersionInfo oVersion in m_currentField.Versions)
                        m_cbVersion.Items.Add(oVersion.Name);
                    // If the stored name is missing, entry 0 is selected and its handler writes
                    // that name back into the field, so loading can change VersionName.
                    SelectName(m_cbVersion, m_currentField.VersionName);
                    // Called here because the version handler skips FillTypes while
                    // m_bSettingObject is true.
                    FillTypes();
                }
                m_bSettingObject = false;
            }
        }

        public override cGPCFieldComposer GPCProgram
        {
            get { return base.GPCProgram; }
            set
            {
                base.GPCProgram = value;
                m_baseEditor.GPCProgram = value;
            }
        }

        /// <summary>Selecciona sName en la lista, o la primera entrada si no está.</summary>
        private static void SelectName(ComboBox oCombo, string sName)
        {
            // For example, "B" in ["auto", "A", "B"] selects 2. A missing name selects 0. An empty
            // list stays at -1.
            int index = oCombo.Items.IndexOf(sName);
            oCombo.SelectedIndex = (index < 0 && oCombo.Items.Count > 0 ? 0 : index);
        }

        /// <summary>
        /// Lists the all-types entry, then the type names for the field's current VersionName,
        /// which the version handler has already set. Repeated names are added once.
        /// </summary>
        private void FillTypes()
        {
            m_cbType.Items.Clear();
            m_cbType.Items.Add(new cCpAttributesField.cAllTypes().Name);
            foreach (cCpAttributesField.cAssignationType oType in m_currentField.GetAssignationTypes(m_currentField.VersionName))
                if (!m_cbType.Items.Contains(oType.Name))
                    m_cbType.Items.Add(oType.Name);
            SelectName(m_cbType, m_currentField.AssignationTypeName);
            FillFields();
        }

        private void FillFields()
        {
            m_cbField.Items.Clear();
            // Field names for the current version and assignation type, without repeats. If there
            // are none, nothing is selected and FieldName keeps its old value.
            foreach (cCpAttributesField.cFieldInfo oField in m_currentField.GetFields(m_currentField.VersionName, m_currentField.AssignationTypeName))
                if (!m_cbField.Items.Contains(oField.Name))
                    m_cbField.Items.Add(oField.Name);
            SelectName(m_cbField, m_currentField.FieldName);
        }

        private void m_cbVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null SelectedItem happens while the list is cleared; returning keeps the field's
            // name unchanged.
            if (m_currentField == null || m_cbVersion.SelectedItem == null) return;
            m_currentField.VersionName = (string)m_cbVersion.SelectedItem;
            if (!m_bSettingObject) FillTypes();
        }

        private void m_cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_currentField == null || m_cbType.SelectedItem == null) return;
            m_currentField.AssignationTypeName = (string)m_cbType.SelectedItem;
            if (!m_bSettingObject) FillFields();
        }

        private void m_cbField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_currentField == null || m_cbField.SelectedItem == null) return;
            m_currentField.FieldName = (string)m_cbField.SelectedItem;
        }

        private void m_baseEditor_NameChanged(object sender, EventArgs e)
        {
            FireNameChanged();
        }
    }
}
