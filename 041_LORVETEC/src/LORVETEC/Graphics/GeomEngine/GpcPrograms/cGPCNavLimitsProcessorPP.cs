/*
 * Property page for a cGPCNavLimitsProcessor that lets the user pick an Access .mdb file and keeps
 * its path in the processor's "DataBase" parameter. Initialize copies the parameter into the file
 * chooser, IsDirty compares the two, and UpdateData writes the chooser's file back. A chosen file
 * is kept only if it opens through the Jet OLE DB provider and contains a table named POL_DIB.
 */
namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;

	using LORVETEC.Utils;
	using LORVETEC.Graphics;
	using LORVETEC.Graphics.GeomEngine;
	using LORVETEC.Utils.GUI.CommonControls;
	using LORVETEC.Data;

	/// <summary>
	/// Descripción breve de cGPCNavLimitsProcessor.
	/// </summary>
	public class cGPCNavLimitsProcessorPP : IPropertyPage
	{		
		private System.Windows.Forms.GroupBox m_stField;
		private cFileOrFolderChooser m_dataBaseChooser;
		private System.ComponentModel.Container components = null;

		private cGPCNavLimitsProcessor m_refObject;

		public cGPCNavLimitsProcessorPP(cGPCNavLimitsProcessor refObj)
		{
			this.m_refObject = refObj;

			// Initialise the form
			InitializeComponent();
		}

		#region Destructor
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Item Creation
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGPCNavLimitsProcessorPP));
			this.m_stField = new System.Windows.Forms.GroupBox();
			this.m_dataBaseChooser = new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser();
			this.m_stField.SuspendLayout();
			this.SuspendLayout();

			//this.m_stField
			this.m_stField.AccessibleDescription = resources.GetString("m_stField.AccessibleDescription");
			this.m_stField.AccessibleName = resources.GetString("m_stField.AccessibleName");
			this.m_stField.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_stField.Anchor")));
			this.m_stField.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_stField.BackgroundImage")));
			this.m_stField.Controls.Add(this.m_dataBaseChooser);
			this.m_stField.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_stField.Dock")));
			this.m_stField.Enabled = ((bool)(resources.GetObject("m_stField.Enabled")));
			this.m_stField.Font = ((System.Drawing.Font)(resources.GetObject("m_stField.Font")));
			this.m_stField.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_stField.ImeMode")));
			this.m_stField.Location = ((System.Drawing.Point)(resources.GetObject("m_stField.Location")));
			this.m_stField.Name = "m_stField";
			this.m_stField.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_stField.RightToLeft")));
			this.m_stField.Size = ((System.Drawing.Size)(resources.GetObject("m_stField.Size")));
			this.m_stField.TabIndex = ((int)(resources.GetObject("m_stField.TabIndex")));
			this.m_stField.TabStop = false;
			this.m_stField.Text = resources.GetString("m_stField.Text");
			this.m_stField.Visible = ((bool)(resources.GetObject("m_stField.Visible")));

			//
			// m_dataBaseChooser
			//
			this.m_dataBaseChooser.AcceptedExtensions = "Bases De Datos Access|*.mdb";
			this.m_dataBaseChooser.AccessibleDescription = resources.GetString("m_dataBaseChooser.AccessibleDescription");
			this.m_dataBaseChooser.AccessibleName = resources.GetString("m_dataBaseChooser.AccessibleName");
			this.m_dataBaseChooser.AllowDrop = true;
			this.m_dataBaseChooser.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_dataBaseChooser.Anchor")));
			this.m_dataBaseChooser.AutoScroll = ((bool)(resources.GetObject("m_dataBaseChooser.AutoScroll")));
			this.m_dataBaseChooser.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_dataBaseChooser.AutoScrollMargin")));
			this.m_dataBaseChooser.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_dataBaseChooser.AutoScrollMinSize")));
			this.m_dataBaseChooser.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_dataBaseChooser.BackgroundImage")));
			this.m_dataBaseChooser.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_dataBaseChooser.Dock")));
			this.m_dataBaseChooser.Enabled = ((bool)(resources.GetObject("m_dataBaseChooser.Enabled")));
			this.m_dataBaseChooser.FileMustExist = true;
			this.m_dataBaseChooser.FileName = null;

			this.m_dataBaseChooser.FileSelectionEnabled = true;
			this.m_dataBaseChooser.FolderName = null;
			this.m_dataBaseChooser.FolderSelectionEnabled = false;
			this.m_dataBaseChooser.Font = ((System.Drawing.Font)(resources.GetObject("m_dataBaseChooser.Font")));
			this.m_dataBaseChooser.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_dataBaseChooser.ImeMode")));
			this.m_dataBaseChooser.Location = ((System.Drawing.Point)(resources.GetObject("m_dataBaseChooser.Location")));
			this.m_dataBaseChooser.Name = "m_dataBaseChooser";
			this.m_dataBaseChooser.ProcessSubfolders = false;
			this.m_dataBaseChooser.ProcessSubfolderSelectionEnabled = true;
			this.m_dataBaseChooser.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_dataBaseChooser.RightToLeft")));
			this.m_dataBaseChooser.Size = ((System.Drawing.Size)(resources.GetObject("m_dataBaseChooser.Size")));
			this.m_dataBaseChooser.TabIndex = ((int)(resources.GetObject("m_dataBaseChooser.TabIndex")));
			this.m_dataBaseChooser.Visible = ((bool)(resources.GetObject("m_dataBaseChooser.Visible")));
			this.m_dataBaseChooser.FileSelected += new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser.FileSelectedEvent(this.m_dataBaseChooser_FileSelected);
	
		
			//Ajustes generales
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.m_stField);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cGPCNavLimitsProcessorPP";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));

			this.m_stField.ResumeLayout(false);
			this.ResumeLayout(false);
		
		}
		#endregion

		/// <summary>
		/// The getter reads the parameter value as text, while the setter ignores the assigned
		/// value and stores the chooser's current FileName.
		/// </summary>
		private string DataBase
		{
			get { return this.m_refObject.GetParameter("DataBase").Value.ToString(); }
			set { this.m_refObject.GetParameter("DataBase").Value = m_dataBaseChooser.FileName; }
		}

		#region overriden functions
		public override string GetTitle()
		{
			return Data.ResourceHelper.GetString("Application.Description");
		}
	
		/// <summary>
		/// Dirty whenever the chooser's file name differs from the stored parameter text.
		/// </summary>
		public override bool IsDirty()
		{
			bool bRes = false;
			if (this.m_dataBaseChooser.FileName != this.DataBase)
			{
				bRes = true;
			}
			return bRes;
		}

		public override void Initialize()
		{
			if (this.m_refObject != null)
			{
				this.m_dataBaseChooser.FileName = DataBase;
			}
		}
		public override void UpdateData()
		{
			if (this.m_refObject != null)
			{
				DataBase = m_dataBaseChooser.FileName;
			}
		}

		public override void CancelData()
		{
		}

		/// <summary>
		/// Matches only the exact processor instance this page was built for, compared by
		/// reference.
		/// </summary>
		public override bool HandleObject(object refObject)
		{
			return (this.m_refObject == refObject);
		}

		#endregion

		#region sysWindows forms
		/// <summary>
		/// Checks the first chosen file. If the POL_DIB table is missing, the connection is closed,
		/// an error box is shown and the chooser is cleared.
		/// </summary>
		private void m_dataBaseChooser_FileSelected(object source, string[] fileNames)
		{
			if (fileNames.Length > 0)
			{
				IDbConnection pConnection = AdoHelper.OpenConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileNames[0]);
				if (!AdoHelper.HasTableName(pConnection, "POL_DIB"))
				{
					pConnection.Close();
					MessageBox.Show(ResourceHelper.GetString("Application.InvalidDataBase"), ResourceHelper.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.m_dataBaseChooser.Clear();
					return;
				}
				pConnection.Close();
			}
		}		
		#endregion
	}

}
