using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
  /// <summary>
  /// Runs a configured chain of cleaner modules over every element of each input file and collects
  /// the surviving elements in the output buffer. Module types are registered once per process in a
  /// static dictionary keyed by TypeName.
  /// </summary>
  public class cGpcCleaner : IGpcProgram
  {
    /// <summary>
    /// Defines the interface for all objects that can be manipulated by cGpcCleaner
    /// </summary>
    public abstract class IGpcCleanerModule
    {
      private string m_name = "";
      private cGisFile m_oGisFile = null;

      //------------------
      // Public methods

      /// <summary>
      /// Abstract property equal to the FullName of the type of the IGpcCleanerModule derived class
      /// </summary>
      abstract public string TypeName { get;}
      /// <summary>
      /// Abstract property equal to the FullName of the type of the IGpcCleanerModuleEditor associated with any derived class
      /// </summary>
      abstract public Type EditorType { get;}
      /// <param name="oElement">an instance of the cElement class that is either modified or deleted from the original *GIS GPL file</param>
      abstract public bool ProcessElement(ref cElement oElement);

      //------------------
      // Inherited methods

      public IGpcCleanerModule()
      {
        // Calls the abstract TypeName from the base constructor, so a derived override runs before
        // the derived constructor body; it must not depend on derived fields set there.
        m_name = TypeName;
      }

      /// <summary>
      /// Instance name used to identify each module during Cleaner's process
      /// </summary>
      public virtual string Name
      {
        get { return m_name; }
        set
        {
          m_name = value;
        }
      }
      /// <summary>
      /// Called by cGpcCleaner once for each *.gis file after all registered modules are initiated and before any process chain is commenced
      /// </summary>
      /// <param name="oGisFile">the gispl instance that will be processed</param>
      public virtual void StartProcessing(cGisFile oGisFile)
      {
        m_oGisFile = oGisFile;
      }
      /// <summary>
      /// Called by cGpcCleaner once after all the cGisFiles are processed
      /// </summary>
      public virtual void StopProcessing()
      {
        m_oGisFile = null;
      }

      /// <summary>
      /// Returns null when the module declares no EditorType. The editor type must have a
      /// constructor taking a cGpcCleaner.
      /// </summary>
      public virtual IGpcCleanerModuleEditor GetEditor(cGpcCleaner oGPCProgram)
      {
        IGpcCleanerModuleEditor R = null;

        if(EditorType != null)
        {
          R = (IGpcCleanerModuleEditor) XmlSerializer.CreateInstance(EditorType, new object[]{oGPCProgram});
          R.CurrentObject = this;
        }

        return R;
      }
    }

    /// <summary>
    /// UserControl derived editor of IGpcCleanerModule classes
    /// </summary>
    public class IGpcCleanerModuleEditor : System.Windows.Forms.UserControl
    {
      protected cGpcCleaner m_oGPCProgram = null;
      public IGpcCleanerModuleEditor()
      {
      }
      public IGpcCleanerModuleEditor(cGpcCleaner oGPCProgram)
      {
        m_oGPCProgram = oGPCProgram;
      }

      public virtual IGpcCleanerModule CurrentObject
      {
        set
        {
        }
        get
        {
          return null;
        }
      }

      public event EventHandler DataChanged;
      protected void FireDataChanged()
      {
        if(DataChanged != null)
        {
          DataChanged(this, null);
        }
      }
    }

    public cFieldsDef m_oCurrentFieldsDef = null;

    //----------------------------------
    // Constructor & destructor

    public cGpcCleaner() : base() {}

    #region Modules registry and instatiation facilities

    /// <summary>
    /// Returns names of all registered tool objects that implement the IGpcCleanerModule interface
    /// Used by any UI object to show available tools in a list
    /// </summary>
    /// <returns>array of names (key of registry dictionary)</returns>
    internal string[] GetRegisteredModules()
    {
      string[] R = null;
      // Returns null, not an empty array, when no module is registered, so callers must check for
      // null.
      if(m_mRegisteredModules.Keys.Count > 0)
      {
        R = new string[m_mRegisteredModules.Keys.Count];
        if(R.Length > 0)
        {
          m_mRegisteredModules.Keys.CopyTo(R, 0);
        }
      }
      return R;
    }
    /// <summary>
    /// Built by the static initializer on first use of cGpcCleaner, so add-on folders are scanned
    /// once per process; later changes to the folder are not seen.
    /// </summary>
    static private Dictionary<string, Type> m_mRegisteredModules = RegisterModules();
    static private Dictionary<string, Type> RegisterModules()
    {
      Dictionary<string, Type> mTypes = new Dictionary<string,Type>();

      RegisterModule(ref mTypes, typeof(cPartsSenseFixer));
      RegisterModule(ref mTypes, typeof(cSpikeFixer));
      // The add-on folder sits beside this assembly and carries its file name without extension.
      string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                      + @"\" +
                      Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
      RegisterDirectoryModules(ref mTypes, sPath);

      return mTypes;
    }
    /// <summary>
    /// A type whose instance cannot be created or whose TypeName is already a key is dropped
    /// without notice; the first registration of a name wins.
    /// </summary>
    static private void RegisterModule(ref Dictionary<string, Type> mTypes, Type oType)
    {
      try
      {
        IGpcCleanerModule oModule  = (IGpcCleanerModule) XmlSerializer.CreateInstance(oType);
        mTypes.Add(oModule.TypeName, oModule.GetType());
      }
      catch(Exception E)
      {
        string s = E.Message;
      }
    }
    static private void RegisterDirectoryModules(ref Dictionary<string, Type> mTypes, string path)
    {
      // registers all *.dll files from cleaner directory
      if(!Directory.Exists(path))
        return;

      // must hook the event before use the LoadFile
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
      try
      {
        string[] aFileNames = Directory.GetFiles(path);
        Assembly assembly;
        Type[] classes;
        IGpcCleanerModule oModule;

        // do one assembly at a time so that if one can't be loaded it still
        // will be able to look at others ...
        foreach (string sFileName in aFileNames)
        {
          // A file that fails to load or to list its types is skipped, so files after it in the
          // folder are still registered.
          try
          {
            assembly = Assembly.LoadFile(sFileName);
            classes = assembly.GetTypes();
          }
          catch
          {
            continue;
          }

          foreach (Type oType in classes)
          {
            try
            {
              // Every class is tried; those that do not cast to IGpcCleanerModule throw and are
              // skipped by the inner catch.
              if(oType.IsClass)
              {
                oModule =  (IGpcCleanerModule) XmlSerializer.CreateInstance(oType);
                mTypes.Add(oModule.TypeName, oModule.GetType());
              }
            }
            catch(Exception E)
            {
              string s = E.Message;
            }
          }
        }
      }
      catch
      {
      }
      // unhook the event
      AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }
    static private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      Assembly executingAssembly = Assembly.GetExecutingAssembly();
      // Add-on assemblies loaded by LoadFile reference this assembly by full name; returning the
      // running instance keeps their base types identical to ours, so the cast to
      // IGpcCleanerModule can succeed.
      if(args.Name == executingAssembly.FullName)
        return executingAssembly;

      return null;
    }
    /// <summary>
    /// Instatiate an object that implements IGpcCleanerModule interface, given its name
    /// Used by any user interface tool when the user wants to apply
    /// any object's correction functionality on input files
    /// </summary>
    /// <param name="name">name of registered object (key of registry dictionary)</param>
    /// <returns>Returns a valid reference to IGpcCleanerModule interface</returns>
    internal IGpcCleanerModule CreateNewModule(string name)
    {
      IGpcCleanerModule R = null;
      Type type = null;
      // An unknown name leaves type null, so the method returns null instead of throwing.
      m_mRegisteredModules.TryGetValue(name, out type);
      if(type != null)
      {
        R = (IGpcCleanerModule) XmlSerializer.CreateInstance(type);
      }
      return R;
    }

    #endregion

    #region LORVETEC Base Process implementation

    /// <summary>
    /// Returns the program's name: it's used as the program's title
    /// </summary>
    /// <returns>The program's title</returns>
    override public string GetTitle()
    {
      return ResourceHelper.GetString("Application.Description");
    }

    override public string GetCategoryName()
    {
      return ResourceHelper.GetString("Application.Category");
    }

    /// <summary>
    /// Return gp_control's definition for associated parameters
    /// </summary>
    override public cFieldsDef GetParametersDef()
    {
      cFieldsDef Parameter_FieldsDef = new cFieldsDef();
      Parameter_FieldsDef.Add(new cFieldDef("CleanerModules", ePropertyTypes.Unknown));

      return Parameter_FieldsDef;
    }

    /// <summary>
    /// Initialize control 
    /// </summary>
    override public void InitializeParameters()
    {
      // initialize parameters
      GetParameter("CleanerModules").Value = null;
    }

    /// <summary>
    /// The program's main method. 
    /// </summary>
    /// <param name="pGisFiles"></param>
    /// <returns>The program's output (the dispatched output buffer)</returns>
    override public cGpcResult[] DoProcess(cGpcResult[] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
    {
      OnFinalize();
      if(pGisFiles == null || pGisFiles.GetLength(0) <= 0)
      {
        throw (new Exception(ResourceHelper.GetString("Application.InvalidInput")));
      }

      // The parameter holds the configured module chain; null means no modules, and every element
      // then passes through unchanged.
      IGpcCleanerModule[] modules = (IGpcCleanerModule[]) GetParameter("CleanerModules").Value;
      if(modules == null)
        modules = new IGpcCleanerModule[]{};
      try
      {
        // Any exception below is shown in the progress dialog and then rethrown to the caller.
        int i = 0, n = pGisFiles.GetLength(0);
        int j = 0, m = 0;

        cGpcResult gpcResult = null;
        cGisFile gisFile = null;
        cElement element = null;
        cFeatureCursor fCursor = null;
        cGpcOutputBuffer oGpcOutputBuffer = null;

        if(progressDlg != null)
        {
          progressDlg.Message = GetTitle();
          progressDlg.PercentDone = 0;
        }

        for(i = 0; i < n; i++)
        {
          gpcResult = pGisFiles[i];
          gisFile = gpcResult.GisFile;
          fCursor = gisFile.FeatureCursor;
          m = fCursor.NumElements;

          oGpcOutputBuffer = OutputBuffer.CreateInstance(gpcResult);

          // tell the tools that a new gis file will start
          foreach(IGpcCleanerModule oModule in modules)
          {
            // StartProcessing and StopProcessing bracket each file, not the whole run, despite the
            // base class summaries.
            oModule.StartProcessing(gisFile);
          }

          if(progressDlg != null)
          {
            progressDlg.MainMessage = GetTitle() + System.Environment.NewLine + gpcResult.OriginalSourceName;
          }

          for(j = 0; j < m; j++)
          {
            // Null from validation skips the element but still counts toward progress.
            element = GetValidatedElement(fCursor, j);
            if(element != null)
            {
              // leave the caller's instance unchanged if needed
              cElement oElement = new cElement(element, eAssignDataModes.Clone, eAssignDataModes.Clone);

              // apply IGpcCleanerModule's process chain on the element
              for(int k = 0; k < modules.Length; k++)
              {
                IGpcCleanerModule oModule = modules[k];
                // A false result aborts the remaining files; the message names the module and its
                // index in the chain.
                if(!oModule.ProcessElement(ref oElement))
                {
                  throw (new Exception(ResourceHelper.GetString("OperationCanceledByModule") + oModule.TypeName + "(" + k + ")"));
                }
                // A module sets the element to null to delete it, which also skips the later
                // modules.
                if(oElement == null)
                  break;
              }
            
              // add resulting element to output buffer
              if(oElement != null)
              {
                oGpcOutputBuffer.Add(oElement);
              }
            }

            // report progression
            if(progressDlg != null && (m < 400 || j % 100 == 0))
            {
              progressDlg.PercentDone = (int) (j * 100.0 / m);
              progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " "
                                  + progressDlg.PercentDone + " %  (" + j + " ... " + m + ")";
            }
          }
          // tell the tools that the current gis file is done
          foreach(IGpcCleanerModule oModule in modules)
          {
            oModule.StopProcessing();
          }
          if(progressDlg != null)
          {
            progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"), gisFile.Recordset.GetTableName(), m);
          }
        }
      }
      catch(Exception E)
      {
        if(progressDlg != null)
        {
          progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + E.Message;
        }
        throw;
      }
      finally
      {
        if(progressDlg != null)
        {
          progressDlg.PercentDone = 100;
        }
      }

      return OutputBuffer.Dispatch();
    }

    override public IPropertyPage[] GetPropertyPages()
    {
      // fills up current table def
      FillCurrentTableDef();

      IPropertyPage[] aPages = new IPropertyPage[1];
      aPages[0] = new cGpcCleanerPP(this);
      return aPages;
    }
    private void FillCurrentTableDef()
    {
      // Only the first context file supplies the field definitions shown in the property page.
      string[] aGisFiles = ContextSourceNames;
      if(aGisFiles != null && aGisFiles.GetLength(0) > 0)
      {
        cGisFile oGisFile = new cGisFile();
        oGisFile.Open(aGisFiles[0], true, false);
        cFieldsDef oTableDef = oGisFile.Recordset.GetTableDef();
        if(oTableDef != null)
        {
          m_oCurrentFieldsDef = new cFieldsDef();
          foreach(cFieldDef oFieldDef in oTableDef)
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
