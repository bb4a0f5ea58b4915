namespace LORVETEC.Utils.GUI.CommonControls
{
	/// <summary>
	/// Valor de la segunda columna de un nodo de cTreeListView (Tag del nodo). El tipo del valor
	/// elige el editor: texto (o lista StringList), enumerado, booleano o entero.
	/// </summary>
	public class cTreeListViewItemValue
	{
		private object m_oValue;
		private bool m_bReadOnly;
		private string[] m_aStringList;

		public cTreeListViewItemValue(object oValue)
		{
			m_oValue = oValue;
		}

		public cTreeListViewItemValue(object oValue, bool bReadOnly) : this(oValue)
		{
			m_bReadOnly = bReadOnly;
		}

		public object Value
		{
			get { return m_oValue; }
			set { m_oValue = value; }
		}

		public bool ReadOnly
		{
			get { return m_bReadOnly; }
			set { m_bReadOnly = value; }
		}

		/// <summary>
		/// Valores que puede tomar un valor de texto; null o vacía para texto libre.
		/// </summary>
		public string[] StringList
		{
			get { return m_aStringList; }
			set { m_aStringList = value; }
		}

		public override string ToString()
		{
			return (m_oValue != null) ? m_oValue.ToString() : "";
		}
	}
}
