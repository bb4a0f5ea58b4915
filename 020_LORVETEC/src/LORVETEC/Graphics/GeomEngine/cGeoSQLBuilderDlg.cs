/*
 * Hosts the GeoSQL builder control in a fixed-size modal dialog. The constructor lays out the
 * control and the two buttons, then fills the control from the recordset, starting clause and
 * relation info. After ShowDialog, the caller reads the edited clause through GetSQLWhere.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Diálogo que aloja un cGeoSQLBuilderCtrl para editar la cláusula WHERE de un recordset.
	/// </summary>
	public class cGeoSQLBuilderDlg : Form
	{
		private cGeoSQLBuilderCtrl	oBuilderCtrl	= new cGeoSQLBuilderCtrl();
		private Button				cmdAccept		= new Button();
		private Button				cmdCancel		= new Button();

		public cGeoSQLBuilderDlg(string sTitle, IGisRecordset oRecordset, string sSQLWhere, cRelGeoDBInfo oRelInfo)
		{
			// A null or empty title falls back to "Consulta".
			this.Text				= (sTitle != null && sTitle.Length > 0) ? sTitle : "Consulta";
			this.ClientSize			= new Size(480, 320);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.MaximizeBox		= this.MinimizeBox = false;
			this.StartPosition		= FormStartPosition.CenterParent;

			oBuilderCtrl.Bounds		= new Rectangle(8, 8, 464, 268);
			cmdAccept.Text			= "Aceptar";
			cmdAccept.DialogResult	= DialogResult.OK;
			cmdAccept.Bounds		= new Rectangle(316, 284, 75, 24);
			cmdCancel.Text			= "Cancelar";
			cmdCancel.DialogResult	= DialogResult.Cancel;
			cmdCancel.Bounds		= new Rectangle(397, 284, 75, 24);
			this.AcceptButton		= cmdAccept;
			this.CancelButton		= cmdCancel;
			this.Controls.AddRange(new Control[]{oBuilderCtrl, cmdAccept, cmdCancel});

			// Runs after layout and loads the field list and the starting clause into the control.
			oBuilderCtrl.Initialize(oRecordset, sSQLWhere, oRelInfo);
		}

		public string GetSQLWhere()
		{
			// Returns the control's current text whether the dialog closed with OK or Cancel.
			return oBuilderCtrl.GetSQLWhere();
		}
	}
}
