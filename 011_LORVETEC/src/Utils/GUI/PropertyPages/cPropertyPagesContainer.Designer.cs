namespace LORVETEC.Utils.GUI.PropertyPages
{
    partial class cPropertyPagesContainer
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cPropertyPagesContainer));
            this.m_tcTabs = new System.Windows.Forms.TabControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_stContainer = new System.Windows.Forms.Panel();
            this.m_stEmptyLabel = new System.Windows.Forms.Label();
            this.m_stBanner = new System.Windows.Forms.Panel();
            this.m_stIcon = new System.Windows.Forms.PictureBox();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_stButtons = new System.Windows.Forms.Panel();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_btOk = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.m_stBanner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_stIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            this.m_stButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tcTabs
            // 
            this.m_tcTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tcTabs.Location = new System.Drawing.Point(0, 46);
            this.m_tcTabs.Name = "m_tcTabs";
            this.m_tcTabs.SelectedIndex = 0;
            this.m_tcTabs.Size = new System.Drawing.Size(488, 384);
            this.m_tcTabs.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_stContainer);
            this.panel1.Controls.Add(this.m_stEmptyLabel);
            this.panel1.Controls.Add(this.m_tcTabs);
            this.panel1.Controls.Add(this.m_stBanner);
            this.panel1.Controls.Add(this.m_stButtons);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(488, 479);
            this.panel1.TabIndex = 4;
            // 
            // m_stContainer
            // 
            this.m_stContainer.BackColor = System.Drawing.SystemColors.Control;
            this.m_stContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_stContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stContainer.Location = new System.Drawing.Point(0, 46);
            this.m_stContainer.Name = "m_stContainer";
            this.m_stContainer.Size = new System.Drawing.Size(488, 384);
            this.m_stContainer.TabIndex = 7;
            // 
            // m_stEmptyLabel
            // 
            this.m_stEmptyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stEmptyLabel.ForeColor = System.Drawing.Color.Blue;
            this.m_stEmptyLabel.Location = new System.Drawing.Point(0, 46);
            this.m_stEmptyLabel.Name = "m_stEmptyLabel";
            this.m_stEmptyLabel.Size = new System.Drawing.Size(488, 384);
            this.m_stEmptyLabel.TabIndex = 4;
            this.m_stEmptyLabel.Text = "El objeto no tiene páginas de propiedades";
            this.m_stEmptyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_stBanner
            // 
            this.m_stBanner.Controls.Add(this.m_stIcon);
            this.m_stBanner.Controls.Add(this.PictureBox1);
            this.m_stBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_stBanner.Location = new System.Drawing.Point(0, 0);
            this.m_stBanner.Name = "m_stBanner";
            this.m_stBanner.Size = new System.Drawing.Size(488, 46);
            this.m_stBanner.TabIndex = 5;
            // 
            // m_stIcon
            // 
            this.m_stIcon.Image = LORVETEC.Utils.GUI.Properties.Resources.EditBig;
            this.m_stIcon.Location = new System.Drawing.Point(21, 3);
            this.m_stIcon.Name = "m_stIcon";
            this.m_stIcon.Size = new System.Drawing.Size(36, 35);
            this.m_stIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_stIcon.TabIndex = 1;
            this.m_stIcon.TabStop = false;
            this.m_stIcon.Visible = false;
            // 
            // PictureBox1
            // 
            this.PictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            this.PictureBox1.Location = new System.Drawing.Point(0, 0);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(488, 42);
            this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PictureBox1.TabIndex = 0;
            this.PictureBox1.TabStop = false;
            this.PictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.Icon_Paint);
            // 
            // m_stButtons
            // 
            this.m_stButtons.Controls.Add(this.m_btCancel);
            this.m_stButtons.Controls.Add(this.m_btOk);
            this.m_stButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_stButtons.Location = new System.Drawing.Point(0, 430);
            this.m_stButtons.Name = "m_stButtons";
            this.m_stButtons.Size = new System.Drawing.Size(488, 49);
            this.m_stButtons.TabIndex = 6;
            // 
            // m_btCancel
            // 
            this.m_btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btCancel.Image = LORVETEC.Utils.GUI.Properties.Resources.strike2;
            this.m_btCancel.Location = new System.Drawing.Point(405, 10);
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.Size = new System.Drawing.Size(75, 28);
            this.m_btCancel.TabIndex = 2;
            this.m_btCancel.Text = "Cancelar";
            this.m_btCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_btCancel.UseVisualStyleBackColor = true;
            this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
            // 
            // m_btOk
            // 
            this.m_btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btOk.Image = LORVETEC.Utils.GUI.Properties.Resources.Tick3;
            this.m_btOk.Location = new System.Drawing.Point(324, 10);
            this.m_btOk.Name = "m_btOk";
            this.m_btOk.Size = new System.Drawing.Size(75, 28);
            this.m_btOk.TabIndex = 2;
            this.m_btOk.Text = "Aceptar";
            this.m_btOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_btOk.UseVisualStyleBackColor = true;
            this.m_btOk.Click += new System.EventHandler(this.m_btOk_Click);
            // 
            // cPropertyPagesContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "cPropertyPagesContainer";
            this.Size = new System.Drawing.Size(488, 479);
            this.panel1.ResumeLayout(false);
            this.m_stBanner.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_stIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            this.m_stButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox PictureBox1;
        private System.Windows.Forms.PictureBox m_stIcon;
        private System.Windows.Forms.Button m_btCancel;
        private System.Windows.Forms.Button m_btOk;
        private System.Windows.Forms.TabControl m_tcTabs;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label m_stEmptyLabel;
        private System.Windows.Forms.Panel m_stBanner;
        private System.Windows.Forms.Panel m_stButtons;
        private System.Windows.Forms.Panel m_stContainer;
    }
}
