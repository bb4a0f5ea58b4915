/*
 * Lets the user choose which fields of the first context source the linked cGPCFieldRemover should
 * drop. Initialize opens that source, fills a double-list chooser with its field names and
 * preselects the names already stored in the program's "FieldsToRemove" parameter. UpdateData
 * writes the chooser's selection back as a string array, and IsDirty compares the two. The page
 * keeps the program passed to its constructor, and HandleObject accepts only that instance.
 */
using System;
using System.Data;
using System.Resources;
using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// cGPCFieldRemoverPP
	/// </summary>
    public class cGPCFieldRemoverPP : IPropertyPage
	{
		#region Controls declaration section
        //'' Required designer variable.
		private System.ComponentModel.Container components = null;
		#endregion

		#region Windows Forms Designer generated code
		public cGPCFieldRemoverPP(cGPCFieldRemover refObject)
		{
            // Set before InitializeComponent so the reference is ready for the page's later calls.
            m_refObject = refObject;
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCFieldRemoverPP));
            this.m_lvItems = new LORVETEC.Utils.GUI.CommonControls.cDoubleListChooser();
            this.SuspendLayout();
            // 
            // m_lvItems
            // 
            this.m_lvItems.AllowEdit = false;
            this.m_lvItems.AvailableItemsCaption = "Atributos Disponibles";
            this.m_lvItems.Caption = "Eliminador de Atributos";
            this.m_lvItems.DisplayMember = "Name";
            resources.ApplyResources(this.m_lvItems, "m_lvItems");
            this.m_lvItems.Name = "m_lvItems";
            this.m_lvItems.SelectedItemsCaption = "Atributos a Eliminar";
            this.m_lvItems.Sorted = false;
            // 
            // cGPCFieldRemoverPP
            // 
            this.Controls.Add(this.m_lvItems);
            this.Name = "cGPCFieldRemoverPP";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Private properties/functions
        /// <summary>
        /// FieldsToRemove
        /// </summary>
        private string[] FieldsToRemove
        {
            set
            {
                // The array is written straight into the program's parameter.
                m_refObject.GetParameter("FieldsToRemove").Value = value;
            }
            get
            {
                // A null parameter is turned into an empty array so callers can take Length and
                // loop without checks.
                string[] saFieldsToRemove = (string[])m_refObject.GetParameter("FieldsToRemove").Value;
                if (saFieldsToRemove == null)
                {
                    saFieldsToRemove = new string[] { };
                }
                return saFieldsToRemove;
            }
        }
		#endregion

		#region Public functions
		/// <summary>
		/// GetTitle
		/// </summary>
		/// <returns>Returns program title</returns>
		public override string GetTitle()
		{
            return ResourceHelper.GetString("Application.Description");
		}
		
		/// <summary>
		/// IsDirty
		/// </summary>
		/// <returns>Returns True if data changes</returns>
		public override bool IsDirty()
		{			
            bool bIsDirty = false;
            // The comparison depends on order: {"A","B"} against a stored {"B","A"} counts as
            // changed.
            string[] currentFieldsToRemove = Array.ConvertAll((object[])m_lvItems.SelectedItems, new Converter<object, string>(Convert.ToString));
            string[] saFieldsToRemove = FieldsToRemove;
            if (currentFieldsToRemove.Length != saFieldsToRemove.Length)
            {
                bIsDirty = true;
            }
            else
            {
                for (int i = 0; i < currentFieldsToRemove.Length; i++)
                {
                    if (currentFieldsToRemove[i] != saFieldsToRemove[i])
                    {
                        bIsDirty = true;
                    }
                }
            }
			return bIsDirty;
		}

		/// <summary>
		/// Initialize Controls
		/// </summary>
		public override void Initialize()
		{
            // Clearing first keeps items from being duplicated when the page is initialized again.
            m_lvItems.Clear();
            if (m_refObject != null)
			{
                // Any failure while opening or reading the source is swallowed, leaving the list
                // empty or partly filled.
                try
                {
                    string[] saContextSourceNames = m_refObject.ContextSourceNames;
                    // Only the first context source's fields are offered.
                    if (saContextSourceNames != null && saContextSourceNames.GetLength(0) > 0)
                    {
                        cGisFile pGisFile = new cGisFile();
                        pGisFile.Open(saContextSourceNames[0], true, false);

                        cFieldsDef pFieldsDef = pGisFile.Recordset.GetTableDef();
                        int n = pFieldsDef.Count;
                        for (int i = 0; i < n; i++)
                        {
                            m_lvItems.AddItem(pFieldsDef[i].Name);
                        }

                        string[] saFieldsToRemove = FieldsToRemove;
                        foreach (string sField in saFieldsToRemove)
                        {
                            m_lvItems.SelectItem(sField);
                        }
                        
                        pGisFile.Close();
                    }
                }
                catch { }
			}
		}

		/// <summary>
		/// Data Handling Functions
		/// </summary>
		public override void UpdateData()
		{
			if (m_refObject != null)
			{
                // With no selection, an empty array is stored rather than null.
                string[] selectedFieldsToRemove = new string[] { };
                if (m_lvItems.SelectedItems != null)
                {
                    selectedFieldsToRemove = Array.ConvertAll((object[])m_lvItems.SelectedItems, new Converter<object, string>(Convert.ToString));
                }
                FieldsToRemove = selectedFieldsToRemove;
			}
		}

		/// <summary>
		/// CancelData
		/// </summary>
		public override void CancelData()
		{
		}

		/// <summary>
		/// HandleObject
		/// </summary>
		/// <returns>true/false</returns>
		public override bool HandleObject(object refObject)
		{
			// The test is reference equality against the program given to the constructor.
			return (m_refObject == refObject);
		}
		#endregion

		#region Object and data members
        private LORVETEC.Utils.GUI.CommonControls.cDoubleListChooser m_lvItems;
        private cGPCFieldRemover m_refObject;
		#endregion
	}
}
