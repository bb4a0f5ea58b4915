/*
 * A docking document window that puts a map view, a bottom toolbar and a legend together, and
 * turns map-control events into status-bar text, message boxes, updates to the shared recordset
 * explorer and changes to the document's highlight lists. The constructor builds the designer
 * controls first and the map children second. The handlers it subscribes reach the owning document
 * and application through m_oDocumentView. Selections and searches fill the document's recordset
 * list. The after-render handler, hooked once per workspace by ActivateRenderer, draws that list
 * over the map. Legend layout and document state round-trip through GetPersistString and the XML
 * attribute pair.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.IO;

using LORVETEC.Data;
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine;

using LORVETEC.Catalog;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.Editor
{
	internal class cDocumentForm : DockContent
	{
		private IContainer components;
		/// <summary>
		/// Created only when the form owns its legend. In single-document mode it stays null and
		/// the checkbox that would move it is hidden.
		/// </summary>
		private Splitter oVrtSplitter;
		/// <summary>
		/// Three-state switch: Checked docks the legend on the right, Indeterminate docks it on the
		/// left, Unchecked hides it.
		/// </summary>
		private CheckBox chkShowLegend;
		private System.Windows.Forms.ToolTip oToolTip;
		protected cDocumentView m_oDocumentView;
		private cMapWndCtrl m_oMapWndCtrl;
		private cMapToolBarCtrl m_oMapToolBarCtrl;
		/// <summary>
		/// Either a legend owned by this form or the main form's shared single legend, depending on
		/// the execution mode.
		/// </summary>
		private cMapLegendCtrl m_oMapLegendCtrl;
		/// <summary>
		/// Throttle counter for tooltip lookups. Starting at 5 makes the second mouse move refresh
		/// the tooltip.
		/// </summary>
		private byte m_iTryTTs = 5;
		/// <summary>
		/// True while no after-render handler is hooked to the current workspace. ActivateRenderer
		/// clears it and a workspace change sets it again.
		/// </summary>
		private bool m_bNeedCreateEVENTS = true;

		public cDocumentForm(cMainForm oMainForm)
		{
			// Designer controls must exist first, because InitializeChildControls hides or
			// repositions chkShowLegend.
			InitializeComponent();
			InitializeChildControls(oMainForm);
		}
		protected override void Dispose(bool disposing)
		{
            // Only the reference is dropped here. The map control sits in this.Controls, so
            // Control.Dispose disposes it along with the form.
            if(this.m_oMapWndCtrl!=null) 
                this.m_oMapWndCtrl = null;

			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The checkbox starts Checked with ThreeState on, which matches the legend starting docked
		/// on the right.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(cDocumentForm));
            this.chkShowLegend = new System.Windows.Forms.CheckBox();
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // chkShowLegend
            // 
            resources.ApplyResources(this.chkShowLegend, "chkShowLegend");
            this.chkShowLegend.Checked = true;
            this.chkShowLegend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLegend.Name = "chkShowLegend";
            this.chkShowLegend.TabStop = false;
            this.chkShowLegend.ThreeState = true;
            this.oToolTip.SetToolTip(this.chkShowLegend, resources.GetString("chkShowLegend.ToolTip"));
            this.chkShowLegend.CheckStateChanged += new System.EventHandler(this.chkShowLegend_CheckStateChanged);
            // 
            // oToolTip
            // 
            this.oToolTip.AutomaticDelay = 200;
            this.oToolTip.AutoPopDelay = 3000;
            this.oToolTip.InitialDelay = 200;
            this.oToolTip.ReshowDelay = 40;
            // 
            // cDocumentForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.chkShowLegend);
            this.DockableAreas = WinFormsUI.DockAreas.Document;
            this.Name = "cDocumentForm";
            this.VisibleChanged += new System.EventHandler(this.cDocumentForm_VisibleChanged);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.cDocumentForm_Closing);
            this.ResumeLayout(false);

		}
		
		/// <summary>
		/// Confirmation prompt. Any answer but Yes cancels the close before the document is
		/// touched.
		/// </summary>
		private void cDocumentForm_Closing(object sender, CancelEventArgs e)
		{
            if(MessageBox.Show(ResourceHelper.GetString("Documents.PromptClosing"),
                ResourceHelper.GetString("Application.Title"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning 
                ) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }

            cDocuments oDocuments = AppEditor.Documents;
            // Removing the document from the application list is what triggers its close handling.
            // Membership afterwards tells whether that succeeded.
            oDocuments.Remove(this.m_oDocumentView.Document);
            // A failed save keeps the document listed, so its form stays open too.
            if (oDocuments.Contains(this.m_oDocumentView.Document))
            {
                e.Cancel = true;
                return;
            }

            // Detaching the view makes AppEditor and the document-based handlers see no document
            // from here on.
            this.m_oDocumentView = null;
		}
		private void cDocumentForm_VisibleChanged(object sender, EventArgs e)
		{
			// Focus goes to the map only once its window handle exists.
			if (Visible && m_oMapWndCtrl != null && m_oMapWndCtrl.IsHandleCreated)
			{
				m_oMapWndCtrl.Select();
			}
		}
		private void chkShowLegend_CheckStateChanged(object sender, EventArgs e)
		{
			ResizeChildControls(chkShowLegend.CheckState);
			// Returns keyboard focus to the map so keys stop going to the checkbox.
			m_oMapWndCtrl.Select();
		}
		/// <summary>
		/// The resource holds a semicolon-separated list indexed by rtSTYPE values. An SRS of 0 is
		/// replaced by the fixed code 23030 before classification. Any system type other than
		/// metric or English falls back to the LATLON entry.
		/// </summary>
		private static string GetUnitsDescription(int eSystemSRS)
		{
            string[] asDescriptions = ResourceHelper.GetString("Documents.MeasureUnits").Split(';');
            switch (SystemConverter.GetTransformSystemType(eSystemSRS != 0 ? eSystemSRS : 23030))
            {
                case (int)rtSTYPE.INCDI_METRIC: return asDescriptions[(int)rtSTYPE.INCDI_METRIC];
                case (int)rtSTYPE.INCDI_ENGLISH: return asDescriptions[(int)rtSTYPE.INCDI_ENGLISH];
            }
            return asDescriptions[(int)rtSTYPE.INCDI_LATLON];
		}

		protected override string GetPersistString()
		{
			// The persist string is built as "base,fileName,title", with commas as separators. The
			// title goes last.
			cDocument oDocument = m_oDocumentView.Document;

			string sProjectFileName = oDocument.FileName;

			IApplication oEditor = AppEditor;

			if (oEditor != null)
			{
                // Side effect: a document that is not temporary and has no file name is given the
                // application's default name, so the saved layout can point at a file.
                if (!oDocument.RemoveFileOnDestroy && (sProjectFileName == null || sProjectFileName.Length <= 0))
                {
                    sProjectFileName = oDocument.FileName = oEditor.DefDocumentFileName();
                }
                cMapAliases oAliases = oEditor.Aliases;
				if (oAliases != null)
					sProjectFileName = oAliases.Collapse(sProjectFileName);
			}

			return base.GetPersistString()
				+','+
				sProjectFileName
				+','+
				this.Text;
		}
        /// <summary>
        /// Writes four attributes. LegendState is the CheckState as an integer (0 unchecked, 1
        /// checked, 2 indeterminate). RemoveFileOnDestroy is written only while a view is attached.
        /// </summary>
        public override void WriteAttributeString(XmlTextWriter oXwriter)
        {
            oXwriter.WriteAttributeString("LegendState", Convert.ToInt32(chkShowLegend.CheckState).ToString());
            oXwriter.WriteAttributeString("LegendWidth", m_oMapLegendCtrl.Width.ToString());
            oXwriter.WriteAttributeString("Intelligent", m_oMapToolBarCtrl.EnableIntelligentTool.ToString());
            if (m_oDocumentView != null)
            {
                oXwriter.WriteAttributeString("RemoveFileOnDestroy", m_oDocumentView.Document.RemoveFileOnDestroy.ToString());
            }
        }
        public override void ParseAttributeString(XPathNavigator oXreader)
        {
            // Setting CheckState raises CheckStateChanged, so the legend is re-docked or hidden to
            // match.
            chkShowLegend.CheckState = (CheckState)Convert.ToInt32(oXreader.GetAttribute("LegendState", string.Empty));
            int iLegendWidth = Convert.ToInt32(oXreader.GetAttribute("LegendWidth", string.Empty));
            // A width of 0 or less keeps the current legend width.
            if (iLegendWidth > 0)
                m_oMapLegendCtrl.Width = iLegendWidth;

            string sIntelligentMode = oXreader.GetAttribute("Intelligent", string.Empty);
            // The toolbar mode is applied only when the attribute is present and non-empty.
            if (sIntelligentMode != null && sIntelligentMode.Length > 0)
            {
                m_oMapToolBarCtrl.EnableIntelligentTool = Convert.ToBoolean(sIntelligentMode);
            }
            if (m_oDocumentView != null)
            {
                m_oDocumentView.Document.RemoveFileOnDestroy = Convert.ToBoolean(oXreader.GetAttribute("RemoveFileOnDestroy", string.Empty));
            }
        }
		/// <summary>
		/// Returns null when no view or document is attached.
		/// </summary>
		private IApplication AppEditor
		{
			get 
			{
				if (m_oDocumentView == null || m_oDocumentView.Document == null)
					return null;

				return m_oDocumentView.Document.Application;
			}
		}
		
		public cDocumentView DocumentView
		{
			get { return m_oDocumentView; }
			set { m_oDocumentView = value;}
		}
		public cMapWndCtrl MapWindow
		{
			get { return m_oMapWndCtrl; }
		}
		public cMapToolBarCtrl ToolBar
		{
			get { return m_oMapToolBarCtrl; }
		}
		public cMapLegendCtrl Legend
		{
			get { return m_oMapLegendCtrl; }
		}

		/// <summary>
		/// Runs once: it returns false if the toolbar already exists, otherwise true. In
		/// single-document mode it borrows the main form's legend, hides the checkbox, creates no
		/// splitter, and leaves the legend out of this form's Controls.
		/// </summary>
		private bool InitializeChildControls(cMainForm oMainForm)
		{
            if (m_oMapToolBarCtrl != null)
                return false;

            if ((oMainForm.ExecutionMode & cMainForm.eExecutionModes.SingleDocument) != 0)
            {
                this.chkShowLegend.Visible = false;

                m_oMapLegendCtrl = oMainForm.m_oSngLegendForm.Legend;
            }
            else
            {
                m_oMapLegendCtrl = new cMapLegendCtrl();
                m_oMapLegendCtrl.Dock = DockStyle.Right;
                m_oMapLegendCtrl.BorderStyle = BorderStyle.Fixed3D;
                m_oMapLegendCtrl.TabStop = false;

                oVrtSplitter = new Splitter();
                oVrtSplitter.Dock = DockStyle.Right;
            }

            // The legend becomes read-only unless the EditorEnabled flag is set in the execution
            // mode.
            m_oMapLegendCtrl.ReadOnly = (oMainForm.ExecutionMode & cMainForm.eExecutionModes.EditorEnabled) == 0;

            m_oMapWndCtrl = new cMapWndCtrl();
            m_oMapWndCtrl.Dock = DockStyle.Fill;
            m_oMapWndCtrl.BorderStyle = BorderStyle.Fixed3D;
            m_oMapWndCtrl.TabIndex = 0;
            // These events feed the status panels, message boxes and recordset explorer through
            // the handlers below.
            m_oMapWndCtrl.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(cDocumentForm_OnChangeUserTool);
            m_oMapWndCtrl.OnChangeCurrentFeature += new cMapWndCtrl.ChangeCurrentFeatureEventHandler(cDocumentForm_OnChangeCurrentFeature);
            m_oMapWndCtrl.OnChangeCurrentPoint += new cMapWndCtrl.ChangeCurrentPointEventHandler(cDocumentForm_OnChangeCurrentPoint);
            m_oMapWndCtrl.OnChangeCurrentExtent += new cMapWndCtrl.ChangeCurrentExtentEventHandler(cDocumentForm_OnChangeCurrentExtent);
            m_oMapWndCtrl.OnChangeCurrentWorkspace += new cMapWndCtrl.ChangeCurrentWorkspaceEventHandler(cDocumentForm_OnChangeCurrentWorkspace);
            m_oMapWndCtrl.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(cDocumentForm_OnSelectedElements);
            m_oMapWndCtrl.OnSearchedElements += new cMapWndCtrl.SearchedElementsEventHandler(cDocumentForm_OnSearchedElements);
            m_oMapWndCtrl.OnModifiedElements += new cMapWndCtrl.ModifiedElementsEventHandler(cDocumentForm_OnModifiedElements);
            m_oMapWndCtrl.OnMeasureByPoint += new cMapWndCtrl.MeasurePointEventHandler(cDocumentForm_OnMeasureByPoint);
            m_oMapWndCtrl.OnMeasureByLine += new cMapWndCtrl.MeasureLineEventHandler(cDocumentForm_OnMeasureByLine);
            m_oMapWndCtrl.OnMeasureByPolygon += new cMapWndCtrl.MeasurePolygonEventHandler(cDocumentForm_OnMeasureByPolygon);
            m_oMapWndCtrl.OnMeasureByAngle += new cMapWndCtrl.MeasureAngleEventHandler(cDocumentForm_OnMeasureByAngle);
            // Mouse moves drive the throttled tooltip refresh.
            m_oMapWndCtrl.MouseMove += new MouseEventHandler(cDocumentForm_OnMouseMove);
            m_oMapWndCtrl.OnDragDropFiles += new cMapWndCtrl.DragDropFilesEventHandler(cDocumentForm_OnDragDropFiles);
            // Drawing-engine tracking reports vertex count, last point, area and perimeter while a
            // shape is being drawn and when it is finished.
            m_oMapWndCtrl.DrawingEngine.OnTracking += new cDrawingEngine.TrackingEventHandler(this.cDocumentForm_OnTrackingElement);
            m_oMapWndCtrl.DrawingEngine.OnEndTracking += new cDrawingEngine.EndTrackingEventHandler(this.cDocumentForm_OnEndTrackingElement);

            m_oMapToolBarCtrl = new cMapToolBarCtrl();
            m_oMapToolBarCtrl.Dock = DockStyle.Bottom;
            m_oMapToolBarCtrl.Appearance = ToolBarAppearance.Flat;
            m_oMapToolBarCtrl.Height = 26;
            m_oMapToolBarCtrl.TabStop = false;

            if ((oMainForm.ExecutionMode & cMainForm.eExecutionModes.SingleDocument) == 0)
            {
                // WinForms docks controls from the back of the z-order forward, and AddRange puts
                // the first item in front. So the toolbar takes the bottom, the legend and then
                // the splitter take the right, and the Fill map gets what remains.
                this.Controls.AddRange(new Control[]{
                    this.m_oMapWndCtrl,
                    this.oVrtSplitter,
                    this.m_oMapLegendCtrl,
                    this.m_oMapToolBarCtrl});

                // Keeps the checkbox's X and puts it 4 pixels below the toolbar's top, so it sits
                // over the toolbar strip.
                this.chkShowLegend.Location = new Point(this.chkShowLegend.Location.X, this.m_oMapToolBarCtrl.Location.Y + 4);
            }
            else
            {
                this.Controls.AddRange(new Control[]{
                    this.m_oMapWndCtrl,
                    this.m_oMapToolBarCtrl});
            }

            // The legend and toolbar both drive the same map control.
            m_oMapLegendCtrl.MapWindow = m_oMapWndCtrl;
            m_oMapToolBarCtrl.MapWindow = m_oMapWndCtrl;

            return true;
		}
		private void ResizeChildControls(CheckState oNewCheckState)
		{
			if (oNewCheckState != CheckState.Unchecked)
			{
				// The splitter is docked to the same side as the legend so it stays next to it.
				oVrtSplitter.Dock = m_oMapLegendCtrl.Dock = oNewCheckState != CheckState.Indeterminate ? DockStyle.Right : DockStyle.Left;
                m_oMapLegendCtrl.Visible = true;
			}
			else m_oMapLegendCtrl.Visible = false;
		}
		
		internal void ActivateRenderer()
		{
			// Subscribes to the workspace render event once per workspace, so highlights are not drawn
			// twice. It waits until a document view is attached.
			if (m_bNeedCreateEVENTS && (m_oDocumentView != null))
			{
				cDocument oDocument = m_oDocumentView.Document;
				m_bNeedCreateEVENTS = false;
                oDocument.m_oWorkspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(cDocumentForm_OnAfterRenderWorkspace);
			}
		}
		/// <summary>
		/// False while the form is not in a dock panel.
		/// </summary>
		public bool IsActiveDocument
		{
			get { return DockPanel != null && Equals(DockPanel.ActiveDocument); }
		}
		private void cDocumentForm_OnMouseMove(object sender, MouseEventArgs e)
		{
			// Post-increment trace: 5 fails and becomes 6, then 6 passes and resets to 0. After
			// that, values 0 through 5 fail, so one lookup happens every seventh move.
			if (m_iTryTTs++ > 5)
			{
				string sToolTip = m_oMapWndCtrl.GetToolTip(e.X, e.Y);
				oToolTip.SetToolTip(m_oMapWndCtrl, sToolTip);
				m_iTryTTs = 0;
			}
		}
		private void cDocumentForm_OnDragDropFiles(string[] pSourceNames)
		{
			// Dropped file names go to the main form, which handles opening them.
			AppEditor.MainForm.OnDragDropped(pSourceNames);
		}
		private void cDocumentForm_OnChangeCurrentFeature(c3dObject oObject, cMapFeature oFeature)
		{
			try
			{
				// Status text is written only when both the object and the feature are present.
				// Any exception while formatting is swallowed.
				if ((oObject != null) && (oFeature != null))
				{
                    AppEditor.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Features.ActiveFeature"),
						oObject.Name,
						oFeature.Description,
						oFeature.Id
						);
				}
			}
			catch (Exception) { }
		}
		private void cDocumentForm_OnChangeCurrentPoint(tPoint3D pt)
		{
			if (m_oMapWndCtrl == null || m_oMapWndCtrl.Workspace == null)
				return;

			try
			{
                // The point is converted back out of the workspace transform before display.
                pt = (tPoint3D)m_oMapWndCtrl.Workspace.ResetTransform(pt);

                // A forced-2D camera shows only x and y. Under "#,##0.00", 1234.5 prints as
                // 1,234.50, with the group separator taken from the current culture.
                if (this.m_oMapWndCtrl.Camera.Forced2D)
					AppEditor.StatusCrPointPanel.Text = String.Format("{0:#,##0.00}; {1:#,##0.00}", pt.x, pt.y);
				else AppEditor.StatusCrPointPanel.Text = String.Format("{0:#,##0.00}; {1:#,##0.00}; {2:#,##0.00}", pt.x, pt.y, pt.z);
			}
			catch (Exception) { }
		}
		private void cDocumentForm_OnChangeCurrentExtent(cExtent oExtent)
		{
			if (m_oMapWndCtrl == null || m_oMapWndCtrl.Workspace == null)
				return;

			try
			{
				double iScale = m_oMapWndCtrl.GetCurrentScale(oExtent);
                // A non-positive scale clears the panel. A scale of 2500.4 prints as "1:2,500".
                AppEditor.StatusCrScalePanel.Text = (iScale > 0 ? string.Format("1:{0:#,##0}", iScale) : string.Empty);
			}
			catch (Exception) { }
		}
		private void cDocumentForm_OnChangeCurrentWorkspace(c3dWorkspace oPrevWorkspace, c3dWorkspace oWorkspace)
		{
			if (this.m_oDocumentView != null && this.m_oDocumentView.Document != null)
			{
				// Nothing happens when there was no previous workspace. Only replacements are
				// handled here.
				if (oPrevWorkspace != null)
				{
					cDocument oDocument = this.m_oDocumentView.Document;

					// A temporary document's previous source file is deleted, and any delete
					// failure is ignored. The flag is then cleared so the new workspace file is
					// kept.
					if (oDocument.RemoveFileOnDestroy && File.Exists(oPrevWorkspace.SourceName))
					{
						try { File.Delete(oPrevWorkspace.SourceName); }
						catch { }
					}
					oDocument.RemoveFileOnDestroy = false;
					// The handler is unhooked from the old workspace before m_oWorkspace is
					// replaced, because this line reads the old one. The flag check avoids
					// removing a handler that was never added.
					if (!m_bNeedCreateEVENTS && oDocument.m_oWorkspace != null)
						oDocument.m_oWorkspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(cDocumentForm_OnAfterRenderWorkspace);
					m_bNeedCreateEVENTS = true;
					oDocument.m_oWorkspace = oWorkspace;
					// The render handler is re-hooked only when there is a new workspace.
					// Otherwise the flag stays set for later.
					if (oWorkspace != null)
						ActivateRenderer();
					oDocument.FileName = (oWorkspace != null ? oWorkspace.SourceName : string.Empty);
				}
			}
		}
		private void cDocumentForm_OnTrackingElement(cElement oElement)
		{
			// Returns early on an empty geometry, because the last vertex is read at index
			// NumPoints - 1.
			if (m_oMapWndCtrl == null || m_oMapWndCtrl.Workspace == null || oElement.Geometry.NumPoints <= 0)
				return;

			try
			{
				// Area is reported only for polygons and shown as 0 for other types. The perimeter
				// is reported for every type.
				tPoint3D pt = (tPoint3D)m_oMapWndCtrl.Workspace.ResetTransform(oElement.Geometry.pPoints[oElement.Geometry.NumPoints - 1]);
                AppEditor.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("UserTools.PromptChangingCurrentElement"),
                    oElement.Geometry.NumPoints,
					pt.x,
					pt.y,
					pt.z,
                    (oElement.Type == eGeometryTypes.Polygon ? oElement.Geometry.GetArea() : 0.0D),
					oElement.GetPerimeter()
					);
			}
			catch (Exception) { }
		}
		private void cDocumentForm_OnEndTrackingElement(cElement oElement)
		{
			if (m_oMapWndCtrl == null || m_oMapWndCtrl.Workspace == null || oElement.Geometry.NumPoints <= 0)
				return;

			try
			{
                tPoint3D pt = (tPoint3D)m_oMapWndCtrl.Workspace.ResetTransform(oElement.Geometry.pPoints[oElement.Geometry.NumPoints - 1]);
                AppEditor.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("UserTools.PromptChangingFinallyElement"),
					oElement.Geometry.NumPoints,
					pt.x,
					pt.y,
					pt.z,
                    (oElement.Type == eGeometryTypes.Polygon ? oElement.Geometry.GetArea() : 0.0D),
					oElement.GetPerimeter()
					);
			}
			catch (Exception) { }
		}
		private void cDocumentForm_OnChangeUserTool(eUserToolTypes eUserTool)
		{
			bool bDoChange = true;
			string sMessage = ResourceHelper.GetString("UserTools.Title");
			// Each known tool appends its prompt to the title. Any other tool leaves the plain
			// title and applies no change.
			switch (eUserTool)
			{
				case eUserToolTypes.ZoomWnd: sMessage += ResourceHelper.GetString("UserTools.PromptZoomWnd"); break;
				case eUserToolTypes.ZoomIn: sMessage += ResourceHelper.GetString("UserTools.PromptZoomIn"); break;
				case eUserToolTypes.ZoomOut: sMessage += ResourceHelper.GetString("UserTools.PromptZoomOut"); break;
				case eUserToolTypes.ZoomPan: sMessage += ResourceHelper.GetString("UserTools.PromptZoomPan"); break;
				case eUserToolTypes.Navigate: bDoChange = true; sMessage += ResourceHelper.GetString("UserTools.PromptNavigate"); break;
				case eUserToolTypes.IdentifyByPoint: sMessage += ResourceHelper.GetString("UserTools.PromptIdentifyByPoint"); break;
				case eUserToolTypes.IdentifyByRect: sMessage += ResourceHelper.GetString("UserTools.PromptIdentifyByRect"); break;
				case eUserToolTypes.IdentifyByCircle: sMessage += ResourceHelper.GetString("UserTools.PromptIdentifyByCircle"); break;
				case eUserToolTypes.IdentifyByLine: sMessage += ResourceHelper.GetString("UserTools.PromptIdentifyByLine"); break;
				case eUserToolTypes.IdentifyByPolygon: sMessage += ResourceHelper.GetString("UserTools.PromptIdentifyByPolygon"); break;
				case eUserToolTypes.MeasureByPoint: sMessage += ResourceHelper.GetString("UserTools.PromptMeasureByPoint"); break;
				case eUserToolTypes.MeasureByLine: sMessage += ResourceHelper.GetString("UserTools.PromptMeasureByLine"); break;
				case eUserToolTypes.MeasureByPolygon: sMessage += ResourceHelper.GetString("UserTools.PromptMeasureByPolygon"); break;
				case eUserToolTypes.MeasureByAngle: sMessage += ResourceHelper.GetString("UserTools.PromptMeasureByAngle"); break;
				default: bDoChange = false; break;
			}
			if (bDoChange)
			{
                // The tool is pushed to the first view's map of every open document, so all maps
                // share one tool. Maps already using it are skipped.
                foreach(cDocument oDocument in AppEditor.Documents)
                {
                    if (oDocument.HasViews())
                    {
                        cMapWndCtrl oMapWndCtrl = oDocument.m_oDocViews[0].Form.MapWindow;
                        if (oMapWndCtrl != null && oMapWndCtrl.UserTool != eUserTool)
                        {
                            // Identify tools are set only on maps that have an active feature.
                            // Every other tool is set regardless.
                            if ((oMapWndCtrl.ActiveFeature != null) || (
                                     eUserTool != eUserToolTypes.IdentifyByPoint
                                  && eUserTool != eUserToolTypes.IdentifyByRect
                                  && eUserTool != eUserToolTypes.IdentifyByCircle
                                  && eUserTool != eUserToolTypes.IdentifyByLine
                                  && eUserTool != eUserToolTypes.IdentifyByPolygon))
                                oMapWndCtrl.UserTool = eUserTool;
                        }
                    }
                }
			}
			try
			{
                // The status update is attempted even when no tool change was applied.
                AppEditor.StatusMessagePanel.Text = sMessage;
			}
			catch (Exception) { }
		}
		private void cDocumentForm_OnMeasureByPoint(tPoint3D pt)
		{
			// Without a workspace, the raw point is shown.
			if (m_oMapWndCtrl.Workspace != null)
				pt = (tPoint3D)m_oMapWndCtrl.Workspace.ResetTransform(pt);

            System.Windows.Forms.MessageBox.Show(string.Format(LORVETEC.Data.ResourceHelper.GetString("Documents.MeasureXYZ"),
				pt.x, pt.y, pt.z), 
				ResourceHelper.GetString("Application.Title"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
				);
		}
		private void cDocumentForm_OnMeasureByLine(cElement oElement, double distance)
		{
            // With no workspace, the units text is empty.
            string sSystemUnits = (m_oMapWndCtrl.Workspace != null ? GetUnitsDescription(m_oMapWndCtrl.Workspace.SRS) : string.Empty);
            System.Windows.Forms.MessageBox.Show(string.Format(LORVETEC.Data.ResourceHelper.GetString("Documents.MeasureDistance"),
				distance, sSystemUnits), 
				ResourceHelper.GetString("Application.Title"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
				);
		}
		private void cDocumentForm_OnMeasureByPolygon(cElement oElement, double area, double perimeter)
		{
            string sSystemUnits = (m_oMapWndCtrl.Workspace != null ? GetUnitsDescription(m_oMapWndCtrl.Workspace.SRS) : string.Empty);
            System.Windows.Forms.MessageBox.Show(string.Format(LORVETEC.Data.ResourceHelper.GetString("Documents.MeasureArea"),
				area, perimeter, sSystemUnits), 
				ResourceHelper.GetString("Application.Title"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
				);
		}
		private void cDocumentForm_OnMeasureByAngle(cElement oElement, double angle)
		{
            System.Windows.Forms.MessageBox.Show(string.Format(LORVETEC.Data.ResourceHelper.GetString("Documents.MeasureAngle"),
				Math2.ToDegrees(angle)), 
				ResourceHelper.GetString("Application.Title"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
				);
		}

		private void cDocumentForm_OnModifiedElements(IMemRecordset oRecordset, eGeometryStates eAction)
		{
			// Empty recordsets are ignored, and so is everything while the editor provider runs
			// group operations.
			if (oRecordset == null || oRecordset.GetRecordCount() <= 0 || (m_oMapWndCtrl.EditorProvider != null && m_oMapWndCtrl.EditorProvider.EnableGroupOperations))
				return;

			cDocument oDocument = (m_oDocumentView != null ? m_oDocumentView.Document : null);

			if (oDocument == null)
				return;

			cGisRecordsetsForm oRecordsetsForm = AppEditor.MainForm.RecordsetForm;

			// Edited is checked before Added and Deleted, so any action carrying the Edited flag
			// is ignored even if other flags are set.
			if ((eAction & eGeometryStates.Edited) != 0)
				return;

			if ((eAction & eGeometryStates.Added) != 0)
			{
				// An added recordset becomes the explorer's current one. A deleted one is removed
				// from the document's highlight list.
				oRecordsetsForm.RecordsetExplorer.CurrentRecordset = oRecordset;
			}
			else if ((eAction & eGeometryStates.Deleted) != 0)
			{
				oDocument.m_oRecordsets.Remove(oRecordset);
			}

			if (!oRecordsetsForm.IsDockStateVisible())
			{
				oRecordsetsForm.Show(AppEditor.MainForm.DockPanel);
			}

			// The explorer is rebuilt from the document, and the document re-hooks rendering so
			// highlights redraw.
			oRecordsetsForm.RecordsetExplorer.Initialize(oDocument);
			oDocument.ActivateRenderer();
		}

		private void cDocumentForm_OnSelectedElements(IMemRecordset[] pRecordsets)
		{
			cDocument oDocument = (m_oDocumentView != null ? m_oDocumentView.Document : null);

			if (oDocument == null)
				return;

			bool bWasChanged = false;
			bool bHasRecordset = false;
			bool bIsNullSelected = false;

			cGisRecordsetsForm oRecordsetsForm = AppEditor.MainForm.RecordsetForm;

			// The current recordset is used for combining only while the recordsets panel is
			// visible.
			IMemRecordset pcurRecordset = (oRecordsetsForm.IsDockStateVisible() ? oRecordsetsForm.RecordsetExplorer.CurrentRecordset as IMemRecordset : null);

			if (pRecordsets != null)
			{
				int ii = 0, ss = pRecordsets.GetLength(0);
				IMemRecordset mrs;
				for (; ii < ss; ii++)
				{
					mrs = pRecordsets[ii];

					if (mrs != null && mrs.GetRecordCount() > 0)
					{
						bHasRecordset = true;
						// Combining happens only for a single non-empty result, an existing
						// current recordset, Ctrl or Shift held, and equivalent table definitions.
						if (pcurRecordset != null && ss == 1)
						{
							if ((Control.ModifierKeys & Keys.Control) != 0 ||
								(Control.ModifierKeys & Keys.Shift) != 0)
							{
								cFieldsDef fsOld = pcurRecordset.GetTableDef();
								cFieldsDef fsNew = mrs.GetTableDef();
								if (fsOld.Equivalents(fsNew, false))
								{
									bool pAppend = ((Control.ModifierKeys & Keys.Shift) != 0);
									bool pAssume = ((Control.ModifierKeys & Keys.Control) != 0);
									if (pAppend)
									{
										// Shift adds the current elements to the new result. Ctrl
										// removes the new elements from the current recordset and
										// replaces the result with what remains. If Ctrl's removal
										// fails, the method returns with nothing changed.
										mrs.AppendElements(pcurRecordset);
									}
									else if (pcurRecordset.RemoveElements(mrs))
									{
										mrs.GetElements().Clear();
										mrs.AppendElements(pcurRecordset);
									}
									else if (pAssume) return;
									oRecordsetsForm.RecordsetExplorer.CurrentRecordset = mrs;
									bWasChanged = true;
									// Breaking here skips the Clear and Add below, so the
									// document's highlight list is left as it was.
									break;
								}
							}
						}
                        // Each non-empty recordset replaces the list. For [A(3), B(0), C(2)] with
                        // no modifiers the list ends as [C], and the status reports 5.
                        oDocument.m_oRecordsets.Clear();
                        oDocument.m_oRecordsets.Add(mrs);
						bWasChanged = true;
					}
				}
			}
			else
			{
				// A null array means the selection was cleared. The list and explorer are emptied
				// and no count is reported.
				oDocument.m_oRecordsets.Clear();
				oRecordsetsForm.RecordsetExplorer.Clear();
				bWasChanged = true;
				bIsNullSelected = true;
			}

			if (bHasRecordset)
			{
				if (!oRecordsetsForm.IsDockStateVisible())
				{
					oRecordsetsForm.Show(AppEditor.MainForm.DockPanel);
				}
				oRecordsetsForm.RecordsetExplorer.Initialize(oDocument);
			}

			oDocument.ActivateRenderer();

			if (bWasChanged)
			{
				oDocument.Invalidate();

				if (!bIsNullSelected)
				{
					int iCount = 0;
					if (pRecordsets != null)
					{
						foreach(IMemRecordset mrs in pRecordsets)
						{
							// The count sums records over every array entry, so empty entries add
							// 0.
							iCount += mrs.GetRecordCount();
						}
					}
                    AppEditor.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Features.OkSelecting"), iCount);
				}
			}
			else
			{
                // Reached only for a non-null array whose entries were all empty or null. A
                // warning flash is shown.
                AppEditor.StatusMessagePanel.Text = ResourceHelper.GetString("Features.NullSelecting");
				AppEditor.FlashWarningMessagePanel(2);
			}
		}
		private void cDocumentForm_OnSearchedElements(IMemRecordset oRecordset)
		{
			if (oRecordset != null && oRecordset.GetRecordCount() > 0)
			{
				// Reuses the selection path with a one-element array, then zooms to the result's
				// extent and rewrites the status with its count.
				cDocumentForm_OnSelectedElements(new IMemRecordset[] { oRecordset });
				m_oMapWndCtrl.DoZoomToExtent(oRecordset.GetExtent());
                AppEditor.StatusMessagePanel.Text = string.Format(ResourceHelper.GetString("Features.OkSelecting"), oRecordset.GetRecordCount());
			}
			else
			{
                AppEditor.StatusMessagePanel.Text = ResourceHelper.GetString("Features.NullSelecting");
				AppEditor.FlashWarningMessagePanel(2);
			}
		}

		/// <summary>
		/// Runs after each workspace render and draws the highlights on top of the map.
		/// </summary>
		private void cDocumentForm_OnAfterRenderWorkspace(c3dCamera oCamera)
		{
			cDocument oDocument = (m_oDocumentView != null ? m_oDocumentView.Document : null);

			if (oDocument == null)
				return;
			c3dWorkspace oRender = oDocument.Workspace;

            cMapSymbol oGrSymbol = cMapSymbol.CreateObject(eSymbolTypes.LineSymbol);
			oGrSymbol.Width = 2;
            oGrSymbol.Style = 0;

			int iFullcount = 0;
			// The total record count decides whether a distinct first-record mark is drawn.
			foreach(IMemRecordset mrs in oDocument.m_oRecordsets)
			{
				iFullcount += mrs.GetRecordCount();
			}

			oGrSymbol.Color = ClassHelper.ToRGB(Color.Magenta);
			foreach(IMemRecordset mrs in oDocument.m_oRecordsets)
			{
				oRender.Render(mrs, oGrSymbol);
			}

			// With more than one record in total, the first record of the first recordset is drawn
			// again in purple over the magenta. With [C(2)], both records are magenta and C[0] is
			// then drawn purple.
			if (iFullcount > 1)
			{
				oGrSymbol.Color = ClassHelper.ToRGB(Color.Purple);
				foreach(IMemRecordset mrs in oDocument.m_oRecordsets)
				{
					oRender.Render(mrs[0], oGrSymbol);
					break;
				}
			}

			oGrSymbol.Width = 2;
			oGrSymbol.Color = ClassHelper.ToRGB(Color.Blue);
			// The document's second recordset list is drawn last, in blue, on top of the selection
			// highlights.
			foreach(IMemRecordset mrst in oDocument.m_oGpcRecordsets)
			{
				oRender.Render(mrst, oGrSymbol);
			}
		}
	}
}
