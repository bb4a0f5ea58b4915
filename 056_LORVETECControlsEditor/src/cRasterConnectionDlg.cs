/*
 * Shows a dialog for choosing a raster server type, host and port, and builds a connection string
 * from them. The constructor preselects the type named by RasterServerType in an existing
 * connection string. Host and port come from separate arguments, each with a default. Connection,
 * SelectedHost and SelectedPort read the controls at the moment they are called, so they return
 * whatever the dialog held when it closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Conexión a un servidor raster (RasterServerType=...;RmtHost=...;RmtPort=...;), como la lee
	/// cRasterServerFactory: el tipo de servidor, el host y el puerto.
	/// </summary>
	public class cRasterConnectionDlg : Form
	{
		private ComboBox cboType = new ComboBox();
		private TextBox txtHost = new TextBox();
		private NumericUpDown numPort = new NumericUpDown();

		public cRasterConnectionDlg(string sConnection, string sServerHost, int iServerPort)
		{
			Text = "Raster";
			FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent; ClientSize = new Size(320, 125);
			string[] pLabels = { "Server", "Host", "Port" };
			for (int i = 0; i < 3; i++)
			{
				Label oLabel = new Label(); oLabel.Text = pLabels[i]; oLabel.Bounds = new Rectangle(10, 13 + i * 27, 60, 20);
				Controls.Add(oLabel);
			}
			cboType.DropDownStyle = ComboBoxStyle.DropDownList; cboType.Bounds = new Rectangle(75, 10, 235, 21);
			cboType.Items.AddRange(new object[] { "Remoting", "WmsService", "WebRsrService", "WebService" });
			cboType.SelectedIndex = 0;
			// A null or empty host falls back to the loopback address.
			txtHost.Bounds = new Rectangle(75, 37, 235, 21); txtHost.Text = sServerHost == null || sServerHost.Length == 0 ? "127.0.0.1" : sServerHost;
			// Maximum must be raised before Value is set, because NumericUpDown's default maximum
			// of 100 would reject 8085.
			numPort.Bounds = new Rectangle(75, 64, 100, 21); numPort.Maximum = 65535;
			// A port outside 1..65535, including 0 or a negative number, falls back to 8085.
			numPort.Value = iServerPort > 0 && iServerPort <= 65535 ? iServerPort : 8085;
			// The string is split into "Key=Value" pairs and only RasterServerType is used,
			// compared case-insensitively: "rasterservertype=wmsservice;" selects "WmsService". An
			// unknown type leaves "Remoting" selected, and a pair containing a second '=' is
			// skipped.
			foreach (string sOpt in (sConnection == null ? string.Empty : sConnection).Split(';'))
			{
				string[] sValOpt = sOpt.Split('=');
				if (sValOpt.Length == 2 && string.Compare(sValOpt[0], "RasterServerType", true) == 0)
					foreach (string sType in cboType.Items)
						if (string.Compare(sType, sValOpt[1], true) == 0) cboType.SelectedItem = sType;
			}
			Button cmdOK = new Button(), cmdCancel = new Button();
			cmdOK.Text = "OK"; cmdOK.DialogResult = DialogResult.OK; cmdOK.Bounds = new Rectangle(150, 95, 75, 23);
			cmdCancel.Text = "Cancel"; cmdCancel.DialogResult = DialogResult.Cancel; cmdCancel.Bounds = new Rectangle(235, 95, 75, 23);
			AcceptButton = cmdOK; CancelButton = cmdCancel;
			Controls.AddRange(new Control[] { cboType, txtHost, numPort, cmdOK, cmdCancel });
		}

		public string SelectedHost { get { return txtHost.Text.Trim(); } }
		public int SelectedPort { get { return (int)numPort.Value; } }

		/// <summary>La cadena de conexión del servidor elegido.</summary>
		public string Connection
		{
			get
			{
				string sType = (string)cboType.SelectedItem;
				if (sType == "Remoting")
					return string.Format("RasterServerType=Remoting;RmtChannel=tcp;RmtHost={0};RmtPort={1};", SelectedHost, SelectedPort);
				return string.Format("RasterServerType={0};RmtHost=http://{1}:{2}/;", sType, SelectedHost, SelectedPort);
			}
		}
	}
}
