/*
 * A progress window that reports long-running work either as an overall bar plus an item bar with
 * a message box, or as one bar with one label. Each property writes to the controls once the
 * window handle exists. Before that, values are kept in the fields below, and changed messages are
 * echoed to the console instead. OnPercentDone turns an index and a total count into a percentage,
 * updating less often for large counts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine {
	public class cGpcProgressDlg : System.Windows.Forms.Form {
		private System.Windows.Forms.TextBox txtMessages;
		private System.Windows.Forms.ProgressBar prgMainPercentDone;
		private System.Windows.Forms.ProgressBar prgItemPercentDone;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.GroupBox frmFrame;
		private System.Windows.Forms.TextBox lblMainMessage;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Fallback store used only while no window handle exists. Setters write here and getters
        /// read back from here until the handle is created.
        /// </summary>
        private int m_iCnsPercentDone;
        private int m_iCnsMainPercentDone;
        private string m_sCnsMessage = String.Empty;
        private string m_sCnsMainMessage = String.Empty;

		public cGpcProgressDlg(bool bDoTopmost) {
            LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
			InitializeComponent();
			this.TopMost = bDoTopmost;
		}

		/// <summary>
		/// Single-progress mode hides the item bar and the message box. Message and PercentDone
		/// test txtMessages.Visible, so in this mode they go to the main label and the main bar
		/// instead.
		/// </summary>
		public cGpcProgressDlg(bool bSingleProgress, bool bDoTopmost) {
            LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
            InitializeComponent();
            this.TopMost = bDoTopmost;
            if (bSingleProgress) {
                this.StartPosition = FormStartPosition.CenterScreen;
                this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                this.Size = new Size(this.Width, 112);
                this.prgItemPercentDone.Visible = this.txtMessages.Visible = false;
                this.frmFrame.Size = new Size(296, 40);
            }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cGpcProgressDlg));
			this.frmFrame = new System.Windows.Forms.GroupBox();
			this.prgItemPercentDone = new System.Windows.Forms.ProgressBar();
			this.prgMainPercentDone = new System.Windows.Forms.ProgressBar();
			this.txtMessages = new System.Windows.Forms.TextBox();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblMainMessage = new System.Windows.Forms.TextBox();
			this.frmFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// frmFrame
			// 
			this.frmFrame.AccessibleDescription = resources.GetString("frmFrame.AccessibleDescription");
			this.frmFrame.AccessibleName = resources.GetString("frmFrame.AccessibleName");
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("frmFrame.Anchor")));
			this.frmFrame.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frmFrame.BackgroundImage")));
			this.frmFrame.Controls.Add(this.prgItemPercentDone);
			this.frmFrame.Controls.Add(this.prgMainPercentDone);
			this.frmFrame.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("frmFrame.Dock")));
			this.frmFrame.Enabled = ((bool)(resources.GetObject("frmFrame.Enabled")));
			this.frmFrame.Font = ((System.Drawing.Font)(resources.GetObject("frmFrame.Font")));
			this.frmFrame.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("frmFrame.ImeMode")));
			this.frmFrame.Location = ((System.Drawing.Point)(resources.GetObject("frmFrame.Location")));
			this.frmFrame.Name = "frmFrame";
			this.frmFrame.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("frmFrame.RightToLeft")));
			this.frmFrame.Size = ((System.Drawing.Size)(resources.GetObject("frmFrame.Size")));
			this.frmFrame.TabIndex = ((int)(resources.GetObject("frmFrame.TabIndex")));
			this.frmFrame.TabStop = false;
			this.frmFrame.Text = resources.GetString("frmFrame.Text");
			this.oToolTip.SetToolTip(this.frmFrame, resources.GetString("frmFrame.ToolTip"));
			this.frmFrame.Visible = ((bool)(resources.GetObject("frmFrame.Visible")));
			// 
			// prgItemPercentDone
			// 
			this.prgItemPercentDone.AccessibleDescription = resources.GetString("prgItemPercentDone.AccessibleDescription");
			this.prgItemPercentDone.AccessibleName = resources.GetString("prgItemPercentDone.AccessibleName");
			this.prgItemPercentDone.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("prgItemPercentDone.Anchor")));
			this.prgItemPercentDone.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("prgItemPercentDone.BackgroundImage")));
			this.prgItemPercentDone.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("prgItemPercentDone.Dock")));
			this.prgItemPercentDone.Enabled = ((bool)(resources.GetObject("prgItemPercentDone.Enabled")));
			this.prgItemPercentDone.Font = ((System.Drawing.Font)(resources.GetObject("prgItemPercentDone.Font")));
			this.prgItemPercentDone.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("prgItemPercentDone.ImeMode")));
			this.prgItemPercentDone.Location = ((System.Drawing.Point)(resources.GetObject("prgItemPercentDone.Location")));
			this.prgItemPercentDone.Name = "prgItemPercentDone";
			this.prgItemPercentDone.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("prgItemPercentDone.RightToLeft")));
			this.prgItemPercentDone.Size = ((System.Drawing.Size)(resources.GetObject("prgItemPercentDone.Size")));
			this.prgItemPercentDone.TabIndex = ((int)(resources.GetObject("prgItemPercentDone.TabIndex")));
			this.prgItemPercentDone.Text = resources.GetString("prgItemPercentDone.Text");
			this.oToolTip.SetToolTip(this.prgItemPercentDone, resources.GetString("prgItemPercentDone.ToolTip"));
			this.prgItemPercentDone.Visible = ((bool)(resources.GetObject("prgItemPercentDone.Visible")));
			// 
			// prgMainPercentDone
			// 
			this.prgMainPercentDone.AccessibleDescription = resources.GetString("prgMainPercentDone.AccessibleDescription");
			this.prgMainPercentDone.AccessibleName = resources.GetString("prgMainPercentDone.AccessibleName");
			this.prgMainPercentDone.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("prgMainPercentDone.Anchor")));
			this.prgMainPercentDone.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("prgMainPercentDone.BackgroundImage")));
			this.prgMainPercentDone.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("prgMainPercentDone.Dock")));
			this.prgMainPercentDone.Enabled = ((bool)(resources.GetObject("prgMainPercentDone.Enabled")));
			this.prgMainPercentDone.Font = ((System.Drawing.Font)(resources.GetObject("prgMainPercentDone.Font")));
			this.prgMainPercentDone.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("prgMainPercentDone.ImeMode")));
			this.prgMainPercentDone.Location = ((System.Drawing.Point)(resources.GetObject("prgMainPercentDone.Location")));
			this.prgMainPercentDone.Name = "prgMainPercentDone";
			this.prgMainPercentDone.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("prgMainPercentDone.RightToLeft")));
			this.prgMainPercentDone.Size = ((System.Drawing.Size)(resources.GetObject("prgMainPercentDone.Size")));
			this.prgMainPercentDone.TabIndex = ((int)(resources.GetObject("prgMainPercentDone.TabIndex")));
			this.prgMainPercentDone.Text = resources.GetString("prgMainPercentDone.Text");
			this.oToolTip.SetToolTip(this.prgMainPercentDone, resources.GetString("prgMainPercentDone.ToolTip"));
			this.prgMainPercentDone.Visible = ((bool)(resources.GetObject("prgMainPercentDone.Visible")));
			// 
			// txtMessages
			// 
			this.txtMessages.AcceptsReturn = true;
			this.txtMessages.AccessibleDescription = resources.GetString("txtMessages.AccessibleDescription");
			this.txtMessages.AccessibleName = resources.GetString("txtMessages.AccessibleName");
			this.txtMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtMessages.Anchor")));
			this.txtMessages.AutoSize = ((bool)(resources.GetObject("txtMessages.AutoSize")));
			this.txtMessages.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtMessages.BackgroundImage")));
			this.txtMessages.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtMessages.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtMessages.Dock")));
			this.txtMessages.Enabled = ((bool)(resources.GetObject("txtMessages.Enabled")));
			this.txtMessages.Font = ((System.Drawing.Font)(resources.GetObject("txtMessages.Font")));
			this.txtMessages.ForeColor = System.Drawing.SystemColors.ControlText;
			this.txtMessages.HideSelection = false;
			this.txtMessages.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtMessages.ImeMode")));
			this.txtMessages.Location = ((System.Drawing.Point)(resources.GetObject("txtMessages.Location")));
			this.txtMessages.MaxLength = ((int)(resources.GetObject("txtMessages.MaxLength")));
			this.txtMessages.Multiline = ((bool)(resources.GetObject("txtMessages.Multiline")));
			this.txtMessages.Name = "txtMessages";
			this.txtMessages.PasswordChar = (char)(resources.GetObject("txtMessages.PasswordChar"));
			this.txtMessages.ReadOnly = true;
			this.txtMessages.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtMessages.RightToLeft")));
			this.txtMessages.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtMessages.ScrollBars")));
			this.txtMessages.Size = ((System.Drawing.Size)(resources.GetObject("txtMessages.Size")));
			this.txtMessages.TabIndex = ((int)(resources.GetObject("txtMessages.TabIndex")));
			this.txtMessages.TabStop = false;
			this.txtMessages.Text = resources.GetString("txtMessages.Text");
			this.txtMessages.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtMessages.TextAlign")));
			this.oToolTip.SetToolTip(this.txtMessages, resources.GetString("txtMessages.ToolTip"));
			this.txtMessages.Visible = ((bool)(resources.GetObject("txtMessages.Visible")));
			this.txtMessages.WordWrap = ((bool)(resources.GetObject("txtMessages.WordWrap")));
			// 
			// lblMainMessage
			// 
			this.lblMainMessage.AccessibleDescription = resources.GetString("lblMainMessage.AccessibleDescription");
			this.lblMainMessage.AccessibleName = resources.GetString("lblMainMessage.AccessibleName");
			this.lblMainMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMainMessage.Anchor")));
			this.lblMainMessage.AutoSize = ((bool)(resources.GetObject("lblMainMessage.AutoSize")));
			this.lblMainMessage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lblMainMessage.BackgroundImage")));
			this.lblMainMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblMainMessage.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.lblMainMessage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMainMessage.Dock")));
			this.lblMainMessage.Enabled = ((bool)(resources.GetObject("lblMainMessage.Enabled")));
			this.lblMainMessage.Font = ((System.Drawing.Font)(resources.GetObject("lblMainMessage.Font")));
			this.lblMainMessage.HideSelection = false;
			this.lblMainMessage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMainMessage.ImeMode")));
			this.lblMainMessage.Location = ((System.Drawing.Point)(resources.GetObject("lblMainMessage.Location")));
			this.lblMainMessage.MaxLength = ((int)(resources.GetObject("lblMainMessage.MaxLength")));
			this.lblMainMessage.Multiline = ((bool)(resources.GetObject("lblMainMessage.Multiline")));
			this.lblMainMessage.Name = "lblMainMessage";
			this.lblMainMessage.PasswordChar = (char)(resources.GetObject("lblMainMessage.PasswordChar"));
			this.lblMainMessage.ReadOnly = true;
			this.lblMainMessage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMainMessage.RightToLeft")));
			this.lblMainMessage.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("lblMainMessage.ScrollBars")));
			this.lblMainMessage.Size = ((System.Drawing.Size)(resources.GetObject("lblMainMessage.Size")));
			this.lblMainMessage.TabIndex = ((int)(resources.GetObject("lblMainMessage.TabIndex")));
			this.lblMainMessage.TabStop = false;
			this.lblMainMessage.Text = resources.GetString("lblMainMessage.Text");
			this.lblMainMessage.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("lblMainMessage.TextAlign")));
			this.oToolTip.SetToolTip(this.lblMainMessage, resources.GetString("lblMainMessage.ToolTip"));
			this.lblMainMessage.Visible = ((bool)(resources.GetObject("lblMainMessage.Visible")));
			this.lblMainMessage.WordWrap = ((bool)(resources.GetObject("lblMainMessage.WordWrap")));
			// 
			// cGpcProgressDlg
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.lblMainMessage);
			this.Controls.Add(this.txtMessages);
			this.Controls.Add(this.frmFrame);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "cGpcProgressDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.TopMost = true;
			this.frmFrame.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

        public string MainMessage {
            get {
                if (!this.IsHandleCreated)
                    return m_sCnsMainMessage;
                return lblMainMessage.Text;
            }
            set {
                if (this.IsHandleCreated) {
                    lblMainMessage.Text = value;
                    // Pumps pending window messages so the new text is painted before the setter
                    // returns.
                    Application.DoEvents();
                } else if (m_sCnsMainMessage != value)
                    Console.WriteLine(m_sCnsMainMessage = value);
            }
        }

        public int MainPercentDone {
            get {
                if (!this.IsHandleCreated)
                    return m_iCnsMainPercentDone;
                return this.prgMainPercentDone.Value;
            }
            set {
                // Only the upper end is clamped. A negative value reaches
                // prgMainPercentDone.Value, and ProgressBar rejects values below its Minimum.
                if (value > 100)
                    value = 100;
                if (this.IsHandleCreated)
                    this.prgMainPercentDone.Value = value;
                else
                    m_iCnsMainPercentDone = value;
            }
        }

        public string Message {
            get {
                if (!this.IsHandleCreated)
                    return m_sCnsMessage;
                // The message box's visibility selects the target: hidden means single-progress
                // mode, so the main label stands in for it.
                if (!txtMessages.Visible)
                    return lblMainMessage.Text;
                return txtMessages.Text;
            }
            set {
                if (this.IsHandleCreated) {
                    if (txtMessages.Visible)
                        txtMessages.Text = value;
                    else
                        lblMainMessage.Text = value;
                    Application.DoEvents();
                } else if (m_sCnsMessage != value)
                    Console.WriteLine(m_sCnsMessage = value);
            }
        }

        public int PercentDone {
            get {
                if (!this.IsHandleCreated)
                    return m_iCnsPercentDone;
                // In single-progress mode the main bar shows the item percentage, matching the
                // setter below.
                if (!txtMessages.Visible)
                    return prgMainPercentDone.Value;
                return prgItemPercentDone.Value;
            }
            set {
                if (value>100)
                    value=100;
                if (this.IsHandleCreated) {
                    if (txtMessages.Visible)
                        prgItemPercentDone.Value = value;
                    else
                        prgMainPercentDone.Value = value;
                } else
                    m_iCnsPercentDone = value;
            }
        }

        public delegate void PercentDoneEventHandler(int iItemDone, int iItemCount);

        /// <summary>
        /// A non-positive total is ignored, which also avoids dividing by zero. Totals under 500
        /// update on every call; larger ones update only on every 50th index. For example, with a
        /// total of 1000, index 150 gives 150 * 100.0 / 1000 = 15, so the bar shows 15 and the
        /// message "15 %", while index 151 makes no change.
        /// </summary>
        public void OnPercentDone(cElement oElement, int index, int itotCount) {
            if (itotCount > 0) {
                if (itotCount < 500 || (index % 50) == 0) {
                    this.PercentDone = (int)(index * 100.0 / itotCount);
                    // The message is built from the PercentDone getter, so it shows whatever the
                    // displayed bar now holds, after clamping.
                    this.Message = this.PercentDone.ToString() + " %";
                }
            }
        }
    }
}
