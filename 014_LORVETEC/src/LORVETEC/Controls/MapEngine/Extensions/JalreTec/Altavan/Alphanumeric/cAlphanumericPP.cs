/*
 * Builds a property page of label and editor pairs for a list of property names of an object,
 * reading and writing the values by reflection. Bool properties get a check box and all others a
 * text box. Doubles are formatted and parsed with TextUtils, and other types go through Convert.
 * Any edit marks the page dirty, except while the page is filling itself from the object.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Utils;
using LORVETEC.Utils.GUI.PropertyPages;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric
{
	/// <summary>
	/// Página de los datos alfanuméricos de un objeto del croquis: una casilla por propiedad.
	/// Los cambios pasan al objeto con UpdateObject; CancelUpdate los descarta.
	/// </summary>
	internal class cAlphanumericPP : cPropertyPage
	{
		string[] m_aProperties;
		Control[] m_aEditors;

		/// <summary>
		/// Each name in aProperties must be a public property of the object's type, and its label
		/// shows the name exactly as given.
		/// </summary>
		protected cAlphanumericPP(object oObject, string sTitle, string[] aProperties)
		{
			Text = sTitle;
			m_aProperties = aProperties;
			m_aEditors = new Control[aProperties.Length];
			TableLayoutPanel oTable = new TableLayoutPanel();
			oTable.Dock = DockStyle.Fill;
			oTable.ColumnCount = 2;
			oTable.AutoScroll = true;
			for (int i = 0; i < aProperties.Length; i++)
			{
				Label oLabel = new Label();
				oLabel.Text = aProperties[i];
				oLabel.AutoSize = true;
				if (GetProperty(oObject, i).PropertyType == typeof(bool))
					m_aEditors[i] = new CheckBox();
				else
					m_aEditors[i] = new TextBox();
				m_aEditors[i].Width = 160;
				m_aEditors[i].TextChanged += new EventHandler(Editor_Changed);
				if (m_aEditors[i] is CheckBox)
					((CheckBox)m_aEditors[i]).CheckedChanged += new EventHandler(Editor_Changed);
				oTable.Controls.Add(oLabel, 0, i);
				oTable.Controls.Add(m_aEditors[i], 1, i);
			}
			Controls.Add(oTable);
			CurrentObject = oObject;
		}

		PropertyInfo GetProperty(object oObject, int i)
		{
			return oObject.GetType().GetProperty(m_aProperties[i]);
		}

		void Editor_Changed(object sender, EventArgs e)
		{
			// UpdatingDialog is set while values are being loaded, so filling the editors does not
			// count as a change.
			if (!UpdatingDialog)
				Dirty = true;
		}

		protected override void UpdateDialog_Internal()
		{
			for (int i = 0; i < m_aProperties.Length; i++)
			{
				object oValue = GetProperty(CurrentObject, i).GetValue(CurrentObject, null);
				if (m_aEditors[i] is CheckBox)
					((CheckBox)m_aEditors[i]).Checked = (bool)oValue;
				else if (oValue is double)
					m_aEditors[i].Text = TextUtils.ConvertToString((double)oValue, true);
				else
					m_aEditors[i].Text = Convert.ToString(oValue);
			}
		}

		public override void UpdateObject()
		{
			for (int i = 0; i < m_aProperties.Length; i++)
			{
				PropertyInfo oProperty = GetProperty(CurrentObject, i);
				object oValue;
				if (m_aEditors[i] is CheckBox)
					oValue = ((CheckBox)m_aEditors[i]).Checked;
				else if (oProperty.PropertyType == typeof(double))
					oValue = TextUtils.ConvertToDouble(m_aEditors[i].Text);
				else
					oValue = Convert.ChangeType(m_aEditors[i].Text, oProperty.PropertyType);
				oProperty.SetValue(CurrentObject, oValue, null);
			}
			// The base runs only after every property has been written.
			base.UpdateObject();
		}
	}

	internal class cFloorPP : cAlphanumericPP
	{
		/// <summary>
		/// Each subclass only fixes the object type, the page title and the properties shown, in
		/// display order.
		/// </summary>
		public cFloorPP(cAlphanumericInfo.cFloor oFloor)
			: base(oFloor, "Altura", new string[] { "Name", "Underground", "Mezzanine", "MezzanineHeightId", "Elevation" })
		{
		}
	}

	internal class cSubareaPP : cAlphanumericPP
	{
		public cSubareaPP(cAlphanumericInfo.cSubarea oSubarea)
			: base(oSubarea, "Subárea", new string[] { "Underground", "Surface", "OccupiedSurface", "Location", "RouteType", "RouteName", "RouteCode", "PostalCode" })
		{
		}
	}

	internal class cUrbanUnitPP : cAlphanumericPP
	{
		public cUrbanUnitPP(cAlphanumericInfo.cUrbanUnit oUrbanUnit)
			: base(oUrbanUnit, "Unidad urbana", new string[] { "DestUseCode", "Surface", "ClosedSurface", "SurfaceED", "Class", "ConstructionType", "FloorPostalCode", "HeightTypeCode", "AccessLevels" })
		{
		}
	}
}
