/*
 * Reads and writes shapefile sets: geometry records in the .shp stream, an 8-byte-per-record
 * offset index in the .shx stream, attributes through cDbfFileIO in the .dbf file, and an optional
 * .sbe file of 4-byte geometry state flags. Open or Create sets up the streams and two in-memory
 * copies of the 100-byte main header. Reads find a record through its SHX entry and then parse the
 * SHP content at that byte offset. Writes save the DBF record first, then UpdateGeometry writes
 * the SHP record, its SHX entry, the running extent and both file headers. Field index 0 is a
 * synthetic "shape" field, so DBF fields sit one index higher, and an optional "_MD" field comes
 * last.
 */
namespace LORVETEC.Graphics.GeomEngine
{
    using System;
    using System.Data;
    using System.IO;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;
    
    //------------------------------------------------------------------------
    // cShpFileIO SHP File manager
    //------------------------------------------------------------------------
    internal class cShpFileIO : IGisRecordset, IDisposable {
        #region 'Private Constants'
        /// <summary>
        /// Vertex capacity shared by the two static buffers below: the coordinate buffer holds two
        /// doubles (X, Y) per vertex and the Z buffer one, so 1024 vertices give 2048 and 1024
        /// doubles.
        /// </summary>
        static int CNS_VTX_BUFFER_SIZE = 1024;
        static double[] ms_pVtxCoords = new double[CNS_VTX_BUFFER_SIZE*2];
        static double[] ms_pVtxZitems = new double[CNS_VTX_BUFFER_SIZE];
        #endregion

        #region 'Private Types'
        /// <summary>
        /// In-memory image of the 100-byte main header shared by .shp and .shx. FileLength is kept
        /// in bytes here, although the file stores it in 16-bit words. ShapeType may be replaced by
        /// MultiPatch for mixed files, while ShapeTypeCX keeps the type read or requested.
        /// </summary>
        struct T_MainFileHeader
        {
            public int FileCode;
            public int u1;
            public int u2;
            public int u3;
            public int u4;
            public int u5;
            public int FileLength;
            public int Version;
            public int ShapeType;
            public double BndBoxXmin;
            public double BndBoxYmin;
            public double BndBoxXmax;
            public double BndBoxYmax;
            public double BndBoxZmin;
            public double BndBoxZmax;
            public double BndBoxMmin;
            public double BndBoxMmax;
            public int RecordCount;
            public int ShapeTypeCX;

            /// <summary>
            /// Resets to an empty header: the code 9994 and version 1000, a length of 100 bytes
            /// (the header alone), a zero type and zero bounds. Close uses it so a stale header
            /// cannot outlive its files.
            /// </summary>
            public void InitHeader() {
                FileCode = 9994;
                FileLength = 100;
                Version = 1000;
                ShapeType = ShapeTypeCX = 0;
                u1 = u2 = u3 = u4 = u5 = 0;
                BndBoxXmin = BndBoxYmin = BndBoxXmax = BndBoxYmax = BndBoxZmin = BndBoxZmax = BndBoxMmin = BndBoxMmax = 0;
                RecordCount = 0;
            }
            /// <summary>
            /// Builds the header for a new file from the requested type and extent. FileLength
            /// starts at 100 because no records exist yet, and the M bounds start at zero.
            /// </summary>
            public void InitHeader(eShapeFileType eShapeType, cExtent oExtent) {
                FileCode = 9994;
                FileLength = 100;
                Version = 1000;
                ShapeTypeCX = ShapeType = (int)eShapeType;
                u1 = u2 = u3 = u4 = u5 = 0;
                BndBoxXmin = oExtent.xLow;
                BndBoxYmin = oExtent.yLow;
                BndBoxZmin = oExtent.zLow;
                BndBoxXmax = oExtent.xHigh;
                BndBoxYmax = oExtent.yHigh;
                BndBoxZmax = oExtent.zHigh;
                BndBoxMmin = BndBoxMmax = 0;
                // Types that IsSingleType rejects are kept as MultiPatch in ShapeType, while
                // ShapeTypeCX still holds the caller's type.
                if (!IGisRecordset.IsSingleType(eShapeType)) {
                    ShapeType = (int)eShapeFileType.MultiPatch;
                }
                RecordCount = 0;
            }

            /// <summary>
            /// Parses the header at the reader's current position (offset 0 after opening) and
            /// restores that position afterwards, so callers can read the header without moving
            /// their record cursor.
            /// </summary>
            public void ReadHeader(BinaryReader oFreader) {
                long initPos = oFreader.BaseStream.Position;

                // The file code, the five unused integers and the length are stored big-endian and
                // go through SwapInt32; the version, the type and all doubles are read
                // little-endian as they are.
                FileCode = SwapInt32(oFreader.ReadInt32());
                u1 = SwapInt32(oFreader.ReadInt32());
                u2 = SwapInt32(oFreader.ReadInt32());
                u3 = SwapInt32(oFreader.ReadInt32());
                u4 = SwapInt32(oFreader.ReadInt32());
                u5 = SwapInt32(oFreader.ReadInt32());

                // The stored length counts 16-bit words, so doubling gives bytes: 500 words become
                // 1000 bytes.
                FileLength = 2 * SwapInt32(oFreader.ReadInt32());
                Version = oFreader.ReadInt32();
                ShapeType = ShapeTypeCX = oFreader.ReadInt32();

                BndBoxXmin = oFreader.ReadDouble();
                BndBoxYmin = oFreader.ReadDouble();
                BndBoxXmax = oFreader.ReadDouble();
                BndBoxYmax = oFreader.ReadDouble();
                BndBoxZmin = oFreader.ReadDouble();
                BndBoxZmax = oFreader.ReadDouble();
                BndBoxMmin = oFreader.ReadDouble();
                BndBoxMmax = oFreader.ReadDouble();

                // Counts index entries by treating the length as an SHX length: 50 words of
                // header, then 4 words (8 bytes) per entry. An SHX of 180 bytes is 90 words,
                // giving (90 - 50) / 4 = 10 records.
                RecordCount = (FileLength/2-50)/4;
                // Mixed-type files are handled internally as MultiPatch, as in InitHeader.
                if (!IGisRecordset.IsSingleType((eShapeFileType) ShapeType)) {
                    ShapeType = (int)eShapeFileType.MultiPatch;
                }

                // Restoring the position leaves the stream at offset 0 after Open, which then
                // seeks to the end for writable files.
                oFreader.BaseStream.Position = initPos;
            }
            /// <summary>
            /// Called after every geometry write with the running extent. Z bounds are copied only
            /// for 3D types, and the M bounds take the extent's Z range for measured types.
            /// </summary>
            public void UpdateExtentHeader(cExtent oExtent) {
                BndBoxXmin = oExtent.xLow;
                BndBoxYmin = oExtent.yLow;
                BndBoxXmax = oExtent.xHigh;
                BndBoxYmax = oExtent.yHigh;
                if (IGisRecordset.Is3D((eShapeFileType)ShapeType)) {
                    BndBoxZmin = oExtent.zLow;
                    BndBoxZmax = oExtent.zHigh;
                }
                if (IGisRecordset.IsMD((eShapeFileType)ShapeType)) {
                    BndBoxMmin = oExtent.zLow;
                    BndBoxMmax = oExtent.zHigh;
                }
            }

            /// <summary>
            /// Rewrites the header in place at offset 0 and puts the stream back where it was, so
            /// it can be called in the middle of appending records.
            /// </summary>
            public void WriteHeader(BinaryWriter oFwriter) {
                long initPos = oFwriter.BaseStream.Position;
                oFwriter.BaseStream.Position = 0;
                oFwriter.Write( SwapInt32(FileCode) );
                oFwriter.Write( SwapInt32(u1) );
                oFwriter.Write( SwapInt32(u2) );
                oFwriter.Write( SwapInt32(u3) );
                oFwriter.Write( SwapInt32(u4) );
                oFwriter.Write( SwapInt32(u5) );
                // Converts the byte length back to 16-bit words, so 1000 bytes are stored as 500.
                oFwriter.Write( SwapInt32(FileLength/2) );
                oFwriter.Write( Version );
                // The internal MultiPatch marker is written as the integer 999 rather than the
                // MultiPatch value.
                oFwriter.Write( ShapeType == (int)eShapeFileType.MultiPatch ? 999 : ShapeType );
                oFwriter.Write( BndBoxXmin );
                oFwriter.Write( BndBoxYmin );
                oFwriter.Write( BndBoxXmax );
                oFwriter.Write( BndBoxYmax );
                oFwriter.Write( BndBoxZmin );
                oFwriter.Write( BndBoxZmax );
                oFwriter.Write( BndBoxMmin );
                oFwriter.Write( BndBoxMmax );
                // Only the first 100 bytes are rewritten; record data that follows is not touched.
                oFwriter.BaseStream.Position = initPos;
            }
        };
        /// <summary>
        /// Layout of one 8-byte SHX entry: l1 is the record's offset and l2 its content length,
        /// both in big-endian 16-bit words. GetFposArrayList reads the whole index into an array of
        /// these.
        /// </summary>
        struct _2long_val {
            public int l1;
            public int l2;
            public void Init() {
                l1 = l2 = 0;
            }

        };

        /// <summary>
        /// Describes one part of a line or polygon being written: iMin is the first source point
        /// index (inclusive), iMax the end (exclusive), and IsClosed is false when the writer must
        /// repeat the part's first point to close a polygon ring.
        /// </summary>
        private struct _cPartINFO {
            public void Init() {
                iMin = iMax = NumPoints = 0;
                IsClosed = false;
            }
            public int iMin, iMax;
            public int NumPoints;
            public bool IsClosed;
        };
#endregion

        #region 'Native Methods'
        [DllImport("TcMgrInteropHelper.dll", EntryPoint = "MEMTransferCoordArray", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe void MEMTransferCoordArray(void* pDstPoints3D, int iNumPoints, int bTransferCoordsXY, void* pSrcPoints2D, int bTransferCoordsZ, void* pSrcValuesZ);
        #endregion

        #region 'Private Variables'
        // main SHP file manager
        FileStream m_oFstream_SHP = null;   // initializing stream
        BinaryReader m_oFreader_SHP = null;
        BinaryWriter m_oFwriter_SHP = null;
        /// <summary>
        /// Header copies stay in memory while the files are open and are written back to offset 0
        /// after each geometry write.
        /// </summary>
        T_MainFileHeader m_oFheader_SHP = new T_MainFileHeader();

        // auxiliar SHX file manager
        FileStream m_oFstream_SHX = null;   // initializing stream
        BinaryReader m_oFreader_SHX = null;
        BinaryWriter m_oFwriter_SHX = null;
        /// <summary>
        /// The SHX header mirrors the SHP one; only its FileLength differs, since it tracks the
        /// index stream.
        /// </summary>
        T_MainFileHeader m_oFheader_SHX = new T_MainFileHeader();

        // auxiliar DBF file manager
        cDbfFileIO m_oDbfFile = null;

        string m_sFileName = string.Empty;
        /// <summary>
        /// Position of the "_MD" pseudo-field in m_oFields, or -1 when the file type carries no
        /// measures; GetFieldValue, SetFieldValue and the property loops compare indexes against
        /// it.
        /// </summary>
        int m_iIxMDvalue = -1;

        /// <summary>
        /// Running extent of all geometry written or read from the header; UpdateGeometry resets it
        /// from the first record and grows it with every later one.
        /// </summary>
        cExtent m_oExtent;
        /// <summary>
        /// When true, each record also has a 4-byte state word in a ".sbe" file next to the .shp,
        /// at byte offset index * 4; GetElementDef reads it and AppendElement appends it.
        /// </summary>
        internal bool HasGeometryState = false;
        #endregion

        #region 'Constructors'
        //------------------------------------------------------------------------
        public cShpFileIO() : base() {
            // Starts with an extent built by the cExtent(true) constructor; Open and Create then
            // replace its bounds.
            m_oExtent = new cExtent(true);
        }
        //------------------------------------------------------------------------
        ~cShpFileIO() {
            // The finalizer and Dispose both go through IsOpen, so an instance that was already
            // closed is not closed again.
            Dispose();
        }
        //------------------------------------------------------------------------
        public void Dispose() {
            if (IsOpen()) {
                Close();
            }
        }
        //------------------------------------------------------------------------
        #endregion

        #region 'Public Methods'
        //------------------------------------------------------------------------
        /*inherit doc*/
        public override bool Open(string sSourceName, bool bReadOnly, System.Collections.Hashtable oUserParameters) {
            string sSourceNameDBF;
            string sSourceNameSHX;

            // Whatever extension the caller gives, the three sibling files are derived from it, so
            // "roads.dbf" and "roads.shp" open the same set.
            sSourceNameDBF = Path.ChangeExtension(sSourceName, ".dbf");
            sSourceNameSHX = Path.ChangeExtension(sSourceName, ".shx");
            sSourceName = Path.ChangeExtension(sSourceName, ".shp");

            // The DBF opens first; if it fails, the method returns false before any SHP or SHX
            // stream is created.
            m_oDbfFile = new cDbfFileIO();
            if (!m_oDbfFile.Open(sSourceNameDBF, bReadOnly)) {
                return false;
            }

            // One instance handles one shapefile set at a time; Close must run before a second
            // Open.
            if (m_oFstream_SHP != null)
                throw new Exception("Ya existe un fichero SHP abierto. Ciérrelo antes de abrir otro.");

            // Both streams share one FileAccess mode; writers exist only when not read-only, so
            // write methods find null writers on a read-only open.
            try {
                m_oFstream_SHP = new FileStream(sSourceName, FileMode.Open, bReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
                m_oFreader_SHP = new BinaryReader(m_oFstream_SHP);
                if (!bReadOnly) {
                    m_oFwriter_SHP = new BinaryWriter(m_oFstream_SHP);
                }

                m_oFstream_SHX = new FileStream(sSourceNameSHX, FileMode.Open, bReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
                m_oFreader_SHX = new BinaryReader(m_oFstream_SHX);
                if (!bReadOnly) {
                    m_oFwriter_SHX = new BinaryWriter(m_oFstream_SHX);
                }

                // Each header is parsed from its own stream at offset 0 and the position is
                // restored by ReadHeader.
                m_oFheader_SHP.ReadHeader(m_oFreader_SHP);
                m_oFheader_SHX.ReadHeader(m_oFreader_SHX);
                // The SHX entry count and the DBF row count must match, because record index n is
                // used as both the SHX entry and the DBF row; a mismatch aborts the open.
                if (m_oFheader_SHX.RecordCount != m_oDbfFile.GetRecordCount()) {
                    throw new Exception("No coinciden el número de registros gráficos y alfanuméricos");
                }
                m_oExtent.xLow = m_oFheader_SHP.BndBoxXmin;
                m_oExtent.yLow = m_oFheader_SHP.BndBoxYmin;
                m_oExtent.zLow = m_oFheader_SHP.BndBoxZmin;
                m_oExtent.xHigh = m_oFheader_SHP.BndBoxXmax;
                m_oExtent.yHigh = m_oFheader_SHP.BndBoxYmax;
                m_oExtent.zHigh = m_oFheader_SHP.BndBoxZmax;

                m_sFileName = sSourceName;
                // Writable streams are parked at their ends so the next appended record follows
                // the existing data.
                if (!bReadOnly) {
                    m_oFstream_SHP.Seek(0, SeekOrigin.End);
                    m_oFstream_SHX.Seek(0, SeekOrigin.End);
                }

                // For a 2D file the header's Z bounds are ignored and the extent is flattened to
                // zero.
                if (!this.Is3D()) {
                    m_oExtent.zLow = m_oExtent.zHigh = 0;
                }
            }
            catch (Exception e) {
                // On any failure both streams are closed and every reader and writer reference
                // cleared, so IsOpen reports false and a new Open is allowed; the error is
                // rethrown with the file name.
                if (m_oFstream_SHP != null) {
                    m_oFstream_SHP.Close();
                    m_oFstream_SHP = null;
                }
                if (m_oFstream_SHX != null) {
                    m_oFstream_SHX.Close();
                    m_oFstream_SHX = null;
                }
                m_oFreader_SHP = null;
                m_oFwriter_SHP = null;
                m_oFreader_SHX = null;
                m_oFwriter_SHX = null;
                throw new Exception(string.Format("No ha sido posible abrir el fichero SHP ({0})\nError={1}", sSourceName, e.Message));
            }
            // Builds the field list (shape, DBF fields, optional _MD) right away so field indexes
            // are valid after Open.
            if (m_oFstream_SHP != null) {
                GetTableDef();
                return true;
            }
            return false;
        }
        
        /*inherit doc*/
        public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, System.Collections.Hashtable oUserParameters) {
            // With a seed recordset, the new file copies its shape type and field definitions;
            // without one, a MultiPatch file with no fields is created.
            if (oSeedRecordset!=null) {
                eShapeFileType eShapeType;
                eShapeType = oSeedRecordset.GetShapeType();
                // A MultiPatch seed may still hold only one kind of geometry, so its elements are
                // scanned to find a single type, using only their headers via GetElementDef.
                if (eShapeType==eShapeFileType.MultiPatch && oSeedRecordset.GetRecordCount()>0) {
                    cElement oCElement = new cElement();
                    int iCurr;
                    int s,f;
                    // This extent object is reused for every element read below and lets Is3D
                    // decide between the plain and Z variants.
                    oCElement.pExtent = new cExtent(true, true);

                    iCurr = oSeedRecordset.GetCurrentIpos();
                    oSeedRecordset.GetElementDef(0, oCElement);
                    // The first element picks the starting type: a 3D point gives PointZ, a 2D
                    // line gives Line, and so on. Any other element type leaves MultiPatch, which
                    // the loop below then keeps.
                    switch (oCElement.Type) {
                    case eGeometryTypes.Point: 
                        eShapeType = oCElement.pExtent.Is3D()?eShapeFileType.PointZ : eShapeFileType.Point;
                        break;
                    case eGeometryTypes.Line:
                        eShapeType = oCElement.pExtent.Is3D() ? eShapeFileType.LineZ : eShapeFileType.Line;
                        break;
                    case eGeometryTypes.Polygon:
                        eShapeType = oCElement.pExtent.Is3D() ? eShapeFileType.PolygonZ : eShapeFileType.Polygon;
                        break;
                    }

                    // Each later element either keeps the type, promotes it to its Z variant when
                    // the element is 3D, or forces MultiPatch when its kind differs; once
                    // MultiPatch is reached the scan stops early.
                    for (s = 1, f=oSeedRecordset.GetRecordCount(); s<f; s++) {
                        oCElement.pExtent.Dummy3D();
                        oSeedRecordset.GetElementDef(s, oCElement);
                        switch (oCElement.Type) {
                        case eGeometryTypes.Point:
                            switch (eShapeType) {
                            case eShapeFileType.Point:
                            case eShapeFileType.PointZ:
                                if (oCElement.pExtent.Is3D()) {
                                    eShapeType = eShapeFileType.PointZ;
                                }
                                else {
                                    // A 2D element of the same kind changes nothing, so the loop
                                    // moves straight to the next element.
                                    continue;
                                }
                                break;
                            default:
                                eShapeType = eShapeFileType.MultiPatch;
                                break;
                            }
                            break;
                        case eGeometryTypes.Line:
                            switch (eShapeType) {
                            case eShapeFileType.Line:
                            case eShapeFileType.LineZ:
                                if (oCElement.pExtent.Is3D()) {
                                    eShapeType = eShapeFileType.LineZ;
                                }
                                else {
                                    continue;
                                }
                                break;
                            default:
                                eShapeType = eShapeFileType.MultiPatch;
                                break;
                            }
                            break;
                        case eGeometryTypes.Polygon:
                            switch (eShapeType) {
                            case eShapeFileType.Polygon:
                            case eShapeFileType.PolygonZ:
                                // Polygons follow the same rule as points and lines: a 3D one
                                // promotes the type to PolygonZ, a 2D one leaves it as it is.
                                if (oCElement.pExtent.Is3D()) {
                                    eShapeType = eShapeFileType.PolygonZ;
                                }
                                break;
                            default:
                                eShapeType = eShapeFileType.MultiPatch;
                                break;
                            }
                            break;
                        }

                        if (eShapeType == eShapeFileType.MultiPatch) {
                            break;
                        }
                    }
                    // The scan moved the seed's cursor, so its earlier position is restored for
                    // the caller.
                    oSeedRecordset.MoveTo(iCurr);
                }

                if (Create(sSourceName, eShapeType)) {
                    bool bIgnoreCompexFields = false;
                    // The "IgnoreCMPX" parameter is true for any value except "0" or "false"
                    // (case-insensitive); when set, array-typed fields of the seed are left out of
                    // the DBF.
                    if (oUserParameters!=null && oUserParameters.ContainsKey("IgnoreCMPX")) {
                        System.Diagnostics.Debug.Assert(oUserParameters["IgnoreCMPX"]!=null, "IgnoreCMPX setted without value");
                        string sIgnoreCMPX = oUserParameters["IgnoreCMPX"].ToString().ToLower();
                        if (sIgnoreCMPX != "0" && sIgnoreCMPX!="false") {
                            bIgnoreCompexFields = true;
                        }
                    }
                    // AddTable skips Geometry fields itself, so the seed's own shape field is not
                    // duplicated.
                    if (oSeedRecordset!=null) {
                        if (!bIgnoreCompexFields) {
                            AddTable( new cFieldsDef(oSeedRecordset.GetTableDef()) );
                        }
                        else {
                            cFieldsDef oTable = new cFieldsDef();
                            foreach (cFieldDef oField in oSeedRecordset.GetTableDef()) {
                                if (!oField.IsArrayType()) {
                                    oTable.Add(new cFieldDef(oField));
                                }
                            }
                            AddTable(oTable);
                        }
                    }
                    return true;
                }
                else {
                    return false;
                }
            }
            else {
                // Without a seed nothing fixes the type, so the file is created as MultiPatch and
                // each record later gets its own type from IGisRecordset.GetShapeFileType.
                return Create(sSourceName, eShapeFileType.MultiPatch);
            }
        }
        //------------------------------------------------------------------------
        /* Create a new SHP file, by default it is empty and it needs a AddTable function for adding the graphic Table*/
        public virtual bool Create(string sSourceName, eShapeFileType eShapeType) {
            string sSourceNameDBF;
            string sSourceNameSHX;

            // Sibling names are built from directory plus base name, so the SHP keeps the
            // extension the caller passed while the others get ".dbf" and ".shx".
            sSourceNameDBF = Path.GetDirectoryName(sSourceName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(sSourceName) + ".dbf";
            sSourceNameSHX = Path.GetDirectoryName(sSourceName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(sSourceName) + ".shx";

            // A NullShape file type is rejected before any file is created.
            if (eShapeType == eShapeFileType.NullShape)
                throw new Exception("No es posible crear un tipo de shape nulo");

            // The DBF is created first; its record count later drives record numbering and extent
            // handling in UpdateGeometry.
            m_oDbfFile = new cDbfFileIO();
            if (!m_oDbfFile.Create(sSourceNameDBF)) {
                return false;
            }

            try {
                // The field list starts empty; AddTable or AddField must fill it before
                // AppendElement, which only builds a table when the list has no entries.
                m_oFields = new cFieldsDef();
                m_oExtent.Init();

                // FileMode.Create truncates any existing files of the same name.
                m_oFstream_SHP = new FileStream(sSourceName, FileMode.Create, FileAccess.ReadWrite);
                m_oFreader_SHP = new BinaryReader(m_oFstream_SHP);
                m_oFwriter_SHP = new BinaryWriter(m_oFstream_SHP);

                m_oFstream_SHX = new FileStream(sSourceNameSHX, FileMode.Create, FileAccess.ReadWrite);
                m_oFreader_SHX = new BinaryReader(m_oFstream_SHX);
                m_oFwriter_SHX = new BinaryWriter(m_oFstream_SHX);

                // Headers for an empty file are initialised and written at offset 0 of the
                // streams; WriteHeader restores the position it found.
                m_oFheader_SHP.InitHeader(eShapeType, m_oExtent);
                m_oFheader_SHP.WriteHeader(m_oFwriter_SHX);
                m_oFheader_SHX.InitHeader(eShapeType, m_oExtent);
                m_oFheader_SHX.WriteHeader(m_oFwriter_SHP);

                // Both streams are moved past the 100-byte header, where the first record and the
                // first index entry go.
                m_oFstream_SHP.Position = 100;
                m_oFstream_SHX.Position = 100;

                m_oFheader_SHX.RecordCount = m_oFheader_SHP.RecordCount = 0;

                m_sFileName = sSourceName;
            }
            catch (Exception e) {
                if (m_oFstream_SHP != null) {
                    m_oFstream_SHP.Close();
                    m_oFstream_SHP = null;
                }
                if (m_oFstream_SHX != null) {
                    m_oFstream_SHX.Close();
                    m_oFstream_SHX = null;
                }
                m_oFreader_SHP = null;
                m_oFwriter_SHP = null;
                m_oFreader_SHX = null;
                m_oFwriter_SHX = null;
                throw new Exception(string.Format("No ha sido posible crear el fichero SHP ({0})\nError={1}", sSourceName, e.Message));
            }
            return (m_oFstream_SHP!=null);
        }

        //------------------------------------------------------------------------
        public override void Close() {
            // Headers are reset before anything else so no stale type or extent survives into a
            // later Open or Create.
            m_oFheader_SHP.InitHeader();
            m_oFheader_SHX.InitHeader();

            // The DBF and the cached field list are released first, then SHP writer, reader and
            // stream, then the same for SHX.
            if (m_oDbfFile!=null) {
                m_oDbfFile.Dispose();
                m_oDbfFile = null;
            }
            if (m_oFields!=null) {
                m_oFields.Clear();
                m_oFields = null;
            }

            if (m_oFwriter_SHP!=null) {
                m_oFwriter_SHP.Close();
                m_oFwriter_SHP = null;
            }
            if (m_oFreader_SHP!=null) {
                m_oFreader_SHP.Close();
                m_oFreader_SHP = null;
            }
            if (m_oFstream_SHP!=null) {
                m_oFstream_SHP.Close();
                m_oFstream_SHP = null;
            }
            if (m_oFwriter_SHX!=null) {
                m_oFwriter_SHX.Close();
                m_oFwriter_SHX = null;
            }
            if (m_oFreader_SHX!=null) {
                m_oFreader_SHX.Close();
                m_oFreader_SHX = null;
            }
            if (m_oFstream_SHX!=null) {
                m_oFstream_SHX.Close();
                m_oFstream_SHX = null;
            }
            m_sFileName = string.Empty;
            // The extent is reset through Dummy, and the file name is cleared so GetSourceName
            // returns an empty string after closing.
            m_oExtent.Dummy();
        }

        //------------------------------------------------------------------------
        /*inherit doc*/
        public override bool IsOpen() {
            // Open only depends on the SHP stream; a stream that is closed cannot read, so this
            // turns false after Close even if the reference stayed.
            return (m_oFstream_SHP!=null && m_oFstream_SHP.CanRead && m_oFstream_SHP.SafeFileHandle!=null);
        }

        /*inherit doc*/
        public override string GetSourceName() {
            return m_sFileName;
        }

        /*inherit doc*/
        public override string GetTableName() {
            // Table name is the base SHP file name without directory or extension.
            return Path.GetFileNameWithoutExtension(m_sFileName);
        }

        /*inherit doc*/
        public override cFieldsDef GetTableDef() {
            // The field list is built once and cached until Close or AddTable replace it.
            if (m_oFields != null) {
                return m_oFields;
            }
            // Copies the DBF definitions and shifts them up by one so index 0 is the synthetic
            // "shape" field; with 3 DBF fields they end up at indexes 1 to 3.
            m_oFields = new cFieldsDef(m_oDbfFile.GetTableDef());
            m_oFields.Insert(0, new cFieldDef("shape", ePropertyTypes.Geometry, 0, 0));
            // Measured types get a trailing "_MD" field; its index is recorded so field access can
            // route it to the SHP data instead of the DBF. With 3 DBF fields it lands at index 4.
            if (this.IsMD()) {
                m_iIxMDvalue = m_oFields.Count;
                m_oFields.Add(new cFieldDef("_MD", ePropertyTypes.Double, 0, 0));
            }
            return m_oFields;
        }

        /*inherit doc*/
        public override double[] GetRangeMD() {
            // Without a measure field the base implementation answers; otherwise the M range comes
            // from the SHP header.
            if (m_iIxMDvalue == -1) {
                return base.GetRangeMD();
            }
            return new double[] { m_oFheader_SHP.BndBoxMmin, m_oFheader_SHP.BndBoxMmax };
        }

        /*inherit doc*/
        public override int GetRecordCount() {
            // Record count comes from the DBF and is cached in m_iRecordCount, which DeleteElement
            // uses as its upper bound.
            m_iRecordCount = m_oDbfFile != null ? m_oDbfFile.GetRecordCount() : 0;
            return m_iRecordCount;
        }

        
        /*inherit doc*/
        public override object GetFieldValue(int index) {
            // The "_MD" pseudo-field is read from the SHP record at the current record index; only
            // PointM, MultiPointM, LineM and PolygonM records yield values, every other type gives
            // an empty array.
            if (index == m_iIxMDvalue) {
                double[] oMDvals = null;
                int iNumParts = 0;
                int iNumPoints = 0;
                long OldPos = m_oFstream_SHP.Position;
                // GetElementFpos returns the byte offset of the record content, just after the
                // 8-byte record header, so FileRegPos points at the shape type.
                int FileRegPos = GetElementFpos(m_iRecordIndex);
                m_oFstream_SHP.Position = FileRegPos;
                eShapeFileType eRecType = (eShapeFileType)m_oFreader_SHP.ReadInt32();

                switch (eRecType) {
                // PointM content is type, X, Y, M: after the type, skipping X and Y (16 bytes)
                // leaves the single M value.
                case eShapeFileType.PointM:
                    m_oFstream_SHP.Position += 16;
                    iNumPoints = 1;
                    oMDvals = new double[iNumPoints];
                    oMDvals[0] = m_oFreader_SHP.ReadDouble();
                    break;
                case eShapeFileType.MultiPointM:
                    // NumPoints sits after the 4-byte type and the 32-byte bounding box.
                    m_oFstream_SHP.Position = FileRegPos + 36;//NumPoints
                    iNumPoints = m_oFreader_SHP.ReadInt32();
                    // Before allocating, the remaining data must hold 16 bytes of XY per point, 16
                    // bytes of M range and 8 bytes of M per point; a negative count or short
                    // record gives an empty array.
                    if (iNumPoints < 0 || !HasBytesAvailable(24L * iNumPoints + 16)) {
                        break;
                    }
                    // Skips the XY array and the two-double M range to land on the M values.
                    m_oFstream_SHP.Position += 16L * iNumPoints + 16;//XYZM
                    oMDvals = new double[iNumPoints];
                    IGisRecordset.ReadBufferedBytes(m_oFreader_SHP, iNumPoints * 8, oMDvals);
                    break;
                case eShapeFileType.LineM:
                case eShapeFileType.PolygonM:
                    // NumParts and NumPoints follow the type and box; the part index array starts
                    // at content offset 44.
                    m_oFstream_SHP.Position = FileRegPos + 36;//NumParts
                    iNumParts = m_oFreader_SHP.ReadInt32();
                    iNumPoints = m_oFreader_SHP.ReadInt32();
                    // Checks that part indexes, XY points, M range and M values all fit before
                    // allocating the result array.
                    if (iNumParts < 0 || iNumPoints < 0 || !HasBytesAvailable(4L * iNumParts + 24L * iNumPoints + 16)) {
                        break;
                    }
                    // For 2 parts and 5 points, the M values start at 44 + 8 + 80 + 16 = content
                    // offset 148.
                    m_oFstream_SHP.Position += 4L * iNumParts;//IxParts
                    m_oFstream_SHP.Position += 16L * iNumPoints + 16;//XYZM
                    oMDvals = new double[iNumPoints];
                    IGisRecordset.ReadBufferedBytes(m_oFreader_SHP, iNumPoints * 8, oMDvals);
                    break;
                }
                // The shared SHP position is restored so sequential readers are not disturbed.
                m_oFstream_SHP.Position = OldPos;

                if (oMDvals == null)
                    return new double[0];
                return oMDvals;
            }
            // Any other index is a DBF field, one lower because of the synthetic shape field at 0.
            return m_oDbfFile.GetFieldValue(index - 1);
        }

        /// <summary>
        /// True when the given number of bytes can still be read from the current SHP position;
        /// negative counts are refused so the callers' size checks also reject them.
        /// </summary>
        private bool HasBytesAvailable(long lByteCount) {
            return lByteCount >= 0 && m_oFstream_SHP.Position + lByteCount <= m_oFstream_SHP.Length;
        }

        /// <summary>
        /// Assigns or replaces a new value to the current register
        /// </summary>
        /// <param name="index">The field number of the value to be added</param>
        /// <param name="oValue">The new Value to be added</param>
        /// <remarks>MD field values are not stored.</remarks>
        public void SetFieldValue(int index, object oValue) {
            // Values for the "_MD" pseudo-field are accepted and dropped; only DBF fields are
            // stored.
            if (index == m_iIxMDvalue) {
                double[] oMDvalues = (double[])oValue;
                return;
            }
            // Field index is shifted down by one to skip the synthetic shape field.
            m_oDbfFile.SetFieldValue(index - 1, oValue);
        }
        

        /*inherit doc*/
        public override void MoveTo(int index) {
            // The record index is taken back from the DBF so it matches the DBF's cursor even if
            // the move was clamped there.
            m_oDbfFile.MoveTo(index);
            m_iRecordIndex = m_oDbfFile.GetCurrentIpos();
        }
        
        /// <summary>
        /// Adds a new fixed length dbf table to the shp file
        ///</summary>
        ///<param name="oFields">The Fields DEF to be added to the empty SHP file</param>
        ///<return>The number of fields added</return>
        public virtual int AddTable(cFieldsDef oFields) {
            // Geometry-typed definitions are not DBF columns, so they are skipped and the list is
            // rebuilt from what the DBF actually holds.
            for (int s = 0, f = oFields.Count; s < f; s++) {
                if (oFields[s].Type != ePropertyTypes.Geometry) {
                    m_oDbfFile.AddField(oFields[s]);
                }
            }
            // The rebuilt list has no "_MD" entry, and its count includes the synthetic shape
            // field: adding 4 attributes returns 5.
            m_oFields = new cFieldsDef(m_oDbfFile.GetTableDef());
            m_oFields.Insert(0, new cFieldDef("shape", ePropertyTypes.Geometry, 0, 0));
            return m_oFields.Count;
        }

        /// <summary>
        /// Add a new Field to the dbf table (empty shp file)
        /// </summary>
        /// <param name="sName">Name of the field</param>
        /// <param name="eType">PropertyType of the field</param>
        /// <param name="iWidth">Width of the field</param>
        /// <param name="iDecimals">Decimal units of the field</param>
        /// <returns>The index of the added field</returns>
        public virtual int AddField(string sName, ePropertyTypes eType, int iWidth, int iDecimals) {
            // A Geometry field only enters the in-memory list; all others are also added as DBF
            // columns.
            if (eType != ePropertyTypes.Geometry) {
                m_oDbfFile.AddField(sName, eType, iWidth, iDecimals);
            }
            // Needs m_oFields to exist already, which Open (through GetTableDef), Create and
            // AddTable provide.
            m_oFields.Add(new cFieldDef(sName, eType, iWidth, iDecimals));
            // Keeps the synthetic shape field at index 0 even when the first field added is a
            // plain attribute.
            if (m_oFields[0].Type != ePropertyTypes.Geometry) {
                m_oFields.Insert(0, new cFieldDef("shape", ePropertyTypes.Geometry, 0, 0));
            }
            // New field is always the last entry, so its index is Count - 1 whether or not shape
            // was inserted in front.
            return m_oFields.Count-1;
        }

        /*inherit doc*/
        public virtual int AddField(cFieldDef oField) {
            return AddField(oField.Name, oField.Type, oField.Width, oField.Decimals);
        }

        /// <summary>
        /// Prepares the virtual register for adding fields, usually used along with SaveRecord
        /// </summary>
        /// <returns></returns>
        ///<remark>You must Edit or Add first the register. Then the register can be modified, the SaveRecord 
        ///will save and write all data</remark>
        public bool EditRecord() {
            // Editing, creating and saving only touch the DBF record; geometry is written
            // separately by AppendElement, UpdateElement or AddGeometry.
            return m_oDbfFile.EditRecord();
        }
        /// <summary>
        /// Creates a new register for being filled, it must be used SaveRecord to reflect the register in the 
        /// file once all data is assigned
        /// </summary>
        ///<returns></returns>
        public bool CreateRecord() {
            return m_oDbfFile.CreateRecord();
        }
        /// <summary>
        /// Saves all the current attributes to the current register
        /// </summary>
        /// <returns>Returns true on success.</returns>
        public bool SaveRecord() {
            return m_oDbfFile.SaveRecord();
        }

        /*inherit doc*/
        public override bool CanResolveQuerySQLs() {
            // SQL queries run against the DBF alone, so they are only possible while it is open.
            return m_oDbfFile!=null && m_oDbfFile.IsOpen();
        }
        /*inherit doc*/
        public override IDataReader ResolveQuerySQL(string sSQLdef, DataTable oLkTableDef, ref bool bNeedFixPageCode, out IDbConnection pDbConnection) {
            // The out connection is null unless the DBF resolves the query.
            pDbConnection = null;
            if (m_oDbfFile==null || !m_oDbfFile.IsOpen()) {
                return null;
            }
            return m_oDbfFile.ResolveQuerySQL(sSQLdef, oLkTableDef, ref bNeedFixPageCode, out pDbConnection);
        }
        /*inherit doc*/
        public override int GetSRS(string sSourceName) {
            // The given source file must exist; the projection is then read from the sibling
            // ".prj" file, and 0 means no system could be determined.
            if (sSourceName!=null && sSourceName.Length>0 && File.Exists(sSourceName)) {
                sSourceName = Path.ChangeExtension(sSourceName, ".prj");
                if (!File.Exists(sSourceName)) {
                    return 0;
                }
                int iSRS = 0;
                // Only the first line of the .prj is used.
                using (TextReader oReader = new StreamReader(sSourceName)) {
                    string sReadLine = oReader.ReadLine();
                    int iComma = sReadLine.IndexOf(',');
                    if (iComma!=-1) {
                        // Takes the text from index 8 up to two characters before the first comma.
                        // For a line starting PROJCS["ABC", the eight characters PROJCS[" are
                        // skipped, the comma sits at index 12, and the length 12 - 9 = 3 yields
                        // ABC.
                        iSRS = SystemConverter.GetSystemCodeByNameID(sReadLine.Substring(8, iComma - 9));
                    }
                    // If the name lookup finds nothing, the whole first line is handed to
                    // SystemReferences for matching.
                    if (iSRS == 0) {
                        iSRS = SystemReferences.GetSystemSRS(sReadLine);
                    }
                    oReader.Close();
                }
                return iSRS;
            }
            return 0;
        }
        /*inherit doc*/
        public override eShapeFileType GetShapeType() {
            // For a mixed-type file this reports MultiPatch, as set by InitHeader or ReadHeader.
            return (eShapeFileType)m_oFheader_SHP.ShapeType;
        }
        /*inherit doc*/
        public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory) {
            // With no SHP or no DBF rows there are no offsets to load and false is returned.
            if (m_oFstream_SHP==null) {
                return false;
            }
            if (m_oDbfFile.GetRecordCount()<=0) {
                return false;
            }
            bool success = true;

            // The SHX position is saved and restored around the load so appends that rely on it
            // are not disturbed.
            long Oldposition = m_oFstream_SHX.Position;
            m_oFstream_SHX.Position = 100;

            try {
                int recordCount = GetRecordCount();
                // With bAssignMemory the caller's array is replaced; otherwise the caller's array
                // must already hold GetRecordCount() entries and is filled by copying.
                if (bAssignMemory) {
                    ppFposArray = GetFposArrayList();
                }
                else {
                    Array.Copy(GetFposArrayList(), ppFposArray, recordCount);
                }
            }
            catch (Exception e) {
                // Any exception, such as a caller array that is too small, makes the method return
                // false.
                string s = e.Message;
                success = false;
            }

            m_oFstream_SHX.Position = Oldposition;
            return (success);
        }
        /// <summary>
        /// Reads the SHX sequentially fetching the offsets or loading the section of the QuadTree index
        /// </summary>
        /// <returns></returns>
        private int[] GetFposArrayList() {
            // Offsets returned here are byte positions of record content (past each 8-byte record
            // header), one per record.
            if (m_oFstream_SHP==null) {
                return new int[0];
            }
            if (m_oDbfFile.GetRecordCount()<=0) {
                return new int[0];
            }
            int[] pOffsets = null;
            int iOffsetsCount = 0;
            cExtent oExtent = new cExtent(true);
            // A quadtree index for the file, when ReadQuadTreeHeader provides a non-empty offset
            // list, is used instead of scanning the SHX.
            if (ReadQuadTreeHeader(m_sFileName, ref oExtent, ref iOffsetsCount, ref pOffsets)) {
                try {
                    if (pOffsets!=null && iOffsetsCount>0) {
                        return pOffsets;
                    }
                }
                catch (Exception e) {
                    string sException = e.Message;
                }
            }

            // Fallback: the whole SHX index after its 100-byte header is read in one block of 8
            // bytes per record.
            long Oldposition = m_oFstream_SHX.Position;
            m_oFstream_SHX.Position = 100;

            try {
                iOffsetsCount = GetRecordCount();
                pOffsets = new int[iOffsetsCount];
                _2long_val [] ShxIndex = new _2long_val[iOffsetsCount];
                IGisRecordset.ReadBufferedBytes(m_oFreader_SHX, iOffsetsCount * 8, ShxIndex);

                for (int s = 0; s < iOffsetsCount; s++) {
                    // Each offset is converted from big-endian 16-bit words to a content byte
                    // offset: an entry of 50 words becomes 50 * 2 + 8 = 108.
                    pOffsets[s] = SwapInt32(ShxIndex[s].l1) * 2 + 8;
                }
            }
            catch (Exception e) {
                string s = e.Message;
            }
            // Errors during the fallback read are swallowed, and the array is returned as it
            // stands after the position is restored.
            m_oFstream_SHX.Position = Oldposition;
            return pOffsets;
        }

        // methods for getting and setting values
        /// <summary>
        /// Return the position of the element offset in the SHP file
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetElementFpos(int index) {
            // The SHX stream position is shared, so the seek and the read are done under a lock on
            // that stream.
            lock (m_oFstream_SHX) {
                // Entry n sits at 100 + n * 8; record 3 is read from byte 124.
                m_oFstream_SHX.Position = 100 + index * 8;
                // The stored word offset points at the 8-byte record header, so doubling and
                // adding 8 gives the start of the shape type. The SHX position is left after the
                // entry that was read.
                return SwapInt32(m_oFreader_SHX.ReadInt32()) * 2 + 8;
            }
        }

        /*inherit doc*/
        public override cExtent GetExtent() {
            return m_oExtent;
        }

        /*inherit doc*/
        public override bool GetElementDef(int index, cElement oElement) {
            // Fills only the header data of a record: geometry type, part and point counts, and
            // extent. The point arrays are left for GetElement.
            if (m_oFstream_SHP == null) {
                return false;
            }
            // Caller may pass an element without an extent; one is created so the bounds below
            // have a target.
            if (oElement.pExtent == null) {
                oElement.pExtent = new cExtent();
            }

            // The caller's SHP position is saved and put back at the end of the method.
            long Oldposition = m_oFstream_SHP.Position;
            int FileRegPos = GetElementFpos(index);
            m_oFstream_SHP.Position = FileRegPos;
            eShapeFileType eRecType = (eShapeFileType)m_oFreader_SHP.ReadInt32();

            // Record type maps to the element type: points, multipoints, lines and polygons by
            // kind, and any other value (such as MultiPatch content) is read with the polygon
            // layout.
            switch (eRecType) {
                case eShapeFileType.NullShape:
                    oElement.Type = eGeometryTypes.Null;
                    break;
                case eShapeFileType.Point:
                case eShapeFileType.PointZ:
                case eShapeFileType.PointM:
                    oElement.Geometry.NumParts = 0;
                    oElement.Geometry.NumPoints = 1;
                    oElement.Type = eGeometryTypes.Point;
                    break;
                case eShapeFileType.MultiPoint:
                case eShapeFileType.MultiPointZ:
                case eShapeFileType.MultiPointM:
                    // Multipoints have no parts; the point count follows the type and the 32-byte
                    // box.
                    m_oFstream_SHP.Position = FileRegPos + 36;//NumPoints
                    oElement.Geometry.NumParts = 0;
                    oElement.Geometry.NumPoints = m_oFreader_SHP.ReadInt32();
                    oElement.Type = eGeometryTypes.Point;
                    break;
                case eShapeFileType.Line:
                case eShapeFileType.LineZ:
                case eShapeFileType.LineM:
                    m_oFstream_SHP.Position = FileRegPos + 36;//NumParts
                    oElement.Geometry.NumParts = m_oFreader_SHP.ReadInt32();
                    oElement.Geometry.NumPoints = m_oFreader_SHP.ReadInt32();
                    oElement.Type = eGeometryTypes.Line;
                    break;
                case eShapeFileType.Polygon:
                case eShapeFileType.PolygonZ:
                case eShapeFileType.PolygonM:
                    m_oFstream_SHP.Position = FileRegPos + 36;//NumParts
                    oElement.Geometry.NumParts = m_oFreader_SHP.ReadInt32();
                    oElement.Geometry.NumPoints = m_oFreader_SHP.ReadInt32();
                    oElement.Type = eGeometryTypes.Polygon;
                    break;
                // Unknown record types read parts and points from the same offsets as polygons.
                default:
                    m_oFstream_SHP.Position = FileRegPos + 36;//NumParts
                    oElement.Geometry.NumParts = m_oFreader_SHP.ReadInt32();
                    oElement.Geometry.NumPoints = m_oFreader_SHP.ReadInt32();
                    oElement.Type = eGeometryTypes.Polygon;
                    break;
            }
            // read Coordinates -------------------------------------------------------
            m_oFstream_SHP.Position = FileRegPos + 4;//XYbox
            // A null record gets a dummy extent. Record types that IGisRecordset treats as points
            // take the first two doubles after the type as both low and high X and Y.
            if (eRecType == eShapeFileType.NullShape) {
                oElement.pExtent.Dummy();
            }
            else if (IGisRecordset.IsPointType(eRecType)) {
                oElement.pExtent.xLow = oElement.pExtent.xHigh = m_oFreader_SHP.ReadDouble();
                oElement.pExtent.yLow = oElement.pExtent.yHigh = m_oFreader_SHP.ReadDouble();

                // Only 3D point records carry a Z value right after X and Y; others get Z = 0.
                if (IGisRecordset.Is3D(eRecType)) {
		            oElement.pExtent.zLow = oElement.pExtent.zHigh = m_oFreader_SHP.ReadDouble();
                }
                else {
                    oElement.pExtent.zLow = oElement.pExtent.zHigh = 0;
                }
            }
            else {
                oElement.pExtent.xLow = m_oFreader_SHP.ReadDouble();
                oElement.pExtent.yLow = m_oFreader_SHP.ReadDouble();
                oElement.pExtent.xHigh = m_oFreader_SHP.ReadDouble();
                oElement.pExtent.yHigh = m_oFreader_SHP.ReadDouble();
                // For 3D records the Z range follows the XY array. For a LineZ with 1 part and 4
                // points it starts at 44 + 4 + 64 = content offset 112; multipoints have no part
                // array, so their base is 40.
                if (IGisRecordset.Is3D(eRecType)) {
                    m_oFstream_SHP.Position = FileRegPos + (oElement.Type == eGeometryTypes.Point ? 40 : 44) + 4 * oElement.Geometry.NumParts + 16 * oElement.Geometry.NumPoints;
                    oElement.pExtent.zLow = m_oFreader_SHP.ReadDouble();
                    oElement.pExtent.zHigh = m_oFreader_SHP.ReadDouble();
                }
                else {
                    oElement.pExtent.zLow = oElement.pExtent.zHigh = 0;
                }
            }
            // A single part is stored as 0 parts, matching GetElement and the writers, which treat
            // NumParts of 0 or 1 as one part.
            if (oElement.Geometry.NumParts <= 1) {
                oElement.Geometry.NumParts = 0;
            }
            // read geometry states -------------------------
            if (HasGeometryState) {
                // The .sbe file is opened per call and read at index * 4; a missing file makes
                // FileStream throw.
                eGeometryStates nGeomType = 0;
                using (FileStream oFileStream = new FileStream(Path.ChangeExtension(m_sFileName, ".sbe"), FileMode.Open, FileAccess.Read)) {
                    using (BinaryReader oBReader = new BinaryReader(oFileStream)) {
                        oFileStream.Position = index * 4;
                        nGeomType = (eGeometryStates)(uint)oBReader.ReadInt32();
                    }
                }
                // Each known state flag set in the file is ORed into the element; flags already on
                // the element are not cleared.
                if ((nGeomType & eGeometryStates.Drawable) != 0) {
                    oElement.State |= eGeometryStates.Drawable;
                }
                if ((nGeomType & eGeometryStates.Flipped) != 0) {
                    oElement.State |= eGeometryStates.Flipped;
                }
                if ((nGeomType & eGeometryStates.Labeled) != 0) {
                    oElement.State |= eGeometryStates.Labeled;
                }
                if ((nGeomType & eGeometryStates.Hidded) != 0) {
                    oElement.State |= eGeometryStates.Hidded;
                }
                if ((nGeomType & eGeometryStates.Selected) != 0) {
                    oElement.State |= eGeometryStates.Selected;
                }
            }
            // close method -------------------------
            m_oFstream_SHP.Position = Oldposition;
            // Null records are marked as table rows, which is done after the position restore and
            // regardless of HasGeometryState.
            if (oElement.Type == eGeometryTypes.Null) {
                oElement.State |= eGeometryStates.TableRow;
            }
            return true;
        }
        /*inherit doc*/
        public override bool GetElement(int index, cElement oElement, bool bReadingProperties) {
            // Cabecera, tipo y cobertura del registro; luego partes (índices de inicio en SHP,
            // de fin en cParts), puntos XY y, en los tipos Z/M, el rango y los valores de Z.
            if (!GetElementDef(index, oElement)) {
                return false;
            }
            // GetElementDef has already put the SHP position back, so the caller's position is
            // captured again before the geometry is read.
            long Oldposition = m_oFstream_SHP.Position;
            int FileRegPos = GetElementFpos(index);
            m_oFstream_SHP.Position = FileRegPos;
            eShapeFileType eRecType = (eShapeFileType)m_oFreader_SHP.ReadInt32();
            // Both Z and M types fill the z member of each point; for M types it holds the measure
            // values.
            bool bIsZM = IGisRecordset.Is3D(eRecType) || IGisRecordset.IsMD(eRecType);
            int iNumParts = 0, iNumPoints = 0;

            // Null records get an empty geometry.
            if (eRecType == eShapeFileType.NullShape) {
                oElement.Geometry.Init(0, 0);
            }
            else if (IGisRecordset.IsPointType(eRecType) && !IGisRecordset.IsMulPartType(eRecType)) {
                // Single points are read directly after the type: X, Y, then Z for Z or M types.
                oElement.Geometry.Init(0, 1);
                oElement.Geometry.pPoints[0].x = m_oFreader_SHP.ReadDouble();
                oElement.Geometry.pPoints[0].y = m_oFreader_SHP.ReadDouble();
                oElement.Geometry.pPoints[0].z = bIsZM ? m_oFreader_SHP.ReadDouble() : 0;
            }
            else {
                // Multipoints have no part array, so only NumPoints is read from offset 36; lines
                // and polygons read NumParts first.
                m_oFstream_SHP.Position = FileRegPos + 36;
                if (!IGisRecordset.IsPointType(eRecType)) {
                    iNumParts = m_oFreader_SHP.ReadInt32();
                }
                iNumPoints = m_oFreader_SHP.ReadInt32();
                // Negative counts, or part and XY data that do not fit in the file, make the
                // method return false with the position restored and no array allocated.
                if (iNumParts < 0 || iNumPoints < 0 || !HasBytesAvailable(4L * iNumParts + 16L * iNumPoints)) {
                    m_oFstream_SHP.Position = Oldposition;
                    return false;
                }
                // The file stores the first point index of each part.
                int[] pStarts = new int[iNumParts];
                for (int i = 0; i < iNumParts; i++) {
                    pStarts[i] = m_oFreader_SHP.ReadInt32();
                }
                // Single-part geometries are initialised with 0 parts, as GetElementDef also
                // reports.
                oElement.Geometry.Init(iNumParts > 1 ? iNumParts : 0, iNumPoints);
                for (int i = 0; i < iNumPoints; i++) {
                    oElement.Geometry.pPoints[i].x = m_oFreader_SHP.ReadDouble();
                    oElement.Geometry.pPoints[i].y = m_oFreader_SHP.ReadDouble();
                }
                // The Z or M block (a 16-byte range, then 8 bytes per point) is read only if it
                // fits in the file; otherwise z keeps whatever Init gave it.
                if (bIsZM && HasBytesAvailable(16L + 8L * iNumPoints)) {
                    m_oFstream_SHP.Position += 16;
                    for (int i = 0; i < iNumPoints; i++) {
                        oElement.Geometry.pPoints[i].z = m_oFreader_SHP.ReadDouble();
                    }
                }
                // Part starts become part ends for pIxParts: starts [0, 4, 9] with 12 points
                // become ends [4, 9, 12].
                if (iNumParts > 1) {
                    for (int i = 0; i < iNumParts; i++) {
                        oElement.Geometry.pIxParts[i] = (i + 1 < iNumParts) ? pStarts[i + 1] : iNumPoints;
                    }
                }
            }
            m_oFstream_SHP.Position = Oldposition;
            oElement.id = index;

            // Reading properties moves the DBF cursor to this record, so the current record
            // changes as a side effect.
            if (bReadingProperties) {
                oElement.pProperties = null;
                MoveTo(index);
                GetElementProps(index, oElement);
            }
            return true;
        }
        /*inherit doc*/
        public override int AppendElement(cElement oElement, cProperty[] oUseProperties) {
            // Null elements are not written and return -1.
            if (oElement.Type == eGeometryTypes.Null) {
                return -1;
            }
            // Explicit properties win over the element's own ones.
            cProperty[] oUseProps = oUseProperties == null ? oElement.pProperties : oUseProperties;
            // A file with no fields gets its table built from these properties on the first
            // append.
            if (m_oFields.Count == 0) {
                AddTable(new cFieldsDef(oUseProps));
            }
            // The DBF record is saved before the geometry because AddGeometry uses the new DBF
            // record count as the record number, and UpdateGeometry resets the running extent when
            // that count is 1.
            if (oUseProps != null) {
                cProperty oProperty;
                m_oDbfFile.CreateRecord();
                for (int s = 0, f = oUseProps.GetLength(0); s < f; s++) {
                    oProperty = oUseProps[s];
                    // Properties are matched to DBF columns by name; the entry at the "_MD" index
                    // and Geometry entries are skipped.
                    if (s != m_iIxMDvalue && oProperty.Type != ePropertyTypes.Geometry) {
                        m_oDbfFile.SetFieldValue(oProperty.Name, oProperty.Value);
                    }
                }
                m_oDbfFile.SaveRecord();
            }
            else {
                // Without properties an empty DBF row is still added, so row count and SHX entries
                // stay matched.
                m_oDbfFile.CreateRecord();
                m_oDbfFile.SaveRecord();
            }
            // The state word is appended at the end of the .sbe file, creating it if needed, so
            // its order follows the order of appends.
            if (HasGeometryState) {
                using (FileStream oFileStream = new FileStream(Path.ChangeExtension(m_sFileName, ".sbe"), FileMode.OpenOrCreate, FileAccess.Write)) {
                    using (BinaryWriter oBWriter = new BinaryWriter(oFileStream)) {
                        oFileStream.Position = oFileStream.Length;
                        oBWriter.Write((int)oElement.State);
                    }
                }
            }
            // Returns the SHP content offset of the new record.
            return AddGeometry(oElement);
        }

        /*inherit doc*/
        public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties) {
            // An in-place update is only tried when the stored record has the same geometry type;
            // otherwise the old record is deleted and the element appended.
            cElement oCurrentElement = new cElement();
            if (GetElementDef(index, oCurrentElement) && oElement.Type == oCurrentElement.Type) {
                int iCurrentIndex = GetCurrentIpos();
                // The DBF cursor is moved to the target row for editing and moved back afterwards.
                if (index != iCurrentIndex) {
                    MoveTo(index);
                }
                cProperty[] oUseProps = oUseProperties == null ? oElement.pProperties : oUseProperties;
                if (oUseProps != null) {
                    cProperty oProperty;
                    // Attributes are edited in the existing DBF row under the same name matching
                    // and skipping rules as AppendElement.
                    m_oDbfFile.EditRecord();
                    for (int s = 0, f = oUseProps.GetLength(0); s < f; s++) {
                        oProperty = oUseProps[s];
                        if (s != m_iIxMDvalue && oProperty.Type != ePropertyTypes.Geometry) {
                            m_oDbfFile.SetFieldValue(oUseProps[s].Name, oUseProps[s].Value);
                        }
                    }
                    m_oDbfFile.SaveRecord();
                }
                // Same point and part counts mean the new record has the same size, so it is
                // written over the old one without touching the SHX entry.
                if (oElement.Geometry.NumPoints == oCurrentElement.Geometry.NumPoints && oElement.Geometry.NumParts == oCurrentElement.Geometry.NumParts) {
                    //We are rewriting the same element, it means, update only the points, not	= length of the geometry
                    long oldposition = m_oFstream_SHP.Position;
                    // Positioned at the 8-byte record header; in Rewriting mode the header is
                    // skipped and kept.
                    m_oFstream_SHP.Position = GetElementFpos(index) - 8;//8 es el tamaño de la cabecera del registro
                    UpdateGeometry(oElement, index, _eUpdateGeometryTypes.Rewriting);
                    m_oFstream_SHP.Position = oldposition;
                }
                else {
                    //We are just appending an element to the files and changing its index
                    long oldposition = m_oFstream_SHP.Position;
                    long oldpositionIndex = m_oFstream_SHX.Position;
                    // A record of a different size is appended at the end of the SHP; the old
                    // bytes stay in the file and are no longer reached through the index.
                    m_oFstream_SHP.Position = m_oFstream_SHP.Length;
                    // SHX entry of this index (100 + 8 * index) is overwritten to point at the
                    // appended record.
                    m_oFstream_SHX.Position = 100 + 2 * index * 4;
                    // Encoling mode updates only the SHP length in the header, since the SHX did
                    // not grow.
                    UpdateGeometry(oElement, index, _eUpdateGeometryTypes.Encoling);
                    m_oFstream_SHX.Position = oldpositionIndex;//Posición del indice
                    m_oFstream_SHP.Position = oldposition;
                }
                // Cursor is restored only when it was moved and the previous index is above 0.
                if (index != iCurrentIndex && iCurrentIndex > 0) {
                    MoveTo(iCurrentIndex);
                }
                // Result is the record's content offset after the update.
                return GetElementFpos(index);
            }
            // After deleting, the element is appended as a new record with a new DBF row; -1 means
            // the delete was refused.
            if (!DeleteElement(index)) {
                return -1;
            }
            return AppendElement(oElement, oUseProperties);
        }
        /*inherit doc*/
        public override bool DeleteElement(int index) {
            // Bounds come from the cached m_iRecordCount, set by GetRecordCount, and a file opened
            // read-only has no writer, so deletes are refused there.
            if (index >= 0 && index < m_iRecordCount && m_oFwriter_SHP!=null) {
                //Setting to deleted at the offset's beginning = directly to 0 (is index offset !!!).
                long Oldposition = m_oFstream_SHP.Position;
                m_oFstream_SHP.Position = GetElementFpos(index);
                // Writes a 32-bit zero over the record's shape type, the shapefile null-shape
                // code, so later reads see a null record; the DBF row and SHX entry are left in
                // place.
                m_oFwriter_SHP.Write(0);
                m_oFstream_SHP.Position = Oldposition;
                return true;
            }
            return false;
        }

        // -------------------------------------------------------------------------
        // writer functions
        // -------------------------------------------------------------------------

        private int UpdateGeometry(cElement oElement, int index, _eUpdateGeometryTypes eAction) {
            // Writes one record at the current SHP position (and, except when rewriting, an SHX
            // entry at the current SHX position), then updates extents and headers; the caller
            // sets both positions beforehand.
            tPoint3D[] pPoints = oElement.Geometry.pPoints;
            // Any non-null geometry must have at least one point; an exception is thrown
            // otherwise.
            if (oElement.Type != eGeometryTypes.Null) { //No tiene 0 puntos
                if (oElement.Geometry.NumPoints == 0) {
                    throw(new Exception("No se puede grabar una geometría con 0 puntos"));
                }
            }

            // variables basicas		
            double dDummyDouble = 0;
            // Callers position the stream at the record header, so this is the content offset
            // returned to them.
            int iExitPos = (int)m_oFstream_SHP.Position + 8;
            // Point count comes from the array length; polygon closing below may raise it.
            int iNumPoints = pPoints.GetLength(0);
            // Single-part geometries are written with one part covering all points.
            int iNumParts = oElement.Geometry.NumParts > 1 ? oElement.Geometry.NumParts : 1;
            cExtent oExtent = oElement.GetExtent();
            // The first record resets the running extent to its own; later records grow it.
            if (m_oDbfFile.GetRecordCount() == 1) {
                m_oExtent.Copy(oExtent);
            }
            else {
                m_oExtent.Add(oExtent);
            }

            // calculiamos el indice --------------------------
            int iElementRecord = eAction != _eUpdateGeometryTypes.Rewriting ? index : -1;
            // escribimos la cabecera del posible registro ----
            eShapeFileType nShapeType = (eShapeFileType)m_oFheader_SHP.ShapeType;
            // Mixed-type files pick the record type per element; single-type files use the header
            // type for every record.
            if (nShapeType == eShapeFileType.MultiPatch) {
                nShapeType = IGisRecordset.GetShapeFileType(oElement);
            }
            int iShapeTypeCX = (int)nShapeType;
            switch (nShapeType) {
            case eShapeFileType.Point:
                {
                    // Content sizes are in bytes and are halved to words by WriteElementHeader.
                    // Point content is 4 + 2 * 8 = 20 bytes.
                    WriteElementHeader(iElementRecord, 20);

                    m_oFwriter_SHP.Write(iShapeTypeCX);
                    m_oFwriter_SHP.Write(pPoints[0].x);
                    m_oFwriter_SHP.Write(pPoints[0].y);
                }
                break;
            case eShapeFileType.PointZ:
                {
                    // PointZ content is 4 + 4 * 8 = 36 bytes: type, X, Y, Z and a zero M.
                    WriteElementHeader(iElementRecord, 36);//3 enteros, 4 doubles

                    m_oFwriter_SHP.Write(iShapeTypeCX);
                    m_oFwriter_SHP.Write(pPoints[0].x);
                    m_oFwriter_SHP.Write(pPoints[0].y);
                    m_oFwriter_SHP.Write(pPoints[0].z);
                    m_oFwriter_SHP.Write(dDummyDouble);
                }
                break;
            case eShapeFileType.PointM:
                {
                    // PointM content is 4 + 3 * 8 = 28 bytes, with the point's z stored as the
                    // measure.
                    WriteElementHeader(iElementRecord, 28);

                    m_oFwriter_SHP.Write(iShapeTypeCX);
                    m_oFwriter_SHP.Write(pPoints[0].x);
                    m_oFwriter_SHP.Write(pPoints[0].y);
                    m_oFwriter_SHP.Write(pPoints[0].z);
                }
                break;
            case eShapeFileType.MultiPoint:
            case eShapeFileType.MultiPointZ:
            case eShapeFileType.MultiPointM:
                {
                    bool bIsMD = IGisRecordset.IsMD(nShapeType);
                    bool bIs3D = IGisRecordset.Is3D(nShapeType);
                    int iSizeZsection = 0;
                    // Base size is type (4) + box (32) + count (4) = 40 plus 16 per point; 3
                    // points give 88.
                    int iSectionNumIntg = iNumPoints * 16 + 40;
                    // Measured types add one range and one value per point; 3D types add that
                    // block twice, for Z and a zeroed M. For 3 points: 40 bytes for M, 80 for Z.
                    if (bIsMD) {
                        iSizeZsection += 16 + iNumPoints * 8;
                    }
                    else if(bIs3D){
                        iSizeZsection += (16 + iNumPoints * 8) * 2;
                    }
                    // Header and index entry are written before the content, with the size
                    // computed above.
                    WriteElementHeader(iElementRecord, iSectionNumIntg + iSizeZsection);

                    m_oFwriter_SHP.Write(iShapeTypeCX);
                    m_oFwriter_SHP.Write(oExtent.xLow);
                    m_oFwriter_SHP.Write(oExtent.yLow);
                    m_oFwriter_SHP.Write(oExtent.xHigh);
                    m_oFwriter_SHP.Write(oExtent.yHigh);
                    m_oFwriter_SHP.Write(iNumPoints);
                    int s;
                    for (s = 0; s < iNumPoints; s++) {
                        m_oFwriter_SHP.Write(pPoints[s].x);
                        m_oFwriter_SHP.Write(pPoints[s].y);
                    }
                    // The z values go out as the Z block for 3D types and as the M block for
                    // measured types.
                    if (bIsMD || bIs3D) {
                        m_oFwriter_SHP.Write(oExtent.zLow);
                        m_oFwriter_SHP.Write(oExtent.zHigh);
                        for (s = 0; s < iNumPoints; s++) {
                            m_oFwriter_SHP.Write(pPoints[s].z);
                        }
                        // 3D types also get an all-zero M block so the record matches the size
                        // announced above.
                        if (bIs3D) {
                            m_oFwriter_SHP.Write(dDummyDouble);
                            m_oFwriter_SHP.Write(dDummyDouble);
                            for (s = 0; s < iNumPoints; s++) {
                                m_oFwriter_SHP.Write(dDummyDouble);
                            }
                        }
                    }
                }
            break;            
            case eShapeFileType.Line:
            case eShapeFileType.Polygon:
            case eShapeFileType.LineZ:
            case eShapeFileType.PolygonZ:
            case eShapeFileType.LineM:
            case eShapeFileType.PolygonM:
                {
                    bool bIsMD = IGisRecordset.IsMD(nShapeType);
                    bool bIs3D = IGisRecordset.Is3D(nShapeType);
                    _cPartINFO[] pPartInfo = null;
                    int s;
                    //Escribimos la longitud total de nuestra geometría, depende de cuantas partes y cuantos puntos tengamos
                    if (iNumParts > 1 && oElement.Geometry.pIxParts != null) {
                        // Multi-part geometry: pIxParts holds the exclusive end of each part, so
                        // part s spans from the previous end to its own.
                        pPartInfo = new _cPartINFO[iNumParts];
                        s = 0;
                        int iLastIx = 0;
                        // The first part starts at 0 and ends at the first stored end index.
                        int iNextIx = oElement.Geometry.pIxParts[s];
                        for (; s < iNumParts; s++) {
                            pPartInfo[s].iMin = iLastIx;
                            pPartInfo[s].iMax = iNextIx;
                            pPartInfo[s].IsClosed = true;
                            //En un polígono damos todos los puntos del borde, incluido el inicial
                            //esa es la única forma que ArcView no de problemas
                            if (oElement.Type == eGeometryTypes.Polygon && pPoints[iLastIx] != pPoints[iNextIx - 1]) {
                                // Each open polygon ring gets one extra point, its first point
                                // repeated, so the written point count grows by one per open ring.
                                iNumPoints++;
                                pPartInfo[s].IsClosed = false;
                            }
                            // The next part starts where this one ended.
                            iLastIx = iNextIx;
                            if (s + 1 < iNumParts) {
                                iNextIx = oElement.Geometry.pIxParts[s + 1];
                            }
                        }
                    }
                    else {
                        // One part covering all points.
                        pPartInfo = new _cPartINFO[1];
                        pPartInfo[0].iMin = 0;
                        pPartInfo[0].iMax = iNumPoints;
                        pPartInfo[0].IsClosed = true;
                        //Duplicamos el primer punto si no estuviera cerrado
                        //En un polígono damos todos los puntos del borde, incluido el inicial
                        //esa es la única forma que ArcView no de problemas
                        if (oElement.Type == eGeometryTypes.Polygon && pPoints[0] != pPoints[iNumPoints - 1]) {
                            // An open single-ring polygon gets its first point repeated, for
                            // example 4 points become 5.
                            iNumPoints++;
                            pPartInfo[0].IsClosed = false;
                        }
                    }
                    // Z/M block size uses the point count after closing rings.
                    int iSizeZsections = 0;
                    // Base content is type (4) + box (32) + NumParts (4) + NumPoints (4) = 44,
                    // plus 4 per part and 16 per point. One part with 5 points gives 44 + 4 + 80 =
                    // 128 bytes.
                    int iSizeMZsection = iNumParts * 4 + iNumPoints * 16 + 44;
                    if (bIsMD) {
                        iSizeZsections+= 16 + iNumPoints * 8;
                    }
                    else if(bIs3D){
                        iSizeZsections+= (16 + iNumPoints * 8) * 2;
                    }
                    WriteElementHeader(iElementRecord, iSizeMZsection + iSizeZsections);

                    //El extent total de la geometría:
                    m_oFwriter_SHP.Write(iShapeTypeCX);
                    // The box comes from the element's extent, not from the written points.
                    m_oFwriter_SHP.Write(oExtent.xLow);
                    m_oFwriter_SHP.Write(oExtent.yLow);
                    m_oFwriter_SHP.Write(oExtent.xHigh);
                    m_oFwriter_SHP.Write(oExtent.yHigh);
                    
                    //Escribimos las partes de la geometría.
                    m_oFwriter_SHP.Write(iNumParts);
                    m_oFwriter_SHP.Write(iNumPoints);
                    // Only the first part start is written here; the loop below writes the rest.
                    m_oFwriter_SHP.Write(0);//El array empieza siempre a 0
                    int iAddedPoints = 0;
                    // Part starts are taken from the previous part's end and shifted by one for
                    // each earlier open ring. Ends [4, 8] with the first ring open give starts 0
                    // and 5, and 9 points in total.
                    for (s = 1; s < iNumParts; s++) {
                        //El número de la parte tiene que contarse en virtud de si las anteriores están cerradas o no
                        //Esto hay que tenerlo en cuenta para que no se escriban índices desordenados
                        if (pPartInfo[s - 1].IsClosed) {
                            m_oFwriter_SHP.Write(oElement.Geometry.pIxParts[s - 1] + iAddedPoints);
                        }
                        else {
                            iAddedPoints++;
                            m_oFwriter_SHP.Write(oElement.Geometry.pIxParts[s - 1] + iAddedPoints);//En virtud cerrado o abierto
                        }
                    }
                    //Escribimos los puntos de la geometría (cerrados forzosamente)
                    int j;
                    // Points are written part by part, each open ring followed by its repeated
                    // first point.
                    for (s = 0; s < iNumParts; s++) {
                        for (j = pPartInfo[s].iMin; j < pPartInfo[s].iMax; j++) {
                            m_oFwriter_SHP.Write(pPoints[j].x);
                            m_oFwriter_SHP.Write(pPoints[j].y);
                        }
                        // Repeated point keeps the ring closed and matches the count used for the
                        // part starts.
                        if (!pPartInfo[s].IsClosed) {
                            m_oFwriter_SHP.Write(pPoints[pPartInfo[s].iMin].x);
                            m_oFwriter_SHP.Write(pPoints[pPartInfo[s].iMin].y);
                        }
                    }
                    //Si estamos en las extensiones MultiDimensional escribimos la ZM
                    //Así ArcView es capaz de reproducir por separado las líneas 3D
                    if (bIsMD || bIs3D) {
                        // The Z or M block uses the same closing so its values line up with the XY
                        // points.
                        m_oFwriter_SHP.Write(oExtent.zLow);
                        m_oFwriter_SHP.Write(oExtent.zHigh);
                        for (s=0; s<iNumParts; s++) {
                            for (j=pPartInfo[s].iMin; j<pPartInfo[s].iMax; j++) {
                                m_oFwriter_SHP.Write(pPoints[j].z);
                            }
                            if (!pPartInfo[s].IsClosed) {
                                m_oFwriter_SHP.Write(pPoints[pPartInfo[s].iMin].z);
                            }
                        }
                        //M = tipo, todo esto tb es opcional
                        if (bIs3D) {
                            // 3D types end with an all-zero M block of the final point count.
                            m_oFwriter_SHP.Write(dDummyDouble);
                            m_oFwriter_SHP.Write(dDummyDouble);
                            for (s = 0; s < iNumPoints; s++) {
                                m_oFwriter_SHP.Write(dDummyDouble);
                            }
                        }
                    }
                }
                break;
            }

            // finalmente actualizmos las cabeceras y escribmos el registro en el dbf
            m_oFheader_SHP.UpdateExtentHeader(m_oExtent);
            m_oFheader_SHX.UpdateExtentHeader(m_oExtent);
            // Adding extends both files, so both lengths follow the streams. Encoling grows only
            // the SHP. Rewriting keeps both lengths.
            switch (eAction) {
                case _eUpdateGeometryTypes.Adding:
                    m_oFheader_SHP.FileLength = (int)m_oFstream_SHP.Position;
                    m_oFheader_SHX.FileLength = (int)m_oFstream_SHX.Position;
                    break;
                // The length is taken from the stream position, which after an append at the end
                // is the file size.
                case _eUpdateGeometryTypes.Encoling:
                    m_oFheader_SHP.FileLength = (int)m_oFstream_SHP.Position;
                    break;
            }
            // The DBF cursor is moved to the written index.
            m_oDbfFile.SetCurrentIpos(index);
            // Both headers are rewritten at offset 0; WriteHeader restores positions so later
            // appends continue where this one ended.
            m_oFheader_SHX.WriteHeader(m_oFwriter_SHX);
            m_oFheader_SHP.WriteHeader(m_oFwriter_SHP);
            // Returns the content offset of the written record.
            return iExitPos;
        }

        /// <summary>
        /// Adds a geometric data element at the end of the shp file
        /// </summary>
        /// <param name="oElement">The element to be added</param>
        /// <returns>Returns the file position offset (FPOS) where the element has been added. 
        /// To add elements to the file you ONLY use their Geometry, no properties are used.</returns>
        public int AddGeometry(cElement oElement) {
            // Appends at the end of both files; the record number is the DBF row count, so the DBF
            // row must already be saved.
            m_oFstream_SHP.Position = m_oFstream_SHP.Length;
            m_oFstream_SHX.Position = m_oFstream_SHX.Length;

            int Addedposition = UpdateGeometry(oElement, m_oDbfFile.GetRecordCount(), _eUpdateGeometryTypes.Adding);

            // Afterwards the SHP is left at the new record's header and the SHX at its new entry.
            m_oFstream_SHP.Position = Addedposition - 8;
            m_oFstream_SHX.Position -= 8;
            return Addedposition;
        }

        /// <summary>
        /// Adding appends to both SHP and SHX; Rewriting writes over an existing record of the same
        /// size and keeps its header; Encoling appends to the SHP and overwrites an existing SHX
        /// entry.
        /// </summary>
        private enum _eUpdateGeometryTypes {
            Adding = 0,
            Rewriting = 1,
            Encoling = 2
        }
        
        /// <summary>
        /// Writes the index entry and record header when a record number is given (-1 means keep
        /// the existing header). The SHP position must be at the record header start, because that
        /// position becomes the index offset.
        /// </summary>
        private void WriteElementHeader(int iElementRecord, int iElementHeaderSize) {
            if (iElementRecord != -1) {
                // Both values are in 16-bit words, big-endian. A PointZ record at byte 100 gives
                // an SHX entry of 50 and 18, and its content starts at byte 108.
                m_oFwriter_SHX.Write(SwapInt32((int)m_oFstream_SHP.Position / 2));
                m_oFwriter_SHX.Write(SwapInt32(iElementHeaderSize / 2));

                m_oFwriter_SHP.Write(SwapInt32(iElementRecord));
                m_oFwriter_SHP.Write(SwapInt32(iElementHeaderSize / 2));
            }
            else {
                // Rewriting skips the existing 8-byte header so the content lands in the same
                // place.
                m_oFstream_SHP.Position += 8;
            }
        }
        /* SHP and SHX store Integers in BIGENDIAN order */
        /// <summary>
        /// Convierte los valores de Int32 a BigEndian, obligatorio para los valores del SHX!
        /// </summary>
        /// <param name="iVal">El valor de tipo Int</param>
        /// <returns></returns>
        /// <remarks>Necesario porque el SHX guarda los valores en orden BigEndian</remarks>
        internal static int SwapInt32(int iVal) {
            // Used both when reading and when writing the big-endian integers of the headers,
            // index entries and record headers.
            return cDbfFileIO.SwapDbtInt32(iVal);
        }
        // Static functions
        internal static byte[] WriteGeometryToBytes(eShapeFileType eShapeType, cElement oElement) {
            // Serialises one geometry into a byte array in SHP record content layout, without the
            // 8-byte record header.
            MemoryStream oStream = new MemoryStream();
            BinaryWriter oMBwriter = new BinaryWriter(oStream, Encoding.ASCII);
            WriteGeometryToStream(eShapeType, oElement, oMBwriter);
            oMBwriter.Flush();
            // Flush comes before ToArray so all buffered bytes are included.
            byte[] oBuffer = oStream.ToArray();
            oMBwriter.Close();
            oStream.Close();
            return oBuffer;
        }

        /// <summary>
        /// Writes one geometry in SHP content layout to any writer. It follows the same layout and
        /// polygon closing rules as UpdateGeometry but writes no record header or index entry and
        /// does not touch any file extent.
        /// </summary>
        internal static void WriteGeometryToStream(eShapeFileType eShapeType, cElement oElement, BinaryWriter oMwriter) {
            tPoint3D[] pPoints = oElement.Geometry.pPoints;
            double dDummyDouble = 0;
            int iNumPoints = pPoints.GetLength(0);
            int iNumParts = oElement.Geometry.NumParts > 1 ? oElement.Geometry.NumParts : 1;
            cExtent oExtent = oElement.GetExtent();
            
            // The type is written as given by the caller, even if it differs from the element's
            // kind; the switch below also follows it.
            oMwriter.Write((int)eShapeType);

            // For types not listed below only the type integer is written.
            switch (eShapeType) {
                case eShapeFileType.Point:
                {
                    oMwriter.Write(pPoints[0].x);
                    oMwriter.Write(pPoints[0].y);
                }
                break;
                case eShapeFileType.PointZ:
                {
                    oMwriter.Write(pPoints[0].x);
                    oMwriter.Write(pPoints[0].y);
                    oMwriter.Write(pPoints[0].z);
                    oMwriter.Write(dDummyDouble);
                }
                break;
                case eShapeFileType.PointM:
                {
                    oMwriter.Write(pPoints[0].x);
                    oMwriter.Write(pPoints[0].y);
                    oMwriter.Write(pPoints[0].z);
                }
                break;
                // Same multipoint layout as UpdateGeometry: box, count, XY pairs, then the z
                // values as Z or M, and a zero M block for 3D.
                case eShapeFileType.MultiPoint:
                case eShapeFileType.MultiPointZ:
                case eShapeFileType.MultiPointM:
                {
                    bool bIsMD = IGisRecordset.IsMD(eShapeType);
                    bool bIs3D = IGisRecordset.Is3D(eShapeType);
                    oMwriter.Write(oExtent.xLow);
                    oMwriter.Write(oExtent.yLow);
                    oMwriter.Write(oExtent.xHigh);
                    oMwriter.Write(oExtent.yHigh);
                    oMwriter.Write(iNumPoints);
                    int s = 0;
                    for (; s < iNumPoints; s++) {
                        oMwriter.Write(pPoints[s].x);
                        oMwriter.Write(pPoints[s].y);
                    }
                    if (bIsMD || bIs3D) {
                        oMwriter.Write(oExtent.zLow);
                        oMwriter.Write(oExtent.zHigh);
                        for (s = 0; s < iNumPoints; s++) {
                            oMwriter.Write(pPoints[s].z);
                        }
                        if (bIs3D) {
                            oMwriter.Write(dDummyDouble);
                            oMwriter.Write(dDummyDouble);
                            for (s = 0; s < iNumPoints; s++) {
                                oMwriter.Write(dDummyDouble);
                            }
                        }
                    }
                }
                break;            
                // Line and polygon layout: box, part and point counts, part starts, XY points,
                // then the optional Z/M blocks.
                case eShapeFileType.Line:
                case eShapeFileType.Polygon:
                case eShapeFileType.LineZ:
                case eShapeFileType.PolygonZ:
                case eShapeFileType.LineM:
                case eShapeFileType.PolygonM:
                    {
                        bool bIsMD = IGisRecordset.IsMD(eShapeType);
                        bool bIs3D = IGisRecordset.Is3D(eShapeType);
                        _cPartINFO[] pPartInfo = null;
                        int s;
                        //Escribimos la longitud total de nuestra geometría, depende de cuantas partes y cuantos puntos tengamos
                        if (iNumParts > 1 && oElement.Geometry.pIxParts != null) {
                            // pIxParts holds exclusive part ends; each part spans from the
                            // previous end to its own.
                            pPartInfo = new _cPartINFO[iNumParts];
                            s = 0;
                            int iLastIx = 0;
                            int iNextIx = oElement.Geometry.pIxParts[s];
                            for (; s < iNumParts; s++) {
                                pPartInfo[s].iMin = iLastIx;
                                pPartInfo[s].iMax = iNextIx;
                                pPartInfo[s].IsClosed = true;
                                //En un polígono damos todos los puntos del borde, incluido el inicial
                                //esa es la única forma que ArcView no de problemas
                                if (oElement.Type == eGeometryTypes.Polygon && pPoints[iLastIx] != pPoints[iNextIx - 1]) {
                                    // An open polygon ring gets its first point repeated, which
                                    // adds one to the written point count.
                                    iNumPoints++;
                                    pPartInfo[s].IsClosed = false;
                                }
                                iLastIx = iNextIx;
                                if (s + 1 < iNumParts) {
                                    iNextIx = oElement.Geometry.pIxParts[s + 1];
                                }
                            }
                        }
                        else {
                            pPartInfo = new _cPartINFO[1];
                            pPartInfo[0].iMin = 0;
                            pPartInfo[0].iMax = iNumPoints;
                            pPartInfo[0].IsClosed = true;
                            //Duplicamos el primer punto si no estuviera cerrado
                            //En un polígono damos todos los puntos del borde, incluido el inicial
                            //esa es la única forma que ArcView no de problemas
                            if (oElement.Type == eGeometryTypes.Polygon && pPoints[0] != pPoints[iNumPoints - 1]) {
                                // An open single-ring polygon gets one extra point closing it.
                                iNumPoints++;
                                pPartInfo[0].IsClosed = false;
                            }
                        }
                        //El extent total de la geometría:
                        oMwriter.Write(oExtent.xLow);
                        oMwriter.Write(oExtent.yLow);
                        oMwriter.Write(oExtent.xHigh);
                        oMwriter.Write(oExtent.yHigh);
                        //Escribimos las partes de la geometría.
                        oMwriter.Write(iNumParts);
                        // The written point count already includes the points repeated to close
                        // rings.
                        oMwriter.Write(iNumPoints);
                        oMwriter.Write(0);//El array empieza siempre a 0
                        int iAddedPoints = 0;
                        // Each later part start is the previous part end plus the number of open
                        // rings before it, so starts stay consistent with the repeated points.
                        for (s = 1; s < iNumParts; s++) {
                            //El número de la parte tiene que contarse en virtud de si las anteriores están cerradas o no
                            //Esto hay que tenerlo en cuenta para que no se escriban índices desordenados						
                            if (pPartInfo[s - 1].IsClosed) {
                                oMwriter.Write(oElement.Geometry.pIxParts[s - 1] + iAddedPoints);
                            }
                            else {
                                iAddedPoints++;
                                oMwriter.Write(oElement.Geometry.pIxParts[s - 1] + iAddedPoints);//En virtud cerrado o abierto
                            }
                        }
                        int j;
                        //Escribimos los puntos de la geometría (cerrados forzosamente)
                        for (s = 0; s < iNumParts; s++) {
                            // Points go out part by part, each open ring followed by its first
                            // point again.
                            for (j = pPartInfo[s].iMin; j < pPartInfo[s].iMax; j++) {
                                oMwriter.Write(pPoints[j].x);
                                oMwriter.Write(pPoints[j].y);
                            }
                            if (!pPartInfo[s].IsClosed) {
                                oMwriter.Write(pPoints[pPartInfo[s].iMin].x);
                                oMwriter.Write(pPoints[pPartInfo[s].iMin].y);
                            }
                        }
                        //Si estamos en las extensiones MultiDimensional escribimos la ZM
                        //Así ArcView es capaz de reproducir por separado las líneas 3D
                        if (bIsMD || bIs3D) {
                            // The z values fill the Z block for 3D types and the M block for
                            // measured types; 3D types then get an all-zero M block.
                            oMwriter.Write(oExtent.zLow);
                            oMwriter.Write(oExtent.zHigh);
                            for (s = 0; s < iNumParts; s++) {
                                for (j = pPartInfo[s].iMin; j < pPartInfo[s].iMax; j++) {
                                    oMwriter.Write(pPoints[j].z);
                                }
                                if (!pPartInfo[s].IsClosed) {
                                    oMwriter.Write(pPoints[pPartInfo[s].iMin].z);
                                }
                            }
                            //M = tipo, todo esto tb es opcional
                            if (bIs3D) {
                                oMwriter.Write(dDummyDouble);
                                oMwriter.Write(dDummyDouble);
                                for (s = 0; s < iNumPoints; s++) {
                                    oMwriter.Write(dDummyDouble);
                                }
                            }
                        }
                    }
                break;
            }
        }

        #endregion
    }
}
