/*
 * Describes how graphic elements link to rows of an external table, using a lookup database
 * (LkDatabase) and an extent database (IxDatabase) that share TableName, and stores that link as
 * five XML attributes. PrepareLkConnections is the central gate that most data methods call first.
 * It opens the connections lazily, reads the lookup table's schema, and either buffers the whole
 * table in memory or prepares a parameterized single-row command. LoadLkElementProps appends the
 * looked-up columns to an element's properties. SearchLkMslinks and SearchLkRange turn a SQL
 * filter into key values and then into a bounding extent, which EvalIxSQL uses to search a
 * graphics file. Dispose drops every cached connection, table and command, and the Assign methods
 * call it so the next access reopens with the new names.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using LORVETEC.Catalog.GeoSQL;
using LORVETEC.Data;

///////////////////////////////////////////////////////////////////////

namespace LORVETEC.Graphics.GeomEngine
{
	public class cRelGeoDBInfo : IDisposable
	{
		#region Public Fields

		/// <summary>
		/// Database name passed to AdoHelper.OpenConnection for attribute lookups; null or empty
		/// means no lookup connection is opened.
		/// </summary>
		public string LkDatabase;
		/// <summary>
		/// Database holding TableName with xlow, ylow, xhigh, yhigh columns, read by SearchLkRange
		/// to build extents.
		/// </summary>
		public string IxDatabase;
		public string TableName;
		/// <summary>
		/// Key column of TableName; its values are matched against the element property named by
		/// AttrbName.
		/// </summary>
		public string FieldName;
		/// <summary>
		/// Element property whose value is the lookup key; the column with this name is removed
		/// from the appended field list.
		/// </summary>
		public string AttrbName;

		#endregion

		#region Private Fields

		/// <summary>
		/// Opened lazily by PrepareLkConnections and closed in Dispose.
		/// </summary>
		private IDbConnection m_oLkConnection;
		private IDbCommand m_oLkCommand;
		/// <summary>
		/// In-memory copy of the whole lookup table with FieldName as primary key, filled only when
		/// the row count is between 1 and CNS_MAX_ROWBUFFER.
		/// </summary>
		private DataTable m_oLkDbTable;
		private IDbConnection m_oIxConnection;
		/// <summary>
		/// Lookup table schema without the AttrbName column; these are the fields appended to
		/// elements.
		/// </summary>
		private cFieldsDef m_oLkFields;
		/// <summary>
		/// Counts failed connection opens; once it exceeds 1, PrepareLkConnections stops trying,
		/// and Dispose does not reset it.
		/// </summary>
		private int m_iNumTryes;
		/// <summary>
		/// -2 means not searched yet and -1 means the element lacks AttrbName; the index found on
		/// the first element is reused for every later element.
		/// </summary>
		private int m_iLkAttrb = -2;
		protected short m_iLkDbKey = -2;
		/// <summary>
		/// -9999 marks that no identity has been cached yet.
		/// </summary>
		private int m_iLastLkIdentity = -9999;

		#endregion

		#region Public Constructors

		public cRelGeoDBInfo()
      {}

      public cRelGeoDBInfo(XmlTextReader oXreader)
      { Serialize(oXreader); }

      public cRelGeoDBInfo(XPathNavigator oXreader)
      { Serialize(oXreader); }

      /// <summary>
      /// A null source leaves all five names as empty strings instead of null.
      /// </summary>
      public cRelGeoDBInfo(cRelGeoDBInfo oSrcRelInfo)
      {
        if(oSrcRelInfo == null)
          LkDatabase = IxDatabase = TableName = FieldName = AttrbName = string.Empty;
        else
          Copy(oSrcRelInfo);
      }

      /// <summary>
      /// Releases connections if the object is collected without an explicit Dispose call.
      /// </summary>
      ~cRelGeoDBInfo()
      { Dispose(); }

		#endregion

		#region Public Methods

		/// <summary>
		/// Each resource is released in its own try block with the exception swallowed, so one
		/// failing release does not stop the others; the nulled fields make the next
		/// PrepareLkConnections call reopen everything.
		/// </summary>
		public void Dispose()
		{
			if(m_oLkCommand != null)
			{
				try
				{
          m_oLkCommand.Dispose();
					m_oLkCommand = null;
				}
				catch {}
			}
      if(m_oLkDbTable != null)
      {
        try
        {
          m_oLkDbTable.Dispose();
          m_oLkDbTable = null;
        }
        catch {}
      }
      if(m_oLkConnection != null)
				{
					try
					{
						// Close comes before Dispose for each connection.
						m_oLkConnection.Close();
						m_oLkConnection.Dispose();
					}
					catch {}
				}
				if(m_oIxConnection != null)
				{
					try
					{
						m_oIxConnection.Close();
						m_oIxConnection.Dispose();
					}
					catch {}
				}
			if(m_oLkFields != null)
				m_oLkFields.Clear();
			m_oLkConnection = null;
			m_oIxConnection = null;
			m_oLkFields = null;
		}

		/// <summary>
		/// Copies only the five names, turning null into empty; connections, caches and counters
		/// are not copied.
		/// </summary>
		public void Copy(cRelGeoDBInfo oSrcRelInfo)
		{
			LkDatabase = oSrcRelInfo.LkDatabase;
			IxDatabase = oSrcRelInfo.IxDatabase;
			TableName = oSrcRelInfo.TableName;
			FieldName = oSrcRelInfo.FieldName;
			AttrbName = oSrcRelInfo.AttrbName;

			if(LkDatabase == null)
				LkDatabase = string.Empty;
			if(IxDatabase == null)
				IxDatabase = string.Empty;
			if(TableName == null)
				TableName = string.Empty;
			if(FieldName == null)
				FieldName = string.Empty;
			if(AttrbName == null)
				AttrbName = string.Empty;
		}

    #region Serialize Members

    /// <summary>
    /// Writes the five attributes on the writer's current element, with null written as an empty
    /// string; both readers turn empty back into null.
    /// </summary>
    public virtual void Serialize(XmlTextWriter oXwriter)
    {
      oXwriter.WriteAttributeString("RelLkDatabase", LkDatabase != null ? LkDatabase : string.Empty);
      oXwriter.WriteAttributeString("RelIxDatabase", IxDatabase != null ? IxDatabase : string.Empty);
      oXwriter.WriteAttributeString("RelTableName", TableName != null ? TableName : string.Empty);
      oXwriter.WriteAttributeString("RelFieldName", FieldName != null ? FieldName : string.Empty);
      oXwriter.WriteAttributeString("RelAttrbName", AttrbName != null ? AttrbName : string.Empty);
    }

    /// <summary>
    /// XPathNavigator.GetAttribute returns an empty string for a missing attribute, and each empty
    /// value is then stored as null so IsEmpty and PrepareLkConnections treat it as unset.
    /// </summary>
    public virtual void Serialize(XPathNavigator oXreader)
    {
      LkDatabase = oXreader.GetAttribute("RelLkDatabase", string.Empty);
      IxDatabase = oXreader.GetAttribute("RelIxDatabase", string.Empty);
      TableName = oXreader.GetAttribute("RelTableName", string.Empty);
      FieldName = oXreader.GetAttribute("RelFieldName", string.Empty);
      AttrbName = oXreader.GetAttribute("RelAttrbName", string.Empty);

      if(LkDatabase.Length <= 0)
        LkDatabase = null;
      if(IxDatabase.Length <= 0)
        IxDatabase = null;
      if(TableName.Length <= 0)
        TableName = null;
      if(FieldName.Length <= 0)
        FieldName = null;
      if(AttrbName.Length <= 0)
        AttrbName = null;
    }

    /// <summary>
    /// Reads the attributes of the reader's current element and maps empty values to null, like the
    /// navigator overload.
    /// </summary>
    public virtual void Serialize(XmlTextReader oXreader)
    {
      LkDatabase = oXreader.GetAttribute("RelLkDatabase");
      IxDatabase = oXreader.GetAttribute("RelIxDatabase");
      TableName = oXreader.GetAttribute("RelTableName");
      FieldName = oXreader.GetAttribute("RelFieldName");
      AttrbName = oXreader.GetAttribute("RelAttrbName");

      if(LkDatabase.Length <= 0)
				LkDatabase = null;
      if(IxDatabase.Length <= 0)
				IxDatabase = null;
      if(TableName.Length <= 0)
				TableName = null;
      if(FieldName.Length <= 0)
				FieldName = null;
      if(AttrbName.Length <= 0)
				AttrbName = null;
    }

    #endregion      
      
    #region Equals Operators

    /// <summary>
    /// Compares all five names case-insensitively with null treated as empty, so "Parcels" equals
    /// "PARCELS" and null equals "".
    /// </summary>
    public override bool Equals(object Object)
		{
			if(!ClassHelper.IsDerivedOfType(Object, typeof(cRelGeoDBInfo)))
				return false;
			

			cRelGeoDBInfo oRelInfo = (cRelGeoDBInfo)Object;
			string sComparerOne = LkDatabase;
			string sComparerTwo = oRelInfo.LkDatabase;
			if(sComparerOne == null)
				sComparerOne = string.Empty;
			if(sComparerTwo == null)
				sComparerTwo = string.Empty;
			if(string.Compare(sComparerOne, sComparerTwo, true) != 0)
				return false;
			
			sComparerOne = IxDatabase;
			sComparerTwo = oRelInfo.IxDatabase;
			if(sComparerOne == null)
				sComparerOne = string.Empty;
			if(sComparerTwo == null)
				sComparerTwo = string.Empty;
			if(string.Compare(sComparerOne, sComparerTwo, true) != 0)
				return false;
			
			sComparerOne = TableName;
			sComparerTwo = oRelInfo.TableName;
			if(sComparerOne == null)
				sComparerOne = string.Empty;
			if(sComparerTwo == null)
				sComparerTwo = string.Empty;
			if(string.Compare(sComparerOne, sComparerTwo, true) != 0)
				return false;
			
			sComparerOne = FieldName;
			sComparerTwo = oRelInfo.FieldName;
			if(sComparerOne == null)
				sComparerOne = string.Empty;
			if(sComparerTwo == null)
				sComparerTwo = string.Empty;
			if(string.Compare(sComparerOne, sComparerTwo, true) != 0)
				return false;

			sComparerOne = AttrbName;
			sComparerTwo = oRelInfo.AttrbName;
			if(sComparerOne == null)
				sComparerOne = string.Empty;
			if(sComparerTwo == null)
				sComparerTwo = string.Empty;
			if(string.Compare(sComparerOne, sComparerTwo, true) != 0)
				return false;

			return true;
		}

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

		#endregion

		/// <summary>
		/// Empty when both databases are unset, or when any one of TableName, FieldName or
		/// AttrbName is unset; for example, LkDatabase set with TableName "" is still empty.
		/// </summary>
		public bool IsEmpty()
		{
			if((LkDatabase == null || LkDatabase.Length <= 0) &&
				(IxDatabase == null || IxDatabase.Length <= 0) )
				return true;

			if(
				(TableName == null || TableName.Length <= 0) ||
				(FieldName == null || FieldName.Length <= 0) ||
				(AttrbName == null || AttrbName.Length <= 0) )
				return true;

			return false;
		}

		#region AssignRelationship

		/// <summary>
		/// Resolves LkDatabase to a file name through cGmdbFileIO without opening it; returns false
		/// when no file name results. A missing file ending in .mdb is created from the embedded
		/// MdbTemplate.mdb resource, and other extensions pass without any check.
		/// </summary>
		internal static bool CreateLkConnection(cRelGeoDBInfo oRelInfo)
		{
			string sDatabaseType = string.Empty;
			string sDatabaseFilename = string.Empty;
			string sDatabaseTable = string.Empty;
			string sDatabasePath = string.Empty;

			cGmdbFileIO oGmdbFileIO = new cGmdbFileIO();
			oGmdbFileIO.GetDatabaseName(oRelInfo.LkDatabase, ref sDatabaseType, ref sDatabaseFilename, ref sDatabaseTable, ref sDatabasePath);
			oGmdbFileIO = null;

			if(sDatabaseFilename == null || sDatabaseFilename.Length <= 0)
				return false;

			if(Path.HasExtension(sDatabaseFilename) && Path.GetExtension(sDatabaseFilename).ToLower() == ".mdb" )
			{
				if(!File.Exists(sDatabaseFilename))
				{
          ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
          if(!ResourceHelper.SaveFile("MdbTemplate.mdb", sDatabaseFilename))
            return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Dispose runs first so the connection, buffer and command built from the old names are
		/// dropped. LkDatabase is always replaced, even with null, while the other three names
		/// change only when a non-empty value is given.
		/// </summary>
		public void AssignLkInfo(string sLkDatabase, string sTableName, string sFieldName, string sAttrbName)
		{
			Dispose();

			LkDatabase = sLkDatabase;
			if(sTableName != null && sTableName.Length > 0)
				TableName = sTableName;
			if(sFieldName != null && sFieldName.Length > 0)
				FieldName = sFieldName;
			if(sAttrbName != null && sAttrbName.Length > 0)
				AttrbName = sAttrbName;
		}

		/// <summary>
		/// Same as AssignLkInfo but sets the extent database.
		/// </summary>
		public void AssignIxInfo(string sIxDatabase, string sTableName, string sFieldName, string sAttrbName)
		{
			Dispose();

			IxDatabase = sIxDatabase;
			if(sTableName != null && sTableName.Length > 0)
				TableName = sTableName;
			if(sFieldName != null && sFieldName.Length > 0)
				FieldName = sFieldName;
			if(sAttrbName != null && sAttrbName.Length > 0)
				AttrbName = sAttrbName;
		}
      
    #endregion

    #region cRelGisElCollection members

    #region Lk Routines
    
    /// <summary>
    /// Returns true as soon as either connection exists, so once only the Ix connection is open the
    /// Lk side is not attempted again. A non-null oNewLkTableDef allows the lookup table to be
    /// created when it is missing.
    /// </summary>
    private bool PrepareLkConnections(cFieldsDef oNewLkTableDef)
		{
			if(m_iNumTryes > 1)
				return false;
			
			if(m_oLkConnection != null || m_oIxConnection != null)
				return true;

			// All three names are required before any connection is opened.
			if(TableName == null || TableName.Length <= 0 ||
				FieldName == null || FieldName.Length <= 0 ||
				AttrbName == null || AttrbName.Length <= 0 )
				return false;

			if(m_oLkConnection == null && LkDatabase != null && LkDatabase.Length > 0)
			{
				
				try
				{
					//-1) Check if the DB Exists and create it if it doesn't
					m_oLkConnection = AdoHelper.OpenConnection(LkDatabase);
					if(oNewLkTableDef != null && !AdoHelper.HasTableName(m_oLkConnection, TableName))
						if(!IGisRecordset.CreateTable(oNewLkTableDef, m_oLkConnection, null, TableName, FieldName, false, true, FieldName) )
							return false;
					
					//-2) Take the Locale Fields definition and delete the relation attribute
					IDataReader oIdataReader = AdoHelper.GetSchemaTable(m_oLkConnection, TableName);
					m_oLkFields = new cFieldsDef(oIdataReader); //-- Need to free it in the Dispose() Routine
					// Taken before the attribute column is removed; its type sets the @id
					// parameter type further down.
					cFieldDef oLogicFdId = m_oLkFields[FieldName];
					oIdataReader.Close();
					oIdataReader.Dispose();
					// Walks backwards so RemoveAt does not shift indexes not yet visited; every
					// remaining field is flagged IsGeoDB.
					for(int iIndx = m_oLkFields.Count-1; iIndx >= 0; iIndx--)
						if(string.Compare(m_oLkFields[iIndx].Name, AttrbName, true) == 0)
							m_oLkFields.RemoveAt(iIndx);
						else
							m_oLkFields[iIndx].IsGeoDB = true;
					
          //-- Loading all the rows in a DateTable
          int iRowCount = 0;
					// The format uses only placeholder {1}, so the query counts rows of TableName
					// and the FieldName argument is unused.
					IDataReader oIdataReader2 = AdoHelper.OpenRecordset(m_oLkConnection, string.Format("SELECT COUNT(1) FROM [{1}];", FieldName, TableName)); //-- Just work with MSJet Provider
					while(oIdataReader2.Read())
						iRowCount = ClassHelper.ToInt32(oIdataReader2.GetValue(0));
					oIdataReader2.Close();
					oIdataReader2.Dispose();
          // Decides between buffering and per-key queries: 1000 rows are loaded into memory, while
          // 40000 rows or 0 rows leave m_oLkDbTable null and the prepared command is used instead.
          if(m_oLkDbTable == null && iRowCount > 0 && iRowCount <= cRelGeoDBInfo.CNS_MAX_ROWBUFFER &&  cRelGeoDBInfo.CNS_MAX_ROWBUFFER > 0)
          {
            try
            {
              IDbCommand oIdbCommand = m_oLkConnection.CreateCommand(); 
              oIdbCommand.CommandText = string.Format("SELECT * FROM [{0}];", TableName);
              IDataReader oIdataReader3 = oIdbCommand.ExecuteReader();
              DataSet oDataSet = new DataSet();
              oDataSet.Load(oIdataReader3, LoadOption.OverwriteChanges, new string[] { TableName } );
              m_oLkDbTable = oDataSet.Tables[0];
              // The primary key on FieldName requires unique key values; any failure here drops
              // the buffer back to null.
              m_oLkDbTable.PrimaryKey = new DataColumn[] { m_oLkDbTable.Columns[FieldName] };
              oIdataReader3.Close();
              oIdataReader3.Dispose();

              oIdbCommand.Dispose();
            }
            catch 
            { m_oLkDbTable = null; }
          }

					//-3) Locate the return Row for faster searchs
          if(m_oLkDbTable == null && m_oLkCommand == null)
          {
            m_oLkCommand = m_oLkConnection.CreateCommand();
            // The key placeholder is typed from the key field definition read before the attribute
            // column was removed.
            m_oLkCommand.CommandText = string.Format("SELECT * FROM [{0}] WHERE {1} = @id;", TableName, FieldName);                    
            IDataParameter oIdataParameter = AdoHelper.CreateParameter(m_oLkCommand, "id", cFieldDef.GetObjectType(oLogicFdId.Type));
            oIdataParameter.SourceColumn = FieldName;
            m_oLkCommand.Parameters.Add(oIdataParameter);

            //-- I'll prepare for a more fast compilation 
            m_oLkCommand.Prepare();
          }
        }
				catch(Exception oErr)
				{
					// A message box is shown only in an interactive session; every failure counts
					// toward the two-failure limit checked at the top.
					if(Environment.UserInteractive)
						MessageBox.Show(oErr.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); //-- Used when Development is executed go GUI
                    m_iNumTryes++;
				}
			}
			
			// The extent connection is opened independently of the lookup connection.
			if(m_oIxConnection == null && IxDatabase != null && IxDatabase.Length > 0)
			{
				try
				{
					m_oIxConnection = AdoHelper.OpenConnection(IxDatabase);
				}
				catch(Exception oErr)
				{
					if(Environment.UserInteractive)
						MessageBox.Show(oErr.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); //-- Used when Development is executed go GUI
                    m_iNumTryes++;
				}
			}
			
      return (m_oLkConnection != null) || (m_oIxConnection != null) ? true : false;
		}
      
    /// <summary>
    /// Returns an empty field list instead of null when nothing could be prepared.
    /// </summary>
    public cFieldsDef GetTableDef()
		{
			if(!PrepareLkConnections(null) || m_oLkFields == null)
				return new cFieldsDef();
			return m_oLkFields;
		}

    /// <summary>
    /// With bOnlyFlushed false, the first call queries and caches the value, and later calls
    /// increment it without a query; for example, a database result of 41 is returned, then 42,
    /// then 43. With bOnlyFlushed true it always queries and leaves the cache unchanged. Returns 0
    /// when preparation fails.
    /// </summary>
    public int GetLastIdentity(bool bOnlyFlushed)
    {
      if(!bOnlyFlushed)
        if(m_iLastLkIdentity != -9999)
          return ++m_iLastLkIdentity;

      if(PrepareLkConnections(null))
      {
        IDbCommand oIdbCommand = m_oLkConnection.CreateCommand();

        oIdbCommand.CommandType = CommandType.Text;
        int iLastIdentity = AdoHelper.GetLastIdentity(m_oLkConnection, oIdbCommand, TableName, FieldName);

        oIdbCommand.Dispose();                         
        if(!bOnlyFlushed)
          m_iLastLkIdentity = iLastIdentity;
        return iLastIdentity;
      }
      return 0;
    }

    /// <summary>
    /// Parses the filter with GeoSQLHandler and rebuilds only its first definition against the
    /// lookup table's field names; returns empty when preparation fails or nothing was parsed.
    /// </summary>
    private string GetLkSQLWhere(string sSQLWhere)
		{
			 if(!PrepareLkConnections(null))
				 return string.Empty;
			
			 GeoSQLHandler oGeoSQLHandler = GeoSQLHandler.ResolveSQLWhere(sSQLWhere);
			 if(oGeoSQLHandler.SQLDefs.Count > 0)
			 {
				 string[] oListFields = AdoHelper.GetFieldNames(m_oLkConnection, TableName);
				 return oGeoSQLHandler[0].GetSinglestWhere(oListFields, null);
			 }
			 return string.Empty;
		}

		public bool LoadLkElementProps(cElement oElement)
		{
			if(oElement.pProperties == null)
				return false;
			if(!PrepareLkConnections(null) || m_oLkConnection == null)
				return false;

			try
			{
				int iLkProps = m_oLkFields.Count;
				if(iLkProps == 0)
					return false;

				// The index is found once and shared with DeleteLkElementProps.
				if(m_iLkAttrb == -2) //--first time here, then search
					m_iLkAttrb = oElement.IndexOfProperty(AttrbName);

				if(m_iLkAttrb == -1)
					return false;
					
				cProperty oPropAttrb = oElement.pProperties[m_iLkAttrb];
				if(oPropAttrb.Value == null)
					return false;

				IDataReader oIdataReader = null;
        if(m_oLkDbTable != null)
        {
          string sLkKey = oPropAttrb.Value.ToString();
          // String keys are quoted with embedded quotes doubled for the DataTable.Select
          // expression, so O'Neil becomes 'O''Neil'.
          if(m_oLkDbTable.Columns[FieldName].DataType == typeof(string))
            sLkKey = "'" + sLkKey.Replace("'", "''") + "'";
          DataRow[] oRows = m_oLkDbTable.Select(FieldName + " = " + sLkKey);
          // cDataReader wraps the matched rows; no match gives a null reader and leads to the
          // default-value branch.
          oIdataReader = oRows != null && oRows.GetLength(0) > 0 ? new cDataReader(oRows) : null;
        }
        else
        {
          ((IDataParameter)m_oLkCommand.Parameters[0]).Value = oPropAttrb.Value;
          oIdataReader = m_oLkCommand.ExecuteReader(CommandBehavior.SingleRow);
        }
					cProperty oProp;
					object oValue;
          bool bHasData = false;
          int iGroup = 0;
          if(oIdataReader != null)
          { 
            while(oIdataReader.Read())
            {
              // The list is rebuilt from the current properties on each row, so groups added by
              // earlier rows are kept.
              ArrayList oPropListE = new ArrayList(oElement.pProperties);
              bHasData = true;
              // The first row adds its fields as flat properties, while each later row is wrapped
              // in one nested property named group_1, group_2 and so on.
              if(iGroup == 0)
              {
                for(int iIndx = 0; iIndx < iLkProps; iIndx++)
                {
                  oValue = oIdataReader.GetValue(oIdataReader.GetOrdinal(m_oLkFields[iIndx].Name));
                  if(oValue != null)
                  {
                    oProp = cFieldDef.ToPropertyDef(m_oLkFields[iIndx], oValue);
                    oPropListE.Add(oProp);
                  }
                }
              }
              else
              {
                ArrayList oPropListC = new ArrayList(iLkProps);
                for(int iIndx = 0; iIndx < iLkProps; iIndx++)
                {
                  oValue = oIdataReader.GetValue(oIdataReader.GetOrdinal(m_oLkFields[iIndx].Name));
                  if(oValue != null)
                  {
                    oProp = cFieldDef.ToPropertyDef(m_oLkFields[iIndx], oValue);
                    oPropListC.Add(oProp);
                  }
                }
                oProp = new cProperty("group_" + iGroup.ToString(), ePropertyTypes.PropertyP, (cProperty[])oPropListC.ToArray(typeof(cProperty))); 
                oPropListE.Add(oProp);
              }			
              oElement.pProperties = (cProperty[])oPropListE.ToArray(typeof(cProperty));
              iGroup++;
            }
            oIdataReader.Close();
            oIdataReader.Dispose();
          }
          // With no matching row, every lookup field is still appended with its default value, so
          // elements get the same property set whether or not they match.
          if(!bHasData)
          {
            ArrayList oPropListE = new ArrayList(oElement.pProperties);
            for(int iIndx = 0, iMax = m_oLkFields.Count; iIndx < iMax; iIndx++)
            {
              oProp = cFieldDef.ToPropertyDef(m_oLkFields[iIndx]);
              oProp.AssignDefaultValue();
              oPropListE.Add(oProp);
            }
            oElement.pProperties = (cProperty[])oPropListE.ToArray(typeof(cProperty));
          }
					return true;
			}
			catch(Exception oErr)
			{ string sMsg = oErr.Message;  }
			return false;
		}
      
    /// <summary>
    /// Does not call PrepareLkConnections, so it uses the lookup connection only as already opened.
    /// </summary>
    internal bool DeleteLkElementProps(cElement oElement)
		{
			if(m_iLkAttrb == -2) //--first time here, then search
				m_iLkAttrb = oElement.IndexOfProperty(AttrbName);

			if(m_iLkAttrb == -1)
				return false;

			cProperty oPropAttrb = oElement.pProperties[m_iLkAttrb];
			if(oPropAttrb.Value == null)
				return false;

			return IGisRecordset.DeleteDbRecord(m_oLkConnection, TableName, FieldName, oPropAttrb.Value);
    }
      
    /// <summary>
    /// Checks only the two database attributes on the current element, so a caller can decide
    /// whether to construct an instance.
    /// </summary>
    public static bool HasGeoDBPresent(XmlTextReader oXreader)
		{
			string sLkDatabase = oXreader.GetAttribute("RelLkDatabase");
			if(sLkDatabase != null && sLkDatabase.Length > 0)
				return true;
			string sIxDatabase = oXreader.GetAttribute("RelIxDatabase");
			if(sIxDatabase != null && sIxDatabase.Length > 0)
				return true;
			return false;
		}
    
    public static bool HasGeoDBPresent(XPathNavigator oXreader)
    {
      string sLkDatabase = oXreader.GetAttribute("RelLkDatabase", string.Empty);
      if(!string.IsNullOrEmpty(sLkDatabase))
        return true;
      string sIxDatabase = oXreader.GetAttribute("RelIxDatabase", string.Empty);
      if(!string.IsNullOrEmpty(sIxDatabase))
        return true;
      return false;
    }
      
    /// <summary>
    /// Collects the element's lookup properties from the recordset's table definition; if the
    /// lookup connection is closed, those properties serve as the table definition, so the table
    /// can be created before UpdateDbProperties inserts or updates the row.
    /// </summary>
    internal bool UpdateElementProps(cElement oElement, IGisRecordset oRecordset, bool bAddingRecord)
		{
      cProperty[] oLkProps = IGisRecordset.GetElementLkProps(oElement, null, oRecordset.GetTableDef(), AttrbName, FieldName, ref m_iLkDbKey);

      if(m_oLkConnection == null && !PrepareLkConnections(new cFieldsDef(oLkProps)))
        return false;

      string sSqlInsert;
      return IGisRecordset.UpdateDbProperties(oLkProps, oElement.GetExtent(), m_oLkConnection, null, bAddingRecord, TableName, FieldName, null, out sSqlInsert);
    }
		
		internal bool CanResolveLkSQLs()
		{
			PrepareLkConnections(null);
			return (m_oLkConnection != null); 
		}

		/// <summary>
		/// Builds an empty table named __RelQuery whose extended properties describe a Jet linked
		/// table to the lookup table and the join columns; SearchLkMslinks passes it to
		/// ResolveQuerySQL. Returns null without a lookup connection.
		/// </summary>
		internal DataTable GetLkDataTableDef(string sLclTableName)
		{
			if(CanResolveLkSQLs())
			{
				DataTable oLkDataTableDef = new DataTable("__RelQuery");
				oLkDataTableDef.ExtendedProperties.Add("Jet OLEDB:Link Provider String", LkDatabase);
				oLkDataTableDef.ExtendedProperties.Add("Jet OLEDB:Remote Table Name", TableName);
				oLkDataTableDef.ExtendedProperties.Add("Jet OLEDB:Create Link", true);
				oLkDataTableDef.ExtendedProperties.Add("User:Source Table Name", sLclTableName);
				oLkDataTableDef.ExtendedProperties.Add("User:Source Field Name", AttrbName);
				oLkDataTableDef.ExtendedProperties.Add("User:Remote Field Name", FieldName);
				return oLkDataTableDef;
			}

			return null;
		}
		#endregion

		#region Ix Routines

		internal bool CanResolveIxSQLs()
		{
			PrepareLkConnections(null);
			return (m_oIxConnection != null); 
		}

  	public cElements EvalIxSQL(string sSQLWhere, cGisFile oGisFile, Hashtable mConvAttrToFdNames)
		{
			cExtent oSearchChain = SearchLkRange(oGisFile, sSQLWhere);
      // && binds tighter than ||, so a full search runs when the extent is null, or when it is
      // dummy and the file holds at most 50000 elements; a dummy extent with more elements returns
      // an empty result.
      if(oSearchChain == null || oSearchChain.IsDummy() && oGisFile.FeatureCursor.NumElements <= 50000)
        return oGisFile.Search(sSQLWhere, mConvAttrToFdNames);
      if(oSearchChain != null && !oSearchChain.IsDummy())
			{
				// A real extent is transformed by the file before the overlap search.
				oGisFile.ApplyTransform(oSearchChain);
				return oGisFile.Search(oSearchChain, eSearchingModes.Overlaps, sSQLWhere, mConvAttrToFdNames);
			}
			return new cElements();
		}

		public cElements EvalIxSQL(string sSQLWhere, cGisFile oGisFile)
		{ return EvalIxSQL(sSQLWhere, oGisFile, null); }

		public object[] SearchLkMslinks(cGisFile oGisFile, string sSQLWhere)
		{
			// Square brackets become parentheses before the filter is embedded in either query.
			sSQLWhere = sSQLWhere.Replace("[", "(");
			sSQLWhere = sSQLWhere.Replace("]", ")");

			//1) Resolve the sql using native linked tables or external queries
			if(oGisFile.Recordset.CanResolveQuerySQLs())
			{
				IGisRecordset oRecordset = oGisFile.Recordset;
				bool bCallingQuery = false;
				ArrayList oMslinkList = new ArrayList();
				IDbConnection oIDbCon = null;
				IDataReader oIDataReader;
				// When the recordset resolves queries itself, the link definition lets the filter
				// reference the lookup table, and DISTINCT removes repeated keys.
				if(m_oLkConnection != null)
					oIDataReader = oRecordset.ResolveQuerySQL(string.Format("SELECT DISTINCT [{1}].{0} FROM [{1}] WHERE {2}", FieldName, oRecordset.GetTableName(), sSQLWhere), GetLkDataTableDef(oRecordset.GetTableName()), ref bCallingQuery, out oIDbCon);
				else
          {
            oIDataReader = oRecordset.ResolveQuerySQL(string.Format("SELECT DISTINCT {0} FROM [{1}] WHERE {2}", FieldName, oRecordset.GetTableName(), sSQLWhere), null, ref bCallingQuery, out oIDbCon);
          }
          while(oIDataReader.Read())
					oMslinkList.Add(oIDataReader.GetValue(0));
				
				AdoHelper.DisposeConnection(oIDbCon, oIDataReader);
				return (object[])oMslinkList.ToArray(typeof(object));
			}

			//2) Resolve the sql using only a linked database
			//Problem, The LkConnection must be opened to the LkDatabase to resolve
			//the native string set by the user, this will stop the search
			else if(m_oLkConnection != null)
			{
				// Without query support, the filter is rebuilt against the lookup table's columns
				// alone, and the keys returned here are not made distinct.
				string sLkSqlWhere = GetLkSQLWhere(sSQLWhere);
				if(sLkSqlWhere == null || sLkSqlWhere.Length <= 0)
					return null;

				//Search the mslinks in the m_oLkConnection
				ArrayList oLkMslinks = new ArrayList();
				IDataReader oIdaLkReader = AdoHelper.OpenRecordset(m_oLkConnection, string.Format("SELECT {0} FROM [{1}] WHERE {2};", FieldName, TableName, sLkSqlWhere));
				while(oIdaLkReader.Read())
					oLkMslinks.Add(oIdaLkReader.GetValue(0));
				oIdaLkReader.Close();
				oIdaLkReader.Dispose();
				return (object[])oLkMslinks.ToArray(typeof(object));
			}

			return null;	
		}

		/// <summary>
		/// Needs the extent connection and returns null without it. Keys found through the lookup
		/// side are turned into an IN list; otherwise the filter is applied to the extent table
		/// directly and keys are read from its fifth column. Any exception returns null, which
		/// EvalIxSQL treats as a full search.
		/// </summary>
		public cExtent SearchLkRange(cGisFile oGisFile, string sSQLWhere, out object[] pMslinks)
		{
			pMslinks = null;
			if(m_oIxConnection == null)
				return null;

			cExtent oCurrentExtent = new cExtent(true);
			try
			{
				//-1) We gotta search the mslinks through the tables called by sql v101
				string oSqlWhereIx;
				ArrayList oListMslinks;
        if(m_oLkConnection != null || oGisFile.Recordset.CanResolveQuerySQLs())
				{
					pMslinks = SearchLkMslinks(oGisFile, sSQLWhere);
					// No matching keys gives a fresh cExtent(true) rather than null.
					if(pMslinks == null || pMslinks.GetLength(0) <= 0)
						return new cExtent(true);
                  
					cFieldDef oLclFieldDef = oGisFile.Recordset.GetTableDef()[FieldName];
					if(oLclFieldDef == null)
						return new cExtent(true);

					StringBuilder oStrBuilder = new StringBuilder();
					oStrBuilder.Append(string.Format("{0} In (", FieldName));
					// String keys are trimmed, quoted and escaped: keys A and B'C give "In
					// ('A','B''C');", while numeric 7 and 12 give "In (7,12);".
					if(oLclFieldDef.Type == ePropertyTypes.String)
					{
                        for (int i = 0, iMax = pMslinks.GetLength(0); i < iMax; i++)
						{
							if(i > 0)
								oStrBuilder.Append(",");
							oStrBuilder.Append("'" + pMslinks[i].ToString().Trim().Replace("'", "''") + "'");
						}
					}
					else
					{
                        for (int i = 0, iMax = pMslinks.GetLength(0); i < iMax; i++)
						{
							if(i > 0)
								oStrBuilder.Append(",");
							oStrBuilder.Append(pMslinks[i].ToString()); 
						}
					}
					oStrBuilder.Append(");");
					
					oSqlWhereIx = oStrBuilder.ToString();
					oListMslinks = null;
				}
				else
				{
					oSqlWhereIx = sSQLWhere;
					oListMslinks = new ArrayList();
				}

				//2) Search the extent through the result from search of mslinks
                IDataReader oIdaIxReader = AdoHelper.OpenRecordset(m_oIxConnection, string.Format("SELECT xlow, ylow, xhigh, yhigh, {2} FROM [{0}] WHERE {1}", TableName, oSqlWhereIx, FieldName));

                while (oIdaIxReader.Read())
				{
					// Each row's box is merged into the running extent.
					oCurrentExtent.Add(oIdaIxReader.GetDouble(0), 
						oIdaIxReader.GetDouble(1), 
						oIdaIxReader.GetDouble(2),
						oIdaIxReader.GetDouble(3));

					if(oListMslinks != null)
						oListMslinks.Add(oIdaIxReader.GetValue(4));
				}
				oIdaIxReader.Close();
				oIdaIxReader.Dispose();

				if(oListMslinks != null)
					pMslinks = (object[])oListMslinks.ToArray(typeof(object));
			}
			catch(Exception oErr)
			{
				string sMsg = oErr.Message;
				oCurrentExtent = null;

			}

			return oCurrentExtent;
		}

		public cExtent SearchLkRange(cGisFile oGisFile, string sSQLdef)
		{
			object[] pMslinks;
			return SearchLkRange(oGisFile, sSQLdef, out pMslinks);
		}
		#endregion

		#endregion
		#endregion

    /// <summary>
    /// Public and writable; a value of 0 or less disables buffering, so every lookup uses the
    /// prepared command.
    /// </summary>
    public static int CNS_MAX_ROWBUFFER = 32768;
	}
}
