/*
 * Shows one ECF catalogue in a property sheet by filling the page with a cEcfConfigurationCtrl.
 * The page keeps the catalogue only so that HandleObject can recognise it, and its edit hooks do
 * nothing.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Property page that shows an ECF catalogue's features (cEcfConfigurationCtrl); the
	/// catalogue is read only here.
	/// </summary>
	internal class cEcfConfigurationPage : IPropertyPage
	{
		private cEcfConfiguration m_oEcfConfiguration;

		public cEcfConfigurationPage(cEcfConfiguration oEcfConfiguration)
		{
			m_oEcfConfiguration = oEcfConfiguration;
			this.Size = new System.Drawing.Size(360, 280);
			cEcfConfigurationCtrl oCtrl = new cEcfConfigurationCtrl(oEcfConfiguration, null);
			oCtrl.Dock = DockStyle.Fill;
			this.Controls.Add(oCtrl);
		}

		public override string GetTitle()
		{
			return "Catálogo";
		}

		public override void Initialize()
		{
		}

		public override bool IsDirty()
		{
			// Nothing is edited here, so the page never reports changes.
			return false;
		}

		public override void UpdateData()
		{
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Both sides are compared as references, so the page claims only the object it was
			// built with.
			return m_oEcfConfiguration == oRefObject;
		}
	}
}
