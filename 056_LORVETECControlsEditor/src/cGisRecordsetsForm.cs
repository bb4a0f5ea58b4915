/*
 * A dockable panel that hosts a cGisRecordsetsCtrl and reacts to its recordset events using the
 * application passed to the constructor. Both handlers walk the application's documents, stop at
 * the first document whose Recordsets contains the given recordset and has views, and then act on
 * every view's map window. OnChangeCurrentRecordset selects the recordset's elements in those
 * views. OnRemoveRecordset clears their selection, but only when the control reports that the last
 * recordset was removed. The control's description frame is hidden at construction, and closing
 * the panel hides it rather than destroying it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Descripción breve de cGisRecordsetsForm.
	/// </summary>
	internal class cGisRecordsetsForm : DockContent
	{
		private System.ComponentModel.IContainer components;
		private cGisRecordsetsCtrl m_oGisRecordsets;
		/// <summary>
		/// May be null, and both handlers then do nothing, because each one checks it before
		/// walking Documents.
		/// </summary>
		internal IApplication	mi_Application;

		public cGisRecordsetsForm(IApplication oApplication)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
            
			this.mi_Application = oApplication;
            // This must follow InitializeComponent, since m_oGisRecordsets is only created there.
            this.m_oGisRecordsets.ShowDescriptionFrame(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGisRecordsetsForm));
			this.m_oGisRecordsets = new cGisRecordsetsCtrl();
			this.SuspendLayout();
			// 
			// m_oGisRecordsets
			// 
			this.m_oGisRecordsets.AccessibleDescription = resources.GetString("m_oGisRecordsets.AccessibleDescription");
			this.m_oGisRecordsets.AccessibleName = resources.GetString("m_oGisRecordsets.AccessibleName");
			this.m_oGisRecordsets.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_oGisRecordsets.Anchor")));
			this.m_oGisRecordsets.AutoScroll = ((bool)(resources.GetObject("m_oGisRecordsets.AutoScroll")));
			this.m_oGisRecordsets.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_oGisRecordsets.AutoScrollMargin")));
			this.m_oGisRecordsets.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_oGisRecordsets.AutoScrollMinSize")));
			this.m_oGisRecordsets.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.m_oGisRecordsets.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_oGisRecordsets.BackgroundImage")));
			this.m_oGisRecordsets.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_oGisRecordsets.Dock")));
			this.m_oGisRecordsets.Enabled = ((bool)(resources.GetObject("m_oGisRecordsets.Enabled")));
			this.m_oGisRecordsets.Font = ((System.Drawing.Font)(resources.GetObject("m_oGisRecordsets.Font")));
			this.m_oGisRecordsets.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_oGisRecordsets.ImeMode")));
			this.m_oGisRecordsets.Location = ((System.Drawing.Point)(resources.GetObject("m_oGisRecordsets.Location")));
			this.m_oGisRecordsets.Name = "m_oGisRecordsets";
			this.m_oGisRecordsets.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_oGisRecordsets.RightToLeft")));
			this.m_oGisRecordsets.Size = ((System.Drawing.Size)(resources.GetObject("m_oGisRecordsets.Size")));
			this.m_oGisRecordsets.TabIndex = ((int)(resources.GetObject("m_oGisRecordsets.TabIndex")));
			this.m_oGisRecordsets.Visible = ((bool)(resources.GetObject("m_oGisRecordsets.Visible")));
			this.m_oGisRecordsets.OnRemoveRecordset += new cGisRecordsetsCtrl.RemoveRecordsetEventHandler(this.OnRemoveRecordset);
			// 
			// cGisRecordsetsForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_oGisRecordsets);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockTop | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cGisRecordsetsForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowHint = LORVETEC.Controls.WinFormsUI.DockState.Float;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

        #region Properties
		internal IApplication Application
		{
			get { return this.mi_Application; }
		}
        internal cGisRecordsetsCtrl RecordsetExplorer
        {
            get { return this.m_oGisRecordsets; }
        }
        #endregion

		#region Methods
		private void OnChangeCurrentRecordset(IMemRecordset oRecordset)
		{
			if (this.mi_Application != null)
			{
				// Buscamos primero la view
				foreach (cDocument oDocument in this.mi_Application.Documents)
				{
					// IndexOf returns -1 when this document does not own the recordset, so the
					// search moves on to the next document.
					if (oDocument.Recordsets.IndexOf(oRecordset) != -1)
					{
						// Seleccionamos la objetos
						if (oDocument.Views != null)
						{
							foreach (cDocumentView oView in oDocument.Views)
								oView.MapWindow.DoSelectElements(oRecordset);

							// The break is inside the Views null check, so a document that owns
							// the recordset but has no views does not end the search.
							break;
						}
					}
				}
			}
		}

        /// <summary>
        /// When bLastRecordset is false this handler does nothing, so removing a recordset other
        /// than the last one leaves the map selection as it is.
        /// </summary>
        private void OnRemoveRecordset(IMemRecordset oRecordset, bool bLastRecordset)
        {
            // Si todos los ResultSets han sido eliminados, no se puede hacer de manera selectiva
            // por eso se eliminan todos los elementos seleccionados
            if (bLastRecordset && this.mi_Application != null)
            {
                // Buscamos primero la view
                foreach (cDocument oDocument in this.mi_Application.Documents)
                {
                    if (oDocument.Recordsets.IndexOf(oRecordset) != -1)
                    {
                        // Seleccionamos la objetos
                        if (oDocument.Views != null)
                        {
                            foreach (cDocumentView oView in oDocument.Views)
                                oView.MapWindow.DoSelectNull();

                            // The search stops after the first owning document with views, so
                            // later documents are not cleared even if they share the recordset.
                            break;
                        }
                    }
                }
            }
        }
        #endregion
	}
}
