/*
 * A user control that pairs a text box with a narrow panel on its right, painted as a folder
 * button, for editing a file path. Clicking the button opens an open-file dialog seeded with the
 * current text, the filter and the existence check, and writes a chosen path back into the text
 * box. The control's height is pinned to the text box height during both bounds setting and
 * layout. Mouse moves over the panel track whether the pointer is on the button and repaint it
 * when that changes. The BeforeSelectFileDialog and AfterSelectFileDialog events bracket the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors
{
  internal class cFileItemControl : UserControl
  {
		private static Image g_OpenFolderImage = LORVETEC.Utils.GUI.Properties.Resources.FolderOpened;

		private string m_sFilter = "";
		private bool m_bFileMustExist;
		private Rectangle m_oSelectRect = Rectangle.Empty;
		private bool m_bOverSelectButton;
		private IContainer components;
		private cTabTextBox m_edText;
		private cPanelEx m_stButtons;
		public cFileItemControl()
		{
			InitializeComponent();
		}
		public string FileName
		{
			get
			{
				return this.m_edText.Text;
			}
			set
			{
				this.m_edText.Text = value;
			}
		}
		public string Filter
		{
			get
			{
				return this.m_sFilter;
			}
			set
			{
				this.m_sFilter = value;
			}
		}
		public bool FileMustExist
		{
			get
			{
				return this.m_bFileMustExist;
			}
			set
			{
				this.m_bFileMustExist = value;
			}
		}
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// The requested height is replaced by the text box height, so callers can't make the
			// control taller or shorter. The button rectangle is recomputed afterwards because it
			// depends on the new Height.
			base.SetBoundsCore(x, y, width, this.m_edText.Height, specified);
			this.CalculateButtonsRects();
		}
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			this.Height = this.m_edText.Height;
		}
		private void m_stButtons_MouseClick(object sender, MouseEventArgs e)
		{
			// This acts only if the last mouse move found the pointer inside the button rectangle.
			if (this.m_bOverSelectButton)
			{
				this.OnBeforeSelectFileDialog();
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = this.m_sFilter;
				dialog.FileName = this.FileName;
				dialog.CheckFileExists = this.m_bFileMustExist;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// Cancelling leaves FileName unchanged, but AfterSelectFileDialog is still
					// raised.
					this.FileName = dialog.FileName;
				}
				this.OnAfterSelectFileDialog();
			}
		}
		private void m_stButtons_MouseMove(object sender, MouseEventArgs e)
		{
			// Capturing the mouse keeps MouseMove events arriving after the pointer leaves the
			// panel, so the hover flag can be cleared. Capture is released below once the point
			// falls outside the panel.
			if (!this.m_stButtons.Capture)
			{
				this.m_stButtons.Capture = true;
			}
			bool newFlag = this.OverSelectButton(this.m_stButtons.PointToScreen(e.Location));
			if (newFlag != this.m_bOverSelectButton)
			{
				// The panel is repainted only when the hover state flips, not on every move.
				this.m_stButtons.Invalidate();
			}
			this.m_bOverSelectButton = newFlag;
			if (!this.m_stButtons.ClientRectangle.Contains(e.Location))
			{
				this.m_stButtons.Capture = false;
			}
		}
		private void m_stButtons_MouseLeave(object sender, EventArgs e)
		{
			this.m_bOverSelectButton = false;
			this.m_stButtons.Capture = false;
		}
		private void m_stButtons_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawButton(e.Graphics, this.m_oSelectRect, ButtonState.Flat);
			DrawingUtils.DrawCenteredImage(e.Graphics, g_OpenFolderImage, this.m_oSelectRect);
			if (this.m_bOverSelectButton)
			{
				DrawingUtils.DrawSelectionFrame(e.Graphics, this.m_oSelectRect, this.PointToScreen(this.m_stButtons.Location));
			}
		}
		private bool OverSelectButton(Point oScreenPoint)
		{
			Point oPoint = m_stButtons.PointToClient(oScreenPoint);
			return this.m_oSelectRect.Contains(oPoint);
		}
		private void CalculateButtonsRects()
		{
			// The button covers the whole panel width and the control's height, for example 21
			// pixels wide as set in the designer.
			int width = m_stButtons.Width;

			// select button
			this.m_oSelectRect = new Rectangle(0, 0, width, this.Height);
		}
		public event EventHandler BeforeSelectFileDialog;
		protected virtual void OnBeforeSelectFileDialog()
		{
			if (BeforeSelectFileDialog != null)
			{
				// The handler receives null as its event arguments, so handlers should not read e.
				BeforeSelectFileDialog(this, null);
			}
		}
		public event EventHandler AfterSelectFileDialog;
		protected virtual void OnAfterSelectFileDialog()
		{
			if (AfterSelectFileDialog != null)
			{
				AfterSelectFileDialog(this, null);
			}
		}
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
			this.m_edText = new LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors.cTabTextBox();
			this.m_stButtons = new LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors.cPanelEx();
			this.SuspendLayout();
			// 
			// m_edText
			// 
			this.m_edText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_edText.Location = new System.Drawing.Point(0, 0);
			this.m_edText.Name = "m_edText";
			this.m_edText.Size = new System.Drawing.Size(244, 20);
			this.m_edText.TabIndex = 0;
			// 
			// m_stButtons
			// 
			this.m_stButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_stButtons.Location = new System.Drawing.Point(244, 0);
			this.m_stButtons.Name = "m_stButtons";
			this.m_stButtons.Size = new System.Drawing.Size(21, 21);
			this.m_stButtons.TabIndex = 2;
			this.m_stButtons.MouseLeave += new System.EventHandler(this.m_stButtons_MouseLeave);
			this.m_stButtons.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_stButtons_MouseMove);
			this.m_stButtons.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_stButtons_MouseClick);
			this.m_stButtons.Paint += new System.Windows.Forms.PaintEventHandler(this.m_stButtons_Paint);
			// 
			// cFileItemControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_edText);
			this.Controls.Add(this.m_stButtons);
			this.Name = "cFileItemEditor";
			this.Size = new System.Drawing.Size(265, 21);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
