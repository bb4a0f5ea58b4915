/*
 * Builds three WinForms dialogs in code, each with fixed pixel positions. The first collects where
 * a feature layer lives: a geodatabase .mdb, a points table in an .mdb, or a DBMS host with
 * database, user and password. It turns those entries into a connection name through cGmdbFileIO,
 * cGpntFileIO or cDbmsFileIO. The second edits one web connection string, and the third picks the
 * key, X, Y and Z columns of a points table. Each sets AcceptButton and CancelButton on buttons
 * carrying a DialogResult, so ShowDialog returns OK or Cancel. Callers read the results through
 * the public getters after it closes.
 */
namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using LORVETEC.Data;

	/// <summary>
	/// Diálogo de conexión con una capa de base de datos: Geodatabase personal (*.mdb), tabla de
	/// puntos (*.mdb) o servidor DBMS (host, base de datos, usuario y clave).
	/// </summary>
	public class cDbmsConnectionDlg : Form
	{
		private ComboBox cboType = new ComboBox();
		private TextBox txtServer = new TextBox(), txtDatabase = new TextBox(), txtUser = new TextBox(), txtPassword = new TextBox();
		private ComboBox cboFeature = new ComboBox();
		private Button cmdBrowse = new Button(), cmdList = new Button(), cmdOK = new Button(), cmdCancel = new Button();
		/// <summary>
		/// The initial instance is never added to the form; the constructor replaces it with the
		/// label that AddRow returns for the server row, and UpdateState then relabels that visible
		/// label.
		/// </summary>
		private Label lblServer = new Label();
		/// <summary>
		/// Maps a cboType position to a source type: 0 geodatabase, 1 points table, 2 DBMS. The
		/// item texts added in the constructor must stay in this same order, because SourceType
		/// indexes this array with SelectedIndex.
		/// </summary>
		private static readonly eSourceTypes[] ms_pTypes = { eSourceTypes.GmdbFile, eSourceTypes.GpntFile, eSourceTypes.DbmsFile };

		/// <summary>
		/// Con bExistingFeature sólo se eligen capas que ya existen; si no, se puede escribir una nueva.
		/// </summary>
		public cDbmsConnectionDlg(bool bExistingFeature) : this(eSourceTypes.GmdbFile, bExistingFeature, string.Empty)
		{
			// This overload re-enables the type combo after the main constructor has disabled it,
			// so the user can switch source type; the three-argument constructor keeps the given
			// type locked.
			cboType.Enabled = true;
		}
		public cDbmsConnectionDlg(eSourceTypes eSourceType, bool bExistingFeature, string sTableName)
		{
			Text = ResourceHelper.GetString("Features.PromptSelect");
			FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent; ClientSize = new Size(400, 210);
			cboType.DropDownStyle = ComboBoxStyle.DropDownList; cboType.Enabled = false;
			cboType.Items.AddRange(new object[] { "Geodatabase (*.mdb)", "Points (*.mdb)", "DBMS" });
			// A type missing from ms_pTypes gives IndexOf -1, which Math.Max turns into 0, so the
			// geodatabase entry is selected.
			cboType.SelectedIndex = Math.Max(0, Array.IndexOf(ms_pTypes, eSourceType));
			cboType.SelectedIndexChanged += delegate { UpdateState(); };
			cboFeature.DropDownStyle = bExistingFeature ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			cboFeature.Text = sTableName;
			txtPassword.UseSystemPasswordChar = true;
			cmdBrowse.Text = "..."; cmdBrowse.Click += new EventHandler(cmdBrowse_Click);
			cmdList.Text = "..."; cmdList.Click += new EventHandler(cmdList_Click);
			cmdOK.Text = "OK"; cmdOK.DialogResult = DialogResult.OK;
			cmdCancel.Text = "Cancel"; cmdCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = cmdOK; CancelButton = cmdCancel;
			// y is the running top of the next row. Each AddRow call adds 27, so six rows end at y
			// = 10 + 6·27 = 172 and the OK and Cancel buttons sit at 176, inside the 210-pixel
			// client height.
			int y = 10;
			AddRow("", cboType, ref y); lblServer = AddRow("Data Source", txtServer, ref y);
			AddRow("Database", txtDatabase, ref y); AddRow("User", txtUser, ref y); AddRow("Password", txtPassword, ref y);
			AddRow("Feature", cboFeature, ref y);
			// Both small buttons copy the Top that AddRow gave the server and feature rows, so
			// they can only be placed after those rows are added.
			cmdBrowse.Bounds = new Rectangle(360, txtServer.Top, 30, 21); cmdList.Bounds = new Rectangle(360, cboFeature.Top, 30, 21);
			cmdOK.Bounds = new Rectangle(230, y + 4, 75, 23); cmdCancel.Bounds = new Rectangle(315, y + 4, 75, 23);
			Controls.AddRange(new Control[] { cmdBrowse, cmdList, cmdOK, cmdCancel });
			// Run once here so the server label and the enabled boxes match the initial type
			// before the dialog is shown; later runs come from the type combo's change handler.
			UpdateState();
		}
		/// <summary>
		/// Puts the label at x 10 and the control at x 100 (255 wide) on row y, adds both to the
		/// form and moves y down 27 pixels. It returns the label so a caller can change its text
		/// later.
		/// </summary>
		private Label AddRow(string sLabel, Control oControl, ref int y)
		{
			Label oLabel = new Label(); oLabel.Text = sLabel; oLabel.Bounds = new Rectangle(10, y + 3, 90, 20);
			oControl.Bounds = new Rectangle(100, y, 255, 21);
			Controls.Add(oLabel); Controls.Add(oControl); y += 27;
			return oLabel;
		}
		/// <summary>
		/// The constructor keeps SelectedIndex within 0..2 and the combo is a drop-down list, so
		/// the index always points into ms_pTypes.
		/// </summary>
		private eSourceTypes SourceType { get { return ms_pTypes[cboType.SelectedIndex]; } }
		/// <summary>
		/// Only a DBMS source uses database, user and password, so those boxes are enabled for it
		/// alone, and its server box is labelled Host.
		/// </summary>
		private void UpdateState()
		{
			bool bDbms = (SourceType == eSourceTypes.DbmsFile);
			lblServer.Text = bDbms ? "Host" : "Data Source";
			txtDatabase.Enabled = txtUser.Enabled = txtPassword.Enabled = bDbms;
			// Browsing for an .mdb file is offered only for the two file types and only while the
			// feature combo is enabled, which PreserveFeature controls. The value is taken when
			// UpdateState runs.
			cmdBrowse.Enabled = !bDbms && cboFeature.Enabled;
		}
		private void cmdBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog oDlg = new OpenFileDialog())
			{
				// CheckFileExists is false so a not-yet-existing .mdb can be named; the chosen
				// path goes into the server box, which holds the file for both .mdb types.
				oDlg.Filter = "*.mdb|*.mdb|*.*|*.*"; oDlg.CheckFileExists = false;
				if (oDlg.ShowDialog(this) == DialogResult.OK) txtServer.Text = oDlg.FileName;
			}
		}
		/// <summary>
		/// Refills the feature list from the current entries. A DBMS source asks cDbmsFileIO with
		/// all four values; both file types ask cGmdbFileIO with the file path. The typed text is
		/// saved before Items.Clear and written back afterwards. Any exception from the lookup is
		/// shown as a warning, and the list stays cleared.
		/// </summary>
		private void cmdList_Click(object sender, EventArgs e)
		{
			try
			{
				string sText = cboFeature.Text;
				cboFeature.Items.Clear();
				cboFeature.Items.AddRange(SourceType == eSourceTypes.DbmsFile
					? cDbmsFileIO.AvailableFeatures(txtServer.Text, txtDatabase.Text, txtUser.Text, txtPassword.Text)
					: cGmdbFileIO.AvailableFeatures(txtServer.Text));
				cboFeature.Text = sText;
			}
			catch (Exception ex) { MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
		}

		/// <summary>
		/// Mantiene el nombre de capa dado al crear el diálogo.
		/// </summary>
		public bool PreserveFeature
		{
			// PreserveFeature is true exactly when the feature combo is disabled. Setting it also
			// disables the list button, so the name given to the constructor cannot be replaced.
			get { return !cboFeature.Enabled; }
			set { cboFeature.Enabled = cmdList.Enabled = !value; }
		}
		public string GetFeatureFileName()
		{
			// A DBMS source has no file, so the result is an empty string; both .mdb types return
			// the path in the server box.
			return (SourceType == eSourceTypes.DbmsFile) ? string.Empty : txtServer.Text;
		}
		public string GetFeatureConnectionName()
		{
			// Without both a feature name and a server or file, the result is an empty string
			// rather than a partial connection name.
			if (cboFeature.Text.Length == 0 || txtServer.Text.Length == 0) return string.Empty;
			switch (SourceType)
			{
				case eSourceTypes.DbmsFile: return cDbmsFileIO.GetFeatureConnectionName(txtServer.Text, txtDatabase.Text, txtUser.Text, txtPassword.Text, cboFeature.Text);
				// The points case passes no field mapping; GetPntFeatureConnectionName is the
				// variant that also hands over a fields definition.
				case eSourceTypes.GpntFile: return cGpntFileIO.GetFeatureConnectionName(txtServer.Text, cboFeature.Text);
				default: return cGmdbFileIO.GetFeatureConnectionName(txtServer.Text, cboFeature.Text);
			}
		}
		/// <summary>
		/// Builds a points-table name whatever type is selected in the combo, passing oUseTableDef
		/// through to cGpntFileIO.
		/// </summary>
		public string GetPntFeatureConnectionName(cFieldsDef oUseTableDef)
		{
			if (cboFeature.Text.Length == 0 || txtServer.Text.Length == 0) return string.Empty;
			return cGpntFileIO.GetFeatureConnectionName(txtServer.Text, cboFeature.Text, oUseTableDef);
		}
	}

	/// <summary>
	/// Diálogo de la cadena de conexión de una fuente web (featureservertype=...;).
	/// </summary>
	public class cWebFileConnectionDlg : Form
	{
		private TextBox txtConnection = new TextBox();
		public cWebFileConnectionDlg(string sConnection)
		{
			Text = "Web";
			FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent; ClientSize = new Size(400, 70);
			txtConnection.Bounds = new Rectangle(10, 10, 380, 21); txtConnection.Text = sConnection;
			Button cmdOK = new Button(), cmdCancel = new Button();
			cmdOK.Text = "OK"; cmdOK.DialogResult = DialogResult.OK; cmdOK.Bounds = new Rectangle(230, 40, 75, 23);
			cmdCancel.Text = "Cancel"; cmdCancel.DialogResult = DialogResult.Cancel; cmdCancel.Bounds = new Rectangle(315, 40, 75, 23);
			AcceptButton = cmdOK; CancelButton = cmdCancel;
			Controls.AddRange(new Control[] { txtConnection, cmdOK, cmdCancel });
		}
		/// <summary>
		/// Leading and trailing spaces are trimmed from the returned string.
		/// </summary>
		public string Connection { get { return txtConnection.Text.Trim(); } }
	}

	/// <summary>
	/// Elige los campos clave, X, Y y (opcional) Z de una tabla de puntos.
	/// </summary>
	internal class cGpntFieldsDlg : Form
	{
		private ComboBox cboKey = new ComboBox(), cboX = new ComboBox(), cboY = new ComboBox(), cboZ = new ComboBox();
		public cGpntFieldsDlg(cFieldsDef oTableDef)
		{
			string[] pNames = new string[oTableDef.Count];
			// Field names are taken in table order, so the combos list them the way the table
			// defines them.
			for (int i = 0; i < pNames.Length; i++) pNames[i] = oTableDef[i].Name;
			Build(pNames);
		}
		public cGpntFieldsDlg(string sDbConnection, string sFeatureClass)
		{
			// The names come from AdoHelper reading the columns of sFeatureClass through
			// sDbConnection.
			Build(LORVETEC.Data.AdoHelper.GetFieldNames(sDbConnection, sFeatureClass));
		}
		private void Build(string[] pNames)
		{
			Text = "X, Y, Z";
			FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent; ClientSize = new Size(300, 150);
			string[] pLabels = { "Key", "X", "Y", "Z" };
			ComboBox[] pCombos = { cboKey, cboX, cboY, cboZ };
			// Loops over rows 0..3 (Key, X, Y, Z), each 27 pixels below the previous one.
			for (int i = 0; i < 4; i++)
			{
				Label oLabel = new Label(); oLabel.Text = pLabels[i]; oLabel.Bounds = new Rectangle(10, 13 + i * 27, 50, 20);
				pCombos[i].DropDownStyle = ComboBoxStyle.DropDownList; pCombos[i].Bounds = new Rectangle(60, 10 + i * 27, 230, 21);
				if (i == 3) pCombos[i].Items.Add(string.Empty);
				pCombos[i].Items.AddRange(pNames);
				// Z gets an empty first item and starts on it, so "no Z" is the default. Key, X
				// and Y preselect the field at their own row number, clamped to the last field.
				// For example, with two fields Key→0, X→1 and Y→1.
				if (pCombos[i].Items.Count > 0) pCombos[i].SelectedIndex = (i == 3) ? 0 : Math.Min(i, pNames.Length - 1);
				Controls.Add(oLabel); Controls.Add(pCombos[i]);
			}
			Button cmdOK = new Button(), cmdCancel = new Button();
			cmdOK.Text = "OK"; cmdOK.DialogResult = DialogResult.OK; cmdOK.Bounds = new Rectangle(130, 120, 75, 23);
			cmdCancel.Text = "Cancel"; cmdCancel.DialogResult = DialogResult.Cancel; cmdCancel.Bounds = new Rectangle(215, 120, 75, 23);
			AcceptButton = cmdOK; CancelButton = cmdCancel;
			Controls.Add(cmdOK); Controls.Add(cmdCancel);
		}
		/// <summary>
		/// Convert.ToString of null is an empty string, so a combo with no fields, or the blank Z
		/// entry, yields an empty string.
		/// </summary>
		public string SelectedKeyField() { return Convert.ToString(cboKey.SelectedItem); }
		public string SelectedFieldX() { return Convert.ToString(cboX.SelectedItem); }
		public string SelectedFieldY() { return Convert.ToString(cboY.SelectedItem); }
		public string SelectedFieldZ() { return Convert.ToString(cboZ.SelectedItem); }
	}
}
