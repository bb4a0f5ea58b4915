/*
 * Adds line-based editing tools to the CAD toolbar. A shared static routine inserts a line and
 * splits every line on the same floor that it meets. An area tool cuts a picked precinct to a
 * typed surface or into equal parts. A line operator picks a source line and then applies an
 * operation such as copy. The area tool and the line operator are two-step state machines driven
 * by repeated ApplyTool calls: the first click picks, the second performs, then the tool resets.
 * Each edit goes through window.EditorProvider when one exists, and otherwise is written to the
 * GIS file and reported to the window.
 */
using System;
using System.Windows.Forms;

using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils.GUI.CommonDialogs;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	#region Public Classes

	public partial class cCadsToolBar : IMapExtension
	{
		#region Protected Classes

		protected partial class CLineTool : cCadsToolBar.LineTool
		{
			#region Public Methods

			/// <summary>
			/// Searches for elements whose extent overlaps the new line and keeps the other lines
			/// of the same floor. Each of them is divided using the new line's two end points. The
			/// first piece replaces the crossed line's geometry and every further piece is appended
			/// as a clone. The new line itself is saved last: as an update against prevGeometry
			/// when isModifiedGeometry is set, otherwise as an append. With an EditorProvider, all
			/// of these edits happen while group operations are enabled.
			/// </summary>
			public static void InsertBreakingLine(cMapWndCtrl window, cGisFile gFile, cCadsToolBar.FloorDef floor, cElement line, bool isModifiedGeometry, cParts prevGeometry)
			{
				// An extent overlap is only a coarse filter; whether a candidate is really cut is
				// decided later by MakeLinearDivision.
				cElements candidates = gFile.Search(line.Extent, eSearchingModes.Overlaps, string.Empty);
				if (candidates != null && candidates.Count > 0)
				{
					// Only the first and last points are used for the divisions, so interior
					// vertices of a polyline take no part in splitting other lines.
					tPoint3D[] endPoints = new tPoint3D[2];
					endPoints[0] = line.Geometry.pPoints[0];
					endPoints[1] = line.Geometry.pPoints[line.Geometry.NumPoints - 1];

					cElements floorLines = new cElements();
					foreach (cElement candidate in candidates)
					{
						// ReferenceEquals skips the line itself, which can already be in the file
						// when its geometry was modified. Points, polygons and lines of other
						// floors are dropped.
						if (!ReferenceEquals(candidate, line) && candidate.Type == eGeometryTypes.Line && floor.IsFeatureInFloor(candidate.idFeature))
							floorLines.Add(candidate);
					}
					candidates = floorLines;

					// Group operations are switched on before the first split and switched off
					// only after the new line is saved, so all of these edits form one group.
					if (window.EditorProvider != null)
						window.EditorProvider.EnableGroupOperations = true;

					foreach (cElement crossedLine in candidates)
					{
						cParts[] divisions = crossedLine.MakeLinearDivision(endPoints);
						// A single piece means the line was not split, so the element is left as
						// it is.
						if (divisions != null && divisions.Length > 1)
						{
							if (window.EditorProvider != null)
							{
								// The old geometry is kept so the editor can record the update
								// against it.
								cParts prevCrossedGeometry = crossedLine.Geometry;
								crossedLine.Geometry = divisions[0];
								window.EditorProvider.DoUpdateElement(gFile, crossedLine, prevCrossedGeometry, "Línea partiente");
								window.FlashElement(crossedLine, 1);
							}
							else
							{
								crossedLine.Geometry = divisions[0];
								gFile.UpdateElement(crossedLine.id, crossedLine, true);
								window.DoModifyElements(crossedLine, eGeometryStates.Edited);
								window.FlashElement(crossedLine, 1);
							}

							// Pieces from index 1 onward become new elements. Each is a clone of
							// the crossed line whose geometry is then replaced, so it keeps the
							// source element's data.
							for (int n=1; n<divisions.Length; n++)
							{
								cElement item = crossedLine.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
								item.Geometry = divisions[n];
								if (window.EditorProvider != null)
								{
									window.EditorProvider.DoAppendElement(gFile, item, "Nuevo corte línea");
								}
								else
								{
									// AppendElement returns the stored element, and that returned
									// element is the one reported to the window and flashed.
									item = gFile.AppendElement(item, true);
									window.DoModifyElements(item, gFile, eGeometryStates.Edited);
									window.FlashElement(item, 1);
								}
							}
						}
					}
				}

				// The new line is saved only after every crossed line has been split.
				if (window.EditorProvider != null)
				{
					if (isModifiedGeometry)
						window.EditorProvider.DoUpdateElement(gFile, line, prevGeometry, "Modificar línea");
					else
						window.EditorProvider.DoAppendElement(gFile, line, "Línea");
					window.EditorProvider.EnableGroupOperations = false;
					window.DoSelectNull();
				}
				else
				{
					if (isModifiedGeometry)
					{
						window.DoModifyElements(line, gFile, eGeometryStates.Edited);
					}
					else
					{
						line = gFile.AppendElement(line, true);
						window.DoModifyElements(line, gFile, eGeometryStates.Edited);
					}
				}
			}

			#endregion Public Methods
		}

		/// <summary>
		/// Two-step tool: the first click picks a closed precinct on the active floor, and the
		/// second traces a guide polygon or guide line used to cut that precinct by area.
		/// </summary>
		protected class CAreaLine : CLineTool
		{
			#region Private Data Members

			/// <summary>
			/// Precinct picked in the first step; both adjust methods clip against it. ResetMode
			/// sets it back to null.
			/// </summary>
			cElement _workPrecinct = null;
			ApplySteps _applyMode = ApplySteps.PointPrecinct;

			enum ApplySteps
			{
				PointPrecinct,
				DrawGuidePoly
			}

			#endregion Private Data Members

			#region Private Methods

			/// <summary>
			/// Returns to the precinct-picking step with a hand cursor and forgets the picked
			/// precinct.
			/// </summary>
			protected void ResetMode()
			{
				_applyMode = ApplySteps.PointPrecinct;
				_workPrecinct = null;
				ToolCursor = Cursors.Hand;
			}

			/// <summary>
			/// Advances from picking to drawing; calling it again in the drawing step resets the
			/// tool.
			/// </summary>
			protected void SetNextMode()
			{
				if (_applyMode == ApplySteps.PointPrecinct)
				{
					_applyMode = ApplySteps.DrawGuidePoly;
					ToolCursor = Cursors.Cross;
				}
				else
				{
					ResetMode();
				}

			}

			#endregion Private Methods

			#region Public Methods

			/// <summary>
			/// Forces snapping to the closest point on lines, so clicks land on existing floor
			/// geometry.
			/// </summary>
			public override void AfterSelectedAction(cMapWndCtrl window)
			{
				if (window != null)
				{
					if (window.DrawingEngine != null)
					{
						window.DrawingEngine.AlwaysSnapping = true;
						window.DrawingEngine.SnapMethod = eSnapMethodTypes.ClosestTo;
					}
					if (window.SnapProvider != null)
						window.SnapProvider.DoSnapeable(eGeometryTypes.Line, true);
				}
				ResetMode();
			}

			/// <summary>
			/// Adds a step prompt to the base name. In the drawing step only the options "polygon"
			/// and "division" add text; any other option adds nothing.
			/// </summary>
			public override string GetStateName(string option)
			{
				string ret = base.GetStateName(option);
				
				switch (_applyMode)
				{
					case ApplySteps.PointPrecinct:
						ret+= " => Señalar recinto de trabajo...";
						break;

					case ApplySteps.DrawGuidePoly:
						switch (option)
						{
							case "polygon":
								ret+= " => Trazar polígono guía...";
								break;

							case "division":
								ret+= " => Trazar línea guía para divisiones...";
								break;
						}
						break;
				}
				return ret;
			}

			public override void ConfigureTool(cMapWndCtrl window)
			{
				ResetMode();
			}
			
			/// <summary>
			/// Builds a topology from the active floor's feature range and takes the first face
			/// that contains the clicked point and has at most one part. For example, FeatureBase
			/// 1000 with FeatureExtent 100 searches features 1000 to 1099. If no face matches, the
			/// tool stays in the picking step.
			/// </summary>
			protected void PickPrecinct(cMapWndCtrl window, FloorDef floor, cGisFile gFile)
			{
				cElements elements = gFile.Search("feature >= " + floor.FeatureBase.ToString() + " AND feature < " + (floor.FeatureBase+floor.FeatureExtent).ToString());
				cTopology cadsTopology = new cTopology();
				cadsTopology.ProcessCentroids = true;
				cElements topoElements = cadsTopology.CreateTopology(elements);

				// A null result means the point input was cancelled, so nothing is picked.
				cElement snapPoint = window.DrawingEngine.TrackText(false, "", 1, 0, default(eAlignmentTypes));
				if (snapPoint == null)
					return;

				snapPoint.State|= eGeometryStates.None;
				foreach (cElement topoElement in topoElements)
				{
					// Faces with more than one part are skipped, so a multi-part face is never
					// used as a precinct.
					if (snapPoint.CheckSpatial(eSearchingModes.Contains, topoElement) && topoElement.Geometry.NumParts <= 1)
					{
						_workPrecinct = topoElement;
						break;
					}
				}
				if (_workPrecinct == null)
					return;
				_workPrecinct.State|= eGeometryStates.None;
				window.FlashElement(_workPrecinct, 1);

				SetNextMode();
			}

			/// <summary>
			/// Dispatches on the current step. With no c3dFeatureFile active, or no floor, the tool
			/// resets instead. Any option other than "division" runs the polygon adjustment.
			/// </summary>
			public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, System.Windows.Forms.MouseButtons mouseBtn, cCadsToolBar.FloorDef floor, IMemRecordset selection, string option)
			{
				c3dFeatureFile cadFile = window.ActiveObject as c3dFeatureFile;
				if (cadFile == null || floor == null)
				{
					ResetMode();
				}
				else
				{
					cGisFile gFile = cadFile.GetGisFile();

					switch (_applyMode)
					{
						case ApplySteps.PointPrecinct:
							PickPrecinct(window, floor, gFile);
							break;

						case ApplySteps.DrawGuidePoly:
							switch (option)
							{
								case "polygon":
								default:
									AdjustAreaByPoly(window, floor, gFile);
									break;

								case "division":
									AdjustAreaByDivision(window, floor, gFile);
									break;
							}
							break;
					}
				}
			}

			/// <summary>
			/// Clips a user-drawn guide polygon to the precinct and asks for a target surface. The
			/// guide is then scaled about its own centroid until the clipped area is close to that
			/// target. Finally the guide's outline inside the precinct is inserted as a breaking
			/// line that splits the floor lines it meets.
			/// </summary>
			protected void AdjustAreaByPoly(cMapWndCtrl window, FloorDef floor, cGisFile gFile)
			{
				cElement guidePoly = window.DrawingEngine.TrackPolygon(false);
				if (guidePoly == null)
				{
					ResetMode();
					return;
				}
				guidePoly.State|= eGeometryStates.None;

				cParts prevIntersection = guidePoly.MakeSpatialOperation(eSpatialOperationTypes.Intersection, _workPrecinct);
				if (prevIntersection == null)
				{
					ResetMode();
					return;
				}
				double adjustTarget = -1;
				Form form = (Form)window.Parent;
				// The prompt shows the currently clipped area and the precinct area, each with two
				// decimals.
				string adjustTargetString = LORVETEC.Forms.InputTextDlg.InputText(form, "Introduzca la superficie deseada:\n(Marcada: " + String.Format("{0,10:F2}", prevIntersection.GetArea()).Trim() + ",  Máxima: " + String.Format("{0,10:F2}", _workPrecinct.GetArea()).Trim() + "):", "Ajuste de superficie", "", false);
				if (adjustTargetString == null || adjustTargetString == "")
				{
					ResetMode();
					return;
				}
				// Non-numeric input leaves adjustTarget at -1, so the range check below rejects
				// it. Accepted targets lie in (0, precinct area].
				if (IsNumeric(adjustTargetString))
					adjustTarget = Double.Parse(adjustTargetString, System.Globalization.NumberStyles.Any);
				if (adjustTarget <= 0 || adjustTarget > _workPrecinct.GetArea())
				{
					MessageBox.Show("Valor no válido.", "Ajuste de superficie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ResetMode();
					return;
				}

				tPoint3D guideCentroid = guidePoly.GetCentroid();

				// Runs up to 10 scaling steps. It stops early once the area is within 0.005 of the
				// target, or when a step no longer reduces the error.
				double difference = Math.Abs(adjustTarget - prevIntersection.GetArea());
				bool isValid = false;
				for (int n=0; n < 10 && difference > 0.005 && !isValid; n++)
				{
					// Clipping the guide's outline to the precinct gives the part of the boundary
					// that moves when the guide grows or shrinks.
					cElement differenceElement = gFile.MakeLine(guidePoly.Geometry.pPoints);
					cParts intersection = differenceElement.MakeSpatialOperation(eSpatialOperationTypes.Intersection, _workPrecinct);
					if (intersection == null)
						break;
					cElement intersectionElement = gFile.MakeLine(intersection.pPoints);
					window.FlashElement(intersectionElement, 1);

					double deltaDiff = adjustTarget - prevIntersection.GetArea();
					// The area still missing, divided by that edge's length, is roughly how far
					// the edge must move. Scaling by (d+move)/d, with d the distance from the
					// edge's centroid to the guide centroid, moves it about that far. Example:
					// target 120, clipped 100, edge length 10 gives a move of 2; with d = 8 the
					// scale is 1.25.
					double deltaPerim = deltaDiff/intersectionElement.GetPerimeter();
					double distToCentroid = tPoint3D.Length(intersectionElement.GetCentroid(), guideCentroid);
					double adjust = (distToCentroid+deltaPerim)/distToCentroid;
					cMatrix44 resizeMatrix = new cMatrix44();
					resizeMatrix.Scale(adjust, adjust, 1);
					// A clone is scaled so that a rejected step leaves the current guide
					// unchanged.
					cElement resizedGuide = new cElement(guidePoly, eAssignDataModes.Clone, eAssignDataModes.None);
					resizeMatrix.Transform(resizedGuide, guideCentroid);

					cParts newIntersection = resizedGuide.MakeSpatialOperation(eSpatialOperationTypes.Intersection, _workPrecinct);
					if (newIntersection == null)
						break;
					double breakDifference = Math.Abs(adjustTarget - newIntersection.GetArea());
					// A step is accepted only if it brings the area closer to the target;
					// otherwise the loop ends with the last accepted guide.
					if (breakDifference < difference)
					{
						difference = breakDifference;
						prevIntersection = newIntersection;
						guidePoly = resizedGuide;
					}
					else
					{
						isValid = true;
					}
				}

				// With the guide typed as a line, the following intersection works on its outline;
				// the result becomes the cut line.
				guidePoly.Type = eGeometryTypes.Line;

				prevIntersection = guidePoly.MakeSpatialOperation(eSpatialOperationTypes.Intersection, _workPrecinct);
				if (prevIntersection == null)
				{
					ResetMode();
					return;
				}
				cElement guideIntersectionElement = gFile.MakeLine(prevIntersection.pPoints);
				// The cut gets the feature code FeatureBase plus the tool's FeatureOffset.
				SetFeature(guideIntersectionElement, floor.FeatureBase+FeatureOffset);
				guideIntersectionElement.State|= eGeometryStates.None;

				cCadsToolBar.CLineTool.InsertBreakingLine(window, gFile, floor, guideIntersectionElement, false, null);

				window.Refresh();
				ResetMode();
			}

			/// <summary>
			/// Uses a drawn two-point guide line only for its direction and asks for the number of
			/// parts. Strips that start at one side of the precinct and run parallel to the guide
			/// are widened until each covers m/numDiv of the precinct area. The strip edges are
			/// clipped to the precinct and then inserted as breaking lines.
			/// </summary>
			protected void AdjustAreaByDivision(cMapWndCtrl window, FloorDef floor, cGisFile gFile)
			{
				cElement guideLine = window.DrawingEngine.TrackDistance(false);
				// A guide line without exactly two distinct points gives no direction, so the tool
				// resets.
				if (guideLine == null || guideLine.Geometry.NumPoints != 2 || guideLine.Geometry.pPoints[0] == guideLine.Geometry.pPoints[1])
				{
					ResetMode();
					return;
				}
				cExtent extent = _workPrecinct.Extent;
				tPoint3D vectorDirector;
				tPoint3D vectorDirectorPerp;
				tPoint3D P0, P1, P2, P3;

				// The direction always points toward increasing y; when both y values are equal,
				// it is the first point minus the second. The perpendicular is that direction
				// rotated by -90 degrees.
				vectorDirector = guideLine.Geometry.pPoints[0].y < guideLine.Geometry.pPoints[1].y ? guideLine.Geometry.pPoints[1] - guideLine.Geometry.pPoints[0] : guideLine.Geometry.pPoints[0] - guideLine.Geometry.pPoints[1];
				vectorDirectorPerp = new tPoint3D(vectorDirector.y, -vectorDirector.x);
				// Picks the bottom corner the strips start from, depending on whether the
				// direction leans left or right. The other corners bound the sweep.
				if (vectorDirector.x < 0)
				{
					P0 = new tPoint3D(extent.xLow, extent.yLow);
					P1 = new tPoint3D(extent.xHigh, extent.yLow);
					P2 = new tPoint3D(extent.xLow, extent.yHigh);
					P3 = new tPoint3D(extent.xHigh, extent.yHigh);
				}
				else
				{
					P0 = new tPoint3D(extent.xHigh, extent.yLow);
					P1 = new tPoint3D(extent.xLow, extent.yLow);
					P2 = new tPoint3D(extent.xHigh, extent.yHigh);
					P3 = new tPoint3D(extent.xLow, extent.yHigh);
				}
				tPoint3D pA, pB, pC;

				// pA, pB and pC are three corners of a rectangle aligned with the guide that
				// covers the extent. pA to pB runs along the guide through P0, and pA to pC runs
				// across it, which is the sweep direction.
				LineOperator.GetTwoLinesCrossing2D(P0, P0+vectorDirector, P1, P1+vectorDirectorPerp, out pA);

				LineOperator.GetTwoLinesCrossing2D(P0, P0 + vectorDirector, P2, P2 + vectorDirectorPerp, out pB);

				LineOperator.GetTwoLinesCrossing2D(P3, P3 + vectorDirector, P1, P1 + vectorDirectorPerp, out pC);

				int numDiv=0;
				bool success = false;
				double total = _workPrecinct.GetArea();
				Form form = (Form)window.Parent;
				string numdivString = LORVETEC.Forms.InputTextDlg.InputText(form, "Introduzca el número de divisiones que desea:\n(Superficie del recinto: " + total.ToString().Trim() + ")", "Ajuste de superficie", "", false);
				if (numdivString == null || numdivString.Trim() == "")
				{
					ResetMode();
					return;
				}
				// At least two parts are needed; non-integer input is rejected.
				if (!int.TryParse(numdivString, out numDiv) || numDiv <= 1)
				{
					MessageBox.Show("Valor no válido.", "Ajuste de superficie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ResetMode();
					return;
				}

				double partialBreak;
				double partialBreakArea = 0;
				double prevBreakPercent = 0;
				double breakPercent;
				cElements lineElements = new cElements();
				// After this step lineLength equals total/divisionLength, the average cut length
				// per unit of sweep width, used as the first estimate. For example, area 150
				// across a width of 10 gives 15.
				double lineLength = (pB-pA).Length2D();
				double divisionLength = (pC-pA).Length2D();
				lineLength*=total/(lineLength*divisionLength);
				tPoint3D thisDirector;
				for (int m=1; m < numDiv; m++)
				{
					// Cumulative target area for cut m. For example, total 300 with numDiv 3 gives
					// 100 and then 200.
					partialBreak = total*m/numDiv;
					double actBreakDiff = partialBreak-partialBreakArea;
					success = false;
					cElement breakIntersection = null;
					for (int n=0; n<10 && actBreakDiff > 0.005 && !success; n++)
					{
						// breakPercent is a distance along pA to pC, not a percent. It is the
						// previous offset plus the missing area divided by the current cut length.
						// If that falls outside [0, divisionLength], the remaining width is
						// instead shared in proportion to the missing area over the total.
						breakPercent = prevBreakPercent + (partialBreak-partialBreakArea)/lineLength;
						if (breakPercent < 0 || breakPercent > divisionLength)
							breakPercent = prevBreakPercent + (divisionLength-prevBreakPercent)*(partialBreak-partialBreakArea)/total;
						prevBreakPercent = breakPercent;

						// The strip from the pA to pB edge out to the trial offset is clipped to
						// the precinct; its area is the area swept so far.
						thisDirector = (pC-pA)*(breakPercent/divisionLength);
						cElement breakShape = gFile.MakePolygon(pA, pB, pB+thisDirector, pA+thisDirector);
						cParts tempBreakIntersection = breakShape.MakeSpatialOperation(eSpatialOperationTypes.Intersection, _workPrecinct);
						if (tempBreakIntersection != null && tempBreakIntersection.NumParts <= 1)
						{
							partialBreakArea = tempBreakIntersection.GetArea();
							// Clipping the same strip as a line gives the cut's length, which
							// becomes the next estimate, and the cut line itself.
							breakShape.Type = eGeometryTypes.Line;
							tempBreakIntersection = breakShape.MakeSpatialOperation(eSpatialOperationTypes.Intersection, _workPrecinct);
							if (tempBreakIntersection != null && tempBreakIntersection.NumParts <= 1)
							{
								lineLength = tempBreakIntersection.GetPerimeter(false);
								breakIntersection = gFile.MakeLine(tempBreakIntersection.pPoints);
								window.FlashElement(breakIntersection, 1);
							}
						}

						// actBreakDiff never grows. The loop ends after 10 tries or within 0.005,
						// and the offset and area carry over into the next cut.
						double newBreakDiff = Math.Abs(partialBreak-partialBreakArea);
						if (newBreakDiff <= actBreakDiff)
							actBreakDiff = newBreakDiff;
					}
					// Only the last single-part cut found for this target is kept. A target that
					// never produced one adds no line.
					if (breakIntersection != null)
					{
						breakIntersection.State|= eGeometryStates.None;
						SetFeature(breakIntersection, floor.FeatureBase+FeatureOffset);
						lineElements.Add(breakIntersection);
					}
				}
				// The cuts are inserted only after all of them are computed, so earlier splits do
				// not change the later intersections.
				foreach (cElement line in lineElements)
					cCadsToolBar.CLineTool.InsertBreakingLine(window, gFile, floor, line, false, null);

				window.Refresh();
				ResetMode();
			}

			#endregion Public Methods
		}

		protected partial class LineOperator : CLineTool
		{
			#region Private Data Members

			/// <summary>
			/// Record set holding the single line picked in the first step; null means no line is
			/// picked.
			/// </summary>
			IMemRecordset	_lineSelection = null;
			/// <summary>
			/// Snapped point of the first click; copy offsets are measured from it.
			/// </summary>
			tPoint3D		_pickedPoint;
			/// <summary>
			/// Index of the picked line's vertex nearest to the first click, in 2D.
			/// </summary>
			int				_closestVertexPos;
			/// <summary>
			/// End points of the picked line's segment closest to the first click.
			/// </summary>
			tPoint3D		_stretchSelA;
			tPoint3D		_stretchSelB;
			/// <summary>
			/// Offset entered for "paralleldi" when the line is picked; any nonzero number is
			/// accepted.
			/// </summary>
			double			_distance;

			#endregion Private Data Members

			#region Private Methods

			/// <summary>
			/// Returns to the line-picking step with a hand cursor and drops the picked line.
			/// </summary>
			protected void ResetMode()
			{
				_applyMode = ApplySteps.PointLine;
				_lineSelection = null;
				ToolCursor = Cursors.Hand;
			}

			protected void SetNextMode()
			{
				if (_applyMode == ApplySteps.PointLine)
				{
					_applyMode = ApplySteps.DoLineOperation;
					ToolCursor = Cursors.Cross;
				}
				else
				{
					ResetMode();
				}

			}

			#endregion Private Methods

			#region Public Methods

			public override void AfterSelectedAction(cMapWndCtrl window)
			{
				if (window != null)
				{
					if (window.DrawingEngine != null)
					{
						window.DrawingEngine.AlwaysSnapping = true;
						window.DrawingEngine.SnapMethod = eSnapMethodTypes.ClosestTo;
					}
					if (window.SnapProvider != null)
						window.SnapProvider.DoSnapeable(eGeometryTypes.Line, true);
				}
				ResetMode();
			}

			/// <summary>
			/// The "$brk" marker is removed before naming the operation. Operations without a
			/// label, such as "move", "paralleldi" and "perpendicularfr", show only the step
			/// prompt.
			/// </summary>
			public override string GetStateName(string option)
			{
				string ret = "Operaciones con líneas";
				string operation = option.Replace("$brk", "");

				switch (operation)
				{
					case "copy":
						ret+= " => Copiar";
						break;

					case "parallelpt":
						ret+= " => Paralela por punto";
						break;

					case "perpendicularpt":
						ret+= " => Perpendicular por punto";
						break;

					case "extendpt":
						ret+= " => Extender por punto";
						break;

					case "extenddi":
						ret+= " => Extender por distancia";
						break;

					case "rotate":
						ret+= " => Rotar";
						break;
				}
				switch (_applyMode)
				{
					case ApplySteps.PointLine:
						ret+= " => Señalar línea origen...";
						break;

					case ApplySteps.DoLineOperation:
						ret+= " => Aplicar operación...";
						break;
				}
				return ret;
			}

			public override void ConfigureTool(cMapWndCtrl window)
			{
				ResetMode();
			}

			/// <summary>
			/// A right click, a missing c3dFeatureFile or a missing floor cancels and resets.
			/// "$brk" in the option makes the results split the floor lines they cross. "extenddi"
			/// finishes on the picking click itself, and "paralleldi" asks for its distance then,
			/// before the second click.
			/// </summary>
			public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, System.Windows.Forms.MouseButtons mouseBtn, cCadsToolBar.FloorDef floor, IMemRecordset selection, string option)
			{
				c3dFeatureFile cadFile = window.ActiveObject as c3dFeatureFile;
				if (cadFile == null || floor == null || mouseBtn == MouseButtons.Right)
				{
					window.Refresh();
					ResetMode();
				}
				else
				{
					bool isBreaking = option.IndexOf("$brk") >= 0;

					cGisFile gFile = cadFile.GetGisFile();

					switch (_applyMode)
					{
						case ApplySteps.PointLine:
							PickLine(window, wndX, wndY);
							string selectedOp = option.Replace("$brk", "");
							if (selectedOp == "extenddi" && _lineSelection != null)
							{
								ExtendLineDi(window, gFile, floor, isBreaking);
								ResetMode();
							}
							else if (selectedOp == "paralleldi" && _lineSelection != null)
							{
								_distance = 0;
								Form form = (Form)window.Parent;
								string distString = LORVETEC.Forms.InputTextDlg.InputText(form, "Introduzca la distancia deseada:", "Paralela a distancia", "", false);
								if (distString == null || distString.Trim() == "")
								{
									ResetMode();
									return;
								}
								if (IsNumeric(distString))
									_distance = Double.Parse(distString, System.Globalization.NumberStyles.Any);
								// Non-numeric input leaves _distance at 0, so it is rejected here
								// together with an explicit zero.
								if (_distance == 0)
								{
									MessageBox.Show("Valor no válido.", "Paralela a distancia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
									ResetMode();
									return;
								}
							}
							break;

						case ApplySteps.DoLineOperation:
							switch (option.Replace("$brk", ""))
							{
								case "copy":
									CopyLine(window, gFile, floor, isBreaking);
									break;

								case "move":
									MoveLine(window, gFile, floor, isBreaking);
									break;

								case "parallelpt":
									DrawParallelLinePt(window, gFile, floor, isBreaking);
									break;

								case "paralleldi":
									DrawParallelLineDi(window, gFile, floor, isBreaking);
									break;

								case "perpendicularpt":
									DrawPerpendicularLinePt(window, gFile, floor, isBreaking);
									break;

								case "perpendicularfr":
									DrawPerpendicularLineFr(window, gFile, floor, isBreaking);
									break;

								case "extendpt":
									ExtendLinePt(window, gFile, floor, wndX, wndY, isBreaking);
									break;

								case "rotate":
									RotateLine(window, gFile, floor, isBreaking);
									break;
							}
							break;
					}
				}
			}

			/// <summary>
			/// Takes a snapped click and selects what lies under it. Exactly one element of type
			/// Line is stored along with its nearest vertex and closest segment, and the tool
			/// advances. Several elements only raise a message, and anything else leaves the tool
			/// in the picking step.
			/// </summary>
			protected void PickLine(cMapWndCtrl window, int wndX, int wndY)
			{
				_lineSelection = null;
				if (window == null)
					return;
				cElement snapLine = window.DrawingEngine.TrackText(false, "", 0, 0);
				if (snapLine == null)
					return;

				tPoint3D snapPoint = snapLine.Geometry.pPoints[0];
				
				System.Drawing.Point point = window.ToWndPoint(snapPoint);
				c3dFeatureFile cadFile = window.ActiveObject as c3dFeatureFile;
				IMemRecordset[] records = window.SelectElements(cadFile, point.X, point.Y);

				if (records.Length > 0 && records[0].GetRecordCount() == 1)
				{
					if (records[0][0].Type == eGeometryTypes.Line)
					{
						_lineSelection = records[0];
						_pickedPoint = snapPoint;
						cElement selectedLine = _lineSelection[0];
						window.FlashElement(selectedLine, 1);
						double closestDistance = double.MaxValue;
						double vertexDistance;
						// Ties keep the first vertex found, because only a strictly smaller
						// distance replaces the current best.
						for (int n=0; n<selectedLine.Geometry.NumPoints; n++)
						{
							vertexDistance = (snapPoint - selectedLine.Geometry.pPoints[n]).Length2D();
							if (vertexDistance < closestDistance)
							{
								closestDistance = vertexDistance;
								_closestVertexPos = n;
							}
						}
						selectedLine.Geometry.GetClosestStretch2D(snapPoint, eSearchingClosestModes.MinimunDistance, out _stretchSelA, out _stretchSelB);
						SetNextMode();
					}
				}
				else if (records.Length > 0 && records[0].GetRecordCount() > 1)
				{
					MessageBox.Show("Más de una línea en ese punto.", "Operaciones con líneas", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}

			/// <summary>
			/// Requires the picked line to belong to the active floor. The line is cloned and moved
			/// by the vector from the picked point to a second clicked point. Without breaking, the
			/// copy is appended as it is.
			/// </summary>
			protected void CopyLine(cMapWndCtrl window, cGisFile gFile, cCadsToolBar.FloorDef floor, bool breaking)
			{
				if (_lineSelection != null)
				{
					cElement workLine = _lineSelection[0];
					if (!floor.IsFeatureInFloor(workLine.idFeature))
					{
						MessageBox.Show("Planta incorrecta.", "Copiar línea");
						return;
					}

					cElement targetLine = window.DrawingEngine.TrackText(false, "", 1, 0, default(eAlignmentTypes));
					if (targetLine == null)
						return;

					cElement target = new cElement(workLine, eAssignDataModes.Clone, eAssignDataModes.Clone);
					cMatrix44 matrix = new cMatrix44();
					matrix.Translate(targetLine.Geometry.pPoints[0] - _pickedPoint);
					matrix.Transform(target);
					if (breaking)
					{
						// The copy is divided at the target point only when dividing some floor
						// line at that point returns pieces. Each resulting piece is then inserted
						// on its own as a breaking line.
						bool crossStair = false;
						cElements stairLines = gFile.Search("feature >= " + floor.FeatureBase.ToString() + " and feature < " + (floor.FeatureBase+floor.FeatureExtent).ToString());
						stairLines = stairLines.GetElements(eGeometryTypes.Line);
						foreach (cElement stairLine in stairLines)
						{
							cParts[] divisions = stairLine.MakeLinearDivision(targetLine.Geometry.pPoints[0]);
							if (divisions != null && divisions.Length > 0)
							{
								crossStair = true;
								break;
							}
						}
						cParts[] intersectedParts = null;
						if (crossStair)
						{
							intersectedParts = target.MakeLinearDivision(targetLine.Geometry.pPoints[0]);
						}
						// When no division happened, the whole copy is inserted as one breaking
						// line.
						if (intersectedParts == null || intersectedParts.Length <= 1)
						{
							InsertBreakingLine(window, gFile, floor, target, false, null);
						}
						else
						{
							for (int n=0; n<intersectedParts.Length; n++)
							{
								cElement item = target.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
								item.Geometry = intersectedParts[n];
								InsertBreakingLine(window, gFile, floor, item, false, null);
							}
						}
					}
					else
					{
						if (window.EditorProvider != null)
						{
							window.EditorProvider.DoAppendElement(gFile, target, "Inserción línea");
							window.DoSelectNull();
						}
						else
						{
							target = gFile.AppendElement(target, true);
							window.DoModifyElements(target, gFile, eGeometryStates.Edited);
						}
					}

					window.Refresh();
				}
			}

			#endregion Public Methods
		}

		#endregion Protected Classes
	}

	#endregion Public Classes
}
