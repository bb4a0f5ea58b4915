/*
 * Builds polygon topology from the elements shown in a map window and shows the results from a
 * dockable toolbar. SetCatalog fills the IDCR selector from the workspace catalog. A Make Polygons
 * click or a generated IDCR button runs MakePolygons: UpdateListElements gathers cloned visible
 * elements into groups, cTopology runs on each group, and polygons, hulls, holes and error markers
 * are stored in a cContext. One cContext is kept per workspace Guid and is picked again in
 * AttachWindow, so results survive detaching and reattaching. The render and paint handlers only
 * read that context and the toolbar check states. Toolbar actions rely on the map window that
 * AttachWindow sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.WinFormsUI;

namespace LORVETEC.Controls.MapEngine.Extensions
{
  public partial class cTopologyExtension : IMapExtension
  {
    /// <summary>
    /// The members line up by value with Text, Image and ImageAndText of ToolStripItemDisplayStyle.
    /// Default takes the value that is None there, and CreateButton replaces it with a visible
    /// style.
    /// </summary>
    public enum eDisplayStyle : int
    {
      Default = 0,
      Text = 1,
      Image = 2,
      ImageAndText = 3
    }

    /// <summary>
    /// Holds one workspace's catalog, IDCR list, selected combo index and all topology output, so
    /// switching map windows swaps the whole set at once. ElementsRslt stays null until the first
    /// MakePolygons run. The toolbar treats that null, not an empty list, as meaning no results
    /// yet.
    /// </summary>
    public class cContext
    {
      private cEcfConfiguration     m_oEcfContext             = null;
      private int                   m_nIdcrIndex              = 0;
      private cElements             m_oElementsRslt           = null;
      private bool                  m_bShowCombo              = true;
      /// <summary>
      /// The list last given to SetIdcrs. It is also the list the ALL_IDCR branch of
      /// UpdateListElements walks to find catalog codes.
      /// </summary>
      private List<cIdcr>           m_lIdcrs                  = new List<cIdcr>();
      private cElements             m_oElementsHullRslt       = new cElements();
      private cElements             m_oElementsIsleRslt       = new cElements();
      private cElements             m_oElementsErrorsResidues = new cElements();
      private cElements             m_oElementsErrorsDuplicate= new cElements();
      private cElements             m_oTextNoPolygon        = new cElements();
      private cElements             m_oTextDuplicate        = new cElements();
      private cElements             m_oPolygonNoCentroid      = new cElements();

      public  cContext()
      {
        Clear();
      }

      /// <summary>
      /// ElementsRslt goes back to null and the other result lists are emptied in place. The
      /// catalog, IDCR list, selected index and ElementsIsleRslt are left as they are. Because the
      /// list objects are kept, anyone still holding ElementsHullRslt or an error list sees it
      /// empty.
      /// </summary>
      public  void      Clear()
      {
        if (m_oElementsRslt!=null)
          m_oElementsRslt.Clear();
        m_oElementsRslt = null;
        m_oElementsHullRslt.Clear();
        m_oElementsErrorsResidues.Clear();
        m_oElementsErrorsDuplicate.Clear();
        m_oElementsErrorsResidues.Clear();
        m_oElementsErrorsDuplicate.Clear();
        m_oTextNoPolygon.Clear();
        m_oTextDuplicate.Clear();
        m_oPolygonNoCentroid.Clear();
      }

      public  bool              ShowCombo
      {
        set
        {
          m_bShowCombo = value;
        }
        get
        {
          return m_bShowCombo;
        }
      }

      public  cEcfConfiguration EcfContext
      {
        set
        {
          m_oEcfContext = value;
        }
        get
        {
          return m_oEcfContext;
        }
      }

      /// <summary>
      /// The setter stores the reference, so later changes to the caller's list show here. SetIdcrs
      /// with bAddDefaultIdcrs appends to this same object.
      /// </summary>
      public List<cIdcr>    Idcrs
      {
        get
        {
          return m_lIdcrs;
        }
        set
        {
          m_lIdcrs = value;
        }
      }

      /// <summary>
      /// Zero-based combo position, saved when the combo is clicked. SetIdcrs restores it, capped
      /// to the new item count.
      /// </summary>
      public  int           SelectedIdcrIndex
      {
        set
        {
          m_nIdcrIndex = value;
        }
        get
        {
          return m_nIdcrIndex;
        }
      }

      /// <summary>
      /// Polygons from the last MakePolygons run. Each carries an Int32 colour in its user data,
      /// added by AddColor and read back by the render handler.
      /// </summary>
      public cElements  ElementsRslt
      {
        set
        {
          m_oElementsRslt = value;
        }
        get
        {
          return m_oElementsRslt;
        }
      }

      public cElements  ElementsHullRslt
      {
        set
        {
          m_oElementsHullRslt = value;
        }
        get
        {
          return m_oElementsHullRslt;
        }
      }

      public cElements  ElementsIsleRslt
      {
        set
        {
          m_oElementsIsleRslt = value;
        }
        get
        {
          return m_oElementsIsleRslt;
        }
      }

      public cElements  ElementsErrorsResidues
      {
        set
        {
          m_oElementsErrorsResidues = value;
        }
        get
        {
          return m_oElementsErrorsResidues;
        }
      }
      
      public cElements  ElementsErrorsDuplicate
      {
        set
        {
          m_oElementsErrorsDuplicate = value;
        }
        get
        {
          return m_oElementsErrorsDuplicate;
        }
      }

      public cElements  TextNoPolygon
      {
        set
        {
          m_oTextNoPolygon = value;
        }
        get
        {
          return m_oTextNoPolygon;
        }
      }

      public cElements  TextDuplicate
      {
        set
        {
          m_oTextDuplicate = value;
        }
        get
        {
          return m_oTextDuplicate;
        }
      }

      public cElements  PolygonNoCentroid
      {
        set
        {
          m_oPolygonNoCentroid = value;
        }
        get
        {
          return m_oPolygonNoCentroid;
        }
      }
    }

    /// <summary>
    /// Holds one context per workspace Guid. AttachWindow fills it lazily, and this code never
    /// removes entries.
    /// </summary>
    private Dictionary<Guid, cContext>  m_mContexts   = new Dictionary<Guid, cContext>();
    /// <summary>
    /// Holds the context of the attached workspace, which every handler reads and writes. This
    /// first instance serves only until AttachWindow replaces it.
    /// </summary>
    private cContext                    m_oContext    = new cContext();

    /// <summary>
    /// Represents an entry for the IDCR selector or for a toolbar button. Non-negative IDs are
    /// catalog codes, and the two negative constants mark pseudo-entries that UpdateListElements
    /// handles itself.
    /// </summary>
    public class cIdcr
    {
      /// <summary>
      /// These compare equal to the entries SetCatalog and GetDefaultIdcList build with the same
      /// IDs, because Equals looks only at ID.
      /// </summary>
      public    static  cIdcr           VisibleElementsInstance =   new cIdcr(VISIBLE_ELEMENTS, ResourceHelper.GetString("VisibleElements"));
      public    static  cIdcr           AllIdcrsInstance        =   new cIdcr(ALL_IDCR        , ResourceHelper.GetString("AllIdcrs"));

      int                 m_nID;
      string              m_sDescription  = "";
      Image               m_oImage;
      eDisplayStyle       m_oDisplayStyle;
      bool                m_bButtonStyle;
      bool                m_bVisible      = true;

      public  cIdcr(int pID, string pDescription)
      {
        m_nID           = pID;
        m_sDescription  = pDescription;
      }

      public  string        Description
      {
        get
        {
          return m_sDescription;
        }
      }

      public  int           ID
      {
        get
        {
          return m_nID;
        }
      }

      public  Image           Image
      {
        set
        {
          m_oImage = value;
        }
        get
        {
          return m_oImage;
        }
      }

      public  eDisplayStyle DisplayStyle
      {
        set
        {
          m_oDisplayStyle = value;
        }
        get
        {
          return m_oDisplayStyle;
        }
      }

      public  bool          ButtonStyle
      {
        set
        {
          m_bButtonStyle = value;
        }
        get
        {
          return m_bButtonStyle;
        }
      }

      public  bool          Visible
      {
        set
        {
          m_bVisible = value;
        }
        get
        {
          return m_bVisible;
        }
      }

      /// <summary>
      /// Two entries are equal when their IDs match, whatever their description, image or style.
      /// For example, cIdcr(-1, "A") equals cIdcr(-1, "B"). GetHashCode uses the same ID, so
      /// List.Contains and hashed collections agree with Equals.
      /// </summary>
      public  override  bool    Equals(object obj)
      {
        cIdcr   oIdcr = (obj as cIdcr);

        return  (oIdcr != null) && (m_nID == oIdcr.m_nID);
      }

      public  override  int     GetHashCode()
      {
        return  m_nID.GetHashCode();
      }
    }

    /// <summary>
    /// Forms one unit of input for cTopology, in one of two shapes. Either Elements is set and the
    /// other three are null, or Lines, Centroids and AuxiliarCentroids are set and Elements is
    /// null. MakePolygons picks the CreateTopology overload by testing Elements for null.
    /// </summary>
    public class cElementsGroup
    {
      cElements     m_oElements;
      cElements     m_oLines;
      cElements     m_oCentroids;
      cElements     m_oAuxiliarCentroids;

      /// <summary>
      /// Each argument goes through a cElements constructor, so the group holds its own collection
      /// objects.
      /// </summary>
      public  cElementsGroup(cElements oElements)
      {
        m_oElements = new cElements(oElements);
      }

      public  cElementsGroup(cElements oLines, cElements oCentroids, cElements oAuxiliarCentroids)
      {
        m_oLines               = new cElements(oLines);
        m_oCentroids           = new cElements(oCentroids);
        m_oAuxiliarCentroids   = new cElements(oAuxiliarCentroids);
      }

      /// <summary>
      /// The null checks are needed because only one of the two shapes is populated.
      /// </summary>
      public  void  Clear()
      {
        if (m_oElements!=null)
          m_oElements.Clear();
        if (m_oLines!=null)
          m_oLines.Clear();
        if (m_oCentroids!=null)
          m_oCentroids.Clear();
        if (m_oAuxiliarCentroids!=null)
          m_oAuxiliarCentroids.Clear();
      }

      public  cElements Elements
      {
        get { return m_oElements; }
      }

      public  cElements Lines
      {
        get { return m_oLines; }
      }

      public  cElements Centroids
      {
        get { return m_oCentroids; }
      }

      public  cElements AuxiliarCentroids
      {
        get { return m_oAuxiliarCentroids; }
      }
    }

    /// <summary>
    /// Both constants are negative, so they cannot clash with catalog codes, and the ALL_IDCR loop
    /// skips them with its ID &gt;= 0 test.
    /// </summary>
    private   const   int                 VISIBLE_ELEMENTS        =   -2;
    private   const   int                 ALL_IDCR                =   -1;
    /// <summary>
    /// Holds the buttons that SetIdcrs created for ButtonStyle entries. The next SetIdcrs call
    /// removes exactly these from the toolbar and leaves the designer's items in place.
    /// </summary>
    private           List<ToolStripButton> m_lButtons              =   new List<ToolStripButton>();
    /// <summary>
    /// Holds a user tool ID taken once per extension instance. The area-query click handler acts
    /// only while the map window's UserTool equals it.
    /// </summary>
    private           int                 m_nMessageAreaToolId    =  (int)cMapWndCtrl.MakeUserToolID();

    /// <summary>
    /// Holds the input groups, which UpdateListElements rebuilds on each run and MakePolygons
    /// consumes in order.
    /// </summary>
    private   List<cElementsGroup>        m_lElementsToProcess    =   new List<cElementsGroup>();

    private           cMapWndCtrl         m_oMapWND;
    private           IMapApplication     m_oApplication;
    internal          c3dObject           m_oSelObject;
    internal          cRampColor          m_oRampColor;
    /// <summary>
    /// Holds the map tool that was active before the area query started. It is restored after a
    /// successful pick.
    /// </summary>
    private           int                 m_nPreviousToolId;

    /// <summary>
    /// Backing delegate for the ResolveIdFeature event; it is null when there are no subscribers.
    /// </summary>
    private           cTopology.ResolveIdFeatureHandler m_oResolveIdFeatureHandler;
    private           EcfContextChangedEventHandler     m_oEcfContextChangedEventHandler;

    #region Constructores

    public        cTopologyExtension()
    {
      // InitializeComponent must run first because it creates the toolbar and the combo used
      // below.
      InitializeComponent();

      String[]          oColorNames   = cRampColor.GetPredefinedRampColorNames();
      int               index         = 3;

      // The ramp name and its colours are read at the same index, so both describe one predefined
      // ramp.
      m_oRampColor                    = new cRampColor(index, oColorNames[index], cRampColor.GetPredefinedRampColor(index));

      // The combo holds cIdcr objects. DisplayMember makes it show their Description property
      // instead of ToString.
      m_cbComboIDCRs.ComboBox.DisplayMember              = "Description";
    }

    #endregion

    #region Sobrecargas

    //----------------------------------------------------------
    protected override void OnDockStateChanging(DockState dockState, System.ComponentModel.CancelEventArgs e)
    {
      // Auto-hidden at the bottom, the toolbar wraps its items. Elsewhere it keeps one row with an
      // overflow menu. In both cases the grandparent keeps its extra height over this control and
      // the rest fits the toolbar. For example, a grandparent of 100, this control at 60 and a
      // toolbar of 25 give 40 + 25 = 65.
      if (dockState == DockState.DockBottomAutoHide)
      {
        m_tlbToolBar.LayoutStyle            = ToolStripLayoutStyle.Flow;

        if ((this.Parent != null) && (this.Parent.Parent != null))
        {
          int nDiff                         = this.Parent.Parent.Height - this.Height;
          this.Parent.Parent.Height = nDiff + m_tlbToolBar.Height;
        }
      }
      else
      {
        m_tlbToolBar.LayoutStyle            = ToolStripLayoutStyle.HorizontalStackWithOverflow;

        if ((this.Parent != null) && (this.Parent.Parent != null))
        {
          int nDiff                         = this.Parent.Parent.Height - this.Height;
          this.Parent.Parent.Height = nDiff + m_tlbToolBar.Height;
        }
      }

      base.OnDockStateChanging(dockState, e);
    }

    //----------------------------------------------------------
    protected override void OnLayout(LayoutEventArgs levent)
    {
      // Base layout runs first so that m_tlbToolBar.Height reflects the new layout before it sizes
      // the containers.
      base.OnLayout(levent);

      if ((this.DockState == DockState.DockBottomAutoHide) &&
          (this.Parent != null) && (this.Parent.Parent != null))
      {
        int nDiff                         = this.Parent.Parent.Height - this.Height;
        int nToolbarH                     = m_tlbToolBar.Height;
        this.Parent.Parent.Height         = nDiff + nToolbarH;
        // In bottom auto-hide the direct parent is also shrunk to the toolbar height, so the
        // slide-out panel shows only the toolbar.
        this.Parent.Height                = nToolbarH;
      }
    }

    #endregion

    #region Inicializar y finalizar la extensión

    //----------------------------------------------------------
    public override bool Initialize(IMapApplication oApplication)
    {
      // Keeps the application for the status panel and the warning flash used by MakePolygons and
      // the click handlers.
      m_oApplication = oApplication;

      return base.Initialize(oApplication);
    }

    //----------------------------------------------------------
    public override void Terminate()
    {
      base.Terminate();
    }

    #endregion

    #region Adjuntar y desanjuntar la extensión a la ventana del mapa

    //----------------------------------------------------------
    public override void AttachWindow(cMapWndCtrl oMapWnd)
    {
      // Resetting to null first means a call with no window or no workspace leaves the extension
      // unattached, with none of the handlers below subscribed.
      m_oMapWND                                      = null;

      if ((oMapWnd == null) || (oMapWnd.Workspace == null))
        return;

      m_oMapWND                                      = oMapWnd;
      m_oMapWND                                      = oMapWnd;
      m_oMapWND.Workspace.OnAfterRenderWorkspace    += Workspace_OnAfterRenderWorkspace;
      m_oMapWND.Workspace.OnBeforeRenderWorkspace   += Workspace_OnBeforeRenderWorkspace;
      m_oMapWND.Workspace.OnChangeEcfContext        += OnChangeEcfContext;
      m_oMapWND.Workspace.OnNotifiedState           += OnNotifiedState;

      m_oMapWND.OnAfterPaint                        += m_oMapWND_OnAfterPaint;
      m_oMapWND.MouseClick                          += m_oMapWND_MouseClick;
      m_oMapWND.OnChangeUserTool                    += m_oMapWND_OnChangeUserTool;

      if (m_oMapWND.Legend != null)
      {
        m_oMapWND.Legend.OnSelectedObject            += Legend_OnSelectedObject;
      }

      // TryGetValue writes null into m_oContext when the Guid is unknown, and the next test turns
      // that into a fresh context stored under the Guid. A known Guid brings back its earlier
      // results and combo index.
      m_mContexts.TryGetValue(oMapWnd.Workspace.Guid, out m_oContext);

      if (m_oContext == null)
      {
        m_oContext = new cContext();
        m_mContexts[oMapWnd.Workspace.Guid] = m_oContext;
      }

      // Rebuilds the IDCR list from this workspace's catalog and raises EcfContextChanged, as if
      // the catalog had just changed.
      OnChangeEcfContext(m_oMapWND.Workspace.EcfContext);

      // With a reused context that already holds results, the display buttons come back enabled
      // here.
      StateAllControls(true);

      RefreshGUI();

      base.AttachWindow(oMapWnd);
    }

    //----------------------------------------------------------
    public override void DetachWindow()
    {
      // Unsubscribes exactly what AttachWindow subscribed. The current context stays in
      // m_mContexts, so a later AttachWindow to the same workspace restores it.
      if (m_oMapWND != null)
      {
        m_oMapWND.Workspace.OnAfterRenderWorkspace  -= Workspace_OnAfterRenderWorkspace;
        m_oMapWND.Workspace.OnBeforeRenderWorkspace -= Workspace_OnBeforeRenderWorkspace;
        m_oMapWND.Workspace.OnChangeEcfContext      -= OnChangeEcfContext;
        m_oMapWND.Workspace.OnNotifiedState         -= OnNotifiedState;

        m_oMapWND.OnAfterPaint                      -= m_oMapWND_OnAfterPaint;
        m_oMapWND.MouseClick                        -= m_oMapWND_MouseClick;
        m_oMapWND.OnChangeUserTool                  -= m_oMapWND_OnChangeUserTool;

        if (m_oMapWND.Legend != null)
        {
          m_oMapWND.Legend.OnSelectedObject          -= Legend_OnSelectedObject;
        }

        m_oMapWND                                   = null;
      }

      StateAllControls(false);

      base.DetachWindow();
    }

    #endregion

    #region Información de la extensión

    //----------------------------------------------------------
    public override string GetDescription()
    {
      return  ResourceHelper.GetString("Application_ExtDescription");
    }

    //----------------------------------------------------------
    public override string GetExtensionName()
    {
      return  ResourceHelper.GetString("Application_ExtName");
    }

    //----------------------------------------------------------
    public override string GetCategoryName()
    {
      return  ResourceHelper.GetString("Application_ExtCategory");
    }

    #endregion

    /// <summary>
    /// Add and remove lock on this instance and combine into m_oResolveIdFeatureHandler.
    /// Subscribers may replace feature IDs for cloned input elements, and through
    /// oTopology_ResolveIdFeature for cTopology's own requests too.
    /// </summary>
    public  event cTopology.ResolveIdFeatureHandler ResolveIdFeature
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        m_oResolveIdFeatureHandler = (cTopology.ResolveIdFeatureHandler)
                                     System.Delegate.Combine(m_oResolveIdFeatureHandler, value);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        m_oResolveIdFeatureHandler = (cTopology.ResolveIdFeatureHandler)
                                     System.Delegate.Remove(m_oResolveIdFeatureHandler, value);
      }
    }

    protected virtual int   OnResolveIdFeature(cElement oElement)
    {
      // Starts from the element's own idFeature, so with no subscriber the returned ID is
      // unchanged.
      int   nFeatureId  = oElement.idFeature;

      return  OnResolveIdFeature(oElement, ref nFeatureId);
    }

    protected virtual int   OnResolveIdFeature(cElement oElement, ref int nFeatureId)
    {
      // Every subscriber in the chain gets the same ref variable, so each one sees the value left
      // by the one before, and the last write wins. For example, with idFeature 12 and one handler
      // setting 40, the result is 40.
      if (m_oResolveIdFeatureHandler != null)
      {
        m_oResolveIdFeatureHandler(this, oElement, ref nFeatureId);
      }

      return nFeatureId;
    }

    public delegate void    EcfContextChangedEventHandler(  object sender, cEcfConfiguration oEcfContext);
    /// <summary>
    /// Follows the same synchronized pattern. It is raised from OnChangeEcfContext after SetCatalog
    /// has rebuilt the list, so subscribers see the new IDCRs.
    /// </summary>
    public event            EcfContextChangedEventHandler   EcfContextChanged
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        m_oEcfContextChangedEventHandler = (EcfContextChangedEventHandler)
                                           System.Delegate.Combine(m_oEcfContextChangedEventHandler, value);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        m_oEcfContextChangedEventHandler = (EcfContextChangedEventHandler)
                                           System.Delegate.Remove(m_oEcfContextChangedEventHandler, value);
      }
    }

    protected virtual void  OnEcfContextChanged(cEcfConfiguration oEcfContext)
    {
      if (m_oEcfContextChangedEventHandler != null)
      {
        m_oEcfContextChangedEventHandler(this, oEcfContext);
      }
    }

    private   bool        OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
    {
      // Adding or removing a c3dFeatureFile, or any type derived from it, makes earlier topology
      // stale, so results are cleared and the map redrawn. The method returns false and does not
      // touch theOutput.
      switch(eNotifyCode)
      {
        case eNotifyCodes.ObjectAdded:
        case eNotifyCodes.ObjectRemoved:

          if ((theObject != null) && 
              (ClassHelper.IsDerivedOfType(theObject, typeof(c3dFeatureFile))))
          {
            m_oContext.Clear();
            m_oMapWND.Refresh();
          }
          break;
      }
      return  false;
    }

    private void  Legend_OnSelectedObject(c3dObject oObject)
    {
      UpdateInterfaz(oObject);
    }

    private void Workspace_OnBeforeRenderWorkspace(c3dCamera oCamera)
    {
      // This handler runs before the workspace draws, so the filled shapes end up beneath the map
      // layers. Nothing is drawn until ElementsRslt has items, even when the hull or isle lists
      // are filled.
      if ((m_oContext.ElementsRslt == null) || (m_oContext.ElementsRslt.Count <= 0))
        return;

      // One solid symbol without outline is reused and recoloured for each element from the Int32
      // user data that AddColor attached, so every element drawn here needs that value. Drawing
      // order is hull, then polygons, then isles, so each set paints over the one before.
      cMapSymbolPOL     oMapSymbolPOL10   = new cMapSymbolPOL();
      oMapSymbolPOL10.ForceSolid          = true;
      oMapSymbolPOL10.Outline             = false;

      if (m_btShowConvexHull.Checked)
      {
        foreach (cElement oElement in m_oContext.ElementsHullRslt)
        {
          oMapSymbolPOL10.Color           = (Int32) oElement.GetUserData(typeof(Int32));
          m_oMapWND.Workspace.Render(oElement, oMapSymbolPOL10);
        }
      }

      if (m_btShowPolygons.Checked)
      {
        foreach (cElement oElement in m_oContext.ElementsRslt)
        {
          oMapSymbolPOL10.Color           = (Int32) oElement.GetUserData(typeof(Int32));
          m_oMapWND.Workspace.Render(oElement, oMapSymbolPOL10);
        }
      }

      if (m_btShowIsles.Checked)
      {
        foreach (cElement oElement in m_oContext.ElementsIsleRslt)
        {
          oMapSymbolPOL10.Color           = (Int32) oElement.GetUserData(typeof(Int32));
          m_oMapWND.Workspace.Render(oElement, oMapSymbolPOL10);
        }
      }
    }

    private void Workspace_OnAfterRenderWorkspace(c3dCamera oCamera)
    {
      // This handler runs after the workspace draws, so these width-4 outlines sit on top of the
      // map. The symbol is shared, so its colour is set again before each loop.
      if ((m_oContext.ElementsRslt == null) || 
          (m_oContext.ElementsRslt.Count == 0))
        return;

      cMapSymbolLNS         oMapSymbolLNS     = new cMapSymbolLNS();
      oMapSymbolLNS.Color                     = ClassHelper.ToRGB(0, 255, 255);
      oMapSymbolLNS.Width                     = 4;

      // The open-node toggle draws residue lines, then duplicate lines in a second colour.
      if (m_btShowOpenNodes.Checked)
      {
        foreach(cElement oElement in m_oContext.ElementsErrorsResidues)
        {
          m_oMapWND.Workspace.Render(oElement, oMapSymbolLNS);
        }

        oMapSymbolLNS.Color                   = ClassHelper.ToRGB(0, 255, 0);

        foreach(cElement oElement in m_oContext.ElementsErrorsDuplicate)
        {
          m_oMapWND.Workspace.Render(oElement, oMapSymbolLNS);
        }
      }

      // The error toggle draws the three box lists built by ToRangeElements, each in its own
      // colour.
      if (m_btShowErrors.Checked)
      {
        oMapSymbolLNS.Color                   = ClassHelper.ToRGB(0, 255, 255);
        foreach(cElement oElement in m_oContext.TextDuplicate)
        {
          m_oMapWND.Workspace.Render(oElement, oMapSymbolLNS);
        }

        oMapSymbolLNS.Color                   = ClassHelper.ToRGB(200, 200, 200);
        foreach(cElement oElement in m_oContext.TextNoPolygon)
        {
          m_oMapWND.Workspace.Render(oElement, oMapSymbolLNS);
        }

        oMapSymbolLNS.Color                   = ClassHelper.ToRGB(199, 36, 169);
        foreach(cElement oElement in m_oContext.PolygonNoCentroid)
        {
          m_oMapWND.Workspace.Render(oElement, oMapSymbolLNS);
        }
      }
    }

    //Evento para dibujar sobre la VENTANA el área de cada poligono (si aplica)
    void  m_oMapWND_OnAfterPaint(PaintEventArgs e)
    {
      // Draws on the window surface after painting. Each polygon's centroid is mapped with
      // ToWndPoint and labelled with its area to two decimals, using the current culture's
      // separator. For example, 1234.567 becomes 1234.57.
      if (m_btShowArea.Checked && m_oContext.ElementsRslt != null)
      {
        foreach (cElement oElement in m_oContext.ElementsRslt)
        {
          Point     oWndPoint = m_oMapWND.ToWndPoint(oElement.GetCentroid());
          double    nArea     = oElement.GetArea();
          string    sArea     = nArea.ToString("0.00");

          GraphicsHelper.DrawBalloon(e.Graphics, oWndPoint, Brushes.LightBlue, sArea, this.Font, SystemBrushes.ControlText);  
        }
      }
    }

    void  m_oMapWND_MouseClick(object sender, MouseEventArgs e)
    {
      bool    bSelected   = false;
      String  sArea       = "";
      double  nArea       = 0.0;
      
      // Acts only on left clicks while the area-query tool is active. A polygon is picked when its
      // extent box contains the click point, not its exact outline. Where boxes overlap, the first
      // match in ElementsRslt wins.
      if ((e.Button   == MouseButtons.Left)
        && m_oMapWND.UserTool == (eUserToolTypes) m_nMessageAreaToolId)
      {
        tPoint3D    oCenter   = m_oMapWND.ToMapPoint(e.X, e.Y);

        if (m_oContext.ElementsRslt != null)
        foreach (cElement oElement in m_oContext.ElementsRslt)
        {
          if (oElement.pExtent.Contains(oCenter))
          {
            bSelected       = true;
            nArea           = oElement.GetArea();
            sArea           = nArea.ToString("0.00");
            break;
          }
        }

        // On a hit, the tool returns to the one saved in m_btMessageArea_Click. On a miss, the
        // tool stays active so the user can click again.
        if(bSelected)
        {
          String    sMessage = String.Format(ResourceHelper.GetString("Selected_Area"), sArea);
          MessageBox.Show(sMessage, "Area", MessageBoxButtons.OK, MessageBoxIcon.Information);

          m_btMessageArea.Checked       = false;
          m_oMapWND.UserTool            = (eUserToolTypes) m_nPreviousToolId;
        }
        else
        {
          m_oApplication.StatusMessagePanel.Text    = ResourceHelper.GetString("Precinct_not_selected");
          m_oApplication.FlashWarningMessagePanel(3);
        }
      }
    }

    void  m_oMapWND_OnChangeUserTool(eUserToolTypes eUserTool)
    {
      // Keeps the area button unchecked whenever any other tool becomes current.
      if ((int) m_oMapWND.UserTool != m_nMessageAreaToolId)
      {
        m_btMessageArea.Checked       = false;
      }
    }

    private void  OnChangeEcfContext(cEcfConfiguration oEcfContext)
    {
      // The list is rebuilt before the event fires, so subscribers can read the new IDCRs.
      SetCatalog(oEcfContext);

      OnEcfContextChanged(oEcfContext);
    }

    public  void  SetCatalog(cEcfConfiguration oEcfContext)
    {
      // With an open catalog, the list starts with the two pseudo-entries followed by its IDCRs in
      // ascending order. An IDCR is dropped when GetFeature finds nothing for its layer type; for
      // example, available {7, 3} gives visible, all, 3, 7. A null or closed catalog yields an
      // empty list, which hides the combo and leaves Make Polygons visible.
      List<cIdcr> lIdcrs = new List<cIdcr>();

      if ((oEcfContext != null) && (oEcfContext.IsOpen()))
      {
        int[]     lAvailableIDCRs   = oEcfContext.AvailableIDCRs();

        Array.Sort(lAvailableIDCRs);

        lIdcrs.Add(new cIdcr(VISIBLE_ELEMENTS, ResourceHelper.GetString("VisibleElements")));
        lIdcrs.Add(new cIdcr(ALL_IDCR,         ResourceHelper.GetString("AllIdcrs")));

        for (int i = 0; i < lAvailableIDCRs.Length; i++)
        {
          int   nLayerType  = 0;
          int   nGeometryType = 0;
          int   nPredefID   = 0;

          oEcfContext.GetFeatureByIDCR(lAvailableIDCRs[i], out nLayerType, out nGeometryType, out nPredefID);

          cEcfConfiguration.cFeature oFeature = oEcfContext.GetFeature(nLayerType);

          if (oFeature != null)
          {
            lIdcrs.Add(new cIdcr(lAvailableIDCRs[i], oFeature.MainEnumTEXT));
          }
        }
      }

      // The catalog is stored before SetIdcrs, so per-IDCR and ALL_IDCR runs can query it.
      m_oContext.EcfContext = oEcfContext;

      SetIdcrs(lIdcrs);
    }

    public  void  SetIdcrs(List<cIdcr> lIdcrs)
    {
      SetIdcrs(lIdcrs, false);
    }

    public  void  SetIdcrs(List<cIdcr> lIdcrs, bool bAddDefaultIdcrs)
    {
      // Rebuilds the selector from scratch. The combo is emptied and the buttons from the previous
      // call are removed. Each visible entry then goes either into the combo or, with ButtonStyle,
      // onto the toolbar right after the combo in list order. Invisible entries stay in the
      // context but are shown nowhere.
      m_oContext.Idcrs   = lIdcrs;

      m_cbComboIDCRs.BeginUpdate();

      m_cbComboIDCRs.Items.Clear();
      m_cbComboIDCRs.Text               = "";

      foreach (ToolStripButton oButton in m_lButtons)
      {
        m_tlbToolBar.Items.Remove(oButton);
      }

      m_lButtons.Clear();

      if (bAddDefaultIdcrs == true)
      {
        // AddRange appends to the caller's list, which is the same object just stored in the
        // context, so the defaults end up at its end.
        lIdcrs.AddRange(GetDefaultIdcList());
      }

      // Buttons go in one slot after the combo, and the position grows with each insert. For
      // example, with the combo at 14, the buttons land at 15, 16 and so on.
      int         nIndex            = m_tlbToolBar.Items.IndexOf(m_cbComboIDCRs);
              nIndex                ++;

      foreach (cIdcr oIdcr in lIdcrs)
      {
        if (oIdcr.Visible)
        {
          if (oIdcr.ButtonStyle)
          {
            ToolStripButton   oButton = CreateButton(oIdcr);
                m_lButtons.Add(oButton);
                m_tlbToolBar.Items.Insert(nIndex++, oButton);
          }
          else
          {
            m_cbComboIDCRs.Items.Add(oIdcr);
          }
        }
      }

      m_cbComboIDCRs.Visible            = m_cbComboIDCRs.Items.Count > 0;
      // Make Polygons shows when the combo has an entry or the list is empty. With an empty list,
      // SelectedItem is null and the run uses all visible elements. The button hides when every
      // visible entry is a button.
      m_btMakePolygons.Visible          = m_cbComboIDCRs.Items.Count > 0 || lIdcrs.Count == 0;

      if (m_cbComboIDCRs.Items.Count > 0)
      {
        // The stored index comes from an earlier list. It is capped below the new item count, or
        // ComboBox throws ArgumentOutOfRangeException.
        m_cbComboIDCRs.SelectedIndex    = Math.Min(m_oContext.SelectedIdcrIndex, m_cbComboIDCRs.Items.Count - 1);
      }

      m_cbComboIDCRs.EndUpdate();

      RefreshGUI();
    }

    public  List<cIdcr>   GetDefaultIdcList()
    {
      // Builds new instances on each call. Both IDs are negative, so the ALL_IDCR loop ignores
      // these entries.
      List<cIdcr> lIdcrs = new List<cIdcr>();

      lIdcrs.Add(new cIdcr(VISIBLE_ELEMENTS, ResourceHelper.GetString("VisibleElements")));
      lIdcrs.Add(new cIdcr(ALL_IDCR,         ResourceHelper.GetString("AllIdcrs")));

      return lIdcrs;
    }

    public  List<cIdcr>   GetIdcrs()
    {
      return m_oContext.Idcrs;
    }

    /// <summary>
    /// Borra las topologias obtenidas para dejar la extensi0n en su estado inicial.
    /// </summary>
    public    void  Clear()
    {
      // Clearing sets ElementsRslt to null, so StateAllControls(true) then disables the display
      // buttons until the next run.
      m_oContext.Clear();

      RefreshGUI();

      StateAllControls(true);

      if (m_oMapWND != null)
      {
        m_oMapWND.Refresh();
      }
    }

    #region Implementación

    //----------------------------------------------------------
    private   void  StateAllControls(bool bEnabled)
    {
      // With bEnabled true and no run yet, the display and area buttons are disabled and the
      // errors button keeps its state. Otherwise, after a run or when bEnabled is false, those
      // buttons are enabled while the panel itself follows bEnabled. In that case the errors
      // button is enabled only when one of the three centroid-error lists has items.
      this.Enabled  = bEnabled;

      if (bEnabled && (m_oContext.ElementsRslt == null))
      {
        m_btShowConvexHull.Enabled  = false;
        m_btShowIsles.Enabled       = false;
        m_btShowPolygons.Enabled    = false;
        m_btShowOpenNodes.Enabled   = false;
        m_btShowArea.Enabled        = false;
        m_btMessageArea.Enabled     = false;
      }
      else
      {
        m_btShowConvexHull.Enabled  = true;
        m_btShowIsles.Enabled       = true;
        m_btShowPolygons.Enabled    = true;
        m_btShowOpenNodes.Enabled   = true;
        m_btShowArea.Enabled        = true;
        m_btMessageArea.Enabled     = true;

        if((m_oContext.PolygonNoCentroid.Count > 0) || 
          (m_oContext.TextDuplicate.Count > 0)    ||
          (m_oContext.TextNoPolygon.Count > 0))
        {
          m_btShowErrors.Enabled    = true;
        }
        else
        {
          m_btShowErrors.Enabled    = false;
        }
      }
    }

    //----------------------------------------------------------
    private   cElements GetVisibleElements(c3dFeatureFile oFeatureFile)
    {
      // Collects the IDs of loaded features whose enabled flag is set. It then takes the file's
      // elements for each ID and keeps those that have geometry and lack the hidden flag, so the
      // output is ordered by feature ID.
      List<Int32>     lFeatIds = new List<Int32>();
      foreach (cMapFeature oFeature in oFeatureFile.GetLoadedFeatures())
      {
        if (oFeature.GetEnabled())
        {
          lFeatIds.Add(oFeature.Id);
        }
      }
      
      cElements   oGeoFeatures  = oFeatureFile.GetGisFile().ToElements();
      cElements   oFiltredLayers= new cElements();

      for (int i = 0; i < lFeatIds.Count; ++i)
      {
        cElements oFeatures = oGeoFeatures.GetElements(lFeatIds[i]);

        foreach (cElement oElement in oFeatures)
        {
          if (oElement.Geometry != null &&
            !oElement.HasFlagState(eGeometryStates.Hidded))
          {
            oFiltredLayers.Add(oElement);
          }
        }
      }

      return oFiltredLayers;
    }

    //------------------------------------------------------
    private void        UpdateListElements(cIdcr oIdcr)
    {
      // Without an attached workspace the controls are disabled and nothing is collected.
      c3dWorkspace      oWorkspace    = (m_oMapWND != null) ? m_oMapWND.Workspace : null;

      if (oWorkspace  == null)
      {
        StateAllControls(false);
        return;
      }

      // Old groups are cleared and dropped, so each run starts from current map data.
      foreach (cElementsGroup oElements in m_lElementsToProcess)
      {
        oElements.Clear();
      }
      
      m_lElementsToProcess.Clear();

      cElements oElementsToProcess = new cElements();
      foreach (c3dObject oObject in oWorkspace.Objects)
      {
        c3dFeatureFile  oFeatureFile  = oObject as c3dFeatureFile;

        if(oFeatureFile != null && oFeatureFile.GetEnabled())
        {
          cElements                     oFiltredLayers  = GetVisibleElements(oFeatureFile);

          foreach(cElement oElement in oFiltredLayers)
          {
            // Each element is copied with Clone modes and its feature ID is resolved through
            // ResolveIdFeature, so the topology works on copies that carry the IDs the subscribers
            // chose.
            cElement  oElemCopy   = new cElement(oElement, eAssignDataModes.Clone, eAssignDataModes.Clone);
            oElemCopy.idFeature   = OnResolveIdFeature(oElemCopy);
            oElementsToProcess.Add(oElemCopy);
          }

          // This runs once for each enabled feature file found.
          StateAllControls(true);
        }
      }

      // With no input, m_lElementsToProcess stays empty and MakePolygons processes nothing.
      if (oElementsToProcess.Count  == 0)
        return;

      // A null selection, from an empty combo, or the visible-elements entry gives a single group
      // holding everything.
      if (oIdcr == null || oIdcr.ID == VISIBLE_ELEMENTS)
      {
        m_lElementsToProcess.Add(new cElementsGroup(oElementsToProcess));return;
      }

      int                           nIDCR             = oIdcr.ID;
      cElements                     oLines            = null;
      cElements                     oCentroids        = null;
      cElements                     oAuxCentroids     = null;
      int                           nAvailableIDCRs   = 0;

      switch (nIDCR)
      {
        case ALL_IDCR:

          if (m_oContext.EcfContext != null)
          {
            // Runs one catalog query per non-negative ID in the context list, each over the full
            // element set. An ID that yields no lines, centroids or auxiliary centroids adds no
            // group. For example, the list visible, all, 3, 7 queries 3 and 7 only.
            foreach (cIdcr oIdcrI in m_oContext.Idcrs)
            {
              if (oIdcrI.ID >= 0)
              {
                m_oContext.EcfContext.GetElementsByIDCR(oIdcrI.ID, oElementsToProcess, true, false, out oLines, out oCentroids, out oAuxCentroids, out nAvailableIDCRs);
                
                if (oLines.Count > 0 || oCentroids.Count > 0 || oAuxCentroids.Count > 0)
                {
                  m_lElementsToProcess.Add(new cElementsGroup(oLines, oCentroids, oAuxCentroids));
                }
              }
            }
          }
        break;

        default:

          // Runs a single IDCR query. Without a catalog, no group is added and the run finds
          // nothing.
          if (m_oContext.EcfContext != null)
          {
            m_oContext.EcfContext.GetElementsByIDCR(nIDCR, oElementsToProcess, true, false, out oLines, out oCentroids, out oAuxCentroids, out nAvailableIDCRs);
            
            if (oLines.Count > 0 || oCentroids.Count > 0 || oAuxCentroids.Count > 0)
            {
              m_lElementsToProcess.Add(new cElementsGroup(oLines, oCentroids, oAuxCentroids));
            }
          }

        break;
      }
    }

    //------------------------------------------------------
    private void        UpdateInterfaz(c3dObject oObject)
    {
      // Stores the legend's selection. Nothing else in this class reads m_oSelObject.
      m_oSelObject  = oObject;
    }

    //----------------------------------------------------------
    private   void      MakePolygons(cIdcr oIdcr, bool bLoadCentroids)
    {
      // Results are reset first, so a run replaces earlier output rather than adding to it. One
      // cTopology serves every group, and its ResolveIdFeature is hooked for this run only.
      m_oContext.Clear();

      cTopology   oTopology   = new cTopology();
      oTopology.ResolveIdFeature  += oTopology_ResolveIdFeature;
      oTopology.ProcessCentroids  = bLoadCentroids;

      m_oApplication.StatusMessagePanel.Text    = ResourceHelper.GetString("Application_LoadElements");
      UpdateListElements(oIdcr);

      int   nResultsCount   = 0;

      // After Clear, ElementsRslt is null, so a new list is made. A non-null ElementsRslt then
      // tells StateAllControls that a run happened, even when no polygons came out.
      if (m_oContext.ElementsRslt != null)
        m_oContext.ElementsRslt.Clear();
      else
        m_oContext.ElementsRslt             = new cElements();

      for (int i = 0; i < m_lElementsToProcess.Count; i++)
      {
        cElementsGroup      oElementsGroup  = m_lElementsToProcess[i];
        cElements           oPolygons       = null;

        // The group's shape picks the overload: plain elements, or centroids, lines and auxiliary
        // centroids.
        if (oElementsGroup.Elements != null)
        {
          oPolygons                         = oTopology.CreateTopology(oElementsGroup.Elements);
        }
        else
        {
          oPolygons                         = oTopology.CreateTopology(oElementsGroup.Centroids, oElementsGroup.Lines, oElementsGroup.AuxiliarCentroids);
        }

        m_oContext.ElementsRslt.AddRange(oPolygons);

        nResultsCount                      += oPolygons.Count;

        // The progress uses the zero-based i, so the first group reports 0 of N.
        m_oApplication.StatusMessagePanel.Text  = String.Format(ResourceHelper.GetString("Application_Process"), i, m_lElementsToProcess.Count);

        // AddColor recolours every polygon gathered so far, not just this group's. It also
        // replaces the hull and isle lists with the topology's current ones.
        AddColor(oTopology);

        // Line residues and duplicates accumulate across all groups.
        m_oContext.ElementsErrorsResidues.AddRange(oTopology.ErrorElementsLineResidue);
        m_oContext.ElementsErrorsDuplicate.AddRange(oTopology.ErrorElementsLineDuplicate);

        // These three lists are emptied on every pass and filled only when centroids are used, so
        // after the loop they hold the last group's entries.
        m_oContext.TextNoPolygon.Clear();
        m_oContext.TextDuplicate.Clear();
        m_oContext.PolygonNoCentroid.Clear();

        if (bLoadCentroids)
        {
          m_oContext.TextNoPolygon.AddRange(ToRangeElements(oTopology.ErrorTextNoPolygon));
          m_oContext.TextDuplicate.AddRange(ToRangeElements(oTopology.ErrorTextDuplicate));
          m_oContext.PolygonNoCentroid.AddRange(ToRangeElements(oTopology.ErrorPolygonNoCentroid));
        }
      }

      oTopology.ResolveIdFeature  -= oTopology_ResolveIdFeature;

      m_oApplication.StatusMessagePanel.Text    = String.Format(ResourceHelper.GetString("Application_Results"), nResultsCount.ToString());

      StateAllControls(true);

      // The polygons toggle is checked so the new output shows without a click. The refresh below
      // needs an attached window.
      m_btShowPolygons.Checked                = true;

      RefreshGUI();

      m_oMapWND.Refresh();
    }

    //----------------------------------------------------------
    void  oTopology_ResolveIdFeature(object oSender, cElement oElement, ref int nFeatureId)
    {
      // Forwards cTopology's request to this extension's subscribers, so one handler decides IDs
      // for both the input copies and the topology output.
      OnResolveIdFeature(oElement, ref nFeatureId);
    }

    //----------------------------------------------------------
    private   cElements   ToRangeElements(cElements oElements)
    {
      // Turns each error element into a line outline that the after-render handler can draw with a
      // line symbol.
      if (oElements == null)
        return null;

      cElements   oRslt   = new cElements();

      foreach(cElement oElement in oElements)
      {
        tPoint3D[]  lRangePoints  = new tPoint3D[5];
        // A point gets a square centred on it, with a half side equal to half the element extent's
        // height. The first vertex is the point itself, followed by the four corners. For example,
        // point (10, 20) with extent height 4 gives half 2 and vertices (10,20), (8,22), (8,18),
        // (12,18), (12,22).
        double      nHalfBox      = 0.5 * (oElement.Extent.yHigh - oElement.Extent.yLow);

        if (oElement.Type == eGeometryTypes.Point)
        {
          lRangePoints[0]         = oElement.Geometry.pPoints[0];
          lRangePoints[1].x       = lRangePoints[0].x - nHalfBox;
          lRangePoints[1].y       = lRangePoints[0].y + nHalfBox;
          lRangePoints[2].x       = lRangePoints[0].x - nHalfBox;
          lRangePoints[2].y       = lRangePoints[0].y - nHalfBox;
          lRangePoints[3].x       = lRangePoints[0].x + nHalfBox;
          lRangePoints[3].y       = lRangePoints[0].y - nHalfBox;
          lRangePoints[4].x       = lRangePoints[0].x + nHalfBox;
          lRangePoints[4].y       = lRangePoints[0].y + nHalfBox;
        }
        else
        {
          // Any other geometry gets its extent rectangle as a closed ring. For example, extent x
          // 0..10 and y 0..5 gives (0,0), (10,0), (10,5), (0,5), (0,0).
          lRangePoints[0].x       = lRangePoints[4].x = oElement.Extent.xLow;
          lRangePoints[0].y       = lRangePoints[4].y = oElement.Extent.yLow;
          lRangePoints[1].x       = oElement.Extent.xHigh;
          lRangePoints[1].y       = oElement.Extent.yLow;
          lRangePoints[2].x       = oElement.Extent.xHigh;
          lRangePoints[2].y       = oElement.Extent.yHigh;
          lRangePoints[3].x       = oElement.Extent.xLow;
          lRangePoints[3].y       = oElement.Extent.yHigh;
        }
        // Every z copies the first vertex. In the rectangle case that z is never set, so all
        // vertices keep the array's default.
        lRangePoints[1].z       = lRangePoints[2].z = lRangePoints[3].z = lRangePoints[4].z = lRangePoints[0].z;
        cElement      oPolyline             = new cElement();
        oPolyline.Type                      = eGeometryTypes.Line;
        oPolyline.Geometry.NumPoints        = lRangePoints.GetLength(0);
        oPolyline.Geometry.pPoints          = lRangePoints;
        // The outline keeps the source's feature ID and a clone of its property array, then
        // records its own shape type as a property.
        oPolyline.idFeature                 = oElement.idFeature;
        oPolyline.Extent                    = null;
        oPolyline.pProperties               = (cProperty[]) oElement.pProperties.Clone();
        oPolyline.SetProperty("shape", oPolyline.Type);
        
        oRslt.Add(oPolyline);
      }

      return oRslt;
    }

    //----------------------------------------------------------
    private   void      AddColor(cTopology oTopology)
    {
      if ((m_oContext.ElementsRslt == null) || (m_oContext.ElementsRslt.Count <= 0))
        return;

      // Polygons take ramp colours in turn and wrap at the end. For example, with a 4-colour ramp,
      // polygons 0 to 5 get colours 0, 1, 2, 3, 0, 1.
      int nColorIndex                 = 0;

      foreach (cElement oElement in m_oContext.ElementsRslt)
      {
        oElement.AddUserData(m_oRampColor.GetRampColors(false)[nColorIndex++]);

        if (nColorIndex > (m_oRampColor.GetRampColors(false).GetLength(0) - 1))
        {
          nColorIndex                 = 0;
        }
      }

      // With a null topology, as after the config dialog, the existing hull and isle lists are
      // kept and only tagged again.
      if (oTopology != null)
        m_oContext.ElementsHullRslt     = oTopology.getConvexHull();

      // A null list is replaced by an empty one, so the loops here and in the render handler never
      // see null.
      if (m_oContext.ElementsHullRslt == null)
        m_oContext.ElementsHullRslt     = new cElements();

      // Every hull gets one fixed colour; the isles below get another.
      foreach (cElement oElement in m_oContext.ElementsHullRslt)
      {
        oElement.AddUserData(ClassHelper.ToRGB(255, 0, 0));
      }

      if (oTopology != null)
        m_oContext.ElementsIsleRslt     = oTopology.getHoles();

      if (m_oContext.ElementsIsleRslt == null)
        m_oContext.ElementsIsleRslt     = new cElements();

      foreach (cElement oElement in m_oContext.ElementsIsleRslt)
      {
        oElement.AddUserData(ClassHelper.ToRGB(0, 255, 0));
      }
    }

    //----------------------------------------------------------
    private   ToolStripButton   CreateButton(cIdcr oIdcr)
    {
      ToolStripButton   oRslt     = new ToolStripButton();
                        oRslt.Text  = oIdcr.Description;
                        oRslt.Image = oIdcr.Image;
                        // Tag carries the entry, so m_tlbToolBar_ItemClicked can run MakePolygons
                        // for it.
                        oRslt.Tag   = oIdcr;
      // eDisplayStyle values are cast one-to-one onto ToolStripItemDisplayStyle, where 0 is None.
      // Default would show nothing, so it falls back to Text with no image, else to ImageAndText.
      ToolStripItemDisplayStyle
                        oStyle      = (ToolStripItemDisplayStyle) oIdcr.DisplayStyle;
      if (oIdcr.DisplayStyle == eDisplayStyle.Default)
        oStyle                      = (oIdcr.Image == null) ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;

                        oRslt.DisplayStyle
                                    = oStyle;

      return oRslt;
    }

    //----------------------------------------------------------
    private   void      RefreshGUI()
    {
      // Only the centroid button's icon depends on state: it shows one image when Checked and
      // another when not.
      m_btUseCentroids.Image  = m_btUseCentroids.Checked ? MapEngine.Extensions.Properties.Resources.UseCentroids : MapEngine.Extensions.Properties.Resources.DoNotUseCentroids;
    }

    #endregion

    #region Manejadores de eventos

    //----------------------------------------------------------
    private void m_btConfig_Click(object sender, EventArgs e)
    {
      // The dialog receives this extension. After it closes, AddColor(null) reapplies
      // m_oRampColor's colours to the existing results, so a ramp changed in the dialog shows on
      // the next redraw.
      cTopologyExtensionPP oPP   = new cTopologyExtensionPP(this);

      oPP.ShowDialog();

      AddColor(null);
    }

    //----------------------------------------------------------
    private void m_btMakePolygons_Click(object sender, EventArgs e)
    {
      // SelectedItem is null when the combo is empty, and UpdateListElements then uses all visible
      // elements.
      MakePolygons(m_cbComboIDCRs.SelectedItem as cIdcr, m_btUseCentroids.Checked);
    }

    //----------------------------------------------------------
    private void m_btShow_Click(object sender, EventArgs e)
    {
      // The display buttons use CheckOnClick, so Checked has already flipped here and the redraw
      // reads the new state.
      RefreshGUI();
      m_oMapWND.Refresh();
    }

    private void m_btUseCentroids_Click(object sender, EventArgs e)
    {
      // This button has no CheckOnClick, so its state is toggled here and its icon updated.
      m_btUseCentroids.Checked  = !m_btUseCentroids.Checked;
      RefreshGUI();
    }

    //----------------------------------------------------------
    private void m_btShowOpenNodes_Click(object sender, EventArgs e)
    {
      m_oMapWND.Refresh();

      // Reports the residue count and the duplicate-line count in the status panel after the
      // redraw.
      if(m_oContext.ElementsRslt != null || m_oContext.ElementsErrorsResidues.Count > 0 || m_oContext.ElementsErrorsDuplicate.Count > 0)
      {
        m_oApplication.StatusMessagePanel.Text    = string.Format(ResourceHelper.GetString("Application_OpenNodes"), m_oContext.ElementsErrorsResidues.Count, m_oContext.ElementsErrorsDuplicate.Count);
      }
    }

    //----------------------------------------------------------
    private void m_btShowErrors_Click(object sender, EventArgs e)
    {
      m_oMapWND.Refresh();

      // When the toggle is checked and errors exist, the message gets three counts in order:
      // polygons without centroid, duplicate texts and texts without polygon. An unchecked toggle,
      // or no errors, shows the other message.
      if (m_btShowErrors.Checked)
      {
        if((m_oContext.PolygonNoCentroid.Count > 0) || 
          (m_oContext.TextDuplicate.Count > 0)    ||
          (m_oContext.TextNoPolygon.Count > 0))
        {
          m_oApplication.StatusMessagePanel.Text    = string.Format(ResourceHelper.GetString("Application_TopologyErrors"), m_oContext.PolygonNoCentroid.Count != 0 ? m_oContext.PolygonNoCentroid.Count : 0,
                                                                                                                            m_oContext.TextDuplicate.Count != 0 ? m_oContext.TextDuplicate.Count : 0,
                                                                                                                            m_oContext.TextNoPolygon.Count != 0 ? m_oContext.TextNoPolygon.Count : 0);
          return;
        }
      }

      m_oApplication.StatusMessagePanel.Text    = ResourceHelper.GetString("Application_NoShowErrors");
    }

    //----------------------------------------------------------
    private void m_btShowArea_Click(object sender, EventArgs e)
    {
      m_oMapWND.Refresh();
    }

    private void m_tlbToolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // This event fires for every toolbar item, and only the buttons from CreateButton carry a
      // cIdcr in Tag, so the fixed buttons are ignored here.
      cIdcr oIdcr = e.ClickedItem.Tag as cIdcr;

      if (oIdcr != null)
      {
        MakePolygons(oIdcr, m_btUseCentroids.Checked);
      }
    }

    private void m_cbComboIDCRs_Click(object sender, EventArgs e)
    {
      // The index is captured on Click so that SetIdcrs can restore the selection later.
      m_oContext.SelectedIdcrIndex    = m_cbComboIDCRs.SelectedIndex;
    }

    private void m_btCleanTopology_Click(object sender, EventArgs e)
    {
      this.Clear();
    }

    private void m_btMessageArea_Click(object sender, EventArgs e)
    {
      // Saves the current tool so a successful pick can restore it, then switches to the tool ID
      // taken at construction. The area button uses CheckOnClick, so it is already checked here.
      m_nPreviousToolId                         = (int) m_oMapWND.UserTool;
      m_oMapWND.UserTool                        = (eUserToolTypes)m_nMessageAreaToolId;
      m_oMapWND.Cursor                          = System.Windows.Forms.Cursors.Hand;

      m_oApplication.StatusMessagePanel.Text    = ResourceHelper.GetString("Select_Precinct");
    }

    #endregion
  }
}
