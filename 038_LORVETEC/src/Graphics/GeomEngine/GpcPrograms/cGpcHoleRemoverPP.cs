using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Holes Remover GPC property page.
	/// </summary>
	public class cGpcHoleRemoverPP : IPropertyPage
	{
		#region Attributes Components
		private System.ComponentModel.Container components;
		private System.Windows.Forms.GroupBox m_stConfig;
		private System.Windows.Forms.CheckBox m_chEliminateDuplicates;
		private System.Windows.Forms.CheckBox m_chRemoveAllHoles;
		#endregion

		#region Other Attributes
		private cGpcHoleRemover m_oRefObject = null;
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGpcHoleRemoverPP));
			this.m_stConfig = new System.Windows.Forms.GroupBox();
			this.m_chEliminateDuplicates = new System.Windows.Forms.CheckBox();
			this.m_chRemoveAllHoles = new System.Windows.Forms.CheckBox();
			this.m_stConfig.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stConfig
			// 
			resources.ApplyResources(this.m_stConfig, "m_stConfig");
			this.m_stConfig.Controls.Add(this.m_chRemoveAllHoles);
			this.m_stConfig.Controls.Add(this.m_chEliminateDuplicates);
			this.m_stConfig.FlatStyle = FlatStyle.System;
			this.m_stConfig.Name = "m_stConfig";
			this.m_stConfig.TabStop = false;
			// 
			// m_chEliminateDuplicates
			// 
			resources.ApplyResources(this.m_chEliminateDuplicates, "m_chEliminateDuplicates");
			this.m_chEliminateDuplicates.Name = "m_chEliminateDuplicates";
			this.m_chEliminateDuplicates.UseVisualStyleBackColor = true;
			// 
			// m_chRemoveAllHoles
			// 
			resources.ApplyResources(this.m_chRemoveAllHoles, "m_chRemoveAllHoles");
			this.m_chRemoveAllHoles.Name = "m_chRemoveAllHoles";
			this.m_chRemoveAllHoles.UseVisualStyleBackColor = true;
			this.m_chRemoveAllHoles.CheckedChanged += new System.EventHandler(this.m_chRemoveAllHoles_CheckedChanged);
			// 
			// cGpcHoleRemoverPP
			// 
			this.Controls.Add(this.m_stConfig);
			this.Name = "cGpcHoleRemoverPP";
			resources.ApplyResources(this, "$this");
			this.m_stConfig.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Constructor
		/// <summary>
		/// It starts a new instance of the cGpcHoleRemoverPP class.
		/// </summary>
		/// <param name="oRefObject">cGpcHoleRemover Object.</param>
		public cGpcHoleRemoverPP(cGpcHoleRemover oRefObject)
		{
			// A null object is accepted; Initialize and UpdateData then do nothing.
			this.m_oRefObject = oRefObject;

			InitializeComponent();
		}
		#endregion
		
		#region Dispose function
		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)) { components.Dispose(); }
			base.Dispose(disposing);
		}
		#endregion
		
		#region IPropertyPageClass API
		/// <summary>
		/// This method is used to initialize the component with the data for the current object
		/// </summary>
		public override void Initialize()
		{
            // With no object, the checkboxes keep their designer defaults.
            if (m_oRefObject != null)
			{
                // Setting Checked raises CheckedChanged when the value changes, which re-runs
                // RefreshGUI so the duplicates box is greyed to match the loaded value. When it
                // stays unchecked, the box keeps its default enabled state.
                m_chRemoveAllHoles.Checked = m_oRefObject.RemoveAllHoles;
                m_chEliminateDuplicates.Checked = m_oRefObject.EliminateDuplicates;
			}
		}

		/// <summary>
		/// This method is used to update data for the selected object with info from the component
		/// </summary>
		public override void UpdateData()
		{
			if (m_oRefObject != null)
			{
                m_oRefObject.RemoveAllHoles = m_chRemoveAllHoles.Checked;
                // The duplicates value is saved even while its box is disabled, so both flags can
                // be stored as true.
                m_oRefObject.EliminateDuplicates = m_chEliminateDuplicates.Checked;
			}
		}
		
		
		/// <summary>
		/// Property page reset
		/// </summary>
		public override void CancelData()
		{
		}

		/// <summary>
		/// Method that tell us if the refObject is correct
		/// </summary>
		/// <param name="refObject">Algorythm object</param>
		/// <returns>True if everything is correct</returns>
		public override bool HandleObject(object refObject)
		{
			// Reference equality: the page handles only the exact instance given to the
			// constructor, and a null page matches a null object.
			return m_oRefObject == refObject;
		}

		/// <summary>
		/// Gets the title of the property page
		/// </summary>
		/// <returns>Description stored in resource file</returns>
		public override string GetTitle()
		{
			// Here the title is retrieved from the application description in the resource file.
			return ResourceHelper.GetString("Application.Description");
		}

		/// <summary>
		/// Gets if the Attributes are dirty
		/// </summary>
		/// <returns>Always true</returns>
		public override bool IsDirty()
		{
			// The page reports pending changes whether or not the user edited anything.
			return true;
		}
		#endregion

		private void m_chRemoveAllHoles_CheckedChanged(object sender, EventArgs e)
		{
			RefreshGUI();
		}

		private void RefreshGUI()
		{
			// Removing all holes covers the duplicate case, so that option is greyed out while it
			// is checked.
			m_chEliminateDuplicates.Enabled = (!m_chRemoveAllHoles.Checked);
		}
	}
}
