/*
 * A dockable legend panel that wraps a single cMapLegendCtrl and exposes it through Legend. The
 * constructor initialises the editor's string resources before the designer code runs. It then
 * gives the legend a three-dimensional border. The public Dispose detaches the legend from its map
 * window before the form itself is disposed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Descripción breve de cSingleLegendForm.
	/// </summary>
	internal class cSingleLegendForm : DockContent
	{
		private cMapLegendCtrl m_oLegendCtrl;
		private System.ComponentModel.IContainer components;

		public cSingleLegendForm(IApplication oApplication)
		{
			// Inicializamos los strings
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");

			// Inicializamos el Diseñador
			InitializeComponent();

			// InitializeComponent sets FixedSingle, so this line must come after it for Fixed3D to
			// take effect.
			m_oLegendCtrl.BorderStyle = BorderStyle.Fixed3D;
		}
        #region dispose
		/// <summary>
		/// Limpieza de los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}

		/// <summary>
		/// Buscamos almacenar datos que necesitaramos al exterior.
		/// </summary>
		public void Dispose()
		{
			// Setting MapWindow to null first means the legend no longer points at a map window
			// once the form is gone.
			if(this.m_oLegendCtrl != null)
				this.m_oLegendCtrl.MapWindow = null;
           
			base.Dispose();
		}		
		#endregion

		#region Código generado por el Diseñador de Windows Forms 
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cSingleLegendForm));
			this.m_oLegendCtrl = new cMapLegendCtrl();
			this.SuspendLayout();
			// 
			// m_oLegendCtrl
			// 
			this.m_oLegendCtrl.AccessibleDescription = resources.GetString("m_oLegendCtrl.AccessibleDescription");
			this.m_oLegendCtrl.AccessibleName = resources.GetString("m_oLegendCtrl.AccessibleName");
			this.m_oLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_oLegendCtrl.Anchor")));
			this.m_oLegendCtrl.AutoScroll = ((bool)(resources.GetObject("m_oLegendCtrl.AutoScroll")));
			this.m_oLegendCtrl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_oLegendCtrl.AutoScrollMargin")));
			this.m_oLegendCtrl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_oLegendCtrl.AutoScrollMinSize")));
			this.m_oLegendCtrl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_oLegendCtrl.BackgroundImage")));
			this.m_oLegendCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLegendCtrl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_oLegendCtrl.Dock")));
			this.m_oLegendCtrl.Enabled = ((bool)(resources.GetObject("m_oLegendCtrl.Enabled")));
			this.m_oLegendCtrl.Font = ((System.Drawing.Font)(resources.GetObject("m_oLegendCtrl.Font")));
			this.m_oLegendCtrl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_oLegendCtrl.ImeMode")));
			this.m_oLegendCtrl.Location = ((System.Drawing.Point)(resources.GetObject("m_oLegendCtrl.Location")));
			this.m_oLegendCtrl.MapWindow = null;
			this.m_oLegendCtrl.Name = "m_oLegendCtrl";
			this.m_oLegendCtrl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_oLegendCtrl.RightToLeft")));
			this.m_oLegendCtrl.Size = ((System.Drawing.Size)(resources.GetObject("m_oLegendCtrl.Size")));
			this.m_oLegendCtrl.TabIndex = ((int)(resources.GetObject("m_oLegendCtrl.TabIndex")));
			this.m_oLegendCtrl.TabStop = false;
			this.m_oLegendCtrl.Visible = ((bool)(resources.GetObject("m_oLegendCtrl.Visible")));
			// 
			// cSingleLegendForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoHidePortion = 0.2;
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_oLegendCtrl);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockRight)));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cSingleLegendForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowHint = LORVETEC.Controls.WinFormsUI.DockState.DockRight;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		public cMapLegendCtrl Legend
		{
			get { return this.m_oLegendCtrl; }	
		}
		#endregion
	}
}
