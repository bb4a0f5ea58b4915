/*
 * Dissolves features in each input file. A file's features are grouped by the distinct values of
 * the "DissolveField" parameter, or taken as one group when the parameter is null, and each
 * group's geometries are joined into a single output element. A file that lacks the chosen field
 * has its features copied through unchanged by DuplicateFile. Each input file writes to its own
 * output buffer, and all buffers are returned together by Dispatch at the end. The parameter is
 * declared in GetParametersDef, reset in InitializeParameters and edited through the single
 * property page from GetPropertyPages.
 */
using System;
using System.Drawing;
using System.Collections;

using LORVETEC.Utils;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// The main class of the dissolver process.
	/// </summary>
	/// <seealso cref="IGpcProgram"/>
	public class cGPCDissolver : IGpcProgram 
	{
		#region CONSTRUCTORES E INICIALIZADORES
		/// <summary>
		/// The constructor of the cGPCDissolver class.
		/// </summary>
		public cGPCDissolver()
		{
			//Nota: dejar vacío si no es necesario.
		}
		#endregion

		#region METODOS PUBLICOS
		/// <summary>
		/// Gets the title of the GPC program
		/// </summary>
		/// <returns></returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		/// <summary>
		/// Gets the categuory name which is this for the GPC program
		/// </summary>
		/// <returns></returns>
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		/// <summary>
		/// Gets the definitions of the parameter for this GPC program
		/// </summary>
		/// <returns></returns>
		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef listNoAdd = new cFieldsDef();

			// This is the only parameter. A null value means no field is chosen, and DoProcess
			// then merges all features of a file into one element.
			listNoAdd.Add(new cFieldDef("DissolveField", ePropertyTypes.String, 20/*desc*/));

			return listNoAdd;
		}

		/// <summary>
		/// Initializes the input parameters for this GPC
		/// </summary>
		public override void InitializeParameters()
		{
			// Null is the default: dissolve everything unless the property page sets a field name.
			this.GetParameter("DissolveField").Value = null;
		}

		/// <summary>
		/// Performs the GPC process
		/// </summary>
		/// <param name="pGisFiles"></param>
		/// <param name="oEcfContext"></param>
		/// <param name="progressDlg"></param>
		/// <returns></returns>
		public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
		{
            //Para olvidar logs anteriores, y preparar los trazos de log (no tiene efecto fuera del Debug)
            Tracer.EnableFileLog(false, true);
            OnFinalize();

            // A null or empty array is rejected with a localized message before the try block, so
            // the progress dialog is not updated in this case.
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
            {
                throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
            }

            object oField = this.GetParameter("DissolveField").Value;
            // The value is compared as a string; null keeps the dissolve-all mode for every file.
            string dissolveField = oField != null ? oField.ToString() : null;
            Tracer.WriteLine("DissolveField : " + dissolveField);

            try
            {
                if (progressDlg != null)
                {
                    progressDlg.MainMessage = this.GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }

                cGpcResult oCurrentFile = null;
                int files = pGisFiles.GetLength(0);
                for (int j = 0; j < files; j++)
                {
                    oCurrentFile = pGisFiles[j];
                    cGisFile gisFile = oCurrentFile.GisFile;
                    cFeatureCursor gisFileCursor = gisFile.FeatureCursor;

                    // The field is checked per file, so one file missing it does not stop the
                    // others.
                    if (dissolveField != null)
                    {
                        cFieldsDef fields = gisFile.Recordset.GetTableDef();
                        cFieldDef dissolveFieldDef = fields[dissolveField];
                        if (dissolveFieldDef == null)
                        {
                            Tracer.WriteLine("File " + oCurrentFile.OriginalSourceName +
                                " does not have field " + dissolveField + ". Skipping");

                            // The missing-field file still produces output: its valid features are
                            // copied as they are, and the loop moves on to the next file.
                            this.DuplicateFile(oCurrentFile);
                            continue;
                        }
                    }

                    // Each file gets its own buffer instance, so dissolved elements never mix
                    // across files.
                    cGpcOutputBuffer oOutputBuffer = this.OutputBuffer.CreateInstance(oCurrentFile);
                    if (progressDlg != null)
                    {
                        progressDlg.MainMessage = this.GetTitle() + Environment.NewLine +
                            oCurrentFile.OriginalSourceName;
                    }


                    ArrayList fieldValues = null;
                    bool addQuotes = false;
                    if (dissolveField != null)
                    {
                        // Each distinct value becomes one group. String values are quoted so the
                        // search expression compares text; for a numeric field CODE with values 1,
                        // 2, 3 the searches are "CODE = 1", "CODE = 2" and "CODE = 3", giving at
                        // most three elements.
                        fieldValues = gisFile.Recordset.GetDistinctFieldValues(dissolveField);
                        addQuotes = gisFile.Recordset.GetTableDef()[dissolveField].Type == ePropertyTypes.String;
                    }
                    else
                    {
                        fieldValues = new ArrayList();
                        // With no field, the single placeholder gives exactly one pass, and its
                        // search expression below is empty, which is passed to Search as is.
                        fieldValues.Add("*");
                    }

                    for (int i = 0; i < fieldValues.Count; i++)
                    {
                        cElement oDissolvedElem = null;

                        string sCurrField = (addQuotes) ?
                            TextUtils.InQuotes(fieldValues[i].ToString()) :
                            fieldValues[i].ToString();

                        cElements oCurrentFeaturesList = null;
                        string searchExpression = dissolveField != null ? dissolveField + " = " + sCurrField : "";
                        oCurrentFeaturesList = gisFile.Search(searchExpression);

                        if (oCurrentFeaturesList != null && oCurrentFeaturesList.Count > 0)
                        {
                            oDissolvedElem = new cElement(
                                oCurrentFeaturesList[0], //Usamos este elemento como muestra
                                eAssignDataModes.None, //No nos quedamos con los datos
                                eAssignDataModes.None); //No nos quedamos con la geometria
                            // The sample element keeps its place only as a template; its geometry
                            // becomes the join of every feature found for this value.
                            oDissolvedElem.Geometry =
                                oDissolvedElem.MakeSpatialOperation(
                                    eSpatialOperationTypes.Join,
                                    oCurrentFeaturesList);
                        }

                        // A value with no matching features, or a join that yields no geometry,
                        // adds nothing to the output.
                        if (oDissolvedElem != null && oDissolvedElem.Geometry != null)
                        {
                            oOutputBuffer.Add(oDissolvedElem);
                        }

                        if (progressDlg != null)
                        {
                            // The progress display is throttled for large inputs. Below 400 values
                            // it updates on every pass; otherwise only every 100th pass updates
                            // it. With 1000 values, i = 900 shows 90 %. The loop never shows 100
                            // %, which the finally block sets.
                            if ((fieldValues.Count < 400) || (i % 100) == 0)
                            {
                                progressDlg.PercentDone = (int)((i * 100.0) / fieldValues.Count);
                                progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " +
                                    progressDlg.PercentDone.ToString() + " %  (" + i + " ... " + fieldValues.Count + ")";
                            }
                        }
                    }

                    if (progressDlg != null)
                    {
                        // The localized format receives the table name and the element count of
                        // the file's cursor.
                        progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"),
                            gisFile.Recordset.GetTableName(), gisFileCursor.NumElements);
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are logged and shown, then passed on to the caller.
                Tracer.WriteError(exp);
                if (progressDlg != null)
                {
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + exp.Message;
                }
                // The exception is rethrown unchanged after logging, and the finally block still
                // sets the progress to 100 and closes the file log.
                throw;
            }
            finally
            {
                if (progressDlg != null)
                {
                    progressDlg.PercentDone = 100;
                }
                Tracer.WriteLine("Fin del proceso.");
                Tracer.DisableFileLog();
            }
            // This is reached only when no exception escaped, and it returns the results gathered
            // in every buffer created above.
            return this.OutputBuffer.Dispatch();
        }

        private void DuplicateFile(cGpcResult oCurrentFile)
        {
            cGpcOutputBuffer oOutputBuffer = this.OutputBuffer.CreateInstance(oCurrentFile);
            cGisFile gisFile = oCurrentFile.GisFile;
            // The feature cursor is walked by index over all its elements, and only those
            // GetValidatedElement returns as non-null are added.
            for (int i = 0, length = gisFile.FeatureCursor.NumElements; i < length; i++)
            {
                cElement oCurrentFeature = this.GetValidatedElement(gisFile.FeatureCursor, i);
                if (oCurrentFeature != null)
                {
                    oOutputBuffer.Add(oCurrentFeature);
                }
            }
        }

		/// <summary>
		/// Gets the property pages for this GPC program
		/// </summary>
		/// <returns></returns>
		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] pp = new IPropertyPage[1];
			// The page holds this instance and writes the chosen field back into its
			// "DissolveField" parameter.
			pp[0] = new cGPCDissolverPP(this);
			return pp;
		}
		#endregion
	}
}
