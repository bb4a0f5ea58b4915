using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using LORVETEC.Catalog;
using LORVETEC.Data;
using LORVETEC.Graphics;
using LORVETEC.Catalog.GeoSQL;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Resume of class IGisRecordset.
	/// </summary>
    [Serializable]
    public abstract class IGisRecordset
    {
        //*** Properties and dessign methods.
        /// <summary>
        /// El valor con el objeto contenido para cada elemento.
        /// </summary>
        public object Tag;
        /// <summary>
        /// Derived classes fill this; the field helpers below read it directly.
        /// </summary>
        protected cFieldsDef m_oFields;
        protected int m_iRecordCount;
        /// <summary>
        /// The value -1 means before the first record, where IsBOF is true.
        /// </summary>
        protected int m_iRecordIndex = -1;
        /// <summary>
        /// Busqueda de indice del campo que relaciona a la capa (para elementos que pertenezcan a elementos de GeoLk).
        /// -2-> No ha sido preparado/buscado, 
        /// -1-> No hay campo de relacion, 
        /// >=0-> Indice del campo que relaciona a la capa.
        /// </summary>
        protected short m_iLkFdIndex = -2;
        /// <summary>
        /// Busqueda de indice del campo que relaciona a elementos compuestos (feature).
        /// -2-> No ha sido preparado/buscado, 
        /// -1-> No hay campo de relacion, 
        /// >=0-> Indice del campo que relaciona a elementos compuestos.
        /// </summary>
        protected short m_iFtFdIndex = -2;

        /// <summary>
        /// Buffer temporal compartido para las lecturas de disco.
        /// </summary>
        internal static byte[] ms_pTmpBuffer;
        /// <summary>
        /// Tamaño actual del buffer temporal compartido.
        /// </summary>
        internal static int ms_iTmpBufferSize;

        //*------------------------------------------------------------*/
        /// <summary>
        /// Buffers/memoria temporal para el tamaño máximo de elemento. Graficamente
        /// se trata de la protección frente a picos de zoom, que sólo generan lío
        /// al renderizar; ya que en tal caso se imprime un eje: (xi=xj,yi=ym) y
        /// nunca un polígono descrito por puntos definitorios (xi=xj,yi=yj) y crear
        /// variables por ello resulta un derroche de memoria.
        /// </summary>
        internal static int MAX_POINTS = 18640;
        /// <summary>
        /// Three doubles are reserved per point (x, y, z): 3 × 18640 = 55920 doubles. The array is
        /// sized once at type initialization, so assigning MAX_POINTS later does not resize it.
        /// </summary>
        internal static double[] BUFFER_POINTS = new double[3 * IGisRecordset.MAX_POINTS];

        /// <summary>
        /// Raised through NotifyErrorElement with this recordset as the first argument. Without
        /// subscribers it does nothing.
        /// </summary>
        internal delegate void ErrorElementEventHandler(IGisRecordset oOwnerRecordset, cElement oElement, string sErrMsg);
        internal event ErrorElementEventHandler OnErrorElement;
        protected void NotifyErrorElement(cElement oElement, string sErrMsg)
        {
            if (OnErrorElement != null)
                OnErrorElement(this, oElement, sErrMsg);
        }
        //*------------------------------------------------------------*/

        //*** Abstract methods.
        /// <summary>
        /// Método para abrir el recordset asociado a un fuente/fichero.
        /// </summary>
        public abstract bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters);
        /// <summary>
        /// Método para crear un recordset nuevo a partir de otro recordset semilla.
        /// </summary>
        public abstract bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters);
        /// <summary>
        /// Método para cerrar el recordset.
        /// </summary>
        public abstract void Close();
        /// <summary>
        /// Método que indica si el recordset está abierto.
        /// </summary>
        public abstract bool IsOpen();
        /// <summary>
        /// Método que proporciona el nombre/dirección del fuente del recordset.
        /// </summary>
        public abstract string GetSourceName();
        /// <summary>
        /// Método que proporciona el nombre de la tabla del recordset.
        /// </summary>
        public abstract string GetTableName();
        /// <summary>
        /// Método que proporciona la definición de campos de la tabla alfanumérica.
        /// </summary>
        public abstract cFieldsDef GetTableDef();
        /// <summary>
        /// Método que proporciona el número de registros/elementos del recordset.
        /// </summary>
        public abstract int GetRecordCount();
        /// <summary>
        /// Método que proporciona el valor de un campo dado su indice.
        /// </summary>
        public abstract object GetFieldValue(int index);
        /// <summary>
        /// Método para colocarse en un registro dado su indice.
        /// </summary>
        public abstract void MoveTo(int index);
        /// <summary>
        /// Método que proporciona el tipo gráfico del recordset.
        /// </summary>
        public abstract eShapeFileType GetShapeType();
        /// <summary>
        /// Método para cargar el array de posiciones de lectura de los registros.
        /// </summary>
        public abstract bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory);
        /// <summary>
        /// Método para obtener la definición de un elemento dado su indice.
        /// </summary>
        public abstract bool GetElementDef(int index, cElement oElement);
        /// <summary>
        /// Método para obtener un elemento dado su indice.
        /// </summary>
        public abstract bool GetElement(int index, cElement oElement, bool bReadingProperties);
        /// <summary>
        /// Método que proporciona la cobertura del recordset.
        /// </summary>
        public abstract cExtent GetExtent();
        /// <summary>
        /// Método para añadir un elemento al recordset.
        /// </summary>
        public abstract int AppendElement(cElement oElement, cProperty[] oUseProperties);
        /// <summary>
        /// Método para actualizar un elemento del recordset dado su indice.
        /// </summary>
        public abstract int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties);
        /// <summary>
        /// Método para borrar un elemento del recordset dado su indice.
        /// </summary>
        public abstract bool DeleteElement(int index);

        //*** Special methods.
        //*------------------------------------------------------------*/
//# TYPES METHODS.
        public static bool TypeOfSourceValid(string sSourceName)
        {
            return (TypeOfSource(sSourceName) != eSourceTypes.Unknown ? true : false);
        }
        /// <summary>
        /// Método que obtiene el tipo de recordset para un nombre dado.
        /// </summary>
        public static eSourceTypes TypeOfSource(string sSourceName)
        {
            string tmpName = sSourceName.ToLower();
            int iLen = tmpName.Length;

            // A name shorter than four characters cannot end in a dot plus three letters, so it is
            // rejected before padding. A null name throws at ToLower above.
            if (iLen < 4)
                return eSourceTypes.Unknown;
            // Padding to nine characters keeps every start index non-negative, because the longest
            // suffix tested is nine characters (".dxfv2000"). For example, "a.shp" becomes "
            // a.shp", iLen is 9 and iLen - 9 is 0, so IndexOf never gets a negative start.
            tmpName = tmpName.PadLeft(9);
            iLen = tmpName.Length;

            // Each IndexOf starts exactly suffix-length characters before the end, so it matches
            // only when the name ends with that suffix. The text ".shp" inside a folder name does
            // not count.
            if (tmpName.IndexOf(".shp", iLen - 4) != -1 ||
                tmpName.IndexOf(".shx", iLen - 4) != -1 ||
                tmpName.IndexOf(".sbn", iLen - 4) != -1)
                return eSourceTypes.ShapeFile;

            if (tmpName.IndexOf(".dvs", iLen - 4) != -1)
                return eSourceTypes.DvssFile;

            if (tmpName.IndexOf(".bin", iLen - 4) != -1)
                return eSourceTypes.DigiFile;

            if (tmpName.IndexOf(".dgn", iLen - 4) != -1 ||
                tmpName.IndexOf(".dgnv8", iLen - 6) != -1 ||
                tmpName.IndexOf(".dgnv95", iLen - 7) != -1)
                return eSourceTypes.DgnsFile;

            if (tmpName.IndexOf(".dxf", iLen - 4) != -1 ||
                tmpName.IndexOf(".dxfv10", iLen - 7) != -1 ||
                tmpName.IndexOf(".dxfv12", iLen - 7) != -1 ||
                tmpName.IndexOf(".dxfv13", iLen - 7) != -1 ||
                tmpName.IndexOf(".dxfv14", iLen - 7) != -1 ||
                tmpName.IndexOf(".dxfv2000", iLen - 9) != -1 ||
                tmpName.IndexOf(".dxfv2002", iLen - 9) != -1 ||
                tmpName.IndexOf(".dxfv2004", iLen - 9) != -1 ||
                tmpName.IndexOf(".dxfv2005", iLen - 9) != -1 ||
                tmpName.IndexOf(".dxfv2006", iLen - 9) != -1 ||
                tmpName.IndexOf(".dxfv2007", iLen - 9) != -1 ||
                tmpName.IndexOf(".dxfv2008", iLen - 9) != -1)
                return eSourceTypes.DxfsFile;

            if (tmpName.IndexOf(".dwg", iLen - 4) != -1 ||
                tmpName.IndexOf(".dwgv10", iLen - 7) != -1 ||
                tmpName.IndexOf(".dwgv12", iLen - 7) != -1 ||
                tmpName.IndexOf(".dwgv13", iLen - 7) != -1 ||
                tmpName.IndexOf(".dwgv14", iLen - 7) != -1 ||
                tmpName.IndexOf(".dwgv2000", iLen - 9) != -1 ||
                tmpName.IndexOf(".dwgv2002", iLen - 9) != -1 ||
                tmpName.IndexOf(".dwgv2004", iLen - 9) != -1 ||
                tmpName.IndexOf(".dwgv2005", iLen - 9) != -1 ||
                tmpName.IndexOf(".dwgv2006", iLen - 9) != -1 ||
                tmpName.IndexOf(".dwgv2007", iLen - 9) != -1 ||
                tmpName.IndexOf(".dwgv2008", iLen - 9) != -1)
                return eSourceTypes.DwgsFile;

            if (tmpName.IndexOf(".mdt", iLen - 4) != -1)
                return eSourceTypes.MdtsFile;

            if (tmpName.IndexOf(".kml", iLen - 4) != -1 ||
                tmpName.IndexOf(".kmz", iLen - 4) != -1)
                return eSourceTypes.KmlsFile;

            if (tmpName.IndexOf(".xyz", iLen - 4) != -1)
                return eSourceTypes.PxyzFile;

            // The "key=" forms are searched anywhere in the name, so a connection-style string is
            // typed by its key, not by its ending. Checks run top to bottom and the first match
            // wins, so reordering them changes the result for names that satisfy two checks.
            if (tmpName.IndexOf(".mdb", iLen - 4) != -1 ||
                tmpName.IndexOf("gisdocument=") != -1)
                return eSourceTypes.GisDocument;

            if (tmpName.IndexOf(".tcsde", iLen - 6) != -1 ||
                tmpName.IndexOf("dbmsfeature=") != -1)
                return eSourceTypes.DbmsFile;

            if (tmpName.IndexOf(".tcmdb", iLen - 6) != -1 ||
                tmpName.IndexOf("gmdbfeature=") != -1)
                return eSourceTypes.GmdbFile;

            if (tmpName.IndexOf(".tcpnt", iLen - 6) != -1 ||
                tmpName.IndexOf("gpntfeature=") != -1)
                return eSourceTypes.GpntFile;

            if (tmpName.IndexOf(".acw", iLen - 4) != -1 ||
                tmpName.IndexOf(".bt", iLen - 3) != -1 ||
                tmpName.IndexOf(".dem", iLen - 4) != -1)
                return eSourceTypes.HeightFile;

            if (tmpName.IndexOf("featureservertype=") != -1)
                return eSourceTypes.WebFile;

            if (tmpName.IndexOf(".ecw", iLen - 4) != -1 ||
                tmpName.IndexOf(".jp2", iLen - 4) != -1 ||
                tmpName.IndexOf(".sid", iLen - 4) != -1 ||
                tmpName.IndexOf("rasterservertype=") != -1)
                return eSourceTypes.Terrain;

            if (tmpName.IndexOf(".bmp", iLen - 4) != -1 ||
                tmpName.IndexOf(".jpg", iLen - 4) != -1 ||
                tmpName.IndexOf(".jpeg", iLen - 5) != -1 ||
                tmpName.IndexOf(".gif", iLen - 4) != -1 ||
                tmpName.IndexOf(".tga", iLen - 4) != -1 ||
                tmpName.IndexOf(".png", iLen - 4) != -1 ||
                tmpName.IndexOf(".tif", iLen - 4) != -1 ||
                tmpName.IndexOf(".tiff", iLen - 5) != -1)
                return eSourceTypes.ImageFile;

            if (tmpName.IndexOf(".3ds", iLen - 4) != -1 ||
                tmpName.IndexOf(".wrl", iLen - 4) != -1)
                return eSourceTypes.ObjectFile;

            // A name ending in ".a" that is not yet on disk is accepted as FiccFile so that it can
            // be created. An existing one is accepted only when all five sibling files (.a, .p,
            // .s, .t, .x) exist; otherwise it is Unknown.
            if (tmpName.IndexOf(".a", iLen - 2) != -1)
                if (!File.Exists(sSourceName))
                    return eSourceTypes.FiccFile;
                else
                {
                    // Para ser consistente esto debe comprobarse aquí (para ficheros ya existentes en disco),
                    // y además en tiempo de Open(), ya que de lo contrario nos podemos encontrar con
                    // errores al comprobar la extensión, Ej: crear un AC5 en memoría para una consulta,
                    // si al crearlo está desmarcada la extensión .P antigua, resulta un error).
                    if (!File.Exists(Path.ChangeExtension(sSourceName, ".a")) ||
                        !File.Exists(Path.ChangeExtension(sSourceName, ".p")) ||
                        !File.Exists(Path.ChangeExtension(sSourceName, ".s")) ||
                        !File.Exists(Path.ChangeExtension(sSourceName, ".t")) ||
                        !File.Exists(Path.ChangeExtension(sSourceName, ".x")))
                        return eSourceTypes.Unknown;
                    else
                        return eSourceTypes.FiccFile;
                }

            if (tmpName.IndexOf("quadrictype=") != -1)
                return eSourceTypes.Quadric;

            if (tmpName.IndexOf(".node", iLen - 5) != -1 ||
                tmpName.IndexOf(".poly", iLen - 5) != -1 ||
                tmpName.IndexOf(".smesh", iLen - 6) != -1 ||
                tmpName.IndexOf(".stl", iLen - 4) != -1)
                return eSourceTypes.MeshFile;

            return eSourceTypes.Unknown;
        }
        /// <summary>
        /// Método que obtiene el código STC de las coordenadas (X,Y) del SR utilizadas 
        /// en un determinado fuente/fichero.
        /// Nota:
        /// Si el argumento es NULL el código STC se obtendrá del VARD u otra fuente interna,
        /// y de no obtenerse el valor será 0.
        /// Si el argumento existe el código STC de retorno siempre será 0, bien porque los
        /// formatos no codifican esta información, bien porque se desconoce la correlación.
        /// </summary>
        /// <param name="sSourceName">Dirección del fuente/fichero con los elemetos gráficos</param>
        /// <param name="sUseExtension">Extensión a utilizar en la obtención del ODOM</param>
        /// <returns>
        /// El STC del SRS
        /// </returns>
        public static int SpatialReferenceSystemOfSource(string sSourceName, string sUseExtension)
        {
            IGisRecordset oGisRecordset;
            string tmpName;

            // The extension override only chooses the reader; GetSRS still receives the original
            // name. For example, "map.xyz" with ".shp" is asked through cShpFileIO.
            tmpName = (sUseExtension != null && sUseExtension.Length > 0) ?
                Path.ChangeExtension(sSourceName, sUseExtension) : sSourceName;
            oGisRecordset = RcstOfSource(tmpName);
            // No reader means 0. Unsupported types throw inside RcstOfSource rather than yielding
            // 0.
            if (oGisRecordset == null)
                return 0;

            return oGisRecordset.GetSRS(sSourceName);
        }
        /// <summary>
        /// Método que obtiene el código STC de las coordenadas (X,Y) del SR utilizadas 
        /// en un determinado fuente/fichero.
        /// Nota:
        /// Si el argumento es NULL el código STC se obtendrá del VARD u otra fuente interna,
        /// y de no obtenerse el valor será 0.
        /// Si el argumento existe el código STC de retorno siempre será 0, bien porque los
        /// formatos no codifican esta información, bien porque se desconoce la correlación.
        /// </summary>
        /// <param name="sSourceName">Dirección del fuente/fichero con los elemetos gráficos</param>
        /// <returns>
        /// El STC del SRS
        /// </returns>
        public static int SpatialReferenceSystemOfSource(string sSourceName)
        {
            return SpatialReferenceSystemOfSource(sSourceName, null);
        }
        /// <summary>
        /// Método estático para calcular la unión (virtual) de estructuras 
        /// de tabla alfanumérica de dos recordsets (del mismo o distinto tipo).
        /// El IMemRecordset resultante contendrá la unión de campos distintos de ambas de tablas,
        /// de modo que el recordset original adquirirá los campos que le falten del 2º.
        /// </summary>
        /// <param name="oRecordset1">Recordset cuya estructura de base de datos será modificada.</param>
        /// <param name="oRecordset2">Recordset cuya estructura de base de datos se utilizará como fuente.</param>
        public static IGisRecordset ConcatRecordsetDef(IGisRecordset oRecordset1, IGisRecordset oRecordset2)
        {
            // If one side is null the other is returned unchanged, not as a new IMemRecordset;
            // both null give null.
            if (oRecordset1 == null)
                return oRecordset2;
            if (oRecordset2 == null)
                return oRecordset1;

            eShapeFileType eGrTyp1 = oRecordset1.GetShapeType();
            eShapeFileType eGrTyp2 = oRecordset2.GetShapeType();
            // Different shape types give MultiPatch, which is neither point, line nor polygon, so
            // the template falls to the mixed branch below.
            eShapeFileType eUniqueShapeType = (eGrTyp1 != eGrTyp2) ? eShapeFileType.MultiPatch : eGrTyp1;
            // The result has Z when either source has Z.
            bool bIs3Type = (Is3D(eGrTyp1) || Is3D(eGrTyp2));
            cFieldsDef oTableDef = cFieldsDef.ConcatTableDef(oRecordset1.GetTableDef(), oRecordset2.GetTableDef());
            cElements oTypeTst = new cElements();
            cElement oJointElement = cGisFileFactoryDlg.CreateElementDef(oTableDef, bIs3Type);

            if (IsPointType(eUniqueShapeType))
                oJointElement.Type = eGeometryTypes.Point;
            else if (IsLineType(eUniqueShapeType))
                oJointElement.Type = eGeometryTypes.Line;
            else if (IsPolygonType(eUniqueShapeType))
                oJointElement.Type = eGeometryTypes.Polygon;
            else
            {
                // For mixed types, a polygon template is added first, then a new line template is
                // created. The element added after the branch is the last one created.
                oJointElement.Type = eGeometryTypes.Polygon;
                oTypeTst.Add(oJointElement);
                oJointElement = cGisFileFactoryDlg.CreateElementDef(oTableDef, bIs3Type);
                oJointElement.Type = eGeometryTypes.Line;
                oTypeTst.Add(oJointElement);
            }
            oTypeTst.Add(oJointElement);

            // The in-memory recordset holds only these template elements, together with the
            // combined field definition.
            return new IMemRecordset(oTypeTst, false, oTableDef);
        }
        /// <summary>
        /// Método estático para crear un IMemRecordset vacío con la estructura
        /// de tabla alfanumérica y el tipo de geometría indicados.
        /// </summary>
        /// <param name="eGeometryType">Tipo de geometria del elemento que se debe crear.</param>
        /// <param name="oTableDef">Definición de la tabla que se debe crear para el tipo de geometria seleccionado.</param>
        public static IGisRecordset MakeRecordsetDef(eShapeFileType eGeometryType, cFieldsDef oTableDef)
        {
            // This builds the same templates as ConcatRecordsetDef, but for a single shape type
            // and a given field definition.
            bool bIs3Type = Is3D(eGeometryType);
            cElements oTypeTst = new cElements();
            cElement oJointElement = cGisFileFactoryDlg.CreateElementDef(oTableDef, bIs3Type);

            if (IsPointType(eGeometryType))
                oJointElement.Type = eGeometryTypes.Point;
            else if (IsLineType(eGeometryType))
                oJointElement.Type = eGeometryTypes.Line;
            else if (IsPolygonType(eGeometryType))
                oJointElement.Type = eGeometryTypes.Polygon;
            else
            {
                oJointElement.Type = eGeometryTypes.Polygon;
                oTypeTst.Add(oJointElement);
                oJointElement = cGisFileFactoryDlg.CreateElementDef(oTableDef, bIs3Type);
                oJointElement.Type = eGeometryTypes.Line;
                oTypeTst.Add(oJointElement);
            }
            oTypeTst.Add(oJointElement);

            return new IMemRecordset(oTypeTst, false, oTableDef);
        }
        /// <summary>
        /// Método estático para calcular el IGisRecordset procedente de un nombre dado.
        /// </summary>
        /// <param name="sSourceName">Dirección del fuente/fichero del recordset</param>
        /// <returns>
        /// El IGisRecordset asociado al nombre indicado
        /// </returns>
        public static IGisRecordset RcstOfSource(string sSourceName)
        {
            IGisRecordset igsRecordset = null;

            // Nuevo soporte del 2008 para un proveedor/driver Gis.
            if (IsKindOfSourceGisProvider(sSourceName))
            {
                string sProgramData;
                Hashtable oProgramArgs;
                // A provider string is tried first. When its assembly cannot be resolved, the name
                // falls through to the built-in types below.
                IGisRecordsetProvider igsrcsProvider = RcstOfSourceGisProvider(sSourceName, out sProgramData, out oProgramArgs);
                if (igsrcsProvider != null)
                {
                    igsRecordset = igsrcsProvider.CreateRecordset(sProgramData, oProgramArgs);
                    return igsRecordset;
                }
            }

            // Formatos base del sistema.
            switch (IGisRecordset.TypeOfSource(sSourceName))
            {
                // Types with no case here (Unknown, ImageFile, HeightFile, Terrain, GisDocument,
                // ObjectFile, Quadric, MeshFile) reach default and throw.
                case eSourceTypes.MdtsFile:
                    igsRecordset = new cMdtFileIO();
                    break;
                case eSourceTypes.ShapeFile:
                    igsRecordset = new cShpFileIO();
                    break;
                case eSourceTypes.DigiFile:
                    igsRecordset = new cDigiFileIO();
                    break;
                case eSourceTypes.DxfsFile:
                    // DXF is read by the DWG reader when its component is available, and by the
                    // DXF reader otherwise.
                    if (cDwgFileIO.CheckComponentHandler(true))
                        igsRecordset = new cDwgFileIO();
                    else
                        igsRecordset = new cDxfFileIO();
                    break;
                case eSourceTypes.DwgsFile:
                    // Without the DWG component nothing is created, and null is returned for this
                    // type.
                    if (cDwgFileIO.CheckComponentHandler(true))
                        igsRecordset = new cDwgFileIO();
                    break;
                case eSourceTypes.DgnsFile:
                    if (cDgnV8FileIO.DesignFileIsV8(sSourceName))
                        igsRecordset = new cDgnV8FileIO();
                    else
                        igsRecordset = new cDgnFileIO();
                    break;
                case eSourceTypes.WebFile:
                    igsRecordset = new cWebFileIO();
                    break;
                case eSourceTypes.DvssFile:
                    igsRecordset = new cDvsFileIO();
                    break;
                case eSourceTypes.PxyzFile:
                    igsRecordset = new cXyzFileIO();
                    break;
                case eSourceTypes.FiccFile:
                    igsRecordset = new cFICCFileIO();
                    break;
                case eSourceTypes.KmlsFile:
                    igsRecordset = cKmlFileIO_base.CreateInstance(sSourceName);
                    break;
                case eSourceTypes.GmdbFile:
                    // Backslashes become slashes first, so "Dataset\Table" also counts as a table
                    // inside a dataset. A slash in the extracted name selects cGvrsFileIO.
                    string sTableName = ExtractTableName(sSourceName.Replace('\\', '/'));
                    bool isTableOfDataset = (sTableName.IndexOf('/') != -1);
                    if (isTableOfDataset)
                        igsRecordset = new cGvrsFileIO();
                    else
                        igsRecordset = new cGmdbFileIO();
                    break;
                case eSourceTypes.GpntFile:
                    string sPointName = ExtractTableName(sSourceName.Replace('\\', '/'));
                    bool isPointOfDataset = (sPointName.IndexOf('/') != -1);
                    if (isPointOfDataset)
                        igsRecordset = new cGvrsFileIO();
                    else
                        igsRecordset = new cGpntFileIO();
                    break;
                case eSourceTypes.DbmsFile:
                    string sFeatureName = ExtractTableName(sSourceName.Replace('\\', '/'));
                    bool isFeatureOfDataset = (sFeatureName.IndexOf('/') != -1);
                    if (isFeatureOfDataset)
                        igsRecordset = new cGvrsFileIO();
                    else
                        igsRecordset = new cDbmsFileIO();
                    break;
                default:
                    throw new Exception(string.Format("IO de formato CAD/GIS para {0} no implementado todavía", sSourceName));
            }
            return igsRecordset;
        }
        /// <summary>
        /// Método que reemplaza la parte de sFeatureName contenida en sSourceName.
        /// Además de servir para redefinir la fuente (con distintos tipos en el dataset),
        /// mantiene la integridad de las conexiones con el conjunto (Ej: connectionstring y database).
        /// </summary>
        public static string ReplaceTableName(string sSourceName, string sFeatureName)
        {
            string tmpName = sSourceName.ToLower();
            int iPos = -1, iRight = -1;

            if ((iPos = tmpName.IndexOf("dbmsfeature=")) != -1 ||
                (iPos = tmpName.IndexOf("gmdbfeature=")) != -1 ||
                (iPos = tmpName.IndexOf("gpntfeature=")) != -1 ||
                (iPos = tmpName.IndexOf("featurename=")) != -1)
            {
                // The value ends at the next ';'. When no ';' follows, iRight stays -1 and
                // everything after the key is replaced.
                iRight = tmpName.IndexOf(';', iPos);
                // All four keys are twelve characters long, so adding the length of "featurename="
                // steps past whichever key matched.
                iPos += "featurename=".Length;
            }
            else if ((iPos = tmpName.LastIndexOf('/')) != -1 ||
                     (iPos = tmpName.LastIndexOf('\\')) != -1)
            {
                int iRightT;
                // With a path, the replaced part runs from just after the last separator to the
                // last '.' after it. For example, "C:\data\roads.shp" with "rivers" gives
                // "C:\data\rivers.shp". Without a '.' after the separator, everything after it is
                // replaced.
                iRight = iRightT = tmpName.IndexOf('.', iPos);
                while (iRightT != -1)
                {
                    iRight = iRightT;
                    iRightT = tmpName.IndexOf('.', iRightT + 1);
                }
                iPos++;
            }
            else if ((iPos = tmpName.LastIndexOf('.')) != -1)
                iRight = -1;

            if (iPos != -1 && iRight != -1)
                return sSourceName.Substring(0, iPos) + sFeatureName + sSourceName.Substring(iRight);
            else if (iPos != -1)
                return (sSourceName.Substring(0, iPos) + sFeatureName);
            return sSourceName;
        }
        /// <summary>
        /// Método que extrae el nombre del recordset asociado a una dirección (path) de fichero.
        /// En el caso de multi-fichero separados por punto(.) como ocurre con las tablas de un
        /// Geodatabase se obtendrá la última pareja de nombre.TEXTO como tal.
        /// </summary>
        public static string ExtractTableName(string sSourceName)
        {
            string sLower = sSourceName.ToLower();
            if (sLower.IndexOf("dbmsfeature=") != -1 ||
                sLower.IndexOf("gmdbfeature=") != -1 ||
                sLower.IndexOf("gpntfeature=") != -1 ||
                sLower.IndexOf("featurename=") != -1)
            {
                // The split runs on the original string, so the returned value keeps its case even
                // though the keys were matched in lower case.
                string[] arSplits = sSourceName.Split(new char[] { ';' });
                for (int i = 0, iIALen = arSplits.GetLength(0); i < iIALen; i++)
                {
                    string[] arSplit;
                    // Pairs that do not split into exactly two parts are skipped, so a value
                    // containing '=' is never returned.
                    if ((arSplit = arSplits[i].Split(new char[] {'='})).GetLength(0) != 2)
                        continue;
                    if (string.Compare(arSplit[0], "DbmsFeature", true) == 0 ||
                        string.Compare(arSplit[0], "GmdbFeature", true) == 0 ||
                        string.Compare(arSplit[0], "GpntFeature", true) == 0 ||
                        string.Compare(arSplit[0], "FeatureName", true) == 0)
                        return arSplit[1];
                }
                // When a key is present but no well-formed pair is found, the result is an empty
                // string, not the file name.
                return string.Empty;
            }
            // For plain paths the name is the file name without its extension, e.g.
            // "C:\data\roads.shp" gives "roads".
            return Path.GetFileNameWithoutExtension(sSourceName);
        }
        /// <summary>
        /// Método que extrae las propiedades de conexión con la BD a partir de una dirección.
        /// </summary>
        internal static void ExtractDatabaseItems(string sSourceName, ref string sDbmsConnection, ref string sDbmsDatabase, ref string sDbmsFeature)
        {
            // Outputs are assigned only when their keys appear, and sDbmsConnection is appended
            // to, so any value passed in stays as a prefix.
            string[] arSplits = sSourceName.Split(new char[] { ';' });
            for (int i = 0, iLen = arSplits.GetLength(0); i < iLen; i++)
            {
                string[] arSplit;
                if ((arSplit = arSplits[i].Split(new char[] { '=' })).GetLength(0) != 2)
                    continue;
                if (string.Compare(arSplit[0], "DbmsFeature", true) == 0 ||
                    string.Compare(arSplit[0], "GmdbFeature", true) == 0 ||
                    string.Compare(arSplit[0], "GpntFeature", true) == 0 ||
                    string.Compare(arSplit[0], "FeatureName", true) == 0)
                    sDbmsFeature = arSplit[1];
                else
                {
                    // "Data Source" goes to sDbmsDatabase and is also kept in the connection,
                    // since only KeyField and FieldX/Y/Z skip the append. For example, "Data
                    // Source=a.mdb;DbmsFeature=T;FieldX=X" gives connection "Data Source=a.mdb;",
                    // database "a.mdb" and feature "T".
                    if (string.Compare(arSplit[0], "Data Source", true) == 0)
                        sDbmsDatabase = arSplit[1];
                    else if (string.Compare(arSplit[0], "KeyField", true) == 0 ||
                            string.Compare(arSplit[0], "FieldX", true) == 0 ||
                            string.Compare(arSplit[0], "FieldY", true) == 0 ||
                            string.Compare(arSplit[0], "FieldZ", true) == 0)
                        continue;
                    sDbmsConnection += arSplits[i] + ";";
                }
            }
        }
        /// <summary>
        /// Método que indica si un tipo de recordset puede obtener un siguiente nombre de 
        /// fichero de indice como apoyo al funcionamiento del recordset.
        /// </summary>
        public static bool CanGetIndexFileName(eSourceTypes eSourceType)
        {
            // This list matches IsKindOfSourceFile. IsKindOfSourceFeature answers with this list,
            // so editing it changes both results.
            switch (eSourceType)
            {
                case eSourceTypes.ShapeFile:
                case eSourceTypes.DigiFile:
                case eSourceTypes.DgnsFile:
                case eSourceTypes.DxfsFile:
                case eSourceTypes.MdtsFile:
                case eSourceTypes.DvssFile:
                case eSourceTypes.PxyzFile:
                case eSourceTypes.DwgsFile:
                case eSourceTypes.FiccFile:
                case eSourceTypes.KmlsFile:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método que indica si un formato puede obtener un siguiente nombre de 
        /// fichero de indice como apoyo al funcionamiento del recordset.
        /// </summary>
        public static bool CanGetIndexFileName(string sSourceName)
        {
            return CanGetIndexFileName(TypeOfSource(sSourceName));
        }
        /// <summary>
        /// Método que indica si un tipo de recordset pertenece a un formato basado en
        /// elementos indenpendientes ('Feature' property base class).
        /// </summary>
        public static bool IsKindOfSourceFeature(eSourceTypes eSourceType)
        {
            // Cuestión de coincidencias.
            return CanGetIndexFileName(eSourceType);
        }
        /// <summary>
        /// Método que indica si un recordset pertenece a un formato basado en
        /// elementos indenpendientes ('Feature' property base class).
        /// </summary>
        public static bool IsKindOfSourceFeature(string sSourceName)
        {
            return IsKindOfSourceFeature(TypeOfSource(sSourceName));
        }
        /// <summary>
        /// Método que indica si un tipo de recordset pertenece a un formato basado en
        /// ficheros físicos (File property base class).
        /// </summary>
        public static bool IsKindOfSourceFile(eSourceTypes eSourceType)
        {
            switch (eSourceType)
            {
                case eSourceTypes.ShapeFile:
                case eSourceTypes.DigiFile:
                case eSourceTypes.DgnsFile:
                case eSourceTypes.DxfsFile:
                case eSourceTypes.MdtsFile:
                case eSourceTypes.DvssFile:
                case eSourceTypes.PxyzFile:
                case eSourceTypes.DwgsFile:
                case eSourceTypes.FiccFile:
                case eSourceTypes.KmlsFile:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método que indica si un recordset pertenece a un formato basado en
        /// ficheros físicos (File property base class).
        /// </summary>
        /// <param name="sSourceName">Nombre/direccion física del fichero </param>
        public static bool IsKindOfSourceFile(string sSourceName)
        {
            return IsKindOfSourceFile(TypeOfSource(sSourceName));
        }
        /// <summary>
        /// Método para renombrar el nombre base de los ficheros de datos propios de
        /// un recordset.
        /// </summary>
        /// <param name="sOldSourceName">Nombre/dirección actual del fuente.</param>
        /// <param name="sNewSourceName">Nuevo nombre/dirección del fuente.</param>
        /// <returns>
        /// True si ha sido cambiado satisfactoriamente o False en caso contrario.
        /// </returns>
        public static bool RenameSource(string sOldSourceName, string sNewSourceName)
        {
            // Renombramos todos los ficheros asociados, empezando
            // por los ficheros de índice.
            string IndexName = GetIndexFileName(sOldSourceName);
            // The index is moved first, and a failure there is ignored so that the data files are
            // still renamed.
            string tmpName = GetIndexFileName(sNewSourceName);
            try
            {
                if (File.Exists(IndexName))
                    File.Move(IndexName, tmpName);
            }
            catch
            {
                // Ignoramos las excepciones que puedan saltar.
            }

            try
            {
                // File.Move throws when the target already exists. The exception is caught and
                // false is returned, and files already moved keep their new names.
                switch (TypeOfSource(sOldSourceName))
                {
                    case eSourceTypes.ShapeFile:
                        // Directo.
                        IndexName = Path.ChangeExtension(sOldSourceName, ".shp");
                        // The .shp and every companion are moved only when present, so true is
                        // returned even if none existed.
                        tmpName = Path.ChangeExtension(sNewSourceName, ".shp");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        // No obligatorios.
                        IndexName = Path.ChangeExtension(sOldSourceName, ".sbn");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".sbn");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".sbx");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".sbx");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".shx");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".shx");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".dbf");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".dbf");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".dbt");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".dbt");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".cdx");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".cdx");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".sbe");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".sbe");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        IndexName = Path.ChangeExtension(sOldSourceName, ".prj");
                        tmpName = Path.ChangeExtension(sNewSourceName, ".prj");
                        if (File.Exists(IndexName))
                            File.Move(IndexName, tmpName);
                        return true;
                    case eSourceTypes.DigiFile:
                    case eSourceTypes.DgnsFile:
                    case eSourceTypes.DxfsFile:
                    case eSourceTypes.MdtsFile:
                    case eSourceTypes.PxyzFile:
                    case eSourceTypes.DwgsFile:
                    case eSourceTypes.FiccFile:
                    case eSourceTypes.KmlsFile:
                    case eSourceTypes.ImageFile:
                    case eSourceTypes.HeightFile:
                        // Single-file types are renamed as one file. Types without a case here
                        // return false.
                        if (File.Exists(sOldSourceName))
                            File.Move(sOldSourceName, sNewSourceName);
                        return true;
                    default:
                        return false;
                }
            }
            catch
            {
                // Ignoramos las excepciones que puedan saltar.
                return false;
            }
        }
        /// <summary>
        /// Método para borrar el nombre base de los ficheros de datos propios de
        /// un recordset.
        /// </summary>
        /// <param name="sSourceName">Nombre/dirección físico del fuente.</param>
        /// <returns>
        /// True si ha sido eliminado satisfactoriamente o False en caso contrario.
        /// </returns>
        public static bool DeleteSource(string sSourceName)
        {
            // Borramos todos los ficheros asociados, empezando
            // por los ficheros de índice.
            string IndexName = GetIndexFileName(sSourceName);
            try
            {
                if (File.Exists(IndexName))
                    File.Delete(IndexName);
            }
            catch
            {
                // Ignoramos las excepciones que puedan saltar.
            }

            try
            {
                switch (TypeOfSource(sSourceName))
                {
                    case eSourceTypes.ShapeFile:
                        // Directo.
                        IndexName = Path.ChangeExtension(sSourceName, ".shp");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        // No obligatorios.
                        IndexName = Path.ChangeExtension(sSourceName, ".sbn");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".sbx");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".shx");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".dbf");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".dbt");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".cdx");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".sbe");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        IndexName = Path.ChangeExtension(sSourceName, ".prj");
                        if (File.Exists(IndexName))
                            File.Delete(IndexName);
                        return true;
                    case eSourceTypes.DigiFile:
                    case eSourceTypes.MdtsFile:
                    case eSourceTypes.PxyzFile:
                    case eSourceTypes.FiccFile:
                    case eSourceTypes.KmlsFile:
                    case eSourceTypes.ImageFile:
                    case eSourceTypes.HeightFile:
                        if (File.Exists(sSourceName))
                            File.Delete(sSourceName);
                        // True is returned even when the file was not there.
                        return true;
                    case eSourceTypes.DgnsFile:
                    case eSourceTypes.DxfsFile:
                    case eSourceTypes.DwgsFile:
                        string sExtension;
                        if (File.Exists(sSourceName))
                            File.Delete(sSourceName);
                        else
                        {
                            sExtension = Path.GetExtension(sSourceName);
                            // When the exact name is missing, the extension is cut to four
                            // characters, e.g. "plan.dxfv2000" becomes "plan.dxf".
                            IndexName = Path.ChangeExtension(sSourceName, sExtension.Substring(0, 4));
                            if (File.Exists(IndexName))
                                File.Delete(IndexName);
                        }
                        return true;
                    default:
                        return false;
                }
            }
            catch
            {
                // Ignoramos las excepciones que puedan saltar.
                return false;
            }
        }
        /// <summary>
        /// Método para obtener el nombre de los ficheros de datos internos utilizados
        /// por un recordset para optimizar sus operaciones de lectura/escritura.
        /// </summary>
        public static string GetIndexFileName(string sSourceName)
        {
            // Si ya estamos ante un fichero de índice, directos.
            if (string.Compare(Path.GetExtension(sSourceName), ".tl3x", true) == 0)
                return sSourceName;
            // Si es un tipo de file que no acabará habilitando access-help.
            if (!CanGetIndexFileName(sSourceName))
                return string.Empty;
            
            // Only the file types accepted by CanGetIndexFileName get this far. A name that is
            // already an index is returned as is, and other types got an empty string.
            string tmpName;
            eSourceTypes eSrcType = TypeOfSource(sSourceName);

            // Añadido para acelerar en el GUI geometrías multi-fichero separados por punto(.).
            switch (eSrcType)
            {
                case eSourceTypes.DbmsFile:
                    return cDbmsFileIO.GetIndexFileName(sSourceName);
                case eSourceTypes.GmdbFile:
                    return cGmdbFileIO.GetIndexFileName(sSourceName);
                case eSourceTypes.GpntFile:
                    return cGpntFileIO.GetIndexFileName(sSourceName);
            }

            // Any index beside the source with its extension replaced (e.g. "roads.tl3x") is
            // removed, ignoring failures. The name returned is the source with ".tl3x" appended
            // ("roads.shp.tl3x"), the form ReadQuadTreeHeader opens.
            tmpName = Path.ChangeExtension(sSourceName, ".tl3x");
            try
            {
                if (File.Exists(tmpName))
                    File.Delete(tmpName);
            }
            catch
            {
                // Ignoramos las excepciones, ya que no se suele actualizar
                // el índice después de haber sido creado.
            }

            return (sSourceName + ".tl3x");
        }
        /// <summary>
        /// Método para obtener cobertura/índice desde un fichero '.tl3x'.
        /// </summary>
        /// <param name="sSourceName">Nombre/dirección física del fuente.</param>
        /// <param name="pExtent">cExtent de destino que recibirá la cobertura/índice.</param>
        /// <param name="pRecordCount">
        /// Variable que recibirá el número registros/elementos del fichero.
        /// </param>
        /// <param name="ppFposArray">
        /// Array de números indicativos de la posición de lectura de cada
        /// registro/elemento (IPOS).
        /// </param>
        /// <returns>
        /// True si el acceso al disco ha ido bien o False en caso contrario.
        /// </returns>
        public static bool ReadQuadTreeHeader(string sSourceName, ref cExtent pExtent, ref int pRecordCount, ref int[] ppFposArray)
        {
            // Este método sólo devolverá datos para ficheros físicos con capacidad de quadtree.
            if (!CanGetIndexFileName(sSourceName))
                return false;

            // The index name is appended to the full source name, e.g. "roads.shp" gives
            // "roads.shp.tl3x".
            string IndexName = (sSourceName + ".tl3x");
            if (File.Exists(IndexName))
            {
                // Accedemos al fichero.
                try
                {
                    FileStream oFstream = new FileStream(IndexName, FileMode.Open, FileAccess.Read);
                    BinaryReader oFreader = new BinaryReader(oFstream);

                    double xLow = 0F, yLow = 0F, zLow = 0F,
                           xHig = 0F, yHig = 0F, zHig = 0F;
                    int iRecordCount, iPos;

                    // For file-backed sources, an index older than its source is rejected. False
                    // is returned before any output is assigned.
                    if (IsKindOfSourceFile(sSourceName))
                    {
                        DateTime dtIdx = File.GetLastWriteTime(IndexName);
                        DateTime dtGeo = File.GetLastWriteTime(sSourceName);
                        if (dtIdx < dtGeo)
                        {
                            oFreader.Close();
                            oFstream.Close();
                            oFreader = null;
                            oFstream = null;
                            return false;
                        }
                    }

                    // Leemos la cabecera.
                    iRecordCount = oFreader.ReadInt32();
                    // Header layout as read: an int record count, one skipped int, an int offset
                    // of the position array, and five more skipped ints, 32 bytes in all.
                    oFreader.ReadInt32();
                    iPos = oFreader.ReadInt32();
                    oFreader.ReadInt32();
                    oFreader.ReadInt32();
                    oFreader.ReadInt32();
                    oFreader.ReadInt32();
                    oFreader.ReadInt32();

                    // Six doubles (48 bytes) are skipped, so the extent starts at byte 80.
                    oFreader.ReadDouble();
                    oFreader.ReadDouble();
                    oFreader.ReadDouble();
                    oFreader.ReadDouble();
                    oFreader.ReadDouble();
                    oFreader.ReadDouble();

                    // The extent is stored per axis as low then high (x, y, then z), not all lows
                    // first, so these reads must keep this order. It ends at byte 128.
                    xLow = oFreader.ReadDouble();
                    xHig = oFreader.ReadDouble();
                    yLow = oFreader.ReadDouble();
                    yHig = oFreader.ReadDouble();
                    zLow = oFreader.ReadDouble();
                    zHig = oFreader.ReadDouble();

                    // Asignamos los datos a la cobertura de salida.
                    if (pExtent != null)
                    {
                        pExtent.xLow = xLow;
                        pExtent.yLow = yLow;
                        pExtent.zLow = zLow;
                        pExtent.xHigh = xHig;
                        pExtent.yHigh = yHig;
                        pExtent.zHigh = zHig;
                    }

                    // Asignamos el número de registros/elementos.
                    pRecordCount = iRecordCount;

                    // Leemos, si la hay, el array y lo guardamos en el que nos pasan
                    // por argumento.
                    if (iPos > 0 && iRecordCount > 0)
                    {
                        // The position array is read only when both the offset and the count are
                        // positive; otherwise ppFposArray keeps whatever the caller passed in. It
                        // holds one int per record, so 1000 records read 4000 bytes from the
                        // offset.
                        ppFposArray = new int[iRecordCount];
                        oFstream.Seek(iPos, SeekOrigin.Begin);
                        int iMemSize = iRecordCount * sizeof(int);
                        ReadBufferedBytes(oFreader, iMemSize, ppFposArray);
                    }

                    oFreader.Close();
                    oFstream.Close();
                    oFreader = null;
                    oFstream = null;
                    return true;
                }
                catch (Exception oEx)
                {
                    // Any read error ends in false. Outputs assigned before the failure keep their
                    // new values.
                    string ss = oEx.Message;
                }
            }
            return false;
        }

        /// <summary>
        /// Método para obtener el código STC de las coordenadas (X,Y) del SR utilizadas 
        /// en un determinado recordset.
        /// Nota:
        /// Los formatos que no disponen este tipo de datos devolverán 0.
        /// </summary>
        /// <returns>
        /// El STC del SRS
        /// </returns>
        public virtual int GetSRS(string sSourceName)
        {
            return 0;
        }
        /// <summary>
        /// Método que proporciona la precisión en las coordenadas del recordset
        /// dada en "unidades por metro".
        /// </summary>
        public virtual double GetCoordinatesPrecision()
        {
            // This is the base default for formats that report no coordinate precision.
            return double.MaxValue;
        }
        /// <summary>
        /// Método que proporciona el nombre de el campo de geometrías de un recordset.
        /// </summary>
        public virtual string GetFieldShape()
        {
            return "shape";
        }
        /// <summary>
        /// Método que proporciona el número de campos de un recordset.
        /// </summary>
        public virtual int GetFieldCount()
        {
            return m_oFields.Count;
        }
        /// <summary>
        /// Método que proporciona el indice de un campo dado su nombre.
        /// </summary>
        public virtual int GetFieldIndex(string FieldName)
        {
            return m_oFields.Index(FieldName);
        }
        /// <summary>
        /// Método que proporciona el tipo de un campo dado su indice.
        /// </summary>
        public virtual ePropertyTypes GetFieldType(int index)
        {
            return m_oFields[index].Type;
        }
        /// <summary>
        /// Método que proporciona una cFieldDef de un campo dado su indice.
        /// </summary>
        public virtual cFieldDef GetFieldInfo(int index)
        {
            return m_oFields[index];
        }
        /// <summary>
        /// Método que proporciona el valor de un campo dado su nombre.
        /// </summary>
        public virtual object GetFieldValue(string name)
        {
            return GetFieldValue(GetFieldIndex(name));
        }
        /// <summary>
        /// Método que proporciona el valor bool de un campo dado su indice.
        /// </summary>
        public virtual bool GetFieldValueBLN(int index)
        {
            // Convert turns a null value into false, 0 or an empty string, while DBNull throws for
            // the bool and numeric versions.
            return Convert.ToBoolean(GetFieldValue(index));
        }
        /// <summary>
        /// Método que proporciona el valor int de un campo dado su indice.
        /// </summary>
        public virtual int GetFieldValueINT(int index)
        {
            return Convert.ToInt32(GetFieldValue(index));
        }
        /// <summary>
        /// Método que proporciona el valor float de un campo dado su indice.
        /// </summary>
        public virtual double GetFieldValueDBL(int index)
        {
            return Convert.ToDouble(GetFieldValue(index));
        }
        /// <summary>
        /// Método que proporciona el valor string de un campo dado su indice.
        /// </summary>
        public virtual string GetFieldValueSTR(int index)
        {
            return Convert.ToString(GetFieldValue(index));
        }
        /// <summary>
        /// Método que proporciona el valor bool de un campo dado su nombre.
        /// </summary>
        public virtual bool GetFieldValueBLN(string name)
        {
            return Convert.ToBoolean(GetFieldValue(GetFieldIndex(name)));
        }
        /// <summary>
        /// Método que proporciona el valor int de un campo dado su nombre.
        /// </summary>
        public virtual int GetFieldValueINT(string name)
        {
            return Convert.ToInt32(GetFieldValue(GetFieldIndex(name)));
        }
        /// <summary>
        /// Método que proporciona el valor float de un campo dado su nombre.
        /// </summary>
        public virtual double GetFieldValueDBL(string name)
        {
            return Convert.ToDouble(GetFieldValue(GetFieldIndex(name)));
        }
        /// <summary>
        /// Método que proporciona el valor string de un campo dado su nombre.
        /// </summary>
        public virtual string GetFieldValueSTR(string name)
        {
            return Convert.ToString(GetFieldValue(GetFieldIndex(name)));
        }
        /// <summary>
        /// Método que proporciona la posición actual del recordset.
        /// </summary>
        public virtual int GetCurrentIpos()
        {
            return m_iRecordIndex;
        }
        /// <summary>
        /// Método para colocarse en el 1º elemento del recordset.
        /// </summary>
        public virtual void MoveFirst()
        {
            if (m_iRecordCount > 0)
                MoveTo(0);
        }
        /// <summary>
        /// Método para colocarse en el siguiente elemento del recordset.
        /// </summary>
        public virtual void MoveNext()
        {
            // Para el motor/recordset el total de elementos 
            // sólo avanza hasta el último registro, pues el recordcount
            // de ACWIN, ARCVIEW..., sólo cuenta elementos no borrados.
            if (m_iRecordIndex < m_iRecordCount - 1)
                MoveTo(m_iRecordIndex + 1);
            else
                m_iRecordIndex++;
        }
        /// <summary>
        /// Método para colocarse en el elemento anterior del recordset.
        /// </summary>
        public virtual void MovePrevious()
        {
            // Before the first record the index keeps decreasing without calling MoveTo, which
            // makes IsBOF true.
            if (m_iRecordIndex > 0 && m_iRecordCount > 0)
                MoveTo(m_iRecordIndex - 1);
            else
                m_iRecordIndex--;
        }
        /// <summary>
        /// Método para colocarse en el último elemento del recordset.
        /// </summary>
        public virtual void MoveLast()
        {
            if (m_iRecordCount > 0)
                MoveTo(m_iRecordCount - 1);
        }
        /// <summary>
        /// Método que indica si se ha alcanzado el final del fichero.
        /// </summary>
        public virtual bool IsEOF()
        {
            // An empty recordset is both EOF and BOF, whatever the index.
            return (m_iRecordCount == 0 || m_iRecordIndex > m_iRecordCount - 1) ? true : false;
        }
        /// <summary>
        /// Método que indica si se ha alcanzado el inicio del fichero.
        /// </summary>
        public virtual bool IsBOF()
        {
            return (m_iRecordCount == 0 || m_iRecordIndex < 0) ? true : false;
        }
        public virtual bool CanResolveQuerySQLs()
        {
            return false;
        }
        public virtual IDataReader ResolveQuerySQL(string sSQLdef, DataTable oLkTableDef, ref bool bNeedFixPageCode, out IDbConnection pDbConnection)
        {
            pDbConnection = null;
            return null;
        }
        /// <summary>
        /// Método que proporciona un ArrayList con los valores distintos de un campo dado
        /// en la tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        /// <param name="sSQLFilter">Filtro SQL tipo Access</param>
        /// <param name="oGeoLkInfo">Información de fuente relacionada</param>
        public virtual ArrayList GetDistinctFieldValues(string sFieldName, string sSQLFilter, cRelGeoDBInfo oGeoLkInfo)
        {
            ArrayList pDistValues = null;
            if (sFieldName != null && sFieldName.ToLower() == "shape")
            {
                pDistValues = new ArrayList();
                eShapeFileType eShapeType = GetShapeType();
                if (IGisRecordset.IsPointType(eShapeType))
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Point));
                else if (IGisRecordset.IsLineType(eShapeType))
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Line));
                else if (IGisRecordset.IsPolygonType(eShapeType))
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Polygon));
                else
                {
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Point, eGeometryStates.Cell));
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Point));
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Line));
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Polygon));
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Point, eGeometryStates.Circle));
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Point, eGeometryStates.Arc));
                    pDistValues.Add(cElement.TypeToID(eGeometryTypes.Point, eGeometryStates.Text));
                }
                return pDistValues;
            }

            // A name like "§(expr)" is an expression. The "§(" prefix and the last character are
            // cut, so "§(A+B)" gives "A+B". A parse error is shown in a message box and an empty
            // list is returned.
            if (sFieldName != null && sFieldName.Length > 2 && sFieldName[0] == '§' && sFieldName[1] == '(')
            {
                GeoSQLHandler oHandlerX = null;
                try
                {
                    oHandlerX = GeoSQLHandler.ResolveExpression(sFieldName.Substring(2, sFieldName.Length - 3));
                }
                catch (Exception e)
                {
                    MessageBox.Show("KeyField:" + Environment.NewLine + e.Message, "ERROR",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                if (oHandlerX == null)
                    return new ArrayList();

                Hashtable htMap = new Hashtable(64);
                // The current position is saved and restored at the end, because the scan moves
                // the cursor through every record.
                int iRecCnt = GetCurrentIpos();

                cElement oElement = new cElement();
                // Only normal-type properties are filled for each record; the others keep the
                // values from the table definition.
                oElement.pProperties = GetTableDef().ToProperties();
                MoveFirst();
                while (!IsEOF())
                {
                    foreach (cProperty oProp in oElement.pProperties)
                        if (cFieldDef.IsNormalType(oProp.Type))
                            oProp.Value = GetFieldValue(oProp.Name);
                    object pTestValue = cGisFile.ResolveExpr(oHandlerX, oElement);
                    // Null and DBNull results are dropped. Duplicates are removed through the
                    // Hashtable, so the returned order follows its key enumeration, not record
                    // order.
                    if (pTestValue != null &&
                        pTestValue.GetType() != typeof(DBNull) && !htMap.ContainsKey(pTestValue))
                        htMap.Add(pTestValue, 0);
                    MoveNext();
                }
                pDistValues = new ArrayList(htMap.Count);
                for (IEnumerator itr = htMap.Keys.GetEnumerator(); itr.MoveNext(); )
                    pDistValues.Add(itr.Current);
                MoveTo(iRecCnt);
                oHandlerX = null;
            }
            else if (CanResolveQuerySQLs())
            {
                pDistValues = new ArrayList(256);

                IDbConnection pDbConnection = null;
                IDataReader pDataReader = null;
                bool bFxPageReq = false;

                //-- Proviene de GeoDB?
                DataTable pLkDataTable = (oGeoLkInfo != null) ? oGeoLkInfo.GetLkDataTableDef(GetTableName()) : null;
                cFieldsDef pLkDef = new cFieldsDef(GetTableDef());
                if (pLkDataTable != null)
                    pLkDef.AddRange(oGeoLkInfo.GetTableDef());

                cFieldDef pLkFdDef = pLkDef[sFieldName];
                // An unknown field returns an empty list here, while the scan path below throws.
                if (pLkFdDef == null)
                    return pDistValues;

                // Si existe un filtro SQL se debe aplicar.
                if (sSQLFilter != null && sSQLFilter.Length > 0)
                {
                    string sSqlField = sFieldName;
                    // When the requested field is the link field, it is qualified with the linked
                    // table, e.g. "[Parcels].[Code]".
                    if (oGeoLkInfo != null && string.Compare(sFieldName, oGeoLkInfo.FieldName, true) == 0)
                        sSqlField = "[" + oGeoLkInfo.TableName + "].[" + sFieldName + "]";
                    // A filter starting with "where " is used verbatim. Any other filter is the
                    // tail of a comparison on the field; for example, "> 5" on Code gives "WHERE
                    // (Code > 5) ORDER BY Code".
                    pDataReader = (sSQLFilter.Length > 5 && sSQLFilter.ToLower().Substring(0, 6) == "where ") ?
                        ResolveQuerySQL(string.Format("SELECT DISTINCT {0} FROM [{1}] {2};", sSqlField, GetTableName(), sSQLFilter), pLkDataTable, ref bFxPageReq, out pDbConnection) :
                        ResolveQuerySQL(string.Format("SELECT DISTINCT {0} FROM [{1}] WHERE ({2} {3}) ORDER BY {4};", sSqlField, GetTableName(), sSqlField, sSQLFilter, sSqlField), pLkDataTable, ref bFxPageReq, out pDbConnection);
                }
                else
                {
                    // Without a filter, a field from the linked database is queried there directly
                    // when that database can resolve SQL; otherwise the query goes through this
                    // recordset.
                    pDataReader = (!pLkFdDef.IsGeoDB || oGeoLkInfo == null || !oGeoLkInfo.CanResolveLkSQLs()) ?
                        ResolveQuerySQL(string.Format("SELECT DISTINCT {0} FROM [{1}] ORDER BY {2};", sFieldName, GetTableName(), sFieldName), null, ref bFxPageReq, out pDbConnection) :
                        AdoHelper.OpenRecordset(oGeoLkInfo.LkDatabase,
                            string.Format("SELECT DISTINCT {0} FROM [{1}] ORDER BY {2};", sFieldName, oGeoLkInfo.TableName, sFieldName), out pDbConnection);
                }

                // Obtenemos los datos propiamente dichos.
                if (pLkFdDef.IsStringType())
                {
                    while (pDataReader.Read())
                    {
                        try
                        {
                            object value = pDataReader.GetValue(0);
                            if (value == null)
                                continue;
                            // For string fields DBNull becomes an empty-string entry, whereas
                            // numeric fields drop DBNull. Values are trimmed and passed through
                            // page-code conversion when they come through a linked table or the
                            // provider asks for it.
                            if (value is DBNull)
                                pDistValues.Add(string.Empty);
                            else if (pLkDataTable != null || bFxPageReq)
                                pDistValues.Add(ClassHelper.FixPageCode(value.ToString().Trim()));
                            else
                                pDistValues.Add(value.ToString().Trim());
                        }
                        catch
                        {
                            // Ignoramos cualquier excepcion.
                        }
                    }
                }
                else
                    while (pDataReader.Read())
                    {
                        try
                        {
                            // A value that fails conversion is skipped and the remaining rows are
                            // still read.
                            object value = pDataReader.GetValue(0);
                            if (value != null && !(value is DBNull))
                                pDistValues.Add(cFieldDef.ToPropertyValue(pLkFdDef.Type, value));
                        }
                        catch
                        {
                            // Ignoramos cualquier excepcion.
                        }
                    }

                AdoHelper.DisposeConnection(pDbConnection, pDataReader);
            }
            else if (sSQLFilter == null || sSQLFilter.Length <= 0)
            {
                // A field missing from the table throws before any record is visited.
                int iFdIndex = GetTableDef().IndexOf(sFieldName);
                if (iFdIndex < 0)
                    throw new Exception("Atributo no existente en la tabla alfanumérica");

                Hashtable htMap = new Hashtable(64);
                int iRecCnt = GetCurrentIpos();
                MoveFirst();
                while (!IsEOF())
                {
                    object pTestValue = GetFieldValue(iFdIndex);
                    if (pTestValue != null &&
                        pTestValue.GetType() != typeof(DBNull) && !htMap.ContainsKey(pTestValue))
                        htMap.Add(pTestValue, 0);
                    MoveNext();
                }
                pDistValues = new ArrayList(htMap.Count);
                for (IEnumerator itr = htMap.Keys.GetEnumerator(); itr.MoveNext(); )
                    pDistValues.Add(itr.Current);
                MoveTo(iRecCnt);
            }
            else
            {
                // Eliminamos 'where'.
                if (sSQLFilter.Length > 5 && sSQLFilter.ToLower().Substring(0, 6) == "where ")
                    sSQLFilter = sSQLFilter.Substring(6);

                // Obtenemos los datos filtrados por SQL.
                cElements oElementList = GeoSQLFilter.EvalSQL(sSQLFilter, this, oGeoLkInfo);
                // The "where " prefix was stripped because EvalSQL takes only the condition. The
                // property index is taken from the first element and assumed valid for all, and
                // elements without properties are skipped.
                if (oElementList != null && oElementList.Count > 0)
                {
                    // Necesitamos revisar registros.
                    int iPpIndex = oElementList[0].IndexOfProperty(sFieldName);
                    if (iPpIndex < 0)
                        throw new Exception("Atributo no existente en la tabla alfanumérica");
                    Hashtable htMap = new Hashtable();
                    for (int i = 0, iLen = oElementList.Count; i < iLen; i++)
                    {
                        if (oElementList[i].pProperties == null)
                            continue;
                        object pTestValue = oElementList[i].pProperties[iPpIndex].Value;
                        // Only null is excluded here; DBNull values are collected like any other
                        // value.
                        if (pTestValue != null && !htMap.ContainsKey(pTestValue))
                            htMap.Add(pTestValue, 0);
                    }
                    pDistValues = new ArrayList(htMap.Count);
                    for (IEnumerator itr = htMap.Keys.GetEnumerator(); itr.MoveNext(); )
                        pDistValues.Add(itr.Current);
                }
            }

            // Every path returns a list, never null.
            if (pDistValues == null)
                return new ArrayList();
            return pDistValues;
        }
        /// <summary>
        /// Método que proporciona un ArrayList con los valores distintos de un campo dado
        /// en la tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        /// <param name="oGeoLkInfo">CRelGeoDBInfo de la tabla geoDB relacionada</param>
        public virtual ArrayList GetDistinctFieldValues(string sFieldName, cRelGeoDBInfo oGeoLkInfo)
        {
            return GetDistinctFieldValues(sFieldName, null, oGeoLkInfo);
        }
        /// <summary>
        /// Método que proporciona un ArrayList con los valores distintos de un campo dado
        /// en la tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        public virtual ArrayList GetDistinctFieldValues(string sFieldName)
        {
            return GetDistinctFieldValues(sFieldName, null, null);
        }
        /// <summary>
        /// Método que obtiene los valores máximo y mínimo para un campo dado de la tabla
        /// alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        /// <param name="sSQLFilter">Filtro SQL tipo Access</param>
        /// <param name="oGeoLkInfo">Información de fuente relacionada</param>
        /// <param name="pMinValue">Campo que recibirá el valor mínimo</param>
        /// <param name="pMaxValue">Campo que recibirá el valor máximo</param>
        /// <returns>False si no pueden obtenerse los valores, true en caso contrario</returns>
        public virtual bool GetStatisticsFieldValues(string sFieldName, string sSQLFilter, cRelGeoDBInfo oGeoLkInfo, out object pMinValue, out object pMaxValue)
        {
            object pTestValue = null;
            pMinValue = pMaxValue = null;

            // Asking for "shape" returns the range 0 to the record count without touching the
            // table.
            if (sFieldName != null && sFieldName.ToLower() == "shape")
            {
                pMinValue = 0;
                pMaxValue = GetRecordCount();
                return true;
            }

            cFieldDef pField = GetTableDef()[sFieldName];
            if (pField == null)
                throw new Exception("Atributo no existente en la tabla alfanumérica");

            // The SQL route is used only for normal-type fields; array-typed fields go through the
            // record scan below.
            if (CanResolveQuerySQLs() && pField.IsNormalType())
            {
                IDbConnection pDbConnection = null;
                IDataReader oReader = null;
                bool bFxPageReq = false;

                // Proviene de GeoDB?
                DataTable pLkDataTable = (oGeoLkInfo != null) ? oGeoLkInfo.GetLkDataTableDef(GetTableName()) : null;
                cFieldsDef pLkDef = new cFieldsDef(GetTableDef());
                if (pLkDataTable != null)
                    pLkDef.AddRange(oGeoLkInfo.GetTableDef());

                // When the link attribute, the link field and the requested field share one name,
                // the column is qualified with this table, e.g. "[Roads].Code", so MIN and MAX
                // refer to this table's column.
                if (oGeoLkInfo != null &&
                    string.Compare(oGeoLkInfo.AttrbName, sFieldName, true) == 0 &&
                    string.Compare(oGeoLkInfo.AttrbName, oGeoLkInfo.FieldName, true) == 0)
                {
                    try
                    {
                        string sTempo = string.Format("[{0}].{1}", GetTableName(), sFieldName);
                        sFieldName = sTempo;
                    }
                    catch { }
                }

                // Si existe un filtro SQL se debe aplicar.
                if (sSQLFilter != null && sSQLFilter.Length > 0)
                {
                    string sSqlField = sFieldName;
                    if (oGeoLkInfo != null && string.Compare(sFieldName, oGeoLkInfo.FieldName, true) == 0)
                        sSqlField = "[" + oGeoLkInfo.TableName + "].[" + sFieldName + "]";
                    // The same filter rule applies as for distinct values: "where ..." is used
                    // verbatim, and anything else becomes "WHERE (field filter)".
                    oReader = (sSQLFilter.Length > 5 && sSQLFilter.ToLower().Substring(0, 6) == "where ") ?
                        ResolveQuerySQL(string.Format("SELECT MIN({0}) AS min_id, MAX({0}) AS max_id FROM [{1}] {2};", sSqlField, GetTableName(), sSQLFilter), pLkDataTable, ref bFxPageReq, out pDbConnection) :
                        ResolveQuerySQL(string.Format("SELECT MIN({0}) AS min_id, MAX({0}) AS max_id FROM [{1}] WHERE ({2} {3});", sSqlField, GetTableName(), sSqlField, sSQLFilter), pLkDataTable, ref bFxPageReq, out pDbConnection);
                }
                else
                {
                    oReader = (!pField.IsGeoDB || oGeoLkInfo == null || !oGeoLkInfo.CanResolveLkSQLs()) ?
                        ResolveQuerySQL(string.Format("SELECT MIN({0}) AS min_id, MAX({0}) AS max_id FROM [{1}];", sFieldName, GetTableName()), null, ref bFxPageReq, out pDbConnection) :
                        AdoHelper.OpenRecordset(oGeoLkInfo.LkDatabase,
                            string.Format("SELECT MIN({0}) AS min_id, MAX({0}) AS max_id FROM [{1}];", sFieldName, oGeoLkInfo.TableName), out pDbConnection);
                }

                // Obtenemos los valores propiamente dichos.
                while (oReader.Read())
                {
                    // Only the last row read is kept. The aggregate query returns a single row.
                    try
                    {
                        pMinValue = oReader.GetValue(0);
                        pMaxValue = oReader.GetValue(1);
                    }
                    catch
                    {
                        // Ignoramos cualquier excepcion.
                    }
                }

                AdoHelper.DisposeConnection(pDbConnection, oReader);
            }
            else if (sSQLFilter == null || sSQLFilter.Length <= 0)
            {
                int iFdIndex = GetTableDef().IndexOf(sFieldName);
                if (iFdIndex < 0)
                    throw new Exception("Atributo no existente en la tabla alfanumérica");
                // The cursor position is saved here and restored after the scan.
                int iRecCnt = GetCurrentIpos();
                bool isFirstValue = true;
                MoveFirst();
                while (!IsEOF())
                {
                    pTestValue = GetFieldValue(iFdIndex);
                    if (pTestValue != null && pTestValue.GetType() != typeof(DBNull))
                    {
                        if (isFirstValue)
                        {
                            // The first non-null value seeds both min and max with its original
                            // boxed type. The MoveNext before continue keeps the loop advancing.
                            pMinValue = pMaxValue = pTestValue;
                            isFirstValue = false; MoveNext(); continue;
                        }
                        else
                            UpdateMinMaxValue(pField, pTestValue, ref pMinValue, ref pMaxValue);
                    }
                    MoveNext();
                }
                MoveTo(iRecCnt);
            }
            else
            {
                // Eliminamos 'where'.
                if (sSQLFilter.Length > 5 && sSQLFilter.ToLower().Substring(0, 6) == "where ")
                    sSQLFilter = sSQLFilter.Substring(6);

                // Obtenemos los datos filtrados por SQL.
                cElements oElementList = GeoSQLFilter.EvalSQL(sSQLFilter, this, oGeoLkInfo);
                if (oElementList != null && oElementList.Count > 0)
                {
                    bool isFirstValue = true;
                    // Necesitamos revisar registros.
                    int iPpIndex = oElementList[0].IndexOfProperty(sFieldName);
                    if (iPpIndex < 0)
                        throw new Exception("Atributo no existente en la tabla alfanumérica");
                    for (int i = 0, iLen = oElementList.Count; i < iLen; i++)
                    {
                        if (oElementList[i].pProperties == null)
                            continue;
                        pTestValue = oElementList[i].pProperties[iPpIndex].Value;
                        if (pTestValue != null && pTestValue.GetType() != typeof(DBNull))
                        {
                            if (isFirstValue)
                            {
                                pMinValue = pMaxValue = pTestValue;
                                isFirstValue = false; MoveNext();
                            }
                            else
                                UpdateMinMaxValue(pField, pTestValue, ref pMinValue, ref pMaxValue);
                        }
                    }
                }
            }

            // When no value was found (empty table or only nulls), both min and max take the field
            // type's default value.
            if (pMinValue == null)
            {
                cProperty oProperty = cFieldDef.ToPropertyDef(pField);
                oProperty.AssignDefaultValue();
                pMinValue = pMaxValue = oProperty.Value;
            }
            // The result is always true; failures surface as exceptions.
            return true;
        }
        /// <summary>
        /// Método que obtiene los valores máximo y mínimo para un campo dado de la tabla
        /// alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        /// <param name="oGeoLkInfo">Información de fuente relacionada</param>
        /// <param name="pMinValue">Campo que recibirá el valor mínimo</param>
        /// <param name="pMaxValue">Campo que recibirá el valor máximo</param>
        /// <returns>False si no pueden obtenerse los valores, true en caso contrario</returns>
        public virtual bool GetStatisticsFieldValues(string sFieldName, cRelGeoDBInfo oGeoLkInfo, out object pMinValue, out object pMaxValue)
        {
            return GetStatisticsFieldValues(sFieldName, null, oGeoLkInfo, out pMinValue, out pMaxValue);
        }
        /// <summary>
        /// Método que obtiene los valores máximo y mínimo para un campo dado de la tabla
        /// alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        /// <param name="sSQLFilter">Filtro SQL tipo Access</param>
        /// <param name="pMinValue">Campo que recibirá el valor mínimo</param>
        /// <param name="pMaxValue">Campo que recibirá el valor máximo</param>
        /// <returns>False si no pueden obtenerse los valores, true en caso contrario</returns>
        public virtual bool GetStatisticsFieldValues(string sFieldName, string sSQLFilter, out object pMinValue, out object pMaxValue)
        {
            return GetStatisticsFieldValues(sFieldName, sSQLFilter, null, out pMinValue, out pMaxValue);
        }
        /// <summary>
        /// Método que obtiene los valores máximo y mínimo para un campo dado de la tabla
        /// alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="sFieldName">Nombre del campo de la tabla alfanumérica</param>
        /// <param name="pMinValue">Campo que recibirá el valor mínimo</param>
        /// <param name="pMaxValue">Campo que recibirá el valor máximo</param>
        /// <returns>False si no pueden obtenerse los valores, true en caso contrario</returns>
        public virtual bool GetStatisticsFieldValues(string sFieldName, out object pMinValue, out object pMaxValue)
        {
            return GetStatisticsFieldValues(sFieldName, null, null, out pMinValue, out pMaxValue);
        }
        /// <summary>
        /// Método que proporciona un ArrayList con los valores distintos de un conjunto
        /// de campos dado en la tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="pFieldNames">Array con los nombres de los campos de la tabla a examinar</param>
        /// <param name="sSQLFilter">Filtro SQL tipo Access</param>
        /// <param name="oGeoLkInfo">CRelGeoDBInfo de la tabla geoDB relacionada</param>
        public virtual ArrayList GetDistinctFieldValues(string[] pFieldNames, string sSQLFilter, cRelGeoDBInfo oGeoLkInfo)
        {
            // A null or empty name list yields an empty list.
            if (pFieldNames == null || pFieldNames.GetLength(0) <= 0)
                return new ArrayList();

            int iFieldNameLen = pFieldNames.GetLength(0);
            ArrayList pDistinctRecords = new ArrayList(256);
            object[] pRecordArray;
            object pFieldValue;

            if (CanResolveQuerySQLs())
            {
                bool bFxPageReq = false;
                cFieldsDef pLkDef;
                cFieldDef[] pFieldDefs;

                // Get the list of fields to be recovered from SDE-SQL.
                DataTable pLkDataTable = (oGeoLkInfo != null) ? oGeoLkInfo.GetLkDataTableDef(GetTableName()) : null;
                pLkDef = new cFieldsDef(GetTableDef());
                if (pLkDataTable != null)
                    pLkDef.AddRange(oGeoLkInfo.GetTableDef());
                // Definitions are stored by position in pFieldNames. A name missing from the
                // combined definition leaves null there, and that column stays null in every
                // record.
                pFieldDefs = new cFieldDef[pLkDef.Count];

                string sSqlFields = string.Empty, sTempo;
                for (int i = 0; i < iFieldNameLen; i++)
                {
                    if (oGeoLkInfo != null && string.Compare(oGeoLkInfo.AttrbName, pFieldNames[i], true) == 0 &&
                        string.Compare(oGeoLkInfo.AttrbName, oGeoLkInfo.FieldName, true) == 0)
                    {
                        sTempo = string.Format("[{0}].{1}", GetTableName(), pFieldNames[i]);
                        sSqlFields += ((i == 0) ? sTempo : "," + sTempo);
                    }
                    else
                        sSqlFields += ((i == 0) ? pFieldNames[i] : "," + pFieldNames[i]);

                    pFieldDefs[i] = pLkDef[pFieldNames[i]];
                }
                
                // Resolve database SQL.
                IDbConnection pDbConnection = null;
                // Here the filter is appended verbatim, so it must carry its own WHERE, unlike the
                // single-field version.
                IDataReader pDataReader = (sSQLFilter != null && sSQLFilter.Length > 0) ?
                    ResolveQuerySQL(string.Format("SELECT DISTINCT {0} FROM [{1}] {2};", sSqlFields, GetTableName(), sSQLFilter), pLkDataTable, ref bFxPageReq, out pDbConnection) :
                    ResolveQuerySQL(string.Format("SELECT DISTINCT {0} FROM [{1}];", sSqlFields, GetTableName()), pLkDataTable, ref bFxPageReq, out pDbConnection);

                // Get table records from database SQL result.
                while (pDataReader.Read())
                {
                    try
                    {
                        // Each row is an object[] in pFieldNames order, and the database does the
                        // DISTINCT. A row whose conversion throws is dropped whole.
                        pRecordArray = new object[iFieldNameLen];
                        for (int i = 0; i < iFieldNameLen; i++)
                        {
                            // La especificación del campo podría no existir (Ej: VARD "QueryDefs" e "Insert Data" con campos parciales)).
                            if (pFieldDefs[i] != null)
                            {
                                if (pFieldDefs[i].IsStringType())
                                {
                                    pFieldValue = pDataReader.GetValue(i);
                                    sTempo = (pFieldValue != null && !(pFieldValue is DBNull)) ? pFieldValue.ToString() : string.Empty;
                                    // For string columns DBNull becomes an empty string, and the
                                    // text is trimmed.
                                    pRecordArray[i] = (pLkDataTable != null || bFxPageReq) ?
                                        ClassHelper.FixPageCode(sTempo.Trim()) : sTempo.Trim();
                                }
                                else
                                {
                                    pFieldValue = pDataReader.GetValue(i);
                                    pRecordArray[i] = cFieldDef.ToPropertyValue(pFieldDefs[i].Type, pFieldValue);
                                }
                            }
                        }
                        pDistinctRecords.Add(pRecordArray);
                    }
                    catch
                    {
                        // Ignoramos cualquier excepcion.
                    }
                }
                AdoHelper.DisposeConnection(pDbConnection, pDataReader);
            }
            else if (sSQLFilter == null || sSQLFilter.Length <= 0)
            {
                // Get the index for data values processing
                cFieldsDef pTableDef = GetTableDef();
                int[] pFieldDefIndices = new int[iFieldNameLen];
                for (int i = 0; i < iFieldNameLen; i++)
                {
                    // A missing field throws before the scan starts.
                    pFieldDefIndices[i] = pTableDef.IndexOf(pFieldNames[i]);
                    if (pFieldDefIndices[i] < 0)
                        throw new Exception(string.Format("Atributo {0} no existente en la tabla alfanumérica", i));
                }

                // Process table.
                Hashtable htMap = new Hashtable(64);
                string sFieldValue;

                int iRecCnt = GetCurrentIpos();
                MoveFirst();
                while (!IsEOF())
                {
                    sFieldValue = string.Empty;
                    pRecordArray = new object[iFieldNameLen];
                    for (int i = 0; i < iFieldNameLen; i++)
                    {
                        pFieldValue = GetFieldValue(pFieldDefIndices[i]);
                        pRecordArray[i] = pFieldValue;
                        // Rows are keyed by joining each value's text with '|', e.g. ("A", 3)
                        // gives "A|3|". Null values add nothing to the key. The first row seen for
                        // each key is kept.
                        if (pFieldValue != null)
                            sFieldValue += pFieldValue.ToString() + '|';
                    }
                    if (!htMap.ContainsKey(sFieldValue))
                        htMap.Add(sFieldValue, pRecordArray);
                    MoveNext();
                }
                MoveTo(iRecCnt);

                // The output order follows Hashtable enumeration, not record order.
                IEnumerator itr = htMap.Values.GetEnumerator();
                while (itr.MoveNext())
                    pDistinctRecords.Add(itr.Current);
            }
            else
            {
                // Eliminamos 'where'.
                if (sSQLFilter.Length > 5 && sSQLFilter.ToLower().Substring(0, 6) == "where ")
                    sSQLFilter = sSQLFilter.Substring(6);

                // Obtenemos los datos filtrados por SQL.
                cElements oElementList = GeoSQLFilter.EvalSQL(sSQLFilter, this, oGeoLkInfo);
                // An empty filter result returns the empty list.
                if (oElementList == null || oElementList.Count <= 0)
                    return pDistinctRecords;

                // Get the index for data values processing
                int[] pFieldDefIndices = new int[iFieldNameLen];
                for (int i = 0; i < iFieldNameLen; i++)
                {
                    pFieldDefIndices[i] = oElementList[0].IndexOfProperty(pFieldNames[i]);
                    if (pFieldDefIndices[i] < 0)
                        throw new Exception(string.Format("Atributo {0} no existente en la tabla alfanumérica", i));
                }

                // Process table.
                Hashtable htMap = new Hashtable();
                string sFieldValue;
                for (int j = 0, jLen = oElementList.Count; j < jLen; j++)
                {
                    if (oElementList[j].pProperties == null)
                        continue;
                    sFieldValue = string.Empty;
                    pRecordArray = new object[iFieldNameLen];
                    for (int i = 0; i < iFieldNameLen; i++)
                    {
                        pFieldValue = oElementList[j].pProperties[pFieldDefIndices[i]].Value;
                        pRecordArray[i] = pFieldValue;
                        if (pFieldValue != null)
                            sFieldValue += pFieldValue.ToString() + '|';
                    }
                    if (!htMap.ContainsKey(sFieldValue))
                        htMap.Add(sFieldValue, pRecordArray);
                }
                for (IEnumerator itr = htMap.Values.GetEnumerator(); itr.MoveNext(); )
                    pDistinctRecords.Add(itr.Current);
            }

            return pDistinctRecords;
        }
        /// <summary>
        /// Método que proporciona un ArrayList con los valores distintos de un conjunto
        /// de campos dado en la tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="pFieldNames">Array con los nombres de los campos de la tabla a examinar</param>
        /// <param name="oGeoLkInfo">CRelGeoDBInfo de la tabla geoDB relacionada</param>
        public virtual ArrayList GetDistinctFieldValues(string[] pFieldNames, cRelGeoDBInfo oGeoLkInfo)
        {
            return GetDistinctFieldValues(pFieldNames, null, oGeoLkInfo);
        }
        /// <summary>
        /// Método que proporciona un ArrayList con los valores distintos de un conjunto
        /// de campos dado en la tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="pFieldNames">Array con los nombres de los campos de la tabla a examinar</param>
        public virtual ArrayList GetDistinctFieldValues(string[] pFieldNames)
        {
            return GetDistinctFieldValues(pFieldNames, null, null);
        }

        /// <summary>
        /// Método para calcular el valor minimo de un vector de enteros.
        /// </summary>
        private static int CalculateMinValue_INT(int[] values)
        {
            // An empty array yields int.MaxValue here and int.MinValue in the maximum version.
            int result = int.MaxValue;

            foreach (int val in values)
                result = Math.Min(val, result);

            return result;
        }
        /// <summary>
        /// Método para calcular el valor minimo de un vector de reales.
        /// </summary>
        private static double CalculateMinValue_DBL(double[] values)
        {
            // An empty array yields double.MaxValue. A NaN element makes the result NaN, since
            // Math.Min carries NaN through.
            double result = double.MaxValue, val;

            foreach (double fr in values)
            {
                val = (double)fr;
                result = Math.Min(val, result);
            }
            return result;
        }
        /// <summary>
        /// Método para calcular el valor minimo de un vector de strings.
        /// </summary>
        private static string CalculateMinValue_STR(string[] values)
        {
            // Reading values[0] means an empty array throws IndexOutOfRangeException. The same
            // holds for the maximum version.
            string result = values[0];

            foreach (string val in values)
                if (string.Compare(val, result) < 0)
                    result = val;

            return result;
        }
        /// <summary>
        /// Método para calcular el valor maximo de un vector de enteros.
        /// </summary>
        private static int CalculateMaxValue_INT(int[] values)
        {
            int result = int.MinValue;

            foreach (int val in values)
                result = Math.Max(val, result);

            return result;
        }
        /// <summary>
        /// Método para calcular el valor maximo de un vector de reales.
        /// </summary>
        private static double CalculateMaxValue_DBL(double[] values)
        {
            double result = double.MinValue, val;

            foreach (double fr in values)
            {
                val = (double)fr;
                result = Math.Max(val, result);
            }
            return result;
        }
        /// <summary>
        /// Método para calcular el valor maximo de un vector de strings.
        /// </summary>
        private static string CalculateMaxValue_STR(string[] values)
        {
            string result = values[0];

            foreach (string val in values)
                if (string.Compare(val, result) > 0)
                    result = val;

            return result;
        }
        /// <summary>
        /// Método para calcular el valor minimo de dos strings.
        /// </summary>
        private static string CalculateMinValue_STR(string value1, string value2)
        {
            if (string.Compare(value1, value2) >= 0)
                return value2;
            return value1;
        }
        /// <summary>
        /// Método para calcular el valor minimo de un valor y un vector de strings.
        /// </summary>
        private static string CalculateMinValue_STR(string value1, string[] values)
        {
            string result = value1;

            foreach (string val in values)
                if (string.Compare(val, result) < 0)
                    result = val;

            return result;
        }
        /// <summary>
        /// Método para calcular el valor maximo de dos strings.
        /// </summary>
        private static string CalculateMaxValue_STR(string value1, string value2)
        {
            if (string.Compare(value1, value2) <= 0)
                return value2;
            else
                return value1;
        }
        /// <summary>
        /// Método para calcular el valor maximo de un valor y un vector de strings.
        /// </summary>
        private static string CalculateMaxValue_STR(string value1, string[] values)
        {
            string result = value1;

            foreach (string val in values)
                if (string.Compare(val, result) > 0)
                    result = val;

            return result;
        }
        /// <summary>
        /// Método para recalcular los valores máximo y mínimo para un campo dado como argumento de la
        /// tabla alfanumérica asociada a un recordset.
        /// </summary>
        /// <param name="oField">Campo que se está examinando</param>
        /// <param name="oTestValue">Último valor útil en tabla</param>
        /// <param name="pMinValue">Valor mínimo que se recibira y se actualizara si obra en consecuencia</param>
        /// <param name="pMaxValue">Valor máximo que se recibira y se actualizara si obra en consecuencia</param>
        private static void UpdateMinMaxValue(cFieldDef oField, object oTestValue, ref object pMinValue, ref object pMaxValue)
        {
            // Integer and Double unbox the stored min and max directly, so the seed must be a
            // boxed int or double; another numeric type throws InvalidCastException. The array
            // types reduce a seed array to a scalar on the first update, after which min and max
            // are single values. For example, an IntegerP seed {4,9} and test {2,7} give min 2 and
            // max 9.
            switch (oField.Type)
            {
                case ePropertyTypes.Integer:
                    pMinValue = Math.Min((int)pMinValue, ClassHelper.ToInt32(oTestValue));
                    pMaxValue = Math.Max((int)pMaxValue, ClassHelper.ToInt32(oTestValue));
                    break;
                case ePropertyTypes.Double:
                    pMinValue = Math.Min((double)pMinValue, ClassHelper.ToDouble(oTestValue));
                    pMaxValue = Math.Max((double)pMaxValue, ClassHelper.ToDouble(oTestValue));
                    break;
                case ePropertyTypes.IntegerP:
                    pMinValue = Math.Min(pMinValue is int[] ? CalculateMinValue_INT((int[])pMinValue) : (int)pMinValue, CalculateMinValue_INT((int[])oTestValue));
                    pMaxValue = Math.Max(pMaxValue is int[] ? CalculateMaxValue_INT((int[])pMaxValue) : (int)pMaxValue, CalculateMaxValue_INT((int[])oTestValue));
                    break;
                case ePropertyTypes.DoubleP:
                    pMinValue = Math.Min(pMinValue is double[] ? CalculateMinValue_DBL((double[])pMinValue) : (double)pMinValue, CalculateMinValue_DBL((double[])oTestValue));
                    pMaxValue = Math.Max(pMaxValue is double[] ? CalculateMaxValue_DBL((double[])pMaxValue) : (double)pMaxValue, CalculateMaxValue_DBL((double[])oTestValue));
                    break;
                case ePropertyTypes.StringP:
                    pMinValue = CalculateMinValue_STR(pMinValue is string[] ? CalculateMinValue_STR((string[])pMinValue) : (string)pMinValue, (string[])oTestValue);
                    pMaxValue = CalculateMaxValue_STR(pMaxValue is string[] ? CalculateMaxValue_STR((string[])pMaxValue) : (string)pMaxValue, (string[])oTestValue);
                    break;
                default:
                    // Other types are compared as strings with the culture-sensitive
                    // string.Compare, so "10" sorts before "9". The seed is cast to string here.
                    pMinValue = CalculateMinValue_STR((string)pMinValue, oTestValue.ToString());
                    pMaxValue = CalculateMaxValue_STR((string)pMaxValue, oTestValue.ToString());
                    break;
            }
        }
        /// <summary>
        /// Método para comprobar si un recordset es 3D, de modo que
        /// existen elementos más alla de R**2 para X,Y.
        /// </summary>
        public virtual bool Is3D()
        {
            // A Z-type recordset with no records counts as 3D. With records, its extent must show
            // a Z range.
            if (Is3D(GetShapeType()))
            {
                if (GetRecordCount() <= 0 || GetExtent().Is3D())
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Método para comprobar si un recordset es 3D, de modo que
        /// existen elementos más alla de R**2 para X,Y.
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        public static bool Is3D(eShapeFileType eShapeType)
        {
            switch (eShapeType)
            {
                case eShapeFileType.PointZ:
                case eShapeFileType.LineZ:
                case eShapeFileType.PolygonZ:
                // MultiPatch always counts as 3D here.
                case eShapeFileType.MultiPatch:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método para comprobar si un recordset es M, de modo que
        /// existen elementos más alla de R**2 para X,Y.
        /// </summary>
        public virtual bool IsMD()
        {
            return IsMD(GetShapeType());
        }
        /// <summary>
        /// Método para comprobar si un recordset es M, de modo que
        /// existen elementos más alla de R**2 para X,Y.
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        public static bool IsMD(eShapeFileType eShapeType)
        {
            switch (eShapeType)
            {
                case eShapeFileType.PointM:
                case eShapeFileType.LineM:
                case eShapeFileType.PolygonM:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método para comprobar si un recordset contiene entidades de punto.
        /// </summary>
        public virtual bool IsPointType()
        {
            return IsPointType(GetShapeType());
        }
        /// <summary>
        /// Método para comprobar si un tipo de fichero contiene entidades de punto.
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        public static bool IsPointType(eShapeFileType eShapeType)
        {
            switch (eShapeType)
            {
                case eShapeFileType.Point:
                case eShapeFileType.PointM:
                case eShapeFileType.PointZ:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método para comprobar si un recordset contiene entidades de línea.
        /// </summary>
        public virtual bool IsLineType()
        {
            return IsLineType(GetShapeType());
        }
        /// <summary>
        /// Método para comprobar si un tipo de fichero contiene entidades de línea.
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        public static bool IsLineType(eShapeFileType eShapeType)
        {
            switch (eShapeType)
            {
                case eShapeFileType.Line:
                case eShapeFileType.LineM:
                case eShapeFileType.LineZ:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método para comprobar si un recordset contiene entidades de polígono.
        /// </summary>
        public virtual bool IsPolygonType()
        {
            return IsPolygonType(GetShapeType());
        }
        /// <summary>
        /// Método para comprobar si un tipo de fichero contiene entidades de polígono.
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        public static bool IsPolygonType(eShapeFileType eShapeType)
        {
            switch (eShapeType)
            {
                case eShapeFileType.Polygon:
                case eShapeFileType.PolygonM:
                case eShapeFileType.PolygonZ:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método para comprobar si un recordset es multi-parte.
        /// </summary>
        public virtual bool IsMulPartType()
        {
            return IsMulPartType(GetShapeType());
        }
        /// <summary>
        /// Método para comprobar si un tipo de fichero es multi-parte.
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        public static bool IsMulPartType(eShapeFileType eShapeType)
        {
            switch (eShapeType)
            {
                // Only MultiPatch counts as multi-part; MultiPoint does not.
                case eShapeFileType.MultiPatch:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Método para obtener el tipo gráfico normalizado acorde a un elemento destino.
        /// </summary>
        /// <param name="oElement">cElement destino</param>
        public static eShapeFileType GetShapeFileType(cElement oElement)
        {
            bool bIs3D = oElement.GetExtent().Is3D();

            switch (oElement.Type)
            {
                case eGeometryTypes.Point:
                    // A point element with more than one point maps to MultiPoint. Z is chosen
                    // from the element's extent.
                    if (oElement.Geometry.NumPoints <= 1)
                        return bIs3D ? eShapeFileType.PointZ : eShapeFileType.Point;
                    else
                        return bIs3D ? eShapeFileType.MultiPointZ : eShapeFileType.MultiPoint;
                case eGeometryTypes.Line:
                    return bIs3D ? eShapeFileType.LineZ : eShapeFileType.Line;
                case eGeometryTypes.Polygon:
                    return bIs3D ? eShapeFileType.PolygonZ : eShapeFileType.Polygon;
                default:
                    // Any other geometry type maps to NullShape.
                    return eShapeFileType.NullShape;
            }
        }
        /// <summary>
        /// Método para comprobar si un tipo de fichero es (point|pline|polygon).
        /// </summary>
        /// <param name="eShapeType">tipo de fichero shape</param>
        internal static bool IsSingleType(eShapeFileType eShapeType)
        {
            return (IsPointType(eShapeType) || IsLineType(eShapeType) || IsPolygonType(eShapeType));
        }
        /// <summary>
        /// Método para obtener las propiedades de un registro del recordset.
        /// </summary>
        /// <param name="index">Indice/posición del registro</param>
        /// <param name="oElement">cElement de acogida para los valores</param>
        public virtual bool GetElementProps(int index, cElement oElement)
        {
            // Properties already present are kept as they are, so a reused element is not
            // refreshed. Clear pProperties to force a read.
            if (oElement.pProperties != null)
                return true;

            // Geometria.
            if (index != GetCurrentIpos())
                MoveTo(index);

            // Propiedades.
            cFieldsDef oFields = GetTableDef();

            // No hay campos ni registro asociado.
            if (oFields.Count <= 0)
                return false;

            // Values are read at the record the cursor now points to. With no fields, false was
            // returned and pProperties stays null. Geometry-typed fields receive the element's
            // geometry type instead of a table value.
            oElement.pProperties = new cProperty[oFields.Count];
            for (int i = 0, iF_Len = oFields.Count; i < iF_Len; i++)
            {
                oElement.pProperties[i] = cFieldDef.ToPropertyDef(oFields[i]);
                if (oElement.pProperties[i].Type == ePropertyTypes.Geometry)
                    oElement.pProperties[i].Value = oElement.Type;
                else
                    oElement.pProperties[i].Value = GetFieldValue(i);
            }
            // The feature id is prepared after the properties exist, because it reads the
            // "feature" property.
            PrepareFeatureID(oElement, null);
            return true;
        }
        /// <summary>
        /// Método para preparar los strings de conexión a las bases de datos Geo, cuando
        /// se rellenan algunos campos de atributo con campos provenientes de las mismas.
        /// </summary>
        /// <param name="pProperties">Conjunto de propiedades</param>
        /// <param name="oPreserveDef">Conjunto de propiedades que se deben de preservar</param>
        /// <param name="oIgnoreDef">Conjunto de propiedades que se deben de ignorar</param>
        /// <param name="sAttrbName">Nombre de la propiedad de tipo objetc</param>
        /// <param name="sFieldName">Nombre de la propiedad que es KeyField</param>
        /// <param name="pLkFdIndex">Variable que contendrá el valor el KeyField</param>
        internal static cProperty[] GetElementLkProps(cProperty[] pProperties, cFieldsDef oPreserveDef, cFieldsDef oIgnoreDef,
            string sAttrbName, string sFieldName, ref short pLkFdIndex)
        {
            // With neither a preserve nor an ignore set, or any other argument null, the same
            // array is returned, not a copy.
            if ((oPreserveDef != null || oIgnoreDef != null) && pProperties != null &&
                sAttrbName != null && sFieldName != null)
            {
                int iPpIndex, iPpLen;
                ArrayList oArray = new ArrayList(pProperties.GetLength(0));
                cProperty pPpTemp = null;

                // The index is cached in pLkFdIndex: -2 means not searched yet and -1 means there
                // is no link property. After the first search the same index is reused, so later
                // property arrays must have the same layout.
                if (pLkFdIndex == -2)
                    pLkFdIndex = (short)cProperty.IndexOfProperty(sAttrbName, pProperties);
                if (pLkFdIndex != -1)
                {
                    // The link property is copied, renamed to sFieldName and always placed first.
                    pPpTemp = new cProperty(pProperties[pLkFdIndex]);
                    pPpTemp.Name = sFieldName;
                    oArray.Add(pPpTemp);
                }

                for (iPpIndex = 0, iPpLen = pProperties.GetLength(0); iPpIndex < iPpLen; iPpIndex++)
                {
                    pPpTemp = pProperties[iPpIndex];
                    // The other normal-type properties are kept unless they are named like the
                    // attribute or the field (ignoring case). With a preserve set they must exist
                    // in it; with an ignore set they must not.
                    if (cFieldDef.IsNormalType(pPpTemp.Type) &&
                        string.Compare(pPpTemp.Name, sAttrbName, true) != 0 &&
                        string.Compare(pPpTemp.Name, sFieldName, true) != 0)
                    {
                        if (oPreserveDef != null)
                        {
                            if (oPreserveDef[pPpTemp.Name] == null)
                                continue;
                        }
                        if (oIgnoreDef != null)
                        {
                            if (oIgnoreDef[pPpTemp.Name] != null)
                                continue;
                        }
                        oArray.Add(pPpTemp);
                    }
                }
                return (cProperty[])oArray.ToArray(typeof(cProperty));
            }
            return pProperties;
        }
        /// <summary>
        /// Método para preparar los strings de conexión a las bases de datos Geo, cuando
        /// se rellenan algunos campos de atributo con campos provenientes de las mismas.
        /// </summary>
        /// <param name="oElement">cElement de elemento</param>
        /// <param name="oPreserveDef">Conjunto de propiedades que se deben de preservar</param>
        /// <param name="oIgnoreDef">Conjunto de propiedades que se deben de ignorar</param>
        /// <param name="sAttrbName">Nombre de la propiedad de tipo objetc</param>
        /// <param name="sFieldName">Nombre de la propiedad que es KeyField</param>
        /// <param name="pLkFdIndex">Variable que contendrá el valor el KeyField</param>
        internal static cProperty[] GetElementLkProps(cElement oElement, cFieldsDef oPreserveDef, cFieldsDef oIgnoreDef,
            string sAttrbName, string sFieldName, ref short pLkFdIndex)
        {
            return GetElementLkProps(oElement.pProperties, oPreserveDef, oIgnoreDef, sAttrbName, sFieldName, ref pLkFdIndex);
        }
        /// <summary>
        /// Método para preparar los strings de conexión a las bases de datos Geo, cuando
        /// se rellenan algunos campos de atributo con campos provenientes de las mismas.
        /// </summary>
        /// <param name="pProperties">Conjunto de propiedades</param>
        /// <param name="sAttrbName">Nombre de la propiedad de tipo objetc</param>
        /// <param name="sFieldName">Nombre de la propiedad que es KeyField</param>
        internal cProperty[] GetElementLkProps(cProperty[] pProperties, string sAttrbName, string sFieldName)
        {
            // The instance versions preserve this recordset's own fields and cache the link index
            // in m_iLkFdIndex.
            return GetElementLkProps(pProperties, m_oFields, null, sAttrbName, sFieldName, ref m_iLkFdIndex);
        }
        /// <summary>
        /// Método para preparar los strings de conexión a las bases de datos Geo, cuando
        /// se rellenan algunos campos de atributo con campos provenientes de las mismas.
        /// </summary>
        /// <param name="oElement">cElement de elemento</param>
        /// <param name="sAttrbName">Nombre de la propiedad de tipo objetc</param>
        /// <param name="sFieldName">Nombre de la propiedad que es KeyField</param>
        internal cProperty[] GetElementLkProps(cElement oElement, string sAttrbName, string sFieldName)
        {
            return GetElementLkProps(oElement.pProperties, m_oFields, null, sAttrbName, sFieldName, ref m_iLkFdIndex);
        }
        /// <summary>
        /// Método para obtener los valores mínimo y máximo universales de 
        /// las coordenadas M(métricas).
        /// </summary>
        public virtual double[] GetRangeMD()
        {
            // A NaN pair is the base answer for formats without M values.
            return new double[2] { double.NaN, double.NaN };
        }
        /// <summary>
        /// Método para preparar identificador de elemento importado desde un dataset de features,
        /// de acuerdo con un método usado por ESRI consistente en asociar a cada gráfico un identificador
        /// de enteros, el cual no tiene ninguna relación con elementos del mismo tipo en dicho dataset.
        /// Este ID nos permitirá volver a asignar a los gráficos de destino el elemento de id idéntico
        /// en la base de datos origen, lo cual permite mantener las referencias a registros que
        /// tengan dichos objetos en su tabla alfanumérica (por ejemplo bases de datos).
        /// </summary>
        /// <param name="oElement">Elemento destino</param>
        /// <param name="oOwnerFile">Representación como fichero de los datos asociados</param>
        internal void PrepareBaseFeatureID(cElement oElement, cGisFile oOwnerFile)
        {
            // Para evitar errores en recálculos posteriores hacemos lo mismo que
            // para KeyFields, guardar un valor por defecto en los cpAttributes.
            if (oElement.pExtent == null && oElement.Geometry.pPoints != null)
                oElement.GetExtent();

            // The index of the "feature" property is looked up once and cached in m_iFtFdIndex, so
            // every element passed here must share the same property layout.
            if (m_iFtFdIndex == -2)
                m_iFtFdIndex = (short)oElement.IndexOfProperty("feature");
            if (m_iFtFdIndex != -1)
            {
                oElement.idFeature = Convert.ToInt32(oElement.pProperties[m_iFtFdIndex].Value);
                // The values -9999 and 9999 are treated as unset and replaced by a code chosen by
                // type. Line and polygon are tested before the deleted flag, so only deleted
                // elements of other types get 9996, and a live point gets 9997. Any other type
                // keeps its value.
                if (oElement.idFeature == -9999 || oElement.idFeature == 9999)
                {
                    if (oElement.Type == eGeometryTypes.Line)
                        oElement.idFeature = 9998;
                    else if (oElement.Type == eGeometryTypes.Polygon)
                        oElement.idFeature = 9999;
                    else if ((oElement.State & eGeometryStates.Deleted) != 0)
                        oElement.idFeature = 9996;
                    else if (oElement.Type == eGeometryTypes.Point)
                        oElement.idFeature = 9997;
                    // The chosen id is written back into the property so that the record and the
                    // element agree.
                    oElement.pProperties[m_iFtFdIndex].Value = oElement.idFeature;
                }
            }
            else if (oElement.idFeature == -9999)
            {
                // Without a feature property only -9999 is replaced; an id of 9999 stays.
                if (oElement.Type == eGeometryTypes.Line)
                    oElement.idFeature = 9998;
                else if (oElement.Type == eGeometryTypes.Polygon)
                    oElement.idFeature = 9999;
                else if ((oElement.State & eGeometryStates.Deleted) != 0)
                    oElement.idFeature = 9996;
                else if (oElement.Type == eGeometryTypes.Point)
                    oElement.idFeature = 9997;
            }
        }
        /// <summary>
        /// Método para preparar identificador de elemento importado desde un dataset de features,
        /// de acuerdo con un método usado por ESRI consistente en asociar a cada gráfico un identificador
        /// de enteros, el cual no tiene ninguna relación con elementos del mismo tipo en dicho dataset.
        /// Este ID nos permitirá volver a asignar a los gráficos de destino el elemento de id idéntico
        /// en la base de datos origen, lo cual permite mantener las referencias a registros que
        /// tengan dichos objetos en su tabla alfanumérica (por ejemplo bases de datos).
        /// </summary>
        /// <param name="oElement">Elemento destino</param>
        /// <param name="oOwnerFile">Representación como fichero de los datos asociados</param>
        internal virtual void PrepareFeatureID(cElement oElement, cGisFile oOwnerFile)
        {
            this.PrepareBaseFeatureID(oElement, oOwnerFile);
        }
        public virtual bool CanResolveSpatialSQLs()
        {
            return false;
        }
        public virtual cElements ResolveSpatialSQL(cFeatureCursor oFeatureCursor, cExtent oExtent, DataTable oLkTableDef)
        {
            return null;
        }

		/// <summary>
		/// Método para leer una serie de bytes en un buffer de memoria.
		/// </summary>
		internal static byte[] ReadBufferedBytes(BinaryReader oFreader, int iMemSize)
		{
			// The shared static buffer only grows. Once it has reached 4000 bytes, a 100-byte read
			// reuses it. The returned array is that shared buffer, possibly longer than iMemSize,
			// and the next read overwrites it, so callers must copy what they need first.
			if(ms_iTmpBufferSize < iMemSize)
			{
				ms_iTmpBufferSize = iMemSize;
				ms_pTmpBuffer = new byte[iMemSize];
			}

            oFreader.Read(ms_pTmpBuffer, 0, iMemSize);
            return ms_pTmpBuffer;
        }
        /// <summary>
        /// Método para leer una serie de bytes de un buffer de memoria
        /// hacia un array dado como argumento.
        /// </summary>
        internal static void ReadBufferedBytes(BinaryReader oFreader, int iMemSize, Array pOutArray)
        {
            if (ms_iTmpBufferSize < iMemSize)
            {
                ms_iTmpBufferSize = iMemSize;
                ms_pTmpBuffer = new byte[iMemSize];
            }

            // The output array is pinned so its address stays fixed for Marshal.Copy, and it is
            // released right after. iMemSize counts bytes and must not exceed the array's size in
            // bytes.
            GCHandle gch = GCHandle.Alloc(pOutArray, GCHandleType.Pinned);
            IntPtr pOutPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)gch.Target, 0);

            lock (ms_pTmpBuffer)
            {
                oFreader.Read(ms_pTmpBuffer, 0, iMemSize);
                Marshal.Copy(ms_pTmpBuffer, 0, pOutPtr, iMemSize);
            }

            gch.Free();
        }
        /// <summary>
        /// Método para leer una serie de bytes de un buffer de memoria
        /// hacia un array dado como argumento.
        /// </summary>
        internal static void ReadBufferedBytes(BinaryReader oFreader, int iMemSize, double[] pOutArray)
        {
            if (ms_iTmpBufferSize < iMemSize)
            {
                ms_iTmpBufferSize = iMemSize;
                ms_pTmpBuffer = new byte[iMemSize];
            }

            lock (ms_pTmpBuffer)
            {
                oFreader.Read(ms_pTmpBuffer, 0, iMemSize);
                // BlockCopy counts bytes, so iMemSize is a byte count; for example, 100 doubles
                // need 800.
                Buffer.BlockCopy(ms_pTmpBuffer, 0, pOutArray, 0, iMemSize);
            }
        }
        /// <summary>
        /// Método para leer una serie de bytes de un buffer de memoria
        /// hacia un array dado como argumento.
        /// </summary>
        internal static void ReadBufferedBytes(BinaryReader oFreader, int iMemSize, float[] pOutArray)
        {
            if (ms_iTmpBufferSize < iMemSize)
            {
                ms_iTmpBufferSize = iMemSize;
                ms_pTmpBuffer = new byte[iMemSize];
            }

            lock (ms_pTmpBuffer)
            {
                oFreader.Read(ms_pTmpBuffer, 0, iMemSize);
                Buffer.BlockCopy(ms_pTmpBuffer, 0, pOutArray, 0, iMemSize);
            }
        }
        /// <summary>
        /// Método para leer una serie de bytes de un buffer de memoria
        /// hacia un array dado como argumento.
        /// </summary>
        internal static void ReadBufferedBytes(BinaryReader oFreader, int iMemSize, int[] pOutArray)
        {
            if (ms_iTmpBufferSize < iMemSize)
            {
                ms_iTmpBufferSize = iMemSize;
                ms_pTmpBuffer = new byte[iMemSize];
            }

            lock (ms_pTmpBuffer)
            {
                oFreader.Read(ms_pTmpBuffer, 0, iMemSize);
                Buffer.BlockCopy(ms_pTmpBuffer, 0, pOutArray, 0, iMemSize);
            }
        }
        /// <summary>
        /// Método para leer una serie de bytes directamente
        /// hacia un array dado como argumento.
        /// </summary>
        internal static void ReadBufferedBytes(BinaryReader oFreader, int iMemSize, byte[] pOutArray)
        {
            // This overload reads straight into the caller's array without using the shared
            // buffer.
            oFreader.Read(pOutArray, 0, iMemSize);
        }

        /// <summary>
        /// Método para crear una tabla de base de datos segun un conjunto de campos dado.
        /// </summary>
        /// <param name="oTableDef">Conjunto de propiedades</param>
        /// <param name="oDbConnection">Conexión con la base de datos</param>
        /// <param name="oDbTransaction">Transacción con la base de datos</param>
        /// <param name="sTableName">Nombre de la tabla</param>
        /// <param name="sPrimaryKey">Nombre de la clave primaria</param>
        /// <param name="bAutonumericKey">Indica si la clave primaria es autonumerica</param>
        /// <param name="bIgnoreGeometry">Indica si se debe ignorar el campo geometria</param>
        /// <param name="pIndexesNames">Lista de nombres de campos que se indexan</param>
        internal static bool CreateTable(cFieldsDef oTableDef, IDbConnection oDbConnection, IDbTransaction oDbTransaction,
            string sTableName, string sPrimaryKey, bool bAutonumericKey, bool bIgnoreGeometry, string[] pIndexesNames)
        {
            cFieldDef oFieldDef;
            bool bCreated = false;
            bool bIsAccess = AdoHelper.IsAccessSchemaTable(oDbConnection);
            bool bPrimaryKey = (sPrimaryKey != null && sPrimaryKey.Length > 0);

            // Creamos formularion de tabla.
            string sTableFormula = string.Format("CREATE TABLE [{0}] (", sTableName);
            // Every column ends with ", ", and the last two characters are cut at execution. For
            // example, two fields give "CREATE TABLE [T] ([Id] INTEGER, [Name] VARCHAR(50));".
            for (int i = 0, iLen = oTableDef.Count; i < iLen; i++)
            {
                oFieldDef = oTableDef[i];
                switch (oFieldDef.Type)
                {
                    case ePropertyTypes.Unknown:
                        break;
                    case ePropertyTypes.Integer:
                        // An integer column matching the key name (ignoring case) becomes INTEGER
                        // IDENTITY when the key is autonumeric.
                        sTableFormula += string.Format("[{0}] {1}, ", oFieldDef.Name, bPrimaryKey && bAutonumericKey && string.Compare(sPrimaryKey, oFieldDef.Name, true) == 0 ? "INTEGER IDENTITY" : "INTEGER");
                        bCreated = true;
                        break;
                    case ePropertyTypes.Double:
                        // Access schemas get "DOUBLE"; other databases get "DOUBLE PRECISION".
                        sTableFormula += string.Format("[{0}] DOUBLE {1}, ", oFieldDef.Name, bIsAccess ? string.Empty : "PRECISION");
                        bCreated = true;
                        break;
                    case ePropertyTypes.Geometry:
                        if (bIgnoreGeometry)
                            break;
                        sTableFormula += string.Format("[{0}] IMAGE NOT NULL, ", oFieldDef.Name);
                        bCreated = true;
                        break;
                    case ePropertyTypes.String:
                        sTableFormula += string.Format("[{0}] VARCHAR({1}), ", oFieldDef.Name, oFieldDef.Width);
                        bCreated = true;
                        break;
                }
            }
            // Types other than these four are left out silently. With no column at all, false is
            // returned and nothing is sent to the database.
            if (!bCreated)	// No fields.
                return false;

            // The key clause also ends in ", ", so the same trim still applies.
            if (bPrimaryKey)
                sTableFormula += string.Format("PRIMARY KEY ([{0}]), ", sPrimaryKey);

            // Ejecutamos orden para crear la tabla dada en BD.
            IDbCommand oDbCommand = oDbConnection.CreateCommand();
            try
            {
                oDbCommand.CommandType = CommandType.Text;
                if (oDbTransaction != null)
                    oDbCommand.Transaction = oDbTransaction;
                oDbCommand.CommandText = sTableFormula.Substring(0, sTableFormula.Length - 2) + ");";
                oDbCommand.ExecuteNonQuery();

                if (pIndexesNames != null)
                    foreach (string sCurFieldName in pIndexesNames)
                    {
                        // Each index is named after its field and runs as a separate command in
                        // the same transaction. Errors propagate to the caller, and the command is
                        // disposed in finally.
                        oDbCommand.CommandText = string.Format("CREATE INDEX [{1}] ON [{0}] ([{1}]);",
                            sTableName, sCurFieldName);
                        oDbCommand.ExecuteNonQuery();
                    }
            }
            finally
            {
                if (oDbCommand != null)
                    oDbCommand.Dispose();
            }

            return true;
        }
        /// <summary>
        /// Método para crear una tabla de base de datos segun un conjunto de campos dado.
        /// </summary>
        /// <param name="oTableDef">Conjunto de propiedades</param>
        /// <param name="oDbConnection">Conexión con la base de datos</param>
        /// <param name="oDbTransaction">Transacción con la base de datos</param>
        /// <param name="sTableName">Nombre de la tabla</param>
        /// <param name="sPrimaryKey">Nombre de la clave primaria</param>
        /// <param name="bAutonumericKey">Indica si la clave primaria es autonumerica</param>
        /// <param name="bIgnoreGeometry">Indica si se debe ignorar el campo geometria</param>
        /// <param name="sIndexName">Nombre del campo que se indexa</param>
        internal static bool CreateTable(cFieldsDef oTableDef, IDbConnection oDbConnection, IDbTransaction oDbTransaction,
            string sTableName, string sPrimaryKey, bool bAutonumericKey, bool bIgnoreGeometry, string sIndexName)
        {
            return CreateTable(oTableDef, oDbConnection, oDbTransaction, sTableName, sPrimaryKey,
                bAutonumericKey, bIgnoreGeometry, new string[] { sIndexName });
        }
        /// <summary>
        /// Método para crear una tabla de base de datos segun un conjunto de campos dado.
        /// </summary>
        /// <param name="oTableDef">Conjunto de propiedades</param>
        /// <param name="oDbConnection">Conexión con la base de datos</param>
        /// <param name="oDbTransaction">Transacción con la base de datos</param>
        /// <param name="sTableName">Nombre de la tabla</param>
        /// <param name="sPrimaryKey">Nombre de la clave primaria</param>
        /// <param name="bAutonumericKey">Indica si la clave primaria es autonumerica</param>
        /// <param name="bIgnoreGeometry">Indica si se debe ignorar el campo geometria</param>
        internal static bool CreateTable(cFieldsDef oTableDef, IDbConnection oDbConnection, IDbTransaction oDbTransaction,
            string sTableName, string sPrimaryKey, bool bAutonumericKey, bool bIgnoreGeometry)
        {
            return CreateTable(oTableDef, oDbConnection, oDbTransaction, sTableName, sPrimaryKey,
                bAutonumericKey, bIgnoreGeometry, (string[])null);
        }
        /// <summary>
        /// Método para comprobar la proipiedades de conexión con una base de datos.
        /// </summary>
        /// <param name="oDbConnection">Conexión con la base de datos</param>
        internal static void CheckDbConnection(IDbConnection oDbConnection)
        {
            // A null or empty connection string does nothing. Interactive sessions open the
            // connection only when it is closed or broken; otherwise it is always closed and
            // reopened.
            if (oDbConnection != null && oDbConnection.ConnectionString.Length > 0)
                try
                {
                    // El tratamiento diferenciado es porque los estados fallan en pool connections originales,
                    // tanto dentro como fuera del entorno Studio, y el Open() es imprescindible.
                    if (Environment.UserInteractive)
                    {
                        if (oDbConnection.State == ConnectionState.Closed ||
                            oDbConnection.State == ConnectionState.Broken)
                            oDbConnection.Open();
                    }
                    else
                    {
                        try
                        { oDbConnection.Close(); }
                        catch { }
                        oDbConnection.Open();
                    }
                }
                catch (Exception oEx) { string m=oEx.Message;
                    // After any failure there is a one-second pause and one more Open whose errors
                    // are ignored, so the connection may still be closed on return.
                    Thread.Sleep(TimeSpan.FromSeconds(1.0));
                    try { oDbConnection.Open(); }
                    catch { }
                }
        }
        /// <summary>
        /// Método para actualizar los elementos asociados con un elemento base de datos.
        /// </summary>
        /// <param name="pProperties">Conjunto de propiedades</param>
        /// <param name="oExtent">Extensión del elemento</param>
        /// <param name="oDbConnection">Conexión con la base de datos</param>
        /// <param name="oDbTransaction">Transacción con la base de datos</param>
        /// <param name="bAddingRecord">Indica si se va añadir a la base de datos</param>
        /// <param name="sTableName">Nombre de la tabla</param>
        /// <param name="sKyFieldName">Nombre de la clave primaria</param>
        /// <param name="oRsKyProperty">Referencia a la propiedad que conserva el Key de BD</param>
        /// <param name="pErrMsg">Referencia que conserva el mensaje de error, si existe</param>
        internal static bool UpdateDbProperties(cProperty[] pProperties, cExtent oExtent, IDbConnection oDbConnection, IDbTransaction oDbTransaction,
            bool bAddingRecord, string sTableName, string sKyFieldName, cProperty oRsKyProperty, out string pErrMsg)
        {
            IDbCommand oDbCommand = null;
            int iPpLen = pProperties.GetLength(0), iPp;
            string sDbQuery = string.Empty;
            string sDbParam;
            cProperty oProperty = null;
            pErrMsg = null;

            // Make sure the connection is valid every time this method is called.
            CheckDbConnection(oDbConnection);

            // Actualizamos la extensión del elemento.
            if (oExtent != null)
            {
                // The extent columns are written into the properties before the SQL is built, so
                // they take part in the insert or update like any other value.
                if ((iPp = cProperty.IndexOfProperty("eminx", pProperties)) != -1)
                    pProperties[iPp].Value = oExtent.xLow;
                if ((iPp = cProperty.IndexOfProperty("eminy", pProperties)) != -1)
                    pProperties[iPp].Value = oExtent.yLow;
                if ((iPp = cProperty.IndexOfProperty("eminz", pProperties)) != -1)
                    pProperties[iPp].Value = oExtent.zLow;
                if ((iPp = cProperty.IndexOfProperty("emaxx", pProperties)) != -1)
                    pProperties[iPp].Value = oExtent.xHigh;
                if ((iPp = cProperty.IndexOfProperty("emaxy", pProperties)) != -1)
                    pProperties[iPp].Value = oExtent.yHigh;
                if ((iPp = cProperty.IndexOfProperty("emaxz", pProperties)) != -1)
                    pProperties[iPp].Value = oExtent.zHigh;
            }

            // Preparamos la sentencia SQL, especial atención a geometrias tipo BLOB.
            bool bHasValue = false;
            byte[] pBlobValue = null;
            // SQL Server binds the geometry by the name "@Geometry"; other providers use the
            // positional "?" placeholder.
            bool bSqlServer = (oDbConnection is System.Data.SqlClient.SqlConnection);
            if (bAddingRecord)
            {
                sDbQuery = string.Format("INSERT INTO [{0}] (", sTableName);
                // The column list takes only non-null values of the four supported types. The
                // value loop below uses the same filter, so columns and values stay aligned by
                // position.
                for (iPp = 0; iPp < iPpLen; iPp++)
                {
                    oProperty = pProperties[iPp];
                    if (oProperty.Value != null &&
                        (oProperty.Type == ePropertyTypes.Integer || oProperty.Type == ePropertyTypes.Double ||
                         oProperty.Type == ePropertyTypes.Geometry || oProperty.Type == ePropertyTypes.String))
                        sDbQuery += string.Format("[{0}], ", oProperty.Name);
                }
                sDbQuery = sDbQuery.Substring(0, sDbQuery.Length - 2) + ") VALUES (";
                for (iPp = 0; iPp < iPpLen; iPp++)
                {
                    oProperty = pProperties[iPp]; string sEscapedValue;
                    if (oProperty.Value != null)
                        switch (oProperty.Type)
                        {
                            case ePropertyTypes.Unknown:
                                break;
                            case ePropertyTypes.Integer:
                                sDbQuery += string.Format("{0}, ", oProperty.Value);
                                bHasValue = true;
                                break;
                            case ePropertyTypes.Double:
                                // Doubles are formatted with the English culture so that the
                                // decimal separator is '.', e.g. 1.5 rather than "1,5".
                                sDbQuery += string.Format(ClassHelper.EngCultureInfo, "{0}, ", oProperty.Value);
                                bHasValue = true;
                                break;
                            case ePropertyTypes.Geometry:
                                sDbQuery += bSqlServer ? "@Geometry, " : "?, ";
                                // Only one blob parameter is bound. With several geometry
                                // properties, the bytes of the last one are used for every
                                // placeholder.
                                pBlobValue = (byte[])oProperty.Value;
                                bHasValue = true;
                                break;
                            case ePropertyTypes.String:
                                sEscapedValue = oProperty.Value.ToString();
                                // Double quotes are first turned into single quotes, then every
                                // single quote is doubled. For example, a"b'c becomes a'b'c and
                                // then a''b''c.
                                if (sEscapedValue.IndexOf('"') != -1)
                                    sEscapedValue = sEscapedValue.Replace('"', '\'');
                                if (sEscapedValue.IndexOf('\'') != -1)
                                    sEscapedValue = sEscapedValue.Replace("'", "''");
                                sDbQuery += "'" + sEscapedValue + "', ";
                                bHasValue = true;
                                break;
                        }
                }
            }
            else
            {
                string sDbWhere = null;
                bool bKeyField = false;
                sDbQuery = string.Format("UPDATE [{0}] SET ", sTableName);
                for (iPp = 0; iPp < iPpLen; iPp++)
                {
                    oProperty = pProperties[iPp]; string sEscapedValue;
                    if (oProperty.Value != null)
                    {
                        // The key field is matched ignoring case. It never goes into the SET list.
                        bKeyField = (string.Compare(oProperty.Name, sKyFieldName, true) == 0);
                        switch (oProperty.Type)
                        {
                            case ePropertyTypes.Unknown:
                                continue;
                            case ePropertyTypes.Integer:
                                sDbParam = string.Format("[{0}]={1}, ", oProperty.Name, oProperty.Value);
                                break;
                            case ePropertyTypes.Double:
                                sDbParam = string.Format(ClassHelper.EngCultureInfo, "[{0}]={1}, ", new object[] { oProperty.Name, oProperty.Value });
                                break;
                            case ePropertyTypes.Geometry:
                                sDbParam = string.Format("[{0}]={1}, ", oProperty.Name, bSqlServer ? "@Geometry" : "?");
                                pBlobValue = (byte[])oProperty.Value;
                                bHasValue = true;
                                break;
                            case ePropertyTypes.String:
                                sEscapedValue = oProperty.Value.ToString();
                                if (sEscapedValue.IndexOf('"') != -1)
                                    sEscapedValue = sEscapedValue.Replace('"', '\'');
                                if (sEscapedValue.IndexOf('\'') != -1)
                                    sEscapedValue = sEscapedValue.Replace("'", "''");
                                sDbParam = string.Format("[{0}]='{1}', ","" + oProperty.Name + "", "" + sEscapedValue + "");
                                break;
                            default:
                                continue;
                        }
                        if (!bKeyField)
                        {
                            sDbQuery += sDbParam;
                            bHasValue = true;
                        }
                        else
                            sDbWhere = " WHERE (" + sDbParam;
                    }
                }
                // The key field's clause becomes the WHERE; its trailing ", " and the one on the
                // SET list are trimmed here and at execution. For example, "UPDATE [T] SET [a]=1,
                // " plus " WHERE ([id]=5, " ends as "UPDATE [T] SET [a]=1 WHERE ([id]=5);".
                // Without a non-null key field nothing is executed and false is returned.
                if (sDbWhere != null)
                    sDbQuery = sDbQuery.Substring(0, sDbQuery.Length - 2) + sDbWhere;
                else
                    bHasValue = false;
            }

            // Ejecutamos la orden en BD.
            if (bHasValue)
            {
                try
                {
                    oDbCommand = oDbConnection.CreateCommand();
                    oDbCommand.CommandType = CommandType.Text;
                    if (oDbTransaction != null)
                        oDbCommand.Transaction = oDbTransaction;
                    // Both statement forms end in ", ", and the last two characters are replaced
                    // by ");". For example, "INSERT INTO [T] ([a], [b]) VALUES (1, 'x', " becomes
                    // "... VALUES (1, 'x');".
                    oDbCommand.CommandText = sDbQuery.Substring(0, sDbQuery.Length - 2) + ");";
                    if (pBlobValue != null)
                    {
                        IDataParameter idParameter = AdoHelper.CreateParameter(oDbCommand, "@Geometry", typeof(byte[]), pBlobValue.GetLength(0));
                        idParameter.Value = pBlobValue;
                        oDbCommand.Parameters.Add(idParameter);
                        oDbCommand.Prepare();
                    }
                    oDbCommand.ExecuteNonQuery();
                    oDbCommand.Parameters.Clear();

                    // Añadimos el valor del campo KeyField (importante para la sincronización).
                    if (oRsKyProperty != null && oRsKyProperty.Value == null)
                    {
                        // Hay que quitar el parámetro porque no deja lanzar el SQL.
                        if (pBlobValue != null)
                            oDbCommand.Prepare();
                        // The key is read back only when the caller's key property is still empty,
                        // which is the case after inserting with a database-generated key. The
                        // parameters are cleared first, and the command is prepared again when a
                        // blob was bound.
                        oRsKyProperty.Value = AdoHelper.GetLastIdentity(oDbConnection, oDbCommand, sTableName, sKyFieldName);
                    }

                    oDbCommand.Dispose();
                    return true;
                }
                catch (Exception e)
                {
                    // On error the message carries the time, the SQL text and the provider
                    // message, and false is returned instead of throwing.
                    pErrMsg = string.Format("### ERROR: UpdateDbProperties(). {0}:\n SQL: '{1}'\n MSG: {2}", DateTime.Now.ToString(), oDbCommand.CommandText, e.Message);
                    if (oDbCommand != null) oDbCommand.Dispose();
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Método para actualizar los elementos asociados con un elemento base de datos.
        /// </summary>
        /// <param name="oProperties">Conjunto de propiedades</param>
        /// <param name="oExtent">Extensión del elemento</param>
        /// <param name="oDbConnection">Conexión con la base de datos</param>
        /// <param name="oDbTransaction">Transacción con la base de datos</param>
        /// <param name="bAddingRecord">Indica si se va añadir a la base de datos</param>
        /// <param name="sTableName">Nombre de la tabla</param>
        /// <param name="sKyFieldName">Nombre de la clave primaria</param>
        /// <param name="oRsKyProperty">Referencia a la propiedad que conserva el Key de BD</param>
        /// <param name="pErrMsg">Referencia que conserva el mensaje de error, si existe</param>
        internal static bool UpdateDbProperties(ArrayList oProperties, cExtent oExtent, IDbConnection oDbConnection, IDbTransaction oDbTransaction,
            bool bAddingRecord, string sTableName, string sKyFieldName, cProperty oRsKyProperty, out string pErrMsg)
        {
            // The ArrayList must hold only cProperty items, otherwise ToArray throws
            // InvalidCastException.
            return UpdateDbProperties((cProperty[])oProperties.ToArray(typeof(cProperty)),
                oExtent, oDbConnection, oDbTransaction, bAddingRecord, sTableName, sKyFieldName, oRsKyProperty, out pErrMsg);
        }
        internal static bool DeleteDbRecord(IDbConnection oDbConnection, string sTableName, string sKyFieldName, object oKyValue)
        {
            // A null key returns false without touching the database.
            if (oKyValue == null)
                return false;

            // String keys are quoted with single quotes doubled, e.g. it's becomes 'it''s'. Other
            // keys are formatted with the English culture.
            string sSql = string.Format(ClassHelper.EngCultureInfo, "DELETE FROM [{0}] WHERE [{1}]={2};", sTableName,
                sKyFieldName, oKyValue.GetType() == typeof(string) ? "'" + oKyValue.ToString().Replace("'", "''") + "'" : oKyValue);

            IDbCommand oDbCmd = oDbConnection.CreateCommand();
            try
            {
                oDbCmd.CommandType = CommandType.Text;
                oDbCmd.CommandText = sSql;
                oDbCmd.ExecuteNonQuery();
                return true;
            }
            catch(Exception e)
            {
                string sex = e.Message;
                // Any failure returns false; the command is disposed in every case.
                return false;
            }
            finally
            { oDbCmd.Dispose(); }
        }
        /// <summary>
        /// Método que indica si un determinado proveedor implementa el sistema de versiones de ESRI GDB 9x.3 y 9x.2.
        /// </summary>
        /// <returns>Indica si el versionado Geodatabase-ESRI 9x.3 y 9x.2 está habilitado.</returns>
        public virtual bool CanVersioning()
        {
            return false;
        }
        /// <summary>
        /// Método que obtiene el listado de versiones disponibles para su commit/reconcile.
        /// </summary>
        /// <returns>Listado de nombres de versión</returns>
        public virtual string[] AvailableVersions(bool bFromVersionBase)
        {
            return null;
        }
        /// <summary>
        /// Método que indica si el nombre de fuente Gis indicado corresponde 
        /// de un driver Gis externo a la bibliteca mediante interface (GisProvider).
        /// </summary>
        public static bool IsKindOfSourceGisProvider(string sSourceName)
        {
            // A null name, or one without "gisprovider=" (any case), gives false.
            return (sSourceName == null || sSourceName.ToLower().IndexOf("gisprovider=") == -1) ? false : true;
        }
        /// <summary>
        /// Método que obtiene el driver-proveedor de datos Gis externo
        /// a la bibloteca mediante interface (GisProvider).
        /// </summary>
        public static IGisRecordsetProvider RcstOfSourceGisProvider(string sSourceName,
            out string pProgramData, out Hashtable pProgramArgs)
        {
            string sAssemblyFile = null;
            pProgramData = null;
            pProgramArgs = new Hashtable();

            if (IsKindOfSourceGisProvider(sSourceName))
            {
                // Example: "GisProvider=C:\p.dll;FeatureName=Roads;Mode=ro" gives assembly
                // "C:\p.dll", program data "Roads" and arguments {Mode: "ro"}.
                string[] arSplits = sSourceName.Split(new char[] { ';' });
                for (int i = 0, iIALen = arSplits.GetLength(0); i < iIALen; i++)
                {
                    string[] arSplit;
                    // Pairs with fewer than two parts are skipped. Extra arguments keep everything
                    // after the first '=', so their values may contain '=', while GisProvider and
                    // FeatureName/SourceName take only the text up to the next '='.
                    if ((arSplit = arSplits[i].Split(new char[] { '=' })).GetLength(0) < 2)
                        continue;
                    if (string.Compare(arSplit[0], "GisProvider", true) == 0)
                        sAssemblyFile = arSplit[1];
                    else if (string.Compare(arSplit[0], "FeatureName", true) == 0 ||
                             string.Compare(arSplit[0], "SourceName", true) == 0)
                        pProgramData = arSplit[1];
                    else
                        pProgramArgs.Add(arSplit[0], arSplits[i].Substring(arSplit[0].Length + 1));
                }

                // A provider is created only when the assembly file exists and a feature or source
                // name was given. Otherwise null is returned, and RcstOfSource falls back to the
                // built-in types.
                if (sAssemblyFile != null && sAssemblyFile.Length > 0 && File.Exists(sAssemblyFile) &&
                    pProgramData != null && pProgramData.Length > 0)
                {
                    // The first exported type implementing IGisRecordsetProvider is created
                    // through its parameterless constructor. The assembly loaded by LoadFile stays
                    // in the process.
                    Assembly pAssembly = Assembly.LoadFile(sAssemblyFile);
                    Type[] arTypeList = pAssembly.GetExportedTypes();
                    foreach (Type pTypeIt in arTypeList)
                        if (ClassHelper.IsInterfaceOfType(pTypeIt, typeof(IGisRecordsetProvider)))
                            return (IGisRecordsetProvider)Activator.CreateInstance(pTypeIt);
                }
            }
            return null;
        }
        /// <summary>
        /// Método que obtiene el driver-proveedor de datos Gis externo
        /// a la bibloteca mediante interface (GisProvider).
        /// </summary>
        public static IGisRecordsetProvider RcstOfSourceGisProvider(string sSourceName)
        {
            string sProgramData;
            Hashtable pProgramArgs;
            return RcstOfSourceGisProvider(sSourceName, out sProgramData, out pProgramArgs);
        }
        /// <summary>
        /// Método que indica si el recordset para consulta dispone de paleta de colores.
        /// </summary>
        public virtual bool HasColorPalette()
        {
            return false;
        }
        /// <summary>
        /// Método que obtiene la paleta de colores del recordset para consulta.
        /// </summary>
        public virtual int[] GetColorPalette()
        {
            return null;
        }
    }
}
