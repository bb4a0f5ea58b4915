/*
 * Edits the mode of a surface eliminator module through a combo box offering Biggest and Smallest.
 * Assigning CurrentObject copies the object's mode into the combo while a flag blocks write-back,
 * then enables the settings group only when an object is set. Later user selections are written
 * straight to that object.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
  internal class cSurfaceEliminatorEditor : cGPCEliminator.IModuleEditor
  {
    /// <summary>
    /// True only inside the CurrentObject setter, so combo changes made there are not written back
    /// to the object.
    /// </summary>
    private bool m_bSettingObject;
    private cSurfaceEliminator m_oRefObject;

    public cSurfaceEliminatorEditor(cGPCEliminator oGPCProgram) : base(oGPCProgram)
    {
      InitializeComponent();

      m_cbMode.EnumType = typeof(cSurfaceEliminator.eSurfaceEliminatorMode);
      m_cbMode.ItemsTexts = new string[] { ResourceHelper.GetString("Biggest"), ResourceHelper.GetString("Smallest") };

      // No object is set yet, so this disables the settings group.
      RefreshDialog();
    }

    public override cGPCEliminator.IGPCEliminatorModule CurrentObject
    {
      get { return m_oRefObject; }
      set
      {
        m_bSettingObject = true;

        m_oRefObject = (cSurfaceEliminator) value;

        if (m_oRefObject != null)
        {
          m_cbMode.Value = (int) m_oRefObject.Mode;
        }

        RefreshDialog();

        m_bSettingObject = false;
      }
    }

    private System.ComponentModel.IContainer components = null;

    private void RefreshDialog()
    {
      m_stConfig.Enabled = (m_oRefObject != null);
    }

    private void m_cbMode_SelectionChanged(object sender, EventArgs e)
    {
      if (m_bSettingObject)
      {
        return;
      }

      if (m_oRefObject != null)
      {
        // Value is converted to int first, then to the enum mode.
        m_oRefObject.Mode = (cSurfaceEliminator.eSurfaceEliminatorMode) (int) m_cbMode.Value;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if ((disposing) && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      m_stConfig = new System.Windows.Forms.GroupBox();
      m_cbMode = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
      label3 = new System.Windows.Forms.Label();
      m_stConfig.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_stConfig
      // 
      m_stConfig.Controls.Add(m_cbMode);
      m_stConfig.Controls.Add(label3);
      m_stConfig.Dock = System.Windows.Forms.DockStyle.Fill;
      m_stConfig.Location = new System.Drawing.Point(0, 0);
      m_stConfig.Name = "m_stConfig";
      m_stConfig.Size = new System.Drawing.Size(243, 220);
      m_stConfig.TabIndex = 1;
      m_stConfig.TabStop = false;
      m_stConfig.Text = "Editor de Eliminador por Superficie";
      // 
      // m_cbMode
      // 
      m_cbMode.AcceptedValues = null;
      m_cbMode.EnumType = null;
      m_cbMode.ItemsImageList = null;
      m_cbMode.ItemsTexts = null;
      m_cbMode.Location = new System.Drawing.Point(25, 39);
      m_cbMode.Name = "m_cbMode";
      m_cbMode.RejectedValues = null;
      m_cbMode.Size = new System.Drawing.Size(127, 21);
      m_cbMode.Sorted = false;
      m_cbMode.TabIndex = 3;
      m_cbMode.ToolTip = "";
      m_cbMode.Value = -1;
      m_cbMode.SelectionChanged += m_cbMode_SelectionChanged;
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(6, 23);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(146, 13);
      label3.TabIndex = 2;
      label3.Text = "Unir al elemento de superficie";
      // 
      // cSurfaceEliminatorEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(m_stConfig);
      this.Name = "cSurfaceEliminatorEditor";
      this.Size = new System.Drawing.Size(243, 220);
      m_stConfig.ResumeLayout(false);
      m_stConfig.PerformLayout();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.GroupBox m_stConfig;
    private System.Windows.Forms.Label label3;
    private cEnumComboBox m_cbMode;
  }
}
