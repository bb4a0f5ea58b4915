/*
 * Main window that hosts the template designer control, routes its menus to it and keeps a list of
 * recently opened template files. The constructor reads that list from Content.config next to the
 * executable, subscribes to the designer's active-document event and loads printer extensions. The
 * Closing handler writes the list back to the same file. Each change of active document puts the
 * file at the front of the list, and the File menu shows the list when it pops up. The four
 * recent-file handlers open entries by index, and each printer extension item passes the object in
 * its Tag to the designer for printing.
 */
#region Units referenced

using LORVETEC.Data;
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;

#endregion

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Main window of the template designer.
	/// </summary>
	public class cMainForm : System.Windows.Forms.Form
	{
		private cTemplateDesignerCtrl	 oTemplateCtrl;
		private System.Windows.Forms.MainMenu oMainMenu;
		private System.Windows.Forms.MenuItem mnuOpenFile;
		private System.Windows.Forms.MenuItem mnuSeparatorA0;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuSeparatorA1;
		private System.Windows.Forms.MenuItem mnuNewFile;
		private System.Windows.Forms.MenuItem mnuSaveFile;
		private System.Windows.Forms.MenuItem mnuSaveToFile;
		private System.Windows.Forms.MenuItem mnuLastFile0;
		private System.Windows.Forms.MenuItem mnuLastFile1;
		private System.Windows.Forms.MenuItem mnuLastFile2;
		private System.Windows.Forms.MenuItem mnuLastFile3;
		private System.Windows.Forms.MenuItem mnuMainFile;
		private System.Windows.Forms.MenuItem mnuTools;
		private System.Windows.Forms.MenuItem mnuGridSize;
		private System.Windows.Forms.MenuItem mnuLanguage;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpContents;
		private System.Windows.Forms.MenuItem mnuHelpIndex;
		private System.Windows.Forms.MenuItem mnuHelpSearch;
		private System.Windows.Forms.HelpProvider oHelpProvider;
		private System.Windows.Forms.MenuItem mnuSeparatorA2;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Recent template paths, newest first; the active-document handler inserts at index 0 and
		/// drops index 3 when four entries are already held.
		/// </summary>
		private ArrayList m_oLastFiles					   = new ArrayList(4);

		#region Initialization and shared methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public cMainForm()
		{
			// Runs before any handler can call ResourceHelper.GetString, such as the title update
			// in template_OnActiveDocumentChanged.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");
			InitializeComponent();
			// Subscribes through the type name, so this is a class-level event of cPrintDocument
			// rather than one tied to a single document.
			cPrintDocument.OnResolveUserItem		+= new cPrintDocument.ResolveUserItemEventHandler(document_OnResolveUserItem);
			oTemplateCtrl.OnActiveDocumentChanged	+= new cTemplateDesignerCtrl.ActiveDocumentChangedEventHandler(template_OnActiveDocumentChanged);
			string sFileName = Path.GetDirectoryName(Application.ExecutablePath) + @"\Content.config";
			if(File.Exists(sFileName))
			{
				XmlTextReader oXmlReader = new XmlTextReader(sFileName);
				// The reader overload appends to m_oLastFiles, so it runs here while the list is
				// still empty; if the root element is not Document, its ArgumentException leaves
				// the constructor.
				Serialize(oXmlReader);
				oXmlReader.Close();
				oXmlReader = null;
			}
			template_LoadPrinterExtensions();
		}

		private void cMainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The file is created or overwritten on every close, so the list is saved even when it
			// has not changed.
			string sFileName = Path.GetDirectoryName(Application.ExecutablePath) + @"\Content.config";
			XmlTextWriter oXmlWriter = new XmlTextWriter(sFileName, System.Text.Encoding.UTF8);
			Serialize(oXmlWriter);
			oXmlWriter.Close();
			oXmlWriter = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">TRUE to release managed resources</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMainForm));
			this.oTemplateCtrl = new LORVETEC.Graphics.PrinterEngine.cTemplateDesignerCtrl();
			this.oMainMenu = new System.Windows.Forms.MainMenu();
			this.mnuMainFile = new System.Windows.Forms.MenuItem();
			this.mnuNewFile = new System.Windows.Forms.MenuItem();
			this.mnuOpenFile = new System.Windows.Forms.MenuItem();
			this.mnuSaveFile = new System.Windows.Forms.MenuItem();
			this.mnuSaveToFile = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorA0 = new System.Windows.Forms.MenuItem();
			this.mnuLastFile0 = new System.Windows.Forms.MenuItem();
			this.mnuLastFile1 = new System.Windows.Forms.MenuItem();
			this.mnuLastFile2 = new System.Windows.Forms.MenuItem();
			this.mnuLastFile3 = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorA1 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuTools = new System.Windows.Forms.MenuItem();
			this.mnuGridSize = new System.Windows.Forms.MenuItem();
			this.mnuLanguage = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpContents = new System.Windows.Forms.MenuItem();
			this.mnuHelpIndex = new System.Windows.Forms.MenuItem();
			this.mnuHelpSearch = new System.Windows.Forms.MenuItem();
			this.oHelpProvider = new System.Windows.Forms.HelpProvider();
			this.mnuSeparatorA2 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// oTemplateCtrl
			// 
			this.oTemplateCtrl.AccessibleDescription = resources.GetString("oTemplateCtrl.AccessibleDescription");
			this.oTemplateCtrl.AccessibleName = resources.GetString("oTemplateCtrl.AccessibleName");
			this.oTemplateCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oTemplateCtrl.Anchor")));
			this.oTemplateCtrl.AutoScroll = ((bool)(resources.GetObject("oTemplateCtrl.AutoScroll")));
			this.oTemplateCtrl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("oTemplateCtrl.AutoScrollMargin")));
			this.oTemplateCtrl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("oTemplateCtrl.AutoScrollMinSize")));
			this.oTemplateCtrl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("oTemplateCtrl.BackgroundImage")));
			this.oTemplateCtrl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oTemplateCtrl.Dock")));
			this.oTemplateCtrl.Enabled = ((bool)(resources.GetObject("oTemplateCtrl.Enabled")));
			this.oTemplateCtrl.Font = ((System.Drawing.Font)(resources.GetObject("oTemplateCtrl.Font")));
			this.oTemplateCtrl.GridSize = 5;
			this.oHelpProvider.SetHelpKeyword(this.oTemplateCtrl, resources.GetString("oTemplateCtrl.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this.oTemplateCtrl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("oTemplateCtrl.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this.oTemplateCtrl, resources.GetString("oTemplateCtrl.HelpString"));
			this.oTemplateCtrl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oTemplateCtrl.ImeMode")));
			this.oTemplateCtrl.Location = ((System.Drawing.Point)(resources.GetObject("oTemplateCtrl.Location")));
			this.oTemplateCtrl.Name = "oTemplateCtrl";
			this.oTemplateCtrl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oTemplateCtrl.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this.oTemplateCtrl, ((bool)(resources.GetObject("oTemplateCtrl.ShowHelp"))));
			this.oTemplateCtrl.Size = ((System.Drawing.Size)(resources.GetObject("oTemplateCtrl.Size")));
			this.oTemplateCtrl.TabIndex = ((int)(resources.GetObject("oTemplateCtrl.TabIndex")));
			this.oTemplateCtrl.Visible = ((bool)(resources.GetObject("oTemplateCtrl.Visible")));
			// 
			// oMainMenu
			// 
			this.oMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuMainFile,
																					  this.mnuTools,
																					  this.mnuHelp});
			this.oMainMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oMainMenu.RightToLeft")));
			// 
			// mnuMainFile
			// 
			this.mnuMainFile.Enabled = ((bool)(resources.GetObject("mnuMainFile.Enabled")));
			this.mnuMainFile.Index = 0;
			this.mnuMainFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuNewFile,
																						this.mnuOpenFile,
																						this.mnuSaveFile,
																						this.mnuSaveToFile,
																						this.mnuSeparatorA2,
																						this.mnuSeparatorA0,
																						this.mnuLastFile0,
																						this.mnuLastFile1,
																						this.mnuLastFile2,
																						this.mnuLastFile3,
																						this.mnuSeparatorA1,
																						this.mnuExit});
			this.mnuMainFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuMainFile.Shortcut")));
			this.mnuMainFile.ShowShortcut = ((bool)(resources.GetObject("mnuMainFile.ShowShortcut")));
			this.mnuMainFile.Text = resources.GetString("mnuMainFile.Text");
			this.mnuMainFile.Visible = ((bool)(resources.GetObject("mnuMainFile.Visible")));
			this.mnuMainFile.Popup += new System.EventHandler(this.mnuMainFile_Popup);
			// 
			// mnuNewFile
			// 
			this.mnuNewFile.Enabled = ((bool)(resources.GetObject("mnuNewFile.Enabled")));
			this.mnuNewFile.Index = 0;
			this.mnuNewFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuNewFile.Shortcut")));
			this.mnuNewFile.ShowShortcut = ((bool)(resources.GetObject("mnuNewFile.ShowShortcut")));
			this.mnuNewFile.Text = resources.GetString("mnuNewFile.Text");
			this.mnuNewFile.Visible = ((bool)(resources.GetObject("mnuNewFile.Visible")));
			this.mnuNewFile.Click += new System.EventHandler(this.mnuNewFile_Click);
			// 
			// mnuOpenFile
			// 
			this.mnuOpenFile.Enabled = ((bool)(resources.GetObject("mnuOpenFile.Enabled")));
			this.mnuOpenFile.Index = 1;
			this.mnuOpenFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuOpenFile.Shortcut")));
			this.mnuOpenFile.ShowShortcut = ((bool)(resources.GetObject("mnuOpenFile.ShowShortcut")));
			this.mnuOpenFile.Text = resources.GetString("mnuOpenFile.Text");
			this.mnuOpenFile.Visible = ((bool)(resources.GetObject("mnuOpenFile.Visible")));
			this.mnuOpenFile.Click += new System.EventHandler(this.mnuOpenFile_Click);
			// 
			// mnuSaveFile
			// 
			this.mnuSaveFile.Enabled = ((bool)(resources.GetObject("mnuSaveFile.Enabled")));
			this.mnuSaveFile.Index = 2;
			this.mnuSaveFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSaveFile.Shortcut")));
			this.mnuSaveFile.ShowShortcut = ((bool)(resources.GetObject("mnuSaveFile.ShowShortcut")));
			this.mnuSaveFile.Text = resources.GetString("mnuSaveFile.Text");
			this.mnuSaveFile.Visible = ((bool)(resources.GetObject("mnuSaveFile.Visible")));
			this.mnuSaveFile.Click += new System.EventHandler(this.mnuSaveFile_Click);
			// 
			// mnuSaveToFile
			// 
			this.mnuSaveToFile.Enabled = ((bool)(resources.GetObject("mnuSaveToFile.Enabled")));
			this.mnuSaveToFile.Index = 3;
			this.mnuSaveToFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSaveToFile.Shortcut")));
			this.mnuSaveToFile.ShowShortcut = ((bool)(resources.GetObject("mnuSaveToFile.ShowShortcut")));
			this.mnuSaveToFile.Text = resources.GetString("mnuSaveToFile.Text");
			this.mnuSaveToFile.Visible = ((bool)(resources.GetObject("mnuSaveToFile.Visible")));
			this.mnuSaveToFile.Click += new System.EventHandler(this.mnuSaveToFile_Click);
			// 
			// mnuSeparatorA0
			// 
			this.mnuSeparatorA0.Enabled = ((bool)(resources.GetObject("mnuSeparatorA0.Enabled")));
			this.mnuSeparatorA0.Index = 5;
			this.mnuSeparatorA0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorA0.Shortcut")));
			this.mnuSeparatorA0.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorA0.ShowShortcut")));
			this.mnuSeparatorA0.Text = resources.GetString("mnuSeparatorA0.Text");
			this.mnuSeparatorA0.Visible = ((bool)(resources.GetObject("mnuSeparatorA0.Visible")));
			// 
			// mnuLastFile0
			// 
			this.mnuLastFile0.Enabled = ((bool)(resources.GetObject("mnuLastFile0.Enabled")));
			this.mnuLastFile0.Index = 6;
			this.mnuLastFile0.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLastFile0.Shortcut")));
			this.mnuLastFile0.ShowShortcut = ((bool)(resources.GetObject("mnuLastFile0.ShowShortcut")));
			this.mnuLastFile0.Text = resources.GetString("mnuLastFile0.Text");
			this.mnuLastFile0.Visible = ((bool)(resources.GetObject("mnuLastFile0.Visible")));
			this.mnuLastFile0.Click += new System.EventHandler(this.mnuLastFile0_Click);
			// 
			// mnuLastFile1
			// 
			this.mnuLastFile1.Enabled = ((bool)(resources.GetObject("mnuLastFile1.Enabled")));
			this.mnuLastFile1.Index = 7;
			this.mnuLastFile1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLastFile1.Shortcut")));
			this.mnuLastFile1.ShowShortcut = ((bool)(resources.GetObject("mnuLastFile1.ShowShortcut")));
			this.mnuLastFile1.Text = resources.GetString("mnuLastFile1.Text");
			this.mnuLastFile1.Visible = ((bool)(resources.GetObject("mnuLastFile1.Visible")));
			this.mnuLastFile1.Click += new System.EventHandler(this.mnuLastFile1_Click);
			// 
			// mnuLastFile2
			// 
			this.mnuLastFile2.Enabled = ((bool)(resources.GetObject("mnuLastFile2.Enabled")));
			this.mnuLastFile2.Index = 8;
			this.mnuLastFile2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLastFile2.Shortcut")));
			this.mnuLastFile2.ShowShortcut = ((bool)(resources.GetObject("mnuLastFile2.ShowShortcut")));
			this.mnuLastFile2.Text = resources.GetString("mnuLastFile2.Text");
			this.mnuLastFile2.Visible = ((bool)(resources.GetObject("mnuLastFile2.Visible")));
			this.mnuLastFile2.Click += new System.EventHandler(this.mnuLastFile2_Click);
			// 
			// mnuLastFile3
			// 
			this.mnuLastFile3.Enabled = ((bool)(resources.GetObject("mnuLastFile3.Enabled")));
			this.mnuLastFile3.Index = 9;
			this.mnuLastFile3.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLastFile3.Shortcut")));
			this.mnuLastFile3.ShowShortcut = ((bool)(resources.GetObject("mnuLastFile3.ShowShortcut")));
			this.mnuLastFile3.Text = resources.GetString("mnuLastFile3.Text");
			this.mnuLastFile3.Visible = ((bool)(resources.GetObject("mnuLastFile3.Visible")));
			this.mnuLastFile3.Click += new System.EventHandler(this.mnuLastFile3_Click);
			// 
			// mnuSeparatorA1
			// 
			this.mnuSeparatorA1.Enabled = ((bool)(resources.GetObject("mnuSeparatorA1.Enabled")));
			this.mnuSeparatorA1.Index = 10;
			this.mnuSeparatorA1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorA1.Shortcut")));
			this.mnuSeparatorA1.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorA1.ShowShortcut")));
			this.mnuSeparatorA1.Text = resources.GetString("mnuSeparatorA1.Text");
			this.mnuSeparatorA1.Visible = ((bool)(resources.GetObject("mnuSeparatorA1.Visible")));
			// 
			// mnuExit
			// 
			this.mnuExit.Enabled = ((bool)(resources.GetObject("mnuExit.Enabled")));
			this.mnuExit.Index = 11;
			this.mnuExit.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuExit.Shortcut")));
			this.mnuExit.ShowShortcut = ((bool)(resources.GetObject("mnuExit.ShowShortcut")));
			this.mnuExit.Text = resources.GetString("mnuExit.Text");
			this.mnuExit.Visible = ((bool)(resources.GetObject("mnuExit.Visible")));
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuTools
			// 
			this.mnuTools.Enabled = ((bool)(resources.GetObject("mnuTools.Enabled")));
			this.mnuTools.Index = 1;
			this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuGridSize,
																					 this.mnuLanguage});
			this.mnuTools.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuTools.Shortcut")));
			this.mnuTools.ShowShortcut = ((bool)(resources.GetObject("mnuTools.ShowShortcut")));
			this.mnuTools.Text = resources.GetString("mnuTools.Text");
			this.mnuTools.Visible = ((bool)(resources.GetObject("mnuTools.Visible")));
			// 
			// mnuGridSize
			// 
			this.mnuGridSize.Enabled = ((bool)(resources.GetObject("mnuGridSize.Enabled")));
			this.mnuGridSize.Index = 0;
			this.mnuGridSize.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuGridSize.Shortcut")));
			this.mnuGridSize.ShowShortcut = ((bool)(resources.GetObject("mnuGridSize.ShowShortcut")));
			this.mnuGridSize.Text = resources.GetString("mnuGridSize.Text");
			this.mnuGridSize.Visible = ((bool)(resources.GetObject("mnuGridSize.Visible")));
			this.mnuGridSize.Click += new System.EventHandler(this.mnuGridSize_Click);
			// 
			// mnuLanguage
			// 
			this.mnuLanguage.Enabled = ((bool)(resources.GetObject("mnuLanguage.Enabled")));
			this.mnuLanguage.Index = 1;
			this.mnuLanguage.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuLanguage.Shortcut")));
			this.mnuLanguage.ShowShortcut = ((bool)(resources.GetObject("mnuLanguage.ShowShortcut")));
			this.mnuLanguage.Text = resources.GetString("mnuLanguage.Text");
			this.mnuLanguage.Visible = ((bool)(resources.GetObject("mnuLanguage.Visible")));
			this.mnuLanguage.Click += new System.EventHandler(this.mnuLanguage_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Enabled = ((bool)(resources.GetObject("mnuHelp.Enabled")));
			this.mnuHelp.Index = 2;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpContents,
																					this.mnuHelpIndex,
																					this.mnuHelpSearch});
			this.mnuHelp.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelp.Shortcut")));
			this.mnuHelp.ShowShortcut = ((bool)(resources.GetObject("mnuHelp.ShowShortcut")));
			this.mnuHelp.Text = resources.GetString("mnuHelp.Text");
			this.mnuHelp.Visible = ((bool)(resources.GetObject("mnuHelp.Visible")));
			// 
			// mnuHelpContents
			// 
			this.mnuHelpContents.Enabled = ((bool)(resources.GetObject("mnuHelpContents.Enabled")));
			this.mnuHelpContents.Index = 0;
			this.mnuHelpContents.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelpContents.Shortcut")));
			this.mnuHelpContents.ShowShortcut = ((bool)(resources.GetObject("mnuHelpContents.ShowShortcut")));
			this.mnuHelpContents.Text = resources.GetString("mnuHelpContents.Text");
			this.mnuHelpContents.Visible = ((bool)(resources.GetObject("mnuHelpContents.Visible")));
			this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
			// 
			// mnuHelpIndex
			// 
			this.mnuHelpIndex.Enabled = ((bool)(resources.GetObject("mnuHelpIndex.Enabled")));
			this.mnuHelpIndex.Index = 1;
			this.mnuHelpIndex.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelpIndex.Shortcut")));
			this.mnuHelpIndex.ShowShortcut = ((bool)(resources.GetObject("mnuHelpIndex.ShowShortcut")));
			this.mnuHelpIndex.Text = resources.GetString("mnuHelpIndex.Text");
			this.mnuHelpIndex.Visible = ((bool)(resources.GetObject("mnuHelpIndex.Visible")));
			this.mnuHelpIndex.Click += new System.EventHandler(this.mnuHelpIndex_Click);
			// 
			// mnuHelpSearch
			// 
			this.mnuHelpSearch.Enabled = ((bool)(resources.GetObject("mnuHelpSearch.Enabled")));
			this.mnuHelpSearch.Index = 2;
			this.mnuHelpSearch.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuHelpSearch.Shortcut")));
			this.mnuHelpSearch.ShowShortcut = ((bool)(resources.GetObject("mnuHelpSearch.ShowShortcut")));
			this.mnuHelpSearch.Text = resources.GetString("mnuHelpSearch.Text");
			this.mnuHelpSearch.Visible = ((bool)(resources.GetObject("mnuHelpSearch.Visible")));
			this.mnuHelpSearch.Click += new System.EventHandler(this.mnuHelpSearch_Click);
			// 
			// oHelpProvider
			// 
			this.oHelpProvider.HelpNamespace = resources.GetString("oHelpProvider.HelpNamespace");
			// 
			// mnuSeparatorA2
			// 
			this.mnuSeparatorA2.Enabled = ((bool)(resources.GetObject("mnuSeparatorA2.Enabled")));
			this.mnuSeparatorA2.Index = 4;
			this.mnuSeparatorA2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mnuSeparatorA2.Shortcut")));
			this.mnuSeparatorA2.ShowShortcut = ((bool)(resources.GetObject("mnuSeparatorA2.ShowShortcut")));
			this.mnuSeparatorA2.Text = resources.GetString("mnuSeparatorA2.Text");
			this.mnuSeparatorA2.Visible = ((bool)(resources.GetObject("mnuSeparatorA2.Visible")));
			// 
			// cMainForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.oTemplateCtrl);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.oHelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.oHelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.oHelpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.Menu = this.oMainMenu;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cMainForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.oHelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.cMainForm_Closing);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Main.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new cMainForm());
		}

		#endregion

		#region File management

		private void mnuNewFile_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.NewFile();
		}

		private void mnuOpenFile_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.OpenFile();
		}

		private void mnuSaveFile_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.SaveFile(false);
		}

		private void mnuSaveToFile_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.SaveFile(true);
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, which saves Content.config before the message loop is ended.
			this.Close();
			Application.Exit();
		}

		#endregion

		#region Menú Archivo

		private void mnuMainFile_Popup(object sender, System.EventArgs e)
		{
			// The separator stays hidden unless the list has at least one entry; menu items past
			// the list's count are not changed here and keep their designer visibility.
			mnuSeparatorA0.Visible = false;
			for(int i=0;i<m_oLastFiles.Count;i++)
			{
				MenuItem oMenuItem = null;
				switch(i)
				{
					case 0: oMenuItem = mnuLastFile0; break;
					case 1: oMenuItem = mnuLastFile1; break;
					case 2: oMenuItem = mnuLastFile2; break;
					case 3: oMenuItem = mnuLastFile3; break;
				}
				// Only the file name is shown, so C:\T\a.xml appears as "...\a.xml"; the click
				// handlers open the full path.
				oMenuItem.Text	 = @"...\" + Path.GetFileName((string)m_oLastFiles[i]);
				oMenuItem.Visible  = true;
				mnuSeparatorA0.Visible = true;
			}
		}

		private void mnuLastFile0_Click(object sender, System.EventArgs e)
		{
			// Reads entry 0 directly, so this item must only be reachable when the list has an
			// entry there, as the popup handler arranges.
			oTemplateCtrl.OpenFromFile((string)m_oLastFiles[0]);
		}

		private void mnuLastFile1_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.OpenFromFile((string)m_oLastFiles[1]);
		}

		private void mnuLastFile2_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.OpenFromFile((string)m_oLastFiles[2]);
		}

		private void mnuLastFile3_Click(object sender, System.EventArgs e)
		{
			oTemplateCtrl.OpenFromFile((string)m_oLastFiles[3]);
		}

		#endregion

		#region Menú Herramientas

		private void mnuGridSize_Click(object sender, System.EventArgs e)
		{
			// The dialog starts from the current grid size, and the designer is only changed and
			// repainted, child controls included, on OK.
			cGridSizeDlg oDlg = new cGridSizeDlg(oTemplateCtrl.GridSize);
			if(oDlg.ShowDialog() == DialogResult.OK)
			{
				oTemplateCtrl.GridSize = oDlg.GridSize;
				oTemplateCtrl.Invalidate(true);
			}
		}

		private void mnuLanguage_Click(object sender, System.EventArgs e)
		{
			cResourceHelperDlg oResourceHelperDlg = new cResourceHelperDlg();
			if(oResourceHelperDlg.ShowDialog() == DialogResult.OK)
			{
				oResourceHelperDlg.ApplySelectedLanguage();
			}
		}

		#endregion

		#region Menú Ayuda

		private void mnuHelpContents_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this, oHelpProvider.HelpNamespace);
		}

		private void mnuHelpIndex_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelpIndex(this, oHelpProvider.HelpNamespace);
		}

		private void mnuHelpSearch_Click(object sender, System.EventArgs e)
		{
			// Find with an empty keyword opens the help search page.
			Help.ShowHelp(this, oHelpProvider.HelpNamespace, HelpNavigator.Find, "");
		}

		#endregion

		#region Content management
        
		/// <summary>
		/// Writes a Document root with Name and Date attributes, then a LastFiles element with a
		/// Count attribute and one LastFile_n child per entry holding the path in Name. The caller
		/// closes the writer.
		/// </summary>
		public void Serialize(XmlTextWriter oXwriter)
		{
			oXwriter.Formatting = Formatting.Indented;
			oXwriter.WriteStartDocument(); 
			oXwriter.WriteComment("Documento de configuración de gestor de plantillas XML."); 
			oXwriter.WriteComment("Northwind Surveys, S.A. - support@northwind.example "); 
			oXwriter.WriteStartElement("Document");
			oXwriter.WriteAttributeString("Name", "TemplateDesigner");
			oXwriter.WriteAttributeString("Date", DateTime.Now.ToString());

			oXwriter.WriteStartElement("LastFiles");
			oXwriter.WriteAttributeString("Count", m_oLastFiles.Count.ToString());
			for(int i=0;i<m_oLastFiles.Count;i++)
			{
				oXwriter.WriteStartElement("LastFile_" + i.ToString());
				oXwriter.WriteAttributeString("Name", (string)m_oLastFiles[i]);
				oXwriter.WriteEndElement();
			}
			oXwriter.WriteEndElement();
			oXwriter.WriteEndElement();
			oXwriter.WriteEndDocument();
		}

		public void Serialize(System.Xml.XmlTextReader oXreader)
		{
			// With no resolver, external references are not fetched, and with whitespace nodes
			// dropped, each Read in the loops below lands on an element or an end tag.
			oXreader.XmlResolver = null;
			oXreader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
			oXreader.MoveToContent();

			if(oXreader.Name != "Document")
			{
				throw new ArgumentException("Formato de documento XML incorrecto");
			}

			#region Ciclo de lectura principal

			// Walks the children of Document and stops at the first end tag it reaches, which is
			// the one closing LastFiles, or Document itself.
			while(oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
			{
				if(string.Compare(oXreader.LocalName, "lastfiles", true) == 0)
				{
					// Each LastFile_n element is empty, so every Read lands on the next one until
					// the end tag of LastFiles; the Count attribute is not used.
					while(oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
					{
						m_oLastFiles.Add(oXreader.GetAttribute("Name"));
					}
				}
			}
			#endregion
		}

		#endregion

		#region Funciones de tratamiento de evento

		/// <summary>
		/// Every user item resolves to null.
		/// </summary>
		private void document_OnResolveUserItem(string sKeyName, string sKeyItem, out IUserItem pUserItem)
		{
			pUserItem = null;
		}

		private void template_OnActiveDocumentChanged(string sXmlFileName)
		{
			// Fills the title format string with the file name, or with "---" when no file is
			// active.
			this.Text = (sXmlFileName != null && sXmlFileName.Length > 0) ? string.Format(ResourceHelper.GetString("Application.PromptTitle"), Path.GetFileName(sXmlFileName)) : string.Format(ResourceHelper.GetString("Application.PromptTitle"), "---");
			if(sXmlFileName != null && sXmlFileName.Length > 0)
			{
				bool bExists = false;
				for(int i=0;i<m_oLastFiles.Count;i++)
				{
					// Full paths are compared without regard to case; a path already in the list
					// keeps its position and is not moved to the front.
					if(string.Compare((string)m_oLastFiles[i], sXmlFileName, true) == 0)
					{
						bExists = true;
						break;
					}
				}

				if(!bExists)
				{
					// Example: with [a,b,c,d], opening e removes d and inserts e, giving
					// [e,a,b,c].
					if(m_oLastFiles.Count == 4)
					{
						m_oLastFiles.RemoveAt(3);
					}
					m_oLastFiles.Insert(0, sXmlFileName);
				}
			}
		}

		private void template_LoadPrinterExtensions()
		{
			// Extensions come from the PrinterExtensions folder beside the executable; the A2
			// separator and the click handler are passed along.
			IPrinterGraphics[] oPrinterGraphicsArray = IPrinterGraphics.LoadExtensions(Path.GetDirectoryName(Application.ExecutablePath) + @"\PrinterExtensions", mnuSeparatorA2, new System.EventHandler(this.template_OnItemPrinterMenuClick));
			// The separator is shown only when at least one extension was returned.
			mnuSeparatorA2.Visible = (oPrinterGraphicsArray != null && oPrinterGraphicsArray.GetLength(0) > 0);
		}

		private void template_OnItemPrinterMenuClick(object sender, System.EventArgs e)
		{
			if(sender != null && sender is MenuItem)
			{
				MenuItem oMnuItem = (MenuItem)sender;
				// Items whose Tag is missing or not derived from IPrinterGraphics are ignored.
				if(oMnuItem.Tag != null && System.ClassHelper.IsDerivedOfType(oMnuItem.Tag, typeof(IPrinterGraphics)))
				{
					oTemplateCtrl.DoPrintDocument((IPrinterGraphics)oMnuItem.Tag);
				}
			}
		}

		#endregion
	}
}
