using System;
using System.Data;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// DataSet tipado de cImageLocator: la tabla 'cTransformVTX' con los pares de puntos de control
	/// de la imagen seleccionada, en el orden de cTransformVTX.ToItemArray (origen x1, y1, z1,
	/// destino x2, y2, z2, error del vértice, Ignorar y error global).
	/// </summary>
	[Serializable]
	internal class Dataset : DataSet
	{
		internal class cTransformVTXDataTable : DataTable
		{
			public cTransformVTXDataTable() : base("cTransformVTX")
			{
				foreach (string sName in new string[] { "x1", "y1", "z1", "x2", "y2", "z2", "VtxError" })
					Columns.Add(sName, typeof(double)).DefaultValue = 0.0;
				Columns.Add("Ignore", typeof(bool)).DefaultValue = false;
				Columns.Add("GlbError", typeof(double)).DefaultValue = 0.0;
			}
		}

		private readonly cTransformVTXDataTable m_oTransformVTX = new cTransformVTXDataTable();

		public Dataset()
		{
			Tables.Add(m_oTransformVTX);
		}

		public cTransformVTXDataTable cTransformVTX { get { return m_oTransformVTX; } }
	}
}
