/*
 * Turns clicks on the digitalizer toolbar and its menu items into editing actions on the map
 * window. Most handlers only set the map window's UserTool to one of the cDigitalizer tool ids,
 * and buttons with several states pick their action from their current ImageIndex. A few menu
 * handlers edit the current selection in m_oSelRecordset directly: joining lines, splitting
 * multi-part lines, cutting lines into two-point segments and adding vertices at a fixed spacing.
 * Those handlers wrap their UpdateEditedGeometry and SaveOperation calls between turning
 * EnableGroupOperations on and off, then redraw the map and give it focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// This MapWindowExtender implements tools for basic digitalizing and editing
    /// features
    /// </summary>
    public partial class cDigitalizer : IMapExtension, IEditorProvider
    {
        #region Rlb Control Events
        /// <summary>
        /// Shows the toolbar divider only while the panel is docked to the top or bottom bar; any
        /// other dock state hides it.
        /// </summary>
        private void OnDockStateChanged(object sender, EventArgs e)
        {
            tlbToolbar.Divider = DockHelper.IsDockTopBar(this.DockState) || DockHelper.IsDockBottomBar(this.DockState);
        }
		private void AttrEditorDlg_OnDockStateChanged(object sender, EventArgs e)
		{
			// Keeps the attribute editor button pressed exactly while its dialog is not hidden, so
			// showing or hiding the dialog by any route updates the button.
			tbEditPRP.Pushed = (m_oAttrEditorDlg.DockState != DockState.Hidden);
		}
		/// <summary>
		/// Dispatches every toolbar click. It does nothing in the designer or when no map window or
		/// workspace is attached. Every branch except the delete preselection path falls through to
		/// the final Focus call.
		/// </summary>
		private void tlbToolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if(DesignMode || m_oMapWND == null || m_oMapWND.Workspace == null)
				return;
			if(e.Button.Equals(tbDigiPNT))					// ->| Points
			{
				m_oMapWND.UserTool	= (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiPNT;
			}
            else if (e.Button.Equals(tbDigiLNS))				// --- Lines
            {
                // The button's ImageIndex holds whichever line tool was last chosen from its
                // drop-down, so the same button starts a different tool. An index not listed here
                // leaves the current tool unchanged.
                if (tbDigiLNS.ImageIndex == 1)					// --- Lines
                {
                    m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiLNS;
                }
                else if (tbDigiLNS.ImageIndex == 42)			// --- Straight Roads
                {
                    m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiCR1;
                }
                else if (tbDigiLNS.ImageIndex == 43)			// --- Straight Edges
                {
                    m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiCR2;
                }
                else if (tbDigiLNS.ImageIndex == 44)			// --- Arc 3P Roads
                {
                    m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiAR1;
                }
                else if (tbDigiLNS.ImageIndex == 45)			// --- Arc 3P Edges
                {
                    m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiAR2;
                }
            }
            else if (e.Button.Equals(tbDigiLNC))				// --/ Lines
            {
                m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiLNC;
            }
			else if(e.Button.Equals(tbDigiPOL))				// ->* Polygons
			{
				m_oMapWND.UserTool	= (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiPOL;
			}
			else if(e.Button.Equals(tbDigiRCT))				// |-| Rectangles
			{
				m_oMapWND.UserTool	= (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiRCT;
			}
			else if(e.Button.Equals(tbDigiBLK))				// ---+-- Line Blocks
			{
				m_oMapWND.UserTool	= (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiBLK;
			}
			else if(e.Button.Equals(tbDigiTXT))				// ->a Texts
			{
				// A text is placed right away when the dialog returns OK with an element. Retry
				// switches the map to the text tool instead. Any other result changes nothing but
				// the status message.
				m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageTXT");
				cElement newTXT;
				DialogResult dlgRslt = m_oMapWND.DrawingEngine.PrepareTextDlg(out newTXT);
				if(dlgRslt == DialogResult.OK && newTXT != null)
				{
					// Remembers the tool that was active before the text is placed.
					m_iToolID_MyLastTXT = m_oMapWND.UserTool;
                    // Feeds the new text through the normal mouse-down path with a synthetic
                    // event: no button, one click, at (0,0).
                    OnMouseDown(newTXT, new MouseEventArgs(MouseButtons.None, 1, 0, 0, 0));
				}
				else if(dlgRslt == DialogResult.Retry)
				{
					m_iToolID_MyLastTXT = m_oMapWND.UserTool;
					m_oMapWND.UserTool	= (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiTXT;
				}
			}
            else if (e.Button.Equals(tbVrtxMOD))			// ->V Vertex Modify
            {
                // The vertex button only runs the action whose menu item is currently enabled, so
                // disabling the menu item also blocks the button.
                if (tbVrtxMOD.ImageIndex == 15	// Move Vertex
                && mnVrtxMOV.Enabled)
                {
                    mnVrtxMOV_Click(sender, null);
                }
                else if (tbVrtxMOD.ImageIndex == 16	// Add Vertex
                && mnVrtxADD.Enabled)
                {
                    mnVrtxADD_Click(sender, null);
                }
                else if (tbVrtxMOD.ImageIndex == 17	// Delete Vertex
                && mnVrtxDEL.Enabled)
                {
                    mnVrtxDEL_Click(sender, null);
                }
                else if (tbVrtxMOD.ImageIndex == 47	// Swap Vertexes
                && mnVrtxSWP.Enabled)
                {
                    mnVrtxSWP_Click(sender, null);
                }
            }
			else if(e.Button.Equals(tbVrtxSHF))					// &ltShiftF>
			{
				// ShiftF and ShiftA behave as a pair where at most one stays pushed. Pushing one
				// releases the other.
				if(tbVrtxSHF.Pushed && tbVrtxSHA.Pushed)
					tbVrtxSHA.Pushed = false;
			}
			else if(e.Button.Equals(tbVrtxSHA))					// &ltShiftA>
			{
				if(tbVrtxSHA.Pushed && tbVrtxSHF.Pushed)
					tbVrtxSHF.Pushed = false;
			}
			else if(e.Button.Equals(tbEditDEL))					// &ltDel>
			{
				// If a preselection is possible, the map switches to the delete tool and the
				// handler returns before refocusing the map. Otherwise the current selection is
				// deleted immediately.
				if(quickTool_CandoPreselection(cDigitalizer.m_iToolID_MyEditDEL))
				{
					m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditDEL;
					return;
				}
				quickTool_DeleteElements(m_oSelRecordset, null, null);
			}
			else if(e.Button.Equals(tbEditPOL))					// ---*- Polygon
			{
				if(tbEditPOL.ImageIndex	==  6)					// ---*- Join & Split
				{
					mnJoinDIG_Click(sender, null);
				}
				else if(tbEditPOL.ImageIndex	== 28)				// ---C- Join Copy
				{
					mnJoinCPY_Click(sender, null);
				}
				else if(tbEditPOL.ImageIndex	== 29)				// ---X- Join Delete
				{
					mnJoinDEL_Click(sender, null);
				}
				else if(tbEditPOL.ImageIndex	==  5)				// ---O- Insert Inner
				{
					mnHoleDIG_Click(sender, null);
				}
				else if(tbEditPOL.ImageIndex	== 26)				// ---I- Insert Inner Copy
				{
					mnHoleCPY_Click(sender, null);
				}
				else if(tbEditPOL.ImageIndex	== 27)				// ---D- Delete Selected Inner
				{
					mnHoleDEL_Click(sender, null);
				}
				else if(tbEditPOL.ImageIndex	== 32)				// ---+- Cuts Polygons
				{
					mnCutsPOL_Click(sender, null);
				}
			}
			else if(e.Button.Equals(tbEditLNS))					// ---~- Lines
			{
				// Both image index 36 and image index 46 start the same projection tool.
				if(tbEditLNS.ImageIndex			== 35)				// ---+- Cuts Lines
				{
					mnCutsLNS_Click(sender, null);
				}
				else if(tbEditLNS.ImageIndex	== 36)				// ---~- Project Selected Line
				{
					mnProjLNS_Click(sender, null);
				}
				else if(tbEditLNS.ImageIndex	== 46)				// ---~- Project Selected Line
				{
					mnProjLNS_Click(sender, null);
				}
				else if(tbEditLNS.ImageIndex	== 37)				// ---/- Explode Selected Line
				{
					mnExplLNS_Click(sender, null);
				}
				else if(tbEditLNS.ImageIndex	== 38)				// ---^- Topologically Build Selected Line
				{
					mnTopoLNS_Click(sender, null);
				}
				else if(tbEditLNS.ImageIndex	== 39)				// ---/- Chamfer Selected Line
				{
					mnChmfLNS_Click(sender, null);
				}
				else if(tbEditLNS.ImageIndex	== 40)				// ---O- Fillet Selected Line
				{
					mnFlltLNS_Click(sender, null);
				}
			}
			else if(e.Button.Equals(tbEditOFF))					// --To Offset
			{
				// Only image index 22 means copy. Every other index moves the offset.
				if(tbEditOFF.ImageIndex	== 22)				// --Co Copy Offset
				{
					mnEqudCPY_Click(sender, null);
				}
				else				// --Mo Move Offset
				{
					mnEqudMOV_Click(sender, null);
				}
			}
			else if(e.Button.Equals(tbEditSYM))					// --Ts	To Symmetry
			{
				// Only image index 24 means copy. Every other index moves the mirrored elements.
				if(tbEditSYM.ImageIndex	== 24)				// --Cs	Copy Symmetry
				{
					mnSymeCPY_Click(sender, null);
				}
				else				// --Ms Move Symmetry
				{
					mnSymeMOV_Click(sender, null);
				}
			}
			else if(e.Button.Equals(tbEditCPY))					// Ci	Tool Copy
			{
				mnEditCPY_Click(sender, null);
			}
			else if(e.Button.Equals(tbEditMOV))					// Mv	Tool Move
			{
				mnEditMOV_Click(sender, null);
			}
			else if(e.Button.Equals(tbEditROT))					// Rt	Tool Rotate
			{
				mnEditROT_Click(sender, null);
			}
			else if(e.Button.Equals(tbEditSCA))					// Sc	Tool Scale
			{
				mnEditSCA_Click(sender, null);
			}
			else if(e.Button.Equals(tbEditPRP))					// A	Attribute Editor
			{
				// Toggles the attribute editor. A dialog that is hidden or has never created its
				// handle is shown floating; otherwise it is hidden.
				// AttrEditorDlg_OnDockStateChanged then updates the button.
				if(m_oAttrEditorDlg.IsHidden || !m_oAttrEditorDlg.IsHandleCreated)
                    m_oAttrEditorDlg.Show(DockPanel, DockState.Float);
				else m_oAttrEditorDlg.Hide();
			}
			else if(e.Button.Equals(tbSaveONE))					// F1 File Save One
			{
				// Saves only the map window's current workspace. The save-all branch below passes
				// every workspace of the application, with the same flags.
				if(m_oMapWND != null)
					SaveFeatureFiles(m_oMapWND.Workspace, false, true);
			}
			else if(e.Button.Equals(tbSaveALL))					// F2 File Save All
			{
				if(m_oApplication != null)
					SaveFeatureFiles(m_oApplication.Workspaces, false, true);
			}
			else if(e.Button.Equals(tbUndoPRV))					// <---
			{
				// Undo and redo pass the first entry of their drop-down menu to the handler that
				// the drop-down items use, so one click acts like picking that first entry.
				MenuItem oDropDownMenuItem = tbUndoPRV.DropDownMenu.MenuItems[0];
                OnUndoOperationClick(oDropDownMenuItem, null);
			}
			else if(e.Button.Equals(tbUndoNXT))					// --->
			{
				MenuItem oDropDownMenuItem = tbUndoNXT.DropDownMenu.MenuItems[0];
                OnRedoOperationClick(oDropDownMenuItem, null);
			}
			else if(e.Button.Equals(tbMakeEXX))					// --<- Make Extrusion
			{
				// Image index 34 selects the 3D extrusion. Any other index selects the 2D
				// extrusion.
				if(tbMakeEXX.ImageIndex == 34)
					mnMakeE3D_Click(sender, null);
				else mnMakeE2D_Click(sender, null);
			}
			else if(e.Button.Equals(tbChckDIG))					// --V- Check Geometry
			{
				// Reuses the check menu handler, passing the button itself as the sender.
				mnChckDEL_Click(tbChckDIG, EventArgs.Empty);
			}
			m_oMapWND.Focus();
		}
		#endregion

        #region MenuItem Control Events

        #region cDigitalizer MenuItem Control Events
        private void mnPntsDIG_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiPNT;
        }
        /// <summary>
        /// Adds a point at typed coordinates. The dialog is prefilled with the last typed point,
        /// and the input is passed through the workspace transform before OnMouseDown inserts it.
        /// </summary>
        private void mnPntsFRM_Click(object sender, EventArgs e)
        {
            tPoint3D pivotPoint = m_oLastPivot;
            if (PointDlg.InputPoint(null, true, ref pivotPoint) == DialogResult.OK)
            {
                m_oLastPivot = (tPoint3D)m_oMapWND.Workspace.ApplyTransform(pivotPoint);
                OnMouseDown(m_oLastPivot, null);
                cExtent extent = m_oMapWND.GetExtent();
                // When the new point lies outside the view, the extent is shifted so that it
                // centres on the point, keeping the zoom. For example, a view centred at (100,100)
                // and a point at (250,40) shift the view by (150,-60).
                if (!extent.Overlaps2D(m_oLastPivot))
                {
                    extent.Translate(m_oLastPivot - extent.GetCenterPoint());
                    m_oMapWND.DoZoomToExtent(extent);
                }
                // Stores the untransformed input rather than the transformed point, so the next
                // dialog shows what the user typed.
                m_oLastPivot = pivotPoint;
            }
        }

        private void mnLineLNS_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiLNS;
        }

        private void mnLineCR1_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiCR1;
        }
        private void mnLineCR2_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiCR2;
        }
        private void mnLineAR1_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiAR1;
        }
        private void mnLineAR2_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyDigiAR2;
        }

        private void mnEditCPY_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditCPY;
        }
        private void mnEditMOV_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditMOV;
        }
        private void mnEditROT_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditROT;
        }
        private void mnEditSCA_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditSCA;
        }
        private void mnEqudCPY_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditCEQ;
        }
        private void mnEqudMOV_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditMEQ;
        }
        private void mnSymeCPY_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditCSY;
        }
        private void mnSymeMOV_Click(object sender, EventArgs e)
        {
            m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditMSY;
        }

        /// <summary>
        /// Joins the selected lines into the first one with a spatial join. Non-line elements are
        /// ignored, and at least two lines are needed.
        /// </summary>
        private void mnJoinGRP_Click(object sender, EventArgs e)
        {
            if (m_oSelRecordset != null && m_oSelRecordset.OwnerFile != null && m_oSelRecordset.GetRecordCount() > 1)
            {
                cGisFile oOwnerFile = m_oSelRecordset.OwnerFile;
                cElements g_oElements = m_oSelRecordset.GetElements().GetElements(eGeometryTypes.Line);
                if (g_oElements.Count <= 1)
                    return;
                // The first line becomes the master and is removed from the list, so the join
                // receives only the other lines.
                cElement oMasterElement = g_oElements[0];
                g_oElements.Remove(oMasterElement);
                cParts oResultPart = oMasterElement.MakeSpatialOperation(eSpatialOperationTypes.Join, g_oElements);
                // An empty join result only shows a warning. Nothing has been changed at that
                // point.
                if (oResultPart == null || oResultPart.pPoints == null || oResultPart.NumPoints <= 0)
                {
                    MessageBox.Show(ResourceHelper.GetString("Digitalizer.PromptWarningGRP"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                EnableGroupOperations = true;
                // The master gets the joined geometry and becomes the whole selection. The other
                // lines are then recorded as deleted.
                UpdateEditedGeometry(m_oSelRecordset = ToMemRecordset(oMasterElement, oOwnerFile), oMasterElement, oResultPart);
                SaveOperation(ToMemRecordset(g_oElements, oOwnerFile), eGeometryStates.Deleted);
                EnableGroupOperations = false;
                m_oMapWND.FlashElement(oMasterElement, 1);
                m_oMapWND.Invalidate();
                m_oMapWND.Focus();
                mnJoinGRP.Enabled = false;		// CALLED AFTER ALL OPERATIONS SO CALL AT LAST
            }
        }
		private void mnJoinDIG_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditJNN;
		}
		private void mnJoinCPY_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyJoinCPY;
		}
		private void mnJoinDEL_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyJoinDEL;
		}
		private void mnHoleDIG_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyEditDFF;
		}
		private void mnHoleCPY_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyHoleCPY;
		}
		private void mnHoleDEL_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyHoleDEL;
		}
		private void mnCutsPOL_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyCutsPOL;
		}
		private void mnCutsLNS_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyCutsLNS;
		}
		private void mnProjLNS_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyProjLNS;
		}
		private void mnExplLNS_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyExplLNS;
		}
		private void mnChmfLNS_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyChmfLNS;
		}
		private void mnFlltLNS_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)cDigitalizer.m_iToolID_MyFlltLNS;
		}
		/// <summary>
		/// Merges two or more selected lines of a line-type selection without a spatial join. The
		/// parts of every other line are appended to a copy of the master's geometry.
		/// </summary>
		private void mnJoinLNS_Click(object sender, EventArgs e)
		{
			if(m_oSelRecordset != null &&
				IGisRecordset.IsLineType(m_oSelRecordset.GetShapeType()) &&
				m_oSelRecordset.GetRecordCount() > 1)
			{
				cGisFile oOwnerFile	  = m_oSelRecordset.OwnerFile;
				// After sorting by length, the first element becomes the master. It keeps its
				// record, and the other lines are recorded as deleted.
				cElements oAllElements = m_oSelRecordset.GetElements().SortByLength(false);
				cElement oMasterElement = oAllElements[0];
				oAllElements.Remove(oMasterElement);
				EnableGroupOperations = true;
				// A cloned geometry is used so that ConcatGeometry never alters the master's
				// current geometry before UpdateEditedGeometry records the change.
				cParts oUnionPart = oMasterElement.Geometry.Clone(eAssignDataModes.Clone);
				foreach(cElement oTmpElement in oAllElements)
					oUnionPart = cParts.ConcatGeometry(oUnionPart, oTmpElement.Geometry);
				// The selection is narrowed to the master alone.
				UpdateEditedGeometry(m_oSelRecordset = ToMemRecordset(oMasterElement, oOwnerFile), oMasterElement, oUnionPart);
				oMasterElement = null;
                IMemRecordset oErasedLines = ToMemRecordset(oAllElements, oOwnerFile);
                SaveOperation(oErasedLines, eGeometryStates.Deleted);
                // Flashes the lines that were recorded as deleted.
                m_oMapWND.FlashElement(oErasedLines.GetElements().ToArray(typeof(cElement)) as cElement[], 1);
				EnableGroupOperations = false;
				m_oMapWND.Invalidate();
				m_oMapWND.Focus();
			}
		}
		/// <summary>
		/// Splits every multi-part line into single-part lines. It runs only if the selection holds
		/// at least one such element.
		/// </summary>
		private void mnSnglLNS_Click(object sender, EventArgs e)
		{
			if(m_oSelRecordset != null &&
				IGisRecordset.IsLineType(m_oSelRecordset.GetShapeType()) &&
				cDigitalizer.HasCmpxElements(m_oSelRecordset))
			{
				cGisFile oOwnerFile	  = m_oSelRecordset.OwnerFile;
				EnableGroupOperations = true;
				cElements oNewElements= new cElements();
				foreach(cElement oTmpElement in m_oSelRecordset.GetElements())
				{
					// Single-part elements are skipped, and they are also left out of the new
					// selection built below.
					if(oTmpElement.Geometry.GetSafeNumParts() <= 1)
						continue;		// already simple
					{
						// The parts are read from a copy because the element's own geometry is
						// replaced by its first part on the next step.
						cParts oAllParts= oTmpElement.Geometry.Clone(eAssignDataModes.Clone);
						cElements oSimpleLines= new cElements();
						cParts oFirstPart = new cParts();
						oFirstPart.Add(new cPart(oAllParts, 0), false);
						UpdateEditedGeometry(ToMemRecordset(oTmpElement, oOwnerFile), oTmpElement, oFirstPart);
                        oNewElements.Add(oTmpElement);
						int iPartIndex, iNumParts;
						// Each further part becomes a clone of the element holding only that part.
						// For example, a line with three parts keeps part 0, and two new elements
						// are recorded as added.
						for(iPartIndex = 1, iNumParts = oAllParts.GetSafeNumParts(); iPartIndex < iNumParts; iPartIndex++)
						{
                            cElement oNewElement = oTmpElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
                            oNewElement.Geometry = new cParts();
							oNewElement.Geometry.Add(new cPart(oAllParts, iPartIndex), false);
                            oSimpleLines.Add(oNewElement);
						}
                        SaveOperation(ToMemRecordset(oSimpleLines, oOwnerFile), eGeometryStates.Added);
                        oNewElements.AddRange(oSimpleLines);
					}
				}
				EnableGroupOperations = false;
				// Selects the originals together with the new lines.
				m_oMapWND.DoSelectElements(ToMemRecordset(oNewElements, oOwnerFile));
				m_oMapWND.Invalidate();
				m_oMapWND.Focus();
			}
		}
		/// <summary>
		/// Cuts every selected line into separate two-point segments, one element each. The
		/// original element keeps the first segment.
		/// </summary>
		private void mnTramLNS_Click(object sender, EventArgs e)
		{
			if(m_oSelRecordset != null &&
				IGisRecordset.IsLineType(m_oSelRecordset.GetShapeType()) &&
				m_oSelRecordset.GetRecordCount() > 0)
			{
				cGisFile oOwnerFile	  = m_oSelRecordset.OwnerFile;
				EnableGroupOperations = true;
				cElements oNewElements= new cElements();
				foreach(cElement oTmpElement in m_oSelRecordset.GetElements())
				{
					{
						cParts oAllParts= oTmpElement.Geometry.Clone(eAssignDataModes.Clone);
						cElements oNewSubElements= new cElements();
						cParts oFirstPart= new cParts();
						// The original's first segment is built from the first two points of its
						// whole geometry.
						oFirstPart.Add(new tPoint3D[] { oAllParts.pPoints[0], oAllParts.pPoints[1] }, false);
						UpdateEditedGeometry(ToMemRecordset(oTmpElement, oOwnerFile), oTmpElement, oFirstPart);
                        oNewElements.Add(oTmpElement);
						cPart oNewPart = new cPart(oAllParts, 0);
						int iVertex, iVertexCount;
						// Starts at vertex 1 because the segment from vertex 0 to vertex 1 already
						// stays on the original element.
						for(iVertex = 1, iVertexCount = oNewPart.NumPoints;
							iVertex < iVertexCount - 1; iVertex++)
						{
                            cElement oNewElement = oTmpElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
							oNewElement.Geometry = new cParts();
							oNewElement.Geometry.Add(new tPoint3D[] { oNewPart.pElmPoints[oNewPart.StartIndex + iVertex   ],
																	  oNewPart.pElmPoints[oNewPart.StartIndex + iVertex + 1]}, false);
							oNewSubElements.Add(oNewElement);
						}
						int iPartIndex, iNumParts;
						// Later parts start at vertex 0, since none of their segments has been
						// used yet. For example, parts of 4 and 3 points give 5 segments: 1 kept
						// on the original and 4 new elements.
						for(iPartIndex = 1, iNumParts = oAllParts.GetSafeNumParts(); iPartIndex < iNumParts; iPartIndex++)
						{
							oNewPart = new cPart(oAllParts, iPartIndex);
							for(iVertex = 0, iVertexCount = oNewPart.NumPoints;
								iVertex < iVertexCount - 1; iVertex++)
							{
                                cElement oNewElement = oTmpElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
								oNewElement.Geometry = new cParts();
								oNewElement.Geometry.Add(new tPoint3D[] { oNewPart.pElmPoints[oNewPart.StartIndex + iVertex   ],
                                                                          oNewPart.pElmPoints[oNewPart.StartIndex + iVertex + 1]}, false);
								oNewSubElements.Add(oNewElement);
							}
						}
                        SaveOperation(ToMemRecordset(oNewSubElements, oOwnerFile), eGeometryStates.Added);
                        oNewElements.AddRange(oNewSubElements);
					}
				}
				EnableGroupOperations = false;
				// Selects the original elements together with every new segment.
				m_oMapWND.DoSelectElements(ToMemRecordset(oNewElements, oOwnerFile));
				m_oMapWND.Invalidate();
				m_oMapWND.Focus();
			}
		}
		/// <summary>
		/// Inserts extra vertices along each selected line at a fixed spacing, keeping all original
		/// vertices.
		/// </summary>
		private void mnTrckLNS_Click(object sender, EventArgs e)
		{
			if(m_oSelRecordset != null &&
				IGisRecordset.IsLineType(m_oSelRecordset.GetShapeType()) &&
				m_oSelRecordset.GetRecordCount() > 0)
			{
				// The prompt shows the last spacing, formatted in the English culture. An empty or
				// non-positive answer cancels before anything is changed, and a valid one becomes
				// the next default.
				String stTmp = InputTextDlg.InputText(ResourceHelper.GetString("Digitalizer.PromptTrkVtxDistance"),
                    ResourceHelper.GetString("Application.Title"), m_dTrckVtxDistance.ToString(System.ClassHelper.EngCultureInfo));
				double dBetween = 0.0;
				if(stTmp != null && stTmp.Length > 0)
				{
					dBetween = System.ClassHelper.ToDouble(stTmp);
				}
				if(dBetween <= 0.0)
					return;
				m_dTrckVtxDistance = dBetween;
                double dDistMissing, dSegmentLen;
				cGisFile oOwnerFile	  = m_oSelRecordset.OwnerFile;
				cElements oAllElements= m_oSelRecordset.GetElements();
				// Edits are grouped only when more than one element is changed.
				EnableGroupOperations = oAllElements.Count > 1;
				foreach(cElement oTmpElement in m_oSelRecordset.GetElements())
				{
					cParts oNewParts = new cParts();
					int iPartIndex, iNumParts;
					for(iPartIndex = 0, iNumParts = oTmpElement.Geometry.GetSafeNumParts();
						iPartIndex < iNumParts;	iPartIndex++)
					{
                        ArrayList oLinePoints = new ArrayList();				
						cPart oLastPart = new cPart(oTmpElement.Geometry, iPartIndex);
						// dDistMissing is the distance from the start of the current segment to
						// the next inserted point. It carries over between segments and restarts
						// for each part.
						dDistMissing = 0.0;
						int iVertex, iVertexCount;
						for(iVertex = 0, iVertexCount = oLastPart.NumPoints - 1;
							iVertex < iVertexCount; iVertex++)
						{
							tPoint3D pFrom = oLastPart.pElmPoints[oLastPart.StartIndex + iVertex    ];
							tPoint3D pTo   = oLastPart.pElmPoints[oLastPart.StartIndex + iVertex + 1];
							tPoint3D oVect = (pTo - pFrom).Normalized();
							dSegmentLen	   = tPoint3D.Length(pFrom, pTo);
							oLinePoints.Add(pFrom);
							// Zero means the last point fell exactly on a vertex, or this is the
							// first segment, so the next point is a full spacing away and no point
							// duplicates the vertex.
							if(dDistMissing == 0.0)
								dDistMissing = dBetween;
							for(; dDistMissing < dSegmentLen; dDistMissing += dBetween)
							{
								oLinePoints.Add(pFrom + oVect.ToLength(dDistMissing));
							}
							// Carries the leftover into the next segment. With spacing 3 and
							// segments of length 5 and 4, a point goes in at 3; the leftover 6
							// minus 5 gives 1, so the next point lands 1 into the second segment,
							// which is 3 from the previous point.
							if(dDistMissing >= dSegmentLen)
								dDistMissing -= dSegmentLen;
						}
						// The loop adds only segment start points, so the part's last vertex is
						// appended here.
						oLinePoints.Add(oLastPart.pElmPoints[oLastPart.StartIndex + oLastPart.NumPoints - 1]);
						oNewParts.Add((tPoint3D[])oLinePoints.ToArray(typeof(tPoint3D)), true);
					}
					UpdateEditedGeometry(ToMemRecordset(oTmpElement, oOwnerFile), oTmpElement, oNewParts);
				}
				EnableGroupOperations = false;
				m_oMapWND.Invalidate();
				m_oMapWND.Focus();
			}
		}
		#endregion
		#endregion
    }
}
