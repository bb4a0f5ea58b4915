/*
 * Provides the property page for cGpcGeneralizer's four parameters, built from localized
 * resources. Initialize copies the parameter values into the controls, and UpdateData writes the
 * controls back. IsDirty compares the two sides using the same rules as UpdateData. The
 * shared-points checkbox is enabled only while shared elements is checked, and a disabled points
 * box counts as 0.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	internal class cGpcGeneralizerPage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.ComboBox lstGnMethods;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.TextBox txtTolerance;
		private System.Windows.Forms.CheckBox chkCheckElmShared;
		private System.Windows.Forms.CheckBox chkCheckPntShared;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The generalizer whose parameters this page reads and writes; HandleObject matches
		/// against it by reference.
		/// </summary>
		protected LORVETEC.Graphics.GeomEngine.GpcPrograms.cGpcGeneralizer m_oRefObject;

		public cGpcGeneralizerPage(LORVETEC.Graphics.GeomEngine.GpcPrograms.cGpcGeneralizer oRefObject) 
		{
			//
			// Required for Windows Form Designer support
			//
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
			InitializeComponent();
			m_oRefObject = oRefObject;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region IPropertyPage Members

		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.PromptData");
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcGeneralizerPage));
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.lstGnMethods = new System.Windows.Forms.ComboBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.txtTolerance = new System.Windows.Forms.TextBox();
			this.chkCheckElmShared = new System.Windows.Forms.CheckBox();
			this.chkCheckPntShared = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblCaption1
			// 
			this.lblCaption1.AccessibleDescription = resources.GetString("lblCaption1.AccessibleDescription");
			this.lblCaption1.AccessibleName = resources.GetString("lblCaption1.AccessibleName");
			this.lblCaption1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption1.Anchor")));
			this.lblCaption1.AutoSize = ((bool)(resources.GetObject("lblCaption1.AutoSize")));
			this.lblCaption1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption1.Dock")));
			this.lblCaption1.Enabled = ((bool)(resources.GetObject("lblCaption1.Enabled")));
			this.lblCaption1.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption1.Font")));
			this.lblCaption1.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption1.Image")));
			this.lblCaption1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption1.ImageAlign")));
			this.lblCaption1.ImageIndex = ((int)(resources.GetObject("lblCaption1.ImageIndex")));
			this.lblCaption1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption1.ImeMode")));
			this.lblCaption1.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption1.Location")));
			this.lblCaption1.Name = "lblCaption1";
			this.lblCaption1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption1.RightToLeft")));
			this.lblCaption1.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption1.Size")));
			this.lblCaption1.TabIndex = ((int)(resources.GetObject("lblCaption1.TabIndex")));
			this.lblCaption1.Text = resources.GetString("lblCaption1.Text");
			this.lblCaption1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption1.TextAlign")));
			this.lblCaption1.Visible = ((bool)(resources.GetObject("lblCaption1.Visible")));
			// 
			// lstGnMethods
			// 
			this.lstGnMethods.AccessibleDescription = resources.GetString("lstGnMethods.AccessibleDescription");
			this.lstGnMethods.AccessibleName = resources.GetString("lstGnMethods.AccessibleName");
			this.lstGnMethods.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstGnMethods.Anchor")));
			this.lstGnMethods.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstGnMethods.BackgroundImage")));
			this.lstGnMethods.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstGnMethods.Dock")));
			this.lstGnMethods.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstGnMethods.Enabled = ((bool)(resources.GetObject("lstGnMethods.Enabled")));
			this.lstGnMethods.Font = ((System.Drawing.Font)(resources.GetObject("lstGnMethods.Font")));
			this.lstGnMethods.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstGnMethods.ImeMode")));
			this.lstGnMethods.IntegralHeight = ((bool)(resources.GetObject("lstGnMethods.IntegralHeight")));
			this.lstGnMethods.ItemHeight = ((int)(resources.GetObject("lstGnMethods.ItemHeight")));
			this.lstGnMethods.Items.AddRange(new object[] {
															   resources.GetString("lstGnMethods.Items"),
															   resources.GetString("lstGnMethods.Items1"),
															   resources.GetString("lstGnMethods.Items2")});
			this.lstGnMethods.Location = ((System.Drawing.Point)(resources.GetObject("lstGnMethods.Location")));
			this.lstGnMethods.MaxDropDownItems = ((int)(resources.GetObject("lstGnMethods.MaxDropDownItems")));
			this.lstGnMethods.MaxLength = ((int)(resources.GetObject("lstGnMethods.MaxLength")));
			this.lstGnMethods.Name = "lstGnMethods";
			this.lstGnMethods.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstGnMethods.RightToLeft")));
			this.lstGnMethods.Size = ((System.Drawing.Size)(resources.GetObject("lstGnMethods.Size")));
			this.lstGnMethods.TabIndex = ((int)(resources.GetObject("lstGnMethods.TabIndex")));
			this.lstGnMethods.Text = resources.GetString("lstGnMethods.Text");
			this.lstGnMethods.Visible = ((bool)(resources.GetObject("lstGnMethods.Visible")));
			// 
			// lblCaption2
			// 
			this.lblCaption2.AccessibleDescription = resources.GetString("lblCaption2.AccessibleDescription");
			this.lblCaption2.AccessibleName = resources.GetString("lblCaption2.AccessibleName");
			this.lblCaption2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption2.Anchor")));
			this.lblCaption2.AutoSize = ((bool)(resources.GetObject("lblCaption2.AutoSize")));
			this.lblCaption2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption2.Dock")));
			this.lblCaption2.Enabled = ((bool)(resources.GetObject("lblCaption2.Enabled")));
			this.lblCaption2.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption2.Font")));
			this.lblCaption2.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption2.Image")));
			this.lblCaption2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption2.ImageAlign")));
			this.lblCaption2.ImageIndex = ((int)(resources.GetObject("lblCaption2.ImageIndex")));
			this.lblCaption2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption2.ImeMode")));
			this.lblCaption2.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption2.Location")));
			this.lblCaption2.Name = "lblCaption2";
			this.lblCaption2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption2.RightToLeft")));
			this.lblCaption2.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption2.Size")));
			this.lblCaption2.TabIndex = ((int)(resources.GetObject("lblCaption2.TabIndex")));
			this.lblCaption2.Text = resources.GetString("lblCaption2.Text");
			this.lblCaption2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption2.TextAlign")));
			this.lblCaption2.Visible = ((bool)(resources.GetObject("lblCaption2.Visible")));
			// 
			// txtTolerance
			// 
			this.txtTolerance.AccessibleDescription = resources.GetString("txtTolerance.AccessibleDescription");
			this.txtTolerance.AccessibleName = resources.GetString("txtTolerance.AccessibleName");
			this.txtTolerance.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtTolerance.Anchor")));
			this.txtTolerance.AutoSize = ((bool)(resources.GetObject("txtTolerance.AutoSize")));
			this.txtTolerance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtTolerance.BackgroundImage")));
			this.txtTolerance.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtTolerance.Dock")));
			this.txtTolerance.Enabled = ((bool)(resources.GetObject("txtTolerance.Enabled")));
			this.txtTolerance.Font = ((System.Drawing.Font)(resources.GetObject("txtTolerance.Font")));
			this.txtTolerance.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtTolerance.ImeMode")));
			this.txtTolerance.Location = ((System.Drawing.Point)(resources.GetObject("txtTolerance.Location")));
			this.txtTolerance.MaxLength = ((int)(resources.GetObject("txtTolerance.MaxLength")));
			this.txtTolerance.Multiline = ((bool)(resources.GetObject("txtTolerance.Multiline")));
			this.txtTolerance.Name = "txtTolerance";
			this.txtTolerance.PasswordChar = ((char)(resources.GetObject("txtTolerance.PasswordChar")));
			this.txtTolerance.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtTolerance.RightToLeft")));
			this.txtTolerance.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtTolerance.ScrollBars")));
			this.txtTolerance.Size = ((System.Drawing.Size)(resources.GetObject("txtTolerance.Size")));
			this.txtTolerance.TabIndex = ((int)(resources.GetObject("txtTolerance.TabIndex")));
			this.txtTolerance.Text = resources.GetString("txtTolerance.Text");
			this.txtTolerance.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtTolerance.TextAlign")));
			this.txtTolerance.Visible = ((bool)(resources.GetObject("txtTolerance.Visible")));
			this.txtTolerance.WordWrap = ((bool)(resources.GetObject("txtTolerance.WordWrap")));
			// 
			// chkCheckElmShared
			// 
			this.chkCheckElmShared.AccessibleDescription = resources.GetString("chkCheckElmShared.AccessibleDescription");
			this.chkCheckElmShared.AccessibleName = resources.GetString("chkCheckElmShared.AccessibleName");
			this.chkCheckElmShared.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkCheckElmShared.Anchor")));
			this.chkCheckElmShared.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkCheckElmShared.Appearance")));
			this.chkCheckElmShared.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkCheckElmShared.BackgroundImage")));
			this.chkCheckElmShared.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckElmShared.CheckAlign")));
			this.chkCheckElmShared.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkCheckElmShared.Dock")));
			this.chkCheckElmShared.Enabled = ((bool)(resources.GetObject("chkCheckElmShared.Enabled")));
			this.chkCheckElmShared.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkCheckElmShared.FlatStyle")));
			this.chkCheckElmShared.Font = ((System.Drawing.Font)(resources.GetObject("chkCheckElmShared.Font")));
			this.chkCheckElmShared.Image = ((System.Drawing.Image)(resources.GetObject("chkCheckElmShared.Image")));
			this.chkCheckElmShared.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckElmShared.ImageAlign")));
			this.chkCheckElmShared.ImageIndex = ((int)(resources.GetObject("chkCheckElmShared.ImageIndex")));
			this.chkCheckElmShared.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkCheckElmShared.ImeMode")));
			this.chkCheckElmShared.Location = ((System.Drawing.Point)(resources.GetObject("chkCheckElmShared.Location")));
			this.chkCheckElmShared.Name = "chkCheckElmShared";
			this.chkCheckElmShared.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkCheckElmShared.RightToLeft")));
			this.chkCheckElmShared.Size = ((System.Drawing.Size)(resources.GetObject("chkCheckElmShared.Size")));
			this.chkCheckElmShared.TabIndex = ((int)(resources.GetObject("chkCheckElmShared.TabIndex")));
			this.chkCheckElmShared.Text = resources.GetString("chkCheckElmShared.Text");
			this.chkCheckElmShared.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckElmShared.TextAlign")));
			this.chkCheckElmShared.Visible = ((bool)(resources.GetObject("chkCheckElmShared.Visible")));
			this.chkCheckElmShared.CheckedChanged += new System.EventHandler(this.chkCheckElmShared_CheckedChanged);
			// 
			// chkCheckPntShared
			// 
			this.chkCheckPntShared.AccessibleDescription = resources.GetString("chkCheckPntShared.AccessibleDescription");
			this.chkCheckPntShared.AccessibleName = resources.GetString("chkCheckPntShared.AccessibleName");
			this.chkCheckPntShared.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkCheckPntShared.Anchor")));
			this.chkCheckPntShared.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkCheckPntShared.Appearance")));
			this.chkCheckPntShared.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkCheckPntShared.BackgroundImage")));
			this.chkCheckPntShared.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckPntShared.CheckAlign")));
			this.chkCheckPntShared.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkCheckPntShared.Dock")));
			this.chkCheckPntShared.Enabled = ((bool)(resources.GetObject("chkCheckPntShared.Enabled")));
			this.chkCheckPntShared.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkCheckPntShared.FlatStyle")));
			this.chkCheckPntShared.Font = ((System.Drawing.Font)(resources.GetObject("chkCheckPntShared.Font")));
			this.chkCheckPntShared.Image = ((System.Drawing.Image)(resources.GetObject("chkCheckPntShared.Image")));
			this.chkCheckPntShared.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckPntShared.ImageAlign")));
			this.chkCheckPntShared.ImageIndex = ((int)(resources.GetObject("chkCheckPntShared.ImageIndex")));
			this.chkCheckPntShared.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkCheckPntShared.ImeMode")));
			this.chkCheckPntShared.Location = ((System.Drawing.Point)(resources.GetObject("chkCheckPntShared.Location")));
			this.chkCheckPntShared.Name = "chkCheckPntShared";
			this.chkCheckPntShared.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkCheckPntShared.RightToLeft")));
			this.chkCheckPntShared.Size = ((System.Drawing.Size)(resources.GetObject("chkCheckPntShared.Size")));
			this.chkCheckPntShared.TabIndex = ((int)(resources.GetObject("chkCheckPntShared.TabIndex")));
			this.chkCheckPntShared.Text = resources.GetString("chkCheckPntShared.Text");
			this.chkCheckPntShared.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkCheckPntShared.TextAlign")));
			this.chkCheckPntShared.Visible = ((bool)(resources.GetObject("chkCheckPntShared.Visible")));
			// 
			// cGpcGeneralizerPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.chkCheckPntShared);
			this.Controls.Add(this.chkCheckElmShared);
			this.Controls.Add(this.txtTolerance);
			this.Controls.Add(this.lblCaption2);
			this.Controls.Add(this.lstGnMethods);
			this.Controls.Add(this.lblCaption1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGpcGeneralizerPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Returns true at the first parameter that differs from its control. For example, if
		/// stored CheckSharedPoints is 1 but shared elements is unchecked, the points box is
		/// disabled, so it reads as 0 and the page is dirty.
		/// </summary>
		public override bool IsDirty()
		{
			LORVETEC.Graphics.GeomEngine.cProperty oProperty1 = m_oRefObject.GetParameter("GnMethod");
			LORVETEC.Graphics.GeomEngine.cProperty oProperty2 = m_oRefObject.GetParameter("Tolerance");
			LORVETEC.Graphics.GeomEngine.cProperty oProperty3 = m_oRefObject.GetParameter("CheckSharedElements");
			LORVETEC.Graphics.GeomEngine.cProperty oProperty4 = m_oRefObject.GetParameter("CheckSharedPoints");

			// Test for discrepancies
			if (((int)oProperty1.Value != lstGnMethods.SelectedIndex) || 
				((double)oProperty2.Value != System.ClassHelper.ToDouble(txtTolerance.Text)) || 
				((int)oProperty3.Value != (chkCheckElmShared.Checked? 1: 0)) ||
				((int)oProperty4.Value != ((chkCheckPntShared.Enabled && chkCheckPntShared.Checked)? 1: 0))) return true;
			return false;
		}

		public override void Initialize()
		{
			if (m_oRefObject == null) return;

			// The combo position is the GnMethod value itself, which cGpcGeneralizer casts to
			// eGeneralizingModes, so the list's item order must follow that numbering.
			lstGnMethods.SelectedIndex = (int)m_oRefObject.GetParameter("GnMethod").Value; 
			txtTolerance.Text = Convert.ToString(m_oRefObject.GetParameter("Tolerance").Value);
			// The elements box is set before the points box, so its CheckedChanged handler, which
			// fires only on a change, updates the points box's Enabled state first.
			chkCheckElmShared.Checked = (Convert.ToInt32(m_oRefObject.GetParameter("CheckSharedElements").Value) != 0);
			chkCheckPntShared.Checked = (Convert.ToInt32(m_oRefObject.GetParameter("CheckSharedPoints").Value) != 0);
		}

		public override void UpdateData()
		{
			if (m_oRefObject == null) return;

			// Update the parameters
			m_oRefObject.GetParameter("GnMethod").Value = lstGnMethods.SelectedIndex;
			m_oRefObject.GetParameter("Tolerance").Value = System.ClassHelper.ToDouble(txtTolerance.Text);
			m_oRefObject.GetParameter("CheckSharedElements").Value = chkCheckElmShared.Checked? 1: 0;
			// A checked but disabled points box is saved as 0, matching CheckBruteElement, which
			// uses that flag only when shared elements is on.
			m_oRefObject.GetParameter("CheckSharedPoints").Value = (chkCheckPntShared.Enabled && chkCheckPntShared.Checked)? 1: 0;
		}

		/// <summary>
		/// Nothing to undo, since parameters change only in UpdateData.
		/// </summary>
		public override void CancelData()
		{
		}

		#endregion

		private void chkCheckElmShared_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ties the points option to the elements option, because the points flag has effect
			// only in the shared-elements branch of CheckBruteElement.
			chkCheckPntShared.Enabled = chkCheckElmShared.Checked;
		}

		public override bool HandleObject(object oRefObject)
		{
			return (m_oRefObject == oRefObject);
		}
	}
}
