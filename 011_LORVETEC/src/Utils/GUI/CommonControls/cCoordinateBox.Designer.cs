namespace LORVETEC.Utils.GUI.CommonControls
{
    partial class cCoordinateBox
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_nUTM = new System.Windows.Forms.NumericUpDown();
            this.m_stUTMUnits = new System.Windows.Forms.Label();
            this.m_stUTM = new System.Windows.Forms.Panel();
            this.m_stDegrees = new System.Windows.Forms.Panel();
            this.m_nDegrees = new System.Windows.Forms.NumericUpDown();
            this.m_stDegreesLabel = new System.Windows.Forms.Label();
            this.m_stMinutes = new System.Windows.Forms.Panel();
            this.m_nMinutes = new System.Windows.Forms.NumericUpDown();
            this.m_stMinutesLabel = new System.Windows.Forms.Label();
            this.m_stSeconds = new System.Windows.Forms.Panel();
            this.m_nSeconds = new System.Windows.Forms.NumericUpDown();
            this.m_stSecondsLabel = new System.Windows.Forms.Label();
            this.m_stGeo = new System.Windows.Forms.Panel();
            this.m_cbSign = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_nUTM)).BeginInit();
            this.m_stUTM.SuspendLayout();
            this.m_stDegrees.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nDegrees)).BeginInit();
            this.m_stMinutes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nMinutes)).BeginInit();
            this.m_stSeconds.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nSeconds)).BeginInit();
            this.m_stGeo.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_nUTM
            // 
            this.m_nUTM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nUTM.Location = new System.Drawing.Point(0, 0);
            this.m_nUTM.Name = "m_nUTM";
            this.m_nUTM.Size = new System.Drawing.Size(218, 20);
            this.m_nUTM.TabIndex = 0;
            this.m_nUTM.ValueChanged += new System.EventHandler(this.m_nUTM_ValueChanged);
            // 
            // m_stUTMUnits
            // 
            this.m_stUTMUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stUTMUnits.AutoSize = true;
            this.m_stUTMUnits.Location = new System.Drawing.Point(219, 2);
            this.m_stUTMUnits.Name = "m_stUTMUnits";
            this.m_stUTMUnits.Size = new System.Drawing.Size(15, 13);
            this.m_stUTMUnits.TabIndex = 1;
            this.m_stUTMUnits.Text = "m";
            // 
            // m_stUTM
            // 
            this.m_stUTM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stUTM.Controls.Add(this.m_nUTM);
            this.m_stUTM.Controls.Add(this.m_stUTMUnits);
            this.m_stUTM.Location = new System.Drawing.Point(0, 0);
            this.m_stUTM.Name = "m_stUTM";
            this.m_stUTM.Size = new System.Drawing.Size(234, 21);
            this.m_stUTM.TabIndex = 2;
            // 
            // m_stDegrees
            // 
            this.m_stDegrees.Controls.Add(this.m_nDegrees);
            this.m_stDegrees.Controls.Add(this.m_stDegreesLabel);
            this.m_stDegrees.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_stDegrees.Location = new System.Drawing.Point(0, 0);
            this.m_stDegrees.Name = "m_stDegrees";
            this.m_stDegrees.Size = new System.Drawing.Size(54, 21);
            this.m_stDegrees.TabIndex = 2;
            // 
            // m_nDegrees
            // 
            this.m_nDegrees.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nDegrees.Location = new System.Drawing.Point(0, 0);
            this.m_nDegrees.Name = "m_nDegrees";
            this.m_nDegrees.Size = new System.Drawing.Size(38, 20);
            this.m_nDegrees.TabIndex = 0;
            this.m_nDegrees.ValueChanged += new System.EventHandler(this.m_nDegrees_ValueChanged);
            // 
            // m_stDegreesLabel
            // 
            this.m_stDegreesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stDegreesLabel.AutoSize = true;
            this.m_stDegreesLabel.Location = new System.Drawing.Point(39, 2);
            this.m_stDegreesLabel.Name = "m_stDegreesLabel";
            this.m_stDegreesLabel.Size = new System.Drawing.Size(11, 13);
            this.m_stDegreesLabel.TabIndex = 1;
            this.m_stDegreesLabel.Text = "°";
            // 
            // m_stMinutes
            // 
            this.m_stMinutes.Controls.Add(this.m_nMinutes);
            this.m_stMinutes.Controls.Add(this.m_stMinutesLabel);
            this.m_stMinutes.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_stMinutes.Location = new System.Drawing.Point(54, 0);
            this.m_stMinutes.Name = "m_stMinutes";
            this.m_stMinutes.Size = new System.Drawing.Size(54, 21);
            this.m_stMinutes.TabIndex = 2;
            // 
            // m_nMinutes
            // 
            this.m_nMinutes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nMinutes.Location = new System.Drawing.Point(0, 0);
            this.m_nMinutes.Name = "m_nMinutes";
            this.m_nMinutes.Size = new System.Drawing.Size(38, 20);
            this.m_nMinutes.TabIndex = 0;
            this.m_nMinutes.ValueChanged += new System.EventHandler(this.m_nMinutes_ValueChanged);
            // 
            // m_stMinutesLabel
            // 
            this.m_stMinutesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stMinutesLabel.AutoSize = true;
            this.m_stMinutesLabel.Location = new System.Drawing.Point(39, 2);
            this.m_stMinutesLabel.Name = "m_stMinutesLabel";
            this.m_stMinutesLabel.Size = new System.Drawing.Size(9, 13);
            this.m_stMinutesLabel.TabIndex = 1;
            this.m_stMinutesLabel.Text = "'";
            // 
            // m_stSeconds
            // 
            this.m_stSeconds.Controls.Add(this.m_nSeconds);
            this.m_stSeconds.Controls.Add(this.m_stSecondsLabel);
            this.m_stSeconds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stSeconds.Location = new System.Drawing.Point(108, 0);
            this.m_stSeconds.Name = "m_stSeconds";
            this.m_stSeconds.Size = new System.Drawing.Size(91, 21);
            this.m_stSeconds.TabIndex = 2;
            // 
            // m_nSeconds
            // 
            this.m_nSeconds.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nSeconds.Location = new System.Drawing.Point(0, 0);
            this.m_nSeconds.Name = "m_nSeconds";
            this.m_nSeconds.Size = new System.Drawing.Size(75, 20);
            this.m_nSeconds.TabIndex = 0;
            this.m_nSeconds.ValueChanged += new System.EventHandler(this.m_nSeconds_ValueChanged);
            // 
            // m_stSecondsLabel
            // 
            this.m_stSecondsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stSecondsLabel.AutoSize = true;
            this.m_stSecondsLabel.Location = new System.Drawing.Point(76, 2);
            this.m_stSecondsLabel.Name = "m_stSecondsLabel";
            this.m_stSecondsLabel.Size = new System.Drawing.Size(12, 13);
            this.m_stSecondsLabel.TabIndex = 1;
            this.m_stSecondsLabel.Text = "\"";
            // 
            // m_stGeo
            // 
            this.m_stGeo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stGeo.Controls.Add(this.m_stSeconds);
            this.m_stGeo.Controls.Add(this.m_stMinutes);
            this.m_stGeo.Controls.Add(this.m_stDegrees);
            this.m_stGeo.Controls.Add(this.m_cbSign);
            this.m_stGeo.Location = new System.Drawing.Point(0, 112);
            this.m_stGeo.Name = "m_stGeo";
            this.m_stGeo.Size = new System.Drawing.Size(234, 21);
            this.m_stGeo.TabIndex = 2;
            // 
            // m_cbSign
            // 
            this.m_cbSign.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_cbSign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbSign.FormattingEnabled = true;
            this.m_cbSign.Location = new System.Drawing.Point(199, 0);
            this.m_cbSign.Name = "m_cbSign";
            this.m_cbSign.Size = new System.Drawing.Size(35, 21);
            this.m_cbSign.TabIndex = 3;
            this.m_cbSign.SelectedIndexChanged += new System.EventHandler(this.m_cbSign_SelectedIndexChanged);
            // 
            // cCoordinateBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stGeo);
            this.Controls.Add(this.m_stUTM);
            this.Name = "cCoordinateBox";
            this.Size = new System.Drawing.Size(234, 148);
            this.Resize += new System.EventHandler(this.OnSizeChanged);
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.m_nUTM)).EndInit();
            this.m_stUTM.ResumeLayout(false);
            this.m_stUTM.PerformLayout();
            this.m_stDegrees.ResumeLayout(false);
            this.m_stDegrees.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nDegrees)).EndInit();
            this.m_stMinutes.ResumeLayout(false);
            this.m_stMinutes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nMinutes)).EndInit();
            this.m_stSeconds.ResumeLayout(false);
            this.m_stSeconds.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nSeconds)).EndInit();
            this.m_stGeo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NumericUpDown m_nUTM;
        private System.Windows.Forms.Label m_stUTMUnits;
        private System.Windows.Forms.Panel m_stUTM;
        private System.Windows.Forms.Panel m_stDegrees;
        private System.Windows.Forms.NumericUpDown m_nDegrees;
        private System.Windows.Forms.Label m_stDegreesLabel;
        private System.Windows.Forms.Panel m_stMinutes;
        private System.Windows.Forms.NumericUpDown m_nMinutes;
        private System.Windows.Forms.Label m_stMinutesLabel;
        private System.Windows.Forms.Panel m_stSeconds;
        private System.Windows.Forms.NumericUpDown m_nSeconds;
        private System.Windows.Forms.Label m_stSecondsLabel;
        private System.Windows.Forms.Panel m_stGeo;
        private System.Windows.Forms.ComboBox m_cbSign;
    }
}
