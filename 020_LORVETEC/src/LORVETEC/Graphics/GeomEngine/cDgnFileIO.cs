using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.Win32;
using LORVETEC.Utils;

#pragma warning disable 169
namespace LORVETEC.Graphics.GeomEngine
{
    /// <summary>
    /// Lectura y escritura de ficheros DGN como recordset.
    /// </summary>
    internal class cDgnFileIO : IGisRecordset, IDisposable
    {
        #region Tipos, constantes y estructuras

        private const int DGNT_CELL_HEADER = 0x0002;
        private const int DGNT_LINE = 0x0003;
        private const int DGNT_LINE_STRING = 0x0004;
        private const int DGNT_SHAPE = 0x0006;
        private const int DGNT_CURVE = 0x000b;
        private const int DGNT_COMPLEX_CHAIN_HEADER = 0x000c;
        private const int DGNT_COMPLEX_SHAPE_HEADER = 0x000e;
        private const int DGNT_ELLIPSE = 0x000f;
        private const int DGNT_ARC = 0x0010;
        private const int DGNT_TEXT = 0x0011;
        private const int DGNT_SHARED_CELL_ELEM = 0x0023;
        private const int DGNT_GROUP_HOLE = 0x0063;

        private const int DGNSUT_SOLID = 0x0000;

        /// <summary>
        /// Set on a complex header in CreateSplitElement when a polygon ring is a hole.
        /// </summary>
        private const int DGNPF_HOLE = 0x8000;

        /// <summary>
        /// Creation flags are combined with bitwise OR.
        /// </summary>
        private const int DGNCF_USE_SEED_UNITS = 0x0001;
        private const int DGNCF_USE_SEED_ORIGIN = 0x0002;
        private const int DGNCF_COPY_SEED_FILE_COLOR_TABLE = 0x0004;
        private const int DGNCF_COPY_WHOLE_SEED_FILE = 0x0008;

        #endregion

        #region .NET CLR Library Entry Points

        /// <summary>
        /// Lee cabecera de fichero DGN y devulve puntero a estructura interna.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr DGNOpen([MarshalAs(UnmanagedType.LPStr)]string sFileName, int iUpdate);

        /// <summary>
        /// Crea un nuevo fichero DGN.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr DGNCreate([MarshalAs(UnmanagedType.LPStr)]string sFileName, [MarshalAs(UnmanagedType.LPStr)]string sSeedFile,
            int iCreationFlags, double dOriginX, double dOriginY, double dOriginZ, int iMasterUnitPerSubUnit, int iUORPerSubUnit,
            [MarshalAs(UnmanagedType.LPStr)]string sMasterUnits, [MarshalAs(UnmanagedType.LPStr)]string sSubUnits);

        /// <summary>
        /// Libera memoria no administrada aplicada sobre la estructura interna asociada a un DGN.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern void DGNClose(IntPtr hDGN);

        /// <summary>
        /// Obtiene el extent x,y,z de un fichero dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern void DGNGetExtents(IntPtr hDGN, double[] pExtent);

        /// <summary>
        /// Obtiene la dimension de un fichero dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetDimension(IntPtr hDGN);

        /// <summary>
        /// Obtiene el offset x,y,z de un fichero dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetOrigin(IntPtr hDGN, double[] pOrigin);

        /// <summary>
        /// Obtiene precision de un DGN
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern double DGNGetPrecision(IntPtr hDGN);

        /// <summary>
        /// Obtiene el RGB de un color especificado por su indice
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetColorRGB(IntPtr hDGN, int index_color);

        /// <summary>
        /// Obtiene le numero de elementos de un fichero dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementCount(IntPtr hDGN);

        /// <summary>
        /// Obtiene el array con la posicion de cada elemento de un fichero dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetIposArray([In]IntPtr hDGN, int[] pIposArray);

        /// <summary>
        /// Lee cabecera de elemento dgn y devuelve dirección de memoria asociada.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr DGNReadElementHeader(IntPtr hDGN);

        /// <summary>
        /// Lee elemento dgn y devuelve dirección de memoria asociada.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr DGNReadElement2(IntPtr hDGN);

        /// <summary>
        /// Obtiene las coordenadas del menor rectangulo que contiene el elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNReadElementExtents(IntPtr hDGN, IntPtr psElement, double[] pExtents);

        /// <summary>
        /// Obtiene feature asociado al elemento actual.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNReadElementFeature(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Obtiene mslink asociado al elemento actual.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNReadElementMslink(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Read as field 19 (mstable).
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNReadElementMstable(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Obtiene la numero de atributos asociados a un elemento dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNReadElementAttrCount(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Obtiene el array de atributos asociados a un elemento dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNReadElementAttributes2(IntPtr hDGN, IntPtr psElement, int[] pAttributes);

        /// <summary>
        /// Liberar la memoria no administrada asociada una estructura de elemento dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNFreeElement(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Posicionar sobre un elemento dgn.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGotoElement(IntPtr hDGN, int element_id);

        /// <summary>
        /// Obtener tipo, numero de puntos y numero de particiones del elemento especificado.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementDef(IntPtr hDGN, IntPtr psElement, ref int pElemType, ref int pNumPoints, ref int pNumParts);

        /// <summary>
        /// Obtener la definición del elemento especificado.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementGeometry(IntPtr hDGN, IntPtr psElement, double[] pPoints, int[] pIxParts);

        /// <summary>
        /// Obtiene la posicion del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementFpos(IntPtr psElement);

        /// <summary>
        /// Obtiene el nivel del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementLevel(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Obtiene el color del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementColor(IntPtr hDGN,IntPtr psElement);

        /// <summary>
        /// Obtiene el estilo del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementStyle(IntPtr hDGN,IntPtr psElement);

        /// <summary>
        /// Obtiene el ancho de linea del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementWeight(IntPtr hDGN,IntPtr psElement);

        /// <summary>
        /// Obtiene el identificador de fuente del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementFontID(IntPtr psElement);

        /// <summary>
        /// Obtiene la justificacion del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementJustification(IntPtr psElement);

        /// <summary>
        /// Obtiene rotacion del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern double DGNGetElementRotation(IntPtr psElement);

        /// <summary>
        /// Obtiene la altura del elemento actual de un fichero dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern double DGNGetElementHeight(IntPtr psElement);

        /// <summary>
        /// Obtiene los factores de escala nominal del elemento de tipo celda
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNGetElementCellScale(IntPtr psElement, ref  double pXscale, ref double pYscale);

        /// <summary>
        /// Obtiene el nombre de la celda del elemento de tipo celda
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall),SuppressUnmanagedCodeSecurity]
        private static extern IntPtr DGNGetElementCellName(IntPtr psElement);

        /// <summary>
        /// Returns a pointer to ANSI text. GetFieldValue copies it with PtrToStringAnsi and never
        /// frees it.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private static extern IntPtr DGNGetElementText(IntPtr psElement);

        #endregion

        #region Dgn File Writng

        /// <summary>
        /// Modificar caracteristicas de un elemento antes de escribirlo
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int DGNUpdateElemCore(IntPtr hDGN,IntPtr psElement,int iLevel,int iGraphicGroup,int iColor,int iWeight,int iStyle);

        /// <summary>
        /// Nuevo elemento que representa un multipuntos.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall),SuppressUnmanagedCodeSecurity]
        private unsafe static extern IntPtr DGNCreateMultiPointElem(IntPtr hDGN, int eGeometryType, int iPointCount, void* pPoints);

        /// <summary>
        /// Añadir atributos de enlace a un elemento.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private unsafe static extern IntPtr DGNAddRawAttrLink(IntPtr hDGN, IntPtr psElement, int iLinkCount, byte* pLinkData);

        /// <summary>
        /// Definir un elemento complejo a partir de un grupo de elementos.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private unsafe static extern IntPtr DGNCreateComplexHeaderFromGroup(IntPtr hDGN, int eGeometryType, int nSurfType, int iNumElements, void* psElements);

        /// <summary>
        /// Definir un elemento complejo-celda a partir de un grupo de elementos.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private unsafe static extern IntPtr DGNCreateComplexCellFromGroup(IntPtr hDGN, string sHeaderName, int mainElementLevel, double dScaleX, double dScaleY, double dRotation, int iNumElements, void* psElements);

        /// <summary>
        /// Definir un elemento de texto.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private static extern IntPtr DGNCreateTextElem2(IntPtr hDGN, string sText, int iFontID, int eJustification, double dHeight, double dRotation, double dOriginX, double dOriginY, double dOriginZ);

        /// <summary>
        /// Definir un arco o elipse de revolución de una esfera.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private static extern IntPtr DGNCreateArcElem2(IntPtr hDGN, int nType, double dOriginX, double dOriginY, double dOriginZ,
            double dPrimaryAxis, double dSecondaryAxis, double dStartAngle, double dSweepAngle, double dRotation);

        /// <summary>
        /// Escribir un elemento dgn
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private static extern int DGNWriteElement2(IntPtr hDGN, IntPtr psElement);

        /// <summary>
        /// Borra un elemento de un fichero DGN.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private static extern int DGNDeleteElement2(IntPtr hDGN, int element_id);

        /// <summary>
        /// Obtiene la definición RGB de los colores de la paleta
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        private static extern int DGNGetColorPaletteRGB(IntPtr hDGN, int[] colors);

        #endregion

        #region IGisRecordset members

        /// <summary>
        /// The native file handle, owned by this object. IntPtr.Zero means no file is open.
        /// </summary>
        private IntPtr m_oFstream = IntPtr.Zero;
        /// <summary>
        /// The native element loaded by SetCurrentFpos, owned here. It is freed before another
        /// element is loaded and on Close.
        /// </summary>
        private IntPtr m_pHdrElement = IntPtr.Zero;
        private bool m_bHdrElementComplete = false;
        /// <summary>
        /// The file position of each record by index. -1 marks a deleted record.
        /// </summary>
        private ArrayList m_mElmsIpos = null;
        private cExtent m_oExtent;
        private bool m_bRedefineCELLs = false;
        private bool m_bRedefineJTXTs = false;
        private cEcfConfiguration m_oEcfContext = null;
        private bool m_bIgnoreSaveATTRs = false;
        private string m_sFileName = string.Empty;
        private tPoint3D m_oOrgToUOR = tPoint3D.Empty;
        private double m_dDivToUOR = 1000;
        private string m_sUstationFile = string.Empty;
        private string m_sCellFile = string.Empty;

        public cDgnFileIO()
        {
            m_oExtent = new cExtent(true);
        }

        /// <summary>
        /// The finalizer closes the file the same way as Dispose, which may include running the
        /// external programs.
        /// </summary>
        ~cDgnFileIO()
        {
            Dispose();
        }
        
        /// <summary>
        /// Eliminar objetos no administrados que no puedan liberar lo obetos administrados (Close, destructor)
        /// </summary>
        public void Dispose()
        {
            // Close runs only while a handle is open, so a second Dispose does nothing.
            if (IsOpen())
            {
                Close();
            }
        }

        /// <summary>
        /// Abrir un fichero para lectura y utilización intensiva.
        /// </summary>
        /// <param name="sSourceName">Camino y nombre del fichero DGN.</param>
        /// <param name="bReadOnly">Acceso en modo solo lectura.</param>
        /// <param name="oUserParameters">Parametros de usuario: "EcfContext" - Cadena con fichero de configuracion DGN o instancia de ConfigContext.</param>
        /// <returns>true si se ha podido abrir el fichero</returns>
        public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
        {
            if (m_oFstream != IntPtr.Zero)
            {
                throw new Exception("Ya existe un fichero DGN abierto. Ciérrelo antes de abrir otro.");
            }
            // Open and Create both apply this same extension check before using the name.
            if (Path.GetExtension(sSourceName).ToLower().IndexOf(".dgn") != -1)
            {
                sSourceName = Path.ChangeExtension(sSourceName, ".dgn");
            }
            try
            {
                // The native flag is 1 for update mode and 0 for read-only.
                m_oFstream = DGNOpen(sSourceName, (bReadOnly ? 0 : 1));
                m_pHdrElement = IntPtr.Zero;
                m_sFileName = sSourceName;
                // Counting right after opening also loads the file extent, origin, precision and
                // position list, and leaves the first element loaded.
                int iNumRecord = GetRecordCount();
                if (iNumRecord > 0)
                {
                    SetCurrentFpos(0, true);
                }
            }
            catch (Exception e)
            {
                // Any partial open is closed before the exception is wrapped with the file name.
                if (m_oFstream != IntPtr.Zero)
                {
                    Close();
                }
                throw new Exception(String.Format("No ha sido posible abrir el fichero DGN ({0})\nError={1}", sSourceName, e.Message));
            }
            m_oEcfContext = null;
            if (oUserParameters != null && oUserParameters.ContainsKey("EcfContext"))
            {
                object oValue = oUserParameters["EcfContext"];
                if (oValue is string)
                {
                    m_oEcfContext = new cEcfConfiguration((oValue as string));
                }
                else if (oValue is cEcfConfiguration)
                {
                    m_oEcfContext = (oValue as cEcfConfiguration);
                }
            }
            // A zero handle from the native open returns false instead of throwing.
            if (m_oFstream != IntPtr.Zero)
            {
                GetTableDef();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Crear un nuevo fichero para lectura y escritura o solo escritura intensiva.
        /// </summary>
        /// <param name="sSourceName">Camino y nombre del fichero DGN.</param>
        /// <param name="oSeedRecordset">Puntero a fichero origen del que copiar la definición geodésica si el parámetro "SeedFile" no está definido.</param>
        /// <param name="oUserParameters">Parametros de usuario: "SeedFile" - Cadena. Se copiará en el destino.
        /// "Origin" - Instancia de tPoint3D. Se le sumará a las coordenadas.
        /// "Precision" - Double. Se usará como factor de división para escribir coordenadas (ej. Si precisión = 1 --> 1 milímetro, 100 --> 1 centésima de milímetro.
        /// "EcfContext" - Cadena con fichero de configuracion DGN o instancia de ConfigContext.
        /// "CellFile" - Nombre de fichero DGN del que copiar definición de celdas.
        /// "UstationFile" - Nombre de instalación del programa ustation.exe
        /// "TextsForUsview" - Si true, se marcan los textos con justificación bottom y left </param>
        /// <returns>true si se ha podido crear el fichero</returns>
        public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
        {
            // cerrar. Si alguien ya había abierto el fichero, no se permite crearlo.
            if (m_oFstream != IntPtr.Zero)
            {
                throw new Exception("Ya existe un fichero DGN abierto. Ciérrelo antes de crear otro.");
            }
            if (Path.GetExtension(sSourceName).ToLower().IndexOf(".dgn") != -1)
            {
                sSourceName = Path.ChangeExtension(sSourceName, ".dgn");
            }
            // borrar el fichero destino si existe
            if (File.Exists(sSourceName))
            {
                // An existing target file is deleted before creation.
                File.Delete(sSourceName);
            }

            // MicroStation UV: parametros propios
            m_bRedefineCELLs = false;
            if (oUserParameters != null && oUserParameters.ContainsKey("UstationFile"))
            {
                m_sUstationFile = (string)oUserParameters["UstationFile"];
            }
            if (oUserParameters != null && oUserParameters.ContainsKey("CellFile"))
            {
                m_sCellFile = (string)oUserParameters["CellFile"];
                string[] mPathParts = m_sCellFile.Split(';');
                if (mPathParts != null && mPathParts.GetLength(0) > 1)
                {
                    int i = 0;
                    int n = mPathParts.GetLength(0);
                    m_sCellFile = string.Empty;
                    while (i < n)
                    {
                        if (mPathParts[i].Length > 0)
                        {
                            if (m_sCellFile.Length <= 0)
                            {
                                m_sCellFile = mPathParts[i];
                            }
                            else
                            {
                                m_sUstationFile = mPathParts[i];
                            }
                        }
                        ++i;
                    }
                }
                // An unreachable cell file is cleared, so Close later skips the cell update.
                if (!File.Exists(m_sCellFile))
                {
                    m_sCellFile = String.Empty;
                }
            }
            m_sUstationFile = LocateUstationFile(m_sUstationFile);

            m_bRedefineJTXTs = false;
            if (oUserParameters != null && oUserParameters.ContainsKey("TextsForUsview"))
            {
                string sTextsForUsview = oUserParameters["TextsForUsview"].ToString().ToLower();
                m_bRedefineJTXTs = (File.Exists(m_sUstationFile) && (sTextsForUsview == "true" || sTextsForUsview == "1"));
            }

            // "IgnoreUSATTR" accepts "true" or "1", in any letter case.
            m_bIgnoreSaveATTRs = false;
            if (oUserParameters != null && oUserParameters.ContainsKey("IgnoreUSATTR"))
            {
                string sIgnoreSaveATTRs = oUserParameters["IgnoreUSATTR"].ToString().ToLower();
                m_bIgnoreSaveATTRs = (sIgnoreSaveATTRs == "true" || sIgnoreSaveATTRs == "1");
            }

            m_oEcfContext = null;
            if (oUserParameters != null && oUserParameters.ContainsKey("EcfContext"))
            {
                object oValue = oUserParameters["EcfContext"];
                if (oValue is string)
                {
                    m_oEcfContext = new cEcfConfiguration((oValue as string));
                }
                else if (oValue is cEcfConfiguration)
                {
                    m_oEcfContext = (oValue as cEcfConfiguration);
                }
            }
            // obtener el fichero seed de usuario o copiarlo del ecf
            string sSeedFile = FileHelper.GetTempFileName("dgn");
            if (oUserParameters != null && oUserParameters.ContainsKey("SeedFile"))
            {
                File.Copy((string)oUserParameters["SeedFile"], sSeedFile);
            }
            else if (oSeedRecordset is cDgnFileIO)
            {
                sSeedFile = oSeedRecordset.GetSourceName();
            }
            else
            {
                ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
                if (!ResourceHelper.SaveFile((oSeedRecordset.Is3D() ? "DgnTemplate3D.dgn" : "DgnTemplate2D.dgn"), sSeedFile))
                {
                    return false;
                }
            }
            // crear y cerrar el dgn destino
            try
            {
                // Both "Origin" and "Precision" are needed for a new model. Precision is cast to
                // int and passed as master units per sub-unit, with one UOR per sub-unit, so 100
                // passes 100.
                if (oUserParameters != null && oUserParameters.ContainsKey("Origin") && oUserParameters.ContainsKey("Precision"))
                {
                    // crear nuevo modelo
                    m_oOrgToUOR = new tPoint3D(oUserParameters["Origin"]);
                    m_dDivToUOR = ClassHelper.ToDouble(oUserParameters["Precision"]);
                    m_oFstream = DGNCreate(sSourceName, sSeedFile, DGNCF_COPY_WHOLE_SEED_FILE, m_oOrgToUOR.x, m_oOrgToUOR.y, m_oOrgToUOR.z, (int)m_dDivToUOR, 1, "MU", "SU");
                    if (oSeedRecordset is cDgnFileIO && !oUserParameters.ContainsKey("SeedFile"))
                    {
                        sSeedFile = string.Empty;
                    }
                }
                else if (oSeedRecordset is cDgnFileIO)
                {
                    // copiar fichero
                    m_oFstream = DGNCreate(sSourceName, sSeedFile, (DGNCF_USE_SEED_ORIGIN | DGNCF_USE_SEED_UNITS | DGNCF_COPY_SEED_FILE_COLOR_TABLE), m_oOrgToUOR.x, m_oOrgToUOR.y, m_oOrgToUOR.z, (int)m_dDivToUOR, 1, "MU", "SU");
                    // Clearing the name keeps the finally block from deleting the seed recordset's
                    // own file.
                    sSeedFile = string.Empty;
                }
                else
                {
                    // Without origin and precision and without a DGN seed, the prepared template
                    // is moved into place and no native create happens.
                    File.Move(sSeedFile, sSourceName);
                    sSeedFile = string.Empty;
                }
            }
            finally
            {
                // The handle from creation is closed because the file is reopened in update mode
                // by Open below.
                if (m_oFstream != IntPtr.Zero)
                {
                    DGNClose(m_oFstream);
                    m_oFstream = IntPtr.Zero;
                }
                if (sSeedFile.Length > 0 && File.Exists(sSeedFile))
                {
                    File.Delete(sSeedFile);
                }
            }
            // abrir en modo actualizacón
            return Open(sSourceName, false, oUserParameters);
        }

        /// <summary>
        /// Libera los recursos abiertos por si alguien se ha dejado el fichero abierto.
        /// </summary>
        public override void Close()
        {
            // Steps run in this order: the loaded element is freed while the file handle still
            // exists, since DGNFreeElement takes it. Then the handle is closed. The external
            // programs run only after that, because they open the file by its path.
            if (m_oFields != null)
            {
                m_oFields.Clear();
                m_oFields = null;
            }
            // liberar cabecera de elemento cargado
            if (m_pHdrElement != IntPtr.Zero)
            {
                DGNFreeElement(m_oFstream, m_pHdrElement);
                m_pHdrElement = IntPtr.Zero;
            }
            // cerrar fichero DGN
            if (m_oFstream != IntPtr.Zero)
            {
                DGNClose(m_oFstream);
                m_oFstream = IntPtr.Zero;
            }
            // MicroStation UV: finalizar escritura
            if (m_bRedefineCELLs)
            {
                if (File.Exists(m_sCellFile))
                {
                    ExecuteUstationProgram(m_sFileName, m_sUstationFile, "procele.ma", new string[] {"te:2", "/updcell:" + Win32.Win32.GetShortPathName2(m_sCellFile)});
                    // This removes every .lis file in the drawing's folder, not only ones made by
                    // this run.
                    FileUtils.DeleteFiles(Path.GetDirectoryName(m_sFileName) + "\\*.lis");
                }
				m_sCellFile = string.Empty;
                m_bRedefineCELLs = false;
            }
            if (m_bRedefineJTXTs)
            {
                // Close blocks until each external program exits.
                ExecuteUstationProgram(m_sFileName, m_sUstationFile, "TCSetJust.ma");
                m_bRedefineJTXTs = false;
            }
            // borrar info relativa al fichero.
            m_sFileName = string.Empty;
            // The position list is kept here.
            m_iRecordCount = m_iRecordIndex = 0;
            m_oExtent.Dummy();
        }

        /// <summary>
        /// True si hay un fichero abierto
        /// </summary>
        public override bool IsOpen()
        {
            return m_oFstream != IntPtr.Zero;
        }

        /// <summary>
        /// Metodo auxiliar que devuelve el nombre completo del datasource asociado a este objeto.
        /// </summary>
        public override string GetSourceName()
        {
            return m_sFileName;
        }

        /// <summary>
        /// Metodo auxiliar que devuelve el nombre del recordset asociado a este objeto.
        /// </summary>
        /// <returns></returns>
        public override string GetTableName()
        {
            return Path.GetFileNameWithoutExtension(m_sFileName);
        }

        /// <summary>
        /// Obtener la definicion de los campos que lleva cada elemento.
        /// </summary>
        public override cFieldsDef GetTableDef()
        {
            // The field list is built once per open file. Its order defines the indexes used in
            // GetFieldValue, so new fields must go at the end.
            if (m_oFields == null && m_oFstream != IntPtr.Zero)
            {
                m_oFields = new cFieldsDef();
                m_oFields.Add(new cFieldDef("shape", ePropertyTypes.Geometry));   // Metodo auxiliar para leer la geometría del elemento.
                m_oFields.Add(new cFieldDef("fpos", ePropertyTypes.Integer));       // Posición en el fichero físico (o virtual).
                m_oFields.Add(new cFieldDef("feature", ePropertyTypes.Integer));    // Código de feature (shape binario).
                m_oFields.Add(new cFieldDef("mslink", ePropertyTypes.Integer));     // Referéncia al campo objectid.
                m_oFields.Add(new cFieldDef("attributes", ePropertyTypes.IntegerP));  // Array de atributos para texto.
                m_oFields.Add(new cFieldDef("level", ePropertyTypes.Integer));
                m_oFields.Add(new cFieldDef("color", ePropertyTypes.Integer));
                m_oFields.Add(new cFieldDef("style", ePropertyTypes.Integer));
                m_oFields.Add(new cFieldDef("weight", ePropertyTypes.Integer));
                m_oFields.Add(new cFieldDef("text", ePropertyTypes.String, 255));     // Textos y nombres de celdas.
                m_oFields.Add(new cFieldDef("height", ePropertyTypes.Double));        // Altura nominal de los textos
                m_oFields.Add(new cFieldDef("font", ePropertyTypes.String, 32));      // Nombre de font
                m_oFields.Add(new cFieldDef("rotation", ePropertyTypes.Double));      // Angulo de rotación en grados
                m_oFields.Add(new cFieldDef("justification", ePropertyTypes.Integer));  // Justificación del texto
                m_oFields.Add(new cFieldDef("rgbcolor", ePropertyTypes.Integer));      // RGB Color
                m_oFields.Add(new cFieldDef("symbol", ePropertyTypes.String, 32));    // Nombre de celda
                m_oFields.Add(new cFieldDef("xscale", ePropertyTypes.Double));        // Escala X de celda
                m_oFields.Add(new cFieldDef("yscale", ePropertyTypes.Double));        // Escala Y de celda
                m_oFields.Add(new cFieldDef("idfont", ePropertyTypes.Integer));         // Identificador de font
                m_oFields.Add(new cFieldDef("mstable", ePropertyTypes.Integer));        // Tabla física asociada al elemento, con independencia de si a esta la asociase algún atributo
            }
            return m_oFields;
        }

        #region Registros

        /// <summary>
        /// Obtener el numero total de registros de la tabla o capa asociada al fichero.
        /// </summary>
        public override int GetRecordCount()
        {
            // Counting is lazy. Zero is treated as not yet counted, so a file with no elements is
            // queried again on every call. A quadtree header, when it lists positions, is used
            // instead of scanning the native file.
            if (m_oFstream != IntPtr.Zero && m_iRecordCount <= 0)
            {
                int[] mRecordFposList = null;
                if (IGisRecordset.ReadQuadTreeHeader(m_sFileName, ref m_oExtent, ref m_iRecordCount, ref mRecordFposList))
                {
                    // si hay registros en el qt, se copian de él
                    if (mRecordFposList != null && m_iRecordCount > 0)
                    {
                        m_mElmsIpos = new ArrayList(m_iRecordCount);
                        m_mElmsIpos.AddRange(mRecordFposList);
                        mRecordFposList = null;
                        return m_iRecordCount;
                    }
                    m_iRecordCount = 0;
                    m_oExtent.Dummy();
                }
                // The position list is rebuilt from the file.
                if (m_mElmsIpos == null)
                {
                    m_mElmsIpos = new ArrayList();
                }
                else
                {
                    m_mElmsIpos.Clear();
                }
                int iDimension = DGNGetDimension(m_oFstream);

                double[] mValues = new double[6];
                // The native extents come as six values: x, y, z low, then x, y, z high. In a 2D
                // file z is forced to 0.
                DGNGetExtents(m_oFstream, mValues);
                m_oExtent.xLow = mValues[0];    m_oExtent.xHigh = mValues[3];
                m_oExtent.yLow = mValues[1];    m_oExtent.yHigh = mValues[4];
                m_oExtent.zLow = (iDimension == 3 ? mValues[2] : 0);
                m_oExtent.zHigh = (iDimension == 3 ? mValues[5] : 0);

                double[] mOrigenValues = new double[3];
                DGNGetOrigin(m_oFstream, mOrigenValues);
                // Origin and precision are taken from the file here. This replaces any values
                // given as "Origin" and "Precision" when the file was created.
                m_oOrgToUOR.x = mOrigenValues[0];
                m_oOrgToUOR.y = mOrigenValues[1];
                m_oOrgToUOR.z = mOrigenValues[2];
                m_dDivToUOR = DGNGetPrecision(m_oFstream);

                m_iRecordCount = DGNGetElementCount(m_oFstream);
                // Si hay elementos, el array de posiciones de cada uno de ellos
                if (m_iRecordCount > 0)
                {
                    int[] mElmsIpos = new int[m_iRecordCount];
                    DGNGetIposArray(m_oFstream, mElmsIpos);
                    m_mElmsIpos.AddRange(mElmsIpos);
                }
            }
            return m_iRecordCount;
        }

        /// <summary>
        /// Devolver el valor del campo del elemento posicionado actualmente.
        /// </summary>
        /// <param name="index">Identificador del campo (Access a través de EDefFields)</param>
        public override object GetFieldValue(int index)
        {
            // The index is the field's position in GetTableDef, not a native type. Indexes not
            // handled here return 0. Shape returns -1 because geometry is read through GetElement.
            // All reads use the element loaded by the last MoveTo or GetElement call.
            switch (index)
            {
                case 0: return -1;      // shape
                case 1: return DGNGetElementFpos(m_pHdrElement);    // fpos
                case 2: return DGNReadElementFeature(m_oFstream, m_pHdrElement); // feature
                case 3: return DGNReadElementMslink(m_oFstream, m_pHdrElement);  // mslink
                case 19: return DGNReadElementMstable(m_oFstream, m_pHdrElement); // mstable
                case 4:  // atributos
                    {
                        int iAttrCount = DGNReadElementAttrCount(m_oFstream, m_pHdrElement);
                        int[] mAttributes = null;
                        if (iAttrCount > 0)
                        {
                            mAttributes = new int[iAttrCount];
                            DGNReadElementAttributes2(m_oFstream, m_pHdrElement, mAttributes);
                        }
                        else
                        {
                            // An element without links reports the two-value array {1, 9999}
                            // rather than an empty array.
                            mAttributes = new int[] { 1, 9999 };
                        }
                        return mAttributes;
                    }
                case 5: return DGNGetElementLevel(m_oFstream, m_pHdrElement);
                case 6: return DGNGetElementColor(m_oFstream, m_pHdrElement); // color index
                case 14: return DGNGetColorRGB(m_oFstream, DGNGetElementColor(m_oFstream, m_pHdrElement));
                case 7: return DGNGetElementStyle(m_oFstream, m_pHdrElement);
                case 8: return DGNGetElementWeight(m_oFstream, m_pHdrElement);
                // Field 15 (symbol) reads the cell name and trims it. Field 9 (text) is returned
                // untrimmed.
                case 15: return Marshal.PtrToStringAnsi(DGNGetElementCellName(m_pHdrElement)).Trim(); // texto o cell name
                // Font is always reported as "Arial"; only the font id comes from the file.
                case 11: return "Arial"; // font
                case 18: return DGNGetElementFontID(m_pHdrElement); // id_font
                case 9: return Marshal.PtrToStringAnsi(DGNGetElementText(m_pHdrElement)); // text
                case 10: return DGNGetElementHeight(m_pHdrElement); // height
                case 13: return DGNGetElementJustification(m_pHdrElement); // justification
                case 12: return DGNGetElementRotation(m_pHdrElement); // rotation
                case 16: // xscale
                case 17: // yscale
                    double dXscale, dYscale;
                    dXscale = dYscale = 1;
                    DGNGetElementCellScale(m_pHdrElement, ref  dXscale, ref dYscale);
                    return (index == DGNT_ARC ? dXscale : dYscale);
            }
            return 0;
        }

        /// <summary>
        /// Cargar la cabecera del elemento indicado.
        /// </summary>
        public override void MoveTo(int index)
        {
            SetCurrentFpos(index, true);
        }

        #endregion

        #region Global Extents and FPOS

        /// <summary>
        /// Precision de las cordenadas del fichero actual.
        /// </summary>
        public override double GetCoordinatesPrecision()
        {
            // Holds 1000 until a file is read or created with "Precision".
            return m_dDivToUOR;
        }

        /// <summary>
        /// Tipo general de todos los elementos del fichero
        /// </summary>
        public override eShapeFileType GetShapeType()
        {
            // Always reported as multipatch because one file mixes points, lines, polygons, texts
            // and cells.
            return eShapeFileType.MultiPatch;
        }

        /// <summary>
        /// Metodo auxiliar para leer el array de las posiciones de cada elemento del fichero.
        /// </summary>
        /// <param name="ppFposArray">array de posiciones, null si se establece el flag siguiente</param>
        /// <param name="bAssignMemory">si true se reservará memoria antes de leer, si false ppFposArray deberá apuntar a memoria suficiente</param>
        /// <returns></returns>
        public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
        {
            // alusión a los registros asocia gestión del extent global del fichero.
            GetRecordCount();
            if (m_oFstream == IntPtr.Zero || m_iRecordCount <= 0)
            {
                return false;
            }
            try
            {
                if (bAssignMemory)
                {
                    ppFposArray = new int[m_iRecordCount];
                }
                m_mElmsIpos.CopyTo(0, ppFposArray, 0, m_iRecordCount);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Obtener el extent global del recordset.
        /// </summary>
        public override cExtent GetExtent()
        {
            GetRecordCount();
            return m_oExtent;
        }

        #endregion

        #region Obtener elementos del DGN

        /// <summary>
        /// Obtiene la definición del elemento indicado
        /// </summary>
        public override bool GetElementDef(int index, cElement oElement)
        {
            // Posicionar el fichero en el elemento indicado.
            if (m_oFstream == IntPtr.Zero)
            {
                return false;
            }
            if (!SetCurrentFpos(index, false))
            {
                return false;
            }
            // obtener dimensiones
            int iDimension = DGNGetDimension(m_oFstream);
            // Leer los extent del elemento.
            double[] mValues = new double[6];
            // Reads only the element header. GetElement later loads the full element for the same
            // index.
            if (DGNReadElementExtents(m_oFstream, m_pHdrElement, mValues) == 0)
            {
                return false;
            }
            oElement.pExtent.xLow = mValues[0];    oElement.pExtent.xHigh = mValues[3];
            oElement.pExtent.yLow = mValues[1];    oElement.pExtent.yHigh = mValues[4];
            oElement.pExtent.zLow = (iDimension == 3 ? mValues[2] : 0);
            oElement.pExtent.zHigh = (iDimension == 3 ? mValues[5] : 0);
            // Leer definición básica del elemento.
            int eDgnType = 0;
            if (DGNGetElementDef(m_oFstream, m_pHdrElement, ref eDgnType, ref oElement.Geometry.NumPoints, ref oElement.Geometry.NumParts) == 0) {
                return false;
            }
            switch (eDgnType)
            {
                // Punto o linea
                case DGNT_LINE:
                {
                    // A line element with a single point is reported as a point.
                    oElement.Type = (oElement.Geometry.NumPoints == 1 ? eGeometryTypes.Point : eGeometryTypes.Line);
                    break;
                }
                // Cadena de lineas
                case DGNT_LINE_STRING:
                case DGNT_COMPLEX_CHAIN_HEADER:
                {
                    oElement.Type = eGeometryTypes.Line;
                    break;
                }
                // Shape, shape complejo y grupo con huecos
                case DGNT_SHAPE:
                case DGNT_COMPLEX_SHAPE_HEADER:
                case DGNT_GROUP_HOLE:
                {
                    oElement.Type = eGeometryTypes.Polygon;
                    break;
                }
                case DGNT_ELLIPSE:
                {
                    oElement.Type = eGeometryTypes.Polygon;
                    oElement.State |= eGeometryStates.Circle;
                    break;
                }
                case DGNT_ARC:
                {
                    oElement.Type = eGeometryTypes.Line;
                    oElement.State |= eGeometryStates.Arc;
                    break;
                }
                case DGNT_CURVE:
                {
                    oElement.Type = eGeometryTypes.Line;
                    oElement.State |= eGeometryStates.Curve;
                    break;
                }
                case DGNT_TEXT:
                {
                    oElement.Type = eGeometryTypes.Point;
                    oElement.State |= eGeometryStates.Text;
                    break;
                }
                case DGNT_CELL_HEADER:
                case DGNT_SHARED_CELL_ELEM:
                {
                    oElement.Type = eGeometryTypes.Point;
                    oElement.State |= eGeometryStates.Cell;
                    break;
                }
                default:
                {
                    oElement.Type = eGeometryTypes.Null;
                    break;
                }
            }
            return (oElement.Type != eGeometryTypes.Null);
        }

        /// <summary>
        /// Obtener el elemento completo indicado.
        /// </summary>
        public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
        {
            if (m_oFstream == IntPtr.Zero)
            {
                return false;
            }
            bool bReaded = true;
            if (!SetCurrentFpos(index, true))
            {
                return false;
            }

            // BUFFER_POINTS holds three doubles per point and is only ever enlarged.
            // oElement.Geometry.NumPoints must already hold this element's count, as GetElementDef
            // fills it.
            if (oElement.Geometry.NumPoints > MAX_POINTS)
            {
                MAX_POINTS = oElement.Geometry.NumPoints;
                BUFFER_POINTS = new double[3 * MAX_POINTS];
            }
            // The point buffer is shared, so filling and parsing it happen under its lock.
            lock (BUFFER_POINTS.SyncRoot)
            {
                // definición geometrica del elemento
                if (oElement.Geometry.NumPoints > 0)
                {
                    try
                    {
                        bReaded = (DGNGetElementGeometry(m_oFstream, m_pHdrElement, BUFFER_POINTS, oElement.Geometry.pIxParts) > 0);
                        if (bReaded)
                        {
                            // parsear coordenadas
                            tPoint3D[] mPoints = oElement.Geometry.pPoints;
                            int i = 0, n = oElement.Geometry.NumPoints, j = 0;
                            for (; i < n; )
                            {
                                mPoints[i].x = BUFFER_POINTS[j++];
                                mPoints[i].y = BUFFER_POINTS[j++];
                                mPoints[i].z = BUFFER_POINTS[j++];
                                i++;
                            }
                            // In 2D files z is overwritten with 0, whatever the native buffer
                            // held.
                            if (DGNGetDimension(m_oFstream) == 2)
                            {
                                i = 0; n = oElement.Geometry.NumPoints;
                                for (; i < n; )
                                {
                                    mPoints[i].z = 0;
                                    i++;
                                }
                            }
                            if (oElement.Type == eGeometryTypes.Polygon)
                            {
                                // cerrar exactamente los anillos casi cerrados
                                foreach (cPart oPart in oElement.Geometry)
                                {
                                    tPoint3D oFirst = oPart.pElmPoints[oPart.StartIndex];
                                    tPoint3D oLast = oPart.pElmPoints[oPart.StartIndex + oPart.NumPoints - 1];
                                    // Rings whose ends differ only within tolerance get the last
                                    // point set equal to the first, so later ring tests see them
                                    // as closed.
                                    if (oFirst != oLast && oFirst.CmpDp3dTol(oLast))
                                    {
                                        oElement.Geometry.pPoints[oPart.StartIndex + oPart.NumPoints - 1] = oFirst;
                                    }
                                }
                                // normalizar as counter-clokwise
                                oElement.Geometry.FixCounterClockwiseRings();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sMsg = e.Message;
                    }
                }
            }
            // definición de los campos
            if (bReaded && bReadingProperties)
            {
                // Properties are read only when geometry was read, and GetElementProps can still
                // turn the result false.
                bReaded = GetElementProps(index, oElement);
            }
            return bReaded;
        }

        #endregion

        #region Actualizar elementos en el DGN

        /// <summary>
        /// Actualiza las posiciones de coordenadas de los elementos y ajusta las de texto y marcas, etc en función del cE.
        /// </summary>
        private unsafe int UpdateElement(cElement oElement, cProperty[] oUseProperties)
        {
            // Comprobar la validez del dato a actualizar
            if (oElement.Type == eGeometryTypes.Null || oElement.Geometry.pPoints == null)
            {
                return -1;
            }
            // si no se usa un fichero de configuracionde dgn
            cProperty[] mUseProperties = (oUseProperties == null ? oElement.pProperties : oUseProperties);

            cProperty oProperty = null;
            IntPtr pDgnElement = IntPtr.Zero;
            ArrayList oDgnElementsList = new ArrayList(32);
            int firstFpos = -1;
            int fpos = -1;

            // normalizar atributos unicos y corregir fpos
            if (m_oEcfContext != null)
            {
                // obtener la configuracion que se aplicará en la actualizacion
                cEcfConfiguration.cFeature oEcfFeature = m_oEcfContext.GetFeature(oElement);
                if (oEcfFeature != null)
                {
                    // establecer las condiciones del feature con los atributos a normalizar antes de actualizar
                    cProperty[] mOldProperties = oElement.pProperties;
                    if (oUseProperties != null)
                    {
                        oElement.pProperties = oUseProperties;
                    }
                    oEcfFeature.NormalizeProperties(oElement, m_oFields);
                    mUseProperties = oElement.pProperties;
                    if (oUseProperties != null)
                    {
                        oElement.pProperties = mOldProperties;
                    }
                }
            }

            // crear buffer de enlaces de texto
            ArrayList oAlinkData = new ArrayList(64);
            Hashtable oUsedFeatures = new Hashtable();
            Hashtable oUsedObjectIDs = new Hashtable();
            
            // si el elemento ya está enlazado a un objeto compatible (ej. un elemento de relleno, etc)
            int iPos = cProperty.IndexOfProperty("attribsOk", mUseProperties);
            // When "attribsOk" is nonzero, the element keeps the links it already carries. No
            // empty, feature or object links are built, and step 3 copies the attribute array
            // without filtering.
            bool bElementoYaEnlazado = (iPos != -1 && ClassHelper.ToInt32(mUseProperties[iPos].Value) != 0);
            if (!bElementoYaEnlazado)
            {
                // antes que nada: rellenar feature y objectid
                if (oElement.Type == eGeometryTypes.Polygon)
                {
                    // a los elementos cerrados se les añade un enlace vacío, salvo que ya lo traigan en sus atributos.
                    bool _isEmpty = false;
                    iPos = cProperty.IndexOfProperty("attributes", mUseProperties);
                    if (iPos != -1)
                    {
                        int[] mAttr = (int[])mUseProperties[iPos].Value;
                        _isEmpty = (mAttr != null && mAttr.GetLength(0) >= 4 && mAttr[0] == 0 && mAttr[1] == 0 && mAttr[2] == 0 && mAttr[3] == 0);
                    }
                    if (!_isEmpty)
                    {
                        oAlinkData.Add(0);
                        oAlinkData.Add(0);
                        oAlinkData.Add(0);
                        oAlinkData.Add(0);
                    }
                }
                // 1. campo feature
                iPos = cProperty.IndexOfProperty("Feature", mUseProperties);
                int iFeature = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : oElement.idFeature);
                if (iFeature != -9999)
                {
                    // Splits the value into two 16-bit words, low first. For example 70000 gives
                    // 70000 % 65536 = 4464 and 70000 / 65536 = 1.
                    int _low = (short)(iFeature % 65536);
                    int _hi = (short)(iFeature / 65536);
                    // oUsedFeatures makes the main feature and any "feature_" property with the
                    // same value produce a single link.
                    if (!oUsedFeatures.ContainsKey(iFeature))
                    {
                        oUsedFeatures.Add(iFeature, 2);
                        // Each link built here is eight words: three fixed words, a table number
                        // (2 for features), the low and high words of the value, and two zeros.
                        // Step 3 recognises links by these same fixed words to avoid adding them
                        // twice.
                        oAlinkData.Add(4103);       // enlace odbc
                        oAlinkData.Add(24162);
                        oAlinkData.Add(3969);
                        oAlinkData.Add(2);          // numero de tabla de features
                        oAlinkData.Add(_low);
                        oAlinkData.Add(_hi);
                        oAlinkData.Add(0);
                        oAlinkData.Add(0);
                    }
                }
                // features adicionales ("feature_...")
                int nProperties = mUseProperties.GetLength(0);
                for (int i = 0; i < nProperties; i++)
                {
                    oProperty = mUseProperties[i];
                    // The prefix match ignores case and needs a name longer than eight characters,
                    // so a property called just "feature_" is ignored. -9999 means no feature.
                    if (oProperty.Name.Length > 8 && string.Compare(oProperty.Name.Substring(0, 8), "feature_", true) == 0)
                    {
                        iFeature = ClassHelper.ToInt32(oProperty.Value);
                        if (iFeature != -9999)
                        {
                            int _low = (short)(iFeature % 65536);
                            int _hi = (short)(iFeature / 65536);
                            if (!oUsedFeatures.ContainsKey(iFeature))
                            {
                                oUsedFeatures.Add(iFeature, 2);
                                oAlinkData.Add(4103);       // enlace odbc
                                oAlinkData.Add(24162);
                                oAlinkData.Add(3969);
                                oAlinkData.Add(2);          // numero de tabla de features
                                oAlinkData.Add(_low);
                                oAlinkData.Add(_hi);
                                oAlinkData.Add(0);
                                oAlinkData.Add(0);
                            }
                        }
                    }
                }
                // 2. campo objectid
                iPos = cProperty.IndexOfProperty("mslink", mUseProperties);
                if (iPos == -1)
                {
                    // mslink
                    iPos = cProperty.IndexOfProperty("ObjectID", mUseProperties);
                }
                if (iPos != -1)
                {
                    // mstable
                    int iMsTable = cProperty.IndexOfProperty("mstable", mUseProperties);
                    // A missing "mstable" property uses table 999. A value of -9999 suppresses the
                    // object link. Only one object link is written per table number.
                    int ePhysicalTableID = (iMsTable != -1 ? ClassHelper.ToInt32(mUseProperties[iMsTable].Value) : 999);
                    if (ePhysicalTableID != -9999)
                    {
                        int iObjectId = ClassHelper.ToInt32(mUseProperties[iPos].Value);
                        int _low = (short)(iObjectId % 65536);
                        int _hi = (short)(iObjectId / 65536);
                        if (!oUsedObjectIDs.ContainsKey(ePhysicalTableID))
                        {
                            oUsedObjectIDs.Add(ePhysicalTableID, iObjectId);
                            oAlinkData.Add(4103);               // enlace odbc
                            oAlinkData.Add(24162);
                            oAlinkData.Add(3969);
                            oAlinkData.Add(ePhysicalTableID);   // numero de tabla
                            oAlinkData.Add(_low);
                            oAlinkData.Add(_hi);
                            oAlinkData.Add(0);
                            oAlinkData.Add(0);
                        }
                    }
                }
            }

            // 3. campo attributes
            iPos = cProperty.IndexOfProperty("attributes", mUseProperties);
            if (iPos != -1 && (mUseProperties[iPos].Type == ePropertyTypes.IntegerP) && (mUseProperties[iPos].Value != null))
            {
                int[] mElmAttr = (int[])mUseProperties[iPos].Value;
                iPos = 0;
                int n = mElmAttr.GetLength(0);
                // Attributes are taken in groups of four words. If the array length is not a
                // multiple of four, the first check breaks out and nothing is copied. For example,
                // 8 words copy two groups and 10 words copy none.
                for (; iPos < n; iPos += 4)
                {
                    // comprobación de cómo acaban los atributos, han de ser 4 enteros
                    if ((n - iPos) % 4 != 0)
                    {
                        break;
                    }
                    // comprobación para no doblar enlaces ya añadidos de feature u objectid
                    if (!bElementoYaEnlazado && (mElmAttr[iPos] & 4096) != 0)
                    {
                        int iLinkType = mElmAttr[iPos + 1];
                        if (iLinkType == 24721 || iLinkType == 6513 || iLinkType == 14664 || iLinkType == 29171 || iLinkType == 24162)
                        {
                            if (mElmAttr[iPos + 2] == 3969)
                            {
                                if (mElmAttr[iPos + 3] == 2 && oUsedFeatures.ContainsKey(mElmAttr[iPos + 4]))
                                {
                                    // Together with the loop's own step, this skips eight words,
                                    // the size of one link built above.
                                    iPos += 4;
                                    continue;
                                }
                                if (mElmAttr[iPos + 3] != 2 && oUsedObjectIDs.ContainsKey(mElmAttr[iPos + 3]))
                                {
                                    iPos += 4;
                                    continue;
                                }
                            }
                        }
                    }
                    // añadir atributo automático o de usuario
                    oAlinkData.Add(mElmAttr[iPos]);
                    oAlinkData.Add(mElmAttr[iPos + 1]);
                    oAlinkData.Add(mElmAttr[iPos + 2]);
                    oAlinkData.Add(mElmAttr[iPos + 3]);
                }
            }

            // ignorar atributos de usuario
            if (m_bIgnoreSaveATTRs)
            {
                oAlinkData.Clear();
                if (oElement.Type == eGeometryTypes.Polygon)
                {
                    oAlinkData.Add(0);
                    oAlinkData.Add(0);
                    oAlinkData.Add(0);
                    oAlinkData.Add(0);
                }
            }

            // Justificación texto nominal
            if (m_bRedefineJTXTs && (oElement.State & eGeometryStates.Text) != 0)
            {
                int iTextJust = cProperty.IndexOfProperty("justification", mUseProperties);
                int iJust = (iTextJust != -1 ? ClassHelper.ToInt32(mUseProperties[iTextJust].Value) : 7);
                oAlinkData.Add(4099);
                oAlinkData.Add(26505);
                oAlinkData.Add(iJust);
                oAlinkData.Add(39030);
            }
            // convertir buffer a array
            byte[] mAlinkData = new byte[(2 * oAlinkData.Count)];
            iPos = 0;
            fpos = 0;
            for (; iPos < mAlinkData.GetLength(0); iPos += 2, fpos++)
            {
                int _val = (int)oAlinkData[fpos];
                mAlinkData[iPos] = (byte)(_val % 256);
                mAlinkData[iPos + 1] = (byte)((_val >> 8) & 0xFF);
            }

            // Nivel del elemento.
            iPos = cProperty.IndexOfProperty("level", mUseProperties);
            int iLevel = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : 1);
            if (iLevel < 1)
            {
                iLevel = 1;
            }
            // Color seleccionado.
            iPos = cProperty.IndexOfProperty("color", mUseProperties);
            int iColor = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : (int)oElement.Type);
            // Estilo de linea.
            iPos = cProperty.IndexOfProperty("style", mUseProperties);
            int iStyle = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : DGNSUT_SOLID);
            // Ancho de linea.
            iPos = cProperty.IndexOfProperty("weight", mUseProperties);
            int iWeight = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : 0);
            // Create the solid element and store it in the result list.
            if ((oElement.State & eGeometryStates.Arc) != 0 || (oElement.State & eGeometryStates.Circle) != 0)
            {
                iPos = cProperty.IndexOfProperty("rotation", mUseProperties);
                double dRotation = (iPos != -1 ? ClassHelper.ToDouble(mUseProperties[iPos].Value) : 0);
                tPoint3D oCenter;
                double dPrincipalAxis, dSecondaryAxis, dStartAngle, dSweepAngle;
                // obtener el arco que define la cavidad y la elipse que le envuelve
                cEllipse.GetArcDef(oElement, oUseProperties, out oCenter, out dPrincipalAxis, out dSecondaryAxis, out dStartAngle, out dSweepAngle);
                // rad -> 180/PI
                dStartAngle *= Math2._180overPI;
                dSweepAngle *= Math2._180overPI;
                bool bIsWholeElipse = ((oElement.State & eGeometryStates.Circle) != 0);
                pDgnElement = DGNCreateArcElem2(m_oFstream, (bIsWholeElipse ? DGNT_ELLIPSE : DGNT_ARC), oCenter.x, oCenter.y, oCenter.z,
                    dPrincipalAxis, dSecondaryAxis, dStartAngle, dSweepAngle - dStartAngle, dRotation);
                if (pDgnElement != IntPtr.Zero)
                {
                    oDgnElementsList.Add(pDgnElement);
                }
            }
            else if (oElement.Type == eGeometryTypes.Line || oElement.Type == eGeometryTypes.Polygon)
            {
                // Create a solid element from all the parts.
                pDgnElement = CreateSplitElement(oElement, mAlinkData, iLevel, iColor, iStyle, iWeight, oDgnElementsList);
            }
            else if (oElement.Type == eGeometryTypes.Point && (oElement.State & eGeometryStates.Text) != 0)
            {
                iPos = cProperty.IndexOfProperty("text", mUseProperties);
                string sText = (iPos != -1 ? mUseProperties[iPos].Value.ToString() : "<- ??? ->");
                iPos = cProperty.IndexOfProperty("idfont", mUseProperties);
                int iFontID = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : 1);
                iPos = cProperty.IndexOfProperty("height", mUseProperties);
                double dHeight = (iPos != -1 ? ClassHelper.ToDouble(mUseProperties[iPos].Value) : 10);
                iPos = cProperty.IndexOfProperty("rotation", mUseProperties);
                double dRotation = (iPos != -1 ? ClassHelper.ToDouble(mUseProperties[iPos].Value) : 0);
                iPos = cProperty.IndexOfProperty("justification", mUseProperties);
                int iJust = (iPos != -1 ? ClassHelper.ToInt32(mUseProperties[iPos].Value) : 7);
                // MicroStation UV:
                if (m_bRedefineJTXTs)
                {
                    iJust = 2;
                }
                tPoint3D oPos = oElement.Geometry.pPoints[0];
                pDgnElement = DGNCreateTextElem2(m_oFstream, sText, iFontID, iJust, dHeight, dRotation, oPos.x, oPos.y, oPos.z);
                if (pDgnElement != IntPtr.Zero)
                {
                    oDgnElementsList.Add(pDgnElement);
                }
            }
            else if (oElement.Type == eGeometryTypes.Point && (oElement.State & eGeometryStates.Cell) != 0)
            {
                iPos = cProperty.IndexOfProperty("symbol", mUseProperties);
                if (iPos != -1)
                {
                    string cellName = mUseProperties[iPos].Value.ToString().Trim();
                    iPos = cProperty.IndexOfProperty("rotation", mUseProperties);
                    double dRotation = (iPos != -1 ? ClassHelper.ToDouble(mUseProperties[iPos].Value) : 0);
                    iPos = cProperty.IndexOfProperty("xscale", mUseProperties);
                    double dXscale = (iPos != -1 ? ClassHelper.ToDouble(mUseProperties[iPos].Value) : 1);
                    // Scales of zero or below fall back to 1.
                    if (dXscale <= 0)
                    {
                        dXscale = 1;
                    }
                    iPos = cProperty.IndexOfProperty("yscale", mUseProperties);
                    double dYscale = (iPos != -1 ? ClassHelper.ToDouble(mUseProperties[iPos].Value) : 1);
                    if (dYscale <= 0)
                    {
                        dYscale = 1;
                    }
                    iStyle = iWeight = 0;

                    // A cell is written as a placeholder text holding the cell name (font 1,
                    // justification 7, height 5), wrapped in a cell header. The header is inserted
                    // at the front of the list, so it is written first and its position is the one
                    // returned. Links go on the header, since pDgnElement is reassigned to it.
                    tPoint3D oPos = oElement.Geometry.pPoints[0];
                    pDgnElement = DGNCreateTextElem2(m_oFstream, cellName, 1, 7, 5, dRotation, oPos.x, oPos.y, oPos.z);
                    if (pDgnElement != IntPtr.Zero)
                    {
                        oDgnElementsList.Add(pDgnElement);

                        // Create Headline element "CELL HEADER"
                        IntPtr[] mChildren = { pDgnElement };
                        fixed (IntPtr* pChildren = mChildren)
                        {
                            pDgnElement = DGNCreateComplexCellFromGroup(m_oFstream, cellName, iLevel, dXscale, dYscale, dRotation, 1, pChildren);
                            oDgnElementsList.Insert(0, pDgnElement);
                        }
                    }
                    // Setting this makes Close run the cell update program against the cell file,
                    // provided that file exists.
                    m_bRedefineCELLs = true;
                }
                else
                {
                    // A symbol without a "symbol" property, like a plain point, is stored as a
                    // two-point line from the point to itself.
                    tPoint3D[] mPoints = new tPoint3D[] { oElement.Geometry.pPoints[0], oElement.Geometry.pPoints[0] };
                    fixed (tPoint3D* pPoints = mPoints)
                    {
                        pDgnElement = DGNCreateMultiPointElem(m_oFstream, DGNT_LINE, 2, pPoints);
                    }
                    if (pDgnElement != IntPtr.Zero)
                    {
                        oDgnElementsList.Add(pDgnElement);
                    }
                }
            }
            else if (oElement.Type == eGeometryTypes.Point){
                tPoint3D[] mPoints = new tPoint3D[] { oElement.Geometry.pPoints[0], oElement.Geometry.pPoints[0] };
                fixed (tPoint3D* pPoints = mPoints)
                {
                    pDgnElement = DGNCreateMultiPointElem(m_oFstream, DGNT_LINE, 2, pPoints);
                }
                if (pDgnElement != IntPtr.Zero)
                {
                    oDgnElementsList.Add(pDgnElement);
                }
            }
            // escribir atributos
            if (pDgnElement != IntPtr.Zero)
            {
                WriteAttributes(pDgnElement, mAlinkData);
            }
            // almacenar elemento
            iPos = 0;
            // Elements are written in list order and each is freed right after its write. Only the
            // position of the first written element is returned, and that position is what the
            // record table stores.
            int n2 = oDgnElementsList.Count;
            for (; iPos < n2; iPos++)
            {
                IntPtr pDgnElem = (IntPtr)oDgnElementsList[iPos];
                if (pDgnElem != IntPtr.Zero)
                {
                    // Core symbology is applied again to every element, headers included, just
                    // before each write.
                    DGNUpdateElemCore(m_oFstream, pDgnElem, iLevel, 0, iColor, iWeight, iStyle);
                    fpos = DGNWriteElement2(m_oFstream, pDgnElem);
                    if (firstFpos == -1)
                    {
                        firstFpos = fpos;
                    }
                    DGNFreeElement(m_oFstream, pDgnElem);
                    pDgnElem = IntPtr.Zero;
                }
            }
            return firstFpos;
        }

        /// <summary>
        /// Añade un nuevo elemento al fichero destino.
        /// </summary>
        /// <param name="oElement">Elemento a añadir.</param>
        /// <param name="oUseProperties">Si diferente de null, sustituye a elementProperty.</param>
        /// <returns>Posición en el que se ha guardado en el dgn</returns>
        public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
        {
            // actualizar dgn y añadir la posición del primer elemento creado al array general
            int iFpos = UpdateElement(oElement, oUseProperties);
            if (iFpos != -1)
            {
                cProperty oFposProperty = oElement.GetProperty("fpos");
                // An fpos property is filled only when it holds zero or less, so a position the
                // caller already set is kept.
                if (oFposProperty != null && ClassHelper.ToInt32(oFposProperty.Value) <= 0)
                {
                    oFposProperty.Value = iFpos;
                }
                m_mElmsIpos.Add(iFpos);
                // incrementar el extent global del dgn si ha variado
                if (m_iRecordCount == 0)
                {
                    m_oExtent.Copy(oElement.GetExtent());
                }
                else
                {
                    m_oExtent.Add(oElement.GetExtent());
                }
                ++m_iRecordCount;
                return iFpos;
            }
            return -1;
        }

        /// <summary>
        /// Actualiza las posiciones de coordenadas de los elementos y los campos de un registro de la tabla asociada. Mantiene la antiguedad del elemento
        /// </summary>
        /// <param name="index"> Indice de la tabla</param>
        /// <param name="oElement">Elemento para actualizar las posiciones de las coordenadas</param>
        /// <param name="oUseProperties">Array con los nuevos valores de los campos a actualizar. Si es null se usan las propiedades del elemento</param>
        public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
        {
            // The old element is deleted before the new one is written. If the delete fails
            // nothing is written. If the write then fails, the slot stays at -1 and the old
            // element is already gone.
            if (index < 0 || index >= m_mElmsIpos.Count || (DeleteElement(index) == false))
            {
                return -1;
            }
            // actualizar ElementDef.
            int iFpos = UpdateElement(oElement, oUseProperties);
            if (iFpos != -1)
            {
                m_mElmsIpos[index] = iFpos; //actualiza el valor del campo del array en el fpos
                // The extent only grows. An element that moved or shrank leaves its old bounds in
                // place.
                m_oExtent.Add(oElement.GetExtent());
                return iFpos;
            }
            return -1;
        }

        /// <summary>
        /// Borra un elemento del fichero.
        /// </summary>
        /// <param name="index">posición del elemento en el fichero fisico</param>
        public override bool DeleteElement(int index)
        {
            // A deleted slot is set to -1 rather than removed, so record indexes stay stable.
            // Later loads of that index, and a second delete, then return false. The record count
            // is not reduced.
            if (index >= 0 && index < m_mElmsIpos.Count && (int)m_mElmsIpos[index] != -1 && DGNDeleteElement2(m_oFstream, (int)m_mElmsIpos[index]) != 0)
            {
                m_mElmsIpos[index] = -1;
                return true;
            }
            return false;
        }


        #endregion

        #region atributos generales

        /// <summary>
        /// Establece los valores defaults y calculados del elemento. 
        /// </summary>
        /// <param name="oElement">Elemento de entrada con la geometria y las propiedades</param>
        /// <param name="oOwnerFile">Fichero propietario del elemento</param>
        internal override void PrepareFeatureID(cElement oElement, cGisFile oOwnerFile)
        {
            base.PrepareFeatureID(oElement, oOwnerFile);
            // corregir propiedades
            if (oElement.pProperties != null && oElement.Geometry.pPoints != null && oOwnerFile != null)
            {
                cProperty[] prtx = oElement.pProperties;

                int idx;

                // nivel válido
                idx = oElement.IndexOfProperty("level");
                if (idx != -1 && ClassHelper.ToInt32(prtx[idx].Value) <= 0)
                {
                    prtx[idx].Value = 1;
                }

                // verificar propiedades de círculos y elipses
                if ((oElement.State & eGeometryStates.Circle) != 0)
                {
                    // Radio válido
                    idx = oElement.IndexOfProperty("radius");
                    if (idx != -1 && ClassHelper.ToDouble(prtx[idx].Value) <= 0)
                    {
                        prtx[idx].Value = 1.0;
                    }
                    // La escala por defecto del círculo o de la elipse llena ha de ser mayor que cero
                    idx = oElement.IndexOfProperty("xscale");
                    if (idx != -1 && ClassHelper.ToDouble(prtx[idx].Value) <= 0)
                    {
                        prtx[idx].Value = 1.0;
                    }
                    idx = oElement.IndexOfProperty("yscale");
                    if (idx != -1 && ClassHelper.ToDouble(prtx[idx].Value) <= 0)
                    {
                        prtx[idx].Value = 1.0;
                    }
                }
                // verificar propiedades solo de celdas
                if ((oElement.State & eGeometryStates.Cell) != 0)
                {
                    // La escala por defecto de las celdas ha de ser mayor que cero
                    idx = oElement.IndexOfProperty("xscale");
                    if (idx != -1 && ClassHelper.ToDouble(prtx[idx].Value) <= 0)
                    {
                        prtx[idx].Value = 1.0;
                    }
                    idx = oElement.IndexOfProperty("yscale");
                    if (idx != -1 && ClassHelper.ToDouble(prtx[idx].Value) <= 0)
                    {
                        prtx[idx].Value = 1.0;
                    }
                }
                // verificar propiedades solo de textos
                if ((oElement.State & eGeometryStates.Text) != 0)
                {
                    // justificación por defecto
                    idx = oElement.IndexOfProperty("justification");
                    // Justification is replaced with 7 only when it is -1 or below, so 0 is kept.
                    if (idx != -1 && ClassHelper.ToInt32(prtx[idx].Value) <= -1)
                    {
                        prtx[idx].Value = 7;
                    }
                    // id de fuente
                    idx = oElement.IndexOfProperty("idfont");
                    if (idx != -1 && ClassHelper.ToInt32(prtx[idx].Value) <= 0)
                    {
                        prtx[idx].Value = 1;
                    }
                    // nombre de fuente por defecto
                    idx = oElement.IndexOfProperty("font");
                    if (idx != -1 && prtx[idx].Type == ePropertyTypes.String)
                    {
                        if (prtx[idx].Value == null || prtx[idx].Value.ToString().Length <= 0)
                        {
                            prtx[idx].Value = "Arial";
                        }
                    }
                }
                // el array de atributos no puede ser null
                idx = oElement.IndexOfProperty("attributes");
                // A null attribute array becomes empty, so later casts to int[] see an array.
                if (idx != -1 && prtx[idx].Value == null)
                {
                    prtx[idx].Value = new int[0];
                }
            }
        }
        #endregion

        /// <summary>
        /// Liberar la memoria no administrada del elemento dgn cargado actualmente
        /// </summary>
        private void FreeCurrentElement()
        {
            if (m_pHdrElement != IntPtr.Zero)
            {
                DGNFreeElement(m_oFstream, m_pHdrElement);
                m_pHdrElement = IntPtr.Zero;
            }
        }

        #region metodos adicionales

        /// <summary>
        /// Buscar el ejecutable de MicroStation
        /// </summary>
        public static string LocateUstationFile(string sUstationFile)
        {
            // An existing path is returned unchanged. Otherwise the fixed paths on C:, D: and E:
            // are tried, then three registry keys in the order shown, using their PathName value
            // as is. If nothing is found, the last path tried is returned even though it may not
            // exist, so callers check File.Exists.
            if (File.Exists(sUstationFile))
            {
                return sUstationFile;
            }
            try
            {
                // Rutas de instalación habituales:
                sUstationFile = "C:\\Win32app\\ustation\\ustation.exe";
                if (!File.Exists(sUstationFile))
                {
                    sUstationFile = "D:\\Win32app\\ustation\\ustation.exe";
                }
                if (!File.Exists(sUstationFile))
                {
                    sUstationFile = "E:\\Win32app\\ustation\\ustation.exe";
                }
                if (!File.Exists(sUstationFile))
                {
                    // Versión con busqueda en el registro
                    try
                    {
                        Microsoft.Win32.RegistryKey oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\MicroStation\\05.05");
                        if (oRegKey == null)
                        {
                            oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\MicroStation\\07.01");
                        }
                        if (oRegKey == null)
                        {
                            oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\MicroStation\\07.00");
                        }
                        if (oRegKey != null)
                        {
                            object oRegValue = oRegKey.GetValue("PathName");
                            if (oRegValue != null)
                            {
                                sUstationFile = oRegValue.ToString();
                            }
                        }
                    }
                    catch { }
                }
            }
            catch
            {
                // Any failure while probing falls back to the C: path.
                sUstationFile = "C:\\Win32app\\ustation\\ustation.exe";
            }
            return sUstationFile;
        }

        /// <summary>
        /// Extracts the named embedded macro to a temp .ma file, then runs the CAD executable
        /// hidden and waits for it. The arguments are -wa with the macro path, -i with the drawing
        /// path, and one -i for each extra parameter, all paths in short form. Returns true only if
        /// the process started. It returns false when the executable is missing or the macro cannot
        /// be extracted. The temp file is deleted either way.
        /// </summary>
        internal static bool ExecuteUstationProgram(string sDgnFileName, string sUstationFile, string sMdlProgramName, string[] pMdlParameters)
        {
            bool result = false;
            if (File.Exists(sUstationFile))
            {
                string sTempPath = FileHelper.GetTempFileName("ma");
                if (ResourceHelper.SaveFile(sMdlProgramName, sTempPath))
                {
                    // parametros
                    string sArgs = "-wa" + Win32.Win32.GetShortPathName2(sTempPath) + " -i" + Win32.Win32.GetShortPathName2(sDgnFileName);
                    if (pMdlParameters != null)
                    {
                        foreach (string sParam in pMdlParameters)
                        {
                            sArgs += (" -i" + sParam);
                        }
                    }
                    // ejecutar usview
                    try
                    {
                        Process oProcess = new Process();
                        oProcess.StartInfo.WorkingDirectory = FileHelper.NormalizeDirectory(Path.GetDirectoryName(Win32.Win32.GetShortPathName2(sDgnFileName)));
                        oProcess.StartInfo.FileName = Win32.Win32.GetShortPathName2(sUstationFile);
                        oProcess.StartInfo.Arguments = sArgs;
                        oProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        oProcess.Start();
                        oProcess.WaitForExit();
                        result = true;
                    }
                    catch (Exception e)
                    {
                        string _msg = e.Message;
                    }
                    // borrar temporal
                    File.Delete(sTempPath);
                }
            }
            return result;
        }

        internal static bool ExecuteUstationProgram(string sDgnFileName, string sUstationFile, string sMdlProgramName, string sMdlParameter)
        {
            return ExecuteUstationProgram(sDgnFileName, sUstationFile, sMdlProgramName, new string[] { sMdlParameter });
        }
        
        internal static bool ExecuteUstationProgram(string sDgnFileName, string sUstationFile, string sMdlProgramName)
        {
            return ExecuteUstationProgram(sDgnFileName, sUstationFile, sMdlProgramName, (string[])null);
        }
        #endregion

        #region inicialización

        /// <summary>
        /// Copiar al buffer interno la definición del elemento de cabecera
        /// </summary>
        /// <param name="index">posición en number of records</param>
        bool SetCurrentFpos(int index, bool bReadComplete)
        {
            // A loaded element is reused only when the same index was loaded with the same
            // completeness. A header-only load is not reused for a full read, or the other way
            // round.
            if (m_bHdrElementComplete == bReadComplete && m_pHdrElement != IntPtr.Zero && m_iRecordIndex == index)
            {
                // evitar cargar un elemento que ya está cargado al completo
                return true;
            }
            // The previous element is freed before any check, so a failed move leaves nothing
            // loaded.
            FreeCurrentElement();
            // Out-of-range indexes and deleted slots (-1) both fail here without touching the
            // file.
            int fpos = (index >= 0 && index < m_iRecordCount ? (int)m_mElmsIpos[index] : -1);
            if (fpos != -1 && m_oFstream != IntPtr.Zero)
            {
                if (DGNGotoElement(m_oFstream, fpos) == 0)
                {
                    return false;
                }
                m_iRecordIndex = index;
                m_bHdrElementComplete = bReadComplete;
                // cargar el nuevo elemento de cabecera
                m_pHdrElement = (m_bHdrElementComplete ? DGNReadElement2(m_oFstream) : DGNReadElementHeader(m_oFstream));
                return (m_pHdrElement != IntPtr.Zero);
            }
            return false;
        }

        #endregion

        #region inicialización - escritura

        /// <summary>
        /// Nothing is attached for a null or empty buffer. The byte count given is twice the number
        /// of 16-bit words.
        /// </summary>
        private unsafe void WriteAttributes(IntPtr pHdrElement, byte[] pAttribs)
        {
            if (pAttribs != null && pAttribs.GetLength(0) > 0)
            {
                fixed (byte* pLinkData = pAttribs)
                {
                    DGNAddRawAttrLink(m_oFstream, pHdrElement, pAttribs.GetLength(0), pLinkData);
                }
            }
        }
 
        /// <summary>
        /// Writes one part as a single native element. Returns 0 on success and -1 when the native
        /// call gives no element.
        /// </summary>
        private unsafe int CreateSingleElement(int eDgnElementType, cPart oGeometry, ArrayList pRsltElements)
        {
            int iNumDgnElements = 0;
            fixed (tPoint3D* pPoints = oGeometry.pElmPoints)
            {
                tPoint3D* pPtr = pPoints + oGeometry.StartIndex;
                IntPtr pDgnElem = DGNCreateMultiPointElem(m_oFstream, eDgnElementType, oGeometry.NumPoints, pPtr);
                if (pDgnElem != IntPtr.Zero)
                {
                    pRsltElements.Add(pDgnElem);
                    ++iNumDgnElements;
                }
            }
            return (iNumDgnElements <= 0 ? -1 : 0);
        }

        /// <summary>
        /// Convertir un elemento ECF de punto o linea a elementos compatibles con DGN (sobre el buffer interno)
        /// </summary>
        private unsafe int CreateSplitElement(cPart oGeometry, ArrayList pRsltElements)
        {
            // Splits one part into pieces of at most 101 points for the native writer. Each full
            // piece starts 100 points after the last one, so neighbours share an end point. With
            // 250 points: 249 / 100 = 2 full pieces (points 0..100 and 100..200), then 250 - 200 =
            // 50 tail points from index 200. The return is the number of elements added to
            // pRsltElements.
            IntPtr pDgnElem = IntPtr.Zero;
            int p;
            // puntos en el elemento destino, numero máximo de puntos de cada linea 2d
            int nMaxDestPoints = 100;
            int iNumDgnElements = 0;
            // separar en varios elementos dgn si es muy grande
            int nFullSplits = (oGeometry.NumPoints - 1) / nMaxDestPoints;
            int nRemainingPoints = oGeometry.NumPoints - (nMaxDestPoints * nFullSplits);
            fixed (tPoint3D* pPoints = oGeometry.pElmPoints)
            {
                tPoint3D* pPtr = pPoints + oGeometry.StartIndex;
                for (p = 0; p < nFullSplits; ++p)
                {
                    pDgnElem = DGNCreateMultiPointElem(m_oFstream, DGNT_LINE_STRING, nMaxDestPoints + 1, pPtr);
                    if (pDgnElem != IntPtr.Zero)
                    {
                        pRsltElements.Add(pDgnElem);
                        ++iNumDgnElements;
                    }
                    pPtr += nMaxDestPoints;
                }
                // A tail of one point is already covered as the end of the last full piece, so 101
                // or 201 points make no tail. A part with 0 or 1 points creates nothing and
                // returns 0. A tail of exactly 2 points becomes a simple line.
                if (nRemainingPoints > 1)
                {
                    pDgnElem = DGNCreateMultiPointElem(m_oFstream, (nRemainingPoints <= 2 ? DGNT_LINE : DGNT_LINE_STRING), nRemainingPoints, pPtr);
                    if (pDgnElem != IntPtr.Zero)
                    {
                        pRsltElements.Add(pDgnElem);
                        ++iNumDgnElements;
                    }
                }
            }

            return iNumDgnElements;
        }

        /// <summary>
        /// Convertir un elemento ECF de linea o poligono a elementos compatibles con DGN (sobre el buffer interno)
        /// </summary>
        private unsafe IntPtr CreateSplitElement(cElement oElement, byte[] pAttribs, int iLevel, int iColor, int iStyle, int iWeight, ArrayList pRsltElements)
        {
            int i;
            // iFirstElement always marks where the current part's children start in pRsltElements.
            // Each part appends its children at the end, then its complex header is inserted in
            // front of them.
            int iFirstElement = pRsltElements.Count;
            int iResultIndex = iFirstElement;
            int iMainPartIndex = -1;
            int iDgnElementType = CalculateDgnElementTypeFromECF(oElement);
            IntPtr pDgnElem = IntPtr.Zero;

            switch (iDgnElementType)
            {
                case DGNT_LINE: // 3
                case DGNT_LINE_STRING: // 4
                case DGNT_SHAPE: // 6
                    {
                        // CreateSingleElement returns 0 or -1, and 0 is used as a list index. It
                        // points at the element just created only because UpdateElement passes a
                        // list that starts empty.
                        iMainPartIndex = CreateSingleElement(iDgnElementType, oElement.Geometry[0], pRsltElements);
                        break;
                    }
                case DGNT_COMPLEX_CHAIN_HEADER: // 12
                case DGNT_COMPLEX_SHAPE_HEADER: // 14
                default:
                    {
                        // DGNT_COMPLEX_CHAIN_HEADER or DGNT_COMPLEX_SHAPE_HEADER
                        if (oElement.Type == eGeometryTypes.Line
                            && oElement.Geometry.pIxParts == null
                            && oElement.Geometry.NumPoints <= 101)
                        {
                            // caso especial: lineas de un único cacho
                            iMainPartIndex = (CreateSplitElement(oElement.Geometry[0], pRsltElements) > 0 ? iFirstElement : -1);
                        }
                        else
                        {
                            ArrayList oComplexChainChildrenList = new ArrayList();
                            // crear los distintos trozos que definen el elemento.
                            int nPartCount = oElement.Geometry.GetSafeNumParts();
                            for (i = 0; i < nPartCount; ++i)
                            {
                                cPart oElementPart = oElement.Geometry[i];
                                // cÓmo separar las lineas que componen el buffer
                                int nNumChildren = CreateSplitElement(oElementPart, pRsltElements);
                                if (nNumChildren > 0)
                                {
                                    // crear complex string
                                    int iChainAttrib = 0;
                                    // Only counter-clockwise rings of a polygon are flagged as
                                    // holes. Other rings and all polyline parts get no flag.
                                    if (oElement.Type == eGeometryTypes.Polygon && oElementPart.IsCCW())
                                    {
                                        iChainAttrib |= DGNPF_HOLE;
                                    }
                                    IntPtr[] pChildren = new IntPtr[nNumChildren];
                                    int j = 0;
                                    for (; j < nNumChildren; ++j)
                                    {
                                        // The children are read back by position, so this works
                                        // only if CreateSplitElement appended exactly nNumChildren
                                        // entries starting at iFirstElement.
                                        pChildren[j] = (IntPtr)pRsltElements[iFirstElement + j];
                                    }
                                    // header
                                    fixed (IntPtr* ptr = pChildren)
                                    {
                                        pDgnElem = DGNCreateComplexHeaderFromGroup(m_oFstream, (oElement.Type == eGeometryTypes.Line ? DGNT_COMPLEX_CHAIN_HEADER : DGNT_COMPLEX_SHAPE_HEADER), iChainAttrib, pChildren.GetLength(0), ptr);
                                    }
                                    if (pDgnElem != IntPtr.Zero)
                                    {
                                        // Links and core symbology go on each complex header here,
                                        // because the caller's WriteAttributes only reaches the
                                        // element this method returns.
                                        WriteAttributes(pDgnElem, pAttribs);
                                        DGNUpdateElemCore(m_oFstream, pDgnElem, iLevel, 0, iColor, iWeight, iStyle);
                                        oComplexChainChildrenList.Add(pDgnElem);
                                        j = 0;
                                        for (; j < nNumChildren; ++j)
                                        {
                                            oComplexChainChildrenList.Add(pChildren[j]);
                                        }
                                        pRsltElements.Insert(iFirstElement, pDgnElem);
                                        // Moves past the header just inserted and its children, to
                                        // where the next part's children will be appended.
                                        iFirstElement += (nNumChildren + 1);
                                    }
                                }
                            }
                            // crear celda a partir de las partes cuando sea necesario
                            if (nPartCount > 1)
                            {
                                IntPtr[] pChildren = (IntPtr[])oComplexChainChildrenList.ToArray(typeof(IntPtr));
                                fixed (IntPtr* ptr = pChildren)
                                {
                                    pDgnElem = DGNCreateComplexCellFromGroup(m_oFstream, "", iLevel, 1, 1, 0, oComplexChainChildrenList.Count, ptr);
                                }

                                if (pDgnElem != IntPtr.Zero)
                                {
                                    pRsltElements.Insert(iMainPartIndex = iResultIndex, pDgnElem);
                                }
                            }
                        }
                        break;
                    }
            }

            // The returned element is the one that gets the link data in UpdateElement.
            // IntPtr.Zero means nothing more is to be attached.
            return (iMainPartIndex == -1 ? IntPtr.Zero : (IntPtr)pRsltElements[iMainPartIndex]);
        }

        /// <summary>
        /// Obtener el tipo de elemento ECF del que más se acerca al tipo de elemento DGN
        /// </summary>
        private int CalculateDgnElementTypeFromECF(cElement oElement)
        {
            // Picks the native type from geometry alone. Polyline: 2 points gives a line, 3..101 a
            // line string, 102 or more a complex chain. Polygons are always complex shapes. Any
            // other type gives 0, which falls into the complex branch of CreateSplitElement.
            int numParts = oElement.Geometry.GetSafeNumParts();
            int numPoints = oElement.Geometry.NumPoints;

            int iDgnElementType = 0;
            if (oElement.Type == eGeometryTypes.Line)
            {
                // requiere 2 puntos o más en la última, y un máximo de 101 en el resto
                if (numPoints <= 2)
                {
                    iDgnElementType = DGNT_LINE;        //Vector
                }
                else if (numPoints <= 101)
                {
                    iDgnElementType = DGNT_LINE_STRING; //Vector
                }
                else
                {
                    iDgnElementType = DGNT_COMPLEX_CHAIN_HEADER;    //Linea dividida
                }
            }
            else if (oElement.Type == eGeometryTypes.Polygon)
            {
                iDgnElementType = DGNT_COMPLEX_SHAPE_HEADER;   //Shape normal que se extiende en varios elementos
            }

            // The ECF feature may force a type only for a single part of at most 101 points.
            // Larger or multi-part geometry keeps the computed type, since the forced simple types
            // would not hold it.
            if (m_oEcfContext == null || numParts > 1 || numPoints > 101)
            {
                return iDgnElementType;
            }

            cEcfConfiguration.cFeature oEcfFeature = m_oEcfContext.GetFeature(oElement);
            if (oEcfFeature != null)
            {
                int eForcedElementType = 0;
                if (oEcfFeature.IsLineType(out eForcedElementType))
                {
                    iDgnElementType = eForcedElementType;
                }
                else if (oEcfFeature.IsPolygonType(out eForcedElementType))
                {
                    iDgnElementType = eForcedElementType;
                }
            }
            return iDgnElementType;
        }

        #endregion

        #region color palette

        /// <summary>
        /// Le dice si tiene o no paleta de colores habilitada para usarla.
        /// </summary>
        public override bool HasColorPalette()
        {
            return true;
        }

        /// <summary>
        /// La paleta de colores del fichero
        /// </summary>
        public override int[] GetColorPalette()
        {
            // The palette has 256 entries. Null is returned when the native call reports zero or
            // fewer colours.
            int[] mColors = new int[256];
            if (DGNGetColorPaletteRGB(m_oFstream, mColors) <= 0)
            {
                return null;
            }
            return mColors;
        }
        
        #endregion
        #endregion
    }
}
#pragma warning restore 169
