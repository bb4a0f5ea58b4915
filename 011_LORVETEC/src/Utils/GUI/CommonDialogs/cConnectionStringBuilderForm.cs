/*
 * Dialog that builds a connection string from a list of keys given by the caller. ShowDialog
 * parses the incoming string, adds one label and one text box per key to a two-column table, and
 * keeps the pairs in m_lFields. Every text change re-runs RefreshStatus, which enables OK only
 * while each required box holds non-blank text. Clicking OK writes the non-empty boxes into a
 * fresh builder, and the caller reads the result from ConnectionString after the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonDialogs
{
	/// <summary>
	/// Diálogo que compone una cadena de conexión: una casilla por clave (las obligatorias en
	/// negrita, las contraseñas ocultas). Aceptar solo se habilita con las obligatorias rellenas.
	/// </summary>
	public class cConnectionStringBuilderForm : Form
	{
		/// <summary>
		/// Clave de la cadena de conexión. eFlags conserva los valores de
		/// DataBaseUtils.cConnectionStringTag.eFlags.
		/// </summary>
		public class cConnectionStringTag
		{
			/// <summary>
			/// The flags combine, so a key can be both required and hidden, e.g. Required |
			/// Password = 0x03.
			/// </summary>
			[Flags]
			public enum eFlags
			{
				None = 0x00,
				Required = 0x01,
				Password = 0x02
			}

			private string m_sTag;
			private eFlags m_eFlags;
			private string m_sDefaultValue;

			public cConnectionStringTag(string sTag, eFlags eTagFlags, string sDefaultValue)
			{
				m_sTag = sTag;
				m_eFlags = eTagFlags;
				// A null default becomes an empty string, so DefaultValue is never null.
				m_sDefaultValue = sDefaultValue ?? "";
			}

			public string Tag { get { return m_sTag; } }
			public eFlags Flags { get { return m_eFlags; } }
			public string DefaultValue { get { return m_sDefaultValue; } }
		}

		private TableLayoutPanel m_stFields;
		private Button m_btOk;
		private List<KeyValuePair<cConnectionStringTag, TextBox>> m_lFields = new List<KeyValuePair<cConnectionStringTag, TextBox>>();
		/// <summary>
		/// Empty until OK is clicked. ShowDialog does not reset it, so a cancelled dialog leaves
		/// the previous result.
		/// </summary>
		private string m_sConnectionString = "";

		public cConnectionStringBuilderForm()
		{
			m_stFields = new TableLayoutPanel();
			m_stFields.ColumnCount = 2;
			m_stFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
			m_stFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			m_stFields.Dock = DockStyle.Fill;
			m_stFields.AutoScroll = true;
			Panel stButtons = new Panel();
			stButtons.Dock = DockStyle.Bottom;
			stButtons.Height = 36;
			m_btOk = new Button();
			m_btOk.Text = "Aceptar";
			m_btOk.DialogResult = DialogResult.OK;
			m_btOk.Location = new Point(222, 6);
			m_btOk.Click += new EventHandler(m_btOk_Click);
			Button btCancel = new Button();
			btCancel.Text = "Cancelar";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.Location = new Point(304, 6);
			stButtons.Controls.AddRange(new Control[] { m_btOk, btCancel });
			Controls.Add(m_stFields);
			Controls.Add(stButtons);
			AcceptButton = m_btOk;
			CancelButton = btCancel;
			ClientSize = new Size(390, 260);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Cadena de conexión";
		}

		/// <summary>
		/// Cadena compuesta al aceptar: las claves con valor, en el orden de las etiquetas.
		/// </summary>
		public string ConnectionString
		{
			get { return m_sConnectionString; }
		}

		/// <summary>
		/// Cada clave toma su valor de sConnectionString o, si no lo tiene, su valor por defecto.
		/// </summary>
		public DialogResult ShowDialog(List<cConnectionStringTag> lTags, string sConnectionString)
		{
			DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
			oBuilder.ConnectionString = sConnectionString ?? "";
			// Clearing both the table and the list lets one form be shown again with a different
			// key list.
			m_stFields.Controls.Clear();
			m_lFields.Clear();
			foreach (cConnectionStringTag oTag in lTags)
			{
				object oValue;
				Label stLabel = new Label();
				stLabel.Text = oTag.Tag;
				stLabel.AutoSize = true;
				if ((oTag.Flags & cConnectionStringTag.eFlags.Required) != 0)
					stLabel.Font = new Font(Font, FontStyle.Bold);
				TextBox edValue = new TextBox();
				edValue.Dock = DockStyle.Fill;
				edValue.UseSystemPasswordChar = (oTag.Flags & cConnectionStringTag.eFlags.Password) != 0;
				// The lookup uses the builder's case-insensitive keys. With the string
				// "server=db1", a key named Server shows db1, and a key absent from the string
				// shows its default.
				edValue.Text = oBuilder.TryGetValue(oTag.Tag, out oValue) ? Convert.ToString(oValue) : oTag.DefaultValue;
				edValue.TextChanged += new EventHandler(edValue_TextChanged);
				m_stFields.Controls.Add(stLabel);
				m_stFields.Controls.Add(edValue);
				m_lFields.Add(new KeyValuePair<cConnectionStringTag, TextBox>(oTag, edValue));
			}
			// Sets the OK button's initial state for the loaded values, since no TextChanged has
			// fired yet.
			RefreshStatus();
			return ShowDialog();
		}

		private void RefreshStatus()
		{
			bool bComplete = true;
			foreach (KeyValuePair<cConnectionStringTag, TextBox> oField in m_lFields)
			{
				// The Trim means a required box holding only spaces still keeps OK disabled.
				if ((oField.Key.Flags & cConnectionStringTag.eFlags.Required) != 0 && oField.Value.Text.Trim().Length == 0)
					bComplete = false;
			}
			m_btOk.Enabled = bComplete;
		}

		private void edValue_TextChanged(object sender, EventArgs e)
		{
			RefreshStatus();
		}

		private void m_btOk_Click(object sender, EventArgs e)
		{
			DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
			foreach (KeyValuePair<cConnectionStringTag, TextBox> oField in m_lFields)
			{
				// Empty boxes are left out, but text is written untrimmed, so an optional box
				// holding spaces still goes into the string.
				if (oField.Value.Text.Length > 0)
					oBuilder[oField.Key.Tag] = oField.Value.Text;
			}
			// Runs from the OK button's Click before the DialogResult closes the form, so the
			// value is ready when ShowDialog returns.
			m_sConnectionString = oBuilder.ConnectionString;
		}
	}
}
