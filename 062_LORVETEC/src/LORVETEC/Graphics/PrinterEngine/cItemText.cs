/*
 * Provides a text item drawn inside its page rectangle with its own font, colour and alignment.
 * The protected Render overload draws whatever string it is given, which lets subclasses such as
 * cItemScale substitute text, and then calls the base rendering so that handles appear on top of
 * the text. Copy and both Serialize overloads run the base step first and then handle text,
 * colour, alignment, the editable flag and the font. Text items always pass validation.
 */
namespace  LORVETEC.Graphics.PrinterEngine
{
  using System;
  using System.Xml;
  using System.Drawing;
  using System.Drawing.Printing;
  using LORVETEC.Graphics.GeomEngine;

  public class cItemText : ITemplateItem
  {
    public string SourceText = string.Empty;
    /// <summary>
    /// Colour kept as an integer, converted through ClassHelper.RgbToArgb at draw time and saved as
    /// that integer.
    /// </summary>
    public int Color;
    public System.Drawing.Font Font = System.Windows.Forms.Control.DefaultFont;
    public eAlignmentTypes Alignment = eAlignmentTypes.CenterCenter;
    internal bool m_bEditable;

    internal cItemText(cTemplateDesignerCtrl oContext) : 
      base(oContext)
    {
      this.Type = eTemplateItemTypes.Text;
    }

    internal cItemText(cTemplateDesignerCtrl oContext, Rectangle oClientRect) : 
      base(oContext, oClientRect)
    {
      this.Type = eTemplateItemTypes.Text;
    }

    internal cItemText(ITemplateItem oItem) : 
      base(oItem)
    {
    }

    public override bool Editable
    {
      get { return m_bEditable; }
      set { m_bEditable = value; }
    }

    internal override string GetDescriptorName()
    {
      return "Text";
    }

    /// <summary>
    /// The context value is the source text itself.
    /// </summary>
    internal override string ContextValue
    {
      get { return this.SourceText; }
      set { this.SourceText = value; }
    }

    protected void Render(cPrintDocument oDocument, IPrinterGraphics g, PrintPageEventArgs e, string sText)
    {
      Rectangle rect = oDocument.GetPageSystemRectangle(this);
      if (oDocument.DesignMode)
        g.DrawRectangle(System.Drawing.Pens.Red, rect);
      // In design mode, null or empty text shows as "<--->" so an empty box remains visible.
      if (oDocument.DesignMode)
      {
        if (sText == null || sText.Length <= 0)
          sText = "<--->";
      }
      if (sText.Length > 0)
      {
        // The alignment is written into the shared static format on every draw because all items
        // use the same object.
        cJustificationUI.ToStringAlignment(ms_oDrawFormat, Alignment);
        g.DrawString(sText, Font, 
          new System.Drawing.SolidBrush(ClassHelper.RgbToArgb(Color)), 
          rect, ms_oDrawFormat);
      }
      // The base render runs after the text so that selection handles are drawn on top of it.
      base.Render(oDocument, g, e);
    }

    internal override void Render(cPrintDocument oDocument, IPrinterGraphics g, 
                                  PrintPageEventArgs e)
    {
      Render(oDocument, g, e, SourceText);
    }

    public override void Copy(ITemplateItem oItem)
    {
      base.Copy(oItem);
      // Only sources derived from cItemText carry text fields; for other sources only the base
      // fields are copied. The Font is cloned so the two items do not share one Font instance.
      if (ClassHelper.IsDerivedOfType(oItem, typeof(cItemText)))
      {
        cItemText oText = (cItemText) oItem;
        this.SourceText = oText.SourceText;
        this.Color = oText.Color;
        this.Font = (System.Drawing.Font) oText.Font.Clone();
        this.Alignment = oText.Alignment;
        this.m_bEditable = oText.m_bEditable;
      }
    }

    public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
    {
      // Passing false keeps the element open for the text attributes; it is closed here only when
      // the caller asks.
      base.Serialize(oXwriter, false);
      oXwriter.WriteAttributeString("Editable", this.m_bEditable.ToString());
      oXwriter.WriteAttributeString("SourceText", this.SourceText);
      // The font is saved as separate parts (name, style, size in points, character set, vertical
      // flag and unit) and rebuilt from them on load.
      oXwriter.WriteAttributeString("FontName", this.Font.Name);
      oXwriter.WriteAttributeString("Style", ((int) this.Font.Style).ToString());
      oXwriter.WriteAttributeString("Color", this.Color.ToString());
      oXwriter.WriteAttributeString("Size", this.Font.SizeInPoints.ToString());
      oXwriter.WriteAttributeString("FontCharSet", this.Font.GdiCharSet.ToString());
      oXwriter.WriteAttributeString("FontVertical", this.Font.GdiVerticalFont.ToString());
      oXwriter.WriteAttributeString("GraphicsUnit", ((int) this.Font.Unit).ToString());
      oXwriter.WriteAttributeString("Alignment", ((int) this.Alignment).ToString());
      if (bCloseHdrElement)
        oXwriter.WriteEndElement();
    }

    public override void Serialize(XmlTextReader oXreader)
    {
      // The base reads the common attributes from the same element first.
      base.Serialize(oXreader);
      this.SourceText = oXreader.GetAttribute("SourceText");
      this.Color = System.Convert.ToInt32(oXreader.GetAttribute("Color"));
      this.Alignment = (eAlignmentTypes) System.Convert.ToInt32(
        oXreader.GetAttribute("Alignment"));
      this.m_bEditable = System.Convert.ToBoolean(oXreader.GetAttribute("Editable"));
      // The Font is rebuilt from the Size and GraphicsUnit attributes; a missing Editable or
      // FontVertical reads as false.
      this.Font = new Font(oXreader.GetAttribute("FontName"),
        ClassHelper.ToSingle(oXreader.GetAttribute("Size")),
        (System.Drawing.FontStyle)
          ClassHelper.ToInt32(oXreader.GetAttribute("Style")),
        (System.Drawing.GraphicsUnit) 
          ClassHelper.ToInt32(oXreader.GetAttribute("GraphicsUnit")),
        System.Convert.ToByte(oXreader.GetAttribute("FontCharSet")),
        System.Convert.ToBoolean(oXreader.GetAttribute("FontVertical")));
    }

    public override bool Validate(out string pErrMessage)
    {
      pErrMessage = string.Empty;
      return true;
    }

    internal override bool IsValid()
    {
      return true;
    }

    public override IPropertyPage[] GetPropertyPages()
    {
      // General item page first, then the text-specific page.
      IPropertyPage[] oPages = new IPropertyPage[2];
      oPages[0] = new cTemplateItemPage(this);
      oPages[1] = new cTemplateTextPage(this);
      return oPages;
    }
  }
}
