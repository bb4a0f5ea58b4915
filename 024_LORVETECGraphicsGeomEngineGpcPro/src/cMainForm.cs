/*
 * Runs the geoprocessing tool either as a window or as a batch job chosen from the command line.
 * Main reads the arguments and either shows a cMainForm or calls a DoProcess overload. DoProcess
 * builds a form that is never shown, only so its processor control can be given new parameters and
 * run, and then disposes it. In the window, the form listens to the control's events to open input
 * files, set the title and feed the most-recently-used list. The Tools menu check marks are read
 * from the control when the menu opens, and clicking them writes the opposite value back.
 */
namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.Utilities
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.IO;
    using LORVETEC.Catalog.GeoModel;
    using LORVETEC.Forms;
    using LORVETEC.Graphics.GeomEngine.GeoProcessor;

    /// <summary>
    /// Summary description for cMainForm.
    /// </summary>
    public partial class cMainForm : System.Windows.Forms.Form, IMruClient
    {
        #region " Members "
        /// <summary>
        /// Shared by the constructor, which binds it to mnuFileMRU, the active-document handler,
        /// which adds each opened file, and OpenMruFile, which removes entries that fail to open.
        /// </summary>
        private cMruManager m_oMruManager = new cMruManager();
        #endregion " Members "

        #region " Construction & Destruction "
        /// <summary>
        /// Constructor.
        /// </summary>
        public cMainForm( string sXmlFileName )
        {
            // Initialized first, ahead of every ResourceHelper.GetString call made below and by
            // the event handlers.
            LORVETEC.Data.ResourceHelper.InitResourceHelper( "LORVETEC.Graphics.GeomEngine.GpcPrograms.Utilities" );

            // Required designer initializations.
            //
            InitializeComponent();

            // Initializations.
            //
            oGeoProcessorCtrl.OnResolveInputData += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.ResolveInputDataEventHandler( MyGeoProcessorCtrl_OnResolveInputData );
            oGeoProcessorCtrl.OnActiveDocumentChanged += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.ActiveDocumentChangedEventHandler( MyGeoProcessorCtrl_OnActiveDocumentChanged );
            oGeoProcessorCtrl.OnGeoProcessorNodeChanged += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.GeoProcessorNodeChangedEventHandler( MyGeoProcessorCtrl_OnGeoProcessorNodeChanged );
            // The handlers and the MRU manager are set up before the open below, so events raised
            // while opening the file already reach them.
            m_oMruManager.Initialize( this, this.mnuFileMRU );
            // A missing or null file name is ignored, and the form starts with an empty document.
            if( sXmlFileName != null && File.Exists( sXmlFileName ) )
            {
                oGeoProcessorCtrl.OpenFromFile( sXmlFileName );
            }

            // "Export" and "Center" are not used.
            //
            oGeoProcessorCtrl[ "tbExportResults" ].Visible = false;
            // The control's toolbar buttons are reached by name through its indexer.
            oGeoProcessorCtrl[ "tbCenterResults" ].Visible = false;

            // Without an existing file, the title is set to the no-document text; otherwise it is
            // left as opening the file set it.
            if( sXmlFileName == null || sXmlFileName.Length <= 0 || !File.Exists( sXmlFileName ) )
            {
                this.Text = LORVETEC.Data.ResourceHelper.GetString( "Application.DocumentNullTitle" );
            }
        }
        #endregion " Construction & Destruction "

        #region " Public "
        /// <summary>
        /// Lazily created: if the control has no context, a new one is stored on the control and
        /// returned, so callers never get null and later reads return the same instance.
        /// </summary>
        public cEcfConfiguration EcfContext
        {
            get
            {
                cEcfConfiguration oEcfContext = oGeoProcessorCtrl.EcfContext;
                if( oEcfContext == null )
                {
                    oEcfContext = oGeoProcessorCtrl.EcfContext = new cEcfConfiguration();
                }
                return oEcfContext;
            }
        }
        #endregion " Public "

        #region " Events & Event Handlers "        
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            // Index 0 holds the executable path, so the first user argument is pArgs[1].
            string[] pArgs = System.Environment.GetCommandLineArgs();

            // Command line.
            // Parameters:
            //  1. File: run nr processs. 
            //      SolnoVan run.
            //      [/GpcFileName|/XmlFileName: TC|GPC|XML file.]
            //      [/GpcParameters|/GpcParametersFile: new parameters.]
            //      [/SourceName: new source name.]
            //      [/OutputName: new output name.]
            //  2. Redefine process:
            //      SolnoVan run ShowDialog.
            //      [/SourceName: new source name.]
            //      [/OutputName: new output name.]
            try
            {
                new cElement();

                // Check arguments.
                //
                bool showDialog = System.ApplicationHelper.GetCommandLineArgument( pArgs, "ShowDialog" );

                // Process.
                //
                string xmlFileName;
                System.ApplicationHelper.GetCommandLineArgument( pArgs, new string[] { "GpcFileName", "XmlFileName" }, out xmlFileName );

                // A first argument naming an existing .cgprc file, in any letter case, forces the
                // window and opens that file. For example, "tool.exe job.CGPRC" sets showDialog
                // and xmlFileName to "job.CGPRC".
                if( pArgs != null
                    && pArgs.GetLength( 0 ) > 1
                    && 0 < pArgs[ 1 ].Length
                    && File.Exists( pArgs[ 1 ] )
                    && Path.GetExtension( pArgs[ 1 ] ).ToLower() == ".cgprc" )
                {
                    showDialog = true;
                    xmlFileName = pArgs[ 1 ];
                }
                // Batch processing runs only with a file name and no ShowDialog; every other case
                // opens the window, with xmlFileName possibly null.
                if( !showDialog && xmlFileName != null && 0 < xmlFileName.Length )
                {
                    string xmlParametersFile;
                    System.ApplicationHelper.GetCommandLineArgument( pArgs, new string[] { "GpcParameters", "GpcParametersFile" }, out xmlParametersFile );

                    string sNewSourceName;
                    System.ApplicationHelper.GetCommandLineArgument( pArgs, new string[] { "SourceName", "NewSourceName" }, out sNewSourceName );

                    string sNewOutputName;
                    System.ApplicationHelper.GetCommandLineArgument( pArgs, new string[] { "OutputName", "NewOutputName" }, out sNewOutputName );

                    // In silent mode no progress dialog is shown, and console output is redirected
                    // to a log file instead.
                    bool bShowProgressDlg = !System.ApplicationHelper.GetCommandLineArgument( pArgs, new string[] { "SilentMode", "Silent" } );
                    TextWriter oLog = null;
                    if( !bShowProgressDlg )
                    {
                        try
                        {
                            // The log is written next to the input with a .log extension, so
                            // "job.xml" gives "job.log". It is overwritten, not appended, and is
                            // written as ASCII. If it can't be created, the error is swallowed and
                            // output stays on the console.
                            string sFileName = Path.ChangeExtension( xmlFileName, ".log");
                            oLog = new StreamWriter( sFileName, false, System.Text.Encoding.ASCII); 
                            System.Console.SetOut( oLog );
                        }
                        catch
                        {
                        }
                    }

                    // A new source or output name selects the attribute overload; otherwise the
                    // parameters-file overload runs.
                    if( (sNewSourceName != null && sNewSourceName.Length > 0)
                        || (sNewOutputName != null && sNewOutputName.Length > 0) )
                    {
                        System.Collections.Hashtable oAttributes = new System.Collections.Hashtable();
                        // The loop starts at 1 to skip the executable path. Each "key=value"
                        // argument other than the recognized names becomes an attribute. The value
                        // is everything after the first '=', so "Layer=a=b" gives "a=b". When a
                        // key repeats, the first one wins. The exclusions ignore case but the
                        // Hashtable does not, so "Foo=1" and "foo=2" are both kept.
                        for( int i = 1, count = pArgs.GetLength( 0 ); i < count; i++ )
                        {
                            string[] keyValue = pArgs[ i ].Split( '=' );
                            if( keyValue != null && keyValue.GetLength( 0 ) >= 2 )
                            {
                                string sKey = keyValue[ 0 ];
                                if( !oAttributes.ContainsKey( sKey )
                                    && string.Compare( sKey, "GpcFileName", true ) != 0
                                    && string.Compare( sKey, "XmlFileName", true ) != 0
                                    && string.Compare( sKey, "GpcParameters", true ) != 0
                                    && string.Compare( sKey, "GpcParametersFile", true ) != 0
                                    && string.Compare( sKey, "SourceName", true ) != 0
                                    && string.Compare( sKey, "NewSourceName", true ) != 0
                                    && string.Compare( sKey, "OutputName", true ) != 0
                                    && string.Compare( sKey, "NewOutputName", true ) != 0 ) 
                                {
                                    oAttributes.Add( sKey, pArgs[ i ].Substring( sKey.Length + 1 ) );
                                }
                            }
                        }
                        DoProcess( xmlFileName, sNewSourceName, sNewOutputName, oAttributes, bShowProgressDlg );
                    }
                    else
                    {
                        DoProcess( xmlFileName, xmlParametersFile, bShowProgressDlg );
                    }

                    // Closing the writer flushes the buffered output into the log file.
                    if( oLog != null )
                    {
                        oLog.Close();
                        oLog = null;
                    }
                }
                else
                {
                    System.Windows.Forms.Application.Run( new cMainForm( xmlFileName ) );
                }
            }
            catch( Exception ex )
            {
                // An exception from either mode is reported here, and then Main returns, ending
                // the program.
                System.Windows.Forms.MessageBox.Show( ex.Message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
            }
        }
        /// <summary>
        /// The check marks are refreshed from the control each time the menu opens, since the
        /// control holds the real state.
        /// </summary>
        private void mnuTools_Popup( object sender, System.EventArgs e )
        {
            this.mnuSaveTL3X.Checked = oGeoProcessorCtrl.AutosaveInputSpatialIndexes;
            this.mnuOneToOne.Checked = oGeoProcessorCtrl.ExecuteInputsOneToOne;
        }
        /// <summary>
        /// Reading EcfContext guarantees a non-null context. It is assigned back only when the
        /// property sheet returns true, but the control is repainted in both cases.
        /// </summary>
        private void mnuEcfContext_Click(object sender, System.EventArgs e)
        {
            cEcfConfiguration oEcfContext = this.EcfContext;
            if( cPropertySheet.ShowDialog( oEcfContext.GetPropertyPages(), string.Empty ) )
            {
                oGeoProcessorCtrl.EcfContext = oEcfContext;
                oGeoProcessorCtrl.Invalidate( true );
            }
            else
            {
                oGeoProcessorCtrl.Invalidate( true );
            }
        }
        /// <summary>
        /// Checked still holds the old value here because nothing sets it on click, so the control
        /// gets its negation. The next popup shows the new state. mnuOneToOne_Click works the same
        /// way.
        /// </summary>
        private void mnuSaveTL3X_Click(object sender, System.EventArgs e)
        {
            oGeoProcessorCtrl.AutosaveInputSpatialIndexes = !(this.mnuSaveTL3X.Checked);
        }
        private void mnuOneToOne_Click(object sender, System.EventArgs e)
        {
            oGeoProcessorCtrl.ExecuteInputsOneToOne = !(this.mnuOneToOne.Checked);
        }
        private void mnuHelp_Click(object sender, System.EventArgs e)
        {
            // Joins nine resource strings, PromptConsole0 to PromptConsole8, with a blank line
            // between each.
            string sHelp
                = LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole0" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole1" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole2" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole3" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole4" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole5" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole6" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole7" )
                + System.Environment.NewLine
                + System.Environment.NewLine
                + LORVETEC.Data.ResourceHelper.GetString( "Application.PromptConsole8" );

                MessageBox.Show( sHelp, LORVETEC.Data.ResourceHelper.GetString( "Application.Title" ), MessageBoxButtons.OK, MessageBoxIcon.Information );
        }
        private void mnuLanguage_Click(object sender, System.EventArgs e)
        {
            LORVETEC.Data.cResourceHelperDlg.SelectLanguage();
        }
        #endregion " Events & Event Handlers "

        #region " Private static "
        /// <summary>
        /// Runs one batch job with a parameters file. Errors are shown in a message box even in
        /// silent mode. "ok!" is written only if processing returns without throwing, and the form
        /// is disposed in every case.
        /// </summary>
        private static void DoProcess( string sXmlFileName, string sXmlParametersFile, bool bShowProgressDlg )
        {
            cMainForm oForm = null;
            try
            {
                oForm = new cMainForm( sXmlFileName );
                oForm.oGeoProcessorCtrl.RedefineParameters( sXmlParametersFile );
                oForm.oGeoProcessorCtrl.DoNrProcess( bShowProgressDlg, true );
                System.Console.WriteLine( "ok!" );
            }
            catch( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( ex.Message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
            }
            finally
            {
                if( oForm != null )
                {
                    oForm.Dispose();
                }
            }
            oForm = null;
        }
        /// <summary>
        /// Same lifecycle as the other overload, but parameters are redefined from the new source
        /// and output names and the extra attributes.
        /// </summary>
        private static void DoProcess( string sXmlFileName, string sNewSourceName, string sNewOutputName, System.Collections.Hashtable oAttributes, bool bShowProgressDlg )
        {
            cMainForm oForm = null;
            try
            {
                oForm = new cMainForm( sXmlFileName );
                oForm.oGeoProcessorCtrl.RedefineParameters( sNewSourceName, sNewOutputName, oAttributes );
                oForm.oGeoProcessorCtrl.DoNrProcess( bShowProgressDlg, true );
                System.Console.WriteLine( "ok!" );
            }
            catch( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( ex.Message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
            }
            finally
            {
                if( oForm != null )
                {
                    oForm.Dispose();
                }
            }
            oForm = null;
        }
        #endregion " Private static "

        #region " Private "
        /// <summary>
        /// The ECF context is passed only when it is open, otherwise null; reading EcfContext
        /// creates one if none exists. Each source name is opened as a new cGisFile, read-only
        /// unless bNeedWrite is set, and every file is marked closable, so the two arrays match
        /// index for index. Null or empty input gives null arrays.
        /// </summary>
        private void MyGeoProcessorCtrl_OnResolveInputData( string[] pSourceNames, bool bNeedWrite, out cGisFile[] pGisFiles, out bool[] pCanCloseFiles, out cEcfConfiguration oEcfContext )
        {
            oEcfContext = ( this.EcfContext.IsOpen() ? this.EcfContext : null );
            if( pSourceNames != null && pSourceNames.GetLength( 0 ) > 0 )
            {
                int iFile = 0;
                int iCount = pSourceNames.GetLength( 0 );
                pGisFiles = new cGisFile[ iCount ];
                pCanCloseFiles = new bool[ iCount ];
                for( iFile = 0; iFile < iCount; iFile++ )
                {
                    cGisFile gisFile = new cGisFile();
                    gisFile.Open( pSourceNames[ iFile ], !bNeedWrite, true );
                    pGisFiles[ iFile ] = gisFile;
                    pCanCloseFiles[ iFile ] = true;
                }
            }
            else
            {
                pGisFiles = null;
                pCanCloseFiles = null;
            }
        }
        /// <summary>
        /// The title shows only the file name, without its folder. A null or empty name gives the
        /// no-document title.
        /// </summary>
        private void MyGeoProcessorCtrl_OnActiveDocumentChanged( string sXmlFileName )
        {
            this.Text =
                ( sXmlFileName != null && sXmlFileName.Length > 0 ?
                string.Format( LORVETEC.Data.ResourceHelper.GetString( "Application.DocumentTitle" ), Path.GetFileName( sXmlFileName ) ) :
                LORVETEC.Data.ResourceHelper.GetString( "Application.DocumentNullTitle" ) );
            m_oMruManager.Add( sXmlFileName );
        }
        /// <summary>
        /// Marks the document as modified once. For a title such as "Gpc &lt;job.xml&gt;", the text
        /// from the last '&gt;' is replaced, giving "Gpc &lt;job.xml *&gt;". A title that already
        /// contains " *&gt;" or has no '&gt;' is left unchanged.
        /// </summary>
        private void MyGeoProcessorCtrl_OnGeoProcessorNodeChanged( IGeoProcessorNode oGpcNode )
        {
            int iPos = -1;
            if( this.Text.Length > 0 && this.Text.LastIndexOf( " *>" ) == -1 )
            {
                if( ( iPos = this.Text.LastIndexOf( ">" ) ) != -1 )
                {
                    this.Text = this.Text.Substring( 0, iPos ) + " *>";
                }
            }
        }
        /// <summary>
        /// Called by the MRU manager. If the file fails to open, its entry is removed so the list
        /// drops it.
        /// </summary>
        void IMruClient.OpenMruFile( string sFileName )
        {
            if( oGeoProcessorCtrl != null )
            {
                bool bResult = oGeoProcessorCtrl.OpenFromFile( sFileName );
                if( !bResult )
                {
                    m_oMruManager.Remove( sFileName );
                }
            }
        }
        #endregion " Private "
    }
}
