/*
 * Edits a database-backed field definition: the user picks an Access .mdb file or types a
 * connection string, then a table, the column to import, and a pair of link columns that join that
 * table to the fields of the program's root node table definition. Choosing a file builds a
 * connection string and calls RefreshConnection, which lists tables and views. Selecting a table
 * lists its typed columns, and selecting the database link column filters the type-compatible
 * source fields; each handler writes its choice straight into the current cDataBaseField. The
 * CurrentObject setter replays the stored choices through this same cascade, and m_bSettingObject
 * keeps the column handler from overwriting the stored data field, name and type. The link-field
 * combo is filtered from the list that the GPCProgram setter loads, so that list must be filled
 * before a field is shown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data.Common;
using System.Data;
using System.Drawing;
using LORVETEC.Data;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Field editor panel for cGPCFieldComposer.cDataBaseField objects; every selection handler
    /// writes into m_currentField, so a field must be assigned before the controls are used.
    /// </summary>
    internal class cDataBaseFieldEditor : cGPCFieldComposer.IFieldEditor
    {
        #region Designer fields
        private System.ComponentModel.IContainer components = null;
        private GroupBox m_stFieldConfig;
        private cFileOrFolderChooser m_ffcDataBase;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button m_btRefresh;
        private TextBox m_edConnection;
        private GroupBox groupBox3;
        private GroupBox groupBox5;
        private ComboBox m_cbLinkField;
        private GroupBox groupBox4;
        private ComboBox m_cbField;
        private ComboBox m_cbTable;
        /// <summary>
        /// Shared editor for width, precision and name; it is handed m_currentField only once the
        /// field has a known type.
        /// </summary>
        private cBaseFieldEditor m_baseEditor;
        private GroupBox m_stLink;
        private GroupBox groupBox6;
        private ComboBox m_cbDataBaseLinkField;
        #endregion

        #region Fields
        /// <summary>
        /// Field being edited; handlers change it directly, so there is no separate apply step.
        /// </summary>
        private cGPCFieldComposer.cDataBaseField m_currentField;
        /// <summary>
        /// Wrapped fields of the program's root node table definition, filled by the GPCProgram
        /// setter and used as candidates for the source link field.
        /// </summary>
        private List<cFieldDefWrapper> m_lSourceFields;
        /// <summary>
        /// True while the CurrentObject setter is replaying stored values, so
        /// m_cbField_SelectedIndexChanged leaves DataField, Name and Type alone.
        /// </summary>
        private bool m_bSettingObject;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public cDataBaseFieldEditor()
        {
            InitializeComponent();
  
            // Initialize additional controls properties
            m_cbField.DisplayMember = "FieldName";
            // Items are wrappers, so the combos show each wrapper's FieldName rather than its
            // ToString().
            m_cbDataBaseLinkField.DisplayMember = "FieldName";
            m_cbLinkField.DisplayMember = "FieldName";
            // The type is taken from the chosen database column in m_cbField_SelectedIndexChanged,
            // so the user cannot edit it.
            m_baseEditor.TypeCombo.Enabled = false;

            // Initialize fields source list
            m_lSourceFields = new List<cFieldDefWrapper>();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_stFieldConfig = new GroupBox();
            this.m_stLink = new GroupBox();
            this.groupBox5 = new GroupBox();
            this.m_cbLinkField = new ComboBox();
            this.groupBox6 = new GroupBox();
            this.m_cbDataBaseLinkField = new ComboBox();
            this.groupBox4 = new GroupBox();
            this.m_cbField = new ComboBox();
            this.m_baseEditor = new cBaseFieldEditor();
            this.groupBox3 = new GroupBox();
            this.m_cbTable = new ComboBox();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.m_btRefresh = new Button();
            this.m_edConnection = new TextBox();
            this.m_ffcDataBase = new cFileOrFolderChooser();
            this.m_stFieldConfig.SuspendLayout();
            this.m_stLink.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stFieldConfig
            // 
            this.m_stFieldConfig.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_stFieldConfig.Controls.Add(this.m_stLink);
            this.m_stFieldConfig.Controls.Add(this.groupBox4);
            this.m_stFieldConfig.Controls.Add(this.m_baseEditor);
            this.m_stFieldConfig.Controls.Add(this.groupBox3);
            this.m_stFieldConfig.Controls.Add(this.groupBox1);
            this.m_stFieldConfig.Location = new Point(0, 0);
            this.m_stFieldConfig.Name = "m_stFieldConfig";
            this.m_stFieldConfig.Size = new Size(452, 544);
            this.m_stFieldConfig.TabIndex = 0;
            this.m_stFieldConfig.TabStop = false;
            this.m_stFieldConfig.Text = "Campo de base de datos";
            // 
            // m_stLink
            // 
            this.m_stLink.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_stLink.Controls.Add(this.groupBox5);
            this.m_stLink.Controls.Add(this.groupBox6);
            this.m_stLink.Location = new Point(6, 202);
            this.m_stLink.Name = "m_stLink";
            this.m_stLink.Size = new Size(440, 130);
            this.m_stLink.TabIndex = 4;
            this.m_stLink.TabStop = false;
            this.m_stLink.Text = "Enlace";
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox5.Controls.Add(this.m_cbLinkField);
            this.groupBox5.Location = new Point(6, 73);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(428, 48);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Campo de enlace de la Fuente";
            // 
            // m_cbLinkField
            // 
            this.m_cbLinkField.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_cbLinkField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbLinkField.FormattingEnabled = true;
            this.m_cbLinkField.Location = new Point(6, 19);
            this.m_cbLinkField.Name = "m_cbLinkField";
            this.m_cbLinkField.Size = new Size(416, 21);
            this.m_cbLinkField.TabIndex = 0;
            this.m_cbLinkField.SelectedIndexChanged += new EventHandler(this.m_cbLinkField_SelectedIndexChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox6.Controls.Add(this.m_cbDataBaseLinkField);
            this.groupBox6.Location = new Point(6, 19);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(428, 48);
            this.groupBox6.TabIndex = 2;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Campo de enlace de la Base de Datos";
            // 
            // m_cbDataBaseLinkField
            // 
            this.m_cbDataBaseLinkField.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_cbDataBaseLinkField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbDataBaseLinkField.FormattingEnabled = true;
            this.m_cbDataBaseLinkField.Location = new Point(6, 19);
            this.m_cbDataBaseLinkField.Name = "m_cbDataBaseLinkField";
            this.m_cbDataBaseLinkField.Size = new Size(416, 21);
            this.m_cbDataBaseLinkField.TabIndex = 0;
            this.m_cbDataBaseLinkField.SelectedIndexChanged += new EventHandler(this.m_cbDataBaseLinkField_SelectedIndexChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox4.Controls.Add(this.m_cbField);
            this.groupBox4.Location = new Point(6, 338);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(440, 48);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Campo de la Base de Datos";
            // 
            // m_cbField
            // 
            this.m_cbField.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_cbField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbField.FormattingEnabled = true;
            this.m_cbField.Location = new Point(6, 19);
            this.m_cbField.Name = "m_cbField";
            this.m_cbField.Size = new Size(428, 21);
            this.m_cbField.TabIndex = 0;
            this.m_cbField.SelectedIndexChanged += new EventHandler(this.m_cbField_SelectedIndexChanged);
            // 
            // m_baseEditor
            // 
            this.m_baseEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_baseEditor.AutoScroll = true;
            this.m_baseEditor.AutoScrollMinSize = new Size(250, 125);
            this.m_baseEditor.CurrentObject = null;
            this.m_baseEditor.GPCProgram = null;
            this.m_baseEditor.Location = new Point(7, 392);
            this.m_baseEditor.Name = "m_baseEditor";
            this.m_baseEditor.Size = new Size(439, 131);
            this.m_baseEditor.TabIndex = 3;
            this.m_baseEditor.NameChanged += new EventHandler(this.m_baseEditor_NameChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.m_cbTable);
            this.groupBox3.Location = new Point(6, 148);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(440, 48);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Tabla";
            // 
            // m_cbTable
            // 
            this.m_cbTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_cbTable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbTable.FormattingEnabled = true;
            this.m_cbTable.Location = new Point(6, 19);
            this.m_cbTable.Name = "m_cbTable";
            this.m_cbTable.Size = new Size(428, 21);
            this.m_cbTable.TabIndex = 0;
            this.m_cbTable.SelectedIndexChanged += new EventHandler(this.m_cbTable_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.m_ffcDataBase);
            this.groupBox1.Location = new Point(6, 19);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(440, 123);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Base de datos";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.m_btRefresh);
            this.groupBox2.Controls.Add(this.m_edConnection);
            this.groupBox2.Location = new Point(6, 71);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(428, 45);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Cadena de conexión";
            // 
            // m_btRefresh
            // 
            this.m_btRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_btRefresh.Image = TcGpcFieldComposer.Properties.Resources.Refresh;
            this.m_btRefresh.Location = new Point(395, 17);
            this.m_btRefresh.Name = "m_btRefresh";
            this.m_btRefresh.Size = new Size(27, 23);
            this.m_btRefresh.TabIndex = 1;
            this.m_btRefresh.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_btRefresh.UseVisualStyleBackColor = true;
            this.m_btRefresh.Click += new EventHandler(this.m_btRefresh_Click);
            // 
            // m_edConnection
            // 
            this.m_edConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_edConnection.Location = new Point(6, 19);
            this.m_edConnection.Name = "m_edConnection";
            this.m_edConnection.Size = new Size(383, 20);
            this.m_edConnection.TabIndex = 0;
            // 
            // m_ffcDataBase
            // 
            this.m_ffcDataBase.AcceptedExtensions = "Bases de datos Access|*.mdb";
            this.m_ffcDataBase.AllowDrop = true;
            this.m_ffcDataBase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_ffcDataBase.FileMustExist = true;
            this.m_ffcDataBase.FileName = null;
            this.m_ffcDataBase.FileNames = null;
            this.m_ffcDataBase.FileSelectionEnabled = true;
            this.m_ffcDataBase.FolderName = null;
            this.m_ffcDataBase.FolderSelectionEnabled = false;
            this.m_ffcDataBase.Location = new Point(6, 19);
            this.m_ffcDataBase.MultipleFileSelect = false;
            this.m_ffcDataBase.Name = "m_ffcDataBase";
            this.m_ffcDataBase.ProcessSubfolders = false;
            this.m_ffcDataBase.ProcessSubfolderSelectionEnabled = true;
            this.m_ffcDataBase.ShowBorder = true;
            this.m_ffcDataBase.SingleElementAutoSwitch = false;
            this.m_ffcDataBase.SingleElementMode = false;
            this.m_ffcDataBase.Size = new Size(428, 44);
            this.m_ffcDataBase.TabIndex = 0;
            this.m_ffcDataBase.FileSelected += new cFileOrFolderChooser.FileSelectedEvent(this.m_ffcDataBase_FileSelected);
            // 
            // cDataBaseFieldEditor
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(270, 530);
            this.Controls.Add(this.m_stFieldConfig);
            this.Name = "cDataBaseFieldEditor";
            this.Size = new Size(452, 544);
            this.m_stFieldConfig.ResumeLayout(false);
            this.m_stLink.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The current object edited.
        /// </summary>
        public override cGPCFieldComposer.IFieldDefinition CurrentObject
        {
            get
            {
                return m_currentField;
            }
            set
            {
                if (m_currentField != value)
                {
                    // Set current object
                    m_bSettingObject = true;
                    // Value must be a cDataBaseField; any other IFieldDefinition makes this cast
                    // throw.
                    m_currentField = (cGPCFieldComposer.cDataBaseField)value;

                    // Save current config
                    int iWidth         = m_currentField.Width;
                    // Width and precision are captured before the cascade below and written back
                    // only if the field ends with a known type.
                    int iPrecission    = m_currentField.Precission;

                    // Update database fields list ...
                    m_edConnection.Text = m_currentField.DataSource;
                    // Stored names are copied into locals first because RefreshConnection and the
                    // selection handlers overwrite these properties on the same field.
                    string sTable         = m_currentField.DataTable;
                    string sLinkField     = m_currentField.DataLinkField;
                    string sFileLinkField = m_currentField.LinkField;
                    string sFieldName     = m_currentField.DataField;

                    // Connect
                    RefreshConnection();

                    // Select table
                    for (int n = 0; n < m_cbTable.Items.Count; ++n)
                    {
                        if (m_cbTable.Items[n].ToString() == sTable)
                        {
                            // Selecting a different table fires the table handler again, so the
                            // column lists searched next belong to this table; if no name matches,
                            // the cascade's index 0 choice stays.
                            m_cbTable.SelectedIndex = n;
                            break;
                        }
                    }

                    // Select database field name and database link field name
                    for (int n = 0; n < m_cbDataBaseLinkField.Items.Count; ++n)
                    {
                        cFieldDefWrapper wfw = (cFieldDefWrapper) m_cbDataBaseLinkField.Items[n];
                        if (wfw.FieldName == sLinkField)
                        {
                            // This selection refills m_cbLinkField with compatible source fields,
                            // which is why that combo is searched only after it.
                            m_cbDataBaseLinkField.SelectedIndex = n;
                            break;
                        }
                    }

                    // Select file link field name
                    for (int n = 0; n < m_cbLinkField.Items.Count; ++n)
                    {
                        cFieldDefWrapper wfw = (cFieldDefWrapper)m_cbLinkField.Items[n];
                        if (wfw.FieldName == sFileLinkField)
                        {
                            m_cbLinkField.SelectedIndex = n;
                            break;
                        }
                    }

                    // Select database field name
                    for (int n = 0; n < m_cbField.Items.Count; ++n)
                    {
                        cFieldDefWrapper wfw = (cFieldDefWrapper)m_cbField.Items[n];

                        if (wfw.FieldName == sFieldName)
                        {
                            // m_bSettingObject is set, so this selection changes no stored
                            // properties and only moves the combo.
                            m_cbField.SelectedIndex = n;
                            break;
                        }
                    }

                    // Restore config if database available
                    if (m_currentField.Type != ePropertyTypes.Unknown)
                    {
                        // Restores the stored sizes over any values the replay wrote into the
                        // field.
                        m_currentField.Width = iWidth;
                        m_currentField.Precission = iPrecission;
                     
                        m_baseEditor.CurrentObject = m_currentField;
                    }
                    else
                        m_baseEditor.CurrentObject = null;

                    // Cleared last so that later user picks in m_cbField rewrite the field's data,
                    // name and type again.
                    m_bSettingObject = false;
                }
            }
        }
        
        public override cGPCFieldComposer GPCProgram
        {
            get
            {
                return base.GPCProgram; 
            }
            set
            {
                // The list is rebuilt on every assignment; if the root table definition cannot be
                // read, the exception is swallowed and the list stays empty or partly filled,
                // leaving no link candidates.
                base.GPCProgram = value;
                // Load source fields
                m_lSourceFields.Clear();

                try
                {
                    cFieldsDef rootDef = GPCProgram.GetRootNodeTableDef();

                    for (int n = 0; n < rootDef.Count; ++n)
                        m_lSourceFields.Add( new cFieldDefWrapper(rootDef[n]) );
                    
                }
                catch { }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// NameChanged event.
        /// </summary>
        private void m_baseEditor_NameChanged(object sender, EventArgs e)
        {
            FireNameChanged();
        }

		/// <summary>
		/// Se selecionó el fichero base de datos.
		/// </summary>
        private void m_ffcDataBase_FileSelected(object source, string[] fileNames)
        {
            // Only the first chosen file is used; its path replaces the [FileName] placeholder in
            // the connection string template held in resources.
            string sConn = ResourceHelper.GetString("MDBConnectionString").Replace("[FileName]",
                                                                                   fileNames[0]);
            

            m_edConnection.Text = sConn;

            // Update database fields list ...
            RefreshConnection();
        }

		/// <summary>
		/// Refresh de la conexión a la base de datos.
		/// </summary>
        private void m_btRefresh_Click(object sender, EventArgs e)
        {
            RefreshConnection();
        }
        #endregion

        #region Privates
        /// <summary>
        /// Setting the form's controls. 
        /// </summary>
        private void RefreshDialog()
        {
        }

        /// <summary>
        /// Se selecciona el driver de base de datos activo.
        /// </summary>
        private void RefreshConnection()
        {
            // Retrieving the database tables
            m_cbTable.Items.Clear();
            // All four lists are emptied so nothing from an earlier database survives a failed
            // connection.
            m_cbDataBaseLinkField.Items.Clear();
            m_cbLinkField.Items.Clear();
            m_cbField.Items.Clear();

            try
            {
                // GetCurrentConnection returns null for text it cannot turn into a connection, so
                // no tables are listed in that case; the using block disposes the connection.
                using (DbConnection cConn = GetCurrentConnection())
                {
                    if (null != cConn)
                    {
                        cConn.Open();

                        DataTable schemaTable = cConn.GetSchema("Tables");

                        foreach (DataRow row in schemaTable.Rows)
                        {
                            string sType = row["TABLE_TYPE"].ToString();

                            // Only rows of type TABLE or VIEW are offered; other table types in
                            // the schema are skipped.
                            if (sType == "TABLE" || sType == "VIEW")
                            {
                                string sTable = row["TABLE_NAME"].ToString();

                                m_cbTable.Items.Add(sTable);
                            }

                        }

                        // Saves the data source
                        m_currentField.DataSource = m_edConnection.Text;
                    }
                }
            }
            catch( System.Exception excep )
            {
                // Open and schema errors are shown to the user rather than passed on; the lists
                // stay as far as they were filled.
                System.Windows.Forms.MessageBox.Show( excep.Message,
                                                      "Error",
                                                      MessageBoxButtons.OK,
                                                      MessageBoxIcon.Error );
            }

            // Selecting index 0 fires m_cbTable_SelectedIndexChanged, which fills the column
            // combos before the Enabled states below are computed.
            if (m_cbTable.Items.Count > 0)
                m_cbTable.SelectedIndex = 0;

            m_cbTable.Enabled             = m_cbTable.Items.Count > 0;
            m_cbDataBaseLinkField.Enabled = m_cbDataBaseLinkField.Items.Count > 0;
            m_cbLinkField.Enabled         = m_cbLinkField.Items.Count > 0;
            m_cbField.Enabled             = m_cbField.Items.Count > 0;
            // The shared editor is usable only when there is a column to derive the field from.
            m_baseEditor.Enabled          = m_cbField.Enabled;
        }

        
        /// <summary>
        /// Lists the chosen table's columns into both column combos and stores the table name in
        /// the field.
        /// </summary>
        private void m_cbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_cbField.Items.Clear();
            m_cbDataBaseLinkField.Items.Clear();
            
            // Clear data table property
            m_currentField.DataTable = null;

            try
            {
                if (m_cbTable.SelectedIndex >= 0)
                {
                    // Saves the data table
                    m_currentField.DataTable = m_cbTable.Text;

                    // Getting the fields information
                    using (DbConnection cConn = GetCurrentConnection())
                    {
                        // The Columns schema restrictions are catalog, schema, table and column,
                        // so only the table name is constrained here.
                        string[] arrRestrictions = { null, null, m_cbTable.Text, 
                                                          null};
                        
                        cConn.Open();
                        DataTable schemaTable =  cConn.GetSchema("Columns", arrRestrictions);

                        foreach( DataRow row in schemaTable.Rows )
                        {
                            // The same wrapper instance goes into both combos; columns whose type
                            // maps to Unknown are dropped.
                            cFieldDefWrapperEx wf = new cFieldDefWrapperEx(row);

                            if( wf.Type != ePropertyTypes.Unknown)
                            {
                                m_cbField.Items.Add( wf );
                                m_cbDataBaseLinkField.Items.Add( wf );
                            }
                        }
                        cConn.Close();
                    }

                    if (m_cbField.Items.Count > 0)
                        m_cbField.SelectedIndex = 0;

                    // Selecting the first link column fires its handler, which fills the source
                    // link combo.
                    if (m_cbDataBaseLinkField.Items.Count > 0)
                        m_cbDataBaseLinkField.SelectedIndex = 0;
                }
            }
            catch {}

            m_cbField.Enabled = m_cbField.Items.Count > 0;
            m_cbDataBaseLinkField.Enabled = m_cbDataBaseLinkField.Items.Count > 0;
        }

        /// <summary>
        /// Stores the database link column and lists source fields of a compatible type as
        /// candidates for the other side of the join.
        /// </summary>
        private void m_cbDataBaseLinkField_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_cbLinkField.Items.Clear();

            // Clear data link field property
            m_currentField.DataLinkField = null;

            if (m_cbDataBaseLinkField.Items.Count > 0)
            {
                // Items.Count is checked rather than SelectedItem, so this assumes an item is
                // selected whenever the list is not empty.
                cFieldDefWrapper wfwSource = (cFieldDefWrapper)m_cbDataBaseLinkField.SelectedItem;

                // Saves the field link name
                m_currentField.DataLinkField = wfwSource.FieldName;

                // Building list of compatible fields
                foreach (cFieldDefWrapper wfw in m_lSourceFields)
                {
                    // Compatibility is by kind only: numeric pairs with numeric and string with
                    // string; e.g. an Integer database column offers every numeric source field,
                    // whatever its width.
                    if (wfwSource.IsNumericType() && wfw.IsNumericType())
                    {
                        m_cbLinkField.Items.Add(wfw);
                    }
                    else if (wfwSource.IsStringType() && wfw.IsStringType())
                    {
                        m_cbLinkField.Items.Add(wfw);
                    }
                }

                // Selecting the first candidate fires m_cbLinkField_SelectedIndexChanged, which
                // stores LinkField.
                if (m_cbLinkField.Items.Count > 0)
                    m_cbLinkField.SelectedIndex = 0;
            }
            m_cbLinkField.Enabled = m_cbLinkField.Items.Count > 0;
        }

        /// <summary>
        /// Stores the source field used to join to the database link column, or null when there are
        /// no candidates.
        /// </summary>
        private void m_cbLinkField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clear file link field property
            m_currentField.LinkField = null;

            if (m_cbLinkField.Items.Count > 0)
            {
                cFieldDefWrapper wfw = (cFieldDefWrapper)m_cbLinkField.SelectedItem;

                // Saves the field link name
                m_currentField.LinkField = wfw.FieldName;
            }

        }

        /// <summary>
        /// Copies the chosen column's name, type, width and precision into the field, which also
        /// becomes the field's name.
        /// </summary>
        private void m_cbField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If the field is changing from control don't mark as Wizard Step Modified
            if (m_bSettingObject)
                return;

            // Clear data field property
            m_currentField.DataField     = null;

            // Clear name because of the name is derived from field name
            m_currentField.Name          = null;

            // Clear field type because of the type is derived from field type
            m_currentField.Type          = ePropertyTypes.Unknown;

            // With no selection the field is left with null data field and name and an Unknown
            // type.
            if (m_cbField.SelectedItem != null)
            {
                cFieldDefWrapper wfw = (cFieldDefWrapper)m_cbField.SelectedItem;

                // Saves the data field name
                m_currentField.DataField = wfw.Name;
                m_currentField.Name = wfw.Name;
                m_currentField.Type = wfw.Type;
                
                // Saves de data field parameters
                m_currentField.Width     = wfw.Width;
                m_currentField.Precission= wfw.Decimals;
            }

            // The base editor is refreshed in both cases so it shows the reset or newly copied
            // values.
            m_baseEditor.CurrentObject = m_currentField;
        }

        /// <summary>
        /// Instancia un objeto DbConnection con los datos en los controles de edición.
        /// </summary>
        /// <returns></returns>
        private DbConnection GetCurrentConnection()
        {
            // Builds an unopened connection from the text box; the caller opens and disposes it.
            DbConnection cRet = null;
            try
            {
                DbConnectionStringBuilder cSB = new DbConnectionStringBuilder();
                // The text is parsed as key=value pairs and must include a providerName key naming
                // a registered ADO.NET provider.
                cSB.ConnectionString = m_edConnection.Text;

                // Get the provider name.
                string sProviderName = cSB["providerName"].ToString();

                // The ConnectionString property is set without the ProviderName.
                cSB.Remove("providerName");

                // Any failure here, such as a missing providerName key or an unregistered
                // provider, is swallowed and null is returned.
                DbProviderFactory clsFactory = DbProviderFactories.GetFactory(sProviderName);
                cRet = clsFactory.CreateConnection();
                // The provider's connection gets the remaining keys only, as providerName is not a
                // provider keyword.
                cRet.ConnectionString = cSB.ConnectionString;
            }
            catch {}

            return cRet; 
        }
        #endregion

        #region Internal classes
        /// <summary>
        /// Builds a field wrapper from a row of the Columns schema, mapping the column's DATA_TYPE
        /// code to a property type with its default width and decimals.
        /// </summary>
        private class cFieldDefWrapperEx : cFieldDefWrapper
        {
            /// <summary>
            /// Codes not handled below leave the type Unknown and no Name set; the table handler
            /// then skips the column.
            /// </summary>
            public cFieldDefWrapperEx(DataRow row) 
            {
                // Set inicial type
                Type = ePropertyTypes.Unknown;

                // Get the database type
                int iType = Convert.ToInt32(row["DATA_TYPE"]);

                // Set the field configuration
                if (iType == 0x00000002 || // = SMALLINT - Integer-type data in the range from -32768 to 32767
                    iType == 0x00000003 || // = INT - Integer-type data in the range from -2147483648 to 2147483647
                    iType == 0x00000011)   // = TINYINT - Integer-type data in the range from 0 to 255
                {
                    // SMALLINT, INT and TINYINT all become Integer with a width of 32.
                    Type = ePropertyTypes.Integer;
                    Width = 0x00000020;
                }
                
                if (iType == 0x00000005) // = FLOAT - Float-type, -1.797E + 308 to 1.797E + 308
                {
                    Type = ePropertyTypes.Double;
                    Width = 0x00000020;
                    Decimals = 0x00000004;
                }

                if (iType == 0x0000000B) // = BIT - Yes-and-no-type	
                {
                    // Boolean and String get no width or decimals here; the base class values are
                    // kept.
                    Type = ePropertyTypes.Boolean;
                }

                if (iType == 0x00000082) // = nvarchar Unicode	
                {
                    Type = ePropertyTypes.String;
                }

                // The column name is read only for mapped types, so skipped columns never need
                // one.
                if (Type != ePropertyTypes.Unknown)
                    Name = row["COLUMN_NAME"].ToString();
            }
        }
        #endregion
    }
}
