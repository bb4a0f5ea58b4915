/*
 * Property page with a single check box that mirrors the sorter's InverseOrder parameter, stored
 * as 0 or 1. Initialize copies the parameter into the box, UpdateData writes the box back, IsDirty
 * compares the two, and CancelData leaves the parameter untouched.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Description résumée de cGpcSorterPage.
	/// </summary>
	internal class cGpcSorterPage : IPropertyPage
	{
		private System.Windows.Forms.CheckBox chkInverseOrder;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components;

		protected cGpcSorter	m_oRefObject;

		#region Constructor and Dispose
		public cGpcSorterPage(cGpcSorter oRefObject)
		{
            // Takes effect only if ResourceHelper has no manager yet.
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
			

			//
			// Requis pour la prise en charge du concepteur Windows Forms
			//
			InitializeComponent();

			m_oRefObject = oRefObject;
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Code généré par le Concepteur Windows Forms
		/// <summary>
		/// Layout and texts come from this page's own embedded resources, a table separate from
		/// ResourceHelper's strings.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcSorterPage));
			this.chkInverseOrder = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chkInverseOrder
			// 
			this.chkInverseOrder.AccessibleDescription = resources.GetString("chkInverseOrder.AccessibleDescription");
			this.chkInverseOrder.AccessibleName = resources.GetString("chkInverseOrder.AccessibleName");
			this.chkInverseOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkInverseOrder.Anchor")));
			this.chkInverseOrder.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkInverseOrder.Appearance")));
			this.chkInverseOrder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkInverseOrder.BackgroundImage")));
			this.chkInverseOrder.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkInverseOrder.CheckAlign")));
			this.chkInverseOrder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkInverseOrder.Dock")));
			this.chkInverseOrder.Enabled = ((bool)(resources.GetObject("chkInverseOrder.Enabled")));
			this.chkInverseOrder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkInverseOrder.FlatStyle")));
			this.chkInverseOrder.Font = ((System.Drawing.Font)(resources.GetObject("chkInverseOrder.Font")));
			this.chkInverseOrder.Image = ((System.Drawing.Image)(resources.GetObject("chkInverseOrder.Image")));
			this.chkInverseOrder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkInverseOrder.ImageAlign")));
			this.chkInverseOrder.ImageIndex = ((int)(resources.GetObject("chkInverseOrder.ImageIndex")));
			this.chkInverseOrder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkInverseOrder.ImeMode")));
			this.chkInverseOrder.Location = ((System.Drawing.Point)(resources.GetObject("chkInverseOrder.Location")));
			this.chkInverseOrder.Name = "chkInverseOrder";
			this.chkInverseOrder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkInverseOrder.RightToLeft")));
			this.chkInverseOrder.Size = ((System.Drawing.Size)(resources.GetObject("chkInverseOrder.Size")));
			this.chkInverseOrder.TabIndex = ((int)(resources.GetObject("chkInverseOrder.TabIndex")));
			this.chkInverseOrder.Text = resources.GetString("chkInverseOrder.Text");
			this.chkInverseOrder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkInverseOrder.TextAlign")));
			this.chkInverseOrder.Visible = ((bool)(resources.GetObject("chkInverseOrder.Visible")));
			// 
			// cGpcSorterPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkInverseOrder);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcSorterPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion

		#region public override functions
		public override string GetTitle()
		{
            return ResourceHelper.GetString("Application.Description");
		}

		public override bool IsDirty()
		{
			cProperty oProperty;

			oProperty = m_oRefObject.GetParameter("InverseOrder");
			if (oProperty != null)
			{				
				// Dirty when the stored value differs from the box's 0 or 1; a missing parameter
				// always counts as dirty.
				return (Convert.ToInt32(oProperty.Value) != ((this.chkInverseOrder.Checked) ? 1 : 0));
			}

			return true;
		}

		public override void Initialize()
		{
			if (m_oRefObject == null)
				return;

			this.chkInverseOrder.Checked = (Convert.ToInt32(m_oRefObject.GetParameter("InverseOrder").Value) != 0);
		}

		public override void UpdateData()
		{
			if (m_oRefObject == null)
				return;

			m_oRefObject.GetParameter("InverseOrder").Value = ((this.chkInverseOrder.Checked) ? 1 : 0);
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(Object oRefObject)
		{
			// Matches by reference to the sorter this page was built for.
			return (m_oRefObject == oRefObject) ? true : false;
		}

		#endregion
	}
}
