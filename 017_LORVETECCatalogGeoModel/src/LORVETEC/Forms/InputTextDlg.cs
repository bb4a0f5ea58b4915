using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Forms
{
	/// <summary>
	/// Asks the user for one line of text: a prompt, a text box with the default value,
	/// Accept and Cancel.
	/// </summary>
	public class InputTextDlg : Form
	{
		private Label	lblPrompt	= new Label();
		private TextBox	txtValue	= new TextBox();
		private Button	cmdAccept	= new Button();
		private Button	cmdCancel	= new Button();

		public InputTextDlg(string sPrompt, string sTitle, string sDefault)
		{
			this.Text				= sTitle;
			this.ClientSize			= new Size(360, 112);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.MaximizeBox		= this.MinimizeBox = this.ShowInTaskbar = false;
			this.StartPosition		= FormStartPosition.CenterParent;
			lblPrompt.Text			= sPrompt;
			lblPrompt.Bounds		= new Rectangle(8, 8, 344, 40);
			txtValue.Text			= sDefault != null ? sDefault : string.Empty;
			txtValue.Bounds			= new Rectangle(8, 52, 344, 20);
			cmdAccept.Text			= "Aceptar";
			cmdAccept.DialogResult	= DialogResult.OK;
			cmdAccept.Bounds		= new Rectangle(196, 80, 75, 24);
			cmdCancel.Text			= "Cancelar";
			cmdCancel.DialogResult	= DialogResult.Cancel;
			cmdCancel.Bounds		= new Rectangle(277, 80, 75, 24);
			this.AcceptButton		= cmdAccept;
			this.CancelButton		= cmdCancel;
			this.Controls.AddRange(new Control[]{lblPrompt, txtValue, cmdAccept, cmdCancel});
		}

		public string Value
		{
			get { return txtValue.Text; }
		}

		/// <summary>
		/// The text entered, or null when the user cancels.
		/// </summary>
		public static string InputText(string sPrompt, string sTitle, string sDefault)
		{
			return InputText(sPrompt, sTitle, sDefault, false);
		}

		/// <summary>
		/// With bNotEmpty, Accept is only enabled while the text is not blank.
		/// </summary>
		public static string InputText(string sPrompt, string sTitle, string sDefault, bool bNotEmpty)
		{
			return InputText(null, sPrompt, sTitle, sDefault, bNotEmpty);
		}

		/// <summary>
		/// The same, modal to oOwner (null: the active window).
		/// </summary>
		public static string InputText(IWin32Window oOwner, string sPrompt, string sTitle, string sDefault, bool bNotEmpty)
		{
			using(InputTextDlg oDlg = new InputTextDlg(sPrompt, sTitle, sDefault))
			{
				if(bNotEmpty)
				{
					oDlg.txtValue.TextChanged += delegate { oDlg.cmdAccept.Enabled = oDlg.txtValue.Text.Trim().Length > 0; };
					oDlg.cmdAccept.Enabled = oDlg.txtValue.Text.Trim().Length > 0;
				}
				return oDlg.ShowDialog(oOwner) == DialogResult.OK ? oDlg.Value : null;
			}
		}
	}
}
