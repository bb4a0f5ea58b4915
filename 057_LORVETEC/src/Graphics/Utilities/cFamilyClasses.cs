/*
 * Writes geographic elements into output files that are grouped first by table name and then by
 * geometry kind. cFamilyGroupFile is a Hashtable that maps a lower-cased table name to a
 * cFamilyFile, and it decides which table each element goes to from the mode, the source recordset
 * or an ECF feature. Each cFamilyFile keeps four destination slots: 0 for points, 1 for lines, 2
 * for polygons and 3 for multipart or unsplit output. GetFile picks the slot, rolls a DGN file
 * over once it grows past a size limit, and builds the table definition before creating the file.
 * SaveAndClose must run to flush the files, and the finalizers also call it.
 */
using System;
using System.IO;
using System.Collections;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.Utilities
{
	// Classe para tratar a família de grupo de arquivos geográficos no formato Shapefile.
	//
	internal class cFamilyGroupFile : System.Collections.Hashtable 
	{		
		/// <summary>
		/// The mode can change after construction: an AllToOne request whose base name holds an
		/// empty or "*" table name becomes OneToOne.
		/// </summary>
		public eOutputTypes						OutputType;
		/// <summary>
		/// Per-slot table definitions, indexed 0 to 3 like the cFamilyFile slots, used instead of
		/// building definitions from each source only in AllToOne mode.
		/// </summary>
		public cFieldsDef[]						TableBaseDefs;
		/// <summary>
		/// Name template; each family file gets this name with its table name replaced through
		/// IGisRecordset.ReplaceTableName.
		/// </summary>
		public string							OutputBaseName = null;
		/// <summary>
		/// Shared by every family file in the group; GetFile overwrites it whenever the current
		/// value is not a multipart type.
		/// </summary>
		public eShapeFileType					OutputShape;
		/// <summary>
		/// Single target table for AllToOne mode; it is null in every other mode.
		/// </summary>
		public string							DefaultFeature;
		public IGisFileFormatter				Formatter;
		public cEcfConfiguration				EcfContext;
		public Hashtable						UserParameters;
		public bool								Mustbe2D;
		public bool								IgnoreCmpxFields;

		private cFamilyGroupFile() 
		{

		}
		
		/// <summary>
		/// The mode is AllToEcf whenever an ECF context is given and AllToOne otherwise, and the
		/// shape comes from the output name's source type.
		/// </summary>
		public cFamilyGroupFile( string							sOutputName,
								 cGisFile						oSourceFile,
								 cFieldsDef[]					pTableBaseDefs, 
								 bool							bMustbe2D,
								 bool							bIgnoreCmpxFields,
								 IGisFileFormatter				oFormatter,
								 cEcfConfiguration				oEcfContext,
								 Hashtable						oUserParameters )
			: this ( sOutputName, 
					 (oEcfContext != null ) ? eOutputTypes.AllToEcf : eOutputTypes.AllToOne,
					 CalculateOutputShape( sOutputName ),
					 pTableBaseDefs,
					 bMustbe2D,
					 bIgnoreCmpxFields,
					 oFormatter,
					 oEcfContext,
					 oUserParameters )
		{

		}

		public cFamilyGroupFile( string				sOutputBaseName,
								 eOutputTypes		eOutputType,
								 eShapeFileType		eOutputShape,
								 cFieldsDef[]		pTableBaseDefs, 
								 bool				bMustbe2D,
								 bool				bIgnoreCmpxFields,
								 IGisFileFormatter	oFormatter,
								 cEcfConfiguration	oEcfContext,
								 Hashtable			oUserParameters  )
		{
			OutputBaseName = sOutputBaseName;
			OutputType = eOutputType;
			OutputShape = eOutputShape;
			TableBaseDefs = pTableBaseDefs;
			EcfContext = oEcfContext;
			Formatter = oFormatter;
			Mustbe2D = bMustbe2D;
			IgnoreCmpxFields = bIgnoreCmpxFields;
			UserParameters = oUserParameters;

			// In AllToOne mode the table name embedded in the base name becomes the single target.
			// If it cannot be extracted (null), the mode stays AllToOne with a null
			// DefaultFeature, and SaveElement then returns false for every element.
			if( OutputType == eOutputTypes.AllToOne )
			{
				if ((DefaultFeature =
						IGisRecordset.ExtractTableName( OutputBaseName )) != null)
				{
					if( DefaultFeature.Length == 0 || 
						DefaultFeature.Equals( "*" ) )
					{
						OutputType = eOutputTypes.OneToOne;
						DefaultFeature = null;
					}
				}
			}
			else
				DefaultFeature = null;
		}


		/// <summary>
		/// Runs on the finalizer thread only if the object was never closed explicitly; the Clear
		/// in SaveAndClose makes a second call do nothing.
		/// </summary>
		~cFamilyGroupFile()
		{
			SaveAndClose();
		}


		public void SaveAndClose()
		{
			if( this.Count > 0 )
			{
				foreach( cFamilyFile oFile in this.Values )
					if( oFile != null )
						oFile.SaveAndClose();
												
				this.Clear();
			}
		}

		/// <summary>
		/// Merges the source's fields into pOutputTableDefs[indexFile] and uses the same slot
		/// numbering as cFamilyFile. Element properties that are missing from the source table are
		/// appended first, then the formatter may reshape the list, and then the slot is extended,
		/// pruned or copied.
		/// </summary>
		public static void PopulateTableDef( IGisFileFormatter	oFormatter,
											 cGisFile			oInputFile,
											 cProperty[]		pInputElementTableDef,
											 eShapeFileType		eOutputShape,
											 bool				bIgnoreCmpxFields,
											 cFieldsDef[]		pOutputTableDefs )
		{
			int				indexFile = 3;
			// Element properties are added to the object that GetTableDef returned, by name, and
			// only when that name is not already present.
			cFieldsDef		pInputTableDefs = oInputFile.GetTableDef();

			if( pInputElementTableDef != null )
				foreach( cFieldDef oProperyDef in (ArrayList)
												  new cFieldsDef( pInputElementTableDef ) )
					if( pInputTableDefs[oProperyDef.Name] == null )
						((ArrayList)pInputTableDefs).Add( new cFieldDef( oProperyDef ) );

			// Slot 3 stays in use when the output shape is multipart. Otherwise the input shape
			// picks the slot, and a multipart input falls back to the output shape; if neither
			// matches, the slot stays 3.
			if ( !IGisRecordset.IsMulPartType( eOutputShape ) )
			{
				eShapeFileType	eInputShape = oInputFile.Recordset.GetShapeType();

				if ( IGisRecordset.IsPointType( eInputShape ) )
					indexFile = 0;
				else if ( IGisRecordset.IsLineType( eInputShape ) )
					indexFile = 1;
				else if ( IGisRecordset.IsPolygonType( eInputShape ) )
					indexFile = 2;
				else if ( IGisRecordset.IsMulPartType( eInputShape ) )
				{
					if ( IGisRecordset.IsPointType( eOutputShape ) )
						indexFile = 0;
					else if ( IGisRecordset.IsLineType( eOutputShape ) )
						indexFile = 1;
					else if ( IGisRecordset.IsPolygonType( eOutputShape ) )
						indexFile = 2;
				}
			}

			if( oFormatter != null )
				pInputTableDefs = oFormatter.MakeMyFormat( pInputTableDefs, 
														   oInputFile );

			// The slot already has a definition, so only fields with new names are added and the
			// first definition of a name wins.
			if( pOutputTableDefs[indexFile] != null )
			{
				cFieldsDef	oOutputTableDef = pOutputTableDefs[indexFile];

				foreach(  cFieldDef oProperyDef in (ArrayList)pInputTableDefs )
					if( !bIgnoreCmpxFields ||
						 oProperyDef.IsGeometricType() || 
						 oProperyDef.IsNormalType() )
					if( oOutputTableDef[oProperyDef.Name] == null )
						((ArrayList)oOutputTableDef).Add( new cFieldDef( oProperyDef ) );
			}
			else if( bIgnoreCmpxFields )
			{
				// A new slot keeps only geometric and normal fields when complex fields are
				// ignored, and otherwise copies the whole definition.
				cFieldsDef	pPrunedTableDef = new cFieldsDef();

				foreach(  cFieldDef oProperyDef in (ArrayList)pInputTableDefs )
					if( !bIgnoreCmpxFields ||
						oProperyDef.IsGeometricType() || 
						oProperyDef.IsNormalType() )
					((ArrayList)pPrunedTableDef).Add( new cFieldDef( oProperyDef ) );

				pOutputTableDefs[indexFile] = pPrunedTableDef;
			}
			else
				pOutputTableDefs[indexFile] = new cFieldsDef( pInputTableDefs );
		}

		/// <summary>
		/// Resolves the target table and returns false when an ECF context exists but has no
		/// feature for the element, or when the name ends up null or empty. In AllToEcf mode the
		/// second feature class wins when there are two or more: {"Roads","Highway"} gives
		/// "Highway", while {"Roads"} gives "Roads".
		/// </summary>
		public bool SaveElement( cElement			oElement,
								 cGisFile			oOwnerFile,
								 out	cFamilyFile oFamilyFile,
								 out	cEcfConfiguration.cFeature	oEcfFeature )
		{
			oEcfFeature = null;
			oFamilyFile = null;

			String sTableName = DefaultFeature;

			if ( OutputType != eOutputTypes.AllToOne )
				sTableName = oOwnerFile.Recordset.GetTableName();

			if ( EcfContext != null )
			{
				oEcfFeature = EcfContext.GetFeature( oElement, oOwnerFile );

				if ( oEcfFeature == null )
					return false;
				
				if( OutputType == eOutputTypes.AllToEcf )
				{
					if(	oEcfFeature.FeatureClasses != null )
					{
						String[]		pClasses = oEcfFeature.FeatureClasses;

						sTableName = ( pClasses.GetLength( 0 ) > 1 ) ?
										   pClasses[1] : pClasses[0];
					}
				}
			}

			if ( sTableName == null || sTableName.Length <= 0 )
				return false;

			// The lower-cased key lets "Roads" and "ROADS" share one family file, whose file name
			// keeps the casing of the first name seen.
			String sTableNameLowerCase = sTableName.ToLower();

			if ( !ContainsKey( sTableNameLowerCase ) )
			{
				string	sOutFileName = IGisRecordset.ReplaceTableName(
											 OutputBaseName,
											 sTableName );
				oFamilyFile = new cFamilyFile( this,
											   sTableNameLowerCase,
											   sOutFileName );
				Add( sTableNameLowerCase, oFamilyFile );
			}
			else
				oFamilyFile = (cFamilyFile)this[sTableNameLowerCase];

			// The family file does the actual write and handles the ECF normalization of
			// properties.
			return oFamilyFile == null ? false :
								oFamilyFile.SaveElement( oElement, 
														 oOwnerFile,
														 oEcfFeature );
		}

		/// <summary>
		/// Same as the full overload, but the ECF feature is discarded.
		/// </summary>
		public bool SaveElement( cElement			oElement,
								 cGisFile			oOwnerFile,
								 out	cFamilyFile oFamilyFile )
		{
			cEcfConfiguration.cFeature	oEcfFeature;

			return SaveElement( oElement, oOwnerFile, out oFamilyFile, out oEcfFeature );
		}

		/// <summary>
		/// Convenience overload that discards both out values.
		/// </summary>
		public bool SaveElement( cElement oElement, cGisFile oOwnerFile )
		{
			cFamilyFile	oFamilyFile;
			cEcfConfiguration.cFeature	oEcfFeature;

			return SaveElement( oElement, oOwnerFile, out oFamilyFile, out oEcfFeature );
		}

		/// <summary>
		/// Maps the source type detected from the output name to an initial output shape; any type
		/// not listed gives Null.
		/// </summary>
		public static eShapeFileType CalculateOutputShape( string sOutputName )
		{
			eShapeFileType	eOutputShape = eShapeFileType.Null;
			eSourceTypes	eType = IGisRecordset.TypeOfSource( sOutputName );

			switch( eType )
			{
				case eSourceTypes.eDgnDbValidate:
				case eSourceTypes.eDgnFileValidate:
				case eSourceTypes.eFileGdbValidate:
				case eSourceTypes.eMif_MidFileValidate:
				case eSourceTypes.eShapeFileValidate:
				case eSourceTypes.eCADfileValidate:
				case eSourceTypes.eDObjFileValidate:
					eOutputShape =  eShapeFileType.Unknow;
					break;
				case eSourceTypes.eJsonFileValidate:
					eOutputShape =  eShapeFileType.PolygonZ;
					break;
				case eSourceTypes.e2PolylineList:
					eOutputShape =  eShapeFileType.Point;
					break;
				case eSourceTypes.eE00SectionValidate:
					eOutputShape =  eShapeFileType.PointZ;
					break;
				default:
					eOutputShape =  eShapeFileType.Null;
					break;
			}

			return eOutputShape;
		}
	}



	// Classe para tratar um arquivo geográfico no formato Shapefile.
	//
	internal class cFamilyFile
	{
		string						m_sOutputName = null;

		/// <summary>
		/// Slots 0 point, 1 line, 2 polygon and 3 unsplit; a slot is null until its first element
		/// arrives and again after a size rollover.
		/// </summary>
		cGisFile[]					m_pDstFiles = new cGisFile[4];
		/// <summary>
		/// Table definitions built per slot when the container's TableBaseDefs are not used.
		/// </summary>
		cFieldsDef[]				m_pTableDefs = new cFieldsDef[4];
		string						m_sKeyFile;
		/// <summary>
		/// Once true it stays true, so every geometry slot created afterwards gets a kind suffix.
		/// </summary>
		bool						m_bNeedSuffixed;
		/// <summary>
		/// Counts, per slot, how many files were closed for size; a nonzero count is appended to
		/// the next file name.
		/// </summary>
		int[]						m_pRolloverCounts = new int[4];
		public cFamilyGroupFile		Container = null;

		/// <summary>
		/// Size limit in bytes for DGN outputs, checked in GetFile before each write.
		/// </summary>
		public static int   CNS_MAX_DGN_FILESIZE  = 30000000;

		private cFamilyFile()
		{

		}

		public  cFamilyFile( cFamilyGroupFile	oContainer,
							 string				sKeyFile,
							 string				sOutputName )
		{
			Container = oContainer;
			m_sKeyFile = sKeyFile;
			m_sOutputName = sOutputName;
		}


		~cFamilyFile()
		{
			SaveAndClose();
		}


		public void SaveAndClose()
		{
			// The array is set to null so that repeated calls and the finalizer do nothing; after
			// this, NumFiles returns 0 and GetFile must not be called.
			if( m_pDstFiles != null )
			{
				foreach( cGisFile oFile in m_pDstFiles )
					if( oFile != null && oFile.IsOpen() )
					{
						oFile.Save();
						oFile.Close();
						oFile.Dispose();
					}
				
				m_pDstFiles = null;
			}
		}

		public string KeyFile
		{
			get { return m_sKeyFile; }
		}

		/// <summary>
		/// Counts only the slots that hold a file that is currently open.
		/// </summary>
		public int NumFiles
		{
			get 
			{
				int		nNumFiles = 0;

				if( m_pDstFiles != null )
					foreach( cGisFile oFile in m_pDstFiles )
						if( oFile != null && oFile.IsOpen() )
							nNumFiles++;

				return nNumFiles;
			}
		}

		/// <summary>
		/// Builds the name and parameters for a slot's new file and creates it. With table name
		/// "roads", a line file created while slot 0 already holds a file becomes "roads_lns", and
		/// with rollover count 2 it becomes "roads_lns_2". A slot that was created before suffixing
		/// started keeps its plain name.
		/// </summary>
		private cGisFile	CreateFile( cGisFile		oOwnerFile,
										int				indexFile,
										eShapeFileType	eShapeType,
										cFieldsDef		oTableDef,
										cFieldsDef[]	pTableDef )
		{
			string			sOutputName = m_sOutputName;

			if( indexFile != 3 )
				for( int i = 0; i < 3; i++ )
					if( i != indexFile && m_pDstFiles[i] != null )
						m_bNeedSuffixed = true;

			if( indexFile != 3 && m_bNeedSuffixed )
			{
				switch( indexFile )
				{
					case 0:
						sOutputName = IGisRecordset.ReplaceTableName( 
											sOutputName,
											IGisRecordset.ExtractTableName( sOutputName ) + "_pnt" );
						break;
					case 1:
						sOutputName = IGisRecordset.ReplaceTableName( 
											sOutputName,
											IGisRecordset.ExtractTableName( sOutputName ) + "_lns" );
						break;
					case 2:
						sOutputName = IGisRecordset.ReplaceTableName( 
											sOutputName,
											IGisRecordset.ExtractTableName( sOutputName ) + "_pol" );
						break;
				}
			}

			if( m_pRolloverCounts[indexFile] > 0 )
				sOutputName = IGisRecordset.ReplaceTableName( 
									sOutputName,
									IGisRecordset.ExtractTableName( sOutputName ) + "_" + m_pRolloverCounts[indexFile] );

			// A generated name equal to the source name (ignoring case) is reported to the user
			// and gets "_dup" appended, so the output file is not named like its input.
			if( String.Compare( sOutputName, 
								oOwnerFile.SourceName,
								true ) == 0 )
			{
				System.Windows.Forms.MessageBox.Show(
					  String.Format( ResourceHelper.GetString("Application.PromptDuplicateSourceName"),
					  sOutputName ),
					  ResourceHelper.GetString("Application.Title"),
					  System.Windows.Forms.MessageBoxButtons.OK,
					  System.Windows.Forms.MessageBoxIcon.Asterisk );

				sOutputName = IGisRecordset.ReplaceTableName( 
									sOutputName,
									IGisRecordset.ExtractTableName( sOutputName ) + "_dup" );
			}

			Hashtable			oTableParameters = Container.UserParameters;
			cEcfConfiguration	oEcfContext = Container.EcfContext;

			// An open ECF context is passed to Create through the parameters. Cloning keeps the
			// container's shared UserParameters unchanged, and Hashtable.Clone makes a shallow
			// copy.
			if( oEcfContext != null && oEcfContext.IsOpen() )
			{
				if( oTableParameters == null || 
					! oTableParameters.ContainsKey("EcfContext") ) 
				{
					oTableParameters = ( oTableParameters != null ) ?
										oTableParameters.Clone() as Hashtable :
										new Hashtable();
					oTableParameters.Add( "EcfContext", oEcfContext );
				}
			}

			cGisFile	oFile = new cGisFile();

			// The third argument asks for Z support unless the group must be 2D.
			oFile.Create( sOutputName,
						  eShapeType,
						  !Container.Mustbe2D,
						  oTableDef,
						   oTableParameters );

			// A georeferenced source hands its transformers to the new file.
			if ( oOwnerFile != null && ( ( oOwnerFile.State ) & eFileStates.Georeferenced ) != 0 )
				oFile.AssignTransformers( oOwnerFile );

			return oFile;
		}
        /// <summary>
        /// Picks the destination slot for the element and returns an open file for it, creating one
        /// if needed. For a multipart source and an eMultiLineString element this gives slot 1 and
        /// PolyLine, and it also turns suffixing on. With a multipart output shape it gives slot 3
        /// and Unknow.
        /// </summary>
        public cGisFile GetFile(cElement		oElement,
                                 cGisFile			oOwnerFile,
                                 out eShapeFileType eOutputShape)
        {
            int indexFile = 3;
            eOutputShape = eShapeFileType.Unknow;
            if (!IGisRecordset.IsMulPartType(Container.OutputShape))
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
                    eOutputShape = eShapeFileType.PolyLine;
                }
                else if (IGisRecordset.IsPolygonType(eShape))
                {
                    indexFile = 2;
                    eOutputShape = eShapeFileType.Polygon;
                }
                else if (IGisRecordset.IsMulPartType(eShape))
                {
                    if (oElement.Type == eGeometryTypes.eMultiPoint)
                    {
                        indexFile = 0;
                        eOutputShape = eShapeFileType.Point;
                    }
                    else if (oElement.Type == eGeometryTypes.eMultiLineString)
                    {
                        indexFile = 1;
                        eOutputShape = eShapeFileType.PolyLine;
                    }
                    else if (oElement.Type == eGeometryTypes.eMultiPolygon)
                    {
                        indexFile = 2;
                        eOutputShape = eShapeFileType.Polygon;
                    }
                    m_bNeedSuffixed = true;
                }
                // Writes the shape into the shared container, so the next PopulateTableDef call
                // for any family file sees the most recent one.
                Container.OutputShape = eOutputShape;
            }

            cGisFile oFile = m_pDstFiles[indexFile];

            // A DGN file at or above the size limit is saved and closed, and its rollover count
            // rises. The next file for that slot then gets "_1", "_2" and so on.
            if (oFile != null && oFile.SourceType == eSourceTypes.eDgnFileValidate)
            {
                FileInfo info = new FileInfo(oFile.SourceName);
                if (info != null && info.Length >= CNS_MAX_DGN_FILESIZE)
                {
                    oFile.Save();
                    oFile.Close();
                    oFile.Dispose();

                    m_pDstFiles[indexFile] = null;
                    m_pRolloverCounts[indexFile]++;
                    oFile = null;
                }
            }

            if (oFile == null)
            {
                cFieldsDef oTableDef = null;
                cFieldsDef[] pTableDef = null;

                // The file uses this family's own merged definition unless the group is AllToOne
                // and has base definitions.
                if ((Container.OutputType != eOutputTypes.AllToOne) || (Container.TableBaseDefs == null))
                {
                    pTableDef = m_pTableDefs;
                    cFamilyGroupFile.PopulateTableDef(Container.Formatter,
                                                      oOwnerFile,
                                                      oElement.pProperties,
                                                      Container.OutputShape,
                                                      Container.IgnoreCmpxFields,
                                                      pTableDef);
                }
                else
                    pTableDef = Container.TableBaseDefs;

                oTableDef = pTableDef[indexFile];
                m_pDstFiles[indexFile] = oFile = CreateFile(oOwnerFile,
                                                            indexFile,
                                                            eOutputShape,
                                                            oTableDef,
                                                            pTableDef);
            }

            return oFile;
        }
        /// <summary>
        /// Writes a copy of the element into its slot's file. The copy is extended when
        /// georeferenced, otherwise plainly copied, so the caller's element is not modified.
        /// Property values are then moved into the file's schema, defaults are filled, the ECF
        /// rules are applied and the element is appended.
        /// </summary>
        public bool SaveElement(cElement				oElement,
								 cGisFile				oOwnerFile,
								 cEcfConfiguration.cFeature	oEcfFeature )
		{
			oElement = oElement.Clone( ( oElement.State & 
								            eGeometryStates.Georeferenced ) != 0 ?
                                            eAssignDataModes.eExtended :
						                    eAssignDataModes.eCopy,
						                    eAssignDataModes.eCopy );

			cProperty			oProperty;
            eShapeFileType      eOutputShape;
			cGisFile			oFile = GetFile( oElement, oOwnerFile, out eOutputShape );
			cProperty[]			pOriginalProperties = oElement.pProperties;

			// The element's properties are rebuilt from the destination schema. Source values are
			// copied by name, so values with no matching field are dropped.
			oElement.pProperties = oFile.Recordset.GetTableDef().ToProperties();

			foreach( cProperty oSourceProperty in pOriginalProperties )
				if( ( oProperty = oElement.GetProperty( oSourceProperty.Name ) ) != null )
					oProperty.Value = oSourceProperty.Value;

			int	indexProperty;

			// Preserva o valor original da classe de representação da feição
			if( cProperty.IndexOfProperty( "Feature", pOriginalProperties ) == -1 &&
				( indexProperty = cProperty.IndexOfProperty( "Feature", oElement.pProperties ) ) != -1 )
			  	oElement.pProperties[indexProperty].Value = oElement.idFeature;

			// Gets 999 only when the source had no "mstable" property but the output schema has
			// one.
			if ( cProperty.IndexOfProperty( "mstable", pOriginalProperties ) == -1 &&
				 ( indexProperty = cProperty.IndexOfProperty( "mstable", oElement.pProperties ) ) != -1 )
				oElement.pProperties[indexProperty].Value = 999;

			// "mslink" and "ObjectID" fill each other. A missing "mslink" takes the source's
			// ObjectID, or 0 if that is absent too.
			if ( cProperty.IndexOfProperty( "mslink", pOriginalProperties ) == -1 &&
				 ( indexProperty = cProperty.IndexOfProperty( "mslink", oElement.pProperties ) ) != -1 )
				oElement.pProperties[indexProperty].Value = 
								( ( indexProperty = cProperty.IndexOfProperty( "ObjectID", pOriginalProperties ) ) != -1 ) ?
									pOriginalProperties[indexProperty].Value : 0;

			// The reverse case: a missing "ObjectID" takes the source's "mslink", or 0 if that is
			// absent.
			if ( cProperty.IndexOfProperty( "ObjectID", pOriginalProperties ) == -1 &&
				 ( indexProperty = cProperty.IndexOfProperty( "ObjectID", oElement.pProperties ) ) != -1 )
				oElement.pProperties[indexProperty].Value = 
								( ( indexProperty = cProperty.IndexOfProperty( "mslink", pOriginalProperties ) ) != -1 ) ?
									pOriginalProperties[indexProperty].Value : 0;

			// Normalization runs after the defaults above, so it sees the filled values.
			if( oEcfFeature != null )
				oEcfFeature.NormalizeProperties( oElement, oFile );

			//Define a flag do texto para pontos geograficos
			if (oElement.Type == eGeometryTypes.eMultiPoint &&
				eOutputShape == eShapeFileType.Unknow)
			{
				// This applies only to multipoint elements written to an Unknow shape. A non-empty
				// symbol marks the element Verbose, and a non-empty text marks it Textual only
				// when there is no symbol.
				oProperty = oElement.GetProperty("symbol");
				if (oProperty != null && oProperty.Value != null && oProperty.Value.ToString().Length > 0)
					oElement.State |= eGeometryStates.Verbose;
				else
				{
					oProperty = oElement.GetProperty("text");
					if (oProperty != null)
						if (oProperty.Value != null && oProperty.Value.ToString().Length > 0)
							oElement.State |= eGeometryStates.Textual;
				}
			}

            // Success means AppendElement returned an element, whose id is then released from the
            // file's feature cursor; a null result returns false.
            if (oFile != null && (oElement = oFile.AppendElement(oElement, true)) != null)
            {
                oFile.FeatureCursor.ReleaseElement(oElement.id);
                return true;
            }
            return false;
        }
	}
}
