/*
 * Checks elements against a second GIS file using a chosen spatial method. DoProcess picks that
 * file in one of two ways: the first result of the node whose id is stored in OutputParamID, or a
 * CAD file opened by name. It then hands the inputs and a positional parameter array to
 * DoBruteProcess. CheckBruteElement reads that array and returns true when the element meets the
 * method against any element chosen from the file by the SQL where clause. That selection is
 * searched once and cached in m_oElementsToFilter until OnFinalize clears it.
 */
using System;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public class cGpcSpatialFilter: IGpcProgram
	{
		/// <summary>
		/// Cached result of the where-clause search on the filter file. It is filled on the first
		/// CheckBruteElement call and reset to null by OnFinalize.
		/// </summary>
		private LORVETEC.Graphics.GeomEngine.cElements m_oElementsToFilter;

		static cGpcSpatialFilter()
		{
			ResourceHelper.InitResourceHelper(
				"LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}

		public cGpcSpatialFilter()
			: base()
		{
		}

		public override String GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		public override String GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		public override cFieldsDef GetParametersDef() 
		{
			cFieldsDef oFieldsDef = new cFieldsDef();
			oFieldsDef.Add(new cFieldDef("SfMethod", ePropertyTypes.Integer, 
				11, 0));
			oFieldsDef.Add(new cFieldDef("StrNameCadFile", ePropertyTypes.String, 
				255, 2));
			oFieldsDef.Add(new cFieldDef("StrSQLWhere", ePropertyTypes.String, 
				50, 2));
			oFieldsDef.Add(new cFieldDef("OutputParamID", ePropertyTypes.Integer, 
				11, 0));
			return oFieldsDef;
		}

		public override void InitializeParameters()
		{
			GetParameter("SfMethod").Value = 1;
			GetParameter("StrNameCadFile").Value = string.Empty;
			GetParameter("StrSQLWhere").Value = string.Empty;
			// -9999 means no parameter node; DoProcess tests for this exact value to decide where
			// the filter file comes from.
			GetParameter("OutputParamID").Value = -9999;
		}

		/// <summary>
		/// Returns true, if the GpcOutputData'll be a parameter for other programs, rather than a resultant GisFile
		/// </summary>
		/// <returns></returns>
		protected override bool OutputDataWorkingAsParameter(cGpcOutputData oGpcNode)
		{
			int iOutputParamID = Convert.ToInt32(GetParameter("OutputParamID").Value);
			// True only for the node whose Id equals OutputParamID, so with the default -9999 no
			// node matches unless one has that id.
			return iOutputParamID == ((IGeoProcessorNode)oGpcNode).Id;
		}

		/// <summary>
		/// Check if a element satisfies the spatial filter by brute force method
		/// </summary>
		/// <returns></returns>
		protected override bool CheckBruteElement(LORVETEC.Graphics.GeomEngine.cElement oElementToCheck, cGisFile oOwnerFile, Object[] pParameters)
		{
			// Parameters are read by position: 0 is the method, 2 the where clause and 3 the
			// filter file. DoProcess must build the array in this order; index 1 is not read here.
			eSearchingModes oSfMethod = (eSearchingModes) pParameters[0];
			string sStrSQLWhere = (string) pParameters[2];
			cGisFile oGisFileToFilter = (cGisFile) pParameters[3];
			// The search runs only once. Later calls reuse the cached elements even if the where
			// clause or the file differs, until OnFinalize resets the field.
			if (m_oElementsToFilter == null)
			{
				m_oElementsToFilter = oGisFileToFilter.Search(sStrSQLWhere);
			}
			cElement oElement;
            for (int i = 0, iMax = m_oElementsToFilter.Count; i < iMax; i++)
            {
              oElement = m_oElementsToFilter [i];
	            // Null entries and elements whose State has bit 64 set are skipped.
	            if (oElement!=null && ((int)oElement.State & 64) == 0)
	            {
	                // Returns on the first element that satisfies the method, so one match is
	                // enough; an empty selection gives false.
	                if (oElementToCheck.CheckSpatial(oSfMethod, oElement))
	                    return true;
	            }
            }
			return false;
		}

		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			// A null or empty input array is rejected before any parameter is read.
			if (pGpcResults == null || pGpcResults.GetLength(0) <= 0)
			{
				throw new Exception(ResourceHelper.GetString("GisFiles.InvalidInput"));
			}
			string sNameCadFile = (string) GetParameter("StrNameCadFile").Value;
			int iOutputParamID = Convert.ToInt32(GetParameter("OutputParamID").Value);
			cGisFile oGisFileToFilter = null;
			if (iOutputParamID != -9999)
			{
				cGpcResult[] pGpcResultAux = GetResultFromOutputDataWorkingAsParameter(iOutputParamID);
				// The parameter node must have produced at least one result; only the first
				// result's GisFile is used.
				if (pGpcResultAux == null  || pGpcResultAux.GetLength(0) <= 0)
				{
					throw new Exception(ResourceHelper.GetString("Application.ErrorParam3"));
				}
				oGisFileToFilter = pGpcResultAux[0].GisFile;
			}
			else
			{
				// The CAD file is opened into a new cGisFile that takes its transformers from the
				// first input's file. Open errors are rethrown with the file name appended.
				cGisFile oGisFileInput = pGpcResults[0].GisFile;
				oGisFileToFilter = new cGisFile();
				oGisFileToFilter.AssignTransformers(oGisFileInput);
				try
				{
					oGisFileToFilter.Open(sNameCadFile, true, true);
				}
				catch (Exception ex)
				{
					throw new Exception(ResourceHelper.GetString("Application.ErrorParam2") + sNameCadFile + " " + ex.Message);
				}
			}
			object[] p_Parameters = new object[] {
				GetParameter("SfMethod").Value,
				GetParameter("StrNameCadFile").Value,
				GetParameter("StrSQLWhere").Value,
				oGisFileToFilter
			};
			return DoBruteProcess(pGpcResults, oEcfContext, oProgressDlg, p_Parameters);
		}

		public override void OnFinalize()
		{
			// Drops the cached selection so the next run searches again.
			m_oElementsToFilter = null;
			base.OnFinalize();
		}

		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] pIPropertyPage = new IPropertyPage[1];
			pIPropertyPage[0] = new cGpcSpatialFilterPage(this);
			return pIPropertyPage;
		}
	}
}
