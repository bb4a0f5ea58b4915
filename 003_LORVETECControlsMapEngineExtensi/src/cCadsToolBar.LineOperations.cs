/*
 * Line-editing tools for the map window's CAD toolbar: they move, copy in parallel, draw
 * perpendiculars to, extend, rotate, re-code and split line elements. Each LineOperator method
 * works on the first element of _lineSelection and checks that its feature belongs to the active
 * floor. It then asks the drawing engine for a point, angle or typed length and computes new
 * geometry with GetTwoLinesCrossing2D. It commits the result in one of three ways: through
 * InsertBreakingLine when breaking is set, through the window's EditorProvider when one exists, or
 * directly through the file and DoModifyElements. These methods share the selected segment
 * _stretchSelA/_stretchSelB, _pickedPoint and _distance. CRecodLineTool picks a cursor and
 * snapping from its option string and applies draw, recode or break on a click.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

using GUI = LORVETEC.Utils.GUI;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	public partial class cCadsToolBar : IMapExtension
	{


	// Inner Classes with tools and objects


	protected partial class EditTextTool : ToolClass
	{
		/// <summary>
		/// Turns forced snapping off and sets the snap method to None, so text placement follows
		/// the cursor without jumping to vertices; nothing happens if the window has no drawing
		/// engine.
		/// </summary>
		public override void AfterSelectedAction(cMapWndCtrl window)
		{
			if (window.DrawingEngine!=null)
			{
				window.DrawingEngine.AlwaysSnapping = false;
				window.DrawingEngine.SnapMethod = eSnapMethodTypes.None;
			}
		}
	}




	// Tools

	protected partial class LineOperator: CLineTool
	{
		/// <summary>
		/// Step state of the operator; _applyMode starts at PointLine.
		/// </summary>
		private enum ApplySteps {PointLine, DoLineOperation};
		private ApplySteps _applyMode = ApplySteps.PointLine;

		/// <summary>
		/// Translates the selected line by the vector from _pickedPoint to a point the user tracks.
		/// With breaking set, the line is also split at the destination, but only if some other
		/// line on the floor can be divided at that point.
		/// </summary>
		protected void MoveLine(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection != null)
			{
				cElement lineElement = _lineSelection[0];
				// The feature id must lie in the floor's range; otherwise a message is shown and
				// the geometry is left untouched.
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Mover línea");
				else
				{
					// TrackText supplies the destination point; null means the user cancelled, so
					// the method returns before anything is changed.
					cElement trackElement = window.DrawingEngine.TrackText(false, "", 1.0, 0.0, default(eAlignmentTypes));
					if (trackElement == null)
						return;

					// Copy of the geometry before the move, handed to the update or insert call as
					// the previous shape.
					cParts oldParts = new cParts(lineElement.Geometry, eAssignDataModes.Clone);

					cMatrix44 tMove = new cMatrix44();
					// Example: picked (10,5) and destination (12,9) give a translation of (2,4)
					// applied to every vertex.
					tMove.Translate(trackElement.Geometry.pPoints[0] - _pickedPoint);

					// Transforms lineElement in place, so the selected element itself now carries
					// the moved geometry.
					tMove.Transform(lineElement);

					if (breaking)
					{
						bool linkEnds = false;

						cGisFile lineGisFile = gFile;
						cParts[] breakParts;
						// Restricts the search to the floor's half-open feature range; base 1000
						// with extent 100 gives "feature >= 1000 and feature < 1100".
						cElements lineElements = lineGisFile.Search(
							"feature >= " + floor.FeatureBase.ToString() + " and feature < " + 
							(floor.FeatureBase + floor.FeatureExtent));
						lineElements = lineElements.GetElements(eGeometryTypes.Line);
						foreach (cElement lineElement2 in lineElements)
						{
							// Skips the moved line so it does not count as its own split partner.
							if (lineElement2 == lineElement)
								continue;

							// Only whether another line divides at the destination matters here;
							// the returned parts are discarded and the loop stops at the first
							// match.
							breakParts = lineElement2.MakeLinearDivision(trackElement.Geometry.pPoints[0]);
							if (breakParts != null && breakParts.Length > 0)
							{
								linkEnds = true;
								break;
							}

						} // foreach

						cParts[] allParts = null;
						// The moved line is divided only when linkEnds found a partner; otherwise
						// allParts stays null and the whole line goes through InsertBreakingLine.
						if (linkEnds)
							allParts = lineElement.MakeLinearDivision(trackElement.Geometry.pPoints[0]);

						// Break operation...

						if (allParts == null || allParts.Length <= 1)
							InsertBreakingLine(window, gFile, floor, lineElement, true, oldParts);
						else
						{
							// The first part stays in the original element, which is inserted with
							// oldParts as an edit; each remaining part becomes a new element.
							lineElement.Geometry = allParts[0];
							InsertBreakingLine(window, gFile, floor, lineElement, true, oldParts);
							
							// New broken lines from this one

							for (int i = 1; i<allParts.Length; i++)
							{
								// Each extra part gets its own clone of the original element and
								// replaces its geometry; it is inserted as new, with no previous
								// parts.
								cElement newElement = lineElement.Clone(eAssignDataModes.Reference, eAssignDataModes.Clone);
								newElement.Geometry = allParts[i];

								InsertBreakingLine(window, gFile, floor, newElement, false, null);
							}
						}
					}
					else
					{
						// Without breaking, the change goes through the editor provider when
						// present, labelled and followed by clearing the selection; otherwise the
						// window marks the element as Edited.
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoUpdateElement(gFile, lineElement, oldParts, "Mover línea");
							window.DoSelectNull();
						}
						else
						{
							window.DoModifyElements(lineElement, gFile, eGeometryStates.Edited);
						}
					}

					window.Refresh();
					// Ends the move operation after a successful commit.
					ResetMode();
				}
			}
		}

		/// <summary>
		/// Copies the selected line so that it passes through a tracked point. The offset is found
		/// by intersecting a perpendicular through _stretchSelA with a parallel through the point.
		/// Example: A (0,0), B (10,0), point (3,4) give a crossing at (0,4), so every vertex shifts
		/// by (0,4).
		/// </summary>
		protected void DrawParallelLinePt(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Línea paralela por punto");
				else
				{
					// A new segment with start point trackElement.Geometry.pPoints[0]...

					cElement trackElement = window.DrawingEngine.TrackText(false, "", 1.0, 0.0, default(eAlignmentTypes));
					if (trackElement == null)
						return;

					tPoint3D stretchVector = _stretchSelB - _stretchSelA;
					// Rotates the segment direction 90 degrees counter-clockwise: (x,y) becomes
					// (-y,x).
					tPoint3D newVector = new tPoint3D(-stretchVector.y, stretchVector.x);

					tPoint3D	tTemp;
					// Returns with no change when the two lines are parallel or degenerate, for
					// example when A equals B.
					if (!GetTwoLinesCrossing2D(_stretchSelA, _stretchSelA+newVector,
						trackElement.Geometry.pPoints[0], trackElement.Geometry.pPoints[0]+stretchVector, out tTemp))
						return;

					// Turns the crossing into an offset vector measured from A.
					tTemp -= _stretchSelA;

					// Both modes are Clone, so the copy's geometry can be shifted without touching
					// the original line.
					cElement newElement = new cElement(lineElement, eAssignDataModes.Clone, eAssignDataModes.Clone);

					// Traslación de la geometría...

					for (int j=0; j<newElement.Geometry.NumPoints; j++)
					{
						newElement.Geometry.pPoints[j] += tTemp;
					}
					// Runs the Geometry setter again after the points were changed in place.
					newElement.Geometry = newElement.Geometry;

					// Insert new line
				
					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, newElement, false, null);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoAppendElement(gFile, newElement, "Inserción línea");
							window.DoSelectNull();
						}
						else
						{
							// Without a provider, the element returned by AppendElement is the one
							// reported as Added.
							newElement = gFile.AppendElement(newElement, true);
							window.DoModifyElements(newElement, gFile, eGeometryStates.Added);
						}
					}

					// No ResetMode here, so the tool stays ready for another parallel line.
					window.Refresh();
				}
			}
		}

		/// <summary>
		/// Copies the selected line at the fixed _distance, on the side of the tracked point.
		/// Example: A (0,0), B (10,0), point (3,4) and _distance 2: the foot of the point on the
		/// segment line is (3,0), the side vector is (0,4), and it is scaled to (0,2).
		/// </summary>
		protected void DrawParallelLineDi(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Línea paralela por punto");
				else
				{
					cElement trackElement = window.DrawingEngine.TrackText(false, "", 1.0, 0.0, default(eAlignmentTypes));
					if (trackElement == null)
						return;

					tPoint3D stretchVector = _stretchSelB - _stretchSelA;
					tPoint3D newVector = new tPoint3D(-stretchVector.y, stretchVector.x);

					tPoint3D	tTemp;
					// Intersects the segment's infinite line with a perpendicular through the
					// tracked point, which gives the foot of that point.
					if (!GetTwoLinesCrossing2D(_stretchSelA, _stretchSelB,
						trackElement.Geometry.pPoints[0], trackElement.Geometry.pPoints[0]+newVector, out tTemp))
						return;

					tTemp = trackElement.Geometry.pPoints[0] - tTemp;
					// A point on the segment's line gives a zero vector and no side to offset to,
					// so the method returns before the division below.
					if (tTemp.Length2D() == 0)
						return;

					// Traslado los _distance m en dirección tTemp al nuevo elemento

					tTemp *= _distance/tTemp.Length2D();

					cElement newElement = new cElement(lineElement, eAssignDataModes.Clone, eAssignDataModes.Clone);

					// Traslación de la geometría...

					for (int j=0; j<newElement.Geometry.NumPoints; j++)
					{
						newElement.Geometry.pPoints[j] += tTemp;
					}
					newElement.Geometry = newElement.Geometry;
				
					// Insert new line
				
					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, newElement, false, null);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoAppendElement(gFile, newElement, "Inserción línea");
							window.DoSelectNull();
						}
						else
						{
							newElement = gFile.AppendElement(newElement, true);
							window.DoModifyElements(newElement, gFile, eGeometryStates.Added);
						}
					}

					_lineSelection[0] = newElement;
					_stretchSelA += tTemp;
					_stretchSelB += tTemp;

					window.Refresh();
				}
			}
		}

		/// <summary>
		/// Adds a two-point line from the tracked point to its foot on the selected segment's
		/// infinite line. Example: point (3,4) on A (0,0), B (10,0) gives (3,4)-(3,0); the foot may
		/// lie beyond A or B.
		/// </summary>
		protected void DrawPerpendicularLinePt(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Línea paralela por punto");
				else
				{
					// A new segment with end point trackElement.Geometry.pPoints[0]...

					cElement trackElement = window.DrawingEngine.TrackText(false, "", 1.0, 0.0, default(eAlignmentTypes));
					if (trackElement == null)
						return;

					tPoint3D stretchVector = _stretchSelB - _stretchSelA;
					tPoint3D newVector = new tPoint3D(-stretchVector.y, stretchVector.x);

					tPoint3D	tTemp;
					if (!GetTwoLinesCrossing2D(_stretchSelA, _stretchSelB,
						trackElement.Geometry.pPoints[0], trackElement.Geometry.pPoints[0]+newVector, out tTemp))
						return;

					// Clones the element's attributes and then replaces its geometry with the line
					// built by MakeLine.
					cElement newElement = lineElement.Clone(eAssignDataModes.Reference, eAssignDataModes.Clone);
					newElement.Geometry = gFile.MakeLine(trackElement.Geometry.pPoints[0], tTemp).Geometry;
				
					// Insert new line
				
					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, newElement, false, null);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoAppendElement(gFile, newElement, "Inserción línea");
							window.DoSelectNull();
						}
						else
						{
							newElement = gFile.AppendElement(newElement, true);
							window.DoModifyElements(newElement, gFile, eGeometryStates.Added);
						}
					}

					window.Refresh();
				}
			}
		}

		/// <summary>
		/// Adds a line that starts at _pickedPoint, runs perpendicular to the segment and ends
		/// where it meets the parallel through the tracked point. Example: _pickedPoint (5,0),
		/// segment along x, point (1,7) give (5,0)-(5,7).
		/// </summary>
		protected void DrawPerpendicularLineFr(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Línea paralela por punto");
				else
				{
					cElement trackElement = window.DrawingEngine.TrackText(false, "", 1.0, 0.0, default(eAlignmentTypes));
					if (trackElement == null)
						return;

					tPoint3D stretchVector = _stretchSelB - _stretchSelA;
					tPoint3D newVector = new tPoint3D(-stretchVector.y, stretchVector.x);

					tPoint3D	tTemp;
					if (!GetTwoLinesCrossing2D(_pickedPoint, _pickedPoint+newVector,
						trackElement.Geometry.pPoints[0], trackElement.Geometry.pPoints[0]+stretchVector, out tTemp))
						return;

					cElement newElement = lineElement.Clone(eAssignDataModes.Reference, eAssignDataModes.Clone);
					newElement.Geometry = gFile.MakeLine(_pickedPoint, tTemp).Geometry;
				
					// Insert new line
				
					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, newElement, false, null);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoAppendElement(gFile, newElement, "Inserción línea");
							window.DoSelectNull();
						}
						else
						{
							newElement = gFile.AppendElement(newElement, true);
							window.DoModifyElements(newElement, gFile, eGeometryStates.Added);
						}
					}

					window.Refresh();
					ResetMode();
				}
			}
		}

		/// <summary>
		/// Moves one end vertex of the selected line onto a target. The target is the intersection
		/// with the single line under the target point, or, when there is none, the target point's
		/// projection onto the end segment's line.
		/// </summary>
		protected void ExtendLinePt(cMapWndCtrl window, cGisFile gFile, FloorDef floor, int wndX, int wndY, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Extender línea por punto");
				else
				{
					// Select a line...

					cElement tElement = window.DrawingEngine.TrackText(false, "", 0.0, 0.0);

					tPoint3D pMapToIntersect;
					tPoint3D pWndToIntersect;
					// When tracking is cancelled, the click position wndX/wndY is used as the
					// target instead.
					if (tElement != null)
					{
						pMapToIntersect = tElement.Geometry.pPoints[0];
						Point oWnd = window.ToWndPoint(pMapToIntersect);
						pWndToIntersect = new tPoint3D(oWnd.X, oWnd.Y);
					}
					else
					{
						pMapToIntersect = window.ToMapPoint(wndX, wndY);
						pWndToIntersect = new tPoint3D(wndX, wndY);
					}

					c3dFeatureFile document = window.ActiveObject as c3dFeatureFile;
					IMemRecordset[] elements = window.SelectElements(document, (int)pWndToIntersect.x, (int)pWndToIntersect.y);
			
					cElement newElement = null;
					// A target line is used only when exactly one record is hit and it is a line;
					// any other result falls back to the perpendicular.
					if (elements.Length>0 && elements[0].GetRecordCount() == 1 && elements[0][0].Type==eGeometryTypes.Line)
						newElement = elements[0][0];

					// Buscar entre los vértices la más cercana a _selA y _selB

					int ptIndexA, ptIndexB;
					// ptIndexB is the vertex that moves and ptIndexA its neighbour. If the
					// selected segment is the first one, the start moves; if it is the last one,
					// the end moves. Otherwise the end nearer _pickedPoint moves. Two-point lines
					// skip the segment tests and go straight to the distance rule.
					if ((lineElement.Geometry.NumPoints>2) && ( 
						    (_stretchSelA == lineElement.Geometry.pPoints[0] && _stretchSelB == lineElement.Geometry.pPoints[1]) ||
						    (_stretchSelA == lineElement.Geometry.pPoints[1] && _stretchSelB == lineElement.Geometry.pPoints[0])) 
						)
					{
						ptIndexA = 1;
						ptIndexB = 0;
					}
					else
						if ((lineElement.Geometry.NumPoints>2) && ( 
							(_stretchSelA == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-1] && _stretchSelB == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-2]) ||
							(_stretchSelA == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-2] && _stretchSelB == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-1])) 
							)
						{
							ptIndexA = lineElement.Geometry.NumPoints-2;
							ptIndexB = lineElement.Geometry.NumPoints-1;
						}
						else
							if (((_pickedPoint - lineElement.Geometry.pPoints[0]).Length2D() < (_pickedPoint - lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-1]).Length2D()))
							{
								ptIndexA = 1;
								ptIndexB = 0;
							}
							else
							{
								ptIndexA = lineElement.Geometry.NumPoints-2;
								ptIndexB = lineElement.Geometry.NumPoints-1;
							}

					tPoint3D	lineIntA, lineIntB;
					if (newElement!=null)
					{
						// Gets the endpoints of the target line's stretch closest to the point;
						// the intersection then uses that stretch's infinite line.
						newElement.Geometry.GetClosestStretch2D(pMapToIntersect, eSearchingClosestModes.ProjectTo, out lineIntA, out lineIntB);
					}
					else
					{
						// Rotación de 90 grados antihorario...

						tPoint3D tt = lineElement.Geometry.pPoints[ptIndexB]-lineElement.Geometry.pPoints[ptIndexA];
						lineIntA = pMapToIntersect;
						lineIntB = lineIntA + new tPoint3D(-tt.y, tt.x);
					}

					// Cálculo del punto de intersección entre el segmento existente y la línea track

					cParts oldParts = lineElement.Geometry.Clone(eAssignDataModes.Clone);

					tPoint3D	tmpInt;
					// Parallel lines leave the geometry unchanged and end the method.
					if (!GetTwoLinesCrossing2D(lineElement.Geometry.pPoints[ptIndexA], lineElement.Geometry.pPoints[ptIndexB], lineIntA, lineIntB, out tmpInt))
						return;

					// Only the end vertex is replaced, so the line shortens instead when the
					// crossing lies between the two vertices.
					lineElement.Geometry.pPoints[ptIndexB] = tmpInt;
					lineElement.Geometry = lineElement.Geometry;

					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, lineElement, true, oldParts);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoUpdateElement(gFile, lineElement, oldParts, "Extender línea");
							window.DoSelectNull();
						}
						else
						{
							window.DoModifyElements(lineElement, gFile, eGeometryStates.Edited);
						}
					}

					window.Refresh();
					ResetMode();
				}
			}
		}

		/// <summary>
		/// Moves the chosen end vertex along the direction of its end segment by a length the user
		/// types; the end is chosen by the same rule as in ExtendLinePt.
		/// </summary>
		protected void ExtendLineDi(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];

				// Buscar entre los vértices la más cercana a _selA y _selB

				int ptIndexA, ptIndexB;
				if ((lineElement.Geometry.NumPoints>2) && ( 
					(_stretchSelA == lineElement.Geometry.pPoints[0] && _stretchSelB == lineElement.Geometry.pPoints[1]) ||
					(_stretchSelA == lineElement.Geometry.pPoints[1] && _stretchSelB == lineElement.Geometry.pPoints[0])) 
					)
				{
					ptIndexA = 1;
					ptIndexB = 0;
				}
				else
					if ((lineElement.Geometry.NumPoints>2) && ( 
						(_stretchSelA == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-1] && _stretchSelB == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-2]) ||
						(_stretchSelA == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-2] && _stretchSelB == lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-1])) 
						)
					{
						ptIndexA = lineElement.Geometry.NumPoints-2;
						ptIndexB = lineElement.Geometry.NumPoints-1;
					}
					else
						if (((_pickedPoint - lineElement.Geometry.pPoints[0]).Length2D() < (_pickedPoint - lineElement.Geometry.pPoints[lineElement.Geometry.NumPoints-1]).Length2D()))
						{
							ptIndexA = 1;
							ptIndexB = 0;
						}
						else
						{
							ptIndexA = lineElement.Geometry.NumPoints-2;
							ptIndexB = lineElement.Geometry.NumPoints-1;
						}

				// Points from the neighbour vertex toward the moving end, that is, outward.
				tPoint3D tVect = lineElement.Geometry.pPoints[ptIndexB]-lineElement.Geometry.pPoints[ptIndexA];

				// Input box

				double extend = 0;
				// The prompt shows the current perimeter with two decimals; an empty or cancelled
				// answer returns without changes.
				String str = LORVETEC.Forms.InputTextDlg.InputText((Form) window.Parent, "Introduzca la longitud que desea extender\n(longitud actual de la línea: "+String.Format("{0,10:F2}", lineElement.GetPerimeter()).Trim()+"m)", "Extender por distancia", "", false);
				if (str==null || str.Trim()=="")
					return;
				// Text that is not numeric leaves extend at 0, which leads to the warning below. A
				// negative value passes and shortens the line.
				if (cCadsToolBar.IsNumeric(str))
					extend = double.Parse(str, NumberStyles.Any);

				if (extend == 0)
				{
					MessageBox.Show("Valor no válido.", "Extender por distancia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					cParts oldParts = lineElement.Geometry.Clone(eAssignDataModes.Clone);
					// Example: end segment (0,0)->(4,3) has length 5; extend 10 adds (8,6), so the
					// end moves to (12,9).
					lineElement.Geometry.pPoints[ptIndexB] += tVect * (extend/tVect.Length2D());
					lineElement.Geometry = lineElement.Geometry;

					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, lineElement, true, oldParts);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoUpdateElement(gFile, lineElement, oldParts, "Extender línea");
							window.DoSelectNull();
						}
						else
						{
							window.DoModifyElements(lineElement, gFile, eGeometryStates.Edited);
						}
					}

					window.Refresh();
					ResetMode();
				}
			}
		}

		protected void RotateLine(cMapWndCtrl window, cGisFile gFile, FloorDef floor, bool breaking)
		{
			if (_lineSelection!=null)
			{
				cElement lineElement = _lineSelection[0];
				if (!floor.IsFeatureInFloor(lineElement.idFeature))
					MessageBox.Show("Planta incorrecta.", "Rotar línea");
				else
				{
					// Cálculo del ángulo de rotación...

					tPoint3D	vPivot;
					// TrackAngle also returns the pivot; NaN means the user cancelled.
					double angle = window.DrawingEngine.TrackAngle(false, _lineSelection, out vPivot);
					if (Double.IsNaN(angle))
						return;

					cMatrix44 transforMatrix = new cMatrix44();
					transforMatrix.Rotate(angle, tPoint3D.AxisZ);

					cParts oldParts = lineElement.Geometry.Clone(eAssignDataModes.Clone);
					// Rotates about the Z axis around the pivot, in place on lineElement.
					transforMatrix.Transform(lineElement, vPivot);

					if (breaking)
					{
						InsertBreakingLine(window, gFile, floor, lineElement, true, oldParts);
					}
					else
					{
						if (window.EditorProvider!=null)
						{
							window.EditorProvider.DoUpdateElement(gFile, lineElement, oldParts, "Extender línea");
							window.DoSelectNull();
						}
						else
						{
							window.DoModifyElements(lineElement, gFile, eGeometryStates.Edited);
						}
					}

					window.Refresh();
				}
			}
		}

		/// <summary>
		/// Intersects the infinite lines p1p2 and p3p4 in the XY plane. d is the cross product of
		/// their directions, and n_a/d is the parameter t along p1-&gt;p2, which is not limited to
		/// 0..1. Example: p1 (0,0), p2 (10,0), p3 (3,4), p4 (3,14) give d=100, n_a=30, t=0.3 and a
		/// crossing at (3,0). The method returns false with a default point when d is 0 or when
		/// both numerators are 0.
		/// </summary>
		public static bool GetTwoLinesCrossing2D(tPoint3D p1, tPoint3D p2, tPoint3D p3, tPoint3D p4, out tPoint3D crossing)
		{
			double d = (p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y);
			double n_a = (p4.x - p3.x) * (p1.y - p3.y) - (p4.y - p3.y) * (p1.x - p3.x);
			double n_b = (p2.x - p1.x) * (p1.y - p3.y) - (p2.y - p1.y) * (p1.x - p3.x);

			if (d == 0 || (n_a == 0 && n_b == 0))
			{
				crossing = new tPoint3D();
				return false;
			}
			
			// Z is interpolated along p1->p2 with the same t.
			crossing = p1 + (p2 - p1) * (n_a/d);
			return true;
		}
	}




	/// <summary>
	/// Line tool whose option string selects drawing, re-coding the feature of a clicked line, or
	/// splitting a clicked line at a vertex.
	/// </summary>
	protected class CRecodLineTool: CLineTool
	{
		/// <summary>
		/// "recode" uses a hand cursor, "break" an arrow and any other option a cross; the base
		/// class decides the return value.
		/// </summary>
		public override bool BeforeSelectedAction(cMapWndCtrl window, string option)
		{
			switch (option)
			{
				case "recode" :
				{
					ToolCursor = Cursors.Hand;
					break;
				}
				case "break" :
				{
					ToolCursor = Cursors.Arrow;
					break;
				}
				default:
				{
					ToolCursor = Cursors.Cross;
					break;
				}
			}
			return base.BeforeSelectedAction(window, option);
		}

		/// <summary>
		/// Snapping is always on. Cross and arrow cursors snap to final vertices, while the hand
		/// cursor does not snap. Lines are made snappable when a snap provider exists.
		/// </summary>
		public override void AfterSelectedAction(cMapWndCtrl window)
		{
			if (window!=null)
			{
				if (window.DrawingEngine!=null)
				{
					window.DrawingEngine.AlwaysSnapping = true;

					if (ToolCursor==Cursors.Cross || ToolCursor==Cursors.Arrow)
						window.DrawingEngine.SnapMethod = eSnapMethodTypes.FinalVertex;
					else
						window.DrawingEngine.SnapMethod = eSnapMethodTypes.None;
				}
				if (window.SnapProvider!=null)
				{
					window.SnapProvider.DoSnapeable(eGeometryTypes.Line, true);
				}
			}
			
		}

		public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, 
			FloorDef floor, IMemRecordset selection, string option)
		{
			// "draw" delegates to the base line tool; options other than draw, recode and break do
			// nothing.
			if (option=="draw")
				base.ApplyTool(window, wndX, wndY, mouseBtn, floor, selection, option);
			else
				if (option=="recode")
			{
				// Select feature in a window...

				if (window!=null)
				{
					c3dFeatureFile document = window.ActiveObject as c3dFeatureFile;
					IMemRecordset[] elements = window.SelectElements(document, wndX, wndY);
			
					// Exactly one hit record is required; several hits show a message, and no hit
					// does nothing.
					if (elements.Length>0 && elements[0].GetRecordCount() == 1)
					{
						if (elements[0][0].Type==eGeometryTypes.Line)
						{
							cElement lineElement = elements[0][0];
							cGisFile owner = elements[0].OwnerFile;

							if (owner!=null)
							{
								if (window.EditorProvider!=null)
								{
									// With a provider, re-coding is done as a delete of the old
									// line plus an append of a deep copy with feature FeatureBase
									// + FeatureOffset, bracketed by turning EnableGroupOperations
									// on and off.
									cElement updateElement = lineElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
									cCadsToolBar.SetFeature(updateElement, floor.FeatureBase + FeatureOffset);

									window.EditorProvider.EnableGroupOperations = true;
									window.EditorProvider.DoDeleteElement(owner, lineElement, "Recodificación de línea");
									window.EditorProvider.DoAppendElement(owner, updateElement, "Añadir línea recodificada");
									window.EditorProvider.EnableGroupOperations = false;
									window.DoSelectNull();
								}
								else
								{
									// Without a provider, the owner file changes the feature of
									// the element in place.
									owner.ChangeFeature(lineElement, floor.FeatureBase + FeatureOffset);
									window.DoModifyElements(lineElement, eGeometryStates.Edited);
								}
							}
							window.Refresh();
						}
					}
					else
					{
						if (elements.Length>0 && elements[0].GetRecordCount() > 1)
						{
							MessageBox.Show("Más de una línea en ese punto.", "Recodificar líneas", 
								MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}

				}
			}
			else if (option=="break")
			{
				if (window!=null)
				{
					c3dFeatureFile document = window.ActiveObject as c3dFeatureFile;
					IMemRecordset[] elements = window.SelectElements(document, wndX, wndY);
			
					if (elements.Length>0 && elements[0].GetRecordCount() == 1)
					{
						cGisFile owner = elements[0].OwnerFile;
						if (owner!=null && elements[0][0].Type==eGeometryTypes.Line)
						{
							cElement lineElement = elements[0][0];
							tPoint3D pickPoint = window.ToMapPoint(wndX, wndY);

							// Calcular el punto de la línea seleccionada más cercano al pickPoint...

							tPoint3D nearPoint = lineElement.Geometry.pPoints[0];
							double nearD = 999999;
							foreach (tPoint3D ptCand in lineElement.Geometry.pPoints)
							{
								double d = (ptCand-pickPoint).Length2D();
								if (d < nearD)
								{
									nearD = d;
									nearPoint = ptCand;
								}
							}

							// Meter partimiento en línea seleccionada si existe el punto de ruptura

							cParts[] breakParts = lineElement.MakeLinearDivision(nearPoint);
							// With fewer than two parts, nothing changes and the window is only
							// refreshed.
							if (breakParts!=null && breakParts.Length > 1)
							{
								if (window.EditorProvider!=null)
									window.EditorProvider.EnableGroupOperations = true;

								if (window.EditorProvider!=null)
								{
									// Keeps the geometry from before the split as the previous
									// shape for the update.
									cParts oldParts = lineElement.Geometry;

									lineElement.Geometry = breakParts[0];
									window.EditorProvider.DoUpdateElement(owner, lineElement, oldParts, "Línea partida");
									window.FlashElement(lineElement, 1);
								}
								else
								{
									lineElement.Geometry = breakParts[0];
									owner.UpdateElement(lineElement.id, lineElement, true);

									window.DoModifyElements(lineElement, eGeometryStates.Edited);
									window.FlashElement(lineElement, 1);
								}

								// Crear nuevas líneas a partir de lineElement...

								for (int i=1; i<breakParts.Length; i++)
								{
									// Each further part becomes a new element cloned from the now
									// shortened original, carrying its own geometry.
									cElement newLineElement = lineElement.Clone(eAssignDataModes.Reference, eAssignDataModes.Clone);
									newLineElement.Geometry = breakParts[i];

									if (window.EditorProvider!=null)
									{
										window.EditorProvider.DoAppendElement(owner, newLineElement, "Nuevo corte línea");
									}
									else
									{
										newLineElement = owner.AppendElement(newLineElement, true);
										window.DoModifyElements(newLineElement, owner, eGeometryStates.Added);
										window.FlashElement(newLineElement, 1);
									}

								}

								// Closes the group opened before the update and clears the
								// selection.
								if (window.EditorProvider!=null)
								{
									window.EditorProvider.EnableGroupOperations = false;
									window.DoSelectNull();
								}
							}

							window.Refresh();
						}
					}
					else
					{
						if (elements.Length>0 && elements[0].GetRecordCount() > 1)
						{
							MessageBox.Show("Más de una línea en ese punto.", "Partir líneas", 
								MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}

				}
			}
		}
	}

    }

}
