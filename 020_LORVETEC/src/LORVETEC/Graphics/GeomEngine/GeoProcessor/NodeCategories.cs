/*
 * Defines three node kinds for a graphical geoprocessing diagram: a junction that fans one
 * incoming link out to several outgoing links, each paired with a filter that selects elements; a
 * grouper that merges several incoming links into one outgoing link; and a catalog node that
 * appears only while the context's EcfContext is open. Each node draws itself from its
 * grid-snapped client rectangle. It connects to links in one of two ways: by geometry in
 * UpdateLinks, which probes link ends at its left and right hot points, or by stored IDs in
 * UpdateLinksByID. Reading XML only records link IDs, so a loaded node has no live links until
 * UpdateLinksByID runs, and -9999 marks "no link" both in the attributes and in the pending ID
 * fields.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Xml;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
    #region LORVETEC Junction class definition

    /// <summary>
    /// Splits one upstream link into several downstream links. MyProcess runs the elements of each
    /// upstream result through one of the Filters and collects the matches into an output buffer
    /// group.
    /// </summary>
    public class cGpcJunction : IGeoProcessorNode
    {
        #region Class member variables

        /// <summary>
        /// Single incoming link. Render colours the left hot point red while this is null, and
        /// Validate and IsValid reject the node.
        /// </summary>
        public cGpcLink LeftLink;
        /// <summary>
        /// Filter strings, paired by position with RightLinks. An entry equal to the
        /// PromptRemainFilter keyword selects elements matched by no other filter; an entry equal
        /// to the PromptRemainCloner keyword switches the node to cloner mode.
        /// </summary>
        public ArrayList Filters = new ArrayList();
        public string Description = string.Empty;
        /// <summary>
        /// Left link ID read from XML and held until UpdateLinksByID resolves it. -9999 means none
        /// is pending.
        /// </summary>
        private int m_iLeftID = -9999;

        public ArrayList RightLinks = new ArrayList();
        /// <summary>
        /// Right link IDs (ints) read from XML and waiting for UpdateLinksByID. The list is emptied
        /// once they are resolved.
        /// </summary>
        private ArrayList m_oRightIDs = new ArrayList();

        /// <summary>
        /// Gains one group per MyProcess call and is released only by Dispose, so buffered output
        /// outlives each processing call.
        /// </summary>
        private cGpcOutputBufferGroup[] m_pOutputBuffers;

        #endregion

        #region Class constructors

        internal cGpcJunction(cGeoProcessorCtrl oGpcContext)
            : base(oGpcContext)
        {
            this.Type = eGeoProcessorTypes.Junction;
        }
        internal cGpcJunction(cGeoProcessorCtrl oGpcContext, Rectangle oClientRect)
            : base(oGpcContext, oClientRect)
        {
            this.Type = eGeoProcessorTypes.Junction;
        }
        /// <summary>
        /// Unlike the other two constructors, this one leaves Type to the base constructor.
        /// </summary>
        internal cGpcJunction(IGeoProcessorNode oGpcNode)
            : base(oGpcNode)
        {

        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Disposes every buffer group collected by MyProcess and drops the array, so a second call
        /// finds null and does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (m_pOutputBuffers != null)
            {
                foreach (cGpcOutputBufferGroup buff in m_pOutputBuffers)
                {
                    buff.Dispose();
                }
                m_pOutputBuffers = null;
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns the midpoints of the left and right edges, snapped to the grid. UpdateLinks
        /// probes these same points and Render marks them. For a rectangle (0,0,40,20) the points
        /// are (0,10) and (40,10) before snapping.
        /// </summary>
        internal override Point[] GetHotPoints()
        {
            Rectangle rcNode = this.ClientRectangle;
            return new Point[]
                {
                    m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2),
                    m_oGpcContext.FixToGrid(rcNode.Right, rcNode.Top + rcNode.Height / 2)
                };
        }

        /// <summary>
        /// Triangle with its apex at the left-edge midpoint and its base along the right edge. The
        /// first point is repeated so that DrawLines closes the outline.
        /// </summary>
        private Point[] GetContourPoints()
        {
            Rectangle rcNode = this.ClientRectangle;
            return m_oGpcContext.FixToGrid(
                        new Point[]{
                            new Point(rcNode.Left, rcNode.Top + rcNode.Height / 2),
                            new Point(rcNode.Right, rcNode.Top),
                            new Point(rcNode.Right, rcNode.Bottom),
                            new Point(rcNode.Left, rcNode.Top + rcNode.Height / 2)
                        }
                    );
        }

        /// <summary>
        /// Draws the fill and the outline, then a 6-pixel dot centred on each hot point: green when
        /// that side is connected, red when not. The description goes inside, or "---" when empty.
        /// base.Render runs last, so whatever it draws lies on top.
        /// </summary>
        internal override void Render(System.Drawing.Graphics g)
        {
            Point[] pts = GetContourPoints();
            g.FillPolygon(Brushes.LightGray, pts);
            g.DrawLines(new Pen(Color.DarkBlue, 2), pts);

            Rectangle rcNode = this.ClientRectangle;
            Point pt;
            pt = m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2);
            g.FillEllipse(LeftLink == null ? Brushes.Red : Brushes.Green, pt.X - 3, pt.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, pt.X - 3, pt.Y - 3, 6, 6);
            pt = m_oGpcContext.FixToGrid(rcNode.Right, rcNode.Top + rcNode.Height / 2);
            g.FillEllipse(RightLinks.Count == 0 ? Brushes.Red : Brushes.Green, pt.X - 3, pt.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, pt.X - 3, pt.Y - 3, 6, 6);

            g.DrawString(Description.Length == 0 ? "---" : Description, m_oGpcContext.Font, Brushes.Black, rcNode, ms_oDrawFormat);
            base.Render(g);
        }

        /// <summary>
        /// Acts only when the source is a cGpcJunction or derived. Filters and RightLinks become
        /// new lists holding the same entries, so later adding or removing entries does not affect
        /// the source, but the link objects, including LeftLink, are shared.
        /// </summary>
        public override void Copy(IGeoProcessorNode oGpcNode)
        {
            base.Copy(oGpcNode);
            if (ClassHelper.IsDerivedOfType(oGpcNode, typeof(cGpcJunction)))
            {
                cGpcJunction oJunction = (cGpcJunction)oGpcNode;
                this.Filters = new ArrayList(oJunction.Filters);
                this.Description = oJunction.Description;
                this.LeftLink = oJunction.LeftLink;
                this.RightLinks = new ArrayList(oJunction.RightLinks);
            }
        }

        /// <summary>
        /// base.Serialize is called with false so these attributes land on the same element it
        /// opens. The element is closed only when the caller asks. Filters are joined with a
        /// trailing ';', so ["A","B"] becomes "A;B;".
        /// </summary>
        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            base.Serialize(oXwriter, false);
            oXwriter.WriteAttributeString("Description", this.Description);
            int i;
            string sz = string.Empty;
            for (i = 0; i < this.Filters.Count; i++)
            {
                sz = sz + this.Filters[i].ToString() + ";";
            }
            // The attribute name carries the node id, for example "Filters_7". The reader must
            // therefore know the id before it can find this attribute.
            oXwriter.WriteAttributeString("Filters_" + this.id.ToString(), sz);
            if (this.LeftLink != null)
            {
                oXwriter.WriteAttributeString("LeftLink", this.LeftLink.id.ToString());
            }
            else
            {
                oXwriter.WriteAttributeString("LeftLink", (-9999).ToString());
            }
            // Right links are written as link ids, for example "12;15;". With no links the
            // attribute holds "-9999;", which the reader drops.
            if (this.RightLinks != null && this.RightLinks.Count > 0)
            {
                sz = string.Empty;
                for (i = 0; i < this.RightLinks.Count; i++)
                {
                    sz = sz + ((IGeoProcessorNode)this.RightLinks[i]).id.ToString() + ";";
                }
                oXwriter.WriteAttributeString("RightLinks", sz);
            }
            else
            {
                oXwriter.WriteAttributeString("RightLinks", (-9999).ToString() + ";");
            }
            if (bCloseHdrElement)
            {
                oXwriter.WriteEndElement();
            }
        }
        /// <summary>
        /// base.Serialize must run first because this.id, which it presumably restores, forms the
        /// filter attribute name. Filters are split on ';' and empty pieces dropped, so "A;B;"
        /// gives A and B. Links are only recorded as IDs here.
        /// </summary>
        public override void Serialize(XmlTextReader oXreader)
        {
            base.Serialize(oXreader);
            this.Description = oXreader.GetAttribute("Description");
            m_iLeftID = Convert.ToInt32(oXreader.GetAttribute("LeftLink"));
            this.Filters.Clear();
            string sz = oXreader.GetAttribute("Filters_" + this.id.ToString());
            if (sz != null && sz.Length > 0)
            {
                string[] aFilters = sz.Split(new char[] { ';' });
                for (int i = 0; i < aFilters.GetLength(0); i++)
                {
                    if (aFilters[i] != null && aFilters[i].Length > 0)
                    {
                        this.Filters.Add(aFilters[i]);
                    }
                }
            }
            // The live right links are cleared now and rebuilt from m_oRightIDs by
            // UpdateLinksByID. The "-9999" entry yields no ID.
            this.RightLinks.Clear();
            m_oRightIDs.Clear();
            sz = oXreader.GetAttribute("RightLinks");
            if (sz != null && sz.Length > 0)
            {
                string[] aRightLinks = sz.Split(new char[] { ';' });
                for (int i = 0; i < aRightLinks.GetLength(0); i++)
                {
                    if (aRightLinks[i] != null && aRightLinks[i].Length > 0)
                    {
                        if (aRightLinks[i] != (-9999).ToString())
                        {
                            m_oRightIDs.Add(ClassHelper.ToInt32(aRightLinks[i]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces Filters with the ArrayList stored under "Filters_&lt;id&gt;", taking that list
        /// itself rather than a copy. A missing key or a value of another type leaves Filters
        /// unchanged.
        /// </summary>
        internal void RedefineParameters(Hashtable oAttributes)
        {
            object value = oAttributes["Filters_" + this.id.ToString()];
            if (value != null && value is ArrayList)
            {
                Filters = (ArrayList)value;
            }
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, adding one resource message
        /// per line. It returns true only when no message was added.
        /// </summary>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            if (this.Filters.Count == 0)
            {
                pErrMessage = pErrMessage + ResourceHelper.GetString("GeoProcessor.PromptNullProgram") + Environment.NewLine;
            }
            if (this.LeftLink == null)
            {
                pErrMessage = pErrMessage + ResourceHelper.GetString("GeoProcessor.PromptNullLeftLK") + Environment.NewLine;
            }
            if (this.RightLinks == null || this.RightLinks.Count <= 0)
            {
                pErrMessage = pErrMessage + ResourceHelper.GetString("GeoProcessor.PromptNullRightLK") + Environment.NewLine;
            }
            // Filters and right links are paired by position, so their counts must match. As in
            // IsValid, cloner mode is exempt from this check.
            if (this.RightLinks.Count != this.Filters.Count && !this.FilterClonerMode)
            {
                pErrMessage = pErrMessage + ResourceHelper.GetString("GeoProcessor.PromptNullFilter") + Environment.NewLine;
            }
            return pErrMessage.Length == 0;
        }
        /// <summary>
        /// Boolean form of Validate. A non-empty Filters list follows from the other terms: equal
        /// counts with at least one right link need a filter, and cloner mode needs a keyword
        /// entry.
        /// </summary>
        internal override bool IsValid()
        {
            return this.LeftLink != null && this.RightLinks.Count > 0 && (this.RightLinks.Count == this.Filters.Count || FilterClonerMode);
        }

        /// <summary>
        /// Depth-first walk downstream. It returns true if oGpcNode is this node or is reached
        /// through the RightLink node of any right link.
        /// </summary>
        internal override bool IsLinkedTo(IGeoProcessorNode oGpcNode)
        {
            if (this == oGpcNode)
            {
                return true;
            }
            if (this.RightLinks.Count > 0)
            {
                foreach (cGpcLink link in this.RightLinks)
                {
                    if (link.RightLink.IsLinkedTo(oGpcNode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds connections from geometry. Both sides are cleared first, then the node
        /// collection is asked for links at the left hot point (flag false) and the right hot point
        /// (flag true). Only the first link found on the left is kept; every link found on the
        /// right is kept. Each link gets a back-reference to this node, so both ends agree.
        /// </summary>
        internal override void UpdateLinks()
        {
            this.LeftLink = null;
            this.RightLinks.Clear();
            Rectangle rcNode = this.ClientRectangle;
            Point ptLeftLink = m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2);
            cGpcLink[] aLinks = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptLeftLink, false);
            if (aLinks != null && aLinks.GetLength(0) > 0)
            {
                this.LeftLink = aLinks[0];
                aLinks[0].RightLink = this;
            }
            Point ptRightLink = m_oGpcContext.FixToGrid(rcNode.Right, rcNode.Top + rcNode.Height / 2);
            aLinks = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptRightLink, true);
            if (aLinks != null && aLinks.GetLength(0) > 0)
            {
                for (int i = 0; i < aLinks.GetLength(0); i++)
                {
                    this.RightLinks.Add(aLinks[i]);
                    aLinks[i].LeftLink = this;
                }
            }
        }
        /// <summary>
        /// Turns the IDs read by Serialize into live links and sets each link's back-reference. IDs
        /// with no matching link are skipped. The pending IDs are then consumed, so calling this
        /// again leaves the node without links.
        /// </summary>
        internal override void UpdateLinksByID()
        {
            this.LeftLink = null;
            this.RightLinks.Clear();
            if (m_oRightIDs.Count > 0)
            {
                cGpcLink link = null;
                for (int i = 0; i < m_oRightIDs.Count; i++)
                {
                    link = m_oGpcContext.m_oProcessorNodes.GetLink((int)m_oRightIDs[i]);
                    if (link != null)
                    {
                        link.LeftLink = this;
                        this.RightLinks.Add(link);
                    }
                }
                m_oRightIDs.Clear();
            }
            if (m_iLeftID != -9999)
            {
                this.LeftLink = m_oGpcContext.m_oProcessorNodes.GetLink(m_iLeftID);
                if (this.LeftLink != null)
                {
                    this.LeftLink.RightLink = this;
                }
                m_iLeftID = -9999;
            }
        }

        /// <summary>
        /// Builds a new output buffer group for this call and adds it to m_pOutputBuffers, where it
        /// stays until Dispose. Each element of each upstream result is then sent to that group. In
        /// cloner mode every element passes. If Filters[indexFilter] is the remain keyword, an
        /// element passes only when no other filter matches it. Otherwise an element passes when it
        /// matches Filters[indexFilter].
        /// </summary>
        internal cGpcResult[] MyProcess(cGpcResult[] pGpcResults, int indexFilter, bool bBufferToFile, bool bMakeCopy, cGpcProgressDlg oProgressDlg)
        {
            bool optFilterCloner = this.FilterClonerMode;
            // indexFilter is not read in cloner mode.
            string filterMethod = optFilterCloner?string.Empty:this.Filters[indexFilter].ToString();
            cGpcOutputBufferGroup oOutputBuffer = new cGpcOutputBufferGroup(m_oGpcContext, bBufferToFile);
            if (m_pOutputBuffers != null)
            {
                ArrayList buffers = new ArrayList(m_pOutputBuffers);
                buffers.Add(oOutputBuffer);
                m_pOutputBuffers = (cGpcOutputBufferGroup[])buffers.ToArray(typeof(cGpcOutputBufferGroup));
            }
            else
            {
                m_pOutputBuffers = new cGpcOutputBufferGroup[] { oOutputBuffer };
            }
            // Both sides of every keyword comparison are upper-cased, so the keyword matches in
            // any case.
            string remainFilter = ResourceHelper.GetString("GeoProcessor.PromptRemainFilter").ToUpper();
            object validatorCommon = null;
            object[] aValidatorRemain = null;
            if (optFilterCloner)
            {
                validatorCommon = null;
                aValidatorRemain = null;
            }
            else if (filterMethod.ToUpper() == remainFilter)
            {
                // Example: Filters ["F1","F2",remain] with indexFilter 2 builds validators for F1
                // and F2 only. An element matching neither of them is kept.
                ArrayList pValidators = new ArrayList();
                foreach (string sz in this.Filters)
                {
                    if (sz.ToUpper() != remainFilter)
                    {
                        pValidators.Add(cGisFile.GetSQLValidator(sz));
                    }
                }
                aValidatorRemain = (object[])pValidators.ToArray(typeof(object));
            }
            else
            {
                validatorCommon = cGisFile.GetSQLValidator(filterMethod);
            }

            int s, r, m, n;
            cGpcResult gpcResult;
            cElement element;
            cFeatureCursor oFeatureCursor;
            cGpcOutputBuffer oOutputHandle;
            bool optRemaining;

            //using original filter semantic: 1) perform upstream result filtering,
            for (s = pGpcResults.GetLength(0), r = 0; r < s; r++)
            {
                gpcResult = pGpcResults[r];
                oFeatureCursor = gpcResult.GisFile.FeatureCursor;
                // One output handle per upstream result, all within the same buffer group.
                oOutputHandle = oOutputBuffer.CreateInstance(gpcResult);
                //..then conditionally process downstream results (via current thread)...
                for (m = 0, n = oFeatureCursor.NumElements; m < n; m++)
                {
                    // Elements that GetValidatedElement rejects (null) skip the filters, the
                    // progress update and the collection step entirely.
                    element = this.GetValidatedElement(oFeatureCursor, m, bBufferToFile, bMakeCopy, false);
                    if (element != null)
                    {
                        if (optFilterCloner)
                        {
                            oOutputHandle.Add(element);
                        }
                        else if (validatorCommon == null && aValidatorRemain != null)
                        {
                            optRemaining = true;
                            foreach (object validator in aValidatorRemain)
                            {
                                if (cGisFile.ValidateSQL(validator, element))
                                {
                                    optRemaining = false;
                                    break;
                                }
                            }
                            if (optRemaining)
                            {
                                oOutputHandle.Add(element);
                            }
                        }
                        else if (cGisFile.ValidateSQL(validatorCommon, element))
                        {
                            oOutputHandle.Add(element);
                        }
                        // Progress is updated only at multiples of 1000 that yield an element. For
                        // example, m=3000 with n=12000 shows 25 %.
                        if (oProgressDlg != null && m % 1000 == 0)
                        {
                            oProgressDlg.PercentDone = (int)(m * 100.0 / n);
                            oProgressDlg.Message = oProgressDlg.PercentDone.ToString() + " %";
                        }
                        //force silent garbage recollection on every 5k downstream element:
                        //Note that GC could help in reducing the memory footprint,... if
                        //one has the luck to hit it exactly at the proper cycle time!!
                        if (m % 5000 == 0)
                        {
                            oOutputHandle.DisposeSourceResources(false);
                            System.GC.Collect();
                            System.GC.WaitForPendingFinalizers();
                        }
                    }
                }
            }
            //...and 2) finally harvest all conditionally processed downstream results from all the
            //upstream results (and dispatch the lot!)
            return oOutputBuffer.Dispatch();
        }
        /// <summary>
        /// Recomputed on every read, including the resource lookup. MyProcess reads it once into a
        /// local.
        /// </summary>
        internal bool FilterClonerMode
        {
            /// <summary>
            /// Determines whether or not to enable Filter-Cloning based on current Filters definition.
            /// </summary>
            get
            {
                string remainFilter = ResourceHelper.GetString("GeoProcessor.PromptRemainCloner").ToUpper();
                //enables Filter-Cloning mode if any array element equals cloner keyword:
                foreach (string sz in this.Filters)
                {
                    if (sz.ToUpper() == remainFilter)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Returns null for elements with no points or marked deleted. It optionally resets a
        /// transformed element, and moves error records when an EcfContext exists. With bMakeCopy
        /// it returns a clone that carries the errors, and releases the original from the cursor
        /// when the original is unmodified outside a memory session.
        /// </summary>
        private cElement GetValidatedElement(cFeatureCursor oFeatureCursor, int index, bool bBufferToFile, bool bMakeCopy, bool bForceNonTransformed)
        {
            cElement element = oFeatureCursor.GetElement(index, true);
            if (element.Geometry.NumPoints <= 0 || element.Geometry.pPoints == null || (element.State & eGeometryStates.Deleted) != 0)
            {
                //ignore deleted or useless elements:
                return null;
            }
            if (bForceNonTransformed && oFeatureCursor.m_oGisFile != null && (oFeatureCursor.m_oGisFile.State & eGeometryStates.Transformed) != 0 && (element.State & eGeometryStates.Transformed) != 0)
            {
                //reset element source state if processing a transformation-enabled GIS in read-only:
                oFeatureCursor.m_oGisFile.ResetTransform(element);
            }
            cEcfConfiguration oEcfContext = this.m_oGpcContext.EcfContext;
            if (oEcfContext != null)
            {
                if (bBufferToFile)
                {
                    //reset error state of copied elements now and do not buffer them:
                    //...this way we will be comparing only SAVED errors at table level:
                    oEcfContext.ErrorsHandler.ReassignsErrorsAsNormal(element, oFeatureCursor.m_oGisFile.SourceName, index);
                }
            }
            // The clone, not the cursor's element, is what reaches the output, so the release
            // below does not affect the returned value.
            if (bMakeCopy)
            {
                //record copies must be updated before modified state is checked:
                //...need to copy errors to destination cloned element:
                cElement clone = element.Clone();
                if (oEcfContext != null)
                {
                    oEcfContext.ErrorsHandler.ReassignsErrors(clone, element);
                }
                if (!element.IsModified() && !oFeatureCursor.IsMemSession())
                {
                    //release original unchanged copied elements and do not buffer them (MEM mode ignores this test!!)
                    oFeatureCursor.ReleaseElement(index);
                }
                return clone;
            }
            return element;
        }
        /// <summary>
        /// Same as the five-argument form with bForceNonTransformed set to false.
        /// </summary>
        private cElement GetValidatedElement(cFeatureCursor oFeatureCursor, int index, bool bBufferToFile, bool bMakeCopy)
        {
            return this.GetValidatedElement(oFeatureCursor, index, bBufferToFile, bMakeCopy, false);
        }

        #region Property Pages

        /// <summary>
        /// A single junction page bound to this node.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages()
        {
            return new IPropertyPage[] { new cGpcJunctionPage(this) };
        }

        #endregion

        #endregion
    }

    #endregion

    #region LORVETEC Groupper class definition

    /// <summary>
    /// Merges several upstream links into one downstream link. It mirrors cGpcJunction with the
    /// sides swapped and has no filters.
    /// </summary>
    public class cGpcGroupper : IGeoProcessorNode
    {
        #region Class member variables

        public string Description = string.Empty;
        /// <summary>
        /// Only reset in this file: set to int.MinValue when a process starts and to 0 when it
        /// ends.
        /// </summary>
        public int UnresolvedLeftLinks;

        /// <summary>
        /// Incoming links. Render shows the left dot red while this is empty.
        /// </summary>
        public ArrayList LeftLinks = new ArrayList();
        /// <summary>
        /// Left link ID ints read from XML, waiting for UpdateLinksByID.
        /// </summary>
        private ArrayList m_oLeftIDs = new ArrayList();

        public cGpcLink RightLink;
        /// <summary>
        /// Right link ID read from XML. -9999 means none is pending.
        /// </summary>
        private int m_iRightID = -9999;

        public ArrayList ResolvedBuffer = new ArrayList();

        #endregion

        #region Class constructors

        internal cGpcGroupper(cGeoProcessorCtrl oGpcContext)
            : base(oGpcContext)
        {
            this.Type = eGeoProcessorTypes.Grouper;
        }
        internal cGpcGroupper(cGeoProcessorCtrl oGpcContext, Rectangle oClientRect)
            : base(oGpcContext, oClientRect)
        {
            this.Type = eGeoProcessorTypes.Grouper;
        }
        internal cGpcGroupper(IGeoProcessorNode oGpcNode)
            : base(oGpcNode)
        {

        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Same hot point positions as the junction: the left and right edge midpoints.
        /// </summary>
        internal override Point[] GetHotPoints()
        {
            Rectangle rcNode = this.ClientRectangle;
            return new Point[]
                {
                    m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2),
                    m_oGpcContext.FixToGrid(rcNode.Right, rcNode.Top + rcNode.Height / 2)
                };
        }

        /// <summary>
        /// Triangle with its base along the left edge and its apex at the right-edge midpoint,
        /// closed by repeating the first point.
        /// </summary>
        private Point[] GetContourPoints()
        {
            Rectangle rcNode = this.ClientRectangle;
            return m_oGpcContext.FixToGrid(
                        new Point[]{
                            new Point(rcNode.Left, rcNode.Top),
                            new Point(rcNode.Right, rcNode.Top + rcNode.Height / 2),
                            new Point(rcNode.Left, rcNode.Bottom),
                            new Point(rcNode.Left, rcNode.Top)
                        }
                    );
        }

        /// <summary>
        /// Same drawing order as the junction, but an empty description draws nothing instead of
        /// "---".
        /// </summary>
        internal override void Render(System.Drawing.Graphics g)
        {
            Point[] pts = GetContourPoints();
            g.FillPolygon(Brushes.LightBlue, pts);
            g.DrawLines(new Pen(Color.DarkBlue, 2), pts);

            Rectangle rcNode = this.ClientRectangle;
            Point pt;
            pt = m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2);
            g.FillEllipse(LeftLinks.Count == 0 ? Brushes.Red : Brushes.Green, pt.X - 3, pt.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, pt.X - 3, pt.Y - 3, 6, 6);
            pt = m_oGpcContext.FixToGrid(rcNode.Right, rcNode.Top + rcNode.Height / 2);
            g.FillEllipse(RightLink == null ? Brushes.Red : Brushes.Green, pt.X - 3, pt.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, pt.X - 3, pt.Y - 3, 6, 6);

            g.DrawString(Description.Length == 0 ? string.Empty : Description, m_oGpcContext.Font, Brushes.Black, rcNode, ms_oDrawFormat);
            base.Render(g);
        }

        /// <summary>
        /// Acts only for a cGpcGroupper source. LeftLinks becomes a new list of the same links, and
        /// RightLink is shared.
        /// </summary>
        public override void Copy(IGeoProcessorNode oGpcNode)
        {
            base.Copy(oGpcNode);
            if (ClassHelper.IsDerivedOfType(oGpcNode, typeof(cGpcGroupper)))
            {
                cGpcGroupper oGroupper = (cGpcGroupper)oGpcNode;
                this.Description = oGroupper.Description;
                this.LeftLinks = new ArrayList(oGroupper.LeftLinks);
                this.RightLink = oGroupper.RightLink;
            }
        }

        /// <summary>
        /// Left links are written as ids such as "3;4;", or "-9999;" when there are none. RightLink
        /// is written as one id, or -9999.
        /// </summary>
        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            base.Serialize(oXwriter, false);
            oXwriter.WriteAttributeString("Description", this.Description);
            if (this.LeftLinks != null && this.LeftLinks.Count > 0)
            {
                string sz = string.Empty;
                for (int i = 0; i < this.LeftLinks.Count; i++)
                {
                    sz = sz + ((IGeoProcessorNode)this.LeftLinks[i]).id.ToString() + ";";
                }
                oXwriter.WriteAttributeString("LeftLinks", sz);
            }
            else
            {
                oXwriter.WriteAttributeString("LeftLinks", (-9999).ToString() + ";");
            }
            if (this.RightLink != null)
            {
                oXwriter.WriteAttributeString("RightLink", this.RightLink.id.ToString());
            }
            else
            {
                oXwriter.WriteAttributeString("RightLink", (-9999).ToString());
            }
            if (bCloseHdrElement)
            {
                oXwriter.WriteEndElement();
            }
        }
        /// <summary>
        /// As in the junction, links become pending IDs here and are resolved later by
        /// UpdateLinksByID.
        /// </summary>
        public override void Serialize(XmlTextReader oXreader)
        {
            base.Serialize(oXreader);
            this.Description = oXreader.GetAttribute("Description");
            m_iRightID = Convert.ToInt32(oXreader.GetAttribute("RightLink"));
            this.LeftLinks.Clear();
            m_oLeftIDs.Clear();
            string sz = oXreader.GetAttribute("LeftLinks");
            if (sz != null && sz.Length > 0)
            {
                string[] aLeftLinks = sz.Split(new char[] { ';' });
                for (int i = 0; i < aLeftLinks.GetLength(0); i++)
                {
                    if (aLeftLinks[i] != null && aLeftLinks[i].Length > 0)
                    {
                        if (aLeftLinks[i] != (-9999).ToString())
                        {
                            m_oLeftIDs.Add(ClassHelper.ToInt32(aLeftLinks[i]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects a message for each missing side and passes only when both sides are linked.
        /// </summary>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            if (this.LeftLinks == null || this.LeftLinks.Count <= 0)
            {
                pErrMessage = pErrMessage + ResourceHelper.GetString("GeoProcessor.PromptNullLeftLK") + Environment.NewLine;
            }
            if (this.RightLink == null)
            {
                pErrMessage = pErrMessage + ResourceHelper.GetString("GeoProcessor.PromptNullRightLK") + Environment.NewLine;
            }
            return pErrMessage.Length == 0;
        }
        /// <summary>
        /// Same conditions as Validate, without the messages.
        /// </summary>
        internal override bool IsValid()
        {
            return this.RightLink != null && this.LeftLinks.Count > 0;
        }
        /// <summary>
        /// Follows the single downstream link. The link's IsLinkedTo continues the walk.
        /// </summary>
        internal override bool IsLinkedTo(IGeoProcessorNode oGpcNode)
        {
            if (this == oGpcNode)
            {
                return true;
            }
            if (this.RightLink == null)
            {
                return false;
            }
            return this.RightLink.IsLinkedTo(oGpcNode);
        }
        /// <summary>
        /// Mirror of the junction: every link found at the left hot point is kept, and only the
        /// first one at the right.
        /// </summary>
        internal override void UpdateLinks()
        {
            this.LeftLinks.Clear();
            this.RightLink = null;
            Rectangle rcNode = this.ClientRectangle;
            Point ptLeftLink = m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2);
            cGpcLink[] aLinks = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptLeftLink, false);
            if (aLinks != null && aLinks.GetLength(0) > 0)
            {
                for (int i = 0; i < aLinks.GetLength(0); i++)
                {
                    this.LeftLinks.Add(aLinks[i]);
                    aLinks[i].RightLink = this;
                }
            }
            Point ptRightLink = m_oGpcContext.FixToGrid(rcNode.Right, rcNode.Top + rcNode.Height / 2);
            aLinks = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptRightLink, true);
            if (aLinks != null && aLinks.GetLength(0) > 0)
            {
                this.RightLink = aLinks[0];
                aLinks[0].LeftLink = this;
            }
        }
        /// <summary>
        /// Resolves pending IDs the same way as the junction and consumes them, so a second call
        /// leaves the node without links.
        /// </summary>
        internal override void UpdateLinksByID()
        {
            this.LeftLinks.Clear();
            this.RightLink = null;
            if (m_oLeftIDs.Count > 0)
            {
                cGpcLink link = null;
                for (int i = 0; i < m_oLeftIDs.Count; i++)
                {
                    link = m_oGpcContext.m_oProcessorNodes.GetLink((int)m_oLeftIDs[i]);
                    if (link != null)
                    {
                        link.RightLink = this;
                        this.LeftLinks.Add(link);
                    }
                }
                m_oLeftIDs.Clear();
            }
            if (m_iRightID != -9999)
            {
                this.RightLink = m_oGpcContext.m_oProcessorNodes.GetLink(m_iRightID);
                if (this.RightLink != null)
                {
                    this.RightLink.LeftLink = this;
                }
                m_iRightID = -9999;
            }
        }

        internal override void NotifyInitiatingProcess()
        {
            UnresolvedLeftLinks = int.MinValue;
        }
        internal override void NotifyFinalizingProcess()
        {
            UnresolvedLeftLinks = 0;
        }
        #region Property Pages

        /// <summary>
        /// Returns no pages.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages()
        {
            return new IPropertyPage[] { };
        }

        #endregion

        #endregion
    }

    #endregion

    #region LORVETEC Catalog Link class definition

    /// <summary>
    /// Diagram node standing for the EcfContext shared through the control. It is drawn, hit-tested
    /// and offered for editing only while that context exists and is open.
    /// </summary>
    class cGpcCatalog : IGeoProcessorNode
    {
        #region Class constructors

        internal cGpcCatalog(cGeoProcessorCtrl oGpcContext) : base(oGpcContext)
        {
            this.Type = (eGeoProcessorTypes)9999;
            int nGridSize = oGpcContext.GridSize;
            // Fixed placement in grid units. With GridSize 10 the rectangle is (20,20) with size
            // 80x60.
            this.ClientRectangle = new Rectangle(2 * nGridSize, 2 * nGridSize, 8 * nGridSize, 6 * nGridSize);
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Reads and writes the control's EcfContext. Setting it here therefore changes the context
        /// that the junction's GetValidatedElement uses for error handling.
        /// </summary>
        internal cEcfConfiguration EcfContext { get { return this.m_oGpcContext.EcfContext; } set { this.m_oGpcContext.EcfContext = value; } }
        /// <summary>
        /// Returns false while no context is open, so the node cannot be picked. Hit-testing uses
        /// SafeRectangle rather than ClientRectangle.
        /// </summary>
        public override bool Crosses(Point pt)
        {
            if (this.m_oGpcContext.EcfContext == null || !this.m_oGpcContext.EcfContext.IsOpen())
            {
                return false;
            }
            return this.SafeRectangle.Contains(pt);
        }
        public override bool Crosses(Rectangle rect)
        {
            if (this.m_oGpcContext.EcfContext == null || !this.m_oGpcContext.EcfContext.IsOpen())
            {
                return false;
            }
            return this.SafeRectangle.IntersectsWith(rect);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// No hot points, so no link attaches to this node.
        /// </summary>
        internal override Point[] GetHotPoints()
        {
            return new Point[] { };
        }
        /// <summary>
        /// Draws an ellipse with a two-line label: the title resource on the first line, then the
        /// table name extracted from the source name in angle brackets. Nothing is drawn while the
        /// context is closed.
        /// </summary>
        internal override void Render(System.Drawing.Graphics g)
        {
            if (this.m_oGpcContext.EcfContext != null && this.m_oGpcContext.EcfContext.IsOpen())
            {
                Rectangle rcNode = this.ClientRectangle;

                g.FillEllipse(Brushes.LightPink, rcNode);
                g.DrawEllipse(Pens.Black, rcNode);

                string szLabel = string.Format("{0}\r\n<{1}>", ResourceHelper.GetString("EcfHandler.PromptTitle"), IGisRecordset.ExtractTableName(this.m_oGpcContext.EcfContext.SourceName));
                g.DrawString(szLabel, m_oGpcContext.Font, Brushes.Black, rcNode, ms_oDrawFormat);
                
                base.Render(g);
            }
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
        /// <summary>
        /// Returns false even for itself, so walks through the other nodes' IsLinkedTo never treat
        /// this node as reachable.
        /// </summary>
        internal override bool IsLinkedTo(IGeoProcessorNode oGpcNode)
        {
            return false;
        }
        /// <summary>
        /// Nothing to rebuild, since this node never holds links.
        /// </summary>
        internal override void UpdateLinks()
        {
        }
        internal override void UpdateLinksByID()
        {
        }

        #region Property Pages

        /// <summary>
        /// The page is bound to the EcfContext current at the moment of the call.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages()
        {
            return new IPropertyPage[] { new cEcfConfigurationPage(this.m_oGpcContext.EcfContext) };
        }

        #endregion

        #endregion
    }

    #endregion
}
