/*
 * Hosts the editor's document set on top of the map engine's application base. The constructor
 * prepares resources, the alias table and the document collection, and hooks a print-engine
 * callback that resolves user items from the active document's first view. Setting ActiveDocument
 * updates the status panel, activates and focuses the first view, reinitializes a visible
 * recordset form, re-attaches extensions through UpdateExtensionsState and raises
 * OnActiveDocumentChanged. Workspace lookups, invalidation and saving walk the same document list
 * by index. IExtension is the base for extensions that want the concrete application at Initialize
 * and, when document aware, the active document on each switch.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Summary description for IAplication is the interface for the cAplication.
	/// </summary>
	/// <remarks>
	/// The Main Class for who will to proggram Extensions.
	/// </remarks>
	[Serializable]
	public class IApplication: MapEngine.IMapApplication
	{
		#region Private Fields

		private cMainForm m_oMainForm;
		private cDocuments m_oDocuments;
        /// <summary>
        /// Changed through the ActiveDocument setter so its side effects run, and cleared by
        /// Dispose; the print callback and UpdateExtensionsState() read it.
        /// </summary>
        private cDocument m_oActiveDocument;
		/// <summary>
		/// Alias table read by DirectoryForDocuments, where DOCUMENT_PATH falls back to DATA_PATH.
		/// </summary>
		internal Catalog.GeoModel.cMapAliases m_oAliases;

		#endregion

		#region Public/internal Ctor/Dtor
		internal IApplication(cMainForm oMainForm)
		{
            // Runs first so the ResourceHelper.GetString lookups made later in this class use the
            // resource set named here.
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");

			m_oAliases = new Catalog.GeoModel.cMapAliases(true);
			m_oMainForm = oMainForm;
			m_oDocuments = new cDocuments(this);

            // The handler goes on a static event of the print document, so print jobs resolve user
            // items against this instance's active document.
            LORVETEC.Graphics.PrinterEngine.cPrintDocument.OnResolveUserItem += new Graphics.PrinterEngine.cPrintDocument.ResolveUserItemEventHandler(application_OnResolveUserItem);
		}

        /// <summary>
        /// The finalizer runs the same teardown as Dispose.
        /// </summary>
        ~IApplication()
		{
			Dispose();
		}

		#endregion
	
		#region IApplication Movers

		/// <summary>
		/// Represents the MainForm for the Application.
		/// </summary>
		public cMainForm MainForm
		{
            get { return m_oMainForm; }
		}

        public cDocuments Documents
        {
            get { return m_oDocuments; }
        }

		/// <summary>
		/// Gets an returns the Active Document.
		/// </summary>
        public cDocument ActiveDocument
		{
			get 
			{
				return m_oActiveDocument;
			}
			set 
			{
                // Assigning the same document again returns before any side effect, so focus,
                // extension reattachment and the event are not repeated; assigning null always
                // proceeds.
                if (m_oActiveDocument != null && value != null &&
                    m_oActiveDocument.Equals(value))
				{
					return;
				}

                m_oActiveDocument = value;

                if (m_oActiveDocument != null)
				{
                    this.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Documents.PromptSelected"), m_oActiveDocument.Name);

					// Only if it has views!!
                    if (m_oActiveDocument.HasViews())
					{
						// Set the First View active.
						cDocumentView oFirstView = m_oActiveDocument.Views[0];
						// Only view 0 is activated; its map window is then redrawn and given
						// focus.
						oFirstView.Form.Activate();

						MapEngine.cMapWndCtrl oView = oFirstView.Form.MapWindow;
						oView.ForceInvalidate();
						oView.Focus();
					}

					// If the Recordset Form is visible then reinitialize it.
					cGisRecordsetsForm oRsForm = m_oMainForm.RecordsetForm;
					// The recordset explorer is reinitialized only while its dock is visible; a
					// hidden form keeps its previous document.
					if (oRsForm.IsDockStateVisible())
					{
                        oRsForm.RecordsetExplorer.Initialize(m_oActiveDocument);
					}
				}
				
				// Actualize the ActiveDocument reference on Extensions.
				UpdateExtensionsState(m_oActiveDocument);

                // Raised after extensions are updated, so handlers see them attached to the new
                // document; it also fires with null when the document is cleared.
                if (OnActiveDocumentChanged != null)
				{
                    OnActiveDocumentChanged(m_oActiveDocument);
				}

			}
		}


		public override LORVETEC.Catalog.GeoModel.cMapAliases Aliases 
		{
			get 
			{
				return m_oAliases;
			}
		}

        /// <summary>
        /// Documents without a workspace are skipped, so the array can be shorter than
        /// Documents.Count; with no collection an empty array is returned.
        /// </summary>
        public override MapEngine.c3dWorkspace[] Workspaces
		{
			get 
			{
				if (m_oDocuments == null)
				{
                    return new MapEngine.c3dWorkspace[0];
				}
				else
				{
					ArrayList oWorkspaces = new ArrayList(m_oDocuments.Count);

					for (int i=0; i < m_oDocuments.Count; i++)
					{
						if (m_oDocuments[i].m_oWorkspace != null)
						{
							oWorkspaces.Add(m_oDocuments[i].m_oWorkspace);
						}
					}
					
					return (MapEngine.c3dWorkspace[]) oWorkspaces.ToArray(typeof(MapEngine.c3dWorkspace));
				}
			}
		}



		public string DirectoryForDocuments 
		{
			get 
			{
                // DOCUMENT_PATH falls back to DATA_PATH when it is null or empty, and aliases
                // inside the chosen value are expanded; the setter stores the raw value, so
                // expansion happens only on read.
                string sDocumentPresetDir = m_oAliases["DOCUMENT_PATH"];
                if (string.IsNullOrEmpty(sDocumentPresetDir))
                {
                    sDocumentPresetDir = m_oAliases["DATA_PATH"];
                }

                return m_oAliases.Expand(sDocumentPresetDir);
			}
			set 
			{
                if (m_oAliases.ContainsKey("DOCUMENT_PATH"))
                {
                    m_oAliases["DOCUMENT_PATH"] = value;
                }
                else
                {
                    m_oAliases.Add("DOCUMENT_PATH", value);
                }
			}
		}

		#endregion

		#region Internal

		/// <summary>
		/// These wrappers give callers in this assembly access to the base class's load-cycle
		/// hooks.
		/// </summary>
		internal void ExecuteOnLoading()
		{
			base.ExecuteOnLoading();
		}

		internal void ExecuteOnLoaded()
		{
			base.ExecuteOnLoaded();
		}

		internal void ExecuteOnUnloading()
		{
			base.ExecuteOnUnloading();
		}

        /// <summary>
        /// Numbering starts at the current document count and climbs until the name is neither a
        /// file in the documents directory nor a name in the collection; e.g. with 2 documents and
        /// a prompt formatting as "Doc{0}", Doc2.wld is tried, then Doc3.wld if Doc2.wld already
        /// exists.
        /// </summary>
        internal string DefDocumentFileName()
        {
            int nNextID = this.Documents.Count;
            string sName = ResourceHelper.GetString("Document.PromptNewDocumentName");
            // The post-increment formats the current number and then advances nNextID, so the loop
            // continues from the next one.
            string sFileName = string.Format(sName, (nNextID++).ToString()) + ".wld";
            while (System.IO.File.Exists(System.IO.Path.Combine(DirectoryForDocuments, sFileName)) || Documents[sFileName] != null)
            {
                sFileName = string.Format(sName, (nNextID++).ToString()) + ".wld";
            }
            return System.IO.Path.Combine(DirectoryForDocuments, sFileName);
        }

		#endregion

		#region Public Methods

		/// <summary>
		/// Forwards to the document collection; does nothing after Dispose has cleared it.
		/// </summary>
		public void Invalidate()
		{
			if (m_oDocuments != null)
			{
				m_oDocuments.Invalidate();
			}
		}
        /// <summary>
        /// Matches by workspace Guid rather than by reference and invalidates only the first
        /// matching document.
        /// </summary>
        public void Invalidate(MapEngine.c3dWorkspace oOnlyThisWorkspace)
        {
            if (m_oDocuments == null || oOnlyThisWorkspace == null)
            {
                return;
            }

            cDocument oDocument;
            int nCount = m_oDocuments.Count;
            for (int i = 0; i < nCount; i++)
            {
                oDocument = m_oDocuments[i];
                if (oDocument.m_oWorkspace != null && oDocument.m_oWorkspace.Guid == oOnlyThisWorkspace.Guid)
                {
                    oDocument.Invalidate();
                    return;
                }
            }

        }



		/// <summary>
		/// Unlike the Guid match in Invalidate, this lookup uses Equals; it returns null when
		/// nothing matches or after Dispose.
		/// </summary>
		public cDocument GetDocument(MapEngine.c3dWorkspace oWorkspace)
		{
			if (m_oDocuments == null || oWorkspace == null)
			{
				return null;
			}

            cDocument oDocument;
			int nCount = m_oDocuments.Count;
			for (int i = 0; i < nCount; i++)
			{
				oDocument = m_oDocuments[i];
				if (oDocument.m_oWorkspace != null && oDocument.m_oWorkspace.Equals(oWorkspace ))
				{
					return oDocument;
				}
			}
			
			return null;
		}

        public cDocument GetDocument(MapEngine.c3dObject oObject)
		{
            // oObject must not be null, since its Workspace is read directly.
            return this.GetDocument(oObject.Workspace);
		}

		#endregion

		#region Private/Internal Methods

		internal void UpdateExtensionsState(cDocument oDocument)
		{
            // Does nothing while the main form or its dock panel is missing or hidden, or when a
            // document is given without a map window; a null document passes and takes the detach
            // path for each extension.
            if (m_oMainForm == null || m_oMainForm.DockPanel == null || !m_oMainForm.DockPanel.Visible ||
                (oDocument != null && oDocument.GetFirstMapWindow()==null))
			{
				return;
			}

			// Before we need to re-read the toolbars if the extension changes.
			foreach (MapEngine.IMapExtension oExtension in Extensions)
			{
				if (oExtension.Loaded)
				{
					this.ExecuteUpdateNeededExtensionsState(oExtension);
				}
			}

            MapEngine.cMapWndCtrl oWndMap = oDocument != null ? oDocument.GetFirstMapWindow() : null;
            IExtension oExt = null;
            // Do the Attaching/Detaching stuff.
			foreach (MapEngine.IMapExtension oExtension in Extensions)
			{
				try
				{
                    // Only IExtension subclasses get document attach and detach calls; other
                    // extensions get window calls only.
                    if (System.ClassHelper.IsDerivedOfType(oExtension, typeof(IExtension)))
					{
                        oExt = (IExtension)oExtension;
					}
					else
					{
                        oExt = null;
					}

					// First make the basic attaching/detaching.
                    if (oWndMap != null && oExtension.Loaded)
					{
                        // Detach it first for stability.
                        oExtension.DetachWindow();
                        oExtension.AttachWindow(oWndMap);
						// Document aware?
						if (oExt != null)
						{
                            // The IExtension.DetachDocument base implementation does
                            // nothing so we call it always.
							oExt.DetachDocument();
                            oExt.AttachDocument(oDocument);
						}
					}
					else
					{
                        // Detach it first for stability.
                        oExtension.DetachWindow();
						// Document aware?
						if (oExt != null)
						{
                            // The IExtension.DetachDocument base implementation does
                            // nothing so we call it always.
							oExt.DetachDocument();
						}
					}

					// Dockrelated extensions.
                    if (oExtension.Loaded && !((LORVETEC.Controls.WinFormsUI.DockContent)oExtension).IsDockStateVisible())
					{
                        ((LORVETEC.Controls.WinFormsUI.DockContent)oExtension).Show(m_oMainForm.DockPanel);
					}
                    else if (!oExtension.Loaded && ((LORVETEC.Controls.WinFormsUI.DockContent)oExtension).IsDockStateVisible())
					{
                        ((LORVETEC.Controls.WinFormsUI.DockContent)oExtension).Hide();
					}
				}
				catch(Exception exc)
				{
                    #region TRAP!!
                    // Exceptions from one extension are written to debug output and the loop moves
                    // on to the next.
                    System.Diagnostics.Debug.WriteLine(exc.Message);
                    #endregion

					
				}			
			}
		}

		internal void UpdateExtensionsState()
		{
			UpdateExtensionsState(m_oActiveDocument);
		}

		/// <summary>
		/// With bQuerySave, only dirty documents are offered, each with a Yes/No prompt, and
		/// QuerySave runs for Yes; otherwise every document is saved to its current FileName. The
		/// result is true if any single save call returned true, and false when none ran.
		/// </summary>
		public bool Save(bool bQuerySave)
		{
			if (m_oDocuments == null)
			{
                return false;
			}

			bool bResult = false;
			if (bQuerySave)
			{
                foreach (cDocument oDocument in m_oDocuments)
				{
                    if (oDocument.IsDirty)
					{
                        if (MessageBox.Show(
                                String.Format(ResourceHelper.GetString("Document.PromptSaveModified"), oDocument.Name),
                                ResourceHelper.GetString("Application.Title"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
                            // The |= keeps a true from any earlier document.
                            bResult |= oDocument.QuerySave();
						}
					}
				}
			}
			else
			{
                foreach (cDocument oDocument in m_oDocuments)
				{
                    bResult |= oDocument.Save(oDocument.FileName);
                }
            }
            return bResult;
		}

		#endregion

		#region Destroy!

		/// <summary>
		/// Base teardown runs first, then each document is disposed and its slot cleared before the
		/// collection is dropped; afterwards Invalidate, GetDocument and Save return early.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose ();

            if (m_oDocuments != null)
            {
                for (int i = 0, nCount = m_oDocuments.Count; i < nCount; i++)
                {
                    m_oDocuments[i].Dispose();
                    m_oDocuments[i] = null;
                }
                m_oDocuments.Clear();
                m_oDocuments = null;
            }

            m_oActiveDocument = null;
			m_oMainForm = null;
		}

		#endregion

        #region Exit

        /// <summary>
        /// Disposes the application before asking WinForms to close all message loops.
        /// </summary>
        public void Exit()
        {
            this.Dispose();
            System.Windows.Forms.Application.Exit();
        }

        #endregion

		#region Status Bar Entries


        /// <summary>
        /// The status controls come straight from the main form's fields.
        /// </summary>
        public StatusBar StatusBar
        {
            get 
            { 
                return m_oMainForm.stbMainStbar; 
            }
        }

        public override StatusBarPanel StatusMessagePanel
        {
            get 
            { 
                return m_oMainForm.stbMainMessage; 
            }
        }

        public override StatusBarPanel StatusCrPointPanel
        {
            get 
            { 
                return m_oMainForm.stbCurrPoint; 
            }
        }

        public override StatusBarPanel StatusCrScalePanel
        {
            get 
            { 
                return m_oMainForm.stbCurrScale; 
            }
        }

        public override ProgressBar ProgressPanel
        {
            get
            {
                return m_oMainForm.prgPercentDone;
            }
        }

		#endregion

        #region Events

        /// <summary>
        /// Delegate for firing the OnActiveDocumentChanged Event.
        /// </summary>
        /// <param name="oDocument"></param>
        public delegate void ActiveDocumentChangedEventHandler(cDocument oDocument);
        /// <summary>
        /// Event to be fired when the Active Document has changed.
        /// </summary>
        public event ActiveDocumentChangedEventHandler OnActiveDocumentChanged;



        /// <summary>a Delegate to fire a OnDocumentAdded Event.
        /// 
        /// </summary>
        public delegate void DocumentAddedEventHandler(cDocument oDocument);
        /// <summary>
        /// Event to be fired when a Document has been added.
        /// </summary>
        public event DocumentAddedEventHandler OnDocumentAdded;

        internal void mDoDocumentAdded(cDocument oDocument)
        {
            // Raises OnDocumentAdded only if a handler is attached; being internal, only this
            // assembly can trigger it.
            if (OnDocumentAdded != null)
            {
                OnDocumentAdded(oDocument);
            }
        }


        public delegate void DocumentRemovedEventHandler(cDocument oDocument);

        public event DocumentRemovedEventHandler OnDocumentRemoved;

        internal void mDoDocumentRemoved(cDocument oDocument)
        {
            // Raises OnDocumentRemoved only if a handler is attached; being internal, only this
            // assembly can trigger it.
            if (OnDocumentRemoved != null)
            {
                OnDocumentRemoved(oDocument);
            }
        }


        #endregion

        #region LDC 3.0

        /// <summary>
        /// Key names are compared in lower case: "mapwindow" yields the active document's first map
        /// window, "maplegend" its legend, and any other key leaves null. Null is also returned
        /// when there is no active document or it has no views.
        /// </summary>
        private void application_OnResolveUserItem(string sKeyName, string sKeyItem, out Graphics.PrinterEngine.IUserItem pUserItem)
        {
            pUserItem = null;
            if (this.m_oActiveDocument == null || !this.m_oActiveDocument.HasViews())
            {
                return;
            }

            MapEngine.cMapWndCtrl oMapWindow = this.m_oActiveDocument.Views[0].Form.MapWindow;

            switch (sKeyName.ToLower())
            {
                case "mapwindow":
                    pUserItem = oMapWindow;
                    break;
                case "maplegend":
                    pUserItem = oMapWindow.Legend;
                    break;
            }
        }
        #endregion
    }

	/// <summary>
	/// Summary description for IExtension.
	/// </summary>
	/// <remarks>
	/// The Main Class for who will to proggram Extensions. The only way to proggram Extensions is with class who inheritate of this class.
	/// </remarks>
	[Serializable]
	public abstract class IExtension: MapEngine.IMapExtension
	{

        #region Initialize

        /// <summary>
        /// After the base initialization succeeds, an IApplication host is passed to the typed
        /// overload, whose result replaces the base result; other hosts get the base result
        /// unchanged.
        /// </summary>
        public override bool Initialize(MapEngine.IMapApplication oApplication)
        {
            bool bBase = base.Initialize(oApplication);
            if (bBase && System.ClassHelper.IsDerivedOfType(oApplication, typeof(IApplication)))
            {
                return this.Initialize((IApplication)oApplication);
            }
            return bBase;
        }

        /// <summary>
        /// Interface for Initializing the Extension.
        /// </summary>
        /// <param name="oApplication">
        /// The Owner Aplication.
        /// </param>
        /// <returns>True always (not used yet).</returns>
        public virtual bool Initialize(IApplication oApplication)
        {
            // The default accepts any host; overrides can return false to report a failed setup
            // through the base Initialize.
            return true;
        }

        #endregion

        #region Document Aware

        /// <summary>
        /// Executed by the system if also derivates of IDocumentAwareExtension to attach a Document.
        /// </summary>
        /// <param name="oDocument"></param>
        public virtual void AttachDocument(cDocument oDocument)
        {
        }

        /// <summary>
        /// Empty by default, so UpdateExtensionsState can call it before every attach without
        /// checking.
        /// </summary>
        public virtual void DetachDocument()
        {
        }

        #endregion
	}
}
