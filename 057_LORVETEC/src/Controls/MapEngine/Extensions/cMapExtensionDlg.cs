/*
 * Lists every extension as a checkable row, with the selected row's description shown underneath.
 * On OK, each row's check state is passed to MakeExtensionSelected. Cancel changes nothing,
 * because extensions are only modified in btnOK_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Diálogo de extensiones: lista las extensiones de la aplicación (categoría, nombre) con su
	/// descripción, y marca como cargadas las elegidas al aceptar.
	/// </summary>
	public class cMapExtensionDlg : Form
	{
		private cMapExtensions m_oExtensions;
		private ListView lvwExtensions;
		private Label lblDescription;
		private Button btnOK;
		private Button btnCancel;

		public cMapExtensionDlg(cMapExtensions oExtensions)
		{
			m_oExtensions = oExtensions;
			InitializeComponent();

			if (oExtensions != null)
			{
				foreach (IMapExtension oExtension in oExtensions)
				{
					ListViewItem oItem = new ListViewItem(new string[] { oExtension.GetCategoryName(), oExtension.GetExtensionName() });
					oItem.Tag = oExtension;
					// Check boxes start from Loaded, so reopening the dialog shows the current
					// choice.
					oItem.Checked = oExtension.Loaded;
					lvwExtensions.Items.Add(oItem);
				}
			}
		}

		private void InitializeComponent()
		{
			this.lvwExtensions = new ListView();
			this.lblDescription = new Label();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lvwExtensions.CheckBoxes = true;
			this.lvwExtensions.FullRowSelect = true;
			this.lvwExtensions.View = View.Details;
			this.lvwExtensions.Columns.Add("Categoría", 140, HorizontalAlignment.Left);
			this.lvwExtensions.Columns.Add("Extensión", 220, HorizontalAlignment.Left);
			this.lvwExtensions.Location = new Point(8, 8);
			this.lvwExtensions.Size = new Size(392, 200);
			this.lvwExtensions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lvwExtensions.SelectedIndexChanged += new EventHandler(this.lvwExtensions_SelectedIndexChanged);
			this.lblDescription.Location = new Point(8, 216);
			this.lblDescription.Size = new Size(392, 48);
			this.lblDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.btnOK.Text = "Aceptar";
			this.btnOK.Location = new Point(244, 272);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Text = "Cancelar";
			this.btnCancel.Location = new Point(325, 272);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(408, 304);
			this.Controls.AddRange(new Control[] { this.lvwExtensions, this.lblDescription, this.btnOK, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Extensiones";
			this.ResumeLayout(false);
		}

		private void lvwExtensions_SelectedIndexChanged(object sender, EventArgs e)
		{
			lblDescription.Text = lvwExtensions.SelectedItems.Count > 0 ?
				((IMapExtension)lvwExtensions.SelectedItems[0].Tag).GetDescription() : string.Empty;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Every row is passed, checked or not. MakeExtensionSelected always sets the loaded
			// flag, but it raises its selected or unselected hook only when the state actually
			// changes.
			foreach (ListViewItem oItem in lvwExtensions.Items)
				((IMapExtension)oItem.Tag).MakeExtensionSelected(oItem.Checked);
		}
	}
}
