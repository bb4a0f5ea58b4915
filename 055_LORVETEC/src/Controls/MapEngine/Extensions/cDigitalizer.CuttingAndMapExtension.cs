namespace LORVETEC.Controls.MapEngine.Extensions
{
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using System.Xml;
	using System.Xml.XPath;
	using System.ComponentModel;
	using System.Collections.Generic;

	using LORVETEC.Data;
	using LORVETEC.Graphics;
	using LORVETEC.Graphics.GeomEngine;
	using LORVETEC.Catalog.GeoModel;

	/// <summary>
	/// Summary description for cDigitalizer.
	/// </summary>
	public partial class cDigitalizer : IMapExtension, IEditorProvider
	{
		#region Internal and Private Methods

		private static _OperationToStrecthLine cElement_CalculateIfMakeCuttingTo(cElement oElement, cElement oCuttingOp, tPoint3D pt)
		{
			// Retrieve suitable line part in the line
			int nIndex, nSubIndex;
			tPoint3D pt3d, pt3df;
			cPart oLine = null;
			// Returns None when no stretch lies near the picked point, so the caller makes neither
			// a cut nor an extension.
			if (!oElement.Geometry.GetClosestStretch2D(pt, eSearchingClosestModes.MinimunDistance, out oLine, out pt3d, out nIndex, out pt3df, out nSubIndex)) return _OperationToStrecthLine.None;

			// Project specific point to existen line
			tPoint3D pt3dProj;
			// The picked point is projected onto the stretch so the division below falls exactly
			// on the line, not at the raw cursor position.
			cLine.ProjectToGeometry(oLine, pt, out pt3dProj);

			// Split line at specific position
			cParts[] oSubLines = oElement.MakeLinearDivision(pt3dProj);

			// Get smallest resultant line
			if (oSubLines != null && oSubLines.Length > 0)
			{
				// Iterate new resultants lines
				double dPerimeter, dNearestPerimeter = double.MaxValue;
				// The shortest sub-line is taken as the part the user means to act on; ties keep
				// the first one found because the comparison is strict.
				cParts oNearestLine = null;
				foreach (cParts oSubLine in oSubLines)
				{
					// Calculate sub-line perimeter and keep smallest
					if ((dPerimeter = oSubLine.GetPerimeter(false)) < dNearestPerimeter)
					{
						dNearestPerimeter = dPerimeter;
						oNearestLine = oSubLine;
					}
				}

				// Remove sub-strokes to evalue end-points
				if (oNearestLine != null)
				{
					// Analyze start-endpoints and retrieve end-extension point
					var pBeginPoint1 = oNearestLine.pPoints[0];
					// Reading indexes 1 and NumPoints - 2 assumes the sub-line has at least two
					// points.
					var pBeginPoint2 = oNearestLine.pPoints[1];
					var pEndPoint1 = oNearestLine.pPoints[oNearestLine.NumPoints - 2];
					var pEndPoint2 = oNearestLine.pPoints[oNearestLine.NumPoints - 1];
					var pExtremityPoint = tPoint3D.Empty;
					// The extremity is the far end of the short piece, taken only when one end
					// equals the projection exactly; otherwise it stays Empty.
					if (pEndPoint2 == pt3dProj) pExtremityPoint = pBeginPoint1;
					else if (pBeginPoint1 == pt3dProj) pExtremityPoint = pEndPoint2;

					// Analyze intersections
					var pIntersectedPoints = oElement.Geometry.GetCrossingPoints(oCuttingOp.Geometry);
					// A crossing at the far extremity means the short piece only touches the
					// cutting line, so no operation is done; any other crossing makes it a cut.
					if (pIntersectedPoints != null && pIntersectedPoints.Length > 0)
					{
						// Check for spatial intersection
						foreach (var pIntersectedPoint in pIntersectedPoints)
						{
							// Check for intersection at the extrems
							if (pExtremityPoint == pIntersectedPoint) return _OperationToStrecthLine.None;
						}

						// Only make stretch
						return _OperationToStrecthLine.Cutting;
					}
				}
			}

			// Reached when the division gives no pieces or the line never crosses the cutting
			// line, so the line has to be extended instead.
			return _OperationToStrecthLine.Extends;
		}

		private static cParts cElement_MakeCuttingTo(cElement oElement, cElement oCuttingOp, tPoint3D pt)
		{
			// Retrieve first stroke of the cutting line
			var oCutLine = new cPart(oCuttingOp, 0);

			// Only the first segment of the cutting geometry's first part is read here.
			var pCutLinePoint1 = oCutLine.pElmPoints[oCutLine.StartIndex];
			var pCutLinePoint2 = oCutLine.pElmPoints[oCutLine.StartIndex + 1];

			// Retrieve suitable line part in the line or in the entire geometry
			tPoint3D pt3d, pt3df;
			cPart oLine = null;
			int nIndex, nSubIndex;
			oElement.Geometry.GetClosestStretch2D(pt, eSearchingClosestModes.MinimunDistance, out oLine, out pt3d, out nIndex, out pt3df, out nSubIndex);
			// When no closest stretch is found, the first part of the geometry is used.
			if (oLine == null) oLine = new cPart(oElement.Geometry, 0);

			// Get lists of cutting points with cutting operation
			var pPoints = oElement.Geometry.GetCrossingPoints(oCuttingOp.Geometry);

			// Make sub-lines instances using cut points
			cElement oTempElement = oElement.Clone(eAssignDataModes.None, eAssignDataModes.None);
			// The clone holds only the chosen part, so the division below splits that part alone
			// and leaves the other parts as they are.
			oTempElement.Geometry = new cParts();
			oTempElement.Geometry.Add(oLine, false);
			cParts[] oSubLines = oTempElement.MakeLinearDivision(pPoints);

			// Validate make line division
			if (oSubLines != null && oSubLines.GetLength(0) > 0)
			{
				// Project first point of the cutting line over the whole line and check that this merging point is the extension point
				var hRectangle = new cExtent(true, true);
				hRectangle.Add(pt);
				// A small box around the picked point, 0.001 on each side, acts as the probe that
				// finds the piece to discard.
				hRectangle.OffsetRectangle(0.001, 0.001);
				var hElement1 = hRectangle.ToElement();

				var hTestingLine = oElement.Clone(eAssignDataModes.None, eAssignDataModes.None);
				var hParts = new ArrayList();
				hParts.AddRange(oSubLines);
				bool bCondition1 = false;
				// The loop repeats until at least one sub-line touches the probe rectangle,
				// growing it by 1% per pass; it never ends if no sub-line is ever reached.
				while (!bCondition1)
				{
					foreach (var hSubLine in oSubLines)
					{
						// Execute spatial query with projection rectangle
						hTestingLine.Geometry = hSubLine;
						if (hTestingLine.CheckSpatial(eSearchingModes.Overlaps, hElement1))
						{
							// Insert resultant line without retrieved segment
							hParts.Remove(hSubLine);
							bCondition1 = true;
						}
					}

					// Increment rectangle size
					hRectangle.ScaleRectangle(1.01);
					hElement1 = hRectangle.ToElement();
				}

				// Concats sub line parts
				var oMergedLine = new cParts();
				// Each remaining sub-line is a whole cParts; adding them in order rebuilds the
				// line without the discarded piece.
				foreach (cParts oPart in hParts)
				{
					// Concat parts
					oMergedLine.Add(oPart);
				}

				{
					// Merge subline with remain strokes of the line
					int nParts, nTotal;
					// Parts other than the one that was cut are added back unchanged, matched by
					// their start index in the original geometry.
					for (nParts = 0, nTotal = oElement.Geometry.GetSafeNumParts(); nParts < nTotal; nParts++)
					{
						// Get subpart part
						cPart oSubPart = new cPart(oElement.Geometry, nParts);

						// Check addition
						if (oSubPart.StartIndex != oLine.StartIndex)
						{
							// Add part
							oMergedLine.Add(oSubPart, true);
						}
					}

					// Concat parts
					oMergedLine = cParts_ConcatParts(oMergedLine);

					// Return calculated line
					return oMergedLine;
				}
			}

			// Null means the division gave no pieces, so the caller has no geometry to apply.
			return null;
		}

		/// <summary>
		/// Check if points found in rPM i.e. Polilineas are ordered and ordered them in case of points being wrongly order
		/// </summary>
		private static cParts cParts_ConcatParts(cParts oGeometry)
		{
			// Check that geometry has more than one line
			int nSubLine, nParts;
			// With one part or none the geometry is returned as it came.
			var nSubParts = oGeometry.GetSafeNumParts();
			if (nSubParts > 1)
			{
				// Iterate over each part checking upnormal parts
				var bModificate = false;
				var lsParts = new ArrayList();
				for (nParts = 0; nParts < nSubParts; nParts++)
				{
					// Retrieve subpart stroke and add it to parts list
					var oPart1 = new cPart(oGeometry, nParts);
					lsParts.Add(oPart1.ToPoints());
				}
				// Works from the last stroke back to stroke 1, trying to join each onto an earlier
				// stroke through a shared end point within tolerance.
				for (nSubLine = nSubParts - 1; nSubLine >= 1; nSubLine--)
				{
					// Retrieve points sequence i.e. polilines i.e. continous set of lines
					var pPoints = (tPoint3D[])lsParts[nSubLine];
					var nTotal = pPoints.GetLength(0);

					// Iterate over strokes pending to be validated expept the last one
					for (nParts = 0; nParts < lsParts.Count - 1; nParts++)
					{
						// Skip the stroke being validated
						if (nParts == nSubLine) continue;

						// Retrieve stroke
						var pPoints1 = (tPoint3D[])lsParts[nParts];
						var nTotal1 = pPoints1.GetLength(0);

						// Verify geometry integrity i.e. continous stroke i.e. polilines
						if (tPoint3D.CmpDp3dTol(pPoints[0], pPoints1[0]) ||
							tPoint3D.CmpDp3dTol(pPoints[0], pPoints1[nTotal1 - 1]) ||
							tPoint3D.CmpDp3dTol(pPoints[nTotal - 1], pPoints1[0]) ||
							tPoint3D.CmpDp3dTol(pPoints[nTotal - 1], pPoints1[nTotal1 - 1]))
						{
							// Concats lines strokes in different directions
							pPoints1 = cPart.ConcatPoints(pPoints1, pPoints);
							// The joined stroke takes the earlier slot and the merged one is
							// removed, so later indexes move down by one.
							lsParts[nParts] = pPoints1;
							lsParts.RemoveAt(nSubLine);
							bModificate = true;
							break;
						}
					}
				}

				// Check for resultant polyline modification
				if (bModificate)
				{
					// Rebuild parts
					oGeometry = new cParts();
					// The first stroke opens the new geometry; the others are added with the
					// second argument set to true.
					for (nParts = 0, nSubParts = lsParts.Count; nParts < nSubParts; nParts++)
					{
						// Regenerate part
						oGeometry.Add((tPoint3D[])lsParts[nParts], (nParts > 0));
					}
				}
			}

			return oGeometry;
		}

		#endregion

		#region Base Implementation

		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			// Create element
			oXwriter.WriteAttributeString("EcfOrderingMode", ((int)oEcfHanderCtrl.OrderingMode).ToString());
			oXwriter.WriteAttributeString("EcfVisibilityMode", ((int)oEcfHanderCtrl.VisibilityMode).ToString());
			oXwriter.WriteAttributeString("SharedVertex", ((int)EnableSharedVertex).ToString());
			oXwriter.WriteAttributeString("MinLinePerimeter", m_dMinLinePerimeter.ToString());
			oXwriter.WriteAttributeString("MinPolygonArea", m_dMinPolygonArea.ToString());

			// Esécute inherited
			base.WriteAttributeString(oXwriter);
		}

		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			// Parse attributes
			string sValue;
			// Missing or empty attributes keep the current value, so settings files written before
			// an attribute existed still load.
			if ((sValue = oXreader.GetAttribute("EcfOrderingMode", string.Empty)) != null && sValue.Length > 0)
			{
				oEcfHanderCtrl.OrderingMode = (cEcfConfigurationCtrl.eOrderingModes)Convert.ToInt32(sValue);
			}
			if ((sValue = oXreader.GetAttribute("EcfVisibilityMode", string.Empty)) != null && sValue.Length > 0)
			{
				cEcfConfigurationCtrl.eVisibilityModes oOptions = (cEcfConfigurationCtrl.eVisibilityModes)Convert.ToInt32(sValue);
				// Element icons and direction are always cleared on load, whatever the saved file
				// holds.
				oOptions &= ~cEcfConfigurationCtrl.eVisibilityModes.EnableElementsIcons;
				oOptions &= ~cEcfConfigurationCtrl.eVisibilityModes.EnableElementsDirection;
				oEcfHanderCtrl.VisibilityMode = oOptions;
			}
			if ((sValue = oXreader.GetAttribute("SharedVertex", string.Empty)) != null && sValue.Length > 0)
			{
				eSharedVertexTypes oOptions = (eSharedVertexTypes)Convert.ToInt32(sValue);
				EnableSharedVertex = oOptions;
			}
			if ((sValue = oXreader.GetAttribute("MinLinePerimeter", string.Empty)) != null && sValue.Length > 0)
			{
				m_dMinLinePerimeter = ClassHelper.ToDouble(sValue);
			}
			if ((sValue = oXreader.GetAttribute("MinPolygonArea", string.Empty)) != null && sValue.Length > 0)
			{
				m_dMinPolygonArea = ClassHelper.ToDouble(sValue);
			}

			// Parse inherited
			base.ParseAttributeString(oXreader);
		}

		/// <summary>
		/// Executed once upon program startup.
		/// </summary>
		/// <param name="oApplication"> instance of MapWindowApp object.</param>
		/// <returns>Returns true if the initialization was successful.</returns>
		public override bool Initialize(IMapApplication oApplication)
		{
			// Save app instance reference
			m_oApplication = oApplication;

			// Inicializez legend context priority
			m_oAttrEditorDlg.Initialize(oApplication);

			// Validate base call
			return base.Initialize(oApplication);
		}

		/// <summary>
		/// Called to allow your extension to close, including unloading custom config files 
		/// that don't get serialized, or perhaps more importantly freeing up memory.
		/// </summary>
		public override void Terminate()
		{
			// Save changes
			if (m_oApplication != null && tbSaveALL.Enabled) this.SaveFeatureFiles(m_oApplication.Workspaces, true, false);

			// Inicializez legend context priority
			m_oAttrEditorDlg.Terminate();
			// HideOnClose is set before Hide so the dialog is hidden and not closed.
			m_oAttrEditorDlg.HideOnClose = true;
			m_oAttrEditorDlg.Hide();
			// References are dropped after the save above, because saving needs the application's
			// workspaces.
			m_oApplication = null;
			m_oOperations = null;

			// Validate base call
			base.Terminate();
		}

		/// <summary>
		/// Attaches custom controls to MapWindow program.
		/// </summary>
		/// <param name="oMapWnd">Control mapwnd instance.</param>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Validate assigned map instance
			m_oMapWND = null;
			// The map is cleared first so a null window or workspace leaves the extension detached
			// and not tied to an older map.
			if (oMapWnd == null || oMapWnd.Workspace == null) return;

			// Suscribe map wnd events
			m_oMapWND = oMapWnd;
			// Every handler added here must be removed in DetachWindow, otherwise the map keeps
			// this extension alive and fires its events twice after attaching again.
			m_oMapWND.KeyUp += OnKeyUp;
			m_oMapWND.Resize += OnResize;
			m_oMapWND.MouseDown += OnMouseDown;
			m_oMapWND.MouseMove += OnMouseMove;
			m_oMapWND.OnAfterPaint += OnAfterPaint;
			m_oMapWND.OnChangeCurrentExtent += OnChangeCurrentExtent;
			m_oMapWND.OnChangeUserTool += OnChangeUserTool;
			m_oMapWND.OnChangeCurrentFeature += OnChangeCurrentFeature;
			m_oMapWND.OnSelectedElements += OnSelectedElements;
			m_oMapWND.OnSearchedElements += OnSearchedElements;
			m_oMapWND.Workspace.OnChangeEcfContext += OnChangeEcfContext;
			m_oMapWND.Workspace.OnNotifiedState += OnNotifiedState;
			m_oMapWND.Workspace.OnAfterRenderWorkspace += OnAfterRenderWorkspace;
			if (m_oMapWND.Legend != null) m_oMapWND.Legend.OnSelectedObject += OnLegendSelectedObject;
			if (m_oMapWND.Legend != null) m_oMapWND.Legend.OnSelectedFeature += OnLegendSelectedFeature;

			// Initialize current capture context
			m_oMapWND.EditorProvider = this;

			// Pass references to the dialog window
			m_oAttrEditorDlg.AttachWindow(oMapWnd);

			// Load current driver
			this.OnChangeEcfContext(m_oMapWND.Workspace.EcfContext);

			// Assign initial selection
			if (m_oMapWND.Legend != null)
			{
				// Check for initial selection
				cMapFeature oFeature = m_oMapWND.Legend.SelectedFeature;
				c3dFeatureFile oObject = m_oMapWND.Legend.SelectedFeatureFile;
				// An existing selection wins; a selected feature takes priority over a selected
				// feature file.
				if (oFeature != null && this.m_oSelFeature == null) this.m_oSelFeature = oFeature;
				else if (oObject != null && this.m_oSelObject == null) this.m_oSelObject = oObject;
			}

			// Update interface function
			this.UpdateInterface();

			// Apply base method
			base.AttachWindow(oMapWnd);
		}

		/// <summary>
		/// Dettaches custom controls to MapWindow program.
		/// </summary>
		public override void DetachWindow()
		{
			// Validate assigned map instance
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				// Dessuscribe legend events
				if (m_oMapWND.Legend != null) m_oMapWND.Legend.OnSelectedFeature -= OnLegendSelectedFeature;
				// Handlers are removed while m_oMapWND is still set, because it is cleared only at
				// the end of this block.
				if (m_oMapWND.Legend != null) m_oMapWND.Legend.OnSelectedObject -= OnLegendSelectedObject;

				// Dessuscribe windows events
				m_oMapWND.Workspace.OnAfterRenderWorkspace -= OnAfterRenderWorkspace;
				m_oMapWND.Workspace.OnNotifiedState -= OnNotifiedState;
				m_oMapWND.Workspace.OnChangeEcfContext -= OnChangeEcfContext;
				m_oMapWND.MouseDown -= OnMouseDown;
				m_oMapWND.MouseMove -= OnMouseMove;
				m_oMapWND.Resize -= OnResize;
				m_oMapWND.KeyUp -= OnKeyUp;
				m_oMapWND.OnAfterPaint -= OnAfterPaint;
				m_oMapWND.OnChangeCurrentExtent -= OnChangeCurrentExtent;
				m_oMapWND.OnChangeUserTool -= OnChangeUserTool;
				m_oMapWND.OnChangeCurrentFeature -= OnChangeCurrentFeature;
				m_oMapWND.OnSelectedElements -= OnSelectedElements;
				m_oMapWND.OnSearchedElements -= OnSearchedElements;

				// Initialize values
				this.m_oSelRecordset = null;
				// Selection state is reset so a later attach begins with nothing selected.
				this.m_pSelWndPoints = null;
				this.m_oSelObject = null;
				this.m_oSelFeature = null;
				this.m_oCutextdElement = null;
				m_hIntegrityContext.ErrorsBuffer.Clear();

				// Update interface function
				this.UpdateInterface();

				// Initialize current capture context
				m_oMapWND.EditorProvider = null;

				// Remove references
				m_oMapWND = null;
			}

			// Pass references to the dialog window
			m_oAttrEditorDlg.DetachWindow();

			// Call base method
			base.DetachWindow();
		}

		/// <summary>
		/// Get extension description that can be seen in extension dialog.
		/// </summary>
		/// <returns>Extension description.</returns>
		public override string GetDescription()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		/// <summary>
		/// Gets the name of the extension.
		/// </summary>
		/// <returns>Extension name.</returns>
		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Gets the category of the extension.
		/// </summary>
		/// <returns>Category name</returns>
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}

		#endregion

		#region Internal and Private Methods

		/// <summary>
		/// Method executed when the MapWindows system triggers this event to seed the control
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event argument.</param>
		private void OnResize(object sender, EventArgs e)
		{
			// Sustitute preselection
			this.m_pSelWndPoints = null;
		}

		/// <summary>
		/// Executes the delete selection functionality.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event argument.</param>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// Execute only if map wnd is active
			if (tbEditDEL.Enabled && this.m_oSelRecordset != null && e.KeyCode == Keys.Delete)
			{
				// Execute delete current selection
				tlbToolbar_ButtonClick(this, new ToolBarButtonClickEventArgs(tbEditDEL));
			}
		}

		/// <summary>
		/// The cursor is updated only while a preselection tool is set and can act at the current
		/// position.
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// Check for preselection
			if (m_fnPreselectionTool != null && this.quickTool_CandoPreselection(-1))
			{
				// Reasigns the default cursor
				((Control)m_oMapWND).Cursor = this.quickTool_Cursor();
			}
		}

		#endregion
	}
}
