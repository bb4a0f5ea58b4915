/*
 * Keeps the nodes of a geoprocessing diagram in an ArrayList and carries out the editing
 * operations on them: creation under size and grid rules, deletion, copying, moving with
 * stretching of attached links, selection, hit testing and rendering. Alongside the listed nodes,
 * a separate array of virtual nodes is drawn, hit-tested and deselected, but it never receives an
 * id and is never moved, copied or validated. Each created or copied node gets the smallest free
 * id from GetNewValidGID. ClearNodes and CopyNodes finish with UpdateLinks, which clears every
 * link node's connections, lets each node re-attach, and then enables or disables two toolbar
 * buttons on the shared control. The control context also supplies the grid size and the grid
 * snapping used when nodes are sized and moved.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
    /// <summary>
    /// Every item must implement IGeoProcessorNode, because the indexer and the loops cast each
    /// item to it. Inherited ArrayList members such as Add(object) stay public and bypass the
    /// checks made by CreateObject.
    /// </summary>
    public class cGeoProcessorNodes : ArrayList
    {
        /// <summary>
        /// Shared editor control. It supplies GridSize and FixToGrid, owns the modified flag and
        /// the toolbar buttons, and is passed to the node factories. Only Clear tests it for null;
        /// the other methods dereference it directly.
        /// </summary>
        internal cGeoProcessorCtrl m_oGpcContext;
        public string Name = string.Empty;

        /// <summary>
        /// Extra nodes kept outside the list. They are rendered after the list, are tested before
        /// the list in hit tests, and take part in deselection and catalog closing, but GetNode,
        /// MoveNodes, CopyNodes and IsValid never see them.
        /// </summary>
        private IGeoProcessorNode[] VirtualNodes;

        /// <summary>
        /// An empty virtual-node array makes every loop over VirtualNodes run zero times.
        /// </summary>
        internal cGeoProcessorNodes(cGeoProcessorCtrl oGpcContext)
        {
            m_oGpcContext = oGpcContext;
            VirtualNodes = new IGeoProcessorNode[0];
        }

        /// <summary>
        /// The capacity is only the initial size of the ArrayList's internal storage; the list
        /// still starts empty.
        /// </summary>
        internal cGeoProcessorNodes(cGeoProcessorCtrl oGpcContext, int capacity) : base(capacity)
        {
            m_oGpcContext = oGpcContext;
            VirtualNodes = new IGeoProcessorNode[0];
        }

        /// <summary>
        /// Stores the caller's array reference. It must not be null, because every loop over
        /// VirtualNodes iterates it without a check.
        /// </summary>
        internal cGeoProcessorNodes(cGeoProcessorCtrl oGpcContext, IGeoProcessorNode[] pVirtualNodes)
        {
            m_oGpcContext = oGpcContext;
            VirtualNodes = pVirtualNodes;
        }

        /// <summary>
        /// Returns the smallest non-negative id not used by any listed node, probing 0, 1, 2 and so
        /// on with a linear GetNode scan each time. For example, with ids 0, 1 and 3 in use it
        /// returns 2; with an empty list it returns 0.
        /// </summary>
        internal int GetNewValidGID() {
            int i = 0;
            while (GetNode(i) != null) i++;
            return i;
        }

        /// <summary>
        /// Hides ArrayList.Clear instead of overriding it, so a call made through an ArrayList
        /// reference skips the reset of the modified flag.
        /// </summary>
        public new void Clear()
        {
            if (m_oGpcContext != null)
                m_oGpcContext.m_bIsModified = false;
            base.Clear();
        }

        /// <summary>
        /// Hides the object indexer with a typed one. Reading an item that does not implement
        /// IGeoProcessorNode throws InvalidCastException.
        /// </summary>
        public new IGeoProcessorNode this[int index] {
            get {return (IGeoProcessorNode) base[index];}
            set {base[index] = value;}
        }

        /// <summary>
        /// Linear search over the listed nodes only. If ids are duplicated, the first match in list
        /// order wins; null means the id is absent.
        /// </summary>
        public IGeoProcessorNode GetNode(int id)
        {
            for (int i = 0, n = base.Count; i < n; i++)
                if (this[i].id == id) return this[i];
            return null;
        }

        internal cGpcLink GetLink(int id)
        {
            // The id -9999 returns null without searching.
            if (id == -9999) return null;
            IGeoProcessorNode oNode = GetNode(id);
            if (oNode == null) return null;
            // The cast throws InvalidCastException if the node with this id is not a cGpcLink.
            return (cGpcLink) oNode;
        }

        public IGeoProcessorNode Add(IGeoProcessorNode.eGeoProcessorTypes eNodeType, Rectangle rect)
        {
            // CreateObject appends the new node at the end, so the last item is the node just
            // created; null reports a rejected size or a failed factory call.
            if (!CreateObject(eNodeType, rect)) return null;
            return this[base.Count - 1];
        }

        public IGeoProcessorNode Add(IGeoProcessorNode.eGeoProcessorTypes eNodeType, int left, int top, int width, int height)
        {
            return (Add(eNodeType, new Rectangle(left, top, width, height)));
        }

        internal bool CreateObject(IGeoProcessorNode.eGeoProcessorTypes eNodeType, int left, int top, int width, int height) {
            return CreateObject(eNodeType, new Rectangle(left, top, width, height));
        }

        internal bool CreateObject(IGeoProcessorNode.eGeoProcessorTypes eNodeType, Rectangle rect)
        {
            // Non-link nodes need both width and height above 2. A link is rejected only when both
            // are 2 or less, so a flat horizontal or vertical link such as 50 by 1 is accepted.
            if (eNodeType != IGeoProcessorNode.eGeoProcessorTypes.Link)
            {
                if ((rect.Width <= 2) || (rect.Height <= 2)) return false;
            }
            else if ((rect.Width <= 2) && (rect.Height <= 2)) return false;

            int iGridWidth;
            int iGridHeight;
            if (eNodeType != IGeoProcessorNode.eGeoProcessorTypes.Link)
            {
                // Integer division counts whole grid cells; an odd count is raised to the next
                // even count and the size is reset to that many cells. With GridSize 8, a width of
                // 30 gives 3 cells, so it becomes 4 cells and 32 pixels, while a width of 20 gives
                // 2 cells and stays 20. A GridSize of zero throws DivideByZeroException here.
                iGridWidth = rect.Width / m_oGpcContext.GridSize;
                iGridHeight = rect.Height / m_oGpcContext.GridSize;
                if (iGridWidth % 2 != 0)
                {
                    iGridWidth++;
                    rect.Width = iGridWidth * m_oGpcContext.GridSize;
                }
                if (iGridHeight % 2 != 0)
                {
                    iGridHeight++;
                    rect.Height = iGridHeight * m_oGpcContext.GridSize;
                }
            }

            // The factory may return null, in which case nothing is added and false is returned.
            IGeoProcessorNode oNode = IGeoProcessorNode.CreateObject(m_oGpcContext, eNodeType);
            if (oNode != null)
            {
                oNode.id = GetNewValidGID();
                oNode.ClientRectangle = rect;
                // All listed and virtual nodes are deselected before the new node is added.
                for (int i = 0, n = base.Count; i < n; i++) this[i].Selected = false;
                foreach (IGeoProcessorNode o in VirtualNodes) o.Selected = false;

                // Appending at the end is what Add relies on when it reads this[Count - 1].
                base.Add(oNode);
                return true;
            }
            return false;
        }

        public bool ClearNodes(bool bOnlySelected)
        {
            bool bModified = false;

            if (bOnlySelected) {
                // Walks backwards so that RemoveAt does not shift the indices still to be visited.
                // Each node is notified before it leaves the list.
                for (int i = base.Count - 1; i >= 0; i--) {
                    if (this[i].Selected) {
                        this[i].NotifyChanged();
                        base.RemoveAt(i);
                        bModified = true;
                    }
                }
            }
            else {
				// base.Clear bypasses the hiding Clear, so the modified flag is left as it is. In
				// this branch bModified stays false, so the result reports removals made by the
				// selective branch only.
				foreach (IGeoProcessorNode oNode in this) oNode.NotifyChanged();
				base.Clear();
            }

            // Virtual nodes are never removed. Only a selected, or in full mode every, catalog
            // among them has its EcfContext closed and released.
            foreach (IGeoProcessorNode oNode in VirtualNodes) {
                if (!bOnlySelected || oNode.Selected) {
                    if (oNode is cGpcCatalog) {
                        cGpcCatalog Cat = (cGpcCatalog) oNode;
                        if (Cat.EcfContext != null) {
                            Cat.EcfContext.Close();
                            Cat.EcfContext = null;
                        }
                    }
                }
            }

            // Rebuilds link connections among the nodes that remain.
            UpdateLinks();

            return bModified;
        }

        public void MoveNodes(int dx, int dy, bool bOnlySelected, bool bFixLocationAtGrid)
        {
            int i, n = this.Count;
            int deltaX, deltaY, leftSize, rightSize, topSize, bottomSize;
            // Links that move as nodes in their own right are collected first, so that the
            // attached-link pass below does not shift them a second time.
            ArrayList oMovingLinks = new ArrayList();
            ArrayList oLeftLinks = new ArrayList();
            ArrayList oRightLinks = new ArrayList();

            for (i = 0; i < n; i++)
            {
                IGeoProcessorNode oNode = this[i];
                if (oNode.Selected || !bOnlySelected) {
                    if (oNode.Type == IGeoProcessorNode.eGeoProcessorTypes.Link) oMovingLinks.Add(oNode);
                }
            }

            for (i = 0; i < n; i++)
            {
                IGeoProcessorNode oNode = this[i];

                if (oNode.Selected || !bOnlySelected) {
                    Point oOldLocation = oNode.ClientRectangle.Location;
                    oNode.ClientRectangle.Offset(dx, dy);
                    if (bFixLocationAtGrid) oNode.ClientRectangle.Location = m_oGpcContext.FixToGrid(oNode.ClientRectangle.Location);
                    Point oNewLocation = oNode.ClientRectangle.Location;

                    // The delta is measured after optional grid snapping, so attached links follow
                    // where the node actually ended up, not the requested dx and dy.
                    deltaX = oNewLocation.X - oOldLocation.X;
                    deltaY = oNode.ClientRectangle.Location.Y - oOldLocation.Y;

    				// The lists are per node, so they are emptied before each node's attached
    				// links are gathered.
    				oLeftLinks.Clear();
	    			oRightLinks.Clear();
                    // Collects the links each node type holds on its left and right sides. Link
                    // nodes, and any type without a case here, contribute none and are only
                    // offset.
                    switch (oNode.Type) {
                        case IGeoProcessorNode.eGeoProcessorTypes.Source:
                            cGpcSourceData oSourceData = (cGpcSourceData) oNode;
                            if (oSourceData.RightLink != null) oRightLinks.Add(oSourceData.RightLink);
                            break;
                        case IGeoProcessorNode.eGeoProcessorTypes.Program:
                            cGpcProgram oProgram = (cGpcProgram) oNode;
                            if (oProgram.LeftLinks != null) oLeftLinks.AddRange(oProgram.LeftLinks);
                            if (oProgram.RightLink != null) oRightLinks.Add(oProgram.RightLink);
                            break;
                        case IGeoProcessorNode.eGeoProcessorTypes.Junction:
                            cGpcJunction oMarkerData = (cGpcJunction) oNode;
                            if (oMarkerData.LeftLink != null) oLeftLinks.Add(oMarkerData.LeftLink);
                            if (oMarkerData.RightLinks != null) oRightLinks.AddRange(oMarkerData.RightLinks);
                            break;
                        case IGeoProcessorNode.eGeoProcessorTypes.Grouper:
                            cGpcGroupper oGroupper = (cGpcGroupper) oNode;
                            if (oGroupper.LeftLinks != null) oLeftLinks.AddRange(oGroupper.LeftLinks);
                            if (oGroupper.RightLink != null) oRightLinks.Add(oGroupper.RightLink);
                            break;
                        case IGeoProcessorNode.eGeoProcessorTypes.Output:
                            cGpcOutputData oOutputData = (cGpcOutputData) oNode;
                            if (oOutputData.LeftLink != null) oLeftLinks.Add(oOutputData.LeftLink);
                            break;
                    }
                    oNode.NotifyChanged();

                    // A left link that is not moving itself is reshaped so that one of its corners
                    // follows the node.
                    foreach (cGpcLink oLink in oLeftLinks) {
                        bool bFound = false;
                        foreach (cGpcLink oLink_ in oMovingLinks) {if (oLink_ == oLink) {bFound = true; break;} }
                        if (!bFound)
                        {
                            Rectangle oRectangle = oLink.ClientRectangle;
                            leftSize = oRectangle.Left;
                            rightSize = oRectangle.Right;
                            bottomSize = oRectangle.Bottom;
                            topSize = oRectangle.Top;
                            // m_iOrderFigure picks the corner that follows: 0 right-bottom, 1
                            // left-bottom, 2 left-top, 3 right-top. On each axis, if the resulting
                            // extent would be smaller than GridSize, the whole link is shifted
                            // instead of stretched. With GridSize 8, width 40 and deltaX -36 in
                            // case 0, 40 - 36 = 4 is below 8, so both edges shift by -36; with
                            // deltaX -10 the right edge alone moves and the width becomes 30.
                            switch (oLink.m_iOrderFigure)
                            {
                                case 0:
                                    if (Math.Abs(rightSize - leftSize) + deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { rightSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) + deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else { bottomSize += deltaY;}
                                    break;
                                case 1:
                                    if (Math.Abs(rightSize - leftSize) - deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { leftSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) + deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else { bottomSize += deltaY;}
                                    break;
                                case 2:
                                    if (Math.Abs(rightSize - leftSize) - deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { leftSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) - deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else { topSize += deltaY;}
                                    break;
                                case 3:
                                    if (Math.Abs(rightSize - leftSize) + deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { rightSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) - deltaY < m_oGpcContext.GridSize) {bottomSize += deltaY; topSize += deltaY;} else { topSize += deltaY;}
                                    break;
                            }

                            oLink.ClientRectangle = new Rectangle(leftSize, topSize, Math.Abs(rightSize - leftSize), Math.Abs(topSize - bottomSize));
                            oLink.NotifyChanged();
                        }
                    }

                    // Right links use the opposite corner for the same m_iOrderFigure value: 0
                    // left-top, 1 right-top, 2 right-bottom, 3 left-bottom.
                    foreach (cGpcLink oLink in oRightLinks) {
                        bool bFound = false;
                        foreach (cGpcLink oLink_ in oMovingLinks) {if (oLink_ == oLink) {bFound = true; break;} }
                        if (!bFound) {
                            Rectangle oRectangle = oLink.ClientRectangle;
                            leftSize = oRectangle.Left;
                            rightSize = oRectangle.Right;
                            bottomSize = oRectangle.Bottom;
                            topSize = oRectangle.Top;

                            switch (oLink.m_iOrderFigure) {
                                case 0:
                                    if (Math.Abs(rightSize - leftSize) - deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { leftSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) - deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else { topSize += deltaY;}
                                    break;
                                case 1:
                                    if (Math.Abs(rightSize - leftSize) + deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { rightSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) - deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else { topSize += deltaY;}
                                    break;
                                case 2:
                                    if (Math.Abs(rightSize - leftSize) + deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { rightSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) + deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else { bottomSize += deltaY;}
                                    break;
                                case 3:
                                    if (Math.Abs(rightSize - leftSize) - deltaX < m_oGpcContext.GridSize) { leftSize += deltaX; rightSize += deltaX;} else { leftSize += deltaX;}
                                    if (Math.Abs(topSize - bottomSize) + deltaY < m_oGpcContext.GridSize) { bottomSize += deltaY; topSize += deltaY;} else {bottomSize += deltaY;}
                                    break;
                            }

                            oLink.ClientRectangle = new Rectangle(leftSize, topSize, Math.Abs(rightSize - leftSize), Math.Abs(topSize - bottomSize));
                            oLink.NotifyChanged();
                        }
                    }
                }
            }
        }

        public bool CopyNodes(bool bOnlySelected)
        {
            IGeoProcessorNode oNode;
            int i = 0, n = base.Count;
            // Copies are placed two grid cells right of and below their originals.
            int iOffset = 2 * m_oGpcContext.GridSize;
            bool bModified = false;

            // Walks backwards from the last original item. Copies are appended beyond index n - 1,
            // so they are never visited or copied again.
            i = n - 1;
            while (i >= 0)
            {
                if (!bOnlySelected || this[i].Selected)
                {
                    oNode = IGeoProcessorNode.CreateObject(this[i]);
                    // Each copy is added to the list before the next GetNewValidGID call, so every
                    // copy in one pass receives a distinct id.
                    oNode.id = GetNewValidGID();
                    oNode.ClientRectangle.Offset(iOffset, iOffset);
                    // Deselects the original; the copy's selection state is whatever the cloning
                    // factory gave it.
                    this[i].Selected = false;

                    if (oNode is cGpcProgram)
                    {
                        cGpcProgram oProgram = (cGpcProgram)oNode;
                        if (oProgram.m_oGpcProgram != null)
                        {
                            // The program is written to an in-memory XML document under a Document
                            // root and read back into a freshly created program, so the copy ends
                            // up with its own program object holding the same content.
                            System.IO.MemoryStream ms = new System.IO.MemoryStream();
                            XmlTextWriter oWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                            oWriter.WriteStartDocument();
                            oWriter.WriteStartElement("Document");
                            oProgram.m_oGpcProgram.Serialize(oWriter, true);
                            oWriter.WriteEndElement();
                            oWriter.WriteEndDocument();
                            oWriter.Flush();

                            oProgram.m_oGpcProgram = cGpcProgram.CreateProgram(m_oGpcContext, oProgram, oProgram.ProgramName);
                            // Rewinds the stream so the reader starts at the beginning of what the
                            // writer flushed.
                            ms.Position = 0;
                            XmlTextReader oReader = new XmlTextReader(ms);
                            oReader.MoveToContent();
                            oProgram.m_oGpcProgram.Serialize(oReader);
                            oReader.Close();
                            oWriter.Close();
                        }
                    }

                    base.Add(oNode);
                    oNode.NotifyChanged();
                    bModified = true;
                }
                i--;
            }

            // Link connections are rebuilt once, after all copies have been added.
            UpdateLinks();

            return bModified;
        }

        public void UnselectNodes() {
            // Clears selection on the listed nodes only; virtual nodes keep theirs.
            foreach (IGeoProcessorNode oNode in this) oNode.Selected = false;
        }

        internal bool IsValid()
        {
            // True only when every listed node is valid; an empty list is valid.
            foreach (IGeoProcessorNode oNode in this) {
                if (!oNode.IsValid()) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first non-None size-control hit in list order, or None when no listed node
        /// reports one. Virtual nodes are not tested.
        /// </summary>
        internal IGeoProcessorNode.eSizeControlTypes CheckSizeControl(int x, int y)
        {
            IGeoProcessorNode.eSizeControlTypes eResult = IGeoProcessorNode.eSizeControlTypes.None;
            for (int i = 0, n = base.Count; i < n; i++) {
                eResult = this[i].CheckSizeControl(x, y);
                if (eResult != IGeoProcessorNode.eSizeControlTypes.None) return eResult;
            }
            return eResult;
        }

        /// <summary>
        /// Same scan as CheckSizeControl, but returns the node that was hit instead of the kind of
        /// hit.
        /// </summary>
        internal IGeoProcessorNode GetFirstNodeAtSizeControl(int x, int y) {
            for (int i = 0, n = base.Count; i < n; i++)
                if (this[i].CheckSizeControl(x, y) != IGeoProcessorNode.eSizeControlTypes.None) return this[i];
            return null;
        }

        public IGeoProcessorNode GetFirstNodeAt(Point pt, bool bMustBeSelected) {
            IGeoProcessorNode oNode;

            // Virtual nodes take priority over listed nodes. Rectangle.Contains includes the left
            // and top edges but excludes the right and bottom ones.
            foreach (IGeoProcessorNode oNode_ in VirtualNodes) {
                if (oNode_.Selected || !bMustBeSelected)
                {
                    if (oNode_.ClientRectangle.Contains(pt)) return oNode_;
                }
            }

            for (int i = 0, n = base.Count; i < n; i++)
            {
                oNode = this[i];
                if (oNode.Selected || !bMustBeSelected)
                {
                    if (oNode.ClientRectangle.Contains(pt))
                        return oNode;
                }
            }
            return null;
        }

        public IGeoProcessorNode GetFirstNodeAt(int x, int y, bool bMustBeSelected) {
            return GetFirstNodeAt(new Point(x, y), bMustBeSelected);
        }

        /// <summary>
        /// Returns every node containing the point, with virtual nodes first and then listed nodes
        /// in list order, ignoring selection. The array is empty when nothing is hit.
        /// </summary>
        public IGeoProcessorNode[] GetNodesAt(Point pt) {
            IGeoProcessorNode oNode;
            ArrayList oNodes = new ArrayList();

            foreach (IGeoProcessorNode oNode_ in VirtualNodes) {
                if (oNode_.ClientRectangle.Contains(pt)) oNodes.Add(oNode_);
            }

            for (int i = 0, n = base.Count; i < n; i++)
            {
                oNode = this[i];
                if (oNode.ClientRectangle.Contains(pt)) oNodes.Add(oNode);
            }
            IGeoProcessorNode[] oResult = new IGeoProcessorNode[oNodes.Count];
            oNodes.CopyTo(0, oResult, 0, oNodes.Count);
            return oResult;
        }

        public IGeoProcessorNode[] GetNodesAt(int x, int y) {
            return GetNodesAt(new Point(x, y));
        }

        public IGeoProcessorNode[] GetSelectedNodes() {
            ArrayList oNodes = new ArrayList();
            foreach (IGeoProcessorNode oNode in this) {
                if (oNode.Selected) oNodes.Add(oNode);
            }
            IGeoProcessorNode[] oResult = new IGeoProcessorNode[oNodes.Count];
            oNodes.CopyTo(0, oResult, 0, oNodes.Count);
            return oResult;
        }

        public IGeoProcessorNode[] GetNodes(System.Type eNodeType) {
            ArrayList oNodes = new ArrayList();
            foreach (IGeoProcessorNode oNode in this) {
                // IsInstanceOfType also matches subclasses of the given type.
                if (eNodeType.IsInstanceOfType(oNode)) oNodes.Add(oNode);
            }
            IGeoProcessorNode[] oResult = new IGeoProcessorNode[oNodes.Count];
            oNodes.CopyTo(0, oResult, 0, oNodes.Count);
            return oResult;
        }

        internal cGpcLink[] GetLinksAt(Point pt, bool bLeftLINK) {
            cGpcLink oLink;
            IGeoProcessorNode oNode;
            ArrayList oLinks = new ArrayList();
            // Builds a 4 by 4 pick square around the point. For the point (10,10) it covers x and
            // y from 8 to 11, since Contains excludes the right and bottom edges. Each link's left
            // or right hot point is tested against it.
            Rectangle oRectangle = new Rectangle(pt.X - 2, pt.Y - 2, 4, 4);
            for (int i = 0, n = base.Count; i < n; i++)
            {
                oNode = this[i];
                if (oNode is cGpcLink)
                {
                    oLink = (cGpcLink)oNode;
                    Point oPoint = bLeftLINK ? oLink.GetLeftHotPoint() : oLink.GetRightHotPoint();
                    if (oRectangle.Contains(oPoint)) oLinks.Add(oLink);
                }
            }
            cGpcLink[] oResult = new cGpcLink[oLinks.Count];
            oLinks.CopyTo(0, oResult, 0, oLinks.Count);
            return oResult;
        }

        internal cGpcLink[] GetLinksAt(int x, int y, bool bLeftLINK) {
            return GetLinksAt(new Point(x, y), bLeftLINK);
        }

        internal cGpcOutputData[] AvailableOutputDataWorkingAsParameter {
            get {
                ArrayList oAvailableOutputData = new ArrayList();
                // GetNodes already filters by type, so the typed foreach cast cannot fail.
                foreach (cGpcOutputData oNode in this.GetNodes(typeof(cGpcOutputData))) {
                    if (oNode.WorkAsParameter) oAvailableOutputData.Add(oNode);
                }
                return (cGpcOutputData[]) oAvailableOutputData.ToArray(typeof(cGpcOutputData));
            }
        }

        public bool SelectNodesAt(Point pt)
        {
            bool b = false;
            IGeoProcessorNode oNode;

            // The assignment sets each virtual node's Selected flag to its hit result. On the
            // first hit, all listed nodes are deselected and true is returned, and later virtual
            // nodes are left untouched.
            foreach (IGeoProcessorNode oNode_ in VirtualNodes) {
                if (oNode_.Selected = oNode_.Crosses(pt)) {
                    UnselectNodes();
                    return true;
                }
            }

            // With no virtual hit, every listed node's selection is replaced by its hit result, so
            // overlapping nodes are all selected and earlier selections elsewhere are dropped.
            for (int i = 0, n = base.Count; i < n; i++)
            {
                oNode = this[i];
                oNode.Selected = oNode.Crosses(pt);
                if (oNode.Selected) b = true;
            }
            return b;
        }

        public bool SelectNodesAt(int x, int y) {
            return SelectNodesAt(new Point(x, y));
        }

        public bool SelectNodesAt(Rectangle rect)
        {
            bool b = false;
            IGeoProcessorNode oNode;

            // Same rules as the point overload, using Crosses against the rectangle instead.
            foreach (IGeoProcessorNode oNode_ in VirtualNodes) {
                if (oNode_.Selected = oNode_.Crosses(rect)) {
                    UnselectNodes();
                    return true;
                }
            }

            for (int i = 0, n = base.Count; i < n; i++)
            {
                oNode = this[i];
                oNode.Selected = oNode.Crosses(rect);
                if (oNode.Selected) b = true;
            }
            return b;
        }

        public bool SelectNodesAt(int left, int top, int width, int height) {
            return SelectNodesAt(new Rectangle(left, top, width, height));
        }

        public virtual void Render(System.Drawing.Graphics g)
        {
            // Listed nodes are drawn first and virtual nodes last, so virtual nodes paint over
            // them.
            for (int i = 0, n = base.Count; i < n; i++) this[i].Render(g);
            foreach (IGeoProcessorNode oNode in VirtualNodes) oNode.Render(g);
        }

		/// <summary>
		/// Runs in two full passes: every link node's connections are cleared before any node
		/// re-attaches, so no clear can run after a node has already rebuilt its links.
		/// </summary>
		internal void UpdateLinks() {
			int i = 0;
			int n = base.Count;

			i = 0;
			n = base.Count;
			while (i < n) {
				IGeoProcessorNode oNode = this[i];
				if (oNode is cGpcLink) ((cGpcLink)oNode).ClearLinks();
				i++;
			}

			i = 0;
			n = base.Count;
			while (i < n) {
				this[i].UpdateLinks();
				i++;
			}			

			// Actualiza los controles del TOOLBAR
			m_oGpcContext.tbDoNrProcess.Enabled = m_oGpcContext.tbDoThProcess.Enabled = (n>0);
		}

		internal void UpdateLinksByID() {
			// Delegates to each listed node in order; virtual nodes are not included.
			for (int i=0, n = base.Count; i<n; i++) this[i].UpdateLinksByID();
		}
	}
}
