/*
 * Shows one record at a time from an in-memory recordset of geometric elements, either in a
 * property grid or, in extended mode, as the selected row of a read-only data grid. Initialize
 * stores the recordset, context and transform callbacks, then enables buttons from the record
 * count, the owner file state and which events have subscribers, and moves to the first record.
 * Navigation buttons and the go-to box all go through MoveToRegister, which refreshes the view,
 * button states and counter, then raises the change-current and flash events. Other actions export
 * the records to a spreadsheet or a GIS file, filter them through a query dialog, or hand a
 * one-element or reduced recordset to OnSearchedElements subscribers. The nested editor classes
 * turn a host-supplied control into a drop-down property editor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Utilities;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// The recordset's own cursor (MoveTo and GetCurrentIpos) is the single record position that
	/// every toolbar action reads.
	/// </summary>
	public class cGisRecordsetCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolBarButton tbMoveFirst;
		private System.Windows.Forms.ToolBarButton tbMovePrevious;
		private System.Windows.Forms.ToolBarButton tbMoveNext;
		private System.Windows.Forms.ToolBarButton tbMoveLast;
		private System.Windows.Forms.ToolTip oToolTip;

		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.Label	lblRecordState;
		private System.Windows.Forms.ToolBarButton tbFlashElement;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolBarButton tbExportToExcel;
        private System.Windows.Forms.ToolBarButton tbQuerySQL;
		private System.Windows.Forms.ToolBar tlbAppsToolbar;
		private System.Windows.Forms.ToolBar tlbMainToolbar;
		private System.Windows.Forms.DataGrid pgrPropertyTble;
        private MyPropertyGrid pgrPropertyGrid;

		private System.Windows.Forms.ToolBarButton tbZoomTo;
		private System.Windows.Forms.ToolBarButton tbZoomAll;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.ToolBarButton tbSeparator2;
		private System.Windows.Forms.TextBox txtGoToRecord;
		private System.Windows.Forms.ToolBarButton tbSaveAs;
		private System.Windows.Forms.ToolBarButton tbSeparator3;
		private System.Windows.Forms.ToolBarButton tbSelectCurrent;
		private System.Windows.Forms.ToolBarButton tbUnselectCurrent;
		private System.Windows.Forms.ToolBarButton tbHiperlink;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Null until Initialize is called; both toolbar handlers and the go-to box do nothing
		/// while it is null.
		/// </summary>
		protected IMemRecordset m_oRecordset;
        protected cEcfConfiguration m_oEcfContext;
		/// <summary>
		/// Not used here directly; passed through to the property tab each time a record is shown
		/// in grid mode.
		/// </summary>
		private tPoint3D.ApplyTransformEventHandler m_fnApplyTransform;
		private tPoint3D.ApplyTransformEventHandler m_fnResetTransform;

        /// <summary>
        /// Created in the constructor and reinitialised for every record shown in grid mode;
        /// Dispose sets it to null, which also marks that OnDisposed has already fired.
        /// </summary>
        private cElementPropertyTabComponent m_oPropertyTab;

		//cGisRecordsetCtrl eventos del control
		public delegate void ChangeCurrentElementEventHandler(cElement oElement, int index);
        public delegate void FlashElementEventHandler(cElement oElement);
        public delegate void HiperlinkElementEventHandler(cElement oElement);

        public delegate void LoadedRecordsetExplorerEventHandler(cGisRecordsetCtrl oRecordsetCtrl);
        public delegate cFieldsDef PreparingPropertiesEventHandler(cGisFile oOwnerFile, cElement oElement);
		public delegate System.Drawing.Design.UITypeEditor PreparingPropertyEditorEventHandler(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef);
		public delegate void SearchedElementsEventHandler(IMemRecordset oRecordset, bool bZoomToRecordset);
		public delegate void ZoomElementEventHandler(cExtent oExtent);

        /// <summary>
        /// Backing delegates for the events below; null means no subscriber, and Initialize enables
        /// several buttons only when the matching delegate is set.
        /// </summary>
        private FlashElementEventHandler m_fnFlashElement = null;
        private HiperlinkElementEventHandler m_fnHiperlinkElement = null;
		//cGisRecordsetCtrl eventos del control
        private ChangeCurrentElementEventHandler m_fnChangeCurrentElement = null;
		private ZoomElementEventHandler m_fnZoomElement = null;
        private SearchedElementsEventHandler m_fnSearchedElements = null;
        private LoadedRecordsetExplorerEventHandler m_fnCreated = null;
        private LoadedRecordsetExplorerEventHandler m_fnDisposed = null;
        #region Constructores y Destructor

		public cGisRecordsetCtrl()
        {
            // Initialised here, ahead of the export and message code that reads strings through
            // ResourceHelper.GetString.
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
            InitializeComponent();
            m_oPropertyTab = new cElementPropertyTabComponent(this);
			// Registers the element tab with document scope so the grid can show element
			// properties as a tab.
			pgrPropertyGrid.PropertyTabs.AddTabType(typeof(cElementPropertyTab), PropertyTabScope.Document);
			// Extended is still false at this point, so the data grid starts hidden and the
			// property grid is used.
			pgrPropertyTble.Visible = Extended;
			// Gives the data grid the same tooltip text as the property grid, since only one of
			// them is visible at a time.
			oToolTip.SetToolTip(pgrPropertyTble, oToolTip.GetToolTip(pgrPropertyGrid));
        }
        ~cGisRecordsetCtrl()
        {
			base.Dispose();
			
		}
		/// <summary>
		/// OnDisposed fires at most once: m_oPropertyTab is cleared on the first pass, so a
		/// repeated Dispose skips both the event and the tab disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (m_oPropertyTab != null)
            {
                if (m_fnDisposed != null)
                {
                    m_fnDisposed(this);
                }
                m_oPropertyTab.Dispose();
                m_oPropertyTab = null;
            }
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
        }
        #endregion Constructores y Destructor
        #region Component Designer generated code
		/// <summary>
		/// Builds the child controls and reads nearly every layout, text and visibility value from
		/// the class's resource file; only the real buttons receive a Tag, and the click and key
		/// handlers are wired at the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGisRecordsetCtrl));
			this.tlbMainToolbar = new System.Windows.Forms.ToolBar();
			this.tbMoveFirst = new System.Windows.Forms.ToolBarButton();
			this.tbMovePrevious = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbMoveNext = new System.Windows.Forms.ToolBarButton();
			this.tbMoveLast = new System.Windows.Forms.ToolBarButton();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblRecordState = new System.Windows.Forms.Label();
			this.pgrPropertyGrid = new LORVETEC.Graphics.GeomEngine.cGisRecordsetCtrl.MyPropertyGrid();
			this.tlbAppsToolbar = new System.Windows.Forms.ToolBar();
			this.tbFlashElement = new System.Windows.Forms.ToolBarButton();
			this.tbZoomTo = new System.Windows.Forms.ToolBarButton();
			this.tbZoomAll = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbQuerySQL = new System.Windows.Forms.ToolBarButton();
			this.tbExportToExcel = new System.Windows.Forms.ToolBarButton();
			this.tbHiperlink = new System.Windows.Forms.ToolBarButton();
			this.tbSaveAs = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.tbSelectCurrent = new System.Windows.Forms.ToolBarButton();
			this.tbUnselectCurrent = new System.Windows.Forms.ToolBarButton();
			this.pgrPropertyTble = new System.Windows.Forms.DataGrid();
			this.txtGoToRecord = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.pgrPropertyTble)).BeginInit();
			this.SuspendLayout();
			// 
			// tlbMainToolbar
			// 
			this.tlbMainToolbar.AccessibleDescription = resources.GetString("tlbMainToolbar.AccessibleDescription");
			this.tlbMainToolbar.AccessibleName = resources.GetString("tlbMainToolbar.AccessibleName");
			this.tlbMainToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tlbMainToolbar.Anchor")));
			this.tlbMainToolbar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("tlbMainToolbar.Appearance")));
			this.tlbMainToolbar.AutoSize = ((bool)(resources.GetObject("tlbMainToolbar.AutoSize")));
			this.tlbMainToolbar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlbMainToolbar.BackgroundImage")));
			this.tlbMainToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							  this.tbMoveFirst,
																							  this.tbMovePrevious,
																							  this.tbSeparator1,
																							  this.tbSeparator2,
																							  this.tbMoveNext,
																							  this.tbMoveLast});
			this.tlbMainToolbar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("tlbMainToolbar.ButtonSize")));
			this.tlbMainToolbar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tlbMainToolbar.Dock")));
			this.tlbMainToolbar.DropDownArrows = ((bool)(resources.GetObject("tlbMainToolbar.DropDownArrows")));
			this.tlbMainToolbar.Enabled = ((bool)(resources.GetObject("tlbMainToolbar.Enabled")));
			this.tlbMainToolbar.Font = ((System.Drawing.Font)(resources.GetObject("tlbMainToolbar.Font")));
			this.tlbMainToolbar.ImageList = this.oImageList;
			this.tlbMainToolbar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tlbMainToolbar.ImeMode")));
			this.tlbMainToolbar.Location = ((System.Drawing.Point)(resources.GetObject("tlbMainToolbar.Location")));
			this.tlbMainToolbar.Name = "tlbMainToolbar";
			this.tlbMainToolbar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tlbMainToolbar.RightToLeft")));
			this.tlbMainToolbar.ShowToolTips = ((bool)(resources.GetObject("tlbMainToolbar.ShowToolTips")));
			this.tlbMainToolbar.Size = ((System.Drawing.Size)(resources.GetObject("tlbMainToolbar.Size")));
			this.tlbMainToolbar.TabIndex = ((int)(resources.GetObject("tlbMainToolbar.TabIndex")));
			this.tlbMainToolbar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("tlbMainToolbar.TextAlign")));
			this.oToolTip.SetToolTip(this.tlbMainToolbar, resources.GetString("tlbMainToolbar.ToolTip"));
			this.tlbMainToolbar.Visible = ((bool)(resources.GetObject("tlbMainToolbar.Visible")));
			this.tlbMainToolbar.Wrappable = ((bool)(resources.GetObject("tlbMainToolbar.Wrappable")));
			this.tlbMainToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbMainToolbar_ButtonClick);
			// 
			// tbMoveFirst
			// 
			this.tbMoveFirst.Enabled = ((bool)(resources.GetObject("tbMoveFirst.Enabled")));
			this.tbMoveFirst.ImageIndex = ((int)(resources.GetObject("tbMoveFirst.ImageIndex")));
			this.tbMoveFirst.Tag = "tbMoveFirst";
			this.tbMoveFirst.Text = resources.GetString("tbMoveFirst.Text");
			this.tbMoveFirst.ToolTipText = resources.GetString("tbMoveFirst.ToolTipText");
			this.tbMoveFirst.Visible = ((bool)(resources.GetObject("tbMoveFirst.Visible")));
			// 
			// tbMovePrevious
			// 
			this.tbMovePrevious.Enabled = ((bool)(resources.GetObject("tbMovePrevious.Enabled")));
			this.tbMovePrevious.ImageIndex = ((int)(resources.GetObject("tbMovePrevious.ImageIndex")));
			this.tbMovePrevious.Tag = "tbMovePrevious";
			this.tbMovePrevious.Text = resources.GetString("tbMovePrevious.Text");
			this.tbMovePrevious.ToolTipText = resources.GetString("tbMovePrevious.ToolTipText");
			this.tbMovePrevious.Visible = ((bool)(resources.GetObject("tbMovePrevious.Visible")));
			// 
			// tbSeparator1
			// 
			this.tbSeparator1.Enabled = ((bool)(resources.GetObject("tbSeparator1.Enabled")));
			this.tbSeparator1.ImageIndex = ((int)(resources.GetObject("tbSeparator1.ImageIndex")));
			this.tbSeparator1.Text = resources.GetString("tbSeparator1.Text");
			this.tbSeparator1.ToolTipText = resources.GetString("tbSeparator1.ToolTipText");
			this.tbSeparator1.Visible = ((bool)(resources.GetObject("tbSeparator1.Visible")));
			// 
			// tbSeparator2
			// 
			this.tbSeparator2.Enabled = ((bool)(resources.GetObject("tbSeparator2.Enabled")));
			this.tbSeparator2.ImageIndex = ((int)(resources.GetObject("tbSeparator2.ImageIndex")));
			this.tbSeparator2.Text = resources.GetString("tbSeparator2.Text");
			this.tbSeparator2.ToolTipText = resources.GetString("tbSeparator2.ToolTipText");
			this.tbSeparator2.Visible = ((bool)(resources.GetObject("tbSeparator2.Visible")));
			// 
			// tbMoveNext
			// 
			this.tbMoveNext.Enabled = ((bool)(resources.GetObject("tbMoveNext.Enabled")));
			this.tbMoveNext.ImageIndex = ((int)(resources.GetObject("tbMoveNext.ImageIndex")));
			this.tbMoveNext.Tag = "tbMoveNext";
			this.tbMoveNext.Text = resources.GetString("tbMoveNext.Text");
			this.tbMoveNext.ToolTipText = resources.GetString("tbMoveNext.ToolTipText");
			this.tbMoveNext.Visible = ((bool)(resources.GetObject("tbMoveNext.Visible")));
			// 
			// tbMoveLast
			// 
			this.tbMoveLast.Enabled = ((bool)(resources.GetObject("tbMoveLast.Enabled")));
			this.tbMoveLast.ImageIndex = ((int)(resources.GetObject("tbMoveLast.ImageIndex")));
			this.tbMoveLast.Tag = "tbMoveLast";
			this.tbMoveLast.Text = resources.GetString("tbMoveLast.Text");
			this.tbMoveLast.ToolTipText = resources.GetString("tbMoveLast.ToolTipText");
			this.tbMoveLast.Visible = ((bool)(resources.GetObject("tbMoveLast.Visible")));
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("oImageList.ImageSize")));
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// lblRecordState
			// 
			this.lblRecordState.AccessibleDescription = resources.GetString("lblRecordState.AccessibleDescription");
			this.lblRecordState.AccessibleName = resources.GetString("lblRecordState.AccessibleName");
			this.lblRecordState.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblRecordState.Anchor")));
			this.lblRecordState.AutoSize = ((bool)(resources.GetObject("lblRecordState.AutoSize")));
			this.lblRecordState.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblRecordState.Dock")));
			this.lblRecordState.Enabled = ((bool)(resources.GetObject("lblRecordState.Enabled")));
			this.lblRecordState.Font = ((System.Drawing.Font)(resources.GetObject("lblRecordState.Font")));
			this.lblRecordState.Image = ((System.Drawing.Image)(resources.GetObject("lblRecordState.Image")));
			this.lblRecordState.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRecordState.ImageAlign")));
			this.lblRecordState.ImageIndex = ((int)(resources.GetObject("lblRecordState.ImageIndex")));
			this.lblRecordState.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblRecordState.ImeMode")));
			this.lblRecordState.Location = ((System.Drawing.Point)(resources.GetObject("lblRecordState.Location")));
			this.lblRecordState.Name = "lblRecordState";
			this.lblRecordState.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblRecordState.RightToLeft")));
			this.lblRecordState.Size = ((System.Drawing.Size)(resources.GetObject("lblRecordState.Size")));
			this.lblRecordState.TabIndex = ((int)(resources.GetObject("lblRecordState.TabIndex")));
			this.lblRecordState.Text = resources.GetString("lblRecordState.Text");
			this.lblRecordState.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRecordState.TextAlign")));
			this.oToolTip.SetToolTip(this.lblRecordState, resources.GetString("lblRecordState.ToolTip"));
			this.lblRecordState.Visible = ((bool)(resources.GetObject("lblRecordState.Visible")));
			// 
			// pgrPropertyGrid
			// 
			this.pgrPropertyGrid.AccessibleDescription = resources.GetString("pgrPropertyGrid.AccessibleDescription");
			this.pgrPropertyGrid.AccessibleName = resources.GetString("pgrPropertyGrid.AccessibleName");
			this.pgrPropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pgrPropertyGrid.Anchor")));
			this.pgrPropertyGrid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pgrPropertyGrid.BackgroundImage")));
			this.pgrPropertyGrid.CommandsVisibleIfAvailable = true;
			this.pgrPropertyGrid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pgrPropertyGrid.Dock")));
			this.pgrPropertyGrid.Enabled = ((bool)(resources.GetObject("pgrPropertyGrid.Enabled")));
			this.pgrPropertyGrid.Font = ((System.Drawing.Font)(resources.GetObject("pgrPropertyGrid.Font")));
			this.pgrPropertyGrid.HelpVisible = ((bool)(resources.GetObject("pgrPropertyGrid.HelpVisible")));
			this.pgrPropertyGrid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pgrPropertyGrid.ImeMode")));
			this.pgrPropertyGrid.LargeButtons = false;
			this.pgrPropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.pgrPropertyGrid.Location = ((System.Drawing.Point)(resources.GetObject("pgrPropertyGrid.Location")));
			this.pgrPropertyGrid.Name = "pgrPropertyGrid";
			this.pgrPropertyGrid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pgrPropertyGrid.RightToLeft")));
			this.pgrPropertyGrid.Size = ((System.Drawing.Size)(resources.GetObject("pgrPropertyGrid.Size")));
			this.pgrPropertyGrid.TabIndex = ((int)(resources.GetObject("pgrPropertyGrid.TabIndex")));
			this.pgrPropertyGrid.Text = resources.GetString("pgrPropertyGrid.Text");
			this.pgrPropertyGrid.ToolbarVisible = false;
			this.oToolTip.SetToolTip(this.pgrPropertyGrid, resources.GetString("pgrPropertyGrid.ToolTip"));
			this.pgrPropertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.pgrPropertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.pgrPropertyGrid.Visible = ((bool)(resources.GetObject("pgrPropertyGrid.Visible")));
			// 
			// tlbAppsToolbar
			// 
			this.tlbAppsToolbar.AccessibleDescription = resources.GetString("tlbAppsToolbar.AccessibleDescription");
			this.tlbAppsToolbar.AccessibleName = resources.GetString("tlbAppsToolbar.AccessibleName");
			this.tlbAppsToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tlbAppsToolbar.Anchor")));
			this.tlbAppsToolbar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("tlbAppsToolbar.Appearance")));
			this.tlbAppsToolbar.AutoSize = ((bool)(resources.GetObject("tlbAppsToolbar.AutoSize")));
			this.tlbAppsToolbar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlbAppsToolbar.BackgroundImage")));
			this.tlbAppsToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							  this.tbFlashElement,
																							  this.tbZoomTo,
																							  this.tbZoomAll,
																							  this.tbSeparator0,
																							  this.tbQuerySQL,
																							  this.tbExportToExcel,
																							  this.tbHiperlink,
																							  this.tbSaveAs,
																							  this.tbSeparator3,
																							  this.tbSelectCurrent,
																							  this.tbUnselectCurrent});
			this.tlbAppsToolbar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("tlbAppsToolbar.ButtonSize")));
			this.tlbAppsToolbar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tlbAppsToolbar.Dock")));
			this.tlbAppsToolbar.DropDownArrows = ((bool)(resources.GetObject("tlbAppsToolbar.DropDownArrows")));
			this.tlbAppsToolbar.Enabled = ((bool)(resources.GetObject("tlbAppsToolbar.Enabled")));
			this.tlbAppsToolbar.Font = ((System.Drawing.Font)(resources.GetObject("tlbAppsToolbar.Font")));
			this.tlbAppsToolbar.ImageList = this.oImageList;
			this.tlbAppsToolbar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tlbAppsToolbar.ImeMode")));
			this.tlbAppsToolbar.Location = ((System.Drawing.Point)(resources.GetObject("tlbAppsToolbar.Location")));
			this.tlbAppsToolbar.Name = "tlbAppsToolbar";
			this.tlbAppsToolbar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tlbAppsToolbar.RightToLeft")));
			this.tlbAppsToolbar.ShowToolTips = ((bool)(resources.GetObject("tlbAppsToolbar.ShowToolTips")));
			this.tlbAppsToolbar.Size = ((System.Drawing.Size)(resources.GetObject("tlbAppsToolbar.Size")));
			this.tlbAppsToolbar.TabIndex = ((int)(resources.GetObject("tlbAppsToolbar.TabIndex")));
			this.tlbAppsToolbar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("tlbAppsToolbar.TextAlign")));
			this.oToolTip.SetToolTip(this.tlbAppsToolbar, resources.GetString("tlbAppsToolbar.ToolTip"));
			this.tlbAppsToolbar.Visible = ((bool)(resources.GetObject("tlbAppsToolbar.Visible")));
			this.tlbAppsToolbar.Wrappable = ((bool)(resources.GetObject("tlbAppsToolbar.Wrappable")));
			this.tlbAppsToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbAppsToolbar_ButtonClick);
			// 
			// tbFlashElement
			// 
			this.tbFlashElement.Enabled = ((bool)(resources.GetObject("tbFlashElement.Enabled")));
			this.tbFlashElement.ImageIndex = ((int)(resources.GetObject("tbFlashElement.ImageIndex")));
			this.tbFlashElement.Tag = "tbFlashElement";
			this.tbFlashElement.Text = resources.GetString("tbFlashElement.Text");
			this.tbFlashElement.ToolTipText = resources.GetString("tbFlashElement.ToolTipText");
			this.tbFlashElement.Visible = ((bool)(resources.GetObject("tbFlashElement.Visible")));
			// 
			// tbZoomTo
			// 
			this.tbZoomTo.Enabled = ((bool)(resources.GetObject("tbZoomTo.Enabled")));
			this.tbZoomTo.ImageIndex = ((int)(resources.GetObject("tbZoomTo.ImageIndex")));
			this.tbZoomTo.Tag = "tbZoomTo";
			this.tbZoomTo.Text = resources.GetString("tbZoomTo.Text");
			this.tbZoomTo.ToolTipText = resources.GetString("tbZoomTo.ToolTipText");
			this.tbZoomTo.Visible = ((bool)(resources.GetObject("tbZoomTo.Visible")));
			// 
			// tbZoomAll
			// 
			this.tbZoomAll.Enabled = ((bool)(resources.GetObject("tbZoomAll.Enabled")));
			this.tbZoomAll.ImageIndex = ((int)(resources.GetObject("tbZoomAll.ImageIndex")));
			this.tbZoomAll.Tag = "tbZoomAll";
			this.tbZoomAll.Text = resources.GetString("tbZoomAll.Text");
			this.tbZoomAll.ToolTipText = resources.GetString("tbZoomAll.ToolTipText");
			this.tbZoomAll.Visible = ((bool)(resources.GetObject("tbZoomAll.Visible")));
			// 
			// tbSeparator0
			// 
			this.tbSeparator0.Enabled = ((bool)(resources.GetObject("tbSeparator0.Enabled")));
			this.tbSeparator0.ImageIndex = ((int)(resources.GetObject("tbSeparator0.ImageIndex")));
			this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator0.Text = resources.GetString("tbSeparator0.Text");
			this.tbSeparator0.ToolTipText = resources.GetString("tbSeparator0.ToolTipText");
			this.tbSeparator0.Visible = ((bool)(resources.GetObject("tbSeparator0.Visible")));
			// 
			// tbQuerySQL
			// 
			this.tbQuerySQL.Enabled = ((bool)(resources.GetObject("tbQuerySQL.Enabled")));
			this.tbQuerySQL.ImageIndex = ((int)(resources.GetObject("tbQuerySQL.ImageIndex")));
			this.tbQuerySQL.Tag = "tbQuerySQL";
			this.tbQuerySQL.Text = resources.GetString("tbQuerySQL.Text");
			this.tbQuerySQL.ToolTipText = resources.GetString("tbQuerySQL.ToolTipText");
			this.tbQuerySQL.Visible = ((bool)(resources.GetObject("tbQuerySQL.Visible")));
			// 
			// tbExportToExcel
			// 
			this.tbExportToExcel.Enabled = ((bool)(resources.GetObject("tbExportToExcel.Enabled")));
			this.tbExportToExcel.ImageIndex = ((int)(resources.GetObject("tbExportToExcel.ImageIndex")));
			this.tbExportToExcel.Tag = "tbExportToExcel";
			this.tbExportToExcel.Text = resources.GetString("tbExportToExcel.Text");
			this.tbExportToExcel.ToolTipText = resources.GetString("tbExportToExcel.ToolTipText");
			this.tbExportToExcel.Visible = ((bool)(resources.GetObject("tbExportToExcel.Visible")));
			// 
			// tbHiperlink
			// 
			this.tbHiperlink.Enabled = ((bool)(resources.GetObject("tbHiperlink.Enabled")));
			this.tbHiperlink.ImageIndex = ((int)(resources.GetObject("tbHiperlink.ImageIndex")));
			this.tbHiperlink.Tag = "tbHiperlink";
			this.tbHiperlink.Text = resources.GetString("tbHiperlink.Text");
			this.tbHiperlink.ToolTipText = resources.GetString("tbHiperlink.ToolTipText");
			this.tbHiperlink.Visible = ((bool)(resources.GetObject("tbHiperlink.Visible")));
			// 
			// tbSaveAs
			// 
			this.tbSaveAs.Enabled = ((bool)(resources.GetObject("tbSaveAs.Enabled")));
			this.tbSaveAs.ImageIndex = ((int)(resources.GetObject("tbSaveAs.ImageIndex")));
			this.tbSaveAs.Tag = "tbSaveAs";
			this.tbSaveAs.Text = resources.GetString("tbSaveAs.Text");
			this.tbSaveAs.ToolTipText = resources.GetString("tbSaveAs.ToolTipText");
			this.tbSaveAs.Visible = ((bool)(resources.GetObject("tbSaveAs.Visible")));
			// 
			// tbSeparator3
			// 
			this.tbSeparator3.Enabled = ((bool)(resources.GetObject("tbSeparator3.Enabled")));
			this.tbSeparator3.ImageIndex = ((int)(resources.GetObject("tbSeparator3.ImageIndex")));
			this.tbSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator3.Text = resources.GetString("tbSeparator3.Text");
			this.tbSeparator3.ToolTipText = resources.GetString("tbSeparator3.ToolTipText");
			this.tbSeparator3.Visible = ((bool)(resources.GetObject("tbSeparator3.Visible")));
			// 
			// tbSelectCurrent
			// 
			this.tbSelectCurrent.Enabled = ((bool)(resources.GetObject("tbSelectCurrent.Enabled")));
			this.tbSelectCurrent.ImageIndex = ((int)(resources.GetObject("tbSelectCurrent.ImageIndex")));
			this.tbSelectCurrent.Tag = "tbSelectCurrent";
			this.tbSelectCurrent.Text = resources.GetString("tbSelectCurrent.Text");
			this.tbSelectCurrent.ToolTipText = resources.GetString("tbSelectCurrent.ToolTipText");
			this.tbSelectCurrent.Visible = ((bool)(resources.GetObject("tbSelectCurrent.Visible")));
			// 
			// tbUnselectCurrent
			// 
			this.tbUnselectCurrent.Enabled = ((bool)(resources.GetObject("tbUnselectCurrent.Enabled")));
			this.tbUnselectCurrent.ImageIndex = ((int)(resources.GetObject("tbUnselectCurrent.ImageIndex")));
			this.tbUnselectCurrent.Tag = "tbUnselectCurrent";
			this.tbUnselectCurrent.Text = resources.GetString("tbUnselectCurrent.Text");
			this.tbUnselectCurrent.ToolTipText = resources.GetString("tbUnselectCurrent.ToolTipText");
			this.tbUnselectCurrent.Visible = ((bool)(resources.GetObject("tbUnselectCurrent.Visible")));
			// 
			// pgrPropertyTble
			// 
			this.pgrPropertyTble.AccessibleDescription = resources.GetString("pgrPropertyTble.AccessibleDescription");
			this.pgrPropertyTble.AccessibleName = resources.GetString("pgrPropertyTble.AccessibleName");
			this.pgrPropertyTble.AllowSorting = false;
			this.pgrPropertyTble.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pgrPropertyTble.Anchor")));
			this.pgrPropertyTble.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pgrPropertyTble.BackgroundImage")));
			this.pgrPropertyTble.CaptionFont = ((System.Drawing.Font)(resources.GetObject("pgrPropertyTble.CaptionFont")));
			this.pgrPropertyTble.CaptionText = resources.GetString("pgrPropertyTble.CaptionText");
			this.pgrPropertyTble.CaptionVisible = false;
			this.pgrPropertyTble.DataMember = "";
			this.pgrPropertyTble.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pgrPropertyTble.Dock")));
			this.pgrPropertyTble.Enabled = ((bool)(resources.GetObject("pgrPropertyTble.Enabled")));
			this.pgrPropertyTble.FlatMode = true;
			this.pgrPropertyTble.Font = ((System.Drawing.Font)(resources.GetObject("pgrPropertyTble.Font")));
			this.pgrPropertyTble.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.pgrPropertyTble.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pgrPropertyTble.ImeMode")));
			this.pgrPropertyTble.Location = ((System.Drawing.Point)(resources.GetObject("pgrPropertyTble.Location")));
			this.pgrPropertyTble.Name = "pgrPropertyTble";
			this.pgrPropertyTble.ReadOnly = true;
			this.pgrPropertyTble.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pgrPropertyTble.RightToLeft")));
			this.pgrPropertyTble.RowHeaderWidth = 5;
			this.pgrPropertyTble.Size = ((System.Drawing.Size)(resources.GetObject("pgrPropertyTble.Size")));
			this.pgrPropertyTble.TabIndex = ((int)(resources.GetObject("pgrPropertyTble.TabIndex")));
			this.oToolTip.SetToolTip(this.pgrPropertyTble, resources.GetString("pgrPropertyTble.ToolTip"));
			this.pgrPropertyTble.Visible = ((bool)(resources.GetObject("pgrPropertyTble.Visible")));
			// 
			// txtGoToRecord
			// 
			this.txtGoToRecord.AcceptsReturn = true;
			this.txtGoToRecord.AccessibleDescription = resources.GetString("txtGoToRecord.AccessibleDescription");
			this.txtGoToRecord.AccessibleName = resources.GetString("txtGoToRecord.AccessibleName");
			this.txtGoToRecord.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtGoToRecord.Anchor")));
			this.txtGoToRecord.AutoSize = ((bool)(resources.GetObject("txtGoToRecord.AutoSize")));
			this.txtGoToRecord.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtGoToRecord.BackgroundImage")));
			this.txtGoToRecord.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtGoToRecord.Dock")));
			this.txtGoToRecord.Enabled = ((bool)(resources.GetObject("txtGoToRecord.Enabled")));
			this.txtGoToRecord.Font = ((System.Drawing.Font)(resources.GetObject("txtGoToRecord.Font")));
			this.txtGoToRecord.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtGoToRecord.ImeMode")));
			this.txtGoToRecord.Location = ((System.Drawing.Point)(resources.GetObject("txtGoToRecord.Location")));
			this.txtGoToRecord.MaxLength = ((int)(resources.GetObject("txtGoToRecord.MaxLength")));
			this.txtGoToRecord.Multiline = ((bool)(resources.GetObject("txtGoToRecord.Multiline")));
			this.txtGoToRecord.Name = "txtGoToRecord";
			this.txtGoToRecord.PasswordChar = ((char)(resources.GetObject("txtGoToRecord.PasswordChar")));
			this.txtGoToRecord.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtGoToRecord.RightToLeft")));
			this.txtGoToRecord.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtGoToRecord.ScrollBars")));
			this.txtGoToRecord.Size = ((System.Drawing.Size)(resources.GetObject("txtGoToRecord.Size")));
			this.txtGoToRecord.TabIndex = ((int)(resources.GetObject("txtGoToRecord.TabIndex")));
			this.txtGoToRecord.Text = resources.GetString("txtGoToRecord.Text");
			this.txtGoToRecord.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtGoToRecord.TextAlign")));
			this.oToolTip.SetToolTip(this.txtGoToRecord, resources.GetString("txtGoToRecord.ToolTip"));
			this.txtGoToRecord.Visible = ((bool)(resources.GetObject("txtGoToRecord.Visible")));
			this.txtGoToRecord.WordWrap = ((bool)(resources.GetObject("txtGoToRecord.WordWrap")));
			this.txtGoToRecord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtGoToRecord_KeyDown);
			this.txtGoToRecord.Enter += new System.EventHandler(this.txtGoToRecord_Enter);
			// 
			// cGisRecordsetCtrl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.txtGoToRecord);
			this.Controls.Add(this.pgrPropertyTble);
			this.Controls.Add(this.tlbAppsToolbar);
			this.Controls.Add(this.pgrPropertyGrid);
			this.Controls.Add(this.lblRecordState);
			this.Controls.Add(this.tlbMainToolbar);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGisRecordsetCtrl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			((System.ComponentModel.ISupportInitialize)(this.pgrPropertyTble)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Previous and Next are computed from the recordset's current position without clamping;
		/// MoveToRegister disables them at the ends, e.g. at index 0 of 5 Previous is disabled, so
		/// an out-of-range move is not offered.
		/// </summary>
		private void tlbMainToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (m_oRecordset == null) { return; }
			
			if (e.Button.Equals(tbMoveFirst))			{ MoveToRegister(0); }
			else if (e.Button.Equals(tbMovePrevious))	{ MoveToRegister(m_oRecordset.GetCurrentIpos() - 1); }
			else if (e.Button.Equals(tbMoveNext))		{ MoveToRegister(m_oRecordset.GetCurrentIpos() + 1); }
			else if (e.Button.Equals(tbMoveLast))		{ MoveToRegister(m_oRecordset.GetRecordCount() - 1); }
		}
		/// <summary>
		/// Every action works on the record at the recordset's current position, which
		/// MoveToRegister keeps in sync.
		/// </summary>
		private void tlbAppsToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (m_oRecordset == null) { return; }
			
			if (e.Button.Equals(tbHiperlink))			{ HiperlinkElement(m_oRecordset.GetCurrentIpos());}
			else if (e.Button.Equals(tbFlashElement))	{ FlashElement(m_oRecordset.GetCurrentIpos(), true); }
			else if (e.Button.Equals(tbQuerySQL))		{ QueryElements(); }
			else if (e.Button.Equals(tbSaveAs))			{ ExportToGisFile(); }
			else if (e.Button.Equals(tbExportToExcel))	
			{ 
				// More than 200 records export on a background thread with screen updating on; 51
				// to 200 export on this thread with updating on, and 50 or fewer with updating
				// off.
				if (m_oRecordset.GetRecordCount() > 200)
				{
					ThreadStart pfnThreadStart = new ThreadStart(this.ExportToExcelTHREAD);
					Thread oThread = new Thread(pfnThreadStart);
					oThread.Priority = ThreadPriority.Normal;
					// A background thread does not keep the process alive if the application exits
					// during a long export.
					oThread.IsBackground = true;
					oThread.Name = "ExportToExcel";
					oThread.Start();
				}
				else
				{
					ExportToExcel(m_oRecordset.GetRecordCount() > 50);				
				}
			}
			else if (e.Button.Equals(tbZoomTo))			{ if (m_fnZoomElement != null) { m_fnZoomElement(m_oRecordset.GetElement(m_oRecordset.GetCurrentIpos()).GetExtent()); } }
			else if (e.Button.Equals(tbZoomAll))		{ if (m_fnZoomElement != null) { m_fnZoomElement(m_oRecordset.GetExtent()); } }
			else if (e.Button.Equals(tbSelectCurrent))	
			{
				// Wraps only the current element in a new recordset that keeps the read-only flag,
				// table definition and owner file, then publishes it without zooming; Initialize
				// enables this button only when OnSearchedElements has a subscriber.
				cElements oSetOfElements = new cElements(m_oRecordset.GetElement(m_oRecordset.GetCurrentIpos()));
				IMemRecordset oRecordset = new IMemRecordset(oSetOfElements, m_oRecordset.ReadOnly, m_oRecordset.GetTableDef());
				oRecordset.OwnerFile = m_oRecordset.OwnerFile;

				m_fnSearchedElements(oRecordset, false);
			}
			else if (e.Button.Equals(tbUnselectCurrent))
			{
				// Copies all elements, removes the current one and publishes the rest the same way
				// as the select action.
				cElements oSetOfElements = new cElements(m_oRecordset.GetElements());
				oSetOfElements.Remove(m_oRecordset.GetElement(m_oRecordset.GetCurrentIpos()));
				IMemRecordset oRecordset = new IMemRecordset(oSetOfElements, m_oRecordset.ReadOnly, m_oRecordset.GetTableDef());
				oRecordset.OwnerFile = m_oRecordset.OwnerFile;

				m_fnSearchedElements(oRecordset, false);
			}
		}
		/// <summary>
		/// The box holds a 1-based record number. With 3 records, typing 5 gives index 4, which is
		/// out of range, so the text becomes 3 without moving; typing 0 resets it to 1. The user
		/// must press Return again to go there.
		/// </summary>
		private void txtGoToRecord_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (m_oRecordset != null)
			{
				if (txtGoToRecord.Text.Length > 0 && e.KeyCode == Keys.Return)
				{
					int index	 = ClassHelper.ToInt32(txtGoToRecord.Text) - 1;
					int nRegister= m_oRecordset.GetRecordCount();
					
					if (index < 0)					{ txtGoToRecord.Text = "1"; }
					else if (index >= nRegister)	{ txtGoToRecord.Text = nRegister.ToString(); }
					else							{ MoveToRegister(index); }
					txtGoToRecord.SelectAll();
					txtGoToRecord.Focus();
					// Marks Return as handled so the key is not processed any further.
					e.Handled = true;
				}
			}
		}
		private void txtGoToRecord_Enter(object sender, System.EventArgs e)
		{ }


		#region Properties
		
		/// <summary>
		/// Gives the host access to the actions toolbar.
		/// </summary>
		[Browsable(false)]		
		public ToolBar ToolBar { get { return tlbAppsToolbar; } }
		
		[Browsable(false)]
		public IMemRecordset Recordset		{ get { return m_oRecordset; } }

		[Browsable(false)]
        public cEcfConfiguration EcfContext { get { return m_oEcfContext; } }
		
		#endregion Properties

		#region Handlers
		//AddOnFlashElement
        public event FlashElementEventHandler OnFlashElement
        {
			// MethodImplOptions.Synchronized makes each accessor lock on this instance while
			// combining or removing the delegate, so concurrent subscribe and unsubscribe calls do
			// not overwrite each other.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_fnFlashElement= (FlashElementEventHandler)System.Delegate.Combine(m_fnFlashElement, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_fnFlashElement= (FlashElementEventHandler)System.Delegate.Remove(m_fnFlashElement, value); }
		}
		//AddOnHiperlinkElement
        public event HiperlinkElementEventHandler OnHiperlinkElement
        {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_fnHiperlinkElement= (HiperlinkElementEventHandler)System.Delegate.Combine(m_fnHiperlinkElement, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_fnHiperlinkElement= (HiperlinkElementEventHandler)System.Delegate.Remove(m_fnHiperlinkElement, value); }
		}
		//ChangeCurrentElement ... AddOnChangeCurrentElement
        public event ChangeCurrentElementEventHandler OnChangeCurrentElement
        {
			[MethodImpl(MethodImplOptions.Synchronized)]
            add { m_fnChangeCurrentElement = (ChangeCurrentElementEventHandler)System.Delegate.Combine(m_fnChangeCurrentElement, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_fnChangeCurrentElement = (ChangeCurrentElementEventHandler)System.Delegate.Remove(m_fnChangeCurrentElement, value); }
		}
		//ZoomElement ... AddOnZoomElement
        public event ZoomElementEventHandler OnZoomElement
        {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_fnZoomElement= (ZoomElementEventHandler)System.Delegate.Combine(m_fnZoomElement, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_fnZoomElement= (ZoomElementEventHandler)System.Delegate.Remove(m_fnZoomElement, value); }
		}
		//SearchedElements ... AddOnSearchedElements
        public event SearchedElementsEventHandler OnSearchedElements
        {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_fnSearchedElements= (SearchedElementsEventHandler)System.Delegate.Combine(m_fnSearchedElements, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_fnSearchedElements= (SearchedElementsEventHandler)System.Delegate.Remove(m_fnSearchedElements, value); }
		}
		//LoadedRecordsRecordset
        public event LoadedRecordsetExplorerEventHandler OnCreated
        {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_fnCreated= (LoadedRecordsetExplorerEventHandler)System.Delegate.Combine(m_fnCreated, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_fnCreated= (LoadedRecordsetExplorerEventHandler)System.Delegate.Remove(m_fnCreated, value); }
		}
		//ClosedRecordsRecordset
        public event LoadedRecordsetExplorerEventHandler OnDisposed
        {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_fnDisposed= (LoadedRecordsetExplorerEventHandler)System.Delegate.Combine(m_fnDisposed, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_fnDisposed= (LoadedRecordsetExplorerEventHandler)System.Delegate.Remove(m_fnDisposed, value); }
		}
		/// <summary>
		/// False means the property grid view; true means the table view.
		/// </summary>
		private bool m_bExtended = false;
		[Browsable(false)]
		[DefaultValue(false)]
		[Description("Visualizar el Recordset en modo tabla")]
        public bool Extended
        { 
			get	{ return m_bExtended; }
			// Only a real change swaps visibility between the grid and the table and, with a
			// recordset loaded, redisplays record 0 in the new view.
			set	
			{
				if (m_bExtended != value)
				{
					m_bExtended = value;
					
					pgrPropertyGrid.Visible	= !m_bExtended;
					pgrPropertyTble.Visible	= !pgrPropertyGrid.Visible;
					
					if (m_oRecordset != null)
					{ MoveToRegister(0); }
				}
			}
		}
		#endregion Handlers
		#region Methods
		//Init ... cargar recordset
        public void Initialize(cEcfConfiguration oEcfContext, IMemRecordset oRecordset, bool bExtended, tPoint3D.ApplyTransformEventHandler fnApplyTransform, tPoint3D.ApplyTransformEventHandler fnResetTransform)
        {
        	// Cleared first so the Extended setter below does not call MoveToRegister against the
        	// previous recordset; the final MoveToRegister(0) loads the new one.
        	m_oRecordset = null;
			Extended		= bExtended;
			m_oRecordset	= oRecordset;
			m_oEcfContext	= oEcfContext;
			m_fnApplyTransform = fnApplyTransform;
			m_fnResetTransform = fnResetTransform;
			// Clearing the data source makes SetPropertyTble build the table again from the new
			// recordset.
			pgrPropertyTble.DataSource = null;
			if (m_fnCreated != null) { m_fnCreated(this); }
			
			// Chained assignment: the go-to box and Zoom All both require at least two records, so
			// a one-record set disables the box and hides Zoom All.
			txtGoToRecord.Enabled	= tbZoomAll.Visible	= oRecordset != null && oRecordset.GetRecordCount() > 1;
			// Save As needs records and an open owner file; query and hyperlink additionally need
			// a subscriber to their event.
			tbSaveAs.Enabled		= oRecordset != null && oRecordset.GetRecordCount() > 0 && oRecordset.OwnerFile != null && oRecordset.OwnerFile.IsOpen();
            tbQuerySQL.Enabled = tbSaveAs.Enabled && m_fnSearchedElements != null;
			tbHiperlink.Enabled		= tbSaveAs.Enabled && m_fnHiperlinkElement != null;
			// Select and unselect follow Zoom All's visibility, so they also need more than one
			// record plus an OnSearchedElements subscriber.
			tbSelectCurrent.Enabled	= tbUnselectCurrent.Enabled = tbZoomAll.Visible && m_fnSearchedElements != null;
			MoveToRegister(0);
		}
		/// <summary>
		/// Same as the full overload but with no configuration context.
		/// </summary>
		public void Initialize(IMemRecordset oRecordset, bool bExtended, tPoint3D.ApplyTransformEventHandler fnApplyTransform, tPoint3D.ApplyTransformEventHandler fnResetTransform)
			{ Initialize ((cEcfConfiguration)null, oRecordset, bExtended, fnApplyTransform, fnResetTransform); }
		
		/// <summary>
		/// Entry point of the export thread; it runs with screen updating on and shows a completion
		/// message when done.
		/// </summary>
		private void ExportToExcelTHREAD()
		{ 
			this.ExportToExcel (true);
			MessageBox.Show ( ResourceHelper.GetString("Excel.PromptFinalized"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		/// <summary>
		/// Writes every non-deleted record to a new file created through the owner file's
		/// connection factory, with a progress dialog for larger sets.
		/// </summary>
		private void ExportToGisFile()
		{
            cGpcProgressDlg progressDlg = null;
            Cursor oCursorBckp = Cursor.Current;
            try
            {
                cGisFile oOwnerFile = m_oRecordset.OwnerFile;
                if (oOwnerFile == null || !oOwnerFile.IsOpen()) { return; }

                string sOwnerReference;
                Hashtable oHashParameters;
                IGisRecordset oRecordset;

                // A false result ends the export silently; otherwise the out parameters give the
                // target reference and connection parameters.
                if (!cGisFile.GetConnectionFactory(oOwnerFile.SourceName, null, null, true, out sOwnerReference, out oRecordset, out oHashParameters))
                { return; }

                Cursor.Current = Cursors.WaitCursor;

                // The file is opened as 2D when the recordset is not 3D and as single-part when
                // its shape type is not multi-part.
                cFamilyGroupFile oFamilyGroupFile = new cFamilyGroupFile(sOwnerReference, oOwnerFile, null, !m_oRecordset.Is3D(), !IGisRecordset.IsMulPartType(m_oRecordset.GetShapeType()), null, null, oHashParameters);
                cElement oElement = null;

                // Progress starts at 10 and rises by 5 at each twentieth of the records. With 100
                // records that happens at i = 5, 10, ..., 95, reaching 105, which is clamped to
                // 100; with 20 records or fewer no dialog appears.
                int i = 0, nRegister = m_oRecordset.GetRecordCount(), dIndex = 10;
                for (; i < nRegister; i++)
                {
                    oElement = m_oRecordset[i];
                    // Only elements not deleted are written, but every record still counts toward
                    // progress.
                    if ((oElement.State & eGeometryStates.Deleted) == 0)	//Save
                    {
                        oFamilyGroupFile.SaveElement(oElement, oOwnerFile);
                    }
                    if (i > 0 && nRegister > 20 && (i % (nRegister / 20)) == 0)
                    {
                        dIndex += 5; if (dIndex > 100) { dIndex = 100; }
                        if (progressDlg == null)
                        {
                            progressDlg = new cGpcProgressDlg(true, true);
                            progressDlg.Show(this.FindForm());
                            progressDlg.PercentDone = 0;
                        }
                        progressDlg.MainMessage = string.Format("{0}%", dIndex);
                        progressDlg.PercentDone = dIndex;
                        // Forces a collection at each progress step while the file is being
                        // written.
                        GC.Collect(); GC.WaitForPendingFinalizers();
                    }
                }
                // Flushes and closes the new file before the dialog closes and the success message
                // appears.
                oFamilyGroupFile.SaveAndClose(); oFamilyGroupFile = null;

                if (progressDlg != null) { progressDlg.Dispose(); progressDlg = null; }
                Cursor.Current = oCursorBckp;

                MessageBox.Show("Ok!", ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception Ex)
            {
                // Reports the error; finally repeats the cleanup, so the dialog is closed and the
                // cursor restored on the early returns as well.
                if (progressDlg != null) { progressDlg.Dispose(); progressDlg = null; }
                Cursor.Current = oCursorBckp;

                MessageBox.Show(Ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (progressDlg != null) { progressDlg.Dispose(); progressDlg = null; }
                Cursor.Current = oCursorBckp;
                GC.Collect(); GC.WaitForPendingFinalizers();
            }
        }
        /// <summary>
        /// Writes the recordset to a new visible workbook: a header row, then one row per record
        /// with measure columns followed by attribute columns.
        /// </summary>
        public void ExportToExcel(bool bScreenUpdating)
        {
            if (m_oRecordset == null) { return; }

            try
            {
				cXlApplication oXlApp			= new cXlApplication();
				cXlWorkbooks oWorkbooks			= oXlApp.GetWorkbooks();
				cXlWorkbook oWorkBook			= oWorkbooks.Add();
				cXlWorksheet oWorksheet		= oWorkBook.GetActiveWorksheet();

				// Screen updating is turned back on after the fill, whether or not it fails.
				oXlApp.Visible = true;
				oXlApp.ScreenUpdating = bScreenUpdating;
				try
				{
					int index = 0, registers = 0, j = 0, Nj = 0, iRow = 1, jCol = 1;
					cFieldDef oDef;
					cFieldsDef oRecordsetFields = m_oRecordset.GetTableDef();
					// When the set is not multi-part, the header's measure columns come from the
					// first element's type only: lines get one length column, polygons get
					// perimeter and area, and points get none.
					cElement oElement = m_oRecordset.GetElement(0);
					cProperty oProperty;
					bool bIsMulPart = m_oRecordset.IsMulPartType();
					bool bHasFilter = false;

					//PRINT HEAD TITLE
					if (bIsMulPart)
					{
						oWorksheet.SetValue(iRow, jCol++, ResourceHelper.GetString("GisRecordset.ElmLengthTitle").Trim());
						oWorksheet.SetValue(iRow, jCol++, ResourceHelper.GetString("GisRecordset.ElmAreaTitle").Trim());
					}
					else
					{
						switch (oElement.Type)
						{
							case eGeometryTypes.Line:
								oWorksheet.SetValue(iRow, jCol++, ResourceHelper.GetString("GisRecordset.ElmLengthTitle").Trim());
								break;
							case eGeometryTypes.Polygon:
								oWorksheet.SetValue(iRow, jCol++, ResourceHelper.GetString("GisRecordset.ElmPerimeterTitle").Trim());
								oWorksheet.SetValue(iRow, jCol++, ResourceHelper.GetString("GisRecordset.ElmAreaTitle").Trim());
								break;
							default:
								break;
						}
					}
					// Adds one header column for each non-geometric field; bHasFilter records
					// whether there is at least one such column.
					Nj = oRecordsetFields.Count;
					for(; j < Nj; j++)
					{
						oDef = oRecordsetFields[j];
						if (!cFieldDef.IsGeometricType(oDef.Type))
						{
							oWorksheet.SetValue(iRow, jCol++, oDef.Name.Trim());
							bHasFilter = true;
						}
					}
					registers = m_oRecordset.GetRecordCount();
					// Data rows start at row 2, directly under the header.
					for (index = 0, iRow++; index < registers; index++, iRow++)
					{
						oElement = m_oRecordset.GetElement(index);
						jCol = 1;
						// Measure cells line up with the header: a multi-part point writes two
						// zeros, a line writes its perimeter plus a zero area when multi-part, and
						// a polygon writes perimeter and area.
						switch (oElement.Type)
						{
							case (eGeometryTypes.Point):
							{
								if (bIsMulPart)
								{
									oWorksheet.SetValue(iRow, jCol++, 0);
									oWorksheet.SetValue(iRow, jCol++, 0);
								}
								break;
							}
							case (eGeometryTypes.Line):
							{
								oWorksheet.SetValue(iRow, jCol++, oElement.GetPerimeter());
								if (bIsMulPart)
								{
									oWorksheet.SetValue(iRow, jCol++, 0);
								}
								break;
							}
							case (eGeometryTypes.Polygon):
							{
								oWorksheet.SetValue(iRow, jCol++, oElement.GetPerimeter());
								oWorksheet.SetValue(iRow, jCol++, oElement.GetArea());
								break;
							}
						}
						if (oElement.pProperties != null)
						{
							// Stops early when the element has fewer properties than the table has
							// fields; a null value leaves its cell empty but still advances the
							// column, so the later values stay under their headers.
							for (j = 0; j < Nj; j++)
							{
								if (j >= oElement.pProperties.GetLength(0)) { break;}	//PATCH
								oProperty = oElement.pProperties[j];
								if (!cFieldDef.IsGeometricType(oProperty.Type))
								{
									if (oProperty.Value != null)
										oWorksheet.SetValue(iRow, jCol, cFieldDef.ToStringValue(oProperty.Value, "|"));
									jCol++;
								}
							}
						}
					}
					// Formats header row 1 through late-bound COM calls: bold font, a fill colour
					// index and a solid pattern.
					cXlRange oRange = oWorksheet.GetRange("1:1");
					cComObject oFont= new cComObject(oRange.InvokeMember("Font", BindingFlags.GetProperty));
					oFont.InvokeMember("Bold", BindingFlags.SetProperty, new object[]{1});
					oFont.Dispose();
					cComObject oPane= new cComObject(oRange.InvokeMember("Interior", BindingFlags.GetProperty)); 
					oPane.InvokeMember("ColorIndex", BindingFlags.SetProperty, new object[] {15 });
					oPane.InvokeMember("Pattern", BindingFlags.SetProperty, new object[]{1});
					oPane.Dispose();
					// The auto filter is added only when there is at least one attribute column.
					if (bHasFilter)
						oRange.SetAutoFilter();
					oRange.Dispose();
					// Selects A2 so the sheet opens on the first data row.
					oRange = oWorksheet.GetRange("A2");
					oRange.Select();
					oRange.Dispose();
				}
				catch(Exception Ex)
				{
					// The inner catch reports the error and then still restores screen updating
					// and releases the COM wrappers; the outer catch covers failure to start the
					// application or create the workbook.
					MessageBox.Show(Ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				oXlApp.ScreenUpdating = true;
				oWorksheet.Dispose();
				oWorkBook.Dispose();
				oWorkbooks.Dispose();
				oXlApp.Dispose();
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
        /// <summary>
        /// Raises OnHiperlinkElement for the element at the given position; does nothing without a
        /// subscriber.
        /// </summary>
        private void HiperlinkElement(int index)
        {
			if (m_fnHiperlinkElement != null)
            {
				m_fnHiperlinkElement(m_oRecordset.GetElement(index));
			}
		}
		/// <summary>
		/// Raises OnFlashElement for the element at the given position; does nothing without a
		/// subscriber.
		/// </summary>
		private void FlashElement(int index, bool bRebuildSpatialStatistic)
        {
			if (m_fnFlashElement != null)
            {
				m_fnFlashElement (m_oRecordset.GetElement(index));
			}
		}
		/// <summary>
		/// Opens the filter dialog over the current recordset and, on OK, publishes the matching
		/// elements with zoom requested.
		/// </summary>
		private void QueryElements()
		{
            cGeoSQLFilterDlg oFilter = new cGeoSQLFilterDlg("", m_oRecordset, -9999, null);
			if (oFilter.ShowDialog() == DialogResult.OK) { m_fnSearchedElements(oFilter.SearchElements(), true); }
			oFilter.Dispose(); oFilter = null;
		}
        /// <summary>
        /// Clears the grid selection first. An empty recordset, or an index past the record count,
        /// disables both toolbars and shows 0 / 0; otherwise the record is shown and the counter is
        /// 1-based, e.g. index 2 of 5 gives 3 / 5.
        /// </summary>
        private void MoveToRegister(int index)
        {
			pgrPropertyGrid.SelectedObject = null;
			int nRegister = m_oRecordset != null ? m_oRecordset.GetRecordCount() : 0;
			if (nRegister <= 0 || index > nRegister)
			{ 
				tlbMainToolbar.Enabled = tlbAppsToolbar.Enabled = false;
				lblRecordState.Text	= "0 / 0";
				txtGoToRecord.Text	= "0";
			}
			else
            {
				tlbMainToolbar.Enabled = tlbAppsToolbar.Enabled = true;
				// Moves the recordset cursor, which the toolbar handlers read through
				// GetCurrentIpos.
				m_oRecordset.MoveTo(index);
				if (Extended)
				{ SetPropertyTble(m_oRecordset, index); }
				else
				{
                    m_oPropertyTab.Initialize(m_oEcfContext, m_oRecordset, m_oRecordset.GetElement(index), m_fnApplyTransform, m_fnResetTransform);
					pgrPropertyGrid.SelectedObject = m_oPropertyTab;
				}
				tbMoveFirst.Enabled = index > 0;
				tbMovePrevious.Enabled = index > 0;
				tbMoveNext.Enabled = index < nRegister - 1;
				tbMoveLast.Enabled = index < nRegister - 1;
				lblRecordState.Text = string.Format("{0} / {1}", index + 1, nRegister);
				txtGoToRecord.Text = (index + 1).ToString();
				txtGoToRecord.SelectAll();
				// Listeners are told about the change first, and then the element is flashed.
				if (m_fnChangeCurrentElement != null)
				{ m_fnChangeCurrentElement(m_oRecordset.GetElement(index), index); }

				FlashElement(index, false);
			}
		}
		/// <summary>
		/// Builds the table from the recordset only once per Initialize, while DataSource is null,
		/// and afterwards just selects the row for the index.
		/// </summary>
		private void SetPropertyTble(IMemRecordset oRecordset, int index)
		{
			if (pgrPropertyTble.DataSource == null)
			{
				pgrPropertyTble.DataSource = oRecordset.ToDataTable();
				pgrPropertyTble.ReadOnly = oRecordset.IsReadOnly();
			}
			pgrPropertyTble.Select(index);
		}
        #endregion Methods
		#region Properties Editor

		/// <summary>
		/// Makes the element tab the grid's default tab instead of the standard properties tab.
		/// </summary>
		private class MyPropertyGrid : System.Windows.Forms.PropertyGrid
		{
			protected override Type DefaultTabType
			{
				get { return typeof(cElementPropertyTab); }
			}
		}
        private PreparingPropertiesEventHandler m_fnPreparingProperties = null;
        public event PreparingPropertiesEventHandler OnPreparingProperties
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_fnPreparingProperties = (PreparingPropertiesEventHandler)System.Delegate.Combine(m_fnPreparingProperties, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_fnPreparingProperties = (PreparingPropertiesEventHandler)System.Delegate.Remove(m_fnPreparingProperties, value); }
        }
        /// <summary>
        /// Returns null with no subscriber; with several subscribers the multicast call returns the
        /// last handler's result.
        /// </summary>
        internal cFieldsDef PreparingProperties(cGisFile oOwnerFile, cElement oElement)
        {
            if (m_fnPreparingProperties == null) { return null; }
            return m_fnPreparingProperties(oOwnerFile, oElement);
        }

        private PreparingPropertyEditorEventHandler m_fnPreparingPropertyEditor = null;
        public event PreparingPropertyEditorEventHandler OnPreparingPropertyEditor
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_fnPreparingPropertyEditor = (PreparingPropertyEditorEventHandler)System.Delegate.Combine(m_fnPreparingPropertyEditor, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_fnPreparingPropertyEditor = (PreparingPropertyEditorEventHandler)System.Delegate.Remove(m_fnPreparingPropertyEditor, value); }
        }
		/// <summary>
		/// Returns null with no subscriber, and the last handler's result when several are
		/// attached.
		/// </summary>
		internal System.Drawing.Design.UITypeEditor PreparingPropertyEditor(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
		{
			if (m_fnPreparingPropertyEditor == null) { return null; }
			return m_fnPreparingPropertyEditor(oOwnerFile, oElement, oFieldDef);
		}

        /// <summary>
        /// Base class for host controls shown as a drop-down value editor: SetValue loads the
        /// control before it opens, and GetValue reads the result after it closes.
        /// </summary>
        public abstract class cPropertyEditorControl : System.Windows.Forms.UserControl
        {
            /// <summary>
            /// Set by UIPropertyEditor.EditValue only while the drop-down is open, and null
            /// otherwise.
            /// </summary>
            internal System.Windows.Forms.Design.IWindowsFormsEditorService m_oEditorProvider = null;

            public abstract void SetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef, object value);
            public abstract object GetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef);

            /// <summary>
            /// Does nothing while the control is not open as a drop-down.
            /// </summary>
            protected void CloseControl()
            { if (m_oEditorProvider != null) { m_oEditorProvider.CloseDropDown(); } }

            /// <summary>
            /// A double click closes the drop-down, after which the editor reads the value back
            /// through GetValue.
            /// </summary>
            protected override void OnDoubleClick(System.EventArgs e)
            {
                base.OnDoubleClick(e);
                CloseControl();
            }

            internal static System.Drawing.Design.UITypeEditor ToEditor(cPropertyEditorControl oEditorCtrl, cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
            {
                // Group fields (PropertyP) get the editor that supports painting values. All other
                // types get the plain drop-down editor.
                if (oFieldDef.Type != ePropertyTypes.PropertyP)
                { return new UIPropertyEditor(oEditorCtrl, oOwnerFile, oElement, oFieldDef); }
                return new UIPropertyCmpxEditor(oEditorCtrl, oOwnerFile, oElement, oFieldDef);
            }
            /// <summary>
            /// Same selection as the static overload, using this control as the editor.
            /// </summary>
            internal System.Drawing.Design.UITypeEditor ToEditor(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
            {
                if (oFieldDef.Type != ePropertyTypes.PropertyP)
                { return new UIPropertyEditor(this, oOwnerFile, oElement, oFieldDef); }
                return new UIPropertyCmpxEditor(this, oOwnerFile, oElement, oFieldDef);
            }
        }
        /// <summary>
        /// Drop-down editor that keeps the owner file, element and field definition and passes them
        /// to the control on every edit.
        /// </summary>
        private class UIPropertyEditor : System.Drawing.Design.UITypeEditor
        {
            private cPropertyEditorControl m_oEditorCtrl = null;
            private object[] m_pParameters;

            public UIPropertyEditor(cPropertyEditorControl oEditorCtrl, cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
            {
                m_pParameters = new Object[3] { oOwnerFile, oElement, oFieldDef };
                m_oEditorCtrl = oEditorCtrl;
            }
            /// <summary>
            /// Without an editor service or a control, the value is returned unchanged;
            /// DropDownControl blocks until the drop-down closes, and only then is the new value
            /// read.
            /// </summary>
            public override Object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, Object value)
            {
                System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
                if (edSvc != null && m_oEditorCtrl != null)
                {
                    m_oEditorCtrl.m_oEditorProvider = edSvc;
                    m_oEditorCtrl.SetValue(m_pParameters[0] as cGisFile, m_pParameters[1] as cElement, m_pParameters[2] as cFieldDef, value);
                    edSvc.DropDownControl(m_oEditorCtrl);
                    value = m_oEditorCtrl.GetValue(m_pParameters[0] as cGisFile, m_pParameters[1] as cElement, m_pParameters[2] as cFieldDef);
                    // Cleared afterwards so CloseControl does nothing outside an edit.
                    m_oEditorCtrl.m_oEditorProvider = null;
                }
                return value;
            }
            public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
            { return System.Drawing.Design.UITypeEditorEditStyle.DropDown; }
            public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context) { return false; }
        }
        /// <summary>
        /// Edits values the same way as its base but reports that it can paint values; PaintValue
        /// uses the base drawing.
        /// </summary>
        private class UIPropertyCmpxEditor : cGisRecordsetCtrl.UIPropertyEditor
        {
            public UIPropertyCmpxEditor(cPropertyEditorControl oEditorCtrl, cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
                : base(oEditorCtrl, oOwnerFile, oElement, oFieldDef) { }
            public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context) { return true; }
            public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
            {
                base.PaintValue(e);
            }
        }
        #endregion Properties Editor
    }
}
