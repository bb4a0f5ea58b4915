/*
 * Builds new output layers from GIS inputs, one per configured feature filter, with attribute
 * columns that pluggable field-definition modules compute for each element. A static registry maps
 * each module's TypeName to its type. It is filled first from five built-in classes and then from
 * any assembly found in a folder named after this assembly. DoProcess visits each input file: it
 * starts every cFeatureFilter from the "NewFields" parameter, offers each element to the filters
 * in order until one accepts it, then stops them all. The table-definition helpers read source
 * schemas for the property page and its editors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
 
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Utils;
 
namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Geoprocessing program plugged into the host through IGpcProgram. Its configuration lives in
    /// the "NewFields" and "UseCatalog" parameters declared by GetParametersDef.
    /// </summary>
    public class cGPCFieldComposer : IGpcProgram
    {
        static cGPCFieldComposer()
        {
            // Registers this namespace with ResourceHelper, so that later ResourceHelper.GetString
            // calls for titles, messages and function descriptions can find their texts.
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
        }
        /// <summary>
        /// Built once per AppDomain, when the class is first touched, and shared by every instance.
        /// Keys are module TypeName strings. Dictionary.Add throws on a duplicate key and
        /// RegisterModule swallows that, so the first module registered under a name keeps it.
        /// </summary>
        static private Dictionary<string, Type> m_mRegisteredModules = RegisterModules();
        /// <summary>
        /// Fallback schema that GetRootNodeTableDef returns when the current node's linked sources
        /// yield no fields. It starts empty and is refilled by FillDefaultTableDef each time the
        /// property pages are requested.
        /// </summary>
        private cFieldsDef m_oDefaultTableDef = new cFieldsDef();
        /// <summary>
        /// Returns null rather than an empty array when no module is registered, so callers must
        /// check for null before iterating.
        /// </summary>
        internal string[] GetRegisteredModules()
        {
            string[] pTypesNames = null;
            if (m_mRegisteredModules.Keys.Count > 0)
            {
                pTypesNames = new string[m_mRegisteredModules.Keys.Count];
                if (pTypesNames.Length > 0)
                {
                    m_mRegisteredModules.Keys.CopyTo(pTypesNames, 0);
                }
            }
            return pTypesNames;
        }
        /// <summary>
        /// Built-in modules are registered before the plugin folder is scanned. A plugin whose
        /// TypeName equals a built-in one, such as that of cNewField, is therefore rejected by the
        /// duplicate-key rule and ignored.
        /// </summary>
        private static Dictionary<string, Type> RegisterModules()
        {
            Dictionary<string, Type> mTypes = new Dictionary<string, Type>();
 
            RegisterModule(ref mTypes, typeof(cNewField));
            RegisterModule(ref mTypes, typeof(cExistingField));
            RegisterModule(ref mTypes, typeof(cDataBaseField));
            RegisterModule(ref mTypes, typeof(cSpatialField));
            RegisterModule(ref mTypes, typeof(cExpressionField));
 
            // Strips the extension from the running assembly's path to get the plugin folder: an
            // assembly at dir\Name.dll scans dir\Name.
            string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            RegisterDirectoryModules(ref mTypes, sPath);
 
            return mTypes;
        }
        /// <summary>
        /// An instance is created only so its TypeName can be read. Three cases end in the catch
        /// and register nothing: the cast fails because the type does not derive from
        /// IFieldDefinition, construction throws, or the TypeName is already taken.
        /// </summary>
        private static void RegisterModule(ref Dictionary<string, Type> mTypes, Type oType)
        {
            try
            {
                IFieldDefinition oField = (IFieldDefinition)XmlSerializer.CreateInstance(oType);
                // The key is the module's own TypeName, so CreateNewModule finds it under the same
                // string the instance reports.
                mTypes.Add(oField.TypeName, oField.GetType());
            }
            catch (Exception ex)
            {
                // dll inválida ... la ignoro
                string sMsg = ex.Message;
            }
        }
        /// <summary>
        /// Does nothing when the folder is absent. Otherwise it tries to register every class of
        /// every loadable assembly found in the folder.
        /// </summary>
        private static void RegisterDirectoryModules(ref Dictionary<string, Type> mTypes, string path)
        {
            if (Directory.Exists(path))
            {
                // Hooked for the duration of the scan only. While a plugin is loaded and its types
                // are enumerated, a reference to this assembly by its full name resolves to the
                // copy already running.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
 
                try
                {
                    // Takes every file in the folder, whatever its extension. Non-assemblies are
                    // filtered out by the load attempt below.
                    string[] dllFilesNames = Directory.GetFiles(path);
                    foreach (string dllFileName in dllFilesNames)
                    {
                        // Every file in the folder is loaded. One that is not a valid assembly, or
                        // whose types cannot all be loaded, is skipped and the scan goes on with
                        // the next file.
                        Assembly pAssembly = null;
                        Type[] pTypes = null;
                        try
                        {
                            pAssembly = Assembly.LoadFile(dllFileName);
                            pTypes = pAssembly.GetTypes();
                        }
                        catch
                        {
                            // no es un ensamblado cargable ... lo ignoro
                            continue;
                        }
                        // Each class is tried on its own. A failure on one class never stops
                        // registration of the others in the same assembly.
                        foreach (Type type in pTypes)
                        {
                            try
                            {
                                // Interfaces, enums and structs are skipped here. Abstract classes
                                // and classes that are not field definitions fail in
                                // CreateInstance or the cast and end in the catch.
                                if (type.IsClass == true)
                                {
                                    IFieldDefinition module = (IFieldDefinition)XmlSerializer.CreateInstance(type);
                                    mTypes.Add(module.TypeName, module.GetType());
                                }
                            }
                            catch (Exception ex)
                            {
                                // clase no requerida ... la ignoro
                                string sMsg = ex.Message;
                            }
                        }
                    }
                }
                catch
                {
                    // no hay biblioteca
                }
 
                // Removes the handler once the scan is over, so later assembly resolution in the
                // AppDomain is no longer redirected.
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }
        }
        /// <summary>
        /// Answers a failed load only when the requested name matches the executing assembly's full
        /// name exactly. Returning null for any other name leaves the load to fail as it would
        /// without the handler.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executing_assemblies = Assembly.GetExecutingAssembly();
            if (args.Name == executing_assemblies.FullName)
            {
                return executing_assemblies;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Looks the type up by TypeName and creates a fresh instance on every call. An unknown
        /// name returns null instead of throwing.
        /// </summary>
        internal IFieldDefinition CreateNewModule(string name)
        {
            IFieldDefinition oField = null;
            Type oNewFieldType = null;
            m_mRegisteredModules.TryGetValue(name, out oNewFieldType);
            if (oNewFieldType != null)
            {
                oField = (IFieldDefinition)XmlSerializer.CreateInstance(oNewFieldType);
            }
            return oField;
        }
 
        public override string GetTitle()
        {
            // The title comes from resources, and DoProcess reuses it in its progress messages.
            return ResourceHelper.GetString("Application.Description");
        }
        public override string GetCategoryName()
        {
            return ResourceHelper.GetString("Application.Category");
        }
 
        /// <summary>
        /// Declares the two parameters. At run time DoProcess casts "NewFields" to
        /// cFeatureFilter[], and InitializeParameters gives "UseCatalog" a boolean.
        /// </summary>
        public override cFieldsDef GetParametersDef()
        {
            cFieldsDef pFields = new cFieldsDef();
 
            pFields.Add(new cFieldDef("NewFields", default(ePropertyTypes)));
            pFields.Add(new cFieldDef("UseCatalog", default(ePropertyTypes)));
 
            return pFields;
        }
 
        /// <summary>
        /// With "NewFields" null, DoProcess throws the invalid-configuration error until filters
        /// are assigned.
        /// </summary>
        public override void InitializeParameters()
        {
            GetParameter("NewFields").Value = null;
            GetParameter("UseCatalog").Value = false;
        }

        /// <summary>
        /// Processes every input file in order, and then returns whatever the shared output buffer
        /// dispatches. The per-filter buffers come from that same OutputBuffer through
        /// CreateInstance in cFeatureFilter.StartProcessing.
        /// </summary>
        public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
        {
            OnFinalize();
 
            // Validate arguments
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
            {
                // A null or empty input array is rejected before any filter is touched.
                throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
            }
            // The cast throws InvalidCastException if the parameter holds anything other than a
            // cFeatureFilter array. That happens before the try block, so no error message is
            // shown in the progress dialog.
            cFeatureFilter[] newFields = (cFeatureFilter[])GetParameter("NewFields").Value;
            if (newFields == null || newFields.Length == 0)
            {
                throw new Exception(ResourceHelper.GetString("Application.InvalidConfig"));
            }
            // Validated arguments
 
            try
            {
                // InitializeDependencies
                int iCurrentFile = 0;
                int iNumFiles = pGisFiles.GetLength(0);
                int i = 0;
                int iNumElements = 0;
 
                // Resources
                cGpcResult currentFile = null;
                cGisFile inputGisFile = null;
                cElement currentElement = null;
                cFeatureCursor coInputRecordset = null;
 
                // Show Progress
                if (progressDlg != null)
                {
                    progressDlg.Message = this.GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }
 
                // Filters are started and stopped once per file, so each input file gets its own
                // set of output layers.
                for (iCurrentFile = 0; iCurrentFile < iNumFiles; iCurrentFile++)
                {
                    currentFile = pGisFiles[iCurrentFile];
                    inputGisFile = currentFile.GisFile;
                    coInputRecordset = inputGisFile.FeatureCursor;
                    iNumElements = coInputRecordset.NumElements;
 
                    // Every filter is started before any element is read, so each active filter
                    // has its output buffer and its field modules ready. A filter with no field
                    // definitions stays inactive and rejects every element.
                    foreach (cFeatureFilter filter in newFields)
                    {
                        filter.StartProcessing(this, currentFile);
                    }
 
                    // Show Progress
                    if (progressDlg != null)
                    {
                        progressDlg.MainMessage = this.GetTitle() + Environment.NewLine + currentFile.OriginalSourceName;
                    }
 
                    for (i = 0; i < iNumElements; i++)
                    {
                        // Null elements are skipped, yet they still count toward the progress
                        // figures.
                        currentElement = GetValidatedElement(coInputRecordset, i);
                        if (currentElement != null)
                        {
                            // The first filter whose ProcessElement returns true claims the
                            // element, and later filters never see it. Filter order in the
                            // parameter therefore decides which output layer receives an element
                            // that matches several filters.
                            foreach (cFeatureFilter filter in newFields)
                            {
                                if (filter.ProcessElement(currentElement) == true)
                                {
                                    break;
                                }
                            }
                        }
 
                        // Show Progress
                        if (progressDlg != null)
                        {
                            // Progress is updated on every element for files under 400 elements,
                            // and every 100th element otherwise. For example, i = 300 of 1000
                            // shows 30 %. Inside the loop the value never reaches 100, because the
                            // largest i is one less than the count.
                            if (iNumElements < 400 || i % 100 == 0)
                            {
                                progressDlg.PercentDone = (int)((i) * 100.0 / iNumElements);
                                progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone.ToString() + " %  (" + i + " ... " + iNumElements + ")";
                            }
                        }
                    }
 
                    // Stopping each filter after the file lets the field modules close what they
                    // opened in StartProcessing, such as database connections and spatial sources.
                    foreach (cFeatureFilter filter in newFields)
                    {
                        filter.StopProcessing();
                    }
 
                    // Show Progress
                    if (progressDlg != null)
                    {
                        // Reports the input table's name and its element count once the file has
                        // been processed.
                        progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"), inputGisFile.Recordset.GetTableName(), iNumElements);
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the message in the dialog and then rethrows with the original stack, so
                // the caller still sees the failure.
                if (progressDlg != null)
                {
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + ex.Message;
                }
                throw;
            }
            finally
            {
                // CleanUp
 
                // Show Progress
                if (progressDlg != null) { progressDlg.PercentDone = 100; }
            }
 
            return this.OutputBuffer.Dispatch();
        }
 
        /// <summary>
        /// Tells the host whether a given upstream node is consumed by this program as a parameter.
        /// Any exception, such as a null or mistyped "NewFields" value, makes the answer false.
        /// </summary>
        protected override bool OutputDataWorkingAsParameter(cGpcOutputData oGpcNode)
        {
            bool bResult = false;
 
            try
            {
                cFeatureFilter[] newFields = (cFeatureFilter[])GetParameter("NewFields").Value;
                // Stops at the first filter with a field definition that reports the id. Of the
                // modules here, only cSpatialField overrides IsParameterUsed, so the others always
                // answer false.
                foreach (cFeatureFilter newField in newFields)
                {
                    if (newField.IsParameterUsed(oGpcNode.Id))
                    {
                        bResult = true;
                        break;
                    }
                }
            }
            catch
            {
            }
 
            return bResult;
        }

        /// <summary>
        /// The default table definition is refreshed first, so the single page it creates can offer
        /// field names even when the node has no linked source yet.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages()
        {
            //Inicializar información de tablas
            FillDefaultTableDef();
 
            IPropertyPage[] pPage = new IPropertyPage[1];
            pPage[0] = new cGPCFieldComposerPP(this);
            return pPage;
        }
 
        /// <summary>
        /// Reads only the first context source name. When there is none, the previous
        /// m_oDefaultTableDef is kept.
        /// </summary>
        private void FillDefaultTableDef()
        {
            string[] csSourceName = base.ContextSourceNames;
            if (csSourceName != null && csSourceName.GetLength(0) > 0)
            {
                m_oDefaultTableDef = GetSourceTableDef(csSourceName[0]);
            }
        }
 
        // en paramId está el id del nodo que nos pide los campos
        internal cFieldsDef GetParameterTableDef(int paramId)
        {
            // Resolves the node id through the processor context, then reads the schema of the
            // data sources linked to that node.
            IGeoProcessorNode currentNode = base.GpcContext.Nodes.GetNode(paramId);
            return GetRootNodeTableDef(currentNode);
        }
 
        // en GpcNode está el nodo que desea conocer los campos del origen de datos que contiene la propiedad UserData
        internal cFieldsDef GetRootNodeTableDef()
        {
            // An empty result from the node's own sources falls back to the schema captured by
            // FillDefaultTableDef.
            cFieldsDef fieldsDef = GetRootNodeTableDef(base.GpcNode);
            if (fieldsDef == null || fieldsDef.Count == 0)
            {
                fieldsDef = m_oDefaultTableDef;
            }
            return fieldsDef;
        }
 
        /// <summary>
        /// Returns the schema of the first source name that yields any field, searching each linked
        /// source node in turn and stopping at the first node that produced fields. Example: a node
        /// with source names x (no fields) and y (3 fields) gives y's 3 fields, and later names and
        /// nodes are ignored. A null node gives an empty definition.
        /// </summary>
        private cFieldsDef GetRootNodeTableDef(IGeoProcessorNode oNode)
        {
            cFieldsDef fieldsDef = new cFieldsDef();
            if (oNode != null)
            {
                IGeoProcessorNode[] pRootNodes = oNode.FindLinkedTo(typeof(cGpcSourceData), true);
                foreach (IGeoProcessorNode pRootNode in pRootNodes)
                {
                    cGpcSourceData oSourceData = (cGpcSourceData)pRootNode;
                    ArrayList names = oSourceData.GetExpandedSourceNames();
                    foreach (string sSourceName in names)
                    {
                        cFieldsDef tableDef = GetSourceTableDef(sSourceName);
                        if (tableDef.Count > 0)
                        {
                            fieldsDef.AddRange(tableDef);
                            break;
                        }
                    }
                    if (fieldsDef.Count > 0)
                    {
                        break;
                    }
                }
            }
            return fieldsDef;
        }
        /// <summary>
        /// Opens the source, copies each field of its table definition into a new cFieldsDef, then
        /// closes it. Any failure while opening or reading is swallowed and yields an empty or
        /// partial definition.
        /// </summary>
        internal cFieldsDef GetSourceTableDef(string sourceName)
        {
            cFieldsDef fieldsDef = new cFieldsDef();
            cGisFile sourceFile = new cGisFile();
 
            try
            {
                sourceFile.Open(sourceName, true, false);
                cFieldsDef tableDef = sourceFile.Recordset.GetTableDef();
                if (tableDef != null)
                {
                    foreach (cFieldDef currentField in tableDef)
                    {
                        fieldsDef.Add(new cFieldDef(currentField));
                    }
                }
            }
            catch { }
 
            // Close runs after the try block, so it also runs when opening failed.
            sourceFile.Close();
 
            return fieldsDef;
        }

        #region Clases Auxiliares
 
        /// <summary>
        /// One output layer: selects the elements of one feature, or all elements, and fills the
        /// layer's columns through its list of field definitions.
        /// </summary>
        internal class cFeatureFilter
        {
            /// <summary>
            /// Chooses how OutputFeature changes the input's output name. None keeps both the
            /// feature name and the path; Feature and OutputPath replace one of them; the two
            /// Append modes add to one of them.
            /// </summary>
            internal enum eNamingMode
            {
                None,
                Feature,
                FeatureAppend,
                OutputPath,
                OutputPathAppend
            }
 
            /// <summary>
            /// The value -9999 makes ProcessElement accept every element without consulting the
            /// catalog or the element's own feature id.
            /// </summary>
            private int m_feature = -9999;
            private string m_outputFeature = "";
            private eNamingMode m_outputFeatureMode;
            private IFieldDefinition[] m_pFieldDefinitions;
            private cGPCFieldComposer m_oGPCProgram;
            private cGpcOutputBuffer m_oResultBuffer;
            private cGisFile m_oResultGisFile;
 
            public int Feature
            {
                set
                {
                    m_feature = value;
                }
                get
                {
                    return m_feature;
                }
            }
            public eNamingMode OutputFeatureMode
            {
                set
                {
                    m_outputFeatureMode = value;
                }
                get
                {
                    return m_outputFeatureMode;
                }
            }
            public string OutputFeature
            {
                set
                {
                    m_outputFeature = value;
                }
                get
                {
                    return m_outputFeature;
                }
            }
            public IFieldDefinition[] FieldDefinitions
            {
                set
                {
                    m_pFieldDefinitions = value;
                }
                get
                {
                    return m_pFieldDefinitions;
                }
            }
 
            public cFeatureFilter() { }
 
            /// <summary>
            /// Builds the output schema, one column per definition in list order. A null list gives
            /// an empty schema.
            /// </summary>
            public cFieldsDef ToFieldsDef()
            {
                cFieldsDef fieldsDef = new cFieldsDef();
 
                if (m_pFieldDefinitions != null)
                {
                    foreach (IFieldDefinition field in m_pFieldDefinitions)
                    {
                        fieldsDef.Add(new cFieldDef(field.ToFieldDef()));
                    }
                }
 
                return fieldsDef;
            }
 
            /// <summary>
            /// True as soon as any definition reports the id, and false when there are no
            /// definitions.
            /// </summary>
            public bool IsParameterUsed(int paramId)
            {
                if (m_pFieldDefinitions != null)
                {
                    foreach (IFieldDefinition field in m_pFieldDefinitions)
                    {
                        if (field.IsParameterUsed(paramId) == true)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
 
            /// <summary>
            /// Does nothing unless there is at least one definition. m_oGPCProgram then stays null,
            /// which is what makes ProcessElement reject every element of the file.
            /// </summary>
            public void StartProcessing(cGPCFieldComposer oGPCProgram, cGpcResult currentFile)
            {
                if (m_pFieldDefinitions != null && m_pFieldDefinitions.Length > 0)
                {
                    m_oGPCProgram = oGPCProgram;
 
                    // The result table gets one column per definition, in the same order and with
                    // the same names that the field modules later look up with GetProperty.
                    cFieldsDef oResultTableDef = new cFieldsDef();
                    foreach (IFieldDefinition field in m_pFieldDefinitions)
                    {
                        oResultTableDef.Add(new cFieldDef(field.ToFieldDef()));
                    }
 
                    string outputFeature = currentFile.OutputFeature;
                    string outputPath = currentFile.OutputPath;
                    if (OutputFeatureMode == eNamingMode.Feature)
                    {
                        outputFeature = OutputFeature;
                    }
                    else if (OutputFeatureMode == eNamingMode.FeatureAppend)
                    {
                        // FeatureAppend example: input feature "roads" with OutputFeature "z"
                        // gives "roads_z".
                        outputFeature = outputFeature + "_" + OutputFeature;
                    }
                    else if (OutputFeatureMode == eNamingMode.OutputPath)
                    {
                        outputPath = OutputFeature;
                    }
                    else if (OutputFeatureMode == eNamingMode.OutputPathAppend)
                    {
                        // OutputPathAppend example: path "out" with OutputFeature "z" gives
                        // "out\_z", a sub-path of the input's output path.
                        outputPath = outputPath + "\\_" + OutputFeature;
                    }
 
                    // An in-memory GIS file with the computed schema receives the produced
                    // elements. Its buffer carries the input's UserData, cast to object[].
                    m_oResultGisFile = new cGisFile(new cElements(), false, oResultTableDef, false);
                    m_oResultBuffer = m_oGPCProgram.OutputBuffer.CreateInstance(new cGpcResult(m_oResultGisFile, outputPath, outputFeature, (object[])currentFile.UserData));
 
                    // Field modules are started only after the result buffer exists, and each gets
                    // the program and the current input file.
                    foreach (IFieldDefinition field in m_pFieldDefinitions)
                    {
                        field.StartProcessing(oGPCProgram, currentFile);
                    }
                }
            }
            /// <summary>
            /// Clears the program and the buffer, so ProcessElement returns false until the next
            /// StartProcessing. Every definition is stopped, even when StartProcessing did nothing.
            /// </summary>
            public void StopProcessing()
            {
                m_oGPCProgram = null;
                if (m_pFieldDefinitions != null)
                {
                    foreach (IFieldDefinition field in m_pFieldDefinitions)
                    {
                        field.StopProcessing();
                    }
                }
                m_oResultGisFile = null;
                m_oResultBuffer = null;
            }
            /// <summary>
            /// Returns true when the element belongs to this filter, and DoProcess uses that to
            /// stop offering the element to later filters. An inactive filter always returns false.
            /// </summary>
            public bool ProcessElement(cElement oElement)
            {
                bool bEcuationResult = false;
                                
                if (m_oGPCProgram != null)
                {
                    // Comprobar que el elemento pertenezca a la definición
                    if (m_feature == -9999)
                    {
                        bEcuationResult = true;
                    }
                    else
                    {
                        // si existe el catalogo
                        if (m_oGPCProgram.EcfContext != null)
                        {
                            cEcfConfiguration.cFeature pCatalogFeature = m_oGPCProgram.EcfContext.GetFeature(oElement);
                            if (pCatalogFeature != null && pCatalogFeature.id == this.Feature)
                            {
                                bEcuationResult = true;
                            }
                        }

                        // devolverse al atributo que viene del dgn
                        else if (oElement.idFeature == this.m_feature)
                        {
                            bEcuationResult = true;
                        }
                    }
 
                    // Procesar si el esquema es valido aun si el elemento no pertenece al esquema
                    if (bEcuationResult == true && m_pFieldDefinitions != null)
                    {
                        // The result element starts as a copy built from the input element, then
                        // receives a fresh property set taken from the result schema. Each
                        // definition fills its own column in list order, and the element is added
                        // even when some definitions returned false.
                        cElement resultElement = new cElement(oElement);
                        resultElement.pProperties = m_oResultGisFile.Recordset.GetTableDef().ToProperties();
                        foreach (IFieldDefinition field in m_pFieldDefinitions)
                        {
                            field.ProcessElement(oElement, ref resultElement);
                        }
                        m_oResultBuffer.Add(resultElement);
                    }
                }
 
                return bEcuationResult;
            }
        }
 
        /// <summary>
        /// Base of every column module. The filter calls StartProcessing once per input file,
        /// ProcessElement once per accepted element, and then StopProcessing. Subclasses use
        /// m_bProcessing to ignore elements outside that window.
        /// </summary>
        public abstract class IFieldDefinition
        {
            private string m_name = "";
            private ePropertyTypes m_type;
            private int m_width;
            private int m_precission;
            protected bool m_bProcessing;
 
            #region propiedades comunes
 
            public string Name
            {
                set
                {
                    m_name = value;
                }
                get
                {
                    return m_name;
                }
            }
            public ePropertyTypes Type
            {
                set
                {
                    m_type = value;
                }
                get
                {
                    return m_type;
                }
            }
            /// <summary>
            /// Negative widths are clamped to zero: setting -5 stores 0.
            /// </summary>
            public int Width
            {
                set
                {
                    m_width = value;
                    if (m_width < 0)
                    {
                        m_width = 0;
                    }
                }
                get
                {
                    return m_width;
                }
            }
            /// <summary>
            /// Clamped like Width: a negative precision is stored as 0.
            /// </summary>
            public int Precission
            {
                set
                {
                    m_precission = value;
                    if (m_precission < 0)
                    {
                        m_precission = 0;
                    }
                }
                get
                {
                    return m_precission;
                }
            }
 
            #endregion
 
            /// <summary>
            /// Produces the column definition that cFeatureFilter puts into its output schema. The
            /// names must match, because the modules later find their column through this Name.
            /// </summary>
            public cFieldDef ToFieldDef()
            {
                return new cFieldDef(m_name, m_type, m_width, m_precission);
            }
 
            #region métodos abstractos ... polimorfismo
 
            public abstract IFieldDefinition Clone();
 
            public abstract IFieldEditor GetEditor(cGPCFieldComposer GPCProgram);

            /// <summary>
            /// Key under which the registry stores the module type, so it must be unique among all
            /// built-in and plugin modules.
            /// </summary>
            public abstract string TypeName
            {
                get;
            }
 
            public abstract void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile);
            public abstract void StopProcessing();
            public abstract bool ProcessElement(cElement oElement, ref cElement oNewElement);
            /// <summary>
            /// Default for modules that never read another node's output. cSpatialField overrides
            /// it.
            /// </summary>
            public virtual bool IsParameterUsed(int paramId)
            {
                return false;
            }
 
            #endregion
        }
 
        /// <summary>
        /// Clase Base para modificar los diferentes tipos de campo.
        /// Requisitos:
        /// -Proveer el control para modificar la propiedad
        /// Es encargado de inicializar el control
        /// Debe requerir los parámetros necesarios para el control
        /// -Controlar el Size de la propiedad para activar/desactivar los controles
        /// Debe inicializar correctamente el Size
        /// -Exponer la propiedad para modificar los datos
        /// ej: ConvertExpr para el control que accede a la propiedad PROPERTY
        /// </summary>
        [System.ComponentModel.DesignerCategory("UserControl")]
        [System.ComponentModel.Designer("System.Windows.Forms.Design.UserControlDocumentDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.ComponentModel.Design.IRootDesigner))]
        [System.ComponentModel.Designer("System.Windows.Forms.Design.ControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public class IFieldEditor : System.Windows.Forms.UserControl
        {
            private cGPCFieldComposer m_oGPCProgram;
 
            public event EventHandler NameChanged;
            /// <summary>
            /// Raises NameChanged with null event data. Subclasses call it when the edited field's
            /// name changes.
            /// </summary>
            protected void FireNameChanged()
            {
                if (NameChanged != null)
                {
                    NameChanged(this, null);
                }
            }
 
            public virtual IFieldDefinition CurrentObject
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }
            /// <summary>
            /// GetEditor sets this before CurrentObject, so an editor can read program data, such
            /// as source schemas, while loading the field.
            /// </summary>
            public virtual cGPCFieldComposer GPCProgram
            {
                get
                {
                    return m_oGPCProgram;
                }
                set
                {
                    m_oGPCProgram = value;
                }
            }
        }
 
        /// <summary>
        /// Implementación de un Campo Nuevo
        /// Elementos de la propiedad:
        /// Name, Type, Width y DefaultValue
        /// </summary>
        internal class cNewField : IFieldDefinition
        {
            /// <summary>
            /// Serves as the registry key and also as the default Name given by the parameterless
            /// constructor.
            /// </summary>
            private const string m_typeName = "Nuevo";
 
            public override IFieldDefinition Clone()
            {
                return new cNewField(this);
            }
 
            private object m_defaultValue;
 
            public override IFieldEditor GetEditor(cGPCFieldComposer GPCProgram)
            {
                cNewFieldEditor newEditor = new cNewFieldEditor();
                newEditor.GPCProgram = GPCProgram;
                newEditor.CurrentObject = this;
                return newEditor;
            }

            public override string TypeName
            {
                get
                {
                    return m_typeName;
                }
            }
 
            public override void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile)
            {
                m_bProcessing = true;
            }
            public override void StopProcessing()
            {
                m_bProcessing = false;
            }
 
            /// <summary>
            /// Writes the stored default into the column only when the default is non-null. A null
            /// default leaves the column as the schema created it and returns false.
            /// </summary>
            public override bool ProcessElement(cElement oElement, ref cElement oNewElement)
            {
                bool bEcuationResult = false;
 
                if (m_bProcessing == true && m_defaultValue != null)
                {
                    cProperty oProperty = oNewElement.GetProperty(this.Name);
                    if (oProperty != null)
                    {
                        oProperty.SafeValue = m_defaultValue;
                        bEcuationResult = true;
                    }
                }
 
                return bEcuationResult;
            }
 
            public object DefaultValue
            {
                set
                {
                    m_defaultValue = value;
                }
                get
                {
                    return m_defaultValue;
                }
            }
 
            /// <summary>
            /// The parameterless constructor yields a String column of width 10 whose default is an
            /// empty string. That default is non-null, so the column is written for each element.
            /// </summary>
            public cNewField()
                : this(m_typeName, ePropertyTypes.String, 10, 0, "")
            {
            }
            public cNewField(cNewField sourceField)
                : this(sourceField.Name, sourceField.Type, sourceField.Width, sourceField.Precission, sourceField.m_defaultValue)
            {
            }
            public cNewField(string name, ePropertyTypes type, int width, object defaultValue)
                : this(name, type, width, 0, defaultValue)
            {
            }
            public cNewField(string name, ePropertyTypes type, int width, int precission, object defaultValue)
            {
                this.Name = name;
                this.Type = type;
                this.Width = width;
                this.Precission = precission;
                this.m_defaultValue = defaultValue;
            }
        }
        /// <summary>
        /// Copies the value of a named attribute of the input element into the output column,
        /// converting it to the column's type when the types differ.
        /// </summary>
        internal class cExistingField : IFieldDefinition
        {
            private const string m_typeName = "Existente";
            private string m_existingFieldName = "";
 
            public override IFieldDefinition Clone()
            {
                return new cExistingField(this);
            }
 
            public string ExistingFieldName
            {
                set
                {
                    m_existingFieldName = value;
                }
                get
                {
                    return m_existingFieldName;
                }
            }
 
            public override IFieldEditor GetEditor(cGPCFieldComposer GPCProgram)
            {
                cExistingFieldEditor existingFieldEditor = new cExistingFieldEditor();
                existingFieldEditor.GPCProgram = GPCProgram;
                existingFieldEditor.CurrentObject = this;
                return existingFieldEditor;
            }
 
            public override string TypeName
            {
                get
                {
                    return m_typeName;
                }
            }
 
            public override void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile)
            {
                m_bProcessing = true;
            }
            public override void StopProcessing()
            {
                m_bProcessing = false;
            }
 
            public override bool ProcessElement(cElement oElement, ref cElement oNewElement)
            {
                bool bEcuationResult = false;
 
                if (m_bProcessing == true)
                {
                    cProperty oProperty = oNewElement.GetProperty(this.Name);
                    cProperty oExistingProperty = oElement.GetProperty(this.ExistingFieldName);
 
                    if (oProperty != null && oExistingProperty != null)
                    {
                        // Equal types, or a null source value, are copied as they are. Otherwise
                        // the value is converted to the target type: an Integer 7 copied into a
                        // String column becomes "7".
                        if (oProperty.Type == oExistingProperty.Type || oExistingProperty.SafeValue == null)
                        {
                            oProperty.SafeValue = oExistingProperty.SafeValue;
                        }
                        else
                        {
                            // A failed conversion leaves the column unchanged, for example "abc"
                            // into an Integer column. A target type outside the four listed is
                            // never written. Both cases still return true.
                            if (oProperty.Type == ePropertyTypes.String)
                            {
                                oProperty.SafeValue = oExistingProperty.SafeValue.ToString();
                            }
                            else if (oProperty.Type == ePropertyTypes.Boolean)
                            {
                                try
                                {
                                    oProperty.SafeValue = Convert.ToBoolean(oExistingProperty.SafeValue);
                                }
                                catch
                                {
                                }
                            }
                            else if (oProperty.Type == ePropertyTypes.Integer)
                            {
                                try
                                {
                                    oProperty.SafeValue = Convert.ToInt32(oExistingProperty.SafeValue);
                                }
                                catch { }
                            }
                            else if (oProperty.Type == ePropertyTypes.Double)
                            {
                                try
                                {
                                    oProperty.SafeValue = Convert.ToDouble(oExistingProperty.SafeValue);
                                }
                                catch { }
                            }
                        }
                        
                        bEcuationResult = true;
                    }
                }
 
                return bEcuationResult;
            }
 
            /// <summary>
            /// The parameterless constructor sets both the column name and the source attribute
            /// name to the type-name constant.
            /// </summary>
            public cExistingField()
                : this(m_typeName, default(ePropertyTypes), 0, 0, m_typeName)
            {
            }
 
            public cExistingField(cExistingField sourceField)
                : this(sourceField.Name, sourceField.Type, sourceField.Width, sourceField.Precission, sourceField.ExistingFieldName)
            {
            }
 
            /// <summary>
            /// Uses the schema field's name as both the output name and the source name, so a
            /// source column passes through under its own name.
            /// </summary>
            public cExistingField(cFieldDef oFieldDef)
                : this(oFieldDef.Name, oFieldDef.Type, oFieldDef.Width, oFieldDef.Decimals, oFieldDef.Name)
            {
            }
 
            public cExistingField(string name, ePropertyTypes type, int width, int precission, string existingFieldName)
            {
                this.Name = name;
                this.Type = type;
                this.Width = width;
                this.Precission = precission;
                this.ExistingFieldName = existingFieldName;
            }
        }
 
        /// <summary>
        /// Implementación de un Campo de Base de Datos
        /// Elementos de la propiedad:
        /// Name, Type, Width, DataSource, DataTable, DataLinkField, LinkField
        /// Notas: Size <= Property.Size
        /// </summary>
        internal class cDataBaseField : IFieldDefinition
        {
            /// <summary>
            /// Each output value comes from an external table, found through a key taken from the
            /// input element.
            /// </summary>
            private const string m_typeName = "Base de Datos";
            private string m_dataSource = "";
            private string m_dataTable = "";
            private string m_dataField = "";
            private string m_dataLinkField = "";
            private string m_linkField = "";
            /// <summary>
            /// These static copies remember the last values assigned through the properties. The
            /// parameterless and four-argument constructors start a new field with them, so new
            /// fields inherit the previous connection, table and link settings. DataField is not
            /// remembered.
            /// </summary>
            private static string m_lastSourceName = "";
            private static string m_lastDataTable = "";
            private static string m_lastDataLinkField = "";
            private static string m_lastLinkField = "";
            private DbConnection m_oDbConnection;
 
            public string DataSource
            {
                get
                {
                    return m_dataSource;
                }
                set
                {
                    m_dataSource = value;
                    m_lastSourceName = m_dataSource;
                }
            }
            public string DataTable
            {
                get
                {
                    return this.m_dataTable;
                }
                set
                {
                    m_dataTable = value;
                    m_lastDataTable = value;
                }
            }
            public string DataLinkField
            {
                get
                {
                    return this.m_dataLinkField;
                }
                set
                {
                    this.m_dataLinkField = value;
                    m_lastDataLinkField = value;
                }
            }
            public string LinkField
            {
                get
                {
                    return this.m_linkField;
                }
                set
                {
                    this.m_linkField = value;
                    m_lastLinkField = value;
                }
            }
            public string DataField
            {
                get
                {
                    return this.m_dataField;
                }
                set
                {
                    this.m_dataField = value;
                }
            }
 
            public override IFieldDefinition Clone()
            {
                return new cDataBaseField(this);
            }
 
            public override IFieldEditor GetEditor(cGPCFieldComposer GPCProgram)
            {
                cDataBaseFieldEditor newEditor = new cDataBaseFieldEditor();
                newEditor.GPCProgram = GPCProgram;
                newEditor.CurrentObject = this;
                return newEditor;
            }
 
            public override string TypeName
            {
                get
                {
                    return m_typeName;
                }
            }
 
            /// <summary>
            /// Opens at most one connection per instance. If one is already open, nothing happens.
            /// </summary>
            public override void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile)
            {
                if (m_bProcessing == false)
                {
                    try
                    {
                        DbConnectionStringBuilder oDbConnectionStringBuilder = new DbConnectionStringBuilder();
                        oDbConnectionStringBuilder.ConnectionString = this.m_dataSource;
                        // The stored data source is a connection string with an extra providerName
                        // key that names the ADO.NET provider. That key picks the factory and is
                        // removed before the rest of the string is given to the connection.
                        string sProvider = oDbConnectionStringBuilder["providerName"].ToString();
                        oDbConnectionStringBuilder.Remove("providerName");
 
                        DbProviderFactory pfactory = DbProviderFactories.GetFactory(sProvider);
                        m_oDbConnection = pfactory.CreateConnection();
                        m_oDbConnection.ConnectionString = oDbConnectionStringBuilder.ConnectionString;
                        m_oDbConnection.Open();
 
                        m_bProcessing = true;
                    }
                    catch
                    {
                        m_oDbConnection = null;
                    }
                }
            }
            /// <summary>
            /// Closes only a connection that StartProcessing actually opened, and resets the flag
            /// so the next file opens a new one.
            /// </summary>
            public override void StopProcessing()
            {
                if (m_bProcessing == true)
                {
                    m_oDbConnection.Close();
                    m_oDbConnection = null;
                    m_bProcessing = false;
                }
            }
 
            /// <summary>
            /// Reads the link value from the input element's LinkField and fetches DataField from
            /// the first row whose DataLinkField equals it. Returns true only when a row was found;
            /// query errors are swallowed and return false.
            /// </summary>
            public override bool ProcessElement(cElement oElement, ref cElement oNewElement)
            {
                bool isFound = false;
 
                if (m_bProcessing)
                {
                    cProperty oProperty = oElement.GetProperty(this.m_linkField);
                    cProperty oNewProperty = oNewElement.GetProperty(this.Name);
                    if (oProperty != null && oNewProperty != null)
                    {
                        object value = oProperty.SafeValue;
 
                        // Example: DataField NAME, table T and link ID give SELECT [NAME] FROM [T]
                        // WHERE [ID] = @linkValue. On an OleDb or Odbc connection the marker is ?
                        // instead.
                        string commandText = "SELECT [" + m_dataField + "] FROM [" + m_dataTable + "] WHERE [" + m_dataLinkField + "] = " + GetParameterMarker("linkValue");
                        try
                        {
                            using (DbCommand oDbCommand = m_oDbConnection.CreateCommand())
                            {
                                oDbCommand.CommandText = commandText;
                                DbParameter oParameter = oDbCommand.CreateParameter();
                                oParameter.ParameterName = "@linkValue";
                                // A null link value is sent as DBNull.Value, which ADO.NET
                                // requires in place of a null parameter value.
                                oParameter.Value = (value != null) ? value : DBNull.Value;
                                oDbCommand.Parameters.Add(oParameter);
                                DbDataReader reader = oDbCommand.ExecuteReader(CommandBehavior.SingleRow);
                                if (reader.Read())
                                {
                                    oNewProperty.SafeValue = reader[0];
                                    isFound = true;
                                }
                                reader.Close();
                                reader.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            string sMsg = ex.Message;
                        }
                    }
                }
 
                return isFound;
            }
 
            /// <summary>
            /// OleDb and Odbc bind parameters by position with "?" markers, so for them the
            /// parameter's name does not matter. Every other provider gets a named "@" marker.
            /// </summary>
            private string GetParameterMarker(string name)
            {
                if (m_oDbConnection is OleDbConnection || m_oDbConnection is OdbcConnection)
                {
                    return "?";
                }
                return "@" + name;
            }
 
            public cDataBaseField()
                : this(m_typeName, default(ePropertyTypes), 0, 0, m_lastSourceName, m_lastDataTable, m_lastDataLinkField, m_lastLinkField, "")
            {
            }
 
            public cDataBaseField(cDataBaseField sourceField)
                : this(sourceField.Name, sourceField.Type, sourceField.Width, sourceField.Precission, sourceField.DataSource, sourceField.DataTable, sourceField.DataLinkField, sourceField.LinkField, sourceField.DataField)
            {
            }
 
            public cDataBaseField(string name, ePropertyTypes type, int width, object defaultValue)
                : this(name, type, width, 0, m_lastSourceName, m_lastDataTable, m_lastDataLinkField, m_lastLinkField, "")
            {
            }
            public cDataBaseField(string name, ePropertyTypes type, int width, int precission, string dataSource, string table, string dataLinkField, string link, string field)
            {
                this.Name = name;
                this.Type = type;
                this.Width = width;
                this.Precission = precission;
                this.m_dataSource = dataSource;
                this.m_dataTable = table;
                this.m_dataLinkField = dataLinkField;
                this.m_linkField = link;
                this.m_dataField = field;
            }
        }
 
        /// <summary>
        /// Implementación de un Campo con consulta Espacial
        /// Elementos de la propiedad:
        /// Name, Type, Width, GisFileName, GisFileField, SearchingMode, SQLFilter
        /// Notas: Size <= Property.Size
        /// </summary>
        internal class cSpatialField : IFieldDefinition
        {
            /// <summary>
            /// Fills the column from an attribute of the first element in another GIS source that
            /// stands in the chosen spatial relation to the input element, optionally narrowed by a
            /// SQL filter.
            /// </summary>
            private const string m_typeName = "Consulta Espacial";
            private cGisFile m_oGisSource;
            /// <summary>
            /// Static cache keyed by GisFileName and shared by every spatial field, so fields that
            /// name the same source share one opened file. StopProcessing removes the entry.
            /// </summary>
            private static Dictionary<string, cGisFileInfo> m_mGisSources = new Dictionary<string, cGisFileInfo>();
            private string m_gisFileName = "";
            private string m_gisFileField = "";
            private eSearchingModesEx m_oSearchingMode = eSearchingModesEx.Contains;
            private string m_sSQLFilter = "";
            /// <summary>
            /// Matches either a whole double-quoted literal or Me. followed by a word, which it
            /// captures. Because a literal is consumed as one match, a Me.X written inside quotes
            /// is not seen as a field reference.
            /// </summary>
            Regex m_oFieldReplacementRegex = new Regex("(?:\"[^\"]*\")|Me\\.(\\w+)", RegexOptions.Compiled);
            /// <summary>
            /// Set in StartProcessing when the filter contains any match at all, so filters without
            /// references skip the per-element replacement.
            /// </summary>
            bool m_bPreProcessSQLFilter;
            cElement m_oCurrentInputElement;
 
            /// <summary>
            /// Pairs a source file with whether closing it is this module's job. Only files opened
            /// from disk by GetGisFileInfo are closed; the input file and upstream results are left
            /// open.
            /// </summary>
            private class cGisFileInfo
            {
                bool m_bMulstClose;
                cGisFile m_oGisFile;
                public cGisFileInfo(cGisFile oGisFile, bool bMustClose)
                {
                    m_oGisFile = oGisFile;
                    m_bMulstClose = bMustClose;
                }
                public void Close()
                {
                    if (m_bMulstClose) { m_oGisFile.Close(); }
                    m_oGisFile = null;
                }
                public cGisFile GisFile
                {
                    get
                    {
                        return m_oGisFile;
                    }
                }
            }
 
            /// <summary>
            /// Modes 1 to 5 reach the search through a numeric cast, so the number is what is
            /// carried, not the name. WithinCentroid is turned into a point search by
            /// ProcessElement.
            /// </summary>
            public enum eSearchingModesEx
            {
                //
                // Resumen:
                //     cElement and Search element are cross, i.e, they have same geometry part
                Crosses = 1,
                //
                // Resumen:
                //     cElement and Search elements overlap, i,e they have some overlapping part
                Overlaps = 2,
                //
                // Resumen:
                //     Search Element contains cElement hence it completely lies insode it
                Contains = 3,
                //
                // Resumen:
                //     Search Element lies within cElement, hence it inside or on its boundar.
                Within = 4,
                //
                // Resumen:
                //     Search Element and cElement Touches each other i.e they dont cross or overlap
                Touches = 5,
                //
                // Resumen:
                //     Search Element lies within cElement, hence it inside or on its boundar.
                WithinCentroid = 6
            }
 
            public override IFieldDefinition Clone()
            {
                return new cSpatialField(this);
            }
 
            public string GisFileName
            {
                // A null file name is stored as an empty string. GetGisFileInfo reads an empty
                // name as "search the current input file".
                set
                {
                    m_gisFileName = value;
                    if (m_gisFileName == null)
                    {
                        m_gisFileName = "";
                    }
                }
                get
                {
                    return m_gisFileName;
                }
            }
            public string GisFileField
            {
                set
                {
                    m_gisFileField = value;
                }
                get
                {
                    return m_gisFileField;
                }
            }
            public eSearchingModesEx SearchingMode
            {
                set
                {
                    m_oSearchingMode = value;
                }
                get
                {
                    return m_oSearchingMode;
                }
            }
            public string SQLFilter
            {
                set
                {
                    m_sSQLFilter = value;
                }
                get
                {
                    return m_sSQLFilter;
                }
            }
 
            public override IFieldEditor GetEditor(cGPCFieldComposer GPCProgram)
            {
                cSpatialFieldEditor spatialFieldEditor = new cSpatialFieldEditor();
                spatialFieldEditor.GPCProgram = GPCProgram;
                spatialFieldEditor.CurrentObject = this;
                return spatialFieldEditor;
            }
 
            public override string TypeName
            {
                get
                {
                    return m_typeName;
                }
            }
 
            /// <summary>
            /// Resolves the source once per name through the cache. On a cache miss any failure
            /// from GetGisFileInfo leaves m_oGisSource null and processing off.
            /// </summary>
            public override void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile)
            {
                cGisFileInfo pGpcGisFileInfo = null;
                
                if (m_mGisSources.TryGetValue(GisFileName, out pGpcGisFileInfo) == false)
                {
                    try
                    {
                        pGpcGisFileInfo = GetGisFileInfo(GPCProgram, GisFileName, oInputFile);
                        m_mGisSources[GisFileName] = pGpcGisFileInfo;
                    }
                    catch
                    {
                        m_oGisSource = null;
                    }
                }
                if (pGpcGisFileInfo != null)
                {
                    m_oGisSource = pGpcGisFileInfo.GisFile;
                    // Decides once per file whether the SQL filter needs field substitution for
                    // each element.
                    m_bPreProcessSQLFilter = m_oFieldReplacementRegex.IsMatch(m_sSQLFilter);
                }
 
                m_bProcessing = (m_oGisSource != null);
            }
 
            public override void StopProcessing()
            {
                m_bProcessing = false;
                cGisFileInfo gisFileInfo = null;
                if (m_mGisSources.TryGetValue(GisFileName, out gisFileInfo) == true)
                {
                    gisFileInfo.Close();
                }
                m_mGisSources.Remove(GisFileName);
            }
 
            public override bool ProcessElement(cElement oElement, ref cElement oNewElement)
            {
                bool bEcuationResult = false;
 
                if (m_bProcessing == true)
                {
                    // Stored so that ReplaceField, which Regex.Replace calls back, can read the
                    // current element's properties.
                    m_oCurrentInputElement = oElement;
 
                    string sFilter = m_sSQLFilter;
                    if (m_bPreProcessSQLFilter)
                    {
                        // Example: the filter CODE = Me.LEVEL, with an Integer LEVEL of 5 on the
                        // input element, becomes CODE = 5.
                        sFilter = m_oFieldReplacementRegex.Replace(m_sSQLFilter, new MatchEvaluator(ReplaceField));
                    }
 
                    eSearchingModes oSearchingMode = eSearchingModes.Crosses;
                    cElement pSearchingElement = null;
                    // WithinCentroid searches with Within, using a point made from the input
                    // element's centroid instead of the element's own geometry.
                    if (m_oSearchingMode == eSearchingModesEx.WithinCentroid)
                    {
                        oSearchingMode = eSearchingModes.Within;
 
                        pSearchingElement = new cElement();
                        pSearchingElement = m_oGisSource.MakePoint(oElement.GetCentroid(eCentroidSearchingModes.Within, true));
                    }
                    else
                    {
                        oSearchingMode = (eSearchingModes)m_oSearchingMode;
 
                        pSearchingElement = oElement;
                    }
 
                    cElements oElements = m_oGisSource.Search(pSearchingElement,
                                             oSearchingMode, sFilter);
 
                    if (oElements != null && oElements.Count > 0)
                    {
                        // conservar las propiedades del elemento existente
                        // solo cambia la geometría
                        // Supuesto ... el ku_id no cambiará
 
                        // tomar la primera propiedad
 
                        cProperty propNew = oNewElement.GetProperty(this.Name);
                        // Only the first found element is used, whatever the count. The copy and
                        // conversion rules match those of cExistingField: equal types or a null
                        // value copy as they are, and failed conversions leave the column
                        // unchanged.
                        cProperty propExisting = oElements[0].GetProperty(this.GisFileField);
                        if (propNew != null && propExisting != null)
                        {
                            if (propNew.Type == propExisting.Type || propExisting.SafeValue == null)
                            {
                                propNew.SafeValue = propExisting.SafeValue;
                            }
                            else
                            {
                                if (propNew.Type == ePropertyTypes.String)
                                {
                                    propNew.SafeValue = propExisting.SafeValue.ToString();
                                }
                                else if (propNew.Type == ePropertyTypes.Boolean)
                                {
                                    try
                                    {
                                        propNew.SafeValue = Convert.ToBoolean(propExisting.SafeValue);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (propNew.Type == ePropertyTypes.Integer)
                                {
                                    try
                                    {
                                        propNew.SafeValue = Convert.ToInt32(propExisting.SafeValue);
                                    }
                                    catch { }
                                }
                                else if (propNew.Type == ePropertyTypes.Double)
                                {
                                    try
                                    {
                                        propNew.SafeValue = Convert.ToDouble(propExisting.SafeValue);
                                    }
                                    catch { }
                                }
                            }
 
                            bEcuationResult = true;
                        }
                    }
 
                    // Cleared so that the reference does not outlive the element's processing.
                    m_oCurrentInputElement = null;
                }
 
                return bEcuationResult;
            }
 
            /// <summary>
            /// A string property becomes the text returned by TextUtils.InQuotes; any other type
            /// goes through Convert.ToString. When no property has the captured name, the matched
            /// text is returned unchanged, so an unknown Me.X stays in the filter as written.
            /// </summary>
            private string ReplaceField(Match m)
            {
                string sValue = m.ToString();
                string sPropertyName = m.Groups[1].Value;
                cProperty oProperty = m_oCurrentInputElement.GetProperty(sPropertyName);
                if (oProperty != null)
                {
                    if (oProperty.Type == ePropertyTypes.String)
                    {
                        sValue = TextUtils.InQuotes((string)oProperty.Value);
                    }
                    else
                    {
                        sValue = Convert.ToString(oProperty.Value);
                    }
                }
                return sValue;
            }
 
            /// <summary>
            /// GisFileName holds either a file path or the numeric id of an upstream node. A
            /// numeric name that is not an existing file is compared with paramId, so "12" reports
            /// node 12 as used.
            /// </summary>
            public override bool IsParameterUsed(int paramId)
            {
                // Si el source type es CGpcSource
                try
                {
                    if(!File.Exists(this.m_gisFileName) && TextUtils.IsNumeric(this.m_gisFileName)){
                        int id = System.Convert.ToInt32(this.m_gisFileName);
                        return id == paramId;
                    }
                }
                catch
                {
                }
                return false;
            }
 
            /// <summary>
            /// The parameterless constructor leaves GisFileName empty, so until it is set the field
            /// searches the same input file it is processing.
            /// </summary>
            public cSpatialField()
                : this(m_typeName, default(ePropertyTypes), 0, 0, "", "", eSearchingModesEx.Contains)
            {
            }
 
            public cSpatialField(cSpatialField sourceField)
                : this(sourceField.Name, sourceField.Type, sourceField.Width, sourceField.Precission, sourceField.GisFileName, sourceField.GisFileField, sourceField.SearchingMode)
            {
            }
 
            public cSpatialField(cFieldDef oFieldDef)
                : this(oFieldDef.Name, oFieldDef.Type, oFieldDef.Width, oFieldDef.Decimals, "", "", eSearchingModesEx.Contains)
            {
            }
 
            public cSpatialField(string name, ePropertyTypes type, int width, int precission, string gisFileName, string gisFileField, eSearchingModesEx oSearchingMode)
            {
                this.Name = name;
                this.Type = type;
                this.Width = width;
                this.Precission = precission;
                this.GisFileName = gisFileName;
                this.GisFileField = gisFileField;
                this.SearchingMode = oSearchingMode;
            }
 
            /// <summary>
            /// An empty name uses the current input file, an existing path is opened read-only and
            /// closed later, and anything else is read as an upstream node id. An id of -9999
            /// throws the null-parameter error, and so does a node with no results. A name that is
            /// neither a file nor a number makes Convert.ToInt32 throw, and StartProcessing catches
            /// that.
            /// </summary>
            private cGisFileInfo GetGisFileInfo(cGPCFieldComposer GPCProgram, string gisFileName, cGpcResult oCurrentInputFile)
            {
                cGisFileInfo pGpcGisFileInfo = null;
                cGisFile pGisFile = null;
 
                if (string.IsNullOrEmpty(gisFileName) == true)
                {
                    // hay que entregar la misma cadena fuente, para que se procese como vector
                    pGisFile = oCurrentInputFile.GisFile;
                    pGpcGisFileInfo = new cGisFileInfo(pGisFile, false);
                }
                else if (File.Exists(gisFileName) == true)
                {
                    pGisFile = new cGisFile();
                    pGisFile.Open(gisFileName, true, false);
                    pGpcGisFileInfo = new cGisFileInfo(pGisFile, true);
                }
                else
                {
                    int iSourceDataId = Convert.ToInt32(gisFileName);
                    if (iSourceDataId != -9999)
                    {
                        cGpcResult[] pResults = GPCProgram.GetResultFromOutputDataWorkingAsParameter(iSourceDataId);
                        if (pResults == null || pResults.GetLength(0) <= 0)
                        {
                            throw new Exception(ResourceHelper.GetString("Error.InvalidParameter"));
                        }
                        // todos los resultados tienen el mismo campo Result ... es la misma cadena que referencia la operación
                        pGisFile = pResults[0].GisFile;
                        pGpcGisFileInfo = new cGisFileInfo(pGisFile, false);
                    }
                    else
                    {
                        throw new Exception(ResourceHelper.GetString("Error.NullParameter"));
                    }
                }
 
                return pGpcGisFileInfo;
            }
        }
 
        /// <summary>
        /// Implementación de un Campo con Expresión
        /// Elementos de la propiedad:
        /// Name, Type, Width y Expression
        /// Notas: Precision representa Decimales si se requiere (tipo double)
        /// </summary>
        internal class cExpressionField : IFieldDefinition
        {
            /// <summary>
            /// Computes each output value from an expression evaluated by cGisFile. Custom
            /// functions are resolved through OnExpressionResolve and the tables below.
            /// </summary>
            private const string m_typeName = "Calculado";

            private string m_expression="";
            /// <summary>
            /// Parallel tables: index i in the names, prototypes, descriptions and
            /// m_pCustomFunctions arrays always describes the same function. A new function needs
            /// an entry at the same position in all four.
            /// </summary>
            private string[] m_pCustomFunctionsNames = 
                {
                    "DGNAttributes_ByteElement",
                    "DGNAttributes_ShortElement",
                    "GPCResult_FeatureName",
                    "GPCResult_FeaturePath",
                    "GPCResult_SourceFeatureName",
                    "GPCResult_Source",
                    "Catalog_FeatureId",
                    "Catalog_FeatureName",
                    "Str_Len",
                    "Str_Trim",
                    "Str_Replace",
                    "Str_FilterChars"
                };
            private string[] m_pCustomFunctionsPrototypes = 
                {
                    "DGNAttributes_ByteElement(attributes, i)",
                    "DGNAttributes_ShortElement(attributes, i)",
                    "GPCResult_FeatureName()",
                    "GPCResult_FeaturePath()",
                    "GPCResult_SourceFeatureName()",
                    "GPCResult_Source()",
                    "Catalog_FeatureId()",
                    "Catalog_FeatureName()",
                    "Str_Len(txt)",
                    "Str_Trim(txt)",
                    "Str_Replace(txt, toReplace, newText)",
                    "Str_FilterChars(txt, bDigits, bLetters, bSymbols)"
                };
            /// <summary>
            /// Descriptions are read from resources when each instance is created, in the same
            /// order as the names.
            /// </summary>
            private string[] m_pCustomFunctionsDescriptions = 
                {
                    ResourceHelper.GetString("DGNAttributes_ByteElementDescription"),
                    ResourceHelper.GetString("DGNAttributes_ShortElementDescription"),
                    ResourceHelper.GetString("GPCResult_FeatureNameDescription"),
                    ResourceHelper.GetString("GPCResult_FeaturePathDescription"),
                    ResourceHelper.GetString("GPCResult_SourceFeatureNameDescription"),
                    ResourceHelper.GetString("GPCResult_SourceDescription"),
                    ResourceHelper.GetString("Catalog_FeatureIdDescription"),
                    ResourceHelper.GetString("Catalog_FeatureNameDescription"),
                    ResourceHelper.GetString("Str_LenDescription"),
                    ResourceHelper.GetString("Str_TrimDescription"),
                    ResourceHelper.GetString("Str_ReplaceDescription"),
                    ResourceHelper.GetString("Str_FilterCharsDescription")
                };
            /// <summary>
            /// Filled in the constructor in the same order as m_pCustomFunctionsNames, because
            /// OnExpressionResolve calls the delegate at the index where it matched the name.
            /// </summary>
            private tPoint3D.ApplyFunctionEventHandler[] m_pCustomFunctions;

            #region Custom Formulas
            
            private cElement m_oCurrentInputElement;

            private cGPCFieldComposer m_oGPCProgram;
            private cGpcResult m_oCurrentFile;

            private object Resolve_DGNAttributes_ByteElement(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
                try
                {
                    int[] pAttributes = (int[])pParams[0];
                    int iFieldPos = Convert.ToInt32(pParams[1]);
                    //iFieldPos representa el índice del atributo del elemento
                    //2bytes =1 short
                    //iFieldPos = 5, slot = 2 (x en el ejemplo, el atributo esta en el slot x)
                    //iFieldPos = 6, slot = 3
                    int iItemPos = iFieldPos / 2;
                    // When the slot index falls outside the array, the default 0 is returned.
                    if (pAttributes != null && pAttributes.Length > iItemPos)
                    {

                        short shortItem = Convert.ToInt16(pAttributes[iItemPos]);
                        //shortItem representa el valor del slot seleccionado

                        int iIsEvenOrOdd = iFieldPos % 2;
                        //iIsEvenOrOdd indica la posición del atributo en el slot

                        oResult = 0;

                    }
                }
                catch (Exception ex)
                {
                    Tracer.WriteError(ex);
                }
                return oResult;
            }
            /// <summary>
            /// Returns the attribute at the given index as a short. An index outside the array
            /// returns 0, and a value outside -32768..32767, such as 40000, makes Convert.ToInt16
            /// throw, which is traced and also returns 0.
            /// </summary>
            private object Resolve_DGNAttributes_ShortElement(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
                try
                {
                    int[] pAttributes = (int[])pParams[0];
                    int iFieldPos = Convert.ToInt32(pParams[1]);
                    //iFieldPos representa el índice del atributo del elemento
                    if (pAttributes != null && pAttributes.Length > iFieldPos)
                    {
                        oResult = Convert.ToInt16(pAttributes[iFieldPos]);
                    }
                }
                catch (Exception ex)
                {
                    Tracer.WriteError(ex);
                }
                return oResult;
            }
            /// <summary>
            /// Reads the input result given to StartProcessing, so it gives the input's output
            /// name, not a name changed by the filter's naming mode. It only works between
            /// StartProcessing and StopProcessing.
            /// </summary>
            private object ResolveFeatureName(string sFunctionName, object[] pParams)
            {
                return m_oCurrentFile.OutputFeature;
            }
            private object ResolveFeaturePath(string sFunctionName, object[] pParams)
            {
                return m_oCurrentFile.OutputPath;
            }
            /// <summary>
            /// Extracts the table name from the input's original source name. Errors are traced and
            /// return 0.
            /// </summary>
            private object ResolveSourceFeatureName(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
                try
                {
                    oResult = IGisRecordset.ExtractTableName(m_oCurrentFile.OriginalSourceName);
                }
                catch (Exception ex)
                {
                    Tracer.WriteError(ex);
                }
                return oResult;
            }
            private object ResolveSourceName(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
                try
                {
                    oResult = m_oCurrentFile.OriginalSourceName;
                }
                catch (Exception ex)
                {
                    Tracer.WriteError(ex);
                }
                return oResult;
            }
            /// <summary>
            /// Returns the catalog feature id of the current element, or 0 when no catalog is
            /// loaded, no feature matches or the lookup throws.
            /// </summary>
            private object ResolveFeatureIdFromCatalog(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
                if (m_oGPCProgram.EcfContext != null)
                {
                    try
                    {
                        cEcfConfiguration.cFeature oEcfFeature = m_oGPCProgram.EcfContext.GetFeature(m_oCurrentInputElement, m_oCurrentFile.GisFile);
                        if (oEcfFeature != null)
                        {
                            oResult = oEcfFeature.id;
                        }
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteError(ex);
                    }
                }
                return oResult;
            }
            /// <summary>
            /// Like the id lookup, but returns the feature description, and an empty string when
            /// nothing is found.
            /// </summary>
            private object ResolveFeatureNameFromCatalog(string sFunctionName, object[] pParams)
            {
                object oResult = "";
                if (m_oGPCProgram.EcfContext != null)
                {
                    try
                    {
                        cEcfConfiguration.cFeature oEcfFeature = m_oGPCProgram.EcfContext.GetFeature(m_oCurrentInputElement, m_oCurrentFile.GisFile);
                        if (oEcfFeature != null)
                        {
                            oResult = oEcfFeature.Description;
                        }
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteError(ex);
                    }
                }
                return oResult;
            }
            /// <summary>
            /// Length of the first argument converted to text. Errors are traced and return 0.
            /// </summary>
            private object ResolveStrLen(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
                // The string helpers below do not use the catalog, so they work whether or not a
                // catalog context is loaded.
                if (m_oGPCProgram != null)
                {
                    try
                    {
                        string sText = Convert.ToString(pParams[0]);
                        oResult = sText.Length;
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteError(ex);
                    }
                }
                return oResult;
            }
            private object ResolveStrTrim(string sFunctionName, object[] pParams)
            {
                object oResult = "";
                if (m_oGPCProgram != null)
                {
                    try
                    {
                        string sText = Convert.ToString(pParams[0]);
                        oResult = sText.Trim();
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteError(ex);
                    }
                }
                return oResult;
            }
            /// <summary>
            /// Plain, case-sensitive replacement of every occurrence. Errors are traced and return
            /// an empty string.
            /// </summary>
            private object ResolveStrReplace(string sFunctionName, object[] pParams)
            {
                object oResult = "";
                if (m_oGPCProgram != null)
                {
                    try
                    {
                        string sText = Convert.ToString(pParams[0]);
                        string sTextToReplace = Convert.ToString(pParams[1]);
                        string sNewText = Convert.ToString(pParams[2]);
                        oResult = sText.Replace(sTextToReplace, sNewText);
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteError(ex);
                    }
                }
                return oResult;
            }
            /// <summary>
            /// Keeps only characters of the selected classes, in their order. Example: "A-1 b$"
            /// with digits and symbols on and letters off gives "1$". The dollar sign counts as a
            /// symbol to Char.IsSymbol, while '-' and the space belong to none of the three
            /// classes.
            /// </summary>
            private object ResolveStrFilterChars(string sFunctionName, object[] pParams)
            {
                object oResult = "";
                if (m_oGPCProgram != null)
                {
                    try
                    {
                        string sText = Convert.ToString(pParams[0]);
                        bool bDigits = Convert.ToBoolean(pParams[1]);
                        bool bLetters = Convert.ToBoolean(pParams[2]);
                        bool bSymbols = Convert.ToBoolean(pParams[3]);
                        for (int i = 0; i < sText.Length; i++)
                        {
                            char c = sText[i];
                            if (bDigits && Char.IsDigit(c))
                            {
                                oResult += Convert.ToString(c);
                            }
                            else if (bLetters && Char.IsLetter(c))
                            {
                                oResult += Convert.ToString(c);
                            }
                            else if (bSymbols && Char.IsSymbol(c))
                            {
                                oResult += Convert.ToString(c);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteError(ex);
                    }
                }
                return oResult;
            }
            #endregion
 
            public override IFieldDefinition Clone()
            {
                return new cExpressionField(this);
            }
 
            public override IFieldEditor GetEditor(cGPCFieldComposer GPCProgram)
            {
                cExpressionFieldEditor newEditor = new cExpressionFieldEditor();
                newEditor.GPCProgram = GPCProgram;
                newEditor.CurrentObject = this;
                return newEditor;
            }

            public override string TypeName
            {
                get
                {
                    return m_typeName;
                }
            }
 
            /// <summary>
            /// Stores the program and the input file that the resolvers read during evaluation, and
            /// enables processing.
            /// </summary>
            public override void StartProcessing(cGPCFieldComposer GPCProgram, cGpcResult oInputFile)
            {
                m_oGPCProgram = GPCProgram;
                m_oCurrentFile = oInputFile;
                m_bProcessing = true;
            }
            public override void StopProcessing()
            {
                m_bProcessing = false;
                m_oCurrentFile = null;
                m_oGPCProgram = null;
            }
 
            /// <summary>
            /// String columns receive the expression's text result. Numeric and boolean columns
            /// evaluate the expression as a double and then convert it. Any other column type
            /// returns false without writing.
            /// </summary>
            public override bool ProcessElement(cElement oElement, ref cElement oNewElement)
            {
                bool bEcuationResult = false;
 
                if (m_bProcessing == true)
                {
                    bEcuationResult = true;
                    cProperty oProperty = oNewElement.GetProperty(this.Name);
 
                    // Set before evaluation so that the catalog resolvers can look the current
                    // element up.
                    m_oCurrentInputElement = oElement;
 
                    if (this.Type == ePropertyTypes.String)
                    {
                        oProperty.SafeValue = cGisFile.ResolveExpr(this.Expression, oElement, new tPoint3D.ApplyFunctionEventHandler(OnExpressionResolve));
                    }
                    else
                    {
                        double value = cGisFile.ResolveExprAsDouble(this.Expression, oElement, new tPoint3D.ApplyFunctionEventHandler(OnExpressionResolve));
                        if (this.Type == ePropertyTypes.Integer)
                        {
                            // Convert.ToInt32 rounds half to even: 2.5 becomes 2 and 3.5 becomes
                            // 4.
                            oProperty.SafeValue = Convert.ToInt32(value);
                        }   
                        else if (this.Type == ePropertyTypes.Double)
                        {
                            oProperty.SafeValue = value;
                        }
                        else if (this.Type == ePropertyTypes.Boolean)
                        {
                            // Any non-zero result, including negative or fractional values, is
                            // stored as true.
                            oProperty.SafeValue = (value!=0)?true:false;
                        }
                        else
                        {
                            bEcuationResult = false;
                        }
                    }
 
                    m_oCurrentInputElement = null;
                }
 
                return bEcuationResult;
            }
 
            /// <summary>
            /// Finds the function by a case-insensitive comparison with the names table, so
            /// "str_len" calls Str_Len. An unknown name, or an exception from the resolver, returns
            /// 0.
            /// </summary>
            private object OnExpressionResolve(string sFunctionName, object[] pParams)
            {
                object oResult = 0;
 
                try
                {
                    for (int i = 0; i < m_pCustomFunctionsNames.Length; i++)
                    {
                        if (sFunctionName.ToLower() == m_pCustomFunctionsNames[i].ToLower())
                        {
                            oResult = m_pCustomFunctions[i](sFunctionName, pParams);
                            break;
                        }
                    }
                }
                catch
                {
                }
 
                return oResult;
            }

            public string Expression
            {
                set
                {
                    m_expression = value;
                }
                get
                {
                    return m_expression;
                }
            }
            /// <summary>
            /// Returns the array itself, not a copy. The three arrays expose the table for
            /// expression editors.
            /// </summary>
            internal string[] CustomFunctionsNames
            {
                get
                {
                    return m_pCustomFunctionsNames;
                }
            }
            internal string[] CustomFunctionsPrototypes
            {
                get
                {
                    return m_pCustomFunctionsPrototypes;
                }
            }
            internal string[] CustomFunctionsDescriptions
            {
                get
                {
                    return m_pCustomFunctionsDescriptions;
                }
            }
 
            /// <summary>
            /// The parameterless constructor yields a String column of width 10 with an empty
            /// expression.
            /// </summary>
            public cExpressionField()
                : this(m_typeName, ePropertyTypes.String, 10, 0, "")
            {
            }
 
            public cExpressionField(cExpressionField sourceField)
                : this(sourceField.Name, sourceField.Type, sourceField.Width, sourceField.Precission, sourceField.Expression)
            {
            }
 
            public cExpressionField(string name, ePropertyTypes type, int width, string expression)
                : this(name, type, width, 0, expression)
            {
            }
            public cExpressionField(string name, ePropertyTypes type, int width, int precission, string expression)
            {
                // This order must match m_pCustomFunctionsNames entry for entry, or a name would
                // call another function's resolver.
                m_pCustomFunctions = new tPoint3D.ApplyFunctionEventHandler[]
                {
                    new tPoint3D.ApplyFunctionEventHandler(Resolve_DGNAttributes_ByteElement),
                    new tPoint3D.ApplyFunctionEventHandler(Resolve_DGNAttributes_ShortElement),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveFeatureName),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveFeaturePath),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveSourceFeatureName),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveSourceName),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveFeatureIdFromCatalog),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveFeatureNameFromCatalog),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveStrLen),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveStrTrim),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveStrReplace),
                    new tPoint3D.ApplyFunctionEventHandler(ResolveStrFilterChars)
                };
                this.Name = name;
                this.Type = type;
                this.Width = width;
                this.Precission = precission;
                this.Expression = expression;
            }
        }

        #endregion
    }
 
}
