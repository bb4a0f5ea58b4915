using System;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
  /// <summary>
  /// Editor del corrector de picos: el módulo no tiene parámetros, sólo se describe.
  /// </summary>
  internal class cSpikeFixerEditor : cGpcCleaner.IGpcCleanerModuleEditor
  {
    private cSpikeFixer m_oRefObject = null;
    private Label m_stInfo;

    public cSpikeFixerEditor(cGpcCleaner oGPCProgram) : base(oGPCProgram)
    {
      m_stInfo = new Label();
      m_stInfo.Dock = DockStyle.Fill;
      m_stInfo.Text = "Elimina los picos: un vértice seguido de su propio anterior (A, B, A) deja A.";
      Controls.Add(m_stInfo);
    }

    public override cGpcCleaner.IGpcCleanerModule CurrentObject
    {
      get { return m_oRefObject; }
      set { m_oRefObject = (cSpikeFixer) value; }
    }
  }
}
