/*
 * Edits the name and byte size of one IGPCUserAttrib. Setting CurrentObject loads both controls
 * with m_bSettingObject raised, so loading does not write back, and disables the control when the
 * object is null. Any later user edit writes both fields to the object and raises DataChanged.
 */
using System;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Datos comunes de un módulo de atributos: su nombre y su tamaño en bytes. Cada cambio se
	/// escribe en el módulo y se avisa con DataChanged.
	/// </summary>
	public class cBaseAttribEditor : UserControl
	{
		private Label			lblName		= new Label();
		private TextBox			txtName		= new TextBox();
		private Label			lblSize		= new Label();
		private NumericUpDown	numSize		= new NumericUpDown();
		private cGPCUserAttribsComposer.IGPCUserAttrib m_oCurrentObject;
		private bool			m_bSettingObject = false;

		public event EventHandler DataChanged;

		public cBaseAttribEditor()
		{
			lblName.Text = "Nombre";
			lblName.SetBounds(0, 3, 60, 20);
			txtName.SetBounds(64, 0, 160, 20);
			lblSize.Text = "Tamaño";
			lblSize.SetBounds(0, 27, 60, 20);
			numSize.SetBounds(64, 24, 60, 20);
			// The size control only accepts 1 to 255 bytes.
			numSize.Minimum = 1;
			numSize.Maximum = 255;
			txtName.TextChanged += new EventHandler(OnEdited);
			numSize.ValueChanged += new EventHandler(OnEdited);
			this.Controls.AddRange(new Control[]{lblName, txtName, lblSize, numSize});
		}

		public cGPCUserAttribsComposer.IGPCUserAttrib CurrentObject
		{
			get { return m_oCurrentObject; }
			set
			{
				m_bSettingObject = true;
				m_oCurrentObject = value;
				if (value != null)
				{
					txtName.Text = value.Name;
					// Out-of-range sizes are clamped for display only: 300 shows as 255 and 0
					// shows as 1, and the object keeps its value until an edit.
					numSize.Value = Math.Max(numSize.Minimum, Math.Min(numSize.Maximum, value.DataSize));
				}
				this.Enabled = (value != null);
				m_bSettingObject = false;
			}
		}

		private void OnEdited(object sender, EventArgs e)
		{
			if (m_bSettingObject || m_oCurrentObject == null) return;
			m_oCurrentObject.Name = txtName.Text;
			// Both fields are written on any edit, so renaming an attribute whose DataSize was 300
			// also stores 255.
			m_oCurrentObject.DataSize = (int)numSize.Value;
			if (DataChanged != null) DataChanged(this, e);
		}
	}
}
