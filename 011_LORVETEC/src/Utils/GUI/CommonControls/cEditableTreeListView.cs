using System.Collections.ObjectModel;

namespace LORVETEC.Utils.GUI.CommonControls
{
	/// <summary>
	/// Lista editable cuyos elementos (cTreeListViewItem) tienen elementos hijos.
	/// </summary>
	public class cEditableTreeListView : cEditableListView
	{
		/// <summary>
		/// Hijos de un elemento. Solo guarda la lista: el elemento hijo fija su padre
		/// (cTreeListViewItem.Parent) antes de añadirse.
		/// </summary>
		public class cTreeListViewItemCollection : Collection<cTreeListViewItem>
		{
			private cTreeListViewItem m_oOwner;

			public cTreeListViewItemCollection(cTreeListViewItem oOwner)
			{
				m_oOwner = oOwner;
			}

			public cTreeListViewItem Owner
			{
				get { return m_oOwner; }
			}
		}
	}
}
