namespace LORVETEC.Utils.GUI.CommonControls
{
    partial class cSortedListBox
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox m_stItems;
        private System.Windows.Forms.GroupBox m_stActions;
        private System.Windows.Forms.Button m_btDown;
        private System.Windows.Forms.Button m_btUp;
        private System.Windows.Forms.Button m_btRemove;
        private System.Windows.Forms.Button m_btAdd;
        private System.Windows.Forms.ListView m_lvList;
        private System.Windows.Forms.ContextMenu m_contextMenu;
        private System.Windows.Forms.Panel m_stRemove;
        private System.Windows.Forms.Button m_btRemoveAll;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel m_stRemoveAll;
        private System.Windows.Forms.ToolTip m_ttToolTip;
        private System.Windows.Forms.Panel m_stCustomButtons;
        private System.Windows.Forms.Panel m_stAdd;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cSortedListBox));
            this.m_stItems = new System.Windows.Forms.GroupBox();
            this.m_lvList = new System.Windows.Forms.ListView();
            this.m_stActions = new System.Windows.Forms.GroupBox();
            this.m_stCustomButtons = new System.Windows.Forms.Panel();
            this.m_stRemove = new System.Windows.Forms.Panel();
            this.m_btAdd = new System.Windows.Forms.Button();
            this.m_btRemove = new System.Windows.Forms.Button();
            this.m_stRemoveAll = new System.Windows.Forms.Panel();
            this.m_btRemoveAll = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_btDown = new System.Windows.Forms.Button();
            this.m_btUp = new System.Windows.Forms.Button();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.m_ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_stAdd = new System.Windows.Forms.Panel();
            this.m_stItems.SuspendLayout();
            this.m_stActions.SuspendLayout();
            this.m_stRemove.SuspendLayout();
            this.m_stRemoveAll.SuspendLayout();
            this.panel2.SuspendLayout();
            this.m_stAdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stItems
            // 
            this.m_stItems.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_stItems.Controls.Add(this.m_lvList);
            this.m_stItems.Controls.Add(this.m_stActions);
            this.m_stItems.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stItems.Location = new System.Drawing.Point(0, 0);
            this.m_stItems.Name = "m_stItems";
            this.m_stItems.Size = new System.Drawing.Size(372, 340);
            this.m_stItems.TabIndex = 1;
            this.m_stItems.TabStop = false;
            this.m_stItems.Text = "Elementos";
            // 
            // m_lvList
            // 
            this.m_lvList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_lvList.FullRowSelect = true;
            this.m_lvList.GridLines = true;
            this.m_lvList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvList.HideSelection = false;
            this.m_lvList.Location = new System.Drawing.Point(6, 19);
            this.m_lvList.MultiSelect = false;
            this.m_lvList.Name = "m_lvList";
            this.m_lvList.ShowItemToolTips = true;
            this.m_lvList.Size = new System.Drawing.Size(318, 315);
            this.m_lvList.TabIndex = 0;
            this.m_lvList.UseCompatibleStateImageBehavior = false;
            this.m_lvList.View = System.Windows.Forms.View.Details;
            this.m_lvList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_lvList_ItemSelectionChanged);
            // 
            // m_stActions
            // 
            this.m_stActions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Right;
            this.m_stActions.Controls.Add(this.m_stCustomButtons);
            this.m_stActions.Controls.Add(this.m_stAdd);
            this.m_stActions.Controls.Add(this.m_stRemove);
            this.m_stActions.Controls.Add(this.m_stRemoveAll);
            this.m_stActions.Controls.Add(this.panel2);
            this.m_stActions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_stActions.Location = new System.Drawing.Point(330, 12);
            this.m_stActions.Name = "m_stActions";
            this.m_stActions.Size = new System.Drawing.Size(36, 322);
            this.m_stActions.TabIndex = 1;
            this.m_stActions.TabStop = false;
            // 
            // m_stCustomButtons
            // 
            this.m_stCustomButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_stCustomButtons.Location = new System.Drawing.Point(3, 180);
            this.m_stCustomButtons.Name = "m_stCustomButtons";
            this.m_stCustomButtons.Size = new System.Drawing.Size(30, 46);
            this.m_stCustomButtons.TabIndex = 8;
            // 
            // m_stRemove
            // 
            this.m_stRemove.Controls.Add(this.m_btRemove);
            this.m_stRemove.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_stRemove.Location = new System.Drawing.Point(3, 254);
            this.m_stRemove.Name = "m_stRemove";
            this.m_stRemove.Size = new System.Drawing.Size(30, 31);
            this.m_stRemove.TabIndex = 5;
            // 
            // m_btAdd
            // 
            this.m_btAdd.Image = (System.Drawing.Image)resources.GetObject("m_btAdd.Image");
            this.m_btAdd.Location = new System.Drawing.Point(1, 3);
            this.m_btAdd.Name = "m_btAdd";
            this.m_btAdd.Size = new System.Drawing.Size(28, 26);
            this.m_btAdd.TabIndex = 3;
            this.m_btAdd.Click += new System.EventHandler(this.m_btAdd_Click);
            // 
            // m_btRemove
            // 
            this.m_btRemove.Image = (System.Drawing.Image)resources.GetObject("m_btRemove.Image");
            this.m_btRemove.Location = new System.Drawing.Point(1, 3);
            this.m_btRemove.Name = "m_btRemove";
            this.m_btRemove.Size = new System.Drawing.Size(28, 26);
            this.m_btRemove.TabIndex = 4;
            this.m_btRemove.Click += new System.EventHandler(this.m_btRemove_Click);
            // 
            // m_stRemoveAll
            // 
            this.m_stRemoveAll.Controls.Add(this.m_btRemoveAll);
            this.m_stRemoveAll.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_stRemoveAll.Location = new System.Drawing.Point(3, 285);
            this.m_stRemoveAll.Name = "m_stRemoveAll";
            this.m_stRemoveAll.Size = new System.Drawing.Size(30, 34);
            this.m_stRemoveAll.TabIndex = 7;
            // 
            // m_btRemoveAll
            // 
            this.m_btRemoveAll.Image = global::LORVETEC.Utils.GUI.Properties.Resources.strike;
            this.m_btRemoveAll.Location = new System.Drawing.Point(1, 8);
            this.m_btRemoveAll.Name = "m_btRemoveAll";
            this.m_btRemoveAll.Size = new System.Drawing.Size(28, 26);
            this.m_btRemoveAll.TabIndex = 5;
            this.m_btRemoveAll.UseVisualStyleBackColor = true;
            this.m_btRemoveAll.Click += new System.EventHandler(this.m_btRemoveAll_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.m_btDown);
            this.panel2.Controls.Add(this.m_btUp);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 16);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(30, 58);
            this.panel2.TabIndex = 6;
            // 
            // m_btDown
            // 
            this.m_btDown.Image = (System.Drawing.Image)resources.GetObject("m_btDown.Image");
            this.m_btDown.Location = new System.Drawing.Point(1, 28);
            this.m_btDown.Name = "m_btDown";
            this.m_btDown.Size = new System.Drawing.Size(28, 26);
            this.m_btDown.TabIndex = 2;
            this.m_btDown.Click += new System.EventHandler(this.m_btDown_Click);
            // 
            // m_btUp
            // 
            this.m_btUp.Image = global::LORVETEC.Utils.GUI.Properties.Resources.Up;
            this.m_btUp.Location = new System.Drawing.Point(1, 0);
            this.m_btUp.Name = "m_btUp";
            this.m_btUp.Size = new System.Drawing.Size(28, 26);
            this.m_btUp.TabIndex = 1;
            this.m_btUp.Click += new System.EventHandler(this.m_btUp_Click);
            // 
            // m_stAdd
            // 
            this.m_stAdd.Controls.Add(this.m_btAdd);
            this.m_stAdd.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_stAdd.Location = new System.Drawing.Point(3, 226);
            this.m_stAdd.Name = "m_stAdd";
            this.m_stAdd.Size = new System.Drawing.Size(30, 28);
            this.m_stAdd.TabIndex = 9;
            // 
            // cSortedListBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_stItems);
            this.Name = "cSortedListBox";
            this.Size = new System.Drawing.Size(372, 340);
            this.m_stItems.ResumeLayout(false);
            this.m_stActions.ResumeLayout(false);
            this.m_stRemove.ResumeLayout(false);
            this.m_stRemoveAll.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.m_stAdd.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
