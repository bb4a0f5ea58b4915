namespace LORVETEC.Utils.GUI.CommonControls
{
    partial class cItemSelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.components = new System.ComponentModel.Container();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_tvTree = new System.Windows.Forms.TreeView();
            this.m_ilImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_stLabel = new LORVETEC.Utils.GUI.CommonControls.cBevelLabel();
            this.m_oImageListManager = new LORVETEC.Utils.GUI.CommonControls.cImageListManager();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.m_stLabel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(370, 29);
            this.panel2.TabIndex = 15;
            // 
            // m_tvTree
            // 
            this.m_tvTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tvTree.ImageIndex = 0;
            this.m_tvTree.ImageList = this.m_ilImageList;
            this.m_tvTree.Location = new System.Drawing.Point(0, 29);
            this.m_tvTree.Name = "m_tvTree";
            this.m_tvTree.SelectedImageIndex = 0;
            this.m_tvTree.Size = new System.Drawing.Size(370, 409);
            this.m_tvTree.TabIndex = 1;
            this.m_tvTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_tvTree_MouseDoubleClick);
            this.m_tvTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvTree_AfterSelect);
            // 
            // m_ilImageList
            // 
            this.m_ilImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_ilImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ilImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_stLabel
            // 
            this.m_stLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stLabel.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.m_stLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_stLabel.ImageSize = new System.Drawing.Size(21, 18);
            this.m_stLabel.Location = new System.Drawing.Point(4, 4);
            this.m_stLabel.Margin = new System.Windows.Forms.Padding(4);
            this.m_stLabel.Name = "m_stLabel";
            this.m_stLabel.Size = new System.Drawing.Size(362, 13);
            this.m_stLabel.TabIndex = 9;
            this.m_stLabel.Text = "Seleccione un elemento...";
            this.m_stLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oImageListManager
            // 
            this.m_oImageListManager.ImageList = this.m_ilImageList;
            // 
            // cItemSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tvTree);
            this.Controls.Add(this.panel2);
            this.Name = "cItemSelector";
            this.Size = new System.Drawing.Size(370, 438);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel2;
        private cBevelLabel m_stLabel;
        private System.Windows.Forms.TreeView m_tvTree;
        private cImageListManager m_oImageListManager;
        protected System.Windows.Forms.ImageList m_ilImageList;
    }
}
