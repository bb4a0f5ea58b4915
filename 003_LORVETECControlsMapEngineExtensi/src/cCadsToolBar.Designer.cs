using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Data.Odbc;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.MapEngine.Extensions;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls;


namespace LORVETEC.Controls.MapEngine.Extensions{
    public partial class cCadsToolBar : LORVETEC.Controls.MapEngine.IMapExtension{
	/// <summary>
	/// Builds the toolbar; buttons appear in AddRange order, and each ImageKey must match a key set
	/// on ilstIcons or the button shows no icon.
	/// </summary>
	private void InitializeComponent(){
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cCadsToolBar));
		this.tbButtonBar = new System.Windows.Forms.ToolBar();
		this.tbbFloorAll = new System.Windows.Forms.ToolBarButton();
		this.tbbFloorN = new System.Windows.Forms.ToolBarButton();
		this.cmnSelFloor = new System.Windows.Forms.ContextMenu();
		this.separator1Button = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloorGen = new System.Windows.Forms.ToolBarButton();
		this.quickFloorUnder2Button = new System.Windows.Forms.ToolBarButton();
		this.quickFloorUnder1Button = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor0 = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor1 = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor2 = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor3 = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor4 = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor5 = new System.Windows.Forms.ToolBarButton();
		this.tbbQkFloor6 = new System.Windows.Forms.ToolBarButton();
		this.separator2Button = new System.Windows.Forms.ToolBarButton();
		this.tbbCloneFlr = new System.Windows.Forms.ToolBarButton();
		this.tbbCopySel = new System.Windows.Forms.ToolBarButton();
		this.separator3Button = new System.Windows.Forms.ToolBarButton();
		this.tbbQkUseAAL = new System.Windows.Forms.ToolBarButton();
		this.tbbQkUsePTO = new System.Windows.Forms.ToolBarButton();
		this.quickUseVButton = new System.Windows.Forms.ToolBarButton();
		this.tbbCopro = new System.Windows.Forms.ToolBarButton();
		this.tbbUseN = new System.Windows.Forms.ToolBarButton();
		this.cmnSelUse = new System.Windows.Forms.ContextMenu();
		this.tbbUrbUnit = new System.Windows.Forms.ToolBarButton();
		this.tbbUrbUnitDel = new System.Windows.Forms.ToolBarButton();
		this.tbbCharge = new System.Windows.Forms.ToolBarButton();
		this.tbbStairs = new System.Windows.Forms.ToolBarButton();
		this.tbbdoor = new System.Windows.Forms.ToolBarButton();
		this.tbbFacade = new System.Windows.Forms.ToolBarButton();
		this.separator4Button = new System.Windows.Forms.ToolBarButton();
		this.tbbLineNorm = new System.Windows.Forms.ToolBarButton();
		this.cmnLineNorm = new System.Windows.Forms.ContextMenu();
		this.miLineNormDrw = new System.Windows.Forms.MenuItem();
		this.miLineNormRec = new System.Windows.Forms.MenuItem();
		this.miLineNormBrk = new System.Windows.Forms.MenuItem();
		this.tbbLineUse = new System.Windows.Forms.ToolBarButton();
		this.cmnLineUse = new System.Windows.Forms.ContextMenu();
		this.miLineUseDrw = new System.Windows.Forms.MenuItem();
		this.miLineUseRec = new System.Windows.Forms.MenuItem();
		this.miLineUseBrk = new System.Windows.Forms.MenuItem();
		this.tbbAreaUse = new System.Windows.Forms.ToolBarButton();
		this.cmnAreaUse = new System.Windows.Forms.ContextMenu();
		this.miAreaUsePoly = new System.Windows.Forms.MenuItem();
		this.miAreaUseDiv = new System.Windows.Forms.MenuItem();
		this.tbbLineOps = new System.Windows.Forms.ToolBarButton();
		this.cmnLineOps = new System.Windows.Forms.ContextMenu();
		this.miLineOpsCopy = new System.Windows.Forms.MenuItem();
		this.miLineOpsMove = new System.Windows.Forms.MenuItem();
		this.miLineOpsParallelPt = new System.Windows.Forms.MenuItem();
		this.miLineOpsParallelDi = new System.Windows.Forms.MenuItem();
		this.miLineOpsPerpendPt = new System.Windows.Forms.MenuItem();
		this.miLineOpsPerpendFr = new System.Windows.Forms.MenuItem();
		this.miLineOpsExtendPt = new System.Windows.Forms.MenuItem();
		this.miLineOpsExtendDi = new System.Windows.Forms.MenuItem();
		this.miLineOpsRotate = new System.Windows.Forms.MenuItem();
		this.menuItem1 = new System.Windows.Forms.MenuItem();
		this.miLineOpsOptBrk = new System.Windows.Forms.MenuItem();
		this.separator5Button = new System.Windows.Forms.ToolBarButton();
		this.tbbMoveText = new System.Windows.Forms.ToolBarButton();
		this.tbbDelete = new System.Windows.Forms.ToolBarButton();
		this.separator6Button = new System.Windows.Forms.ToolBarButton();
		this.tbbAreaInfo = new System.Windows.Forms.ToolBarButton();
		this.tbbSearch = new System.Windows.Forms.ToolBarButton();
		this.tbbExtract = new System.Windows.Forms.ToolBarButton();
		this.tbbCheck = new System.Windows.Forms.ToolBarButton();
		this.tbbExportXML = new System.Windows.Forms.ToolBarButton();
		this.separator0Button = new System.Windows.Forms.ToolBarButton();
		this.tbbProperties = new System.Windows.Forms.ToolBarButton();
		this.ilstIcons = new System.Windows.Forms.ImageList(this.components);
		this.cmnCloneFloor = new System.Windows.Forms.ContextMenu();
		this.cmsExtractsCfg = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.SuspendLayout();
		// 
		// tbButtonBar
		// 
		this.tbButtonBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
		this.tbButtonBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.tbbFloorAll,
                                                                                        this.tbbFloorN,
                                                                                        this.separator1Button,
                                                                                        this.tbbQkFloorGen,
                                                                                        this.quickFloorUnder2Button,
                                                                                        this.quickFloorUnder1Button,
                                                                                        this.tbbQkFloor0,
                                                                                        this.tbbQkFloor1,
                                                                                        this.tbbQkFloor2,
                                                                                        this.tbbQkFloor3,
                                                                                        this.tbbQkFloor4,
                                                                                        this.tbbQkFloor5,
                                                                                        this.tbbQkFloor6,
                                                                                        this.separator2Button,
                                                                                        this.tbbCloneFlr,
                                                                                        this.tbbCopySel,
                                                                                        this.separator3Button,
                                                                                        this.tbbQkUseAAL,
                                                                                        this.tbbQkUsePTO,
                                                                                        this.quickUseVButton,
                                                                                        this.tbbCopro,
                                                                                        this.tbbUseN,
                                                                                        this.tbbUrbUnit,
                                                                                        this.tbbUrbUnitDel,
                                                                                        this.tbbCharge,
                                                                                        this.tbbStairs,
																						this.tbbdoor,
                                                                                        this.tbbFacade,
                                                                                        this.separator4Button,
                                                                                        this.tbbLineNorm,
                                                                                        this.tbbLineUse,
                                                                                        this.tbbAreaUse,
                                                                                        this.tbbLineOps,
                                                                                        this.separator5Button,
                                                                                        this.tbbMoveText,
                                                                                        this.tbbDelete,
                                                                                        this.separator6Button,
                                                                                        this.tbbAreaInfo,
                                                                                        this.tbbSearch,
                                                                                        this.tbbExtract,
                                                                                        this.tbbCheck,
                                                                                        this.tbbExportXML,
                                                                                        this.separator0Button,
                                                                                        this.tbbProperties});
		this.tbButtonBar.ButtonSize = new System.Drawing.Size(24, 24);
		this.tbButtonBar.Divider = false;
		this.tbButtonBar.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tbButtonBar.DropDownArrows = true;
		this.tbButtonBar.ImageList = this.ilstIcons;
		this.tbButtonBar.Location = new System.Drawing.Point(0, 0);
		this.tbButtonBar.Name = "tbButtonBar";
		this.tbButtonBar.ShowToolTips = true;
		this.tbButtonBar.Size = new System.Drawing.Size(1286, 26);
		this.tbButtonBar.TabIndex = 0;
		this.tbButtonBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbButtonBar_ButtonClick);
		// 
		// tbbFloorAll
		// 
		this.tbbFloorAll.ImageKey = "fl-all.ico";
		this.tbbFloorAll.Name = "tbbFloorAll";
		this.tbbFloorAll.Tag = "all";
		this.tbbFloorAll.ToolTipText = "Ver todas las plantas";
		// 
		// tbbFloorN
		// 
		this.tbbFloorN.DropDownMenu = this.cmnSelFloor;
		this.tbbFloorN.ImageKey = "fl-one.ico";
		this.tbbFloorN.Name = "tbbFloorN";
		this.tbbFloorN.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
		this.tbbFloorN.ToolTipText = "Ver una planta";
		// 
		// separator1Button
		// 
		this.separator1Button.Name = "tbbSep1";
		this.separator1Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbQkFloorGen
		// 
		this.tbbQkFloorGen.ImageKey = "fl-gen.ico";
		this.tbbQkFloorGen.Name = "tbbQkFloorGen";
		this.tbbQkFloorGen.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloorGen.Tag = "gen";
		this.tbbQkFloorGen.ToolTipText = "Ver planta general";
		// 
		// quickFloorUnder2Button
		// 
		this.quickFloorUnder2Button.ImageKey = "fl-u02.ico";
		this.quickFloorUnder2Button.Name = "tbbQkFloorU2";
		this.quickFloorUnder2Button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.quickFloorUnder2Button.Tag = "-2";
		this.quickFloorUnder2Button.ToolTipText = "Planta -2";
		// 
		// quickFloorUnder1Button
		// 
		this.quickFloorUnder1Button.ImageKey = "fl-u01.ico";
		this.quickFloorUnder1Button.Name = "tbbQkFloorU1";
		this.quickFloorUnder1Button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.quickFloorUnder1Button.Tag = "-1";
		this.quickFloorUnder1Button.ToolTipText = "Planta -1";
		// 
		// tbbQkFloor0
		// 
		this.tbbQkFloor0.ImageKey = "fl-00.ico";
		this.tbbQkFloor0.Name = "tbbQkFloor0";
		this.tbbQkFloor0.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor0.Tag = "0";
		this.tbbQkFloor0.ToolTipText = "Planta baja";
		// 
		// tbbQkFloor1
		// 
		this.tbbQkFloor1.ImageKey = "fl-01.ico";
		this.tbbQkFloor1.Name = "tbbQkFloor1";
		this.tbbQkFloor1.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor1.Tag = "1";
		this.tbbQkFloor1.ToolTipText = "Planta 1";
		// 
		// tbbQkFloor2
		// 
		this.tbbQkFloor2.ImageKey = "fl-02.ico";
		this.tbbQkFloor2.Name = "tbbQkFloor2";
		this.tbbQkFloor2.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor2.Tag = "2";
		this.tbbQkFloor2.ToolTipText = "Planta 2";
		// 
		// tbbQkFloor3
		// 
		this.tbbQkFloor3.ImageKey = "fl-03.ico";
		this.tbbQkFloor3.Name = "tbbQkFloor3";
		this.tbbQkFloor3.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor3.Tag = "3";
		this.tbbQkFloor3.ToolTipText = "Planta 3";
		// 
		// tbbQkFloor4
		// 
		this.tbbQkFloor4.ImageKey = "fl-04.ico";
		this.tbbQkFloor4.Name = "tbbQkFloor4";
		this.tbbQkFloor4.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor4.Tag = "4";
		this.tbbQkFloor4.ToolTipText = "Planta 4";
		// 
		// tbbQkFloor5
		// 
		this.tbbQkFloor5.ImageKey = "fl-05.ico";
		this.tbbQkFloor5.Name = "tbbQkFloor5";
		this.tbbQkFloor5.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor5.Tag = "5";
		this.tbbQkFloor5.ToolTipText = "Planta 5";
		// 
		// tbbQkFloor6
		// 
		this.tbbQkFloor6.ImageKey = "fl-06.ico";
		this.tbbQkFloor6.Name = "tbbQkFloor6";
		this.tbbQkFloor6.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkFloor6.Tag = "6";
		this.tbbQkFloor6.ToolTipText = "Planta 6";
		// 
		// separator2Button
		// 
		this.separator2Button.Name = "tbbSep2";
		this.separator2Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbCloneFlr
		// 
		this.tbbCloneFlr.ImageKey = "clone.ico";
		this.tbbCloneFlr.Name = "tbbCloneFlr";
		this.tbbCloneFlr.ToolTipText = "Clonar planta";
		// 
		// tbbCopySel
		// 
		this.tbbCopySel.ImageKey = "copysel.ico";
		this.tbbCopySel.Name = "tbbCopySel";
		this.tbbCopySel.ToolTipText = "Copiar selección a planta actual";
		// 
		// separator3Button
		// 
		this.separator3Button.Name = "tbbSep3";
		this.separator3Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbQkUseAAL
		// 
		this.tbbQkUseAAL.ImageKey = "use-aal.ico";
		this.tbbQkUseAAL.Name = "tbbQkUseAAL";
		this.tbbQkUseAAL.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkUseAAL.Tag = "use%AAL";
		this.tbbQkUseAAL.ToolTipText = "Texto almacén";
		// 
		// tbbQkUsePTO
		// 
		this.tbbQkUsePTO.ImageKey = "use-pto.ico";
		this.tbbQkUsePTO.Name = "tbbQkUsePTO";
		this.tbbQkUsePTO.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbQkUsePTO.Tag = "use%PTO";
		this.tbbQkUsePTO.ToolTipText = "Texto patio";
		// 
		// quickUseVButton
		// 
		this.quickUseVButton.ImageKey = "use-v.ico";
		this.quickUseVButton.Name = "tbbQkUseV";
		this.quickUseVButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.quickUseVButton.Tag = "use%V";
		this.quickUseVButton.ToolTipText = "Texto vivienda";
		// 
		// tbbCopro
		// 
		this.tbbCopro.ImageKey = "copro.ico";
		this.tbbCopro.Name = "tbbCopro";
		this.tbbCopro.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbCopro.Tag = "fincacopro%COPRO";
		this.tbbCopro.ToolTipText = "Texto de COPRO";
		// 
		// tbbUseN
		// 
		this.tbbUseN.DropDownMenu = this.cmnSelUse;
		this.tbbUseN.ImageKey = "use-other.ico";
		this.tbbUseN.Name = "tbbUseN";
		this.tbbUseN.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
		this.tbbUseN.Tag = "use";
		this.tbbUseN.ToolTipText = "Textos de uso";
		// 
		// tbbUrbUnit
		// 
		this.tbbUrbUnit.ImageKey = "urbunit.ico";
		this.tbbUrbUnit.Name = "tbbUrbUnit";
		this.tbbUrbUnit.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbUrbUnit.Tag = "urbunit";
		this.tbbUrbUnit.ToolTipText = "Número de unidad urbana";
		// 
		// tbbUrbUnitDel
		// 
		this.tbbUrbUnitDel.ImageKey = "urbunit-del.ico";
		this.tbbUrbUnitDel.Name = "tbbUrbUnitDel";
		this.tbbUrbUnitDel.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbUrbUnitDel.Tag = "urbunitdel";
		this.tbbUrbUnitDel.ToolTipText = "Unidad urbana de baja";
		// 
		// tbbCharge
		// 
		this.tbbCharge.ImageKey = "charge.ico";
		this.tbbCharge.Name = "tbbCharge";
		this.tbbCharge.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbCharge.Tag = "charge";
		this.tbbCharge.ToolTipText = "Texto de cargo";
		// 
		// tbbStairs
		// 
		this.tbbStairs.ImageKey = "stairs.ico";
		this.tbbStairs.Name = "tbbStairs";
		this.tbbStairs.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbStairs.Tag = "stairs";
		this.tbbStairs.ToolTipText = "Texto de escalera";

		this.tbbdoor.ImageKey = "Puerta.ico";
		this.tbbdoor.Name = "tbbdoor";
		this.tbbdoor.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbdoor.Tag = "doors";
		this.tbbdoor.ToolTipText = "Texto de Puerta";


		// 
		// tbbFacade
		// 
		this.tbbFacade.ImageKey = "facade.ico";
		this.tbbFacade.Name = "tbbFacade";
		this.tbbFacade.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbFacade.Tag = "facade";
		this.tbbFacade.ToolTipText = "Texto de fachada";
		// 
		// separator4Button
		// 
		this.separator4Button.Name = "tbbSep4";
		this.separator4Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbLineNorm
		// 
		this.tbbLineNorm.DropDownMenu = this.cmnLineNorm;
		this.tbbLineNorm.ImageKey = "line-norm-draw.ico";
		this.tbbLineNorm.Name = "tbbLineNorm";
		this.tbbLineNorm.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
		this.tbbLineNorm.Tag = "linenorm%draw";
		this.tbbLineNorm.ToolTipText = "Línea normal";
		// 
		// cmnLineNorm
		// 
		this.cmnLineNorm.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.miLineNormDrw,
                                                                                    this.miLineNormRec,
                                                                                    this.miLineNormBrk});
		// 
		// miLineNormDrw
		// 
		this.miLineNormDrw.Index = 0;
		this.miLineNormDrw.Tag = "draw";
		this.miLineNormDrw.Text = "Digitalizar";
		this.miLineNormDrw.Click += new System.EventHandler(this.LineNormMenuItems_Click);
		// 
		// miLineNormRec
		// 
		this.miLineNormRec.Index = 1;
		this.miLineNormRec.Tag = "recode";
		this.miLineNormRec.Text = "Recodificar";
		this.miLineNormRec.Click += new System.EventHandler(this.LineNormMenuItems_Click);
		// 
		// miLineNormBrk
		// 
		this.miLineNormBrk.Index = 2;
		this.miLineNormBrk.Tag = "break";
		this.miLineNormBrk.Text = "Partir vértice";
		this.miLineNormBrk.Click += new System.EventHandler(this.LineNormMenuItems_Click);
		// 
		// tbbLineUse
		// 
		this.tbbLineUse.DropDownMenu = this.cmnLineUse;
		this.tbbLineUse.ImageKey = "line-use-draw.ico";
		this.tbbLineUse.Name = "tbbLineUse";
		this.tbbLineUse.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
		this.tbbLineUse.Tag = "lineuse%draw";
		this.tbbLineUse.ToolTipText = "Línea de uso";
		// 
		// cmnLineUse
		// 
		this.cmnLineUse.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miLineUseDrw,
                                                                                   this.miLineUseRec,
                                                                                   this.miLineUseBrk});
		// 
		// miLineUseDrw
		// 
		this.miLineUseDrw.Index = 0;
		this.miLineUseDrw.Tag = "draw";
		this.miLineUseDrw.Text = "Digitalizar";
		this.miLineUseDrw.Click += new System.EventHandler(this.LineUseMenuItems_Click);
		// 
		// miLineUseRec
		// 
		this.miLineUseRec.Index = 1;
		this.miLineUseRec.Tag = "recode";
		this.miLineUseRec.Text = "Recodificar";
		this.miLineUseRec.Click += new System.EventHandler(this.LineUseMenuItems_Click);
		// 
		// miLineUseBrk
		// 
		this.miLineUseBrk.Index = 2;
		this.miLineUseBrk.Tag = "break";
		this.miLineUseBrk.Text = "Partir vértice";
		this.miLineUseBrk.Click += new System.EventHandler(this.LineUseMenuItems_Click);
		// 
		// tbbAreaUse
		// 
		this.tbbAreaUse.DropDownMenu = this.cmnAreaUse;
		this.tbbAreaUse.ImageKey = "area-use-polygon.ico";
		this.tbbAreaUse.Name = "tbbAreaUse";
		this.tbbAreaUse.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
		this.tbbAreaUse.Tag = "areause%polygon";
		this.tbbAreaUse.ToolTipText = "Línea de uso con ajuste de superficie";
		// 
		// cmnAreaUse
		// 
		this.cmnAreaUse.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miAreaUsePoly,
                                                                                   this.miAreaUseDiv});
		// 
		// miAreaUsePoly
		// 
		this.miAreaUsePoly.Index = 0;
		this.miAreaUsePoly.Tag = "polygon";
		this.miAreaUsePoly.Text = "Por polígono guía";
		this.miAreaUsePoly.Click += new System.EventHandler(this.AreaUseMenuItems_Click);
		// 
		// miAreaUseDiv
		// 
		this.miAreaUseDiv.Index = 1;
		this.miAreaUseDiv.Tag = "division";
		this.miAreaUseDiv.Text = "Por divisiones";
		this.miAreaUseDiv.Click += new System.EventHandler(this.AreaUseMenuItems_Click);
		// 
		// tbbLineOps
		// 
		this.tbbLineOps.DropDownMenu = this.cmnLineOps;
		this.tbbLineOps.ImageKey = "line-ops-copy.ico";
		this.tbbLineOps.Name = "tbbLineOps";
		this.tbbLineOps.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
		this.tbbLineOps.Tag = "lineopers%copy$brk";
		this.tbbLineOps.ToolTipText = "Operaciones de líneas";
		// 
		// cmnLineOps
		// 
		this.cmnLineOps.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miLineOpsCopy,
                                                                                   this.miLineOpsMove,
                                                                                   this.miLineOpsParallelPt,
                                                                                   this.miLineOpsParallelDi,
                                                                                   this.miLineOpsPerpendPt,
                                                                                   this.miLineOpsPerpendFr,
                                                                                   this.miLineOpsExtendPt,
                                                                                   this.miLineOpsExtendDi,
                                                                                   this.miLineOpsRotate,
                                                                                   this.menuItem1,
                                                                                   this.miLineOpsOptBrk});
		// 
		// miLineOpsCopy
		// 
		this.miLineOpsCopy.Index = 0;
		this.miLineOpsCopy.Tag = "copy";
		this.miLineOpsCopy.Text = "Copiar";
		this.miLineOpsCopy.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsMove
		// 
		this.miLineOpsMove.Index = 1;
		this.miLineOpsMove.Tag = "move";
		this.miLineOpsMove.Text = "Mover";
		this.miLineOpsMove.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsParallelPt
		// 
		this.miLineOpsParallelPt.Index = 2;
		this.miLineOpsParallelPt.Tag = "parallelpt";
		this.miLineOpsParallelPt.Text = "Paralela por punto";
		this.miLineOpsParallelPt.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsParallelDi
		// 
		this.miLineOpsParallelDi.Index = 3;
		this.miLineOpsParallelDi.Tag = "paralleldi";
		this.miLineOpsParallelDi.Text = "Paralela por distancia";
		this.miLineOpsParallelDi.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsPerpendPt
		// 
		this.miLineOpsPerpendPt.Index = 4;
		this.miLineOpsPerpendPt.Tag = "perpendicularpt";
		this.miLineOpsPerpendPt.Text = "Perpendicular por punto";
		this.miLineOpsPerpendPt.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsPerpendFr
		// 
		this.miLineOpsPerpendFr.Index = 5;
		this.miLineOpsPerpendFr.Tag = "perpendicularfr";
		this.miLineOpsPerpendFr.Text = "Perpendicular desde punto";
		this.miLineOpsPerpendFr.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsExtendPt
		// 
		this.miLineOpsExtendPt.Index = 6;
		this.miLineOpsExtendPt.Tag = "extendpt";
		this.miLineOpsExtendPt.Text = "Extender hasta punto";
		this.miLineOpsExtendPt.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsExtendDi
		// 
		this.miLineOpsExtendDi.Index = 7;
		this.miLineOpsExtendDi.Tag = "extenddi";
		this.miLineOpsExtendDi.Text = "Extender distancia";
		this.miLineOpsExtendDi.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// miLineOpsRotate
		// 
		this.miLineOpsRotate.Index = 8;
		this.miLineOpsRotate.Tag = "rotate";
		this.miLineOpsRotate.Text = "Rotar";
		this.miLineOpsRotate.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// menuItem1
		// 
		this.menuItem1.Index = 9;
		this.menuItem1.Text = "-";
		// 
		// miLineOpsOptBrk
		// 
		this.miLineOpsOptBrk.Checked = true;
		this.miLineOpsOptBrk.Index = 10;
		this.miLineOpsOptBrk.Text = "Líneas partientes";
		this.miLineOpsOptBrk.Click += new System.EventHandler(this.LineOpsMenuItems_Click);
		// 
		// separator5Button
		// 
		this.separator5Button.Name = "tbbSep5";
		this.separator5Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbMoveText
		// 
		this.tbbMoveText.ImageKey = "move.ico";
		this.tbbMoveText.Name = "tbbMoveText";
		this.tbbMoveText.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbMoveText.Tag = "edittext";
		this.tbbMoveText.ToolTipText = "Editar textos";
		// 
		// tbbDelete
		// 
		this.tbbDelete.ImageKey = "delete.ico";
		this.tbbDelete.Name = "tbbDelete";
		this.tbbDelete.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbDelete.Tag = "deleteelem";
		this.tbbDelete.ToolTipText = "Borrar elementos";
		// 
		// separator6Button
		// 
		this.separator6Button.Name = "tbbSep6";
		this.separator6Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbAreaInfo
		// 
		this.tbbAreaInfo.ImageKey = "area-info.ico";
		this.tbbAreaInfo.Name = "tbbAreaInfo";
		this.tbbAreaInfo.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
		this.tbbAreaInfo.Tag = "areainfo";
		this.tbbAreaInfo.ToolTipText = "Ver superficies de recintos";
		// 
		// tbbSearch
		// 
		this.tbbSearch.ImageKey = "search.ico";
		this.tbbSearch.Name = "tbbSearch";
		this.tbbSearch.ToolTipText = "Buscar parcela(s)";
		// 
		// tbbExtract
		// 
		this.tbbExtract.ImageKey = "extract.ico";
		this.tbbExtract.Name = "tbbExtract";
		this.tbbExtract.ToolTipText = "Extraer parcela";
		// 
		// tbbCheck
		// 
		this.tbbCheck.ImageKey = "check.ico";
		this.tbbCheck.Name = "tbbCheck";
		this.tbbCheck.ToolTipText = "Chequeo y exportación de topología";
		// 
		// tbbExportXML
		// 
		this.tbbExportXML.ImageKey = "exportxml.ico";
		this.tbbExportXML.Name = "tbbExportXML";
		this.tbbExportXML.ToolTipText = "Exportar lote de archivos de topología XML";
		// 
		// separator0Button
		// 
		this.separator0Button.Name = "tbbSep0";
		this.separator0Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// tbbProperties
		// 
		this.tbbProperties.ImageKey = "properties.ico";
		this.tbbProperties.Name = "tbbProperties";
		this.tbbProperties.ToolTipText = "Configuración";

		//
		// ilstIcons
		//
		this.ilstIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilstIcons.ImageStream")));
		this.ilstIcons.TransparentColor = System.Drawing.Color.Transparent;
		this.ilstIcons.Images.SetKeyName(0, "fl-all.ico");
		this.ilstIcons.Images.SetKeyName(1, "fl-one.ico");
		this.ilstIcons.Images.SetKeyName(2, "fl-gen.ico");
		this.ilstIcons.Images.SetKeyName(3, "fl-gen-sel.ico");
		this.ilstIcons.Images.SetKeyName(4, "fl-u02.ico");
		this.ilstIcons.Images.SetKeyName(5, "fl-u02-sel.ico");
		this.ilstIcons.Images.SetKeyName(6, "fl-u01.ico");
		this.ilstIcons.Images.SetKeyName(7, "fl-u01-sel.ico");
		this.ilstIcons.Images.SetKeyName(8, "fl-00.ico");
		this.ilstIcons.Images.SetKeyName(9, "fl-00-sel.ico");
		this.ilstIcons.Images.SetKeyName(10, "fl-01.ico");
		this.ilstIcons.Images.SetKeyName(11, "fl-01-sel.ico");
		this.ilstIcons.Images.SetKeyName(12, "fl-02.ico");
		this.ilstIcons.Images.SetKeyName(13, "fl-02-sel.ico");
		this.ilstIcons.Images.SetKeyName(14, "fl-03.ico");
		this.ilstIcons.Images.SetKeyName(15, "fl-03-sel.ico");
		this.ilstIcons.Images.SetKeyName(16, "fl-04.ico");
		this.ilstIcons.Images.SetKeyName(17, "fl-04-sel.ico");
		this.ilstIcons.Images.SetKeyName(18, "fl-05.ico");
		this.ilstIcons.Images.SetKeyName(19, "fl-05-sel.ico");
		this.ilstIcons.Images.SetKeyName(20, "fl-06.ico");
		this.ilstIcons.Images.SetKeyName(21, "fl-06-sel.ico");
		this.ilstIcons.Images.SetKeyName(22, "clone.ico");
		this.ilstIcons.Images.SetKeyName(23, "copysel.ico");
		this.ilstIcons.Images.SetKeyName(24, "use-aal.ico");
		this.ilstIcons.Images.SetKeyName(25, "use-pto.ico");
		this.ilstIcons.Images.SetKeyName(26, "use-v.ico");
		this.ilstIcons.Images.SetKeyName(27, "use-other.ico");
		this.ilstIcons.Images.SetKeyName(28, "urbunit.ico");
		this.ilstIcons.Images.SetKeyName(29, "urbunit-del.ico");
		this.ilstIcons.Images.SetKeyName(30, "charge.ico");
		this.ilstIcons.Images.SetKeyName(31, "stairs.ico");
		this.ilstIcons.Images.SetKeyName(32, "Puerta.ico");
		this.ilstIcons.Images.SetKeyName(33, "facade.ico");
		this.ilstIcons.Images.SetKeyName(34, "line-norm-draw.ico");
		this.ilstIcons.Images.SetKeyName(35, "line-norm-recode.ico");
		this.ilstIcons.Images.SetKeyName(36, "line-norm-break.ico");
		this.ilstIcons.Images.SetKeyName(37, "line-use-draw.ico");
		this.ilstIcons.Images.SetKeyName(38, "line-use-recode.ico");
		this.ilstIcons.Images.SetKeyName(39, "line-use-break.ico");
		this.ilstIcons.Images.SetKeyName(40, "area-use-polygon.ico");
		this.ilstIcons.Images.SetKeyName(41, "area-use-division.ico");
		this.ilstIcons.Images.SetKeyName(42, "line-ops-copy.ico");
		this.ilstIcons.Images.SetKeyName(43, "line-ops-move.ico");
		this.ilstIcons.Images.SetKeyName(44, "line-ops-parallelpt.ico");
		this.ilstIcons.Images.SetKeyName(45, "line-ops-paralleldi.ico");
		this.ilstIcons.Images.SetKeyName(46, "line-ops-perpendicularpt.ico");
		this.ilstIcons.Images.SetKeyName(47, "line-ops-perpendicularfr.ico");
		this.ilstIcons.Images.SetKeyName(48, "line-ops-extendpt.ico");
		this.ilstIcons.Images.SetKeyName(49, "line-ops-extenddi.ico");
		this.ilstIcons.Images.SetKeyName(50, "line-ops-rotate.ico");
		this.ilstIcons.Images.SetKeyName(51, "move.ico");
		this.ilstIcons.Images.SetKeyName(52, "delete.ico");
		this.ilstIcons.Images.SetKeyName(53, "area-info.ico");
		this.ilstIcons.Images.SetKeyName(54, "search.ico");
		this.ilstIcons.Images.SetKeyName(55, "extract.ico");
		this.ilstIcons.Images.SetKeyName(56, "check.ico");
		this.ilstIcons.Images.SetKeyName(57, "exportxml.ico");
		this.ilstIcons.Images.SetKeyName(58, "properties.ico");
		this.ilstIcons.Images.SetKeyName(59, "copro.ico");
		// 
		// cmsExtractsCfg
		// 
		this.cmsExtractsCfg.Name = "cmsExtractsCfg";
		this.cmsExtractsCfg.Size = new System.Drawing.Size(61, 4);
			//
			// cCadsToolBar
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1286, 26);
			this.ContainsToolbar = true;
			this.Controls.Add(this.tbButtonBar);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom)
						| LORVETEC.Controls.WinFormsUI.DockAreas.DockTop)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "cCadsToolBar";
			this.Text = "Herramientas de Catastro";
			this.ResumeLayout(false);
			this.PerformLayout();

			}
	}
}
