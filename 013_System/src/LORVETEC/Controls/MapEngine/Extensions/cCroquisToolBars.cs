using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LORVETEC.Controls.WinFormsUI;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Barra flotante de herramientas del croquis: un botón por herramienta de la configuración
	/// (cCroquisEditor.cToolBase.SetInToolBar). La plantilla y las unidades usan cada una la suya.
	/// </summary>
	internal class cCroquisToolBar : DockContent
	{
		protected ToolStrip m_tsTools;
		Dictionary<int, cCroquisEditor.cToolBase> m_mTools = null;

		public cCroquisToolBar(string sTitle)
		{
			m_tsTools = new ToolStrip();
			m_tsTools.Dock = DockStyle.Fill;
			m_tsTools.LayoutStyle = ToolStripLayoutStyle.Flow;
			Controls.Add(m_tsTools);
			Text = sTitle;
			ClientSize = new System.Drawing.Size(200, 50);
			DockableAreas = DockAreas.Float | DockAreas.DockTop | DockAreas.DockBottom;
			ShowHint = DockState.Float;
		}

		/// <summary>Las herramientas de la barra, por Id; null la deja vacía.</summary>
		public Dictionary<int, cCroquisEditor.cToolBase> Tools
		{
			get { return m_mTools; }
			set
			{
				m_mTools = value;
				m_tsTools.Items.Clear();
				if (m_mTools != null)
					foreach (cCroquisEditor.cToolBase oTool in m_mTools.Values)
						oTool.SetInToolBar(m_tsTools);
			}
		}
	}

	/// <summary>Herramientas de las plantas (PLANTAGENERAL).</summary>
	internal class cFloorToolBar : cCroquisToolBar
	{
		public cFloorToolBar() : base("Planta") { }
	}

	/// <summary>Herramientas de las unidades urbanas (UNIDADURBANA).</summary>
	internal class cUnitToolBar : cCroquisToolBar
	{
		public cUnitToolBar() : base("Unidades") { }
	}
}
