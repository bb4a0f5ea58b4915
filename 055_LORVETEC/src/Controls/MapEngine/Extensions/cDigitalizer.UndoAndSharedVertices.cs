/*
 * Keeps the digitalizer's undo and redo history for each workspace, carries vertex edits over to
 * other elements that share those vertices, and draws the editing overlays after each workspace
 * render. Every geometry change goes through UpdateEditedGeometry, which writes the element back
 * to its file, notifies the map window and appends an undo entry holding the old geometry.
 * AppendUndoOperation then empties the redo list and rebuilds the undo and redo drop-down menus
 * and toolbar buttons. CheckSharedVertex finds, in each writable feature file, the other elements
 * that overlap given points and pass the active snapper filter, and UpdateSharedVertex inserts,
 * removes or moves the matching vertices in those elements. History is looked up through
 * BufferOperations, keyed by the current workspace, so switching workspaces switches history,
 * while CurrentGeoModel merges the map layers of all feature files into one tree for the ECF
 * handler control.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using System.Text;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Provides a map tool that exposes 
    /// SPADE's digitalizer capabilities. It allows for 
    /// editing point, lines and polygons.
    /// </summary>
    public partial class cDigitalizer : IMapExtension, IEditorProvider
    {
        #region DECLARATIONS..
        private event EventHandler OnCancelTracking = null;
        #endregion
        ////
        private void OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            //Draw cut element
            if (m_oCutextdElement != null)
            {
                // Draws the cut element as a dashed line of width 2 over the rendered workspace;
                // the symbol is rebuilt on every render call.
                cMapSymbolLNS oSymbol = new cMapSymbolLNS();
                oSymbol.Color = 255;
                oSymbol.Width = 2;
                oSymbol.Style = (int)eSymbolLineStyles.DashLine;
                m_oMapWND.Workspace.Render(m_oCutextdElement, oSymbol);
            }

            //Draw topology selected points
            if (m_pTopolnsWndPoints != null)
            {
                // Topology-selected vertices are drawn as blue square markers of size 6, all
                // sharing one symbol.
                cMapSymbolPNT oSymbol = new cMapSymbolPNT();
                oSymbol.Color = ClassHelper.ToRGB(0, 122, 255);
                oSymbol.Width = 6;
                oSymbol.Style = (int)eSymbolPointStyles.SquareMarker;
                foreach (tPoint3D pt in m_pTopolnsWndPoints)
                {
                    m_oMapWND.Workspace.Render(pt, oSymbol);
                }
            }

            //Draw integrity errors
            if (m_hIntegrityContext.ErrorsCount > 0)
            {
                // One symbol per geometry kind is set up here, but their colours are overwritten
                // per element below, so each error element gets the next colour of the ramp.
                cMapSymbolPNT oPntSymbol = new cMapSymbolPNT();
                cMapSymbolLNS oLnsSymbol = new cMapSymbolLNS();
                cMapSymbolPOL oPolSymbol = new cMapSymbolPOL();
                oPntSymbol.Color = oLnsSymbol.Color = 255;
                oPntSymbol.Width = 6;
                oPntSymbol.Style = (int)eSymbolPointStyles.CircleMarker;
                oLnsSymbol.Width = 2;
                oLnsSymbol.Style = (int)eSymbolLineStyles.SolidLine;
                oPolSymbol.OutlineColor = 255;
                oPolSymbol.Width = 2;
                oPolSymbol.Style = (int)eSymbolPolygonStyles.DiagonalCrossFill;
                oPolSymbol.OutlineStyle = eSymbolLineStyles.SolidLine;
                oPolSymbol.Outline = true;

                // The colour index wraps to 0 once it reaches the ramp length: with 3 colours,
                // four error elements get colours 0, 1, 2, 0. The index carries across error
                // types, so colouring runs on over the whole error buffer.
                int[] pColors = cRampColor.GetPredefinedRampColor((int)eColorRamps.IndependentColors);
                int nColorsCount = pColors.GetLength(0), nColorIndex=0;

                foreach (KeyValuePair<cIntegrityContext.eIntegrityTypes, Dictionary<cElement, cElements>> oErrorsBuffer in m_hIntegrityContext.ErrorsBuffer)
                {
                    foreach (KeyValuePair<cElement, cElements> oItem in oErrorsBuffer.Value)
                    {
                        cElement oElement = oItem.Key;
                        cElements oRTTree = oItem.Value;
                        // All three symbols get the same colour, then one is picked by element
                        // type: points use the marker symbol, polygons the cross-filled outlined
                        // symbol, and every other type the line symbol. Reusing the symbol objects
                        // works because Render runs before the next colour is assigned.
                        oPntSymbol.Color =oLnsSymbol.Color=oPolSymbol.OutlineColor= pColors[nColorIndex++];
                        m_oMapWND.Workspace.Render(oElement, oElement.Type == eGeometryTypes.Point ? (cMapSymbol)oPntSymbol : oElement.Type == eGeometryTypes.Polygon ? (cMapSymbol)oPolSymbol : oLnsSymbol);


                        if (nColorIndex == nColorsCount) nColorIndex = 0; 
                    }
                }
            }            
        }

        /// <summary>
        /// Returns the undo and redo buffers of the workspace now shown, creating and registering
        /// an empty set the first time a workspace is seen. Returns null when there is no map
        /// window or workspace; UpdateUndoSaveInterface treats that as no history.
        /// </summary>
        private cDigitalizer._cBufferOperations BufferOperations
        {
            get
            {
                if (m_oMapWND == null || m_oMapWND.Workspace == null) return null;

                c3dWorkspace oworkspace = m_oMapWND.Workspace;
                cDigitalizer._cBufferOperations oOperation = m_oOperations[oworkspace] as cDigitalizer._cBufferOperations;
                if (oOperation == null)
                {
                    oOperation = new cDigitalizer._cBufferOperations();
                    m_oOperations.Add(oworkspace, oOperation);
                }

                return oOperation;
            }
        }

        /// <summary>
        /// Updates interface for previuos, next and save
        /// operations.
        /// </summary>
        private void UpdateUndoSaveInterface()
        {
            // Both menus are rebuilt from scratch on each call because entries move between the
            // undo and redo lists.
            cDigitalizer._cBufferOperations operations = this.BufferOperations;

            oUndoPrevMenu.MenuItems.Clear();
            oUndoNextMenu.MenuItems.Clear();

            if (operations != null)
            {
                tbUndoPRV.Enabled = operations.UndoBuffer.Count > 0;
                tbUndoNXT.Enabled = operations.RedoBuffer.Count > 0;

                // Walks from the end, so the most recent operation becomes the first menu entry;
                // dummy operations get no menu entry.
                for (int i = operations.UndoBuffer.Count - 1; i >= 0; i--)
                {
                    if (operations.UndoBuffer[i] is cDummyOperation) continue;

                    // Removing both handlers before adding one keeps each menu item wired to
                    // exactly one handler, even after it moves from redo to undo or this method
                    // runs again; removing a handler that is not attached has no effect.
                    operations.UndoBuffer[i].MenuItem.Click -= new System.EventHandler(OnUndoOperationClick);
                    operations.UndoBuffer[i].MenuItem.Click -= new System.EventHandler(OnRedoOperationClick);
                    operations.UndoBuffer[i].MenuItem.Click += new System.EventHandler(OnUndoOperationClick);

                    // update the undo menu items
                    this.oUndoPrevMenu.MenuItems.Add(operations.UndoBuffer[i].MenuItem);
                }

                for (int i = operations.RedoBuffer.Count - 1; i >= 0; i--)
                {
                    if (operations.RedoBuffer[i] is cDummyOperation) continue;

                    operations.RedoBuffer[i].MenuItem.Click -= new System.EventHandler(OnUndoOperationClick);
                    operations.RedoBuffer[i].MenuItem.Click -= new System.EventHandler(OnRedoOperationClick);
                    // A redo entry gets only the redo handler, so clicking it replays operations
                    // up to and including that one.
                    operations.RedoBuffer[i].MenuItem.Click += new System.EventHandler(OnRedoOperationClick);

                    // update the redo menu items
                    this.oUndoNextMenu.MenuItems.Add(operations.RedoBuffer[i].MenuItem);
                }

                // The save buttons use the raw buffer counts, which include dummy operations, so
                // they must be set before the next two lines overwrite the undo and redo buttons
                // with the menu counts that exclude them.
                this.tbSaveONE.Enabled = tbUndoPRV.Enabled && this.WorkspaceIsModified(m_oMapWND.Workspace);
                this.tbSaveALL.Enabled = tbUndoPRV.Enabled;
                this.tbUndoPRV.Enabled = this.oUndoPrevMenu.MenuItems.Count > 0;
                this.tbUndoNXT.Enabled = this.oUndoNextMenu.MenuItems.Count > 0;
            }
            else
            {
                // Without a workspace there is no history, so every save, undo and redo button is
                // disabled.
                this.tbSaveONE.Enabled = this.tbSaveALL.Enabled = this.tbUndoPRV.Enabled = this.tbUndoNXT.Enabled = false;
            }
        }

        /// <summary>
        /// Gets or sets if the complete selection must be 
        /// operated instead of an element each time.
        /// </summary>
        private bool EnableGroupOperations
        {
            get { return this.BufferOperations.UndoBuffer.EnableGroupOperations; }
            set
            {
                bool bUpdateforced = true;
                // The current value is read before the assignment below. Only a switch from group
                // mode to single mode with a stored selection reselects those elements through the
                // map window, and in that case the invalidate and focus below are skipped.
                if (m_oMapWND != null && EnableGroupOperations && !value && m_oSelRecordset != null)
                {
                    m_oMapWND.DoSelectElements(m_oSelRecordset);
                    bUpdateforced = false;
                }

                BufferOperations.UndoBuffer.EnableGroupOperations = value;

                if (m_oMapWND != null)
                {
                    if (bUpdateforced)
                    {
                        m_oMapWND.Invalidate();
                        m_oMapWND.Focus();
                    }
                }
            }
        }

        private eSharedVertexTypes EnableSharedVertex
        {
            get
            {
                // Reports a mode from which button is enabled, not pushed, with the
                // current-feature button taking priority; MustuseSharedVertex checks both states.
                if (tbVrtxSHF.Enabled)
                {
                    return eSharedVertexTypes.ByCurrentFeature;
                }
                else if (tbVrtxSHA.Enabled)
                {
                    return eSharedVertexTypes.ByFeatureSnappers;
                }
                else
                {
                    return eSharedVertexTypes.None;
                }
            }
            set
            {
                // Pushes the button of the requested mode; None releases both buttons.
                if (value == eSharedVertexTypes.ByCurrentFeature)
                {
                    tbVrtxSHF.Pushed = true;
                }
                else if (value == eSharedVertexTypes.ByFeatureSnappers)
                {
                    tbVrtxSHA.Pushed = true;
                }
                else
                {
                    tbVrtxSHF.Pushed = tbVrtxSHA.Pushed = false;
                }
            }
        }

        /// <summary>
        /// Appends a given operation.
        /// </summary>
        /// <param name="oOperation">Operation context.</param>
        internal IOperation AppendUndoOperation(IOperation oOperation)
        {
            // A new operation makes everything that was undone unreachable, so the redo list is
            // emptied first.
            cDigitalizer._cBufferOperations operations = this.BufferOperations;
            operations.RedoBuffer.Clear();
            // The history is capped: with 100 or more entries the oldest one and its menu item are
            // dropped before adding, so a buffer holding 100 entries stays at 100.
            if (operations.UndoBuffer.Count >= 100)
            {
                IOperation oOldOperation = operations.UndoBuffer[0];
                operations.UndoBuffer.RemoveAt(0);
                oUndoPrevMenu.MenuItems.Remove(oOldOperation.MenuItem);
            }

            operations.UndoBuffer.Add(oOperation);
            // Rebuilds menus and buttons so the new entry appears at the top of the undo menu.
            this.UpdateUndoSaveInterface();

            return oOperation;
        }
        private IOperation AppendUndoOperation(eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset, cMatrix44 oMatrix, tPoint3D oPivot)
        {
            // Records an operation described by a transform matrix and pivot, created by
            // IOperation.CreateInstance together with the active user tool.
            return this.AppendUndoOperation(IOperation.CreateInstance(m_oMapWND.UserTool, eOperation, sDescription, oRecordset, oMatrix, oPivot));
        }
        private IOperation AppendUndoOperation(eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset, cParts[] pUndoGeometries)
        {
            // Records an operation that restores the given geometries, such as the single old
            // geometry that UpdateEditedGeometry stores.
            return AppendUndoOperation(IOperation.CreateInstance(m_oMapWND.UserTool, eOperation, sDescription, oRecordset, pUndoGeometries));
        }
        private IOperation AppendUndoOperation(eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset, tPoint3D oOffset)
        {
            // A pure move: the offset becomes a translation matrix with an empty pivot.
            cMatrix44 oMatrix = new cMatrix44();
            oMatrix.Translate(oOffset);
            return AppendUndoOperation(eOperation, sDescription, oRecordset, oMatrix, tPoint3D.Empty);
        }
        private IOperation AppendUndoOperation(eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset)
        {
            // Records an operation with a newly constructed matrix and an empty pivot, for changes
            // that carry no transform.
            return AppendUndoOperation(eOperation, sDescription, oRecordset, new cMatrix44(), tPoint3D.Empty);
        }

        private void OnUndoOperationClick(object sender, System.EventArgs e)
        {
            // Undoes back to and including the clicked menu entry: operations are taken from the
            // end of the undo list, moved to the redo list and undone one by one, so picking the
            // third entry undoes three operations. If the clicked item is never reached, the whole
            // undo list is undone.
            if (sender == null || !(sender is MenuItem)) return;

            cDigitalizer._cBufferOperations operations = this.BufferOperations;
            // get the undo operation
            IOperation operation;
            IOperation oDummyOperation = null;
            while (operations.UndoBuffer.Count > 0)
            {
                operation = operations.UndoBuffer[operations.UndoBuffer.Count - 1];

                // Dummy operations are taken off without undoing anything; the last one met is put
                // back after the loop.
                if (operation is cDummyOperation)
                {
                    oDummyOperation = operation;
                    operations.UndoBuffer.Remove(operation);
                }
                else
                {
                    // add the new "redo" operation
                    operations.RedoBuffer.Add(operation);
                    operations.UndoBuffer.Remove(operation);

                    // The operation is moved to the redo list before its undo runs, so it stays
                    // there even when ExecuteUndo throws; an exception ends only this step and the
                    // loop goes on.
                    try
                    {
                        operation.ExecuteUndo(m_oMapWND);
                        m_oApplication.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Digitalizer.PromptUndoned"), operation.Description);
                    }
                    catch (System.Exception ex) { string s = ex.Message; }

                    // Reference comparison with the clicked MenuItem stops the walk at the chosen
                    // entry.
                    if (operation.MenuItem == sender) break;
                }
            }

            if (oDummyOperation != null)
            {
                // Puts the dummy placeholder back on top of the undo list.
                operations.UndoBuffer.Add(oDummyOperation);
            }

            this.UpdateUndoSaveInterface();
        }

        public void OnRedoOperationClick(object sender, System.EventArgs e)
        {
            // Mirror of OnUndoOperationClick: takes operations from the end of the redo list,
            // where the latest undone one sits, back onto the undo list and replays them until the
            // clicked entry is reached. Unlike undo, dummy operations get no special handling
            // here.
            if (sender == null || !(sender is MenuItem)) return;

            cDigitalizer._cBufferOperations operations = this.BufferOperations;

            // get the undo operation
            IOperation operation;
            while (operations.RedoBuffer.Count > 0)
            {
                operation = operations.RedoBuffer[operations.RedoBuffer.Count - 1];

                // add the new "undo" operation
                operations.UndoBuffer.Add(operation);
                operations.RedoBuffer.Remove(operation);

                // The move happens before ExecuteRedo, so a failing redo still leaves the
                // operation on the undo list.
                try
                {
                    operation.ExecuteRedo(m_oMapWND);
                    m_oApplication.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Digitalizer.PromptRedoned"), operation.Description);
                }
                catch (System.Exception ex) { string s = ex.Message; }

                if (operation.MenuItem == sender) break;
            }

            UpdateUndoSaveInterface();
        }

        private bool UpdateEditedGeometry(IMemRecordset oOwnerRecordset, cElement oElement, cParts oNewGeometry)
        {
            // Does nothing and returns false when the new geometry is null or has no points, or no
            // owning recordset is given.
            if (oNewGeometry != null && oNewGeometry.NumPoints > 0 && oOwnerRecordset != null)
            {
                cGisFile oFile = oOwnerRecordset.OwnerFile;
                c3dWorkspace oWorkspace = m_oMapWND.Workspace;

                // The old geometry is kept so the undo entry can restore it.
                cParts oOldGeometry=oElement.Geometry;
                oElement.Geometry = oNewGeometry;
                // The undo entry must cover only this element, so a recordset that holds other
                // records, or whose first record is another element, is replaced by a one-element
                // recordset in the same file.
                if(oOwnerRecordset.GetRecordCount()>1 || oOwnerRecordset[0]!=oElement)
                    oOwnerRecordset=ToMemRecordset(oElement ,oOwnerRecordset.OwnerFile);
                // Elements without a file are changed only in memory; when the file update returns
                // null the method returns false before the map is notified or an undo entry is
                // added.
                if (oFile != null && oFile.UpdateElement(oElement.id, oElement, false) == null) return false;

                m_oMapWND.DoModifyElements(oElement,oFile,eGeometryStates.Edited);

                // Recorded after the file update, so history only holds changes that were stored.
                AppendUndoOperation(eGeometryStates.Edited, ResourceHelper.GetString("Digitalizer.PromptUndoMessageGPC"), oOwnerRecordset, new cParts[1] { oOldGeometry });

                // invalidate temporaly data
                m_pSelWndPoints = null;

                return true;
            }

            return false;
        }

        static private tPoint3D[] CalculateDiferentPoints(cParts oGeometry1, cParts oGeometry2)
        {
            // Returns, in order, the points of the first geometry that have no point within
            // tolerance in the second; a null point array counts as empty. Example: first
            // (0,0),(1,0),(2,0) and second (0,0),(2,0) give [(1,0)]. Repeated unmatched points are
            // returned once per occurrence, found by a nested scan over both lists.
            ArrayList oResults = new ArrayList();
            int i;
            int NumPointsA = oGeometry1.pPoints != null ? oGeometry1.NumPoints : 0;
            int NumPointsB = oGeometry2.pPoints != null ? oGeometry2.NumPoints : 0;
            int j;
            bool bIsRevisited;
            tPoint3D pt;

            for (i = 0; i < NumPointsA; i++)
            {
                pt = oGeometry1.pPoints[i];
                bIsRevisited = false;
                for (j = 0; j < NumPointsB; j++)
                {
                    if (tPoint3D.CmpDp3dTol(pt, oGeometry2.pPoints[j]))
                    {
                        bIsRevisited = true;
                        break;
                    }
                }

                if (bIsRevisited == false)
                    oResults.Add(pt);
            }

            return (tPoint3D[])oResults.ToArray(typeof(tPoint3D));
        }

        private bool MustuseSharedVertex()
        {
            // Propagation is on only when a map window exists and one of the two shared-vertex
            // buttons is both enabled and pushed.
            return m_oMapWND != null &&
                    ((tbVrtxSHF.Enabled && tbVrtxSHF.Pushed) || (tbVrtxSHA.Enabled && tbVrtxSHA.Pushed));
        }

        private bool CheckSharedVertex(cElement oIgnoreElement, tPoint3D[] pts, out IMemRecordset[] pShareRecordsets)
        {
            // Finds, in each open writable feature file, the elements other than oIgnoreElement
            // that overlap any given point, returned as one recordset per file. Returns false with
            // a null output when nothing is found or propagation is off.
            pShareRecordsets = null;
            
            ArrayList oResult = new ArrayList();
            cElements oElements; cElements oMyElements;
            if (MustuseSharedVertex())
            {                
                // With the current-feature button released the active snapper entities filter the
                // hits; otherwise only the selected feature does, or the selected object when no
                // feature is selected. An object that is neither a map feature nor a feature file
                // lets no element through FilterSnapperEntities.
                object[] pTestSnappers = !tbVrtxSHF.Pushed ? m_oMapWND.SnapProvider.GetCurrentSnapperEntities() :
                                                    m_oSelFeature == null ? new object[] { m_oSelObject } : new object[] { m_oSelFeature };

                foreach (c3dFeatureFile oFeatureFile in m_oMapWND.Workspace.Objects.GetObjects(typeof(c3dFeatureFile),null,true))
                {
                    if(oFeatureFile.IsOpen()==true && oFeatureFile.ReadOnly==false)
                    {
                        oMyElements=new cElements();
                        cGisFile oFile = oFeatureFile.GetGisFile();

                        foreach (tPoint3D pt in pts)
                        {
                            // Deleted elements and the element being edited are removed from each
                            // search hit, and an element found by several points is kept once.
                            oElements = oFile.Search(pt, eSearchingModes.Overlaps, string.Empty);
                            if (oElements != null)
                            {
                                oElements.ClearDeletedElements();
                                oElements.Remove(oIgnoreElement);

                                if (oElements.Count > 0)
                                {
                                    foreach (cElement oItem in oElements)
                                    {
                                        if (oMyElements.IndexOf(oItem) == -1)
                                        {
                                            oMyElements.Add(oItem);
                                        }
                                    }
                                }
                            }
                        }// end for each point
                        
                        if(oMyElements.Count>0)
                        {
                            // The edited element is removed again and a file left with no hits is
                            // skipped, so no empty recordsets are returned.
                            oMyElements.Remove(oIgnoreElement);
                            if(oMyElements.Count == 0) continue;
                            oMyElements = FilterSnapperEntities(oMyElements, pTestSnappers);

                            if(oMyElements.Count > 0) // turn again, for not empty recordsets.
                                oResult.Add(ToMemRecordset(oMyElements, oFile));
                        }
                    }// end for each valid feature file
                }                
            }

            // ToArray always yields an array, so this returns true with the recordsets filled in.
            if (oResult.Count > 0)
                return (pShareRecordsets = (IMemRecordset[])oResult.ToArray(typeof(IMemRecordset))) == null ? false : true;
            return false;
        }
        private bool CheckSharedVertex(cElement oIgnoreElement, tPoint3D pt, out IMemRecordset[] pShareRecordsets)
        {
            // Single-point form of the search above.
            return this.CheckSharedVertex(oIgnoreElement, new tPoint3D[] { pt }, out pShareRecordsets);
        }

        private void UpdateSharedVertex(IMemRecordset oOwnerRecordset, cElement oElement,
                                                            eGeometryStates eOperation, bool bSkipIfNonTouches,
                                                            tPoint3D[] ptSources, tPoint3D[] ptOutputs)
        {
            int i, c, j, k;            
            bool bRebuildPoints;
            cParts oActualGeometry;
            cPart oTargetPart;
            tPoint3D pt1, pt2, pt3;
            bool bIsAlwaysEmpty;
            double dDistance, dMinDistance;
            cParts pNewGeometry;

            // When asked, keeps only the source points that overlap this element, together with
            // the output at the same index, so the pairs stay aligned; ptOutputs must then be at
            // least as long as ptSources.
            if (bSkipIfNonTouches)
            {
                ArrayList oNewSources = new ArrayList();
                ArrayList oNewOutputs = new ArrayList();
                for (i = 0, c = ptSources.GetLength(0); i < c; i++)
                {
                    cElement oTouchElement = ptSources[i].ToElement();
                    if (oElement.CheckSpatial(eSearchingModes.Overlaps, oTouchElement))
                    {
                        oNewSources.Add(ptSources[i]);
                        oNewOutputs.Add(ptOutputs[i]);
                    }
                }

                ptSources = (tPoint3D[])oNewSources.ToArray(typeof(tPoint3D));
                ptOutputs = (tPoint3D[])oNewOutputs.ToArray(typeof(tPoint3D));
            }            

            switch (eOperation)
            {
                // Adds a vertex for each source point: the point is projected onto the nearest
                // segment and, unless PointInSegment2D returns -1 for the projection, inserted
                // after that segment's first vertex at part start plus j + 1. Later points search
                // the clone that already holds earlier inserts, and the element gets one edit and
                // one undo entry at most.
                case eGeometryStates.Added: // backup insert point
                    oActualGeometry = oElement.Geometry.Clone();
                    bRebuildPoints = false;
                    for (i = 0, c = ptSources.GetLength(0); i < c; i++)
                    {
                        if (oActualGeometry.GetClosestStretch(ptSources[i], eSearchingClosestModes.MinimunDistance, out oTargetPart, out pt1, out j, out pt2, out k))
                        {
                            cLine.Project(pt1, pt2, ptSources[i], out pt3);
                            if (cLine.PointInSegment2D(pt1, pt2, pt3) != -1)
                            {
                                oActualGeometry.Insert(oTargetPart.StartIndex + (j + 1), pt3);
                                bRebuildPoints = true;
                            }
                        }
                    }

                    if (bRebuildPoints)
                    {
                        UpdateEditedGeometry(oOwnerRecordset, oElement, oActualGeometry);
                    }
                    break;
                // Removes, for each source point, the vertex nearest to it by straight distance,
                // with no distance limit; only a geometry without points leaves the index at -1
                // and removes nothing. Each removal changes the clone that the next point
                // searches.
                case eGeometryStates.Deleted: // backup remove point
                    oActualGeometry = oElement.Geometry.Clone();
                    bRebuildPoints = false;
                    int iPointIndexGPC = -1;
                    for (i = 0, c = ptSources.GetLength(0); i < c; i++)
                    {
                        iPointIndexGPC = -1;
                        dMinDistance = double.MaxValue;
                        for (j = 0, k = oActualGeometry.NumPoints; j < k; j++)
                        {
                            dDistance = tPoint3D.Length(ptSources[i], oActualGeometry.pPoints[j]);
                            if (dDistance < dMinDistance)
                            {
                                iPointIndexGPC = j;
                                dMinDistance = dDistance;
                            }
                        }

                        if (iPointIndexGPC != -1)
                        {
                            oActualGeometry.RemoveAt(iPointIndexGPC,oElement.Type);
                            bRebuildPoints = true;
                        }
                    }

                    if (bRebuildPoints)
                    {
                        UpdateEditedGeometry(oOwnerRecordset, oElement, oActualGeometry);
                    }
                    break;
                // Moves every vertex equal within tolerance to a source point onto the output at
                // the same index, so a point stored twice in the geometry moves in both places;
                // the flag is set once any vertex is replaced.
                case eGeometryStates.Edited: // move point
                    pNewGeometry = oElement.Geometry.Clone();
                    bIsAlwaysEmpty = false;
                    for (i = 0, c = ptSources.GetLength(0); i < c; i++)
                    {
                        for (j = 0, k = pNewGeometry.NumPoints; j < k; j++)
                        {
                            if (tPoint3D.CmpDp3dTol(ptSources[i], pNewGeometry.pPoints[j]))
                            {
                                pNewGeometry.pPoints[j] = ptOutputs[i];
                                bIsAlwaysEmpty = true;
                            }
                        }
                    }

                    if (bIsAlwaysEmpty == true)
                    {
                        UpdateEditedGeometry(oOwnerRecordset, oElement, pNewGeometry);
                    }
                    break;
                default: break;
            }
        }
        private void UpdateSharedVertex(IMemRecordset oRecordset,  eGeometryStates eOperation, bool bSkipIfNonTouches,
                                            tPoint3D[] ptSources, tPoint3D[] ptOutputs)
        {
            // Applies the change to every element of the recordset, each element getting its own
            // edit and undo entry.
            foreach (cElement oElement in oRecordset.GetElements())
            {
                this.UpdateSharedVertex(oRecordset, oElement, eOperation, bSkipIfNonTouches, ptSources, ptOutputs);
            }
        }
        private void UpdateSharedVertex(IMemRecordset oRecordset,  eGeometryStates eOperation, bool bSkipIfNonTouches,
                                            tPoint3D ptSource, tPoint3D ptOutput)
        {
            // Single-pair form: wraps the source and output points into one-element arrays for
            // each element.
            foreach (cElement oElement in oRecordset.GetElements())
            {
                this.UpdateSharedVertex(oRecordset,oElement, eOperation, bSkipIfNonTouches, new tPoint3D[] { ptSource }, new tPoint3D[] { ptOutput });
            }
        }

        private void UpdateSharedVertex(IMemRecordset[] pRecordsets, eGeometryStates eOperation, bool bSkipIfNonTouches,
                                            tPoint3D[] ptSources, tPoint3D[] ptOutputs)
        {
            // Applies the change across all recordsets, such as those returned by
            // CheckSharedVertex.
            foreach (IMemRecordset oRecordset in pRecordsets)
            {
                this.UpdateSharedVertex(oRecordset, eOperation, bSkipIfNonTouches, ptSources, ptOutputs);
            }
        }
        private void UpdateSharedVertex(IMemRecordset[] pRecordsets, eGeometryStates eOperation,bool bSkipIfNonTouches,
                                            tPoint3D ptSource, tPoint3D ptOutput)
        {
            // Single-pair form over several recordsets.
            foreach (IMemRecordset oRecordset in pRecordsets)
            {
                this.UpdateSharedVertex(oRecordset,eOperation,bSkipIfNonTouches,new tPoint3D[]{ptSource},new tPoint3D[]{ptOutput});
            }
        }
        private static cElements FilterSnapperEntities(cElements oElements, object[] oSnappers)
        {
            // Keeps the elements whose feature id matches a snapper: a map feature matches its own
            // id, a feature file matches the id of any feature it has loaded, and other objects
            // match nothing. A null or empty snapper list returns the input collection itself,
            // unfiltered.
            if (oSnappers == null || oSnappers.GetLength(0) <= 0) return oElements;

            cElements hr = new cElements(oElements.Count);
            bool bResult=false;
            foreach (cElement oElement in oElements)
            {
                bResult = false;
                foreach (object oObj in oSnappers)
                {
                    if (ClassHelper.IsDerivedOfType(oObj, typeof(cMapFeature)))
                    {
                        if ((oObj as cMapFeature).Id == oElement.idFeature)
                        {
                            bResult = true;
                            break;
                        }
                    }
                    else if (ClassHelper.IsDerivedOfType(oObj, typeof(c3dFeatureFile)))
                    {
                        foreach (cMapFeature oFeature in ((c3dFeatureFile)oObj).GetLoadedFeatures())
                        {
                            if (oFeature.Id == oElement.idFeature)
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }
                }

                if (bResult)
                {
                    hr.Add(oElement);
                }
            }

            return hr;
        }

        private bool UpdateGeoModel()
        {
            // Reinitializes the ECF handler control with the merged layer tree from
            // CurrentGeoModel; returns false without a map window, workspace or existing context.
            if (m_oMapWND != null && m_oMapWND.Workspace != null && oEcfHanderCtrl.EcfContext!=null)
            {
                oEcfHanderCtrl.Initialize(oEcfHanderCtrl.EcfContext, CurrentGeoModel);
                return true;
            }

            return false;
        }
        private cMapLayer CurrentGeoModel
        {
            get
            {
                // Merges the map layers of every feature file in the workspace: the layer the
                // workspace reports for the first file becomes the result, and a later file
                // reporting the same id replaces it.
                cMapLayer hr = null;
                bool bAllreadyGeneric = false;
                if (m_oMapWND != null && m_oMapWND.Workspace != null)
                {
                    ArrayList oObjects;
                    if ((oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(c3dFeatureFile), null, true)) != null)
                    {
                        object oResult = null;
                        cMapLayer oNewL;
                        foreach (c3dFeatureFile oItem in oObjects)
                        {
                            oResult = m_oMapWND.Workspace.NotifyState(eNotifyCodes.GetMapLayer, m_oMapWND.Workspace, oItem);
                            if (oResult != null)
                            {
                                cMapLayer oMapLayer = (cMapLayer)oResult;

                                if (hr == null || hr.Id == oMapLayer.Id)
                                {
                                    hr = oMapLayer;
                                }
                                else if (hr != null && hr.GetLayer(oMapLayer.Id) == null)
                                {
                                    // The first such layer creates a GLOBAL root holding copies of
                                    // the previous result and the new layer, each parented to the
                                    // root; later ones are copied under that root. Example: files
                                    // giving L1, L2, L3, when GetLayer finds none of them, yield
                                    // GLOBAL with children L1, L2, L3.
                                    if (bAllreadyGeneric == false)
                                    {
                                        cMapLayer oGlobal = new cMapLayer();
                                        oGlobal.Description = "GLOBAL";
                                        oGlobal.pChilds = new Hashtable();
                                        oNewL = new cMapLayer(hr);
                                        oNewL.Parent = oGlobal;
                                        oGlobal.pChilds.Add(oNewL.Id, oNewL);
                                        oNewL = new cMapLayer(oMapLayer);
                                        oNewL.Parent = oGlobal;
                                        oGlobal.pChilds.Add(oNewL.Id, oNewL);
                                        hr = oGlobal;
                                        bAllreadyGeneric = true;
                                    }
                                    else
                                    {
                                        oNewL = new cMapLayer(oMapLayer);
                                        oNewL.Parent = hr;
                                        hr.pChilds.Add(oNewL.Id, oNewL);
                                    }
                                }
                            }
                        }
                    }
                }

                // Null when there is no map window or workspace or no file reports a layer.
                return hr;
            }
        }
    }
}
