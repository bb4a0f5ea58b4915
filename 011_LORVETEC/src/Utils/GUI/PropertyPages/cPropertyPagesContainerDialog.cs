/*
 * Provides a form that hosts a property-pages container filling its client area. It shows the form
 * modally or modelessly for an object, a single page or a list of pages. Each Show and ShowDialog
 * overload loads the pages into the container before displaying, and the IntPtr overloads first
 * make the given native window the form's parent. The container's OK and Cancel events clear the
 * container and close the form with the matching DialogResult, subject to CloseOnOK and
 * CloseOnCancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;
using LORVETEC.Graphics.Win32;

namespace LORVETEC.Utils.GUI.PropertyPages
{
	public class cPropertyPagesContainerDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private cPropertyPagesContainer m_oPropPagesContainer;
		/// <summary>
		/// When false, OK leaves the form open.
		/// </summary>
		private bool m_bCloseOnOK = true;
		/// <summary>
		/// When false, Cancel closes the form only if the pages are not dirty.
		/// </summary>
		private bool m_bCloseOnCancel = true;

		#region Constructor and destructor

		public cPropertyPagesContainerDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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

		#endregion

		#region Properties

		public bool CloseOnOK
		{
			get
			{
				return m_bCloseOnOK;
			}
			set
			{
				m_bCloseOnOK = value;
			}
		}

		public bool CloseOnCancel
		{
			get
			{
				return m_bCloseOnCancel;
			}
			set
			{
				m_bCloseOnCancel = value;
			}
		}

		#endregion

		#region Show dialog

		public DialogResult ShowDialog(IWin32Window oOwner, object oObj)
		{
			m_oPropPagesContainer.SetPropertyPages(oObj);

			return ShowDialog(oOwner);
		}

		/// <summary>
		/// The context is passed through to the container, which chooses pages for the object with
		/// it.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window oOwner, object oObj, ePropertyPageContext oContext)
		{
			m_oPropPagesContainer.SetPropertyPages(oObj, oContext);

			return ShowDialog(oOwner);
		}

		public void Show(object oObj)
		{
			m_oPropPagesContainer.SetPropertyPages(oObj);
			
			Show();
		}

		public void Show(cPropertyPage oPropPage)
		{
			m_oPropPagesContainer.SetPropertyPages(oPropPage);
			
			Show();
		}

		public void Show(List<cPropertyPage> lPropPages)
		{
			m_oPropPagesContainer.SetPropertyPages(lPropPages);
			
			Show();
		}

		public void Show(IntPtr hParent, object oObj)
		{
			// The native parent is set before the pages are loaded and the form is shown.
			Win32.SetWin32Parent(hParent, this);
			m_oPropPagesContainer.SetPropertyPages(oObj);
			
			Show();
		}

		public void Show(IntPtr hParent, cPropertyPage oPropPage)
		{
			Win32.SetWin32Parent(hParent, this);

			m_oPropPagesContainer.SetPropertyPages(oPropPage);
			Show();
		}

		public void Show(IntPtr hParent, List<cPropertyPage> lPropPages)
		{
			Win32.SetWin32Parent(hParent, this);

			m_oPropPagesContainer.SetPropertyPages(lPropPages);
			Show();
		}

		#endregion

		#region Events

		private void m_oPropPagesContainer_OnOk(object sender, System.EventArgs e)
		{
			if (m_bCloseOnOK)
			{
				// DialogResult is set before Close, so a ShowDialog caller receives OK. If
				// CloseOnOK is false, nothing changes here.
				DialogResult = DialogResult.OK;
				m_oPropPagesContainer.Clear();
				Close();
			}
		}
	
		private void m_oPropPagesContainer_OnCancel(object sender, bool bDirty)
		{
			// The form stays open only when CloseOnCancel is false and bDirty is true. For
			// example, CloseOnCancel false with a clean page still closes.
			bool bClose = true;
			if (!m_bCloseOnCancel)
			{
				if (bDirty)
					bClose = false;
			}
			if (bClose)
			{
				DialogResult = DialogResult.Cancel;
				m_oPropPagesContainer.Clear();
				Close();
			}
		}

		#endregion

		#region Misc

		/// <summary>
		/// Exposes the hosted container so callers can configure it or read its pages.
		/// </summary>
		public cPropertyPagesContainer PropertyPagesContainer
		{
			get{return m_oPropPagesContainer;}
		}

		#endregion

		#region Generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cPropertyPagesContainerDialog));
			this.m_oPropPagesContainer = new cPropertyPagesContainer();
			this.SuspendLayout();
			// 
			// m_oPropPagesContainer
			// 
			this.m_oPropPagesContainer.AdoptPagesSize = true;
			this.m_oPropPagesContainer.Dirty = false;
			this.m_oPropPagesContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPropPagesContainer.Image = ((System.Drawing.Image)(resources.GetObject("m_oPropPagesContainer.Image")));
			this.m_oPropPagesContainer.Location = new System.Drawing.Point(0, 0);
			this.m_oPropPagesContainer.Name = "m_oPropPagesContainer";
			this.m_oPropPagesContainer.NonDirtyCancelText = "Cerrar";
			this.m_oPropPagesContainer.Size = new System.Drawing.Size(589, 420);
			this.m_oPropPagesContainer.TabIndex = 0;
			this.m_oPropPagesContainer.OnOk += new System.EventHandler(this.m_oPropPagesContainer_OnOk);
			this.m_oPropPagesContainer.OnCancel += new LORVETEC.Utils.GUI.PropertyPages.cPropertyPagesContainer.CancelEventHandler(this.m_oPropPagesContainer_OnCancel);
			// 
			// cPropertyPagesContainerDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(589, 420);
			this.Controls.Add(this.m_oPropPagesContainer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "cPropertyPagesContainerDialog";
			this.Text = "Propiedades ...";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
