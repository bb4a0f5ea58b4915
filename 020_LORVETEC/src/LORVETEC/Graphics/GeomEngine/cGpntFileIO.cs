/*
 * Reads and writes point features kept as rows of a database table, with X, Y and an optional Z
 * stored as plain numeric columns. A source string of semicolon-separated key=value pairs carries
 * the connection, table, key field and coordinate column names. GetDatabaseName parses that string
 * into the fields and GetSourceName rebuilds it. GetRecordCount scans the table to build the layer
 * extent and the id map m_mElmsIpos, which appends and updates then rely on. Writes go through
 * IGisRecordset.UpdateDbProperties with the coordinates set as Double properties, while
 * WriteElementHeader grows the extent in memory only.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// cGpntFileIO for setting up a point feature class measured in (X, Y) coordinates from underlying RDBMS
	/// </summary>
	internal class cGpntFileIO : cGmdbFileIO
	{
		/// <summary>
		/// Coordinate column names, filled by GetDatabaseName. An empty Z name makes the layer 2D:
		/// GetRecordCount picks Point rather than PointZ, and z is read as 0.
		/// </summary>
		protected string m_sGpntFieldX = string.Empty;
		protected string m_sGpntFieldY = string.Empty;
		protected string m_sGpntFieldZ = string.Empty;

		public override string GetSourceName()
		{
			// The FieldZ pair is written only when a Z column is set, so parsing the result again
			// leaves m_sGpntFieldZ empty for 2D layers. Example:
			// "conn;GpntFeature=Wells;KeyField=ObjectID;FieldX=E;FieldY=N;".
			if(m_sGpntFieldZ.Length>0)
				return string.Format("{0};GpntFeature={1};KeyField={2};FieldX={3};FieldY={4};FieldZ={5};", m_sDbConnection, m_sDbmsFeature, m_sFdObjIDName, m_sGpntFieldX, m_sGpntFieldY, m_sGpntFieldZ);
			return string.Format("{0};GpntFeature={1};KeyField={2};FieldX={3};FieldY={4};", m_sDbConnection, m_sDbmsFeature, m_sFdObjIDName, m_sGpntFieldX, m_sGpntFieldY);
		}

		public static string GetIndexFileName(string sSourceName)
		{
			// mGetIndexFileName is an instance member, so a fresh instance with default fields is
			// used just to call it.
			cGpntFileIO oAFileIO = new cGpntFileIO();

			return oAFileIO.mGetIndexFileName(sSourceName);
		}

		public override cFieldsDef GetTableDef()
		{
			cFieldsDef oTableDef = base.GetTableDef();
			// When the key field is unset or is not a column, the first Integer column becomes the
			// key, or the first column if none is Integer. Example: columns Name (text), Id (int),
			// X pick Id.
			if(m_sFdObjIDName==null || m_sFdObjIDName.Length<=0 || oTableDef[m_sFdObjIDName]==null)
			{
				m_sFdObjIDName = oTableDef[0].Name;
				foreach(cFieldDef oFieldDef in oTableDef)
					if(oFieldDef.Type==ePropertyTypes.Integer)
					{
						m_sFdObjIDName = oFieldDef.Name;
						break;
					}
			}
			return oTableDef;
		}
		
		public override int GetRecordCount()
		{
			// A positive cached count is returned at once, so the scan runs only once. An empty
			// table leaves the count at 0, so the table is scanned again on every call.
			if(m_oDbConnection==null || m_iRecordCount>0) return m_iRecordCount;
			//
			string sQuadTreeFile = System.IO.Path.GetDirectoryName(m_sDbmsDatabase) + System.IO.Path.DirectorySeparatorChar
				+ System.IO.Path.GetFileNameWithoutExtension(m_sDbmsDatabase) + "_"
				+ m_sDbmsFeature + ".tcpnt";
			// The quad-tree file path joins the database folder and file name with the table name.
			// For example, C:\data\city.mdb with table Wells gives C:\data\city_Wells.tcpnt.
			bool bUse3DElement = m_sGpntFieldZ.Length>0;
			m_eShapeType = bUse3DElement ? eShapeFileType.PointZ : eShapeFileType.Point;
			int[] aIndexNumbers = null;
			if(IGisRecordset.ReadQuadTreeHeader(sQuadTreeFile, ref m_oExtent, ref m_iRecordCount, ref aIndexNumbers))
			{
				if(aIndexNumbers!=null && m_iRecordCount>0)
				{
					m_mElmsIpos = new cSortedList(m_iRecordCount);
					for(int i=0; i<m_iRecordCount; i++)
						m_mElmsIpos.Add(aIndexNumbers[i], aIndexNumbers[i]);
					aIndexNumbers = null;
				}
				else
				{
					m_iRecordCount = 0;
					m_oExtent.Dummy();
				}
			}
			//
			m_iRecordCount = 0;
			// The count and id map are built here from the table rows themselves.
			m_mElmsIpos = new cSortedList();
			tPoint3D tCurrentPoint = new tPoint3D();
			//
			IDataReader oTableReader = AdoHelper.OpenRecordset(m_oDbConnection, string.Format("SELECT * FROM [{0}];", m_sDbmsFeature));
			// -2 means the ordinal has not been looked up yet. For the version column, -1 means
			// the column is absent, which makes the Deleted check below skip every row.
			int iKeyFieldIndex = -2; // invalid value
			int iVersionStateIndex = -2;
			if(iKeyFieldIndex==-2)
				iKeyFieldIndex = oTableReader.GetOrdinal(m_sFdObjIDName);
			if(UseVersionState && iVersionStateIndex==-2)
			{
				// GetOrdinal throws for a missing column, and the catch turns that into -1.
				try { iVersionStateIndex = oTableReader.GetOrdinal(Versioning.STATE_FDID); }
				catch { iVersionStateIndex = -1; }
			}
			while(oTableReader.Read())
			{
				//
				tCurrentPoint.x = ClassHelper.ToDouble(oTableReader.GetValue(oTableReader.GetOrdinal(m_sGpntFieldX)));
				tCurrentPoint.y = ClassHelper.ToDouble(oTableReader.GetValue(oTableReader.GetOrdinal(m_sGpntFieldY)));
				tCurrentPoint.z = bUse3DElement ? ClassHelper.ToDouble(oTableReader.GetValue(oTableReader.GetOrdinal(m_sGpntFieldZ))) : 0;
				// Every row's point is added to the layer extent, including rows later marked
				// deleted.
				m_oExtent.Add(tCurrentPoint);
				//
				int iFeatureId = oTableReader.GetInt32(iKeyFieldIndex);
				// A row in the Deleted state is stored under its positive id with a negated value.
				// For example, deleted row 42 maps key 42 to -42, so lookups by id still find it
				// while the sign marks it as deleted.
				if(iVersionStateIndex>-1 && oTableReader.GetInt32(iVersionStateIndex)==(int)Versioning.eVersionStates.Deleted)
					iFeatureId = -iFeatureId;
				m_mElmsIpos.Add(Math.Abs(iFeatureId), iFeatureId);
				//
				m_iRecordCount++;
			}
			oTableReader.Close();
			oTableReader.Dispose();
			m_oExtent.VerifyNoNull(2, true);
			//
			return m_iRecordCount;
		}
		
		public override int GetSRS(string sSourceName)
		{
			// No spatial reference is read for database point tables; 0 is returned whatever the
			// source name.
			return 0;
		}

		/// <summary>
		/// SetCurrentFpos positions m_oFreader on the row for index, and the coordinates are read
		/// from that row.
		/// </summary>
		public override bool GetElementDef(int index, cElement oElement)
		{
			if(m_oDbConnection==null) return false;
			//
			if(SetCurrentFpos(index)==false)
				return false;
			oElement.id = index;
			oElement.Type = eGeometryTypes.Point;
			//
			oElement.Geometry.NumParts = 0;
			oElement.Geometry.NumPoints = 1;
			tPoint3D tCurrentPoint = new tPoint3D();
			tCurrentPoint.x = ClassHelper.ToDouble(m_oFreader.GetValue(m_oFreader.GetOrdinal(m_sGpntFieldX)));
			tCurrentPoint.y = ClassHelper.ToDouble(m_oFreader.GetValue(m_oFreader.GetOrdinal(m_sGpntFieldY)));
			tCurrentPoint.z = m_eShapeType==eShapeFileType.PointZ ? ClassHelper.ToDouble(m_oFreader.GetValue(m_oFreader.GetOrdinal(m_sGpntFieldZ))) : 0;
			// A point's extent is a zero-size box at the point itself.
			oElement.pExtent.xLow = oElement.pExtent.xHigh = tCurrentPoint.x;
			oElement.pExtent.yLow = oElement.pExtent.yHigh = tCurrentPoint.y;
			oElement.pExtent.zLow = oElement.pExtent.zHigh = tCurrentPoint.z;
			oElement.pExtent.VerifyNoNull(2, true);
			//
			return oElement.Type!=eGeometryTypes.Null;
		}
		
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			if(m_oDbConnection==null) return false;
			//
			bool bResult = false;
			if(SetCurrentFpos(index)==false)
				return false;
			// The point is written into pPoints[0], so the element must already have a point slot.
			// Unlike GetElementDef, this does not set Type or NumPoints.
			oElement.Geometry.pPoints[0].x = ClassHelper.ToDouble(m_oFreader.GetValue(m_oFreader.GetOrdinal(m_sGpntFieldX)));
			oElement.Geometry.pPoints[0].y = ClassHelper.ToDouble(m_oFreader.GetValue(m_oFreader.GetOrdinal(m_sGpntFieldY)));
			oElement.Geometry.pPoints[0].z = m_eShapeType==eShapeFileType.PointZ ? ClassHelper.ToDouble(m_oFreader.GetValue(m_oFreader.GetOrdinal(m_sGpntFieldZ))) : 0;
			//
			bResult = bReadingProperties ? GetElementProps(index, oElement) : true;
			//
			return bResult;
		}

		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			// Passing -1 leaves the key property as the element supplies it instead of forcing a
			// value.
			return MyAppendElement(oElement, oUseProperties, -1);
		}

		internal override int MyAppendElement(cElement oElement, cProperty[] oUseProperties, int iElemFpos)
		{
			int iResult = iElemFpos;
			// Null-type elements are refused with -1 before the database is touched.
			if(oElement.Type==eGeometryTypes.Null) return -1;
			//
			int iPropIndex;
			ArrayList oUsingProperties = new ArrayList(GetElementLkProps(oUseProperties==null ? oElement.pProperties : oUseProperties, m_sFdObjIDName, m_sFdObjIDName));
			int iKeyFieldIndex = cProperty.IndexOfProperty(m_sFdObjIDName, oUsingProperties);
			cProperty oKeyField = iKeyFieldIndex!=-1 ? oUsingProperties[iKeyFieldIndex] as cProperty : null;
			// With no key property present, a null Integer key is put first so the insert and the
			// key read-back below always have one.
			if(oKeyField==null)
				oUsingProperties.Insert(0, (oKeyField = new cProperty(m_sFdObjIDName, ePropertyTypes.Integer, null)));
			//
			if(iElemFpos!=-1)
				oKeyField.Value = iElemFpos;
			//
			tPoint3D tCurrentPoint = oElement.GetCentroid(eCentroidSearchingModes.Normal);
			// Coordinates come from the element's centroid, so any geometry is stored as one
			// point. An existing coordinate property is overwritten so the columns match the
			// geometry.
			if(m_sGpntFieldX!=null && m_sGpntFieldX.Length>0)
			{
				if((iPropIndex=cProperty.IndexOfProperty(m_sGpntFieldX, oUsingProperties))==-1)
					oUsingProperties.Add(new cProperty(m_sGpntFieldX, ePropertyTypes.Double, tCurrentPoint.x));
				else ((cProperty)oUsingProperties[iPropIndex]).Value = tCurrentPoint.x;
			}
			if(m_sGpntFieldY!=null && m_sGpntFieldY.Length>0)
			{
				if((iPropIndex=cProperty.IndexOfProperty(m_sGpntFieldY, oUsingProperties))==-1)
					oUsingProperties.Add(new cProperty(m_sGpntFieldY, ePropertyTypes.Double, tCurrentPoint.y));
				else ((cProperty)oUsingProperties[iPropIndex]).Value = tCurrentPoint.y;
			}
			if(m_sGpntFieldZ!=null && m_sGpntFieldZ.Length>0)
			{
				if((iPropIndex=cProperty.IndexOfProperty(m_sGpntFieldZ, oUsingProperties))==-1)
					oUsingProperties.Add(new cProperty(m_sGpntFieldZ, ePropertyTypes.Double, tCurrentPoint.z));
				else ((cProperty)oUsingProperties[iPropIndex]).Value = tCurrentPoint.z;
			}

			// The current row reader is let go before the insert runs on the same connection.
			ReleaseCurrentFpos();
			string sMessageText;
			// true selects insert mode. The key value is read back from oKeyField afterwards to
			// register the new row.
			if(IGisRecordset.UpdateDbProperties(oUsingProperties, oElement.GetExtent(), m_oDbConnection, null, 
				true, m_sDbmsFeature, m_sFdObjIDName, oKeyField, out sMessageText))
			{
				WriteElementHeader(m_oDbConnection, null, oElement.GetExtent());
				// A new key is added to the id map and raises the count. A key already in the map
				// leaves the count unchanged. WriteElementHeader runs before the count rises, so
				// the first append replaces the extent.
				if(m_mElmsIpos.ContainsKey(iResult = ClassHelper.ToInt32(oKeyField.Value))==false)
				{
					m_mElmsIpos.Add(iResult, iResult);
					m_iRecordCount++;
				}
				return iResult;
			}
			else
			{
				// On failure the database message goes to NotifyErrorElement and -1 is returned.
				NotifyErrorElement(oElement, sMessageText);
				return -1;
			}
		}

		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			// index is a position in the sorted id map, not a feature id. The value stored there
			// is returned on success and is negative for a row loaded as deleted.
			if(index<0 || index>=m_mElmsIpos.Count)
				return -1;
			//
			int iResult = (int)m_mElmsIpos.GetByIndex(index);
			int iPropIndex;
			ArrayList oUsingProperties = new ArrayList(GetElementLkProps(oUseProperties==null ? oElement.pProperties : oUseProperties, m_sFdObjIDName, m_sFdObjIDName));
			tPoint3D tCurrentPoint = oElement.GetCentroid(eCentroidSearchingModes.Normal);
			if(m_sGpntFieldX!=null && m_sGpntFieldX.Length>0)
			{
				if((iPropIndex=cProperty.IndexOfProperty(m_sGpntFieldX, oUsingProperties))==-1)
					oUsingProperties.Add(new cProperty(m_sGpntFieldX, ePropertyTypes.Double, tCurrentPoint.x));
				else ((cProperty)oUsingProperties[iPropIndex]).Value = tCurrentPoint.x;
			}
			if(m_sGpntFieldY!=null && m_sGpntFieldY.Length>0)
			{
				if((iPropIndex=cProperty.IndexOfProperty(m_sGpntFieldY, oUsingProperties))==-1)
					oUsingProperties.Add(new cProperty(m_sGpntFieldY, ePropertyTypes.Double, tCurrentPoint.y));
				else ((cProperty)oUsingProperties[iPropIndex]).Value = tCurrentPoint.y;
			}
			if(m_sGpntFieldZ!=null && m_sGpntFieldZ.Length>0)
			{
				if((iPropIndex=cProperty.IndexOfProperty(m_sGpntFieldZ, oUsingProperties))==-1)
					oUsingProperties.Add(new cProperty(m_sGpntFieldZ, ePropertyTypes.Double, tCurrentPoint.z));
				else ((cProperty)oUsingProperties[iPropIndex]).Value = tCurrentPoint.z;
			}

			string sMessageText;
			// Unlike append, this passes false and no key property object, and it leaves the id
			// map and count unchanged.
			if(IGisRecordset.UpdateDbProperties(oUsingProperties, oElement.GetExtent(), m_oDbConnection, null, 
				false, m_sDbmsFeature, m_sFdObjIDName, null, out sMessageText))
			{
				WriteElementHeader(m_oDbConnection, null, oElement.GetExtent());
				return iResult;
			}
			else
			{
				NotifyErrorElement(oElement, sMessageText);
				return -1;
			}
		}

		#region spatial sql resolver
		public override bool CanResolveSpatialSQLs()
		{
			return true;
		}

		internal override string GetResolvingSpatialSQL(cExtent oExtent)
		{
			// Each bound is widened by 0.005 and then rounded to two decimals, so rounding never
			// shrinks the box. Example: xLow 10.123 gives "10.12" and xHigh 10.123 gives "10.13".
			// Z is not filtered.
			return string.Format("SELECT * FROM [{0}] WHERE ({1}>={3} AND {1}<={5} AND {2}>={4} AND {2}<={6});", 
				m_sDbmsFeature, m_sGpntFieldX, m_sGpntFieldY,
				(oExtent.xLow-0.005).ToString("##0.00", ClassHelper.EngCultureInfo),
				(oExtent.yLow-0.005).ToString("##0.00", ClassHelper.EngCultureInfo),
				(oExtent.xHigh+0.005).ToString("##0.00", ClassHelper.EngCultureInfo),
				(oExtent.yHigh+0.005).ToString("##0.00", ClassHelper.EngCultureInfo));
		}
		#endregion

		#region feature id
		/// <summary>
		/// write untransformed point coordinates back into coordinate properties
		/// </summary>
		/// <param name="oElement"></param>
		/// <param name="oOwnerFile"></param>
		internal override void PrepareFeatureID(cElement oElement, cGisFile oOwnerFile)
		{
			// The coordinate properties are set from the element's first point mapped back through
			// the owner's ResetTransform, so the stored columns hold the owner's untransformed
			// coordinates.
			base.PrepareFeatureID(oElement, oOwnerFile);
			if(oElement.pProperties!=null && oElement.Geometry.pPoints!=null && oOwnerFile!=null)
			{
				int iPropIndex;
				tPoint3D tOwnerPoint = (tPoint3D)oOwnerFile.ResetTransform(oElement.Geometry.pPoints[0]);
				if((iPropIndex=oElement.IndexOfProperty(m_sGpntFieldX))!=-1)
					oElement.pProperties[iPropIndex].Value = tOwnerPoint.x;
				if((iPropIndex=oElement.IndexOfProperty(m_sGpntFieldY))!=-1)
					oElement.pProperties[iPropIndex].Value = tOwnerPoint.y;
				if((iPropIndex=oElement.IndexOfProperty(m_sGpntFieldZ))!=-1)
					oElement.pProperties[iPropIndex].Value = tOwnerPoint.z;
			}
		}
		#endregion

		#region file header for current database file
		/// <summary>
		/// nullify for feature class
		/// </summary>
		/// <param name="oDbConnection"></param>
		/// <param name="oDbTransaction"></param>
		/// <param name="oExtent"></param>
		protected override void WriteElementHeader(IDbConnection oDbConnection, IDbTransaction oDbTransaction, cExtent oExtent)
		{
			// The extent is held in memory only. With no records it is replaced, so a dummy or
			// stale extent does not count; afterwards it is enlarged.
			if(m_iRecordCount==0)
				m_oExtent.Copy(oExtent);
			else m_oExtent.Add(oExtent);
		}
		#endregion

		#region feature actions
		/// <summary>
		/// child class must overwrite this!
		/// create table for seed element
		/// if element type is unknow (due to no recordset is open), use default file fields definition
		/// </summary>
		/// <param name="oDbConnection"></param>
		/// <param name="sSourceName"></param>
		/// <param name="sDbmsFeature"></param>
		/// <param name="oSeedRecordset"></param>
		/// <returns></returns>
		protected override bool PrepareFeatureDef(IDbConnection oDbConnection, string sSourceName, string sDbmsFeature, IGisRecordset oSeedRecordset)
		{
			// The new table's fields are the seed's fields plus any missing coordinate columns,
			// with the key field placed first.
			cFieldsDef oAFDefs = PrepareTableDef(oSeedRecordset);
			return IGisRecordset.CreateTable(oAFDefs, oDbConnection, null, sDbmsFeature, m_sFdObjIDName, false, true, m_sFdObjIDName);
		}
		
		/// <summary>
		/// child class must overwrite this!
		/// this function is called before mAppendElement() call, so in this case, we just drop table for feature class
		/// </summary>
		/// <returns></returns>
		internal override bool DeleteFeatureDef()
		{
			if(m_oDbConnection==null) return false;
			//
			ReleaseCurrentFpos();
			IDbCommand oAdoCommand = m_oDbConnection.CreateCommand();
			oAdoCommand.CommandType = CommandType.Text;
			oAdoCommand.CommandText = string.Format("DROP TABLE [{0}];", m_sDbmsFeature);
			// A failed drop is shown in a message box, yet true is still returned. Only a missing
			// connection gives false.
			try { oAdoCommand.ExecuteNonQuery(); }
			catch(Exception ex)
			{
				string sMessageText = string.Format(ResourceHelper.GetString("Versioning.PromptDropTableError"), m_sDbmsFeature, ex.Message);
				MessageBox.Show(sMessageText, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			oAdoCommand.Dispose(); 
			return true;
		}
		#endregion

		#region read/write elements
		/// <summary>
		/// overwrite base class member
		/// </summary>
		/// <param name="oSeedRecordset"></param>
		/// <returns></returns>
		protected override cFieldsDef PrepareTableDef(IGisRecordset oSeedRecordset)
		{
			// Copies the seed's field list, so adding or moving fields leaves the seed untouched.
			cFieldsDef oFdDefs = new cFieldsDef(oSeedRecordset.GetTableDef());
			if(m_sGpntFieldX!=null && m_sGpntFieldX.Length>0 && oFdDefs[m_sGpntFieldX]==null)
				oFdDefs.Add(new cFieldDef(m_sGpntFieldX, ePropertyTypes.Double));
			if(m_sGpntFieldY!=null && m_sGpntFieldY.Length>0 && oFdDefs[m_sGpntFieldY]==null)
				oFdDefs.Add(new cFieldDef(m_sGpntFieldY, ePropertyTypes.Double));
			if(m_sGpntFieldZ!=null && m_sGpntFieldZ.Length>0 && oFdDefs[m_sGpntFieldZ]==null)
				oFdDefs.Add(new cFieldDef(m_sGpntFieldZ, ePropertyTypes.Double));
			//
			cFieldDef oKeyDefs;
			// An existing "mslink" field, or else "ObjectID", is moved to the front and becomes
			// the key field. Otherwise a new Integer ObjectID column is put first, and
			// m_sFdObjIDName keeps its current value.
			if((oKeyDefs = oFdDefs["mslink"])!=null || (oKeyDefs = oFdDefs["ObjectID"])!=null)
			{
				oFdDefs.Remove(oKeyDefs);
				oFdDefs.Insert(0, oKeyDefs);
				//
				m_sFdObjIDName = oKeyDefs.Name;
			}
			else
			{ // ensure only if we open point feature class, but we do not have "MsLink" or "ObjectID" field
				oFdDefs.Insert(0, new cFieldDef("ObjectID", ePropertyTypes.Integer));
			}
			return oFdDefs;
		}
		#endregion

		#region helper for feature file source manage
		public override void GetDatabaseName(string sSourceName, 
			ref string sDbmsConnection, ref string sDbmsDatabase, ref string sDbmsInitialCatalog, ref string sDbmsFeature)
		{
			// A .tcpnt path is replaced by the first line of that file, which must hold the source
			// string.
			if(System.IO.Path.HasExtension(sSourceName) && string.Compare(System.IO.Path.GetExtension(sSourceName), ".tcpnt", true)==0 && System.IO.File.Exists(sSourceName))
			{ // *.tcpnt file name is page, then looking for the first line which contain DB4 connection string
				System.IO.TextReader oReader = new System.IO.StreamReader(sSourceName);
				sSourceName = oReader.ReadLine();
				oReader.Close();
			}
			// Pairs that do not split on '=' into exactly two parts are dropped, so a value that
			// itself contains '=' is lost.
			string[] aSplitStrs = sSourceName.Split(';');
			for(int i=0, j=aSplitStrs.GetLength(0); i<j; i++)
			{
				string[] aSplitWords = aSplitStrs[i].Split('=');
				if(aSplitWords.GetLength(0)==2)
				{
					if(string.Compare(aSplitWords[0], "GpntFeature", true)==0)
						sDbmsFeature = aSplitWords[1];
					else if(string.Compare(aSplitWords[0], "KeyField", true)==0)
						m_sFdObjIDName = aSplitWords[1];
					else if(string.Compare(aSplitWords[0], "FieldX", true)==0)
						m_sGpntFieldX = aSplitWords[1];
					else if(string.Compare(aSplitWords[0], "FieldY", true)==0)
						m_sGpntFieldY = aSplitWords[1];
					else if(string.Compare(aSplitWords[0], "FieldZ", true)==0)
						m_sGpntFieldZ = aSplitWords[1];
					else
					{
						// Keys not used by this class are passed on into the connection string,
						// and Data Source and Initial Catalog are also copied out. Example:
						// "PROVIDER=X;DATA SOURCE=c:\a.mdb;GpntFeature=Wells;FieldX=E;" yields
						// connection "PROVIDER=X;DATA SOURCE=c:\a.mdb;", feature Wells and X
						// column E.
						if(string.Compare(aSplitWords[0], "Initial Catalog", true)==0)
							sDbmsInitialCatalog = aSplitWords[1];
						else if(string.Compare(aSplitWords[0], "Data Source", true)==0)
							sDbmsDatabase = aSplitWords[1];
						// The connection text is appended, so the caller's sDbmsConnection must
						// start empty to avoid keeping earlier content.
						sDbmsConnection += aSplitStrs[i] + ";";
					}
				}
			}
		}

		internal static string GetFeatureConnectionName(string sDatabaseName, string sFeatureClass, cFieldsDef oUseTableDef)
		{
			string sKeyField = string.Empty;
			string sFieldX = string.Empty;
			string sFieldY = string.Empty;
			string sFieldZ = string.Empty;
			// This Jet connection string is used only when the dialog has to read the columns from
			// the database itself.
			string sDbConnection = string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};", sDatabaseName);
			cGpntFieldsDlg FieldsDlg = oUseTableDef!=null ? new cGpntFieldsDlg(oUseTableDef) : new cGpntFieldsDlg(sDbConnection, sFeatureClass);
			if(FieldsDlg.ShowDialog()==DialogResult.OK)
			{
				sKeyField = FieldsDlg.SelectedKeyField();
				sFieldX = FieldsDlg.SelectedFieldX();
				sFieldY = FieldsDlg.SelectedFieldY();
				sFieldZ = FieldsDlg.SelectedFieldZ();
				return GetFeatureConnectionName(sDatabaseName, sFeatureClass, sKeyField, sFieldX, sFieldY, sFieldZ);
			}
			// A cancelled dialog returns an empty string, which callers can treat as no selection.
			return string.Empty;
		}

		public static string GetFeatureConnectionName(string sDatabaseName, string sFeatureClass)
		{
			return GetFeatureConnectionName(sDatabaseName, sFeatureClass, null);
		}

		public static string GetFeatureConnectionName(string sDatabaseName, string sFeatureClass, string sKeyField, string sFieldX, string sFieldY, string sFieldZ)
		{
			// Same layout as GetSourceName with the Jet provider fixed. sFieldZ must be non-null,
			// and an empty value omits the FieldZ pair.
			if(sFieldZ.Length>0)
				return string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};GpntFeature={1};KeyField={2};FieldX={3};FieldY={4};FieldZ={5};", sDatabaseName, sFeatureClass, sKeyField, sFieldX, sFieldY, sFieldZ);
			return string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};GpntFeature={1};KeyField={2};FieldX={3};FieldY={4};", sDatabaseName, sFeatureClass, sKeyField, sFieldX, sFieldY);
		}
		#endregion
	}
}
