/*
 * Loads a whole text point file into a list on Open, one tPoint3D per line that parses, and serves
 * records from that list by index. Each record is a one-point PointZ element with no fields.
 * Changes go to both the list and the file: AppendElement adds lines at the end, while
 * UpdateElement and DeleteElement rewrite the entire file from the list. The record count, current
 * index and field definition are base-class members kept in step with the list.
 */
namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// Implementación de I/O de archivos de texto de puntos (*.xyz): un punto por línea, "x y z"
	/// separados por espacios, tabuladores, comas o punto y coma (z opcional). Cada línea es un
	/// registro de tipo PointZ sin atributos; las líneas que no son puntos se ignoran.
	/// </summary>
	internal class cXyzFileIO : IGisRecordset
	{
		/// <summary>
		/// Used with RemoveEmptyEntries, so runs of mixed separators count as one. Because a comma
		/// separates items, numbers must use '.' as the decimal mark.
		/// </summary>
		private static readonly char[] ms_pSeparators = { ' ', '\t', ',', ';' };
		private string m_sSourceName = null;
		private bool m_bReadOnly = true;
		private List<tPoint3D> m_aPoints = null;

		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			// Opening again drops the previous list first.
			if (IsOpen()) Close();
			m_aPoints = new List<tPoint3D>();
			using (StreamReader oReader = new StreamReader(sSourceName))
			{
				string sLine;
				while ((sLine = oReader.ReadLine()) != null)
				{
					string[] pItems = sLine.Split(ms_pSeparators, StringSplitOptions.RemoveEmptyEntries);
					double x, y, z = 0;
					// A line is skipped when it has fewer than two items, when x or y fails to
					// parse, or when a third item is present but not a number. Items after the
					// third are ignored. For example, "1.5,2;3" gives (1.5,2,3), "4 5" gives
					// (4,5,0), and "a 1 2" is skipped.
					if (pItems.Length < 2 || !double.TryParse(pItems[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
						!double.TryParse(pItems[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ||
						(pItems.Length > 2 && !double.TryParse(pItems[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))) continue;
					m_aPoints.Add(new tPoint3D(x, y, z));
				}
			}
			m_sSourceName = sSourceName; m_bReadOnly = bReadOnly;
			m_oFields = new cFieldsDef(); m_iRecordCount = m_aPoints.Count; m_iRecordIndex = -1;
			return true;
		}
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			// Creates or truncates the file and reopens it writable; the seed recordset is not
			// used.
			File.WriteAllText(sSourceName, string.Empty);
			return Open(sSourceName, false, oUserParameters);
		}
		public override void Close() { m_aPoints = null; m_sSourceName = null; m_iRecordCount = 0; m_iRecordIndex = -1; }
		public override bool IsOpen() { return m_aPoints != null; }
		public override string GetSourceName() { return (m_sSourceName == null) ? string.Empty : m_sSourceName; }
		public override string GetTableName() { return Path.GetFileNameWithoutExtension(GetSourceName()); }
		public override cFieldsDef GetTableDef() { return m_oFields; }
		public override int GetRecordCount() { return m_iRecordCount; }
		public override object GetFieldValue(int index) { return null; }
		/// <summary>
		/// Stores the index without a range check; GetElementDef is where ranges are enforced.
		/// </summary>
		public override void MoveTo(int index) { m_iRecordIndex = index; }
		public override eShapeFileType GetShapeType() { return eShapeFileType.PointZ; }
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
		{
			if (m_iRecordCount <= 0) return false;
			// When bAssignMemory is false, the caller's array must already hold at least
			// m_iRecordCount entries. Positions are simply 0..count-1.
			if (bAssignMemory) ppFposArray = new int[m_iRecordCount];
			for (int i = 0; i < m_iRecordCount; i++) ppFposArray[i] = i;
			return true;
		}
		public override bool GetElementDef(int index, cElement oElement)
		{
			if (!IsOpen() || index < 0 || index >= m_iRecordCount) return false;
			m_iRecordIndex = index;
			oElement.Type = eGeometryTypes.Point;
			// Sizes the geometry for one point; GetElement then writes that point.
			oElement.Geometry.Init(1, 1);
			return true;
		}
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			if (!GetElementDef(index, oElement)) return false;
			oElement.Geometry.pPoints[0] = m_aPoints[index];
			return true;
		}
		public override cExtent GetExtent()
		{
			return (IsOpen() && m_aPoints.Count > 0) ? new cExtent(m_aPoints.ToArray()) : new cExtent(true);
		}
		/// <summary>
		/// Cada punto del elemento es un registro; devuelve el índice del primero.
		/// </summary>
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			if (!IsOpen() || m_bReadOnly || oElement.Geometry.NumPoints <= 0) return -1;
			// Each point becomes its own record. Appending a 3-point element to a 10-record file
			// creates records 10, 11 and 12 and returns 10.
			int iFirst = m_aPoints.Count;
			using (StreamWriter oWriter = File.AppendText(m_sSourceName))
			{
				for (int i = 0; i < oElement.Geometry.NumPoints; i++)
				{
					m_aPoints.Add(oElement.Geometry.pPoints[i]);
					oWriter.WriteLine(ToLine(oElement.Geometry.pPoints[i]));
				}
			}
			m_iRecordCount = m_aPoints.Count;
			return iFirst;
		}
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			if (!IsOpen() || m_bReadOnly || index < 0 || index >= m_iRecordCount || oElement.Geometry.NumPoints <= 0) return -1;
			// Only the element's first point replaces the record.
			m_aPoints[index] = oElement.Geometry.pPoints[0];
			WriteAll();
			return index;
		}
		public override bool DeleteElement(int index)
		{
			if (!IsOpen() || m_bReadOnly || index < 0 || index >= m_iRecordCount) return false;
			m_aPoints.RemoveAt(index); m_iRecordCount = m_aPoints.Count;
			WriteAll();
			return true;
		}
		private static string ToLine(tPoint3D pt)
		{
			// Writes round-trip invariant text with z always present, so a reread gives the same
			// doubles.
			return pt.x.ToString("R", CultureInfo.InvariantCulture) + " " + pt.y.ToString("R", CultureInfo.InvariantCulture) + " " + pt.z.ToString("R", CultureInfo.InvariantCulture);
		}
		private void WriteAll()
		{
			// The false argument overwrites the file instead of appending, so the file ends up
			// matching the list exactly.
			using (StreamWriter oWriter = new StreamWriter(m_sSourceName, false))
			{
				foreach (tPoint3D pt in m_aPoints) oWriter.WriteLine(ToLine(pt));
			}
		}
	}
}
