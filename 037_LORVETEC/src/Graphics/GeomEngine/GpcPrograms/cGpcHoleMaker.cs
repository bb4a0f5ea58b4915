/*
 * Cuts holes into polygon features. For each polygon in each input GIS file, the elements that the
 * file's Within-mode search returns for it are subtracted from its geometry, and the edited
 * element goes to the output buffer. DoProcess drives the loops, updates an optional progress
 * dialog and handles errors per element with message boxes, while GetElementHoled does the
 * geometry work. NonAutonulled keeps a polygon unchanged when the subtraction yields nothing, and
 * RptAutonulled reports such polygons after the run.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public class cGpcHoleMaker :  IGpcProgram
	{
		#region class _cElementArea
		/// <summary>
		/// Pairs an element with its area, which is computed once here so that sorting does not
		/// recompute it.
		/// </summary>
		private class _cElementArea
		{
			public cElement Element;
			public double Area;

			public _cElementArea( cElement oElement)
			{
				Element= oElement;
				Area= oElement.GetArea( );
			}
		}//_cElementArea
		#endregion
		#region class _cComparerByAreaNMR_Major
		/// <summary>
		/// Sorts ascending by area: a larger area compares as 1, and equal areas compare as 0.
		/// </summary>
		private class _cComparerByAreaNMR_Major : System.Collections.IComparer
		{
			public int Compare( object oElemArea_1, object oElemArea_2)
			{
				_cElementArea oElem_Area_1= (_cElementArea)oElemArea_1;
				_cElementArea oElem_Area_2= (_cElementArea)oElemArea_2;
				int iResult;

				if( oElem_Area_1.Area == oElem_Area_2.Area)
					iResult= 0;
				else
					if( oElem_Area_1.Area > oElem_Area_2.Area)
						iResult= 1;//Secundaria
					else
						iResult= -1;

				return iResult;
			}
		}//_cComparerByAreaNMR_Major
		#endregion
		#region class _cComparerByAreaNMR_Minor
		/// <summary>
		/// Sorts descending by area: a smaller area compares as 1, and equal areas compare as 0.
		/// </summary>
		private class _cComparerByAreaNMR_Minor : System.Collections.IComparer
		{
			public int Compare( object oElemArea_1, object oElemArea_2)
			{
				_cElementArea oElem_Area_1= (_cElementArea)oElemArea_1;
				_cElementArea oElem_Area_2= (_cElementArea)oElemArea_2;
				int iResult;

				if( oElem_Area_1.Area == oElem_Area_2.Area)
					iResult= 0;
				else
					if( oElem_Area_1.Area < oElem_Area_2.Area)
						iResult= 1;//Secundaria
					else
						iResult= -1;

				return iResult;
			}
		}//_cComparerByAreaNMR_Minor
		#endregion

		/// <summary>
		/// ResourceHelper's own static constructor runs first on this call, so this prefix applies
		/// only if that scan left the manager unset.
		/// </summary>
		static cGpcHoleMaker( )
		{
			ResourceHelper.InitResourceHelper( "LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}

		/// <summary>
		/// Returns the same element object, edited in place. Non-polygons, polygons with no search
		/// hits and polygons whose only hit is themselves come back untouched.
		/// </summary>
		private static cElement GetElementHoled( cGisFile oOwnerFile, cElement oElement, int index, bool bNonAutonulled, ref string sNulledMessage)
		{
			//Type of element to search
			if( oElement.Type != eGeometryTypes.Polygon)
				return oElement;

			//Filter Elements by Holes
			cElements oHolingElements= oOwnerFile.Search( oElement, eSearchingModes.Within, string.Empty);
			if( oHolingElements == null || oHolingElements.Count <= 0)
				return oElement;

			//Remove the same one
			oHolingElements.RemoveById( oElement.id);
			if( oHolingElements.Count <= 0)
				return oElement;

			//Make the spatial operation
			cParts oResultingParts= oElement.MakeSpatialOperation( eSpatialOperationTypes.Difference, oHolingElements);
			// A null difference is always logged. With bNonAutonulled the original geometry is
			// kept; otherwise execution falls through and stores null geometry, which DoProcess
			// then leaves out of the output.
			if( oResultingParts == null)
			{
				sNulledMessage= sNulledMessage + IGpcProgram.ReportFromElement( oElement) + Environment.NewLine;
				if( bNonAutonulled)
					return oElement;
			}
			
			//Updates de geometry of original element
			oElement.Geometry= oResultingParts;
			// Sets the Edited bit and keeps the other state bits.
			oElement.State |= eGeometryStates.Edited;

			return oElement;
		}

		override public string GetCategoryName( )
		{
			return ResourceHelper.GetString( "Application.Category");
		}

		override public string GetTitle( )
		{
			return ResourceHelper.GetString( "Application.Description");
		}

		override public cFieldsDef GetParametersDef( )
		{
			cFieldsDef raParametersDef= new cFieldsDef( );

			// Both are integers where any nonzero value means on, and InitializeParameters sets
			// both to 1.
			raParametersDef.Add( new cFieldDef( "NonAutonulled", ePropertyTypes.Integer, 11, 0));	//0
			raParametersDef.Add( new cFieldDef( "RptAutonulled", ePropertyTypes.Integer, 11, 0));	//1

			return raParametersDef;
		}

		override public void InitializeParameters( )
		{
			GetParameter( "NonAutonulled").Value= 1;
			GetParameter( "RptAutonulled").Value= 1;
		}

		override public	IPropertyPage[] GetPropertyPages( )
		{
			IPropertyPage[] oPropertyPages= new IPropertyPage[ 1];

			oPropertyPages[0]= new cGpcHoleMakerPage( this);

			return oPropertyPages;
		}

		override public cGpcResult[] DoProcess( cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			OnFinalize( );

			if( pGpcResults == null || pGpcResults.GetLength( 0) <= 0)
				throw new Exception( ResourceHelper.GetString( "GisFiles.InvalidInput"));

			bool bNonAutonulled= Convert.ToInt32( GetParameter( "NonAutonulled").Value) != 0;
			bool bRptAutonulled= Convert.ToInt32( GetParameter( "RptAutonulled").Value) != 0;
			// Collects one line per polygon whose difference was null, across all input files, for
			// the final report.
			string sNulledMessage= string.Empty;

			try
			{
				int iResult, iNumResults= pGpcResults.GetLength( 0);

				if( oProgressDlg != null)
				{
					oProgressDlg.Message= ResourceHelper.GetString( "GisFiles.PromptWorking");
					oProgressDlg.PercentDone= 0;
				}

				for( iResult= 0; iResult < iNumResults; iResult++)
				{
					cGpcResult oResult= pGpcResults[ iResult];
					cFeatureCursor oFeatureCursor= oResult.GisFile.FeatureCursor;
					int iElement, iNumElements= oFeatureCursor.NumElements;

					cGpcOutputBuffer oOutputBuffer= OutputBuffer.CreateInstance( oResult);
					if( oProgressDlg != null)
						oProgressDlg.MainMessage= ResourceHelper.GetString( "GisFiles.PromptWorking") + Environment.NewLine + oResult.GisFile.Recordset.GetTableName( );

					bool bNoMoreMessage= false;
					for( iElement= 0, iNumElements= oFeatureCursor.NumElements; iElement < iNumElements; iElement++)
					{
						bool bElementFound= true;
						bool bCancelled= false;
						// Reset for each element so that each element gets one quiet retry. The
						// first exception shows only its message and repeats the attempt with the
						// element read again; a second failure shows the detailed Yes/No prompt.
						bNoMoreMessage= true;
						while( true)
						{
							//get the element
							cElement oElement= base.GetValidatedElement( oFeatureCursor, iElement);
							if( oElement == null)
							{
								bElementFound= false;
								break;
							}

							//get the new elements
							try
							{
								oElement= GetElementHoled( oResult.GisFile, oElement, iElement, bNonAutonulled, ref sNulledMessage);
								if( oElement.Geometry != null && oElement.Geometry.NumPoints > 0)
									oOutputBuffer.Add( oElement);
								break;
							}
							catch( Exception exc)
							{
								string sMessage= exc.ToString( );

								if( bNoMoreMessage)
								{
									MessageBox.Show( exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
									bNoMoreMessage= false;
									continue;
								}
								else
									sMessage= string.Format( ResourceHelper.GetString( "Application.PromptError"), iElement, exc.ToString( ));

								// Answering No stops only the remaining elements of the current
								// file; the outer loop still goes on to the next file.
								if( MessageBox.Show( sMessage, "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
									bCancelled= true;
								break;
							}
						}//while

						if( bCancelled)
							break;
						// A missing element also skips the progress update.
						if( !bElementFound)
							continue;

						//Update progress dialog box
						if( oProgressDlg != null)
							if( iElement % 1000 == 0)
							{
								// Updated on every 1000th index; for example, index 3000 of 12000
								// shows 25 %.
								oProgressDlg.PercentDone= (int)(iElement * 100.0 / iNumElements);
								oProgressDlg.Message= ResourceHelper.GetString( "GisFiles.PromptWorking") + " " + oProgressDlg.PercentDone.ToString( ) + " %";
							}
					}//iElement
			
					if( oProgressDlg != null)
						oProgressDlg.Message= oProgressDlg.Message + Environment.NewLine + string.Format( ResourceHelper.GetString( "GisFiles.PromptFinished"), oResult.GisFile.Recordset.GetTableName( ), iNumElements);
				}//iResult
			}
			finally
			{
				// Runs even if processing throws, so the dialog always ends at 100 % with the
				// finished message.
				if( oProgressDlg != null)
				{
					oProgressDlg.Message= ResourceHelper.GetString( "Application.PromptFinished");
					oProgressDlg.PercentDone= 100;
					oProgressDlg= null;
				}
			}

			// Reported only when reporting is enabled and at least one polygon was logged.
			if( bRptAutonulled && sNulledMessage != string.Empty)
				base.ReportMessage( ResourceHelper.GetString( "Application.PromptAutonullHeader") + Environment.NewLine + sNulledMessage);

			return OutputBuffer.Dispatch( );
		}
	}//cGpcHoleMaker
}
