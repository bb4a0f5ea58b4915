/*
 * Geometry processing program that reorders the elements of each input GIS file by polygon area
 * and emits them in that order through an output buffer. Its one parameter, InverseOrder, is
 * declared in GetParametersDef, set to 0 by InitializeParameters and edited through the single
 * property page. DoProcess handles each input result in turn. It loads every element once to
 * record its index and area, sorts those records with one of two area comparers, then loads the
 * elements again in sorted order into the buffer, reporting progress when a dialog is given. The
 * buffered results are returned by OutputBuffer.Dispatch once all inputs are done.
 */
using System;
using System.Collections;
using System.Drawing;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Description résumée de cGpcSorter.
	/// </summary>
	public class cGpcSorter : IGpcProgram
	{
        /// <summary>
        /// ResourceHelper's own static constructor has already scanned for a prefix by the time
        /// this call runs, so this explicit prefix is only used when that scan found none.
        /// </summary>
        static cGpcSorter()
        {
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
        }

        public cGpcSorter()
        {
		}

		
		#region Overrided
		public override string GetTitle()
		{
            return ResourceHelper.GetString("Application.Description");
		}

		public override string GetCategoryName()
		{
            return ResourceHelper.GetString("Application.Category");
		}

		/// <summary>
		/// Get the definition of the parameters
		/// </summary>
		public override cFieldsDef GetParametersDef()
		{
            cFieldsDef oFieldDefs = new cFieldsDef();

            // Declares the lone InverseOrder flag as a Boolean property; the page stores it as 0
            // or 1.
            oFieldDefs.Add(new cFieldDef("InverseOrder", ePropertyTypes.Boolean, 11, 0));

			return oFieldDefs;
		}

		/// <summary>
		/// Initialize parameters
		/// </summary>
		public override void InitializeParameters()
		{
			// 0 selects the default order, largest area first.
			GetParameter("InverseOrder").Value = 0;
		}

		/// <summary>
		/// Main Algorithm of program
		/// </summary>
		/// <returns>new dataset view</returns>
		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, LORVETEC.Catalog.GeoModel.cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			cGpcResult			oGpcResult;
			cGpcOutputBuffer	oOutputBuffer;
			cElement			oElement;
			cFeatureCursor		oFeatCurs;
			int					iElemP;
			int					iELEM;
			int					iTELEM;
			
			// Called before the input check, so it runs even when the method then throws.
			OnFinalize();

            if (pGpcResults == null || pGpcResults.GetLength(0) <= 0)
            {
                throw new Exception(ResourceHelper.GetString("GisFiles.InvalidInput"));
            }

            // Any nonzero stored value counts as set.
            bool bInverseOrder = (((int)(GetParameter("InverseOrder").Value) == 0) ? false : true);

            try
			{
                int iConf, iConfCount = pGpcResults.GetLength(0);

                if (oProgressDlg != null)
                {
                    oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking");
                    oProgressDlg.PercentDone = 0;
                }

                for (iConf = 0; iConf < iConfCount; iConf++)
                {
                    oGpcResult = pGpcResults[iConf];

                    oFeatCurs = oGpcResult.GisFile.FeatureCursor;
                    iELEM = oFeatCurs.NumElements;							
                    // Each input gets its own output instance from OutputBuffer, created from that
                    // input and its element count.
                    oOutputBuffer = (cGpcOutputBuffer)OutputBuffer.CreateInstance(oGpcResult, iELEM);

                    ArrayList arrayElementArea = new ArrayList(iELEM);

                    if (oProgressDlg != null)
                    {
                        oProgressDlg.MainMessage = ResourceHelper.GetString("GisFiles.PromptWorking") + System.Environment.NewLine + oGpcResult.GisFile.Recordset.GetTableName();
                    }

                    // Indices run from 0 to iELEM-1, so each record keeps its cursor index after
                    // sorting. Progress refreshes at indices 0, 1000, 2000 and so on; for example,
                    // index 2000 of 8000 shows 25 %.
                    for (iElemP = 0; iElemP < iELEM; iElemP++)
                    {
                        arrayElementArea.Add(GetElementArea(oGpcResult.GisFile, iElemP));
                        if (oProgressDlg != null && (iElemP % 1000) == 0)
                        {
                            oProgressDlg.PercentDone = (int)(iElemP * 100.0 / iELEM);
                            oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking") + " " + oProgressDlg.PercentDone.ToString() + " %";
                        }
                    }
                    // Forces a collection between the area pass and the sort.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();

                    if (oProgressDlg != null)
                    {
                        oProgressDlg.MainMessage = ResourceHelper.GetString("GisFiles.PromptWorking") + System.Environment.NewLine + oGpcResult.GisFile.Recordset.GetTableName();
                    }
                    _cElementArea[] arrayResult = (_cElementArea[])arrayElementArea.ToArray(typeof(_cElementArea));
                    // When InverseOrder is set, the ascending comparer is used, so the smallest
                    // area comes first; otherwise the descending comparer puts the largest area
                    // first. Array.Sort is not stable, so elements of equal area, such as all
                    // non-polygons at 0, may come out in any index order.
                    if (bInverseOrder)
                    {
                        Array.Sort(arrayResult, new _cComparerByAreaNMR());
                    }
                    else
                    {
                        Array.Sort(arrayResult, new _cComparerByAreaINV());
                    }

                    if (oProgressDlg != null)
                    {
                        oProgressDlg.MainMessage = ResourceHelper.GetString("GisFiles.PromptSaving") + System.Environment.NewLine + oGpcResult.GisFile.Recordset.GetTableName();
                    }

                    // Elements are reloaded by their stored index. When GetValidatedElement
                    // returns null, that element is left out of the output and the progress update
                    // for that index is skipped as well.
                    for (iElemP = 0, iTELEM = oFeatCurs.NumElements; iElemP < iTELEM; iElemP++)
                    {						
                        oElement = GetValidatedElement(oFeatCurs, arrayResult[iElemP].Index);
                        if (oElement != null)
                        {							
                            oOutputBuffer.Add(oElement);

                            if (oProgressDlg != null && (iElemP % 1000) == 0)
                            {
                                oProgressDlg.PercentDone = (int)(iElemP * 100.0 / iTELEM);
                                oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptSaving") + " " + oProgressDlg.PercentDone.ToString() + " %";
                            }
                        }
                    }

                    if (oProgressDlg != null)
                    {
                        // PromptFinished is a format string that takes the table name and the
                        // element count.
                        oProgressDlg.Message = oProgressDlg.Message + System.Environment.NewLine + String.Format(ResourceHelper.GetString("GisFiles.PromptFinished"), oGpcResult.GisFile.Recordset.GetTableName(), iTELEM);
                    }

                    // free memory!
                    arrayElementArea.Clear();
                    // Forces a collection again after each input, once its area list has been
                    // cleared.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
			}
			finally
			{
                // Runs even when processing throws, so the dialog always ends at 100 % with the
                // finished message; the exception still propagates, and Dispatch is then not
                // reached.
                if (oProgressDlg != null)
                {
                    oProgressDlg.Message = ResourceHelper.GetString("Application.PromptFinished");
                    oProgressDlg.PercentDone = 100;
                    oProgressDlg = null;
                }
			}

			// here we dispatch results
			return (cGpcResult[])OutputBuffer.Dispatch();
		}

		/// <summary>
		/// Get the property pages
		/// </summary>
		public override IPropertyPage[] GetPropertyPages()
		{
			// A single page, bound to this instance so that it reads and writes this instance's
			// InverseOrder parameter.
			IPropertyPage[] arrayPages = new IPropertyPage[1];
			arrayPages[0] = new cGpcSorterPage(this);

			return arrayPages;
		}
		#endregion

		#region Class to sort
		/// <summary>
		/// Ascending by area: returns -1 when the first area is smaller, and 0 only on exact
		/// equality.
		/// </summary>
		private class _cComparerByAreaNMR : IComparer 
		{
			public int Compare(Object oElemArea_1, Object oElemArea_2)
			{
				_cElementArea oContour1 =	(_cElementArea)oElemArea_1;
				_cElementArea oContour2 =	(_cElementArea)oElemArea_2;
									
				if (oContour1.Area == oContour2.Area)
				{
					return 0;
				}
				else if (oContour1.Area < oContour2.Area)
				{
					return -1;
				}

				return 1;
			}
		}

		/// <summary>
		/// Descending by area: the larger area sorts first.
		/// </summary>
		private class _cComparerByAreaINV : IComparer 
		{
			public int Compare(Object oElemArea_1, Object oElemArea_2)
			{
				_cElementArea	oContour1 =	(_cElementArea)oElemArea_1;
				_cElementArea	oContour2 =	(_cElementArea)oElemArea_2;
									
				if (oContour1.Area == oContour2.Area)
				{
					return 0;
				}
				else if (oContour1.Area > oContour2.Area)
				{
					return -1;
				}
	
				return 1;
			}
		}

		/// <summary>
		/// Pairs a cursor index with its area so that the sorted order can be mapped back to
		/// elements.
		/// </summary>
		private class _cElementArea
		{
			public _cElementArea(int index, double dArea)
			{
				Index = index;
				Area = dArea;
			}

			public int Index;
			public Double Area;
		}

		#endregion

		#region static functions

		/// <summary>
		/// Returns an entry of area 0 when the element cannot be loaded, so every index keeps a
		/// slot.
		/// </summary>
		private static _cElementArea		GetElementArea(cGisFile oGisFile, int index)
		{
			// Non-polygon elements also get area 0, so they group with unloadable ones at the end
			// of the default order and at the start of the inverse one. A loaded element is
			// disposed as soon as its area has been read.
			cElement			oElement = new cElement();
			
			if (oGisFile.LoadElement (oElement, index, false))
			{
				_cElementArea oElementArea = new _cElementArea(index, (oElement.Type == eGeometryTypes.Polygon) ? oElement.GetArea() : 0.0);
				oElement.Dispose();
				return oElementArea;
			}
			return new _cElementArea(index, 0.0);
		}

		#endregion
	}
}
