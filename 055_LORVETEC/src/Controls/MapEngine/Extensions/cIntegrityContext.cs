/*
 * Finds geometry faults in a set of map elements and can then repair them through an editor
 * provider. CheckIntegrity runs up to three passes (too few points, repeated consecutive points,
 * and segments or polygon rings shared by several elements of the same type) and records each
 * fault in ErrorsBuffer. ErrorsBuffer is grouped by check type, then by a cloned element carrying
 * the faulty figure, then by the real elements that have that figure. FixIntegrity reads that
 * buffer to delete or rewrite the affected elements, and GetElements and GetRecordset expose the
 * affected elements for display.
 */
using System;
using System.Collections.Generic;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Holds the result of one integrity check: which checks were requested, which feature they
    /// were limited to, the file the elements belong to, and the faults found.
    /// </summary>
    internal class cIntegrityContext
    {
        /// <summary>
        /// Bit flags, so several checks can be requested in one value and tested with a bitwise
        /// AND.
        /// </summary>
        [Flags]
        public enum eIntegrityTypes
        {
            GroupingByFeature = 1,
            PointDuplicated = 2,
            GeometryDuplicated = 4,
            GeometryNonMinimal = 8,
            /// <summary>
            /// Equals PointDuplicated | GeometryDuplicated | GeometryNonMinimal (2 + 4 + 8), so it
            /// does not include GroupingByFeature.
            /// </summary>
            CheckAllIntegrity = 14
        }

        #region " Attributes "
        /// <summary>
        /// Stays GeometryNonMinimal unless one of the two longer constructors sets it.
        /// </summary>
        public readonly cIntegrityContext.eIntegrityTypes IntegrityType = cIntegrityContext.eIntegrityTypes.GeometryNonMinimal;
        /// <summary>
        /// Maps each check type to a dictionary whose key is a clone of an affected element with
        /// its geometry replaced by the faulty figure (a point, segment, ring or whole geometry)
        /// and whose value lists the real elements that share that figure.
        /// </summary>
        public readonly Dictionary<cIntegrityContext.eIntegrityTypes, Dictionary<cElement, cElements>> ErrorsBuffer = new Dictionary<cIntegrityContext.eIntegrityTypes, Dictionary<cElement, cElements>>();
        /// <summary>
        /// -9999 is the value CheckIntegrity compares against to mean that no single feature was
        /// chosen, so grouping may cover every feature found.
        /// </summary>
        public readonly int OnlyFeatureID = -9999;
        /// <summary>
        /// May be null; GetRecordset then treats the result as writable, and FixIntegrity passes it
        /// unchanged to the editor provider.
        /// </summary>
        public readonly cGisFile OwnerFile;
        #endregion

        #region " Constructors "
        /// <summary>
        /// The constructors chain from three arguments down to one, so the readonly fields are set
        /// in the order OwnerFile, IntegrityType, OnlyFeatureID.
        /// </summary>
        public cIntegrityContext(cGisFile oOwnerFile, cIntegrityContext.eIntegrityTypes eIntegrityType, int iOnlyFeatureID):this(oOwnerFile,eIntegrityType)
        {
            this.OnlyFeatureID = iOnlyFeatureID;
        }

        public cIntegrityContext(cGisFile oOwnerFile, cIntegrityContext.eIntegrityTypes eIntegrityType):this(oOwnerFile)
        {
            this.IntegrityType = eIntegrityType;
        }

        public cIntegrityContext(cGisFile oOwnerFile)
        {
            this.OwnerFile = oOwnerFile;
        }
        #endregion

        #region " Properties "
        /// <summary>
        /// Counts distinct faulty figures, not affected elements: two elements sharing one
        /// duplicated segment add 1, not 2.
        /// </summary>
        public int ErrorsCount
        {
            get
            {
                int summ = 0;
                if (this.ErrorsBuffer.Count > 0)
                {
                    foreach (KeyValuePair<cIntegrityContext.eIntegrityTypes, Dictionary<cElement, cElements>> kvp in this.ErrorsBuffer)
                    {
                        summ += kvp.Value.Count;
                    }
                }
                return summ;
            }
        }
        #endregion

        #region " Methods "
        /// <summary>
        /// Flattens every element list in ErrorsBuffer into one collection of the real elements
        /// (the cloned keys are not included), listing an element once even if it has several
        /// faults.
        /// </summary>
        public cElements GetElements()
        {
            cElements oRes = new cElements();
            if (this.ErrorsBuffer.Count > 0)
            {
                foreach (KeyValuePair<cIntegrityContext.eIntegrityTypes, Dictionary<cElement, cElements>> kvp in this.ErrorsBuffer)
                {
                    foreach (KeyValuePair<cElement, cElements> kvp2 in kvp.Value)
                    {
                        foreach (cElement oElement in kvp2.Value)
                        {
                            // Linear IndexOf check per element keeps the result free of repeats,
                            // at a cost that grows with the square of the result size.
                            if (oRes.IndexOf(oElement)==-1)
                            {
                                oRes.Add(oElement);
                            }
                        }
                    }
                }
            }
            return oRes;
        }

        public IMemRecordset GetRecordset()
        {
            // The recordset is read-only exactly when the owner file reports itself read-only;
            // with no owner file it is writable.
            return new IMemRecordset(this.OwnerFile, this.GetElements(), (OwnerFile!=null)?OwnerFile.IsReadOnly():false);
        }

        /// <summary>
        /// Runs the checks selected in eIntegrityType over oElements and returns a new context
        /// holding the faults. OnPercentDone, if given, is called with the number of elements
        /// visited so far and the planned total.
        /// </summary>
        public static cIntegrityContext CheckIntegrity(cGisFile oOwnerFile, cElements oElements, cIntegrityContext.eIntegrityTypes eIntegrityType, int iOnlyFeatureID, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
        {
            int iTestedElementsCount = 0, iElementsToTestCount = 0;
            int j, k;
            tPoint3D tPoint, tPoint2;
            cElement oElem;
            cIntegrityContext.eIntegrityTypes eValidateType;
            Dictionary<cElement, cElements> hSet;
            // The result records the requested types and feature filter even when it returns early
            // with no faults.
            cIntegrityContext oElementsErrors = new cIntegrityContext(oOwnerFile, eIntegrityType, iOnlyFeatureID);
            // A value of zero requests no checks, so the empty result is returned before oElements
            // is touched.
            if (eIntegrityType == 0) return oElementsErrors;
            // Removes deleted and null entries from the caller's collection itself, not from a
            // copy, before any count is taken.
            oElements.ClearDeletedElements();
            oElements.ClearNullElements();
            if (oElements.Count <= 0) return oElementsErrors;
            // The planned progress total is one pass over all elements per enabled check. For
            // example, CheckAllIntegrity on 10 elements gives 30.
            if ((eIntegrityType & cIntegrityContext.eIntegrityTypes.GeometryNonMinimal)!=0)
            {
                iElementsToTestCount += oElements.Count;
            }
            if ((eIntegrityType & cIntegrityContext.eIntegrityTypes.GeometryDuplicated)!=0)
            {
                iElementsToTestCount += oElements.Count;
            }
            if ((eIntegrityType & cIntegrityContext.eIntegrityTypes.PointDuplicated)!=0)
            {
                iElementsToTestCount += oElements.Count;
            }
            // Each element is checked on its own: an element with no points gets one empty-point
            // figure, and a line or polygon with too few points is recorded with its whole
            // geometry.
            if ((eIntegrityType & cIntegrityContext.eIntegrityTypes.GeometryNonMinimal) != 0)
            {
                eValidateType = cIntegrityContext.eIntegrityTypes.GeometryNonMinimal;
                foreach (cElement element in oElements)
                {
                    iTestedElementsCount++;
                    if (OnPercentDone!=null)
                    {
                        OnPercentDone(iTestedElementsCount, iElementsToTestCount);
                    }
                    // The continue skips the type checks below, so an empty element is reported
                    // once only.
                    if (element.Geometry.NumPoints <= 0 || element.Geometry.pPoints == null)
                    {
                        oElementsErrors.AppendErrorFigure(eValidateType, element, tPoint3D.Empty);
                        continue;
                    }
                    switch (element.Type)
                    {
                        case eGeometryTypes.Line:
                            // NumPoints is taken from the whole geometry, so a line passes as soon
                            // as all its parts together hold two points.
                            if (element.Geometry.NumPoints < 2)
                            {
                                oElementsErrors.AppendErrorFigure(eValidateType, element, element.Geometry);
                            }
                            break;

                        case eGeometryTypes.Polygon:
                            // Polygons need at least three points in total. Point elements are
                            // only caught by the empty test above.
                            if (element.Geometry.NumPoints < 3)
                            {
                                oElementsErrors.AppendErrorFigure(eValidateType, element, element.Geometry);
                            }
                            break;
                    }
                }
            }

            // Only neighbouring points within each part are compared, so a point that returns
            // later in the part is not flagged.
            if ((eIntegrityType & cIntegrityContext.eIntegrityTypes.PointDuplicated) != 0)
            {
                eValidateType = cIntegrityContext.eIntegrityTypes.PointDuplicated;
                foreach (cElement element in oElements)
                {
                    iTestedElementsCount++;
                    if (OnPercentDone != null)
                    {
                        OnPercentDone(iTestedElementsCount, iElementsToTestCount);
                    }
                    foreach (cPart oPart in element.Geometry)
                    {
                        // k is the last index, so a part of 3 points compares pairs (0,1) and
                        // (1,2); a part with fewer than two points compares nothing. Indices are
                        // offset by StartIndex because a part reads from a shared point array.
                        for (j = 0, k = oPart.NumPoints - 1; j < k; j++)
                        {
                            tPoint = oPart.pElmPoints[oPart.StartIndex + j];
                            tPoint2 = oPart.pElmPoints[oPart.StartIndex + j + 1];
                            // The first point of each matching pair becomes the fault figure.
                            // Equal points from different elements fold into one figure through
                            // AppendErrorFigure.
                            if (tPoint3D.CmpDp3dTol(tPoint, tPoint2))
                            {
                                oElementsErrors.AppendErrorFigure(eValidateType, element, tPoint);
                            }
                        }
                    }
                }
            }

            // Searches for duplicated figures separately in points, lines and polygons, so a line
            // and a polygon sharing a boundary are never matched with each other.
            if ((eIntegrityType & cIntegrityContext.eIntegrityTypes.GeometryDuplicated) != 0)
            {
                cElements oElemFeature;
                
                // The loop counter picks the geometry type of each pass: 0 for points, 1 for
                // lines, 2 for polygons.
                for (Int32 i = 0; i < 3; i++)
                {
                    cElements stackElements = null;
                    switch (i)
                    {
                        case 0:
                            stackElements = oElements.GetElements(eGeometryTypes.Point);
                            break;

                        case 1:
                            stackElements = oElements.GetElements(eGeometryTypes.Line);
                            break;

                        case 2:
                            stackElements = oElements.GetElements(eGeometryTypes.Polygon);
                            break;
                    }
                    if (stackElements != null && stackElements.Count > 0)
                    {
                        // Used only as a set of feature ids; the values stay null.
                        Dictionary<Int32, LORVETEC.Catalog.GeoModel.cMapFeature> featID = new Dictionary<Int32, LORVETEC.Catalog.GeoModel.cMapFeature>();

                        // Elements are grouped per distinct idFeature only when GroupingByFeature
                        // is requested and no single feature was given. Otherwise the only group
                        // is the one for iOnlyFeatureID.
                        if (((eIntegrityType & cIntegrityContext.eIntegrityTypes.GroupingByFeature) != 0) && iOnlyFeatureID == -9999)
                        {
                            foreach (cElement oElement in stackElements)
                            {
                                if (!featID.ContainsKey(oElement.idFeature))
                                {
                                    featID.Add(oElement.idFeature, null);
                                }
                            }
                        }
                        else
                        {
                            featID.Add(iOnlyFeatureID, null);
                        }
                        foreach (int featureId in featID.Keys)
                        {
                            if (featureId == -9999 || iOnlyFeatureID == -9999 || featureId == iOnlyFeatureID)
                            {
                                oElemFeature = stackElements.GetElements(featureId);
                                if (oElemFeature.Count > 0 && (eIntegrityType & cIntegrityContext.eIntegrityTypes.GeometryDuplicated) != 0)
                                {
                                    // A fresh figure table per feature group means duplicates are
                                    // only matched within one feature.
                                    hSet = new Dictionary<cElement, cElements>();
                                    foreach (cElement oElem2 in oElemFeature)
                                    {
                                        iTestedElementsCount++;
                                        if (OnPercentDone != null)
                                        {
                                            OnPercentDone(iTestedElementsCount, iElementsToTestCount);
                                        }
                                        foreach (cPart oPart in oElem2.Geometry)
                                        {
                                            // A polygon part is compared as a whole ring. Its
                                            // points are copied into a new array starting at 0, so
                                            // rings from different elements can be compared
                                            // regardless of StartIndex.
                                            if (oElem2.Type == eGeometryTypes.Polygon)
                                            {
                                                cPart oPart2 = new cPart(oPart.ToPoints(), 0, oPart.NumPoints);
                                                AcumulateDuplicatedGeometry(hSet, oElem2, oPart2);
                                            }
                                            else
                                            {
                                                // Lines and points are split into 2-point segments
                                                // that still reference the element's own point
                                                // array; a part with fewer than two points adds no
                                                // segment.
                                                for (j = 0; j < (oPart.NumPoints - 1); j++)
                                                {
                                                    cPart oPart3 = new cPart(oPart.pElmPoints, oPart.StartIndex + j, 2);
                                                    AcumulateDuplicatedGeometry(hSet, oElem2, oPart3);
                                                }
                                            }
                                        }
                                    }
                                    if (hSet.Count > 0)
                                    {
                                        foreach (KeyValuePair<cElement, cElements> kvp in hSet)
                                        {
                                            oElem = kvp.Key;
                                            cElements oDuplicatedSet = kvp.Value;
                                            // A figure whose list holds more than one element
                                            // occurrence is a duplicate. A figure seen once is
                                            // dropped when the group's table is discarded.
                                            if (oDuplicatedSet.Count > 1)
                                            {
                                                // The GeometryDuplicated bucket is created on first
                                                // use, so it is absent from ErrorsBuffer when
                                                // nothing is found.
                                                if (!oElementsErrors.ErrorsBuffer.ContainsKey(cIntegrityContext.eIntegrityTypes.GeometryDuplicated))
                                                {
                                                    oElementsErrors.ErrorsBuffer.Add(cIntegrityContext.eIntegrityTypes.GeometryDuplicated, new Dictionary<cElement, cElements>());
                                                }
                                                Dictionary<cElement, cElements> hErrorsBuffer = oElementsErrors.ErrorsBuffer[cIntegrityContext.eIntegrityTypes.GeometryDuplicated];
                                                hErrorsBuffer.Add(oElem, oDuplicatedSet);
                                            }
                                        }
                                    }
                                    hSet.Clear();
                                }
                            }
                        }
                    }
                }
            }
            return oElementsErrors;
        }

        /// <summary>
        /// Repairs the recorded faults through oEditorProvider and returns how many repairs it
        /// counted. It does nothing and returns 0 when there is no provider or no fault.
        /// </summary>
        public int FixIntegrity(IEditorProvider oEditorProvider)
        {
            Int32 iRes = 0;
            Int32 iLen;

            tPoint3D tPoint, tPoint2;
            Boolean bSaved = false;

            if (oEditorProvider != null && this.ErrorsCount > 0)
            {
                // Group operations are switched on for the whole run and switched off again only
                // at its normal end.
                oEditorProvider.EnableGroupOperations = true;
                // Keeps the original geometry of each element that loses shared segments. The
                // final update then has an old geometry to pass, and a delete can restore it
                // first.
                Dictionary<cElement, cParts> hResumeElements = new Dictionary<cElement, cParts>();
                foreach (KeyValuePair<cIntegrityContext.eIntegrityTypes, Dictionary<cElement, cElements>> kvp in this.ErrorsBuffer)
                {
                    cIntegrityContext.eIntegrityTypes typ = kvp.Key;
                    foreach (KeyValuePair<cElement, cElements> kvp2 in kvp.Value)
                    {
                        cElement originalElement = kvp2.Key;
                        cElements delElements = kvp2.Value;
                        Int32 duplicateId = 0;
                        foreach (cElement delElement in delElements)
                        {
                            // The switch uses the bucket's check type, so every element in one
                            // bucket is handled the same way.
                            switch (typ)
                            {
                                // Values containing GroupingByFeature, alone or combined with the
                                // other checks, are skipped without change.
                                case cIntegrityContext.eIntegrityTypes.GroupingByFeature:
                                case cIntegrityContext.eIntegrityTypes.GeometryDuplicated | cIntegrityContext.eIntegrityTypes.GeometryNonMinimal | cIntegrityContext.eIntegrityTypes.GroupingByFeature:
                                    continue;

                                // Elements with too few points are deleted outright. Each
                                // successful delete adds 1 to the result.
                                case cIntegrityContext.eIntegrityTypes.GeometryNonMinimal:
                                    bSaved = oEditorProvider.DoDeleteElement(OwnerFile, delElement, null);
                                    if (bSaved) iRes++;
                                    break;

                                // Rebuilds each part without repeated points and keeps a part only
                                // if enough points remain for the element's type: 1 for a point, 2
                                // for a line, 3 for a polygon.
                                case cIntegrityContext.eIntegrityTypes.PointDuplicated:
                                    cParts oGeometry = new cParts();
                                    Boolean bDupelimited = false;
                                    foreach (cPart oPart in delElement.Geometry)
                                    {
                                        tPoint3D[] oPoints = tPoint3D.RemoveDuplicates(oPart.ToPoints(), out bDupelimited);
                                        if (oPoints != null)
                                        {
                                            iLen = oPoints.GetLength(0);
                                            // These are the same minimum point counts used in the
                                            // final pass below.
                                            if (((iLen > 0) && (delElement.Type == eGeometryTypes.Point)) || ((iLen > 1) && (delElement.Type == eGeometryTypes.Line)) || ((iLen > 2) && (delElement.Type == eGeometryTypes.Polygon)))
                                            {
                                                oGeometry.Add(oPoints);
                                            }
                                        }
                                    }
                                    // The element is updated if any part survives, with its
                                    // previous geometry passed as the old value. Otherwise the
                                    // whole element is deleted.
                                    if (oGeometry.NumPoints > 0)
                                    {
                                        cParts oOldPart = delElement.Geometry;
                                        delElement.Geometry = oGeometry;
                                        bSaved = oEditorProvider.DoUpdateElement(OwnerFile, delElement, oOldPart, null);
                                    }
                                    else
                                    {
                                        bSaved = oEditorProvider.DoDeleteElement(OwnerFile, delElement, null);
                                    }
                                    if (bSaved)
                                    {
                                        iRes++;
                                    }
                                    break;

                                // duplicateId counts elements within one duplicated figure's list,
                                // so the first element in each list is handled differently from
                                // the rest.
                                case cIntegrityContext.eIntegrityTypes.GeometryDuplicated:
                                    if (delElement.Type == eGeometryTypes.Polygon)
                                    {
                                        // For a duplicated polygon ring the first element is
                                        // counted in the result and left as it is. Every later
                                        // element is deleted, and those deletes are not counted.
                                        if (duplicateId++ == 0)
                                        {
                                            iRes++;
                                        }
                                        else
                                        {
                                            //  Delete the repeated polygons, keeping the first one
                                            bSaved = oEditorProvider.DoDeleteElement(OwnerFile, delElement, null);
                                        }
                                    }
                                    else
                                    {
                                        // For a shared line or point segment, a new element
                                        // copying the first owner's attributes and carrying only
                                        // the shared segment is appended once per figure. It is
                                        // counted on success.
                                        if (duplicateId++ == 0)
                                        {
                                            cElement oRecreatedElem = delElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
                                            oRecreatedElem.Geometry = originalElement.Geometry;
                                            bSaved = oEditorProvider.DoAppendElement(OwnerFile, oRecreatedElem, null);
                                            if (bSaved) iRes++;
                                        }
                                        // The geometry is captured only the first time an element
                                        // is met, so later figures do not overwrite its original
                                        // shape.
                                        if (!hResumeElements.ContainsKey(delElement))
                                        {
                                            hResumeElements.Add(delElement, delElement.Geometry.Clone(eAssignDataModes.Clone));
                                        }
                                        Int32 inumpts = originalElement.Geometry.NumPoints;
                                        Int32 l, k;
                                        // Removes from this element every consecutive pair of
                                        // points of the shared figure. For a 2-point segment this
                                        // loop runs once.
                                        for (l = 0, k = inumpts - 1; l < k; l++)
                                        {
                                            tPoint = originalElement.Geometry.pPoints[l];
                                            tPoint2 = originalElement.Geometry.pPoints[l + 1];
                                            delElement.Geometry.RemoveSegment(tPoint, tPoint2);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Runs after all buckets are processed, so each element is saved once however many
                // shared segments were cut from it.
                if (hResumeElements.Count > 0)
                {
                    foreach (cElement oElem2 in hResumeElements.Keys)
                    {
                        iLen = oElem2.Geometry.NumPoints;
                        // Elements that still have enough points for their type are saved as
                        // updates against their captured original geometry.
                        if (((iLen > 0) && (oElem2.Type == eGeometryTypes.Point)) || ((iLen > 1) && (oElem2.Type == eGeometryTypes.Line)) || ((iLen > 2) && (oElem2.Type == eGeometryTypes.Polygon)))
                        {
                            bSaved = oEditorProvider.DoUpdateElement(OwnerFile, oElem2, hResumeElements[oElem2], null);
                        }
                        else
                        {
                            // Puts the original geometry back before the delete, so the provider
                            // deletes the element as it was stored, not its cut-down form.
                            oElem2.Geometry = hResumeElements[oElem2];
                            bSaved = oEditorProvider.DoDeleteElement(OwnerFile, oElem2, null);
                        }
                    }
                }
                // The results of these final updates and deletes do not change the returned count.
                oEditorProvider.EnableGroupOperations = false;
                
            }
            return iRes;
        }
        /// <summary>
        /// Adds oOwnerElement under eValidateType, attaching it to an existing figure whose
        /// geometry AreEquals reports as equal. Otherwise it starts a new figure keyed by a clone
        /// of the owner.
        /// </summary>
        private void AppendErrorFigure(cIntegrityContext.eIntegrityTypes eValidateType, cElement oOwnerElement, cParts oGeometry)
        {
            if (this.ErrorsBuffer.ContainsKey(eValidateType))
            {
                Dictionary<cElement, cElements> hErrorsBuffer = this.ErrorsBuffer[eValidateType];
                bool bAlreadyAdded = false;
                foreach (KeyValuePair<cElement, cElements> kvp in hErrorsBuffer)
                {
                    cElement oExistedElement = kvp.Key;
                    // Matching scans every existing figure of this type, so adding n faults costs
                    // work that grows with n squared.
                    if (oExistedElement.Geometry.AreEquals(oGeometry))
                    {
                        hErrorsBuffer[oExistedElement].Add(oOwnerElement);
                        bAlreadyAdded = true;
                        break;
                    }
                }
                if (!bAlreadyAdded)
                {
                    // The key is a clone with the fault figure as its geometry. The real element
                    // is only stored in the list, so its geometry is left unchanged.
                    cElement oRecreatedElem = oOwnerElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
                    oRecreatedElem.Geometry = oGeometry;//  Assign the geometry error
                    hErrorsBuffer.Add(oRecreatedElem, new cElements(oOwnerElement));
                    return;
                }
            }
            else
            {
                // The first fault of a type creates its bucket, and that fault becomes the
                // bucket's first figure.
                ErrorsBuffer.Add(eValidateType, new Dictionary<cElement, cElements>());

                cElement oRecreatedElem = oOwnerElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
                oRecreatedElem.Geometry = oGeometry;//  Assign the geometry error
                Dictionary<cElement, cElements> hErrorsBuffer = ErrorsBuffer[eValidateType];
                hErrorsBuffer.Add(oRecreatedElem, new cElements(oOwnerElement));
            }
        }

        /// <summary>
        /// Wraps a single part into a geometry so it can be compared like any other figure.
        /// </summary>
        private void AppendErrorFigure(cIntegrityContext.eIntegrityTypes eValidateType, cElement oOwnerElement, cPart oGeometry)
        {
            cParts oGeometries = new cParts();
            oGeometries.Add(oGeometry);
            AppendErrorFigure(eValidateType, oOwnerElement, oGeometries);
        }

        /// <summary>
        /// Wraps a single point into a geometry, for example the empty point used for elements with
        /// no points.
        /// </summary>
        private void AppendErrorFigure(cIntegrityContext.eIntegrityTypes eValidateType, cElement oOwnerElement, tPoint3D pt)
        {
            cParts oGeometries = new cParts();
            oGeometries.Add(pt);
            AppendErrorFigure(eValidateType, oOwnerElement, oGeometries);
        }

        /// <summary>
        /// Does the same grouping as AppendErrorFigure, but on a caller's local table.
        /// CheckIntegrity uses it to gather candidates before keeping only figures with more than
        /// one owner.
        /// </summary>
        private static void AcumulateDuplicatedGeometry(Dictionary<cElement, cElements> hErrorsBuffer, cElement oOwnerElement, cParts oGeometry)
        {
            foreach (KeyValuePair<cElement, cElements> kvp in hErrorsBuffer)
            {
                cElement oExistedElement = kvp.Key;
                cElements existedElements = kvp.Value;
                // On the first equal figure the owner is added and the method returns, so each
                // call adds the owner to one list at most.
                if (oExistedElement.Geometry.AreEquals(oGeometry))
                {
                    existedElements.Add(oOwnerElement);
                    return;
                }
            }

            // A figure not seen before becomes a new key, a clone of the owner, with a list
            // holding only this owner.
            cElement oRecreatedElem = oOwnerElement.Clone(eAssignDataModes.None, eAssignDataModes.Clone);
            oRecreatedElem.Geometry = oGeometry;//  Assign the geometry error
            hErrorsBuffer.Add(oRecreatedElem, new cElements(oOwnerElement));
        }

        /// <summary>
        /// Wraps a single part, such as a 2-point segment or a copied ring, into a geometry before
        /// grouping.
        /// </summary>
        private static void AcumulateDuplicatedGeometry(Dictionary<cElement, cElements> hErrorsBuffer, cElement oOwnerElement, cPart oGeometry)
        {
            cParts oGeometries = new cParts();
            oGeometries.Add(oGeometry);
            AcumulateDuplicatedGeometry(hErrorsBuffer, oOwnerElement, oGeometries);
        }
        #endregion
    }
}
