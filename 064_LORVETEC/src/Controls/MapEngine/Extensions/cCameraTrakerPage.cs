/*
 * Property page that shows and edits the camera settings of a route tracker: a follow on/off check
 * box and two numeric text boxes. The constructor builds and places the controls. Initialize
 * copies the tracker's fields into them, IsDirty compares what is shown with those fields, and
 * UpdateData writes the controls back into the tracker. Until UpdateData runs, edits live only in
 * the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Página de la cámara del seguimiento de rutas: si la cámara sigue al objeto, a qué distancia
	/// por detrás (unidades del mapa) y con qué inclinación (grados).
	/// </summary>
	internal class cCameraTrakerPage : IPropertyPage
	{
		private CheckBox chkNavigate = new CheckBox();
		private Label lblOffset = new Label();
		private TextBox txtOffset = new TextBox();
		private Label lblAngle = new Label();
		private TextBox txtAngle = new TextBox();

		protected cRouteTracker m_oRefObject;

		public cCameraTrakerPage(cRouteTracker oRefObject)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			m_oRefObject = oRefObject;

			chkNavigate.SetBounds(8, 8, 360, 20);
			chkNavigate.Text = ResourceHelper.GetString("CameraTracker.Navigate");
			chkNavigate.CheckedChanged += new EventHandler(chkNavigate_CheckedChanged);
			lblOffset.SetBounds(8, 40, 200, 16);
			lblOffset.Text = ResourceHelper.GetString("CameraTracker.Offset");
			txtOffset.SetBounds(210, 38, 80, 20);
			lblAngle.SetBounds(8, 68, 200, 16);
			lblAngle.Text = ResourceHelper.GetString("CameraTracker.Angle");
			txtAngle.SetBounds(210, 66, 80, 20);
			this.Controls.AddRange(new Control[] { chkNavigate, lblOffset, txtOffset, lblAngle, txtAngle });
			this.Size = new Size(380, 220);
		}

		private void chkNavigate_CheckedChanged(object sender, EventArgs e)
		{
			// The offset and angle boxes are editable only while following is on; their values are
			// kept and saved either way.
			txtOffset.Enabled = txtAngle.Enabled = chkNavigate.Checked;
		}

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptCamera");
		}

		public override bool IsDirty()
		{
			return chkNavigate.Checked != m_oRefObject.m_bCameraNavigate ||
				ClassHelper.ToDouble(txtOffset.Text) != m_oRefObject.m_dCameraOffset ||
				ClassHelper.ToDouble(txtAngle.Text) != m_oRefObject.m_dCameraAngle;
		}

		public override void Initialize()
		{
			// With no tracker, the controls keep their defaults and nothing is loaded.
			if (m_oRefObject == null)
				return;
			chkNavigate.Checked = m_oRefObject.m_bCameraNavigate;
			txtOffset.Text = string.Format("{0}", m_oRefObject.m_dCameraOffset);
			txtAngle.Text = string.Format("{0}", m_oRefObject.m_dCameraAngle);
			// Setting Checked to the value it already has raises no CheckedChanged, so the handler
			// is called directly to bring the enabled state of the boxes in line.
			chkNavigate_CheckedChanged(this, EventArgs.Empty);
		}

		public override void UpdateData()
		{
			// With no tracker, nothing is written.
			if (m_oRefObject == null)
				return;
			m_oRefObject.m_bCameraNavigate = chkNavigate.Checked;
			m_oRefObject.m_dCameraOffset = ClassHelper.ToDouble(txtOffset.Text);
			m_oRefObject.m_dCameraAngle = ClassHelper.ToDouble(txtAngle.Text);
		}

		/// <summary>
		/// Nothing to undo: the tracker is only changed by UpdateData.
		/// </summary>
		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Reference comparison: true only for the very tracker instance this page was built
			// with.
			return m_oRefObject == oRefObject;
		}
	}
}
