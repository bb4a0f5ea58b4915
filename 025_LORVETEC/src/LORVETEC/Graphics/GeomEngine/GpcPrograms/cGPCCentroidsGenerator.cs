using System;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// The main class that implements the program itself
	///
	/// For convenience, 2 separated files have been generated, one for define the general aspects, the other one for defining the
	/// administration dialog (the property page)
	/// </summary>
	public	class cGPCCentroidsGenerator : IGpcProgram
	{
		/// <summary>
		/// Program constructor
		/// In program constructors shouldn't be implement code except that needed for accessing to Option Properties (later global configuration properties)
		/// This kind of programs, are normaly created when specifically Processing, through DoProcess method call
		/// </summary>
		public	cGPCCentroidsGenerator()
		{
		}
		
		
		/// <summary>
		/// Method that shall return the Title that identifies the program properly
		/// </summary>
		/// <returns>String with the title of the program</returns>
		public	override	string	GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}
		
		
		/// <summary>
		/// Method that shall return the name of the program's category
		/// </summary>
		/// <returns>String with the category name</returns>
		public	override	string	GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");	
		}
		
		
		/// <summary>
		/// Method that shall return the program's definition of parameters
		/// Parameters definition shall include those ones that are strictly needed not only for rendering
		/// the configuration properties dialog but also those ones necessary to execute the program's process
		/// </summary>
		/// <returns>Array with the program's parameters definition</returns>
		public	override	cFieldsDef	GetParametersDef()
		{
			cFieldsDef	oNewFieldsDef	= new	cFieldsDef();
			
			oNewFieldsDef.Add(new	cFieldDef("LabelField",			ePropertyTypes.String,	20));
			oNewFieldsDef.Add(new	cFieldDef("IncludeOriginalElements",				ePropertyTypes.Boolean));
			oNewFieldsDef.Add(new	cFieldDef("Test", ePropertyTypes.Integer));
			oNewFieldsDef.Add(new	cFieldDef("Test2", ePropertyTypes.Integer));
			
			return oNewFieldsDef;
		}
		
		
		/// <summary>
		/// Method that initializes the default values of the program's parameters
		/// </summary>
		public	override	void	InitializeParameters()
		{
			GetParameter("LabelField").Value			= "";
			GetParameter("IncludeOriginalElements").Value	= true;
		}
		
		
		/// <summary>
		/// This is the main method, where you define the Core functionality of the program
		/// </summary>
		/// <param name="pGisFiles">The list of files selected to be processed</param>
		/// <param name="oEcfContext">General configuration Context information of the the GeoModel platform being used</param>
		/// <param name="progressDlg">Object instance of an implemetatoin of class cGpcProgressDlg that will
		/// allow provide feedback to the user about what is happening along the process or whether the process
		/// run successfuly or not (may be null)</param>
		/// <returns>Set of files resulting from the process </returns>
		public	override	cGpcResult[]	DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
		{
			// Called before validating input, so state from an earlier run is cleared even when
			// this call then throws on empty input.
			OnFinalize();
			
			if(pGisFiles == null || pGisFiles.GetLength(0) <= 0)
				throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
			
			string		sLabelField				= this.GetParameter("LabelField").Value.ToString();
			bool		bIncludeOriginalElements	= (bool)(this.GetParameter("IncludeOriginalElements").Value);
			
			bool bUseRotation	= true;
			
			try
			{
				int				iFiles, iFilesMax;
				int				iElements, iElementsMax;
				
				cGisFile		oGisFile;
				cGpcResult		oGisFileGpc;
				
				cElement		oElement, oNewElement;
				cFeatureCursor	oFeatureCursor				= null;
				cGpcOutputBuffer oGpcOutputBuffer			= null;

				//INITIALIZE PROGRESS BAR DIALOG AS NEEDED
				if(progressDlg != null)
				{
					progressDlg.Message						= GetTitle() + " ...";
					progressDlg.PercentDone					= 0;
				}
				/////////////////////////////////////////////
				
				//PROCESS ALL SELECTED FILES
				iFilesMax										= pGisFiles.GetLength(0);
				for (iFiles=0; iFiles<iFilesMax; iFiles++)
				{
					//INITIALITZE LOCAL VARIABLES
					oGisFileGpc			= pGisFiles[iFiles];
					oGisFile			= oGisFileGpc.GisFile;
					oFeatureCursor		= oGisFile.FeatureCursor;
					
					// Read once per file; the element loop and the progress percentage both use
					// this count.
					iElementsMax		= oFeatureCursor.NumElements;
					
					// The output table is a copy of the source table plus "text" and "rotation"
					// when absent, so every copied field keeps its name and the label and angle
					// always have a column.
					cFieldsDef	oNewRecordsetTableDef	= new cFieldsDef(oGisFile.Recordset.GetTableDef());
					if(oNewRecordsetTableDef["text"] == null)
						oNewRecordsetTableDef.Add(new cFieldDef("text", ePropertyTypes.String, 20));
					if(oNewRecordsetTableDef["rotation"] == null)
						oNewRecordsetTableDef.Add(new cFieldDef("rotation", ePropertyTypes.Double));
					cGisFile	oNewGisFile		= new cGisFile(new cElements(), false, oNewRecordsetTableDef, false);
					
					// One output buffer per input file; each result is tied back to its source
					// file through the wrapping cGpcResult.
					oGpcOutputBuffer		= this.OutputBuffer.CreateInstance(new cGpcResult(oNewGisFile, oGisFileGpc));
					
					if(progressDlg != null)
						progressDlg.MainMessage	= GetTitle() + Environment.NewLine + oGisFileGpc.OriginalSourceName;
					////////////////////////////////
					
					//PROCESS ALL FEATURES
					for (iElements=0; iElements<iElementsMax; iElements++)
					{
						//GET INMAP ELEMENT NUMBER INDEX [iElements]
						oElement		= GetValidatedElement(oFeatureCursor, iElements);

						// A null element is skipped without output, but the progress update below
						// still runs for its index.
						if(oElement != null)
						{
							if(	oElement.Type == eGeometryTypes.Polygon	||	oElement.Type == eGeometryTypes.Line	||	oElement.Type == eGeometryTypes.Point)
							{
								double	dRotation	= 0;
								// The centroid is taken before the copy below replaces the
								// geometry, so it always comes from the source shape.
								tPoint3D		oCenter		= oElement.GetCentroid(eCentroidSearchingModes.Within, true);
								
								oNewElement			= new cElement(oElement, eAssignDataModes.Reference, eAssignDataModes.Reference);
								oNewElement.Type	= eGeometryTypes.Point;
								oNewElement.Geometry	= new cParts();
								oNewElement.Geometry.Add(oCenter, true);
								// The property set is rebuilt from the extended table so "text"
								// and "rotation" exist before values are copied in.
								oNewElement.pProperties		= oNewRecordsetTableDef.ToProperties();
								
								//ASSIGN ALL SAME VALUES AS ORIGINAL WHEN POSSIBLE
								foreach(cProperty oProperty in oElement.pProperties)
								{
									// ElementType properties are not copied, so the point keeps
									// the Point type set above instead of the source type.
									if(oProperty.Type != ePropertyTypes.Geometry)
										oNewElement.GetProperty(oProperty.Name).Value	= oProperty.Value;
								}

								//ASSIGN CENTROID VALUE
								cProperty	oPropertyValue	= oElement.GetProperty(sLabelField);
								// If the label field is empty, unknown or null on this element,
								// the point gets no text and its state is left unchanged.
								if(oPropertyValue != null && oPropertyValue.Value != null)
								{
									oNewElement.GetProperty("text").Value	= oPropertyValue.Value.ToString();
									oNewElement.State	= eGeometryStates.Labeled;
								}
						
								//PERFORM ROTATION DEFINITION / REDEFINITION FOR LINES
								if(oElement.Type == eGeometryTypes.Line)
								{
									if(bUseRotation)
									{
										tPoint3D		oPoint0		= oElement.Geometry.pPoints[0];
										tPoint3D		oPoint1		= oElement.Geometry.pPoints[oElement.Geometry.NumPoints-1];
										
										// The angle comes from the first and last vertex only, so
										// inner bends of the line do not affect it.
										tPoint3D		oPoint		= oPoint1 - oPoint0;
										
										double	dHipothenuse	= oPoint.Length2D();
										// A line whose end equals its start gives a zero length
										// here, so its angle is taken as 0.
										double	dArcosXangle	= dHipothenuse > 0 ? oPoint.x / dHipothenuse : 1;
										
										// Acos gives 0..180 degrees; the sign of y below turns
										// this into -180..180, then into 0..360.
										dRotation		= Math.Acos(dArcosXangle);
										dRotation		= (dRotation * 180) / Math.PI;
										
										if(oPoint.y < 0)
											dRotation	= - dRotation;

										if(dRotation < 0)
											dRotation	+= 360;
										
										// Angles in the left half-plane are turned by 180 so text
										// stays upright, e.g. 135 becomes -45 and 200 becomes 20;
										// results stay within -90..90.
										if(dRotation > 90 && dRotation < 270)
											dRotation	-= 180;
										
										oNewElement.GetProperty("rotation").Value	= dRotation;
									}
								}
								
								//SET BY DEFAULT ASSIGNED STYLE TO 10*INITIAL STYLE
								cProperty	oStyleProp	= oNewElement.GetProperty("feature");
								// Only elements with a "feature" property get the style code
								// multiplied by ten, e.g. 3 becomes 30.
								if(oStyleProp != null)
									oStyleProp.SafeValue	= (int)oStyleProp.SafeValue * 10;
								/////////////////////////////////////////////////
							
								//REGISTER OUR NEW ELEMENT
								oGpcOutputBuffer.Add(oNewElement);
							}

							// Originals are written after the centroid point into the same buffer,
							// so each point directly precedes its source element in the output.
							if(bIncludeOriginalElements)
							{
								cElement		oOriginalNewElement	= new cElement(oElement);
								oOriginalNewElement.pProperties		= oNewRecordsetTableDef.ToProperties();
								foreach(cProperty oProperty in oElement.pProperties)
								{
									oOriginalNewElement.GetProperty(oProperty.Name).Value	= oProperty.Value;
								}
								oGpcOutputBuffer.Add(oOriginalNewElement);
							}
						}

						/////////////////////////////////////////////
						
						//PROGRESS BAR DIALOG MANAGEMENT
						if(progressDlg != null)
						{
							// Small files update on every element; files with 400 or more update
							// every 100 elements to keep dialog traffic low.
							if(iElementsMax < 400 || (iElements % 100 == 0))
							{
								// Uses the zero-based index, so the last update shows just under
								// 100 percent; the finally block sets 100.
								progressDlg.PercentDone	= (int)((iElements*100d)/iElementsMax);
								progressDlg.Message		= ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone.ToString() + " %  (" + iElements + " ... " + iElementsMax + ")";
							}
						}
						//////////////////////////////////////////
					}
					
					//FINISH SHOWING STATISTICS INFORMATION ON FEEDBACK DIALOG WINDOW
					if(progressDlg != null)
						progressDlg.Message	= string.Format(ResourceHelper.GetString("Application.PromptFinished"), oGisFile.Recordset.GetTableName(), iElementsMax);
				}
				////////////////////
			}
			catch(Exception oError)
			{
				// Errors are reported through the dialog and then passed on to the caller.
				if(progressDlg != null)
					progressDlg.Message	= ResourceHelper.GetString("Application.Error") + Environment.NewLine + oError.Message;
				throw;
			}
			finally
			{
				//FINISH AND CLOSE PROGRESS DIALOG
				if(progressDlg != null)
					progressDlg.PercentDone	= 100;
				//////////////////////////////////
			}
			
			// Results are dispatched only when no error was thrown.
			return OutputBuffer.Dispatch();
		}
		
		
		/// <summary>
		/// Method for returning the configuration properties definition dialog of the program
		/// This is for allowing configuring the program onto each user preferences
		/// Configuration properties are managed through member Parameters
		/// </summary>
		/// <returns>An IPropertyPage from the array of Page dialogs to be added</returns>
		public	override	IPropertyPage[]	GetPropertyPages()
		{
			IPropertyPage[]	oNewPages		= new	IPropertyPage[1];
			
			oNewPages[0]	= new	cGPCCentroidsGeneratorPP(this);
			
			return oNewPages;
		}
	}
}
