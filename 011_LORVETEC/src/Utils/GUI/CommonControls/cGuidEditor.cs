/*
 * Provides a text box for editing a Guid, with a panel of two buttons that appears on hover: one
 * rewrites the typed text in braced form and one inserts a fresh Guid. The panel and the narrow
 * "..." label take turns: entering the label shows the panel, and leaving the panel brings the
 * label back. Mouse moves over the panel track which half the pointer is over and repaint only
 * when that changes; a click acts on the half last tracked. The control's height follows the text
 * box, and the button halves are recomputed whenever its bounds are set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Utils.GUI.Properties;
using LORVETEC.Utils.GUI;

namespace LORVETEC.Utils.GUI.CommonControls
{
    public partial class cGuidEditor : UserControl
    {
        public cGuidEditor()
        {
            InitializeComponent();
        }

        #region Public properties

        public Guid Value
        {
            get { return TextUtils.GetGuidFromString(m_edText.Text); }
            // Writes the Guid in its default hyphenated form wrapped in braces.
            set { m_edText.Text = "{" + value.ToString() + "}"; }
        }

        [DefaultValue(true)]
        public bool AutoHideButtonsPanel
        {
            get { return m_bAutoHideButtonsPanel; }
            set { m_bAutoHideButtonsPanel = value; this.ButtonsPanelVisible = value; }
        }

        public override string Text
        {
            get { return m_edText.Text; }
            set { m_edText.Text = value; }
        }

        #endregion

        #region Public methods

        public void ValidateValue()
        {
            // Parses the current text and writes it back through the setter, so the text ends up
            // in the braced form.
            Value = Value;
        }
        #endregion

        #region Private properties

        private bool ButtonsPanelVisible
        {
            get { return m_stButtons.Visible; }
            // Exactly one of the button panel and the expand label is visible at a time.
            set { m_stButtons.Visible = value; m_stExpandButtons.Visible = !value; }
        }

        #endregion

        #region Private methods

        private void m_stButtons_MouseLeave(object sender, EventArgs e)
        {
            this.ButtonsPanelVisible = false;
        }
        private void m_stExpandButtons_MouseEnter(object sender, EventArgs e)
        {
            this.ButtonsPanelVisible = true;
        }
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Ignores the requested height and uses the text box's height, then recomputes the
            // button halves for the new size.
            base.SetBoundsCore(x, y, width, m_edText.Height, specified);
            CalculateButtonsRects();
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            this.Height = m_edText.Height;
        }
        private void m_stButtons_MouseClick(object sender, MouseEventArgs e)
        {
            // Acts on the hover state recorded by the last mouse move rather than testing the
            // click point.
            if (m_bOverNewButton == true)
            {
                this.Value = Guid.NewGuid();
            }
            else if (m_bOverValidateButton == true)
            {
                this.ValidateValue();
            }
        }
        private void m_stButtons_MouseMove(object sender, MouseEventArgs e)
        {
            // The pointer position is taken to screen coordinates and back into the panel's client
            // space before hit-testing.
            bool b = OverNewButton(m_stButtons.PointToScreen(e.Location));
            bool val = OverValidateButton(m_stButtons.PointToScreen(e.Location));

            // State is compared before it is stored, so the panel is repainted only when the
            // hovered button changes.
            if (b != m_bOverNewButton || val != m_bOverValidateButton) m_stButtons.Invalidate();

            m_bOverNewButton = b;
            m_bOverValidateButton = val;
        }
        private void m_stButtons_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawButton(e.Graphics, m_oValidateRect, ButtonState.Flat);
            DrawingUtils.DrawCenteredImage(e.Graphics, cGuidEditor.g_oCheckImage, m_oValidateRect);
            if (m_bOverValidateButton == true) DrawingUtils.DrawSelectionFrame(e.Graphics, m_oValidateRect, this.PointToScreen(m_stButtons.Location));

            ControlPaint.DrawButton(e.Graphics, m_oNewRect, ButtonState.Flat);
            DrawingUtils.DrawCenteredImage(e.Graphics, cGuidEditor.g_oNewImage, m_oNewRect);
            if (m_bOverNewButton == true) DrawingUtils.DrawSelectionFrame(e.Graphics, m_oNewRect, this.PointToScreen(m_stButtons.Location));
        }
        private bool OverNewButton(Point oScreenPoint)
        {
            Point pnt = m_stButtons.PointToClient(oScreenPoint);
            return (m_oNewRect.Contains(pnt));
        }
        private bool OverValidateButton(Point oScreenPoint)
        {
            Point pnt = m_stButtons.PointToClient(oScreenPoint);
            return (m_oValidateRect.Contains(pnt));
        }
        private void CalculateButtonsRects()
        {
            int iWidth = m_stButtons.Width;
            // Splits the panel width into two halves. Example: width 44 gives validate at 0–21 and
            // new at 22–43, while width 45 gives two halves of 22 starting at 0 and 23.
            m_oValidateRect = new Rectangle(0, 0, iWidth / 2, this.Height);
            m_oNewRect = new Rectangle(iWidth - m_oValidateRect.Width, 0, iWidth / 2, this.Height);
        }

        #endregion

        #region Private variables
        /// <summary>
        /// The images are loaded once and shared by every instance.
        /// </summary>
        private static Image g_oCheckImage = Resources.Tick4;
        private static Image g_oNewImage = Resources.NewGuidSmall;

        private bool m_bOverNewButton;
        private bool m_bOverValidateButton;

        private Rectangle m_oValidateRect = Rectangle.Empty;
        private Rectangle m_oNewRect = Rectangle.Empty;
        private bool m_bAutoHideButtonsPanel = true;
        #endregion
    }
}
