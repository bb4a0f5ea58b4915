using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using Bindings.Graphics.OpenGL;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.Win32;
using LORVETEC.Data;

namespace LORVETEC.Controls.MapEngine
{
  /// <summary>
  /// Base class for all 3d objects
  /// </summary>
  [Serializable]
  public abstract class c3dObject : IDisposable, IGisObjectNode, IPropertyPageFactory
  {
    /// <summary>
    /// Null here means the object is not attached to any workspace. Close and CloseSourceName reset
    /// it to null.
    /// </summary>
    internal c3dWorkspace                  m_oWorkspace;  // Our current workspace (null = none)
    internal cExtent                       m_oExtent;
    internal eObjectFlags                  m_eInitFlags;
    internal string                        m_sName;
    private int m_eSRS;
    internal bool                          m_bEnabled;    // Allow/don't allow render this object
    internal bool                          m_bReadOnly;   // Open this document in readonly mode
    public bool Temporary;
    public bool InvisibleInLegend;
    public string Dataset;
    internal string         m_sSourceName;
    protected bool          m_bNeedDrawObject;
    /// <summary>
    /// This maps feature id to feature. It may be null, and the ContainsFeature overloads return
    /// false in that case. Serialize(c3dObject) shares this table with the source object and does
    /// not copy it.
    /// </summary>
    internal Hashtable      m_oFeatures;
    internal cMapFeature    m_oForceUseFeature;
    protected TreeNode      m_oTreeNode;

    /// <summary>
    /// An empty Guid means no id has been assigned yet. The Guid getter creates one lazily the
    /// first time it is read.
    /// </summary>
    protected Guid				m_oGuid = Guid.Empty;
			
    /// <summary>
    /// c3dObject default constructor
    /// </summary>
    public c3dObject()
		{
      // SRS 0 is also the value the XML reader falls back to when the attribute is missing or
      // empty.
      SRS               = 0;
      m_eInitFlags      = eObjectFlags.InitAll;
			// Name ignores null and unchanged values. It sends a notification only when a
			// workspace is attached, and none is attached yet.
			Name          = String.Empty;
			m_bEnabled    = true;
			m_oExtent     = new cExtent( true );
			m_oFeatures   = null;
			// New objects start read-only. Open sets the real mode.
			m_bReadOnly   = true;
			m_oWorkspace  = null;
			m_sSourceName = String.Empty;
			m_oCxmlTreeInfo = null;
			m_oForceUseFeature = null;
			m_bNeedDrawObject = false;
    }

    /// <summary>
    /// Copy data (serialize) from an other c3dObject
    /// </summary>
    /// <param name="oObject">Serialize from this object an copy data</param>
    public virtual void Serialize(c3dObject oObject)
    {
      SRS = oObject.SRS;
      // The flags are OR'ed, not assigned, so any flags already set are kept. InitAll forces the
      // copy to recompute its extent, transform and Z offset before it is first drawn.
      m_eInitFlags   |= eObjectFlags.InitAll;
      Name            = String.Copy( oObject.Name );
      m_bEnabled      = oObject.m_bEnabled;
      // The extent is deep-copied so each object can transform its own extent. The features table,
      // the workspace and the CXML tree info are shared by reference.
      m_oExtent       = new cExtent( oObject.m_oExtent    );
      m_oFeatures     = oObject.m_oFeatures;
      m_bReadOnly     = oObject.m_bReadOnly;
      m_oWorkspace    = oObject.m_oWorkspace;
      m_sSourceName   = oObject.SourceName;
			m_oCxmlTreeInfo = oObject.m_oCxmlTreeInfo;
			Temporary       = oObject.Temporary;
			Dataset         = oObject.Dataset;
			m_oForceUseFeature = oObject.m_oForceUseFeature;
			m_bNeedDrawObject = oObject.m_bNeedDrawObject;
    }

    /// <summary>
    /// Dummy copy constructor. Serialize all objectos data and apply it to this new one
    /// </summary>
    /// <param name="oObject">Object to copy</param>
    public c3dObject( c3dObject oObject )
		{
			// The copy starts from the field defaults, not from the default constructor. Whatever
			// Serialize does not set (the Guid, the tree node, InvisibleInLegend) stays at its
			// default value.
			Serialize(oObject);
    }

		/// <summary>
    /// Destructor
    /// </summary>
    ~c3dObject()
		{
      // Dispose runs Close, which notifies the workspace, calls GC.Collect and may raise OnClosed.
      // All of this happens on the finalizer thread.
      Dispose();
      m_oExtent    = null;
		}

    /// <summary>
    /// Release resources
    /// </summary>
    public virtual void Dispose()
    {
      Close();
    }

		public System.Guid Guid {
			get {
				// The Guid is created lazily, so every read after the first returns the same
				// value. Reading the XML replaces it with the stored one.
				if (m_oGuid == System.Guid.Empty) {
					m_oGuid = System.Guid.NewGuid();
				}
				return m_oGuid;
			}
		}

    /// <summary>
    /// Serializa este objeto en un fichero XML, a partir de una plantilla
    /// </summary>
    /// <param name="oXwriter">Fichero de salida XML</param>
    /// <param name="bCloseHdrElement"></param>
    public virtual void Serialize( XmlTextWriter oXwriter, bool bCloseHdrElement )
    {
      // The element name is the type's short name; for example "LORVETEC.Controls.MapEngine.cFoo"
      // becomes "cFoo". Subclasses are therefore written under their own element names.
      oXwriter.WriteStartElement( GetShortName() );

      // The path is written in its collapsed alias form, so the saved document does not depend on
      // absolute locations. Serialize(XmlTextReader) expands it back when a workspace with aliases
      // is attached.
      string sSrcName = m_oWorkspace != null && m_oWorkspace.m_oAliases != null ? m_oWorkspace.m_oAliases.Collapse( SourceName ) : SourceName;

      oXwriter.WriteAttributeString( "Name"      , Name );
      oXwriter.WriteAttributeString( "SourceName", sSrcName );
      oXwriter.WriteAttributeString( "Enabled"   , m_bEnabled.ToString() );
      oXwriter.WriteAttributeString( "ReadOnly"  , m_bReadOnly.ToString() );
      oXwriter.WriteAttributeString( "SRS"	     , SRS.ToString() );
			oXwriter.WriteAttributeString( "Guid"      , "{" + Guid.ToString() + "}" ); 
			if ( Dataset != null && Dataset.Length > 0 ) {
				oXwriter.WriteAttributeString( "Dataset", Dataset );
			}
      // Pass false so a subclass can add its own attributes or children before it closes the
      // element.
      if ( bCloseHdrElement )
      {
        oXwriter.WriteEndElement();
      }
    }

    /// <summary>
    /// Serializa este objeto en un fichero XML utilizando una plantilla
    /// </summary>
    /// <param name="oXwriter">Fichero de salida XML</param>
    public virtual void Serialize( XmlTextWriter oXwriter )
    {
      Serialize( oXwriter, true );
    }

    /// <summary>
    /// Des-serializa este objeto desde un fichero de entrada XML (utilizando XmlTextReader)
    /// </summary>
    /// <param name="oXreader">Fichero XML con los datos</param>
    public virtual void Serialize( XmlTextReader oXreader )
    {
      // Name ignores null, so if the "Name" attribute is missing the current name is kept.
      Name          = oXreader.GetAttribute( "Name"       );
      m_sSourceName = oXreader.GetAttribute( "SourceName" );
      // A missing "Enabled" or "ReadOnly" attribute makes Convert.ToBoolean(null) return false,
      // while a malformed value throws.
      m_bEnabled    = Convert.ToBoolean    ( oXreader.GetAttribute( "Enabled"    ) );
      m_bReadOnly   = Convert.ToBoolean    ( oXreader.GetAttribute( "ReadOnly"   ) );
      string sSRS   = oXreader.GetAttribute( "SRS" );
      SRS = sSRS != null && sSRS.Length > 0 ? ClassHelper.ToInt32( sSRS ) : 0;
			string sGuid  = oXreader.GetAttribute( "Guid" );
			// A missing or empty Guid gets a fresh id, so objects saved without one change
			// identity every time they load. A malformed Guid throws.
			m_oGuid = sGuid != null && sGuid.Length > 0 ? new System.Guid( sGuid ) : System.Guid.NewGuid();
			string sDtsp  = oXreader.GetAttribute( "Dataset" );
			// Empty strings are stored as null, so Serialize(XmlTextWriter) leaves out the Dataset
			// attribute.
			Dataset = ( sDtsp != null && sDtsp.Length > 0 ) ? sDtsp : null;
      // Expandir los alias
			if ( m_oWorkspace != null && m_oWorkspace.m_oAliases != null )
      {
        // Aliases are expanded only if a workspace is already attached before this read. Otherwise
        // SourceName stays in collapsed form.
        m_sSourceName = m_oWorkspace.m_oAliases.Expand( m_sSourceName );
      }
    }

    /// <summary>
    /// Workspace object get/set
    /// </summary>
    public c3dWorkspace Workspace
    {
      get { return m_oWorkspace; }
      set { m_oWorkspace = value; }
    }

    /// <summary>
    /// Get this extent
    /// </summary>
    /// <returns>This extent object</returns>
    public virtual cExtent GetExtent()
    {
      return m_oExtent;
    }

    /// <summary>
    /// Object name get/set
    /// </summary>
    public string Name
    {
      get { return m_sName; }
      set
      {
        // The comparison is case-sensitive, so a change in letter case alone still counts as a
        // change and notifies the workspace.
        if ( value == null || String.Compare( m_sName, value ) == 0 )
          return;

        m_sName = value;
        if ( m_oWorkspace != null ) // Prevent access from other threads
          m_oWorkspace.NotifyState( eNotifyCodes.ObjectSymbChanged, m_oWorkspace, this );
      }
    }

    /// <summary>
    /// SRS (Reference system) get/set
    /// </summary>
    public virtual int SRS
    {
      get { return m_eSRS; }
      set { m_eSRS = value; }
    }

    /// <summary>
    /// Readonly open mode
    /// </summary>
    public bool ReadOnly { get { return m_bReadOnly; } }

    /// <summary>
    /// Objet n.o fichero fuente
    /// </summary>
    public string SourceName { get { return m_sSourceName; } }

    /// <summary>
    /// Convierte el objeto a una cadena de texto
    /// </summary>
    /// <returns>El nombre del fichero fuente</returns>
    public override string ToString()
    {
      return m_sSourceName;
    }

    /// <summary>
    /// The feature gets a single view built from its id and symbol. Its description is taken from
    /// that view.
    /// </summary>
    internal virtual cMapFeature CreateDefaultFeature( int IdFeature, cMapSymbol oFtSymbol, eGeometryTypes eGeometryType )
		{
			cMapFeature oFeature      = new cMapFeature();
			oFeature.Id               = IdFeature;
			oFeature.Views            = new cMapFeatureViews( 
				new cMapFeatureView( IdFeature, oFtSymbol ) );
			oFeature.Description      = oFeature.Views[ 0 ].Description;
			this.UpdateDefaultFeature( oFeature, eGeometryType );
			return oFeature;
		}

    internal virtual void UpdateDefaultFeature( cMapFeature oFeature, eGeometryTypes eGeometryType )
    {
      oFeature.SourceName = m_sSourceName;
      oFeature.SourceType = eSourceTypes.Unknown;
      // Each geometry type maps to a feature type. The overload below reverses this mapping, and
      // any unlisted type ends up as ExtDocument.
      switch ( eGeometryType )
			{
				case eGeometryTypes.Point   : oFeature.Type = cMapFeature.eFeatureTypes.Point;break;
				case eGeometryTypes.Line    : oFeature.Type = cMapFeature.eFeatureTypes.Line;break;
				case eGeometryTypes.Polygon : oFeature.Type = cMapFeature.eFeatureTypes.Polygon;break;
				default:																oFeature.Type = cMapFeature.eFeatureTypes.Any;break;
			}
    }

		/// <summary>
		/// Update the default feature data, using the geometry type that matches its feature type
		/// </summary>
		/// <param name="oFeature">The feature to update</param>
    internal virtual void UpdateDefaultFeature( cMapFeature oFeature )
    {
      // Feature types with no matching case stay GeometryTypeUnknown, which the overload above
      // maps to ExtDocument.
      eGeometryTypes eGeometryType = eGeometryTypes.Null;
      switch ( oFeature.Type )
      {
        case cMapFeature.eFeatureTypes.Point: eGeometryType = eGeometryTypes.Point; break;
        case cMapFeature.eFeatureTypes.Line: eGeometryType = eGeometryTypes.Line; break;
        case cMapFeature.eFeatureTypes.Polygon: eGeometryType = eGeometryTypes.Polygon; break;
      }
      UpdateDefaultFeature( oFeature, eGeometryType );
    }

    /// <summary>
    /// Check if an specified feature is included into this object
    /// </summary>
    /// <param name="oFeature">The feature to check</param>
    /// <returns>true/false</returns>
    internal virtual bool ContainsFeature( cMapFeature oFeature )
    {
      if ( m_oFeatures == null || oFeature == null )
        return false;

      return m_oFeatures.ContainsKey( oFeature.Id );
    }

    /// <summary>
    /// Check if an specified feature is included into this object
    /// </summary>
    /// <param name="IdFeature">The identifier of feature to check</param>
    /// <returns>true/false</returns>
    internal virtual bool ContainsFeature( int IdFeature )
    {
      if ( m_oFeatures == null )
        return false;

      return m_oFeatures.ContainsKey( IdFeature );
    }

    /// <summary>
    /// Check if a given source name can be supported
    /// </summary>
    /// <param name="sSourceName">The name to check</param>
    /// <returns>True if is supported, else false</returns>
    public static bool ValidSourceName( string sSourceName )
    {
      eSourceTypes eSrcType = IGisRecordset.TypeOfSource( sSourceName );
      return eSrcType != eSourceTypes.Unknown;
    }

    /// <summary>
    /// Get the short name of this object
    /// </summary>
    /// <returns>String with the short name of this object</returns>
    private string GetShortName()
    {
      // base.ToString() on object returns the full runtime type name, not this class's ToString,
      // which would return SourceName.
      string   sLongName = base.ToString();
      string[] sValues   = sLongName.Split( '.' );
      // A name with no dot yields one part, which is returned as is.
      return sValues[ sValues.GetLength( 0 ) - 1 ];
    }

    /// <summary>
    /// Abre un objeto desde un fichero origen específico, en un Workspace en concreto
    /// </summary>
    /// <param name="sSourceName">Nombre del fichero fuente a abrir</param>
    /// <param name="bReadOnly">Especifica si debe abrirse en modo "lectura-solo"</param>
    /// <param name="oWorkspace">Workspace donde se debe abrir</param>
    /// <returns>True si se realizó satisfactoriamente la apertura, else false</returns>
    public virtual bool Open( string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace )
    {
      // The base class stores its state and notifies the workspace. Subclasses do the real open
      // and always get true back from this method.
      m_sSourceName = sSourceName;
      m_bReadOnly   = bReadOnly;
      m_oWorkspace  = oWorkspace;

      // Notificar a todos los interesados que se ha abierto el objeto
      if ( oWorkspace != null )
        oWorkspace.NotifyState( eNotifyCodes.ObjectOpened, oWorkspace, this );

      return true;
    }

    /// <summary>
    /// Abre un objeto desde un fichero origen específico
    /// </summary>
    /// <param name="sSourceName">Nombre del fichero fuente a abrir</param>
    /// <param name="bReadOnly">Especifica si debe abrirse en modo "lectura-solo"</param>
    /// <returns>True si se realizó satisfactoriamente la apertura, else false</returns>
    public virtual bool Open( string sSourceName, bool bReadOnly )
    {
      if ( m_oWorkspace != null && m_oWorkspace.m_oAliases != null )
      {
        // Aliases are expanded against the workspace that is already attached. With no workspace
        // the name is used unchanged.
        sSourceName = m_oWorkspace.m_oAliases.Expand( sSourceName, true );
      }
      return Open( sSourceName, bReadOnly, m_oWorkspace );
    }

    /// <summary>
    /// Close this object
    /// </summary>
    /// <returns></returns>
    public bool Close()
    {
      // The closing notification is sent only while the object is still open and attached.
      // CloseSourceName runs in every case.
      if ( IsOpen() && m_oWorkspace != null )
        m_oWorkspace.NotifyState( eNotifyCodes.ObjectClosing, m_oWorkspace, this );
      return CloseSourceName();
    }

    /// <summary>
    /// Cierra el objeto, liberando recursos
    /// </summary>
    /// <returns></returns>
    protected virtual bool CloseSourceName()
    {
      if ( m_oFeatures != null && m_oFeatures.Count > 0 )
        m_oFeatures.Clear();
      // The workspace is kept in a local so it can be notified after the field is cleared.
      c3dWorkspace oWspace = m_oWorkspace;
      m_oTreeNode          = null;
      // The extent is reset rather than set to null, because PrepareRenderer and the frustum tests
      // read it without a null check.
      m_oExtent.Dummy();
      m_oWorkspace = null;
      // InitAll makes the next render pass rebuild the extent, transform and Z offset after
      // reopening.
      m_eInitFlags = eObjectFlags.InitAll;
      if ( oWspace != null )
      {
        oWspace.NotifyState( eNotifyCodes.ObjectClosed, oWspace, this );
      }
      // Sugerir una recolección de basura
      GC.Collect();

      if ( OnClosed != null )
      {
        // OnClosed fires only for objects that had a source name. m_sSourceName is deliberately
        // left in place so handlers can read it.
        if ( m_sSourceName != null && m_sSourceName.Length > 0 )
        {
          OnClosed( this, EventArgs.Empty );
        }
      }
      return true;
    }

    public event System.EventHandler OnClosed;

    /// <summary>
    /// Check if need open the source name or not
    /// </summary>
    /// <param name="sSourceName">Source name to check</param>
    /// <param name="bReadOnly">Readonly mode to check</param>
    /// <returns>True if need to open, else false</returns>
    internal virtual bool NeedOpenSourceName( string sSourceName, bool bReadOnly )
    {
      // The source name is compared case-insensitively, as file paths are, but the read-only mode
      // must match exactly.
      return !IsOpen() || m_bReadOnly != bReadOnly || String.Compare( m_sSourceName, sSourceName, true ) != 0;
    }

		internal virtual bool IsKindOfSourceFile()
		{
			return false;
		}

		internal virtual bool IsKindOfShapeType()
		{
			return false;
		}

		internal virtual bool IsKindOfTerrainType()
		{
			return false;
		}

		internal virtual bool IsKindOfGisDocument()
		{
			return false;
		}

    public virtual TreeNode GetTreeNode( string sLabelNode )
    {
      TreeNode oNode = GetTreeNode();
      if ( sLabelNode != null && sLabelNode.Length > 0 )
      {
        // This renames the cached node itself, so the new label stays for later GetTreeNode calls.
        oNode.Text = sLabelNode;
      }
      return oNode;
    }

    protected virtual TreeNode GetTreeNode()
    {
      // The node is built once and cached. CloseSourceName clears it so the node is rebuilt with
      // the current name and state.
      if ( m_oTreeNode == null )
      {
        m_oTreeNode          = new TreeNode();
        m_oTreeNode.Tag      = this;
        m_oTreeNode.Text     = Name;
        m_oTreeNode.ImageIndex = m_oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex( "Object" );
        cMapLegendCtrl.UpdateObjectNode( m_oTreeNode, m_bEnabled );
      }
      return m_oTreeNode;
    }

    public virtual TreeNode GetLegendNode( TreeView oTreeView )
    {
      return GetTreeNode();
    }

    /// <summary>
    /// This holds what was loaded from a symbology (CXML) document: the matched document title, the
    /// layer built from it, and its flags.
    /// </summary>
    protected class _cCxmlTreeInfo
    {
			public string                SourceName;
			public string                DocumentName;
			public cMapLayer             Layer;
      public bool                  Embedded         = false;
      public bool                  Groupable        = false;
      public bool                  DynamicFeatures  = true;
			/// <summary>
			/// The table is static and shared by every instance. Each document parsed clears it, so
			/// only the options of the last one parsed survive until ApplyCxmlOptions uses and
			/// clears them.
			/// </summary>
			public static Hashtable      CxmlOptions	  = new Hashtable();

      private _cCxmlTreeInfo() {}

			public _cCxmlTreeInfo( string sCxmlFileName, cMapConfiguration.IObjectFactory oXmlObjectFactory, c3dFeatureFile oFeatureFile, c3dWorkspace oWorkspace )
      {
        this.Open(sCxmlFileName, oXmlObjectFactory, oFeatureFile, oWorkspace );
      }

			private bool Open( string sCxmlFileName, cMapConfiguration.IObjectFactory oXmlObjectFactory, c3dFeatureFile oFeatureFile, c3dWorkspace oWorkspace )
      {
        if ( File.Exists( sCxmlFileName ) )
        {
          SourceName   = sCxmlFileName;
          XmlDocument xDoc = new XmlDocument();
          // A null resolver stops the loader from fetching external DTDs or entities while the
          // file loads.
          xDoc.XmlResolver = null;
          xDoc.Load( sCxmlFileName );
          XPathNavigator oNav      = xDoc.CreateNavigator();
          // A document is matched by its title against this table name, case-insensitively, or
          // else by the title "GLOBAL".
          string         sTableName = oFeatureFile.m_oGisFile.Recordset.GetTableName();
          string         sBack;
          string         sDocumentName = null;
          XPathNodeIterator oIter  = oNav.Select( "./Documents/Document" );
          if ( oIter != null )
          {
            while ( oIter.MoveNext() )
            {
              XPathNavigator oDocument = oIter.Current;
              sDocumentName = oDocument.GetAttribute( "Title", String.Empty );
              sBack         = oDocument.GetAttribute( "Embedded", String.Empty );
              // Attributes that are missing keep the values from earlier document entries, since
              // the same fields are reused across loop passes.
              if ( sBack != null && sBack.Length > 0 )
              {
                Embedded = Convert.ToBoolean( sBack );
              }
              sBack = oDocument.GetAttribute( "GroupableFeatures", String.Empty );
              if ( sBack != null && sBack.Length > 0 )
              {
                // Grouping only applies to embedded documents.
                Groupable = Embedded && Convert.ToBoolean( sBack );
              }
              sBack = oDocument.GetAttribute( "DynamicFeatures",   String.Empty );
              if ( sBack != null && sBack.Length > 0 )
							{
								DynamicFeatures = Convert.ToBoolean( sBack );
							}

							CxmlOptions.Clear();
							sBack = oDocument.GetAttribute( 
								"BackColor", String.Empty );
							if ( sBack != null && sBack.Length > 0 )
							{
								CxmlOptions.Add( "BackColor",
									Convert.ToInt32( sBack ) );
							}

              DocumentName    = sDocumentName;
              Layer          = null;
              // If another object has already loaded the same file and title, its layer is reused.
              // A non-embedded match stops the search without reusing anything.
              foreach ( c3dObject oObject in oWorkspace.m_oObjects )
              {
                if ( oObject.m_oCxmlTreeInfo != null && 
                  String.Compare( oObject.m_oCxmlTreeInfo.SourceName, sCxmlFileName, true ) == 0 &&
                  String.Compare( oObject.m_oCxmlTreeInfo.DocumentName, sDocumentName, true ) == 0
                  )
                {
                  if ( oObject.m_oCxmlTreeInfo.Embedded == false )
                    break;
                  Layer = oObject.m_oCxmlTreeInfo.Layer;
                  break;
                }
              }
              // Si ya está cargado el documento, no cargarlo de nuevo
              // Ojo... considerando si se deben crear documentos embebidos o no!!
              if ( Layer != null )
                break;

              // Si es el documento por defecto o coincide con el nombre de la tabla de facts... cargar el documento
              if ( String.Compare( sDocumentName, "GLOBAL", true ) == 0 || String.Compare( sDocumentName, sTableName, true ) == 0 )
              {
                // Only the first document that matches (by GLOBAL or table name) is built, then
                // the loop stops.
                Layer = oXmlObjectFactory.CreateLayer();
                Layer.Serialize( oDocument.SelectSingleNode( "./MapLayer" ), oFeatureFile.m_oFeatures, oXmlObjectFactory );
                break;
              }
            }
          }
          oNav = null;
          // If no features stored into .CXS file, or .CXS is not available.. need save it
          if ( Layer != null && !oFeatureFile.m_bSerialized )
          {
            oFeatureFile.ForceSavingSymbology = false;
          }
          // True means only that the file existed. Layer may still be null when no document
          // matched.
          return true;
        }
        return false;
      }
    }

    protected _cCxmlTreeInfo     m_oCxmlTreeInfo;
    /// <summary>
    /// This class uses the CXML options as one-shot values: the background colour is applied to the
    /// camera and to the map window, then cleared.
    /// </summary>
    protected static ArrayList   ms_oCxmlBuffer = new ArrayList();

    internal static void ApplyCxmlOptions( c3dWorkspace oWorkspace, c3dCamera oCamera )
		{
			Hashtable oOptions = c3dObject._cCxmlTreeInfo.CxmlOptions;
			if ( oOptions != null && oOptions.Count > 0 )
			{
				cMapWndCtrl oParent = oWorkspace.MapWindowOwner;

				// Aplicar el color de fondo del documento, para que todas
				// las vistas 3d se adapten automáticamente
				if ( oOptions.ContainsKey( "BackColor" ) )
				{
					// The stored value is the Int32 parsed from the document's BackColor
					// attribute.
					oCamera.m_iBackColor = Convert.ToInt32( 
						oOptions[ "BackColor" ] );
					if ( oParent != null )
					{
						// Forzar el cambio de color en la zona de dibujo del mapa
						oParent.BackColor = 
							ClassHelper.RgbToArgb( oCamera.m_iBackColor );
					}
				}
				// Eliminar las opciones utilizadas
				oOptions.Clear();
			}
		}

    internal cMapLayer CxmlLayer
    {
      get
      {
        if ( m_oCxmlTreeInfo == null ) return null;
        return m_oCxmlTreeInfo.Layer;
      }
    }

    internal bool ContainsCxmlObject( cMapFeature oFeature )
    {
      if ( m_oCxmlTreeInfo == null || m_oCxmlTreeInfo.Layer == null )
        return false;
      // Callers must pass a non-null argument; these overloads dereference it without a check.
      return m_oCxmlTreeInfo.Layer.GetFeature( oFeature.Id ) != null;
    }

    internal bool ContainsCxmlObject( cMapObject oMapObject )
    {
      if ( m_oCxmlTreeInfo == null || m_oCxmlTreeInfo.Layer == null )
        return false;
      return m_oCxmlTreeInfo.Layer.GetObject( oMapObject.Id ) != null;
    }

    internal bool ContainsCxmlObject( cMapLayer oMapLayer )
    {
      if ( m_oCxmlTreeInfo == null || m_oCxmlTreeInfo.Layer == null )
        return false;
      return m_oCxmlTreeInfo.Layer.GetLayer( oMapLayer.Id ) != null;
    }

    internal bool ContainsCxmlTreeNode( TreeView oTreeView )
    {
      if ( oTreeView != null && m_oCxmlTreeInfo != null && m_oCxmlTreeInfo.Layer != null )
      {
        // Only the layer itself and its direct children are checked, not deeper levels.
        if ( null != cMapLegendCtrl.GetObjectNode( oTreeView, m_oCxmlTreeInfo.Layer ) )
          return true;
        if ( m_oCxmlTreeInfo.Layer.pChilds != null )
        {
          foreach ( cMapLayer oRecChilds in m_oCxmlTreeInfo.Layer.pChilds.Values )
          {
            if ( null != cMapLegendCtrl.GetObjectNode( oTreeView, oRecChilds ) )
              return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Embedded documents replace the object's own root node, so it is removed and the legend is
    /// built from the document's layers instead. The caller receives a null root through ref.
    /// </summary>
    internal TreeNode CreateLegendNode( TreeView oTreeView, ref TreeNode oRootNode, cMapFeature[] pFeatures, int index )
    {
      if ( m_oCxmlTreeInfo == null )
        return oRootNode;
      TreeNode oDstChild = oRootNode;
      if ( m_oCxmlTreeInfo.Embedded == true && oRootNode != null && oTreeView != null )
      {
        oTreeView.Nodes.Remove( oRootNode );
        oRootNode = null;
      }
      // The feature must exist in the layer, have a parent, and be accepted by SetFeature. Only
      // then does it take the document's description and get placed under its parent in the
      // legend.
      cMapFeature   oFeature = m_oCxmlTreeInfo.Layer.GetFeature( pFeatures[ index ].Id );
      if ( oFeature != null && oFeature.Parent != null && m_oCxmlTreeInfo.Layer.SetFeature( oFeature.Id, pFeatures[ index ] ) )
      {
        pFeatures[ index ].Description = oFeature.Description;

        TreeNode oSrcChild = this.CreateLegendNode( oTreeView, oRootNode, oFeature.Parent );
        if ( oSrcChild != null )
          oDstChild = oSrcChild;
      }
      return oDstChild;
    }

    internal TreeNode CreateLegendNode(TreeView oTreeView, TreeNode oRootNode, cMapFeature oFeature)
    {
		if (m_oCxmlTreeInfo == null)
			return oRootNode;

		TreeNode oDstChild = oRootNode;
		if (m_oCxmlTreeInfo.Embedded == true && oRootNode != null && oTreeView != null)
		{
			oTreeView.Nodes.Remove(oRootNode);
			oRootNode = null;
		}
		cMapFeature oFeature2 = m_oCxmlTreeInfo.Layer.GetFeature(oFeature.Id);
		if (oFeature2 != null && oFeature2.Parent != null)
		{
			oFeature.Description = oFeature2.Description;

			TreeNode oSrcChild = this.CreateLegendNode(oTreeView, oRootNode, oFeature2.Parent);
			if (oSrcChild != null)
				oDstChild = oSrcChild;
		}
		else if (oFeature2 == null)
		{
			// -9999 is the id of the group that collects features with no entry in the symbology
			// document. It is created once and reused.
			cMapObject oMapObject = m_oCxmlTreeInfo.Layer.GetObject(-9999);
			if ( oMapObject == null )
			{
				// GroupObject
				oMapObject = new cMapObject();
				oMapObject.Id = -9999;

				oMapObject.Description = ResourceHelper.GetString("Features.PromptOrphanTitle");
				cMapLayer oOwner = m_oCxmlTreeInfo.Layer;
				// If the root layer has exactly one child layer, the group goes into that child,
				// so it sits alongside the real objects.
				if (oOwner.pChilds != null && oOwner.pChilds.Count == 1)
				{
					foreach (cMapLayer other in oOwner.pChilds.Values)
					{
						oOwner = other;
						break;
					}
				}
				if (oOwner.NumObjects > 0)
				{
					ArrayList al = new ArrayList();
					al.AddRange(oOwner.pObjects);
					al.Add(oMapObject);
					// The arrays are rebuilt by copying, and NumObjects and NumFeatures are bumped
					// by hand. Each count must match its array length, because the counts decide
					// which branch is taken next time.
					oOwner.pObjects = (cMapObject[])al.ToArray(typeof(cMapObject));
				}
				else
					oOwner.pObjects = new cMapObject[] { oMapObject };
				oMapObject.Parent = oOwner;
				oOwner.NumObjects++;
			}
			// Incluir la nueva feature dentro del GroupObject...
			if (oMapObject.NumFeatures > 0)
			{
				ArrayList al = new ArrayList();
				al.AddRange(oMapObject.pFeatures);
				al.Add(oFeature);
				oMapObject.pFeatures = (cMapFeature[])al.ToArray(typeof(cMapFeature));
			}
			else
				oMapObject.pFeatures = new cMapFeature[] { oFeature };
			oFeature.Parent = oMapObject;
			oMapObject.NumFeatures++;

			// This recursion now finds the feature in the layer, under the orphan group, and takes
			// the branch with a parent. Without that, it would loop forever.
			oDstChild = this.CreateLegendNode(oTreeView, oRootNode, oFeature);
		}

		return oDstChild;
	}

    internal TreeNode CreateLegendNode( TreeView oTreeView, TreeNode oRootNode, cMapObject oFobject )
    {
      // A node that already exists is reused. Otherwise the node is created and its parent chain
      // is built first, from the top down.
      TreeNode oNodeRet = ( oRootNode != null ? cMapLegendCtrl.GetObjectNode( oRootNode, oFobject, true ) : cMapLegendCtrl.GetObjectNode( oTreeView, oFobject ) );
      if ( oNodeRet == null )
      {
        oNodeRet = cMapLegendCtrl.CreateTreeNode( oFobject, oFobject.Description, oFobject.GetEnabled(),
          cMapLegendCtrl.GetImageIndex( oFobject.GetEnabled() ? "MapObjectON" : "MapObjectOFF" ) );
        TreeNode oParentNode = oRootNode;
        if ( oFobject.Parent != null )
        {
          oParentNode = this.CreateLegendNode( oTreeView, oRootNode, oFobject.Parent );
        }
        // With no parent and a null root, oParentNode is null.
        oParentNode.Nodes.Add( oNodeRet );
      }
      return oNodeRet;
    }

    internal TreeNode CreateLegendNode( TreeView oTreeView, TreeNode oRootNode, cMapLayer oLayer )
    {
      TreeNode oNodeRet = ( oRootNode != null ? cMapLegendCtrl.GetObjectNode( oRootNode, oLayer, true ) : cMapLegendCtrl.GetObjectNode( oTreeView, oLayer ) );
      if ( oNodeRet == null )
      {
        oNodeRet = cMapLegendCtrl.CreateTreeNode( oLayer, oLayer.Description, oLayer.GetEnabled(),
          cMapLegendCtrl.GetImageIndex( oLayer.GetEnabled() ? "MapLayerON" : "MapLayerOFF" ) );
        // A layer directly under the document's root layer is attached to the given root, or to
        // the tree if there is none. The root layer itself never gets a node of its own.
        if ( oLayer.Parent != null && oLayer.Parent.Id != m_oCxmlTreeInfo.Layer.Id )
        {
          TreeNode oParentNode = this.CreateLegendNode( oTreeView, oRootNode, oLayer.Parent );
          if ( oParentNode != null )
          {
            oParentNode.Nodes.Add( oNodeRet );
          }
        }
        else
        {
          if ( oRootNode != null )
            oRootNode.Nodes.Add( oNodeRet );
          else
            oTreeView.Nodes.Add( oNodeRet );
        }
      }
      return oNodeRet;
    }

    public virtual IPropertyPage[] GetPropertyPages()
    {
			IPropertyPage[] pExtraPages = new IPropertyPage[] { new c3dObjectPage( this ) };

      // The base page comes first, followed by any pages supplied by handlers.
      return cPropertySheet.ConcatPropertyPages( pExtraPages, DoPreparingPropertyPages() );
    }

    public delegate IPropertyPage[] PreparingPropertyPagesEventHandler( c3dObject oObject );
    public event PreparingPropertyPagesEventHandler OnPreparingPropertyPages;
    protected IPropertyPage[] DoPreparingPropertyPages()
    {
      if ( OnPreparingPropertyPages == null )
        return null;
      return OnPreparingPropertyPages( this );
    }

    /// <summary>
    /// Pinta el símbolo de este objeto con el tamaño especificado
    /// </summary>
    /// <param name="g">Contexto gráfico</param>
    /// <param name="x">Coordenada x, relativa al punto superior de izquierda</param>
    /// <param name="y">Coordenada y, relativa al punto superior de izquierda</param>
    /// <param name="cx">Ancho en pixels del símbolo</param>
    /// <param name="cy">Alto en pixels del símbolo</param>
    /// <returns></returns>
    public eRenderSymbolResults RenderSymbol( System.Drawing.Graphics g, int x, int y, int cx, int cy )
    {
      // Cannot be rendered due to disabled state
      if ( !m_bEnabled )
        return eRenderSymbolResults.Disabled;

      return eRenderSymbolResults.Ok;
    }

    /// <summary>
    /// Get the enable state of this object
    /// </summary>
    /// <returns>True if are enabled, else false</returns>
    public bool GetEnabled()
    {
      return m_bEnabled;
    }

    /// <summary>
    /// Set the enable state of this object
    /// </summary>
    /// <param name="bEnable">True to enable, false to disable</param>
    public void SetEnabled( bool bEnable )
    {
      if ( m_bEnabled != bEnable )
      {
        m_bEnabled = bEnable;
        cMapLegendCtrl.UpdateObjectNode( m_oTreeNode, m_bEnabled );
        if ( m_oWorkspace != null ) // Prevent access from other threads
          m_oWorkspace.NotifyState( eNotifyCodes.ObjectOnOff, m_oWorkspace, this );
      }
    }

    internal virtual bool GetWireframe()
    {
      return false;
    }

    internal virtual void SetWireframe( bool bWireframe )
    {
    }

    /// <summary>
    /// Renderer where this object is showed
    /// </summary>
    internal IRenderer Renderer
    {
      get
      {
        if ( m_oWorkspace == null ) return null;
        return m_oWorkspace.m_oRenderer;
      }
    }

    /// <summary>
    /// Camera used for render this object
    /// </summary>
    internal c3dCamera Camera
    {
      get
      {
        if ( m_oWorkspace == null ) return null;
        return m_oWorkspace.m_oRenderer.m_oCamera;
      }
    }

    /// <summary>
    /// Check if this object are in the frustum respect an specified camera
    /// </summary>
    /// <param name="oCamera">Camera to check</param>
    /// <returns></returns>
    internal virtual bool IsObjectInFrustum( c3dCamera oCamera )
    {
      return !oCamera.m_bForced2D ? oCamera.m_oFrustum.Overlaps( m_oExtent ) : oCamera.m_oFrustum.Overlaps2D( m_oExtent, oCamera.m_oEyePos.z );
    }

    /// <summary>
    /// Verify if the object is in the frustum respect an specified camera
    /// </summary>
    /// <param name="oCamera">The camera to check</param>
    /// <returns>True if it's in frustum, else false</returns>
    internal virtual bool IsObjectInFrustum2D( c3dCamera oCamera )
    {
      return oCamera.m_oFrustum.Overlaps2D( m_oExtent, oCamera.m_oEyePos.z );
    }

    public virtual bool InitExtent()
    {
      m_eInitFlags &= ~eObjectFlags.InitExtent;
      return true;
    }

    protected virtual bool PrepareRenderer( IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll )
    {
      // Clear this first so an early return leaves the object undrawn for MyRender and
      // CheckNowDrawObject.
      m_bNeedDrawObject = false;

      // Check object in view
      if ( m_oWorkspace == null || !IsOpen() || ( !m_bEnabled && oRenderer.m_bSelecting == (int)eSelectionTypes.None ) )
        return false;

      // Lazy init runs in a fixed order: the extent, then the transform into workspace
      // coordinates, then the terrain Z range. Each step clears its own flag.
      if ( ( m_eInitFlags & eObjectFlags.InitExtent ) != 0 && !InitExtent() )
        return false;

      if ( ( m_eInitFlags & eObjectFlags.InitGorgExtent ) != 0 )
      {
        this.ExecuteTransform( m_oWorkspace, m_oExtent, true );
      }

      if ( ( m_eInitFlags & eObjectFlags.InitZoffExtent ) != 0 )
      {
        this.ExecuteProjectsZ( m_oExtent );
      }

      m_bNeedDrawObject = this.IsObjectInFrustum( oRenderer.m_oCamera );
      // When selecting features, only the selected object and GIS documents are drawn.
      if ( oRenderer.m_bSelecting == (int)eSelectionTypes.IdElement && oRenderer.m_pSelObject != this && !this.IsKindOfGisDocument() )
      {
        m_bNeedDrawObject = false;
      }

      // Pressing ESC aborts the whole pass: pSkipAll tells the caller to stop the remaining
      // objects.
      if ( m_bNeedDrawObject && ( Win32.GetAsyncKeyState( 27 /*ESC*/) != 0 ) )
      {
        pSkipAll = true;
        m_bNeedDrawObject = false;
      }

      return m_bNeedDrawObject;
    }

    internal bool MyPrepareRenderer( IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll )
    {
      return this.PrepareRenderer( oRenderer, oCamera, ixObject, ref pSkipAll );
    }

    internal void MyRender( IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll )
    {
      if ( !m_bNeedDrawObject || !this.CheckRenderingMode( oRenderer, oCamera ) )
        return;

      if ( Win32.GetAsyncKeyState( 27 /*ESC*/) != 0 )
      {
        pSkipAll = true;
        return;
      }

      // The object index becomes the pick name, so a selection hit maps back to ixObject.
      if ( oRenderer.m_bSelecting == (int)eSelectionTypes.IdObject )
        oRenderer.LoadName( ixObject );
      // Push and pop must stay paired and in mirrored order around Render, and early returns must
      // happen before the pushes.
      oRenderer.PushMatrix();
      this.PushDrawingState( oRenderer, oCamera, ixObject );

      this.Render( oRenderer, oCamera, oFullExtent, ixObject, ref pSkipAll );

      this.PopsDrawingState( oRenderer );
      oRenderer.PopsMatrix();
    }

    protected virtual void PushDrawingState( IRenderer oRenderer, c3dCamera oCamera, int ixObject )
    {
    }

    protected virtual void PopsDrawingState( IRenderer oRenderer )
    {
    }

    protected virtual void PurgeResources( IRenderer oRenderer, cExtent oFrExtent )
    {
    }

    internal void MyPurgeResources( IRenderer oRenderer, cExtent oFrExtent )
    {
      this.PurgeResources( oRenderer, oFrExtent );
    }

    internal virtual bool CheckNowDrawObject( c3dCamera oCamera, bool bDrawing3D )
    {
      if ( !m_bNeedDrawObject || oCamera == null  || m_oWorkspace == null || !IsOpen() )
        return false;

      // Only 2D with 2d camera mode forced
      if ( !bDrawing3D && oCamera.m_bForced2D )
        return true;

      if ( IsKindOfGisDocument() )
        return true;

      bool b3D = this.Is3D();

      // Otherwise 3D objects are drawn only in the 3D pass and 2D objects only in the 2D pass.
      return ( bDrawing3D && b3D == true ) || ( !bDrawing3D && !b3D );
    }

    protected virtual bool ExecuteTransform( c3dWorkspace oWorkspace, cExtent oExtent, bool bApplyTransform )
    {
      // Check workspace assigned
      if ( m_oWorkspace == null )
        m_oWorkspace = oWorkspace;

      // Check current resources needed valid
      if ( m_oWorkspace == null || oExtent == null )
        return false;

      // Check GORG already loaded
      if ( !m_oWorkspace.IsGorgLoaded() )
      {
        // The first object to initialise the workspace seeds it from its own extent. Later objects
        // try the workspace's default initialisation, and fall back to their own extent only when
        // it is not a dummy.
        if ( m_oWorkspace.m_oObjects.Count == 0 ) // No objects at all
          m_oWorkspace.InitializeGorg( oExtent );
        else
          m_oWorkspace.InitializeGorg();
        if ( !m_oWorkspace.IsGorgLoaded() )
        {
          if ( oExtent.IsDummy() )
            return false;
          m_oWorkspace.InitializeGorg( oExtent );
        }
      }
      // Apply specified transformation
      if ( bApplyTransform )
        m_oWorkspace.ApplyTransform( SRS, oExtent );
      else
        m_oWorkspace.ResetTransform( SRS, oExtent );

      // The flag is cleared only on success, so a failed attempt is retried on the next frame.
      m_eInitFlags &= ~eObjectFlags.InitGorgExtent;
      return true;
    }

    internal bool MyExecuteTransform( cExtent oExtent, bool bApplyTransform )
    {
      return this.ExecuteTransform( m_oWorkspace, oExtent, bApplyTransform );
    }

    // Apply spacial transform into da specified pooint
    internal IGorgObject MyApplyTransform( IGorgObject oObject )
    {
      // m_oWorkspace must not be null here.
      return m_oWorkspace.ApplyTransform( SRS, oObject );
    }

    internal IGorgObject MyResetTransform( IGorgObject oObject )
    {
      return m_oWorkspace.ResetTransform( SRS, oObject );
    }

    protected virtual bool ExecuteProjectsZ( cExtent oExtent )
    {
      // Check workspace assigned
      if ( m_oWorkspace == null )
        return false;

      // Only for 3D objects with Terrain loaded
      if ( ( m_eInitFlags & eObjectFlags.InitZoffExtent ) == 0 || !m_oWorkspace.HasTerrain3D() )
        return false;

      // Flat extents take the terrain's Z range so they overlap the 3D frustum. Either way the
      // flag is cleared, so this runs once.
      if ( !m_oExtent.Is3D() )
      {
        m_oExtent.zLow  = m_oWorkspace.m_oTerrainDEF.m_oExtent.zLow;
        m_oExtent.zHigh = m_oWorkspace.m_oTerrainDEF.m_oExtent.zHigh;
        m_eInitFlags &= ~eObjectFlags.InitZoffExtent;
				return true;
      }
      m_eInitFlags &= ~eObjectFlags.InitZoffExtent;
      // False means the extent was already 3D and was left unchanged.
      return false;
    }

    /// <summary>
    /// Use this function to show rendered features 2D over the terrain... 
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="zTrrHeight"></param>
    /// <returns></returns>
    internal virtual double FixTrrHeight( double x, double y, double zTrrHeight )
    {
      // The base class returns the terrain height unchanged. Subclasses may offset it.
      return zTrrHeight;
    }

    #region ---> INTERFACE <---

    public abstract bool IsOpen();

    protected abstract void Render( IRenderer oRenderer, c3dCamera oCamera, cExtent oFullExtent, int ixObject, ref bool pSkipAll );

    protected abstract bool CheckRenderingMode( IRenderer oRenderer, c3dCamera oCamera );

    public abstract bool Is3D();

    #endregion
  }
}
