using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Utils;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// The property page for the GPC program.
	/// </summary>
	public class cGPCDissolverPP : IPropertyPage
	{
		#region VARIABLES MIEMBROS
		private System.Windows.Forms.GroupBox m_stField;
		private System.Windows.Forms.ComboBox m_cbField;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Page values are read from and written to the parameters of this program object; the page
		/// keeps no copy of the chosen field.
		/// </summary>
		private cGPCDissolver m_refObject;
		#endregion

		#region CONSTRUCTORES E INICIALIZADORES
		/// <summary> 
		/// The constructor of the cGPCDissolverPP class
		/// </summary>
		/// <param name="refObj"></param>
		public cGPCDissolverPP(cGPCDissolver refObj)
		{
			this.m_refObject = refObj;
			//
			// Requerido para el diseñador de Windows Forms
			//
			this.InitializeComponent();
		}

		/// <summary> 
		/// The dispose event
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region METODOS PRIVADOS
		private void InitializeComponent()
			{
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCDissolverPP));
				this.m_stField = new System.Windows.Forms.GroupBox();
				this.m_cbField = new System.Windows.Forms.ComboBox();
				this.m_stField.SuspendLayout();
				this.SuspendLayout();
				// 
				// m_stField
				// 
				resources.ApplyResources(this.m_stField, "m_stField");
				this.m_stField.Controls.Add(this.m_cbField);
				this.m_stField.Name = "m_stField";
				this.m_stField.TabStop = false;
				// 
				// m_cbField
				// 
				resources.ApplyResources(this.m_cbField, "m_cbField");
				this.m_cbField.Name = "m_cbField";
				// 
				// cGPCDissolverPP
				// 
				this.Controls.Add(this.m_stField);
				this.Name = "cGPCDissolverPP";
				resources.ApplyResources(this, "$this");
				this.m_stField.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		/// <summary>
		/// A null parameter value means "dissolve everything into one shape"; any other value is
		/// converted to its string form.
		/// </summary>
		private string DissolveField
		{
			get
			{
				object val = this.m_refObject.GetParameter("DissolveField").Value;
				if (val == null)
					return null;
				else
					return val.ToString();
			}
			set
			{
				this.m_refObject.GetParameter("DissolveField").Value = value;
			}
		}
		#endregion

		#region METODOS PUBLICOS
		/// <summary>
		/// Return the title of this property page
		/// </summary>
		/// <returns></returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		/// <summary>
		/// Determines if the property page has modifications to save
		/// </summary>
		/// <returns></returns>
		public override bool IsDirty()
		{
			// Compares the displayed text with the stored parameter, so a null parameter against a
			// non-empty combo text always reports changes.
			return this.m_cbField.Text != this.DissolveField;
		}

		/// <summary>
		/// Initializes the property pagr
		/// </summary>
		public override void Initialize()
		{
			//Limpiamos la lista.
			this.m_cbField.Items.Clear();

			if((this.m_refObject)!=null)
			{
				// Index 0 is always the "dissolve all" entry, and UpdateData relies on that
				// position to store null.
				this.m_cbField.Items.Add(ResourceHelper.GetString("Application.DissolveAll"));
				this.m_cbField.SelectedIndex=0;

				try 
				{
					// Only the first source file's fields are offered; other files are checked
					// again when processing, and those lacking the field are copied unchanged.
					string[] fNames = this.m_refObject.ContextSourceNames;
					if((fNames!=null) && (fNames.GetLength(0)>0))
					{
						cGisFile gs = new cGisFile();
						gs.Open(fNames[0], true, false);
				
						cFieldsDef fieldslst = gs.Recordset.GetTableDef();
						for(int i = 0; i < fieldslst.Count; i++)
							this.m_cbField.Items.Add(fieldslst[i].Name);

						gs.Close();
					}
					// Setting Text after the items are filled selects the stored field if it is
					// listed; with a null parameter the "dissolve all" entry stays selected.
					if(this.DissolveField != null)
						this.m_cbField.Text = this.DissolveField;
				}
				catch{}
			}
		}
		
		/// <summary>
		/// Updates the data
		/// </summary>
		public override void UpdateData()
		{
			if((this.m_refObject)!=null)
			{
				// Index 0 maps back to null so the process merges every feature into a single
				// shape instead of searching on a field.
				if (this.m_cbField.SelectedIndex == 0)
					this.DissolveField = null;
				else
					this.DissolveField = this.m_cbField.Text;
			}
		}

		/// <summary>
		/// Cancels the data changed
		/// </summary>
		public override void CancelData()
		{}

		/// <summary>
		/// Determines if the given object is the object handled by this page
		/// </summary>
		/// <param name="refObject"></param>
		/// <returns></returns>
		public override bool HandleObject(object refObject)
		{
			// Reference comparison: the page only handles the exact instance it was built for.
			return(this.m_refObject == refObject);
		}
		#endregion
	}
}
