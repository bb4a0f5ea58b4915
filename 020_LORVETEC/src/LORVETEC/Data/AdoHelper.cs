/*
 * Opens ADO.NET connections for ODBC, SqlClient and OleDb, choosing the provider from keywords in
 * a connection string, and builds parameters, adapters, readers and schema queries that branch on
 * the connection's runtime type. Overloads that open a connection from a string either close it
 * before returning or hand it back open through an out parameter, for the caller to release, for
 * example with DisposeConnection. When a reader runs on a connection opened inside the class and
 * not handed back, OpenOwnedRecordset uses CommandBehavior.CloseConnection, so closing the reader
 * also closes that connection. The linked-table overload of OpenRecordset rewrites a SELECT into a
 * join against a second data source described by a DataTable's extended properties.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;

namespace LORVETEC.Data
{
	internal class AdoHelper
	{
		/// <summary>
		/// These Type objects are compared by exact equality, both with GetProviderType's result
		/// and with connection.GetType(), so a subclass of one of these connection classes matches
		/// none of them in those checks.
		/// </summary>
		private static System.Type ms_tDsnDbConnectionType = typeof(System.Data.Odbc.OdbcConnection);
		private static System.Type ms_tOleDbConnectionType = typeof(System.Data.OleDb.OleDbConnection);
		private static System.Type ms_tSqlDbConnectionType = typeof(System.Data.SqlClient.SqlConnection);

		#region connections

		/// <summary>
		/// GetProviderType always returns one of the three stored types, so one of the first three
		/// branches is taken. The new connection is opened before it is returned, and a failure in
		/// Open propagates to the caller.
		/// </summary>
		public static IDbConnection OpenConnection(string sConnection)
		{
			IDbConnection pDbConnection = null;

			System.Type eType=GetProviderType(sConnection);

			if(eType == ms_tDsnDbConnectionType)
			{
				pDbConnection = CreateOdbcConnection(sConnection);
			}
			else if(eType == ms_tSqlDbConnectionType)
			{
				pDbConnection = CreateSqlConnection(sConnection);
			}
			else if(eType == ms_tOleDbConnectionType)
			{
				pDbConnection = CreateOleConnection(sConnection);
			}
			else
			{
				return null;
			}

			pDbConnection.Open();
			return pDbConnection;
		}

		/// <summary>
		/// The reader is closed and disposed before the connection so that it is finished before
		/// its connection goes away. A connection is closed only if it is open, and either argument
		/// may be null.
		/// </summary>
		public static void DisposeConnection(IDbConnection oDbConnection, IDataReader oFreader)
		{
			if(oFreader!=null)
			{
				oFreader.Close();
				oFreader.Dispose();
			}

			if(oDbConnection != null)
			{
				if(oDbConnection.State == ConnectionState.Open)
				{
					oDbConnection.Close();
				}
				oDbConnection.Dispose();
			}
		}

		/// <summary>
		/// Releases the transaction (one not committed is rolled back by its Dispose) before the
		/// connection. Either argument may be null.
		/// </summary>
		public static void DisposeConnection(IDbConnection oDbConnection, IDbTransaction oTransaction)
		{
			if(oTransaction != null)
				oTransaction.Dispose();
			// The cast selects the reader overload; a bare null literal would be ambiguous between
			// the two overloads and would not compile.
			DisposeConnection(oDbConnection, (IDataReader)null);
		}

		/// <summary>
		/// Returns an input parameter of the class that matches the command's connection type
		/// exactly, or null when the command has no connection or its type is unknown. Int16, Int32
		/// and Int64 all map to DbType.Int32, and Single and Double map to Double. Only byte arrays
		/// and strings receive iParameterSize, and any other type leaves DbType at the provider
		/// default. No value is assigned here.
		/// </summary>
		public static IDataParameter CreateParameter(IDbCommand oDbCommand, String sName, Type eType, int iParameterSize)
		{
			if (oDbCommand.Connection == null) return null;

			IDataParameter			oParameter = null;
			bool				bIsOleParameter = false;
			bool				bIsSqlParameter = false;
			System.Type eConnectionType = oDbCommand.Connection.GetType();

			if(eConnectionType == ms_tDsnDbConnectionType)
			{
				oParameter = new System.Data.Odbc.OdbcParameter();
			}
			else if(eConnectionType == ms_tSqlDbConnectionType)
			{
				oParameter = new System.Data.SqlClient.SqlParameter();
				bIsSqlParameter = true;
			}
			else if(eConnectionType == ms_tOleDbConnectionType)
			{
				oParameter = new System.Data.OleDb.OleDbParameter();
				bIsOleParameter = true;
			}
			else
			{
				return null;
			}

			oParameter.ParameterName = sName;
			oParameter.Direction = ParameterDirection.Input;

			if(eType == typeof(System.Int16) || eType == typeof(System.Int32) || eType == typeof(System.Int64))
			{
				oParameter.DbType = DbType.Int32;
			}
			else if(eType == typeof(System.Single) || eType == typeof(System.Double))
			{
				oParameter.DbType = DbType.Double;
			}
			else if(eType == typeof(System.Byte[]))
			{
				oParameter.DbType = DbType.Binary;
				// Size is set through the concrete class because IDataParameter has no Size
				// member; the ODBC parameter is given no size.
				if(bIsOleParameter) ((System.Data.OleDb.OleDbParameter)oParameter).Size = iParameterSize;
				if(bIsSqlParameter) ((System.Data.SqlClient.SqlParameter)oParameter).Size= iParameterSize;
			}
			else if(eType == typeof(System.String))
			{
				oParameter.DbType = DbType.String;
				if(bIsOleParameter) ((System.Data.OleDb.OleDbParameter)oParameter).Size = iParameterSize;
				if(bIsSqlParameter) ((System.Data.SqlClient.SqlParameter)oParameter).Size = iParameterSize;
			}

			return oParameter;
		}

		/// <summary>
		/// Strings get a size of 512 and byte arrays get 0 here; every other type ignores the size.
		/// </summary>
		public static IDataParameter CreateParameter(IDbCommand oDbCommand, String sName, Type eType)
		{
			int iParameterSize = 0;
			if(eType == typeof(string))	 iParameterSize = 512;
			return AdoHelper.CreateParameter(oDbCommand, sName, eType, iParameterSize);
		}

		/// <summary>
		/// Opens the connection first if it is closed, then returns the provider's adapter with
		/// sSQLQuery as its select command. For an unrecognized connection type it returns null,
		/// even though the connection may already have been opened.
		/// </summary>
		public static IDataAdapter CreateDataAdapter(IDbConnection oDbConnection, String sSQLQuery)
		{
			if(oDbConnection.State != ConnectionState.Open)
			{
				oDbConnection.Open();
			}
		
			System.Type eConnectionType = oDbConnection.GetType();
			if(eConnectionType == ms_tDsnDbConnectionType)
			{
				return new System.Data.Odbc.OdbcDataAdapter(sSQLQuery, (System.Data.Odbc.OdbcConnection)oDbConnection);
			}
			else if(eConnectionType == ms_tSqlDbConnectionType)
			{
				return new System.Data.SqlClient.SqlDataAdapter(sSQLQuery, (System.Data.SqlClient.SqlConnection)oDbConnection);
			}
			else if(eConnectionType == ms_tOleDbConnectionType)
			{
				return new System.Data.OleDb.OleDbDataAdapter(sSQLQuery, (System.Data.OleDb.OleDbConnection)oDbConnection);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The connection comes back open through pDbConnection and stays open for as long as the
		/// adapter is used; the caller releases it.
		/// </summary>
		public static IDataAdapter CreateDataAdapter(string sConnection, String sSQLQuery, out IDbConnection pDbConnection)
		{
			pDbConnection = OpenConnection(sConnection);
			return CreateDataAdapter(pDbConnection, sSQLQuery);
		}

		/// <summary>
		/// Runs the query on the caller's connection, opening it first if needed. Closing the
		/// returned reader leaves that connection open.
		/// </summary>
		public static IDataReader OpenRecordset(IDbConnection oDbConnection, String sSQLQuery)
		{
			if(oDbConnection.State != ConnectionState.Open)
			{
				oDbConnection.Open();
			}

			try
			{
				IDbCommand	pCmd = oDbConnection.CreateCommand();
				pCmd.CommandText = sSQLQuery;
				return pCmd.ExecuteReader();
			}
			catch(System.InvalidOperationException eInvalidOperationException)
			{
				string s = eInvalidOperationException.Message;
				return OpenOwnedRecordset(OpenConnection(oDbConnection.ConnectionString), sSQLQuery);
			}
		}

		/// <summary>
		/// The connection belongs to the returned reader through CloseConnection. If creating or
		/// executing the command throws, the connection is disposed before the exception is
		/// rethrown, so it is not left open with no owner.
		/// </summary>
		private static IDataReader OpenOwnedRecordset(IDbConnection pDbConnection, String sSQLQuery)
		{
			try
			{
				IDbCommand	pCmd = pDbConnection.CreateCommand();
				pCmd.CommandText = sSQLQuery;
				return pCmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				pDbConnection.Dispose();
				throw;
			}
		}

		/// <summary>
		/// The reader does not close pDbConnection; the caller must release both of them.
		/// </summary>
		public static IDataReader OpenRecordset(string sConnection, String sSQLQuery, out IDbConnection pDbConnection)
		{
			pDbConnection = OpenConnection(sConnection);
			return AdoHelper.OpenRecordset(pDbConnection, sSQLQuery);
		}

		/// <summary>
		/// Given a link definition and a non-empty query, rewrites the query into a join between
		/// the local table and a table in another source, using connection-string paths and the
		/// definition's extended properties; otherwise it runs the query unchanged. A missing
		/// property casts to null, and a null link provider string makes the Split on it throw.
		/// </summary>
		public static IDataReader OpenRecordset(IDbConnection oDbConnection, String sSQLQuery, System.Data.DataTable oLkTableDef)
		{
			if(oLkTableDef != null && sSQLQuery != null && sSQLQuery.Length > 0)
			{
				int			i = 0, iLast;
				String 	sSourceTableName = (string)oLkTableDef.ExtendedProperties["User:Source Table Name"];
				String 	sSourceFieldName = (string)oLkTableDef.ExtendedProperties["User:Source Field Name"];
				String 	sLinkTableName = (string)oLkTableDef.ExtendedProperties["Jet OLEDB:Remote Table Name"];
				String 	sLinkFieldName = (string)oLkTableDef.ExtendedProperties["User:Remote Field Name"];
				String 	sLinkProvider = (string)oLkTableDef.ExtendedProperties["Jet OLEDB:Link Provider String"];

				string	sSourcePath = string.Empty;
				string	sSourceProvider = string.Empty;
				string	sLinkPath = string.Empty;
				string	sLinkProviderString = string.Empty;

				// Reads the current source's path and provider keyword. The keys data source,
				// database and sourcedb all set the path, and the last one present wins.
				// SourceType=DBF sets the provider to DBASE IV. A value that itself contains '='
				// splits into more than two parts, so that entry is skipped.
				string[] sParams = oDbConnection.ConnectionString.Split(';');
				for(i=0,iLast=sParams.GetLength(0); i<iLast; ++i)
				{
					string[] sPair = sParams[i].Split('=');
					if(sPair.GetLength(0) == 2)
					{
						sPair[0] = sPair[0].ToLower();
						if(sPair[0] == "data source")
						{
							sSourcePath = sPair[1];
						}
						else if(sPair[0] == "database")
						{
							sSourcePath = sPair[1];
						}
						else if(sPair[0] == "sourcedb")
						{
							sSourcePath = sPair[1];
						}
						else if(sPair[0] == "extended properties")
						{
							sSourceProvider = sPair[1];
						}
						else if(sPair[0] == "sourcetype")
						{
							string s = sPair[1].ToLower();
							if(s == "dbf")
							{
								sSourceProvider = "DBASE IV";
							}
						}
					}
				}

				// Parses the link provider string the same way; the link path and provider keyword
				// found here are used by the second branch below.
				sParams = sLinkProvider.Split(';');
				for(i=0,iLast=sParams.GetLength(0); i<iLast; ++i)
				{
					string[] sPair = sParams[i].Split('=');
					if(sPair.GetLength(0) == 2)
					{
						sPair[0] = sPair[0].ToLower();
						if(sPair[0] == "data source")
						{
							sLinkPath = sPair[1];
						}
						else if(sPair[0] == "database")
						{
							sLinkPath = sPair[1];
						}
						else if(sPair[0] == "sourcedb")
						{
							sLinkPath = sPair[1];
						}
						else if(sPair[0] == "extended properties")
						{
							sLinkProviderString = sPair[1];
						}
						else if(sPair[0] == "sourcetype")
						{
							string s = sPair[1].ToLower();
							if(s == "dbf")
							{
								sLinkProviderString = "DBASE IV";
							}
						}
					}
				}

				// The trailing semicolon is removed so that later sections are not appended after
				// it. A query made only of whitespace trims to empty, and the index check then
				// throws IndexOutOfRangeException.
				sSQLQuery = sSQLQuery.Trim();
				if(sSQLQuery[sSQLQuery.Length-1] == ';')
				{
					sSQLQuery = sSQLQuery.Substring(0, sSQLQuery.Length-1);
				}

				string	sNormSQL = sSQLQuery.ToUpper();

				int			index=0;
				int	begIndex=0;
				int			sect=0;

				String 	sSect1 = string.Empty;
				String 	sSect2 = string.Empty;
				String 	sSect3 = string.Empty;
				String 	sSect4 = string.Empty;

				// Splits the trimmed query at the first " FROM ", " WHERE ", " GROUP BY ", " HAVING
				// " and " ORDER BY ", in that fixed order, searched on the upper-cased copy.
				// Substrings are cut from the original so the case of names is kept.
				for(i=0,iLast=sNormSQL.Length; iLast>=begIndex; )
				{
					// i counts the keyword being searched and sect the section that is open. A
					// missing keyword (-1) is skipped, so its section stays empty. Example: SELECT
					// a FROM t WHERE x=1 gives sSect1 "SELECT a" (FROM found at 8), sSect2 " FROM
					// t" (WHERE at 15), then the default index 25 gives sSect3 " WHERE x=1". The
					// next pass sets sSect4 to "" and pushes index past the end, so begIndex
					// exceeds iLast and the loop stops.
					switch(i++)
					{
						case 0: index = sNormSQL.IndexOf(" FROM "); break;
						case 1: index = sNormSQL.IndexOf(" WHERE "); break;
						case 2: index = sNormSQL.IndexOf(" GROUP BY "); break;
						case 3: index = sNormSQL.IndexOf(" HAVING "); break;
						case 4: index = sNormSQL.IndexOf(" ORDER BY "); break;			
						default: index = sNormSQL.Length; break;
					}

					if(index != -1)
					{
						// sSect1 holds the select list, sSect2 the FROM part, sSect3 the WHERE
						// part and sSect4 everything from the first of GROUP BY, HAVING or ORDER
						// BY on.
						switch(sect)
						{
							case 0: sSect1 = sSQLQuery.Substring(begIndex, index-begIndex); break;
							case 1: sSect2 = sSQLQuery.Substring(begIndex, index-begIndex); break;
							case 2: sSect3 = sSQLQuery.Substring(begIndex, index-begIndex); break;
							default:sSect4 = sSQLQuery.Substring(begIndex); index = sSQLQuery.Length+1000; break;							
						}
						begIndex = index;
						sect = i;
					}
				}
				// The original FROM section is dropped, because both branches build their own FROM
				// list of the two tables. pDbConnection changes only in the first branch.
				IDbConnection pDbConnection = oDbConnection;

				sNormSQL = sSourceProvider.ToUpper();
				// If the source provider keyword contains DBASE, EXCEL or TEXT, the query runs on
				// a new connection opened from the link provider string, and the source table is
				// reached through an inline [provider;Database=path].[table] reference aliased
				// TMP_1. Otherwise the current connection runs the query, with the link table
				// referenced that way.
				if ((sNormSQL.IndexOf("DBASE") != -1) || (sNormSQL.IndexOf("EXCEL") != -1) || (sNormSQL.IndexOf("TEXT") != -1))
				{
					pDbConnection = OpenConnection(sLinkProvider);
					// References in the select list written as [source table].field are renamed to
					// TMP_1.field, because the source table appears only under that alias.
					sSect1 = sSect1.Replace(string.Format("[{0}].{1}", sSourceTableName, sSourceFieldName), string.Format("[TMP_1].{0}", sSourceFieldName));					
					if(sNormSQL.IndexOf("DBASE") != -1)
					{
						// For a dBASE source the table becomes the short-form file title of
						// path\table.dbf. If the short-name lookup fails, it stays the long title.
						sNormSQL = string.Format("{0}\\{1}.dbf", sSourcePath, sSourceTableName);
						sSourceTableName = GetShortFileTitle(sNormSQL);
					}

					sSQLQuery = sSect1 + " FROM [" + sLinkTableName + "], ";
					sSQLQuery += string.Format("[{0};Database={1}].[{2}] AS TMP_1 ", sSourceProvider, sSourcePath, sSourceTableName);
					// The join condition is added to an existing WHERE section with AND, or starts
					// a new WHERE. For example, sSect3 " WHERE x=1" becomes " WHERE x=1 AND
					// [L].lf=TMP_1.sf ". sSect4 keeps any GROUP BY, HAVING or ORDER BY tail.
					sSQLQuery +=  (sSect3.Length > 0 ? string.Format("{0} AND [{1}].{2}=TMP_1.{3} ", sSect3, sLinkTableName, sLinkFieldName, sSourceFieldName) : string.Format("  WHERE [{0}].{1}=TMP_1.{2} ", sLinkTableName, sLinkFieldName, sSourceFieldName));
					sSQLQuery += sSect4;
				}
				else
				{
					sSQLQuery = sSect1 + " FROM [" + sSourceTableName + "], ";
					sSQLQuery += string.Format("[{0};Database={1}].[{2}] AS TMP_1 ", sLinkProviderString, sLinkPath, sLinkTableName);
					sSQLQuery += (sSect3.Length > 0  ? string.Format("{0} AND [{1}].{2}=TMP_1.{3} ", sSect3, sSourceTableName, sSourceFieldName, sLinkFieldName) : string.Format("  WHERE [{0}].{1}=TMP_1.{2} ", sSourceTableName, sSourceFieldName, sLinkFieldName));
					sSQLQuery += sSect4;
				}
				// A connection opened here belongs to the returned reader and closes with it;
				// otherwise the caller's connection stays open.
				if(pDbConnection != oDbConnection) return OpenOwnedRecordset(pDbConnection, sSQLQuery);
				return AdoHelper.OpenRecordset(pDbConnection, sSQLQuery);
			}

			return AdoHelper.OpenRecordset(oDbConnection, sSQLQuery);
		}

        /// <summary>
        /// The connection is handed back open through pDbConnection for the caller to release along
        /// with the reader.
        /// </summary>
        public static IDataReader OpenRecordset(string sConnection, String sSQLQuery, System.Data.DataTable oLkTableDef, out IDbConnection pDbConnection)
        {
            pDbConnection = OpenConnection(sConnection);
            return AdoHelper.OpenRecordset(pDbConnection, sSQLQuery, oLkTableDef);
        }

		// DBConnection Metods
		// ---------------------------------------------

		public static string[] GetFieldNames(IDbConnection oDbConnection, string sTableName)
		{
			// The names come from a schema-only reader, so no rows are read. The reader is closed
			// here, but the connection stays open, since GetSchemaTable opens it if it was closed.
			IDataReader pFreader = GetSchemaTable(oDbConnection, sTableName);
			ArrayList pFieldArray = new ArrayList(pFreader.FieldCount);

			for(int i=0, iLast=pFreader.FieldCount; i<iLast; ++i)
			{
				pFieldArray.Add(pFreader.GetName(i));
			}
			pFreader.Close();
			pFreader.Dispose();

			return (string[])pFieldArray.ToArray(typeof(string));
		}

		/// <summary>
		/// This overload opens its own connection and closes it before returning.
		/// </summary>
		public static string[] GetFieldNames(string sConnection, string sTableName)
		{
			IDbConnection pDbConnection = OpenConnection(sConnection);
			string[] sFieldNames = GetFieldNames(pDbConnection, sTableName);
			pDbConnection.Close();
			pDbConnection.Dispose();
			return sFieldNames;
		}

		/// <summary>
		/// Picks the branch by provider using ClassHelper.IsDerivedOfType. A null connection or an
		/// unmatched type returns an empty array.
		/// </summary>
		public static string[] GetTableNames(IDbConnection oDbConnection)
		{
			if(oDbConnection == null) return new String[0];

			if(ClassHelper.IsDerivedOfType(oDbConnection, typeof(System.Data.OleDb.OleDbConnection)))
			{
				// Reads the tables schema rowset without restrictions, then finds the TABLE_NAME
				// and TABLE_TYPE columns by case-insensitive name, stopping once both are found.
				System.Data.DataTable	oTableSchema = ((OleDbConnection)oDbConnection
					).GetOleDbSchemaTable(
						System.Data.OleDb.OleDbSchemaGuid.Tables,
						null);

				ArrayList		pTableNames = new ArrayList(oTableSchema.Rows.Count);
				int				i, iCount;
				int				TableNameColIndex = -1;
				int				TableTypeColIndex = -1;

				for(i=0,iCount=oTableSchema.Columns.Count; i<iCount; ++i)
				{
					string sClmName = oTableSchema.Columns[i].ColumnName;
					if(string.Compare(sClmName, "TABLE_NAME", true) == 0)
					{
						TableNameColIndex = i;
					}else if(string.Compare(sClmName, "TABLE_TYPE", true) == 0)
					{
						TableTypeColIndex = i;
					}

					if(TableNameColIndex != -1 && TableTypeColIndex != -1)
					{
						break;
					}
				}

				// Without a type column, every row's name is kept. With one, a name is kept only
				// if it is non-empty, does not start with '~', and has type TABLE or VIEW.
				if(TableTypeColIndex == -1)
				{
					for(i=0,iCount=oTableSchema.Rows.Count; i<iCount; ++i)
					{
						object[] pRowItems = oTableSchema.Rows[i].ItemArray;
						pTableNames.Add(pRowItems[TableNameColIndex].ToString());
					}
				}
				else
				{
					for(i=0,iCount=oTableSchema.Rows.Count; i<iCount; ++i)
					{
						object[] pRowItems = oTableSchema.Rows[i].ItemArray;
						String sTableName = pRowItems[TableNameColIndex].ToString();
						String sTableType = pRowItems[TableTypeColIndex].ToString().ToUpper();

						if(
							sTableName.Length > 0 && 
							sTableName[0] != '~' && 
							(
								string.Compare(sTableType,"TABLE",true)==0 ||
								string.Compare(sTableType,"VIEW",true)==0
							))
						{
							pTableNames.Add(sTableName);
						}
					}
				}

				oTableSchema.Dispose();
				return (String[])pTableNames.ToArray(typeof(string));
			}
			else if(ClassHelper.IsDerivedOfType(oDbConnection, typeof(SqlConnection)))
			{
				// The query already limits rows to BASE TABLE, so the type filter below only drops
				// names that are empty or start with '~'. Fill opens the connection if it is
				// closed and closes it again afterwards.
				SqlDataAdapter		pSqlDataAdapter = new SqlDataAdapter("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_TYPE", oDbConnection as SqlConnection);
				System.Data.DataTable		pTableSchema			= new System.Data.DataTable();
				pSqlDataAdapter.Fill(pTableSchema);

				ArrayList		pTableNames = new ArrayList(pTableSchema.Rows.Count);
				int				i, iCount;
				int				TableNameColIndex = -1;
				int				TableTypeColIndex = -1;

				for(i=0,iCount=pTableSchema.Columns.Count; i<iCount; ++i)
				{
					String sClmName = pTableSchema.Columns[i].ColumnName;
					if(string.Compare(sClmName, "TABLE_NAME", true) == 0)
					{
						TableNameColIndex = i;
					}else if(string.Compare(sClmName, "TABLE_TYPE", true) == 0)
					{
						TableTypeColIndex = i;
					}

					if(TableNameColIndex != -1 && TableTypeColIndex != -1)
					{
						break;
					}
				}

				if(TableTypeColIndex == -1)
				{
					for(i=0,iCount=pTableSchema.Rows.Count; i<iCount; ++i)
					{
						object[] pRowItems = pTableSchema.Rows[i].ItemArray;
						pTableNames.Add(pRowItems[TableNameColIndex].ToString());
					}
				}
				else
				{
					for(i=0,iCount=pTableSchema.Rows.Count; i<iCount; ++i)
					{
						object[] pRowItems = pTableSchema.Rows[i].ItemArray;
						String sTableName = pRowItems[TableNameColIndex].ToString();
						String sTableType = pRowItems[TableTypeColIndex].ToString().ToUpper();

						if(
							sTableName.Length > 0 && 
							sTableName[0] != '~' && 
							(
								string.Compare(sTableType,"BASE TABLE",true)==0 ||
								string.Compare(sTableType,"TABLE",true)==0 ||
								string.Compare(sTableType,"VIEW",true)==0
							))
						{
							pTableNames.Add(sTableName);
						}
					}
				}

				pTableSchema.Dispose();
				return (String[])pTableNames.ToArray(typeof(string));
			}
			else if(ClassHelper.IsDerivedOfType(oDbConnection, typeof(System.Data.Odbc.OdbcConnection)))
			{
				// Tablas y vistas de usuario de la base de datos de la conexión, por la vista estándar
				// INFORMATION_SCHEMA (el catálogo ODBC de GetSchema no está servido bajo Mono).
				IDbCommand pCmd = oDbConnection.CreateCommand();
				// ODBC binds the ? placeholder by position, so the parameter name plays no part in
				// binding. Unlike the other branches, this one needs the connection to be open
				// already.
				pCmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = ? AND TABLE_TYPE IN ('BASE TABLE', 'VIEW')";
				// Database gives the connection's current database name, which is compared with
				// TABLE_SCHEMA.
				pCmd.Parameters.Add(new OdbcParameter("TABLE_SCHEMA", oDbConnection.Database));
				ArrayList pTableNames = new ArrayList();
				using(IDataReader pReader = pCmd.ExecuteReader())
					while(pReader.Read()) pTableNames.Add(pReader.GetString(0));
				return (String[])pTableNames.ToArray(typeof(string));
			}

			return new String[0];
		}

		public static string[] GetTableNames(string sConnection)
		{
			IDbConnection pDbConnection = OpenConnection(sConnection);
			string[] sTableNames = GetTableNames(pDbConnection);
			pDbConnection.Close();
			pDbConnection.Dispose();
			return sTableNames;
		}

		/// <summary>
		/// The comparison ignores case and applies the same filters as GetTableNames, so on
		/// SqlClient a view name returns false, and so does a null connection.
		/// </summary>
		public static bool HasTableName(IDbConnection oDbConnection, string sTableName)
		{
			string[] sTableNames = AdoHelper.GetTableNames(oDbConnection);

			foreach(string sItem in sTableNames)
			{
				if(string.Compare(sItem, sTableName, true) == 0)
				{
					return true;
				}
			}
			
			return false;
		}

		public static bool HasTableName(string sConnection, string sTableName)
		{
			IDbConnection pDbConnection = OpenConnection(sConnection);
			bool bHasTableName = HasTableName(pDbConnection, sTableName);
			pDbConnection.Close();
			pDbConnection.Dispose();
			return bHasTableName;
		}

		/// <summary>
		/// Returns a SchemaOnly reader for SELECT * on the table. A name that already contains '['
		/// is used as written; any other name is bracketed with each ']' doubled, so a]b becomes
		/// [a]]b]. The connection stays open after the reader is closed.
		/// </summary>
		public static IDataReader GetSchemaTable(IDbConnection oDbConnection, string sTableName)
		{
			if(oDbConnection.State != ConnectionState.Open)
			{
				oDbConnection.Open();
			}

			System.Data.IDbCommand pCmd2 = oDbConnection.CreateCommand();
			if(sTableName.IndexOf('[') != -1)
			{
				pCmd2.CommandText = string.Format("SELECT * FROM {0};", sTableName);
			}
			else
			{
				pCmd2.CommandText = string.Format("SELECT * FROM [{0}];", sTableName.Replace("]", "]]"));
			}

			return pCmd2.ExecuteReader(CommandBehavior.SchemaOnly);
		}

		/// <summary>
		/// The connection comes back open through pDbConnection, and the caller releases it
		/// together with the reader.
		/// </summary>
		public static IDataReader GetSchemaTable(string sConnection, string sTableName, out IDbConnection pDbConnection)
		{
			pDbConnection = OpenConnection(sConnection);
			return AdoHelper.GetSchemaTable(pDbConnection, sTableName);
		}

		/// <summary>
		/// Copies the reader's remaining rows into a new table whose columns take the reader's
		/// names and field types. Duplicate column names make Columns.Add throw
		/// DuplicateNameException. One object array is reused for every row, which works because
		/// Rows.Add copies its values into the new row. The reader is not closed here.
		/// </summary>
		public static System.Data.DataTable ConvertToDataTable(IDataReader oFreader)
		{
			System.Data.DataTable	pClonedTable = new System.Data.DataTable();
			for(int i=0, iLast=oFreader.FieldCount; i<iLast; ++i)
			{
				pClonedTable.Columns.Add(oFreader.GetName(i), oFreader.GetFieldType(i));
			}

			object[]	pRowItems = new object[oFreader.FieldCount];
			while(oFreader.Read())
			{
				oFreader.GetValues(pRowItems);
				pClonedTable.Rows.Add(pRowItems);
			}

			return pClonedTable;
		}

		/// <summary>
		/// Only an exact OleDbConnection qualifies; the string overload then makes the decision.
		/// </summary>
		public static bool IsAccessSchemaTable(IDbConnection oDbConnection)
		{
			if(oDbConnection.GetType() != typeof(System.Data.OleDb.OleDbConnection))
			{
				return false;
			}

			return IsAccessSchemaTable(oDbConnection.ConnectionString);
		}

		/// <summary>
		/// Returns true when the first Data Source entry (key matched ignoring case, with no
		/// surrounding spaces) has a file extension. For example, Data Source=C:\x.db gives true,
		/// while Data Source=server, or no Data Source at all, gives false.
		/// </summary>
		public static bool IsAccessSchemaTable(string sConnection)
		{
			string[] sParams = sConnection.Split(';');
			for(int i=0,iLast=sParams.GetLength(0); i<iLast; ++i)
			{
				string[] sPair = sParams[i].Split('=');
				if(sPair.GetLength(0) == 2 && string.Compare(sPair[0], "Data Source", true) == 0)
				{
					return Path.HasExtension(sPair[1]);
				}
			}

			return false;
		}

		/// <summary>
		/// Overwrites the command's text and runs it as a scalar. For a source with a file
		/// extension it takes LAST of the key column; otherwise it selects the key of the row whose
		/// value equals the column maximum. The key name is inserted unbracketed, and the table
		/// name is bracketed with ']' doubled.
		/// </summary>
		public static int GetLastIdentity(IDbConnection oDbConnection, IDbCommand oDbCommand, string sTableName, string sKyFieldName)
		{
			if(IsAccessSchemaTable(oDbConnection))
			{	// Access
				oDbCommand.CommandText = string.Format("SELECT LAST({0}) AS rowid FROM [{1}];", sKyFieldName, sTableName.Replace("]", "]]"));
				return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
			}
			else
			{	// Sql Distintos de Access
				oDbCommand.CommandText = string.Format("SELECT {0} FROM [{1}] WHERE {0} = (SELECT Max({0}) FROM [{1}]);", sKyFieldName, sTableName.Replace("]", "]]"));
				return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
			}
		}

		/// <summary>
		/// Replaces the command text with a MAX over the key column and converts the scalar through
		/// ClassHelper.ToInt32.
		/// </summary>
		public static int GetMaxFieldValue(IDbCommand oDbCommand, string sTableName, string sKyFieldName)
		{
			oDbCommand.CommandText = string.Format("SELECT MAX({0}) AS max_id FROM [{1}];", sKyFieldName, sTableName.Replace("]", "]]"));
			return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
		}

		/// <summary>
		/// Works on a new connection built from the given connection's string, so neither that
		/// connection nor any transaction on it is used. SqlClient connections are rebuilt directly
		/// through CreateSqlConnection; other types go through OpenConnection, which chooses the
		/// provider from the string again.
		/// </summary>
		public static int GetMaxFieldValue(IDbConnection oDbConnection, string sTableName, string sKyFieldName)
		{
			if(oDbConnection is SqlConnection)
			{
				oDbConnection = CreateSqlConnection(oDbConnection.ConnectionString);
				oDbConnection.Open();
			}
			else
			{
				oDbConnection = OpenConnection(oDbConnection.ConnectionString);
			}

			IDbCommand pDbCommand = oDbConnection.CreateCommand();
			int iMaxFieldValue = AdoHelper.GetMaxFieldValue(pDbCommand, sTableName, sKyFieldName);
			pDbCommand.Dispose();
			oDbConnection.Close();
			oDbConnection.Dispose();
			return iMaxFieldValue;
		}

		/// <summary>
		/// Rebuilds the string without its Provider entry, which SqlConnection rejects, keeping
		/// only entries that split into exactly one key and value. Starting from null works because
		/// concatenation treats null as empty. For example, Provider=SQLOLEDB;Data Source=s;Initial
		/// Catalog=d becomes Data Source=s;Initial Catalog=d;.
		/// </summary>
		protected static IDbConnection CreateSqlConnection(string sAdoConnection)
		{
			String sSqlConnection = null;
			String []sParams = sAdoConnection.Split(';');
			
			for(int i=0,iLast=sParams.GetLength(0); i<iLast; ++i)
			{
				String []sValue = sParams[i].Split('=');

				if(sValue.GetLength(0) == 2 && string.Compare(sValue[0], "Provider", true) != 0)
				{
					sSqlConnection+= sParams[i] + ";";
				}
			}

			return new SqlConnection(sSqlConnection);
		}

		 protected static IDbConnection CreateOleConnection(string sAdoConnection)
		{
			return new OleDbConnection(sAdoConnection);
		}

		 protected static IDbConnection CreateOdbcConnection(string sAdoConnection)
		 {
			 return new OdbcConnection(sAdoConnection);
		 }


		 /// <summary>
		 /// Tests the upper-cased string in a fixed order: DSN= selects ODBC, then DATABASE= or
		 /// =SQLOLEDB selects SqlClient, and anything else falls to OleDb. Because the tests are
		 /// ordered substring checks, a string containing both DSN= and DATABASE= is treated as
		 /// ODBC.
		 /// </summary>
		 private static System.Type GetProviderType(string sConnection)
		{
			string sUpsConnection = sConnection.ToUpper();

			// Dsn Odbc ?
			if(sUpsConnection.IndexOf("DSN=") != -1)
			{
				return ms_tDsnDbConnectionType;
			}

			// SqlServer ?
			if(sUpsConnection.IndexOf("DATABASE=") != -1)
			{
				return ms_tSqlDbConnectionType;
			}

			// SqlServer ?
			if(sUpsConnection.IndexOf("=SQLOLEDB") != -1)
			{
				return ms_tSqlDbConnectionType;
			}
				
			// Jet Ole ?
			return ms_tOleDbConnectionType;
		}
		#endregion

		#region Path helpers

		/// <summary>
		/// A Win32 call that writes the short form of an existing path into the buffer. It returns
		/// 0 on failure, or the needed size when the buffer is too small.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private static extern int GetShortPathName (string longPath, System.Text.StringBuilder shortPath, int shortPathLength);
			
		/// <summary>
		/// When the buffer sized to the long path is too small, the call returns a positive size
		/// but leaves the buffer empty, and the empty result then falls back to the long path. On
		/// failure the long path's title is used directly.
		/// </summary>
		private static string GetShortFileTitle(string longPath)
		{
			System.Text.StringBuilder shortPath = new System.Text.StringBuilder(longPath.Length);
			if( GetShortPathName(longPath, shortPath, longPath.Length) > 0)
			{
				string fileName = shortPath.ToString();
				if(fileName == null || fileName.Length <= 0)
				{
					fileName = longPath;
				}
				return Path.GetFileNameWithoutExtension(fileName);
			}

			return Path.GetFileNameWithoutExtension(longPath);
		}

		#endregion
	}
}
