using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Editor de la cláusula WHERE de GeoSQL: el texto, los campos del recordset (y el atributo
	/// relacionado, si lo hay) y los operadores; un doble clic inserta en el cursor.
	/// </summary>
	public class cGeoSQLBuilderCtrl : UserControl
	{
		private static readonly string[] s_pOperators = { "=", "<>", "<", ">", "<=", ">=", "LIKE", "NOT LIKE", "AND", "OR", "NOT", "IS NULL", "(", ")" };

		private TextBox		txtSQLWhere		= new TextBox();
		private ListBox		lstFields		= new ListBox();
		private ListBox		lstOperators	= new ListBox();

		/// <summary> Se lanza cada vez que cambia el texto de la cláusula </summary>
		public event EventHandler SQLWhereChanged;

		public cGeoSQLBuilderCtrl()
		{
			this.Size				= new Size(338, 249);
			txtSQLWhere.Multiline	= true;
			txtSQLWhere.ScrollBars	= ScrollBars.Vertical;
			txtSQLWhere.Dock		= DockStyle.Top;
			txtSQLWhere.Height		= 80;
			lstFields.Dock			= DockStyle.Fill;
			lstOperators.Dock		= DockStyle.Right;
			lstOperators.Width		= 100;
			lstOperators.Items.AddRange(s_pOperators);

			txtSQLWhere.TextChanged		+= new EventHandler(txtSQLWhere_TextChanged);
			lstFields.DoubleClick		+= new EventHandler(lstFields_DoubleClick);
			lstOperators.DoubleClick	+= new EventHandler(lstOperators_DoubleClick);
			this.Controls.AddRange(new Control[]{lstFields, lstOperators, txtSQLWhere});
		}

		/// <summary> Carga los campos del recordset y la cláusula inicial </summary>
		public void Initialize(IGisRecordset oRecordset, string sSQLWhere, cRelGeoDBInfo oRelInfo)
		{
			lstFields.Items.Clear();
			cFieldsDef oTableDef = oRecordset != null ? oRecordset.GetTableDef() : null;
			if(oTableDef != null)
				foreach(cFieldDef oFieldDef in oTableDef)
					lstFields.Items.Add(oFieldDef.Name);
			if(oRelInfo != null && !oRelInfo.IsEmpty() && oRelInfo.AttrbName != null && oRelInfo.AttrbName.Length > 0)
				lstFields.Items.Add(oRelInfo.AttrbName);
			SetSQLWhere(sSQLWhere);
		}

		public string GetSQLWhere()
		{
			return txtSQLWhere.Text.Trim();
		}

		public void SetSQLWhere(string sSQLWhere)
		{
			txtSQLWhere.Text = sSQLWhere != null ? sSQLWhere : string.Empty;
		}

		private void Insert(string sText)
		{
			txtSQLWhere.SelectedText = " " + sText + " ";
			txtSQLWhere.Focus();
		}

		private void lstFields_DoubleClick(object sender, EventArgs e)
		{
			if(lstFields.SelectedItem != null)
				Insert(lstFields.SelectedItem.ToString());
		}

		private void lstOperators_DoubleClick(object sender, EventArgs e)
		{
			if(lstOperators.SelectedItem != null)
				Insert(lstOperators.SelectedItem.ToString());
		}

		private void txtSQLWhere_TextChanged(object sender, EventArgs e)
		{
			if(SQLWhereChanged != null)
				SQLWhereChanged(this, EventArgs.Empty);
		}
	}
}
