/*
 * Reads and writes geometry features kept in a Jet/Access database laid out as a personal
 * geodatabase. Each layer is a table with a binary shape column, described by rows in the GDB_
 * catalog tables. Open or Create split a semicolon-separated source string into a connection
 * string, a database path and a layer name, open one shared connection, and call GetRecordCount to
 * build m_mElmsIpos. That list maps record indexes to ObjectIDs, and every index-based read,
 * update and delete translates through it. Reads go through SetCurrentFpos, which keeps one
 * prepared command and one open reader on the current row, so writes and queries release that
 * reader first. GetElementDef must run before GetElement, because it decodes the part and point
 * counts that GetElement uses to size and fill its arrays.
 */
namespace LORVETEC.Graphics.GeomEngine
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Runtime.InteropServices;
    using LORVETEC.Data;

    /// <summary>
    /// Implementación de I/O de archivos DBMS (*.mdb, *.mde) que contienen una Geodatabase Personal (*.Gmdb (gdbmdb)).
    /// </summary>
    /// <remarks>
    /// Para consultas rápidas SQL, la tabla de la capa incluye los campos Double eminx, eminy, emaxx, emaxy
    /// con los valores extremos de las extensiones de cada objeto.
    /// </remarks>
    internal class cGmdbFileIO : IGisRecordset, IDisposable
    {
        #region Propiedades privadas
        /// <summary>
        /// Shared connection for every read and write. Null means closed, and Open and Create
        /// refuse to run while it is set.
        /// </summary>
        protected IDbConnection m_oDbConnection = null;
        /// <summary>
        /// Prepared "select row by ObjectID" command. SetCurrentFpos creates it on first use and
        /// reuses it, and Close disposes it.
        /// </summary>
        protected IDbCommand m_oDbCommand = null;
        /// <summary>
        /// Reader positioned on the current row. SetCurrentFpos, the query methods and
        /// DeleteFeatureDef all reuse this one slot, so any of them replaces the reader the others
        /// left behind.
        /// </summary>
        protected IDataReader m_oFreader = null;
        /// <summary>
        /// Connection string as rebuilt by GetDatabaseName, without the GmdbFeature pair.
        /// DeleteElement and ResolveQuerySQL reuse it.
        /// </summary>
        protected string m_sDbConnection = string.Empty;
        /// <summary>
        /// Path taken from the "Data Source" pair. It is used to build the .tcmdb and .tl3x
        /// side-file names next to the database.
        /// </summary>
        protected string m_sDbmsDatabase = string.Empty;
        /// <summary>
        /// Layer table name from the "GmdbFeature" pair. It may be qualified as "owner.table";
        /// GetNonCualifiedFeatureClassName strips the prefix where the bare name is needed.
        /// </summary>
        protected string m_sDbmsFeature = string.Empty;
        /// <summary>
        /// Default name of the geometry column. GetRecordCount overwrites it with FieldName from
        /// GDB_GeomColumns.
        /// </summary>
        protected string m_sFdShapeName = "shape";
        /// <summary>
        /// Key column name. GetTableDef falls back to OID and then ID when the table has no column
        /// of this name, and PrepareTableDef may adopt the seed's own field name.
        /// </summary>
        protected string m_sFdObjIDName = "ObjectID";
        /// <summary>
        /// Record index to ObjectID map, with the ObjectID as key. The value is normally the same
        /// ObjectID. DeleteElement sets it to -1, and versioned rows in Deleted state hold the
        /// negated ObjectID, so position i is what callers pass as record index i.
        /// </summary>
        protected cSortedList m_mElmsIpos = null;
        /// <summary>
        /// Layer extent, filled from the index-file header or from GDB_GeomColumns, and grown by
        /// WriteElementHeader on each write.
        /// </summary>
        protected cExtent m_oExtent = null;
        /// <summary>
        /// Layer geometry type decoded from GDB_GeomColumns. MultiPatch here makes the write paths
        /// take the type from each element instead.
        /// </summary>
        protected eShapeFileType m_eShapeType = eShapeFileType.NullShape;
        /// <summary>
        /// When set before GetRecordCount scans the table, rows whose version state is Deleted are
        /// stored with a negated ObjectID.
        /// </summary>
        internal bool UseVersionState = false;
        #endregion

        #region Construcción / destrucción
        /// <summary>
        /// The extent exists from construction, so Close can call Dummy on it even if the object
        /// was never opened.
        /// </summary>
        public cGmdbFileIO()
        {
            // The true argument is passed through to cExtent as it stands.
            this.m_oExtent = new cExtent(true);
        }

        /// <summary>
        /// Cleanup at finalization goes through Dispose, which closes only when the connection is
        /// still open.
        /// </summary>
        ~cGmdbFileIO()
        {
            // Any error is swallowed by Close's per-member try blocks, so finalization does not
            // throw from here.
            this.Dispose();
        }

        /// <summary>
        /// Closing is conditional, so calling Dispose twice, or on an instance that was never
        /// opened, does nothing.
        /// </summary>
        public void Dispose()
        {
            // IsOpen returns false when the connection is null or its state lacks the Open flag.
            if (this.IsOpen()) this.Close();
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Exposes the key column name actually chosen by GetTableDef, which may be ObjectID, OID
        /// or ID.
        /// </summary>
        internal string OBJECT_FDID { get { return this.m_sFdObjIDName; } }
        /// <summary>
        /// Exposes the live index list, not a copy, so callers see DeleteElement's -1 marks and
        /// appended entries.
        /// </summary>
        internal cSortedList ElmsIpos { get { return this.m_mElmsIpos; } }
        /// <summary>
        /// Same connection object used internally, so commands run on it by callers share its state
        /// with the open reader.
        /// </summary>
        internal IDbConnection DbConnection { get { return this.m_oDbConnection; } }
        #endregion

        #region Métodos públicos
        /// <summary>
        /// A second Open without Close throws at once, before any member is touched.
        /// </summary>
        public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
        {
            if (this.m_oDbConnection != null)
                throw (new Exception("Ya existe una conexión DBMS abierta. Ciérrela antes de abrir otra."));
            // Everything that can fail runs inside this try, so a failed catalog query also closes
            // the connection that was just opened.
            try {
                string sDbmsInitialCatalog = null;
                // For "PROVIDER=...;DATA SOURCE=c:\gis\city.mdb;GmdbFeature=Roads;" this yields
                // connection "PROVIDER=...;DATA SOURCE=c:\gis\city.mdb;", database
                // "c:\gis\city.mdb" and feature "Roads".
                this.GetDatabaseName(sSourceName, ref this.m_sDbConnection, ref this.m_sDbmsDatabase, ref sDbmsInitialCatalog, ref this.m_sDbmsFeature);
                // All three parts must be non-empty. A source string without a GmdbFeature pair
                // falls into the throw below.
                if ((this.m_sDbConnection.Length > 0) && (this.m_sDbmsDatabase.Length > 0) && (this.m_sDbmsFeature.Length > 0))
                    this.m_oDbConnection = AdoHelper.OpenConnection(this.m_sDbConnection);
                else {
                    throw (new Exception(string.Format("Fuente de datos DBMS con formato no reconocido. AdoConnection='{0}'", sSourceName)));
                }
                // Reads the catalog row and builds m_mElmsIpos before returning, so an unreadable
                // layer makes Open fail rather than the first read.
                this.GetRecordCount();
            } catch (Exception Exc) {
                // Releases reader, command and connection in that order. The original exception is
                // replaced by a new one that only carries its message.
                if (this.m_oFreader != null) { this.m_oFreader.Close(); this.m_oFreader = null; }
                if (this.m_oDbCommand != null) { this.m_oDbCommand.Dispose(); this.m_oDbCommand = null; }
                if (this.m_oDbConnection != null) { this.m_oDbConnection.Close(); this.m_oDbConnection = null; }
                throw (new Exception(string.Format("No ha sido posible abrir la conexión BDMS ({0})\nError={1}", sSourceName, Exc.Message)));
            }
            if (this.m_oDbConnection != null) {
                // GetTableDef runs after the count; it returns the cached definition when the scan
                // in GetRecordCount already built it. Record index -1 means no current row.
                this.GetTableDef(); this.m_iRecordIndex = -1;
                return true;
            } else return false;
        }

        /// <summary>
        /// Same flow as Open, but it can first make the database file and the layer's catalog
        /// entries when they are missing.
        /// </summary>
        public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
        {
            // A second Create without Close throws at once, like Open.
            if (this.m_oDbConnection != null)
                throw (new Exception("Ya existe una conexión DBMS abierta. Ciérrela antes de abrir otra."));
            try {
                string sDbmsInitialCatalog = null;
                this.GetDatabaseName(sSourceName, ref this.m_sDbConnection, ref this.m_sDbmsDatabase, ref sDbmsInitialCatalog, ref this.m_sDbmsFeature);
                // The template is copied only for a path that has an extension and names no
                // existing file. An existing database is opened as it is.
                if (Path.HasExtension(this.m_sDbmsDatabase) && !File.Exists(this.m_sDbmsDatabase)) {
                    ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
                    // The cGpntFileIO subclass gets a different embedded template from every other
                    // type, including this class.
                    string sDbmsTemplate = ((this.GetType() == typeof(cGpntFileIO)) ? "MdbTemplate.mdb" : "GmdbTemplate.mdb");
                    // A failed template copy returns false without opening anything and without
                    // throwing.
                    if (!ResourceHelper.SaveFile(sDbmsTemplate, this.m_sDbmsDatabase)) return false;
                }
                // The same three-part check as Open, made after any template copy so the new file
                // exists when the connection opens.
                if ((this.m_sDbConnection.Length > 0) && (this.m_sDbmsDatabase.Length > 0) && (this.m_sDbmsFeature.Length > 0))
                    this.m_oDbConnection = AdoHelper.OpenConnection(this.m_sDbConnection);
                else {
                    throw (new Exception(string.Format("Fuente de datos DBMS con formato no reconocido. AdoConnection='{0}'", sSourceName)));
                }
                // Catalog rows and the layer table are made only when the table is absent. This
                // path reads oSeedRecordset, so it must not be null when the layer is new.
                if (!AdoHelper.HasTableName(this.m_oDbConnection, this.m_sDbmsFeature)) {
                    this.PrepareFeatureDef(this.m_oDbConnection, sSourceName, this.m_sDbmsFeature, oSeedRecordset);
                }
                // Counting after creation also loads the shape type and extent just written to
                // GDB_GeomColumns.
                this.GetRecordCount();
            } catch (Exception Exc) {
                // Cleanup mirrors Open, so a partly made database keeps whatever was committed
                // before the failure.
                if (this.m_oFreader != null) { this.m_oFreader.Close(); this.m_oFreader = null; }
                if (this.m_oDbCommand != null) { this.m_oDbCommand.Dispose(); this.m_oDbCommand = null; }
                if (this.m_oDbConnection != null) { this.m_oDbConnection.Close(); this.m_oDbConnection = null; }
                throw (new Exception(string.Format("No ha sido posible abrir la conexión BDMS ({0})\nError={1}", sSourceName, Exc.Message)));
            }
            // Like Open, ends with the field definition loaded and no current row.
            if (this.m_oDbConnection != null) {
                this.GetTableDef(); this.m_iRecordIndex = -1;
                return true;
            } else return false;
        }

        /// <summary>
        /// Each release sits in its own try, so a failure in one does not stop the rest. The
        /// command goes before the reader here, the reverse of the catch blocks in Open and Create.
        /// </summary>
        public override void Close()
        {
            // Disposing the prepared command forces SetCurrentFpos to prepare a new one after the
            // next Open.
            if (this.m_oDbCommand != null) { try { this.m_oDbCommand.Dispose(); this.m_oDbCommand = null; } catch (Exception) { } }
            if (this.m_oFreader != null) { try { this.m_oFreader.Close(); this.m_oFreader = null; } catch (Exception) { } }
            if (this.m_oDbConnection != null) { try { this.m_oDbConnection.Close(); this.m_oDbConnection = null; } catch (Exception) { } }
            // Dropping the index list and field cache makes the next Open rebuild them from the
            // new source.
            if (this.m_mElmsIpos != null) { try { this.m_mElmsIpos.Clear(); this.m_mElmsIpos = null; } catch (Exception) { } }
            if (this.m_oFields != null) { try { this.m_oFields.Clear(); this.m_oFields = null; } catch (Exception) { } }
            this.m_eShapeType = eShapeFileType.NullShape;
            // Clearing the connection string matters because GetDatabaseName appends to it instead
            // of assigning it.
            this.m_sDbConnection = this.m_sDbmsDatabase = this.m_sDbmsFeature = string.Empty;
            // Count 0 makes the next GetRecordCount recompute instead of returning a stale value.
            this.m_iRecordCount = 0; this.m_iRecordIndex = -1;
            // Dummy resets the extent for the next open.
            this.m_oExtent.Dummy();
        }

        /// <summary>
        /// ConnectionState is a flags enum, so this tests the Open bit. Any exception while reading
        /// State counts as closed.
        /// </summary>
        public override bool IsOpen() { try { return (this.m_oDbConnection != null) && ((this.m_oDbConnection.State & ConnectionState.Open) != 0); } catch (Exception) { return false; } }

        /// <summary>
        /// Retorna el nombre del campo de geometría.
        /// </summary>
        /// <returns></returns>
        public override string GetFieldShape() { return this.m_sFdShapeName; }

        /// <summary>
        /// Retorna la cadena *Connection+Feature.
        /// </summary>
        /// <returns>sDbms</returns>
        public override string GetSourceName() { return string.Format("{0};GmdbFeature={1};", this.m_sDbConnection, this.m_sDbmsFeature); }

        /// <summary>
        /// Retorna el nombre de la capa.
        /// </summary>
        /// <returns>sDbmsFeature</returns>
        public override string GetTableName() { return this.m_sDbmsFeature; }

        /// <summary>
        /// Recupera la estructura de los campos en una tabla ADO, o genera y retorna el cursor de campos para un recordset en memoria.
        /// </summary>
        /// <returns></returns>
        public override cFieldsDef GetTableDef()
        {
            // Built once and cached until Close clears it. Without a connection, the null or
            // earlier cached value is returned unchanged.
            if (this.m_oFields == null && this.m_oDbConnection != null) {
                this.m_oFields = new cFieldsDef();
                string sName;
                ePropertyTypes eType;
                int iMaxLength, iPrecision;
                // The schema lookup uses the bare table name, e.g. "Roads" for "dbo.Roads".
                string sFeatureClassName = GetNonCualifiedFeatureClassName(this.m_sDbmsFeature);
                //
                IDataReader oSchemaReader = AdoHelper.GetSchemaTable(this.m_oDbConnection, sFeatureClassName);
                // The schema reader's own columns are taken as the table's columns, in their
                // order, which GetFieldValue relies on.
                for (int i = 0, maxi = oSchemaReader.FieldCount; i < maxi; i++) {
                    // The geometry column is found by a case-insensitive name match, not by its
                    // data type.
                    sName = oSchemaReader.GetName(i);
                    iMaxLength = -1; iPrecision = 0;
                    if (String.Compare(sName, m_sFdShapeName, true) == 0)
                        eType = ePropertyTypes.Geometry;
                    else {
                        // Integer types map to Integer. Decimal, Single and Double map to Double
                        // with precision 5. Strings get length 255, and any other type, such as
                        // DateTime, becomes Unknown.
                        System.Type tp = oSchemaReader.GetFieldType(i);
                        if (tp == typeof(Int16) || tp == typeof(Int32) || tp == typeof(Int64))
                            eType = ePropertyTypes.Integer;
                        else if (tp == typeof(Decimal)) { eType = ePropertyTypes.Double; iPrecision = 5; }
                        else if (tp == typeof(Single) || tp == typeof(Double)) { eType = ePropertyTypes.Double; iPrecision = 5; }
                        else if (tp == typeof(string)) { eType = ePropertyTypes.String; iMaxLength = 255; }
                        else eType = ePropertyTypes.Unknown;
                    }
                    // -1 length and 0 precision are the defaults for types that carry neither.
                    this.m_oFields.Add(new cFieldDef(sName, eType, iMaxLength, iPrecision));
                }
                // Closed and disposed at once, so only one reader per connection stays open
                // afterwards.
                oSchemaReader.Close();
                oSchemaReader.Dispose();
                // Falls back ObjectID, then OID, then ID. If none exists the name is left as "ID"
                // even though the table lacks it.
                if (this.m_oFields[this.m_sFdObjIDName] == null) {
                    this.m_sFdObjIDName = "ObjectID";
                    if (this.m_oFields[this.m_sFdObjIDName] == null) this.m_sFdObjIDName = "OID";
                    if (this.m_oFields[this.m_sFdObjIDName] == null) this.m_sFdObjIDName = "ID";
                }
            }
            return this.m_oFields;
        }

        /// <summary>
        /// Runs on a throwaway base instance, so the base mGetIndexFileName and GetDatabaseName are
        /// used, never a subclass override.
        /// </summary>
        public static string GetIndexFileName(string sSourceName) { cGmdbFileIO oDbmsFileIO = new cGmdbFileIO(); return oDbmsFileIO.mGetIndexFileName(sSourceName); }
        /// <summary>
        /// Builds the .tl3x side-file name next to the database. "DATA
        /// SOURCE=C:\gis\city.mdb;GmdbFeature=Roads" gives "C:\gis\city_Roads.tl3x".
        /// </summary>
        protected virtual string mGetIndexFileName(string sSourceName)
        {
            string sDbmsConnection = string.Empty, sDbmsDatabase = string.Empty, sDbmsInitialCatalog = string.Empty, sDbmsFeature = string.Empty;
            this.GetDatabaseName(sSourceName, ref sDbmsConnection, ref sDbmsDatabase, ref sDbmsInitialCatalog, ref sDbmsFeature);
            // Without a Data Source pair the result is an empty string instead of a path.
            if (sDbmsDatabase.Length > 0)
                return string.Format("{0}{1}{2}_{3}.tl3x", Path.GetDirectoryName(sDbmsDatabase), Path.DirectorySeparatorChar, Path.GetFileNameWithoutExtension(sDbmsDatabase), sDbmsFeature);
            else
                return string.Empty;
        }

        /// <summary>
        /// Cuenta el número de registros válidos (objetos) de una tabla DBMS con geometría. Sólo cuenta de la tabla. Si existe un archivo tabla índice de geometría asociado (*.tcmdb), combina la información para ser más eficiente.
        /// </summary>
        /// <returns></returns>
        public override int GetRecordCount()
        {
            // Cached once positive. An empty layer has count 0, so every call rescans the catalog
            // and the table.
            if ((this.m_oDbConnection == null) || (this.m_iRecordCount > 0)) return this.m_iRecordCount;
            //
            string sPathIndexFileName = string.Format("{0}{1}{2}_{3}.tcmdb", Path.GetDirectoryName(this.m_sDbmsDatabase), Path.DirectorySeparatorChar, Path.GetFileNameWithoutExtension(this.m_sDbmsDatabase), this.m_sDbmsFeature);
            bool bUpdatingReaderIndex = false;
            int[] pIxFpos = null;
            // A readable header with positions supplies both the extent and the ObjectID list,
            // which skips the table scan below.
            if (IGisRecordset.ReadQuadTreeHeader(sPathIndexFileName, ref this.m_oExtent, ref this.m_iRecordCount, ref pIxFpos)) {
                if (pIxFpos != null && this.m_iRecordCount > 0) {
                    this.m_mElmsIpos = new cSortedList(this.m_iRecordCount);
                    // Each stored position is used as both key and value, like the table scan
                    // below.
                    for (int i = 0; i < this.m_iRecordCount; i++) this.m_mElmsIpos.Add(pIxFpos[i], pIxFpos[i]);
                    pIxFpos = null;
                    bUpdatingReaderIndex = true;
                } else {
                    // A header without positions or records counts as no index, so the table is
                    // scanned instead.
                    this.m_iRecordCount = 0;
                    this.m_oExtent.Dummy();
                }
            }
            //
            int iShpType = 0; bool bHasZvalue = false, bHasMvalue = false;
            // Single quotes in the layer name are doubled for the SQL literal.
            IDataReader oDbReader = AdoHelper.OpenRecordset(this.m_oDbConnection, string.Format("SELECT GDB_ObjectClasses.Name, GDB_GeomColumns.FieldName, GDB_GeomColumns.ShapeType, GDB_GeomColumns.ExtentLeft, GDB_GeomColumns.ExtentBottom, GDB_GeomColumns.ExtentRight, GDB_GeomColumns.ExtentTop, GDB_GeomColumns.HasZ, GDB_GeomColumns.HasM FROM GDB_ObjectClasses INNER JOIN GDB_GeomColumns ON GDB_ObjectClasses.Name = GDB_GeomColumns.TableName WHERE GDB_ObjectClasses.Name='{0}';", this.m_sDbmsFeature.Replace("'", "''")));
            // Only the first catalog row is used; both paths out of the body end in break.
            while (oDbReader.Read()) {
                iShpType = oDbReader.GetInt32(oDbReader.GetOrdinal("ShapeType"));
                //
                this.m_oExtent.xLow = oDbReader.GetDouble(oDbReader.GetOrdinal("ExtentLeft"));
                this.m_oExtent.xHigh = oDbReader.GetDouble(oDbReader.GetOrdinal("ExtentRight"));
                this.m_oExtent.yLow = oDbReader.GetDouble(oDbReader.GetOrdinal("ExtentBottom"));
                this.m_oExtent.yHigh = oDbReader.GetDouble(oDbReader.GetOrdinal("ExtentTop"));
                // Z range defaults to 0..4 for 2D layers and becomes -1000..8000 when HasZ is set.
                this.m_oExtent.zLow = 0; this.m_oExtent.zHigh = 4;
                bHasZvalue = oDbReader.GetBoolean(oDbReader.GetOrdinal("HasZ"));
                bHasMvalue = oDbReader.GetBoolean(oDbReader.GetOrdinal("HasM"));
                // From here on the geometry column name comes from the catalog, not the "shape"
                // default.
                this.m_sFdShapeName = oDbReader.GetString(oDbReader.GetOrdinal("FieldName"));
                //
                this.m_oExtent.VerifyNoNull(2, true);
                // A 2D layer leaves the loop with the 0..4 Z range set above.
                if (!bHasZvalue) break;
                this.m_oExtent.zLow = -1000; this.m_oExtent.zHigh = 8000;
                break;
            }
            oDbReader.Close();
            oDbReader.Dispose();
            // Convierte en el tipo de acuerdo con la caja (dentro si M está habilitado)
            switch (iShpType) {
                // Z is assigned last, so it wins over M: HasZ and HasM both true gives PointZ,
                // LineZ or PolygonZ.
                case 1:     // Puntual
                    this.m_eShapeType = eShapeFileType.Point;
                    if (bHasMvalue) this.m_eShapeType = eShapeFileType.PointM;
                    if (bHasZvalue) this.m_eShapeType = eShapeFileType.PointZ;
                    break;
                // Codes 2 and 3 are both treated as lines.
                case 2:
                case 3:     // Lineal
                    this.m_eShapeType = eShapeFileType.Line;
                    if (bHasMvalue) this.m_eShapeType = eShapeFileType.LineM;
                    if (bHasZvalue) this.m_eShapeType = eShapeFileType.LineZ;
                    break;
                case 4:     // Poligonal
                    this.m_eShapeType = eShapeFileType.Polygon;
                    if (bHasMvalue) this.m_eShapeType = eShapeFileType.PolygonM;
                    if (bHasZvalue) this.m_eShapeType = eShapeFileType.PolygonZ;
                    break;
                // Every other code, including 0 when the layer has no catalog row, becomes
                // MultiPatch. The write paths then take each element's own type.
                default:
                    this.m_eShapeType = eShapeFileType.MultiPatch;
                    break;
            }
            // Índice en blanco lee la tabla para contar registros válidos
            if (!bUpdatingReaderIndex) {
                // Without an index file every row's ObjectID is read into a fresh list, so the
                // count is the number of rows in the table.
                this.m_iRecordCount = 0; this.m_mElmsIpos = new cSortedList();
                // The field list is needed here to check for the version-state column.
                if (this.m_oFields == null) this.GetTableDef();
                // Versioning applies only when UseVersionState is on and the table has the state
                // column.
                if (this.UseVersionState && this.m_oFields[Versioning.STATE_FDID] != null) {
                    // The state column name goes in square brackets, but the table and key names
                    // go in as they are.
                    oDbReader = AdoHelper.OpenRecordset(this.m_oDbConnection, string.Format("SELECT {0},[{2}] FROM {1};", this.m_sFdObjIDName, this.m_sDbmsFeature, Versioning.STATE_FDID));
                    int iObjectId;
                    Versioning.eVersionStates eState;
                    while (oDbReader.Read()) {
                        iObjectId = oDbReader.GetInt32(0); eState = (Versioning.eVersionStates)oDbReader.GetInt32(1);
                        // A Deleted row is stored with its value negated, e.g. ObjectID 17 becomes
                        // key 17, value -17. It still counts, but SetCurrentFpos then queries id
                        // -17 and finds no row.
                        this.m_mElmsIpos.Add(iObjectId, (eState == Versioning.eVersionStates.Deleted) ? -iObjectId : iObjectId); this.m_iRecordCount++;
                    }
                } else {
                    oDbReader = AdoHelper.OpenRecordset(this.m_oDbConnection, string.Format("SELECT {0} FROM {1};", this.m_sFdObjIDName, this.m_sDbmsFeature));
                    int iObjectId;
                    while (oDbReader.Read()) {
                        iObjectId = oDbReader.GetInt32(0);
                        this.m_mElmsIpos.Add(iObjectId, iObjectId); this.m_iRecordCount++;
                    }
                }
                // The reader is closed before returning so the shared connection has no open
                // reader left.
                oDbReader.Close();
                oDbReader.Dispose();
            }
            //
            return this.m_iRecordCount;
        }

        /// <summary>
        /// Retorna el valor del campo index-ésimo del registro actual.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override object GetFieldValue(int index)
        {
            // Without a current row, or after the reader has closed, the result is null instead of
            // an exception.
            if ((this.m_oFreader == null) || (this.m_oFields == null) || this.m_oFreader.IsClosed) return null;
            //
            switch (this.m_oFields[index].Type) {
                case ePropertyTypes.Integer:
                    // Integer and Double are converted by ClassHelper. DateTime, Geometry and
                    // Unknown fall out of the switch and return the raw value, DBNull included.
                    return ClassHelper.ToInt32(this.m_oFreader.GetValue(index));
                case ePropertyTypes.Double:
                    return ClassHelper.ToDouble(this.m_oFreader.GetValue(index));
                case ePropertyTypes.String:
                    return this.m_oFreader.GetValue(index).ToString();
                case ePropertyTypes.DateTime:
                    break;
                case ePropertyTypes.Boolean:
                    return Convert.ToBoolean(this.m_oFreader.GetValue(index));
                default:
                    break;
            }
            return this.m_oFreader.GetValue(index);
        }

        /// <summary>
        /// Posiciona el cursor interno en un registro especificado dentro de la tabla.
        /// </summary>
        /// <remarks>Cuando se cambia el registro se reflejan los valores de sus campos en la estructura de campos 'GetTableDef()'</remarks>
        /// <param name="index">Índice de registro</param>
        public override void MoveTo(int index) { this.SetCurrentFpos(index); }

        /// <summary>
        /// Retorna si hay una conexión dbms.
        /// </summary>
        /// <returns></returns>
        public override bool CanResolveQuerySQLs() { return (this.m_sDbConnection != null); }

        /// <summary>
        /// PROPOCITO: Autoriza a ejecutar la consulta y retornar un IDataReader con los registros y campos seleccionados.
        /// </summary>
        /// <param name="sSQLdef">Definición de la consulta.</param>
        /// <param name="oLkTableDef">DataTable que define los campos de la tabla resultado.</param>
        /// <param name="bNeedFixPageCode">Para ambientes dbms que necesitan cambiar una página de códigos, Access específicamente, indica con true cuando un manejador de recordset debe abrir una nueva conexión para forzar la página en codepage (Win31-J:932))</param>
        /// <param name="pDbConnection">Para ambientes dbms que necesitan cambiar una página de códigos, Access específicamente, retorna la conexión dbms con la página de códigos aplicada.</param>
        public override System.Data.IDataReader ResolveQuerySQL(string sSQLdef, System.Data.DataTable oLkTableDef, ref bool bNeedFixPageCode, out System.Data.IDbConnection pDbConnection)
        {
            // bNeedFixPageCode is reset to false on every call. pDbConnection starts as null so
            // the caller only closes a connection this call opened.
            bNeedFixPageCode = false; pDbConnection = null;
            // The current-row reader is released first because the new reader uses the same
            // connection.
            this.ReleaseCurrentFpos();
            // Only a null connection string stops the query here. An empty one after Close goes on
            // to OpenRecordset.
            if (this.m_sDbConnection == null) return null;
            //
            if (this.m_oFreader != null)
                return AdoHelper.OpenRecordset(this.m_sDbConnection, sSQLdef, oLkTableDef, out pDbConnection);
            else
                return AdoHelper.OpenRecordset(this.m_oDbConnection, sSQLdef, oLkTableDef);
        }

        /// <summary>
        /// Retorna el código del sistema de referencia espacial de la capa especificada.
        /// </summary>
        /// <returns></returns>
        public override int GetSRS(string sSourceName)
        {
            // Stays 0 when the layer, its srid or its WKT cannot be found.
            int iSRS = 0;
            //
            try {
                string sDbmsConnection = string.Empty, sDbmsDatabase = string.Empty, sDbmsInitialCatalog = string.Empty, sDbmsFeature = string.Empty;
                // Parses its own copy of the source string and opens its own connection, so it
                // works whether this instance is open or not.
                this.GetDatabaseName(sSourceName, ref sDbmsConnection, ref sDbmsDatabase, ref sDbmsInitialCatalog, ref sDbmsFeature);
                // All three parts are required, like Open. Otherwise 0 is returned without
                // touching the database.
                if ((sDbmsConnection.Length > 0) && (sDbmsDatabase.Length > 0) && (sDbmsFeature.Length > 0)) {
                    IDbConnection oDbConnection = AdoHelper.OpenConnection(sDbmsConnection);
                    // Extrae el sistema de referencia y sus límites
                    IDataReader oDbReader = null;
                    oDbReader = AdoHelper.OpenRecordset(oDbConnection, string.Format("SELECT srid FROM [GDB_GeomColumns] WHERE TableName='{0}'", sDbmsFeature.Replace("'", "''")));
                    // Only the first matching srid is used.
                    while (oDbReader.Read()) { iSRS = oDbReader.GetInt32(0); break; }
                    oDbReader.Close();
                    oDbReader.Dispose();
                    // If no srid was found, iSRS is still 0 and the lookup runs with SRID=0.
                    oDbReader = AdoHelper.OpenRecordset(oDbConnection, string.Format("SELECT srtext FROM [GDB_SpatialRefs] WHERE SRID={0}", iSRS));
                    while (oDbReader.Read()) {
                        string Wkt = oDbReader.GetString(0);
                        //
                        int iWktEnd = Wkt.IndexOf(',');
                        // A WKT without a comma keeps the raw srid as the result.
                        if (iWktEnd == -1) break;
                        //
                        iSRS = SystemConverter.GetSystemCodeByNameID(Wkt.Substring(8, iWktEnd - 9)); break;
                    }
                    oDbReader.Close();
                    oDbReader.Dispose();
                    // Opened here, so closed and disposed here as well.
                    oDbConnection.Close();
                    oDbConnection.Dispose();
                }
            } catch (Exception Exc) { string Msg = Exc.Message; }
            //
            return iSRS;
        }

        /// <summary>
        /// Retorna el tipo de geometría de la capa o tabla geográfica.
        /// </summary>
        public override eShapeFileType GetShapeType() { return this.m_eShapeType; }
        /// <summary>
        /// Maps the per-record geometry codes 9, 10 and 19 to the 2D or Z variant that matches the
        /// layer. A PolygonZ layer with code 19 gives PolygonZ; any other code is cast unchanged to
        /// eShapeFileType.
        /// </summary>
        protected eShapeFileType FixTopologyType(int eGeometryType)
        {
            if (eGeometryType == 9)         // Puntual
                return ((IGisRecordset.Is3D(this.m_eShapeType)) ? eShapeFileType.PointZ : eShapeFileType.Point);
            else if (eGeometryType == 10)   // Lineal
                return ((IGisRecordset.Is3D(this.m_eShapeType)) ? eShapeFileType.LineZ : eShapeFileType.Line);
            else if (eGeometryType == 19)   // Poligonal
                return ((IGisRecordset.Is3D(this.m_eShapeType)) ? eShapeFileType.PolygonZ : eShapeFileType.Polygon);
            else return (eShapeFileType)eGeometryType;
        }

        /// <summary>
        /// "dbo.Roads" gives "Roads". With more than one dot only the second segment is kept, so
        /// "a.b.c" gives "b".
        /// </summary>
        protected static string GetNonCualifiedFeatureClassName(string sDbmsFeature) { return ((sDbmsFeature.IndexOf('.') == -1) ? sDbmsFeature : sDbmsFeature.Split('.')[1]); }

        /// <summary>
        /// Retorna en un arreglo de enteros todos los identificadores de registros.
        /// </summary>
        public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
        {
            // Makes sure the index list exists before copying from it.
            this.GetRecordCount();
            // An empty layer returns false and leaves the array untouched.
            if ((this.m_oDbConnection == null) || (this.m_iRecordCount <= 0)) return false;
            try {
                // With bAssignMemory false the caller's array must hold at least m_iRecordCount
                // items. A shorter array throws inside the loop, which returns false.
                if (bAssignMemory) { ppFposArray = new int[this.m_iRecordCount]; }
                // Copies the stored values in index order, so deleted slots come through as -1 and
                // versioned deletions as negative ObjectIDs.
                for (int i = 0; i < this.m_iRecordCount; ppFposArray[i] = (int)this.m_mElmsIpos.GetByIndex(i), i++) ;
                return true;
            } catch (Exception) { return false; }
        }

        /// <summary>
        /// Retorna la extensión de la capa.
        /// </summary>
        public override cExtent GetExtent() {
            // Loading the count also loads the extent from the index header or the catalog.
            this.GetRecordCount();
            return this.m_oExtent;
        }

        /// <summary>
        /// Retorna los límites geográficos del objeto.
        /// </summary>
        /// <param name="index">Índice de registro.</param>
        /// <param name="oElement">Elemento que recibe la extensión geográfica y los conteos de la geometría.</param>
        /// <returns></returns>
        public override bool GetElementDef(int index, cElement oElement)
        {
            // Decodes only the header of the shape blob: type, bounding box and part and point
            // counts. GetElement reads the coordinates from these counts afterwards.
            if (this.m_oDbConnection == null) return false;
            bool bSuccesssfull = false;
            //
            // Lee los datos binarios de la tabla .mdb
            if (!this.SetCurrentFpos(index)) return false;
            // The geometry column is looked up by name, so its position in the row does not
            // matter.
            byte[] pShapeData = (byte[])this.m_oFreader.GetValue(this.m_oFreader.GetOrdinal(this.m_sFdShapeName));
            // 
            if (pShapeData.GetLength(0) >= 4) {
                // The first 4 bytes hold the geometry code, read in machine byte order.
                eShapeFileType _eShapeType = this.FixTopologyType(Marshal.ReadInt32(pShapeData, 0));
                // Puntual
                switch (_eShapeType) {
                    case eShapeFileType.Point:              // PUNTUAL
                    case eShapeFileType.PointM:             // PUNTUAL CON CANAL M
                        // The element id is the record index, not the ObjectID.
                        oElement.id = index; oElement.Type = eGeometryTypes.Point;
                        //
                        oElement.Geometry.NumParts = 0; oElement.Geometry.NumPoints = 1;
                        // A 2D point needs 16 bytes, two doubles, after the type code.
                        if (!HasShapeBytes(pShapeData, 4, 16)) return false;
                        double[] pExtent = new double[2];
                        ClassHelper.Copy(pShapeData, 4, pExtent, 0, 16);
                        // A point gets a box of half-width 2: (100, 50) gives x 98..102 and y
                        // 48..52.
                        oElement.pExtent.xLow = pExtent[0] - 2; oElement.pExtent.xHigh = pExtent[0] + 2;
                        oElement.pExtent.yLow = pExtent[1] - 2; oElement.pExtent.yHigh = pExtent[1] + 2;
                        oElement.pExtent.zLow = 0; oElement.pExtent.zHigh = 0;
                        break;
                    case eShapeFileType.PointZ:             // PUNTUAL CON Z
                        // El semiancho de la caja de extensión del punto es de 2 puntos
                        oElement.id = index; oElement.Type = eGeometryTypes.Point;
                        //
                        oElement.Geometry.NumParts = 0; oElement.Geometry.NumPoints = 1;
                        // A Z point needs 24 bytes, three doubles, after the type code.
                        if (!HasShapeBytes(pShapeData, 4, 24)) return false;
                        double[] pExtentZ = new double[3];
                        ClassHelper.Copy(pShapeData, 4, pExtentZ, 0, 24);
                        oElement.pExtent.xLow = pExtentZ[0] - 2; oElement.pExtent.xHigh = pExtentZ[0] + 2;
                        oElement.pExtent.yLow = pExtentZ[1] - 2; oElement.pExtent.yHigh = pExtentZ[1] + 2;
                        // Z gets the same half-width 2 around the point's own z.
                        oElement.pExtent.zLow = pExtentZ[2] - 2; oElement.pExtent.zHigh = pExtentZ[2] + 2;
                        break;
                    case eShapeFileType.MultiPoint:         // MULTIPUNTUAL
                    case eShapeFileType.MultiPointZ:        // MULTIPUNTUAL CON Z
                    case eShapeFileType.MultiPointM:        // MULTIPUNTUAL CON CANAL M
                        oElement.id = index; oElement.Type = eGeometryTypes.Point;
                        //
                        if (!HasShapeBytes(pShapeData, 4, 36)) return false;
                        double[] pMpExtent = new double[4];
                        // The box is stored as xmin, ymin, xmax, ymax, hence indexes 0, 2 for x
                        // and 1, 3 for y.
                        ClassHelper.Copy(pShapeData, 4, pMpExtent, 0, 32);
                        oElement.pExtent.xLow = pMpExtent[0];
                        oElement.pExtent.xHigh = pMpExtent[2];
                        oElement.pExtent.yLow = pMpExtent[1];
                        oElement.pExtent.yHigh = pMpExtent[3];
                        int iMpNumPoints = Marshal.ReadInt32(pShapeData, 36);
                        // A negative count, or fewer than 16 bytes per point after offset 40,
                        // fails the call instead of reading past the blob.
                        if (iMpNumPoints < 0 || !HasShapeBytes(pShapeData, 40, 16L * iMpNumPoints)) return false;
                        oElement.Geometry.NumParts = 0; oElement.Geometry.NumPoints = iMpNumPoints;
                        if (_eShapeType == eShapeFileType.MultiPointZ) {
                            // The Z range follows the XY points: 3 points end at 40 + 48 = 88, so
                            // zmin and zmax are read from 88..104.
                            if (!HasShapeBytes(pShapeData, 40 + 16L * iMpNumPoints, 16)) return false;
                            double[] pMpExtentZ = new double[2];
                            ClassHelper.Copy(pShapeData, (40 + 16 * oElement.Geometry.NumPoints), pMpExtentZ, 0, 16);
                            oElement.pExtent.zLow = pMpExtentZ[0];
                            oElement.pExtent.zHigh = pMpExtentZ[1];
                        } else { oElement.pExtent.zLow = 0; oElement.pExtent.zHigh = 0; }
                        break;
                    case eShapeFileType.Line:               // LINEAL
                    case eShapeFileType.Polygon:            // POLÍGONAL
                    // lo datos Z y M pueden leerse después de realizar el cálculo con los puntos XY y tenerse modificados el número de puntos.
                    case eShapeFileType.LineZ:              // LINEAL CON Z
                    case eShapeFileType.PolygonZ:           // POLÍGONAL CON Z 
                    case eShapeFileType.LineM:              // LINEAL CON CANAL M
                    case eShapeFileType.PolygonM:           // POLÍGONAL CON CANAL M
                        oElement.id = index; oElement.Type = (IGisRecordset.IsLineType(_eShapeType)) ? eGeometryTypes.Line : eGeometryTypes.Polygon;
                        //
                        if (!HasShapeBytes(pShapeData, 4, 40)) return false;
                        double[] pLnExtent = new double[4];
                        ClassHelper.Copy(pShapeData, 4, pLnExtent, 0, 32);
                        oElement.pExtent.xLow = pLnExtent[0]; oElement.pExtent.xHigh = pLnExtent[2];
                        oElement.pExtent.yLow = pLnExtent[1]; oElement.pExtent.yHigh = pLnExtent[3];
                        int iLnNumParts = Marshal.ReadInt32(pShapeData, 36);
                        int iLnNumPoints = Marshal.ReadInt32(pShapeData, 40);
                        // Checks that the part-start table (4 bytes per part) and the XY points
                        // (16 bytes per point) both fit after offset 44.
                        if (iLnNumParts < 0 || iLnNumPoints < 0 || !HasShapeBytes(pShapeData, 44, 4L * iLnNumParts + 16L * iLnNumPoints)) return false;
                        oElement.Geometry.NumParts = iLnNumParts;
                        oElement.Geometry.NumPoints = iLnNumPoints;
                        if (_eShapeType == eShapeFileType.LineZ || _eShapeType == eShapeFileType.PolygonZ) {
                            // The Z range follows the points: 2 parts and 5 points place it at 44
                            // + 8 + 80 = 132.
                            if (!HasShapeBytes(pShapeData, 44 + 4L * iLnNumParts + 16L * iLnNumPoints, 16)) return false;
                            double[] pLnExtentZ = new double[2];
                            ClassHelper.Copy(pShapeData, (44 + 4 * oElement.Geometry.NumParts + 16 * oElement.Geometry.NumPoints), pLnExtentZ, 0, 16);
                            oElement.pExtent.zLow = pLnExtentZ[0];
                            oElement.pExtent.zHigh = pLnExtentZ[1];
                        } else { oElement.pExtent.zLow = 0; oElement.pExtent.zHigh = 0; }
                        break;
                }
                // Set even when no case matched, e.g. MultiPatch, so the result then rests on the
                // Type the element already held.
                bSuccesssfull = true;
            }
            return ((oElement.Type != eGeometryTypes.Null) && bSuccesssfull);
        }

        /// <summary>
        /// Retorna el elemento graficable y sus atributos.
        /// </summary>
        /// <param name="Element">El elemento geométrico a retornar.</param>
        /// <param name="bReadingProperties">Si es verdadero incorpora los atributos del registro a la estructura Element.oProperties</param>
        /// <returns>Retorna True si el proceso fue exitoso.</returns>
        /// <remarks>Lee la información binaria de la tabla .mdb en el campo geometría.</remarks>
        public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
        {
            // Fills coordinates using the counts that GetElementDef stored in oElement. Arrays
            // already present are reused as they are, so they must be large enough for those
            // counts.
            if (this.m_oDbConnection == null) return false;
            bool bSuccesssfull = false;
            //
            if (!this.SetCurrentFpos(index)) { return false; }
            byte[] pShapeData = (byte[])this.m_oFreader.GetValue(this.m_oFreader.GetOrdinal(this.m_sFdShapeName));
            if (pShapeData.GetLength(0) >= 4) {
                tPoint2D[] pPoint2Ds = null;
                double[] pPointsZ = null;
                int i;
                int iNumPoints = oElement.Geometry.NumPoints;
                int iNumParts = oElement.Geometry.NumParts;
                // Negative counts fail the call before any allocation.
                if (iNumPoints < 0 || iNumParts < 0) return false;
                // A part table is made only for more than one part; a single part has none.
                if (iNumParts > 1 && oElement.Geometry.pIxParts == null) oElement.Geometry.pIxParts = new int[iNumParts];
                if (iNumPoints > 0 && oElement.Geometry.pPoints == null) oElement.Geometry.pPoints = new tPoint3D[iNumPoints];
                eShapeFileType _eShapeType = this.FixTopologyType(Marshal.ReadInt32(pShapeData, 0));
                switch (_eShapeType) {
                    case eShapeFileType.Point:              // PUNTUAL
                    case eShapeFileType.PointM:             // PUNTUAL CON CANAL M
                        // Writes pPoints[0], which exists because GetElementDef set NumPoints to 1
                        // for points.
                        if (!HasShapeBytes(pShapeData, 4, 16)) return false;
                        double[] pPoint2D = new double[2];
                        ClassHelper.Copy(pShapeData, 4, pPoint2D, 0, 16);
                        oElement.Geometry.pPoints[0].x = pPoint2D[0];
                        oElement.Geometry.pPoints[0].y = pPoint2D[1];
                        break;
                    case eShapeFileType.PointZ:             // PUNTUAL CON Z
                        if (!HasShapeBytes(pShapeData, 4, 24)) return false;
                        double[] pPoint3D = new double[3];
                        ClassHelper.Copy(pShapeData, 4, pPoint3D, 0, 24);
                        oElement.Geometry.pPoints[0].x = pPoint3D[0];
                        oElement.Geometry.pPoints[0].y = pPoint3D[1];
                        oElement.Geometry.pPoints[0].z = pPoint3D[2];
                        break;
                    case eShapeFileType.MultiPoint:         // MULTIPUNTUAL
                    case eShapeFileType.MultiPointZ:        // MULTIPUNTUAL CON Z
                    case eShapeFileType.MultiPointM:        // MULTIPUNTUAL CON CANAL M
                        // Descarga la información de los arreglos según la variable de conteos
                        if (!HasShapeBytes(pShapeData, 40, 16L * iNumPoints)) return false;
                        pPoint2Ds = new tPoint2D[iNumPoints];
                        int iOffset1 = 40;
                        ClassHelper.Copy(pShapeData, iOffset1, pPoint2Ds, 0, oElement.Geometry.NumPoints * 16); // XY
                        if (_eShapeType == eShapeFileType.MultiPointZ || _eShapeType == eShapeFileType.MultiPointM) {
                            pPointsZ = new double[iNumPoints];
                            // Skips the XY block and the 16-byte Z range: 3 points put the Z
                            // values at 40 + 48 + 16 = 104.
                            iOffset1 += (16 * oElement.Geometry.NumPoints + 16);
                            if (!HasShapeBytes(pShapeData, iOffset1, 8L * iNumPoints)) return false;
                            ClassHelper.Copy(pShapeData, iOffset1, pPointsZ, 0, oElement.Geometry.NumPoints * 8); // Z o M
                        }
                        break;
                    case eShapeFileType.Line:               // LINEAL
                    case eShapeFileType.Polygon:            // POLÍGONAL
                    case eShapeFileType.LineZ:              // LINEAL CON Z
                    case eShapeFileType.PolygonZ:           // POLÍGONAL CON Z 
                    case eShapeFileType.LineM:              // LINEAL CON CANAL M
                    case eShapeFileType.PolygonM:           // POLÍGONAL CON CANAL M
                        int iOffset2 = 44;
                        // Descarga la información de los arreglos según la variable de conteos
                        if (iNumParts >1) {
                            // Also fails when a reused pIxParts holds fewer entries than there are
                            // parts.
                            if (!HasShapeBytes(pShapeData, iOffset2, 4L * iNumParts) || oElement.Geometry.pIxParts.Length < iNumParts) return false;
                            ClassHelper.Copy(pShapeData, iOffset2, oElement.Geometry.pIxParts, 0, oElement.Geometry.NumParts * 4); // Índices
                            // The blob stores where each part starts; shifting left and putting
                            // NumPoints last makes each entry where its part ends. Starts [0,4,9]
                            // with 12 points become [4,9,12].
                            for (i = 0; i < (iNumParts - 1); i++) oElement.Geometry.pIxParts[i] = oElement.Geometry.pIxParts[i + 1];
                            oElement.Geometry.pIxParts[iNumParts - 1] = oElement.Geometry.NumPoints;
                        }
                        // Points follow the part table at 44 + 4 × parts, e.g. offset 56 for 3
                        // parts.
                        if (!HasShapeBytes(pShapeData, 44 + 4L * iNumParts, 16L * iNumPoints)) return false;
                        pPoint2Ds = new tPoint2D[iNumPoints];
                        iOffset2 += (4 * oElement.Geometry.NumParts);
                        ClassHelper.Copy(pShapeData, iOffset2, pPoint2Ds, 0, oElement.Geometry.NumPoints * 16); // XY
                        if (_eShapeType == eShapeFileType.LineZ || _eShapeType == eShapeFileType.PolygonZ) {
                            pPointsZ = new double[iNumPoints];
                            // Skips the XY block and the 16-byte Z range, as for multipoints.
                            iOffset2 += (16 * oElement.Geometry.NumPoints + 16);
                            if (!HasShapeBytes(pShapeData, iOffset2, 8L * iNumPoints)) return false;
                            ClassHelper.Copy(pShapeData, iOffset2, pPointsZ, 0, oElement.Geometry.NumPoints * 8); // Z o M
                        }
                        break;
                }
                // Attributes are read while the reader still sits on this row. Coordinates are
                // copied afterwards even when the attribute read fails, but the call then returns
                // false.
                bSuccesssfull = (bReadingProperties) ? GetElementProps(index, oElement) : true;
                //
                if (pPoint2Ds != null) for (i = 0; i < iNumPoints; i++) { oElement.Geometry.pPoints[i].x = pPoint2Ds[i].x; oElement.Geometry.pPoints[i].y = pPoint2Ds[i].y; }
                if (pPointsZ != null) for (i = 0; i < iNumPoints; i++) oElement.Geometry.pPoints[i].z = pPointsZ[i];
            }
            return bSuccesssfull;
        }

        /// <summary>
        /// Escribe un registro en la tabla relacional.
        /// </summary>
        /// <remarks>Cuando la conexión es ADO con OLE DB permite que este método funcione rápido y eficiente.</remarks>
        public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
        {
            // -1 means no preset ObjectID; the database assigns one.
            return this.MyAppendElement(oElement, oUseProperties, -1);
        }
        internal virtual int MyAppendElement(cElement oElement, cProperty[] oUseProperties, int iElemFpos)
        {
            // Returns the ObjectID written, or -1 on failure.
            int iFpos = iElemFpos;
            // Null-type elements are refused before any database work.
            if (oElement.Type == eGeometryTypes.Null) {
                return -1;
            }
            //
            ArrayList oProperties = new ArrayList(this.GetElementLkProps((oUseProperties == null) ? oElement.pProperties : oUseProperties, this.m_sFdObjIDName, this.m_sFdObjIDName));
            // The first property is taken as the key. If it is not the key column, a new one is
            // put in front, so the list always starts with it.
            cProperty pNewId = oProperties[0] as cProperty;
            if (string.Compare(pNewId.Name, this.m_sFdObjIDName, true) != 0) { pNewId = new cProperty(this.m_sFdObjIDName, ePropertyTypes.Integer, null); oProperties.Insert(0, pNewId); }
            // A preset id is written as it is; null leaves the id for the write to assign.
            if (iElemFpos != -1) pNewId.Value = iElemFpos;
            else pNewId.Value = null;
            //
            int iPropPos;
            // Points get no length. Lines and polygons get Shape_Length, polygons also Shape_Area,
            // each updated in place when the property already exists.
            if (oElement.Type != eGeometryTypes.Point) {
                if ((iPropPos = cProperty.IndexOfProperty("Shape_Length", oProperties)) == -1) oProperties.Add(new cProperty("Shape_Length", ePropertyTypes.Double, oElement.GetPerimeter()));
                else ((cProperty)oProperties[iPropPos]).Value = oElement.GetPerimeter();
            }
            if (oElement.Type == eGeometryTypes.Polygon) {
                if ((iPropPos = cProperty.IndexOfProperty("Shape_Area", oProperties)) == -1) oProperties.Add(new cProperty("Shape_Area", ePropertyTypes.Double, oElement.GetArea()));
                else ((cProperty)oProperties[iPropPos]).Value = oElement.GetArea();
            }
            // Corrige tipo de geometría cuando los objetos no son homogéneos
            eShapeFileType CorrectType = this.m_eShapeType;
            // Only a MultiPatch layer takes the element's own type, so mixed layers keep each
            // record's real geometry type.
            if (CorrectType == eShapeFileType.MultiPatch) CorrectType = IGisRecordset.GetShapeFileType(oElement);
            //
            oProperties.Add(new cProperty(this.m_sFdShapeName, ePropertyTypes.Geometry, cShpFileIO.WriteGeometryToBytes(CorrectType, oElement)));
            // Si el cursor de la tabla estaba en un registro; notifica que se suspende
            this.ReleaseCurrentFpos();
            // Escribe los datos en un proceso transaccional
            string sDbMsg;
            // The id used is read back from pNewId.Value after the write.
            if (IGisRecordset.UpdateDbProperties(oProperties, oElement.GetExtent(), this.m_oDbConnection, null, true, this.m_sDbmsFeature, this.m_sFdObjIDName, pNewId, out sDbMsg)) {
                // Runs while m_iRecordCount is still the old value, so the first element in an
                // empty layer sets the extent and origin instead of extending them.
                this.WriteElementHeader(this.m_oDbConnection, null, oElement.GetExtent());
                // Re-appending an ObjectID that is already indexed neither adds a slot nor raises
                // the count.
                if (!this.m_mElmsIpos.ContainsKey(iFpos = ClassHelper.ToInt32(pNewId.Value))) {
                    this.m_mElmsIpos.Add(iFpos, iFpos);
                    this.m_iRecordCount++;
                }
                return iFpos;
            } else this.NotifyErrorElement(oElement, sDbMsg);
            return -1;
        }

        /// <summary>
        /// Actualiza un registro de la entidad.
        /// </summary>
        /// <remarks>Cuando la conexión es ADO con OLE DB permite que este método funcione rápido y eficiente.</remarks>
        public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
        {
            // Checks the index against the list, not m_iRecordCount.
            if ((index < 0) || (index >= this.m_mElmsIpos.Count)) { return -1; }
            // Realiza operaciones geográficas
            int iFpos = (int)this.m_mElmsIpos.GetByIndex(index);

            //
            ArrayList oProperties = new ArrayList(this.GetElementLkProps((oUseProperties == null) ? oElement.pProperties : oUseProperties, this.m_sFdObjIDName, this.m_sFdObjIDName));
            int iPropPos;
            if (oElement.Type != eGeometryTypes.Point) {
                if ((iPropPos = cProperty.IndexOfProperty("Shape_Length", oProperties)) == -1) oProperties.Add(new cProperty("Shape_Length", ePropertyTypes.Double, oElement.GetPerimeter()));
                else ((cProperty)oProperties[iPropPos]).Value = oElement.GetPerimeter();
            }
            if (oElement.Type == eGeometryTypes.Polygon) {
                if ((iPropPos = cProperty.IndexOfProperty("Shape_Area", oProperties)) == -1) oProperties.Add(new cProperty("Shape_Area", ePropertyTypes.Double, oElement.GetArea()));
                else ((cProperty)oProperties[iPropPos]).Value = oElement.GetArea();
            }
            // Corrige tipo de geometría cuando los objetos no son homogéneos
            eShapeFileType CorrectType = m_eShapeType;
            // The same MultiPatch rule as MyAppendElement.
            if (CorrectType == eShapeFileType.MultiPatch) CorrectType = IGisRecordset.GetShapeFileType(oElement);
            //
            oProperties.Add(new cProperty(this.m_sFdShapeName, ePropertyTypes.Geometry, cShpFileIO.WriteGeometryToBytes(CorrectType, oElement)));
            //
            // Si el cursor de la tabla estaba en un registro; notifica que se suspende
            this.ReleaseCurrentFpos();
            // Escribe los datos en un proceso transaccional
            string sDbMsg;
            if (IGisRecordset.UpdateDbProperties(oProperties, oElement.GetExtent(), this.m_oDbConnection, null, false, this.m_sDbmsFeature, this.m_sFdObjIDName, null, out sDbMsg)) {
                // Rewrites the header with the layer extent grown by the new geometry. The extent
                // is never shrunk.
                this.WriteElementHeader(this.m_oDbConnection, null, oElement.GetExtent());
                return iFpos;
            } else this.NotifyErrorElement(oElement, sDbMsg);
            return -1;
        }

        public override bool DeleteElement(int index)
        {
            // Indexes outside the list return false without any database work.
            if ((index < 0) || (index >= this.m_mElmsIpos.Count)) { return false; }
            // Localiza el objeto en el repositorio gráfico
            int iFpos = (int)this.m_mElmsIpos.GetByIndex(index);
            // A slot already marked -1 cannot be deleted twice.
            if (iFpos == -1) return false;
            //
            try {
                // Realiza una actualización de la tabla resultado
                IDbConnection oDbConnection = AdoHelper.OpenConnection(this.m_sDbConnection);
                IDbCommand oDbCommand = oDbConnection.CreateCommand();
                oDbCommand.CommandType = CommandType.Text;
                oDbCommand.CommandText = string.Format("DELETE FROM [{0}] WHERE [{1}]={2};", this.m_sDbmsFeature, this.m_sFdObjIDName, iFpos);
                oDbCommand.ExecuteNonQuery();
                oDbCommand.Dispose(); oDbConnection.Close(); oDbConnection.Dispose();
                // The slot is marked -1, not removed, so later record indexes keep their meaning.
                // The count is not decreased.
                this.m_mElmsIpos.SetByIndex(index, -1);
                return true;
            } catch (Exception Exc) {
                string sDbErr = Exc.Message;
                // The error is reported with an empty element because the deleted one is never
                // loaded.
                this.NotifyErrorElement(new cElement(), sDbErr);
                return false;
            }
        }
        #endregion

        #region Funciones de espíritu interno alternativo y semipúblicas
        // Para consultas rápidas SQL, la tabla de la capa incluye los campos
        // eminx, eminy, emaxx, emaxy con los valores extremos de las extensiones
        public override bool CanResolveSpatialSQLs() { return ((this.m_oFields["eminx"] != null) && (this.m_oFields["emaxx"] != null) && (this.m_oFields["eminy"] != null) && (this.m_oFields["emaxy"] != null)); }
        public override cElements ResolveSpatialSQL(cFeatureCursor oFeatureCursor, cExtent oExtent, System.Data.DataTable oLkTableDef)
        {
            // Builds the extent SQL and reads matching rows through the same path as attribute
            // queries.
            return this.MyResolveQuerySQL(oFeatureCursor, this.GetResolvingSpatialSQL(oExtent), oLkTableDef);
        }
        internal virtual string GetResolvingSpatialSQL(cExtent oExtent)
        {
            // Keeps rows whose stored box overlaps oExtent, widened by 0.005 and printed with two
            // decimals. Rounding moves a bound by at most 0.005 toward the box, so the padding
            // keeps the printed bound from cutting inside it: xLow 100.123 becomes "100.12".
            return string.Format("SELECT * FROM [{0}] WHERE (emaxx>={1} AND eminx<={3} AND emaxy>={2} AND eminy<={4});", this.m_sDbmsFeature, (oExtent.xLow - 0.005).ToString("##0.00", ClassHelper.EngCultureInfo), (oExtent.yLow - 0.005).ToString("##0.00", ClassHelper.EngCultureInfo), (oExtent.xHigh + 0.005).ToString("##0.00", ClassHelper.EngCultureInfo), (oExtent.yHigh + 0.005).ToString("##0.00", ClassHelper.EngCultureInfo));
        }
        internal virtual string GetResolvingAlphaNmSQL(string sSQLWhere)
        {
            // The WHERE text is inserted as given after the bracketed table name.
            return string.Format("SELECT * FROM [{0}] WHERE {1};", this.m_sDbmsFeature, sSQLWhere);
        }

        // Reescrita del ObjectId en un nuevo incremento
        internal override void PrepareFeatureID(cElement oElement, cGisFile oOwnerFile)
        {
            // The base preparation runs first; this method then overwrites the derived attributes.
            base.PrepareFeatureID(oElement, oOwnerFile);
            //
            if (oElement.pProperties != null && oElement.Geometry.pPoints != null && oOwnerFile != null) {
                int iFd;
                // Shape attriubtes (length and area)
                if ((iFd = oElement.IndexOfProperty("Shape_length")) != -1) oElement.pProperties[iFd].Value = oElement.GetPerimeter();
                else if (this is cDbmsFileIO) { if ((iFd = oElement.IndexOfProperty("Len")) != -1) oElement.pProperties[iFd].Value = oElement.GetPerimeter(); }
                if ((iFd = oElement.IndexOfProperty("Shape_area")) != -1) oElement.pProperties[iFd].Value = oElement.GetArea();
                else if (this is cDbmsFileIO) { if ((iFd = oElement.IndexOfProperty("Area")) != -1) oElement.pProperties[iFd].Value = oElement.GetArea(); }
                // Object ID
                int iObjectId;
                if ((iFd = oElement.IndexOfProperty(this.m_sFdObjIDName)) != -1) {
                    // A null or zero id gets a new one: the table maximum plus 1, but at least the
                    // cursor's element count plus 1. Table max 40 with 55 elements gives 56.
                    if (oElement.pProperties[iFd].Value == null || ClassHelper.ToInt32(oElement.pProperties[iFd].Value) == 0) {
                        iObjectId = AdoHelper.GetMaxFieldValue(this.m_oDbConnection, GetNonCualifiedFeatureClassName(this.m_sDbmsFeature), this.m_sFdObjIDName);
                        if (iObjectId < oOwnerFile.FeatureCursor.NumElements) iObjectId = oOwnerFile.FeatureCursor.NumElements;
                        oElement.pProperties[iFd].Value = iObjectId + 1;
                    }
                }
                // Coordenadas extremas
                cExtent oElemExtent = oElement.GetExtent();
                // Each extent column that exists is set from the element's own extent, which the
                // spatial query reads.
                if ((iFd = oElement.IndexOfProperty("eminx")) != -1) oElement.pProperties[iFd].Value = oElemExtent.xLow;
                if ((iFd = oElement.IndexOfProperty("eminy")) != -1) oElement.pProperties[iFd].Value = oElemExtent.yLow;
                if ((iFd = oElement.IndexOfProperty("eminz")) != -1) oElement.pProperties[iFd].Value = oElemExtent.zLow;
                if ((iFd = oElement.IndexOfProperty("emaxx")) != -1) oElement.pProperties[iFd].Value = oElemExtent.xHigh;
                if ((iFd = oElement.IndexOfProperty("emaxy")) != -1) oElement.pProperties[iFd].Value = oElemExtent.yHigh;
                if ((iFd = oElement.IndexOfProperty("emaxz")) != -1) oElement.pProperties[iFd].Value = oElemExtent.zHigh;
            }
        }

        // Implementa la performance de acuerdo con el estado de versión de los registros
        public override bool CanVersioning() { return true; }
        public override string[] AvailableVersions(bool bFromVersionBase)
        {
            // Released first because the version lookup uses the same connection.
            this.ReleaseCurrentFpos();
            return Versioning.AvailableVersions(this.m_oDbConnection, this.GetTableName(), false);
        }
        internal virtual void ResetVersionState()
        {
            // Turns every negative value positive, e.g. -17 back to 17, so rows hidden by version
            // state become readable, then switches versioning off.
            if (this.UseVersionState) {
                int iObjectId;
                for (int i = 0, maxi = this.m_mElmsIpos.Count; i < maxi; i++) { if ((iObjectId = (int)this.m_mElmsIpos.GetByIndex(i)) < 0) this.m_mElmsIpos.SetByIndex(i, Math.Abs(iObjectId)); }
                this.UseVersionState = false;
            }
        }
        #endregion

        #region Funciones internas protegidas
        /// <summary>
        /// Grows the layer extent with the written element and stores it in GDB_GeomColumns. For
        /// the first element of a layer it also fills in the spatial-reference origin.
        /// </summary>
        protected virtual void WriteElementHeader(IDbConnection oDbConnection, IDbTransaction oDbTransaction, cExtent oExtent)
        {
            // Actualiza el índice de extensiones de la tabla geométrica
            if (this.m_iRecordCount == 0) { this.m_oExtent.Copy(oExtent); } else { this.m_oExtent.Add(oExtent); }
            // The command is built on the member connection; the oDbConnection argument goes
            // unused here.
            IDbCommand oDbCommand = this.m_oDbConnection.CreateCommand();
            if (oDbTransaction != null) oDbCommand.Transaction = oDbTransaction;
            oDbCommand.CommandType = CommandType.Text;
            try {
                // EngCultureInfo keeps the decimal separator a point whatever the machine's
                // culture.
                oDbCommand.CommandText = string.Format(ClassHelper.EngCultureInfo, "UPDATE [GDB_GeomColumns] SET ExtentLeft={0}, ExtentBottom={1}, ExtentRight={2}, ExtentTop={3} WHERE TableName='{4}';",
                    this.m_oExtent.xLow, this.m_oExtent.yLow, this.m_oExtent.xHigh, this.m_oExtent.yHigh, this.m_sDbmsFeature.Replace("'", "''"));
                oDbCommand.ExecuteNonQuery();
                // Si es el primer elemento que escribe actualiza la información de límites y tolerancia de la georreferenciación
                if (this.m_iRecordCount == 0) {
                    int iSrsWkid = 0; oDbCommand.CommandText = string.Format(ClassHelper.EngCultureInfo, "SELECT SRID FROM [GDB_GeomColumns] WHERE TableName='{0}';", this.m_sDbmsFeature.Replace("'", "''"));
                    IDataReader oDbReader = oDbCommand.ExecuteReader(CommandBehavior.SingleRow);
                    // No catalog row leaves SRID 0 for the next lookup.
                    if (oDbReader.Read()) iSrsWkid = ClassHelper.ToInt32(oDbReader.GetValue(0));
                    oDbReader.Dispose();
                    oDbCommand.CommandText = string.Format(ClassHelper.EngCultureInfo, "SELECT FalseX, FalseY FROM [GDB_SpatialRefs] WHERE SRID={0};", iSrsWkid);
                    oDbReader = oDbCommand.ExecuteReader(CommandBehavior.SingleRow);
                    if (oDbReader.Read()) {
                        double xOrg = ClassHelper.ToDouble(oDbReader.GetValue(0)), yOrg = ClassHelper.ToDouble(oDbReader.GetValue(1));
                        oDbReader.Dispose();
                        // Only an origin still at 0,0, as PrepareFeatureDef leaves it, is
                        // replaced. The first extent's lower-left corner becomes the origin, e.g.
                        // (500000, 4000000).
                        if (xOrg == 0 && yOrg == 0) {
                            xOrg = this.m_oExtent.xLow; yOrg = this.m_oExtent.yLow; double zOrg = this.m_oExtent.zLow;
                            // XY uses 10000 units. Z uses 10000 for 3D layers and 100000
                            // otherwise.
                            double xyUnits = 10000, zUnits = IGisRecordset.Is3D(this.GetShapeType()) ? 10000 : 100000;
                            oDbCommand.CommandText = string.Format(ClassHelper.EngCultureInfo, "UPDATE [GDB_SpatialRefs] SET FalseX={0}, FalseY={1}, XYunits={2}, FalseZ={3}, Zunits={4} WHERE SRID={5};", xOrg, yOrg, xyUnits, zOrg, zUnits, iSrsWkid);
                            oDbCommand.ExecuteNonQuery();
                        }
                    }
                }
            } finally { oDbCommand.Dispose(); }
        }

        /// <summary>
        /// Registers a new layer in every catalog table and makes its table, all in one
        /// transaction. Any exception propagates and the finally block rolls everything back.
        /// </summary>
        protected virtual bool PrepareFeatureDef(IDbConnection oDbConnection, string sSourceName, string sDbmsFeature, IGisRecordset oSeedRecordset)
        {
            IDbCommand oDbCommand = oDbConnection.CreateCommand();
            IDbTransaction oDbTransaction = oDbConnection.BeginTransaction();
            oDbCommand.CommandType = CommandType.Text;
            oDbCommand.Transaction = oDbTransaction;
            bool bSuccessfull = false;
            //
            try {
                // A new spatial-reference row comes first with a 0,0 origin, which
                // WriteElementHeader later replaces for the first element.
                oDbCommand.CommandText = string.Format(ClassHelper.EngCultureInfo, "INSERT INTO [GDB_SpatialRefs] (SRTEXT, FalseX, FalseY, XYunits, FalseZ, Zunits, FalseM, Munits) VALUES ('{0}', 0, 0, 100000, 0, 100000, 0, 100000);", "{B286C06B-0879-11D2-AACA-00C04FA33C20}");
                oDbCommand.ExecuteNonQuery();
                // The new SRID links GDB_GeomColumns to this spatial reference.
                int iSRID = AdoHelper.GetLastIdentity(oDbConnection, oDbCommand, "GDB_SpatialRefs", "SRID");
                //
                oDbCommand.CommandText = string.Format(ClassHelper.EngCultureInfo, "INSERT INTO [GDB_ObjectClasses] (Name, CLSID) VALUES ('{0}', '{1}');", this.m_sDbmsFeature.Replace("'", "''"), "{52353152-891A-11D0-BEC6-00805F7C4268}");
                oDbCommand.ExecuteNonQuery();
                // The object-class id keys the field-info and feature-class rows.
                int iObjectClassID = AdoHelper.GetLastIdentity(oDbConnection, oDbCommand, "GDB_ObjectClasses", "ID");
                //
                eShapeFileType eShpType = oSeedRecordset.GetShapeType();
                // 0X12 is kept when the seed type is not polygon, line or point. Polygon is tested
                // first, then line, then point.
                int iShpType = 0X12;
                if (IGisRecordset.IsPolygonType(eShpType)) iShpType = 0X04;
                else if (IGisRecordset.IsLineType(eShpType)) iShpType = 0X03;
                else if (IGisRecordset.IsPointType(eShpType)) iShpType = 0X01;
                //
                string sSqlPattern = "INSERT INTO [GDB_FieldInfo] (ClassID, FieldName, AliasName, ModelName, IsRequired, IsSubtypeFixed, IsEditable) VALUES ({0}, '{1}', '{1}', '{1}', 1, 0, {2});";
                //
                oDbCommand.CommandText = string.Format(sSqlPattern, iObjectClassID, this.m_sFdObjIDName, 0); oDbCommand.ExecuteNonQuery();
                oDbCommand.CommandText = string.Format(sSqlPattern, iObjectClassID, this.m_sFdShapeName, 1);   oDbCommand.ExecuteNonQuery();
                if (IGisRecordset.IsPolygonType(eShpType) || IGisRecordset.IsMulPartType(eShpType)) { oDbCommand.CommandText = string.Format(sSqlPattern, iObjectClassID, "Shape_Area", 0);   oDbCommand.ExecuteNonQuery(); }
                if (!IGisRecordset.IsPointType(eShpType))                    { oDbCommand.CommandText = string.Format(sSqlPattern, iObjectClassID, "Shape_Length", 0); oDbCommand.ExecuteNonQuery(); }
                //
                oDbCommand.CommandText = string.Format("INSERT INTO [GDB_FeatureClasses] (ObjectClassID, FeatureType, GeometryType, ShapeField) VALUES ({0}, 1, {1}, '{2}');", iObjectClassID, iShpType, this.m_sFdShapeName);
                oDbCommand.ExecuteNonQuery();
                // The extent starts at zeros with grid size 1000. HasZ comes from the seed type
                // and HasM is 0.
                oDbCommand.CommandText = string.Format("INSERT INTO [GDB_GeomColumns] (TableName, FieldName, ShapeType, ExtentLeft, ExtentBottom, ExtentRight, ExtentTop, IdxOriginX, IdxOriginY, IdxGridSize, SRID, HasZ, HasM) VALUES ('{0}', '{1}', {2}, 0,0,0,0, 0,0,1000, {3}, {4}, 0);", this.m_sDbmsFeature.Replace("'", "''"), this.m_sFdShapeName, iShpType, iSRID, (IGisRecordset.Is3D(eShpType)?1:0));
                oDbCommand.ExecuteNonQuery();
                //
                cFieldsDef oFields = this.PrepareTableDef(oSeedRecordset);
                // The table is made last, inside the same transaction, from the field list
                // PrepareTableDef adjusts.
                IGisRecordset.CreateTable(oFields, oDbConnection, oDbTransaction, this.m_sDbmsFeature, this.m_sFdObjIDName, true, false, this.m_sFdObjIDName);
                //
                bSuccessfull = true;
                return bSuccessfull;
            } finally {
                oDbCommand.Dispose();
                // Commit happens only after every step above; an exception leaves bSuccessfull
                // false and rolls back.
                if (oDbTransaction != null) { if (bSuccessfull) oDbTransaction.Commit(); else oDbTransaction.Rollback(); oDbTransaction.Dispose(); }
            }
        }

        /// <summary>
        /// Remueve la existencia física de la capa y su relacionamiento en el esquema geográfico.
        /// </summary>
        internal virtual bool DeleteFeatureDef()
        {
            // Removes the layer's catalog rows, drops its table and deletes its version rows. Each
            // step is tried on its own, and true is returned even if some fail.
            if (this.m_oDbConnection == null) return false;
            //
            this.ReleaseCurrentFpos();
            // Realiza una actualización de la tabla resultado
            IDbCommand oDbCommand = this.m_oDbConnection.CreateCommand();
            oDbCommand.CommandType = CommandType.Text;
            //
            try {
                // Ids not found become -1, so the deletes that use them match no row.
                oDbCommand.CommandText = string.Format("SELECT id FROM [GDB_ObjectClasses] WHERE Name='{0}'", this.m_sDbmsFeature.Replace("'", "''"));
                this.m_oFreader = oDbCommand.ExecuteReader();
                int iObjectClass = (this.m_oFreader.Read()) ? this.m_oFreader.GetInt32(0) : -1;
                this.m_oFreader.Close(); this.m_oFreader.Dispose();
                oDbCommand.CommandText = string.Format("SELECT srid FROM [GDB_GeomColumns] WHERE TableName='{0}'", this.m_sDbmsFeature.Replace("'", "''"));
                this.m_oFreader = oDbCommand.ExecuteReader();
                int iObjectGeomClass = (this.m_oFreader.Read()) ? this.m_oFreader.GetInt32(0) : -1;
                this.m_oFreader.Close(); this.m_oFreader.Dispose();
                // The member reader slot was borrowed for these lookups and is cleared before the
                // deletes.
                this.m_oFreader = null;
                oDbCommand.CommandText = string.Format("DELETE FROM [GDB_SpatialRefs] WHERE srid={0};", iObjectGeomClass);
                // Each delete swallows its own error so a missing catalog row does not stop the
                // rest.
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) { string Msg = Exc.Message; }
                oDbCommand.CommandText = string.Format("DELETE FROM [GDB_ObjectClasses] WHERE id={0};", iObjectClass);
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) { string Msg = Exc.Message; }
                oDbCommand.CommandText = string.Format("DELETE FROM [GDB_FieldInfo] WHERE ClassID={0};", iObjectClass);
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) { string Msg = Exc.Message; }
                oDbCommand.CommandText = string.Format("DELETE FROM [GDB_FeatureClasses] WHERE ObjectClassID={0};", iObjectClass);
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) { string Msg = Exc.Message; }
                oDbCommand.CommandText = string.Format("DELETE FROM [GDB_GeomColumns] WHERE srid={0};", iObjectGeomClass);
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) { string Msg = Exc.Message; }
                oDbCommand.CommandText = string.Format("DROP TABLE [{0}];", this.m_sDbmsFeature);
                // A failed DROP TABLE is shown to the user in a message box instead of being
                // thrown.
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) {
                    string Msg = string.Format(ResourceHelper.GetString("Versioning.PromptDropTableError"), this.m_sDbmsFeature, Exc.Message);
                    System.Windows.Forms.MessageBox.Show(Msg, ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                oDbCommand.CommandText = string.Format("DELETE FROM [GDB_FeatureVersions] WHERE Name='{0}';", this.m_sDbmsFeature.Replace("'", "''"));
                try { oDbCommand.ExecuteNonQuery(); } catch (Exception Exc) { string Msg = Exc.Message; }
                // The finally block also releases the reader in case a lookup threw before it was
                // cleared.
                return true;
            } finally { oDbCommand.Dispose(); this.ReleaseCurrentFpos(); }
        }

        /// <summary>
        /// Builds the new table's field list from the seed's fields, adding what the geodatabase
        /// layout needs.
        /// </summary>
        protected virtual cFieldsDef PrepareTableDef(IGisRecordset oSeedRecordset)
        {
            // Works on a new cFieldsDef built from the seed definition, so fields are added to
            // that list, not to the seed's own.
            cFieldsDef oFields = new cFieldsDef(oSeedRecordset.GetTableDef());
            cFieldDef oFieldDef;
            eShapeFileType eShpType = oSeedRecordset.GetShapeType();
            // Lines get shape_length; polygons and multipart types get both shape_length and
            // shape_area.
            if (IGisRecordset.IsLineType(eShpType)) {
                if (oFields["shape_length"] == null) { oFields.Add(new cFieldDef("shape_length", ePropertyTypes.Double)); }
            } else if (IGisRecordset.IsPolygonType(eShpType) || IGisRecordset.IsMulPartType(eShpType)) {
                if (oFields["shape_length"] == null) { oFields.Add(new cFieldDef("shape_length", ePropertyTypes.Double)); }
                if (oFields["shape_area"] == null) { oFields.Add(new cFieldDef("shape_area", ePropertyTypes.Double)); }
            }
            // The four extent columns are always added, which CanResolveSpatialSQLs later checks
            // for.
            if (oFields["eminx"] == null) { oFields.Add(new cFieldDef("eminx", ePropertyTypes.Double)); }
            if (oFields["eminy"] == null) { oFields.Add(new cFieldDef("eminy", ePropertyTypes.Double)); }
            if (oFields["emaxx"] == null) { oFields.Add(new cFieldDef("emaxx", ePropertyTypes.Double)); }
            if (oFields["emaxy"] == null) { oFields.Add(new cFieldDef("emaxy", ePropertyTypes.Double)); }
            //
            if ((oFieldDef = oFields["ObjectID"]) != null) { oFields.Remove(oFieldDef); oFields.Insert(0, oFieldDef); this.m_sFdObjIDName = oFieldDef.Name; }
            else oFields.Insert(0, new cFieldDef("ObjectID", ePropertyTypes.Integer));
            // The geometry column goes last when the seed has none.
            if (oFields["shape"] == null) { oFields.Add(new cFieldDef("shape", ePropertyTypes.Geometry)); }
            //
            return oFields;
        }

        /// <summary>
        /// Makes the row for a record index current, reusing the reader when it already sits on
        /// that index.
        /// </summary>
        protected virtual bool SetCurrentFpos(int index)
        {
            // Index to ObjectID. A slot deleted through DeleteElement holds -1 and fails at once.
            int iElmFpos = (int)this.m_mElmsIpos.GetByIndex(index);
            if (iElmFpos == -1)
                return false;
            else if (index == this.m_iRecordIndex && this.m_oFreader != null)
                return true;
            if (this.m_oDbConnection != null && this.m_sDbmsFeature.Length > 0) {
                // CheckDbConnection is called before the reader is reopened.
                IGisRecordset.CheckDbConnection(this.m_oDbConnection);
                // Set before the query and reset to -1 below when the row is missing.
                this.m_iRecordIndex = index;
                if (this.m_oFreader != null) {
                    // A failure closing the old reader fails the call, and the new index stays
                    // recorded.
                    try { this.m_oFreader.Close(); m_oFreader.Dispose(); this.m_oFreader = null; }
                    catch { return false; }
                }
                if (this.m_oDbCommand == null) {
                    this.m_oDbCommand = this.m_oDbConnection.CreateCommand();
                    // Made once per open with a positional ? parameter; only the value changes
                    // between calls.
                    this.m_oDbCommand.CommandText = string.Format("SELECT * FROM [{0}] WHERE {1} = ?;", this.m_sDbmsFeature, this.m_sFdObjIDName);
                    this.m_oDbCommand.Parameters.Add(AdoHelper.CreateParameter(this.m_oDbCommand, "id", typeof(System.Int32)));
                    // Prepared once so repeated moves reuse the same plan.
                    this.m_oDbCommand.Prepare();
                }
                ((IDataParameter)this.m_oDbCommand.Parameters[0]).Value = iElmFpos;
                this.m_oFreader = this.m_oDbCommand.ExecuteReader();
                // No row, e.g. a versioned deletion stored as -17, leaves no current index and
                // returns false.
                if (this.m_oFreader.Read()) return true;
                this.m_iRecordIndex = -1;
                return false;
            }
            return false;
        }

        protected void ReleaseCurrentFpos()
        {
            // Leaves m_iRecordIndex as it is. SetCurrentFpos's shortcut also needs a reader, so
            // the next move requeries anyway.
            if (this.m_oFreader != null) { this.m_oFreader.Close(); this.m_oFreader.Dispose(); this.m_oFreader = null; }
        }

        private static bool HasShapeBytes(byte[] pShapeData, long lOffset, long lLength)
        {
            // Done in long arithmetic, so a corrupt count cannot overflow: 0x10000000 points times
            // 16 is 4294967296, which int cannot hold. That simply fails the length test.
            return (lOffset >= 0) && (lLength >= 0) && (lOffset + lLength <= pShapeData.LongLength);
        }
        #endregion

        #region Métodos públicos estáticos y auxiliares
        /// <summary>
        /// Retorna una cadena valida para conexión ADO a la tabla de atributos de la capa especificada.
        /// </summary>
        public static string GetFeatureConnectionName(string sDatabaseName, string sFeatureClass)
        {
            // Adds the GmdbFeature pair that GetDatabaseName later strips back out:
            // ("C:\gis\city.mdb", "Roads") gives "PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA
            // SOURCE=C:\gis\city.mdb;GmdbFeature=Roads;".
            return string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};GmdbFeature={1};", sDatabaseName, sFeatureClass);
        }

        /// <summary>
        /// Retorna un arreglo con las clases disponibles geográficas y proyectadas.
        /// </summary>
        internal virtual string[] AvailableFeatures() { return AvailableFeatures(this.m_sDbmsDatabase); }
        /// <summary>
        /// Lists the layers registered in GDB_GeomColumns. If that query fails, it lists every
        /// table name in the database instead.
        /// </summary>
        public static string[] AvailableFeatures(string sDatabaseName)
        {
            string sConnection = string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};", sDatabaseName);
            IDbConnection oDbConnection = AdoHelper.OpenConnection(sConnection);
            ArrayList pLookUps = new ArrayList();
            try {
                IDataReader oDbReader = AdoHelper.OpenRecordset(oDbConnection, "SELECT TableName FROM GDB_GeomColumns;");
                while (oDbReader.Read()) pLookUps.Add(Convert.ToString(oDbReader.GetValue(0)));
                oDbReader.Close(); oDbReader.Dispose(); oDbReader = null;
                // Both paths pass the list through Versioning.RedefineFeaturesByVersions before
                // returning.
                Versioning.RedefineFeaturesByVersions(oDbConnection, pLookUps);
                AdoHelper.DisposeConnection(oDbConnection, (IDbTransaction)null);
            }
            catch (System.Exception) {
                // The fallback reuses the still-open connection; any error here propagates to the
                // caller.
                pLookUps.AddRange(AdoHelper.GetTableNames(oDbConnection));
                Versioning.RedefineFeaturesByVersions(oDbConnection, pLookUps);
                AdoHelper.DisposeConnection(oDbConnection, (IDbTransaction)null);
            }
            return (string[])pLookUps.ToArray(typeof(string));
        }

        /// <summary>
        /// Splits the source string into its parts. Values are appended to or overwrite the ref
        /// arguments, so callers pass empty strings in.
        /// </summary>
        public virtual void GetDatabaseName(string sSourceName, ref string sDbmsConnection, ref string sDbmsDatabase, ref string sDbmsInitialCatalog, ref string sDbmsFeature)
        {
            // An existing .tcmdb file stands in for the source string: its first line is used
            // instead.
            if (Path.HasExtension(sSourceName) && (string.Compare(Path.GetExtension(sSourceName), ".tcmdb", true) == 0) && File.Exists(sSourceName)) {
                TextReader oTcmdbReader = new StreamReader(sSourceName); sSourceName = oTcmdbReader.ReadLine(); oTcmdbReader.Close();
            }
            string[] pProperties = sSourceName.Split(';');
            for (int i = 0, maxi = pProperties.GetLength(0); i < maxi; i++) {
                string[] pProperty = pProperties[i].Split('=');
                // Only name=value pairs are kept. A pair with a second '=' in its value splits
                // into more than two parts and is dropped.
                if (pProperty.GetLength(0) == 2) {
                    // The GmdbFeature pair is kept out of the connection string, so that string
                    // can go straight to the provider.
                    if (string.Compare(pProperty[0], "GmdbFeature", true) == 0) sDbmsFeature = pProperty[1];
                    else {
                        // Names are matched case-insensitively, so "DATA SOURCE" sets the
                        // database. Every non-feature pair, known or not, is appended back with
                        // its ';'.
                        if (string.Compare(pProperty[0], "Initial Catalog", true) == 0) sDbmsInitialCatalog = pProperty[1];
                        else if (string.Compare(pProperty[0], "Data Source", true) == 0) sDbmsDatabase = pProperty[1];
                        sDbmsConnection += pProperties[i] + ";";
                    }
                }
            }
        }

        // *************************************************************************************
        // PROPOCITO: Ejecuta la consulta SQL definida en el argumento.
        // *************************************************************************************
        // <param name="oLkTableDef">DataTable que especifica los campos de asociación para transporte de extensiones geográficas</param>
        public virtual cElements ResolveQuerySQL(cFeatureCursor oFeatureCursor, string sSQLWhere, DataTable oLkTableDef)
        {
            // Wraps the WHERE text into a full SELECT * and returns the matching elements.
            return this.MyResolveQuerySQL(oFeatureCursor, this.GetResolvingAlphaNmSQL(sSQLWhere), oLkTableDef);
        }
        /// <summary>
        /// Runs the query and builds an element for each row whose state is not Deleted. The query
        /// reader becomes the current-row reader, so the query must return the geometry column.
        /// </summary>
        private cElements MyResolveQuerySQL(cFeatureCursor oFeatureCursor, string sSQLdef, DataTable oLkTableDef)
        {
            cElements oElements = new cElements();
            IGisRecordset.CheckDbConnection(this.m_oDbConnection);
            //
            IDbConnection pCurDbConnection, pNewDbConnection;
            // Locks on the connection object, so queries on the same connection do not run at the
            // same time.
            lock (pCurDbConnection = this.m_oDbConnection) {
                cElement oElement;
                // Clears any current row so the new reader can take the slot.
                this.DisposeFreader(null);
                bool bNeedFixPageCode = false; pNewDbConnection = null;
                IDataReader oDbReader = this.ResolveQuerySQL(sSQLdef, oLkTableDef, ref bNeedFixPageCode, out pNewDbConnection);
                // Stores the reader in m_oFreader and finds the key column. The row reads below
                // depend on that slot.
                int iObjectIDPos = this.PrepareFreader(oDbReader);
                if (oFeatureCursor != null) {
                    while (oDbReader.Read()) {
                        // Setting m_iRecordIndex to this row's index makes SetCurrentFpos accept
                        // the query reader as positioned, so the element is decoded from this row
                        // without another SELECT.
                        this.m_iRecordIndex = this.m_mElmsIpos.IndexOfKey(oDbReader.GetInt32(iObjectIDPos));
                        if ((oElement = oFeatureCursor.GetElement(this.m_iRecordIndex, true)) != null && (oElement.State & eGeometryStates.Deleted) == 0) oElements.Add(oElement);
                    }
                } else while (oDbReader.Read()) {
                    this.m_iRecordIndex = this.m_mElmsIpos.IndexOfKey(oDbReader.GetInt32(iObjectIDPos));
                    // Without a cursor the element is read from the row into a new cElement.
                    if ((oElement = this.ReadElement(this.m_iRecordIndex)) != null && (oElement.State & eGeometryStates.Deleted) == 0) oElements.Add(oElement);
                }
                // Closes the query reader, plus any extra connection ResolveQuerySQL opened, and
                // clears the current index.
                this.DisposeFreader(pNewDbConnection);
            }
            return oElements;
        }
        /// <summary>
        /// Returns just the key values of the matching rows, without reading any geometry.
        /// </summary>
        internal ArrayList MyArrayListQuerySQL(string sSQLdef, DataTable oLkTableDef)
        {
            ArrayList oElements = new ArrayList();
            //
            IDbConnection pCurDbConnection, pNewDbConnection;
            lock (pCurDbConnection = this.m_oDbConnection) {
                this.DisposeFreader(null);
                bool bNeedFixPageCode = false; pNewDbConnection = null;
                IDataReader oDbReader = this.ResolveQuerySQL(sSQLdef, oLkTableDef, ref bNeedFixPageCode, out pNewDbConnection);
                int iObjectIDPos = this.PrepareFreader(oDbReader);
                while (oDbReader.Read()) oElements.Add(oDbReader.GetInt32(iObjectIDPos));
                this.DisposeFreader(pNewDbConnection);
            }
            return oElements;
        }
        protected virtual int PrepareFreader(IDataReader oFreader)
        {
            // Any previous reader is closed before this one takes the slot.
            this.DisposeFreader(null);
            this.m_oFreader = oFreader;
            string sPrimaryKey = this.m_sFdObjIDName;
            // cDbmsFileIO subclasses look for the geometry field name as their key column.
            if (this is cDbmsFileIO) sPrimaryKey = this.m_sFdShapeName;
            // Case-insensitive match. -1 when the column is missing.
            for (int i = 0, maxi = oFreader.FieldCount; i < maxi; i++) { if (string.Compare(oFreader.GetName(i), sPrimaryKey, true) == 0) return i; }
            return -1;
        }
        protected virtual void DisposeFreader(IDbConnection oDbConnection)
        {
            if (this.m_oFreader != null) { this.m_oFreader.Close(); this.m_oFreader.Dispose(); this.m_oFreader = null; }
            // Only a connection passed in is closed; null leaves the shared connection alone.
            if (oDbConnection != null) { oDbConnection.Close(); oDbConnection.Dispose(); }
            // No current row afterwards, so the next SetCurrentFpos requeries.
            this.m_iRecordIndex = -1;
        }
        internal cElement ReadElement(int index)
        {
            // Reads a record into a new element in two passes: header first, then coordinates and
            // attributes.
            cElement oElement = new cElement();
            oElement.pExtent = new cExtent();
            // GetElementDef fills the type, the box and the counts that size the arrays below.
            if (!GetElementDef(index, oElement)) return null;
            if (oElement.Geometry.NumPoints > 0) {
                // Arrays are sized to the decoded counts, so GetElement does not reuse anything
                // too small.
                if (oElement.Geometry.NumParts > 1) oElement.Geometry.pIxParts = new int[oElement.Geometry.NumParts];
                oElement.Geometry.pPoints = new tPoint3D[oElement.Geometry.NumPoints];
                return (GetElement(index, oElement, true)) ? oElement : null;
            }
            // An element with no points comes back null even when its header decoded.
            return null;
        }
        #endregion
    }
}
