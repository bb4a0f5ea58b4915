using System;
using System.Data;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// DataSet tipado del diálogo cGisFileFactoryDlg: la tabla 'cFieldDef' (Name, Type, Width)
	/// con la estructura de campos a crear y la tabla 'cParameterDef' (Name, Value) con los
	/// parámetros de usuario del formato.
	/// </summary>
	[Serializable]
	internal class Dataset : DataSet
	{
		internal class cFieldDefDataTable : DataTable
		{
			public cFieldDefDataTable() : base("cFieldDef")
			{
				Columns.Add("Name", typeof(string));
				Columns.Add("Type", typeof(int));
				Columns.Add("Width", typeof(int));
			}
		}

		internal class cParameterDefDataTable : DataTable
		{
			public cParameterDefDataTable() : base("cParameterDef")
			{
				Columns.Add("Name", typeof(string));
				Columns.Add("Value", typeof(string));
			}
		}

		private readonly cFieldDefDataTable m_oFieldDef = new cFieldDefDataTable();
		private readonly cParameterDefDataTable m_oParameterDef = new cParameterDefDataTable();

		public Dataset()
		{
			Tables.Add(m_oFieldDef);
			Tables.Add(m_oParameterDef);
		}

		public cFieldDefDataTable cFieldDef { get { return m_oFieldDef; } }
		public cParameterDefDataTable cParameterDef { get { return m_oParameterDef; } }
	}
}
