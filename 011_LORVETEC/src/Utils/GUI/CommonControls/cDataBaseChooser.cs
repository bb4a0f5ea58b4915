/*
 * Implements a user control for choosing a database source. A combo box lists every registered
 * connection-string type and file type, and the editor for the selected type is created and docked
 * into a panel. The type tables are built once per process by the static constructor from the
 * provider registries, and each entry pairs a provider tag with the editor class to instantiate.
 * Setting ConectionString detects a matching type, switches to its editor and passes the value on.
 * Editor changes and accepted file drops raise SourceChanged, and m_bIgnoreEvents stops the combo
 * handler from reacting while the code itself changes the selection.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using static LORVETEC.Utils.DataBaseUtils;

namespace LORVETEC.Utils.GUI.CommonControls
{
	public class cDataBaseChooser : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox m_stMain;
		private System.Windows.Forms.Panel m_stEditor;
		private System.Windows.Forms.ComboBox m_cbType;
		private cTagInfo m_oCurrentTag = null;
		private cConectionStringEditor m_oCurrentEditor = null;
		private bool m_bIgnoreEvents = false;
		
		#region Conection Type List

		/// <summary>
		/// Both tables are keyed by the tag's Tag string, so a later registration with the same Tag
		/// replaces an earlier one.
		/// </summary>
		private static Dictionary<string,cTagInfo> m_mConectionStringTypes;
		private static Dictionary<string,cTagInfo> m_mFileTypes;

		static cDataBaseChooser()
		{
			m_mConectionStringTypes = new Dictionary<string, cTagInfo>();
			m_mFileTypes = new Dictionary<string, cTagInfo>();

			cTagInfo oInfo;
			foreach (cConnectionStringProviderTag oTag in cDbProviderBase.m_mRegisteredConnectionStringTypes.Values)
			{
				oInfo = new cTagInfo(oTag);
				oInfo.EditorType = typeof(DatabaseChooser.Editors.cConectionStringDefaultEditor);
				m_mConectionStringTypes[oInfo.Tag.Tag] = oInfo;
			}

			cTagInfo oFileInfo;
			foreach (cConnectionStringProviderTag oTag in cDbProviderBase.m_mRegisteredFileTypes.Values)
			{
				oFileInfo = new cTagInfo(oTag);
				oFileInfo.EditorType = typeof(DatabaseChooser.Editors.cConectionStringFileEditor);
				m_mFileTypes[oFileInfo.Tag.Tag] = oFileInfo;
			}

			// The SQL Server default tag gets its own editor class. The indexer throws
			// KeyNotFoundException if that tag is not among the registered connection-string
			// types.
			m_mConectionStringTypes[SqlDb.DefaultConnectionStringTag.Tag].EditorType = typeof(DatabaseChooser.Editors.cSqlServerConnectionStringEditor);
		}

		private class cTagInfo
		{
			private cConnectionStringProviderTag m_oTag;
			private Type m_oEditorType;

			public cTagInfo(cConnectionStringProviderTag oTag)
			{
				m_oTag = oTag;
			}

			public cConnectionStringProviderTag Tag
			{
				get { return m_oTag; }
			}

			public Type EditorType
			{
				get { return m_oEditorType; }
				set { m_oEditorType = value; }
			}

			/// <summary>
			/// Builds a new editor on every read, passing the tag to the editor's constructor, so
			/// each type switch creates a fresh editor instance.
			/// </summary>
			public cConectionStringEditor Editor
			{
				get 
				{
					return SystemUtils.CreateInstance(m_oEditorType, new Object[1]{m_oTag}) as cConectionStringEditor;
				}
			}

			public string Alias
			{
				get { return m_oTag.Alias; }
			}
		}

		#endregion

		#region Constructors

		public cDataBaseChooser()
		{
			InitializeComponent();

			foreach(cTagInfo oInfo in m_mConectionStringTypes.Values)
			{
				m_cbType.Items.Add(oInfo);
			}

			foreach(cTagInfo oInfo in m_mFileTypes.Values)
			{
				m_cbType.Items.Add(oInfo);
			}

			// Selecting index 0 fires SelectedIndexChanged, which creates and docks the first
			// editor. It requires at least one registered type, otherwise the assignment throws.
			m_cbType.SelectedIndex = 0;
		}

		/// <summary>
		/// Replaces the editor class only for a tag already in the connection-string table. Unknown
		/// tags are ignored.
		/// </summary>
		private static void RegisterConectionStringTypeEditor(string sTag, Type piEditorType)
		{
			cTagInfo oInfo = null;
			if (m_mConectionStringTypes.TryGetValue(sTag, out oInfo))
				oInfo.EditorType = piEditorType;
		}

		#endregion

		#region Properties

		public string ConectionString
		{
			get
			{
				// Returns an empty string rather than null while no editor exists.
				string sRes = "";
				if (m_oCurrentEditor != null)
					sRes = m_oCurrentEditor.ConectionString;
				return sRes;
			}
			set
			{
				SetSource(value, false);
			}
		}

		[DefaultValue("")]
		public string SourceType
		{
			get
			{
				cTagInfo oInfo = m_cbType.SelectedItem as cTagInfo;
				return oInfo != null ? oInfo.Alias : "";
			}
			// Matches either the display alias or the raw tag, and the first match wins. An
			// unmatched value leaves the selection unchanged.
			set
			{
				foreach (cTagInfo oInfo in m_cbType.Items)
				{
					if (oInfo.Alias == value || oInfo.Tag.Tag == value)
					{
						m_cbType.SelectedItem = oInfo;
						break;
					}
				}
			}
		}

		#endregion

		#region Events

		public event System.EventHandler SourceChanged;

		private void OnSourceChanged()
		{
			if (SourceChanged != null)
				SourceChanged(this, null);
		}


		#endregion

		#region Private methods

		/// <summary>
		/// A null or empty value only clears the current editor and keeps its type. Otherwise file
		/// types are tried first, and only when the path names an existing file; connection-string
		/// types are tried next, and the first type that accepts the value is used. If no type
		/// accepts it, SetCurrentTag(null) clears the current editor and the value is still written
		/// into it.
		/// </summary>
		private void SetSource(string sSourceName, bool bNotify)
		{
			if (sSourceName != SourceType)
			{
				if (string.IsNullOrEmpty(sSourceName))
				{
					Clear();
					return;
				}

				m_bIgnoreEvents = true;
				cTagInfo oInfo = null;
				if (File.Exists(sSourceName))
				{
					foreach (cTagInfo oFileInfo in m_mFileTypes.Values)
					{
						if (oFileInfo.Tag.IsConnectionStringAccepted(sSourceName))
						{
							oInfo = oFileInfo;
							break;
						}
					}
				}
				
				if (oInfo == null)
				{
					foreach (cTagInfo oStandardInfo in m_mConectionStringTypes.Values)
					{
						if (oStandardInfo.Tag.IsConnectionStringAccepted(sSourceName))
						{
							oInfo = oStandardInfo;
							break;
						}
					}
				}

				SetCurrentTag(oInfo);
				if (m_oCurrentEditor != null)
					m_oCurrentEditor.ConectionString = sSourceName;
				// The ConectionString setter passes false and a file drop passes true, so only
				// drops raise SourceChanged from here.
				if (bNotify)
					OnSourceChanged();

				m_bIgnoreEvents = false;
			}
		}

		private void Clear()
		{
			if (m_oCurrentEditor != null)
				m_oCurrentEditor.Clear();
		}

		private void m_cbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!m_bIgnoreEvents)
			{
				cTagInfo oTag = m_cbType.SelectedItem as cTagInfo;
				SetCurrentTag(oTag);
			}
		}

		/// <summary>
		/// When the tag changes, the old editor is removed from the panel and unsubscribed before
		/// the new one is created, subscribed and docked, so only one editor is ever shown and
		/// wired. A null tag keeps the current editor and clears it.
		/// </summary>
		private void SetCurrentTag(cTagInfo oTag)
		{
			if (oTag != null)
			{
				if (oTag != m_oCurrentTag)
				{
					if (m_oCurrentEditor != null)
					{
						m_oCurrentEditor.Parent = null;
						m_oCurrentEditor.ConectionStringChanged -= new EventHandler(m_oCurrentEditor_ConectionStringChanged);
					}
					m_oCurrentTag = oTag;
					m_oCurrentEditor = m_oCurrentTag.Editor;
					m_oCurrentEditor.ConectionStringChanged += new EventHandler(m_oCurrentEditor_ConectionStringChanged);
					m_oCurrentEditor.Parent = m_stEditor;
					m_oCurrentEditor.Dock = DockStyle.Fill;
				}
			}
			else
				m_oCurrentEditor.Clear();

			m_bIgnoreEvents = true;
			// Resyncs the combo with the current tag under the guard, so the SelectedIndexChanged
			// this raises does not call back into SetCurrentTag.
			m_cbType.SelectedItem = m_oCurrentTag;
			m_bIgnoreEvents = false;
		}

		private void m_oCurrentEditor_ConectionStringChanged(object sender, EventArgs e)
		{
			OnSourceChanged();
		}


		#endregion

		#region Dispose, Designer, etc.

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary>
		/// Metodo necesario para admitir el Diseñador. No se puede modificar
		/// el contenido de este metodo con el editor de codigo.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_stMain = new System.Windows.Forms.GroupBox();
			this.m_stEditor = new System.Windows.Forms.Panel();
			this.m_cbType = new System.Windows.Forms.ComboBox();
			this.m_stMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_stMain
			// 
			this.m_stMain.Controls.Add(this.m_stEditor);
			this.m_stMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stMain.Location = new System.Drawing.Point(0, 0);
			this.m_stMain.Name = "m_stMain";
			this.m_stMain.Padding = new System.Windows.Forms.Padding(5, 10, 5, 5);
			this.m_stMain.Size = new System.Drawing.Size(280, 91);
			this.m_stMain.TabIndex = 2;
			this.m_stMain.TabStop = false;
			this.m_stMain.Text = "Base de datos";
			// 
			// m_stEditor
			// 
			this.m_stEditor.BackColor = System.Drawing.SystemColors.Control;
			this.m_stEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stEditor.Location = new System.Drawing.Point(5, 23);
			this.m_stEditor.Name = "m_stEditor";
			this.m_stEditor.Size = new System.Drawing.Size(270, 63);
			this.m_stEditor.TabIndex = 1;
			// 
			// m_cbType
			// 
			this.m_cbType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cbType.DisplayMember = "Alias";
			this.m_cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbType.Location = new System.Drawing.Point(140, 0);
			this.m_cbType.Name = "m_cbType";
			this.m_cbType.Size = new System.Drawing.Size(132, 21);
			this.m_cbType.TabIndex = 0;
			this.m_cbType.SelectedIndexChanged += new System.EventHandler(this.m_cbType_SelectedIndexChanged);
			// 
			// cDataBaseChooser
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.m_cbType);
			this.Controls.Add(this.m_stMain);
			this.Name = "cDataBaseChooser";
			this.Size = new System.Drawing.Size(280, 91);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.cDataBaseChooser_DragOver);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.cDataBaseChooser_DragDrop);
			this.m_stMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		private void cDataBaseChooser_DragDrop(object sender, DragEventArgs e)
		{
			Tracer.WriteLine("DRAG_DROP");
			string sValid = "";
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				String[] sFiles = (String[])e.Data.GetData(DataFormats.FileDrop);
				// Only the first dropped path is considered.
				sValid = sFiles[0];

				if (File.Exists(sValid))
				{
					// SetSource, with notification, is called once for each file type that accepts
					// the path.
					foreach (cTagInfo oFileInfo in m_mFileTypes.Values)
					{
						if (oFileInfo.Tag.IsConnectionStringAccepted(sValid))
						{
							SetSource(sValid, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the drop effect from the first dragged path without checking that it exists;
		/// DragDrop checks that. The result is Move as soon as any file type accepts the path, and
		/// each non-accepting type met before that sets None.
		/// </summary>
		private void cDataBaseChooser_DragOver(object sender, DragEventArgs e)
		{
			String[] sFiles = (String[])e.Data.GetData(DataFormats.FileDrop);
			if (sFiles == null || sFiles.Length == 0)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			string sFile = sFiles[0];

			foreach (cTagInfo oFileInfo in m_mFileTypes.Values)
			{
				if (oFileInfo.Tag.IsConnectionStringAccepted(sFile))
				{
					e.Effect = DragDropEffects.Move;
					return;
				}
				else
					e.Effect = DragDropEffects.None;
			}
		}
	}
}
