/*
 * Holds the definition of one map layer: its identity, data source, geometry type, linked-database
 * info and a list of scale-ranged views, each with a symbol. It is read from two XML layouts, a
 * catalogue one keyed by "Id" and an alias-aware one keyed by "IdFeature"/"IdObject", and written
 * as a single element carrying both keys. LoadViews can instead build the views from database
 * rows. The Views collection's current index picks the symbol used for rendering and for the
 * enabled state. AttrToFdNames translates between configuration attribute names and field names in
 * the data, and aliases are collapsed around writing and expanded after reading.
 */
using System ;
using System . Collections ;
using System . Drawing ;
using System . Text ;
using System . Data ;
using System . Collections . Specialized ;
using System . Windows . Forms ;
using System . IO ;

using System . Xml ;
using System . Xml . XPath ;

using LORVETEC . Graphics ;
using LORVETEC . Graphics . GeomEngine ;
using LORVETEC . Data ;
using LORVETEC . Catalog.GeoModel;


namespace LORVETEC . Catalog . GeoModel
{
/// <summary>
/// Summary description for cMapFeature.
/// </summary>
public class cMapFeature : cMapGralObject, IGisObjectNode, IPropertyPageFactory
{
  /// <summary>
  /// -9999 marks an unset id; the value is written as both "Id" and "IdFeature" and is placed into
  /// the LoadViews query.
  /// </summary>
  public int                        Id ;      // Identificador de cada entidad

  /// <summary>
  /// Filled from "IdObject" by the alias-aware reader and written back as "IdObject" whenever
  /// Parent is null, so an unattached feature keeps its owner id through a save.
  /// </summary>
  internal int                      m_iIdTmpObject ; // Se usa en las importaciones de configuraciones a gral

  /// <summary>
  /// On write, Parent.Id becomes "IdObject" and Parent.Parent.LayerClass may prefix FeatureClass.
  /// </summary>
  public cMapObject                 Parent ;    // Elemento al que pertenece la capa

  /// <summary>
  /// Decides which symbol kind LoadViews creates and which geometry types IsEquivGeometryTypes
  /// accepts.
  /// </summary>
  public cMapFeature.eFeatureTypes  Type ;        // Tipo de capa (punto, línea,...)
  public eSourceTypes               SourceType ;  // Tipo del origen (Shp, Locator tab,...)
  public String                     SourceName ;  // Nombre del archivo del que se toman los datos
  public String                     Description ; // Desscripción de la capa
  public String                     FeatureClass ;// Especifica cual es la clase de entidad abierta

  public int                        ZOrder ;      // Orden en pantalla

  /// <summary>
  /// Read from "IgnoreParentInTreeView" and written only when true.
  /// </summary>
  internal bool                     m_bIgnoreParentInTreeView ;

  /// <summary>
  /// When set, its field definitions are appended to table definitions in preference to the owning
  /// file's own linked info.
  /// </summary>
  public cRelGeoDBInfo              RelGeoDBInfo ;

  // Mantiene las situuaciones en las que el nombre de campos usado en la
  // configuración no se corresponde con el nombre original en los datos:
  // NO DEBE SERIALIZARSE
  public Hashtable                  AttrToFdNames ;

  /// <summary>
  /// Null until loaded; Views.CurrentIndexView selects the view whose symbol renders and reports
  /// the enabled state.
  /// </summary>
  public cMapFeatureViews           Views ; 
  
  /// <summary>
  /// Tooltip, label and link settings are stored as raw strings; the writers emit an empty string
  /// for null tooltip and link values.
  /// </summary>
  public string                     ToolTipAttributes ;
  public string                     TextLabelings ;
  public string                     Hiperlink ;

  /// <summary>
  /// Only Point, Line and Polygon map to geometry types and receive a symbol in LoadViews; Any
  /// (-9999) is the unset value.
  /// </summary>
  public enum eFeatureTypes
  {
   Any          = -9999,
   System       =    -2, // rasgos del sistema, que no se muestran al usuario
   RasterImage  =    -1,
   Point        =     0,
   Line         =     1,
   Polygon      =     2,
   CADFile      =     3,
   MultiPoint   =     4,
   RasterFile   =    99,
   Object3D     =  1000
  } ;

// -----------------------------------------------------------------------
  
  public cMapFeature () : base (cMapGralObject . eMapObjectTypes . Feature)
  {
   // -9999 serves as the unset marker for both ids, and the same value is cast into SourceType
   // below.
   Id                = -9999 ;
   m_iIdTmpObject    = -9999 ;

   Type              = cMapFeature . eFeatureTypes . Any ;
   SourceType        = ( eSourceTypes ) (-9999) ;
   SourceName        = Description = FeatureClass = ToolTipAttributes = TextLabelings = Hiperlink = String . Empty ;

   Views             = null ;

   m_bIgnoreParentInTreeView = false ;
  }
////////////////////////////////////////////////////////////////////////////
  public cMapFeature ( cMapFeature pFeature ) : base ( pFeature )
  {
   Id                 = pFeature . Id ;
   m_iIdTmpObject     = pFeature . m_iIdTmpObject ;
   Parent             = pFeature . Parent;
   Type               = pFeature . Type ;
   SourceType         = pFeature . SourceType ;
   SourceName         = pFeature . SourceName ;
   Description        = pFeature . Description ;
   FeatureClass       = pFeature . FeatureClass ;
   ToolTipAttributes  = pFeature . ToolTipAttributes ;
   Hiperlink          = pFeature . Hiperlink ; 
   TextLabelings      = pFeature . TextLabelings ;           
   Views              = pFeature . Views ;
   RelGeoDBInfo       = pFeature . RelGeoDBInfo ;
   m_bIgnoreParentInTreeView = pFeature . m_bIgnoreParentInTreeView ;
  }
// -----------------------------------------------------------------------

  public cMapFeature ( XPathNavigator oXreader ):this(oXreader,cMapConfiguration.DefaultFactory)
  {}

////////////////////////////////////////////////////////////////////////////

  public cMapFeature ( XPathNavigator oXreader , cMapConfiguration.IObjectFactory oObjectFactory ) : base (cMapGralObject . eMapObjectTypes . Feature) 
  {
   // Calls the virtual reader from the constructor, so a subclass override runs before the
   // subclass constructor body.
   Serialize ( oXreader , oObjectFactory ) ;
  }
////////////////////////////////////////////////////////////////////////////

  public virtual void Serialize ( XPathNavigator oXreader  , cMapConfiguration.IObjectFactory oObjectFactory)
  {
   // GetAttribute returns an empty string for a missing attribute, and Convert.ToInt32 of ""
   // throws FormatException, so "Id" is required.
   Id                = Convert.ToInt32 ( oXreader . GetAttribute ( "Id" ,String.Empty ) );
   m_iIdTmpObject    = -9999 ;

   // Fields this layout does not carry are reset so that re-reading into an existing object leaves
   // no stale values; SourceName and FeatureClass stay empty.
   Type              = cMapFeature . eFeatureTypes . Any ;
   SourceType        = ( eSourceTypes ) ( -9999 ) ;
   SourceName        = String.Empty  ;

   Description       = oXreader.GetAttribute ( "Description", String.Empty );
   FeatureClass      = String.Empty ;
   Views             = null ;

   ToolTipAttributes = oXreader.GetAttribute ( "ToolTipAttributes", String.Empty );
   Hiperlink         = oXreader.GetAttribute ( "Hiperlink", String.Empty );


   // "Enabled" is read now but applied at the end, because SetEnabled acts on Views, which exist
   // only after the child elements are parsed.
   String sEnable        = oXreader.GetAttribute ( "Enabled", String.Empty ) ;        
   String sTextLabelings = oXreader.GetAttribute ( "TextLabelings", String.Empty ) ; 
   String sIgnoreInTree  = oXreader . GetAttribute ( "IgnoreParentInTreeView", String.Empty );

   // An absent attribute gives an empty string, so the length check keeps the previous flag;
   // Convert.ToBoolean accepts "True"/"False" in any case.
   if ( sIgnoreInTree != null && sIgnoreInTree . Length > 0 )
    m_bIgnoreParentInTreeView = Convert . ToBoolean ( sIgnoreInTree ) ;

   string sType = oXreader . GetAttribute ( "Type", String.Empty );
   
   // The type is stored as its integer value, e.g. "2" becomes Polygon.
   if ( sType != null && sType . Length > 0 )
	Type = ( cMapFeature . eFeatureTypes ) Convert . ToInt32 ( sType ) ;
     
   // RelGeoDBInfo is replaced only when the element carries linked-database data; otherwise
   // whatever value it already held is kept.
   if ( cRelGeoDBInfo . HasGeoDBPresent ( oXreader ) )
    RelGeoDBInfo = new cRelGeoDBInfo ( oXreader ) ;

   if ( sTextLabelings != null && sTextLabelings.Length > 0 )
     TextLabelings = sTextLabelings ;

   XPathNodeIterator oChildIterator ;

   // Each MapFeatureViews child builds a new collection through the factory and replaces Views, so
   // with several children only the last one remains.
   oChildIterator = oXreader . Select ( "./MapFeatureViews" );

   if ( oChildIterator      != null )
   {
    while ( oChildIterator  . MoveNext ( ) ) 
    {
     XPathNavigator oSubReader = oChildIterator . Current;
     Views = oObjectFactory.CreateFeatureViews();
     Views . Serialize ( oSubReader,oObjectFactory ) ;   
    }
   }
   // Only an explicit false disables the views; "True" or a missing attribute leaves them as they
   // were parsed.
   if (sEnable != null && sEnable.Length>0 && !Convert.ToBoolean(sEnable))
     SetEnabled(false);
  }
// --------------------------------------------------------------------------------
  public virtual void Serialize ( XPathNavigator oXreader )
  {
	// Same as the two-argument reader, using the default object factory.
	Serialize(oXreader,cMapConfiguration.DefaultFactory);
  }
// --------------------------------------------------------------------------------

  public override eRenderSymbolResults RenderSymbol ( System.Drawing.Graphics g , int x , int y , int cx , int cy )
  {
   // Draws the current view's symbol into the given rectangle; with no usable current view or
   // symbol it reports NoSupported.
   cMapSymbol oSymbol = GetCurrentSymbol ( ) ;

   if ( oSymbol == null )
    return eRenderSymbolResults.NoSupported ;

   return oSymbol . RenderSymbol ( g , x , y , cx , cy ) ;
  }

  // -----------------------------------------------------------------------
  public override bool GetEnabled ( )
  {
   // The state comes from the current view's symbol only, and it is false when there is no current
   // symbol.
   cMapSymbol oSymbol = GetCurrentSymbol ( ) ;
     
   if ( oSymbol == null )
     return false ;
     
   return oSymbol . m_bEnabled;
  }
  // -----------------------------------------------------------------------
  public override void SetEnabled ( bool bEnable )
  {
    // Sets every view, not just the current one; with null or empty Views nothing happens and
    // GetEnabled stays false.
    if ( Views != null && Views . Count > 0 )
        for (int i=0,c=Views.Count;i<c;i++)
            Views[i].SetEnabled(bEnable);

  }
  // -----------------------------------------------------------------------
  public virtual IPropertyPage[] GetPropertyPages ( cGisFile oOwnerFile )
  {
    // With views there are five pages, the views page being second; without them the views page is
    // dropped and four remain.
    IPropertyPage [] oPages;
    if ( Views != null && Views . Count > 0 )
    {
        oPages    = new IPropertyPage [ 5 ] ;

        oPages[0] = new cMapFeaturePage      ( this  , true          ) ;
        oPages[1] = new cMapFeatureViewsPage (Views, this , oOwnerFile ) ;
        oPages[2] = new cMapTooltipPage      ( this  , oOwnerFile    ) ;
        oPages[3] = new cMapHiperlinkPage    ( this  , oOwnerFile    ) ;
        oPages[4] = new cRelGeoDBInfoPage    ( this  , oOwnerFile    ) ;

        return oPages ;
    }
    oPages    = new IPropertyPage [ 4 ] ;

    oPages[0] = new cMapFeaturePage      ( this  , true          ) ;
    oPages[1] = new cMapTooltipPage      ( this  , oOwnerFile    ) ;
    oPages[2] = new cMapHiperlinkPage    ( this  , oOwnerFile    ) ;
    oPages[3] = new cRelGeoDBInfoPage    ( this  , oOwnerFile    ) ;

    return oPages ;    
  }
  // -----------------------------------------------------------------------

  public virtual IPropertyPage[] GetPropertyPages()
  {
	  // The cast selects the cGisFile overload rather than this one.
	  return GetPropertyPages((cGisFile)null);
  }


  // -----------------------------------------------------------------------
  public bool IgnoreParentInTreeView ( )
  {
   return m_bIgnoreParentInTreeView ;
  }
// -----------------------------------------------------------------------

  public cFieldsDef GetTableDef ( cGisFile oOwnerFile )
  {
   // An open owner file supplies the base fields; linked fields are then added from the feature's
   // RelGeoDBInfo, or from the file's if the feature has none, and a failure there is swallowed so
   // the base fields are still returned.
   if ( oOwnerFile != null && oOwnerFile . IsOpen ( ) )
   {
    cFieldsDef oReturnTable = new cFieldsDef ( oOwnerFile . Recordset . GetTableDef() ) ;

    if ( RelGeoDBInfo != null )
    {
     try
     {
      oReturnTable . AddRange ( RelGeoDBInfo . GetTableDef ( ) ) ;
     }
     catch
     { }
    }
    else if ( oOwnerFile . RelGeoDBInfo != null )
    {
     try
     {
      oReturnTable . AddRange ( oOwnerFile . RelGeoDBInfo . GetTableDef ( ) ) ;
     }
     catch
     { }
    }
    return oReturnTable ;
   }
   else
    return ( GetTableDef ( ) ) ;
  }

  // -----------------------------------------------------------------------

  public cFieldsDef GetTableDef ( )
  {
   // Opens SourceName in a fresh cGisFile; the result is null when the open fails or when anything
   // in the block throws.
   cGisFile oGisFile = new cGisFile ( );

   try
   {
    cFieldsDef oReturnTable = null ;
    
    if ( oGisFile . Open ( SourceName , true , false ) )
    {
     oReturnTable = new cFieldsDef ( oGisFile . Recordset . GetTableDef() ) ;
     
     // Unlike the file-level fallback below, this AddRange is not wrapped in its own try, so an
     // exception here makes the whole method return null.
     if ( RelGeoDBInfo != null )
     {
      oReturnTable . AddRange ( RelGeoDBInfo . GetTableDef ( ) ) ;
     }
     else if ( oGisFile . RelGeoDBInfo != null )
     {
      try
      {
       oReturnTable . AddRange ( oGisFile . RelGeoDBInfo . GetTableDef ( ) ) ;
      }
      catch
      { }
     }

     oGisFile . Close ();
    }
    return oReturnTable ;
   }
   catch ( Exception oEx )
   {
    string sEx = oEx.Message;
    return null ;
   }
  }

  // -----------------------------------------------------------------------

  public static bool IsEquivGeometryTypes ( eFeatureTypes eFeatureType , eGeometryTypes eGeometryType )
  {
    // Only these three pairs count as equivalent; MultiPoint, raster and every other type return
    // false.
    if ( ( eFeatureType == eFeatureTypes . Point   && eGeometryType == eGeometryTypes . Point ) || 
         ( eFeatureType == eFeatureTypes . Line    && eGeometryType == eGeometryTypes . Line )  || 
         ( eFeatureType == eFeatureTypes . Polygon && eGeometryType == eGeometryTypes . Polygon ) )
      return true ;
    
    return false ;
  }

  // -----------------------------------------------------------------------

  public bool IsEquivGeometryTypes ( eGeometryTypes eGeometryType )
  {
   // Compares this feature's own Type against the given geometry type.
   return IsEquivGeometryTypes ( this . Type , eGeometryType ) ;
  }

  // -----------------------------------------------------------------------

  public cMapFeatureView GetFeatureView ( int iCurrScale2D , bool bMustBeVisible , out int pIxView )
  {
    cMapFeatureView oMapFeatureView ;
    
    // Returns the first view in list order whose range includes the scale, with MinScale inclusive
    // and MaxScale exclusive. For views 0–5000 and 5000–20000 at scale 5000, the second view is
    // returned with pIxView 1. When bMustBeVisible is set, disabled views are skipped; if none
    // matches, the result is null and the index is -1.
    pIxView = -1 ;
    if ( Views == null )
     return null ;

    for ( int i = 0 , iCount = Views . Count ; i < iCount ; i++ )
    {
      oMapFeatureView = Views [ i ] ;

      if ( !bMustBeVisible || oMapFeatureView . GetEnabled ( ) )
      {
       if ( oMapFeatureView . MinScale <= iCurrScale2D && oMapFeatureView . MaxScale > iCurrScale2D )
       {
        pIxView = i ;
        return oMapFeatureView ;
       }
      }
    }
    return null  ;
  }

  // -----------------------------------------------------------------------

  public cMapFeatureView GetDefFeatureView ( )
  {
    // Returns the view at CurrentIndexView, or null when Views is null or the index is out of
    // range.
    int iIxView = Views != null ? Views . CurrentIndexView : -1 ;
    
    if ( Views == null || iIxView < 0 || iIxView >= Views . Count )
     return null ;
    
    return Views [ iIxView ] ;
  }

  // -----------------------------------------------------------------------

  public cMapSymbol GetCurrentSymbol ( )
  {
    // Can still return null when the selected view has no symbol, as LoadViews leaves for
    // non-point/line/polygon types.
    if ( Views == null )
     return null ;

    int iCurrIxView = Views . CurrentIndexView ;
    if ( iCurrIxView < 0 || iCurrIxView >= Views . Count )
     return null ;

    return Views [ iCurrIxView ] . Symbol ;
  }

  // -----------------------------------------------------------------------

  public bool HasCurrentSymbol ( )
  {
    // Applies the same null and range checks as GetCurrentSymbol and also requires a non-null
    // symbol.
    int iCurrIxView = Views != null ? Views . CurrentIndexView : -1 ;
    
    return ( Views != null && iCurrIxView >= 0 && iCurrIxView < Views . Count && Views [ iCurrIxView ] . Symbol != null ) ;
  }

  // -----------------------------------------------------------------------

  public virtual void Serialize ( XmlTextWriter oXwriter )
  {
   // Writes the full definition without alias collapsing.
   Serialize ( oXwriter , false , null ) ;
  }
  // -----------------------------------------------------------------------

  public virtual void Serialize ( XmlTextWriter oXwriter , bool bOnlyBasicDefinition , cMapAliases oAliases )
  {
   // The collapsed form exists only in the output; the SourceName field itself is not changed.
   string sSourceName = oAliases != null ? oAliases.Collapse ( SourceName ) : SourceName ;

   oXwriter . WriteStartElement ( "MapFeature" ) ;
   // Type is written as its integer value, matching how both readers parse it.
   oXwriter . WriteAttributeString ( "Type"        , ((int)Type).ToString()               ) ;
   // "Id" for the catalogue reader, "IdFeature" for the alias-aware one.
   oXwriter . WriteAttributeString ( "Id"          , Id          . ToString ( )           ) ;
   oXwriter . WriteAttributeString ( "IdFeature"   , Id          . ToString ( )           ) ;
   oXwriter . WriteAttributeString ( "IdObject"    , Parent != null ? Parent . Id.ToString ( ) : m_iIdTmpObject.ToString() ) ;
   oXwriter . WriteAttributeString ( "SourceName"  , sSourceName                          ) ;
   oXwriter . WriteAttributeString ( "Description" , Description                          ) ;

   oXwriter . WriteAttributeString ( "ToolTipAttributes" , ToolTipAttributes != null ? ToolTipAttributes : string.Empty ) ;
   oXwriter . WriteAttributeString ( "Hiperlink"         , Hiperlink != null ? Hiperlink : string.Empty ) ;

   if ( TextLabelings != null && TextLabelings . Length > 0 )
     oXwriter . WriteAttributeString ( "TextLabelings" , TextLabelings ) ;
   if ( m_bIgnoreParentInTreeView )
     oXwriter . WriteAttributeString ( "IgnoreParentInTreeView" , "True" ) ;

   // When the grandparent has a LayerClass, an unqualified FeatureClass is prefixed with it:
   // LayerClass "Roads" with FeatureClass "Main" is written as "Roads.Main", while "Roads.Main" is
   // left as it is.
   if ( Parent != null && Parent . Parent != null && Parent . Parent . LayerClass . Length > 0 )
   {
    if ( FeatureClass . IndexOf ( '.' ) == -1 )
     oXwriter . WriteAttributeString ( "FeatureClass" , Parent . Parent . LayerClass + "." + FeatureClass ) ;
    else
     oXwriter . WriteAttributeString ( "FeatureClass" , FeatureClass ) ;
   }
   else
    oXwriter . WriteAttributeString ( "FeatureClass" , FeatureClass ) ;

   // A basic definition leaves out the linked database and the views.
   if ( !bOnlyBasicDefinition )
   {
    if ( RelGeoDBInfo != null )
    {
     // The database paths are collapsed in place so that RelGeoDBInfo.Serialize writes them in
     // alias form, then passed through Expand again afterwards so the in-memory object holds
     // expanded paths.
     if ( oAliases != null )
     {
      if ( RelGeoDBInfo . LkDatabase != null )
       RelGeoDBInfo . LkDatabase = oAliases . Collapse ( RelGeoDBInfo . LkDatabase ) ;

      if ( RelGeoDBInfo . IxDatabase != null ) 
       RelGeoDBInfo . IxDatabase = oAliases . Collapse ( RelGeoDBInfo . IxDatabase ) ;
     }
     RelGeoDBInfo . Serialize ( oXwriter ) ;

     if ( oAliases != null )
     {
      if ( RelGeoDBInfo . LkDatabase != null )
       RelGeoDBInfo . LkDatabase = oAliases . Expand ( RelGeoDBInfo . LkDatabase ) ;

      if ( RelGeoDBInfo . IxDatabase != null )
       RelGeoDBInfo . IxDatabase = oAliases . Expand ( RelGeoDBInfo . IxDatabase ) ;
     }
    }

    if ( Views != null && Views . Count > 0 )
    {
     // Same collapse, write, then resolve sequence as above, applied to the views.
     if ( oAliases != null )
      Views . CollapseAliases ( oAliases ) ;

     Views . Serialize ( oXwriter ) ;

     if ( oAliases != null ) 
      Views . ResolveAliases ( oAliases ) ;
    }
   }
   oXwriter . WriteEndElement ( ) ;
  }
  // -----------------------------------------------------------------------

  public virtual void Serialize ( XPathNavigator oXreader , cMapAliases oAliases )
  {
   // The alias-aware layout: "IdFeature" and "IdObject" are required, because a missing one gives
   // "" and makes Convert.ToInt32 throw. Fields whose attributes are absent keep their current
   // values, since nothing is reset first.
   Id               = Convert . ToInt32 ( oXreader . GetAttribute ( "IdFeature" , string.Empty ) ) ;
   m_iIdTmpObject   = Convert . ToInt32 ( oXreader . GetAttribute ( "IdObject"  , string.Empty ) ) ;
   SourceName       = oXreader . GetAttribute ( "SourceName"  , string.Empty ) ;  
   Description      = oXreader . GetAttribute ( "Description" , string.Empty ) ;
   FeatureClass     = oXreader . GetAttribute ( "FeatureClass" , string.Empty ) ;
   ToolTipAttributes = oXreader . GetAttribute ( "ToolTipAttributes", string.Empty ) ;
   Hiperlink         = oXreader . GetAttribute ( "Hiperlink", string.Empty ) ;

   string sLabels   = oXreader . GetAttribute ( "TextLabelings" , string.Empty ) ;
   string sType     = oXreader . GetAttribute ( "Type" , string.Empty ) ;
   
   if ( sType != null && sType . Length > 0 )
	Type = ( cMapFeature . eFeatureTypes ) Convert . ToInt32 ( sType ) ;

   if ( sLabels != null && sLabels . Length > 0 )
     TextLabelings = sLabels ;

   // Only the two database paths are expanded here; ResolveAliases also expands FieldName and
   // TableName.
   if ( cRelGeoDBInfo . HasGeoDBPresent ( oXreader ) )
   {
    RelGeoDBInfo = new cRelGeoDBInfo ( oXreader ) ;
    if ( oAliases != null )
    {
     if ( RelGeoDBInfo . LkDatabase != null )
      RelGeoDBInfo . LkDatabase = oAliases . Expand ( RelGeoDBInfo . LkDatabase ) ;

     if ( RelGeoDBInfo . IxDatabase != null )
      RelGeoDBInfo . IxDatabase = oAliases . Expand ( RelGeoDBInfo . IxDatabase ) ;
    }
   }

   // An empty element has no children, so the view search is skipped.
   if ( oXreader . IsEmptyElement ) return ;

   XPathNodeIterator oChildIterator ;

   oChildIterator = oXreader . Select ( "./MapFeatureViews" );

   if ( oChildIterator      != null )
   {
    while ( oChildIterator  . MoveNext ( ) ) 
    {
     XPathNavigator oSubReader = oChildIterator . Current;
     // Views are created directly rather than through a factory; each child replaces the previous
     // collection and has its aliases resolved.
     Views                     = new cMapFeatureViews ( ) ;
     Views                     . Serialize ( oSubReader ) ;  
     if ( oAliases != null )
       Views.ResolveAliases ( oAliases ) ;    
    }
   }
  }

  // -----------------------------------------------------------------------

  internal bool LoadViews(System.Data.IDbConnection oAdoConnection, _cCfgContext oCfgContext )
  {
    // Ordering by MinScale leaves Views in ascending scale order, which the first-match search in
    // GetFeatureView relies on. Id is formatted straight into the SQL text.
    string sSQL = string.Format ( "SELECT tblFeaturesToViews.*, tblGralStyles.IDstyle " + 
                    " FROM tblFeaturesToViews, tblGralStyles " +
                    " WHERE tblFeaturesToViews.style = tblGralStyles.ID AND IDfeature = "  
                    + "{0} ORDER BY MinScale;", Id ) ;


    // A second connection with the same connection string is used to create value themes while the
    // reader keeps the first connection busy.
    System.Data.IDbConnection oAdoImgConnection = LORVETEC . Data . AdoHelper . OpenConnection ( oAdoConnection.ConnectionString ) ;
    
    cMapFeatureView oMapFeatureView ;

    System.Data.IDataReader oReader = AdoHelper.OpenRecordset(oAdoConnection, sSQL );
    while ( oReader.Read()) { 
     oMapFeatureView        = new cMapFeatureView();     
     oMapFeatureView.IdFeature    = Id ; 
     oMapFeatureView.Description  = Description ;
     oMapFeatureView.MinScale     = Convert . ToInt32 ( oReader.GetValue(oReader.GetOrdinal("MinScale"))) ;
     oMapFeatureView.MaxScale     = Convert . ToInt32 ( oReader.GetValue(oReader.GetOrdinal("MaxScale"))) ;

     // Creación del objeto de simbología en función del tipo de entidad:

     switch ( Type )
     {
      // The base symbol kind follows Type; other types get no symbol, so no symbol columns are
      // read for them.
      case eFeatureTypes.Point   : oMapFeatureView.Symbol = cMapSymbol.CreateObject(eSymbolTypes.PointSymbol)   ; break;
      case eFeatureTypes.Line    : oMapFeatureView.Symbol = cMapSymbol.CreateObject(eSymbolTypes.LineSymbol)    ; break;
      case eFeatureTypes.Polygon : oMapFeatureView.Symbol = cMapSymbol.CreateObject(eSymbolTypes.PolygonSymbol) ; break;
      default:  oMapFeatureView.Symbol = null  ; break;
     }

     if(oMapFeatureView.Symbol != null ){
          oMapFeatureView.Symbol.Serialize ( oReader ) ;
          // Each new symbol takes the feature's own m_bEnabled state at load time.
          oMapFeatureView.Symbol.m_bEnabled = m_bEnabled ;
     }

     int        iIxTheme ;
     object     oValue ;

     // The first theme found on a row wraps the base symbol in a compound symbol, and later themes
     // on that row are added as children in the order label, depth, value.
     cMapSymbolCPX oCompoundSymbol = null ;

     // Etiquetado de entidades:
     
     try
     {
      // -9999 or DBNull means no label theme; a missing column or a failed theme lookup throws
      // into the empty catch, and the view is still added.
      oValue = oReader.GetValue(oReader.GetOrdinal("IDlabel"));
      if ( oValue != null && !(oValue is System.DBNull) )
      {
       iIxTheme = Convert.ToInt32 ( oValue ) ;
       if ( iIxTheme != -9999 )
       {
        if ( oCompoundSymbol == null ) 
           oMapFeatureView.Symbol = oCompoundSymbol = new cMapSymbolCPX ( oMapFeatureView.Symbol ) ;
        
         _cCfgThLabel oThemeLabel = (_cCfgThLabel)oCfgContext.ThLabels[iIxTheme] ;

         cMapSymbolTXT oPlainText = new cMapSymbolTXT ( ) ;

         if ( oThemeLabel.TextField.Length > 0 ) 
           oPlainText.TextField = oThemeLabel.TextField;
         if ( oThemeLabel.FontName.Length > 0 ) 
           oPlainText.FontName = oThemeLabel.FontName;
         if ( oThemeLabel.HeightField.Length > 0 ) 
           oPlainText.HeightField = oThemeLabel.HeightField;
         if ( oThemeLabel.RotationField.Length > 0 ) 
           oPlainText.RotationField = oThemeLabel.RotationField;
              
         // A null LabelSize sets HeightFixed to double.MinValue.
         oValue = oReader.GetValue(oReader.GetOrdinal("LabelSize"));
         if ( oValue != null && !( oValue is System.DBNull ) )
           oPlainText.HeightFixed = Convert.ToDouble(oValue);
         else
           oPlainText.HeightFixed = double . MinValue ;
       
         // Without LabelColor, the color is taken from the compound symbol's entry at index 0.
         oValue = oReader.GetValue(oReader.GetOrdinal("LabelColor")); 
         if ( oValue != null && !( oValue is System.DBNull ) ) 
           oPlainText.Color = Convert.ToInt32(oValue);
         else
           oPlainText.Color = oCompoundSymbol [ 0 ] . Color ;
         
         // LabelTChar holds a character code, e.g. 65 becomes "A".
         oValue = oReader.GetValue(oReader.GetOrdinal("LabelTChar"));
         if ( oValue != null && !( oValue is System.DBNull ) ) 
           oPlainText.TextFixed = ((char)Convert.ToInt32(oValue)).ToString();
         else
           oPlainText.TextFixed = String.Empty;
       
         oCompoundSymbol . ChildSymbols . Add ( oPlainText ) ;
       }
      }
     }catch{}
     

     // Visualizacion en 3 dimensiones:

     try
     {
      // Depth theme: its field becomes the Z-offset field, while its default offset and height are
      // always copied as fixed values.
      oValue = oReader.GetValue(oReader.GetOrdinal("IDzdthem"));
      if ( oValue != null && !(oValue is System.DBNull) )
      {
       iIxTheme = Convert.ToInt32 ( oValue ) ;
       if ( iIxTheme != -9999 )
       {
        if ( oCompoundSymbol == null ) 
         oMapFeatureView.Symbol = oCompoundSymbol = new cMapSymbolCPX ( oMapFeatureView.Symbol ) ;

        _cCfgThDepth oThemeDepth = (_cCfgThDepth)oCfgContext.ThDepths[iIxTheme] ;

        cMapSymbolZPR oZPRdepth = new cMapSymbolZPR ( ) ;
      
        if ( oThemeDepth.DepthField.Length > 0 ) 
         oZPRdepth . ZoffsetsField = oThemeDepth.DepthField;
      
        oZPRdepth.ZoffsetsFixed = oThemeDepth.DefOffset ;
        oZPRdepth.ZprojectFixed = oThemeDepth.DefHeight;

        oCompoundSymbol . ChildSymbols . Add ( oZPRdepth ) ;
       }
      }
     } catch {}

     // Visualizacion del valor de una capa:
     
     try
     {
      
      // Value themes are cached in the context by id, so the first row that uses an id creates the
      // theme through the second connection and later rows, even in other features, share the same
      // theme and its symbol.
      oValue = oReader.GetValue(oReader.GetOrdinal("IDvlthem"));
      if ( oValue != null && !(oValue is System.DBNull) )
      {
       iIxTheme = Convert.ToInt32 ( oValue ) ;
       if ( iIxTheme != -9999 )
       {
        if ( oCompoundSymbol == null ) 
         oMapFeatureView.Symbol = oCompoundSymbol = new cMapSymbolCPX ( oMapFeatureView.Symbol ) ;

        
        _cCfgThValuer oThemeRanging ;

        if ( !oCfgContext.ThValuers.ContainsKey(iIxTheme) )
        {
         oThemeRanging = _cCfgThValuer.CreateObject ( oAdoImgConnection , oMapFeatureView.Symbol.BaseType , iIxTheme ) ;
          oCfgContext.ThValuers.Add(iIxTheme,oThemeRanging);  
        }
        else
        {
          oThemeRanging = (_cCfgThValuer)oCfgContext.ThValuers[iIxTheme];   
        }
        oCompoundSymbol . ChildSymbols . Add ( oThemeRanging . Symbol ) ;
       }
      }
     }catch{}

     // Clears the compound symbol so that the next row starts from its own base symbol.
     oCompoundSymbol = null;


     // The first row creates the collection and later rows are appended, keeping the query order.
     if(Views == null)
      Views = new cMapFeatureViews(oMapFeatureView);
     else
        Views.Add(oMapFeatureView);     
    }
    // The caller's connection is left open; only the reader and the second connection opened here
    // are closed.
    oReader.Close();
    oReader.Dispose() ;
    
    oAdoImgConnection . Close ( ) ;
    oAdoImgConnection . Dispose ( ) ;

    // True only when at least one view now exists, whether loaded now or present before.
    return ( Views != null && Views . Count > 0 ) ;
  }

  #region Métodos y propiedades relacionadas con la conversión automática de nombre de campo:

     // --------------------------------------------------------------------

  public string []  ConvertFdNameToAttrs ( string [] oFieldNames )
  {
     // Reverse lookup: each field name is compared case-insensitively with the map's values, and
     // the matching key is returned. With the map {"height" → "H_M"}, the input ["h_m","ID"]
     // becomes ["height","ID"]. Unmatched names pass through, and with no map the input array
     // itself is returned.
     if ( AttrToFdNames == null || AttrToFdNames . Count <= 0 )
      return oFieldNames ;

     ArrayList oFieldAttrs = new ArrayList ( );
     IDictionaryEnumerator oEnum;
     
     string sEntryValue ;
     for ( int i = 0 , c = oFieldNames.GetLength(0) ; i < c ; i++  )
     {
      sEntryValue = oFieldNames [ i ] ;
      
      oEnum = AttrToFdNames . GetEnumerator ( ) ;
      while ( oEnum . MoveNext ( ) ) 
       if ( string.Compare ( sEntryValue , (string)oEnum.Entry.Value , true ) == 0 ) 
       {
        sEntryValue = (string)oEnum.Entry.Key ;
        break ;
       }
      oFieldAttrs . Add ( sEntryValue ) ;
     }
     string [] asReturn = new string [ oFieldAttrs . Count ] ;
     oFieldAttrs . CopyTo ( 0 , asReturn , 0 , oFieldAttrs . Count ) ;
     return asReturn ;
   }

  // --------------------------------------------------------------------

  public string [] ConvertFdNameToAttrs ( System.Collections.ArrayList oFieldNames )
  {
   // Copies the list into a string array and delegates, so the elements must be strings.
   string [] asFieldNames = new string [ oFieldNames . Count ] ;
   oFieldNames . CopyTo ( 0 , asFieldNames , 0 , oFieldNames . Count ) ;
   return ConvertFdNameToAttrs ( asFieldNames ) ;
  }

  // --------------------------------------------------------------------

  public string [] ConvertAttrToFdNames ( string [] oAttrNames , cFieldsDef oTableDef )
  {
   // With no map the input is returned unchanged, even a lone "*".
   if ( AttrToFdNames == null || AttrToFdNames . Count <= 0 )
    return oAttrNames ;

   ArrayList oFieldNames = new ArrayList ( );

   // Tratamiento comodín
   if ( oAttrNames.GetLength ( 0 ) == 1 && oAttrNames [ 0 ] == "*" )
   {
    if ( oTableDef != null && oTableDef.Count > 0 )
    {
     if ( RelGeoDBInfo != null )
     {
      ArrayList oNewArray = new ArrayList ( oTableDef.GetFieldNames() ) ;
      foreach ( cFieldDef oFieldDef in RelGeoDBInfo . GetTableDef ( ) )
      {
       if ( oTableDef [ oFieldDef.Name ] == null )
        oNewArray.Add ( oFieldDef.Name ) ; 
      }
      return ( string[] ) oNewArray.ToArray ( typeof(string) ) ;
     }
     else 
      return oTableDef . GetFieldNames ( ) ;
    }

    foreach ( string sFdName in AttrToFdNames.Values )
     oFieldNames . Add ( sFdName ) ; // Insertamos los hacia los que apuntamos
   }
   else
    for ( int i = 0 , c = oAttrNames.GetLength(0) ; i < c ; i++  )
    {
     // Attribute names are lower-cased before the key lookup, so only lower-case keys can match;
     // names with no entry pass through as written.
     string sPair = oAttrNames [ i ] . ToLower ( ) ;

     oFieldNames . Add ( AttrToFdNames.ContainsKey ( sPair ) ? AttrToFdNames [ sPair ] : oAttrNames [ i ] ) ;
    }
   return ( string [] ) oFieldNames . ToArray ( typeof ( string ) );
  }

  // -----------------------------------------------------------------------

  public string [] ConvertAttrToFdNames ( ArrayList oAttrNames , cFieldsDef oTableDef )
  {
   // Copies the list into a string array and delegates; the table definition is used only for "*".
   string [] asAttrNames = new string [ oAttrNames . Count ] ;
   oAttrNames . CopyTo ( 0 , asAttrNames , 0 , oAttrNames . Count ) ;
   return ConvertAttrToFdNames ( asAttrNames , oTableDef ) ;
  }

  #endregion Métodos y propiedades relacionadas con la conversión automática de nombre de campo:
  // -----------------------------------------
  public virtual void ResolveAliases ( cMapAliases oAliases )
  {
    // Expands the source path, every linked-database path and the views, so it should be called
    // once after reading data that holds collapsed aliases.
    if ( SourceName != null && SourceName . Length > 0 )
     SourceName = oAliases.Expand ( SourceName ) ;

    if ( RelGeoDBInfo != null )
     ResolveAliases ( RelGeoDBInfo , oAliases ) ;

    if ( Views != null )
     Views.ResolveAliases ( oAliases ) ;
  }
  //-------------------------
  private void ResolveAliases ( cRelGeoDBInfo oRelInfo , cMapAliases oAliases )
  {
    // Each path is expanded only when non-empty, so null or empty values stay as they are.
    if ( oRelInfo.FieldName != null && oRelInfo.FieldName.Length > 0 )
      oRelInfo.FieldName = oAliases.Expand ( oRelInfo . FieldName ) ;

    if ( oRelInfo.TableName != null && oRelInfo.TableName.Length > 0 )
      oRelInfo.TableName = oAliases.Expand ( oRelInfo . TableName ) ;

    if ( oRelInfo.IxDatabase != null && oRelInfo.IxDatabase.Length > 0 )
      oRelInfo.IxDatabase = oAliases.Expand ( oRelInfo . IxDatabase ) ;

    if ( oRelInfo.LkDatabase != null && oRelInfo.LkDatabase.Length > 0 )
      oRelInfo.LkDatabase = oAliases.Expand ( oRelInfo . LkDatabase ) ;
  }


}
}
