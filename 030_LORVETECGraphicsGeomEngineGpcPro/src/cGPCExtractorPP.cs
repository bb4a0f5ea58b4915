/*
 * Property page that edits a cGPCExtractor's parameters; each private property reads or writes one
 * named parameter on that object. Initialize copies parameter values into the controls, and
 * UpdateData writes the controls back. The grid source type decides which fields are offered. A
 * file source lists fields read from the file itself in a fixed list, while a parameter source
 * lists fields from the linked node through GetParameterTableDef in an editable combo. The
 * naming-mode help label is chosen by the enum's ordinal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    public partial class cGPCExtractorPP : IPropertyPage
    {
        /// <summary>
        /// The extractor being edited; HandleObject compares against it by reference.
        /// </summary>
        private cGPCExtractor m_refObject;
        /// <summary>
        /// Help texts in eNamingMode order, indexed by the combo value in RefreshDialog.
        /// </summary>
        private List<string> m_lNamingModeHelp = new List<string>();

		public cGPCExtractorPP (cGPCExtractor refObject)
		{
            m_refObject = refObject;

            InitializeComponent();

            m_cbNamingMode.EnumType = typeof(cGPCExtractor.eNamingMode);
            // The order of these texts must match the enum values 0 to 4.
            m_cbNamingMode.ItemsTexts = new string[] { ResourceHelper.GetString("NamingMode.None"),
                                                       ResourceHelper.GetString("NamingMode.Feature"),
                                                       ResourceHelper.GetString("NamingMode.FeatureAppend"),
                                                       ResourceHelper.GetString("NamingMode.OutputPath"),
                                                       ResourceHelper.GetString("NamingMode.OutputPathAppend")};
            // Filled in the same order as ItemsTexts so that one index serves both lists.
            m_lNamingModeHelp.Add(ResourceHelper.GetString("NamingMode.None.Help"));
            m_lNamingModeHelp.Add(ResourceHelper.GetString("NamingMode.Feature.Help"));
            m_lNamingModeHelp.Add(ResourceHelper.GetString("NamingMode.FeatureAppend.Help"));
            m_lNamingModeHelp.Add(ResourceHelper.GetString("NamingMode.OutputPath.Help"));
            m_lNamingModeHelp.Add(ResourceHelper.GetString("NamingMode.OutputPathAppend.Help"));

            m_oSource.Init(m_refObject);

            RefreshDialog();
        }

        private string GridFile
        {
            get
            {
                // Null when the stored value is null, otherwise its text.
                return m_refObject.GetParameter("GridFile").Value == null
                    ? null
                    : m_refObject.GetParameter("GridFile").Value.ToString();
            }
            set { m_refObject.GetParameter("GridFile").Value = value; }
        }

        private string GridField
        {
            get
            {
                return m_refObject.GetParameter("GridField").Value == null
                    ? null
                    : m_refObject.GetParameter("GridField").Value.ToString();
            }
            set { m_refObject.GetParameter("GridField").Value = value; }
        }

        private cGPCExtractor.eNamingMode NamingMode
        {
            get { return (cGPCExtractor.eNamingMode)m_refObject.GetParameter("NamingMode").Value; }
            set { m_refObject.GetParameter("NamingMode").Value = value; }
        }

        private bool ClipElements
        {
            get { return Convert.ToBoolean(m_refObject.GetParameter("ClipElements").Value); }
            set { m_refObject.GetParameter("ClipElements").Value = value; }
        }

        private bool ExtractInsiders
        {
            get { return Convert.ToBoolean(m_refObject.GetParameter("ExtractInsiders").Value); }
            set { m_refObject.GetParameter("ExtractInsiders").Value = value; }
        }

        public override string GetTitle()
        {
            return ResourceHelper.GetString("Application.Description");
        }

        public override bool IsDirty()
        {
            return true;
        }

		public override void Initialize()
		{
            // The chooser is emptied first; SetGridFile assigns it again from the stored
            // parameter.
            m_oSource.Clear();

			if (m_refObject != null)
			{
                // The grid file must be applied before the field, because SetGridField relies on
                // the field list and DropDownStyle that SetGridFile sets up.
                SetGridFile(GridFile);
                SetGridField(GridField);
                m_cbNamingMode.Value = (int)NamingMode;
                m_chClip.Checked = ClipElements;
                m_chExtractInsiders.Checked = ExtractInsiders;
			}
		}

		public override void UpdateData()
		{
			if (m_refObject != null)
			{
                // GridField takes the combo's text, which in the editable style can be a name that
                // is not in the list.
                GridFile = m_oSource.Source;
                GridField = m_cbGridField.Text;
                NamingMode = (cGPCExtractor.eNamingMode)m_cbNamingMode.Value;
                ClipElements = m_chClip.Checked;
                ExtractInsiders = m_chExtractInsiders.Checked;
			}
		}

        public override void CancelData()
        {
        }

		public override bool HandleObject(object refObject)
		{
			return m_refObject == refObject;
		}

        /// <summary>
        /// Choosing a new source rebuilds the field list; for a file source the selection resets to
        /// the first field.
        /// </summary>
        private void m_oSource_SourceChanged(object sender, EventArgs e)
        {
            SetGridFile(m_oSource.Source);
        }

        private void m_cbNamingMode_SelectionChanged(object sender, EventArgs e)
        {
            RefreshDialog();
        }

        /// <summary>
        /// A negative or out-of-range value, such as the designer's initial -1, leaves the label
        /// unchanged.
        /// </summary>
        private void RefreshDialog()
        {
            int nPos = (int)m_cbNamingMode.Value;
            if (nPos >= 0 && nPos < m_lNamingModeHelp.Count)
            {
                m_stNamingDescription.Text = m_lNamingModeHelp[nPos];
            }
        }

        /// <summary>
        /// Offers only String, Integer and Boolean fields. A file source opens the file for its
        /// table definition and uses a fixed DropDownList with the first field selected. A
        /// parameter source parses the text as a node id and uses an editable DropDown without
        /// selecting anything. A null name, or a chooser that ends with a null Source, disables the
        /// field group.
        /// </summary>
        private void SetGridFile(string fileName)
        {
            bool bEnabled = false;
            if (fileName != null)
            {
                m_oSource.Source = fileName;
                if (m_oSource.Source != null)
                {
                    if (m_oSource.SourceType == cGPCSourceChooser.eSourceType.File)
                    {
                        m_stGridField.Enabled = true;
                        m_cbGridField.Items.Clear();
                        m_cbGridField.DropDownStyle = ComboBoxStyle.DropDownList;

                        cGisFile oGridFile = new cGisFile();
                        oGridFile.Open(fileName, true, false);
                        cFieldsDef oFieldsDef = oGridFile.Recordset.GetTableDef();
                        for (int iField = 0; iField < oFieldsDef.Count; iField++)
                        {
                            if (oFieldsDef[iField].Type == ePropertyTypes.String ||
                                oFieldsDef[iField].Type == ePropertyTypes.Integer ||
                                oFieldsDef[iField].Type == ePropertyTypes.Boolean)
                            {
                                m_cbGridField.Items.Add(oFieldsDef[iField].Name);
                            }
                        }
                        if (m_cbGridField.Items.Count > 0)
                        {
                            m_cbGridField.SelectedIndex = 0;
                        }

                        oGridFile.Close();

                        bEnabled = true;
                    }
                    else if (m_oSource.SourceType == cGPCSourceChooser.eSourceType.Parameter)
                    {
                        m_stGridField.Enabled = true;
                        m_cbGridField.Items.Clear();
                        m_cbGridField.DropDownStyle = ComboBoxStyle.DropDown;

                        // For a parameter source, the text is the node id, and
                        // GetParameterTableDef returns an empty set rather than null when no
                        // fields are found.
                        cFieldsDef oFieldsDef = m_refObject.GetParameterTableDef(Convert.ToInt32(fileName));
                        for (int iField = 0; iField < oFieldsDef.Count; iField++)
                        {
                            if (oFieldsDef[iField].Type == ePropertyTypes.String ||
                                oFieldsDef[iField].Type == ePropertyTypes.Integer ||
                                oFieldsDef[iField].Type == ePropertyTypes.Boolean)
                            {
                                m_cbGridField.Items.Add(oFieldsDef[iField].Name);
                            }
                        }

                        bEnabled = true;
                    }
                }
            }

            if (!bEnabled)
            {
                m_stGridField.Enabled = false;
            }
        }

        /// <summary>
        /// In the editable style the text is set even if it matches no item. In the fixed list, a
        /// matching item is selected, otherwise the first. With no items, the selection is left
        /// alone.
        /// </summary>
        private void SetGridField(string gridField)
        {
            if (m_cbGridField.DropDownStyle == ComboBoxStyle.DropDown)
            {
                m_cbGridField.Text = gridField;
            }
            else
            {
                if (m_cbGridField.Items.Count > 0)
                {
                    for (int iPos = 0; iPos < m_cbGridField.Items.Count; iPos++)
                    {
                        if (m_cbGridField.Items[iPos].ToString() == gridField)
                        {
                            m_cbGridField.SelectedIndex = iPos;
                            return;
                        }
                    }

                    // Por defecto, el primero
                    m_cbGridField.SelectedIndex = 0;
                }
            }
        }
    }
}
