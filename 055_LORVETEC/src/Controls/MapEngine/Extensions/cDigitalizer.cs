/*
 * Declares the fixed part of a map extension that offers digitizing and editing tools. It holds
 * the integer tool identifiers, the Windows Forms toolbar, buttons and context menus it shows, and
 * fields for the current selection and the values the editing operations last used. The
 * constructor loads the resource strings, builds the controls, takes its caption from resources,
 * and then disables every toolbar button except separators, so no button can be clicked until
 * something enables it. It also creates one attribute editor bound to this instance and listens
 * for that editor's dock state changes. Dispose releases the designer's component container before
 * the base cleanup runs.
 */
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <_summary>
	/// Description of Digitalizer.
	/// </_summary>
	public partial class cDigitalizer : IMapExtension, IEditorProvider
	{
		#region Private Constants
		#region Digitalize (Ground-Program)
		/// <summary>
		/// Identifiers for the tools that draw new geometry. Every constant in both groups has its
		/// own value. The four curve and arc identifiers are numbered 90190 to 90193, above the
		/// editing range, even though they are declared in this group.
		/// </summary>
		private const int m_iToolID_MyDigiPNT			= 90150;
		private const int m_iToolID_MyDigiLNS			= 90151;
		private const int m_iToolID_MyDigiCR1			= 90190;	//	CurveByRadius
		private const int m_iToolID_MyDigiCR2			= 90191;
		private const int m_iToolID_MyDigiAR1			= 90192;	//	ArcByRadius
		private const int m_iToolID_MyDigiAR2			= 90193;
		private const int m_iToolID_MyDigiLNC			= 90152;
		private const int m_iToolID_MyDigiPOL			= 90153;
		private const int m_iToolID_MyDigiRCT			= 90154;
		private const int m_iToolID_MyDigiTXT			= 90155;
		private const int m_iToolID_MyDigiBLK			= 90156;
		#endregion
		#region Editing Entities (Ground-Program)
		/// <summary>
		/// Identifiers for the tools that edit existing entities. They run from 90157 to 90186 and
		/// do not overlap the drawing group above.
		/// </summary>
		private const int m_iToolID_MyEditJNN			= 90157;
		private const int m_iToolID_MyEditDFF			= 90158;
		private const int m_iToolID_MyEditCPY			= 90159;
		private const int m_iToolID_MyEditMOV			= 90160;
		private const int m_iToolID_MyEditROT			= 90161;
		private const int m_iToolID_MyEditSCA			= 90162;
		/// <summary>
		/// This constant is internal rather than private, so other types in the same assembly can
		/// use it, for example to request the properties tool by number.
		/// </summary>
		internal const int m_iToolID_MyEditPRP			= 90163;
		private const int m_iToolID_MyVrtxADD			= 90164;
		private const int m_iToolID_MyVrtxDEL			= 90165;
		private const int m_iToolID_MyVrtxMOV			= 90166;
		private const int m_iToolID_MyEditCEQ			= 90168;
		private const int m_iToolID_MyEditMEQ			= 90169;
		private const int m_iToolID_MyEditCQ2			= 90170;
		private const int m_iToolID_MyEditMQ2			= 90171;
		private const int m_iToolID_MyEditCSY			= 90172;
		private const int m_iToolID_MyEditMSY			= 90173;
		private const int m_iToolID_MyJoinCPY			= 90174;
		private const int m_iToolID_MyJoinDEL			= 90175;
		private const int m_iToolID_MyHoleCPY			= 90176;
		private const int m_iToolID_MyHoleDEL			= 90177;
		private const int m_iToolID_MyCutsPOL			= 90178;
		private const int m_iToolID_MyCutsLNS			= 90179;
		private const int m_iToolID_MyProjLNS			= 90180;
		private const int m_iToolID_MyCutsLN2			= 90181;
		private const int m_iToolID_MyProjLN2			= 90182;
		private const int m_iToolID_MyExplLNS			= 90183;
		private const int m_iToolID_MyChmfLNS			= 90184;
		private const int m_iToolID_MyFlltLNS			= 90185;
		private const int m_iToolID_MyEditDEL			= 90186;
		#endregion
		#endregion
		#region Private Attributes
		/// <summary>
		/// Starts at 0.0 and lives as long as the instance, like the other last-used values further
		/// down, so a later operation can reuse it.
		/// </summary>
		private double m_dLastAngle = 0.0;
		/// <summary>
		/// These are designer-managed controls. As fields they are null until assigned, and the
		/// constructor depends on InitializeComponent having created tlbToolbar and its buttons
		/// before it loops over them.
		/// </summary>
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ToolBar tlbToolbar;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.ToolBarButton tbDigiPNT;
		private System.Windows.Forms.ToolBarButton tbDigiLNS;
		private System.Windows.Forms.ToolBarButton tbDigiLNC;
		private System.Windows.Forms.ToolBarButton tbDigiPOL;
		private System.Windows.Forms.ToolBarButton tbDigiRCT;
		private System.Windows.Forms.ToolBarButton tbDigiTXT;
		private System.Windows.Forms.ToolBarButton tbDigiBLK;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.ToolBarButton tbEditDEL;
		private System.Windows.Forms.ToolBarButton tbEditCPY;
		private System.Windows.Forms.ToolBarButton tbEditMOV;
		private System.Windows.Forms.ToolBarButton tbEditROT;
		private System.Windows.Forms.ToolBarButton tbEditSCA;
		private System.Windows.Forms.ContextMenu oCopyMenu;
		private System.Windows.Forms.MenuItem mnEditCPY;
		private System.Windows.Forms.MenuItem mnEditCP2;
		private System.Windows.Forms.MenuItem mnEditCP3;
		private System.Windows.Forms.ContextMenu oMoveMenu;
		private System.Windows.Forms.MenuItem mnEditMOV;
		private System.Windows.Forms.MenuItem mnEditMO2;
		private System.Windows.Forms.ContextMenu oRotateMenu;
		private System.Windows.Forms.ContextMenu oScaleMenu;
		private System.Windows.Forms.MenuItem mnEditROT;
		private System.Windows.Forms.MenuItem mnEditRO2;
		private System.Windows.Forms.MenuItem mnEditSCA;
		private System.Windows.Forms.MenuItem mnEditSC2;
		private System.Windows.Forms.ToolBarButton tbEditPRP;
		private System.Windows.Forms.ToolBarButton tbSeparator2;
		private System.Windows.Forms.ToolBarButton tbUndoPRV;
		private System.Windows.Forms.ToolBarButton tbUndoNXT;
		private System.Windows.Forms.ContextMenu oUndoPrevMenu;
		private System.Windows.Forms.ContextMenu oUndoNextMenu;
		private System.Windows.Forms.ToolBarButton tbVrtxSHF;
		private System.Windows.Forms.ToolBarButton tbVrtxSHA;
		private System.Windows.Forms.ToolBarButton tbSaveONE;
		private System.Windows.Forms.ToolBarButton tbSaveALL;
		private System.Windows.Forms.MenuItem mnJoinCPY;
		private System.Windows.Forms.MenuItem mnJoinDEL;
		private System.Windows.Forms.MenuItem mnJoinGRP;
		private System.Windows.Forms.MenuItem mnHoleDIG;
		private System.Windows.Forms.MenuItem mnHoleCPY;
		private System.Windows.Forms.MenuItem mnHoleDEL;
		private cEcfConfigurationCtrl oEcfHanderCtrl;
		private System.Windows.Forms.ToolBarButton tbEditSYM;
		private System.Windows.Forms.ToolBarButton tbEditOFF;
		private System.Windows.Forms.ContextMenu oEquidistMenu;
		private System.Windows.Forms.ContextMenu oMirrorMenu;
		private System.Windows.Forms.MenuItem mnSymeCPY;
		private System.Windows.Forms.MenuItem mnSymeMOV;
		private System.Windows.Forms.MenuItem mnEqudCPY;
		private System.Windows.Forms.MenuItem mnEqudCP2;
		private System.Windows.Forms.MenuItem mnEqudMOV;
		private System.Windows.Forms.MenuItem mnEqudMO2;
		private System.Windows.Forms.MenuItem mnEqudSEP;
		private System.Windows.Forms.MenuItem mnSeparator0;
		private System.Windows.Forms.ContextMenu oPolyMenu;
		private System.Windows.Forms.ToolBarButton tbEditPOL;
		private System.Windows.Forms.MenuItem mnJoinDIG;
		private System.Windows.Forms.MenuItem mnSeparator1;
		private System.Windows.Forms.MenuItem mnCutsPOL;
		private System.Windows.Forms.ContextMenu oLineMenu;
		private System.Windows.Forms.ToolBarButton tbEditLNS;
		private System.Windows.Forms.MenuItem mnCutsLNS;
		private System.Windows.Forms.MenuItem mnProjLNS;
		private System.Windows.Forms.MenuItem mnChmfLNS;
		private System.Windows.Forms.MenuItem mnFlltLNS;
		private System.Windows.Forms.MenuItem mnMakeE3D;
		private System.Windows.Forms.MenuItem mnMakeE2D;
		private System.Windows.Forms.ToolBarButton tbMakeEXX;
		private System.Windows.Forms.ContextMenu oMakeExxMenu;
		private System.Windows.Forms.ContextMenu oVrtxMenu;
		private System.Windows.Forms.MenuItem mnVrtxADD;
		private System.Windows.Forms.MenuItem mnVrtxDEL;
		private System.Windows.Forms.MenuItem mnVrtxSWP;
		private System.Windows.Forms.MenuItem mnVrtxMOV;
		private System.Windows.Forms.ToolBarButton tbVrtxMOD;
		private System.Windows.Forms.MenuItem mnSeparator2;
		private System.Windows.Forms.MenuItem mnJoinLNS;
		private System.Windows.Forms.MenuItem mnSnglLNS;
		private System.Windows.Forms.MenuItem mnTramLNS;
		private System.Windows.Forms.MenuItem mnExplLNS;
		private System.Windows.Forms.MenuItem mnTopoLNS;
		private System.Windows.Forms.MenuItem mnTopvLNS;
		private System.Windows.Forms.MenuItem mnSeparator3;
		private System.Windows.Forms.MenuItem mnTrckLNS;
		private System.Windows.Forms.ContextMenu oPntsMenu;
		private System.Windows.Forms.MenuItem mnPntsDIG;
		private System.Windows.Forms.MenuItem mnPntsFRM;
		private System.Windows.Forms.ToolBarButton tbOptsDIG;
		private System.Windows.Forms.ContextMenu oOptsMenu;
		private System.Windows.Forms.MenuItem mnOptsUPL;
		private System.Windows.Forms.MenuItem mnOptsUPS;
		private System.Windows.Forms.ToolBarButton tbChckDIG;
		private System.Windows.Forms.ContextMenu oIntegrityMenu;
		private System.Windows.Forms.MenuItem mnSeparator4;
		private System.Windows.Forms.MenuItem mnChckRDR;
		private System.Windows.Forms.MenuItem mnChckDEL;
		private System.Windows.Forms.MenuItem mnChckSVE;
		private System.Windows.Forms.MenuItem mnChckCLR;
		private System.Windows.Forms.MenuItem mnChckGTY;
		private System.Windows.Forms.MenuItem mnChckGFT;
		private System.Windows.Forms.MenuItem mnChckSEL;
		private System.Windows.Forms.MenuItem mnChckDPT;
		private System.Windows.Forms.MenuItem mnChckMPT;
		private System.Windows.Forms.MenuItem mnSeparator5;
		private System.Windows.Forms.MenuItem mnChckGNN;
		private System.Windows.Forms.ContextMenu oLineMenu2;
		private System.Windows.Forms.MenuItem mnSeparator6;
		private System.Windows.Forms.MenuItem mnLineLNS;
		private System.Windows.Forms.MenuItem mnLineCR1;
		private System.Windows.Forms.MenuItem mnLineCR2;
		private System.Windows.Forms.MenuItem mnLineAR1;
		private System.Windows.Forms.MenuItem mnLineAR2;
		private System.Windows.Forms.MenuItem mnSeparator7;
		private System.Windows.Forms.ToolBarButton tbSeparator3;
		/// <summary>
		/// This is the container that Dispose releases. It may be null, and Dispose checks for that
		/// before calling it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private IMapApplication m_oApplication;
		private cMapWndCtrl m_oMapWND;
		/// <summary>
		/// These three selection fields are internal, so code elsewhere in the assembly can read or
		/// replace the current selection directly.
		/// </summary>
		internal IMemRecordset m_oSelRecordset;
		private tPoint3D[] m_pTopolnsWndPoints;
		private System.Drawing.Point[] m_pSelWndPoints;
		internal c3dObject m_oSelObject;
		internal cMapFeature m_oSelFeature;
		private cAttributesEditor m_oAttrEditorDlg;
		private eUserToolTypes m_iToolID_MyLastTXT;
		private cElement m_oCutextdElement;
		private double m_dMinLinePerimeter;
		private double m_dMinPolygonArea;
		private System.EventHandler m_fnEventHandler;
		private IMemRecordset m_oPrevselectRecordset;
		/// <summary>
		/// A pending tool delegate stored together with the argument array kept in
		/// m_ppPreselectionData. The two fields are meant to be set and read as a pair.
		/// </summary>
		private cDigitalizer.ExecuteTool m_fnPreselectionTool;
		private object[] m_ppPreselectionData;
		/// <summary>
		/// The default track-vertex distance and chamfer distance are both 10.0 until another value
		/// is stored.
		/// </summary>
		private double m_dTrckVtxDistance = 10.0;
		private double m_dChamferDistance = 10.0;
		/// <summary>
		/// Both start as tPoint3D.Empty. Code that reads them should treat Empty as meaning no
		/// pivot or offset has been chosen yet.
		/// </summary>
		private tPoint3D m_oLastPivot = tPoint3D.Empty;
		private tPoint3D m_oLastOffst = tPoint3D.Empty;
		/// <summary>
		/// Starts at 1.0, so an unchanged scale leaves sizes as they are. For example, 25.0 times
		/// 1.0 is still 25.0.
		/// </summary>
		private double m_dLastScale = 1.0;
		/// <summary>
		/// The default grid for these fields is 2 columns by 2 rows, with 100.0 between cells on
		/// each axis.
		/// </summary>
		private int m_iMnNumCols = 2;
		private int m_iMnNumRows = 2;
		private double m_dMnOffsetX = 100.0;
		private double m_dMnOffsetY = 100.0;
		/// <summary>
		/// The cast to cGisFile picks the constructor overload that takes a file, so the context
		/// starts with no file attached.
		/// </summary>
		private cIntegrityContext m_hIntegrityContext = new cIntegrityContext((cGisFile)null);
		/// <summary>
		/// Size.Empty is 0 by 0 and marks that no size has been recorded yet.
		/// </summary>
		private System.Drawing.Size m_oEcfLastSize = System.Drawing.Size.Empty;
		/// <summary>
		/// An untyped Hashtable that starts empty. Its keys and values are plain objects, so
		/// readers must cast what they take out.
		/// </summary>
		private System.Collections.Hashtable m_oOperations = new System.Collections.Hashtable();
		#endregion

		#region Public Constructors
		public cDigitalizer()
		{
			// The resource helper is initialized first, so the Application.ExtName lookup below
			// resolves against this assembly's namespace.
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			// The caption comes from resources rather than from a literal string.
			this.Text = ResourceHelper.GetString("Application.ExtName");

			// This loop runs after InitializeComponent because the toolbar and its buttons exist
			// only once that call has created them.
			for (int iButton = 0;
				iButton < this.tlbToolbar.Buttons.Count; iButton++)
			{
				// Separators are skipped. Every other button, whatever its style, ends up
				// disabled.
				if (this.tlbToolbar.Buttons[iButton].Style !=
					System.Windows.Forms.ToolBarButtonStyle.Separator)
				{
					this.tlbToolbar.Buttons[iButton].Enabled = false;
				}
			}
			#region New
			// Exactly one attribute editor is created per instance, and it receives this object.
			// Creating a new editor elsewhere would leave the handler below attached to the old
			// one.
			this.m_oAttrEditorDlg = new cAttributesEditor(this);
			// This subscription is made once, here, so each dock state change of this editor calls
			// AttrEditorDlg_OnDockStateChanged once.
			this.m_oAttrEditorDlg.DockStateChanged += new
				System.EventHandler(this.AttrEditorDlg_OnDockStateChanged);
			#endregion
		}
		#endregion
		#region Public Methods
		#region Dispose Method
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, when disposing is true,
			// and only if the container was ever created. On the finalizer path, when disposing is
			// false, this step is skipped.
			if (disposing &&
				this.components != null)
				this.components.Dispose();
			// The base cleanup runs in every case, whether or not the container was disposed.
			base.Dispose(disposing);
		}
		#endregion
		#endregion
	}
}
