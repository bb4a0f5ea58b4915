/*
 * Provides a dockable Windows Forms panel that plugs into the map application and edits parcel
 * sketches. Setting ConfigFile reads an XML file that names DLLs, then builds controllers, a
 * parcel provider with its format provider, the floor list and the tool sets from classes found in
 * those DLLs. When a map window attaches, the panel keeps one workspace manager per workspace
 * Guid. That manager shows the provider's parcel contours as a temporary layer and holds the
 * current parcel, whose GIS file is opened as a second temporary layer. Initialize must run before
 * AttachWindow, and the main buttons are enabled only while a window is attached and a
 * configuration is loaded.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine.Extensions.JalreTec;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Data;
using LORVETEC.Persistency;
using LORVETEC.Utils;

namespace LORVETEC.Controls.MapEngine.Extensions
{	
	/// <summary>
	/// IMapExtension is used here as a base class: it supplies Dispose, the overridden lifecycle
	/// methods, DockableAreas and DockPanel that this editor calls into.
	/// </summary>
	public class cCroquisEditor :  IMapExtension
	{
		#region constructors
		public cCroquisEditor()
		{
			// Must run first, since it creates m_btNewFloor, which the next lines use.
			InitializeComponent();

			m_btNewFloor.DropDown.ItemClicked +=new ToolStripItemClickedEventHandler(DropDown_ItemClicked);
			m_btNewFloor.DropDown.Text = "Aaaamparo";
			m_btNewFloor.DropDown.Items.Add("Chocolate");
		}
		#endregion

		#region propiedades y métodos para serialización, deserialización e inicialización
		/// <summary>
		/// Disposes the designer container, which owns the image list; the toolbars and list are
		/// released through the form's own control tree in base.Dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private IContainer components = null;

		#region Código generado por el Diseñador de Windows Forms

		/// <summary> 
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cCroquisEditor));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.m_btConfig = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_btSearchParcel = new System.Windows.Forms.ToolStripButton();
			this.m_btSelectParcel = new System.Windows.Forms.ToolStripButton();
			this.m_btNewParcel = new System.Windows.Forms.ToolStripButton();
			this.m_stMain = new System.Windows.Forms.GroupBox();
			this.m_lvFloors = new System.Windows.Forms.ListView();
			this.m_ilImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_tbFloors = new System.Windows.Forms.ToolStrip();
			this.m_btNextFloor = new System.Windows.Forms.ToolStripButton();
			this.m_btPrevFloor = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_btNewFloor = new System.Windows.Forms.ToolStripSplitButton();
			this.m_btRemoveFloor = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_btShowFloorToolbar = new System.Windows.Forms.ToolStripButton();
			this.m_btShowUnitsToolbar = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.m_stMain.SuspendLayout();
			this.m_tbFloors.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btConfig,
            this.toolStripSeparator1,
            this.m_btSearchParcel,
            this.m_btSelectParcel,
            this.m_btNewParcel});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(315, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "m_tbMainToolBar";
			// 
			// m_btConfig
			// 
			this.m_btConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btConfig.Image = global::JalreTec.Properties.Resources.Properties;
			this.m_btConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btConfig.Name = "m_btConfig";
			this.m_btConfig.Size = new System.Drawing.Size(23, 22);
			this.m_btConfig.Text = "Configuración...";
			this.m_btConfig.Click += new System.EventHandler(this.m_btConfig_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// m_btSearchParcel
			// 
			this.m_btSearchParcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btSearchParcel.Image = global::JalreTec.Properties.Resources.Find;
			this.m_btSearchParcel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btSearchParcel.Name = "m_btSearchParcel";
			this.m_btSearchParcel.Size = new System.Drawing.Size(23, 22);
			this.m_btSearchParcel.Text = "Buscar Parcela";
			this.m_btSearchParcel.Click += new System.EventHandler(this.m_btSearchParcel_Click);
			// 
			// m_btSelectParcel
			// 
			this.m_btSelectParcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btSelectParcel.Image = global::JalreTec.Properties.Resources.SelectClick;
			this.m_btSelectParcel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btSelectParcel.Name = "m_btSelectParcel";
			this.m_btSelectParcel.Size = new System.Drawing.Size(23, 22);
			this.m_btSelectParcel.Text = "Seleccinar Parcela";
			this.m_btSelectParcel.Click += new System.EventHandler(this.m_btSelectParcel_Click);
			// 
			// m_btNewParcel
			// 
			this.m_btNewParcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btNewParcel.Image = global::JalreTec.Properties.Resources.NewDoc;
			this.m_btNewParcel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btNewParcel.Name = "m_btNewParcel";
			this.m_btNewParcel.Size = new System.Drawing.Size(23, 22);
			this.m_btNewParcel.Text = "Digitalizar Nuevo Croquis";
			this.m_btNewParcel.Click += new System.EventHandler(this.m_btNewParcel_Click);
			// 
			// m_stMain
			// 
			this.m_stMain.Controls.Add(this.m_lvFloors);
			this.m_stMain.Controls.Add(this.m_tbFloors);
			this.m_stMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stMain.Location = new System.Drawing.Point(0, 25);
			this.m_stMain.Name = "m_stMain";
			this.m_stMain.Size = new System.Drawing.Size(315, 137);
			this.m_stMain.TabIndex = 1;
			this.m_stMain.TabStop = false;
			this.m_stMain.Text = "Plantas de la Parcela";
			// 
			// m_lvFloors
			// 
			this.m_lvFloors.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lvFloors.FullRowSelect = true;
			this.m_lvFloors.GridLines = true;
			this.m_lvFloors.HideSelection = false;
			this.m_lvFloors.Location = new System.Drawing.Point(3, 41);
			this.m_lvFloors.MultiSelect = false;
			this.m_lvFloors.Name = "m_lvFloors";
			this.m_lvFloors.Size = new System.Drawing.Size(309, 93);
			this.m_lvFloors.SmallImageList = this.m_ilImageList;
			this.m_lvFloors.TabIndex = 0;
			this.m_lvFloors.UseCompatibleStateImageBehavior = false;
			this.m_lvFloors.View = System.Windows.Forms.View.Details;
			this.m_lvFloors.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_lvFloors_ItemSelectionChanged);
			// 
			// m_ilImageList
			// 
			this.m_ilImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.m_ilImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.m_ilImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_tbFloors
			// 
			this.m_tbFloors.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btNextFloor,
            this.m_btPrevFloor,
            this.toolStripSeparator2,
            this.m_btNewFloor,
            this.m_btRemoveFloor,
            this.toolStripSeparator3,
            this.m_btShowFloorToolbar,
            this.m_btShowUnitsToolbar});
			this.m_tbFloors.Location = new System.Drawing.Point(3, 16);
			this.m_tbFloors.Name = "m_tbFloors";
			this.m_tbFloors.Size = new System.Drawing.Size(309, 25);
			this.m_tbFloors.TabIndex = 1;
			this.m_tbFloors.Text = "toolStrip2";
			// 
			// m_btNextFloor
			// 
			this.m_btNextFloor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btNextFloor.Image = global::JalreTec.Properties.Resources.Up;
			this.m_btNextFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btNextFloor.Name = "m_btNextFloor";
			this.m_btNextFloor.Size = new System.Drawing.Size(23, 22);
			this.m_btNextFloor.Text = "Subir Planta";
			this.m_btNextFloor.Click += new System.EventHandler(this.m_btNextFloor_Click);
			// 
			// m_btPrevFloor
			// 
			this.m_btPrevFloor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btPrevFloor.Image = global::JalreTec.Properties.Resources.Down;
			this.m_btPrevFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btPrevFloor.Name = "m_btPrevFloor";
			this.m_btPrevFloor.Size = new System.Drawing.Size(23, 22);
			this.m_btPrevFloor.Text = "Bajar Planta";
			this.m_btPrevFloor.Click += new System.EventHandler(this.m_btPrevFloor_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// m_btNewFloor
			// 
			this.m_btNewFloor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btNewFloor.Image = global::JalreTec.Properties.Resources.plus;
			this.m_btNewFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btNewFloor.Name = "m_btNewFloor";
			this.m_btNewFloor.Size = new System.Drawing.Size(32, 22);
			this.m_btNewFloor.Text = "Añadir Nueva Planta";
			this.m_btNewFloor.ButtonClick += new System.EventHandler(this.m_btNewFloor_ButtonClick);
			// 
			// m_btRemoveFloor
			// 
			this.m_btRemoveFloor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_btRemoveFloor.Image = global::JalreTec.Properties.Resources.minus;
			this.m_btRemoveFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btRemoveFloor.Name = "m_btRemoveFloor";
			this.m_btRemoveFloor.Size = new System.Drawing.Size(23, 22);
			this.m_btRemoveFloor.Text = "Eliminar Planta";
			this.m_btRemoveFloor.Click += new System.EventHandler(this.m_btRemoveFloor_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// m_btShowFloorToolbar
			// 
			this.m_btShowFloorToolbar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.m_btShowFloorToolbar.Image = global::JalreTec.Properties.Resources.ToolBar;
			this.m_btShowFloorToolbar.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btShowFloorToolbar.Name = "m_btShowFloorToolbar";
			this.m_btShowFloorToolbar.Size = new System.Drawing.Size(41, 22);
			this.m_btShowFloorToolbar.Text = "Planta";
			this.m_btShowFloorToolbar.Click += new System.EventHandler(this.m_btShowFloorToolbar_Click);
			// 
			// m_btShowUnitsToolbar
			// 
			this.m_btShowUnitsToolbar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.m_btShowUnitsToolbar.Image = global::JalreTec.Properties.Resources.ToolBar;
			this.m_btShowUnitsToolbar.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_btShowUnitsToolbar.Name = "m_btShowUnitsToolbar";
			this.m_btShowUnitsToolbar.Size = new System.Drawing.Size(55, 22);
			this.m_btShowUnitsToolbar.Text = "Unidades";
			this.m_btShowUnitsToolbar.Click += new System.EventHandler(this.m_btShowUnitsToolbar_Click);
			// 
			// cCroquisEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(315, 162);
			this.Controls.Add(this.m_stMain);
			this.Controls.Add(this.toolStrip1);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft) | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "cCroquisEditor";
			this.Text = "Edición de Croquis";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.m_stMain.ResumeLayout(false);
			this.m_stMain.PerformLayout();
			this.m_tbFloors.ResumeLayout(false);
			this.m_tbFloors.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.GroupBox m_stMain;
		private System.Windows.Forms.ListView m_lvFloors;
		private System.Windows.Forms.ToolStrip m_tbFloors;
		private System.Windows.Forms.ImageList m_ilImageList;
		private System.Windows.Forms.ToolStripButton m_btConfig;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton m_btNextFloor;
		private System.Windows.Forms.ToolStripButton m_btPrevFloor;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSplitButton m_btNewFloor;
		private System.Windows.Forms.ToolStripButton m_btRemoveFloor;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton m_btNewParcel;
		private System.Windows.Forms.ToolStripButton m_btSearchParcel;
		private System.Windows.Forms.ToolStripButton m_btSelectParcel;
		private System.Windows.Forms.ToolStripButton m_btShowFloorToolbar;
		private System.Windows.Forms.ToolStripButton m_btShowUnitsToolbar;
		#endregion

		/// <summary>
		/// Set only while AttachWindow holds a map window that has a workspace; null otherwise, and
		/// RefreshDialog and MapInvalidate test it.
		/// </summary>
		internal cMapWndCtrl m_oMapWND = null;
		IMapApplication m_oApplication = null;
		/// <summary>
		/// Created by Initialize and cleared by Terminate, so AttachWindow depends on Initialize
		/// having run first. Keyed by workspace Guid, so a workspace that is attached again gets
		/// back its manager and its current parcel.
		/// </summary>
		Dictionary<Guid, cWorkspaceManager> m_mWorkspaceManagers = null;
		/// <summary>
		/// The manager for the attached workspace only; DetachWindow sets it to null but leaves it
		/// in the dictionary.
		/// </summary>
		cWorkspaceManager m_oWorkspaceManager = null;
		

		string m_configFileName = "";
		/// <summary>
		/// Becomes true only when a ConfigFile assignment commits. It gates RefreshDialog and
		/// whether WriteAttributeString saves the file name.
		/// </summary>
		bool m_bConfigLoaded = false;

		cFloorToolBar m_oFloorToolBar = null;
		cUnitToolBar m_oUnitToolBar = null;
        #endregion

		/// <summary>
		/// Every field from here to m_mUnitTools is replaced together when the full provider chain
		/// in ConfigFile succeeds, so they always come from the same file.
		/// </summary>
		IParcelProvider m_piParcelProvider = null;
		Dictionary<int, cFloorInfo> m_mAvailableFloors = null;
		Dictionary<int, cToolBase> m_mGeneralFloorTools = null;
		Dictionary<int, cToolBase> m_mStandardFloorTools = null;
		Dictionary<int, cToolBase> m_mUnitTools = null;
		/// <summary>
		/// The one tool whose button is checked, kept by oTool_OnToolSelected so that at most one
		/// tool stays selected at a time.
		/// </summary>
		cToolBase m_oSelectedTool = null;

		#region accesores
		public string ConfigFile
		{ 
			get { return m_configFileName; }
			// The configuration is read all-or-nothing into locals and committed only when every
			// step succeeds. Any step that returns null leaves the previous provider, floors and
			// tools in place, and the mismatch check below then throws, unless the file names
			// controllers, which are then taken alone. Assigning the current name again returns
			// early without rereading the file.
			set 
			{ 
				if (m_configFileName == value)
					return;

				XPathDocument oIndexDoc = new XPathDocument(value);
				XPathNavigator oNavigator = oIndexDoc.CreateNavigator();
				XPathNodeIterator oIterator = oNavigator.Select("/CROQUISCONFIG");
				if (oIterator.MoveNext())
				{
					XPathNavigator oMainNavigator = oIterator.Current;

					//stores temporals
					IParcelProvider piParcelProvider = null;
					IFormatProvider piFormatProvider = null;
					Dictionary<int, cFloorInfo> mFloorInfo = null;
					Dictionary<int, cToolBase> mGeneralFloorTools = null;
					Dictionary<int, cToolBase> mStandardFloorTools = null;
					Dictionary<int, cToolBase> mUnitTools = null;

					//reads the information!!
					List<cControllerBase> lControllers = ReadControllers(oMainNavigator);

					//reading parcel provider
					piParcelProvider = ReadParcelProvider(oMainNavigator);
					if (piParcelProvider != null)
					{
						//reading croqis format
						piFormatProvider = ReadFormatProvider(oMainNavigator);
						if (piFormatProvider != null)
						{
							//reading available floors
							mFloorInfo = ReadAvailableFloors(oMainNavigator);
							if (mFloorInfo != null)
							{
								
								Dictionary<int, cToolBase> mTempTools = ReadAvailableTools(oMainNavigator);
								if (mTempTools != null)
								{
									mGeneralFloorTools = ReadTools(oMainNavigator, mTempTools, "PLANTAGENERAL");
									if (mGeneralFloorTools != null)
									{
										mStandardFloorTools = ReadTools(oMainNavigator, mTempTools, "PLANTASIGNIFICATIVA");
										if (mStandardFloorTools != null)
										{
											mUnitTools = ReadTools(oMainNavigator, mTempTools, "UNIDADURBANA");
											if (mUnitTools != null)
											{
												m_configFileName = value;
												m_bConfigLoaded = true;

												m_piParcelProvider = piParcelProvider;
												m_piParcelProvider.FormatProvider = piFormatProvider;
												m_mAvailableFloors = mFloorInfo;
												m_mGeneralFloorTools = mGeneralFloorTools;
												m_mStandardFloorTools = mStandardFloorTools;
												m_mUnitTools = mUnitTools;
											}
										}
									}
								}
							}
						}
					}

					// A file that names controllers is accepted for them even without the
					// provider chain; they read their own nodes of it.
					if (lControllers.Count > 0)
					{
						m_configFileName = value;
						m_bConfigLoaded = true;
						SetControllers(lControllers, oMainNavigator);
					}
				}

				if (value != m_configFileName)
				{
					throw new Exception(ResourceHelper.GetString("WrongConfigFile"));
				}
				else
				{
					// Managers that do not exist yet get the provider later, when AttachWindow
					// creates them.
					if (m_oWorkspaceManager != null && m_piParcelProvider != null)
						m_oWorkspaceManager.ParcelProvider = m_piParcelProvider;

					RefreshDialog();
				}
			}
		}
		#endregion

		#region controladores
		iFloorController m_oFloorController = null;
		cAlphanumericControllerBase m_oAlphanumericController = null;
		iExtractionController m_oExtractionController = null;
		/// <summary>
		/// Registration order, which SetControllers makes: extraction, floor and alphanumeric roles
		/// first, then the remaining controllers.
		/// </summary>
		List<cControllerBase> m_lControllers = new List<cControllerBase>();
		/// <summary>
		/// Present only for controllers that InitController has started, so a missing key means the
		/// controller still waits for a map window.
		/// </summary>
		Dictionary<cControllerBase, ToolStrip> m_mControllerBars = new Dictionary<cControllerBase, ToolStrip>();

		public iFloorController FloorController { get { return m_oFloorController; } }
		public cAlphanumericControllerBase AlphanumericController { get { return m_oAlphanumericController; } }
		public iExtractionController ExtractionController { get { return m_oExtractionController; } }
		internal IMapApplication MapApplication { get { return m_oApplication; } }

		/// <summary>
		/// Los controladores de las DLL de los nodos CONTROLADOR: cada clase de la DLL derivada de
		/// cControllerBase (GetProvider).
		/// </summary>
		List<cControllerBase> ReadControllers(XPathNavigator oMainNavigator)
		{
			// Each CONTROLADOR node adds every class in its DLL that derives from cControllerBase.
			// A node whose DLL fails to load adds nothing.
			List<cControllerBase> lControllers = new List<cControllerBase>();
			XPathNodeIterator oIterator = oMainNavigator.Select("./CONTROLADOR");
			while (oIterator.MoveNext())
			{
				foreach (object oController in GetProvider(oIterator.Current.GetAttribute("Path", ""), typeof(cControllerBase)))
					lControllers.Add((cControllerBase)oController);
			}
			return lControllers;
		}

		/// <summary>
		/// El primero de cada clase (extracción, plantas, alfanumérico) es el del editor; luego cada
		/// controlador lee su configuración y se registran en ese orden, los demás detrás.
		/// </summary>
		void SetControllers(List<cControllerBase> lControllers, XPathNavigator oMainNavigator)
		{
			// Previous controllers are destroyed and their bars disposed before the new list is
			// taken, so reloading a configuration never leaves two sets running.
			foreach (cControllerBase oController in m_lControllers)
			{
				oController.Destroy();
				if (m_mControllerBars.ContainsKey(oController))
					m_mControllerBars[oController].Dispose();
			}
			m_lControllers.Clear();
			m_mControllerBars.Clear();
			m_oFloorController = null;
			m_oAlphanumericController = null;
			m_oExtractionController = null;

			foreach (cControllerBase oController in lControllers)
			{
				oController.m_oCroquisEditor = this;
				// else-if makes each controller fill at most one role, tried in the order
				// extraction, floor, alphanumeric. Only the first candidate for each role is
				// taken.
				if (m_oExtractionController == null && oController is iExtractionController)
					m_oExtractionController = (iExtractionController)oController;
				else if (m_oFloorController == null && oController is iFloorController)
					m_oFloorController = (iFloorController)oController;
				else if (m_oAlphanumericController == null && oController is cAlphanumericControllerBase)
					m_oAlphanumericController = (cAlphanumericControllerBase)oController;
			}
			// Every controller reads its settings before any is registered, so one started by
			// RegisterCustomController already has its configuration.
			foreach (cControllerBase oController in lControllers)
				oController.LoadFromXML(ePersistencyContext.Global, oMainNavigator);
			foreach (object oController in new object[] { m_oExtractionController, m_oFloorController, m_oAlphanumericController })
			{
				if (oController != null)
					RegisterCustomController((cControllerBase)oController);
			}
			foreach (cControllerBase oController in lControllers)
			{
				// Skips the role controllers registered just above, so none is added twice.
				if (!m_lControllers.Contains(oController))
					RegisterCustomController(oController);
			}
		}

		/// <summary>
		/// Da de alta un controlador; con una ventana de mapa adjunta se inicia ya, si no al
		/// adjuntarla.
		/// </summary>
		public void RegisterCustomController(cControllerBase oController)
		{
			m_lControllers.Add(oController);
			// Without a window the controller only waits in the list. SetControllersWindow starts
			// it when a window attaches.
			if (m_oMapWND != null)
				InitController(oController);
		}

		void InitController(cControllerBase oController)
		{
			ToolStrip oBar = new ToolStrip();
			oBar.Dock = DockStyle.Top;
			// The bar is stored before Init, so RefreshControllerBar finds it from Init onward.
			// For a controller without a bar, RefreshControllerBar returns without doing anything.
			m_mControllerBars[oController] = oBar;
			Controls.Add(oBar);
			oController.Init(m_oApplication as LORVETEC.Controls.Editor.IApplication, this);
			RefreshControllerBar(oController);
		}

		/// <summary>Una barra por controlador con sus órdenes.</summary>
		internal void RefreshControllerBar(cControllerBase oController)
		{
			ToolStrip oBar;
			if (!m_mControllerBars.TryGetValue(oController, out oBar))
				return;
			// Rebuilt from scratch on each call from the controller's current Commands; the bar
			// hides when it has no items.
			oBar.Items.Clear();
			foreach (cCommand oCommand in oController.Commands)
				oBar.Items.Add(oCommand.GetItem());
			oBar.Visible = oBar.Items.Count > 0;
		}

		/// <summary>Los controladores siguen a la ventana adjunta; los nuevos se inician.</summary>
		void SetControllersWindow()
		{
			// Iterates a snapshot because controller Init receives this editor and may register
			// more controllers while the loop runs.
			foreach (cControllerBase oController in m_lControllers.ToArray())
			{
				if (!m_mControllerBars.ContainsKey(oController))
				{
					// On detach, controllers never started stay unstarted. Started ones get
					// MapWindow set to null at the else branch.
					if (m_oMapWND != null)
						InitController(oController);
				}
				else
					oController.MapWindow = m_oMapWND;
			}
		}
		#endregion

		#region readers


		IParcelProvider ReadParcelProvider(XPathNavigator oMainNavigator)
		{
			IParcelProvider providerRes = null;
			// Reads the same CONTROLADOR nodes as ReadControllers, but only the first one,
			// scanning its DLL again for IParcelProvider classes. GetProvider creates fresh
			// instances on each scan.
			XPathNodeIterator oIterator = oMainNavigator.Select("./CONTROLADOR");
			if (oIterator.MoveNext())
			{
				string path = oIterator.Current.GetAttribute("Path", "");
				List<object> listProviders = GetProvider(path, typeof(IParcelProvider));
				foreach (object oCandidate in listProviders)
				{
					IParcelProvider provider = oCandidate as IParcelProvider;
					if (provider != null)
					{
						// The first candidate whose Init accepts the node wins. If none does, the
						// method returns null and the configuration chain stops.
						if (provider.Init(this, oIterator.Current))
						{
							providerRes = provider;
							break;
						}
					}
				}
			}

			return providerRes;
		}

		IFormatProvider ReadFormatProvider(XPathNavigator oMainNavigator)
		{
			IFormatProvider providerRes = null;
			// Same first-accepting-candidate rule as ReadParcelProvider, applied to the first
			// FORMATO node.
			XPathNodeIterator oIterator = oMainNavigator.Select("./FORMATO");
			if (oIterator.MoveNext())
			{
				string path = oIterator.Current.GetAttribute("Path", "");
				List<object> listProviders = GetProvider(path, typeof(IFormatProvider));
				foreach (object oCandidate in listProviders)
				{
					IFormatProvider provider = oCandidate as IFormatProvider;
					if (provider != null)
					{
						if (provider.Init(this, oIterator.Current))
						{
							providerRes = provider;
							break;
						}
					}
				}
			}

			return providerRes;
		}

		List<object> GetProvider(string assemblyName, Type oType)
		{
			List<object> listProviders = new List<object>();
			// A bare name such as "Parcels" becomes "Parcels.dll".
			if (!Path.HasExtension(assemblyName))
				assemblyName += ".dll";

			// A name not found relative to the current directory is looked up in a folder named
			// after the path FileUtils.GetAssemblyPath returns, beside it: for "dir\Map.exe" the
			// result is "dir\Map\Parcels.dll".
			if (!File.Exists(assemblyName))
			{
				string path = FileUtils.GetAssemblyPath();
				assemblyName = Path.GetDirectoryName(path) + "\\" + Path.GetFileNameWithoutExtension(path) + "\\" +  assemblyName;
			}
			try
			{
				// Every class in the assembly is instantiated and kept only if it is an instance
				// of oType. A class whose creation throws is skipped alone.
				Assembly oAssembly = System.Reflection.Assembly.LoadFile(Path.GetFullPath(assemblyName));                        
				Type[] oTypes = oAssembly.GetTypes();    
                    
				 foreach(Type oAssObject in oTypes) 
                    { 
                        try
                        {
                            if (oAssObject.IsClass)
                            {
                                object oProv = System.Xml.XmlSerializer.CreateInstance(oAssObject);
                                if (oType.IsInstanceOfType(oProv))
                                    listProviders.Add(oProv);
                            }
                        }
                        catch { }
                    }
			}
			catch(Exception er)
			{
				string sErr = er.Message;
			}

			return listProviders;
		}

		Dictionary<int, cFloorInfo> ReadAvailableFloors(XPathNavigator oNavigator)
		{
			Dictionary<int, cFloorInfo> mDicRes = new Dictionary<int, cFloorInfo>();
			XPathNodeIterator oIterator = oNavigator.Select("./PLANTAS/PLANTA");
			while (oIterator.MoveNext())
			{
				// A missing or non-numeric Id or Nivel throws FormatException from
				// Convert.ToInt32. That exception leaves the ConfigFile setter, so nothing is
				// committed.
				int id = Convert.ToInt32(oIterator.Current.GetAttribute("Id", ""));
				string sName = oIterator.Current.GetAttribute("Nombre", "");
				int lev	= Convert.ToInt32(oIterator.Current.GetAttribute("Nivel", ""));

				// A repeated Id replaces the earlier floor. An empty PLANTAS section returns null,
				// which ConfigFile treats as failure.
				mDicRes[id] = new cFloorInfo(id, sName, lev);
			}

			return mDicRes.Count > 0 ? mDicRes : null;
		}

		Dictionary<int, cToolBase> ReadAvailableTools(XPathNavigator oNavigator)
		{
			Dictionary<int, cToolBase> mDicRes = new Dictionary<int, cToolBase>();
			XPathNodeIterator oIterator = oNavigator.Select("./HERRAMIENTAS/DISPONIBLES/*");
			while (oIterator.MoveNext())
			{
				// Node names no tool class recognises give null and are skipped. Only these
				// instances get the selection handler.
				cToolBase oTool = cToolBase.CreateTool(oIterator.Current);
				if (oTool != null)
				{
					oTool.OnToolSelected += new cToolBase.ItemSelected(oTool_OnToolSelected);
					mDicRes[oTool.Id] = oTool;
				}
			}

			return mDicRes.Count > 0 ? mDicRes : null;
		}

		Dictionary<int, cToolBase> ReadTools(XPathNavigator oNavigator, Dictionary<int, cToolBase> mAvailableTools, string tag)
		{
			Dictionary<int, cToolBase> mDicRes = new Dictionary<int, cToolBase>();
			// Builds one tool set, such as PLANTAGENERAL. Ids not listed among the available tools
			// are ignored, and each kept entry is a copy holding only the original's id and name.
			XPathNodeIterator oIterator = oNavigator.Select("./HERRAMIENTAS/" + tag + "/HERRAMIENTA");
			while (oIterator.MoveNext())
			{
				int id = Convert.ToInt32(oIterator.Current.GetAttribute("Id", ""));
				if (mAvailableTools.ContainsKey(id))
				{
					mDicRes[id] = mAvailableTools[id].Clone();
				}
			}

			// A set with no known tools returns null, which also fails the whole configuration.
			return mDicRes.Count > 0 ? mDicRes : null;
		}
		#endregion

		#region window management
		void BuildNewFloorDropDown()
		{
			m_btNewFloor.DropDown.Items.Clear();
		}
		#endregion

		#region serialización y deserialización
		/// <summary>
		/// The file name is saved only after a successful load, so a failed assignment is never
		/// persisted.
		/// </summary>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			if (m_bConfigLoaded)
				oXwriter.WriteAttributeString("ConfigFile", m_configFileName);

			base.WriteAttributeString(oXwriter);
		}

		public override void ParseAttributeString(Hashtable oAttributes)
		{
			string configFile = (string)oAttributes["ConfigFile"];
			// A missing attribute or an unreadable or rejected file is swallowed here. Loading the
			// rest of the saved state continues, and any earlier configuration stays in place.
			try
			{
				ConfigFile = configFile;
			}
			catch { }

			base.ParseAttributeString(oAttributes);
			RefreshDialog();
		}
		#endregion 

		#region inicialización
		/// <summary>
		/// It is invoked just when the application is openned. 
		/// </summary>
		/// <param name="oApplication"></param>
		/// <returns></returns>
		public override bool Initialize(IMapApplication oApplication)
		{
			m_oApplication			= oApplication;
			m_mWorkspaceManagers	= new Dictionary<Guid, cWorkspaceManager>();
			RefreshDialog();

			return base.Initialize(oApplication);
		}
		#endregion

		#region terminar
		public override void Terminate()
		{
			m_mWorkspaceManagers = null;
			m_oApplication = null;
			base.Terminate();
			RefreshDialog();
		}
		#endregion

		#region gestión de ventanas
		/// <summary>
		/// Called when the map is open!!
		/// </summary>
		/// <param name="oMapWnd">the map control</param>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Cleared before the check, so attaching a map without a workspace leaves the editor
			// detached.
			m_oMapWND	= null;
			if (oMapWnd == null || oMapWnd.Workspace == null) 
				return;

			m_oMapWND	= oMapWnd;
			m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
			m_oMapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(Workspace_OnAfterRenderWorkspace);
			m_oMapWND.MouseDown +=new MouseEventHandler(m_oMapWND_MouseDown);
			m_oMapWND.OnChangeCurrentFeature +=new cMapWndCtrl.ChangeCurrentFeatureEventHandler(m_oMapWND_OnChangeCurrentFeature);
			m_oMapWND.Legend.OnSelectedObject +=new cMapLegendCtrl.SelectedObjectEventHandler(Legend_OnSelectedObject);
			SetControllersWindow();
			if (!m_mWorkspaceManagers.TryGetValue(m_oMapWND.Workspace.Guid, out m_oWorkspaceManager))
			{
				// A new manager receives the current provider, possibly null if no configuration
				// has been loaded. It then gets a parcel with id 1 over a line-Z GIS file at a
				// fixed path, created when the file does not exist yet.
				m_oWorkspaceManager = new cWorkspaceManager(m_oMapWND.Workspace);
				m_mWorkspaceManagers[m_oMapWND.Workspace.Guid] = m_oWorkspaceManager;

				m_oWorkspaceManager.ParcelProvider = m_piParcelProvider;

				//de momento abrimos el archivo nuestro dgn
				string path = @"C:\temp\croquis.dgn";
				cGisFile oGisFile = new cGisFile();
				if (!File.Exists(path))
				{
					oGisFile.Create(path, eShapeFileType.LineZ, new cFieldsDef(), null);
				}
				else
					oGisFile.Open(path, false, true);

				cParcel oParcel = new cParcel(1, oGisFile);
				m_oWorkspaceManager.CurrentParcel = oParcel;
				oGisFile.OnAddedElement +=new cGisFile.AddedElementEventHandler(oGisFile_OnAddedElement);
			}

			// Controllers are pointed at the new window before the base class attaches it.
			base.AttachWindow(oMapWnd);

			RefreshDialog();
		}

		void oGisFile_OnAddedElement(cElement oElement, int index, int itotCount)
		{
			
			if (oElement.Type == eGeometryTypes.Line)
			{
			}
		}
		/// <summary>
		/// Called when the map is closed!
		/// </summary>
		public override void DetachWindow()
		{
			if (m_oMapWND != null)
			{
				// Removing with newly built delegates works because C# delegate equality compares
				// target and method, not instance.
				m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
				m_oMapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(Workspace_OnAfterRenderWorkspace);
				m_oMapWND.MouseDown -= new MouseEventHandler(m_oMapWND_MouseDown);
				m_oMapWND.OnChangeCurrentFeature -= new cMapWndCtrl.ChangeCurrentFeatureEventHandler(m_oMapWND_OnChangeCurrentFeature);
				m_oMapWND.Legend.OnSelectedObject -= new cMapLegendCtrl.SelectedObjectEventHandler(Legend_OnSelectedObject);
				m_oMapWND = null;
			}

			m_oWorkspaceManager			= null;
			// Runs after m_oMapWND is null, so started controllers get a null MapWindow.
			SetControllersWindow();
			base.DetachWindow();
			RefreshDialog();
		}
		#endregion

		#region main menu
		public override string GetDescription()
		{
			return ResourceHelper.GetString("Application_ExtDescription");
		}

		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application_ExtName");
		}

		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application_ExtCategory");
		}
		#endregion

		#region eventos de otras interfaces, mapas, etc

		void m_oMapWND_OnChangeUserTool(eUserToolTypes eUserTool)
		{
			// The button mirrors the map's current user tool. While it is active, the contour
			// layer is kept visible.
			m_btSelectParcel.Checked = (int)eUserTool == m_toolIDSelectParcel;
			if (m_btSelectParcel.Checked)
				m_oWorkspaceManager.SetParcelContoursLayerVisible(true);
		}

		void m_oMapWND_OnChangeCurrentFeature(c3dObject oObject, cMapFeature oFeature)
		{
			if (m_btSelectParcel.Checked)
				m_oWorkspaceManager.SetParcelContoursLayerVisible(true);
		}

		void Legend_OnSelectedObject(c3dObject oObject)
		{
			if (m_btSelectParcel.Checked)
				m_oWorkspaceManager.SetParcelContoursLayerVisible(true);
		}

		void m_oMapWND_MouseDown(object sender, MouseEventArgs e)
		{
			// Only in select-parcel mode is the click hit-tested against the contour layer.
			if ((int)m_oMapWND.UserTool == m_toolIDSelectParcel)
			{
				cElement oParcelContourElement = m_oWorkspaceManager.SelectParcel(m_oMapWND, e.X, e.Y);
				if (oParcelContourElement != null)
				{
					// On a hit the map leaves select mode, and the provider's parcel becomes
					// current. A null parcel detaches the previous one without attaching another.
					m_oMapWND.UserTool = 0;
					cParcel oParcel = m_piParcelProvider.GetParcel(oParcelContourElement);
					m_oWorkspaceManager.CurrentParcel = oParcel;
				}
			}
		}
		#endregion

		private void Workspace_OnAfterRenderWorkspace(c3dCamera oCamera)
		{
		}

		private void m_btConfig_Click(object sender, EventArgs e)
		{
			ShowPropertyPage();
		}

		#region working with current parcel
		private void m_btNewParcel_Click(object sender, EventArgs e)
		{
			
		}

		private void m_btSelectParcel_Click(object sender, EventArgs e)
		{
			m_oMapWND.UserTool = (eUserToolTypes)m_toolIDSelectParcel;
		}

		private void m_btSearchParcel_Click(object sender, EventArgs e)
		{
			// A null result from the provider keeps the current parcel.
			cParcel oParcel = m_piParcelProvider.FindParcel();
			if (oParcel != null)
			{
				m_oWorkspaceManager.CurrentParcel = oParcel;
			}
		}

		private void m_lvFloors_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			
		}

		private void m_btNewFloor_ButtonClick(object sender, EventArgs e)
		{
			m_btNewFloor.ShowDropDown();
		}

		private void DropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{

		}

		private void m_btRemoveFloor_Click(object sender, EventArgs e)
		{
			
		}

		private void m_btNextFloor_Click(object sender, EventArgs e)
		{
			
		}

		private void m_btPrevFloor_Click(object sender, EventArgs e)
		{
			
		}
		#endregion

		#region floor configuration toolbars
		/// <summary>
		/// Cast to eUserToolTypes to put the map into select-parcel mode and compared against the
		/// map's user tool to detect it.
		/// </summary>
		const int m_toolIDSelectParcel = 4026;

		private void m_btShowFloorToolbar_Click(object sender, EventArgs e)
		{
			m_btShowFloorToolbar.Checked = !m_btShowFloorToolbar.Checked;
			if (m_btShowFloorToolbar.Checked)
			{
				if (m_oFloorToolBar == null)
				{
					// Created once on first show. Tools is assigned only then, so a later
					// configuration reload does not reach an existing window.
					m_oFloorToolBar = new cFloorToolBar();
					
					m_oFloorToolBar.FormClosing +=new FormClosingEventHandler(m_oFloorToolBar_FormClosing);
					m_oFloorToolBar.Tools = m_mGeneralFloorTools;
				}

				m_oFloorToolBar.Show(this.DockPanel);
			}
			else
			{
				m_oFloorToolBar.Hide();
			}
		}

		void m_oFloorToolBar_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is turned into hiding, so the same window is reused. The button is unchecked
			// to stay in sync.
			e.Cancel = true;
			m_oFloorToolBar.Hide();
			m_btShowFloorToolbar.Checked = false;
		}


		private void m_btShowUnitsToolbar_Click(object sender, EventArgs e)
		{
			m_btShowUnitsToolbar.Checked = !m_btShowUnitsToolbar.Checked;
			if (m_btShowUnitsToolbar.Checked)
			{
				if (m_oUnitToolBar == null)
				{
					m_oUnitToolBar = new cUnitToolBar();
					m_oUnitToolBar.FormClosing +=new FormClosingEventHandler(m_oUnitToolBar_FormClosing);
					m_oUnitToolBar.Tools = m_mUnitTools;
				}

				m_oUnitToolBar.Show(this.DockPanel);
			}
			else
			{
				m_oUnitToolBar.Hide();
			}
		}

		void m_oUnitToolBar_FormClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = true;
			m_oUnitToolBar.Hide();
			m_btShowUnitsToolbar.Checked = false;
		}
		#endregion

		#region configuration properties page
		void oTool_OnToolSelected(cToolBase oTool, bool bSelected)
		{
			// Enforces one selection. When B fires true while A is recorded, A.Selected=false
			// fires (A,false), which matches the recorded A and does nothing; then B is recorded.
			if (m_oSelectedTool != null && !oTool.Equals(m_oSelectedTool))
			{
				m_oSelectedTool.Selected = false;
				m_oSelectedTool = null;
			}

			// When the recorded tool deselects itself it stays recorded. A later Selected=false on
			// it returns early because the value does not change.
			if (bSelected)
				m_oSelectedTool = oTool;

		}
		void ShowPropertyPage()
		{
			Cursor currentCursor = Cursor.Current;
			Cursor.Current = Cursors.AppStarting;

			IPropertyPage[] oPages = new IPropertyPage[1];
			oPages[0] = new cCroquisEditorPP(this);

			DialogResult oResult;
			// The sheet edits this editor through cCroquisEditorPP. Only OK triggers a redraw; the
			// cursor is restored either way.
			cPropertySheet.ShowDialog(oPages, ResourceHelper.GetString("Application_PromptConfiguration"), out oResult);
			if (oResult == DialogResult.OK)
			{
				MapInvalidate();
			}

			Cursor.Current = currentCursor;
		}

		void MapInvalidate()
		{
			MapInvalidate(false);
		}

		void MapInvalidate(bool bShowProgressMessage)
		{
			if (m_oMapWND == null || m_oMapWND.Workspace == null)
				return;

			// true repaints the control and its children directly. false asks the workspace to
			// invalidate through NotifyState with this as owner.
			if (bShowProgressMessage)
				m_oMapWND.Invalidate(true);
			else
				m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
		}
		
		bool IsMapDefined()
		{
			// A map counts as defined only when a drawing interaction is not tracking.
			return m_oMapWND != null && m_oMapWND.Workspace != null && !m_oMapWND.DrawingEngine.IsTracking;
		}
		#endregion

		#region métodos privados
		void RefreshDialog()
		{
			// m_btConfig is never disabled here, so a configuration can always be chosen even
			// before a map is attached.
			if (m_oMapWND != null && m_bConfigLoaded)
			{
				m_stMain.Enabled = true;
				m_btSearchParcel.Enabled = true;
				m_btSelectParcel.Enabled = true;
				m_btNewParcel.Enabled = true;
			}
			else
			{
				m_stMain.Enabled = false;
				m_btSearchParcel.Enabled = false;
				m_btSelectParcel.Enabled = false;
				m_btNewParcel.Enabled = false;
			}
		}
		#endregion


		#region management classes
		public class cWorkspaceManager
		{
			c3dWorkspace m_oWorkspace = null;
			c3dFeatureFile m_oParcelContours = null;
			cParcel m_oCurrentParcel = null;
			IParcelProvider m_piParcelProvider = null;

			public cWorkspaceManager(c3dWorkspace oWorkspace)
			{
				m_oWorkspace = oWorkspace;
				m_oWorkspace.OnNotifiedState +=new c3dWorkspace.NotifyStateEventHandler(m_oWorkspace_OnNotifiedState);
			}

			public IParcelProvider ParcelProvider
			{
				set
				{
					// A different provider rebuilds the contour layer. Assigning the same one
					// again does nothing.
					if (m_piParcelProvider == value)
						return;

					m_piParcelProvider = value;
					SetParcelContours();
				}
			}

			public cParcel CurrentParcel
			{
				set
				{
					// Setting the same parcel is a no-op. Otherwise the old parcel drops its layer
					// first and the new one adds its own through cParcel.WorkspaceManager.
					if (m_oCurrentParcel == value)
						return;

					if (m_oCurrentParcel != null)
						m_oCurrentParcel.WorkspaceManager = null;

					m_oCurrentParcel = value;

					if (m_oCurrentParcel != null)
						m_oCurrentParcel.WorkspaceManager = this;
				}
				get { return m_oCurrentParcel; }
			}

			public c3dWorkspace Workspace
			{
				get { return m_oWorkspace; }
			}
			
			bool m_oWorkspace_OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
			{
				// When the contour layer itself reports ObjectOpened, SetParcelContours runs
				// again. It returns early while the layer is still in the workspace objects.
				if (eNotifyCode == eNotifyCodes.ObjectOpened)
				{
					c3dObject oObject = theObject as c3dObject;
					if (oObject != null && oObject.Equals(m_oParcelContours))
					{
						SetParcelContours();
					}
				}
				return true;
			}

			void SetParcelContours()
			{
				// Returns early while the current layer is still in the workspace. Otherwise the
				// old layer is closed and a new one is opened from the provider's contour file,
				// marked temporary and added.
				if (m_oWorkspace.Objects.Contains(m_oParcelContours))
					return;

				if (m_oParcelContours != null)
					m_oParcelContours.Close();

				cGisFile oGisFile = m_piParcelProvider.GetParcelContours();

				m_oParcelContours = new c3dFeatureFile();
				m_oParcelContours.OnLoadedFeature += new c3dFeatureFile.LoadedFeatureEventHandler(m_oParcelContours_OnLoadedFeature);
				m_oParcelContours.Open(oGisFile, m_oWorkspace);
				m_oParcelContours.Temporary = true;
				m_oParcelContours.Name = ResourceHelper.GetString("CroquisParcelContours");
				m_oWorkspace.Objects.Add(m_oParcelContours);
			}

			void m_oParcelContours_OnLoadedFeature(c3dFeatureFile oFeatureFile, cMapFeature oFeature)
			{
				// Restyles each loaded contour polygon with a blue outline. Features whose first
				// view has no polygon symbol are left unchanged.
				cMapSymbolPOL oSymbol = oFeature.Views[0].Symbol as cMapSymbolPOL;
				if (oSymbol != null)
				{
					oSymbol.Style = 1;
					oSymbol.OutlineColor = ClassHelper.ToRGB(Color.Blue);
				}
			}

			public void SetParcelContoursLayerVisible(bool bVisible)
			{
				// Requires SetParcelContours to have run for this manager, since the layer is
				// created there.
				m_oParcelContours.SetEnabled(bVisible);
			}

			public cElement SelectParcel(cMapWndCtrl oMapWND, int wndX, int wndY)
			{
				cElement oFinalElement = null;
				// Returns the first element of the first recordset hit at the window point, or
				// null when nothing is hit.
				IMemRecordset[] rsList = oMapWND.SelectElements(m_oParcelContours, wndX, wndY);
				if (rsList != null && rsList.Length > 0)
				{
					oFinalElement = rsList[0].GetElement(0);
				}

				return oFinalElement;
			}
		}

		public class cParcel
		{
			cWorkspaceManager m_oWorkspaceManager = null;

			int m_id = 0;
			Dictionary<int, cFloor> m_mFloors = null;
			cGisFile m_oGisFile = null;
			c3dFeatureFile m_o3dFeatureFile = null;

			public cParcel(int id, cGisFile oGisFile)
			{
				m_id = id;
				m_oGisFile = oGisFile;
				m_mFloors = new Dictionary<int, cFloor>();
			}

			public cWorkspaceManager WorkspaceManager
			{
				set
				{
					if (m_oWorkspaceManager == value)
						return;

					if (m_oWorkspaceManager != null && m_o3dFeatureFile != null)
					{
						m_oWorkspaceManager.Workspace.Objects.Remove(m_o3dFeatureFile);
						m_o3dFeatureFile = null;
					}

					m_oWorkspaceManager = value;

					// Each attach opens a new feature file, which is added to the workspace only
					// if Open succeeds. Clearing the manager takes the previous file out of the
					// workspace; the parcel's GIS file stays open for a later attach.
					if (m_oWorkspaceManager != null)
					{
						m_o3dFeatureFile = new c3dFeatureFile();
						if (m_o3dFeatureFile.Open(m_oGisFile, m_oWorkspaceManager.Workspace))
						{
							m_o3dFeatureFile.Temporary = true;
							m_o3dFeatureFile.Name = "Croquis";
							m_oWorkspaceManager.Workspace.Objects.Add(m_o3dFeatureFile);
						}
					}
				}
				get { return m_oWorkspaceManager; }
			}

			public cGisFile GisFile
			{
				get { return m_oGisFile; }
			}

			public int Id
			{
				get { return m_id; }
			}
		}

		public class cFloor
		{
			cParcel m_oParent = null;
			Dictionary<int, cUnit> m_mUnits = null;

			public cFloor(cParcel oParent)
			{
				m_oParent = oParent;
			}
		}

		public class cUnit
		{
			cFloor m_oParent = null;

			public cUnit(cFloor oParent)
			{
				m_oParent = oParent;
			}
		}
		#endregion

		#region classes and interfaces derivadas útiles para otras extensiones
		public interface IFormatProvider
		{
			bool Init(cCroquisEditor oParent, XPathNavigator oNavigator);
			void Destroy();
			string GetExtension();
		}

		public interface IParcelProvider
		{
			bool Init(cCroquisEditor oParent, XPathNavigator oNavigator);
			void Destroy();
			IFormatProvider FormatProvider { set; }

			cGisFile GetParcelContours();
			cParcel GetParcel(cElement oParcelElement);
			cParcel FindParcel();
		}

		internal class cFloorInfo
		{
			int m_id = 0;
			string m_name = "";
			int m_level = 0;

			public cFloorInfo(int id, string name, int level)
			{
				m_id = id;
				m_name = name;
				m_level = level;
			}

			public int Id
			{
				get { return m_id; }
			}

			public string Name
			{
				get { return m_name; }
			}

			public int Level
			{ get { return m_level; } }
		}

		internal abstract class cToolBase
		{
			int m_id = 0;
			string m_name = "";

			protected cToolBase(XPathNavigator oNavigator)
			{
				m_id = Convert.ToInt32(oNavigator.GetAttribute("Id", ""));
				m_name = oNavigator.GetAttribute("Nombre", "");
			}

			protected cToolBase(cToolBase oRef)
			{
				m_id = oRef.m_id;
				m_name = oRef.m_name;
			}

			public int Id
			{
				get { return m_id; }
			}

			public string Name
			{
				get { return m_name; }
			}

			public virtual bool ElementCreated(ref cElement oElement)
			{
				return false;
			}

			public delegate void ItemSelected(cToolBase oTool, bool bSelected);
			public virtual event ItemSelected OnToolSelected;
			protected void FireElementSelected(bool bSelected)
			{
				if (OnToolSelected != null)
					OnToolSelected(this, bSelected);
			}

			public static cToolBase CreateTool(XPathNavigator oNavigator)
			{
				cToolBase oRes = null;

				// Only line tools exist, so nodes other than LINEA give null.
				if (oRes == null)
					oRes = cLineTool.CreateTool(oNavigator);

				return oRes;
			}

			public abstract cToolBase Clone();
			public abstract void SetInToolBar(ToolStrip oToolStrip);
			public abstract bool Selected { set; get; }
		}

		internal class cLineTool : cToolBase
		{
			ToolStripButton m_oButton = null;

			private cLineTool(XPathNavigator oNavigator)
				:
				base(oNavigator)
			{ 
			}

			private cLineTool(cLineTool oRef)
				:
				base(oRef)
			{
				
			}

			public override cToolBase Clone()
			{
				return new cLineTool(this);
			}

			public override bool ElementCreated(ref cElement oElement)
			{
				if (oElement.Type == eGeometryTypes.Line)
				{

				}

				return false;
			}

			public override void SetInToolBar(ToolStrip oToolStrip)
			{
				// The button is created once and reused on each call, unchecked when added.
				// Selected reads this button, so SetInToolBar must run before Selected is used.
				if (m_oButton == null)
				{
					m_oButton = new ToolStripButton();
					m_oButton.Text = Name;
					m_oButton.Tag = this;
					m_oButton.Click +=new EventHandler(m_oButton_Click);
				}

				m_oButton.Checked = false;
				oToolStrip.Items.Add(m_oButton);
			}

			public override bool Selected
			{
				get { return m_oButton.Checked; }
				set 
				{ 
					// Returning on an unchanged value keeps repeated sets from firing
					// OnToolSelected again, which ends the recursion in oTool_OnToolSelected.
					if (m_oButton.Checked == value)
						return;

					m_oButton.Checked = value;
					FireElementSelected(m_oButton.Checked);
				}
			}

			void m_oButton_Click(object sender, EventArgs e)
			{
				Selected = !Selected;
			}

			static public cLineTool CreateTool(XPathNavigator oNavigator)
			{
				cLineTool oRes = null;
				// Matches on the element name of the node under HERRAMIENTAS/DISPONIBLES.
				if (oNavigator.Name == "LINEA")
				{
					oRes = new cLineTool(oNavigator);
				
				}

				return oRes;
			}
		}
		#endregion
	}
}
