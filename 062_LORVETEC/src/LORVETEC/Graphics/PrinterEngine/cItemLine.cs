using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.PrinterEngine
{
    /// <summary>
    /// Represents a Line in the Template Container.
    /// </summary>
    public class cItemLine : ITemplateItem
    {
        /// <summary>
        /// Represents a Item Border line width
        /// </summary>
        public int BorderWidth = 1;

        /// <summary>
        /// Represents a Item Border dash style
        /// </summary>
        public DashStyle DashStyle;

        /// <summary>
        /// Represents a Item Fore Color
        /// </summary>
        public int ForeColor;

        internal int m_x1;
        internal int m_x2;
        internal int m_y1;
        internal int m_y2;

        internal cItemLine(cTemplateDesignerCtrl oContext) : base(oContext)
        {
            Type = eTemplateItemTypes.Line;
        }

        internal cItemLine(cTemplateDesignerCtrl oContext, int _x1, int _y1, int _x2, int _y2)
            : base(oContext)
        {
            Type = eTemplateItemTypes.Line;

            m_x1 = _x1;
            m_y1 = _y1;
            m_x2 = _x2;
            m_y2 = _y2;

            // The client rectangle must follow the end points, because the designer works with the
            // rectangle rather than the raw coordinates.
            UpdateClientRectangle();
        }

        internal cItemLine(ITemplateItem oItem) : base(oItem)
        {
        }

        /// <summary>
        /// Gets or sets coordinate x1
        /// </summary>
        public int x1
        {
            get
            {
                return m_x1;
            }
            set
            {
                // Every setter rebuilds the client rectangle. Code that writes the m_ fields
                // directly must call UpdateClientRectangle itself.
                m_x1 = value;
                UpdateClientRectangle();
            }
        }

        /// <summary>
        /// Gets or sets coordinate x2
        /// </summary>
        public int x2
        {
            get
            {
                return m_x2;
            }
            set
            {
                m_x2 = value;
                UpdateClientRectangle();
            }
        }

        /// <summary>
        /// Gets or sets coordinate y1
        /// </summary>
        public int y1
        {
            get
            {
                return m_y1;
            }
            set
            {
                m_y1 = value;
                UpdateClientRectangle();
            }
        }

        /// <summary>
        /// Gets or sets coordinate y2
        /// </summary>
        public int y2
        {
            get
            {
                return m_y2;
            }
            set
            {
                m_y2 = value;
                UpdateClientRectangle();
            }
        }

        /// <summary>
        /// Returns the Descriptor inmediate name.
        /// </summary>
        /// <returns>If this instance is a member of the system, returns the Descriptor inmediate name, else returns null</returns>
        internal override string GetDescriptorName()
        {
            return "Line";
        }

        /// <summary>
        /// Gets or sets an unique string identifier for the item. It can be used for dynamically change the Line, when draw it.
        /// </summary>
        internal override string ContextValue
        {
            get
            {
                return this.ForeColor.ToString();
            }
            set
            {
                // The colour is the only value carried here, so the context value is the ForeColor
                // integer written as decimal text. Convert.ToInt32 throws on text that is not a
                // number.
                this.ForeColor = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// This method shifts the EditableLine On specific amounts from its actual position
        /// </summary>
        /// <param name="dx">Represent the shift in the x axis</param>
        /// <param name="dy">Represent the shift in the y axis</param>
        public override void Offset(int dx, int dy)
        {
            m_x1 += dx;
            m_y1 += dy;
            m_x2 += dx;
            m_y2 += dy;
            // The rectangle is shifted in place rather than rebuilt, so it stays in step with the
            // end points only while it was already consistent with them.
            this.ClientRectangle.Offset(dx, dy);
        }

        /// <summary>
        /// This method resize the Item to the new size defined by the points
        /// </summary>
        /// <param name="pt1">Represent the new top left corner</param>
        /// <param name="pt2">Represent the new bottom right corner</param>
        public override void Resize(Point pt1, Point pt2)
        {
            // pt1 becomes the first end point and pt2 the second, so the direction the line slopes
            // across the box follows the caller's points. The rectangle is then left to
            // base.Resize and not rebuilt through UpdateClientRectangle.
            m_x1 = pt1.X;
            m_y1 = pt1.Y;
            m_x2 = pt2.X;
            m_y2 = pt2.Y;

            base.Resize(pt1, pt2);
        }

        internal void UpdateClientRectangle()
        {
            // The rectangle is always normalised so it is never negative in size. For
            // (x1=50,y1=10,x2=20,y2=40) it is X=20, Y=10, Width=30, Height=30. A horizontal or
            // vertical line gives a zero height or width.
            this.ClientRectangle = new Rectangle(
                m_x1 < m_x2 ? m_x1 : m_x2, m_y1 < m_y2 ? m_y1 : m_y2,
                Math.Abs(m_x2 - m_x1), Math.Abs(m_y2 - m_y1));
        }

        internal override void Render(cPrintDocument oDocument, IPrinterGraphics g, PrintPageEventArgs e)
        {
            //Convert the ruler coordinates to destination graphics context coordinates
            Rectangle rc = oDocument.GetPageSystemRectangle(this, this.m_x1, this.m_y1, this.m_x2, this.m_y2);
            int x1 = rc.Left;
            int y1 = rc.Top;
            // Width and height are never negative, so the end points rebuilt here always run from
            // top-left to bottom-right of rc. A line drawn as (100,10)-(20,50) in the template
            // prints as (20,10)-(100,50), so its slope direction is flipped unless
            // GetPageSystemRectangle keeps the order.
            int x2 = rc.Width + x1;
            int y2 = rc.Height + y1;

            // ForeColor holds an RGB integer that is turned into ARGB before the pen is built.
            Pen oPen = new Pen(System.ClassHelper.RgbToArgb(ForeColor), (float)this.BorderWidth);
            oPen.DashStyle = this.DashStyle;
            g.DrawLine(oPen, x1, y1, x2, y2);

            base.Render(oDocument, g, e);
        }

        /// <summary>
        /// Copies the values from the specified Template item to this item.
        /// </summary>
        /// <param name="oItem">The specific template item, where to copy the values</param>
        public override void Copy(ITemplateItem oItem)
        {
            base.Copy(oItem);

            // Colour, width, dash style and end points are copied only from another line.
            if (ClassHelper.IsDerivedOfType(oItem, typeof(cItemLine)))
            {
                cItemLine oItemL = (cItemLine)oItem;
                this.ForeColor = oItemL.ForeColor;
                this.BorderWidth = oItemL.BorderWidth;
                this.DashStyle = oItemL.DashStyle;
                this.m_x1 = oItemL.m_x1;
                this.m_y1 = oItemL.m_y1;
                this.m_x2 = oItemL.m_x2;
                this.m_y2 = oItemL.m_y2;
                UpdateClientRectangle();
            }
        }

        /// <summary>
        /// Writes an XmlElement containing the properties of the Template item to an XmlWriter.
        /// <remarks>Does not close the encapsulating element, which is in charge of the system caller</remarks>
        /// </summary>
        /// <param name="oXwriter">The XmlWriter where to write the element</param>
        /// <param name="bCloseHdrElement">Specify if the header element should be closed</param>
        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            // Passing false keeps the element open so that this class can add its own attributes
            // to it.
            base.Serialize(oXwriter, false);
            oXwriter.WriteAttributeString("ForeColor", ForeColor.ToString());
            oXwriter.WriteAttributeString("BorderWidth", this.BorderWidth.ToString());
            // The dash style is stored as its integer value and read back with a cast, so the
            // numeric values of DashStyle must not change.
            oXwriter.WriteAttributeString("DashStyle", ((int)this.DashStyle).ToString());
            oXwriter.WriteAttributeString("x1", this.m_x1.ToString());
            oXwriter.WriteAttributeString("y1", this.m_y1.ToString());
            oXwriter.WriteAttributeString("x2", this.m_x2.ToString());
            oXwriter.WriteAttributeString("y2", this.m_y2.ToString());

            if (bCloseHdrElement)
                oXwriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the Template Item properties, serialized on the XmlTextReader.Current element
        /// </summary>
        /// <param name="oXreader">The template item serialized</param>
        public override void Serialize(XmlTextReader oXreader)
        {
            base.Serialize(oXreader);
            // A missing attribute gives null, which Convert.ToInt32 turns into 0. An old file
            // without these attributes therefore loads as black, with zero width, a solid dash
            // style and all end points at the origin.
            ForeColor = Convert.ToInt32(oXreader.GetAttribute("ForeColor"));
            this.BorderWidth = Convert.ToInt32(oXreader.GetAttribute("BorderWidth"));
            this.DashStyle = (DashStyle)Convert.ToInt32(oXreader.GetAttribute("DashStyle"));
            this.m_x1 = Convert.ToInt32(oXreader.GetAttribute("x1"));
            this.m_y1 = Convert.ToInt32(oXreader.GetAttribute("y1"));
            this.m_x2 = Convert.ToInt32(oXreader.GetAttribute("x2"));
            this.m_y2 = Convert.ToInt32(oXreader.GetAttribute("y2"));
            // The fields were set directly, so the client rectangle has to be rebuilt here from
            // the loaded coordinates.
            UpdateClientRectangle();
        }

        /// <summary>
        /// Checks the Validity of the Template Item. If the results is false, returns a string with the item error description.
        /// </summary>
        /// <param name="pErrMessage">The template item Error description string</param>
        /// <returns>True if this instance is valid</returns>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            return true;
        }

        internal override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Gets or sets if the item answer to interactive editions in the Template Designer Ctrl
        /// </summary>
        public override bool Editable
        {
            get
            {
                // This always returns false and ignores any value that is set.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the available IPropertypages for the item.
        /// </summary>
        /// <returns>An array of item pages. Each item page is a form with a PropertyPage attribute</returns>
        public override IPropertyPage[] GetPropertyPages()
        {
            // The general item page comes first and the line-specific page second.
            IPropertyPage[] oList = new IPropertyPage[2];
            oList[0] = new cTemplateItemPage(this);
            oList[1] = new cTemplateLinePage(this);
            return oList;
        }
    }
}
