/*
 * Routes database connection requests to provider classes registered under tags. A path to an
 * existing file is matched by its extension, and any other string by its "Provider Name" entry.
 * The static constructor of cDbProviderBase registers the OleDb and SqlDb providers into two
 * static dictionaries keyed by upper-cased tag. Each cConnectionStringProviderTag lazily creates
 * the provider instance that builds unopened connections, reports which connection types it owns
 * and hands out an iSqlSentenceBuilder for quoting names and formatting literals. The outer static
 * helpers wrap this lookup and add adapter creation, connection cloning and schema queries for
 * table and column names, and OleDb can bulk-insert a DataTable through one parameterized INSERT.
 */
using System;
using System.Collections.Generic;

namespace LORVETEC.Utils {
    internal static class DataBaseUtils {
        /// <summary>
        /// Returns null, after tracing the exception, when lookup or construction throws: for
        /// example, a non-file string without a "Provider Name" key makes the connection string
        /// builder's indexer throw. It also returns null, without tracing, when no registered tag
        /// matches. A returned connection is not opened.
        /// </summary>
        public static System.Data.Common.DbConnection GetConnection(string sConnectionString) {
            System.Data.Common.DbConnection oDbConnection = null;
            try {
                oDbConnection = DataBaseUtils.cDbProviderBase.CreateConnection(sConnectionString);
            }
            catch (Exception ex) {
                Tracer.WriteError(ex);
            }
            return oDbConnection;
        }
        /// <summary>
        /// Passes the string straight to the provider lookup, so unlike GetConnection, lookup
        /// exceptions reach the caller here.
        /// </summary>
        public static DataBaseUtils.iSqlSentenceBuilder GetSqlSequenceBuilder(string sConnectionString) {
            return DataBaseUtils.cDbProviderBase.GetSqlSequenceBuilder(sConnectionString);
        }
        /// <summary>
        /// Finds the dialect by asking each registered provider whether it owns the connection's
        /// concrete type, and returns null when none does.
        /// </summary>
        public static DataBaseUtils.iSqlSentenceBuilder GetSqlSequenceBuilder(System.Data.Common.DbConnection oDbConnection) {
            return DataBaseUtils.cDbProviderBase.GetSqlSequenceBuilder(oDbConnection);
        }
        /// <summary>
        /// The select command starts with empty text.
        /// </summary>
        public static System.Data.Common.DbDataAdapter GetAdapter(System.Data.Common.DbConnection oDbConnection) {
            return GetAdapter("", oDbConnection);
        }
        /// <summary>
        /// Only OleDb and SqlClient connections are recognized; any other connection type, and
        /// null, yield a null adapter. The adapter is bound to the given connection object itself.
        /// </summary>
        public static System.Data.Common.DbDataAdapter GetAdapter(string selectCommandText, System.Data.Common.DbConnection oDbConnection) {
            System.Data.Common.DbDataAdapter oAdapter = null;
            if (oDbConnection is System.Data.OleDb.OleDbConnection) {
                oAdapter = new System.Data.OleDb.OleDbDataAdapter(selectCommandText, (System.Data.OleDb.OleDbConnection)oDbConnection);
            }
            else if (oDbConnection is System.Data.SqlClient.SqlConnection) {
                oAdapter = new System.Data.SqlClient.SqlDataAdapter(selectCommandText, (System.Data.SqlClient.SqlConnection)oDbConnection);
            }
            return oAdapter;
        }
        /// <summary>
        /// Creates a new, unopened connection of the same concrete type from the source's
        /// ConnectionString property, so it can be opened and closed independently of the source.
        /// Unsupported types and null yield null.
        /// </summary>
        public static System.Data.Common.DbConnection CloneConnection(System.Data.Common.DbConnection oDbConnection) {
            System.Data.Common.DbConnection oClone = null;
            if (oDbConnection is System.Data.OleDb.OleDbConnection) {
                oClone = new System.Data.OleDb.OleDbConnection(oDbConnection.ConnectionString);
            }
            else if (oDbConnection is System.Data.SqlClient.SqlConnection) {
                oClone = new System.Data.SqlClient.SqlConnection(oDbConnection.ConnectionString);
            }
            return oClone;
        }

        /// <summary>
        /// Registry entry binding a tag to a provider type. IsFile picks which of the two
        /// registries holds it: file tags are matched against a file extension without its dot, the
        /// others against the "Provider Name" key of a connection string.
        /// </summary>
        public class cConnectionStringProviderTag {
            bool m_bIsFile;
            System.Type m_oType;
            string m_sAlias = "";
            string m_sTag = "";
            /// <summary>
            /// Cached provider instance, filled on first access of Instance.
            /// </summary>
            DataBaseUtils.iConnectionStringProvider m_piInstance;
            public cConnectionStringProviderTag(string sTag, bool bIsFile, System.Type oType, String sAlias) {
                m_sAlias = sAlias;
                m_sTag = sTag;
                m_bIsFile = bIsFile;
                m_oType = oType;
            }
            public string Alias {
                get { return m_sAlias; }
            }
            public string Tag {
                get { return m_sTag; }
            }
            public bool IsFile {
                get { return m_bIsFile; }
            }
            public System.Type Type {
                get { return m_oType; }
            }
            /// <summary>
            /// Returns null when the provider type cannot be obtained as an
            /// iConnectionStringProvider; otherwise returns the provider's list of expected
            /// connection string keys.
            /// </summary>
            public List<cConnectionStringTag> GetConnectionStringTags() {
                List<cConnectionStringTag> lTags = null;
                if (Instance != null) {
                    lTags = Instance.GetConnectionStringTags();
                }

                return lTags;
            }
            /// <summary>
            /// False when no provider instance is available.
            /// </summary>
            public bool IsConnectionStringAccepted(string sConnectionString) {
                bool bIsAccepted = false;
                if (Instance != null) {
                    bIsAccepted = Instance.IsConnectionStringAccepted(sConnectionString);
                }

                return bIsAccepted;
            }
            /// <summary>
            /// Created lazily through SystemUtils.CreateInstance and cast with as. A result that is
            /// not an iConnectionStringProvider leaves the field null, so creation is tried again
            /// on each later access. Each tag caches its own instance, so OleDb's file tag and
            /// string tag hold separate OleDb objects, and neither is the object used during
            /// registration.
            /// </summary>
            public DataBaseUtils.iConnectionStringProvider Instance {
                get {
                    if (m_piInstance == null) {
                        m_piInstance = SystemUtils.CreateInstance(m_oType) as DataBaseUtils.iConnectionStringProvider;
                    }
                    return m_piInstance;
                }
            }
        }
        /// <summary>
        /// One key a connection string may contain, with flags and an optional default value, as
        /// listed by a provider's GetConnectionStringTags.
        /// </summary>
        public class cConnectionStringTag {
            string m_sTag = "";
            cConnectionStringTag.eFlags m_oFlags = cConnectionStringTag.eFlags.None;
            string m_sDefaultValue = "";
            /// <summary>
            /// Flags combine bitwise, so a key can be both Required and Password (value 3).
            /// </summary>
            [System.Flags]
            public enum eFlags {
                None = 0x00,
                Required = 0x01,
                Password = 0x02
            };

            /// <summary>
            /// Leaves Tag and DefaultValue empty and the flags None.
            /// </summary>
            public cConnectionStringTag() {
            }
            public cConnectionStringTag(string sTag) {
                m_sTag = sTag;
            }
            /// <summary>
            /// Chains to the full constructor with an empty default value.
            /// </summary>
            public cConnectionStringTag(string sTag, cConnectionStringTag.eFlags oFlags) : this(sTag, oFlags, "") {
            }
            public cConnectionStringTag(string sTag, string sDefaultValue) : this(sTag, eFlags.None, sDefaultValue) {
            }
            public cConnectionStringTag(string sTag, cConnectionStringTag.eFlags oFlags, string sDefaultValue) {
                m_sTag = sTag;
                m_oFlags = oFlags;
                m_sDefaultValue = sDefaultValue;
            }
            public string Tag {
                get {
                    return m_sTag;
                }
                set {
                    m_sTag = value;
                }
            }
            /// <summary>
            /// Setting true ORs the Required bit in and setting false clears it; the Password bit
            /// is left untouched either way.
            /// </summary>
            public bool Required {
                get {
                    return HasFlag(eFlags.Required);
                }
                set {
                    if (value) { SetFlag(eFlags.Required); }
                    else { ResetFlag(eFlags.Required); }
                }
            }
            public string DefaultValue {
                get {
                    return m_sDefaultValue;
                }
                set {
                    m_sDefaultValue = value;
                }
            }
            public cConnectionStringTag.eFlags Flags {
                get {
                    return m_oFlags;
                }
                set {
                    m_oFlags = value;
                }
            }
            public bool HasFlag(cConnectionStringTag.eFlags oFlags) {
                return SystemUtils.HasFlag<cConnectionStringTag.eFlags>(m_oFlags, oFlags);
            }
            /// <summary>
            /// Adds the given bits and returns the combined flags: starting from None, setting
            /// Required and then Password gives 3.
            /// </summary>
            public cConnectionStringTag.eFlags SetFlag(cConnectionStringTag.eFlags oFlags) {
                m_oFlags |= oFlags;
                return m_oFlags;
            }
            /// <summary>
            /// Clears only the given bits: with Required|Password (3), resetting Required leaves
            /// Password (2).
            /// </summary>
            public cConnectionStringTag.eFlags ResetFlag(cConnectionStringTag.eFlags oFlags) {
                m_oFlags &= ~oFlags;
                return m_oFlags;
            }
        }
        /// <summary>
        /// Base of both providers. It holds the two static registries and resolves a connection
        /// string or file path to the provider that builds the connection. Subclasses supply their
        /// tags, the keys they expect, acceptance and ownership tests, and a dialect helper.
        /// </summary>
        public abstract class cDbProviderBase : DataBaseUtils.iDBConnectionStringProvider {
            /// <summary>
            /// Keyed by upper-cased tag; holds the non-file tags that are matched against the
            /// "Provider Name" key.
            /// </summary>
            internal static System.Collections.Generic.Dictionary<string, cConnectionStringProviderTag> m_mRegisteredConnectionStringTypes = new System.Collections.Generic.Dictionary<string, cConnectionStringProviderTag>();
            /// <summary>
            /// Keyed by upper-cased file extension without the dot, such as MDB.
            /// </summary>
            internal static System.Collections.Generic.Dictionary<string, cConnectionStringProviderTag> m_mRegisteredFileTypes = new System.Collections.Generic.Dictionary<string, cConnectionStringProviderTag>();

            #region Registr
            /// <summary>
            /// Static field initializers run before this body, so both dictionaries exist when each
            /// provider registers its tags. The body runs once, before any static member is first
            /// used, so every lookup sees the OleDb and SqlDb tags. A clashing tag throws here,
            /// which makes the type initializer fail.
            /// </summary>
            static cDbProviderBase() {
                new DataBaseUtils.OleDb().RegisterFactory();
                new DataBaseUtils.SqlDb().RegisterFactory();
            }
            static void RegisterFactory(List<cConnectionStringProviderTag> lTags) {
                foreach (cConnectionStringProviderTag oTag in lTags) {
                    RegisterFactory(oTag);
                }
            }
            /// <summary>
            /// Chooses the file or connection-string registry by IsFile and stores the tag under
            /// its upper-cased name; for example, the OleDb string tag is stored as
            /// SYSTEM.DATA.OLEDB. Registering the same tag object again does nothing, while a
            /// different object with the same name and kind throws, so two providers cannot claim
            /// one tag.
            /// </summary>
            static void RegisterFactory(cConnectionStringProviderTag oTag) {
                System.Collections.Generic.Dictionary<string, cConnectionStringProviderTag> mRegisteredTypes = null;
                if (oTag.IsFile) {
                    mRegisteredTypes = m_mRegisteredFileTypes;
                }
                else {
                    mRegisteredTypes = m_mRegisteredConnectionStringTypes;
                }
                string sTag = oTag.Tag.ToUpper();
                cConnectionStringProviderTag oTagFounded = null;
                if (mRegisteredTypes.TryGetValue(sTag, out oTagFounded) == true) {
                    if (oTag != oTagFounded) {
                        throw new Exception("Connection Tag Already registered by other Factory. " + oTag.Tag + " IsFile: " + oTag.IsFile.ToString());
                    }
                }
                else {
                    mRegisteredTypes[sTag] = oTag;
                }
            }
            /// <summary>
            /// Registers every tag this provider returns from GetTags; the static constructor calls
            /// it once per provider.
            /// </summary>
            void RegisterFactory() {
                RegisterFactory(GetTags());
            }
            #endregion

            #region Interface
            /// <summary>
            /// Receives the matched tag and the original string, which may be a file path rather
            /// than a connection string.
            /// </summary>
            protected abstract System.Data.Common.DbConnection CreateConnection_Internal(cConnectionStringProviderTag oTag, string sConnectionString);
            /// <summary>
            /// Resolves the tag, then asks that tag's cached provider instance to build the
            /// connection. Returns null when no tag matches; exceptions from the lookup propagate.
            /// </summary>
            public static System.Data.Common.DbConnection CreateConnection(string sConnectionString) {
                System.Data.Common.DbConnection oDbConnection = null;

                cConnectionStringProviderTag oTag = GetProviderTag(sConnectionString);
                if (oTag != null) {
                    cDbProviderBase oInstance = oTag.Instance as cDbProviderBase;
                    oDbConnection = oInstance.CreateConnection_Internal(oTag, sConnectionString);
                }

                return oDbConnection;
            }
            /// <summary>
            /// Returns the tag's provider only if it implements iDBConnectionStringProvider, and
            /// null when no tag matches.
            /// </summary>
            public static DataBaseUtils.iDBConnectionStringProvider GetProvider(string sConnectionString) {
                DataBaseUtils.iDBConnectionStringProvider oProvider = null;

                cConnectionStringProviderTag oTag = GetProviderTag(sConnectionString);
                if (oTag != null) {
                    oProvider = oTag.Instance as DataBaseUtils.iDBConnectionStringProvider;
                }

                return oProvider;
            }
            /// <summary>
            /// An existing file path selects the file registry and its extension: "data.mdb" gives
            /// "mdb", then MDB. Any other string is parsed, and its "Provider Name" value is used,
            /// so "Provider Name=System.Data.SqlClient;Data Source=srv" gives
            /// SYSTEM.DATA.SQLCLIENT. Matching ignores case because registration and lookup both
            /// upper-case. A missing key or unparseable string throws from the builder; an unknown
            /// name, or a file with no extension, returns null.
            /// </summary>
            public static cConnectionStringProviderTag GetProviderTag(string sConnectionString) {
                cConnectionStringProviderTag oTag = null;
                System.Collections.Generic.Dictionary<string, cConnectionStringProviderTag> mRegisteredTypes = null;
                string sProviderName = "";

                if (System.IO.File.Exists(sConnectionString) == true) {
                    mRegisteredTypes = m_mRegisteredFileTypes;
                    sProviderName = System.IO.Path.GetExtension(sConnectionString).Trim('.');
                }
                else {
                    mRegisteredTypes = m_mRegisteredConnectionStringTypes;
                    System.Data.Common.DbConnectionStringBuilder oConnectionStringBuilder = new System.Data.Common.DbConnectionStringBuilder();
                    oConnectionStringBuilder.ConnectionString = sConnectionString;
                    sProviderName = oConnectionStringBuilder["Provider Name"].ToString();
                }
                sProviderName = sProviderName.ToUpper();
                mRegisteredTypes.TryGetValue(sProviderName, out oTag);

                return oTag;
            }
            /// <summary>
            /// Returns the matched provider's shared dialect helper, or null when no tag matches.
            /// </summary>
            public static DataBaseUtils.iSqlSentenceBuilder GetSqlSequenceBuilder(string sConnectionString) {
                DataBaseUtils.iSqlSentenceBuilder oSqlSentenceBuilder = null;

                DataBaseUtils.cDbProviderBase oProvider = GetProvider(sConnectionString) as DataBaseUtils.cDbProviderBase;
                if (oProvider != null) {
                    oSqlSentenceBuilder = oProvider.SqlSentenceBuilder;
                }

                return oSqlSentenceBuilder;
            }
            /// <summary>
            /// Scans the connection-string tags before the file tags and returns the helper of the
            /// first provider whose IsOwnedConnection accepts the connection. This creates any
            /// tag's provider instance not yet created. An OleDbConnection matches the OleDb string
            /// tag and a SqlConnection the SqlDb tag; any other type returns null.
            /// </summary>
            public static DataBaseUtils.iSqlSentenceBuilder GetSqlSequenceBuilder(System.Data.Common.DbConnection oDbConnection) {
                DataBaseUtils.iDBConnectionStringProvider oDBConnectionStringProvider;
                DataBaseUtils.iSqlSentenceBuilder oSqlSentenceBuilder;
                foreach (cConnectionStringProviderTag oTag in m_mRegisteredConnectionStringTypes.Values) {
                    oDBConnectionStringProvider = oTag.Instance as DataBaseUtils.iDBConnectionStringProvider;
                    if (oDBConnectionStringProvider != null && oDBConnectionStringProvider.IsOwnedConnection(oDbConnection) == true) {
                        oSqlSentenceBuilder = oDBConnectionStringProvider.SqlSentenceBuilder;
                        return oSqlSentenceBuilder;
                    }
                }
                foreach (cConnectionStringProviderTag oTag in m_mRegisteredFileTypes.Values) {
                    oDBConnectionStringProvider = oTag.Instance as DataBaseUtils.iDBConnectionStringProvider;
                    if (oDBConnectionStringProvider != null && oDBConnectionStringProvider.IsOwnedConnection(oDbConnection) == true) {
                        oSqlSentenceBuilder = oDBConnectionStringProvider.SqlSentenceBuilder;
                        return oSqlSentenceBuilder;
                    }
                }
                return null;
            }

            #endregion

            /// <summary>
            /// Removes the "Provider Name" routing key, which only this registry uses, before the
            /// string reaches an ADO.NET connection; DbConnectionStringBuilder rebuilds the
            /// remaining entries. "Provider Name=System.Data.SqlClient;Data Source=srv;Initial
            /// Catalog=db" keeps only its Data Source and Initial Catalog entries. A string without
            /// the key passes through the builder, and one that cannot be parsed is returned
            /// unchanged.
            /// </summary>
            protected static string NormalizeConnectionString(string sConnectionString) {                
                string connstring = sConnectionString;
                try {
                    System.Data.Common.DbConnectionStringBuilder oConnectionStringBuilder = new System.Data.Common.DbConnectionStringBuilder();
                    oConnectionStringBuilder.ConnectionString = sConnectionString;
                    oConnectionStringBuilder.Remove("Provider Name");
                    connstring = oConnectionStringBuilder.ConnectionString;
                }
                catch {
                }

                return connstring;
            }
            /// <summary>
            /// Returns the "Provider Name" value, or an empty string when the key is missing or the
            /// string does not parse, since every exception is swallowed.
            /// </summary>
            public string GetProviderName(string sConnectionString) {                
                string sProviderName = "";
                try {
                    System.Data.Common.DbConnectionStringBuilder oConnectionStringBuilder = new System.Data.Common.DbConnectionStringBuilder();
                    oConnectionStringBuilder.ConnectionString = sConnectionString;
                    sProviderName = oConnectionStringBuilder["Provider Name"].ToString();
                }
                catch {
                }
                
                return sProviderName;
            }

            #region iConnectionStringProvider Miembros
            /// <summary>
            /// Tags this provider registers; read once, during static initialization.
            /// </summary>
            public abstract System.Collections.Generic.List<DataBaseUtils.cConnectionStringProviderTag> GetTags();
            public abstract System.Collections.Generic.List<cConnectionStringTag> GetConnectionStringTags();
            public abstract bool IsConnectionStringAccepted(string sConnectionString);

            /// <summary>
            /// Lets GetSqlSequenceBuilder map an existing connection back to its provider by the
            /// connection's concrete type.
            /// </summary>
            public abstract bool IsOwnedConnection(System.Data.Common.DbConnection oDbConnection);
            public abstract iSqlSentenceBuilder SqlSentenceBuilder { get; }

            #endregion
        }

        #region ConnectionStringProvider
        /// <summary>
        /// Reports which keys a connection string needs and whether a given string belongs to the
        /// provider; iDBConnectionStringProvider adds connection ownership and the dialect helper.
        /// </summary>
        public interface iConnectionStringProvider {
            System.Collections.Generic.List<DataBaseUtils.cConnectionStringProviderTag> GetTags();
            System.Collections.Generic.List<DataBaseUtils.cConnectionStringTag> GetConnectionStringTags();
            bool IsConnectionStringAccepted(string sConnectionString);
        }
        public interface iDBConnectionStringProvider : DataBaseUtils.iConnectionStringProvider {
            bool IsOwnedConnection(System.Data.Common.DbConnection oDbConnection);
            DataBaseUtils.iSqlSentenceBuilder SqlSentenceBuilder { get; }
        }
        #endregion

        #region SqlSentenceBuilder
        /// <summary>
        /// Dialect helper that turns values and names into SQL text and parses values read back
        /// from the database.
        /// </summary>
        public interface iSqlSentenceBuilder {
            string BoolValue(bool bValue);
            bool ParseBool(object oValue);
            string DateValue(System.DateTime oDate);
            System.DateTime ParseDate(object oValue);
            string TableName(string sTableName);
            string FieldName(string sFieldName);
            string FieldName(string sTableName, string sFieldName);
            
        }
        #endregion

        #region OleDb
        /// <summary>
        /// Jet provider, registered under the file extension MDB and under the Provider Name
        /// System.Data.OleDb; both tags resolve to this type.
        /// </summary>
        public class OleDb : cDbProviderBase {
            static cConnectionStringProviderTag g_oFileTag = new cConnectionStringProviderTag("MDB", true, typeof(DataBaseUtils.OleDb), "Fichero Access");
            public static cConnectionStringProviderTag DefaultFileTag {
                get { return g_oFileTag; }
            }
            static cConnectionStringProviderTag g_oStringTag = new cConnectionStringProviderTag("System.Data.OleDb", false, typeof(DataBaseUtils.OleDb), "OleDb");
            public static cConnectionStringProviderTag DefaultConnectionStringTag {
                get { return g_oStringTag; }
            }
            /// <summary>
            /// Static initializers run in textual order, so both tags are already built when this
            /// list is created.
            /// </summary>
            static System.Collections.Generic.List<cConnectionStringProviderTag> g_lTags = new System.Collections.Generic.List<cConnectionStringProviderTag>(new cConnectionStringProviderTag[] { g_oFileTag, g_oStringTag });

            public override List<cConnectionStringProviderTag> GetTags() {
                return g_lTags;
            }
            /// <summary>
            /// Provider defaults to the Jet 4.0 OLE DB provider; Data Source has no default.
            /// </summary>
            public override List<cConnectionStringTag> GetConnectionStringTags() {
                List<cConnectionStringTag> lTags = new List<cConnectionStringTag>();
                lTags.Add(new cConnectionStringTag("Provider", cConnectionStringTag.eFlags.Required, "Microsoft.Jet.OLEDB.4.0"));
                lTags.Add(new cConnectionStringTag("Data Source", cConnectionStringTag.eFlags.Required));

                return lTags;
            }
            /// <summary>
            /// A file is accepted only with the .mdb extension, compared case-insensitively by
            /// upper-casing. Otherwise the Provider Name must equal System.Data.OleDb exactly, case
            /// included; a string that does not parse is rejected because GetProviderName then
            /// returns an empty string.
            /// </summary>
            public override bool IsConnectionStringAccepted(string sConnectionString) {
                bool bIsAccepted = false;
                if (System.IO.File.Exists(sConnectionString) == true) {
                    string sExt = System.IO.Path.GetExtension(sConnectionString).ToUpper().Trim('.');
                    bIsAccepted = (sExt == g_oFileTag.Tag) ? true : false;
                }
                else {
                    bIsAccepted = (GetProviderName(sConnectionString) == g_oStringTag.Tag) ? true : false;
                }
                return bIsAccepted;
            }

            public override bool IsOwnedConnection(System.Data.Common.DbConnection oDbConnection) {
                return oDbConnection is System.Data.OleDb.OleDbConnection;
            }
            /// <summary>
            /// One stateless helper shared by every OleDb instance.
            /// </summary>
            static cSqlSentenceBuilder g_oSqlSentenceBuilder = new cSqlSentenceBuilder();
            public override iSqlSentenceBuilder SqlSentenceBuilder {
                get { return g_oSqlSentenceBuilder; }
            }

            /// <summary>
            /// A path to an existing file is first expanded into a full Jet connection string. In
            /// both cases GetConnection strips Provider Name and builds an unopened
            /// OleDbConnection; the tag is not used.
            /// </summary>
            protected override System.Data.Common.DbConnection CreateConnection_Internal(cConnectionStringProviderTag oTag, string sConnectionString) {
                System.Data.Common.DbConnection oDbConnection = null;

                if (System.IO.File.Exists(sConnectionString) == true) {
                    sConnectionString = GetConnectionString(sConnectionString);
                }

                oDbConnection = GetConnection(sConnectionString);
                return oDbConnection;
            }

            /// <summary>
            /// Includes Provider Name so that the result routes back to this provider through
            /// DataBaseUtils.GetConnection. For "db.mdb" it gives "Provider
            /// Name=System.Data.OleDb;Provider=Microsoft.Jet.OLEDB.4.0;Data Source=db.mdb".
            /// </summary>
            public static string GetConnectionString(string fileName) {
                return "Provider Name=System.Data.OleDb;Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileName;
            }

            /// <summary>
            /// Goes through the registry, so exceptions are traced and null is returned, as in
            /// DataBaseUtils.GetConnection.
            /// </summary>
            public static System.Data.Common.DbConnection GetConnectionFromFile(string fileName) {
                return DataBaseUtils.GetConnection(GetConnectionString(fileName));
            }

            public static System.Data.Common.DbConnection GetConnection(string sConnectionString) {

                sConnectionString = NormalizeConnectionString(sConnectionString);
                return new System.Data.OleDb.OleDbConnection(sConnectionString);
            }

            public static string DateToString(System.DateTime oDate) {
                return g_oSqlSentenceBuilder.DateValue(oDate);
            }

            /// <summary>
            /// Inserts every row of oDataTable into tableName, running one parameterized command
            /// per row, and leaves hidden columns out. Names are wrapped in brackets with any ']'
            /// doubled. Parameter order matches column order because both loops walk Columns the
            /// same way and OleDb binds '?' placeholders by position. The connection is opened only
            /// if it was closed, and is closed again after the last row.
            /// </summary>
            public static void FillTable(System.Data.DataTable oDataTable, string tableName, System.Data.Common.DbConnection oDbConnection) {
                string sqlInsert = "INSERT INTO [" + tableName.Replace("]", "]]") + "] (";

                int nCols = 0;
                for (int i = 0; i < oDataTable.Columns.Count; i++) {
                    System.Data.DataColumn oCol = oDataTable.Columns[i];
                    if (oCol.ColumnMapping != System.Data.MappingType.Hidden) {
                        if (nCols > 0) {
                            sqlInsert += ", ";
                        }
                        sqlInsert += "[" + oCol.ColumnName.Replace("]", "]]") + "]";
                        nCols++;
                    }
                }

                // For a table T with visible columns Id and Name, the finished text is "INSERT
                // INTO [T] ([Id], [Name]) VALUES ( ?,  ?)".
                sqlInsert += ") VALUES (";

                for (int i = 0; i < nCols; i++) {
                    if (i > 0) {
                        sqlInsert += ", ";
                    }
                    sqlInsert += " ?";
                }

                sqlInsert += ")";

                System.Data.Common.DbCommand cmd = oDbConnection.CreateCommand();
                cmd.CommandText = sqlInsert;
                foreach (System.Data.DataColumn oCol in oDataTable.Columns) {
                    if (oCol.ColumnMapping != System.Data.MappingType.Hidden) {
                        System.Data.OleDb.OleDbParameter pr = new System.Data.OleDb.OleDbParameter();
                        pr.ParameterName = oCol.ColumnName;
                        // Only string, int, double and DateTime columns set an explicit OleDbType;
                        // other column types keep the parameter's default type.
                        if (oCol.DataType == typeof(string)) {
                            pr.OleDbType = System.Data.OleDb.OleDbType.VarWChar;
                        }
                        else if (oCol.DataType == typeof(int)) {
                            pr.OleDbType = System.Data.OleDb.OleDbType.Integer;
                        }
                        else if (oCol.DataType == typeof(double)) {
                            pr.OleDbType = System.Data.OleDb.OleDbType.Double;
                        }
                        else if (oCol.DataType == typeof(System.DateTime)) {
                            pr.OleDbType = System.Data.OleDb.OleDbType.Date;
                        }

                        cmd.Parameters.Add(pr);
                    }
                }

                object oParamValue;
                bool bOwnConnection = false;
                if (oDbConnection.State == System.Data.ConnectionState.Closed) {
                    bOwnConnection = true;
                    oDbConnection.Open();
                }

                foreach (System.Data.DataRow oRow in oDataTable.Rows) {

                    // Each value is looked up by the parameter name, which equals its column name.
                    foreach (System.Data.OleDb.OleDbParameter oParam in cmd.Parameters) {
                        oParamValue = null;
                        try {
                            oParamValue = oRow[oParam.ParameterName];
                            // Empty strings in text columns are stored as NULL rather than as
                            // empty text.
                            if (oParam.OleDbType == System.Data.OleDb.OleDbType.VarWChar && oParamValue != System.DBNull.Value && System.Convert.ToString(oParamValue) == "") {
                                oParamValue = System.DBNull.Value;
                            }
                        }
                        catch {
                            // A failed lookup stores NULL for this parameter instead of stopping
                            // the insert.
                            oParamValue = System.DBNull.Value;
                        }
                        oParam.Value = oParamValue;
                    }

                    // One round trip per row, in the order of the Rows collection.
                    cmd.ExecuteNonQuery();
                }

                if (bOwnConnection == true) {
                    oDbConnection.Close();
                }
            }

            /// <summary>
            /// Jet dialect: booleans as 1 or 0, dates as #yyyy-MM-dd# literals, names in brackets,
            /// and table and field joined with '!'.
            /// </summary>
            private class cSqlSentenceBuilder : iSqlSentenceBuilder {

                public string BoolValue(bool bValue) {
                    return bValue ? "1" : "0";
                }

                /// <summary>
                /// Any nonzero value reads as true and null gives false; Convert.ToInt32 throws for
                /// values it cannot convert, such as DBNull.
                /// </summary>
                public bool ParseBool(object oValue) {
                    return (System.Convert.ToInt32(oValue) == 0) ? false : true;
                }

                /// <summary>
                /// The time of day is dropped from the literal.
                /// </summary>
                public string DateValue(System.DateTime oDate) {
                    return "#" + oDate.ToString("yyyy-MM-dd") + "#";
                }
                public System.DateTime ParseDate(object oValue) {
                    return System.Convert.ToDateTime(oValue);
                }
                /// <summary>
                /// Strips any leading '[' and trailing ']' before bracketing, so "Orders" and
                /// "[Orders]" both give "[Orders]"; brackets inside the name stay as they are.
                /// </summary>
                public string TableName(string sTableName) {
                    return "[" + sTableName.TrimStart('[').TrimEnd(']') + "]";
                }
                public string FieldName(string sFieldName) {
                    return "[" + sFieldName.TrimStart('[').TrimEnd(']') + "]";
                }
                /// <summary>
                /// Joins with '!', so ("Orders", "Id") gives "[Orders]![Id]".
                /// </summary>
                public string FieldName(string sTableName, string sFieldName) {
                    return TableName(sTableName) + "!" + FieldName(sFieldName);
                }
            }

        }
        #endregion

        #region SqlDb
        /// <summary>
        /// SQL Server provider, registered only under the Provider Name System.Data.SqlClient, so
        /// file paths never route here.
        /// </summary>
        public class SqlDb : cDbProviderBase {
            static cConnectionStringProviderTag g_oStringTag = new cConnectionStringProviderTag("System.Data.SqlClient", false, typeof(DataBaseUtils.SqlDb), "SQL Server");
            public static cConnectionStringProviderTag DefaultConnectionStringTag {
                get { return g_oStringTag; }
            }
            static System.Collections.Generic.List<cConnectionStringProviderTag> g_lTags = new System.Collections.Generic.List<cConnectionStringProviderTag>(new cConnectionStringProviderTag[] { g_oStringTag });

            public override List<cConnectionStringProviderTag> GetTags() {
                return g_lTags;
            }
            /// <summary>
            /// Keys a SQL Server connection string is expected to carry, with Provider Name
            /// defaulting to this provider's tag. User uses the (tag, default) constructor and so
            /// has no flags; Password carries the Password flag but is not Required.
            /// </summary>
            public override List<cConnectionStringTag> GetConnectionStringTags() {
                List<cConnectionStringTag> lTags = new List<cConnectionStringTag>();
                lTags.Add(new cConnectionStringTag("Provider Name", cConnectionStringTag.eFlags.Required, "System.Data.SqlClient"));
                lTags.Add(new cConnectionStringTag("Data Source", cConnectionStringTag.eFlags.Required));
                lTags.Add(new cConnectionStringTag("Initial Catalog", cConnectionStringTag.eFlags.Required));
                lTags.Add(new cConnectionStringTag("Integrated Security", cConnectionStringTag.eFlags.Required, "True"));
                lTags.Add(new cConnectionStringTag("Pooling", cConnectionStringTag.eFlags.Required, "True"));
                lTags.Add(new cConnectionStringTag("User", "True"));
                lTags.Add(new cConnectionStringTag("Password", cConnectionStringTag.eFlags.Password, "True"));
                
                return lTags;
            }
            /// <summary>
            /// Accepts any string, including file paths and strings naming another provider.
            /// </summary>
            public override bool IsConnectionStringAccepted(string sConnectionString) {
                return true;
            }

            public override bool IsOwnedConnection(System.Data.Common.DbConnection oDbConnection) {
                return oDbConnection is System.Data.SqlClient.SqlConnection;
            }
            static cSqlSentenceBuilder g_oSqlSentenceBuilder = new cSqlSentenceBuilder();
            public override iSqlSentenceBuilder SqlSentenceBuilder {
                get { return g_oSqlSentenceBuilder; }
            }

            /// <summary>
            /// Ignores the tag and builds an unopened SqlConnection once Provider Name is removed.
            /// </summary>
            protected override System.Data.Common.DbConnection CreateConnection_Internal(cConnectionStringProviderTag oTag, string sConnectionString) {
                return GetConnection(sConnectionString);
            }
            /// <summary>
            /// Uses integrated Windows authentication and pooling: ("srv", "db") gives "Provider
            /// Name=System.Data.SqlClient;Data Source=srv;Initial Catalog=db;Integrated
            /// Security=True;Pooling=True", whose Provider Name routes it back to this class.
            /// </summary>
            public static string GetConnectionString(string dataSource, string catalog) {
                return "Provider Name=System.Data.SqlClient;Data Source=" + dataSource + ";Initial Catalog=" + catalog + ";Integrated Security=True;Pooling=True";
            }

            public static System.Data.Common.DbConnection GetConnection(string dataSource, string catalog) {
                return DataBaseUtils.GetConnection(GetConnectionString(dataSource, catalog));
            }

            /// <summary>
            /// Provider Name has to be stripped here because SqlConnection rejects keywords it does
            /// not know.
            /// </summary>
            public static System.Data.Common.DbConnection GetConnection(string sConnectionString) {
                sConnectionString = NormalizeConnectionString(sConnectionString);
                return new System.Data.SqlClient.SqlConnection(sConnectionString);
            }

            public static string DateToString(System.DateTime date) {
                throw new Exception("Not implemented");
            }
            public static void FillTable(System.Data.DataTable oDataTable, string tableName, System.Data.Common.DbConnection oDbConnection) {
                throw new Exception("Not implemented");
            }

            /// <summary>
            /// Same as the OleDb helper except that table and field are joined with '.', so
            /// ("Orders", "Id") gives "[Orders].[Id]".
            /// </summary>
            private class cSqlSentenceBuilder : iSqlSentenceBuilder {
                public string BoolValue(bool bValue) {
                    return bValue ? "1" : "0";
                }

                public bool ParseBool(object oValue) {
                    return (System.Convert.ToInt32(oValue) == 0) ? false : true;
                }

                public string DateValue(System.DateTime oDate) {
                    return "#" + oDate.ToString("yyyy-MM-dd") + "#";
                }
                public System.DateTime ParseDate(object oValue) {
                    return System.Convert.ToDateTime(oValue);
                }
                public string TableName(string sTableName) {
                    return "[" + sTableName.TrimStart('[').TrimEnd(']') + "]";
                }
                public string FieldName(string sFieldName) {
                    return "[" + sFieldName.TrimStart('[').TrimEnd(']') + "]";
                }
                public string FieldName(string sTableName, string sFieldName) {
                    return TableName(sTableName) + "." + FieldName(sFieldName);
                }
            }
        }
        #endregion

        #region TableDescription
        /// <summary>
        /// Name and CLR type of one column, built from a row of the "Columns" schema collection.
        /// </summary>
        public class cTableColumn {
            private string m_name = "";
            private System.Type m_type = null;
            public cTableColumn() { }
            /// <summary>
            /// Maps the row's numeric DATA_TYPE to a CLR type; a code other than the six listed
            /// leaves Type null. COLUMN_NAME becomes Name. The row must contain both columns, or
            /// the indexer throws.
            /// </summary>
            public cTableColumn(System.Data.DataRow oRow) {
                Type = null;
                int dataType = Convert.ToInt32(oRow["DATA_TYPE"]);
                if (dataType == 2) { Type = typeof(int); }
                if (dataType == 3) { Type = typeof(long); }
                if (dataType == 5) { Type = typeof(double); }
                if (dataType == 11) { Type = typeof(bool); }
                if (dataType == 17) { Type = typeof(byte); }
                if (dataType == 130) { Type = typeof(string); }                
                Name = oRow["COLUMN_NAME"].ToString();
            }
            public string Name {
                get { return m_name; }
                set { m_name = value; }
            }

            public Type Type {
                get { return m_type; }
                set { m_type = value; }
            }
        }

        /// <summary>
        /// Lists base tables and views from the "Tables" schema collection and skips other
        /// TABLE_TYPE values. Returns null for a null connection, when nothing matches, or when any
        /// step throws, since exceptions are swallowed. A closed connection is opened for the query
        /// and closed again; an open one is left open.
        /// </summary>
        public static string[] GetTableNames(System.Data.Common.DbConnection oDbConnection) {
            string[] aTables = null;

            if (oDbConnection != null) {
                try {                    
                    bool bClose = false;
                    if (oDbConnection.State == System.Data.ConnectionState.Closed) {
                        oDbConnection.Open();
                        bClose = true;
                    }
                    System.Data.DataTable oTablesSchema = oDbConnection.GetSchema("Tables");
                    int count = oTablesSchema.Rows.Count;

                    List<string> lTableNames = new List<string>();

                    string sTABLE_TYPE;
                    string sTABLE_NAME;

                    foreach (System.Data.DataRow oRow in oTablesSchema.Rows) {

                        sTABLE_TYPE = oRow["TABLE_TYPE"].ToString();
                        if (sTABLE_TYPE == "TABLE" || sTABLE_TYPE == "VIEW") {
                            sTABLE_NAME = oRow["TABLE_NAME"].ToString();
                            lTableNames.Add(sTABLE_NAME);
                        }
                    }

                    if (lTableNames.Count > 0) {
                        aTables = lTableNames.ToArray();
                    }

                    if (bClose) {
                        oDbConnection.Close();
                    }

                }
                catch {

                }
            }

            return aTables;
        }
        /// <summary>
        /// Compares names case-insensitively by lower-casing both sides and queries the schema
        /// again on every call. Returns false when the table list is null. tableName must not be
        /// null, since it is lower-cased before any check.
        /// </summary>
        public static bool HasTable(System.Data.Common.DbConnection oDbConnection, string tableName) {
            bool hasTable = false;
            tableName = tableName.ToLower();
            string[] aTables = GetTableNames(oDbConnection);
            if (aTables != null) {
                foreach (string t in aTables) {
                    if (t.ToLower() == tableName) {
                        hasTable = true;
                        break;
                    }
                }
            }
            return hasTable;
        }
        /// <summary>
        /// Restriction slots follow the Columns collection order of catalog, schema, table and
        /// column. Only the table slot is set, so columns from every schema holding a table of that
        /// name come back. Returns null for no columns, an unknown table, a null connection or any
        /// exception. A closed connection is opened and closed again, as in GetTableNames.
        /// </summary>
        public static cTableColumn[] GetTableColumns(System.Data.Common.DbConnection oDbConnection, string tableName) {
            cTableColumn[] aFields = null;

            if (oDbConnection != null) {
                try {

                    bool bClose = false;
                    if (oDbConnection.State == System.Data.ConnectionState.Closed) {
                        oDbConnection.Open();
                        bClose = true;
                    }

                    string[] restrictions = new string[4];
                    restrictions[2] = tableName;
                    System.Data.DataTable oColumnsSchema = oDbConnection.GetSchema("Columns", restrictions);

                    List<cTableColumn> lFields = new List<cTableColumn>();

                    cTableColumn oField;
                    foreach (System.Data.DataRow oRow in oColumnsSchema.Rows) {
                        oField = new cTableColumn(oRow);
                        lFields.Add(oField);
                    }

                    if (lFields.Count > 0) {
                        aFields = lFields.ToArray();
                    }

                    if (bClose) {
                        oDbConnection.Close();
                    }
                }
                catch {
                }
            }

            return aFields;
        }
        #endregion
    }
}
