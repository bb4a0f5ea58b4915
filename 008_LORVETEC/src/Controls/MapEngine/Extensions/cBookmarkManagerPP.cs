/*
 * Property page that edits the size and color of a bookmark manager's point symbol. Initialize
 * copies the symbol into the spin box and the color button's background, and any change the user
 * makes sets a dirty flag. UpdateData writes both values back to the symbol, while CancelData only
 * clears the flag and leaves the symbol as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Página de configuración del gestor de marcadores: el símbolo (tamaño y color) con que se
	/// marcan los puntos de los marcadores en el mapa.
	/// </summary>
	internal class cBookmarkManagerPP : IPropertyPage
	{
		private cBookmarkManager m_oManager;
		private NumericUpDown numWidth = new NumericUpDown();
		private Button btnColor = new Button();
		private bool m_bDirty = false;

		public cBookmarkManagerPP(cBookmarkManager oManager)
		{
			m_oManager = oManager;
			Label lblWidth = new Label();
			lblWidth.Text = ResourceHelper.GetString("BookmarkManagerPP.Width");
			lblWidth.SetBounds(8, 12, 120, 20);
			numWidth.SetBounds(136, 10, 60, 20);
			// The range 1 to 255 lets UpdateData cast the value to byte without loss.
			numWidth.Minimum = 1;
			numWidth.Maximum = 255;
			numWidth.ValueChanged += delegate { m_bDirty = true; };
			Label lblColor = new Label();
			lblColor.Text = ResourceHelper.GetString("BookmarkManagerPP.Color");
			lblColor.SetBounds(8, 42, 120, 20);
			btnColor.SetBounds(136, 38, 60, 24);
			btnColor.Click += new EventHandler(btnColor_Click);
			Controls.AddRange(new Control[] { lblWidth, numWidth, lblColor, btnColor });
			Size = new Size(320, 200);
		}

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		public override void Initialize()
		{
			// Raised to at least 1 because the spin box rejects values below its Minimum; the
			// ValueChanged this assignment fires is why the flag is cleared afterwards.
			numWidth.Value = Math.Max((int)m_oManager.m_oBookmarkPointSymbol.Width, 1);
			btnColor.BackColor = System.ClassHelper.RgbToArgb(m_oManager.m_oBookmarkPointSymbol.Color);
			m_bDirty = false;
		}

		public override bool IsDirty()
		{
			return m_bDirty;
		}

		public override void UpdateData()
		{
			m_oManager.m_oBookmarkPointSymbol.Width = (byte)numWidth.Value;
			m_oManager.m_oBookmarkPointSymbol.Color = System.ClassHelper.ToRGB(btnColor.BackColor);
			m_bDirty = false;
		}

		public override void CancelData()
		{
			m_bDirty = false;
		}

		public override bool HandleObject(object oRefObject)
		{
			return oRefObject == m_oManager;
		}

		private void btnColor_Click(object sender, EventArgs e)
		{
			ColorDialog oDlg = new ColorDialog();
			oDlg.Color = btnColor.BackColor;
			// The page becomes dirty only when OK is chosen with a color that differs from the
			// current one.
			if (oDlg.ShowDialog(this) == DialogResult.OK && oDlg.Color != btnColor.BackColor)
			{
				btnColor.BackColor = oDlg.Color;
				m_bDirty = true;
			}
		}
	}
}
