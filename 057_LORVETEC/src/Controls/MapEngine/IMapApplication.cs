using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace LORVETEC.Controls.MapEngine
{
	#region Map Application

	/// <summary>
	/// The common interface for all map applications
	/// </summary>
	public abstract class IMapApplication : IDisposable 
	{
		#region Properties

		/// <summary>
		/// The StatusMessagePanel property
		/// </summary>
		/// <value>The status message panel</value>
		public abstract StatusBarPanel StatusMessagePanel { get; }

		/// <summary>
		/// The StatusCrPointPanel property
		/// </summary>
		/// <value>The status cr point panel</value>
		public abstract StatusBarPanel StatusCrPointPanel { get; }

		/// <summary>
		/// The StatusCrScalePanel property
		/// </summary>
		/// <value>The status cr scale panel</value>
		public abstract StatusBarPanel StatusCrScalePanel { get; }

		/// <summary>
		/// The ProgressPanel property
		/// </summary>
		/// <value>The progress panel</value>
		public abstract ProgressBar ProgressPanel { get; }

		/// <summary>
		/// Return the a collection of all workspaces available in the application
		/// </summary>
		/// <value>The map applications workspaces</value>
		public abstract c3dWorkspace[] Workspaces { get; }

		/// <summary>
		/// Return the a collection of all map aliases available in the application
		/// </summary>
		/// <value>The map applications aliases</value>
		public abstract LORVETEC.Catalog.GeoModel.cMapAliases Aliases { get; }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IMapApplication"/> class
		/// </summary>
		public IMapApplication()
		{
			// Determine extensions folder
			string sExtensionsFldr = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Extensions\";
			// The folder is the executable's directory plus "Extensions\", with a trailing
			// backslash kept for the extension loader.
			this.m_oExtensions = new cMapExtensions(this, sExtensionsFldr);
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~IMapApplication()
		{
			// Runs on the finalizer thread, so extensions and OnUnloaded handlers may run there if
			// Dispose was never called.
			Dispose();
		}

		#endregion Constructors

		#region Public Dispose Function

		/// <summary>
		/// This functions deletes all extensions of the map application
		/// </summary>
		public virtual void Dispose()
		{
			// Clearing the field after disposing makes a second call, from the finalizer or the
			// caller, do nothing, and OnUnloaded is raised at most once.
			if (this.m_oExtensions != null)
			{
				m_oExtensions.Dispose();
				m_oExtensions = null;

				// Raise OnUnloaded Event
				if (this.OnUnloaded != null)
					this.OnUnloaded(this, new EventArgs());
			}
		}

		#endregion Public Dispose Function

		#region Extensions

		internal cMapExtensions m_oExtensions;

		/// <summary>
		/// The IMapApplication Extensions property
		/// </summary>
		public cMapExtensions Extensions {
			// Null once Dispose has run.
			get { return this.m_oExtensions; }
		}

		#endregion Extensions

		#region Flashing Message Panel

		/// <summary>
		/// Make the Message Panel flash (which will raise an alert)
		/// </summary>
		/// <param name="iNumTimes"></param>
		public void FlashWarningMessagePanel(int iNumTimes)
		{
			StatusBarPanel oMsgPanel = StatusMessagePanel;
			if (oMsgPanel != null)
			{
				Icon oWarningIcon = LORVETEC.Data.ResourceHelper.GetIcon("tbWarningIcon.ico");
				StatusBarDrawItemEventHandler oItemDrawer = new StatusBarDrawItemEventHandler(OnDrawMessagePanel);
				// The handler is attached to the parent status bar, so it is detached again once
				// the panel returns to text style.
				oMsgPanel.Parent.DrawItem += oItemDrawer;
				oMsgPanel.Style = StatusBarPanelStyle.OwnerDraw;

				// Each pass shows the icon for 100 ms and hides it for 100 ms, so 3 flashes block
				// this thread about 600 ms; zero or a negative count gives no flash.
				for (int i = 0; i < iNumTimes; i++)
				{
					oMsgPanel.Icon = oWarningIcon;
					oMsgPanel.Parent.Refresh();
					// Sleep blocks the calling thread, so when called on the UI thread no other
					// messages are handled until the loop ends.
					Thread.Sleep(100);

					oMsgPanel.Icon = null;
					oMsgPanel.Parent.Refresh();
					Thread.Sleep(100);
				}

				oMsgPanel.Style = StatusBarPanelStyle.Text;
				oMsgPanel.Parent.DrawItem -= oItemDrawer;
				oWarningIcon.Dispose();
				oMsgPanel.Parent.Refresh();
			}
		}

		private void OnDrawMessagePanel(object sender, StatusBarDrawItemEventArgs e)
		{			
			StatusBarPanel oMsgPanel = e.Panel;
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			Rectangle r = e.Bounds;

			// A pink background marks the "icon shown" phase of a flash and grey the "icon hidden"
			// phase.
			e.Graphics.FillRectangle((oMsgPanel.Icon != null) ? Brushes.LightPink : Brushes.LightGray, r);
			r.X += 4;
			if (oMsgPanel.Icon != null)
				e.Graphics.DrawIcon(oMsgPanel.Icon, r.Left, r.Top + 2);
			// The text always starts past the icon slot, at 4 + 18 = 22 pixels in, whether or not
			// the icon is drawn.
			r.X += 18;
			e.Graphics.DrawString(
				oMsgPanel.Text
				, oMsgPanel.Parent.Font
				, Brushes.Black
				, r
				, format
			);
		}
		
		#endregion Flashing Message Panel

		#region Show Extensions Dialog

		/// <summary>
		/// Shows the extensions editor
		/// </summary>
		/// <returns></returns>
		public virtual DialogResult ShowExtensionDlg()
		{
			// The dialog edits the same extension collection the application holds, so it must not
			// be used after Dispose has cleared it.
			LORVETEC.Controls.MapEngine.Extensions.cMapExtensionDlg oDlg = new LORVETEC.Controls.MapEngine.Extensions.cMapExtensionDlg(this.Extensions);
			return oDlg.ShowDialog();
		}

		#endregion Show Extensions Dialog

		#region MainWindow Properties

		/// <summary>
		/// Return the current MainWindow of the process
		/// </summary>
		public static Control MainWindow
		{
			// Returns null when the process main window handle is not a Windows Forms control or
			// there is no main window.
			get 
			{ return Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle); }
		}

		#endregion MainWindow Properties

		#region Executors

		/// <summary>
		/// Updates the needed extensions state of the given extension
		/// </summary>
		/// <param name="oExtension"></param>
		protected virtual void ExecuteUpdateNeededExtensionsState(IMapExtension oExtension)
		{
			// Throws if called after Dispose, since the extension collection is then null.
			oExtension.UpdateNeededExtensionsState(this.m_oExtensions);
		}

		/// <summary>
		/// Raises the OnLoading event
		/// </summary>
		protected virtual void ExecuteOnLoading()
		{
			// Raise OnLoading Event
			if (this.OnLoading != null)
				this.OnLoading(this, new EventArgs());
		}

		/// <summary>
		/// Raises the OnLoaded event and selects all loaded extensions
		/// </summary>
		protected virtual void ExecuteOnLoaded()
		{
			// Raise OnLoaded Event
			if (this.OnLoaded != null)
				this.OnLoaded(this, new EventArgs());

			// Make all other extensions Selected too
			foreach(IMapExtension oExtension in this.m_oExtensions)
			{
				// Only extensions that report Loaded are marked selected, after the OnLoaded
				// handlers have run.
				if (oExtension.Loaded)
					oExtension.MakeExtensionSelected(oExtension.m_bLoaded);
			}
		}

		/// <summary>
		/// Raises the OnUnloading event
		/// </summary>
		protected virtual void ExecuteOnUnloading()
		{
			// Raise OnUnloading Event
			if (this.OnUnloading != null)
				this.OnUnloading(this, new EventArgs());
		}

		#endregion Executors

		#region Events

		/// <summary>
		/// The OnLoading Map Application Event
		/// </summary>
		public event EventHandler OnLoading;

		/// <summary>
		/// The OnLoaded Map Application Event
		/// </summary>
		public event EventHandler OnLoaded;

		/// <summary>
		/// The OnUnloaded Map Application Event
		/// </summary>
		public event EventHandler OnUnloaded;

		/// <summary>
		/// The OnUnloading Map Application Event
		/// </summary>
		public event EventHandler OnUnloading;

		#endregion Events
	}

	#endregion Map Application
}
