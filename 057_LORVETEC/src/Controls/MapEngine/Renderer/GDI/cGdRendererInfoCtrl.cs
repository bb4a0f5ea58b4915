/*
 * Builds the information page for the GDI+ renderer. The constructor fills the four out values
 * with the vendor, name, version and capability strings, and lists the same values as rows of a
 * two-column details list that fills the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Renderer.GDI
{
	/// <summary>The renderer information page of the GDI renderer: vendor, name, version and capabilities.</summary>
	internal class cGdRendererInfoCtrl : UserControl
	{
		private ListView lvwInfo;

		public cGdRendererInfoCtrl(cGdRenderer oRenderer, out string pVendorName, out string pRendererName, out string pRendererVersion, out string[] pRendererCapabilities)
		{
			pVendorName = "GDI+";
			pRendererName = oRenderer.Description;
			// The version is that of the assembly holding System.Drawing.Graphics, not a version
			// of the renderer itself.
			pRendererVersion = typeof(System.Drawing.Graphics).Assembly.GetName().Version.ToString();
			pRendererCapabilities = new string[] { "2D", "Antialiasing", "Transparency", "Textures" };

			lvwInfo = new ListView();
			lvwInfo.Dock = DockStyle.Fill;
			lvwInfo.View = View.Details;
			lvwInfo.Columns.Add("", 120, HorizontalAlignment.Left);
			lvwInfo.Columns.Add("", 200, HorizontalAlignment.Left);
			lvwInfo.Items.Add(new ListViewItem(new string[] { "Vendor", pVendorName }));
			lvwInfo.Items.Add(new ListViewItem(new string[] { "Renderer", pRendererName }));
			lvwInfo.Items.Add(new ListViewItem(new string[] { "Version", pRendererVersion }));
			// Capability rows leave the first column empty, so they read as continuation lines
			// under the Version row.
			foreach (string sCapability in pRendererCapabilities)
				lvwInfo.Items.Add(new ListViewItem(new string[] { "", sCapability }));
			this.Controls.Add(lvwInfo);
			this.Size = new Size(340, 200);
		}
	}
}
