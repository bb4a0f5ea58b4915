/*
 * Routes geometry elements from source GIS files into output files grouped by feature class.
 * cFamilyGroupFile is a hashtable keyed by the lower-cased feature class name, and its SaveElement
 * resolves that name, then creates or reuses a cFamilyFile. The cFamilyFile picks one of four
 * destination slots (point, line, polygon, multipatch) and creates that output cGisFile on first
 * use from a merged field definition. Each element is then cloned, its properties are remapped
 * onto the destination fields, its id fields are filled, an SRS conversion handler is attached if
 * the reference systems differ, and it is appended. SaveAndClose on the group, which the
 * finalizers also call, saves and closes every output and empties the table.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Drawing;
using Collections = System.Collections;

using LORVETEC.Data;
using LORVETEC.Graphics.Utilities;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.Utilities
{
	#region Aux Class
	/// <summary>
	/// Represents a file wich is member of a cFamilyGroupFile.
	/// </summary>
	internal class cFamilyFile
	{
		/// <summary>
		/// The container family.
		/// </summary>
		public cFamilyGroupFile Container;
		
		/// <summary>
		/// Output path for this feature class: the group's base name with its table name replaced
		/// by the class name.
		/// </summary>
		private string m_sOutputName;
		/// <summary>
		/// Lower-cased feature class name, the same key this object has in its container.
		/// </summary>
		private string m_sKeyFile;
		
		/// <summary>
		/// Destination files indexed 0 point, 1 line, 2 polygon, 3 multipatch; a slot stays null
		/// until an element needs it.
		/// </summary>
		private cGisFile[]     m_pDstFiles  = new cGisFile[4];
		/// <summary>
		/// Per-slot field definitions used when the group has no shared base definitions;
		/// PopulateTableDef fills and widens them.
		/// </summary>
		private cFieldsDef[]   m_pTableDefs = new cFieldsDef[4];
		/// <summary>
		/// Set once a multipart source has been split by element type; from then on slots 0 to 2
		/// get the _pnt, _lns and _pol suffixes.
		/// </summary>
		private bool		   m_bNeedSuffixed;
		private bool		   m_bTransformSRID_Linked;
		/// <summary>
		/// Destination files that already have the SRS conversion handler attached, so it is added
		/// once per file.
		/// </summary>
		private ArrayList	   m_pTransformLinkedFiles = new ArrayList();

		private cFamilyFile()
		{
		}

		public cFamilyFile(cFamilyGroupFile oContainer, string sKeyFile, string sOutputName)
		{
			Container    = oContainer;
			m_sKeyFile   = sKeyFile;
			m_sOutputName = sOutputName;
		}
		/// <summary>
		/// Runs with false, so the .tl3x companion files are kept when cleanup happens through the
		/// finalizer.
		/// </summary>
		~cFamilyFile()
		{
			SaveAndClose(false);
		}
		/// <summary>
		/// After this runs m_pDstFiles is null, so NumFiles returns 0 and GetFile cannot be used on
		/// this instance again.
		/// </summary>
		public void SaveAndClose(bool bDeleteSpatialFiles)
		{
			if (m_pDstFiles != null)
			{
				string sSourceName;
				foreach (cGisFile oFile in m_pDstFiles)
				{
					if (oFile !=null && oFile.IsOpen())
					{
						// The name is read before Dispose so the .tl3x companion can still be
						// found and deleted afterwards.
						sSourceName = oFile.SourceName;
						oFile.Save();
						oFile.Close();
						oFile.Dispose();

						if (bDeleteSpatialFiles && File.Exists(sSourceName + ".tl3x"))
						{
							File.Delete(sSourceName + ".tl3x");
						}
					}
				}
				m_pDstFiles = null;
			}
		}
		public void SaveAndClose()
		{
			SaveAndClose(false);
		}

		#region Properties
		public string KeyFile
		{
			get { return m_sKeyFile; }
		}
		/// <summary>
		/// Counts only slots that hold an open file, from 0 to 4.
		/// </summary>
		public int NumFiles
		{
			get 
			{ 
				int iNumFiles = 0;

				if (m_pDstFiles != null)
				{
					foreach (cGisFile oFile in m_pDstFiles)
					{
						if (oFile != null && oFile.IsOpen())
						{
							iNumFiles++;
						}
					}
				}
				return iNumFiles;
			}
		}
		#endregion

		/// <summary>
		/// Size limit in bytes (FileInfo.Length) at which a DGN output is closed and a new one is
		/// started on the next element.
		/// </summary>
		public static int CNS_MAX_DGN_FILESIZE = 30000000;

		private cGisFile CreateFile(cGisFile oOwnerFile, int indexFile, eShapeFileType eShapeType, 
			cFieldsDef oTableDef, cFieldsDef[] pTableDef)
		{
			string sOutput  = m_sOutputName;
			Hashtable Params;
			
			// The multipatch slot never gets a suffix; for example, a line element from a
			// multipart source turns table "roads" into "roads_lns".
			if (indexFile != 3 && m_bNeedSuffixed)
			{
				switch (indexFile)
				{
					case 0: sOutput = IGisRecordset.ReplaceTableName(sOutput,IGisRecordset.ExtractTableName(sOutput) + "_pnt");  break;
					case 1: sOutput = IGisRecordset.ReplaceTableName(sOutput,IGisRecordset.ExtractTableName(sOutput) + "_lns");  break;
					case 2: sOutput = IGisRecordset.ReplaceTableName(sOutput,IGisRecordset.ExtractTableName(sOutput) + "_pol");  break;
				}
			}

			// Case-insensitive match against the source file, so writing would hit the input; the
			// user is warned and "_dup" is appended to the table name.
			if (String.Compare(sOutput, oOwnerFile.SourceName,true) == 0)
			{
				System.Windows.Forms.MessageBox.Show(String.Format(ResourceHelper.GetString("Application.PromptDuplicateSourceName"),sOutput),ResourceHelper.GetString("Application.Title"),System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);	
				sOutput = IGisRecordset.ReplaceTableName(sOutput,IGisRecordset.ExtractTableName(sOutput) + "_dup");
			}

			Params = Container.UserParameters;

			cEcfConfiguration EcfContext = Container.EcfContext;
			if (EcfContext != null  &&  EcfContext.IsOpen())
			{
				// The caller's table is cloned (a shallow copy) before EcfContext is added, so the
				// shared UserParameters hashtable is not changed.
				if (Params == null  ||  ! Params.ContainsKey("EcfContext"))
				{
					Params = Params != null ? Params.Clone() as Hashtable : new Hashtable();
					Params.Add("EcfContext", EcfContext);
				}
			}

			cGisFile oFile = new cGisFile();
			// The third argument is true unless the group forces 2D output.
			oFile.Create(sOutput, eShapeType, ! Container.Mustbe2D, oTableDef, Params);

			// A source marked Transformed passes its transformers on, so the output applies the
			// same coordinate transformation.
			if (oOwnerFile != null  &&  (oOwnerFile.State & eGeometryStates.Transformed) != 0  )
				oFile.AssignTransformers(oOwnerFile);

			return oFile;
		}       

		/// <summary>
		/// The slot is chosen in two steps. If the group's output shape is multipart, everything
		/// goes to slot 3. Otherwise the source recordset's shape decides, and a multipart source
		/// is split by element type. For example, a polygon element from a multipart source goes to
		/// slot 2, shape Polygon. An element of any other type keeps slot 3.
		/// </summary>
		public cGisFile GetFile(cElement oElement, cGisFile oOwnerFile, out eShapeFileType eOutputShape)
		{
			int          indexFile = 3;                  //MultiPatch

			eOutputShape = eShapeFileType.MultiPatch;			
			if (! IGisRecordset.IsMulPartType(Container.OutputShape))
			{
				eShapeFileType eShape = oOwnerFile.Recordset.GetShapeType();
				if (IGisRecordset.IsPointType(eShape))
				{
					indexFile = 0;
					eOutputShape = eShapeFileType.Point;
				}
				else if (IGisRecordset.IsLineType(eShape))
				{
					indexFile = 1;
					eOutputShape = eShapeFileType.Line;
				}
				else if (IGisRecordset.IsPolygonType(eShape))
				{
					indexFile = 2;
					eOutputShape = eShapeFileType.Polygon;
				}
				else if (IGisRecordset.IsMulPartType(eShape))
				{
					if (oElement.Type == eGeometryTypes.Point)
					{
						indexFile = 0;
						eOutputShape = eShapeFileType.Point;
					}
					else if (oElement.Type == eGeometryTypes.Line)
					{
						indexFile = 1;
						eOutputShape = eShapeFileType.Line;
					}
					else if (oElement.Type == eGeometryTypes.Polygon)
					{
						indexFile = 2;
						eOutputShape = eShapeFileType.Polygon;
					}
					m_bNeedSuffixed = true;
				}
				// This writes to the shared container, so every family file in the group sees the
				// shape picked for the latest point, line or polygon element.
				if (indexFile != 3)
					Container.OutputShape = eOutputShape;
			}

			// DGN rollover: once the current file reaches CNS_MAX_DGN_FILESIZE it is saved, closed
			// and cleared, so the block below creates a new file through CreateFile.
			cGisFile oFile = m_pDstFiles[indexFile];
			if (oFile != null  &&  oFile.SourceType == eSourceTypes.DgnsFile)
			{
				FileInfo _info = new FileInfo(oFile.SourceName);
				if (_info != null  &&  _info.Length >= CNS_MAX_DGN_FILESIZE)
				{
					oFile.Save();
					oFile.Close();
					oFile.Dispose();

					m_pDstFiles[indexFile] = oFile = null;	        
				}
			}	

			if (oFile == null)
			{
				cFieldsDef      oTableDef = null;
				cFieldsDef[]    pTableDef = null;

				// In AllToOne mode with shared base definitions, every family file uses the
				// group's definitions. Otherwise this object's own definitions are widened with
				// the current element's properties.
				if (Container.OutputType == eOutputTypes.AllToOne  &&  Container.TableBaseDefs != null)
				{
					pTableDef = Container.TableBaseDefs;
				}
				else
				{
					pTableDef = m_pTableDefs;
					cFamilyGroupFile.PopulateTableDef(Container.Formatter, oOwnerFile, oElement.pProperties, eOutputShape, Container.IgnoreCmpxFields, pTableDef);
				}

				oTableDef = pTableDef[indexFile];		// porque es el que usa en CreateFile

				m_pDstFiles[indexFile] = oFile = CreateFile(oOwnerFile, indexFile, eOutputShape, oTableDef, pTableDef);
			}

			return oFile;
		}

		public bool SaveElement(cElement oElement, cGisFile oOwnerFile, cEcfConfiguration.cFeature oEcfFeature)
		{
			// Transformed geometry is copied so that later changes do not reach the caller's
			// element; otherwise geometry and properties are shared by reference.
			oElement = oElement.Clone((oElement.State & eGeometryStates.Transformed) != 0 ? eAssignDataModes.Clone : eAssignDataModes.Reference, eAssignDataModes.Reference);

			cProperty       oProperty;
			eShapeFileType  eDstShapeType;
			cGisFile        oDstFile     = GetFile(oElement, oOwnerFile, out eDstShapeType);
			cProperty[]     pDstElementTableDef  = oElement.pProperties;

			// Properties are replaced by the destination schema and values are copied by name, so
			// source fields the destination lacks are dropped.
			oElement.pProperties = oDstFile.Recordset.GetTableDef().ToProperties();

			foreach (cProperty oSrcProperty in pDstElementTableDef)
			{
				if ((oProperty = oElement.GetProperty(oSrcProperty.Name)) != null)
				{
					oProperty.Value = oSrcProperty.Value;
				}
			}


			int  indexProperty;
			// Fields the source lacks get generated values: Feature takes the element's idFeature,
			// and mstable defaults to 999.
			if (cProperty.IndexOfProperty("Feature", pDstElementTableDef) == -1)            // es para el ECF.
			{
				if ((indexProperty = cProperty.IndexOfProperty("Feature", oElement.pProperties)) != -1)
				{
					oElement.pProperties[indexProperty].Value = oElement.idFeature;
				}
			}
			
			if (cProperty.IndexOfProperty("mstable", pDstElementTableDef) == -1)            // Los destinos no
			{
				if ((indexProperty = cProperty.IndexOfProperty("mstable", oElement.pProperties)) != -1)
				{
					oElement.pProperties[indexProperty].Value = 999;		// valor por defecto
				}
			}
			// mslink and ObjectID stand in for each other. If the source has ObjectID 42 but no
			// mslink, the destination mslink becomes 42; if it has neither, it becomes 0.
			if (cProperty.IndexOfProperty("mslink", pDstElementTableDef) == -1)             // Los destinos no
			{
				if ((indexProperty = cProperty.IndexOfProperty("mslink", oElement.pProperties)) != -1)
				{
					oElement.pProperties[indexProperty].Value = (indexProperty =   
						cProperty.IndexOfProperty("ObjectID",pDstElementTableDef)) != -1 ?
						pDstElementTableDef[indexProperty].Value :
						0;										                    // valor por defecto
				}
			}

			if (cProperty.IndexOfProperty("ObjectID",pDstElementTableDef) == -1)            // Los destinos no
			{
				if ((indexProperty = cProperty.IndexOfProperty("ObjectID", oElement.pProperties)) != -1)
				{
	                oElement.pProperties[indexProperty].Value = (indexProperty =                  
						cProperty.IndexOfProperty("mslink", pDstElementTableDef)) != -1 ? 
						pDstElementTableDef[indexProperty].Value :
						0;									                    // valor por defecto
				}
			}

			// Normalization runs after the defaults above, so the ECF feature sees the filled
			// destination properties.
			if (oEcfFeature != null)
			{
				oEcfFeature.NormalizeProperties(oElement, oDstFile);
			}

			//Si el elemento es un punto y se le genera un multipatch (es el unico q acepta los ICM)
			//le asigna el estado q corresponda
			if ( (oElement.Type == eGeometryTypes.Point) && (eDstShapeType == eShapeFileType.MultiPatch) )
			{
				// A non-empty symbol marks the point as a Cell, and text is checked only when
				// there is no symbol, so Cell takes priority over Text.
				cProperty symbol = oElement.GetProperty("symbol");
				if ( (symbol != null) && (symbol.Value != null) && (symbol.Value.ToString().Length>0) ) 
					oElement.State |= eGeometryStates.Cell;
				else
				{
					cProperty text = oElement.GetProperty("text");
					if ( (text != null) && (text.Value != null) && (text.Value.ToString().Length>0) ) 
						oElement.State |= eGeometryStates.Text;
				}
			}

			// Conversion is set up only when both SRS values are positive and they differ; a zero
			// or negative SRS on either side skips it.
			if (oOwnerFile.SRS > 0  && oDstFile.SRS > 0  &&  oOwnerFile.SRS != oDstFile.SRS )
			{
				int inputsSRID = oOwnerFile.SRS;
                int outputSRID = oDstFile.SRS;

				oElement = oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
				// The handler is attached once per destination file, and its captured SRIDs come from
				// the first element in that file that needed reprojection. Later elements are converted with
				// those same values.
				if (! m_pTransformLinkedFiles.Contains(oDstFile))
				{
					m_pTransformLinkedFiles.Add(oDstFile);
					// The handler converts cElement objects in place from input to output SRID and
					// returns any other object unchanged.
					oDstFile.OnResetTransform += new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler
						(delegate(IGorgObject oObject)
						 {
							 if (oObject is LORVETEC.Graphics.GeomEngine.cElement)                        
								 SystemConverter.TransformSRS(inputsSRID, outputSRID, (LORVETEC.Graphics.GeomEngine.cElement)oObject);                                                        
							 return oObject;
						 });
					m_bTransformSRID_Linked = true;
				}
			}

			if (oDstFile != null)
			{
				// AppendElement returns null on failure, which gives false; on success the
				// cursor's element is released by id.
				if ((oElement = oDstFile.AppendElement(oElement,true)) != null)
				{
					oDstFile.FeatureCursor.ReleaseElement(oElement.id);
					return true;
				}
			}
			return false;
		}
	}
//--------------------------------------------------------------------------------------
	/// <summary>
	/// A hashtable container th the family cFamilyFile.
	/// </summary>
	internal class cFamilyGroupFile : Hashtable
	{
		/// <summary>
		/// Defines the behavior of the output.
		/// </summary>
		public eOutputTypes OutputType;

		/// <summary>
		/// Shared per-slot field definitions used by every family file when OutputType is AllToOne;
		/// null means each family file builds its own.
		/// </summary>
		public cFieldsDef[]	TableBaseDefs;

		/// <summary>
		/// The name of the ouput file
		/// </summary>
		public string		OutputBaseName;

		/// <summary>
		/// The feature shape to use at "All to One" output.
		/// </summary>
		public eShapeFileType OutputShape;

		/// <summary>
		/// The feature to use at "All to One" output.
		/// </summary>
		public string		DefaultFeature;

		/// <summary>
		/// An optional formatter.
		/// </summary>
		public IGisFileFormatter Formatter;

		/// <summary>
		/// An optional ECF formatter.
		/// </summary>
		public cEcfConfiguration EcfContext;

		/// <summary>
		/// The optional Parameters to pass to the recordsets of the outupt files.
		/// </summary>
		public Hashtable UserParameters;

		/// <summary>
		/// Mustbe2D makes new outputs 2D; IgnoreCmpxFields keeps only geometric and normal-type
		/// fields in the output definitions.
		/// </summary>
		public bool Mustbe2D;
		public bool IgnoreCmpxFields;

		#region Constructors
		private cFamilyGroupFile()
		{
		}
		/// <summary>
		/// Output becomes AllToEcf when an ECF context is given and AllToOne otherwise; the output
		/// shape is derived from the output name's source type.
		/// </summary>
		public cFamilyGroupFile(string sOutputName, cGisFile oSourceFile, cFieldsDef[] pTableBaseDefs, bool bMustbe2D, bool bIgnoreCmpxFields, IGisFileFormatter oFormatter, cEcfConfiguration oEcfContext, Hashtable oUserParameters)
			: this(sOutputName, 
			(oEcfContext !=null) ? eOutputTypes.AllToEcf : eOutputTypes.AllToOne,
			CalculateOutputShape(sOutputName),
			pTableBaseDefs, bMustbe2D, bIgnoreCmpxFields, oFormatter, oEcfContext, oUserParameters)
		{
		}

		public cFamilyGroupFile(string sOutputBaseName, eOutputTypes eOutputType, eShapeFileType eOutputShape, 
								cFieldsDef[] pTableBaseDefs, bool bMustbe2D, bool bIgnoreCmpxFields,
								IGisFileFormatter oFormatter, cEcfConfiguration oEcfContext, Hashtable oUserParameters)
		{
			OutputBaseName	= sOutputBaseName;
			OutputType		= eOutputType;
			OutputShape		= eOutputShape;
		    TableBaseDefs= pTableBaseDefs;
			EcfContext		= oEcfContext;
			Formatter		= oFormatter;
			Mustbe2D		= bMustbe2D;
			IgnoreCmpxFields = bIgnoreCmpxFields;
			UserParameters	= oUserParameters;

			// An AllToOne base name whose table name is empty or "*" switches to OneToOne, where
			// each source table becomes its own feature class.
			if (OutputType == eOutputTypes.AllToOne)
			{
				if ( (DefaultFeature = IGisRecordset.ExtractTableName(OutputBaseName)) != null && (DefaultFeature.Length == 0 || DefaultFeature == "*") )
				{
					OutputType  = eOutputTypes.OneToOne;
					DefaultFeature = null;
				}
			}
			else
			{
				DefaultFeature = null;
			}

		}
		~cFamilyGroupFile()
		{
			SaveAndClose(false);
		}
		#endregion

		/// <summary>
		/// Close all the ouput files.
		/// </summary>
		/// <param name="bDeleteSpatialFiles"></param>
		public void SaveAndClose(bool bDeleteSpatialFiles)
		{
			// Each family file is closed and then the table is cleared, so a later SaveElement
			// starts new family files.
			if (Count > 0)
			{
				foreach (cFamilyFile oFile in Values)
				{
					if (oFile != null)
					{
						oFile.SaveAndClose(bDeleteSpatialFiles);
					}
				}
				Clear();
			}
		}
		/// <summary>
		/// Close all the ouput files.
		/// </summary>
		public void SaveAndClose()
		{
			SaveAndClose(false);
		}
		/// <summary>
		/// Builds the definition for one slot. The input file's fields are merged with element
		/// properties whose names are not yet present. The slot is chosen the same way as in
		/// GetFile, and the optional formatter is applied. The result is then merged into an
		/// existing slot definition, adding only new names, or it becomes the slot's new
		/// definition. Complex fields are filtered out when bIgnoreCmpxFields is set.
		/// </summary>
		public static void PopulateTableDef(IGisFileFormatter oFormatter, cGisFile oInputFile, cProperty[] pInputElementTableDef, eShapeFileType eOutputShape, bool bIgnoreCmpxFields, cFieldsDef[] pOutputTableDefs)
		{
			int indexFile = 3;           // MultiPatch;

			cFieldsDef			oTableDef      = oInputFile.GetTableDef();

			if (pInputElementTableDef != null)
			{
				foreach (cFieldDef oNewData in new cFieldsDef(pInputElementTableDef))
				{
					if (oTableDef[oNewData.Name] == null)
					{
						oTableDef.Add(new cFieldDef(oNewData));
					}
				}
			}

			if (! IGisRecordset.IsMulPartType(eOutputShape))
			{
				eShapeFileType eShape = oInputFile.Recordset.GetShapeType();
				if (IGisRecordset.IsPointType(eShape))
				{
					indexFile = 0;
				}
				else if (IGisRecordset.IsLineType(eShape))
				{
					indexFile = 1;
				}
				else if (IGisRecordset.IsPolygonType(eShape))
				{
					indexFile = 2;
				}
				else if (IGisRecordset.IsMulPartType(eShape))
				{
					// For a multipart input, the slot comes from eOutputShape, which GetFile has
					// already set from the element type.
					if (IGisRecordset.IsPointType(eOutputShape))
					{
						indexFile = 0;
					}
					else if (IGisRecordset.IsLineType(eOutputShape))
					{
						indexFile = 1;
					}
					else if (IGisRecordset.IsPolygonType(eOutputShape))
					{
						indexFile = 2;
					}
				}
			}

			if (oFormatter != null)
			{
				oTableDef = oFormatter.MakeMyFormat(oTableDef,oInputFile);
			}

			if (pOutputTableDefs[indexFile] != null)
			{
				cFieldsDef  _FilteredBaseDef = pOutputTableDefs[indexFile];
				foreach (cFieldDef oNewData in oTableDef)
				{
					if (!bIgnoreCmpxFields || oNewData.IsGeometricType() || oNewData.IsNormalType())
					{
						if (_FilteredBaseDef[oNewData.Name] == null)
						{
							_FilteredBaseDef.Add(new cFieldDef(oNewData));
						}
					}
				}
			}
			else
			{
				if (bIgnoreCmpxFields)
				{
					cFieldsDef   oFilteredDef = new cFieldsDef();
					foreach (cFieldDef oNewData in oTableDef)
					{
						if (!bIgnoreCmpxFields || oNewData.IsGeometricType() || oNewData.IsNormalType())
						{
							oFilteredDef.Add(new cFieldDef(oNewData));
						}
					}
					pOutputTableDefs[indexFile] = oFilteredDef;
				}
				else
				{
					pOutputTableDefs[indexFile]  = new cFieldsDef(oTableDef);
				}
			}
		}

		/// <summary>
		/// Resolves the feature class name. AllToOne uses DefaultFeature and the other modes use
		/// the source table name. AllToEcf uses the ECF feature's second class when there are two
		/// or more, otherwise its first. Returns false if the ECF context has no feature for the
		/// element, or if the name is null or empty.
		/// </summary>
		public bool SaveElement(cElement oElement, cGisFile oOwnerFile, out cFamilyFile oFamilyFile, out cEcfConfiguration.cFeature oEcfFeature)
		{
			oEcfFeature = null;
			oFamilyFile = null;
			
			string sFeatureClass = DefaultFeature;
			if (OutputType != eOutputTypes.AllToOne)
			{
				sFeatureClass = oOwnerFile.Recordset.GetTableName();
			}

			/* Con ECF */
			if (EcfContext != null)
			{
				oEcfFeature = EcfContext.GetFeature(oElement, oOwnerFile);

				if (oEcfFeature == null)
					return false;

				if (OutputType == eOutputTypes.AllToEcf)
				{
					if (oEcfFeature.FeatureClasses != null)
					{   
														                                            // Usa la clase codificadora si esta presente, o sino la clase original
						string[] pFeaturesClass = oEcfFeature.FeatureClasses;
						sFeatureClass = pFeaturesClass.GetLength(0) > 1 ? pFeaturesClass[1] : pFeaturesClass[0];
					}
				}
			}

			if (sFeatureClass == null  ||  sFeatureClass.Length <= 0)
			{
				return false;
			}

			// Keys are lower-cased, so "Roads" and "ROADS" share one family file, whose output
			// name uses the spelling first seen.
			string sFeatureKey  = sFeatureClass.ToLower();
			if (!ContainsKey(sFeatureKey))
			{
				string sOutputName = IGisRecordset.ReplaceTableName(this.OutputBaseName, sFeatureClass);
				oFamilyFile = new cFamilyFile(this, sFeatureKey, sOutputName);
				Add(sFeatureKey, oFamilyFile);
			}
			else
			{
				oFamilyFile = (cFamilyFile)this[sFeatureKey];
			}
			if (oFamilyFile == null)
			{
				return false;
			}
			else
			{
				return oFamilyFile.SaveElement(oElement, oOwnerFile, oEcfFeature);
			}
		}
		/// <summary>
		/// Overloads that discard the family file and ECF feature outputs.
		/// </summary>
		public bool SaveElement(cElement oElement, cGisFile oOwnerFile, out cFamilyFile oFamilyFile)
		{
			cEcfConfiguration.cFeature  oEcfFeature;
			return SaveElement(oElement,oOwnerFile, out oFamilyFile,out oEcfFeature);
		}
		public bool SaveElement(cElement oElement, cGisFile oOwnerFile )
		{
			cFamilyFile oFamilyFile;
			cEcfConfiguration.cFeature  oEcfFeature;
			return SaveElement(oElement,oOwnerFile, out oFamilyFile, out oEcfFeature);
		}

		/// <summary>
		/// Compute the type file shape from the the shape type of a file
		/// </summary>
		/// <param name="sOutputName">Name to the file to asess.</param>
		/// <returns>The type-shape found.</returns>
		public static eShapeFileType CalculateOutputShape(string sOutputName)
		{
			eShapeFileType  eOutputShape;
			
			// CAD-style, KML and similar outputs map to MultiPatch, which sends every element to
			// slot 3. Unknown types give NullShape.
			eSourceTypes  eType  = IGisRecordset.TypeOfSource(sOutputName);
			switch (eType)
			{
					case  eSourceTypes.KmlsFile:
					case  eSourceTypes.FiccFile:
					case  eSourceTypes.DwgsFile:
					case  eSourceTypes.DvssFile:
					case  eSourceTypes.DxfsFile:
					case  eSourceTypes.DgnsFile:
					case  eSourceTypes.DigiFile:		eOutputShape = eShapeFileType.MultiPatch;  break;

					case  eSourceTypes.MdtsFile:		eOutputShape = eShapeFileType.PolygonZ;    break;

					case  eSourceTypes.GpntFile:		eOutputShape = eShapeFileType.Point;	   break;

					case  eSourceTypes.PxyzFile:		eOutputShape = eShapeFileType.PointZ;      break;

					default:                            eOutputShape = eShapeFileType.NullShape;   break;
			}
			return eOutputShape;
		}
	}
	#endregion
}
