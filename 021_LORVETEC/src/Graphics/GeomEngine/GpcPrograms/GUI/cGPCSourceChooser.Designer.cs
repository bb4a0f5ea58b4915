namespace LORVETEC.Graphics.GeomEngine.GpcPrograms.GUI
{
    partial class cGPCSourceChooser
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPCSourceChooser));
            this.m_stMain = new System.Windows.Forms.GroupBox();
            this.m_stSelfPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_stParametersPannel = new System.Windows.Forms.Panel();
            this.m_lvParameters = new LORVETEC.Graphics.GeomEngine.GeoProcessor.cGpcOutputData.cWorkAsParameterListCtrl();
            this.m_stFilePannel = new System.Windows.Forms.Panel();
            this.m_ffcInput = new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser();
            this.m_cbType = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.m_ilImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_stMain.SuspendLayout();
            this.m_stSelfPanel.SuspendLayout();
            this.m_stParametersPannel.SuspendLayout();
            this.m_stFilePannel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stMain
            // 
            this.m_stMain.Controls.Add(this.m_stSelfPanel);
            this.m_stMain.Controls.Add(this.m_stParametersPannel);
            this.m_stMain.Controls.Add(this.m_stFilePannel);
            this.m_stMain.Controls.Add(this.m_cbType);
            this.m_stMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stMain.Location = new System.Drawing.Point(0, 0);
            this.m_stMain.Name = "m_stMain";
            this.m_stMain.Size = new System.Drawing.Size(329, 73);
            this.m_stMain.TabIndex = 0;
            this.m_stMain.TabStop = false;
            this.m_stMain.Text = "Fuente de datos GIS";
            // 
            // m_stSelfPanel
            // 
            this.m_stSelfPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stSelfPanel.Controls.Add(this.label1);
            this.m_stSelfPanel.Location = new System.Drawing.Point(6, 22);
            this.m_stSelfPanel.Name = "m_stSelfPanel";
            this.m_stSelfPanel.Size = new System.Drawing.Size(317, 45);
            this.m_stSelfPanel.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(317, 45);
            this.label1.TabIndex = 0;
            this.label1.Text = "La fuente seleccionada es el propio fichero de entrada";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_stParametersPannel
            // 
            this.m_stParametersPannel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stParametersPannel.Controls.Add(this.m_lvParameters);
            this.m_stParametersPannel.Location = new System.Drawing.Point(6, 22);
            this.m_stParametersPannel.Name = "m_stParametersPannel";
            this.m_stParametersPannel.Size = new System.Drawing.Size(317, 45);
            this.m_stParametersPannel.TabIndex = 2;
            // 
            // m_lvParameters
            // 
            this.m_lvParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvParameters.FormattingEnabled = true;
            this.m_lvParameters.IntegralHeight = false;
            this.m_lvParameters.Location = new System.Drawing.Point(0, 0);
            this.m_lvParameters.Name = "m_lvParameters";
            this.m_lvParameters.Selected = null;
            this.m_lvParameters.SelectedId = -9999;
            this.m_lvParameters.Size = new System.Drawing.Size(317, 45);
            this.m_lvParameters.TabIndex = 1;
            this.m_lvParameters.SelectedIndexChanged += new System.EventHandler(this.m_lvParameters_SelectedIndexChanged);
            // 
            // m_stFilePannel
            // 
            this.m_stFilePannel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stFilePannel.Controls.Add(this.m_ffcInput);
            this.m_stFilePannel.Location = new System.Drawing.Point(6, 22);
            this.m_stFilePannel.Name = "m_stFilePannel";
            this.m_stFilePannel.Size = new System.Drawing.Size(317, 45);
            this.m_stFilePannel.TabIndex = 1;
            // 
            // m_ffcInput
            // 
            this.m_ffcInput.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_ffcInput.AllowDrop = true;
            this.m_ffcInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ffcInput.FileMustExist = true;
            this.m_ffcInput.FileName = null;
            this.m_ffcInput.FileNames = null;
            this.m_ffcInput.FileSelectionEnabled = true;
            this.m_ffcInput.FolderName = null;
            this.m_ffcInput.FolderSelectionEnabled = false;
            this.m_ffcInput.Location = new System.Drawing.Point(0, 5);
            this.m_ffcInput.MultipleFileSelect = false;
            this.m_ffcInput.Name = "m_ffcInput";
            this.m_ffcInput.ProcessSubfolders = false;
            this.m_ffcInput.ProcessSubfolderSelectionEnabled = true;
            this.m_ffcInput.ShowBorder = false;
            this.m_ffcInput.SingleElementAutoSwitch = false;
            this.m_ffcInput.SingleElementMode = false;
            this.m_ffcInput.Size = new System.Drawing.Size(317, 25);
            this.m_ffcInput.TabIndex = 0;
            this.m_ffcInput.FileSelected += new LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser.FileSelectedEvent(this.m_ffcInput_FileSelected);
            // 
            // m_cbType
            // 
            this.m_cbType.AcceptedValues = null;
            this.m_cbType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cbType.EnumType = null;
            this.m_cbType.ItemsImageList = this.m_ilImageList;
            this.m_cbType.ItemsTexts = null;
            this.m_cbType.Location = new System.Drawing.Point(206, 0);
            this.m_cbType.Name = "m_cbType";
            this.m_cbType.RejectedValues = null;
            this.m_cbType.Size = new System.Drawing.Size(117, 21);
            this.m_cbType.Sorted = false;
            this.m_cbType.TabIndex = 0;
            this.m_cbType.ToolTip = "";
            this.m_cbType.Value = ((long)(-1));
            this.m_cbType.SelectionChanged += new System.EventHandler(this.m_cbType_SelectionChanged);
            // 
            // m_ilImageList
            // 
            this.m_ilImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilImageList.ImageStream")));
            this.m_ilImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilImageList.Images.SetKeyName(0, "RefreshDocViewHS.png");
            this.m_ilImageList.Images.SetKeyName(1, "GISDocument.png");
            this.m_ilImageList.Images.SetKeyName(2, "GPCParam.png");
            // 
            // cGPCSourceChooser
            // 
            this.AllowDrop = true;
            this.Controls.Add(this.m_stMain);
            this.Name = "cGPCSourceChooser";
            this.Size = new System.Drawing.Size(329, 73);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.cGPCSourceChooser_DragOver);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.cGPCSourceChooser_DragDrop);
            this.m_stMain.ResumeLayout(false);
            this.m_stSelfPanel.ResumeLayout(false);
            this.m_stParametersPannel.ResumeLayout(false);
            this.m_stFilePannel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser m_ffcInput;
        private System.Windows.Forms.GroupBox m_stMain;
        private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbType;
        private LORVETEC.Graphics.GeomEngine.GeoProcessor.cGpcOutputData.cWorkAsParameterListCtrl m_lvParameters;
        private System.Windows.Forms.Panel m_stFilePannel;
        private System.Windows.Forms.Panel m_stParametersPannel;
        private System.Windows.Forms.ImageList m_ilImageList;
        private System.Windows.Forms.Panel m_stSelfPanel;
        private System.Windows.Forms.Label label1;
    }
}
