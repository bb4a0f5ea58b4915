/*
 * Wraps ADO.NET so callers can work against ODBC, SQL Server or OLE DB through the
 * provider-neutral IDbConnection, IDbCommand and IDataReader interfaces. GetProviderType
 * classifies a connection string, the Create*Connection helpers build the matching connection, and
 * OpenConnection opens it. Every other helper either takes a connection or has a string overload
 * that opens one first. Parameters and adapters are built by matching the connection's runtime
 * type against the three cached Type fields. A linked-table overload of OpenRecordset rewrites a
 * query into a join across two databases, and the schema helpers list tables and fields through
 * OLE DB metadata or schema-only readers.
 */
namespace LORVETEC.Data
{
	using System;
	using System.IO;
	using System.Text;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.Data.Odbc;
	using System.Collections;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Descripción breve de AdoHelper.
	/// </summary>
	class AdoHelper
	{
		/// <summary>
		/// These are compared with == against a connection's GetType(), so only these exact classes
		/// are recognised; a class derived from one of them matches none, and the helpers that
		/// compare this way treat it as unknown.
		/// </summary>
		private static Type ms_tDsnDbConnectionType = typeof(OdbcConnection);
		private static Type ms_tOleDbConnectionType = typeof(OleDbConnection);
		private static Type ms_tSqlDbConnectionType = typeof(SqlConnection);
	
		/// <summary>
		/// Win32 call used by GetShortFileTitle to obtain the 8.3 short form of a dBase file path.
		/// </summary>
		[DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
		private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int shortPathLength);


		#region IDbConnection Member Functions

		/// <summary>
		/// Picks the provider from the connection string, builds the matching connection and opens
		/// it before returning. The caller receives an open connection that it then owns and must
		/// close, for example through DisposeConnection; exceptions from Open are not caught here.
		/// </summary>
		public static IDbConnection OpenConnection(string sConnection)
		{
			IDbConnection pDbConnection = null;
			Type pProviderType = GetProviderType(sConnection);
			if (pProviderType == ms_tDsnDbConnectionType)
			{
				pDbConnection = CreateOdbcConnection(sConnection);
			}
			else if (pProviderType == ms_tSqlDbConnectionType)
			{
				pDbConnection = CreateSqlConnection(sConnection);
			}
			else if (pProviderType == ms_tOleDbConnectionType)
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
		/// Releases the reader before its connection, because a connection with an open reader
		/// stays busy; either argument may be null and is then skipped.
		/// </summary>
		public static void DisposeConnection(IDbConnection oDbConnection, IDataReader oFreader)
		{
			//Cerrar
			if (oFreader != null)
			{					
				oFreader.Close();
				oFreader.Dispose();
			}

			//Cerrar
			if (oDbConnection != null)
			{
				// Close is called only on an open connection, while Dispose follows in every case.
				if (oDbConnection.State == ConnectionState.Open)
				{				
					oDbConnection.Close();
				}
				oDbConnection.Dispose();
			}		
		}

		#endregion

		/// <summary>
		/// Creates an input parameter of the provider class matching the command's connection and
		/// sets its name and DbType from the CLR type. Returns null when the command has no
		/// connection or the connection type is none of the three. The parameter is not added to
		/// the command; the caller must do that.
		/// </summary>
		public static IDataParameter CreateParameter(IDbCommand oDbCommand, string sName, Type eType, int iParameterSize)
		{
			if (oDbCommand.Connection == null)
			{
				return null;
			}
			IDataParameter pParameter = null;
			bool bIsOleDbProvider = false;

			Type pProviderType = oDbCommand.Connection.GetType();

			//Obtener el parámetro.
			if (pProviderType == ms_tDsnDbConnectionType)
			{
				pParameter = new OdbcParameter();			
			}
			else if (pProviderType == ms_tSqlDbConnectionType)
			{
				pParameter = new SqlParameter();
			}
			else if (pProviderType == ms_tOleDbConnectionType)
			{
				pParameter = new OleDbParameter();
				bIsOleDbProvider = true;
			}
			else
			{
				return null;
			}

			pParameter.ParameterName = sName;
			pParameter.Direction = ParameterDirection.Input;

			// Every integer width maps to DbType.Int32 and float/double to DbType.Double; types
			// other than these, byte[] and string leave DbType at the provider's default.
			if ((eType == typeof(Int16)) || (eType == typeof(Int32)) || (eType == typeof(Int64)))
			{
				pParameter.DbType = DbType.Int32;
			}
			else if ((eType == typeof(float)) || (eType == typeof(double)))
			{
				pParameter.DbType = DbType.Double;
			}
			else if (eType == typeof(byte[]))
			{
				pParameter.DbType = DbType.Binary;
				// Size is set only on OLE DB parameters, so for ODBC and SQL parameters
				// iParameterSize is ignored.
				if (bIsOleDbProvider)
				{
					((OleDbParameter)pParameter).Size = iParameterSize;
				}
			}
			else if (eType == typeof(string))
			{
				pParameter.DbType = DbType.String;
				if (bIsOleDbProvider)
				{
					((OleDbParameter)pParameter).Size = iParameterSize;
				}
			}

			return pParameter;
		}
	
		public static IDataParameter CreateParameter(IDbCommand oDbCommand, string sName, Type eType)
		{
			// Strings get a default size of 512 and everything else 0. For example,
			// CreateParameter(cmd, "@name", typeof(string)) on an OLE DB connection gives an
			// OleDbParameter with Size 512.
			int iParameterSize = (eType == typeof(string) ? 512 : 0);

			return CreateParameter(oDbCommand, sName, eType, iParameterSize);
		}

		#region IDbDataAdapter Member Functions

		/// <summary>
		/// Opens the connection if needed, then wraps the select text in the adapter class of the
		/// connection's provider; an unrecognised connection type yields null. The adapter shares
		/// the caller's connection, so the caller still owns closing it.
		/// </summary>
		public static IDataAdapter CreateDataAdapter(IDbConnection oDbConnection, string sSQLQuery)
		{
			if (oDbConnection.State != ConnectionState.Open)
			{
				oDbConnection.Open();
			}
			Type pProviderType = oDbConnection.GetType();
			if (pProviderType == ms_tDsnDbConnectionType)
			{
				return new OdbcDataAdapter(sSQLQuery, (OdbcConnection)oDbConnection);
			}
			else if (pProviderType == ms_tSqlDbConnectionType)
			{				
				return new SqlDataAdapter(sSQLQuery, (SqlConnection)oDbConnection);				
			}
			else if (pProviderType == ms_tOleDbConnectionType)
			{
				return new OleDbDataAdapter(sSQLQuery, (OleDbConnection)oDbConnection);
			}

			return null;
		}

		/// <summary>
		/// Opens a new connection from the string and hands it back through pDbConnection so the
		/// caller can dispose it after using the adapter.
		/// </summary>
		public static IDataAdapter CreateDataAdapter(string sConnection, string sSQLQuery, out IDbConnection pDbConnection)		
		{
			pDbConnection = OpenConnection(sConnection);
			return CreateDataAdapter(pDbConnection, sSQLQuery);
		}

		#endregion

		#region IDataReader Member Functions

		/// <summary>
		/// Runs the query as a reader on the given connection, opening the connection first if it
		/// is closed. The connection stays busy until the reader is closed.
		/// </summary>
		public static IDataReader OpenRecordset(IDbConnection oDbConnection, string sSQLQuery)
		{
			IDbCommand pCommand;

			if (oDbConnection.State != ConnectionState.Open)
			{
				oDbConnection.Open();
			}
			try
			{
				pCommand = oDbConnection.CreateCommand();
				pCommand.CommandText = sSQLQuery;

				return pCommand.ExecuteReader();
			}
			catch (InvalidOperationException oException)
			{
                // On InvalidOperationException, such as a connection that already has an open
                // reader, the query is retried on a new connection opened from the same connection
                // string. The out argument rebinds only this method's parameter, so the caller's
                // variable still refers to the original connection.
                string sNullMsg = oException.Message;
				return OpenRecordset(oDbConnection.ConnectionString, sSQLQuery, out oDbConnection);
			}
		}

		/// <summary>
		/// Opens a connection from the string, returns it through pDbConnection and runs the query
		/// on it.
		/// </summary>
		public static IDataReader OpenRecordset(string sConnection, string sSQLQuery, out IDbConnection pDbConnection)	
		{			
			pDbConnection = OpenConnection(sConnection);
			return OpenRecordset(pDbConnection, sSQLQuery);
		}

		/// <summary>
		/// Reads from a linked table. When oLkTableDef is given with a non-empty query, the query
		/// is rebuilt as a join between the local table and a table in another database described
		/// by the table definition's extended properties, then run through the plain overload. With
		/// no table definition or an empty query, the text runs unchanged.
		/// </summary>
		public static IDataReader OpenRecordset(IDbConnection oDbConnection, string sSQLQuery, DataTable oLkTableDef)
		{
			if ((oLkTableDef != null) && (sSQLQuery != null) && (sSQLQuery.Length > 0))
			{
				//Obtener información de la conexión.
				int iPosition = 0;
				int	iLength;
				// These extended properties are cast to string. The Link Provider String must be
				// present, because it is split below without a null check.
				string sSourceTableName = (string)oLkTableDef.ExtendedProperties["User:Source Table Name"];
				string sSourceFieldName = (string)oLkTableDef.ExtendedProperties["User:Source Field Name"];
				string sRemoteTableName = (string)oLkTableDef.ExtendedProperties["Jet OLEDB:Remote Table Name"];
				string sRemoteFieldName = (string)oLkTableDef.ExtendedProperties["User:Remote Field Name"];				
				string sLinkProviderString = (string)oLkTableDef.ExtendedProperties["Jet OLEDB:Link Provider String"];

				//Tokenizar.
				string[] sTokens;
				string[] sSubTokens;

				//Propiedades de la conexión.
				string sSourceDataSource = string.Empty;
				string sSourceProperties = string.Empty;
				string sRemoteDataSource = string.Empty;
				string sRemoteProperties = string.Empty;

				string sAdoDataSource;
				{
					#region "Rellenar las propiedades de la conexión."

					sAdoDataSource = oDbConnection.ConnectionString;			

					// Scans the connection string as key=value pairs split on ';' and '='. Keys
					// are lower-cased and values keep their case. Pairs that do not split into
					// exactly two parts, such as a value containing '=', are skipped. Data source,
					// database and sourcedb all feed one variable, so the last of them wins, and
					// sourcetype=dbf sets the properties to DBASE IV. E.g. "Data
					// Source=C:\data;Extended Properties=dBASE IV" gives sSourceDataSource
					// "C:\data" and sSourceProperties "dBASE IV".
					sTokens = sAdoDataSource.Split((char)';');
					iPosition = 0;
					iLength = sTokens.GetLength(0);
					while (iPosition < iLength)
					{
						string sProperty = sTokens[iPosition];
						sSubTokens = sProperty.Split((char)'=');
						if (sSubTokens.GetLength(0) == 2)
						{
							//Comparar la cabecera de la propiedad.
							sSubTokens[0] = sSubTokens[0].ToLower();
							if (sSubTokens[0] == "data source")
							{
								sSourceDataSource = sSubTokens[1];
							}
							else if (sSubTokens[0] == "database")
							{
								sSourceDataSource = sSubTokens[1];
							}
							else if (sSubTokens[0] == "sourcedb")
							{
								sSourceDataSource = sSubTokens[1];
							}
							else if (sSubTokens[0] == "extended properties")
							{
								sSourceProperties = sSubTokens[1];
							}
							else if (sSubTokens[0] == "sourcetype")
							{
								string sSourceType = sSubTokens[1].ToLower();
								if (sSourceType == "dbf")
								{
									sSourceProperties = "DBASE IV";
								}
							}
						}
						iPosition ++ ;
					}
						
					// Applies the same parsing to the link provider string, filling the remote
					// data source and properties instead.
					sTokens = sLinkProviderString.Split((char)';');
					iPosition = 0;
					iLength = sTokens.GetLength(0);
					while (iPosition < iLength)
					{
						string sProperty = sTokens[iPosition];
						sSubTokens = sProperty.Split((char)'=');
						if (sSubTokens.GetLength(0) == 2)
						{
							//Comparar la cabecera de la propiedad.
							sSubTokens[0] = sSubTokens[0].ToLower();
							if (sSubTokens[0] == "data source")
							{
								sRemoteDataSource = sSubTokens[1];
							}
							else if (sSubTokens[0] == "database")
							{
								sRemoteDataSource = sSubTokens[1];
							}
							else if (sSubTokens[0] == "sourcedb")
							{
								sRemoteDataSource = sSubTokens[1];
							}
							else if (sSubTokens[0] == "extended properties")
							{
								sRemoteProperties = sSubTokens[1];
							}
							else if (sSubTokens[0] == "sourcetype")
							{
								string sRemoteType = sSubTokens[1].ToLower();
								if (sRemoteType == "dbf")
								{
									sRemoteProperties = "DBASE IV";
								}
							}
						}
						iPosition ++ ;
					}
					#endregion
				}
				//Tokenizar la cuerda de la consulta SQL.
				sSQLQuery = sSQLQuery.Trim();
				if (sSQLQuery[sSQLQuery.Length - 1] == ';')
				{
					sSQLQuery = sSQLQuery.Substring(0, sSQLQuery.Length - 1);
				}
				string sToken;
				string sSelectClause = string.Empty;
				string sFromClause = string.Empty;
				string sWhereClause = string.Empty;
				string sOrderClause = string.Empty;
				// Keywords are searched in an upper-case copy, and the positions found cut the
				// original text, so clause contents keep their casing.
				sToken = sSQLQuery.ToUpper();
				iPosition = 0;
				iLength = 0;
				int iStep = 0;
				int iPreviousStep = 0;
				
				// Splits the query at ' FROM ', ' WHERE ', ' ORDER BY ', ' GROUP BY ' and ' HAVING
				// ', looked for in that order. iStep picks the keyword to search, and
				// iPreviousStep says which clause ends at it; a missing keyword is skipped. Once
				// the clause being closed lies past WHERE, the rest of the text goes into
				// sOrderClause and iPosition is pushed past the end, which stops the loop. E.g.
				// "SELECT a FROM t WHERE x=1 ORDER BY a" gives "SELECT a", " FROM t", " WHERE x=1"
				// and " ORDER BY a", each keeping its keyword.
				while (sToken.Length >= iLength)
				{
					switch(iStep++)
					{
						case 0:		//SELECT
							iPosition = sToken.IndexOf(" FROM ");
							break;	
						case 1:		//FROM
							iPosition = sToken.IndexOf(" WHERE ");
							break; 
						case 2:		//WHERE
							iPosition = sToken.IndexOf(" ORDER BY ");
							break; 
						case 3:		//ORDER
							iPosition = sToken.IndexOf(" GROUP BY ");
							break; 
						case 4:		//GROUP
							iPosition = sToken.IndexOf(" HAVING ");
							break;
						default:	//HAVING
							iPosition = sToken.Length;
							break;
					}
					if (iPosition != -1)
					{
						switch(iPreviousStep)
						{
							case 0:		//SELECT
								sSelectClause = sSQLQuery.Substring(iLength, iPosition - iLength);
								break;	
							case 1:		//FROM
								sFromClause = sSQLQuery.Substring(iLength, iPosition - iLength);
								break;
							case 2:		//WHERE
								sWhereClause = sSQLQuery.Substring(iLength, iPosition - iLength);
								break;
							default:	//ORDER/GROUP/HAVING
								sOrderClause =  sSQLQuery.Substring(iLength);
								iPosition = sSQLQuery.Length + 1000;
								break;
						}
						iLength = iPosition;
						iPreviousStep = iStep;
					}
				}

				// The query normally stays on the caller's connection; a file-based source
				// switches it to a connection opened from the link provider string.
				IDbConnection pAuxConnection = oDbConnection;
				sToken = sSourceProperties.ToUpper();
				// For a dBase, Excel or text source, the remote table is queried directly. The
				// file table is reached through a Jet-style [properties;Database=path].[table]
				// reference aliased TMP_1. For other sources the two roles are swapped.
				if (sToken.IndexOf("DBASE") != -1 ||
					sToken.IndexOf("EXCEL") != -1 ||
					sToken.IndexOf("TEXT") != -1)
				{
					pAuxConnection = OpenConnection(sLinkProviderString);
					// Column references written as [sourceTable].field in the select list are
					// redirected to the alias, e.g. "[T].ID" becomes "[TMP_1].ID".
					sSelectClause = sSelectClause.Replace(string.Format("[{0}].{1}", sSourceTableName, sSourceFieldName), string.Format("[TMP_1].{0}", sSourceFieldName));
					if (sToken.IndexOf("DBASE") != -1)
					{
						// dBase tables are addressed by file name, so the table name becomes the
						// 8.3 short title of <data source>\<table>.dbf.
						sToken = string.Format(@"{0}\{1}.dbf", sSourceDataSource, sSourceTableName);
						sSourceTableName = GetShortFileTitle(sToken);
					}
					// The FROM clause is rebuilt from the two tables, and the parsed FROM text is
					// not used.
					sSQLQuery = sSelectClause + " FROM [" + sRemoteTableName + "], ";
					sSQLQuery = sSQLQuery + string.Format("[{0};Database={1}].[{2}] AS TMP_1 ", sSourceProperties, sSourceDataSource, sSourceTableName);
					// sWhereClause already begins with ' WHERE ', so the join condition is joined
					// to it with AND; with no WHERE clause a new one is started. The
					// ORDER/GROUP/HAVING tail is appended last.
					string sInnerJoinChooser = "  WHERE ";
					if (sWhereClause.Length > 0)
					{
						sInnerJoinChooser = sWhereClause + " AND ";
					}
					sSQLQuery = sSQLQuery + sInnerJoinChooser + string.Format("[{0}].{1}=TMP_1.{2} ", sRemoteTableName, sRemoteFieldName, sSourceFieldName);
					sSQLQuery = sSQLQuery + sOrderClause;
				}
				else
				{
					// Non-file sources keep the source table on the current connection and reach
					// the remote table through the external reference aliased TMP_1, joining the
					// source field to the remote field.
					sSQLQuery = sSelectClause + " FROM [" + sSourceTableName + "], ";
					sSQLQuery = sSQLQuery + string.Format("[{0};Database={1}].[{2}] AS TMP_1 ", sRemoteProperties, sRemoteDataSource, sRemoteTableName);
					string sInnerJoinChooser = "  WHERE ";
					if (sWhereClause.Length > 0)
					{
						sInnerJoinChooser = sWhereClause + " AND ";
					}
					sSQLQuery = sSQLQuery + sInnerJoinChooser + string.Format("[{0}].{1}=TMP_1.{2} ", sSourceTableName, sSourceFieldName, sRemoteFieldName);
					sSQLQuery = sSQLQuery + sOrderClause;
				}

				//Inicializar la consulta.
				return OpenRecordset(pAuxConnection, sSQLQuery);				
			}
			else
			{
				return OpenRecordset(oDbConnection, sSQLQuery);	
			}
		}

		/// <summary>
		/// Opens a connection from the string, returns it through pDbConnection and runs the
		/// linked-table overload on it.
		/// </summary>
		public static IDataReader OpenRecordset(string sConnection, string sSQLQuery, DataTable oLkTableDef, out IDbConnection pDbConnection)
		{
			pDbConnection = OpenConnection(sConnection);
			return OpenRecordset(pDbConnection, sSQLQuery, oLkTableDef);
		}

		#endregion

		#region Schema Member Functions

		/// <summary>
		/// Lists a table's column names from a schema-only reader over SELECT *; the reader is
		/// closed here, but the connection stays open.
		/// </summary>
		public static string[] GetFieldNames(IDbConnection oDbConnection, string sTableName)
		{
			IDataReader oFreader = GetSchemaTable(oDbConnection, sTableName);
			ArrayList oFieldNames = new ArrayList(oFreader.FieldCount);
			for (int iField = 0, iNFields = oFreader.FieldCount; iField < iNFields; ++iField)
			{
				oFieldNames.Add(oFreader.GetName(iField));
			}

			oFreader.Close();
			oFreader.Dispose();

			return (string[])oFieldNames.ToArray(typeof(string));
		}

		/// <summary>
		/// Opens its own connection, collects the names, then closes and disposes that connection.
		/// </summary>
		public static string[] GetFieldNames(string sConnection, string sTableName)
		{
			IDbConnection pDbConnection = OpenConnection(sConnection);
			string[] pFields = GetFieldNames(pDbConnection, sTableName);
			pDbConnection.Close();
			pDbConnection.Dispose();

			return pFields;
		}

		/// <summary>
		/// Lists user tables and views of an OLE DB connection from its Tables schema rowset. A
		/// null connection, or one that is not OLE DB, SQL or ODBC, gives an empty array. SQL and
		/// ODBC connections raise an exception.
		/// </summary>
		public static string[] GetTableNames(IDbConnection oDbConnection)
		{
			if (oDbConnection == null)
			{
				return new string[0];
			}
			
			if (oDbConnection is OleDbConnection)
			{
				DataTable dtMetadata = ((OleDbConnection)oDbConnection).GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
				ArrayList alStrings = new ArrayList(dtMetadata.Rows.Count);
				int nameColumn = -1;
				int typeColumn = -1;
				// Finds TABLE_NAME and TABLE_TYPE by case-insensitive column name and stops as
				// soon as both are known.
				for (int i = 0, columnsCount = dtMetadata.Columns.Count; i < columnsCount; ++i)
				{
					string columnName = dtMetadata.Columns[i].ColumnName;
					if (string.Compare(columnName, "TABLE_NAME", true) == 0)
					{
						nameColumn = i;
					}
					else if (string.Compare(columnName, "TABLE_TYPE", true) == 0)
					{
						typeColumn = i;
					}
					if ((nameColumn != -1) && (typeColumn != -1))
					{
						//Todas las columnas a buscar se han encontrado.
						break;
					}
				}
				// Without a TABLE_TYPE column, every row's name is returned unfiltered; nameColumn
				// must have been found.
				if (typeColumn == -1)
				{
					for (int iRow = 0, iNRows = dtMetadata.Rows.Count; iRow < iNRows; ++iRow)
					{
                        object[] pColumns = dtMetadata.Rows[iRow].ItemArray;
                        alStrings.Add(pColumns[nameColumn].ToString());
					}
				}
				else
				{
					for (int iRow = 0, iNRows = dtMetadata.Rows.Count; iRow < iNRows; ++iRow)
					{
						object[] pColumns = dtMetadata.Rows[iRow].ItemArray;
						string sName = pColumns[nameColumn].ToString();
						string sType = pColumns[typeColumn].ToString().ToUpper();
						// Skips empty names and names starting with '~', and keeps only rows whose
						// type is TABLE or VIEW.
						if ((sName.Length > 0) &&
							(sName[0] != '~'))
						{
							if ((string.Compare(sType, "TABLE", true) == 0) ||
								(string.Compare(sType, "VIEW", true) == 0))
							{
								alStrings.Add(sName);
							}
						}
					}
				}
				dtMetadata.Dispose();
				return (string[])alStrings.ToArray(typeof(string));
			}
			else if (oDbConnection is SqlConnection)
			{
				throw new Exception("SqlConnection::GetTableNames no implementado todavía!");
			}
			else if (oDbConnection is OdbcConnection)
			{
				throw new Exception("OdbcConnection::GetTableNames no implementado todavía!");
			}
			return new string[0];
		}

		public static string[] GetTableNames(string sConnection)
		{
			IDbConnection pDbConnection = OpenConnection(sConnection);
			string[] pTables = GetTableNames(pDbConnection);
			pDbConnection.Close();
			pDbConnection.Dispose();

			return pTables;
		}

		/// <summary>
		/// Case-insensitive lookup through GetTableNames, so it raises that method's exceptions for
		/// SQL and ODBC connections.
		/// </summary>
		public static bool HasTableName(IDbConnection oDbConnection, string sTableName)
		{
			string[] pTables = GetTableNames(oDbConnection);
            foreach(string sTable in pTables)
			{
				if (string.Compare(sTable, sTableName, true) == 0)
				{
					return true;
				}
			}
		    return false;
		}
	
		/// <summary>
		/// Opens its own connection for the lookup, then closes and disposes it.
		/// </summary>
		public static bool HasTableName(string sConnection, string sTableName)
		{
			IDbConnection pDbConnection = OpenConnection(sConnection);
			bool bResult = HasTableName(pDbConnection, sTableName);
			pDbConnection.Close();
			pDbConnection.Dispose();

			return bResult;
		}

		#endregion

		#region DataReader Conversion Functions

		/// <summary>
		/// Opens the connection if needed and runs SELECT * with CommandBehavior.SchemaOnly, which
		/// returns column metadata and no rows. A name already containing '[' is used as written;
		/// any other is bracketed, e.g. My Table becomes [My Table]. The caller must close the
		/// returned reader.
		/// </summary>
		public static IDataReader GetSchemaTable(IDbConnection oDbConnection, string sTableName)
		{
			if (oDbConnection.State != ConnectionState.Open)
			{
				oDbConnection.Open();
			}
			IDbCommand oCommand = oDbConnection.CreateCommand();
			if (sTableName.IndexOf('[') != -1)
			{
				oCommand.CommandText = string.Format("SELECT * FROM {0};", sTableName);
			}
			else
			{
				oCommand.CommandText = string.Format("SELECT * FROM [{0}];", sTableName);
			}
			
			return oCommand.ExecuteReader(CommandBehavior.SchemaOnly);
		}	

		/// <summary>
		/// Opens a connection from the string, returns it through pDbConnection and builds the
		/// schema reader on it.
		/// </summary>
		public static IDataReader GetSchemaTable(string sConnection, string sTableName, out IDbConnection pDbConnection)		
		{
			pDbConnection = OpenConnection(sConnection);
			return GetSchemaTable(pDbConnection, sTableName);
		}

		public static DataTable ConvertToDataTable(IDataReader oFreader)
		{
			DataTable oDataTable = oFreader.GetSchemaTable().Clone();
			object[] values = null;
			while (oFreader.Read())
			{
				oFreader.GetValues(values);
				oDataTable.Rows.Add(values);
			}
			return oDataTable;
		}

		#endregion

		#region Misc Functions

		/// <summary>
		/// True only for an OLE DB connection whose Data Source names a file with an extension.
		/// </summary>
		public static bool IsAccessSchemaTable(IDbConnection oDbConnection)
		{
			if (oDbConnection.GetType() != ms_tOleDbConnectionType)
			{
				//No está especializado para ACCESS.
				return false;
			}	
			return AdoHelper.IsAccessSchemaTable(oDbConnection.ConnectionString);
		}

		/// <summary>
		/// Checks the first key equal to Data Source, ignoring case. E.g.
		/// "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\db\nav.mdb" gives true, while a server
		/// name without an extension gives false. A string with no such key also gives false.
		/// </summary>
		public static bool IsAccessSchemaTable(string sConnection)
		{
			string[] properties = sConnection.Split((char)';');
			foreach (string properity in properties)
			{
				string[] tokens = properity.Split((char)'=');
				if ((tokens.GetLength(0) == 2) &&
					(string.Compare(tokens[0], "Data Source", true) == 0))
				{
					return System.IO.Path.HasExtension(tokens[1]);
				}
			}
			return false;
		}
		
		/// <summary>
		/// Reads back the key of the most recent row. On an Access-style connection it uses Jet's
		/// LAST aggregate; elsewhere it selects the row whose key equals MAX(key). The command's
		/// text is overwritten, and the command must already be bound to an open connection.
		/// </summary>
		public static int GetLastIdentity(IDbConnection oDbConnection, IDbCommand oDbCommand, string sTableName, string sKyFieldName)
		{
			if (IsAccessSchemaTable(oDbConnection))
			{
				oDbCommand.CommandText = string.Format("SELECT LAST({0}) AS rowid FROM [{1}];", sKyFieldName, sTableName);
				return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
			}

			oDbCommand.CommandText = string.Format("SELECT {0} FROM [{1}] WHERE {0} = (SELECT Max({0}) FROM [{1}]);", sKyFieldName, sTableName);
			return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
		}

		/// <summary>
		/// Overwrites the command text with a SELECT MAX(key) and converts the scalar through
		/// ClassHelper.ToInt32.
		/// </summary>
		public static int GetMaxFieldValue(IDbCommand oDbCommand, string sTableName, string sKyFieldName)
		{
			oDbCommand.CommandText = string.Format("SELECT MAX({0}) AS max_id FROM [{1}];", sKyFieldName, sTableName);
			return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
		}

		public static int GetMaxFieldValue(IDbConnection oDbConnection, string sTableName, string sKyFieldName)
		{
			// A separate connection is opened from the given one's connection string, so the
			// caller's connection is left as it was; this method closes and disposes its own
			// connection.
			oDbConnection = OpenConnection(oDbConnection.ConnectionString);
			IDbCommand oDbCommand = oDbConnection.CreateCommand();
			int iMaxValue = AdoHelper.GetMaxFieldValue(oDbCommand, sTableName, sKyFieldName);
			oDbCommand.Dispose();
			oDbConnection.Close();
			oDbConnection.Dispose();
			
			return iMaxValue;
		}

		#endregion

		#region Protected Connection Functions

		/// <summary>
		/// Rebuilds the string without the Provider key, which SqlConnection does not accept, and
		/// keeps every other key=value pair followed by ';'. E.g.
		/// "Provider=SQLOLEDB;Server=srv;Database=db" becomes "Server=srv;Database=db;". Appending
		/// to the initial null works because string concatenation treats null as empty. Pairs that
		/// do not split into exactly two parts are dropped.
		/// </summary>
		protected static IDbConnection CreateSqlConnection(string sAdoConnection)
		{
			string sProvideless = null;

			string[] sTokens;
			string[] sSubTokens;

			sTokens = sAdoConnection.Split((char)';');
			int iPosition = 0;
			int iLength = sTokens.GetLength(0);
			while (iPosition < iLength)
			{
				sSubTokens = sTokens[iPosition].Split((char)'=');
				if ((sSubTokens.GetLength(0) == 2) &&
					(string.Compare(sSubTokens[0], "Provider", true) != 0))
				{
					sProvideless += sTokens[iPosition] + ";";
				}
				iPosition ++;
			}
			SqlConnection oConnection = new SqlConnection(sProvideless);

			return oConnection;
		}

		/// <summary>
		/// The OLE DB and ODBC connections take the string unchanged and are returned unopened.
		/// </summary>
		protected static IDbConnection CreateOleConnection(string sAdoConnection)
		{
			OleDbConnection oConnection = new OleDbConnection(sAdoConnection);			
			return oConnection;
		}
		protected static IDbConnection CreateOdbcConnection(string sAdoConnection)
		{
			OdbcConnection oConnection = new OdbcConnection(sAdoConnection);			
			return oConnection;		
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Classifies a connection string by substring, ignoring case. Anything containing DSN= is
		/// ODBC; otherwise anything containing DATABASE= is SQL Server; everything else is OLE DB.
		/// E.g. "DSN=nav;Database=x" is ODBC, "Server=s;Database=x" is SQL Server, and
		/// "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb" is OLE DB.
		/// </summary>
		private static Type GetProviderType(string sConnection)
		{
			sConnection = sConnection.ToUpper();
			if (sConnection.IndexOf("DSN=") != -1)
			{
				return ms_tDsnDbConnectionType;
			}
			if (sConnection.IndexOf("DATABASE=") != -1)
			{
				return ms_tSqlDbConnectionType;
			}
			return ms_tOleDbConnectionType;
		}

		/// <summary>
		/// Returns the extension-less file name of longPath's 8.3 short path. It falls back to
		/// longPath when the Win32 call returns 0 or yields an empty string.
		/// </summary>
		private static string GetShortFileTitle(string longPath)
		{
			StringBuilder shortPath = new StringBuilder(longPath.Length);
			if (AdoHelper.GetShortPathName(longPath, shortPath, longPath.Length) > 0)
			{
				string sShortPath = shortPath.ToString();
				if ((sShortPath == null) ||
					(sShortPath.Length <= 0))
				{
					sShortPath = longPath;
				}
				return Path.GetFileNameWithoutExtension(sShortPath);
			}
			return Path.GetFileNameWithoutExtension(longPath);
		}

		#endregion
	}
}
