/*
 * Adds a dockable toolbar to the map that lets the user pick one of several configured CAD grids
 * and load or unload that grid's sheets ("leaves") in the current map document. Choosing a grid
 * opens its grid file in m_oGridFile. Map clicks, the visible extent and extent changes are
 * searched against that file, and each element found is turned into a leaf name through the grid's
 * CADFormat pattern. Loaded sheets are kept per workspace in m_mDocumentsheets, and AttachWindow
 * makes one of them current. RefreshDialog rebuilds the button states after attach, detach, grid
 * selection and configuration changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	public class cCADGrid: IMapExtension
	{
		#region private constants

		/// <summary>
		/// Custom tool ids are cast into eUserToolTypes and set as the map window's UserTool.
		/// OnChangeUserTool compares against them to keep the Add and Remove toggle buttons in step
		/// with the active tool.
		/// </summary>
		private const int m_toolIDAddLeaf = 4006;
		private const int m_toolIDRemoveLeaf = 4007;

		#endregion
		#region private members

		private IContainer components = null;
		private ImageList ilImageList;
		private ToolTip ttToolTip;
		private ToolBar m_tbToolBar;
		private ToolBarButton m_btConfig;
		private ToolBarButton m_chAdd;
		private ToolBarButton m_chRemove;
		private ToolBarButton m_btRemoveAll;
		private ToolBarButton m_cbGrid;
		private ContextMenu m_mnContextMenu;
		private ToolBarButton m_separator0;
		private ToolBarButton m_separator1;
		private ToolBarButton m_separator2;
		private ToolBarButton m_btAddSheetsInRange;
		private ToolBarButton m_btRemoveSheetsInRange;
		private ToolBarButton m_chShowDynamic;
		/// <summary>
		/// Set only by AttachWindow, and only for a window that has a workspace; the handlers
		/// return early or do nothing while it is null.
		/// </summary>
		internal cMapWndCtrl m_oMapWND = null;
		private IMapApplication m_oApplication;
		/// <summary>
		/// Configured grids; m_nSelectedGridIndex indexes this array, with -1 meaning no grid is
		/// selected.
		/// </summary>
		private cCADGridElement[] m_pCadGridElements;
		private int m_nSelectedGridIndex;
		/// <summary>
		/// Holds the grid file of the selected grid; SelectGrid closes it and opens the next one.
		/// </summary>
		private cGisFile m_oGridFile;
		/// <summary>
		/// Maps a workspace Guid to its cDocumentSheets. Entries outlive DetachWindow, so
		/// re-attaching the same workspace reuses its loaded sheets.
		/// </summary>
		private Hashtable m_mDocumentsheets;
		private cDocumentSheets m_oCurrentDocumentSheets;
		/// <summary>
		/// Elements found by the previous AddDocumentLeafsInRange search; compared with the next
		/// search to unload sheets that have left the view.
		/// </summary>
		private cElements m_oPreviousElements;

		/// <summary>
		/// Re-entrancy guard, so an extent change raised while OnChangeCurrentExtent is running
		/// does not run it again.
		/// </summary>
		private bool m_bInOnChangeCurrentExtentEvent = false;

		#endregion
		#region private methods

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cCADGrid));
			this.ilImageList = new System.Windows.Forms.ImageList(this.components);
			this.ttToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_tbToolBar = new System.Windows.Forms.ToolBar();
			this.m_btConfig = new System.Windows.Forms.ToolBarButton();
			this.m_separator0 = new System.Windows.Forms.ToolBarButton();
			this.m_cbGrid = new System.Windows.Forms.ToolBarButton();
			this.m_mnContextMenu = new System.Windows.Forms.ContextMenu();
			this.m_separator1 = new System.Windows.Forms.ToolBarButton();
			this.m_chAdd = new System.Windows.Forms.ToolBarButton();
			this.m_chRemove = new System.Windows.Forms.ToolBarButton();
			this.m_btRemoveAll = new System.Windows.Forms.ToolBarButton();
			this.m_separator2 = new System.Windows.Forms.ToolBarButton();
			this.m_btAddSheetsInRange = new System.Windows.Forms.ToolBarButton();
			this.m_btRemoveSheetsInRange = new System.Windows.Forms.ToolBarButton();
			this.m_chShowDynamic = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// ilImageList
			// 
			this.ilImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImageList.ImageStream")));
			this.ilImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.ilImageList.Images.SetKeyName(0, "");
			this.ilImageList.Images.SetKeyName(1, "");
			this.ilImageList.Images.SetKeyName(2, "");
			this.ilImageList.Images.SetKeyName(3, "");
			this.ilImageList.Images.SetKeyName(4, "");
			this.ilImageList.Images.SetKeyName(5, "Properties.png");
			this.ilImageList.Images.SetKeyName(6, "AddSheet.png");
			this.ilImageList.Images.SetKeyName(7, "RemoveSheet.png");
			this.ilImageList.Images.SetKeyName(8, "RemoveAllSheets.png");
			this.ilImageList.Images.SetKeyName(9, "grid2.ico");
			this.ilImageList.Images.SetKeyName(10, "AddSheetsInRange.png");
			this.ilImageList.Images.SetKeyName(11, "RemoveSheetsInRange.png");
			this.ilImageList.Images.SetKeyName(12, "ShowDynamicCadGridFilesInView.png");
			// 
			// m_tbToolBar
			// 
			this.m_tbToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_tbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_btConfig,
            this.m_separator0,
            this.m_cbGrid,
            this.m_separator1,
            this.m_chAdd,
            this.m_chRemove,
            this.m_btRemoveAll,
            this.m_separator2,
            this.m_btAddSheetsInRange,
            this.m_btRemoveSheetsInRange,
            this.m_chShowDynamic});
			this.m_tbToolBar.ButtonSize = new System.Drawing.Size(25, 24);
			this.m_tbToolBar.Divider = false;
			this.m_tbToolBar.DropDownArrows = true;
			this.m_tbToolBar.ImageList = this.ilImageList;
			this.m_tbToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_tbToolBar.Location = new System.Drawing.Point(0, 0);
			this.m_tbToolBar.Name = "m_tbToolBar";
			this.m_tbToolBar.ShowToolTips = true;
			this.m_tbToolBar.Size = new System.Drawing.Size(366, 26);
			this.m_tbToolBar.TabIndex = 1;
			this.m_tbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_tbToolBar_ButtonClick);
			// 
			// m_btConfig
			// 
			this.m_btConfig.ImageIndex = 5;
			this.m_btConfig.Name = "m_btConfig";
			this.m_btConfig.Tag = "";
			this.m_btConfig.ToolTipText = "Configurar elementos de extensión";
			// 
			// m_separator0
			// 
			this.m_separator0.Name = "m_separator0";
			this.m_separator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_cbGrid
			// 
			this.m_cbGrid.DropDownMenu = this.m_mnContextMenu;
			this.m_cbGrid.ImageIndex = 9;
			this.m_cbGrid.Name = "m_cbGrid";
			this.m_cbGrid.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_cbGrid.ToolTipText = "Selección de Malla";
			// 
			// m_separator1
			// 
			this.m_separator1.Name = "m_separator1";
			this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_chAdd
			// 
			this.m_chAdd.ImageIndex = 6;
			this.m_chAdd.Name = "m_chAdd";
			this.m_chAdd.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.m_chAdd.Tag = "";
			this.m_chAdd.ToolTipText = "Añadir Hoja";
			// 
			// m_chRemove
			// 
			this.m_chRemove.ImageIndex = 7;
			this.m_chRemove.Name = "m_chRemove";
			this.m_chRemove.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.m_chRemove.ToolTipText = "Eliminar Hoja";
			// 
			// m_btRemoveAll
			// 
			this.m_btRemoveAll.ImageIndex = 8;
			this.m_btRemoveAll.Name = "m_btRemoveAll";
			this.m_btRemoveAll.ToolTipText = "Eliminar todas las Hojas";
			// 
			// m_separator2
			// 
			this.m_separator2.Name = "m_separator2";
			this.m_separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_btAddSheetsInRange
			// 
			this.m_btAddSheetsInRange.ImageIndex = 10;
			this.m_btAddSheetsInRange.Name = "m_btAddSheetsInRange";
			this.m_btAddSheetsInRange.ToolTipText = "Añadir las hojas que estén dentro de la vista del mapa";
			// 
			// m_btRemoveSheetsInRange
			// 
			this.m_btRemoveSheetsInRange.ImageIndex = 11;
			this.m_btRemoveSheetsInRange.Name = "m_btRemoveSheetsInRange";
			this.m_btRemoveSheetsInRange.ToolTipText = "Quitar las hojas que estén dentro de la vista el mapa";
			// 
			// m_chShowDynamic
			// 
			this.m_chShowDynamic.ImageIndex = 12;
			this.m_chShowDynamic.Name = "m_chShowDynamic";
			this.m_chShowDynamic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.m_chShowDynamic.ToolTipText = "Añadir automáticamente las hojas que estén dentro del mapa";
			// 
			// cCADGrid
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(366, 33);
			this.ContainsToolbar = true;
			this.Controls.Add(this.m_tbToolBar);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(((LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight) 
            | LORVETEC.Controls.WinFormsUI.DockAreas.Document)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "cCADGrid";
			this.Text = "CADGrid";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region public methods

		public cCADGrid()
		{
			m_pCadGridElements = new cCADGridElement[0];
			m_nSelectedGridIndex = (-1);
			m_oGridFile = new cGisFile();
			m_mDocumentsheets = new Hashtable(51);
			m_oCurrentDocumentSheets = null;

			// InitializeComponent must come before RefreshDialog, which reads the toolbar buttons;
			// with no window attached yet, RefreshDialog disables them all.
			InitializeComponent();
			RefreshDialog();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public cCADGridElement[] CADGridElements
		{
			get
			{
				return m_pCadGridElements;
			}
			// Works out which grids are being dropped, then clears their leaves from every
			// workspace. Example: old ids {A,B,C} and new ids {B,D} leave {A,C} in the table, so
			// leaves of A and C are removed. Hashtable.Add throws if the old array repeats an Id.
			set
			{
				Hashtable h = new Hashtable(51);
				int i = 0;

				for (i = 0; i < m_pCadGridElements.Length; i++)
				{
					h.Add(m_pCadGridElements[i].Id, null);
				}
				for (i = 0; i < value.Length; i++)
				{
					h.Remove(value[i].Id);
				}

				IDictionaryEnumerator enumerator = h.GetEnumerator();

				while (enumerator.MoveNext())
				{
					Guid idGrid = (Guid)enumerator.Key;

					IDictionaryEnumerator docsEnumerator = m_mDocumentsheets.GetEnumerator();

					while (docsEnumerator.MoveNext())
					{
						cDocumentSheets docsheets = (cDocumentSheets)docsEnumerator.Value;

						docsheets.RemoveGridLeafs(idGrid);
					}
				}

				m_pCadGridElements = value;

				// Menu items are added in array order, so a menu item's Index equals its grid's
				// position, which m_contextMenu_ItemClick relies on.
				m_mnContextMenu.MenuItems.Clear();

				MenuItem it = null;

				for (int j = 0; j < m_pCadGridElements.Length; j++)
				{
					it = new System.Windows.Forms.MenuItem(m_pCadGridElements[j].Name, new System.EventHandler(this.m_contextMenu_ItemClick));
					m_mnContextMenu.MenuItems.Add(it);
				}

				// Selection resets to the first grid, or to none when the array is empty, whatever
				// index was held before.
				SelectGrid((m_pCadGridElements.Length > 0)? 0 : -1);

				RefreshDialog();
			}
		}

		public bool AllowUserConfig
		{
			get
			{
				return m_btConfig.Visible;
			}
			// The config button and the separator after it are shown or hidden together.
			set
			{
				m_btConfig.Visible = value;
				m_separator0.Visible = value;
			}
		}

		#endregion

		#region event handlers

		private void m_tbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Clicks are ignored until a map window is attached.
			if (DesignMode || m_oMapWND == null)
				return;

			if (e.Button.Equals(m_btConfig))
			{
				ShowPropertyPage();
			}
			else if (e.Button.Equals(m_cbGrid))
			{
				Point pos;
				Rectangle rectBtnGrid = m_cbGrid.Rectangle;

				// Opens the grid menu just below the dropdown button, in toolbar coordinates.
				pos = new Point(rectBtnGrid.X, m_cbGrid.Rectangle.Y + m_cbGrid.Rectangle.Height);
				m_cbGrid.DropDownMenu.GetContextMenu().Show(m_tbToolBar, pos);
			}
			else if (e.Button.Equals(m_chAdd))
			{
				// Pushing Add turns off dynamic mode and makes the add tool active; the UserTool
				// change feeds back into OnChangeUserTool, which syncs the toggles.
				if (m_chAdd.Pushed)
				{
					m_chShowDynamic.Pushed = false;
					m_oMapWND.UserTool = (eUserToolTypes)m_toolIDAddLeaf;
					m_oApplication.StatusMessagePanel.Text = m_chAdd.ToolTipText;
				}
				else
				{
					m_oMapWND.UserTool = eUserToolTypes.None;
				}
			}
			else if (e.Button.Equals(m_chRemove))
			{
				if (m_chRemove.Pushed)
				{
					m_chShowDynamic.Pushed = false;
					m_oMapWND.UserTool = (eUserToolTypes)m_toolIDRemoveLeaf;
					m_oApplication.StatusMessagePanel.Text = m_chRemove.ToolTipText;
				}
				else
				{
					m_oMapWND.UserTool = eUserToolTypes.None;
				}
			}
			else if (e.Button.Equals(m_btRemoveAll))
			{
				// Clears every toggle mode, then unloads only the selected grid's leaves in the
				// current workspace.
				m_chShowDynamic.Pushed = false;
				m_chAdd.Pushed = false;
				m_chRemove.Pushed = false;

				if (m_oMapWND != null)
				{
					RemoveDocumentLeafs();
					MapInvalidate(true);
				}
			}
			else if (e.Button.Equals(m_btAddSheetsInRange))
			{
				// One-shot load of the sheets that overlap the current view; the interactive modes
				// are switched off first.
				m_chAdd.Pushed = false;
				m_chRemove.Pushed = false;
				m_chShowDynamic.Pushed = false;

				m_oApplication.StatusMessagePanel.Text = m_btAddSheetsInRange.ToolTipText;

				if (m_oMapWND != null)
				{
					AddDocumentLeafsInRange();
				}

				m_oMapWND.UserTool = eUserToolTypes.None;
			}
			else if (e.Button.Equals(m_btRemoveSheetsInRange))
			{
				m_chAdd.Pushed = false;
				m_chRemove.Pushed = false;
				m_chShowDynamic.Pushed = false;

				m_oApplication.StatusMessagePanel.Text = m_btRemoveSheetsInRange.ToolTipText;

				if (m_oMapWND != null)
				{
					RemoveDocumentLeafsInRange();
				}

				m_oMapWND.UserTool = eUserToolTypes.None;
			}
			else if (e.Button.Equals(m_chShowDynamic))
			{
				// Loads the view's sheets at once; after that, OnChangeCurrentExtent keeps them
				// updated while the button stays pushed.
				if (m_chShowDynamic.Pushed)
				{
					m_chAdd.Pushed = false;
					m_chRemove.Pushed = false;

					m_oApplication.StatusMessagePanel.Text = m_chShowDynamic.ToolTipText;

					AddDocumentLeafsInRange();
				}
				else
				{
					m_oMapWND.UserTool = eUserToolTypes.None;
				}
			}
		}

		private void m_contextMenu_ItemClick(object sender, System.EventArgs e)
		{
			MenuItem it = (MenuItem)sender;
			// The menu item's Index is the grid's array position, because the CADGridElements
			// setter builds the menu in array order.
			SelectGrid(it.Index);

			RefreshDialog();
		}

		#endregion

		#region IMapExtension Members

		/// <summary>
		/// Paths are collapsed to aliases in place for writing and expanded again afterwards.
		/// ParseAttributeString expands them back on load.
		/// </summary>
		public override void WriteAttributeString(System.Xml.XmlTextWriter oXwriter)
		{
			base.WriteAttributeString(oXwriter);

			for (int i = 0; i < m_pCadGridElements.Length; i++)
			{
				m_pCadGridElements[i].CadFolder = m_oApplication.Aliases.Collapse(m_pCadGridElements[i].CadFolder);
				m_pCadGridElements[i].GridFileName = m_oApplication.Aliases.Collapse(m_pCadGridElements[i].GridFileName);
			}

			// The grid array is written before the selected index, under the names
			// ParseAttributeString reads.
			string sValue = Environment.NewLine + XmlUtils.FormatXml(XmlSerializer.Serialize(m_pCadGridElements, "GridElements"));
			oXwriter.WriteRaw(sValue);
			sValue = XmlUtils.FormatXml(XmlSerializer.Serialize(m_nSelectedGridIndex, "SelectedGridIndex"));
			oXwriter.WriteRaw(sValue);

			for (int i = 0; i < m_pCadGridElements.Length; i++)
			{
				m_pCadGridElements[i].CadFolder = m_oApplication.Aliases.Expand(m_pCadGridElements[i].CadFolder);
				m_pCadGridElements[i].GridFileName = m_oApplication.Aliases.Expand(m_pCadGridElements[i].GridFileName);
			}
		}

		public override void ParseAttributeString(System.Xml.XPath.XPathNavigator oXreader)
		{
			base.ParseAttributeString(oXreader);

			cCADGridElement[] gridElements = null;
			try
			{
				// If either value fails to deserialize, there are no grids and no selection, and
				// an empty array goes through the setter.
				gridElements = (cCADGridElement[])XmlSerializer.DeSerialize(oXreader, "GridElements");
				m_nSelectedGridIndex = (int)XmlSerializer.DeSerialize(oXreader, "SelectedGridIndex");
			}
			catch (Exception)
			{
				m_pCadGridElements = new cCADGridElement[0];
				m_nSelectedGridIndex = (-1);
				gridElements = new cCADGridElement[0];
			}

			for (int i = 0; i < gridElements.Length; i++)
			{
				gridElements[i].CadFolder = m_oApplication.Aliases.Expand(gridElements[i].CadFolder);
				gridElements[i].GridFileName = m_oApplication.Aliases.Expand(gridElements[i].GridFileName);
			}

			// Assigning through the property rebuilds the grid menu and selects a grid.
			this.CADGridElements = gridElements;
		}

		public override bool Initialize(IMapApplication oApplication)
		{
			// Must run before any path that writes the status panel or resolves aliases, since
			// those use m_oApplication.
			m_oApplication = oApplication;

			return base.Initialize(oApplication);
		}

		public override void Terminate()
		{
			// Removes grids from the sheets of every workspace seen, not only the one currently
			// attached.
			IDictionaryEnumerator e = m_mDocumentsheets.GetEnumerator();
			while (e.MoveNext())
			{
				cDocumentSheets docSheets = (cDocumentSheets)e.Value;
				docSheets.RemoveGrids();
			}

			m_oApplication = null;
			base.Terminate();
		}

		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			m_oMapWND = null;
			// Only a window with a workspace is accepted; otherwise the extension stays detached
			// and RefreshDialog disables the toolbar.
			if (oMapWnd != null && oMapWnd.Workspace != null)
			{
				m_oMapWND = oMapWnd;
				m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
				m_oMapWND.OnChangeCurrentPoint += new cMapWndCtrl.ChangeCurrentPointEventHandler(OnChangeCurrentPoint);
				m_oMapWND.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
				m_oMapWND.Workspace.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
				m_oMapWND.OnChangeCurrentExtent += new cMapWndCtrl.ChangeCurrentExtentEventHandler(OnChangeCurrentExtent);

				// Sheets are looked up by workspace Guid; an existing entry is rebound to the
				// workspace object through SetWorkspace.
				m_oCurrentDocumentSheets = (cDocumentSheets)m_mDocumentsheets[m_oMapWND.Workspace.Guid];
				if (m_oCurrentDocumentSheets == null)
				{
					m_oCurrentDocumentSheets = new cDocumentSheets(m_oMapWND.Workspace);
					m_mDocumentsheets.Add(m_oMapWND.Workspace.Guid, m_oCurrentDocumentSheets);
				}
				else
				{
					m_oCurrentDocumentSheets.SetWorkspace(m_oMapWND.Workspace);
				}

				// Syncs the Add and Remove toggles with whatever tool the window already has
				// active.
				OnChangeUserTool(m_oMapWND.UserTool);
				base.AttachWindow(oMapWnd);
			}

			RefreshDialog();
		}

		public override void DetachWindow()
		{
			// Unhooks the same five handlers that AttachWindow hooked.
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
				m_oMapWND.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
				m_oMapWND.OnChangeCurrentPoint -= new cMapWndCtrl.ChangeCurrentPointEventHandler(OnChangeCurrentPoint);
				m_oMapWND.Workspace.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
				m_oMapWND.OnChangeCurrentExtent -= new cMapWndCtrl.ChangeCurrentExtentEventHandler(OnChangeCurrentExtent);
				m_oMapWND = null;
			}

			m_oCurrentDocumentSheets = null;

			base.DetachWindow();
			RefreshDialog();
		}

		public override string GetDescription()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}
		#endregion
		#region private members

		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{
			m_chAdd.Pushed = eUserTool == (eUserToolTypes)m_toolIDAddLeaf;
			m_chRemove.Pushed = eUserTool == (eUserToolTypes)m_toolIDRemoveLeaf;
		}

		private void OnChangeCurrentExtent(cExtent oExtent)
		{
			if (m_bInOnChangeCurrentExtentEvent) return;

			m_bInOnChangeCurrentExtentEvent = true;

			// Only dynamic mode reacts to extent changes.
			if (m_chShowDynamic.Pushed && m_oMapWND != null)
			{
				AddDocumentLeafsInRange();
			}

			m_bInOnChangeCurrentExtentEvent = false;
		}

		private void OnChangeCurrentPoint(tPoint3D pt)
		{
			// Reports in the status panel which sheet of the selected grid lies under the current
			// point.
			c3dWorkspace oWorkspace = (m_oMapWND != null) ? m_oMapWND.Workspace : null;
			if (oWorkspace == null) return;

			// Convert point
			pt = (tPoint3D)oWorkspace.ResetTransform(pt);

			if (m_nSelectedGridIndex != (-1) && m_oGridFile.IsOpen())
			{
				cElements elements = m_oGridFile.Search(pt, eSearchingModes.Contains, "");
				if (elements.Count > 0)
				{
					string sMsg = "";
					string property = "Propiedad no encontrada.";
					cElement element = elements[0];
					cProperty prop = null;

					// Only the first containing element is used. When several fields match, the
					// last matching field sets the displayed name.
					List<FieldInfo> fieldList = GetFieldList();
					foreach (FieldInfo fieldInfo in fieldList)
					{
						prop = element.GetProperty(fieldInfo.Name);
						if (prop != null)
						{
							property = GetLeafName(prop, fieldInfo);
						}
					}

					sMsg = m_pCadGridElements[m_nSelectedGridIndex].Name + " (" + property + ")";
					// The status text is rewritten only when it changes.
					if (sMsg != m_oApplication.StatusMessagePanel.Text)
						m_oApplication.StatusMessagePanel.Text = sMsg;
				}
				else
				{
					m_oApplication.StatusMessagePanel.Text = m_pCadGridElements[m_nSelectedGridIndex].Name + " (---)";
				}
			}
		}

		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A click adds or removes the sheet under the cursor only when a grid file is open and
			// a workspace's sheets are current.
			if (m_oMapWND != null && m_nSelectedGridIndex != (-1) && m_oGridFile.IsOpen() && m_oCurrentDocumentSheets != null)
			{
				tPoint3D pt = m_oMapWND.ToMapPoint(e.X, e.Y);

				pt = (tPoint3D)m_oMapWND.Workspace.ResetTransform(pt);

				cElements elements = m_oGridFile.Search(pt, eSearchingModes.Contains, "");
				if (elements.Count > 0)
				{
					if (m_chAdd.Pushed)
					{
						cProperty prop = null;
						cElement element = elements[0];

						// One leaf is added, and the map redrawn, for each CADFormat field that
						// the element has as a property.
						List<FieldInfo> fieldList = GetFieldList();

						foreach (FieldInfo fieldInfo in fieldList)
						{
							prop = element.GetProperty(fieldInfo.Name);
							if (prop != null)
							{
								string leafName = GetLeafName(prop, fieldInfo);

								m_oCurrentDocumentSheets.AddLeaf(m_pCadGridElements[m_nSelectedGridIndex], leafName);
								MapInvalidate(true);
							}
						}
					}
					else if (m_chRemove.Pushed)
					{
						cProperty prop = null;
						cElement element = elements[0];

						List<FieldInfo> fieldList = GetFieldList();

						foreach (FieldInfo fieldInfo in fieldList)
						{
							prop = element.GetProperty(fieldInfo.Name);
							if (prop != null)
							{
								string leafName = GetLeafName(prop, fieldInfo);

								m_oCurrentDocumentSheets.RemoveLeaf(m_pCadGridElements[m_nSelectedGridIndex], leafName);
								MapInvalidate(true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Extracts the tokens of the selected grid's CADFormat. Example: "H[{04}HOJA]" gives one
		/// field with ReplaceString "[{04}HOJA]", Format "04" and Name "HOJA". A plain token such
		/// as "[HOJA]" gives an empty Format. A valid selected index is required.
		/// </summary>
		private List<FieldInfo> GetFieldList() 
		{
			List<FieldInfo> oList = new List<FieldInfo>();

			string regularExpression = @"\[(?:{(\w+)})?(\w+)]";
			for (Match match = Regex.Match(m_pCadGridElements[m_nSelectedGridIndex].CADFormat, regularExpression); match.Success; match = match.NextMatch())
			{
				FieldInfo campo = new FieldInfo();
				campo.ReplaceString = match.Groups[0].Value.ToString();
				campo.Format = match.Groups[1].Value.ToString();
				campo.Name = match.Groups[2].Value.ToString();
				oList.Add(campo);
			}
		
			return oList;
		}

		/// <summary>
		/// Substitutes one field's property value into the CADFormat. With Format "04" and value 7,
		/// the fill is '0' and the width is 4, passed to TextUtils.FixedLength with right
		/// alignment. With Format "4" the fill is a space. Other tokens in the pattern are left as
		/// literal text.
		/// </summary>
		private string GetLeafName(cProperty property, FieldInfo oFieldInfo)
		{
			string adjust = property.Value.ToString();

			string sReturnValue=m_pCadGridElements[m_nSelectedGridIndex].CADFormat;

			if (!System.String.IsNullOrEmpty(oFieldInfo.Format))
			{
				Char cSign = (oFieldInfo.Format[0] == '0') ? '0' : ' ';
				int nMaxLen = System.Convert.ToInt32(oFieldInfo.Format);

				adjust = TextUtils.FixedLength(adjust, nMaxLen, cSign, TextUtils.TextAlign.Right);
			}

			sReturnValue = sReturnValue.Replace(oFieldInfo.ReplaceString, adjust);
			return sReturnValue;
		}

		/// <summary>
		/// Notification's callback
		/// </summary>
		/// <param name="eNotifyCode">Notification code</param>
		/// <param name="theOwner">Notification's owner</param>
		/// <param name="theObject">Notification's object</param>
		/// <param name="theOutput">Notification's output</param>
		public bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
		{
			c3dObject tmpObj;

			switch (eNotifyCode)
			{
				case eNotifyCodes.ObjectRemoved:
				{
					// When the workspace reports a removed object, the matching leaf is dropped
					// from the current sheets. The method always returns true.
					if (ClassHelper.IsDerivedOfType(theObject, typeof(c3dObject)) && m_oCurrentDocumentSheets != null)
					{
						tmpObj = (c3dObject)theObject;
						m_oCurrentDocumentSheets.RemoveLeaf(tmpObj);
					}
					break;
				}
			}
			return true;
		}

		private void ShowPropertyPage()
		{
			Cursor oCursor = Cursor.Current;
			Cursor.Current = Cursors.AppStarting;

			// The property page receives this extension and can apply a new configuration through
			// it.
			IPropertyPage[] pPropertyPages = new IPropertyPage[] { new cCADGridPP(this) };
			DialogResult oResult;

			cPropertySheet.ShowDialog(pPropertyPages, ResourceHelper.GetString("Application.PromptConfiguration"), out oResult);

			Cursor.Current = oCursor;
		}

		private void MapInvalidate(bool bShowProgressMessage)
		{
			if (m_oMapWND == null || m_oMapWND.Workspace == null)
				return;

			// True redraws the window directly; false asks the workspace for a NeedInvalidate
			// notification instead. Every call in this class passes true.
			if (bShowProgressMessage)
			{
				m_oMapWND.Invalidate(true);
			}
			else
			{
				m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
			}
		}

		private bool IsMapDefined()
		{
			// True only with a window and workspace and while the drawing engine is not tracking.
			return (m_oMapWND != null && m_oMapWND.Workspace != null && !m_oMapWND.DrawingEngine.IsTracking);
		}

		private void SelectGrid(int index)
		{
			// The previous grid file is always closed. An exception while opening leaves the
			// selection at -1.
			m_nSelectedGridIndex = index;
			if (m_oGridFile.IsOpen())
			{
				m_oGridFile.Close();
			}

			if (m_nSelectedGridIndex > (-1))
			{
				try
				{
					if (!m_oGridFile.Open(m_pCadGridElements[m_nSelectedGridIndex].GridFileName, true, false))
					{
						m_nSelectedGridIndex = (-1);
					}

					m_oGridFile.SRS = m_pCadGridElements[m_nSelectedGridIndex].GridSRS;
				}
				catch
				{
					m_nSelectedGridIndex = (-1);
				}
			}

			// The menu checkmark follows the resulting index, so no item is checked when opening
			// failed.
			for (int i = 0; i < m_mnContextMenu.MenuItems.Count; i++)
			{
				MenuItem it = m_mnContextMenu.MenuItems[i];
				it.Checked = (i == m_nSelectedGridIndex);
			}

			RefreshDialog();
		}

		private void RemoveDocumentLeafs()
		{
			// Affects only the selected grid and the current workspace.
			if (m_oCurrentDocumentSheets != null && m_nSelectedGridIndex > (-1))
			{
				m_oCurrentDocumentSheets.RemoveGridLeafs(m_pCadGridElements[m_nSelectedGridIndex].Id);
			}
		}

		private void AddDocumentLeafsInRange()
		{
			// Loads sheets overlapping the view and unloads the ones that have left it since the
			// last call. Example: previously {A,B} and now {B,C} means C is added, B is kept and
			// A's leaf is removed.
			if (m_oMapWND == null || m_nSelectedGridIndex == (-1) || !m_oGridFile.IsOpen() || m_oCurrentDocumentSheets == null)
				return;

			cExtent oExtent = m_oMapWND.GetExtent(true);
			oExtent = (cExtent)m_oMapWND.Workspace.ResetTransform(oExtent);

			cElements elements = m_oGridFile.Search(oExtent, eSearchingModes.Overlaps, "");
			
			List<FieldInfo> fieldList = GetFieldList();

			cProperty prop = null;
			foreach (cElement element in elements)
			{
				foreach (FieldInfo fieldInfo in fieldList)
				{
					prop = element.GetProperty(fieldInfo.Name);
					if (prop != null)
					{
						string newLeafName = GetLeafName(prop, fieldInfo);

						if (!m_oCurrentDocumentSheets.IsLeafLoaded(m_pCadGridElements[m_nSelectedGridIndex], newLeafName))
						{
							m_oCurrentDocumentSheets.AddLeaf(m_pCadGridElements[m_nSelectedGridIndex], newLeafName);
						}
					}
				}

				if (m_oPreviousElements != null)
				{
					// Anything still visible is taken out of the previous set, so what remains
					// afterwards is exactly what scrolled out of view.
					m_oPreviousElements.Remove(element);
				}
			}

			string previousLeafName;
			if (m_oPreviousElements != null)
			{
				foreach (cElement element in m_oPreviousElements)
				{
					foreach (FieldInfo fieldInfo in fieldList)
					{
						prop = element.GetProperty(fieldInfo.Name);
						if (prop != null)
						{
							previousLeafName = GetLeafName(prop, fieldInfo);

							if (m_oCurrentDocumentSheets.IsLeafLoaded(m_pCadGridElements[m_nSelectedGridIndex], previousLeafName))
							{
								m_oCurrentDocumentSheets.RemoveLeaf(m_pCadGridElements[m_nSelectedGridIndex], previousLeafName);
							}
						}
					}
				}
			}

			// Saved as the baseline for the next call.
			m_oPreviousElements=m_oGridFile.Search(oExtent, eSearchingModes.Overlaps, "");

			MapInvalidate(true);
		}

		/// <summary>
		/// Has no guards of its own. It depends on RefreshDialog disabling its button when no grid
		/// is selected, and on the caller checking the window.
		/// </summary>
		private void RemoveDocumentLeafsInRange()
		{
			cExtent oExtent = m_oMapWND.GetExtent(true);
			oExtent = (cExtent)m_oMapWND.Workspace.ResetTransform(oExtent);

			cElements elements = m_oGridFile.Search(oExtent, eSearchingModes.Overlaps, "");

			cProperty prop = null;
			foreach (cElement element in elements)
			{
				List<FieldInfo> fieldList = GetFieldList();

				foreach (FieldInfo fieldInfo in fieldList)
				{
					prop = element.GetProperty(fieldInfo.Name);
					if (prop != null)
					{
						string leafName = GetLeafName(prop, fieldInfo);

						m_oCurrentDocumentSheets.RemoveLeaf(m_pCadGridElements[m_nSelectedGridIndex], leafName);
						MapInvalidate(true);
					}
				}
			}
		}

		private bool IsLeafLoaded(string leafName)
		{
			bool bLeafLoaded = false;

			// Reports false when there is no current workspace or no selected grid.
			if (m_oCurrentDocumentSheets != null && m_nSelectedGridIndex > (-1))
			{
				bLeafLoaded = m_oCurrentDocumentSheets.IsLeafLoaded(m_pCadGridElements[m_nSelectedGridIndex], leafName);
			}

			return bLeafLoaded;
		}

		private void RefreshDialog()
		{
			// With no attached window and workspace, every button and the form itself are
			// disabled.
			if (DesignMode || m_oMapWND == null || m_oMapWND.Workspace == null)
			{
				for (int i = 0; i < m_tbToolBar.Buttons.Count; i++)
				{
					m_tbToolBar.Buttons[i].Enabled = false;
				}
				
				this.Enabled = false;
				return;
			}

			for (int i = 0; i < m_tbToolBar.Buttons.Count; i++)
			{
				m_tbToolBar.Buttons[i].Enabled = true;
			}

			this.Enabled = true;

			// The in-range and dynamic buttons are only ever disabled here; with a grid selected
			// they keep the enabled state set by the loop above. This path uses m_oApplication, so
			// Initialize must have run.
			if (m_nSelectedGridIndex == (-1))
			{
				m_chAdd.Enabled = false;
				m_chRemove.Enabled = false;
				m_btRemoveAll.Enabled = false;
				m_btAddSheetsInRange.Enabled = false;
				m_btRemoveSheetsInRange.Enabled = false;
				m_chShowDynamic.Enabled = false;
				m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("CADGrid.NoGrid");
			}
			else
			{
				m_chAdd.Enabled = true;
				m_chRemove.Enabled = true;
				m_btRemoveAll.Enabled = true;
				m_oApplication.StatusMessagePanel.Text = m_pCadGridElements[m_nSelectedGridIndex].Name;
			}

			// The grid dropdown stays usable whenever grids exist, even if opening the selected
			// one failed.
			m_cbGrid.Enabled = (m_pCadGridElements.Length > 0);
		}
		#endregion
	}
}
