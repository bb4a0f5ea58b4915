/*
 * Hosts a geoprocessor control in a dockable window and connects it to the editor's documents.
 * When the control asks for input files, the form resolves each source name to an opened GIS file,
 * reusing the active document's files where it has them. Processed recordsets go into the active
 * document for drawing, and results are zoomed to or cleared on request. The form also keeps its
 * title in step with the control's document and lets a context menu flip two control options.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;
using LORVETEC.Graphics.PrinterEngine;
using LORVETEC.Controls;
using LORVETEC.Controls.WinFormsUI;

namespace LORVETEC.Controls.Editor
{
	internal class cGeoProcessorForm : DockContent 
	{
		private LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl oGisProcessor;
		private System.Windows.Forms.MenuItem mnuSaveTL3X;
		private System.Windows.Forms.ContextMenu oContextMenu;
		private System.Windows.Forms.MenuItem mnuOneToOne;
		/// <summary>
		/// May be null; the event handlers that touch documents then return at once, or hand back
		/// null outputs.
		/// </summary>
		internal IApplication mi_Application;
		private System.ComponentModel.IContainer components;

		public cGeoProcessorForm(IApplication oApplication) : base()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");

			InitializeComponent();
				
			mi_Application = oApplication;

			// The handlers are attached after InitializeComponent because that call creates
			// oGisProcessor.
			oGisProcessor.OnResolveInputData  += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.ResolveInputDataEventHandler(this.cGeoProcessorForm_OnResolveInputData);
			oGisProcessor.OnProcessedElements += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.ProcessedElementsEventHandler(this.cGeoProcessorForm_OnProcessedElements);
			oGisProcessor.OnCenterProcessedElements += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.CenterProcessedElementsEventHandler(this.cGeoProcessorForm_OnCenterProcessedElements);
			oGisProcessor.OnReleaseProcessedElements += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.ReleaseProcessedElementsEventHandler(this.cGeoProcessorForm_OnReleaseProcessedElements);
			oGisProcessor.OnActiveDocumentChanged += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.ActiveDocumentChangedEventHandler(this.cGeoProcessorForm_OnActiveDocumentChanged);
			oGisProcessor.OnGeoProcessorNodeChanged += new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl.GeoProcessorNodeChangedEventHandler(this.cGeoProcessorForm_OnGeoProcessorNodeChanged);
		}
		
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

		
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGeoProcessorForm));
			this.oGisProcessor = new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGeoProcessorCtrl();
			this.oContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnuOneToOne = new System.Windows.Forms.MenuItem();
			this.mnuSaveTL3X = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// oGisProcessor
			// 
			this.oGisProcessor.AccessibleDescription = resources.GetString("oGisProcessor.AccessibleDescription");
			this.oGisProcessor.AccessibleName = resources.GetString("oGisProcessor.AccessibleName");
			this.oGisProcessor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oGisProcessor.Anchor")));
			this.oGisProcessor.AutosaveInputSpatialIndexes = true;
			this.oGisProcessor.AutoScroll = ((bool)(resources.GetObject("oGisProcessor.AutoScroll")));
			this.oGisProcessor.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oGisProcessor.AutoScrollMargin")));
			this.oGisProcessor.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oGisProcessor.AutoScrollMinSize")));
			this.oGisProcessor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oGisProcessor.BackgroundImage")));
			this.oGisProcessor.ContextMenu = this.oContextMenu;
			this.oGisProcessor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oGisProcessor.Dock")));
			this.oGisProcessor.EcfContext = null;
			this.oGisProcessor.Enabled = ((bool)(resources.GetObject("oGisProcessor.Enabled")));
			this.oGisProcessor.ExecuteInputsOneToOne = false;
			this.oGisProcessor.Font = ((System.Drawing.Font)(resources.GetObject("oGisProcessor.Font")));
			this.oGisProcessor.GridSize = 10;
			this.oGisProcessor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oGisProcessor.ImeMode")));
			this.oGisProcessor.Location = ((System.Drawing.Point)(resources.GetObject("oGisProcessor.Location")));
			this.oGisProcessor.Name = "oGisProcessor";
			this.oGisProcessor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oGisProcessor.RightToLeft")));
			this.oGisProcessor.Size = ((System.Drawing.Size)(resources.GetObject("oGisProcessor.Size")));
			this.oGisProcessor.TabIndex = ((int)(resources.GetObject("oGisProcessor.TabIndex")));
			this.oGisProcessor.Visible = ((bool)(resources.GetObject("oGisProcessor.Visible")));
			// 
			// oContextMenu
			// 
			this.oContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnuOneToOne,
																						 this.mnuSaveTL3X});
			this.oContextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oContextMenu.RightToLeft")));
			this.oContextMenu.Popup += new System.EventHandler(this.oContextMenu_Popup);
			// 
			// mnuOneToOne
			// 
			this.mnuOneToOne.Enabled = ((bool)(resources.GetObject("mnuOneToOne.Enabled")));
			this.mnuOneToOne.Index = 0;
			this.mnuOneToOne.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOneToOne.Shortcut")));
			this.mnuOneToOne.ShowShortcut = ((bool)(resources.GetObject("mnuOneToOne.ShowShortcut")));
			this.mnuOneToOne.Text = resources.GetString("mnuOneToOne.Text");
			this.mnuOneToOne.Visible = ((bool)(resources.GetObject("mnuOneToOne.Visible")));
			this.mnuOneToOne.Click += new System.EventHandler(this.mnuOneToOne_Click);
			// 
			// mnuSaveTL3X
			// 
			this.mnuSaveTL3X.Checked = true;
			this.mnuSaveTL3X.Enabled = ((bool)(resources.GetObject("mnuSaveTL3X.Enabled")));
			this.mnuSaveTL3X.Index = 1;
			this.mnuSaveTL3X.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSaveTL3X.Shortcut")));
			this.mnuSaveTL3X.ShowShortcut = ((bool)(resources.GetObject("mnuSaveTL3X.ShowShortcut")));
			this.mnuSaveTL3X.Text = resources.GetString("mnuSaveTL3X.Text");
			this.mnuSaveTL3X.Visible = ((bool)(resources.GetObject("mnuSaveTL3X.Visible")));
			this.mnuSaveTL3X.Click += new System.EventHandler(this.mnuSaveTL3X_Click);
			// 
			// cGeoProcessorForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ContextMenu = this.oContextMenu;
			this.Controls.Add(this.oGisProcessor);
			this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockTop | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom;
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cGeoProcessorForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowHint = LORVETEC.Controls.WinFormsUI.DockState.Float;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}

		private void mnuSaveTL3X_Click(object sender, System.EventArgs e)
		{
			// Checked is copied from the control on every Popup, so negating it here flips the
			// current setting; the item itself is not re-checked until the next Popup.
			oGisProcessor.AutosaveInputSpatialIndexes = !mnuSaveTL3X.Checked;
		}
		private void mnuOneToOne_Click(object sender, System.EventArgs e)
		{
			oGisProcessor.ExecuteInputsOneToOne = !mnuOneToOne.Checked;
		}

		private void oContextMenu_Popup(object sender, System.EventArgs e)
		{
			mnuSaveTL3X.Checked     = oGisProcessor.AutosaveInputSpatialIndexes;
			mnuOneToOne.Checked     = oGisProcessor.ExecuteInputsOneToOne;
		}

		internal LORVETEC.Controls.Editor.IApplication Application
		{ 
			get 
			{
				return mi_Application;
			}
		}
		
		/// <summary>
		/// The control gets a chance to save its pending work before the window disappears.
		/// </summary>
		public override void Hide() 
		{
			oGisProcessor.QuerySaveFile();
			base.Hide();
		}

		#region TCProcessor Events

		private void cGeoProcessorForm_OnCenterProcessedElements(LORVETEC.Graphics.GeomEngine.cExtent oExtent) 
		{
			if (mi_Application == null)
				return;	

			LORVETEC.Controls.Editor.cDocument oDocument = mi_Application.ActiveDocument;
			// Only the first view of the active document is zoomed; documents with no views are
			// skipped.
			if(oDocument != null && oDocument.Views.Count > 0)
				oDocument.Views[0].MapWindow.DoZoomToExtent(oExtent);
		}

		private void cGeoProcessorForm_OnProcessedElements(LORVETEC.Graphics.GeomEngine.IMemRecordset[] pRecordsets) 
		{
			if (mi_Application == null)
				return;	

			LORVETEC.Controls.Editor.cDocument oDocument = mi_Application.ActiveDocument;
			if (oDocument != null) 
			{
				// Clearing before AddRange replaces the last run's results instead of adding to
				// them; ActivateRenderer and Invalidate then redraw with the new set.
				oDocument.m_oGpcRecordsets.Clear();
				oDocument.m_oGpcRecordsets.AddRange(pRecordsets);
				oDocument.ActivateRenderer();	
				oDocument.Invalidate();
			}
		}

	
		private void cGeoProcessorForm_OnReleaseProcessedElements()
		{
			if (mi_Application == null)
				return;	
			
			// Clears results in every open document, not only the active one, since results may
			// have been pushed to a document that is no longer active.
			foreach(LORVETEC.Controls.Editor.cDocument oDocument in mi_Application.Documents) 
			{
				oDocument.m_oGpcRecordsets.Clear();			
				oDocument.Invalidate();
			}
		}
		
		/// <summary>
		/// Returns one cGisFile and one can-close flag per source name, in the same order. With
		/// names ["a","b"], where "a" is already open in the active document and "b" is unknown,
		/// the result is [document's a, new b] with flags [false, true]. A flag stays false only
		/// when the file was already open.
		/// </summary>
		private void cGeoProcessorForm_OnResolveInputData(string[] pSourceNames, bool bNeedWrite, out LORVETEC.Graphics.GeomEngine.cGisFile[] pGisFiles, out bool[] pCanCloseFiles, out LORVETEC.Catalog.GeoModel.cEcfConfiguration oEcfContext) 
		{
			bool bReadOnly = !bNeedWrite;
			
			if (mi_Application == null) 
			{
				oEcfContext = null;
				pGisFiles = null;
				pCanCloseFiles = null;
				return;
			}

			cDocument oDocument = mi_Application.ActiveDocument;

			if(oDocument != null)
			{				
				// An empty name array yields empty output arrays.
				int n	 = pSourceNames.GetLength(0);

				oEcfContext     = oDocument.m_oWorkspace.EcfContext;
				pGisFiles      = new LORVETEC.Graphics.GeomEngine.cGisFile[n];
				pCanCloseFiles = new bool[n];
			
				cGisFile oGisFile;

				for (int i = 0; i < n; i++) 
				{
					oGisFile = oDocument.GetGisFile(pSourceNames[i]);	

					if (oGisFile != null) 
					{
						if (!oGisFile.IsOpen()) 
						{
							oGisFile.Open(pSourceNames[i], bReadOnly, true);					
							// A file the document knew but had closed is opened here and handed
							// back as closable, with the workspace transform hooked in.
							oGisFile.OnApplyTransform += new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler(oDocument.m_oWorkspace.ApplyTransform);
							pCanCloseFiles[i] = true;
						}
						else if (oGisFile.IsReadOnly() && !bReadOnly)
							throw new Exception(string.Format(ResourceHelper.GetString("Documents.PromptMustNotROnly"), pSourceNames[i]));
					}
					else
					{
						// Names the document does not know get a fresh file with both workspace
						// transform handlers attached.
						oGisFile = new cGisFile();
						oGisFile.OnApplyTransform += new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler(oDocument.m_oWorkspace.ApplyTransform);
						oGisFile.OnResetTransform += new LORVETEC.Graphics.GeomEngine.tPoint3D.ApplyTransformEventHandler(oDocument.m_oWorkspace.ResetTransform);
						oGisFile.Open(pSourceNames[i], bReadOnly, true);					
						pCanCloseFiles[i] = true;
					}
					pGisFiles[i] = oGisFile;				
				}
			}
			else
			{
				// With no active document there is no workspace: files open without transform
				// handlers and ECF context is null.
				int n	 = pSourceNames.GetLength(0);

				oEcfContext    = null;
				pGisFiles      = new LORVETEC.Graphics.GeomEngine.cGisFile[n];
				pCanCloseFiles = new bool[n];

				for (int i = 0; i < n; i++) 
				{
					LORVETEC.Graphics.GeomEngine.cGisFile oGisFile = new LORVETEC.Graphics.GeomEngine.cGisFile();
					oGisFile.Open(pSourceNames[i], bReadOnly, true);
					pGisFiles[i] = oGisFile;			
					pCanCloseFiles[i] = true;
				}
			}
		}

		private void cGeoProcessorForm_OnActiveDocumentChanged(string sXmlFileName)
		{
			// An empty or null name shows the no-document title; otherwise only the file name part
			// of the path is shown.
			if (sXmlFileName != null && sXmlFileName.Length > 0)
				Text = string.Format(ResourceHelper.GetString("GeoProcessor.DocumentTitle"), Path.GetFileName(sXmlFileName));
			else
				Text = ResourceHelper.GetString("GeoProcessor.DocumentNullTitle");
		}

		private void cGeoProcessorForm_OnGeoProcessorNodeChanged(IGeoProcessorNode oGpcNode)
		{
			int idx=-1;

			// Marks the title as modified once: a title such as "Proc <m.xml>" becomes "Proc
			// <m.xml *>", and the " *>" check stops a second star; a title with no ">" is left
			// unchanged.
			if (Text.Length > 0 && Text.LastIndexOf(" *>")==-1)
			{
				if ((idx=Text.LastIndexOf(">")) != -1)
					Text = Text.Substring(0, idx) + " *>";
			}
		}
		#endregion	
	}
}
