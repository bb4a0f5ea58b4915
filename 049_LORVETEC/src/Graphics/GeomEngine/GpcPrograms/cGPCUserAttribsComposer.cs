/*
 * A batch program that copies every validated element of each input GIS file into a new output
 * file, adding an integer-array "attributes" field built by a chain of plug-in attribute modules.
 * Module types are found once per process, in this assembly and in assemblies stored in a folder
 * next to it named after the assembly, and are keyed by TypeName. For each file, DoProcess lays
 * the modules end to end by DataSize, then calls StartProcessing, GetData for each element, and
 * StopProcessing. It packs the joined bytes two at a time into ints. GetPropertyPages loads the
 * first context source's field definitions before building the editing page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using LORVETEC.Data;
using LORVETEC.Utils;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{	
	public class cGPCUserAttribsComposer : IGpcProgram
	{
		#region Internal types
		
		/// <summary>
		/// Base class for attribute modules. Registration and CreateNewModule both need a public
		/// parameterless constructor. DoProcess assigns StartIndex and TotalSize again for each
		/// input file.
		/// </summary>
		public abstract class IGPCUserAttrib
		{
            public enum eDataMode { Binary, Text };
            
            private string m_name = "";
            private int m_dataSize = 1;
            private cGisFile m_oGisFile;
            private int m_totalSize;
            private int m_startIndex;

            public IGPCUserAttrib()
            {
                // TypeName is abstract and is called from the base constructor, so the derived
                // getter runs before the derived constructor body and sees only field
                // initialisers.
                m_name = TypeName;
            }
                                    
            public virtual string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            /// <summary>
            /// The sum of all modules' DataSize, rounded up to even, for the current file. It is
            /// set only through StartProcessing.
            /// </summary>
            public virtual int TotalSize
            {
                get { return m_totalSize; }
            }
            
            public virtual int StartIndex
            {
                get { return m_startIndex; }
                set { m_startIndex = value; }
            }
            

            /// <summary>
            /// Number of bytes this module contributes for each element; the default is 1.
            /// </summary>
            public virtual int DataSize
            {
                get { return m_dataSize; }
                set { m_dataSize = value; }
            }

            public abstract string TypeName
            {
                get;
            }

            public abstract Type EditorType
            {
                get;
            }

            public virtual void StartProcessing(cGisFile oGisFile, int totalSize)
            {
                m_oGisFile = oGisFile;
                m_totalSize = totalSize;
            }
 
            public abstract bool GetData(cElement oOriginalElement, out byte[] pData);
            
            public virtual void StopProcessing()
            {
                m_oGisFile = null;
            }

            public virtual IAttribEditor GetEditor(cGPCUserAttribsComposer oGPCProgram)
            {
                IAttribEditor oEditor = null;
                if (EditorType != null)
                {
                    // The editor type must have a constructor that takes the composer. Returns
                    // null when EditorType is null.
                    oEditor = (IAttribEditor)Activator.CreateInstance(EditorType, new object[] { oGPCProgram });
                    oEditor.CurrentObject = this;
                }
                return oEditor;                
            }
        }
		[Designer( "System.Windows.Forms.Design.UserControlDocumentDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof( System.ComponentModel.Design.IRootDesigner ) )]
		[Designer( "System.Windows.Forms.Design.ControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		[DesignerCategory( "UserControl" )]
		public class IAttribEditor : UserControl
		{
			protected cGPCUserAttribsComposer m_oGPCProgram;

			public IAttribEditor(){}
			public IAttribEditor( cGPCUserAttribsComposer oGPCProgram )
			{
				m_oGPCProgram = oGPCProgram;
			}

			public virtual IGPCUserAttrib CurrentObject
			{
				// This base version returns null and discards any assigned value.
				get { return null; }
				set { }
			}

			public event EventHandler DataChanged;
			/// <summary>
			/// Raised with null event arguments.
			/// </summary>
			protected void FireDataChanged() { if( DataChanged != null ) { DataChanged( this, null ); } }
		}
		#endregion

		#region Private members
		/// <summary>
		/// Filled once, when the class is first used. Files added to the module folder later are
		/// not seen until the process restarts.
		/// </summary>
		private static Dictionary<String, Type> m_mRegisteredModules = RegisterModules();
		#endregion

		#region Public members
		/// <summary>
		/// Set by FillCurrentTableDef to the first source's field definitions; null until that
		/// finds a source with a table definition.
		/// </summary>
		public cFieldsDef m_oCurrentFieldsDef = null;
		#endregion

		#region Public methods
		public cGPCUserAttribsComposer()
		{			
		}
		
		internal String[] GetRegisteredModules()
		{
			// Returns null, not an empty array, when nothing is registered. The order follows the
			// dictionary's key order.
			String[] sList = null;
			if( m_mRegisteredModules.Keys.Count > 0 )
			{
				sList = new String[m_mRegisteredModules.Keys.Count];
				if( sList.Length > 0 )
				{
					m_mRegisteredModules.Keys.CopyTo( sList, 0 );
				}
			}
			return sList;			
		}
		
		private static Dictionary<String, Type> RegisterModules()
		{
			Dictionary<String, Type> mTypes = new Dictionary<String, Type>();

			RegisterModule( ref mTypes, typeof( cExpressionAttrib ) );
			// The module folder is the assembly's directory plus its file name without extension,
			// so C:\App\Tool.dll gives C:\App\Tool. The built-in expression module is registered
			// before it.
			String defPath = Path.GetDirectoryName(  Assembly.GetExecutingAssembly().Location ) + 
				@"\" + Path.GetFileNameWithoutExtension( Assembly.GetExecutingAssembly().Location );
            RegisterDirectoryModules( ref mTypes, defPath);

            return mTypes;
		}
		
		private static void RegisterModule( ref Dictionary<String, Type> mTypes, Type oType )
		{
			try
			{
				//Invokes the constructor to load the type name
				IGPCUserAttrib oTmp = (IGPCUserAttrib)Activator.CreateInstance( oType );
				// A duplicate TypeName makes Dictionary.Add throw. That exception, like one from a
				// type that cannot be created or cast, is swallowed, so the first registration
				// under a name wins.
				mTypes.Add( oTmp.TypeName, oTmp.GetType() );
			}
			catch( Exception e )
			{	
				String sErrorMsg = e.Message;
			}
		}
		
		private static void RegisterDirectoryModules( ref Dictionary<String, Type> mTypes, string path )
		{		    
		    if (Directory.Exists(path))
		    {
		        // For the length of the scan, plug-in assemblies that reference this assembly by
		        // its full name bind to the copy already loaded.
		        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		        try
		        {
		            string []files = Directory.GetFiles(path);		            
                    foreach (String sFile in files)
                    {
                        // A file that is not a loadable assembly throws here and is skipped;
                        // scanning continues with the remaining files.
                        Assembly assemblyFile = null;
                        Type[] oClasses = null;
                        try
                        {
                            assemblyFile = Assembly.LoadFile(sFile);
                            oClasses = assemblyFile.GetTypes();
                        }
                        catch (Exception e)
                        {
                            String sErrorMsg = e.Message;
                            continue;
                        }
                        foreach (Type aType in oClasses)
                        {
                            try
                            {
                                if (aType.IsClass)
                                {
                                    // Every class in every file is instantiated, so its
                                    // constructor runs. Abstract classes and types not derived
                                    // from IGPCUserAttrib throw here and are skipped.
                                    IGPCUserAttrib oTmp = (IGPCUserAttrib)Activator.CreateInstance(aType);
                                    mTypes.Add(oTmp.TypeName, oTmp.GetType());
                                }
                            }
                            catch (Exception e)
                            {	
                                String sErrorMsg = e.Message;
                            }
                        }
                    }
		        }
		        catch
		        {}
                // Removing through a new delegate instance works because delegates compare equal
                // by target and method. This runs even after the outer catch.
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		    }
		}

		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly lorvetecAssembly = Assembly.GetExecutingAssembly();

			if( args.Name == lorvetecAssembly.FullName )
			{
				return lorvetecAssembly;
			}
			// Any other name returns null, leaving normal binding failure in place.
			return null;
		}

		internal IGPCUserAttrib CreateNewModule( String name )
		{
			IGPCUserAttrib oNewModule = null;
			Type oType = null;

			// An unknown name gives null. Each call returns a new instance.
			m_mRegisteredModules.TryGetValue( name, out oType );
			if( oType != null )
			{
				oNewModule = (IGPCUserAttrib)Activator.CreateInstance( oType );
			}

			return oNewModule;
		}

		public override string GetTitle()
		{
			return ResourceHelper.GetString( "Application.Description" );
		}
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString( "Application.Category" );
		}
		public override cFieldsDef GetParametersDef()
		{
            cFieldsDef parameters_def = new cFieldsDef();
            // DoProcess casts this value to IGPCUserAttrib[], and a null value counts as no
            // modules.
            cFieldDef moduleNames = new cFieldDef("AttribModules", ePropertyTypes.Unknown);
            parameters_def.Add(moduleNames);
			return parameters_def;
        }

		public override void InitializeParameters()
        {
			GetParameter("AttribModules").Value = null;
		}
		public override cGpcResult[] DoProcess( cGpcResult[] pGisFiles,
												cEcfConfiguration oEcfContext,
												cGpcProgressDlg progressDlg )
        {
            OnFinalize();

			// A null or empty input array is rejected before any output is built.
			if( pGisFiles == null ||
				pGisFiles.GetLength(0) <= 0 )
			{
				throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));
			}

			IGPCUserAttrib[] pModules = (IGPCUserAttrib[])GetParameter( "AttribModules" ).Value;
			// With no modules, elements are still copied, but their "attributes" value is set to
			// null.
			if( pModules == null ) { pModules = new IGPCUserAttrib[]{}; }
			
			try
			{
				//Local variables
				int nFile = 0;
				int nFileCount = pGisFiles.GetLength(0);
				int nRec = 0;
				int nRecCount = 0;
				cGpcResult oGpcResult = null;
				cGisFile pGisFile = null;
				cElement pElement = null;
				cFeatureCursor pCursor = null;
				cGpcOutputBuffer oOutBuffer = null;

				if( progressDlg != null )
				{
					progressDlg.Message = GetTitle() + " ...";
					progressDlg.PercentDone = 0;
				}

				//Loop
				for( nFile = 0; nFile != nFileCount; ++nFile )
				{
					//Get the next input dataset
					oGpcResult = pGisFiles[nFile];
					pGisFile = oGpcResult.GisFile;
					pCursor = pGisFile.FeatureCursor;
					nRecCount = pCursor.NumElements;					
                                        
					// First steps
					cFieldsDef oNewFieldsDef = new cFieldsDef( pGisFile.Recordset.GetTableDef() );
					// Any existing "attributes" field in the source schema is removed and replaced
					// by an IntegerP field added at the end.
					cFieldDef attrs_def = oNewFieldsDef["attributes"];
					if ( attrs_def != null )
					{
						oNewFieldsDef.Remove( attrs_def );
					}
					attrs_def = new cFieldDef( "attributes", ePropertyTypes.IntegerP );
					oNewFieldsDef.Add( attrs_def );
					cGisFile oOutputFile = new cGisFile( new cElements(), false, oNewFieldsDef, false );
					oOutBuffer = OutputBuffer.CreateInstance( new cGpcResult(oOutputFile, oGpcResult ) );

					// For example, DataSize values 2, 1 and 2 give StartIndex 0, 2 and 3. Their
					// sum of 5 is rounded to 6, and 6 becomes every module's TotalSize.
					int startIndex = 0;
					foreach( IGPCUserAttrib pModule in pModules )
					{
						pModule.StartIndex = startIndex;
						startIndex += pModule.DataSize;
					}
					if( startIndex % 2 != 0 ) // Es importante que la parte de atributos extra siempre tenga un tamano par
					{
						startIndex++;
					}
					foreach( IGPCUserAttrib pModule in pModules )
					{
						pModule.StartProcessing( pGisFile, startIndex );
					}
					
					if( progressDlg != null )
					{
						progressDlg.MainMessage = GetTitle() + Environment.NewLine + oGpcResult.OriginalSourceName;
					}
					for( nRec = 0; nRec != nRecCount; ++nRec )
					{
						// Records for which GetValidatedElement returns null are skipped, but they
						// still count toward progress.
						pElement = GetValidatedElement( pCursor, nRec );
						if( pElement != null )
						{
							// Replicate the new element
							cElement pNewElement = new cElement( pElement );
							pNewElement.pProperties = oNewFieldsDef.ToProperties();
							foreach( cProperty pProp in pElement.pProperties )
							{
								// An old "attributes" value copied here is overwritten below.
								pNewElement.GetProperty( pProp.Name ).Value = pElement.GetProperty( pProp.Name ).Value;
							}
							
							List<byte> tmpAttrs = new List<byte>();
							for( int i = 0; i < pModules.Length; i++ )
							{
								byte[] aData = null;
								IGPCUserAttrib oModule = pModules[i];
								// Modules receive the original source element, not the new copy.
								bool bRes = oModule.GetData(pElement, out aData);
								if( !bRes )
								{
									// A false result ends the whole run through the catch below.
									throw new Exception( ResourceHelper.GetString("OperationCanceledByModule") + oModule.TypeName + "(" + i + ")" );
								}
								if( aData != null )
								{
									// Zero bytes fill the gap up to this module's StartIndex when
									// earlier modules returned fewer bytes or null. Padding
									// happens only before a block, so null data from the last
									// modules leaves the list shorter than TotalSize.
									while( tmpAttrs.Count < oModule.StartIndex )
									{
										tmpAttrs.Add( 0 );
									}
									tmpAttrs.AddRange( aData );
								}
							}
							int[] oAttržbutes = null;
							if( tmpAttrs.Count > 0 )
							{
								if( tmpAttrs.Count %  2 != 0 )
								{
									tmpAttrs.Add( 0 );
								}
								// Bytes are paired low byte first: 0x34 then 0x12 gives 0x1234
								// (4660). An odd count was padded with one zero byte first.
								int totalItems = tmpAttrs.Count / 2;
								oAttržbutes = new int[ totalItems ];
								for( int i = 0; i < totalItems; i++ )
								{
									int tmp1 = tmpAttrs[ i * 2 ];
									int tmp2 = tmpAttrs[ i * 2 + 1 ] << 8;
									int val = tmp1 + tmp2;
									oAttržbutes[i] = val;
								}
							}
							pNewElement.GetProperty( "attributes" ).Value = oAttržbutes;
														
							oOutBuffer.Add( pNewElement );
						}
						if( progressDlg != null )
						{
							// Progress updates on every record when there are fewer than 400
							// records, otherwise on every 100th. For example, record 250 of 1000
							// shows 25 %.
							if( nRecCount < 400 || ( nRec % 100 ) == 0 )
							{
								progressDlg.PercentDone = (int)((nRec*100.0)/nRecCount);
								progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone.ToString() + " %  (" + nRec + " ... " + nRecCount + ")";
							}
						}
					}
					foreach( IGPCUserAttrib pModule in pModules )
					{
						// These calls are skipped when an exception leaves the record loop.
						pModule.StopProcessing();
					}
					if( progressDlg != null )
					{
						progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"),
											  pGisFile.Recordset.GetTableName(), nRecCount );
					}
				}
			} 
			catch( Exception e )
			{
				// Any exception, including a module cancel, ends the remaining files and is passed
				// on to the caller.
				if( progressDlg != null )
				{
					progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + e.Message;
				}
				// Rethrows with the original stack trace; the finally block still sets progress to
				// 100.
				throw;
			}
			finally
			{
				if( progressDlg != null )
				{
					progressDlg.PercentDone = 100;
				}
			}
			return OutputBuffer.Dispatch();
		}

	    public override IPropertyPage[] GetPropertyPages() 
        {
            // FillCurrentTableDef call is mandatory at the beginning of the 
            // method because we need the table def loaded before creating
            // the pages that will resolve expressions.			
			FillCurrentTableDef();
			
            IPropertyPage[] oPages = new IPropertyPage[1];
            oPages[0] = new cGPCUserAttribsComposerPP( this );
			return oPages;
		}

        private void FillCurrentTableDef()
        {
            // Only the first context source is opened, and other sources' fields are not
            // considered. With no sources or no table definition, m_oCurrentFieldsDef keeps its
            // previous value.
            String[] sources = ContextSourceNames;

            if (sources != null && sources.GetLength(0) > 0)
            {
                cGisFile oGisFile = new cGisFile();
                oGisFile.Open(sources[0], true, false);
                cFieldsDef oTableDef = oGisFile.Recordset.GetTableDef();
                if (oTableDef != null)
                {
                    m_oCurrentFieldsDef = new cFieldsDef();
                    foreach (cFieldDef oFieldDef in oTableDef)
                    {
                        m_oCurrentFieldsDef.Add(oFieldDef);
                    }
                }
                oGisFile.Close();
            }
        }		    
        #endregion
	}
}
