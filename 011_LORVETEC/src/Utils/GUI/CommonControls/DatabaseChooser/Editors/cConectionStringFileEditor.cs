/*
 * Provides a connection-string editor whose connection string is the file name held by an embedded
 * file chooser. When a tag is given, the chooser's filter is narrowed to that tag's type. While
 * ConectionString is being set or Clear runs, a guard flag makes the chooser's FileSelected
 * handler skip, so only selections made by the user raise ConectionStringChanged.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static LORVETEC.Utils.DataBaseUtils;

namespace LORVETEC.Utils.GUI.CommonControls.DatabaseChooser.Editors
{
	internal class cConectionStringFileEditor : cConectionStringEditor
	{
		/// <summary>
		/// True only while this class itself changes the chooser, so that the resulting
		/// FileSelected event is not reported as a user change.
		/// </summary>
		private bool m_bIgnoreEvents = false;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private cFileOrFolderChooser m_ffcInput;
		private System.Windows.Forms.Label m_lbConnectionString;

		public cConectionStringFileEditor() : this(null) { }
		public cConectionStringFileEditor(cConnectionStringProviderTag oTag) : base(oTag)
		{
			InitializeComponent();
			// Builds a single-entry filter from the tag, for example alias "X" and tag "db" give
			// "X|*.db". It replaces the designer's all-files filter.
			if (oTag != null)
				m_ffcInput.AcceptedExtensions = oTag.Alias + "|*." + oTag.Tag;
		}

		public override string ConectionString
		{
			get
			{
				// The selected file path is the connection string, so it is null or empty when
				// nothing is chosen.
				return m_ffcInput.FileName;
			}
			set
			{
				m_bIgnoreEvents = true;
				m_ffcInput.FileName = value;
				m_bIgnoreEvents = false;
			}
		}

		public override void Clear()
		{
			m_bIgnoreEvents = true;
			m_ffcInput.Clear();
			m_bIgnoreEvents = false;
		}

		private void m_ffcInput_FileSelected(object source, string[] fileNames)
		{
			if (m_bIgnoreEvents)
				return;

			OnConectionStringChanged();
		}
	#region Dispose, Designer, etc.

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Codigo generado por el Diseñador de componentes
		private void InitializeComponent()
		{
			this.m_ffcInput = new cFileOrFolderChooser();
			this.m_lbConnectionString = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_ffcInput
			// 
			this.m_ffcInput.AcceptedExtensions = "Todos los ficheros|*.*";
			this.m_ffcInput.AllowDrop = true;
			this.m_ffcInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.m_ffcInput.FileMustExist = true;
			this.m_ffcInput.FileName = null;
			this.m_ffcInput.FileNames = null;
			this.m_ffcInput.FileSelectionEnabled = true;
			this.m_ffcInput.FolderName = null;
			this.m_ffcInput.FolderSelectionEnabled = false;
			this.m_ffcInput.Location = new System.Drawing.Point(0, 17);
			this.m_ffcInput.MultipleFileSelect = false;
			this.m_ffcInput.Name = "m_ffcInput";
			this.m_ffcInput.ProcessSubfolders = false;
			this.m_ffcInput.ProcessSubfolderSelectionEnabled = true;
			this.m_ffcInput.ShowBorder = false;
			this.m_ffcInput.SingleElementAutoSwitch = false;
			this.m_ffcInput.SingleElementMode = false;
			this.m_ffcInput.Size = new System.Drawing.Size(281, 25);
			this.m_ffcInput.TabIndex = 0;
			this.m_ffcInput.FileSelected += new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser.FileSelectedEvent(this.m_ffcInput_FileSelected);
			// 
			// m_lbConnectionString
			// 
			this.m_lbConnectionString.AutoSize = true;
			this.m_lbConnectionString.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_lbConnectionString.Location = new System.Drawing.Point(0, 0);
			this.m_lbConnectionString.Name = "m_lbConnectionString";
			this.m_lbConnectionString.Size = new System.Drawing.Size(110, 13);
			this.m_lbConnectionString.TabIndex = 2;
			this.m_lbConnectionString.Text = "Fichero Seleccionado";
			// 
			// cConectionStringFileEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_lbConnectionString);
			this.Controls.Add(this.m_ffcInput);
			this.Name = "cConectionStringFileEditor";
			this.Size = new System.Drawing.Size(281, 53);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
