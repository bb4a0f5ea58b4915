/*
 * Builds a planar topology from line elements. Load merges each line's two end points into shared
 * nodes keyed by GethashKey. CreateTopologyPolygon walks from node to node, choosing the next part
 * by angle, to close rings into polygons, then nests inner rings as holes through a spatial index
 * held in m_oGisFile. LoadCentroids assigns text points to those polygons and fills the error
 * lists, and CreateTopology then keeps only polygons with exactly one text. getLinesNoDuplicates
 * reuses the same node graph to merge 2-point segments into paths with repeated segments removed,
 * and AjustNode snaps line ends that lie within a tolerance. Walk state lives in static fields
 * shared by all instances, and each Load first releases everything earlier calls built.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using LORVETEC.Utils;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine
{
  /// <summary>
  /// Owns every node, part, polygon and path it creates. Dispose releases them and closes the
  /// spatial index but leaves the collections allocated, so a later CreateTopology can run on the
  /// same object.
  /// </summary>
  [Serializable]
  public class cTopology : IDisposable
  {
    #region Classes
    /// <summary>
    /// A graph node: one end-point location shared by every part whose start or end falls on the
    /// same key. A closed line appears twice in m_lParts, once for each of its ends.
    /// </summary>
    private class cTopoNode : IDisposable
    {
      #region Atributos

      /// <summary>
      /// Sequential id assigned in Load after all lines are read, in dictionary enumeration order;
      /// it is 0 until then.
      /// </summary>
      public uint m_nId;
      ~cTopoNode()
      {
        Dispose();
      }
      /// <summary>
      /// Coordinates of the first end point that created this node; any later end with the same key
      /// must match it within CmpDp2dTol, or InsNodes throws.
      /// </summary>
      public tPoint3D m_oIdPoint = tPoint3D.Empty;
      public List<cTopoPart> m_lParts = new List<cTopoPart>();
      #endregion
      #region Constructores

      public cTopoNode()
      {
      }

      /// <summary>
      /// Copies the id and the point and makes a new part list holding the same part objects, so
      /// adding or removing parts on the copy leaves the template's list unchanged.
      /// </summary>
      public cTopoNode( cTopoNode TemplateNode )
      {
        this.m_nId = TemplateNode.m_nId;
        this.m_oIdPoint = TemplateNode.m_oIdPoint;
        this.m_lParts = new List<cTopoPart>( TemplateNode.m_lParts );
      }
      #endregion
      #region Propiedades y/o métodos publicos
      /// <summary>
      /// Groups this node's parts by the node at their other end; a group of two or more means
      /// several parts join the same pair of nodes. Example: parts P1 and P2 running from here to
      /// N5 and P3 running to N7 give {N5: [P1, P2], N7: [P3]}. A closed part has this node at both
      /// ends, so it is grouped under this node itself.
      /// </summary>
      public Dictionary<cTopoNode, ArrayList> getPartsGroupByNodeNext()
      {
        Dictionary<cTopoNode, ArrayList> oPartsGroup = new Dictionary<cTopoNode, ArrayList>();

        cTopoPart oPart;
        cTopoNode oNodeNext;
        for( int i = 0; i < m_lParts.Count; i++ )
        {
          oPart = m_lParts[i];
          oNodeNext = oPart.m_pTopoNodes[0] == this ? oPart.m_pTopoNodes[1] : oPart.m_pTopoNodes[0];
          if( !oPartsGroup.ContainsKey( oNodeNext ) )
          {
            ArrayList oArrayList = new ArrayList();
            oArrayList.Add( oPart );
            oPartsGroup.Add( oNodeNext, oArrayList );
          }
          else
          {
            oPartsGroup[oNodeNext].Add( oPart );
          }
        }
        return oPartsGroup;
      }

      /// <summary>
      /// Clears and nulls the part list, so the node is unusable afterwards; a second call does
      /// nothing because of the null check.
      /// </summary>
      public void Dispose()
      {
        if( m_lParts != null )
        {
          m_lParts.Clear();
          m_lParts = null;
        }
      }
      #endregion
    }



    /// <summary>
    /// An edge of the graph: one input line with its start node in slot 0 and its end node in slot
    /// 1. m_pTopoPolygons[0] is the polygon that walks it from start to end and [1] the one that
    /// walks it from end to start, so each part borders at most two polygons.
    /// </summary>
    private class cTopoPart : IDisposable
    {
      #region Atributos
      public uint m_nId;
      public cTopoNode[] m_pTopoNodes = new cTopoNode[2];
      public cTopoPolygon[] m_pTopoPolygons = new cTopoPolygon[2];
      /// <summary>
      /// Direction points for the angle test: [0] is the vertex after the start and [1] the vertex
      /// before the end, as filled by GetCoordinatesNextNodes and stored by InsNodes.
      /// </summary>
      public tPoint3D[] m_pPointsToCalculateAngle = new tPoint3D[2];
      /// <summary>
      /// InsNodes assigns the caller's own element here, so coordinate edits made through it in
      /// AjustNodeElement change the input line.
      /// </summary>
      public cElement m_oElement = new cElement(); // Guarda el elemento del tramo.
      /// <summary>
      /// Set when the part must no longer be walked: a dangling chain, a duplicate, a part met
      /// twice among unclosed polygons, or one that made a walk loop. GetBestPart and the builders
      /// skip it.
      /// </summary>
      public bool m_bIsOpen = false;
      /// <summary>
      /// Path the part was placed on by MakeOnePath; when it is set, CreateTopologyLine will not
      /// start another path from this part.
      /// </summary>
      public cTopoPath m_oPath = null;
      #endregion

      #region Destructor
      public void Dispose()
      {
        m_pTopoPolygons = null;
        m_pPointsToCalculateAngle = null;
        m_pTopoNodes = null;
      }
      #endregion
    }


    /// <summary>
    /// An ordered run of parts merged into one output line. m_lReverseParts[i] is true when part i
    /// is walked from end to start, and m_bIsRing marks a walk that came back to its first node.
    /// </summary>
    private class cTopoPath : IDisposable
    {
      #region Atributos
      public uint m_nId;
      public List<cTopoPart> m_lParts = new List<cTopoPart>();
      public List<bool> m_lReverseParts = new List<bool>();
      public cElement m_oElementPath;
      public bool m_bIsRing = false;
      #endregion
      #region Destructor
      public void Dispose()
      {
        if( m_lParts != null )
        {
          m_lParts.Clear();
          m_lParts = null;
        }
        if( m_lReverseParts != null )
        {
          m_lReverseParts.Clear();
          m_lReverseParts = null;
        }
      }
      #endregion
    }


    /// <summary>
    /// A ring of parts in walk order with a direction flag per part. m_oPolygon holds the built
    /// geometry and m_oCentroids the text points found inside it; m_lHoles and m_bIsHole record the
    /// nesting found by DetectHoles.
    /// </summary>
    private class cTopoPolygon : IDisposable
    {
      #region Atributos
      public uint m_nId;
      public List<cTopoPart> m_lParts = new List<cTopoPart>();
      public List<bool> m_lReverseParts = new List<bool>();

      public cElement m_oPolygon;

      /// <summary>
      /// Stays 0 until DetectConvexHull fills it from the geometry. That 0 is also what tells
      /// DetectConvexHull the polygon still has to be measured.
      /// </summary>
      public double m_fArea;
      public bool m_bIsClosed;
      /// <summary>
      /// Set by DetectConvexHull to the negation of IsCCW on the ring. Polygons flagged this way
      /// are left out of the main result and of centroid matching, and only they are taken as hole
      /// candidates in DetectHoles.
      /// </summary>
      public bool m_bIsConvexHull;
      public bool m_bIsHole = false;
      public cElements m_oCentroids = new cElements();
      public List<cTopoPolygon> m_lHoles = new List<cTopoPolygon>();
      #endregion

      #region Constructores

      public cTopoPolygon()
      {
      }


      ~cTopoPolygon()
      {
        Dispose();
      }
      #endregion

      #region Métodos públicos

      /// <summary>
      /// Returns a new element built from the ring with Clone modes and fixes ring orientation on
      /// that new element, not on m_oPolygon. Returns null when no geometry has been built yet.
      /// </summary>
      public cElement TocElement()
      {
        cElement oElement = null;

        if( m_oPolygon != null )
        {
          oElement = new cElement( m_oPolygon, eAssignDataModes.Clone, eAssignDataModes.Clone );
          oElement.Geometry.FixCounterClockwiseRings();
        }
        return oElement;
      }
      #endregion

      #region Destructor
      /// <summary>
      /// Releases the ring geometry the polygon owns; the parts in m_lParts are only dropped from
      /// this list, not disposed, since m_lTotalParts holds them.
      /// </summary>
      public void Dispose()
      {
        if( m_lParts != null )
        {
          m_lParts.Clear();
          m_lParts = null;
        }
        if( m_lReverseParts != null )
        {
          m_lReverseParts.Clear();
          m_lReverseParts = null;
        }
        if( m_oPolygon != null )
        {
          m_oPolygon.Dispose();
          m_oPolygon = null;
        }
        if( m_oCentroids != null )
        {
          m_oCentroids.Clear();
          m_oCentroids = null;
        }
      }
      #endregion
    }
    #region Funciones de Comparacion

    /// <summary>
    /// Orders polygons by m_fArea from largest to smallest; equal areas and arguments that are not
    /// polygons compare as 0. Example: areas 50 and 20 give -1, so 50 sorts first.
    /// </summary>
    private class cAreaComparerMajorToMinorTopoPolygon : IComparer
    {
      #region Implementación de la interfaz IComparer
      int IComparer.Compare( Object x, Object y )
      {
        cTopoPolygon oExtentX = x as cTopoPolygon;
        cTopoPolygon oExtentY = y as cTopoPolygon;

        if( oExtentX == null || oExtentY == null )
          return 0;

        if( oExtentX.m_fArea == oExtentY.m_fArea )
          return 0;

        return oExtentX.m_fArea < oExtentY.m_fArea ? 1 : -1;
      }
      #endregion
    }

    /// <summary>
    /// Orders parts by the position of their element's idFeature in the priority array, earliest
    /// first; features missing from the array go last. Example: array {30, 10} ranks feature 30 as
    /// 0, 10 as 1 and 99 as int.MaxValue, giving the order 30, 10, 99. ArrayList.Sort is not
    /// stable, so parts of equal rank may come out in any order.
    /// </summary>
    private class cSortLinePriority : IComparer
    {
      private int[] m_oPriortyFeature;

      public cSortLinePriority( int[] oPriortyFeature )
      {
        m_oPriortyFeature = oPriortyFeature;
      }

      #region Implementación de la interfaz IComparer
      int IComparer.Compare( Object x, Object y )
      {
        cTopoPart oPartX = x as cTopoPart;
        cTopoPart oPartY = y as cTopoPart;

        if( oPartX == null || oPartY == null )
          return 0;

        int nPriorityX = Array.IndexOf( m_oPriortyFeature, oPartX.m_oElement.idFeature );
        int nPriorityY = Array.IndexOf( m_oPriortyFeature, oPartY.m_oElement.idFeature );

        if( nPriorityX < 0 )
          nPriorityX = int.MaxValue;
        if( nPriorityY < 0 )
          nPriorityY = int.MaxValue;

        if( nPriorityX == nPriorityY )
          return 0;

        return nPriorityX < nPriorityY ? -1 : 1;
      }
      #endregion
    }
    #endregion
    #endregion



    /// <summary>
    /// Area threshold used in DetectConvexHull: a closed polygon whose absolute area is below it is
    /// reopened and never reaches the results.
    /// </summary>
    private const double CNS_PRECISSION = 0.000999999;

    #region Declaracion de eventos

    /// <summary>
    /// Filter for CreateTopology(cElements, IgnoreElementHandler): returning true drops the element
    /// before the topology is built.
    /// </summary>
    public delegate bool IgnoreElementHandler( cElement oElement );
    //
    public event ResolveIdFeatureHandler ResolveIdFeature;
    //
    public delegate void ResolveIdFeatureHandler( object oSender, cElement oElement, ref int nFeatureId );

    /// <summary>
    /// Obtiene el idFeature de un elemento, permitiendo que los suscriptores lo resuelvan
    /// </summary>
    /// <param name="oElement">Elemento</param>
    /// <returns>El idFeature resuelto</returns>
    protected virtual int OnResolveIdFeature( cElement oElement )
    {
      // Starts from the element's own idFeature, so without subscribers the value is returned
      // unchanged.
      int nFeatureId = oElement.idFeature;
      // Copying the event to a local avoids calling null if the last subscriber detaches between
      // the check and the call. With several subscribers, each one sees through the ref argument
      // the value left by the previous one.
      ResolveIdFeatureHandler pfHandler = ResolveIdFeature;
      if( pfHandler != null )
        pfHandler( this, oElement, ref nFeatureId );
      return nFeatureId;
    }
    #endregion
    #region Métodos públicos

    /// <summary>
    /// These return the live collections filled by LoadCentroids, not copies, and UnloadInfo
    /// empties them, so their contents last only until the next Load or Dispose.
    /// </summary>
    public cElements ErrorTextNoPolygon { get { return m_oTextsWithoutPolygon; } }
    public cElements ErrorTextDuplicate { get { return m_oDuplicatedTexts; } }
    public cElements ErrorPolygonNoCentroid { get { return m_oPolygonsWithoutCentroid; } }
    public cElements AuxiliaryPolygons { get { return m_oAuxiliaryPolygons; } }

    /// <summary>
    /// Residues come from EliminateOpenNodes and loop cuts in MakeOnePolygon, duplicates from
    /// EliminateElementsDuplicates; both lists hold the caller's own line elements.
    /// </summary>
    public cElements ErrorElementsLineResidue { get { return m_oTotalElementsLineResidue; } }
    public cElements ErrorElementsLineDuplicate { get { return m_oTotalElementsDuplicate; } }

    /// <summary>
    /// Constructor de la Clase
    /// </summary>
    public cTopology()
    {
      InitInfo();
    }
    /// <summary>
    /// Finaliza la clase
    /// </summary>
    public void Dispose()
    {
      // Uses the same release that every Load runs first; the containers are cleared rather than
      // nulled, and the spatial index is rebuilt by the next CreateTopologyPolygon.
      UnloadInfo();
    }
    /// <summary>
    /// Libera los datos de la clase
    /// </summary>
    private void UnloadInfo()
    {
      // Disposes every polygon, path, node and part and then empties the containers. Disposed
      // parts lose their node and polygon arrays, so nothing from an earlier build can be walked
      // again.
      if( m_lTotalPolygons != null )
      {
        foreach( cTopoPolygon oTopoPolygon in m_lTotalPolygons )
        {
          oTopoPolygon.Dispose();
        }
        m_lTotalPolygons.Clear();
      }
      if( m_lTotalPaths != null )
      {
        foreach( cTopoPath oTopoPath in m_lTotalPaths )
        {
          oTopoPath.Dispose();
        }
        m_lTotalPaths.Clear();
      }
      if( m_mTotalNodes != null )
      {
        foreach( cTopoNode oTopoNode in m_mTotalNodes.Values )
        {
          oTopoNode.Dispose();
        }
        m_mTotalNodes.Clear();
      }
      if( m_lTotalParts != null )
      {
        for( int i = 0; i < m_lTotalParts.Count; i++ )
        {
          cTopoPart oTopoPart = m_lTotalParts[i];
          if( oTopoPart != null )
          {
            oTopoPart.Dispose();
            oTopoPart = null;
          }
        }
        m_lTotalParts.Clear();
      }

      if( m_oTotalElementsLineResidue != null )
        m_oTotalElementsLineResidue.Clear();
      if( m_oTotalElementsDuplicate != null )
        m_oTotalElementsDuplicate.Clear();
      if( m_oGisFile != null )
      {
        m_oGisFile.Close();
        m_oGisFile = null;
      }

      // These walk fields are static, so clearing them here also clears them for every other
      // cTopology instance.
      m_sobjNodeOrigin = null;
      m_sobjNodePrevious = null;

      m_oDuplicatedTexts.Clear();
      m_oTextsWithoutPolygon.Clear();
      m_oPolygonsWithoutCentroid.Clear();
      m_oAuxiliaryPolygons.Clear();

    }
    /// <summary>
    /// Incializa los datos de la clase
    /// </summary>
    private void InitInfo()
    {
      // Fields are already allocated by their initializers, so this only empties them and resets
      // the polygon and path counters, making ids restart at 1 for each Load. It also clears the
      // centroid map, which UnloadInfo leaves alone.
      m_mTotalNodes.Clear();
      m_mCentroidElement.Clear();
      m_lTotalParts.Clear();
      m_lTotalPolygons.Clear();
      m_lTotalPaths.Clear();
      m_oTotalElementsLineResidue.Clear();
      m_oTotalElementsDuplicate.Clear();

      m_nTotalPolygonCount = 0;
      m_nTotalPathCount = 0;

    }
    /// <summary>
    /// Arma la clase a partir de una clase Centroids y una clase Lines
    /// </summary>
    /// <param name="oCentroids">Elementos tipo punto</param>
    /// <param name="oLines">Elementos tipo linea</param>
    /// <returns>Resultado de las estructuras calculadas</returns>
    public cElements CreateTopology( cElements oCentroids, cElements oLines )
    {
      // Forwards with no auxiliary centroids.
      return CreateTopology( oCentroids, oLines, null );
    }

    /// <summary>
    /// Carga los centroides
    /// </summary>
    /// <param name="oCentroids">Elementos tipo punto</param>
    /// <returns>Lo puntos que cayeron dentro de los poligonos</returns>
    private bool LoadCentroids( cElements oCentroids, cElements oAuxiliaryCentroids )
    {
      // Depends on m_oGisFile from CreateTopologyPolygon, which indexes closed polygons with their
      // cTopoPolygon as user data. Returns false for null input, before any polygon is checked.
      // Otherwise returns true only if no text fell outside every polygon, no polygon received a
      // second text, and no eligible polygon was left without one.
      if( oCentroids == null )
        return false;

      int i, count;
      cElement oCurrentElement = null;
      bool bIsPointin;
      bool bAllRight = true;

      for( count = oCentroids.Count, i = 0; i < count; i++ )
      {
        oCurrentElement = oCentroids[i];
        // Only live Point elements flagged as Text and having coordinates are considered; other
        // points are skipped without being reported.
        if( oCurrentElement != null && !oCurrentElement.HasFlagState( eGeometryStates.Deleted ) && oCurrentElement.Type == eGeometryTypes.Point &&
            oCurrentElement.HasFlagState( eGeometryStates.Text ) && oCurrentElement.Geometry.pPoints != null )
        {
          bIsPointin = false;
          // Contains search against the polygon index; each candidate is then confirmed with
          // IsPointIn, where codes 1 and 2 count as inside.
          cElements oListInElement = m_oGisFile.Search( oCurrentElement.Geometry.pPoints[0], eSearchingModes.Contains, "" );

          foreach( cElement oElement in oListInElement )
          {
            cTopoPolygon oPolygon = (cTopoPolygon)oElement.GetUserData( typeof( cTopoPolygon ) );

            // Polygons flagged m_bIsConvexHull never receive centroids.
            if( !oPolygon.m_bIsConvexHull )
            {
              int res = oElement.IsPointIn( oCurrentElement.Geometry.pPoints[0] );

              if( res == 1 || res == 2 )
              {
                cElement objcentroidElement = new cElement( oCurrentElement, eAssignDataModes.Clone, eAssignDataModes.Clone );
                objcentroidElement.AddUserData( oCurrentElement );
                objcentroidElement.AddUserData( oPolygon );
                bIsPointin = true;
                // The first text in a polygon becomes its centroid and is mapped from the polygon
                // element. A later text is still appended, raising the count to 2 or more, and a
                // copy goes to the duplicate list. In both cases the search stops at the first
                // polygon that takes the point.
                if( oPolygon.m_oCentroids.Count == 0 )
                {
                  oPolygon.m_oCentroids.Add( objcentroidElement );

                  m_mCentroidElement.Add( oElement, objcentroidElement );

                  break;
                }

                bAllRight = false;

                oPolygon.m_oCentroids.Add( objcentroidElement );

                cElement duplicateCentroid = new cElement( oCurrentElement, eAssignDataModes.Clone, eAssignDataModes.Clone );

                // Each error list gets its own fixed idFeature value on its copies.
                duplicateCentroid.idFeature = 0xf0dc;

                m_oDuplicatedTexts.Add( duplicateCentroid );

                break;

              }
            }

          }

          // A text that no eligible polygon took is copied to the texts-without-polygon list and
          // makes the result false.
          if( !bIsPointin )
          {
            cElement oInvalidPointElement = new cElement( oCurrentElement, eAssignDataModes.Clone, eAssignDataModes.Clone );
            oInvalidPointElement.idFeature = 0xf0da;
            m_oTextsWithoutPolygon.Add( oInvalidPointElement );
            bAllRight = false;
          }

          oListInElement.Clear();
          oListInElement = null;
        }

      }

      cGisFile oGisAuxiliaryCentroids = null;

      // The auxiliary points get their own temporary index, built only when there are any.
      if( oAuxiliaryCentroids != null && oAuxiliaryCentroids.Count > 0 )
      {
        oGisAuxiliaryCentroids = new cGisFile( oAuxiliaryCentroids, true, null, false );
      }

      foreach( cTopoPolygon objPolygon in m_lTotalPolygons )
      {
        // A closed, non-convex-hull polygon still without a text is handled in one of two ways. If
        // an auxiliary point overlaps it, a copy goes to AuxiliaryPolygons and it does not count
        // as an error. Otherwise it is reported in ErrorPolygonNoCentroid with its cTopoPolygon
        // attached, which getCentroidFromErrorPolygonNoCentroid reads back.
        if( objPolygon.m_bIsClosed && !objPolygon.m_bIsConvexHull && objPolygon.m_oCentroids.Count == 0 )
        {
          bool bAddPolyWithoutCentroid = true;

          if( oGisAuxiliaryCentroids != null )
          {
            cElements oElements_aux = oGisAuxiliaryCentroids.Search( objPolygon.m_oPolygon, eSearchingModes.Overlaps, "" );

            if( oElements_aux != null && oElements_aux.Count > 0 )
            {
              bAddPolyWithoutCentroid = false;
              cElement oErrorElement = new cElement( objPolygon.m_oPolygon, eAssignDataModes.Clone, eAssignDataModes.Clone );
              m_oAuxiliaryPolygons.Add( oErrorElement );
            }
          }
          if( bAddPolyWithoutCentroid )
          {
            cElement oErrorElement = new cElement( objPolygon.m_oPolygon, eAssignDataModes.Clone, eAssignDataModes.Clone );
            oErrorElement.idFeature = 0xf0d9;
            oErrorElement.AddUserData( objPolygon );
            m_oPolygonsWithoutCentroid.Add( oErrorElement );
            bAllRight = false;
          }
        }
      }

      return bAllRight;
    }


    /// <summary>
    /// Transforma los elementos lines a la clase topológica interna
    /// </summary>
    /// <param name="oLines">Elementos lineales</param>
    private void Load( cElements oLines )
    {
      // Rebuilds the node graph from scratch: every earlier part, polygon, path, error list and
      // the spatial index are released before the first line is read.
      int i, count;
      cElement oCurrentElement = null;
      cTopoPart oCurrentTopoPart = null;

      this.m_oNewElementsState = eGeometryStates.None;
      tPoint3D[] pNodes = new tPoint3D[2];
      tPoint3D[] pNextNodes = new tPoint3D[2];

      this.UnloadInfo();
      this.InitInfo();
      // Must be set before the first InsNodes call, because GethashKey measures every point from
      // this extent's low corner.
      m_oTotalExtent = oLines.GetExtent();

      for( count = oLines.Count, i = 0; i < count; i++ )
      {
        oCurrentElement = oLines[i];
        // Deleted elements, elements that are not of Line type and single-point lines are skipped
        // silently; multi-part lines throw instead.
        if( oCurrentElement != null && !oCurrentElement.HasFlagState( eGeometryStates.Deleted ) && oCurrentElement.Type == eGeometryTypes.Line &&
            oCurrentElement.Geometry.NumPoints != 1 )
        {
          //Ignorar los tramos cuyos principio y fin sean el mismo punto
          if( oCurrentElement.Geometry.NumPoints == 2 &&
             tPoint3D.CmpDp2dTol( oCurrentElement.Geometry.pPoints[0], oCurrentElement.Geometry.pPoints[1] ) )
            continue;

          if( oCurrentElement.Geometry.GetSafeNumParts() > 1 )
            throw new Exception( "No se puede crear topología de elementos lineales ' Multi Parte '" );

          // Once a transformed line has been read, the state keeps the Transformed flag, so any
          // later non-transformed line throws. The flag is then copied to every polygon built in
          // CreateElementsGraphicPoly.
          if( oCurrentElement.HasFlagState( eGeometryStates.Transformed ) )
            m_oNewElementsState |= eGeometryStates.Transformed;

          if( oCurrentElement.HasFlagState( eGeometryStates.Transformed ) != m_oNewElementsState.HasFlag( eGeometryStates.Transformed ) )
            throw new Exception( "Hay mezcla de elementos transformados y no transformados" );

          // The ends come from part 0, and their z is zeroed, so node points carry z = 0.
          cPart oCurrentPart = new cPart( oCurrentElement, 0 );
          GetNodes( oCurrentPart, ref pNodes[0], ref pNodes[1] );
          pNodes[0].z = pNodes[1].z = 0;
          // The neighbouring vertices give the direction in which the line leaves each end;
          // CalculateAngle uses them later.
          GetCoordinatesNextNodes( oCurrentPart, ref pNextNodes[0], ref pNextNodes[1] );
          oCurrentTopoPart = new cTopoPart();

          this.InsNodes( oCurrentTopoPart, oCurrentElement, pNodes, pNextNodes );
          m_lTotalParts.Add( oCurrentTopoPart );

          // A line whose end points compare equal is already a ring. It gets two closed polygons,
          // one for each direction, and a ring path, without going through MakeOnePolygon.
          if( pNodes[0] == pNodes[1] )
          {
            //Ambos poligonos
            for( int j = 0; j <= 1; j++ )
            {
              m_nTotalPolygonCount++;
              cTopoPolygon oCurrentTopoPolygon = new cTopoPolygon();
              oCurrentTopoPolygon.m_nId = m_nTotalPolygonCount;
              oCurrentTopoPolygon.m_bIsClosed = true;
              oCurrentTopoPolygon.m_lParts.Add( oCurrentTopoPart );
              oCurrentTopoPolygon.m_lReverseParts.Add( j == 0 ? false : true );
              oCurrentTopoPart.m_pTopoPolygons[j] = oCurrentTopoPolygon;
              m_lTotalPolygons.Add( oCurrentTopoPolygon );
            }
            m_nTotalPathCount++;
            cTopoPath oCurrentTopoPath = new cTopoPath();
            oCurrentTopoPath.m_nId = m_nTotalPathCount;
            oCurrentTopoPath.m_lParts.Add( oCurrentTopoPart );
            oCurrentTopoPath.m_lReverseParts.Add( false );
            oCurrentTopoPath.m_bIsRing = true;
            m_lTotalPaths.Add( oCurrentTopoPath );
          }
        }
      }
      // Ids are numbered only after every part exists; m_oMapPartsUsed and CheckOpenPolygons key
      // parts by m_nId, so the ids must be unique.
      uint nId = 1;
      foreach( cTopoNode oCurrentNode in m_mTotalNodes.Values )
        oCurrentNode.m_nId = nId++;
      nId = 1;
      foreach( cTopoPart oCurrentTopoPart1 in m_lTotalParts )
        oCurrentTopoPart1.m_nId = nId++;

      // Dangling chains are pruned first, so the duplicate check only sees parts still attached to
      // the graph.
      if( RemoveOpenNodes )
        this.EliminateOpenNodes();
      if( RemoveDuplicates )
        this.EliminateElementsDuplicates();
    }




    /// <summary>
    /// Crear la estructura topológica de los poligonos
    /// </summary>
    /// <returns>Resultado de la estructuras calculada</returns>
    private cElements CreateTopologyPolygon()
    {
      // Tries to start a polygon on each side of every usable part that still lacks one.
      // MakeOnePolygon returns 1 for a closed ring, 0 for a walk that broke or met a side already
      // taken, and 2 when it met a part twice and cut that part out. Unclosed polygons stay in the
      // list but drop out of the results through m_bIsClosed.
      int i, j, k, nValue;
      cTopoPolygon oCurrentTopoPolygon = null;

      //con i pasadas con 2 sentidos ( 0 y 1)
      for( i = 0; i < 2; i++ )
      {
        // MakeOnePolygon only unlinks parts from nodes and never changes m_lTotalParts, so this
        // enumeration stays valid.
        foreach( cTopoPart oCurrentTopoPart in m_lTotalParts )
        {
          bool bRestart = true;
          while( bRestart )
          {
            bRestart = false;
            for( k = 0; k <= 1; k++ )
            {
              // The condition is checked again for k = 1, so a part whose two sides were both
              // taken while walking k = 0 starts nothing more.
              if( !oCurrentTopoPart.m_bIsOpen && ( oCurrentTopoPart.m_pTopoPolygons[0] == null || oCurrentTopoPart.m_pTopoPolygons[1] == null ) )
              {
                m_nTotalPolygonCount++;
                oCurrentTopoPolygon = new cTopoPolygon();
                oCurrentTopoPolygon.m_nId = m_nTotalPolygonCount;
                nValue = this.MakeOnePolygon( oCurrentTopoPart, k, oCurrentTopoPolygon );
                // A return of 2 changed the graph, so both directions of the same part are retried
                // from k = 0; the abandoned polygon never enters m_lTotalPolygons, though its id
                // has been used up.
                if( nValue == 2 )
                {
                  oCurrentTopoPolygon.m_bIsClosed = false;
                  oCurrentTopoPolygon = null;
                  bRestart = true;
                  break;
                }
                oCurrentTopoPolygon.m_bIsClosed = nValue == 1 ? true : false;
                m_lTotalPolygons.Add( oCurrentTopoPolygon );
              }
            }
          }
        }
        // After the first pass, parts met twice among unclosed polygons are marked open and all
        // unclosed polygons are unlinked. A second pass runs on the reduced graph only if that
        // check found something.
        if( i == 0 )
        {
          if( !this.CheckOpenPolygons() )
            break;
        }
      }
      // Direction 2 only clears the static used-part map.
      MakeOnePolygon( null, 2, null );
      // Geometry has to exist before DetectConvexHull can measure area and orientation.
      CreateElementsGraphicPoly();
      //------- Por prevención de problemas de tiempo de ejecución con los isleos lo primero es saber cuales de ellos son convexhull
      DetectConvexHull();


      //Una vez que tenemos la lista total de poligonos con sus caracterisitcas, hay que hacer un chequeo para saber
      //si hay algún poligono que todavia por culpa de algún error en la digitalización no haya cerrado correctamente, o si
      //algún isla no ha cerrado o si alguno todavia no ha tienen geometría
      cElement objCurrentElement;

      cElements oResultElements = new cElements();

      cElements oResultConvexHull = new cElements();

      // Every closed polygon is indexed with its cTopoPolygon as user data; only the ones not
      // flagged m_bIsConvexHull are returned.
      foreach( cTopoPolygon objCurrentPolygon in m_lTotalPolygons )
      {
        if( objCurrentPolygon.m_bIsClosed )
        {
          objCurrentElement = objCurrentPolygon.TocElement();
          objCurrentElement.AddUserData( objCurrentPolygon );

          oResultElements.Add( objCurrentElement );

          if( !objCurrentPolygon.m_bIsConvexHull )
            oResultConvexHull.Add( objCurrentElement );
        }
      }

      //ordenar de  mayor sup a menor
      oResultElements.SortByArea( true );

      // DetectHoles and LoadCentroids both search m_oGisFile, so it has to be built before either
      // of them runs.
      m_oGisFile = new cGisFile( oResultElements, true, null, true );

      DetectHoles();

      oResultConvexHull.SortByArea( true );

      return oResultConvexHull;
    }


    /// <summary>
    /// Retorna los poligonos convexos del modelo topologico
    /// </summary>
    /// <returns></returns>
    public cElements getConvexHull()
    {
      // Returns TocElement copies of the closed polygons flagged m_bIsConvexHull, or null when
      // nothing has been built.
      if( m_lTotalPolygons == null || m_lTotalPolygons.Count == 0 )
        return null;

      cElements oResultConvexHull = new cElements();

      foreach( cTopoPolygon objCurrentPolygon in m_lTotalPolygons )
      {
        if( objCurrentPolygon.m_bIsClosed && objCurrentPolygon.m_bIsConvexHull )
        {
          oResultConvexHull.Add( objCurrentPolygon.TocElement() );
        }
      }

      oResultConvexHull.SortByArea( true );

      return oResultConvexHull;
    }

    public cElements getCentroidFromPolygon( cElement oElementPolygon )
    {
      // Works for any element carrying a cTopoPolygon as user data, such as the elements returned
      // by CreateTopology and the no-centroid error elements; returns a new cElements built from
      // that polygon's centroid list.
      cTopoPolygon objPolygon = (cTopoPolygon)(oElementPolygon.GetUserData( typeof( cTopoPolygon ) ));

      if( objPolygon == null || objPolygon.m_oCentroids == null )
        return null;

      return new cElements( objPolygon.m_oCentroids );

    }

    public cElements getCentroidFromErrorPolygonNoCentroid( cElement oElementError )
    {
      // The no-centroid error elements carry the same cTopoPolygon, so the lookup is the same.
      return getCentroidFromPolygon( oElementError );
    }

    public cElements getHoles()
    {
      // Returns TocElement copies of the closed polygons that DetectHoles marked as holes, sorted
      // with SortByArea(true) like the other getters.
      if( m_lTotalPolygons == null || m_lTotalPolygons.Count == 0 )
        return null;

      cElements oResultHoles = new cElements();

      foreach( cTopoPolygon objCurrentPolygon in m_lTotalPolygons )
      {
        if( objCurrentPolygon.m_bIsClosed && objCurrentPolygon.m_bIsHole )
        {
          oResultHoles.Add( objCurrentPolygon.TocElement() );
        }
      }

      oResultHoles.SortByArea( true );

      return oResultHoles;
    }

    /// <summary>
    /// Calcular islas
    /// </summary>
    private void DetectHoles()
    {
      //Hay que calcular si hay poligonos anidados, para ello usamos el método superpone

        for( int conv = 0; conv < 2; conv++ )
        {
            // Processes non-convex-hull polygons first (conv 0), then convex-hull ones (conv 1).
            // For each polygon, index entries with overlapping extents are candidate holes when
            // they are closed, flagged m_bIsConvexHull, smaller in m_fArea by more than 0.001, and
            // accepted by IsElementIn.
            bool is_convex = conv == 0 ? false : true;

            cElements oResultElements = m_oGisFile.ToElements();

            for( int pos = 0; pos < oResultElements.Count; pos++ )
            {
                cElement oElePolygon = oResultElements[pos];

                cTopoPolygon oCurrentPolygon = (cTopoPolygon)(oElePolygon.GetUserData( typeof( cTopoPolygon ) ));

                if( oCurrentPolygon.m_bIsConvexHull != is_convex )
                    continue;

                ArrayList lTopoPolygons = new ArrayList();

                cElements Rec = m_oGisFile.Search( oElePolygon.GetExtent(), eSearchingModes.Overlaps, "" );

                for( int pos2 = 0; pos2 < Rec.Count; pos2++ )
                {
                    cElement oEleSuper = Rec[pos2];

                    if( (Object)oEleSuper == (Object)oElePolygon )
                        continue;

                    cTopoPolygon oPolySuper = (cTopoPolygon)(oEleSuper.GetUserData( typeof( cTopoPolygon ) ));

                    // The negated test keeps only candidates whose area is below the current area
                    // minus 0.001. Example: with a current area of 100, a candidate of 99.5 gives
                    // -0.5 and passes, while 99.9995 gives -0.0005, which is within 0.001, and is
                    // rejected.
                    if( oPolySuper.m_bIsClosed && oPolySuper.m_bIsConvexHull &&
                      !(Math.Abs( oPolySuper.m_fArea - oCurrentPolygon.m_fArea ) <= 0.001 || oPolySuper.m_fArea - oCurrentPolygon.m_fArea > 0.001) &&
                                                                                           IsElementIn( oElePolygon, oEleSuper ) <= 1/* = Dentro | Superpone */)
                    {
                        lTopoPolygons.Add( oPolySuper );
                    }
                }

                if( lTopoPolygons.Count > 0 )
                {
                    // Largest candidates come first. Each one is checked again against the current
                    // element, which by then holds the rings added by earlier AddHole calls. It is
                    // then marked as a hole, given its neighbouring polygons in m_lHoles, and cut
                    // out of the current polygon.
                    lTopoPolygons.Sort( new cAreaComparerMajorToMinorTopoPolygon() );

                    for( int pos3 = 0; pos3 < lTopoPolygons.Count; pos3++ )
                    {
                        cTopoPolygon oPolySuper = (cTopoPolygon)lTopoPolygons[pos3];

                        if( IsElementIn( oElePolygon, oPolySuper.m_oPolygon ) <= 1/* = Dentro | Superpone */)
                        {
                            oPolySuper.m_bIsHole = true;
                            CalculateComponentIsland( oPolySuper );
                            AddHole( oElePolygon, oPolySuper.m_oPolygon );
                        }
                    }
                }

                Rec.Clear();
                lTopoPolygons = null;
            }
        }
    }

    /// <summary>
    /// Actualiza la estructura topológica con las islas detectadas (Añade referencias a los poligonos convexhull que las contienen)
    /// </summary>
    private void CalculateComponentIsland( cTopoPolygon objPolygon )
    {
      // Throws when a part of the hole is linked to no polygon at all. Otherwise collects, without
      // repeats, the closed polygons on the sides of its parts. Nothing is added unless the hole
      // itself is closed and flagged m_bIsConvexHull.
      foreach( cTopoPart topoPart in objPolygon.m_lParts )
      {
        if( topoPart.m_pTopoPolygons[0] == null && topoPart.m_pTopoPolygons[1] == null )
        {
          string errorMessage = string.Format( "Error al calcular componente de isla. tramo {0} Numero de Poligono {1}", topoPart.m_nId, objPolygon.m_nId );
          throw ( new Exception( errorMessage ) );
        }
        foreach( cTopoPolygon objCurrentPolygon in topoPart.m_pTopoPolygons )
        {
          if( objCurrentPolygon != null && objPolygon.m_bIsClosed && objCurrentPolygon.m_bIsClosed && objPolygon.m_bIsConvexHull &&
             ( objCurrentPolygon != objPolygon ) && !objPolygon.m_lHoles.Contains( objCurrentPolygon ) )
            objPolygon.m_lHoles.Add( objCurrentPolygon );
        }
      }

      return;
    }
    /// <summary>
    /// Detectar poligono convexo
    /// </summary>
    private void DetectConvexHull()
    {
      // Measures each closed polygon not yet measured. Its area comes from GetArea and
      // m_bIsConvexHull from the negation of IsCCW on part 0. The polygon is reopened when its
      // absolute area is below CNS_PRECISSION, so a degenerate ring never reaches the results.
      cPart objCurrentPart;

      //foreach cyclo to all polygons created.

      foreach( cTopoPolygon objCurrentPoly in m_lTotalPolygons )
      {
        if( objCurrentPoly.m_bIsClosed && objCurrentPoly.m_fArea == 0 )
        {
          objCurrentPart = new cPart( objCurrentPoly.m_oPolygon, 0 );

          objCurrentPoly.m_fArea = objCurrentPoly.m_oPolygon.Geometry.GetArea();

          objCurrentPoly.m_bIsConvexHull = !objCurrentPart.IsCCW();

          if( Math.Abs( objCurrentPoly.m_fArea ) < CNS_PRECISSION )
            objCurrentPoly.m_bIsClosed = false;

        }
      }
    }
    /// <summary>
    /// Crear los elementos gráficos de los poligonos
    /// </summary>
    private void CreateElementsGraphicPoly()
    {
      // Builds a ring for each closed polygon that has no geometry yet. Each part contributes all
      // its points but the last in walk direction, then the first part's walk start closes the
      // ring. Example: parts A-B, B-C and C-A walked forward give A, B, C, A.
      ArrayList arr = new ArrayList( 100 );

      foreach( cTopoPolygon objPolygon in m_lTotalPolygons )
      {
        if( objPolygon.m_bIsClosed && objPolygon.m_oPolygon == null )
        {
          arr.Clear();
          int i = -1;

          foreach( cTopoPart objTopoPart in objPolygon.m_lParts )
          {
            i++;
            tPoint3D[] pTopoPartPoints = objTopoPart.m_oElement.Geometry.pPoints;
            // A reversed part is read from its last point backwards, so each shared node still
            // appears only once.
            if( objPolygon.m_lReverseParts[i] )
            {
              for( int j = 0, count = objTopoPart.m_oElement.Geometry.NumPoints; j < count - 1; j++ )
              {
                arr.Add( pTopoPartPoints[count - 1 - j] );
              }
            }
            else
            {
              for( int j = 0, count = objTopoPart.m_oElement.Geometry.NumPoints; j < count - 1; j++ )
              {
                arr.Add( pTopoPartPoints[j] );
              }
            }
          }
          // The closing point is where the walk began: the first part's start point, or its end
          // point when that part is walked reversed.
          cTopoPart FirstTopoPart = objPolygon.m_lParts[0];
          if( !objPolygon.m_lReverseParts[0] )
            arr.Add( FirstTopoPart.m_oElement.Geometry.pPoints[0] );
          else
            arr.Add( FirstTopoPart.m_oElement.Geometry.pPoints[FirstTopoPart.m_oElement.Geometry.NumPoints - 1] );

          tPoint3D[] pPoints = (tPoint3D[])arr.ToArray( typeof( tPoint3D ) );
          objPolygon.m_oPolygon = new cElement();
          objPolygon.m_oPolygon.Type = eGeometryTypes.Polygon;
          objPolygon.m_oPolygon.Geometry.NumPoints = pPoints.GetLength( 0 );
          objPolygon.m_oPolygon.Geometry.pPoints = pPoints;
          // Carries over the Transformed flag gathered in Load.
          objPolygon.m_oPolygon.State |= this.m_oNewElementsState;

          //Por poligono hay que asignar un SOLO elemento propiedades .Osea que de todos los elementos de grafismo poligonos
          //que han formado el polgono, solo asignamos al polgono las propiedades de uno de ellos.
          //SIEMPRE de1 que exista

          cTopoPart MyTopoPart = objPolygon.m_lParts[0];
          cElement oCurrentElement = MyTopoPart.m_oElement;
          objPolygon.m_oPolygon.pProperties = new cProperty[oCurrentElement.pProperties.GetLength( 0 )];
          for( int j = 0, count = oCurrentElement.pProperties.GetLength( 0 ); j < count; j++ )
          {
            objPolygon.m_oPolygon.pProperties[j] = new cProperty( oCurrentElement.pProperties[j] );
          }
        }
      }

    }

    private void CreateElementsGraphicPath()
    {
      // Rebuilds geometry for every path, including paths built in earlier passes. Each part adds
      // all its points but the last in walk direction, and the final part also adds its far end.
      // Example: A-B forward followed by C-B reversed gives A, B, C.
      ArrayList arr = new ArrayList( 100 );

      foreach( cTopoPath objPath in m_lTotalPaths )
      {
        arr.Clear();
        int i = -1;

        foreach( cTopoPart objTopoPart in objPath.m_lParts )
        {
          i++;
          tPoint3D[] pTopoPartPoints = objTopoPart.m_oElement.Geometry.pPoints;
          if( objPath.m_lReverseParts[i] )
          {
            for( int j = 0, count = objTopoPart.m_oElement.Geometry.NumPoints; j < count - 1; j++ )
            {
              arr.Add( pTopoPartPoints[count - 1 - j] );
            }
            if( i == objPath.m_lParts.Count - 1 )
              arr.Add( pTopoPartPoints[0] );
          }
          else
          {
            for( int j = 0, count = objTopoPart.m_oElement.Geometry.NumPoints; j < count - 1; j++ )
            {
              arr.Add( pTopoPartPoints[j] );
            }
            if( i == objPath.m_lParts.Count - 1 )
              arr.Add( pTopoPartPoints[objTopoPart.m_oElement.Geometry.NumPoints - 1] );
          }
        }

        tPoint3D[] pPoints = (tPoint3D[])arr.ToArray( typeof( tPoint3D ) );
        objPath.m_oElementPath = new cElement();
        objPath.m_oElementPath.Type = eGeometryTypes.Line;
        objPath.m_oElementPath.Geometry.NumPoints = pPoints.GetLength( 0 );
        objPath.m_oElementPath.Geometry.pPoints = pPoints;

        //Por poligono hay que asignar un SOLO elemento propiedades .Osea que de todos los elementos de grafismo poligonos
        //que han formado el polgono, solo asignamos al polgono las propiedades de uno de ellos.
        //SIEMPRE de1 que exista

        cTopoPart MyTopoPart = objPath.m_lParts[0];
        cElement oCurrentElement = MyTopoPart.m_oElement;
        objPath.m_oElementPath.pProperties = new cProperty[oCurrentElement.pProperties.GetLength( 0 )];
        for( int j = 0, count = oCurrentElement.pProperties.GetLength( 0 ); j < count; j++ )
        {
          objPath.m_oElementPath.pProperties[j] = new cProperty( oCurrentElement.pProperties[j] );
        }
      }
    }


    /// <summary>
    /// Detectar poligonos no cerrados
    /// </summary>
    /// <returns>Indicativo lógico de existencia de poligonos no cerrados</returns>
    private bool CheckOpenPolygons()
    {
      // Keys parts by m_nId. A usable part met twice among unclosed polygons is marked open, both
      // on the stored object and on the one just met. When any such part is found, all unclosed
      // polygons are unlinked from their parts, so those sides can be claimed again in the next
      // pass.
      Hashtable oTotalTopoPartSelected = new Hashtable( 128 );
      bool bIsOpen = false;
      cTopoPart objAlreadyTopoPart;
      foreach( cTopoPolygon objPolygon in m_lTotalPolygons )
      {
        if( !objPolygon.m_bIsClosed )
        {
          foreach( cTopoPart objTopoPart in objPolygon.m_lParts )
          {
            if( !objTopoPart.m_bIsOpen )
            {
              if( oTotalTopoPartSelected.ContainsKey( objTopoPart.m_nId ) )
              {
                objAlreadyTopoPart = (cTopoPart)oTotalTopoPartSelected[objTopoPart.m_nId];

                objAlreadyTopoPart.m_bIsOpen = true;
                objTopoPart.m_bIsOpen = true;
                bIsOpen = true;
              }
              else
              {
                oTotalTopoPartSelected.Add( objTopoPart.m_nId, objTopoPart );
              }
            }
          }
        }
      }
      //Si ha detectado algo, se eliminan del poligono los tramos
      if( bIsOpen )
      {
        foreach( cTopoPolygon objPolygon in m_lTotalPolygons )
        {
          if( !objPolygon.m_bIsClosed )
          {
            UndoPartsFromPoly( objPolygon );
          }
        }
      }
      return bIsOpen;
    }

    /// <summary>
    /// Eliminar un tramo del sistema
    /// </summary>
    /// <param name="objPartToEliminate">Tramo a eliminar</param>
    private void RemovePart( cTopoPart objPartToEliminate )
    {
      // Detaches the part from both end nodes. A node left with no parts is removed from
      // m_mTotalNodes by scanning the values, since the node does not store its own key. The part
      // stays in m_lTotalParts.
      for( int i = 0; i < 2; i++ )
      {
        cTopoNode objCurrentNode = objPartToEliminate.m_pTopoNodes[i];
        objCurrentNode.m_lParts.Remove( objPartToEliminate );

        if( objCurrentNode.m_lParts.Count == 0 )
        {
          foreach( KeyValuePair<long, cTopoNode> kvp in m_mTotalNodes )
          {
            if( (Object)kvp.Value == (Object)objCurrentNode )
            {
              m_mTotalNodes.Remove( kvp.Key );
              break;
            }
          }
        }
      }
    }
    /// <summary>
    /// Elimina todos los nodos recurisvamente
    /// </summary>
    /// <param name="objNode"></param>
    private void EliminateRecursiveNode( cTopoNode objNode )
    {
      // Takes the node's only part, marks it open, detaches it from both ends and records its
      // element as residue, then repeats from the other end while that end is left with one part.
      // Example: chain A-B, B-C, C-D, where D also has two other parts. Starting at A removes all
      // three parts and stops at D, which is left with two.
      cTopoPart TopoPart = objNode.m_lParts[0];

      cTopoNode NodeOther;
      if( TopoPart.m_pTopoNodes[0] == objNode )
        NodeOther = TopoPart.m_pTopoNodes[1];
      else
        NodeOther = TopoPart.m_pTopoNodes[0];

      TopoPart.m_bIsOpen = true;

      objNode.m_lParts.Remove( TopoPart );
      NodeOther.m_lParts.Remove( TopoPart );
      m_oTotalElementsLineResidue.Add( TopoPart.m_oElement );

      if( NodeOther.m_lParts.Count == 1 )
        EliminateRecursiveNode( NodeOther );
    }
    /// <summary>
    /// Eliminar abiertos y residuos
    /// </summary>
    private void EliminateOpenNodes()
    {
      // Starts a removal from every node with exactly one part. Only part lists change, not the
      // dictionary, so the enumeration continues; MakeOnePolygon calls this again after cutting a
      // looping part.
      foreach( cTopoNode objNode in m_mTotalNodes.Values )
      {
        if( objNode.m_lParts.Count == 1 )
          EliminateRecursiveNode( objNode );
      }
    }

    private void EliminateElementsDuplicates()
    {
      // For each usable part leaving a node, looks at the parts at its far end that lead back to
      // this node with a different element. When IsDupli matches the two geometries, the part
      // found at the far end is marked open, detached from both nodes and reported as a duplicate.
      foreach( cTopoNode objCurrentNode in m_mTotalNodes.Values )
      {
        if( objCurrentNode.m_lParts.Count > 1 )
        {

          for( int y = 0; y < objCurrentNode.m_lParts.Count; y++ )
          {
            cTopoPart objPart = objCurrentNode.m_lParts[y];

            if( objPart.m_bIsOpen )
              continue;

            cTopoNode objNextNode = GetNextNode( objCurrentNode, objPart );

            for( int x = 0; x < objNextNode.m_lParts.Count; x++ )
            {
              cTopoPart objRecurPart = objNextNode.m_lParts[x];

              if( objRecurPart.m_oElement == objPart.m_oElement || objRecurPart.m_bIsOpen )
                continue;

              cTopoNode objNextNodeRecur = GetNextNode( objNextNode, objRecurPart );

              if( objNextNodeRecur == objCurrentNode && IsDupli( objPart.m_oElement, objRecurPart.m_oElement ) )
              {
                m_oTotalElementsDuplicate.Add( objRecurPart.m_oElement );

                objRecurPart.m_bIsOpen = true;

                objCurrentNode.m_lParts.Remove( objRecurPart );

                objNextNode.m_lParts.Remove( objRecurPart );
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Obtiene el nodo princial
    /// </summary>
    /// <param name="objStudyNode">Nodo de estudio</param>
    /// <param name="objPart">Tramo</param>
    /// <returns>El nodo final</returns>
    static private cTopoNode GetNextNode( cTopoNode objStudyNode, cTopoPart objPart )
    {
      // Returns the opposite end; for a closed part both ends are the study node.
      cTopoNode NextNode;
      if( objPart.m_pTopoNodes[0] == objStudyNode )
        NextNode = objPart.m_pTopoNodes[1];
      else
        NextNode = objPart.m_pTopoNodes[0];
      return NextNode;

    }

    /// <summary>
    /// Construir un poligono
    /// </summary>
    /// <param name="objPart">Tramo</param>
    /// <param name="i_sentido">Sentido del poligono</param>
    /// <param name="objPolygon">Poligono a crear</param>
    /// <returns>Retorna un entero indicando a 1 si ha creado o 0 sino</returns>
    private int MakeOnePolygon( cTopoPart objPart, int i_sentido, cTopoPolygon objPolygon )
    {
      // Recursive walk. Directions 0 and 1 start at a part, walked forward or reversed, set the
      // origin node and reset the used-part map; -1 continues with a part reached from
      // m_sobjNodePrevious. Each step claims the polygon slot on the walked side, then GetBestPart
      // picks the next part at the far node. The walk ends at the origin (1), at a side already
      // taken or a node with no next part (0), or at a repeated part (2).
      cTopoNode NextNode = null;
      if( i_sentido == 2 )
      {
        m_oMapPartsUsed.Clear();
        return 1;
      }

      if( i_sentido == 0 || i_sentido == 1 )
      {
        m_oMapPartsUsed.Clear();

        m_oMapPartsUsed.Add( objPart.m_nId, objPart );
      }



      switch( i_sentido )
      {

        case -1:
          // For direction -1 the orientation comes from which end touches the previous node:
          // entering at the start claims side 0 walked forward, otherwise side 1 walked reversed.
          if( objPart.m_pTopoNodes[0] == m_sobjNodePrevious )
          {
            NextNode = m_sobjNodePrevious = objPart.m_pTopoNodes[1];

            if( objPart.m_pTopoPolygons[0] != null )
              return 0;
            objPart.m_pTopoPolygons[0] = objPolygon;
            objPolygon.m_lParts.Add( objPart );
            objPolygon.m_lReverseParts.Add( false );
          }
          else
          {
            NextNode = m_sobjNodePrevious = objPart.m_pTopoNodes[0];
            if( objPart.m_pTopoPolygons[1] != null )
              return 0;
            objPart.m_pTopoPolygons[1] = objPolygon;
            objPolygon.m_lParts.Add( objPart );
            objPolygon.m_lReverseParts.Add( true );
          }
          break;
        case 0:
          m_sobjNodeOrigin = objPart.m_pTopoNodes[0];
          if( objPart.m_pTopoPolygons[0] != null )
            return 0;
          objPart.m_pTopoPolygons[0] = objPolygon;
          objPolygon.m_lParts.Add( objPart );
          objPolygon.m_lReverseParts.Add( false );

          m_sobjNodePrevious = NextNode = objPart.m_pTopoNodes[1];
          // A part that closes on itself is a whole ring, so both of its sides go to the same
          // polygon.
          if( objPart.m_pTopoNodes[0] == objPart.m_pTopoNodes[1] )
          {
            objPart.m_pTopoPolygons[1] = objPolygon;
            return 1;
          }
          break;
        case 1:
          m_sobjNodeOrigin = objPart.m_pTopoNodes[1];
          if( objPart.m_pTopoPolygons[1] != null )
            return 0;
          objPart.m_pTopoPolygons[1] = objPolygon;
          objPolygon.m_lParts.Add( objPart );
          objPolygon.m_lReverseParts.Add( true );

          m_sobjNodePrevious = NextNode = objPart.m_pTopoNodes[0];
          break;
      }

      if( NextNode == m_sobjNodeOrigin )
        return 1; // S'ha tancat el poligon

      cTopoPart objNextPart = GetBestPart( NextNode, objPart );

      if( objNextPart == null )
      {
        return 0; //Trencament
      }

      // A part reached twice in one walk means a loop. The part is cut out: marked open, its
      // polygons unlinked, detached from its nodes and added to the residues. Dangling chains are
      // then pruned again, and the caller has to restart.
      if( m_oMapPartsUsed.ContainsKey( objNextPart.m_nId ) )
      {
        m_oMapPartsUsed.Clear();

        objNextPart.m_bIsOpen = true;

        UndoPartsFromPoly( objNextPart.m_pTopoPolygons[0] );

        UndoPartsFromPoly( objNextPart.m_pTopoPolygons[1] );

        objNextPart.m_pTopoNodes[0].m_lParts.Remove( objNextPart );

        objNextPart.m_pTopoNodes[1].m_lParts.Remove( objNextPart );

        m_oTotalElementsLineResidue.Add( objNextPart.m_oElement );

        EliminateOpenNodes();

        return 2; //Lazo;

      }
      else
      {
        m_oMapPartsUsed.Add( objNextPart.m_nId, objNextPart );
      }



      // Each step recurses once, so the stack depth grows with the number of parts in the ring.
      return MakeOnePolygon( objNextPart, -1, objPolygon );
    }

    private bool MakeOnePath( cTopoNode objNode, cTopoPart objPart, cTopoPath objPath, Hashtable oTotalPreviousNodes, int i_modo )
    {
      // Adds the part in the direction implied by objNode and keeps going through nodes that have
      // exactly two parts; mode 0 records the start as the origin. The walk stops at the origin (a
      // ring), at a node without exactly two parts, or at a node whose key is in
      // oTotalPreviousNodes. In getLinesNoDuplicates, those keyed nodes are the end points of the
      // original lines.
      cTopoNode NextNode = null;
      cTopoPart NextPart = null;

      if( i_modo == 0 )
      {
        m_sobjNodeOrigin = objNode;
      }

      if( objPart.m_pTopoNodes[0] == objNode )
      {
        objPath.m_lReverseParts.Add( false );
        NextNode = objPart.m_pTopoNodes[1];
      }
      else
      {
        objPath.m_lReverseParts.Add( true );
        NextNode = objPart.m_pTopoNodes[0];
      }
      objPath.m_lParts.Add( objPart );
      objPart.m_oPath = objPath;

      if( NextNode == m_sobjNodeOrigin || NextNode.m_lParts.Count != 2 || ( oTotalPreviousNodes != null && oTotalPreviousNodes.ContainsKey( GethashKey( NextNode.m_oIdPoint ) ) ) ) //Es trenca
      {
        objPath.m_bIsRing = NextNode == m_sobjNodeOrigin ? true : false;
        return true;
      }

      // With exactly two parts at the node, the next part is simply the other one.
      if( NextNode.m_lParts[0] == objPart )
        NextPart = NextNode.m_lParts[1];
      else
        NextPart = NextNode.m_lParts[0];

      return MakeOnePath( NextNode, NextPart, objPath, oTotalPreviousNodes, 1 );
    }
    /// <summary>
    /// Elimina los tramos de un poligono
    /// Pone los punteros de los tramos a nulo
    /// </summary>
    /// <param name="objPolygon">Poligono</param>
    private void UndoPartsFromPoly( cTopoPolygon objPolygon )
    {
      // Null is ignored because a part often has an empty side. Reopens the polygon and clears its
      // slot on each of its parts, so those sides are free for another polygon; the polygon keeps
      // its own part list.
      if( objPolygon == null )
        return;

      objPolygon.m_bIsClosed = false;
      foreach( cTopoPart BxpPart in objPolygon.m_lParts )
      {
        if( BxpPart.m_pTopoPolygons[0] == objPolygon )
        {
          BxpPart.m_pTopoPolygons[0] = null;
        }
        else if( BxpPart.m_pTopoPolygons[1] == objPolygon )
        {
          BxpPart.m_pTopoPolygons[1] = null;
        }
      }
    }

    /// <summary>
    /// Obtiene el mejor tramo, por el angulo, s hay mas de dos tramos
    /// </summary>
    /// <param name="objNodeOriginAngle">Nodo de origen del angulo</param>
    /// <param name="objPartActual">Tramo actual</param>
    /// <returns>El mejor tramo</returns>
    private cTopoPart GetBestPart( cTopoNode objNodeOriginAngle, cTopoPart objPartActual )
    {

      // Returns null at a dead end (one part or none). With exactly two parts, the other usable
      // part is taken without measuring. Otherwise the usable part with the smallest turn from
      // CalculateAngle wins, and ties go to the later part because of <=. Open parts and the
      // arriving part are never chosen.
      double nAngle, nBestAngle = 2 * Math.PI;
      cTopoPart objCurrentBestPart = null;


      if( objNodeOriginAngle.m_lParts.Count <= 1 )
        return null;

      foreach( cTopoPart objCurrentBxpPart in objNodeOriginAngle.m_lParts )
      {
        if( objCurrentBxpPart != objPartActual && !objCurrentBxpPart.m_bIsOpen )
        {
          if( objNodeOriginAngle.m_lParts.Count == 2 )
          {
            return objCurrentBxpPart;
          }

          nAngle = CalculateAngle( objNodeOriginAngle, objPartActual, objCurrentBxpPart );

          if( nAngle <= nBestAngle )
          {
            nBestAngle = nAngle;
            objCurrentBestPart = objCurrentBxpPart;
          }
        }
      }
      return objCurrentBestPart;
    }
    /// <summary>
    /// Calcula el angulo posterior del tramo 2
    /// </summary>
    /// <param name="objNodeOriginAngle">Nodo de origen para el angulo</param>
    /// <param name="objPartActual">Tramo de estudio</param>
    /// <param name="objPart2">Tramo posterior </param>
    /// <returns>El angulo</returns>
    private double CalculateAngle( cTopoNode objNodeOriginAngle, cTopoPart objPartActual, cTopoPart objPart2 )
    {
      // Measures with Atan2 the direction from the node into each part, toward its neighbouring
      // vertex, and returns the difference wrapped into (0, 2π]. Example: the arriving part leaves
      // the node at π/2 and the candidates at 0 and π. The results are π/2 and -π/2 + 2π = 3π/2,
      // so GetBestPart takes the one at 0. A candidate pointing the same way as the arriving part
      // gets 2π, the largest value.
      int nIndex1 = 1, nIndex2 = 1;
      double nAngle1, nAngle2, nAngle;

      if( tPoint3D.CmpDp2dTol( objPartActual.m_pTopoNodes[0].m_oIdPoint, objNodeOriginAngle.m_oIdPoint ) )
        nIndex1 = 0;

      nAngle1 = Math.Atan2( objPartActual.m_pPointsToCalculateAngle[nIndex1].y - ( objPartActual.m_pTopoNodes[nIndex1].m_oIdPoint.y ),
                                               objPartActual.m_pPointsToCalculateAngle[nIndex1].x - ( objPartActual.m_pTopoNodes[nIndex1].m_oIdPoint.x ) );

      if( tPoint3D.CmpDp2dTol( objPart2.m_pTopoNodes[0].m_oIdPoint, objNodeOriginAngle.m_oIdPoint ) )
        nIndex2 = 0;

      nAngle2 = Math.Atan2( objPart2.m_pPointsToCalculateAngle[nIndex2].y - ( objPart2.m_pTopoNodes[nIndex2].m_oIdPoint.y ),
                                                objPart2.m_pPointsToCalculateAngle[nIndex2].x - ( objPart2.m_pTopoNodes[nIndex2].m_oIdPoint.x ) );
      nAngle = nAngle1 - nAngle2;

      if( nAngle <= 0 )
        nAngle += 2 * Math.PI;

      return nAngle;
    }
    /// <summary>
    /// Obtiene la clave de acceso para el hash
    /// </summary>
    /// <param name="pobjPoint3D">Punto a calcular</param>
    /// <returns>La clave</returns>
    private long GethashKey( tPoint3D pobjPoint3D )
    {
      // Offsets the point from the low corner of m_oTotalExtent plus 1, then packs x·10^9 + y·1000
      // and casts the sum to long. Example: with xLow 100 and yLow 200, the point (101.5, 203.25)
      // gives 2.5·10^9 + 4.25·1000 = 2500004250.
      return (long)( ( pobjPoint3D.x - m_oTotalExtent.xLow + 1.0 ) * 1000.0 * 1.0E6 + ( pobjPoint3D.y - m_oTotalExtent.yLow + 1.0 ) * 1000.0 );
    }
    /// <summary>
    /// Inserta los nodos de un tramp
    /// </summary>
    /// <param name="pTCPart">Tramo en cuestion</param>
    /// <param name="oPartElement">Elemento grafico del tramo</param>
    /// <param name="arrEndPoints">Puntos finales</param>
    /// <param name="arrNextEndPoints">Puntos posteriores</param>
    private void InsNodes( cTopoPart pTCPart, cElement oPartElement, tPoint3D[] arrEndPoints, tPoint3D[] arrNextEndPoints )
    {
      // For each end, reuses the node already stored under the key or creates a new one, and links
      // node and part both ways. Throws when a reused node's point differs from the new end beyond
      // CmpDp2dTol, which means two distinct points fell on one key.
      long Key;
      cTopoNode objCurrentNode;
      for( int i = 0; i < 2; i++ )
      {
        Key = this.GethashKey( arrEndPoints[i] );

        if( !m_mTotalNodes.ContainsKey( Key ) )
        {
          objCurrentNode = new cTopoNode();
          objCurrentNode.m_oIdPoint = arrEndPoints[i];
          objCurrentNode.m_lParts.Add( pTCPart );

          pTCPart.m_pTopoNodes[i] = objCurrentNode;
          pTCPart.m_oElement = oPartElement;

          m_mTotalNodes.Add( Key, objCurrentNode );
        }
        else
        {
          objCurrentNode = m_mTotalNodes[Key];
          objCurrentNode.m_lParts.Add( pTCPart );
          pTCPart.m_oElement = oPartElement;
          pTCPart.m_pTopoNodes[i] = objCurrentNode;

          if( !tPoint3D.CmpDp2dTol( objCurrentNode.m_oIdPoint, arrEndPoints[i] ) )
          {
            string strHKEY_LOCAL_MACHINE = "x {0}  y {1} x  {2}  y {3} Clave 1 {4} Clave 2 {5}";
            throw new Exception( "Error en el calculo de la clave del punto" + string.Format( strHKEY_LOCAL_MACHINE, objCurrentNode.m_oIdPoint.x, objCurrentNode.m_oIdPoint.y, arrEndPoints[i].x, arrEndPoints[i].y, GethashKey( objCurrentNode.m_oIdPoint ), GethashKey( arrEndPoints[i] ) ) );
          }
        }
      }

      // The direction points are stored by end: [0] goes with the start node and [1] with the end
      // node.
      pTCPart.m_pPointsToCalculateAngle[0] = arrNextEndPoints[0];
      pTCPart.m_pPointsToCalculateAngle[1] = arrNextEndPoints[1];
      pTCPart.m_bIsOpen = false;
    }
    /// <summary>
    /// Crear topología desde los centroides y las líneas
    /// </summary>
    /// <param name="oCentroids">Centroides</param>
    /// <param name="oLines">Líneas</param>
    /// <returns>Resultado de la estructuras calculada</returns>
    public cElements CreateTopology( cElements oCentroids, cElements oLines, cElements oAuxiliaryCentroids )
    {
      // Order matters: Load builds the graph, CreateTopologyPolygon builds the polygons and the
      // index, and LoadCentroids needs that index. With ProcessCentroids off, the result keeps
      // polygons with any number of texts. The return value of LoadCentroids is not used; errors
      // are read from the Error properties.
      this.Load( oLines );

      cElements oResultElementsPolygons = this.CreateTopologyPolygon();

      if( ProcessCentroids )
      {
        this.LoadCentroids( oCentroids, oAuxiliaryCentroids );

        this.EliminatePolygonsWithCentroidsError( oResultElementsPolygons );
      }

      return oResultElementsPolygons;
    }
    /// <summary>
    /// Eliminar los poligonos que tienen errores de centroides
    /// </summary>
    /// <param name="oResultElementsPolygons">Elementos de resultados</param>
    private void EliminatePolygonsWithCentroidsError( cElements oResultElementsPolygons )
    {
        // Keeps only polygons with exactly one centroid. The index advances only when nothing was
        // removed, since Remove shifts the next element into slot i.
        for( int i = 0; i < oResultElementsPolygons.Count; )
        {
            cElement oCurrenetElement = oResultElementsPolygons[i];
            cTopoPolygon objCurrentPolygon = (cTopoPolygon)(oCurrenetElement.GetUserData( typeof( cTopoPolygon ) ));

            if( objCurrentPolygon.m_oCentroids.Count != 1 )
            {
                oResultElementsPolygons.Remove( oCurrenetElement );
            }
            else
                ++i;
        }
    }
    /// <summary>
    /// Crear la estrucura topológica
    /// </summary>
    /// <param name="pCentroids">Array</param>
    /// <param name="pLines">Array</param>
    /// <returns></returns>
    public cElements CreateTopology( cElement[] pCentroids, cElement[] pLines )
    {
      return this.CreateTopology( new cElements( pCentroids ), new cElements( pLines ) );
    }
    /// <summary>
    /// Crear estructura topológica
    /// </summary>
    /// <param name="oElements">Elementos clase cElements</param>
    /// <returns>Resultado de las estructuras calculada</returns>
    public cElements CreateTopology( cElements oElements )
    {
      // Points become centroids and Line elements become the lines; elements of other types are
      // dropped.
      cElements oCentroids = ( oElements != null ? oElements.GetElements( eGeometryTypes.Point ) : null );
      cElements oPolylines = new cElements();

      foreach( cElement oElement in oElements )
      {
        if( oElement.Type == eGeometryTypes.Line )
          oPolylines.Add( oElement );
      }

      return this.CreateTopology( oCentroids, oPolylines );
    }
    /// <summary>
    /// Crear estructura topológica
    /// </summary>
    /// <param name="pElements"></param>
    /// <returns>Resultaod de las estructuras calculadas</returns>
    public cElements CreateTopology( cElement[] pElements )
    {
      return this.CreateTopology( new cElements( pElements ) );
    }
    /// <summary>
    /// Crear estructura topológica
    /// </summary>
    public cElements CreateTopology( cElements oElements, IgnoreElementHandler pfMustbeIgnoredHandler )
    {
      // Elements for which the handler returns true are left out before the topology is built.
      cElements oCleanedElements = new cElements( oElements.Count );

      cElement oCurrentElement;
      for( int i = 0, count = oElements.Count; i < count; i++ )
      {
        if( !pfMustbeIgnoredHandler( oCurrentElement = oElements[i] ) )
          oCleanedElements.Add( oCurrentElement );
      }

      return this.CreateTopology( oCleanedElements );
    }
    /// <summary>
    /// Arma la clase desde un contexto config
    /// </summary>
    /// <param name="oElements">Elementos</param>
    /// <param name="oEcfContext">Contexto Config</param>
    /// <param name="bUseIdcomp">Lo usa</param>
    /// <param name="bUseAsig">Use asiginación </param>
    /// <returns></returns>
    public cElements CreateTopology( cElements oElements, cEcfConfiguration oEcfContext, bool bUseIdcomp, bool bUseAsig )
    {
      // Builds one topology per IDCR reported by the configuration and concatenates the polygons.
      // Each build reloads the graph, so afterwards the internal state and the error lists belong
      // to the last IDCR only.
      cElements oPolygonsNotRemove = new cElements( oElements.Count );

      if( oEcfContext != null )
      {
        int[] idcrsList = oEcfContext.AvailableIDCRs();
        if( idcrsList != null )
        {
          foreach( int idcr in idcrsList )
          {
            oPolygonsNotRemove.AddRange( CreateTopologyFromIDCR( oElements, oEcfContext, idcr, bUseIdcomp, bUseAsig ) );
          }
        }
      }
      return oPolygonsNotRemove;
    }
    /// <summary>
    /// Arma la clase desde un contexto config y un determinado idcr
    /// </summary>
    /// <param name="oElements">Elementos</param>
    /// <param name="oEcfContext">Contexto Config</param>
    /// <param name="nIdcr">Identificador idcr</param>
    /// <param name="bUseIdcomp">Lo usa</param>
    /// <param name="bUseAsig">Lo usa</param>
    public cElements CreateTopology( cElements oElements, cEcfConfiguration oEcfContext, int idcr, bool bUseIdcomp, bool bUseAsig )
    {
      // A null configuration gives null rather than an empty collection.
      if( oEcfContext != null )
        return CreateTopologyFromIDCR( oElements, oEcfContext, idcr, bUseIdcomp, bUseAsig );

      return null;
    }
    /// <summary>
    /// Arma la clase donde los elementos sigue un idcr
    /// </summary>
    /// <param name="oElements"></param>
    /// <param name="oEcfContext"></param>
    /// <param name="nIdcr"></param>
    /// <param name="bUseIdcomp"></param>
    /// <param name="bUseAsig"></param>
    /// <returns></returns>
    private cElements CreateTopologyFromIDCR( cElements oElements, cEcfConfiguration oEcfContext, int nIdcr, bool bUseIdcomp, bool bUseAsig )
    {
      cElements oPolylines = null;
      cElements oSubPolylines = null;
      cElements oCentroids = null;
      int nIdFeature = 0;

      foreach( cElement oEle in oElements )
      {
        // Resolved feature ids are written back into the caller's elements before they are split
        // by IDCR.
        oEle.idFeature = OnResolveIdFeature( oEle );
      }

      if( oEcfContext.GetElementsByIDCR( nIdcr, oElements, bUseIdcomp, bUseAsig, out oPolylines, out oSubPolylines, out oCentroids, out nIdFeature ) )
      {
        cElements oPolyNP = null;

        // The three lists from GetElementsByIDCR fill the centroid, line and auxiliary slots of
        // CreateTopology in the order shown.
        oPolyNP = CreateTopology( oSubPolylines, oPolylines, oCentroids );

        // Every resulting polygon gets the feature id returned for this IDCR.
        if( oPolyNP != null )
          PutFeaturePoly( nIdFeature, oPolyNP );

        oSubPolylines.Clear();
        oPolylines.Clear();
        oCentroids.Clear();

        return oPolyNP;
      }
      return null;
    }
    /// <summary>
    /// Arma la topología donde De todos los polígonos detectados se eliminan todos 
    /// aquellos elementos que su idFeature coincide con los elementos que deben ser tomados por la topologia
    /// </summary>
    /// <param name="oElements">Una lista de elementos de entrada</param>
    /// <param name="pfMustbeIgnoredHandler">Función que realiza el filtrado de los elementos a ignorar.</param>
    /// <param name="bUseIdcomp">Lo usa</param>
    /// <param name="bUseAsig">Lo usa</param>
    /// <returns>Resultado de las estructuras calculadas</returns>
    public cElements CreateTopology( cElements oElements, cEcfConfiguration oEcfContext, IgnoreElementHandler pfMustbeIgnoredHandler, bool bUseIdcomp, bool bUseAsig )
    {
      // Filters with the handler first, then builds one topology per IDCR.
      oElements = this.CreateTopology( oElements, pfMustbeIgnoredHandler );

      return CreateTopology( oElements, oEcfContext, bUseIdcomp, bUseAsig );
    }

    /// <summary>
    /// Poner la caracteristica a los poligonos
    /// </summary>
    /// <param name="idFeatureR"></param>
    /// <param name="oPolyElements"></param>
    private static void PutFeaturePoly( int idFeatureR, cElements oPolyElements )
    {
      // Sets idFeature on each polygon and mirrors it in the "feature" property.
      for( int i = 0; i < oPolyElements.Count; i++ )
      {
        cElement oElement = oPolyElements[i];

        oElement.idFeature = idFeatureR;

        oElement.SetProperty( "feature", oElement.idFeature );


      }
    }

    public cElements getLinesNoDuplicates( cElements oElements, int[] iPriorityiFeature )
    {
      // Saves the two removal flags; this method switches them off for its own Load calls and
      // restores them before returning.
      bool bRemoveOpenNodesSource = RemoveOpenNodes;
      bool bRemoveDuplicatesSource = RemoveDuplicates;

      // The lines are taken first; deleted elements are then removed from oElements in place.
      cElements oPolylines = ( oElements != null ? oElements.GetElements( eGeometryTypes.Line ) : null );

      for( int i = 0; i < oElements.Count; i++ )
      {
        cElement currentEle = oElements[i];

        if( currentEle.HasFlagState( eGeometryStates.Deleted ) )
        {
          // i-- keeps the index on the element that shifted into the removed slot.
          oElements.Remove( currentEle );
          i--;
        }
      }


      // oNodes records, under the same key scheme, the end points of every original line that is
      // not closed. Path building later breaks at these points, so each output line still ends
      // where an input line ended.
      Hashtable oNodes = new Hashtable( 128 );
      // oNodes keys are later compared with the keys of the nodes Load builds, so this extent has
      // to match the one Load computes; the segments come from the same vertices.
      m_oTotalExtent = oPolylines.GetExtent();

      tPoint3D[] pNodes = new tPoint3D[2];

      foreach( cElement ele in oPolylines )
      {
        cPart oCurrentPart = new cPart( ele, 0 );

        GetNodes( oCurrentPart, ref pNodes[0], ref pNodes[1] );

        if( pNodes[0] == pNodes[1] )
          continue;

        for( int i = 0; i < 2; i++ )
        {
          long key = GethashKey( pNodes[i] );

          if( !oNodes.ContainsKey( key ) )
          {
            cTopoNode oTemplateNode = new cTopoNode();
            oTemplateNode.m_oIdPoint = pNodes[i];
            oNodes.Add( key, new cTopoNode( oTemplateNode ) );
          }
        }
      }

      // Every line is split into 2-point segments, so a stretch drawn more than once shows up as
      // several parts between the same two nodes.
      cElements oSimpleLines = getSimpleLineElemens( oPolylines );

      RemoveOpenNodes = false;

      RemoveDuplicates = false;

      Load( oSimpleLines );

      #region remove repeated lines
      // Nodes with one part cannot hold repeats. At every other node, parts that share the same
      // far node repeat one segment. After the optional priority sort, the first part is kept and
      // the rest are detached, dropped from the segment list and disposed.
      foreach( cTopoNode topoNode in this.m_mTotalNodes.Values )
      {
        if( topoNode.m_lParts.Count == 1 )
          continue;

        Dictionary<cTopoNode, ArrayList> oNodePartMap = topoNode.getPartsGroupByNodeNext();//Get group of lines equal pso it is repeated line

        foreach( ArrayList pathsList in oNodePartMap.Values )
        {
          if( pathsList.Count == 1 )
            continue;

          if( iPriorityiFeature != null )
            pathsList.Sort( new cSortLinePriority( iPriorityiFeature ) );

          for( int remove = 1; remove < pathsList.Count; remove++ )
          {
            //pathsList is sorted by priotity
            cTopoPart part = (cTopoPart)pathsList[remove];

            RemovePart( part );

            oSimpleLines.Remove( part.m_oElement );

            part.m_oElement.Dispose();
          }
        }
      }
      #endregion

      // Reloading rebuilds the graph from the remaining segments, so ids and node lists no longer
      // include the removed parts.
      Load( oSimpleLines );

      // Builds paths that break at the original line ends held in oNodes; the returned lines are
      // the path elements.
      CreateTopologyLine( oNodes );

      cElements oNoDupliLines = new cElements();

      foreach( cTopoPath oPath in m_lTotalPaths )
      {
        oNoDupliLines.Add( oPath.m_oElementPath );
      }

      RemoveOpenNodes = bRemoveOpenNodesSource;

      RemoveDuplicates = bRemoveDuplicatesSource;

      return oNoDupliLines;
    }

    private void CreateTopologyLine( Hashtable oTotalPreviousNodes )
    {
      // Needs a loaded graph. Pass 0 runs only when oTotalPreviousNodes has entries and starts
      // paths at the original line ends. Pass 1 starts them at nodes with two parts, and pass 2 at
      // any node, taking whatever parts are left. A part already on a path is skipped, and
      // geometry for all paths is rebuilt after each pass.
      if( m_mTotalNodes.Count <= 0 )
        throw new Exception( "Antes de crear Topología de líneas hay que cargar los nodos" );

      int i = 0;
      if( oTotalPreviousNodes == null )
        i = 1;
      else
        i = oTotalPreviousNodes.Count > 0 ? 0 : 1;

      for( ; i < 3; i++ )
      {
        foreach( cTopoNode node in m_mTotalNodes.Values )
        {
          if( i == 0 && !oTotalPreviousNodes.ContainsKey( GethashKey( node.m_oIdPoint ) ) )
            continue;

          if( i == 1 && node.m_lParts.Count != 2 )
            continue;

          for( int j = 0; j < node.m_lParts.Count; j++ )
          {
            cTopoPart part = node.m_lParts[j];

            if( part.m_oPath != null )
              continue;

            this.m_nTotalPathCount++;
            cTopoPath path = new cTopoPath();
            path.m_nId = this.m_nTotalPathCount;

            MakeOnePath( node, part, path, oTotalPreviousNodes, 0 );

            m_lTotalPaths.Add( path );

          }
        }
        this.CreateElementsGraphicPath();
      }
    }

    private cElements getSimpleLineElemens( cElements oElements )
    {
      // Each pair of consecutive vertices becomes a new 2-point Line element with its own extent,
      // so n vertices give n - 1 segments. Example: a 4-vertex line gives 3 segments.
      cElements oSimpleLineElements = new cElements();

      foreach( cElement oEle in oElements )
      {
        for( int i = 0; i < oEle.Geometry.NumPoints - 1; i++ )
        {
          cElement oSimpleLine = new cElement( oEle, eAssignDataModes.None, eAssignDataModes.Clone );
          oSimpleLine.Type = eGeometryTypes.Line;
          oSimpleLine.Geometry.NumPoints = 2;
          oSimpleLine.Geometry.pPoints = new tPoint3D[2];
          oSimpleLine.Geometry.pPoints[0] = oEle.Geometry.pPoints[i];
          oSimpleLine.Geometry.pPoints[1] = oEle.Geometry.pPoints[i + 1];
          oSimpleLine.pExtent = new cExtent( oSimpleLine.Geometry.pPoints );
          oSimpleLineElements.Add( oSimpleLine );
        }

      }

      return oSimpleLineElements;
    }

    /// <summary>
    /// Ajustar las coordenadas de los nodos cercanos que se encuentran dentro de la tolerancia y ver 
    /// si existen duplicados de lineas al final
    /// </summary>
    /// <param name="oElements">Array de elementos</param>
    /// <param name="pTolerance">Tolerancia</param>
    /// <returns>True if all still OK, elso False</returns>
    public bool AjustNode( cElements oElements, double pTolerance )
    {
      // Loads the lines, wraps each node in a point element carrying its cTopoNode, and indexes
      // those points. Each node not yet merged searches a square of side 2·tolerance around
      // itself. Every other live node found there is merged into it and marked Deleted, and the
      // centre node is marked too so it is not used again. Returns true when at least one merge
      // happened.
      bool bResult = false;
      cElements oNodeElements = new cElements();
      cElement oNewNodeElement = null;
      cElement oNearElement = null;

      this.Load( oElements );

      foreach( cTopoNode topoNode in m_mTotalNodes.Values )
      {
        oNewNodeElement = new cElement();
        oNewNodeElement.Type = eGeometryTypes.Point;
        oNewNodeElement.Geometry.NumPoints = 1;
        oNewNodeElement.Geometry.pPoints = new tPoint3D[1];
        oNewNodeElement.Geometry.pPoints[0] = topoNode.m_oIdPoint;
        oNewNodeElement.AddUserData( topoNode );
        oNodeElements.Add( oNewNodeElement );
      }

      cGisFile oGisFileNode = new cGisFile( oNodeElements, true, null, true );

      cFeatureCursor oFeatureCursor = null;
      oFeatureCursor = oGisFileNode.FeatureCursor;
      {
        int i, count;
        cElement oCurrentNodeElement;
        cExtent oSearchExt;
        for( count = oFeatureCursor.NumElements, i = 0; i < count; i++ )
        {
          oCurrentNodeElement = oFeatureCursor[i];

          if( !oCurrentNodeElement.HasFlagState( eGeometryStates.Deleted ) )
          {
            oSearchExt = new cExtent();

            oSearchExt.xLow = oCurrentNodeElement.Geometry.pPoints[0].x - pTolerance;
            oSearchExt.yLow = oCurrentNodeElement.Geometry.pPoints[0].y - pTolerance;
            oSearchExt.xHigh = oCurrentNodeElement.Geometry.pPoints[0].x + pTolerance;
            oSearchExt.yHigh = oCurrentNodeElement.Geometry.pPoints[0].y + pTolerance;

            cElements oNearElements = oGisFileNode.Search( oSearchExt, eSearchingModes.Overlaps, "" );

            if( oNearElements.Count > 1 ) //Se ignora el mismo
            {
              bResult = true;

              for( int j = 0; j < oNearElements.Count; j++ )
              {
                oNearElement = (cElement)oNearElements[j];
                if( oNearElement != oCurrentNodeElement && !oNearElement.HasFlagState( eGeometryStates.Deleted ) )
                {
                  oNearElement.State |= eGeometryStates.Deleted;
                  this.AjustNodeElement( oCurrentNodeElement, oNearElement, pTolerance );
                }
              }
              oCurrentNodeElement.State |= eGeometryStates.Deleted;
            }
          }
        }

        // The temporary index is closed before returning; the moved coordinates stay in the
        // caller's line elements.
        oNodeElements.Clear();
        oGisFileNode.Close();
        oGisFileNode = null;

        return bResult;
      }
    }
    /// <summary>
    /// Ajustar las coordendadas de los puntos de un elemento a otro
    /// </summary>
    /// <param name="oNodeElement">Elemento que lleva los datos</param>
    /// <param name="oNearNodeElement">Elemento que se ajusta</param>
    /// <param name="Tolerance">Tolerancia</param>
    private void AjustNodeElement( cElement oNodeElement, cElement oNearNodeElement, double Tolerance )
    {
      // Moves each end of the near node's parts onto the kept node's x and y, keeping z; when an
      // end moves, the part is re-linked to the kept node. Ends already within CmpDp2dTol are left
      // unchanged. A 2-point line whose ends now meet is marked Deleted, any other is marked
      // Edited, and the extent is recomputed from all vertices.
      cTopoNode oPBxpNode = (cTopoNode)oNodeElement.GetUserData( typeof( cTopoNode ) );
      cTopoNode oPBxpNearNode = (cTopoNode)oNearNodeElement.GetUserData( typeof( cTopoNode ) );

      tPoint3D pNodeToJoin;
      pNodeToJoin = new tPoint3D();
      pNodeToJoin.x = oPBxpNode.m_oIdPoint.x;
      pNodeToJoin.y = oPBxpNode.m_oIdPoint.y;
      pNodeToJoin.z = oPBxpNode.m_oIdPoint.z;

      foreach( cTopoPart oPBxpPart in oPBxpNearNode.m_lParts )
      {
        cElement oPartElement = oPBxpPart.m_oElement;

        // The part is taken to touch the near node at its start when slot 0 holds that node,
        // otherwise at its end.
        if( oPBxpPart.m_pTopoNodes[0] == oPBxpNearNode )
        {
          if( !tPoint3D.CmpDp2dTol( oPartElement.Geometry.pPoints[0], pNodeToJoin ) )
          {
            oPartElement.Geometry.pPoints[0].x = pNodeToJoin.x;
            oPartElement.Geometry.pPoints[0].y = pNodeToJoin.y;

            oPartElement.State |= eGeometryStates.Edited;

            oPBxpPart.m_pTopoNodes[0] = oPBxpNode;
          }
        }
        else
        {
          if( !tPoint3D.CmpDp2dTol( oPartElement.Geometry.pPoints[oPartElement.Geometry.NumPoints - 1], pNodeToJoin ) )
          {
            oPartElement.Geometry.pPoints[oPartElement.Geometry.NumPoints - 1].x = pNodeToJoin.x;
            oPartElement.Geometry.pPoints[oPartElement.Geometry.NumPoints - 1].y = pNodeToJoin.y;

            oPBxpPart.m_pTopoNodes[1] = oPBxpNode;
          }
        }

        if( oPartElement.Geometry.NumPoints == 2 &&
                tPoint3D.CmpDp2dTol( oPartElement.Geometry.pPoints[0], oPartElement.Geometry.pPoints[1] ) )
          oPartElement.State |= eGeometryStates.Deleted;
        else
          oPartElement.State |= eGeometryStates.Edited;

        cExtent NewExtent = new cExtent();
        // The extent is rebuilt from every vertex.
        for( int i = 0, nmPts = oPartElement.Geometry.NumPoints; i < nmPts; i++ )
          NewExtent.Add( oPartElement.Geometry.pPoints[i] );

        oPartElement.Extent = NewExtent;
      }
    }
    /// <summary>
    /// Obtiene los nodos
    /// </summary>
    /// <param name="objPartElement">Elemente geometría tipo grafico</param>
    /// <param name="pPointO">Punto Inicial</param>
    /// <param name="pPointF">Punto final</param>
    /// <returns></returns>
    public static bool GetNodes( cPart objPartElement, ref tPoint3D pPointO, ref tPoint3D pPointF )
    {
      // Returns false and leaves both refs unchanged for an empty part; a one-point part returns
      // the same point twice.
      int numPtsElement = objPartElement.NumPoints;
      tPoint3D[] pointsElement = objPartElement.pElmPoints;

      if( numPtsElement == 0 || pointsElement == null )
        return false;

      pPointO = pointsElement[0];
      pPointF = pointsElement[numPtsElement - 1];
      return true;
    }

    /// <summary>
    /// Obtiene las coordenadas de los 'next' nodos
    /// </summary>
    /// <param name="objPartElement">Elemento Grafico</param>
    /// <param name="pPointNO">Punto 1</param>
    /// <param name="pPointNF">Punto 2</param>
    /// <returns></returns>
    private bool GetCoordinatesNextNodes( cPart objPartElement, ref tPoint3D pPointNO, ref tPoint3D pPointNF )
    {
      // Gives the vertex after the start and the vertex before the end. Example: for a 2-point
      // line A-B, both are the opposite end, B for the start and A for the end; a one-point part
      // returns that point for both.
      int numPtsElement = objPartElement.NumPoints;
      tPoint3D[] pointsElement = objPartElement.pElmPoints;

      if( numPtsElement == 0 || pointsElement == null )
        return false;

      if( numPtsElement == 1 )
      {
        pPointNO = pPointNF = pointsElement[0];
      }
      else
      {
        pPointNO = pointsElement[1];
        pPointNF = pointsElement[numPtsElement - 2];
      }
      return true;
    }
    /// <summary>
    /// Detectar si un elemento está en el otro
    /// </summary>
    /// <param name="oElement1">Elemento 1</param>
    /// <param name="oElement2">Elemento 2</param>
    /// <returns></returns>
    private int IsElementIn( cElement oElement1, cElement oElement2 )
    {
      // Tests every vertex of every part of oElement2 with oElement1.IsPointIn. The first vertex
      // giving code 1 or 2 returns 1, the first giving 4 returns 4, and when no vertex decides,
      // the result is 1. Callers only test <= 1, so a single 4 met before any 1 or 2 rejects the
      // candidate.
      int nResult;

      for( int h = 0; h < oElement2.Geometry.GetSafeNumParts(); h++ )
      {
        cPart oPartElement = new cPart( oElement2, h );

        for( int i = 0, nPartPoints = oPartElement.NumPoints; i < nPartPoints; i++ )
        {
          switch( nResult = oElement1.IsPointIn( oPartElement.pElmPoints[oPartElement.StartIndex + i] ) )
          {
            case 1:
            case 2:
              return 1;
            case 4:
              return 4;
          }
        }
      }

      return 1;
    }
    /// <summary>
    /// Añadir hueco
    /// </summary>
    /// <param name="oElement1">Elemento 1</param>
    /// <param name="oElementIsle">Elemento isla</param>
    private void AddHole( cElement oElement1, cElement oElementIsle )
    {
      // Copies the hole's first part, so the swap cannot reverse the hole polygon's own ring, and
      // orients the copy so IsCCW holds. The copy is then appended to oElement1's geometry as an
      // extra part.
      cPart oElmPart = new cPart( oElementIsle, 0 );
      tPoint3D[] pPoints = new tPoint3D[oElmPart.NumPoints];
      int i;
      for( i = 0; i < oElmPart.NumPoints; i++ )
      {
        pPoints[i] = oElmPart.pElmPoints[i];
      }
      cPart NewPart = new cPart( pPoints, 0, oElmPart.NumPoints );
      if( !NewPart.IsCCW() )
        NewPart.SwapPoints();

      oElement1.Geometry.Add( NewPart, true );
      NewPart = null;
    }
    /// <summary>
    /// Calcula si dos elementos grafismos son duplicados
    /// </summary>
    /// <param name="oElement1">Elemento1</param>
    /// <param name="oElement2">Elemento2</param>
    /// <returns></returns>
    private bool IsDupli( cElement oElement1, cElement oElement2 )
    {
      // Elements with different vertex counts are never duplicates. The comparison runs on clones,
      // so SwapPoints does not touch the inputs. When the first element's start matches the
      // second's start, or its end (the copy is reversed in that case), vertices are compared
      // pairwise within CmpDp2dTol and one mismatch makes the result false.
      if( oElement1.Geometry.NumPoints != oElement2.Geometry.NumPoints )
        return false;

      bool ret = true;

      cElement oDupliCopyElement1 = new cElement( oElement1, eAssignDataModes.Clone, eAssignDataModes.Clone );
      cElement oDupliCopyElement2 = new cElement( oElement2, eAssignDataModes.Clone, eAssignDataModes.Clone );

      tPoint3D[] pNodesElement1 = new tPoint3D[2];
      tPoint3D[] pNodesElement2 = new tPoint3D[2];

      GetNodes( new cPart( oDupliCopyElement1, 0 ), ref pNodesElement1[0], ref pNodesElement1[1] );
      GetNodes( new cPart( oDupliCopyElement2, 0 ), ref pNodesElement2[0], ref pNodesElement2[1] );

      bool bEndsMatched = false;

      if( tPoint3D.CmpDp2dTol( pNodesElement1[0], pNodesElement2[0] ) )
      {
        bEndsMatched = true;
      }
      else if( tPoint3D.CmpDp2dTol( pNodesElement1[0], pNodesElement2[1] ) )
      {
        bEndsMatched = true;
        oDupliCopyElement2.Geometry.SwapPoints();
      }
      if( bEndsMatched )
      {
        for( int i = 0; i < oDupliCopyElement1.Geometry.NumPoints; i++ )
        {
          if( !tPoint3D.CmpDp2dTol( oDupliCopyElement1.Geometry.pPoints[i], oDupliCopyElement2.Geometry.pPoints[i] ) )
          {
            ret = false;
            break;
          }
        }
      }

      oDupliCopyElement1 = null;
      oDupliCopyElement2 = null;
      return ret;
    }
    #endregion
    #region Atributos y Propiedades

    // Datos Principales (usados en el método Load(cElements oLines))

    private Dictionary<long, cTopoNode> m_mTotalNodes = new Dictionary<long, cTopoNode>();
    /// <summary>
    /// Low corner used by GethashKey; set again by each Load and by getLinesNoDuplicates.
    /// </summary>
    private cExtent m_oTotalExtent = new cExtent( true );
    /// <summary>
    /// Transformed flag collected from the input lines and copied to the built polygons.
    /// </summary>
    private eGeometryStates m_oNewElementsState;
    /// <summary>
    /// Every part created by Load, in input order, including parts later marked open; only
    /// UnloadInfo empties it.
    /// </summary>
    private List<cTopoPart> m_lTotalParts = new List<cTopoPart>();


    // Resultado Principal
    private List<cTopoPolygon> m_lTotalPolygons = new List<cTopoPolygon>();
    /// <summary>
    /// Holds the ring paths from Load and the paths from CreateTopologyLine.
    /// </summary>
    private List<cTopoPath> m_lTotalPaths = new List<cTopoPath>();

    // Otros resultados
    private cElements m_oTotalElementsLineResidue = new cElements();
    private cElements m_oTotalElementsDuplicate = new cElements();
    // Otros datos
    private Dictionary<cElement, cElement> m_mCentroidElement = new Dictionary<cElement, cElement>();
    private cElements m_oTextsWithoutPolygon = new cElements();
    private cElements m_oDuplicatedTexts = new cElements();
    private cElements m_oPolygonsWithoutCentroid = new cElements();
    private cElements m_oAuxiliaryPolygons = new cElements();

    //datos temporales
    private uint m_nTotalPolygonCount;
    private uint m_nTotalPathCount;
    /// <summary>
    /// Spatial index of closed polygons; it exists only from CreateTopologyPolygon until the next
    /// UnloadInfo, and LoadCentroids and DetectHoles need it.
    /// </summary>
    private cGisFile m_oGisFile;

    //Variables estaticas
    static private cTopoNode m_sobjNodeOrigin = null;
    /// <summary>
    /// Walk state for MakeOnePolygon and MakeOnePath; it is static, so all cTopology instances
    /// share it.
    /// </summary>
    static private cTopoNode m_sobjNodePrevious = null;
    /// <summary>
    /// Parts used in the current polygon walk, keyed by m_nId; cleared at the start of each walk.
    /// </summary>
    static private Hashtable m_oMapPartsUsed = new Hashtable( 128 );

    /// <summary>
    /// Read during Load: these two flags decide whether dangling chains are pruned and duplicate
    /// parts removed, so set them before calling CreateTopology or AjustNode.
    /// </summary>
    public bool RemoveOpenNodes = true;
    public bool RemoveDuplicates = true;
    /// <summary>
    /// When false, CreateTopology skips centroid matching and returns the polygons without
    /// filtering them by centroid count.
    /// </summary>
    public bool ProcessCentroids = true;
    #endregion
  }
}
