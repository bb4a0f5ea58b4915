/*
 * Hosts a toolbar that drives the map window it is bound to. Clicks either set the window's active
 * user tool, run immediate zoom, refresh or go-to-coordinate actions, or open an SQL filter dialog
 * for a feature file. Binding through MapWindow keeps a two-way link, because the window's ToolBar
 * property points back at this control. The UpdateInterface calls enable the identify and query
 * buttons when the current object derives from c3dFeatureFile. They then re-derive the intelligent
 * toggle's target object, which is stored in that button's Tag and read back through
 * IntelligentFile.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LORVETEC.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics;

namespace LORVETEC.Controls.MapEngine
	{
	/// <summary>
	/// Control de barra de herramientas de mapas.
	/// </summary>
	public class cMapToolBarCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbRefresh;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.ToolBarButton tbZoomAll;
		private System.Windows.Forms.ToolBarButton tbZoomIn;
		private System.Windows.Forms.ToolBarButton tbZoomOut;
		private System.Windows.Forms.ToolBarButton tbZoomPan;
		private System.Windows.Forms.ToolBarButton tbZoomWnd;
        private System.Windows.Forms.ToolBarButton tbZoomPrev;
        private System.Windows.Forms.ToolBarButton tbZoomNext;
        private System.Windows.Forms.ToolBarButton tbIdentifyByPoint;
        private System.Windows.Forms.ToolBarButton tbIdentifyByRect;
        private System.Windows.Forms.ToolBarButton tbMeasureByPoint;
        private System.Windows.Forms.ToolBarButton tbQuerySQL;
        private System.Windows.Forms.ToolBarButton tbNavigate;
        private System.Windows.Forms.ToolBarButton tbSeparator2;
		private System.Windows.Forms.ToolBarButton tbSeparator3;
		private System.Windows.Forms.ToolBarButton tbMeasureByLine;
		private System.Windows.Forms.ToolBarButton tbMeasureByPolygon;
		private System.Windows.Forms.ToolBarButton tbMeasureByAngle;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ToolBarButton tbIdentifyByCircle;
		private System.Windows.Forms.ToolBarButton tbIdentifyByLine;
		private System.Windows.Forms.ToolBarButton tbIdentifyByPoly;
		/// <summary>
		/// Toggle button whose Pushed flag is the intelligent-selection switch.
		/// UpdateIntelligentInterface overwrites its designer Tag string with the target object, or
		/// with null.
		/// </summary>
		private System.Windows.Forms.ToolBarButton tbLockInteligent;
        private System.Windows.Forms.ToolBarButton tbGotoXY;
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Bound map window. While it is null, clicks are ignored and both UpdateInterface
		/// overloads return at once.
		/// </summary>
		protected cMapWndCtrl m_oMapWnd;

		/// <summary>
		/// Returns the input unchanged when it is null or has no records. Otherwise it keeps the
		/// point elements; if there are none it keeps the multi-element ones, and if neither exists
		/// it keeps all elements. It wraps them in a new recordset with the same owner file and
		/// read-only flag. Example: 3 lines and 2 points give a recordset of the 2 points, ordered
		/// by distance to the selector.
		/// </summary>
		public static LORVETEC.Graphics.GeomEngine.IMemRecordset FilterIntelligentRecordset(LORVETEC.Graphics.GeomEngine.IMemRecordset oRecordset,tPoint3D oSelector)
			{
			if(oRecordset!=null && ((IGisRecordset)oRecordset).GetRecordCount()>0)
				{
				cGisFile		oGisFile=oRecordset.OwnerFile;
				cElements		oElements=oRecordset.GetElements();
				cElements		oSubElems=null;
				oSubElems=oElements.GetElements((eGeometryTypes)eGeometryTypes.Point);
				if(oSubElems.Count>0)
					oElements=oSubElems;
				else
					{
					oSubElems=oElements.GetElements((eGeometryTypes)eGeometryTypes.MultiElement);
					if(oSubElems.Count>0)
						oElements=oSubElems;
					}
				// A dummy selector skips sorting, so the order returned by GetElements is kept.
				return new LORVETEC.Graphics.GeomEngine.IMemRecordset(oGisFile,(oSelector.IsDummy())?oElements:oElements.SortByDistance(true,oSelector),oRecordset.ReadOnly);
				}
			return oRecordset;
			} 

		public cMapToolBarCtrl()
			{
			// Required for Windows Form Designer support
			InitializeComponent();
            // The event is static, so this instance hears about every filter control being
            // prepared; OnPreparingFilterCtrl ignores them while no workspace is bound.
            LORVETEC.Graphics.GeomEngine.cGeoSQLFilterCtrl.OnPreparingControl += new LORVETEC.Graphics.GeomEngine.cGeoSQLFilterCtrl.PreparingEventHandler(OnPreparingFilterCtrl);
			} 

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
			{
			if( disposing && components!=null)
				{
				components.Dispose();
				}
			// Clearing the reference makes any later click handler return early.
			m_oMapWnd=null;
			base.Dispose( disposing );
			} 

		//Mostrar herramienta de activación de selección inteligente
		[Category("Apariencia"),Description("Mostrar herramienta de activación de selección inteligente"),DefaultValue(true)]
		public bool ShowIntelligentTool
			{
			get 
				{
				return tbLockInteligent.Visible;
				}
			set
				{
				tbLockInteligent.Visible=value;
				}
			}

		//Apariencia de botones de barra de herramientas
		[Category("Apariencia"),Description("Apariencia de botones de barra de herramientas"),DefaultValue(ToolBarAppearance.Normal)]
		public ToolBarAppearance Appearance
			{
			get 
				{
				return tlbToolBar.Appearance;
				}
			set
				{
				tlbToolBar.Appearance=value;
				}
			}

		//Control barra de herramientas
		[Category("Apariencia"),Description("Control barra de herramientas")]
		public ToolBar Control
			{
			get 
				{
				return tlbToolBar;
				}
			}

		//Referencia Ventana de visualización de mapas...
		[Category("MapEngine"),Description("Referencia Ventana de visualización de mapas")]
		public cMapWndCtrl MapWindow
			{
			get 
				{
				return m_oMapWnd;
				}
			set
				{
				// The equality guard stops reassigning the same window from unlinking and
				// relinking it. The old window is unlinked before the new one is linked, so no
				// window keeps pointing at this control after being replaced.
				if(m_oMapWnd!=value)
					{
                    if (m_oMapWnd != null)
                        {
                        //Cancelar enlace de control barra de herramientas...
						m_oMapWnd.ToolBar=null;
						}
					m_oMapWnd=value;
					if(m_oMapWnd!=null)
						{
                        //Establecer enlace de control barra de herramientas...
						m_oMapWnd.ToolBar=this;
						}
					}
				} 
			} 

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
			{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapToolBarCtrl));
			this.tlbToolBar = new System.Windows.Forms.ToolBar();
			this.tbRefresh = new System.Windows.Forms.ToolBarButton();
            this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbZoomWnd = new System.Windows.Forms.ToolBarButton();
			this.tbZoomIn = new System.Windows.Forms.ToolBarButton();
			this.tbZoomOut = new System.Windows.Forms.ToolBarButton();
			this.tbZoomPan = new System.Windows.Forms.ToolBarButton();
            this.tbNavigate = new System.Windows.Forms.ToolBarButton();
			this.tbZoomAll = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbZoomPrev = new System.Windows.Forms.ToolBarButton();
			this.tbZoomNext = new System.Windows.Forms.ToolBarButton();
            this.tbSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbIdentifyByPoint = new System.Windows.Forms.ToolBarButton();
			this.tbLockInteligent = new System.Windows.Forms.ToolBarButton();
			this.tbIdentifyByCircle = new System.Windows.Forms.ToolBarButton();
			this.tbIdentifyByLine = new System.Windows.Forms.ToolBarButton();
			this.tbIdentifyByRect = new System.Windows.Forms.ToolBarButton();
			this.tbIdentifyByPoly = new System.Windows.Forms.ToolBarButton();
			this.tbQuerySQL = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.tbMeasureByPoint = new System.Windows.Forms.ToolBarButton();
			this.tbMeasureByLine = new System.Windows.Forms.ToolBarButton();
			this.tbMeasureByPolygon = new System.Windows.Forms.ToolBarButton();
			this.tbMeasureByAngle = new System.Windows.Forms.ToolBarButton();
            this.tbGotoXY = new System.Windows.Forms.ToolBarButton();
            this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// tlbToolBar
			// 
			this.tlbToolBar.AccessibleDescription = resources.GetString("tlbToolBar.AccessibleDescription");
			this.tlbToolBar.AccessibleName = resources.GetString("tlbToolBar.AccessibleName");
			this.tlbToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tlbToolBar.Anchor")));
			this.tlbToolBar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("tlbToolBar.Appearance")));
			this.tlbToolBar.AutoSize = ((bool)(resources.GetObject("tlbToolBar.AutoSize")));
			this.tlbToolBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlbToolBar.BackgroundImage")));
			this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																				  this.tbRefresh,
																				  this.tbSeparator0,
																				  this.tbZoomWnd,
																				  this.tbZoomIn,
																				  this.tbZoomOut,
																				  this.tbZoomPan,
																				  this.tbNavigate,
																				  this.tbZoomAll,
																				  this.tbSeparator1,
																				  this.tbZoomPrev,
																				  this.tbZoomNext,
                                                                                  this.tbSeparator2,
																				  this.tbIdentifyByPoint,
																				  this.tbLockInteligent,
																				  this.tbIdentifyByCircle,
																				  this.tbIdentifyByLine,
																				  this.tbIdentifyByRect,
																				  this.tbIdentifyByPoly,
																				  this.tbQuerySQL,
																				  this.tbSeparator3,
																				  this.tbMeasureByPoint,
																				  this.tbMeasureByLine,
																				  this.tbMeasureByPolygon,
																				  this.tbMeasureByAngle,
																				  this.tbGotoXY});
			this.tlbToolBar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("tlbToolBar.ButtonSize")));
			this.tlbToolBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tlbToolBar.Dock")));
			this.tlbToolBar.DropDownArrows = ((bool)(resources.GetObject("tlbToolBar.DropDownArrows")));
			this.tlbToolBar.Enabled = ((bool)(resources.GetObject("tlbToolBar.Enabled")));
			this.tlbToolBar.Font = ((System.Drawing.Font)(resources.GetObject("tlbToolBar.Font")));
			this.tlbToolBar.ImageList = this.oImageList;
			this.tlbToolBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tlbToolBar.ImeMode")));
			this.tlbToolBar.Location = ((System.Drawing.Point)(resources.GetObject("tlbToolBar.Location")));
			this.tlbToolBar.Name = "tlbToolBar";
			this.tlbToolBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tlbToolBar.RightToLeft")));
			this.tlbToolBar.ShowToolTips = ((bool)(resources.GetObject("tlbToolBar.ShowToolTips")));
			this.tlbToolBar.Size = ((System.Drawing.Size)(resources.GetObject("tlbToolBar.Size")));
			this.tlbToolBar.TabIndex = ((int)(resources.GetObject("tlbToolBar.TabIndex")));
			this.tlbToolBar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("tlbToolBar.TextAlign")));
			this.oToolTip.SetToolTip(this.tlbToolBar, resources.GetString("tlbToolBar.ToolTip"));
			this.tlbToolBar.Visible = ((bool)(resources.GetObject("tlbToolBar.Visible")));
			this.tlbToolBar.Wrappable = ((bool)(resources.GetObject("tlbToolBar.Wrappable")));
			this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
			// 
			// tbRefresh
			// 
			this.tbRefresh.Enabled = ((bool)(resources.GetObject("tbRefresh.Enabled")));
			this.tbRefresh.ImageIndex = ((int)(resources.GetObject("tbRefresh.ImageIndex")));
			this.tbRefresh.Tag = "tbRefresh";
			this.tbRefresh.Text = resources.GetString("tbRefresh.Text");
			this.tbRefresh.ToolTipText = resources.GetString("tbRefresh.ToolTipText");
			this.tbRefresh.Visible = ((bool)(resources.GetObject("tbRefresh.Visible")));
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
			// tbZoomWnd
			// 
			this.tbZoomWnd.Enabled = ((bool)(resources.GetObject("tbZoomWnd.Enabled")));
			this.tbZoomWnd.ImageIndex = ((int)(resources.GetObject("tbZoomWnd.ImageIndex")));
			this.tbZoomWnd.Pushed = true;
			this.tbZoomWnd.Tag = "tbZoomWnd";
			this.tbZoomWnd.Text = resources.GetString("tbZoomWnd.Text");
			this.tbZoomWnd.ToolTipText = resources.GetString("tbZoomWnd.ToolTipText");
			this.tbZoomWnd.Visible = ((bool)(resources.GetObject("tbZoomWnd.Visible")));
			// 
			// tbZoomIn
			// 
			this.tbZoomIn.Enabled = ((bool)(resources.GetObject("tbZoomIn.Enabled")));
			this.tbZoomIn.ImageIndex = ((int)(resources.GetObject("tbZoomIn.ImageIndex")));
			this.tbZoomIn.Tag = "tbZoomIn";
			this.tbZoomIn.Text = resources.GetString("tbZoomIn.Text");
			this.tbZoomIn.ToolTipText = resources.GetString("tbZoomIn.ToolTipText");
			this.tbZoomIn.Visible = ((bool)(resources.GetObject("tbZoomIn.Visible")));
			// 
			// tbZoomOut
			// 
			this.tbZoomOut.Enabled = ((bool)(resources.GetObject("tbZoomOut.Enabled")));
			this.tbZoomOut.ImageIndex = ((int)(resources.GetObject("tbZoomOut.ImageIndex")));
			this.tbZoomOut.Tag = "tbZoomOut";
			this.tbZoomOut.Text = resources.GetString("tbZoomOut.Text");
			this.tbZoomOut.ToolTipText = resources.GetString("tbZoomOut.ToolTipText");
			this.tbZoomOut.Visible = ((bool)(resources.GetObject("tbZoomOut.Visible")));
			// 
			// tbZoomPan
			// 
			this.tbZoomPan.Enabled = ((bool)(resources.GetObject("tbZoomPan.Enabled")));
			this.tbZoomPan.ImageIndex = ((int)(resources.GetObject("tbZoomPan.ImageIndex")));
			this.tbZoomPan.Tag = "tbZoomPan";
			this.tbZoomPan.Text = resources.GetString("tbZoomPan.Text");
			this.tbZoomPan.ToolTipText = resources.GetString("tbZoomPan.ToolTipText");
			this.tbZoomPan.Visible = ((bool)(resources.GetObject("tbZoomPan.Visible")));
            // 
            // tbNavigate
            // 
            this.tbNavigate.Enabled = ((bool)(resources.GetObject("tbNavigate.Enabled")));
            this.tbNavigate.ImageIndex = ((int)(resources.GetObject("tbNavigate.ImageIndex")));
            this.tbNavigate.Tag = "tbNavigate";
            this.tbNavigate.Text = resources.GetString("tbNavigate.Text");
            this.tbNavigate.ToolTipText = resources.GetString("tbNavigate.ToolTipText");
            this.tbNavigate.Visible = ((bool)(resources.GetObject("tbNavigate.Visible")));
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
			// tbSeparator1
			// 
			this.tbSeparator1.Enabled = ((bool)(resources.GetObject("tbSeparator1.Enabled")));
			this.tbSeparator1.ImageIndex = ((int)(resources.GetObject("tbSeparator1.ImageIndex")));
			this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator1.Text = resources.GetString("tbSeparator1.Text");
			this.tbSeparator1.ToolTipText = resources.GetString("tbSeparator1.ToolTipText");
			this.tbSeparator1.Visible = ((bool)(resources.GetObject("tbSeparator1.Visible")));
			// 
			// tbZoomPrev
			// 
			this.tbZoomPrev.Enabled = ((bool)(resources.GetObject("tbZoomPrev.Enabled")));
			this.tbZoomPrev.ImageIndex = ((int)(resources.GetObject("tbZoomPrev.ImageIndex")));
			this.tbZoomPrev.Tag = "tbZoomPrev";
			this.tbZoomPrev.Text = resources.GetString("tbZoomPrev.Text");
			this.tbZoomPrev.ToolTipText = resources.GetString("tbZoomPrev.ToolTipText");
			this.tbZoomPrev.Visible = ((bool)(resources.GetObject("tbZoomPrev.Visible")));
			// 
			// tbZoomNext
			// 
			this.tbZoomNext.Enabled = ((bool)(resources.GetObject("tbZoomNext.Enabled")));
			this.tbZoomNext.ImageIndex = ((int)(resources.GetObject("tbZoomNext.ImageIndex")));
			this.tbZoomNext.Tag = "tbZoomNext";
			this.tbZoomNext.Text = resources.GetString("tbZoomNext.Text");
			this.tbZoomNext.ToolTipText = resources.GetString("tbZoomNext.ToolTipText");
			this.tbZoomNext.Visible = ((bool)(resources.GetObject("tbZoomNext.Visible")));
			// 
			// tbSeparator2
			// 
			this.tbSeparator2.Enabled = ((bool)(resources.GetObject("tbSeparator2.Enabled")));
			this.tbSeparator2.ImageIndex = ((int)(resources.GetObject("tbSeparator2.ImageIndex")));
			this.tbSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator2.Text = resources.GetString("tbSeparator2.Text");
			this.tbSeparator2.ToolTipText = resources.GetString("tbSeparator2.ToolTipText");
			this.tbSeparator2.Visible = ((bool)(resources.GetObject("tbSeparator2.Visible")));
			// 
			// tbIdentifyByPoint
			// 
			this.tbIdentifyByPoint.Enabled = ((bool)(resources.GetObject("tbIdentifyByPoint.Enabled")));
			this.tbIdentifyByPoint.ImageIndex = ((int)(resources.GetObject("tbIdentifyByPoint.ImageIndex")));
			this.tbIdentifyByPoint.Tag = "tbIdentifyByPoint";
			this.tbIdentifyByPoint.Text = resources.GetString("tbIdentifyByPoint.Text");
			this.tbIdentifyByPoint.ToolTipText = resources.GetString("tbIdentifyByPoint.ToolTipText");
			this.tbIdentifyByPoint.Visible = ((bool)(resources.GetObject("tbIdentifyByPoint.Visible")));
			// 
			// tbLockInteligent
			// 
			this.tbLockInteligent.Enabled = ((bool)(resources.GetObject("tbLockInteligent.Enabled")));
			this.tbLockInteligent.ImageIndex = ((int)(resources.GetObject("tbLockInteligent.ImageIndex")));
			this.tbLockInteligent.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbLockInteligent.Tag = "tbLockInteligent";
			this.tbLockInteligent.Text = resources.GetString("tbLockInteligent.Text");
			this.tbLockInteligent.ToolTipText = resources.GetString("tbLockInteligent.ToolTipText");
			this.tbLockInteligent.Visible = ((bool)(resources.GetObject("tbLockInteligent.Visible")));
			// 
			// tbIdentifyByCircle
			// 
			this.tbIdentifyByCircle.Enabled = ((bool)(resources.GetObject("tbIdentifyByCircle.Enabled")));
			this.tbIdentifyByCircle.ImageIndex = ((int)(resources.GetObject("tbIdentifyByCircle.ImageIndex")));
			this.tbIdentifyByCircle.Tag = "tbIdentifyByCircle";
			this.tbIdentifyByCircle.Text = resources.GetString("tbIdentifyByCircle.Text");
			this.tbIdentifyByCircle.ToolTipText = resources.GetString("tbIdentifyByCircle.ToolTipText");
			this.tbIdentifyByCircle.Visible = ((bool)(resources.GetObject("tbIdentifyByCircle.Visible")));
			// 
			// tbIdentifyByLine
			// 
			this.tbIdentifyByLine.Enabled = ((bool)(resources.GetObject("tbIdentifyByLine.Enabled")));
			this.tbIdentifyByLine.ImageIndex = ((int)(resources.GetObject("tbIdentifyByLine.ImageIndex")));
			this.tbIdentifyByLine.Tag = "tbIdentifyByLine";
			this.tbIdentifyByLine.Text = resources.GetString("tbIdentifyByLine.Text");
			this.tbIdentifyByLine.ToolTipText = resources.GetString("tbIdentifyByLine.ToolTipText");
			this.tbIdentifyByLine.Visible = ((bool)(resources.GetObject("tbIdentifyByLine.Visible")));
			// 
			// tbIdentifyByRect
			// 
			this.tbIdentifyByRect.Enabled = ((bool)(resources.GetObject("tbIdentifyByRect.Enabled")));
			this.tbIdentifyByRect.ImageIndex = ((int)(resources.GetObject("tbIdentifyByRect.ImageIndex")));
			this.tbIdentifyByRect.Tag = "tbIdentifyByRect";
			this.tbIdentifyByRect.Text = resources.GetString("tbIdentifyByRect.Text");
			this.tbIdentifyByRect.ToolTipText = resources.GetString("tbIdentifyByRect.ToolTipText");
			this.tbIdentifyByRect.Visible = ((bool)(resources.GetObject("tbIdentifyByRect.Visible")));
			// 
			// tbIdentifyByPoly
			// 
			this.tbIdentifyByPoly.Enabled = ((bool)(resources.GetObject("tbIdentifyByPoly.Enabled")));
			this.tbIdentifyByPoly.ImageIndex = ((int)(resources.GetObject("tbIdentifyByPoly.ImageIndex")));
			this.tbIdentifyByPoly.Tag = "tbIdentifyByPoly";
			this.tbIdentifyByPoly.Text = resources.GetString("tbIdentifyByPoly.Text");
			this.tbIdentifyByPoly.ToolTipText = resources.GetString("tbIdentifyByPoly.ToolTipText");
			this.tbIdentifyByPoly.Visible = ((bool)(resources.GetObject("tbIdentifyByPoly.Visible")));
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
			// tbSeparator3
			// 
			this.tbSeparator3.Enabled = ((bool)(resources.GetObject("tbSeparator3.Enabled")));
			this.tbSeparator3.ImageIndex = ((int)(resources.GetObject("tbSeparator3.ImageIndex")));
			this.tbSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator3.Text = resources.GetString("tbSeparator3.Text");
			this.tbSeparator3.ToolTipText = resources.GetString("tbSeparator3.ToolTipText");
			this.tbSeparator3.Visible = ((bool)(resources.GetObject("tbSeparator3.Visible")));
			// 
			// tbMeasureByPoint
			// 
			this.tbMeasureByPoint.Enabled = ((bool)(resources.GetObject("tbMeasureByPoint.Enabled")));
			this.tbMeasureByPoint.ImageIndex = ((int)(resources.GetObject("tbMeasureByPoint.ImageIndex")));
			this.tbMeasureByPoint.Tag = "tbMeasureByPoint";
			this.tbMeasureByPoint.Text = resources.GetString("tbMeasureByPoint.Text");
			this.tbMeasureByPoint.ToolTipText = resources.GetString("tbMeasureByPoint.ToolTipText");
			this.tbMeasureByPoint.Visible = ((bool)(resources.GetObject("tbMeasureByPoint.Visible")));
			// 
			// tbMeasureByLine
			// 
			this.tbMeasureByLine.Enabled = ((bool)(resources.GetObject("tbMeasureByLine.Enabled")));
			this.tbMeasureByLine.ImageIndex = ((int)(resources.GetObject("tbMeasureByLine.ImageIndex")));
			this.tbMeasureByLine.Tag = "tbMeasureByLine";
			this.tbMeasureByLine.Text = resources.GetString("tbMeasureByLine.Text");
			this.tbMeasureByLine.ToolTipText = resources.GetString("tbMeasureByLine.ToolTipText");
			this.tbMeasureByLine.Visible = ((bool)(resources.GetObject("tbMeasureByLine.Visible")));
			// 
			// tbMeasureByPolygon
			// 
			this.tbMeasureByPolygon.Enabled = ((bool)(resources.GetObject("tbMeasureByPolygon.Enabled")));
			this.tbMeasureByPolygon.ImageIndex = ((int)(resources.GetObject("tbMeasureByPolygon.ImageIndex")));
			this.tbMeasureByPolygon.Tag = "tbMeasureByPolygon";
			this.tbMeasureByPolygon.Text = resources.GetString("tbMeasureByPolygon.Text");
			this.tbMeasureByPolygon.ToolTipText = resources.GetString("tbMeasureByPolygon.ToolTipText");
			this.tbMeasureByPolygon.Visible = ((bool)(resources.GetObject("tbMeasureByPolygon.Visible")));
			// 
			// tbMeasureByAngle
			// 
			this.tbMeasureByAngle.Enabled = ((bool)(resources.GetObject("tbMeasureByAngle.Enabled")));
			this.tbMeasureByAngle.ImageIndex = ((int)(resources.GetObject("tbMeasureByAngle.ImageIndex")));
			this.tbMeasureByAngle.Tag = "tbMeasureByAngle";
			this.tbMeasureByAngle.Text = resources.GetString("tbMeasureByAngle.Text");
			this.tbMeasureByAngle.ToolTipText = resources.GetString("tbMeasureByAngle.ToolTipText");
			this.tbMeasureByAngle.Visible = ((bool)(resources.GetObject("tbMeasureByAngle.Visible")));
            // 
            // tbGotoXY
            // 
            this.tbGotoXY.Enabled = ((bool) (resources.GetObject("tbGotoXY.Enabled")));
            this.tbGotoXY.ImageIndex = ((int) (resources.GetObject("tbGotoXY.ImageIndex")));
            this.tbGotoXY.Tag = "tbGotoXY";
            this.tbGotoXY.Text = resources.GetString("tbGotoXY.Text");
            this.tbGotoXY.ToolTipText = resources.GetString("tbGotoXY.ToolTipText");
            this.tbGotoXY.Visible = ((bool) (resources.GetObject("tbGotoXY.Visible")));
            // 
            // oImageList
            // 
            this.oImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.oImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("oImageList.ImageSize")));
            this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
            this.oImageList.TransparentColor = System.Drawing.Color.Silver;
            // 
            // cMapToolBarCtrl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.tlbToolBar);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "cMapToolBarCtrl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// Buttons are matched by identity against the fields. Tool buttons only change UserTool,
        /// while the others act at once. Every path except the one that opens an SQL dialog ends by
        /// focusing the map window.
        /// </summary>
        private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
            {
            if (this.DesignMode || m_oMapWnd == null)
                {
                return;
                }
            if (e.Button.Equals(tbRefresh))
                {
                m_oMapWnd.ForceInvalidate();
                }
            else if (e.Button.Equals(tbZoomWnd))
                {
                m_oMapWnd.UserTool= eUserToolTypes.ZoomWnd;
                }
            else if (e.Button.Equals(tbZoomIn))
                {
                m_oMapWnd.UserTool=eUserToolTypes.ZoomIn;
                }
            else if (e.Button.Equals(tbZoomOut))
                {
                m_oMapWnd.UserTool=eUserToolTypes.ZoomOut;
                }
            else if (e.Button.Equals(tbZoomPan))
                {
                m_oMapWnd.UserTool= eUserToolTypes.ZoomPan;
                }
            else if (e.Button.Equals(tbNavigate))
                {
                m_oMapWnd.UserTool= eUserToolTypes.Navigate;
                }
            else if (e.Button.Equals(tbZoomAll))
                {
                m_oMapWnd.DoZoomAll(true);
                }
            else if (e.Button.Equals(tbZoomPrev))
                {
                m_oMapWnd.DoZoomPrevious();
                }
            else if (e.Button.Equals(tbZoomNext))
                {
                m_oMapWnd.DoZoomNext();
                }
            else if (e.Button.Equals(tbIdentifyByPoint))
                {
                m_oMapWnd.UserTool= eUserToolTypes.IdentifyByPoint;
                }
            else if (e.Button.Equals(tbIdentifyByRect))
                {
                m_oMapWnd.UserTool=eUserToolTypes.IdentifyByRect;
                }
            else if (e.Button.Equals(tbIdentifyByCircle))
                {
                m_oMapWnd.UserTool= eUserToolTypes.IdentifyByCircle;
                }
            else if (e.Button.Equals(tbIdentifyByLine))
                {
                m_oMapWnd.UserTool=eUserToolTypes.IdentifyByLine;
                }
            else if (e.Button.Equals(tbIdentifyByPoly))
                {
                m_oMapWnd.UserTool=eUserToolTypes.IdentifyByPolygon;
                }
            else if (e.Button.Equals(tbMeasureByPoint))
                {
                m_oMapWnd.UserTool= eUserToolTypes.MeasureByPoint;
                }
            else if (e.Button.Equals(tbMeasureByLine))
                {
                m_oMapWnd.UserTool= eUserToolTypes.MeasureByLine;
                }
            else if (e.Button.Equals(tbMeasureByPolygon))
                {
                m_oMapWnd.UserTool= eUserToolTypes.MeasureByPolygon;
                }
            else if (e.Button.Equals(tbMeasureByAngle))
                {
                m_oMapWnd.UserTool= eUserToolTypes.MeasureByAngle;
                }
            else if (e.Button.Equals(tbLockInteligent))
                {
                // Recomputes the identify image, enablement and target from the toggle's current
                // Pushed state.
                UpdateIntelligentInterface(null);
                }
            else if (e.Button.Equals(tbGotoXY))
                {
                if (m_oMapWnd != null && m_oMapWnd.Workspace != null)
                    {
                    // The eye position is taken out of the workspace transform so the dialog shows
                    // workspace-SRS coordinates. After the user confirms, the point is converted
                    // between the SRS chosen in the dialog and the workspace SRS, and the
                    // transform is reapplied. Only X and Y are moved. Example: eye at (100,200)
                    // and a transformed result of (150,180) translate the camera by (50,-20,0).
                    tPoint3D    oCurrPos    = m_oMapWnd.Camera.GetEyePos();
                    tPoint3D    o3DPos      = (tPoint3D) m_oMapWnd.Workspace.ResetTransform(oCurrPos);
                    int         iDstSRS     = m_oMapWnd.Workspace.SRS;
                    int         iSrcSRS;
                    if (LORVETEC.Forms.PointDlg.InputPoint(false,ref o3DPos,iDstSRS,out iSrcSRS)==System.Windows.Forms.DialogResult.OK)
                        {
                        SystemConverter.TransformSRS(iDstSRS,iSrcSRS,ref o3DPos);
                        o3DPos  = (tPoint3D)m_oMapWnd.Workspace.ApplyTransform(o3DPos);
                        m_oMapWnd.Camera.TranslateGlb(o3DPos.x-oCurrPos.x,o3DPos.y-oCurrPos.y,0);
                        m_oMapWnd.Invalidate(true);
                        }
                    }
                }
            else if (e.Button.Equals(tbQuerySQL))
                {
                // Needed because DoButtonClickAtQuerySQL calls this handler directly and bypasses
                // the toolbar's own disabled state.
                if (!tbQuerySQL.Enabled)
                    {
                    return;
                    }
                cGeoSQLFilterDlg oSQLFilterDlg=null;
                // A legend node tagged with a feature file takes precedence and opens its dialog
                // with no feature. Otherwise the active feature's object supplies the dialog.
                if (m_oMapWnd.Legend != null && m_oMapWnd.Legend.TreeView.SelectedNode != null && ClassHelper.IsDerivedOfType(m_oMapWnd.Legend.TreeView.SelectedNode.Tag, typeof(c3dFeatureFile)) )
                    {
                    oSQLFilterDlg=(m_oMapWnd.Legend.TreeView.SelectedNode.Tag as c3dFeatureFile).GetFilterDlg((cMapFeature)null);
                    }
                else if (m_oMapWnd.ActiveFeature!=null)
                    {
                    oSQLFilterDlg=(m_oMapWnd.ActiveObject as c3dFeatureFile).GetFilterDlg(m_oMapWnd.ActiveFeature);
                    }
                if (oSQLFilterDlg!=null)
                    {
                    // Attaching the handler only when none is present keeps DoSearchElements from
                    // running several times per search if the same dialog is returned again.
                    if (!oSQLFilterDlg.HasSearchedElementsHandler())
                        { 
                        oSQLFilterDlg.OnSearchedElements+=new cGeoSQLFilterDlg.SearchedElementsEventHandler(m_oMapWnd.DoSearchElements); 
                        }
                    if (this.ParentForm!=null)
                        {
                        // The owner is the grandparent form, which may be null.
                        oSQLFilterDlg.Owner = this.ParentForm.ParentForm;
                        }
                    oSQLFilterDlg.Show();
                    oSQLFilterDlg.Focus();
                    // Returning here skips focusing the map, so the new dialog keeps the focus.
                    return;
                    }
                
                }
            this.m_oMapWnd.Focus();
            }

        /// <summary>
        /// Runs the SQL button path exactly as a real click would, including the DesignMode,
        /// null-window and Enabled guards.
        /// </summary>
        public void DoButtonClickAtQuerySQL()
            {
            tlbToolBar_ButtonClick(this.tbQuerySQL,
                new ToolBarButtonClickEventArgs(this.tbQuerySQL));
            }

        /// <summary>
        /// Positional index that counts separators too. It follows the AddRange order, so 0 is
        /// refresh, 1 is a separator and 2 is zoom-window.
        /// </summary>
        public ToolBarButton this[int index]
            {
            get
                {
                return tlbToolBar.Buttons[index];
				}
			}

		/// <summary>
		/// Case-insensitive match against each button's Tag text, returning null when nothing
		/// matches. Separators have no Tag. Once the intelligent toggle's Tag becomes an object, it
		/// is matched by that object's ToString() rather than by "tbLockInteligent".
		/// </summary>
		public ToolBarButton this[string ToolName]
			{
			get
				{  
				for(int i = 0, iLen = tlbToolBar.Buttons.Count;i < iLen;i++)
					{
					if (tlbToolBar.Buttons[i].Tag != null && string.Compare(tlbToolBar.Buttons[i].Tag.ToString(), ToolName, true) == 0)
						{
						return tlbToolBar.Buttons[i];
						}
					}
				return null;
				}
			}

		/// <summary>
		/// Null unless the toggle's Tag currently holds a feature file, which includes the time
		/// before UpdateIntelligentInterface first runs.
		/// </summary>
		public c3dFeatureFile IntelligentFile
			{
			get 
				{
				return (tbLockInteligent.Tag!=null && ClassHelper.IsDerivedOfType(tbLockInteligent.Tag, typeof(c3dFeatureFile)))?tbLockInteligent.Tag as c3dFeatureFile:null;
				} 
			} 

		/// <summary>
		/// Setting this pushes or releases the toggle and immediately re-derives the dependent
		/// buttons.
		/// </summary>
		public bool EnableIntelligentTool
			{
			get {return tbLockInteligent.Pushed;}
			set 
				{
				tbLockInteligent.Pushed=value;
				UpdateIntelligentInterface(null);
				}
			}

		internal void UpdateIntelligentInterface(c3dObject oCurrObject)
			{
			// Picks one of two image-list entries according to the toggle state.
			tbIdentifyByPoint.ImageIndex=tbLockInteligent.Pushed?18:9;
			// The assignment inside the condition enables the toggle only when a window with a
			// workspace exists; otherwise identify-by-point is disabled.
			if (tbLockInteligent.Enabled=(m_oMapWnd!=null && m_oMapWnd.Workspace!=null))
				{
                //Poner texto inicial...
                string oWorkText = tbLockInteligent.ToolTipText;
                // Strips the suffix added by an earlier call so names don't pile up. Example:
                // "Base: 'Roads'" becomes "Base". A colon in the base text itself also cuts the
                // text there.
                int    iPos      = oWorkText.IndexOf(':');
                if (iPos != -1)
                    {
                    oWorkText = oWorkText.Substring(0, iPos);
                    }

				cMapFeature	oCurrFeature=m_oMapWnd.ActiveFeature;
				// The target is chosen in this order: the explicit argument, the active object,
				// the legend's selected feature file, then the first entry of the workspace's
				// feature-file list.
				c3dObject	oFinalObj=((oCurrObject!=null)?oCurrObject:m_oMapWnd.ActiveObject);
				c3dObject	oAuxFile=null;
				if (oFinalObj==null&&m_oMapWnd.Legend!=null) 
					{
					oFinalObj=
						oAuxFile=m_oMapWnd.Legend.SelectedFeatureFile;
					if (oAuxFile==null) 
						{
						//Cuando se trabaje con GROUPVIEW...
						ArrayList oFeatureFileObjs	=m_oMapWnd.Workspace.Objects.GetObjects(typeof(c3dFeatureFile),null,true);
						if (oFeatureFileObjs!=null && oFeatureFileObjs.Count>0)
							{
							oFinalObj=oFeatureFileObjs[0] as c3dObject;
							}
						}
					}
                // Tag is assigned even when the target is null, so IntelligentFile stays in step.
                // The toggle stays enabled only when a target exists, and only then is its name
                // appended.
                if (tbLockInteligent.Enabled = ((tbLockInteligent.Tag = oFinalObj) != null))
                    {
                    oWorkText += ": '" + oFinalObj.Name + '\'';
                    }
                tbLockInteligent.ToolTipText = oWorkText;
                // Identify-by-point needs a target plus at least one of these: the toggle pushed,
                // an active feature, a legend file or an explicit object. When the target comes
                // from the workspace-list fallback with nothing else set, the button stays
                // disabled.
                tbIdentifyByPoint.Enabled = tbLockInteligent.Enabled && (tbLockInteligent.Pushed || oCurrFeature!=null || oAuxFile!=null || oCurrObject!=null);
				}
			else
				{
				tbIdentifyByPoint.Enabled=false;
				}
			// Prevents the window from being left on a tool whose button is disabled.
			if (!tbIdentifyByPoint.Enabled && m_oMapWnd!=null && m_oMapWnd.UserTool==eUserToolTypes.IdentifyByPoint)
				{
				m_oMapWnd.UserTool=eUserToolTypes.ZoomPan;
				}
			}

		internal void UpdateInterface(c3dObject oCurrObject,cMapFeature oCurrFeature,c3dObject oPrevObject,cMapFeature oPrevFeature)
			{
			if (m_oMapWnd==null) return;
			// Identify and query tools apply only when the current object derives from
			// c3dFeatureFile.
			bool	bEnable=(oCurrObject!=null && ClassHelper.IsDerivedOfType(oCurrObject,typeof(c3dFeatureFile)));
			
			tbIdentifyByPoint.Enabled	=
			tbIdentifyByCircle.Enabled	=
			tbIdentifyByLine.Enabled	=
			tbIdentifyByRect.Enabled	=
			tbIdentifyByPoly.Enabled	=
			tbQuerySQL.Enabled		=
			bEnable;
            // Go-to-XY depends only on a workspace existing, not on the selection.
            tbGotoXY.Enabled = (m_oMapWnd != null && m_oMapWnd.Workspace != null);

			// This runs before UpdateIntelligentInterface, so an identify tool becomes zoom-window
			// here and the later switch to pan does not apply.
			if (!bEnable)
				{
                //Si las capas no visibles, cambiar herramienta...
				if (
					m_oMapWnd.UserTool==eUserToolTypes.IdentifyByPoint ||
					m_oMapWnd.UserTool==eUserToolTypes.IdentifyByRect   ||
					m_oMapWnd.UserTool==eUserToolTypes.IdentifyByCircle ||
					m_oMapWnd.UserTool==eUserToolTypes.IdentifyByLine   ||
					m_oMapWnd.UserTool==eUserToolTypes.IdentifyByPolygon
					) 
					m_oMapWnd.UserTool=eUserToolTypes.ZoomWnd;
				}

			//Actualizar interface...
			UpdateIntelligentInterface(oCurrObject);
			// The window is told about selection changes only for feature files.
			if (bEnable) 
				m_oMapWnd.UpdateInterface(oCurrObject,oCurrFeature,oPrevObject,oPrevFeature);
			}

		/// <summary>
		/// Takes the previous selection from the legend when one exists; the current feature is
		/// passed as null.
		/// </summary>
		internal void UpdateInterface(c3dObject oObject)
			{
			if (m_oMapWnd==null) return;
			c3dObject	oPrevObj=null;
			cMapFeature	oPrevFeature=null;
			if (m_oMapWnd.Legend!=null) 
				m_oMapWnd.Legend.GetSelectedFeature(out oPrevObj,out oPrevFeature);
			UpdateInterface(oObject,null,oPrevObj,oPrevFeature);
			}

		//Gestor de evento de componente...
		private void OnPreparingFilterCtrl(cGeoSQLFilterCtrl oFilterCtrl)
			{
			// Forwards the preparation to the workspace together with the filter control and its
			// parent.
			if (m_oMapWnd != null && m_oMapWnd.m_oWorkspace != null && oFilterCtrl != null)
				{
				m_oMapWnd.Workspace.NotifyState(eNotifyCodes.WorkspacePrepareControl, oFilterCtrl.Parent, oFilterCtrl);
				}
			}		

		}
	}
