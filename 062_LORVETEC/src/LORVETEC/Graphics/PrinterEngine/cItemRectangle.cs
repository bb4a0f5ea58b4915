/*
 * Draws a rectangle on a printed template page, either as an outline alone or as an outline over a
 * solid fill, and hit-tests it the same way. Colours are kept as integer RGB values and are
 * converted to ARGB only when a pen or brush is built in Render. Copy, the XML writer and the XML
 * reader each handle the same four settings on top of the base item's data, so a property added
 * here has to be added to all three.
 */
namespace LORVETEC.Graphics.PrinterEngine
{
    public class cItemRectangle : ITemplateItem
    {
        public int ForeColor = 0;
        public int BorderWidth = 1;
        /// <summary>
        /// Stored as RGB, like ForeColor. It is painted only when Transparent is false.
        /// </summary>
        public int BackColor = System.ClassHelper.ToRGB(System.Drawing.Color.LightYellow);
        public bool Transparent = true;

        #region <CTor-DTor>
        internal cItemRectangle(cTemplateDesignerCtrl oContext)
                : base(oContext)
        {
            Type = eTemplateItemTypes.Rectangle;
        }
        internal cItemRectangle(cTemplateDesignerCtrl oContext, System.Drawing.Rectangle oClientRect)
                : base(oContext, oClientRect)
        {
            Type = eTemplateItemTypes.Rectangle;
        }
        internal cItemRectangle(ITemplateItem oItem)
                : base(oItem)
        { }
        #endregion


        internal override string GetDescriptorName() { return "Rectangle"; }
        /// <summary>
        /// Exposes ForeColor as a decimal string. The setter goes through Convert.ToInt32, so text
        /// that is not a number throws and null gives 0.
        /// </summary>
        internal override string ContextValue
        {
            get { return this.ForeColor.ToString(); }
            set { this.ForeColor = System.Convert.ToInt32(value); }
        }
        /// <summary>
        /// A filled rectangle is hit anywhere inside SafeRectangle. A transparent one leaves the
        /// test to CrossesHollow.
        /// </summary>
        public override bool Crosses(System.Drawing.Point pt)
        {
            if (!Transparent)
                return SafeRectangle.Contains(pt);
            else
                return CrossesHollow(pt);
        }
        internal override void Render(cPrintDocument oDocument, IPrinterGraphics g, System.Drawing.Printing.PrintPageEventArgs e)
        {
            System.Drawing.Rectangle rectPage = oDocument.GetPageSystemRectangle(this);
            // The fill is drawn before the border so the outline stays visible on top of it.
            if (!Transparent)
                g.FillRectangle(new System.Drawing.SolidBrush(System.ClassHelper.RgbToArgb(BackColor)), rectPage);

            g.DrawRectangle(new System.Drawing.Pen(System.ClassHelper.RgbToArgb(ForeColor), BorderWidth),rectPage);
            
            //render inherited
            base.Render(oDocument, g, e);
        }
        #region serializations
        /// <summary>
        /// Base data is copied first. The rectangle settings are taken only when the source is a
        /// cItemRectangle or derives from one, so copying from another item type keeps the current
        /// colours and width.
        /// </summary>
        public override void Copy(ITemplateItem oItem)
        {
            base.Copy(oItem);

            if (System.ClassHelper.IsDerivedOfType(oItem, typeof(cItemRectangle)))
            {
                cItemRectangle item = (cItemRectangle)oItem;
         
                ForeColor = item.ForeColor;
                BorderWidth = item.BorderWidth;
                BackColor = item.BackColor;
                Transparent = item.Transparent;
            }
        }
        public override void Serialize(System.Xml.XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            // Passing false keeps the item's element open so the attributes below are written onto
            // the same element.
            base.Serialize(oXwriter, false);

            oXwriter.WriteAttributeString("ForeColor", ForeColor.ToString());
            oXwriter.WriteAttributeString("BackColor", BackColor.ToString());
            oXwriter.WriteAttributeString("Transparent", Transparent.ToString());
            oXwriter.WriteAttributeString("BorderWidth", BorderWidth.ToString());

            if (bCloseHdrElement)
                oXwriter.WriteEndElement();
        }
        public override void Serialize(System.Xml.XmlTextReader oXreader)
        {
            base.Serialize(oXreader);

            // A missing attribute gives null, which Convert turns into 0 for the integers and
            // false for Transparent.
            ForeColor = System.Convert.ToInt32(oXreader.GetAttribute("ForeColor"));
            BorderWidth = System.Convert.ToInt32(oXreader.GetAttribute("BorderWidth"));
            BackColor = System.Convert.ToInt32(oXreader.GetAttribute("BackColor"));
            Transparent = System.Convert.ToBoolean(oXreader.GetAttribute("Transparent"));
        }
        /// <summary>
        /// No rectangle setting is checked, so validation always succeeds with an empty message.
        /// </summary>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            return true;
        }
        internal override bool IsValid()
        {
            return true;
        }
        #endregion
        /// <summary>
        /// The getter always returns false and the setter ignores its value.
        /// </summary>
        public override bool Editable
        {
            get { return false; }
            set { ;}
        }
        /// <summary>
        /// Two pages: the general item page first, then the rectangle-specific page.
        /// </summary>
        public override LORVETEC.Graphics.GeomEngine.IPropertyPage[] GetPropertyPages()
        {
            LORVETEC.Graphics.GeomEngine.IPropertyPage[] pages = new LORVETEC.Graphics.GeomEngine.IPropertyPage[2];
            pages[0] = new cTemplateItemPage(this);
            pages[1] = new cTemplateRectanglePage(this);
            return pages;
        }
    }
}
