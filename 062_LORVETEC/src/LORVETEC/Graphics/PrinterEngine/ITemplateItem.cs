/*
 * Defines the abstract base for printable template items that are placed on a designer page and
 * rendered into a print document. Each item keeps its bounds in ClientRectangle, while hit tests,
 * resize-handle detection and selection all work from SafeRectangle, a copy that is widened when
 * the item is thin. Two static factories map an item type to a concrete subclass: one builds a
 * fresh item for the designer, the other clones an existing item through the copy constructor and
 * the virtual Copy chain. Serialisation writes one TemplateItem element, and subclasses add their
 * own attributes by leaving that element open and closing it themselves.
 */
namespace  LORVETEC.Graphics.PrinterEngine
{
  using System;
  using System.Xml;
  using System.Drawing;
  using System.Drawing.Printing;
  using LORVETEC.Graphics.GeomEngine;

  public abstract class ITemplateItem : IPropertyPageFactory
  {
    public string Name = string.Empty;
    public string Description = string.Empty;
    public eTemplateItemTypes Type;
    public Rectangle ClientRectangle;
    public bool Selected = true;
    /// <summary>
    /// Designer control the item belongs to; Render checks it for null and falls back to a grid
    /// size of 10.
    /// </summary>
    internal cTemplateDesignerCtrl m_oContext;
    /// <summary>
    /// Four flags, one per edge, saved as the LeftFixed, TopFixed, RightFixed and BottomFixed
    /// attributes.
    /// </summary>
    public RectangleB FixedRectangle = new RectangleB(false, false, false, false);
    /// <summary>
    /// Counter shared by all item types and incremented once per new item to make default names
    /// unique; for example, if the third item ever created is a text item, it is named "Text_2".
    /// Copies do not advance it because they take Name from their source.
    /// </summary>
    internal static int ms_gid = 0;
    protected static Pen ms_oErrPencil;
    /// <summary>
    /// One format object shared by every item; cItemText rewrites its alignment before each
    /// DrawString, so any code drawing with it must set the alignment first.
    /// </summary>
    protected static StringFormat ms_oDrawFormat = new StringFormat();

    #region ITemplateItem implementation

    internal ITemplateItem(cTemplateDesignerCtrl oContext)
    {
      // GetDescriptorName is abstract, so the subclass override runs from here; a cItemScale
      // inherits the text override and gets names such as "Text_4".
      this.Name = GetDescriptorName() + "_" + (ms_gid++);
      m_oContext = oContext;
      ClientRectangle = new Rectangle();
    }

    internal ITemplateItem(cTemplateDesignerCtrl oContext, Rectangle rect)
    {
      Name = GetDescriptorName() + "_" + (ms_gid++);
      m_oContext = oContext;
      ClientRectangle = rect;
    }

    internal ITemplateItem(ITemplateItem oItem)
    {
      // Copy is virtual, so the most-derived override runs and a subclass copy also takes its own
      // fields; Name comes from the source rather than the counter.
      Copy(oItem);
    }

    public virtual void Offset(int dx, int dy)
    {
      ClientRectangle.Offset(dx, dy);
    }

    /// <summary>
    /// Builds a normalised rectangle from two opposite corners given in any order: pt1 (30,40) and
    /// pt2 (10,60) give X 10, Y 40, width 20, height 20.
    /// </summary>
    public virtual void Resize(Point pt1, Point pt2)
    {
      ClientRectangle = new Rectangle(pt1.X < pt2.X ? pt1.X : pt2.X,
        pt1.Y < pt2.Y ? pt1.Y : pt2.Y,
        Math.Abs(pt2.X - pt1.X), Math.Abs(pt2.Y - pt1.Y));
    }

    /// <summary>
    /// Empty hooks that subclasses may override to acquire per-document resources before rendering
    /// and release them afterwards.
    /// </summary>
    internal virtual void PrepareResources(cPrintDocument oDocument)
    {
    }

    internal virtual void DisposeResources()
    {
    }

    /// <summary>
    /// Bounds used for hit testing. A side of 2 or less grows by 2 at both ends so that thin items
    /// can still be clicked; for example, (0,50,100,0) becomes (0,48,100,4), and the width stays as
    /// it is because it exceeds 2.
    /// </summary>
    public virtual Rectangle SafeRectangle
    {
      get
      {
        Rectangle rect = this.ClientRectangle;
        int iIncX = (rect.Width <= 2) ? 2 : 0;
        int iIncY = (rect.Height <= 2) ? 2 : 0;
        if (iIncX > 0 || iIncY > 0)
        {
          rect = new Rectangle(rect.Location, rect.Size);
          rect.Inflate(iIncX, iIncY);
        }
        return rect;
      }
    }

    /// <summary>
    /// Clones an item by its Type tag through the matching subclass copy constructor; Undefined or
    /// any unlisted value returns null, so callers must check the result.
    /// </summary>
    internal static ITemplateItem CreateObject(ITemplateItem oItem)
    {
      switch (oItem.Type)
      {
        case eTemplateItemTypes.Line:
          return new cItemLine(oItem);
        case eTemplateItemTypes.Rectangle:
          return new cItemRectangle(oItem);
        case eTemplateItemTypes.Picture:
          return new cItemPicture(oItem);
        case eTemplateItemTypes.Text:
          return new cItemText(oItem);
        case eTemplateItemTypes.Scale:
          return new cItemScale(oItem);
        case eTemplateItemTypes.UserItem:
          return new cItemUser(oItem);
      }
      return null;
    }

    /// <summary>
    /// Creates a default item of the requested type bound to the designer context, or null for
    /// Undefined.
    /// </summary>
    internal static ITemplateItem CreateObject(cTemplateDesignerCtrl oContext,
                                               eTemplateItemTypes eItemType, 
                                               string sItemKeyName)
    {
      switch (eItemType)
      {
        case eTemplateItemTypes.Line:
          return new cItemLine(oContext);
        case eTemplateItemTypes.Rectangle:
          return new cItemRectangle(oContext);
        case eTemplateItemTypes.Picture:
          return new cItemPicture(oContext);
        case eTemplateItemTypes.Text:
          return new cItemText(oContext);
        case eTemplateItemTypes.Scale:
          return new cItemScale(oContext);
        case eTemplateItemTypes.UserItem:
          return new cItemUser(oContext);
      }
      return null;
    }

    public virtual bool Crosses(Point pt)
    {
      return this.SafeRectangle.Contains(pt); 
    }

    public virtual bool Crosses(Rectangle rect)
    {
      return this.SafeRectangle.IntersectsWith(rect);
    }

    /// <summary>
    /// Hit tests only a 3-pixel band inside each edge of SafeRectangle, so interior clicks miss.
    /// For a 100x100 box at the origin, (1,50) and (97,50) hit but (50,50) does not, because
    /// Contains excludes the right and bottom edges.
    /// </summary>
    internal virtual bool CrossesHollow(Point pt)
    {
      Rectangle oBox = SafeRectangle;
      int iLeft = oBox.Left;
      int iRight = oBox.Right;
      int iTop = oBox.Top;
      int iBottom = oBox.Bottom;
      Rectangle oCompBox = new Rectangle(iLeft, iTop, 3, iBottom - iTop);
      if (oCompBox.Contains(pt))
        return true;
      oCompBox = new Rectangle(iRight - 3, iTop, 3, iBottom - iTop);
      if (oCompBox.Contains(pt))
        return true;
      oCompBox = new Rectangle(iLeft, iBottom - 3, iRight - iLeft, 3);
      if (oCompBox.Contains(pt))
        return true;
      oCompBox = new Rectangle(iLeft, iTop, iRight - iLeft, 3);
      if (oCompBox.Contains(pt))
        return true;
      return false;
    }

    internal virtual void Render(cPrintDocument oDocument, IPrinterGraphics g, 
                                 PrintPageEventArgs e )
    {
      // Markers are drawn in the page coordinates the document supplies, not in designer
      // coordinates.
      Rectangle rcRect = oDocument.GetPageSystemRectangle(this);
      //render selection markings
      if (oDocument.DesignMode && this.Selected)
      {
        // Each handle is a 6x6 white square outlined in black and centred on one corner of the
        // page rectangle.
        g.FillRectangle(System.Drawing.Brushes.White, 
          rcRect.Left - 3, rcRect.Top - 3, 6, 6);
        g.DrawRectangle(System.Drawing.Pens.Black, 
          rcRect.Left - 3, rcRect.Top - 3, 6, 6);
        g.FillRectangle(System.Drawing.Brushes.White, 
          rcRect.Right - 3, rcRect.Top - 3, 6, 6);
        g.DrawRectangle(System.Drawing.Pens.Black, 
          rcRect.Right - 3, rcRect.Top - 3, 6, 6);
        g.FillRectangle(System.Drawing.Brushes.White, 
          rcRect.Left - 3, rcRect.Bottom - 3, 6, 6);
        g.DrawRectangle(System.Drawing.Pens.Black, 
          rcRect.Left - 3, rcRect.Bottom - 3, 6, 6);
        g.FillRectangle(System.Drawing.Brushes.White, 
          rcRect.Right - 3, rcRect.Bottom - 3, 6, 6);
        g.DrawRectangle(System.Drawing.Pens.Black, 
          rcRect.Right - 3, rcRect.Bottom - 3, 6, 6);
      }
      //render validation markings
      if (oDocument.DesignMode && !this.IsValid())
      {
        // The error cross sits one grid step inside the top-left corner. With Left 100, Top 50 and
        // a grid of 10, the strokes run from (110,60) to (120,70) and from (110,70) to (120,60).
        int iGridSize = m_oContext != null ? m_oContext.GridSize : 10;
        g.DrawLine(ms_oErrPencil, 
          rcRect.Left + iGridSize, rcRect.Top + iGridSize,
          rcRect.Left + 2 * iGridSize, rcRect.Top + 2 * iGridSize);
        g.DrawLine(ms_oErrPencil, 
          rcRect.Left + iGridSize, rcRect.Top + 2 * iGridSize,
          rcRect.Left + 2 * iGridSize, rcRect.Top + iGridSize);
      }
    }

    /// <summary>
    /// Result of CheckSizeControl: the corner handle under the mouse, Within for the body, or None.
    /// </summary>
    internal enum eSizeControlTypes
    {
      None = 0, UpperLeft = 1, UpperRight = 2, LowerLeft = 3, LowerRight = 4,
      Within = 5
    }
    internal virtual eSizeControlTypes CheckSizeControl(int x, int y)
    {
      // An unselected item exposes no handles and is not even reported as Within.
      if (!Selected) return eSizeControlTypes.None;
      Rectangle rect = SafeRectangle;
      // Corner zones are 2x2 boxes around the SafeRectangle corners, tested before the body so
      // that a corner click resizes the item instead of moving it.
      Rectangle t = new Rectangle(rect.Left - 1, rect.Top - 1, 2, 2);
      if (t.Contains(x, y)) return eSizeControlTypes.UpperLeft;
      t = new Rectangle(rect.Right - 1, rect.Top - 1, 2, 2);
      if (t.Contains(x, y)) return eSizeControlTypes.UpperRight;
      t = new Rectangle(rect.Left - 1, rect.Bottom - 1, 2, 2);
      if (t.Contains(x, y)) return eSizeControlTypes.LowerLeft;
      t = new Rectangle(rect.Right - 1, rect.Bottom - 1, 2, 2);
      if (t.Contains(x, y)) return eSizeControlTypes.LowerRight;
      // Crosses is virtual, so subclasses can change what counts as inside.
      if (Crosses(new Point(x, y))) return eSizeControlTypes.Within;
      return eSizeControlTypes.None;
    }

    public virtual void Copy(ITemplateItem oItem)
    {
      Name = oItem.Name;
      Description = oItem.Description;
      Type = oItem.Type;
      Selected = oItem.Selected;
      ClientRectangle = oItem.ClientRectangle;
      m_oContext = oItem.m_oContext;
    }

    /// <summary>
    /// Writes the common attributes into a new TemplateItem element. Passing false leaves the
    /// element open so an override can append attributes and close it itself, as cItemText does.
    /// </summary>
    public virtual void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
    {
      oXwriter.WriteStartElement("TemplateItem");
      oXwriter.WriteAttributeString("Name", Name);
      oXwriter.WriteAttributeString("Description", Description);
      // Type is stored as its integer value, so the enum numbers must stay stable for saved
      // templates to reload.
      oXwriter.WriteAttributeString("Type", ((int) Type).ToString());
      oXwriter.WriteAttributeString("Selected", Selected.ToString());
      oXwriter.WriteAttributeString("Left", 
        ClientRectangle.Left.ToString());
      oXwriter.WriteAttributeString("Top", 
        ClientRectangle.Top.ToString());
      oXwriter.WriteAttributeString("Width", 
        ClientRectangle.Width.ToString());
      oXwriter.WriteAttributeString("Height", 
        ClientRectangle.Height.ToString());
      oXwriter.WriteAttributeString("LeftFixed", 
        FixedRectangle.Left.ToString());
      oXwriter.WriteAttributeString("TopFixed", 
        FixedRectangle.Top.ToString());
      oXwriter.WriteAttributeString("RightFixed", 
        FixedRectangle.Right.ToString());
      oXwriter.WriteAttributeString("BottomFixed", 
        FixedRectangle.Bottom.ToString());
      if (bCloseHdrElement)
        oXwriter.WriteEndElement();
    }

    /// <summary>
    /// Reads the attributes of the element the reader is positioned on. Convert turns a missing
    /// attribute into 0 or false, so missing geometry yields an empty rectangle at the origin, and
    /// a missing Name or Description becomes null.
    /// </summary>
    public virtual void Serialize(XmlTextReader oXreader)
    {
      Name = oXreader.GetAttribute("Name");
      Description = oXreader.GetAttribute("Description");
      Type = (eTemplateItemTypes) 
        System.Convert.ToInt32(oXreader.GetAttribute("Type"));
      Selected = System.Convert.ToBoolean(oXreader.GetAttribute("Selected"));
      ClientRectangle = new Rectangle(
        System.Convert.ToInt32(oXreader.GetAttribute("Left")),
        System.Convert.ToInt32(oXreader.GetAttribute("Top")),
        System.Convert.ToInt32(oXreader.GetAttribute("Width")),
        System.Convert.ToInt32(oXreader.GetAttribute("Height")));
      FixedRectangle = new RectangleB(
        System.Convert.ToBoolean(oXreader.GetAttribute("LeftFixed")),
        System.Convert.ToBoolean(oXreader.GetAttribute("TopFixed")),
        System.Convert.ToBoolean(oXreader.GetAttribute("RightFixed")),
        System.Convert.ToBoolean(oXreader.GetAttribute("BottomFixed")));
    }

    /// <summary>
    /// Builds the shared drawing objects once: a centred string format and the 2-pixel red pen used
    /// for the invalid-item cross.
    /// </summary>
    static ITemplateItem()
    {
      ms_oDrawFormat = new StringFormat();
      ms_oDrawFormat.Alignment = StringAlignment.Center;
      ms_oDrawFormat.LineAlignment = StringAlignment.Center;
      ms_oErrPencil = new Pen(System.Drawing.Color.Red, 2.0f);
    }
  
    /// <summary>
    /// These numeric values are what Serialize writes into the Type attribute and what the
    /// factories switch on.
    /// </summary>
    public enum eTemplateItemTypes
    {
      Undefined = 0,
      Line = 1,
      Rectangle = 2,
      Text = 3,
      Picture = 4,
      Scale = 5,
      UserItem = 7
    }

    /// <summary>
    /// Validate reports a message for the user, while IsValid is the quick check Render uses to
    /// decide whether to draw the error cross.
    /// </summary>
    public abstract bool Validate(out string pErrMessage);
    internal abstract bool IsValid();
    internal abstract string GetDescriptorName();
    public abstract bool Editable
    {
      get;
      set;
    }
    /// <summary>
    /// A per-item value exchanged with the designer; text items map it to SourceText.
    /// </summary>
    internal abstract string ContextValue
    {
      get;
      set;
    }
    /// <summary>
    /// Property pages shown when the item is edited; cItemText returns the general page first, then
    /// the text page.
    /// </summary>
    public abstract IPropertyPage[] GetPropertyPages();

    #endregion
  }
}
