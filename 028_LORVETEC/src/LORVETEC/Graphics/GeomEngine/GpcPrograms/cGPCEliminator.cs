/*
 * Joins selected parcels of each input GIS file into a touching neighbour, using one pluggable
 * selection criterion and a chain of pluggable eliminator modules. The modules come from two
 * static registries that are filled when the class is first initialized, from built-in types plus
 * any assembly found in a folder beside the executing assembly. DoProcess reads its five
 * parameters and then makes two passes over each file. The first pass selects parcels, gathers
 * touching candidates, lets the eliminators filter or veto them, and joins the parcel into the
 * first remaining candidate; joins and failures are tracked in maps keyed by element id. The
 * second pass writes each untouched element and then the merged recipients, optionally with an
 * ErrorCode column, and can write the failed parcels to a separate Errors output.
 */
namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>GPC program that eliminates parcels by joining them to a neighbour</summary>
	public partial class cGPCEliminator: LORVETEC.Graphics.GeomEngine.IGpcProgram 
	{
		#region Private data members
		//Attributes
		private const string ERROR_CODE_FIELD = "ErrorCode";
		//Error codes
		private const int NEIGHBOUR_ERROR = 1;
		/// <summary>
		/// These codes are stored per element id and written to the ErrorCode column. 1 means no
		/// usable touching neighbour was found. 2 means the eliminator chain emptied the candidates
		/// or vetoed the join. 3 means the join geometry came back null. Elements with no entry are
		/// written with 0.
		/// </summary>
		private const int CRITERIA_ERROR = 2;
		private const int JOIN_ERROR = 3;
		#endregion
		//Point location results
		internal const int CNS_CONTORNO = 0;
		/// <summary>
		/// These are the values returned by IsPointIn. Only CNS_DENTRO is tested in this class, and
		/// GetContourElements treats any other result as not inside, including the boundary value
		/// 0.
		/// </summary>
		internal const int CNS_DENTRO = 1;
		internal const int CNS_CASIDENTRO = 2;
		internal const int CNS_FUERA = 4;
		internal const int CNS_CASIFUERA = 8;
		#region Module handling
		/// <summary>
		/// Registered criteria module
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, System.Type> m_mRegisteredCriteria =
							RegisterCriteria();
		/// <summary>
		/// Registered eliminator module
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, System.Type> m_mRegisteredEliminators =
							RegisterEliminators();
		/// <summary>
		/// Returns null rather than an empty array when nothing is registered. Names come out in
		/// the dictionary's key order.
		/// </summary>
		internal string[] GetRegisteredCriteria()
		{
			string [] pNames = null;
			if (m_mRegisteredCriteria.Keys.Count > 0)
			{
				pNames =new string[m_mRegisteredCriteria.Keys.Count];
				if (pNames.Length > 0)
				{
					m_mRegisteredCriteria.Keys.CopyTo(pNames,0);
				}
			}
			return(pNames);
		}
		/// <summary>
		/// Works the same way as GetRegisteredCriteria, over the eliminator registry.
		/// </summary>
		internal string[] GetRegisteredEliminators()
		{
			string [] pNames = null;
			if (m_mRegisteredEliminators.Keys.Count > 0)
			{
				pNames =new string[m_mRegisteredEliminators.Keys.Count];
				if (pNames.Length > 0)
				{
					m_mRegisteredEliminators.Keys.CopyTo(pNames,0);
				}
			}
			return(pNames);
		}

		/// <summary>
		/// Initiates the registered criteria module
		/// </summary>
		/// <returns></returns>
		private static System.Collections.Generic.Dictionary<string, System.Type> RegisterCriteria()
		{
			// Built-in modules are registered before the directory scan. Dictionary.Add throws on
			// a duplicate name and that exception is swallowed, so the first registration of a
			// name wins and a plugin cannot replace a built-in name.
			System.Collections.Generic.Dictionary<string, System.Type> mreturn = 
					new System.Collections.Generic.Dictionary<string, System.Type>();
			RegisterModule(ref mreturn, typeof(cSurfaceCriteria));
			RegisterModule(ref mreturn,typeof(cAlphanumericCriteria));
			// The plugin folder is the assembly's directory joined with the assembly's file name
			// minus its extension. For example, an assembly named Gpc.dll is paired with a sibling
			// folder named Gpc.
			string sPath = System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + 
				System.IO.Path.GetFileNameWithoutExtension(
				System.Reflection.Assembly.GetExecutingAssembly().Location);
			// From the scanned folder, only classes deriving from IGPCEliminatorCriteria are kept
			// in this registry.
			RegisterDirectoryModules(ref mreturn,sPath, typeof(cGPCEliminator.IGPCEliminatorCriteria));
			return(mreturn);
		}

		/// <summary>Initiates the registered eliminator module.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, System.Type> RegisterEliminators()
		{
			System.Collections.Generic.Dictionary<string, System.Type> mreturn = 
					new System.Collections.Generic.Dictionary<string, System.Type>();
			// Three built-in eliminators are registered, and each is keyed by the Name its
			// instance reports.
			RegisterModule(ref mreturn,typeof(cSurfaceEliminator));
			RegisterModule(ref mreturn,typeof(cBorderEliminator));
			RegisterModule(ref mreturn,typeof(cAlphanumericEliminator));
			string sPath = System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + 
				System.IO.Path.GetFileNameWithoutExtension(
				System.Reflection.Assembly.GetExecutingAssembly().Location);
			// Plugin types must subclass IGPCEliminator to enter this registry, so criteria found
			// in the same folder are left out.
			RegisterDirectoryModules(ref mreturn,sPath, typeof(cGPCEliminator.IGPCEliminator));
			return(mreturn);
		}
		private static void RegisterModule(ref System.Collections.Generic.Dictionary<string, System.Type> mTypes,System.Type oType)
		{
			//try to create a instance of the module in order to control null errors
			try 
			{
				// An instance is created only to read its Name; the key is that Name and the value
				// is the runtime type. The type is skipped without notice if it has no usable
				// parameterless constructor, is not an IGPCEliminatorModule, or repeats a
				// registered name.
				cGPCEliminator.IGPCEliminatorModule oNewModule = (cGPCEliminator.IGPCEliminatorModule)
							System.Activator.CreateInstance(oType);
				mTypes.Add(oNewModule.Name, oNewModule.GetType());
			}
			catch(System.Exception err)
			{
				//If it isn't register, ignore it and don't stop the process
				err.Message.ToString();
			}
		}
		/// <summary>
		/// Loads all the files in the given directory to look for modules
		/// </summary>
		/// <param name="mTypes">Dictionary to add the loaded items</param>
		/// <param name="path">Directory full path</param>
		/// <param name="oType">Type to check for inheritance</param>
		private static void RegisterDirectoryModules(ref System.Collections.Generic.Dictionary<string, System.Type> mTypes,string path,
																						System.Type oType)
		{
			// A missing directory registers nothing. A file that fails LoadFile or GetTypes is
			// skipped and the scan goes on with the next file.
			if (System.IO.Directory.Exists(path))
			{
				// Every file in the folder is tried regardless of extension, and subfolders are
				// not searched.
				string[] pFiles = System.IO.Directory.GetFiles(path);
				for(int i = 0; i < pFiles.Length; i++)
				{
					System.Type[] pTypes;
					try
					{
						pTypes = System.Reflection.Assembly.LoadFile(pFiles[i]).GetTypes();
					}
					catch(System.Exception)
					{
						continue;
					}
					for(int t = 0; t < pTypes.Length; t++)
					{
						try 
						{
							// Each class is instantiated before the subclass test. A class without
							// a parameterless constructor, an abstract class, or one that is not a
							// module throws here, and that one type is skipped.
							if (pTypes[t].IsClass)
							{
								cGPCEliminator.IGPCEliminatorModule oNewModule = (cGPCEliminator.IGPCEliminatorModule)
												System.Activator.CreateInstance(pTypes[t]);
								System.Type oNewModuleType = oNewModule.GetType();
								if (oNewModuleType.IsSubclassOf(oType))
								{
									mTypes.Add(oNewModule.Name, oNewModule.GetType());
								}
							}
						}
						catch(System.Exception err)
						{
							//If it isn't register, ignore it and don't stop the process
							err.Message.ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a fresh instance on each call, or null for an unknown name. A null name makes
		/// TryGetValue throw ArgumentNullException.
		/// </summary>
		internal cGPCEliminator.IGPCEliminatorModule CreateNewCriteria(string name)
		{
			cGPCEliminator.IGPCEliminatorModule oNewModule = null;
			//Search the type and return a new instance
			System.Type oFoundType = null;
			m_mRegisteredCriteria.TryGetValue(name,out oFoundType);
			if (oFoundType != null)
			{
				oNewModule= (cGPCEliminator.IGPCEliminatorModule)
											System.Activator.CreateInstance(oFoundType);
			}
			return(oNewModule);
		}

		/// <summary>
		/// Works the same way as CreateNewCriteria, over the eliminator registry.
		/// </summary>
		internal cGPCEliminator.IGPCEliminatorModule CreateNewEliminator(string name)
		{
			cGPCEliminator.IGPCEliminatorModule oNewModule = null;
			//Search the type and return a new instance
			System.Type oFoundType = null;
			m_mRegisteredEliminators.TryGetValue(name,out oFoundType);
			if (oFoundType != null)
			{
				oNewModule= (cGPCEliminator.IGPCEliminatorModule)
											System.Activator.CreateInstance(oFoundType);
			}
			return(oNewModule);
		}
		#endregion

		#region IGpcModule Members
		/// <summary>Gets the title of the GPC</summary>
		/// <returns>string value of the title</returns>
		public override string GetTitle()
		{
			return(LORVETEC.Data.ResourceHelper.GetString("Application.Description"));
		}

		/// <summary>Gets the category name of the GPC</summary>
		/// <returns>string value with the category name</returns>
		public override string GetCategoryName()
		{
			return(LORVETEC.Data.ResourceHelper.GetString("Application.Category"));
		}

		/// <summary>Gets the parameters definition of the GPC</summary>
		/// <returns>cFieldsDef value with the parameters definition</returns>
		public override LORVETEC.Graphics.GeomEngine.cFieldsDef GetParametersDef()
		{
			LORVETEC.Graphics.GeomEngine.cFieldsDef moFieldsDef = new LORVETEC.Graphics.GeomEngine.cFieldsDef();
			
			// The five parameters are declared with type Unknown because their values are a
			// criteria object, an array of modules, or booleans. DoProcess casts each value to its
			// expected type.
			moFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef(
								"SelectionCriteriaModule",
								LORVETEC.Graphics.GeomEngine.ePropertyTypes.Unknown));
			moFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef(
								"GuardContour",
								LORVETEC.Graphics.GeomEngine.ePropertyTypes.Unknown));
			moFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef(
								"EliminatorModules",
								LORVETEC.Graphics.GeomEngine.ePropertyTypes.Unknown));
			moFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef(
								"WriteErrors",
								LORVETEC.Graphics.GeomEngine.ePropertyTypes.Unknown));
			moFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef(
								"GenerateErrorCodes",
								LORVETEC.Graphics.GeomEngine.ePropertyTypes.Unknown));
			return(moFieldsDef);
		}

		/// <summary>Initializes the parameters of the GPC</summary>
		public override void InitializeParameters()
		{
			// With both module parameters null, DoProcess throws the invalid-configuration error
			// until a criterion and at least one eliminator are set.
			GetParameter("SelectionCriteriaModule").Value = null;
			GetParameter("GuardContour").Value = (bool)(false);
			GetParameter("EliminatorModules").Value = null;
			GetParameter("WriteErrors").Value = (bool)(false);
			GetParameter("GenerateErrorCodes").Value = (bool)(false);
		}

		/// <summary>Executes the GPC</summary>
		/// <param name="pGisFiles">cGpcResult values with the GIS files to be processed</param>
		/// <param name="oEcfContext">Configuration context</param>
		/// <param name="progressDlg">Progress dialog to report to, may be null</param>
		/// <returns>Value with the result path or any other confirmation value</returns>
		public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles,
			LORVETEC.Catalog.GeoModel.cEcfConfiguration oEcfContext, 
			LORVETEC.Graphics.GeomEngine.cGpcProgressDlg progressDlg)
		{
			OnFinalize();
			// A null or empty input array is rejected before any parameter is read.
			if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
			{
				throw(new System.Exception(LORVETEC.Data.ResourceHelper.GetString("Application.InvalidInput")));
			}
			// The three boolean parameters must hold values, as InitializeParameters sets them; a
			// null value would fail on unboxing.
			IGPCEliminatorCriteria oSelectionCriteria = 
					(IGPCEliminatorCriteria)GetParameter("SelectionCriteriaModule").Value;
			bool bGuardedContour = (bool)GetParameter("GuardContour").Value;
			IGPCEliminatorModule[] pEliminators = 
					(IGPCEliminatorModule[])GetParameter("EliminatorModules").Value;
			bool bWriteErrors = (bool)GetParameter("WriteErrors").Value;
			bool bGenerateErrorCodes = (bool)GetParameter("GenerateErrorCodes").Value;
			if (oSelectionCriteria == null || pEliminators == null || pEliminators.Length == 0)
			{
				throw(new System.Exception(LORVETEC.Data.ResourceHelper.GetString("Application.InvalidConfig")));
			}
			// Every entry in EliminatorModules must actually be an IGPCEliminator. A criteria
			// module placed in the list makes this cast throw before any file is touched.
			cGPCEliminator.IGPCEliminator[] pConcreteEliminators =
					new cGPCEliminator.IGPCEliminator[pEliminators.Length];
			for (int n = 0; n < pEliminators.Length; n++)
			{
				pConcreteEliminators[n] = (cGPCEliminator.IGPCEliminator)pEliminators[n];
			}
			// Any failure inside the loop is reported on the progress dialog and then passed on to
			// the caller, so no results are dispatched.
			try
			{
				int nRecordsetLoop = 0;
				int nRecordsetCount = pGisFiles.GetLength(0);
				int nFeatureLoop = 0;
				int nFeatureCount = 0;
				cGpcResult oCurrentGpcResult = null;
				LORVETEC.Graphics.GeomEngine.cGisFile oCurrentGisFile = null;
				LORVETEC.Graphics.GeomEngine.cElement oCurrentElement = null;
				LORVETEC.Graphics.GeomEngine.cFeatureCursor oFeatureCursor = null;
				cGpcOutputBuffer oOutputBuffer = null;
				//Progress info init
				if (progressDlg != null)
				{
					progressDlg.Message = this.GetTitle() + " ...";
					progressDlg.PercentDone = 0;
				}
				//Recordset loop
				for(nRecordsetLoop = 0; nRecordsetLoop < nRecordsetCount; nRecordsetLoop++)
				{
					oCurrentGpcResult = pGisFiles[nRecordsetLoop];
					oCurrentGisFile = oCurrentGpcResult.GisFile;
					oFeatureCursor = oCurrentGisFile.FeatureCursor;
					nFeatureCount = oFeatureCursor.NumElements;
					//Initialize operations
					oSelectionCriteria.StartProcessing(oCurrentGisFile);
					foreach(IGPCEliminator oEliminator in pConcreteEliminators)
					{
						oEliminator.StartProcessing(oCurrentGisFile);
					}
					// When the guard is off, this map stays empty, which makes ProcessElement and
					// GetRecipientCandidates skip the contour check.
					System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mContourElements =
						new System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement>();
					if (bGuardedContour)
					{
						mContourElements =GetContourElements(oCurrentGisFile);
					}
					// mRecipientsMap holds merged copies keyed by recipient id, and their geometry
					// grows with each join. mEliminatedMap holds the parcels that were joined
					// away. mErrorList maps an id to its error code, and pSelfErroredElements
					// lists the failed parcels in the order they failed.
					System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mRecipientsMap =
						new System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement>();
					System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mEliminatedMap =
						new System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement>();
				
					System.Collections.Generic.Dictionary<int, int> mErrorList=
						new System.Collections.Generic.Dictionary<int, int>();
					System.Collections.Generic.List<LORVETEC.Graphics.GeomEngine.cElement> pSelfErroredElements =
						new System.Collections.Generic.List<LORVETEC.Graphics.GeomEngine.cElement>();
					//Feature loop

					if (progressDlg != null)
					{
						progressDlg.MainMessage = GetTitle() +
									System.Environment.NewLine +
									oCurrentGpcResult.OriginalSourceName;
					}

					for(nFeatureLoop = 0; nFeatureLoop < nFeatureCount; nFeatureLoop++)
					{
						// Guarded parcels are skipped. A parcel that already received joins is
						// given its merged geometry before selection, so a grown recipient can
						// itself be selected and joined onward.
						oCurrentElement = GetValidatedElement(oFeatureCursor,nFeatureLoop);
						if (oCurrentElement != null &&
							ProcessElement(oCurrentElement,mContourElements,mRecipientsMap))
						{
							//Only use selected parcels
							if (oSelectionCriteria.SelectParcel(oCurrentElement))
							{
								//Apply criteria
								LORVETEC.Graphics.GeomEngine.cElements pRecipientCandidates =
									GetRecipientCandidates(oCurrentGisFile,
									oCurrentElement,
									mContourElements,
									mRecipientsMap,
									mEliminatedMap);
								// A parcel with no usable touching neighbour gets NEIGHBOUR_ERROR.
								if (pRecipientCandidates != null &&
									((System.Collections.ArrayList)pRecipientCandidates).Count > 0)
								{	//Ensure that could be some of the parcels is marking to be deleted
									// Each eliminator receives the candidate list by ref and may
									// shrink or reorder it. The chain stops at the first veto or
									// empty list, so the flag reflects the last module that ran.
									bool bEliminationBanned = false;
									foreach(IGPCEliminator oEliminator in pConcreteEliminators)
									{
										bEliminationBanned = oEliminator.ProcessParcel(oCurrentElement,ref pRecipientCandidates);
										if (pRecipientCandidates == null ||
											((System.Collections.ArrayList)pRecipientCandidates).Count == 0 ||
											bEliminationBanned)
										{
											break;
										}
									}
									//Process
									if (pRecipientCandidates != null &&
										((System.Collections.ArrayList)pRecipientCandidates).Count > 0 &&
										!bEliminationBanned)
									{
										// The first remaining candidate becomes the recipient.
										// Copying it leaves the cursor's feature unchanged, and
										// when the candidate is a merged copy from mRecipientsMap,
										// its grown geometry is carried into the join.
										LORVETEC.Graphics.GeomEngine.cElement oRecipient = 
											new LORVETEC.Graphics.GeomEngine.cElement(pRecipientCandidates[0]);
										oRecipient.Geometry = oRecipient.MakeSpatialOperation(
											LORVETEC.Graphics.GeomEngine.eSpatialOperationTypes.Join,
											oCurrentElement);
										if(oRecipient.Geometry != null)
										{
											//Map the eliminated and recipient
											mEliminatedMap[oCurrentElement.id] = oCurrentElement;
											mRecipientsMap.Remove(oCurrentElement.id);
											mRecipientsMap[oRecipient.id] = oRecipient;
										}
										else
										{
											// A null geometry from the join leaves the maps
											// unchanged, so the parcel is still written as an
											// untouched element.
											mErrorList[oCurrentElement.id] = JOIN_ERROR;
											pSelfErroredElements.Add(oCurrentElement);
										}
									}
									else
									{ //Could't have any recepient
										// The candidates existed, but the eliminator chain emptied
										// them or vetoed the join.
										mErrorList[oCurrentElement.id] = CRITERIA_ERROR;
										pSelfErroredElements.Add(oCurrentElement);
									}
								}
								else
								{ //Could't have any recepient
									mErrorList[oCurrentElement.id] = NEIGHBOUR_ERROR;
									pSelfErroredElements.Add(oCurrentElement);
								}
							}
						}

						//Progress tracing
						if (progressDlg != null)
						{
							// Progress updates on every feature when there are fewer than 400,
							// otherwise on every 100th. The first pass covers 0 to 49 percent; for
							// example, with 1000 features, feature 500 gives 25.
							if(nFeatureCount < 400 || nFeatureLoop % 100 == 0) 
							{
								progressDlg.PercentDone =
									(int)((nFeatureLoop * 50.0) / nFeatureCount);

								progressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("Application.PromptWorking") +
									" " + progressDlg.PercentDone + " %  (" +
									nFeatureLoop + " ... " + nFeatureCount + ")";
							}
						}
					}
					// The output table definition copies the source fields and appends an integer
					// ErrorCode column. Any existing ErrorCode column is removed first so the name
					// is not added twice.
					LORVETEC.Graphics.GeomEngine.cFieldsDef oNewTableDef =
						new LORVETEC.Graphics.GeomEngine.cFieldsDef(
							oCurrentGisFile.Recordset.GetTableDef());
					LORVETEC.Graphics.GeomEngine.cFieldDef oErrorColumn =
						oNewTableDef[ERROR_CODE_FIELD];
					if (oErrorColumn != null)
					{
						oNewTableDef.Remove(oErrorColumn);
					}
					oErrorColumn =
						new LORVETEC.Graphics.GeomEngine.cFieldDef(
							ERROR_CODE_FIELD,
							LORVETEC.Graphics.GeomEngine.ePropertyTypes.Integer);
					oNewTableDef.Add(oErrorColumn);

					// The error-coded output is used only when GenerateErrorCodes is set and at
					// least one parcel failed. Otherwise elements are written as they are, without
					// the ErrorCode column. The error-coded case writes into a new, empty GIS file
					// derived from the current result.
					bool bUsingErrorDb = false;
					if (bGenerateErrorCodes && pSelfErroredElements.Count > 0)
					{	//Create the buffer to write the elements
						LORVETEC.Graphics.GeomEngine.cGisFile oErrorDb = 
							new LORVETEC.Graphics.GeomEngine.cGisFile(new LORVETEC.Graphics.GeomEngine.cElements(),false,oNewTableDef,false);
						oOutputBuffer = OutputBuffer.CreateInstance(
							new cGpcResult(oErrorDb,oCurrentGpcResult));
						bUsingErrorDb = true;
					}
					else
					{
						oOutputBuffer = OutputBuffer.CreateInstance(oCurrentGpcResult);
					}
					//Save the elements that were neither eliminated nor recipients
					for(nFeatureLoop = 0; nFeatureLoop < nFeatureCount; nFeatureLoop++)
					{	
						// The features are read again from the cursor, so the source geometry is
						// written for elements that were not joined. Eliminated parcels and
						// recipients are left out of this loop.
						oCurrentElement = GetValidatedElement(oFeatureCursor,nFeatureLoop);
						if (oCurrentElement != null)
						{
							LORVETEC.Graphics.GeomEngine.cElement oOperatedElement = null;
							mEliminatedMap.TryGetValue(oCurrentElement.id,out oOperatedElement);
							if (oOperatedElement == null)
							{
								mRecipientsMap.TryGetValue(oCurrentElement.id,out oOperatedElement);
							}
							if (oOperatedElement == null)
							{	//If is neither eliminated nor recipient, just add it with its errorcode
								if (bUsingErrorDb)
								{
									StoreElement(oCurrentElement,mErrorList,oNewTableDef,oOutputBuffer);
								}
								else
								{
									oOutputBuffer.Add(oCurrentElement);
								}
							}
						}
						//Progress tracing
						if (progressDlg != null)
						{
							if(nFeatureCount < 400 || nFeatureLoop % 100 == 0) 
							{
								// The second pass maps onto 50 to 99 percent; with 1000 features,
								// feature 500 gives 75.
								progressDlg.PercentDone =
									(int)((nFeatureLoop * 50.0) / nFeatureCount) + 50;

								progressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("Application.PromptWorking") +
									" " + progressDlg.PercentDone + " %  (" +
									nFeatureLoop + " ... " + nFeatureCount + ")";
							}
						}
					}
					//Save the recipient without guard contour
					foreach(LORVETEC.Graphics.GeomEngine.cElement oRecipient in mRecipientsMap.Values)
					{
						// Each recipient is written once, with its final merged geometry. A
						// recipient that earlier failed as a selected parcel keeps that error code
						// in mErrorList and is written with it.
						if (bUsingErrorDb)
						{
							StoreElement(oRecipient,mErrorList,oNewTableDef,oOutputBuffer);
						}
						else
						{
							oOutputBuffer.Add(oRecipient);
						}
					}
					//Save the errored elements in a new database
					if (bWriteErrors && pSelfErroredElements.Count > 0)
					{
						// The failed parcels go to a separate result whose OutputPath has \Errors
						// appended, and each carries its error code. A parcel listed there may
						// since have become a recipient.
						LORVETEC.Graphics.GeomEngine.cGisFile oErrorDb = 
							new LORVETEC.Graphics.GeomEngine.cGisFile(new LORVETEC.Graphics.GeomEngine.cElements(),false,oNewTableDef,false);
						cGpcResult oNewResult = new cGpcResult(oErrorDb,oCurrentGpcResult);
						oNewResult.OutputPath = oNewResult.OutputPath + @"\Errors";
						oOutputBuffer = OutputBuffer.CreateInstance(oNewResult);
						foreach(LORVETEC.Graphics.GeomEngine.cElement oError in pSelfErroredElements)
						{
							StoreElement(oError,mErrorList,oNewTableDef,oOutputBuffer);
						}
					}
					//Progress info
					if(progressDlg != null)
						progressDlg.Message = 
							System.String.Format(LORVETEC.Data.ResourceHelper.GetString("Application.PromptFinished"),
							oCurrentGisFile.Recordset.GetTableName(),nFeatureCount);
					//Stop operations
					oSelectionCriteria.StopProcessing();
					// The modules are released after each file. If an exception leaves the loop,
					// StopProcessing is not reached.
					foreach(IGPCEliminator oEliminator in pConcreteEliminators)
					{
						oEliminator.StopProcessing();
					}
				}
			}
			catch(System.Exception err)
			{
				if(progressDlg != null)
					progressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("Application.Error") +
						System.Environment.NewLine + err.Message;
				// The exception is rethrown unchanged after the message is shown. The finally
				// block still sets progress to 100.
				throw;
			}
			finally
			{
				if (progressDlg != null)
				{
					progressDlg.PercentDone = 100;
				}
			}
			// Dispatch returns the results collected by the output buffers created in the loop
			// above.
			return(OutputBuffer.Dispatch());
		}
		/// <summary>Gets an array of property pages objects available</summary>
		/// <returns>An array of property pages objects</returns>
		public override LORVETEC.Graphics.GeomEngine.IPropertyPage[] GetPropertyPages()
		{
			// The source field list is refreshed before the single property page is built, so the
			// page is created against the current table definition.
			FillCurrentTableDef();
			LORVETEC.Graphics.GeomEngine.IPropertyPage[] pPropertyPages = new LORVETEC.Graphics.GeomEngine.IPropertyPage[1];
			pPropertyPages[0] = new cGPCEliminatorPP(this);
			return(pPropertyPages);
		}
		#endregion
		
		/// <summary>
		/// This stays null until FillCurrentTableDef finds a source with a table definition, and it
		/// keeps its previous value when no source names are available.
		/// </summary>
		internal LORVETEC.Graphics.GeomEngine.cFieldsDef m_oCurrentFieldsDef = null;

		/// <summary>
		/// Only the first context source is opened, and its fields are copied one by one into a new
		/// definition. If GetTableDef throws, Close is not reached.
		/// </summary>
		private void FillCurrentTableDef()
		{
			string [] pSourceDatabases =  this.ContextSourceNames;
			if (pSourceDatabases != null && pSourceDatabases.GetLength(0) > 0)
			{
				LORVETEC.Graphics.GeomEngine.cGisFile oGisFile = new LORVETEC.Graphics.GeomEngine.cGisFile();
				oGisFile.Open(pSourceDatabases[0],true,false);
				LORVETEC.Graphics.GeomEngine.cFieldsDef oFieldsDef =oGisFile.Recordset.GetTableDef();
				if (oFieldsDef != null)
				{
					m_oCurrentFieldsDef =new LORVETEC.Graphics.GeomEngine.cFieldsDef();
					foreach(LORVETEC.Graphics.GeomEngine.cFieldDef oField in oFieldsDef)
					{
						m_oCurrentFieldsDef.Add(oField);
					}
				}
				oGisFile.Close();
			}
		}
		#region Private methods
		/// <summary>
		/// Returns the parcels that have at least one vertex not strictly inside the union of all
		/// parcels; these are the guarded outer parcels. In a 3 by 3 grid of squares, only the
		/// centre square has all four vertices inside, so the other eight are guarded.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> GetContourElements(
			LORVETEC.Graphics.GeomEngine.cGisFile oGisFile)
		{
			System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mreturn =
				new System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement>();
			LORVETEC.Graphics.GeomEngine.cElement oUnion = null;
			LORVETEC.Graphics.GeomEngine.cElements pElements = new LORVETEC.Graphics.GeomEngine.cElements();
			// The union starts from a copy of the first parcel and then joins all the copies; an
			// empty file has no contour.
			for(int n = 0; n < oGisFile.FeatureCursor.NumElements; n++)
			{
				LORVETEC.Graphics.GeomEngine.cElement oCurrent =
					oGisFile.FeatureCursor.GetElement(n,true); 
				// Copies are kept because each cursor element is released at the end of its step.
				pElements.Add(new LORVETEC.Graphics.GeomEngine.cElement(oCurrent));
				if (oUnion == null)
				{	//Initialize
					oUnion = new LORVETEC.Graphics.GeomEngine.cElement(oCurrent);
				}
				oGisFile.FeatureCursor.ReleaseElement(n);
			}
			if (oUnion == null)
			{
				return(mreturn);
			}
			// The copy of the first parcel is joined with all the copies, itself included, to form
			// the union.
			oUnion.Geometry = oUnion.MakeSpatialOperation(
				LORVETEC.Graphics.GeomEngine.eSpatialOperationTypes.Join,pElements);
			//Fill contour list
			for(int n = 0; n < oGisFile.FeatureCursor.NumElements; n++)
			{
				bool bIsContoured = true;
				LORVETEC.Graphics.GeomEngine.cElement oCurrent =
					oGisFile.FeatureCursor.GetElement(n,true); 
				// A parcel with no points never clears the flag, so it is not treated as contour.
				for(int p = 0; p < oCurrent.Geometry.NumPoints; p++)
				{
					int nSpatialEvalResult = oUnion.IsPointIn(oCurrent.Geometry.pPoints[p]);
					if (nSpatialEvalResult != CNS_DENTRO)
					{
						bIsContoured = false;
						break;
					}
				}
				if (!bIsContoured)
				{
					mreturn.Add(oCurrent.id,oCurrent);
				}
				oGisFile.FeatureCursor.ReleaseElement(n);
			}
			return(mreturn);
		}
		/// <summary>
		/// Returns false for guarded parcels. For a parcel that has already received joins, this
		/// also overwrites the element's geometry with the merged one.
		/// </summary>
		private bool ProcessElement(LORVETEC.Graphics.GeomEngine.cElement oElement,
			System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mForbiddenElements,
			System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mRecipients)
		{
			bool bReturn = true;
			//Only process non contoured elements
			if (mForbiddenElements.Count > 0)
			{
				LORVETEC.Graphics.GeomEngine.cElement oContour = null;
				bReturn = !mForbiddenElements.TryGetValue(oElement.id,out oContour);
			}
			if (bReturn)
			{
				LORVETEC.Graphics.GeomEngine.cElement oParentElement = null; 
				if (mRecipients.TryGetValue(oElement.id,out oParentElement))
				{
					oElement.Geometry = oParentElement.Geometry;
				}
			}
			return(bReturn);
		}
		private LORVETEC.Graphics.GeomEngine.cElements GetRecipientCandidates(
			LORVETEC.Graphics.GeomEngine.cGisFile oGisFile,
			LORVETEC.Graphics.GeomEngine.cElement oElement,
			System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mForbiddenElements,
			System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mRecipients,
			System.Collections.Generic.Dictionary<int, LORVETEC.Graphics.GeomEngine.cElement> mEliminated)
		{
			// The touch search runs against the file's stored geometry. If it finds nothing, null
			// is returned without checking the merged recipients.
			LORVETEC.Graphics.GeomEngine.cElements pRecipients = oGisFile.Search(oElement,
				LORVETEC.Graphics.GeomEngine.eSearchingModes.Touches,"");
			LORVETEC.Graphics.GeomEngine.cElements pApplicableRecipients = null;
			if (pRecipients != null && ((System.Collections.ArrayList)pRecipients).Count > 0)
			{
				pApplicableRecipients = new LORVETEC.Graphics.GeomEngine.cElements();
				LORVETEC.Graphics.GeomEngine.cElement oRecipient =null;
				for(int n = 0; n < ((System.Collections.ArrayList)pRecipients).Count; n++)
				{
					// Self, guarded, eliminated and already-merged parcels are filtered out.
					// Merged parcels are excluded here because their stored geometry is stale, and
					// they are re-added below by testing their grown geometry instead.
					bool bValid = (pRecipients[n].id != oElement.id);
					if (bValid)
						bValid = !mForbiddenElements.TryGetValue(pRecipients[n].id, out oRecipient);
					if (bValid)
						bValid = !mEliminated.TryGetValue(pRecipients[n].id, out oRecipient);
					if (bValid)
						bValid = !mRecipients.TryGetValue(pRecipients[n].id, out oRecipient);
					if (bValid)
					{
						((System.Collections.ArrayList)pApplicableRecipients).Add(pRecipients[n]);
					}
				}
				// Merged recipients come after the direct neighbours, so an untouched neighbour is
				// at index 0 unless an eliminator reorders the list.
				foreach(LORVETEC.Graphics.GeomEngine.cElement oResultingElement in mRecipients.Values)
				{
					if (oResultingElement.Geometry != null && oElement.id != oResultingElement.id &&
						oElement.CheckSpatial(LORVETEC.Graphics.GeomEngine.eSearchingModes.Touches,
						oResultingElement))
					{
						((System.Collections.ArrayList)pApplicableRecipients).Add(oResultingElement);
					}
				}
			}
			return(pApplicableRecipients);
		}
		/// <summary>
		/// Rebuilds the element with the output table's properties and copies values by field name,
		/// so source fields missing from that table are dropped. It then sets ErrorCode.
		/// </summary>
		private void StoreElement(LORVETEC.Graphics.GeomEngine.cElement oElement,
									System.Collections.Generic.Dictionary<int, int> mErrors,
									LORVETEC.Graphics.GeomEngine.cFieldsDef oTableDef,
									cGpcOutputBuffer oOutputBuffer)
		{
			LORVETEC.Graphics.GeomEngine.cElement oNewErroredElement =
				new LORVETEC.Graphics.GeomEngine.cElement(oElement);
			oNewErroredElement.pProperties = oTableDef.ToProperties();
			foreach(LORVETEC.Graphics.GeomEngine.cProperty oOldProperty in oElement.pProperties)
			{
				LORVETEC.Graphics.GeomEngine.cProperty oErroredProperty =
					oNewErroredElement.GetProperty(oOldProperty.Name);
				if (oErroredProperty != null)
				{
					oErroredProperty.Value = oOldProperty.Value;
				}
			}
			int nErrorCode = 0;
			// When the id has no entry, TryGetValue sets the code to 0.
			mErrors.TryGetValue(oElement.id, out nErrorCode);
			oNewErroredElement.GetProperty(ERROR_CODE_FIELD).Value =
				nErrorCode;
			oOutputBuffer.Add(oNewErroredElement);
		}
		#endregion
	}
}
