/*
 * A push button with an optional arrow part at its right edge that opens a ToolStripDropDown of
 * items. The arrow rectangle is recomputed from the client area and the current arrow image on
 * every resize, layout and paint. The mouse handlers hit-test against it to pick the arrow image
 * and to decide whether a press opens the drop-down. A click outside the arrow raises Click and
 * reports the default item through DropDownItemClicked as if it had been chosen, while a click on
 * the arrow raises SplitButtonClick instead. Items chosen in the drop-down are relayed through
 * DropDownItemClicked, and the button can copy the default item's text and image.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;


namespace LORVETEC.Utils.GUI.CommonControls
{
    public class cDropDownButton : Button
    {
        #region properties

        /// <summary>
        /// These are shared fallback arrows for every instance. Hover and clicked reuse the normal
        /// arrow, so only the disabled state looks different unless per-instance images are set.
        /// </summary>
        private static Image m_oDefaultNormalImage = Properties.Resources.DropDownArrowNormal;
        private static Image m_oDefaultDisabledImage = Properties.Resources.DropDownArrowDisabled;
        private static Image m_oDefaultHoverImage = Properties.Resources.DropDownArrowNormal;
        private static Image m_oDefaultClickedImage = Properties.Resources.DropDownArrowNormal;

        #region components

        private IContainer components;
        private Image m_oNormalImage;
        private Image m_oClickedImage;
        private Image m_oDisabledImage;
        private Image m_oHoverImage;
        private bool m_bAlwaysDropDown;
        private ToolStripDropDown m_oDropDown;
        private int m_nDefaultItemIndex;
        private bool m_bAdoptDefaultItemText;
        private bool m_bAdoptDefaultItemImage;

        #endregion

        #region private variables

        /// <summary>
        /// Starts on the default arrow so CalculateSplitRect and OnPaint have an image size before
        /// any mouse event picks another.
        /// </summary>
        private Image m_oCurrentSplitImage = m_oDefaultNormalImage;
        private Rectangle m_oSplitImageRect = Rectangle.Empty;
        /// <summary>
        /// This is the full-height hit area of the arrow part. PointOverSplit tests against it, not
        /// against the smaller image rectangle above.
        /// </summary>
        private Rectangle m_oSplitRect = Rectangle.Empty;
        private bool m_bShowSplit = true;

        #endregion

        #endregion

        #region constructor
        /// <summary>
        /// Assigning through the DropDown property rather than the field hooks ItemClicked and runs
        /// RefreshGUI for the new empty menu.
        /// </summary>
        public cDropDownButton()
        {
            InitializeComponent();
            DropDown = new ToolStripDropDownMenu();
        }
        #endregion

        #region overrides

        /// <summary>
        /// The base button is drawn first, then the arrow on top. An enabled button gets a
        /// two-pixel separator (shadow, then face colour) just left of the image, from y = 4 to
        /// Height - 4; a disabled one gets a single grey line.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            if (!ShowSplit) return;

            // Recomputed here too, so the rectangles follow the size of whichever image
            // SetSplitImage last chose.
            CalculateSplitRect();

            SmoothingMode prevSmoothing = pevent.Graphics.SmoothingMode;
            pevent.Graphics.SmoothingMode = SmoothingMode.HighSpeed;

            pevent.Graphics.DrawImageUnscaledAndClipped(m_oCurrentSplitImage, m_oSplitImageRect);
            if (Enabled)
            {
                pevent.Graphics.DrawLine(SystemPens.ButtonShadow, m_oSplitImageRect.Left - 2, 4, m_oSplitImageRect.Left - 2, Height - 4);
                pevent.Graphics.DrawLine(SystemPens.ButtonFace, m_oSplitImageRect.Left - 1, 4, m_oSplitImageRect.Left - 1, Height - 4);
            }
            else
            {
                pevent.Graphics.DrawLine(SystemPens.GrayText, m_oSplitImageRect.Left - 2, 4, m_oSplitImageRect.Left - 2, Height - 4);
            }

            pevent.Graphics.SmoothingMode = prevSmoothing;

        }

        #endregion

        /// <summary>
        /// Places the arrow part 4 pixels in from the right edge, as wide as the image and as tall
        /// as the client area, then centres the image vertically. Example: a 100 x 30 client area
        /// and an 8 x 5 image give a split rect from x 88 to 96. Inflate(0, -(30 - 5) / 2) is
        /// Inflate(0, -12), so the image rect spans y 12 to 18.
        /// </summary>
        void CalculateSplitRect()
        {
            m_oSplitRect = ClientRectangle;
            int nWidth = m_oCurrentSplitImage.Width;
            int nHeight = m_oCurrentSplitImage.Height;

            m_oSplitRect.Offset(m_oSplitRect.Width - (nWidth + 4), 0);
            m_oSplitRect.Width = nWidth;
            m_oSplitImageRect = m_oSplitRect;
            m_oSplitImageRect.Inflate(0, -(m_oSplitImageRect.Height - nHeight) / 2);
        }

        /// <summary>
        /// Uses the rectangle from the last layout, resize or paint. While the arrow is hidden no
        /// point counts as over it, so every press and click goes to the button part.
        /// </summary>
        bool PointOverSplit(Point pt)
        {
            if (!ShowSplit)
                return false;

            return m_oSplitRect.Contains(pt);
        }

        bool ShowSplit
        {
            // The arrow part exists only with more than one drop-down item. With zero or one item
            // the control acts as a plain button whose click reports the default item.
            get { return m_bShowSplit && m_oDropDown != null && m_oDropDown.Items.Count > 1; }
        }

        /// <summary>
        /// Converts the screen cursor position into client coordinates, the same space as the split
        /// rectangles.
        /// </summary>
        Point ClientCursorPos()
        {
            return PointToClient(Cursor.Position);
        }

        void SetSplitImage(Image oSplitImage)
        {
            m_oCurrentSplitImage = oSplitImage;
            // Refresh repaints at once, and every mouse move passes through here.
            Refresh();
        }

        /// <summary>
        /// Keeps the hit rectangle in step with the new size, so a press before the next paint
        /// tests the right area.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            CalculateSplitRect();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            CalculateSplitRect();
        }

        void RefreshSplitImage()
        {
            RefreshSplitImage(ClientCursorPos());
        }

        /// <summary>
        /// Picks the arrow for the current state. A disabled button gets the disabled image.
        /// Otherwise it gets the hover image when the arrow part is shown and either AlwaysDropDown
        /// is set or the point is over it, and the normal image in every other case.
        /// </summary>
        void RefreshSplitImage(Point oCursorPoint)
        {
            if (Enabled)
            {
                if (ShowSplit)
                {
                    if (m_bAlwaysDropDown || PointOverSplit(oCursorPoint))
                    {
                        SetSplitImage(HoverImage);
                    }
                    else
                    {
                        SetSplitImage(NormalImage);
                    }
                }
                else
                {
                    SetSplitImage(NormalImage);
                }
            }
            else
            {
                SetSplitImage(DisabledImage);
            }
        }


        #region public method(s)
        /// <summary>
        /// Copies the default item's image and/or text onto the button when the matching flag is
        /// set. With no default item (no drop-down, or an index out of range) nothing changes, and
        /// clearing a flag does not restore the earlier text or image.
        /// </summary>
        public void RefreshGUI()
        {
            if (m_bAdoptDefaultItemText || m_bAdoptDefaultItemImage)
            {
                ToolStripItem oDefaultItem = DefaultItem;
                if (oDefaultItem != null)
                {
                    if (m_bAdoptDefaultItemImage)
                        this.Image = oDefaultItem.Image;
                    if (m_bAdoptDefaultItemText)
                        this.Text = oDefaultItem.Text;
                }
            }
        }
        #endregion

        #region public properties

        public ToolStripDropDown DropDown
        {
            get { return m_oDropDown; }
            // Unhooks the old drop-down before hooking the new one, so only the current menu
            // forwards item clicks. Null is accepted and hides the arrow part.
            set
            {
                if (m_oDropDown != null)
                    m_oDropDown.ItemClicked -= new ToolStripItemClickedEventHandler(m_oDropDown_ItemClicked);
                m_oDropDown = value;
                if (m_oDropDown != null)
                    m_oDropDown.ItemClicked += new ToolStripItemClickedEventHandler(m_oDropDown_ItemClicked);
                RefreshGUI();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ToolStripItemCollection DropDownItems
        {
            get
            {
                ToolStripItemCollection items = null;
                if (m_oDropDown != null)
                    items = m_oDropDown.Items;
                return items;
            }
        }

        #region events

        /// <summary>
        ///     Occurs when the split button part is clicked.
        /// </summary>
        [Browsable(true)]
        [Category("Action")]
        [Description("Occurs when the split button part of the SplitButton is clicked.")]
        public event EventHandler SplitButtonClick;


        /// <summary>
        ///     This occurs when a item on the dropdown menu has been clicked
        /// </summary>
        [Category("Action"), Browsable(true)]
        public event DropDownItemClickedHandler DropDownItemClicked;

        #endregion

        #region appearance

        [Category("Split Button Images"), DefaultValue(null)]
        public Image NormalSplitImage
        {
            get { return m_oNormalImage; }
            set { m_oNormalImage = value; }
        }

        [Category("Split Button Images"), DefaultValue(null)]
        public Image DisabledSplitImage
        {
            get { return m_oDisabledImage; }
            set { m_oDisabledImage = value; }
        }

        [Category("Split Button Images"), DefaultValue(null)]
        public Image HoverSplitImage
        {
            get { return m_oHoverImage; }
            set { m_oHoverImage = value; }
        }

        /// <summary>
        /// These four getters fall back to the shared defaults whenever the per-instance image is
        /// null.
        /// </summary>
        Image NormalImage
        {
            get
            {
                if (m_oNormalImage == null)
                    return m_oDefaultNormalImage;
                return m_oNormalImage;
            }
        }
        Image ClickedImage
        {
            get
            {
                if (m_oClickedImage == null)
                    return m_oDefaultClickedImage;
                return m_oClickedImage;
            }
        }
        Image DisabledImage
        {
            get
            {
                if (m_oDisabledImage == null)
                    return m_oDefaultDisabledImage;
                return m_oDisabledImage;
            }
        }
        Image HoverImage
        {
            get
            {
                if (m_oHoverImage == null)
                    return m_oDefaultHoverImage;
                return m_oHoverImage;
            }
        }
        #endregion

        #region behaviour

        /// <summary>
        /// This is only a request: ShowSplit also needs a drop-down with more than one item.
        /// </summary>
        [Category("Split Button"), Description("Indicates whether the SplitButton always shows the drop down menu even if the button part of the SplitButton is clicked."), DefaultValue(true)]
        public bool ShowSplitButton
        {
            get { return m_bShowSplit; }
            set
            {
                m_bShowSplit = value;
                Refresh();
            }
        }

        /// <summary>
        /// When true, the whole face counts as the arrow part: any press opens the drop-down, and a
        /// click raises SplitButtonClick instead of Click.
        /// </summary>
        [Category("Split Button"), Description("Indicates whether the SplitButton always shows the drop down menu even if the button part of the SplitButton is clicked."), DefaultValue(false)]
        public bool AlwaysDropDown
        {
            get { return m_bAlwaysDropDown; }
            set { m_bAlwaysDropDown = value; }
        }

        /// <summary>
        /// Despite its name, this sets only the text flag; the image flag is AdoptDefaultItemImage.
        /// </summary>
        [Category("Split Button"), DefaultValue(false)]
        public bool AdoptDefaultItemApparience
        {
            get { return m_bAdoptDefaultItemText; }
            set
            {
                m_bAdoptDefaultItemText = value;
                RefreshGUI();
            }
        }

        [Category("Split Button"), DefaultValue(false)]
        public bool AdoptDefaultItemImage
        {
            get { return m_bAdoptDefaultItemImage; }
            set
            {
                m_bAdoptDefaultItemImage = value;
                RefreshGUI();
            }
        }

        /// <summary>
        /// Any value is stored. One outside 0 to Items.Count - 1 makes DefaultItem null, and the
        /// starting value of 0 is the first item.
        /// </summary>
        public int DefaultItemIndex
        {
            get { return m_nDefaultItemIndex; }
            set
            {
                m_nDefaultItemIndex = value;
                RefreshGUI();
            }
        }

        public ToolStripItem DefaultItem
        {
            get
            {
                ToolStripItem item = null;
                if (m_oDropDown != null && 0 <= m_nDefaultItemIndex && m_nDefaultItemIndex < m_oDropDown.Items.Count)
                {
                    item = m_oDropDown.Items[m_nDefaultItemIndex];
                }
                return item;
            }
        }
        #endregion

        #endregion

        #region delegates
        public delegate void DropDownItemClickedHandler(object sender, ToolStripItem oItem);
        #endregion

        #region DropDown events handlers

        /// <summary>
        /// Relays the item chosen in the drop-down, with this button as the sender.
        /// </summary>
        void m_oDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (DropDownItemClicked != null)
            {
                DropDownItemClicked(this, e.ClickedItem);
            }
        }
        #endregion

        #region Overrides for button functionality
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            RefreshSplitImage(mevent.Location);
            base.OnMouseMove(mevent);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Enabled)
            {
                SetSplitImage(NormalImage);
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// A press on the arrow part, or anywhere when AlwaysDropDown is set, shows the clicked
        /// arrow and opens the drop-down just below the button at client point (0, Height). The
        /// base handler still runs afterwards.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (ShowSplit && (m_bAlwaysDropDown || PointOverSplit(mevent.Location)) && Enabled)
            {
                SetSplitImage(ClickedImage);
                if (m_oDropDown != null && m_oDropDown.Items.Count > 0)
                    m_oDropDown.Show(this, new Point(0, Height));
            }

            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// Returns the arrow from the clicked image to hover or normal, according to where the
        /// button is released.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            RefreshSplitImage(mevent.Location);
            base.OnMouseUp(mevent);
        }

        /// <summary>
        /// Uses the live cursor position, since no mouse event supplies one here.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            RefreshSplitImage();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Sorts a click by where the cursor is now. Example with the 88 to 96 split rect above and
        /// AlwaysDropDown false: a click at x = 40 raises Click and then reports the default item
        /// through DropDownItemClicked. One at x = 90 raises only SplitButtonClick, and Click is
        /// not raised.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (!(ShowSplit && (PointOverSplit(ClientCursorPos()) || m_bAlwaysDropDown)))
            {
                base.OnClick(e);
                ToolStripItem oDefaultItem = DefaultItem;
                if (oDefaultItem != null && DropDownItemClicked != null)
                {
                    DropDownItemClicked(this, oDefaultItem);
                }
            }
            else if (SplitButtonClick != null)
            {
                SplitButtonClick(this, e);
            }
        }
        #endregion

        #region Designers Generated Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
