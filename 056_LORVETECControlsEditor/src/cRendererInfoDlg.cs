/*
 * Builds an about box showing the application title, the entry assembly's name and version, and
 * the information control supplied by the map renderer. A private map window is created only to
 * reach its renderer, and it is disposed together with the form.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Controls.MapEngine;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Acerca de: el título y la versión de la aplicación y la página de información del renderer
	/// con que dibujan las ventanas de mapa.
	/// </summary>
	public class cRendererInfoDlg : Form
	{
		private cMapWndCtrl m_oMapWnd = new cMapWndCtrl();

		public cRendererInfoDlg()
		{
			// GetEntryAssembly can return null, for example when called from unmanaged code, so
			// this library's own assembly is used instead.
			Assembly oAssembly = Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly() : typeof(cRendererInfoDlg).Assembly;
			string sVendorName, sRendererName, sRendererVersion;
			string[] pRendererCapabilities;
			// Only the returned control is placed on the form; the vendor, name, version and
			// capability outputs are not displayed.
			UserControl oInfoCtrl = m_oMapWnd.m_oRenderer.GetControlInfo(out sVendorName, out sRendererName, out sRendererVersion, out pRendererCapabilities);

			Text = ResourceHelper.GetString("Application.Title");
			FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent; ClientSize = new Size(360, 290);
			Label lblTitle = new Label();
			lblTitle.Bounds = new Rectangle(10, 10, 340, 40);
			lblTitle.Text = Text + "\n" + oAssembly.GetName().Name + " " + oAssembly.GetName().Version;
			oInfoCtrl.Bounds = new Rectangle(10, 55, 340, 190);
			Button cmdOK = new Button();
			cmdOK.Text = "OK"; cmdOK.DialogResult = DialogResult.OK; cmdOK.Bounds = new Rectangle(275, 255, 75, 23);
			// The same button answers both Enter and Esc.
			AcceptButton = CancelButton = cmdOK;
			Controls.AddRange(new Control[] { lblTitle, oInfoCtrl, cmdOK });
		}

		protected override void Dispose(bool disposing)
		{
			// The map window is never added to Controls, so the form would not dispose it by
			// itself.
			if (disposing) m_oMapWnd.Dispose();
			base.Dispose(disposing);
		}
	}
}
