using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Base de todas las extensiones del mapa: un panel acoplable que la aplicación crea desde la
	/// carpeta Extensions (ver cMapExtensions), inicializa con la aplicación y acopla a la ventana
	/// de mapa activa.
	/// </summary>
	public abstract class IMapExtension : LORVETEC.Controls.WinFormsUI.DockContent
	{
		internal bool m_bLoaded = false;
		private bool m_bSelected = false;
		private bool m_bContainsToolbar = false;

		#region Description

		public abstract string GetExtensionName();
		public abstract string GetCategoryName();
		public abstract string GetDescription();

		#endregion

		#region Life cycle

		/// <summary>Llamado una vez al crear la extensión. False la deja fuera de la aplicación.</summary>
		public virtual bool Initialize(IMapApplication oApplication)
		{
			return true;
		}

		/// <summary>Llamado al cerrar la aplicación.</summary>
		public virtual void Terminate()
		{
		}

		public virtual void AttachWindow(cMapWndCtrl oMapWnd)
		{
		}

		public virtual void DetachWindow()
		{
		}

		/// <summary>Hook for extensions that depend on others; the base needs none.</summary>
		public virtual void UpdateNeededExtensionsState(cMapExtensions oExtensions)
		{
		}

		#endregion

		#region State

		/// <summary>Si la extensión está cargada (elegida en el diálogo de extensiones).</summary>
		public bool Loaded
		{
			get { return m_bLoaded; }
		}

		public bool ContainsToolbar
		{
			get { return m_bContainsToolbar; }
			set { m_bContainsToolbar = value; }
		}

		/// <summary>Marca la extensión como cargada o no y avisa a la extensión del cambio.</summary>
		public void MakeExtensionSelected(bool bSelected)
		{
			m_bLoaded = bSelected;
			if (bSelected == m_bSelected)
				return;
			m_bSelected = bSelected;
			if (bSelected)
				OnExtensionSelected();
			else
				OnExtensionUnselected();
		}

		protected virtual void OnExtensionSelected()
		{
		}

		protected virtual void OnExtensionUnselected()
		{
		}

		#endregion

		#region Progress

		/// <summary>
		/// Prepara la aplicación para un proceso largo: cursor de espera en la ventana de mapa, el
		/// mensaje en el panel de mensajes y la barra de progreso a cero.
		/// </summary>
		protected void PrepareProgressInterface(IMapApplication oApplication, cMapWndCtrl oMapWnd, string sMessagePanel)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			if (oMapWnd != null)
				oMapWnd.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			if (oApplication != null && oApplication.StatusMessagePanel != null)
				oApplication.StatusMessagePanel.Text = sMessagePanel;
			if (oApplication != null && oApplication.ProgressPanel != null)
				oApplication.ProgressPanel.Value = 0;
		}

		/// <summary>Deja la aplicación como estaba antes del proceso, con el mensaje final.</summary>
		protected void ReleaseProgressInterface(IMapApplication oApplication, cMapWndCtrl oMapWnd, string sMessagePanel)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			if (oMapWnd != null)
				oMapWnd.Cursor = System.Windows.Forms.Cursors.Default;
			if (oApplication != null && oApplication.StatusMessagePanel != null)
				oApplication.StatusMessagePanel.Text = sMessagePanel;
			if (oApplication != null && oApplication.ProgressPanel != null)
				oApplication.ProgressPanel.Value = 0;
		}

		#endregion

		#region Settings (XML attributes)

		/// <summary>Escribe la configuración de la extensión como atributos del elemento actual.</summary>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			oXwriter.WriteAttributeString("Loaded", m_bLoaded.ToString());
		}

		/// <summary>Lee los atributos del elemento actual y los pasa como tabla a ParseAttributeString(Hashtable).</summary>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			Hashtable oAttributes = new Hashtable();
			XPathNavigator oNav = oXreader.Clone();
			if (oNav.MoveToFirstAttribute())
			{
				do oAttributes[oNav.Name] = oNav.Value;
				while (oNav.MoveToNextAttribute());
			}
			ParseAttributeString(oAttributes);
		}

		public virtual void ParseAttributeString(Hashtable oAttributes)
		{
			string sLoaded = (string)oAttributes["Loaded"];
			if (sLoaded != null && sLoaded.Length > 0)
				m_bLoaded = Convert.ToBoolean(sLoaded);
		}

		#endregion
	}
}
