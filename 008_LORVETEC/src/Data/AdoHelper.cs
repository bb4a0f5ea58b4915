/*
 * Wraps ADO.NET access to ODBC, SQL Server and OLE DB sources behind the IDbConnection interfaces,
 * choosing the provider from the text of the connection string. Most operations come in pairs. One
 * form takes a connection and leaves it open. The other takes a string, opens its own connection
 * through OpenConnection, and either closes it before returning or hands it back through an out
 * parameter for the caller to release. Parameters and data adapters are built by matching a
 * connection's runtime type against three cached types. One OpenRecordset overload rebuilds a
 * SELECT to join a local table with an externally linked one.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LORVETEC.Data
{
    /// <summary>
    /// Summary description for AdoHelper.
    /// </summary>
    internal class AdoHelper
    {
        /// <summary>
        /// Cached provider types. OpenConnection, CreateParameter, CreateDataAdapter and
        /// IsAccessSchemaTable compare connection types against these with == or !=, so a subclass
        /// of a provider connection does not match.
        /// </summary>
        private static Type ms_tDsnDbConnectionType	= typeof(System.Data.Odbc.OdbcConnection);
        private static Type ms_tOleDbConnectionType	= typeof(System.Data.OleDb.OleDbConnection);
        private static Type ms_tSqlDbConnectionType	= typeof(System.Data.SqlClient.SqlConnection);

        /// <summary>
        /// Builds the provider-specific connection for the string and opens it before returning, so
        /// the caller receives an open connection it must close or dispose. Exceptions from Open
        /// reach the caller.
        /// </summary>
        public static IDbConnection OpenConnection(string sConnection)
        {
            Type tConnectionType = GetProviderType(sConnection);
            IDbConnection pDbConnection = null;
            if (tConnectionType == ms_tDsnDbConnectionType)
            {
                pDbConnection = CreateOdbcConnection(sConnection);
            }
            else if (tConnectionType == ms_tSqlDbConnectionType)
            {
                pDbConnection = CreateSqlConnection(sConnection);
            }
            else if (tConnectionType == ms_tOleDbConnectionType)
            {
                pDbConnection = CreateOleConnection(sConnection);
            }
            else
                return null;
			
            pDbConnection.Open();
            return pDbConnection;
		}
        /// <summary>
        /// The reader is closed and disposed before the connection, because a reader depends on its
        /// open connection. Either argument may be null and is then skipped, and Close is called
        /// only on a connection whose state is Open.
        /// </summary>
        public static void DisposeConnection(IDbConnection oDbConnection, IDataReader oFreader)
        {
            if (oFreader != null)
            {
                oFreader.Close();
                oFreader.Dispose();
            }

            if (oDbConnection != null)
            {
                if (oDbConnection.State == ConnectionState.Open)
                    oDbConnection.Close();
                oDbConnection.Dispose();
            }
        }
        /// <summary>
        /// Returns null when the command has no connection or its connection type is none of the
        /// three. The parameter is always an input parameter: short, int and long map to
        /// DbType.Int32, float and double map to DbType.Double, and any other type leaves DbType at
        /// the provider default. The returned parameter is not added to oDbCommand, so the caller
        /// must add it.
        /// </summary>
        public static IDataParameter CreateParameter(IDbCommand oDbCommand, string sName, Type eType, int iParameterSize)
        {
            if (oDbCommand.Connection == null)
                return null;

            IDataParameter oParameter = null;

            // Set only on the OLE DB branch. It gates the casts to OleDbParameter below, so for
            // ODBC and SQL Server iParameterSize is ignored.
            bool bCastParameterSize = false;
            Type tConnectionType = oDbCommand.Connection.GetType();

            if (tConnectionType == ms_tDsnDbConnectionType)
            {
                oParameter = new System.Data.Odbc.OdbcParameter();
            }
            else if (tConnectionType == ms_tSqlDbConnectionType)
            {
                oParameter = new System.Data.SqlClient.SqlParameter();
            }
            else if (tConnectionType == ms_tOleDbConnectionType)
            {
                oParameter = new System.Data.OleDb.OleDbParameter();
                bCastParameterSize = true;
            }
            else
                return null;
			
            oParameter.ParameterName = sName;
            oParameter.Direction = ParameterDirection.Input;

            if (eType == typeof(short)    
            ||  eType == typeof(int)  
            ||  eType == typeof(long)  )
            {
                oParameter.DbType = DbType.Int32;
            }
            else if (eType == typeof(float) 
            ||       eType == typeof(double)  )
            {
                oParameter.DbType = DbType.Double;
            }
            else if (eType == typeof(byte[]) )
            {
                oParameter.DbType = DbType.Binary;
                if (bCastParameterSize)
                    ((OleDbParameter)oParameter).Size = iParameterSize;
            }
            else if (eType == typeof(string) )
            {
                oParameter.DbType = DbType.String;
                if (bCastParameterSize)
                    ((OleDbParameter)oParameter).Size = iParameterSize;
            }
            return oParameter;
        }

        public static IDataParameter CreateParameter(IDbCommand oDbCommand, string sName, Type eType)
        {			
            // Strings get a default size of 512 and other types 0. The size only takes effect for
            // OLE DB string or byte[] parameters.
            int iParameterSize = (eType == typeof(string))? 512: 0;
            return CreateParameter(oDbCommand, sName, eType, iParameterSize);
        }

        /// <summary>
        /// Opens the connection first if it is not open and leaves it open for the caller. Returns
        /// null for a connection whose exact type is none of the three, and fills nothing itself.
        /// </summary>
        public static IDataAdapter CreateDataAdapter(IDbConnection oDbConnection, string sSQLQuery)
        {
            // conectar si no lo estaba
            if (oDbConnection.State != ConnectionState.Open)
                oDbConnection.Open();

			Type tConnectionType = oDbConnection.GetType();
			if (tConnectionType == ms_tDsnDbConnectionType)
			{
				return new OdbcDataAdapter(sSQLQuery, (OdbcConnection)oDbConnection);
			}
			else if (tConnectionType == ms_tSqlDbConnectionType)
			{
                return new SqlDataAdapter(sSQLQuery, (SqlConnection)oDbConnection);
			}
			else if (tConnectionType == ms_tOleDbConnectionType)
			{
                return new OleDbDataAdapter(sSQLQuery, (OleDbConnection)oDbConnection);
			}
            return null;
		}
        /// <summary>
        /// The connection opened here is returned through pDbConnection so the caller can dispose
        /// it after using the adapter.
        /// </summary>
        public static IDataAdapter CreateDataAdapter(string sConnection, string sSQLQuery, out IDbConnection pDbConnection)
        {
            pDbConnection = AdoHelper.OpenConnection(sConnection);
            return AdoHelper.CreateDataAdapter(pDbConnection, sSQLQuery);
        }

        /// <summary>
        /// Opens the connection if needed and runs the query as a reader that does not own the
        /// connection, so closing the reader leaves oDbConnection open.
        /// </summary>
        public static IDataReader OpenRecordset(IDbConnection oDbConnection, string sSQLQuery)
        {
			// conectar si no lo estaba
			if (oDbConnection.State != ConnectionState.Open)
				oDbConnection.Open();
			
			try
			{
				IDbCommand oDbCommand = oDbConnection.CreateCommand();
				oDbCommand.CommandText = sSQLQuery;
				return oDbCommand.ExecuteReader();
			}
			catch (InvalidOperationException e)
			{
				// On InvalidOperationException the query is retried once on a new connection built
				// from the same string; the reader closes that connection when it is closed.
				string er = e.Message;
				// volver a intentar!!
                return OpenOwnedRecordset(OpenConnection(oDbConnection.ConnectionString), sSQLQuery);
			}
            
		}

        /// <summary>
        /// Used for connections created inside this class. The reader is opened with
        /// CommandBehavior.CloseConnection, so closing it closes the connection. If CreateCommand
        /// or ExecuteReader throws, the connection is disposed before the exception is rethrown, so
        /// it is not left open.
        /// </summary>
        private static IDataReader OpenOwnedRecordset(IDbConnection oDbConnection, string sSQLQuery)
        {
            try
            {
                IDbCommand oDbCommand = oDbConnection.CreateCommand();
                oDbCommand.CommandText = sSQLQuery;
                return oDbCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                oDbConnection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// pDbConnection receives the opened connection, and closing the returned reader does not
        /// close it. If the retry path ran, the reader instead belongs to a separate connection
        /// that it closes itself.
        /// </summary>
        public static IDataReader OpenRecordset(string sConnection, string sSQLQuery, out IDbConnection pDbConnection)
        {
            pDbConnection = AdoHelper.OpenConnection(sConnection);
            return AdoHelper.OpenRecordset(pDbConnection, sSQLQuery);
		}

		/// <summary>
		/// Rewrites a SELECT so that its table is joined with a linked table described by the
		/// extended properties of oLkTableDef, then runs it. When oLkTableDef is null or the query
		/// is null or empty, the query runs unchanged.
		/// </summary>
		public static IDataReader OpenRecordset(IDbConnection oDbConnection, string sSQLQuery, DataTable oLkTableDef)
		{
		    if (oLkTableDef != null && sSQLQuery != null && sSQLQuery.Length > 0)
			{
				int i = 0;
				int n;
				// 1. estraer las propiedades extendidas
				string lkTableName		= (string)oLkTableDef.ExtendedProperties["User:Source Table Name"];
				string lkFieldName		= (string)oLkTableDef.ExtendedProperties["User:Source Field Name"];
				string rTableName		= (string)oLkTableDef.ExtendedProperties["Jet OLEDB:Remote Table Name"];
				string rFieldName		= (string)oLkTableDef.ExtendedProperties["User:Remote Field Name"];
                string lkProviderString = (string)oLkTableDef.ExtendedProperties["Jet OLEDB:Link Provider String"];
				string drivePath = string.Empty;
				string extendProps = string.Empty;
                string lkDrivePath = string.Empty;
                string lkExtendProps = string.Empty;

				// 2. lanzar la consulta mediante un alias de tabla
				//		SELECT Conductores.* FROM Conductores, Datos AS TMP_1 WHERE Conductores.codigo=TmpTable.id;
				string[] paramVals;

				// Scans the main connection string as semicolon-separated name=value pairs,
				// lower-casing the name. The keys data source, database and sourcedb set
				// drivePath, extended properties sets extendProps, and sourcetype=dbf sets
				// extendProps to "DBASE IV". A pair whose value holds another '=' splits into more
				// than two parts and is ignored, and a later match overwrites an earlier one.
				string datConn = oDbConnection.ConnectionString;
				paramVals = datConn.Split(new char[] {';'});
				for (i = 0, n = paramVals.GetLength(0); i < n; i++)
				{
					string str = paramVals[i];
                    string[] paramNameAndVal = str.Split(new char[] { '=' });
					if (paramNameAndVal.GetLength(0) == 2)
					{
						paramNameAndVal[0] = paramNameAndVal[0].ToLower();
                        if (paramNameAndVal[0] == "data source") // access parameter
                            drivePath = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "database") // odbc parameter
                            drivePath = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "sourcedb") // paradox parameter
                            drivePath = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "extended properties") // access parameter
                            extendProps = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "sourcetype") // access parameter
                        {
                            string temp = paramNameAndVal[1].ToLower();
                            if (temp == "dbf")
                                extendProps = "DBASE IV";
                        }
                    }
				}

                // The same scan on the link provider string fills lkDrivePath and lkExtendProps.
                paramVals = lkProviderString.Split(new char[] { ';' });
                for (i = 0, n = paramVals.GetLength(0); i < n; i++)
                {
                    string str = paramVals[i];
                    string[] paramNameAndVal = str.Split(new char[] { '=' });
                    if (paramNameAndVal.GetLength(0) == 2)
                    {
                        paramNameAndVal[0] = paramNameAndVal[0].ToLower();
                        if (paramNameAndVal[0] == "data source") // access parameter
                            lkDrivePath = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "database") // odbc parameter
                            lkDrivePath = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "sourcedb") // paradox parameter
                            lkDrivePath = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "extended properties") // access parameter
                            lkExtendProps = paramNameAndVal[1];
                        else if (paramNameAndVal[0] == "sourcetype") // access parameter
                        {
                            string temp = paramNameAndVal[1].ToLower();
                            if (temp == "dbf")
                                lkExtendProps = "DBASE IV";
                        }
                    }
                }

				// A trailing semicolon is removed so that the clauses appended later end the
				// statement.
				sSQLQuery = sSQLQuery.Trim();
				if (sSQLQuery[sSQLQuery.Length - 1] == ';')
					sSQLQuery = sSQLQuery.Substring(0, sSQLQuery.Length - 1); 

				// el resultado debería ser algo asi
				//       SELECT  Conductores.*
				//       FROM    Conductores, Datos AS TMP_1
                //       WHERE   Conductores.codigo=TMP_1.id;
                // ó bien
                //       SELECT  = Conductores.*
                //       FROM    Conductores, Datos AS TMP_1
                //       WHERE   Conductores.codigo=TMP_1.id AND Virtuales.Status=0 ;

				string upSQLQuery = sSQLQuery.ToUpper();
				// i0 is the start of the current clause, i1 the position of the next keyword, and
				// sqlState the clause starting at i0: 0 is select, 1 from, 2 where, and 3 or more
				// the tail. Searches run on the upper-cased copy, but substrings are cut from the
				// original, so positions match and the original case is kept.
				int i0 = 0, i1 = 0, sqlState = 0;
				string selectClause = string.Empty;
				string whereClause = string.Empty;
				string another = string.Empty;

                // The loop stops once i0 passes the query length. For i of 5 or more i1 is the
                // length, and the tail case then pushes i1 to Length + 1000, so i0 exceeds n. If
                // no GROUP BY, HAVING or ORDER BY exists, the tail ends up as an empty string.
                i = 0;
                // Keywords are searched in the fixed order FROM, WHERE, GROUP BY, HAVING,
                // ORDER BY, and each found position closes the clause started before it. For "SELECT
                // a FROM t WHERE x=1" the select clause is "SELECT a" and the where clause is "
                // WHERE x=1". The FROM part is dropped and rebuilt below.
                for (n = upSQLQuery.Length; n >= i0; i++)
                {
                    switch (i)
                    {
                        case 0:
                            i1 = upSQLQuery.IndexOf(" FROM ");
                            break;
                        case 1:
                            i1 = upSQLQuery.IndexOf(" WHERE ");
                            break;
                        case 2:
                            i1 = upSQLQuery.IndexOf(" GROUP BY ");
                            break;
                        case 3:
                            i1 = upSQLQuery.IndexOf(" HAVING ");
                            break;
                        case 4:
                            i1 = upSQLQuery.IndexOf(" ORDER BY ");
                            break;
                        default:
                            i1 = upSQLQuery.Length;
                            break;
                    }
                    // si hallamos ciertas palabras claves parseamos
                    if (i1 != -1)
                    {
                        switch (sqlState)
                        {
                            case 0: // select
                                selectClause = sSQLQuery.Substring(i0, i1 - i0);
                                break;
                            // The original FROM clause is discarded, and a new one is built from
                            // the linked table names below.
                            case 1: // from
                                break;
                            case 2: // where
                                whereClause = sSQLQuery.Substring(i0, i1 - i0);
                                break;
                            default: // the rest
                                // Keeps everything from the first of GROUP BY, HAVING or ORDER BY
                                // that was found. For "SELECT a FROM t WHERE x=1 ORDER BY a", FROM
                                // is at 8 and WHERE at 15, so selectClause is "SELECT a",
                                // whereClause is " WHERE x=1" and the tail is " ORDER BY a".
                                another = sSQLQuery.Substring(i0);
                                i1 = sSQLQuery.Length + 1000;
                                break;
                        }

                        i0 = i1;
                        sqlState = i + 1;
                    }
                }
				// 3. conectar
				IDbConnection pRemoteConnection = oDbConnection;
                // upSQLQuery is reused to hold the upper-cased extended properties of the main
                // connection. When they name dBase, Excel or text, the query runs on a new
                // connection opened from the link provider string. The remote table then becomes
                // the FROM table, and the local table is reached as TMP_1 through a
                // [props;Database=path].[table] reference.
                upSQLQuery = extendProps.ToUpper();
                if (upSQLQuery.IndexOf("DBASE") != -1 || upSQLQuery.IndexOf("EXCEL") != -1 || upSQLQuery.IndexOf("TEXT") != -1)
				{
                    pRemoteConnection = OpenConnection(lkProviderString);
					// Select-list references to [lkTableName].lkFieldName are redirected to the
					// TMP_1 alias, because that table is now the external one.
					selectClause = selectClause.Replace(string.Format("[{0}].{1}", lkTableName, lkFieldName), string.Format("[TMP_1].{0}", lkFieldName));
					if (upSQLQuery.IndexOf("DBASE") != -1)
					{
						// For dBase the table name becomes the file title of the short form of
						// drivePath\lkTableName.dbf, obtained through GetShortFileTitle.
						upSQLQuery = string.Format("{0}\\{1}.dbf", drivePath, lkTableName);
						lkTableName = GetShortFileTitle(upSQLQuery);
					}
                    // Example: selectClause "SELECT a", rTableName R, extendProps "dBASE IV",
                    // drivePath p and table title L give "SELECT a FROM [R], [dBASE
                    // IV;Database=p].[L] AS TMP_1 ".
                    sSQLQuery = selectClause + " FROM [" + rTableName + "], ";
                    sSQLQuery += string.Format("[{0};Database={1}].[{2}] AS TMP_1 ", extendProps, drivePath, lkTableName);
					// The join condition is added with AND to an existing WHERE, or otherwise
					// starts a new one. With whereClause " WHERE x=1", table R, rFieldName id and
					// lkFieldName code, the result is " WHERE x=1 AND [R].id=TMP_1.code ".
					sSQLQuery +=  ((whereClause.Length > 0) ? string.Format("{0} AND [{1}].{2}=TMP_1.{3} ", whereClause, rTableName, rFieldName, lkFieldName) : 
                        string.Format("  WHERE [{0}].{1}=TMP_1.{2} ", rTableName, rFieldName, lkFieldName));
					sSQLQuery += another;
				}
				else
				{
					// Otherwise the main connection is kept. lkTableName is the FROM table, and
					// the remote table is reached as TMP_1 through the link provider's extended
					// properties and path.
					sSQLQuery = selectClause + " FROM [" + lkTableName + "], ";
                    sSQLQuery += string.Format("[{0};Database={1}].[{2}] AS TMP_1 ", lkExtendProps, lkDrivePath, rTableName);
					sSQLQuery +=  ((whereClause.Length > 0) ? string.Format("{0} AND [{1}].{2}=TMP_1.{3} ", whereClause, lkTableName, lkFieldName, rFieldName) : 
										string.Format("  WHERE [{0}].{1}=TMP_1.{2} ", lkTableName, lkFieldName, rFieldName));
					sSQLQuery += another;
				}
				
				// 4. abrir el recordset remoto
				if (pRemoteConnection != oDbConnection)
					return OpenOwnedRecordset(pRemoteConnection, sSQLQuery);
				// A connection opened here goes to OpenOwnedRecordset so that closing the reader
				// closes it. The caller's own connection goes through OpenRecordset instead and
				// stays open.
				return OpenRecordset(pRemoteConnection, sSQLQuery);
			}
			return OpenRecordset(oDbConnection, sSQLQuery);
		}

		/// <summary>
		/// Opens the connection from sConnection and returns it through pDbConnection for the
		/// caller to release.
		/// </summary>
		public static IDataReader OpenRecordset(string sConnection, string sSQLQuery, DataTable oLkTableDef, out IDbConnection pDbConnection)
		{
			pDbConnection = OpenConnection(sConnection);
            return OpenRecordset(pDbConnection, sSQLQuery, oLkTableDef);
		}
		// devuelve los campos de una tabla en una lista
        public static string[] GetFieldNames(IDbConnection oDbConnection, string sTableName)
		{
			// Field names come from a SchemaOnly reader, so no rows are fetched. The reader is
			// closed and disposed before returning, while the connection stays open.
			IDataReader pRecordset = GetSchemaTable(oDbConnection, sTableName);

			ArrayList oNames = new System.Collections.ArrayList(pRecordset.FieldCount);
			for (int i = 0, n = pRecordset.FieldCount; i < n; i++)
				oNames.Add(pRecordset.GetName(i));

			pRecordset.Close();
			pRecordset.Dispose();

			return (string[])oNames.ToArray(typeof(string));
		}
        /// <summary>
        /// Opens its own connection, and closes and disposes it after reading the names.
        /// </summary>
        public static string[] GetFieldNames(string sConnection, string sTableName)
        {
            IDbConnection pDbConnection = OpenConnection(sConnection);
            string[] lsTableNames = GetFieldNames(pDbConnection, sTableName);
            pDbConnection.Close();
            pDbConnection.Dispose();
            return lsTableNames;
        }

		// devuelve los nombres de tabla en la base de datos en una lista
		public static string[] GetTableNames(IDbConnection oDbConnection)
		{
			// A null connection yields an empty array. Only connections that
			// ClassHelper.IsDerivedOfType matches to OleDbConnection are listed: SQL Server and
			// ODBC connections throw, and any other type gives an empty array.
			if (oDbConnection == null)
				return new string[0];

            if (ClassHelper.IsDerivedOfType(oDbConnection, typeof(OleDbConnection)) )
			{
                // The tables schema rowset is read without restrictions. The loop then finds the
                // TABLE_NAME and TABLE_TYPE columns by case-insensitive name and stops as soon as
                // both are found.
                DataTable tableSchema = ((OleDbConnection)oDbConnection).GetOleDbSchemaTable( OleDbSchemaGuid.Tables, null);
				ArrayList aList = new System.Collections.ArrayList(tableSchema.Rows.Count);
				int i0 = -1, i2 = -1;
				for (int i = 0, n = tableSchema.Columns.Count; i < n; i++)
				{
					string sClmName = tableSchema.Columns[i].ColumnName;
					if (string.Compare(sClmName, "TABLE_NAME", true) == 0)
						i0 = i;
					else if (string.Compare(sClmName, "TABLE_TYPE", true) == 0)
						i2 = i;
					// salimos si ya hemos obtenido los dos campos
					if (i0 != -1 && i2 != -1)
						break;
				}
				// Without a TABLE_TYPE column, every row's name is returned unfiltered.
				if (i2 == -1) // caso de un DBF
				{
					for (int i = 0, n = tableSchema.Rows.Count; i < n; i++)
					{
						object[] rowValues = tableSchema.Rows[i].ItemArray;
						aList.Add(rowValues[i0].ToString());
					}
				}
				else	// Caso de una BD Access
				{
					for (int i = 0, n = tableSchema.Rows.Count; i < n; i++)
					{
						object[] rowValues = tableSchema.Rows[i].ItemArray;
						string tableName = rowValues[i0].ToString();
						string tableType = rowValues[i2].ToString().ToUpper();
						// omitimos los sistemas
						if (tableName.Length > 0 && tableName[0] != '~')
						{
							if (string.Compare(tableType, "TABLE", true) == 0 || 
								string.Compare(tableType, "VIEW", true) == 0)
							aList.Add(tableName);
						}
					}
				}
				tableSchema.Dispose();
				return (string[])aList.ToArray(typeof(string));
			}
			else if (ClassHelper.IsDerivedOfType(oDbConnection, typeof(SqlConnection)) )
			{
				throw new System.Exception("SqlConnection::GetTableNames no implementado todavía!");
			}
			else if (ClassHelper.IsDerivedOfType(oDbConnection, typeof(OdbcConnection)) )
			{
				throw new System.Exception("OdbcConnection::GetTableNames no implementado todavía!");
			}
			return new string[0];
		}
        /// <summary>
        /// Opens its own connection for the listing, then closes and disposes it.
        /// </summary>
        public static string[] GetTableNames(string sConnection)
        {
            IDbConnection pDbConnection = OpenConnection(sConnection);
            string[] lsTableNames = GetTableNames(pDbConnection);
            pDbConnection.Close();
            pDbConnection.Dispose();
            return lsTableNames;
        }
		// devuelve si existe una determinada tabla
        public static bool HasTableName(IDbConnection oDbConnection, string sTableName)
		{
			// Compares case-insensitively against every listed name, so it inherits GetTableNames'
			// exceptions for SQL Server and ODBC connections.
			string[] asTables = GetTableNames(oDbConnection);
			foreach (string item in asTables)
			if (string.Compare(item, sTableName, true) == 0)
				return true;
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
		// abre un recordset de sólo lectura sobre la estructura de la tabla
		public static IDataReader GetSchemaTable(IDbConnection oDbConnection, string sTableName)
		{
			// conectar si no lo estaba
			if (oDbConnection.State != ConnectionState.Open)
				oDbConnection.Open();
			
			IDbCommand oDbCommand = oDbConnection.CreateCommand();

			// The name is wrapped in brackets unless it already contains '['. So "Datos" becomes
			// "SELECT * FROM [Datos];", while "[a].[b]" is used as written.
			if (sTableName.IndexOf('[') != -1)
				oDbCommand.CommandText = string.Format("SELECT * FROM {0};", sTableName);
			else
				oDbCommand.CommandText = string.Format("SELECT * FROM [{0}];", sTableName);

			// SchemaOnly returns column information without rows. The reader does not close the
			// connection.
			return oDbCommand.ExecuteReader(CommandBehavior.SchemaOnly);
		}
        /// <summary>
        /// Returns the opened connection so the caller can release it after the reader.
        /// </summary>
        public static IDataReader GetSchemaTable(string sConnection, string sTableName, out IDbConnection pDbConnection)
        {
            pDbConnection = AdoHelper.OpenConnection(sConnection);
            return AdoHelper.GetSchemaTable(pDbConnection, sTableName);
        }
        // parsea el IDataReader convirtiendolo en DataTable
        public static DataTable ConvertToDataTable(IDataReader oFreader)
        {
            // The new table has one column per data column of the reader.
            DataTable oTable = new DataTable();
            for (int i = 0; i < oFreader.FieldCount; i++)
                oTable.Columns.Add(oFreader.GetName(i), oFreader.GetFieldType(i));
            object[] oRowValues = new object[oFreader.FieldCount];
            // Reads to the end of the reader, which is left open and undisposed, so the caller
            // still owns it.
            while (oFreader.Read())
            {
                oFreader.GetValues(oRowValues);
                oTable.Rows.Add(oRowValues);
            }
            return oTable;
        }
        // mira si el IDbConnection actual es de Access 
        public static bool IsAccessSchemaTable(IDbConnection oDbConnection)
        {
            // Only a connection whose exact type is OleDbConnection can count as Access, and its
            // connection string is then checked.
            if (oDbConnection.GetType() != ms_tOleDbConnectionType)
                return false;
            // descomponer y mirar propiedad DataSource
            return IsAccessSchemaTable(oDbConnection.ConnectionString);
        }
        // mira si el IDbConnection actual es de Access 
        public static bool IsAccessSchemaTable(string sConnection)
        {
            // Decided by the first Data Source pair, whose name is compared case-insensitively:
            // "Data Source=x.mdb" gives true, and a value with no file extension gives false. A
            // string with no Data Source pair gives false.
            string[] paramVals = sConnection.Split(new char[] { ';' });
            for (int i = 0, n = paramVals.GetLength(0); i < n; i++)
            {
                string str = paramVals[i];
                string[] paramNameAndVal = str.Split(new char[] { '=' });
                if (paramNameAndVal.GetLength(0) == 2 && string.Compare(paramNameAndVal[0], "Data Source", true) == 0)
                    return System.IO.Path.HasExtension(paramNameAndVal[1]);
            }
            return false;
        }
        // extrae el autonumerico  de acces o bien el ultimo insert de SQLServer
        public static int GetLastIdentity(IDbConnection oDbConnection, IDbCommand oDbCommand, string sTableName, string sKyFieldName)
        {
            // For Access, the last key value is read with LAST(). Otherwise the row whose key
            // equals the maximum key is selected. Both run on the given command, overwriting its
            // CommandText, and the scalar is converted with ClassHelper.ToInt32.
            if (AdoHelper.IsAccessSchemaTable(oDbConnection))
            {
                oDbCommand.CommandText = string.Format("SELECT LAST({0}) AS rowid FROM [{1}];", sKyFieldName, sTableName);
                return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
            }

            oDbCommand.CommandText = (string.Format("SELECT {0} FROM [{1}] WHERE {0} = (SELECT Max({0}) FROM [{1}]);", sKyFieldName, sTableName));           
            return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
        }

        // Returns the maximal value of the key field
        public static int GetMaxFieldValue(IDbCommand oDbCommand, string sTableName, string sKyFieldName)
        {
            // Overwrites the command's CommandText, so the command must already have an open
            // connection.
            oDbCommand.CommandText = (string.Format("SELECT MAX({0}) AS max_id FROM [{1}];", sKyFieldName, sTableName));
            return ClassHelper.ToInt32(oDbCommand.ExecuteScalar());
        }
        public static int GetMaxFieldValue(IDbConnection oDbConnection, string sTableName, string sKyFieldName)
        {
            // A new connection is opened from the given connection's string, so the caller's
            // connection is left as it was. The new command and connection are disposed before
            // returning.
            oDbConnection = AdoHelper.OpenConnection(oDbConnection.ConnectionString);
            IDbCommand oDbCommand = oDbConnection.CreateCommand();

            int i32PointId = GetMaxFieldValue(oDbCommand, sTableName, sKyFieldName);
            oDbCommand.Dispose();
            oDbConnection.Close();
            oDbConnection.Dispose();
            return i32PointId;
        }
        // private implementations
        #region private implementations
        protected static IDbConnection CreateSqlConnection(string sAdoConnection)
        {
            // Rebuilds the string from its name=value pairs, dropping any Provider pair and any
            // part that does not split into exactly two around '='. For "Provider=X;Data
            // Source=s;Database=d" the result is "Data Source=s;Database=d;". If no pair survives,
            // the string stays null.
            string sMsSqlConnection = null;
            // elimina proveedor jet de access
			string[] paramVals = sAdoConnection.Split(new char[] {';'});
			for (int i = 0, n = paramVals.GetLength(0); i < n; i++)
			{
				string str = paramVals[i];
                string[] paramNameAndVal = str.Split(new char[] { '=' });
				if (paramNameAndVal.GetLength(0) == 2 && 
					string.Compare(paramNameAndVal[0], "Provider", true) != 0)
					sMsSqlConnection += paramVals[i] + ";";
			}
			return new SqlConnection( sMsSqlConnection );
        }
        protected static IDbConnection CreateOleConnection(string sAdoConnection)
        {
			return new OleDbConnection(sAdoConnection);
		}
		protected static IDbConnection CreateOdbcConnection(string sAdoConnection)
        {
            return new OdbcConnection( sAdoConnection );
        }
        // busca a que objeto de ADO pertenece la conexión
        private static Type GetProviderType(string sConnection)
        {
            // Case-insensitive substring tests in priority order. "DSN=maps;Database=x" selects
            // ODBC, "Server=s;Database=d" selects SQL Server, and a string with only Provider and
            // Data Source selects OLE DB.
            string upCompare = sConnection.ToUpper();
            if (upCompare.IndexOf("DSN=") != -1)
            {
                return ms_tDsnDbConnectionType;
            }
            else if (upCompare.IndexOf("DATABASE=") != -1)
            {
                return ms_tSqlDbConnectionType;
            }
            else 
            {
                return ms_tOleDbConnectionType;
            }
        }
        /// <summary>
        /// Win32 call that writes the short form of an existing path into the buffer and returns
        /// its length, or 0 on failure.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
		static extern int GetShortPathName(
			string longPath, 
			System.Text.StringBuilder shortPath,
			int shortPathLength);

		static string GetShortFileTitle(string longPath)
		{
			// The buffer is sized to the long path's length, and that length is passed as its
			// capacity. On a zero result or an empty short path, the long path is used instead.
			// Either way only the file name without extension is returned, so a short path ending
			// in "\CONDUC~1.DBF" gives "CONDUC~1".
			StringBuilder output = new StringBuilder(longPath.Length);
			if (GetShortPathName(longPath, output, longPath.Length) > 0)
			{
				string str = output.ToString();
				if (str == null || str.Length <= 0)
					str = longPath;

				return Path.GetFileNameWithoutExtension(str);
			}
			else
				return Path.GetFileNameWithoutExtension(longPath);
		}
        #endregion
    }
}
