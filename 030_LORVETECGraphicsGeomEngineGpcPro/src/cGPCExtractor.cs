/*
 * Splits the features of each input GIS file among the polygons of a grid layer. It then groups
 * the resulting elements into one output buffer per grid polygon. DoProcess reads the five
 * parameters declared by GetParametersDef and seeded by InitializeParameters, and opens the grid
 * through GetGridFile, either from a file path or from another node's output. For each element it
 * finds the overlapping visible grid polygons, then either clips the element to each polygon or
 * keeps it only where it lies within one. GetResult creates or reuses the buffer for a polygon and
 * names it from the grid field according to the naming mode. The grid is closed in the finally
 * block only when GetGridFile opened it from a path, which m_bGridFileOpened records.
 */
using System;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;
using LORVETEC.Catalog.GeoModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Implements IGpcProgram; parameters live in the base class and are reached by name through
    /// GetParameter.
    /// </summary>
    public class cGPCExtractor : IGpcProgram
    {
        /// <summary>
        /// Chooses how GetResult names each polygon's output. None keeps the source's feature name
        /// and path, Feature and OutputPath replace one of them with the grid field value, and the
        /// Append variants join that value after "_" or "\\". The values run 0 to 4, and the
        /// property page indexes its help texts by them.
        /// </summary>
        internal enum eNamingMode : int
        {
            None = 0, Feature, FeatureAppend, OutputPath, OutputPathAppend
        };

        /// <summary>
        /// Set only when GetGridFile opened the grid from a path; CloseGridFile checks it so that a
        /// GisFile taken from another node's output is left open.
        /// </summary>
        private bool m_bGridFileOpened = false;
        /// <summary>
        /// Copy of the first context source's field definitions, filled by FillCurrentTableDef
        /// before the property page is built; null until then.
        /// </summary>
        internal cFieldsDef m_oCurrentFieldsDef = null;

        public cGPCExtractor()
            : base()
		{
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
        /// GridFile holds either a file path or a node id as text. The last three parameters have
        /// no declared type and are read back by cast or Convert.ToBoolean.
        /// </summary>
        public override cFieldsDef GetParametersDef()
        {
            cFieldsDef pCustomParameters = new cFieldsDef();

            pCustomParameters.Add(new cFieldDef("GridFile", ePropertyTypes.String, 255));
            pCustomParameters.Add(new cFieldDef("GridField", ePropertyTypes.String, 50));
            pCustomParameters.Add(new cFieldDef("NamingMode", ePropertyTypes.Unknown));
            pCustomParameters.Add(new cFieldDef("ClipElements", ePropertyTypes.Unknown));
            pCustomParameters.Add(new cFieldDef("ExtractInsiders", ePropertyTypes.Unknown));

            return pCustomParameters;
        }

        /// <summary>
        /// DoProcess casts NamingMode straight to eNamingMode, so this default must stay an
        /// eNamingMode value.
        /// </summary>
        public override void InitializeParameters()
        {
            GetParameter("GridFile").Value = "";
            GetParameter("GridField").Value = "";
            GetParameter("NamingMode").Value = eNamingMode.OutputPathAppend;
            GetParameter("ClipElements").Value = false;
            GetParameter("ExtractInsiders").Value = false;
        }

        public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg) // GPC perform
        {
            OnFinalize();

            // This check is outside the try, so a null or empty input throws before the grid is
            // opened and the finally block does not run.
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
            {
                throw (new Exception(ResourceHelper.GetString("Application.InvalidInput")));
            }

            string gridFile = GetParameter("GridFile").Value.ToString();
            string gridField = GetParameter("GridField").Value.ToString();
            eNamingMode namingMode = (eNamingMode)GetParameter("NamingMode").Value;
            bool clipElements = Convert.ToBoolean(GetParameter("ClipElements").Value);
            bool extractInsiders = Convert.ToBoolean(GetParameter("ExtractInsiders").Value);

            cGisFile pGrid = null;

			try
			{
                cGpcResult oGpcResult = null;

                cGisFile pOpenFile = null;
                cElement pElement = null;
                cFeatureCursor pFeatureCursor = null;
                cGpcOutputBuffer currOutputNode = null;
                Dictionary<int, cGpcOutputBuffer> mResults = new Dictionary<int, cGpcOutputBuffer>();
                cElement pExtractGeometry = null;

                // Opened inside the try so that the finally block closes it even when a later step
                // throws.
                pGrid = GetGridFile(gridFile);

				if (oProgressDlg != null)
				{
					oProgressDlg.Message = this.GetTitle() + " ...";
					oProgressDlg.PercentDone = 0;
				}

                int nGisFilesNum = pGisFiles.GetLength(0);
                int nElementsNum = 0;

                for (int i = 0; i < nGisFilesNum; i++)
                {
                    oGpcResult = pGisFiles[i];

                    pOpenFile = oGpcResult.GisFile;
                    pFeatureCursor = pOpenFile.FeatureCursor;
                    nElementsNum = pFeatureCursor.NumElements;

					if (oProgressDlg != null)
					{
                        oProgressDlg.MainMessage = this.GetTitle() + System.Environment.NewLine + oGpcResult.OriginalSourceName;
					}

                    // Whole-file extent test first: an input whose bounds miss the grid's bounds
                    // is skipped and adds nothing to the output.
                    if (pOpenFile.pBounds.Overlaps2D(pGrid.pBounds))
                    {
                        for (int nId = 0; nId < nElementsNum; nId++)
                        {
                            pElement = this.GetValidatedElement(pFeatureCursor, nId);

                            if (pElement != null)
                            {
                                // Per-element extent test before the costlier spatial search
                                // against the grid.
                                if (!pGrid.pBounds.Overlaps2D(pElement))
                                {
                                    continue;
                                }

                                cElements oExtractGeometries = pGrid.Search(pElement, eSearchingModes.Overlaps, "");

                                for (int nExtractIndex = 0; nExtractIndex < oExtractGeometries.Count; nExtractIndex++)
                                {
                                    pExtractGeometry = oExtractGeometries[nExtractIndex];
                                    // Only polygon grid elements that are not flagged hidden act
                                    // as extraction areas.
                                    if (!pExtractGeometry.HasFlagState(eGeometryStates.Hidded) && (pExtractGeometry.Type == eGeometryTypes.Polygon))
                                    {
                                        // With ExtractInsiders set, a grid polygon is used only
                                        // when its extent lies wholly inside the current file's
                                        // bounds, so polygons crossing the file's edge are passed
                                        // over.
                                        if (!extractInsiders || pOpenFile.pBounds.Contains2D(pExtractGeometry.Extent))
                                        {
                                            // New element built from pElement. Its Geometry is
                                            // replaced or set to null below, and a null Geometry
                                            // means nothing is added for this polygon.
                                            cElement pClippedGeometry = new cElement(pElement);
                                            // With clipping, the output is the intersection with
                                            // the polygon, so an element crossing two polygons
                                            // yields one piece in each buffer. Without clipping,
                                            // the element is kept whole and only for a polygon
                                            // that contains it, so an element crossing a boundary
                                            // is dropped for both sides.
                                            if (clipElements)
                                            {
                                                if (!pElement.CheckSpatial(eSearchingModes.Overlaps, pExtractGeometry))
                                                {
                                                    pClippedGeometry.Geometry = null;
                                                }
                                                else
                                                {
                                                    pClippedGeometry.Geometry = pElement.MakeSpatialOperation(eSpatialOperationTypes.Intersection, pExtractGeometry);
                                                }
                                            }
                                            else // simplemente tomamos aquellos elementos que cumplen la condición
                                            {
                                                if (!pElement.CheckSpatial(eSearchingModes.Within, pExtractGeometry))
                                                {
                                                    pClippedGeometry.Geometry = null;
                                                }
                                            }
                                            if (pClippedGeometry.Geometry != null)
                                            {
                                                // The grid element count is passed along, but
                                                // GetResult does not use it.
                                                currOutputNode = this.GetResult(pGisFiles[i], namingMode, pExtractGeometry, gridField, 
                                                                                    pGrid.FeatureCursor.NumElements, ref mResults);
                                                currOutputNode.Add(pClippedGeometry);
                                            }
                                        }
                                    }
                                }
                            }

                            // Ahora vienen pollas de actualizar las barras de progreso

                            if (oProgressDlg != null)
                            {
                                // Throttles progress updates. With 400 or more elements, only
                                // every 100th id refreshes the dialog: for 1000 elements that is
                                // ids 0, 100, …, 900, showing 0 % to 90 %. The finally block sets
                                // 100.
                                if (nElementsNum < 400 || (nId % 100) == 0)
                                {
                                    // The division is done in double before truncating to int: nId
                                    // 150 of 300 gives 15000 / 300.0 = 50.
                                    oProgressDlg.PercentDone = (int)((nId * 100) / (double)nElementsNum);
                                    oProgressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " +
                                            oProgressDlg.PercentDone.ToString() + " %  (" + nId + " ... " + nElementsNum + ")";
                                }
                            }
                        }

                        // Empties the polygon-to-buffer map after each file, so the next file gets
                        // new buffers named from its own feature name and path, even for the same
                        // grid polygon.
                        mResults.Clear();

                        if (oProgressDlg != null)
                        {
                            oProgressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"),
                                                                        pOpenFile.Recordset.GetTableName(), nElementsNum);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in the progress dialog and then passed on to the caller.
                if (oProgressDlg != null)
                {
                    oProgressDlg.Message = ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + ex.Message;
                }
                // A bare throw passes the original exception on with its stack trace intact.
                throw;
            }
            finally
            {
                if (oProgressDlg != null)
                {
                    oProgressDlg.PercentDone = 100;
                }

                // Runs on both success and failure; the grid is closed only if it was opened from
                // a path.
                this.CloseGridFile(ref pGrid);
            }

            // Every buffer created through OutputBuffer.CreateInstance is dispatched here as the
            // program's result.
            return base.OutputBuffer.Dispatch();
		}

        /// <summary>
        /// True when the node's id equals the number stored in GridFile, meaning that node supplies
        /// the grid. A GridFile holding a path fails Convert.ToInt32 and falls through to false.
        /// </summary>
        protected override bool OutputDataWorkingAsParameter(cGpcOutputData oGpcNode)
        {
            try
            {
                int nId = Convert.ToInt32(GetParameter("GridFile").Value);
                return (nId == ((IGeoProcessorNode)oGpcNode).Id);
            }
            catch
            {
            }
            return false;
        }

        public override IPropertyPage[] GetPropertyPages()
        {
            // Field definitions are captured before the page is constructed so the page can use
            // them.
            FillCurrentTableDef();

            IPropertyPage[] pPropertyPages = new IPropertyPage[1];
            pPropertyPages[0] = new cGPCExtractorPP(this);
            return pPropertyPages;
        }

        /// <summary>
        /// Opens only the first context source and keeps a copy of each of its field definitions.
        /// It does nothing when there are no context sources, leaving m_oCurrentFieldsDef as it
        /// was.
        /// </summary>
        private void FillCurrentTableDef()
        {
            string[] aSourceNames = ContextSourceNames;
            if (aSourceNames != null && aSourceNames.GetLength(0) > 0)
            {
                cGisFile pGisFile = new cGisFile();
                pGisFile.Open(aSourceNames[0], true, false);
                cFieldsDef pFieldsDef = pGisFile.Recordset.GetTableDef();
                if (pFieldsDef != null)
                {
                    m_oCurrentFieldsDef = new cFieldsDef();
                    foreach (cFieldDef pFieldDef in pFieldsDef)
                    {
                        m_oCurrentFieldsDef.Add(new cFieldDef(pFieldDef));
                    }
                }
                pGisFile.Close();
            }
        }

        /// <summary>
        /// Finds the node with this id, follows its links to source-data nodes, and copies the
        /// field definitions of the first expanded source name that yields a table definition. It
        /// returns an empty cFieldsDef instead of null, so callers can loop over Count directly.
        /// </summary>
        internal cFieldsDef GetParameterTableDef(int paramId)
        {
            cFieldsDef pResult = null;

            IGeoProcessorNode pNode = GpcContext.Nodes.GetNode(paramId);
            if (pNode != null)
            {
                IGeoProcessorNode[] outputDataNodes = pNode.FindLinkedTo(typeof(cGpcSourceData), true);
                foreach (cGpcSourceData outputDataNode in outputDataNodes)
                {
                    System.Collections.ArrayList lSourceNames = outputDataNode.GetExpandedSourceNames();
                    foreach (string sSourceName in lSourceNames)
                    {
                        cGisFile pGisFile = new cGisFile();
                        pGisFile.Open(sSourceName, true, false);
                        cFieldsDef pFieldsDef = pGisFile.Recordset.GetTableDef();
                        if (pFieldsDef != null)
                        {
                            pResult = new cFieldsDef();
                            foreach (cFieldDef pFieldDef in pFieldsDef)
                            {
                                pResult.Add(new cFieldDef(pFieldDef));
                            }
                        }
                        pGisFile.Close();

                        // Only the first source name of each source node is opened. If that name
                        // gives no table definition, the outer loop moves on to the next linked
                        // source node.
                        break;
                    }
                    if (pResult != null)
                    {
                        break;
                    }
                }
            }


            if (pResult == null)
            {
                return new cFieldsDef();
            }

            return pResult;
        }

        /// <summary>
        /// Lookup-or-create keyed by grid element id. Example with grid value "A1":
        /// OutputPathAppend turns path "out" into "out\A1", and FeatureAppend turns feature "roads"
        /// into "roads_A1". If the grid element has no such field, the value stays empty, giving
        /// e.g. "roads_".
        /// </summary>
        private cGpcOutputBuffer GetResult(cGpcResult oGpcResult, eNamingMode oNamingMode, cElement oGridElement, string gridField,
                                                int nGridElementCount, ref Dictionary<int, cGpcOutputBuffer> mResults)
        {
            cGpcOutputBuffer result = null;

            if (!mResults.TryGetValue(oGridElement.id, out result))
            {
                string featureName = oGpcResult.OutputFeature;
                string outputPath = oGpcResult.OutputPath;
                string gridValue = "";
                cProperty gridProperty = oGridElement.GetProperty(gridField);
                if (gridProperty != null)
                    gridValue = gridProperty.Value.ToString();
                
                if(oNamingMode == eNamingMode.Feature)
                {
                    featureName = gridValue;
                }
                else if(oNamingMode == eNamingMode.FeatureAppend)
                {
                    featureName = featureName + "_" + gridValue;
                }
                else if (oNamingMode == eNamingMode.OutputPath)
                {
                    outputPath = gridValue;
                }
                else if (oNamingMode == eNamingMode.OutputPathAppend)
                {
                    outputPath = outputPath + "\\" + gridValue;
                }

                // The new result keeps the source's GisFile and UserData and changes only the path
                // and feature name.
                result = OutputBuffer.CreateInstance(new cGpcResult(oGpcResult.GisFile, outputPath, featureName, (object[])oGpcResult.UserData));
                mResults[oGridElement.id] = result;
            }
            return result;
        }

        /// <summary>
        /// If the text names an existing file, it is opened here and marked for closing. Otherwise
        /// the text must parse as an integer node id, and Convert.ToInt32 throws on any other text.
        /// An id of -9999 raises NullParameter, and an id whose node has no outputs raises
        /// InvalidParameter. For a valid id, the first output's GisFile is used as the grid and is
        /// not closed later.
        /// </summary>
        private cGisFile GetGridFile(string gridFileName)
        {
            cGisFile pResult = null;

            m_bGridFileOpened = false;

            if (File.Exists(gridFileName))
            {
                pResult = new cGisFile();
                pResult.Open(gridFileName, true, false);
                m_bGridFileOpened = true;
            }
            else // Si no es un fichero, es un identificador
            {
                int nGridFileId = Convert.ToInt32(gridFileName);

                if (nGridFileId != -9999)
                {
                    cGpcResult[] outputs = GetResultFromOutputDataWorkingAsParameter(nGridFileId);
                    if (outputs == null || outputs.GetLength(0) <= 0)
                    {
                        throw new Exception(ResourceHelper.GetString("Error.InvalidParameter"));
                    }
                    pResult = outputs[0].GisFile;
                }
                else
                {
                    throw new Exception(ResourceHelper.GetString("Error.NullParameter"));
                }
            }

            return pResult;
        }

        /// <summary>
        /// Takes the file by ref so that the caller's variable is also set to null.
        /// </summary>
        private void CloseGridFile(ref cGisFile oGridFile)
        {
            if (oGridFile != null && m_bGridFileOpened)
            {
                oGridFile.Close();
            }
            oGridFile = null;
        }
    }
}
