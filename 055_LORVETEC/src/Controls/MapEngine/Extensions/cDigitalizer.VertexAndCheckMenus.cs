/*
 * Menu and toolbar handlers for the map digitizer. They split selected lines at shared vertices
 * and crossings, swap or lift vertices, and copy, move, rotate or scale the selection. They also
 * set minimum-size thresholds and run, fix, show and clear integrity checks on a feature file.
 * Most handlers read the current selection from m_oSelRecordset and many replace it with their
 * result. Direct edits write to the owning cGisFile first, and only if that write succeeds do they
 * notify the map window and add an undo entry. Multi-element edits are wrapped between
 * EnableGroupOperations = true and false. The integrity check stores its result in
 * m_hIntegrityContext, which the fix, select, redraw and clear handlers then read.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LORVETEC.Catalog;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Forms;
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.Topology;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    public partial class cDigitalizer : IMapExtension, IEditorProvider
    {
        // Methods

        private void mnTopoLNS_Click(object sender, EventArgs e)
        {
            // Runs only when the selection holds at least one line-type record; with points,
            // polygons or an empty selection nothing happens.
            if (null != this.m_oSelRecordset && IGisRecordset.IsLineType(this.m_oSelRecordset.GetShapeType()) && this.m_oSelRecordset.GetRecordCount() > 0) {
                // Splits every selected line at its own vertices and at crossings with the other
                // lines. The combined mode flags come back as a node network whose edges are the
                // resulting pieces.
                cNodeNetwork.cNode[] nodes = cNodeNetwork.SplitElements(this.m_oSelRecordset.GetElements().GetElements(eGeometryTypes.Line), cNodeNetwork.eSplittingModes.AllVertex | cNodeNetwork.eSplittingModes.IntersectVertex | cNodeNetwork.eSplittingModes.IntersectEdges | cNodeNetwork.eSplittingModes.SkipAttributeSuperflous);
                if (null != nodes && nodes.GetLength(0) > 0) {
                    // Groups the edges by the element they came from, so the code can tell which
                    // source lines were actually cut into more than one piece.
                    Hashtable elements = new Hashtable();
                    foreach (cNodeNetwork.cEdge cEdge in cNodeNetwork.cEdge.ToEdges(nodes)) {
                        cNodeNetwork.cEdges items;
                        if (elements.ContainsKey(cEdge.OwnerElement)) {
                            items = ( elements[cEdge.OwnerElement] as cNodeNetwork.cEdges );
                            items.Add(cEdge);
                            continue;
                        }
                        items = new cNodeNetwork.cEdges();
                        items.Add(cEdge);
                        elements.Add(cEdge.OwnerElement, items);
                    }
                    // Nothing is edited unless at least one source element produced two or more
                    // edges; lines that came out whole are left untouched.
                    if (elements.Count > 0) {
                        bool topologyFound = false;
                        foreach (cNodeNetwork.cEdges items in elements.Values) {
                            if (items.Count > 1) {
                                topologyFound = true;
                                break;
                            }
                        }
                        if (topologyFound) {
                            (this as cDigitalizer).EnableGroupOperations = true;
                            cGisFile cGisFile = this.m_oSelRecordset.OwnerFile;
                            cElements newElements = new cElements();
                            cElements oldelements = new cElements();
                            ArrayList ptsList = new ArrayList();
                            IDictionaryEnumerator enumerator = elements.GetEnumerator();
                            while (enumerator.MoveNext()) {
                                cElement element = enumerator.Key as cElement;
                                cNodeNetwork.cEdges edgList = enumerator.Value as cNodeNetwork.cEdges;
                                // Example: two lines crossing once each yield 2 edges, so 4 clones
                                // are added, the 2 originals are deleted and 8 end points are
                                // collected.
                                if (edgList.Count > 1) {
                                    foreach (cNodeNetwork.cEdge cEdge in edgList) {
                                        // Each piece is a clone of its source element with only
                                        // the geometry replaced by the edge, so the piece keeps
                                        // the source element's data.
                                        cElement clone = element.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
                                        clone.Geometry = new cParts();
                                        clone.Geometry.Add(cEdge.Geometry, false);
                                        newElements.Add(clone);
                                        ptsList.Add(cEdge.StartNode.Position);
                                        ptsList.Add(cEdge.FinalNode.Position);
                                    }
                                    oldelements.Add(element);
                                }
                            }
                            // The new pieces are saved as added before the originals are saved as
                            // deleted. The assignment makes the pieces the current selection.
                            this.SaveOperation(this.m_oSelRecordset = ToMemRecordset(newElements, cGisFile), eGeometryStates.Added);
                            this.SaveOperation(ToMemRecordset(oldelements, cGisFile), eGeometryStates.Deleted);
                            (this as cDigitalizer).EnableGroupOperations = false;
                            this.m_oMapWND.DoSelectElements(this.m_oSelRecordset);
                            // The edge end points are kept in window-point storage, separate from
                            // the selection, presumably so the split positions can be marked when
                            // the map repaints.
                            this.m_pTopolnsWndPoints = (LORVETEC.Graphics.GeomEngine.tPoint3D[]) ptsList.ToArray(typeof(LORVETEC.Graphics.GeomEngine.tPoint3D));
                            this.m_oMapWND.Invalidate();
                            this.m_oMapWND.Focus();
                        }
                    }
                }
            }
        }

        private void mnTopvLNS_Click(object sender, EventArgs e)
        {
            // Works on the whole selected feature file rather than the element selection.
            // m_oSelObject is cast without a check, so it must be a c3dFeatureFile here.
            c3dFeatureFile feature_file = this.m_oSelObject as c3dFeatureFile;
            cGisFile cGisFile = feature_file.GetGisFile();
            cElements xcElements = cGisFile.ToElements();
            xcElements = xcElements.GetElements(eGeometryTypes.Line);
            if (xcElements.Count > 0) {
                Hashtable hash = new Hashtable();
                // Collects the ids of enabled loaded features. Hashtable.Add throws on a repeated
                // key, so feature ids must be unique.
                foreach (cMapFeature item in feature_file.GetLoadedFeatures()) {
                    if (item.GetEnabled()) {
                        hash.Add(item.Id, item);
                    }
                }
                cElements target = new cElements(xcElements.Count);
                foreach (cElement item in xcElements) {
                    // Keeps only line elements whose feature is enabled, so lines of disabled
                    // features are never split.
                    if (hash.Contains(item.idFeature)) {
                        target.Add(item);
                    }
                }
                xcElements = target;
                if (xcElements.Count > 0) {
                    // Replaces the selection with the filtered lines and hands off to the split
                    // handler, which reads m_oSelRecordset.
                    this.m_oSelRecordset = ToMemRecordset(xcElements, cGisFile);
                    this.mnTopoLNS_Click(sender, e);
                }
            }
        }

        private void mnVrtxMOV_Click(object sender, EventArgs e)
        {
            // Only switches the map window's active tool. The vertex move, add and delete work
            // itself happens in that tool's mouse handling.
            this.m_oMapWND.UserTool = (eUserToolTypes) m_iToolID_MyVrtxMOV;
        }

        private void mnVrtxADD_Click(object sender, EventArgs e)
        {
            this.m_oMapWND.UserTool = (eUserToolTypes) m_iToolID_MyVrtxADD;
        }

        private void mnVrtxDEL_Click(object sender, EventArgs e)
        {
            this.m_oMapWND.UserTool = (eUserToolTypes) m_iToolID_MyVrtxDEL;
        }

        private void mnVrtxSWP_Click(object sender, EventArgs e)
        {
            this.tbVrtxMOD.ImageIndex = 47;
            cGisFile cGisFile = (null != this.m_oSelRecordset) ? this.m_oSelRecordset.OwnerFile : null;
            if (null != cGisFile) {
                // Only the first selected element is processed because the loop breaks after one
                // pass. The selection is narrowed to that element.
                foreach (cElement current in this.m_oSelRecordset.GetElements()) {
                    // The geometry is cloned before swapping, so UpdateEditedGeometry receives the
                    // original element together with the new point order.
                    cParts geometry = current.Geometry.Clone(eAssignDataModes.Clone);
                    geometry.SwapPoints();
                    this.m_oSelRecordset = ToMemRecordset(current, cGisFile);
                    this.UpdateEditedGeometry(this.m_oSelRecordset, current, geometry);
                    break;
                }
            }
            this.m_oMapWND.Invalidate();
            this.m_oMapWND.Focus();
        }

        private void mnMakeE3D_Click(object sender, EventArgs e)
        {
            this.tbMakeEXX.ImageIndex = 34;
            cGisFile cGisFile = (null != this.m_oSelRecordset) ? this.m_oSelRecordset.OwnerFile : null;
            if (null != cGisFile) {
                int iStep = 0;
                IMemRecordset items = this.m_oSelRecordset;
                c3dTerrain mdt = null;
                // Uses the first workspace terrain object that reports itself as 3D. With none,
                // the handler returns without editing and without repainting.
                foreach (c3dTerrain item in this.m_oMapWND.Workspace.Objects.GetObjects(typeof(c3dTerrain), null, true)) {
                    if ((item as c3dObject).Is3D()) {
                        mdt = item as c3dTerrain;
                        break;
                    }
                }
                if (null == mdt) {
                    return;
                }
                // Grouping is turned on only when more than one record is selected; a
                // single-element edit is recorded on its own.
                if (this.m_oSelRecordset.GetRecordCount() > 1) {
                    (this as cDigitalizer).EnableGroupOperations = true;
                }
                foreach (cElement item in items.GetElements()) {
                    cParts geometry = item.Geometry.Clone(eAssignDataModes.Clone);
                    // Flattens the clone first, so any point the terrain lookup cannot find keeps
                    // the flattened value rather than its old height.
                    geometry.MakeTo2D();
                    int pointsCount = geometry.NumPoints;
                    for (int iPoint = 0; iPoint < pointsCount; iPoint++) {
                        tPoint3D pt = geometry.pPoints[iPoint];
                        // The height is written back into the geometry's own point array, so the
                        // result never depends on the local copy pt being shared with that array.
                        if (mdt.SearchMdtZ(pt, out pt.z)) {
                            geometry.pPoints[iPoint].z = pt.z;
                        }
                    }
                    // Only the first element (iStep == 0) becomes the new selection; later
                    // elements are edited through their own one-element recordsets.
                    IMemRecordset op = (iStep++ == 0) ? (this.m_oSelRecordset = ToMemRecordset(item, cGisFile)) : ToMemRecordset(item, cGisFile);
                    this.UpdateEditedGeometry(op, item, geometry);
                }
                (this as cDigitalizer).EnableGroupOperations = false;
            }
            this.m_oMapWND.Invalidate();
            this.m_oMapWND.Focus();
        }

        private void mnMakeE2D_Click(object sender, EventArgs e)
        {
            this.tbMakeEXX.ImageIndex = 33;
            cGisFile cGisFile = (null != this.m_oSelRecordset) ? this.m_oSelRecordset.OwnerFile : null;
            if (null != cGisFile) {
                int iStep = 0;
                IMemRecordset items = this.m_oSelRecordset;
                if (this.m_oSelRecordset.GetRecordCount() > 1) {
                    (this as cDigitalizer).EnableGroupOperations = true;
                }
                foreach (cElement item in items.GetElements()) {
                    cParts geometry = item.Geometry.Clone(eAssignDataModes.Clone);
                    // Same flow as the 3D conversion but without a terrain lookup, so every point
                    // of each clone just loses its height.
                    geometry.MakeTo2D();
                    IMemRecordset op = (iStep++ == 0) ? (this.m_oSelRecordset = ToMemRecordset(item, cGisFile)) : ToMemRecordset(item, cGisFile);
                    this.UpdateEditedGeometry(op, item, geometry);
                }
                (this as cDigitalizer).EnableGroupOperations = false;
            }
            this.m_oMapWND.Invalidate();
            this.m_oMapWND.Focus();
        }

        private void mnOptsUPL_Click(object sender, EventArgs e)
        {
            string value = InputTextDlg.InputText(ResourceHelper.GetString("Digitalizer.PromptMinLinePerimeterV"), ResourceHelper.GetString("Application.Title"), this.m_dMinLinePerimeter.ToString(ClassHelper.EngCultureInfo));
            double result = 0.0;
            // A cancelled (null) or empty answer leaves result at 0.0. That passes the check
            // below, so the minimum becomes 0.
            if (null != value && value.Length > 0) {
                result = ClassHelper.ToDouble(value);
            }
            // Negative values are ignored and keep the previous minimum. For example, "-5" changes
            // nothing, while "12.5" sets 12.5.
            if (result >= 0.0) {
                this.m_dMinLinePerimeter = result;
            }
        }

        private void mnOptsUPS_Click(object sender, EventArgs e)
        {
            // Same prompt and rules as the line perimeter option, applied to the minimum polygon
            // area.
            string value = InputTextDlg.InputText(ResourceHelper.GetString("Digitalizer.PromptMinPolygonAreaV"), ResourceHelper.GetString("Application.Title"), this.m_dMinPolygonArea.ToString(ClassHelper.EngCultureInfo));
            double result = 0.0;
            if (null != value && value.Length > 0) {
                result = ClassHelper.ToDouble(value);
            }
            if (result >= 0.0) {
                this.m_dMinPolygonArea = result;
            }
        }

        private void mnEditCP3_Click(object sender, EventArgs e)
        {
            // The column count, row count and offsets are passed by ref, so the dialog starts with
            // the last values used and stores any new ones.
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == MxNmatrixDlg.InputMxNmatrix(string.Empty, ref this.m_iMnNumCols, ref this.m_dMnOffsetX, ref this.m_iMnNumRows, ref this.m_dMnOffsetY)) {
                cGisFile cGisFile = this.m_oSelRecordset.OwnerFile;
                c3dWorkspace cActEvtHandler = this.m_oMapWND.Workspace;
                cElements xcElements = new cElements();
                for (int i = 0; i < this.m_iMnNumCols; i++) {
                    for (int j = 0; j < this.m_iMnNumRows; j++) {
                        // Cell (0,0) is the original position and is skipped. Example: 3 columns
                        // by 2 rows gives 5 copies, and cell (2,1) is moved by 2*OffsetX and
                        // 1*OffsetY.
                        if (0 != i || 0 != j) {
                            // Every cell clones the whole selection, so each copy gets its own
                            // elements before translation.
                            IMemRecordset gisrecordset = this.m_oSelRecordset.Clone(eAssignDataModes.Clone);
                            foreach (cElement item in gisrecordset.GetElements()) {
                                item.Translate((double) i * this.m_dMnOffsetX, (double) j * this.m_dMnOffsetY);
                                xcElements.Add(item);
                            }
                        }
                    }
                }
                // The selection becomes the copies only; the original elements are no longer
                // selected.
                this.m_oSelRecordset = ToMemRecordset(xcElements, cGisFile);
                this.m_pSelWndPoints = null;
                // The map update, reselection and undo entry happen only if the file accepts the
                // appended copies. The undo entry stores one column and row step as its offset.
                if (cGisFile.AppendElements(this.m_oSelRecordset, false)) {
                    this.m_oMapWND.DoModifyElements(this.m_oSelRecordset, eGeometryStates.Added);
                    this.m_oMapWND.DoSelectElements(this.m_oSelRecordset);
                    this.AppendUndoOperation(eGeometryStates.Added, ResourceHelper.GetString("Digitalizer.PromptUndoMessageCPY"), this.m_oSelRecordset, new tPoint3D(this.m_dMnOffsetX, this.m_dMnOffsetY, 0.0));
                }
            }
        }

        private void mnEditCP2_Click(object sender, EventArgs e)
        {
            // Asks for an offset, with a Z field allowed only when the file's recordset is 3D.
            // m_oLastOffst keeps the value for the next call.
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == PointDlg.InputDistance(this.m_oSelRecordset.OwnerFile.Recordset.Is3D(), ref this.m_oLastOffst)) {
                cGisFile cGisFile = this.m_oSelRecordset.OwnerFile;
                c3dWorkspace cActEvtHandler = this.m_oMapWND.Workspace;
                // Clones the selection so the translated copy is appended as new elements while
                // the originals stay unchanged.
                this.m_oSelRecordset = this.m_oSelRecordset.Clone(eAssignDataModes.Clone);
                this.m_pSelWndPoints = null;
                int count = this.m_oSelRecordset.GetRecordCount();
                for (int i = 0; i < count; i++) {
                    this.m_oSelRecordset[i].Translate(this.m_oLastOffst);
                }
                if (cGisFile.AppendElements(this.m_oSelRecordset, false)) {
                    this.m_oMapWND.DoModifyElements(this.m_oSelRecordset, eGeometryStates.Added);
                    this.m_oMapWND.DoSelectElements(this.m_oSelRecordset);
                    this.AppendUndoOperation(eGeometryStates.Added, ResourceHelper.GetString("Digitalizer.PromptUndoMessageCPY"), this.m_oSelRecordset, this.m_oLastOffst);
                }
            }
        }

        private void mnEqudCP2_Click(object sender, EventArgs e)
        {
            // Asks for a 2D-only offset and then switches to a map tool. The offset stays in
            // m_oLastOffst for that tool to use.
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == PointDlg.InputDistance(false, ref this.m_oLastOffst)) {
                this.m_oMapWND.UserTool = (eUserToolTypes) m_iToolID_MyEditCQ2;
            }
        }

        private void mnEditMO2_Click(object sender, EventArgs e)
        {
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == PointDlg.InputDistance(this.m_oSelRecordset.OwnerFile.Recordset.Is3D(), ref this.m_oLastOffst)) {
                cGisFile cGisFile = this.m_oSelRecordset.OwnerFile;
                c3dWorkspace cActEvtHandler = this.m_oMapWND.Workspace;
                // Unlike the copy, this translates the selected elements themselves and then
                // writes them back with UpdateElements.
                int count = this.m_oSelRecordset.GetRecordCount();
                for (int i = 0; i < count; i++) {
                    this.m_oSelRecordset[i].Translate(this.m_oLastOffst);
                }
                if (cGisFile.UpdateElements(this.m_oSelRecordset, false)) {
                    this.m_oMapWND.DoModifyElements(this.m_oSelRecordset, eGeometryStates.Edited);
                    // The undo entry stores the offset that was applied, together with the moved
                    // recordset.
                    this.AppendUndoOperation(eGeometryStates.Edited, ResourceHelper.GetString("Digitalizer.PromptUndoMessageMOV"), this.m_oSelRecordset, this.m_oLastOffst);
                }
            }
        }

        private void mnEqudMO2_Click(object sender, EventArgs e)
        {
            // Same as the offset copy tool, but it activates the move tool instead.
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == PointDlg.InputDistance(false, ref this.m_oLastOffst)) {
                this.m_oMapWND.UserTool = (eUserToolTypes) m_iToolID_MyEditMQ2;
            }
        }

        private void mnEditRO2_Click(object sender, EventArgs e)
        {
            // The pivot and angle are remembered between calls through the ref fields.
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == PointDlg.InputRotation(this.m_oSelRecordset.OwnerFile.Recordset.Is3D(), ref this.m_oLastPivot, ref this.m_dLastAngle)) {
                cGisFile gpcfile = this.m_oSelRecordset.OwnerFile;
                c3dWorkspace wksted = this.m_oMapWND.Workspace;
                cMatrix44 matrix = new cMatrix44();
                // Rotation is always about the Z axis, applied around the chosen pivot, so heights
                // are not changed by the rotation itself.
                matrix.Rotate(this.m_dLastAngle, tPoint3D.AxisZ);
                int count = this.m_oSelRecordset.GetRecordCount();
                for (int i = 0; i < count; i++) {
                    matrix.Transform(this.m_oSelRecordset[i], this.m_oLastPivot);
                }
                if (gpcfile.UpdateElements(this.m_oSelRecordset, false)) {
                    this.m_oMapWND.DoModifyElements(this.m_oSelRecordset, eGeometryStates.Edited);
                    // The undo entry stores the matrix and the pivot, not the angle.
                    this.AppendUndoOperation(eGeometryStates.Edited, ResourceHelper.GetString("Digitalizer.PromptUndoMessageROT"), this.m_oSelRecordset, matrix, this.m_oLastPivot);
                }
            }
        }

        private void mnEditSC2_Click(object sender, EventArgs e)
        {
            if (null != this.m_oSelRecordset && null != this.m_oSelRecordset.OwnerFile && DialogResult.OK == PointDlg.InputScale(this.m_oSelRecordset.OwnerFile.Recordset.Is3D(), ref this.m_oLastPivot, ref this.m_dLastScale)) {
                cGisFile gpcfile = this.m_oSelRecordset.OwnerFile;
                c3dWorkspace wksted = this.m_oMapWND.Workspace;
                cMatrix44 matrix = new cMatrix44();
                // One factor is used on all three axes, so scaling is uniform. For example, 2
                // doubles every distance from the pivot, Z included.
                matrix.Scale(this.m_dLastScale, this.m_dLastScale, this.m_dLastScale);
                int count = this.m_oSelRecordset.GetRecordCount();
                for (int i = 0; i < count; i++) {
                    matrix.Transform(this.m_oSelRecordset[i], this.m_oLastPivot);
                }
                if (gpcfile.UpdateElements(this.m_oSelRecordset, false)) {
                    this.m_oMapWND.DoModifyElements(this.m_oSelRecordset, eGeometryStates.Edited);
                    this.AppendUndoOperation(eGeometryStates.Edited, ResourceHelper.GetString("Digitalizer.PromptUndoMessageSCA"), this.m_oSelRecordset, matrix, this.m_oLastPivot);
                }
            }
        }

        private void mnChckDEL_Click(object sender, EventArgs e)
        {
            // Runs only for an open feature file selected as the current object.
            if (null != this.m_oSelObject && this.m_oSelObject is c3dFeatureFile && this.m_oSelObject.IsOpen()) {
                try {
                    base.PrepareProgressInterface(this.m_oApplication, this.m_oMapWND, ResourceHelper.GetString("Digitalizer.PromptIntegrityINIT"));
                    // The check type is chosen by which control raised the call. The
                    // duplicate-point and non-minimal handlers forward their own menu items as
                    // sender, and any other sender keeps the duplicated-geometry check.
                    cIntegrityContext.eIntegrityTypes eckmode = cIntegrityContext.eIntegrityTypes.GeometryDuplicated;
                    if (sender == this.mnChckDPT) {
                        eckmode = cIntegrityContext.eIntegrityTypes.PointDuplicated;
                    } else if (sender == this.mnChckMPT) {
                        eckmode = cIntegrityContext.eIntegrityTypes.GeometryNonMinimal;
                    }
                    if (this.mnChckGTY.Checked) {
                        eckmode |= cIntegrityContext.eIntegrityTypes.GroupingByFeature;
                    }
                    // -9999 is passed when the check is not limited to one feature. A real feature
                    // id is used only if the by-feature option is on and a feature is selected.
                    int iGeometryFid = -9999;
                    if (this.mnChckGFT.Checked && null != this.m_oSelFeature) {
                        iGeometryFid = this.m_oSelFeature.Id;
                    }
                    // The toolbar button adds the check-all flag on top of the chosen type.
                    if (sender == this.tbChckDIG) {
                        eckmode |= cIntegrityContext.eIntegrityTypes.CheckAllIntegrity;
                    }
                    c3dFeatureFile feature_file = (c3dFeatureFile) this.m_oSelObject;
                    cGisFile cGisFile = feature_file.GetGisFile();
                    int numErrs;
                    // The context is kept in m_hIntegrityContext, so the later fix, select, redraw
                    // and clear handlers work on this result.
                    if ((this.m_hIntegrityContext = cIntegrityContext.CheckIntegrity(cGisFile, cGisFile.ToElements(), eckmode, iGeometryFid, new cGpcProgressDlg.PercentDoneEventHandler(this.OnPercentDone))).ErrorsCount > 0) {
                        // Picks the plural or singular message by count. For example, 3 errors use
                        // the _N text and 1 uses the _1 text.
                        string message = (numErrs = this.m_hIntegrityContext.ErrorsCount) > 1 ? string.Format(ResourceHelper.GetString("Digitalizer.PromptWarningCHKVAL_N"), numErrs) : string.Format(ResourceHelper.GetString("Digitalizer.PromptWarningCHKVAL_1"), numErrs);
                        MessageBox.Show(message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    } else {
                        string message = ResourceHelper.GetString("Digitalizer.PromptInfomsgCHKVAL");
                        MessageBox.Show(message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    this.UpdateInterface();
                    this.m_oMapWND.Invalidate();
                    this.m_oMapWND.Focus();
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                } finally {
                    // The progress interface is released in finally, so it is closed after
                    // success, an error or a shown exception.
                    base.ReleaseProgressInterface(this.m_oApplication, this.m_oMapWND, ResourceHelper.GetString("Digitalizer.PromptIntegrityENDS"));
                }
            }
        }

        private void mnChckDPT_Click(object sender, EventArgs e)
        {
            // The sender is replaced with the menu item because mnChckDEL_Click decides the check
            // type by comparing sender.
            this.mnChckDEL_Click(this.mnChckDPT, EventArgs.Empty);
        }

        private void mnChckMPT_Click(object sender, EventArgs e)
        {
            this.mnChckDEL_Click(this.mnChckMPT, EventArgs.Empty);
        }

        private void mnChckGNN_Click(object sender, EventArgs e)
        {
            // Toggles this item and sets the other two to the opposite. Checking GNN clears GTY
            // and GFT, while unchecking GNN turns both of them on.
            this.mnChckGTY.Checked = this.mnChckGFT.Checked = ! (this.mnChckGNN.Checked = ! this.mnChckGNN.Checked);
        }

        private void mnChckGTY_Click(object sender, EventArgs e)
        {
            // Same toggle rule as above, with GTY as the clicked item.
            this.mnChckGNN.Checked = this.mnChckGFT.Checked = ! (this.mnChckGTY.Checked = ! this.mnChckGTY.Checked);
        }

        private void mnChckGFT_Click(object sender, EventArgs e)
        {
            // Same toggle rule, with GFT as the clicked item.
            this.mnChckGNN.Checked = this.mnChckGTY.Checked = ! (this.mnChckGFT.Checked = ! this.mnChckGFT.Checked);
        }

        private void mnChckSVE_Click(object sender, EventArgs e)
        {
            // Fixing needs a writable, open feature file and at least one recorded error from the
            // last check.
            if (null != this.m_oSelObject && this.m_oSelObject is c3dFeatureFile && this.m_oSelObject.IsOpen() && !this.m_oSelObject.ReadOnly && this.m_hIntegrityContext.ErrorsCount > 0) {
                // This object is passed as the editor, so the fixes go through its edit
                // operations.
                int numFixes = this.m_hIntegrityContext.FixIntegrity(this as IEditorProvider);
                string message = string.Format(ResourceHelper.GetString("Digitalizer.PromptInfomsgFIXVAL"), numFixes);
                MessageBox.Show(message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Errors are cleared after fixing, so selecting errors afterwards selects nothing
                // until a new check runs.
                this.m_hIntegrityContext.ErrorsBuffer.Clear();
                this.UpdateInterface();
                this.m_oMapWND.Invalidate();
                this.m_oMapWND.Focus();
            }
        }

        private void mnChckRDR_Click(object sender, EventArgs e)
        {
            // Toggles the check mark. Only when it turns off are the stored errors cleared.
            if (!( this.mnChckRDR.Checked = ! this.mnChckRDR.Checked )) {
                this.m_hIntegrityContext.ErrorsBuffer.Clear();
                this.UpdateInterface();
            }
            if (null != this.m_oMapWND) {
                this.m_oMapWND.Invalidate();
                this.m_oMapWND.Focus();
            }
        }

        private void mnChckCLR_Click(object sender, EventArgs e)
        {
            this.m_hIntegrityContext.ErrorsBuffer.Clear();
            this.UpdateInterface();
            if (null != this.m_oMapWND) {
                this.m_oMapWND.Invalidate();
                this.m_oMapWND.Focus();
            }
        }

        private void mnChckSEL_Click(object sender, EventArgs e)
        {
            // Selects the elements with recorded errors. With no errors, the selection is cleared
            // instead.
            if (null != this.m_oMapWND && this.m_hIntegrityContext.ErrorsCount > 0) {
                this.m_oMapWND.DoSelectElements(this.m_hIntegrityContext.GetRecordset());
            } else {
                this.m_oMapWND.DoSelectNull();
            }
        }

        private bool IsJoinToolID(int eUserTool)
        {
            // True for the listed fixed ids or this instance's own join-delete tool id.
            return 90157 == eUserTool || 90174 == eUserTool || m_iToolID_MyJoinDEL == eUserTool;
        }

        private bool IsHoleToolID(int eUserTool)
        {
            return 90158 == eUserTool || 90176 == eUserTool || m_iToolID_MyHoleDEL == eUserTool;
        }

        private bool IsLineToolID(int eUserTool)
        {
            // Groups the line tools: four fixed ids plus the instance's explode, chamfer and
            // fillet tool ids.
            return 90179 == eUserTool || 90181 == eUserTool || 90180 == eUserTool || 90182 == eUserTool || m_iToolID_MyExplLNS == eUserTool || m_iToolID_MyChmfLNS == eUserTool || m_iToolID_MyFlltLNS == eUserTool;
        }

        private bool IsVrtxToolID(int eUserTool)
        {
            return 90164 == eUserTool || 90166 == eUserTool || m_iToolID_MyVrtxDEL == eUserTool;
        }

        private bool CanbeFeatureEditable(c3dObject oObject)
        {
            // Only a feature file whose GIS file is not read-only counts as editable. Null or any
            // other object type gives false.
            if (null != oObject && oObject is c3dFeatureFile) {
                return ! (oObject as c3dFeatureFile).GetGisFile().IsReadOnly();
            }
            return false;
        }
    }
}
