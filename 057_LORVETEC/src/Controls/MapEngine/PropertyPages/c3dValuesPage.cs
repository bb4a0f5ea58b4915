using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Base de las páginas de propiedades de los objetos 3D: una fila (etiqueta y control) por
	/// valor, leído y escrito a través de su par get/set. Casillas para bool, listas para enum y
	/// valores fijos, botón de color para Color y texto (cultura inglesa) para lo demás.
	/// </summary>
	internal abstract class c3dValuesPage : IPropertyPage
	{
		protected delegate object Getter();
		protected delegate void Setter(object oValue);

		private class cRow
		{
			public Control Ctrl; public Type ValueType; public Getter Get; public Setter Set;
		}

		private string m_sTitle;
		private object m_oRefObject;
		private c3dWorkspace m_oWorkspace;
		private ArrayList m_oRows = new ArrayList();

		protected c3dValuesPage(string sTitle, object oRefObject, c3dWorkspace oWorkspace)
		{
			m_sTitle = sTitle;
			m_oRefObject = oRefObject;
			m_oWorkspace = oWorkspace;
			this.Size = new Size(360, 16);
		}

		/// <summary>Añade una fila; fnSet null la deja de solo lectura; pChoices da una lista editable.</summary>
		protected void AddRow(string sCaption, Type oType, Getter fnGet, Setter fnSet, params string[] pChoices)
		{
			int y = 8 + 28 * m_oRows.Count;
			Label oLabel = new Label();
			oLabel.Text = sCaption;
			oLabel.Bounds = new Rectangle(8, y + 4, 140, 20);
			cRow oRow = new cRow();
			if (oType == typeof(bool))
				oRow.Ctrl = new CheckBox();
			else if (oType.IsEnum || pChoices.Length > 0)
			{
				ComboBox oCombo = new ComboBox();
				oCombo.DropDownStyle = oType.IsEnum ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
				oCombo.Items.AddRange(oType.IsEnum ? Enum.GetNames(oType) : pChoices);
				oRow.Ctrl = oCombo;
			}
			else if (oType == typeof(Color))
			{
				Button oButton = new Button();
				oButton.FlatStyle = FlatStyle.Flat;
				oButton.Click += new EventHandler(OnColorClick);
				oRow.Ctrl = oButton;
			}
			else
				oRow.Ctrl = new TextBox();
			oRow.Ctrl.Bounds = new Rectangle(152, y, 196, 20);
			oRow.Ctrl.Enabled = fnSet != null;
			oRow.ValueType = oType; oRow.Get = fnGet; oRow.Set = fnSet;
			m_oRows.Add(oRow);
			this.Controls.Add(oLabel);
			this.Controls.Add(oRow.Ctrl);
			this.Height = y + 36;
		}

		private void OnColorClick(object sender, EventArgs e)
		{
			using (ColorDialog oDlg = new ColorDialog())
			{
				oDlg.Color = ((Control)sender).BackColor;
				if (oDlg.ShowDialog(this) == DialogResult.OK)
					((Control)sender).BackColor = oDlg.Color;
			}
		}

		private object ReadValue(cRow oRow)
		{
			if (oRow.Ctrl is CheckBox) return ((CheckBox)oRow.Ctrl).Checked;
			if (oRow.ValueType == typeof(Color)) return oRow.Ctrl.BackColor;
			if (oRow.ValueType.IsEnum) return Enum.Parse(oRow.ValueType, oRow.Ctrl.Text);
			return Convert.ChangeType(oRow.Ctrl.Text.Trim(), oRow.ValueType, ClassHelper.EngCultureInfo);
		}

		public override string GetTitle()
		{
			return m_sTitle;
		}

		public override void Initialize()
		{
			foreach (cRow oRow in m_oRows)
			{
				object oValue = oRow.Get();
				if (oRow.Ctrl is CheckBox) ((CheckBox)oRow.Ctrl).Checked = (bool)oValue;
				else if (oRow.ValueType == typeof(Color)) oRow.Ctrl.BackColor = (Color)oValue;
				else oRow.Ctrl.Text = Convert.ToString(oValue, ClassHelper.EngCultureInfo);
			}
		}

		public override bool IsDirty()
		{
			foreach (cRow oRow in m_oRows)
			{
				if (oRow.Set == null) continue;
				try
				{
					object oValue = ReadValue(oRow), oOld = oRow.Get();
					if (oRow.ValueType == typeof(Color) ? ((Color)oValue).ToArgb() != ((Color)oOld).ToArgb() : !oValue.Equals(oOld))
						return true;
				}
				catch (Exception)
				{
					return true;	// un valor mal escrito se señala al aplicar
				}
			}
			return false;
		}

		/// <summary>Escribe los valores cambiados y pide redibujar el mapa; un valor no válido lanza FormatException.</summary>
		public override void UpdateData()
		{
			foreach (cRow oRow in m_oRows)
			{
				if (oRow.Set == null) continue;
				object oValue = ReadValue(oRow);
				object oOld = oRow.Get();
				if (oRow.ValueType == typeof(Color) ? ((Color)oValue).ToArgb() != ((Color)oOld).ToArgb() : !oValue.Equals(oOld))
					oRow.Set(oValue);
			}
			if (m_oWorkspace != null)
				m_oWorkspace.NotifyInvalidate();
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			return m_oRefObject == oRefObject;
		}

		/// <summary>Color de un entero 0xRRGGBB.</summary>
		protected static Color ToColor(int iRGB)
		{
			return Color.FromArgb(255, Color.FromArgb(iRGB));
		}

		protected static int ToRGB(object oColor)
		{
			return ((Color)oColor).ToArgb() & 0xFFFFFF;
		}
	}
}
