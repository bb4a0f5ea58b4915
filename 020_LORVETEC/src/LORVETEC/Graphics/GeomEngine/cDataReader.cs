/*
 * Adapts an in-memory DataTable, or a chosen set of its rows, to the IDataReader interface so that
 * code expecting a database reader can consume it. Both constructors end with a DataTableReader
 * stored in m_oReader. Every interface member forwards straight to that reader, so the read
 * position, closing and field access all behave as the DataTableReader does.
 */
using System;
using System.Data;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Lector de datos (IDataReader) sobre una tabla en memoria o sobre unas filas escogidas de
	/// ella: lee con un DataTableReader.
	/// </summary>
	public class cDataReader : IDataReader
	{
		/// <summary>
		/// Set once in a constructor and never replaced, so after Close or Dispose the wrapper has
		/// no other reader to fall back on.
		/// </summary>
		private DataTableReader m_oReader;

		public cDataReader(DataTable oTable)
		{
			m_oReader = new DataTableReader(oTable);
		}

		/// <summary>Las filas se copian a una tabla con el esquema de la primera.</summary>
		public cDataReader(DataRow[] oRows)
		{
			// Clone copies only the column schema of the first row's table, so oRows needs at
			// least one element and all rows must fit that schema.
			DataTable oTable = oRows[0].Table.Clone();
			// ImportRow copies each row into the new table, so the reader works over copies and
			// the source rows stay in their own tables.
			foreach (DataRow oRow in oRows)
				oTable.ImportRow(oRow);
			m_oReader = new DataTableReader(oTable);
		}

		public int Depth { get { return m_oReader.Depth; } }
		public bool IsClosed { get { return m_oReader.IsClosed; } }
		public int RecordsAffected { get { return m_oReader.RecordsAffected; } }
		public int FieldCount { get { return m_oReader.FieldCount; } }
		public object this[int i] { get { return m_oReader[i]; } }
		public object this[string name] { get { return m_oReader[name]; } }
		public void Close() { m_oReader.Close(); }
		public void Dispose() { m_oReader.Dispose(); }
		public DataTable GetSchemaTable() { return m_oReader.GetSchemaTable(); }
		public bool NextResult() { return m_oReader.NextResult(); }
		public bool Read() { return m_oReader.Read(); }
		public bool GetBoolean(int i) { return m_oReader.GetBoolean(i); }
		public byte GetByte(int i) { return m_oReader.GetByte(i); }
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return m_oReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
		public char GetChar(int i) { return m_oReader.GetChar(i); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return m_oReader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
		public IDataReader GetData(int i) { return ((IDataReader)m_oReader).GetData(i); }
		public string GetDataTypeName(int i) { return m_oReader.GetDataTypeName(i); }
		public DateTime GetDateTime(int i) { return m_oReader.GetDateTime(i); }
		public decimal GetDecimal(int i) { return m_oReader.GetDecimal(i); }
		public double GetDouble(int i) { return m_oReader.GetDouble(i); }
		public Type GetFieldType(int i) { return m_oReader.GetFieldType(i); }
		public float GetFloat(int i) { return m_oReader.GetFloat(i); }
		public Guid GetGuid(int i) { return m_oReader.GetGuid(i); }
		public short GetInt16(int i) { return m_oReader.GetInt16(i); }
		public int GetInt32(int i) { return m_oReader.GetInt32(i); }
		public long GetInt64(int i) { return m_oReader.GetInt64(i); }
		public string GetName(int i) { return m_oReader.GetName(i); }
		public int GetOrdinal(string name) { return m_oReader.GetOrdinal(name); }
		public string GetString(int i) { return m_oReader.GetString(i); }
		public object GetValue(int i) { return m_oReader.GetValue(i); }
		public int GetValues(object[] values) { return m_oReader.GetValues(values); }
		public bool IsDBNull(int i) { return m_oReader.IsDBNull(i); }
	}
}
