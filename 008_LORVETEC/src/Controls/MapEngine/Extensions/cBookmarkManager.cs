#region File Attributes
/*****************************\
 * 
 * Uso:
 * Gestionar paisajes virtuales definidos por un nombre y una posición de cámara.
 * 
 ********************************/

#endregion

#region Using Directives

using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

using LORVETEC.Data;
using LORVETEC.Utils;
using LORVETEC.Utils.GUI;
using LORVETEC.Utils.GUI.CommonDialogs;
using LORVETEC.Forms;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics;
#endregion

namespace LORVETEC.Controls.MapEngine.Extensions
{

	/// <summary>
	/// Map extension that manages camera bookmarks for each document.
	/// It stores the bookmarks in an xml file.
	/// </summary>
	public class cBookmarkManager : LORVETEC.Controls.MapEngine.IMapExtension
    {
        #region Nested classes
        /// <summary>
        /// Records which drop-down button opened the shared m_contextMenu. Both Choose and Remove
        /// use that one menu, so a menu item click reads this value to decide whether to jump to
        /// the bookmark or delete it.
        /// </summary>
        private enum eDropDownOperation
        {
            None = 0,
            Set,
            Remove
        }
        #endregion

        #region Class constants
        /// <summary>
        /// Custom tool IDs are cast to eUserToolTypes and stored in the map window's UserTool. The
        /// mouse-down and tool-change handlers compare the active tool against these two values to
        /// tell that a bookmark pick is pending and which action it is for.
        /// </summary>
        private const int m_toolIDSelectBookmark = 4036;
        private const int m_toolIDRemoveBookmark = 4037;
        #endregion
        
        #region Attributes

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolBar m_tlbToolBar;
        private System.Windows.Forms.ImageList m_ilImageList;
        private System.Windows.Forms.ToolBarButton m_btConfig;
        private System.Windows.Forms.ToolBarButton m_separator0;
        private System.Windows.Forms.ToolBarButton m_btAdd;
        private System.Windows.Forms.ToolBarButton m_btRemove;
        private System.Windows.Forms.ToolBarButton m_btRemoveAll;
        private System.Windows.Forms.ToolBarButton m_separator1;
        private System.Windows.Forms.ToolBarButton m_btChoose;
        private System.Windows.Forms.ToolBarButton m_btNext;
        private System.Windows.Forms.ToolBarButton m_btPrev;
        private System.Windows.Forms.ToolTip m_ttToolTip;
        private System.Windows.Forms.ToolBarButton m_btGotoXY;
        private System.Windows.Forms.ToolBarButton m_chBookmarksVisible;
        private System.Windows.Forms.ToolBarButton m_separator2;
        private System.Windows.Forms.ContextMenu m_contextMenu;

        /// <summary>
        /// The attached map window. It is null while detached, and also when AttachWindow received
        /// a window without a workspace. Most handlers and procedures check it before use.
        /// </summary>
        internal cMapWndCtrl m_oMapWND;
        private LORVETEC.Controls.MapEngine.IMapApplication m_oApplication;

        /// <summary>
        /// Maps a workspace Guid to its cDocumentBookmarks. It keeps entries for documents that are
        /// not currently attached, and WriteAttributeString saves all of them. 51 is only the
        /// initial capacity.
        /// </summary>
        private Hashtable m_mDocumentsBookmarks;
        /// <summary>
        /// The entry of the attached workspace. It is the same object that is stored in the table,
        /// so adding or removing through it changes what gets saved.
        /// </summary>
        private cDocumentBookmarks m_oCurrentDocumentBookmarks;

        /// <summary>
        /// The terrain passed to each bookmark's ApplyTerrain. It is null when the attached
        /// workspace has no 3D terrain, or after a terrain removal notification.
        /// </summary>
        private c3dTerrain m_o3dTerrain = null;
        /// <summary>
        /// The symbol drawn at each bookmark point after the 3D workspace renders. It is 5 wide in
        /// a bluish RGB colour.
        /// </summary>
        internal cMapSymbolPNT m_oBookmarkPointSymbol;
        /// <summary>
        /// The user tool that was active when Choose was pressed. The mouse-down handler restores
        /// it after a pick, whether or not a bookmark was hit.
        /// </summary>
        private int m_oPreviousToolId;

        /// <summary>
        /// Set in ButtonDropDown and read in m_contextMenu_ItemClick. It stays None until the first
        /// drop-down opens, and menu clicks do nothing while it is None.
        /// </summary>
        private eDropDownOperation m_oDropDownOperation;
        #endregion
        
        #region Constructor
        public cBookmarkManager()
		{
            m_mDocumentsBookmarks = new Hashtable(51);
            m_oCurrentDocumentBookmarks = null;

            m_oBookmarkPointSymbol = new cMapSymbolPNT();
            m_oBookmarkPointSymbol.Width = 5;
            m_oBookmarkPointSymbol.Color = System.ClassHelper.ToRGB(75, 75, 255);

            // The part's string table, before any GetString.
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

            // Required for Win Form Designer support
            InitializeComponent();
		}
		#endregion

        #region Code windows generated

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cBookmarkManager));
            this.m_tlbToolBar = new System.Windows.Forms.ToolBar();
            this.m_btConfig = new System.Windows.Forms.ToolBarButton();
            this.m_separator0 = new System.Windows.Forms.ToolBarButton();
            this.m_chBookmarksVisible = new System.Windows.Forms.ToolBarButton();
            this.m_separator2 = new System.Windows.Forms.ToolBarButton();
            this.m_btAdd = new System.Windows.Forms.ToolBarButton();
            this.m_btRemove = new System.Windows.Forms.ToolBarButton();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.m_btRemoveAll = new System.Windows.Forms.ToolBarButton();
            this.m_separator1 = new System.Windows.Forms.ToolBarButton();
            this.m_btChoose = new System.Windows.Forms.ToolBarButton();
            this.m_btNext = new System.Windows.Forms.ToolBarButton();
            this.m_btPrev = new System.Windows.Forms.ToolBarButton();
            this.m_btGotoXY = new System.Windows.Forms.ToolBarButton();
            this.m_ilImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_tlbToolBar
            // 
            this.m_tlbToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.m_tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_btConfig,
            this.m_separator0,
            this.m_chBookmarksVisible,
            this.m_separator2,
            this.m_btAdd,
            this.m_btRemove,
            this.m_btRemoveAll,
            this.m_separator1,
            this.m_btChoose,
            this.m_btNext,
            this.m_btPrev,
            this.m_btGotoXY});
            this.m_tlbToolBar.ButtonSize = new System.Drawing.Size(25, 24);
            this.m_tlbToolBar.Divider = false;
            this.m_tlbToolBar.DropDownArrows = true;
            this.m_tlbToolBar.ImageList = this.m_ilImageList;
            this.m_tlbToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_tlbToolBar.Name = "m_tlbToolBar";
            this.m_tlbToolBar.ShowToolTips = true;
            this.m_tlbToolBar.Size = new System.Drawing.Size(325, 34);
            this.m_tlbToolBar.TabIndex = 0;
            this.m_tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_tlbToolBar_ButtonClick);
            this.m_tlbToolBar.ButtonDropDown += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_tlbToolBar_ButtonDropDown);
            // 
            // m_btConfig
            // 
            this.m_btConfig.ImageIndex = 0;
            this.m_btConfig.Name = "m_btConfig";
            this.m_btConfig.ToolTipText = "Configurar elementos de extensión";
            this.m_btConfig.Visible = false;
            // 
            // m_separator0
            // 
            this.m_separator0.Name = "m_separator0";
            this.m_separator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.m_separator0.Visible = false;
            // 
            // m_chBookmarksVisible
            // 
            this.m_chBookmarksVisible.ImageIndex = 11;
            this.m_chBookmarksVisible.Name = "m_chBookmarksVisible";
            this.m_chBookmarksVisible.Pushed = true;
            this.m_chBookmarksVisible.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.m_chBookmarksVisible.ToolTipText = "Mostrar Marcadores";
            // 
            // m_separator2
            // 
            this.m_separator2.Name = "m_separator2";
            this.m_separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_btAdd
            // 
            this.m_btAdd.ImageIndex = 2;
            this.m_btAdd.Name = "m_btAdd";
            this.m_btAdd.ToolTipText = "Añadir Marcador";
            // 
            // m_btRemove
            // 
            this.m_btRemove.DropDownMenu = this.m_contextMenu;
            this.m_btRemove.ImageIndex = 6;
            this.m_btRemove.Name = "m_btRemove";
            this.m_btRemove.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.m_btRemove.ToolTipText = "Eliminar Marcador";
            // 
            // m_btRemoveAll
            // 
            this.m_btRemoveAll.ImageIndex = 7;
            this.m_btRemoveAll.Name = "m_btRemoveAll";
            this.m_btRemoveAll.ToolTipText = "Eliminar todos los Marcadores";
            // 
            // m_separator1
            // 
            this.m_separator1.Name = "m_separator1";
            this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_btChoose
            // 
            this.m_btChoose.DropDownMenu = this.m_contextMenu;
            this.m_btChoose.ImageIndex = 9;
            this.m_btChoose.Name = "m_btChoose";
            this.m_btChoose.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.m_btChoose.ToolTipText = "Elegir Marcador";
            // 
            // m_btNext
            // 
            this.m_btNext.ImageIndex = 4;
            this.m_btNext.Name = "m_btNext";
            this.m_btNext.ToolTipText = "Ir al siguiente Marcador";
            // 
            // m_btPrev
            // 
            this.m_btPrev.ImageIndex = 5;
            this.m_btPrev.Name = "m_btPrev";
            this.m_btPrev.ToolTipText = "Ir al Marcador anterior";
            // 
            // m_btGotoXY
            // 
            this.m_btGotoXY.ImageIndex = 8;
            this.m_btGotoXY.Name = "m_btGotoXY";
            this.m_btGotoXY.ToolTipText = "Ir al punto (X,Y)";
            // 
            // m_ilImageList
            // 
            this.m_ilImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilImageList.ImageStream")));
            this.m_ilImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilImageList.Images.SetKeyName(0, "");
            this.m_ilImageList.Images.SetKeyName(1, "");
            this.m_ilImageList.Images.SetKeyName(2, "");
            this.m_ilImageList.Images.SetKeyName(3, "");
            this.m_ilImageList.Images.SetKeyName(4, "");
            this.m_ilImageList.Images.SetKeyName(5, "");
            this.m_ilImageList.Images.SetKeyName(6, "");
            this.m_ilImageList.Images.SetKeyName(7, "");
            this.m_ilImageList.Images.SetKeyName(8, "GoToXY.ico");
            this.m_ilImageList.Images.SetKeyName(9, "bookmarkSet.ico");
            this.m_ilImageList.Images.SetKeyName(10, "eye.ico");
            this.m_ilImageList.Images.SetKeyName(11, "bookmarksVisible.png");
            // 
            // cBookmarkManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(325, 29);
            this.ContainsToolbar = true;
            this.Controls.Add(this.m_tlbToolBar);
            this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cBookmarkManager";
            this.Text = "Gestor de Marcadores";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Removes unused references
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
        }
        #endregion

        #region overrides

        #region LORVETEC.Graphics.MapEngineWrapper.IMapExtension Implementation
        
        /// <summary>
        /// Saves the whole bookmark table to a fixed TcBookmarks.xml file under the local
        /// application data folder, building the XML by hand. It does not write into oXwriter;
        /// oXwriter is only passed on to the base class afterwards.
        /// </summary>
        public override void WriteAttributeString(System.Xml.XmlTextWriter oXwriter)
        {
            string outputPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\LORVETEC\GPCPrograms";
            if (!System.IO.Directory.Exists(outputPath))
                System.IO.Directory.CreateDirectory(outputPath);

            outputPath += @"\TcBookmarks.xml";

            // The false argument truncates any existing file, so every save replaces the full
            // content. StreamWriter's default UTF-8 encoding matches the declared XML encoding.
            StreamWriter sw = new StreamWriter(outputPath, false);

            // initial document definition 
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sw.WriteLine("<!--Documento de configuración de extensión de TcEditor.-->");
            sw.WriteLine("<TcBookmarks>");

            // navigate to document bookmarks map
            IDictionaryEnumerator em = m_mDocumentsBookmarks.GetEnumerator();
            // Hashtable enumeration order is not defined, so the order of documents in the file
            // can differ between saves.
            while (em.MoveNext())
            {
                cDocumentBookmarks bookmarks = (cDocumentBookmarks)em.Value;
                Guid id = (Guid)em.Key;

                // A Documents wrapper is written for every stored entry, but only entries whose
                // workspace is open or that hold bookmarks get a Document inside it. The reader
                // selects Documents/Document, so the empty wrappers are skipped.
                sw.WriteLine("  <Documents>");
                if (DocExists(id) || bookmarks.m_pBookmarks.Length > 0)
                {
                    sw.WriteLine("    <Document>");

                    // The Guid is written in its default hyphenated form wrapped in braces. The
                    // Guid string constructor used by ParseAttributeString accepts that braced
                    // form.
                    sw.WriteLine("      <ID>{" + id + "}</ID>");
                    sw.WriteLine("      <Bookmarks>");
                    
                    for (int j = 0; j < bookmarks.m_pBookmarks.Length; j++)
                    {
                        sw.WriteLine("        <Bookmark>");
                        // The name is escaped with SecurityElement.Escape so characters such as <
                        // and & cannot break the XML. The coordinates below are written with
                        // double's default culture-sensitive ToString.
                        sw.WriteLine("          <Name>" + System.Security.SecurityElement.Escape(bookmarks.m_pBookmarks[j].m_name) + "</Name>");
                        sw.WriteLine("          <EyePosX>" + bookmarks.m_pBookmarks[j].m_eyePos.x + "</EyePosX>");
                        sw.WriteLine("          <EyePosY>" + bookmarks.m_pBookmarks[j].m_eyePos.y + "</EyePosY>");
                        sw.WriteLine("          <EyePosZ>" + bookmarks.m_pBookmarks[j].m_eyePos.z + "</EyePosZ>");
                        sw.WriteLine("          <LookAtPosX>" + bookmarks.m_pBookmarks[j].m_lookAtPos.x + "</LookAtPosX>");
                        sw.WriteLine("          <LookAtPosY>" + bookmarks.m_pBookmarks[j].m_lookAtPos.y + "</LookAtPosY>");
                        sw.WriteLine("          <LookAtPosZ>" + bookmarks.m_pBookmarks[j].m_lookAtPos.z + "</LookAtPosZ>");
                        sw.WriteLine("          <UpvectorX>" + bookmarks.m_pBookmarks[j].m_upVector.x + "</UpvectorX>");
                        sw.WriteLine("          <UpvectorY>" + bookmarks.m_pBookmarks[j].m_upVector.y + "</UpvectorY>");
                        sw.WriteLine("          <UpvectorZ>" + bookmarks.m_pBookmarks[j].m_upVector.z + "</UpvectorZ>");
                        sw.WriteLine("        </Bookmark>");
                    }

                    sw.WriteLine("      </Bookmarks>");
                    sw.WriteLine("    </Document>");
                }
                sw.WriteLine("  </Documents>");
            }
            sw.WriteLine("</TcBookmarks>");
            sw.Close();
            
            base.WriteAttributeString(oXwriter);
        }

        /// <summary>
        /// Loads bookmarks from the same fixed file that WriteAttributeString writes; oXreader is
        /// only given to the base class. Documents are added into the existing table and are not
        /// merged with it, and the toolbar state is refreshed at the end.
        /// </summary>
        public override void ParseAttributeString(System.Xml.XPath.XPathNavigator oXreader)
        {
            base.ParseAttributeString(oXreader);

            // The empty catch ends loading silently on a missing file, malformed XML, an
            // unparsable ID or a duplicate Guid. Documents added before the failure stay in the
            // table.
            try
            {
                // Carga de los datos XML
                string outputPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\LORVETEC\GPCPrograms";
                outputPath += @"\TcBookmarks.xml";

                // These are declared outside the loops. A Document without ID therefore reuses the
                // previous document's guid (Guid.Empty for the first one), and a Bookmark missing
                // an element keeps the previous bookmark's value for that field.
                Guid guid = Guid.Empty;
                string name = "";
                tPoint3D eyePos = tPoint3D.Empty;
                tPoint3D lookAtPos = tPoint3D.Empty;
                tPoint3D upVector = tPoint3D.Empty;

                XPathDocument doc = new XPathDocument(outputPath);
                XPathNavigator nav = doc.CreateNavigator();
                XPathNodeIterator it = null;

                // Only Document elements are selected, so the empty Documents wrappers written for
                // skipped entries add nothing.
                it = nav.Select("/TcBookmarks/Documents/Document");
                while (it.MoveNext())
                {
                    cDocumentBookmarks bookmarks = new cDocumentBookmarks();

                    XPathNodeIterator it2 = it.Current.Select("ID");
                    if (it2.MoveNext())
                        guid = new Guid(it2.Current.Value);

                    it2 = it.Current.Select("Bookmarks/Bookmark");
                    while (it2.MoveNext())
                    {
                        XPathNodeIterator itX = it2.Current.Select("Name");
                        if (itX.MoveNext()) name = itX.Current.Value.ToString();

                        itX = it2.Current.Select("EyePosX");
                        if (itX.MoveNext()) eyePos.x = TextUtils.ConvertToDouble(itX.Current.Value);
                        itX = it2.Current.Select("EyePosY");
                        if (itX.MoveNext()) eyePos.y = TextUtils.ConvertToDouble(itX.Current.Value);
                        itX = it2.Current.Select("EyePosZ");
                        if (itX.MoveNext()) eyePos.z = TextUtils.ConvertToDouble(itX.Current.Value);

                        itX = it2.Current.Select("LookAtPosX");
                        if (itX.MoveNext()) lookAtPos.x = TextUtils.ConvertToDouble(itX.Current.Value);
                        itX = it2.Current.Select("LookAtPosY");
                        if (itX.MoveNext()) lookAtPos.y = TextUtils.ConvertToDouble(itX.Current.Value);
                        itX = it2.Current.Select("LookAtPosZ");
                        if (itX.MoveNext()) lookAtPos.z = TextUtils.ConvertToDouble(itX.Current.Value);

                        itX = it2.Current.Select("UpvectorX");
                        if (itX.MoveNext()) upVector.x = TextUtils.ConvertToDouble(itX.Current.Value);
                        itX = it2.Current.Select("UpvectorY");
                        if (itX.MoveNext()) upVector.y = TextUtils.ConvertToDouble(itX.Current.Value);
                        itX = it2.Current.Select("UpvectorZ");
                        if (itX.MoveNext()) upVector.z = TextUtils.ConvertToDouble(itX.Current.Value);

                        cBookmark bookmark = new cBookmark(name, eyePos, lookAtPos, upVector);
                        bookmarks.AddBookmark(bookmark);
                    }

                    // Hashtable.Add throws ArgumentException when the Guid is already a key. That
                    // exception lands in the catch below and stops the remaining documents from
                    // loading.
                    m_mDocumentsBookmarks.Add(guid, bookmarks);
                }
            }
            catch
            {
            }

            // With no window attached this disables every action button. Otherwise it sets their
            // state from the attached document's bookmarks.
            RefreshDialog();
        }

        /// <summary>
        /// The application is kept for the status panel text and for DocExists, which checks it
        /// against the open workspaces.
        /// </summary>
        public override bool Initialize(LORVETEC.Controls.MapEngine.IMapApplication oApplication)
        {
            m_oApplication = oApplication;
            return base.Initialize(oApplication);
        }

        public override void Terminate()
        {
            m_oApplication = null;
            	base .Terminate ();
        }


        /// <summary>
        /// A null window or null workspace leaves the extension detached. It returns before any
        /// event is hooked and before base.AttachWindow is called.
        /// </summary>
        public override void AttachWindow(cMapWndCtrl oMapWnd)
        {
            if(oMapWnd == null || oMapWnd.Workspace == null)
            {
                m_oMapWND = null;                
                return;
            }
            m_oMapWND = oMapWnd;

            // definicion de manejadores de eventos del control de mapa
            m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
            m_oMapWND.OnAfterPaint += new cMapWndCtrl.AfterPaintEventHandler(m_mapWND_OnAfterPaint);
            m_oMapWND.MouseDown += new MouseEventHandler(m_oMapWND_MouseDown);
            m_oMapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(this.Workspace_OnAfterRenderWorkspace);
            m_oMapWND.Workspace.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(this.Workspace_OnNotifiedState);

            // manejando el alcance del workspace...
            cDocumentBookmarks oBookmarks = (cDocumentBookmarks)m_mDocumentsBookmarks[m_oMapWND.Workspace.Guid];
            if (oBookmarks == null)
            {
                oBookmarks = new cDocumentBookmarks();
                m_mDocumentsBookmarks[m_oMapWND.Workspace.Guid] = oBookmarks;
            }            
            m_oCurrentDocumentBookmarks = oBookmarks;
            
            // RebuildChooseMenu dereferences m_oCurrentDocumentBookmarks, so it must run after the
            // assignment above.
            RebuildChooseMenu();

            // The terrain is reset first so the new document's bookmarks never keep the previous
            // document's terrain. It is then taken from the workspace's LastTerrain when one
            // exists.
            m_o3dTerrain = null;

            if(m_oMapWND.Workspace != null && m_oMapWND.Workspace.HasTerrain3D())
                m_o3dTerrain = m_oMapWND.Workspace.LastTerrain;

            // Reprojects every bookmark of this document onto the chosen terrain (possibly null)
            // and requests a redraw.
            ApplyTerrain();

            base.AttachWindow(oMapWnd);

            RefreshDialog();
        }
        
        /// <summary>
        /// Unhooks the handlers only when a window with a workspace is attached. The current set is
        /// cleared, but its table entry is kept, so the bookmarks come back when the same Guid
        /// attaches again. The final RefreshDialog, with no window, disables all buttons.
        /// </summary>
        public override void DetachWindow()
        {
            // unbinding document
            if (m_oMapWND != null && m_oMapWND.Workspace != null)
            {
                // desactiva los eventos del control de mapa
                m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(m_oMapWND_OnChangeUserTool);
                m_oMapWND.OnAfterPaint -= new cMapWndCtrl.AfterPaintEventHandler(m_mapWND_OnAfterPaint);
                m_oMapWND.MouseDown -= new MouseEventHandler(m_oMapWND_MouseDown);
                m_oMapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(this.Workspace_OnAfterRenderWorkspace);
                m_oMapWND.Workspace.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(this.Workspace_OnNotifiedState);

                m_oMapWND = null;
            }

            m_oCurrentDocumentBookmarks = null;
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

        #region Event handlers
        /// <summary>
        /// Keeps the Choose and Remove buttons pushed exactly while their pick tool is active, and
        /// shows a hand cursor for either tool. For other tools the window's current cursor is
        /// simply assigned back.
        /// </summary>
        private void m_oMapWND_OnChangeUserTool(eUserToolTypes eUserTool)
        {
            Cursor oCursor = m_oMapWND.Cursor;
            
            m_btChoose.Pushed = ((int)eUserTool == m_toolIDSelectBookmark);
            m_btRemove.Pushed = ((int)eUserTool == m_toolIDRemoveBookmark);

            if (m_btChoose.Pushed || m_btRemove.Pushed)
            {
                oCursor = System.Windows.Forms.Cursors.Hand;
            }

            m_oMapWND.Cursor = oCursor;
        }

        /// <summary>
        /// A terrain added to the workspace becomes the current terrain, and bookmarks are
        /// reprojected onto it. Any terrain removal clears the terrain, whichever terrain it was.
        /// Other notification codes are ignored, and the handler returns true in every case.
        /// </summary>
        private bool Workspace_OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
        {
            switch (eNotifyCode)
            {
                case eNotifyCodes.ObjectAdded:
                    c3dTerrain terrain = theObject as c3dTerrain;
                    if (terrain != null)
                    {
                        m_o3dTerrain = terrain;
                        ApplyTerrain();
                    }
                    break;

                case eNotifyCodes.ObjectRemoved:
                    c3dTerrain remTerrain = theObject as c3dTerrain;

                    if (remTerrain != null)
                    {
                        m_o3dTerrain = null;
                        ApplyTerrain();
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Compares the camera's eye, look-at and up vector with the current bookmark. If any of
        /// them differs, the current index becomes -1. RefreshDialog then disables Remove and Prev
        /// and enables Next for a non-empty list, since -1 &lt; Length-1. For example, after
        /// SetBookmark(2) and a pan, Next goes to bookmark 0.
        /// </summary>
        private void OnCheckCameraState(c3dCamera camera)
        {
            if (m_oCurrentDocumentBookmarks != null)
            {
                if (m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex != -1)
                {
                    // comprobando que la camara actual sigue correspondiendo con el bookmark actual
                    if ((camera.GetEyePos() != m_oCurrentDocumentBookmarks.m_pBookmarks[m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex].m_eyePos) ||
                        (camera.GetLookAtPos() != m_oCurrentDocumentBookmarks.m_pBookmarks[m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex].m_lookAtPos) ||
                        (camera.GetUpVector() != m_oCurrentDocumentBookmarks.m_pBookmarks[m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex].m_upVector))
                    {
                        m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex = -1;
                        RefreshDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Draws a balloon for each bookmark only while the visibility toggle is pushed. Each
        /// balloon shows the bookmark's name and image 1 from the image list, at the window
        /// position of its m_oBookMarkPoint, using the form's font.
        /// </summary>
        private void m_mapWND_OnAfterPaint(PaintEventArgs e)
        {
            // Draws the name balloons in window coordinates after painting.
            if (m_chBookmarksVisible.Pushed)
            {
                Image oBookmarkImage = this.m_ilImageList.Images[1];

                foreach (cBookmark oBookmark in m_oCurrentDocumentBookmarks.m_pBookmarks)
                {
                    Point oPoint = m_oMapWND.ToWndPoint(oBookmark.m_oBookMarkPoint);
                    GraphicsHelper.DrawBalloon(e.Graphics, oPoint, Brushes.LightBlue, oBookmark.m_name, Font, SystemBrushes.ControlText, oBookmarkImage);
                }
            }
        }

        /// <summary>
        /// The 3D counterpart of the balloon drawing: each bookmark point is rendered with the
        /// bookmark symbol once the workspace has rendered.
        /// </summary>
        private void Workspace_OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            if (m_chBookmarksVisible.Pushed)
            {
                foreach (cBookmark oBookmark in m_oCurrentDocumentBookmarks.m_pBookmarks)
                {
                    tPoint3D pointWnd = oBookmark.m_oBookMarkPoint;
                    m_oMapWND.Workspace.Render(pointWnd, m_oBookmarkPointSymbol);
                }
            }
        }

        /// <summary>
        /// Acts only while a pick tool is active. The click is converted to map coordinates, and
        /// the bookmark whose point is nearest to it is chosen. Because the test uses strict &lt;,
        /// ties keep the earlier index: distances 4, 2, 2 pick index 1. An empty list leaves -1, so
        /// nothing is set or removed.
        /// </summary>
        private void m_oMapWND_MouseDown(object sender, MouseEventArgs e)
        {
            if ((int)m_oMapWND.UserTool == m_toolIDSelectBookmark || (int)m_oMapWND.UserTool == m_toolIDRemoveBookmark)
            {
                tPoint3D mapPoint = m_oMapWND.ToMapPoint(e.X, e.Y);

                // search the most prefer bookmark to go
                double dMinDistance = double.MaxValue;
                int iClosestBookmark = -1;
                int index = 0;
                foreach (cBookmark oBookmark in m_oCurrentDocumentBookmarks.m_pBookmarks)
                {
                    tPoint3D dif = mapPoint - oBookmark.m_oBookMarkPoint;
                    double dist = Math.Abs(dif.Length());

                    if (dist < dMinDistance)
                    {
                        dMinDistance = dist;
                        iClosestBookmark = index;
                    }

                    index++;
                }

                if (iClosestBookmark >= 0)
                {
                    if ((int)m_oMapWND.UserTool == m_toolIDSelectBookmark)
                        SetBookmark(iClosestBookmark);
                    else
                        RemoveBookmark(iClosestBookmark);
                }

                // The previous tool is restored even when no bookmark was found, so each pick tool
                // handles a single click.
                m_oMapWND.UserTool = (eUserToolTypes)m_oPreviousToolId;
            }

        }

        /// <summary>
        /// No action runs in the designer, with no map window, or with no document set attached.
        /// </summary>
        private void m_tlbToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (DesignMode || m_oMapWND == null || m_oCurrentDocumentBookmarks == null)
            {
                return;
            }

            if (e.Button.Equals(m_btConfig))
            {
                ShowPropertyPage();
            }
            else if (e.Button.Equals(m_btAdd))
            {
                // A null result from the input dialog adds nothing. Otherwise the new bookmark
                // captures the current camera and is projected onto the current terrain.
                string name = InputTextDlg.InputText(ResourceHelper.GetString("BookmarkManager.InsertName"), Text, "");

                if (name != null)
                {
                    cBookmark oBookmark = new cBookmark(name, m_oMapWND.Camera);
                    oBookmark.ApplyTerrain(m_o3dTerrain);

                    if (m_oCurrentDocumentBookmarks != null)
                    {
                        m_oCurrentDocumentBookmarks.AddBookmark(oBookmark);
                        m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Bookmark") + " \"" + oBookmark.m_name + "\" " + ResourceHelper.GetString("Stored") + ".";

                        RebuildChooseMenu();
                        RefreshDialog();
                        MapInvalidate(false);
                    }
                }
            }
            else if (e.Button.Equals(m_btRemove))
            {
                // Makes the bookmarks visible and arms the remove-pick tool for the next click.
                // Unlike Choose, this does not record the current tool, so the tool restored after
                // the pick is the one Choose last stored.
                ShowBookmarks(true);
                m_oMapWND.UserTool = (eUserToolTypes)m_toolIDRemoveBookmark;
            }
            else if (e.Button.Equals(m_btRemoveAll))
            {
                // The confirmation guards clearing the whole list. RefreshDialog runs whether or
                // not the user confirms.
                if (MessageBox.Show(ResourceHelper.GetString("RemoveAllBookmarks"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    m_oCurrentDocumentBookmarks.RemoveAllBookmarks();
                    m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("AllBookmarksRemoved");

                    RebuildChooseMenu();
                }

                RefreshDialog();
            }
            else if (e.Button.Equals(m_btChoose))
            {
                ShowBookmarks(true);
                m_oPreviousToolId = (int)m_oMapWND.UserTool;
                m_oMapWND.UserTool = (eUserToolTypes)m_toolIDSelectBookmark;
            }
            else if (e.Button.Equals(m_btNext))
            {
                // With 3 bookmarks, index 2 fails 2 < 2 and nothing happens. Index -1, meaning the
                // camera has moved off any bookmark, goes to bookmark 0.
                int index = m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex;

                if (index < m_oCurrentDocumentBookmarks.m_pBookmarks.Length - 1)
                {
                    index++;
                    SetBookmark(index);
                }
            }
            else if (e.Button.Equals(m_btPrev))
            {
                // Index 0 or -1 leaves the camera unchanged. Only indices of 1 or more step back.
                int index = m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex;

                if (index > 0)
                {
                    index--;
                    SetBookmark(index);
                }
            }
            else if (e.Button.Equals(m_btGotoXY))
            {
                // The dialog is fixed to UTM. The current look-at point is taken out of the
                // workspace transform so the user sees map coordinates. The entered X and Y are
                // then transformed back, and the camera is placed over that point.
                cCoordinateInputBox oCoordinateInputBox = new cCoordinateInputBox();
                oCoordinateInputBox.Type = LORVETEC.Utils.GUI.CommonControls.cCoordinateBox.eType.UTM;
                oCoordinateInputBox.EnableTypeChange = false;

                // subtract current transform to transform to map coordinates
                tPoint3D position = m_oMapWND.Camera.GetLookAtPos();
                position = (tPoint3D)m_oMapWND.Workspace.ResetTransform(position);

                // transfer point to input dialog
                oCoordinateInputBox.X = position.x;
                oCoordinateInputBox.Y = position.y;

                if (oCoordinateInputBox.ShowDialog(this) == DialogResult.OK)
                {
                    position.x = oCoordinateInputBox.X;
                    position.y = oCoordinateInputBox.Y;

                    // apply transform to map coordinates
                    position = (tPoint3D)m_oMapWND.Workspace.ApplyTransform(position);
                    tPoint3D newEyePos = position;

                    // The eye keeps its current height, takes the new X and Y, and looks at the
                    // new point with up vector (0,1,0).
                    newEyePos.z = m_oMapWND.Camera.GetEyePos().z;

                    m_oMapWND.Camera.SetEyePos(newEyePos);
                    m_oMapWND.Camera.SetLookAtPos(position);
                    m_oMapWND.Camera.SetUpVector(0, 1, 0);
                    MapInvalidate(false);
                }
            }
            else if (e.Button.Equals(m_chBookmarksVisible))
            {
                ShowBookmarks(m_chBookmarksVisible.Pushed);
            }
        }

        /// <summary>
        /// Fires when a drop-down arrow is pressed, before the shared menu appears. It records
        /// which button owns this opening of the menu.
        /// </summary>
        private void m_tlbToolBar_ButtonDropDown(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Equals(m_btChoose))
                m_oDropDownOperation = eDropDownOperation.Set;
            else if (e.Button.Equals(m_btRemove))
                m_oDropDownOperation = eDropDownOperation.Remove;
        }

        /// <summary>
        /// A menu item's Index matches the bookmark index, because RebuildChooseMenu adds items in
        /// array order.
        /// </summary>
        private void m_contextMenu_ItemClick(object sender, EventArgs e)
        {
            MenuItem button = (MenuItem)sender;

            if (m_oDropDownOperation == eDropDownOperation.Set)
                SetBookmark(button.Index);
            else if (m_oDropDownOperation == eDropDownOperation.Remove)
                RemoveBookmark(button.Index);
        }
        #endregion

        #region Procedures

        /// <summary>
        /// Shows the extension's property page with an app-starting cursor, and restores the
        /// previous cursor afterwards. The map is redrawn when the sheet returns true or reports
        /// OK.
        /// </summary>
        private void ShowPropertyPage()
        {
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.AppStarting;

            IPropertyPage[] arrPages = { new cBookmarkManagerPP(this) };

            DialogResult pageResult = DialogResult.None;
            if (cPropertySheet.ShowDialog(arrPages, ResourceHelper.GetString("Application.PromptConfiguration"), out pageResult) || pageResult == DialogResult.OK)
            {
                MapInvalidate(false);
            }

            Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Invalidates the map view
        /// </summary>
        private void MapInvalidate(bool bShowProgressMessage)
        {
            if (m_oMapWND == null || m_oMapWND.Workspace == null)
                return;

            if (bShowProgressMessage)
            {
                m_oMapWND.Invalidate(true);
            }
            else
            {
                m_oMapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
            }
        }

        /// <summary>
        /// Check if the application is valid for the operation
        /// </summary>
        private bool IsMapDefined()
        {
            // True only when a window and workspace are attached and the drawing engine is not
            // tracking.
            return (m_oMapWND != null && m_oMapWND.Workspace != null && !m_oMapWND.DrawingEngine.IsTracking);
        }

        /// <summary>
        /// Makes a bookmark current and moves the camera to its eye, look-at and up vector. The
        /// index is stored before RefreshDialog so Next and Prev follow the new position. An
        /// out-of-range index moves nothing, but the menu is still rebuilt.
        /// </summary>
        private void SetBookmark(int index)
        {
            if (m_oMapWND != null && m_oCurrentDocumentBookmarks != null)
            {
                if (index >= 0 && index < m_oCurrentDocumentBookmarks.m_pBookmarks.Length)
                {
                    m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex = index;
                    m_oMapWND.Camera.SetEyePos(m_oCurrentDocumentBookmarks.m_pBookmarks[index].m_eyePos);
                    m_oMapWND.Camera.SetLookAtPos(m_oCurrentDocumentBookmarks.m_pBookmarks[index].m_lookAtPos);
                    m_oMapWND.Camera.SetUpVector(m_oCurrentDocumentBookmarks.m_pBookmarks[index].m_upVector);

                    RefreshDialog();
                    MapInvalidate(false);

                    m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Bookmark") + " \"" + m_oCurrentDocumentBookmarks.m_pBookmarks[index].m_name + "\" " + ResourceHelper.GetString("Set") + ".";
                }

                RebuildChooseMenu();
            }
        }

        /// <summary>
        /// The index is not range-checked here. Callers pass the nearest-bookmark index from a
        /// mouse pick, or a menu item index. The name is read for the prompt and the status text
        /// before the entry is removed, and RefreshDialog runs even when the user answers No.
        /// </summary>
        private void RemoveBookmark(int index)
        {
            if (m_oMapWND != null && m_oCurrentDocumentBookmarks != null)
            {
                if (MessageBox.Show(m_oCurrentDocumentBookmarks.m_pBookmarks[index].m_name + Environment.NewLine + ResourceHelper.GetString("RemoveBookmark"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Bookmark") + " \"" + m_oCurrentDocumentBookmarks.m_pBookmarks[index].m_name + "\" " + ResourceHelper.GetString("Removed") + ".";
                    m_oCurrentDocumentBookmarks.RemoveBookmark(index);
                    RebuildChooseMenu();
                }
                RefreshDialog();
            }
        }

        /// <summary>
        /// Looks up the attached workspace's entry by Guid. It returns null when no window is
        /// attached or the table has no entry for that Guid.
        /// </summary>
        private cDocumentBookmarks _GetCurrentDocumentBookmarks()
        {
            cDocumentBookmarks oBookmarks = null;

            if (m_oMapWND != null)
            {
                oBookmarks = (cDocumentBookmarks)m_mDocumentsBookmarks[m_oMapWND.Workspace.Guid];
            }
            return oBookmarks;
        }

        /// <summary>
        /// Refresh dialog controls
        /// </summary>
        private void RefreshDialog()
        {
            // With a window attached but no current set, the buttons keep their previous state.
            // Remove needs a current bookmark. With 3 bookmarks and index 0, Next is enabled and
            // Prev disabled; with index -1, Remove and Prev are disabled and Next is enabled.
            if (m_oMapWND != null)
            {
                if (m_oCurrentDocumentBookmarks != null)
                {
                    bool bBookMarks = m_oCurrentDocumentBookmarks.m_pBookmarks.Length > 0 ? true : false;

                    m_btAdd.Enabled = true;
                    m_btRemove.Enabled = m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex >= 0;
                    m_btRemoveAll.Enabled = bBookMarks;
                    m_btChoose.Enabled = bBookMarks;
                    m_btNext.Enabled = bBookMarks && (m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex < m_oCurrentDocumentBookmarks.m_pBookmarks.Length - 1);
                    m_btPrev.Enabled = bBookMarks && (m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex > 0);
                }
            }
            else
            {
                m_btAdd.Enabled = false;
                m_btRemove.Enabled = false;
                m_btRemoveAll.Enabled = false;
                m_btChoose.Enabled = false;
                m_btNext.Enabled = false;
                m_btPrev.Enabled = false;
            }
        }

        /// <summary>
        /// Returns false when no application is set, which includes after Terminate. A save made
        /// then writes only documents that hold bookmarks.
        /// </summary>
        private bool DocExists(Guid docId)
        {
            if (m_oApplication != null)
            {
                // A linear scan of the open workspaces, matching by Guid.
                for (int j = 0; j < m_oApplication.Workspaces.Length; j++)
                    if (m_oApplication.Workspaces[j].Guid == docId)
                        return true;
            }

            return false;
        }


        /// <summary>
        /// Rebuilds the shared drop-down from scratch, so items always mirror the array order and
        /// the check mark sits on the current index. It needs a non-null current set.
        /// </summary>
        private void RebuildChooseMenu()
        {
            this.m_contextMenu.MenuItems.Clear();

            MenuItem oMenuItem = null;

            for( int i = 0 ; i < m_oCurrentDocumentBookmarks.m_pBookmarks.Length ; i++)
            {
                oMenuItem = new MenuItem(m_oCurrentDocumentBookmarks.m_pBookmarks[i].m_name, new EventHandler(this.m_contextMenu_ItemClick));
                oMenuItem.Checked = (i == m_oCurrentDocumentBookmarks.m_nCurrentBookmarkIndex);

                this.m_contextMenu.MenuItems.Add(oMenuItem);
            }
        }

        /// <summary>
        /// Sets the toggle state that both the 2D and the 3D drawing handlers read, then redraws.
        /// </summary>
        private void ShowBookmarks(bool bShow)
        {
            m_chBookmarksVisible.Pushed = bShow;        
            MapInvalidate(false);
        }

        /// <summary>
        /// Passes the current terrain, which may be null, to every bookmark of the attached
        /// document, then redraws. It needs a non-null current set.
        /// </summary>
        private void ApplyTerrain()
        {
            foreach(cBookmark oBookmark in m_oCurrentDocumentBookmarks.m_pBookmarks)
            {
                oBookmark.ApplyTerrain(m_o3dTerrain);
            }
            
            MapInvalidate(false);
        }
        #endregion
        #endregion
    }
}
