/*
 * Builds a triangulated mesh from each input result and queues the output for dispatch. For each
 * result, the features are converted to elements and passed to cMesh.CreateMesh with an argument
 * string assembled from the parameters. The mesh is saved to the output file, and then either its
 * elements or a single extent element go into an output buffer. GetParametersDef declares the
 * parameters, InitializeParameters sets their defaults, and DoProcess reads them as integers.
 * Progress from cMesh reaches the dialog through a static event handler that DoProcess subscribes
 * during the loop and removes in its finally block.
 */
using System;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public class cGpcTinMaker : IGpcProgram
	{
		/// <summary>
		/// Runs before the class is first used, so the ResourceHelper.GetString lookups below find
		/// their namespace registered.
		/// </summary>
		static cGpcTinMaker()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}

		/// <summary>
		/// Shared between DoProcess and OnPercentDone. It is set before each mesh build and cleared
		/// in the finally block, and while it is null the handler reports nothing.
		/// </summary>
		private cGpcProgressDlg m_oProgressDlg = null;

		private void OnPercentDone(int iItemDone, int iItemCount)
		{
			if (m_oProgressDlg != null)
			{
				// Throttles updates: above 100 items, only multiples of 5000 report. For 12000
				// items that is 0, 5000 and 10000, while 100 or fewer items report on every call.
				if (iItemCount > 100 && iItemDone%5000 != 0)
					return;
				// Truncates rather than rounds, so 5000 of 12000 gives 41.67, shown as 41.
				int iValue = (int)(iItemDone * 100.0 / iItemCount);
				m_oProgressDlg.PercentDone = iValue;
				m_oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking") + " " + iValue.ToString() + " %";
			}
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
			cFieldsDef oProperties = new cFieldsDef();
			// The boolean flags are stored as integers, and DoProcess treats any nonzero value as
			// true.
			oProperties.Add(new cFieldDef("OutputFileName", ePropertyTypes.String, 255, 0));
			oProperties.Add(new cFieldDef("IgnoreSeqOutput", ePropertyTypes.Boolean, 11, 0));
			oProperties.Add(new cFieldDef("DeleteCHull", ePropertyTypes.Boolean, 11, 0));
			oProperties.Add(new cFieldDef("ForceCDT", ePropertyTypes.Boolean, 11, 0));
			oProperties.Add(new cFieldDef("ForceCCDT", ePropertyTypes.Boolean, 11, 0));
			return oProperties;
		}

		public override void InitializeParameters()
		{
			string[] oSourceNames = this.ContextSourceNames;
			String sBaseName = (oSourceNames != null && oSourceNames.GetLength(0) > 0)
				? System.IO.Path.GetFileNameWithoutExtension(oSourceNames[0]) 
				: ResourceHelper.GetString("GisFiles.OutputTitle");
			
			// The default output sits beside the executable and takes the first source's base
			// name, so a source named hills.shp gives hills.mdt in the executable's directory.
			this.GetParameter("OutputFileName").Value = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\" + sBaseName + ".mdt";
			this.GetParameter("IgnoreSeqOutput").Value = 1;
			this.GetParameter("DeleteCHull").Value = 0;
			this.GetParameter("ForceCDT").Value = 0;
			this.GetParameter("ForceCCDT").Value = 0;
		}

		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			this.OnFinalize();

			if (pGpcResults == null || pGpcResults.GetLength(0) <=0)
				throw new System.Exception(ResourceHelper.GetString("GisFiles.InvalidInput"));

			string sOutputFileName = System.Convert.ToString(this.GetParameter("OutputFileName").Value);
			bool iIgnoreSeqOutput = System.Convert.ToInt32(this.GetParameter("IgnoreSeqOutput").Value) != 0;
			bool iDeleteCHull = System.Convert.ToInt32(this.GetParameter("DeleteCHull").Value) != 0;
			bool iForceCDT = System.Convert.ToInt32(this.GetParameter("ForceCDT").Value) != 0;
			bool iForceCCDT = System.Convert.ToInt32(this.GetParameter("ForceCCDT").Value) != 0;
			
			// Appends flags in a fixed order: c unless DeleteCHull, q20.0 for ForceCDT, L for
			// ForceCCDT. The defaults give pzc, and enabling both force options gives pzcq20.0L.
			String sArgs = "pz";
			if (!iDeleteCHull)
				sArgs += "c";
			if (iForceCDT)
				sArgs += "q20.0";
			if (iForceCCDT)
				sArgs += "L";

			try
			{
				int i;
				int iItemCount = pGpcResults.GetLength(0);
				if (oProgressDlg != null)
				{
					oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking");
					oProgressDlg.PercentDone = 0;
				}
				for(i = 0; i < iItemCount; i ++)
				{
					cGpcResult oGpcResult = pGpcResults[i];
					cFeatureCursor oFeatCursor = oGpcResult.GisFile.FeatureCursor;
					int j, jCount = oFeatCursor.NumElements;
					if (oProgressDlg != null)
						oProgressDlg.MainMessage = ResourceHelper.GetString("GisFiles.PromptLoading") + System.Environment.NewLine + oGpcResult.GisFile.Recordset.GetTableName();
					
					cElements oInputElements = oGpcResult.GisFile.ToElements();
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();

					if (oProgressDlg != null)
						oProgressDlg.MainMessage = ResourceHelper.GetString("GisFiles.PromptWorking") + System.Environment.NewLine + oGpcResult.GisFile.Recordset.GetTableName();
					// The handler reads the dialog through this field rather than through a
					// parameter, which is why the field is set before CreateMesh.
					m_oProgressDlg = oProgressDlg;
					cMesh.OnPercentDone += new cGpcProgressDlg.PercentDoneEventHandler(OnPercentDone);
					cMesh oTin = cMesh.CreateMesh(sArgs, oInputElements);

					// After CreateMesh returns, every non-null input element is disposed and the
					// list emptied before the mesh is saved.
					j=0; 
					jCount = oInputElements.Count;
					for(; j < jCount; j ++)
					{
						cElement oInputElement = oInputElements[j];
						if (oInputElement != null)
							oInputElement.Dispose();
					}
					oInputElements.Clear();
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();

					// When the source has a transformer, the mesh is saved through its reset
					// transform. Otherwise it is saved with unchanged coordinates.
					if ((oGpcResult.GisFile.State & eGeometryStates.Transformed) != 0)
					{
						oTin.SaveAs(sOutputFileName, new tPoint3D.ApplyTransformEventHandler(oGpcResult.GisFile.ResetTransform));
					}
					else
						oTin.SaveAs(sOutputFileName);

					// The extent is read before oTin is disposed, since the output file below is
					// built from it afterwards.
					cExtent oExtent = oTin.GetExtent();
					// With IgnoreSeqOutput set (the default), only one extent element is buffered
					// instead of every mesh element.
					cElements oElements = (iIgnoreSeqOutput == false)
						? oTin.ToElements()
						: new cElements(oExtent.ToElement());
					oTin.Dispose();
					oTin = null;
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					cGisFile oNewFile = new cGisFile();
					oNewFile.Open(new cElements(oExtent.ToElement()), false, null, false);
					// The buffer pairs a new file opened on the extent with the source result, and
					// is sized to the element count.
					cGpcOutputBuffer oOutputBuffer = this.OutputBuffer.CreateInstance(new cGpcResult(oNewFile, oGpcResult), oElements.Count);
					j=0; 
					jCount = oElements.Count;
					for(; j < jCount; j ++)
					{
						cElement oElement = oElements[j];
						// Null or empty geometries are skipped, but progress is based on the raw
						// index j, so skipped elements still advance the percentage.
						if (oElement != null && oElement.Geometry.NumPoints > 0)
						{
							oOutputBuffer.Add(oElement);
							if (oProgressDlg != null && j%1000 == 0)
							{
								oProgressDlg.PercentDone = (int)(j * 100.0 / jCount);
								oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking") + " " + oProgressDlg.PercentDone.ToString() + " %";
							}
						}
					}
					if (oProgressDlg != null)
						oProgressDlg.Message += System.Environment.NewLine + System.String.Format(ResourceHelper.GetString("GisFiles.PromptFinished"), oGpcResult.GisFile.Recordset.GetTableName(), jCount);
				}
			}
			finally
			{
				// Runs even when an exception propagates. It detaches the handler, clears the
				// shared field and leaves the dialog at 100 percent.
				this.m_oProgressDlg = null;
				cMesh.OnPercentDone -= new cGpcProgressDlg.PercentDoneEventHandler(OnPercentDone);
				if (oProgressDlg != null)
				{
					oProgressDlg.Message = ResourceHelper.GetString("Application.PromptFinished");
					oProgressDlg.PercentDone = 100;
					oProgressDlg = null;
				}
			}
			// Called only after the finally block; the results returned are whatever the buffer
			// collected across all inputs.
			return this.OutputBuffer.Dispatch();
		}

		public override IPropertyPage[] GetPropertyPages()
		{
			// Exposes a single settings page bound to this instance.
			IPropertyPage[] oPages = new IPropertyPage[1];
			oPages[0] = new cGpcTinMakerPage(this);
			return oPages;
		}
	}
}
