using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	public partial class cDigitalizer : IMapExtension, IEditorProvider
	{
		/// <summary>
		/// Designer-generated layout; button ImageIndex values must match positions in the
		/// oImageList resource stream.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cDigitalizer));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tlbToolbar = new System.Windows.Forms.ToolBar();
			this.tbSaveONE = new System.Windows.Forms.ToolBarButton();
			this.tbSaveALL = new System.Windows.Forms.ToolBarButton();
			this.tbUndoPRV = new System.Windows.Forms.ToolBarButton();
			this.oUndoPrevMenu = new System.Windows.Forms.ContextMenu();
			this.tbUndoNXT = new System.Windows.Forms.ToolBarButton();
			this.oUndoNextMenu = new System.Windows.Forms.ContextMenu();
			this.tbSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.tbDigiPNT = new System.Windows.Forms.ToolBarButton();
			this.oPntsMenu = new System.Windows.Forms.ContextMenu();
			this.mnPntsDIG = new System.Windows.Forms.MenuItem();
			this.mnPntsFRM = new System.Windows.Forms.MenuItem();
			this.tbDigiLNS = new System.Windows.Forms.ToolBarButton();
			this.oLineMenu2 = new System.Windows.Forms.ContextMenu();
			this.mnLineLNS = new System.Windows.Forms.MenuItem();
			this.mnSeparator6 = new System.Windows.Forms.MenuItem();
			this.mnLineCR1 = new System.Windows.Forms.MenuItem();
			this.mnLineCR2 = new System.Windows.Forms.MenuItem();
			this.mnSeparator7 = new System.Windows.Forms.MenuItem();
			this.mnLineAR1 = new System.Windows.Forms.MenuItem();
			this.mnLineAR2 = new System.Windows.Forms.MenuItem();
			this.tbDigiLNC = new System.Windows.Forms.ToolBarButton();
			this.tbDigiPOL = new System.Windows.Forms.ToolBarButton();
			this.tbDigiRCT = new System.Windows.Forms.ToolBarButton();
			this.tbDigiTXT = new System.Windows.Forms.ToolBarButton();
			this.tbDigiBLK = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbEditDEL = new System.Windows.Forms.ToolBarButton();
			this.tbEditCPY = new System.Windows.Forms.ToolBarButton();
			this.oCopyMenu = new System.Windows.Forms.ContextMenu();
			this.mnEditCPY = new System.Windows.Forms.MenuItem();
			this.mnEditCP2 = new System.Windows.Forms.MenuItem();
			this.mnEditCP3 = new System.Windows.Forms.MenuItem();
			this.tbEditMOV = new System.Windows.Forms.ToolBarButton();
			this.oMoveMenu = new System.Windows.Forms.ContextMenu();
			this.mnEditMOV = new System.Windows.Forms.MenuItem();
			this.mnEditMO2 = new System.Windows.Forms.MenuItem();
			this.tbEditROT = new System.Windows.Forms.ToolBarButton();
			this.oRotateMenu = new System.Windows.Forms.ContextMenu();
			this.mnEditROT = new System.Windows.Forms.MenuItem();
			this.mnEditRO2 = new System.Windows.Forms.MenuItem();
			this.tbEditSCA = new System.Windows.Forms.ToolBarButton();
			this.oScaleMenu = new System.Windows.Forms.ContextMenu();
			this.mnEditSCA = new System.Windows.Forms.MenuItem();
			this.mnEditSC2 = new System.Windows.Forms.MenuItem();
			this.tbEditOFF = new System.Windows.Forms.ToolBarButton();
			this.oEquidistMenu = new System.Windows.Forms.ContextMenu();
			this.mnEqudCPY = new System.Windows.Forms.MenuItem();
			this.mnEqudCP2 = new System.Windows.Forms.MenuItem();
			this.mnEqudSEP = new System.Windows.Forms.MenuItem();
			this.mnEqudMOV = new System.Windows.Forms.MenuItem();
			this.mnEqudMO2 = new System.Windows.Forms.MenuItem();
			this.tbEditSYM = new System.Windows.Forms.ToolBarButton();
			this.oMirrorMenu = new System.Windows.Forms.ContextMenu();
			this.mnSymeCPY = new System.Windows.Forms.MenuItem();
			this.mnSymeMOV = new System.Windows.Forms.MenuItem();
			this.tbEditPRP = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbVrtxMOD = new System.Windows.Forms.ToolBarButton();
			this.oVrtxMenu = new System.Windows.Forms.ContextMenu();
			this.mnVrtxMOV = new System.Windows.Forms.MenuItem();
			this.mnVrtxADD = new System.Windows.Forms.MenuItem();
			this.mnVrtxDEL = new System.Windows.Forms.MenuItem();
			this.mnVrtxSWP = new System.Windows.Forms.MenuItem();
			this.tbEditPOL = new System.Windows.Forms.ToolBarButton();
			this.oPolyMenu = new System.Windows.Forms.ContextMenu();
			this.mnJoinDIG = new System.Windows.Forms.MenuItem();
			this.mnJoinCPY = new System.Windows.Forms.MenuItem();
			this.mnJoinDEL = new System.Windows.Forms.MenuItem();
			this.mnJoinGRP = new System.Windows.Forms.MenuItem();
			this.mnSeparator0 = new System.Windows.Forms.MenuItem();
			this.mnHoleDIG = new System.Windows.Forms.MenuItem();
			this.mnHoleCPY = new System.Windows.Forms.MenuItem();
			this.mnHoleDEL = new System.Windows.Forms.MenuItem();
			this.mnSeparator1 = new System.Windows.Forms.MenuItem();
			this.mnCutsPOL = new System.Windows.Forms.MenuItem();
			this.tbVrtxSHF = new System.Windows.Forms.ToolBarButton();
			this.tbVrtxSHA = new System.Windows.Forms.ToolBarButton();
			this.tbEditLNS = new System.Windows.Forms.ToolBarButton();
			this.oLineMenu = new System.Windows.Forms.ContextMenu();
			this.mnCutsLNS = new System.Windows.Forms.MenuItem();
			this.mnProjLNS = new System.Windows.Forms.MenuItem();
			this.mnChmfLNS = new System.Windows.Forms.MenuItem();
			this.mnFlltLNS = new System.Windows.Forms.MenuItem();
			this.mnSeparator2 = new System.Windows.Forms.MenuItem();
			this.mnJoinLNS = new System.Windows.Forms.MenuItem();
			this.mnSnglLNS = new System.Windows.Forms.MenuItem();
			this.mnTramLNS = new System.Windows.Forms.MenuItem();
			this.mnExplLNS = new System.Windows.Forms.MenuItem();
			this.mnTopoLNS = new System.Windows.Forms.MenuItem();
			this.mnTopvLNS = new System.Windows.Forms.MenuItem();
			this.mnSeparator3 = new System.Windows.Forms.MenuItem();
			this.mnTrckLNS = new System.Windows.Forms.MenuItem();
			this.tbMakeEXX = new System.Windows.Forms.ToolBarButton();
			this.oMakeExxMenu = new System.Windows.Forms.ContextMenu();
			this.mnMakeE3D = new System.Windows.Forms.MenuItem();
			this.mnMakeE2D = new System.Windows.Forms.MenuItem();
			this.tbSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbOptsDIG = new System.Windows.Forms.ToolBarButton();
			this.oOptsMenu = new System.Windows.Forms.ContextMenu();
			this.mnOptsUPL = new System.Windows.Forms.MenuItem();
			this.mnOptsUPS = new System.Windows.Forms.MenuItem();
			this.tbChckDIG = new System.Windows.Forms.ToolBarButton();
			this.oIntegrityMenu = new System.Windows.Forms.ContextMenu();
			this.mnChckDEL = new System.Windows.Forms.MenuItem();
			this.mnChckDPT = new System.Windows.Forms.MenuItem();
			this.mnChckMPT = new System.Windows.Forms.MenuItem();
			this.mnSeparator4 = new System.Windows.Forms.MenuItem();
			this.mnChckGNN = new System.Windows.Forms.MenuItem();
			this.mnChckGTY = new System.Windows.Forms.MenuItem();
			this.mnChckGFT = new System.Windows.Forms.MenuItem();
			this.mnSeparator5 = new System.Windows.Forms.MenuItem();
			this.mnChckSEL = new System.Windows.Forms.MenuItem();
			this.mnChckSVE = new System.Windows.Forms.MenuItem();
			this.mnChckCLR = new System.Windows.Forms.MenuItem();
			this.mnChckRDR = new System.Windows.Forms.MenuItem();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oEcfHanderCtrl = new LORVETEC.Catalog.GeoModel.cEcfConfigurationCtrl();
			this.SuspendLayout();
			// 
			// tlbToolbar
			// 
			this.tlbToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbSaveONE,
																						   this.tbSaveALL,
																						   this.tbUndoPRV,
																						   this.tbUndoNXT,
																						   this.tbSeparator3,
																						   this.tbDigiPNT,
																						   this.tbDigiLNS,
																						   this.tbDigiLNC,
																						   this.tbDigiPOL,
																						   this.tbDigiRCT,
																						   this.tbDigiTXT,
																						   this.tbDigiBLK,
																						   this.tbSeparator0,
																						   this.tbEditDEL,
																						   this.tbEditCPY,
																						   this.tbEditMOV,
																						   this.tbEditROT,
																						   this.tbEditSCA,
																						   this.tbEditOFF,
																						   this.tbEditSYM,
																						   this.tbEditPRP,
																						   this.tbSeparator1,
																						   this.tbVrtxMOD,
																						   this.tbEditPOL,
																						   this.tbVrtxSHF,
																						   this.tbVrtxSHA,
																						   this.tbEditLNS,
																						   this.tbMakeEXX,
																						   this.tbSeparator2,
																						   this.tbOptsDIG,
																						   this.tbChckDIG});
			this.tlbToolbar.ButtonSize = new System.Drawing.Size(25, 25);
			this.tlbToolbar.Divider = false;
			this.tlbToolbar.DropDownArrows = true;
			this.tlbToolbar.ImageList = this.oImageList;
			this.tlbToolbar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tlbToolbar.Location = new System.Drawing.Point(0, 0);
			this.tlbToolbar.Name = "tlbToolbar";
			this.tlbToolbar.ShowToolTips = true;
			this.tlbToolbar.Size = new System.Drawing.Size(932, 28);
			this.tlbToolbar.TabIndex = 0;
			this.tlbToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolbar_ButtonClick);
			// 
			// tbSaveONE
			// 
			this.tbSaveONE.Enabled = false;
			this.tbSaveONE.ImageIndex = 18;
			this.tbSaveONE.Name = "tbSaveONE";
			this.tbSaveONE.Tag = "tbSaveONE";
			this.tbSaveONE.ToolTipText = "Guardar cambios del documento actual";
			// 
			// tbSaveALL
			// 
			this.tbSaveALL.Enabled = false;
			this.tbSaveALL.ImageIndex = 19;
			this.tbSaveALL.Name = "tbSaveALL";
			this.tbSaveALL.Tag = "tbSaveALL";
			this.tbSaveALL.ToolTipText = "Guardar cambios de todos los documentos modificados";
			// 
			// tbUndoPRV
			// 
			this.tbUndoPRV.DropDownMenu = this.oUndoPrevMenu;
			this.tbUndoPRV.ImageIndex = 13;
			this.tbUndoPRV.Name = "tbUndoPRV";
			this.tbUndoPRV.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbUndoPRV.Tag = "tbUndoPRV";
			this.tbUndoPRV.ToolTipText = "Deshacer operación...";
			// 
			// tbUndoNXT
			// 
			this.tbUndoNXT.DropDownMenu = this.oUndoNextMenu;
			this.tbUndoNXT.ImageIndex = 14;
			this.tbUndoNXT.Name = "tbUndoNXT";
			this.tbUndoNXT.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbUndoNXT.Tag = "tbUndoNXT";
			this.tbUndoNXT.ToolTipText = "Rehacer operación...";
			// 
			// tbSeparator3
			// 
			this.tbSeparator3.Name = "tbSeparator3";
			this.tbSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbDigiPNT
			// 
			this.tbDigiPNT.DropDownMenu = this.oPntsMenu;
			this.tbDigiPNT.ImageIndex = 0;
			this.tbDigiPNT.Name = "tbDigiPNT";
			this.tbDigiPNT.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbDigiPNT.Tag = "tbDigiPNT";
			this.tbDigiPNT.ToolTipText = "Insertar nuevo punto";
			// 
			// oPntsMenu
			// 
			this.oPntsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnPntsDIG,
																					  this.mnPntsFRM});
			// 
			// mnPntsDIG
			// 
			this.mnPntsDIG.Index = 0;
			this.mnPntsDIG.Text = "... digitalizado vértice";
			this.mnPntsDIG.Click += new System.EventHandler(this.mnPntsDIG_Click);
			// 
			// mnPntsFRM
			// 
			this.mnPntsFRM.Index = 1;
			this.mnPntsFRM.Text = "... desde formulario";
			this.mnPntsFRM.Click += new System.EventHandler(this.mnPntsFRM_Click);
			// 
			// tbDigiLNS
			// 
			this.tbDigiLNS.DropDownMenu = this.oLineMenu2;
			this.tbDigiLNS.ImageIndex = 1;
			this.tbDigiLNS.Name = "tbDigiLNS";
			this.tbDigiLNS.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbDigiLNS.Tag = "tbDigiLNS";
			this.tbDigiLNS.ToolTipText = "Insertar nuevo elemento lineal";
			// 
			// oLineMenu2
			// 
			this.oLineMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnLineLNS,
																					   this.mnSeparator6,
																					   this.mnLineCR1,
																					   this.mnLineCR2,
																					   this.mnSeparator7,
																					   this.mnLineAR1,
																					   this.mnLineAR2});
			// 
			// mnLineLNS
			// 
			this.mnLineLNS.Index = 0;
			this.mnLineLNS.Text = "Insertar nueva línea";
			this.mnLineLNS.Click += new System.EventHandler(this.mnLineLNS_Click);
			// 
			// mnSeparator6
			// 
			this.mnSeparator6.Index = 1;
			this.mnSeparator6.Text = "-";
			// 
			// mnLineCR1
			// 
			this.mnLineCR1.Index = 2;
			this.mnLineCR1.Text = "Insertar círculo a partir de su centro";
			this.mnLineCR1.Click += new System.EventHandler(this.mnLineCR1_Click);
			// 
			// mnLineCR2
			// 
			this.mnLineCR2.Index = 3;
			this.mnLineCR2.Text = "Insertar círculo a partir de tres puntos";
			this.mnLineCR2.Click += new System.EventHandler(this.mnLineCR2_Click);
			// 
			// mnSeparator7
			// 
			this.mnSeparator7.Index = 4;
			this.mnSeparator7.Text = "-";
			this.mnSeparator7.Visible = false;
			// 
			// mnLineAR1
			// 
			this.mnLineAR1.Index = 5;
			this.mnLineAR1.Text = "Insertar arco a partir de su centro";
			this.mnLineAR1.Visible = false;
			this.mnLineAR1.Click += new System.EventHandler(this.mnLineAR1_Click);
			// 
			// mnLineAR2
			// 
			this.mnLineAR2.Index = 6;
			this.mnLineAR2.Text = "Insertar arco a partir de tres puntos";
			this.mnLineAR2.Visible = false;
			this.mnLineAR2.Click += new System.EventHandler(this.mnLineAR2_Click);
			// 
			// tbDigiLNC
			// 
			this.tbDigiLNC.ImageIndex = 2;
			this.tbDigiLNC.Name = "tbDigiLNC";
			this.tbDigiLNC.Tag = "tbDigiLNC";
			this.tbDigiLNC.ToolTipText = "Insertar nuevo elemento lineal y parte con vértice sobre los elementos conectados";
			// 
			// tbDigiPOL
			// 
			this.tbDigiPOL.ImageIndex = 3;
			this.tbDigiPOL.Name = "tbDigiPOL";
			this.tbDigiPOL.Tag = "tbDigiPOL";
			this.tbDigiPOL.ToolTipText = "Insertar nuevo recinto";
			// 
			// tbDigiRCT
			// 
			this.tbDigiRCT.ImageIndex = 21;
			this.tbDigiRCT.Name = "tbDigiRCT";
			this.tbDigiRCT.Tag = "tbDigiRCT";
			this.tbDigiRCT.ToolTipText = "Insertar nuevo rectángulo";
			// 
			// tbDigiTXT
			// 
			this.tbDigiTXT.ImageIndex = 4;
			this.tbDigiTXT.Name = "tbDigiTXT";
			this.tbDigiTXT.Tag = "tbDigiTXT";
			this.tbDigiTXT.ToolTipText = "Insertar nuevo texto ó etiqueta";
			// 
			// tbDigiBLK
			// 
			this.tbDigiBLK.ImageIndex = 7;
			this.tbDigiBLK.Name = "tbDigiBLK";
			this.tbDigiBLK.Tag = "tbDigiBLK";
			this.tbDigiBLK.ToolTipText = "Insertar nuevo bloque ó cell";
			this.tbDigiBLK.Visible = false;
			// 
			// tbSeparator0
			// 
			this.tbSeparator0.Name = "tbSeparator0";
			this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator0.Tag = "";
			// 
			// tbEditDEL
			// 
			this.tbEditDEL.ImageIndex = 8;
			this.tbEditDEL.Name = "tbEditDEL";
			this.tbEditDEL.ToolTipText = "Eliminar elementos";
			// 
			// tbEditCPY
			// 
			this.tbEditCPY.DropDownMenu = this.oCopyMenu;
			this.tbEditCPY.ImageIndex = 9;
			this.tbEditCPY.Name = "tbEditCPY";
			this.tbEditCPY.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditCPY.ToolTipText = "Copiar los elementos seleccionados...";
			// 
			// oCopyMenu
			// 
			this.oCopyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnEditCPY,
																					  this.mnEditCP2,
																					  this.mnEditCP3});
			// 
			// mnEditCPY
			// 
			this.mnEditCPY.Index = 0;
			this.mnEditCPY.Text = "... digitalizando desplazamiento";
			this.mnEditCPY.Click += new System.EventHandler(this.mnEditCPY_Click);
			// 
			// mnEditCP2
			// 
			this.mnEditCP2.Index = 1;
			this.mnEditCP2.Text = "... desde formulario";
			this.mnEditCP2.Click += new System.EventHandler(this.mnEditCP2_Click);
			// 
			// mnEditCP3
			// 
			this.mnEditCP3.Index = 2;
			this.mnEditCP3.Text = "... desde matriz MxN filas/columnas";
			this.mnEditCP3.Click += new System.EventHandler(this.mnEditCP3_Click);
			// 
			// tbEditMOV
			// 
			this.tbEditMOV.DropDownMenu = this.oMoveMenu;
			this.tbEditMOV.ImageIndex = 10;
			this.tbEditMOV.Name = "tbEditMOV";
			this.tbEditMOV.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditMOV.ToolTipText = "Mover los elementos seleccionados...";
			// 
			// oMoveMenu
			// 
			this.oMoveMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnEditMOV,
																					  this.mnEditMO2});
			// 
			// mnEditMOV
			// 
			this.mnEditMOV.Index = 0;
			this.mnEditMOV.Text = "... digitalizando desplazamiento";
			this.mnEditMOV.Click += new System.EventHandler(this.mnEditMOV_Click);
			// 
			// mnEditMO2
			// 
			this.mnEditMO2.Index = 1;
			this.mnEditMO2.Text = "... desde formulario";
			this.mnEditMO2.Click += new System.EventHandler(this.mnEditMO2_Click);
			// 
			// tbEditROT
			// 
			this.tbEditROT.DropDownMenu = this.oRotateMenu;
			this.tbEditROT.ImageIndex = 11;
			this.tbEditROT.Name = "tbEditROT";
			this.tbEditROT.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditROT.ToolTipText = "Girar los elementos seleccionados...";
			// 
			// oRotateMenu
			// 
			this.oRotateMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnEditROT,
																						this.mnEditRO2});
			// 
			// mnEditROT
			// 
			this.mnEditROT.Index = 0;
			this.mnEditROT.Text = "... digitalizando ángulo";
			this.mnEditROT.Click += new System.EventHandler(this.mnEditROT_Click);
			// 
			// mnEditRO2
			// 
			this.mnEditRO2.Index = 1;
			this.mnEditRO2.Text = "... desde formulario";
			this.mnEditRO2.Click += new System.EventHandler(this.mnEditRO2_Click);
			// 
			// tbEditSCA
			// 
			this.tbEditSCA.DropDownMenu = this.oScaleMenu;
			this.tbEditSCA.ImageIndex = 12;
			this.tbEditSCA.Name = "tbEditSCA";
			this.tbEditSCA.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditSCA.ToolTipText = "Escalar los elementos seleccionados...";
			// 
			// oScaleMenu
			// 
			this.oScaleMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnEditSCA,
																					   this.mnEditSC2});
			// 
			// mnEditSCA
			// 
			this.mnEditSCA.Index = 0;
			this.mnEditSCA.Text = "... digitalizando factor escala";
			this.mnEditSCA.Click += new System.EventHandler(this.mnEditSCA_Click);
			// 
			// mnEditSC2
			// 
			this.mnEditSC2.Index = 1;
			this.mnEditSC2.Text = "... desde formulario";
			this.mnEditSC2.Click += new System.EventHandler(this.mnEditSC2_Click);
			// 
			// tbEditOFF
			// 
			this.tbEditOFF.DropDownMenu = this.oEquidistMenu;
			this.tbEditOFF.ImageIndex = 22;
			this.tbEditOFF.Name = "tbEditOFF";
			this.tbEditOFF.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditOFF.Tag = "tbEditOFF";
			this.tbEditOFF.ToolTipText = "Equidistancia/paralela de los elementos seleccionados...";
			// 
			// oEquidistMenu
			// 
			this.oEquidistMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.mnEqudCPY,
																						  this.mnEqudCP2,
																						  this.mnEqudSEP,
																						  this.mnEqudMOV,
																						  this.mnEqudMO2});
			// 
			// mnEqudCPY
			// 
			this.mnEqudCPY.Index = 0;
			this.mnEqudCPY.Text = "... digitalizando distancia y manteniendo los originales";
			this.mnEqudCPY.Click += new System.EventHandler(this.mnEqudCPY_Click);
			// 
			// mnEqudCP2
			// 
			this.mnEqudCP2.Index = 1;
			this.mnEqudCP2.Text = "... desde formulario y manteniendo los originales";
			this.mnEqudCP2.Click += new System.EventHandler(this.mnEqudCP2_Click);
			// 
			// mnEqudSEP
			// 
			this.mnEqudSEP.Index = 2;
			this.mnEqudSEP.Text = "-";
			// 
			// mnEqudMOV
			// 
			this.mnEqudMOV.Index = 3;
			this.mnEqudMOV.Text = "... digitalizando distancia y eliminando los originales";
			this.mnEqudMOV.Click += new System.EventHandler(this.mnEqudMOV_Click);
			// 
			// mnEqudMO2
			// 
			this.mnEqudMO2.Index = 4;
			this.mnEqudMO2.Text = "... desde formulario y eliminando los originales";
			this.mnEqudMO2.Click += new System.EventHandler(this.mnEqudMO2_Click);
			// 
			// tbEditSYM
			// 
			this.tbEditSYM.DropDownMenu = this.oMirrorMenu;
			this.tbEditSYM.ImageIndex = 24;
			this.tbEditSYM.Name = "tbEditSYM";
			this.tbEditSYM.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditSYM.Tag = "tbEditSYM";
			this.tbEditSYM.ToolTipText = "Simetría de los elementos seleccionados...";
			// 
			// oMirrorMenu
			// 
			this.oMirrorMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnSymeCPY,
																						this.mnSymeMOV});
			// 
			// mnSymeCPY
			// 
			this.mnSymeCPY.Index = 0;
			this.mnSymeCPY.Text = "... manteniendo los originales";
			this.mnSymeCPY.Click += new System.EventHandler(this.mnSymeCPY_Click);
			// 
			// mnSymeMOV
			// 
			this.mnSymeMOV.Index = 1;
			this.mnSymeMOV.Text = "... eliminando los originales";
			this.mnSymeMOV.Click += new System.EventHandler(this.mnSymeMOV_Click);
			// 
			// tbEditPRP
			// 
			this.tbEditPRP.ImageIndex = 20;
			this.tbEditPRP.Name = "tbEditPRP";
			this.tbEditPRP.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbEditPRP.Tag = "tbEditPRP";
			this.tbEditPRP.ToolTipText = "Asignar/Copiar atributos";
			// 
			// tbSeparator1
			// 
			this.tbSeparator1.Name = "tbSeparator1";
			this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator1.Tag = "";
			// 
			// tbVrtxMOD
			// 
			this.tbVrtxMOD.DropDownMenu = this.oVrtxMenu;
			this.tbVrtxMOD.ImageIndex = 15;
			this.tbVrtxMOD.Name = "tbVrtxMOD";
			this.tbVrtxMOD.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbVrtxMOD.Tag = "tbVrtxMOD";
			this.tbVrtxMOD.ToolTipText = "Editar vértices/puntos del 1º elemento seleccionado";
			// 
			// oVrtxMenu
			// 
			this.oVrtxMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnVrtxMOV,
																					  this.mnVrtxADD,
																					  this.mnVrtxDEL,
																					  this.mnVrtxSWP});
			// 
			// mnVrtxMOV
			// 
			this.mnVrtxMOV.Index = 0;
			this.mnVrtxMOV.Text = "Desplazar un vértice/punto del 1º elemento seleccionado";
			this.mnVrtxMOV.Click += new System.EventHandler(this.mnVrtxMOV_Click);
			// 
			// mnVrtxADD
			// 
			this.mnVrtxADD.Index = 1;
			this.mnVrtxADD.Text = "Añadir un vértice/punto al 1º elemento seleccionado";
			this.mnVrtxADD.Click += new System.EventHandler(this.mnVrtxADD_Click);
			// 
			// mnVrtxDEL
			// 
			this.mnVrtxDEL.Index = 2;
			this.mnVrtxDEL.Text = "Quitar un vértice/punto del 1º elemento seleccionado";
			this.mnVrtxDEL.Click += new System.EventHandler(this.mnVrtxDEL_Click);
			// 
			// mnVrtxSWP
			// 
			this.mnVrtxSWP.Index = 3;
			this.mnVrtxSWP.Text = "Invertir el sentido de los puntos del elemento";
			this.mnVrtxSWP.Click += new System.EventHandler(this.mnVrtxSWP_Click);
			// 
			// tbEditPOL
			// 
			this.tbEditPOL.DropDownMenu = this.oPolyMenu;
			this.tbEditPOL.ImageIndex = 6;
			this.tbEditPOL.Name = "tbEditPOL";
			this.tbEditPOL.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditPOL.Tag = "tbEditPOL";
			this.tbEditPOL.ToolTipText = "Editar el recinto actual";
			// 
			// oPolyMenu
			// 
			this.oPolyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnJoinDIG,
																					  this.mnJoinCPY,
																					  this.mnJoinDEL,
																					  this.mnJoinGRP,
																					  this.mnSeparator0,
																					  this.mnHoleDIG,
																					  this.mnHoleCPY,
																					  this.mnHoleDEL,
																					  this.mnSeparator1,
																					  this.mnCutsPOL});
			// 
			// mnJoinDIG
			// 
			this.mnJoinDIG.Index = 0;
			this.mnJoinDIG.Text = "... añadir al polígono actual un recinto a digitalizar";
			this.mnJoinDIG.Click += new System.EventHandler(this.mnJoinDIG_Click);
			// 
			// mnJoinCPY
			// 
			this.mnJoinCPY.Index = 1;
			this.mnJoinCPY.Text = "... añadir al polígono actual un recinto a seleccionar";
			this.mnJoinCPY.Click += new System.EventHandler(this.mnJoinCPY_Click);
			// 
			// mnJoinDEL
			// 
			this.mnJoinDEL.Index = 2;
			this.mnJoinDEL.Text = "... añadir al polígono actual un recinto a seleccionar y eliminar";
			this.mnJoinDEL.Click += new System.EventHandler(this.mnJoinDEL_Click);
			// 
			// mnJoinGRP
			// 
			this.mnJoinGRP.Index = 3;
			this.mnJoinGRP.Text = "... unir todos los polígonos seleccionados";
			this.mnJoinGRP.Click += new System.EventHandler(this.mnJoinGRP_Click);
			// 
			// mnSeparator0
			// 
			this.mnSeparator0.Index = 4;
			this.mnSeparator0.Text = "-";
			// 
			// mnHoleDIG
			// 
			this.mnHoleDIG.Index = 5;
			this.mnHoleDIG.Text = "... quitar del polígono actual un recinto a digitalizar";
			this.mnHoleDIG.Click += new System.EventHandler(this.mnHoleDIG_Click);
			// 
			// mnHoleCPY
			// 
			this.mnHoleCPY.Index = 6;
			this.mnHoleCPY.Text = "... quitar del polígono actual un recinto a seleccionar";
			this.mnHoleCPY.Click += new System.EventHandler(this.mnHoleCPY_Click);
			// 
			// mnHoleDEL
			// 
			this.mnHoleDEL.Index = 7;
			this.mnHoleDEL.Text = "... quitar del polígono actual un recinto a seleccionar y eliminar";
			this.mnHoleDEL.Click += new System.EventHandler(this.mnHoleDEL_Click);
			// 
			// mnSeparator1
			// 
			this.mnSeparator1.Index = 8;
			this.mnSeparator1.Text = "-";
			// 
			// mnCutsPOL
			// 
			this.mnCutsPOL.Index = 9;
			this.mnCutsPOL.Text = "... partir el polígono actual por una línea a digitalizar";
			this.mnCutsPOL.Click += new System.EventHandler(this.mnCutsPOL_Click);
			// 
			// tbVrtxSHF
			// 
			this.tbVrtxSHF.Enabled = false;
			this.tbVrtxSHF.ImageIndex = 30;
			this.tbVrtxSHF.Name = "tbVrtxSHF";
			this.tbVrtxSHF.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbVrtxSHF.Tag = "tbVrtxSHF";
			this.tbVrtxSHF.ToolTipText = "Habilitar edición compartida de vértices sobre el Feature actual";
			// 
			// tbVrtxSHA
			// 
			this.tbVrtxSHA.Enabled = false;
			this.tbVrtxSHA.ImageIndex = 31;
			this.tbVrtxSHA.Name = "tbVrtxSHA";
			this.tbVrtxSHA.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbVrtxSHA.Tag = "tbVrtxSHA";
			this.tbVrtxSHA.ToolTipText = "Habilitar edición compartida de vértices sobre los Features editables considerado" +
				"s en las operaciones de tentativo/snap";
			// 
			// tbEditLNS
			// 
			this.tbEditLNS.DropDownMenu = this.oLineMenu;
			this.tbEditLNS.ImageIndex = 35;
			this.tbEditLNS.Name = "tbEditLNS";
			this.tbEditLNS.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbEditLNS.Tag = "tbEditLNS";
			this.tbEditLNS.ToolTipText = "Editar la línea actual";
			// 
			// oLineMenu
			// 
			this.oLineMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnCutsLNS,
																					  this.mnProjLNS,
																					  this.mnChmfLNS,
																					  this.mnFlltLNS,
																					  this.mnSeparator2,
																					  this.mnJoinLNS,
																					  this.mnSnglLNS,
																					  this.mnTramLNS,
																					  this.mnExplLNS,
																					  this.mnTopoLNS,
																					  this.mnTopvLNS,
																					  this.mnSeparator3,
																					  this.mnTrckLNS});
			// 
			// mnCutsLNS
			// 
			this.mnCutsLNS.Index = 0;
			this.mnCutsLNS.Text = "... borrar parcialmente desde el eje a digitalizar los elementos lineales a selecc" +
				"ionar";
			this.mnCutsLNS.Click += new System.EventHandler(this.mnCutsLNS_Click);
			// 
			// mnProjLNS
			// 
			this.mnProjLNS.Index = 1;
			this.mnProjLNS.Text = "... extender hasta el eje a digitalizar los elementos lineales a seleccionar";
			this.mnProjLNS.Click += new System.EventHandler(this.mnProjLNS_Click);
			// 
			// mnChmfLNS
			// 
			this.mnChmfLNS.Index = 2;
			this.mnChmfLNS.Text = "... generar chaflán en los elementos lineales seleccionados por el punto a digita" +
				"lizar";
			this.mnChmfLNS.Click += new System.EventHandler(this.mnChmfLNS_Click);
			// 
			// mnFlltLNS
			// 
			this.mnFlltLNS.Index = 3;
			this.mnFlltLNS.Text = "... generar acuerdo circular en los elementos lineales seleccionados por el punto" +
				" a digitalizar";
			this.mnFlltLNS.Click += new System.EventHandler(this.mnFlltLNS_Click);
			// 
			// mnSeparator2
			// 
			this.mnSeparator2.Index = 4;
			this.mnSeparator2.Text = "-";
			// 
			// mnJoinLNS
			// 
			this.mnJoinLNS.Index = 5;
			this.mnJoinLNS.Text = "... unir los elementos lineales seleccionados en una única entidad";
			this.mnJoinLNS.Click += new System.EventHandler(this.mnJoinLNS_Click);
			// 
			// mnSnglLNS
			// 
			this.mnSnglLNS.Index = 6;
			this.mnSnglLNS.Text = "... explotar los elementos lineales complejos seleccionados en geometrías simples" +
				"";
			this.mnSnglLNS.Click += new System.EventHandler(this.mnSnglLNS_Click);
			// 
			// mnTramLNS
			// 
			this.mnTramLNS.Index = 7;
			this.mnTramLNS.Text = "... explotar los elementos lineales seleccionados en tramos simples";
			this.mnTramLNS.Click += new System.EventHandler(this.mnTramLNS_Click);
			// 
			// mnExplLNS
			// 
			this.mnExplLNS.Index = 8;
			this.mnExplLNS.Text = "... partir los elementos lineales seleccionados por el punto a digitalizar";
			this.mnExplLNS.Click += new System.EventHandler(this.mnExplLNS_Click);
			// 
			// mnTopoLNS
			// 
			this.mnTopoLNS.Index = 9;
			this.mnTopoLNS.Text = "... partir los elementos lineales seleccionados considerando topología de nodos-t" +
				"ramos";
			this.mnTopoLNS.Click += new System.EventHandler(this.mnTopoLNS_Click);
			// 
			// mnTopvLNS
			// 
			this.mnTopvLNS.Index = 10;
			this.mnTopvLNS.Text = "... partir los elementos lineales visibles considerando topología de nodos-tramos" +
				"";
			this.mnTopvLNS.Click += new System.EventHandler(this.mnTopvLNS_Click);
			// 
			// mnSeparator3
			// 
			this.mnSeparator3.Index = 11;
			this.mnSeparator3.Text = "-";
			// 
			// mnTrckLNS
			// 
			this.mnTrckLNS.Index = 12;
			this.mnTrckLNS.Text = "... añadir puntos a lo largo de los elementos lineales seleccionados a una determ" +
				"inada distancia";
			this.mnTrckLNS.Click += new System.EventHandler(this.mnTrckLNS_Click);
			// 
			// tbMakeEXX
			// 
			this.tbMakeEXX.DropDownMenu = this.oMakeExxMenu;
			this.tbMakeEXX.ImageIndex = 34;
			this.tbMakeEXX.Name = "tbMakeEXX";
			this.tbMakeEXX.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbMakeEXX.Tag = "tbMakeEXX";
			this.tbMakeEXX.ToolTipText = "Asignar valores de coordenadas Z";
			// 
			// oMakeExxMenu
			// 
			this.oMakeExxMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnMakeE3D,
																						 this.mnMakeE2D});
			// 
			// mnMakeE3D
			// 
			this.mnMakeE3D.Index = 0;
			this.mnMakeE3D.Text = "Asignar valores de coordenadas Z desde el objeto terreno 3D existente";
			this.mnMakeE3D.Click += new System.EventHandler(this.mnMakeE3D_Click);
			// 
			// mnMakeE2D
			// 
			this.mnMakeE2D.Index = 1;
			this.mnMakeE2D.Text = "Quitar valores de coordenadas Z del elemento (Deja el elemento 2D)";
			this.mnMakeE2D.Click += new System.EventHandler(this.mnMakeE2D_Click);
			// 
			// tbSeparator2
			// 
			this.tbSeparator2.Name = "tbSeparator2";
			this.tbSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator2.Tag = "";
			// 
			// tbOptsDIG
			// 
			this.tbOptsDIG.DropDownMenu = this.oOptsMenu;
			this.tbOptsDIG.ImageIndex = 7;
			this.tbOptsDIG.Name = "tbOptsDIG";
			this.tbOptsDIG.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbOptsDIG.Tag = "tbOptsDIG";
			this.tbOptsDIG.ToolTipText = "Opciones de digitalizción";
			// 
			// oOptsMenu
			// 
			this.oOptsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnOptsUPL,
																					  this.mnOptsUPS});
			// 
			// mnOptsUPL
			// 
			this.mnOptsUPL.Index = 0;
			this.mnOptsUPL.Text = "Longitud mínima umbral de los elementos lineales digitalizados";
			this.mnOptsUPL.Click += new System.EventHandler(this.mnOptsUPL_Click);
			// 
			// mnOptsUPS
			// 
			this.mnOptsUPS.Index = 1;
			this.mnOptsUPS.Text = "Superficie mínima umbral de los elementos polígono digitalizados";
			this.mnOptsUPS.Click += new System.EventHandler(this.mnOptsUPS_Click);
			// 
			// tbChckDIG
			// 
			this.tbChckDIG.DropDownMenu = this.oIntegrityMenu;
			this.tbChckDIG.ImageIndex = 41;
			this.tbChckDIG.Name = "tbChckDIG";
			this.tbChckDIG.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbChckDIG.ToolTipText = "Ejecutar todas las herramientas de validación geométrica existentes";
			// 
			// oIntegrityMenu
			// 
			this.oIntegrityMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.mnChckDEL,
																						   this.mnChckDPT,
																						   this.mnChckMPT,
																						   this.mnSeparator4,
																						   this.mnChckGNN,
																						   this.mnChckGTY,
																						   this.mnChckGFT,
																						   this.mnSeparator5,
																						   this.mnChckSEL,
																						   this.mnChckSVE,
																						   this.mnChckCLR,
																						   this.mnChckRDR});
			// 
			// mnChckDEL
			// 
			this.mnChckDEL.Index = 0;
			this.mnChckDEL.Text = "Localizar geometrías duplicadas";
			this.mnChckDEL.Click += new System.EventHandler(this.mnChckDEL_Click);
			// 
			// mnChckDPT
			// 
			this.mnChckDPT.Index = 1;
			this.mnChckDPT.Text = "Localizar geometrías con puntos dobles";
			this.mnChckDPT.Click += new System.EventHandler(this.mnChckDPT_Click);
			// 
			// mnChckMPT
			// 
			this.mnChckMPT.Index = 2;
			this.mnChckMPT.Text = "Localizar geometrías sin el mínimo nº de puntos";
			this.mnChckMPT.Click += new System.EventHandler(this.mnChckMPT_Click);
			// 
			// mnSeparator4
			// 
			this.mnSeparator4.Index = 3;
			this.mnSeparator4.Text = "-";
			// 
			// mnChckGNN
			// 
			this.mnChckGNN.Index = 4;
			this.mnChckGNN.RadioCheck = true;
			this.mnChckGNN.Text = "Considerar los elementos sin agrupar";
			this.mnChckGNN.Click += new System.EventHandler(this.mnChckGNN_Click);
			// 
			// mnChckGTY
			// 
			this.mnChckGTY.Checked = true;
			this.mnChckGTY.Index = 5;
			this.mnChckGTY.RadioCheck = true;
			this.mnChckGTY.Text = "Considerar los elementos agrupados por tipo de feature";
			this.mnChckGTY.Click += new System.EventHandler(this.mnChckGTY_Click);
			// 
			// mnChckGFT
			// 
			this.mnChckGFT.Index = 6;
			this.mnChckGFT.RadioCheck = true;
			this.mnChckGFT.Text = "Considerar sólo los elementos del feature actual";
			this.mnChckGFT.Click += new System.EventHandler(this.mnChckGFT_Click);
			// 
			// mnSeparator5
			// 
			this.mnSeparator5.Index = 7;
			this.mnSeparator5.Text = "-";
			// 
			// mnChckSEL
			// 
			this.mnChckSEL.Index = 8;
			this.mnChckSEL.Text = "Seleccionar los elementos marcados como no válidos";
			this.mnChckSEL.Click += new System.EventHandler(this.mnChckSEL_Click);
			// 
			// mnChckSVE
			// 
			this.mnChckSVE.Index = 9;
			this.mnChckSVE.Text = "Corregir los elementos marcados como no válidos";
			this.mnChckSVE.Click += new System.EventHandler(this.mnChckSVE_Click);
			// 
			// mnChckCLR
			// 
			this.mnChckCLR.Index = 10;
			this.mnChckCLR.Text = "Quitar las marcas de las geometrías no válidas";
			this.mnChckCLR.Click += new System.EventHandler(this.mnChckCLR_Click);
			// 
			// mnChckRDR
			// 
			this.mnChckRDR.Checked = true;
			this.mnChckRDR.Index = 11;
			this.mnChckRDR.Text = "Resaltar geometrías marcadas como no válidas";
			this.mnChckRDR.Click += new System.EventHandler(this.mnChckRDR_Click);
			// 
			// oImageList
			// 
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			this.oImageList.Images.SetKeyName(0, "");
			this.oImageList.Images.SetKeyName(1, "");
			this.oImageList.Images.SetKeyName(2, "");
			this.oImageList.Images.SetKeyName(3, "");
			this.oImageList.Images.SetKeyName(4, "");
			this.oImageList.Images.SetKeyName(5, "");
			this.oImageList.Images.SetKeyName(6, "");
			this.oImageList.Images.SetKeyName(7, "");
			this.oImageList.Images.SetKeyName(8, "");
			this.oImageList.Images.SetKeyName(9, "");
			this.oImageList.Images.SetKeyName(10, "");
			this.oImageList.Images.SetKeyName(11, "");
			this.oImageList.Images.SetKeyName(12, "");
			this.oImageList.Images.SetKeyName(13, "");
			this.oImageList.Images.SetKeyName(14, "");
			this.oImageList.Images.SetKeyName(15, "");
			this.oImageList.Images.SetKeyName(16, "");
			this.oImageList.Images.SetKeyName(17, "");
			this.oImageList.Images.SetKeyName(18, "");
			this.oImageList.Images.SetKeyName(19, "");
			this.oImageList.Images.SetKeyName(20, "");
			this.oImageList.Images.SetKeyName(21, "");
			this.oImageList.Images.SetKeyName(22, "");
			this.oImageList.Images.SetKeyName(23, "");
			this.oImageList.Images.SetKeyName(24, "");
			this.oImageList.Images.SetKeyName(25, "");
			this.oImageList.Images.SetKeyName(26, "");
			this.oImageList.Images.SetKeyName(27, "");
			this.oImageList.Images.SetKeyName(28, "");
			this.oImageList.Images.SetKeyName(29, "");
			this.oImageList.Images.SetKeyName(30, "");
			this.oImageList.Images.SetKeyName(31, "");
			this.oImageList.Images.SetKeyName(32, "");
			this.oImageList.Images.SetKeyName(33, "");
			this.oImageList.Images.SetKeyName(34, "");
			this.oImageList.Images.SetKeyName(35, "");
			this.oImageList.Images.SetKeyName(36, "");
			this.oImageList.Images.SetKeyName(37, "");
			this.oImageList.Images.SetKeyName(38, "");
			this.oImageList.Images.SetKeyName(39, "");
			this.oImageList.Images.SetKeyName(40, "");
			this.oImageList.Images.SetKeyName(41, "tbIntegrity.bmp");
			this.oImageList.Images.SetKeyName(42, "tbNewCircle.bmp");
			this.oImageList.Images.SetKeyName(43, "tbNewCircleby3.bmp");
			this.oImageList.Images.SetKeyName(44, "tbNewArc.bmp");
			this.oImageList.Images.SetKeyName(45, "tbNewArcby3.bmp");
			this.oImageList.Images.SetKeyName(46, "tbCuttingLine2.bmp");
			this.oImageList.Images.SetKeyName(47, "tbSwapVertex.bmp");
			// 
			// oEcfHanderCtrl
			// 
			this.oEcfHanderCtrl.ActiveFeature = null;
			this.oEcfHanderCtrl.AutoScroll = true;
			this.oEcfHanderCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.oEcfHanderCtrl.Cursor = System.Windows.Forms.Cursors.Hand;
			this.oEcfHanderCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oEcfHanderCtrl.Location = new System.Drawing.Point(0, 28);
			this.oEcfHanderCtrl.Name = "oEcfHanderCtrl";
			this.oEcfHanderCtrl.OrderingMode = LORVETEC.Catalog.GeoModel.cEcfConfigurationCtrl.eOrderingModes.RowsAsObjects;
			this.oEcfHanderCtrl.Size = new System.Drawing.Size(932, 0);
			this.oEcfHanderCtrl.TabIndex = 2;
			this.oEcfHanderCtrl.VisibilityMode = LORVETEC.Catalog.GeoModel.cEcfConfigurationCtrl.eVisibilityModes.ShowAll;
			this.oEcfHanderCtrl.Visible = false;
			// 
			// cDigitalizer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(932, 25);
			this.ContainsToolbar = true;
			this.Controls.Add(this.oEcfHanderCtrl);
			this.Controls.Add(this.tlbToolbar);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)((((((LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockRight) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockTop) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockLinked))));
			this.Name = "cDigitalizer";
			this.Text = "Digitalización de objetos";
			this.DockStateChanged += new System.EventHandler(this.OnDockStateChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
