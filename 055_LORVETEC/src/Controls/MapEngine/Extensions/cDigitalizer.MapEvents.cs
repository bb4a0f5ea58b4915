/*
 * Wires the digitizer's handlers to map-window, legend and application events, keeping toolbar and
 * menu state, cursor, snapping and status prompt in step with the active tool. OnChangeUserTool is
 * the central path: it first sets every button's pushed state and every menu item's checked state
 * from the integer tool ID, then runs one branch that configures the map window for that tool and,
 * for most copy, move, rotate, scale, offset, symmetry, cut and delete tools, starts a
 * preselection with a callback. Selection and extent events store the current recordset and clear
 * the cached window-pixel vertex arrays. OnAfterPaint rebuilds that cache lazily from the first
 * selected element and draws vertex handles over the map. Feature-file add and save notifications
 * reload the geo model, with a save also passing the file to SaveFeatureFiles.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Class for extension tool cDigitalizer
    /// </summary>
    public partial class cDigitalizer : IMapExtension, IEditorProvider
    {
        #region overrided

        /// <summary>
        /// The cached pixel positions of the selected element's vertices depend on the current view
        /// transform, so a pan or zoom must drop them; OnAfterPaint then recomputes them from world
        /// coordinates on the next paint instead of drawing handles at old screen spots.
        /// </summary>
        private void OnChangeCurrentExtent(cExtent oExtent)
        {
            m_pSelWndPoints = null;
        }

        /// <summary>
        /// Syncs all tool buttons and menu items with the new tool, then configures cursor,
        /// snapping and prompt. Drawing tools return from their own branch; edit tools go through
        /// one else-if chain, and several of them start a preselection right away.
        /// </summary>
        private void OnChangeUserTool(eUserToolTypes eUserTool)
        {
            // Cast once so each test below is a plain int comparison against the m_iToolID_
            // fields.
            int iUserTool = (int)eUserTool;

            tbDigiPNT.Pushed   = iUserTool == m_iToolID_MyDigiPNT;
            // One line button covers five tools (plain line, CR1, CR2, AR1, AR2); the menu items
            // below tell them apart, and the branch for the chosen tool sets the button's
            // ImageIndex to show which variant is active.
            tbDigiLNS.Pushed   = iUserTool == m_iToolID_MyDigiLNS || iUserTool == m_iToolID_MyDigiCR1 || iUserTool == m_iToolID_MyDigiCR2 || iUserTool == m_iToolID_MyDigiAR1 || iUserTool == m_iToolID_MyDigiAR2;
            tbDigiLNC.Pushed   = iUserTool == m_iToolID_MyDigiLNC;
            tbDigiPOL.Pushed   = iUserTool == m_iToolID_MyDigiPOL;
            tbDigiRCT.Pushed   = iUserTool == m_iToolID_MyDigiRCT;
            tbDigiTXT.Pushed   = iUserTool == m_iToolID_MyDigiTXT;
            tbDigiBLK.Pushed   = iUserTool == m_iToolID_MyDigiBLK;

            mnLineLNS.Checked  = iUserTool == m_iToolID_MyDigiLNS;
            mnLineCR1.Checked  = iUserTool == m_iToolID_MyDigiCR1;
            mnLineCR2.Checked  = iUserTool == m_iToolID_MyDigiCR2;
            mnLineAR1.Checked  = iUserTool == m_iToolID_MyDigiAR1;
            mnLineAR2.Checked  = iUserTool == m_iToolID_MyDigiAR2;
            
            tbEditCPY.Pushed   = iUserTool == m_iToolID_MyEditCPY;
            tbEditMOV.Pushed   = iUserTool == m_iToolID_MyEditMOV;
            tbEditROT.Pushed   = iUserTool == m_iToolID_MyEditROT;
            tbEditSCA.Pushed   = iUserTool == m_iToolID_MyEditSCA;
            // The offset button stands for both copy (CEQ) and move (MEQ) variants, and the
            // symmetry button for CSY and MSY; the per-variant image is set in the matching branch
            // below.
            tbEditOFF.Pushed   = iUserTool == m_iToolID_MyEditCEQ || iUserTool == m_iToolID_MyEditMEQ;
            tbEditSYM.Pushed   = iUserTool == m_iToolID_MyEditCSY || iUserTool == m_iToolID_MyEditMSY;
            // The polygon edit button is pushed for any tool the join and hole helper tests
            // accept, and for polygon cut.
            tbEditPOL.Pushed   = IsJoinToolID(iUserTool) || IsHoleToolID(iUserTool)  || iUserTool==m_iToolID_MyCutsPOL;
            tbEditLNS.Pushed   = IsLineToolID(iUserTool);
            // When the new tool is not preselectable, the stored preselection callback and its
            // argument array are dropped, so they are not left over from a tool that registered
            // them earlier.
            if (!IsPreselectableToolID(iUserTool))
            {
                m_fnPreselectionTool = null;
                m_ppPreselectionData = null;
            }
            tbEditDEL.Pushed   = iUserTool == m_iToolID_MyEditDEL;

            // Cut and project each have a first and a second step (LNS and LN2); the menu item
            // stays checked across both steps.
            mnCutsLNS.Checked  = iUserTool == m_iToolID_MyCutsLNS || iUserTool == m_iToolID_MyCutsLN2;
            mnProjLNS.Checked  = iUserTool == m_iToolID_MyProjLNS || iUserTool == m_iToolID_MyProjLN2;
            mnExplLNS.Checked  = iUserTool == m_iToolID_MyExplLNS;
            mnChmfLNS.Checked  = iUserTool == m_iToolID_MyChmfLNS;
            mnFlltLNS.Checked  = iUserTool == m_iToolID_MyFlltLNS;
            
            mnVrtxADD.Checked  = iUserTool == m_iToolID_MyVrtxADD;
            mnVrtxDEL.Checked  = iUserTool == m_iToolID_MyVrtxDEL;
            mnVrtxMOV.Checked  = iUserTool == m_iToolID_MyVrtxMOV;
            // This item is driven by the vertex button's current image, not by the tool ID, so it
            // follows whichever image was last assigned to tbVrtxMOD.
            mnVrtxSWP.Checked  = tbVrtxMOD.ImageIndex == 47;
            tbVrtxMOD.Pushed   = IsVrtxToolID(iUserTool);
            // Shift is enabled for vertex tools, hole tools and polygon cut; the next line enables
            // SHA only when, in addition, the map window has a snap provider.
            tbVrtxSHF.Enabled  = IsVrtxToolID(iUserTool) || IsHoleToolID(iUserTool)  || iUserTool==m_iToolID_MyCutsPOL;
            tbVrtxSHA.Enabled  = tbVrtxSHF.Enabled && m_oMapWND.SnapProvider != null;

            mnEditCPY.Checked  = iUserTool == m_iToolID_MyEditCPY;
            mnEqudCPY.Checked  = iUserTool == m_iToolID_MyEditCEQ;
            mnSymeCPY.Checked  = iUserTool == m_iToolID_MyEditCSY;
            mnEditMOV.Checked  = iUserTool == m_iToolID_MyEditMOV;
            mnEqudMOV.Checked  = iUserTool == m_iToolID_MyEditMEQ;
            mnSymeMOV.Checked  = iUserTool == m_iToolID_MyEditMSY;
            mnEditROT.Checked  = iUserTool == m_iToolID_MyEditROT;
            mnEditSCA.Checked  = iUserTool == m_iToolID_MyEditSCA;
            mnJoinDIG.Checked  = iUserTool == m_iToolID_MyEditJNN;
            mnJoinCPY.Checked  = iUserTool == m_iToolID_MyJoinCPY;
            mnJoinDEL.Checked  = iUserTool == m_iToolID_MyJoinDEL;
            mnHoleDIG.Checked  = iUserTool == m_iToolID_MyEditDFF;
            mnHoleCPY.Checked  = iUserTool == m_iToolID_MyHoleCPY;
            mnHoleDEL.Checked  = iUserTool == m_iToolID_MyHoleDEL;
            mnCutsPOL.Checked  = iUserTool == m_iToolID_MyCutsPOL;

            // m_oCutextdElement survives only while the second cut or project step (CutsLN2 or
            // ProjLN2) is active. For example, going from CutsLN2 to EditDEL clears it, then
            // repaints and refocuses the map window.
            if (m_oCutextdElement != null && iUserTool != m_iToolID_MyCutsLN2 && iUserTool != m_iToolID_MyProjLN2 )
            {
                m_oCutextdElement = null;
                m_oMapWND.Invalidate();
                m_oMapWND.Focus();
            }

            // Drawing tools use a crosshair with snapping always on and return at once, so none of
            // the edit branches below run for them.
            if (iUserTool == m_iToolID_MyDigiPNT) //New point
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessagePNT");
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiLNS) //New line
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageLNS");
                // The shared line button's image follows the variant: 1 here, and 42, 43, 44 and
                // 45 in the CR1, CR2, AR1 and AR2 branches below.
                tbDigiLNS.ImageIndex = 1;
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiCR1) //New clothoid
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageCR1");
                tbDigiLNS.ImageIndex = 42;
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiCR2) //New clothoid
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageCR2");
                tbDigiLNS.ImageIndex = 43;
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiAR1) //New clothoid
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageAR1");
                tbDigiLNS.ImageIndex = 44;
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiAR2) //New clothoid
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageAR2");
                tbDigiLNS.ImageIndex = 45;
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiLNC) //New "n" lines
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageLNC");
                return; //Return
            }
            // Polygon and rectangle digitizing share one prompt.
            if (iUserTool == m_iToolID_MyDigiPOL || iUserTool == m_iToolID_MyDigiRCT ) //New polygon
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessagePOL");
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiTXT) //New text
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageTXT");
                return; //Return
            }
            if (iUserTool == m_iToolID_MyDigiBLK) //New block
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageBLK");
                return; //Return
            }
            // Copy, move, rotate and scale first set cursor, snapping and prompt, then, if
            // quickTool_CandoPreselection accepts the tool, call quickTool_PreselectElements with
            // quickTool_UpdateElements as the callback and a one-item bool array. The bool is
            // false for the copy tools (CPY, CEQ, CSY) and true for the others.
            if (iUserTool == m_iToolID_MyEditCPY) //Preselect elements to copy
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageCPY");


                if(quickTool_CandoPreselection(iUserTool))quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { false});
            }
            else if (iUserTool == m_iToolID_MyEditMOV) //Preselect elements to move
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageMOV");

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyEditROT) //Preselect elements to rotate
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageROT");

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyEditSCA) //Preselect elements to scale
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageSCA");

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyEditCEQ) //Preselect element to copy equidistantly
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageCEQ");
                // The offset button's image shows the active variant: 22 for copy equidistant, 23
                // for move equidistant. The symmetry branches below set 24 and 25 the same way.
                tbEditOFF.ImageIndex = 22;

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { false});
            }
            else if (iUserTool == m_iToolID_MyEditMEQ) //Preselect element to move equidistantly
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageMEQ");
                tbEditOFF.ImageIndex = 23;

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyEditCQ2 || iUserTool == m_iToolID_MyEditMQ2) //Select line to copy/move equidistantly
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageLEQ");
            }
            else if (iUserTool == m_iToolID_MyEditCSY) //Preselect element to copy symmetrically
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageCSY");
                tbEditSYM.ImageIndex = 24;

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { false});
            }
            else if (iUserTool == m_iToolID_MyEditMSY) //Preselect element to move symmetrically
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageMSY");
                tbEditSYM.ImageIndex = 25;

                if (quickTool_CandoPreselection(iUserTool)) quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyCutsLNS) //Select cutted elements 
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageCLN");
                // Clears the stored cut element so the first cut step starts without one.
                m_oCutextdElement = null;
                tbEditLNS.ImageIndex = 35;

                m_oMapWND.Cursor = quickTool_Cursor();
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageECT");

                quickTool_PreselectElements(new ExecuteTool(quickTool_UpdateElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyCutsLN2) //Select projected elements 
            {
                // The hand cursor set here is replaced by quickTool_Cursor below; only snapping
                // off and the prompt remain from these first lines.
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptSelMessageCLN");

                m_oMapWND.Cursor = quickTool_Cursor();
            }
            else if (iUserTool == m_iToolID_MyProjLNS) //Select elements to project
            {
                // The project tool sets cursor, snapping, prompt and the line button's image, but
                // starts no preselection.
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessagePRJ");
                tbEditLNS.ImageIndex = 46;
            }
            else if (iUserTool == m_iToolID_MyProjLN2) //Select projected elements
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptSelMessagePRJ");

                m_oMapWND.Cursor = quickTool_Cursor();
            }
            else if (iUserTool == m_iToolID_MyExplLNS) //Select element to explode or break lines
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping     = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageEXP");
                tbEditLNS.ImageIndex = 37;
            }
            else if (iUserTool == m_iToolID_MyChmfLNS) //Select lines to apply chamfer
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping     = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageCHF");
                tbEditLNS.ImageIndex = 39;
            }
            else if (iUserTool == m_iToolID_MyFlltLNS) //Select line to apply fillet
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping     = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageFLT");
                tbEditLNS.ImageIndex = 40;
            }
            else if (iUserTool == m_iToolID_MyEditDEL) //Preselect element to delete
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptOneMessageDEL");

                quickTool_PreselectElements(new ExecuteTool(quickTool_DeleteElements), new Object[] { true });
            }
            else if (iUserTool == m_iToolID_MyVrtxADD) //Preselect element and point where to add vertix
            {
                m_pSelWndPoints = null;
                m_oMapWND.Invalidate();
                m_oMapWND.Focus();
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageVTA");
                tbVrtxMOD.ImageIndex = 16;
            }
            else if (iUserTool == m_iToolID_MyVrtxDEL) //Preselect element and vertix to delete
            {
                m_pSelWndPoints = null;
                m_oMapWND.Invalidate();
                m_oMapWND.Focus();
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageVTD");
                tbVrtxMOD.ImageIndex = 17;
            }
            else if (iUserTool == m_iToolID_MyVrtxMOV) //Preselect element and vertix to move
            {
                m_pSelWndPoints = null;
                m_oMapWND.Invalidate();
                m_oMapWND.Focus();
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageVTX");
                tbVrtxMOD.ImageIndex = 15;
            }
            else if (iUserTool == m_iToolID_MyEditJNN) //Digitalize join
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageJNN");
                tbEditPOL.ImageIndex = 6;
            }
            else if (iUserTool == m_iToolID_MyJoinCPY) //Preselect element to copy join
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageJNNCPY");
                tbEditPOL.ImageIndex = 28;
            }
            else if (iUserTool == m_iToolID_MyJoinDEL) //Preselect element to delete join
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageJNNDEL");
                tbEditPOL.ImageIndex = 29;
            }
            else if (iUserTool == m_iToolID_MyEditDFF) //Digitalize hole
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageDFF");
                tbEditPOL.ImageIndex = 5;
            }
            else if (iUserTool == m_iToolID_MyHoleCPY) //Preselect element to copy hole
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageDFFCPY");
                tbEditPOL.ImageIndex = 26;
            }
            else if (iUserTool == m_iToolID_MyHoleDEL) //Preselect element to delete hole
            {
                m_oMapWND.Cursor = Cursors.Hand; //Hand cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = false;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptNewMessageDFFDEL");
                tbEditPOL.ImageIndex = 27;
            }
            else if (iUserTool == m_iToolID_MyCutsPOL) //Select polygons to cut 
            {
                m_oMapWND.Cursor = Cursors.Cross; //Standard cursor
                m_oMapWND.DrawingEngine.AlwaysSnapping = true;
                m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Digitalizer.PromptEdtMessageCPO");
                tbEditPOL.ImageIndex = 32;
            }
        }

        /// <summary>
        /// A change of the current feature and both legend selections all refresh the interface;
        /// selecting only an object in the legend passes a null feature.
        /// </summary>
        private void OnChangeCurrentFeature(c3dObject oObject, cMapFeature oFeature)
        {
            UpdateInterface(oObject, oFeature);
        }

        private void OnLegendSelectedObject(c3dObject oObject)
        {
            UpdateInterface(oObject, null);
        }

        private void OnLegendSelectedFeature(c3dObject oObject, cMapFeature oFeature)
        {
            UpdateInterface(oObject, oFeature);
        }

        /// <summary>
        /// Only the first recordset is used. A null or empty array becomes null, which
        /// OnSearchedElements stores as no selection.
        /// </summary>
        private void OnSelectedElements(IMemRecordset[] pRecordsets)
        {
            OnSearchedElements(pRecordsets != null && pRecordsets.GetLength(0) > 0 ? pRecordsets[0] : null);
        }

        /// <summary>
        /// Stores the new selection and clears both cached window-point arrays so the next paint
        /// recomputes them for the new element, then refreshes the interface. Derived classes may
        /// override it.
        /// </summary>
        protected virtual void OnSearchedElements(IMemRecordset oRecordset)
        {
            m_oSelRecordset = oRecordset;
            m_pSelWndPoints = null;
            m_pTopolnsWndPoints = null;

            UpdateInterface();
        }

        /// <summary>
        /// Turns a done/count pair into a whole percent; iItemCount must be positive. Multiplying
        /// by 100.0 keeps the division in floating point, so 37 of 120 gives 30.83, which the cast
        /// truncates to 30, where integer division would give 0 for any count not yet complete.
        /// </summary>
        private void OnPercentDone(int iItemDone, int iItemCount)
        {
            int iProgress = (int)(iItemDone * 100.0 / iItemCount);

            // The panel is assigned only when the integer percent changes, so repeated calls
            // within the same percent leave it untouched.
            if (m_oApplication.ProgressPanel.Value != iProgress)
            {
                m_oApplication.ProgressPanel.Value = iProgress;
            }
        }
        /// <summary>
        /// Draws vertex handles for the first selected element after the map has painted. Handles
        /// appear when the selection is non-empty and either an enabled vertex tool is active or
        /// the selection's owner file exists and is not read-only.
        /// </summary>
        private void OnAfterPaint(PaintEventArgs e)
        {
            if (m_oMapWND != null && m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0) 
            {
                if ((mnVrtxADD.Enabled && (int)m_oMapWND.UserTool == m_iToolID_MyVrtxADD) || 
                    (mnVrtxDEL.Enabled && (int)m_oMapWND.UserTool == m_iToolID_MyVrtxDEL) ||
                    (mnVrtxMOV.Enabled && (int)m_oMapWND.UserTool == m_iToolID_MyVrtxMOV) ||
                    (m_oSelRecordset.OwnerFile != null && !m_oSelRecordset.OwnerFile.IsReadOnly()))
                {
                    // Lazy cache: pixel positions are computed once from world coordinates and
                    // reused on later paints until an extent change, a new selection or a vertex
                    // tool clears them.
                    if (m_pSelWndPoints == null) 
                    {
                        // Only the first record of the selection is drawn, even when several are
                        // selected.
                        cElement oElement = m_oSelRecordset[0];
                        m_pSelWndPoints = new Point[oElement.Geometry.NumPoints];

                        for (int i = 0; i < oElement.Geometry.NumPoints; i++) 
                        {
                            Point p = m_oMapWND.ToWndPoint(oElement.Geometry.pPoints[i]);
                            // World points are converted to window pixels.
                            m_pSelWndPoints[i].X = p.X;
                            m_pSelWndPoints[i].Y = p.Y;
                        }
                    }
                    if (m_pSelWndPoints != null) 
                    {
                        System.Drawing.Graphics oGraphics = e.Graphics;
                        int      iPoint    = 0;
                        Brush    oBrush1   = Brushes.Green;
                        Brush    oBrush2   = Brushes.LimeGreen;

                        // The first vertex is filled green and the rest lime green, each as a
                        // 6-by-6 square centred on the vertex with a black outline. A vertex at
                        // (100, 50) gives a square from (97, 47) to (103, 53).
                        foreach (Point p in m_pSelWndPoints) 
                        {
                            oGraphics.FillRectangle(iPoint == 0 ? oBrush1 : oBrush2, p.X - 3, p.Y - 3, 6, 6);
                            oGraphics.DrawRectangle(Pens.Black, p.X - 3, p.Y - 3, 6, 6);
                            iPoint++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adding a feature file reloads the geo model. Saving one passes that single file to
        /// SaveFeatureFiles with the flags true and false, then reloads the geo model. Other codes
        /// are ignored, theOutput is not written, and the method returns false in every case.
        /// </summary>
        private bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
        {
            switch (eNotifyCode)
            {
                case eNotifyCodes.ObjectAdded:
                    if (theObject != null && ClassHelper.IsDerivedOfType(theObject, typeof(c3dFeatureFile)))
                    {
                        UpdateGeoModel();
                    }
                    break;
                case eNotifyCodes.ObjectSaved:
                    if (theObject != null && ClassHelper.IsDerivedOfType(theObject, typeof(c3dFeatureFile)))
                    {
                        SaveFeatureFiles(new c3dFeatureFile[] { (c3dFeatureFile)theObject }, true, false);
                        UpdateGeoModel();
                    }
                    break;
            }
            return false;
        }

        private void OnChangeEcfContext(cEcfConfiguration oEcfContext)
        {
        }

        #endregion
    }
}
