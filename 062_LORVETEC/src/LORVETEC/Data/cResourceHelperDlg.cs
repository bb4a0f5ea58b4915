/*
 * Lists interface languages and, on OK, sets the chosen one as the current thread's UI culture,
 * then saves it or clears the saved choice through ResourceHelper. The list starts with a plain
 * system-language text entry, then Spanish, then one culture for each folder beside the assembly
 * that holds its satellite resource file. SelectLanguage shows the dialog modally and applies the
 * choice only when OK is pressed.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace LORVETEC.Data
{
	/// <summary>
	/// Elección del idioma de la interfaz. Ofrece el idioma propio de los recursos (español), el
	/// del sistema y cada idioma con recursos satélite junto a la biblioteca. El idioma elegido
	/// se guarda con ResourceHelper y rige desde el próximo arranque.
	/// </summary>
	public class cResourceHelperDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstLanguages;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		public cResourceHelperDlg()
		{
			this.lstLanguages = new System.Windows.Forms.ListBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lstLanguages.Bounds = new Rectangle(12, 12, 240, 134);
			this.cmdOK.Bounds = new Rectangle(96, 156, 75, 23);
			this.cmdOK.Text = "Aceptar";
			this.cmdOK.DialogResult = DialogResult.OK;
			this.cmdCancel.Bounds = new Rectangle(177, 156, 75, 23);
			this.cmdCancel.Text = "Cancelar";
			this.cmdCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { this.lstLanguages, this.cmdOK, this.cmdCancel });
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new Size(264, 191);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Idioma";

			// El primer elemento (null) es el idioma del sistema.
			this.lstLanguages.DisplayMember = "NativeName";
			this.lstLanguages.Items.Add("(Idioma del sistema)");
			this.lstLanguages.Items.Add(new CultureInfo("es"));
			string sPath = Path.GetDirectoryName(typeof(ResourceHelper).Assembly.Location);
			string sSatellite = Path.GetFileNameWithoutExtension(typeof(ResourceHelper).Assembly.Location) + ".resources.dll";
			foreach (string sDir in Directory.GetDirectories(sPath))
			{
				// A folder counts only if it contains the assembly's name plus ".resources.dll". A
				// folder name that is not a culture name throws ArgumentException and is skipped.
				if (!File.Exists(Path.Combine(sDir, sSatellite))) continue;
				try { this.lstLanguages.Items.Add(new CultureInfo(Path.GetFileName(sDir))); }
				catch (ArgumentException) { }
			}
			this.lstLanguages.SelectedIndex = 0;
			// Starts at 1 because item 0 is a string and the cast would fail. The last item whose
			// two-letter language matches the current UI culture wins; if none matches, the system
			// entry stays selected.
			for (int i = 1; i < this.lstLanguages.Items.Count; i++)
			{
				if (((CultureInfo)this.lstLanguages.Items[i]).TwoLetterISOLanguageName == Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)
					this.lstLanguages.SelectedIndex = i;
			}
		}

		public void ApplySelectedLanguage()
		{
			CultureInfo oCulture = this.lstLanguages.SelectedItem as CultureInfo;
			// The system entry is not a CultureInfo, so it arrives here as null. The saved culture
			// is then released, and the thread goes back to the installed UI culture.
			if (oCulture == null)
			{
				ResourceHelper.UnreleaseDefaultCulture();
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
			}
			else
			{
				Thread.CurrentThread.CurrentUICulture = oCulture;
				ResourceHelper.SerializeDefaultCulture();
			}
		}

		public static bool SelectLanguage()
		{
			cResourceHelperDlg oDlg = new cResourceHelperDlg();
			if (oDlg.ShowDialog() != DialogResult.OK) return false;
			oDlg.ApplySelectedLanguage();
			return true;
		}
	}
}
