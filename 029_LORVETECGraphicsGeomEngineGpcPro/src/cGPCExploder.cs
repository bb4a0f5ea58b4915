/*
 * Splits the features of each input GIS file into several output buffers, chosen by OperationType:
 * by every combination of the distinct values of chosen attribute fields, by geometry type, or by
 * the catalog feature each element matches. Its settings are four named parameters read and
 * written through GetParameter. DoProcess calls one Explode method; each method creates its
 * buffers per input file through CreateResultBuffer and fills them element by element, and a
 * single OutputBuffer.Dispatch at the end returns the results for all files. In attribute mode,
 * FindCombinations lists the value combinations into m_lValueCombinations, one buffer per
 * combination, and GetCombinationIndex maps each element back to its combination's position.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// cGPCExploder
    ///
    /// Implements exploding a gpc file into several output files.
    /// Various criteriums are accepted for using an output file (e.g. filter by attributes, geometry, catalog...)
    /// </summary>
    public class cGPCExploder : IGpcProgram
    {
        #region operation properties definitions

        /// <summary>
        /// Chooses how CreateResultBuffer names an output from the input's feature name and path.
        /// None leaves both unchanged, so every buffer gets the same folder and name.
        /// </summary>
        internal enum eNamingMode
        {
            None			= 0,
            Feature			= 1,
            FeatureAppend	= 2,
            OutputPath		= 3,
            OutputPathAppend= 4
        }

		/// <summary>
		/// Bit flags combined with OR. ExplodeByGeometry reads ConsiderPointTypes and
		/// ExplodeByCatalog reads UseCatalogDescriptions; ExplodeByAttributes reads neither.
		/// </summary>
		[ Flags ]
        internal enum eOperationFlags
		{
			None						= 0x00000000,
			ConsiderPointTypes			= 0x00000001, // click, label, display point
			UseCatalogDescriptions		= 0x00000002 
		}

        /// <summary>
        /// Selects the Explode method that DoProcess runs.
        /// </summary>
        internal enum eOperationType
        {
            ByField			= 0,
            ByGeometry		= 1,
            ByCatalog		= 2
        }

        /// <summary>
        /// One field for attribute splitting: its name, the separator placed before its value in
        /// output names, and the minimum width of that value.
        /// </summary>
        internal class cFieldFormat
        {
			private int				m_fieldWidth;
			
			/// <summary>
			/// Filled for each input file by ExplodeByAttributes with the field's distinct values.
			/// FindCombinations and GetValueIndex both index this list, so its order sets the order
			/// of the buffers.
			/// </summary>
			public ArrayList		m_differentValues;	// only values

            public cFieldFormat() : this("", "", 0) { }
            /// <summary>
            /// Copies only the name, separator and width; m_differentValues is left unset in the
            /// new instance.
            /// </summary>
            public cFieldFormat(cFieldFormat fieldFormat) : 
                this(fieldFormat.m_field, fieldFormat.m_separator, fieldFormat.m_fieldWidth) { }

			private string			m_field				= ""; 
			private string			m_separator			= "";

			public cFieldFormat(string field, string separator, int fieldWidth)
			{
				m_field	= field;
				m_separator = separator;
				m_fieldWidth = fieldWidth;
			}

			public string Field
			{
				get { return m_field; }
				set { m_field = value; }
			}
			public string Separator
			{
				get { return m_separator; }
				set { m_separator = value; }
			}
			/// <summary>
			/// Minimum character count that PadLeft applies in FormatCombination; longer values are
			/// not cut.
			/// </summary>
			public int FieldWidth
			{
				get { return m_fieldWidth; }
				set { m_fieldWidth = value; }
			}
        }
        #endregion

        /// <summary>
        /// Every value combination for the current input file, rebuilt by CreateResultBuffers.
        /// Entry i describes buffer i, so it must stay in step with GetCombinationIndex.
        /// </summary>
        private List<cProperty[]> m_lValueCombinations;

        /// <summary>
        /// Initializes a new instance of the <see cref="cGPCExploder"/> class.
        /// </summary>
        public cGPCExploder()
        {
			m_lValueCombinations = null;
        }

        #region specify needed parameters

        /// <summary>
        /// ExplodeByAttributes writes m_differentValues onto the elements of the array this
        /// returns.
        /// </summary>
        internal cFieldFormat[] FieldList
        {
            get { return (cFieldFormat[]) GetParameter("FieldList").Value; }
            set { GetParameter("FieldList").Value = value; }
        }

        internal eOperationType OperationType
        {
            get { return (eOperationType) GetParameter("OperationType").Value; }
            set { GetParameter("OperationType").Value = value; }
        }

		internal eOperationFlags OperationFlags
        {
			get { return (eOperationFlags) GetParameter("OperationFlags").Value; }
			set { GetParameter("OperationFlags").Value = value; }
        }

        internal eNamingMode NamingMode
        {
            get { return (eNamingMode) GetParameter("NamingMode").Value; }
            set { GetParameter("NamingMode").Value = value; }
        }

        public override string GetTitle()
        {
            return ResourceHelper.GetString("Application.Description");
        }

        public override string GetCategoryName()
        {
            return ResourceHelper.GetString("Application.Category");
        }

        /// <summary>
        /// Declares the four parameters. The names must match the strings used by the typed
        /// properties above.
        /// </summary>
        public override cFieldsDef GetParametersDef()
        {
            cFieldsDef fieldsDef = new cFieldsDef();
            fieldsDef.Add(new cFieldDef("OperationType"	, ePropertyTypes.Unknown));
            fieldsDef.Add(new cFieldDef("OperationFlags", ePropertyTypes.Unknown));
            fieldsDef.Add(new cFieldDef("FieldList"		, ePropertyTypes.Unknown));  // FieldList class 
            fieldsDef.Add(new cFieldDef("NamingMode"	, ePropertyTypes.Unknown));
            return fieldsDef;
        }

        /// <summary>
        /// Defaults: attribute splitting with no flags, an empty field list and OutputPath naming.
        /// With the empty list, ExplodeByAttributes throws until fields are set.
        /// </summary>
        public override void InitializeParameters()
        {
            OperationType	= eOperationType.ByField;
            OperationFlags	= eOperationFlags.None;
            cFieldFormat[] formats = new cFieldFormat[] {}; 
            FieldList = formats;
            NamingMode = eNamingMode.OutputPath;
        }
        #endregion
        /// <summary>
        /// OnFinalize runs before the input check. Input that is null or has no files throws an
        /// exception.
        /// </summary>
        public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
        {
			OnFinalize();
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
                throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));

            switch(OperationType)
            {
                case eOperationType.ByField:    return ExplodeByAttributes(pGisFiles, oEcfContext, progressDlg); 
                case eOperationType.ByGeometry: return ExplodeByGeometry(pGisFiles, oEcfContext, progressDlg); 
                case eOperationType.ByCatalog:  return ExplodeByCatalog(pGisFiles, oEcfContext, progressDlg); 
            }
            // An OperationType outside the three known values returns null and produces no output.
            return null;
        }

        /// <summary>
        /// Per file, loads each field's distinct values, creates one buffer per combination and
        /// puts each element into the buffer of its own combination. Buffers from every file build
        /// up until the one Dispatch at the end.
        /// </summary>
        private cGpcResult[] ExplodeByAttributes(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
        {
            try
            {
                cFieldFormat[] pFields = FieldList;
                // With no fields there would be no combinations to split by, so the run stops
                // before any file is read.
                if (pFields == null || pFields.Length == 0)
                    throw(new Exception(ResourceHelper.GetString("Application.InvalidProperties")));

                if (progressDlg != null)
                {
                    progressDlg.Message = GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }

                int numInputFiles = pGisFiles.GetLength(0);

                cElement oElement;

                // for all input files
                for (int i = 0; i < numInputFiles; i ++)
                {
                    cGpcResult inputFile = pGisFiles[i];

                    cGisFile oGisFile = inputFile.GisFile;

                    cFeatureCursor oCursor = oGisFile.FeatureCursor;
                    int numFeatures = oCursor.NumElements;

                    // A file without a table definition is logged and skipped; the other files are
                    // still processed.
                    cFieldsDef tableDef = oGisFile.Recordset.GetTableDef();
                    if (tableDef == null)
                    {
                        Tracer.WriteLine("Error on file " + inputFile.OriginalSourceName + ". TableDef == null !!!");
                        continue;
                    }

                    // prepare field formats
                    bool missingField = false;
                    for (int j = 0; j < pFields.Length ; j++)
                    {
                        // A field that is missing from this file's table causes the file to be
                        // skipped.
                        cFieldDef fieldDef = tableDef[pFields[j].Field];
                        if (fieldDef != null)
                            pFields[j].m_differentValues = 
                                oGisFile.Recordset.GetDistinctFieldValues(fieldDef.Name);
                        else
                            missingField = true;
                    }
                    if (missingField)
                    {
                        Tracer.WriteLine("Error on file " + inputFile.OriginalSourceName + ". Field not found in TableDef !!!");
                        continue;
                    }

                    // --> create the x buffers
                    cGpcOutputBuffer[] resultBuffers = CreateResultBuffers(pFields, inputFile, NamingMode);

                    if (progressDlg != null)
                        progressDlg.MainMessage = GetTitle() + 
							System.Environment.NewLine + 
                            inputFile.OriginalSourceName;

                    // Elements for which GetValidatedElement returns null are left out of every
                    // buffer, but progress still advances.
                    for(int j = 0; j < numFeatures; j++)
                    {
                        oElement = GetValidatedElement(oCursor, j);
                        if (oElement != null)
                        {
                            // For example, with fields A {a,b} and B {x,y}, an element with b and
                            // y gets index 1*2+1 = 3, which is the buffer for the fourth
                            // combination (b,y).
                            int validCombinationIndex = GetCombinationIndex(pFields, oElement);
                            resultBuffers[validCombinationIndex].Add(oElement);
                        }
                        // Small files update the dialog on every feature. Larger files update only
                        // on every 100th feature, for example j = 0, 100, 200. With j = 250 of
                        // 1000 features the value is 25 %. Because j stays below numFeatures, 100
                        // % is set only by the finally block.
                        if (progressDlg != null)
							if (numFeatures < 400 || (j % 100) == 0)
							{
								progressDlg.PercentDone = (int)((double) j * 100 / (double) numFeatures);
								progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + 
									" " + progressDlg.PercentDone.ToString() + 
									" %  (" + j + " ... " + numFeatures + ")";
							}
                    }
					if (progressDlg != null)
						progressDlg.Message = 
							string.Format(ResourceHelper.GetString("Application.PromptFinished"), 
								oGisFile.Recordset.GetTableName(),
								oCursor.NumElements);
                }
            }
            catch(Exception err)
            {
                if (progressDlg != null)
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + err.Message;
                // The error text is shown in the dialog first, and the exception then reaches the
                // caller unchanged, so no results are returned.
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the dialog always ends at 100.
                if (progressDlg != null)
                    progressDlg.PercentDone = 100;
            }

            // Errors are shown in the dialog and thrown again to the caller.
            return OutputBuffer.Dispatch();
        }

        /// <summary>
        /// Always creates Points, Lines and Polygons buffers for each file, and Texts and Cells
        /// buffers only when ConsiderPointTypes is set. An element whose type is none of point,
        /// line or polygon is added to no buffer.
        /// </summary>
        private cGpcResult[] ExplodeByGeometry(cGpcResult[] pGisFiles, 
            cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
        {
            try
            {
                if (progressDlg != null)
                {
                    progressDlg.Message = GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }

				eOperationFlags operationFlags = OperationFlags;
                int numInputFiles = pGisFiles.GetLength(0);

                // for all input files
                cElement oElement;

                for (int i = 0; i < numInputFiles; i ++)
                {
                    cGpcResult inputFile = pGisFiles[i];

                    cGisFile oGisFile = inputFile.GisFile;

                    cFeatureCursor oCursor = oGisFile.FeatureCursor;
                    int numFeatures = oCursor.NumElements;

                    // --> create the output buffers
                    cGpcOutputBuffer pointsBuffer   = CreateResultBuffer("Points", inputFile, NamingMode);
                    cGpcOutputBuffer linesBuffer    = CreateResultBuffer("Lines", inputFile, NamingMode);
                    cGpcOutputBuffer polygonsBuffer = CreateResultBuffer("Polygons", inputFile, NamingMode);
                    
                    cGpcOutputBuffer textsBuffer = null;
                    cGpcOutputBuffer cellsBuffer = null;
                    // textsBuffer and cellsBuffer stay null without this flag. The flag is checked
                    // again before each Add below, so a null buffer is never used.
                    if ((operationFlags & eOperationFlags.ConsiderPointTypes) == eOperationFlags.ConsiderPointTypes)
                    {
                        textsBuffer = CreateResultBuffer("Texts", inputFile, NamingMode);
                        cellsBuffer = CreateResultBuffer("Cells", inputFile, NamingMode);
                    }

                    if (progressDlg != null)
                        progressDlg.MainMessage = GetTitle() + 
							System.Environment.NewLine + 
                            inputFile.OriginalSourceName;

                    for(int j = 0; j < numFeatures; j++)
                    {
                        oElement = GetValidatedElement(oCursor, j);
                        if (oElement != null)
                        {
                            // consider points : text, button click, display points (cells)
                            if (oElement.Type == eGeometryTypes.Point)
                            {
                                // Text is tested before Cell, so a point with both states goes to
                                // Texts. A point with neither state, or any point when the flag is
                                // off, goes to Points.
                                if ((operationFlags & eOperationFlags.ConsiderPointTypes) == eOperationFlags.ConsiderPointTypes &&
                                    (oElement.State & eGeometryStates.Text) == eGeometryStates.Text)
                                    textsBuffer.Add(oElement);

                                else if ((operationFlags & eOperationFlags.ConsiderPointTypes) == eOperationFlags.ConsiderPointTypes &&
                                    (oElement.State & eGeometryStates.Cell) == eGeometryStates.Cell)
                                    cellsBuffer.Add(oElement);

                                else
                                    pointsBuffer.Add(oElement);
                            }
                            else if (oElement.Type == eGeometryTypes.Line)    linesBuffer.Add(oElement);
                            else if (oElement.Type == eGeometryTypes.Polygon) polygonsBuffer.Add(oElement);
                        }
                        if (progressDlg != null)
							if (numFeatures < 400 || (j % 100) == 0)
							{
								progressDlg.PercentDone = (int)((double) j * 100 / (double) numFeatures);
								progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + 
									" " + progressDlg.PercentDone.ToString() + 
									" %  (" + j + " ... " + numFeatures + ")";
							}
                    }
                    if (progressDlg != null)
                        progressDlg.Message = 
                            string.Format(ResourceHelper.GetString("Application.PromptFinished"), 
                                oGisFile.Recordset.GetTableName(),
                                oCursor.NumElements);
                }
            }
            catch(Exception err)
            {
                if (progressDlg != null)
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + err.Message;
                throw;
            }
            finally
            {
                if (progressDlg != null)
                    progressDlg.PercentDone = 100;
            }


            // Returns the buffers of all input files together, after the loop has finished.
            return OutputBuffer.Dispatch();
        }

        /// <summary>
        /// Creates one buffer per catalog feature for each input file, plus a catch-all buffer.
        /// Each element goes to the buffer of the catalog feature that GetFeature returns for it.
        /// </summary>
        private cGpcResult[] ExplodeByCatalog(cGpcResult[] pGisFiles, 
            cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
        {
			// This check is outside the try block, so a missing catalog throws without any dialog
			// message.
			if (oEcfContext == null)
				throw(new System.Exception(ResourceHelper.GetString("CatalogNotFound")));

            try
            {
                if (progressDlg != null)
                {
                    progressDlg.Message = GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }

                eOperationFlags operationFlags = OperationFlags;
                bool useCatalogDescriptions = (operationFlags & eOperationFlags.UseCatalogDescriptions) == eOperationFlags.UseCatalogDescriptions;
                int numInputFiles = pGisFiles.GetLength(0);

                // for all input files
                cElement oElement;

                for (int i = 0; i < numInputFiles; i ++)
                {
                    cGpcResult inputFile = pGisFiles[i];

                    cGisFile oGisFile = inputFile.GisFile;

                    cFeatureCursor oCursor = oGisFile.FeatureCursor;
                    int numFeatures = oCursor.NumElements;

                    // The list of catalog features and their buffers is built again for each input
                    // file, so each file gets its own set of outputs.
                    cEcfConfiguration.cFeature[] catalogFeatures = oEcfContext.AvailableEcfFeatures();

                    Dictionary<int, cGpcOutputBuffer> catalogBuffers = new Dictionary<int, cGpcOutputBuffer>();

                    // --> create buffers for each catalog features
                    foreach(cEcfConfiguration.cFeature catalogFeature in catalogFeatures)
                    {
                        string suffix;
                        // With UseCatalogDescriptions the name suffix is the feature description;
                        // otherwise it is the numeric id as text.
                        if (!useCatalogDescriptions)
                            suffix = catalogFeature.id.ToString();
                        else
                            suffix = catalogFeature.Description;

                        cGpcOutputBuffer buffer = CreateResultBuffer(suffix, inputFile, NamingMode);
                        // Keys are catalog ids. Dictionary.Add throws ArgumentException if two
                        // catalog features share an id.
                        catalogBuffers.Add(catalogFeature.id, buffer);
                    }

                    // create buffer for NoCatalogResult
                    cGpcResult noCatalogResult = new cGpcResult(oGisFile, "NoFeature",
                        inputFile.OutputFeature, inputFile.UserData);
                    // Unlike CreateResultBuffer, this result uses the input's own cGisFile, with
                    // "NoFeature" in the folder position and the input's feature name, so
                    // NamingMode does not apply to it.
                    cGpcOutputBuffer noCatalogBuffer = OutputBuffer.CreateInstance(noCatalogResult);

                    if (progressDlg != null)
                        progressDlg.MainMessage = GetTitle() + 
							System.Environment.NewLine + 
                            inputFile.OriginalSourceName;

                    for(int j = 0; j < numFeatures; j++)
                    {
                        oElement = GetValidatedElement(oCursor, j);
                        if (oElement != null)
                        {
                            cGpcOutputBuffer buffer = null;

                            // An element with no catalog feature, or whose id has no buffer, falls
                            // through to noCatalogBuffer below.
                            cEcfConfiguration.cFeature catalogFeature = oEcfContext.GetFeature(oElement);
                            if (catalogFeature != null)
                                catalogBuffers.TryGetValue(catalogFeature.id, out buffer);
                            if (buffer == null)
                                buffer = noCatalogBuffer;

                            buffer.Add(oElement);
                        }
                        if (progressDlg != null)
							if (numFeatures < 400 || (j % 100) == 0)
							{
								progressDlg.PercentDone = (int)((double) j * 100 / (double) numFeatures);
								progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + 
									" " + progressDlg.PercentDone.ToString() + 
									" %  (" + j + " ... " + numFeatures + ")";
							}
                    }
                    if (progressDlg != null)
                        progressDlg.Message = 
                            string.Format(ResourceHelper.GetString("Application.PromptFinished"), 
                                oGisFile.Recordset.GetTableName(),
                                oCursor.NumElements);
                }
            }
            catch(Exception err)
            {
                if (progressDlg != null)
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + err.Message;
                throw;
            }
            finally
            {
                if (progressDlg != null)
                    progressDlg.PercentDone = 100;
            }


            return OutputBuffer.Dispatch();
        }

        /// <summary>
        /// Returns one property page, built for this instance.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages()
        {
            IPropertyPage[] propertyPages = new IPropertyPage[1];
            propertyPages[0] = new cGPCExploderPP(this);
            return(propertyPages);
        }
	
        #region utilities

        /// <summary>
        /// Rebuilds m_lValueCombinations from the fields' distinct values and creates a buffer for
        /// each combination in the same order. Outputs are joined with the first field's separator;
        /// "_" is used only if the list is empty. If any field has no distinct values, there are no
        /// combinations and no buffers.
        /// </summary>
        private cGpcOutputBuffer[] CreateResultBuffers(cFieldFormat[] pFields, cGpcResult currentFile, eNamingMode oNamingMode)
        {
			cGisFile	oGisFile = currentFile.GisFile;

            // prepare  !!!
            m_lValueCombinations = new List<cProperty[]>(51);
			// The properties made from the table definition serve as scratch values that
			// FindCombinations overwrites while it recurses.
			FindCombinations(pFields, oGisFile.Recordset.GetTableDef().ToProperties(), 0);
            cGpcOutputBuffer[] resultBuffers = new cGpcOutputBuffer[m_lValueCombinations.Count];
			for (int i = 0; i < m_lValueCombinations.Count; i++)
			{
                string suffix = FormatCombination(pFields, m_lValueCombinations[i]);
                string separator = "_";
                if (pFields.Length > 0)
                    separator = pFields[0].Separator;
                resultBuffers[i] = CreateResultBuffer(suffix, currentFile, oNamingMode, separator);
			}
			return(resultBuffers);
        }

        private cGpcOutputBuffer CreateResultBuffer(string name, cGpcResult currentFile, eNamingMode oNamingMode)
        {
            return CreateResultBuffer(name, currentFile, oNamingMode, "_");
        }

        /// <summary>
        /// Works out the output folder and name from NamingMode, then wraps a new, empty GIS file
        /// with the input's table layout in a buffer.
        /// </summary>
        private cGpcOutputBuffer CreateResultBuffer(string name, cGpcResult currentFile, eNamingMode oNamingMode, string separator)
        {
            // form output file name
            string outFileName = currentFile.OutputFeature;
            string outFolder = currentFile.OutputPath;
            // For input feature "roads" in folder "out" and name "Lines": Feature gives name
            // "Lines"; FeatureAppend gives "roads_Lines" with the default separator; OutputPath
            // gives folder "Lines"; OutputPathAppend gives folder "out\Lines".
            if (oNamingMode == eNamingMode.Feature)
                outFileName = name;
            else if (oNamingMode == eNamingMode.FeatureAppend)
                outFileName = outFileName + separator + name;
            else if (oNamingMode == eNamingMode.OutputPath)
                outFolder = name;
            else if (oNamingMode == eNamingMode.OutputPathAppend)
                outFolder = outFolder + @"\" + name;

            // create output gis file
            cFieldsDef outTableDef = new cFieldsDef(currentFile.GisFile.Recordset.GetTableDef());
            // The output has its own element collection and a table definition built from the
            // input's, so the input file's elements are not shared.
            cGisFile outputGisFile = new cGisFile(new cElements(), false, outTableDef, false);

            // create result instance
            cGpcResult outputResult = new cGpcResult(outputGisFile, outFolder, outFileName, currentFile.UserData);

            return OutputBuffer.CreateInstance(outputResult);
        }

        /// <summary>
        /// Depth-first walk over the fields: each level sets its field's scratch property to each
        /// distinct value in turn and recurses. The last field varies fastest, so for A {a,b} and B
        /// {x,y} the order is (a,x), (a,y), (b,x), (b,y), the order that GetCombinationIndex relies
        /// on.
        /// </summary>
        private int FindCombinations(cFieldFormat[] pFields, cProperty[] pProperties, int fieldIndex)
        {
            int subIndex = 0;

            if (fieldIndex < pFields.Length)
            {
                // This needs m_differentValues to be set for every field. ExplodeByAttributes
                // skips a file whose table lacks any of the fields, so it is always set here.
                for (int j = 0; j < pFields[fieldIndex].m_differentValues.Count; j++)
                {
                    // Property names are matched without regard to case, through GetProperty.
                    GetProperty(pProperties, pFields[fieldIndex].Field).SafeValue = 
                        pFields[fieldIndex].m_differentValues[j] ;

                    subIndex = FindCombinations(pFields, pProperties, fieldIndex + 1);
                    // Only the last level records a combination, taking a new cProperty built from
                    // each field's current scratch value, so later changes do not alter the
                    // entries already stored.
                    if (fieldIndex == pFields.Length - 1) // add combination
                    {
                        cProperty[] newCombination = new cProperty[pFields.Length];
                        for (int k = 0; k < pFields.Length; k++)
                            newCombination[k] = new cProperty(GetProperty(pProperties, pFields[k].Field));
                        m_lValueCombinations.Add(newCombination);
                    }
                }
            }
            return subIndex;
        }

        /// <summary>
        /// Returns the first property whose name matches, ignoring case, or null if none matches.
        /// </summary>
        private cProperty GetProperty(cProperty[] pProperties, string name)
        {
            foreach (cProperty prop in pProperties)
                if (string.Compare(prop.Name, name, true) == 0)
                    return prop;
            return null;
        }

        /// <summary>
        /// Builds a name suffix from a combination: values in field order, each preceded by its own
        /// field's separator except the first.
        /// </summary>
        private string FormatCombination(cFieldFormat[] pFields, cProperty[] pProperties)
        {
            string output = "";
			for (int i = 0; i < pFields.Length; i++)
			{
				if (i > 0)
					output += pFields[i].Separator;

				// format value
				string val = pProperties[i].Value.ToString();
				// Numbers are padded with zeros and other values with spaces. For example, integer
				// 7 with width 3 becomes "  7" and then "007"; text "ab" with width 4 stays "
				// ab".
				val = val.PadLeft(pFields[i].FieldWidth);

				// left pad numbers with zeros						
				if (pProperties[i].Type == ePropertyTypes.Integer
					||
					pProperties[i].Type == ePropertyTypes.Double)
				{
					val = val.Replace(' ', '0');
				}				
				output += val;
			}
			return output;
        }

        private int GetCombinationIndex(cFieldFormat[] pFields, cElement element)
        {
			int itemCount = 0;
			return GetCombinationIndex(pFields, element, 0, ref itemCount);
        }

		/// <summary>
		/// Returns the element's position in the combination list. itemCount returns the number of
		/// combinations of this level and all deeper levels; past the last field the result is
		/// index 0 and count 1.
		/// </summary>
		private int GetCombinationIndex(cFieldFormat[] pFields, cElement element, int level, ref int itemCount)
		{
			int index = 0;
			itemCount = 1;
			if (level < pFields.Length)
			{
				int nextItemCount = 0;
				int nextLevelIndex = GetCombinationIndex(pFields, element, level + 1, ref nextItemCount);
				int currentIndex = GetValueIndex(pFields[level], element);

				// The last field is the lowest digit of the position, matching the order of
				// FindCombinations. For example, at level 0 with currentIndex 1 and two
				// combinations below, the deeper index 1 becomes 1 + 1*2 = 3.
				index = nextLevelIndex + currentIndex*nextItemCount;
				
				// For example, B with 2 values above the base count of 1 gives 2, and A with 2
				// values above that gives 4 combinations.
				itemCount = pFields[level].m_differentValues.Count * nextItemCount;
			}
			return(index);
		}

        /// <summary>
        /// Finds the position of the element's value for this field in its distinct-value list, by
        /// putting each listed value into a property of the same kind and comparing.
        /// </summary>
        private int GetValueIndex(cFieldFormat field, cElement element)
        {
            cProperty property = new cProperty( element.GetProperty(field.Field) );
			// check is built from the element's property so that SafeValue takes each listed value
			// in the same property kind, before it is compared.
			cProperty check = new cProperty(property);
            for (int i = 0; i < field.m_differentValues.Count; i++)
            {
                check.SafeValue = field.m_differentValues[i];

                // use special comparison in case of geometry
                object x = property.SafeValue;
                object y = check.SafeValue;
                // For geometry fields, the element's geometry type is replaced by a fixed integer
                // code before it is compared with the listed values. Points are split further by
                // state, tested in the order Text, RuleElement, PolyRuleElement, Cell, PadElement.
                if (check.Type == ePropertyTypes.Geometry)
                {
                    if ((eGeometryTypes) x == eGeometryTypes.Null) x = 0;
                    else if ((eGeometryTypes)x == eGeometryTypes.Line) x = 12;
                    else if ((eGeometryTypes)x == eGeometryTypes.Polygon) x = 14;
                    else if ((eGeometryTypes)x == eGeometryTypes.Point) 
                    {
                        // The first state that matches decides the code, so a point with several
                        // states takes the code of the earliest one in this order.
                        if (element.HasFlagState(eGeometryStates.Text))
                            x = 2;
                        else if (element.HasFlagState(eGeometryStates.RuleElement))
                            x = 15;
                        else if (element.HasFlagState(eGeometryStates.PolyRuleElement))
                            x = 15;
                        else if (element.HasFlagState(eGeometryStates.Cell))
                            x = 16;
                        else if (element.HasFlagState(eGeometryStates.PadElement))
                            x = 17;
                        else x = 3;
                    }
                }

                // compare 
                if(x.Equals(y))
                    return(i);
            }
            // Any value not found in the distinct list ends here. ExplodeByAttributes shows the
            // exception in the dialog and throws it again, so no buffers are dispatched.
            throw(new Exception(ResourceHelper.GetString("Application.InvalidPropertyValue") + " (" + field.Field + ")"));
        }

        #endregion
    }
}
