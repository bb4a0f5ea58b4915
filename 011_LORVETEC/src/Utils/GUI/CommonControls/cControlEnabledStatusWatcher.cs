/*
 * Extender component that, for each control switched on through EnabledStatusWatch, copies that
 * control's Enabled value onto its child controls whenever the value changes. The watched list and
 * the EnabledChanged subscriptions are kept in step, and Dispose detaches all of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
	/// <summary>
	/// Proveedor de la propiedad EnabledStatusWatch: un control vigilado lleva su estado de
	/// habilitación a sus controles hijos cada vez que cambia.
	/// </summary>
	[ProvideProperty("EnabledStatusWatch", typeof(Control))]
	public class cControlEnabledStatusWatcher : Component, IExtenderProvider
	{
		private List<Control> m_lWatched = new List<Control>();

		public cControlEnabledStatusWatcher()
		{
		}

		public cControlEnabledStatusWatcher(IContainer oContainer) : this()
		{
			if (oContainer != null)
				oContainer.Add(this);
		}

		public bool CanExtend(object oExtendee)
		{
			return oExtendee is Control;
		}

		[DefaultValue(false)]
		public bool GetEnabledStatusWatch(Control oControl)
		{
			return m_lWatched.Contains(oControl);
		}

		public void SetEnabledStatusWatch(Control oControl, bool bWatch)
		{
			// Setting the current state again returns early, so a control is never listed or
			// subscribed twice.
			if (bWatch == m_lWatched.Contains(oControl))
				return;
			if (bWatch)
			{
				m_lWatched.Add(oControl);
				oControl.EnabledChanged += new EventHandler(oControl_EnabledChanged);
			}
			else
			{
				m_lWatched.Remove(oControl);
				// Removal works with a new delegate because delegates compare equal by target and
				// method.
				oControl.EnabledChanged -= new EventHandler(oControl_EnabledChanged);
			}
		}

		private void oControl_EnabledChanged(object sender, EventArgs e)
		{
			Control oControl = (Control)sender;
			// Only the immediate Controls collection is walked; deeper levels are reached only if
			// their own parent is watched too.
			foreach (Control oChild in oControl.Controls)
				oChild.Enabled = oControl.Enabled;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Control oControl in m_lWatched)
					oControl.EnabledChanged -= new EventHandler(oControl_EnabledChanged);
				m_lWatched.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
