/*
 * Builds and maintains a 2D quadtree spatial index in which each node keeps the integer indexes of
 * the feature elements whose extents overlap it. cTempTree collects element extents as float
 * offsets from the first appended extent and replays them into a new cQuadRoot through ToQuadTree
 * and FillQuadTree. A cQuad tree is either built by recursive subdivision of an extent or read
 * depth-first from a binary stream. When read from a stream, each node's reference list is loaded
 * lazily from the file named in the root's SourceName, as marked by the Deserialize state flag.
 * Every node shares its root's feature cursor and MaxIndent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web.Services;

namespace LORVETEC.Graphics.GeomEngine
{
    /// <summary>
    /// Stores one extent per element index as four floats measured from the first appended extent,
    /// so a list position is the element index that FillQuadTree passes to the quadtree. Deleted
    /// slots stay in place as NaN records, so later indexes keep their positions.
    /// </summary>
    internal class cTempTree : IDisposable, IGorgObject
    {
        /// <summary>
        /// Supplies the GIS file bounds that ToQuadTree uses as the root extent, and is handed to
        /// the new quadtree as its cursor.
        /// </summary>
        public cFeatureCursor m_oFeatureCursor;
        /// <summary>
        /// Base extent set by the first AppendElement; every stored record is a difference from it,
        /// so the floats hold small offsets rather than full coordinates.
        /// </summary>
        cExtent m_oFirstExtent;
        internal bool Invalid;

        /// <summary>
        /// Holds _cExtentF records in element-index order; the shown code never stores null here.
        /// </summary>
        private ArrayList m_oItems = new ArrayList();

        public cTempTree(cFeatureCursor oFeatureCursor)
        {
            m_oFeatureCursor = oFeatureCursor;
        }
        public void Dispose()
        {
            m_oFeatureCursor = null;
            m_oFirstExtent = null;
            m_oItems.Clear();
        }
        /// <summary>
        /// The first extent is cloned so that later changes to the caller's object do not move the
        /// base, which makes item 0 always (0,0,0,0). Example: first (1000,2000,1010,2010), next
        /// (1005,2003,1020,2030) gives offsets (5,3,10,20).
        /// </summary>
        public void AppendElement(cExtent oExtent)
        {
            if (m_oFirstExtent==null) m_oFirstExtent = oExtent.Clone();
            m_oItems.Add(new _cExtentF(m_oFirstExtent,oExtent));
        }
        /// <summary>
        /// Replaces an existing slot, so index must be below the item count. AppendElement must
        /// have set the base extent first.
        /// </summary>
        public void UpdateElement(cExtent oExtent, int index)
        {
            m_oItems[index] = new _cExtentF(m_oFirstExtent, oExtent);
        }
        /// <summary>
        /// The slot is overwritten rather than removed so that every later position still matches
        /// its element index; the NaN record makes FillQuadTree skip it.
        /// </summary>
        public void DeleteElement(int index)
        {
            m_oItems[index] = new _cExtentF();
        }
        /// <summary>
        /// Builds a root over the whole GIS file bounds with a depth limit of 10 and pre-created
        /// children, inserts every stored item, and then prunes the branches that received no
        /// references.
        /// </summary>
        public cQuadRoot ToQuadTree()
        {
            cExtent oRootExtent=m_oFeatureCursor.m_oGisFile.pBounds;
            cQuadRoot oQuadRoot = new cQuadRoot(m_oFeatureCursor, oRootExtent, 10, true);
            FillQuadTree(oQuadRoot, 0, m_oItems.Count);
            oQuadRoot.PurgeEmptyQuads();
            return oQuadRoot;
        }
        public void FillQuadTree(cQuad oQuadTree, int iStartIndex, int iFinalIndex)
        {
            // One extent object is rewritten for every item; the quad records only the index i
            // against it.
            cExtent oExtent=new cExtent();
            _cExtentF oFloatExtent=null;
            for (int i = iStartIndex; i < iFinalIndex; i++)
            {
                oFloatExtent = (_cExtentF)m_oItems[i];
                if (oFloatExtent!=null)
                {
                    // A NaN xLow marks a slot cleared by DeleteElement.
                    if (!float.IsNaN(oFloatExtent.xLow))
                    {
                        // Rebuilds the absolute extent as base plus offset. Example: base xLow
                        // 1000 plus offset 5 gives 1005.
                        oExtent.xLow = m_oFirstExtent.xLow + oFloatExtent.xLow;
                        oExtent.yLow = m_oFirstExtent.yLow + oFloatExtent.yLow;
                        oExtent.xHigh = m_oFirstExtent.xHigh + oFloatExtent.xHigh;
                        oExtent.yHigh = m_oFirstExtent.yHigh + oFloatExtent.yHigh;

                        // The item's list position is used as the element index stored in the
                        // quad.
                        oQuadTree.AppendElement(oExtent, i, true);
                    }
                }
            }//end for
        }

        /// <summary>
        /// The base extent transforms itself; each record's low and high corners go through
        /// SystemConverter.TransformSRS as coordinate pairs, have the world origin's x and y
        /// subtracted, and are narrowed back to float.
        /// </summary>
        public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            if (m_oFirstExtent != null) m_oFirstExtent.ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);

            double lowX ,lowY ,highX ,highY ;
            foreach(_cExtentF oExtentF in m_oItems)
            {
                lowX=oExtentF.xLow;
                lowY = oExtentF.yLow;
                highX = oExtentF.xHigh;
                highY = oExtentF.yHigh;

                SystemConverter.TransformSRS(eInputSRS, eOutputSRS, ref lowX, ref lowY);
                SystemConverter.TransformSRS(eInputSRS, eOutputSRS, ref highX, ref highY);
                oExtentF.xLow = (float)(lowX - oOrgWorld.x);
                oExtentF.yLow = (float)(lowY - oOrgWorld.y);
                oExtentF.xHigh = (float)(highX - oOrgWorld.x);
                oExtentF.yHigh = (float)(highY - oOrgWorld.y);
            }
        }

        /// <summary>
        /// Reverses ApplyGorgTransform in the opposite order: the origin is added back first, and
        /// then the corners are converted from the output SRS to the input SRS.
        /// </summary>
        public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            if (m_oFirstExtent != null) m_oFirstExtent.ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);

            double lowX, lowY, highX, highY;
            foreach (_cExtentF oExtentF in m_oItems)
            {
                lowX = oOrgWorld.x+oExtentF.xLow;
                lowY = oOrgWorld.y + oExtentF.yLow;
                highX = oOrgWorld.x + oExtentF.xHigh;
                highY = oOrgWorld.y + oExtentF.yHigh;

                SystemConverter.TransformSRS(eOutputSRS, eInputSRS, ref lowX, ref lowY);
                SystemConverter.TransformSRS(eOutputSRS, eInputSRS, ref highX, ref highY);
                oExtentF.xLow = (float)lowX;
                oExtentF.yLow = (float)lowY;
                oExtentF.xHigh = (float)highX;
                oExtentF.yHigh = (float)highY;
            }
        }

        /// <summary>
        /// Only the base extent moves; because the records are offsets, every extent rebuilt by
        /// FillQuadTree shifts by the same dx and dy.
        /// </summary>
        public void Translate(double dx, double dy, double dz)
        {
            if (m_oFirstExtent != null) m_oFirstExtent.Translate(dx, dy, dz);
        }

        /// <summary>
        /// Records keep only x and y, so the tree never reports 3D.
        /// </summary>
        public bool Is3D()
        {
            return false;
        }

        public void ApplyZprjOffset(double zLow, double zHigh)
        {
            //cExtent is 2D
        }

        /// <summary>
        /// Float offset record for one element: each field is the element's coordinate minus the
        /// base extent's matching coordinate.
        /// </summary>
        private class _cExtentF
        {
            public float xLow;
            public float yLow;
            public float xHigh;
            public float yHigh;

            /// <summary>
            /// All-NaN record used as the deleted-slot marker.
            /// </summary>
            public _cExtentF()
            {
                xLow = yLow = xHigh = yHigh = float.NaN;
            }
            /// <summary>
            /// Example: base (100,200,150,260) and extent (110,205,170,300) give (10,5,20,40).
            /// </summary>
            public _cExtentF(cExtent oFirstExtent, cExtent oExtent)
            {
                xLow = (float)(oExtent.xLow - oFirstExtent.xLow);
                yLow = (float)(oExtent.yLow - oFirstExtent.yLow);
                xHigh = (float)(oExtent.xHigh - oFirstExtent.xHigh);
                yHigh = (float)(oExtent.yHigh - oFirstExtent.yHigh);
            }
        }
    }

    /// <summary>
    /// Node of the quadtree with its own extent, up to four child slots and a list of element
    /// indexes. Slots 0 to 3 are the low-x/low-y, high-x/low-y, high-x/high-y and low-x/high-y
    /// quadrants, as computed by GetChildExtent and by the building Serialize.
    /// </summary>
    public class cQuad : IGorgObject, IDisposable
    {
        //public
        public delegate bool ApplyDelegateElement(cElement oThis, bool bStopppingFalse, params object[] pParams);
        /// <summary>
        /// Callback used by Operation for each node; the two flags are passed through so the
        /// callback can see the stop rules.
        /// </summary>
        public delegate bool ApplyDelegateQuad(cQuad oThis, bool bStopppingThisFalse, bool bStopppingChildFalse, params object[] pParams);

        /// <summary>
        /// Depth of this node; the root is 0 and each child is its parent plus one.
        /// </summary>
        public int Indent;  //Cuad indentation
        /// <summary>
        /// Root shared by every node of the tree; the root refers to itself.
        /// </summary>
        public readonly cQuadRoot QuadRoot;

        //protected
        static protected int CNS_NUM_CHILD_QUADS = 4;
        /// <summary>
        /// An element overlapping more than this many child quadrants is kept in the current node
        /// instead of being pushed down.
        /// </summary>
        static protected int CNS_MAX_OVERLAPS = 2;
        //private
        ArrayList m_oRefsElements;
        /// <summary>
        /// Byte offset, in the root's SourceName file, of this node's reference array; it is only
        /// meaningful while the Deserialize flag is set.
        /// </summary>
        int m_iRefsFilePosition;

        //internal
        [Flags]
        internal enum eQuadItemStates
        {
            None = 0,
            /// <summary>
            /// Set when this node's reference list changes; the Modified property also reports it
            /// for any descendant.
            /// </summary>
            Modified = 0x00000001,
            /// <summary>
            /// Read and written through cQuadRoot.Invalid.
            /// </summary>
            Invalid = 0x0000002,
            /// <summary>
            /// Set while the reference list has not yet been read from the file; RefsElements
            /// clears it after loading.
            /// </summary>
            Deserialize = 0x0000004
        }
        internal cQuad.eQuadItemStates State;

        //
        internal cFeatureCursor FeatureCursor
        {
            // Returns null for a node with no root, so that callers such as Operation and
            // AppendElements can bail out.
            get
            {
                if (QuadRoot == null) return null;
                return QuadRoot.m_oFeatureCursor;
            }
        }

        /// <summary>
        /// Fixed four slots; a null slot means that quadrant has no node.
        /// </summary>
        public cQuad[] pcChilds = new cQuad[4];
        private cExtent m_oExtent;

        #region build methods
        /// <summary>
        /// Creates an empty node with a zero extent; Clone and AppendElement use it before filling
        /// the node in.
        /// </summary>
        protected cQuad(cQuadRoot oQuadRoot)
        {
            Indent = 0;
            QuadRoot = oQuadRoot;
            // The root passes null for itself, so the type test lets the root point at itself and
            // its descendants inherit that reference.
            if (QuadRoot==null && this is cQuadRoot) QuadRoot = this as cQuadRoot;
            m_oRefsElements = new ArrayList();
            m_oExtent = new cExtent();
        }

        /// <summary>
        /// Reads this node and its whole subtree from the reader's current position; indent becomes
        /// the depth.
        /// </summary>
        protected cQuad(cQuadRoot oQuadRoot, cFeatureCursor oFeatureCursor,
            BinaryReader oFreader, int indent, int maxindent)
        {
            Indent = indent;
            QuadRoot = oQuadRoot;
            if (QuadRoot == null && this is cQuadRoot) QuadRoot = this as cQuadRoot;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++) pcChilds[i] = null;
            this.Serialize(oFeatureCursor, oFreader);
        }

        /// <summary>
        /// Builds this node over oExtent and, if createChilds is set, subdivides it recursively.
        /// </summary>
        protected cQuad(cQuadRoot oQuadRoot, cFeatureCursor oFeatureCursor, cExtent oFullExtent, cExtent oExtent,
            int indent, int maxIndent, bool createChilds)
        {
            Indent = indent;
            QuadRoot = oQuadRoot;
            if (QuadRoot == null && this is cQuadRoot) QuadRoot = this as cQuadRoot;
            this.Serialize(oFeatureCursor, oFullExtent, oExtent, indent, maxIndent, createChilds);
        }

        /// <summary>
        /// The RefsElements getter can open the source file when the Deserialize flag is still set,
        /// so disposing a node that was read from disk may read its references before clearing
        /// them.
        /// </summary>
        public virtual void Dispose()
        {
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
            {
                if (pcChilds[i] != null)
                {
                    pcChilds[i].Dispose();
                    pcChilds[i] = null;
                }
            }
            if (RefsElements != null) RefsElements.Clear();
        }

        /// <summary>
        /// Deep copy: the reference list is copied into a new ArrayList and the children are cloned
        /// recursively. State and the file position are kept, so a clone whose references are still
        /// unloaded loads them lazily later. The clone keeps the same QuadRoot as the source.
        /// </summary>
        public virtual cQuad Clone()
        {
            cQuad oQuad=new cQuad(QuadRoot);
            oQuad.State = State;
            oQuad.Indent = Indent;
            oQuad.m_oExtent = this.m_oExtent.Clone();
            oQuad.m_iRefsFilePosition = m_iRefsFilePosition;
            
            //m_oRefsElements reference must be cloned.
            oQuad.m_oRefsElements = m_oRefsElements != null ? new ArrayList(this.m_oRefsElements) : null;
            
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++) 
                if (pcChilds[i] != null) oQuad.pcChilds[i] = pcChilds[i].Clone();
            return oQuad;
        }
        /// <summary>
        /// The source's RefsElements getter loads any pending references, so the copy always holds
        /// a loaded list, which is why Deserialize is removed from the copied state.
        /// </summary>
        protected void Copy(cQuad oSrcQuad)
        {
            Indent = oSrcQuad.Indent;
            State = oSrcQuad.State & ~eQuadItemStates.Deserialize;
            m_oExtent = oSrcQuad.m_oExtent.Clone();

            //m_RefsElements reference must be cloned. Cloned ArrayList use same reference from Quads sharing it.
            this.m_oRefsElements = new ArrayList(oSrcQuad.RefsElements);
        }
        #endregion

        #region build stat and other methods
        /// <summary>
        /// Lazy loader: on the first access after a node was read from a file, it reopens the
        /// root's SourceName, reads this node's reference array and caches it in m_oRefsElements.
        /// </summary>
        public ArrayList RefsElements
        {
            
            get {
                if ((State & cQuad.eQuadItemStates.Deserialize) != 0)
                {
                    using (FileStream oFstream = new FileStream(QuadRoot.SourceName, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader oFreader = new BinaryReader(oFstream))
                        {
                            //m_iRefsFilePosition points to RefsArray. 4 + 24 = 28: the refs count plus the six extent floats.
                            oFstream.Position = m_iRefsFilePosition - (4 + 24);

                            // The count is read again from the record header rather than kept in
                            // memory; the six extent floats are then skipped to land on the array.
                            int iRefsCount = oFreader.ReadInt32();
                            oFstream.Position += 24;
                            // Each reference takes 4 bytes, so a count above the remaining length
                            // divided by 4 cannot be present. Example: with 40 bytes left, at most
                            // 10 references fit.
                            if (iRefsCount < 0 || iRefsCount > (oFstream.Length - oFstream.Position) / 4)
                                throw new InvalidDataException("Invalid quad references count.");
                            int[] arrRefsElements = new int[iRefsCount];
                            int iRefsLength = iRefsCount * 4;
                            IGisRecordset.ReadBufferedBytes(oFreader, iRefsLength, arrRefsElements);
                            m_oRefsElements = new ArrayList(arrRefsElements);

                            oFreader.Close();
                            oFstream.Close();
                        }
                    }
                    // Clearing the flag makes later accesses return the cached list without
                    // touching the file.
                    State &= ~eQuadItemStates.Deserialize;
                }
                return m_oRefsElements;
            }
        }

        /// <summary>
        /// Returns the node's own extent object, so changes made to it through this reference
        /// affect the node.
        /// </summary>
        public cExtent GetExtent()
        {
            return m_oExtent;
        }

        /*Devuelve todos los elementos de la quadro y sus hijos, a resolución de la indentación máxima (IndentMax)*/
        internal bool BuildMappingStatistics(out short[] pQdMapping)
        {
            // The grid has 2^(GetMaxIndent()-1) cells per axis. Example: depth 3 gives 4 by 4,
            // which is 16 cells. A tree holding only the root gives Math.Pow(2,-1)=0.5, truncated
            // to 0, so the method returns an empty array and false.
            int iNumQuadsXY = (int)Math.Pow(2, GetMaxIndent()-1);
            int col, row;
            double dx = this.m_oExtent.GetWidth() / iNumQuadsXY;
            double rdx = 0.5 * dx;
            double dy = this.m_oExtent.GetHeight() / iNumQuadsXY;
            double rdy = 0.5 * dy;
            // Cell order is column-major: a cell's position is col * iNumQuadsXY + row.
            pQdMapping = new short[iNumQuadsXY * iNumQuadsXY];
            tPoint3D oCentroid=tPoint3D.Empty;
            for (col = 0; col < iNumQuadsXY; col++)
            {
                // Cell centres sit half a cell inside the extent. Example: width 100 over 4 cells
                // puts the column-0 centre at xLow+12.5.
                oCentroid.x = this.m_oExtent.xLow + rdx + (dx * col);
                for (row = 0; row < iNumQuadsXY; row++)
                {
                    oCentroid.y = this.m_oExtent.yLow + rdy + (dy * row);
                    PrepareMappingStatistics_R(pQdMapping, iNumQuadsXY, col, row, oCentroid);
                }//end for 'row'
            }//end for 'col'
            return iNumQuadsXY > 0;
        }
        /// <summary>
        /// Reinterprets the short grid as raw bytes, two bytes per cell, so the length doubles.
        /// </summary>
        internal bool BuildMappingStatistics(out byte[] pQdMapping)
        {
            short[] pQdTmpMapping;
            if (BuildMappingStatistics(out pQdTmpMapping))
            {
                pQdMapping = new byte[pQdTmpMapping.GetLength(0) * 2];
                Buffer.BlockCopy(pQdTmpMapping, 0, pQdMapping, 0, pQdMapping.GetLength(0));
                return true;
            }
            else
            {
                pQdMapping = null;
                return false;
            }
        }
        /// <summary>
        /// Packs each pair of adjacent shorts into one int, so the length halves. A 1 by 1 grid
        /// therefore yields an empty int array while still returning true.
        /// </summary>
        internal bool BuildMappingStatistics(out int[] pQdMapping)
        {
            short[] pQdTmpMapping;
            if (BuildMappingStatistics(out pQdTmpMapping))
            {
                pQdMapping = new int[pQdTmpMapping.GetLength(0)/2];
                Buffer.BlockCopy(pQdTmpMapping, 0, pQdMapping, 0, pQdMapping.GetLength(0)*4);
                return true;
            }
            else
            {
                pQdMapping = null;
                return false;
            }
        }
        /// <summary>
        /// Adds to a cell the reference count of every node, at any depth, whose extent contains
        /// the cell centre; subtrees whose extent misses the centre are pruned.
        /// </summary>
        private void PrepareMappingStatistics_R(short[] pQdMapping, int iNumQuadsXY, int iCol, int iRow, tPoint3D oCentroid)
        {
            if (!this.m_oExtent.Contains2D(oCentroid))
                return;

            //vector position=(col * totalquads + row)
            int MapPos;
            // Reading RefsElements here can trigger the lazy file load for each visited node.
            if (this.RefsElements != null && this.RefsElements.Count > 0)
            {
                MapPos = iCol * iNumQuadsXY + iRow;
                pQdMapping[MapPos] += (short)this.RefsElements.Count;
            }

            //* recursive call to child quads
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (pcChilds[i] != null)
                    pcChilds[i].PrepareMappingStatistics_R(pQdMapping, iNumQuadsXY, iCol, iRow, oCentroid);
        }

        /// <summary>
        /// Returns the deepest Indent that actually exists in the subtree, which can be less than
        /// the root's configured MaxIndent.
        /// </summary>
        internal int GetMaxIndent()
        {
            int iMaxIndent = 0;
            this.GetMaxIndent_R(ref iMaxIndent);
            return iMaxIndent;
        }
        private void GetMaxIndent_R(ref int pMaxIndent)
        {
            if (Indent > pMaxIndent) pMaxIndent = Indent;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (pcChilds[i] != null) pcChilds[i].GetMaxIndent_R(ref pMaxIndent);
        }

        /// <summary>
        /// Collects indexes pre-order, with this node's own references before the children in slot
        /// order. The shared Hashtable drops duplicates, because an element that overlaps two
        /// quadrants can be stored in both.
        /// </summary>
        public ArrayList GetRefsElements(bool bRecursive)
        {
            Hashtable oIgnoreIndexes=new Hashtable();
            return this.GetRefsElements_R(bRecursive,oIgnoreIndexes);
        }
        private ArrayList GetRefsElements_R(bool bRecursive, Hashtable oIgnoreIndexes)
        {
            int iCount, j;
            int iCountRef = (this.RefsElements != null) ? this.RefsElements.Count : 0;
            ArrayList oReturnValues=new ArrayList(iCountRef);
            int iValue;
            for (iCount = 0; iCount < iCountRef; iCount++)
            {
                iValue = (int)this.RefsElements[iCount];
                if (!oIgnoreIndexes.ContainsKey(iValue))
                {
                    oIgnoreIndexes.Add(iValue, iValue);
                    oReturnValues.Add(iValue);
                }
            }

            if (bRecursive)
            {
                for (iCount = 0; iCount < CNS_NUM_CHILD_QUADS; iCount++)
                    if (pcChilds[iCount] != null)
                        oReturnValues.AddRange(pcChilds[iCount].GetRefsElements_R(bRecursive, oIgnoreIndexes));
            }
            return oReturnValues;
        }
        #endregion

        #region append, modify and delete methods
        /// <summary>
        /// Returns an existing child's real extent, or else the quadrant that slot would cover.
        /// Example: for extent (0,0,100,100), slot 2 gives (50,50,100,100). The clone keeps the
        /// parent's z range.
        /// </summary>
        private cExtent GetChildExtent(int index)
        {
            if (pcChilds[index] == null)
            {
                cExtent oExtent;
                oExtent = this.m_oExtent.Clone();

                double half_width = 0.5 * this.m_oExtent.GetWidth();
                double half_height = 0.5 * this.m_oExtent.GetHeight();
                switch (index)
                {
                    case 0: oExtent.xLow = this.m_oExtent.xLow; oExtent.yLow = this.m_oExtent.yLow; break;
                    case 1: oExtent.xLow = this.m_oExtent.xLow + half_width; oExtent.yLow = this.m_oExtent.yLow; break;
                    case 2: oExtent.xLow = this.m_oExtent.xLow + half_width; oExtent.yLow = this.m_oExtent.yLow + half_height; break;
                    case 3: oExtent.xLow = this.m_oExtent.xLow; oExtent.yLow = this.m_oExtent.yLow + half_height; break;
                }
                oExtent.xHigh = oExtent.xLow + half_width;
                oExtent.yHigh = oExtent.yLow + half_height;
                return oExtent;
            }
            return this.pcChilds[index].m_oExtent;

        }
        /// <summary>
        /// Inserts index into this subtree. The root first grows itself when needed. The element
        /// then goes to the children when it overlaps one or two quadrants and this node already
        /// has children; otherwise it stays here. Example: node (0,0,100,100) and element
        /// (10,10,60,20) overlap slots 0 and 1, so the element is stored in both branches.
        /// </summary>
        public virtual bool AppendElement(cExtent oExtent, int index, bool bAppendChildsIfNeeded)
        {
            cFeatureCursor oFeatureCursor=FeatureCursor;
            if (oExtent == null) return false;
            // Zero or tiny widths and heights are padded by 0.01 on each side, on a clone, so
            // points and axis-aligned lines still overlap quadrants. Example: x=5 becomes 4.99 to
            // 5.01.
            if (oExtent.GetWidth() <= 0.001)
            { oExtent = oExtent.Clone(); oExtent.xLow -= 0.01; oExtent.xHigh += 0.01; }
            if (oExtent.GetHeight() <= 0.001)
            { oExtent = oExtent.Clone(); oExtent.yLow -= 0.01; oExtent.yHigh += 0.01; }

            // Only the root checks whether its extent must be rebuilt to hold the new element.
            if (this.Indent == 0 && oFeatureCursor!=null)
            {
                cExtent oQuadTmpExtent = this.m_oExtent.Clone();
                // Compares against a copy adjusted by 0.02 through OffsetRectangle, so the node's
                // own extent is left unchanged.
                oQuadTmpExtent.OffsetRectangle(0.02, 0.02);  //2D
                // When the cursor holds at most one element and the root extent is a dummy, the
                // root is rebuilt around this element's own extent.
                if (oFeatureCursor.NumElements <= 1 && this.m_oExtent.IsDummy())
                {
                    cExtent oNewExtent = oExtent;
                    this.Serialize(oFeatureCursor, oNewExtent, oNewExtent, 0, 10, bAppendChildsIfNeeded);
                }
                else if (!oQuadTmpExtent.Contains2D(oExtent))
                {
                    // The root is rebuilt over the union of its extent and the element. Serialize
                    // discards every reference and child, so the existing indexes must be put back
                    // afterwards.
                    cExtent tmp_oExtent = this.m_oExtent.Clone();
                    tmp_oExtent.Add(oExtent);
                    // With a temporary tree, items 0 to index-1 are replayed from it. Without one,
                    // the current indexes must be gathered before Serialize clears them, and then
                    // appended again.
                    if (oFeatureCursor.TempTree != null)
                    {
                        //Necesario primero crear la quadtree y luego "appendear"
                        this.Serialize(oFeatureCursor, tmp_oExtent, tmp_oExtent, 0, 10, bAppendChildsIfNeeded);
                        // Replays only the slots below index; the current element is appended by
                        // the code below.
                        oFeatureCursor.TempTree.FillQuadTree(this, 0, index);
                    }
                    else
                    {
                        ArrayList oCurrIndexes = this.GetRefsElements(true);
                        this.Serialize(oFeatureCursor, tmp_oExtent, tmp_oExtent, 0, 10, bAppendChildsIfNeeded);
                        this.AppendElements(oCurrIndexes, bAppendChildsIfNeeded);
                    }
                }
            }
            //* if the element isn't included in this extent, return.
            if (!oExtent.Overlaps2D(this.m_oExtent)) return false;

            // Counts how many of the four quadrants the element overlaps, including quadrants that
            // have no node yet.
            int iOverlaps = 0;
            int iNumChilds = GetChildsCount();
            //* counts the number of overlaps
            int i;
            for (i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (oExtent.Overlaps2D(GetChildExtent(i))) iOverlaps++;

            bool bRefAppended = false;
            if (iOverlaps == 0)
            {	//* If no overlaps adds the ref index to this object and 
                //  return true if the element is targeted to this extent.
                if (this.m_oExtent.Overlaps2D(oExtent))
                {
                    this.RefsElements.Add(index);
                    State |= eQuadItemStates.Modified;
                    return true;
                }
                else 
                    return false;
            }
            else if (iOverlaps > CNS_MAX_OVERLAPS || iNumChilds <= 0)
            {
                //* Too much overlaps or no child quad objects: 
                //  then adds the ref index to this object.
                this.RefsElements.Add(index);
                // Elements spanning three or four quadrants, or reaching a node without children,
                // are stored at this level. A childless node therefore never gains children
                // through this method.
                State |= eQuadItemStates.Modified;
            }
            else
            {
                //* recursive call to child quads
                for (i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                {
                    cExtent oChildExtent;
                    if (oExtent.Overlaps2D(oChildExtent=GetChildExtent(i)))
                    {
                        if (pcChilds[i] == null)
                        {
                            // A missing quadrant gets a leaf built with createChilds false, so it
                            // starts with an empty list and no children. The count is raised so
                            // that the return value treats this node as having children.
                            pcChilds[i] = new cQuad(this.QuadRoot);
                            pcChilds[i].Serialize(oFeatureCursor, m_oExtent, oChildExtent,
                                this.Indent + 1, this.QuadRoot.MaxIndent, false);
                            iNumChilds++;   //* Count new child quads
                        }
                        bRefAppended |= pcChilds[i].AppendElement(oExtent, index, bAppendChildsIfNeeded);
                    }
                }
            }

            // Reports success when a child stored the index or this node kept it itself.
            return bRefAppended || iOverlaps > CNS_MAX_OVERLAPS || !(iNumChilds > 0);
        }
        /// <summary>
        /// For each index, the element is fetched, its extent is loaded if it has none, and the
        /// element is inserted. An element that was not loaded before is set back to null, so that
        /// reinsertion does not leave every geometry in memory.
        /// </summary>
        private bool AppendElements(int[] pIndexes, bool bAppendChildsIfNeeded)
        {
            cFeatureCursor oFeatureCursor = FeatureCursor;
            if (oFeatureCursor == null) return false;

            //* Elements that were not loaded before are set back to null. 
            cElement oElement;
            bool bElementLoaded;
            int iIndex;
            int i = 0, j = pIndexes.GetLength(0);
            for (; i < j; i++)
            {
                iIndex = pIndexes[i];
                bElementLoaded = oFeatureCursor.m_oElements[iIndex]!=null;

                oElement = oFeatureCursor.GetElement(iIndex);
                if (oElement.pExtent == null) oFeatureCursor.m_oGisFile.LoadExtent(oElement, iIndex);
                this.AppendElement(oElement.Extent, iIndex, bAppendChildsIfNeeded);

                if (!bElementLoaded) oFeatureCursor.m_oElements[iIndex] = null;
            }
            // Forces a full collection after the batch to release the geometries loaded for
            // partitioning.
            System.GC.Collect();    //* De-Init the geometries partitioning cost.
            System.GC.WaitForPendingFinalizers();
            return true;
        }
        /// <summary>
        /// An empty or null list returns false without touching the cursor.
        /// </summary>
        private bool AppendElements(ArrayList oIndexes, bool bAppendChildsIfNeeded)
        {
            if (oIndexes == null || oIndexes.Count <= 0)
                return false;
            return AppendElements((int[])oIndexes.ToArray(typeof(int)), bAppendChildsIfNeeded);
        }

        /// <summary>
        /// Removes the index from the nodes that the given extent overlaps, then inserts it again
        /// with on-demand child creation enabled.
        /// </summary>
        public virtual bool UpdateElement(cExtent oExtent, int index)
        {
            this.DeleteElement(oExtent, index);
            return this.AppendElement(oExtent, index, true);
        }
        /// <summary>
        /// A null extent searches the whole subtree; otherwise, subtrees whose extent misses it are
        /// skipped. A match in this node is removed and returned at once. Otherwise every child is
        /// searched, because the |= does not short-circuit.
        /// </summary>
        public virtual bool DeleteElement(cExtent oExtent, int index)
        {
            if (oExtent!=null && !oExtent.Overlaps2D(this.m_oExtent)) return false;

            int i = 0, j = RefsElements.Count;
            for (; i < j; i++)
                if ((int) this.RefsElements[i] == index)
                {
                    this.RefsElements.RemoveAt(i);
                    State |= eQuadItemStates.Modified;
                    return true;
                }

            bool deletedChildIndex = false;
            for (i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (pcChilds[i] != null)
                    deletedChildIndex |= pcChilds[i].DeleteElement(oExtent, index);

            return deletedChildIndex;
        }
        #endregion

        #region configure methods
        //Save/dont save temporal reference used to modified the quad structure 
        //and refresh cached bounding boxes
        internal bool Modified 
        { 
            // True when this node or any descendant has the Modified flag.
            get 
            {
                if ((this.State & eQuadItemStates.Modified)!=0) return true;
                for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                    if (this.pcChilds[i] != null && this.pcChilds[i].Modified) return true;
                return false;
            } 
            // Sets or clears the flag on the entire subtree.
            set 
            {
                if (value)
                    State |= eQuadItemStates.Modified;
                else
                    State &= ~eQuadItemStates.Modified;

                for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                    if (this.pcChilds[i] != null) this.pcChilds[i].Modified = value;
            } 
        }
        internal bool HasChildNodes()
        {
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (pcChilds[i] != null)
                    return true;
            return false;
        }

        /// <summary>
        /// After the elements in pIdelArray are deleted, each reference is lowered by the number of
        /// deleted indexes strictly below it. Example: deleted {2,5} turns 7 into 5 and 3 into 2.
        /// The method does not set Modified.
        /// </summary>
        internal void RedefineIndexes(int[] pIdelArray, int iIdelCount)
        {
            int i, j;
            int refvalue, delmatches;
            for (i = 0; i < this.RefsElements.Count;i++)
            {
                refvalue = (int)this.RefsElements[i];
                for (j=delmatches=0;j< iIdelCount;j++)
                    if (refvalue > pIdelArray[j]) delmatches++;
              
                if (delmatches>0)
                {
                    this.RefsElements[i] = refvalue - delmatches;
                }
                
            }
            for (j = 0; j < CNS_NUM_CHILD_QUADS; j++)
                if (pcChilds[j] != null)
                    pcChilds[j].RedefineIndexes(pIdelArray, iIdelCount);
        }

        //Serialize quadtree logic
        protected void Serialize(cFeatureCursor oFeatureCursor, cExtent oFullExtent, 
            cExtent oExtent, int indent, int maxIndent, bool bCreateChilds)
        {
            // Rebuilds this node from scratch: the children are always dropped, and a null cursor
            // or extent returns before the references and extent are reset.
            Indent = indent;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++) this.pcChilds[i] = null;
            if (oFeatureCursor == null || oExtent==null) return;

            // Previous references are discarded, which is why the callers in AppendElement collect
            // them beforehand.
            m_oRefsElements = new ArrayList();
            this.m_oExtent = new cExtent(oExtent);

            // With child creation off or the depth limit reached, the node stays a leaf.
            if (!bCreateChilds || indent >= maxIndent)
                return;

            cQuad oChild;
            cExtent oTmpExtent = new cExtent();
            //Partitioning
            double width = 0.5 * this.m_oExtent.GetWidth();
            double height = 0.5 * this.m_oExtent.GetHeight();
            // Subdivision stops when both halves are at most 200 units, or at depth 4 or more with
            // at most 2000 elements, or at depth 6 or more with at most 5000 elements. Example:
            // depth 4 with 3000 elements keeps splitting.
            if ((width <= 200 && height <= 200)
                || (indent > 3 && oFeatureCursor.NumElements <= 2000)
                || (indent > 5 && oFeatureCursor.NumElements <= 5000))
            {
                return;
            }
            // Quadrants are produced in slot order 0,1,2,3; each step changes only the coordinates
            // that differ from the previous quadrant.
            oTmpExtent.xLow = this.m_oExtent.xLow;
            oTmpExtent.yLow = this.m_oExtent.yLow;
            oTmpExtent.xHigh = oTmpExtent.xLow + width;
            oTmpExtent.yHigh = oTmpExtent.yLow + height;
            oTmpExtent.zLow = this.m_oExtent.zLow;
            oTmpExtent.zHigh = this.m_oExtent.zHigh;
            oChild = new cQuad(this.QuadRoot, oFeatureCursor, oFullExtent, oTmpExtent, this.Indent + 1, maxIndent, bCreateChilds);
            pcChilds[0] = oChild;

            oTmpExtent.xLow = this.m_oExtent.xLow + width;
            oTmpExtent.xHigh = oTmpExtent.xLow + width;
            oChild = new cQuad(this.QuadRoot, oFeatureCursor, oFullExtent, oTmpExtent, this.Indent + 1, maxIndent, bCreateChilds);
            pcChilds[1] = oChild;

            oTmpExtent.yLow = this.m_oExtent.yLow + height;
            oTmpExtent.yHigh = oTmpExtent.yLow + height;
            oChild = new cQuad(this.QuadRoot, oFeatureCursor, oFullExtent, oTmpExtent, this.Indent + 1, maxIndent, bCreateChilds);
            pcChilds[2] = oChild;

            oTmpExtent.xLow = this.m_oExtent.xLow;
            oTmpExtent.xHigh = oTmpExtent.xLow + width;
            oChild = new cQuad(this.QuadRoot, oFeatureCursor, oFullExtent, oTmpExtent, this.Indent + 1, maxIndent, bCreateChilds);
            pcChilds[3] = oChild;
        }
        
        /// <summary>
        /// Reads a node record: an int reference count; six floats in the order xLow, xHigh, yLow,
        /// yHigh, zLow, zHigh; the reference ints; an int child count; and then each child record,
        /// depth-first.
        /// </summary>
        protected void Serialize(cFeatureCursor oFeatureCursor, BinaryReader oFreader)
        {
            int i, n;

            int iRefsCount = oFreader.ReadInt32();
            float xlow = oFreader.ReadSingle();
            float xhigh = oFreader.ReadSingle();
            float ylow = oFreader.ReadSingle(); 
            float yhigh = oFreader.ReadSingle();
            float zlow = oFreader.ReadSingle();
            float zhigh = oFreader.ReadSingle();
            m_oExtent = new cExtent((double)xlow, (double)ylow, (double)xhigh, (double)yhigh, (double)zlow, (double)zhigh);
            // The count must fit in the remaining stream at 4 bytes per reference.
            if (iRefsCount < 0 || iRefsCount > (oFreader.BaseStream.Length - oFreader.BaseStream.Position) / 4)
                throw new InvalidDataException("Invalid quad references count.");
            if (iRefsCount > 0)
            {
                State |= eQuadItemStates.Deserialize;
                // Non-empty reference arrays are skipped and loaded later by RefsElements from
                // this saved offset.
                m_iRefsFilePosition = (int)oFreader.BaseStream.Position;
                oFreader.BaseStream.Position += iRefsCount * 4;
            }
            else
                m_oRefsElements = new ArrayList();
            
            //- serialize child quads
            n = oFreader.ReadInt32();
            // Children are filled into slots 0 to n-1 in file order. Because the writer stores
            // only non-null slots, empty slots between children are compacted on reading.
            if (n < 0 || n > CNS_NUM_CHILD_QUADS)
                throw new InvalidDataException("Invalid quad child count.");
            for (i = 0; i < n; i++)
            {
                pcChilds[i] = new cQuad(this.QuadRoot, oFeatureCursor, 
                    oFreader, this.Indent + 1, this.QuadRoot.MaxIndent);
            }
        }
        /// <summary>
        /// Writes the record layout that the reading Serialize expects, recursing into the non-null
        /// children in slot order. Reading RefsElements first loads any pending references.
        /// </summary>
        internal void Serialize(BinaryWriter oFwriter, tPoint3D.ApplyTransformEventHandler fnResetTransform)
        {
            int i, n;
            
            n = RefsElements.Count; //If not RefsElements loaded - load references.
            cExtent oExtent=this.m_oExtent;
            
            // The transform is applied to a clone, so the node's in-memory extent stays in
            // transformed coordinates.
            if (fnResetTransform != null) oExtent = (cExtent)fnResetTransform(oExtent.Clone());

            oFwriter.Write(n);
            oFwriter.Write((float)oExtent.xLow);
            oFwriter.Write((float)oExtent.xHigh);
            oFwriter.Write((float)oExtent.yLow);
            oFwriter.Write((float)oExtent.yHigh);
            oFwriter.Write((float)oExtent.zLow);
            oFwriter.Write((float)oExtent.zHigh);

            for (i = 0; i < n;) oFwriter.Write((int)RefsElements[i++]);
            // Writes the number of non-null children, which matches the number of child records
            // that follow.
            oFwriter.Write(GetChildsCount());
            for (i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (pcChilds[i] != null)
                    pcChilds[i].Serialize(oFwriter, fnResetTransform);
        }
        #endregion

        #region utils
        /// <summary>
        /// Post-order: children are pruned first, so a parent whose children were all removed can
        /// be pruned too. It returns true when this node has no references and no children, and the
        /// caller removes it. Checking Count may trigger lazy loading.
        /// </summary>
        public bool PurgeEmptyQuads()
        {
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (this.pcChilds[i] != null && this.pcChilds[i].PurgeEmptyQuads())
                    this.pcChilds[i] = null;

            if (this.RefsElements.Count <= 0 && !(GetChildsCount() > 0)) 
                return true;

            return false;
        }

        /// <summary>
        /// Number of non-null child slots, from 0 to 4.
        /// </summary>
        public  int GetChildsCount()
        {
            int iChilds=0;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS;i++ )
                if(pcChilds[i]!=null) iChilds++;
            return iChilds;
        }

        /// <summary>
        /// Calls the callback on this node and then on the children, pre-order. A false result
        /// stops early only when the matching flag is set; otherwise the results are ORed together.
        /// </summary>
        public bool Operation(ApplyDelegateQuad pf_UsrFunction,
            bool bStoppingThisFalse, bool bStopppingChildFalse, params object[] pParams)
        {
            bool bVal = pf_UsrFunction(this, bStoppingThisFalse, bStopppingChildFalse, pParams);
            if (!bVal) if (bStoppingThisFalse) return false;

            bool bChildVal;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (pcChilds[i] != null)
                {
                    bChildVal = pcChilds[i].Operation(pf_UsrFunction, bStoppingThisFalse, bStopppingChildFalse, pParams);
                    if (!bChildVal)
                        if (bStopppingChildFalse)
                            return false;

                    bVal |= bChildVal;
                }

            return bVal;
        }
        /// <summary>
        /// Calls the callback for each element referenced by this node only, not by its children,
        /// using the cursor's indexer. It returns false when the cursor is missing.
        /// </summary>
        public bool Operation(ApplyDelegateElement pf_UsrFunction,
            bool bStopppingFalse, params object[] pParams)
        {
            bool bVal = false, bElementVal;
            cFeatureCursor oFeatureCursor = this.FeatureCursor;
            if (oFeatureCursor == null) return false;

            int i = 0, j = RefsElements.Count;
            for (; i < j; i++)
            {
                bElementVal = pf_UsrFunction(oFeatureCursor[(int)RefsElements[i]], bStopppingFalse, pParams);
                if (!bElementVal)
                    if (bStopppingFalse)
                        return false;

                bVal |= bElementVal;
            }
            return bVal;
        }

        /// <summary>
        /// The extent transforms its own x and y; z is shifted here by the origin's z.
        /// ResetGorgTransform undoes the two steps in reverse order.
        /// </summary>
        public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            m_oExtent.ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
            m_oExtent.zLow -= oOrgWorld.z;
            m_oExtent.zHigh -= oOrgWorld.z;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (this.pcChilds[i] != null)
                    pcChilds[i].ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
        }

        public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            m_oExtent.zLow += oOrgWorld.z;
            m_oExtent.zHigh += oOrgWorld.z;
            m_oExtent.ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (this.pcChilds[i] != null)
                    pcChilds[i].ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
        }

        public void Translate(double dx, double dy, double dz)
        {
            m_oExtent.Translate(dx, dy, dz);
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (this.pcChilds[i] != null)
                    pcChilds[i].Translate(dx, dy, dz);
        }

        public bool Is3D()
        {
            return m_oExtent.Is3D();
        }

        /// <summary>
        /// Adds the offsets to the z range of every node in the subtree.
        /// </summary>
        public void ApplyZprjOffset(double zLow, double zHigh)
        {
            m_oExtent.zLow += zLow;
            m_oExtent.zHigh += zHigh;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++)
                if (this.pcChilds[i] != null)
                    pcChilds[i].ApplyZprjOffset(zLow, zHigh);
        }
        #endregion
    }

    /// <summary>
    /// Tree root that owns the feature cursor reference, the source file path used for lazy
    /// reference loading, and the depth limit used when children are created.
    /// </summary>
    public class cQuadRoot : cQuad
    {
        internal readonly cFeatureCursor m_oFeatureCursor;
        internal string SourceName;
        public int MaxIndent;

        /// <summary>
        /// Used only by Clone; the base constructor leaves a bare node that Copy then fills.
        /// </summary>
        cQuadRoot(cFeatureCursor oFeatureCursor) : base(null) 
        { 
            MaxIndent = 1;
            m_oFeatureCursor = oFeatureCursor;
        }
        /// <summary>
        /// MaxIndent is assigned after the base constructor has already built the tree with the
        /// maxIndent argument passed directly.
        /// </summary>
        public cQuadRoot(cFeatureCursor oFeatureCursor, cExtent oFullExtent, int maxIndent, bool bCreateChilds) : 
            base(null, oFeatureCursor, oFullExtent, oFullExtent, 0, maxIndent, bCreateChilds) 
        {
            MaxIndent = maxIndent;
            m_oFeatureCursor = oFeatureCursor;
        }
        /// <summary>
        /// The stream's Name becomes SourceName, so lazy loads later reopen that file by its path.
        /// </summary>
        public cQuadRoot(cFeatureCursor oFeatureCursor, FileStream oFstream, BinaryReader oFreader, int maxIndent) 
            : base(null, oFeatureCursor, oFreader, 0, maxIndent) 
        {
            MaxIndent = maxIndent;
            this.m_oFeatureCursor = oFeatureCursor;
            this.SourceName = oFstream.Name;
        }
        
        //-------------------
        //Root is the owner of the information.
        public override void Dispose()
        {
        }
        /// <summary>
        /// Copy loads the source's pending references. The children are cloned through cQuad.Clone,
        /// so their QuadRoot still refers to this source root, not to the new one.
        /// </summary>
        public cQuadRoot Clone()
        {
            cQuadRoot oRootQuad=new cQuadRoot(m_oFeatureCursor);
            oRootQuad.Copy(this);
            oRootQuad.MaxIndent = this.MaxIndent;
            oRootQuad.SourceName = this.SourceName;
            for (int i = 0; i < CNS_NUM_CHILD_QUADS; i++) 
                if (pcChilds[i] != null) oRootQuad.pcChilds[i] = pcChilds[i].Clone();
            return oRootQuad;
        }

        /// <summary>
        /// Maps the Invalid state flag to a boolean, setting or clearing only that bit.
        /// </summary>
        internal bool Invalid
        {
            get { return (this.State & eQuadItemStates.Invalid) != 0; }
            set
            {
                if (value)
                    this.State |= eQuadItemStates.Invalid;
                else
                    this.State &= ~eQuadItemStates.Invalid;
            }
        }
    }
}
