using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace System.Windows.Forms {

  /// <summary>
  /// Summary description for ToolStripDropDownCheck.
  /// </summary>
  [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
  public class ToolStripDropDownCheck: ToolStripButton{

    /// <summary>
    /// Constructor.
    /// </summary>
    public ToolStripDropDownCheck() {
      // Matches the only alignment the ImageAlign setter allows.
      this.ImageAlign = ContentAlignment.MiddleLeft;
    }

    #region Overridden Properties

    /// <summary>
    /// The text to show.
    /// </summary>
    override public string Text {
      get {
        return base.Text;
      }
      set {
        base.Text = value;
      }
    }

    /// <summary>
    /// Alignment of the image relative to the control/other controls.
    /// </summary>
    [Localizable(true)]
    public new ContentAlignment ImageAlign {
      get {
        return base.ImageAlign;
      }
      set {
        // Any assigned value is ignored. The image always stays at the left so it cannot overlap
        // the arrow drawn at the right.
        base.ImageAlign = ContentAlignment.MiddleLeft; // force so image does not overlap dropdown arrow
      }
    }
		
    #endregion Overridden Properties

    /// <summary>
    /// The control's drop down <see cref="ToolStripDropDown"/>.
    /// </summary>
    public ToolStripDropDown DropDown {
      get {
        return this.m_oDropDown;
      }
      set {
        m_oDropDown = value;
      }
    }


    /// <summary>
    /// Drop Down Items.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ToolStripItemCollection DropDownItems {
      get {
        ToolStripItemCollection lItems = null;
        // Null only when DropDown has been set to null, because a menu is created by default.
        if (m_oDropDown != null){
          lItems = m_oDropDown.Items;
        }
        return lItems;
      }
    }

    /// <summary>
    /// Shows the drop down.
    /// </summary>
    public void ShowDropDown() {
      Point p;
      Rectangle rectClient = this.Bounds;
      // Bounds are in owner coordinates. The drop-down's right edge lines up with the button's
      // right edge, just below it. For example, Right=120, Bottom=25 and drop-down width 150 give
      // (-30, 25).
      p = new Point(rectClient.Right, this.Bounds.Bottom);
      p.X -= this.m_oDropDown.Width;
      this.m_oDropDown.Show(this.Owner, p);
    }

    #region Overridden Methods

    /// <summary>
    /// Handles the <see cref="E:System.Windows.Forms.ToolStripItem.Click"/> event.
    /// </summary>
    /// <param name="e"><see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnClick(EventArgs e) {
      // Swallows the click that ends a press on the arrow, so Click handlers run only for presses
      // on the button body.
      if (m_bIgnoreNextClick){
        m_bIgnoreNextClick = false;
        return;
      }
      base.OnClick(e);
    }

    /// <summary>
    /// Handles the <see cref="E:System.Windows.Forms.ToolStripItem.MouseDown"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseDown(MouseEventArgs e) {
      // The arrow area is empty until the first paint, so presses before then never open the
      // drop-down. A press on the arrow opens the drop-down and flags the click that follows.
      if (m_oArrowRect != Rectangle.Empty && m_oArrowRect.Contains(e.Location)) {
        m_bIgnoreNextClick = true;
        this.ShowDropDown();
      }
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Handles the <see cref="E:System.Windows.Forms.ToolStripItem.Paint"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e) {
      m_oArrowRect = this.ContentRectangle;
      // The arrow occupies the rightmost 8 pixels of the content area. For example, content at X=2
      // with width 40 gives an arrow at X=34 with width 8. OnMouseDown hit-tests against this
      // rectangle.
      m_oArrowRect.X = m_oArrowRect.Right - m_oArrowRectWidth;
      m_oArrowRect.Width = m_oArrowRectWidth;

      base.OnPaint(e);
      // The arrow is drawn after the base paint so it sits on top of the button. It is grey when
      // the button is disabled.
      ToolStripArrowRenderEventArgs ters = new ToolStripArrowRenderEventArgs(e.Graphics, this, m_oArrowRect, this.Enabled ? SystemColors.ControlText : SystemColors.GrayText, ArrowDirection.Down);
      this.Owner.Renderer.DrawArrow(ters);
    }

    /// <summary>
    /// Retrieves the size of a rectangular area into which a control can be fitted.
    /// </summary>
    /// <param name="constrainingSize">The custom-sized area for a control.</param>
    /// <returns>
    /// An ordered pair of type <see cref="T:System.Drawing.Size"/> representing the width and height of a rectangle.
    /// </returns>
    public override Size GetPreferredSize(Size constrainingSize) {
      Size parentSize = base.GetPreferredSize(constrainingSize);
      // Adds room for the arrow plus 4 pixels of padding. A base width of 50 becomes 62.
      parentSize.Width = parentSize.Width + m_oArrowRectWidth + 4;
      return parentSize;
    }
    
    #endregion Overridden Methods

    #region Protected Members

    /// <summary>
    /// Width of the Dropdown arrow display x offset
    /// </summary>
    private const int m_oArrowRectWidth = 8;

    /// <summary>
    /// IgnoreClick flag
    /// </summary>
    protected bool	m_bIgnoreNextClick = false;

    /// <summary>
    /// The arrow rectangle
    /// </summary>
    private Rectangle m_oArrowRect = Rectangle.Empty;

    /// <summary>
    /// This button's drop down
    /// </summary>
    private ToolStripDropDown	m_oDropDown = new ToolStripDropDownMenu();

    #endregion Protected Members
  }
}
