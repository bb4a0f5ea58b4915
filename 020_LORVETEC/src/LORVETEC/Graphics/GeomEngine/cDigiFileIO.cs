using System;
using System.Drawing;
using System.Collections;
using System.Text;
using System.IO;

using LORVETEC.Graphics.GeomEngine.Digi;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Clase que implementa un gestor de fichero en formato DIGI.
	/// </summary>
	internal class cDigiFileIO: IGisRecordset, IDisposable
	{
		// Definiciones estructuras internas
		private struct _T_RdrSymbol
		{
			public Int32 Code;
			public byte  Type, Color, Style, Width, ixFont, ixSymbol;
			public void Initialize()
			{
				Code = 0;
				Type = Color = Style = Width = ixFont = ixSymbol = 0;
			}
		}
		// - Constantes y variables
		// - Variables miembro cDigiFileIO
		private FileStream		m_oFstream;
		private BinaryReader	m_oFreader;
		private System.IO.BinaryWriter		m_oFwriter;
		private string		m_sFileName = string.Empty;
		private ArrayList	m_mElmsIpos;
		private cExtent		m_oExtent;
		private tPoint3D	m_oOrgToUOR;
		private double		m_dDivToUOR;
		private TIPO_DAT	m_oHdrElement;
		private TIPO_MAX	m_oHdrExtent;
		/// <summary>
		/// An attribute row is an Int16 type, an Int32 value and a 6-byte field, 2 + 4 + 6 = 12
		/// bytes. GetFieldValue reads it and AppendElement writes it in that order.
		/// </summary>
		private static int	ATTRIBUTE_ROWSIZE = 12;
		private static LPOINT3D[]	ms_pCoorsBuffer = new LPOINT3D[15640];
		private Hashtable	m_mRdrSymbols;
		private int[]		mc_iRdrColors = new int[256];
		private static int	ms_iFalseBkColor = ClassHelper.ToRGB(251, 251, 251);

		/// <summary>
		/// Crea una instancia de la clase <see cref="cDigiFileIO" />.
		/// </summary>
		public cDigiFileIO()
		{
			m_oExtent	= new cExtent(true);
			m_oOrgToUOR	= new tPoint3D(0.0, 0.0, 0.0);
			m_dDivToUOR	= 1000.0;
			m_oHdrElement	= new TIPO_DAT();	m_oHdrElement.Initialize();
			m_oHdrExtent	= new TIPO_MAX();	m_oHdrExtent.Initialize();
			mc_iRdrColors[0] = -1;
		}
		/// <summary>
		/// Descarga esta instancia de la clase <see cref="cDigiFileIO" />.
		/// </summary>
		~cDigiFileIO()
		{
			// The finalizer closes the file through Dispose, which also writes the origin file
			// when the file was writable.
			Dispose();
		}
		/// <summary>
		/// Libera los recursos no administrados usados por la clase  y, opcionalmente, libera los recursos administrados.
		/// </summary>
		public void Dispose()
		{
			if (IsOpen())
				Close();
		}
		/// <summary>
		/// Abre una fuente de datos.
		/// </summary>
		/// <param name="sSourceName">Nombre del fichero.</param>
		/// <param name="bReadOnly">Indicador de apertura en modo de sólo lectura o no.</param>
		/// <param name="oUserParameters">Parámetros aditionales (<see cref="Hashtable" />).</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			// An instance holds only one file at a time.
			if (m_oFstream != null)
				throw new Exception("Ya existe un fichero BIN abierto. Ciérrelo antes de abrir otro.");

			//Comprobar si existe fichero de extensión *binorg que modifica características.
			string s = System.IO.Path.GetDirectoryName(sSourceName) + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(sSourceName) + ".binorg";
			// Origin and divisor come from <name>.binorg, or else from global.binorg in the same
			// folder. The four lines are x, y, z and the divisor, in English number format.
			if (!System.IO.File.Exists(s))
				s = System.IO.Path.GetDirectoryName(sSourceName) + System.IO.Path.DirectorySeparatorChar + "global.binorg";
			// A bad or short file is ignored. Values read before the failure are kept, and the
			// rest stay at the defaults of origin 0 and divisor 1000.
			if (System.IO.File.Exists(s))
				try
				{
					TextReader txtRead	= new StreamReader(s);
					m_oOrgToUOR.x	= Convert.ToDouble(txtRead.ReadLine(), ClassHelper.EngCultureInfo);
					m_oOrgToUOR.y	= Convert.ToDouble(txtRead.ReadLine(), ClassHelper.EngCultureInfo);
					m_oOrgToUOR.z	= Convert.ToDouble(txtRead.ReadLine(), ClassHelper.EngCultureInfo);
					m_dDivToUOR		= Convert.ToDouble(txtRead.ReadLine(), ClassHelper.EngCultureInfo);
					txtRead.Close();
				}
				catch(Exception)
				{
				}
			try
			{
				m_oFstream	= new FileStream(sSourceName, FileMode.Open, bReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
				m_oFreader	= new BinaryReader(m_oFstream, Encoding.ASCII);
				if (!bReadOnly) m_oFwriter = new System.IO.BinaryWriter(m_oFstream, Encoding.ASCII);
				m_sFileName	= sSourceName;
				int iCount = GetRecordCount();
				// Moving to the first record loads its headers as the current record.
				if (iCount > 0) SetCurrentFpos(0);
			}
			catch (Exception e)
			{
				if (m_oFwriter != null)	{m_oFwriter.Close(); m_oFwriter	= null;}
				if (m_oFreader != null)	{m_oFreader.Close(); m_oFreader	= null;}
				if (m_oFstream != null)	{m_oFstream.Close(); m_oFstream	= null;}
				throw new Exception(
					string.Format("No ha sido posible abrir el fichero BIN ({0})\nError={1}", sSourceName, e.Message));
			}
			if (m_oFstream != null)
			{
				GetTableDef();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Crea una nueva fuente de datos de registros a partir de otro existente (opcional).
		/// </summary>
		/// <param name="sSourceName">Nombre de la fuente de datos.</param>
		/// <param name="oSeedRecordset">Recordset fuente.</param>
		/// <param name="oUserParameters">Parámetros aditionales (<see cref="Hashtable" />).</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			if (m_oFstream != null)
				throw new Exception("Ya existe un fichero BIN abierto. Ciérrelo antes de crear otro.");
			try
			{
				m_oFstream		= new FileStream(sSourceName, FileMode.Create, FileAccess.ReadWrite);
				m_oFreader		= new BinaryReader(m_oFstream, Encoding.ASCII);
				m_oFwriter		= new System.IO.BinaryWriter(m_oFstream, Encoding.ASCII);
				m_sFileName		= sSourceName;
				m_iRecordIndex	= m_iRecordCount = 0;
				m_mElmsIpos		= new ArrayList();
			}
			catch (Exception e)
			{
				if (m_oFwriter != null)	{m_oFwriter.Close(); m_oFwriter	= null;}
				if (m_oFreader != null)	{m_oFreader.Close(); m_oFreader	= null;}
				if (m_oFstream != null)	{m_oFstream.Close(); m_oFstream	= null;}
				throw new Exception(
					string.Format("No ha sido posible crear el fichero BIN ({0})\nError={1}", sSourceName, e.Message));
			}
			if (oUserParameters != null)
			{
				// "Origin" and "Precision" set the origin and divisor. When either is missing, the
				// origin is empty and the divisor is 1000.
				m_oOrgToUOR = oUserParameters.ContainsKey("Origin") ?
					new tPoint3D(oUserParameters["Origin"]) : tPoint3D.Empty;
				m_dDivToUOR = oUserParameters.ContainsKey("Precision") ?
					ClassHelper.ToDouble(oUserParameters["Precision"]) : 1000.0;
			}
			else
			{
				m_oOrgToUOR = tPoint3D.Empty;
				m_dDivToUOR = 1000.0;
			}
			if (m_oFstream != null)
			{
				GetTableDef();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Cierra una fuente de datos de registros.
		/// </summary>
		public override void Close()
		{
			m_oHdrElement.Initialize();
			m_oHdrExtent.Initialize();
			// This marks the palette as not loaded, so it is read again for the next file.
			mc_iRdrColors[0] = -1;
			if (m_oFwriter != null)
			{
				// Appending "org" to the file name gives, for a .bin file, the .binorg file that
				// Open reads. It is written only when the file was opened for writing.
				using (StreamWriter txtWrite = new StreamWriter(m_sFileName + "org"))
				{
					txtWrite.WriteLine(Convert.ToString(m_oOrgToUOR.x, ClassHelper.EngCultureInfo));
					txtWrite.WriteLine(Convert.ToString(m_oOrgToUOR.y, ClassHelper.EngCultureInfo));
					txtWrite.WriteLine(Convert.ToString(m_oOrgToUOR.z, ClassHelper.EngCultureInfo));
					txtWrite.WriteLine(Convert.ToString(m_dDivToUOR, ClassHelper.EngCultureInfo));
				}
			}
			if (m_mElmsIpos != null)
			{
				m_mElmsIpos.Clear();
				m_mElmsIpos = null;
			}
			if (m_oFields != null)
			{
				m_oFields.Clear();
				m_oFields = null;
			}
			if (m_oFwriter != null)	{m_oFwriter.Close(); m_oFwriter	= null;}
			if (m_oFreader != null)	{m_oFreader.Close(); m_oFreader	= null;}
			if (m_oFstream != null)	{m_oFstream.Close(); m_oFstream	= null;}
			m_sFileName = string.Empty;
			m_iRecordCount = m_iRecordIndex = 0;
			m_oExtent.Dummy();
		}
		/// <summary>
		/// Método que indica si la fuente de datos está abierta.
		/// </summary>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>).</returns>
		public override bool IsOpen()
		{
			return m_oFstream != null && m_oFstream.CanRead && m_oFstream.SafeFileHandle != null;
		}
		/// <summary>
		/// Método que retorna el nombre de la capa (en el caso de fichero se retorna el nombre del propio
		/// fichero).
		/// </summary>
		/// <returns>Nombre de la fuente de datos.</returns>
		public override string GetSourceName()
		{
			return m_sFileName;
		}
		/// <summary>
		/// Método que retorna el nombre de la tabla en la cual se ha abierto el recordset.
		/// </summary>
		/// <returns>Nombre de la tabla.</returns>
		public override string GetTableName()
		{
			return Path.GetFileNameWithoutExtension(m_sFileName);
		}
		/// <summary>
		/// Método que retorna la colección de columnas de la tabla en la cual se ha abierto el recordset.
		/// </summary>
		/// <returns>Colección de columnas de la tabla.</returns>
		public override cFieldsDef GetTableDef()
		{
			if (m_oFields == null && m_oFstream != null)
			{
				m_oFields = new cFieldsDef();
				m_oFields.Add(new cFieldDef("shape",		ePropertyTypes.Geometry));
				m_oFields.Add(new cFieldDef("fpos",			ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("feature",		ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("mslink",		ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("attributes",	ePropertyTypes.IntegerP));
				m_oFields.Add(new cFieldDef("level",		ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("color",		ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("style",		ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("weight",		ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("text",			ePropertyTypes.String, 255));
				m_oFields.Add(new cFieldDef("height",		ePropertyTypes.Double));
				m_oFields.Add(new cFieldDef("font",			ePropertyTypes.String, 32));
				m_oFields.Add(new cFieldDef("rotation",		ePropertyTypes.Double));
				m_oFields.Add(new cFieldDef("justification",ePropertyTypes.Integer));
				m_oFields.Add(new cFieldDef("rgbcolor",		ePropertyTypes.Integer));
			}
			return m_oFields;
		}
		/// <summary>
		/// Método que retorna el número de registros en el recordset.
		/// </summary>
		/// <returns>Número de registros.</returns>
		public override int GetRecordCount()
		{
			if (m_oFstream == null)		return m_iRecordCount;
			// The count is cached once it is positive, so later calls do not rescan the file.
			if (m_iRecordCount > 0)		return m_iRecordCount;
			int[] oFpos = null;
			// A quadtree header, when it is present and not empty, supplies the count, extent and
			// offsets without scanning the records.
			if (IGisRecordset.ReadQuadTreeHeader(m_sFileName, ref m_oExtent, ref m_iRecordCount, ref oFpos))
			{
				if (oFpos != null && m_iRecordCount > 0)
				{
					m_mElmsIpos = new ArrayList(m_iRecordCount);
					m_mElmsIpos.AddRange(oFpos);
					oFpos = null;
					return m_iRecordCount;
				}
				m_iRecordCount = 0;
				m_oExtent.Dummy();
			}
			if (m_mElmsIpos == null)			m_mElmsIpos = new ArrayList();
			if (m_oFstream.Position >= m_oFstream.Length) return 0;
			long pPosOrig = m_oFstream.Position;
			m_oFstream.Seek(0, SeekOrigin.Begin);
			long size = m_oFstream.Length;
			if (size > 0)
			{
				TIPO_DAT	hdrElm = new TIPO_DAT();
				TIPO_MAX	hdrMax = new TIPO_MAX();
				TIPO_MAX	hdrExt = new TIPO_MAX();
				// The running extent starts inverted so the first live record sets every bound.
				hdrExt.xmin = hdrExt.ymin = hdrExt.zmin = int.MaxValue;
				hdrExt.xmax = hdrExt.ymax = hdrExt.zmax = int.MinValue;
				bool bSuccess = false;
				int ipos, dataSize;
				m_mElmsIpos	= new ArrayList();
				while (!bSuccess)
				{
					if (m_oFstream.Position >= size)
					{bSuccess = true; break;}
					hdrElm.Serialize(m_oFreader);
					// Every record must start with 'T' (text) or 'C'. Any other byte means the
					// walk has lost the record boundaries, so the whole scan fails.
					if (hdrElm.tipo[0] != 'T' && hdrElm.tipo[0] != 'C')
						throw new Exception(string.Format("Formato de fichero BIN '{0}' incorrecto", m_sFileName));
					// The second type byte is '=' for a live record. DeleteElement overwrites it
					// with a space, so deleted records are stepped over here and never enter the
					// offset list or the extent.
					if (hdrElm.tipo[1] == '=')
					{
						// The header has just been read, so subtracting its size gives the offset
						// where the record starts.
						ipos = (int)m_oFstream.Position - TIPO_DAT.SizeOf();
						m_mElmsIpos.Add(ipos); m_iRecordCount++;
						hdrMax.Serialize(m_oFreader);
						// Each record is a TIPO_DAT header, a TIPO_MAX header, npuntos point slots
						// and atr attribute rows of ATTRIBUTE_ROWSIZE bytes. A record with 4
						// points and 2 attributes therefore has 4 point slots plus 24 attribute
						// bytes after its two headers.
						dataSize = hdrElm.npuntos * LPOINT3D.SizeOf() + hdrElm.atr * ATTRIBUTE_ROWSIZE;
						m_oFstream.Position	+= dataSize;
						if (hdrMax.xmin < hdrExt.xmin)	hdrExt.xmin = hdrMax.xmin;
						if (hdrMax.ymin < hdrExt.ymin)	hdrExt.ymin = hdrMax.ymin;
						if (hdrMax.zmin < hdrExt.zmin)	hdrExt.zmin = hdrMax.zmin;
						if (hdrMax.xmax > hdrExt.xmax)	hdrExt.xmax = hdrMax.xmax;
						if (hdrMax.ymax > hdrExt.ymax)	hdrExt.ymax = hdrMax.ymax;
						if (hdrMax.zmax > hdrExt.zmax)	hdrExt.zmax = hdrMax.zmax;
					}
					else m_oFstream.Position	+= 
						TIPO_MAX.SizeOf() + hdrElm.npuntos * LPOINT3D.SizeOf() + hdrElm.atr * ATTRIBUTE_ROWSIZE;
				}
				// Stored values are integers in units of 1/m_dDivToUOR from the origin. With a
				// divisor of 1000 and an origin x of 500000, a stored 123456 gives 500123.456.
				double dfDiv = 1.0 / m_dDivToUOR;
				m_oExtent.xLow	= m_oOrgToUOR.x + hdrExt.xmin * dfDiv;
				m_oExtent.yLow	= m_oOrgToUOR.y + hdrExt.ymin * dfDiv;
				m_oExtent.zLow	= m_oOrgToUOR.z + hdrExt.zmin * dfDiv;
				m_oExtent.xHigh	= m_oOrgToUOR.x + hdrExt.xmax * dfDiv;
				m_oExtent.yHigh	= m_oOrgToUOR.y + hdrExt.ymax * dfDiv;
				m_oExtent.zHigh	= m_oOrgToUOR.z + hdrExt.zmax * dfDiv;
			}			
			// The scan moves the stream, so the caller's position is restored.
			m_oFstream.Seek(pPosOrig, SeekOrigin.Begin);
			return m_iRecordCount;
		}
		/// <summary>
		/// Método que retorna el valor de un campo del registro actual.
		/// </summary>
		/// <param name="index">Índice del campo en la colección o columna de la tabla (empezando en 0).</param>
		/// <returns>Valor en <see cref="object" />.</returns>
		public override object GetFieldValue(int index)
		{
			// Entry 0 at -1 means no palette has been loaded since the constructor or Close. The
			// palette and symbol table are therefore loaded on the first field read.
			if (mc_iRdrColors[0] == -1)
			{
				ReadRdrColorsFile(null);
				ReadRdrSymbolFile(null);
			}
			// The header's code is the key into the symbol table. Codes with no entry give 0 for
			// color, style and weight.
			int iRow = Convert.ToInt32(m_oHdrElement.cod);
			object oRdrSymbol;
			object res = null;
			switch (index)
			{
				case 0:		// shape
					res = -1;
					break;
				case 1:		// fpos
					res = m_mElmsIpos != null ? (int)m_mElmsIpos[m_iRecordIndex] : -1;
					break;
				case 2:		// feature
					res = iRow;
					break;
				case 3:		// mslink
				{
					// 9999 is returned when there are no attributes or only type-1 rows.
					int i = 9999;
					if (m_oHdrElement.atr > 0)
					{
						long ipos = m_oFstream.Position;
						long fsz = TIPO_DAT.SizeOf() + TIPO_MAX.SizeOf() + LPOINT3D.SizeOf() * m_oHdrElement.npuntos;
						m_oFstream.Position = (int)m_mElmsIpos[m_iRecordIndex] + fsz;
						for (int ixAtr = 0; ixAtr < m_oHdrElement.atr; ixAtr++)
						{
							Int16 ixTyp = m_oFreader.ReadInt16();
							int   val	= m_oFreader.ReadInt32();
							byte[] sID	= new byte[6];
							sID = m_oFreader.ReadBytes(6);
							// Type-1 rows are feature codes. The first row of any other type is
							// the link row written by AppendElement, and its Int32 is the mslink.
							if (ixTyp != 1)
							{
								i = val;
								m_oFstream.Position = ipos;
								break;
							}
						}
						m_oFstream.Position = ipos;
					}
					res = i;
					break;
				}
				case 4:		// attributes
				{
					int[] va = null;
					if (m_oHdrElement.atr > 0)
					{
						long ipos = m_oFstream.Position;
						long fsz = TIPO_DAT.SizeOf() + TIPO_MAX.SizeOf() + LPOINT3D.SizeOf() * m_oHdrElement.npuntos;
						m_oFstream.Position = (int)m_mElmsIpos[m_iRecordIndex] + fsz;
						// The array holds pairs of type and value. For type-1 rows the value comes
						// from the 6-byte field; for other rows it comes from the Int32.
						int len = m_oHdrElement.atr * 2;
						va = new int[len];
						for (int i = 0; i < len; i += 2)
						{
							Int16 ixTyp = m_oFreader.ReadInt16();
							int   val	= m_oFreader.ReadInt32();
							byte[] sID	= new byte[6];
							sID = m_oFreader.ReadBytes(6);
							va[i] = ixTyp;
							if (ixTyp == 1)
								va[i+1] = TIPO_DAT.ReadBinInt32(sID);
							else va[i+1] = val;
						}
						m_oFstream.Position	+= fsz;
						res = va;
					}
					else
					{
						// An element with no attributes yields the pair 9999, 9999.
						va = new int[]{9999, 9999};
						res = va;
					}
					break;
				}
				case 5:		// level
					res = 1;
					break;
				case 6:		// color
					res = m_mRdrSymbols[iRow] != null ? ((_T_RdrSymbol)m_mRdrSymbols[iRow]).Color : 0;
					break;
				case 14:	// rgbcolor
					oRdrSymbol = m_mRdrSymbols[iRow];
					// Without a symbol a fixed grey is used. Otherwise the palette is indexed by
					// the symbol's colour byte, 0 to 255.
					int iBkColor = oRdrSymbol != null ? mc_iRdrColors[((_T_RdrSymbol)oRdrSymbol).Color] : 0x919191;
					// Packed values at or above the packed colour for RGB 251,251,251 are reported
					// as 0.
					res = iBkColor < ms_iFalseBkColor ? iBkColor : 0;
					break;
				case 7:		// style
					res = m_mRdrSymbols[iRow] != null ? ((_T_RdrSymbol)m_mRdrSymbols[iRow]).Style : 0;
					break;
				case 8:		// weight
					res = m_mRdrSymbols[iRow] != null ? ((_T_RdrSymbol)m_mRdrSymbols[iRow]).Width : 0;
					break;
				case 11:	// font
					res = m_oHdrElement.tipo[0] == 'T' ? "Arial" : string.Empty;
					break;
				case 9:		// text
				{
					if (m_oHdrElement.tipo[0] == 'T')
					{
						long ipos = m_oFstream.Position;
						// The first point slot holds the insertion point, and the text bytes
						// follow in the remaining slots.
						m_oFstream.Position = (int)m_mElmsIpos[m_iRecordIndex] + TIPO_DAT.SizeOf() + TIPO_MAX.SizeOf();
						byte[] itm = IGisRecordset.ReadBufferedBytes(m_oFreader, LPOINT3D.SizeOf() * m_oHdrElement.npuntos);
						string s = ClassHelper.ToString(itm, LPOINT3D.SizeOf());
						m_oFstream.Position = ipos;
						res = s;
					}
					else res = string.Empty;
					break;
				}
				case 10:	// height
					// Height is stored as xlib in 1/m_dDivToUOR units, so 2500 with a divisor of
					// 1000 gives 2.5.
					res = m_oHdrElement.tipo[0] == 'T' ? m_oHdrExtent.xlib / m_dDivToUOR : (double)0.0;
					break;
				case 12:	// rotation
					// Rotation is stored in hundredths, so a zlib of 4500 gives 45.
					res = m_oHdrElement.tipo[0] == 'T' ? 0.01 * m_oHdrExtent.zlib : 0.0;
					break;
				case 13:	// justification
					res = m_oHdrElement.tipo[0] == 'T' ?
						ConvertDigijustToAlignment(m_oHdrExtent.ylib) : (int)eAlignmentTypes.CenterBottom;
					break;
				default:
					res = 0;
					break;
			}
			return res;
		}
		/// <summary>
		/// Método que selecciona el registro en curso.
		/// </summary>
		/// <param name="index">índice del nuevo registro en curso respecto a 0.</param>
		public override void MoveTo(int index)
		{
			SetCurrentFpos(index);
		}
		/// <summary>
		/// Método que retorna el número máximo de decimales de precisión para los valores coordenada.
		/// </summary>
		/// <returns>Precisión de decimales en coordenadas.</returns>
		public override double GetCoordinatesPrecision()
		{
			return m_dDivToUOR;
		}
		/// <summary>
		/// Método que retorna la dimensión objecto
		/// </summary>
		/// <returns>Dimensión del objecto (cGeometryTypes).</returns>
		public override eShapeFileType GetShapeType()
		{
			return eShapeFileType.MultiPatch;
		}
		/// <summary>
		/// Método que retorna el array de fila de un recordset.
		/// </summary>
		/// <param name="ppFposArray">Referencia al array de fila.</param>
		/// <param name="bAssignMemory">Indicador de alta en memoria.</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
		{
			GetRecordCount();
			if (m_oFstream == null || m_iRecordCount <= 0) return false;
			try
			{
				if (bAssignMemory)	ppFposArray = new int[m_iRecordCount];
				// Without bAssignMemory the caller's array must hold at least the record count.
				// Any failure reports false.
				m_mElmsIpos.CopyTo(0, ppFposArray, 0, m_iRecordCount);
				return true;
			}
			catch(Exception) {return false;}
		}
		/// <summary>
		/// Método que retorna la extensión de la fuente de datos.
		/// </summary>
		/// <returns>Área rectangular.</returns>
		public override cExtent GetExtent()
		{
			GetRecordCount();
			return m_oExtent;
		}
		/// <summary>
		/// Método que determina las características de un objecto.
		/// </summary>
		/// <param name="index">Índice del objecto respecto a 0.</param>
		/// <param name="oElement">Estructura contenedora del objecto en <see cref="cElement" />.</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		public override bool GetElementDef(int index, cElement oElement)
		{
			if (m_oFstream == null) return false;
			if (!SetCurrentFpos(index)) return false;

			TIPO_DAT	hdrElm = new TIPO_DAT();		hdrElm.Serialize(m_oFreader);
			TIPO_MAX	hdrExt = new TIPO_MAX();		hdrExt.Serialize(m_oFreader);
			if (hdrElm.tipo[1 /*ESTADO*/] == ' ') oElement.State |= eGeometryStates.Deleted;

			if (hdrElm.tipo[0 /*TIPO*/] == 'T')
			{
				oElement.Type = eGeometryTypes.Point;
				oElement.State |= eGeometryStates.Text;
				oElement.Geometry.NumPoints = 1;
			}
			else if (hdrElm.tipo[0 /*TIPO*/] == 'C')
			{
				// A 'C' record with fewer than two points is treated as a one-point text.
				if (hdrElm.npuntos < 2)
				{
					oElement.Type = eGeometryTypes.Point;
					oElement.Geometry.NumPoints = 1;
				}
				else if (hdrElm.npuntos > 2)
				{
					LPOINT3D[] pPoints = new LPOINT3D[2];
					pPoints[0].Serialize(m_oFreader);
					// Only the first and last points are read, skipping those between, to test
					// whether the line ends where it starts.
					m_oFstream.Position += (hdrElm.npuntos - 2) * LPOINT3D.SizeOf();
					pPoints[1].Serialize(m_oFreader);
					// Equal first and last points only flag the line as a candidate to close; its
					// type stays polyline.
					if (pPoints[0].x == pPoints[1].x && pPoints[0].y == pPoints[1].y && pPoints[0].z == pPoints[1].z)
					{
						oElement.State |= eGeometryStates.CandidateToClose;
						oElement.Type = eGeometryTypes.Line;
					}
					else oElement.Type = eGeometryTypes.Line;
					oElement.Geometry.NumPoints = hdrElm.npuntos;
				}
				else
				{
					oElement.Type = eGeometryTypes.Line;
					oElement.Geometry.NumPoints = hdrElm.npuntos;
				}
			}
			oElement.Geometry.NumParts = 0;
			double dfDiv = 1.0 / m_dDivToUOR;
			oElement.pExtent.xLow	= m_oOrgToUOR.x + hdrExt.xmin * dfDiv;
			oElement.pExtent.yLow	= m_oOrgToUOR.y + hdrExt.ymin * dfDiv;
			oElement.pExtent.zLow	= m_oOrgToUOR.z + hdrExt.zmin * dfDiv;
			oElement.pExtent.xHigh	= m_oOrgToUOR.x + hdrExt.xmax * dfDiv;
			oElement.pExtent.yHigh	= m_oOrgToUOR.y + hdrExt.ymax * dfDiv;
			oElement.pExtent.zHigh	= m_oOrgToUOR.z + hdrExt.zmax * dfDiv;
			return oElement.Type != eGeometryTypes.Null;
		}
		/// <summary>
		/// Método virtual que selecciona el registro y determina las características pedidas de un objecto.
		/// </summary>
		/// <param name="index">Índice del registro en curso respecto a 0.</param>
		/// <param name="oElement">Estructura contenedora del objecto en <see cref="cElement" />.</param>
		/// <param name="bReadingProperties">Indicador de lectura de las propiedades del objecto.</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			if (m_oFstream == null) return false;
			bool bSuccess = false;
			if (!SetCurrentFpos(index)) return false;
			// Coordinates are filled only when the caller has already sized the point array, for
			// example from GetElementDef.
			if (oElement.Geometry.NumPoints > 0 && oElement.Geometry.pPoints != null)
			{
				try
				{
					long pPosOrig = m_oFstream.Position;
					long fsz = TIPO_DAT.SizeOf() + TIPO_MAX.SizeOf();
					m_oFstream.Position += fsz;
					// The static buffer is shared by all instances and holds 15640 points.
					IGisRecordset.ReadBufferedBytes(m_oFreader, oElement.Geometry.NumPoints * LPOINT3D.SizeOf(), ms_pCoorsBuffer);
					// The stream goes back to the record start so the record stays current.
					m_oFstream.Position = pPosOrig;
					double dfDiv = 1.0 / m_dDivToUOR;
					tPoint3D[] pPoints = oElement.Geometry.pPoints;
					int size = oElement.Geometry.NumPoints;
					for (int i = 0; i < size; i++)
					{									
						pPoints[i].x = m_oOrgToUOR.x + ms_pCoorsBuffer[i].x * dfDiv;
						pPoints[i].y = m_oOrgToUOR.y + ms_pCoorsBuffer[i].y * dfDiv;
						pPoints[i].z = m_oOrgToUOR.z + ms_pCoorsBuffer[i].z * dfDiv;
					}
					// Ajuste encaje polígono
					if (oElement.Type == eGeometryTypes.Polygon)
					{
						cPart oPart = new cPart(oElement.Geometry, 0);
						if (oPart.IsCCW()) oPart.SwapPoints();
					}
					bSuccess = true;
				}
				catch (Exception)
				{}
			}
			if (bReadingProperties)
				bSuccess = GetElementProps(index, oElement);
			return bSuccess;
		}
		/// <summary>
		/// Añade un objecto al final de la fuente de datos (Append).
		/// </summary>
		/// <param name="oElement">Estructura del objecto en <see cref="cElement" />.</param>
		/// <param name="oUseProperties">Lista de propiedades a usar en inserción.</param>
		/// <returns>Índice respecto a 0 del elemento insertado.</returns>
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			cProperty[] pWorkProperties = oUseProperties != null ? oUseProperties : oElement.pProperties;
			if (m_oFwriter == null || pWorkProperties == null) return -1;

			// The caller's position is restored at the end, because writing always happens at end
			// of file.
			int zipos = (int)m_oFstream.Position;
			// apos is the byte offset of the first record written. It is what this method returns
			// and what UpdateElement stores in the offset list.
			int apos  = (int)(m_oFstream.Position = m_oFstream.Length);
			int i, aIpos;
			cExtent pExtent = oElement.GetExtent();
			// This runs only for the first record. If the scaled low corner does not fit in Int32,
			// Convert.ToInt32 throws and the origin is shifted to bring it within range; later
			// records reuse that origin.
			if (m_iRecordCount == 0)
			{
				m_oExtent.Dummy3D();
				// Ajustar extensiones para que cojan en INTEGER
				try {Convert.ToInt32(m_dDivToUOR * (pExtent.xLow - m_oOrgToUOR.x));}
				catch	{m_oOrgToUOR.x = FixCoordinateLimitINT32(pExtent.xLow, m_dDivToUOR, m_oOrgToUOR.x);}
				try {Convert.ToInt32(m_dDivToUOR * (pExtent.yLow - m_oOrgToUOR.y));}
				catch	{m_oOrgToUOR.y = FixCoordinateLimitINT32(pExtent.yLow, m_dDivToUOR, m_oOrgToUOR.y);}
				try {Convert.ToInt32(m_dDivToUOR * (pExtent.zLow - m_oOrgToUOR.z));}
				catch	{m_oOrgToUOR.z = FixCoordinateLimitINT32(pExtent.zLow, m_dDivToUOR, m_oOrgToUOR.z);}
			}
			m_oExtent.Add(pExtent);
			int iPartCount = oElement.Geometry.GetSafeNumParts();
			int	ptosParte  = 0;
			int iListCount = 0;
			// -9999 marks that no mslink or ObjectID property was given, and without one no link
			// row is written. The table number defaults to 999.
			int iLevel = -9999, iTable = 999;
			if ((i = cProperty.IndexOfProperty("mslink", pWorkProperties)) != -1 ||
				(i = cProperty.IndexOfProperty("ObjectID", pWorkProperties))		!= -1)
				iLevel = System.Convert.ToInt32(pWorkProperties[i].Value);
			if ((i = cProperty.IndexOfProperty("mstable", pWorkProperties)) != -1)
				iTable = Convert.ToInt32(pWorkProperties[i].Value);
			ArrayList mListTypeValue = new ArrayList();
			// The feature code is always the first type-1 attribute. It is followed by one row for
			// each property named "feature_" plus at least one more character, matched without
			// regard to case.
			mListTypeValue.Add(oElement.idFeature);
			for (i = 0; i < pWorkProperties.Length; i++)
			{
				if (pWorkProperties[i].Name.Length > 8 &&
					string.Compare(pWorkProperties[i].Name.Substring(0, 8), "feature_", true) == 0)
					mListTypeValue.Add(ClassHelper.ToInt32(pWorkProperties[i].Value));
			}
			iListCount = mListTypeValue.Count;
			bool bLink = iLevel != -9999 && iTable != -9999;
			// The attribute count covers the feature codes plus the link row.
			if (bLink) iListCount++;
			// With the default divisor of 1000 this is 3.
			int zexp = (int)Math.Log10(m_dDivToUOR);
			
			// Texto, preparar atributos para visualizar texto
			bool bDefaultText = oElement.Type == eGeometryTypes.Point&&
					((oElement.State & eGeometryStates.Text) != 0 || (oElement.State & eGeometryStates.Cell) != 0);
			cProperty oProperty = bDefaultText ? cProperty.GetProperty("Height", pWorkProperties) : null;
			cProperty	oPropJust    = bDefaultText ?cProperty.GetProperty("Justification", pWorkProperties) : null;
			cProperty	oPropRot     = bDefaultText ?cProperty.GetProperty("Rotation", pWorkProperties) : null;
			cProperty	oPropText    = bDefaultText ?cProperty.GetProperty((oElement.State & eGeometryStates.Text) != 0 ? "Text" : "Symbol", pWorkProperties) : null;

			// escritura
			for (i = 0; i < iPartCount; i++)
			{
				cPart oPart = new cPart(oElement, i);
				pExtent = oPart.GetExtent();
				ptosParte = oPart.NumPoints;
				aIpos = (int)m_oFstream.Length;

				// Recrear texto
				byte[] pText = null;
				if (bDefaultText)
				{
					string sTxt = oPropText != null ? oPropText.Value.ToString() : null;
					if (sTxt == null) sTxt = "texto";
					int iLng = sTxt.Length;
					// Text is stored in the point area after the insertion point, padded to whole
					// point slots with at least one spare byte. With 12-byte slots, a 12-character
					// text takes 2 slots (24 bytes) and adds 2 to the point count.
					ptosParte += (1 + iLng / LPOINT3D.SizeOf());
					iLng = LPOINT3D.SizeOf() * (1 + iLng / LPOINT3D.SizeOf());
					pText = new byte[iLng];
					ClassHelper.CopyString(sTxt, pText, 0);
				}
				// Preparar elemento DIGI (Header)
				m_oFwriter.Write(bDefaultText ? 'T' : 'C');
				m_oFwriter.Write('=');
				TIPO_DAT.WriteBinInt32(m_oFwriter, oElement.idFeature, 6);
				m_oFwriter.Write((byte)0);
				// This single byte is read back as the header's attribute count.
				m_oFwriter.Write((char)iListCount);
				m_oFwriter.Write((Int16)ptosParte);
				m_oFwriter.Write((int)Math2.Round(((pExtent.xLow - m_oOrgToUOR.x) * m_dDivToUOR), zexp));
				m_oFwriter.Write((int)Math2.Round(((pExtent.yLow - m_oOrgToUOR.y) * m_dDivToUOR), zexp));
				m_oFwriter.Write((int)Math2.Round(((pExtent.zLow - m_oOrgToUOR.z) * m_dDivToUOR), zexp));
				m_oFwriter.Write((int)Math2.Round(((pExtent.xHigh - m_oOrgToUOR.x) * m_dDivToUOR), zexp));
				m_oFwriter.Write((int)Math2.Round(((pExtent.yHigh - m_oOrgToUOR.y) * m_dDivToUOR), zexp));
				m_oFwriter.Write((int)Math2.Round(((pExtent.zHigh - m_oOrgToUOR.z) * m_dDivToUOR), zexp));
				// The three header words after the extent hold the height in 1/m_dDivToUOR units,
				// the justification code, and the rotation in hundredths. GetFieldValue reads them
				// back as xlib, ylib and zlib. Non-text records write zeros.
				if (bDefaultText)
				{
					m_oFwriter.Write((oProperty != null) ? Convert.ToInt32((double)oProperty.Value * m_dDivToUOR) : 0);
					m_oFwriter.Write((oPropJust != null) ? ConvertAlignmentToDigijust(Convert.ToInt32(oPropJust.Value)) : 0);
					m_oFwriter.Write((oPropRot != null) ? Convert.ToInt32(Convert.ToDouble(oPropRot.Value) * 100.0) : 0);
				}
				else
				{
					m_oFwriter.Write(0);
					m_oFwriter.Write(0);
					m_oFwriter.Write(0);
				}
				// Preparar punto
				if (bDefaultText)
				{
					tPoint3D	pPt = oPart.pElmPoints[oPart.StartIndex];
					m_oFwriter.Write((int)Math2.Round(((pPt.x - m_oOrgToUOR.x) * m_dDivToUOR), zexp));
					m_oFwriter.Write((int)Math2.Round(((pPt.y - m_oOrgToUOR.y) * m_dDivToUOR), zexp));
					m_oFwriter.Write((int)Math2.Round(((pPt.z - m_oOrgToUOR.z) * m_dDivToUOR), zexp));
					m_oFwriter.Write(pText);
				}
				else
				{
					tPoint3D	pPt;
					for (int ipnt = 0; ipnt < ptosParte; ipnt++)
					{
						pPt = oPart.pElmPoints[oPart.StartIndex + ipnt];
						m_oFwriter.Write((int)Math2.Round(((pPt.x - m_oOrgToUOR.x) * m_dDivToUOR), zexp));
						m_oFwriter.Write((int)Math2.Round(((pPt.y - m_oOrgToUOR.y) * m_dDivToUOR), zexp));
						m_oFwriter.Write((int)Math2.Round(((pPt.z - m_oOrgToUOR.z) * m_dDivToUOR), zexp));
					}
				}

				// Preparar atributos
				for (int iAtr = 0; iAtr < mListTypeValue.Count; iAtr++)
				{
					// Feature rows have type 1, value 0 and the code in the 6-byte field, which is
					// where GetFieldValue reads type-1 values.
					m_oFwriter.Write((Int16)1);		m_oFwriter.Write(0);
					TIPO_DAT.WriteBinInt32(m_oFwriter, (int)mListTypeValue[iAtr], 6);
				}
				if (bLink)
				{
					// The link row stores the table number as its type and the mslink value as its
					// Int32. GetFieldValue returns that Int32 as mslink.
					m_oFwriter.Write((Int16)iTable);
					m_oFwriter.Write(iLevel);
					TIPO_DAT.WriteBinInt32(m_oFwriter, int.MinValue /* siempre 9.9999e31 */, 6);
				}
				// Each part becomes its own record, so an element with several parts adds several
				// records and offsets.
				m_mElmsIpos.Add(aIpos);
				m_iRecordCount++;
			}

			m_oFstream.Position = zipos;
			return apos;
		}
		/// <summary>
		/// Actualiza un objecto de la fuente de datos (Update).
		/// </summary>
		/// <param name="index">Índice del objecto respecto a 0.</param>
		/// <param name="oElement">Estructura del objecto en <see cref="cElement" />.</param>
		/// <param name="oUseProperties">Lista de propiedades a usar en inserción.</param>
		/// <returns>Índice respecto a 0 del elemento insertado.</returns>
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			// icnt lets the method tell how many offsets AppendElement added.
			int i = -1, icnt = m_iRecordCount;
			// The old record is only marked deleted, and the new one is appended at end of file.
			// The offsets AppendElement added are then removed, so the element keeps its index and
			// points to the first appended part.
			if (DeleteElement(index))
			{
				if ((i = AppendElement(oElement, oUseProperties)) != -1)
				{
					// Deshacer operación de la inserción
					for (int j = 0, jmax = m_iRecordCount - icnt; j < jmax; j++)
					{
						m_mElmsIpos.RemoveAt(m_mElmsIpos.Count-1);
						m_iRecordCount--;
					}
					// Actualizar índice(s) de la inseción
					m_mElmsIpos[index] = i;
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Elimina el objecto de la fuente de datos (DELETE)
		/// </summary>
		/// <param name="index">Índice del objecto respecto a 0.</param>
		/// <returns>Verdadero (<b>TRUE</b>) o falso (<b>FALSE</b>).</returns>
		public override bool DeleteElement(int index)
		{
			if (m_oFwriter == null) return false;
			bool bSuccess = true;
			long pPosOrig = m_oFstream.Position;
			int ipos = (int)m_mElmsIpos[index];
			// An index that is already deleted reports false without touching the file.
			if (ipos == -1) return false;
			try
			{
				// The status byte is the second byte of the record, and a space there marks it
				// deleted for later scans. The -1 offset makes SetCurrentFpos refuse this index
				// from now on.
				m_oFstream.Position = ipos + 1;
				m_oFwriter.Write((byte)' ');
				m_mElmsIpos[index] = -1;
			}
			catch(Exception) {bSuccess = false;}
			m_oFstream.Position	= pPosOrig;
			return bSuccess;
		}
		// - Métodos privados
		/// <summary>
		/// Método privado que posiciona el lector de ficheros en el registro indicado.
		/// </summary>
		/// <param name="index">Índice respecto a 0.</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		private bool SetCurrentFpos(int index)
		{
			if (m_oFreader != null)
			{
				int ipos = (int)m_mElmsIpos[index];
				// Deleted entries hold -1.
				if (ipos == -1) return false;
				m_oFstream.Position = ipos;
				// Both headers are cached as the current record for GetFieldValue. The stream is
				// then put back at the record start, where GetElementDef and GetElement expect it.
				m_oHdrElement.Serialize(m_oFreader);
				m_oHdrExtent.Serialize(m_oFreader);
				m_oFstream.Position = ipos;
				m_iRecordIndex = index;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Método que carga los colores asociados a los símbolos en trazo, símbolo y estilo.
		/// </summary>
		/// <param name="sRdrColorsFile">Nombre del fichero de colores.</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		private bool ReadRdrColorsFile(string sRdrColorsFile)
		{
			string sFile;
			if (sRdrColorsFile == null || sRdrColorsFile.Length <= 0)
			{
				// The lookup order is an explicit name, then <name>.pal, then digi.pal in the same
				// folder.
				sFile = System.IO.Path.GetDirectoryName(m_sFileName) + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(m_sFileName) + ".pal";
				if (!System.IO.File.Exists(sFile))
					sFile = System.IO.Path.GetDirectoryName(m_sFileName) + System.IO.Path.DirectorySeparatorChar + "digi.pal";
			}
			else sFile = sRdrColorsFile;
			if (System.IO.File.Exists(sFile))
			{
				int j = 0;
				byte r, g, b;
				TextReader txtRead	= new StreamReader(sFile);
				string line;
				string[] items;
				try
				{
					while ((line = txtRead.ReadLine()) != null && j < 256)
					{
						// Each line holds red, green and blue separated by single spaces. At most 256
						// entries are read, and any entries not read keep their previous values.
						items = line.Split(' ');
						r = Convert.ToByte(items[0]);
						g = Convert.ToByte(items[1]);
						b = Convert.ToByte(items[2]);
						mc_iRdrColors[j++] = ClassHelper.ToRGB(r, g, b);
					}
				}
				catch(Exception)
				{}
				finally
				{
					txtRead.Close();
				}
				txtRead = null;
				return true;
			}
			// Without a palette file every entry gets a random colour.
			System.Random oRnd = new Random();
			for (int z = 0; z < 256; z++)
				mc_iRdrColors[z] = ClassHelper.ToRGB(
					(byte)(255.0 * oRnd.NextDouble()), (byte)(255.0 * oRnd.NextDouble()), (byte)(255.0 * oRnd.NextDouble()));
			return false;
		}
		/// <summary>
		/// Método que carga la simbología contenida en el fichero de tabla.
		/// </summary>
		/// <param name="sRdrSymbolFile">Nombre del fichero de tabla de símbolos.</param>
		/// <returns>Verdadero (<b>true</b>) o falso (<b>false</b>) en función del problema.</returns>
		private bool ReadRdrSymbolFile(string sRdrSymbolFile)
		{
			m_mRdrSymbols = new Hashtable();
			string sFile;
			if (sRdrSymbolFile == null || sRdrSymbolFile.Length <= 0)
			{
				sFile = System.IO.Path.GetDirectoryName(m_sFileName) + System.IO.Path.DirectorySeparatorChar +
					System.IO.Path.GetFileNameWithoutExtension(m_sFileName) + ".tab";
				if (!System.IO.File.Exists(sFile))
					sFile = System.IO.Path.GetDirectoryName(m_sFileName) + System.IO.Path.DirectorySeparatorChar + "digi.tab";
			}
			else sFile = sRdrSymbolFile;
			if (System.IO.File.Exists(sFile))
			{
				TextReader txtRead	= new StreamReader(sFile);
				string line;
				_T_RdrSymbol oSymbol;
				while ((line = txtRead.ReadLine()) != null)
				{
					try
					{
						// Lines of two characters or fewer, and lines starting with //, are
						// skipped.
						if (line.Length <= 2 || (line[0] == '/' && line[1] == '/')) continue;
						// Splitting on both spaces and quotes means a double space yields an empty
						// item. Convert.ToInt32 then throws and the line is dropped without
						// notice.
						string[] items = line.Split(' ', '"');
						oSymbol	= new _T_RdrSymbol();
						oSymbol.Code	= Convert.ToInt32(items[0]);
						// The first line for a code wins, and later duplicates are ignored.
						if (m_mRdrSymbols.ContainsKey(oSymbol.Code)) continue;
						// In an unchecked context the byte casts keep only the low 8 bits, so 300
						// becomes 44.
						oSymbol.Type	= (byte)Convert.ToInt32(items[1]);
						oSymbol.Color	= (byte)Convert.ToInt32(items[2]);
						oSymbol.Style	= (byte)Convert.ToInt32(items[3]);
						oSymbol.Width	= (byte)Convert.ToInt32(items[4]);
						oSymbol.ixFont	= (byte)Convert.ToInt32(items[5]);
						oSymbol.ixSymbol= (byte)Convert.ToInt32(items[6]);
						m_mRdrSymbols.Add(oSymbol.Code, oSymbol);
					}
					catch(Exception)
					{}
				}
				txtRead.Close();
				txtRead = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Método que ajusta las coordenadas al límite de Int32 desplazando el origen.
		/// </summary>
		/// <param name="value">Valor a ajustar.</param>
		/// <param name="dDivToUOR">Factor de conversión a UOR.</param>
		/// <param name="dOrgToUOR">Origen actual en coordenada.</param>
		/// <returns>El nuevo valor del origen.</returns>
		private static double FixCoordinateLimitINT32(double value, double dDivToUOR, double dOrgToUOR)
		{
			// The origin moves in steps of 1e6 to 5e6 until the scaled distance fits, and only
			// values above the range are moved. For a value of 3500000 with divisor 1000 and
			// origin 0, 3.5e9 exceeds Int32.MaxValue; one step of 3e6 leaves 5e8, so 3000000 is
			// returned.
			double dMaxINT32 = Convert.ToDouble(System.Int32.MaxValue);
			value -= dOrgToUOR;
			while (dDivToUOR * value > dMaxINT32)
			{
				double d;
				if (value >= 5e6) d = 5e6;
				else if (value >= 4e6) d = 4e6;
				else if (value >= 3e6) d = 3e6;
				else if (value >= 2e6) d = 2e6;
				else d = 1e6;
				dOrgToUOR	+= d;
				value		-= d;
			}
			return dOrgToUOR;
		}
		/// <summary>
		/// Método que convierte la alineación tipo DIGI en <see cref="eAlignmentTypes" />.
		/// </summary>
		/// <param name="eJustification">Alineación del tipo DIGI.</param>
		/// <returns>Alineación del tipo <see cref="eAlignmentTypes" />.</returns>
		private static int ConvertDigijustToAlignment(int eJustification)
		{
			// Unknown codes fall back to centre-base alignment, and the reverse conversion does
			// the same.
			switch ((DIGI_JUST)eJustification)
			{
				case DIGI_JUST.MK_JT_LEFT:
					return (int)eAlignmentTypes.LeftBottom;
				case DIGI_JUST.MK_JT_CENTER:
					return (int)eAlignmentTypes.CenterBottom;
				case DIGI_JUST.MK_JT_RIGHT:
					return (int)eAlignmentTypes.RightBottom;
				case DIGI_JUST.MK_JT_BASE_LEFT:
					return (int)eAlignmentTypes.LeftBottom;
				case DIGI_JUST.MK_JT_BASE_CENTER:
					return (int)eAlignmentTypes.CenterBottom;
				case DIGI_JUST.MK_JT_BASE_RIGHT:
					return (int)eAlignmentTypes.RightBottom;
				case DIGI_JUST.MK_JT_BOTTOM_LEFT:
					return (int)eAlignmentTypes.LeftBottom;
				case DIGI_JUST.MK_JT_BOTTOM_CENTER:
					return (int)eAlignmentTypes.CenterBottom;
				case DIGI_JUST.MK_JT_BOTTOM_RIGHT:
					return (int)eAlignmentTypes.RightBottom;
			}
			return (int)eAlignmentTypes.CenterBottom;
		}
		/// <summary>
		/// Método que convierte la alineación tipo <see cref="eAlignmentTypes" /> en tipo DIGI.
		/// </summary>
		/// <param name="eAlignmentType">Alineación del tipo <see cref="eAlignmentTypes" />.</param>
		/// <returns>Alineación del tipo DIGI.</returns>
		private static int ConvertAlignmentToDigijust(eAlignmentTypes eAlignmentType)
		{
			switch (eAlignmentType)
			{
				case eAlignmentTypes.LeftBottom:
					return (int)DIGI_JUST.MK_JT_BOTTOM_LEFT;
				case eAlignmentTypes.CenterBottom:
					return (int)DIGI_JUST.MK_JT_BOTTOM_CENTER;
				case eAlignmentTypes.RightBottom:
					return (int)DIGI_JUST.MK_JT_BOTTOM_RIGHT;
			}
			return (int)DIGI_JUST.MK_JT_BASE_CENTER;
		}
		/// <summary>
		/// Método que convierte la alineación tipo <see cref="eAlignmentTypes" /> en tipo DIGI.
		/// </summary>
		/// <param name="eAlignmentType">Alineación del tipo <see cref="eAlignmentTypes" />.</param>
		/// <returns>Alineación del tipo DIGI.</returns>
		private static int ConvertAlignmentToDigijust(int eAlignmentType)
		{
			return ConvertAlignmentToDigijust((eAlignmentTypes)eAlignmentType);
		}
        /// <summary>
        /// Determina si existe una cartografía de color de referencia.
        /// </summary>
        /// <returns></returns>
		public override bool HasColorPalette()
		{
			// Entry 0 at -1 marks that no palette has been loaded.
			return mc_iRdrColors != null && mc_iRdrColors.GetLength(0) > 0 && mc_iRdrColors[0] != -1;
		}
        /// <summary>
        /// Retorna la cartografía de color de referencia
        /// </summary>
        /// <returns></returns>
		public override int[] GetColorPalette()
		{
			if (HasColorPalette()) return mc_iRdrColors;
			return null;
		}
	}

	/// <summary>
	/// Códigos de justificación de texto de los ficheros DIGI, en el orden en que los listan las conversiones.
	/// </summary>
	internal enum DIGI_JUST
	{
		MK_JT_LEFT = 0, MK_JT_CENTER, MK_JT_RIGHT,
		MK_JT_BASE_LEFT, MK_JT_BASE_CENTER, MK_JT_BASE_RIGHT,
		MK_JT_BOTTOM_LEFT, MK_JT_BOTTOM_CENTER, MK_JT_BOTTOM_RIGHT
	}
}
