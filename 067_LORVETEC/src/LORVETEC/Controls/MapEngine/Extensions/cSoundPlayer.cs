/*
 * Lets the user attach a looping sound file to each workspace and saves that choice with the
 * extension's XML data. cSoundPlayer is a dockable extension window that keeps one cSoundInfo per
 * workspace in SoundFiles, keyed by workspace Guid. Entries come from ParseAttributeString or are
 * created when a map window is attached, and are removed when the workspace closes or the window
 * hides. When a workspace prepares its property pages, the extension adds a cSoundPlayerPage bound
 * to that workspace's entry. The page's UpdateData writes the checkbox and path back, and the
 * cSoundInfo setters create, load and play or release the player.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Media;


using LORVETEC;
using LORVETEC.Data;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine;


namespace LORVETEC.Controls.MapEngine.Extensions
{
	// -------------------------------------------------------------------------
    // cSoundPlayerPage
	//
	// Pestana para mostrar parametros de configuracion del objeto
	// -------------------------------------------------------------------------
	internal class cSoundPlayerPage : IPropertyPage
	{
		/// <summary>
		/// Designer controls: chkPlaySound sits outside frmFrameWAV, and frmFrameWAV holds the path
		/// text box, its label and the browse button, so unchecking disables all three together.
		/// </summary>
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.GroupBox frmFrameWAV;
        private System.Windows.Forms.Label lblCaption;
		private CheckBox chkPlaySound;
		private TextBox txtSoundFile;
		private Button cmdSelectSoundFile;
		private System.ComponentModel.IContainer components;
		
		//----------------------------------------------------------------------
		// Atributos
		//----------------------------------------------------------------------
		// Documento propietario de la pagina
		protected cSoundPlayer.cSoundInfo m_oRefObject;
		
		// -------------------------------------------------------------------------
		// Constructor por defecto
		// -------------------------------------------------------------------------
		public cSoundPlayerPage( cSoundPlayer.cSoundInfo oRefObject)
		{
			
			// Cargar los datos del idioma
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			// Inicializar propiedades del control
			InitializeComponent();
			
			// Establecer la ventana de controles asociada a esta página
			m_oRefObject = oRefObject;
		}
		#region Propiedades y metodos para la interface IPropertyPage
		/// <summary>
		/// The resource lookup depends on the constructor having called
		/// ResourceHelper.InitResourceHelper first.
		/// </summary>
		override public string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptSound");
		}
	
		// -------------------------------------------------------------------------
		// Indica si se han modificado los datos en esta pestańa
		// -------------------------------------------------------------------------
		override public bool IsDirty()
		{
			// The path comparison ignores case, as the SoundFile setter does, so changing "A.WAV"
			// to "a.wav" counts as no change here and would also be ignored by the setter.
			return m_oRefObject.EnableSound != chkPlaySound.Checked ||
				string.Compare(m_oRefObject.SoundFile, txtSoundFile.Text, true) != 0;
		}
	
	
		// -----------------------------------------------------------------------------
		// Inicializa los atributos de la página a partir de los datos que está mostrando
		// -----------------------------------------------------------------------------
		// Argumentos:
		//	 -
		// -----------------------------------------------------------------------------		
		override public void Initialize()
		{
			// Every data-transfer method skips a page built with no object.
			if (m_oRefObject==null)
				return;

			// Setting Checked raises CheckedChanged when the value changes, which enables or
			// disables frmFrameWAV to match.
			chkPlaySound.Checked = m_oRefObject.EnableSound;
			txtSoundFile.Text = m_oRefObject.SoundFile;
		}

		/// <summary>
		/// EnableSound is written before SoundFile. When a sound is first enabled with a new path,
		/// EnableSound=true with the old empty path only sets the flag. The SoundFile setter then
		/// disables the sound, stores the path and re-enables it, which creates the player and
		/// starts loading if a workspace is attached.
		/// </summary>
		override public void UpdateData()
		{
			if (m_oRefObject==null)
				return;

            m_oRefObject.EnableSound = chkPlaySound.Checked;
			m_oRefObject.SoundFile = txtSoundFile.Text;
		}
		/// <summary>
		/// The page copies control values into the object only in UpdateData, so on cancel there is
		/// nothing to undo.
		/// </summary>
		override public void CancelData()
		{
		}

		/// <summary>
		/// Reference comparison: the page handles only the exact cSoundInfo instance it was built
		/// with.
		/// </summary>
		override public bool HandleObject(object oRefObject)
		{
			return m_oRefObject == oRefObject;
		}
		#endregion

		#region Eventos
		// -----------------------------------------------------------------------------
		// Libera los recursos utilizados por el Control
		// -----------------------------------------------------------------------------
		// Argumentos:
		//	 disposing	Indica si se está liberando la memoria asignada a todos los recursos
		// -----------------------------------------------------------------------------		
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the cSoundInfo is owned by
			// cSoundPlayer.SoundFiles, not by the page.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// -----------------------------------------------------------------------------
		// Mostrar-Ocultar el control de edicion
		// -----------------------------------------------------------------------------
		private void chkPlaySound_CheckedChanged(object sender, System.EventArgs e)
		{
			// The designer creates frmFrameWAV disabled, so this handler is what makes the path
			// editable.
			frmFrameWAV.Enabled = chkPlaySound.Checked;
		}
		
		
		// -----------------------------------------------------------------------------
		// Selecciona un archivo de sonido
		// -----------------------------------------------------------------------------
		private void cmdSelectSoundFile_Click(object sender, System.EventArgs e)
		{
			txtSoundFile.Focus();
			
			// The dialog opens in the process's current directory, with the current text as the
			// proposed file name.
			OpenFileDialog dlg = new OpenFileDialog() ;
			dlg.InitialDirectory = System.Environment.CurrentDirectory; 
			dlg.Title = ResourceHelper.GetString("Sounds.FilterTitle");
			dlg.Filter = ResourceHelper.GetString("Sounds.FilterExtensions");
			dlg.FilterIndex = System.FileHelper.GetFilterIndex(txtSoundFile.Text, dlg.Filter);
			dlg.ShowReadOnly = false;
			dlg.ReadOnlyChecked = true;
			dlg.FileName = txtSoundFile.Text;
			
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			
			// The path is replaced only when the user confirms and the chosen file exists;
			// otherwise the text box keeps its old value.
			if (System.IO.File.Exists(dlg.FileName))
				txtSoundFile.Text = dlg.FileName;
			
			// Focus and selection are applied whether or not the path changed.
			txtSoundFile.Focus();
			txtSoundFile.SelectAll();
		}

		#endregion


		#region Component Designer generated code
		// -----------------------------------------------------------------------------
		// Inicializa el Control
		// -----------------------------------------------------------------------------
		// Argumentos:
		//	 -
		// -----------------------------------------------------------------------------		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cSoundPlayerPage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdSelectSoundFile = new System.Windows.Forms.Button();
			this.txtSoundFile = new System.Windows.Forms.TextBox();
			this.frmFrameWAV = new System.Windows.Forms.GroupBox();
			this.lblCaption = new System.Windows.Forms.Label();
			this.chkPlaySound = new System.Windows.Forms.CheckBox();
			this.frmFrameWAV.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdSelectSoundFile
			// 
			this.cmdSelectSoundFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmdSelectSoundFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSoundFile.Image")));
			this.cmdSelectSoundFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectSoundFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectSoundFile.Location = new System.Drawing.Point(306, 40);
			this.cmdSelectSoundFile.Name = "cmdSelectSoundFile";
			this.cmdSelectSoundFile.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectSoundFile.TabIndex = 2;
			this.oToolTip.SetToolTip(this.cmdSelectSoundFile, "Seleccionar archivo sonido...");
			this.cmdSelectSoundFile.Click += new System.EventHandler(this.cmdSelectSoundFile_Click);
			// 
			// txtSoundFile
			// 
			this.txtSoundFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSoundFile.Location = new System.Drawing.Point(8, 40);
			this.txtSoundFile.Name = "txtSoundFile";
			this.txtSoundFile.Size = new System.Drawing.Size(294, 20);
			this.txtSoundFile.TabIndex = 1;
			this.oToolTip.SetToolTip(this.txtSoundFile, "Archivo de sonido asociado al objeto.");
			// 
			// frmFrameWAV
			// 
			this.frmFrameWAV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frmFrameWAV.Controls.Add(this.cmdSelectSoundFile);
			this.frmFrameWAV.Controls.Add(this.txtSoundFile);
			this.frmFrameWAV.Controls.Add(this.lblCaption);
			this.frmFrameWAV.Enabled = false;
			this.frmFrameWAV.Location = new System.Drawing.Point(4, 9);
			this.frmFrameWAV.Name = "frmFrameWAV";
			this.frmFrameWAV.Size = new System.Drawing.Size(336, 316);
			this.frmFrameWAV.TabIndex = 11;
			this.frmFrameWAV.TabStop = false;
			// 
			// lblCaption
			// 
			this.lblCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCaption.Location = new System.Drawing.Point(8, 24);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(272, 16);
			this.lblCaption.TabIndex = 11;
			this.lblCaption.Text = "Archivo de sonido:";
			// 
			// chkPlaySound
			// 
			this.chkPlaySound.Location = new System.Drawing.Point(8, 7);
			this.chkPlaySound.Name = "chkPlaySound";
			this.chkPlaySound.Size = new System.Drawing.Size(242, 16);
			this.chkPlaySound.TabIndex = 0;
			this.chkPlaySound.Text = "Asociar sonido al objeto actual.";
			this.chkPlaySound.CheckedChanged += new System.EventHandler(this.chkPlaySound_CheckedChanged);
			// 
			// cSoundPlayerPage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.chkPlaySound);
			this.Controls.Add(this.frmFrameWAV);
			this.Name = "cSoundPlayerPage";
			this.Size = new System.Drawing.Size(344, 328);
			this.frmFrameWAV.ResumeLayout(false);
			this.frmFrameWAV.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}

	// -------------------------------------------------------------------------
	// cSoundPlayer Class
	//
	// Descripcion: Extension para reproducir un sonido asociado a cada
	//              workspace.
	// -------------------------------------------------------------------------
	public sealed class cSoundPlayer : IMapExtension
	{
		/// <summary>
		/// Not assigned in InitializeComponent, which is why Dispose checks it for null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		//----------------------------------------------------------------------
		// Atributos
		//----------------------------------------------------------------------
		internal cMapWndCtrl m_oMapWND = null;
		/// <summary>
		/// Set by Initialize and cleared by Terminate.
		/// </summary>
		private IMapApplication m_oApplication = null;
		/// <summary>
		/// Maps a workspace Guid to its cSoundInfo, one entry per Guid. Filled by
		/// ParseAttributeString and LinkSoundObjectToWorkspace; emptied by Hide and
		/// OnWorkspaceClosed.
		/// </summary>
		public readonly Hashtable SoundFiles	= new Hashtable();
		

		// -----------------------------------------------------------------------------
		// Constructor por defecto
		// -----------------------------------------------------------------------------
		public cSoundPlayer()
		{
			// Cargar los datos del idioma
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			// Inicializamos el Control
			InitializeComponent();
		}

		
		#region Eventos

		// -----------------------------------------------------------------------------
		// Libera los recursos utilizados por el Control
		// -----------------------------------------------------------------------------
		// Argumentos:
		//	 disposing	Indica si se está liberando la memoria asignada a todos los recursos
		// -----------------------------------------------------------------------------		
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

		// -----------------------------------------------------------------------------
		// Inicializa el Control
		// -----------------------------------------------------------------------------
		// Argumentos:
		//	 -
		// -----------------------------------------------------------------------------		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// cSoundPlayer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(224, 53);
			this.DockableAreas = DockAreas.Float | DockAreas.DockBottom;
			this.MinimumSize = new System.Drawing.Size(50, 50);
			this.Name = "cSoundPlayer";
			this.Text = " Sonido para Workspaces";
			this.ResumeLayout(false);
		}
		#endregion

	
		#region Metodos privados
		// -----------------------------------------------------------------------------
		// Enlazamos el objeto con el workspace
		// -----------------------------------------------------------------------------
		bool LinkSoundObjectToWorkspace(c3dWorkspace oWorkspace)
		{
			// Reuses an entry already loaded from XML for this Guid, or creates and stores a new
			// one, so a workspace never gets two entries.
			cSoundInfo oSoundInfo = null;
			if (SoundFiles.ContainsKey(oWorkspace.Guid))
				oSoundInfo = (cSoundInfo) SoundFiles[oWorkspace.Guid];
			else
			{
				oSoundInfo = new cSoundInfo(oWorkspace);
				SoundFiles.Add(oWorkspace.Guid, oSoundInfo);
			}
			// Assigning Workspace, even the same one again, starts loading the file if the entry
			// already has a player, e.g. one created while parsing XML.
			oSoundInfo.Workspace = oWorkspace;
			// Both branches leave oSoundInfo non-null, so this returns true unless an exception
			// was thrown.
			return (oSoundInfo != null);		
		}

		#endregion

		
		#region Metodos virtuales IMapExtension
		
		// -------------------------------------------------------------------------
		// Guarda los datos de los objetos en el fichero XML
		// -------------------------------------------------------------------------
		// Argumentos:
		//	- oXwriter	Objeto para exportar los datos de la pagina al fichero XML
		// -------------------------------------------------------------------------
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
	 		// pagina padre
			base.WriteAttributeString(oXwriter);

			// guardar la información del sonido
			if (this.SoundFiles.Count > 0)
			{
				// Only entries attached to a workspace, enabled and with a non-empty path are
				// written. Each entry's player is stopped and released afterwards, whether or not
				// it was written, and the entries stay in the table.
				foreach(cSoundInfo oSoundInfo in this.SoundFiles.Values)
				{
					if (oSoundInfo.NeedProcessSound())
						oSoundInfo.Serialize(oXwriter);
					oSoundInfo.Dispose();
				}
			}
		}

		// -------------------------------------------------------------------------
		// Recupera los datos de los objetos desde el fichero XML
		// -------------------------------------------------------------------------
		// Argumentos:
		//	- oXreader	Objeto para cargar los datos desde el fichero XML
		// -------------------------------------------------------------------------
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
	 		// pagina padre
			base.ParseAttributeString(oXreader);

			// Recuperamos la informacion de los sonidos
			if (oXreader.MoveToFirstChild())
			{
				// Each child element becomes one entry. Hashtable.Add throws if two elements share
				// a Guid, including two with a missing Guid that both map to Guid.Empty.
				do
				{
					// Creamos los datos del sonido
					cSoundInfo oSoundInfo = new cSoundInfo(oXreader);
					SoundFiles.Add(oSoundInfo.Guid, oSoundInfo);
				} while (oXreader.MoveToNext());
			}
		}

		#endregion


		#region Metodos de eventos de IDockableWindow
		// -----------------------------------------------------------------------------
		// Oculta la ventana y libera los sonidos
		// -----------------------------------------------------------------------------
		public override void Hide()
		{
			// Stops and releases every player, then empties the table, so a later AttachWindow
			// builds new entries without the saved settings.
			if (SoundFiles.Count > 0)
			{
				foreach(cSoundInfo oSoundInfo in this.SoundFiles.Values)
				{
					oSoundInfo.Dispose();
				}
				SoundFiles.Clear();
			}
			base.Hide();
		}

		// -----------------------------------------------------------------------------
		// OnSizeChanged
		// -----------------------------------------------------------------------------
		protected override void OnSizeChanged(EventArgs e)
		{
			// Whenever the pane is floating, its window is moved to screen point 2500,2500 each
			// time the size changes.
			if (Pane != null && Pane.FloatWindow != null)
				Pane.FloatWindow.Location = new Point(2500,2500);

			// A null argument, as passed from OnShown and AttachWindow, only repositions the
			// floating window and does not raise the base event.
			if (e != null)
				base.OnSizeChanged(e);
		}

		protected override void OnShown(EventArgs e)
		{
			// Repositions the floating window before the base Shown handling runs.
			OnSizeChanged(null);
			base.OnShown(e);
		}
		#endregion


		#region Metodos de eventos de IMapExtension
		// -----------------------------------------------------------------------------
		// Inicializa las propiedades de la Extension
		// -----------------------------------------------------------------------------
		public override bool Initialize(IMapApplication oApplication)
		{
			m_oApplication = oApplication;

			return base.Initialize(oApplication);
		}
	
		
		// -----------------------------------------------------------------------------
		// Accion a realizar cuando se esta cerrando el Control de
		// mapeado de la IMapApplication.
		// -----------------------------------------------------------------------------
		public override void Terminate()
		{
			m_oApplication = null;

			base.Terminate();
		}

		
		// -----------------------------------------------------------------------------
		// Accion a realizar cuando un IMapWndCtrl es creada o abierta
		// -----------------------------------------------------------------------------
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{			
			// The field is cleared first, so a null window or one without a workspace leaves no
			// stale reference; in that case base.AttachWindow is not called.
			m_oMapWND = null;
			if (oMapWnd == null || oMapWnd.Workspace == null)
				return;

			m_oMapWND = oMapWnd;
			// These subscriptions are matched by the removals in DetachWindow, which must run
			// before another window is attached to avoid handling the same workspace twice.
			m_oMapWND.Workspace.OnPreparingPropertyPages += new c3dWorkspace.PreparingPropertyPagesEventHandler(OnPreparingPropertyPages);
			m_oMapWND.Workspace.OnClosed += new EventHandler(OnWorkspaceClosed);
			// Creates or reuses this workspace's entry and binds it, which starts loading if sound
			// is already enabled.
			LinkSoundObjectToWorkspace(m_oMapWND.Workspace);
			OnSizeChanged(null);
			base.AttachWindow(oMapWnd);
		}

		
		// -----------------------------------------------------------------------------
		// Accion a realizar cuando un IMapWndCtrl esta siendo cerrada 
		// -----------------------------------------------------------------------------
		public override void DetachWindow()
		{
			// Unsubscribes but keeps the workspace's entry; the entry is dropped only by
			// OnWorkspaceClosed or Hide.
			if (m_oMapWND != null && m_oMapWND.Workspace != null)
			{
				m_oMapWND.Workspace.OnPreparingPropertyPages -= new c3dWorkspace.PreparingPropertyPagesEventHandler(OnPreparingPropertyPages);
				m_oMapWND.Workspace.OnClosed -= new EventHandler(OnWorkspaceClosed);
				m_oMapWND=null;
			}
			base.DetachWindow();
		}


		// -----------------------------------------------------------------------------
		// Obtiene la descripcion de la extension
		// -----------------------------------------------------------------------------
		public override string GetDescription()
		{
			// The extension's description, name and category all come from the resources loaded in
			// the constructor.
			return ResourceHelper.GetString("Application.ExtDescription");
		}


		// -----------------------------------------------------------------------------
		// Obtiene el nombre de la extension
		// -----------------------------------------------------------------------------
		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}

		#endregion
		
		
		#region Eventos de los workspaces
		
		// -----------------------------------------------------------------------------
		// Evento para indicar que se ha sido cerrado el workspace
		// -----------------------------------------------------------------------------
		void OnWorkspaceClosed(object sender, EventArgs e)
		{
			// The sender is expected to be the closing c3dWorkspace, whose Guid is the table key.
			c3dWorkspace oWorkspace = sender as c3dWorkspace;
			if (SoundFiles.ContainsKey(oWorkspace.Guid))
			{
				cSoundInfo oSoundInfo = (cSoundInfo)SoundFiles[oWorkspace.Guid];
				// The entry is removed before its player is released, so the table never holds an
				// entry for a closed workspace.
				SoundFiles.Remove(oWorkspace.Guid);
				oSoundInfo.Dispose();
			}
		}

		// -----------------------------------------------------------------------------
		// Evento para indicar que se está preparando una pestana de propiedades del documento
		// para añadir o quitar las pestańas definidas en la extension
		// -----------------------------------------------------------------------------
		private IPropertyPage[] OnPreparingPropertyPages(c3dWorkspace oWorkspace)
		{
			// A workspace without an entry gets no extra page; null means nothing to add.
			if (SoundFiles==null || !SoundFiles.ContainsKey(oWorkspace.Guid))
				return null;

			// Añadimos la propiedades del objeto a las pestańas del documento
			IPropertyPage[] oPages = new IPropertyPage[1];
			// The page wraps the same instance stored in the table, so its UpdateData changes the
			// live entry and the player directly.
			oPages[0] = new cSoundPlayerPage((cSoundPlayer.cSoundInfo)this.SoundFiles[oWorkspace.Guid]);
			
			return oPages;
		}
		#endregion

		// -------------------------------------------------------------------------
		// cSoundInfo class
		//
		// Informacion del sonido asociado a un Workspace
		// -------------------------------------------------------------------------
		public class cSoundInfo : IDisposable
		{
			#region Atributos
			/// <summary>
			/// Key of this entry in cSoundPlayer.SoundFiles and the "Guid" attribute in XML.
			/// </summary>
			public Guid Guid;
			
			// Documento del worksapce actual
			private c3dWorkspace m_oWorkspace=null;
			
			// Propiedades del objeto
			private bool m_bEnableSound = false;
			/// <summary>
			/// Non-null only while sound is enabled with a non-empty path; Dispose sets it back to
			/// null.
			/// </summary>
			private  MySoundPlayer  m_oSoundPlayer = null;
			private string m_sSoundFile = string.Empty;
			#endregion

			#region Constructores y destructor
			// -------------------------------------------------------------------------
			// Constructor a partir del workspace
			// -------------------------------------------------------------------------
			public cSoundInfo(c3dWorkspace oWorkspace)
			{
				m_oWorkspace = oWorkspace;
				// Workspace reads the field just assigned; the field was set directly, not through
				// the setter, so no loading starts here.
				this.Guid = this.Workspace.Guid;
			}
	
			// -------------------------------------------------------------------------
			// Constructor a partir de la estructura xml
			// -------------------------------------------------------------------------
			public cSoundInfo(XPathNavigator oXreader)
			{
				m_oWorkspace = null;

				// Identificador del workspace
				string sGuid = oXreader.GetAttribute("Guid", string.Empty);
				// A missing or empty attribute gives Guid.Empty. The braced form written by
				// Serialize is accepted by the Guid constructor.
				this.Guid = (sGuid!=null && sGuid.Length>0) ? new Guid(sGuid) : System.Guid.Empty;
	
				// Datos de configuracion
				this.EnableSound = Convert.ToBoolean(oXreader.GetAttribute("EnableSound", string.Empty));
				// EnableSound is read before SoundFile. With "True", the first set only raises the
				// flag because the path is still empty. Setting SoundFile then disables the sound,
				// stores the path and re-enables it, creating a player. No workspace is bound yet,
				// so loading waits for LinkSoundObjectToWorkspace.
				this.SoundFile = oXreader.GetAttribute("SoundFile", string.Empty);
			}

			// -------------------------------------------------------------------------
			// Destructor
			// -------------------------------------------------------------------------
			~cSoundInfo()
			{
				// The finalizer stops and releases a player the owner never disposed.
				this.Dispose();
			}
			
			// Destructor
			public void Dispose()
			{
				// parar el audio y liberar el control
				if(m_oSoundPlayer!=null)
				{
					// Can be called repeatedly: after the first call the field is null and later
					// calls do nothing.
					m_oSoundPlayer.Stop();
					m_oSoundPlayer.Dispose();
					m_oSoundPlayer=null;
				}
			}
			#endregion

			#region Propiedades
			public c3dWorkspace Workspace
			{
				get { return m_oWorkspace; }
				set 
				{ 
					// asociar el control
					if (value != null && m_oSoundPlayer != null)
					{
						// Binding to a workspace while a player exists starts asynchronous
						// loading. Playback starts later in MySoundPlayer_LoadCompleted.
						try
						{
							m_oSoundPlayer.LoadAsync();
						}
						catch(System.Exception ex)
						{
							// A load error is shown using the Sounds.PromptErrFile format with the
							// path and message, and the workspace is still assigned.
							System.Windows.Forms.MessageBox.Show(string.Format(ResourceHelper.GetString("Sounds.PromptErrFile"), m_sSoundFile, ex.Message),
								ResourceHelper.GetString("Application.Title"), 
								System.Windows.Forms.MessageBoxButtons.OK, 
								System.Windows.Forms.MessageBoxIcon.Error);
						}
					}
					else if (value == null )
					{
						// Unbinding releases the player but leaves m_bEnableSound and the path
						// unchanged.
						Dispose();						
					}
						
					// asignar el workspace
					m_oWorkspace = value; 
				}
			}
			
			public bool EnableSound
			{
				get { return m_bEnableSound; }
				set 
				{ 
					// sin cambios
					if (m_bEnableSound == value)
						return;
					
					// A player is created only when enabling with a non-empty path; each enable
					// creates a new one because disabling always disposes the old one.
					if (value && m_sSoundFile.Length > 0)
					{
						// creamos el control de audio
						m_bEnableSound = true;
						m_oSoundPlayer = new MySoundPlayer();
						m_oSoundPlayer.SoundLocation = m_sSoundFile;
						// Handler is removed again after the first completion, so each player
						// starts playback once.
						m_oSoundPlayer.LoadCompleted += new AsyncCompletedEventHandler(MySoundPlayer_LoadCompleted);

						// asociar el workspace
						if (m_oWorkspace != null)
							this.Workspace = m_oWorkspace;
					}
					else
					{
						// Enabling with an empty path lands here: the flag becomes true but no
						// player exists until SoundFile gets a value.
						m_bEnableSound = value;
						Dispose();
					}						
				}
			}

			/// <summary>
			/// Null is stored as an empty string, and case-only changes are ignored. A real change
			/// disables the sound, stores the path and re-enables it if it was on, so the player is
			/// rebuilt for the new file.
			/// </summary>
			public string SoundFile
			{
				get { return m_sSoundFile; }
				set 
				{ 
					// valor nulo
					if (value == null)
						value = string.Empty;

					// cambios?
					if (string.Compare(m_sSoundFile, value, true) != 0)
					{
						// guardar estado
						bool bEnableSound = m_bEnableSound;

						// cerrar el control
						this.EnableSound = false;

						// nombre del archivo
						m_sSoundFile = value;
						
						// reabrir el control si estaba cerrado
						if (bEnableSound)
							this.EnableSound = true;						
					}
				}
			}
			#endregion
		
			#region Eventos
			
			// ---------------------------------------------------------------------
			// Fin de carga
			// ---------------------------------------------------------------------
			private void MySoundPlayer_LoadCompleted(object sender, AsyncCompletedEventArgs e)
			{
				// The player may already have been released by Dispose when the load finishes;
				// then nothing happens.
				if (m_oSoundPlayer != null)
				{
					// se procesa una vez
					m_oSoundPlayer.LoadCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(this.MySoundPlayer_LoadCompleted);

					// iniciar la reproduccion
					if (m_bEnableSound && m_oSoundPlayer.IsLoadCompleted)
						m_oSoundPlayer.PlayLooping();
				}
			}
			#endregion

			
			#region Metodos
			// -------------------------------------------------------------------------
			// Guarda los datos de los objetos en el fichero XML
			// -------------------------------------------------------------------------
			// Argumentos:
			//	- oXwriter	Objeto para guardar el fichero XML
			// -------------------------------------------------------------------------
			public void Serialize(XmlTextWriter oXwriter)
			{
				// Writes one empty "Sound" element with the attributes that the XPathNavigator
				// constructor reads back.
				oXwriter.WriteStartElement("Sound");
				oXwriter.WriteAttributeString("Guid", "{" + this.Guid.ToString() + "}");
				oXwriter.WriteAttributeString("EnableSound", m_bEnableSound.ToString());
				oXwriter.WriteAttributeString("SoundFile", m_sSoundFile);
				oXwriter.WriteEndElement();
			}

			// -------------------------------------------------------------------------
			// Indica si hay que reproducir el audio
			// -------------------------------------------------------------------------
			public bool NeedProcessSound()
			{
				// Decides which entries WriteAttributeString saves: entries never bound to a
				// workspace, disabled, or without a path are left out of the file.
				return (this.Workspace != null && 
						m_bEnableSound && 
						m_sSoundFile.Length > 0);
			}
			#endregion
		}
	}
}
