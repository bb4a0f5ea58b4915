using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Controls.WinFormsUI;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Descripción breve de cGisRecordsetsPage.
	/// </summary>
	internal class cGisRecordsetsPage : IPropertyPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox chkMultiRecordset;
		private System.Windows.Forms.CheckBox chkExtendedMode;
		private System.Windows.Forms.ToolTip oToolTip;

		/// <summary>
		/// May be null. Initialize and UpdateData check for it, but IsDirty and HandleObject do
		/// not.
		/// </summary>
		protected cGisRecordsetsCtrl	m_oRefObject = null;

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public cGisRecordsetsPage(cGisRecordsetsCtrl oRefObject)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			m_oRefObject = oRefObject;
		}
        #endregion

        #region dispose
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.chkMultiRecordset = new System.Windows.Forms.CheckBox();
			this.chkExtendedMode = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chkMultiRecordset
			// 
			this.chkMultiRecordset.Location = new System.Drawing.Point(8, 8);
			this.chkMultiRecordset.Name = "chkMultiRecordset";
			this.chkMultiRecordset.Size = new System.Drawing.Size(336, 16);
			this.chkMultiRecordset.TabIndex = 0;
			this.chkMultiRecordset.Text = "Permitir múltiples conjuntos de selección.";
			// 
			// chkExtendedMode
			// 
			this.chkExtendedMode.Location = new System.Drawing.Point(8, 32);
			this.chkExtendedMode.Name = "chkExtendedMode";
			this.chkExtendedMode.Size = new System.Drawing.Size(336, 16);
			this.chkExtendedMode.TabIndex = 1;
			this.chkExtendedMode.Text = "Mostrar datos en forma tabular.";
			// 
			// cGisRecordsetsPage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.chkExtendedMode);
			this.Controls.Add(this.chkMultiRecordset);
			this.Name = "cGisRecordsetsPage";
			this.Size = new System.Drawing.Size(352, 216);
			this.ResumeLayout(false);

		}
		#endregion

		#region Overrides
		/// <summary>
		/// Método abstracto que devuelve el texto de localización.
		/// <see cref="IPropertyPage"/> 
		/// </summary>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Recordset.PromptTitle");
		}
		
		/// <summary>
		/// Método abstracto que determina si se están cambiando los datos, 
		/// es decir si debe aplicarse a los datos la información obtenida.
		/// <see cref="IPropertyPage"/> 
		/// </summary>
		public override bool IsDirty()
		{
			// Only extended mode counts as a change. The multi-recordset box is hidden and never
			// read or written back.
			return (this.chkExtendedMode.Checked != this.m_oRefObject.Extended);
		}
		
		/// <summary>
		/// Método abstracto que inicializa el diálogo.
		/// <see cref="IPropertyPage"/> 
		/// </summary>
		public override void Initialize()
		{
			if (m_oRefObject == null)
				return;

            // The multi-recordset option is never offered on this page, whatever the control's
            // state.
            this.chkMultiRecordset.Visible = false;
            this.chkExtendedMode.Checked = this.m_oRefObject.Extended;
		}
		
		/// <summary>
		/// Método abstracto que aplicar los cambios
		/// de estados de la interfaz sobre el selector.
		/// <see cref="IPropertyPage"/> 
		/// </summary>
		public override void UpdateData()
		{
			if (m_oRefObject == null)
				return;

			// This is the only setting written back to the control. Cancelling leaves the control
			// untouched.
			m_oRefObject.Extended = this.chkExtendedMode.Checked;
		}
	
		/// <summary>
		/// Método abstracto que no modifica ningún estado 
		/// sobre el selector, ya que se han cancelado los datos.
		/// <see cref="IPropertyPage"/> 
		/// </summary>
		public override void CancelData()
		{
			// No hacemos nada ya que han sido cancelado este objeto.
		}
	
		/// <summary>
		/// Método abstracto que determina si un oRefObject se corresponde con el creado,
		/// sobre el cual se aplicarán los cambios
		/// <see cref="IPropertyPage"/> 
		/// </summary>
		public override bool HandleObject(object oRefObject)
		{
			// With one operand typed as object, this is reference equality: the page handles only
			// the exact control it was built for.
			return (this.m_oRefObject == oRefObject);
		}
        #endregion
	}
}
