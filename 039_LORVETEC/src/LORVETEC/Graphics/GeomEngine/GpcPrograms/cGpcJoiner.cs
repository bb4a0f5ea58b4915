/*
 * Merges several cGpcResult inputs into fewer outputs. GetGroups splits the inputs according to
 * the JoinCriterion parameter, then applies JoinFlags and an optional FeatureName override.
 * DoProcess checks that every group's table definitions match before any group is joined. Join
 * then copies the validated elements of each input into one output buffer per group. The buffered
 * results are returned by OutputBuffer.Dispatch.
 */
using System;
using System.Collections;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms {

	/// <summary>
	/// Description résumée de cGpcJoiner.
	/// </summary>
	public class cGpcJoiner : IGpcProgram {

		internal enum eJoinCriterion
		{
			All = 0,
            ByFeatureName,
            ByPath

		};

        /// <summary>
        /// Values combine bitwise. UsePathAsFeatureName is read only under ByPath, while
        /// ClearResultPath is applied to every group after grouping.
        /// </summary>
        [Flags()]
        internal enum eJoinFlags
        {
            None = 0,
            UsePathAsFeatureName = 0x1,
            ClearResultPath = 0x2
        };

        /// <summary>
        /// One batch of inputs that is joined into a single output, carrying the output path and
        /// feature name that output will get.
        /// </summary>
        private class cJoinerGroup
        {
			public cGpcResult[]	m_pGpcResults;
            public string m_outputPath = "";
            public string m_featureName = "";

			public cJoinerGroup(ArrayList lGpcResults) : this(  (cGpcResult[])lGpcResults.ToArray(typeof(cGpcResult))  ) {}
            /// <summary>
            /// Reads element 0, so the array must not be empty; groups built in GetGroups always
            /// have at least one member.
            /// </summary>
            public cJoinerGroup(cGpcResult[] pGpcResults) : this( pGpcResults, pGpcResults[0].OutputPath, pGpcResults[0].OutputFeature ) { }
            public cJoinerGroup(ArrayList lGpcResults, string outputPath, string featureName) : this(  (cGpcResult[])lGpcResults.ToArray(typeof(cGpcResult)), outputPath, featureName  ) {}
            public cJoinerGroup(cGpcResult[] pGpcResults, string outputPath, string featureName) 
			{

				m_pGpcResults = pGpcResults;
                m_outputPath = outputPath;
                m_featureName = featureName;
			}
        };


		static cGpcJoiner()
		{
			// InitResourceHelper keeps an existing manager, so this prefix only takes effect if no
			// earlier call created one.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}

		public	cGpcJoiner()
		{
		}

		~cGpcJoiner()
		{
			OnFinalize();
		}

        bool TableDefAreEquivalents(cFieldsDef oTableDef_1, cFieldsDef[] pTableDefs)
		{
			// Returns true only if the first definition is equivalent to every entry, itself
			// included; a null array gives false.
			if (pTableDefs != null)
			{
				foreach(cFieldsDef oFieldsDef in pTableDefs)
					if (!oTableDef_1.Equivalents(oFieldsDef, false))
						return false;
				
				return true;
			}
			else
				return false;
		}
	
        public override string GetTitle() 
        {
            return ResourceHelper.GetString("Application.Description");
        }	
        
        public override string GetCategoryName() 
        {
            return ResourceHelper.GetString("Application.Category");
        }
        	
		public override cFieldsDef GetParametersDef()
        {
            cFieldsDef defs = new cFieldsDef();

            defs.Add( new cFieldDef("JoinCriterion", ePropertyTypes.Integer) );
            defs.Add( new cFieldDef("JoinFlags", ePropertyTypes.Integer) );
            defs.Add( new cFieldDef("FeatureName", ePropertyTypes.String) );

		    return defs;
        }

        public override void InitializeParameters()
        {
            // Defaults: one group, no flags, and no feature-name override.
            GetParameter("JoinCriterion").Value = eJoinCriterion.All;
            GetParameter("JoinFlags").Value = eJoinFlags.None;
            GetParameter("FeatureName").Value = null;
        }

        public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			OnFinalize();

			// A null or empty input throws before any parameter is read.
			if (pGpcResults == null || pGpcResults.GetLength(0) <= 0)
				throw new Exception(ResourceHelper.GetString("GisFiles.InvalidInput"));

            eJoinCriterion eCriterion	= (eJoinCriterion)GetParameter("JoinCriterion").Value;
            eJoinFlags eFlags           = (eJoinFlags)GetParameter("JoinFlags").Value;
            string sFeatureName         = (string)GetParameter("FeatureName").Value;


			try 
			{
				int i;
				int n = pGpcResults.GetLength(0);

				if (oProgressDlg != null)
				{
					oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking");
					oProgressDlg.PercentDone = 0;
				}

				//----- get groups
				ArrayList lGroups = GetGroups(pGpcResults, eCriterion, eFlags, sFeatureName);

				//----- foreach group, check if all table def are valid
				foreach(cJoinerGroup oGp in lGroups)
				{
					cGpcResult[]	pIResults = oGp.m_pGpcResults;

					cFieldsDef[]	pTableDefs = new cFieldsDef[pIResults.Length];

					for (i = 0; i < pIResults.Length; i++)
						pTableDefs[i] = pIResults[i].GisFile.Recordset.GetTableDef();
					
					// Every definition is checked against all the others in its group, so one
					// mismatch in any group aborts before anything is joined.
					for (i = 0; i < pIResults.Length; i++)
						if (!TableDefAreEquivalents(pTableDefs[i], pTableDefs))
							throw new Exception(ResourceHelper.GetString("GisFiles.InvalidTableDef"));
				}

				//----- join each group
				for (i = 0; i < lGroups.Count; i++)
				{
					cJoinerGroup	oGp = (cJoinerGroup)lGroups[i];

					//----- update UI
					if (oProgressDlg != null)
						oProgressDlg.MainMessage = 
							ResourceHelper.GetString("Application.Title") + System.Environment.NewLine + 
							ResourceHelper.GetString("GisFiles.Group") +
							" (" + i + "/" + lGroups.Count + ")";

					//----- do join
					Join(oGp, oEcfContext, oProgressDlg);
				}
			}
			finally
			{
				if (oProgressDlg != null)
				{
					oProgressDlg.Message = ResourceHelper.GetString("Application.PromptFinished");
					oProgressDlg.PercentDone = 100;
					
					oProgressDlg = null;
				}
			}

			return OutputBuffer.Dispatch(); // must be the last instruction...
		}
	
        public override void OnFinalize()
        {
        }

        void Join(cJoinerGroup oGroup, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			OnFinalize();

			try 
			{
				cGpcResult[]	pIResults = oGroup.m_pGpcResults;
				
				//----- get sum of element to treat and table def
				int				i, n = pIResults.GetLength(0);

				// Sum of record counts over the group's inputs; it sizes the output buffer and is
				// the denominator of the percentage.
				int				iMaxProgress = 0;
				int				iProgress = 0;

				for (i = 0; i < n; i++)
					iMaxProgress += pIResults[i].GisFile.Recordset.GetRecordCount();

				// Taking the table definition from the first input is valid because DoProcess
				// already checked that all inputs in the group are equivalent.
				cFieldsDef		oTableDef = pIResults[0].GisFile.GetTableDef();

				cGisFile		pGisFile = new cGisFile(new cElements(), false, oTableDef, false);

				// The output reuses the first input's UserData and the group's path and feature
				// name.
				cGpcResult		oGpcResult = new cGpcResult(pGisFile, oGroup.m_outputPath, oGroup.m_featureName, (object[])pIResults[0].UserData);

				cGpcOutputBuffer oOutputBuffer = OutputBuffer.CreateInstance(oGpcResult, iMaxProgress);

				cElement	oElement;

				//----- add all gis files into final result
				for (i = 0; i < n; i++)
				{
					cGpcResult	pIResult = pIResults[i];

					cFeatureCursor oCursor = pIResult.GisFile.FeatureCursor;

					int iElement = 0;
					int nElements = oCursor.NumElements;

					while(iElement < nElements)
					{
						// A null result means the element is skipped; iProgress still advances, so
						// the count can still reach iMaxProgress.
						oElement = GetValidatedElement(oCursor, iElement);

						if (oElement != null)
						{
							oOutputBuffer.Add(oElement);

							// Small jobs (under 400 records) update on every added element; larger
							// ones update only when iProgress is a multiple of 1000. Memory is
							// also forced to collect at those multiples.
							if (oProgressDlg != null && (iMaxProgress < 400 || iProgress % 1000 == 0))
							{
								// For example, iProgress 1000 with iMaxProgress 5000 gives 20.
								oProgressDlg.PercentDone = (int)((iProgress * 100.0) / iMaxProgress);
								oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking") + " " + oProgressDlg.PercentDone.ToString() + " %";

								if (iProgress % 1000 == 0)
								{
									GC.Collect();
									GC.WaitForPendingFinalizers();
								}
							}
						}

						iElement++;
						iProgress++;
					}
				}
			}
			finally 
			{
				if (oProgressDlg != null)
				{
					oProgressDlg.Message = ResourceHelper.GetString("Application.PromptFinished");
					oProgressDlg.PercentDone = 100;
				}
			}
		}

		ArrayList GetGroups(cGpcResult[] pGpcResults, eJoinCriterion criterion, eJoinFlags dwFlags, string sFeatureName)
		{
			ArrayList lGroups = new ArrayList();

			if (criterion == eJoinCriterion.All) 
			{
				// All inputs form one group that takes its path and feature from the first input.
				lGroups.Add(  new cJoinerGroup( pGpcResults )  );
			}

			else if (criterion == eJoinCriterion.ByFeatureName) 
			{
				//----- group by features
				Hashtable table = new Hashtable();

				foreach(cGpcResult oResult in pGpcResults)
				{
					string			sFeature = oResult.OutputFeature;
					// Inputs sharing an OutputFeature go into one list; Hashtable does not keep
					// insertion order, so the group order can differ from the input order.
					ArrayList		l = (ArrayList)table[sFeature];

					if (l == null) 
					{
						l = new ArrayList();
						table[sFeature] = l;
					}
				
					l.Add(oResult);
				}

				//----- foreach group
				foreach(ArrayList l in table.Values)
					lGroups.Add(  new cJoinerGroup( l )  );
			}

			else if (criterion == eJoinCriterion.ByPath)
			{
				Hashtable table = new Hashtable();

				foreach(cGpcResult oResult in pGpcResults)
				{
					string			sPath = oResult.OutputPath;
					ArrayList		oList = (ArrayList)table[sPath];

					if (oList == null) 
					{
						oList = new ArrayList();
						table[sPath] = oList;
					}
				
					oList.Add(oResult);
				}

				//----- foreach group
				foreach(ArrayList oList in table.Values)
				{
					// Each group takes its path and default feature from its first member.
					cGpcResult	oFirstResult = (cGpcResult)oList[0];

					string		sFeature = oFirstResult.OutputFeature;
					string		sPath = oFirstResult.OutputPath;

					if ( ( dwFlags & eJoinFlags.UsePathAsFeatureName ) != 0 )
					{
                        // The feature name becomes the group's path. If that path is empty and the
                        // source passes IsKindOfSourceFile, the name of the folder holding the
                        // source is used instead; for example, a source inside a folder "roads"
                        // gives "roads".
                        sFeature = ((cGpcResult)oList[0]).OutputPath;

                        if ( sFeature == "" && IGisRecordset.IsKindOfSourceFile(oFirstResult.GisFile.SourceName) )
                        {
                            string gpcXmlDir = System.IO.Path.GetDirectoryName(oFirstResult.GisFile.SourceName);
                            sFeature = System.IO.Path.GetFileName(gpcXmlDir);
                        }
					}

					lGroups.Add(  new cJoinerGroup( oList, sPath, sFeature )  );
				}
			}

			// These overrides run last and reach every group. A non-empty FeatureName replaces any
			// name chosen above, including one from UsePathAsFeatureName.
			foreach(cJoinerGroup oGp in lGroups)
			{
				if ( ( dwFlags & eJoinFlags.ClearResultPath ) != 0 )
					oGp.m_outputPath = "";

				if (sFeatureName != null && sFeatureName != "")
					oGp.m_featureName = sFeatureName;
			}

			return lGroups;
		}

		public override IPropertyPage[] GetPropertyPages()
        {
			// The joiner exposes a single property page bound to this instance.
			IPropertyPage[]	pPP = new IPropertyPage[1];

			pPP[0] = new GpcJoinerPropertyPage(this);

			return pPP;
        }

	}

}
