/*
 * Lets a user write a WHERE condition over a layer's fields and collect the elements that meet it.
 * cGeoSQLFilterDlg builds a cGeoSQLFilterCtrl and calls its Initialize with the recordset.
 * Initialize raises the static OnPreparingControl, then the instance OnPreparingTableDef, whose
 * returned table definition replaces the recordset's own. Double-clicking a field inserts its
 * bracketed name into the condition. Search runs SearchElements, where a cGisFile searches itself
 * and an in-memory recordset is filtered element by element, and passes the result to the
 * OnSearchedElements handlers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoSQL;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// The GeoSQL filter control: the fields of a layer's table and the WHERE condition written
	/// over them. Each new control is announced through the static OnPreparingControl, so a host
	/// can adjust it (hide the SQL frame, change the table definition shown).
	/// </summary>
	public class cGeoSQLFilterCtrl : UserControl
	{
		public delegate void PreparingEventHandler(cGeoSQLFilterCtrl oFilterCtrl);
		public delegate cFieldsDef PreparingTableDefEventHandler(cGeoSQLFilterCtrl oFilterCtrl, IGisRecordset oOwnerFile, cFieldsDef oTableDef);

		public static event PreparingEventHandler OnPreparingControl;
		public event PreparingTableDefEventHandler OnPreparingTableDef;

		private ListBox lstFields;
		private TextBox txtSQLWhere;
		private Splitter splSQL;

		public cGeoSQLFilterCtrl()
		{
			lstFields = new ListBox();
			lstFields.Dock = DockStyle.Left;
			lstFields.Width = 160;
			lstFields.DoubleClick += new EventHandler(lstFields_DoubleClick);
			splSQL = new Splitter();
			splSQL.Dock = DockStyle.Left;
			txtSQLWhere = new TextBox();
			txtSQLWhere.Multiline = true;
			txtSQLWhere.ScrollBars = ScrollBars.Vertical;
			txtSQLWhere.Dock = DockStyle.Fill;
			// Docking follows the reverse of the order controls are added. The field list, added
			// last, takes the left edge first, the splitter sits beside it, and the text box fills
			// the rest.
			this.Controls.Add(txtSQLWhere);
			this.Controls.Add(splSQL);
			this.Controls.Add(lstFields);
			this.Size = new Size(460, 220);
		}

		/// <summary>Fills the field list with the table of oRecordset (as the host adjusts it).</summary>
		public void Initialize(IGisRecordset oRecordset)
		{
			// The static event fires before OnPreparingTableDef, so its handler can attach that
			// instance event in time. For a control built by the dialog this is the only chance,
			// because the dialog calls Initialize from its constructor.
			if (OnPreparingControl != null)
				OnPreparingControl(this);
			cFieldsDef oTableDef = oRecordset != null ? oRecordset.GetTableDef() : null;
			// A null recordset reaches the handler as a null definition. A handler may return
			// another definition or null, and null leaves the field list empty.
			if (OnPreparingTableDef != null)
				oTableDef = OnPreparingTableDef(this, oRecordset, oTableDef);
			lstFields.Items.Clear();
			if (oTableDef != null)
				lstFields.Items.AddRange(oTableDef.GetFieldNames());
		}

		public bool SQLFrameVisible
		{
			get { return txtSQLWhere.Visible; }
			set { txtSQLWhere.Visible = value; splSQL.Visible = value; }
		}

		public string SQLWhere
		{
			// Trimmed, so a condition made only of blanks counts as empty, and SearchElements then
			// keeps every element.
			get { return txtSQLWhere.Text.Trim(); }
			set { txtSQLWhere.Text = value; }
		}

		private void lstFields_DoubleClick(object sender, EventArgs e)
		{
			if (lstFields.SelectedItem != null)
				txtSQLWhere.SelectedText = "[" + lstFields.SelectedItem.ToString() + "]";
		}
	}

	/// <summary>
	/// The GeoSQL filter dialog over a layer (cGisFile) or a recordset in memory: Search finds the
	/// elements that meet the condition and raises OnSearchedElements; OK closes it.
	/// </summary>
	public class cGeoSQLFilterDlg : Form
	{
		public delegate void SearchedElementsEventHandler(IMemRecordset oRecordset);
		public event SearchedElementsEventHandler OnSearchedElements;

		private cGisFile m_oGisFile;
		private IGisRecordset m_oRecordset;
		private int m_iFeatureId;
		private cRelGeoDBInfo m_oRelGeoDBInfo;
		private cGeoSQLFilterCtrl ctlFilter;
		private Button btnSearch, btnOK, btnCancel;

		public cGeoSQLFilterDlg(string sCaption, IGisRecordset oRecordset, int iFeatureId, cRelGeoDBInfo oRelGeoDBInfo)
		{
			m_oRecordset = oRecordset;
			m_iFeatureId = iFeatureId;
			m_oRelGeoDBInfo = oRelGeoDBInfo;
			InitializeComponent(sCaption);
		}

		public cGeoSQLFilterDlg(string sCaption, cGisFile oGisFile, int iFeatureId, cRelGeoDBInfo oRelGeoDBInfo)
			: this(sCaption, oGisFile != null ? oGisFile.Recordset : null, iFeatureId, oRelGeoDBInfo)
		{
			// Set after the chained constructor has already run Initialize with the file's
			// recordset; only SearchElements reads it.
			m_oGisFile = oGisFile;
		}

		private void InitializeComponent(string sCaption)
		{
			ctlFilter = new cGeoSQLFilterCtrl();
			ctlFilter.Dock = DockStyle.Fill;
			Panel pnlButtons = new Panel();
			pnlButtons.Dock = DockStyle.Bottom;
			pnlButtons.Height = 36;
			btnSearch = NewButton(pnlButtons, "Buscar", 8);
			btnOK = NewButton(pnlButtons, "Aceptar", 200);
			btnCancel = NewButton(pnlButtons, "Cancelar", 290);
			btnSearch.Click += new EventHandler(btnSearch_Click);
			btnOK.DialogResult = DialogResult.OK;
			btnCancel.DialogResult = DialogResult.Cancel;
			this.Controls.Add(ctlFilter);
			this.Controls.Add(pnlButtons);
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			this.Text = sCaption != null && sCaption.Length > 0 ? sCaption : "GeoSQL";
			this.ClientSize = new Size(460, 256);
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			ctlFilter.Initialize(m_oRecordset);
		}

		private static Button NewButton(Control oParent, string sText, int x)
		{
			Button oButton = new Button();
			oButton.Text = sText;
			oButton.SetBounds(x, 6, 80, 24);
			oParent.Controls.Add(oButton);
			return oButton;
		}

		public int FeatureId { get { return m_iFeatureId; } }
		public cRelGeoDBInfo RelGeoDBInfo { get { return m_oRelGeoDBInfo; } }
		public cGeoSQLFilterCtrl FilterCtrl { get { return ctlFilter; } }

		/// <summary>Whether a handler is attached to OnSearchedElements.</summary>
		public bool HasSearchedElementsHandler()
		{
			return OnSearchedElements != null;
		}

		public string GetSQLWhere()
		{
			return ctlFilter.SQLWhere;
		}

		/// <summary>The elements that meet the condition (every element when it is empty).</summary>
		public IMemRecordset SearchElements()
		{
			string sSQLWhere = GetSQLWhere();
			// A layer runs its own search on the condition string; the loop below is used only
			// when no cGisFile was given.
			if (m_oGisFile != null)
				return m_oGisFile.MakeRecordset(m_oGisFile.Search(sSQLWhere));

			IMemRecordset oSource = m_oRecordset as IMemRecordset;
			// Any other recordset kind cannot be filtered here, so Search hands null to its
			// handlers.
			if (oSource == null)
				return null;
			// The condition may resolve to several definitions, and an element is kept when any
			// one of them evaluates true. With an empty condition oDefs stays null and every
			// non-null element is kept.
			ArrayList oDefs = sSQLWhere.Length > 0 ? GeoSQLHandler.ResolveSQLWhere(sSQLWhere).SQLDefs : null;
			cElements oFound = new cElements();
			for (int i = 0, n = oSource.GetRecordCount(); i < n; i++)
			{
				cElement oElement = oSource.GetElement(i);
				if (oElement == null) continue;
				bool bMeets = oDefs == null;
				if (oDefs != null)
					foreach (GeoSQLDefinition oDef in oDefs)
						if (oDef.EvalSQL(oElement, null)) { bMeets = true; break; }
				if (bMeets) oFound.Add(oElement);
			}
			// The result reuses the source table definition so its fields match the source.
			return new IMemRecordset(oFound, true, oSource.GetTableDef());
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			IMemRecordset oFound = SearchElements();
			if (OnSearchedElements != null)
				OnSearchedElements(oFound);
		}
	}
}
