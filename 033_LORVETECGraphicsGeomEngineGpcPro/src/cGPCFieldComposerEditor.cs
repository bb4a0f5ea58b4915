/*
 * Property page for editing the list of field definitions held by a field composer filter. The
 * constructor offers the program's registered module names as names that can be added. Initialize
 * copies the filter's FieldDefinitions into the sorted list box, UpdateData writes the list back
 * in list order, and IsDirty compares the two position by position. Selecting a row asks that
 * field for its own editor control, which is docked in the splitter's second panel and replaced on
 * each new selection. m_bIgnoreEvents stops selection handling during bulk loads and remove-all,
 * and m_bRemovingAllObjects carries a confirmed remove-all across the ItemRemoved events that
 * follow it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;
using LORVETEC.Utils.GUI.CommonControls;
using LORVETEC.Utils;
using LORVETEC.Data;
using TcGpcFieldComposer.Properties;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    #region cGPCFieldComposerEditor class
    /// <summary>
    /// Implementa o IPropertyPage do Field Composer.
    /// </summary>
    internal class cGPCFieldComposerEditor : IPropertyPage
    {
        private ContextMenu m_contextMenu;
        private cSplitterButton m_splitContainer;
        private Label m_stHelp;
        private Button m_btCopy;
        private cSortedListBox m_sortedListBox;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Filter being edited; read and written only through NewFields.
        /// </summary>
        private cGPCFieldComposer.cFeatureFilter m_refObject;
        /// <summary>
        /// Field whose editor is shown; FieldSelected compares against it by reference to skip
        /// reselecting the same field.
        /// </summary>
        private cGPCFieldComposer.IFieldDefinition m_currentField;
        /// <summary>
        /// Editor control hosted in Panel2; this page disposes it when another editor replaces it.
        /// </summary>
        private cGPCFieldComposer.IFieldEditor m_currentEditor = null;
        private cGPCFieldComposer m_oGPCProgram;
        /// <summary>
        /// While true, selection changes do not swap the editor, so bulk additions do not build an
        /// editor per item.
        /// </summary>
        private bool m_bIgnoreEvents = false;
        private Button m_btImportList;
        /// <summary>
        /// Set only after the user confirms remove-all; stays true until the list reports no items.
        /// </summary>
        private bool m_bRemovingAllObjects = false;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCFieldComposerEditor));
            m_contextMenu = new ContextMenu();
            m_splitContainer = new cSplitterButton();
            m_sortedListBox = new cSortedListBox();
            m_btImportList = new Button();
            m_btCopy = new Button();
            m_stHelp = new Label();
            ColumnHeader columnHeader1 = new ColumnHeader();
            ColumnHeader columnHeader2 = new ColumnHeader();
            m_splitContainer.Panel1.SuspendLayout();
            m_splitContainer.Panel2.SuspendLayout();
            m_splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // m_splitContainer
            // 
            m_splitContainer.ButtonImage = ((Image)(resources.GetObject("m_splitContainer.ButtonImage")));
            resources.ApplyResources(m_splitContainer, "m_splitContainer");
            this.m_splitContainer.FixedPanel = FixedPanel.Panel1;
            m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            m_splitContainer.Panel1.Controls.Add(this.m_sortedListBox);
            // 
            // m_splitContainer.Panel2
            // 
            m_splitContainer.Panel2.Controls.Add(this.m_stHelp);
            m_splitContainer.SplitterButtonStyle = cSplitterButton.eSplitterButtonStyle.Graphic;
            resources.ApplyResources(columnHeader1, "columnHeader1");
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // m_sortedListBox
            // 
            this.m_sortedListBox.AllowEdit = true;
            this.m_sortedListBox.AllowRemove = true;
            this.m_sortedListBox.AllowSort = true;
            this.m_sortedListBox.AvaliableItemNames = null;
            this.m_sortedListBox.Caption = "Campos Configurados";
            this.m_sortedListBox.Columns.AddRange(new ColumnHeader[] {
            columnHeader1,
            columnHeader2});
            this.m_sortedListBox.CustomButtons.Add(this.m_btImportList);
            this.m_sortedListBox.CustomButtons.Add(this.m_btCopy);
            resources.ApplyResources(this.m_sortedListBox, "m_sortedListBox");
            this.m_sortedListBox.DynamicAvailableItemNames = false;
            this.m_sortedListBox.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.m_sortedListBox.Name = "m_sortedListBox";
            this.m_sortedListBox.SelectedIndex = -1;
            this.m_sortedListBox.SelectedObject = null;
            this.m_sortedListBox.ShowRemoveAll = true;
            this.m_sortedListBox.RemovingAllItems += new cSortedListBox.evRemovingAllItemsEvent(this.m_sortedListBox_RemovingAllItems);
            this.m_sortedListBox.SelectedIndexChanged += new cSortedListBox.evSelectedIndexChangedEvent(this.m_sortedListBox_SelectedIndexChanged);
            this.m_sortedListBox.ItemAdded += new cSortedListBox.evItemAddedEvent(this.m_sortedListBox_ItemAdded);
            this.m_sortedListBox.ItemRemoved += new cSortedListBox.evItemRemovedEvent(this.m_sortedListBox_ItemRemoved);
            // 
            // m_btImportList
            // 
            this.m_btImportList.Image = Resources.ImportList;
            resources.ApplyResources(this.m_btImportList, "m_btImportList");
            this.m_btImportList.Name = "m_btImportList";
            this.m_btImportList.UseVisualStyleBackColor = true;
            this.m_btImportList.Click += new System.EventHandler(this.m_btImportList_Click);
            // 
            // m_btCopy
            // 
            this.m_btCopy.Image = Resources.CopyHS;
            resources.ApplyResources(this.m_btCopy, "m_btCopy");
            this.m_btCopy.Name = "m_btCopy";
            this.m_btCopy.UseVisualStyleBackColor = true;
            this.m_btCopy.Click += new System.EventHandler(this.m_btCopy_Click);
            // 
            // m_stHelp
            // 
            resources.ApplyResources(this.m_stHelp, "m_stHelp");
            this.m_stHelp.ForeColor = Color.Blue;
            this.m_stHelp.Name = "m_stHelp";
            // 
            // cGPCFieldComposerEditor
            // 
            this.Controls.Add(m_splitContainer);
            this.Name = "cGPCFieldComposerEditor";
            resources.ApplyResources(this, "$this");
            m_splitContainer.Panel1.ResumeLayout(false);
            m_splitContainer.Panel2.ResumeLayout(false);
            m_splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        
        

        #endregion

        /// <summary>
        /// Construtor parametrizado.
        /// Inicializa as variáveis que controlam o filtro que esta sendo editado.
        /// </summary>
        public cGPCFieldComposerEditor(cGPCFieldComposer oGPCProgram, cGPCFieldComposer.cFeatureFilter refObject)
        {
            m_oGPCProgram = oGPCProgram;
            m_refObject = refObject;

            // View Initialization
            InitializeComponent();
            // Registered module names become the item names the list box offers for adding; when
            // the program returns null, the list gets null too.
            string[] vNames = oGPCProgram.GetRegisteredModules();
            if (vNames != null)
            {
                m_sortedListBox.AvaliableItemNames = new List<string>(vNames);
            } 
            else
            {
                m_sortedListBox.AvaliableItemNames = null;
            }
            // Runs before Initialize so the help label already matches the list's state; with an
            // empty list it shows the "NoFileWillBeGenerated" text.
            RefreshDialog();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose( disposing );
        }


        /// <summary>
        /// Passes straight through to the filter; between Initialize and UpdateData the edited
        /// items live only in the list box.
        /// </summary>
        private cGPCFieldComposer.IFieldDefinition[] NewFields
        {
            get
            {
                return m_refObject.FieldDefinitions;
            }
            set
            {
                m_refObject.FieldDefinitions = value;
            }
        }

        /// <summary>
        /// Title shown in tabs for each page (propert category)
        /// </summary>
        public override string GetTitle()
        {
            // Tab title comes from the resource string rather than from the filter.
            return ResourceHelper.GetString("Application.Description");
        }

        /// <summary>
        /// For a dialog implementation, this method is not called anytime.
        /// The dirty state is computed when IsDirty() is called.
        /// </summary>
        public override bool IsDirty()
        {
            // Starts dirty and becomes clean only when counts match and every position is Equal.
            // For example, filter [A, B] against list [B, A] is dirty because order counts, and a
            // null FieldDefinitions array is always dirty.
            bool rDirty = true;
            cGPCFieldComposer.IFieldDefinition[] vNewFields = NewFields;
            if (NewFields != null && vNewFields.Length == m_sortedListBox.ItemCount)
            {
                rDirty = false;
                cGPCFieldComposer.IFieldDefinition oField = null;
                for (int iI = 0; iI < vNewFields.Length; iI++)
                {
                    oField = (cGPCFieldComposer.IFieldDefinition)m_sortedListBox.GetObjectAt(iI);
                    if (!vNewFields[iI].Equals(oField))
                    {
                        // Achou algum diferente
                        rDirty = true;
                        break;
                    }
                }
            }
            return rDirty;
        }

        /// <summary>
        /// Inicializa os elementos da página de propriedades
        /// </summary>
        public override void Initialize()
        {
            // m_currentField is cleared so that FieldSelected does not skip the first selection;
            // events are muted while rows are added one by one.
            m_bIgnoreEvents = true;
            m_currentField = null;
            if (m_refObject != null)
            {
                // Coloca os campos definidos na lista de items
                m_sortedListBox.Clear();
                cGPCFieldComposer.IFieldDefinition[] vFields = NewFields;
                if (vFields != null)
                {
                    for (int iI = 0; iI < vFields.Length; iI++)
                    {
                        m_sortedListBox.AddItem(vFields[iI], vFields[iI].Name);
                    }
                }
            }
            // The flag is cleared before selecting row 0, so that selection reaches the handler
            // and shows the first field's editor.
            m_bIgnoreEvents = false;
            if (m_sortedListBox.ItemCount > 0)
            {
                // Seleciona o primeiro item da lista
                m_sortedListBox.SelectedIndex = 0;
            }
            RefreshDialog();
        }
        /// <summary>
        /// Uptade Data
        /// </summary>
        public override void UpdateData()
        {
            if (m_refObject != null)
            {
                // Builds a new array in list order and assigns it as a whole, so removals and
                // reordering in the list reach the filter together.
                object[] vObjects = m_sortedListBox.Items;
                cGPCFieldComposer.IFieldDefinition[] vFields = new cGPCFieldComposer.IFieldDefinition[vObjects.Length];
                for (int iI = 0; iI < vObjects.Length;iI++)
                {
                    vFields[iI] = (cGPCFieldComposer.IFieldDefinition)vObjects[iI];
                }
                NewFields = vFields;
            }
        }
        /// <summary>
        /// Cancel modification
        /// </summary>
        public override void CancelData()
        {
            // Já tenho os dados originais, não faço nada...
        }

        /// <summary>
        /// Verifica se uma página lida com determinado objeto
        /// </summary>
        /// <param name="refObject"> Objeto para validação </param>
        public override bool HandleObject(object refObject)
        {
            // Reference equality: the page handles only the exact filter instance it was built
            // with.
            return m_refObject == refObject;
        }

        /// <summary>
        /// Atualiza os componentes do diálogo de acordo com o filtro selecionado
        /// </summary>
        private void RefreshDialog()
        {
            // Three cases: an empty list shows one help text, a list with no editor shown asks the
            // user to pick an item, and otherwise the label is hidden so the editor fills the
            // panel.
            bool bShowHelp = true;
            if (m_sortedListBox.ItemCount == 0)
            {
                m_stHelp.Text = ResourceHelper.GetString("NoFileWillBeGenerated");
            }
            else if (m_currentEditor == null)
            {
                m_stHelp.Text = ResourceHelper.GetString("SelectItemFromList");
            }
            else
            {
                bShowHelp = false;
            }
            m_stHelp.Visible = bShowHelp;
        }

        /// <summary>
        /// Does nothing when the same editor is passed. The old editor's NameChanged handler is
        /// removed before Dispose, so a disposed editor cannot update the list.
        /// </summary>
        private void SetCurrentEditor(cGPCFieldComposer.IFieldEditor oEditor)
        {
            if (oEditor != m_currentEditor)
            {
                if (m_currentEditor != null)
                {
                    // Editor atual tem que ser removido da tela
                    m_currentEditor.NameChanged -= this.OnNameChanged;
                    m_currentEditor.Hide();
                    m_currentEditor.Parent = null;
                    m_currentEditor.Dispose();
                }

                // Passing null leaves Panel2 empty, and RefreshDialog then shows the help label
                // instead.
                m_currentEditor = oEditor;
                if (m_currentEditor != null)
                {
                    m_currentEditor.Parent = m_splitContainer.Panel2;
                    m_currentEditor.Dock = DockStyle.Fill;
                    m_currentEditor.Visible = true;
                    m_currentEditor.NameChanged += this.OnNameChanged;
                }
            }
        }

        /// <summary>
        /// A null field yields no editor. Each change to a different field asks GetEditor for a new
        /// editor, and the previous one is disposed.
        /// </summary>
        private void FieldSelected(cGPCFieldComposer.IFieldDefinition oField)
        {
            if (m_currentField != oField)
            {
                m_currentField = oField;
                cGPCFieldComposer.IFieldEditor oEditor = null;
                if (m_currentField != null)
                {
                    oEditor = m_currentField.GetEditor(m_oGPCProgram);
                }
                SetCurrentEditor(oEditor);
                RefreshDialog();
            }
        }

        /// <summary>
        /// Appends one existing-field entry per column of the program's root table definition
        /// without clearing current items, so importing twice duplicates entries.
        /// </summary>
        public void AddSourceFields()
        {
            m_bIgnoreEvents = true; // Prevent to select an item
            cFieldsDef oFieldDef = m_oGPCProgram.GetRootNodeTableDef();
            foreach (cFieldDef oItem in oFieldDef)
            {
                cGPCFieldComposer.cExistingField oField = new
                cGPCFieldComposer.cExistingField(oItem);
                m_sortedListBox.AddItem(oField, oField.Name);
            }
            m_bIgnoreEvents = false;
            // As in Initialize, row 0 is selected only after events are re-enabled, so its editor
            // gets shown.
            if (m_sortedListBox.ItemCount > 0)
            {
                // Seleciona o primeiro item da lista
                m_sortedListBox.SelectedIndex = 0;
            }
            RefreshDialog();
        }
        
        /// <summary>
        /// Keeps the selected row's caption in step with the name typed in the current editor.
        /// </summary>
        private void OnNameChanged(object sender, EventArgs e)
        {
            if (m_currentField != null && m_sortedListBox.SelectedIndex != -1)
            {
                m_sortedListBox.SetItemText(m_sortedListBox.SelectedIndex, m_currentField.Name);
            }
        }
        #region ListBox Events

        /// <summary>
        /// Ocorreu evento de mudança de item selecionado.
        /// Colocar na tela o editor correspondente.
        /// </summary>
        private void m_sortedListBox_SelectedIndexChanged(object sender, int newIndex)
        {
            // Ignored while loading or removing all, so intermediate selections do not create and
            // dispose editors.
            if (m_bIgnoreEvents)
            {
                return;
            }
            FieldSelected((cGPCFieldComposer.IFieldDefinition)m_sortedListBox.SelectedObject);
        }

        /// <summary>
        /// Ocorreu evento de item incluido na lista.
        /// </summary>
        private void m_sortedListBox_ItemAdded(object sender, int itemIndex, string itemName)
        {
            // A row with no object behind it was added by name from the offered module names. A
            // new module is created under that name, attached to the row and selected. Rows added
            // with an object, such as imports or copies, keep it as it is.
            cGPCFieldComposer.IFieldDefinition oField = (cGPCFieldComposer.IFieldDefinition)m_sortedListBox.GetObjectAt(itemIndex);
            if (oField == null)
            {
                oField = m_oGPCProgram.CreateNewModule(itemName);
                m_sortedListBox.SetObjectAt(itemIndex, oField, oField.Name);
                FieldSelected(oField);
            }
            if (oField != null)
            {
                // The second column shows the field's type name.
                m_sortedListBox.SetSubItemText(itemIndex, 1, oField.TypeName);
            }
            RefreshDialog();
        }

        /// <summary>
        /// Ocorreu evento de item removido da lista
        /// </summary>
        private void m_sortedListBox_ItemRemoved(object sender, object removedObject)
        {
            // Do not handle remove event, when removing all items.
            if (m_bRemovingAllObjects)
            {
                // During a confirmed remove-all, both flags stay true while items remain. Once the
                // list reports zero items both clear, and the dialog is refreshed once instead of
                // once per removed row.
                m_bRemovingAllObjects = m_sortedListBox.ItemCount > 0;
                m_bIgnoreEvents = m_bRemovingAllObjects;
            }
            if (!m_bRemovingAllObjects)
            {
                RefreshDialog();
            }
        }

        private void m_sortedListBox_RemovingAllItems(object sender, cSortedListBox.cRemovingAllItemsArgs e)
        {
            // Answering No cancels the whole remove-all; answering Yes mutes events until the list
            // is empty.
            e.Cancel = MessageBox.Show(ResourceHelper.GetString("RemoveAllItems"), 
                ResourceHelper.GetString("Warning"), 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question) == DialogResult.No;
            
            m_bRemovingAllObjects = !e.Cancel;
            m_bIgnoreEvents = m_bRemovingAllObjects;
        }
        #endregion ListBox Events
        #region Buttons Events
        private void m_btCopy_Click(object sender, EventArgs e)
        {
            // Copies only when a row is selected; otherwise the button does nothing.
            cGPCFieldComposer.IFieldDefinition oField = m_sortedListBox.SelectedObject as cGPCFieldComposer.IFieldDefinition;
            if (oField != null)
            {
                // The clone gets the localized "CopyOf" prefix, so a field named Price becomes the
                // prefix text followed by Price.
                cGPCFieldComposer.IFieldDefinition oNewField = oField.Clone();
                oNewField.Name = ResourceHelper.GetString("CopyOf") + oNewField.Name;
                m_sortedListBox.AddItem(oNewField, oNewField.Name);
            }
        }

        private void m_btImportList_Click(object sender, EventArgs e)
        {
            // Asks before appending the source table's fields, because they are added to whatever
            // the list already holds.
            if (MessageBox.Show(ResourceHelper.GetString("AddSourceFields"), 
                ResourceHelper.GetString("Warning"), 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            this.AddSourceFields();
        }
        #endregion Buttons Events
    }
    #endregion
}
