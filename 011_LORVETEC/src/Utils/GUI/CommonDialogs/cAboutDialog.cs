/*
 * Shows an About box filled from an assembly's file version resource, with an OK button and an
 * optional help button. The texts are set only by the ShowDialog(owner, assembly) overload. A help
 * click goes to the OnHelp handlers when any are attached and otherwise opens HelpFileName.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Utils.GUI.CommonDialogs
{
	/// <summary>
	/// Diálogo "Acerca de": descripción, versión y copyright del ensamblado, con botón de ayuda
	/// (OnHelp, o el fichero HelpFileName si no hay manejador).
	/// </summary>
	public class cAboutDialog : Form
	{
		public event EventHandler OnHelp;
		private string m_sHelpFileName = "";
		private Label m_stInfo;
		private Button m_btOk;
		private Button m_btHelp;

		public cAboutDialog()
		{
			m_stInfo = new Label();
			m_stInfo.Location = new Point(12, 12);
			m_stInfo.Size = new Size(320, 90);
			m_btOk = new Button();
			m_btOk.Text = "Aceptar";
			m_btOk.DialogResult = DialogResult.OK;
			m_btOk.Location = new Point(257, 110);
			m_btHelp = new Button();
			m_btHelp.Text = "Ayuda";
			m_btHelp.Location = new Point(12, 110);
			m_btHelp.Click += new EventHandler(m_btHelp_Click);
			Controls.AddRange(new Control[] { m_stInfo, m_btOk, m_btHelp });
			AcceptButton = m_btOk;
			ClientSize = new Size(344, 145);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public string HelpFileName
		{
			get { return m_sHelpFileName; }
			set { m_sHelpFileName = value; }
		}

		public DialogResult ShowDialog(IWin32Window oOwner, Assembly oAssembly)
		{
			// Reads the version resource of the file at Location, so the assembly has to come from
			// a file on disk.
			FileVersionInfo oInfo = FileVersionInfo.GetVersionInfo(oAssembly.Location);
			Text = ResourceHelper.GetString("About") + " " + oInfo.ProductName;
			m_stInfo.Text = oInfo.FileDescription + "\r\nV" + oInfo.FileVersion + "\r\n\r\n" + oInfo.LegalCopyright;
			// Hidden when there is neither a handler nor a help file name, since a click would
			// have nothing to open.
			m_btHelp.Visible = (OnHelp != null) || !String.IsNullOrEmpty(m_sHelpFileName);
			return ShowDialog(oOwner);
		}

		private void m_btHelp_Click(object sender, EventArgs e)
		{
			if (OnHelp != null)
				OnHelp(this, e);
			else
				Help.ShowHelp(this, m_sHelpFileName);
		}
	}
}
