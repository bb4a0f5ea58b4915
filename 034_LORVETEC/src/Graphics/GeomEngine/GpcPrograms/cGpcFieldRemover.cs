/*
 * Copies every element of each input layer into a new layer whose field list leaves out the fields
 * named in the "FieldsToRemove" parameter. DoProcess clears the output buffer, then for each input
 * builds a reduced field list from its table definition and creates an empty destination file with
 * its own output buffer. It then copies each validated element, keeping only the remaining
 * properties, and updates the optional progress dialog as it goes. The parameter holds field names
 * set through the cGPCFieldRemoverPP page returned by GetPropertyPages, and the result is whatever
 * OutputBuffer.Dispatch returns.
 */
using System;
using System.Data;
using System.ComponentModel;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// cGPCFieldRemover
	/// </summary>
	public class cGPCFieldRemover : IGpcProgram
	{
		#region Constructors and destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public cGPCFieldRemover()
		{
		}
		#endregion
		#region Public functions

		/// <summary>
		/// GetTitle
		/// </summary>
		/// <returns>Returns program title</returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		/// <summary>
		/// GetCategoryName
		/// </summary>
		/// <returns>Returns program category</returns>
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		/// <summary>
		/// GetParametersDef
		/// </summary>
		/// <returns>Returns parameters def</returns>
		public override cFieldsDef GetParametersDef()
		{
            cFieldsDef oFieldsDef = new cFieldsDef();
            // The single parameter is read back elsewhere as a string array of field names.
            oFieldsDef.Add(new cFieldDef("FieldsToRemove", ePropertyTypes.String));
			return oFieldsDef;
		}

		/// <summary>
		/// InitializeParameters
		/// </summary>
		public override void InitializeParameters()
		{
			// Null means no fields are removed; DoProcess and the property page both treat null as
			// an empty array.
			GetParameter("FieldsToRemove").Value = null;
		}

		/// <summary>
		/// DoProcess
		/// </summary>
		public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
		{
			// Clean output buffer
			OnFinalize();

            // Parameters
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
			{
                // Null or empty input raises a localized error before any output is made.
                throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
			}

            // Parameters
            string[] saFieldsToRemove = (string[])GetParameter("FieldsToRemove").Value;
            if (saFieldsToRemove == null)
			{
                saFieldsToRemove = new string[] { };
			}

			try
			{
				// Declare internal variables
				int i = 0;
				// Each of the n inputs gets its own destination file and output buffer.
				int n = pGisFiles.GetLength(0);
                
				int iElement = 0;
				int iNumElements = 0;
				cGpcResult oThisGisFile = null;
				cGisFile pSourceTable = null;
				cElement pElement = null;
				cFeatureCursor pCursor = null;
				cGpcOutputBuffer pOutBuffer = null;

				// Progress Dialog
				if (progressDlg != null)
				{
					progressDlg.Message = GetTitle() + " ...";
					progressDlg.PercentDone = 0;
				}

				// First Step : Transfer
				for (i = 0; i < n; i++)
				{	
					// Get Process Table
					oThisGisFile = pGisFiles[i];
					pSourceTable = oThisGisFile.GisFile;
					pCursor = pSourceTable.FeatureCursor; 
					iNumElements = pCursor.NumElements;

                    // fields filter
                    cFieldsDef oFieldsDef = new cFieldsDef(pSourceTable.Recordset.GetTableDef());
                    // Names absent from the table are ignored because the lookup returns null. A
                    // repeated name finds nothing the second time.
                    foreach (string sField in saFieldsToRemove)
                    {
                        cFieldDef oField = oFieldsDef[sField];
                        if (oField != null)
                        {
                            oFieldsDef.Remove(oField);
                        }
                    }

                    cElements pNewElements = new cElements();
                    // The destination starts with an empty element collection and uses the reduced
                    // field list. Its output buffer is tied to the source result.
                    cGisFile pDestGisFile = new cGisFile(pNewElements, false, oFieldsDef, false);
                    pOutBuffer = OutputBuffer.CreateInstance(new cGpcResult(pDestGisFile, oThisGisFile));
					
					if (progressDlg != null)
					{
						progressDlg.MainMessage = GetTitle() + Environment.NewLine + oThisGisFile.OriginalSourceName;
					}

					// Copy Elements for this Table
					for (iElement = 0; iElement < iNumElements; iElement++)
					{
						// Elements for which GetValidatedElement returns null are skipped and not
						// copied.
						pElement = GetValidatedElement(pCursor, iElement);
                        if (pElement != null)
                        {
                            cElement pNewElement = new cElement(pElement);
                            // Each copy gets a fresh property set built from the reduced list, and
                            // values are copied from the source by name. Removed fields never
                            // reach the output, and property order follows the reduced list.
                            pNewElement.pProperties = oFieldsDef.ToProperties();
                            for (int iProp = 0; iProp < pNewElement.pProperties.Length; iProp++)
                            {
                                pNewElement.pProperties[iProp].Value = pElement.GetProperty(pNewElement.pProperties[iProp].Name).Value;
                            }
                            
                            pOutBuffer.Add(pNewElement);
						}
						
						if (progressDlg != null)
						{
							// Layers under 400 elements update on every element, larger ones only
							// on every 100th. For example, 1000 elements update at 0, 100, ...,
							// 900, showing 0% to 90%, and the final 100 comes from the finally
							// block.
							if (iNumElements < 400 || (iElement % 100 == 0))
							{
								progressDlg.PercentDone = (int)((((double)iElement) * 100) / iNumElements);
								progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") 
									+ " " + progressDlg.PercentDone.ToString() + " %  (" + iElement.ToString() + " ... " + iNumElements.ToString() + ")";			
							}
						}
					}

					if (progressDlg != null)
					{
						// The format string gets the table name and element count as arguments {0}
						// and {1}.
						progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"),
							pSourceTable.Recordset.GetTableName(), iNumElements);			
					}
				}

			}
			catch(Exception e)
			{
				// A failure stops the remaining layers and is passed on to the caller.
				if (progressDlg != null)
				{
					progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + e.Message;			
				}
				throw;
			}
			finally
			{
				if (progressDlg != null)
				{
					// Runs on success and on failure, so the dialog always ends at 100%.
					progressDlg.PercentDone = 100;		
				}
			}

			// Returns every output buffer created in this run.
			return OutputBuffer.Dispatch();
		}

		/// <summary>
		/// GetPropertyPages
		/// </summary>
		/// <returns>Returns Property Pages</returns>
		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] iPropertyPages = new IPropertyPage[1];
            // The page is bound to this program instance; HandleObject on the page accepts only
            // this instance.
            iPropertyPages[0] = new cGPCFieldRemoverPP(this);

			return iPropertyPages;
		}
		#endregion
	}
}
