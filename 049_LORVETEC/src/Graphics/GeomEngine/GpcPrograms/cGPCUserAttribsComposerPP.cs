/*
 * Edits, in a split page, the ordered list of user attribute modules held in the composer's
 * "AttribModules" parameter. Initialize fills the sorted list from the composer's registered
 * module names and its current modules. The list's events create modules and swap the editor shown
 * in the right-hand panel, and RefreshDialog recomputes each module's start offset after every
 * change. UpdateData detaches the open editor and writes the list back as an array, so the
 * composer only sees edits when the host calls it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

using LORVETEC.Utils;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public class cGPCUserAttribsComposerPP : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private System.ComponentModel.Container components;
		private cSplitterButton cSplitterButton1;
		private System.Windows.Forms.GroupBox groupBox1;
		private cSortedListBox m_slElements;
		private System.Windows.Forms.Label label1;
		private Label m_stContainerLabel;

		/// <summary>
		/// The composer whose parameter this page reads and writes. Module creation and editor
		/// lookup go through it, and HandleObject matches hosts against it by reference.
		/// </summary>
		private cGPCUserAttribsComposer m_oRefObject = null;
		/// <summary>
		/// True while Initialize fills the list, so the selection handler does not open an editor
		/// for each module as it is added.
		/// </summary>
		private bool m_bSettingObject = false;
        
        /// <summary>
        /// Module whose editor is shown. ShowEditor compares against it to skip reloading, and it
        /// is set even when the module has no editor.
        /// </summary>
        private cGPCUserAttribsComposer.IGPCUserAttrib m_oCurrentEditedModule = null;
        private Panel m_stContainer;
        /// <summary>
        /// Editor control hosted in m_stContainer, or null. Its DataChanged event is subscribed
        /// only while it is shown.
        /// </summary>
        private cGPCUserAttribsComposer.IAttribEditor m_oCurrentEditor;

		public cGPCUserAttribsComposerPP(cGPCUserAttribsComposer refObject) : base()
		{
			// Stored before InitializeComponent, which wires the list events that use it.
			m_oRefObject = refObject;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Estilo del Diálogo
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCUserAttribsComposerPP));
            this.cSplitterButton1 = new cSplitterButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_slElements = new cSortedListBox();
            System.Windows.Forms.ColumnHeader Tipo = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader Nombre = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader Comienzo = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader Tamano = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.m_stContainer = new Panel();
            this.m_stContainerLabel = new Label();
            this.cSplitterButton1.Panel1.SuspendLayout();
            this.cSplitterButton1.Panel2.SuspendLayout();
            this.cSplitterButton1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.m_stContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // Tipo
            // 
            resources.ApplyResources(Tipo, "Tipo");
            // 
            // Comienzo
            // 
            resources.ApplyResources(Comienzo, "Comienzo");
            // 
            // Tamano
            // 
            resources.ApplyResources(Tamano, "Tamaño");
            // 
            // Nombre
            // 
            resources.ApplyResources(Nombre, "Nombre");
            // 
            // cSplitterButton1
            // 
            this.cSplitterButton1.ButtonImage = ((System.Drawing.Image)(resources.GetObject("cSplitterButton1.ButtonImage")));
            resources.ApplyResources(this.cSplitterButton1, "cSplitterButton1");
            this.cSplitterButton1.Name = "cSplitterButton1";
            // 
            // cSplitterButton1.Panel1
            // 
            this.cSplitterButton1.Panel1.Controls.Add(this.groupBox1);
            // 
            // cSplitterButton1.Panel2
            // 
            this.cSplitterButton1.Panel2.Controls.Add(this.m_stContainer);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_slElements);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_slElements
            // 
            this.m_slElements.AllowEdit = true;
            this.m_slElements.AllowRemove = true;
            this.m_slElements.AllowSort = true;
            this.m_slElements.AvaliableItemNames = null;
            this.m_slElements.Caption = "";
            this.m_slElements.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            Tipo,
            Nombre,
            Comienzo,
            Tamano});
            resources.ApplyResources(this.m_slElements, "m_slElements");
            this.m_slElements.DynamicAvailableItemNames = false;
            this.m_slElements.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_slElements.Name = "m_slElements";
            this.m_slElements.SelectedIndex = -1;
            this.m_slElements.SelectedObject = null;
            this.m_slElements.ShowRemoveAll = true;
            this.m_slElements.RemovingAllItems += new cSortedListBox.evRemovingAllItemsEvent(this.m_slElements_RemovingAllItems);
            this.m_slElements.SelectedIndexChanged += new cSortedListBox.evSelectedIndexChangedEvent(this.m_slElements_SelectedIndexChanged);
            this.m_slElements.ItemAdded += new cSortedListBox.evItemAddedEvent(this.m_slElements_ItemAdded);
            this.m_slElements.ItemRemoved += new cSortedListBox.evItemRemovedEvent(this.m_slElements_ItemRemoved);
            this.m_slElements.OrderChanged += new System.EventHandler(this.m_slElements_OrderChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Name = "label1";
            // 
            // m_stContainer
            // 
            this.m_stContainer.Controls.Add(this.m_stContainerLabel);
            resources.ApplyResources(this.m_stContainer, "m_stContainer");
            this.m_stContainer.Name = "m_stContainer";
            // 
            // m_stContainerLabel
            // 
            resources.ApplyResources(this.m_stContainerLabel, "m_stContainerLabel");
            this.m_stContainerLabel.ForeColor = System.Drawing.Color.Blue;
            this.m_stContainerLabel.Name = "m_stContainerLabel";
            // 
            // cGPCUserAttribsComposerPP
            // 
            this.Controls.Add(this.cSplitterButton1);
            this.Name = "cGPCUserAttribsComposerPP";
            resources.ApplyResources(this, "$this");
            this.cSplitterButton1.Panel1.ResumeLayout(false);
            this.cSplitterButton1.Panel2.ResumeLayout(false);
            this.cSplitterButton1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.m_stContainer.ResumeLayout(false);
            this.ResumeLayout(false);

		}		
		#endregion

		private cGPCUserAttribsComposer.IGPCUserAttrib[] AttribModules
		{
			get
			{				
                // A null parameter value becomes an empty array, so callers can iterate without
                // checking.
                cGPCUserAttribsComposer.IGPCUserAttrib [] oAttribModules = (cGPCUserAttribsComposer.IGPCUserAttrib[])m_oRefObject.GetParameter("AttribModules").Value;
				if (oAttribModules==null)
				{
					oAttribModules = new cGPCUserAttribsComposer.IGPCUserAttrib[0];
				}
				return oAttribModules;
			}
			set
			{
				m_oRefObject.GetParameter("AttribModules").Value = value;
			}
		}

		#region IPropertyPageDialog Members
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		public override bool IsDirty()
		{
			// Always reports changes, so the host treats the page as modified whether or not
			// anything was edited.
			return true;
		}

		public override void Initialize()
		{
			m_bSettingObject = true;

			//cargar lista de módulos permitidos
			if (m_oRefObject != null)
			{
				string[] sRegisteredAttribModules = m_oRefObject.GetRegisteredModules();
				if (sRegisteredAttribModules != null)
				{
                    List<string> sRegisteredAttribModulesList = new List<string>(sRegisteredAttribModules);
                    m_slElements.AvaliableItemNames = sRegisteredAttribModulesList;
                    m_slElements.DynamicAvailableItemNames = false;
                }

				//Añadir los atributos existentes
				cGPCUserAttribsComposer.IGPCUserAttrib[] moduls = this.AttribModules;
                if (moduls != null)
                {
					foreach (cGPCUserAttribsComposer.IGPCUserAttrib modul in moduls)
                    {                        
                        m_slElements.AddItem(modul, modul.TypeName);
                    }
				}
			}

			// Cleared before the first item is selected, so that selection does open its editor.
			m_bSettingObject = false;

			if (m_slElements.ItemCount > 0)
			{
				m_slElements.SelectedIndex = 0;
			}

			this.RefreshDialog();
		}

		public override void UpdateData()
		{
            // ShowEditor(null) below unhooks and hides the open editor before the list's items are
            // copied out as the new module array.
            if (m_oRefObject != null)
            {
                //si hay un editor activo, enviarlo al módulo
                ShowEditor(null);

                //escribir el array a objeto en la propiedad de la celda
                object[] oCurrentData = m_slElements.Items;

                // An empty list writes null; the AttribModules getter turns that back into an
                // empty array on the next read.
                cGPCUserAttribsComposer.IGPCUserAttrib[] oModules = null;
                if (oCurrentData != null && oCurrentData.Length > 0)
                {
                    oModules = new cGPCUserAttribsComposer.IGPCUserAttrib[oCurrentData.Length];
                    oCurrentData.CopyTo(oModules, 0);
                }

                this.AttribModules = oModules;
            }
        }

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Reference equality: the page handles only the exact composer instance it was built
			// with.
			return m_oRefObject == oRefObject;
		}

		#endregion

        
        #region Editor Events
        private void BaseEditor_DataChanged(object sender, EventArgs e)
        {
            this.RefreshDialog();
        }
		#endregion


		#region SortedListBox events
		private void m_slElements_ItemAdded(object sender, int itemIndex, string itemName)
		{
			// A non-null object means the item already carried a module. Only a bare name picked
			// from the registered list needs a new module from the composer, whose editor is then
			// opened.
			cGPCUserAttribsComposer.IGPCUserAttrib oModule = (cGPCUserAttribsComposer.IGPCUserAttrib)m_slElements.GetObjectAt(itemIndex);
			if (oModule == null)
			{
				oModule = m_oRefObject.CreateNewModule(itemName);
				if (oModule != null) m_slElements.SetObjectAt(itemIndex, oModule);
				this.ShowEditor(oModule);
			}

			this.RefreshDialog();
		}

		private void m_slElements_ItemRemoved(object sender, object removedObject)
		{
			// Re-running the selection handler with the index that remains selected swaps the
			// editor to that module. If nothing is selected (-1), the editor is hidden.
			this.m_slElements_SelectedIndexChanged(sender, m_slElements.SelectedIndex);
			this.RefreshDialog();
		}

		private void m_slElements_RemovingAllItems(object sender, LORVETEC.Utils.GUI.CommonControls.cSortedListBox.cRemovingAllItemsArgs e)
        {
        }

		void m_slElements_SelectedIndexChanged(object sender, int newIndex)
		{
			// Ignored while Initialize is adding items; a negative index gives a null module,
			// which hides the editor.
			if (m_bSettingObject) return;

            cGPCUserAttribsComposer.IGPCUserAttrib oModule = null;
			if (newIndex >= 0)
            {
                oModule = (cGPCUserAttribsComposer.IGPCUserAttrib)m_slElements.GetObjectAt(newIndex);
            }
            else
            {
                oModule = null;
            }

            ShowEditor(oModule);
		}

		void m_slElements_OrderChanged(object sender, EventArgs e)
		{
			RefreshDialog();
		}
		#endregion


		#region Auto-update
        //
        // Asignar el editor del nuevo item seleccionado
        //
        private void ShowEditor(cGPCUserAttribsComposer.IGPCUserAttrib oElement)
        {
            // Passing the same module again, including null twice, leaves the editor untouched.
            if (m_oCurrentEditedModule != oElement)
            {
                //ocultar el diálogo existente...
                if (m_oCurrentEditor != null)
                {
                    // Unsubscribing before hiding stops the old editor from triggering
                    // RefreshDialog once it is detached from the panel.
                    m_oCurrentEditor.DataChanged -= new EventHandler(BaseEditor_DataChanged);
                    m_oCurrentEditor.Hide();
                    m_oCurrentEditor.CurrentObject = null;
                    m_oCurrentEditor.Parent = null;
                    m_oCurrentEditor = null;
                }

                //cargar editor del nuevo item seleccionado
                if (oElement != null)
                {
                    m_oCurrentEditor = oElement.GetEditor(m_oRefObject);
                    if (m_oCurrentEditor != null)
                    {
                        m_oCurrentEditor.Parent = m_stContainer;
                        m_oCurrentEditor.Dock = DockStyle.Fill;
                        m_oCurrentEditor.Visible = true;
                        m_oCurrentEditor.DataChanged += new EventHandler(BaseEditor_DataChanged);
                    }
                }
                // The placeholder label shows only when no editor is docked: for a null module, or
                // for one whose GetEditor returns null.
                m_stContainerLabel.Visible = (m_oCurrentEditor == null);

                m_oCurrentEditedModule = oElement;
            }
        }


		#endregion

        //
        //Actualizar los offset de los atributos en función de los tamaños y ordenes
        //
        private void RefreshDialog()
		{
			// Offsets are cumulative in list order. Sizes 4, 2 and 3 give start indexes 0, 4 and
			// 6, shown as "00", "04" and "06" in column 2 and "04", "02" and "03" in column 3.
			// Reordering or removing an item shifts every later offset.
			int nOffsetData = 0;
            for(int i=0; i<m_slElements.ItemCount; i++)
			{
                cGPCUserAttribsComposer.IGPCUserAttrib oAttrib = (cGPCUserAttribsComposer.IGPCUserAttrib)m_slElements.GetObjectAt(i);
                oAttrib.StartIndex = nOffsetData;
                nOffsetData += oAttrib.DataSize;

                m_slElements.SetSubItemText(i, 1, oAttrib.Name);
                m_slElements.SetSubItemText(i, 2, oAttrib.StartIndex.ToString("00"));
                m_slElements.SetSubItemText(i, 3, oAttrib.DataSize.ToString("00"));
            }
		}
	}
}
