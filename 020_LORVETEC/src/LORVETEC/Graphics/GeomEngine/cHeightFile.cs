/*
 * Loads a regular grid of heights from a binary .bt file, from an .acw/.txt/.asc file set or from
 * a .dem text file, and answers height queries at grid nodes or at any x,y. Open chooses a reader
 * by file extension. Each reader sets the grid size and extent, calls AllocateArray to fill a
 * column-major float array with -9999, and fills in the cells. ComputeHeightExtents then sets the
 * height range and replaces the remaining -9999 cells with the lowest height. Cells keep file
 * units, and GetMdtZ scales them by m_fVMeters for the queries, the bitmap and the .bt writer. The
 * DEM and ACW readers share one byte buffer and cursor with the scanning helpers.
 */
namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Windows.Forms;
	using System.IO;
	using System.Text;
	using System.Globalization;

	public class cHeightFile : IDisposable
	{
		internal enum DATUM
		{
			ADINDAN,
			ARC1950,
			ARC1960,
			AUSTRALIAN_GEODETIC_1966,
			AUSTRALIAN_GEODETIC_1984,
			CAMP_AREA_ASTRO,
			CAPE,
			EUROPEAN_DATUM_1950,
			EUROPEAN_DATUM_1979,
			GEODETIC_DATUM_1949,
			HONG_KONG_1963,
			HU_TZU_SHAN,
			INDIAN,
			NAD27,
			NAD83,
			OLD_HAWAIIAN_MEAN,
			OMAN,
			ORDNANCE_SURVEY_1936,
			PUERTO_RICO,
			PULKOVO_1942,
			PROVISIONAL_S_AMERICAN_1956,
			TOKYO,
			WGS_72,
			WGS_84,
			UNKNOWN_DATUM = -1,
			NO_DATUM = -2,
			DEFAULT_DATUM = -3
		}

		/// <summary>
		/// Grid size: columns run along x and rows along y, and IsOpen needs both to be positive.
		/// </summary>
		protected int m_iNumRows = 0;
		protected int m_iNumCols = 0;
		/// <summary>
		/// Planar bounds that the grid nodes span, plus zLow..zHigh, which ComputeHeightExtents
		/// fills from unscaled cell values.
		/// </summary>
		protected cExtent m_oExtent = new cExtent(true);
		/// <summary>
		/// Cell (column i, row j) is at index i*m_iNumRows+j, and -9999 marks a cell with no data;
		/// with 3 rows, column 2 row 1 is at index 7.
		/// </summary>
		protected float[] m_pZCoords = null;
		public string FileName = String.Empty;
		/// <summary>
		/// Factor from stored cell values to heights. GetMdtZ multiplies by it and Calibrate
		/// divides by it. It is 1 unless a version 1.3 BT header or the DEM reader sets it.
		/// </summary>
		protected float m_fVMeters = 1.0f;
		/// <summary>
		/// Every text-to-number conversion uses this culture, so '.' is the decimal separator
		/// whatever the machine settings are.
		/// </summary>
		private CultureInfo m_oEngCultureInfo = new System.Globalization.CultureInfo("en-us");


		public cHeightFile()
		{
		}

		public cHeightFile(string sSourceName)
		{
			// The result of Open is dropped, so callers learn of a failed load only through
			// IsOpen.
			Open(sSourceName);
		}

		/// <summary>
		/// Keeps a reference to the caller's array, which must use the same column-major layout as
		/// m_pZCoords.
		/// </summary>
		public cHeightFile(cExtent oExtent, float[] pZCoords, int iNumCols, int iNumRows)
		{
			m_iNumRows = iNumRows;
			m_iNumCols = iNumCols;
			m_pZCoords = pZCoords;
			m_oExtent.Copy(oExtent);
		}

		~cHeightFile()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (IsOpen())
				Close();
			m_oEngCultureInfo = null;
		}

		public int zRows
		{
			get { return m_iNumRows; }
		}

		public int zCols
		{
			get { return m_iNumCols; }
		}

		public float[] zCoords
		{
			get { return m_pZCoords; }
		}

		public virtual bool IsOpen()
		{
			return (m_iNumRows > 0 && m_iNumCols > 0 && m_pZCoords != null);
		}

		/// <summary>
		/// Closes any open grid first, then dispatches on the lower-cased extension; an unknown
		/// extension reads nothing.
		/// </summary>
		public virtual bool Open(string sSourceName)
		{
			if (IsOpen())
				Close();

			string	szExt = Path.GetExtension(sSourceName).ToLower();
			bool	bRet = false;

			if (String.Compare(szExt, ".bt") == 0)
				bRet = ReadFromBT(sSourceName);
			else if (String.Compare(szExt, ".acw") == 0)
				bRet = ReadFromACW(sSourceName);
			else if (String.Compare(szExt, ".dem") == 0)
				bRet = ReadFromDEM(sSourceName);
	
			if (bRet)
				FileName = sSourceName;
			// Reports whether FileName is set, which a successful read does.
			return FileName.Length > 0;
		}

		public virtual void Close()
		{
			m_iNumRows = m_iNumCols = 0;
			m_pZCoords = null;
			m_oExtent.Dummy();
			FileName = String.Empty;
			m_fVMeters = 1.0f;
		}

		/// <summary>
		/// Only .bt output exists; any other extension throws instead of returning false.
		/// </summary>
		public virtual bool SaveAs(string sSourceName)
		{
			string	szExt = Path.GetExtension(sSourceName).ToLower();
			bool	bRet = false;

			if (String.Compare(szExt, ".bt") == 0)
				bRet = SaveToBT(sSourceName);
			else
				throw new Exception(String.Format("Salvado de formato GRID '{0}' no imlpementado todavía", szExt));

			return bRet;
		}
    
		public virtual cExtent GetExtent()
		{
			return new cExtent(m_oExtent);
		}
    
		/// <summary>
		/// Resamples the grid onto iNumRows x iNumCols nodes over the same extent through
		/// SearchMdtZ, dividing by m_fVMeters so cells stay in file units. Both counts must be at
		/// least 2 for the spacing to be finite. Samples that fail stay 0 and make the result
		/// false. The extent and its height range are left as they were.
		/// </summary>
		public bool Calibrate(int iNumRows, int iNumCols)
		{
			if(!IsOpen()) return(false);

			bool bError = false;			
			float[] pVals = new float[iNumRows * iNumCols];
			// The 0.9999 factor pulls the last sample just inside the upper bound: with width 100
			// and 11 columns, dx is 9.999 and the last x is xLow+99.99.
			double dx = 0.9999 * m_oExtent.GetWidth() / (iNumCols-1);
			double x0 = m_oExtent.xLow;
			double dy = 0.9999 * m_oExtent.GetHeight() / (iNumRows-1);
			double y0 = m_oExtent.yLow;
			double x,y,z;

			for (int k=0; k<iNumCols; k++)
			{
				for (int l=0; l<iNumRows; l++)
				{
					x = x0 + k * dx;
					y = y0 + l * dy;
					if (SearchMdtZ(x, y, out z))
						pVals[k*iNumRows+l] = (float)(z / m_fVMeters);
					else bError = true;
				}
			}
			m_pZCoords = pVals;
			m_iNumRows = iNumRows;
			m_iNumCols = iNumCols;
			return(!bError);
		}
    
		public bool ContainsPoint(double x, double y)
		{
			return(m_oExtent.xLow <= x && x <= m_oExtent.xHigh && m_oExtent.yLow <= y && y <= m_oExtent.yHigh);
		}

		public bool ContainsPoint(tPoint3D pt)
		{
			return(m_oExtent.xLow <= pt.x && pt.x <= m_oExtent.xHigh && m_oExtent.yLow <= pt.y && pt.y <= m_oExtent.yHigh);
		}

		/// <summary>
		/// An index outside the grid returns -9999, and scaling skips -9999 so the sentinel is
		/// returned unchanged.
		/// </summary>
		public double GetMdtZ(int i, int j)
		{
			if (i < 0 || i > m_iNumCols-1 || j < 0 || j > m_iNumRows-1)
				return -9999;
			double z = m_pZCoords[i*m_iNumRows+j];
			if (m_fVMeters != 1 && z != -9999)
				z *= m_fVMeters;
			return z;
		}

		public tPoint3D GetMdtPoint(int i, int j)
		{
			// Nodes are spaced width/(cols-1), so column 0 lies on xLow and the last column on
			// xHigh.
			double dx = m_oExtent.GetWidth() / (m_iNumCols-1);
			double dy = m_oExtent.GetHeight() / (m_iNumRows-1);
			// Row 0 maps to yLow and each later row steps up by dy.
			return new tPoint3D(m_oExtent.xLow+i*dx, m_oExtent.yLow+j*dy, GetMdtZ(i,j));
		}

		/// <summary>
		/// Maps the point to a cell of size width/cols by truncation, not to the nearest node. With
		/// width 100 and 11 columns, xLow+95 gives 10.45, which becomes column 10. xHigh gives 11,
		/// which is out of range and returns false with z set to the scaled zLow.
		/// </summary>
		public bool GetClosestMdtZ(double x, double y, out double z)
		{
			int i = (int)((x - m_oExtent.xLow) / m_oExtent.GetWidth() * m_iNumCols);
			int j = (int)((y - m_oExtent.yLow) / m_oExtent.GetHeight() * m_iNumRows);
			if (i >= 0 && i < m_iNumCols && j >= 0 && j < m_iNumRows)
			{
				z = GetMdtZ(i, j);
				return true;
			}
			z = m_oExtent.zLow * m_fVMeters;
			return false;
		}

		/// <summary>
		/// Bilinear interpolation between the four nodes around x,y. z starts as the scaled zLow,
		/// and any missing neighbour returns false.
		/// </summary>
		public bool GetFilteredMdtZ(double x, double y, out double z)
		{
			if (m_fVMeters != 1)
				z = m_oExtent.zLow * m_fVMeters;
			else
				z = m_oExtent.zLow;
			double tx = (x - m_oExtent.xLow) / (m_oExtent.xHigh - m_oExtent.xLow);
			double ty = (y - m_oExtent.yLow) / (m_oExtent.yHigh - m_oExtent.yLow);
			// The 1e-10 bias keeps a point that lands on a node, apart from rounding error, from
			// truncating to the node below.
			int i = (int)(tx * (m_iNumCols-1) + 0.0000000001);
			if (i < 0 || i >= m_iNumCols)
				return false;
			int j = (int)(ty * (m_iNumRows-1) + 0.0000000001);
			if (j < 0 || j >= m_iNumRows)
				return false;
			double xf = tx * (m_iNumCols-1);
			double yf = ty * (m_iNumRows-1);
			double result, z00, z11, z10, z01;

			// On the last column, and likewise on the last row, only the two nodes along the other
			// axis are blended; the far corner returns its own node.
			if (i == m_iNumCols-1)
			{
				if (j == m_iNumRows-1)
					result = GetMdtZ(i,j);
				else
				{
					z00 = GetMdtZ(i,j);
					z01 = GetMdtZ(i,j+1);
					if (z00 == -9999 || z01 == -9999)
						return(false);
					double yp = yf - j;
					result = z00 + (z01 - z00)*yp;
				}
			}
			else if (j == m_iNumRows-1)
			{
				z00 = GetMdtZ(i,j);
				z10 = GetMdtZ(i+1,j);
				if (z00 == -9999 || z10 == -9999)
					return(false);
				double xp = xf - i;
				result = z00 + (z10 - z00)*xp;
			}
			else
			{
				double xp = xf - i;
				double yp = yf - j;
				z00 = GetMdtZ(i,j);
				z10 = GetMdtZ(i+1,j);
				z01 = GetMdtZ(i,j+1);
				z11 = GetMdtZ(i+1,j+1);
				if (z00 != -9999 && z10 != -9999 && z01 != -9999 && z11 != -9999)
					result = z00 + (z10 - z00)*xp + (z01 - z00)*yp + (z11-z01-z10+z00)*xp*yp;
				else
					result = -9999;
			}
			if (result != -9999)
			{
				z = result;
				return(true);
			}
			return(false);
		}

		/// <summary>
		/// First tries GetFilteredMdtZ inside the extent. If the point is outside or a neighbour is
		/// missing, it reuses the four nodes from the truncated indices, and GetMdtZ gives -9999
		/// for any outside the grid. Four valid nodes are blended bilinearly, with xp and yp
		/// allowed beyond 0..1. Exactly three are averaged, so 10, 20 and 30 give 20. Fewer return
		/// false.
		/// </summary>
		public bool SearchMdtZ(double x, double y, out double z)
		{
			if (ContainsPoint(x,y) && GetFilteredMdtZ(x, y, out z))
				return(true);
			if (m_fVMeters != 1)
				z = m_oExtent.zLow * m_fVMeters;
			else
				z = m_oExtent.zLow;
			double result;
			double tx = (x - m_oExtent.xLow) / (m_oExtent.xHigh - m_oExtent.xLow);
			double ty = (y - m_oExtent.yLow) / (m_oExtent.yHigh - m_oExtent.yLow);
			int i = (int)(tx * (m_iNumCols-1) + 0.0000000001);
			// The rounded indices only limit how far outside a point may lie: from half a node
			// spacing below the low bound to one and a half spacings past the high bound.
			int ii = (int)(tx * (m_iNumCols-1) + 0.5);
			if (ii < 0 || ii > m_iNumCols)
				return false;
			int j = (int)(ty * (m_iNumRows-1) + 0.0000000001);
			int jj = (int)(ty * (m_iNumRows-1) + 0.5);
			if (jj < 0 || jj > m_iNumRows)
				return(false);
			double xf = tx * (m_iNumCols-1);
			double yf = ty * (m_iNumRows-1);
			int iTemp = 0;
			double rTemp, z00, z10, z01, z11 = 0;
			
			rTemp = 0;
			z00 = GetMdtZ(i,j);
			z10 = GetMdtZ(i+1,j);
			z01 = GetMdtZ(i,j+1);
			z11 = GetMdtZ(i+1,j+1);
			if (z00 != -9999)
			{
				rTemp += z00;
				iTemp++;
			}
			if (z10 != -9999)
			{
				rTemp += z10;
				iTemp++;
			}
			if (z01 != -9999)
			{
				rTemp += z01;
				iTemp++;
			}
			if (z11 != -9999)
			{
				rTemp += z11;
				iTemp++;
			}

			if (iTemp == 4)
			{
				double xp = xf - i;
				double yp = yf - j;
				result = z00 + (z10 - z00)*xp + (z01 - z00)*yp + (z11-z01-z10+z00)*xp*yp;
			}
			else if (iTemp == 3)
			{
				result = rTemp / iTemp;
			}
			else
			{
				result = -9999;
			}

			if (result != -9999)
			{
				z = result;
				return(true);
			}
			return(false);
		}
    
		public bool SearchMdtZ(tPoint3D pt, out double z)
		{
			return(SearchMdtZ(pt.x, pt.y, out z));
		}

		/// <summary>
		/// One height per geometry point. A failed point makes the result false but the loop still
		/// fills the others. A closed grid returns null and false.
		/// </summary>
		public bool SearchMdtZ(cElement oElement, out double[] zCoords)
		{
			zCoords = null;
			if (!IsOpen())
				return false;
			zCoords = new double[oElement.Geometry.NumPoints];
			bool bError = false;
			for (int i=0, iLenPts = oElement.Geometry.NumPoints; i<iLenPts; i++)
			{
				if (!SearchMdtZ(oElement.Geometry.pPoints[i], out zCoords[i]))
					bError = true;
			}		

			return(!bError);
		}

		/// <summary>
		/// BT layout: 10 ASCII bytes holding "binterr" and a version, the column and row counts,
		/// version-specific fields, and from offset 256 the cells column after column. Any
		/// exception is shown in a message box and the method returns false.
		/// </summary>
		private bool ReadFromBT(string sSourceName)
		{
			FileStream   fs = null;
			BinaryReader oReader = null;
			bool bRet = false;

			try
			{
				short noData;
				bool	bIsFloat = false; 
				fs = new System.IO.FileStream(sSourceName, System.IO.FileMode.Open, FileAccess.Read);
				oReader = new BinaryReader(fs);

				string szEGridHeader = ClassHelper.ToString(oReader.ReadBytes(10));

				if (String.Compare(szEGridHeader.Substring(0, 7), "binterr", true) != 0)
					throw new System.Exception("Formato incorrecto");

				// The version after "binterr" is parsed with the English culture and rounded to
				// two decimals, so the equality tests below compare exact values.
				double dVersion = Math2.Round(Convert.ToDouble(szEGridHeader.Substring(7), m_oEngCultureInfo), 2);
		
				m_iNumCols=oReader.ReadInt32();
				m_iNumRows=oReader.ReadInt32();
				// Version 1.0 stores the extent as floats and the float flag as an int; 1.1 and
				// later use doubles and take the flag from the second short.
				if (dVersion == 1.0)
				{
					int byteOrder=oReader.ReadInt32();
					int cellType=oReader.ReadInt16();
					int tilesize=oReader.ReadInt16();
					m_oExtent.xLow=oReader.ReadSingle();
					m_oExtent.xHigh=oReader.ReadSingle();
					m_oExtent.yLow=oReader.ReadSingle();
					m_oExtent.yHigh=oReader.ReadSingle();
					bIsFloat = (oReader.ReadInt32() != 0);
				}
				else if (dVersion >= 1.1)
				{
					int byteOrder=oReader.ReadInt16();
					int projection=oReader.ReadInt16();
					bIsFloat = (projection == 1);
					int znunits=oReader.ReadInt16();
					int xyunits=oReader.ReadInt16();
					int datum=oReader.ReadInt16();
					m_oExtent.xLow=oReader.ReadDouble();
					m_oExtent.xHigh=oReader.ReadDouble();
					m_oExtent.yLow=oReader.ReadDouble();
					m_oExtent.yHigh=oReader.ReadDouble();
					noData=oReader.ReadInt16();
				}

				// Only version 1.3 carries a vertical scale; the others keep the current
				// m_fVMeters, which Close resets to 1.
				if (dVersion == 1.3)
					m_fVMeters=oReader.ReadSingle();

				long lCellSize = bIsFloat ? 4 : 2;
				// The product is computed in long so it cannot overflow. It must fit in the file
				// after the 256-byte header before the array is allocated.
				if (m_iNumCols < 0 || m_iNumRows < 0 || (long)m_iNumCols * m_iNumRows * lCellSize > fs.Length - 256)
					throw new System.Exception("Formato incorrecto");

				fs.Seek(256, SeekOrigin.Begin);
				AllocateArray();

				if (bIsFloat)
				{
					for (int k=0; k<m_iNumCols; k++)
					{
						byte[] floatvalArray = oReader.ReadBytes(m_iNumRows * 4);
						// Copies each column's raw bytes into the array, starting at that column's
						// first index.
						ClassHelper.Copy(floatvalArray, 0, m_pZCoords, k * m_iNumRows, m_iNumRows * 4);
					}
				}
				else
				{
					short[] shortValArray = new short[m_iNumRows];
					for (int k = 0; k < m_iNumCols; k++)
					{
						byte[] pBytes = oReader.ReadBytes(m_iNumRows * 2);
						ClassHelper.Copy(pBytes, 0, shortValArray, 0, m_iNumRows * 2);
						int index = k * m_iNumRows;
						for (int l = 0; l < m_iNumRows; l++)
						{
							m_pZCoords[index+l] = shortValArray[l];
						}
					}
				}

				ComputeHeightExtents();
				bRet = true;
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message, Path.GetFileNameWithoutExtension(sSourceName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			if (oReader != null)
			{
				oReader.Close();
				oReader = null;
			}
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
			return(bRet);
		}

		private bool ReadFromACW(string sSourceName)
		{
			FileStream   fs = null;
			BinaryReader oReader = null;
			bool bRet = false;

			try
			{
				int ZValCount=0;
				int coord0=0;
				int coord1=0;
				double cellxsize, x0, y0;

				TextReader oTextReader = new StreamReader(sSourceName);
				cellxsize = Convert.ToDouble(oTextReader.ReadLine(), m_oEngCultureInfo);
				oTextReader.ReadLine();
				oTextReader.ReadLine();
				oTextReader.ReadLine();
				x0 = Convert.ToDouble(oTextReader.ReadLine(), m_oEngCultureInfo);
				y0 = Convert.ToDouble(oTextReader.ReadLine(), m_oEngCultureInfo);
				oTextReader.Close();
				oTextReader = null;

				oTextReader = new StreamReader(Path.GetDirectoryName(sSourceName) + @"\" + Path.GetFileNameWithoutExtension(sSourceName) + ".txt");
				string[] rstring = oTextReader.ReadLine().Split(' ');
				m_iNumCols = ClassHelper.ToInt32(rstring[0]);
				m_iNumRows = ClassHelper.ToInt32(rstring[2]);
				oTextReader.Close();
				oTextReader = null;

				// x0,y0 is the top-left node, and one cell size serves both axes. With x0 100, y0
				// 500, cell 10, 5 columns and 4 rows, x spans 100..140 and y spans 470..500.
				m_oExtent.xLow = x0;
				m_oExtent.xHigh = x0 + (m_iNumCols-1)*cellxsize;
				m_oExtent.yHigh = y0;
				m_oExtent.yLow = y0 - (m_iNumRows-1)*cellxsize;
				
				fs = new System.IO.FileStream(Path.GetDirectoryName(sSourceName) + @"\" + Path.GetFileNameWithoutExtension(sSourceName) + ".asc", System.IO.FileMode.Open, FileAccess.Read);
				oReader = new BinaryReader(fs);

				int  SizeOfFile = Convert.ToInt32(fs.Length);
				// Each value needs at least one byte, so more cells than file bytes cannot match.
				if (m_iNumCols < 0 || m_iNumRows < 0 || (long)m_iNumCols * m_iNumRows > SizeOfFile)
					throw new System.Exception("Invalid Rows/Cols <-> ASC Zvalues");

				AllocateArray();

				// Replaces the scratch buffer with the whole file, so the parameterless scanners
				// read from it with m_iMemIpos as the cursor.
				m_pMemBuffer = oReader.ReadBytes(SizeOfFile);

				string szLine;
				m_iMemIpos = 0;
				while (m_iMemIpos < SizeOfFile)
				{
					szLine = ScanfString();
				    
					if (m_iMemIpos > SizeOfFile || szLine.Length <= 0)
						break;
				    
					// Values arrive row by row from the top. coord1 counts rows from the top, so
					// it is flipped to make row 0 the bottom row at yLow.
					m_pZCoords[coord0*m_iNumRows+(m_iNumRows-1-coord1)]=Convert.ToSingle(szLine, m_oEngCultureInfo);
				    
					ZValCount++;
					coord0++;
					if (coord0 == m_iNumCols)
					{
						coord0 = 0;
						coord1++;
					}
				}

				if (ZValCount != m_iNumCols * m_iNumRows)
					throw new System.Exception("Invalid Rows/Cols <-> ASC Zvalues");

				ComputeHeightExtents();
				bRet = true;
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message, Path.GetFileNameWithoutExtension(sSourceName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// The dimensions and the partly filled grid are dropped, so the file stays closed.
				Close();
			}

			if (oReader != null)
			{
				oReader.Close();
				oReader = null;
			}
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
			return(bRet);
		}

		/// <summary>
		/// Finds where the data starts by checking fixed offsets for the integers 1 1. At 864 the
		/// data starts at 1024, at 1024 it also starts at 1024, and at 893 the data uses the
		/// non-block layout starting at 893. If none match, the method returns false. Header values
		/// are then read at fixed offsets before any data scanning.
		/// </summary>
		private bool ReadFromDEM(string sSourceName)
		{
			FileStream   fs = null;
			BinaryReader oReader = null;
			bool bRet = false;

			try
			{
				int[] GeorefXYpos;
				int[] GeorefXsize;
				int i; 
				int j;
				int ZeroPos;
				double[] RefXcoord;
				double[] RefYcoord;
				double ZUnitConvert = 0;
				int ZVal;
				int RowNum;
				bool bIsUTM = false;
				bool bIsGeogr = false;
				bool bIsStandard = true;
				bool bIsVersion2 = false;

				GeorefXYpos = new int[2];
				GeorefXsize = new int[2];
				RefXcoord = new double[4];
				RefYcoord = new double[4];

				fs = new System.IO.FileStream(sSourceName, System.IO.FileMode.Open, FileAccess.Read);
				oReader = new BinaryReader(fs, System.Text.Encoding.ASCII);

				fs.Seek(864, SeekOrigin.Begin);
				// These reader-based scans write into m_pMemBuffer as scratch. They must all run
				// before the buffer is replaced with the file contents further down.
				int iTest1 = ScanfInt32(oReader);
				int iTest2 = ScanfInt32(oReader);
				if (iTest1 == 1 && iTest2 == 1)
				{
					bIsVersion2 = true;
					ZeroPos = 1024;
				}
				else
				{
					fs.Seek(1024, SeekOrigin.Begin);
					iTest1 = ScanfInt32(oReader);
					iTest2 = ScanfInt32(oReader);
					if (iTest1 == 1 && iTest2 == 1)
					{
						bIsUTM = true;
						ZeroPos = 1024;
					}
					else
					{
						fs.Seek(893, SeekOrigin.Begin);

						iTest1 = ScanfInt32(oReader);
						iTest2 = ScanfInt32(oReader);
						if (iTest1 == 1 && iTest2 == 1)
						{
							bIsStandard = false;
							ZeroPos = 893;
						}
						else
						{
							oReader.Close();
							fs.Close();
							return false;
						}
					}
				}

				fs.Seek(0, SeekOrigin.Begin);
				string name = ClassHelper.ToString(oReader.ReadBytes(41));
				if (name.Length > 0)
					name = name.Trim(' ');

				fs.Seek(156, SeekOrigin.Begin);				// Coordinate system flag
				int hUnits = ScanfInt32(oReader);
				int vUnits = ScanfInt32(oReader);
				if (hUnits == 0)
				{
					bIsGeogr = false;
				}
				else
				{
					bIsGeogr = true;
				}

				fs.Seek(528, SeekOrigin.Begin);
				ScanfInt32(oReader);
				// Only the second integer at 528 is used; a value of 1 picks the first factor
				// below, and any other value picks 1.
				int DEMdatum = ScanfInt32(oReader);

				switch (DEMdatum)
				{
					case 1:
						ZUnitConvert = 0.30480000376701355;
						break;
					case 2:
						ZUnitConvert = 1.0;
						break;
					default:
						ZUnitConvert = 1.0;
						break;
				}

				fs.Seek(816, SeekOrigin.Begin);
				// Three fixed 12-character reals; the second is the xy step and the third the z
				// step.
				DConvert(oReader, 12);
				double xyunits = DConvert(oReader, 12);		// xy units
				double zunits = DConvert(oReader, 12);		// z units

				fs.Seek(546, SeekOrigin.Begin);

				m_oExtent.Dummy();
				// Four corner pairs in 24-character fields widen the extent, followed by the
				// height range.
				if (bIsGeogr)
				{
					for (i = 0; i < 4; i++)
					{
						double x = DConvert(oReader, 24);
						double y = DConvert(oReader, 24);
						m_oExtent.Add(x, y, 0);
					}
				}
				else
				{
					for (i = 0; i < 4; i++)
					{
						double x = DConvert(oReader, 24) / 3600;
						double y = DConvert(oReader, 24) / 3600;
						m_oExtent.Add(x, y, 0);
					}
				}

				m_oExtent.zLow = DConvert(oReader, 24);
				m_oExtent.zHigh = DConvert(oReader, 24);
					
       			fs.Seek(852, SeekOrigin.Begin);

				ScanfInt32(oReader);
				int Ncols = ScanfInt32(oReader);
				m_iNumCols = Ncols;

				double minXcoord = 0;
				// With bIsGeogr false, the *3600 undoes the division above. Otherwise a first pass
				// over all profiles takes the lowest start or end y.
				if (!bIsGeogr)
				{
					minXcoord = m_oExtent.yLow * 3600;
				}
				else
				{
					cExtent oColumnExtent = new cExtent(true);
					if (!bIsStandard)
					{
						fs.Seek(ZeroPos, SeekOrigin.Begin);
					}

					int iOffs = 0;
					for (i = 0; i < Ncols; i++)
					{
						if (bIsStandard)
						{
							fs.Seek(ZeroPos + iOffs * 1024, SeekOrigin.Begin);
						}

						GeorefXYpos[0] = ScanfInt32(oReader);
						GeorefXYpos[1] = ScanfInt32(oReader);
						GeorefXsize[0] = ScanfInt32(oReader);
						GeorefXsize[1] = ScanfInt32(oReader);
						
						double x = DConvert(oReader, 24);
						double y = DConvert(oReader, 24);
						oColumnExtent.Add(x, y, 0);
						y += GeorefXsize[0] * xyunits;
						oColumnExtent.Add(x, y, 0);

						if (bIsStandard)
						{
							iOffs++;
							// In the block layout each profile uses 144 bytes plus 6 per value,
							// with 1020 usable bytes per 1024-byte block. 1201 values give 7350
							// bytes, which moves the block count on by 8.
							int iOffset = 144 + GeorefXsize[0] * 6;
							while (iOffset > 1020)
							{
								iOffset -= 1020;
								iOffs++;
							}
						}
						else
						{							
							DConvert(oReader, 24);
							DConvert(oReader, 24);
							DConvert(oReader, 24);

							for (j = 0; j < GeorefXsize[0]; j++)
							{
								int zVal = ScanfInt32(oReader);
							}
						}
					}
					minXcoord = oColumnExtent.yLow;
				}

				if (bIsGeogr)
				{
					// A height of 3000 with an xy step of 30 gives 100.5 before truncation, so 101
					// rows.
					double h = m_oExtent.GetHeight() / xyunits;
					m_iNumRows = (int)(h + 0.5) + 1;
				}
				else
				{
					double h = m_oExtent.GetHeight() * 1200;
					m_iNumRows = (int)h + 1;
				}

				// The main pass scans the data as one token stream from ZeroPos, because the
				// whitespace-skipping scanners pass over block padding.
				fs.Seek(ZeroPos, SeekOrigin.Begin);
				m_pMemBuffer = oReader.ReadBytes(Convert.ToInt32(fs.Length) - ZeroPos);
				m_iMemIpos = 0;

				AllocateArray();

				for (i = 0; i < Ncols; i++)
				{
					GeorefXYpos[0] = ScanfInt32();
					GeorefXYpos[1] = ScanfInt32();
					GeorefXsize[0] = ScanfInt32();
					GeorefXsize[1] = ScanfInt32();
					double x = DConvert(24);
					double y = DConvert(24);
					RefXcoord[0] = DConvert(24);
					RefYcoord[0] = DConvert(24);
					RefXcoord[1] = DConvert(24);
					// The profile's start y, relative to minXcoord and in steps of xyunits, gives
					// the row of its first value.
					RowNum = (int)((y - minXcoord) / xyunits);
					for (j = RowNum; j < RowNum + GeorefXsize[0]; j++)
					{
						ZVal = ScanfInt32();
						m_pZCoords[i*m_iNumRows+j] = ZVal;
					}
				}
					
				// Cells hold integer counts, and this factor turns them into heights whenever
				// GetMdtZ reads them.
				m_fVMeters = (float)(ZUnitConvert * zunits);
				
				ComputeHeightExtents();
				bRet = true;
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message, Path.GetFileNameWithoutExtension(sSourceName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		
			if (oReader != null)
			{
				oReader.Close();
				oReader = null;
			}
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
			return(bRet);
		}

		/// <summary>
		/// Imagen de alturas de iWidth x iHeight (fila 0 al norte): tintas hipsométricas si
		/// bColored, si no grises; con bZzeroIsOcean las cotas &lt;= 0 salen en azul.
		/// </summary>
		public System.Drawing.Bitmap CreateHeightBitmap(int iWidth, int iHeight, bool bColored, bool bZzeroIsOcean)
		{
			System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			double zLow = m_oExtent.zLow, zRange = Math.Max(m_oExtent.zHigh - m_oExtent.zLow, 1e-9);
			for (int y = 0; y < iHeight; y++)
				for (int x = 0; x < iWidth; x++)
				{
					// Integer division maps the first and last pixel to the first and last node.
					// With 11 rows and a 6-pixel height, y 3 samples row 3*10/5 = 6.
					double z = GetMdtZ(x * (m_iNumCols - 1) / Math.Max(iWidth - 1, 1), y * (m_iNumRows - 1) / Math.Max(iHeight - 1, 1));
					// Normalises against the stored height range and clamps to 0..255. The 1e-9
					// floor on zRange avoids dividing by zero on a flat grid.
					int v = (int)(255 * Math.Max(0, Math.Min(1, (z - zLow) / zRange)));
					System.Drawing.Color c;
					if (bZzeroIsOcean && z <= 0)
						c = System.Drawing.Color.FromArgb(0, 64, 160);
					else if (bColored)
						c = (v < 128) ? System.Drawing.Color.FromArgb(34 + 105 * v / 127, 139 - 49 * v / 127, 34 + 9 * v / 127)	// verde a marrón
							: System.Drawing.Color.FromArgb(139 + 116 * (v - 128) / 127, 90 + 165 * (v - 128) / 127, 43 + 212 * (v - 128) / 127);	// marrón a blanco
					else
						c = System.Drawing.Color.FromArgb(v, v, v);
					oBitmap.SetPixel(x, y, c);
				}
			return oBitmap;
		}

		/// <summary>
		/// Finds the lowest and highest cell, skipping -9999, in stored units. Missing cells are
		/// then set to the lowest value, so later interpolation inside the grid does not see -9999.
		/// </summary>
		public void ComputeHeightExtents()
		{
			m_oExtent.zLow = 1e20f;
			m_oExtent.zHigh = -1e20f;
			
			int i, j;
			double v;

			for (i=0; i<m_iNumCols; i++)
			{
				for (j=0; j<m_iNumRows; j++)
				{
					v = m_pZCoords[i*m_iNumRows+j];
					if (v != -9999)
					{
						if (v > m_oExtent.zHigh)
							m_oExtent.zHigh = v;
						if (v < m_oExtent.zLow)
							m_oExtent.zLow = v;
					}
				}
			}
			// The start value survives only when no cell has data; both bounds then become -9999
			// and the cells stay -9999.
			if (m_oExtent.zLow == 1e20f)
			{
				m_oExtent.zLow = m_oExtent.zHigh = -9999;
				return;
			}

			// patch to convert -9999 to zLow
			float t = (float)m_oExtent.zLow;
			for (i=0; i<m_iNumCols; i++)
			{
				for (j=0; j<m_iNumRows; j++)
				{
					if (m_pZCoords[i*m_iNumRows+j] == -9999)
						m_pZCoords[i*m_iNumRows+j] = t;
				}
			}
		}
    
		private void AllocateArray()
		{
			// checked makes an oversized grid throw OverflowException, which the calling reader's
			// catch reports. The -9999 fill marks every cell that the file never reaches.
			m_pZCoords = new float[checked(m_iNumCols * m_iNumRows)];
			for (int i=0; i<m_iNumCols; i++)
			{
				for (int j=0; j<m_iNumRows; j++)
				{
					m_pZCoords[i*m_iNumRows+j] = -9999;
				}
			}
		}
    
		/// <summary>
		/// Writes a version 1.1 header in the order the reader expects: five shorts, four extent
		/// doubles and a no-data short. It then pads with zeros to offset 256 and writes the cells
		/// column by column as floats.
		/// </summary>
		private bool SaveToBT(string sSourceName)
		{
			FileStream   fs = null;
			BinaryWriter oWriter = null;
			bool bRet = false;

			try
			{
				//	open the file we are going to process
				fs = new System.IO.FileStream(sSourceName, System.IO.FileMode.Create, FileAccess.Write);
				oWriter = new BinaryWriter(fs);

				oWriter.Write("binterr1.1".ToCharArray());
				oWriter.Write(m_iNumCols);
				oWriter.Write(m_iNumRows);

				oWriter.Write((short)4);
				// The second short is the field the reader tests for 1, so the file is read back
				// as float cells. Heights are written with m_fVMeters applied, and m_fVMeters is not stored.
				oWriter.Write((short)1);
				oWriter.Write((short)1);
				oWriter.Write((short)10);
				oWriter.Write((short)-2);

				oWriter.Write(m_oExtent.xLow);
				oWriter.Write(m_oExtent.xHigh);
				oWriter.Write(m_oExtent.yLow);
				oWriter.Write(m_oExtent.yHigh);

				oWriter.Write((short)0);
				// The header takes 10+4+4+10+32+2 = 62 bytes, so 194 zero bytes follow.
				oWriter.Write(new byte[256 - fs.Position]);
				
				for (int k=0; k<m_iNumCols; k++)
				{
					float[] pCol = new float[m_iNumRows];
					for (int l=0; l<m_iNumRows; l++)
						pCol[l] = (float)GetMdtZ(k, l);
					byte[] floatvalArray = ClassHelper.ToBytes(pCol, 0, m_iNumRows * 4);
					oWriter.Write(floatvalArray);
				}

				bRet = true;
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message, Path.GetFileNameWithoutExtension(sSourceName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			if (oWriter != null)
			{
				oWriter.Close();
				oWriter = null;
			}
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
			return(bRet);
		}

		/// <summary>
		/// Copies the next token from the reader into the start of m_pMemBuffer. Only space, CR and
		/// LF separate tokens. The delimiter after the token is left unread, and an empty string
		/// means end of input.
		/// </summary>
		private string ScanfString(BinaryReader oFreader)
		{
			int length = 0;
			int iChar;

			while((iChar = oFreader.PeekChar()) != -1)
			{
				if (iChar == 32 || iChar == 13 || iChar == 10)
				{
					if (length != 0)
						break;
					oFreader.ReadChar();
				}
				else if (iChar != 32 && iChar != 13 && iChar != 10)
				{
					m_pMemBuffer[length++] = (byte)oFreader.ReadChar();
				}
			}
			if (length <= 0)
				return(String.Empty);
			return(ClassHelper.ToString(m_pMemBuffer, 0, length));
		}	

		/// <summary>
		/// Scans m_pMemBuffer from the cursor, skips leading delimiters and consumes the one that
		/// ends the token. For "  12 5" from 0 it returns "12", which starts at 2, and leaves the
		/// cursor at 5.
		/// </summary>
		private string ScanfString()
		{
			int length = 0;
			int iInitPos = m_iMemIpos;

			while(m_iMemIpos < m_pMemBuffer.GetLength(0))
			{
				int iChar = m_pMemBuffer[m_iMemIpos++];

				if (iChar == 32 || iChar == 13 || iChar == 10)
				{
					if (length == 0)
					{
						iInitPos++;
						continue;
					}
					break;
				}
				else if (iChar != 32 && iChar != 13 && iChar != 10)
				{
					length++;
				}
			}
			if (length <= 0)
				return(String.Empty);
			return(ClassHelper.ToString(m_pMemBuffer, iInitPos, length));
		}	

		private int ScanfInt32(BinaryReader oFreader)
		{
			string szVal = ScanfString(oFreader);
			return ClassHelper.ToInt32(szVal);
		}

		private int ScanfInt32()
		{
			string szVal = ScanfString();
			return ClassHelper.ToInt32(szVal);
		}

		private double ScanfDouble(BinaryReader oFreader)
		{
			string szVal = ScanfString(oFreader);
			return Convert.ToDouble(szVal, m_oEngCultureInfo);
		}

		private double ScanfDouble()
		{
			string szVal = ScanfString();
			return Convert.ToDouble(szVal, m_oEngCultureInfo);
		}

		/// <summary>
		/// Reads a fixed-width real field and changes a D exponent marker to E so .NET can parse
		/// it; for example "0.300000D+02" becomes 30.
		/// </summary>
		private double DConvert(BinaryReader oFreader, int length)
		{
			string sTemp = ClassHelper.ToString(oFreader.ReadBytes(length));	
			
			sTemp = sTemp.Replace('D', 'E');
			sTemp = sTemp.Replace('d', 'E');
			return Convert.ToDouble(sTemp, m_oEngCultureInfo);
		}

		private double DConvert(int length)
		{
			string sTemp = ClassHelper.ToString(m_pMemBuffer, m_iMemIpos, length);
			
			// The cursor moves on by the full field width, whatever the field contains.
			m_iMemIpos += length;
			sTemp = sTemp.Replace('D', 'E');
			sTemp = sTemp.Replace('d', 'E');
			return Convert.ToDouble(sTemp, m_oEngCultureInfo);
		}

		/// <summary>
		/// Cursor into m_pMemBuffer for the parameterless scanners; each reader sets it to 0 after
		/// loading the buffer.
		/// </summary>
		private int m_iMemIpos;
		/// <summary>
		/// Scratch buffer for the reader-based scanners until the ACW or DEM reader replaces it
		/// with file contents.
		/// </summary>
		private byte[] m_pMemBuffer = new byte[2048];
	}
}
