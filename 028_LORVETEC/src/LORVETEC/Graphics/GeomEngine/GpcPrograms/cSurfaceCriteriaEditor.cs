/*
 * Provides the editing panel for an area selection criterion, binding one numeric control to the
 * criterion's Area value. Setting CurrentObject copies Area into the control under a guard flag
 * and enables the panel. User changes to the control are converted back to double and stored in
 * the criterion.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Editor de objetos de tipo Seleccion por Area.
	/// </summary>
	internal class cSurfaceCriteriaEditor: cGPCEliminator.IModuleEditor
	{
        #region Construccion
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        System.Windows.Forms.GroupBox m_stConfig;
        /// <summary>
        /// Shows two decimal places and has Maximum set to 1000000.
        /// </summary>
        System.Windows.Forms.NumericUpDown m_nArea;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.Label label1;
        /// <summary>
        /// True while CurrentObject is loading the control, so the resulting ValueChanged is not
        /// written back to the criterion.
        /// </summary>
        private bool m_bSettingObject;
        private cSurfaceCriteria m_oRefObject;

        #region Contruccion
        /// <summary>
        /// Limpieza de los recursos que se estén utilizando.
        /// </summary>
	    protected override void Dispose( bool disposing )
	    {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Código generado por el Diseñador de Windows Forms
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cSurfaceCriteriaEditor));
            this.m_stConfig = new System.Windows.Forms.GroupBox();
            this.m_nArea = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_stConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nArea)).BeginInit();
            this.SuspendLayout();
            // 
            // m_stConfig
            // 
            this.m_stConfig.Controls.Add(this.m_nArea);
            this.m_stConfig.Controls.Add(this.label2);
            this.m_stConfig.Controls.Add(this.label1);
            resources.ApplyResources(this.m_stConfig, "m_stConfig");
            this.m_stConfig.Name = "m_stConfig";
            this.m_stConfig.TabStop = false;
            // 
            // m_nArea
            // 
            this.m_nArea.DecimalPlaces = 2;
            resources.ApplyResources(this.m_nArea, "m_nArea");
            this.m_nArea.Maximum = new System.Decimal(new int[] {
                                                                    1000000,
                                                                    0,
                                                                    0,
                                                                    0});
            this.m_nArea.Name = "m_nArea";
            this.m_nArea.ValueChanged += new System.EventHandler(this.m_nArea_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cSurfaceCriteriaEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stConfig);
            this.Name = "cSurfaceCriteriaEditor";
            this.m_stConfig.ResumeLayout(false);
            this.m_stConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nArea)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		public cSurfaceCriteriaEditor(cGPCEliminator oGPCProgram): base(oGPCProgram)
		{
            // Necesario para admitir el Diseñador de Windows Forms
            //
            InitializeComponent();

            RefreshDialog();
		}
        #endregion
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
                m_bSettingObject = true;
                m_oRefObject = (cSurfaceCriteria) value;
                if (m_oRefObject != null)
                {
                    // Area must convert to a decimal within the control's Minimum to Maximum
                    // range, or the Value setter throws; for example, 12.5 becomes 12.5m and shows
                    // as 12.50.
                    m_nArea.Value = System.Convert.ToDecimal(m_oRefObject.Area);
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
            // The control is disabled whenever no criterion is assigned.
            m_stConfig.Enabled = (m_oRefObject != null);
		}
        #endregion

        #region Interface usuario
        #region NumericUpDown
        private void m_nArea_ValueChanged(object sender, System.EventArgs e)
        {
            // Skips the echo of the value just loaded by CurrentObject.
            if (m_bSettingObject) return;
            if (m_oRefObject != null)
            {
                // The decimal is converted to double, so 12.50 entered by the user is stored as
                // Area 12.5.
                m_oRefObject.Area = System.Convert.ToDouble(m_nArea.Value);
            }
        }
        #endregion
        #endregion
    }
}
