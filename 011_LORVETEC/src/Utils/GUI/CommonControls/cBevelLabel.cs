/*
 * Draws a caption line: an optional image at the left, a text label, and a thin sunken bevel line
 * placed above, through or below them, with an optional single-line border around everything. Most
 * property setters store their value and then call RefreshGUI, either directly or through
 * PerformLayout and OnLayout. RefreshGUI positions the three child controls and computes the
 * height the control should have. While AutoHeight is on, SetBoundsCore replaces any requested
 * height with that computed height and then calls RefreshGUI again. Border settings rebuild a pen
 * that OnPaint uses to draw the frame, and clicks on the children are raised as clicks on the
 * control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
	public class cBevelLabel : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label m_stText;
		/// <summary>
		/// Label used only as a line: 2 pixels high with a Fixed3D border, so it shows as a sunken
		/// rule that RefreshGUI stretches across the inner width.
		/// </summary>
		private System.Windows.Forms.Label m_stBevel;
		private System.Windows.Forms.PictureBox m_stContainerImage;

		public cBevelLabel()
		{
			InitializeComponent();

			// Outside design mode, the designer's placeholder text "label1" is cleared.
			if (!DesignMode)
				m_stText.Text="";
				
			// The image slot starts at 18 by 18, so the layout has a defined size before any image
			// is set.
			this.ImageSize = m_sDefaultImageSize;
			this.RefreshGUI();
		}

		/// <summary> Die verwendeten Ressourcen bereinigen.</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_stText = new System.Windows.Forms.Label();
			this.m_stBevel = new System.Windows.Forms.Label();
			this.m_stContainerImage = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_stContainerImage)).BeginInit();
			this.SuspendLayout();
			// 
			// m_stText
			// 
			this.m_stText.AutoSize = true;
			this.m_stText.Location = new System.Drawing.Point(57, 5);
			this.m_stText.Name = "m_stText";
			this.m_stText.Size = new System.Drawing.Size(35, 13);
			this.m_stText.TabIndex = 0;
			this.m_stText.Text = "label1";
			this.m_stText.Click += new System.EventHandler(this.Control_Click);
			this.m_stText.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
			// 
			// m_stBevel
			// 
			this.m_stBevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_stBevel.BackColor = System.Drawing.SystemColors.Control;
			this.m_stBevel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_stBevel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.m_stBevel.Location = new System.Drawing.Point(0, 11);
			this.m_stBevel.Name = "m_stBevel";
			this.m_stBevel.Size = new System.Drawing.Size(150, 2);
			this.m_stBevel.TabIndex = 1;
			this.m_stBevel.Click += new System.EventHandler(this.Control_Click);
			this.m_stBevel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
			// 
			// m_stContainerImage
			// 
			this.m_stContainerImage.Location = new System.Drawing.Point(0, 0);
			this.m_stContainerImage.Name = "m_stContainerImage";
			this.m_stContainerImage.Size = new System.Drawing.Size(18, 18);
			this.m_stContainerImage.TabIndex = 8;
			this.m_stContainerImage.TabStop = false;
			this.m_stContainerImage.Click += new System.EventHandler(this.Control_Click);
			this.m_stContainerImage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
			// 
			// cBevelLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_stContainerImage);
			this.Controls.Add(this.m_stText);
			this.Controls.Add(this.m_stBevel);
			this.Name = "cBevelLabel";
			this.Size = new System.Drawing.Size(150, 23);
			((System.ComponentModel.ISupportInitialize)(this.m_stContainerImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Properties


		[System.ComponentModel.Browsable(true), 
		System.ComponentModel.SettingsBindable(true), 
		System.ComponentModel.DesignerSerializationVisibility(
				 System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get {return m_stText.Text;}
			set 
			{
				m_stText.Text=value;
				// The text changes the auto-sized label's width, so centered and right-aligned
				// positions must be recomputed.
				this.RefreshGUI();
			}
		}

		private System.Drawing.ContentAlignment m_oTextAlign = System.Drawing.ContentAlignment.MiddleCenter; 
		[System.ComponentModel.DefaultValue(System.Drawing.ContentAlignment.MiddleCenter)]
		public System.Drawing.ContentAlignment TextAlign
		{
			get { return m_oTextAlign; }
			set 
			{ 
				m_oTextAlign = value; 
				RefreshGUI();
			}
		}

		[System.ComponentModel.Localizable(true), 
		System.ComponentModel.AmbientValue("")]
		public override System.Drawing.Font Font
		{ 
			get {return base.Font;} 
			set 
			{
				base.Font=value;
				// The text label keeps its own Font, so copying it here makes the auto-sized label
				// follow the control's font.
				this.m_stText.Font=value;
			}
		}

		[System.ComponentModel.DefaultValue(null)]
		public System.Drawing.Image Image 
		{
			get {return this.m_stContainerImage.Image;}
			set 
			{
				this.m_stContainerImage.Image = value;
				// Assigning AdoptImageSize to itself reruns its setter, so the picture box takes
				// the new image's size when adoption is on. This must come before RefreshGUI,
				// which reads that size.
				this.AdoptImageSize = this.AdoptImageSize;
				this.RefreshGUI();
			}
		}

		[System.ComponentModel.DefaultValue(System.Windows.Forms.PictureBoxSizeMode.Normal)]
		public System.Windows.Forms.PictureBoxSizeMode ImageSizeMode
		{
			get { return this.m_stContainerImage.SizeMode; }
			set { this.m_stContainerImage.SizeMode = value; }
		}

		private bool m_bAdoptImageSize;
		[System.ComponentModel.DefaultValue(false)]
		public bool AdoptImageSize 
		{
			get {return this.m_bAdoptImageSize;}
			set 
			{
				this.m_bAdoptImageSize = value;
				// The size is only copied when adoption is on and an image is present. Turning
				// adoption off leaves the picture box at the adopted size until ImageSize is set.
				if(this.m_bAdoptImageSize && this.Image!=null)
					this.m_stContainerImage.Size = this.Image.Size;
			}
		}

		private bool m_bAutoHeight = true;
		[System.ComponentModel.DefaultValue(true)]
		public bool AutoHeight
		{
			get { return m_bAutoHeight; }
			set 
			{ 
				m_bAutoHeight = value;
				// PerformLayout leads to OnLayout and so to RefreshGUI, which recomputes m_height.
				this.PerformLayout();
			}
		}

		public System.Drawing.Size ImageSize
		{
			get 
			{
				return this.m_stContainerImage.Size;  
			}
			set 
			{
				// Wenn die leere Size angegeben wurde, auf unsere Defaultsize abbilden:
				if(value==System.Drawing.Size.Empty)
					value=m_sDefaultImageSize;
				// While AdoptImageSize is on, the image's own size wins and the requested size is
				// dropped. This setter does not relayout by itself.
				if(!this.m_bAdoptImageSize)
					this.m_stContainerImage.Size = value;
			}
		}




		[System.ComponentModel.DefaultValue(true)]
		public bool ShowBevel
		{
			get { return m_stBevel.Visible; }
			// Only hides the line; RefreshGUI still reserves its height for top and bottom
			// alignment.
			set { m_stBevel.Visible = value; }
		}

		private System.Windows.Forms.BorderStyle m_oBorderStyle = System.Windows.Forms.BorderStyle.None;
		[System.ComponentModel.DefaultValue(System.Windows.Forms.BorderStyle.None)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		[System.ComponentModel.Browsable(true)]
		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return m_oBorderStyle; }
			set 
			{ 
				m_oBorderStyle = value;
				// Fixed3D is stored as FixedSingle, so only None and FixedSingle remain, and
				// EffectiveBorderwidth sees a width only for FixedSingle.
				if(value==System.Windows.Forms.BorderStyle.Fixed3D)
					value = System.Windows.Forms.BorderStyle.FixedSingle;

				m_oBorderStyle = value;

				this.RefreshBorderPen();
				this.PerformLayout();
			}
		}

		//#####################################################################
		private int m_nBorderWidth = 1;
		[System.ComponentModel.DefaultValue(1)]
		public int BorderWidth
		{
			get { return m_nBorderWidth; }
			set 
			{ 
				m_nBorderWidth=value;
				// Widths below 1, including negative ones, are clamped to 1.
				if(value<1)
					value=1;
				m_nBorderWidth = value;
				this.RefreshBorderPen();
				this.PerformLayout();
			}
		}

		//#####################################################################
		private System.Drawing.Color m_oBorderColor = System.Drawing.SystemColors.ActiveBorder;
		public System.Drawing.Color BorderColor
		{
			get { return m_oBorderColor; }
			set 
			{ 
				m_oBorderColor = value;
				// The color is built into the pen, so the pen must be rebuilt before OnPaint can
				// use the new color.
				this.RefreshBorderPen();
				this.PerformLayout();
			}
		}


		//#####################################################################
		#endregion
		//#####################################################################
		#region Layouting

		private int m_height = 10;
		/// <summary>
		/// Shared default for the image slot, also used when ImageSize is set to Size.Empty.
		/// </summary>
		private static System.Drawing.Size m_sDefaultImageSize = new System.Drawing.Size(18,18);
		
		/// <summary>
		/// While AutoHeight is on, any requested height is replaced by the one RefreshGUI computed;
		/// the width passes through. RefreshGUI may set Height again, which re-enters here, and
		/// this stops once Height equals m_height.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
		{
			if(this.m_bAutoHeight)
				height = this.m_height;
			
			
			base.SetBoundsCore (x, y, width, height, specified);
			this.RefreshGUI();
		}

		protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e)
		{
			base.OnLayout (e);
			this.RefreshGUI();
		}

		
		protected void RefreshGUI()
		{
			// Without an image the slot takes no space: its width and height count as 0 and the
			// picture box is hidden.
			int nImageWidth   = this.Image!=null?this.m_stContainerImage.Width:0;
			int nImageHeight  = this.Image!=null?this.m_stContainerImage.Height:0;
			
			this.m_stContainerImage.Visible = (this.Image!=null);

			int nTextX=0;
			int nTextY=0;

			int nBevelX=0;
			int nBevelY=0;

			int nImageX=0;
			int nImageY=0;

			// The content row is as tall as the taller of text and image; for example, text 13 and
			// image 18 give 18.
			int nAreaHeight = System.Math.Max(this.m_stText.Height, nImageHeight);
						
			// Without AutoHeight the current height is kept, except that top and bottom alignment
			// replace it below. The result is applied only when AutoHeight is on.
			int nHeight = m_bAutoHeight?nAreaHeight:this.Height;
				
			// Centered text is centered within the width left after the image: with Width 150,
			// image 18 and text 35, that is (132 - 35) / 2 = 48. Right alignment uses the full
			// width, giving 150 - 35 = 115. Left alignment stays 0 and is raised to the image
			// width further down.
			int nWidth  = this.Width-nImageWidth;

			// Horizontal Text-Position im GUI abhängig vom Anzeige-Modus
			if(	this.m_oTextAlign==System.Drawing.ContentAlignment.MiddleCenter ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.BottomCenter ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.TopCenter)
				nTextX = (int) ((nWidth - this.m_stText.Width)/2.0);

			else if(this.m_oTextAlign==System.Drawing.ContentAlignment.MiddleRight ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.BottomRight ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.TopRight)
				 nTextX = this.Width - this.m_stText.Width;


			// Vertikale Text-Position in Abhängigkeit von der Gesammthöhe des Controls
			nTextY = (int) ((nAreaHeight - this.m_stText.Height)/2.0);
			
			if(nTextY<0)
				nTextY=0;

			// Vertikale und horizontale Positionierung des Bevel, wenn der Text oben angezeigt wird:
			if(	this.m_oTextAlign==System.Drawing.ContentAlignment.TopLeft ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.TopCenter ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.TopRight)
			{
				// Text on top: the bevel sits one bevel height below the content row, and the
				// height covers it. For example, row 18 and bevel 2 put the bevel at 20 and give a
				// height of 22.
				nBevelY= nAreaHeight + this.m_stBevel.Height;
				nHeight = this.m_stBevel.Height + nBevelY;
			}
			// Vertikale und horizontale Positionierung des Bevel, wenn der Text in der Mitte angezeigt wird:
			else if(	this.m_oTextAlign==System.Drawing.ContentAlignment.MiddleLeft ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.MiddleCenter ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.MiddleRight)
			{
				// Text in the middle: the bevel is centered vertically through the row, for
				// example (18 - 2) / 2 = 8, and the height stays as computed above.
				nBevelY = (int) ((nAreaHeight - this.m_stBevel.Height)/2.0);
			}
			//	Vertikale und horizontale Positionierung des Bevel, wenn der Text unten angezeigt wird:
			else if(this.m_oTextAlign==System.Drawing.ContentAlignment.BottomLeft ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.BottomCenter ||
				this.m_oTextAlign==System.Drawing.ContentAlignment.BottomRight)
			{
				// Text at the bottom: the bevel takes the top edge, and image and text move down
				// by its height. For example, 2 + 18 gives a height of 20.
				nBevelY = 0;
				nImageY = nBevelY + this.m_stBevel.Height;
				nTextY += nImageY;
				nHeight = nImageY + nAreaHeight;
			}
			

			// Sichergehen, daß der Text nicht hinter dem Icon geschrieben wird...
			if(nTextX<nImageWidth)
				nTextX = nImageWidth;

			// Und nun endlich die aktuelle Position setzen:

			this.SuspendLayout();

			
			// The border is added on both sides. With a FixedSingle border of width 1 and nHeight
			// 18, m_height becomes 20. SetBoundsCore enforces this value while AutoHeight is on.
			// Mono's SetBounds calls SetBoundsCore even when the height is unchanged (Windows
			// skips it), so an equal height is not set again.
			this.m_height = nHeight+2*this.EffectiveBorderwidth;
			if(this.m_bAutoHeight && this.Height != this.m_height)
					this.Height = this.m_height;
				
			// Control Position setzen:
			this.m_stText.Left = nTextX + this.EffectiveBorderwidth;
			// Every child is shifted inward by the border width, so the frame drawn in OnPaint
			// does not cover it.
			this.m_stText.Top  = nTextY + this.EffectiveBorderwidth;

			this.m_stContainerImage.Left = nImageX+this.EffectiveBorderwidth;
			this.m_stContainerImage.Top  = nImageY+this.EffectiveBorderwidth;

			this.m_stBevel.Left = nBevelX + this.EffectiveBorderwidth;
			this.m_stBevel.Top  = nBevelY + this.EffectiveBorderwidth;
			// The bevel spans the inner width between both borders; for example, 150 - 2 = 148
			// with a 1 pixel border.
			this.m_stBevel.Width = this.Width - 2*this.EffectiveBorderwidth;
			this.ResumeLayout();
			
			
		}

		/// <summary>
		/// BorderWidth counts only with the FixedSingle style; with None it is 0 for positions,
		/// height and pen.
		/// </summary>
		private int EffectiveBorderwidth
		{
			get
			{ 
				int nEffectiveBorderWitdh=0;

				if(this.m_oBorderStyle==System.Windows.Forms.BorderStyle.FixedSingle)
					nEffectiveBorderWitdh=this.m_nBorderWidth;
				
				return nEffectiveBorderWitdh;
			}
		}



		//#####################################################################
		#endregion
		//#####################################################################

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);
			if(this.m_oBorderPen!=null)
				e.Graphics.DrawRectangle(this.m_oBorderPen, this.ClientRectangle);
		}

		//#####################################################################

		private System.Drawing.Pen m_oBorderPen=null;


		private void RefreshBorderPen()
		{

			// The pen is twice the effective width because a pen is centered on the rectangle's
			// edges, so about half of the stroke falls outside the client area.
			if(this.EffectiveBorderwidth>0)
				this.m_oBorderPen = new Pen(this.m_oBorderColor, 2*this.EffectiveBorderwidth);
			else
				this.m_oBorderPen = null;

		}





		//#####################################################################

		private void Control_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clicks on any child are raised as the control's own MouseClick, so handlers on the
			// control fire wherever the user clicks. The arguments pass unchanged, so their
			// coordinates are relative to the clicked child.
			this.OnMouseClick(e);
		}

		private void Control_Click(object sender, System.EventArgs e)
		{
			this.OnClick(e);
		}
	}
}
