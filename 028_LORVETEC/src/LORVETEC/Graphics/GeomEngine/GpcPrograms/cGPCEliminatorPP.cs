/*
 * Property page that edits a cGPCEliminator only through its named parameters: Initialize reads
 * them into the controls and the page's fields, and UpdateData writes them all back. The criterion
 * combo and the sorted eliminator list each host at most one module editor at a time, in
 * m_stCriteriaContainer and m_stEliminatorContainer. m_bSettingObject suppresses the combo and
 * selection handlers while Initialize fills controls, so Initialize shows the editors itself once
 * filling ends.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Página de propiedades del eliminador: criterio de selección (con su editor), protección del
	/// contorno, cadena de eliminadores (con el editor del seleccionado) y escritura de errores.
	/// </summary>
	public class cGPCEliminatorPP : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private cGPCEliminator m_oRefObject;
		/// <summary>
		/// True only during Initialize, so filling the combo and the list does not create a fresh
		/// criterion or open editors.
		/// </summary>
		private bool m_bSettingObject;
		private TabControl m_tabPages;
		private ComboBox m_cbCriteria;
		private CheckBox m_chkGuardContour;
		private CheckBox m_chkWriteErrors;
		private CheckBox m_chkGenerateErrorCodes;
		private Panel m_stCriteriaContainer;
		private cSortedListBox m_slEliminators;
		private Panel m_stEliminatorContainer;
		private cGPCEliminator.IGPCEliminatorModule m_oCriteria = null;
		private cGPCEliminator.IModuleEditor m_oCriteriaEditor = null;
		/// <summary>
		/// Remembers whose editor is shown so ShowEditor can skip rebuilding it for the same
		/// module.
		/// </summary>
		private cGPCEliminator.IGPCEliminatorModule m_oCurrentEditedModule = null;
		private cGPCEliminator.IModuleEditor m_oCurrentEditor = null;

		public cGPCEliminatorPP(cGPCEliminator refObject)
		{
			m_oRefObject = refObject;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			m_tabPages = new TabControl();
			TabPage oSelectionPage = new TabPage("Selección");
			TabPage oEliminatorsPage = new TabPage("Eliminadores");
			Panel oTop = new Panel();
			Label oCriteriaLabel = new Label();
			m_cbCriteria = new ComboBox();
			m_chkGuardContour = new CheckBox();
			m_chkWriteErrors = new CheckBox();
			m_chkGenerateErrorCodes = new CheckBox();
			m_stCriteriaContainer = new Panel();
			m_slEliminators = new cSortedListBox();
			m_stEliminatorContainer = new Panel();

			oCriteriaLabel.Text = "Criterio de selección:";
			oCriteriaLabel.SetBounds(6, 9, 120, 20);
			m_cbCriteria.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cbCriteria.SetBounds(130, 6, 200, 21);
			m_cbCriteria.SelectedIndexChanged += new EventHandler(m_cbCriteria_SelectedIndexChanged);
			m_chkGuardContour.Text = "Proteger el contorno";
			m_chkGuardContour.SetBounds(6, 32, 200, 20);
			m_chkWriteErrors.Text = "Escribir errores";
			m_chkWriteErrors.SetBounds(6, 54, 160, 20);
			m_chkGenerateErrorCodes.Text = "Generar códigos de error";
			m_chkGenerateErrorCodes.SetBounds(170, 54, 200, 20);
			oTop.Dock = DockStyle.Top;
			oTop.Height = 78;
			oTop.Controls.AddRange(new Control[] { oCriteriaLabel, m_cbCriteria, m_chkGuardContour, m_chkWriteErrors, m_chkGenerateErrorCodes });
			m_stCriteriaContainer.Dock = DockStyle.Fill;
			oSelectionPage.Controls.Add(m_stCriteriaContainer);
			oSelectionPage.Controls.Add(oTop);

			m_slEliminators.AllowEdit = true;
			m_slEliminators.AllowRemove = true;
			m_slEliminators.AllowSort = true;
			m_slEliminators.DynamicAvailableItemNames = true;
			m_slEliminators.HeaderStyle = ColumnHeaderStyle.None;
			m_slEliminators.ShowRemoveAll = true;
			m_slEliminators.Dock = DockStyle.Left;
			m_slEliminators.Width = 180;
			m_slEliminators.SelectedIndexChanged += new cSortedListBox.evSelectedIndexChangedEvent(m_slEliminators_SelectedIndexChanged);
			m_slEliminators.ItemAdded += new cSortedListBox.evItemAddedEvent(m_slEliminators_ItemAdded);
			m_slEliminators.ItemRemoved += new cSortedListBox.evItemRemovedEvent(m_slEliminators_ItemRemoved);
			m_stEliminatorContainer.Dock = DockStyle.Fill;
			oEliminatorsPage.Controls.Add(m_stEliminatorContainer);
			oEliminatorsPage.Controls.Add(m_slEliminators);

			m_tabPages.TabPages.Add(oSelectionPage);
			m_tabPages.TabPages.Add(oEliminatorsPage);
			m_tabPages.Dock = DockStyle.Fill;
			this.Controls.Add(m_tabPages);
			this.Name = "cGPCEliminatorPP";
			this.Size = new System.Drawing.Size(560, 380);
		}

		#region IPropertyPage
		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Description");
		}

		public override bool IsDirty()
		{
			// Reports changes whether or not anything was edited.
			return true;
		}

		public override void Initialize()
		{
			m_bSettingObject = true;
			string[] pCriteria = m_oRefObject.GetRegisteredCriteria();
			if (pCriteria != null)
				m_cbCriteria.Items.AddRange(pCriteria);
			string[] pEliminators = m_oRefObject.GetRegisteredEliminators();
			if (pEliminators != null)
				m_slEliminators.AvaliableItemNames = new System.Collections.Generic.List<string>(pEliminators);

			// The casts expect these exact parameter types; a null criterion leaves the combo with
			// no selection.
			m_oCriteria = (cGPCEliminator.IGPCEliminatorModule)m_oRefObject.GetParameter("SelectionCriteriaModule").Value;
			if (m_oCriteria != null)
				m_cbCriteria.SelectedItem = m_oCriteria.Name;
			m_chkGuardContour.Checked = (bool)m_oRefObject.GetParameter("GuardContour").Value;
			m_chkWriteErrors.Checked = (bool)m_oRefObject.GetParameter("WriteErrors").Value;
			m_chkGenerateErrorCodes.Checked = (bool)m_oRefObject.GetParameter("GenerateErrorCodes").Value;
			cGPCEliminator.IGPCEliminatorModule[] pModules =
				(cGPCEliminator.IGPCEliminatorModule[])m_oRefObject.GetParameter("EliminatorModules").Value;
			if (pModules != null)
				foreach (cGPCEliminator.IGPCEliminatorModule oModule in pModules)
					m_slEliminators.AddItem(oModule, oModule.Name);
			m_bSettingObject = false;

			// Needed because the suppressed combo handler did not show the criterion editor during
			// filling.
			ShowCriteriaEditor();
			// The flag is already cleared here, so this selection runs the handler and opens the
			// first module's editor.
			if (m_slEliminators.ItemCount > 0)
				m_slEliminators.SelectedIndex = 0;
		}

		/// <summary>
		/// Guarda el criterio, la cadena de eliminadores (null si está vacía) y las opciones.
		/// </summary>
		public override void UpdateData()
		{
			// Detaches the open eliminator editor and clears its object; since the edited module
			// is reset to null, selecting the same item afterwards builds a fresh editor.
			ShowEditor(null);
			m_oRefObject.GetParameter("SelectionCriteriaModule").Value = m_oCriteria;
			m_oRefObject.GetParameter("GuardContour").Value = m_chkGuardContour.Checked;
			m_oRefObject.GetParameter("WriteErrors").Value = m_chkWriteErrors.Checked;
			m_oRefObject.GetParameter("GenerateErrorCodes").Value = m_chkGenerateErrorCodes.Checked;
			object[] pItems = m_slEliminators.Items;
			cGPCEliminator.IGPCEliminatorModule[] pModules = null;
			// An empty list is stored as null, not as a zero-length array; three items become a
			// three-element module array in list order.
			if (pItems != null && pItems.Length > 0)
			{
				pModules = new cGPCEliminator.IGPCEliminatorModule[pItems.Length];
				pItems.CopyTo(pModules, 0);
			}
			m_oRefObject.GetParameter("EliminatorModules").Value = pModules;
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			return m_oRefObject == oRefObject;
		}
		#endregion

		#region Event handlers
		private void m_cbCriteria_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bSettingObject) return;
			string sName = (string)m_cbCriteria.SelectedItem;
			// A new criterion is created only when the name changes, so re-picking the current
			// name keeps its configured settings.
			if (m_oCriteria == null || m_oCriteria.Name != sName)
				m_oCriteria = m_oRefObject.CreateNewCriteria(sName);
			ShowCriteriaEditor();
		}

		private void m_slEliminators_ItemAdded(object sender, int itemIndex, string itemName)
		{
			// An item added from the available names has no module yet and gets one here; items
			// that already carry a module, as added by Initialize, are left untouched.
			cGPCEliminator.IGPCEliminatorModule oModule = (cGPCEliminator.IGPCEliminatorModule)m_slEliminators.GetObjectAt(itemIndex);
			if (oModule == null)
			{
				oModule = m_oRefObject.CreateNewEliminator(itemName);
				// If creation returns null the item stays without an object and ShowEditor(null)
				// just hides the current editor.
				if (oModule != null)
					m_slEliminators.SetObjectAt(itemIndex, oModule);
				ShowEditor(oModule);
			}
		}

		private void m_slEliminators_ItemRemoved(object sender, object removedObject)
		{
			// After a removal the editor follows whatever item is now selected, or none when the
			// index is negative.
			m_slEliminators_SelectedIndexChanged(sender, m_slEliminators.SelectedIndex);
		}

		private void m_slEliminators_SelectedIndexChanged(object sender, int newIndex)
		{
			if (m_bSettingObject) return;
			ShowEditor(newIndex >= 0 ? (cGPCEliminator.IGPCEliminatorModule)m_slEliminators.GetObjectAt(newIndex) : null);
		}
		#endregion

		/// <summary>Muestra el editor del criterio actual (ninguno si no hay criterio).</summary>
		private void ShowCriteriaEditor()
		{
			// The previous criterion editor is detached before the new one is attached, so only
			// one sits in the container.
			if (m_oCriteriaEditor != null)
			{
				m_oCriteriaEditor.Parent = null;
				m_oCriteriaEditor = null;
			}
			if (m_oCriteria != null)
			{
				m_oCriteriaEditor = m_oCriteria.GetEditor(m_oRefObject);
				if (m_oCriteriaEditor != null)
				{
					m_oCriteriaEditor.Parent = m_stCriteriaContainer;
					m_oCriteriaEditor.Dock = DockStyle.Fill;
				}
			}
		}

		/// <summary>Muestra a lo sumo un editor de eliminador; null sólo oculta el actual.</summary>
		private void ShowEditor(cGPCEliminator.IGPCEliminatorModule oModule)
		{
			// Also makes ShowEditor(null) a no-op when nothing is shown.
			if (m_oCurrentEditedModule == oModule) return;
			if (m_oCurrentEditor != null)
			{
				// The old editor's object is cleared before detaching so it no longer refers to
				// the module.
				m_oCurrentEditor.CurrentObject = null;
				m_oCurrentEditor.Parent = null;
				m_oCurrentEditor = null;
			}
			if (oModule != null)
			{
				// GetEditor may return null; the module is still recorded as current, so no editor
				// appears for it.
				m_oCurrentEditor = oModule.GetEditor(m_oRefObject);
				if (m_oCurrentEditor != null)
				{
					m_oCurrentEditor.Parent = m_stEliminatorContainer;
					m_oCurrentEditor.Dock = DockStyle.Fill;
				}
			}
			m_oCurrentEditedModule = oModule;
		}
	}
}
