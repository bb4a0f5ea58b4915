using System;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Splits each feature whose geometry has more than one part into one feature per clockwise
	/// ring, each followed by the counter-clockwise rings after it; single-part features pass
	/// through unchanged.
	/// </summary>
	public class cGPCMultiPartSeparator : IGpcProgram
	{
		public cGPCMultiPartSeparator() : base()
		{
		}

		// Returns a given descriptive text, such as "Loading..." or "Editing..."
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		// Returns the name of the category in which the program is to be assigned to.
		// This information is used when the program is registered.
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		// Returns the definition of the additional user parameters required.  These parameters are
		// then automatically exposed in the GPC "Set Additional Parameters" dialog box.
		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef TheParameters = new cFieldsDef();
			return TheParameters;
		}

		// This method is invoked when the user selects the program to execute.
		public override void InitializeParameters()
		{

		}

		// Method containing the source code.
		public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
		{
			OnFinalize();
			if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
				throw new Exception("GisFiles InvalidInput");
			try
			{
				if (progressDlg != null)
				{
					progressDlg.Message = GetTitle() + " ...";
					progressDlg.PercentDone = 0;
				}
				int nGisFileCount = pGisFiles.GetLength(0);
				cElement oElement = null;
				for (int iGisFile = 0; iGisFile < nGisFileCount; iGisFile++)
				{
					cGpcResult pGpcResult = pGisFiles[iGisFile];
					cGisFile pGisFile = pGpcResult.GisFile;
					cFeatureCursor pFeatureCursor = pGisFile.FeatureCursor;
					int nFeatureCount = pFeatureCursor.NumElements;
					cGpcOutputBuffer oOutputBuffer = OutputBuffer.CreateInstance(pGpcResult);
					if (progressDlg != null)
					{
						progressDlg.MainMessage = GetTitle() + System.Environment.NewLine + pGpcResult.OriginalSourceName;
					}
					for (int iFeature = 0; iFeature < nFeatureCount; iFeature++)
					{
						oElement = GetValidatedElement(pFeatureCursor, iFeature);
						if (oElement != null)
						{
							int nNumPars = oElement.Geometry.GetSafeNumParts();
							if (nNumPars > 1)
							{
								// Rings are normalized first so that the IsCCW test below tells
								// outer rings (clockwise) from holes (counter-clockwise).
								oElement.Geometry.FixCounterClockwiseRings();
								cElement oTmpElement = null;
								for (int iPart = 0; iPart < nNumPars; iPart++)
								{
									cPart pPart = oElement.Geometry[iPart];
									// A clockwise part starts a new output feature; the feature
									// built so far is emitted before it is replaced.
									if (!pPart.IsCCW())
									{
										if (oTmpElement != null)
										{
											oOutputBuffer.Add(oTmpElement);
										}
										// The copy keeps attributes and class name, but extent,
										// centroid and geometry are cleared so that only the parts
										// added here define the new shape.
										oTmpElement = new cElement(oElement, eAssignDataModes.None, eAssignDataModes.Clone);
										oTmpElement.pExtent = null;
										oTmpElement.pCentroid = null;
										oTmpElement.Geometry = new cParts();
										oTmpElement.Geometry.NumParts = 0;
										oTmpElement.Geometry.pIxParts = null;
										oTmpElement.Geometry.NumPoints = 0;
										oTmpElement.Geometry.pPoints = null;
										oTmpElement.Geometry.Add(pPart, true);
									}
									else if (oTmpElement != null)
									{
										oTmpElement.Geometry.Add(pPart, true);
									}
									// The last part flushes the pending feature; if no part was
									// clockwise, oTmpElement is still null here and null is what
									// gets added.
									if (iPart == oElement.Geometry.NumParts - 1)
									{
										oOutputBuffer.Add(oTmpElement);
									}
								}
							}
							else
							{
								oOutputBuffer.Add(oElement);
							}
						}
						if (progressDlg != null)
						{
							// Small inputs update on every feature; inputs of 400 or more update
							// only every 100th feature, e.g. 5000 features give 50 updates.
							if (nFeatureCount < 400 || iFeature % 100 == 0)
							{
								// The value reaches at most (n-1)*100/n, so 100 is only set in the
								// finally block.
								progressDlg.PercentDone = (int)(iFeature * 100.0d / nFeatureCount);
								progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone.ToString() + " %  (" + iFeature + " ... " + nFeatureCount + ")";
							}
						}
					}
					if (progressDlg != null)
						progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"), pGisFile.Recordset.GetTableName(), nFeatureCount);
				}
			}
			catch (Exception ex)
			{
				if (progressDlg != null)
					progressDlg.Message = ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + ex.Message;
				throw;
			}
			finally
			{
				if (progressDlg != null)
					progressDlg.PercentDone = 100;
			}
			return OutputBuffer.Dispatch();
		}

		// Returns a collection of property pages that are involved in some additional kind
		// of transaction
		public override IPropertyPage[] GetPropertyPages()
		{
			return new IPropertyPage[0];
		}

		/// <summary>
		/// Computes twice the signed area with the shoelace formula over the ring, leaving out the
		/// repeated closing point.
		/// </summary>
		private bool IsCCW(cPart oPart)
		{
			int nCoords = oPart.NumPoints;
			double fSum = 0;
			int iLastPointIndex = oPart.StartIndex + oPart.NumPoints - 2; // -2 ignore last duplicate Closed point
			fSum = oPart.pElmPoints[iLastPointIndex].x * oPart.pElmPoints[oPart.StartIndex].y - (oPart.pElmPoints[oPart.StartIndex].x * oPart.pElmPoints[iLastPointIndex].y);
			for (int i = oPart.StartIndex; i < iLastPointIndex - 1; i++)
				fSum += oPart.pElmPoints[i].x * oPart.pElmPoints[i + 1].y - (oPart.pElmPoints[i + 1].x * oPart.pElmPoints[i].y);
			// A negative sum means counter-clockwise here; zero area counts as clockwise.
			return !(fSum >= 0);
		}
	}
}
