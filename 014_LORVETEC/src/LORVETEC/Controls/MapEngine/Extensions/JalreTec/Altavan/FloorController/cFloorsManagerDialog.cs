/*
 * Modal dialog that works on a copy of the floor list given to Show, starting with the
 * controller's current floor selected. Up and Down swap the selected floor with its neighbour.
 * Rename asks for a non-empty name. Remove drops the floor unless it is the general one. Each
 * action refills the list box, and the caller reads Floors after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.FloorController
{
	/// <summary>
	/// Gestor de plantas: ordenar, renombrar y quitar plantas. Floors es la lista aceptada, en su
	/// orden; la planta general no se puede quitar.
	/// </summary>
	internal class cFloorsManagerDialog : Form
	{
		ListBox m_lbFloors = new ListBox();
		List<cFloorInfo> m_lFloors = new List<cFloorInfo>();

		public cFloorsManagerDialog()
		{
			Text = ResourceHelper.GetString("FloorManager");
			ClientSize = new Size(300, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			m_lbFloors.SetBounds(8, 8, 190, 184);
			Controls.Add(m_lbFloors);
			string[] aButtons = { "Up", "Down", "Rename", "Remove", "OK", "Cancel" };
			for (int i = 0; i < aButtons.Length; i++)
			{
				Button oButton = new Button();
				oButton.SetBounds(206, 8 + i * 30, 86, 24);
				oButton.Text = ResourceHelper.GetString("Floors" + aButtons[i]);
				oButton.Tag = aButtons[i];
				oButton.Click += new EventHandler(Button_Click);
				Controls.Add(oButton);
				// OK and Cancel close the dialog through their DialogResult; their clicks also
				// reach Button_Click, where no case matches them.
				if (aButtons[i] == "OK") { oButton.DialogResult = DialogResult.OK; AcceptButton = oButton; }
				if (aButtons[i] == "Cancel") { oButton.DialogResult = DialogResult.Cancel; CancelButton = oButton; }
			}
		}

		public List<cFloorInfo> Floors { get { return m_lFloors; } }

		public DialogResult Show(iFloorController oController, List<cFloorInfo> lFloors)
		{
			// The list is copied, so reordering and removal leave the caller's list alone, but
			// Rename changes the shared cFloorInfo itself.
			m_lFloors = new List<cFloorInfo>(lFloors);
			// IndexOf gives -1 when the current floor is not in the list, and then nothing is
			// selected.
			FillList(m_lFloors.IndexOf(oController.CurrentFloor));
			return ShowDialog();
		}

		void FillList(int nSelected)
		{
			m_lbFloors.Items.Clear();
			foreach (cFloorInfo oFloor in m_lFloors)
				m_lbFloors.Items.Add(oFloor.Name);
			if (nSelected >= 0 && nSelected < m_lFloors.Count)
				m_lbFloors.SelectedIndex = nSelected;
		}

		void Button_Click(object sender, EventArgs e)
		{
			int i = m_lbFloors.SelectedIndex;
			if (i < 0)
				return;
			cFloorInfo oFloor = m_lFloors[i];
			switch ((string)((Button)sender).Tag)
			{
				case "Up":
				case "Down":
					// For example, with index 2 selected, Up swaps it with index 1 and selects
					// index 1; a move past either end does nothing.
					int j = (string)((Button)sender).Tag == "Up" ? i - 1 : i + 1;
					if (j < 0 || j >= m_lFloors.Count)
						return;
					m_lFloors[i] = m_lFloors[j];
					m_lFloors[j] = oFloor;
					FillList(j);
					break;
				case "Rename":
					string sName = InputTextDlg.InputText(this, ResourceHelper.GetString("EnterNewHeightName"), Text, oFloor.Name, true);
					if (sName != null)
						oFloor.Name = sName;
					FillList(i);
					break;
				case "Remove":
					if (!oFloor.IsGeneral)
						m_lFloors.RemoveAt(i);
					// Keeps the same index selected, or the last row after the last row has been
					// removed.
					FillList(Math.Min(i, m_lFloors.Count - 1));
					break;
			}
		}
	}
}
