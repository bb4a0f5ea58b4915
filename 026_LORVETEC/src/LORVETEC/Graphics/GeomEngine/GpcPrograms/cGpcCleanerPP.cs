/*
 * Builds a property page that edits the ordered list of cleaner modules held in a cGpcCleaner's
 * "CleanerModules" parameter. Initialize loads the registered module names and the current modules
 * into the sorted list box. List events then create modules for newly added names and host the
 * selected module's own editor control in the right-hand panel. Nothing reaches the cleaner until
 * UpdateData, which closes the open editor and writes the list's objects back as an array, or null
 * when the list is empty.
 */
using System;
using LORVETEC.Utils.GUI.CommonControls;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    public class cGpcCleanerPP : IPropertyPage
    {
        private System.ComponentModel.Container components;
        private cSplitterButton cSplitterButton1;
        private GroupBox groupBox1;
        private cSortedListBox m_slElements;
        private Label label1;
        private Label m_stContainerLabel;
        /// <summary>
        /// The cleaner whose parameters are read and written; Initialize and UpdateData skip their
        /// work when it is null.
        /// </summary>
        private cGpcCleaner m_oRefObject;
        /// <summary>
        /// True only while Initialize fills the list, so the SelectedIndexChanged handler ignores
        /// any selection events raised during filling.
        /// </summary>
        private bool m_bSettingObject;

        /// <summary>
        /// The module whose editor is currently shown; ShowEditor compares against it to skip work
        /// when the same module is selected again.
        /// </summary>
        private cGpcCleaner.IGpcCleanerModule m_oCurrentEditedModule = null;
        private Panel m_stContainer;
        private cGpcCleaner.IGpcCleanerModuleEditor m_oCurrentEditor = null;

        public cGpcCleanerPP(cGpcCleaner refObject)
        {
            m_oRefObject = refObject;

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGpcCleanerPP));
            this.cSplitterButton1 = new LORVETEC.Utils.GUI.CommonControls.cSplitterButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_slElements = new LORVETEC.Utils.GUI.CommonControls.cSortedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_stContainer = new System.Windows.Forms.Panel();
            this.m_stContainerLabel = new System.Windows.Forms.Label();
            this.cSplitterButton1.Panel1.SuspendLayout();
            this.cSplitterButton1.Panel2.SuspendLayout();
            this.cSplitterButton1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.m_stContainer.SuspendLayout();
            this.SuspendLayout();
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
            resources.ApplyResources(this.m_slElements, "m_slElements");
            this.m_slElements.DynamicAvailableItemNames = true;
            this.m_slElements.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_slElements.Name = "m_slElements";
            this.m_slElements.SelectedIndex = -1;
            this.m_slElements.SelectedObject = null;
            this.m_slElements.ShowRemoveAll = true;
            this.m_slElements.RemovingAllItems += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evRemovingAllItemsEvent(this.m_slElements_RemovingAllItems);
            this.m_slElements.SelectedIndexChanged += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evSelectedIndexChangedEvent(this.m_slElements_SelectedIndexChanged);
            this.m_slElements.ItemAdded += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evItemAddedEvent(this.m_slElements_ItemAdded);
            this.m_slElements.ItemRemoved += new LORVETEC.Utils.GUI.CommonControls.cSortedListBox.evItemRemovedEvent(this.m_slElements_ItemRemoved);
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
            // cGpcCleanerPP
            // 
            this.Controls.Add(this.cSplitterButton1);
            this.Name = "cGpcCleanerPP";
            resources.ApplyResources(this, "$this");
            this.cSplitterButton1.Panel1.ResumeLayout(false);
            this.cSplitterButton1.Panel2.ResumeLayout(false);
            this.cSplitterButton1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.m_stContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties and Methods

        /// <summary>
        /// The getter replaces a null parameter value with an empty array so callers can enumerate
        /// it directly; the setter stores the value as given, including null.
        /// </summary>
        private cGpcCleaner.IGpcCleanerModule[] CleanerModules
        {
            get
            {
                cGpcCleaner.IGpcCleanerModule[] retVal = (cGpcCleaner.IGpcCleanerModule[])m_oRefObject.GetParameter("CleanerModules").Value;
                if (retVal == null)
                    retVal = new cGpcCleaner.IGpcCleanerModule[0];
                return retVal;
            }
            set
            {
                m_oRefObject.GetParameter("CleanerModules").Value = value;
            }
        }

        public override string GetTitle()
        {
            return LORVETEC.Data.ResourceHelper.GetString("Application.Description");
        }

        public override bool IsDirty()
        {
            return true;
        }

        public override void Initialize()
        {
            // The flag is cleared again before index 0 is selected, so that selection can open the
            // first module's editor.
            m_bSettingObject = true;
            if (m_oRefObject != null)
            {
                string[] regModules = m_oRefObject.GetRegisteredModules();
                if (regModules != null)
                {
                    System.Collections.Generic.List<string> avModules = new System.Collections.Generic.List<string>(regModules);
                    // The registered names become the items the user can add; ItemAdded later
                    // turns a chosen name into a module.
                    m_slElements.AvaliableItemNames = avModules;
                }
                cGpcCleaner.IGpcCleanerModule[] cModules = CleanerModules;

                if (cModules != null)
                {
                    foreach (cGpcCleaner.IGpcCleanerModule module in cModules)
                    {
                        // Each item carries the module object itself with its TypeName as display
                        // text, so the list's objects are exactly what UpdateData writes back.
                        m_slElements.AddItem(module, module.TypeName);
                    }
                }
            }
            m_bSettingObject = false;

            if (m_slElements.ItemCount > 0)
                m_slElements.SelectedIndex = 0;

            RefreshDialog();
        }

        public override void UpdateData()
        {
            if(m_oRefObject != null)
            {
                // Closing the editor first unsubscribes its DataChanged handler and clears its
                // CurrentObject before the list contents are copied.
                ShowEditor(null);
                object[] modules = m_slElements.Items;
                cGpcCleaner.IGpcCleanerModule[] cModules = null;
                if (modules != null && modules.Length > 0)
                {
                    cModules = new cGpcCleaner.IGpcCleanerModule[modules.Length];
                    // The copy keeps list order, so the order set by the user in the list is the
                    // order stored in the parameter.
                    modules.CopyTo(cModules, 0);
                }
                CleanerModules = cModules;
            }
        }

        public override void CancelData()
        {
        }

        /// <summary>
        /// Reference equality: the page handles only the exact cleaner instance it was built for.
        /// </summary>
        public override bool HandleObject(object oRefObject)
        {
            return m_oRefObject == oRefObject;
        }
        #endregion

        #region Event Handlers

        private void BaseEditor_DataChanged(object sender, EventArgs e)
        {
            RefreshDialog();
        }

        private void m_slElements_ItemAdded(object sender, int itemIndex, string itemName)
        {
            // An item added by name has no object yet; the null check separates it from items that
            // already carry a module, such as those added in Initialize.
            cGpcCleaner.IGpcCleanerModule cModule = (cGpcCleaner.IGpcCleanerModule)m_slElements.GetObjectAt(itemIndex);
            if (cModule == null)
            {
                cModule = m_oRefObject.CreateNewModule(itemName);
                if (cModule != null)
                    m_slElements.SetObjectAt(itemIndex, cModule);
                // Called even when CreateNewModule returned null, which hides the previous editor
                // and shows the placeholder label.
                ShowEditor(cModule);
            }
            RefreshDialog();
        }

        private void m_slElements_ItemRemoved(object sender, object removedObject)
        {
            // Reuses the selection handler with the index left after removal, so the editor
            // follows the new selection or closes when the index is -1.
            m_slElements_SelectedIndexChanged(sender, m_slElements.SelectedIndex);
            RefreshDialog();
        }

        private void m_slElements_RemovingAllItems(object sender, cSortedListBox.cRemovingAllItemsArgs e)
        {
        }

        private void m_slElements_SelectedIndexChanged(object sender, int newIndex)
        {
            if (m_bSettingObject) return;
            cGpcCleaner.IGpcCleanerModule cModule = null;
            if (newIndex >= 0)
                cModule = (cGpcCleaner.IGpcCleanerModule)m_slElements.GetObjectAt(newIndex);
            ShowEditor(cModule);
        }

        private void m_slElements_OrderChanged(object sender, System.EventArgs e)
        {
            RefreshDialog();
        }

        #endregion

        private void ShowEditor(cGpcCleaner.IGpcCleanerModule oElement)
        {
            // Re-selecting the module already shown leaves its editor untouched.
            if (m_oCurrentEditedModule != oElement)
            {
                // Ocultar last editor...
                if (m_oCurrentEditor != null)
                {
                    // The handler is removed before the old editor is hidden and unparented, so
                    // that control can no longer trigger RefreshDialog on this page.
                    m_oCurrentEditor.DataChanged -= new EventHandler(BaseEditor_DataChanged);
                    m_oCurrentEditor.Hide();
                    m_oCurrentEditor.CurrentObject = null;
                    m_oCurrentEditor.Parent = null;
                    m_oCurrentEditor = null;
                }
                
                // Mostrar next editor...
                if (oElement != null)
                {
                    // The module supplies its editor for this cleaner; a null result leaves the
                    // panel empty with the label visible.
                    m_oCurrentEditor = oElement.GetEditor(m_oRefObject);
                    if (m_oCurrentEditor != null)
                    {
                        m_oCurrentEditor.Parent = m_stContainer;
                        m_oCurrentEditor.Dock = System.Windows.Forms.DockStyle.Fill;
                        m_oCurrentEditor.Visible = true;
                        m_oCurrentEditor.DataChanged += new EventHandler(BaseEditor_DataChanged);
                    }
                }

                m_stContainerLabel.Visible = (m_oCurrentEditor == null);
                m_oCurrentEditedModule = oElement;
            }
        }

        private void RefreshDialog()
        { }
    }
}
