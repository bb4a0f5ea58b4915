using System;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Extractor
{
  partial class cSearchParcel
  {
    /// <summary>
    /// Variable del diseñador necesaria.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Limpiar los recursos que se estén utilizando.
    /// </summary>
    /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Código generado por el Diseñador de componentes

    /// <summary>
    /// Método necesario para admitir el Diseñador. No se puede modificar
    /// el contenido de este método con el editor de código.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.m_btAccept = new System.Windows.Forms.Button();
      this.m_btCancel = new System.Windows.Forms.Button();
      this.m_txMun = new LORVETEC.Utils.GUI.CommonControls.cFormattedTextBox();
      this.m_txPol = new LORVETEC.Utils.GUI.CommonControls.cFormattedTextBox();
      this.m_txParcel = new LORVETEC.Utils.GUI.CommonControls.cFormattedTextBox();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(16, 15);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(52, 13);
      this.label1.TabIndex = 5;
      this.label1.Text = "Municipio";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(20, 40);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(48, 13);
      this.label2.TabIndex = 6;
      this.label2.Text = "Poligono";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(25, 64);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(43, 13);
      this.label3.TabIndex = 7;
      this.label3.Text = "Parcela";
      // 
      // m_btAccept
      // 
      this.m_btAccept.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.m_btAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_btAccept.Enabled = false;
      this.m_btAccept.Location = new System.Drawing.Point(12, 113);
      this.m_btAccept.Name = "m_btAccept";
      this.m_btAccept.Size = new System.Drawing.Size(79, 21);
      this.m_btAccept.TabIndex = 3;
      this.m_btAccept.Text = "Aceptar";
      this.m_btAccept.UseVisualStyleBackColor = true;
      this.m_btAccept.Click += new System.EventHandler(this.m_btAccept_Click);
      // 
      // m_btCancel
      // 
      this.m_btCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btCancel.Location = new System.Drawing.Point(124, 113);
      this.m_btCancel.Name = "m_btCancel";
      this.m_btCancel.Size = new System.Drawing.Size(79, 21);
      this.m_btCancel.TabIndex = 4;
      this.m_btCancel.Text = "Cancelar";
      this.m_btCancel.UseVisualStyleBackColor = true;
      this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
      // 
      // m_txMun
      // 
      this.m_txMun.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.m_txMun.Decimals = ((byte)(0));
      this.m_txMun.DecSeparator = '.';
      this.m_txMun.Format = LORVETEC.Utils.GUI.CommonControls.tbFormats.SimDigits;
      this.m_txMun.Location = new System.Drawing.Point(83, 12);
      this.m_txMun.Name = "m_txMun";
      this.m_txMun.Size = new System.Drawing.Size(120, 20);
      this.m_txMun.TabIndex = 8;
      this.m_txMun.UserValues = "";
      this.m_txMun.TextChanged += new System.EventHandler(this.m_txMun_TextChanged);
      // 
      // m_txPol
      // 
      this.m_txPol.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.m_txPol.Decimals = ((byte)(0));
      this.m_txPol.DecSeparator = '.';
      this.m_txPol.Format = LORVETEC.Utils.GUI.CommonControls.tbFormats.SimDigits;
      this.m_txPol.Location = new System.Drawing.Point(83, 38);
      this.m_txPol.Name = "m_txPol";
      this.m_txPol.Size = new System.Drawing.Size(120, 20);
      this.m_txPol.TabIndex = 9;
      this.m_txPol.UserValues = "";
      this.m_txPol.TextChanged += new System.EventHandler(this.m_txMun_TextChanged);
      // 
      // m_txParcel
      // 
      this.m_txParcel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.m_txParcel.Decimals = ((byte)(0));
      this.m_txParcel.DecSeparator = '.';
      this.m_txParcel.Format = LORVETEC.Utils.GUI.CommonControls.tbFormats.SimDigits;
      this.m_txParcel.Location = new System.Drawing.Point(83, 64);
      this.m_txParcel.Name = "m_txParcel";
      this.m_txParcel.Size = new System.Drawing.Size(120, 20);
      this.m_txParcel.TabIndex = 10;
      this.m_txParcel.UserValues = "";
      this.m_txParcel.TextChanged += new System.EventHandler(this.m_txMun_TextChanged);
      // 
      // cSearchParcel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(215, 146);
      this.Controls.Add(this.m_txParcel);
      this.Controls.Add(this.m_txPol);
      this.Controls.Add(this.m_txMun);
      this.Controls.Add(this.m_btCancel);
      this.Controls.Add(this.m_btAccept);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.HideOnClose = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "cSearchParcel";
      this.ShowHint = LORVETEC.Controls.WinFormsUI.DockState.Float;
      this.Text = "Seleccionar parcela";
      this.Shown += new System.EventHandler(this.cSearchParcel_Shown);
      this.VisibleChanged += new System.EventHandler(this.cSearchParcel_VisibleChanged);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button m_btAccept;
    private System.Windows.Forms.Button m_btCancel;
    private LORVETEC.Utils.GUI.CommonControls.cFormattedTextBox m_txMun;
    private LORVETEC.Utils.GUI.CommonControls.cFormattedTextBox m_txPol;
    private LORVETEC.Utils.GUI.CommonControls.cFormattedTextBox m_txParcel;
  }
}
