/*
 * Edits a SQL Server connection string in five stacked rows: server, database, an
 * integrated-security check box, user and password. Reading ConectionString builds the text from
 * the fields with SqlConnectionStringBuilder. Setting it parses a string back into the fields
 * while m_bIgnoreEvents mutes change notifications. Each user edit goes through Field_Changed,
 * which disables user and password under integrated security and then raises the base class change
 * event.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls.DatabaseChooser.Editors
{
	/// <summary>
	/// Editor de cadenas de conexión de SQL Server: servidor, base de datos y seguridad integrada
	/// o usuario y contraseña.
	/// </summary>
	internal class cSqlServerConnectionStringEditor : cConectionStringEditor
	{
		/// <summary>
		/// True only while the setter fills the fields, so loading a string is not reported as a
		/// user change.
		/// </summary>
		private bool m_bIgnoreEvents;
		private TextBox m_edServer = new TextBox();
		private TextBox m_edDatabase = new TextBox();
		private CheckBox m_chIntegrated = new CheckBox();
		private TextBox m_edUser = new TextBox();
		private TextBox m_edPassword = new TextBox();

		public cSqlServerConnectionStringEditor() : this(null)
		{
		}

		public cSqlServerConnectionStringEditor(DataBaseUtils.cConnectionStringProviderTag oTag)
			: base(oTag)
		{
			m_chIntegrated.Text = "Seguridad integrada";
			m_edPassword.UseSystemPasswordChar = true;
			string[] asLabels = { "Servidor", "Base de datos", "", "Usuario", "Contraseña" };
			Control[] aoFields = { m_edServer, m_edDatabase, m_chIntegrated, m_edUser, m_edPassword };
			for (int i = 0; i < aoFields.Length; i++)
			{
				Label stLabel = new Label();
				stLabel.Text = asLabels[i];
				// Row i sits at y = i * 24, with its label 3 pixels lower; the fifth row (i = 4)
				// starts at 96, which is why the height is 5 * 24 = 120.
				stLabel.SetBounds(0, 3 + i * 24, 90, 20);
				aoFields[i].SetBounds(95, i * 24, 200, 20);
				aoFields[i].Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				Controls.Add(stLabel);
				Controls.Add(aoFields[i]);
				if (aoFields[i] is TextBox)
					aoFields[i].TextChanged += new EventHandler(Field_Changed);
			}
			// The check box has no TextChanged hook from the loop, so it reports changes through
			// CheckedChanged instead.
			m_chIntegrated.CheckedChanged += new EventHandler(Field_Changed);
			Size = new Size(300, 5 * 24);
			RefreshStatus();
		}

		public override string ConectionString
		{
			get
			{
				SqlConnectionStringBuilder oBuilder = new SqlConnectionStringBuilder();
				oBuilder.DataSource = m_edServer.Text;
				// An empty database box leaves Initial Catalog out of the string instead of
				// writing an empty value.
				if (m_edDatabase.Text.Length > 0)
					oBuilder.InitialCatalog = m_edDatabase.Text;
				oBuilder.IntegratedSecurity = m_chIntegrated.Checked;
				if (!m_chIntegrated.Checked)
				{
					oBuilder.UserID = m_edUser.Text;
					oBuilder.Password = m_edPassword.Text;
				}
				return oBuilder.ConnectionString;
			}
			set
			{
				// A null value is parsed as an empty string, so every field ends up empty and
				// integrated security unchecked; Clear relies on this.
				SqlConnectionStringBuilder oBuilder = new SqlConnectionStringBuilder(value ?? "");
				m_bIgnoreEvents = true;
				m_edServer.Text = oBuilder.DataSource;
				m_edDatabase.Text = oBuilder.InitialCatalog;
				m_chIntegrated.Checked = oBuilder.IntegratedSecurity;
				m_edUser.Text = oBuilder.UserID;
				m_edPassword.Text = oBuilder.Password;
				m_bIgnoreEvents = false;
				// Needed even though Field_Changed also refreshes, because no change event fires
				// when the loaded values equal the current ones.
				RefreshStatus();
			}
		}

		public override void Clear()
		{
			ConectionString = "";
		}

		private void RefreshStatus()
		{
			m_edUser.Enabled = m_edPassword.Enabled = !m_chIntegrated.Checked;
		}

		private void Field_Changed(object sender, EventArgs e)
		{
			RefreshStatus();
			if (!m_bIgnoreEvents)
				OnConectionStringChanged();
		}
	}
}
