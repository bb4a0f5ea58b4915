/*
 * A WinForms editor panel that lets the user choose, through an enum combo box, the mode of a
 * cBorderEliminator module. The CurrentObject setter copies the module's Mode into the combo while
 * a flag blocks the change handler, and the handler writes user selections back to the module. The
 * group box is enabled only while a module is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LORVETEC.Utils.GUI;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    internal class cBorderEliminatorEditor : cGPCEliminator.IModuleEditor
    {
        #region Private properties

        /// <summary>
        /// True only while the CurrentObject setter runs, so SelectionChanged raised by loading the
        /// combo does not write back to the module.
        /// </summary>
        private bool m_bSettingObject = false;

        private cBorderEliminator m_oRefObject = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox m_stConfig;
        private System.Windows.Forms.Label label3;
        private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbMode;

        #endregion

        #region constructors and disposers
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_stConfig = new System.Windows.Forms.GroupBox();
            this.m_cbMode = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_stConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stConfig
            // 
            this.m_stConfig.Controls.Add(this.m_cbMode);
            this.m_stConfig.Controls.Add(this.label3);
            this.m_stConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stConfig.Location = new System.Drawing.Point(0, 0);
            this.m_stConfig.Name = "m_stConfig";
            this.m_stConfig.Size = new System.Drawing.Size(243, 220);
            this.m_stConfig.TabIndex = 1;
            this.m_stConfig.TabStop = false;
            this.m_stConfig.Text = "Editor de Eliminador por Superficie";
            // 
            // m_cbMode
            // 
            this.m_cbMode.AcceptedValues = null;
            this.m_cbMode.EnumType = null;
            this.m_cbMode.ItemsImageList = null;
            this.m_cbMode.ItemsTexts = null;
            this.m_cbMode.Location = new System.Drawing.Point(21, 39);
            this.m_cbMode.Name = "m_cbMode";
            this.m_cbMode.RejectedValues = null;
            this.m_cbMode.Size = new System.Drawing.Size(113, 21);
            this.m_cbMode.Sorted = false;
            this.m_cbMode.TabIndex = 3;
            this.m_cbMode.ToolTip = "";
            this.m_cbMode.Value = -1;
            this.m_cbMode.SelectionChanged += new System.EventHandler(this.m_cbMode_SelectionChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(128, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Unir al elemento de borde";
            // 
            // cBorderEliminatorEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stConfig);
            this.Name = "cBorderEliminatorEditor";
            this.Size = new System.Drawing.Size(243, 220);
            this.m_stConfig.ResumeLayout(false);
            this.m_stConfig.PerformLayout();
            this.ResumeLayout(false);

        }

        public cBorderEliminatorEditor(cGPCEliminator oGPCProgram)
            : base(oGPCProgram)
        {
            InitializeComponent();

            m_cbMode.EnumType = (typeof(cBorderEliminator.eBorderEliminatorMode));
            String[] listado = { LORVETEC.Data.ResourceHelper.GetString("Biggest"), LORVETEC.Data.ResourceHelper.GetString("Smallest") };
            m_cbMode.ItemsTexts = listado;

            // No module is attached yet, so this starts the editor with its controls disabled.
            RefreshDialog();
        }
        #endregion

        #region Public interface
        public override cGPCEliminator.IGPCEliminatorModule CurrentObject
        {
            get
            {
                return m_oRefObject;
            }
            set
            {
                m_bSettingObject = true;

                // A non-null module of another type throws InvalidCastException here, while null
                // is accepted and disables the editor.
                m_oRefObject = (cBorderEliminator)value;
                if (m_oRefObject != null)
                {
                    // When null is assigned, the combo keeps whatever value it showed before.
                    m_cbMode.Value = (long)m_oRefObject.Mode;
                }
                
                RefreshDialog();

                m_bSettingObject = false;
            }
        }
        #endregion

        #region Internl auxiliar methods
        private void RefreshDialog()
        {
            m_stConfig.Enabled = (m_oRefObject != null);
        }
        #endregion
        #region Event handling

        private void m_cbMode_SelectionChanged(object sender, EventArgs e)
        {
            // Ignores changes made by the setter itself rather than by the user.
            if (m_bSettingObject) return;
            if (m_oRefObject != null)
            {
                m_oRefObject.Mode = (cBorderEliminator.eBorderEliminatorMode)m_cbMode.Value;
            }
        }
        #endregion
    }
}
