/*
 * Extends SplitContainer so that a button drawn in the middle of the splitter hides one chosen
 * panel and then brings it back. Collapsing saves the splitter distance, sets that panel's minimum
 * size to zero, moves the splitter to the edge and fixes it in place. Expanding restores the saved
 * minimum size, the saved distance and the user's fixed setting. The shadowing properties keep the
 * user's own values in private fields while a panel is collapsed, so collapsing doesn't overwrite
 * them. Setters that change the image, style or orientation call RebuildImages, then
 * RefreshDialog, then Refresh, because the button rectangle depends on the chosen image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using LORVETEC.Utils.GUI.Properties;

namespace LORVETEC.Utils.GUI.CommonControls
{
  /// <summary>
  /// A SplitContainer with a button drawn on the splitter that collapses and restores
  /// one of the two panels.
  /// </summary>
  public class cSplitterButton : SplitContainer
  {
    /// <summary>
    /// Static, so every instance that gets a null ButtonImage falls back to this same resource
    /// image.
    /// </summary>
    private static Image g_oDefaultSplitterButtonImage = Resources.Splitter;
    private System.ComponentModel.IContainer components = null;
    private FixedPanel m_oCollapsablePanel = FixedPanel.Panel1;
    private bool m_bCursorOverButton;
    private eSplitterButtonStyle m_oSplitterButtonStyle = eSplitterButtonStyle.Graphic;
    private eSplitterStyle m_oSplitterStyle = eSplitterStyle.Dot20;
    private bool m_bPanelCollapsed;
    private int m_nOldSplitterDistance;
    /// <summary>
    /// Holds the minimum size of the collapsible panel, which is restored when the panel expands,
    /// because the base minimum is zero while it is collapsed.
    /// </summary>
    private int m_nMinPanelSize;
    /// <summary>
    /// Holds the IsSplitterFixed value the user asked for, because the base value is forced to true
    /// while a panel is collapsed.
    /// </summary>
    private bool m_bRealSplitterFixed;

    private Rectangle m_oSplitterButtonRectangle;
    private Image m_oButtonImage;
    /// <summary>
    /// Copies of m_oButtonImage turned to suit the orientation; the second is the first mirrored,
    /// so the arrow can point the other way.
    /// </summary>
    private Image m_oButtonImage1;
    private Image m_oButtonImage2;
    /// <summary>
    /// The image OnPaint draws; when it is null, a hatched rectangle of the button size is drawn
    /// instead.
    /// </summary>
    private Image m_oCurrentImage;
    private Brush m_oSplitterBrush;
    private Brush m_oSplitterButtonBrush;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Constructor
    public cSplitterButton()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      m_nMinPanelSize = base.Panel1MinSize;
      m_bRealSplitterFixed = base.IsSplitterFixed;
      // Goes through the setter so the turned images are built before the first RefreshDialog
      // call.
      ButtonImage = g_oDefaultSplitterButtonImage;
      SplitterWidth = 7;
      m_oSplitterButtonBrush =
        new HatchBrush(HatchStyle.Percent50, SystemColors.ButtonShadow, SystemColors.ButtonFace);
      // Set through the property because only the setter creates the splitter brush.
      SplitterStyle = eSplitterStyle.Dot20;
      RefreshDialog();
    }
    #endregion Constructor

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }

    // Picks the current button image and recalculates the button rectangle
    // from the splitter position and orientation.
    private void RefreshDialog()
    {
      if (m_oButtonImage != null)
      {
        // Here == binds before ^, so Panel1 expanded or Panel2 collapsed shows image1, and the
        // other two cases show image2.
        if (m_oCollapsablePanel == FixedPanel.Panel1 ^ m_bPanelCollapsed)
          m_oCurrentImage = m_oButtonImage1;
        else
          m_oCurrentImage = m_oButtonImage2;
      }

      // A 20 by 20 button is used when no image is drawn, for example with the Standard style.
      int nX = 20, nY = 20;
      if (m_oCurrentImage != null)
      {
        nX = m_oCurrentImage.Width;
        nY = m_oCurrentImage.Height;
      }

      if (Orientation == Orientation.Horizontal)
      {
        // With a horizontal splitter the button is centred along the width and fills the
        // splitter's height; a Width of 300 and an image 40 wide give x = 130.
        m_oSplitterButtonRectangle.Location = new Point((Width - nX) / 2, SplitterRectangle.Y);
        m_oSplitterButtonRectangle.Size = new Size(nX, SplitterRectangle.Height);
      }
      else
      {
        m_oSplitterButtonRectangle.Location = new Point(SplitterRectangle.X, (Height - nY) / 2);
        m_oSplitterButtonRectangle.Size = new Size(SplitterRectangle.Width, nY);
      }
    }

    //we are using m_oButtonImage to rebuild the other images
    private void RebuildImages()
    {
      if (m_oButtonImage != null && m_oSplitterButtonStyle == eSplitterButtonStyle.Graphic)
      {
        if (Orientation == Orientation.Horizontal)
        {
          //we need to rebuild the other 2 images
          m_oButtonImage1 = (Image)m_oButtonImage.Clone();
          // For a horizontal splitter the image is turned a quarter turn, so its width and height
          // swap.
          m_oButtonImage1.RotateFlip(RotateFlipType.Rotate90FlipNone);

          m_oButtonImage2 = (Image)m_oButtonImage1.Clone();
          // Rotate180FlipX comes to the same as a vertical mirror, so image2 is image1 flipped top
          // to bottom.
          m_oButtonImage2.RotateFlip(RotateFlipType.Rotate180FlipX);
        }
        else
        {
          m_oButtonImage1 = (Image)m_oButtonImage.Clone();
          m_oButtonImage2 = (Image)m_oButtonImage1.Clone();
          m_oButtonImage2.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }
        // RefreshDialog replaces this right away with image1 or image2, since m_oButtonImage is
        // not null on this path.
        m_oCurrentImage = m_oButtonImage;
      }
      else
      {
        m_oButtonImage1 = null;
        m_oButtonImage2 = null;
        m_oCurrentImage = null;
      }
    }

    #region Event override
    protected override void OnMouseMove(MouseEventArgs e)
    {
      m_bCursorOverButton = false;
      // Skipping the base call while over the button keeps the splitter from showing its drag
      // cursor and handling the move.
      if ((m_oSplitterButtonStyle != eSplitterButtonStyle.None) && (m_oSplitterButtonRectangle.Contains(e.X, e.Y)))
      {
        Cursor.Current = Cursors.Hand;
        m_bCursorOverButton = true;
      }
      if (!m_bCursorOverButton)
        base.OnMouseMove(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Uses the flag from the last mouse move, so a press on the button toggles the panel instead
      // of starting a drag.
      if (m_bCursorOverButton)
        this.PanelCollapsed = !this.PanelCollapsed;
      else
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // After a drag the splitter may have moved, so the button rectangle is recalculated and
      // drawn again.
      base.OnMouseUp(e);
      RefreshDialog();
      this.Refresh();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // A collapsed Panel2 must stay at the far edge as the control grows; the new
      // SplitterDistance setter also recalculates the button.
      if (m_bPanelCollapsed && (m_oCollapsablePanel == FixedPanel.Panel2))
      {
        if (Orientation == Orientation.Horizontal)
          SplitterDistance = this.Height;
        else
          SplitterDistance = this.Width;
      }
      base.OnSizeChanged(e);
      RefreshDialog();
      this.Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Drawn after the base paint so the hatch covers the plain splitter; SplitterStyle None
      // leaves the base look.
      if (m_oSplitterBrush != null)
        e.Graphics.FillRectangle(m_oSplitterBrush, SplitterRectangle);

      if (m_oSplitterButtonStyle != eSplitterButtonStyle.None)
      {
        if (m_oCurrentImage == null)
          e.Graphics.FillRectangle(m_oSplitterButtonBrush, m_oSplitterButtonRectangle);
        else
          e.Graphics.DrawImage(m_oCurrentImage, m_oSplitterButtonRectangle);
      }
    }
    #endregion Event override

    #region eSplitterButtonStyle enum
    public enum eSplitterButtonStyle
    {
      None,
      Graphic,
      Standard
    }
    #endregion eSplitterButtonStyle enum

    #region eSplitterStyle enum
    public enum eSplitterStyle
    {
      None,
      Dot20,
      Dot30
    }
    #endregion eSplitterStyle enum


    #region BrowsableProperties
    [DefaultValue(FixedPanel.Panel1)]
    public FixedPanel CollapsablePanel
    {
      get { return m_oCollapsablePanel; }
      set
      {
        // FixedPanel.None is stored as Panel1, so one panel is always collapsible.
        m_oCollapsablePanel = value == FixedPanel.None ? FixedPanel.Panel1 : value;
        // The saved minimum is reloaded from the panel that is now collapsible.
        if (m_oCollapsablePanel == FixedPanel.Panel1)
          m_nMinPanelSize = Panel1MinSize;
        else
          m_nMinPanelSize = Panel2MinSize;

        RefreshDialog();
        this.Refresh();
      }
    }

    [DefaultValue(eSplitterButtonStyle.Graphic)]
    public eSplitterButtonStyle SplitterButtonStyle
    {
      get { return m_oSplitterButtonStyle; }
      set
      {
        m_oSplitterButtonStyle = value;
        RebuildImages();
        RefreshDialog();
        this.Refresh();
      }
    }

    public Image ButtonImage
    {
      get { return m_oButtonImage; }
      set
      {
        if (value == null)
          value = g_oDefaultSplitterButtonImage;
        m_oButtonImage = value;
        RebuildImages();
        RefreshDialog();
        this.Refresh();
      }
    }

    [DefaultValue(eSplitterStyle.Dot20)]
    public eSplitterStyle SplitterStyle
    {
      get { return m_oSplitterStyle; }
      set
      {
        m_oSplitterStyle = value;
        if (m_oSplitterStyle == eSplitterStyle.None)
          m_oSplitterBrush = null;
        else if (m_oSplitterStyle == eSplitterStyle.Dot20)
          m_oSplitterBrush = new HatchBrush(HatchStyle.Percent20, SystemColors.ButtonShadow, SystemColors.ButtonFace);
        else if (m_oSplitterStyle == eSplitterStyle.Dot30)
          m_oSplitterBrush = new HatchBrush(HatchStyle.Percent30, SystemColors.ButtonShadow, SystemColors.ButtonFace);
        this.Refresh();
      }
    }
    #endregion BrowsableProperties

    #region SplitContainer Overrides
    #region Override BrowsableProperties
    [Localizable(true)]
    [DefaultValue(25)]
    [RefreshProperties(RefreshProperties.All)]
    public new int Panel1MinSize
    {
      // While the collapsible panel is collapsed its base minimum is zero, so the saved value is
      // reported instead.
      get { return m_oCollapsablePanel == FixedPanel.Panel1 && m_bPanelCollapsed ? m_nMinPanelSize : base.Panel1MinSize; }
      set
      {
        if (m_oCollapsablePanel == FixedPanel.Panel1)
          m_nMinPanelSize = value;
        // While collapsed, the new value only takes effect on the base when the panel expands.
        if (!m_bPanelCollapsed)
          base.Panel1MinSize = value;
      }
    }

    [Localizable(true)]
    [DefaultValue(25)]
    [RefreshProperties(RefreshProperties.All)]
    public new int Panel2MinSize
    {
      get { return m_oCollapsablePanel == FixedPanel.Panel2 && m_bPanelCollapsed ? m_nMinPanelSize : base.Panel2MinSize; }
      set
      {
        if (m_oCollapsablePanel == FixedPanel.Panel2)
          m_nMinPanelSize = value;
        if (!m_bPanelCollapsed)
          base.Panel2MinSize = value;
      }
    }

    [Localizable(true)]
    [DefaultValue(false)]
    public new bool IsSplitterFixed
    {
      // Returns the requested value, not the base value that is forced to true during a collapse.
      get { return m_bRealSplitterFixed; }
      set
      {
        m_bRealSplitterFixed = value;
        if (!m_bPanelCollapsed)
          base.IsSplitterFixed = m_bRealSplitterFixed;
      }
    }

    [DefaultValue(50)]
    [Localizable(true)]
    [SettingsBindable(true)]
    public new int SplitterDistance
    {
      get { return base.SplitterDistance; }
      set
      {
        base.SplitterDistance = value;
        // Moving the splitter moves SplitterRectangle, so the button has to follow.
        RefreshDialog();
      }
    }

    [DefaultValue(7)]
    [Localizable(true)]
    public new int SplitterWidth
    {
      get { return base.SplitterWidth; }
      set
      {
        base.SplitterWidth = value;
        RefreshDialog();
      }
    }

    [Localizable(true)]
    public new Orientation Orientation
    {
      get { return base.Orientation; }
      set
      {
        base.Orientation = value;
        // The turned images depend on the orientation, so they are rebuilt before the rectangle is
        // worked out.
        RebuildImages();
        RefreshDialog();
        this.Refresh();
      }
    }
    #endregion Override BrowsableProperties

    #region Override UnbrowsableProperties
    [DefaultValue(false)]
    public new bool Panel1Collapsed
    {
      // The base collapse is hidden: this always reports false and ignores writes, so
      // PanelCollapsed is the one way to collapse through this type.
      get { return false; }
      set { }
    }

    [DefaultValue(false)]
    public new bool Panel2Collapsed
    {
      get { return false; }
      set { }
    }
    #endregion Override UnbrowsableProperties
    #endregion SplitContainer Overrides

    #region PanelCollapsed property

    [DefaultValue(false)]
    public bool PanelCollapsed
    {
      get { return m_bPanelCollapsed; }
      set
      {
        // Returning early on an unchanged value keeps a second collapse from saving the already
        // collapsed distance.
        if (m_bPanelCollapsed == value)
          return;
        m_bPanelCollapsed = value;

        if (m_bPanelCollapsed)
        {
          m_nOldSplitterDistance = SplitterDistance;
          if (m_oCollapsablePanel == FixedPanel.Panel1)
          {
            // The minimum goes to zero first, so that the distance of 0 below is allowed.
            base.Panel1MinSize = 0;
            SplitterDistance = 0;
          }
          else
          {
            base.Panel2MinSize = 0;
            if (Orientation == Orientation.Horizontal)
              SplitterDistance = this.Height;
            else
              SplitterDistance = this.Width;
          }
          // Fixing the splitter stops the user from dragging the collapsed panel open; the
          // requested value stays in m_bRealSplitterFixed.
          base.IsSplitterFixed = true;
        }
        else
        {
          if (m_oCollapsablePanel == FixedPanel.Panel1)
          {
            // The minimum is restored before the distance; for example, a saved distance of 120
            // with a minimum of 25 moves the splitter from 0 back to 120.
            base.Panel1MinSize = m_nMinPanelSize;
            SplitterDistance = m_nOldSplitterDistance;
          }
          else
          {
            base.Panel2MinSize = m_nMinPanelSize;
            SplitterDistance = m_nOldSplitterDistance;
          }
          base.IsSplitterFixed = m_bRealSplitterFixed;
        }
        RefreshDialog();
        this.Refresh();
      }
    }
    #endregion
  }
}
