/*
 * Shows any control as a drop-down popup by hosting it in a single ToolStripControlHost, with no
 * padding or margins, so the popup and its content share one size. The content is fixed to the
 * popup's size in both directions, and its Region is copied onto the popup so that shaped content
 * gives a shaped popup. Show places the popup under the parent control and moves it to stay inside
 * the screen's working area. The popup owns the content: disposing either one disposes the other,
 * and opening is cancelled once the content is gone.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
namespace LORVETEC.Utils.GUI.CommonControls
{
    public class cPopupControl : ToolStripDropDown
    {
        private bool m_bFocusOnOpen = true;
        private System.ComponentModel.IContainer components;
        private Control m_oContent;

        public Control Content
        {
            get
            {
                return m_oContent;
            }
        }
        public bool FocusOnOpen
        {
            get
            {
                return m_bFocusOnOpen;
            }
            set
            {
                m_bFocusOnOpen = value;
            }
        }
        public cPopupControl(Control oContent)
        {
            m_oContent = oContent;

            InitializeComponent();

            // With AutoSize on, the drop-down would resize itself around the host; here the
            // popup's size comes from the content.
            this.AutoSize = false; //avoid resizing of the content control
            ToolStripControlHost oHost = new ToolStripControlHost(oContent);

            this.Padding = this.Margin = oHost.Padding = oHost.Margin = new Padding(0);

            // Setting the minimum and maximum to the current size stops the host from stretching
            // or shrinking the content.
            oContent.MinimumSize = oContent.Size;
            oContent.MaximumSize = oContent.Size;
            this.Size = oContent.Size;
            oContent.Location = new Point(0, 0);

            this.Items.Add(oHost);
            // Disposing the content also closes out the popup, so no empty drop-down is left
            // behind.
            oContent.Disposed += delegate
            {
                this.Dispose();
            };
            oContent.RegionChanged += delegate
            {
                this.UpdateRegion();
            };
            this.UpdateRegion();
        }

        protected void UpdateRegion()
        {
            // The old region is disposed before it is replaced; a clone is used so that the popup
            // never shares the content's Region object.
            if (this.Region != null)
            {
                this.Region.Dispose();
                this.Region = null;
            }
            if (m_oContent.Region != null)
            {
                this.Region = m_oContent.Region.Clone();
            }
        }

        public void Show(Control oParentControl)
        {
            Point oAbsolutePos = oParentControl.PointToScreen(new Point(oParentControl.ClientRectangle.Left, oParentControl.ClientRectangle.Bottom));
            Rectangle workingArea = Screen.FromControl(oParentControl).WorkingArea;

            // Example: with a working area right edge of 1920, a popup 300 wide at X 1700 moves to
            // X 1620.
            if (oAbsolutePos.X + this.Size.Width > workingArea.Right)
            {
                oAbsolutePos.X = workingArea.Right - this.Size.Width;
            }

            if (oAbsolutePos.Y + this.Size.Height > workingArea.Bottom)
            {
                // Flipped above the parent: subtracting the popup height plus the parent's height
                // from its bottom edge puts the popup's bottom at the parent's top.
                oAbsolutePos.Y = oAbsolutePos.Y - (this.Size.Height + oParentControl.ClientRectangle.Height);

            }
            // base.Show takes a point relative to the parent, so the screen point is converted
            // back.
            Point oRelativePos = oParentControl.PointToClient(oAbsolutePos);

            base.Show(oParentControl, oRelativePos, ToolStripDropDownDirection.BelowRight);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Keeps the content exactly the popup's size whenever the popup is resized.
            m_oContent.MinimumSize = this.Size;
            m_oContent.MaximumSize = this.Size;
            m_oContent.Size = this.Size;
            m_oContent.Location = new Point(0, 0);
            base.OnSizeChanged(e);
        }

        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            if (this.m_oContent.IsDisposed || this.m_oContent.Disposing)
            {
                e.Cancel = true;
                return;
            }
            this.UpdateRegion();
            base.OnOpening(e);
        }
        protected override void OnOpened(EventArgs e)
        {
            if (m_bFocusOnOpen)
                this.m_oContent.Focus();
            base.OnOpened(e);
        }
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_oContent != null)
                {
                    // The hosted content is disposed here too, and the field is cleared so that
                    // later calls cannot reach it.
                    m_oContent.Dispose();
                    m_oContent = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
