using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public class cGPCPointsToLineConverter : IGpcProgram
	{
		/*----------------------------------------------------------------------*/
		/* Attributes and initialization																		*/
		/*----------------------------------------------------------------------*/
        #region Attributes and initialization

        public cGPCPointsToLineConverter()
		{
		}
        #endregion

		/*----------------------------------------------------------------------*/
		/* Information requested by the IGpcProgram enviroment									*/
		/*----------------------------------------------------------------------*/
		#region
	
		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Required). Get the program title.
		/// </summary>
		/// <returns>Title text of the program instance.</returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Required). Get the program category name.
		/// </summary>
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Required). Get the program parameters definition.
		/// </summary>
		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef fldsDias = new cFieldsDef();

			// DummyParam1: Program parameter 1	(default = "Dummy")
			fldsDias.Add(new cFieldDef("DummyParam1",
				ePropertyTypes.String, 10));

			// DummyParam2: Program parameter 2	(default = 1)
			fldsDias.Add(new cFieldDef("DummyParam2",
				ePropertyTypes.Integer));

			return fldsDias;
		}

		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Optional). Initialize parameters
		/// </summary>
		public override void InitializeParameters()
		{		
			// DummyParam1: Program parameter 1	(default = "Dummy")
			this.GetParameter("DummyParam1").Value = "Dummy";

			// DummyParam2: Program parameter 2	(default = 1)
			this.GetParameter("DummyParam2").Value = 1;

		}
        #endregion

		/*----------------------------------------------------------------------*/
		/* Services actually implemented by the specific program						*/
		/*----------------------------------------------------------------------*/
		#region
		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Required). Do the program process. 
		/// 
		///	For each point file, the valid point elements are joined in order 
		/// into a single polyline element that is written to the output buffer.
		/// </summary>
		/// <param name="pGisFiles">
		/// Input files to process.</param>
		/// <param name="oEcfContext">
		/// Not used.
		/// </param>
		/// <param name="progressDlg">
		/// Progress dialog box.
		/// </param>
		public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext,
			cGpcProgressDlg progressDlg)
		{
            // Clears whatever the previous run left in the output buffer before this run starts
            // filling it.
            OnFinalize();
			
			// Check error conditions related to the arguments

            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
            {
                throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
            }

			// Retrieve arguments

			string	sDummyParam1 = GetParameter("DummyParam1").Value.ToString();
			// Read here but not used by the processing below.
			int		nDummyParam2 = Convert.ToInt32(GetParameter("DummyParam2").Value);

			try
			{
                // Declare local variables

                // *Common Variables
                int nN = 0;
                int nFilesLen = pGisFiles.GetLength(0);           
                int nElem = 0;
                int iNumElemTotal = 0;
                cGpcResult gpcResult = null;
                cGisFile oGisFileIn = null;
                cElement oElem = null;
                cFeatureCursor oCursor = null;
                cGpcOutputBuffer oGpcOutputBuffer = null;

                if (progressDlg != null)
                {
                    progressDlg.Message = GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }

                for (nN = 0; nN < nFilesLen; nN++)
                {
                    // Get input file
                    gpcResult = pGisFiles[nN];
                    oGisFileIn = gpcResult.GisFile;
                    oCursor = oGisFileIn.FeatureCursor;
                    // Element count drives both the loop and the percentage; zero elements skips
                    // the loop, so no division by zero occurs.
                    iNumElemTotal = oCursor.NumElements;

                    // Non-point layers produce no output but still get a finished message.
                    if (oGisFileIn.Recordset.GetShapeType() == eShapeFileType.Point ||
                        oGisFileIn.Recordset.GetShapeType() == eShapeFileType.PointZ)
                    {
                        // Update progress dialog
                        if (progressDlg != null)
                            progressDlg.MainMessage = GetTitle() + Environment.NewLine + gpcResult.OriginalSourceName;

                        // Define the points in a line
                        List<tPoint3D> oPointList = new List<tPoint3D>(51);

                        // Process each element of the input file
                        for (nElem = 0; nElem < iNumElemTotal; nElem++)
                        {
                            // Get validated element
                            oElem = GetValidatedElement(oCursor, nElem);
                            if (oElem != null)
                            {
                                if (oElem.Type == eGeometryTypes.Point)
                                {
                                    // Only the first vertex of each point element is taken; null
                                    // or non-point elements are skipped without breaking the line.
                                    oPointList.Add(oElem.Geometry.pPoints[0]);
                                }
                            }

                            // Update progress dialog
                            if (progressDlg != null)
                            {
                                // Small layers update every element; large ones every hundredth to
                                // limit UI cost. Example: 1000 elements, nElem 300 gives 30 %.
                                if (iNumElemTotal < 400 || nElem % 100 == 0)
                                {
                                    progressDlg.PercentDone = (int) ((nElem) * 100.0 / iNumElemTotal);
                                    progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " +
                                        progressDlg.PercentDone.ToString() + " %  (" + nElem + " ... " + iNumElemTotal + ")";
                                }
                            }
                        }
                        // Write new polyline element
                        if(oPointList.Count > 0)
                        {
                            cFieldDef[] flds = new cFieldDef[]{
                                                                  new cFieldDef("MsLink", ePropertyTypes.Integer)};

                            cFieldsDef fldsDef = new cFieldsDef(flds);

                            cElement oNewElem = new cElement();
                            oNewElem.Type = eGeometryTypes.Line;
                            oNewElem.pProperties = fldsDef.ToProperties();
                            // Each output polyline gets the ID 1, so IDs repeat across layers.
                            oNewElem.pProperties[0].Value = 1;

                            oNewElem.Geometry.pPoints = oPointList.ToArray();
                            oNewElem.Geometry.NumPoints = oNewElem.Geometry.pPoints.Length;
                            oNewElem.Geometry.NumParts = 1;
                            // Cleared first so GetExtent recomputes from the new points instead of
                            // returning a cached extent.
                            oNewElem.pExtent = null;
                            oNewElem.pExtent = oNewElem.GetExtent();

                            cElements oElems = new cElements();
                            oElems.Add(oNewElem);

                            cGisFile oGisFileOut = new cGisFile(oElems, false, fldsDef, false);
                            // One output buffer per input layer, linked to its source result.
                            oGpcOutputBuffer = OutputBuffer.CreateInstance(new cGpcResult(oGisFileOut, gpcResult));
                            oGpcOutputBuffer.Add(oNewElem);
                        }
                    }
                    // Update progress dialog
                    if (progressDlg != null)
                    {
                        // oGisFileIn is set before this point in every pass, so it is never null
                        // here.
                        progressDlg.Message =
                            string.Format(ResourceHelper.GetString("Application.PromptFinished"), oGisFileIn.Recordset.GetTableName(),iNumElemTotal);
                    }
                }
			}
			catch (Exception exc)
			{	
				if (progressDlg != null)
				{
					progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + exc.Message;
				}
				throw;
			}
			finally
			{	
				if (progressDlg != null)
				{
					// Always ends at 100 %, even after an error.
					progressDlg.PercentDone = 100;
				}
			}

			// Returns everything added to the output buffer during this run.
			return OutputBuffer.Dispatch();
		}

		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Optional). Get the program property pages.
		/// </summary>
		/// <returns>Array containing the property pages.</returns>
		public override IPropertyPage [] GetPropertyPages()
		{
			IPropertyPage [] pPages = {
											 };

			return pPages;
		}
        #endregion
	}
}
