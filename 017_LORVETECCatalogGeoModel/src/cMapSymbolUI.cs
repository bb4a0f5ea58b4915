/*
 * Provides a property page for a cMapSymbol that implements the IPropertyPage contract through a
 * large set of Windows Forms controls. Both constructors set up the resource helper, build the
 * controls, fill lstGrhTypes with the GraphSymbol style names and select the first one. The
 * working constructor then stores the reference symbol, a second symbol created from it by
 * cMapSymbol.CreateObject, and the owner file. Only after that does it pass the feature, the file
 * and the type-change flag to Initialize. Dispose releases the components container.
 */
using System.Collections;

namespace LORVETEC.Catalog.GeoModel
{	
	public partial class cMapSymbolUI : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		/// <summary>
		/// Control fields. None are created by these declarations, and both constructors call
		/// InitializeComponent before using any of them, such as lstGrhTypes.
		/// </summary>
		private System.Windows.Forms.CheckBox chkEnabled;
		private System.Windows.Forms.Label lblCaption3;
		private System.Windows.Forms.TextBox txtClassType;
		private System.Windows.Forms.TextBox txtThField;
		private System.Windows.Forms.TextBox txtThType;
		private System.Windows.Forms.Button cmdDelThematic;
		private System.Windows.Forms.Button cmdSaveThDocument;
		private System.Windows.Forms.Button cmdOpenThDocument;
		private System.Windows.Forms.Button cmdNewThematic;
		private System.Windows.Forms.Label lblCaption10;
		private System.Windows.Forms.Label lblCaption9;
		private System.Windows.Forms.TextBox txtZprjFixed;
		private System.Windows.Forms.ComboBox lstZprjField;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.CheckBox chkRotationDynamic;
		private System.Windows.Forms.Label lblItemChCount;
		private System.Windows.Forms.ComboBox lstRotationField;
		private System.Windows.Forms.ComboBox lstHeightField;
		private System.Windows.Forms.ComboBox lstTextField;
		private System.Windows.Forms.Button cmdDelChSymbol;
		private System.Windows.Forms.Button cmdAddChSymbol;
		private System.Windows.Forms.TextBox txtRotationFixed;
		private System.Windows.Forms.TextBox txtHeightFixed;
		private System.Windows.Forms.Label lblRotationField;
		private System.Windows.Forms.Label lblHeightField;
		private System.Windows.Forms.Label lblTextField;
		private System.Windows.Forms.TextBox txtFont;
		private System.Windows.Forms.Label lblCaption7;
		private System.Windows.Forms.PictureBox pctOutlineColor;
		private System.Windows.Forms.CheckBox chkOutline;
		private System.Windows.Forms.PictureBox pctSymbColor;
		private System.Windows.Forms.Label lblCaption6;
		private System.Windows.Forms.Label lblCaption5;
		private System.Windows.Forms.ComboBox lstSymbStyle;
		private System.Windows.Forms.ComboBox lstSymbWidth;
		private System.Windows.Forms.Label lblCaption4;
		private System.Windows.Forms.PictureBox pctPicture;
		private System.Windows.Forms.ComboBox lstSymbType;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.HScrollBar scbScrollChBar;
		private System.Windows.Forms.ToolTip oToolTip;
		/// <summary>
		/// treThSymbols uses the nested MyListView type instead of the stock ListView.
		/// </summary>
		private cMapSymbolUI.MyListView treThSymbols;
		private System.Windows.Forms.CheckBox chkUseDefault;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.ComboBox lstZoffField;
		private System.Windows.Forms.TextBox txtZoffFixed;
		private System.Windows.Forms.Panel frmFrameThematic;
		private System.Windows.Forms.Panel frmFrameZproject;
		private System.Windows.Forms.Panel frmFrameZoffsmdt;
		private System.Windows.Forms.TextBox txtZmdtFile;		
		private System.Windows.Forms.Button cmdSelectZmdtFile;
		private System.Windows.Forms.Label lblCaption11;
		private System.Windows.Forms.TextBox txtTextFixed;
		private System.Windows.Forms.CheckBox chkForceSolid;
		private System.Windows.Forms.Panel frmFramePicture;
		private System.Windows.Forms.Panel frmFrameGraphs;
		private System.Windows.Forms.PictureBox pctTrnspColor;
		private System.Windows.Forms.GroupBox frmPctFrame1;
		private System.Windows.Forms.GroupBox frmPctFrame2;
		private System.Windows.Forms.RadioButton optPctOptionNm1;
		private System.Windows.Forms.RadioButton optPctOptionNm2;
		private System.Windows.Forms.Label lblCaption12;
		private System.Windows.Forms.TextBox txtPctDirectory;
		private System.Windows.Forms.Label lblCaption13;
		private System.Windows.Forms.ComboBox lstPctFields;
		private System.Windows.Forms.Label lblCaption14;
		private System.Windows.Forms.ComboBox lstPctExtensions;
		private System.Windows.Forms.TextBox txtPctPictureFile;
		private System.Windows.Forms.Button cmdSelectPctFile;
		private System.Windows.Forms.Label lblCaption15;
		private System.Windows.Forms.Button cmdSelectPctDir;
		private System.Windows.Forms.Button cmdSelectPctOffset;
		private System.Windows.Forms.Label lblPctOffset;
		private System.Windows.Forms.Button cmdSelectPctRotation;
		private System.Windows.Forms.Label lblPctRotation;
		private System.Windows.Forms.Label lblCaption16;
		private System.Windows.Forms.Button cmdSelectPctScale;
		private System.Windows.Forms.Label lblPctScale;
		private System.Windows.Forms.Label lblCaption17;
		private System.Windows.Forms.CheckBox chkTransparency;
		private System.Windows.Forms.CheckBox chkPctDinamic;
		private System.Windows.Forms.Button cmdSelectOffset;
		private System.Windows.Forms.Label lblOffset;
		private System.Windows.Forms.Label lblCaption18;
		private System.Windows.Forms.Label lblCaption19;
		private System.Windows.Forms.Panel frmFrameATR;
		private System.Windows.Forms.GroupBox frmGrhFields;
		private System.Windows.Forms.ComboBox lstGrhTypes;
		private System.Windows.Forms.CheckBox chkGrhLabeling;
		private System.Windows.Forms.GroupBox frmGrhHeight;
		private System.Windows.Forms.NumericUpDown nmuGrhSize;
		private System.Windows.Forms.CheckBox chkGrhSzFixed;
		private System.Windows.Forms.Label lblCaption20;
		private System.Windows.Forms.ComboBox lstGrhSzFields;
		private LORVETEC.Controls.TopmostPanel oTopmostPanel;	
		private System.Windows.Forms.PictureBox pctGrhBitmap;
		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.Button cmdDelExpression;
		private LORVETEC.Controls.TopmostPanel oTopmostPanel2;		
		private System.Windows.Forms.Button cmdAddExpression;
		private System.Windows.Forms.CheckBox chkSelectExpression;
		private System.Windows.Forms.GroupBox frmZprjTexturize;
		private System.Windows.Forms.CheckBox chkZprjTexturize;
		private System.Windows.Forms.RadioButton optTexOptionNm2;
		private System.Windows.Forms.RadioButton optTexOptionNm1;
		private System.Windows.Forms.GroupBox frmTexFrame1;
		private System.Windows.Forms.Button cmdSelectTexDir;
		private System.Windows.Forms.ComboBox lstTexExtensions;
		private System.Windows.Forms.Label lblCaption23;
		private System.Windows.Forms.ComboBox lstTexFields;
		private System.Windows.Forms.Label lblCaption22;
		private System.Windows.Forms.TextBox txtTexDirectory;
		private System.Windows.Forms.Label lblCaption21;
		private System.Windows.Forms.GroupBox frmTexFrame2;
		private System.Windows.Forms.Button cmdSelectTexFile;
		private System.Windows.Forms.TextBox txtTexPictureFile;
		private System.Windows.Forms.ComboBox lstJustificField;
		private System.Windows.Forms.Label lblJustificField;
		private System.Drawing.cJustificationUI oJustificationUI;
		private System.Windows.Forms.GroupBox frmTexFrame3;
		private System.Windows.Forms.Button cmdSelectTexPatternFile;
		private System.Windows.Forms.TextBox txtTexPatternFile;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label lblCaption24;
		private System.Windows.Forms.CheckBox chkPctAnimate;
		private System.Windows.Forms.CheckBox chkGrhRenderSH;
		private System.Windows.Forms.CheckBox chkGrhRender3D;
		private System.Windows.Forms.CheckBox chkRenderArrow;
		private System.Windows.Forms.ComboBox lstOutlineStyle;
		private System.Windows.Forms.Label lblOutlineStyle;
				
		#region Variable admissibili all'interno della classe 
		
		/// <summary>
		/// Container released in Dispose(true). It stays null unless something assigns it, which is
		/// why Dispose checks it first.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// m_oRefObject holds the symbol passed in by the caller. m_oTmpObject is a separate object
		/// built from it by CreateObject in the second constructor, so the page holds both. The
		/// parameterless constructor sets neither, so both stay null there.
		/// </summary>
		protected cMapSymbol m_oRefObject;
		protected cMapSymbol m_oTmpObject; 
		protected LORVETEC.Graphics.GeomEngine.cFieldsDef m_oFtFields;
		protected cMapFeature m_oFeature;
		protected LORVETEC.Graphics.GeomEngine.cGisFile m_oOwnerFile;
		/// <summary>
		/// An int field that starts at 0. Neither constructor sets it.
		/// </summary>
		protected int m_iCurrentChild;
		
		/// <summary>
		/// Untyped ArrayList that neither constructor creates, so it is null until assigned.
		/// </summary>
		private ArrayList m_oGrhItemsUI;
		
		/// <summary>
		/// Starts as an empty string instead of null, so reading it before a first value is stored
		/// gives no null.
		/// </summary>
		private string m_sThLastFile = string.Empty ;
		/// <summary>
		/// Defaults to true. The second constructor does not write this field; it passes its own
		/// bCanChangeSymbolType to Initialize instead.
		/// </summary>
		protected bool m_bCanChangeSymbolType = true;
		#endregion 
		#region Costruttori e distruttori 
		/// <summary>
		/// Parameterless constructor that only builds the controls and the style list.
		/// m_oRefObject, m_oTmpObject and m_oOwnerFile stay null, and Initialize is never called.
		/// </summary>
		public cMapSymbolUI()
		{
			// The resource helper is set up for the LORVETEC.Catalog.GeoModel name before
			// InitializeComponent, so resources are available while the controls are built.
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			InitializeComponent();
			// Carica i tipi di stili per i simboli grafici
			foreach (string ci in cMapSymbol.GetStyleNames(eSymbolTypes.GraphSymbol))
				this.lstGrhTypes.Items.Add(ci);
			// Selecting index 0 needs at least one GraphSymbol style name, because an empty
			// ComboBox throws ArgumentOutOfRangeException. With three names, for example, the
			// first becomes the initial graph type.
			this.lstGrhTypes.SelectedIndex = 0;
		}
		
		/// <summary>
		/// Working constructor. It takes the symbol to edit, the feature, the owner GIS file and
		/// whether the symbol type may be changed.
		/// </summary>
		public cMapSymbolUI(cMapSymbol oRefObject, cMapFeature oFeature, LORVETEC.Graphics.GeomEngine.cGisFile oOwnerFile, bool bCanChangeSymbolType)
		{
			// Necessario per il supporto di Progettazione Windows Form
			// e caricamento anticipato delle risorse
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			InitializeComponent();
			// Carica i tipi di stili per i simboli grafici
			foreach (string ci in cMapSymbol.GetStyleNames(eSymbolTypes.GraphSymbol))
				this.lstGrhTypes.Items.Add(ci);
			// The same rule applies as in the parameterless constructor: GetStyleNames must return
			// at least one name, or this assignment throws.
			this.lstGrhTypes.SelectedIndex = 0;

			m_oRefObject = oRefObject;
			// CreateObject runs after m_oRefObject is stored and receives it, which gives the page
			// a second symbol object alongside the reference.
			m_oTmpObject = cMapSymbol.CreateObject(m_oRefObject);
			m_oOwnerFile = oOwnerFile;
			// Initialize runs last, so m_oRefObject, m_oTmpObject and m_oOwnerFile are already set
			// when it starts. oOwnerFile reaches it both through the field and as an argument,
			// while oFeature is only passed as an argument.
			this.Initialize(oFeature, oOwnerFile, bCanChangeSymbolType);

		}
		#endregion
		#region Finalize
		/// <summary>
		/// Standard dispose pattern. The components container is released only when disposing is
		/// true, which means an explicit Dispose call and not a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// base.Dispose runs whether or not disposing is true, so the base class can always
			// release its own resources.
			base.Dispose( disposing );
		}
		#endregion
	}
}
