using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Diálogo previo a imprimir una plantilla con elementos editables: valores de textos e
	/// imágenes, escala y calidad de salida, sobre el documento de impresión (cTemplateEditorCtrl).
	/// </summary>
	internal class cTemplateEditorDlg : System.Windows.Forms.Form
	{
		private cTemplateEditorCtrl oEditorCtrl;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		public cTemplateEditorDlg(string sCaption, cPrintDocument oDocument)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");
			this.oEditorCtrl = new cTemplateEditorCtrl();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.oEditorCtrl.Bounds = new Rectangle(0, 0, 400, 272);
			this.cmdOK.Bounds = new Rectangle(232, 280, 75, 23);
			this.cmdOK.Text = "Aceptar";
			this.cmdOK.DialogResult = DialogResult.OK;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			this.cmdCancel.Bounds = new Rectangle(317, 280, 75, 23);
			this.cmdCancel.Text = "Cancelar";
			this.cmdCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { this.oEditorCtrl, this.cmdOK, this.cmdCancel });
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new Size(400, 311);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = (sCaption != null && sCaption.Length > 0) ? sCaption : ResourceHelper.GetString("Application.Title");
			this.oEditorCtrl.Initialize(oDocument);
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// Al tomar el foco, la caja de valor en edición lo guarda en su elemento (Leave).
			this.cmdOK.Focus();
			this.oEditorCtrl.PrintDocument.SelectedScale = this.oEditorCtrl.SelectedScale;
		}
	}
}
