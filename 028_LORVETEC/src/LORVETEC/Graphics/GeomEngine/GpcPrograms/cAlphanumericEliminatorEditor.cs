/*
 * Provides the editing panel for an alphanumeric attribute eliminator, letting the user build a
 * SQL WHERE filter that is stored in the eliminator's SQLWhere. On construction it opens the
 * program's first context source as a cGisFile and initializes the builder with that file's
 * recordset. When no source is listed or the open throws, the builder instead gets an empty
 * in-memory recordset with two placeholder fields. Setting CurrentObject copies the eliminator's
 * filter into the builder while a flag suppresses write-back, user edits afterwards flow back into
 * the eliminator, and Dispose closes and releases the held file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Editor de objetos de tipo Eliminador Automático por Campo de Atributo Alfanumérico.
    /// </summary>
    internal class cAlphanumericEliminatorEditor : cGPCEliminator.IModuleEditor
    {
        /// <summary>
        /// Guard flag raised by the CurrentObject setter so that builder change events caused by
        /// loading an eliminator are not copied back into it.
        /// </summary>
        private bool m_bSettingObject;
        private cAlphanumericEliminator m_oRefObject;
        /// <summary>
        /// GIS source kept open for the editor's lifetime because the builder works on its
        /// recordset; released in Dispose.
        /// </summary>
        private cGisFile m_oGisFile;
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Construccion
        public cAlphanumericEliminatorEditor(cGPCEliminator oGPCProgram) : base (oGPCProgram)
        {
            // Necesario para admitir el Diseñador de Windows Forms
            //
            InitializeComponent();

            // Create records set
            IGisRecordset pRecSet = null;
            try
            {
                // Only element zero of the context source names is opened; with no names the
                // recordset stays null and the placeholder path runs.
                string[] sSourceNames = m_oGPCProgram.ContextSourceNames;
                if (sSourceNames != null && sSourceNames.GetLength(0) > 0)
                {
                    // Close previous if exists and doesn't match
                    if (m_oGisFile != null && m_oGisFile.IsOpen() &&
                        string.Compare(m_oGisFile.SourceName, sSourceNames[0], true) != 0)
                    {
                        m_oGisFile.Close();
                        m_oGisFile.Dispose();
                        m_oGisFile = null;
                    }
                    
                    // Open file if necessary
                    if (m_oGisFile == null)
                    {
                        m_oGisFile = new cGisFile();
                        m_oGisFile.Open(sSourceNames[0], true, false);
                    }

                    // Get recordset
                    pRecSet = m_oGisFile.Recordset;
                }
            }
            catch (Exception error)
            {
                // The error is shown to the user but not rethrown, so the editor is still built,
                // just over the placeholder recordset.
                MessageBox.Show(error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            if (pRecSet == null)
            {
                // Create dummy structures
                cFieldsDef pFieldsDef = new cFieldsDef();
                // Two dummy field definitions, one string and one integer, give the builder a
                // schema to show when no real recordset is available.
                pFieldsDef.Add(new cFieldDef("Fd1", ePropertyTypes.String, 100, 0));
                pFieldsDef.Add(new cFieldDef("Fd2", ePropertyTypes.Integer, 11, 0));

                // Create recordset
                pRecSet = new IMemRecordset(new cElements(), false, pFieldsDef);
            }

            // Open query builder
            m_geoSQLBuilder.Initialize(pRecSet, string.Empty, (cRelGeoDBInfo)null);
            
            // Refresh dialog
            RefreshDialog();
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Regresa o establece el objeto actual de edicion.
        /// </summary>
        public override cGPCEliminator.IGPCEliminatorModule CurrentObject
        {
            get
            {
                return m_oRefObject;
            }
            set
            {
                // Set before SetSQLWhere so the change handler returns early for any event that
                // load raises.
                m_bSettingObject = true;
                // A module that is not a cAlphanumericEliminator makes this cast throw; a null
                // value is allowed and only disables the panel.
                m_oRefObject = (cAlphanumericEliminator) value;
                if (m_oRefObject != null)
                {
                    m_geoSQLBuilder.SetSQLWhere(m_oRefObject.SQLWhere);
                }

                RefreshDialog();
                m_bSettingObject = false;
            }
        }
        #endregion

        #region Operaciones privadas
        /// <summary>
        /// Despliega la informacion
        /// </summary>
        private void RefreshDialog()
        {
            // The panel is enabled only while an eliminator is assigned, which keeps the builder
            // from producing edits with nowhere to store them.
            m_stConfig.Enabled = (m_oRefObject != null);
        }
        #endregion

        #region Interface usuario
        #region cGeoSQLBuilderCtrl
        private void m_geoSQLBuilder_SQLWhereChanged(object sender, System.EventArgs e)
        {
            // Check if setting object
            if (m_bSettingObject) return;

            // Set filter
            if (m_oRefObject != null)
            {
                // The eliminator's filter is overwritten with the builder's full WHERE text on
                // every change.
                m_oRefObject.SQLWhere = m_geoSQLBuilder.GetSQLWhere();
            }
        }
        #endregion
        #endregion

        #region Metodos Protegidos
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // Closed only if still open, then disposed and set to null so a second Dispose
                // call does nothing with it.
                if (m_oGisFile != null)
                {
                    if (m_oGisFile.IsOpen())
                    {
                        m_oGisFile.Close();
                    }
                    m_oGisFile.Dispose();
                    m_oGisFile = null;
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Diseñador de Windows Forms

        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.Windows.Forms.GroupBox m_stConfig;
        /// <summary>
        /// Builder control whose SQLWhereChanged event is wired to the handler in
        /// InitializeComponent.
        /// </summary>
        private LORVETEC.Graphics.GeomEngine.cGeoSQLBuilderCtrl m_geoSQLBuilder;

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_stConfig = new System.Windows.Forms.GroupBox();
            this.m_geoSQLBuilder = new LORVETEC.Graphics.GeomEngine.cGeoSQLBuilderCtrl();
            this.m_stConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stConfig
            // 
            this.m_stConfig.Controls.Add(this.m_geoSQLBuilder);
            this.m_stConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stConfig.Location = new System.Drawing.Point(0, 0);
            this.m_stConfig.Name = "m_stConfig";
            this.m_stConfig.Size = new System.Drawing.Size(344, 268);
            this.m_stConfig.TabIndex = 1;
            this.m_stConfig.TabStop = false;
            this.m_stConfig.Text = "Editor de Eliminador Alfanumérico";
            // 
            // m_geoSQLBuilder
            // 
            this.m_geoSQLBuilder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_geoSQLBuilder.Location = new System.Drawing.Point(3, 16);
            this.m_geoSQLBuilder.Name = "m_geoSQLBuilder";
            this.m_geoSQLBuilder.Size = new System.Drawing.Size(338, 249);
            this.m_geoSQLBuilder.TabIndex = 0;
            this.m_geoSQLBuilder.SQLWhereChanged += new System.EventHandler(this.m_geoSQLBuilder_SQLWhereChanged);
            // 
            // cAlphanumericEliminatorEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stConfig);
            this.Name = "cAlphanumericEliminatorEditor";
            this.Size = new System.Drawing.Size(344, 268);
            this.m_stConfig.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
