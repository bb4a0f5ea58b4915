/*
 * Edits a spatial-search field definition: the user picks a GIS source, one of its fields, a
 * spatial search mode and an optional SQL filter, and each change is written straight into the
 * current cSpatialField. Assigning CurrentObject fills the controls from the field while
 * m_bSettingObject is true, and the change handlers return early under that flag or with no field,
 * so control events raised during loading do not write values back. Choosing a source reloads the
 * field list from that source's table definition through GPCProgram. RefreshDialog then enables
 * the panels.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.CodeDom;
using cc = LORVETEC.Data;
using Properties = TcGpcFieldComposer.Properties;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    internal partial class cSpatialFieldEditor : cGPCFieldComposer.IFieldEditor
    {
        public cSpatialFieldEditor()
        {
            InitializeComponent();
            m_cbField.DisplayMember= "FieldName";
            m_cbField.Sorted = true;
            // m_stSpatialSearchHelp and m_stSpatialSearchPic are bound to m_cbSpatialSearchMode
            // through their EnumComboBox property in the designer, so these three arrays list the
            // modes in the same order and a new mode needs an entry in each.
            m_cbSpatialSearchMode.ItemsTexts = new string[]{
                                                       cc.ResourceHelper.GetString("Crosses"),
                                                       cc.ResourceHelper.GetString("Overlaps"),
                                                       cc.ResourceHelper.GetString("Contains"),
                                                       cc.ResourceHelper.GetString("Within"),
                                                       cc.ResourceHelper.GetString("Touches"),
                                                       cc.ResourceHelper.GetString("WithinCentroid")                                                       
                                                       };
            m_stSpatialSearchHelp.Texts = new string[] {
                                                       cc.ResourceHelper.GetString("Crosses.Help"),
                                                       cc.ResourceHelper.GetString("Overlaps.Help"),
                                                       cc.ResourceHelper.GetString("Contains.Help"),
                                                       cc.ResourceHelper.GetString("Within.Help"),
                                                       cc.ResourceHelper.GetString("Touches.Help"),       
                                                       cc.ResourceHelper.GetString("WithinCentroid.Help")                                                
                                                       };
            m_stSpatialSearchPic.Images = new Image[] {Properties.Resources.Crosses,
                                                       Properties.Resources.Overlaps,
                                                       Properties.Resources.Contains,
                                                       Properties.Resources.Within, 
                                                       Properties.Resources.Touches,                                           
                                                       Properties.Resources.WithinCentroid
                                                       };
            m_cbSpatialSearchMode.EnumType = typeof(cGPCFieldComposer.cSpatialField.eSearchingModesEx);
        }

        private cGPCFieldComposer.cSpatialField m_currentField = null;
        public override cGPCFieldComposer.IFieldDefinition CurrentObject
        {
            get
            {
                return(m_currentField);
            }
            set
            {
                // Raised before any control is touched, so the SourceChanged, TextUpdate,
                // SelectionChanged and TextChanged events fired by the assignments below are
                // ignored by the handlers.
                m_bSettingObject= true;
                if (m_currentField != value)
                {
                    m_currentField = ((cGPCFieldComposer.cSpatialField)value);
                    // The source must be set before LoadGisFileFields, which reads the field list
                    // from the chooser, and the combo text is set only after the items exist.
                    m_gfcInput.Source = m_currentField.GisFileName;
                    LoadGisFileFields();
                    m_cbField.Text= m_currentField.GisFileField;
                    m_baseEditor.CurrentObject = m_currentField;
                    m_cbSpatialSearchMode.Value = (int)m_currentField.SearchingMode;

                    m_edSQLFilter.Text = m_currentField.SQLFilter;
                    RefreshDialog();
                }
                // Cleared on both paths, including when the same object is assigned again and
                // nothing is reloaded.
                m_bSettingObject = false;
            }
        }

        /// <summary>
        /// GetSelectedSourceTableDef reads every table definition through GPCProgram, so this must
        /// be set before a field is assigned or a source is chosen.
        /// </summary>
        public override GeomEngine.GpcPrograms.cGPCFieldComposer GPCProgram
        {
            get { return base.GPCProgram; }
            set 
            { 
                base.GPCProgram = value;
                m_gfcInput.Init(value);
            }
        }

        private bool m_bSettingObject = false;

        private void m_baseEditor_NameChanged(object sender, EventArgs e)
        {
            FireNameChanged();
        }

        private void m_gfcInput_SourceChanged(object sender, EventArgs e)
        {
            // The list is rebuilt first, then the field handler reruns so the field takes the new
            // source name and the type of whatever the combo now holds.
            LoadGisFileFields();

            m_cbField_SelectedIndexChanged(this, null);
            RefreshDialog();
        }

        /// <summary>
        /// Also wired to TextUpdate, so typing a name runs it too. A typed name that matches no
        /// item gets a wrapper of type Unknown, and the field's Name is overwritten with the source
        /// field name each time.
        /// </summary>
        private void m_cbField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_currentField == null || m_bSettingObject)
                return;
            cFieldDefWrapper fDef = m_cbField.SelectedItem as cFieldDefWrapper;
            if (fDef == null)
            {
                fDef = new cFieldDefWrapper(m_cbField.Text, ePropertyTypes.Unknown);
            }
            m_currentField.Name = fDef.FieldName;
            m_currentField.GisFileName = m_gfcInput.Source;
            m_currentField.GisFileField = fDef.FieldName;
            m_currentField.Type = fDef.Type;
            m_currentField.Width = fDef.Width;
            m_currentField.Precission = fDef.Decimals;


            m_baseEditor.CurrentObject = m_currentField;
            RefreshDialog();
        }

        private void m_btSQLQuery_Click(object sender, EventArgs e)
        {
            cGeoSQLBuilderDlg SQLDlg;
            // The recordset holds no elements and only carries the source's columns, which the SQL
            // builder uses to build the expression.
            IMemRecordset m = new IMemRecordset(new cElements(), false, GetSelectedSourceTableDef());
            SQLDlg = new cGeoSQLBuilderDlg("", (IGisRecordset)m, m_edSQLFilter.Text, null);
            if (SQLDlg.ShowDialog() == DialogResult.OK)
            {
                // The filter changes only on OK, and this assignment reaches the field through
                // m_edSQLFilter_TextChanged.
                m_edSQLFilter.Text = SQLDlg.GetSQLWhere();
            }
            RefreshDialog();
        }
        private void m_edSQLFilter_TextChanged(object sender, EventArgs e)
        {
            if (m_currentField == null || m_bSettingObject)
                return;
            m_currentField.SQLFilter= this.m_edSQLFilter.Text;
        }

        private void m_cbSpatialSearchMode_SelectionChanged(object sender, EventArgs e)
        {
            if (m_currentField == null || m_bSettingObject)
                return;
            m_currentField.SearchingMode = (cGPCFieldComposer.cSpatialField.eSearchingModesEx) m_cbSpatialSearchMode.Value;

        }
        private void RefreshDialog()
        {
            if (m_currentField != null)
            {
                // The base editor stays disabled until a source field name is present, e.g. right
                // after a new source clears the list.
                m_baseEditor.Enabled = m_cbField.Text != "";
                m_stFieldConfig.Enabled = true;
            }
            else
            {
                m_stFieldConfig.Enabled = false;
            }
        }
        /// <summary>
        /// Returns the column definitions of the chosen source: for File, Source is the file name;
        /// for Parameter, Source is parsed as an integer (Convert.ToInt32 throws FormatException on
        /// non-numeric text); for Self, the root node is used.
        /// </summary>
        private cFieldsDef GetSelectedSourceTableDef()
        {
            cFieldsDef fDef = null;
            if (m_gfcInput.SourceType == cGPCSourceChooser.eSourceType.File)
            {
                string sFile = m_gfcInput.Source;
                fDef = new cFieldsDef(GPCProgram.GetSourceTableDef(sFile));
            }
            else
                if (m_gfcInput.SourceType == cGPCSourceChooser.eSourceType.Parameter)
                {
                    fDef = new cFieldsDef(GPCProgram.GetParameterTableDef(Convert.ToInt32(m_gfcInput.Source)));
                }
                else
                    if (m_gfcInput.SourceType == cGPCSourceChooser.eSourceType.Self)
                    {
                        fDef = new cFieldsDef(GPCProgram.GetRootNodeTableDef());
                    }

            // Any other source type, or a source with no columns, falls back to the root node's
            // definition, so the field list is not left empty by a file that reports zero fields.
            if (fDef == null || fDef.Count == 0)
            {
                fDef = new cFieldsDef(GPCProgram.GetRootNodeTableDef());
            }

            return fDef;
        }

        private void LoadGisFileFields()
        {

            // Clearing first keeps fields of a previous source out of the list; the combo is
            // sorted, so items do not keep the table's column order.
            m_cbField.Items.Clear();
            cFieldsDef fs = GetSelectedSourceTableDef();
            for (int i = 0; i < fs.Count; i++)
            {
                m_cbField.Items.Add(new cFieldDefWrapper(fs[i]));
            }
        }


    }
}
