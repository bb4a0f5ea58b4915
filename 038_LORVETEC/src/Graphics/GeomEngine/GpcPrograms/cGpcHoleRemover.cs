/*
 * Splits every multi-part element of each input file into one element per part, treating
 * counter-clockwise parts as holes. With RemoveAllHoles on, those parts are dropped; with it off,
 * each is kept as its own element with its winding reversed, unless EliminateDuplicates finds an
 * identical ring in the same file through FindDuplicate and IsSamePart. Elements with one part
 * pass through unchanged. DoProcess fills an output buffer per input and calls Dispatch only after
 * the loop ends without an exception.
 */
using System;
using LORVETEC.Utils;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	//===================================================================================
	public class cGpcHoleRemover : IGpcProgram
	{
		//-------------------------------------------------------------------
		//  constructors
		//
		public cGpcHoleRemover()
		{
		}

		//-------------------------------------------------------------------
		public override String GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		//-------------------------------------------------------------------
		public override String GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		//-------------------------------------------------------------------
		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef oFieldsDef = new cFieldsDef();
			// These two names must match the strings used in InitializeParameters and in the two
			// properties below, which read the values by name.
			oFieldsDef.Add(new cFieldDef("RemoveAllHoles", ePropertyTypes.Boolean));
			oFieldsDef.Add(new cFieldDef("EliminateDuplicates", ePropertyTypes.Boolean));
			return oFieldsDef;
		}

		//-------------------------------------------------------------------
		public override void InitializeParameters()
		{
			// By default holes are removed and the duplicate search, which runs a spatial search
			// for each kept hole, is off.
			GetParameter("RemoveAllHoles").Value = true;
			GetParameter("EliminateDuplicates").Value = false;
		}

		//-------------------------------------------------------------------
		public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
		{
			OnFinalize();
			// Null or empty input is rejected before any progress is shown.
			if (pGisFiles == null || pGisFiles.GetLength(0) <= 0) throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
			// Both parameters are read once here, so changes made during the run don't affect it.
			bool bRemoveAllHoles = RemoveAllHoles;
			bool bEliminateDuplicates = EliminateDuplicates;

            try
            {

                int nGisFiles = pGisFiles.GetLength(0);
                int i = 0, nRecord = 0, nRecords = 0;
                cGpcResult oResult = null;
                cGisFile oGisFile = null;
                cElement oElement = null;
                cFeatureCursor oFCursor = null;
                cGpcOutputBuffer oBuffer = null;

                if (progressDlg != null)
                {
                    progressDlg.Message = this.GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }
                
                //.........................................................
                for (i = 0; i < nGisFiles; i++)
                {
                    oResult = pGisFiles[i];
                    oGisFile = oResult.GisFile;
                    oFCursor = oGisFile.FeatureCursor;
                    nRecords = oFCursor.NumElements;

                    oBuffer = this.OutputBuffer.CreateInstance(oResult);

                    if (progressDlg != null)
                    {
                        progressDlg.MainMessage = GetTitle() + System.Environment.NewLine + oResult.OriginalSourceName;
                    }

                    //...............................................................
                    for (nRecord = 0; nRecord < nRecords; nRecord++)
                    {
                        // A null element is skipped but still counts toward progress.
                        oElement = GetValidatedElement(oFCursor, nRecord);
                        if (oElement != null)
                        {
                            int nParts = oElement.Geometry.GetSafeNumParts();
                            // Only elements with two or more parts are split; an element whose
                            // single part is counter-clockwise takes the else branch and is kept
                            // as it is, even with RemoveAllHoles on.
                            if (nParts > 1)
                            {
                                for (int nPart = 0; nPart < nParts; nPart++)
                                {
                                    cPart oPart = oElement.Geometry[nPart];
                                    // Each part gets a clone of the element with its geometry
                                    // cleared, so a dropped hole leaves Geometry null and the
                                    // check below skips adding it.
                                    cElement oNewElement = new cElement(oElement, eAssignDataModes.Clone, eAssignDataModes.Clone);
                                    oNewElement.Geometry = null;
                                    if (oPart.IsCCW())
                                    {
                                        // outer hole
                                        bool bKeepHole = !bRemoveAllHoles;
                                        if (bKeepHole)
                                        {
                                            oNewElement.Geometry = new cParts();
                                            oNewElement.Geometry.Add(oPart, true);
                                            if (bEliminateDuplicates)
                                            {
                                                // Candidates are elements of the same input file
                                                // that overlap the new one; the search runs while
                                                // the hole is still counter-clockwise, before the
                                                // swap below, and IsSamePart accepts either winding.
                                                cElements oCandidates = oGisFile.Search(oNewElement, eSearchingModes.Overlaps, "");
                                                if (FindDuplicate(oNewElement, oCandidates) > -1)
                                                {
                                                    bKeepHole = false;
                                                }
                                            }
                                        }

                                        if (bKeepHole)
                                        {
                                            // Reversing the counter-clockwise ring makes it wind
                                            // like the non-hole parts added in the else branch.
                                            oNewElement.Geometry[0].SwapPoints(); // change polygon orientation
                                        }
                                        else
                                        {
                                            oNewElement.Geometry = null;
                                        }
                                    }
                                    else
                                    {
                                        // main polygon or inner hole
                                        oNewElement.Geometry = new cParts();
                                        // Parts that are not counter-clockwise are always kept,
                                        // with their winding unchanged.
                                        oNewElement.Geometry.Add(oPart, true);
                                    }

                                    if (oNewElement.Geometry != null)
                                    {
                                        // add the part as a new element
                                        oBuffer.Add(oNewElement);
                                    }
                                }

                            }
                            else
                            {
                                // The original element itself is added, not a clone.
                                oBuffer.Add(oElement);
                            }
                        }

                        if (progressDlg != null)
                        {
                            // With fewer than 400 records progress updates on every record,
                            // otherwise on every 100th: for 1000 records, record 300 shows 30% and
                            // record 250 shows nothing. The last record shows 99% at most (999 of
                            // 1000 gives 99.9, cut to 99), and the finally block sets 100.
                            if (nRecords < 400 || (nRecord % 100) == 0)
                            {
                                progressDlg.PercentDone = (int)((nRecord * 100.0) / nRecords);
                                progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone + " %  ("  + nRecord + " ... " + nRecords + ")";
                            }
                        }
                    } // for nRecord

                    if (progressDlg != null)
                    {
                        // The finish message is formatted with the source table name and the
                        // record count.
                        progressDlg.Message = String.Format(ResourceHelper.GetString("Application.PromptFinished"), oGisFile.Recordset.GetTableName(), nRecords);
                    }
                } //End for i

            }
            catch (Exception err)
            {
                // Errors are shown in the dialog, then passed on to the caller.
                if (progressDlg != null)
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + err.Message;
                // This rethrows the same exception with its stack trace, and the finally block
                // still runs before it leaves.
                throw;
            }
            finally
            {
                if (progressDlg != null)
                    progressDlg.PercentDone = 100;
            }

			// Dispatched after the finally, only when no error was thrown.
			return this.OutputBuffer.Dispatch();
		}

		//-------------------------------------------------------------------
		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage [] notepages = new IPropertyPage[1];
			notepages[0] = new cGpcHoleRemoverPP(this);
			return notepages;
		}

		//-------------------------------------------------------------------
		internal bool RemoveAllHoles
		{
			get { return (bool)GetParameter("RemoveAllHoles").Value; }
			set { GetParameter("RemoveAllHoles").Value = value; }
		}

		//-------------------------------------------------------------------
		internal bool EliminateDuplicates
		{
			get { return (bool)GetParameter("EliminateDuplicates").Value; }
			set { GetParameter("EliminateDuplicates").Value = value; }
		}

		//-------------------------------------------------------------------
		private int FindDuplicate(cElement oElement, cElements oCandidates)
		{
			// Returns the index of the first candidate that matches, or -1.
			for (int i = 0; i < oCandidates.Count; i++)
			{
				cElement oCandidate = oCandidates[i];
				int nParts = oElement.Geometry.GetSafeNumParts();
				// Whole-element checks come first: a different id, the same part count, the same
				// total point count and exactly equal area; only then are the parts compared one
				// by one, in the same order.
				if (oElement.id != oCandidate.id &&
					oCandidate.Geometry.GetSafeNumParts() == nParts &&
					oElement.Geometry.NumPoints == oCandidate.Geometry.NumPoints &&
					oElement.GetArea() == oCandidate.GetArea()
					)
				{
					// The first mismatching part ends this candidate; reaching the last part with
					// every part matching returns i, so with one part a match at part 0 returns at
					// once. With zero parts this loop never runs and the candidate can't match.
					for (int nPart = 0; nPart < nParts; nPart++)
					{
						cPart oPart1 = oElement.Geometry[nPart];
						cPart oPart2 = oCandidate.Geometry[nPart];
						if (IsSamePart(oPart1, oPart2) == false)
						{
							break;
						}
						else if (nPart == nParts - 1)
						{
							return i;
						}
					}
				}
			}
			return -1;
		}

		//-------------------------------------------------------------------
		private bool IsSamePart(cPart oPart1, cPart oPart2)
		{
			// Compara el contenido de dos contornos, solo comparando 
			// su secuencia de vertices, no el anillo (area)

			// Duplicar para excluir el ultimo punto repetido si lo hay
			if (oPart1.IsClosed())
				oPart1 = new cPart(oPart1.pElmPoints, oPart1.StartIndex, oPart1.NumPoints - 1);
			if (oPart2.IsClosed())
				oPart2 = new cPart(oPart2.pElmPoints, oPart2.StartIndex, oPart2.NumPoints - 1);

			// Counts are compared after the closing vertex is trimmed, so a closed ring and an
			// open ring with the same vertices can still match.
			if (oPart1.NumPoints != oPart2.NumPoints) return false;

			int iFirst = -1;
			int iStep = 1;

			// Finds where part 1's first vertex first appears in part 2; only that one alignment
			// is tried.
			for (int iPoint = 0; iPoint < oPart1.NumPoints; iPoint++)
			{
				if (oPart1.pElmPoints[oPart1.StartIndex] == oPart2.pElmPoints[oPart2.StartIndex + iPoint])
				{
					iFirst = iPoint;
					break;
				}
			}
			if (iFirst == -1)
				return false;

			bool IsCCW_Part1 = oPart1.IsCCW();
			bool IsCCW_Part2 = oPart2.IsCCW();
			bool bSameCCW = IsCCW_Part1 == IsCCW_Part2;
			// Rings of opposite winding are walked backwards through part 2, so a reversed copy of
			// a ring still matches.
			iStep = bSameCCW ? 1 : -1;

			for (int iPoint2 = 0; iPoint2 < oPart1.NumPoints; iPoint2++)
			{
				int iPoint1 = oPart1.StartIndex + iPoint2;
				// Adding NumPoints keeps the index non-negative before the modulo: with 4 points,
				// iFirst 2 and step -1, iPoint2 0..3 gives 2, 1, 0, 3; with step 1 it gives 2, 3,
				// 0, 1.
				int iiPoint = oPart2.StartIndex + (iFirst + iPoint2 * iStep + oPart2.NumPoints) % oPart2.NumPoints;
				tPoint3D oPoint1 = oPart1.pElmPoints[iPoint1];
				tPoint3D oPoint2 = oPart2.pElmPoints[iiPoint];

				if (oPoint1 != oPoint2)
				{
					return false;
				}
			} // for iPoint

			return true;
		}
	}
	//===================================================================================
}
