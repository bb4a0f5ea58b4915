using System;

namespace LORVETEC.Utils.GUI.CommonDialogs
{
  /// <summary>
  /// Visual Form class
  /// </summary>
  public partial class cCoordinateInputBox : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label label1;
    private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbType;
    private System.Windows.Forms.Label m_stXLabel;
    private LORVETEC.Utils.GUI.CommonControls.cCoordinateBox m_nX;
    private System.Windows.Forms.Label m_stYLabel;
    private LORVETEC.Utils.GUI.CommonControls.cCoordinateBox m_nY;
    private System.Windows.Forms.Button m_btOk;
    private System.Windows.Forms.Button m_btCancel;

    /// <summary>
    /// Dispose the Visual Form
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing && components != null )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    #region "Code généré par le Concepteur Windows Form"
    /// <summary>
    /// Initialisation du Visual Form
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cCoordinateInputBox));
      this.label1 = new System.Windows.Forms.Label();
      this.m_stXLabel = new System.Windows.Forms.Label();
      this.m_stYLabel = new System.Windows.Forms.Label();
      this.m_btOk = new System.Windows.Forms.Button();
      this.m_btCancel = new System.Windows.Forms.Button();
      this.m_nY = new LORVETEC.Utils.GUI.CommonControls.cCoordinateBox();
      this.m_nX = new LORVETEC.Utils.GUI.CommonControls.cCoordinateBox();
      this.m_cbType = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // m_stXLabel
      // 
      resources.ApplyResources(this.m_stXLabel, "m_stXLabel");
      this.m_stXLabel.Name = "m_stXLabel";
      // 
      // m_stYLabel
      // 
      resources.ApplyResources(this.m_stYLabel, "m_stYLabel");
      this.m_stYLabel.Name = "m_stYLabel";
      // 
      // m_btOk
      // 
      resources.ApplyResources(this.m_btOk, "m_btOk");
      this.m_btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_btOk.Name = "m_btOk";
      this.m_btOk.UseVisualStyleBackColor = true;
      this.m_btOk.Click += new System.EventHandler(this.m_btOk_Click);
      // 
      // m_btCancel
      // 
      resources.ApplyResources(this.m_btCancel, "m_btCancel");
      this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btCancel.Name = "m_btCancel";
      this.m_btCancel.UseVisualStyleBackColor = true;
      this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
      // 
      // m_nY
      // 
      resources.ApplyResources(this.m_nY, "m_nY");
      this.m_nY.Name = "m_nY";
      this.m_nY.Value = 0;
      // 
      // m_nX
      // 
      resources.ApplyResources(this.m_nX, "m_nX");
      this.m_nX.GeoComponent = LORVETEC.Utils.GUI.CommonControls.cCoordinateBox.eGeoComponent.Longitude;
      this.m_nX.Name = "m_nX";
      this.m_nX.Value = 0;
      // 
      // m_cbType
      // 
      this.m_cbType.AcceptedValues = null;
      this.m_cbType.EnumType = null;
      this.m_cbType.ItemsImageList = null;
      this.m_cbType.ItemsTexts = null;
      resources.ApplyResources(this.m_cbType, "m_cbType");
      this.m_cbType.Name = "m_cbType";
      this.m_cbType.RejectedValues = null;
      this.m_cbType.Sorted = false;
      this.m_cbType.ToolTip = "";
      this.m_cbType.Value = -1;
      this.m_cbType.SelectionChanged += new System.EventHandler(this.m_cbtype_SelectionChanged);
      // 
      // pictureBox1
      // 
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Image = global::LORVETEC.Utils.GUI.Properties.Resources.CoordinateInputBoxBanner;
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // cCoordinateInputBox
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_btCancel);
      this.Controls.Add(this.m_btOk);
      this.Controls.Add(this.m_nY);
      this.Controls.Add(this.m_stYLabel);
      this.Controls.Add(this.m_nX);
      this.Controls.Add(this.m_stXLabel);
      this.Controls.Add(this.m_cbType);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.pictureBox1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.KeyPreview = true;
      this.Name = "cCoordinateInputBox";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

  }
}
