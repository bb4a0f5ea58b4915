/*
 * Provides a text item whose "$SCALE$" placeholder is replaced at print time by the document's
 * selected scale, while design mode draws the raw text through the normal text rendering.
 */
namespace LORVETEC.Graphics.PrinterEngine
{
  using System;
  using LORVETEC.Graphics.GeomEngine;

  public class cItemScale : cItemText
  {
    internal cItemScale(cTemplateDesignerCtrl oContext) :
      base(oContext)
    {
      this.Type = eTemplateItemTypes.Scale;
      this.SourceText = "$SCALE$";
    }

    internal cItemScale(cTemplateDesignerCtrl oContext, System.Drawing.Rectangle oClientRect) :
      base(oContext, oClientRect)
    {
      this.Type = eTemplateItemTypes.Scale;
      this.SourceText = "$SCALE$";
    }

    /// <summary>
    /// Type and SourceText come from the source item through Copy, so they are not set here.
    /// </summary>
    internal cItemScale(ITemplateItem oItem) :
      base(oItem)
    {
    }

    internal override void Render(cPrintDocument oDocument, IPrinterGraphics g,
                                  System.Drawing.Printing.PrintPageEventArgs e)
    {
      if (oDocument.DesignMode)
      {
        base.Render(oDocument, g, e);
        return;
      }
      string sTxt = this.SourceText;
      // A scale of 25000 becomes "25,000", with the separator following the current culture, so
      // "1:$SCALE$" prints "1:25,000". When scaling is disabled or the scale is not positive, the
      // placeholder is removed.
      if (oDocument.EnableScale && oDocument.SelectedScale > 0)
        sTxt = sTxt.Replace("$SCALE$",
          String.Format("{0:#,##0}", oDocument.SelectedScale));
      else
        sTxt = sTxt.Replace("$SCALE$", "");
      // An empty result becomes a single space, so the text overload always receives a non-empty
      // string.
      Render(oDocument, g, e, (sTxt.Length > 0) ? sTxt : " ");
    }
  }
}
