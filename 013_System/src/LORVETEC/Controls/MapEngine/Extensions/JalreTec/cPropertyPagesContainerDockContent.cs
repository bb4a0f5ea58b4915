/*
 * Dockable panel, floating or docked left or right and placed on the right by default, filled by a
 * cPropertyPagesContainer. Show loads an object's property pages into the container before showing
 * the panel, and Clear empties the container.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Utils.GUI.PropertyPages;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	/// <summary>
	/// Panel acoplable con las páginas de propiedades de un objeto (un cPropertyPagesContainer).
	/// </summary>
	public class cPropertyPagesContainerDockContent : DockContent
	{
		cPropertyPagesContainer m_oContainer = new cPropertyPagesContainer();

		public cPropertyPagesContainerDockContent()
		{
			m_oContainer.Dock = DockStyle.Fill;
			Controls.Add(m_oContainer);
			DockableAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight;
			ShowHint = DockState.DockRight;
		}

		public void Show(DockPanel oDockPanel, iPropertyPages oObject)
		{
			m_oContainer.SetPropertyPages(oObject);
			Show(oDockPanel);
		}

		public void Clear()
		{
			m_oContainer.Clear();
		}
	}
}
