using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Forms
{
	/// <summary>
	/// Asks the user for a point or a displacement: X, Y and, for 3D, Z.
	/// </summary>
	public class PointDlg : Form
	{
		private TextBox[]	m_pCoords = new TextBox[3];
		private Button		cmdAccept = new Button();
		private Button		cmdCancel = new Button();

		private PointDlg(string sTitle, bool b3D, tPoint3D oPoint)
		{
			this.Text				= sTitle;
			this.ClientSize			= new Size(220, 136);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.MaximizeBox		= this.MinimizeBox = this.ShowInTaskbar = false;
			this.StartPosition		= FormStartPosition.CenterParent;
			double[] pValues = {oPoint.x, oPoint.y, oPoint.z};
			string[] pNames = {"X", "Y", "Z"};
			for(int i = 0; i < 3; i++)
			{
				Label oLabel = new Label();
				oLabel.Text = pNames[i];
				oLabel.Bounds = new Rectangle(8, 12 + 28 * i, 20, 20);
				m_pCoords[i] = new TextBox();
				m_pCoords[i].Bounds = new Rectangle(32, 8 + 28 * i, 180, 20);
				m_pCoords[i].Text = pValues[i].ToString(ClassHelper.EngCultureInfo);
				m_pCoords[i].Enabled = i < 2 || b3D;
				this.Controls.Add(oLabel);
				this.Controls.Add(m_pCoords[i]);
			}
			cmdAccept.Text			= "Aceptar";
			cmdAccept.DialogResult	= DialogResult.OK;
			cmdAccept.Bounds		= new Rectangle(56, 104, 75, 24);
			cmdCancel.Text			= "Cancelar";
			cmdCancel.DialogResult	= DialogResult.Cancel;
			cmdCancel.Bounds		= new Rectangle(137, 104, 75, 24);
			this.AcceptButton		= cmdAccept;
			this.CancelButton		= cmdCancel;
			this.Controls.AddRange(new Control[]{cmdAccept, cmdCancel});
		}

		private static DialogResult Input(string sTitle, bool b3D, ref tPoint3D oPoint)
		{
			using(PointDlg oDlg = new PointDlg(sTitle, b3D, oPoint))
			{
				DialogResult eResult = oDlg.ShowDialog();
				if(eResult == DialogResult.OK)
				{
					oPoint.x = ClassHelper.ToDouble(oDlg.m_pCoords[0].Text);
					oPoint.y = ClassHelper.ToDouble(oDlg.m_pCoords[1].Text);
					if(b3D) oPoint.z = ClassHelper.ToDouble(oDlg.m_pCoords[2].Text);
				}
				return eResult;
			}
		}

		public static DialogResult InputPoint(bool b3D, ref tPoint3D oPoint)
		{
			return Input("Punto", b3D, ref oPoint);
		}

		/// <summary>
		/// As InputPoint, with the point's reference system: this dialog offers no choice of
		/// system, so the point comes back in eInputSRS.
		/// </summary>
		public static DialogResult InputPoint(bool b3D, ref tPoint3D oPoint, int eInputSRS, out int eOutputSRS)
		{
			eOutputSRS = eInputSRS;
			return Input("Punto", b3D, ref oPoint);
		}

		public static DialogResult InputPoint(string sTitle, bool b3D, ref tPoint3D oPoint)
		{
			return Input(sTitle != null && sTitle.Length > 0 ? sTitle : "Punto", b3D, ref oPoint);
		}

		public static DialogResult InputDistance(bool b3D, ref tPoint3D oPoint)
		{
			return Input("Distancia", b3D, ref oPoint);
		}

		public static DialogResult InputDistance(string sTitle, bool b3D, ref tPoint3D oPoint)
		{
			return Input(sTitle, b3D, ref oPoint);
		}
	}
}
