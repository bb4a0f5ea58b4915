/*
 * A Windows Forms user control that lets the user pick either one or more files or a single
 * folder, by dialog buttons, drag and drop, or code. The two read-only text boxes hold the shown
 * paths, while m_bFileSet and m_bFolderSet record which one holds a real selection; every
 * successful setter marks its own side and puts a dashed placeholder in the other box. The
 * enablement properties decide which half is visible, and RefreshGUI then stacks the visible
 * halves and shrinks or grows the control to fit. Selections made through the dialogs, drops or
 * SetItems with notification are reported through FileSelected or FolderSelected. During
 * drag-over, AcceptItems checks the dropped paths against the enabled halves and the extension
 * patterns built by AcceptedExtensions.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using LORVETEC;
using LORVETEC.Data;

namespace LORVETEC.Utils.GUI.CommonControls
{
	/// <summary>
	/// Summary description for cFileOrFolderChooser.
	/// </summary>
	public class cFileOrFolderChooser : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.CheckBox m_chProcessSubfolders;
		private System.Windows.Forms.FolderBrowserDialog m_folderBrowserDialog;
		bool m_bFileSelectionEnabled = true;
		bool m_bFolderSelectionEnabled = true;
		bool m_bProcessSubfolderSelectionEnabled = true;
		private System.Windows.Forms.OpenFileDialog m_openFileDialog;
		private bool m_bReadOnly;
		bool m_bShowBorder = true;
		private System.Windows.Forms.TextBox m_edFileName;
		private System.Windows.Forms.Button m_btSelectFile;
		private System.Windows.Forms.TextBox m_edFolderName;
		private System.Windows.Forms.Button m_btSelectFolder;
		/// <summary>
		/// When true, the file and folder enablement flags are kept as opposites, so only one half
		/// is offered at a time.
		/// </summary>
		bool m_bSingleElementMode;
		/// <summary>
		/// In single element mode, lets assigning a file or folder switch the control over to the
		/// disabled half instead of ignoring the value.
		/// </summary>
		bool m_bSingleElementAutoSwitch;
		/// <summary>
		/// At most one of these two flags is true after any setter or Clear; both false means the
		/// text boxes hold only the prompt texts.
		/// </summary>
		bool m_bFileSet;
		bool m_bFolderSet;
		/// <summary>
		/// Case-insensitive regexes built from the dialog filter; null means no patterns, and then
		/// AcceptItems lets any file through.
		/// </summary>
		System.Text.RegularExpressions.Regex[] m_fileFilters;
		private System.Windows.Forms.GroupBox m_stFileBorder;
		private System.Windows.Forms.Panel m_stFileControls;
		private System.Windows.Forms.Panel m_stFolderControls;
		private System.Windows.Forms.GroupBox m_stFolderBorder;
		Panel m_stFile = new Panel();
		Panel m_stFolder = new Panel();

		public cFileOrFolderChooser()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();


			// Puts the localized prompt texts into both boxes and leaves both selection flags
			// false.
			Clear();

			RefreshGUI();

			

			// The borderless panels take the group boxes' bounds and anchors after
			// InitializeComponent has applied the resources, so they occupy the same place when
			// they replace the boxes.
			m_stFile.Parent = this;
			m_stFile.Bounds = m_stFileBorder.Bounds;
			m_stFile.Anchor = m_stFileBorder.Anchor;

			m_stFolder.Parent = this;
			m_stFolder.Bounds = m_stFolderBorder.Bounds;
			m_stFolder.Anchor = m_stFolderBorder.Anchor;
			

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		#region Properties

		[DefaultValue(false)]
		public bool ReadOnly
		{
			set
			{
				this.m_bReadOnly = value;

				RefreshGUI();
			}
			get
			{
				return this.m_bReadOnly;
			}
		}

		public bool MultipleFileSelect
		{
			set
			{
				m_openFileDialog.Multiselect = value;
			}
			get
			{
				return m_openFileDialog.Multiselect;
			}
		}

		public bool FileMustExist
		{
			set
			{
				m_openFileDialog.CheckFileExists = value;
			}
			get
			{
				return m_openFileDialog.CheckFileExists;
			}
		}

		public string AcceptedExtensions
		{
			set
			{
				// The value must be in OpenFileDialog filter format, alternating descriptions and
				// pattern lists, so only the odd entries are patterns.
				m_openFileDialog.Filter = value;
	
				string[] accepted = value.Split('|');
				ArrayList filters = new ArrayList(51);
				Regex regex;
				for (int i=1; i < accepted.Length; i+=2)
				foreach (string part in accepted[i].Split(';'))
				{
					// Example: "Images|*.jpg;*.PNG" yields the regexes ^.*\.jpg$ and ^.*\.PNG$.
					// "*.*" becomes "*", giving ^.*$, and "?" becomes ".?", which matches zero or
					// one character.
					string accept = part.Trim();
					if (accept == "*.*")
						accept = "*";

					string pattern = accept.Trim().Replace(".", "\\.").Replace("*", ".*").Replace("?", ".?");
					regex = new Regex("^" + pattern + "$", RegexOptions.IgnoreCase);
					filters.Add(regex);
				}
				if (filters.Count > 0)
					m_fileFilters = (Regex[])filters.ToArray(typeof(Regex));
				else
					m_fileFilters = null;
			}
			get
			{
				return m_openFileDialog.Filter;
			}
		}

		public bool ProcessSubfolders
		{
			set
			{
				m_chProcessSubfolders.Checked = value;
			}
			get
			{
				return m_chProcessSubfolders.Checked;
			}
		}

		public bool ProcessSubfolderSelectionEnabled
		{
			set
			{
				m_bProcessSubfolderSelectionEnabled = value;
				RefreshGUI();
			}
			get
			{
				return m_bProcessSubfolderSelectionEnabled;
			}
		}

		/// <summary>
		/// if set to true only Folders of files will be stored
		/// </summary>
		public bool SingleElementMode
		{
			set
			{
				m_bSingleElementMode = value;
				// Turning the mode on forces the folder half to the opposite of the file half;
				// turning it off leaves both flags as they are.
				if (m_bSingleElementMode)
					m_bFolderSelectionEnabled = !m_bFileSelectionEnabled;
				RefreshGUI();
			}
			get
			{
				return m_bSingleElementMode;
			}
		}

		public bool SingleElementAutoSwitch
		{
			set
			{
				m_bSingleElementAutoSwitch = value;
			}
			get
			{
				return m_bSingleElementAutoSwitch;
			}
		}

		public bool FileSelectionEnabled
		{
			set
			{
				// In single mode the two flags mirror each other. Otherwise the file half can be
				// disabled only while the folder half is still enabled, so at least one half stays
				// visible.
				if (m_bSingleElementMode)
				{
					m_bFileSelectionEnabled = value;
					m_bFolderSelectionEnabled = !m_bFileSelectionEnabled;
				}
				else
				{
					if (value || (!value && m_bFolderSelectionEnabled))
						m_bFileSelectionEnabled = value;
				}

				RefreshGUI();
			}
			get
			{
				return m_bFileSelectionEnabled;
			}
		}

		public bool FolderSelectionEnabled
		{
			set
			{
				// Same rule as FileSelectionEnabled: the flags mirror each other in single mode,
				// and otherwise the folder half cannot be disabled while the file half is already
				// off.
				if (m_bSingleElementMode)
				{
					m_bFolderSelectionEnabled = value;
					m_bFileSelectionEnabled = !m_bFolderSelectionEnabled;
				}
				else
				{
					if (value || (!value && m_bFileSelectionEnabled))
						m_bFolderSelectionEnabled = value;
				}
				RefreshGUI();
			}
			get
			{
				return m_bFolderSelectionEnabled;
			}
		}

		/// <summary>
		/// return the file path and name
		/// </summary>
		public string FileName
		{
			get
			{
				// After FileNames has been assigned, this returns the whole semicolon-joined list
				// rather than a single path.
				if (m_bFileSet)
					return m_edFileName.Text;
				else
					return null;
			}
			set
			{
				// A null value is ignored. On a disabled half the value is applied only in single
				// mode with auto-switch, and then FileSelectionEnabled also turns the folder half
				// off.
				if (value == null)
					return;
				if (!m_bFileSelectionEnabled)
					if (!m_bSingleElementMode)
						return;
					else
						if (!m_bSingleElementAutoSwitch)
							return;
						else
							FileSelectionEnabled = true;

				bool bFileExisits = false;

				// With FileMustExist set, a path that does not exist is silently dropped and the
				// previous selection stays.
				if (m_openFileDialog.CheckFileExists)
					bFileExisits = System.IO.File.Exists(value);
				else
					bFileExisits = true;
    
				if (bFileExisits)
				{
					m_edFileName.Text = value;
					m_edFolderName.Text = @"----------------";

					m_bFileSet = true;
					m_bFolderSet = false;
				}
				
			}
		}

		public string[] FileNames
		{
			get
			{
				if (m_bFileSet)
				{
					string val = m_edFileName.Text;

					// Inverse of the setter's join; a single path comes back as a one-element
					// array.
					return val.Split(';');
				}
				else
					return null;
			}
			set
			{
				if (value == null)
					return;
				if (!m_bFileSelectionEnabled)
					if (!m_bSingleElementMode)
						return;
					else
						if (!m_bSingleElementAutoSwitch)
							return;
						else
							FileSelectionEnabled = true;

				// Joins the names with ';', e.g. {"a.txt","b.txt"} becomes "a.txt;b.txt". Unlike
				// FileName, no existence check is made.
				string val = value[0];
				for (int i=1; i < value.Length; i++)
					val += ";" + value[i];

				m_edFileName.Text = val;
				m_edFolderName.Text = @"----------------";

				m_bFileSet = true;
				m_bFolderSet = false;
			}
		}

		/// <summary>
		/// return the selected folder name, or null in case no folder is selected
		/// </summary>
		public string FolderName
		{
			get
			{
				if (m_bFolderSet)
					return m_edFolderName.Text;
				else
					return null;
			}
			set
			{
				if (value == null)
					return;
				if (!m_bFolderSelectionEnabled)
					if (!m_bSingleElementMode)
						return;
					else
						if (!m_bSingleElementAutoSwitch)
							return;
						else
							FolderSelectionEnabled = true;

				// A folder is stored only if it exists, whatever FileMustExist says; otherwise the
				// call has no effect.
				if (System.IO.Directory.Exists(value))
				{
					m_edFolderName.Text = value;
					m_edFileName.Text = @"----------------";

					m_bFolderSet = true;
					m_bFileSet = false;
				}
			}
		}

		public bool ShowBorder
		{
			set
			{
				// Moves the two inner control panels between the group boxes and the borderless
				// panels. Inside a group box they are inset 6 left and 12 top and lose 12 in
				// width, e.g. a box 300 wide gives a 288-wide panel; without a border they sit at
				// 0,0 at full width.
				if (m_bShowBorder != value)
				{
					m_bShowBorder = value;

					if (m_bShowBorder)
					{
						m_stFileControls.Parent = m_stFileBorder;
						m_stFileControls.Left = 6;
						m_stFileControls.Top = 12;
						m_stFileControls.Width = m_stFileBorder.Width - 12;
						m_stFolderControls.Parent = m_stFolderBorder;
						m_stFolderControls.Left = 6;
						m_stFolderControls.Top = 12;
						m_stFolderControls.Width = m_stFolderBorder.Width - 12;
					}
					else
					{
						m_stFileControls.Parent = m_stFile;
						m_stFileControls.Left = 0;
						m_stFileControls.Top = 0;
						m_stFileControls.Width = m_stFileBorder.Width;
						m_stFolderControls.Parent = m_stFolder;
						m_stFolderControls.Left = 0;
						m_stFolderControls.Top = 0;
						m_stFolderControls.Width = m_stFolderBorder.Width;
					}
					RefreshGUI();
				}
			}
			get
			{
				return m_bShowBorder;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// FileSelected always receives an array, even for a single file; FolderSelected receives
		/// the folder path.
		/// </summary>
		public delegate void FileSelectedEvent(object source, string[] fileNames); 
		public delegate void FolderSelectedEvent(object source, string folderName); 

		public event FileSelectedEvent FileSelected;
		public event FolderSelectedEvent FolderSelected;
		#endregion

		#region Methods
		/// <summary>
		/// gets a cut/copy/paste array
		/// </summary>
		/// <param name="fileNames"></param>
		public void SetItems(string[] fileNames)
		{
			SetItems(fileNames, false);
		}

		/// <summary>
		/// gets a cut/copy/paste array
		/// </summary>
		/// <param name="fileNames"></param>
		public void SetItems(string[] fileNames, bool bNotify)
		{
			// A single path is routed through SetItem, which checks whether it is a folder.
			// Several paths are always stored as files, and listeners receive the array exactly as
			// passed.
			if (fileNames.Length == 1)
			{
				SetItem(fileNames[0], bNotify);
				return;
			}

			FileNames = fileNames;

			if (bNotify)
			{
				//something has been set notify eventual listeners
				if (FileSelected != null)
					FileSelected(this, fileNames);
			}
		}

		/// <summary>
		/// get the current file(s)/folder selection as a single element array
		/// - incase no file/folder or file(s) are selected null is returned
		/// </summary>
		/// <returns></returns>
		public string[] GetItems()
		{
			bool bIsFolder = false;
			return GetItems(ref bIsFolder);
		}


		/// <summary>
		/// get the current file(s)/folder selection as a single element array
		/// - incase no file/folder or file(s) are selected null is returned
		/// </summary>
		/// <returns></returns>
		public string[] GetItems(ref bool bIsFolder)
		{
			// Files are checked before folders. A multiple selection comes back as one element
			// holding the semicolon-joined text, not split.
			if (m_bFileSet)
			{
				bIsFolder = false;
				return new string[]{m_edFileName.Text};
			}
			else if (m_bFolderSet)
			{
				bIsFolder = true;
				return new string[]{m_edFolderName.Text};
			}
			else
				return null;
		}
	
		/// <summary>
		/// resets the current file/folder selection
		/// </summary>
		public void Clear()
		{
			// The same resource strings also serve as the dialog titles in the button handlers.
			m_edFileName.Text = ResourceHelper.GetString("FileOrFolderChooser.SelectFile");
			m_edFolderName.Text = ResourceHelper.GetString("FileOrFolderChooser.SelectFolder");

			m_bFileSet = false;
			m_bFolderSet = false;
		}

		public bool AcceptItems(string[] files)
		{
			bool bAccepted = false;
			// A disabled half still counts as available when single mode with auto-switch would
			// let a setter switch to it.
			bool bFileEnabled = (m_bFileSelectionEnabled || (m_bSingleElementMode && m_bSingleElementAutoSwitch));
			bool bFolderEnabled = (m_bFolderSelectionEnabled || (m_bSingleElementMode && m_bSingleElementAutoSwitch));
			bool bFilesSelection = false;
			bool bFoldersSelection = false;

			// A single path is classified by its directory attribute. Several paths count as files
			// only when the file dialog allows multiple selection and none is a directory; folders
			// are never accepted in a group.
			if (files.Length == 1)
			{
				FileAttributes attr = System.IO.File.GetAttributes(files[0]);
				if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
					bFoldersSelection = true;
				else
					bFilesSelection = true;
			}
			else
				//more than one element selected
				if (m_openFileDialog.Multiselect)
				{
					bFilesSelection = true;
					foreach (string file in files)
						if ((System.IO.File.GetAttributes(file) & FileAttributes.Directory) == FileAttributes.Directory)
						{
							bFilesSelection = false;
							break;
						}
				}

			// Every file must match at least one extension pattern. Example: with only *.txt,
			// dropping a.txt and b.doc is rejected.
			if (bFileEnabled && bFilesSelection != false)
			{
				if (m_fileFilters != null && m_fileFilters.Length > 0)
				{
					bAccepted = true;
					foreach (string file in files)
						if (!FileUtils.FileMatches(file, m_fileFilters))
						{
							bAccepted = false;
							break;
						}
				}
				else
					bAccepted = true;
			}
			else
				if (bFolderEnabled)
			{
				if (bFoldersSelection)
					bAccepted = true;
			}

			return bAccepted;
		}
		#endregion

		#region Private Methods
		void RefreshGUI()
		{
			int height = this.Height;

			// The text boxes are read-only from the designer, so disabling the buttons is enough
			// to block user changes.
			m_btSelectFile.Enabled =!m_bReadOnly;
			m_btSelectFolder.Enabled = !m_bReadOnly;

			// For each enabled half, exactly one of the borderless panel and the group box is
			// visible, depending on ShowBorder.
			m_stFile.Visible = (m_bFileSelectionEnabled && !m_bShowBorder);
			m_stFolder.Visible = (m_bFolderSelectionEnabled && !m_bShowBorder);

			m_stFileBorder.Visible = (m_bFileSelectionEnabled && m_bShowBorder);
			m_stFolderBorder.Visible = (m_bFolderSelectionEnabled && m_bShowBorder);

			m_chProcessSubfolders.Visible = m_bProcessSubfolderSelectionEnabled;

			// Each ClientRectangle is offset by its control's Location so that Bottom is measured
			// in the parent's coordinates.
			Rectangle fileBorder = m_stFileBorder.ClientRectangle;
			fileBorder.Offset(m_stFileBorder.Location);
			Rectangle fileControls = m_stFileControls.ClientRectangle;
			fileControls.Offset(m_stFileControls.Location);
			Rectangle folderBorder = m_stFolderBorder.ClientRectangle;
			folderBorder.Offset(m_stFolderBorder.Location);
			Rectangle folderControls = m_stFolderControls.ClientRectangle;
			folderControls.Offset(m_stFolderControls.Location);
			Rectangle processSubFolders = m_chProcessSubfolders.ClientRectangle;
			processSubFolders.Offset(m_chProcessSubfolders.Location);
			
			// With the subfolder checkbox shown, the folder panel is made tall enough to reach the
			// checkbox's bottom; otherwise it gets the same height as the file panel.
			if (m_bProcessSubfolderSelectionEnabled)
			{
				m_stFolderControls.Size = new Size(folderControls.Width, processSubFolders.Bottom);
				folderControls.Height = m_stFolderControls.Height;
			}
			else
			{
				m_stFolderControls.Size = new Size(folderControls.Width, fileControls.Height);
				folderControls.Height = m_stFolderControls.Height;
			}

			if (m_bShowBorder)
			{
				// adapt the size of file and folder GroupBox
				// as well as the possibly needed correction of  bordersfile GroupBox
				m_stFileBorder.Height = fileControls.Bottom + 6;
				m_stFolderBorder.Height = folderControls.Bottom + 6;
				

				// The folder half is stacked 2 pixels below the file half, or moves up to the file
				// half's place when files are hidden.
				if (m_bFileSelectionEnabled)
					// if enabled place the folder GroupBox near the file GroupBox
					m_stFolderBorder.Location = new Point(fileBorder.Left, fileBorder.Bottom + 2);
				else
					// otherwise at the old location of the file GroupBox
					m_stFolderBorder.Location = new Point(fileBorder.Left, fileBorder.Top);

				// The control ends at the bottom of the last visible half.
				if (m_bFolderSelectionEnabled)
					height = m_stFolderBorder.Bottom;
				else
					height = m_stFileBorder.Bottom;
			}
			else
			{
				// adapt the size of file and folder GroupBox
				// as well as the possibly needed correction of  bordersfile GroupBox
				m_stFile.Height = fileControls.Bottom;
				m_stFolder.Height = folderControls.Bottom;
				

				if (m_bFileSelectionEnabled)
					// if enabled place the folder GroupBox near the file GroupBox
					m_stFolder.Location = new Point(m_stFile.Left, m_stFile.Bottom + 2);
				else
					// otherwise at the old location of the file GroupBox
					m_stFolder.Location = new Point(m_stFile.Left, m_stFile.Top);

				if (m_bFolderSelectionEnabled)
					height = m_stFolder.Bottom;
				else
					height = m_stFile.Bottom;
			}

			// A changed height raises Resize and SizeChanged, whose handlers call RefreshGUI
			// again.
			this.Height = height;
		}

		/// <summary>
		/// Whether a path is a folder is decided by Directory.Exists alone, so a path that does not
		/// exist takes the file route. The event payload is read back from the text box, not taken
		/// from the argument.
		/// </summary>
		void SetItem(string fileName, bool bNotify)
		{
			// just one element is given
			if (System.IO.Directory.Exists(fileName))
			{
				FolderName = fileName;
				if (bNotify)
					//notify waiting controls
					if (FolderSelected != null)
						FolderSelected(this, m_edFolderName.Text);
			}
			else
			{
				FileName = fileName;
				if (bNotify)
					//notify waiting controls
					if (FileSelected != null)
						FileSelected(this, new string[]{m_edFileName.Text});
			}
		}
		#endregion

		#region Local Event Handling
		private void cFileOrFolderChooser_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Only the size is applied, and heights of 158 or less are raised to 158.
			this.SetBounds(0, 0, this.Width, this.Height <= 158 ? 158 : this.Height, BoundsSpecified.Size);
		}

		private void cFileOrFolderChooser_Resize(object sender, System.EventArgs e)
		{
			RefreshGUI();
		}

		private void cFileOrFolderChooser_SizeChanged(object sender, System.EventArgs e)
		{
			RefreshGUI();
		}

		private void m_btSelectFile_Click(object sender, System.EventArgs e)
		{
			m_openFileDialog.Title = ResourceHelper.GetString("FileOrFolderChooser.SelectFile");
			// With multiple selection on, even a single chosen file goes through SetItems, which
			// sends it on to SetItem.
			if (m_openFileDialog.ShowDialog() == DialogResult.OK)
				if (m_openFileDialog.Multiselect)
				{
					SetItems(m_openFileDialog.FileNames, true);
				}
				else
				{
					SetItem(m_openFileDialog.FileName, true);
				}
		}

		private void m_btSelectFolder_Click(object sender, System.EventArgs e)
		{
			m_folderBrowserDialog.Description = ResourceHelper.GetString("FileOrFolderChooser.SelectFolder");
			// The browser starts at the current folder only when a folder is really selected, not
			// at the placeholder or prompt text.
			if (m_bFolderSet)
				m_folderBrowserDialog.SelectedPath = m_edFolderName.Text;
			else
				m_folderBrowserDialog.SelectedPath = "";

			if (m_folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{	
				SetItem(m_folderBrowserDialog.SelectedPath, true);
			}
		}

		private void cFileOrFolderChooser_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The effect is Move only when DragOver had AcceptItems approve the same data, so
			// rejected drops are ignored here.
			if (e.Effect == DragDropEffects.Move)
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				SetItems(files, true);
			}
		}

		private void cFileOrFolderChooser_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			bool bAccepted = false;
			// Starting from None means data without file paths, or with paths that are rejected,
			// shows the no-drop cursor.
			e.Effect = DragDropEffects.None;

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				bAccepted = AcceptItems(files);
			}

			if (bAccepted)
				e.Effect = DragDropEffects.Move;
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cFileOrFolderChooser));
			this.m_stFileBorder = new System.Windows.Forms.GroupBox();
			this.m_edFileName = new System.Windows.Forms.TextBox();
			this.m_btSelectFile = new System.Windows.Forms.Button();
			this.m_stFolderBorder = new System.Windows.Forms.GroupBox();
			this.m_chProcessSubfolders = new System.Windows.Forms.CheckBox();
			this.m_edFolderName = new System.Windows.Forms.TextBox();
			this.m_btSelectFolder = new System.Windows.Forms.Button();
			this.m_folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.m_stFileControls = new System.Windows.Forms.Panel();
			this.m_stFolderControls = new System.Windows.Forms.Panel();
			this.m_stFileBorder.SuspendLayout();
			this.m_stFolderBorder.SuspendLayout();
			this.m_stFileControls.SuspendLayout();
			this.m_stFolderControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stFileBorder
			// 
			resources.ApplyResources(this.m_stFileBorder, "m_stFileBorder");
			this.m_stFileBorder.Controls.Add(this.m_stFileControls);
			this.m_stFileBorder.Name = "m_stFileBorder";
			this.m_stFileBorder.TabStop = false;
			// 
			// m_edFileName
			// 
			resources.ApplyResources(this.m_edFileName, "m_edFileName");
			this.m_edFileName.Name = "m_edFileName";
			this.m_edFileName.ReadOnly = true;
			// 
			// m_btSelectFile
			// 
			resources.ApplyResources(this.m_btSelectFile, "m_btSelectFile");
			this.m_btSelectFile.Image = global::LORVETEC.Utils.GUI.Properties.Resources.Document;
			this.m_btSelectFile.Name = "m_btSelectFile";
			this.m_btSelectFile.Click += new System.EventHandler(this.m_btSelectFile_Click);
			// 
			// m_stFolderBorder
			// 
			resources.ApplyResources(this.m_stFolderBorder, "m_stFolderBorder");
			this.m_stFolderBorder.Controls.Add(this.m_stFolderControls);
			this.m_stFolderBorder.Name = "m_stFolderBorder";
			this.m_stFolderBorder.TabStop = false;
			// 
			// m_chProcessSubfolders
			// 
			resources.ApplyResources(this.m_chProcessSubfolders, "m_chProcessSubfolders");
			this.m_chProcessSubfolders.Name = "m_chProcessSubfolders";
			// 
			// m_edFolderName
			// 
			resources.ApplyResources(this.m_edFolderName, "m_edFolderName");
			this.m_edFolderName.Name = "m_edFolderName";
			this.m_edFolderName.ReadOnly = true;
			// 
			// m_btSelectFolder
			// 
			resources.ApplyResources(this.m_btSelectFolder, "m_btSelectFolder");
			this.m_btSelectFolder.Image = global::LORVETEC.Utils.GUI.Properties.Resources.FolderOpened;
			this.m_btSelectFolder.Name = "m_btSelectFolder";
			this.m_btSelectFolder.Click += new System.EventHandler(this.m_btSelectFolder_Click);
			// 
			// m_openFileDialog
			// 
			resources.ApplyResources(this.m_openFileDialog, "m_openFileDialog");
			// 
			// m_stFileControls
			// 
			resources.ApplyResources(this.m_stFileControls, "m_stFileControls");
			this.m_stFileControls.Controls.Add(this.m_edFileName);
			this.m_stFileControls.Controls.Add(this.m_btSelectFile);
			this.m_stFileControls.Name = "m_stFileControls";
			// 
			// m_stFolderControls
			// 
			resources.ApplyResources(this.m_stFolderControls, "m_stFolderControls");
			this.m_stFolderControls.Controls.Add(this.m_edFolderName);
			this.m_stFolderControls.Controls.Add(this.m_btSelectFolder);
			this.m_stFolderControls.Controls.Add(this.m_chProcessSubfolders);
			this.m_stFolderControls.Name = "m_stFolderControls";
			// 
			// cFileOrFolderChooser
			// 
			this.AllowDrop = true;
			this.Controls.Add(this.m_stFileBorder);
			this.Controls.Add(this.m_stFolderBorder);
			this.Name = "cFileOrFolderChooser";
			resources.ApplyResources(this, "$this");
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.cFileOrFolderChooser_DragOver);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.cFileOrFolderChooser_Layout);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.cFileOrFolderChooser_DragDrop);
			this.Resize += new System.EventHandler(this.cFileOrFolderChooser_Resize);
			this.SizeChanged += new System.EventHandler(this.cFileOrFolderChooser_SizeChanged);
			this.m_stFileBorder.ResumeLayout(false);
			this.m_stFolderBorder.ResumeLayout(false);
			this.m_stFileControls.ResumeLayout(false);
			this.m_stFileControls.PerformLayout();
			this.m_stFolderControls.ResumeLayout(false);
			this.m_stFolderControls.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
