/*
 * Reads and writes geometry features kept in database tables laid out as a business table joined
 * to a feature table named "f" plus the layer id, where the business table's spatial column equals
 * the feature row's fid, with the SDE_layers, SDE_spatial_references, SDE_table_registry and
 * SDE_version tables as metadata. A static cache keyed by lower-cased connection string holds
 * per-connection layer and spatial-reference info; Open, Create and GetSRS fill it through
 * InitSdeLayersInfo before anything else. GetRecordCount must run before element access: it
 * resolves m_oSdeLayer and builds m_mElmsIpos, which maps record index to fid. GetElementDef and
 * GetElement read one joined row positioned by SetCurrentFpos and decode the point blob from
 * scaled integers. UpdateElement encodes through WriteGeometryToBytes, which picks 32- or 64-bit
 * values from the connection's HighPrecision flag, and writes the feature row, layer extent and
 * business row in one transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Summary description for cDbmsFileIO.
	/// </summary>
	internal class cDbmsFileIO : cGmdbFileIO
	{

		/// <summary>
		/// Shared by all instances. Each value is a cSdeServerInfo holding that connection's layer
		/// table and spatial references. Both static getters add an empty entry on first lookup, so
		/// a present key does not mean metadata was loaded; InitSdeLayersInfo tests the layer count
		/// instead. Keys are compared after ToLower only, so strings that differ in spacing or
		/// parameter order get separate entries.
		/// </summary>
		private static Hashtable ms_hSdeServers = new Hashtable();
		/// <summary>
		/// Layer metadata for the open feature, looked up in GetRecordCount and cleared by Close.
		/// Most element, SQL and write methods dereference it, so they depend on GetRecordCount
		/// having run first.
		/// </summary>
		private cSdeLayer m_oSdeLayer = null;

		public cDbmsFileIO()
		{
			// Same field name that PrepareTableDef moves to, or inserts at, the front of a new
			// layer's field list.
			m_sFdObjIDName = "ObjectID";
		}

		~cDbmsFileIO()
		{
			// Finalize
			this.Dispose();
		}

		/// <summary>
		/// Lower-cases the connection string, then returns the layer table for it, creating an
		/// empty server entry on first use. The returned Hashtable is keyed by lower-cased table
		/// name (see InitSdeLayersInfo), and callers add and remove entries in place, so changes
		/// are seen by every instance on the same connection.
		/// </summary>
		internal static Hashtable GetSdeLayers(string sSdeConnection)
		{
			sSdeConnection = sSdeConnection.ToLower();

			cSdeServerInfo oSdeServerInfo = null;

			if (!ms_hSdeServers.ContainsKey(sSdeConnection))
			{
				oSdeServerInfo = new cSdeServerInfo();
				ms_hSdeServers.Add(sSdeConnection, oSdeServerInfo);

				return oSdeServerInfo.SdeLayers;
			}
			else
			{
				return (ms_hSdeServers[sSdeConnection] as cSdeServerInfo).SdeLayers;
			}
		}
		
		/// <summary>
		/// Uses this instance's m_sDbConnection as the cache key, so it only finds loaded layers if
		/// that string matches the connection portion GetDatabaseName produced when the metadata
		/// was loaded.
		/// </summary>
		internal Hashtable GetSdeLayers()
		{
			return GetSdeLayers(m_sDbConnection);
		}

		/// <summary>
		/// Same lookup-or-create as GetSdeLayers but returns the spatial reference collection;
		/// whichever of the two getters is called first creates the shared cSdeServerInfo that both
		/// read.
		/// </summary>
		internal static cSdeSpatialReferences GetSdeSystemReferences(string sSdeConnection)
		{
			sSdeConnection = sSdeConnection.ToLower();

			cSdeServerInfo oSdeServerInfo = null;

			if (!ms_hSdeServers.ContainsKey(sSdeConnection))
			{
				oSdeServerInfo = new cSdeServerInfo();
				ms_hSdeServers.Add(sSdeConnection, oSdeServerInfo);

				return oSdeServerInfo.SystemReferences;
			}
			else
			{
				return (ms_hSdeServers[sSdeConnection] as cSdeServerInfo).SystemReferences;
			}
		}
		
		internal cSdeSpatialReferences GetSdeSystemReferences()
		{
			return GetSdeSystemReferences(m_sDbConnection);
		}
		
		/// <summary>
		/// The decoded source is split by GetDatabaseName; only the connection portion, which has
		/// the DbmsFeature part removed, is used here, and it must be loaded into the cache before
		/// base.Open so later layer lookups find entries. The full decoded source, feature
		/// included, goes on to base.Open.
		/// </summary>
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			sSourceName = cGisFile.DecodeConnectionString(sSourceName);

			string sConnection = string.Empty;
			string sDbName = string.Empty;
			string sInitialCatalog = string.Empty;
			string sFeature = string.Empty;

			GetDatabaseName(sSourceName, ref sConnection, ref sDbName, ref sInitialCatalog, ref sFeature);

			InitSdeLayersInfo(sConnection);

			return base.Open(sSourceName, bReadOnly, oUserParameters);
		}

		/// <summary>
		/// Registers the layer only when the cache has no entry for sFeature, then opens the source
		/// writable. A failed registration returns false without opening.
		/// </summary>
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			sSourceName = cGisFile.DecodeConnectionString(sSourceName);

			string sConnection = string.Empty;
			string sDbName = string.Empty;
			string sInitialCatalog = string.Empty;
			string sFeature = string.Empty;

			GetDatabaseName(sSourceName, ref sConnection, ref sDbName, ref sInitialCatalog, ref sFeature);

			InitSdeLayersInfo(sConnection);

			// The cache key is the lower-cased feature name, compared against entries keyed by
			// lower-cased table name, so an existing table of that name skips layer creation and
			// is opened as is.
			if (GetSdeLayers(sConnection)[sFeature.ToLower()] == null)
			{
				// A separate short-lived connection is used only to create the layer definition;
				// it is closed before base.Open opens the source.
				IDbConnection oDbConnection = AdoHelper.OpenConnection(sConnection);
				bool bPrepared = PrepareFeatureDef(oDbConnection, sSourceName, sFeature, oSeedRecordset);
				oDbConnection.Close();
				oDbConnection.Dispose();
				oDbConnection = null;
				if (!bPrepared) return false;
			}

			return base.Open(sSourceName, false, oUserParameters);
		}

		public override void Close()
		{
			// Layer and extent are dropped before base.Close so nothing from this feature is
			// reused by a later open.
			m_oSdeLayer = null;
			m_oExtent = cExtent.Empty;

			base.Close();
		}
		
		public static string GetIndexFileName(string sSourceName)
		{
			// A throwaway instance exists only to reach the instance method mGetIndexFileName.
			cDbmsFileIO oDbmsFileIO = new cDbmsFileIO();
			return oDbmsFileIO.mGetIndexFileName(sSourceName);
		}
		
		public override string GetSourceName()
		{
			// Produces a string GetDatabaseName can split again. Example: connection "Data
			// Source=h;Initial Catalog=db;" and feature "roads" give "Data Source=h;Initial
			// Catalog=db;DbmsFeature=roads;".
			return m_sDbConnection + ";DbmsFeature=" + m_sDbmsFeature + ";";
		}

		/// <summary>
		/// A count above zero is returned without work, so an empty feature is recounted on every
		/// call. Otherwise ids come from a quad-tree header file if one is usable, else from a scan
		/// of the feature table. Either way the layer is looked up and the shape column and shape
		/// type come from it; an unknown feature throws.
		/// </summary>
		public override int GetRecordCount()
		{
			if (m_oDbConnection == null || m_iRecordCount > 0)
				return m_iRecordCount;

			// Header file name is built from the database path and feature. Example:
			// m_sDbmsDatabase "C:\d\srv.x" and feature "roads" give "C:\d\srv_roads.tcsde".
			string sQTreefile = Path.GetDirectoryName(m_sDbmsDatabase) +
				Path.DirectorySeparatorChar +
				Path.GetFileNameWithoutExtension(m_sDbmsDatabase) + "_" + m_sDbmsFeature + ".tcsde";

			bool bIsOK = false;
			int[] iArrIds = null;

			if (IGisRecordset.ReadQuadTreeHeader(sQTreefile, ref m_oExtent, ref m_iRecordCount, ref iArrIds))
			{
				// A header with no ids or a zero count resets count and extent; bIsOK stays false
				// so the database scan below runs instead.
				if (iArrIds != null && m_iRecordCount > 0)
				{
					// Each id read from the header maps to itself, so index-to-fid lookups work
					// the same as after a scan without versioning.
					m_mElmsIpos = new cSortedList(m_iRecordCount);
					for (int ii = 0; ii < m_iRecordCount; ii++)
						m_mElmsIpos.Add(iArrIds[ii], iArrIds[ii]);

					iArrIds = null;
					bIsOK = true;
				}
				else
				{
					m_iRecordCount = 0;
					m_oExtent.Dummy();
				}
			}

			// Layer tratado
			m_oSdeLayer = (cSdeLayer)this.GetSdeLayers()[m_sDbmsFeature.ToLower()];
			if (m_oSdeLayer == null)
			{
				throw new Exception("Error de acceso de feature de DBMS " + m_sDbmsFeature);
			}

			// The layer's spatial column becomes the shape field name, which is the business-table
			// column joined to fid.
			m_sFdShapeName = m_oSdeLayer.SpatialColumn;

			if (!bIsOK)
			{
				m_iRecordCount = 0;
				m_mElmsIpos = new cSortedList();

				int iId;
				IDataReader oReader = null;
				// m_oFields is loaded only when versioning is on; the next condition checks
				// UseVersionState first, so a null m_oFields is not touched when it is off.
				if (UseVersionState && m_oFields == null) GetTableDef(); //necesito los campos de la tabla para acceder al de versionado

				if (UseVersionState && m_oFields[Versioning.STATE_FDID] != null)
				{
					oReader = AdoHelper.OpenRecordset(m_oDbConnection, "SELECT fid,[" + Versioning.STATE_FDID + "] FROM f" + m_oSdeLayer.id_layer + ";");

					while (oReader.Read())
					{
						iId = oReader.GetInt32(0);
						Versioning.eVersionStates eState = (Versioning.eVersionStates)oReader.GetInt32(1);

						// Deleted versions keep their key but store the negated fid as value.
						// Example: fid 42 in the deleted state gives key 42, value -42; it still
						// counts toward m_iRecordCount, and -42 is what SetCurrentFpos binds for
						// that index.
						m_mElmsIpos.Add(iId, eState == Versioning.eVersionStates.Deleted ? -iId : iId);
						m_iRecordCount++;
					}
				}
				else
				{
					oReader = AdoHelper.OpenRecordset(m_oDbConnection, "SELECT fid FROM f" + m_oSdeLayer.id_layer + ";");

					while (oReader.Read())
					{
						iId = oReader.GetInt32(0);
						m_mElmsIpos.Add(iId, iId);
						m_iRecordCount++;
					}
				}

				// The reader is closed before AssignShapeTypeZ issues its own query on the same
				// connection.
				oReader.Close();
				oReader.Dispose();
				oReader = null;

				// Only the scan path asks the layer to settle its Z shape type and takes the
				// layer's stored extent; the header path keeps the extent read from the file.
				m_oSdeLayer.AssignShapeTypeZ(m_oDbConnection);
				m_oExtent = m_oSdeLayer.oExtent;
			}

			m_eShapeType = m_oSdeLayer.ShapeType;
			return m_iRecordCount;
		}

		public override System.Data.IDataReader ResolveQuerySQL(string sSQLdef, DataTable oLkTableDef, ref bool bNeedFixPageCode, out IDbConnection pDbConnection)
		{
			// Only bracketed occurrences are rewritten. Example: "SELECT * FROM [roads]" becomes
			// "SELECT * FROM [<layer table name>]"; an unbracketed roads is left alone. Needs
			// m_oSdeLayer, so GetRecordCount must have run.
			sSQLdef = sSQLdef.Replace("[" + m_sDbmsFeature + "]", "[" + m_oSdeLayer.TableName + "]");

			return base.ResolveQuerySQL(sSQLdef, oLkTableDef, ref bNeedFixPageCode, out pDbConnection);
		}

		/// <summary>
		/// Unlike Open and Create, the source name is not passed through DecodeConnectionString
		/// here. Returns 0 when the feature is not in the cache, when its layer has no spatial
		/// reference, or when any exception is thrown, since the catch discards it.
		/// </summary>
		public override int GetSRS(string sSourceName)
		{
			int iSRS = 0;

			try
			{
				string sConnection = string.Empty;
				string sDbName = string.Empty;
				string sInitialCatalog = string.Empty;
				string sDbmsFeature = string.Empty;

				GetDatabaseName(sSourceName, ref sConnection, ref sDbName, ref sInitialCatalog, ref sDbmsFeature);

				InitSdeLayersInfo(sConnection);

				if (GetSdeLayers(sConnection).ContainsKey(sDbmsFeature.ToLower()))
				{
					cSdeLayer oSdeLayer = (cSdeLayer)GetSdeLayers(sConnection)[sDbmsFeature.ToLower()];
					if (oSdeLayer.sr != null)
						iSRS = oSdeLayer.sr.SystemSRS;
				}
			}
			catch(Exception e)
			{
				string errMsg = e.Message;
			}

			return iSRS;
		}

		/// <summary>
		/// Reads only header columns of the current joined row, not the point blob. NumParts is
		/// reset to 0 here and rebuilt by GetElement. NumPoints from numofpts is the bound
		/// GetElement uses when reading vertices, so this must run first on the same element.
		/// </summary>
		public override bool GetElementDef(int index, cElement oElement)
		{
			if (m_oDbConnection == null)
				return false;

			bool bRet = true;

			if (!SetCurrentFpos(index)) return false;
			
			oElement.id = index;
			oElement.Geometry.NumParts = 0;
			oElement.Geometry.NumPoints = Convert.ToInt32(m_oFreader.GetValue(m_oFreader.GetOrdinal("numofpts")));
			
			int iEntityF = Convert.ToInt32(m_oFreader.GetValue(m_oFreader.GetOrdinal("entity")));
			// The Circle mask bit marks multipart geometry (UpdateElement sets it) and is cleared
			// before matching. Example: Area plus Circle becomes Area and maps to Polygon.
			if ((iEntityF & (int)eGeometryMasks.Circle) != 0)
				iEntityF &= ~(int)eGeometryMasks.Circle;
			switch (iEntityF)
			{
				case (int)eCadEntityFlags.Point:
					oElement.Type = eGeometryTypes.Point;
					break;
				case (int)eCadEntityFlags.Line:
				// Arcs are read back as plain lines.
				case (int)eCadEntityFlags.Arc:
					oElement.Type = eGeometryTypes.Line;
					break;
				case (int)eCadEntityFlags.Area:
					oElement.Type = eGeometryTypes.Polygon;
					break;
				case (int)eCadEntityFlags.NoGraphic:
					oElement.Type = eGeometryTypes.Null;
					break;
				default:
					// An unknown entity code leaves oElement.Type as it was and makes the result
					// false.
					bRet = false;
					break;
			}

			if (oElement.Type != eGeometryTypes.Null)
			{
				oElement.pExtent.xLow = m_oFreader.GetDouble(m_oFreader.GetOrdinal("eminx"));
				oElement.pExtent.xHigh = m_oFreader.GetDouble(m_oFreader.GetOrdinal("emaxx"));
				oElement.pExtent.yLow = m_oFreader.GetDouble(m_oFreader.GetOrdinal("eminy"));
				oElement.pExtent.yHigh = m_oFreader.GetDouble(m_oFreader.GetOrdinal("emaxy"));

				// Se pudieran dar el caso de referencias sin Z
				object oZmin = m_oFreader.GetValue(m_oFreader.GetOrdinal("eminz"));
				object oZmax = m_oFreader.GetValue(m_oFreader.GetOrdinal("emaxz"));

				// Z extent is taken only when both columns hold values; otherwise zLow and zHigh
				// keep whatever the element already had.
				if (oZmin.GetType() != typeof(DBNull) && oZmax.GetType() != typeof(DBNull))
				{
					oElement.pExtent.zLow = Convert.ToDouble(oZmin);
					oElement.pExtent.zHigh = Convert.ToDouble(oZmax);
				}
			}
		
			// A Null-type element returns false even when its entity code was recognized.
			return oElement.Type != eGeometryTypes.Null ? bRet : false;
		}

		/// <summary>
		/// Returns false on no connection, an unpositioned record or an empty blob. The blob starts
		/// with an 8-byte header holding the payload length and Z/M flags, followed by X/Y pairs,
		/// then Z values when flagged. Values are read by GpcHelper with a variable width returned
		/// in numBits and accumulated as running sums. The element's pPoints buffer is allocated
		/// here only when it is null; an existing buffer is reused as is.
		/// </summary>
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			if (m_oDbConnection == null)
				return false;

			// Asume que véctor de propiedades ya está creado
			bool bRet = false;

			if (!SetCurrentFpos(index)) return false;
			
			byte[] geometry_bytes = (byte[])m_oFreader.GetValue(m_oFreader.GetOrdinal("points"));
			if (geometry_bytes.GetLength(0) > 0)
			{
				ArrayList hPositions = new ArrayList();

				int pos = 0;
				int ptr;
				int iNumPtsI = oElement.Geometry.NumPoints;
				// Capacity comes from NumPoints set by GetElementDef; with zero points no vertices
				// are read.
				if (iNumPtsI > 0 && oElement.Geometry.pPoints == null)
					oElement.Geometry.pPoints = new tPoint3D[iNumPtsI];
				tPoint3D[] pBuffer = oElement.Geometry.pPoints;

				byte[] header = new byte[8];
				for (pos = 0; pos < 8; pos++)
					header[pos] = geometry_bytes[pos];

				//////////////////////////////////////////////////
				int begin = 0;
				
				double x = 0;
				double y = 0;
				double z = 0;

				double Acc_X = 0;
				double Acc_Y = 0;
				double Acc_Z = 0;

				double Fst_X = 0;
				double Fst_Y = 0;
				
				double Lst_X = 0;
				double Lst_Y = 0;

				bool bFstMrked = true;
				
				int numBits = 0;
				// total_shape_bytes marks where decoding stops: the 8 header bytes plus the
				// payload length stored at offset 0.
				int total_shape_bytes = 8 + GpcHelper.ConvertBitsToInt32(header, 0, ref numBits);

				// The writers set bit value 1 of byte 5 for Z and value 2 for M; the reader tests
				// elements 7 and 6 of ConvertByteTo8Bits for those same flags.
				bool bHas_Z = (GpcHelper.ConvertByteTo8Bits(header[5])[7] == 0) ? false : true;
				bool bHas_M = (GpcHelper.ConvertByteTo8Bits(header[5])[6] == 0) ? false : true;
				
				// The 32- or 64-bit choice must match the one WriteGeometryToBytes made when
				// encoding, since both read the same HighPrecision flag.
				bool bIsHighPrecision = this.GetSdeSystemReferences().HighPrecision;
				// Scale is stored as units per coordinate, so its reciprocal is used. Example:
				// OrgScale.x 10000, OrgOffset.x 100 and a running sum of 25 give x = 100 + 25 /
				// 10000 = 100.0025.
				double gscaleXY = 1 / m_oSdeLayer.sr.OrgScale.x;
				double scaleZ = 1 / m_oSdeLayer.sr.OrgScale.z;
				double gorgX = m_oSdeLayer.sr.OrgOffset.x;
				double gorgY = m_oSdeLayer.sr.OrgOffset.y;
				double gorgZ = m_oSdeLayer.sr.OrgOffset.z;
			
				pos = 0;
				begin = 8;

				//
				// Recorremos bytes y obtenemos vértices
				//
				while (begin < total_shape_bytes && pos < iNumPtsI)
				{
					// Coordenada X actual relativa a origen dependiendo de escala
					x = bIsHighPrecision ? GpcHelper.ConvertBitsToInt64(geometry_bytes, begin, ref numBits) : GpcHelper.ConvertBitsToInt32(geometry_bytes, begin, ref numBits);
					begin += numBits;
					// Coordenada Y actual relativa a origen dependiendo de escala
					y = bIsHighPrecision ? GpcHelper.ConvertBitsToInt64(geometry_bytes, begin, ref numBits) : GpcHelper.ConvertBitsToInt32(geometry_bytes, begin, ref numBits);
					begin += numBits;

					// Coordenada X acumulada sin origen ni escala
					Acc_X += x;
					Acc_Y += y;
					
					// Detección de contorno 
					if (Acc_X == -1 && Acc_Y == 0)
					{
						if (hPositions.Count == 0 || pos != (int)hPositions[hPositions.Count-1])
							hPositions.Add(pos);
						
						iNumPtsI--;
						continue;
					}

					// Asignación con origen y escala
					pBuffer[pos].x = gorgX + Acc_X * gscaleXY;
					pBuffer[pos].y = gorgY + Acc_Y * gscaleXY;
					pos++;
					
					// The first vertex after a boundary is remembered so a later return to it can
					// close the part.
					if (bFstMrked)
					{
						Fst_X = Acc_X;
						Fst_Y = Acc_Y;
						bFstMrked = false;
					}
					else
					{
						// Detección de contorno 
						if ((pos < iNumPtsI && Fst_X == Acc_X && Fst_Y == Acc_Y) || (Lst_X == Acc_X && Lst_Y == Acc_Y))
						{
							// Reasigna más condición de no Nó a Nó mismo
							if (Lst_X == Acc_X && Lst_Y == Acc_Y)
								hPositions.RemoveAt(hPositions.Count-1);
							Lst_X = Acc_X;
							Lst_Y = Acc_Y;

							hPositions.Add(pos);
							bFstMrked = true;
						}
					}
				}

				// Coordenadas Z independiente de conter o no Z las rerferencias
				if (bHas_Z)
				{
					//
					// Incrementamos bytes y obtenemos las coordenadas Z
					//
					for (pos = 0; begin < total_shape_bytes && pos < iNumPtsI; pos++)
					{
						z = bIsHighPrecision ? 
							GpcHelper.ConvertBitsToInt64(geometry_bytes, begin, ref numBits) :
							GpcHelper.ConvertBitsToInt32(geometry_bytes, begin, ref numBits);
						begin += numBits;
						Acc_Z += z;

						pBuffer[pos].z = gorgZ + Acc_Z * scaleZ;
					}
				}

				// Conversión a coordenadas reales y 
				// contruye resto de propiedades del elemento (manejo de PropertyValue)
				// pero solo si se ha de rellenar el vector de propiedades
				bRet = bReadingProperties ? GetElementProps(index, oElement) : true;
				if (hPositions.Count > 0)
				{
					// Boundaries are end indices of parts; the total count is appended when the
					// last boundary is not already the end. Example: boundaries [5] with 10
					// vertices give pIxParts [5, 10] and NumParts 2.
					if ((int)hPositions[hPositions.Count-1] != iNumPtsI)
					{
						oElement.Geometry.NumParts = hPositions.Count + 1;
						oElement.Geometry.pIxParts = new int[oElement.Geometry.NumParts];
						for (pos = 0, ptr = hPositions.Count; pos < ptr; pos++)
							oElement.Geometry.pIxParts[pos] = (int)hPositions[pos];
				
						oElement.Geometry.pIxParts[pos] = iNumPtsI;
					}
					else
					{
						oElement.Geometry.NumParts = hPositions.Count;
						oElement.Geometry.pIxParts = new int[oElement.Geometry.NumParts];
						hPositions.CopyTo(oElement.Geometry.pIxParts);
					}

					// Separators reduced the vertex count, so the buffer is cut to the real
					// vertices.
					if (oElement.Geometry.NumPoints != iNumPtsI)
					{
						tPoint3D[] pntBuffer = oElement.Geometry.pPoints;
						oElement.Geometry.pPoints = new tPoint3D[iNumPtsI];
						System.Array.Copy(pntBuffer, oElement.Geometry.pPoints, iNumPtsI);
						oElement.Geometry.NumPoints = iNumPtsI;
					}
				}

				// Applied after decoding, mirroring the SwapPoints call the writers make on each
				// part before encoding.
				oElement.Geometry.SwapPoints();
			}

			return bRet;
		}

		/// <summary>
		/// Shared by append and update. It prepares business-table properties, allocates a fid when
		/// iElemFpos is -1, builds the feature-table row, and writes both rows plus the layer
		/// extent in one transaction that commits only if bExitCode stays true. Returns the fid
		/// written, or -1 on a Null element or any failed write.
		/// </summary>
		private int UpdateElement(cElement oElement, cProperty[] oUseProperties, bool bAddingRecord, int iElemFpos)
		{
			if (oElement.Type == eGeometryTypes.Null)
				return -1;

			ArrayList props = new ArrayList(IGisRecordset.GetElementLkProps((oUseProperties == null ? oElement.pProperties : oUseProperties), m_oFields, null, m_oSdeLayer.ObjectColumn, m_oSdeLayer.ObjectColumn, ref m_iLkFdIndex));
			cProperty pFid = null;
			if (m_oSdeLayer.ObjectColumn != null && m_oSdeLayer.ObjectColumn.Length > 0)
			{
				pFid = cProperty.GetProperty(m_oSdeLayer.ObjectColumn, props);
				if (pFid == null)
					props.Insert(0, (pFid = new cProperty(m_oSdeLayer.ObjectColumn, ePropertyTypes.Double, null)));

				// On append the object id is set equal to the caller's fid, or left null to be
				// allocated below.
				if (bAddingRecord)
				{
					if (iElemFpos != -1)
						pFid.Value = iElemFpos;
					else
						pFid.Value = null;
				}
			}
			
			cProperty pField = cProperty.GetProperty(m_oSdeLayer.SpatialColumn, props);
			if (pField == null)
				props.Add((pField = new cProperty(m_oSdeLayer.SpatialColumn, ePropertyTypes.Double, null)));
			
			cExtent oExt = oElement.GetExtent();

			int iEntityF = 0;
			switch (oElement.Type)
			{
				case eGeometryTypes.Point:
					iEntityF = (int)eCadEntityFlags.Point;
					break;
				case eGeometryTypes.Line:
					iEntityF = (int)eCadEntityFlags.Line;
					break;
				case eGeometryTypes.Polygon:
					iEntityF = (int)eCadEntityFlags.Area;
					break;
				default:
					iEntityF = (int)eCadEntityFlags.NoGraphic;
					break;
			}

			// Multipart geometry adds the Circle mask, which GetElementDef strips when reading.
			// Example: a two-part polygon is written as Area plus Circle.
			if (oElement.Geometry.GetSafeNumParts() > 1)
				iEntityF += (int)eGeometryMasks.Circle;

			if (iElemFpos == -1)
			{
				// The positioned record reader is released before new commands run on
				// m_oDbConnection.
				ReleaseCurrentFpos();
				IDbCommand oCommand = m_oDbConnection.CreateCommand();
				oCommand.CommandType = CommandType.Text;
				oCommand.CommandText = "SELECT MAX(fid) AS max_id FROM ["+ "f" + m_oSdeLayer.id_layer + "];";
				IDataReader oReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
				if (oReader.Read())
				{
					// New fid is one past the table maximum, stepped past ids already tracked.
					// Example: max fid 41 with 42 already in m_mElmsIpos gives 43.
					iElemFpos = ClassHelper.ToInt32(oReader.GetValue(0)) + 1;
					while (m_mElmsIpos.ContainsKey(iElemFpos))
						iElemFpos++;
				}
				oReader.Dispose();

				// When MAX returned no row the fid falls back to tracked count plus one.
				if (iElemFpos == -1)
					iElemFpos = m_mElmsIpos.Count + 1;

				// An unset object id is allocated as one past the business table's current
				// maximum.
				if (pFid != null && pFid.Value == null)
				{
					oCommand.CommandText = "SELECT MAX(" + m_oSdeLayer.ObjectColumn + ") AS max_id FROM ["+ m_oSdeLayer.TableName + "];";
					oReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
					if (oReader.Read())
						pFid.Value = ClassHelper.ToInt32(oReader.GetValue(0)) + 1;
					
					oReader.Dispose();
				}
				oCommand.Dispose();
			}

			ArrayList oProps = new ArrayList();
  
			pField.Value = iElemFpos;

			// Ojo: Trabaja conscientemente no sobre la posición FEATURE de la tabla de feature
			// sino de acuerdo con las filas que ya existen
			// Aunque la posición FEATURE se puede expresar como iElemFpos-1
			int iPointsInPart;
			// iPointsInPart counts inserted separator and closing vertices too; it is stored as
			// numofpts, which the reader uses as its vertex bound before removing separators.
			byte[] oBytes = WriteGeometryToBytes(oElement, m_oSdeLayer, out iPointsInPart);
			oProps.Add(new cProperty("points", ePropertyTypes.Geometry, oBytes));

			oProps.Add(new cProperty("fid", ePropertyTypes.Double, iElemFpos));
			oProps.Add(new cProperty("numofpts", ePropertyTypes.Double, iPointsInPart));
			oProps.Add(new cProperty("entity", ePropertyTypes.Double, iEntityF));

			oProps.Add(new cProperty("eminx", ePropertyTypes.Double, oExt.xLow));
			oProps.Add(new cProperty("eminy", ePropertyTypes.Double, oExt.yLow));
			oProps.Add(new cProperty("emaxx", ePropertyTypes.Double, oExt.xHigh));
			oProps.Add(new cProperty("emaxy", ePropertyTypes.Double, oExt.yHigh));
			
			oProps.Add(new cProperty("eminz", ePropertyTypes.Double, oExt.zLow));
			oProps.Add(new cProperty("emaxz", ePropertyTypes.Double, oExt.zHigh));

			// Measures are always written as zero.
			oProps.Add(new cProperty("min_measure", ePropertyTypes.Double, 0));
			oProps.Add(new cProperty("max_measure", ePropertyTypes.Double, 0));

			// Length is the perimeter for lines and polygons, zero for points; area is written
			// only for polygons.
			if (oElement.Type != eGeometryTypes.Point)
				oProps.Add(new cProperty("Len", ePropertyTypes.Double, oElement.GetPerimeter()));
			else
				oProps.Add(new cProperty("Len", ePropertyTypes.Double, 0));

			if (oElement.Type == eGeometryTypes.Polygon)
				oProps.Add(new cProperty("Area", ePropertyTypes.Double, oElement.GetArea()));
			else
				oProps.Add(new cProperty("Area", ePropertyTypes.Double, 0));
			
			ReleaseCurrentFpos();
			
			bool bExitCode = true;
			IDbTransaction oTransaction = null;

			try
			{
				string sErrMsg = string.Empty;
				oTransaction = m_oDbConnection.BeginTransaction();

				if((bExitCode = IGisRecordset.UpdateDbProperties(oProps, oExt,
					m_oDbConnection, oTransaction,
					bAddingRecord,
					"f" + m_oSdeLayer.id_layer,
					"fid",
					pFid,
					out sErrMsg)))
				{
					// Computed before WriteElementHeader, because that call may overwrite an empty
					// origin on the first record.
					bool bSeedSr = m_iRecordCount == 0 && m_oSdeLayer.sr != null && tPoint4D_IsEmpty(m_oSdeLayer.sr.OrgOffset);
					WriteElementHeader(m_oDbConnection, oTransaction, oExt);
					// A spatial reference seeded by the first record has a new origin and scale,
					// so the geometry is encoded again with them.
					if (bSeedSr && !tPoint4D_IsEmpty(m_oSdeLayer.sr.OrgOffset))
					{
						cProperty.GetProperty("points", oProps).Value = WriteGeometryToBytes(oElement, m_oSdeLayer, out iPointsInPart);
						if (!(bExitCode = IGisRecordset.UpdateDbProperties(oProps, oExt,
							m_oDbConnection, oTransaction,
							false,
							"f" + m_oSdeLayer.id_layer,
							"fid",
							pFid,
							out sErrMsg)))
						{
							NotifyErrorElement(oElement, sErrMsg);
							return -1;
						}
					}
				}
				else
				{
					// Setting bExitCode false makes the finally block roll back the transaction.
					NotifyErrorElement(oElement, sErrMsg);
					bExitCode = false;
					return -1;
				}

				// The business row is written with the spatial column as key; a failure there also
				// rolls back the feature row and extent.
				if (props.Count > 0)
				{
					if (!(bExitCode = IGisRecordset.UpdateDbProperties(props, oExt,
							m_oDbConnection, oTransaction,
							bAddingRecord,
							m_oSdeLayer.TableName,
							m_oSdeLayer.SpatialColumn,
							pFid, out sErrMsg)))
					{
						NotifyErrorElement(oElement, sErrMsg);
					}

					return bExitCode ? iElemFpos : -1;
				}
				else
				{
					return iElemFpos;
				}
			}
			finally
			{
				if (oTransaction != null)
				{
					if (bExitCode)
						oTransaction.Commit();
					else
						oTransaction.Rollback();

					oTransaction.Dispose();
				}
			}
		}

		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			// -1 asks UpdateElement to allocate a new fid.
			return MyAppendElement(oElement, oUseProperties, -1);
		}

		/// <summary>
		/// A caller-supplied fid is used as is for both fid and object id. On success it is added
		/// to m_mElmsIpos mapping to itself and the count grows by one.
		/// </summary>
		internal override int MyAppendElement(cElement oElement, cProperty[] oUseProperties, int iElemFpos)
		{
			int iRecordIndex = UpdateElement(oElement, oUseProperties, true, iElemFpos);
			if (iRecordIndex != -1)
			{
				m_mElmsIpos.Add(iRecordIndex, iRecordIndex);
				m_iRecordCount++;
				return iRecordIndex;
			}
			return -1;
		}

		/// <summary>
		/// index is a position in m_mElmsIpos; the fid stored there is the row updated.
		/// Out-of-range positions return -1.
		/// </summary>
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			if (index < 0 || index >= m_mElmsIpos.Count)
				return -1;

			return UpdateElement(oElement, oUseProperties, false, (int)m_mElmsIpos.GetByIndex(index));
		}

		/// <summary>
		/// Deletes the feature row and the business row in one transaction on a separate
		/// connection. On success the entry's value becomes -1 rather than being removed, so later
		/// indexes keep their positions and m_iRecordCount is unchanged; a second delete of the
		/// same index returns false. Any exception rolls back, is reported through
		/// NotifyErrorElement and returns false.
		/// </summary>
		public override bool DeleteElement(int index)
		{
			if (index < 0 || index >= m_mElmsIpos.Count)
				return false;

			int iFpos = (int)m_mElmsIpos.GetByIndex(index);
			if (iFpos == -1)
				return false;

			IDbConnection oDbConnection = null;
			IDbTransaction oTransaction = null;
			bool bExitCode = true;

			try
			{
				oDbConnection = AdoHelper.OpenConnection(m_sDbConnection);
				oTransaction = oDbConnection.BeginTransaction();

				IDbCommand oCommand = oDbConnection.CreateCommand();
				oCommand.CommandType = CommandType.Text;
				oCommand.Transaction = oTransaction;

				oCommand.CommandText = "DELETE FROM [" +
					"f" + m_oSdeLayer.id_layer + "] WHERE [" +
					"fid" + "]=" + iFpos + ";";
				oCommand.ExecuteNonQuery();

				oCommand.CommandText = "DELETE FROM [" +
					m_oSdeLayer.TableName + "] WHERE [" +
					m_oSdeLayer.SpatialColumn + "]=" + iFpos + ";";
				oCommand.ExecuteNonQuery();

				oCommand.Dispose();

				m_mElmsIpos.SetByIndex(index, -1);
				bExitCode = true;
			}
			catch(Exception ex)
			{
				string sErrorText = ex.Message;
				bExitCode = false;
				NotifyErrorElement(new cElement(), sErrorText);
			}
			finally
			{
				//
				// Liberamos transaccion si se estaba usando
				//
				if (oTransaction != null)
				{
					if (bExitCode)
						oTransaction.Commit();
					else
						oTransaction.Rollback();

					oTransaction.Dispose();
				}

				if (oDbConnection != null)
				{
					oDbConnection.Close();
					oDbConnection.Dispose();
				}
			}
			return bExitCode;
		}

		public override bool CanResolveSpatialSQLs()
		{
			return true;
		}

		/// <summary>
		/// Overlap test against each row's stored extent. Bounds are widened by 0.005 then
		/// formatted to two decimals, so rounding never moves a bound inside the requested extent.
		/// Example: xLow 100.129 gives 100.124, written as "100.12".
		/// </summary>
		internal override string GetResolvingSpatialSQL(cExtent oExtent)
		{
			return "SELECT [" + m_oSdeLayer.TableName +
				"].*, fid, [f" + m_oSdeLayer.id_layer +
				"].entity, numofpts, eminx, eminy, emaxx, emaxy, eminz, emaxz, points" +
				" FROM [" + m_oSdeLayer.TableName +
				"] INNER JOIN [f" + m_oSdeLayer.id_layer +
				"] ON [" + m_oSdeLayer.TableName +
				"].[" + m_oSdeLayer.SpatialColumn +
				"] = [f" + m_oSdeLayer.id_layer + "].[fid" +
				@"] WHERE (emaxx>=" + (oExtent.xLow - 0.005).ToString("##0.00", ClassHelper.EngCultureInfo) + " AND eminx<=" + (oExtent.xHigh + 0.005).ToString("##0.00", ClassHelper.EngCultureInfo) +
				" AND emaxy>=" + (oExtent.yLow - 0.005).ToString("##0.00", ClassHelper.EngCultureInfo) + " AND eminy<=" + (oExtent.yHigh + 0.005).ToString("##0.00", ClassHelper.EngCultureInfo) + @");";
		}

		/// <summary>
		/// The caller's WHERE text is appended unchanged after the join.
		/// </summary>
		internal override string GetResolvingAlphaNmSQL(string sSQLWhere)
		{
			// Retorna DataReader con dos recordsets
			return "SELECT [" + m_oSdeLayer.TableName +
				"].*, fid, entity, numofpts, eminx, eminy, emaxx, emaxy, eminz, emaxz, points" +
				" FROM [" + m_oSdeLayer.TableName +
				"] INNER JOIN [f" + m_oSdeLayer.id_layer +
				"] ON [" + m_oSdeLayer.TableName +
				"].[" + m_oSdeLayer.SpatialColumn +
				"] = [f" + m_oSdeLayer.id_layer + "].[fid" +
				@"] WHERE " + sSQLWhere + ";";
		}

		private static bool tPoint4D_IsEmpty(tPoint4D pt)
		{
			// The w component is not considered; only x, y and z decide emptiness.
			return pt.x == 0 && pt.y == 0 && pt.z == 0;
		}

		/// <summary>
		/// The layer extent grows with each written element: copied for the first record, unioned
		/// afterwards, then stored in the layer's SDE_layers row. The command runs on
		/// m_oDbConnection joined to the given transaction.
		/// </summary>
		protected override void WriteElementHeader(IDbConnection oDbConnection, IDbTransaction oDbTransaction, cExtent oExtent)
		{
			if (m_iRecordCount == 0)
				m_oExtent.Copy(oExtent);
			else
				m_oExtent.Add(oExtent);

			IDbCommand oCommand = m_oDbConnection.CreateCommand();
			oCommand.CommandType = System.Data.CommandType.Text;
			if (oDbTransaction != null) oCommand.Transaction = oDbTransaction;

			try
			{
				cSdeSpatialReference oSdeSpaRef = m_oSdeLayer.sr;
				oCommand.CommandText = string.Format(ClassHelper.EngCultureInfo,
					"UPDATE [SDE_layers] SET minx={0}, miny={1}, maxx={2}, maxy={3} WHERE layer_id = {4};",
					m_oExtent.xLow, m_oExtent.yLow, m_oExtent.xHigh, m_oExtent.yHigh,
					m_oSdeLayer.id_layer);
				oCommand.ExecuteNonQuery();

				// Only when writing the first record into a layer whose in-memory origin is empty
				// is the spatial reference seeded.
				if (m_iRecordCount == 0 && oSdeSpaRef != null && tPoint4D_IsEmpty(oSdeSpaRef.OrgOffset))
				{
					// Actualización de referencias espaciales
					int iSrID = m_oSdeLayer.id_sr;
					oCommand.CommandText = string.Format(ClassHelper.EngCultureInfo,
						"SELECT FalseX, FalseY, FalseZ, FalseM FROM [SDE_spatial_references] WHERE SRID={0};",
							iSrID);

					double dFalseX, dFalseY, dFalseZ, dFalseM;

					IDataReader oReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
					if (oReader.Read())
					{
						dFalseX = ClassHelper.ToDouble(oReader.GetValue(0));
						dFalseY = ClassHelper.ToDouble(oReader.GetValue(1));
						dFalseZ = ClassHelper.ToDouble(oReader.GetValue(2));
						dFalseM = ClassHelper.ToDouble(oReader.GetValue(3));
						oReader.Dispose();

						// Stored false origins of zero in X and Y are replaced by the extent's low
						// corner. Z and M origins and scales are set according to whether the
						// shape type is 3D or measured, and the same values go to the in-memory
						// reference, which is why UpdateElement encodes the geometry again.
						if (dFalseX == 0 && dFalseY == 0)
						{
							oSdeSpaRef.OrgOffset.x = dFalseX  = m_oExtent.xLow;
							oSdeSpaRef.OrgOffset.y = dFalseY = m_oExtent.yLow;

							oSdeSpaRef.OrgOffset.z = dFalseZ = IGisRecordset.Is3D(GetShapeType()) ? -100000 : 0;
							oSdeSpaRef.OrgOffset.w = dFalseM = IGisRecordset.IsMD(GetShapeType()) ? -100000 : 0;

							oSdeSpaRef.OrgScale.x = oSdeSpaRef.OrgScale.y = 10000;
							double xyunits = 10000;
							
							oSdeSpaRef.OrgScale.z = IGisRecordset.Is3D(GetShapeType()) ? 10000 : 1;
							double zunits = IGisRecordset.Is3D(GetShapeType()) ? 10000 : 1;
							
							oSdeSpaRef.OrgScale.w = IGisRecordset.IsMD(GetShapeType()) ? 10000 : 1;
							double munits = IGisRecordset.IsMD(GetShapeType()) ? 10000 : 1;
							
							oCommand.CommandText = string.Format(ClassHelper.EngCultureInfo,
								"UPDATE [SDE_spatial_references] SET FalseX={0}, FalseY={1}, XYunits={2}, FalseZ={3}, Zunits={4}, FalseM={5}, Munits={6} WHERE SRID={7};",
								dFalseX, dFalseY, xyunits, dFalseZ, zunits, dFalseM, munits, iSrID);
							oCommand.ExecuteNonQuery();
						}
					}
				}
			}
			finally
			{
				oCommand.Dispose();
			}
		}

		/// <summary>
		/// Builds the field list from the seed, creates the layer with owner "DBO" and the seed's
		/// shape type, then adds it to the cache under the lower-cased feature name. Returns false
		/// on any exception, which the catch discards.
		/// </summary>
		protected override bool PrepareFeatureDef(IDbConnection oDbConnection, string sSourceName, string sDbmsFeature, IGisRecordset oSeedRecordset)
		{
			try
			{
				cFieldsDef oFields = PrepareTableDef(oSeedRecordset);

				string sConnection1 = string.Empty;
				string sDbName = string.Empty;
				string sInitialCatalog = string.Empty;
				string sFeature = string.Empty;
				GetDatabaseName(sSourceName, ref sConnection1, ref sDbName, ref sInitialCatalog, ref sFeature);
				cSdeLayer oSdeLayer = cSdeLayer.CreateSdeLayer(oDbConnection,
					sDbName, sInitialCatalog, "DBO",
					sDbmsFeature, oSeedRecordset.GetShapeType(), oFields, GetSdeSystemReferences(sConnection1));

				GetSdeLayers(sConnection1).Add(sDbmsFeature.ToLower(), oSdeLayer);

				return true;
			}
			catch(Exception ex)
			{
				string errMsg = ex.Message;
				return false;
			}
		}

		internal override bool DeleteFeatureDef()
		{
			try
			{
				ReleaseCurrentFpos();

				// Returns true whenever no exception is thrown, whether or not the layer reported
				// a deletion.
				if (m_oSdeLayer.DeleteFeatureDef(m_oDbConnection))
				{
					// The cache entry is removed under the table name, which is how
					// InitSdeLayersInfo keys entries.
					string sFullTableName = m_oSdeLayer.TableName;
					GetSdeLayers().Remove(sFullTableName.ToLower());
					// The spatial reference is removed under the layer's id_sr, the key
					// InitSdeLayersInfo used when adding it.
					GetSdeSystemReferences().Remove(m_oSdeLayer.id_sr);
				}
				return true;
			}
			catch(Exception ex)
			{
				string errMsg = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Makes SHAPE a Double field, adding it if absent, and puts ObjectID first. Example: seed
		/// fields [NAME] give [ObjectID, SHAPE, NAME]; seed fields [NAME, SHAPE] give [ObjectID,
		/// NAME, SHAPE] with SHAPE retyped.
		/// </summary>
		protected override cFieldsDef PrepareTableDef(IGisRecordset oSeedRecordset)
		{
			cFieldsDef oFields = new cFieldsDef(oSeedRecordset.GetTableDef());

			cFieldDef oFieldDef = oFields["SHAPE"];
			if (oFieldDef != null)
			{
				oFieldDef.Type = ePropertyTypes.Double;
			}
			else
			{
				oFields.Insert(0, new cFieldDef("SHAPE", ePropertyTypes.Double));
			}

			oFieldDef = oFields["ObjectID"];
			if (oFieldDef != null)
			{
				oFields.Remove(oFieldDef);
				oFields.Insert(0, oFieldDef);
			}
			else
			{
				oFields.Insert(0, new cFieldDef("ObjectID", ePropertyTypes.Double));
			}
			
			return oFields;
		}
	
		protected override bool SetCurrentFpos(int index)
		{
			// The index is mapped to its fid before the cache check; a deleted entry maps to -1 or
			// a negated fid, which is bound as is.
			int iFeature = (int)m_mElmsIpos.GetByIndex(index);

			// The open reader is reused when the same index is asked for again.
			if(index == m_iRecordIndex && m_oFreader != null)
				return true;

			if (m_oDbConnection != null && m_sDbmsFeature.Length > 0)
			{
				IGisRecordset.CheckDbConnection(m_oDbConnection);

				m_iRecordIndex = index;

				if (m_oFreader != null)
				{
					m_oFreader.Close();
					m_oFreader.Dispose();
					m_oFreader = null;
				}

				// The join query is built and prepared once per instance and rebound for each fid.
				// Providers taking "?" placeholders use it as written; SqlCommand needs a named
				// parameter, so the text becomes "@id".
				if (m_oDbCommand == null)
				{
					m_oDbCommand = m_oDbConnection.CreateCommand();
					m_oDbCommand.CommandText = "SELECT [" + m_oSdeLayer.TableName +
						"].*, [f" + m_oSdeLayer.id_layer + "].* FROM [" + m_oSdeLayer.TableName +
						"] INNER JOIN [f" + m_oSdeLayer.id_layer +
						"] ON [" + m_oSdeLayer.TableName +
						"].[" + m_oSdeLayer.SpatialColumn +
						"] = [f" + m_oSdeLayer.id_layer + "].[fid" +
						@"] WHERE [fid] = ?;";
					if (m_oDbCommand is System.Data.SqlClient.SqlCommand)
						m_oDbCommand.CommandText = m_oDbCommand.CommandText.Replace("= ?;", "= @id;");
					m_oDbCommand.Parameters.Add(AdoHelper.CreateParameter(m_oDbCommand, "id", typeof(int)));
					m_oDbCommand.Prepare();
				}

				((IDataParameter)m_oDbCommand.Parameters[0]).Value = iFeature;
				m_oFreader = m_oDbCommand.ExecuteReader();
				if (m_oFreader.Read()) return true;
				// Resetting the index keeps a failed position from passing the reuse check, since
				// the reader itself stays non-null.
				m_iRecordIndex = -1;
				return false;
			}
			return false;
		}

		//
		// Mantenimiento de la tabla de info Sde en memoria
		//
		private void InitSdeLayersInfo(string sSdeConnection)
		{
			string sConnection = string.Empty;
			Hashtable oLayers = GetSdeLayers(sSdeConnection);
			cSdeSpatialReferences oSpatialReferences = GetSdeSystemReferences(sSdeConnection);
			
			if (oLayers.Count > 0) return;

			cSdeLayer oSdeLayer;
			string[] sConnectionParts = sSdeConnection.Split(new char[] { ';' });
			int ilen = sConnectionParts.GetLength(0);

			for (int i = 0; i < ilen; i++)
			{
				string[] oSplitedPars = sConnectionParts[i].Split(new char[] { '=' });
				if (oSplitedPars.GetLength(0) == 2)
				{
					if (string.Compare(oSplitedPars[0], "Initial Catalog", true) == 0)
                        sConnection += (oSplitedPars[1] != null && oSplitedPars[1].Length > 0 ? sConnectionParts[i] + ";" : "Initial Catalog=sde;");
					else
						sConnection = sConnection + sConnectionParts[i] + ";";
				}
			}

			IDbConnection oDbConnection = AdoHelper.OpenConnection(sConnection);

			// info de la versión
			cSdeSpatialReference oSpatialRef = null;
			IDataReader oReader = null;
			oReader = AdoHelper.OpenRecordset(oDbConnection, "SELECT release FROM [SDE_version];");
			while (oReader.Read())
			{
				string sVersion = oReader.GetValue(0).ToString();
				// The stored value is raised to at least 81000; with several rows the last one
				// read wins.
				oSpatialReferences.SdeVersion = Math.Max(81000, ClassHelper.ToInt32(sVersion));
			}
			oReader.Close();
			oReader.Dispose();

			// Referencias espaciales
			oReader = AdoHelper.OpenRecordset(oDbConnection, "SELECT srid, falsex, falsey, falsez, falsem, xyunits, zunits, munits, srtext FROM [SDE_spatial_references];");
			while (oReader.Read())
			{
				oSpatialRef = new cSdeSpatialReference(oReader);
				oSpatialReferences.Add(oSpatialRef.id_sr, oSpatialRef);
			}
			oReader.Close();
			oReader.Dispose();

			// info de los layers
			oReader = AdoHelper.OpenRecordset(oDbConnection,
				"SELECT layer_id, srid, database_name, table_name, spatial_column, eflags, minx, miny, maxx, maxy FROM " +
				"[SDE_layers];");
			while (oReader.Read())
			{
				// Spatial references are loaded first because each layer is built against that
				// collection.
				oSdeLayer = new cSdeLayer(oReader, oSpatialReferences);
				oLayers.Add(oSdeLayer.TableName.ToLower(), oSdeLayer);
			}
			oReader.Close();
			oReader.Dispose();

			// info del registro de tablas
			oReader = AdoHelper.OpenRecordset(oDbConnection,
				"SELECT database_name, table_name, rowid_column FROM " +
				"[SDE_table_registry];");
			while (oReader.Read())
			{
				string sDbName = oReader.GetValue(0).ToString();
				string sTbName = oReader.GetValue(1).ToString();
				string sFullTableName = string.Format("{0}.{1}", sDbName, sTbName).ToLower();
				object oRowidColumn = oReader.GetValue(2);
				// The database-qualified name is replaced by the bare table name so it matches the
				// layer keys; same-named tables in different databases share one key.
				sFullTableName = sTbName.ToLower();
						
				if (oRowidColumn != null)
				{
					if (oLayers.ContainsKey(sFullTableName))
					{
						oSdeLayer = (cSdeLayer)oLayers[sFullTableName];
						// The registry's row-id column becomes the layer's object-id column used
						// when writing business rows.
						oSdeLayer.ObjectColumn = oRowidColumn.ToString();
					}
				}
			}
			oReader.Close();
			oReader.Dispose();

			oDbConnection.Dispose();
			oDbConnection = null;
		}
		
		/// <summary>
		/// Builds a source string ending in DbmsFeature. When the feature name contains a dot, the
		/// text before the first dot becomes the catalog while the whole dotted name is kept as the
		/// feature. Example: "gisdb.roads" gives Initial Catalog=gisdb and DbmsFeature=gisdb.roads.
		/// The user name "__NETUSER__" selects integrated security instead of user and password.
		/// </summary>
		public static string GetFeatureConnectionName(string sHostname, string sDefDatabase, string sUsername, string sPassword, string sFeatureClass)
		{
			string sDatabase = sDefDatabase;
			string sFeature = sFeatureClass;

			if (sFeatureClass.IndexOf(".") != -1) // se especificó base datos
			{
				string[] oWords = sFeatureClass.Split('.');
				sDatabase = oWords[0];
			}

			if (sUsername != null && sUsername == "__NETUSER__")
				return "PROVIDER=sqloleDB;" +
					"DATA SOURCE=" + sHostname + ";" +
					"Initial Catalog=" + sDatabase + ";" +
					"Integrated Security=True;" +
					"DbmsFeature=" + sFeature + ";";
			else
				return "PROVIDER=sqloleDB;" +
					"DATA SOURCE=" + sHostname + ";" +
					"Initial Catalog=" + sDatabase + ";" +
					"User Id=" + sUsername + ";" +
					"Password=" + sPassword + ";" +
					"DbmsFeature=" + sFeature + ";";
		}

		/// <summary>
		/// Lists lower-cased table names from the cached layers for this instance's connection.
		/// </summary>
		internal override string[] AvailableFeatures()
		{
			ArrayList oDbmsrLayers = new ArrayList();

			foreach(cSdeLayer oSdeLayer in this.GetSdeLayers().Values)
				oDbmsrLayers.Add(oSdeLayer.TableName.ToLower());

			return (string[])oDbmsrLayers.ToArray(typeof(string));
		}

		/// <summary>
		/// Reads SDE_Layers directly, bypassing the cache, and lower-cases names before
		/// Versioning.RedefineFeaturesByVersions adjusts the list. On failure the cached layers and
		/// references for the connection's own string are cleared and the error is rethrown as a
		/// new Exception carrying only the message.
		/// </summary>
		public static string[] AvailableFeatures(string sHostname, string sDatabase, string sUsername, string sPassword)
		{
			string sConnection;

			if (sUsername != null && sUsername == "__NETUSER__")
			{
				sConnection = "PROVIDER=sqloleDB;" +
					"DATA SOURCE=" + sHostname + ";" +
					"Initial Catalog=" + sDatabase + ";" +
					"Integrated Security=True;";
			}
			else
			{
				sConnection = "PROVIDER=sqloleDB;" +
					"DATA SOURCE=" + sHostname + ";" +
					"Initial Catalog=" + sDatabase + ";" +
					"User Id=" + sUsername + ";" +
					"Password=" + sPassword + ";";
			}

			IDbConnection oDbConnection = null;
            
			try
			{
				ArrayList oDbmsrLayers = new ArrayList();
				IDataReader oReader = AdoHelper.OpenRecordset(sConnection, "SELECT database_name, table_name FROM SDE_Layers;", out oDbConnection);
				while (oReader.Read())
				{
					oDbmsrLayers.Add(oReader.GetValue(1).ToString().ToLower()); //siempre en minusculas (facilita el FindInList)
				}
				oReader.Close();
				oReader.Dispose();
				oReader = null;
			
				Versioning.RedefineFeaturesByVersions(oDbConnection, oDbmsrLayers);
			
				AdoHelper.DisposeConnection(oDbConnection, (IDataReader)null);

				return (string[])oDbmsrLayers.ToArray(typeof(string));
			}
			catch(Exception e)
			{
				if (oDbConnection != null)
				{
					GetSdeLayers(oDbConnection.ConnectionString).Clear();
					GetSdeSystemReferences(oDbConnection.ConnectionString).Clear();
					
					AdoHelper.DisposeConnection(oDbConnection, (IDataReader)null);
				}

				throw new Exception(e.Message);
			}
            
		}

		/// <summary>
		/// A path to an existing .tcsde file is replaced by the file's first line. The DbmsFeature
		/// value is taken out; Initial Catalog and Data Source are captured and, with every other
		/// key=value part, appended to sDbmsConnection, so callers pass it empty. Example: "Data
		/// Source=h;Initial Catalog=db;DbmsFeature=roads;" gives connection "Data Source=h;Initial
		/// Catalog=db;", database "h", catalog "db" and feature "roads".
		/// </summary>
		public override void GetDatabaseName(string sSourceName, ref string sDbmsConnection, ref string sDbmsDatabase, ref string sDbmsInitialCatalog, ref string sDbmsFeature)
		{
			if (Path.HasExtension(sSourceName) && File.Exists(sSourceName) && string.Compare(Path.GetExtension(sSourceName), ".tcsde", true) == 0)
			{
				TextReader oTargetReader = new StreamReader(sSourceName);
				sSourceName = oTargetReader.ReadLine();
				oTargetReader.Close();
			}
			
			string[] oPars = sSourceName.Split(new Char[] { ';' });
			int i = 0, ilen = oPars.GetLength(0);

			for (; i < ilen; i++)
			{
				string[] oSplitedPars = oPars[i].Split(new char[] { '=' });
				if (oSplitedPars.GetLength(0) == 2)
				{
					if (string.Compare(oSplitedPars[0], "DbmsFeature", true) == 0)
						sDbmsFeature = oSplitedPars[1];
					else
					{
						if (string.Compare(oSplitedPars[0], "Initial Catalog", true) == 0)
							sDbmsInitialCatalog = oSplitedPars[1];
						else if (string.Compare(oSplitedPars[0], "Data Source", true) == 0)
							sDbmsDatabase = oSplitedPars[1];

						sDbmsConnection = sDbmsConnection + oPars[i] + ";";
					}
				}
			}
		}

		/// <summary>
		/// Encodes geometry as 32-bit values written by GpcHelper at variable widths. Polygon parts
		/// are ordered first. The first vertex of a run is stored relative to the scaled origin,
		/// later ones as deltas from the previous scaled vertex. Example: scale 10000, origin 100,
		/// x 100.0025 then 100.0030 give 25 then 5. Scaled coordinates must fit Int32, or Convert
		/// throws OverflowException. pNumTotPoints ends up counting inserted separators and closing
		/// vertices.
		/// </summary>
		private static byte[] WriteGeometryToBytes32(cElement oElement, cSdeLayer oSdeLayer, double gorgX, double gorgY, double scaleXY, double gorgZ, double scaleZ, double gorgM, double scaleM, out int pNumTotPoints)
		{
			cParts oParts = new cParts(oElement.Geometry,eAssignDataModes.Reference);
			cPart[] pParts = oElement.Type == eGeometryTypes.Polygon ?
				oParts.GetOrderedParts() : oParts.ToArray();

			int iHeaderLen = 8;
			//
			// Recorremos coordenadas e insertamos en lista
			//
			// Inicializa a 0 porque guarda X relativo al anterior
			int i = 0, j, ptr, part_ptr = oParts.NumParts;
			int iNumTotPoints = oParts.NumPoints;
			pNumTotPoints = iNumTotPoints;

			// Se ha de hacer este Y todas las X para detectar outer to inter
			int xs = 0;
			int ys = 0;
			int xr = 0;
			int yr = 0;
			
			int zs = 0;

			int mr = 0;

			// Aproximado
			byte[] oBpoints = new byte[((iNumTotPoints + part_ptr) * 3 * 4) + 8];
			
			// without offset
			double gorgXn = gorgX * scaleXY;
			double gorgYn = gorgY * scaleXY;

			double gorgZn = gorgZ * scaleZ;
			double gorgMn = gorgM * scaleM;

			tPoint3D[] pCoords = oParts.pPoints;
			bool bHasMultipart = (oParts.pIxParts != null && oParts.NumParts > 1);
			bool bFstMrked = true;

			for (part_ptr = 0, ptr = pParts.GetLength(0); part_ptr < ptr; part_ptr++)
			{
				j = pParts[part_ptr].NumPoints;
				bool bIsCCW = pParts[part_ptr].IsCCW();
				pParts[part_ptr].SwapPoints();

				// Before this part was an outer and now is an inner or vice versa 
				// (also two inner after ot without outer between them)
				if (bHasMultipart && part_ptr > 0 && !bIsCCW)
				{
					iHeaderLen += GpcHelper.ConvertInt32ToBits(-xs - 1, oBpoints, iHeaderLen);
					iHeaderLen += GpcHelper.ConvertInt32ToBits(-ys, oBpoints, iHeaderLen);

					xs = -1;
					ys = 0;

					// More point = instert stopper vertex
					pNumTotPoints++;
					bFstMrked = true;
				}

				int iFrom = pParts[part_ptr].StartIndex;
				int iTo = pParts[part_ptr].StartIndex + j;
				for (; iFrom < iTo; iFrom++)
				{
					if (bFstMrked)
					{
						// Insert de first part of a feature
						xs += xr = Convert.ToInt32(pCoords[iFrom].x * scaleXY) - Convert.ToInt32(gorgXn);
						ys += yr = Convert.ToInt32(pCoords[iFrom].y * scaleXY) - Convert.ToInt32(gorgYn);

						iHeaderLen += GpcHelper.ConvertInt32ToBits(xr, oBpoints, iHeaderLen);
						iHeaderLen += GpcHelper.ConvertInt32ToBits(yr, oBpoints, iHeaderLen);
						bFstMrked = false;
					}
					else
					{
						// Insert the rest of points of a feature
						xs += xr = Convert.ToInt32(pCoords[iFrom].x * scaleXY) - Convert.ToInt32(pCoords[iFrom - 1].x * scaleXY);
						ys += yr = Convert.ToInt32(pCoords[iFrom].y * scaleXY) - Convert.ToInt32(pCoords[iFrom - 1].y * scaleXY);

						iHeaderLen += GpcHelper.ConvertInt32ToBits(xr, oBpoints, iHeaderLen);
						iHeaderLen += GpcHelper.ConvertInt32ToBits(yr, oBpoints, iHeaderLen);
					}
				}

				// The last point of the part is equal to first and part is set to open but is closed
				if (oElement.Type == eGeometryTypes.Polygon && !pParts[part_ptr].IsClosed())
				{
					iFrom = pParts[part_ptr].StartIndex;
					xs += xr = Convert.ToInt32(pCoords[iFrom].x * scaleXY) - Convert.ToInt32(pCoords[iFrom + j-1].x * scaleXY);
					ys += yr = Convert.ToInt32(pCoords[iFrom].y * scaleXY) - Convert.ToInt32(pCoords[iFrom + j-1].y * scaleXY);

					iHeaderLen += GpcHelper.ConvertInt32ToBits(xr, oBpoints, iHeaderLen);
					iHeaderLen += GpcHelper.ConvertInt32ToBits(yr, oBpoints, iHeaderLen);

					pNumTotPoints++;
				}
			}
			
			bool bIs3d = IGisRecordset.Is3D(oSdeLayer.ShapeType);
			bool bIsm = IGisRecordset.IsMD(oSdeLayer.ShapeType) || oSdeLayer.ShapeHasMs;

			// Reset once for the whole Z pass, so only the very first Z value is relative to the
			// origin; the rest are deltas, with no separators.
			bFstMrked = true;
			//
			// Poner bytes de Z
			//
			if (bIs3d)
			{
				for (part_ptr = 0, ptr = pParts.GetLength(0); part_ptr < ptr; part_ptr++)
				{
					j = pParts[part_ptr].NumPoints;

					int iFrom = pParts[part_ptr].StartIndex;
					int iTo = pParts[part_ptr].StartIndex + j;
					for (; iFrom < iTo; iFrom++)
					{
						if (bFstMrked)
						{
							// Insert de first part of a feature
							zs = Convert.ToInt32(pCoords[iFrom].z * scaleZ) - Convert.ToInt32(gorgZn);

							iHeaderLen += GpcHelper.ConvertInt32ToBits(zs, oBpoints, iHeaderLen);
							bFstMrked = false;
						}
						else
						{
							// Insert the rest of points of a feature
							zs = Convert.ToInt32(pCoords[iFrom].z * scaleZ) - Convert.ToInt32(pCoords[iFrom - 1].z * scaleZ);

							iHeaderLen += GpcHelper.ConvertInt32ToBits(zs, oBpoints, iHeaderLen);
						}
					}
					// The last point of the part is equal to first and part is set to open but is closed
					if (oElement.Type == eGeometryTypes.Polygon && !pParts[part_ptr].IsClosed())
					{
						iFrom = pParts[part_ptr].StartIndex;
						zs = Convert.ToInt32(pCoords[iFrom].z * scaleZ) - Convert.ToInt32(pCoords[iFrom + j-1].z * scaleZ);

						iHeaderLen += GpcHelper.ConvertInt32ToBits(zs, oBpoints, iHeaderLen);
					}
				}
			}


			//
			// Poner bytes de medidas
			//
			if (bIsm)
			{
				// Aproximada a 0 la M

				double dValM = 0;
				bFstMrked = true;

				for (part_ptr = 0, ptr = pParts.GetLength(0); part_ptr < ptr; part_ptr++)
				{
					j = pParts[part_ptr].NumPoints;

					int iFrom = pParts[part_ptr].StartIndex;
					int iTo = pParts[part_ptr].StartIndex + j;
					for (; iFrom < iTo; iFrom++)
					{
						if (bFstMrked)
						{
							// Insert de first part of a feature
							mr = Convert.ToInt32(dValM * scaleM) - Convert.ToInt32(gorgMn);

							iHeaderLen += GpcHelper.ConvertInt32ToBits(mr, oBpoints, iHeaderLen);
							bFstMrked = false;
						}
						else
						{
							// Insert the rest of points of a feature
							iHeaderLen += GpcHelper.ConvertInt32ToBits(0, oBpoints, iHeaderLen);
						}
					}

					// The last point of the part is equal to first and part is set to open but is closed
					if (oElement.Type == eGeometryTypes.Polygon && !pParts[part_ptr].IsClosed())
						iHeaderLen += GpcHelper.ConvertInt32ToBits(0, oBpoints, iHeaderLen);
				}
			}

			// INFORMACION DE CABECERA

			// Guarda encabezado del geometry blob
			int iByte = 0;
			// Payload length, excluding the 8 header bytes, is written at offset 0; the reader
			// adds 8 back to find the end.
			GpcHelper.ConvertInt32ToBits(iHeaderLen-8, oBpoints, iByte);

			// Byte 5 is cleared and then carries the Z flag (value 1) and M flag (value 2) tested
			// by GetElement.
			oBpoints[5] = 0;
			if (bIs3d)
				oBpoints[5] |= 1;
			if (bIsm)
				oBpoints[5] |= 2;
			
			byte[] oBytes = new byte[iHeaderLen];
			for (i = 0; i < iHeaderLen; i++)
				oBytes[i] = oBpoints[i];

			return oBytes;
		}


		/// <summary>
		/// Same layout and steps as WriteGeometryToBytes32 but with 64-bit values, chosen when the
		/// connection's references are high precision; the header length is still written as a
		/// 32-bit value.
		/// </summary>
		private static byte[] WriteGeometryToBytes64(cElement oElement, cSdeLayer oSdeLayer, double gorgX, double gorgY, double scaleXY, double gorgZ, double scaleZ, double gorgM, double scaleM, out int pNumTotPoints)
		{
			cParts oParts = new cParts(oElement.Geometry,eAssignDataModes.Reference);
			cPart[] pParts = oElement.Type == eGeometryTypes.Polygon ?
				oParts.GetOrderedParts() : oParts.ToArray();

			int iHeaderLen = 8;
			//
			// Recorremos coordenadas e insertamos en lista
			//
			// Inicializa a 0 porque guarda X relativo al anterior
			int i = 0, j, ptr, part_ptr = oParts.NumParts;
			int iNumTotPoints = oParts.NumPoints;
			pNumTotPoints = iNumTotPoints;

			// Se ha de hacer este Y todas las X para detectar outer to inter
			long xs = 0;
			long ys = 0;
			long xr = 0;
			long yr = 0;
			
			long zs = 0;

			long mr = 0;

			// Aproximado
			byte[] oBpoints = new byte[((iNumTotPoints + part_ptr) * 3 * 8) + 8];
			
			// without offset
			double gorgXn = gorgX * scaleXY;
			double gorgYn = gorgY * scaleXY;

			double gorgZn = gorgZ * scaleZ;
			double gorgMn = gorgM * scaleM;

			tPoint3D[] pCoords = oParts.pPoints;
			bool bHasMultipart = (oParts.pIxParts != null && oParts.NumParts > 1);
			bool bFstMrked = true;

			for (part_ptr = 0, ptr = pParts.GetLength(0); part_ptr < ptr; part_ptr++)
			{
				j = pParts[part_ptr].NumPoints;
				bool bIsCCW = pParts[part_ptr].IsCCW();
				pParts[part_ptr].SwapPoints();

				// Before this part was an outer and now is an inner or vice versa 
				// (also two inner after ot without outer between them)
				if (bHasMultipart && part_ptr > 0 && !bIsCCW)
				{
					iHeaderLen += GpcHelper.ConvertInt64ToBits(-xs - 1, oBpoints, iHeaderLen);
					iHeaderLen += GpcHelper.ConvertInt64ToBits(-ys, oBpoints, iHeaderLen);

					xs = -1;
					ys = 0;

					// More point = instert stopper vertex
					pNumTotPoints++;
					bFstMrked = true;
				}

				int iFrom = pParts[part_ptr].StartIndex;
				int iTo = pParts[part_ptr].StartIndex + j;
				for (; iFrom < iTo; iFrom++)
				{
					if (bFstMrked)
					{
						// Insert de first part of a feature
						xs += xr = Convert.ToInt64(pCoords[iFrom].x * scaleXY) - Convert.ToInt64(gorgXn);
						ys += yr = Convert.ToInt64(pCoords[iFrom].y * scaleXY) - Convert.ToInt64(gorgYn);

						iHeaderLen += GpcHelper.ConvertInt64ToBits(xr, oBpoints, iHeaderLen);
						iHeaderLen += GpcHelper.ConvertInt64ToBits(yr, oBpoints, iHeaderLen);
						bFstMrked = false;
					}
					else
					{
						// Insert the rest of points of a feature
						xs += xr = Convert.ToInt64(pCoords[iFrom].x * scaleXY) - Convert.ToInt64(pCoords[iFrom - 1].x * scaleXY);
						ys += yr = Convert.ToInt64(pCoords[iFrom].y * scaleXY) - Convert.ToInt64(pCoords[iFrom - 1].y * scaleXY);

						iHeaderLen += GpcHelper.ConvertInt64ToBits(xr, oBpoints, iHeaderLen);
						iHeaderLen += GpcHelper.ConvertInt64ToBits(yr, oBpoints, iHeaderLen);
					}
				}

				// The last point of the part is equal to first and part is set to open but is closed
				if (oElement.Type == eGeometryTypes.Polygon && !pParts[part_ptr].IsClosed())
				{
					iFrom = pParts[part_ptr].StartIndex;
					xs += xr = Convert.ToInt64(pCoords[iFrom].x * scaleXY) - Convert.ToInt64(pCoords[iFrom + j-1].x * scaleXY);
					ys += yr = Convert.ToInt64(pCoords[iFrom].y * scaleXY) - Convert.ToInt64(pCoords[iFrom + j-1].y * scaleXY);

					iHeaderLen += GpcHelper.ConvertInt64ToBits(xr, oBpoints, iHeaderLen);
					iHeaderLen += GpcHelper.ConvertInt64ToBits(yr, oBpoints, iHeaderLen);

					pNumTotPoints++;
				}
			}
			
			bool bIs3d = IGisRecordset.Is3D(oSdeLayer.ShapeType);
			bool bIsm = IGisRecordset.IsMD(oSdeLayer.ShapeType) || oSdeLayer.ShapeHasMs;

			bFstMrked = true;
			//
			// Poner bytes de Z
			//
			if (bIs3d)
			{
				for (part_ptr = 0, ptr = pParts.GetLength(0); part_ptr < ptr; part_ptr++)
				{
					j = pParts[part_ptr].NumPoints;

					int iFrom = pParts[part_ptr].StartIndex;
					int iTo = pParts[part_ptr].StartIndex + j;
					for (; iFrom < iTo; iFrom++)
					{
						if (bFstMrked)
						{
							// Insert de first part of a feature
							zs = Convert.ToInt64(pCoords[iFrom].z * scaleZ) - Convert.ToInt64(gorgZn);

							iHeaderLen += GpcHelper.ConvertInt64ToBits(zs, oBpoints, iHeaderLen);
							bFstMrked = false;
						}
						else
						{
							// Insert the rest of points of a feature
							zs = Convert.ToInt64(pCoords[iFrom].z * scaleZ) - Convert.ToInt64(pCoords[iFrom - 1].z * scaleZ);

							iHeaderLen += GpcHelper.ConvertInt64ToBits(zs, oBpoints, iHeaderLen);
						}
					}
					// The last point of the part is equal to first and part is set to open but is closed
					if (oElement.Type == eGeometryTypes.Polygon && !pParts[part_ptr].IsClosed())
					{
						iFrom = pParts[part_ptr].StartIndex;
						zs = Convert.ToInt64(pCoords[iFrom].z * scaleZ) - Convert.ToInt64(pCoords[iFrom + j-1].z * scaleZ);

						iHeaderLen += GpcHelper.ConvertInt64ToBits(zs, oBpoints, iHeaderLen);
					}
				}
			}


			//
			// Poner bytes de medidas
			//
			if (bIsm)
			{
				// Aproximada a 0 la M

				double dValM = 0;
				bFstMrked = true;

				for (part_ptr = 0, ptr = pParts.GetLength(0); part_ptr < ptr; part_ptr++)
				{
					j = pParts[part_ptr].NumPoints;

					int iFrom = pParts[part_ptr].StartIndex;
					int iTo = pParts[part_ptr].StartIndex + j;
					for (; iFrom < iTo; iFrom++)
					{
						if (bFstMrked)
						{
							// Insert de first part of a feature
							mr = Convert.ToInt64(dValM * scaleM) - Convert.ToInt64(gorgMn);

							iHeaderLen += GpcHelper.ConvertInt64ToBits(mr, oBpoints, iHeaderLen);
							bFstMrked = false;
						}
						else
						{
							// Insert the rest of points of a feature
							iHeaderLen += GpcHelper.ConvertInt64ToBits(0, oBpoints, iHeaderLen);
						}
					}

					// The last point of the part is equal to first and part is set to open but is closed
					if (oElement.Type == eGeometryTypes.Polygon && !pParts[part_ptr].IsClosed())
						iHeaderLen += GpcHelper.ConvertInt64ToBits(0, oBpoints, iHeaderLen);
				}
			}

			// INFORMACION DE CABECERA

			// Guarda encabezado del geometry blob
			int iByte = 0;
			GpcHelper.ConvertInt32ToBits(iHeaderLen-8, oBpoints, iByte);

			oBpoints[5] = 0;
			if (bIs3d)
				oBpoints[5] |= 1;
			if (bIsm)
				oBpoints[5] |= 2;
			
			byte[] oBytes = new byte[iHeaderLen];
			for (i = 0; i < iHeaderLen; i++)
				oBytes[i] = oBpoints[i];

			return oBytes;
		}

		/// <summary>
		/// Picks the encoder by the same HighPrecision flag GetElement reads with, passing the
		/// layer's origin and scale for X/Y, Z and M.
		/// </summary>
		internal byte[] WriteGeometryToBytes(cElement oElement, cSdeLayer oSdeLayer, out int pNumTotPoints)
		{
			cSdeSpatialReference sr = oSdeLayer.sr;
			if (!this.GetSdeSystemReferences().HighPrecision)
			{
				return WriteGeometryToBytes32(oElement, oSdeLayer,
					sr.OrgOffset.x, sr.OrgOffset.y, sr.OrgScale.x,
					sr.OrgOffset.z, sr.OrgScale.z,
					sr.OrgOffset.w, sr.OrgScale.w,
					out pNumTotPoints);
			}
			else
			{
				return WriteGeometryToBytes64(oElement, oSdeLayer,
					sr.OrgOffset.x, sr.OrgOffset.y, sr.OrgScale.x,
					sr.OrgOffset.z, sr.OrgScale.z,
					sr.OrgOffset.w, sr.OrgScale.w,
					out pNumTotPoints);
			}
		}
	}
}
