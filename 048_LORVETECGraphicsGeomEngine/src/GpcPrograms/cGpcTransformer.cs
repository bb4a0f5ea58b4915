/*
 * Applies a per-axis scale-then-offset transform to every element of each input GIS result. It can
 * optionally flatten elements to 2D first, and can optionally reproject them between two SRS
 * codes. DoProcess reads the parameters declared in GetParametersDef and defaulted in
 * InitializeParameters. It then walks each result's feature cursor and passes every validated
 * element through Transform and then SystemConverter.TransformSRS, buffering it into an output
 * buffer created per result. Finally it dispatches the buffer to build the returned results and
 * stamps them with the output SRS. Progress reporting goes to an optional dialog and may be null
 * throughout.
 */
#region Using directives

using System;
using System.Text;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
#endregion

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Coordinate transform program
	/// </summary>
	public class cGpcTransformer : IGpcProgram
	{
		#region Static constructor

		/// <summary>
		/// Static initializer for cGpcTransformer
		/// </summary>
		static cGpcTransformer( ) {
			// Runs once before any member of the class is first used, so every
			// ResourceHelper.GetString call below comes after this initialisation.
			ResourceHelper.InitResourceHelper( "LORVETEC.Graphics.GeomEngine.GpcPrograms" );
		}

		#endregion
		
		
		#region Constructors
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public cGpcTransformer() {
		}
		#endregion


		#region Implementations

		/// <summary>
		/// Edits the element in place, mapping each coordinate c to offset + scale * c for the
		/// points, the extent and the first centroid. For example, x = 10 with xScale = 2 and
		/// xOffset = 5 becomes 25. Returns false without touching the element when the parameters
		/// form the identity (zero offsets, unit scales) and no flattening is asked for.
		/// </summary>
		static private bool Transform(cElement oElement, 
			double xOffset, double yOffset, double zOffset, 
			double xScale, double yScale, double zScale, bool bMakeTo2D) {

			//-- Check valid input parameters
			if( xOffset == 0 && yOffset == 0 && zOffset == 0 && xScale == 1 && yScale == 1 && zScale == 1 && !bMakeTo2D){
				return false;
			}
			
			//-- Make 2D geometry
			if( bMakeTo2D )  {
				// Flattening runs before the point count is read, so the loop below works on the
				// geometry as MakeTo2D leaves it.
				oElement.MakeTo2D( );
			}
				
			//-- Translate points
			int i, iLength = oElement.Geometry.NumPoints;
			for (i = 0; i < iLength; i++) {
				oElement.Geometry.pPoints[i].x = xOffset + xScale * oElement.Geometry.pPoints[i].x;
				oElement.Geometry.pPoints[i].y = yOffset + yScale * oElement.Geometry.pPoints[i].y;
                oElement.Geometry.pPoints[i].z = zOffset + zScale * oElement.Geometry.pPoints[i].z;
            }
			
			//-- Translate extent
			if (oElement.pExtent != null) {
			    // A negative factor turns Low and High round, so they are swapped back.
			    oElement.pExtent.xLow = xOffset + xScale * oElement.pExtent.xLow;
		        oElement.pExtent.yLow = yOffset + yScale * oElement.pExtent.yLow;
                oElement.pExtent.zLow = zOffset + zScale * oElement.pExtent.zLow;
                oElement.pExtent.xHigh = xOffset + xScale * oElement.pExtent.xHigh;
                oElement.pExtent.yHigh = yOffset + yScale * oElement.pExtent.yHigh;
                oElement.pExtent.zHigh = zOffset + zScale * oElement.pExtent.zHigh;
                // With xScale = -1, an extent of 0..10 maps to xLow 0 and xHigh -10, and the swap
                // restores -10..0.
                if (xScale < 0) { double d = oElement.pExtent.xLow; oElement.pExtent.xLow = oElement.pExtent.xHigh; oElement.pExtent.xHigh = d; }
                if (yScale < 0) { double d = oElement.pExtent.yLow; oElement.pExtent.yLow = oElement.pExtent.yHigh; oElement.pExtent.yHigh = d; }
                if (zScale < 0) { double d = oElement.pExtent.zLow; oElement.pExtent.zLow = oElement.pExtent.zHigh; oElement.pExtent.zHigh = d; }
			}

			//-- Translate centroid
			if (oElement.pCentroid != null && oElement.pCentroid.GetLength(0) > 0) {
                // Only the first centroid entry is transformed, and only when the array has at
                // least one entry.
                oElement.pCentroid[0].x = xOffset + xScale * oElement.pCentroid[0].x;
                oElement.pCentroid[0].y = yOffset + yScale * oElement.pCentroid[0].y;
                oElement.pCentroid[0].z = zOffset + zScale * oElement.pCentroid[0].z;
			}

			//-- Change Geometry State
			oElement.State |= eGeometryStates.Transformed;

			return true;
		}


		/// <summary>
		/// Gets the program title
		/// </summary>
		/// <returns>The title</returns>
		public override String GetTitle() {
			return ResourceHelper.GetString("Application.Description");
		}
		
		
		/// <summary>
		/// Get the program category
		/// </summary>
		/// <returns>The category name</returns>
		public override String GetCategoryName() {
			return ResourceHelper.GetString( "Application.Category" );
		}


		/// <summary>
		/// Gets the parameter definition collection
		/// </summary>
		/// <returns>cFieldsDef</returns>
		public override cFieldsDef GetParametersDef() {
			// The names added here must match the names that InitializeParameters and DoProcess
			// pass to GetParameter.
			cFieldsDef pDef = new cFieldsDef();
			
			//-- Offsets
			pDef.Add(new cFieldDef("xOffset", ePropertyTypes.Double, 25, 0));
			pDef.Add(new cFieldDef("yOffset", ePropertyTypes.Double,  25, 0));
			pDef.Add(new cFieldDef("zOffset", ePropertyTypes.Double,  25, 0));
						
			pDef.Add(new cFieldDef("xScale", ePropertyTypes.Double, 25, 0));
			pDef.Add(new cFieldDef("yScale", ePropertyTypes.Double,  25, 0));
			pDef.Add(new cFieldDef("zScale", ePropertyTypes.Double,  25, 0));
            
            pDef.Add(new cFieldDef("MakeTo2D", ePropertyTypes.Boolean,  11, 0));
            pDef.Add(new cFieldDef("InputSRS", ePropertyTypes.Boolean, 11, 0));
            pDef.Add(new cFieldDef("OutputSRS", ePropertyTypes.Boolean, 11, 0));
			return pDef;
		}
		
		
		/// <summary>
		/// Sets the initial values for the program
		/// </summary>
		public override void InitializeParameters() {
			// With these defaults the identity check in Transform holds, so an untouched parameter
			// set leaves the geometry unchanged unless MakeTo2D or the SRS codes are set.
			GetParameter("xOffset").Value = GetParameter("yOffset").Value 
				= GetParameter("zOffset").Value = 0;

			GetParameter("xScale").Value = GetParameter("yScale").Value 
				= GetParameter("zScale").Value = 1;

			GetParameter("MakeTo2D").Value = 0;
            // A code of 0 on either side disables reprojection, both per element and when stamping
            // the output files.
            GetParameter("InputSRS").Value = GetParameter("OutputSRS").Value = 0;
		}


		/// <summary>
		/// Executes the transformation
		/// </summary>
		/// <param name="pGpcResults"></param>
		/// <param name="oEcfContext"></param>
		/// <returns></returns>
		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg) {
			//--
			//-- Check valid input arfgument
			//--
			OnFinalize();

			// A null or empty input array throws with a localised message before any parameter is
			// read.
			if (pGpcResults == null || pGpcResults.GetLength(0) <= 0) {
				throw (new Exception(ResourceHelper.GetString("GisFiles.InvalidInput")));
			}
			
			//--
			//-- Read program arguments
			//--
			double xOffset   = Convert.ToDouble( GetParameter("xOffset").Value);
			double yOffset   = Convert.ToDouble( GetParameter("yOffset").Value);
			double zOffset   = Convert.ToDouble( GetParameter("zOffset").Value);
			
			double xScale    = Convert.ToDouble( GetParameter("xScale").Value);
			double yScale    = Convert.ToDouble( GetParameter("yScale").Value);
			double zScale    = Convert.ToDouble( GetParameter("zScale").Value);
			
            // The stored value 0 converts to false here and to 0 for the SRS codes, matching the
            // defaults above.
            bool   MakeTo2D  = Convert.ToBoolean( GetParameter("MakeTo2D").Value );
            int    InputSRS  = Convert.ToInt32(GetParameter("InputSRS").Value);
            int    OutputSRS = Convert.ToInt32( GetParameter("OutputSRS").Value );
			
            // The finally block finishes the dialog even if an element throws. The exception still
            // propagates, so Dispatch below is then not reached.
            try {
                //--
                //-- Open Gis files
                //--
                int iResults = pGpcResults.GetLength(0);
                if (oProgressDlg != null) {
                    oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking");
                    oProgressDlg.PercentDone = 0;
                }

                for (int iResult = 0; iResult < iResults; iResult++) {
                    cGpcResult oResult = pGpcResults[iResult];

                    //-- Use cFeatureCursor to loop read elements
                    cFeatureCursor oCursor = oResult.GisFile.FeatureCursor;
                
                    int iElements = oCursor.NumElements;
                    // One output buffer is created per input result, sized by that result's
                    // element count.
                    cGpcOutputBuffer oOutBuffer = OutputBuffer.CreateInstance(oResult, iElements);
                    //-- Update dialog bar
                    if (oProgressDlg != null) {
                        oProgressDlg.MainMessage = ResourceHelper.GetString("GisFiles.PromptWorking") + Environment.NewLine + oResult.GisFile.Recordset.GetTableName(); 
                    }
                
                    iElements = oCursor.NumElements;
                    for (int iElement = 0; iElement < iElements; iElement++) {
                        // Elements for which this returns null are skipped entirely: they are
                        // neither transformed nor buffered, and they trigger no progress update.
                        cElement oElement = GetValidatedElement(oCursor, iElement);
                        //-- This element must be edited
                        if( oElement != null ) {
                            Transform( oElement,
                                xOffset, yOffset, zOffset,
                                xScale, yScale, zScale, MakeTo2D );
            
                            // Reprojection runs after the scale and offset, so those parameters
                            // act in the input system's units. Both codes must be non-zero and
                            // differ; for example, 0 with any other code is skipped.
                            if(  InputSRS != OutputSRS && InputSRS != 0 && OutputSRS != 0 ) {
                                SystemConverter.TransformSRS( InputSRS, OutputSRS, oElement );
                            }
                
                            //--> Buffer
                            oOutBuffer.Add(oElement);

                            // Progress is refreshed at element indices that are multiples of 1000
                            // and restarts at 0 for each result. For example, with 2500 elements
                            // it shows 0, 40 and 80 percent.
                            if (oProgressDlg != null && (iElement % 1000 == 0)) {
                                oProgressDlg.PercentDone = (int)(iElement * 100.0 / iElements);
                                oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking") 
                                    + " " + oProgressDlg.PercentDone.ToString() + " %";
                            }
                        } //-- if( oElement != null )
                    } //-- for( iElement )

					if( oProgressDlg != null ) {
						// Appends one finished line per result, so the lines accumulate across
						// results until the finally block overwrites the message.
						oProgressDlg.Message = oProgressDlg.Message + Environment.NewLine + String.Format(ResourceHelper.GetString("GisFiles.PromptFinished")
							, oResult.GisFile.Recordset.GetTableName(), iElements);
					}
                } //-- for( iResult )
            } finally {
                //-- Update dialog bar
                if (oProgressDlg != null) {
                    oProgressDlg.Message = ResourceHelper.GetString("Application.PromptFinished");
                    oProgressDlg.PercentDone = 100;
                    // This clears only the method's own parameter reference, not the caller's.
                    oProgressDlg = null;
                }
            }
            // Collects everything buffered during the loop into the returned result array.
            cGpcResult[] pOutputGpcResults = OutputBuffer.Dispatch();

            // This is the same condition as the per-element check, written in negated form. Output
            // files are relabelled only when reprojection actually ran, and results without a
            // GisFile are left as they are.
            if ( !( InputSRS == 0 || OutputSRS == 0 || InputSRS == OutputSRS ) ) {
                foreach (cGpcResult oGpcResult in pOutputGpcResults) {
                    if (oGpcResult.GisFile != null) {
                        oGpcResult.GisFile.SRS = OutputSRS;
                    }
                }
            }
            return pOutputGpcResults;
        }
        #endregion
        


		#region Interactive programs

        
        /// <summary>
        /// Gets the property pages to interact with the user
        /// </summary>
        /// <returns>Property page</returns>
		public override IPropertyPage[] GetPropertyPages( ) {
			IPropertyPage[] pPropsPages = new IPropertyPage[1];
			// The single property page is bound to this instance so that it can work with its
			// parameters.
			pPropsPages[0] = new cGpcTransformerPage( this );
			return pPropsPages;
		}

		#endregion
    }
}
