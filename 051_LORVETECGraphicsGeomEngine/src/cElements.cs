/*
 * Stores cElement objects in an ArrayList and adds filtering by feature id, geometry type, state
 * or name, spatial searches, a weighted centroid, sorting, bulk transforms, and static helpers
 * that merge polygon geometries for spatial operations. The filters, searches and sorts build a
 * new cElements holding the same element objects. The exceptions are Clone with the Clone mode,
 * which deep-copies the elements, and a few early returns that hand back this instance. Sorting
 * goes through the private _cElementSRT wrapper, which computes one double key per element before
 * Array.Sort runs. MakeSpatialOperation runs GetElements, FixElements_SkipAutonulled, SortByArea
 * and FixElements_ToUnique in that order, then passes the work to cElement.MakeSpatialOperation.
 */
using System;

namespace LORVETEC.Graphics.GeomEngine
{
    /// <summary>
    /// Items live in the inherited untyped ArrayList, so Add, Remove and AddRange accept any
    /// object. Only the typed indexer below casts to cElement, and it throws InvalidCastException
    /// on an item of another type.
    /// </summary>
    [Serializable]
    public class cElements : System.Collections.ArrayList, IGorgObject
    {
        #region Constructors

        public cElements()
            : base() { }

        public cElements(int capacity)
            : base(capacity) { }

        /// <summary>
        /// ArrayList's ICollection constructor copies the item references of oElements, so both
        /// collections share the same cElement objects.
        /// </summary>
        public cElements(cElements oElements)
            : base(oElements) { }

        /// <summary>
        /// Capacity 1 fits the single element added in the body.
        /// </summary>
        public cElements(cElement oElement)
            : base(1)
        { base.Add(oElement); }

        public cElements(cElement[] pElements)
            : base(pElements) { }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Hides the object indexer with a typed one; code that holds this instance as an ArrayList
        /// still gets the untyped indexer. A null item comes back as null rather than failing the
        /// cast.
        /// </summary>
        public new cElement this[int index]
        {
            get { return (cElement)base[index]; }

            set { base[index] = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Signature of the key function SortByValue calls once per element, passing the caller's
        /// parameter array through unchanged.
        /// </summary>
        public delegate double SortingValueEventHandler(cElement oElement, object[] pParameters);

        /// <summary>
        /// Pairs an element with a precomputed sort key, so an expensive key such as an area or
        /// distance is computed once per element rather than in every comparison.
        /// </summary>
        private class _cElementSRT
        {
            public cElement Element;
            public double SortingValue;

            public _cElementSRT(cElement oElement, double value)
            {
                Element = oElement;
                SortingValue = value;
            }

            /// <summary>
            /// The key is whatever GetMinVertexDistance returns for pt.
            /// </summary>
            public _cElementSRT(cElement oElement, tPoint3D pt)
            {
                Element = oElement;
                SortingValue = oElement.GetMinVertexDistance(pt);
            }

            public _cElementSRT(cElement oElement, double dAreaForPointElements, double dAreaForLineElements, bool bIgnoreCCWRings)
            {
                Element = oElement;

                if (oElement.Type == eGeometryTypes.Point)
                {
                    SortingValue = dAreaForPointElements;

                    return;
                }
                if (oElement.Type == eGeometryTypes.Line)
                {
                    SortingValue = dAreaForLineElements;

                    return;
                }
                if (bIgnoreCCWRings == false)
                {
                    SortingValue = oElement.GetArea();

                    return;
                }
                cPart oPart = null;
                SortingValue = 0;
                for (int i = 0, iLen = oElement.Geometry.GetSafeNumParts(); i < iLen; i++)
                {
                    oPart = new cPart(oElement, i);
                    // Part 0 always counts, even when it is itself counter-clockwise.
                    if(i==0 || oPart.IsCCW() == false)
                        SortingValue += oPart.GetArea();
                }
            }
            #region CmpByValue_MajorToMinor Class
            /// <summary>
            /// Descending order: Compare(5, 3) returns -1, so 5 is placed before 3. Equal keys
            /// return 0.
            /// </summary>
            public class cCmpByValue_MajorToMinor : System.Collections.IComparer
            {
                public int Compare(Object oElemSRT_1, Object oElemSRT_2)
                {
                    _cElementSRT oElemSRT1 = (_cElementSRT)oElemSRT_1;
                    _cElementSRT oElemSRT2 = (_cElementSRT)oElemSRT_2;

                    if (oElemSRT1.SortingValue == oElemSRT2.SortingValue)
                        return 0;
                    if (!(oElemSRT1.SortingValue > oElemSRT2.SortingValue))
                        return 1;

                    return -1;
                }
            }
            #endregion CmpByValue_MajorToMinor Class

            #region CmpByValue_MinorToMajor Class
            /// <summary>
            /// Ascending order: Compare(3, 5) returns -1, so 3 is placed before 5. Equal keys
            /// return 0.
            /// </summary>
            public class cCmpByValue_MinorToMajor : System.Collections.IComparer
            {
                public int Compare(Object oElemSRT_1, Object oElemSRT_2)
                {
                    _cElementSRT oElemSRT1 = (_cElementSRT)oElemSRT_1;
                    _cElementSRT oElemSRT2 = (_cElementSRT)oElemSRT_2;

                    if (oElemSRT1.SortingValue == oElemSRT2.SortingValue)
                        return 0;
                    if (!(oElemSRT1.SortingValue < oElemSRT2.SortingValue))
                        return 1;

                    return -1;
                }
            }
            #endregion CmpByValue_MinorToMajor Class
        }

        public cExtent GetExtent()
        {
            // Each element's extent is merged into this starting extent. An empty collection
            // returns it unchanged.
            cExtent oExtent = new cExtent(true, true);

            for (int iIx = 0, iLen = Count; iIx < iLen; iIx++)
                oExtent.Add(((cElement)this[iIx]).GetExtent());

            return oExtent;
        }

        /// <summary>
        /// The id -9999 selects every element and returns a new list sharing the same objects.
        /// Otherwise matching elements keep their original order.
        /// </summary>
        public cElements GetElements(int idFeature)
        {
            if (idFeature == -9999)
                return Clone(eAssignDataModes.Reference);

            int iCnt;
            int iLen = Count;

            cElements oResultElements = new cElements(iLen);

            for (iCnt = 0; iCnt < iLen; iCnt++)
                if (this[iCnt].idFeature == idFeature)
                    oResultElements.Add(this[iCnt]);

            return oResultElements;
        }
        public cElements GetElements(params int[] idFeatures)
        {
            // A null array gives a new list of all elements. An array that contains -9999 returns
            // this instance itself, so changes to the result change this collection.
            if (idFeatures == null) return Clone(eAssignDataModes.Reference);

            int iCnt;
            int iLen = Count;
            int jx;
            int jLen = idFeatures.GetLength(0);

            for (jx = 0; jx < jLen; jx++) if (idFeatures[jx] == -9999) return this;

            cElements oResultElements = new cElements(iLen);

            // The break adds an element at most once, even if idFeatures repeats its id. An empty
            // idFeatures array yields an empty result.
            for (iCnt = 0; iCnt < iLen; iCnt++)
                for (jx = 0; jx < jLen; jx++)
                    if (this[iCnt].idFeature == idFeatures[jx])
                    {
                        oResultElements.Add(this[iCnt]);
                        break;
                    }

            return oResultElements;
        }
        public cElements GetElements(eGeometryTypes eGeometryType)
        {
            int iCnt;
            int iLen = Count;
            cElements oResultElements = new cElements(iLen);

            for (iCnt = 0; iCnt < iLen; iCnt++)
                if (this[iCnt].Type == eGeometryType)
                    oResultElements.Add(this[iCnt]);

            return oResultElements;
        }

        /// <summary>
        /// State is tested as bit flags: an element matches when it shares at least one bit with
        /// eGeometryState. Passing several flags therefore selects elements having any of them, and
        /// passing zero selects none.
        /// </summary>
        public cElements GetElements(eGeometryTypes eGeometryType, eGeometryStates eGeometryState)
        {
            cElements oResultElements = new cElements(Count);

            foreach (cElement oElement in this)
                if (oElement.Type == eGeometryType && (oElement.State & eGeometryState) != 0)
                    oResultElements.Add(oElement);

            return oResultElements;
        }

        public cElements GetElements(string sFeatureName)
        {
            int iCnt;
            int iLen = Count;

            cElements oResultElements = new cElements(iLen);

            for (iCnt = 0; iCnt < iLen; iCnt++)
                if ((this[iCnt].Name == null && sFeatureName == null) || string.Compare(this[iCnt].Name, sFeatureName, true) == 0)
                    oResultElements.Add(this[iCnt]);

            return oResultElements;
        }

        public void RemoveById(int id)
        {
            // Walking backwards means RemoveAt only shifts items that have already been visited.
            // Every element with this id is removed, not just the first.
            for (int iCntC = Count - 1; iCntC >= 0; iCntC--)
                if (this[iCntC].id == id)
                    this.RemoveAt(iCntC);
        }

        public cElements Clone(eAssignDataModes eAssignElements)
        {
            int iLen = Count;
            cElements oCopyElements = new cElements(iLen);

            // Reference fills a new list with the same element objects. Clone stores a copy of
            // each element made with Clone in both modes. For any other mode the returned list
            // stays empty.
            switch (eAssignElements)
            {
                case eAssignDataModes.Reference:
                    oCopyElements.AddRange(this);

                    break;

                case eAssignDataModes.Clone:
                    for (int iCntE = 0; iCntE < iLen; iCntE++)
                        oCopyElements.Add(this[iCntE].Clone(eAssignDataModes.Clone, eAssignDataModes.Clone));

                    break;
            }

            return oCopyElements;
        }

        /// <summary>
        /// The parameterless Clone returns deep copies, not shared references.
        /// </summary>
        public cElements Clone()
        {
            return Clone(eAssignDataModes.Clone);
        }
        public void ClearNullElements()
        {
            // ArrayList.Remove deletes only the first match, so the loop repeats until a pass
            // leaves Count unchanged. Example: three nulls take four passes, and the last pass
            // removes nothing.
            int iCount = 0;
            while (Count != iCount)
            {
                iCount = Count;
                this.Remove(null);
            }
        }

        public void ClearDeletedElements()
        {
            // Removes every element whose State has the Deleted bit set. The loop runs backwards
            // for the same index-shift reason as RemoveById.
            for (int iCntC = Count - 1; iCntC >= 0; iCntC--)
                if ((this[iCntC].State & eGeometryStates.Deleted) != 0)
                    RemoveAt(iCntC);
        }

        #region Search Methods

        /** <remarks>
        * Returns the elements of this collection which satisfy the spatial check using the source <see cref="cElement"/> 
        * and the <see cref="eSearchingModes"/> specified.
        * This method can be globaly used in "Spatial Selection/Filtering" purposes.
        * <para>See <see cref="cElement.CheckSpatial"/>.</para>
        * </remarks>
        * <returns>A new collection containing the elements tested positively.</returns>
        */
        public cElements CheckSpatial(cElement oSrcElement, eSearchingModes eSearchingMode)
        {
            int iIx;
            int iLen = Count;
            cElements oResultElements = new cElements(Count);

            // The test is made by the source element against each member in turn. Matches keep
            // this collection's order and are the same objects, not copies.
            for (iIx = 0; iIx < iLen; iIx++)
                if (oSrcElement.CheckSpatial(eSearchingMode, this[iIx]))
                    oResultElements.Add(this[iIx]);

            return oResultElements;
        }

        /** <remarks>
        * Returns the elements of this collection which satisfy the spatial check using the source <see cref="cExtent"/> 
        * and the <see cref="eSearchingModes"/> specified.
        * This method can be globaly used in Visualization "Rectangle Selection/Filtering" purposes.
        * <para>See <see cref="cExtent.CheckSpatial"/>.</para>
        * </remarks>
        * <returns>A new collection containing the elements tested positively.</returns>
        */
        public cElements CheckSpatial(cExtent oSrcExtent, eSearchingModes eSearchingMode)
        {
            int iIx;
            int iLen = Count;
            cElements oResultElements = new cElements(Count);

            // The source extent performs each test, so what counts as a match for each searching
            // mode is decided by cExtent.CheckSpatial.
            for (iIx = 0; iIx < iLen; iIx++)
                if (oSrcExtent.CheckSpatial(eSearchingMode, this[iIx]))
                    oResultElements.Add(this[iIx]);

            return oResultElements;
        }
        /** <remarks>
        * Returns the elements of this collection which satisfy the spatial check using the source <see cref="cEllipse"/> 
        * and the <see cref="eSearchingModes"/> specified.
        * This method can be globaly used in "Elipse Selection/Filtering" purposes.
        * <para>See <see cref="cEllipse.CheckSpatial"/>.</para>
        * </remarks>
        * <returns>A new collection containing the elements tested positively.</returns>
        */

        public cElements CheckSpatial(cEllipse oSrcCircle, eSearchingModes eSearchingMode)
        {
            int iIx;
            int iLen = Count;
            cElements oResultElements = new cElements(Count);

            // The cEllipse argument performs the test for every element, in collection order.
            for (iIx = 0; iIx < iLen; iIx++)
                if (oSrcCircle.CheckSpatial(eSearchingMode, this[iIx]))
                    oResultElements.Add(this[iIx]);

            return oResultElements;
        }

        /** <remarks>
        * Returns the elements of this collection which satisfy the spatial check using the source <see cref="tPoint3D"/> 
        * and the <see cref="eSearchingModes"/> specified.
        * This method can be globaly used in TPoint2D Selection/Filtering purposes. 
        * <para>See <see cref="tPoint3D.CheckSpatial"/>.</para>
        * </remarks>
        * <returns>A new collection containing the elements tested positively.</returns>
        */
        public cElements CheckSpatial(tPoint3D oSrcPoint, eSearchingModes eSearchingMode)
        {
            int iIx;
            int iLen = Count;
            cElements oResultElements = new cElements(Count);

            // The point itself performs each test, and only elements for which it returns true are
            // added.
            for (iIx = 0; iIx < iLen; iIx++)
                if (oSrcPoint.CheckSpatial(eSearchingMode, this[iIx]))
                    oResultElements.Add(this[iIx]);

            return oResultElements;
        }
        #endregion Search Methods

        public tPoint3D GetCentroid(eCentroidSearchingModes eSearchingMode, eGeometryTypes eGeometryType)
        {
            // Only elements of the requested type take part. With none, tPoint3D.Empty is
            // returned.
            cElements oTypeElements = GetElements(eGeometryType);
            tPoint3D ptCentroid = tPoint3D.Empty;

            if (oTypeElements.Count <= 0)
                return ptCentroid;

            Topology.cEdgeNetwork oEdgeNetwork;

            // With several lines, a cEdgeNetwork is built from this whole collection, and its
            // ToElements output replaces the filtered list for all later steps.
            if (eGeometryType == eGeometryTypes.Line && oTypeElements.Count > 1)
            {
                oEdgeNetwork = new Topology.cEdgeNetwork(this);
                oTypeElements = oEdgeNetwork.ToElements();
            }

            int iIx;
            int iLen = oTypeElements.Count;
            int iMaxIx = -1;
            // Starting at double.MinValue lets the first weight become the maximum. The strict
            // comparison keeps the earliest element among equal maxima.
            double dMaxWeight = double.MinValue;
            double dTotalWeight = 0.0;
            double[] pWeights = new double[iLen];
            tPoint3D ptElementCentroid;

            // Points weigh 1 each, lines weigh their perimeter, and polygons weigh their area.
            // Other geometry types leave every weight at zero.
            switch (eGeometryType)
            {
                case eGeometryTypes.Point:
                    for (iIx = 0; iIx < iLen; iIx++)
                        pWeights[iIx] = 1.0;

                    dTotalWeight = iLen;

                    break;

                case eGeometryTypes.Line:
                    for (iIx = 0; iIx < iLen; iIx++)
                    {
                        pWeights[iIx] = oTypeElements[iIx].GetPerimeter();

                        if (dMaxWeight < pWeights[iIx])
                        {
                            dMaxWeight = pWeights[iIx];
                            iMaxIx = iIx;
                        }

                        dTotalWeight += pWeights[iIx];
                    }

                    break;

                case eGeometryTypes.Polygon:
                    for (iIx = 0; iIx < iLen; iIx++)
                    {
                        pWeights[iIx] = oTypeElements[iIx].GetArea();

                        if (dMaxWeight < pWeights[iIx])
                        {
                            dMaxWeight = pWeights[iIx];
                            iMaxIx = iIx;
                        }

                        dTotalWeight += pWeights[iIx];
                    }

                    break;
            }

            // In Within mode, lines and polygons return the centroid of the single heaviest
            // element, that is, the longest line or the largest polygon, instead of an average.
            if (eSearchingMode == eCentroidSearchingModes.Within && eGeometryType != eGeometryTypes.Point)
                return oTypeElements[iMaxIx].GetCentroid(eSearchingMode);

            // Weighted mean of the element centroids. Example: polygon areas 1 and 3 with centroid
            // x values 0 and 4 give (0·1 + 4·3) / 4 = 3.
            for (iIx = 0; iIx < iLen; iIx++)
            {
                ptElementCentroid = oTypeElements[iIx].GetCentroid(eSearchingMode);

                ptCentroid.x = ptCentroid.x + ptElementCentroid.x * pWeights[iIx];
                ptCentroid.y = ptCentroid.y + ptElementCentroid.y * pWeights[iIx];
                ptCentroid.z = ptCentroid.z + ptElementCentroid.z * pWeights[iIx];
            }

            ptCentroid.x = ptCentroid.x / dTotalWeight;
            ptCentroid.y = ptCentroid.y / dTotalWeight;
            ptCentroid.z = ptCentroid.z / dTotalWeight;

            return ptCentroid;
        }

        public tPoint3D GetCentroid(eCentroidSearchingModes eSearchingMode)
        {
            if (Count <= 0)
                return tPoint3D.Empty;

            // The type of the first element decides which elements are averaged; elements of other
            // types are ignored.
            return GetCentroid(eSearchingMode, this[0].Type);
        }

        public cElements SortByArea(bool bMinorToMajor, double dAreaForPointElements, double dAreaForLineElements, bool bIgnoreCCWRings)
        {
            int iIx;
            int iLen = this.Count;

            // With zero or one element, this instance itself is returned rather than a new list.
            if (iLen <= 1)
                return this;

            _cElementSRT[] pElementsSRT = new _cElementSRT[iLen];

            for (iIx = 0; iIx < iLen; iIx++)
                pElementsSRT[iIx] = new _cElementSRT(this[iIx], dAreaForPointElements, dAreaForLineElements, bIgnoreCCWRings);

            // Array.Sort is not stable, so elements with equal keys may come out in a different
            // relative order.
            if (bMinorToMajor == true)
                Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MinorToMajor());
            else Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MajorToMinor());

            cElements oSortedList = new cElements(iLen);

            for (iIx = 0; iIx < iLen; iIx++)
                oSortedList.Add(pElementsSRT[iIx].Element);

            return oSortedList;
        }

        public cElements SortByArea(bool bMinorToMajor, double dAreaForPointElements, double dAreaForLineElements)
        {
            // Leaves counter-clockwise rings included in the polygon areas.
            return SortByArea(bMinorToMajor, dAreaForPointElements, dAreaForLineElements, false);
        }

        public cElements SortByArea(bool bMinorToMajor)
        {
            // Points and lines get the key 0.0, and polygons use their full GetArea.
            return SortByArea(bMinorToMajor, 0.0, 0.0, false);
        }

        /// <summary>
        /// Sorts on GetPerimeter. Like the area sort, it returns this instance when there are fewer
        /// than two elements.
        /// </summary>
        public cElements SortByLength(bool bMinorToMajor)
        {
            int iIx;
            int iLen = Count;

            if (iLen <= 1)
                return this;

            _cElementSRT[] pElementsSRT = new _cElementSRT[iLen];

            for (iIx = 0; iIx < iLen; iIx++)
                pElementsSRT[iIx] = new _cElementSRT(this[iIx], this[iIx].GetPerimeter());

            if (bMinorToMajor == true)
                Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MinorToMajor());
            else Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MajorToMinor());

            cElements oSortedList = new cElements(iLen);

            for (iIx = 0; iIx < iLen; iIx++)
                oSortedList.Add(pElementsSRT[iIx].Element);

            return oSortedList;
        }

        /// <summary>
        /// The key of each element is its GetMinVertexDistance to pt, computed once before sorting.
        /// </summary>
        public cElements SortByDistance(bool bMinorToMajor, tPoint3D pt)
        {
            int iIx;
            int iLen = this.Count;

            if (iLen <= 1)
                return this;

            _cElementSRT[] pElementsSRT = new _cElementSRT[iLen];

            for (iIx = 0; iIx < iLen; iIx++)
                pElementsSRT[iIx] = new _cElementSRT(this[iIx], pt);

            if (bMinorToMajor == true)
                Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MinorToMajor());
            else Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MajorToMinor());

            cElements oSortedList = new cElements(iLen);

            for (iIx = 0; iIx < iLen; iIx++)
                oSortedList.Add(pElementsSRT[iIx].Element);

            return oSortedList;
        }

        /// <summary>
        /// fnSortingValue is invoked once per element, only when there are at least two elements. A
        /// null delegate then throws NullReferenceException.
        /// </summary>
        public cElements SortByValue(bool bMinorToMajor, SortingValueEventHandler fnSortingValue, object[] pParameters)
        {
            int iIx;
            int iLen = this.Count;

            if (iLen <= 1)
                return this;

            _cElementSRT[] pElementsSRT = new _cElementSRT[iLen];

            for (iIx = 0; iIx < iLen; iIx++)
                pElementsSRT[iIx] = new _cElementSRT(this[iIx], fnSortingValue(this[iIx], pParameters));

            if (bMinorToMajor == true)
                Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MinorToMajor());
            else Array.Sort(pElementsSRT, new _cElementSRT.cCmpByValue_MajorToMinor());

            cElements oSortedList = new cElements(iLen);

            for (iIx = 0; iIx < iLen; iIx++)
                oSortedList.Add(pElementsSRT[iIx].Element);

            return oSortedList;
        }
        /// <summary>
        /// Forwards the transform to each element in order; the element count is read once before
        /// the loop.
        /// </summary>
        public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            for (int i = 0, iLen = Count; i < iLen; i++)
                this[i].ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
        }

        /// <summary>
        /// Forwards the reset to each element with the same arguments.
        /// </summary>
        public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            for (int i = 0, iLen = Count; i < iLen; i++)
                this[i].ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
        }

        /// <summary>
        /// Shifts every element by the same offsets.
        /// </summary>
        public void Translate(double dx, double dy, double dz)
        {
            for (int i = 0, iLen = Count; i < iLen; i++)
                this[i].Translate(dx, dy, dz);
        }

        /// <summary>
        /// Returns true as soon as any element is 3D; an empty collection gives false.
        /// </summary>
        public bool Is3D()
        {
            for (int i = 0, iLen = Count; i < iLen; i++)
                if (this[i].Is3D())
                    return true;

            return false;
        }

        #region Static Methods

        #region MakeSpatialOperation

        /// <summary>
        /// Combines oElement with oElements according to eSpOperation. Any operation type not
        /// listed in the switch returns null.
        /// </summary>
        internal static cParts MakeSpatialOperation(cElement oElement, eSpatialOperationTypes eSpOperation, cElements oElements)
        {
            cElement oElementR;
            cElement oElementE;
            switch (eSpOperation)
            {
                case eSpatialOperationTypes.Within:
                    // Within succeeds, returning oElement.Geometry, only if every element's
                    // operation result is non-null. An empty oElements also returns that geometry.
                    foreach (cElement oElement2 in oElements)
                        if (oElement.MakeSpatialOperation(eSpOperation, oElement2) == null)
                            return null;

                    return oElement.Geometry;

                case eSpatialOperationTypes.Join:
                case eSpatialOperationTypes.Difference:
                case eSpatialOperationTypes.Intersection:
                case eSpatialOperationTypes.ExclusiveOr:
                    // Only polygons take part. With none left, or none left after removing
                    // contained polygons, oElement's geometry comes back unchanged.
                    oElements = oElements.GetElements(eGeometryTypes.Polygon);

                    if (oElements == null || oElements.Count <= 0)
                        return oElement.Geometry;

                    // Drops polygons contained in a larger kept polygon, then orders the rest
                    // smallest area first.
                    oElements = FixElements_SkipAutonulled(oElements);

                    if (oElements == null || oElements.Count <= 0)
                        return oElement.Geometry;

                    oElements = oElements.SortByArea(true);

                    if (eSpOperation == eSpatialOperationTypes.Join)
                    {
                        bool bNoIntersection = true;

                        // Works on a new cElement built from oElement, so the Geometry assignments
                        // below go to that object rather than to the caller's element.
                        oElement = new cElement(oElement, eAssignDataModes.Clone, eAssignDataModes.Reference);

                        cElements oIntersectedElements = new cElements(oElements.Count);

                        // Collects polygons whose extent does not overlap oElement and does not
                        // overlap any polygon already collected. The result is a set of mutually
                        // extent-disjoint polygons lying away from oElement.
                        foreach (cElement oTmpElement in oElements)
                            if (oTmpElement.GetExtent().Overlaps2D(oElement) == false)
                            {
                                bNoIntersection = true;

                                foreach (cElement oTmpIntsctElement in oIntersectedElements)
                                    if (oTmpIntsctElement.GetExtent().Overlaps2D(oTmpElement) == true)
                                    {
                                        bNoIntersection = false;

                                        break;
                                    }

                                if (bNoIntersection == true)
                                    oIntersectedElements.Add(oTmpElement);
                            }

                        // With two or more such polygons, they leave oElements and come back as
                        // one element. The first one is joined with a concatenation of the others,
                        // and that result is appended to the list.
                        if (oIntersectedElements.Count > 1)
                        {
                            foreach (cElement oIntsctElement in oIntersectedElements)
                                oElements.Remove(oIntsctElement);

                            oElementE = oIntersectedElements[0];
                            // oElementR only carries the concatenated geometry of the collected
                            // polygons after the first, so that it can be passed to
                            // MakeSpatialOperation.
                            oElementR = oElementE.Clone(eAssignDataModes.Reference, eAssignDataModes.Reference);
                            oElementR.Geometry = cElements.FixElements_ToUnique(oIntersectedElements, 1);
                            oElementE = oElementE.Clone(eAssignDataModes.Reference, eAssignDataModes.Reference); ;
                            oElementE.Geometry = oElementE.MakeSpatialOperation(eSpatialOperationTypes.Join, oElementR);

                            oElements.Add(oElementE);
                        }

                        // Joins each remaining polygon into the working geometry in turn. A null
                        // result leaves the previous geometry in place.
                        foreach (cElement oTmpElement in oElements)
                        {
                            cParts pPartCll1OR2;

                            pPartCll1OR2 = oElement.MakeSpatialOperation(eSpatialOperationTypes.Join, oTmpElement);

                            if (pPartCll1OR2 != null)
                                oElement.Geometry = pPartCll1OR2;
                        }

                        return oElement.Geometry;
                    }

                    // For the other operations, the smallest polygon is joined with a
                    // concatenation of all the others. oElement is then combined with that single
                    // joined element using the requested operation.
                    oElementE = oElements[0];

                    if (oElements.Count > 1)
                    {
                        oElementR = oElementE.Clone(eAssignDataModes.Reference, eAssignDataModes.Reference);
                        oElementR.Geometry = cElements.FixElements_ToUnique(oElements, 1);

                        oElementE = oElementE.Clone(eAssignDataModes.Reference, eAssignDataModes.Reference); ;
                        oElementE.Geometry = oElementE.MakeSpatialOperation(eSpatialOperationTypes.Join, oElementR);
                    }

                    return oElement.MakeSpatialOperation(eSpOperation, oElementE);
            }

            return null;
        }

        /// <summary>
        /// Concatenates the geometries from iStartIndex onward into one cParts. Part end indexes
        /// are shifted by the number of points already copied; for example, after an element of 5
        /// points, a following part index of 3 becomes 8.
        /// </summary>
        private static cParts FixElements_ToUnique(cElements oInElements, int iStartIndex)
        {
            int iPtCnt = 0;

            int iIx;
            int iLen = oInElements.Count;
            int jx;
            int jLen;
            int iPrtCnt = 0;
            cElement oElement = null;

            // First pass only totals points and parts, so the output arrays can be sized before
            // any copying.
            for (iIx = iStartIndex, iLen = oInElements.Count; iIx < iLen; iIx++)
            {
                oElement = oInElements[iIx];

                iPtCnt += oElement.Geometry.NumPoints;

                iPrtCnt += oElement.Geometry.GetSafeNumParts();
            }

            cParts oSpOpGeom = new cParts();

            oSpOpGeom.NumPoints = iPtCnt;
            oSpOpGeom.pPoints = iPtCnt > 0 ? new tPoint3D[iPtCnt] : null;

            oSpOpGeom.NumParts = iPrtCnt;
            // Part indexes are stored only when the total is above one part. With a single part,
            // only the points are concatenated.
            oSpOpGeom.pIxParts = iPrtCnt > 1 ? new int[iPrtCnt] : null;

            // A start index at or past the end, or elements without points, give an empty cParts.
            if (iPtCnt <= 0)
                return oSpOpGeom;

            iPtCnt = iPrtCnt = 0;

            if (oSpOpGeom.pIxParts == null)
                for (iIx = iStartIndex, iLen = oInElements.Count; iIx < iLen; iIx++)
                {
                    oElement = oInElements[iIx];

                    oElement.Geometry.pPoints.CopyTo(oSpOpGeom.pPoints, iPtCnt);

                    iPtCnt += oElement.Geometry.NumPoints;
                }
            else for (iIx = iStartIndex, iLen = oInElements.Count; iIx < iLen; iIx++)
                {
                    oElement = oInElements[iIx];

                    oElement.Geometry.pPoints.CopyTo(oSpOpGeom.pPoints, iPtCnt);

                    if (oElement.Geometry.pIxParts != null)
                    {
                        for (jx = 0, jLen = oElement.Geometry.NumParts; jx < jLen; jx++)
                            oSpOpGeom.pIxParts[iPrtCnt++] = iPtCnt + oElement.Geometry.pIxParts[jx];

                        iPtCnt += oElement.Geometry.NumPoints;
                    }
                    else
                    {
                        // An element without part indexes adds one entry, the running point count
                        // after its points. Example: 5 points copied earlier plus an element of 4
                        // points records 9.
                        iPtCnt += oElement.Geometry.NumPoints;

                        oSpOpGeom.pIxParts[iPrtCnt++] = iPtCnt;
                    }
                }

            return oSpOpGeom;
        }

        private static cElements FixElements_SkipAutonulled(cElements oInElements)
        {
            int iIx;
            int iLen = oInElements.Count;
            int jx;
            int jLen;
            cElement oElement = null;
            cElements oCheckedElements = new cElements(oInElements.Count);
            // Sorted largest area first, so each polygon is checked only against larger or equal
            // ones already kept.
            cElements oFixedElements = oInElements.SortByArea(false);
            bool bContains = false;

            for (iIx = 0, iLen = oInElements.Count; iIx < iLen; iIx++)
            {
                bContains = false;

                oElement = oFixedElements[iIx];

                // A polygon is dropped when any kept polygon Contains it. Example: A (area 100)
                // contains B (area 10), so B is dropped, while C (area 50) lying outside A is
                // kept. Output stays largest first.
                for (jx = 0, jLen = oCheckedElements.Count; jx < jLen; jx++)
                    if (oCheckedElements[jx].CheckSpatial(eSearchingModes.Contains, oElement))
                    {
                        bContains = true;

                        break;
                    }

                if (!bContains)
                    oCheckedElements.Add(oElement);
            }

            return oCheckedElements;
        }

        /// <summary>
        /// Returns a new list without the elements whose id equals oInElement.id. Elements with id
        /// -9999 are always kept.
        /// </summary>
        private static cElements FixElements_IgnoreMe(cElements oInElements, cElement oInElement)
        {
            cElement oT;
            cElements oOutElements = new cElements(oInElements.Count);

            for (int iIx = 0, iLen = oInElements.Count; iIx < iLen; iIx++)
            {
                oT = oInElements[iIx];

                if (oT.id == -9999 || oT.id != oInElement.id)
                    oOutElements.Add(oT);
            }

            return oOutElements;
        }
        #endregion MakeSpatialOperation

        #endregion Static Methods

        #endregion Methods
    }
}
