/*
 * Filters the features of each input result by the SQL WHERE expression held in the 'SQLWhere'
 * parameter, keeping only the elements that satisfy it. The static constructor asks ResourceHelper
 * for this namespace's strings, which supply the title, category and progress text. DoProcess
 * compiles the expression once and walks every element of every input feature cursor. It adds each
 * match to an output buffer created for that input, then returns what OutputBuffer dispatches.
 * cGpcFilterPage edits the same parameter.
 */
using System;

using LORVETEC.Catalog;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Summary description for cGpcFilter.
	/// </summary>
	public class cGpcFilter:IGpcProgram
	{
		static cGpcFilter()
		{
			// Has an effect only if ResourceHelper's own prefix discovery left the manager unset.
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}
		
		public cGpcFilter()
		{
		}


		//IDispatcher implementation

		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Description");
		}

		public override string GetCategoryName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Category");
		}

		//IGpcProgram implementation

		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef oFieldsDef = new cFieldsDef();
			oFieldsDef.Add(new cFieldDef("SQLWhere",ePropertyTypes.String,1000,0));
			return(oFieldsDef);
		}

		public override void InitializeParameters()
		{
			// An empty string is the default expression.
			GetParameter("SQLWhere").Value = string.Empty;
		}


		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults,cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			OnFinalize();

			#region Is valid input information?

			// A null or empty input array is rejected before any work starts.
			if (pGpcResults==null || pGpcResults.GetLength(0)<=0)
				throw new Exception(LORVETEC.Data.ResourceHelper.GetString("GisFiles.InvalidInput"));

			string sSQLWhere = (string)GetParameter("SQLWhere").Value;

			#endregion
		
			try
			{
				// Built once and reused for every element of every input.
				object oSQLValidator = cGisFile.GetSQLValidator(sSQLWhere);
				int i,e,n,p=pGpcResults.GetLength(0);


				if (oProgressDlg!=null)
				{
					oProgressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("GisFiles.PromptWorking");
					oProgressDlg.PercentDone = 0;
				}

				for(i=0;i<p;i++)
				{
					cGpcResult oGpcResult = pGpcResults[i];
					cFeatureCursor oFeatureCursor  = oGpcResult.GisFile.FeatureCursor;
					cGpcOutputBuffer oOutputBuffer = OutputBuffer.CreateInstance(oGpcResult);
					
					cElement oElement;
					
					if (oProgressDlg!=null)
						oProgressDlg.MainMessage=LORVETEC.Data.ResourceHelper.GetString("GisFiles.PromptWorking") + 
							Environment.NewLine + oGpcResult.GisFile.Recordset.GetTableName();
					
					for(e=0,n=oFeatureCursor.NumElements;e<n;e++)
					{
						// Elements for which GetValidatedElement returns null are skipped, so they
						// neither reach the buffer nor update the progress.
						oElement = GetValidatedElement(oFeatureCursor,e);
						if (oElement!=null)
						{
							if (cGisFile.ValidateSQL(oSQLValidator,oElement))
								oOutputBuffer.Add(oElement);
							
							// Progress is refreshed at e = 0, 1000, 2000 and so on; for example, e
							// = 2000 of n = 8000 shows 25 %.
							if (oProgressDlg!=null && e%1000==0)
							{
								oProgressDlg.PercentDone=(int)(e*100.0/n);
								oProgressDlg.Message=LORVETEC.Data.ResourceHelper.GetString("GisFiles.PromptWorking") + " " +
									oProgressDlg.PercentDone+" %";
							}
						}
					}

					if (oProgressDlg!=null)
						oProgressDlg.Message+=Environment.NewLine + 
							string.Format(LORVETEC.Data.ResourceHelper.GetString("GisFiles.PromptFinished"),oGpcResult.GisFile.Recordset.GetTableName(),n);
				}
			}
			finally
			{
				// Runs on success and on failure, so the dialog always ends at 100 %; after an
				// exception the error still propagates and Dispatch is not reached.
				if (oProgressDlg!=null)
				{
					oProgressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("Application.PromptFinished");
					oProgressDlg.PercentDone = 100;
					oProgressDlg = null;
				}
			}

			return(OutputBuffer.Dispatch());
		}
		

		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage [] pArrOfPages = new IPropertyPage[1];
			pArrOfPages[0] = new cGpcFilterPage(this);
			return (pArrOfPages);
		}
	}
}
