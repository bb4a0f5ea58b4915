/*
 * A locator map window built on cSingleLocatorForm that loads a world workspace named in the
 * application settings and links it to the application's document map. InitializeWorkspace loads
 * that workspace, picks an active feature, switches to point identification, and hooks the mouse,
 * selection, render and document events. FinalizeWorkspace unhooks these and disposes the
 * workspace. When a point is identified, only the first element of the first recordset is kept,
 * the window from GetDocumentWND zooms to it, and every render outlines it in magenta. When
 * ShowCameraPos is on, each render also draws that window's camera eye position as a red point,
 * and changes of document extent trigger a redraw.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Descripción breve de cSingleSelectorForm.
	/// </summary>
	internal class cSingleSelectorForm : cSingleLocatorForm
	{
        /// <summary>
        /// The mouse move handler sets this tooltip on m_oMainWND using the text from GetToolTip at
        /// the cursor.
        /// </summary>
        private System.Windows.Forms.ToolTip			oToolTip;
        private System.Windows.Forms.ContextMenu		oContextMenu;
        private System.Windows.Forms.MenuItem			mnCameraPos;
        /// <summary>
        /// Clicking this picture opens oContextMenu at the cursor, which gives access to the camera
        /// position toggle.
        /// </summary>
        private System.Windows.Forms.PictureBox			pContextMenu2;
        private System.ComponentModel.IContainer		components;

        /// <summary>
        /// This is a one-element copy of the last identified selection. It is null when the
        /// selection was empty, and OnAfterRenderWorkspace draws it.
        /// </summary>
        private IMemRecordset							m_oRecordset = null;
        /// <summary>
        /// Kept equal to mnCameraPos.Checked through the ShowCameraPos setter.
        /// </summary>
        private bool									m_bShowCameraPos = false;
        /// <summary>
        /// Throttle counter for tooltip refreshes; starting at 5 means the first refresh happens on
        /// the second mouse move.
        /// </summary>
        private byte									m_iTryTTs = 5;

		#region Constructor(es)
		/// <summary>
		/// Constructor requerido para soporte del Diseñador Windows Forms
		/// </summary>
        protected cSingleSelectorForm()
        {
            // Only builds the controls, so no workspace is loaded and no handlers are hooked.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oApplication"></param>
        /// <param name="bOpenWorkspace"></param>
        public cSingleSelectorForm(IApplication oApplication, bool bOpenWorkspace)
        {
            InitializeComponent();
            // When bOpenWorkspace is false, no workspace, active feature or event handlers exist
            // until InitializeWorkspace is called.
            if (bOpenWorkspace)
                InitializeWorkspace(oApplication);
        }
        #endregion

        #region dispose
		/// <summary>
		/// Limpieza de los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        #endregion

		#region Código generado por el Diseñador de Windows Forms 
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cSingleSelectorForm));
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pContextMenu2 = new System.Windows.Forms.PictureBox();
            this.oContextMenu = new System.Windows.Forms.ContextMenu();
            this.mnCameraPos = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pContextMenu2)).BeginInit();
            this.SuspendLayout();
            // 
            // m_oMainWND
            // 
            resources.ApplyResources(this.m_oMainWND, "m_oMainWND");
            // 
            // oToolTip
            // 
            this.oToolTip.AutomaticDelay = 200;
            this.oToolTip.AutoPopDelay = 3000;
            this.oToolTip.InitialDelay = 200;
            this.oToolTip.ReshowDelay = 40;
            // 
            // pContextMenu2
            // 
            this.pContextMenu2.ContextMenu = this.oContextMenu;
            this.pContextMenu2.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pContextMenu2, "pContextMenu2");
            this.pContextMenu2.Name = "pContextMenu2";
            this.pContextMenu2.TabStop = false;
            this.pContextMenu2.Click += new System.EventHandler(this.pContextMenu2_Click);
            // 
            // oContextMenu
            // 
            this.oContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnCameraPos});
            // 
            // mnCameraPos
            // 
            this.mnCameraPos.Index = 0;
            resources.ApplyResources(this.mnCameraPos, "mnCameraPos");
            this.mnCameraPos.Click += new System.EventHandler(this.mnCameraPos_Click);
            // 
            // cSingleSelectorForm
            // 
            resources.ApplyResources(this, "$this");
            this.ContextMenu = this.oContextMenu;
            this.Controls.Add(this.pContextMenu2);
            this.Name = "cSingleSelectorForm";
            this.Controls.SetChildIndex(this.m_oMainWND, 0);
            this.Controls.SetChildIndex(this.pContextMenu2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pContextMenu2)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region Events
        private void pContextMenu2_Click(object sender, System.EventArgs e)
        {
            // Cursor.Position is in screen coordinates, and Show expects a point relative to this
            // form, hence the PointToClient conversion.
            oContextMenu.Show(this, PointToClient(Cursor.Position));
        }

        private void mnCameraPos_Click(object sender, System.EventArgs e)
        {
            if (m_oMainWND != null)
            {
                // The toggle goes through the property so the menu check follows it, and
                // NeedInvalidate asks for a redraw so the red point appears or disappears.
                this.ShowCameraPos = !this.ShowCameraPos;
                m_oMainWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, m_oMainWND.Workspace, null);
            }
        }

        private void cMapWndCtrl_OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Trace from 5: 5 > 5 is false and the counter becomes 6; on the next move 6 > 5
            // refreshes the tooltip and resets to 0. The following six moves see 0 to 5 and do
            // nothing, so refreshes then come every seventh move and the byte never passes 6.
            if (m_iTryTTs++ > 5)
            {
                string sTT = m_oMainWND.GetToolTip(e.X, e.Y);
                oToolTip.SetToolTip(m_oMainWND, sTT);
                m_iTryTTs = 0;
            }
        }
        #endregion

        #region Properties
        public bool ShowCameraPos
        {
            get { return m_bShowCameraPos; }
            // The chained assignment sets the menu check and the field to the same value.
            set { m_bShowCameraPos = this.mnCameraPos.Checked = value; }
        }
        #endregion

        #region Overrides
        protected override bool InitializeWorkspace(IApplication oApplication)
        {
            m_oApplication = oApplication;

            try
            {
                cMapAliases oAlias = m_oApplication.Aliases;
                // The SelectorWorld setting is expanded through the aliases. If no file exists
                // there, the path is retried relative to DirectoryForDocuments.
                string sWorkspace = oAlias.Expand(System.Configuration.ConfigurationManager.AppSettings["SelectorWorld"]);
                if (!File.Exists(sWorkspace))
                    sWorkspace = oAlias.Expand(m_oApplication.DirectoryForDocuments + "\\" + sWorkspace);
                int iFeature = ClassHelper.ToInt32(System.Configuration.ConfigurationManager.AppSettings["SelectorFeature"]);
                string sTitle = System.Configuration.ConfigurationManager.AppSettings["SelectorTitle"];
                if (sTitle != null)
                    Text = sTitle;
                // The setting is applied only when present and non-empty; text that
                // Convert.ToBoolean rejects throws and is reported by the catch below, which
                // returns false.
                string sShowCameraPos = System.Configuration.ConfigurationManager.AppSettings["ShowCameraPos"];
                if (sShowCameraPos != null && sShowCameraPos.Length > 0)
                    ShowCameraPos = Convert.ToBoolean(sShowCameraPos);

                // Forced 2D and zoom-all are applied only after the new workspace is assigned,
                // because both act on the window's current workspace and camera.
                m_oMainWND.Workspace = c3dWorkspace.CreateWorkspace(sWorkspace, oAlias);
                m_oMainWND.Camera.Forced2D = true;
                m_oMainWND.DoZoomAll(true);

                cMapFeature pFeature = m_oMainWND.Workspace.Objects.GetFeature(iFeature);
                // When the configured feature is not found, the fallback uses the first loaded
                // feature of the first open feature file whose GetLoadedFeatures returns an array.
                if (pFeature == null)
                {
                    cMapFeature[] oFeatures = null;
                    foreach (c3dFeatureFile oFF in m_oMainWND.Workspace.Objects.GetObjects(typeof(c3dFeatureFile), null, true))
                        if (oFF.IsOpen())
                            if ((oFeatures = oFF.GetLoadedFeatures()) != null)
                            {
                                pFeature = oFeatures[0];
                                break;
                            }
                }

                // Without a feature, no mouse, selection or render handlers are hooked, so there
                // are no tooltips, no highlight and no camera point. The document handlers below
                // are still hooked.
                if (pFeature != null)
                {
                    m_oMainWND.ActiveFeature = pFeature;
                    m_oMainWND.UserTool = eUserToolTypes.IdentifyByPoint;
                    m_oMainWND.MouseMove += new MouseEventHandler(this.cMapWndCtrl_OnMouseMove);
                    m_oMainWND.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(this.OnSelectedElements);
                    m_oMainWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
                }

                m_oApplication.OnDocumentAdded += new IApplication.DocumentAddedEventHandler(this.cApplication_OnDocumentAdded);
                m_oApplication.OnDocumentRemoved += new IApplication.DocumentRemovedEventHandler(this.cApplication_OnDocumentRemoved);

                return true;
            }
            catch (Exception e)
            {
                // Any exception in the setup is shown as a warning with the application title, and
                // false is returned.
                MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        protected override void FinalizeWorkspace()
        {
            // Without a window or a loaded workspace there is nothing to unhook or dispose.
            if (this.m_oMainWND == null || this.m_oMainWND.Workspace == null)
                return;

            try
            {
                // The local copy keeps the workspace reachable after the window is detached from
                // it, so its render event can still be removed and the workspace disposed.
                c3dWorkspace pWorkspace = this.m_oMainWND.Workspace;
                m_oMainWND.Workspace = null;
                // Removing with a new delegate works because delegates compare equal by target and
                // method.
                this.m_oMainWND.MouseMove -= new MouseEventHandler(this.cMapWndCtrl_OnMouseMove);
                m_oMainWND.OnSelectedElements -= new cMapWndCtrl.SelectedElementsEventHandler(this.OnSelectedElements);
                pWorkspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
                pWorkspace.Dispose();

                m_oApplication.OnDocumentAdded -= new IApplication.DocumentAddedEventHandler(this.cApplication_OnDocumentAdded);
                this.m_oApplication.OnDocumentRemoved -= new IApplication.DocumentRemovedEventHandler(this.cApplication_OnDocumentRemoved);
            }
            catch
            {
            }

            // Cleared even if the unhooking above threw, because the empty catch swallows the
            // exception.
            m_oApplication = null;
        }
        #endregion

        #region Events
        private void cApplication_OnDocumentAdded(cDocument oDocument)
		{
			// The extent handler goes on whatever window GetDocumentWND returns, and the camera
			// menu is enabled once a document exists.
			cMapWndCtrl pWND = this.GetDocumentWND();
			if(pWND != null)
				pWND.OnChangeCurrentExtent += new cMapWndCtrl.ChangeCurrentExtentEventHandler(this.cDocumentForm_OnChangeCurrentExtent);

            this.mnCameraPos.Enabled = true;
		}
		
		private void cApplication_OnDocumentRemoved(cDocument oDocument)
		{
			// Only the first view's map window is unhooked, and only when the document is non-null
			// and has views.
			cMapWndCtrl pWND = (oDocument != null && oDocument.Views.Count > 0) ?
				oDocument.Views[0].MapWindow : null;
			if(pWND != null)
				pWND.OnChangeCurrentExtent -= new cMapWndCtrl.ChangeCurrentExtentEventHandler(this.cDocumentForm_OnChangeCurrentExtent);

            this.mnCameraPos.Enabled = false;
		}
		
		private void cDocumentForm_OnChangeCurrentExtent(cExtent oExtent)
		{
            // A redraw is requested only when the extent is real and not a dummy, the locator has
            // a workspace and a window handle, and the camera point is shown. The extent change is
            // what moves the red point.
            if (oExtent != null && !oExtent.IsDummy() && this.m_oMainWND != null && this.m_oMainWND.Workspace != null && this.m_oMainWND.IsHandleCreated && this.ShowCameraPos)
				this.m_oMainWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, m_oMainWND.Workspace, null);
		}

		private void OnSelectedElements(IMemRecordset[] pRecordsets)
		{
			// Cleared first, so an empty selection also removes the previous highlight on the next
			// render.
			this.m_oRecordset = null;

            // For example, a null array, an empty array, or a first recordset with zero records
            // returns here and leaves m_oRecordset null.
            if (pRecordsets == null || pRecordsets.GetLength(0) <= 0 || pRecordsets[0].GetRecordCount() <= 0)
                return;

			// Seleccionamos solo 1
			cElements pElements = new cElements(pRecordsets[0].GetElement(0));
			// Wraps only element 0 of the first recordset and carries over that recordset's
			// ReadOnly flag.
			this.m_oRecordset = new IMemRecordset(pElements, pRecordsets[0].ReadOnly, null);
			cMapWndCtrl pWND = this.GetDocumentWND();
			if (pWND != null && pWND.IsHandleCreated && pWND.Workspace != null)
			{
                // ApplyTransform on the document workspace, given the locator workspace, converts
                // the selection's extent between the two before the document window zooms to it.
                cExtent pExtent = (cExtent)pWND.Workspace.ApplyTransform(this.m_oRecordset.GetExtent(), this.m_oMainWND.Workspace);
				pWND.DoZoomToExtent(pExtent);
				// Invalidating the locator triggers a render, and OnAfterRenderWorkspace then
				// draws the magenta outline.
				this.m_oMainWND.Invalidate();
			}
		}

        private void OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            c3dWorkspace pWorkspace = this.m_oMainWND.Workspace;
            if (pWorkspace != null && this.m_oRecordset != null && this.m_oRecordset.GetRecordCount() > 0)
            {
                cMapSymbol pSymbol = cMapSymbol.CreateObject(eSymbolTypes.PolygonSymbol);
                pSymbol.Color = ClassHelper.ToRGB(Color.Magenta);
                pSymbol.Width = 2;
                pSymbol.Style = 0;
                pWorkspace.Render(this.m_oRecordset, pSymbol);
            }

            if (pWorkspace != null && this.ShowCameraPos)
            {
                cMapSymbolPNT pSymbol = (cMapSymbolPNT)cMapSymbol.CreateObject(eSymbolTypes.PointSymbol);
                pSymbol.Color = ClassHelper.ToRGB(Color.Red);
                pSymbol.Width = 10;
                pSymbol.Style = 0;

                cMapWndCtrl pWND = GetDocumentWND();
                // Returning here skips only the camera point, because the selection outline has
                // already been drawn.
                if (pWND == null)
                    return;

                // The eye position is taken out of the document workspace's transform, given z =
                // 100, and then transformed into the locator workspace before being drawn.
                tPoint3D pEyePos = (tPoint3D)pWND.Workspace.ResetTransform(pWND.Camera.GetEyePos());
                pEyePos.z = 100;
                pEyePos = (tPoint3D)pWorkspace.ApplyTransform(pEyePos);
                pWorkspace.Render(pEyePos, pSymbol);
            }
        }
        #endregion
    }
}
