/*
 * Builds a map-window toolbar extension from an XML configuration file. It fills three
 * controllers: floor definitions and quick-floor buttons go to the floor controller, editing tools
 * and their option menus go to the tool controller, and extraction types and targets go to the
 * extraction controller. Initialize stores the host application and loads the configuration, and
 * it must run before AttachWindow, which reads the application's status panel. AttachWindow
 * subscribes to map-window and workspace events, and DetachWindow removes the same handlers. The
 * selected extraction target is saved and restored through the extension's "Extraction" XML
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Text;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.MapEngine.Extensions;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	public partial class cCadsToolBar : IMapExtension
	{
		#region Private class variables
		/// <summary>
		/// Set in Initialize and cleared in Terminate; AttachWindow dereferences it, so it must be
		/// set before any window is attached.
		/// </summary>
		private IMapApplication _MapApplication = null;
		/// <summary>
		/// Holds a window only when it was attached with a non-null Workspace; DetachWindow uses it
		/// to remove the same handlers that AttachWindow added.
		/// </summary>
		private cMapWndCtrl _MapWindow = null;
		private IMemRecordset _CurrentSelection = null;
		private cElements _AreaInfoElems = null;
		/// <summary>
		/// Created in the constructor and filled by LoadConfig with generic and general floor
		/// definitions and the quick-floor buttons.
		/// </summary>
		private FloorController _FloorCtrl = null;
		/// <summary>
		/// Receives every tool built from the Tools section, the tool buttons, and a link to the
		/// floor controller.
		/// </summary>
		private ToolController _ToolCtrl = null;
		/// <summary>
		/// Holds extraction types and targets; its current target is what WriteAttributeString
		/// persists and ParseAttributeString restores.
		/// </summary>
		private ExtractionController _ExtractCtrl = null;
		#endregion

		#region Designer Variables
		/// <summary>
		/// LoadConfig refers to these controls by name: quick-floor and tool buttons are handed to
		/// the controllers, and cmnSelFloor, cmnSelUse and cmsExtractsCfg receive menu items built
		/// from the configuration.
		/// </summary>
		private ToolBar tbButtonBar;
		private ToolBarButton tbbFloorAll;
		private ToolBarButton tbbFloorN;
		private ToolBarButton separator1Button;
		private ImageList ilstIcons;
		private ContextMenu cmnSelFloor;
		private ToolBarButton tbbQkFloorGen;
		private ToolBarButton quickFloorUnder2Button;
		private ToolBarButton quickFloorUnder1Button;
		private ToolBarButton tbbQkFloor0;
		private ToolBarButton tbbQkFloor1;
		private ToolBarButton tbbQkFloor2;
		private ToolBarButton tbbQkFloor3;
		private ToolBarButton tbbQkFloor4;
		private ToolBarButton tbbQkFloor5;
		private ToolBarButton tbbQkFloor6;
		private ToolBarButton tbbCloneFlr;
		private ToolBarButton separator2Button;
		private ContextMenu cmnCloneFloor;
		private ToolBarButton separator3Button;
		private ToolBarButton tbbQkUseAAL;
		private ToolBarButton tbbQkUsePTO;
		private ToolBarButton quickUseVButton;
		private ToolBarButton tbbUseN;
		private ContextMenu cmnSelUse;
		private ToolBarButton separator4Button;
		private ToolBarButton tbbLineNorm;
		private ToolBarButton tbbLineUse;
		private ToolBarButton separator5Button;
		private ToolBarButton tbbCopySel;
		private ToolBarButton tbbCharge;
		private ToolBarButton tbbStairs;
		private ToolBarButton tbbExtract;
		private ToolBarButton separator6Button;
		private ContextMenuStrip cmsExtractsCfg;
		private ToolBarButton tbbSearch;
		private System.ComponentModel.IContainer components;
		private ToolBarButton tbbDelete;
		private ToolBarButton tbbMoveText;
		private ToolBarButton tbbFacade;	
		private ToolBarButton tbbProperties;
		private ToolBarButton separator0Button;
		private ToolBarButton tbbAreaUse;
		private ToolBarButton tbbAreaInfo;
		private ContextMenu cmnLineNorm;
		private ContextMenu cmnLineUse;
		private MenuItem miLineUseDrw;
		private MenuItem miLineUseRec;
		private MenuItem miLineNormDrw;
		private MenuItem miLineNormRec;
		private ToolBarButton tbbUrbUnit;
		private ToolBarButton tbbUrbUnitDel;
		private MenuItem miLineNormBrk;
		private MenuItem miLineUseBrk;
		private ToolBarButton tbbCheck;
		private ToolBarButton tbbLineOps;
		private ContextMenu cmnLineOps;
		private MenuItem miLineOpsCopy;
		private MenuItem miLineOpsParallelPt;
		private MenuItem miLineOpsPerpendPt;
		private MenuItem miLineOpsExtendPt;
		private MenuItem miLineOpsExtendDi;
		private MenuItem menuItem1;
		private MenuItem miLineOpsOptBrk;
		private MenuItem miLineOpsRotate;
		private MenuItem miLineOpsMove;
		private MenuItem miLineOpsParallelDi;
		private ContextMenu cmnAreaUse;
		private MenuItem miAreaUsePoly;
		private MenuItem miAreaUseDiv;
		private MenuItem miLineOpsPerpendFr;
		private ToolBarButton tbbExportXML;
		private ToolBarButton tbbdoor;
		private ToolBarButton tbbCopro;
		#endregion

		#region Constructor
		public cCadsToolBar()
		{
			// Runs first so the controls exist before anything touches them; the controllers are
			// created afterwards and stay empty until Initialize calls LoadConfig.
			InitializeComponent();
			_FloorCtrl = new FloorController();
			_ToolCtrl = new ToolController();
			_ExtractCtrl = new ExtractionController();
			this.Text = ResourceHelper.GetString("Application.ExtName");
		}
		#endregion

		#region IMapExtension methods
		//Método de Inicialización de la extensión
		public override bool Initialize(IMapApplication oApplication)
		{
			// The application is stored before LoadConfig runs. Configuration problems are
			// reported in message boxes inside LoadConfig, so the return value comes from the base
			// class alone.
			_MapApplication = oApplication;
			LoadConfig();
			return base.Initialize (oApplication);
		}

		//Método de finalización de la extensión
		public override void Terminate()
		{
            // Only the application reference is dropped here; the controllers and their loaded
            // configuration stay in memory.
            _MapApplication = null;
            base.Terminate();
		}

		//Obtiene el nombre de la categoria de la extensión
		public override string GetCategoryName() 
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}

		//Obtiene la descripción de la extensión
		public override string GetDescription()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		//Obtiene el nombre de la extensión
		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		//Comportamiento de la extensión a la asociarse a una ventana
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// A window without a workspace is ignored: _MapWindow keeps its previous value and no
			// handlers are added, yet UpdateInterface and the base call below still run.
			if(oMapWnd != null && oMapWnd.Workspace != null)
			{
				this._MapWindow = oMapWnd;

				_MapWindow.OnChangeCurrentFeature	+= new cMapWndCtrl.ChangeCurrentFeatureEventHandler(MapWindow_OnChangeCurrentFeature); 
				_MapWindow.OnSearchedElements		+= new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements); 
				_MapWindow.OnSelectedElements		+= new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements); 
				_MapWindow.OnLoadedRecordsetExplorer += new cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(MapWindow_OnLoadedRecordsetExplorer);
				_MapWindow.KeyPress					+= new KeyPressEventHandler(MapWindow_KeyPress);

				if(this._MapWindow.Workspace != null)
				{
					_MapWindow.Workspace.OnAfterRenderWorkspace	+= new c3dWorkspace.AfterRenderWorkspace(MapWindowWkspace_OnAfterRenderWorkspace);  
				}

				// The floor controller gets the same window; DetachWindow releases it before the
				// event handlers are removed.
				_FloorCtrl.AttachWindow(oMapWnd);
				// This line fails with a null reference if Initialize has not stored the
				// application yet.
				_ToolCtrl.StatusPanel = _MapApplication.StatusMessagePanel;
			}
			this.UpdateInterface();
			base.AttachWindow (oMapWnd);
		}

		//Comportamiento de la extensión al desasociarse de una ventana
		public override void DetachWindow()
		{
			// Removal works with new delegate instances because delegates compare equal when they
			// share the same target and method. The handlers come off in the reverse order of
			// AttachWindow.
			if(this._MapWindow != null)
			{
				_FloorCtrl.DetachWindow();

				if(this._MapWindow.Workspace != null)
				{
					_MapWindow.Workspace.OnAfterRenderWorkspace	-= new c3dWorkspace.AfterRenderWorkspace(MapWindowWkspace_OnAfterRenderWorkspace);	
				}

				_MapWindow.KeyPress					-= new KeyPressEventHandler(MapWindow_KeyPress);
				_MapWindow.OnLoadedRecordsetExplorer-= new cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(MapWindow_OnLoadedRecordsetExplorer);
				_MapWindow.OnSelectedElements		-= new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements); 
				_MapWindow.OnSearchedElements		-= new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements); 
				_MapWindow.OnChangeCurrentFeature	-= new cMapWndCtrl.ChangeCurrentFeatureEventHandler(MapWindow_OnChangeCurrentFeature); 
				
				// The field is cleared before UpdateInterface so the refresh sees no attached
				// window.
				_MapWindow = null;
				this.UpdateInterface();
			}

			base.DetachWindow();
		}

		//Método para parsear los atributos de la extensión
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			// XPathNavigator.GetAttribute returns an empty string when the attribute is absent, so
			// a missing "Extraction" leaves the current target unchanged. For example,
			// Extraction="obra" calls SetCurrentTargetByName("obra").
			string sConfig = oXreader.GetAttribute("Extraction", string.Empty);
			if(sConfig != string.Empty)
			{
				_ExtractCtrl.SetCurrentTargetByName(sConfig);
			}
			base.ParseAttributeString (oXreader);
		}

		//Método para crear los atributos de la extensión
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			// The attribute is written only when a target is selected, which matches
			// ParseAttributeString skipping it when it is absent.
			if(_ExtractCtrl.CurrentTarget != null)
				oXwriter.WriteAttributeString("Extraction", _ExtractCtrl.CurrentTarget.Name);

			base.WriteAttributeString (oXwriter);
		}
		#endregion

		#region Auxiliary methods
		/// <summary>
		/// The file is opened first; failure there aborts everything. Each later section has its
		/// own try block, so a bad section shows a message and the following sections still load.
		/// </summary>
		private void LoadConfig()
		{
			XmlTextReader oReader;
			XmlDocument oConfig;
			XmlNodeList oNodesList;
			FloorDef oFloor;
			string sXPath, sConfigFile;

			#region Opening config file
			//Localizamos el fichero de configuración
			try
			{
				// The search order is the per-user application data folder, then the machine-wide
				// common application data folder, then Extensions\IxdaRel under the application
				// base directory. The last path is used even if it does not exist, and the load
				// failure then reaches the catch below.
				sConfigFile = System.IO.Path.Combine(Environment.GetFolderPath(
					Environment.SpecialFolder.ApplicationData),@"LORVETEC\IxdaRel\config.xml");
				if(!System.IO.File.Exists(sConfigFile))
				{ 
					sConfigFile = Path.Combine(Environment.GetFolderPath(
						Environment.SpecialFolder.CommonApplicationData),@"LORVETEC\IxdaRel\config.xml");
					if(!System.IO.File.Exists(sConfigFile))
					{
						sConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, 
							@"Extensions\IxdaRel\config.xml");
					}
				}
				
				//Abrimos y cargamos el documento XML del fichero de configuración
				oReader = new XmlTextReader(sConfigFile);
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				oReader.XmlResolver = null;
				oConfig = new XmlDocument();
				oConfig.Load(oReader);
			}
			catch (System.Exception oEx)
			{
				MessageBox.Show(oEx.Message, ResourceHelper.GetString("CToolBar.ConfigError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			#endregion

			#region Carga de plantas genéricas (pulsadores)
			try
			{
				// Only the first GenericFloors node that has all four attributes is used. One
				// floor is made for each integer from min to max, and none is made when min
				// exceeds max. Example: featurebase=1000, min=-2, max=6, leap=100 gives nine
				// floors; floor 3 gets FeatureBase 1000+3*100=1300 and FeatureExtent 100, and
				// floor -2 gets 800.
				sXPath = @"/Configuration/Floors/GenericFloors[@featurebase and @min and @max and @leap]";
				oNodesList = oConfig.DocumentElement.SelectNodes(sXPath);

				if(oNodesList.Count > 0)
				{
					int iFeatureBase, iMin, iMax, iLeap;

					// A non-numeric value throws here, before the loop, so no generic floor is
					// added and no menu item is created.
					iFeatureBase	= Convert.ToInt32(oNodesList[0].Attributes["featurebase"].Value);
					iMin			= Convert.ToInt32(oNodesList[0].Attributes["min"].Value);
					iMax			= Convert.ToInt32(oNodesList[0].Attributes["max"].Value);
					iLeap			= Convert.ToInt32(oNodesList[0].Attributes["leap"].Value);

					for(int i = iMin; i <= iMax; i++)
					{
						oFloor = new FloorDef();
						oFloor.IsGeneral		= false;
						oFloor.FloorName		= i.ToString();
						oFloor.FloorDesc		= "Planta " + i.ToString();
						oFloor.FeatureBase		= iFeatureBase + i * iLeap;
						oFloor.FeatureExtent	= iLeap;
						oFloor.Existing			= false;

						_FloorCtrl.AddFloor(oFloor);

						// Each generic floor also gets an entry in the floor selection menu,
						// tagged with its FloorDef so FloorMenuItems_Click can tell which floor
						// was picked.
						MenuItem oMenuItem		= new MenuItem();
						oMenuItem.Text			= oFloor.FloorDesc;
						oMenuItem.Tag			= oFloor;
						oMenuItem.Click			+= new System.EventHandler(FloorMenuItems_Click);

						cmnSelFloor.MenuItems.Add(oMenuItem);
					}
				}
			}
			catch (System.Exception oEx)
			{
				MessageBox.Show(oEx.Message, @"IxdaRel: error de configuración", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			#endregion

			#region Carga de plantas concretas
			try
			{
				// Only the first GeneralFloor node is read. Its feature range runs from the
				// smallest to the largest Feature id. Example: ids 5, 12 and 9 give FeatureBase 5
				// and FeatureExtent 12-5+1=8.
				sXPath		= @"/Configuration/Floors/GeneralFloor[@description]";
				oNodesList	= oConfig.DocumentElement.SelectNodes(sXPath);

				if(oNodesList.Count > 0)
				{				
					int iMin, iMax, iCurrent;

					// These are starting values for the min and max search; any Feature id
					// replaces them.
					iMin = 999999;
					iMax = 0;

					oFloor = new FloorDef();
					oFloor.IsGeneral = true;
					oFloor.FloorName = "gen";
					oFloor.FloorDesc = oNodesList[0].Attributes["description"].Value.Trim();
					oFloor.CloneTargets = new Dictionary<int, int>();
					foreach(XmlNode oNode in oNodesList[0].ChildNodes)
					{
						if(oNode.Name == "Feature")
						{
							iCurrent = Convert.ToInt32(oNode.Attributes["id"].Value);
							iMin = (iCurrent < iMin) ? iCurrent : iMin;
							iMax = (iCurrent > iMax) ? iCurrent : iMax; 
							// A clone target is recorded only when IsNumeric accepts the value. A
							// repeated Feature id makes Dictionary.Add throw, and because AddFloor
							// comes after the loop, the general floor is then not added at all.
							if((oNode.Attributes["clonetarget"] != null) && IsNumeric(oNode.Attributes["clonetarget"].Value))
							{
								oFloor.CloneTargets.Add(iCurrent, Convert.ToInt32(oNode.Attributes["clonetarget"].Value));
							}
						}
					}

					oFloor.FeatureBase = iMin;
					oFloor.FeatureExtent = iMax - iMin + 1;
					oFloor.Existing = false;
					
					_FloorCtrl.AddFloor(oFloor);
				}
			}
			catch (System.Exception oEx)
			{
				MessageBox.Show(oEx.Message, @"IxdaRel: error de configuración", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			#endregion

			#region Carga de las herramientas de edición
			// The quick-floor buttons are registered outside any try block, so they are registered
			// even when both floor sections failed.
			_FloorCtrl.AddButtonRange(new ToolBarButton[]{
															 									 this.tbbQkFloorGen,
																								 this.quickFloorUnder2Button,
																								 this.quickFloorUnder1Button,
																								 this.tbbQkFloor0,
																								 this.tbbQkFloor1,
																								 this.tbbQkFloor2,
																								 this.tbbQkFloor3,
																								 this.tbbQkFloor4,
																								 this.tbbQkFloor5,
																								 this.tbbQkFloor6});
	
			try
			{
				// Only Tool nodes that carry type, name, description and featureoffset are read.
				// One exception, such as a non-numeric featureoffset, stops all remaining tools,
				// but tools already added stay registered.
				sXPath		= @"/Configuration/Tools/Tool[@type and @name and @description and @featureoffset]";
				oNodesList	= oConfig.DocumentElement.SelectNodes(sXPath);

				foreach(XmlNode oNode in oNodesList)
				{
					ToolClass oTool = null;

					// An unrecognized type leaves oTool null, so the node is skipped without a
					// message. Drawing tools get the cross cursor, edittxt, caline and lineops get
					// the hand, and delete and ptarea get the arrow.
					switch(oNode.Attributes["type"].Value)
					{
						case @"utext":
							UseTextTool oUseTextTool = new UseTextTool();
							oUseTextTool.Name = oNode.Attributes["name"].Value;
							oUseTextTool.Description = oNode.Attributes["description"].Value;
							oUseTextTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oUseTextTool.ToolCursor = Cursors.Cross;
							if(oNode.Attributes["size"] != null) oUseTextTool.Size = Convert.ToInt32(oNode.Attributes["size"].Value);
							oTool = oUseTextTool;
							break;
						case @"atext":
							AutoTextTool oAutoTextTool = new AutoTextTool();
							oAutoTextTool.Name = oNode.Attributes["name"].Value;
							oAutoTextTool.Description = oNode.Attributes["description"].Value;
							oAutoTextTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oAutoTextTool.ToolCursor = Cursors.Cross;
							if(oNode.Attributes["size"] != null) oAutoTextTool.Size = Convert.ToInt32(oNode.Attributes["size"].Value);
							// AutoReqConfig is turned on only by the exact text "true"; any other
							// value leaves the default.
							if(oNode.Attributes["autoreq"] != null && oNode.Attributes["autoreq"].Value == "true") oAutoTextTool.AutoReqConfig = true;							
							oTool = oAutoTextTool;
							break;
						case @"line":
							LineTool oLineTool = new LineTool();
							oLineTool.Name = oNode.Attributes["name"].Value;
							oLineTool.Description = oNode.Attributes["description"].Value;
							oLineTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oLineTool.ToolCursor = Cursors.Cross;
							oTool = oLineTool;
							break;
						case @"cline":
							CLineTool oCLineTool = new CLineTool();
							oCLineTool.Name = oNode.Attributes["name"].Value;
							oCLineTool.Description = oNode.Attributes["description"].Value;
							oCLineTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oCLineTool.ToolCursor = Cursors.Cross;
							oTool = oCLineTool;
							break;
						case @"crline":
							CRecodLineTool oCRecouLineTool = new CRecodLineTool();
							oCRecouLineTool.Name = oNode.Attributes["name"].Value;
							oCRecouLineTool.Description = oNode.Attributes["description"].Value;
							oCRecouLineTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oCRecouLineTool.ToolCursor = Cursors.Cross;
							oTool = oCRecouLineTool;
							break;
						case @"fline":
							// A facade tool needs all three extra feature attributes. If any is
							// missing, the break leaves oTool null and the tool is skipped
							// silently. textsize is parsed as a double, unlike the integer size
							// used by the text tools.
							if((oNode.Attributes["lentxtfeature"] != null) && 
								(oNode.Attributes["arrowfeature"] != null) && 
								(oNode.Attributes["strtxtfeature"] != null))
							{
								FacadeLineTool oFacadeTool = new FacadeLineTool();
								oFacadeTool.Name = oNode.Attributes["name"].Value;
								oFacadeTool.Description = oNode.Attributes["description"].Value;
								oFacadeTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
								oFacadeTool.LengthTextFeature = Convert.ToInt32(oNode.Attributes["lentxtfeature"].Value);
								oFacadeTool.ArrowFeature = Convert.ToInt32(oNode.Attributes["arrowfeature"].Value);
								oFacadeTool.StreetTextFeature = Convert.ToInt32(oNode.Attributes["strtxtfeature"].Value);
								oFacadeTool.ToolCursor = Cursors.Cross;
								if(oNode.Attributes["textsize"] != null) oFacadeTool.TextSize = Convert.ToDouble(oNode.Attributes["textsize"].Value);
								oTool = oFacadeTool;
							}
							break;
						case "edittxt":
							EditTextTool oEditTextTool = new EditTextTool();
							oEditTextTool.Name = oNode.Attributes["name"].Value;
							oEditTextTool.Description = oNode.Attributes["description"].Value;
							oEditTextTool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oEditTextTool.ToolCursor = Cursors.Hand;
							oTool = oEditTextTool;
							break;
						case "delete":
							DeleteTool oDELETETool = new DeleteTool();
							oDELETETool.Name = oNode.Attributes["name"].Value;
							oDELETETool.Description = oNode.Attributes["description"].Value;
							oDELETETool.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oDELETETool.ToolCursor = Cursors.Arrow;
							oTool = oDELETETool;
							break;
						case "caline":
							CAreaLine oCAreaLine = new CAreaLine();
							oCAreaLine.Name = oNode.Attributes["name"].Value;
							oCAreaLine.Description = oNode.Attributes["description"].Value;
							oCAreaLine.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oCAreaLine.ToolCursor = Cursors.Hand;
							oTool = oCAreaLine;
							break;
						case "lineops":
							LineOperator oLineOps = new LineOperator();
							oLineOps.Name = oNode.Attributes["name"].Value;
							oLineOps.Description = oNode.Attributes["description"].Value;
							oLineOps.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oLineOps.ToolCursor = Cursors.Hand;
							oTool = oLineOps;
							break;
						case "ptarea":
							PointArea oPtArea = new PointArea();
							oPtArea.Name = oNode.Attributes["name"].Value;
							oPtArea.Description = oNode.Attributes["description"].Value;
							oPtArea.FeatureOffset = Convert.ToInt32(oNode.Attributes["featureoffset"].Value);
							oPtArea.ToolCursor = Cursors.Arrow;
							oTool = oPtArea;
							break;
					}

					if(oTool != null)
					{
						// Both floor permissions are granted only by the exact value "true", so
						// "True" or "1" leaves them at their defaults.
						if(oNode.Attributes["allowgeneralf"] != null && oNode.Attributes["allowgeneralf"].Value == "true")
							oTool.AllowGeneralFloor = true;
						if(oNode.Attributes["allowgenericf"] != null && oNode.Attributes["allowgenericf"].Value == "true")
							oTool.AllowGenericFloor = true;

						#region Carga de las opciones de la herramienta
						// The letter submenus are kept sorted by key, so they are appended to the
						// use menu in alphabetical order whatever their order in the file.
						SortedDictionary<string, MenuItem> oSubMenus = new SortedDictionary<string, MenuItem>();
						MenuItem oSpecialMenuItem = new MenuItem("Especiales");

						foreach(XmlNode oChild in oNode.ChildNodes)
						{
							// Every Option with a value and a description is registered with the
							// tool as the trimmed value paired with its uppercase form. Only a
							// tool named exactly "use" also gets menu entries.
							if(oChild.Name == "Option" && oChild.Attributes["value"] != null && oChild.Attributes["description"] != null)
							{
								String sValue = oChild.Attributes["value"].Value.Trim();
								String sDescription = oChild.Attributes["description"].Value.Trim();

								oTool.AddOption(sValue, sValue.ToUpper());

								if(oTool.Name == @"use")
								{
									MenuItem oMenuItem		= new MenuItem();
									oMenuItem.Tag			= sValue.ToUpper();
									// PadRight(3) lines up codes of up to three characters before
									// the tab. The tag holds the uppercase code that
									// UseMenuItems_Click receives.
									oMenuItem.Text			= sValue.PadRight(3) + "\t   " + sDescription;
									oMenuItem.Click			+= new System.EventHandler(UseMenuItems_Click);

									// Placement rules: main="true" puts the entry at the top level
									// of the use menu, and special="true" puts it under
									// "Especiales". Otherwise a value starting with a letter from
									// A to Z goes into that letter's submenu. Any other first
									// character registers the option but creates no menu entry.
									if(oChild.Attributes["main"] != null && oChild.Attributes["main"].Value == "true")
									{
										cmnSelUse.MenuItems.Add(oMenuItem);
									}
									else if(oChild.Attributes["special"] != null && oChild.Attributes["special"].Value == "true")
									{
										oSpecialMenuItem.MenuItems.Add(oMenuItem);
									}
									else if(sValue.Substring(0, 1).ToUpper().CompareTo("A") >= 0 && sValue.Substring(0, 1).ToUpper().CompareTo("Z") <= 0)
									{
										MenuItem oMenu;

										if(oSubMenus.ContainsKey(sValue.Substring(0, 1).ToUpper()))
										{
											oMenu = oSubMenus[sValue.Substring(0, 1).ToUpper()];
										}
										else
										{
											oMenu = new MenuItem();
											oMenu.Text = sValue.Substring(0, 1).ToUpper() + @"...";
											oSubMenus.Add(sValue.Substring(0, 1).ToUpper(), oMenu);
										}
										oMenu.MenuItems.Add(oMenuItem);
									}
								}
							}
						}

						// Separators and submenus are appended only when they have content, placed
						// after the main entries that were added while reading.
						if(oSpecialMenuItem.MenuItems.Count > 0)
						{
							cmnSelUse.MenuItems.Add(new MenuItem(@"-"));
							cmnSelUse.MenuItems.Add(oSpecialMenuItem);
						}

						if(oSubMenus.Count > 0)
						{
							cmnSelUse.MenuItems.Add(new MenuItem(@"-"));
							foreach(MenuItem oMenu in oSubMenus.Values)
							{
								cmnSelUse.MenuItems.Add(oMenu);
							}
						}

						#endregion

						_ToolCtrl.AddTool(oTool);
					}
				}				
			}
			catch (System.Exception oEx)
			{
				MessageBox.Show(oEx.Message, @"IxdaRel: error de configuración", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Tool buttons are registered even if the tool section failed. The floor controller is
			// linked only after both controllers are filled.
			_ToolCtrl.AddButtonRange(new ToolBarButton[]{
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
															this.tbbLineNorm,
															this.tbbLineUse,
															this.tbbAreaUse,
															this.tbbLineOps,
															this.tbbMoveText,
															this.tbbDelete,
															this.tbbAreaInfo });
			_ToolCtrl.AttachFloorController(_FloorCtrl);

		
			#endregion

			#region Carga de la configuración de las transferencias
			try
			{
				// Each type's transform file is resolved under Extensions\IxdaRel in the
				// application base directory, not the folder where config.xml was found. Types for
				// which LoadTransformsConfig returns null are dropped. Name and description always
				// come from config.xml.
				sXPath		= @"/Configuration/ExtractionTypes/ExtractionType[@name and @description and @configfile]";
				oNodesList	= oConfig.DocumentElement.SelectNodes(sXPath);

				foreach(XmlNode oNode in oNodesList)
				{
					ExtractionType oType;

					oType = LoadTransformsConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, 
						@"Extensions\IxdaRel\" + oNode.Attributes["configfile"].Value.ToString()));

					if(oType != null)
					{
						oType.Name = oNode.Attributes["name"].Value;
						oType.Description	= oNode.Attributes["description"].Value;
						_ExtractCtrl.AddType(oType);
					}
				}

				// The menu is cleared before it is refilled. Each target is added to the
				// controller with its type name, and its menu entry is checked only when it is
				// already the controller's current target.
				cmsExtractsCfg.Items.Clear();
				sXPath		= @"/Configuration/Extractions/Extraction[@name and @type and @description and @targetdir]";
				oNodesList	= oConfig.DocumentElement.SelectNodes(sXPath);

				foreach(XmlNode oNode in oNodesList)
				{
					ExtractionTarget oTarget = new ExtractionTarget();
					oTarget.Name = oNode.Attributes["name"].Value;
					oTarget.Description	= oNode.Attributes["description"].Value;
					oTarget.TargetDir = oNode.Attributes["targetdir"].Value;
					_ExtractCtrl.AddTarget(oTarget, oNode.Attributes["type"].Value);

					ToolStripMenuItem oMenuItem = new ToolStripMenuItem();
					oMenuItem.Name = oTarget.Name;
					oMenuItem.Text = oTarget.Description;
					oMenuItem.Tag = oTarget;
					oMenuItem.Click += new EventHandler(ExtractCfgMenuItem_Click);
					oMenuItem.Checked = (_ExtractCtrl.CurrentTarget == oTarget);
					cmsExtractsCfg.Items.Add(oMenuItem);
				}
				// Having no targets only produces a warning; the toolbar still loads.
				if(_ExtractCtrl.GetTargetsCount() == 0)
				{
					MessageBox.Show("No hay definido ningún modelo de extracción válido en la\n" + 
						"configuración de la extensión.", @"IxdaRel", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (System.Exception oEx)
			{
				MessageBox.Show(oEx.Message, @"IxdaRel: error de configuración", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Any failure in this section clears the current target, so WriteAttributeString
				// will then write no Extraction attribute.
				_ExtractCtrl.SetCurrentTarget(null);
			}
			#endregion		
		}
		#endregion	
	}
}
