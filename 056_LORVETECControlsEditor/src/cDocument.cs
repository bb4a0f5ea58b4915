/*
 * Wraps a 3D workspace as an editable document: it loads and saves the workspace as XML, tracks a
 * modified flag and keeps the views, which are forms with map windows, that display it.
 * cDocumentViews holds the cDocumentView items and disposes their forms. cDocument subscribes to
 * the workspace's state notifications and forwards each one to every view's map window. On object
 * changes it marks itself dirty, and it can remove itself from the application when its last
 * object goes. A parent cDocuments must be set before views can be created or the application
 * reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Items are added through the inherited ArrayList.Add, which accepts any object, but the
	/// indexer, Invalidate and Dispose cast each item to cDocumentView and throw
	/// InvalidCastException on anything else.
	/// </summary>
	[Serializable()]
	public class cDocumentViews
		: ArrayList
			, IDisposable
	{
		internal cDocumentViews()
		{
		}

		internal cDocumentViews(int capacity)
			: base(capacity)
		{
		}

		~cDocumentViews()
		{
			Dispose();
		}

		public void Dispose()
		{
			for (int i = 0, iC = this.Count; i < iC; ++i)
			{
				// Off the form's own thread (the finalizer) the form is left to its view's
				// finalizer, which posts the disposal to that thread.
				cDocumentForm oForm = ((cDocumentView)(this[i])).Form;
				if (!oForm.InvokeRequired) oForm.Dispose();
			}

			// The list is cleared even when some forms were left undisposed, so no view stays
			// reachable from a disposed document.
			this.Clear();
		}

		/// <summary>
		/// Hides the ArrayList indexer with a typed, get-only one; through an ArrayList reference
		/// the setter is still reachable.
		/// </summary>
		public new cDocumentView this[int index]
		{
			get
			{
				return (cDocumentView)(base[index]);
			}
		}

		public void Invalidate()
		{
			for (int i = 0, iC = this.Count; i < iC; ++i)
				((cDocumentView)(this[i])).Invalidate();
		}
	}


	[Serializable()]
	public class cDocument : IDisposable
	{
		private cDocuments m_oDocParent = null;
		internal c3dWorkspace m_oWorkspace;
		private string m_sFileName = string.Empty;
		/// <summary>
		/// Set true by both constructors; QuerySave reads it to decide whether to ask the user for
		/// a file name and clears it after a successful save.
		/// </summary>
		public bool RemoveFileOnDestroy;
		/// <summary>
		/// Set by the Name setter and by OnNotifiedState, cleared by Save and QuerySave.
		/// </summary>
		public bool IsDirty = false; // This is the MODIFIED flag...
		/// <summary>
		/// Camera read from the file by Open; CreateDefDocumentView prefers it over the new view's
		/// own camera, and Close clears it.
		/// </summary>
		private c3dCamera m_oSerCamera = null;
		internal cDocumentViews m_oDocViews;
		/// <summary>
		/// A public delegate field rather than an event, raised only when IsDirty turns from false
		/// to true in OnNotifiedState.
		/// </summary>
		public EventHandler OnModified;
		internal ArrayList m_oRecordsets = new ArrayList(); // vectorial datasources
		internal ArrayList m_oGpcRecordsets = new ArrayList(); // gpc datasources
		
		public cDocument(
			string sDocName,
			cMapAliases oAppAliases
			)
		{
			m_oWorkspace = new c3dWorkspace(sDocName, oAppAliases);
			m_oDocParent = null;
			m_oDocViews = new cDocumentViews();
			m_oSerCamera = null;
			RemoveFileOnDestroy = true;
			// Routes every workspace notification into OnNotifiedState, which relays it to the
			// views.
			m_oWorkspace.OnNotifiedState += OnNotifiedState;
		}

		public cDocument(c3dWorkspace oWorkspace)
		{
			m_oWorkspace = oWorkspace;
			m_oDocParent = null;
			m_oDocViews = new cDocumentViews();
			m_oSerCamera = null;
			RemoveFileOnDestroy = true;
			m_oWorkspace.OnNotifiedState += OnNotifiedState;
		}

		~cDocument()
		{
			Dispose();
		}

		/// <summary>
		/// Repeated calls are harmless, since each part is nulled after disposal; Close runs before
		/// the workspace is disposed so the loaded source is closed first.
		/// </summary>
		public void Dispose()
		{
			if (m_oWorkspace != null)
			{
				Close();
				m_oWorkspace.Dispose();
				m_oWorkspace = null;
			}
			if (m_oDocViews != null)
			{
				m_oDocViews.Dispose();
				m_oDocViews = null;
			}
			m_oDocParent = null;
			m_oSerCamera = null;
		}

		// Properties...
		internal IApplication Application
		{
			get
			{
				// Throws NullReferenceException if Parent has not been set.
				return m_oDocParent.Application;
			}
		}

		internal cDocuments Parent
		{
			get
			{
				return m_oDocParent;
			}
			set
			{
				m_oDocParent = value;
			}
		}

		public c3dWorkspace Workspace
		{
			get
			{
				return m_oWorkspace;
			}
		}

		public string Name
		{
			get
			{
				return m_oWorkspace.Name;
			}
			set
			{
				m_oWorkspace.Name = value;
				// Renaming marks the document dirty but, unlike object changes, raises no
				// OnModified.
				IsDirty = true;
			}
		}

		public string FileName
		{
			get
			{
				return m_sFileName;
			}
			set
			{
				m_sFileName = value;
			}
		}

		public bool HasViews()
		{
			return (m_oDocViews != null && m_oDocViews.Count > 0);
		}
		public cDocumentViews Views
		{
			get
			{
				return m_oDocViews;
			}
		}
		// Recordsets are used for GPC... but not only...
		public ArrayList Recordsets
		{
			get
			{
				return m_oRecordsets;
			}
		}
		/// <summary>
		/// Throws ArgumentOutOfRangeException on a bad index and InvalidCastException if the item
		/// is not an IMemRecordset.
		/// </summary>
		public IMemRecordset GetRecordset(int index)
		{
			return ((IMemRecordset)m_oRecordsets[index]);
		}

		// Open and Close are what we would expect...
		public bool Open(string sSourceName)
		{
			if (m_oWorkspace == null)
				return false;
			// The process current directory is switched to the file's folder so relative paths
			// inside the file resolve, then restored in finally whatever the outcome.
			string sCurrentDir = System.IO.Directory.GetCurrentDirectory();
			// Set relative paths to the right directory...
			if (sSourceName != null && System.IO.File.Exists(sSourceName) && !string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(sSourceName)))
				System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(sSourceName));
			try
			{
				// Closing first releases the previous source and clears m_sFileName and the saved
				// camera before the new file is read.
				Close();
				XmlTextReader oReader = new XmlTextReader(sSourceName);
				// With no resolver the reader fetches no external DTDs or entities.
				oReader.XmlResolver = null;
				m_oWorkspace.Serialize(oReader, sSourceName, ref m_oSerCamera, true);
				oReader.Close(); oReader = null;
				// The file name is recorded only after the whole load succeeded; on failure it
				// stays empty from Close.
				m_sFileName = sSourceName;
				return true;
			}
			catch (Exception ex)
			{
				// Errors are only written to debug output and reported as false, so the workspace
				// may be left partly loaded.
				System.Diagnostics.Debug.Write(ex.Message);
				return false;
			}
			finally // Reset to default...
			{
				System.IO.Directory.SetCurrentDirectory(sCurrentDir);
			}
		}
		public void Close()
		{
			// Acts only when the workspace has a non-empty SourceName, so a never-loaded document
			// keeps its file name and camera.
			if (m_oWorkspace != null && m_oWorkspace.SourceName != null && m_oWorkspace.SourceName.Length > 0)
			{
				// Set relative paths to the right directory...
				string sSourceName = m_oWorkspace.SourceName;
				string sCurrentDir = System.IO.Directory.GetCurrentDirectory();
				if (sSourceName != null && System.IO.File.Exists(sSourceName) && !string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(sSourceName)))
					System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(sSourceName));
				try
				{
					m_oWorkspace.Close();
					m_sFileName = string.Empty;
					m_oSerCamera = null;
				}
				finally // Reset to default...
				{
					System.IO.Directory.SetCurrentDirectory(sCurrentDir);
				}
			}
		}

		// Encapsulate the document saving...
		public bool Save(string sSourceName)
		{
			// If document is not loaded, do not save it
			if (m_oWorkspace == null || sSourceName.Length <= 0)
				return false;
			// A null name throws NullReferenceException before this try is reached; an empty name
			// returns false.
			try
			{
				if (OnSaving != null)
					OnSaving(this, EventArgs.Empty);
				// If the name does not exist but the same relative path exists one folder up, that
				// file is overwritten, for example missing "maps\a.wld" with an existing
				// "..\maps\a.wld"; otherwise a missing target folder is created.
				if (!System.IO.File.Exists(sSourceName)
				&& System.IO.File.Exists("..\\" + sSourceName)
					)
					sSourceName = "..\\"+sSourceName;
				else
				{
					string sDirectory = System.IO.Path.GetDirectoryName(sSourceName);
					if (!string.IsNullOrEmpty(sDirectory) && !System.IO.Directory.Exists(sDirectory))
						System.IO.Directory.CreateDirectory(sDirectory);
				}
				XmlTextWriter oWriter = new XmlTextWriter(sSourceName, System.Text.UTF8Encoding.UTF8);
				// Only the first view's camera is written; with no views the workspace is
				// serialized with a null camera.
				c3dCamera oCamera = (m_oDocViews != null && m_oDocViews.Count > 0)
					? m_oDocViews[0].Form.MapWindow.Camera : null;
				m_oWorkspace.Serialize(oWriter, oCamera);
				oWriter.Flush();
				oWriter.Close(); oWriter = null;
				// Clearing the flag here raises no OnModified; OnSaved follows only on success.
				IsDirty = false;
				if (OnSaved != null)
					OnSaved(this, EventArgs.Empty);
				return true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.Write(ex.Message);
				return false;
			}
		}
		public event EventHandler OnSaving;
		public event EventHandler OnSaved;

		protected internal bool QuerySave()
		{
			// If document is not loaded, do not save it
			if (RemoveFileOnDestroy)
			{
				// Shown only when RemoveFileOnDestroy is set; the dialog is owned by the
				// application's main form, so a parent is required.
				System.Windows.Forms.SaveFileDialog oDialog = new SaveFileDialog();
				{
					oDialog.InitialDirectory = Environment.CurrentDirectory;
					oDialog.Filter = ResourceHelper.GetString("Documents.FilterWLDExtensions");
					oDialog.FilterIndex = 0;
					oDialog.DefaultExt = "wld";
					oDialog.RestoreDirectory = true;
					oDialog.OverwritePrompt = true;
					oDialog.FileName = this.FileName;
				}
				// Cancelling or choosing an empty name returns false without saving.
				if (oDialog.ShowDialog(m_oDocParent.Application.MainForm) != DialogResult.OK
				|| oDialog.FileName == null || oDialog.FileName.Length <= 0
					)
					return false;
				m_sFileName = oDialog.FileName;
			}
			// Without the dialog the document is saved to its current file name.
			if (Save(m_sFileName))
			{
				RemoveFileOnDestroy = false;
				IsDirty = false;
				return true;
			}
			return false;
		}

		public c3dObject Add(cGisFile oGisFile, int eSystemSRS)
		{
			c3dFeatureFile oObject = new c3dFeatureFile {
				SRS = eSystemSRS,
				Workspace = m_oWorkspace,
			};
			// When the GIS file cannot be opened nothing is added and null is returned.
			if (!oObject.Open(oGisFile, m_oWorkspace))
				return null;
			return Add(oObject);
		}

		public c3dObject Add(string sSourceName, bool bReadOnly, int eSystemSRS)
		{
			// Create the 3d instance from file...
			c3dObject oObject = c3dWorkspace.CreateObject(sSourceName, m_oWorkspace);
			oObject.SRS = eSystemSRS;
			// Open it...
			if (!oObject.Open(sSourceName, bReadOnly))
				return null;
			// Add to the collection of objects...
			return Add(oObject);
		}

		/// <summary>
		/// The workspace is assigned before Open so the object opens in the context of this
		/// document.
		/// </summary>
		internal c3dObject Add(c3dObject oObject, string sSourceName, bool bReadOnly)
		{
			// Reflect if this is supposed to be a file based 3D object...
			oObject.Workspace = m_oWorkspace;

			// Open it...
			if (!oObject.Open(sSourceName, bReadOnly))
				return null;
			// Add to the collection of objects...
			return Add(oObject);
		}
		public c3dObject Add(c3dObject oObject)
		{
			// With a parent, a null object or one with an empty SourceName throws; without a
			// parent no check is made.
			if (m_oDocParent != null)
			{
				// open the containing...
				IApplication oApplication = m_oDocParent.Application;
				if (oObject == null || oObject.SourceName.Length <= 0)
					throw new Exception(ResourceHelper.GetString("Documents.InvalidObject"));
			}
			// Add it to my innards...
			((ArrayList)m_oWorkspace.Objects).Add(oObject);
			// Write status message...
			if (m_oDocParent != null && m_oDocParent.Application != null)
			{
				IApplication oApplication = m_oDocParent.Application;
				if (oApplication != null)
					oApplication.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Objects.PromptAdded"), oObject.Name);
			}
			return oObject;
		}
		public void Remove(c3dObject oObject)
		{
			// Remove it to my innards...
			((ArrayList)m_oWorkspace.Objects).Remove(oObject);
			// The object is disposed once taken out of the workspace, so callers must not use it
			// afterwards.
			oObject.Dispose();
			// Write status message...
			if (m_oDocParent != null && m_oDocParent.Application != null)
			{
				IApplication oApplication = m_oDocParent.Application;
				if (oApplication != null)
					oApplication.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Objects.PromptClosed"), oObject.Name);
			}
		}
		public c3dObject GetObject(string sSourceName)
		{
			return m_oWorkspace.GetObject(sSourceName);
		}
		public c3dObject GetObject(Guid gid)
		{
			return m_oWorkspace.GetObject(gid);
		}

		public cGisFile GetGisFile(string sSourceName)
		{
			c3dObject oObject = GetObject(sSourceName);
			// Only objects deriving from c3dFeatureFile carry a GIS file; any other match, or no
			// match, gives null.
			if (oObject != null && ClassHelper.IsDerivedOfType(oObject, typeof(c3dFeatureFile)))
			{
				c3dFeatureFile oFileGIS = (c3dFeatureFile)oObject;
				return oFileGIS.GetGisFile();
			}
			return null;
		}

		internal cMapWndCtrl GetFirstMapWindow()
		{
			if (m_oDocViews == null || m_oDocViews.Count <= 0)
				return null;
			return m_oDocViews[0].Form.MapWindow;
		}
		internal bool CreateDefDocumentView()
		{
			// No parent, do not create!
			if (m_oDocParent == null)
				return false;
			// At most one default view is made; an existing view means success without creating
			// another.
			if (m_oDocViews.Count > 0)
				return true;
			cDocumentView oNewDocumentView = new cDocumentView(this);
			m_oDocViews.Add(oNewDocumentView);
			// This code needs to be inside the new creation code...
			#region ...
			cMapWndCtrl oMapWindow = oNewDocumentView.Form.MapWindow;
			// The map window gets the workspace before the NewWorkspace notification, and the
			// camera notification follows it, using the camera read from the file when there is
			// one.
			oMapWindow.Workspace = m_oWorkspace;
			// This is done after new created (or newly recovered) documents has been completely loaded...
			oMapWindow.Workspace.NotifyState(eNotifyCodes.NewWorkspace, m_oWorkspace, m_oDocParent.Application);
			if (m_oSerCamera != null)
				m_oWorkspace.NotifyState(eNotifyCodes.NewCamera, m_oWorkspace, m_oSerCamera);
			else
				m_oWorkspace.NotifyState(eNotifyCodes.NewCamera, m_oWorkspace, oNewDocumentView.MapWindow.Camera);
			#endregion 
			// The main form is told of the new view only after it is fully set up.
			m_oDocParent.Application.MainForm.OnNotifyDocumentCreated(this, oNewDocumentView);
			m_oDocParent.Application.UpdateExtensionsState();
			return true;
		}

		public void Invalidate()
		{
			if (m_oDocViews != null)
				m_oDocViews.Invalidate();
		}

		// Encapsulate the document handling...
		internal bool OnNotifiedState(
			eNotifyCodes eNotifyCode,
			object theOwner,
			object theObject,
			ref object theOutput
			)
		{
			bool bResult = false;
			// The result is the OR over all views, so it is true when any map window returned
			// true.
			for (int iC = 0, iCount = (m_oDocViews != null) ? m_oDocViews.Count : 0; iC < iCount; ++iC)
				bResult |= m_oDocViews[iC].MapWindow.OnNotifiedState(eNotifyCode, theOwner, theObject, ref theOutput);

			if (m_oDocParent != null)
			{
				// Patch to domestic document "auto-closing"...
				if (eNotifyCode == eNotifyCodes.ObjectRemoved
					   && ((ArrayList)m_oWorkspace.Objects).Count == 0
					   && m_oDocParent != null)
				{
					IApplication oApplication = m_oDocParent.Application;
					if ((oApplication.MainForm.ExecutionMode & cMainForm.eExecutionModes.SingleDocument) == 0)
						oApplication.Documents.Remove(this);
				}

				// make sure the document has been dirtied on write operations (intelligent dirties the least)...
				if (eNotifyCode == eNotifyCodes.ObjectAdded
					|| eNotifyCode == eNotifyCodes.ObjectRemoved
					|| eNotifyCode == eNotifyCodes.ObjectSymbChanged
					)
				{
					// Only the first change after a save raises OnModified and refreshes the save
					// UI; later changes leave the already dirty flag alone.
					if (!IsDirty && m_oDocParent != null)
					{
						IApplication oApplication = m_oDocParent.Application;
						IsDirty = true;
						if (OnModified != null)
							OnModified(this, EventArgs.Empty);
						if (oApplication != null && oApplication.MainForm != null)
							oApplication.MainForm.UpdateSavingInterfaceUI(true, true);
					}
				}
			}
			return bResult;
		}

		internal void ActivateRenderer()
		{
			// Asks each view's form to activate its renderer, in view order.
			for (int iC = 0, iCount = (m_oDocViews != null) ? m_oDocViews.Count : 0; iC < iCount; ++iC)
				m_oDocViews[iC].Form.ActivateRenderer();
		}
	}
}
