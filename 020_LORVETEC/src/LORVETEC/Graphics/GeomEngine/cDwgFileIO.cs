/*
 * Wraps a native DWG/DXF handler library behind the IGisRecordset interface, so that the elements
 * of a CAD drawing can be read, appended, updated and deleted as GIS records made of a geometry
 * plus a fixed 19-field attribute table. An open file is known only by the Guid handle from the
 * native open or create call, and Guid.Empty means nothing is open. On open, GetRecordCount caches
 * the file extent, the element count and an ArrayList of element ids by record position. Deleted
 * records are marked -1 in that list rather than removed. Reads call GetElementDef for type and
 * counts, then GetElement for coordinates and, optionally, attributes. Writes pass coordinates
 * through the shared BUFFER_POINTS array and attributes through _tElementAttribs, and Close saves
 * only if a write set the flush flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.IO;
using System.Security;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// File en formato estandard AutoCAD (dwg, dxf).
	/// </summary>
	internal class cDwgFileIO: IGisRecordset, IDisposable
	{
		#region WIN32 API
		/// <summary>
		/// 	Checks if the dwg/dxf handler DLL is registered with success.
		/// 	Throws if the handler DLL cannot be loaded.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGCheckDummyCore(); 
		
		/// <summary>
		/// Returns the handle of the opened file. The read-only flag travels as 1 or 0 because the
		/// import declares a plain int, and Open treats Guid.Empty as failure.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern Guid DWGOpenFile(string sFileName, int bReadOnly);
		
		/// <summary>
		/// Both flags are ints. Close passes the save flag only for a writable file with pending
		/// changes, and passes the format flag as 1 only when the file's extension is ".dwg".
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern void DWGCloseFile(Guid hDWG, int bSaveDesignFile, int bDwgFormat, string sFileName);
		
		/// <summary>
		/// eDbVersion takes one of the DWG_VERSION_* codes, which Create picks from the requested
		/// extension.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern Guid DWGCreateFile(string sFileName, int eDbVersion);

		/// <summary>
		/// Fills a caller-allocated array of six doubles in the order xLow, yLow, zLow, xHigh,
		/// yHigh, zHigh, which is the order GetRecordCount reads them back.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern void DWGGetExtents(Guid hDWG, double[] pExtent);

		/// <summary>
		/// GetRecordCount uses this count to size the id array before asking for the ids.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGGetElementCount(Guid hDWG);
		
		/// <summary>
		/// Writes one id per element into a caller-allocated array, so the array must be at least
		/// as long as the element count.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGGetElementIdArray(Guid hDWG, long[] pFposArray);

		/// <summary>
		/// Elements are addressed by record position, not by id. Callers treat a nonzero result as
		/// success.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGGetElementAttribs(Guid hDWG, int elementIndex, ref _tElementAttribs pAttribs);
		
		/// <summary>
		/// Returns a DWG_ET_* type code, the point and part counts and a six-value extent. A result
		/// of 0 means failure.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGGetElementDef(Guid hDWG, int elementIndex, ref int pElementType, ref int pNumPoints, ref int pNumParts, double[] pExtents);
		
		/// <summary>
		/// pPoints receives x, y, z triples, so it needs at least 3 * NumPoints doubles. A result
		/// greater than 0 means success.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGGetElementGeometry(Guid hDWG, int elementIndex, double[] pPoints, int[] pIxParts);

		
		/// <summary>
		/// Returns -1 on failure. The attribute struct is passed by ref, and AppendElement stores
		/// the id it carries back as the new record's entry.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGCreateElement(Guid hDWG, int eElementType, int iNumPoints, double[] pPoints, int iNumParts, int[] pIxParts, ref _tElementAttribs pAttribs);
		
		/// <summary>
		/// Same contract as DWGCreateElement, except that it replaces the element at elementIndex
		/// and takes no type code.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		private static extern int DWGUpdateElement(Guid hDWG, int elementIndex, int iNumPoints, double[] pPoints, int iNumParts, int[] pIxParts, ref _tElementAttribs pAttribs);
		
		/// <summary>
		/// A nonzero result means the element was deleted.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall, SetLastError=true)]
		[SuppressUnmanagedCodeSecurity]
		private static extern int DWGDeleteElement(Guid hDWG, int elementIndex);

		/// <summary>
		/// Fills a caller-allocated array of 256 ints. A result of 0 or less means failure.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("TcDwgInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall, SetLastError=true)]
		[SuppressUnmanagedCodeSecurity]
		private static extern int DWGGetColorPaletteRGB(Guid hDWG, int[] colors);
		#endregion

		#region CONSTANTEs
		/// <summary>
		/// Element type codes shared with the native library. GetElementDef maps them to
		/// eGeometryTypes plus eGeometryStates bits, and AppendElement maps them back.
		/// </summary>
		private const int	DWG_ET_NONE	= 0;
		private const int	DWG_ET_CELL	= 2;
		private const int	DWG_ET_POINT = 3;
		private const int	DWG_ET_CURVE = 11;
		private const int	DWG_ET_LINE	= 12;
		private const int	DWG_ET_POLYGON = 14;
		private const int	DWG_ET_ELLIPSE = 15;
		private const int	DWG_ET_ARC = 16;
		private const int	DWG_ET_TEXT	= 17;
		
		/// <summary>
		/// Version codes for DWGCreateFile. Create picks one from the requested extension and falls
		/// back to DWG_VERSION_AC15.
		/// </summary>
		private const int	DWG_VERSION_AC10 = 0;
		private const int	DWG_VERSION_AC12 = 1;
		private const int	DWG_VERSION_AC13 = 2;
		private const int	DWG_VERSION_AC14 = 3;
		private const int	DWG_VERSION_AC15 = 4;
		private const int	DWG_VERSION_AC18 = 5;
		private const int	DWG_VERSION_AC21 = 6;
		#endregion
		
		#region VARIABLES PRIVADAs
		/// <summary>
		/// Path after extension normalisation. Close uses its extension to choose between DWG and
		/// DXF output.
		/// </summary>
		private string		m_sFileName		= string.Empty;
		/// <summary>
		/// Native handle of the open file. Guid.Empty means closed, and Open and Create refuse to
		/// run while it holds anything else.
		/// </summary>
		private Guid		m_oFstream		= Guid.Empty;
		/// <summary>
		/// Set by every successful append, update or delete. Close asks the native side to save
		/// only when this is set and the file is writable.
		/// </summary>
		private bool		m_bNeedFlushing	= false;
		/// <summary>
		/// Attributes of the current record, loaded by SetCurrentFpos and served by GetFieldValue
		/// without touching the file again.
		/// </summary>
		private _tElementAttribs m_oAttElement	= new _tElementAttribs();	//Atributos del elemento actual.
		/// <summary>
		/// True by default and again after Close. AppendElement, UpdateElement and DeleteElement do
		/// nothing while it is set.
		/// </summary>
		private bool		m_bReadOnly		= true;
		/// <summary>
		/// Element ids indexed by record position, filled by GetRecordCount. A -1 entry marks a
		/// deleted record. Its Count is the bound for the index checks in the read and write
		/// methods.
		/// </summary>
		private ArrayList	m_mElmsFpos		= null;
		/// <summary>
		/// Extent of the whole file. It is loaded from the native extents and only grows as
		/// elements are appended or updated.
		/// </summary>
		private cExtent		m_oExtent		= null;						//Extent full fichero.
		#endregion
		
		#region CONSTRUCTORs/DESTRUCTOR
		public cDwgFileIO(): base()
		{
			// The extent object is created once here and reused for every file this instance
			// opens; Close passes it through Dummy rather than replacing it.
			m_oExtent = new cExtent(true);
		}
		
		~cDwgFileIO()
		{
			// Routes finalisation to Dispose, so a handle left open is closed even without an
			// explicit Dispose call.
			Dispose();
		}
		#endregion

		public void Dispose()
		{
			// Close runs only while a handle is open, so calls after the first close do nothing.
			if(IsOpen())
			{
				Close();
			}
		}
		
		#region public METHODS
		/// <summary>
		/// Calls the dummy export only to make the runtime load the native library. Any exception,
		/// for example the library not being found, turns into false and is optionally shown in a
		/// message box.
		/// </summary>
		public static bool CheckComponentHandler(bool bShowException) 
		{
			string sMessage = null;
			try 
			{
				DWGCheckDummyCore();
				return true;
			} 
			catch(Exception Ex)
			{
				sMessage = Ex.Message;
				if(bShowException) MessageBox.Show(sMessage, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		
		/// <summary>
		/// Opens one file per instance. The name is normalised, the native file is opened, the
		/// record cache is built and record 0 becomes current, and the field table is created last.
		/// </summary>
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			if(m_oFstream != Guid.Empty) throw new Exception("Ya existe un fichero DWG/DXF abierto. Ciérrelo antes de abrir otro.");
			// Any extension containing ".dwg" becomes ".dwg", and every other extension becomes
			// ".dxf". For example, "map.dwgv2004" opens "map.dwg", and "map.shp" opens "map.dxf".
			if(System.IO.Path.GetExtension(sSourceName).ToLower().IndexOf(".dwg") != -1) 
				 sSourceName = System.IO.Path.ChangeExtension(sSourceName, ".dwg"); else
				sSourceName = System.IO.Path.ChangeExtension(sSourceName, ".dxf");

			try 
			{	m_oFstream = DWGOpenFile(sSourceName,  (bReadOnly ? 1 : 0));
				m_bReadOnly	= bReadOnly;
				m_sFileName	= sSourceName;
				//Rev 02032501.	Se lee de nuevo el número de elementos.
				int iRecords = this.GetRecordCount();
				// m_iRecordIndex is set to -1 first because SetCurrentFpos returns early when the
				// index already matches. If record 0 cannot be loaded, for example because it was
				// deleted, the index still ends at 0.
				if(iRecords>0) { m_iRecordIndex = -1; if(!SetCurrentFpos(0)) m_iRecordIndex = 0; }
			}
			catch(Exception e)
			{
				// A handle obtained before the failure is closed first. The rethrown exception
				// keeps only the original message and adds the file name.
				if(m_oFstream != Guid.Empty) Close();
				throw new Exception(string.Format("No ha sido posible abrir el fichero DWG/DXF ({0})\nError={1}", sSourceName, e.Message));
			}
			// The native open can return Guid.Empty without throwing, and in that case Open
			// returns false.
			if(m_oFstream != Guid.Empty)
			{
				// GetTableDef builds nothing while no handle is open, so it has to run after the
				// handle is set.
				GetTableDef();	//Rev 02032501.
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a new file and then reopens it for writing through Open. It picks the version
		/// from a pseudo-extension, deletes any file already at the target path, and either copies
		/// the "SeedFile" user parameter or builds an empty drawing natively.
		/// </summary>
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			if(m_oFstream != Guid.Empty) throw new Exception("Ya existe un fichero DWG/DXF abierto. Ciérrelo antes de crear otro.");

			//Rev 06050601. La versión del DXF que se deme a la DLL debe calcularse a partir de la extensión
			int eDbVersion = DWG_VERSION_AC15;
			// An extension such as ".dwgv2004" encodes both the output format and the version.
			// Each branch records the version and rewrites the extension to plain ".dwg" or
			// ".dxf". Any other extension leaves the name unchanged and the version at
			// DWG_VERSION_AC15.
			string sExtension = Path.GetExtension(sSourceName).ToLower();
			if(sExtension == ".dwgv10") 
			{
				eDbVersion = DWG_VERSION_AC10;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			} 
			else if(sExtension == ".dwgv12")
			{
				eDbVersion = DWG_VERSION_AC12;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			} 
			else if(sExtension == ".dwgv13")
			{
				eDbVersion = DWG_VERSION_AC13;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			} 
			else if(sExtension == ".dwgv14")
			{
				eDbVersion = DWG_VERSION_AC14;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2000")
			{
				// The releases pair up on codes: v2000 and v2002 both give DWG_VERSION_AC15.
				eDbVersion = DWG_VERSION_AC15;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2002")
			{
				eDbVersion = DWG_VERSION_AC15;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2004")
			{
				// v2004 and v2005 both give DWG_VERSION_AC18.
				eDbVersion = DWG_VERSION_AC18;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2005")
			{
				eDbVersion = DWG_VERSION_AC18;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2006")
			{
				// v2006, v2007 and v2008 all give DWG_VERSION_AC21.
				eDbVersion = DWG_VERSION_AC21;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2007")
			{
				eDbVersion = DWG_VERSION_AC21;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dwgv2008")
			{
				eDbVersion = DWG_VERSION_AC21;
				sSourceName = Path.ChangeExtension(sSourceName, ".dwg");
			}
			else if(sExtension == ".dxfv10") 
			{
				// The DXF branches mirror the DWG branches code for code and change only the final
				// extension.
				eDbVersion = DWG_VERSION_AC10;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			} 
			else if(sExtension == ".dxfv12")
			{
				eDbVersion = DWG_VERSION_AC12;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			} 
			else if(sExtension == ".dxfv13")
			{
				eDbVersion = DWG_VERSION_AC13;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			} 
			else if(sExtension == ".dxfv14")
			{
				eDbVersion = DWG_VERSION_AC14;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2000")
			{
				eDbVersion = DWG_VERSION_AC15;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2002")
			{
				eDbVersion = DWG_VERSION_AC15;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2004")
			{
				eDbVersion = DWG_VERSION_AC18;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2005")
			{
				eDbVersion = DWG_VERSION_AC18;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2006")
			{
				eDbVersion = DWG_VERSION_AC21;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2007")
			{
				eDbVersion = DWG_VERSION_AC21;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}
			else if(sExtension == ".dxfv2008")
			{
				eDbVersion = DWG_VERSION_AC21;
				sSourceName = Path.ChangeExtension(sSourceName, ".dxf");
			}

			//Rev 02081401.
			if(File.Exists(sSourceName)) File.Delete(sSourceName);
			
			// A seed file is copied byte for byte, so the version chosen from the extension
			// applies only to the native-create path below.
			if(oUserParameters!=null && oUserParameters.ContainsKey("SeedFile"))
			{
				//Creamos el fichero en la ruta pedida.
				File.Copy((string)oUserParameters["SeedFile"], sSourceName);
			}
			else
			{
				//Creamos de cero un fichero DWG
				//Rev 06050601. La versión del DXF que se deme a la DLL debe calcularse a partir de la extensión
				sExtension = Path.GetExtension(sSourceName).ToLower();
				// The new file is created and at once closed with the save flag set, so that a
				// file exists on disk for Open. The format flag is 1 only for ".dwg".
				Guid hCADFile = DWGCreateFile(sSourceName, eDbVersion);
				if(hCADFile != Guid.Empty)
				{
					DWGCloseFile(hCADFile, 1, sExtension==".dwg"? 1 : 0, sSourceName);
					hCADFile = Guid.Empty;
				}
				else return false;
			}

			// Open keeps the ".dwg" or ".dxf" extension chosen above and opens the file writable.
			return Open(sSourceName, false, oUserParameters);
		}
	
		/// <summary>
		/// Drops the field table and closes the native handle, saving only when the file is
		/// writable and dirty. It then resets every piece of per-file state, even if the native
		/// close throws.
		/// </summary>
		public override void Close()
		{
			// Nulling the table makes GetTableDef rebuild it for the next file.
			if(m_oFields != null)
			{
				m_oFields.Clear();
				m_oFields = null;
			}

			if(m_oFstream != Guid.Empty)
			{
				try 
				{	//Rev 06050601.	La versión del DXF que se deme a la DLL debe calcularse a partir de la extensión
					string sExtension = Path.GetExtension(m_sFileName).ToLower();
					// Save flag examples: read-only gives 0, writable with no edits gives 0, and
					// writable after an append gives 1.
					DWGCloseFile(m_oFstream,(m_bReadOnly || !m_bNeedFlushing ? 0 : 1), sExtension==".dwg"? 1 : 0, m_sFileName);
				}
				catch(Exception e)
				{
					// The exception from the native close is discarded, and the finally block
					// still clears the handle, so the instance can open another file afterwards.
					string sExc = e.Message;
				}
				finally 
				{	m_oFstream = Guid.Empty;
				}
			}
			m_bNeedFlushing		= false;
			m_bReadOnly			= true;
			m_sFileName			= string.Empty;
			// With the count back at 0, the next GetRecordCount queries the native side again
			// instead of returning the cached value.
			m_iRecordCount = m_iRecordIndex = 0;
			if(m_mElmsFpos != null) m_mElmsFpos.Clear();
			m_oExtent.Dummy();
		}

		public override bool IsOpen()
		{
			return (m_oFstream != Guid.Empty);
		}

		public override string GetSourceName()
		{
			return m_sFileName;
		}

		/// <summary>
		/// The table name is the bare file name, so "roads.dxf" gives "roads".
		/// </summary>
		public override string GetTableName()
		{
			return Path.GetFileNameWithoutExtension(m_sFileName);
		}

		/// <summary>
		/// Builds the fixed field list once per open file and returns null while no file is open.
		/// The position of each field must match the case numbers in GetFieldValue and the property
		/// names used by AssignElementProps.
		/// </summary>
		public override cFieldsDef GetTableDef()
		{
			if(m_oFields==null && m_oFstream != Guid.Empty)
			{
				m_oFields = new cFieldsDef();
				//Rev 04101101.	Todos los DWG empiezan en el campo 0 como shape!
				m_oFields.Add(new cFieldDef("shape",		ePropertyTypes.Geometry));//0	(String)
				m_oFields.Add(new cFieldDef("fpos",			ePropertyTypes.Integer));	//1	(Int32)
				m_oFields.Add(new cFieldDef("feature",		ePropertyTypes.Integer));	//2	(Int32)
				m_oFields.Add(new cFieldDef("mslink",		ePropertyTypes.Integer));	//3	(Int32)
				m_oFields.Add(new cFieldDef("mstable",		ePropertyTypes.Integer));	//4	(Int32)
				m_oFields.Add(new cFieldDef("level",		ePropertyTypes.Integer));	//5	(Int32)
				m_oFields.Add(new cFieldDef("color",		ePropertyTypes.Integer));	//6	(Int32)
				m_oFields.Add(new cFieldDef("style",		ePropertyTypes.Integer));	//7	(Int32)
				m_oFields.Add(new cFieldDef("weight",		ePropertyTypes.Integer));	//8	(Int32)
				m_oFields.Add(new cFieldDef("text",			ePropertyTypes.String,255));	//9	(String)
				m_oFields.Add(new cFieldDef("height",		ePropertyTypes.Double)); //10	(Double)
				m_oFields.Add(new cFieldDef("font",			ePropertyTypes.String,32));		//11	(String)
				m_oFields.Add(new cFieldDef("rotation",		ePropertyTypes.Double)); //12	(Double)
				m_oFields.Add(new cFieldDef("justification",ePropertyTypes.Integer));	//13	(Int32)
				m_oFields.Add(new cFieldDef("rgbcolor",		ePropertyTypes.Integer));	//14	(Int32)
				m_oFields.Add(new cFieldDef("symbol",		ePropertyTypes.String,64));		//15	(String)
				m_oFields.Add(new cFieldDef("xscale",		ePropertyTypes.Double)); //16	(Double)
				m_oFields.Add(new cFieldDef("yscale",		ePropertyTypes.Double)); //17	(Double)
				m_oFields.Add(new cFieldDef("layer",		ePropertyTypes.String,64));		//18	(String)
			}
			return m_oFields;
		}

		/// <summary>
		/// Lazy cache. It returns the stored count when no file is open or when the count is
		/// already above 0; otherwise it loads the extent, the count and the ids. Because the ids
		/// are added only when the count is above 0, and a count above 0 is never queried again,
		/// AddRange runs at most once per open file.
		/// </summary>
		public override int GetRecordCount()
		{
			if(m_oFstream == Guid.Empty || m_iRecordCount > 0) return m_iRecordCount;
			double[] pExtents = new double[6];
			DWGGetExtents(m_oFstream, pExtents);
			m_oExtent.xLow	= pExtents[0];
			m_oExtent.yLow	= pExtents[1];
			m_oExtent.zLow	= pExtents[2];
			m_oExtent.xHigh	= pExtents[3];
			m_oExtent.yHigh	= pExtents[4];
			m_oExtent.zHigh	= pExtents[5];
			m_iRecordCount	= DWGGetElementCount(m_oFstream);
			// The list is created once per instance and reused. Close clears it between files.
			if(m_mElmsFpos == null) m_mElmsFpos = new ArrayList();
			if(m_iRecordCount > 0) 
			{
				// The array has exactly one slot per element, as the native call requires.
				long[] pElmsFpos = new long[m_iRecordCount];
				DWGGetElementIdArray(m_oFstream, pElmsFpos);
				m_mElmsFpos.AddRange(pElmsFpos);
			}
			return m_iRecordCount;
		}

		/// <summary>
		/// Answers from the attributes cached by SetCurrentFpos for the current record, with the
		/// index following the GetTableDef order. Field 0 gives -1 instead of a geometry, field 11
		/// is always "Arial" whatever font is stored, and an unknown index gives 0.
		/// </summary>
		public override object GetFieldValue(int index)
		{
			_tElementAttribs	AttDwg = m_oAttElement;
			switch(index)
			{
			case 0:		return -1;
			// The id is returned as an int while it is below Int32.MaxValue and as a double above
			// it, so large ids keep their value. For example, 42 gives int 42, and 3000000000
			// gives double 3000000000.
			case 1:		return AttDwg.id< Int32.MaxValue? System.Convert.ToInt32(AttDwg.id) : System.Convert.ToDouble(AttDwg.id);
			case 2:		return AttDwg.feature;
			case 3:		return AttDwg.mslink;
			case 4:		return AttDwg.mstable;
			case 18:	return AttDwg.layer;
			case 5:		return AttDwg.level;
			case 6:		return AttDwg.color;
			case 7:		return AttDwg.style;
			case 8:		return AttDwg.weight;
			case 9:		return AttDwg.text;
			case 10:	return AttDwg.height;
			case 11:	return "Arial";
			case 12:	return AttDwg.rotation;
			case 13:	return AttDwg.justification;
			case 14:	return AttDwg.rgbcolor;
			// The symbol is trimmed here; the text was already trimmed when the attributes were
			// read.
			case 15:	return AttDwg.symbol.Trim();
			case 16:	return AttDwg.xscale;
			case 17:	return AttDwg.yscale;
			default:	return 0;
			}
		}

		public override void MoveTo(int index)
		{
			// The bool result is dropped, so an index that cannot be loaded leaves the previous
			// record current.
			SetCurrentFpos(index);
		}

		public override eShapeFileType GetShapeType()
		{
			// One shape type is reported for the whole file, whatever mix of element types it
			// holds.
			return eShapeFileType.MultiPatch;
		}

		/// <summary>
		/// Fills one slot per record: the record's own index when it is live, and -1 when it was
		/// deleted. For example, ids [101, -1, 205] give [0, -1, 2]. When bAssignMemory is false,
		/// the caller's array must hold at least m_iRecordCount entries; an index error is caught
		/// and returns false.
		/// </summary>
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
		{
			this.GetRecordCount();
			if(m_oFstream == Guid.Empty || m_iRecordCount <= 0) return false;
			try 
			{	if(bAssignMemory) ppFposArray = new int[m_iRecordCount];
				for(int i=0; i<m_iRecordCount;i++) ppFposArray[i] = ((long)m_mElmsFpos[i]!=-1? i : -1);
				return true;
			}
			catch(Exception)
			{
			}
			return false;
		}

		public override cExtent GetExtent()
		{
			// Makes sure the extent has been loaded before it is returned.
			this.GetRecordCount();
			return m_oExtent;
		}

		/// <summary>
		/// Must run before GetElement, because it writes the NumPoints and NumParts that GetElement
		/// uses to read the coordinates. A curve becomes a Line carrying the state bit valued
		/// DWG_ET_ARC, which is the same bit AppendElement tests to write a curve back. An arc
		/// becomes a Line with Circle, and an ellipse becomes a Point with Circle.
		/// </summary>
		public override bool GetElementDef(int index, cElement oElement)
		{
			if(m_oFstream == Guid.Empty || index < 0 || index >= m_mElmsFpos.Count) return false;

			int elementType=0;
			double[] pExtents = new double[6];
			// The point and part counts are written by ref straight into the element's geometry.
			// On failure the element's extent is left as it was.
			if(DWGGetElementDef(m_oFstream, index, ref elementType, ref oElement.Geometry.NumPoints, ref oElement.Geometry.NumParts, pExtents) == 0) return false;
			if(oElement.pExtent == null) oElement.pExtent = new cExtent();
			oElement.pExtent.xLow	= pExtents[0];
			oElement.pExtent.yLow	= pExtents[1];
			oElement.pExtent.zLow	= pExtents[2];
			oElement.pExtent.xHigh	= pExtents[3];
			oElement.pExtent.yHigh	= pExtents[4];
			oElement.pExtent.zHigh	= pExtents[5];
			switch(elementType)
			{
			case DWG_ET_POINT:		oElement.Type = eGeometryTypes.Point;		break;
			case DWG_ET_LINE:		oElement.Type = eGeometryTypes.Line;		break;
			case DWG_ET_CURVE:		oElement.Type = eGeometryTypes.Line;
									oElement.State |= (eGeometryStates)DWG_ET_ARC;	break;
			case DWG_ET_POLYGON:	oElement.Type = eGeometryTypes.Polygon;		break;
			case DWG_ET_ELLIPSE:	oElement.Type = eGeometryTypes.Point;
									oElement.State |= eGeometryStates.Circle;		break;
			case DWG_ET_CELL:		oElement.Type = eGeometryTypes.Point;
									oElement.State |= eGeometryStates.Cell;			break;
			case DWG_ET_ARC:		oElement.Type = eGeometryTypes.Line;
									oElement.State |= eGeometryStates.Circle;		break;
			case DWG_ET_TEXT:		oElement.Type = eGeometryTypes.Point;
									oElement.State |= eGeometryStates.Text;		break;
			default:				oElement.Type = eGeometryTypes.Null;	break;
			}
			// Unrecognised type codes give eGeometryTypes.Null and a false result.
			return oElement.Type != eGeometryTypes.Null;
		}
		
		/// <summary>
		/// Reads the coordinates and, if asked, the attributes. The element's pPoints and pIxParts
		/// must already have room for the NumPoints and NumParts set by GetElementDef. An element
		/// with zero points skips the geometry read but can still have its attributes read.
		/// </summary>
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			if(m_oFstream == Guid.Empty || index < 0 || index >= m_mElmsFpos.Count) return false;
			bool bOk = true;
				//Rev 05101012. Optimizaciones.
			if(oElement.Geometry.NumPoints>MAX_POINTS) 
			{
				// The buffer holds three doubles per point. For example, NumPoints 500 with
				// MAX_POINTS 300 grows it to 1500 doubles.
				MAX_POINTS = oElement.Geometry.NumPoints;
				BUFFER_POINTS = new double[3*MAX_POINTS];
			}
			// Locking the buffer's SyncRoot serialises the read, append and update paths that
			// share BUFFER_POINTS.
			lock(BUFFER_POINTS.SyncRoot)
			{
					//Rev 05090401 && Rev 06011901 Se comprueba que la geometría tenga al menos un punto.
				if(oElement.Geometry.NumPoints > 0)
				{
					try 
					{
						bOk = DWGGetElementGeometry(m_oFstream, index, BUFFER_POINTS, oElement.Geometry.pIxParts) > 0;
						if(bOk)
						{	int i = 0;
							int iCount = oElement.Geometry.NumPoints;
							int iJ = 0;
							// Point i is taken from buffer slots 3i, 3i+1 and 3i+2.
							for(; i<iCount; ++i)
							{	oElement.Geometry.pPoints[i].x	= BUFFER_POINTS[iJ++];
								oElement.Geometry.pPoints[i].y	= BUFFER_POINTS[iJ++];
								oElement.Geometry.pPoints[i].z	= BUFFER_POINTS[iJ++];
							}
							
							//Rev 05090701.	DWG siempre suele tener los rings sentido anti-horario, lo que no es estandar de SIG (ArcView).
							if(oElement.Type == eGeometryTypes.Polygon) 
							{	oElement.Geometry.CloseRings();
								oElement.Geometry.FixCounterClockwiseRings();
							}
						}
					}
					catch(Exception e)
					{
						string s = e.Message;
						bOk = false;
					}
				}
			}
			// Attributes are read only when the geometry step succeeded and bReadingProperties is
			// set, and a failed attribute read turns the result false.
			if(bOk)
			{
				if(bReadingProperties) if(!AssignElementProps(index, oElement)) bOk = false;
			}
			return bOk;
		}
		
		/// <summary>
		/// Copies the coordinates into the buffer, maps the geometry type to a DWG code and creates
		/// the element natively. It returns the new record count, which is one past the new
		/// record's index: with 10 records it returns 11, and the new record is index 10. It
		/// returns -1 when the file is closed or read-only, the type is unsupported, or the native
		/// call fails.
		/// </summary>
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			if(m_oFstream == Guid.Empty || m_bReadOnly) return -1;
				//Rev 05101012. Optimizaciones.
			if(oElement.Geometry.NumPoints>MAX_POINTS) 
			{
				MAX_POINTS = oElement.Geometry.NumPoints;
				BUFFER_POINTS = new double[3*MAX_POINTS];
			}
			lock(BUFFER_POINTS.SyncRoot)
			{	//Rev 05102502. Transferencia automáticamente desde el Geometry al BUFFER de coordenadas.
				cParts oPart = oElement.Geometry;
				int i=0;
				int iCount = oPart.NumPoints;
				int iJ = 0;
				while(i<iCount)
				{	BUFFER_POINTS[iJ]		= oPart.pPoints[i].x;
					BUFFER_POINTS[iJ+1]		= oPart.pPoints[i].y;
					BUFFER_POINTS[iJ+2]		= oPart.pPoints[i].z;
					++i; iJ += 3;
				}
				// The part index array is passed only for geometry with more than one part;
				// single-part geometry sends null and a part count of 0.
				int[] pIxParts = (oPart.pIxParts != null && oPart.NumParts > 1) ? oPart.pIxParts : null;
				_tElementAttribs tElAtt = GetElementAttribs(oElement, oUseProperties);
				
				//Convert the geometry to fit BCG/DWG format:
				int elementType=0;
				// The first matching branch wins. A Line with the DWG_ET_ARC state bit becomes a
				// curve, and a plain Line becomes a line. For a Point, Text is checked before Cell
				// and Cell before Circle, so a Point carrying both Text and Cell bits is written
				// as text, and a Point with Circle becomes an ellipse.
				if(oElement.Type == eGeometryTypes.Line && ((int)oElement.State & DWG_ET_ARC) != 0) elementType = DWG_ET_CURVE; 
				else if(oElement.Type == eGeometryTypes.Line) elementType = DWG_ET_LINE;
				else if(oElement.Type == eGeometryTypes.Polygon) elementType = DWG_ET_POLYGON;
				else if(oElement.Type == eGeometryTypes.Point && ((int)oElement.State & (int)eGeometryStates.Text) != 0) elementType = DWG_ET_TEXT;
				else if(oElement.Type == eGeometryTypes.Point && ((int)oElement.State & (int)eGeometryStates.Cell) != 0) elementType = DWG_ET_CELL;
				else if(oElement.Type == eGeometryTypes.Point && ((int)oElement.State & (int)eGeometryStates.Circle) != 0) elementType = DWG_ET_ELLIPSE;
				else if(oElement.Type == eGeometryTypes.Point && ((int)oElement.State & (int)eGeometryStates.Circle) != 0) elementType = DWG_ET_ARC;
				else if(oElement.Type == eGeometryTypes.Point) elementType = DWG_ET_POINT;
				else {
					// Any other geometry type, such as Null, returns -1 without calling the native
					// library.
					return -1;
				}
				if(DWGCreateElement(m_oFstream, elementType, oElement.Geometry.NumPoints, BUFFER_POINTS, pIxParts!=null? pIxParts.GetLength(0) : 0, pIxParts, ref tElAtt)!=-1)
				{
					// The id handed back through the ref struct is recorded at the new position,
					// keeping m_mElmsFpos aligned with record indexes.
					m_mElmsFpos.Add(tElAtt.id);
					m_iRecordCount++;
					m_oExtent.Add(oElement.GetExtent());
					m_bNeedFlushing = true;
					return m_iRecordCount;
				}
				return -1;
			}
		}

		/// <summary>
		/// Marshals the geometry and attributes the same way as AppendElement but sends no type
		/// code, so the stored element keeps its type. On success it refreshes the stored id and
		/// returns the same index.
		/// </summary>
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			if(m_oFstream == Guid.Empty || index < 0 || index>=m_mElmsFpos.Count || m_bReadOnly) return -1;
				//Rev 05101012. Optimizaciones.
			if(oElement.Geometry.NumPoints>MAX_POINTS) 
			{
				MAX_POINTS = oElement.Geometry.NumPoints;
				BUFFER_POINTS = new double[3*MAX_POINTS];
			}
			lock(BUFFER_POINTS.SyncRoot)
			{
					//Rev 05102502. Transferencia automáticamente desde el Geometry al BUFFER de coordenadas.
				cParts oPart = oElement.Geometry;
				int i=0;
				int iCount = oPart.NumPoints;
				int iJ = 0;
				while(i<iCount)
				{	BUFFER_POINTS[iJ]		= oPart.pPoints[i].x;
					BUFFER_POINTS[iJ+1]		= oPart.pPoints[i].y;
					BUFFER_POINTS[iJ+2]		= oPart.pPoints[i].z;
					++i; iJ += 3;
				}
				int[] pIxParts = (oPart.pIxParts != null && oPart.NumParts > 1) ? oPart.pIxParts : null;
				_tElementAttribs tElAtt = GetElementAttribs(oElement, oUseProperties);
				if(DWGUpdateElement(m_oFstream, index, oElement.Geometry.NumPoints, BUFFER_POINTS, pIxParts!=null? pIxParts.GetLength(0) : 0, pIxParts, ref tElAtt)!=-1)
				{
					m_mElmsFpos[index] = tElAtt.id;
					// The file extent only grows, so an element moved inward leaves the extent at
					// its old size.
					m_oExtent.Add(oElement.GetExtent());
					m_bNeedFlushing = true;
					return index;
				}
				return -1;
			}
		}

		/// <summary>
		/// Acts only on a writable file and an in-range record that is not already deleted. On
		/// success the entry becomes -1 instead of being removed, so later records keep their
		/// indexes and m_iRecordCount is unchanged.
		/// </summary>
		public override bool DeleteElement(int index)
		{
			if(!m_bReadOnly && index >= 0 && index < m_mElmsFpos.Count && ((long)m_mElmsFpos[index]) != -1L)
			{
				bool bResult = DWGDeleteElement(m_oFstream, index) != 0;
				if(bResult)
				{
					//Rev 05090402.	No usamos removeElement sino marcamos como eliminado.
					m_mElmsFpos[index] = -1L;
					m_bNeedFlushing = true;
				}
				return bResult;
			}
			return false;
		}
		
		/// <summary>
		/// Runs the base preparation, then fills defaults needed before writing: level at least 1,
		/// layer from the level, scales of 1 for circle and cell states, and justification 7 plus
		/// font "Arial" for text. It works only when the element has properties and points and an
		/// owner file is given.
		/// </summary>
		internal override void PrepareFeatureID(cElement oElement, cGisFile oOwnerFile)
		{	base.PrepareFeatureID(oElement, oOwnerFile);
				//Rev 02071601. Es el código estandar, pero se refactoriza para evitar
				//			   comprobaciones repetidas.
			if(oElement.pProperties != null && oElement.Geometry.pPoints != null && oOwnerFile != null)
			{	int iIndex;
				int iLevel = 0;
				cProperty[] oProps = oElement.pProperties;
				if((iIndex = oElement.IndexOfProperty("level")) != -1)
				{	if(ClassHelper.ToInt32(oProps[iIndex].Value) <= 0) oProps[iIndex].Value = 1;
					iLevel = System.Convert.ToInt32(oProps[iIndex].Value);
				}
				if((iIndex = oElement.IndexOfProperty("layer"))!=-1)
				{	if(oProps[iIndex].Value == null) oProps[iIndex].Value = iLevel.ToString();
				}
				// The Circle state is checked separately for xscale and for yscale.
				if(((int)oElement.State & (int)eGeometryStates.Circle) != 0)		//ELLIPSE
				{	if((iIndex = oElement.IndexOfProperty("xscale"))!=-1)
						if(ClassHelper.ToDouble(oProps[iIndex].Value) <= 0d) oProps[iIndex].Value = (double)1;
				}
				if(((int)oElement.State & (int)eGeometryStates.Circle) != 0)		//ELLIPSE
				{	if((iIndex = oElement.IndexOfProperty("yscale"))!=-1)
						if(ClassHelper.ToDouble(oProps[iIndex].Value) <= 0d) oProps[iIndex].Value = (double)1;
				}
				if(((int)oElement.State & (int)eGeometryStates.Cell) != 0)			//CELL
				{	if((iIndex = oElement.IndexOfProperty("xscale"))!=-1)
						if(ClassHelper.ToDouble(oProps[iIndex].Value) <= 0d) oProps[iIndex].Value = (double)1;
					if((iIndex = oElement.IndexOfProperty("yscale"))!=-1)
						if(ClassHelper.ToDouble(oProps[iIndex].Value) <= 0d) oProps[iIndex].Value = (double)1;
				}
				if(((int)oElement.State & (int)eGeometryStates.Text) != 0) {			//TEXT
					if((iIndex = oElement.IndexOfProperty("justification"))!=-1)			//Justificación.
					{	if(ClassHelper.ToInt32(oProps[iIndex].Value) <= 0) oProps[iIndex].Value = 7;
					}
					if((iIndex = oElement.IndexOfProperty("font"))!=-1)						//Tipo de fuente.
						if(oProps[iIndex].Type == ePropertyTypes.String) 
						{	if(oProps[iIndex].Value == null || oProps[iIndex].Value.ToString().Length<=0)
							oProps[iIndex].Value = "Arial";
						}
				}
				// A null "attributes" value becomes an empty int array.
				if((iIndex = oElement.IndexOfProperty("attributes"))!=-1)
				{	if(oProps[iIndex].Value == null) oProps[iIndex].Value = new int[]{};
				}
			}
		}
		
		private _tElementAttribs GetElementAttribs(cElement oElement, cProperty[] oUseProperties)
		{
			_tElementAttribs tElAtt = new _tElementAttribs();
			int index;
			if(oUseProperties==null) oUseProperties = oElement.pProperties;
			index = cProperty.IndexOfProperty("fpos", oUseProperties);
			tElAtt.id = index != -1 ? System.Convert.ToInt64(oUseProperties[index].Value) : 0L;
			index = cProperty.IndexOfProperty("feature", oUseProperties);
			tElAtt.feature = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : oElement.idFeature;
			index = cProperty.IndexOfProperty("mslink", oUseProperties);
			tElAtt.mslink = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : -9999;
			index = cProperty.IndexOfProperty("mstable", oUseProperties);
			tElAtt.mstable = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 999;
			index = cProperty.IndexOfProperty("level", oUseProperties);
			tElAtt.level = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 1;
			tElAtt.layer = String.Empty;
			index = cProperty.IndexOfProperty("layer", oUseProperties);
			if(index != -1) {
				tElAtt.layer = oUseProperties[index].Value.ToString();
			}
			// An empty layer falls back to the level number as text, so level 3 gives layer "3".
			if(tElAtt.layer.Length <= 0)
			{
				tElAtt.layer = tElAtt.level.ToString();
			}
			index = cProperty.IndexOfProperty("color", oUseProperties);
			tElAtt.color = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 0;
			index = cProperty.IndexOfProperty("style", oUseProperties);
			tElAtt.style = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 0;
			index= cProperty.IndexOfProperty("weight", oUseProperties);
			tElAtt.weight = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 0;
			index = cProperty.IndexOfProperty("text", oUseProperties);
			tElAtt.text = index != -1 ? oUseProperties[index].Value.ToString().Trim() : string.Empty;
			index = cProperty.IndexOfProperty("height", oUseProperties);
			tElAtt.height = index != -1 ? System.Convert.ToDouble(oUseProperties[index].Value) : 10d;
			index = cProperty.IndexOfProperty("font", oUseProperties);
			tElAtt.font = index != -1 ? oUseProperties[index].Value.ToString() : "Arial";
			index = cProperty.IndexOfProperty("rotation", oUseProperties);
			// Degrees are turned into radians, so 90 gives π/2, about 1.5708. This is the inverse
			// of the conversion done when attributes are read.
			tElAtt.rotation = index != -1 ? Math.PI*System.Convert.ToDouble(oUseProperties[index].Value)/180d : 0d;
			index = cProperty.IndexOfProperty("justification", oUseProperties);
			tElAtt.justification = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 7 /*DWG_JUST_Left_bottom*/;
			index = cProperty.IndexOfProperty("rgbcolor", oUseProperties);
			tElAtt.rgbcolor = index != -1 ? System.Convert.ToInt32(oUseProperties[index].Value) : 0;
			index= cProperty.IndexOfProperty("symbol", oUseProperties);
			tElAtt.symbol = index != -1 ? oUseProperties[index].Value.ToString() : string.Empty;
			index= cProperty.IndexOfProperty("xscale", oUseProperties);
			tElAtt.xscale = index != -1 ? System.Convert.ToDouble(oUseProperties[index].Value) : 1d;
			index = cProperty.IndexOfProperty("yscale", oUseProperties);
			tElAtt.yscale = index != -1 ? System.Convert.ToDouble(oUseProperties[index].Value) : 1d;
			return tElAtt;
		}
		
		/// <summary>
		/// Copies a record's converted attributes into the element's properties, creating them from
		/// the field table when the element has none. m_oFields must already exist, as Open
		/// ensures, so that every property named here is present.
		/// </summary>
		private bool AssignElementProps(int iElementIndex, cElement oElement)
		{
			bool bResult;
			_tElementAttribs tElAtt = ReadElementProps(iElementIndex, out bResult);
			if(!bResult) return false;
			if(oElement.pProperties == null) oElement.pProperties = m_oFields.ToProperties();
			// Uses the same int-or-double split for the id as field 1 of GetFieldValue.
			oElement.GetProperty("fpos").Value			= tElAtt.id < Int32.MaxValue? System.Convert.ToInt32(tElAtt.id) : System.Convert.ToDouble(tElAtt.id);
			oElement.GetProperty("feature").Value		= tElAtt.feature;
			oElement.GetProperty("mslink").Value		= tElAtt.mslink;
			oElement.GetProperty("mstable").Value		= tElAtt.mstable;
			oElement.GetProperty("level").Value			= tElAtt.level;
			oElement.GetProperty("layer").Value			= tElAtt.layer;
			oElement.GetProperty("color").Value			= tElAtt.color;
			oElement.GetProperty("style").Value			= tElAtt.style;
			oElement.GetProperty("weight").Value		= tElAtt.weight;
			oElement.GetProperty("text").Value			= tElAtt.text;
			oElement.GetProperty("height").Value		= tElAtt.height;
			oElement.GetProperty("font").Value			= tElAtt.font;
			oElement.GetProperty("rotation").Value		= tElAtt.rotation;
			oElement.GetProperty("justification").Value	= tElAtt.justification;
			oElement.GetProperty("rgbcolor").Value		= tElAtt.rgbcolor;
			oElement.GetProperty("symbol").Value		= tElAtt.symbol;
			oElement.GetProperty("xscale").Value		= tElAtt.xscale;
			oElement.GetProperty("yscale").Value		= tElAtt.yscale;
			return true;
		}
		
		/// <summary>
		/// Reads into a fresh struct, so the cached current-record attributes are left untouched.
		/// </summary>
		private _tElementAttribs ReadElementProps(int iElementIndex, out bool bResult)
		{
			_tElementAttribs tElAtt = new _tElementAttribs();
			bResult = this.DWGGetElementAttribs(iElementIndex, ref tElAtt) != 0;
			return tElAtt;
		}

		/// <summary>
		/// Makes a record current by loading its attributes into m_oAttElement. It returns true at
		/// once when the index is already current. Deleted and out-of-range records, or a failed
		/// read, return false and leave the current record unchanged.
		/// </summary>
		private bool SetCurrentFpos(int index)
		{
			if(m_iRecordIndex == index) return true;
			long lId = (index >= 0 && index<m_iRecordCount) ? (long)m_mElmsFpos[index] : -1L;
			if(lId != -1L && m_oFstream != Guid.Empty && this.DWGGetElementAttribs(index, ref m_oAttElement) != 0)
			{
				m_iRecordIndex = index;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Wrapper over the native read. Whatever the result code, it turns rotation from radians
		/// to degrees (π/2 gives 90), trims the text, and reports pure white RGB as 0.
		/// </summary>
		private int DWGGetElementAttribs(int elementIndex, ref _tElementAttribs pAttribs)
		{	int iRes = DWGGetElementAttribs(m_oFstream, elementIndex, ref pAttribs);
				//Rev 05101012. De radianes a grados sexagesimales.
			pAttribs.rotation *= (180/Math.PI);
			pAttribs.text = pAttribs.text.Trim();
			if(pAttribs.rgbcolor == ClassHelper.ToRGB(255, 255, 255)) pAttribs.rgbcolor = 0;
			return iRes;
		}
		#endregion

		public override bool HasColorPalette()
		{
			return true;
		}
		
		/// <summary>
		/// Fills a 256-entry palette and returns null when the native call reports failure.
		/// </summary>
		public override int[] GetColorPalette()
		{
			int[] oColors = new int[256];
			if(DWGGetColorPaletteRGB(m_oFstream, oColors) <= 0) return null;
			return oColors;
		}
		
		#region INTERNAL CLASSES
		/// <summary>
		/// Must match the native struct field for field: sequential layout with ANSI inline strings
		/// of 64, 255, 32 and 64 chars. Reordering, resizing or removing any field, including the
		/// two trailing angles, shifts every later field in the native view.
		/// </summary>
		[StructLayoutAttribute(LayoutKind.Sequential,	CharSet = CharSet.Ansi)]
		private struct _tElementAttribs
		{
			/// <summary>
			/// The id is 64-bit. m_mElmsFpos keeps it boxed as a long, which is why the readers
			/// cast entries back to long.
			/// </summary>
			public long		id;
			public int		feature;
			public int		mslink;
			public int		mstable;
			public int		level;
			/// <summary>
			/// ByValTStr stores the string inline in a fixed buffer, so longer values are cut to
			/// fit when marshalled.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
			public string	layer;
			public int		color;
			public int		style;
			public int		weight;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=255)]
			public string	text;
			public double	height;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
			public string	font;
			public double	rotation;
			public int		justification;
			public int		rgbcolor;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
			public string	symbol;
			public double	xscale;
			public double	yscale;
			public double	starAngle;
			public double	endAngle;
		}
   		#endregion
	}
}
