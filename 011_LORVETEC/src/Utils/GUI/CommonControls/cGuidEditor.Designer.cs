using LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors;

namespace LORVETEC.Utils.GUI.CommonControls
{
    partial class cGuidEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_edText = new cTabTextBox();
            this.m_stButtons = new cPanelEx();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_stExpandButtons = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_edText
            // 
            this.m_edText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_edText.Location = new System.Drawing.Point(0, 0);
            this.m_edText.Name = "m_edText";
            this.m_edText.Size = new System.Drawing.Size(271, 20);
            this.m_edText.TabIndex = 0;
            // 
            // m_stButtons
            // 
            this.m_stButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_stButtons.Location = new System.Drawing.Point(281, 0);
            this.m_stButtons.Name = "m_stButtons";
            this.m_stButtons.Size = new System.Drawing.Size(44, 20);
            this.m_stButtons.TabIndex = 1;
            this.m_stButtons.Visible = false;
            this.m_stButtons.MouseLeave += new System.EventHandler(this.m_stButtons_MouseLeave);
            this.m_stButtons.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_stButtons_MouseMove);
            this.m_stButtons.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_stButtons_MouseClick);
            this.m_stButtons.Paint += new System.Windows.Forms.PaintEventHandler(this.m_stButtons_Paint);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_edText);
            this.panel1.Controls.Add(this.m_stExpandButtons);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(281, 20);
            this.panel1.TabIndex = 2;
            // 
            // m_stExpandButtons
            // 
            this.m_stExpandButtons.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_stExpandButtons.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_stExpandButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_stExpandButtons.Location = new System.Drawing.Point(271, 0);
            this.m_stExpandButtons.Name = "m_stExpandButtons";
            this.m_stExpandButtons.Size = new System.Drawing.Size(10, 20);
            this.m_stExpandButtons.TabIndex = 1;
            this.m_stExpandButtons.Text = "...";
            this.m_stExpandButtons.MouseEnter += new System.EventHandler(this.m_stExpandButtons_MouseEnter);
            // 
            // cGuidEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_stButtons);
            this.Name = "cGuidEditor";
            this.Size = new System.Drawing.Size(325, 20);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private cTabTextBox m_edText;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label m_stExpandButtons;
        private cPanelEx m_stButtons;
    }
}
