/*
 * Adds an About entry to a form's system menu and routes system commands. The constructor appends
 * the item and sets the caption from the assembly's file version; WndProc shows the About dialog
 * for that item's id and raises OnSytemMenuItemClicked for other commands.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Utils.GUI.Base
{
	/// <summary>
	/// Summary description for cSystemMenuForm.
	/// </summary>
	public class cSystemMenuForm : Form
	{
		const int IDC_ABOUT = 0XEFF0;
		private cSystemMenu m_oSysMenu;
		protected EventHandler OnHelp;
		private string m_sHelpFileName= "";

		public cSystemMenuForm()
		{
			m_oSysMenu= cSystemMenu.FromForm(this);
			// WndProc matches this same id to open the About dialog.
			m_oSysMenu.AppendMenu(IDC_ABOUT, ResourceHelper.GetString("About"));

			Text = DefaultCaption;
		}

		public cSystemMenu SystemMenu
		{
			get
			{
				return m_oSysMenu;
			}
		}

		public string HelpFileName
		{
			get
			{
				return m_sHelpFileName;
			}
			set
			{
				m_sHelpFileName= value;
			}
		}

		#region System Menu Event Handlers

		public delegate void SytemMenuItemClicked(object sender, int nCommandId);
		public event SytemMenuItemClicked OnSytemMenuItemClicked;

		protected  virtual void OnAbout()
		{
			CommonDialogs.cAboutDialog aboutDialog= new CommonDialogs.cAboutDialog();
			aboutDialog.OnHelp+= OnHelp;
			aboutDialog.HelpFileName= m_sHelpFileName;
			// Uses the runtime type's assembly, so a derived form shows its own details;
			// ShowDialog blocks, so Dispose runs after closing.
			aboutDialog.ShowDialog(this, GetType().Assembly);
			aboutDialog.Dispose();
		}

		#endregion

		#region Default Caption

		public string DefaultCaption
		{
			get
			{
				if (DesignMode)
					return "**Default Caption**";

				FileVersionInfo fileVersionInfo= FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);

				return fileVersionInfo.FileDescription + " V" + fileVersionInfo.FileVersion;
			}
		}
		#endregion

		#region 

		protected override void WndProc(ref Message msg)
		{ 
			switch (msg.Msg)
			{
				case 0X112:	// WM_SYSCOMMAND=0X112
					int nWParam= msg.WParam.ToInt32();
					if (nWParam == IDC_ABOUT)
						OnAbout();
					else if (OnSytemMenuItemClicked!= null)
						OnSytemMenuItemClicked(this, nWParam);
					break;
			}
			// Every message still reaches the base handler, so default commands such as move and
			// close keep working.
			base.WndProc (ref msg);

		}
		#endregion

	}
}
