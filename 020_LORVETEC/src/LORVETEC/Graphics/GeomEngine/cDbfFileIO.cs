/*
 * Reads and writes a dBASE table directly through a FileStream, keeping the field layout, the
 * record count and a one-record byte buffer in memory. Open or Create set up the stream and the
 * layout. MoveTo loads one record into m_pRecord, and GetFieldValue decodes text from that buffer.
 * Writes follow the order MoveTo then EditRecord (or CreateRecord), then SetFieldValue calls, then
 * SaveRecord. Adding or deleting a field rewrites the whole file through WriteStructure, carrying
 * the old values over by field name, and SQL queries go through an ODBC connection instead of the
 * stream.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Tabla alfanumérica dBASE (.dbf) de los ShapeFiles: cabecera de 32 bytes, descriptores de
	/// campo de 32 bytes terminados en 0x0D, registros de longitud fija con marca de borrado
	/// (' ' ó '*') y 0x1A al final. El byte 29 es el código de idioma (página de códigos) y el
	/// bit 0x01 del byte 28 indica un índice '.cdx' asociado.
	/// </summary>
	public class cDbfFileIO : IDisposable
	{
		/// <summary>
		/// Offset is the byte position of the field inside a record; it starts at 1 because byte 0
		/// holds the deletion mark.
		/// </summary>
		private class _cDbfField
		{
			public string Name;
			public char Type;
			public int Width;
			public int Decimals;
			public int Offset;
		}

		private FileStream m_oFstream = null;
		private string m_sFileName = null;
		private bool m_bReadOnly = true;
		private ArrayList m_oFields = new ArrayList();
		private int m_iRecordCount = 0;
		private int m_iHeaderLength = 0;
		/// <summary>
		/// Starts at 1, the deletion mark alone; the real value comes from ReadHeader or
		/// WriteStructure.
		/// </summary>
		private int m_iRecordLength = 1;
		private byte m_bLanguageId = 0x03;
		private byte m_bTableFlags = 0;
		/// <summary>
		/// m_iCurrentIpos is the record held in m_pRecord and m_iEditIpos the record SaveRecord
		/// will write, each -1 when there is none; an edit index equal to m_iRecordCount means a
		/// new record to append.
		/// </summary>
		private int m_iCurrentIpos = -1;
		private byte[] m_pRecord = null;
		private int m_iEditIpos = -1;
		/// <summary>
		/// Built lazily by TextEncoding; every change of the language byte sets it back to null so
		/// that it is rebuilt.
		/// </summary>
		private Encoding m_oEncoding = null;

		public cDbfFileIO()
		{
		}

		public void Dispose()
		{
			if (IsOpen()) Close();
		}

		#region Abrir, crear y cerrar
		/// <summary>
		/// Returns false only when the file does not exist; a header that fails to parse closes the
		/// stream and the exception propagates, so the object is not left open with a bad layout.
		/// </summary>
		public bool Open(string sFileName, bool bReadOnly)
		{
			if (IsOpen()) Close();
			if (!File.Exists(sFileName)) return false;

			m_oFstream = new FileStream(sFileName, FileMode.Open, bReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
			m_sFileName = sFileName;
			m_bReadOnly = bReadOnly;
			try
			{
				ReadHeader();
			}
			catch
			{
				Close();
				throw;
			}
			return true;
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, and WriteStructure with no old fields writes
		/// an empty table: a 33-byte header (32 plus the 0x0D), record length 1 and the trailing
		/// 0x1A.
		/// </summary>
		public bool Create(string sFileName)
		{
			if (IsOpen()) Close();
			m_oFstream = new FileStream(sFileName, FileMode.Create, FileAccess.ReadWrite);
			m_sFileName = sFileName;
			m_bReadOnly = false;
			m_oFields = new ArrayList();
			m_iRecordCount = 0;
			m_bLanguageId = 0x03;
			m_bTableFlags = 0;
			m_oEncoding = null;
			WriteStructure(new ArrayList());
			return true;
		}

		public void Close()
		{
			if (m_oFstream != null)
			{
				m_oFstream.Close();
				m_oFstream = null;
			}
			// Clearing the cursor makes a later MoveTo reload from disk, even for the same index.
			m_iCurrentIpos = -1;
			m_iEditIpos = -1;
			m_pRecord = null;
		}

		public bool IsOpen()
		{
			return m_oFstream != null;
		}
		#endregion

		#region Cabecera y estructura
		private void ReadHeader()
		{
			BinaryReader oFreader = new BinaryReader(m_oFstream);
			m_oFstream.Position = 0;
			// Skips the version byte and the three date bytes; only the count, the lengths, the
			// flags and the language byte are kept.
			oFreader.ReadByte();
			oFreader.ReadBytes(3);
			m_iRecordCount = oFreader.ReadInt32();
			m_iHeaderLength = oFreader.ReadInt16();
			m_iRecordLength = oFreader.ReadInt16();
			oFreader.ReadBytes(16);
			m_bTableFlags = oFreader.ReadByte();
			m_bLanguageId = oFreader.ReadByte();
			oFreader.ReadBytes(2);
			m_oEncoding = null;

			m_oFields = new ArrayList();
			int iOffset = 1;
			// Descriptors are read while a whole 32-byte block still fits before m_iHeaderLength,
			// stopping early at the 0x0D terminator.
			while (m_oFstream.Position + 32 <= m_iHeaderLength)
			{
				byte[] pDesc = oFreader.ReadBytes(32);
				if (pDesc[0] == 0x0D) break;
				_cDbfField oField = new _cDbfField();
				// The name ends at the first zero byte among the first 11, or takes all 11 if
				// there is none.
				int iLen = Array.IndexOf(pDesc, (byte) 0, 0, 11);
				oField.Name = Encoding.ASCII.GetString(pDesc, 0, iLen < 0 ? 11 : iLen).Trim();
				oField.Type = (char) pDesc[11];
				oField.Width = pDesc[16];
				oField.Decimals = pDesc[17];
				oField.Offset = iOffset;
				iOffset += oField.Width;
				m_oFields.Add(oField);
			}
			// The field widths plus the deletion byte must equal the record length from the
			// header, or the offsets would read the wrong bytes. Example: widths 10 and 5 give
			// 1+10+5 = 16.
			if (m_iRecordCount < 0 || iOffset != m_iRecordLength)
				throw new InvalidDataException("Cabecera DBF incoherente: " + m_sFileName);
		}

		private void WriteHeader()
		{
			BinaryWriter oFwriter = new BinaryWriter(m_oFstream);
			DateTime dtNow = DateTime.Now;
			m_oFstream.Position = 0;
			oFwriter.Write((byte) 0x03);
			// The year since 1900, month and day of the moment of writing, so every header rewrite
			// refreshes them.
			oFwriter.Write((byte) (dtNow.Year - 1900));
			oFwriter.Write((byte) dtNow.Month);
			oFwriter.Write((byte) dtNow.Day);
			oFwriter.Write(m_iRecordCount);
			oFwriter.Write((short) m_iHeaderLength);
			oFwriter.Write((short) m_iRecordLength);
			oFwriter.Write(new byte[16]);
			oFwriter.Write(m_bTableFlags);
			oFwriter.Write(m_bLanguageId);
			oFwriter.Write(new byte[2]);
			foreach (_cDbfField oField in m_oFields)
			{
				byte[] pDesc = new byte[32];
				byte[] pName = Encoding.ASCII.GetBytes(oField.Name);
				// At most 10 name bytes are written, leaving byte 10 zero so that ReadHeader finds
				// the end of the name.
				Array.Copy(pName, pDesc, Math.Min(10, pName.Length));
				pDesc[11] = (byte) oField.Type;
				pDesc[16] = (byte) oField.Width;
				pDesc[17] = (byte) oField.Decimals;
				oFwriter.Write(pDesc);
			}
			oFwriter.Write((byte) 0x0D);
			oFwriter.Flush();
		}

		/// <summary>
		/// Reescribe el fichero con la estructura de campos actual, conservando los valores de
		/// los campos que ya existían (pOldFields: la estructura anterior).
		/// </summary>
		private void WriteStructure(ArrayList pOldFields)
		{
			// Every old record is read into memory first, using the old header and record lengths
			// still held in the fields, because the file is then truncated and both lengths are
			// recomputed.
			byte[][] pOldRecords = new byte[m_iRecordCount][];
			int iOldRecordLength = m_iRecordLength;
			int[] pOldOffsets = new int[pOldFields.Count];
			for (int i = 0; i < pOldFields.Count; i++) pOldOffsets[i] = ((_cDbfField) pOldFields[i]).Offset;
			for (int i = 0; i < m_iRecordCount; i++)
			{
				m_oFstream.Position = m_iHeaderLength + (long) i * iOldRecordLength;
				pOldRecords[i] = new byte[iOldRecordLength];
				m_oFstream.Read(pOldRecords[i], 0, iOldRecordLength);
			}

			int iOffset = 1;
			foreach (_cDbfField oField in m_oFields)
			{
				oField.Offset = iOffset;
				iOffset += oField.Width;
			}
			m_iRecordLength = iOffset;
			// 32 bytes of table header, 32 per descriptor and 1 for the 0x0D; with 3 fields that
			// is 32+96+1 = 129.
			m_iHeaderLength = 32 + 32 * m_oFields.Count + 1;

			m_oFstream.SetLength(0);
			WriteHeader();
			for (int i = 0; i < m_iRecordCount; i++)
			{
				byte[] pRecord = BlankRecord();
				// The old deletion mark is kept, so deleted records stay deleted after a
				// restructure.
				pRecord[0] = pOldRecords[i][0];
				foreach (_cDbfField oField in m_oFields)
					for (int j = 0; j < pOldFields.Count; j++)
					{
						_cDbfField oOld = (_cDbfField) pOldFields[j];
						// Values move by field name, case-insensitively, copying as many bytes as
						// the narrower width allows; an old width of 20 copied into a width of 10
						// keeps the first 10 bytes. A new field stays blank, and a removed field
						// is dropped.
						if (string.Compare(oOld.Name, oField.Name, true) == 0)
							Array.Copy(pOldRecords[i], pOldOffsets[j], pRecord, oField.Offset, Math.Min(oOld.Width, oField.Width));
					}
				m_oFstream.Write(pRecord, 0, pRecord.Length);
			}
			m_oFstream.WriteByte(0x1A);
			m_oFstream.Flush();
			// The layout has changed, so any loaded or pending record is discarded and the caller
			// must call MoveTo again.
			m_iCurrentIpos = -1;
			m_pRecord = null;
			m_iEditIpos = -1;
		}

		private byte[] BlankRecord()
		{
			byte[] pRecord = new byte[m_iRecordLength];
			for (int i = 0; i < pRecord.Length; i++) pRecord[i] = (byte) ' ';
			return pRecord;
		}

		public cFieldsDef GetTableDef()
		{
			cFieldsDef oTableDef = new cFieldsDef();
			foreach (_cDbfField oField in m_oFields)
				oTableDef.Add(new cFieldDef(oField.Name, ToPropertyType(oField), oField.Width, oField.Decimals));
			return oTableDef;
		}

		private static ePropertyTypes ToPropertyType(_cDbfField oField)
		{
			// 'N' counts as integer only when it has no decimals; any letter not listed, such as
			// 'C' or 'D', is read as a string.
			switch (oField.Type)
			{
				case 'N':
					return oField.Decimals == 0 ? ePropertyTypes.Integer : ePropertyTypes.Double;
				case 'F':
				case 'B':
					return ePropertyTypes.Double;
				case 'I':
					return ePropertyTypes.Integer;
				case 'L':
					return ePropertyTypes.Boolean;
				default:
					return ePropertyTypes.String;
			}
		}

		/// <summary>Tipo dBASE, anchura y decimales para un tipo de propiedad.</summary>
		internal static void ToDbfType(ePropertyTypes eType, ref int iWidth, ref int iDecimals, out char cType)
		{
			// Missing widths get defaults (11 for integers, 19 for doubles, 254 for text), and
			// every width is capped at 254 at the end. A double with width 10 and no decimals gets
			// Math.Min(11, 8) = 8 decimals; with the default width of 19 it gets 11.
			switch (eType)
			{
				case ePropertyTypes.Integer:
				case ePropertyTypes.IntegerP:
					cType = 'N';
					if (iWidth <= 0) iWidth = 11;
					iDecimals = 0;
					break;
				case ePropertyTypes.Double:
				case ePropertyTypes.DoubleP:
					cType = 'N';
					if (iWidth <= 0) iWidth = 19;
					if (iDecimals <= 0) iDecimals = Math.Min(11, iWidth - 2);
					break;
				case ePropertyTypes.Boolean:
					cType = 'L';
					iWidth = 1;
					iDecimals = 0;
					break;
				default:
					cType = 'C';
					if (iWidth <= 0) iWidth = 254;
					iDecimals = 0;
					break;
			}
			if (iWidth > 254) iWidth = 254;
		}

		public int AddField(cFieldDef oFieldDef)
		{
			return AddField(oFieldDef.Name, oFieldDef.Type, oFieldDef.Width, oFieldDef.Decimals);
		}

		/// <summary>Añade un campo; los registros existentes lo reciben en blanco.</summary>
		public int AddField(string sName, ePropertyTypes eType, int iWidth, int iDecimals)
		{
			// AddField throws on a read-only table, while DeleteField only returns false.
			if (m_bReadOnly) throw new InvalidOperationException("Tabla DBF abierta en sólo lectura");
			_cDbfField oField = new _cDbfField();
			// Names longer than 10 characters are cut to 10 so that they fit the descriptor.
			oField.Name = sName.Length > 10 ? sName.Substring(0, 10) : sName;
			ToDbfType(eType, ref iWidth, ref iDecimals, out oField.Type);
			oField.Width = iWidth;
			oField.Decimals = iDecimals;

			// The copy taken before the change lets WriteStructure find the old offsets of the
			// values.
			ArrayList pOldFields = new ArrayList(m_oFields);
			m_oFields.Add(oField);
			WriteStructure(pOldFields);
			return m_oFields.Count - 1;
		}

		public int AppendField(string sName, ePropertyTypes eType, int iWidth, int iDecimals)
		{
			return AddField(sName, eType, iWidth, iDecimals);
		}

		public bool DeleteField(string sName)
		{
			int index = IndexOfField(sName);
			if (index < 0 || m_bReadOnly) return false;
			ArrayList pOldFields = new ArrayList(m_oFields);
			m_oFields.RemoveAt(index);
			WriteStructure(pOldFields);
			return true;
		}

		public int IndexOfField(string sName)
		{
			for (int i = 0; i < m_oFields.Count; i++)
				if (string.Compare(((_cDbfField) m_oFields[i]).Name, sName, true) == 0) return i;
			return -1;
		}

		public int CodePage
		{
			get
			{
				// Language bytes not listed give 0, which TextEncoding treats as code page 1252.
				switch (m_bLanguageId)
				{
					case 0x01: return 437;
					case 0x02: return 850;
					case 0x03: case 0x57: return 1252;
					case 0x64: return 852;
					case 0x65: return 865;
					case 0x66: return 866;
					case 0xC8: return 1250;
					case 0xC9: return 1251;
					default: return 0;
				}
			}
			set
			{
				switch (value)
				{
					case 437: m_bLanguageId = 0x01; break;
					case 850: m_bLanguageId = 0x02; break;
					case 852: m_bLanguageId = 0x64; break;
					case 865: m_bLanguageId = 0x65; break;
					case 866: m_bLanguageId = 0x66; break;
					case 1250: m_bLanguageId = 0xC8; break;
					case 1251: m_bLanguageId = 0xC9; break;
					// Code pages that have no language byte here fall back to 0x03, which reads
					// back as 1252.
					default: m_bLanguageId = 0x03; break;
				}
				m_oEncoding = null;
				// On a writable table the header is rewritten at once; on a read-only table the
				// change only affects decoding in memory.
				if (!m_bReadOnly) WriteHeader();
			}
		}

		public bool HasCDX
		{
			get { return (m_bTableFlags & 0x01) != 0; }
			set
			{
				m_bTableFlags = (byte) (value ? (m_bTableFlags | 0x01) : (m_bTableFlags & ~0x01));
				if (!m_bReadOnly) WriteHeader();
			}
		}

		private Encoding TextEncoding
		{
			get
			{
				if (m_oEncoding == null)
				{
					// If Encoding.GetEncoding rejects the code page, a fixed fallback encoding is
					// used instead.
					try { m_oEncoding = Encoding.GetEncoding(CodePage > 0 ? CodePage : 1252); }
					catch { m_oEncoding = Encoding.GetEncoding(28591); }
				}
				return m_oEncoding;
			}
		}
		#endregion

		#region Registros
		public int GetRecordCount()
		{
			return m_iRecordCount;
		}

		public int GetCurrentIpos()
		{
			return m_iCurrentIpos;
		}

		public void SetCurrentIpos(int index)
		{
			MoveTo(index);
		}

		public void MoveTo(int index)
		{
			// Moving to the record already loaded keeps the buffer, including unsaved edits; any
			// other move discards them and cancels editing.
			if (index == m_iCurrentIpos && m_pRecord != null) return;
			m_iCurrentIpos = index;
			m_iEditIpos = -1;
			m_pRecord = null;
			// Outside 0..count-1 the buffer stays null, so GetFieldValue returns null, IsDeleted
			// returns false and EditRecord fails until a valid move.
			if (index < 0 || index >= m_iRecordCount) return;
			m_pRecord = new byte[m_iRecordLength];
			m_oFstream.Position = m_iHeaderLength + (long) index * m_iRecordLength;
			m_oFstream.Read(m_pRecord, 0, m_iRecordLength);
		}

		public bool IsDeleted()
		{
			return m_pRecord != null && m_pRecord[0] == (byte) '*';
		}

		public object GetFieldValue(int index)
		{
			if (m_pRecord == null || index < 0 || index >= m_oFields.Count) return null;
			_cDbfField oField = (_cDbfField) m_oFields[index];
			string sValue = TextEncoding.GetString(m_pRecord, oField.Offset, oField.Width);
			// Text is parsed with the invariant culture, and unparseable numbers give 0 rather
			// than null.
			switch (ToPropertyType(oField))
			{
				case ePropertyTypes.Integer:
					sValue = sValue.Trim();
					long lValue;
					if (!long.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue)) return 0;
					// A value outside the int range comes back as a double, for example 3000000000
					// from an 11-wide field.
					if (lValue >= int.MinValue && lValue <= int.MaxValue) return (int) lValue;
					return (double) lValue;
				case ePropertyTypes.Double:
					double dValue;
					return double.TryParse(sValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) ? dValue : 0.0;
				case ePropertyTypes.Boolean:
					// Only a first character of T, t, Y or y counts as true, so a blank field
					// gives false.
					return sValue.Length > 0 && "TtYy".IndexOf(sValue[0]) != -1;
				default:
					return sValue.TrimEnd(' ', '\0');
			}
		}

		public object GetFieldValue(string sName)
		{
			return GetFieldValue(IndexOfField(sName));
		}

		public bool SetFieldValue(int index, object oValue)
		{
			// Values go only into the buffer, and only while a record is under edit; SaveRecord
			// puts them on disk.
			if (m_iEditIpos < 0 || m_pRecord == null || index < 0 || index >= m_oFields.Count) return false;
			_cDbfField oField = (_cDbfField) m_oFields[index];
			string sValue;
			if (oValue == null || oValue is DBNull)
				sValue = string.Empty;
			else switch (oField.Type)
			{
				case 'N':
				case 'F':
					double dValue = Convert.ToDouble(oValue, CultureInfo.InvariantCulture);
					// Fixed-point with the field's decimals, aligned right, and all asterisks if
					// wider than the field. With width 5 and 2 decimals, 3.5 gives ' 3.50', while
					// 123.456 gives '123.46', which is six characters and so becomes '*****'.
					sValue = dValue.ToString("F" + oField.Decimals, CultureInfo.InvariantCulture).PadLeft(oField.Width);
					if (sValue.Length > oField.Width) sValue = new string('*', oField.Width);
					break;
				case 'L':
					sValue = Convert.ToBoolean(oValue) ? "T" : "F";
					break;
				case 'D':
					sValue = (oValue is DateTime) ? ((DateTime) oValue).ToString("yyyyMMdd") : oValue.ToString();
					break;
				default:
					sValue = Convert.ToString(oValue, CultureInfo.InvariantCulture);
					break;
			}
			// The encoded bytes fill the field from the left and the rest is padded with spaces;
			// longer text is cut at the field width in bytes, and null or DBNull leave the field
			// blank.
			byte[] pValue = TextEncoding.GetBytes(sValue);
			for (int i = 0; i < oField.Width; i++)
				m_pRecord[oField.Offset + i] = i < pValue.Length ? pValue[i] : (byte) ' ';
			return true;
		}

		public bool SetFieldValue(string sName, object oValue)
		{
			return SetFieldValue(IndexOfField(sName), oValue);
		}

		/// <summary>Prepara el registro actual para modificarlo (ver SaveRecord).</summary>
		public bool EditRecord()
		{
			if (m_bReadOnly || m_pRecord == null) return false;
			m_iEditIpos = m_iCurrentIpos;
			return true;
		}

		/// <summary>Prepara un registro nuevo en blanco al final de la tabla.</summary>
		public bool CreateRecord()
		{
			if (m_bReadOnly || !IsOpen()) return false;
			m_pRecord = BlankRecord();
			// The new record takes index m_iRecordCount, which SaveRecord recognises as an append.
			m_iCurrentIpos = m_iEditIpos = m_iRecordCount;
			return true;
		}

		/// <summary>Escribe el registro en edición; si es nuevo actualiza la cabecera.</summary>
		public bool SaveRecord()
		{
			if (m_iEditIpos < 0 || m_pRecord == null) return false;
			m_oFstream.Position = m_iHeaderLength + (long) m_iEditIpos * m_iRecordLength;
			m_oFstream.Write(m_pRecord, 0, m_iRecordLength);
			// An append lands where the old 0x1A marker was, so a new marker is written after it
			// and the header is rewritten. Example: with 4 records, index 4 is written and the
			// count becomes 5.
			if (m_iEditIpos == m_iRecordCount)
			{
				m_iRecordCount++;
				m_oFstream.WriteByte(0x1A);
				WriteHeader();
			}
			m_oFstream.Flush();
			// Editing ends but the buffer stays loaded, so further changes need another
			// EditRecord.
			m_iEditIpos = -1;
			return true;
		}
		#endregion

		#region SQL
		/// <summary>
		/// Consulta SQL sobre la tabla por ADO, con el controlador ODBC de dBase sobre la carpeta
		/// del fichero (la tabla se llama como el fichero). Los textos vienen en la página de
		/// códigos de la tabla, así que se pide corregirla.
		/// </summary>
		public IDataReader ResolveQuerySQL(string sSQLdef, DataTable oLkTableDef, ref bool bNeedFixPageCode, out IDbConnection pDbConnection)
		{
			bNeedFixPageCode = true;
			// The driver opens the folder that holds the file as its database, so the SQL names
			// the table by the file name; the connection is handed back through pDbConnection.
			string sConnection = string.Format("Driver={{Microsoft dBase Driver (*.dbf)}};DriverID=277;Dbq={0};",
				Path.GetDirectoryName(Path.GetFullPath(m_sFileName)));
			return AdoHelper.OpenRecordset(sConnection, sSQLdef, oLkTableDef, out pDbConnection);
		}
		#endregion

		/// <summary>Cambia el orden de bytes de un entero (big-endian de SHP/SHX y DBT).</summary>
		public static int SwapDbtInt32(int iValue)
		{
			uint u = (uint) iValue;
			// Reverses the four bytes, so 0x01020304 becomes 0x04030201; the uint cast makes the
			// right shifts fill with zeros instead of spreading the sign bit.
			return (int) ((u >> 24) | ((u >> 8) & 0x0000FF00) | ((u << 8) & 0x00FF0000) | (u << 24));
		}
	}
}
