/*
 * Shows a fixed description in place of parameters for the ring-direction fixer module; the label
 * fills the panel, and CurrentObject only holds the module it is given.
 */
using System;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
  /// <summary>
  /// Editor del corrector de islas: el módulo no tiene parámetros, sólo se describe.
  /// </summary>
  internal class cPartsSenseFixerEditor : cGpcCleaner.IGpcCleanerModuleEditor
  {
    private cPartsSenseFixer m_oRefObject = null;
    private Label m_stInfo;

    public cPartsSenseFixerEditor(cGpcCleaner oGPCProgram) : base(oGPCProgram)
    {
      m_stInfo = new Label();
      m_stInfo.Dock = DockStyle.Fill;
      m_stInfo.Text = "Corrige el sentido de los anillos de cada elemento (contornos e islas).";
      Controls.Add(m_stInfo);
    }

    public override cGpcCleaner.IGpcCleanerModule CurrentObject
    {
      get { return m_oRefObject; }
      // The cast throws for any other module type, while null is stored as is.
      set { m_oRefObject = (cPartsSenseFixer) value; }
    }
  }
}
