/*
 * Rebuilds a set of geometry elements into continuous polylines by chaining their parts end to
 * end. The constructor wraps every non-deleted element in an entity that holds one part record per
 * geometry part, and each record has a Used flag that all the chaining methods share. ToElements
 * and ToGeometry call ToPoints while any part is unused. ToPoints seeds a chain with the longest
 * unused part, and LinkEdge extends it recursively at both ends, marking each part it consumes.
 * Points carry a measure in w, read from the "_MD" property when present, and a finished chain is
 * reversed when its first w is greater than its last.
 */
using System;


namespace LORVETEC.Graphics.GeomEngine.Topology {
    #region Local classes

    /// <summary>
    /// Contains methods to traslate a cElements to a specialized data structure where each Element is splitted 
    /// </summary>
    internal class cEdgeNetwork {
        /// <summary>
        /// Built once in the constructor. After that, only the parts' Used flags change, so an
        /// instance yields its chains once and later calls find no free parts.
        /// </summary>
        private _cMyEntities m_oEntities;
        /// <summary>
        /// Index of the "_MD" property, looked up on the first input element and then applied to
        /// every element. A value of -1, which is set for empty input, makes every w 0.
        /// </summary>
        private int m_iIndexPropertyM = -1;

        #region Local classes

        /// <summary>
        /// A part is marked Used once it is placed in a chain. Used parts are skipped by every
        /// search and by the free-part count.
        /// </summary>
        private class _cMyPart: cPart {
            public bool Used;

            public _cMyPart(cElement oElement, int index):base(oElement, index) {
                Used = false;
            }
        }
        

        /// <summary>
        /// Holds the element and one part record for each of its geometry parts, with all parts
        /// starting unused.
        /// </summary>
        private class _cMyEntity {
            public _cMyPart[] pParts;
            public cElement Element;
    
            public _cMyEntity(cElement oElement) {
                int i;
                int parts = oElement.Geometry.GetSafeNumParts();

                Element = oElement;

                pParts = new _cMyPart[parts];
                
                for(i=0;i<parts;i++) {
                    pParts[i] = new _cMyPart(oElement, i);
                }
            }
        }

        private class _cMyEntities: System.Collections.ArrayList {
            public _cMyEntities(cElements oElements, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
                                   : base(oElements != null ? oElements.Count : 0) {
                cElement   oEl;

                if(oElements != null) {
                    for(int i = 0, n = oElements.Count; i < n; i++) {
                        oEl = oElements[i];

                        // Elements flagged Deleted get no entity, so their parts never enter a
                        // chain, but they still count toward the progress total.
                        if((oEl.State & eGeometryStates.Deleted) == 0) {
                            this.Add(new _cMyEntity(oEl));
                        }

                        // Called with the zero-based index, so the last report is (n - 1, n).
                        if(OnPercentDone != null) {
                           OnPercentDone(i, n);
                        }
                    }
                }
            }

            public _cMyEntities(cElements oElements) : this(oElements, null) { }

            public new _cMyEntity this[int index] {
                get {
                    return (_cMyEntity)base[(int)index];
                }
            }
        }

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Null or empty input gives an empty network: NumberOfFreePart is then 0, and ToElements
        /// and ToGeometry return empty results.
        /// </summary>
        public cEdgeNetwork(cElements oElements, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone) {
            m_oEntities = new _cMyEntities(oElements, OnPercentDone);
            if(oElements != null && oElements.Count > 0) {
                m_iIndexPropertyM = oElements[0].IndexOfProperty("_MD");
            } else {
                m_iIndexPropertyM = -1;
            }
        }

        public cEdgeNetwork(cElements oElements) : this(oElements, null) { }

        /// <summary>
        /// The finalizer only empties and drops the entity list.
        /// </summary>
        ~cEdgeNetwork() {
            if(m_oEntities != null) {
                m_oEntities.Clear();
                m_oEntities = null;
            }
        }

        #endregion

        #region Local methods

        /// <summary>
        /// Counts unused parts with a full scan of every entity. The chaining loops call it once
        /// per chain as their stop condition.
        /// </summary>
        private int NumberOfFreePart() {
            int  i, n = m_oEntities.Count;
            int  N = 0;

            for(i=0;i<n;i++) {
                foreach(_cMyPart oPart in m_oEntities[i].pParts) {
                    if(!oPart.Used) {
                        N++;
                    }
                }
            }
            return (int)N;
        }

        /// <summary>
        /// Builds one Line element per chain. Each new element is constructed from the element that
        /// owned the seed part, or from the sole element. Its type is then forced to Line and its
        /// points are replaced by the chain's x, y, z, so the w values are dropped.
        /// </summary>
        public cElements ToElements() {
            cElements     oElements = new cElements();
            tPoint4D[]    oPoints;
            cElement      oSourceElement;
            cElement      oNewElement;

            // Each ToPoints call marks at least its seed part as used, so this loop always
            // progresses and ends once every part is used.
            while(this.NumberOfFreePart() > 0) {
                oSourceElement = null;
                oPoints = this.ToPoints(ref oSourceElement);
                // ToPoints returns null only for an empty network, which this loop never reaches.
                // The check also skips a null source element.
                if(oPoints != null && oSourceElement != null) {
                    oNewElement = new cElement(oSourceElement, eAssignDataModes.None, eAssignDataModes.Reference);
                    oNewElement.Type = eGeometryTypes.Line;
                    oNewElement.Geometry.NumPoints = oPoints.GetLength(0);
                    oNewElement.Geometry.pPoints   = ToPointZ(oPoints);
                    
                    oElements.Add(oNewElement);
                }
            }

            return oElements;
        }

        /// <summary>
        /// Merges all chains into one multi-part geometry. A first pass sums the chain lengths, and
        /// a second copies x, y, z into one flat array and records where each chain starts. For
        /// example, chains of 4 and 3 points give NumPoints 7, NumParts 2 and pIxParts {0, 4}.
        /// </summary>
        public cParts ToGeometry() {
            System.Collections.ArrayList oAllPointsM = new System.Collections.ArrayList();
            tPoint4D[]    oPointsM;
            cParts        oGeometry;
            int           i, n;
            int           l, p, c=0;
            int           y;

            while(this.NumberOfFreePart() > 0) {
                oAllPointsM.Add(this.ToPoints());
            }

            n = oAllPointsM.Count;
            for(i = 0; i < n; i++) { c += ((tPoint4D[])oAllPointsM[i]).GetLength(0); }

            oGeometry = new cParts();
            oGeometry.NumPoints = c;
            oGeometry.pPoints   = new tPoint3D[c];
            // A single chain is stored as plain geometry, with NumParts 0 and no part index array.
            oGeometry.NumParts  = oAllPointsM.Count > 1 ? oAllPointsM.Count : 0;
            oGeometry.pIxParts  = oGeometry.NumParts > 0 ? new int[oGeometry.NumParts] : null;

            p = 0;
            l = 0;

            oPointsM = null;
            n = oAllPointsM.Count;
            for(i = 0; i < n; i++) {
                oPointsM = (tPoint4D[])oAllPointsM[i];

                c = oPointsM.GetLength(0);
                for(y=0;y<c;y++) {
                    oGeometry.pPoints[l + y].x = oPointsM[y].x;
                    oGeometry.pPoints[l + y].y = oPointsM[y].y;
                    oGeometry.pPoints[l + y].z = oPointsM[y].z;
                }

                // l is the running offset, so each entry is the index of that chain's first point
                // in pPoints.
                if(oGeometry.pIxParts != null) { oGeometry.pIxParts[i] = l; }
                l += c;
            }

            return oGeometry;
        }

        /// <summary>
        /// Returns the next chain, and through pLongestElement the element that owned its seed
        /// part. Callers check NumberOfFreePart first, because with several entities the seed
        /// search needs at least one unused part to exist.
        /// </summary>
        private tPoint4D[] ToPoints(ref cElement pLongestElement) {
            if(m_oEntities == null || m_oEntities.Count == 0) {
                return null;
            }

            tPoint4D[]   pResultPoints;

            // With exactly one entity, the whole element is returned at once. All its parts are
            // marked used and its full point array becomes a single chain without any linking.
            if(m_oEntities.Count == 1) {
                pLongestElement = m_oEntities[0].Element;
                foreach(_cMyPart oFreePart in m_oEntities[0].pParts) {
                    oFreePart.Used = true;
                }
                return FixPointsOrientation(ToPointM(pLongestElement, this.m_iIndexPropertyM));
            }

            int i, n = m_oEntities.Count;
            int j, c;
            _cMyEntity oEntity;
            _cMyEntity oLongestEntity = null;
            _cMyPart   oPart;
            _cMyPart   oLongestPart = null;
            // Starting from double.MinValue lets any perimeter win, and the strict comparison
            // keeps the first part found among equal perimeters.
            double     LongestPerimeter = double.MinValue;
            double     CurrentPerimeter;

            for(i = 0; i < n; i++) {
                oEntity = m_oEntities[i];

                for(j = 0, c = oEntity.pParts.GetLength(0); j < c; j++) {
                    oPart = oEntity.pParts[j];
                    if(!oPart.Used) {
                        CurrentPerimeter = oPart.GetPerimeter(false);
                        if(CurrentPerimeter > LongestPerimeter) {
                            LongestPerimeter = CurrentPerimeter;
                            oLongestEntity = oEntity;
                            oLongestPart = oPart;
                        }
                    }
                }
            }

            pLongestElement = oLongestEntity.Element;

            pResultPoints = ToPointM(oLongestPart, pLongestElement, m_iIndexPropertyM);

            // The end points and their inner neighbours give LinkEdge the position and direction
            // at each end, so the seed needs at least two points for these indexes.
            tPoint4D Start = pResultPoints[0];
            tPoint4D StartFrom = pResultPoints[1];
            tPoint4D End = pResultPoints[pResultPoints.GetLength(0) - 1];
            tPoint4D EndFrom = pResultPoints[pResultPoints.GetLength(0) - 2];

            // End and EndFrom were read before the start was extended. Prepending leaves the tail
            // unchanged, so they still match the array's last points. The first call also marks
            // the seed used, so the second call cannot link the seed to itself.
            LinkEdge(oLongestPart, oLongestEntity, ref pResultPoints, Start, StartFrom, true);
            LinkEdge(oLongestPart, oLongestEntity, ref pResultPoints, End, EndFrom, false);

            return FixPointsOrientation(pResultPoints);
        }

        /// <summary>
        /// The public form, which discards the source element.
        /// </summary>
        public tPoint4D[] ToPoints() {
            cElement  oSourceElement = null;
            return ToPoints(ref oSourceElement);
        }

        /// <summary>
        /// Extends pEdgePoints by one matching unused part, at the start when bFirstPT is set and
        /// otherwise at the end. It then recurses from the new end until no part matches. Every
        /// path returns false, so the result is the array left in pEdgePoints.
        /// </summary>
        private bool LinkEdge(_cMyPart oCurrPart, _cMyEntity oCurrEntity, ref tPoint4D[] pEdgePoints, tPoint4D oEdge, tPoint4D oEdgeFrom, bool bFirstPT) {
            int          i, n = m_oEntities.Count;
            int          j, c;
            double       dp;
            double       bestdp = double.MinValue;
            int          h = 0;

            tPoint3D     oBeforeEdge;
            tPoint3D     oEdgePt;
            tPoint3D     oEdgeVector = tPoint3D.Empty;

            _cMyPart     oBestPart = null;
            _cMyEntity   oBestEntity = null;
            _cMyEntity   oEntity;
            _cMyPart     oPart;


            // Unit vector from the chain's end point back to its neighbour. It is compared with
            // each candidate's direction leaving the same point.
            oBeforeEdge         = new tPoint3D(oEdgeFrom.x - oEdge.x, oEdgeFrom.y - oEdge.y, oEdgeFrom.z - oEdge.z).Normalized();
            // Marking the current part first keeps it out of its own candidate search and stops
            // the recursion from revisiting it.
            oCurrPart.Used      = true;

            for(i = 0; i < n; i++) {
                oEntity = m_oEntities[i];

                for(j = 0, c = oEntity.pParts.GetLength(0); j<c;j++) {
                    oPart = oEntity.pParts[j];

                    if(oPart.Used == false) {
                        // A candidate matches when its first point equals the chain end within
                        // CmpDp3dTol tolerance. Its direction is then taken toward its second
                        // point, and h = 1 records a start match.
                        if(tPoint3D.CmpDp3dTol(ToPointZ(oEdge), oPart.pElmPoints[oPart.StartIndex])) {
                            oEdgePt       = oPart.pElmPoints[oPart.StartIndex + 1];
                            oEdgeVector.x = oEdgePt.x - oEdge.x;
                            oEdgeVector.y = oEdgePt.y - oEdge.y;
                            oEdgeVector.z = oEdgePt.z - oEdge.z;
                            oEdgeVector.Normalize();

                            // Among all matches, the one with the largest absolute GetAngle
                            // against the backward vector wins, and ties keep the first one found.
                            dp = Math.Abs(tPoint3D.GetAngle(oBeforeEdge, oEdgeVector));
                            if(dp > bestdp) {
                                h = 1;
                                bestdp        = dp;
                                oBestEntity   = oEntity;
                                oBestPart     = oPart;
                            }
                        } else if (tPoint3D.CmpDp3dTol(ToPointZ(oEdge), oPart.pElmPoints[oPart.StartIndex + oPart.NumPoints - 1])) {
                            oEdgePt = oPart.pElmPoints[oPart.StartIndex + oPart.NumPoints - 2];
                            oEdgeVector.x = oEdgePt.x - oEdge.x;
                            oEdgeVector.y = oEdgePt.y - oEdge.y;
                            oEdgeVector.z = oEdgePt.z - oEdge.z;
                            oEdgeVector.Normalize();

                            dp = Math.Abs(tPoint3D.GetAngle(oBeforeEdge, oEdgeVector));
                            if(dp > bestdp) {
                                h = 2;
                                bestdp = dp;
                                oBestEntity = oEntity;
                                oBestPart = oPart;
                            }
                        }
                    }
                }
            }

            // When nothing matches, pEdgePoints is left unchanged and the recursion ends.
            if(oBestPart != null && oBestEntity != null && h != 0) {
                _cMyEntity oNextEntity = oBestEntity;
                _cMyPart oNextPart = oBestPart;
                double[] MP = null;
                int m;

                // Measures come from the next part's own element. A failed cast or lookup is
                // swallowed and leaves MP null, so those points get w = 0.
                if(this.m_iIndexPropertyM != -1) {
                    try {
                        MP = (double[])oNextEntity.Element.pProperties[this.m_iIndexPropertyM].Value;
                    } catch { }
                }

                // n is the write position in the new array, and c is reused as the source point
                // index.
                n = 0;
                c = 0;
                if(h == 1) {
                    m = pEdgePoints.GetLength(0);
                    // The junction point is shared, so the new length is m + NumPoints - 1. For
                    // example, a 3-point chain joined by a 4-point part becomes 6 points.
                    tPoint4D[] newPoints = new tPoint4D[m + oNextPart.NumPoints - 1];
                    // The candidate starts at the chain's start, so it is copied reversed to end
                    // at the junction. The old chain follows from index 1, so the junction appears
                    // once, with the candidate's coordinates and measure.
                    if(bFirstPT) {
                        for(j = 0; j < oNextPart.NumPoints; j++) {
                            c = oNextPart.StartIndex + oNextPart.NumPoints - 1 - j;
                            newPoints[n] = ToPointM(oNextPart.pElmPoints[c], MP, c);
                            n++;
                        }

                        for(j = 1; j < m; j++) {
                            newPoints[n] = pEdgePoints[j];
                            n++;
                        }

                        pEdgePoints = newPoints;
                        // Recurses from the new first point and its neighbour.
                        return LinkEdge(oNextPart, oNextEntity, ref pEdgePoints, pEdgePoints[0], pEdgePoints[1], true);
                    } else {
                        // When appending, the old chain is kept whole and the candidate follows
                        // from its second point, so the junction keeps the chain's own values.
                        for(j = 0; j < m; j++) {
                            newPoints[j] = pEdgePoints[j];
                            n++;
                        }

                        for(j = 1; j < oNextPart.NumPoints; j++) {
                            c = oNextPart.StartIndex + j;
                            newPoints[n] = ToPointM(oNextPart.pElmPoints[c], MP, c);
                            n++;
                        }

                        pEdgePoints = newPoints;
                        return LinkEdge(oNextPart, oNextEntity, ref pEdgePoints, pEdgePoints[pEdgePoints.GetLength(0) - 1], pEdgePoints[pEdgePoints.GetLength(0) - 2], false);
                    }
                } else if(h == 2) {
                    m = pEdgePoints.GetLength(0);
                    tPoint4D[] newPoints = new tPoint4D[m + oNextPart.NumPoints - 1];
                    // The candidate ends at the chain's start, so it is copied forward ahead of
                    // the chain, and the chain's first point is dropped.
                    if(bFirstPT) {
                        for(j = 0; j < oNextPart.NumPoints; j++) {
                            c = oNextPart.StartIndex + j;
                            newPoints[n] = ToPointM(oNextPart.pElmPoints[c], MP, c);
                            n++;
                        }

                        for(j = 1; j < m; j++) {
                            newPoints[n] = pEdgePoints[j];
                            n++;
                        }

                        pEdgePoints = newPoints;
                        return LinkEdge(oNextPart, oNextEntity, ref pEdgePoints, pEdgePoints[0], pEdgePoints[1], true);
                    } else {
                        for(j = 0; j < m; j++) {
                            newPoints[j] = pEdgePoints[j];
                            n++;
                        }

                        // The candidate ends at the chain's end, so it is walked backwards from
                        // its second-to-last point.
                        for(j = 1; j < oNextPart.NumPoints; j++) {
                            c = oNextPart.StartIndex + oNextPart.NumPoints - 1 - j;
                            newPoints[n] = ToPointM(oNextPart.pElmPoints[c], MP, c);
                            n++;
                        }

                        pEdgePoints = newPoints;
                        return LinkEdge(oNextPart, oNextEntity, ref pEdgePoints, pEdgePoints[pEdgePoints.GetLength(0) - 1], pEdgePoints[pEdgePoints.GetLength(0) - 2], false);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reverses a chain whose first w is greater than its last w, judging by the end points
        /// only, and returns a new array. Otherwise the same array comes back. For example, w
        /// values 5, 3, 2 become 2, 3, 5. Null or one-point input is returned as is.
        /// </summary>
        internal static tPoint4D[] FixPointsOrientation(tPoint4D[] pPoints) {
            if(pPoints != null && pPoints.GetLength(0) > 1) {
                int       Points = pPoints.GetLength(0);
                double     StartM = pPoints[0].w;
                double     EndM = pPoints[Points - 1].w;

                if(StartM <= EndM) {
                    return pPoints;
                } else {
                    tPoint4D[] pFixed = new tPoint4D[Points];
                    int        i, i2;

                    for(i = 0, i2 = Points - 1; i < Points; i++, i2--) {
                        pFixed[i] = pPoints[i2];
                    }

                    return pFixed;
                }
            } else {
                return pPoints;
            }
        }

        internal static tPoint3D ToPointZ(tPoint4D pt) {
            return new tPoint3D(pt.x, pt.y, pt.z);
        }

        internal static tPoint3D[] ToPointZ(tPoint4D[] ptms) {
            int       nItems = ptms.GetLength(0);
            tPoint3D[] pResult = new tPoint3D[nItems];
            for(int i=0;i<nItems;i++) {
                pResult[i] = ToPointZ(ptms[i]);
            }
            return pResult;
        }

        /// <summary>
        /// w is the measure at indexPoint, or 0 when there are no measures or the index is -1. The
        /// index is the point's position in its element's full point array.
        /// </summary>
        internal static tPoint4D ToPointM(tPoint3D pt, double[] pMvalues, int indexPoint) {
            return new tPoint4D { x = pt.x, y = pt.y, z = pt.z, w = pMvalues != null && indexPoint != -1 ? pMvalues[indexPoint] : 0 };
        }

        internal static tPoint4D[] ToPointM(tPoint3D[] pts, double[] pMvalues) {
            int       nItems = pts.GetLength(0);
            tPoint4D[] pResult = new tPoint4D[nItems];
            for(int i = 0; i < nItems; i++) {
                pResult[i] = ToPointM(pts[i], pMvalues, i);
            }
            return pResult;
        }

        /// <summary>
        /// Converts the element's whole point array. NumPoints only decides between that and an
        /// empty array.
        /// </summary>
        internal static tPoint4D[] ToPointM(cElement oElement, int indexPropertyM) {
            int Points = oElement.Geometry.NumPoints;
            if(Points > 0) {
                double[]   MP = null;

                if(oElement.pProperties != null && indexPropertyM != -1) {
                    MP = (double[])oElement.pProperties[indexPropertyM].Value;
                }

                return ToPointM(oElement.Geometry.pPoints, MP);
            } else {
                return new tPoint4D[0];
            }
        }

        /// <summary>
        /// Converts one part, indexing measures by StartIndex + i so each point gets the value
        /// stored for its position in the element.
        /// </summary>
        internal static tPoint4D[] ToPointM(cPart oPart, cElement oElement, int indexPropertyM) {
            int Points = oPart.NumPoints;
            if(Points > 0) {
                double[]   MP = null;
                if(oElement.pProperties != null && indexPropertyM != -1) {
                    MP = (double[])oElement.pProperties[indexPropertyM].Value;
                }

                tPoint4D[] pBuff = new tPoint4D[Points];
                for(int i = 0; i < Points; i++) {
                    pBuff[i] = ToPointM(oPart.pElmPoints[oPart.StartIndex + i], MP, oPart.StartIndex + i);
                }
                return pBuff;
            } else {
                return new tPoint4D[0];
            }
        }

        #endregion
    }
    #endregion
}
