/*
 * Fills one output property of each processed element with a single value read from that element's
 * integer "attributes" array. A static constructor builds a fixed catalogue of four attribute
 * layouts ("versions"), listed in a set order; each holds named assignation types, and each type
 * holds named fields, each bound to a parser that reads words at a fixed index. ProcessElement
 * takes the selected version, type and field by name. When a version or type name does not
 * resolve, it detects one from the array's length and marker words, then parses the field into the
 * output property. GetEditor hands this same instance to an editor control, and Clone copies the
 * definition together with the three selected names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms.FieldComposer.CPFields.Controls;
using LORVETEC.Utils;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.FieldComposer.CPFields
{
    /// <summary>
    /// Campo Gpc para la extracción de datos de la tabla de atributos de los elementos de una capa
    /// </summary>
    public class cCpAttributesField
        : cGPCFieldComposer.IFieldDefinition
    {
        /// <summary>
        /// Selected version name. An empty or unknown name makes ProcessElement detect the version
        /// from the attribute array. A null name would make Dictionary.TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        private string m_sVersion = "";
        /// <summary>
        /// Selected assignation type name, looked up in the resolved version's SortedDictionary. An
        /// empty or unknown name makes ProcessElement pick the first type whose IsType accepts the
        /// array.
        /// </summary>
        private string m_sAssignationType = "";
        /// <summary>
        /// Selected field name, looked up only inside the resolved assignation type. There is no
        /// fallback, so an unknown name means ProcessElement writes nothing.
        /// </summary>
        private string m_sField = "";


        /// <summary>
        /// Constructor
        /// </summary>
        public cCpAttributesField()
        {
            //Nada que hacer
        }

        /// <summary>
        /// Constructor de copia
        /// </summary>
        /// <param name="oRef">refrencia</param>
        public cCpAttributesField(cCpAttributesField oRef)
        {
            // Copies the definition settings; Name matters most, because ProcessElement uses it to
            // find the output property on each new element.
            Name = oRef.Name;
            Type = oRef.Type;
            Width = oRef.Width;
            Precission = oRef.Precission;
            //Copia de la selección
            m_sVersion = oRef.m_sVersion;
            // These three strings are the whole per-instance selection. The version catalogue is
            // static and shared by every instance, so it is not copied.
            m_sAssignationType = oRef.m_sAssignationType;
            m_sField = oRef.m_sField;
        }

        /// <summary>
        /// Creación de un clon de propio
        /// </summary>
        /// <returns></returns>
        public override cGPCFieldComposer.IFieldDefinition Clone()
        {
            // Goes through the copy constructor, so the clone and the original share no
            // per-instance state, only the static catalogue.
            return new cCpAttributesField(this);
        }

        #region Diccionario estático de versiones

        /// <summary>
        /// Name-to-version map filled from g_lVersions at the end of the static constructor. A
        /// repeated name would keep the later entry.
        /// </summary>
        private static Dictionary<string, cVersionInfo> g_mVersions = null;
        /// <summary>
        /// Ordered list of versions. Auto-detection in ProcessElement takes the first entry whose
        /// IsVersion accepts the array, so the order of the Add calls below sets which layout wins.
        /// CP 2000 V1 and V3 both need 24 words but split on whether index 2 equals 514, so the two
        /// never both match.
        /// </summary>
        private static List<cVersionInfo> g_lVersions = null;

        /// <summary>
        /// Fixed display name returned by TypeName.
        /// </summary>
        private static readonly string m_sTypeName = "Concentración Parcelaria : Campo de Asignación";

        /**
         * Constructor estático: Se generan las versiones conocidas
         */
        static cCpAttributesField()
        {
            // The static constructor runs once, before the first use of the class. Everything
            // below is built in sequence into these two shared collections.
            g_mVersions = new Dictionary<string, cVersionInfo>();
            g_lVersions = new List<cVersionInfo>();

            //CP 98
            cCp98VersionInfo oCp98VersionInfo = new cCp98VersionInfo();
            cCp98Type oType = null;

            // Each type pairs a display name with a code that IsType compares against pAttribs[1].
            // Each cShortParser argument is a word index into the attribute array. Example: a
            // 16-word CP 98 array with pAttribs[1] == 1 is "Parcela", and its "Subparcela" field
            // is read from pAttribs[4].
            oType = new cCp98Type("Parcela", 1);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oType.AddField(new cFieldInfo("Parcela", new cShortParser(3)));
            oType.AddField(new cFieldInfo("Subparcela", new cShortParser(4)));
            oCp98VersionInfo.AddType(oType);

            oType = new cCp98Type("Clase", 2);
            oType.AddField(new cFieldInfo("Clase", new cShortParser(2)));
            oCp98VersionInfo.AddType(oType);

            oType = new cCp98Type("Polígono Concentración", 3);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oType.AddField(new cFieldInfo("Parcela", new cShortParser(3)));
            oType.AddField(new cFieldInfo("Clase", new cShortParser(5)));
            oCp98VersionInfo.AddType(oType);

            oType = new cCp98Type("Masa", 4);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oType.AddField(new cFieldInfo("Masa", new cShortParser(3)));
            oCp98VersionInfo.AddType(oType);

            oType = new cCp98Type("Hueco", 5);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oType.AddField(new cFieldInfo("Masa", new cShortParser(3)));
            oType.AddField(new cFieldInfo("Hueco", new cShortParser(4)));
            oCp98VersionInfo.AddType(oType);

            oType = new cCp98Type("Lote", 6);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oType.AddField(new cFieldInfo("Masa", new cShortParser(3)));
            oType.AddField(new cFieldInfo("Lote", new cShortParser(4)));
            oCp98VersionInfo.AddType(oType);

            // This CP 98 type is named "Parcela Exclusión", while the CP 2000 versions use
            // "Parcela Excluída". A selected type name therefore resolves only in versions that
            // spell it the same way; elsewhere ProcessElement falls back to detecting the type.
            oType = new cCp98Type("Parcela Exclusión", 11);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oType.AddField(new cFieldInfo("Parcela", new cShortParser(3)));
            oCp98VersionInfo.AddType(oType);

            // Code 91 for CP 98; the CP 2000 versions use 2092 for the type with the same name.
            oType = new cCp98Type("Polígono", 91);
            oType.AddField(new cFieldInfo("Polígono", new cShortParser(2)));
            oCp98VersionInfo.AddType(oType);

            // CP 98 goes first in the detection order; it accepts only 16-word arrays.
            g_lVersions.Add(oCp98VersionInfo);

            //CP 2000 V1
            cCp2000_1VersionInfo oCp2000_1VersionInfo = new cCp2000_1VersionInfo();
            cCp2000_1Type oType_1 = null;

            // CP 2000 V1 uses codes from 2001 upward. Its field words start at index 4, against
            // index 2 in CP 98.
            oType_1 = new cCp2000_1Type("Parcela", 2001);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oType_1.AddField(new cFieldInfo("Parcela", new cShortParser(5)));
            oType_1.AddField(new cFieldInfo("Subparcela", new cShortParser(6)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Clase", 2002);
            oType_1.AddField(new cFieldInfo("Clase", new cShortParser(7)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Polígono Concentración", 2003);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oType_1.AddField(new cFieldInfo("Parcela", new cShortParser(5)));
            oType_1.AddField(new cFieldInfo("Subparcela", new cShortParser(6)));
            oType_1.AddField(new cFieldInfo("Clase", new cShortParser(7)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Masa", 2004);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oType_1.AddField(new cFieldInfo("Masa", new cShortParser(5)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Hueco", 2005);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oType_1.AddField(new cFieldInfo("Masa", new cShortParser(5)));
            oType_1.AddField(new cFieldInfo("Hueco", new cShortParser(6)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Lote", 2006);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oType_1.AddField(new cFieldInfo("Masa", new cShortParser(5)));
            oType_1.AddField(new cFieldInfo("Lote", new cShortParser(6)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Parcela Excluída", 2007);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oType_1.AddField(new cFieldInfo("Parcela", new cShortParser(5)));
            oType_1.AddField(new cFieldInfo("Subparcela", new cShortParser(6)));
            oCp2000_1VersionInfo.AddType(oType_1);

            oType_1 = new cCp2000_1Type("Polígono", 2092);
            oType_1.AddField(new cFieldInfo("Polígono", new cShortParser(4)));
            oCp2000_1VersionInfo.AddType(oType_1);

            // Here the field indices are 2 and 3. Index 2 is also the word that CP 2000 V1's
            // IsVersion and IsType compare with 514, so only arrays where that word is not 514
            // ever reach this parser.
            oType_1 = new cCp2000_1Type("Subperímetro", 2093);
            oType_1.AddField(new cFieldInfo("Número Subperímetro", new cShortParser(2)));
            oType_1.AddField(new cFieldInfo("Tipo Subperímetro", new cShortParser(3)));
            oCp2000_1VersionInfo.AddType(oType_1);

            g_lVersions.Add(oCp2000_1VersionInfo);

            //CP 2000 V2
            cCp2000_2VersionInfo oCp2000_2VersionInfo = new cCp2000_2VersionInfo();
            cCp2000_2Type oType_2 = null;

            // CP 2000 V2 keeps the V1 codes but adds a "PMAZ" field at index 5, which moves the
            // remaining fields up. For example "Parcela" is read from index 7 here, against 5 in
            // V1.
            oType_2 = new cCp2000_2Type("Parcela", 2001);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_2.AddField(new cFieldInfo("Parcela", new cShortParser(7)));
            oType_2.AddField(new cFieldInfo("Subparcela", new cShortParser(8)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Clase", 2002);
            oType_2.AddField(new cFieldInfo("Clase", new cShortParser(9)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Polígono Concentración", 2003);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_2.AddField(new cFieldInfo("Parcela", new cShortParser(7)));
            oType_2.AddField(new cFieldInfo("Subparcela", new cShortParser(8)));
            oType_2.AddField(new cFieldInfo("Clase", new cShortParser(9)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Masa", 2004);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_2.AddField(new cFieldInfo("Masa", new cShortParser(7)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Hueco", 2005);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_2.AddField(new cFieldInfo("Masa", new cShortParser(7)));
            oType_2.AddField(new cFieldInfo("Hueco", new cShortParser(8)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Lote", 2006);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_2.AddField(new cFieldInfo("Masa", new cShortParser(7)));
            oType_2.AddField(new cFieldInfo("Lote", new cShortParser(8)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Parcela Excluída", 2007);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_2.AddField(new cFieldInfo("Parcela", new cShortParser(7)));
            oType_2.AddField(new cFieldInfo("Subparcela", new cShortParser(8)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Polígono", 2092);
            oType_2.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_2.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oCp2000_2VersionInfo.AddType(oType_2);

            oType_2 = new cCp2000_2Type("Subperímetro", 2093);
            oType_2.AddField(new cFieldInfo("Número Subperímetro", new cShortParser(3)));
            oType_2.AddField(new cFieldInfo("Tipo Subperímetro", new cShortParser(4)));
            oCp2000_2VersionInfo.AddType(oType_2);

            g_lVersions.Add(oCp2000_2VersionInfo);

            //CP 2000 V3
            cCp2000_3VersionInfo oCp2000_3VersionInfo = new cCp2000_3VersionInfo();
            cCp2000_3Type oType_3 = null;

            // CP 2000 V3 repeats the V2 names, codes and indices exactly. The two differ only in
            // the arrays they accept: 20 words for V2, against 24 words with index 2 equal to 514
            // for V3.
            oType_3 = new cCp2000_3Type("Parcela", 2001);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_3.AddField(new cFieldInfo("Parcela", new cShortParser(7)));
            oType_3.AddField(new cFieldInfo("Subparcela", new cShortParser(8)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Clase", 2002);
            oType_3.AddField(new cFieldInfo("Clase", new cShortParser(9)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Polígono Concentración", 2003);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_3.AddField(new cFieldInfo("Parcela", new cShortParser(7)));
            oType_3.AddField(new cFieldInfo("Subparcela", new cShortParser(8)));
            oType_3.AddField(new cFieldInfo("Clase", new cShortParser(9)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Masa", 2004);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_3.AddField(new cFieldInfo("Masa", new cShortParser(7)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Hueco", 2005);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_3.AddField(new cFieldInfo("Masa", new cShortParser(7)));
            oType_3.AddField(new cFieldInfo("Hueco", new cShortParser(8)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Lote", 2006);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_3.AddField(new cFieldInfo("Masa", new cShortParser(7)));
            oType_3.AddField(new cFieldInfo("Lote", new cShortParser(8)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Parcela Excluída", 2007);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oType_3.AddField(new cFieldInfo("Parcela", new cShortParser(7)));
            oType_3.AddField(new cFieldInfo("Subparcela", new cShortParser(8)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Polígono", 2092);
            oType_3.AddField(new cFieldInfo("PMAZ", new cShortParser(5)));
            oType_3.AddField(new cFieldInfo("Polígono", new cShortParser(6)));
            oCp2000_3VersionInfo.AddType(oType_3);

            oType_3 = new cCp2000_3Type("Subperímetro", 2093);
            oType_3.AddField(new cFieldInfo("Número Subperímetro", new cShortParser(3)));
            oType_3.AddField(new cFieldInfo("Tipo Subperímetro", new cShortParser(4)));
            oCp2000_3VersionInfo.AddType(oType_3);

            g_lVersions.Add(oCp2000_3VersionInfo);

            // The name map is built only after all four versions are in the list, so GetVersion
            // and the list always hold the same objects.
            foreach (cVersionInfo oTmp in g_lVersions)
            {
                g_mVersions[oTmp.Name] = oTmp;
            }
        }

        /// <summary>
        /// Devuelve la información de un versión a partir su nombre
        /// </summary>
        /// <param name="sVersion">Nombre</param>
        /// <returns></returns>
        public cVersionInfo GetVersion(string sVersion)
        {
            // Returns null when no version has that name, which includes the empty default
            // selection.
            cVersionInfo oVersion = null;
            g_mVersions.TryGetValue(sVersion, out oVersion);
            return oVersion;
        }

        /// <summary>
        /// Listado de versiones conocidas
        /// </summary>
        public List<cVersionInfo> Versions
        {
            // Returns the shared static list itself, not a copy. Changes made through it alter the
            // catalogue, and the detection order, for every instance.
            get { return g_lVersions; }
        }

        /// <summary>
        /// Lists assignation types. A known version name returns that version's types only. Any
        /// other name, such as "", returns the types of all four versions in list order, so a name
        /// like "Parcela" can appear several times. Each version's part comes sorted by type name
        /// from its SortedDictionary.
        /// </summary>
        public List<cAssignationType> GetAssignationTypes(string sVersion)
        {
            List<cAssignationType> oTypes = new List<cAssignationType>();

            //Recorrido de la lista de versiones, si sVersion no esta en blanco
            List<cVersionInfo> oVersions = g_lVersions;
            cVersionInfo oVersion = null;
            g_mVersions.TryGetValue(sVersion, out oVersion);
            if (oVersion != null)
            {
               oVersions = new List<cVersionInfo>();               
               oVersions.Add(oVersion);
            }
            
            foreach (cVersionInfo oTmp in oVersions)
            {
                oTypes.AddRange(oTmp.GetAssignationTypes());
            }
            return oTypes;
        }


        /// <summary>
        /// Lists fields with the same version rule as GetAssignationTypes. Type filtering is done
        /// by cVersionInfo.GetFields, which returns the fields of every type in that version when
        /// sType is not one of its type names.
        /// </summary>
        public List<cFieldInfo> GetFields(string sVersion, string sType)
        {
            List<cFieldInfo> oFields = new List<cFieldInfo>();

            List<cVersionInfo> oVersions = g_lVersions;
            cVersionInfo oVersion = null;
            g_mVersions.TryGetValue(sVersion, out oVersion);
            if (oVersion != null)
            {
                oVersions = new List<cVersionInfo>();
                oVersions.Add(oVersion);
            }

            foreach (cVersionInfo oTmp in oVersions)
            {
                oFields.AddRange(oTmp.GetFields(sType));
            }
            return oFields;
        }

        #endregion

        #region Gestión del campo

        /// <summary>
        /// Versión de atributos seleccionada
        /// </summary>
        public string VersionName
        {
            get { return m_sVersion; }
            set { m_sVersion = value; }
        }

        /// <summary>
        /// Tipo de asignación seleccionado
        /// </summary>
        public string AssignationTypeName
        {
            get { return m_sAssignationType; }
            set { m_sAssignationType = value; }
        }

        /// <summary>
        /// Campo seleccionado
        /// </summary>
        public string FieldName
        {
            get { return m_sField; }
            set { m_sField = value; }
        }

        /// <summary>
        /// Nombre del tipo de campo 
        /// </summary>
        public override string TypeName
        {
            get { return m_sTypeName; }
        }

        /// <summary>
        /// Inicio de proceso
        /// </summary>
        /// <param name="GPCProgram">Programa GPC. Seguramente no necesario para este campo.</param>
        /// <param name="oInputFile">Fichero de entrada</param>
        public override void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile)
        {
            // Only raises the processing flag; neither argument is read.
            m_bProcessing = true;
        }

        /// <summary>
        /// Fin de proceso
        /// </summary>
        public override void StopProcessing()
        {
            // Only clears the processing flag set by StartProcessing.
            m_bProcessing = false;
        }

        /// <summary>
        /// Procesado
        /// </summary>
        /// <param name="oElement">Elemento de partida, sin el nuevo campo</param>
        /// <param name="oNewElement">Elemento de partida, con el nuevo campo</param>
        /// <returns>Si se ha producido alguna modificación en oNewElement</returns>
        public override bool ProcessElement(cElement oElement, ref cElement oNewElement)
        {
            // Walks version, then type, then field, and returns false at the first step that
            // fails. Example with all three names empty except FieldName "Masa", and a 20-word
            // array with pAttribs[1] == 2004: CP 98 needs 16 words and V1 needs 24, so V2 is
            // chosen. Its types are tried in name order, and "Masa" (code 2004) matches. The field
            // "Masa" then reads pAttribs[7] as a short.
            bool bOk = false;
            //Extracción de propiedades
            cProperty oAttribsProp = oElement.GetProperty("attributes");//Tabla de atributos del campo
            // The output property is found by this field's Name and must already exist on the new
            // element; otherwise nothing is written.
            cProperty oNewFieldProperty = oNewElement.GetProperty(Name);//Propiedad a modificar

            //Si las propiedades existen y son del tipo adecuado
            if (oAttribsProp != null && oNewFieldProperty != null 
                && oAttribsProp.Type == ePropertyTypes.IntegerP)
            {
                int[] pAttribs = oAttribsProp.Value as int[];

                //Extracción de la versión
                cVersionInfo oVersion = GetVersion(VersionName);
                // No version has the selected name, so the versions are tried in list order. A
                // version found by name is still checked with IsVersion afterwards, so choosing
                // "CP 98" for a 20-word array gives no output instead of reading the wrong words.
                if (oVersion == null)
                {
                    foreach (cVersionInfo oTmp in g_lVersions)
                    {
                        // The first accepting version wins; later versions are not checked.
                        if (oTmp.IsVersion(pAttribs))
                        {
                            oVersion = oTmp;
                            break;
                        }
                    }
                }

                //Si se ha obtenido la versión
                if (oVersion != null && oVersion.IsVersion(pAttribs))
                {
                    //Extracción e identificación del tipo
                    cAssignationType oType = oVersion.GetAssignationType(AssignationTypeName);
                    // The type falls back the same way as the version. Within one version each
                    // type code is distinct, so at most one type can match, and the name order of
                    // GetAssignationTypes does not change the result.
                    if (oType == null)
                    {
                        foreach (cAssignationType oTmp in oVersion.GetAssignationTypes())
                        {
                            // Type codes are compared only within the chosen version, so code 2001
                            // in a 20-word array can only match the CP 2000 V2 "Parcela".
                            if (oTmp.IsType(pAttribs))
                            {
                                oType = oTmp;
                                break;
                            }
                        }
                    }

                    //Si se ha obterido el tipo de asignación
                    if (oType != null && oType.IsType(pAttribs))
                    {
                        //Extracción e identificación del campo
                        cFieldInfo oField = oType.GetField(FieldName);
                        // The field is looked up in the resolved type only; asking for "Lote" in a
                        // "Masa" element finds nothing and leaves bOk false.
                        if (oField != null)
                        {
                            //Rellenado del campo nuevo
                            oNewFieldProperty.Value = oField.Parser.Parse(pAttribs);
                            // The output value is the parser's boxed result, for example a short
                            // from cShortParser.
                            bOk = true;
                        }
                    }                
                }
            }
            // On false the output property keeps whatever value it had before the call.
            return bOk;
        }

        /// <summary>
        /// Control de edición
        /// </summary>
        /// <param name="GPCProgram">Programa GPC</param>
        /// <returns>Editor del campo</returns>
        /// <remarks>
        /// NOTA: No Creamos una herencia en el editor del campo, ya que su contenido depende 
        /// de las extensiones a instalar.
        /// </remarks>
        public override cGPCFieldComposer.IFieldEditor GetEditor(cGPCFieldComposer GPCProgram)
        {
            //Creación del editor
            cCpAttributesFieldEditor oFrmEditor = new cCpAttributesFieldEditor();
            // The editor receives the program and this instance itself, not a clone.
            oFrmEditor.GPCProgram = GPCProgram;
            oFrmEditor.CurrentObject = this;
            return oFrmEditor;
        }

        #endregion

        #region Versiones de atributos

        /// <summary>
        /// Base for one attribute layout: it owns a name-sorted set of assignation types, and
        /// subclasses decide from the array's shape whether an array belongs to the layout.
        /// </summary>
        public abstract class cVersionInfo
        {
            /// <summary>
            /// Averigua si el atributo es de la versión
            /// </summary>
            /// <param name="pAttribs">Atributo de prueba</param>
            /// <returns>Si se corresponde con la versión</returns>
            public abstract bool IsVersion(int[] pAttribs);

            private string m_sName = "";
            /// <summary>
            /// Keyed by type name, so GetAssignationTypes returns types in the default string order
            /// of those names, and a repeated name replaces the earlier type.
            /// </summary>
            private SortedDictionary<string, cAssignationType> m_mTypes = new SortedDictionary<string, cAssignationType>();

            /// <summary>
            /// Constructor de la clase
            /// </summary>
            /// <param name="sName">Nombre de la versión</param>
            public cVersionInfo(string sName)
            {
                m_sName = sName;
            }

            /// <summary>
            /// Nombre de la versión
            /// </summary>
            public string Name { get { return m_sName; } }

            public List<cFieldInfo> GetFields()
            {
                // Passes "", which no type is named, so the result is every field of every type in
                // this version.
                return GetFields("");
            }

            /// <summary>
            /// A known type name returns that type's fields. Anything else returns the fields of
            /// all types concatenated in name order, so shared names such as "Polígono" appear once
            /// per type that has them.
            /// </summary>
            public List<cFieldInfo> GetFields(string sType)
            {
                List<cFieldInfo> oFields = new List<cFieldInfo>();

                //Recopilación de elementos
                if (m_mTypes.ContainsKey(sType))
                {
                    // cAssignationType.GetFields builds a new list, so callers can change the
                    // result without touching the type.
                    oFields = m_mTypes[sType].GetFields();
                }
                else
                {
                    foreach (cAssignationType oTmp in m_mTypes.Values)
                    {
                        oFields.AddRange(oTmp.GetFields());
                    }
                }
                return oFields;
            }

            public cAssignationType GetAssignationType(string sType)
            {
                cAssignationType Type = null;
                m_mTypes.TryGetValue(sType, out Type);
                return Type;
            }

            public List<cAssignationType> GetAssignationTypes()
            {
                // Returns a new list in key order, so callers may change it without affecting this
                // version.
                return new List<cAssignationType>(m_mTypes.Values);
            }


            /// <summary>
            /// Añade un tipo de asignación a la versión
            /// </summary>
            /// <param name="oType">Tipo de asignación</param>
            public void AddType(cAssignationType oType)
            {
                // Indexer assignment: adding a second type with the same Name replaces the first
                // instead of throwing.
                m_mTypes[oType.Name] = oType;
            }
        }

        public class cAutoVersionInfo
            : cVersionInfo
        {
            /// <summary>
            /// Named "Automático"; it is not among the four versions that the static constructor
            /// adds to the catalogue.
            /// </summary>
            public cAutoVersionInfo()
                : base("Automático")
            {
                //Nada más que hacer
            }

            /// <summary>
            /// Never accepts an array, so this version can never be detected or re-confirmed in
            /// ProcessElement.
            /// </summary>
            public override bool IsVersion(int[] pAttribs)
            {
                return false;
            }
        }

        public class cCp98VersionInfo
            : cVersionInfo
        {
            public cCp98VersionInfo()
                : base("CP 98")
            {
                //Nada más que hacer
            }

            /// <summary>
            /// CP 98 accepts exactly 16 words with index 2 different from 514. Example: a 16-word
            /// array with pAttribs[2] == 0 matches, while a 20-word array is rejected before index
            /// 2 is read.
            /// </summary>
            public override bool IsVersion(int[] pAttribs)
            {
                bool bOk = false;
                // The length test comes first, so reading index 2 cannot go past the end of a
                // shorter array.
                if (pAttribs.Length == 16)
                {
                    if (pAttribs[2] != 514)
                    {
                        bOk = true;
                    }
                }
                return bOk;
            }
        }

        public class cCp2000_1VersionInfo
            : cVersionInfo
        {
            public cCp2000_1VersionInfo()
                : base("CP 2000 V1")
            {
                //Nada más que hacer
            }

            /// <summary>
            /// CP 2000 V1 needs 24 words with index 2 not equal to 514, the exact opposite of V3's
            /// marker test. Every 24-word array therefore belongs to exactly one of the two.
            /// </summary>
            public override bool IsVersion(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 24)
                {
                    if (pAttribs[2] != 514)
                    {
                        bOk = true;
                    }
                }
                return bOk;
            }
        }

        public class cCp2000_2VersionInfo
            : cVersionInfo
        {
            public cCp2000_2VersionInfo()
                : base("CP 2000 V2")
            {
                //Nada más que hacer
            }

            /// <summary>
            /// CP 2000 V2 is recognised by length alone: every 20-word array matches, whatever its
            /// contents.
            /// </summary>
            public override bool IsVersion(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 20)
                {
                    bOk = true;
                }
                return bOk;
            }
        }

        public class cCp2000_3VersionInfo
            : cVersionInfo
        {
            public cCp2000_3VersionInfo()
                : base("CP 2000 V3")
            {
                //Nada más que hacer
            }

            /// <summary>
            /// CP 2000 V3 needs 24 words with index 2 equal to 514.
            /// </summary>
            public override bool IsVersion(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 24)
                {
                    if (pAttribs[2] == 514)
                    {
                        bOk = true;
                    }
                }
                return bOk;
            }
        }

        #endregion

        #region Tipos de asignación

        /// <summary>
        /// Base for one record type within a version. It holds that type's fields by name, and
        /// subclasses decide from the array whether an array is of this type.
        /// </summary>
        public abstract class cAssignationType
        {
            public abstract bool IsType(int[] pAttribs);

            private string m_sName = "";
            /// <summary>
            /// Keyed by field name; AddField replaces any field already added under the same name.
            /// </summary>
            private Dictionary<string, cFieldInfo> m_mFields = new Dictionary<string, cFieldInfo>();

            public cAssignationType(string sName)
            {
                m_sName = sName;
            }

            public string Name { get { return m_sName; } }

            public void AddField(cFieldInfo oField)
            {
                // Indexer assignment, so a duplicate name overwrites instead of throwing.
                m_mFields[oField.Name] = oField;
            }

            public cFieldInfo GetField(string sFieldName)
            {
                cFieldInfo oField = null;
                m_mFields.TryGetValue(sFieldName, out oField);
                return oField;
            }

            public List<cFieldInfo> GetFields()
            {
                // Returns a new list of the fields, separate from the dictionary.
                return new List<cFieldInfo>(m_mFields.Values);
            }
        }

        public class cAllTypes
            : cAssignationType
        {
            public cAllTypes()
                : base("Todos los tipos")
            {
            }

            /// <summary>
            /// Never accepts an array, so this type can never be selected by detection in
            /// ProcessElement.
            /// </summary>
            public override bool IsType(int[] pAttribs)
            {
                return false;
            }
        }

        public class cCp98Type
            : cAssignationType
        {
            private int m_nValue;

            public cCp98Type(string sName, int nValue)
                : base(sName)
            {
                m_nValue = nValue;
            }

            /// <summary>
            /// Checks the 16-word length and the code in pAttribs[1], but not the marker at index
            /// 2. The CP 98 version's IsVersion is what rules out arrays with 514 there.
            /// </summary>
            public override bool IsType(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 16)
                {
                    if (pAttribs[1] == m_nValue)
                    {
                        bOk = true;
                    }
                }
                return bOk;
            }
        }

        public class cCp2000_1Type
            : cAssignationType
        {
            private int m_nValue;

            public cCp2000_1Type(string sName, int nValue)
                : base(sName)
            {
                m_nValue = nValue;
            }

            /// <summary>
            /// Repeats the CP 2000 V1 version test before comparing the code, so this type also
            /// rejects V3 arrays that share its code.
            /// </summary>
            public override bool IsType(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 24)
                {
                    if (pAttribs[2] != 514)
                    {
                        if (pAttribs[1] == m_nValue)
                        {
                            bOk = true;
                        }
                    }
                }
                return bOk;
            }
        }

        public class cCp2000_2Type
            : cAssignationType
        {
            private int m_nValue;

            public cCp2000_2Type(string sName, int nValue)
                : base(sName)
            {
                m_nValue = nValue;
            }

            /// <summary>
            /// Same length rule as the CP 2000 V2 version, plus the code at index 1.
            /// </summary>
            public override bool IsType(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 20)
                {
                    if (pAttribs[1] == m_nValue)
                    {
                        bOk = true;
                    }
                }
                return bOk;
            }
        }

        public class cCp2000_3Type
            : cAssignationType
        {
            private int m_nValue;

            public cCp2000_3Type(string sName, int nValue)
                : base(sName)
            {
                m_nValue = nValue;
            }

            /// <summary>
            /// Repeats the CP 2000 V3 version test (24 words, index 2 == 514) and then compares the
            /// code at index 1.
            /// </summary>
            public override bool IsType(int[] pAttribs)
            {
                bool bOk = false;
                if (pAttribs.Length == 24)
                {
                    if (pAttribs[2] == 514)
                    {
                        if (pAttribs[1] == m_nValue)
                        {
                            bOk = true;
                        }
                    }
                }
                return bOk;
            }
        }
        #endregion

        /// <summary>
        /// Información particular de un campo
        /// </summary>
        public class cFieldInfo
        {
            /// <summary>
            /// Reads this field's value out of the attribute array; ProcessElement calls it through
            /// the Parser property.
            /// </summary>
            private iFieldParser m_piParser;
            private string m_sName = "";

            /// <summary>
            /// Constructor de clase
            /// </summary>
            /// <param name="sName">Alias del campo</param>
            /// <param name="piParser">Parser del Campo</param>
            public cFieldInfo(string sName, iFieldParser piParser)
            {
                m_sName = sName;
                m_piParser = piParser;
            }

            /// <summary>
            /// Alias del campo
            /// </summary>
            public string Name { get { return m_sName; } }

            /// <summary>
            /// ProcessElement calls Parser.Parse and stores its result directly in the output
            /// property.
            /// </summary>
            public iFieldParser Parser { get { return m_piParser; } }
        }

        #region Parseadores varios

        /// <summary>
        /// Parseador de byte
        /// </summary>
        public class cByteParser
            : iFieldParser
        {
            private int m_nWordIndex;
            private bool m_bHighByte;

            /// <summary>
            /// Constructor de clase
            /// </summary>
            /// <param name="nWordIndex">Indice de la palabra</param>
            /// <param name="bHighByte">Parte alta o baja</param>
            public cByteParser(int nWordIndex, bool bHighByte)
            {
                m_nWordIndex = nWordIndex;
                m_bHighByte = bHighByte;
            }

            /// <summary>
            /// Parseo
            /// </summary>
            /// <param name="pAttribs">Atributos</param>
            /// <returns>el entero</returns>
            public object Parse(int[] pAttribs)
            {
                // Returns byte 0 when the word index is at or past the end of the array.
                byte nRes = 0;
                if (m_nWordIndex < pAttribs.Length)
                {
                    // Convert.ToInt16 throws OverflowException for values outside -32768..32767,
                    // so each attribute must fit in a 16-bit word.
                    short nWordValue = Convert.ToInt16(pAttribs[m_nWordIndex]);
                    if (m_bHighByte)
                    {
                        // BufferUtils splits the word, and m_bHighByte chooses between its HiByte
                        // and LoByte helpers.
                        nRes = BufferUtils.HiByte(nWordValue);
                    }
                    else
                    {
                        nRes = BufferUtils.LoByte(nWordValue);
                    }
                }
                return nRes;
            }

            /// <summary>
            /// Reports Integer even though Parse returns a byte.
            /// </summary>
            public ePropertyTypes Type { get { return ePropertyTypes.Integer; } }
        }

        /// <summary>
        /// Parseador de Short
        /// </summary>
        public class cShortParser
            : iFieldParser
        {
            private int m_nWordIndex;

            /// <summary>
            /// Constructor de clase
            /// </summary>
            /// <param name="nWordIndex">Indice de la palabra</param>
            public cShortParser(int nWordIndex)
            {
                m_nWordIndex = nWordIndex;
            }

            /// <summary>
            /// Parseo
            /// </summary>
            /// <param name="pAttribs">Atributos</param>
            /// <returns>el entero</returns>
            public object Parse(int[] pAttribs)
            {
                // Returns a boxed short. Example: index 4 on a 16-word array returns pAttribs[4],
                // while index 20 on the same array returns 0.
                short nRes = 0;
                if (m_nWordIndex < pAttribs.Length)
                {
                    // Convert.ToInt16 throws OverflowException when the int is outside the short
                    // range, so this read fails instead of truncating.
                    nRes = Convert.ToInt16(pAttribs[m_nWordIndex]);
                }
                return nRes;
            }

            public ePropertyTypes Type { get { return ePropertyTypes.Integer; } }
        }

        /// <summary>
        /// Parseador de int
        /// </summary>
        public class cIntParser
            : iFieldParser
        {
            private int m_nWordIndex;

            /// <summary>
            /// Constructor de clase
            /// </summary>
            /// <param name="nWordIndex">Indice de la palabra</param>
            /// <param name="bHighByte">Parte alta o baja</param>
            public cIntParser(int nWordIndex, bool bHighByte)
            {
                m_nWordIndex = nWordIndex;
            }

            /// <summary>
            /// Parseo
            /// </summary>
            /// <param name="pAttribs">Atributos</param>
            /// <returns>el entero</returns>
            public object Parse(int[] pAttribs)
            {
                // Needs two words, so the index must be below Length - 1. On a 16-word array,
                // index 14 reads words 14 and 15, while index 15 returns 0.
                int nRes = 0;
                if (m_nWordIndex < pAttribs.Length - 1)
                {
                    short nHighWordValue = Convert.ToInt16(pAttribs[m_nWordIndex]);
                    short nLowWordValue = Convert.ToInt16(pAttribs[m_nWordIndex + 1]);
                    // Passes the word after the index as the first argument and the indexed word
                    // as the second, which the local names call the low and high words.
                    nRes = BufferUtils.MakeLong(nLowWordValue, nHighWordValue);
                }
                return nRes;
            }

            public ePropertyTypes Type { get { return ePropertyTypes.Integer; } }
        }

        /// <summary>
        /// Parseador de floats
        /// </summary>
        public class cFloatParser
            : iFieldParser
        {
            private int m_nWordIndex;

            /// <summary>
            /// Constructor de clase
            /// </summary>
            /// <param name="nWordIndex">Indice de la palabra</param>
            /// <param name="bHighByte">Parte alta o baja</param>
            public cFloatParser(int nWordIndex, bool bHighByte)
            {
                m_nWordIndex = nWordIndex;
            }

            /// <summary>
            /// Parseo
            /// </summary>
            /// <param name="pAttribs">Atributos</param>
            /// <returns>el float</returns>
            public object Parse(int[] pAttribs)
            {
                // Returns 0.0f unless m_nWordIndex is below Length - 3. On a 24-word array, index
                // 20 is the largest index that reads words.
                float fRes = 0.0f;
                if (m_nWordIndex < pAttribs.Length - 3)
                {
                    short[] pWords = new short[2];
                    for (int i = 0; i < 2; ++i)
                    {
                        // Each word goes through Convert.ToInt16, so a value outside the short
                        // range throws OverflowException.
                        pWords[i] = Convert.ToInt16(pAttribs[m_nWordIndex + i]);
                    }

                    byte[] pBytes = new byte[4];
                    // Buffer.BlockCopy counts bytes: 4 bytes is 2 shorts, copied as they lie in
                    // memory. BitConverter.ToSingle then reads them in the machine's byte order.
                    Buffer.BlockCopy(pWords, 0, pBytes, 0, pBytes.Length);
                    fRes = BitConverter.ToSingle(pBytes, 0);
                }
                return fRes;
            }

            public ePropertyTypes Type { get { return ePropertyTypes.Double; } }
        }

        /// <summary>
        /// Parseador de double
        /// </summary>
        public class cDoubleParser
            : iFieldParser
        {
            private int m_nWordIndex;

            /// <summary>
            /// Constructor de clase
            /// </summary>
            /// <param name="nWordIndex">Indice de la palabra</param>
            /// <param name="bHighByte">Parte alta o baja</param>
            public cDoubleParser(int nWordIndex, bool bHighByte)
            {
                m_nWordIndex = nWordIndex;
            }

            /// <summary>
            /// Parseo
            /// </summary>
            /// <param name="pAttribs">Atributos</param>
            /// <returns>el double</returns>
            public object Parse(int[] pAttribs)
            {
                // Returns 0.0 unless m_nWordIndex is below Length - 7, then reads four consecutive
                // words.
                double dRes = 0.0;
                if (m_nWordIndex < pAttribs.Length - 7)
                {
                    short[] pWords = new short[4];
                    for (int i = 0; i < 4; ++i)
                    {
                        pWords[i] = Convert.ToInt16(pAttribs[m_nWordIndex + i]);
                    }

                    byte[] pBytes = new byte[8];
                    Buffer.BlockCopy(pWords, 0, pBytes, 0, pBytes.Length);
                    dRes = BitConverter.ToDouble(pBytes, 0);
                }
                return dRes;
            }

            public ePropertyTypes Type { get { return ePropertyTypes.Double; } }
        }
        #endregion

        /// <summary>
        /// Contract shared by all parsers. Parse turns the attribute array into a boxed value, and
        /// Type states the property type that value is meant for.
        /// </summary>
        public interface iFieldParser
        {
            /// <summary>
            /// Devuelve el valor
            /// </summary>
            /// <param name="pAttribs">Valores de atributos</param>
            /// <returns>el valor del campo extraído del valor de los atributos</returns>
            object Parse(int[] pAttribs);

            /// <summary>
            /// Tipo
            /// </summary>
            ePropertyTypes Type { get; }
        }
    }
}
