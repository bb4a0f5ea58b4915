/*
 * Property page that edits two parameters of a cGPCCentroidsGenerator: the label field name and
 * whether the original elements are included. Initialize fills the combo box with the numeric and
 * string fields of the first context source and shows the current values. UpdateData writes the
 * controls back into the generator's parameters. The parameter names must match those that
 * cGPCCentroidsGenerator.GetParametersDef defines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel;

using LORVETEC.Data;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// UserControl for administrating configuration Control
	/// </summary>
	public	class cGPCCentroidsGeneratorPP : IPropertyPage
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.GroupBox m_stProperties;
		private System.Windows.Forms.ComboBox m_cbField;
		private System.Windows.Forms.CheckBox m_chIncludeOriginalElements;
		
		/////////////////////////////////////////////////////
		private	cGPCCentroidsGenerator		m_refObject;
		
		
		/// <summary>
		/// The generator is kept and edited in place. Dialog values reach it only through
		/// UpdateData.
		/// </summary>
		public	cGPCCentroidsGeneratorPP(cGPCCentroidsGenerator	refObject)
		{
			m_refObject			= refObject;
			
			InitializeComponent();
		}
		
		
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}
		
		
		/// <summary>
		/// Texts, positions and sizes come from the class's .resx through ApplyResources, not from
		/// code.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCCentroidsGeneratorPP));
			this.m_stProperties = new System.Windows.Forms.GroupBox();
			this.m_cbField = new System.Windows.Forms.ComboBox();
			this.m_chIncludeOriginalElements = new System.Windows.Forms.CheckBox();
			this.m_stProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stProperties
			// 
			resources.ApplyResources(this.m_stProperties, "m_stProperties");
			this.m_stProperties.Controls.Add(this.m_cbField);
			this.m_stProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_stProperties.Name = "m_stProperties";
			this.m_stProperties.TabStop = false;
			// 
			// m_cbField
			// 
			resources.ApplyResources(this.m_cbField, "m_cbField");
			this.m_cbField.FormattingEnabled = true;
			this.m_cbField.Name = "m_cbField";
			// 
			// m_chIncludeOriginalElements
			// 
			resources.ApplyResources(this.m_chIncludeOriginalElements, "m_chIncludeOriginalElements");
			this.m_chIncludeOriginalElements.AutoEllipsis = true;
			this.m_chIncludeOriginalElements.Name = "m_chIncludeOriginalElements";
			this.m_chIncludeOriginalElements.UseVisualStyleBackColor = true;
			this.m_chIncludeOriginalElements.CheckedChanged += new System.EventHandler(this.m_chIncludeOriginalElements_CheckedChanged);
			// 
			// cGPCCentroidsGeneratorPP
			// 
			this.Controls.Add(this.m_chIncludeOriginalElements);
			this.Controls.Add(this.m_stProperties);
			this.Name = "cGPCCentroidsGeneratorPP";
			resources.ApplyResources(this, "$this");
			this.m_stProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		
		#region Private Methods
		/// <summary>
		/// Null when the parameter has no value yet; the setter stores the combo text unchanged,
		/// even an empty string.
		/// </summary>
		private	string	LabelField
		{
			get
			{
				object	oValue	= m_refObject.GetParameter("LabelField").Value;
				if(oValue == null)
					return null;
				
				return oValue.ToString();
			}
			set
			{
				m_refObject.GetParameter("LabelField").Value	= value;
			}
		}
		
		
		private	bool	IncludeOriginalElements
		{
			get
			{
				object	oValue	= m_refObject.GetParameter("IncludeOriginalElements").Value;
				// An unset value reads as true, matching the default set by InitializeParameters
				// in the generator.
				if(oValue == null)
					return true;
				
				return (bool)oValue;
			}
			set
			{
				m_refObject.GetParameter("IncludeOriginalElements").Value	= value;
			}
		}
		#endregion
		
		/////////////////////////////////////////////////////
		
		
		#region Public Methods
		/// <summary>
		/// Returns the title displayed as the modal dialog caption
		/// </summary>
		public	override	string	GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		
		/// <summary>
		/// Returns true if dialog parameter values are changing, false otherwise
		/// </summary>
		public	override	bool	IsDirty()
		{
			// Always reports changes, so the host can't skip the UpdateData call.
			return true;
		}
	
	
		/// <summary>
		/// Implementar este método que se ejecuta después del InitializeComponent.
		/// Carga los campos del primer fichero de contexto
		/// </summary>
		public	override	void	Initialize()
		{
			m_cbField.Items.Clear();
			
			/////////////////////////////////////////////////////
			if(m_refObject != null)
			{
				try
				{
					// Only the first context source is opened to list fields. Any failure here
					// leaves the combo empty or partly filled, without an error.
					string[]	saContextSources	= m_refObject.ContextSourceNames;
					if(saContextSources != null && saContextSources.GetLength(0) > 0)
					{
						cGisFile	oGisFile	= new cGisFile();
						oGisFile.Open(saContextSources[0], true, false);
					
						cFieldsDef	oFields	= oGisFile.Recordset.GetTableDef();
						for(int iField=0; iField<oFields.Count; iField++)
						{
							// Only numeric or string fields are offered, since the chosen value is
							// turned into label text with ToString.
							if(oFields[iField].IsNumericType() || oFields[iField].IsStringType())
								m_cbField.Items.Add(oFields[iField].Name);
						}
					
						oGisFile.Close();
					}
					
					// The saved field name is shown even if it isn't in the list.
					m_cbField.Text					= LabelField;
				}
				catch
				{
				}
				
				// Set outside the try, so the checkbox shows the stored value even when listing
				// the fields failed.
				m_chIncludeOriginalElements.Checked	= IncludeOriginalElements;
			}
			/////////////////////////////////////////////////////
		}
		
		
		/// <summary>
		/// Implementar este método que se ejecuta antes de destruir el control
		/// </summary>
		public	override	void	UpdateData()
		{
			/////////////////////////////////////////////////////
			if(m_refObject != null)
			{
				// The typed or selected text is stored as given. DoProcess later looks this name
				// up on each element.
				LabelField				= m_cbField.Text;
				IncludeOriginalElements	= m_chIncludeOriginalElements.Checked;
			}
			/////////////////////////////////////////////////////
		}
		
		public	override	void	CancelData()
		{
			
		}


		public	override	bool	HandleObject(object	refObject)
		{
			// Matches by reference, so only the same generator instance is handled by this page.
			return (this.m_refObject == refObject);
		}
		#endregion
		
		
		private	void	m_chIncludeOriginalElements_CheckedChanged(object sender, EventArgs e)
		{
		}
	}
}
