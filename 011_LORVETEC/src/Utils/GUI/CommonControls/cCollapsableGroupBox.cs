/*
 * A GroupBox whose caption is shown by one of three sibling controls (plain label, check box or
 * radio button) beside a small button that collapses or expands the box. At run time, collapsing
 * moves child controls into a hidden docked panel and shrinks the height. If MinHeight is set,
 * only children reaching below that line are moved. Expanding moves them back and restores the
 * height remembered in m_nOriginalHeight. While collapsed, SetBoundsCore, Height and Size send
 * size requests to that remembered height. Checked drives the Enabled state of the children, and
 * in design mode the box is never physically collapsed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace LORVETEC.Utils.GUI.CommonControls
{
    [DefaultEvent("CollapsedChanged")]
    public class cCollapsableGroupBox : GroupBox
    {
        public enum eMode { Normal, CheckBox, RadioButton }
        public enum eButtonStyle { None, PlusMinus, Arrows }

        const int MIN_TOP_PADDING = 6;

        private string m_sText = "";
        private System.Windows.Forms.Button m_btCollapse = new Button();
        private System.Windows.Forms.Panel m_stMainPanel = new Panel();
        private Control m_oCurrentLabel;
        private System.Windows.Forms.Label m_stLabel = new Label();
        private System.Windows.Forms.CheckBox m_chLabel = new CheckBox();
        private System.Windows.Forms.RadioButton m_rbLabel = new RadioButton();
        private bool m_bCollapsed;
        private bool m_bEnableCollapse = true;
        private eButtonStyle m_oButtonStyle = eButtonStyle.PlusMinus;
        private Image m_oCollapsedImage = LORVETEC.Utils.GUI.Properties.Resources.PlusSimple;
        private Image m_oExpandedImage = LORVETEC.Utils.GUI.Properties.Resources.MinusSimple;
        private int m_nOriginalHeight;
        private int m_nMinHeight = 0;
        private eMode m_oCurrentMode;

        public cCollapsableGroupBox()
        {
            InitializeComponent();
            // The base caption is blanked because the caption controls draw the text. The Text
            // override also always reads as empty.
            base.Text = "";
            //Main panel
            m_stMainPanel.Parent = this;
            m_stMainPanel.Dock = DockStyle.Fill;
            m_stMainPanel.Visible = false;
            //Collapse button
            m_btCollapse.Parent = this;
            m_btCollapse.Left = 5;
            m_btCollapse.Top = 0;
            m_btCollapse.Width = 16;
            m_btCollapse.Height = 16;
            // Both the button and the plain label toggle Collapsed when clicked.
            m_btCollapse.Click += new EventHandler(m_btCheck_OnClick);
            // Focus landing on the button is passed on to m_stLabel.
            m_btCollapse.GotFocus += new EventHandler(m_btCheck_GotFocus);
            m_btCollapse.Cursor = Cursors.Hand;
            //Label
            m_stLabel.Parent = this;
            m_stLabel.Left = m_btCollapse.Right;
            m_stLabel.Top = m_btCollapse.Top;
            m_stLabel.Text = m_sText;
            m_stLabel.AutoSize = false;
            m_stLabel.TextAlign = ContentAlignment.TopLeft;
            m_stLabel.Click += new EventHandler(m_btCheck_OnClick);
            m_stLabel.Cursor = Cursors.Hand;
            //CheckBox
            m_chLabel.Parent = this;
            m_chLabel.Left = m_btCollapse.Right + 2;
            m_chLabel.Top = m_btCollapse.Top;
            m_chLabel.Text = m_sText;
            m_chLabel.AutoSize = false;
            m_chLabel.TextAlign = ContentAlignment.TopLeft;
            // With AutoCheck off, the Click handlers change the state through Checked, so child
            // enablement and CheckedChanged are handled in one place.
            m_chLabel.Click += new EventHandler(m_chLabel_CheckedChanged);
            m_chLabel.AutoCheck = false;
            //RadioButton
            m_rbLabel.Parent = this;
            m_rbLabel.Left = m_btCollapse.Right + 2;
            m_rbLabel.Top = m_btCollapse.Top;
            m_rbLabel.Text = m_sText;
            m_rbLabel.AutoSize = false;
            m_rbLabel.TextAlign = ContentAlignment.TopLeft;
            m_rbLabel.Click += new EventHandler(m_rbLabel_CheckedChanged);
            m_rbLabel.AutoCheck = false;
            //Mode
            Mode = eMode.Normal;
            //Control fit to text
            FitControlToText(m_oCurrentLabel);
            //Checked
            Checked = (Mode == eMode.Normal);
            //Height
            m_nOriginalHeight = Height;
            // m_bCollapsed is preset to true so the assignment below passes the equality guard in
            // Collapsed. That runs the expand path, setting the expanded image and the height
            // captured just above.
            m_bCollapsed = true;
            Collapsed = false;
        }

        /// <summary>
        /// While collapsed at run time, any requested height is replaced by the current collapsed
        /// height. Otherwise the requested height is stored as the height to restore on expand.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (CollapsedInternal)
                height = Height;
            else
                m_nOriginalHeight = height;

            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected void m_btCheck_OnClick(object sender, EventArgs e)
        {
            Collapsed = !m_bCollapsed;
        }

        protected void m_chLabel_CheckedChanged(object sender, EventArgs e)
        {
            // Flips the state itself because the check box's AutoCheck is off.
            Checked = !Checked;
        }

        protected void m_rbLabel_CheckedChanged(object sender, EventArgs e)
        {
            // A click only ever checks the radio button; it never unchecks itself.
            Checked = true;
        }

        private void m_btCheck_GotFocus(object sender, EventArgs e)
        {
            m_stLabel.Focus();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Reapplies the current mode after creation, so caption visibility, button position
            // and image, and text fit are recomputed.
            Mode = m_oCurrentMode;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Any control other than the four caption parts takes the check box's state as
            // Enabled. While collapsed at run time, it is placed in the hidden panel instead of in
            // this box.
            if ((!(e.Control.Equals(m_btCollapse) || e.Control.Equals(m_stLabel) || e.Control.Equals(m_chLabel) || e.Control.Equals(m_rbLabel))))
            {
                e.Control.Enabled = m_chLabel.Checked;
                if (CollapsedInternal)
                    m_stMainPanel.Controls.Add(e.Control);
                else
                    base.OnControlAdded(e);
            }
            else
                base.OnControlAdded(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Reassigning Dock runs the Dock setter, so moving into a cAutoSizePanel forces
            // DockStyle.Top.
            Dock = Dock;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The normal border is painted when expanded or when MinHeight keeps part of the box
            // visible, and the designer also gets a black line at MinHeight. Collapsed in design
            // mode with no MinHeight, nothing is painted.
            if (!m_bCollapsed || m_nMinHeight > 0)
            {
                base.OnPaint(e);
                if (DesignMode && m_nMinHeight > 0)
                {
                    Point oLeft = new Point(0, m_nMinHeight);
                    Point oRight = new Point(Width, m_nMinHeight);
                    e.Graphics.DrawLine(Pens.Black, oLeft, oRight);
                }
            }
            else if (!DesignMode)
            {
                // Draws an etched line at y=6 from the caption's right edge to Width-4. The dark
                // line runs at y=6, the light line goes from y=7 on the left to y=8 at the right
                // end, and a short light vertical stroke at x=Width-4 covers y=6 to y=8.
                Point oLeft = new Point(m_oCurrentLabel.Right, MIN_TOP_PADDING);
                Point oRight = new Point(Width - 4, oLeft.Y);
                e.Graphics.DrawLine(SystemPens.ControlDark, oLeft, oRight);
                oLeft.Y += 1; oRight.Y += 2;
                e.Graphics.DrawLine(SystemPens.ControlLight, oLeft, oRight);
                oLeft.Y -= 1; oLeft.X = oRight.X;
                e.Graphics.DrawLine(SystemPens.ControlLight, oLeft, oRight);
            }
        }

        #region Propiedades

        public override string Text
        {
            get { return ""; }
            // Writes go to CaptionText, so the GroupBox never draws its own caption.
            set { CaptionText = value; }
        }

        [DefaultValue("Collapsable")]
        [Localizable(true)]
        public string CaptionText
        {
            get { return m_sText; }
            set
            {
                m_sText = value;
                // Only the caption control currently shown gets the text here; the other two
                // receive it when Mode switches.
                m_oCurrentLabel.Text = m_sText;
                FitControlToText(m_oCurrentLabel);
            }
        }

        [DefaultValue(false)]
        public bool Collapsed
        {
            get { return m_bCollapsed; }
            set
            {
                // Assigning the current value does nothing and raises no event.
                if (m_bCollapsed == value) return;
                m_bCollapsed = value;
                if (m_bCollapsed)
                    m_btCollapse.Image = m_oCollapsedImage;
                else
                    m_btCollapse.Image = m_oExpandedImage;
                if (!DesignMode)
                {
                    if (m_bCollapsed)
                    {
                        // Children are collected first because setting Parent removes them from
                        // Controls during the enumeration.
                        System.Collections.Generic.List<Control> oControlsList = new System.Collections.Generic.List<Control>();
                        foreach (Control oControl in Controls)
                        {
                            // With MinHeight set, children lying above that line stay in the box
                            // and remain visible.
                            if (ICollapsableChildControl(oControl)) oControlsList.Add(oControl);
                        }
                        foreach (Control oControl in oControlsList)
                        {
                            oControl.Parent = m_stMainPanel;
                        }
                    }
                    else
                    {
                        System.Collections.Generic.List<Control> oControlsList = new System.Collections.Generic.List<Control>();
                        foreach (Control oControl in m_stMainPanel.Controls)
                        {
                            oControlsList.Add(oControl);
                        }
                        foreach (Control oControl in oControlsList)
                        {
                            oControl.Parent = this;
                        }
                    }
                    int nNewHeight = 0;
                    if (m_bCollapsed)
                    {
                        // The expanded height is saved before shrinking. For example, a 16-pixel
                        // button with Margin.Top 3 gives 19, which is raised to 40 if MinHeight is
                        // 40.
                        m_nOriginalHeight = Height;
                        nNewHeight = m_btCollapse.Height + Margin.Top;
                        if (nNewHeight < m_nMinHeight)
                            nNewHeight = m_nMinHeight;
                    }
                    else
                        nNewHeight = m_nOriginalHeight;

                    // Calls base.SetBoundsCore directly because m_bCollapsed is already true, and
                    // the override would otherwise keep the old height.
                    base.SetBoundsCore(Left, Top, Width, nNewHeight, BoundsSpecified.Height);
                }
                // Raised in design mode too, although there the size and children do not change.
                OnCollapsedChanged();
            }
        }

        protected bool CollapsedInternal
        {
            // Design mode is excluded so the designer always works on the full-size box.
            get { return (m_bCollapsed && !DesignMode); }
        }

        [DefaultValue(0)]
        public int MinHeight
        {
            get { return m_nMinHeight; }
            set
            {
                m_nMinHeight = value;
                if (m_nMinHeight < 0) m_nMinHeight = 0;
                // Expanding then collapsing again redoes the child split and height using the new
                // MinHeight. A negative MinHeight is stored as 0.
                if (CollapsedInternal) { Collapsed = false; Collapsed = true; }
                Refresh();
            }
        }

        [DefaultValue(eMode.Normal)]
        public eMode Mode
        {
            get { return m_oCurrentMode; }
            set
            {
                m_oCurrentMode = value;
                // Picks which caption control is current and hides the other two. A value outside
                // the enum keeps the previous caption control.
                if (m_oCurrentMode == eMode.Normal)
                {
                    m_oCurrentLabel = m_stLabel;
                    m_stLabel.Visible = true;
                    m_chLabel.Visible = false;
                    m_rbLabel.Visible = false;
                }
                else if (m_oCurrentMode == eMode.CheckBox)
                {
                    m_oCurrentLabel = m_chLabel;
                    m_stLabel.Visible = false;
                    m_chLabel.Visible = true;
                    m_rbLabel.Visible = false;
                }
                else if (m_oCurrentMode == eMode.RadioButton)
                {
                    m_oCurrentLabel = m_rbLabel;
                    m_stLabel.Visible = false;
                    m_chLabel.Visible = false;
                    m_rbLabel.Visible = true;
                }
                m_oCurrentLabel.Text = m_sText;
                // Reassigning ButtonStyle repositions the new caption control and reloads the
                // button images.
                ButtonStyle = ButtonStyle;
                FitControlToText(m_oCurrentLabel);
            }
        }

        [DefaultValue(eButtonStyle.PlusMinus)]
        public eButtonStyle ButtonStyle
        {
            get { return m_oButtonStyle; }
            set
            {
                m_oButtonStyle = value;
                if (m_oButtonStyle == eButtonStyle.None)
                {
                    m_btCollapse.Visible = false;
                    // With no button style, the caption moves to the button's left edge (5).
                    m_oCurrentLabel.Left = m_btCollapse.Left;
                }
                else
                {
                    m_btCollapse.Visible = m_bEnableCollapse;
                    // With collapse enabled, the caption sits 2 pixels right of the button. For
                    // example, Left 5 plus width 16 gives Right 21, so the caption starts at 23.
                    m_oCurrentLabel.Left = m_bEnableCollapse ? m_btCollapse.Right + 2 : m_btCollapse.Left;
                    if (m_oButtonStyle == eButtonStyle.PlusMinus)
                    {
                        m_oCollapsedImage = LORVETEC.Utils.GUI.Properties.Resources.PlusSimple;
                        m_oExpandedImage = LORVETEC.Utils.GUI.Properties.Resources.MinusSimple;
                    }
                    else
                    {
                        m_oCollapsedImage = LORVETEC.Utils.GUI.Properties.Resources.DoubleDownSimple;
                        m_oExpandedImage = LORVETEC.Utils.GUI.Properties.Resources.DoubleUpSimple;
                    }
                }
                // Refreshes the button image to match the current collapsed state.
                m_btCollapse.Image = m_bCollapsed ? m_oCollapsedImage : m_oExpandedImage;
                Refresh();
            }
        }

        [DefaultValue(true)]
        public bool Checked
        {
            get { return m_chLabel.Checked; }
            set
            {
                // The check box and radio button are both set, so Checked reads the same in every
                // mode. Children still inside the hidden panel are not touched by the loop below.
                bool bWasChecked = Checked;
                m_chLabel.Checked = value;
                m_rbLabel.Checked = value;
                foreach (Control oControl in Controls)
                {
                    if (IsChildControl(oControl))
                        oControl.Enabled = m_chLabel.Checked;
                }
                if (value != bWasChecked)
                {
                    // CheckedChanged fires only on a real change, and never when a radio-mode box
                    // is unchecked.
                    if (!(m_oCurrentMode == eMode.RadioButton && !value))
                        OnCheckedChanged();
                }
            }
        }

        [DefaultValue(false)]
        public bool ThreeState
        {
            get { return m_chLabel.ThreeState; }
            set { m_chLabel.ThreeState = value; }
        }

        [DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            get { return m_chLabel.CheckState; }
            set
            {
                m_chLabel.CheckState = value;
                // Indeterminate does not go through the Checked setter, so child enablement and
                // CheckedChanged are left as they were.
                if (m_chLabel.CheckState == CheckState.Checked) Checked = true;
                else if (m_chLabel.CheckState == CheckState.Unchecked) Checked = false;
            }
        }

        [DefaultValue(true)]
        public bool EnableCollapse
        {
            get { return m_bEnableCollapse; }
            set
            {
                m_bEnableCollapse = value;
                m_btCollapse.Enabled = m_bEnableCollapse;
                m_btCollapse.Visible = m_bEnableCollapse;
                // Moves all three caption controls, not only the current one, so a later Mode
                // change keeps the same position.
                int nLeft = m_bEnableCollapse ? m_btCollapse.Right + 2 : m_btCollapse.Left;
                m_stLabel.Left = nLeft;
                m_chLabel.Left = nLeft;
                m_rbLabel.Left = nLeft;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new int Height
        {
            get { return base.Height; }
            set
            {
                // While collapsed at run time, the value is stored as the height to restore
                // instead of being applied.
                if (CollapsedInternal) m_nOriginalHeight = value;
                else base.Height = value;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                Size oSize = value;
                if (CollapsedInternal)
                {
                    m_nOriginalHeight = value.Height;
                    // The width is applied but the collapsed height is kept, and the requested
                    // height waits for expand.
                    oSize.Height = Height;
                }
                base.Size = oSize;
            }
        }

        [DefaultValue(true)]
        public new bool AutoSize
        {
            get
            {
                // AutoSize always reads true, while any write sets the base AutoSize to false.
                return true;
            }
            set
            {
                base.AutoSize = false;
            }
        }

        [DefaultValue(DockStyle.None)]
        public new DockStyle Dock
        {
            get { return base.Dock; }
            set
            {
                bool bForceDockTop = false;
                // Inside a cAutoSizePanel the box is always docked Top, whatever value was
                // requested.
                if (Parent != null && (Parent is cAutoSizePanel))
                    bForceDockTop = true;

                if (bForceDockTop)
                    base.Dock = DockStyle.Top;
                else
                    base.Dock = value;
            }
        }

        public new Color ForeColor
        {
            get
            {
                // Read from the plain label. Writes go to all three caption controls but not to
                // the GroupBox itself.
                return m_stLabel.ForeColor;
            }
            set
            {
                m_stLabel.ForeColor = value;
                m_chLabel.ForeColor = value;
                m_rbLabel.ForeColor = value;
            }
        }

        protected override Padding DefaultPadding
        {
            get
            {
                Padding commonPadding = base.DefaultPadding;
                // The default top padding is 6, and the Padding setter raises smaller values, so a
                // Top of 2 becomes 6.
                commonPadding.Top = MIN_TOP_PADDING;
                return commonPadding;
            }
        }

        [Localizable(true)]
        public new Padding Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
                if (value.Top < MIN_TOP_PADDING)
                    value.Top = MIN_TOP_PADDING;
                base.Padding = value;
            }
        }

        #endregion

        #region Eventos

        public event EventHandler CollapsedChanged;
        protected virtual void OnCollapsedChanged()
        {
            // Both events pass null as EventArgs.
            if (CollapsedChanged != null)
                CollapsedChanged(this, null);
        }

        public event EventHandler CheckedChanged;
        protected virtual void OnCheckedChanged()
        {
            if (CheckedChanged != null)
                CheckedChanged(this, null);
        }
        #endregion

        #region Metodos internos

        private void FitControlToText(Control oControl)
        {
            // Turning AutoSize on sizes the control to its text. Turning it off again freezes that
            // size, so later layout does not resize it on its own.
            oControl.AutoSize = true;
            int nControlWidth = oControl.Width;
            int nControlHeight = oControl.Height;
            oControl.AutoSize = false;
            oControl.Width = nControlWidth;
            oControl.Height = nControlHeight;
        }

        private bool IsChildControl(Control oChild)
        {
            // Also excludes the hidden panel, so the Checked loop and collapse skip it.
            return ((!oChild.Equals(m_btCollapse)) && (!oChild.Equals(m_stLabel)) && (!oChild.Equals(m_chLabel)) && (!oChild.Equals(m_rbLabel)) && (!oChild.Equals(m_stMainPanel)));
        }

        private bool ICollapsableChildControl(Control oChild)
        {
            bool bRetVal = IsChildControl(oChild);
            if (bRetVal && m_nMinHeight > 0)
            {
                // With Height 100 and MinHeight 40, the strip spans y 40 to 100. A child at 10–30
                // stays, while a child at 35–55 intersects the strip and is moved.
                Rectangle oMinRect = new Rectangle(0, m_nMinHeight, Width, Height - m_nMinHeight);
                Rectangle oChildRect = oChild.Bounds;
                bRetVal = oChildRect.Top > oMinRect.Bottom || oMinRect.IntersectsWith(oChildRect);
            }
            return bRetVal;
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary> 
        /// Clean any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // cCollapsableGroupBox
            // 
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
