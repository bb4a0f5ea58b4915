/*
 * Shows a layer's ECF feature catalogue as a scrollable, owner-drawn panel and tracks which
 * feature is active. Initialize asks ToItemsBar to build a model: a root _cGroupBar holds one
 * _cItemBar row per IO value, and each row holds one _cItemFeature cell per feature, all sorted.
 * The same recursive Update walk paints the model in OnPaint and measures it in OnSizeChanged. A
 * matching GetItemAtPoint walk turns mouse points into hits for clicks, tooltips and the expander
 * marker. VisibilityMode filters feature types and changes icons, and its context-menu items
 * toggle those flags and show them as check marks.
 */
namespace LORVETEC.Catalog.GeoModel{
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Collections;

  using LORVETEC.Data;

  using System.Runtime.CompilerServices;                            //MethodImpl


  /// <summary>
  /// Descripción breve de cEcfConfigurationCtrl.
  /// </summary>
  public class cEcfConfigurationCtrl : Panel{

    #region Constructores
    /// <summary>
    /// Tooltip shown over the whole control; OnMouseMove changes its text to match whatever lies
    /// under the mouse.
    /// </summary>
    private System.Windows.Forms.ToolTip       oToolTip;
    private MenuItem cmuOnnBlkFeatures;
    private MenuItem cmuOnnTxtFeatures;
    private MenuItem cmuOnnPntFeatures;
    private MenuItem cmuOnnLnsFeatures;
    private MenuItem cmuOnnPolFeatures;
    private MenuItem cmuSeparator0;
    private MenuItem cmuOnnAllFeatures;
    /// <summary>
    /// Transparent label with no text, kept only for its bounds. OnSizeChanged puts it just below
    /// the drawn content, so AutoScroll makes the scroll range follow the content size.
    /// </summary>
    private System.Windows.Forms.Label                   m_oCanvas;
    private System.Windows.Forms.ContextMenu           oContextMenu;
    /// <summary>
    /// Floating panel for the feature under the mouse. It starts hidden and is shown by OnMouseDown
    /// when the expander triangle of a cell is clicked.
    /// </summary>
    private cEcfConfigurationCtrl.ExpanderPanel m_oExpanderPanel;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Parameterless form for the designer: it chains with both arguments null, so no model is
    /// built until Initialize is called.
    /// </summary>
    public cEcfConfigurationCtrl() : this(null, null){}
    /// <summary>
    /// Builds the child controls, then turns on owner painting with double buffering. A model is
    /// built only when a configuration is passed in.
    /// </summary>
    public cEcfConfigurationCtrl(cEcfConfiguration oEcfContext, cMapLayer oCfgLayer){
      this.InitializeComponent();
      
      // Style setup and model building are skipped while the control sits in a designer.
      if (!this.DesignMode){
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        this.UpdateStyles();

        // A null configuration leaves m_oRootBar null, and painting and hit-testing then do
        // nothing.
        if      (oEcfContext == null) ;
        else                          this.Initialize(oEcfContext, oCfgLayer);
      }//End if
    }//cEcfConfigurationCtrl

    #region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed teardown releases the container, which owns the tooltip.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
    
  /// <summary>
  /// Cell rectangle of the active feature, in paint coordinates. _cItemFeature.Update records it
  /// during a paint pass, and OnPaint uses it to draw the focus frame and then clears it.
  /// </summary>
  internal Rectangle m_oFcRectangle = Rectangle.Empty;
  /// <summary>
  /// Screen rectangle of the cell whose expander triangle is currently drawn in reversible mode.
  /// Drawing the same lines again erases them, so the next mouse move or paint draws it once more
  /// and empties it.
  /// </summary>
  internal Rectangle m_oEpRectangle = Rectangle.Empty;

    /// <summary>
    /// Builds the context menu and the child controls. The menu has five type toggles, a separator
    /// and a show-all item. Each type item has a click handler, and a handler that refreshes its
    /// check mark from the hide bits.
    /// </summary>
    private void InitializeComponent(){
      this.components    = new System.ComponentModel.Container();
      this.oToolTip      = new System.Windows.Forms.ToolTip(components);
      this.oContextMenu  = new System.Windows.Forms.ContextMenu();
      this.cmuOnnBlkFeatures = new System.Windows.Forms.MenuItem();
      this.cmuOnnTxtFeatures = new System.Windows.Forms.MenuItem();
      this.cmuOnnPntFeatures = new System.Windows.Forms.MenuItem();
      this.cmuOnnLnsFeatures = new System.Windows.Forms.MenuItem();
      this.cmuOnnPolFeatures = new System.Windows.Forms.MenuItem();
      this.cmuSeparator0 = new System.Windows.Forms.MenuItem();
      this.cmuOnnAllFeatures = new System.Windows.Forms.MenuItem();
      this.m_oCanvas     = new System.Windows.Forms.Label();
      this.m_oExpanderPanel     = new cEcfConfigurationCtrl.ExpanderPanel();
      this.m_oExpanderPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // oToolTip
      // 
      this.oToolTip.ShowAlways = true;
      // 
      // oContextMenu
      // 
      this.oContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                  this.cmuOnnBlkFeatures,
                  this.cmuOnnTxtFeatures,
                  this.cmuOnnPntFeatures,
                  this.cmuOnnLnsFeatures,
                  this.cmuOnnPolFeatures,
                  this.cmuSeparator0,
                  this.cmuOnnAllFeatures});
      // 
      // cmuOnnBlkFeatures
      // 
      this.cmuOnnBlkFeatures.Index = 0;
      this.cmuOnnBlkFeatures.Text = "Ver todos los Features de tipo &bloque/cell";
      this.cmuOnnBlkFeatures.Click += new System.EventHandler(this.cmuOnnBlkFeatures_Click);
			this.cmuOnnBlkFeatures.Popup += new System.EventHandler(this.cmuOnnBlkFeatures_Popup);
      // 
      // cmuOnnTxtFeatures
      // 
      this.cmuOnnTxtFeatures.Index = 1;
      this.cmuOnnTxtFeatures.Text = "Ver todos los Features de tipo &texto";
      this.cmuOnnTxtFeatures.Click += new System.EventHandler(this.cmuOnnTxtFeatures_Click);
			this.cmuOnnTxtFeatures.Click += new System.EventHandler(this.cmuOnnTxtFeatures_Popup);
      // 
      // cmuOnnPntFeatures
      // 
      this.cmuOnnPntFeatures.Index = 2;
      this.cmuOnnPntFeatures.Text = "Ver todos los Features de tipo &punto";
      this.cmuOnnPntFeatures.Click += new System.EventHandler(this.cmuOnnPntFeatures_Click);
			this.cmuOnnPntFeatures.Click += new System.EventHandler(this.cmuOnnPntFeatures_Popup);
      // 
      // cmuOnnLnsFeatures
      // 
      this.cmuOnnLnsFeatures.Index = 3;
      this.cmuOnnLnsFeatures.Text = "Ver todos los Features de tipo &línea";
      this.cmuOnnLnsFeatures.Click += new System.EventHandler(this.cmuOnnLnsFeatures_Click);
			this.cmuOnnLnsFeatures.Click += new System.EventHandler(this.cmuOnnLnsFeatures_Popup);
      // 
      // cmuOnnPolFeatures
      // 
      this.cmuOnnPolFeatures.Index = 4;
      this.cmuOnnPolFeatures.Text = "Ver todos los Features de tipo &recinto";
      this.cmuOnnPolFeatures.Click += new System.EventHandler(this.cmuOnnPolFeatures_Click);
			this.cmuOnnPolFeatures.Click += new System.EventHandler(this.cmuOnnPolFeatures_Popup);
      // 
      // cmuSeparator0
      // 
      this.cmuSeparator0.Index = 5;
      this.cmuSeparator0.Text = "-";
      // 
      // cmuOnnAllFeatures
      // 
      this.cmuOnnAllFeatures.Index = 6;
      this.cmuOnnAllFeatures.Text = "&Ver todos los Features";
      this.cmuOnnAllFeatures.Click += new System.EventHandler(this.cmuOnnAllFeatures_Click);
      //
      // m_oExpanderPanel
      //
      this.m_oExpanderPanel.Name      = "m_oExpanderPanel";
      this.m_oExpanderPanel.Size      = new System.Drawing.Size(360, 26);
      this.m_oExpanderPanel.TopmostSize = new System.Drawing.Size(0, 0);
      this.m_oExpanderPanel.Visible   = false;
      this.m_oExpanderPanel.TabStop   = false;
      this.m_oExpanderPanel.TabIndex  = 0;
      this.m_oExpanderPanel.Cursor    = Cursors.Hand;
      this.m_oExpanderPanel.BorderStyle = BorderStyle.FixedSingle;
      this.m_oExpanderPanel.Paint    += new System.Windows.Forms.PaintEventHandler(this.OnExpanderPanel_Paint);
      this.m_oExpanderPanel.MouseLeave += new System.EventHandler(this.OnExpanderPanel_MouseLeave);
      //
      // m_oCanvas
      //
      this.m_oCanvas.Name      = "m_oCanvas";
      this.m_oCanvas.Location  = new System.Drawing.Point(0, 0);
      this.m_oCanvas.Size      = new System.Drawing.Size(12, 12);
      this.m_oCanvas.Text      = String.Empty;
      this.m_oCanvas.BorderStyle = BorderStyle.None;
      this.m_oCanvas.BackColor = Color.Transparent;
      // 
      // cEcfConfigurationCtrl
      // 
  		this.AutoScroll   = true;
      this.ContextMenu  = this.oContextMenu;
      this.Controls.Add(this.m_oExpanderPanel);
      this.Controls.Add(this.m_oCanvas);
      this.Cursor = Cursors.Hand;

      this.Name         = "cEcfConfigurationCtrl";
      this.m_oExpanderPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
    #endregion

    #region Eventos Popup!
		/// <summary>
		/// An item is checked while its type's hide bit is clear. With HideBlocks (0x0002) set, the
		/// block item shows unchecked.
		/// </summary>
		private void cmuOnnBlkFeatures_Popup(object sender, System.EventArgs e){
			this.cmuOnnBlkFeatures.Checked = (this.m_eVisibilityMode & eVisibilityModes.HideBlocks) == 0;
		}//cmuOnnFeatures_Popup

		private void cmuOnnTxtFeatures_Popup(object sender, System.EventArgs e){
			this.cmuOnnTxtFeatures.Checked = (this.m_eVisibilityMode & eVisibilityModes.HideTexts) == 0;
		}//cmuOnnFeatures_Popup

		private void cmuOnnPntFeatures_Popup(object sender, System.EventArgs e){
			this.cmuOnnPntFeatures.Checked = (this.m_eVisibilityMode & eVisibilityModes.HidePoints) == 0;
		}//cmuOnnFeatures_Popup

		private void cmuOnnLnsFeatures_Popup(object sender, System.EventArgs e){
			this.cmuOnnLnsFeatures.Checked = (this.m_eVisibilityMode & eVisibilityModes.HideLines) == 0;
		}//cmuOnnFeatures_Popup

		private void cmuOnnPolFeatures_Popup(object sender, System.EventArgs e){
			this.cmuOnnPolFeatures.Checked = (this.m_eVisibilityMode & eVisibilityModes.HidePolygons) == 0;
		}//cmuOnnFeatures_Popup
    #endregion

    #region Eventos Click!
		private void cmuOnnBlkFeatures_Click(object sender, System.EventArgs e){
      this.cmuOnnFeatures_Click(eVisibilityModes.HideBlocks);
    }//cmuOnnFeatures_Click

		private void cmuOnnTxtFeatures_Click(object sender, System.EventArgs e){
      this.cmuOnnFeatures_Click(eVisibilityModes.HideTexts);
    }//cmuOnnFeatures_Click

    private void cmuOnnPntFeatures_Click(object sender, System.EventArgs e){
      this.cmuOnnFeatures_Click(eVisibilityModes.HidePoints);
    }//cmuOnnFeatures_Click

    private void cmuOnnLnsFeatures_Click(object sender, System.EventArgs e){
      this.cmuOnnFeatures_Click(eVisibilityModes.HideLines);
    }//cmuOnnFeatures_Click

    private void cmuOnnPolFeatures_Click(object sender, System.EventArgs e){
      this.cmuOnnFeatures_Click(eVisibilityModes.HidePolygons);
    }//cmuOnnFeatures_Click

    /// <summary>
    /// Toggles one hide bit through the VisibilityMode property, so the setter can refresh check
    /// marks and rebuild. Example: with mode 0x0000, clicking the text item gives 0x0010. Clicking
    /// it again returns to 0x0000.
    /// </summary>
    private void cmuOnnFeatures_Click(eVisibilityModes eCheckVisibility){
      if ((this.m_eVisibilityMode & eCheckVisibility) != 0)       this.VisibilityMode &= ~eCheckVisibility;
      else                                                        this.VisibilityMode |= eCheckVisibility;
    }//cmuOnnFeatures_Click

		/// <summary>
		/// Clears only the five hide bits, and HideAll is just their union. Disable bits,
		/// LineAsCutterLine, PolygonAsRect and the icon flags are kept. Example: 0x0431 becomes
		/// 0x0420.
		/// </summary>
		private void cmuOnnAllFeatures_Click(object sender, System.EventArgs e){
      eVisibilityModes eVisibilityMode = this.m_eVisibilityMode;
      eVisibilityMode &= ~eVisibilityModes.HideAll;
      eVisibilityMode &= ~eVisibilityModes.HideBlocks;
      eVisibilityMode &= ~eVisibilityModes.HideTexts;
      eVisibilityMode &= ~eVisibilityModes.HidePoints;
      eVisibilityMode &= ~eVisibilityModes.HideLines;
      eVisibilityMode &= ~eVisibilityModes.HidePolygons;
      this.VisibilityMode = eVisibilityMode;
    }//cmuOnnAllFeatures_Click
    #endregion

    #region PROPIEDADES
    /// <summary>
    /// Configuration and layer passed to Initialize. The layer may be null; features and map
    /// objects are then not looked up, and row labels fall back to IO numbers.
    /// </summary>
    private cEcfConfiguration m_oEcfContext = null; public cEcfConfiguration EcfContext {get{return m_oEcfContext;}}
    private cMapLayer         m_oCfgLayer   = null; public cMapLayer         CfgLayer   {get{return m_oCfgLayer;}}
    /// <summary>
    /// Root of the displayed model. It is null when there is no configuration or no feature passes
    /// the filters, and every paint and hit-test path checks for that.
    /// </summary>
    private _cGroupBar        m_oRootBar    = null;

    public enum eOrderingModes{
      RowsAsObjects
    }//eOrderingModes

    /// <summary>
    /// Bit flags. The low five bits hide feature types from the model. The next five only disable
    /// types, which greys their icons and blocks their selection. The top bits change the line and
    /// polygon icons.
    /// </summary>
    [Flags]
    public enum eVisibilityModes{
      ShowAll             = 0x0000,
      HidePoints          = 0x0001,
      HideBlocks          = 0x0002,
      HideLines           = 0x0004,
      HidePolygons        = 0x0008,
      HideTexts           = 0x0010,
      /// <summary>
      /// 0x001F is exactly the five hide bits OR-ed together.
      /// </summary>
      HideAll             = 0x001F,
      DisablePoints       = 0x0020,
      DisableBlocks       = 0x0040,
      DisableLines        = 0x0080,
      DisablePolygons     = 0x0100,
      DisableTexts        = 0x0200,
      /// <summary>
      /// 0x03E0 is exactly the five disable bits OR-ed together.
      /// </summary>
      DisableAll          = 0x03E0,
      LineAsCutterLine    = 0x0400,
      PolygonAsRect       = 0x0800,
      EnableElementsIcons = 0x1000,
      EnableElementsDirection = 0x2000,
    }//eVisibilityModes

    /// <summary>
    /// Changing the ordering rebuilds the model when a configuration is loaded. Setting the same
    /// value does nothing.
    /// </summary>
    private eOrderingModes    m_eOrderingMode       = eOrderingModes.RowsAsObjects;  public eOrderingModes OrderingMode{
                              get{return this.m_eOrderingMode;}
                              set{if (this.m_eOrderingMode != value){
                                    this.m_eOrderingMode = value;
                                    if (this.EcfContext != null)
                                        this.Initialize(this.EcfContext, this.CfgLayer);
                                  }//ENd if
                              }//set
    }//OrderingMode

    /// <summary>
    /// Stores the new flags, syncs the menu check marks, then rebuilds or only repaints. A repaint
    /// is enough for disable and icon bits, because those are read each time a cell is drawn.
    /// </summary>
    private eVisibilityModes  m_eVisibilityMode     = eVisibilityModes.ShowAll;     public eVisibilityModes VisibilityMode{
                              get{return this.m_eVisibilityMode;}
                              set{if (this.m_eVisibilityMode != value){
                                    // Builds hide-only summaries of the old and new values, so
                                    // changes in the other bits can be told apart. Any set hide
                                    // bit also adds HideAll, which is all five bits.
                                    eVisibilityModes eOldVisibilities = eVisibilityModes.ShowAll;
                                    eVisibilityModes eNewVisibilities = eVisibilityModes.ShowAll;

                                    if     (((this.m_eVisibilityMode            ) & eVisibilityModes.HideBlocks   ) != 0) eOldVisibilities |= eVisibilityModes.HideBlocks;
                                    if     (((this.m_eVisibilityMode            ) & eVisibilityModes.HideTexts    ) != 0) eOldVisibilities |= eVisibilityModes.HideTexts;
                                    if     (((this.m_eVisibilityMode            ) & eVisibilityModes.HidePoints   ) != 0) eOldVisibilities |= eVisibilityModes.HidePoints;
                                    if     (((this.m_eVisibilityMode            ) & eVisibilityModes.HideLines    ) != 0) eOldVisibilities |= eVisibilityModes.HideLines;
                                    if     (((this.m_eVisibilityMode            ) & eVisibilityModes.HidePolygons ) != 0) eOldVisibilities |= eVisibilityModes.HidePolygons;
                                    if     (((this.m_eVisibilityMode            ) & eVisibilityModes.HideAll      ) != 0) eOldVisibilities |= eVisibilityModes.HideAll;

                                    if     (((value                             ) & eVisibilityModes.HideBlocks   ) != 0) eNewVisibilities |= eVisibilityModes.HideBlocks;
                                    if     (((value                             ) & eVisibilityModes.HideTexts    ) != 0) eNewVisibilities |= eVisibilityModes.HideTexts;
                                    if     (((value                             ) & eVisibilityModes.HidePoints   ) != 0) eNewVisibilities |= eVisibilityModes.HidePoints;
                                    if     (((value                             ) & eVisibilityModes.HideLines    ) != 0) eNewVisibilities |= eVisibilityModes.HideLines;
                                    if     (((value                             ) & eVisibilityModes.HidePolygons ) != 0) eNewVisibilities |= eVisibilityModes.HidePolygons;
                                    if     (((value                             ) & eVisibilityModes.HideAll      ) != 0) eNewVisibilities |= eVisibilityModes.HideAll;

                                    // The field is stored before the popup handlers run, because
                                    // they read it to set the check marks.
                                    this.m_eVisibilityMode = value;
                                    this.cmuOnnBlkFeatures_Popup(null, null);
                                    this.cmuOnnTxtFeatures_Popup(null, null);
                                    this.cmuOnnPntFeatures_Popup(null, null);
                                    this.cmuOnnLnsFeatures_Popup(null, null);
                                    this.cmuOnnPolFeatures_Popup(null, null);

                                    // Example: going from 0x0000 to HideTexts gives summaries
                                    // 0x0000 and 0x001F. They differ, so the model is rebuilt when
                                    // a configuration is loaded.
                                    if    (eOldVisibilities != eNewVisibilities && this.EcfContext != null)
                                          this.Initialize(this.EcfContext, this.CfgLayer);
                                    else  this.Invalidate();
                                  }//ENd if
                              }//set
    }//VisibilityMode

    /// <summary>
    /// Public entry point for loading a configuration. It stores both sources, rebuilds the model
    /// with the current flags, recomputes the scroll extent and repaints children too.
    /// </summary>
    public void Initialize(cEcfConfiguration oEcfContext, cMapLayer oCfgLayer){
      this.m_oEcfContext = oEcfContext;
      this.m_oCfgLayer   = oCfgLayer;
      // Filtering is applied here, so features that are hidden never reach the hit-test or paint
      // walks.
      this.m_oRootBar    = this.ToItemsBar(oEcfContext, oCfgLayer, this.m_eVisibilityMode, this.m_eOrderingMode);
      // Called directly because the scroll extent depends on the new content size, even though the
      // control's size did not change.
      this.OnSizeChanged(null);
      this.Invalidate(true);
    }//Initialize

    /// <summary>
    /// Turns the configuration's features into the display model. It filters by hide bits and the
    /// validation event, groups the remaining features by IO value, and wraps each group in a row.
    /// Rows are sorted by label under a root group named ROOT. It returns null when nothing is left
    /// to show.
    /// </summary>
    private _cGroupBar ToItemsBar(cEcfConfiguration oEcfContext, cMapLayer oCfgLayer, eVisibilityModes eVisibilityMode, eOrderingModes eOrderingMode){
      int                 i, iCount;
      cEcfConfiguration.cFeature oEcfFeature = default(cEcfConfiguration.cFeature);
      cEcfConfiguration.cFeature[]  pEcfFeatures;

      // A null feature array and an empty one both mean there is nothing to show.
      if     (oEcfContext == null) return null;
      else if(     (pEcfFeatures = oEcfContext.AvailableEcfFeatures()) == null
               ||  (iCount        = pEcfFeatures.GetLength(0))          <= 0)       return null;

      ArrayList              pArrayList = new ArrayList(iCount);
      for (i = 0; i < iCount; i++){
        oEcfFeature = pEcfFeatures[i];

        // With all five hide bits set, no feature is added, and the function returns null below.
        // Otherwise a feature is dropped only if the hide bit for its own type is set. A
        // validation handler can also reject it.
        if ((eVisibilityMode & eVisibilityModes.HideAll) != eVisibilityModes.HideAll){
          if   (   ((eVisibilityMode & eVisibilityModes.HideTexts   ) == 0 || !oEcfFeature.IsTextType  ())
                && ((eVisibilityMode & eVisibilityModes.HideBlocks  ) == 0 || !oEcfFeature.IsCellType  ())
                && ((eVisibilityMode & eVisibilityModes.HidePolygons) == 0 || !oEcfFeature.IsPolygonType())
                && ((eVisibilityMode & eVisibilityModes.HideLines   ) == 0 || !oEcfFeature.IsLineType   ())
                && ((eVisibilityMode & eVisibilityModes.HidePoints  ) == 0 || !oEcfFeature.IsPointType  ())
                && (this.m_pOnValidateFeature == null || this.m_pOnValidateFeature(oEcfFeature)))               pArrayList.Add(oEcfFeature);
           }//End if
      }//End for

      // Filtering may leave nothing. Example: every feature is a text and HideTexts is set.
      pEcfFeatures = (cEcfConfiguration.cFeature[]) pArrayList.ToArray(typeof(cEcfConfiguration.cFeature));
      if      ((iCount = pEcfFeatures.GetLength(0)) <= 0)            return null;

      //Ordenamos por IO
			_cGroupBar     _oRoot     = new _cGroupBar(@"ROOT");
      // Groups features by IO. The first feature seen for an IO creates that IO's list, and later
      // ones are appended, so each list keeps the configuration's order.
      int                 i_4IOKeys;
      Hashtable           pTable4IOKeys = new Hashtable();
      for (i = 0; i < iCount; i++){
        oEcfFeature = pEcfFeatures[i];
        if (!pTable4IOKeys.ContainsKey(i_4IOKeys = oEcfFeature.IO)){
          pArrayList  = new ArrayList();
          pArrayList.Add(oEcfFeature);
          pTable4IOKeys.Add(i_4IOKeys, pArrayList);
        }else((ArrayList)  pTable4IOKeys[i_4IOKeys]).Add(oEcfFeature);
      }//End for

      // Hashtable key order is not defined, so rows are created here unsorted and then sorted by
      // label before being added to the root.
      ArrayList     pList  = new ArrayList(pTable4IOKeys.Count);

      foreach (int io in pTable4IOKeys.Keys){
        pArrayList  = (ArrayList) pTable4IOKeys[io];
        if      (pArrayList.Count > 0){
            // The row label comes from the layer object with that IO. If there is no layer or no
            // object, _cItemBar falls back to the IO number.
            cMapObject oMapObject = oCfgLayer != null ? oCfgLayer.GetObject(io) : null;
            pList.Add(new _cItemBar(this, io, oMapObject != null ? oMapObject.Description : null, (cEcfConfiguration.cFeature[]) pArrayList.ToArray(typeof(cEcfConfiguration.cFeature))));
        }//End if
      }//End foreach

      //Ordenamos por Nombre de IO
      foreach (_cItemBar iItemBar in _cItemBar.GetOrdered((_cItemBar[]) pList.ToArray(typeof(_cItemBar)))){
        _oRoot.Add(iItemBar);
      }//End foreach

      // The root never gets child groups here, so in practice it is returned whenever at least one
      // row was added.
      if      (_oRoot.Count                      >  0
          ||  (_oRoot.Childs != null && 
               _oRoot.Childs.Count               >  0))  return _oRoot;
      else                                               return null;
    }//ToItemsBar

    #region Eventos
    /// <summary>
    /// Filter hook that ToItemsBar consults per feature; returning false drops the feature. With
    /// several handlers, the multicast call returns only the last handler's result. Subscribing and
    /// unsubscribing are synchronized on the instance.
    /// </summary>
    public delegate bool FeatureEventHandler(cEcfConfiguration.cFeature oEcfFeature);  public event FeatureEventHandler OnValidateFeature{
                         [MethodImpl(MethodImplOptions.Synchronized)] add   {m_pOnValidateFeature += value;}
                         [MethodImpl(MethodImplOptions.Synchronized)] remove{m_pOnValidateFeature -= value;}}//addOnValidateFeature 
                         /// <summary>
                         /// Backing delegate of the validation event; null means no extra
                         /// filtering.
                         /// </summary>
                         FeatureEventHandler m_pOnValidateFeature;

    private cEcfConfiguration.cFeature m_oActiveFeature = null;
    [Description("Feature ECF actual")     ]
		[Category("MapEngine")                 ]
		[Browsable(false)                      ]
    public cEcfConfiguration.cFeature ActiveFeature{
      get{return m_oActiveFeature;}
      // Setting the current value again does nothing, so no change event fires.
      set{if (this.m_oActiveFeature != value){
            // The assignment is refused silently when all disable bits are set, or when the
            // value's type is disabled. A null value is refused only in the first case.
            if     (   (this.m_eVisibilityMode & eVisibilityModes.DisableAll    ) == eVisibilityModes.DisableAll
                   || (value != null && (((this.m_eVisibilityMode & eVisibilityModes.DisableTexts  ) != 0 && value.IsTextType  ())
                   || ((this.m_eVisibilityMode & eVisibilityModes.DisableBlocks ) != 0 && value.IsCellType  ())
                   || ((this.m_eVisibilityMode & eVisibilityModes.DisablePolygons) != 0 && value.IsPolygonType())
                   || ((this.m_eVisibilityMode & eVisibilityModes.DisableLines  ) != 0 && value.IsLineType   ())
                   || ((this.m_eVisibilityMode & eVisibilityModes.DisablePoints ) != 0 && value.IsPointType  ()))) ) return;

            // Listeners are told after the field changes, and they get the new value. The repaint
            // then moves the focus frame.
            this.m_oActiveFeature = value;
            if     (this.m_pOnChangeCurrentFeature != null)
                    this.m_pOnChangeCurrentFeature(this.m_oActiveFeature);
            if     (this.EcfContext != null)
                    this.Invalidate();
          }//End if
      }//set
    }//ActiveFeature

    public event FeatureEventHandler OnChangeCurrentFeature{
                         [MethodImpl(MethodImplOptions.Synchronized)] add   {m_pOnChangeCurrentFeature += value;}
                         [MethodImpl(MethodImplOptions.Synchronized)] remove{m_pOnChangeCurrentFeature -= value;}}//addOnChangeCurrentFeature 
                         FeatureEventHandler m_pOnChangeCurrentFeature;
    #endregion
    #endregion

    #region MÉTODOS!
    /// <summary>
    /// Hit-tests a client point and reports the feature cell under it. The point is moved into
    /// content coordinates by adding the scroll offset, and the walk runs from the root. Hits on a
    /// group header or a row label return false, since they have no cell.
    /// </summary>
    private bool GetItemAtPoint(Point pt, out cEcfConfiguration.cFeature pEcfFeature, out cMapFeature pFeature, out _cItemFeature pItemFeature, out Rectangle pItemRect){
      if      (this.m_oRootBar != null){
        _cGroupBar     pGroup        = null;
        _cItemBar      pBar          = null;
        _cItemFeature  pInnerFeature = null;
        Rectangle			 pGroupRect    = Rectangle.Empty;
        Rectangle			 pBarRect      = Rectangle.Empty;
        Rectangle			 pInnerRect    = Rectangle.Empty;

        // The model is laid out from (0,0) of the whole content, so client points must include the
        // scroll offset.
        pt = this.PointToAbsoluteClient(pt);
        int                 x = 0;
        int                 y = 0;
        if (this.m_oRootBar.GetItemAtPoint(this, pt, ref x, ref y, ref pGroup, ref pGroupRect, ref pBar, ref pBarRect, ref pInnerFeature, ref pInnerRect) && pInnerFeature != null){ 
          pEcfFeature  = pInnerFeature.EcfFeature;
          pFeature     = this.CfgLayer != null ? this.CfgLayer.GetFeature(pEcfFeature.id) : null;
          pItemFeature = pInnerFeature;
          // The cell rectangle is handed back in client coordinates, so callers can use it against
          // the visible area.
          pItemRect    = this.RectangleToRelativeClient(pInnerRect);
          return        true;
        }//End if            
      }//End if

      // Every out value is reset on a miss, so callers never see stale data.
      pEcfFeature  = null;
      pFeature     = null;
      pItemFeature = null;
      pItemRect    = Rectangle.Empty;
      return         false;
    }//GetItemAtPoint

    /// <summary>
    /// Public overloads that differ only in which outputs the caller wants; all delegate to the
    /// private full version.
    /// </summary>
    public bool GetItemAtPoint(Point pt, out cEcfConfiguration.cFeature pEcfFeature, out cMapFeature pFeature, out Rectangle pItemRect){
      _cItemFeature     pItemFeature;
      return            this.GetItemAtPoint(pt, out pEcfFeature, out pFeature, out pItemFeature, out pItemRect);
    }//GetItemAtPoint

    public bool GetItemAtPoint(Point pt, out cEcfConfiguration.cFeature pEcfFeature, out Rectangle pItemRect){
      cMapFeature       pFeature;
      _cItemFeature     pItemFeature;
      return            this.GetItemAtPoint(pt, out pEcfFeature, out pFeature, out pItemFeature, out pItemRect);
    }//GetItemAtPoint

    public bool GetItemAtPoint(Point pt, out cEcfConfiguration.cFeature pEcfFeature){
      Rectangle         pItemRect;
      cMapFeature       pFeature;
      _cItemFeature     pItemFeature;
      return            this.GetItemAtPoint(pt, out pEcfFeature, out pFeature, out pItemFeature, out pItemRect);
    }//GetItemAtPoint

    #region Conversión de Puntos
    /// <summary>
    /// Scroll offset as positive numbers; WinForms reports AutoScrollPosition as negative when
    /// scrolled. Example: scrolled 50 pixels down gives (0,-50), which becomes (0,50).
    /// </summary>
    [Browsable(false)]
    private Point AutoScrollPositionABS{get{Point pt = this.AutoScrollPosition; pt.X = Math.Abs(pt.X);  pt.Y = Math.Abs(pt.Y); return pt;}}

    /// <summary>
    /// Client to content coordinates. Example: with offset (0,50), client point (10,5) maps to
    /// (10,55).
    /// </summary>
    private Point PointToAbsoluteClient(int x, int y){
      Point     pt_4Origin  = this.AutoScrollPositionABS;
      return    new Point(x + pt_4Origin.X, y + pt_4Origin.Y);
    }//PointToAbsoluteClient

    private Point PointToAbsoluteClient(Point pt){
      Point     pt_4Origin  = this.AutoScrollPositionABS;
      return    new Point(pt.X + pt_4Origin.X, pt.Y + pt_4Origin.Y);
    }//PointToAbsoluteClient

    private Rectangle RectangleToAbsoluteClient(Rectangle r){
      Point     pt_4Origin  = this.AutoScrollPositionABS;
      r.Offset(pt_4Origin);
      return    r;
    }//RectangleToAbsoluteClient

    private Point PointToRelativeClient(int x, int y){
      Point     pt_4Origin  = this.AutoScrollPositionABS;
      return    new Point(x - pt_4Origin.X, y - pt_4Origin.Y);
    }//PointToRelativeClient

    private Point PointToRelativeClient(Point pt){
      Point     pt_4Origin  = this.AutoScrollPositionABS;
      return    new Point(pt.X - pt_4Origin.X, pt.Y - pt_4Origin.Y);
    }//PointToRelativeClient

    /// <summary>
    /// Content to client coordinates, the reverse of RectangleToAbsoluteClient. Example: with
    /// offset (0,50), a cell at (120,80) appears at (120,30).
    /// </summary>
    private Rectangle RectangleToRelativeClient(Rectangle r){
      Point     pt_4Origin  = this.AutoScrollPositionABS;
      r.Offset(-pt_4Origin.X, -pt_4Origin.Y);
      return    r;
    }//RectangleToRelativeClient
    #endregion
    #endregion

    #region Subclases internas
    /// <summary>
    /// One square cell in a row for a single ECF feature. It draws the type icon, reports its
    /// expander state, and sorts by type then description.
    /// </summary>
    private class _cItemFeature{
      private static ImageList  ms_oImageList  = null;

      /// <summary>
      /// Layout constants shared by all cells and rows: cell side 24, label column 120, indent per
      /// nesting level 12.
      /// </summary>
      public static int         Size           = 24;
      public static int         LabelSize      = 120;
      public static int         ExpansorSize   = 12;

      public readonly cEcfConfiguration.cFeature EcfFeature;
      public readonly cMapFeature                Feature;

      /// <summary>
      /// Loads the shared icons once per AppDomain. Indices come in enabled/disabled pairs, even
      /// for enabled and odd for disabled, and Update depends on that order.
      /// </summary>
      static _cItemFeature(){
        LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
        if (_cItemFeature.ms_oImageList == null){
          _cItemFeature.ms_oImageList = new ImageList();
          _cItemFeature.ms_oImageList.ImageSize     = new System.Drawing.Size(18, 18);
          _cItemFeature.ms_oImageList.TransparentColor = Color.Silver;
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewText.bmp"                   ));  //0
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledText.bmp"          ));  //1
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewBlock.bmp"                  ));  //2
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledBlock.bmp"         ));  //3
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewPoint.bmp"                  ));  //4
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledPoint.bmp"         ));  //5
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewLine.bmp"                   ));  //6
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledLine.bmp"          ));  //7
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewLineAndCutting.bmp"        ));  //8
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledLineAndCutting.bmp"));  //9
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewPolygon.bmp"               ));  //10
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledPolygon.bmp"      ));  //11
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewRect.bmp"                   ));  //12
          _cItemFeature.ms_oImageList.Images.Add(LORVETEC.Data.ResourceHelper.GetBitmap(@"tbNewDisabledRect.bmp"          ));  //13
        }//End if
      }//_cItemFeature

      /// <summary>
      /// The map feature is looked up by the ECF feature's id when the owner has a layer; otherwise
      /// it stays null.
      /// </summary>
      public _cItemFeature(cEcfConfigurationCtrl oOwnerCtrl, cEcfConfiguration.cFeature oEcfFeature){
        this.EcfFeature = oEcfFeature;
        this.Feature    = oOwnerCtrl.CfgLayer != null ? oOwnerCtrl.CfgLayer.GetFeature(this.EcfFeature.id) : null;
      }//_cItemFeature

      /// <summary>
      /// Set by each Update pass. It is true only after the cell was last drawn with an enabled
      /// text, line or polygon icon, so cells never painted report false.
      /// </summary>
      private bool m_bExpansorAvailable = false;
      public bool IsExpansorAvailable{get{return m_bExpansorAvailable;}}

			#region Expansor
			/// <summary>
			/// Draws the expander triangle as connected reversible lines in screen coordinates.
			/// Drawing it twice at the same place restores the screen.
			/// </summary>
			public static void DrawReversibleExpansorPos(Rectangle r){
				Point[]         pts    = _cItemFeature.GetExpansorPos(r);
				int             ptCount = pts.GetLength(0) - 1;
				for (int p = 0; p < ptCount; p++){
					ControlPaint.DrawReversibleLine(pts[p], pts[p + 1], Color.Black);
				}//End for
			}//DrawReversibleExpansorPos

      /// <summary>
      /// Shared point buffer: GetExpansorPos overwrites it and returns it on every call, so callers
      /// should read it before the next call.
      /// </summary>
      private static Point[]  ms_oExpanderPts = new Point[]{Point.Empty, Point.Empty, Point.Empty, Point.Empty};
			/// <summary>
			/// Bounding box of the expander triangle, grown by iInflatorSize on every side to make
			/// a click target. Callers pass cell rectangles, whose triangles are never empty, so
			/// the MaxValue/MinValue seeds always get replaced.
			/// </summary>
			public static Rectangle GetRectangleExpansorPos(Rectangle r, int iInflatorSize){
				int             left   = int.MaxValue;
				int             top    = int.MaxValue;
        int             right  = int.MinValue;
        int             bottom = int.MinValue;
				foreach(Point pt in _cItemFeature.GetExpansorPos(r)){
					left   = Math.Min(left  , pt.X);
					top    = Math.Min(top   , pt.Y);
          right  = Math.Max(right , pt.X);
          bottom = Math.Max(bottom, pt.Y);
				}//End foreach
				// Example: the triangle for cell (100,40,24,24) spans x 115 to 123 and y 42 to 46.
				// With inflate 2 the target is (113,40,12,8).
				return new Rectangle(left - iInflatorSize, top - iInflatorSize, right - left + 2 * iInflatorSize, bottom - top + 2 * iInflatorSize);
			}//GetRectangleExpansorPos

			/// <summary>
			/// Places a small downward triangle near the cell's top-right corner. The fourth point
			/// repeats the first to close the outline.
			/// </summary>
			public static Point[] GetExpansorPos(Rectangle r){
				int             x  = r.Right - 5;
				int             y1 = r.Top + 2;

        // Example: for r=(100,40,24,24), Right is 124, so x=119 and y1=42. The points are
        // (115,42), (123,42), (119,46) and back to (115,42).
        ms_oExpanderPts[0].X = ms_oExpanderPts[3].X = x - 4;
				ms_oExpanderPts[0].Y = ms_oExpanderPts[3].Y = y1;

				ms_oExpanderPts[1].X = x + 4;
				ms_oExpanderPts[1].Y = y1;

				ms_oExpanderPts[2].X = x;
				ms_oExpanderPts[2].Y = y1 + 4;

        			return ms_oExpanderPts;																
			}//GetExpansorPos
			#endregion
     
      /// <summary>
      /// Cells are squares of Size pixels with their top-left corner at the layout position.
      /// </summary>
      public Rectangle GetRectanglePos(int x, int y){
        return    new Rectangle(x, y, _cItemFeature.Size, _cItemFeature.Size);
      }//GetRectanglePos

			/// <summary>
			/// Draws the cell when it meets the clip rectangle and a Graphics is given, and always
			/// advances x by one cell. With a null Graphics, as Size uses, the call only measures.
			/// </summary>
			public void Update(cEcfConfigurationCtrl oOwnerCtrl, System.Drawing.Graphics Graphics, Rectangle ClipRectangle, ref int x, ref int y, ref int max_x, ref int max_y){
				Rectangle          rCellRect = this.GetRectanglePos(x, y);
				if     (   ClipRectangle.IntersectsWith(rCellRect)
					    && Graphics != null                          ){
					// The clip rectangle is in content coordinates and starts at the scroll
					// offset. Subtracting its corner gives the position on screen.
					rCellRect.X = x - ClipRectangle.Left;
					rCellRect.Y = y - ClipRectangle.Top;

          eVisibilityModes        eVisibilityMode = oOwnerCtrl.VisibilityMode;
          bool                    bExpansorAvailable = false;
          System.Drawing.Image            pCellImage = null;
          // Icon index chosen from the feature type and flags. Later branches win, since only the
          // first matching type test is taken.
          int                     iPictod = 0;
          if     (this.EcfFeature.IsTextType ()){
            iPictod = (eVisibilityMode & eVisibilityModes.DisableAll) != eVisibilityModes.DisableAll
                   && (eVisibilityMode & eVisibilityModes.DisableTexts) == 0
                    ? 0 : 1;
            pCellImage = _cItemFeature.ms_oImageList.Images[iPictod];
            bExpansorAvailable = true;
          }else if(this.EcfFeature.IsCellType ()){
            iPictod = (eVisibilityMode & eVisibilityModes.DisableAll) == eVisibilityModes.DisableAll
                   || (eVisibilityMode & eVisibilityModes.DisableBlocks) != 0
                    ? 3 : 2;
            pCellImage = _cItemFeature.ms_oImageList.Images[iPictod];
          }else if(this.EcfFeature.IsLineType ()){
            // LineAsCutterLine switches to the cutter icons 8/9. Otherwise 6/7 is used, and the
            // odd index means lines are disabled.
            iPictod = (eVisibilityMode & eVisibilityModes.LineAsCutterLine) == 0
                    ? (eVisibilityMode & eVisibilityModes.DisableAll) == eVisibilityModes.DisableAll
                      || (eVisibilityMode & eVisibilityModes.DisableLines) != 0
                      ? 7 : 6
                    : (eVisibilityMode & eVisibilityModes.DisableAll) == eVisibilityModes.DisableAll
                      || (eVisibilityMode & eVisibilityModes.DisableLines) != 0
                      ? 9 : 8;
            pCellImage = _cItemFeature.ms_oImageList.Images[iPictod];
            bExpansorAvailable = true;
          }else if(this.EcfFeature.IsPolygonType()){
            iPictod = (eVisibilityMode & eVisibilityModes.PolygonAsRect) == 0
                    ? (eVisibilityMode & eVisibilityModes.DisableAll) == eVisibilityModes.DisableAll
                      || (eVisibilityMode & eVisibilityModes.DisablePolygons) != 0
                      ? 11 : 10
                    : (eVisibilityMode & eVisibilityModes.DisableAll) == eVisibilityModes.DisableAll
                      || (eVisibilityMode & eVisibilityModes.DisablePolygons) != 0
                      ? 13 : 12;
            pCellImage = _cItemFeature.ms_oImageList.Images[iPictod];
            bExpansorAvailable = true;
          }else if(this.EcfFeature.IsPointType ()){
            iPictod = (eVisibilityMode & eVisibilityModes.DisableAll) == eVisibilityModes.DisableAll
                   || (eVisibilityMode & eVisibilityModes.DisablePoints) != 0
                    ? 5 : 4;
            pCellImage = _cItemFeature.ms_oImageList.Images[iPictod];
          }

          // A feature that matches no known type gets a colour seeded by its id. The same id
          // always gets the same colour.
          if     (pCellImage == null){
            Random   pRandom      = new Random(this.EcfFeature.id);
            int          icolorRGB    = ClassHelper.ToRGB(pRandom.Next(255), pRandom.Next(255), pRandom.Next(255));
            Graphics.FillRectangle(new SolidBrush(ClassHelper.RgbToArgb(icolorRGB)), rCellRect);
          }else{
            Graphics.DrawImage(pCellImage,  rCellRect.Left + (rCellRect.Width  - pCellImage.Size.Width ) / 2,
                                            rCellRect.Top  + (rCellRect.Height - pCellImage.Size.Height) / 2);
          }//End if

          // Only enabled icons have even indices. Example: a text with DisableTexts set uses index
          // 1, so the expander stays off.
          this.m_bExpansorAvailable = bExpansorAvailable && ((iPictod %2) == 0);
          // The active cell's rectangle is left for OnPaint to frame. This happens only if the
          // cell was actually drawn in this pass.
          if     (oOwnerCtrl.ActiveFeature == this.EcfFeature)
                  oOwnerCtrl.m_oFcRectangle = rCellRect;
					Graphics.DrawRectangle(Pens.Silver, rCellRect);
				}//End if
				// Advances even when the cell was off-screen, so the cells after it stay aligned
				// and the measured width counts every cell.
				x += _cItemFeature.Size;
				max_x = Math.Max(max_x, x);
			}//Update

      /// <summary>
      /// Sorts in place and returns the same array; arrays of length 0 or 1 are returned untouched.
      /// </summary>
      internal static _cItemFeature[] GetOrdered(_cItemFeature[] pItemFeatures){
        if     (    pItemFeatures                 != null
               &&   pItemFeatures.GetLength(0)      >  1) Array.Sort(pItemFeatures, new _cComparerObByType());
        return pItemFeatures;
      }//GetOrdered

      /// <summary>
      /// Sorts by type rank (point, cell, line, polygon, text), then by description without regard
      /// to case. A feature matching no type ranks as a point.
      /// </summary>
      private class _cComparerObByType : IComparer{
        public int Compare(object oItemFeature_1, object oItemFeature_2)              {
          _cItemFeature p1     = (_cItemFeature) oItemFeature_1;
          _cItemFeature p2     = (_cItemFeature) oItemFeature_2;
          int           i_1Type= 0;
          int           i_2Type= 0;

          // The tests run in sequence without else, so if several type tests are true, the last
          // one decides the rank.
          if     (p1.EcfFeature.IsPointType  ()) i_1Type = 0;
          if     (p1.EcfFeature.IsCellType   ()) i_1Type = 1;
          if     (p1.EcfFeature.IsLineType   ()) i_1Type = 2;
          if     (p1.EcfFeature.IsPolygonType()) i_1Type = 3;
          if     (p1.EcfFeature.IsTextType   ()) i_1Type = 4;

          if     (p2.EcfFeature.IsPointType  ()) i_2Type = 0;
          if     (p2.EcfFeature.IsCellType   ()) i_2Type = 1;
          if     (p2.EcfFeature.IsLineType   ()) i_2Type = 2;
          if     (p2.EcfFeature.IsPolygonType()) i_2Type = 3;
          if     (p2.EcfFeature.IsTextType   ()) i_2Type = 4;

          // Equal ranks fall back to descriptions, compared without regard to case.
          if     (i_1Type == i_2Type)                                            return String.Compare(p1.EcfFeature.Description, p2.EcfFeature.Description, true);
          else if(i_1Type >= i_2Type)                                            return 1;
          else                                                                   return -1;
        }//Compare 
      }//_cComparerOb
    }//_cItemFeature

    /// <summary>
    /// One row: a text label for an IO value, followed by its feature cells in type/description
    /// order. Rows are laid out at a fixed height of one cell.
    /// </summary>
    private class _cItemBar : ArrayList{
      public readonly int    IO;
      public readonly string Description;

      /// <summary>
      /// Wraps each feature in a cell, sorts the cells, then appends them. The row's list therefore
      /// keeps the sorted order that hit-testing and painting walk through.
      /// </summary>
      public _cItemBar(cEcfConfigurationCtrl oOwnerCtrl, int iIO, string sDescription, cEcfConfiguration.cFeature[] pFeatures) : base(pFeatures.GetLength(0)){
        ArrayList             pList     = new ArrayList();
        foreach (cEcfConfiguration.cFeature iEcfFeature in pFeatures){
          pList.Add(new _cItemFeature(oOwnerCtrl, iEcfFeature));
        }//End foreach
        foreach (_cItemFeature iItemFeature in _cItemFeature.GetOrdered((_cItemFeature[]) pList.ToArray(typeof(_cItemFeature)))){
          this.Add(iItemFeature);
        }//End foreach
        this.IO          = iIO;
        // An empty or missing description falls back to the IO number. Example: IO 17 with no map
        // object is labelled "17".
        this.Description = sDescription != null && sDescription.Length > 0 ? sDescription : this.IO.ToString();
      }//_cItemBar

			public new _cItemFeature this [int index]{
        get{return (_cItemFeature) base[index];}
        set{base[index] = value;}
      }//this

      /// <summary>
      /// The width covers the label column plus one cell per feature. Example: three features give
      /// 120 + 3×24 = 192.
      /// </summary>
      public Rectangle GetRectanglePos(int x, int y){
				return    new Rectangle(x, y, cEcfConfigurationCtrl._cItemFeature.LabelSize + base.Count * cEcfConfigurationCtrl._cItemFeature.Size, cEcfConfigurationCtrl._cItemFeature.Size);
      }//GetRectanglePos

			/// <summary>
			/// If pt is inside this row, it returns the cell under it or null for the label area,
			/// and y stays at the row top. Otherwise it moves y past the row, so the caller can
			/// test the next one.
			/// </summary>
			public _cItemFeature GetItemAtPoint(Point pt, ref int x, ref int y, ref Rectangle pItemRect, out bool pContainsItemBar){
				Rectangle				pBarRect = this.GetRectanglePos(x, y);
				if     (pContainsItemBar = pBarRect.Contains(pt)){
					int							k        = 0;
					int							kCount   = base.Count;
					int							x_4Feature = x + cEcfConfigurationCtrl._cItemFeature.LabelSize;
					for (; k < kCount; k++){
            if ((pItemRect = this[k].GetRectanglePos(x_4Feature, y)).Contains(pt)){
							return this[k];
						}//End if
						x_4Feature  = x_4Feature + cEcfConfigurationCtrl._cItemFeature.Size;
					}//End for
          // The point is inside this row but on no cell, which is true whenever this line is
          // reached. The caller sees null together with pContainsItemBar true.
          if     (pContainsItemBar) return null;
				}//End if

				// Reached only on a miss, so the shared y moves to the next row's top.
				y         = y + pBarRect.Height; 
        return      null;
			}//GetItemAtPoint

      /// <summary>
      /// Draws the label and cells for the part inside the clip, then advances y by one row.
      /// Returning false tells the caller that painting has passed the visible bottom.
      /// </summary>
      internal bool Update(cEcfConfigurationCtrl oOwnerCtrl, System.Drawing.Graphics Graphics, Rectangle ClipRectangle, ref int x, ref int y, ref int max_x, ref int max_y){
				Rectangle				r = this.GetRectanglePos(x, y);
				if     (   ClipRectangle.IntersectsWith(r)
					    && Graphics != null                  ){
					int				xoff = x - ClipRectangle.Left;
					int				yoff = y - ClipRectangle.Top;
					Graphics.DrawString(this.Description, oOwnerCtrl.Font, Brushes.Black, xoff, yoff);
				}//End if

				int							k         = 0;
				int							kCount    = base.Count;
				int							x_4Feature  = x + cEcfConfigurationCtrl._cItemFeature.LabelSize;
				for (; k < kCount; k++){
					this[k].Update(oOwnerCtrl, Graphics, ClipRectangle, ref x_4Feature, ref y, ref max_x, ref max_y);
				}//End for

				y         = y + r.Height;
				max_y       = Math.Max(max_y, y);
        // When measuring, with a null Graphics, this never returns false, so every row is counted.
        return      !(Graphics != null && y > ClipRectangle.Bottom);
      }//Update

      /// <summary>
      /// Sorts rows by label, ignoring case. The sort is in place and the same array is returned.
      /// </summary>
      internal static _cItemBar[] GetOrdered(_cItemBar[] pItemBars){
        if     (    pItemBars                  != null
               &&   pItemBars.GetLength(0)      >  1) Array.Sort(pItemBars, new _cComparerObByDescr());
        return pItemBars;
      }//GetOrdered

      private class _cComparerObByDescr : IComparer{
        public int Compare(object oItemBar_1, object oItemBar_2)              {
          _cItemBar     p1 = (_cItemBar) oItemBar_1;
          _cItemBar     p2 = (_cItemBar) oItemBar_2;

          return        String.Compare(p1.Description, p2.Description, true);
        }//Compare 
      }//_cComparerOb
    }//_cItemBar

    /// <summary>
    /// A titled group: a header line, then nested child groups and then item rows, each indented
    /// one ExpansorSize. Hit-testing and painting both walk it in this same order.
    /// </summary>
    private class _cGroupBar : ArrayList{
      public readonly string     Description;
      /// <summary>
      /// Nested groups; null means none. Their rows are walked only while Expanded is true.
      /// </summary>
      public          _cGroupBars Childs      = null;
      public          bool        Expanded    = true;

			public _cGroupBar(string sDescription){
				this.Description    = sDescription;
			}//_cGroupBar

			public new _cItemBar this[int index]{
				get{return (_cItemBar) base[index];}
				set{base[index] = value;}
			}//this  

			/// <summary>
			/// Header rectangle, reaching from x to the control's right edge and one cell high.
			/// </summary>
			internal Rectangle GetRectanglePos(cEcfConfigurationCtrl oOwnerCtrl, int x, int y){
				return    new Rectangle(x, y, oOwnerCtrl.Width - x, cEcfConfigurationCtrl._cItemFeature.Size);
			}//GetRectanglePos

			/// <summary>
			/// Depth-first hit test. It checks the header, then expanded children, then rows,
			/// moving the shared y down past each element it misses. On a hit it fills in the
			/// group, row and cell found, with null for any level the hit did not reach.
			/// </summary>
			public bool GetItemAtPoint(cEcfConfigurationCtrl oOwnerCtrl, Point pt, ref int x, ref int y, ref _cGroupBar pGroupBar, ref Rectangle pGroupRect, ref _cItemBar pItemBar, ref Rectangle pBarRect, ref _cItemFeature pItemFeature, ref Rectangle pFeatureRect){
				Rectangle				r = this.GetRectanglePos(oOwnerCtrl, x, y);
				if     (r.Contains(pt)){
					pGroupBar = this;
          pGroupRect = r;
					pItemBar  = null; 
          pBarRect  = Rectangle.Empty; 
					pItemFeature = null; pFeatureRect = Rectangle.Empty; 
					return      true;
				}//End if
				// The header was missed, so everything below starts one header height lower.
				y             = y + r.Height;

        if     (this.Childs != null && this.Expanded){
				  int							i         = 0;
				  int							iCount    = this.Childs.Count;
				  // Child groups are indented by ExpansorSize relative to this group.
				  int							x_4Expanded = x + cEcfConfigurationCtrl._cItemFeature.ExpansorSize;
				  for (; i < iCount; i++){
					  if     (this.Childs[i].GetItemAtPoint(oOwnerCtrl, pt, ref x_4Expanded, ref y, ref pGroupBar, ref pGroupRect, ref pItemBar, ref pBarRect, ref pItemFeature, ref pFeatureRect))
						  return      true;
				  }//End for
        }//End if

				// Rows use the same indent as child groups, and each row's own test moves y past
				// it on a miss.
				int							j         = 0;
				int							jCount    = base.Count;
				int							x_4ExpandedForFeatures = x + cEcfConfigurationCtrl._cItemFeature.ExpansorSize;
        bool              bContainsItemBar = false;
				for (; j < jCount; j++){
          if     ( (pItemFeature = this[j].GetItemAtPoint(pt, ref x_4ExpandedForFeatures, ref y, ref pFeatureRect, out bContainsItemBar)) != null
                 || bContainsItemBar){
						pGroupBar = this;
            pGroupRect = r;
						pItemBar  = this[j]; 
						// y was not moved for the row that was hit, so this is that row's
						// rectangle at its indented position.
						pBarRect  = pItemBar.GetRectanglePos(x, y);
						return        true;
					}//End if
				}//End for

				return        false;
			}//GetItemAtPoint

			/// <summary>
			/// Paints in the same order that GetItemAtPoint uses. It stops and returns false as
			/// soon as y passes the clip bottom, which skips everything further down.
			/// </summary>
			internal bool Update(cEcfConfigurationCtrl oOwnerCtrl, System.Drawing.Graphics Graphics, Rectangle ClipRectangle, ref int x, ref int y, ref int max_x, ref int max_y){
				Rectangle				r = this.GetRectanglePos(oOwnerCtrl, x, y);
				if     (   ClipRectangle.IntersectsWith(r)
					    && Graphics != null                ){
					int				xoff = x - ClipRectangle.Left;
					int				yoff = y - ClipRectangle.Top;
					Graphics.DrawString(this.Description, oOwnerCtrl.Font, Brushes.Black, xoff, yoff);
        }//End if
				y         = y + r.Height;
				max_y       = Math.Max(max_y, y);
				// This early stop is skipped when measuring, since there is no Graphics then.
				if     (Graphics != null && y > ClipRectangle.Bottom) return false;

        if     (this.Childs != null && this.Expanded){
				  int							i         = 0;
				  int							iCount    = this.Childs.Count;
				  int							x_4Expanded = x + cEcfConfigurationCtrl._cItemFeature.ExpansorSize;
				  for (; i < iCount; i++){
					  if     (this.Childs[i].Update(oOwnerCtrl, Graphics, ClipRectangle, ref x_4Expanded, ref y, ref max_x, ref max_y) == false)
						  return      false;
				  }//End for
        }//End if

				int							j         = 0;
				int							jCount    = base.Count;
				int							x_4ExpandedForFeatures = x + cEcfConfigurationCtrl._cItemFeature.ExpansorSize;
				for (; j < jCount; j++){
					if     (this[j].Update(oOwnerCtrl, Graphics, ClipRectangle, ref x_4ExpandedForFeatures, ref y, ref max_x, ref max_y) == false) 
						return      false;
				}//End for

				// Graphics is null in the measuring pass, so the result is true and the full
				// height is counted.
				return        Graphics == null || !(y > ClipRectangle.Bottom);
			}//Update

      /// <summary>
      /// Measures the content by running Update with no Graphics and an unbounded clip. The widest
      /// x and lowest y reached become the size.
      /// </summary>
      public System.Drawing.Size Size(cEcfConfigurationCtrl oOwnerCtrl){
        int           x = 0;
        int           y = 0;
        int           max_x = 0;
        int           max_y = 0;
				System.Drawing.Graphics  Graphics = null;
				// A clip this large meets every element, so each width and height feeds max_x and
				// max_y.
				Rectangle     ClipRectangle = new Rectangle(0, 0, int.MaxValue, int.MaxValue);
        this.Update(oOwnerCtrl, Graphics, ClipRectangle, ref x, ref y, ref max_x, ref max_y);
        return        new System.Drawing.Size(max_x, max_y);
      }//Size
    }//_cGroupBar

    /// <summary>
    /// A typed list of groups used for Childs; the indexer casts each stored element to _cGroupBar.
    /// </summary>
    private class _cGroupBars : ArrayList{
      public _cGroupBars() : base(){}
      public _cGroupBars(int capacity) : base(capacity){}

      public new _cGroupBar this [int index]{
        get{return  (_cGroupBar) base[index];}
        set{base[index] = value;}
      }//this
    }//_cGroupBars

    /// <summary>
    /// The floating panel shown near a cell's expander. It holds a drop-down list, anchored to
    /// stretch with the panel, and a disabled check box.
    /// </summary>
    private class ExpanderPanel : LORVETEC.Controls.TopmostPanel{
      private System.Windows.Forms.ToolTip       oToolTip;
      private System.Windows.Forms.ComboBox      lstLabelings;
      private System.Windows.Forms.CheckBox      chkExpandLabelings;
      private System.ComponentModel.IContainer   components;

      public ExpanderPanel(){
        this.InitializeComponent();
      }//ExpanderPanel

      protected override void Dispose(bool disposing){
        if (disposing){
          if (components != null){
            components.Dispose();
          }//End if
        }//End if
        base.Dispose(disposing);
      }//Dispose

      private void InitializeComponent(){
        this.components         = new System.ComponentModel.Container();
        this.oToolTip           = new System.Windows.Forms.ToolTip(components);
        this.lstLabelings       = new System.Windows.Forms.ComboBox();
        this.chkExpandLabelings = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // oToolTip
        // 
        this.oToolTip.ShowAlways = true;
        // 
        // lstLabelings
        // 
        this.lstLabelings.Anchor        = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lstLabelings.DropDownStyle = ComboBoxStyle.DropDownList;
        this.lstLabelings.ItemHeight    = 13;
        this.lstLabelings.Location      = new System.Drawing.Point(192, 2);
        this.lstLabelings.Name          = "lstLabelings";
        this.lstLabelings.Size          = new System.Drawing.Size(168, 21);
        this.lstLabelings.TabIndex      = 1;
        this.oToolTip.SetToolTip(this.lstLabelings, "Lista de valores disponibles");
        // 
        // chkExpandLabelings
        // 
        this.chkExpandLabelings.Enabled  = false;
        this.chkExpandLabelings.Location = new System.Drawing.Point(6, 5);
        this.chkExpandLabelings.Name     = "chkExpandLabelings";
        this.chkExpandLabelings.Size     = new System.Drawing.Size(14, 14);
        this.chkExpandLabelings.TabIndex = 0;
        this.oToolTip.SetToolTip(this.chkExpandLabelings, "Presentar etiquetas sobre panel principal");
        // 
        // ExpanderPanel
        // 
        this.Controls.Add(this.lstLabelings);
        this.Controls.Add(this.chkExpandLabelings);
        this.Name = "ExpanderPanel";
        this.Size = new System.Drawing.Size(360, 26);
        this.ResumeLayout(false);
      }//InitializeComponent
    }//ExpanderPanel
    #endregion

    #region Eventos del subform!
    /// <summary>
    /// Fills the panel's client area red each time it is painted.
    /// </summary>
    private void OnExpanderPanel_Paint(object sender, PaintEventArgs e) {
      e.Graphics.FillRectangle(Brushes.Red, this.m_oExpanderPanel.ClientRectangle);
    }//OnExpanderPanel_Paint

    /// <summary>
    /// Leaving the panel hides it; OnMouseDown must be clicked again to show it.
    /// </summary>
    private void OnExpanderPanel_MouseLeave(object sender, EventArgs e) {
      this.m_oExpanderPanel.Visible = false;
    }//OnExpanderPanel_MouseLeave
    #endregion

    #region Eventos internos
    protected override void OnKeyPress(KeyPressEventArgs e){
      base.OnKeyPress(e);
    }//OnKeyPress

    /// <summary>
    /// Paints only what is in view. The clip is the client area moved by the scroll offset into
    /// content coordinates, and the walk starts from the content origin.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e){
      if      (this.m_oRootBar != null){
        Point					pt_4Origin = this.AutoScrollPositionABS;
        int						x = 0;
        int						y = 0;
        int           max_x = 0;
        int           max_y = 0;
        // Example: scrolled to (0,50) with a client of 200×150, the clip is (0,50,200,150), and
        // the rows at y 50 to 200 get drawn.
        Rectangle			r = new Rectangle(pt_4Origin, this.ClientSize);
        this.m_oRootBar.Update(this, e.Graphics, r, ref x, ref y, ref max_x, ref max_y);

        // Frames the active cell if this pass drew it. The 3D border is 2 pixels out and the focus
        // rectangle 3 pixels out. The rectangle is then cleared, so the next paint records it
        // again.
        if (!m_oFcRectangle.IsEmpty){
          m_oFcRectangle.Inflate(2,2);
          ControlPaint.DrawBorder3D(e.Graphics, this.m_oFcRectangle);
          m_oFcRectangle.Inflate(1,1);
          ControlPaint.DrawFocusRectangle(e.Graphics, this.m_oFcRectangle);
          this.m_oFcRectangle = Rectangle.Empty;
        }//End if

				e.Graphics.Flush();

				// A pending expander marker is drawn once more in reversible mode and then
				// forgotten.
				if (!this.m_oEpRectangle.IsEmpty){_cItemFeature.DrawReversibleExpansorPos(this.m_oEpRectangle); this.m_oEpRectangle = Rectangle.Empty;}//End if
			}//End if

      base.OnPaint(e);
    }//OnPaint

    /// <summary>
    /// Re-measures the content after a resize or a rebuild. It also hides the expander panel, since
    /// its position may no longer match a cell.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e){
      if      (this.m_oRootBar != null){
        System.Drawing.Size       sz = this.m_oRootBar.Size(this);
        this.m_oExpanderPanel.Visible = false;
				// The canvas sets the scroll range. Example: content 400×300 in a client 250 wide
				// gives canvas bounds (0,300,404,4), so scrolling reaches 404×304.
				this.m_oCanvas.Bounds = new Rectangle(0, sz.Height, Math.Max(this.ClientSize.Width, sz.Width) + 4, 4);
      }else{
				// With no model, a small canvas at the origin keeps the scroll range close to
				// zero.
				this.m_oCanvas.Bounds = new Rectangle(0, 0, 24, 24);
      }//End if
      base.OnSizeChanged(e);
		}//OnSizeChanged

    /// <summary>
    /// A left or right click on a cell tries to make its feature active. A click inside the
    /// expander triangle of an enabled text, line or polygon cell opens the expander panel there.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e){
      if      (this.m_oRootBar != null){
        _cGroupBar    pGroup     = null;
        _cItemBar     pBar       = null;
        _cItemFeature pItem      = null;
        Rectangle			pGroupRect = Rectangle.Empty;
        Rectangle			pBarRect   = Rectangle.Empty;
        Rectangle			pItemRect  = Rectangle.Empty;
        Rectangle			pExpanderRect;
        // The root walk works in content coordinates, so the scroll offset is added to the click
        // point.
        Point					pt_4OriginGlb = this.PointToAbsoluteClient(e.X, e.Y);
				int						x = 0;
				int						y = 0;
        if (    this.m_oRootBar.GetItemAtPoint(this, pt_4OriginGlb, 
                                               ref x, ref y, 
                                               ref pGroup, ref pGroupRect, 
                                               ref pBar  , ref pBarRect, 
                                               ref pItem , ref pItemRect)       
              && pItem != null){
          // ActiveFeature may refuse the value when that type is disabled. The expander logic
          // below still runs.
          this.ActiveFeature = pItem.EcfFeature;

          // pItemRect is in content coordinates here, and so is the point it is tested against.
          // The expander state comes from the cell's last paint.
          if (!this.m_oExpanderPanel.Visible && pItem.IsExpansorAvailable){
						pExpanderRect = cEcfConfigurationCtrl._cItemFeature.GetRectangleExpansorPos(pItemRect, 2);
            if     (pExpanderRect.Contains(this.PointToAbsoluteClient(e.X, e.Y))){
              // The panel is a child control, so it is placed in client coordinates at the hit
              // target's top-left corner.
              this.m_oExpanderPanel.Location = this.RectangleToRelativeClient(pExpanderRect).Location;
              this.m_oExpanderPanel.Visible  = true;
            }//End if
          }//End if
				}//End if
			}//End if
      base.OnMouseDown(e);
    }//OnMouseDown

    /// <summary>
    /// Keeps the hover feedback current. It erases the last expander marker, sets the tooltip to
    /// the most specific thing under the mouse, and draws a new marker or hides the panel as
    /// needed.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e){
      if (this.m_oRootBar != null){
        _cGroupBar    pGroup     = null;
        _cItemBar     pBar       = null;
        _cItemFeature pItem      = null;
        Rectangle			pGroupRect = Rectangle.Empty;
        Rectangle			pBarRect   = Rectangle.Empty;
        Rectangle			pItemRect  = Rectangle.Empty;
        Rectangle     pExpanderRect;
				string				sTooltipText = String.Empty;

        // Drawing the stored marker again in reversible mode erases it before anything new is
        // drawn.
        if (!this.m_oEpRectangle.IsEmpty){_cItemFeature.DrawReversibleExpansorPos(this.m_oEpRectangle); this.m_oEpRectangle = Rectangle.Empty;}//End if

        Point					pt_4OriginGlb = this.PointToAbsoluteClient(e.X, e.Y);
				int						x = 0;
				int						y = 0;
				if      (this.m_oRootBar.GetItemAtPoint(this, pt_4OriginGlb, 
                                                 ref x, ref y, 
                                                 ref pGroup, ref pGroupRect, 
                                                 ref pBar  , ref pBarRect, 
                                                 ref pItem , ref pItemRect)  ){
          // A cell's feature description wins over the row label, and the row label wins over the
          // group title. Empty space gives an empty tooltip.
          if      (pItem != null) sTooltipText = pItem.EcfFeature.Description;
          else if (pBar  != null) sTooltipText = pBar .Description;
          else if (pGroup!= null) sTooltipText = pGroup.Description;

          // Only cells whose expander is enabled get a marker or can close the panel here.
          if (pItem != null && pItem.IsExpansorAvailable){
            if (this.m_oExpanderPanel.Visible){
              {pExpanderRect = cEcfConfigurationCtrl._cItemFeature.GetRectangleExpansorPos(pItemRect, 2);
						   // With the panel open, moving off this cell's expander target closes
						   // it.
						   if     (!pExpanderRect.Contains(this.PointToAbsoluteClient(e.X, e.Y))){
                this.m_oExpanderPanel.Visible  = false;
						   }//End if
              }//End if
            }else{
              // Reversible drawing uses screen coordinates, so the content rectangle goes through
              // client coordinates to screen ones. It is then stored, so the next move can erase
              // it.
              Rectangle       pFGCtrlRect = this.RectangleToRelativeClient(pItemRect);
              this.m_oEpRectangle = this.RectangleToScreen(pFGCtrlRect);
              _cItemFeature.DrawReversibleExpansorPos(this.m_oEpRectangle);
            }//End if
					}//End if
				}//End if

        // The tooltip is reset only when its text changes, so it is not set again on every mouse
        // move.
        if      (this.oToolTip.GetToolTip(this) != sTooltipText) this.oToolTip.SetToolTip(this, sTooltipText);
			}//End if

			base.OnMouseMove(e);
		}//OnMouseMove
    #endregion
  }//End of Class cEcfConfigurationCtrl
}//End of Namespace LORVETEC.Catalog.GeoModel
