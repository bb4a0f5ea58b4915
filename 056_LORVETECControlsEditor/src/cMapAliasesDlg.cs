/*
 * Lets the user edit a copy of an alias table in a two-column grid, and rebuilds that copy from
 * the grid only when OK is pressed. The constructor copies the table it is given, so the caller's
 * object is left unchanged whether the dialog is accepted or cancelled. After an OK result, the
 * caller reads the edited table back through Aliases.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Edita una lista de alias ($CLAVE$ = valor): una fila por alias; las filas con clave vacía
	/// se descartan. Aliases devuelve la lista editada.
	/// </summary>
	public class cMapAliasesDlg : Form
	{
		private DataGridView grdAliases = new DataGridView();
		private cMapAliases m_oAliases;

		public cMapAliasesDlg(string sTitle, cMapAliases oAliases)
		{
			// The dialog works on a private copy; a null argument simply starts it with an empty
			// table.
			m_oAliases = new cMapAliases(false);
			if (oAliases != null) m_oAliases.Copy(oAliases);

			Text = sTitle != null && sTitle.Length > 0 ? sTitle : "Alias";
			StartPosition = FormStartPosition.CenterParent; ClientSize = new Size(460, 320);
			grdAliases.Bounds = new Rectangle(10, 10, 440, 265);
			grdAliases.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grdAliases.Columns.Add("Key", "Alias");
			grdAliases.Columns.Add("Value", "Value");
			grdAliases.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// Keys are sorted so the rows appear in alphabetical order. ArrayList.Sort uses the
			// default comparer, so the keys must be comparable with each other.
			ArrayList oKeys = new ArrayList(m_oAliases.Keys);
			oKeys.Sort();
			foreach (object oKey in oKeys)
				grdAliases.Rows.Add(oKey.ToString(), Convert.ToString(m_oAliases[oKey]));
			Button cmdOK = new Button(), cmdCancel = new Button();
			cmdOK.Text = "OK"; cmdOK.Bounds = new Rectangle(290, 287, 75, 23); cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cmdOK.Click += new EventHandler(cmdOK_Click);
			cmdCancel.Text = "Cancel"; cmdCancel.DialogResult = DialogResult.Cancel; cmdCancel.Bounds = new Rectangle(375, 287, 75, 23); cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			AcceptButton = cmdOK; CancelButton = cmdCancel;
			Controls.AddRange(new Control[] { grdAliases, cmdOK, cmdCancel });
		}

		public cMapAliases Aliases { get { return m_oAliases; } }

		private void cmdOK_Click(object sender, EventArgs e)
		{
			// Commits the cell still being edited, so a value that was typed but not yet left is
			// included in the result.
			grdAliases.EndEdit();
			// Rows are gathered in a Hashtable first, so a repeated key keeps the value of its
			// last row: rows "$A$"=1 and then "$A$"=2 give "$A$"=2.
			Hashtable oTable = new Hashtable();
			foreach (DataGridViewRow oRow in grdAliases.Rows)
			{
				string sKey = Convert.ToString(oRow.Cells[0].Value).Trim();
				if (!oRow.IsNewRow && sKey.Length > 0)
					oTable[sKey] = Convert.ToString(oRow.Cells[1].Value);
			}
			m_oAliases.Clear();
			foreach (DictionaryEntry oEntry in oTable)
				m_oAliases.Add(oEntry.Key, oEntry.Value);
			// The OK button has no DialogResult of its own, so this assignment is what closes the
			// form with OK.
			DialogResult = DialogResult.OK;
		}
	}
}
