/*
 * Handles a mouse press on the map by branching on the active user tool. Creation branches (point,
 * line, circle, rectangle, polygon, text) only build pElement, and a shared tail then checks the
 * minimum size, fills in the properties and the identity value, and saves it as an added element.
 * Editing branches change the current selection: copy, move, offset, mirror, rotate, scale, vertex
 * add, delete and move, join and hole, polygon cut, line split, chamfer and fillet, and trim or
 * extend. They write through the owner GIS file or through UpdateEditedGeometry and SaveOperation,
 * and they register undo entries. Every editing path reaches the tail with pElement null, so it is
 * not saved a second time. State shared with the rest of the class includes m_oSelRecordset,
 * m_oCutextdElement, m_dChamferDistance and the EnableGroupOperations flag, which is raised around
 * updates to several elements and lowered afterwards.
 */
namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Permite Digitalizar
	/// </summary>
	public partial class cDigitalizer	: LORVETEC.Controls.MapEngine.IMapExtension, LORVETEC.Controls.MapEngine.IEditorProvider
	{
		/// <summary>
		/// oSender is either a selected cElement being node-edited, a tPoint3D supplied directly,
		/// or anything else. In the last case the map window's current tool and the mouse position
		/// in e decide what happens.
		/// </summary>
		private void OnMouseDown( object oSender, System.Windows.Forms.MouseEventArgs e )
		{
			// Returns before the try block, so the finally that resets the wait cursor does not
			// run for this early exit.
			if ( m_oMapWND == null || m_oMapWND.Workspace == null )
				return;
			// Cast to int so it can be compared with the m_iToolID_* fields throughout the
			// branches below.
			int iUserTool = (int)m_oMapWND.UserTool;
			LORVETEC.Graphics.GeomEngine.cElement pElement = null;
			// True only when the sender is an element whose state has the Selected bit. That
			// element is reused as pElement, and the tail keeps its old property values.
			bool bEditNodes = oSender != null && oSender is LORVETEC.Graphics.GeomEngine.cElement && (((LORVETEC.Graphics.GeomEngine.cElement)oSender).State & LORVETEC.Graphics.GeomEngine.eGeometryStates.Selected) != 0;
			// A tPoint3D sender produces a point element directly, but only while tbDigiPNT is
			// enabled.
			bool bPoint3D = oSender != null && oSender is LORVETEC.Graphics.GeomEngine.tPoint3D;
			try
			{
				// The quick-tool preselection gets the first chance at the press; when it returns
				// true the press is consumed and nothing else runs.
				if ( quickTool_PreselectExecuteTool( e ) )
					return;
				//
				if ( m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 1 && ( e.Button & System.Windows.Forms.MouseButtons.Right ) == System.Windows.Forms.MouseButtons.Right )
				{
					// Right-click with two or more selected records rotates the selection order:
					// the first element moves to the end, so [A, B, C] becomes [B, C, A]. Many
					// branches act on m_oSelRecordset[0], so this changes which element is their
					// target.
					LORVETEC.Graphics.GeomEngine.cElements oElements = m_oSelRecordset.GetElements().Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Reference );
					LORVETEC.Graphics.GeomEngine.cElement oElmItem = oElements[ 0 ];
					oElements.RemoveAt( 0 );
					oElements.Add( oElmItem );
					// Reselects the reordered list in the selection's own owner file and stops; no
					// tool branch runs for this click.
					m_oMapWND.DoSelectElements( ToMemRecordset( oElements, m_oSelRecordset.OwnerFile ) );
					return;
				}
				//
				if ( bEditNodes )
				{
					// Node editing keeps the sender element itself, so the tail saves it with its
					// properties carried over.
					pElement = ( LORVETEC.Graphics.GeomEngine.cElement ) oSender;
				}
				else if ( bPoint3D && this.tbDigiPNT.Enabled )
				{
					// The new point is flagged Added and holds exactly the sender's coordinates,
					// with no snapping.
					pElement = new LORVETEC.Graphics.GeomEngine.cElement();
					pElement.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Point;
					pElement.State |= LORVETEC.Graphics.GeomEngine.eGeometryStates.Added;
					pElement.Geometry.NumPoints = 1;
					pElement.Geometry.pPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[]{ ( LORVETEC.Graphics.GeomEngine.tPoint3D ) oSender };
				}
				else if ( iUserTool == m_iToolID_MyDigiPNT && this.tbDigiPNT.Enabled )
				{
					pElement = new LORVETEC.Graphics.GeomEngine.cElement();
					pElement.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Point;
					pElement.State |= LORVETEC.Graphics.GeomEngine.eGeometryStates.Added;
					pElement.Geometry.NumPoints = 1;
					// The screen position is converted to map coordinates using the drawing
					// engine's current snap method.
					pElement.Geometry.pPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[]{ m_oMapWND.ToMapPoint( e.X , e.Y , m_oMapWND.DrawingEngine.SnapMethod ) };
				}
				else if ( iUserTool == m_iToolID_MyDigiLNS && this.tbDigiLNS.Enabled )
				{
					// TrackLine runs the interactive line drawing; a null result leaves pElement
					// null and the tail does nothing.
					pElement = m_oMapWND.DrawingEngine.TrackLine( false );
				}
				else if ( ( iUserTool == m_iToolID_MyDigiCR1 || iUserTool == m_iToolID_MyDigiCR2 ) && this.tbDigiLNS.Enabled )
				{
					// Both circle tools first track a circle element. If one is returned, it is
					// rebuilt from its first point and its "radius" property as a 64-point figure
					// typed as Line, so it is stored as a polyline rather than as a circle.
					if ( ( pElement = ( iUserTool == m_iToolID_MyDigiCR1 ? m_oMapWND.DrawingEngine.TrackCircle( false , false ) : m_oMapWND.DrawingEngine.TrackCircleByThreePoints( false ) ) ) != null )
					{
						LORVETEC.Graphics.GeomEngine.tPoint3D[] pPoints = pElement.Geometry.pPoints;
						pElement = LORVETEC.Graphics.GeomEngine.cEllipse.CreateCircle( pPoints[ 0 ] , ( double ) pElement.GetProperty( "radius" ).Value , 64 );
						pElement.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line;
						pElement.State |= LORVETEC.Graphics.GeomEngine.eGeometryStates.Added;
					}
				}
				else if ( ( iUserTool == m_iToolID_MyDigiAR1 || iUserTool == m_iToolID_MyDigiAR2 ) && this.tbDigiLNS.Enabled )
				{
				}
				else if ( iUserTool == m_iToolID_MyDigiLNC && this.tbDigiLNC.Enabled )
				{
					pElement = m_oMapWND.DrawingEngine.TrackLine( false );
				}
				else if ( iUserTool == m_iToolID_MyDigiRCT && this.tbDigiRCT.Enabled )
				{
					pElement = m_oMapWND.DrawingEngine.TrackRectangle( false );
				}
				else if ( iUserTool == m_iToolID_MyDigiPOL && this.tbDigiPOL.Enabled )
				{
					// Stays 0 unless the selected object's GIS file has source type BGMK, in which
					// case 3 is passed to TrackPolygon.
					int iEditDigiMode = 0;
					if ( m_oSelObject != null )
					{
						// m_oSelObject is taken as a c3dFeatureFile to reach its GIS file.
						LORVETEC.Graphics.GeomEngine.cGisFile pGisFile = ( m_oSelObject as LORVETEC.Controls.MapEngine.c3dFeatureFile ).GetGisFile();
						if ( pGisFile.SourceType == LORVETEC.Graphics.GeomEngine.eSourceTypes.BGMK )
							iEditDigiMode = 3;
					}
					pElement = m_oMapWND.DrawingEngine.TrackPolygon( false , iEditDigiMode );
				}
				else if ( iUserTool == m_iToolID_MyDigiTXT && this.tbDigiTXT.Enabled )
				{
					// Text placement is treated like node editing, so the tail strips and restores
					// properties and then re-triggers the tbDigiTXT toolbar button.
					bEditNodes = true;
					pElement = m_oMapWND.DrawingEngine.TrackTextDlg( false );
				}
				else if ( iUserTool == m_iToolID_MyDigiBLK && this.tbDigiBLK.Enabled )
				{
				}
				else if ( iUserTool == m_iToolID_MyEditCPY || iUserTool == m_iToolID_MyEditMOV || iUserTool == m_iToolID_MyEditCEQ || iUserTool == m_iToolID_MyEditMEQ ||
					iUserTool == m_iToolID_MyEditCQ2 || iUserTool == m_iToolID_MyEditMQ2 || iUserTool == m_iToolID_MyEditCSY || iUserTool == m_iToolID_MyEditMSY )
				{
					// These eight tool ids share one flow. CPY, CEQ, CQ2 and CSY work on a cloned
					// copy that is appended to the file; MOV, MEQ, MQ2 and MSY update the selected
					// elements in place.
					bool bEditEquidistance = iUserTool == m_iToolID_MyEditCEQ || iUserTool == m_iToolID_MyEditMEQ;
					bool bEditQuadrature = iUserTool == m_iToolID_MyEditCQ2 || iUserTool == m_iToolID_MyEditMQ2;
					bool bEditMirror = iUserTool == m_iToolID_MyEditCSY || iUserTool == m_iToolID_MyEditMSY;
					//
					if ( m_oSelRecordset == null || m_oSelRecordset.GetRecordCount() <= 0 )
						return;
					// Captured before any cloning; the loops below use this count for both the
					// original and the cloned recordset.
					int iRecordCount = m_oSelRecordset.GetRecordCount();
					LORVETEC.Graphics.GeomEngine.cParts[] arrOldGeometrySelRecordset = null;
					pElement = null;
					if ( bEditEquidistance )
					{
						// Equidistance tracking is done against the selection and should yield a
						// two-point element describing the offset.
						pElement = m_oMapWND.DrawingEngine.TrackEquidistance( false , m_oSelRecordset );
					}
					else if ( bEditQuadrature )
					{
						// One picked point is projected onto the first part of the first selected
						// element's geometry. The vector from the projection to the pick is
						// rescaled by ToLength to m_oLastOffst's 2D length. Example: projection
						// (0,0), pick (0,5) and a last offset of length 2 give the line
						// (0,0)-(0,2).
						LORVETEC.Graphics.GeomEngine.tPoint3D pStart = m_oMapWND.DrawingEngine.TrackPoint( false );
						LORVETEC.Graphics.GeomEngine.cElement pReference = m_oSelRecordset[ 0 ];
						LORVETEC.Graphics.GeomEngine.cLine.ProjectToGeometry( pReference.Geometry[ 0 ] , pStart , out LORVETEC.Graphics.GeomEngine.tPoint3D pProject );
						pStart = pStart - pProject;
						pStart = pStart.ToLength( m_oLastOffst.Length2D() );
						pElement = new LORVETEC.Graphics.GeomEngine.cElement();
						pElement.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line;
						pElement.Geometry.NumPoints = 2;
						pElement.Geometry.pPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[]{ pProject , pProject + pStart };
					}
					else if ( bEditMirror )
					{
						// Mirror tracking returns the two points of the mirror axis.
						pElement = m_oMapWND.DrawingEngine.TrackMirror( false , m_oSelRecordset );
					}
					else
					{
						// Copy and move tracking returns the drag's start and end points.
						pElement = m_oMapWND.DrawingEngine.TrackDistance( false , m_oSelRecordset );
					}
					//
					this.m_oMapWND.UseWaitCursor = true;
					// Only a two-point result (start and end of the drag or axis) is applied.
					// Anything else counts as a cancelled track and raises OnCancelTracking.
					if ( pElement != null && pElement.Geometry.NumPoints == 2 )
					{
						// The result is written to the selection's owner file, whichever branch
						// produced the element.
						LORVETEC.Graphics.GeomEngine.cGisFile pOutputGisFile = m_oSelRecordset.OwnerFile;
						LORVETEC.Controls.MapEngine.c3dWorkspace pWorkspace = m_oMapWND.Workspace;
						if ( iUserTool == m_iToolID_MyEditCPY || iUserTool == m_iToolID_MyEditCEQ || iUserTool == m_iToolID_MyEditCQ2 || iUserTool == m_iToolID_MyEditCSY )
						{
							// Copy variants clone the recordset before any geometry changes, so
							// the elements already in the file keep their shape and only the
							// modified clones are appended. The cached window points of the old
							// selection are cleared.
							this.m_oSelRecordset = this.m_oSelRecordset.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
							this.m_pSelWndPoints = null;
						}
						// Stays Empty for the offset and mirror paths, which record the previous
						// geometries for undo instead of a displacement.
						LORVETEC.Graphics.GeomEngine.tPoint3D pDisp = LORVETEC.Graphics.GeomEngine.tPoint3D.Empty;
						if ( bEditEquidistance || bEditQuadrature || bEditMirror )
						{
							// Each element's current geometry is kept before it is replaced, so
							// undo can restore it.
							arrOldGeometrySelRecordset = new LORVETEC.Graphics.GeomEngine.cParts[ iRecordCount ];
							for ( int i = 0 ; i < iRecordCount ; i ++ )
							{
								arrOldGeometrySelRecordset[ i ] = this.m_oSelRecordset[ i ].Geometry;
								// Mirror uses the tracked points in order, while equidistance
								// passes them end first. A null result leaves that element's
								// geometry unchanged.
								LORVETEC.Graphics.GeomEngine.cParts pNewGeometry = bEditMirror ? this.m_oSelRecordset[ i ].MakeMirror( pElement.Geometry.pPoints[ 0 ] , pElement.Geometry.pPoints[ 1 ] ) : this.m_oSelRecordset[ i ].MakeEquidistance( pElement.Geometry.pPoints[ 1 ] , pElement.Geometry.pPoints[ 0 ] );
								if ( pNewGeometry != null )
									this.m_oSelRecordset[ i ].Geometry = pNewGeometry;
							}
						}
						else
						{
							// Move and copy apply one displacement to every record. Example: a
							// drag from (10,5) to (13,9) gives (3,4).
							pDisp = pElement.Geometry.pPoints[ 1 ] - pElement.Geometry.pPoints[ 0 ];
							for ( int i = 0 ; i < iRecordCount ; i ++ )
								this.m_oSelRecordset[ i ].Translate( pDisp );
						}
						if ( iUserTool == m_iToolID_MyEditCPY || iUserTool == m_iToolID_MyEditCEQ || iUserTool == m_iToolID_MyEditCQ2 || iUserTool == m_iToolID_MyEditCSY )
						{
							// On a successful append the map is told about the added elements and
							// they become the selection. The undo entry stores the old geometries
							// or the displacement, depending on which path produced the change.
							if ( pOutputGisFile.AppendElements( this.m_oSelRecordset , false ) )
							{
								this.m_oMapWND.DoModifyElements( this.m_oSelRecordset , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added );
								this.m_oMapWND.DoSelectElements( this.m_oSelRecordset );
								if ( arrOldGeometrySelRecordset != null )
									AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageCPY" ) , m_oSelRecordset , arrOldGeometrySelRecordset );
								else
									AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageCPY" ) , m_oSelRecordset , pDisp );
							}
						}
						else
						{
							// Non-copy variants update the existing records; if the update fails,
							// no undo entry is added and no repaint happens here.
							if ( pOutputGisFile.UpdateElements( this.m_oSelRecordset , false ) )
							{
								this.m_oMapWND.DoModifyElements( this.m_oSelRecordset , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited );
								if ( arrOldGeometrySelRecordset != null )
									AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageMOV" ) , this.m_oSelRecordset , arrOldGeometrySelRecordset );
								else
									AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageMOV" ) , this.m_oSelRecordset , pDisp );
							}
						}
						// Cleared so the shared tail below does not save the tracked helper
						// element as a new feature.
						pElement = null;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
					else if ( this.OnCancelTracking != null )
						this.OnCancelTracking( this , new System.EventArgs() );
					// Cleared again for the cancelled path, where it may still hold a tracked
					// element that was not two points long.
					pElement = null;
					// The quadrature tools act once and then hand over to their equidistance
					// counterparts, whether or not this click changed anything.
					if ( iUserTool == m_iToolID_MyEditCQ2 )
						m_oMapWND.UserTool = ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyEditCEQ;
					else if ( iUserTool == m_iToolID_MyEditMQ2 )
						m_oMapWND.UserTool = ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyEditMEQ;
				}
				else if ( iUserTool == m_iToolID_MyEditROT )
				{
					// TrackAngle returns NaN when no angle was obtained, and it gives the pivot in
					// pPointRef.
					double dAngle = this.m_oMapWND.DrawingEngine.TrackAngle( false , m_oSelRecordset , out LORVETEC.Graphics.GeomEngine.tPoint3D pPointRef );
					m_oMapWND.UseWaitCursor = true;
					if ( !double.IsNaN( dAngle ) )
					{
						LORVETEC.Graphics.GeomEngine.cGisFile pOutputGisFile = m_oSelRecordset.OwnerFile;
						LORVETEC.Controls.MapEngine.c3dWorkspace pWorkspace = m_oMapWND.Workspace;
						LORVETEC.Graphics.GeomEngine.cMatrix44 pTransform = new LORVETEC.Graphics.GeomEngine.cMatrix44();
						// A rotation about the Z axis, applied to each element around pPointRef.
						pTransform.Rotate( dAngle , LORVETEC.Graphics.GeomEngine.tPoint3D.AxisZ );
						LORVETEC.Graphics.GeomEngine.cProperty pProperty = null;
						for ( int i = 0 , iCount = this.m_oSelRecordset.GetRecordCount() ; i < iCount ; i ++ )
						{
							// The assignment inside the call lets the following state test use the
							// element just transformed.
							pTransform.Transform( pElement = m_oSelRecordset[ i ] , pPointRef );
							// Only selected or highlighted elements that have a "Rotation"
							// property get it adjusted, by adding (2π − angle) converted to
							// degrees. Example: an angle of π/2 adds 270.
							if ( ( pElement.State & ( LORVETEC.Graphics.GeomEngine.eGeometryStates.Selected | LORVETEC.Graphics.GeomEngine.eGeometryStates.Highlighted ) ) != 0 )
							{
								if ( ( pProperty = pElement.GetProperty( "Rotation" ) ) != null )
									pProperty.Value = ( double ) pProperty.Value + ( ( 2.0 * System.Math.PI - dAngle ) * ( 180.0 / System.Math.PI ) );
							}
						}
						// Reset so the shared tail does not treat the last rotated element as a
						// new element.
						pElement = null;
						// A single undo entry stores the matrix and the pivot, so the whole
						// selection can be reverted together.
						if ( pOutputGisFile.UpdateElements( this.m_oSelRecordset , false ) )
						{
							this.m_oMapWND.DoModifyElements( this.m_oSelRecordset , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited );
							AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageROT" ) , m_oSelRecordset , pTransform , pPointRef );
						}
						pElement = null;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
				}
				else if ( iUserTool == m_iToolID_MyEditSCA )
				{
					// A NaN scale means the interaction produced no factor, and the selection is
					// left as it is.
					double dScale = this.m_oMapWND.DrawingEngine.TrackScale( false , m_oSelRecordset , out LORVETEC.Graphics.GeomEngine.tPoint3D pPointRef );
					m_oMapWND.UseWaitCursor = true;
					if ( !double.IsNaN( dScale ) )
					{
						LORVETEC.Graphics.GeomEngine.cGisFile pOutputGisFile = m_oSelRecordset.OwnerFile;
						LORVETEC.Controls.MapEngine.c3dWorkspace pWorkspace = m_oMapWND.Workspace;
						LORVETEC.Graphics.GeomEngine.cMatrix44 pTransform = new LORVETEC.Graphics.GeomEngine.cMatrix44();
						// The same factor is used on all three axes around pPointRef; with 2, each
						// point's distance from pPointRef doubles.
						pTransform.Scale( dScale , dScale , dScale );
						for ( int i = 0 , iCount = this.m_oSelRecordset.GetRecordCount() ; i < iCount ; i ++ )
							pTransform.Transform( m_oSelRecordset[ i ] , pPointRef );
						if ( pOutputGisFile.UpdateElements( this.m_oSelRecordset , false ) )
						{
							this.m_oMapWND.DoModifyElements( this.m_oSelRecordset , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited );
							AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageSCA" ) , m_oSelRecordset , pTransform , pPointRef );
						}
						pElement = null;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus(); 
					}
				}
				else if ( iUserTool == m_iToolID_MyVrtxADD )
				{
					// Vertex insertion uses the raw click position without snapping; an unmappable
					// position gives a dummy point and the branch does nothing.
					LORVETEC.Graphics.GeomEngine.tPoint3D pPoint = m_oMapWND.ToMapPoint( e.X , e.Y , LORVETEC.Controls.MapEngine.eSnapMethodTypes.None );
					m_oMapWND.UseWaitCursor = true;
					if ( !pPoint.IsDummy() )
					{
						LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = this.m_oSelRecordset;
						// Vertex tools act only on the first selected element.
						pElement = this.m_oSelRecordset[ 0 ];
						// Finds the stretch of the element's geometry closest to the click,
						// returning its part, its end points and its index within the part.
						if ( pElement.Geometry.GetClosestStretch( pPoint , LORVETEC.Graphics.GeomEngine.eSearchingClosestModes.MinimunDistance , out LORVETEC.Graphics.GeomEngine.cPart pPart , out LORVETEC.Graphics.GeomEngine.tPoint3D pStartPoint , out int iStretchIndex , out LORVETEC.Graphics.GeomEngine.tPoint3D pFinishPoint , out int iPointIndex ) )
						{
							// The click is projected onto that stretch, and the vertex is inserted
							// only when PointInSegment2D does not report -1 for the projection.
							LORVETEC.Graphics.GeomEngine.cLine.Project( pStartPoint , pFinishPoint , pPoint , out LORVETEC.Graphics.GeomEngine.tPoint3D pResult );
							if ( LORVETEC.Graphics.GeomEngine.cLine.PointInSegment2D( pStartPoint , pFinishPoint , pResult ) != -1 )
							{
								LORVETEC.Graphics.GeomEngine.cParts pNewGeometry = pElement.Geometry.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
								// The index is the part's start plus stretch + 1, so the new point
								// goes between the stretch's two vertices. Example: part start 4
								// and stretch 2 give insertion at index 7.
								pNewGeometry.Insert( pPart.StartIndex + ( iStretchIndex + 1 ) , pResult );
								// When other elements share this location, EnableGroupOperations
								// stays true across the update of this element and of the related
								// ones, and is lowered afterwards.
								bool bIsSharedVertex = CheckSharedVertex( pElement , pResult , out LORVETEC.Graphics.GeomEngine.IMemRecordset[] oRelatedElements );
								if ( bIsSharedVertex )
									this.EnableGroupOperations = true;
								// The edit is applied to a cloned geometry, so the original is
								// still available to UpdateEditedGeometry.
								UpdateEditedGeometry( pMemRecordset , pElement , pNewGeometry );
								if ( bIsSharedVertex )
								{
									UpdateSharedVertex( oRelatedElements , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , false , pPoint , LORVETEC.Graphics.GeomEngine.tPoint3D.Empty );
									this.EnableGroupOperations = false;
								}
							}
						}
						pElement = null;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
				}
				else if ( iUserTool == m_iToolID_MyVrtxDEL )
				{
					LORVETEC.Graphics.GeomEngine.tPoint3D pPoint = m_oMapWND.ToMapPoint( e.X , e.Y , LORVETEC.Controls.MapEngine.eSnapMethodTypes.None );
					m_oMapWND.UseWaitCursor = true;
					if ( !pPoint.IsDummy() )
					{
						LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = this.m_oSelRecordset;
						pElement = this.m_oSelRecordset[ 0 ];
						// Linear scan for the vertex nearest to the click; on equal distances the
						// earlier index wins.
						double dDistance = double.MaxValue;
						int iVertexIndex = -1;
						for ( int i = 0 , iCount = pElement.Geometry.NumPoints ; i < iCount ; i ++ )
						{
							double dLength = LORVETEC.Graphics.GeomEngine.tPoint3D.Length( pElement.Geometry.pPoints[ i ] , pPoint );
							if ( dLength < dDistance )
							{
								iVertexIndex = i;
								dDistance = dLength;
							}
						}
						if ( iVertexIndex != -1 )
						{
							var pNewGeometry = pElement.Geometry.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
							// RemoveAt is given the element type and may decline; then nothing is
							// updated and no shared vertex is touched.
							if ( pNewGeometry.RemoveAt( iVertexIndex , pElement.Type ) )
							{
								// Reads the removed vertex from the unmodified original geometry,
								// so the related elements are matched on its exact coordinates.
								pPoint = pElement.Geometry.pPoints[ iVertexIndex ];
								bool bIsSharedVertex = CheckSharedVertex( pElement , pPoint , out LORVETEC.Graphics.GeomEngine.IMemRecordset[] oRelatedElements );
								if ( bIsSharedVertex )
									this.EnableGroupOperations = true;
								UpdateEditedGeometry( pMemRecordset , pElement , pNewGeometry );
								if ( bIsSharedVertex )
								{
									// Related elements that share the removed location get it
									// removed as well.
									UpdateSharedVertex( oRelatedElements , LORVETEC.Graphics.GeomEngine.eGeometryStates.Deleted , false , pPoint , LORVETEC.Graphics.GeomEngine.tPoint3D.Empty );
									this.EnableGroupOperations = false;
								}
							}
						}
						// Cleared so the shared tail does not save the first selected element
						// again as a new feature.
						pElement = null;
						this.m_oMapWND.Invalidate();
					this.m_oMapWND.Focus();
					}
				}
				else if ( iUserTool == m_iToolID_MyVrtxMOV )
				{
					// TrackVertex drags one vertex of the first selected element; it reports -1 or
					// a null geometry when no drag happened.
					LORVETEC.Graphics.GeomEngine.cParts pNewGeometry = m_oMapWND.DrawingEngine.TrackVertex( m_oSelRecordset[ 0 ] , out int iVertex );
					m_oMapWND.UseWaitCursor = true;
					if ( pNewGeometry != null && iVertex != -1 )
					{
						LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = m_oSelRecordset;
						pElement = m_oSelRecordset[ 0 ];
						// Old and new positions of the same index. Elements sharing the old
						// position are moved by UpdateSharedVertex from start to finish.
						LORVETEC.Graphics.GeomEngine.tPoint3D pStartPoint = pElement.Geometry.pPoints[ iVertex ];
						LORVETEC.Graphics.GeomEngine.tPoint3D pFinishPoint = pNewGeometry.pPoints[ iVertex ];
						bool bIsSharedVertex = CheckSharedVertex( pElement , pStartPoint , out LORVETEC.Graphics.GeomEngine.IMemRecordset[] oRelatedElements );
						if ( bIsSharedVertex )
							this.EnableGroupOperations = true;
						UpdateEditedGeometry( pMemRecordset , pElement , pNewGeometry );
						if ( bIsSharedVertex )
						{
							UpdateSharedVertex( oRelatedElements , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , false , pStartPoint , pFinishPoint );
							this.EnableGroupOperations = false;
						}
						pElement = null;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
				}
				else if ( IsJoinToolID( iUserTool ) || IsHoleToolID( iUserTool ) )
				{
					// Join and hole tools need tbEditPOL enabled; otherwise the click is ignored.
					if ( this.tbEditPOL.Enabled )
					{
						LORVETEC.Graphics.GeomEngine.cElement pJoiningOrHoleElement = null;
						LORVETEC.Graphics.GeomEngine.IMemRecordset pResultMemRecordset = null;
						m_oMapWND.UseWaitCursor = true;
						// For tools other than JNN and DFF, the second polygon is picked from the
						// map under the click, within the selected feature or else the selected
						// feature file. JNN and DFF draw it with TrackPolygon instead.
						if ( iUserTool != m_iToolID_MyEditJNN && iUserTool != m_iToolID_MyEditDFF )
						{
							var oMemRecordsets = m_oSelFeature == null ? m_oMapWND.SelectElements( m_oSelObject as LORVETEC.Controls.MapEngine.c3dFeatureFile , e.X , e.Y ) : m_oMapWND.SelectElements( new LORVETEC.Catalog.GeoModel.cMapFeature[] { m_oSelFeature } , e.X , e.Y );
							if ( oMemRecordsets != null && oMemRecordsets.GetLength( 0 ) > 0 )
							{
								// Only the first returned recordset is used, and the currently
								// selected element is removed from the candidates so it cannot
								// combine with itself.
								pResultMemRecordset = oMemRecordsets[ 0 ];
								if ( m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0 )
									pResultMemRecordset.GetElements().Remove( m_oSelRecordset[ 0 ] );
								if ( m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0 && pResultMemRecordset.GetRecordCount() > 0 && IsHoleToolID( iUserTool ) )
								{
									LORVETEC.Graphics.GeomEngine.cElement pContainer = m_oSelRecordset[ 0 ];
									// For hole tools, candidates whose parts pass IsPointIn2
									// against the selected element's parts are dropped. The scan
									// runs backwards so removals do not shift indices still to be
									// visited.
									for ( int i = pResultMemRecordset.GetRecordCount() - 1 ; i >= 0 ; i -- )
									{
										LORVETEC.Graphics.GeomEngine.cElement pEvaluateContainer = pResultMemRecordset.GetElements()[ i ];
										foreach ( LORVETEC.Graphics.GeomEngine.cPart pPart in pContainer.Geometry )
										{
											foreach ( LORVETEC.Graphics.GeomEngine.cPart pDiferentPart in pEvaluateContainer.Geometry )
											{
												if ( pDiferentPart.IsPointIn2( pPart ) )
												{
													pResultMemRecordset.GetElements().Remove( pEvaluateContainer );
													break;
												}
											}
										}
									}
								}
								// More than one candidate left is ambiguous: a warning shows the
								// count and the operation stops.
								if ( pResultMemRecordset.GetRecordCount() > 1 )
								{
									System.Windows.Forms.MessageBox.Show( string.Format( LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptWarningMHOLES" ) , pResultMemRecordset.GetRecordCount() ) , LORVETEC.Data.ResourceHelper.GetString( "Application.Title" ) , System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Warning );
									return;
								}
								pJoiningOrHoleElement = pResultMemRecordset.GetRecordCount() > 0 ? pResultMemRecordset[ 0 ] : null;
							}
						}
						else
							pJoiningOrHoleElement = m_oMapWND.DrawingEngine.TrackPolygon( false );
						//
						if ( pJoiningOrHoleElement != null && pJoiningOrHoleElement.Geometry.NumPoints > 0 && pElement != pJoiningOrHoleElement )
						{
							LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = m_oSelRecordset;
							pElement = this.m_oSelRecordset[ 0 ];
							// Join merges the second polygon into the selected one; the hole tools
							// take the difference, cutting it out.
							LORVETEC.Graphics.GeomEngine.cParts pNewGeometry = IsJoinToolID( iUserTool ) ? pElement.MakeSpatialOperation( LORVETEC.Graphics.GeomEngine.eSpatialOperationTypes.Join , pJoiningOrHoleElement ) : pElement.MakeSpatialOperation( LORVETEC.Graphics.GeomEngine.eSpatialOperationTypes.Difference , pJoiningOrHoleElement );
							// The DEL variants later remove the second element, so group
							// operations are enabled beforehand when it came from the map.
							if ( iUserTool == m_iToolID_MyJoinDEL || iUserTool == m_iToolID_MyHoleDEL )
							{
								if ( pResultMemRecordset != null )
									this.EnableGroupOperations = true;
							}
							var arrDiferentPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[ 0 ];
							// Only for hole tools with shared-vertex handling active are the
							// vertices that differ between the new and old geometry computed;
							// otherwise the array stays empty.
							if ( MustuseSharedVertex() && IsHoleToolID( iUserTool ) )
								arrDiferentPoints = CalculateDiferentPoints( pNewGeometry , pElement.Geometry );
							bool bIsSharedVertex = CheckSharedVertex( pElement , arrDiferentPoints , out LORVETEC.Graphics.GeomEngine.IMemRecordset[] oRelatedElements );
							if ( bIsSharedVertex )
								this.EnableGroupOperations = true;
							UpdateEditedGeometry( pMemRecordset , pElement , pNewGeometry );
							pElement = null;
							if ( iUserTool == m_iToolID_MyJoinDEL || iUserTool == m_iToolID_MyHoleDEL )
							{
								if ( pResultMemRecordset != null )
								{
									// The consumed element is wrapped with its own owner file,
									// saved as Deleted and flashed on the map.
									LORVETEC.Graphics.GeomEngine.cGisFile pResultGisFile = pResultMemRecordset.OwnerFile;
									pResultMemRecordset = ToMemRecordset( pJoiningOrHoleElement , pResultGisFile );
									this.SaveOperation( pResultMemRecordset , LORVETEC.Graphics.GeomEngine.eGeometryStates.Deleted );
									m_oMapWND.FlashElement( pJoiningOrHoleElement , 1 );
									// The group flag is kept on when a shared-vertex update still
									// has to run below.
									if ( !bIsSharedVertex )
										this.EnableGroupOperations = false;
								}
							}
							if ( bIsSharedVertex )
							{
								// A second array of the same length, with default values, is
								// passed alongside the changed points.
								LORVETEC.Graphics.GeomEngine.tPoint3D[] arrNewDiferentPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[ arrDiferentPoints.GetLength( 0 ) ];
								UpdateSharedVertex( oRelatedElements , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , true , arrDiferentPoints , arrNewDiferentPoints );
								this.EnableGroupOperations = false;
							}
							this.m_oMapWND.Invalidate();
							this.m_oMapWND.Focus();
						}
					}
				}
				else if ( iUserTool == m_iToolID_MyCutsPOL && this.tbEditPOL.Enabled )
				{
					// The polygon cut uses a tracked line; a null line or one with no points
					// leaves the selection unchanged.
					LORVETEC.Graphics.GeomEngine.cElement pCutLine = m_oMapWND.DrawingEngine.TrackLine( false );
					this.m_oMapWND.UseWaitCursor = true;
					if ( pCutLine != null && pCutLine.Geometry.NumPoints > 0 )
					{
						LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = m_oSelRecordset;
						pElement = this.m_oSelRecordset[ 0 ];
						// Returns the pieces of the first selected polygon, or null when the line
						// does not split it.
						LORVETEC.Graphics.GeomEngine.cParts[] arrNewGeometry = pElement.MakePolygonalDivision( pCutLine );
						if( arrNewGeometry == null )
						{
							this.m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptPolygonNonCutting" );
							this.m_oApplication.FlashWarningMessagePanel( 2 );
							// The wait cursor is still reset by the finally block on this early
							// return.
							return;
						}
						// Several pieces mean the original is updated and new records are
						// appended, so the changes are grouped.
						if ( arrNewGeometry.GetLength( 0 ) > 1 )
							this.EnableGroupOperations = true;
						LORVETEC.Graphics.GeomEngine.tPoint3D[] arrDiferentPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[ 0 ];
						if ( MustuseSharedVertex() )
							arrDiferentPoints = CalculateDiferentPoints( arrNewGeometry[ 0 ] , pElement.Geometry );
						bool bIsSharedVertex = CheckSharedVertex( pElement , arrDiferentPoints , out LORVETEC.Graphics.GeomEngine.IMemRecordset[] oRelatedElements );
						if ( bIsSharedVertex )
							this.EnableGroupOperations = true;
						// The first piece replaces the original element's geometry; the other
						// pieces become new elements.
						UpdateEditedGeometry( pMemRecordset , pElement , arrNewGeometry[ 0 ] );
						if ( arrNewGeometry.GetLength( 0 ) > 1 )
						{
							LORVETEC.Graphics.GeomEngine.cGisFile pResultGisFile = this.m_oSelRecordset.OwnerFile;
							LORVETEC.Graphics.GeomEngine.cElements oAppendElements = new LORVETEC.Graphics.GeomEngine.cElements();
							for ( int i = 1 , iCount = arrNewGeometry.GetLength( 0 ) ; i < iCount ; i ++ )
							{
								// Each extra piece starts as a clone of the original element, so
								// it keeps the original's attributes, and only its geometry is
								// replaced.
								LORVETEC.Graphics.GeomEngine.cElement pNewElement = pElement.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone , LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
								pNewElement.Geometry = arrNewGeometry[ i ];
								oAppendElements.Add( pNewElement );
							}
							this.SaveOperation( ToMemRecordset( oAppendElements , pResultGisFile ) , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added );
							if( !bIsSharedVertex )
								this.EnableGroupOperations = false;
						}
						// Cleared so the tail below does not add the cut polygon as a new element.
						pElement = null;
						if ( bIsSharedVertex )
						{
							LORVETEC.Graphics.GeomEngine.tPoint3D[] arrNewDiferentPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[ arrDiferentPoints.GetLength( 0 ) ];
							UpdateSharedVertex( oRelatedElements , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , true , arrDiferentPoints , arrNewDiferentPoints );
							this.EnableGroupOperations = false;
						}
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
				}
				else if ( iUserTool == m_iToolID_MyExplLNS && this.tbEditLNS.Enabled && this.mnExplLNS.Enabled )
				{
					// The split position uses the current snap method; only line elements of the
					// selection, restricted to m_oSelFeature when one is set, are split there.
					LORVETEC.Graphics.GeomEngine.tPoint3D pPoint = m_oMapWND.ToMapPoint( e.X , e.Y , m_oMapWND.DrawingEngine.SnapMethod );
					this.m_oMapWND.UseWaitCursor = true;
					//
					if ( !pPoint.IsDummy() && m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0 )
					{
						LORVETEC.Graphics.GeomEngine.cElements oOutputElements = new LORVETEC.Graphics.GeomEngine.cElements();
						LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = m_oSelRecordset;
						LORVETEC.Graphics.GeomEngine.cGisFile pGisFile = pMemRecordset.OwnerFile;
						foreach( LORVETEC.Graphics.GeomEngine.cElement pElem in pMemRecordset.GetElements() )
						{
							if ( pElem.Type == LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line )
							{
								if( m_oSelFeature == null || pElem.idFeature == m_oSelFeature.Id  )
								{
									// MakeLinearDivision returns null when the point does not
									// split the line; such lines are skipped.
									LORVETEC.Graphics.GeomEngine.cParts[] arrNewGeometryParts = pElem.MakeLinearDivision( pPoint );
									if ( arrNewGeometryParts != null )
									{
										this.EnableGroupOperations = true;
										var arrOldGeometryParts = new LORVETEC.Graphics.GeomEngine.cParts[] { pElem.Geometry };
										// The element keeps its id and receives the first piece;
										// the remaining pieces are appended as new elements, each
										// with its own undo entry.
										pElem.Geometry = arrNewGeometryParts[ 0 ];
										// A null return from UpdateElement leaves the element out
										// of the new selection and without an undo entry.
										if ( pGisFile.UpdateElement( pElem.id , pElem , false ) != null )
										{
											m_oMapWND.DoModifyElements( pElem , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited );
											this.AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageGPC" ) , ToMemRecordset( pElem , pGisFile ) , arrOldGeometryParts );
											m_oMapWND.FlashElement( pElem , 1 );
											oOutputElements.Add( pElem );
										}
										for( int i = 1 , iCount = arrNewGeometryParts.GetLength( 0 ) ; i < iCount ; i ++ )
										{
											LORVETEC.Graphics.GeomEngine.cElement pNewElement = pElem.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone , LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
											pNewElement.Geometry = arrNewGeometryParts[ i ];
											// AppendElement returns the stored element or null;
											// only stored ones are announced, flashed and
											// selected.
											pNewElement = pGisFile.AppendElement( pNewElement , false );
											if ( pNewElement != null )
											{
												m_oMapWND.DoModifyElements( pNewElement , pGisFile , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added );
												this.AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageADD" ) , ToMemRecordset( pNewElement , pGisFile ) );
												m_oMapWND.FlashElement( pNewElement , 1 );
												oOutputElements.Add( pNewElement );
											}
										}
									}
								}
							}
						}
						// The split results replace the selection; if nothing was split, a warning
						// is flashed in the status panel instead.
						if ( oOutputElements.Count > 0 )
						{
							this.m_oSelRecordset = ToMemRecordset( oOutputElements , pMemRecordset.OwnerFile );
							this.EnableGroupOperations = false;
						}
						else
						{
							this.m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptNonCutting" );
							this.m_oApplication.FlashWarningMessagePanel( 2 );
						}
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
				}
				else if ( ( iUserTool == m_iToolID_MyChmfLNS || iUserTool == m_iToolID_MyFlltLNS ) && this.tbEditLNS.Enabled && this.mnExplLNS.Enabled )
				{
					// FinalVertex is added to the snap so that the click can land on line end
					// points as well as interior vertices.
					LORVETEC.Graphics.GeomEngine.tPoint3D pPoint = m_oMapWND.ToMapPoint( e.X , e.Y , m_oMapWND.DrawingEngine.SnapMethod | LORVETEC.Controls.MapEngine.eSnapMethodTypes.FinalVertex );
					if ( pPoint.IsDummy() || m_oSelRecordset == null || m_oSelRecordset.GetRecordCount() <= 0 )
						return;
					// The prompt is prefilled with the last distance, formatted in EngCultureInfo.
					// An empty or cancelled answer leaves 0, and any value of 0 or less aborts.
					string sInputDistance = LORVETEC.Forms.InputTextDlg.InputText( LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptChamferDistance" ) , LORVETEC.Data.ResourceHelper.GetString( "Application.Title" ) , this.m_dChamferDistance.ToString( System.ClassHelper.EngCultureInfo ) );
					m_oMapWND.UseWaitCursor = true;
					double dDistance = 0.0;
					if( sInputDistance != null && sInputDistance.Length > 0 )
						dDistance = System.ClassHelper.ToDouble( sInputDistance );
					if ( dDistance <= 0.0 )
						return;
					// Only an accepted positive distance is remembered as the next default.
					this.m_dChamferDistance = dDistance;
					LORVETEC.Graphics.GeomEngine.cElements oOutputElements = new LORVETEC.Graphics.GeomEngine.cElements();
					// Collects the line elements (filtered by m_oSelFeature) that have the picked
					// point as a vertex of a part with at least two points.
					LORVETEC.Graphics.GeomEngine.cElements oElementsCutExtends = new LORVETEC.Graphics.GeomEngine.cElements();
					LORVETEC.Graphics.GeomEngine.IMemRecordset pMemRecordset = m_oSelRecordset;
					LORVETEC.Graphics.GeomEngine.cGisFile pGisFile = pMemRecordset.OwnerFile;
					foreach ( LORVETEC.Graphics.GeomEngine.cElement pElem in pMemRecordset.GetElements() )
					{
						if ( pElem.Type == LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line )
						{
							if ( m_oSelFeature == null || pElem.idFeature == m_oSelFeature.Id )
							{
								if ( pElem.Geometry.GetIndexOfPoint( pPoint , false , out LORVETEC.Graphics.GeomEngine.cPart pActivePart , out int iPointIndex ) )
								{
									if ( pActivePart.NumPoints >= 2 )
										oElementsCutExtends.Add( pElem );
								}
							}
						}
					}
					// With one element, the corner must be an interior vertex. Example: part start
					// 10 with 5 points; index 12 gives neighbours 11 and 13, while index 10 gives
					// A = -1 and index 14 gives B = -1, so nothing happens.
					if ( oElementsCutExtends.Count == 1 )
					{
						LORVETEC.Graphics.GeomEngine.cElement pElem = oElementsCutExtends[ 0 ];
						if ( pElem.Geometry.GetIndexOfPoint( pPoint , false , out LORVETEC.Graphics.GeomEngine.cPart pActivePart , out int iPointIndex ) )
						{
							int iPointIndexA = iPointIndex - 1 - pActivePart.StartIndex > -1 ? iPointIndex - 1 : -1;
							int iPointIndexB = iPointIndex + 1 - pActivePart.StartIndex < pActivePart.NumPoints ? iPointIndex + 1 : -1;
							if ( iPointIndexA != -1 && iPointIndexB != -1 )
							{
								LORVETEC.Graphics.GeomEngine.cParts pNewgeometry = pElem.Geometry.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
								// The corner vertex is removed, and the chamfer or fillet points
								// are inserted at that same index.
								pNewgeometry.RemoveAt( iPointIndex );
								LORVETEC.Graphics.GeomEngine.tPoint3D[] arrPoints = iUserTool == m_iToolID_MyChmfLNS ? cElement_MakeChamfer( dDistance , pElem.Geometry.pPoints[ iPointIndexA ] , pElem.Geometry.pPoints[ iPointIndex ] , pElem.Geometry.pPoints[ iPointIndexB ] ) : cElement_MakeFillet( dDistance , pElem.Geometry.pPoints[ iPointIndexA ] , pElem.Geometry.pPoints[ iPointIndex ] , pElem.Geometry.pPoints[ iPointIndexB ] );
								if ( arrPoints.GetLength( 0 ) > 0 )
									pNewgeometry.InsertRange( iPointIndex , arrPoints );
								this.UpdateEditedGeometry( pMemRecordset , pElem , pNewgeometry );
								oOutputElements.Add( pElem );
							}
						}
					}
					else if ( oElementsCutExtends.Count >= 2 )
					{
						// With two or more elements, A must be one that ends at the point and B
						// one that starts there; only the first match for each is used.
						LORVETEC.Graphics.GeomEngine.cElement pElementReferenceToCutA = null;
						LORVETEC.Graphics.GeomEngine.cElement pElementReferenceToCutB = null;
						bool bElementToCutIsAStartPoint = false;
						bool bElementToCutIsBStartPoint = false;
						int iPointIndexReferenceToCutA = -1;
						int iPointIndexReferenceToCutB = -1;
						foreach( LORVETEC.Graphics.GeomEngine.cElement pElem in oElementsCutExtends )
						{
							if ( pElem.Geometry.GetIndexOfPoint( pPoint , false , out LORVETEC.Graphics.GeomEngine.cPart pActivePart , out int iPointIndex ) )
							{
								if ( pElementReferenceToCutA == null && iPointIndex == pActivePart.StartIndex + pActivePart.NumPoints - 1 )
								{
									pElementReferenceToCutA = pElem;
									iPointIndexReferenceToCutA = iPointIndex;
								}
								else if ( pElementReferenceToCutB == null && iPointIndex == pActivePart.StartIndex )
								{
									pElementReferenceToCutB = pElem;
									iPointIndexReferenceToCutB = iPointIndex;
								}
								else if( pElementReferenceToCutA == null && iPointIndex == pActivePart.StartIndex )
								{
									// An element that starts at the point but is needed as A is
									// cloned and reversed with SwapPoints so that it ends there;
									// the flag reverses it back later. The B case below mirrors
									// this.
									pElementReferenceToCutA = pElem.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone , LORVETEC.Graphics.GeomEngine.eAssignDataModes.Reference );
									pElementReferenceToCutA.Geometry.SwapPoints();
									iPointIndexReferenceToCutA = pActivePart.StartIndex + pActivePart.NumPoints - 1;
									bElementToCutIsAStartPoint = true;
								}
								else if( pElementReferenceToCutB == null && iPointIndex == pActivePart.StartIndex + pActivePart.NumPoints - 1 )
								{
									pElementReferenceToCutB = pElem.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone , LORVETEC.Graphics.GeomEngine.eAssignDataModes.Reference );
									pElementReferenceToCutB.Geometry.SwapPoints();
									iPointIndexReferenceToCutB = pActivePart.StartIndex;
									bElementToCutIsBStartPoint = true;
								}
							}
						}
						if ( pElementReferenceToCutA != null && pElementReferenceToCutB != null )
						{
							// The shared vertex is dropped from both lines before the new corner
							// points are added.
							LORVETEC.Graphics.GeomEngine.cParts pNewGeometryA = pElementReferenceToCutA.Geometry.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
							pNewGeometryA.RemoveAt( iPointIndexReferenceToCutA );
							LORVETEC.Graphics.GeomEngine.cParts pNewGeometryB = pElementReferenceToCutB.Geometry.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
							pNewGeometryB.RemoveAt( iPointIndexReferenceToCutB );
							LORVETEC.Graphics.GeomEngine.tPoint3D[] arrPoints = null;
							if( iUserTool == m_iToolID_MyChmfLNS )
							{
								// The chamfer is built from A's previous vertex, the pick and B's
								// next vertex. A ends at the chamfer's first point and its
								// midpoint, and B starts at that midpoint and the second point, so
								// the two lines meet at the middle of the new edge.
								arrPoints = cElement_MakeChamfer( dDistance , pElementReferenceToCutA.Geometry.pPoints[ iPointIndexReferenceToCutA - 1 ] , pPoint , pElementReferenceToCutB.Geometry.pPoints[ iPointIndexReferenceToCutB + 1 ] );
								if ( arrPoints.GetLength( 0 ) > 0 )
								{
									LORVETEC.Graphics.GeomEngine.tPoint3D pPointA = arrPoints[ 0 ];
									LORVETEC.Graphics.GeomEngine.tPoint3D pPointB = arrPoints[ 1 ];
									LORVETEC.Graphics.GeomEngine.tPoint3D pPointM = LORVETEC.Graphics.GeomEngine.tPoint3D.GetMiddlePoint( pPointA , pPointB );
									pNewGeometryA.Add( new LORVETEC.Graphics.GeomEngine.tPoint3D[] { pPointA , pPointM } , false );
									pNewGeometryB.InsertRange( iPointIndexReferenceToCutB , new LORVETEC.Graphics.GeomEngine.tPoint3D[] { pPointM , pPointB } );
								}
							}
							else
							{
								arrPoints = cElement_MakeFillet( dDistance , pElementReferenceToCutA.Geometry.pPoints[ iPointIndexReferenceToCutA - 1 ] , pPoint , pElementReferenceToCutB.Geometry.pPoints[ iPointIndexReferenceToCutB + 1 ] );
								if ( arrPoints.GetLength( 0 ) > 0 )
								{
									// The fillet points are appended to A and inserted at the
									// start of B, using the given division extension modes.
									pNewGeometryA.Add( arrPoints , LORVETEC.Graphics.GeomEngine.eLinearDivisionExtensionModes.None , LORVETEC.Graphics.GeomEngine.eLinearDivisionExtensionModes.BackTo | LORVETEC.Graphics.GeomEngine.eLinearDivisionExtensionModes.InFrontTo , false );
									pNewGeometryB.InsertRange( iPointIndexReferenceToCutB , arrPoints , LORVETEC.Graphics.GeomEngine.eLinearDivisionExtensionModes.BackTo , LORVETEC.Graphics.GeomEngine.eLinearDivisionExtensionModes.BackTo | LORVETEC.Graphics.GeomEngine.eLinearDivisionExtensionModes.InFrontTo );
								}
							}
							// Elements reversed to fit the A or B role get their original
							// direction back before they are stored.
							if ( bElementToCutIsAStartPoint )
							{
								pNewGeometryA.SwapPoints();
							}
							if ( bElementToCutIsBStartPoint )
							{
								pNewGeometryB.SwapPoints();
							}
							// Both updates are made only when points were produced, and they are
							// grouped by the flag.
							if ( arrPoints != null && arrPoints.GetLength( 0 ) > 0 )
							{
								this.EnableGroupOperations = true;
								this.UpdateEditedGeometry( pMemRecordset , pElementReferenceToCutA , pNewGeometryA );
								oOutputElements.Add( pElementReferenceToCutA );
								this.UpdateEditedGeometry( pMemRecordset , pElementReferenceToCutB , pNewGeometryB );
								oOutputElements.Add( pElementReferenceToCutB );
								this.EnableGroupOperations = false;
							}
						}
					}
					// The edited lines become the new selection; if none changed, the status panel
					// reports it.
					if ( oOutputElements.Count > 0 )
					{
						this.m_oSelRecordset = ToMemRecordset( oOutputElements , pMemRecordset.OwnerFile );
						this.m_oMapWND.DoSelectElements( this.m_oSelRecordset );
					}
					else
					{
						this.m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptNonChamfering" );
						this.m_oApplication.FlashWarningMessagePanel( 2 );
					}
					this.m_oMapWND.Invalidate();
					this.m_oMapWND.Focus();
				}
				else if( ( iUserTool == m_iToolID_MyCutsLNS || iUserTool == m_iToolID_MyProjLNS ) && this.tbEditLNS.Enabled )
				{
					// First stage of the two-step line tools. For ProjLNS the reference line is
					// drawn now; otherwise the first selected element is taken and the selection
					// is cleared. The tool then moves to its LN2 stage.
					if ( iUserTool == m_iToolID_MyProjLNS )
					{
						LORVETEC.Graphics.GeomEngine.cElement pReferenceLine = m_oMapWND.DrawingEngine.TrackLine( false );
						if ( pReferenceLine == null )
							return;
						// m_oCutextdElement holds the reference until the second stage uses it or
						// a right-click drops it.
						m_oCutextdElement = pReferenceLine;
						m_oMapWND.UserTool = iUserTool == m_iToolID_MyCutsLNS ? ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyCutsLN2 : ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyProjLN2;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
					else if ( m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0 )
					{
						m_oCutextdElement = m_oSelRecordset[ 0 ];
						m_oMapWND.DoSelectNull();
						m_oMapWND.UserTool = iUserTool == m_iToolID_MyCutsLNS ? ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyCutsLN2 : ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyProjLN2;
						this.m_oMapWND.Invalidate();
						this.m_oMapWND.Focus();
					}
				}
				else if ( iUserTool == m_iToolID_MyCutsLN2 || iUserTool == m_iToolID_MyProjLN2 )
				{
					if ( tbEditLNS.Enabled )
					{
						// A right-click in the second stage discards the reference and returns to
						// the first-stage tool.
						if ( ( e.Button & System.Windows.Forms.MouseButtons.Right ) == System.Windows.Forms.MouseButtons.Right )
						{
							m_oCutextdElement = null;
							this.m_oMapWND.UserTool = iUserTool == m_iToolID_MyCutsLN2 ? ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyCutsLNS : ( LORVETEC.Controls.MapEngine.eUserToolTypes ) m_iToolID_MyProjLNS;
							this.m_oMapWND.Invalidate();
							this.m_oMapWND.Focus();
						}
						else
						{
							m_oMapWND.UseWaitCursor = true;
							if ( m_oCutextdElement != null )
							{
								bool bFoundSome = false;
								// Candidates are picked under the click, within the selected
								// feature or else the selected feature file.
								var oMemRecordsets = m_oSelFeature == null ? m_oMapWND.SelectElements( m_oSelObject as LORVETEC.Controls.MapEngine.c3dFeatureFile , e.X , e.Y ) : m_oMapWND.SelectElements( new LORVETEC.Catalog.GeoModel.cMapFeature[] { m_oSelFeature } , e.X , e.Y );
								if ( oMemRecordsets != null && oMemRecordsets.GetLength( 0 ) > 0 )
								{
									var pEditPoint = m_oMapWND.ToMapPoint( e.X , e.Y , LORVETEC.Controls.MapEngine.eSnapMethodTypes.None );
									foreach ( var oMemRecordset in oMemRecordsets )
									{
										foreach ( LORVETEC.Graphics.GeomEngine.cElement _Element in oMemRecordset.GetElements() )
										{
											int iToolID = iUserTool;
											if ( _Element.Type == LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line && !bFoundSome )
											{
												// For each line, the helper decides whether it
												// should be cut at the reference or extended to it
												// relative to the click. None means the line is
												// skipped, and at most one line is edited per click
												// because bFoundSome is set after the first edit.
												cDigitalizer._OperationToStrecthLine eLineExtendAndCut = cElement_CalculateIfMakeCuttingTo( _Element , m_oCutextdElement , pEditPoint );
												if ( eLineExtendAndCut != cDigitalizer._OperationToStrecthLine.None )
													iToolID = eLineExtendAndCut == cDigitalizer._OperationToStrecthLine.Cutting ? m_iToolID_MyCutsLN2 : m_iToolID_MyProjLN2;
												else
													continue;
												var pNewGeometry = iToolID == m_iToolID_MyCutsLN2 ? cElement_MakeCuttingTo( _Element , m_oCutextdElement , pEditPoint ) : cElement_MakeExtendsTo( _Element , m_oCutextdElement , pEditPoint );
												if ( pNewGeometry != null )
												{
													var pOldGeometry = _Element.Geometry;
													_Element.Geometry = pNewGeometry;
													m_oMapWND.DoSelectNull();
													m_oSelRecordset = ToMemRecordset( _Element , oMemRecordset.OwnerFile );
													// The edited element becomes the selection, and its
													// old geometry is stored for undo.
													this.SaveOperation( m_oSelRecordset , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , new LORVETEC.Graphics.GeomEngine.cParts[]{ pOldGeometry } );
													m_oMapWND.DoSelectElements( m_oSelRecordset );
													bFoundSome = true;
												}
											}
										}
									}
								}
								// The status panel is warned when no line under the click was cut
								// or extended.
								if( !bFoundSome )
								{
									this.m_oApplication.StatusMessagePanel.Text = LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptNonEditing" );
									this.m_oApplication.FlashWarningMessagePanel( 2 );
								}
							}
						}
					}
				}
				//
				if ( pElement != null && pElement.Type == LORVETEC.Graphics.GeomEngine.eGeometryTypes.Polygon )
				{
					// Polygons with more than two points are rejected when a positive minimum area
					// is configured and not reached. Example: minimum 10 and area 4 show a warning
					// and nothing is saved.
					if ( pElement.Geometry.NumPoints > 2 && m_dMinPolygonArea > 0.0 && pElement.GetArea() < m_dMinPolygonArea )
					{
						System.Windows.Forms.MessageBox.Show( string.Format( LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptMinPolygonArea" ) , pElement.GetArea() , m_dMinPolygonArea ) , LORVETEC.Data.ResourceHelper.GetString( "Application.Title" ) , System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Warning );
						return;
					}
				}
				//
				if ( pElement != null && pElement.Type == LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line )
				{
					// Lines work the same way against a positive minimum perimeter, once they have
					// more than one point.
					if ( pElement.Geometry.NumPoints > 1 && m_dMinLinePerimeter > 0.0 && pElement.GetPerimeter() < m_dMinLinePerimeter )
					{
						System.Windows.Forms.MessageBox.Show( string.Format( LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptMinLinePerimeter" ) , pElement.GetPerimeter() , m_dMinLinePerimeter ) , LORVETEC.Data.ResourceHelper.GetString( "Application.Title" ) , System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Warning );
						return;
					}
				}
				//
				if ( pElement != null && pElement.Geometry.NumPoints > 0 && m_oSelObject != null )
				{
					// New or node-edited elements are stored in the selected feature file's GIS
					// file.
					LORVETEC.Graphics.GeomEngine.cGisFile pGisFile = ( m_oSelObject as LORVETEC.Controls.MapEngine.c3dFeatureFile ).GetGisFile();
					LORVETEC.Controls.MapEngine.c3dWorkspace pWorkspace = m_oMapWND.Workspace;
					LORVETEC.Catalog.GeoModel.cEcfConfiguration.cFeature pTableData = null;
					//
					m_oMapWND.UseWaitCursor = true;
					//
					LORVETEC.Graphics.GeomEngine.cProperty[] arrProps = null;
					// Node-edited elements have their properties set aside, so the table
					// definition rebuilds them. They are copied back by name further down.
					if ( bEditNodes )
					{
						arrProps = pElement.pProperties;
						pElement.pProperties = null;
					}
					// The field definitions come from the selected feature when there is one,
					// otherwise from the file itself.
					LORVETEC.Graphics.GeomEngine.cFieldsDef pFieldsDef = this.m_oSelFeature != null ? this.m_oSelFeature.GetTableDef( pGisFile ) : pGisFile.GetTableDef();
					// The feature id is assigned only when the feature accepts this geometry type.
					if ( this.m_oSelFeature != null && this.m_oSelFeature.IsEquivGeometryTypes( pElement.Type ) )
						pElement.idFeature = this.m_oSelFeature.Id;
					//
					if ( oEcfHanderCtrl.EcfContext != null )
					{
						// A feature found in the ECF context normalizes the element's properties
						// against the field definitions.
						if ( ( pTableData = oEcfHanderCtrl.EcfContext.GetFeature( pElement.idFeature ) ) != null )
							pTableData.NormalizeProperties( pElement , pFieldsDef );
					}
					// Elements still without properties get defaults from the field definitions,
					// and a "Feature" field, if present, receives the feature id.
					if ( pElement.pProperties == null && pFieldsDef != null )
					{
						pElement.pProperties = pFieldsDef.ToProperties();
						if( pElement.IndexOfProperty( "Feature" ) != -1 )
							pElement.GetProperty( "Feature" ).Value = pElement.idFeature;
					}
					//
					LORVETEC.Graphics.GeomEngine.cRelGeoDBInfo pRelGeoDBInfo = this.m_oSelFeature != null ? this.m_oSelFeature.RelGeoDBInfo : pGisFile.RelGeoDBInfo;
					LORVETEC.Graphics.GeomEngine.cProperty pPropertyIndex = null;
					if ( pRelGeoDBInfo != null )
					{
						// The identity field, if the element has it, is set one past the last
						// stored identity; a last value of 41 gives 42.
						if ( ( pPropertyIndex = pElement.GetProperty( pRelGeoDBInfo.FieldName ) ) != null )
							pPropertyIndex.Value = pRelGeoDBInfo.GetLastIdentity( false ) + 1;
					}
					//
					if ( bEditNodes && arrProps != null )
					{
						foreach( LORVETEC.Graphics.GeomEngine.cProperty pProp in arrProps )
						{
							// Old values are copied only for names that still exist in the new
							// property set; all other names are dropped.
							int iPpropertyIndex = LORVETEC.Graphics.GeomEngine.cProperty.IndexOfProperty( pProp.Name , pElement.pProperties );
							if ( iPpropertyIndex != -1 )
								pElement.pProperties[ iPpropertyIndex ].Value = pProp.Value;
						}
					}
					//
					if ( iUserTool == m_iToolID_MyDigiLNC && this.tbDigiLNC.Enabled && pElement != null && pGisFile != null )
					{
						// A connected line being drawn splits every existing line it overlaps at
						// its own start and end points. Deleted elements and the new line itself
						// are excluded first.
						LORVETEC.Graphics.GeomEngine.cElements arrElements = pGisFile.Search( pElement.Extent , LORVETEC.Graphics.GeomEngine.eSearchingModes.Overlaps , string.Empty );
						if ( arrElements != null && arrElements.Count > 0 )
						{
							arrElements.ClearDeletedElements();
							LORVETEC.Graphics.GeomEngine.tPoint3D pStartPoint = pElement.Geometry.pPoints[ 0 ];
							LORVETEC.Graphics.GeomEngine.tPoint3D pFinishPoint = pElement.Geometry.pPoints[ pElement.Geometry.NumPoints - 1 ];
							arrElements = arrElements.GetElements( LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line );
							arrElements.Remove( pElement );
							bool bIsSaveOperation = false;
							foreach ( LORVETEC.Graphics.GeomEngine.cElement pEditElement in arrElements )
							{
								if ( m_oSelFeature == null || pEditElement.idFeature == m_oSelFeature.Id )
								{
									LORVETEC.Graphics.GeomEngine.cParts[] arrNewGeometryParts = pEditElement.MakeLinearDivision( new LORVETEC.Graphics.GeomEngine.tPoint3D[] { pStartPoint , pFinishPoint } );
									if ( arrNewGeometryParts != null )
									{
										this.EnableGroupOperations = true;
										// The new line is saved only once, before the first
										// successful split, and it becomes the selection.
										if ( !bIsSaveOperation )
										{
											this.SaveOperation( m_oSelRecordset = ToMemRecordset( pElement , pGisFile ) , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added );
											bIsSaveOperation = true;
										}
										var arrOldGeometryParts = new LORVETEC.Graphics.GeomEngine.cParts[] { pEditElement.Geometry };
										pEditElement.Geometry = arrNewGeometryParts[ 0 ];
										if ( pGisFile.UpdateElement( pEditElement.id , pEditElement , false ) != null )
										{
											m_oMapWND.DoModifyElements( pEditElement , LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited );
											this.AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Edited , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageGPC" ) , ToMemRecordset( pEditElement , pGisFile ) , arrOldGeometryParts );
											m_oMapWND.FlashElement( pEditElement , 1 );
										}
										for ( int i = 1 , iCount = arrNewGeometryParts.GetLength( 0 ) ; i < iCount ; i ++ )
										{
											LORVETEC.Graphics.GeomEngine.cElement pNewElement = pEditElement.Clone( LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone , LORVETEC.Graphics.GeomEngine.eAssignDataModes.Clone );
											pNewElement.Geometry = arrNewGeometryParts[ i ];
											pNewElement = pGisFile.AppendElement( pNewElement , false );
											if( pNewElement != null )
											{
												m_oMapWND.DoModifyElements( pNewElement , pGisFile , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added );
												this.AppendUndoOperation( LORVETEC.Graphics.GeomEngine.eGeometryStates.Added , LORVETEC.Data.ResourceHelper.GetString( "Digitalizer.PromptUndoMessageADD" ) , ToMemRecordset( pNewElement , pGisFile ) );
												m_oMapWND.FlashElement( pNewElement , 1 );
											}
										}
									}
								}
							}
							// Once the new line has been saved here, clearing pElement stops the
							// save below from adding it again.
							if ( bIsSaveOperation )
								pElement = null;
						}
					}
					//
					if ( pElement != null )
					{
						// Otherwise the element is saved as Added and becomes the selection.
						this.SaveOperation( m_oSelRecordset = ToMemRecordset( pElement , pGisFile ) , LORVETEC.Graphics.GeomEngine.eGeometryStates.Added );
					}
					// Every path through this tail lowers the group flag, whether or not a split
					// raised it.
					this.EnableGroupOperations = false;
					//
					if ( bEditNodes )
					{
						// After node or text editing, the text toolbar button is clicked again
						// through the same handler.
						this.tlbToolbar_ButtonClick( this , new System.Windows.Forms.ToolBarButtonClickEventArgs( this.tbDigiTXT ) );
					}
				}
			}
			catch( System.Exception e2 )
			{
				// Any failure in the tool branches is reported in an error message box instead of
				// escaping the mouse handler.
				System.Windows.Forms.MessageBox.Show( e2.Message , LORVETEC.Data.ResourceHelper.GetString( "Application.Title" ) , System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Error );
			}
			finally
			{
				// The finally also runs after the early returns inside the try block. Its own try
				// keeps a failure while resetting the cursor from escaping.
				try
				{
					m_oMapWND.UseWaitCursor = false;
				}
				catch{}
			}
		}
	}
}
