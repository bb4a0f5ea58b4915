/*
 * Joins the parts of the visible input elements into continuous polylines and returns them as new
 * elements or as one multi-part geometry. Each part carries a Used flag. Every pass of ToPoints
 * starts from the unused part with the largest perimeter and grows it at both ends by appending
 * touching unused parts, marking each one as used. ToElements and ToGeometry repeat this until
 * NumberOfFreePart reaches zero. Points travel as tPoint4D whose w holds the per-vertex value from
 * the "_MD" property, and each finished chain is oriented so that its w grows from first to last.
 */
using System;
using System.Collections;
using System.Drawing;


namespace LORVETEC.Graphics.GeomEngine.Topology
{
    internal class cEdgeNetwork
    {

        /// <summary>
        /// Visible entities, each with its own parts; the Used flags on those parts are the state
        /// shared by all the linking methods.
        /// </summary>
        private _cMyEntities m_oEntities;
        /// <summary>
        /// Index of the "_MD" property, read from the first element only and applied to every
        /// element; -1 when the property is absent or there are no elements, and then every w
        /// becomes 0.
        /// </summary>
        private int m_iIndexPropertyM = -1;


        #region Funzioni pubbliche

        public cEdgeNetwork(cElements oElements, 
                            cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
        {
            m_oEntities = new _cMyEntities(oElements, OnPercentDone);
            m_iIndexPropertyM = oElements != null && oElements.Count > 0 ? oElements[0].IndexOfProperty("_MD") : -1;
        }
        public cEdgeNetwork(cElements oElements) : this(oElements, null)
        {
        }
        ~cEdgeNetwork()
        {
            // Clears the entity list when the object is collected.
            if(m_oEntities != null)
            {
                m_oEntities.Clear();
                m_oEntities = null;
            }
        }

        /// <summary>
        /// Counts parts not yet consumed across all entities; the build loops stop when it reaches
        /// zero.
        /// </summary>
        private int NumberOfFreePart()
        {
            int iNum = 0;
            for (int i = 0, l = m_oEntities.Count; i < l; i++)
            {
                foreach (_cMyPart p in m_oEntities[i].pParts)
                {
                    if (!p.Used)
                        iNum++;
                }
            }
            return iNum;
        }

        /// <summary>
        /// Builds one Vector element per linked chain. Each element copies the data and properties
        /// of the chain's longest element, and its points are replaced by the chain with w dropped.
        /// </summary>
        public cElements ToElements()
        {
            cElements _newElements = new cElements();
            // Each ToPoints pass marks at least one part as used, so the loop makes progress on
            // every round.
            while (NumberOfFreePart() > 0)
            {
                cElement _oElement = null;
                tPoint4D[] points = ToPoints(ref _oElement);
                // A null result (no entities) adds nothing.
                if (points != null && _oElement != null)
                {
                    _oElement = new cElement(_oElement, eAssignDataModes.KeepData, eAssignDataModes.KeepProperties);
                    _oElement.Type = eGeometryTypes.Vector;
                    _oElement.Geometry.NumPoints = points.GetLength(0);
                    _oElement.Geometry.pPoints = ToPointZ(points);
                    _newElements.Add(_oElement);
                }
            }
            return _newElements;
        }

        /// <summary>
        /// Packs every chain into one cParts. For example, chains of 4 and 3 points give NumPoints
        /// 7, NumParts 2 and pIxParts {0, 4}. A single chain gives NumParts 0 and pIxParts null.
        /// </summary>
        public cParts ToGeometry()
        {
            ArrayList pPoints= new ArrayList();
            while (NumberOfFreePart() > 0)
                pPoints.Add(ToPoints());

            // calcola # totale dei punti
            int iTotalPoints = 0;
            for (int i = 0, l = pPoints.Count; i < l; i++)
                iTotalPoints += ((tPoint4D[])pPoints[i]).GetLength(0);

            cParts oNewGeom = new cParts();
            oNewGeom.NumPoints = iTotalPoints;
            oNewGeom.pPoints = new tPoint3D[iTotalPoints];
            // A single chain is stored as a plain point list with no part index array.
            oNewGeom.NumParts = pPoints.Count > 1 ? pPoints.Count : 0;
            oNewGeom.pIxParts = oNewGeom.NumParts > 0 ? new int[oNewGeom.NumParts] : null;

            int iNumPoints;
            int j;
            int iIndex = 0;
            tPoint4D[] pCurrPoints = null;
            for (int i = 0, l = pPoints.Count; i < l; i++)
            {
                pCurrPoints = (tPoint4D[])pPoints[i];
                iNumPoints = pCurrPoints.GetLength(0);
                for (j = 0; j < iNumPoints; j++)
                {
                    oNewGeom.pPoints[iIndex + j].x = pCurrPoints[j].x;
                    oNewGeom.pPoints[iIndex + j].y = pCurrPoints[j].y;
                    oNewGeom.pPoints[iIndex + j].z = pCurrPoints[j].z;
                }
                // pIxParts[i] is the offset of chain i's first point in the flat pPoints array.
                if (oNewGeom.pIxParts != null)
                    oNewGeom.pIxParts[i] = iIndex;
                iIndex += iNumPoints;
            }

            return oNewGeom;
        }

        // Il più lungo come prima cosa
        // Il primo punto del poligono con M minore
        private tPoint4D[] ToPoints(ref cElement pLongestElement)
        {
            // nessun elemento
            if (m_oEntities == null || m_oEntities.Count <= 0)
                return null;

            // 1 solo elemento
            if (m_oEntities.Count == 1)
            {
                // With a single entity no linking is done: all of its parts are marked as used and
                // its whole point list is returned.
                pLongestElement = m_oEntities[0].Element;
                foreach (_cMyPart p in m_oEntities[0].pParts)
                    p.Used = true;
                return FixPointsOrientation(ToPointM(pLongestElement, m_iIndexPropertyM));
            }

            // trova part più lungo
            int i;
            int iEntitiesCnt = m_oEntities.Count;
            int k;
            int l;
            _cMyEntity currEntity = null;
            _cMyPart currPart = null;
            _cMyEntity longestEntity = null;
            _cMyPart longestPart = null;
            // Starting at MinValue lets any perimeter win. On ties the first part found is kept.
            double maxPeri = double.MinValue;
            double currPerimeter;
            for (i = 0; i < iEntitiesCnt; i++)
            {
                currEntity = m_oEntities[i];
                for (k = 0, l = currEntity.pParts.GetLength(0); k < l; k++)
                {
                    currPart = currEntity.pParts[k];
                    if (!currPart.Used)
                    {
                        currPerimeter = currPart.GetPerimeter(false);
                        if (currPerimeter > maxPeri)
                        {
                            maxPeri = currPerimeter;
                            longestEntity = currEntity;
                            longestPart = currPart;
                        }
                    }
                }
            }
            // longestPart is found only among unused parts, so ToElements and ToGeometry call this
            // only while NumberOfFreePart is above zero.
            pLongestElement = longestEntity.Element;

            tPoint4D[] longestPointsM = ToPointM(longestPart, pLongestElement, m_iIndexPropertyM);
            // Reading indexes 1 and Length-2 requires the starting part to have at least two
            // points.
            tPoint4D first = longestPointsM[0];
            tPoint4D from = longestPointsM[1];
            tPoint4D last = longestPointsM[longestPointsM.GetLength(0) - 1];
            tPoint4D lastFrom = longestPointsM[longestPointsM.GetLength(0) - 2];

            LinkEdge(longestPart, longestEntity, ref longestPointsM, first, from, true);
            // Prepending at the head in the first call leaves the tail unchanged, so last and
            // lastFrom, captured before it, still match the array's end for the second call.
            LinkEdge(longestPart, longestEntity, ref longestPointsM, last, lastFrom, false);
            return FixPointsOrientation(longestPointsM);
        }
        public tPoint4D[] ToPoints()
        {
            cElement pLongest = null;
            return ToPoints(ref pLongest);
        }

        /// <summary>
        /// Extends pEdgePoints at one end (the head when bFirstPT is set, otherwise the tail) and
        /// recurses until no unused part touches that end. Each joined part is marked as used
        /// before the next search, so a part is never joined twice. The result ends as false and
        /// callers ignore it.
        /// </summary>
        private bool LinkEdge(_cMyPart oCurrPart, _cMyEntity oCurrEntity,
            ref tPoint4D[] pEdgePoints, tPoint4D oEdge, tPoint4D oEdgeFrom, bool bFirstPT)
        {
            _cMyEntity currItem;
            _cMyEntity linkPointsItem = null;
            _cMyPart currPart;
            _cMyPart closestPart = null;

            double maxAngle = double.MinValue;
            double currAngle = 0d;
            int edgeLoc = 0;

            // pPrevDir points from the end vertex back into the chain, and pCurrDir points from it
            // into a candidate. As the angle between them grows, the candidate turns less sharply,
            // so the widest angle picks the straightest continuation.
            tPoint3D pPrevDir = new tPoint3D(oEdgeFrom.x - oEdge.x, oEdgeFrom.y - oEdge.y, oEdgeFrom.z - oEdge.z);
            pPrevDir.Normalize();
            tPoint3D pCurrDir = tPoint3D.Empty;

            // Marking the current part first keeps it out of its own candidate search.
            oCurrPart.Used = true;

            tPoint3D other;
            int j;
            int i;
            int k;
            int l;

            for (i = 0, j = m_oEntities.Count; i < j; i++)
            {
                currItem = m_oEntities[i];

                for (k = 0, l = currItem.pParts.GetLength(0); k < l; k++)
                {
                    currPart = currItem.pParts[k];
                    if (!currPart.Used)
                    {
                        // A candidate whose start point matches within tolerance is edgeLoc 1. Its
                        // end point is tested only when the start does not match.
                        if (tPoint3D.CmpDp3dTol(ToPointZ(oEdge), currPart.pElmPoints[currPart.StartIndex]))
                        {
                            other = currPart.pElmPoints[currPart.StartIndex + 1];
                            pCurrDir.x = other.x - oEdge.x;
                            pCurrDir.y = other.y - oEdge.y;
                            pCurrDir.z = other.z - oEdge.z;
                            pCurrDir.Normalize();

                            // Abs makes the choice independent of the sign GetAngle returns.
                            currAngle = Math.Abs(tPoint3D.GetAngle(pPrevDir, pCurrDir));
                            if (currAngle > maxAngle)
                            {
                                edgeLoc = 1;
                                maxAngle = currAngle;
                                linkPointsItem = currItem;
                                closestPart = currPart;
                            }
                        }
                        else if (tPoint3D.CmpDp3dTol(ToPointZ(oEdge), currPart.pElmPoints[currPart.StartIndex + currPart.NumPoints - 1]))
                        {
                            other = currPart.pElmPoints[currPart.StartIndex + currPart.NumPoints - 2];
                            pCurrDir.x = other.x - oEdge.x;
                            pCurrDir.y = other.y - oEdge.y;
                            pCurrDir.z = other.z - oEdge.z;
                            pCurrDir.Normalize();

                            currAngle = Math.Abs(tPoint3D.GetAngle(pPrevDir, pCurrDir));
                            if (currAngle > maxAngle)
                            {
                                edgeLoc = 2;
                                maxAngle = currAngle;
                                linkPointsItem = currItem;
                                closestPart = currPart;
                            }
                        }
                    }
                }
            }

            double[] pMValue;
            int i1;
            int ll;
            int iPtIndex;
            int place;
            tPoint4D[] pNewPoints;
            tPoint4D[] pNewPoints2;
            if (closestPart != null && linkPointsItem != null)
            {
                // Si accoda al vertice
                currItem = linkPointsItem;
                currPart = closestPart;
                pMValue = null;
                // The M array is read from the candidate's own element. If the cast or lookup
                // throws, pMValue stays null and w becomes 0 for this part.
                if (m_iIndexPropertyM != -1)
                {
                    try { pMValue = (double[])currItem.Element.pProperties[m_iIndexPropertyM].Value; }
                    catch { }
                }

                place = 0;
                iPtIndex = 0;
                if (edgeLoc == 1)
                {
                    ll = pEdgePoints.GetLength(0);
                    // The shared vertex is stored once, so the new length is ll + NumPoints - 1.
                    // For example, a 3-point chain plus a 4-point part gives 6 points.
                    pNewPoints = new tPoint4D[ll + currPart.NumPoints - 1];

                    if (bFirstPT)
                    {
                        // The start of the candidate touches the chain's head, so the candidate is
                        // written in reverse (end to start). Its start vertex lands just before
                        // the chain's second point.
                        for (i1 = 0; i1 < currPart.NumPoints; i1++)
                        {
                            iPtIndex = currPart.StartIndex + currPart.NumPoints - 1 - i1;
                            pNewPoints[place] = ToPointM(currPart.pElmPoints[iPtIndex], pMValue, iPtIndex);
                            place++;
                        }

                        // The chain is copied from index 1, because its old first point is the
                        // vertex just written.
                        for (i1 = 1; i1 < ll; i1++)
                        {
                            pNewPoints[place] = pEdgePoints[i1];
                            place++;
                        }

                        // continua a collegare
                        pEdgePoints = pNewPoints;
                        return LinkEdge(currPart, currItem, ref pEdgePoints,
                                        pEdgePoints[0], pEdgePoints[1], true);
                    }
                    else
                    {
                        for (i1 = 0; i1 < ll; i1++)
                        {
                            pNewPoints[i1] = pEdgePoints[i1];
                            place++;
                        }

                        // For appending at the tail, the chain is kept whole and the candidate
                        // follows from its second point onward.
                        for (i1 = 1; i1 < currPart.NumPoints; i1++)
                        {
                            iPtIndex = currPart.StartIndex + i1;
                            pNewPoints[place] = ToPointM(currPart.pElmPoints[iPtIndex], pMValue, iPtIndex);
                            place++;
                        }

                        // continua a collegare
                        pEdgePoints = pNewPoints;
                        return LinkEdge(currPart, currItem, ref pEdgePoints,
                                        pEdgePoints[pEdgePoints.GetLength(0) - 1],
                                        pEdgePoints[pEdgePoints.GetLength(0) - 2], false);
                    }
                }
                else if (edgeLoc == 2)
                {
                    ll = pEdgePoints.GetLength(0);
                    pNewPoints2 = new tPoint4D[ll + currPart.NumPoints - 1];

                    if (bFirstPT)
                    {
                        // The end of the candidate touches the head, so it goes in forward order
                        // and its end vertex replaces the chain's first point.
                        for (i1 = 0; i1 < currPart.NumPoints; i1++)
                        {
                            iPtIndex = currPart.StartIndex + i1;
                            pNewPoints2[place] = ToPointM(currPart.pElmPoints[iPtIndex], pMValue, iPtIndex);
                            place++;
                        }

                        for (i1 = 1; i1 < ll; i1++)
                        {
                            pNewPoints2[place] = pEdgePoints[i1];
                            place++;
                        }

                        // continua a collegare
                        pEdgePoints = pNewPoints2;
                        return LinkEdge(currPart, currItem, ref pEdgePoints,
                                        pEdgePoints[0], pEdgePoints[1], true);
                    }
                    else
                    {
                        for (i1 = 0; i1 < ll; i1++)
                        {
                            pNewPoints2[i1] = pEdgePoints[i1];
                            place++;
                        }

                        for (i1 = 1; i1 < currPart.NumPoints; i1++)
                        {
                            // The end of the candidate touches the tail, so it is walked backwards
                            // starting from its second-to-last point, skipping the shared end
                            // vertex.
                            iPtIndex = currPart.StartIndex + currPart.NumPoints - 1 - i1;
                            pNewPoints2[place] = ToPointM(currPart.pElmPoints[iPtIndex], pMValue, iPtIndex);
                            place++;
                        }

                        // continua a collegare
                        pEdgePoints = pNewPoints2;
                        return LinkEdge(currPart, currItem, ref pEdgePoints,
                                        pEdgePoints[pEdgePoints.GetLength(0) - 1],
                                        pEdgePoints[pEdgePoints.GetLength(0) - 2], false);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reverses the array when the first point's w is greater than the last's. For example, w
        /// values 5, 3, 2 come back as 2, 3, 5. Equal end values, null, and arrays of 0 or 1 points
        /// are returned unchanged.
        /// </summary>
        internal static tPoint4D[] FixPointsOrientation(tPoint4D[] pPoints)
        {
            if (pPoints != null && pPoints.GetLength(0) > 1)
            {
                int l = pPoints.GetLength(0);
                double DPk;
                double DPk1;

                DPk = pPoints[0].w;
                DPk1 = pPoints[l - 1].w;
                if (DPk <= DPk1)  // se il 1° punto ha distanza minore dell'ultimo allora ok
                    return pPoints;
                else  // altrimenti inverte
                {
                    tPoint4D[] pReturn = new tPoint4D[l];
                    int j = 0;
                    for (int i = l - 1; i >= 0; i--)
                    {
                        pReturn[j] = pPoints[i];
                        j++;
                    }
                    return pReturn;
                }
            }

            return pPoints;
        }

        #endregion

        #region Funzioni di convert

        internal static tPoint3D ToPointZ(tPoint4D pt)
        {
            return new tPoint3D(pt.x, pt.y, pt.z);
        }
        /// <summary>
        /// Drops w and keeps x, y and z, in the same order.
        /// </summary>
        internal static tPoint3D[] ToPointZ(tPoint4D[] ptms)
        {
            int l = ptms.GetLength(0);
            tPoint3D[] ptzs = new tPoint3D[l];
            for (int i = 0; i < l; i++)
                ptzs[i] = ToPointZ(ptms[i]);

            return ptzs;
        }

        /// <summary>
        /// indexPoint is the vertex's position in the element's full point array, which is also its
        /// index in pMvalues. A null array or an index of -1 gives w = 0.
        /// </summary>
        internal static tPoint4D ToPointM(tPoint3D pt, double[] pMvalues, int indexPoint)
        {
            return new tPoint4D()
            {
                x = pt.x,
                y = pt.y,
                z = pt.z,
                w = pMvalues != null && indexPoint != -1 ? pMvalues[indexPoint] : 0
            };
        }
        internal static tPoint4D[] ToPointM(tPoint3D[] pts, double[] pMvalues)
        {
            int l = pts.GetLength(0);
            tPoint4D[] ptms = new tPoint4D[l];
            for (int i = 0; i < l; i++)
                ptms[i] = ToPointM(pts[i], pMvalues, i);

            return ptms;
        }
        /// <summary>
        /// Converts every point of the element. The M array is taken as the double[] value of the
        /// given property. An element with no points gives an empty array.
        /// </summary>
        internal static tPoint4D[] ToPointM(cElement oElement, int indexPropertyM)
        {
            if (oElement.Geometry.NumPoints > 0)
            {
                double[] pMvalues = null;
                if (oElement.pProperties != null && indexPropertyM != -1)
                    pMvalues = (double[])oElement.pProperties[indexPropertyM].Value;
                return ToPointM(oElement.Geometry.pPoints, pMvalues);
            }
            return new tPoint4D[] { };
        }
        internal static tPoint4D[] ToPointM(cPart oPart, cElement oElement, int indexPropertyM)
        {
            int iPartPts = oPart.NumPoints;
            if (iPartPts > 0)
            {
                double[] pMvalues = null;
                if (oElement.pProperties != null && indexPropertyM != -1)
                    pMvalues = (double[])oElement.pProperties[indexPropertyM].Value;
                tPoint4D[] pPTms = new tPoint4D[iPartPts];
                for (int i = 0; i < iPartPts; i++)
                    pPTms[i] = ToPointM(oPart.pElmPoints[oPart.StartIndex + i], pMvalues, oPart.StartIndex + i);
                return pPTms;
            }
            return new tPoint4D[] { };
        }

        #endregion


        #region Classi di utility

        /// <summary>
        /// A part of an element that carries the Used flag consumed during linking.
        /// </summary>
        private class _cMyPart : cPart
        {
            public bool Used;

            public _cMyPart(cElement oElement, int index)
                : base(oElement, index)
            {
                Used = false;
            }
        }

        private class _cMyEntity
        {
            public _cMyPart[] pParts;
            public cElement Element;
            public _cMyEntity(cElement oElement)
            {
                // One _cMyPart is created for each part reported by GetSafeNumParts.
                int iParts = oElement.Geometry.GetSafeNumParts();
                this.Element = oElement;
                this.pParts = new _cMyPart[iParts];
                for(int i = 0 ; i < iParts; i++)
                    this.pParts[i] = new _cMyPart(oElement, i);
            }
        }

        /// <summary>
        /// The entity list. Hidden elements are skipped, but progress is still reported as (i,
        /// total) for every input element, hidden ones included.
        /// </summary>
        private class _cMyEntities : ArrayList
        {
            public _cMyEntities(cElements oElements, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone) : base(oElements != null ? oElements.Count : 0)
            {
                cElement oElement = null;
                if (oElements != null)
                {
                    int i, l;
                    for (i = 0, l = oElements.Count; i < l; i++)
                    {
                        oElement = oElements[i];
                        if ((oElement.State & eElementState.Hidden) == 0)
                            Add(new _cMyEntity(oElement));

                        if (OnPercentDone != null)
                            OnPercentDone(i, l);
                    }
                }
            }
            public _cMyEntities(cElements oElements) : this(oElements, null)
            {
            }
            /// <summary>
            /// Typed indexer that casts the stored ArrayList item back to _cMyEntity.
            /// </summary>
            public new _cMyEntity this[int index]
            {
                get
                {
                    return (_cMyEntity)base[index];
                }
            }
        }


        #endregion

    }

}
