/*
 * A Windows Forms property page that edits the two parameters of one cGPCPointsToLineConverter,
 * with a text box for DummyParam1 and a numeric spinner for DummyParam2. Initialize copies the
 * converter's current values into the controls, IsDirty compares the controls against them, and
 * UpdateData writes the controls back, while CancelData leaves the parameters as they are. Control
 * layout comes from the page's own resources.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Property page of Sample GPC Program.
	/// </summary>
	public class cGPCPointsToLineConverterPP : IPropertyPage
	{
        private System.ComponentModel.Container components = null;			// Required designer variable.

		#region User Interface
		private System.Windows.Forms.GroupBox		m_stProperties;
		private System.Windows.Forms.NumericUpDown	m_nProp2;
		private System.Windows.Forms.TextBox		m_edProp1;
		#endregion	

		#region Attributes and accessory methods

		/// <summary>
		/// Initialize and UpdateData do nothing when this is null, but IsDirty and the Param
		/// properties use it without checking.
		/// </summary>
		private cGPCPointsToLineConverter m_refObject;
								
		public cGPCPointsToLineConverterPP(cGPCPointsToLineConverter refObject)
		{
			m_refObject = refObject;

			// Required designer
			InitializeComponent();
		}
	
		/// <summary>
		/// Clean any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}

			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Sizes, positions and spinner limits are set from resources by ApplyResources, not in
		/// code.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCPointsToLineConverterPP));
            this.m_stProperties = new System.Windows.Forms.GroupBox();
            this.m_edProp1 = new System.Windows.Forms.TextBox();
            this.m_nProp2 = new System.Windows.Forms.NumericUpDown();
            this.m_stProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nProp2)).BeginInit();
            this.SuspendLayout();
            // 
            // m_stProperties
            // 
            this.m_stProperties.Controls.Add(this.m_nProp2);
            this.m_stProperties.Controls.Add(this.m_edProp1);
            this.m_stProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.m_stProperties, "m_stProperties");
            this.m_stProperties.Name = "m_stProperties";
            this.m_stProperties.TabStop = false;
            // 
            // m_edProp1
            // 
            resources.ApplyResources(this.m_edProp1, "m_edProp1");
            this.m_edProp1.Name = "m_edProp1";
            // 
            // m_nProp2
            // 
            resources.ApplyResources(this.m_nProp2, "m_nProp2");
            this.m_nProp2.Name = "m_nProp2";
            // 
            // cGPCPointsToLineConverterPP
            // 
            this.Controls.Add(this.m_stProperties);
            this.Name = "cGPCPointsToLineConverterPP";
            resources.ApplyResources(this, "$this");
            this.m_stProperties.ResumeLayout(false);
            this.m_stProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nProp2)).EndInit();
            this.ResumeLayout(false);

		}
		private string Param1 
		{
			get { return m_refObject.GetParameter("DummyParam1").Value.ToString(); }
			set 
			{ 
				m_refObject.GetParameter("DummyParam1").Value = value; 
			}
		}
		private int Param2
		{
			// Convert.ToInt32 accepts a stored int or numeric text, so 1 or "1" both give 1.
			get { return Convert.ToInt32(m_refObject.GetParameter("DummyParam2").Value); }
			set { m_refObject.GetParameter("DummyParam2").Value = value; }
		}
		#endregion

		#region System.Object extensions

		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Get the object's property page title.
		/// </summary>
		/// <returns></returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}		
		#endregion
		
		#region LORVETEC.Graphics.GeomEngine.IPropertyPage implementation

		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Optional). Tell whether any property has changed.
		/// </summary>
		/// <returns></returns>
		public override bool IsDirty()
		{
			bool bRet = (
				m_edProp1.Text != Param1 ||
				m_nProp2.Value != (decimal)Param2);

			return bRet;
		}

		//////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initialize the window.
		/// </summary>
		public override void Initialize()
		{

			if (m_refObject != null)
			{
				m_edProp1.Text = Param1;
				// NumericUpDown throws ArgumentOutOfRangeException if the stored value lies
				// outside the Minimum and Maximum loaded from resources.
				m_nProp2.Value = (decimal) Param2;
			}

		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Update the properties object associated to this page.
		/// </summary>
		public override void UpdateData()
		{

			if (m_refObject != null)
			{
                Param1 = m_edProp1.Text;
                // Convert.ToInt32 rounds a fractional spinner value to the nearest even integer,
                // so 2.5 is stored as 2.
                Param2 = Convert.ToInt32(m_nProp2.Value);
			}
		}

		/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Optional). Called when properties are canceled.
		/// </summary>
		public override void CancelData()
		{
			
		}

		////////////////////////////////////////////////////////////////////
		/// <summary>
		/// (Optional). Determines whether the property page can manage 
		/// the incoming object.
		/// </summary>
		/// <param name="refObject"></param>
		/// <returns></returns>
		public override bool HandleObject(object refObject)
		{
			// This compares references, so a different converter with equal parameters is not
			// handled.
			return (m_refObject == refObject);
		}
		#endregion

	}
}
