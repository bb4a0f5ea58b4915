/*
 * Turns a panel into a pop-out: when the mouse enters it, it detaches into a floating top-level
 * tool window of TopmostSize at the same screen spot, and on leaving it goes back to its parent
 * with its saved bounds, anchor and dock. m_oDefWindowPos holds the saved bounds and doubles as
 * the "currently popped out" flag, which is how repeated enter and leave events from child
 * controls are ignored. Mouse events of children, grandchildren and all other controls under the
 * parent are routed back into the panel's own enter and leave logic. ShowTopmost and HideTopmost
 * force the pop-out open and closed, with an optional close box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Win32 = LORVETEC.Graphics.Win32;

namespace LORVETEC.Controls
{
    class TopmostPanel : System.Windows.Forms.Panel
    {
        #region Variables declarations
        /// <summary>
        /// Win32 SetWindowPos flag that skips repainting; it is combined with the wrapper's no-size
        /// and no-move flags.
        /// </summary>
        private const int SWP_NOREDRAW = 0x0008;

        /// <summary>
        /// Rectangle.Empty means docked in the parent; any other value is the bounds to restore on
        /// leave.
        /// </summary>
        Rectangle m_oDefWindowPos = Rectangle.Empty;
        AnchorStyles m_oDefAncrStyle;
        DockStyle m_oDefDockStyle;
        Size m_oTopmostSize = new Size();
        /// <summary>
        /// Set by ShowTopmost: skips the TopmostSize check on enter and blocks every ordinary leave
        /// until HideTopmost clears it.
        /// </summary>
        bool m_bForceMouseEnter = false;
        PictureBox pctCloseWnd;
        #endregion


        public TopmostPanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "TopmostPanel";
        }

        #region Properties
        [Browsable(true)]
        [Description("Obtiene o establece el ancho y el alto del control en modo TOP_MOST")]
        public Size TopmostSize
        {
            get
            {
                return m_oTopmostSize;
            }
            set
            {
                m_oTopmostSize = value;
            }
        }
        #endregion

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!this.DesignMode)
            {
                // The null check creates the close box only once, even if the handle is created
                // again.
                if (pctCloseWnd == null)
                {
                    pctCloseWnd = new PictureBox();
                    pctCloseWnd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    pctCloseWnd.Cursor = Cursors.Hand;
                    pctCloseWnd.Size = new Size(12, 12);
                    // A 12 px box at Width - 16 leaves a 4 px right margin, and the Top | Right
                    // anchor keeps it in the corner when the panel is resized to TopmostSize.
                    pctCloseWnd.Location = new Point(this.Width - 16, 0);
                    pctCloseWnd.Name = "pctCloseWnd";
                    pctCloseWnd.TabStop = false;
                    pctCloseWnd.Visible = false;
                    pctCloseWnd.Click += new System.EventHandler(pctCloseWnd_Click);
                    pctCloseWnd.Paint += new System.Windows.Forms.PaintEventHandler(pctCloseWnd_Paint);
                    this.SuspendLayout();
                    this.Controls.Add(pctCloseWnd);
                    this.ResumeLayout(false);
                }

                // Only two levels are subscribed (children and their children), so moving between
                // them is not taken as leaving the panel.
                foreach (Control oControl in this.Controls)
                {
                    oControl.MouseEnter += new EventHandler(control_MouseEnter);
                    oControl.MouseLeave += new EventHandler(control_MouseLeave);
                    foreach (Control oChildControl in oControl.Controls)
                    {
                        oChildControl.MouseEnter += new EventHandler(control_MouseEnter);
                        oChildControl.MouseLeave += new EventHandler(control_MouseLeave);
                    }
                }
                this.ApplyBrotherMouseEnterHandler(this.Parent);
            }
        }

        #region Event handlers and overrides

        protected override void OnMouseEnter(EventArgs e)
        {
            // While forced open and already popped out, entering again has nothing to do.
            if ((this.DesignMode) ||
                (!this.Visible) ||
                (m_bForceMouseEnter && m_oDefWindowPos != Rectangle.Empty))
            {
                base.OnMouseEnter(e);
                return;
            }

            if (m_oDefWindowPos == Rectangle.Empty)
            {//avoids multiple enters from child controls
                if (m_bForceMouseEnter == false &&
                    m_oTopmostSize.IsEmpty == false)
                {

                    // Example: with TopmostSize 200x100 and a panel already 200x120, the panel
                    // does not pop out, because it would not grow.
                    if (this.Size.Width >= m_oTopmostSize.Width &&
                        this.Size.Height >= m_oTopmostSize.Height)
                    {
                        return;
                    }
                }

                this.SuspendLayout();
                this.Visible = false;

                // Saved before the anchor and dock are changed, so that OnMouseLeave can restore
                // them exactly.
                m_oDefWindowPos = this.Bounds;
                m_oDefAncrStyle = this.Anchor;
                m_oDefDockStyle = this.Dock;

                // Bottom and right anchors, and left or right docking, are removed so that the
                // parent's layout does not stretch or move the panel while it is detached.
                this.Anchor &= ~(AnchorStyles.Bottom | AnchorStyles.Right);
                this.Dock &= ~(DockStyle.Left | DockStyle.Right);
                // The screen point is taken while the panel still has its parent; after
                // SetParent(NULL) a top-level window's Location is in screen coordinates.
                Point oLocation = this.Parent.PointToScreen(this.Location);
                Size oSize = this.SafeTopmostSize;

                IntPtr oHandle = this.Handle;

                Win32.Win32.SetParent(oHandle, IntPtr.Zero);
                Win32.Win32.SetWindowPos(oHandle, 0, 0, 0, 0, 0, Win32.Win32.SWP_NOSIZE | Win32.Win32.SWP_NOMOVE | SWP_NOREDRAW);
                this.Location = oLocation;
                this.Size = oSize;

                // WS_EX_TOOLWINDOW keeps the floating window off the taskbar.
                int iExStyle = Win32.Win32.GetWindowLong(oHandle, Win32.Win32.GWL_EXSTYLE);
                iExStyle |= Win32.Win32.WS_EX_TOOLWINDOW;

                Win32.Win32.SetWindowLong(oHandle, Win32.Win32.GWL_EXSTYLE, iExStyle);

                this.ResumeLayout(true);
                this.Visible = true;
                base.OnMouseEnter(e);
            }
        }

        protected void OnMouseLeave(EventArgs e, bool bForceMouseLeave)
        {
            // While forced open, leaves are ignored; HideTopmost clears the flag before calling
            // in.
            if (this.DesignMode ||
                (!this.Visible) ||
                (m_bForceMouseEnter))
            {
                base.OnMouseLeave(e);
                return;
            }

            if (m_oDefWindowPos != Rectangle.Empty)
            {//avoids multiple leaves from child controls

                // Leaves that are not forced only count near the edge. Example: on a 100x50 panel,
                // a pointer at client point (98, 20) is at the border.
                if (bForceMouseLeave || MousePositionAtBorder)
                {
                    Rectangle oBounds = m_oDefWindowPos;
                    // Cleared first, so that nested or repeated leave events find nothing to
                    // restore.
                    m_oDefWindowPos = Rectangle.Empty;

                    //Disposing the control does not work right
                    //it gives an error calling base.OnMouseLeave()
                    //due to SetParent(IntPtr.Zero);
                    bool bWasVisible = this.Visible;
                    this.Visible = false;

                    this.SuspendLayout();

                    //restore last window position
                    Win32.Win32.SetParent(this.Handle, this.Parent.Handle);
                    this.SetBounds(oBounds.Left, oBounds.Top, oBounds.Width, oBounds.Height);

                    this.Anchor = m_oDefAncrStyle;
                    this.Dock = m_oDefDockStyle;
                    if (bWasVisible)
                    {
                        this.Visible = true;
                    }

                    this.ResumeLayout(true);
                    base.OnMouseLeave(e);

                    // The main window is repainted to clear what the floating window covered.
                    Control oParent = Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                    if (oParent != null)
                    {
                        oParent.Refresh();
                    }
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.OnMouseLeave(e, false);
        }

        public void ShowTopmost(bool bShowCloseWnd)
        {
            // With the flag set and no saved bounds, OnMouseEnter pops out without the TopmostSize
            // check.
            this.m_bForceMouseEnter = true;
            this.Visible = true;
            pctCloseWnd.Visible = bShowCloseWnd;
            // A synthetic mouse move at client point (1, 1) goes through the control's own mouse
            // handling, not a direct OnMouseEnter call.
            Win32.Win32.SendMessage(this.Handle, Win32.Win32.WM_MOUSEMOVE, 0, Win32.Win32.MAKELONG(1, 1));
        }

        public void ShowTopmost()
        {
            this.ShowTopmost(false);
        }

        public void HideTopmost()
        {
            // Cleared before the forced leave, because OnMouseLeave returns early while the flag
            // is set.
            this.m_bForceMouseEnter = false;
            this.OnMouseLeave(new EventArgs(), true);
            this.Visible = false;
        }

        private void control_MouseEnter(object sender, EventArgs e)
        {
            if ((sender != null) && (sender is Control) && this.Visible)
            {
                ((Control)sender).Select();
                ((Control)sender).Focus();
            }
            this.OnMouseEnter(e);
        }

        private void control_MouseLeave(object sender, EventArgs e)
        {
            this.OnMouseLeave(e);
        }

        //A condition in the TopmostComboBox was not detected until we thought of the
        //possibility of the mouse arrives to the control while it was out of the form
        private void topLevelControl_MouseLeave(object sender, EventArgs e)
        {
            // Entering any other control under the parent forces the panel back unless the pointer
            // is over it; this covers a pointer that reaches the form from outside without passing
            // the panel's edge.
            Point oMousePoint = this.PointToClient(MousePosition);
            if (this.Bounds.Contains(oMousePoint) == false)
            {
                this.OnMouseLeave(e, true);
            }
        }
        #endregion



        /// <summary>
        /// A zero or negative dimension in TopmostSize falls back to the current bounds. Example:
        /// TopmostSize (0, 200) on a 150x40 panel gives 150x200.
        /// </summary>
        private Size SafeTopmostSize
        {
            get
            {
                int iWidth, iHeight;
                if (m_oTopmostSize.Width <= 0)
                {
                    Rectangle oRect = this.Bounds;
                    iWidth = oRect.Width;
                }
                else
                {
                    iWidth = m_oTopmostSize.Width;
                }
                iHeight = (m_oTopmostSize.Height <= 0) ? this.Bounds.Height : m_oTopmostSize.Height;
                return new Size(iWidth, iHeight);
            }
        }

        /// <summary>
        /// True within 2 px of any side, or outside the panel.
        /// </summary>
        private bool MousePositionAtBorder
        {
            get
            {
                Point oMousePos = this.PointToClient(MousePosition);
                if ((oMousePos.X <= 2) ||
                    (oMousePos.Y <= 2) ||
                    (oMousePos.X >= this.Size.Width - 2) ||
                    (oMousePos.Y >= this.Size.Height - 2))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Recurses through the given control and all its descendants, but stops at this panel, so
        /// its own subtree gets no forced-leave handler.
        /// </summary>
        private void ApplyBrotherMouseEnterHandler(Control oControl)
        {
            if ((oControl != null) && (oControl != this))
            {
                oControl.MouseEnter += new EventHandler(topLevelControl_MouseLeave);

                foreach (Control oTreeControl in oControl.Controls)
                {
                    ApplyBrotherMouseEnterHandler(oTreeControl);
                }
            }
        }

        void pctCloseWnd_Paint(object sender, PaintEventArgs e)
        {
            // The close box is drawn as a checked check box glyph over its whole client area.
            ControlPaint.DrawCheckBox(e.Graphics, this.pctCloseWnd.ClientRectangle, ButtonState.Checked);
        }

        void pctCloseWnd_Click(object sender, EventArgs e)
        {
            this.HideTopmost();
        }
    }
}
