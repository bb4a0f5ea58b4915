/*
 * Presents a chain of cGmdbFileIO files, one per '/'-separated segment of the table name, as a
 * single versioned recordset: index 0 is the base and the last file is the newest version. Open
 * builds the chain, then GetRecordCount merges every file's object IDs in order into m_mElmsIpos,
 * with later files overriding earlier ones and negative IDs marking deletions. Every read, move
 * and edit goes through that positional map. Reads go to whichever file owns the record, while
 * appends, updates and deletes are always written to the newest file. Queries run on each file and
 * merge by identifier the same way, and CombineVersioningWithParent folds the newest file into its
 * parent.
 */
namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using LORVETEC.Graphics;
	using LORVETEC.Data;
	using System.Data;
	using System.Collections;
	internal class cGvrsFileIO : IGisRecordset, IDisposable
	{
		public cGvrsFileIO() { }
		/// <summary>
		/// The finalizer and Dispose both go through Close, and only when the base file reports
		/// open, so a second call does nothing.
		/// </summary>
		~cGvrsFileIO() { Dispose(); }
		public void Dispose() { if (IsOpen()) { Close(); } }
		// Sólo vale para ese tipo
		private cGmdbFileIO[] m_pGisFiles = null; // cGvrsFileIO, dará soporte first GisFiles. Cada GisFile es una versión. El reloj de las versiones caminará deste el más alto index hacia el 0.
		internal cGmdbFileIO[] SupportFiles { get {return m_pGisFiles;} }
		/// <summary>
		/// Reports 0 before Open or after Close, when the array has been released.
		/// </summary>
		internal int NumSupportFiles { get {return (m_pGisFiles == null) ? 0 : m_pGisFiles.GetLength(0);} }
		private string m_sSourceName = null; // Recordaremos el sSourceName al pasar por Open, para que en CombineVersioningWithParent no se agoten los recursos por el uso de String.Format(m_sSourceName,...)
		/// <summary>
		/// Positional list of containers, in ascending object ID order as built by GetRecordCount,
		/// each pairing an object ID with its owner file and its index inside that file; positions
		/// stay in place after a delete and only change their ID sign.
		/// </summary>
		private Versioning.cContainers m_mElmsIpos = null; // LOS FEATURES DE DOS FICHEROS (DISTINTAS VERSIONES) NO PUEDEN TENER MISMO ID, EXCEPTO SI SE TRATA DE UN BORRADO, MODIFICACIÓN Ó MERCADO COMO PADRE.
		// Mapeado idx a fpos
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			if (IsOpen()) { throw new Exception("Ya existe una conexión DBMS abierta. Ciérrela antes de abrir otra."); }
			try
			{
				// Backslashes are turned into slashes first so that a Windows-style path still
				// splits into one segment per version file.
				string      sTableName            = ExtractTableName(sSourceName.Replace('\\','/'));
				string      sOneGisType           = null;
				string[]    sVersionRecordsetName = sTableName.Split('/');
				int         ic                    = sVersionRecordsetName.GetLength(0);
				this.m_pGisFiles                  = new cGmdbFileIO[ic];
				for(int i=0; i<ic; i++)
				{
					// Each segment replaces the table name in the full source string, giving the
					// source of one version file in the chain.
					sOneGisType               = ReplaceTableName(sSourceName,sVersionRecordsetName[i]);
					// A source that does not resolve to a cGmdbFileIO yields null here and fails
					// on the next line, which the catch turns into the open error.
					this.m_pGisFiles[i]       = RcstOfSource(sOneGisType) as cGmdbFileIO;
					// Must be set before Open so that each file records its version state rather
					// than soft-deleting rows.
					this.m_pGisFiles[i].UseVersionState = true;        // Utilizaremos el VState en lugar del SoftDelete (ver operador de estado).
					this.m_pGisFiles[i].Open(sOneGisType,bReadOnly,oUserParameters);
				}
				this.m_sSourceName = sSourceName;
				// Builds the merged map now; Close reset the cached count to 0, so the merge
				// always runs on a fresh open.
				this.GetRecordCount(); // para optimizar recuperación de información
			}
			catch(Exception ex)
			{
				// Releases any files opened before the failure; null slots left by the failed
				// iteration are skipped in Close.
				Close();
				throw new Exception(string.Format("No ha sido posible abrir la conexión BDMS ({0})\nError={1}",sSourceName,ex.Message));
			}
			return true;
		}
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			if (IsOpen()) { throw new Exception("Ya existe una conexión DBMS abierta. Ciérrela antes de abrir otra."); }
			bool  bRet = false;
			try   { bRet = Versioning.CreateVersionedRecordset(sSourceName,oSeedRecordset,oUserParameters); }
			catch (Exception ex) { throw new Exception(string.Format("No ha sido posible crear la conexión BDMS ({0})\nError={1}",sSourceName,ex.Message)); }
			// Short-circuit: Open is attempted only when the versioned recordset was created, and
			// it always opens read-write.
			return (bRet && Open(sSourceName,false,oUserParameters));
		}
		public override void Close()
		{
			if (m_pGisFiles != null)
			{
				foreach (cGmdbFileIO oGmdbFileIO in m_pGisFiles)
				{
					// Slots can be null when Open failed partway through the chain.
					if (oGmdbFileIO == null) continue;
					oGmdbFileIO.Close();
					oGmdbFileIO.Dispose();
				}
				m_pGisFiles = null;
			}
			if (m_mElmsIpos != null) { m_mElmsIpos.Clear(); m_mElmsIpos = null; }
			// Clearing the count and index makes IsOpen false and forces GetRecordCount to rebuild
			// the map on the next Open.
			m_sSourceName = null; m_iRecordCount = 0; m_iRecordIndex = -1;
		}
		public override bool IsOpen()
		{
			// Only the base file is checked; the chain is treated as open while its first file is.
			return (m_pGisFiles != null && m_pGisFiles[0] != null && m_pGisFiles[0].IsOpen());
		}
		public override string GetFieldShape() { return m_pGisFiles[0].GetFieldShape(); }
		public override string GetSourceName()
		{
			if (m_sSourceName == null) return string.Empty;
			return m_sSourceName;
		}
		public override string GetTableName()
		{
			// Mapea la lógica de varios ficheros como uno sólo.
			return GetTableName(m_pGisFiles.GetLength(0));
		}
		/// <summary>
		/// Joins the table names of the first iUptoVersion files with '/', e.g. base A with
		/// versions B and C and iUptoVersion 3 gives "A/B/C"; any value of 1 or less gives just
		/// "A".
		/// </summary>
		public string GetTableName(int iUptoVersion)
		{
			// Mapea la lógica de varios ficheros como uno sólo.
			string sRet = m_pGisFiles[0].GetTableName();
			for (int i=1; i<iUptoVersion; i++)
			{
				sRet += "/" + m_pGisFiles[i].GetTableName();
			}
			return sRet;
		}
		public override cFieldsDef GetTableDef() {return m_pGisFiles[0].GetTableDef(); }
		public override int GetRecordCount()
		{
			// The cache only holds a positive count, so a chain with no live records is merged
			// again on every call.
			if (m_iRecordCount > 0) return m_iRecordCount; // Ya está calculado!!!

			cGmdbFileIO oGisFile = null;
			SortedList  mElmsIpos = new SortedList();
			object      oIpos = null;
			bool        bWasDeleted = false;
			int         iMaxOfLtrObjectID = -1;
			int         iMinOfLtrObjectID = -1;
			for (int i=0,ic=m_pGisFiles.GetLength(0); i<ic; i++)
			{
				// Primero calculamos la idx para saber el número de elementos a manejar en este fichero
				oGisFile = m_pGisFiles[i];
				int[]     ppUpfOfObjectIDArray = null;
				oGisFile.LoadFposArray(ref ppUpfOfObjectIDArray,true);
				// The file's version state is reset after reading its positions, so the file is
				// not left as it was.
				oGisFile.ResetVersionState(); // Ojito al no dejar el fichero como estaba:   WrongVersionState
				int iObjectID=0,iSignedObjectID=0,iDeletedObjectID=0;
				for(int j=0, jc=ppUpfOfObjectIDArray!=null?ppUpfOfObjectIDArray.GetLength(0):0; j<jc; j++)
				{
					iSignedObjectID = ppUpfOfObjectIDArray[j];
					// A negative entry marks a deletion of that ID; the largest deleted ID is
					// tracked apart from the largest live one.
					if (iSignedObjectID<0)
					{
						iDeletedObjectID = System.Math.Abs(iSignedObjectID);
						if (iMinOfLtrObjectID < iDeletedObjectID) iMinOfLtrObjectID = iDeletedObjectID;
					}
					else if (iMaxOfLtrObjectID < iSignedObjectID) iMaxOfLtrObjectID = iSignedObjectID;
					iObjectID = System.Math.Abs(iSignedObjectID);
					// Files are walked from base to newest, so a later entry for the same ID
					// replaces the earlier one and a null value means deleted. Example: file 0
					// holds 5 and 7, file 1 holds -5 and 9; after file 0 the count is 2, -5 nulls
					// ID 5 and drops it to 1, and 9 raises it to 2.
					if ( ! mElmsIpos.ContainsKey(iObjectID) )
					{
						mElmsIpos.Add(iObjectID,(iSignedObjectID<0)?null:new Versioning.cContainer(j,iObjectID,oGisFile));
						if (iSignedObjectID>=0) m_iRecordCount++;
					}
					else
					{
						// The count changes only when the live/deleted status of an ID flips, so
						// re-editing a live record or re-deleting a deleted one leaves it
						// unchanged.
						bWasDeleted = mElmsIpos[iObjectID] == null;
						mElmsIpos[iObjectID] = (iSignedObjectID<0)?null:(new Versioning.cContainer(j,iObjectID,oGisFile));
						if (!bWasDeleted && iSignedObjectID<0) m_iRecordCount--;
						if ( bWasDeleted && iSignedObjectID>=0) m_iRecordCount++;
					}
				}
			}
			m_mElmsIpos = new Versioning.cContainers(mElmsIpos.Count); // Obtenemos el mapa definitivo que nos indicará las cantidades.
			// The SortedList is keyed by int, so the live containers are added in ascending object
			// ID order; deleted IDs are left out.
			for (int i=0,ic=mElmsIpos.Count; i<ic; i++)
			{
				if ( (oIpos = mElmsIpos.GetByIndex(i)) != null ) m_mElmsIpos.Add(oIpos);
			}
			// MaxObjectID is set here only when the largest deleted ID is at least the largest
			// live one; in the example above 5 is below 9, so it is not set here.
			if (iMinOfLtrObjectID >= iMaxOfLtrObjectID) m_mElmsIpos.MaxObjectID = iMinOfLtrObjectID;
			return m_iRecordCount;
		}
		public override object GetFieldValue(int index)
		{
			Versioning.cContainer o = this.GetVersionFile(m_iRecordIndex);
			// Field indexes refer to the base file's table definition; for a record owned by
			// another file, the index is remapped by field name into that file's definition.
			if (o.OwnerFile != m_pGisFiles[0]) { index = o.OwnerFile.GetTableDef().IndexOf(m_pGisFiles[0].GetTableDef()[index].Name); }
			return o.OwnerFile.GetFieldValue(index);
		}
		public override void MoveTo(int index) { this.SetCurrentFpos(index); }
		public override bool CanResolveQuerySQLs() { return m_pGisFiles[0].CanResolveQuerySQLs(); }
		public override IDataReader ResolveQuerySQL(string sSQLdef,DataTable oLkTableDef, ref bool bNeedFixPageCode, out IDbConnection  pDbConnection)
		{
			bNeedFixPageCode    = false;
			pDbConnection       = null;
			DataTable  oDT      = null;
			Hashtable  mRecords = new Hashtable();
			IDataReader oIDR = null;
			string     sTn      = this.GetTableName();
			string     sSQLdefAux;
			Versioning.eVersionStates oVState;
			int iObjIDIndex = -1;
			int iStateIndex = -1;
			object oIdent = null;
			object[] aRecordValues = null;
			for (int i=0,ic=m_pGisFiles.GetLength(0); i<ic; i++)
			{
				// Each file only knows its own table, so the combined "A/B" name in the query is
				// replaced with that file's single name.
				sSQLdefAux = FixTableNameSQL(sSQLdef,sTn,m_pGisFiles[i].GetTableName()); // Change from complete table name to one
				oIDR       = m_pGisFiles[i].ResolveQuerySQL(sSQLdefAux,oLkTableDef,ref bNeedFixPageCode,out pDbConnection);
				// GetOrdinal throws when the column is absent; -1 then makes the identifier fall
				// back to column 0 and the state default to 0.
				try { iObjIDIndex = oIDR.GetOrdinal(m_pGisFiles[i].OBJECT_FDID); } catch { iObjIDIndex = -1; }
				try { iStateIndex = oIDR.GetOrdinal(  Versioning.STATE_FDID); } catch { iStateIndex = -1; }
				if (oDT == null)
				{
					oDT = new DataTable();
					for (int k=0; k<oIDR.FieldCount; k++)
					{
						if (k == iStateIndex) continue; // remove version column
						oDT.Columns.Add(oIDR.GetName(k), oIDR.GetFieldType(k));
					}
				}
				int iVueltas = (iStateIndex!=-1)?oIDR.FieldCount-1:oIDR.FieldCount;
				while (oIDR.Read())
				{
					oIdent      = (iObjIDIndex!=-1)?oIDR.GetValue(iObjIDIndex):oIDR.GetValue(0);
					oVState     = (Versioning.eVersionStates)((iStateIndex!=-1)?Convert.ToInt32(oIDR.GetValue(iStateIndex)):0);
					aRecordValues = new object[iVueltas];
					for (int j=0,jj=0; j<oIDR.FieldCount; j++)
					{
						if (j == iStateIndex) continue; // remove version column
						aRecordValues[jj++] = oIDR.GetValue(j);
					}
					// Later files override earlier rows with the same identifier, and a Deleted
					// state stores null so the record is dropped from the result.
					if ( mRecords.ContainsKey(oIdent) )
					{
						mRecords[oIdent] = (oVState == Versioning.eVersionStates.Deleted) ? null : aRecordValues;
					}
					else
					{
						mRecords.Add(oIdent, (oVState == Versioning.eVersionStates.Deleted) ? null : aRecordValues);
					}
				}
				AdoHelper.DisposeConnection(pDbConnection,oIDR);
			}
			// The per-file connections were handed to AdoHelper.DisposeConnection, so the caller
			// gets no connection; the result lives in memory.
			pDbConnection = null;
			if (oDT != null)
			{
				// Row order follows Hashtable enumeration, not object ID or file order.
				foreach (object[] aRecordValue in mRecords.Values)
				{
					if (aRecordValue != null) { oDT.Rows.Add(aRecordValue); }
				}
				return new cDataReader(oDT);
			}
			else { return null; }
		}
		/// <summary>
		/// Searches case-insensitively for "FROM" followed by the combined name, first without
		/// brackets and then in brackets, and rewrites only the first match. Example: "select *
		/// from A/B where x", "A/B" and "B" gives "select * FROM [B] where x". With no match the
		/// text is returned unchanged.
		/// </summary>
		private static string FixTableNameSQL(string sSQLdef, string sCompletTableName, string sSingleTableName)
		{
			string sStrUpper = sSQLdef.ToUpper();
			int    iIndex = -1;
			string sFromWithoutBracket = "FROM " + sCompletTableName.ToUpper();
			if ((iIndex = sStrUpper.IndexOf(sFromWithoutBracket)) != -1)
			{
				return  sSQLdef.Substring(0,iIndex) + "FROM [" + sSingleTableName + "]" + sSQLdef.Substring(iIndex + sFromWithoutBracket.Length);
			}
			string sFromWithBracket = "FROM [" + sCompletTableName.ToUpper() + "]";
			if ((iIndex = sStrUpper.IndexOf(sFromWithBracket)) != -1)
			{
				return sSQLdef.Substring(0,iIndex) + "FROM [" + sSingleTableName + "]" + sSQLdef.Substring(iIndex + sFromWithBracket.Length);
			}
			return sSQLdef;
		}
		public override eShapeFileType GetShapeType() { return m_pGisFiles[0].GetShapeType(); }
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
		{
			// Returns false before the map is built or when no record is live.
			if (m_iRecordCount <= 0) return false;
			try
			{
				// Without bAssignMemory the caller's array must hold at least m_iRecordCount
				// entries; an overrun is caught and reported as false.
				if (bAssignMemory) ppFposArray = new int[m_iRecordCount];
				for (int i=0; i<m_iRecordCount; i++)
				{
					// The array receives object IDs in map order rather than file positions.
					ppFposArray[i] = m_mElmsIpos[i].ObjectID;
				}
				return true;
			}
			catch (Exception) { return false; }
		}
		public override cExtent GetExtent()
		{
			cExtent  oExtent = new cExtent();
			foreach (cGmdbFileIO oGisFile in m_pGisFiles)
			{
				// Files with no records are skipped so that their empty extent does not enter the
				// union.
				if (oGisFile.GetRecordCount() > 0)
				{
					oExtent.AddCheckingDummy(oGisFile.GetExtent());
				}
			}
			return oExtent;
		}
		public override bool GetElementDef(int index, cElement oElement)
		{
			Versioning.cContainer o = null;
			// SetCurrentFpos returns null for a position whose ID is negative, so deleted records
			// cannot be read.
			if (!this.IsOpen() || (o = this.SetCurrentFpos(index)) == null) { return false; }
			int i = oElement.id;
			// The owner file is addressed by its own record index, passed through oElement.id; the
			// caller's id is restored afterwards.
			bool bRet = o.OwnerFile.GetElementDef(oElement.id = o.index, oElement);
			oElement.id = i;
			return bRet;
		}
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			Versioning.cContainer o = null;
			if (!this.IsOpen() || (o = this.SetCurrentFpos(index)) == null) { return false; }
			int i = oElement.id;
			if ( o.OwnerFile.GetElement(oElement.id = o.index, oElement, bReadingProperties) )
			{
				// The version fields are stripped before the element is returned, and a Null
				// geometry counts as a failed read.
				Versioning.UndefineVersionedElement(oElement);
				oElement.id = i;
				return !(oElement.Type == eGeometryTypes.Null);
			}
			oElement.id = i;
			return false;
		}
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			cGmdbFileIO oGisFile  = m_pGisFiles[m_pGisFiles.GetLength(0)-1];
			// New IDs continue from MaxObjectID, so an ID used in any file of the chain, live or
			// deleted, is not reused.
			int         iObjectID = 1 + m_mElmsIpos.MaxObjectID;
			cProperty[] aProps    = (oUseProperties ?? oElement.pProperties);
			Versioning.RedefineVersionedElement(ref aProps, Versioning.eVersionStates.Appened);
			iObjectID = oGisFile.MyAppendElement(oElement,aProps,iObjectID);
			if (iObjectID != -1)
			{
				// The new record is assumed to be the last one in the newest file and is appended
				// to the end of the positional map.
				m_mElmsIpos.Add(new Versioning.cContainer(oGisFile.GetRecordCount()-1,iObjectID,oGisFile));
				m_iRecordCount++;
			}
			return iObjectID;
		}
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			cGmdbFileIO oGisFile  = m_pGisFiles[m_pGisFiles.GetLength(0)-1];
			Versioning.cContainer  oVersion  = GetVersionFile(index);
			int         iObjectID = oVersion.ObjectID;
			cProperty[] aProps    = (oUseProperties ?? oElement.pProperties);
			Versioning.RedefineVersionedElement(ref aProps, Versioning.eVersionStates.Updated);
			// A record already owned by the newest file is rewritten in place; otherwise a copy
			// with the same ID is appended there, so the older file keeps its version and the
			// newer one overrides it at the next merge.
			if (oVersion.OwnerFile == oGisFile)
			{
				iObjectID = oGisFile.UpdateElement(oVersion.index,oElement,aProps);
				if (iObjectID != -1) m_mElmsIpos[index] = new Versioning.cContainer(oVersion.index,iObjectID,oGisFile);
			}
			else
			{
				iObjectID = oGisFile.MyAppendElement(oElement,aProps,iObjectID);
				if (iObjectID != -1) m_mElmsIpos[index] = new Versioning.cContainer(oGisFile.GetRecordCount()-1, iObjectID, oGisFile);
			}
			return iObjectID;
		}
		public override bool DeleteElement(int index)
		{
			cGmdbFileIO oGisFile  = m_pGisFiles[m_pGisFiles.GetLength(0)-1];
			Versioning.cContainer  oVersion  = GetVersionFile(index);
			int         iObjectID = oVersion.ObjectID;
			// The deleted record keeps its current geometry and properties, tagged with the
			// Deleted state, in the newest file.
			cElement    oElement  = oVersion.OwnerFile.ReadElement(oVersion.index);
			cProperty[] aProps    = oElement.pProperties;
			Versioning.RedefineVersionedElement(ref aProps, Versioning.eVersionStates.Deleted);
			if (oVersion.OwnerFile == oGisFile)
			{
				iObjectID = oGisFile.UpdateElement(oVersion.index,oElement,aProps);
				// The position stays in the map with a negative ID, which makes SetCurrentFpos
				// reject it from now on.
				if (iObjectID != -1) m_mElmsIpos[index] = new Versioning.cContainer(oVersion.index, -iObjectID, oGisFile);
			}
			else
			{
				iObjectID = oGisFile.MyAppendElement(oElement,aProps,iObjectID);
				if (iObjectID != -1) m_mElmsIpos[index] = new Versioning.cContainer(oGisFile.GetRecordCount()-1, -iObjectID, oGisFile);
			}
			return (iObjectID != -1);
		}
		public override bool CanResolveSpatialSQLs() { return m_pGisFiles[0].CanResolveSpatialSQLs(); }
		public override cElements ResolveSpatialSQL(cFeatureCursor oFeatureCursor, cExtent oExtent, DataTable oLkTableDef) { return this.MyResolveQuerySQL(oFeatureCursor, m_pGisFiles[0].GetResolvingSpatialSQL(oExtent), oLkTableDef); }
		internal override void PrepareFeatureID(cElement oElement, cGisFile oOwnerFile)
		{
			base.PrepareFeatureID(oElement, oOwnerFile);
			m_pGisFiles[0].PrepareFeatureID(oElement, oOwnerFile);
		}
		#region Privates
		private Versioning.cContainer GetVersionFile(int iRecordIndex)
		{
			return m_mElmsIpos[iRecordIndex];
		}
		private Versioning.cContainer GetVersionFile()
		{
			return m_mElmsIpos[m_iRecordIndex];
		}
		private Versioning.cContainer SetCurrentFpos(int index)
		{
			Versioning.cContainer oContainer = m_mElmsIpos[index];
			// Moving the owner file to the record's own index is what GetFieldValue relies on;
			// deleted positions leave m_iRecordIndex unchanged.
			if (oContainer != null && oContainer.ObjectID >= 0) { m_iRecordIndex = index; oContainer.OwnerFile.MoveTo(oContainer.index); return oContainer;}
			return null;
		}
		#endregion
		public virtual cElements ResolveQuerySQL(cFeatureCursor oFeatureCursor,string sSQLWhere, DataTable oLkTableDef)
		{
			return this.MyResolveQuerySQL(oFeatureCursor, m_pGisFiles[0].GetResolvingAlphaNmSQL(sSQLWhere), oLkTableDef);
		}
		private cElements MyResolveQuerySQL(cFeatureCursor oFeatureCursor, string sSQLdef, DataTable oLkTableDef)
		{
			ArrayList  aRecords = null;
			cElement   oElement = null;
			Hashtable  mRecords = new Hashtable();
			string     sTn      = this.GetTableName();
			string     sSQLdefAux;
			// Spatial and alphanumeric SQL is built against the base table name, so that name is
			// also rewritten to each file's own.
			string     sSQLdefBase = m_pGisFiles[0].GetTableName();
			object     oIdent = null;
			for (int i=0,ic=m_pGisFiles.GetLength(0); i<ic; i++)
			{
				sSQLdefAux  = FixTableNameSQL(sSQLdef, sTn,             m_pGisFiles[i].GetTableName()); // Change from complete table name to one
				sSQLdefAux  = FixTableNameSQL(sSQLdefAux, sSQLdefBase, m_pGisFiles[i].GetTableName()); // Change from complete table name to one
				aRecords    = m_pGisFiles[i].MyArrayListQuerySQL(sSQLdefAux,oLkTableDef);
				if ( aRecords.Count > 0)
				{
					for (int j=0, jb=aRecords.Count; j<jb; j++)
					{
						oIdent = aRecords[j];
						// An identifier unknown to the merged map is skipped; the element is
						// fetched through the cursor by its position in that map.
						if ( m_mElmsIpos.ContainsKey(oIdent)) // Cada file puede conocer objects que ya no están en el dueño
						{
							oElement = oFeatureCursor.GetElement(m_mElmsIpos.IndexOfKey(oIdent), true);
							// Later files override earlier ones per identifier, and a soft-deleted
							// element is stored as null so it is dropped below.
							if ( Versioning.UndefineVersionedElement(oElement) == Versioning.eVersionStates.Deleted ) { oElement = null; } // cannot use element if "softdeleted"
							if ( mRecords.ContainsKey(oIdent) )
							{
								mRecords[oIdent] = oElement;
							}
							else
							{
								mRecords.Add(oIdent, oElement);
							}
						}
					}
				}
			}
			cElements aElements = new cElements(mRecords.Count);
			foreach (cElement oElementNoDup in mRecords.Values)
			{
				if (oElementNoDup != null && oElementNoDup.Type!=eGeometryTypes.Null) { aElements.Add(oElementNoDup); }
			}
			return aElements;
		}
		public override bool CanVersioning() { return true; }
		public override string[] AvailableVersions(bool bFromVersionBase)
		{
			// Without bFromVersionBase the newest file is asked, otherwise the base file.
			if ( ! bFromVersionBase ) return m_pGisFiles[m_pGisFiles.GetLength(0)-1].AvailableVersions(bFromVersionBase);
			return m_pGisFiles[0].AvailableVersions(bFromVersionBase);
		}
		public bool CombineVersioningWithParent(bool bDeleteFeatureDef)
		{
			// Needs at least a parent and a child file; the child is always the newest file.
			if (m_pGisFiles == null || m_pGisFiles.GetLength(0) <= 1) { return false; }
			int       i,iPos,ic;
			//<UID>--- New cGmdbFileIO to combine ---</UID>
			cGmdbFileIO oParentFile     = m_pGisFiles[m_pGisFiles.GetLength(0)-2];
			cGmdbFileIO oLitteraleFile  = m_pGisFiles[m_pGisFiles.GetLength(0)-1];
			// When the parent is the base file, version state is stripped from merged elements and
			// deletions are applied as real deletes; otherwise the state is kept and carried up.
			bool        bIsVersionData  = (oParentFile == m_pGisFiles[0]);
			string[]    aAvailVertion   = oLitteraleFile.AvailableVersions(false);
			// A newest file that reports more than one version is not merged; the user is told and
			// false is returned.
			if ( aAvailVertion != null && aAvailVertion.GetLength(0) > 1 )
			{
				System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("Versioning.PromptMultipleChilds"), ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				return false;
			}
			//<UID>--- New cGmdbFileIO to combine ---</UID>
			cSortedList mElmsIposParent     = oParentFile.ElmsIpos;
			cSortedList mElmsIposLitterale  = oLitteraleFile.ElmsIpos;
			for (i=0,ic=oLitteraleFile.GetRecordCount(); i<ic; i++)
			{
				cElement        oElement        = oLitteraleFile.ReadElement(i); // _State always versioned
				Versioning.eVersionStates  oElementVState  = bIsVersionData ? Versioning.UndefineVersionedElement(oElement) : Versioning.GetVersionedState(oElement);
				// The entry at position i of the child's map is looked up as a key in the parent's
				// map; -1 means the parent has no such record.
				iPos                            = mElmsIposParent.IndexOfKey(mElmsIposLitterale.GetByIndex(i));
				// Records absent from the parent that are also deleted in the child are skipped;
				// absent ones are appended, and present ones are deleted or updated.
				if (iPos != -1 || oElementVState != Versioning.eVersionStates.Deleted) // Este filtro no se ejecutará en: Los puridos que ya están borrados en su Padre y en Mí.
				{
					if ( iPos == -1 ) //<UID>--- chequear deleted files ---</UID>
					{
						oParentFile.AppendElement(oElement, null);
					}
					else
					{
						if ( bIsVersionData && oElementVState == Versioning.eVersionStates.Deleted)
						{
							oParentFile.DeleteElement(iPos);
						}
						else
						{
							oParentFile.UpdateElement(iPos, oElement, null);
						}
					}
				}
				// Delete element para ir creando espacio libre y así hacer la operación casi in-place. Total se va a borrar el fichero al final!!!
				if ( ! bDeleteFeatureDef ) oLitteraleFile.DeleteElement(i); // Para que no salga falso positivo en AvailableVersions().
				// Forces a collection every 1000 records, starting at the first one, to bound
				// memory on long merges.
				if (0 == i % 1000) { System.GC.Collect(); System.GC.WaitForPendingFinalizers(); }
			}
			if ( ! bDeleteFeatureDef ) return true; // Nos quedamos con la definición
			// With bDeleteFeatureDef the child's records are not deleted one by one; its feature
			// definition is removed and that result is returned.
			return oLitteraleFile.DeleteFeatureDef(); // En una segunda pasa se te olvida la versión
		}
	}
}
