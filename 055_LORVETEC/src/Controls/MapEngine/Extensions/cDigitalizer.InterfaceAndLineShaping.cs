/*
 * Refreshes the digitizer's toolbar and menu state from the current map selection, picks an active
 * map tool that fits that state, and supplies static geometry helpers that extend a line end onto
 * another element and chamfer or fillet a corner. UpdateInterface stores the selected object and
 * feature and disables every tool. It then re-enables the tools allowed by the layer's shape type,
 * writability and source type and by the selected recordset. Next it passes the current map tool
 * through FixOptimalUserTool, which reads those Enabled flags, so the buttons must be set before
 * the tool is fixed. Finally it syncs the attribute editor, the ECF visibility flags and the
 * undo/save state. The geometry helpers return null or an empty array when no result can be built.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.MapEngine.Extensions;


namespace LORVETEC.Controls.MapEngine.Extensions
{
    public partial class cDigitalizer : IMapExtension, IEditorProvider
    {
        /// <summary>
        /// Recomputes every button and menu Enabled flag for the given map object and feature, and
        /// stores both as the current selection for the parameterless overload.
        /// </summary>
        private void UpdateInterface(c3dObject oObject, cMapFeature oFeature)
        {
            m_oSelObject = oObject;
            m_oSelFeature = oFeature;

            // Stays NullShape unless a writable, open feature file is selected, and that NullShape
            // value later makes FixOptimalUserTool drop any digitizing or line-editing tool.
            eShapeFileType eShapeType = eShapeFileType.NullShape;

            // Everything starts disabled so each branch below only has to switch on what applies;
            // any tool no branch touches stays off.
            tbDigiPNT.Enabled  = tbDigiLNS.Enabled = tbDigiLNC.Enabled = tbDigiPOL.Enabled = tbDigiRCT.Enabled = tbDigiTXT.Enabled = tbDigiBLK.Enabled = tbEditPOL.Enabled = tbEditLNS.Enabled = mnExplLNS.Enabled = mnTopoLNS.Enabled = mnTopvLNS.Enabled = mnJoinLNS.Enabled = mnSnglLNS.Enabled = mnTramLNS.Enabled = mnChmfLNS.Enabled = mnFlltLNS.Enabled = mnTrckLNS.Enabled = tbVrtxMOD.Enabled = mnVrtxADD.Enabled = mnVrtxDEL.Enabled = mnVrtxMOV.Enabled = mnVrtxSWP.Enabled = tbVrtxSHF.Enabled = tbVrtxSHA.Enabled = tbMakeEXX.Enabled = mnMakeE2D.Enabled = mnMakeE3D.Enabled = false;
            tbChckDIG.Enabled =  mnChckDEL.Enabled = mnChckDPT.Enabled = mnChckMPT.Enabled = mnChckGNN.Enabled = mnChckGTY.Enabled = mnChckGFT.Enabled = mnChckSEL.Enabled = mnChckCLR.Enabled = mnChckRDR.Enabled = mnChckSVE.Enabled = false;
            // The block button is always hidden, yet its Enabled flag is still computed below and
            // drives the HideBlocks visibility flag.
            tbDigiBLK.Visible = false;

            if (m_oMapWND != null && oObject != null && ClassHelper.IsDerivedOfType(oObject, typeof(c3dFeatureFile)))
            {
                cGisFile oGisFile = (oObject as c3dFeatureFile).GetGisFile();

                if (oGisFile.IsOpen() && !oGisFile.IsReadOnly() && oGisFile.Recordset != null)
                {
                    cFieldsDef m_oFieldsDef = oGisFile.Recordset.GetTableDef();
                    eShapeType = oGisFile.Recordset.GetShapeType();
                    eSourceTypes oSourceType = oGisFile.SourceType;

                    // A selected feature's own type overrides the recordset's shape type, so a
                    // multipart layer with a selected line feature is handled by the line branch.
                    if (oFeature != null)
                    {
                        if (oFeature.Type == cMapFeature.eFeatureTypes.Point) eShapeType = eShapeFileType.Point;
                        else if (oFeature.Type == cMapFeature.eFeatureTypes.Line) eShapeType = eShapeFileType.Line;
                        else if (oFeature.Type == cMapFeature.eFeatureTypes.Polygon) eShapeType = eShapeFileType.Polygon;
                    }
                    
                    // Based on the selected recordset rather than the layer's own recordset, so
                    // the edit tools depend on what is selected, not on what the layer can hold.
                    bool bValidRS = m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0;
                    if (IGisRecordset.IsPolygonType(eShapeType))
                    {                        
                        tbDigiPOL.Enabled = tbDigiRCT.Enabled = true;                        
                        // Polygon editing needs a selection whose shape is polygonal and is never
                        // offered for Oracle sources.
                        tbEditPOL.Enabled = bValidRS && IGisRecordset.IsPolygonType(m_oSelRecordset.GetShapeType()) && oSourceType != eSourceTypes.Oracle;
                        // Joining polygons needs at least two selected records, for example a
                        // count of 2 enables it and a count of 1 does not.
                        mnJoinGRP.Enabled = tbEditPOL.Enabled && m_oSelRecordset.GetRecordCount() > 1;
                    }
                    else if (IGisRecordset.IsLineType( eShapeType))
                    {
                        tbDigiLNS.Enabled = tbDigiLNC.Enabled = tbEditLNS.Enabled = true;
                        mnTopvLNS.Enabled= true;
                        mnExplLNS.Enabled = mnTopoLNS.Enabled = mnTramLNS.Enabled= mnChmfLNS.Enabled = mnFlltLNS.Enabled = mnTrckLNS.Enabled = bValidRS && IGisRecordset.IsLineType( m_oSelRecordset.GetShapeType());
                        // The single-part command also needs the selection to contain complex
                        // elements, as reported by HasCmpxElements.
                        mnSnglLNS.Enabled = mnExplLNS.Enabled && HasCmpxElements( m_oSelRecordset);
                        mnJoinLNS.Enabled = mnExplLNS.Enabled && m_oSelRecordset.GetRecordCount() > 1;
                    }
                    else if (IGisRecordset.IsPointType( eShapeType))
                    {
                        tbDigiPNT.Enabled = true;
                        // Text and block digitizing depend on the table having a "text" or
                        // "symbol" field respectively.
                        tbDigiTXT.Enabled = m_oFieldsDef["text"] != null;
                        tbDigiBLK.Enabled = m_oFieldsDef["symbol"] != null;
                    }
                    else if (IGisRecordset.IsMulPartType( eShapeType))
                    {
                        // Multipart layers allow every geometry kind, except that point digitizing
                        // is turned off for PostGIS sources.
                        tbDigiPNT.Enabled = oSourceType != eSourceTypes.PostGIS;
                        tbDigiLNS.Enabled = tbDigiLNC.Enabled = tbDigiPOL.Enabled = tbDigiRCT.Enabled = true;
                        tbDigiTXT.Enabled = m_oFieldsDef["text"] != null;
                        tbDigiBLK.Enabled = m_oFieldsDef["symbol"] != null;
                        tbEditPOL.Enabled = bValidRS && IGisRecordset.IsPolygonType( m_oSelRecordset.GetShapeType()) && oSourceType != eSourceTypes.Oracle;
                        tbEditLNS.Enabled = true;
                        mnTopvLNS.Enabled = true;
                        mnExplLNS.Enabled = mnTopoLNS.Enabled = mnTramLNS.Enabled= mnChmfLNS.Enabled = mnFlltLNS.Enabled = mnTrckLNS.Enabled = bValidRS && IGisRecordset.IsLineType( m_oSelRecordset.GetShapeType());
                        mnSnglLNS.Enabled = mnExplLNS.Enabled && HasCmpxElements( m_oSelRecordset);
                        mnJoinLNS.Enabled = mnExplLNS.Enabled && m_oSelRecordset.GetRecordCount() > 1;
                        mnJoinGRP.Enabled = tbEditPOL.Enabled && m_oSelRecordset.GetRecordCount() > 1;
                    }

                    // The assignment inside the condition sets both extrusion controls to
                    // bValidRS; the 3D variant is checked only when the selection is valid and the
                    // layer is 3D, and the loop stops at the first terrain that is 3D.
                    if ((tbMakeEXX.Enabled = mnMakeE2D.Enabled = bValidRS) && oGisFile.Recordset.Is3D())
                    {
                        foreach (c3dTerrain oo3DTerrain in m_oMapWND.Workspace.Objects.GetObjects(typeof(c3dTerrain), null, true))
                            if (oo3DTerrain.Is3D()) { mnMakeE3D.Enabled = true; break; }
                    }
                    // Saving integrity results is offered only when the integrity context holds
                    // errors.
                    mnChckSVE.Enabled = m_hIntegrityContext.ErrorsCount > 0;
                }
                // These check tools are enabled for any feature file, even a read-only or closed
                // one, because this block sits outside the writability test.
                mnChckDEL.Enabled = mnChckDPT.Enabled = mnChckMPT.Enabled = true;
                mnChckGNN.Enabled = true;
                mnChckGTY.Enabled = true;
                mnChckGFT.Enabled = m_oSelFeature != null;
                mnChckSEL.Enabled = mnChckCLR.Enabled = m_hIntegrityContext.ErrorsCount > 0;
                mnChckRDR.Enabled = true;
                tbChckDIG.Enabled = true;
            }
            
            bool bRSEnabled;
            // Chained assignment: the edit and vertex tools all take the same value, which
            // requires at least one selected record and an owner file that is either absent or
            // writable.
            tbEditDEL.Enabled = tbEditCPY.Enabled = tbEditMOV.Enabled = tbEditROT.Enabled = tbEditSCA.Enabled = tbEditOFF.Enabled = tbEditSYM.Enabled = mnVrtxADD.Enabled = mnVrtxDEL.Enabled = mnVrtxMOV.Enabled = mnVrtxSWP.Enabled = bRSEnabled = m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0 && (m_oSelRecordset.OwnerFile == null || !m_oSelRecordset.OwnerFile.IsReadOnly());
            mnVrtxMOV.Enabled = bRSEnabled;
            tbOptsDIG.Enabled = true;

            // Without a writable selection, the transform tools fall back to whether the object
            // itself can be edited, and their 2D/3D variant menu items are switched off.
            if (!tbEditDEL.Enabled)
            {
                tbEditDEL.Enabled = tbEditCPY.Enabled = tbEditMOV.Enabled = tbEditROT.Enabled = tbEditSCA.Enabled = tbEditOFF.Enabled = tbEditSYM.Enabled = CanbeFeatureEditable(oObject);
                mnEditCP2.Enabled = mnEditCP3.Enabled = false;
                mnEditMO2.Enabled = false;
                mnEditMO2.Enabled = false;
                mnEditRO2.Enabled = false;
                mnEditSC2.Enabled = false;
                mnEqudCP2.Enabled = mnEqudMO2.Enabled = false;
            }
            else
            {
                mnEditCP2.Enabled = mnEditCP3.Enabled = true;
                mnEditMO2.Enabled = true;
                mnEditRO2.Enabled = true;
                mnEditSC2.Enabled = true;
                mnEqudCP2.Enabled = mnEqudMO2.Enabled = true;
            }

            // Both cut/extend captions are reassigned on every refresh.
            mnCutsLNS.Text = @"... extender/cortar elementos contra otro elemento a seleccionar";
            mnProjLNS.Text = @"... extender/cortar elementos contra otro elemento a digitalizar";

            // Indexing record 0 is safe here because mnVrtxADD is only enabled when the selection
            // has at least one record; aligned text keeps only vertex move.
            if (mnVrtxADD.Enabled && m_oSelRecordset[0].Type == eGeometryTypes.TextAligned)
            {
                mnVrtxADD.Enabled = mnVrtxDEL.Enabled = mnVrtxSWP.Enabled = false;
            }
            // Runs after all buttons are set, because FixOptimalUserTool reads their Enabled flags
            // to decide whether the current tool is still usable.
            if (m_oMapWND != null) m_oMapWND.UserTool = FixOptimalUserTool(m_oMapWND.UserTool, eShapeType);

            // Shape-following options apply only while a vertex, hole or polygon-cut tool is
            // active; tbVrtxSHA short-circuits on tbVrtxSHF, so m_oMapWND is known to be non-null
            // before SnapProvider is read.
            tbVrtxSHF.Enabled = m_oMapWND != null && (IsVrtxToolID((int)m_oMapWND.UserTool) || IsHoleToolID((int)m_oMapWND.UserTool) || (int)m_oMapWND.UserTool == m_iToolID_MyCutsPOL);
            tbVrtxSHA.Enabled = tbVrtxSHF.Enabled && m_oMapWND.SnapProvider != null;

            bool bEnabled = true;
            // The vertex button is usable when any of its four menu commands is.
            tbVrtxMOD.Enabled = bEnabled = mnVrtxMOV.Enabled || mnVrtxADD.Enabled || mnVrtxDEL.Enabled || mnVrtxSWP.Enabled;
            if (bEnabled)
            {
                // The checks run in sequence, so an index of 17 with both delete and add disabled
                // drops to 16 and then to 15 within this one pass.
                if (tbVrtxMOD.ImageIndex == 17 && !mnVrtxDEL.Enabled) tbVrtxMOD.ImageIndex = 16;
                if (tbVrtxMOD.ImageIndex == 16 && !mnVrtxADD.Enabled) tbVrtxMOD.ImageIndex = 15;
                if (tbVrtxMOD.ImageIndex == 47 && !mnVrtxSWP.Enabled) tbVrtxMOD.ImageIndex = 15;
            }

            // The same fallback applies to the line-edit button: an image tied to a now-disabled
            // command is replaced by index 35.
            if (tbEditLNS.ImageIndex == 37 && !mnExplLNS.Enabled) tbEditLNS.ImageIndex = 35;
            if (tbEditLNS.ImageIndex == 38 && !mnTopoLNS.Enabled) tbEditLNS.ImageIndex = 35;
            if (tbEditLNS.ImageIndex == 38 && !mnTopvLNS.Enabled) tbEditLNS.ImageIndex = 35;            
            if (tbEditLNS.ImageIndex == 39 && !mnChmfLNS.Enabled) tbEditLNS.ImageIndex = 35;
            if (tbEditLNS.ImageIndex == 40 && !mnFlltLNS.Enabled) tbEditLNS.ImageIndex = 35;

            if (tbMakeEXX.ImageIndex == 34 && !mnMakeE3D.Enabled) tbMakeEXX.ImageIndex = 33;

            tbEditPRP.Enabled = m_oMapWND != null && m_oMapWND.Workspace != null;            
            // The attribute editor dialog is refreshed with the same selection so its state
            // matches the toolbar.
            m_oAttrEditorDlg.UpdateInterface(oObject, oFeature);            
            if (oEcfHanderCtrl.EcfContext != null)
            {
                cEcfConfigurationCtrl.eVisibilityModes eVisibilityMode = oEcfHanderCtrl.VisibilityMode;
                // Each Hide flag is cleared when the matching digitize button is enabled and set
                // otherwise, keeping the ECF control's visible categories in line with what can be
                // drawn.
                if (tbDigiBLK.Enabled) eVisibilityMode &= ~cEcfConfigurationCtrl.eVisibilityModes.HideBlocks; else eVisibilityMode |= cEcfConfigurationCtrl.eVisibilityModes.HideBlocks;
                if (tbDigiPNT.Enabled) eVisibilityMode &= ~cEcfConfigurationCtrl.eVisibilityModes.HidePoints; else eVisibilityMode |= cEcfConfigurationCtrl.eVisibilityModes.HidePoints;
                if (tbDigiLNS.Enabled) eVisibilityMode &= ~cEcfConfigurationCtrl.eVisibilityModes.HideLines; else eVisibilityMode |= cEcfConfigurationCtrl.eVisibilityModes.HideLines;
                if (tbDigiPOL.Enabled) eVisibilityMode &= ~cEcfConfigurationCtrl.eVisibilityModes.HidePolygons; else eVisibilityMode |= cEcfConfigurationCtrl.eVisibilityModes.HidePolygons;
                if (tbDigiTXT.Enabled) eVisibilityMode &= ~cEcfConfigurationCtrl.eVisibilityModes.HideTexts; else eVisibilityMode |= cEcfConfigurationCtrl.eVisibilityModes.HideTexts;
                oEcfHanderCtrl.VisibilityMode = eVisibilityMode;
            }
            UpdateUndoSaveInterface();
        }
        /// <summary>
        /// Re-evaluates the interface for the stored selection, for use after state such as the
        /// selected recordset or integrity errors has changed.
        /// </summary>
        private void UpdateInterface()
        {
            UpdateInterface(m_oSelObject, m_oSelFeature);
        }
        /// <summary>
        /// Returns the tool to keep active, replacing one that the current shape type or button
        /// state no longer allows with the nearest usable tool, or with None.
        /// </summary>
        private eUserToolTypes FixOptimalUserTool(eUserToolTypes eUserTool, eShapeFileType eShapeType)
        {
            int iUsrTool = (int)eUserTool;

            // With no editable shape type, any digitize, cut, project, explode, chamfer or fillet
            // tool becomes None, and every other tool is kept unchanged.
            if (eShapeType == eShapeFileType.NullShape)
            {
                if (iUsrTool != m_iToolID_MyDigiPNT && iUsrTool != m_iToolID_MyDigiLNS && iUsrTool != m_iToolID_MyDigiCR1 &&
                    iUsrTool != m_iToolID_MyDigiCR2 && iUsrTool != m_iToolID_MyDigiAR1 && iUsrTool != m_iToolID_MyDigiAR2 &&
                    iUsrTool != m_iToolID_MyDigiLNC && iUsrTool != m_iToolID_MyDigiPOL &&
                    iUsrTool != m_iToolID_MyDigiRCT && iUsrTool != m_iToolID_MyDigiTXT && iUsrTool != m_iToolID_MyDigiBLK &&
                    iUsrTool != m_iToolID_MyCutsPOL && iUsrTool != m_iToolID_MyCutsLNS && iUsrTool != m_iToolID_MyCutsLN2 &&
                    iUsrTool != m_iToolID_MyProjLNS && iUsrTool != m_iToolID_MyProjLN2 && iUsrTool != m_iToolID_MyExplLNS && 
                    iUsrTool != m_iToolID_MyChmfLNS && iUsrTool != m_iToolID_MyFlltLNS)
                {
                    return eUserTool;
                }
                else
                    return eUserToolTypes.None;
            }
            else
            {
                if (m_oSelRecordset != null)
                {
                    // Text and block tools fall back to point digitizing when their button is off,
                    // but only while a selection exists.
                    if (iUsrTool == m_iToolID_MyDigiTXT && !tbDigiTXT.Enabled) iUsrTool = m_iToolID_MyDigiPNT;
                    if (iUsrTool == m_iToolID_MyDigiBLK && !tbDigiBLK.Enabled) iUsrTool = m_iToolID_MyDigiPNT;
                }
                // Transform tools whose button is off first fall back to polygon digitizing; the
                // shape-type block below then adjusts that choice, so on a line layer a disabled
                // move tool ends as DigiLNS.
                if (iUsrTool == m_iToolID_MyEditCPY && !tbEditCPY.Enabled ||
                    iUsrTool == m_iToolID_MyEditMOV && !tbEditMOV.Enabled ||
                    iUsrTool == m_iToolID_MyEditSCA && !tbEditSCA.Enabled ||
                    iUsrTool == m_iToolID_MyEditROT && !tbEditROT.Enabled ||
                    iUsrTool == m_iToolID_MyEditCEQ && !tbEditOFF.Enabled ||
                    iUsrTool == m_iToolID_MyEditMEQ && !tbEditOFF.Enabled ||
                    iUsrTool == m_iToolID_MyEditCSY && !tbEditSYM.Enabled ||
                    iUsrTool == m_iToolID_MyEditMSY && !tbEditSYM.Enabled) iUsrTool = m_iToolID_MyDigiPOL;
                if (iUsrTool == m_iToolID_MyCutsPOL && !tbEditPOL.Enabled) iUsrTool = m_iToolID_MyDigiPOL;
                if (iUsrTool == m_iToolID_MyCutsLNS && !tbEditLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                if (iUsrTool == m_iToolID_MyCutsLN2 && !tbEditLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                if (iUsrTool == m_iToolID_MyProjLNS && !tbEditLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                if (iUsrTool == m_iToolID_MyProjLN2 && !tbEditLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                if (iUsrTool == m_iToolID_MyExplLNS && !mnExplLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                if (iUsrTool == m_iToolID_MyChmfLNS && !mnChmfLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                if (iUsrTool == m_iToolID_MyFlltLNS && !mnFlltLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;

                // The second stage of cut or project needs a stored reference element; without one
                // the tool returns to its first stage.
                if (m_oCutextdElement == null && iUsrTool == m_iToolID_MyCutsLN2) iUsrTool = m_iToolID_MyCutsLNS;
                if (m_oCutextdElement == null && iUsrTool == m_iToolID_MyProjLN2) iUsrTool = m_iToolID_MyProjLNS;

                // Drawing tools are coerced to the layer's geometry: point layers get point
                // digitizing, line layers keep any line, circle or arc tool, polygon layers keep
                // polygon or rectangle, and multipart layers keep whatever was chosen.
                if (iUsrTool == m_iToolID_MyDigiPNT || iUsrTool == m_iToolID_MyDigiLNS || iUsrTool == m_iToolID_MyDigiCR1 ||
                    iUsrTool == m_iToolID_MyDigiCR2 || iUsrTool == m_iToolID_MyDigiAR1 || iUsrTool == m_iToolID_MyDigiAR2 ||
                    iUsrTool == m_iToolID_MyDigiLNC || iUsrTool == m_iToolID_MyDigiPOL || iUsrTool == m_iToolID_MyDigiRCT)
                {
                    if (IGisRecordset.IsPointType(eShapeType)) iUsrTool = m_iToolID_MyDigiPNT;
                    else if (IGisRecordset.IsLineType(eShapeType)) { if (iUsrTool != m_iToolID_MyDigiLNS && iUsrTool != m_iToolID_MyDigiLNC && iUsrTool != m_iToolID_MyDigiCR1 && iUsrTool != m_iToolID_MyDigiCR2 && iUsrTool != m_iToolID_MyDigiAR1 && iUsrTool != m_iToolID_MyDigiAR2) iUsrTool = m_iToolID_MyDigiLNS; }
                    else if (IGisRecordset.IsPolygonType(eShapeType)) { if (iUsrTool != m_iToolID_MyDigiPOL && iUsrTool != m_iToolID_MyDigiRCT) iUsrTool = m_iToolID_MyDigiPOL; }
                }
                else if (IsJoinToolID(iUsrTool) || IsHoleToolID(iUsrTool))
                {
                    // Join and hole tools need polygon editing; if it is off, the first enabled
                    // digitize tool in the listed order is chosen, and None if there is none.
                    if (!tbEditPOL.Enabled)
                    {
                        if (tbDigiPOL.Enabled) iUsrTool = m_iToolID_MyDigiPOL;
                        else if (tbDigiRCT.Enabled) iUsrTool = m_iToolID_MyDigiRCT;
                        else if (tbDigiLNS.Enabled) iUsrTool = m_iToolID_MyDigiLNS;
                        else if (tbDigiLNC.Enabled) iUsrTool = m_iToolID_MyDigiLNC;
                        else if (tbDigiPNT.Enabled) iUsrTool = m_iToolID_MyDigiPNT;
                        else if (tbDigiTXT.Enabled) iUsrTool = m_iToolID_MyDigiTXT;
                        else if (tbDigiBLK.Enabled) iUsrTool = m_iToolID_MyDigiBLK;
                        else iUsrTool = (int)eUserToolTypes.None;
                    }
                }
            }
            return (eUserToolTypes)(iUsrTool);
        }
        
        /// <summary>
        /// Builds a copy of oElement in which the end nearest pt is moved outward along its last
        /// segment to the first crossing with oExtendsOp, returning null when no closest stretch,
        /// split, crossing or matching vertex is found.
        /// </summary>
        private static cParts cElement_MakeExtendsTo(cElement oElement, cElement oExtendsOp, tPoint3D pt)
        {
            cParts oTargetParts = new cParts(oElement.Geometry, eAssignDataModes.Clone);

            tPoint3D ptOrigClosest, ptCurClosest;
            int iOrigClosestIndex, iCurClosestIndex;
            cPart oCurClosestPrt = null;
            cParts oExtenParts = new cParts(oExtendsOp.Geometry, eAssignDataModes.Clone);

            // Each part of the target geometry is lengthened by 100000 units at both ends along
            // its end segments, so a crossing just beyond the target's drawn extent is still
            // found.
            foreach (cPart oExtenPart in oExtenParts)
            {
                tPoint3D ptFirst = oExtenPart.pElmPoints[oExtenPart.StartIndex];
                tPoint3D ptSecond = oExtenPart.pElmPoints[oExtenPart.StartIndex + 1];
                tPoint3D ptBeforeLast = oExtenPart.pElmPoints[oExtenPart.StartIndex + oExtenPart.NumPoints - 2];
                tPoint3D ptLast = oExtenPart.pElmPoints[oExtenPart.StartIndex + oExtenPart.NumPoints - 1];

                ptFirst += (ptFirst - ptSecond).ToLength(100000.0);
                ptLast += (ptLast - ptBeforeLast).ToLength(100000.0);

                oExtenParts.pPoints[oExtenPart.StartIndex] = ptFirst;
                oExtenParts.pPoints[oExtenPart.StartIndex + oExtenPart.NumPoints - 1] = ptLast;
            }

            if (!oElement.Geometry.GetClosestStretch2D(pt, eSearchingClosestModes.MinimunDistance, out oCurClosestPrt, out ptOrigClosest, out iOrigClosestIndex, out ptCurClosest, out iCurClosestIndex))
            {
                return null;
            }

            tPoint3D ptAproxClosest = new tPoint3D();
            // pt is projected onto the closest part so the split happens exactly on the element.
            cLine.ProjectToGeometry(oCurClosestPrt, pt, out ptAproxClosest);

            cParts[] aSplitParts = oElement.MakeLinearDivision(ptAproxClosest); 
            if (aSplitParts == null || aSplitParts.Length <= 0) return null;

            double dDistpAproxClosest = double.MaxValue;
            double dCurPerimeter;
            cParts oSplitParts = null;
            // The piece with the smallest 2D perimeter is the stretch between the split point and
            // the end nearest pt, which picks the end to extend.
            foreach (cParts oCurSplitParts in aSplitParts)
            {
                if ((dCurPerimeter = oCurSplitParts.GetPerimeter( false/*bIncludeZComp*/)) < dDistpAproxClosest)
                {
                    dDistpAproxClosest = dCurPerimeter;
                    oSplitParts = oCurSplitParts;
                }
            }
            if (oSplitParts == null) return null;

            tPoint3D pt1 = oSplitParts.pPoints[0];
            tPoint3D pt2 = oSplitParts.pPoints[1];
            tPoint3D pt3 = oSplitParts.pPoints[oSplitParts.NumPoints - 2];
            tPoint3D pt4 = oSplitParts.pPoints[oSplitParts.NumPoints - 1];

            tPoint3D ptDirect = tPoint3D.Empty;
            tPoint3D ptBasePoint = tPoint3D.Empty;
            // When the split point is the piece's last point, the free end is its first point and
            // the ray direction runs from the second point out through the first; when it is the
            // first point, the ray runs out from the last segment.
            if (pt4 == ptAproxClosest)
            {
                ptDirect = (pt1-pt2).Normalized();
                ptBasePoint = pt1;
            }
            else if (pt1 == ptAproxClosest)
            {
                ptDirect = (pt4-pt3).Normalized();
                ptBasePoint = pt4;
            }

            
            cParts oExtendPart = new cParts();
            // A single two-point ray of 1000000 units from the free end is crossed with the
            // lengthened target geometry.
            oExtendPart.Add(new cPart(new tPoint3D[] { ptBasePoint, ptBasePoint + ptDirect.ToLength(1000000.0) }, 0, 2), false);

            tPoint3D[] aCrossPoints = oExtenParts.GetCrossingPoints(oExtendPart);
            if (aCrossPoints == null || aCrossPoints.Length == 0) return null;

            // Crossings are sorted by distance from the free end and the first one is used.
            aCrossPoints = tPoint3D.SortByDistance(aCrossPoints, true, ptBasePoint);
            int iPos;
            // The index is looked up in the original geometry; it applies to oTargetParts because
            // that is a clone built from the same geometry.
            if ((iPos = oElement.Geometry.IndexOf(ptBasePoint)) == -1) return null;

            oTargetParts.pPoints[iPos].x = aCrossPoints[0].x;
            oTargetParts.pPoints[iPos].y = aCrossPoints[0].y;
            oTargetParts.pPoints[iPos].z = aCrossPoints[0].z;

            return oTargetParts;
        }
        /// <summary>
        /// Returns the points at `distance` from the corner pt along each of its two segments, so
        /// the corner can be replaced by a straight cut; for example pt1 (0,0), pt (10,0), pt2
        /// (10,10) and distance 3 give (7,0) and (10,3).
        /// </summary>
        private static tPoint3D[] cElement_MakeChamfer(double distance, tPoint3D pt1, tPoint3D pt, tPoint3D pt2)
        {
            double dAngle1 = tPoint3D.GetAngle(pt, pt1, pt2, false);
            // An angle within CNS_MIN_TOLERANCE of 0 or π is treated as collinear or folded
            // segments, and no chamfer is built.
            if (Math.Abs(dAngle1) <= tPoint3D.CNS_MIN_TOLERANCE || Math.Abs(dAngle1 - System.Math.PI) < tPoint3D.CNS_MIN_TOLERANCE)
            {
                return new tPoint3D[0];
            }
            tPoint3D dir1 = (pt - pt1).Normalized();
            tPoint3D dir2 = (pt - pt2).Normalized();
            // When a segment is not longer than distance its remaining length clamps to 0 and that
            // point is omitted, so the result holds 0, 1 or 2 points.
            double len1 = Math.Max(0d, tPoint3D.Length(pt, pt1) - distance);
            double len2 = Math.Max(0d, tPoint3D.Length(pt, pt2) - distance);
            ArrayList points = new ArrayList();
            if (len1 > 0d)
            {
                points.Add(pt1 + dir1.ToLength(len1));
            }
            if (len2 > 0d)
            {
                points.Add(pt2 + dir2.ToLength(len2));
            }
            return (tPoint3D[])points.ToArray(typeof(tPoint3D));
        }
        /// <summary>
        /// Replaces the corner pt with an arc of iNumStrokePoints points tangent to both segments;
        /// for example pt1 (0,0), pt (10,0), pt2 (10,10) and distance 3 give tangent points (7,0)
        /// and (10,3), center (7,3) and radius 3.
        /// </summary>
        private static tPoint3D[] cElement_MakeFillet(double distance, int iNumStrokePoints, tPoint3D pt1, tPoint3D pt, tPoint3D pt2)
        {
            double dAngle1 = tPoint3D.GetAngle(pt, pt1, pt2, false);
            if (Math.Abs(dAngle1) <= tPoint3D.CNS_MIN_TOLERANCE || Math.Abs(dAngle1 - System.Math.PI) < tPoint3D.CNS_MIN_TOLERANCE)
            {
                return new tPoint3D[0];
            }
            // distance is clamped to the shorter segment, so the tangent points never pass beyond
            // pt1 or pt2.
            double len1 = tPoint3D.Length(pt, pt1);
            if (len1 < distance)
                distance = len1;

            double len2 = tPoint3D.Length(pt, pt2);
            if (len2 < distance)
                distance = len2;

            tPoint3D dir1 = (pt - pt1).Normalized();
            tPoint3D dir2 = (pt - pt2).Normalized();
            double l1 = Math.Max(0d, len1 - distance);
            double l2 = Math.Max(0d, len2 - distance);
            // Both remaining lengths reach zero only when the two segments are equally long and
            // not longer than distance; then no tangent points separate from the ends and nothing
            // is returned.
            if (l1 == 0d && l2 == 0)
            {
                return new tPoint3D[0];
            }

            tPoint3D pt1i = pt1 + dir1.ToLength(l1);
            tPoint3D pt2i = pt2 + dir2.ToLength(l2);

            // The normalized ^ product of the two directions is used as the rotation axis for
            // turning each direction by ±90 degrees in the plane of the corner.
            tPoint3D vertical = dir1 ^ dir2;
            vertical.Normalize();

            // The perpendiculars are 10000-unit segments, so a center farther than that from the
            // tangent points is not found and the result is empty.
            tPoint3D ptPer1Up = pt1i + dir1.Rotate(Math.PI / 2.0, vertical).ToLength(10000.0);
            tPoint3D ptPer1Dn = pt1i + dir1.Rotate(-Math.PI / 2.0, vertical).ToLength(10000.0);

            tPoint3D ptPer2Up = pt2i + dir2.Rotate(Math.PI / 2.0, vertical).ToLength(10000.0);
            tPoint3D ptPer2Dn = pt2i + dir2.Rotate(-Math.PI / 2.0, vertical).ToLength(10000.0);

            tPoint3D ptCenter = new tPoint3D(true); ;

            // All four up/down pairings are tried because the side toward the center is not known
            // in advance; the first pairing with exactly one crossing supplies the center.
            if (cLine.Crossings(pt1i, ptPer1Up, pt2i, ptPer2Up, out ptCenter) == 1 ||
                cLine.Crossings(pt1i, ptPer1Dn, pt2i, ptPer2Up, out ptCenter) == 1 ||
                cLine.Crossings(pt1i, ptPer1Up, pt2i, ptPer2Dn, out ptCenter) == 1 ||
                cLine.Crossings(pt1i, ptPer1Dn, pt2i, ptPer2Dn, out ptCenter) == 1)
            {
                double distCenterPoint1 = tPoint3D.Length(pt1i, ptCenter);
                double distCenterPoint2 = tPoint3D.Length(pt2i, ptCenter);
                if (!ptCenter.IsDummy() && distCenterPoint1 > 0.0 && distCenterPoint2 > 0.0)
                {
                    // The radius is the center's distance to the first tangent point, and the arc
                    // runs from pt1i to pt2i.
                    cElement oArc = cEllipse.CreateArc(ptCenter, distCenterPoint1, iNumStrokePoints, pt1i, pt2i);
                    return oArc.Geometry.pPoints;
                }
            }
            return new tPoint3D[0];
        }
        /// <summary>
        /// Convenience overload that uses a fixed count of 33 stroke points for the arc.
        /// </summary>
        private static tPoint3D[] cElement_MakeFillet(double distance, tPoint3D pt1, tPoint3D pt, tPoint3D pt2)
        {
            return cElement_MakeFillet(distance, 33, pt1, pt, pt2);
        }
    }
}
