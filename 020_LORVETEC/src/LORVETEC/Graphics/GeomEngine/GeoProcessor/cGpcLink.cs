/*
 * Models a connector drawn as a stepped three-segment line inside its client rectangle, joining
 * one upstream node (LeftLink) to one downstream node (RightLink). m_iOrderFigure picks the corner
 * the line starts from. The contour, hot point and render methods all switch on it the same way,
 * so the first contour point is always the left hot point and the last is the right hot point.
 * Render draws the line, a direction arrow at the centre and red or green end markers, and, when
 * the upstream node is a junction, the filter text for this link's branch. UpdateLinks and
 * UpdateLinksByID are empty, so a link's references are filled in by the nodes at its ends, such
 * as cGpcProgram and cGpcSourceData.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	public class cGpcLink : IGeoProcessorNode
	{
        /// <summary>
        /// Corner layout selector: 1 starts at top-right, 2 at bottom-right, 3 at bottom-left, and
        /// any other value (0 by default) at top-left. The right end is always the diagonally
        /// opposite corner.
        /// </summary>
        internal int m_iOrderFigure = 0;
        /// <summary>
        /// Upstream node. Render marks this end green when it is set and reads junction filters
        /// from it.
        /// </summary>
        public IGeoProcessorNode LeftLink = null;
        /// <summary>
        /// Downstream node. IsLinkedTo follows the chain through it.
        /// </summary>
        public IGeoProcessorNode RightLink = null;

        internal cGpcLink(cGeoProcessorCtrl oGpcContext) : base(oGpcContext) 
        {
            Type = IGeoProcessorNode.eGeoProcessorTypes.Link;
        }

        internal cGpcLink(cGeoProcessorCtrl oGpcContext, Rectangle oClientRect) : base(oGpcContext, oClientRect)
        {
            Type = IGeoProcessorNode.eGeoProcessorTypes.Link;
        }

		internal cGpcLink(IGeoProcessorNode oGpcNode) : base(oGpcNode)
		{
		}

        /// <summary>
        /// The array is ordered left end, then right end. Both points move with m_iOrderFigure.
        /// </summary>
        internal override Point[] GetHotPoints()
        {
            return new Point[] { GetLeftHotPoint(), GetRightHotPoint() };
        }

        /// <summary>
        /// Builds a four-point polyline: the start corner, a horizontal run to the vertical line at
        /// half the width, a vertical run across the full height, then a horizontal run to the
        /// opposite corner. Example for rc = (0,0,40,20) with order 0:
        /// (0,0),(20,0),(20,20),(40,20). cx rounds down for odd widths.
        /// </summary>
        internal Point[] GetContourPoints()
        {
            Rectangle rc = this.ClientRectangle;
            int cx = rc.Width / 2;
            switch (m_iOrderFigure)
			{
				case 1: return new Point[] {new Point(rc.Right	, rc.Top)   , 
										    new Point(rc.Right - cx	, rc.Top)   , 
										    new Point(rc.Right - cx	, rc.Bottom), 
										    new Point(rc.Left		, rc.Bottom)}; 
				case 2: return new Point[] {new Point(rc.Right	, rc.Bottom), 
										    new Point(rc.Right - cx	, rc.Bottom), 
										    new Point(rc.Right - cx	, rc.Top)   , 
										    new Point(rc.Left		, rc.Top)}; 
				case 3: return new Point[] {new Point(rc.Left	, rc.Bottom), 
										    new Point(rc.Left + cx	, rc.Bottom), 
										    new Point(rc.Left + cx	, rc.Top)   , 
										    new Point(rc.Right		, rc.Top)}; 
				default: return new Point[]{new Point(rc.Left	, rc.Top)   , 
										    new Point(rc.Left + cx	, rc.Top)   , 
										    new Point(rc.Left + cx	, rc.Bottom), 
										    new Point(rc.Right		, rc.Bottom)}; 
            }
        }

        /// <summary>
        /// Same corner as the first point of GetContourPoints for the same m_iOrderFigure.
        /// </summary>
        internal Point GetLeftHotPoint()
        {
            Rectangle rc = this.ClientRectangle;
            switch (m_iOrderFigure)
			{
				case 1: return new Point(rc.Right	, rc.Top   ); 
				case 2: return new Point(rc.Right	, rc.Bottom); 
				case 3: return new Point(rc.Left	, rc.Bottom); 
				default: return new Point(rc.Left	, rc.Top   ); 
			}
        }

        /// <summary>
        /// Same corner as the last contour point, opposite the left hot point.
        /// </summary>
        internal Point GetRightHotPoint()
        {
            Rectangle rc = this.ClientRectangle;
            switch (m_iOrderFigure)
			{
				case 1: return new Point(rc.Left	, rc.Bottom); 
				case 2: return new Point(rc.Left	, rc.Top   ); 
				case 3: return new Point(rc.Right	, rc.Top   ); 
				default: return new Point(rc.Right	, rc.Bottom);		
			}
        }

        internal override void Render(System.Drawing.Graphics g)
        {   
            Point[] oContPtArray = this.GetContourPoints();
            // The base drawing is done first, so the connector line is painted over it.
            base.Render(g);
            Pen oCurPen = new Pen(Color.Black, 2);
            g.DrawLines(oCurPen, oContPtArray);

            // For figures 1 and 2 the junction label is raised by one grid step. Otherwise it sits
            // at centre height.
            int joinAddY = (m_iOrderFigure == 1 || m_iOrderFigure == 2 ? -(m_oGpcContext.GridSize) : 0);
            
            // Reuses the same pen, widened to 6 with an arrow-anchor end cap, so the 3-pixel lines
            // below appear as arrowheads.
            oCurPen.Width = 6;
            oCurPen.EndCap = LineCap.ArrowAnchor;
            Rectangle rc = this.ClientRectangle;
            Point ptCenter = new Point(rc.Left + rc.Width/2, rc.Top + rc.Height/2);
            // The end of each short line sets the arrow direction. It points up for 2 and 3, and
            // down for 1 and the default when the rectangle has height. When the height is zero or
            // less it points horizontally: left for 1 and right for the default, following the
            // flat run of the line.
            switch (m_iOrderFigure)
            {
                case 2 :
                case 3 : g.DrawLine(oCurPen, ptCenter.X, ptCenter.Y - 3, ptCenter.X, ptCenter.Y - 6); 
                         break;
                case 1 : if (rc.Height <= 0)
                         g.DrawLine(oCurPen, ptCenter.X + 3, ptCenter.Y, ptCenter.X, ptCenter.Y );
                         else
                         g.DrawLine(oCurPen, ptCenter.X, ptCenter.Y + 3, ptCenter.X, ptCenter.Y + 6); 
                         break;
			    default: if (rc.Height <= 0)
                         g.DrawLine(oCurPen, ptCenter.X, ptCenter.Y, ptCenter.X + 3, ptCenter.Y);
                         else
                         g.DrawLine(oCurPen, ptCenter.X, ptCenter.Y + 3, ptCenter.X, ptCenter.Y + 6); 
                         break;
            }

            // End markers are green when the matching link is set and red when it is not. The
            // first contour point is the left end and the last is the right end.
            g.FillEllipse(LeftLink != null ? Brushes.Green : Brushes.Red, oContPtArray[0].X - 3, oContPtArray[0].Y - 3, 6, 6);
            g.FillEllipse(RightLink != null ? Brushes.Green : Brushes.Red, oContPtArray[oContPtArray.GetLength(0)-1].X - 3, oContPtArray[oContPtArray.GetLength(0)-1].Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, oContPtArray[0].X - 3, oContPtArray[0].Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, oContPtArray[oContPtArray.GetLength(0)-1].X - 3, oContPtArray[oContPtArray.GetLength(0)-1].Y - 3, 6, 6);

            // When the upstream node is a junction, finds this link's position among the
            // junction's RightLinks and labels it with the filter at the same index.
            if (LeftLink != null && ClassHelper.IsDerivedOfType(LeftLink, typeof(cGpcJunction)))
            {
                cGpcJunction oJunction = (cGpcJunction)LeftLink;
                string strRemainTitle = ResourceHelper.GetString("GeoProcessor.PromptRemainFilter").ToUpper();
                bool bFilterCloner = oJunction.FilterClonerMode;
                // iNum is 0 when RightLinks is null, so the loop does not run.
                for (int idx = 0, iNum = (oJunction.RightLinks != null ? oJunction.RightLinks.Count : 0); idx < iNum; idx++)
                {
                    if (oJunction.RightLinks[idx] == this)
                    {
                        // A missing filter at that index gives an empty label instead of an
                        // out-of-range access.
                        string strText = (idx < oJunction.Filters.Count ? oJunction.Filters[idx].ToString() : string.Empty);
		                int x = rc.Left + rc.Width/2 + m_oGpcContext.GridSize;
		                int y = rc.Top + rc.Height/2 + joinAddY;

                        // Cloner mode replaces any filter text with the cloner title in brown. A
                        // filter matching the remain-filter prompt (compared in upper case) shows
                        // the remain title in blue. Any other text is drawn in black.
                        if (bFilterCloner)
                        {
                            strText = ResourceHelper.GetString("GeoProcessor.PromptClonerTitle");
                            g.DrawString(strText, m_oGpcContext.Font, Brushes.Brown, x, y);
                        }
                        else if (strText.ToUpper() == strRemainTitle)
                        {
                            strText = ResourceHelper.GetString("GeoProcessor.PromptRemainTitle");
                            g.DrawString(strText, m_oGpcContext.Font, Brushes.Blue, x, y);
                        }
                        else g.DrawString(strText, m_oGpcContext.Font, Brushes.Black, x, y);
                        // Stops at the first match, so only one label is drawn.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the order and both neighbour references only when the source is a cGpcLink or
        /// derived type. The neighbour objects are shared, not duplicated.
        /// </summary>
        public override void Copy(IGeoProcessorNode oGpcNode)
        {
            base.Copy(oGpcNode);

            if (ClassHelper.IsDerivedOfType(oGpcNode, typeof(cGpcLink)))
            {
                cGpcLink oLink = (cGpcLink)oGpcNode;
                m_iOrderFigure = oLink.m_iOrderFigure;
                LeftLink  = oLink.LeftLink;
                RightLink = oLink.RightLink;
            }
        }

        /// <summary>
        /// Writes base attributes without closing the element, then OrderFigure and the neighbours'
        /// ids, with -9999 for a missing neighbour. The element is closed only when
        /// bCloseHdrElement is true.
        /// </summary>
        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            base.Serialize(oXwriter, false);

            oXwriter.WriteAttributeString("OrderFigure", m_iOrderFigure.ToString());
            if (LeftLink != null)
                 oXwriter.WriteAttributeString("LeftLink", LeftLink.id.ToString());
            else oXwriter.WriteAttributeString("LeftLink", (-9999).ToString());
            if (RightLink != null)
                 oXwriter.WriteAttributeString("RightLink", RightLink.id.ToString());
            else oXwriter.WriteAttributeString("RightLink", (-9999).ToString());

            if (bCloseHdrElement)
                oXwriter.WriteEndElement();
        }

        /// <summary>
        /// Restores only base data and OrderFigure. A missing OrderFigure converts to 0, the
        /// default figure. The neighbour references are set later by the end nodes when they run
        /// UpdateLinksByID.
        /// </summary>
        public override void Serialize(XmlTextReader oXreader)
        {
            base.Serialize(oXreader);
            m_iOrderFigure = Convert.ToInt32(oXreader.GetAttribute("OrderFigure"));
        }

        /// <summary>
        /// Adds one message line per missing end and succeeds only when both ends are set, the same
        /// condition IsValid checks.
        /// </summary>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            if (LeftLink == null)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullLeftLK") + Environment.NewLine;
            if (RightLink == null)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullRightLK") + Environment.NewLine;

            return(pErrMessage.Length == 0);
        }

        internal override bool IsValid()
        {
            return (LeftLink != null && RightLink != null);
        }

        /// <summary>
        /// Does not compare itself with oGpcNode. It only delegates downstream, so the search ends
        /// at a node that matches or that has no right link.
        /// </summary>
        internal override bool IsLinkedTo(IGeoProcessorNode oGpcNode)
        {
            if (RightLink == null)
                return false;
            else
                return(RightLink.IsLinkedTo(oGpcNode));
        }

        internal override void UpdateLinks()
        {
        } 

        internal override void UpdateLinksByID()
        {
        }

        /// <summary>
        /// Clears only this link's references. The neighbours keep theirs.
        /// </summary>
        internal void ClearLinks()
        {
            LeftLink = RightLink = null;	
        }

        public override IPropertyPage[] GetPropertyPages()
        {
            return null;
        }
    }
}
