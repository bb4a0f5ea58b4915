using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Class that use for show the image-filter information on a specific property-page.
	/// </summary>
	public partial class cImageFilterPage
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
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtPalette = new System.Windows.Forms.TextBox();
            this.chkShadow = new System.Windows.Forms.CheckBox();
            this.panelPalette = new System.Windows.Forms.Panel();
            this.btnAddPalette = new System.Windows.Forms.Button();
            this.btnDelPalette = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtTexture = new System.Windows.Forms.TextBox();
            this.chkTexture = new System.Windows.Forms.CheckBox();
            this.btnAddTexture = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPalette
            // 
            this.txtPalette.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtPalette.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtPalette.Location = new System.Drawing.Point(8, 12);
            this.txtPalette.Name = "txtPalette";
            this.txtPalette.Size = new System.Drawing.Size(110, 20);
            this.txtPalette.TabIndex = 0;
            // 
            // chkShadow
            // 
            this.chkShadow.AutoSize = true;
            this.chkShadow.Location = new System.Drawing.Point(24, 38);
            this.chkShadow.Name = "chkShadow";
            this.chkShadow.Size = new System.Drawing.Size(119, 17);
            this.chkShadow.TabIndex = 3;
            this.chkShadow.Text = "Sombreado (H.Field)";
            this.chkShadow.UseVisualStyleBackColor = true;
            // 
            // panelPalette
            // 
            this.panelPalette.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPalette.Location = new System.Drawing.Point(8, 61);
            this.panelPalette.Name = "panelPalette";
            this.panelPalette.Size = new System.Drawing.Size(424, 40);
            this.panelPalette.TabIndex = 2;
            // 
            // btnAddPalette
            // 
            this.btnAddPalette.Location = new System.Drawing.Point(128, 10);
            this.btnAddPalette.Name = "btnAddPalette";
            this.btnAddPalette.Size = new System.Drawing.Size(33, 23);
            this.btnAddPalette.TabIndex = 1;
            this.btnAddPalette.Text = "(...)";
            this.btnAddPalette.UseVisualStyleBackColor = true;
            // 
            // btnDelPalette
            // 
            this.btnDelPalette.Location = new System.Drawing.Point(167, 10);
            this.btnDelPalette.Name = "btnDelPalette";
            this.btnDelPalette.Size = new System.Drawing.Size(33, 23);
            this.btnDelPalette.TabIndex = 5;
            this.btnDelPalette.Text = "X";
            this.btnDelPalette.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.txtPalette);
            this.panel1.Controls.Add(this.btnDelPalette);
            this.panel1.Controls.Add(this.btnAddPalette);
            this.panel1.Controls.Add(this.chkShadow);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 111);
            this.panel1.TabIndex = 6;
            // 
            // txtTexture
            // 
            this.txtTexture.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtTexture.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtTexture.Location = new System.Drawing.Point(8, 12);
            this.txtTexture.Name = "txtTexture";
            this.txtTexture.Size = new System.Drawing.Size(222, 20);
            this.txtTexture.TabIndex = 7;
            // 
            // chkTexture
            // 
            this.chkTexture.AutoSize = true;
            this.chkTexture.Location = new System.Drawing.Point(24, 38);
            this.chkTexture.Name = "chkTexture";
            this.chkTexture.Size = new System.Drawing.Size(106, 17);
            this.chkTexture.TabIndex = 2;
            this.chkTexture.Text = "TexRGB+Bright.";
            this.chkTexture.UseVisualStyleBackColor = true;
            // 
            // btnAddTexture
            // 
            this.btnAddTexture.Location = new System.Drawing.Point(246, 10);
            this.btnAddTexture.Name = "btnAddTexture";
            this.btnAddTexture.Size = new System.Drawing.Size(33, 23);
            this.btnAddTexture.TabIndex = 7;
            this.btnAddTexture.Text = "(...)";
            this.btnAddTexture.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.chkTexture);
            this.panel2.Controls.Add(this.txtTexture);
            this.panel2.Controls.Add(this.btnAddTexture);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 109);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(440, 86);
            this.panel2.TabIndex = 8;
            // 
            // cImageFilterPage
            // 
            this.Controls.Add(this.panelPalette);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "cImageFilterPage";
            this.Size = new System.Drawing.Size(440, 195);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

		#endregion

		#region Controls members

        private Panel panelPalette;
        private Button btnAddPalette;
        private Button btnDelPalette;
        private Panel panel1;
        private Button btnAddTexture;
        private TextBox txtTexture;
        private CheckBox chkTexture;
        private Panel panel2;
        public System.Windows.Forms.TextBox	txtPalette;
		private CheckBox chkShadow;
        #endregion

    }// End class cImageFilterPage
}// End namespace LORVETEC.Controls.MapEngine.Extensions
