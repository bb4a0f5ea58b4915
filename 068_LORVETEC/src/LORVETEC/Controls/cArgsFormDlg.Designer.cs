#pragma warning disable 1591

namespace LORVETEC.Controls
{
    partial class cArgsFormDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cArgsFormDlg));
            this.cmdAccept = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.pctPictureBox = new System.Windows.Forms.PictureBox();
            this.frmFrame = new System.Windows.Forms.GroupBox();
            this.chkDoRecursive = new System.Windows.Forms.CheckBox();
            this.chkCreateIxREC = new System.Windows.Forms.CheckBox();
            this.cmdSelectSourceDir = new System.Windows.Forms.Button();
            this.chkCreateIxMDB = new System.Windows.Forms.CheckBox();
            this.frmFrameDB = new System.Windows.Forms.GroupBox();
            this.txtOutputFD = new System.Windows.Forms.TextBox();
            this.lblCaption3 = new System.Windows.Forms.Label();
            this.cmdSelectOutputDB = new System.Windows.Forms.Button();
            this.txtOutputDB = new System.Windows.Forms.TextBox();
            this.lblCaption2 = new System.Windows.Forms.Label();
            this.chkCreateIxFTE = new System.Windows.Forms.CheckBox();
            this.chkCreateIxVFP = new System.Windows.Forms.CheckBox();
            this.txtTreeDepth = new System.Windows.Forms.TextBox();
            this.lblCaption1 = new System.Windows.Forms.Label();
            this.txtSourceDir = new System.Windows.Forms.TextBox();
            this.lblSourcePath = new System.Windows.Forms.Label();
            this.frmFrameID = new System.Windows.Forms.GroupBox();
            this.chkDeleteINDEX = new System.Windows.Forms.CheckBox();
            this.txtOutputID = new System.Windows.Forms.TextBox();
            this.lblCaption4 = new System.Windows.Forms.Label();
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.frmFrame.SuspendLayout();
            this.frmFrameDB.SuspendLayout();
            this.frmFrameID.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdAccept
            // 
            resources.ApplyResources(this.cmdAccept, "cmdAccept");
            this.cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdAccept.Name = "cmdAccept";
            this.oToolTip.SetToolTip(this.cmdAccept, resources.GetString("cmdAccept.ToolTip"));
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.oToolTip.SetToolTip(this.cmdCancel, resources.GetString("cmdCancel.ToolTip"));
            // 
            // pctPictureBox
            // 
            resources.ApplyResources(this.pctPictureBox, "pctPictureBox");
            this.pctPictureBox.Name = "pctPictureBox";
            this.pctPictureBox.TabStop = false;
            this.oToolTip.SetToolTip(this.pctPictureBox, resources.GetString("pctPictureBox.ToolTip"));
            // 
            // frmFrame
            // 
            this.frmFrame.Controls.Add(this.chkDoRecursive);
            this.frmFrame.Controls.Add(this.chkCreateIxREC);
            this.frmFrame.Controls.Add(this.cmdSelectSourceDir);
            this.frmFrame.Controls.Add(this.chkCreateIxMDB);
            this.frmFrame.Controls.Add(this.frmFrameDB);
            this.frmFrame.Controls.Add(this.chkCreateIxFTE);
            this.frmFrame.Controls.Add(this.chkCreateIxVFP);
            this.frmFrame.Controls.Add(this.txtTreeDepth);
            this.frmFrame.Controls.Add(this.lblCaption1);
            this.frmFrame.Controls.Add(this.txtSourceDir);
            this.frmFrame.Controls.Add(this.lblSourcePath);
            this.frmFrame.Controls.Add(this.frmFrameID);
            resources.ApplyResources(this.frmFrame, "frmFrame");
            this.frmFrame.Name = "frmFrame";
            this.frmFrame.TabStop = false;
            this.oToolTip.SetToolTip(this.frmFrame, resources.GetString("frmFrame.ToolTip"));
            // 
            // chkDoRecursive
            // 
            resources.ApplyResources(this.chkDoRecursive, "chkDoRecursive");
            this.chkDoRecursive.Name = "chkDoRecursive";
            this.oToolTip.SetToolTip(this.chkDoRecursive, resources.GetString("chkDoRecursive.ToolTip"));
            // 
            // chkCreateIxREC
            // 
            resources.ApplyResources(this.chkCreateIxREC, "chkCreateIxREC");
            this.chkCreateIxREC.Name = "chkCreateIxREC";
            this.oToolTip.SetToolTip(this.chkCreateIxREC, resources.GetString("chkCreateIxREC.ToolTip"));
            this.chkCreateIxREC.CheckedChanged += new System.EventHandler(this.chkCreateIxREC_CheckedChanged);
            // 
            // cmdSelectSourceDir
            // 
            resources.ApplyResources(this.cmdSelectSourceDir, "cmdSelectSourceDir");
            this.cmdSelectSourceDir.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSelectSourceDir.Name = "cmdSelectSourceDir";
            this.oToolTip.SetToolTip(this.cmdSelectSourceDir, resources.GetString("cmdSelectSourceDir.ToolTip"));
            this.cmdSelectSourceDir.Click += new System.EventHandler(this.cmdSelectSourceDir_Click);
            // 
            // chkCreateIxMDB
            // 
            resources.ApplyResources(this.chkCreateIxMDB, "chkCreateIxMDB");
            this.chkCreateIxMDB.Name = "chkCreateIxMDB";
            this.oToolTip.SetToolTip(this.chkCreateIxMDB, resources.GetString("chkCreateIxMDB.ToolTip"));
            this.chkCreateIxMDB.CheckedChanged += new System.EventHandler(this.chkCreateIxMDB_CheckedChanged);
            // 
            // frmFrameDB
            // 
            this.frmFrameDB.Controls.Add(this.txtOutputFD);
            this.frmFrameDB.Controls.Add(this.lblCaption3);
            this.frmFrameDB.Controls.Add(this.cmdSelectOutputDB);
            this.frmFrameDB.Controls.Add(this.txtOutputDB);
            this.frmFrameDB.Controls.Add(this.lblCaption2);
            resources.ApplyResources(this.frmFrameDB, "frmFrameDB");
            this.frmFrameDB.Name = "frmFrameDB";
            this.frmFrameDB.TabStop = false;
            this.oToolTip.SetToolTip(this.frmFrameDB, resources.GetString("frmFrameDB.ToolTip"));
            // 
            // txtOutputFD
            // 
            resources.ApplyResources(this.txtOutputFD, "txtOutputFD");
            this.txtOutputFD.Name = "txtOutputFD";
            this.oToolTip.SetToolTip(this.txtOutputFD, resources.GetString("txtOutputFD.ToolTip"));
            // 
            // lblCaption3
            // 
            resources.ApplyResources(this.lblCaption3, "lblCaption3");
            this.lblCaption3.Name = "lblCaption3";
            this.oToolTip.SetToolTip(this.lblCaption3, resources.GetString("lblCaption3.ToolTip"));
            // 
            // cmdSelectOutputDB
            // 
            resources.ApplyResources(this.cmdSelectOutputDB, "cmdSelectOutputDB");
            this.cmdSelectOutputDB.Name = "cmdSelectOutputDB";
            this.oToolTip.SetToolTip(this.cmdSelectOutputDB, resources.GetString("cmdSelectOutputDB.ToolTip"));
            this.cmdSelectOutputDB.Click += new System.EventHandler(this.cmdSelectOutputDB_Click);
            // 
            // txtOutputDB
            // 
            resources.ApplyResources(this.txtOutputDB, "txtOutputDB");
            this.txtOutputDB.Name = "txtOutputDB";
            this.oToolTip.SetToolTip(this.txtOutputDB, resources.GetString("txtOutputDB.ToolTip"));
            // 
            // lblCaption2
            // 
            resources.ApplyResources(this.lblCaption2, "lblCaption2");
            this.lblCaption2.Name = "lblCaption2";
            this.oToolTip.SetToolTip(this.lblCaption2, resources.GetString("lblCaption2.ToolTip"));
            // 
            // chkCreateIxFTE
            // 
            resources.ApplyResources(this.chkCreateIxFTE, "chkCreateIxFTE");
            this.chkCreateIxFTE.Name = "chkCreateIxFTE";
            this.oToolTip.SetToolTip(this.chkCreateIxFTE, resources.GetString("chkCreateIxFTE.ToolTip"));
            // 
            // chkCreateIxVFP
            // 
            resources.ApplyResources(this.chkCreateIxVFP, "chkCreateIxVFP");
            this.chkCreateIxVFP.Checked = true;
            this.chkCreateIxVFP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCreateIxVFP.Name = "chkCreateIxVFP";
            this.oToolTip.SetToolTip(this.chkCreateIxVFP, resources.GetString("chkCreateIxVFP.ToolTip"));
            // 
            // txtTreeDepth
            // 
            resources.ApplyResources(this.txtTreeDepth, "txtTreeDepth");
            this.txtTreeDepth.Name = "txtTreeDepth";
            this.oToolTip.SetToolTip(this.txtTreeDepth, resources.GetString("txtTreeDepth.ToolTip"));
            // 
            // lblCaption1
            // 
            resources.ApplyResources(this.lblCaption1, "lblCaption1");
            this.lblCaption1.Name = "lblCaption1";
            this.oToolTip.SetToolTip(this.lblCaption1, resources.GetString("lblCaption1.ToolTip"));
            // 
            // txtSourceDir
            // 
            resources.ApplyResources(this.txtSourceDir, "txtSourceDir");
            this.txtSourceDir.Name = "txtSourceDir";
            this.oToolTip.SetToolTip(this.txtSourceDir, resources.GetString("txtSourceDir.ToolTip"));
            this.txtSourceDir.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtSourceDir_DragDrop);
            this.txtSourceDir.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtSourceDir_DragEnter);
            // 
            // lblSourcePath
            // 
            resources.ApplyResources(this.lblSourcePath, "lblSourcePath");
            this.lblSourcePath.Name = "lblSourcePath";
            this.oToolTip.SetToolTip(this.lblSourcePath, resources.GetString("lblSourcePath.ToolTip"));
            // 
            // frmFrameID
            // 
            this.frmFrameID.Controls.Add(this.chkDeleteINDEX);
            this.frmFrameID.Controls.Add(this.txtOutputID);
            this.frmFrameID.Controls.Add(this.lblCaption4);
            resources.ApplyResources(this.frmFrameID, "frmFrameID");
            this.frmFrameID.Name = "frmFrameID";
            this.frmFrameID.TabStop = false;
            this.oToolTip.SetToolTip(this.frmFrameID, resources.GetString("frmFrameID.ToolTip"));
            // 
            // chkDeleteINDEX
            // 
            resources.ApplyResources(this.chkDeleteINDEX, "chkDeleteINDEX");
            this.chkDeleteINDEX.Name = "chkDeleteINDEX";
            this.oToolTip.SetToolTip(this.chkDeleteINDEX, resources.GetString("chkDeleteINDEX.ToolTip"));
            // 
            // txtOutputID
            // 
            resources.ApplyResources(this.txtOutputID, "txtOutputID");
            this.txtOutputID.Name = "txtOutputID";
            this.oToolTip.SetToolTip(this.txtOutputID, resources.GetString("txtOutputID.ToolTip"));
            // 
            // lblCaption4
            // 
            resources.ApplyResources(this.lblCaption4, "lblCaption4");
            this.lblCaption4.Name = "lblCaption4";
            this.oToolTip.SetToolTip(this.lblCaption4, resources.GetString("lblCaption4.ToolTip"));
            // 
            // cArgsFormDlg
            // 
            this.AcceptButton = this.cmdAccept;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.frmFrame);
            this.Controls.Add(this.pctPictureBox);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdAccept);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "cArgsFormDlg";
            this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.frmFrame.ResumeLayout(false);
            this.frmFrameDB.ResumeLayout(false);
            this.frmFrameID.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button cmdAccept;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.PictureBox pctPictureBox;
        private System.Windows.Forms.GroupBox frmFrame;
        private System.Windows.Forms.Label lblSourcePath;
        private System.Windows.Forms.ToolTip oToolTip;
        private System.Windows.Forms.Label lblCaption1;
        private System.Windows.Forms.TextBox txtTreeDepth;
        private System.Windows.Forms.CheckBox chkCreateIxFTE;
        private System.Windows.Forms.GroupBox frmFrameDB;
        private System.Windows.Forms.CheckBox chkCreateIxMDB;
        private System.Windows.Forms.Label lblCaption2;
        private System.Windows.Forms.TextBox txtOutputDB;
        private System.Windows.Forms.Button cmdSelectOutputDB;
        private System.Windows.Forms.Label lblCaption3;
        private System.Windows.Forms.TextBox txtOutputFD;
        private System.Windows.Forms.TextBox txtSourceDir;
        private System.Windows.Forms.Button cmdSelectSourceDir;
        private System.Windows.Forms.CheckBox chkDoRecursive;
        private System.Windows.Forms.CheckBox chkDeleteINDEX;
        private System.Windows.Forms.GroupBox frmFrameID;
        private System.Windows.Forms.Label lblCaption4;
        private System.Windows.Forms.TextBox txtOutputID;
        private System.Windows.Forms.CheckBox chkCreateIxREC;
        private System.Windows.Forms.CheckBox chkCreateIxVFP;
    }
}

#pragma warning restore 1591
