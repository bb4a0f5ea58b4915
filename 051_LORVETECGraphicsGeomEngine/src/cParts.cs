/*
 * Stores a multi-part point geometry, such as polylines or polygon rings, as one flat array of 3D
 * points, pPoints, with NumPoints entries in use. When there are two or more parts, pIxParts holds
 * each part's exclusive end index into that array; a single part usually has pIxParts null and
 * NumParts 0 or 1. Parts are read and edited through cPart views built as new cPart(this, i), and
 * most algorithms loop i up to GetSafeNumParts, so every mutator must keep both arrays and both
 * counts in step. The Add, Insert, Remove, Init and Unload methods rebuild the arrays and reset
 * the cached orientation flag m_bIsCCW to 0, so the next IsCCW call recomputes it. On this base
 * sit editing and segment splitting, measurement and closest-point search, dividing and joining
 * geometries, ring orientation repair, conversion to and from the _gpc_polygon form used by
 * GpcHelper, height fill from reference geometries, coordinate system transforms and XML
 * serialization.
 */
namespace LORVETEC.Graphics.GeomEngine
{
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable]
    public partial class cParts : IGorgObject, IEnumerable, IXmlSerializable
    {
        /// <summary>
        /// Count of points in use. Most loops stop at NumPoints, but Is3D, the two SRS transform
        /// methods and WriteXml walk the full length of pPoints, so the array should not be longer
        /// than this count.
        /// </summary>
        public int NumPoints;
        /// <summary>
        /// Part count when pIxParts is set. A single part may be stored as 0 or 1, so callers that
        /// walk parts use GetSafeNumParts rather than this field.
        /// </summary>
        public int NumParts;
        /// <summary>
        /// Points of all parts, stored back to back. Part i runs from the previous part's end (0
        /// for the first part) up to, but not including, pIxParts[i].
        /// </summary>
        public tPoint3D[] pPoints;
        /// <summary>
        /// Cumulative exclusive end index of each part. For example, parts of 3 and 4 points give
        /// {3, 7}, and the last entry equals NumPoints.
        /// </summary>
        public int[] pIxParts;
        /// <summary>
        /// Cached orientation: 0 means not yet computed, 1 means counter-clockwise and 2 means not
        /// counter-clockwise. IsCCW fills it, and every point edit resets it to 0.
        /// </summary>
        protected byte m_bIsCCW;

        public cParts()
        {
        }

        public cParts(cParts oGeometry)
        {
            // Copy without a mode shares oGeometry's arrays. Edits to points made through either
            // geometry show in both until one of them reallocates its arrays, for example through
            // Add.
            this.Copy(oGeometry);
        }

        public cParts(cParts oGeometry, eAssignDataModes eAssignGeometry)
        {
            this.Copy(oGeometry, eAssignGeometry);
        }

        public cParts Clone()
        {
            // Clone mode allocates new arrays, so the copy can be edited without touching this
            // geometry.
            return new cParts(this, eAssignDataModes.Clone);
        }

        public cParts Clone(eAssignDataModes eAssignGeometry)
        {
            return new cParts(this, eAssignGeometry);
        }

        public void Init()
        {
            // Returns the geometry to the empty state, the same as Unload.
            this.NumParts = 0;
            this.NumPoints = 0;
            this.pIxParts = null;
            this.pPoints = null;
            this.m_bIsCCW = 0;
        }

        public void Init(int iNumParts, int iNumPoints)
        {
            this.NumParts = iNumParts;
            this.NumPoints = iNumPoints;
            // Only two or more parts get an index array; one part is expressed by a null pIxParts.
            // The arrays come back zero-filled, and the caller must write the points and the
            // cumulative part ends.
            this.pIxParts = (this.NumParts > 1) ? new int[this.NumParts] : null;
            this.pPoints = (this.NumPoints > 0) ? new tPoint3D[this.NumPoints] : null;
            this.m_bIsCCW = 0;
        }

        public void Init(cParts oGeometry)
        {
            // The arrays are taken by reference, not copied. A one-part source gives a null
            // pIxParts here even if it holds a one-element index array.
            this.pIxParts = ((oGeometry.pIxParts != null) && (oGeometry.NumParts > 1)) ? oGeometry.pIxParts : null;
            this.pPoints = ((oGeometry.pPoints != null) && (oGeometry.NumPoints > 0)) ? oGeometry.pPoints : null;
            this.NumParts = oGeometry.NumParts;
            this.NumPoints = oGeometry.NumPoints;
            this.m_bIsCCW = oGeometry.m_bIsCCW;
        }

        public void Copy(cParts oGeometry)
        {
            // Counts and the orientation cache are copied as they stand, and the arrays are
            // shared. This is the same result as the Reference mode below.
            this.NumParts = oGeometry.NumParts;
            this.NumPoints = oGeometry.NumPoints;
            this.m_bIsCCW = oGeometry.m_bIsCCW;
            this.pIxParts = oGeometry.pIxParts;
            this.pPoints = oGeometry.pPoints;
        }

        public void Copy(cParts oGeometry, eAssignDataModes eAssignGeometry)
        {
            // Counts and the cached orientation are copied in every mode; only the handling of the
            // arrays depends on eAssignGeometry.
            this.NumParts = oGeometry.NumParts;
            this.NumPoints = oGeometry.NumPoints;
            this.m_bIsCCW = oGeometry.m_bIsCCW;
            switch (eAssignGeometry)
            {
                case eAssignDataModes.None:
                    // None keeps the counts but drops the arrays, so NumPoints can be nonzero
                    // while pPoints is null until the caller fills it.
                    this.pIxParts = null;
                    this.pPoints = null;
                    return;

                case eAssignDataModes.Reference:
                    this.pIxParts = oGeometry.pIxParts;
                    this.pPoints = oGeometry.pPoints;
                    return;

                case eAssignDataModes.Clone:
                    // A null source array leaves this field as it was, which is null when the call
                    // comes from a constructor.
                    if (oGeometry.pIxParts != null)
                    {
                        // The new arrays are sized from the counts, so each source array must be
                        // no longer than its count for CopyTo to succeed.
                        this.pIxParts = new int[this.NumParts];
                        oGeometry.pIxParts.CopyTo(this.pIxParts, 0);
                    }
                    if (oGeometry.pPoints != null)
                    {
                        this.pPoints = new tPoint3D[this.NumPoints];
                        oGeometry.pPoints.CopyTo(this.pPoints, 0);
                    }
                    return;
            }
        }

        public void Add(tPoint3D[] oPoints, bool newPart)
        {
            // The new points are appended after the existing ones. With newPart they start a new
            // part; without it they extend the last part, or the single part.
            int length = oPoints.GetLength(0);
            if (newPart && (this.pPoints != null))
            {
                // An unsplit geometry jumps from 0 to 2 parts, because its existing points become
                // part 0. For example, 5 points plus 3 new points give NumParts 2 and pIxParts {5,
                // 8}; another 2 points as a new part give {5, 8, 10}.
                this.NumParts += (this.NumParts == 0) ? 2 : 1;
                if (this.pIxParts != null)
                {
                    int[] pOldIxParts = this.pIxParts;
                    this.pIxParts = new int[this.NumParts];
                    pOldIxParts.CopyTo(this.pIxParts, 0);
                    // The old ends stay valid, because the points are only appended; the new last
                    // part ends just past the appended block.
                    this.pIxParts[this.NumParts - 1] = this.NumPoints + length;
                }
                else
                {
                    this.pIxParts = new int[2];
                    // The existing points become part 0, ending at the old NumPoints.
                    this.pIxParts[0] = this.NumPoints;
                    this.pIxParts[1] = this.NumPoints + length;
                }
            }
            // Without newPart, only the last part's end moves. For example, {5, 8, 10} plus 1
            // point becomes {5, 8, 11}. A geometry without part indices just grows.
            if (!newPart && (this.pIxParts != null))
            {
                this.pIxParts[this.NumParts - 1] += length;
            }
            if (this.pPoints != null)
            {
                tPoint3D[] pOldPoints = this.pPoints;
                this.pPoints = new tPoint3D[this.NumPoints + length];
                pOldPoints.CopyTo(this.pPoints, 0);
                oPoints.CopyTo(this.pPoints, this.NumPoints);
            }
            else
            {
                // With no points yet, the caller's array itself becomes the storage and no copy is
                // made, so later edits through this geometry change that array. newPart has no
                // effect in this case.
                this.pPoints = oPoints;
            }
            this.NumPoints += length;
            // The point order changed, so the cached orientation is cleared.
            this.m_bIsCCW = 0;
        }

        public void Add(tPoint3D[] oPoints, int iStartIndex, int iNumPoints, bool newPart)
        {
            // When the condition holds, iNumPoints points starting at iStartIndex are copied into
            // a new array, and that array is added in place of oPoints.
            if ((oPoints != null) && ((iStartIndex >= 0) || (oPoints.GetLength(0) > iNumPoints)))
            {
                tPoint3D[] destinationArray = new tPoint3D[iNumPoints];
                // The last argument is the point count times 0x18, the per-point size used at
                // every ClassHelper.Copy call in this class.
                ClassHelper.Copy(oPoints, iStartIndex, destinationArray, 0, iNumPoints * 0x18);
                oPoints = destinationArray;
            }
            this.Add(oPoints, newPart);
        }

        public void Add(tPoint3D[] oPoints, int[] oIxParts)
        {
            // oIxParts holds part ends measured inside oPoints. They are shifted by the current
            // NumPoints so that they index into the joined array.
            int length = oPoints.GetLength(0);
            if (oIxParts != null)
            {
                if (this.pIxParts != null)
                {
                    int nNewParts = oIxParts.GetLength(0);
                    int[] pOldIxParts = this.pIxParts;
                    this.pIxParts = new int[this.NumParts + nNewParts];
                    pOldIxParts.CopyTo(this.pIxParts, 0);
                    oIxParts.CopyTo(this.pIxParts, this.NumParts);
                    // For example, with existing ends {4, 9} and oIxParts {2, 6}, the array
                    // becomes {4, 9, 11, 15}.
                    for (int i = this.NumParts; i < (this.NumParts + nNewParts); i++)
                    {
                        this.pIxParts[i] += this.NumPoints;
                    }
                    this.NumParts += nNewParts;
                }
                else if (this.pPoints != null)
                {
                    // The existing single part becomes part 0. For example, 4 existing points plus
                    // 6 new ones with oIxParts {2, 6} give NumParts 3 and pIxParts {4, 6, 10}.
                    this.NumParts += (this.NumParts == 0) ? (oIxParts.GetLength(0) + 1) : oIxParts.GetLength(0);
                    this.pIxParts = new int[this.NumParts];
                    this.pIxParts[0] = this.NumPoints;
                    for (int j = 0; j < oIxParts.GetLength(0); j++)
                    {
                        this.pIxParts[j + 1] = this.NumPoints + oIxParts[j];
                    }
                }
                else
                {
                    // On an empty geometry the caller's index array is adopted by reference,
                    // together with the point array further down.
                    this.pIxParts = oIxParts;
                    this.NumParts = oIxParts.GetLength(0);
                }
            }
            else if (this.pPoints != null)
            {
                // A null oIxParts means the whole of oPoints is one new part. This follows the
                // same rules as Add with newPart set to true.
                this.NumParts += (this.NumParts == 0) ? 2 : 1;
                if (this.pIxParts != null)
                {
                    int[] pOldIxParts = this.pIxParts;
                    this.pIxParts = new int[this.NumParts];
                    pOldIxParts.CopyTo(this.pIxParts, 0);
                    this.pIxParts[this.NumParts - 1] = this.NumPoints + length;
                }
                else
                {
                    this.pIxParts = new int[2];
                    this.pIxParts[0] = this.NumPoints;
                    this.pIxParts[1] = this.NumPoints + length;
                }
            }
            // The points are appended after the part ends are settled, because those ends were
            // computed from the old NumPoints.
            if (this.pPoints != null)
            {
                tPoint3D[] pOldPoints = this.pPoints;
                this.pPoints = new tPoint3D[this.NumPoints + length];
                pOldPoints.CopyTo(this.pPoints, 0);
                oPoints.CopyTo(this.pPoints, this.NumPoints);
            }
            else
            {
                this.pPoints = oPoints;
            }
            this.NumPoints += length;
            this.m_bIsCCW = 0;
        }

        public void Add(object oGeometry)
        {
            // A null argument raises a plain Exception. Types other than the four below are
            // ignored, and the geometry stays unchanged.
            if (oGeometry == null)
            {
                throw new Exception("Objeto no asignado para parámetro en cParts::Add(object oGeometry);");
            }
            if (ClassHelper.IsDerivedOfType(oGeometry, typeof(cPart)))
            {
                // A cPart is always added as a new part.
                this.Add((cPart) oGeometry, true);
            }
            else if (ClassHelper.IsDerivedOfType(oGeometry, typeof(cParts)))
            {
                this.Add((cParts) oGeometry);
            }
            else if (ClassHelper.IsDerivedOfType(oGeometry, typeof(tPoint3D)))
            {
                this.Add((tPoint3D) oGeometry);
            }
            else if (ClassHelper.IsDerivedOfType(oGeometry, typeof(tPoint3D[])))
            {
                this.Add((tPoint3D[]) oGeometry);
            }
        }

        public void Add(cParts oGeometry)
        {
            // A source with no part indices is given the single end {NumPoints}, so its points
            // arrive as one new part instead of extending this geometry's last part.
            if (oGeometry.pIxParts == null)
            {
                int[] pIxSinglePart = new int[] { oGeometry.NumPoints };
                this.Add(oGeometry.pPoints, pIxSinglePart);
            }
            else
            {
                this.Add(oGeometry.pPoints, oGeometry.pIxParts);
            }
        }

        public void Add(tPoint3D[] oPoints)
        {
            this.Add(oPoints, (int[]) null);
        }

        public void Add(cPart oGeometry, bool newPart)
        {
            // This follows the same part rules as Add with a point array, but the points are read
            // through the view's pElmPoints, starting at StartIndex.
            int numPoints = oGeometry.NumPoints;
            if (newPart && (this.pPoints != null))
            {
                this.NumParts += (this.NumParts == 0) ? 2 : 1;
                if (this.pIxParts != null)
                {
                    int[] pOldIxParts = this.pIxParts;
                    this.pIxParts = new int[this.NumParts];
                    pOldIxParts.CopyTo(this.pIxParts, 0);
                    this.pIxParts[this.NumParts - 1] = this.NumPoints + numPoints;
                }
                else
                {
                    this.pIxParts = new int[2];
                    this.pIxParts[0] = this.NumPoints;
                    this.pIxParts[1] = this.NumPoints + numPoints;
                }
            }
            if (!newPart && (this.pIxParts != null))
            {
                this.pIxParts[this.NumParts - 1] += numPoints;
            }
            if (this.pPoints != null)
            {
                tPoint3D[] pOldPoints = this.pPoints;
                this.pPoints = new tPoint3D[this.NumPoints + numPoints];
                pOldPoints.CopyTo(this.pPoints, 0);
                ClassHelper.Copy(oGeometry.pElmPoints, oGeometry.StartIndex, this.pPoints, this.NumPoints, numPoints * 0x18);
            }
            else
            {
                // Unlike the array overload, an empty geometry gets its own new array here, so the
                // source geometry's storage is never adopted.
                this.pPoints = new tPoint3D[numPoints];
                ClassHelper.Copy(oGeometry.pElmPoints, oGeometry.StartIndex, this.pPoints, 0, numPoints * 0x18);
            }
            this.NumPoints += numPoints;
            this.m_bIsCCW = 0;
        }

        public void Add(double x, double y, double z, bool newPart)
        {
            // This is the single-point form of the newPart rules. For example, a 3-point geometry
            // with one new point as a new part gets pIxParts {3, 4}.
            if (newPart && (this.pPoints != null))
            {
                this.NumParts += (this.NumParts == 0) ? 2 : 1;
                if (this.pIxParts != null)
                {
                    int[] pOldIxParts = this.pIxParts;
                    this.pIxParts = new int[this.NumParts];
                    pOldIxParts.CopyTo(this.pIxParts, 0);
                    this.pIxParts[this.NumParts - 1] = this.NumPoints + 1;
                }
                else
                {
                    this.pIxParts = new int[2];
                    this.pIxParts[0] = this.NumPoints;
                    this.pIxParts[1] = this.NumPoints + 1;
                }
            }
            if (!newPart && (this.pIxParts != null))
            {
                this.pIxParts[this.NumParts - 1]++;
            }
            if (this.pPoints != null)
            {
                tPoint3D[] pOldPoints = this.pPoints;
                this.pPoints = new tPoint3D[this.NumPoints + 1];
                pOldPoints.CopyTo(this.pPoints, 0);
                this.pPoints[this.NumPoints].x = x;
                this.pPoints[this.NumPoints].y = y;
                this.pPoints[this.NumPoints].z = z;
            }
            else
            {
                this.pPoints = new tPoint3D[1];
                this.pPoints[0].x = x;
                this.pPoints[0].y = y;
                this.pPoints[0].z = z;
            }
            this.NumPoints++;
            this.m_bIsCCW = 0;
        }

        public void Add(double x, double y, double z)
        {
            // These overloads default z to 0 and newPart to false, so without a flag the point
            // extends the last part.
            this.Add(x, y, z, false);
        }

        public void Add(double x, double y, bool newPart)
        {
            this.Add(x, y, 0.0, newPart);
        }

        public void Add(double x, double y)
        {
            this.Add(x, y, 0.0, false);
        }

        public void Add(tPoint3D tPoint, bool newPart)
        {
            this.Add(tPoint.x, tPoint.y, tPoint.z, newPart);
        }

        public void Add(tPoint3D tPoint)
        {
            this.Add(tPoint.x, tPoint.y, tPoint.z, false);
        }

        /// <summary>
        /// The points of a run that join a line (digitizer fillets): BackTo in eFirst takes the run
        /// back to its last point only (the line begins where the run ends), else from its first
        /// point; InFrontTo in eLast keeps the run's last point, else it is left out.
        /// </summary>
        private static tPoint3D[] TakeRun(tPoint3D[] pts, eLinearDivisionExtensionModes eFirst, eLinearDivisionExtensionModes eLast)
        {
            int iFrom = (eFirst & eLinearDivisionExtensionModes.BackTo) != 0 ? pts.Length - 1 : 0;
            int iTo = (eLast & eLinearDivisionExtensionModes.InFrontTo) != 0 ? pts.Length : pts.Length - 1;
            // For example, with 5 points: BackTo with InFrontTo keeps only point 4; neither flag
            // keeps points 0 to 3; InFrontTo alone keeps all five; BackTo alone keeps none.
            tPoint3D[] pRun = new tPoint3D[Math.Max(0, iTo - iFrom)];
            Array.Copy(pts, iFrom, pRun, 0, pRun.Length);
            return pRun;
        }

        public void Add(tPoint3D[] oPoints, eLinearDivisionExtensionModes eFirst, eLinearDivisionExtensionModes eLast, bool newPart)
        {
            tPoint3D[] pRun = TakeRun(oPoints, eFirst, eLast);
            // An empty run adds nothing, so no empty part is created.
            if (pRun.Length > 0) Add(pRun, newPart);
        }

        public void InsertRange(int index, tPoint3D[] pts, eLinearDivisionExtensionModes eFirst, eLinearDivisionExtensionModes eLast)
        {
            InsertRange(index, TakeRun(pts, eFirst, eLast));
        }

        public void InsertRange(int index, tPoint3D[] pts)
        {
            // A null or empty pts array is ignored, and so is an out-of-range index on a non-empty
            // geometry. Points can never be appended at NumPoints through this method; Add does
            // that.
            if ((pts == null) || (pts.GetLength(0) <= 0))
            {
                return;
            }
            if (this.pPoints != null)
            {
                if ((index < 0) || (index >= this.NumPoints))
                {
                    return;
                }
                if (this.pIxParts != null)
                {
                    for (int i = 0; i < this.NumParts; i++)
                    {
                        // Every part end at or past index moves by the inserted count. For
                        // example, with ends {3, 6}, inserting 2 points at index 3 gives {5, 8},
                        // so points inserted at a part's first index join the part before it.
                        if (this.pIxParts[i] >= index)
                        {
                            this.pIxParts[i] += pts.GetLength(0);
                        }
                    }
                }
                // The splice goes through an ArrayList of boxed points and produces a new array,
                // so a caller still holding the old pPoints does not see the insertion.
                ArrayList list = new ArrayList(this.pPoints.GetLength(0));
                list.AddRange(this.pPoints);
                list.InsertRange(index, pts);
                this.pPoints = (tPoint3D[]) list.ToArray(typeof(tPoint3D));
            }
            else
            {
                // An empty geometry adopts the caller's array by reference and gets no part
                // indices.
                this.pPoints = pts;
            }
            this.NumPoints += pts.GetLength(0);
            this.m_bIsCCW = 0;
        }

        public void InsertRange(int index, tPoint3D[] pts, int iStartIndex, int iNumPoints)
        {
            // This uses the same sub-array rule as the matching Add overload before handing over
            // to InsertRange.
            if ((pts != null) && ((iStartIndex >= 0) || (pts.GetLength(0) > iNumPoints)))
            {
                tPoint3D[] destinationArray = new tPoint3D[iNumPoints];
                ClassHelper.Copy(pts, iStartIndex, destinationArray, 0, iNumPoints * 0x18);
                pts = destinationArray;
            }
            this.InsertRange(index, pts);
        }

        public void Insert(int index, tPoint3D pt)
        {
            if (this.pPoints != null)
            {
                // Insert follows the InsertRange rules for a single point. Part ends at or past
                // index grow by one, and an index outside 0 to NumPoints-1 is silently ignored.
                if ((index < 0) || (index >= this.NumPoints))
                {
                    return;
                }
                if (this.pIxParts != null)
                {
                    for (int i = 0; i < this.NumParts; i++)
                    {
                        if (this.pIxParts[i] >= index)
                        {
                            this.pIxParts[i]++;
                        }
                    }
                }
                ArrayList list = new ArrayList(this.pPoints.GetLength(0));
                list.AddRange(this.pPoints);
                list.Insert(index, pt);
                this.pPoints = (tPoint3D[]) list.ToArray(typeof(tPoint3D));
            }
            else
            {
                // An empty geometry gets a new one-point array whatever index is given.
                this.pPoints = new tPoint3D[] { pt };
            }
            this.NumPoints++;
            this.m_bIsCCW = 0;
        }

        public bool RemoveAt(int index, eGeometryTypes eCheckGeometry)
        {
            // The method returns false, without changing anything, for an index outside the used
            // points or a geometry with no points.
            if ((index < 0) || (index >= this.NumPoints) || (this.pPoints == null))
            {
                return false;
            }
            if ((index == 0) && (this.NumPoints == 1))
            {
                // Removing the only point leaves pPoints null. The part indices are not touched in
                // this case.
                this.pPoints = null;
            }
            else
            {
                tPoint3D ptRemoved = this.pPoints[index];
                int iPart = 0;
                if (this.pIxParts != null)
                {
                    // The containing part is the first one whose end lies past index. Without part
                    // indices it is part 0.
                    for (int i = 0; i < this.NumParts; i++)
                    {
                        if (this.pIxParts[i] > index)
                        {
                            iPart = i;
                            break;
                        }
                    }
                }
                // The view is built before any part end changes, so its StartIndex and NumPoints
                // describe the layout before the removal.
                cPart part = new cPart(this, iPart);
                // The checks refuse a removal that would drop a line below 2 points or a polygon
                // ring below 3 points. A 4-point ring whose first and last points match is already
                // a triangle, so it is kept too.
                if ((eCheckGeometry == eGeometryTypes.Line) && (part.NumPoints <= 2))
                {
                    return false;
                }
                if ((eCheckGeometry == eGeometryTypes.Polygon) && (part.NumPoints <= 3))
                {
                    return false;
                }
                if (((eCheckGeometry == eGeometryTypes.Polygon) && (part.NumPoints == 4)) && (part.pElmPoints[part.StartIndex] == part.pElmPoints[(part.StartIndex + part.NumPoints) - 1]))
                {
                    return false;
                }
                if (this.pIxParts != null)
                {
                    // Only ends past index shrink. The containing part's end is always past index,
                    // so that part loses one point.
                    for (int j = 0; j < this.NumParts; j++)
                    {
                        if (this.pIxParts[j] > index)
                        {
                            this.pIxParts[j]--;
                        }
                    }
                }
                if (eCheckGeometry == eGeometryTypes.Polygon)
                {
                    int nPartPoints = part.NumPoints;
                    int startIndex = part.StartIndex;
                    int iInPart = index - startIndex;
                    // Removing a ring's first vertex while it equals the closing vertex moves the
                    // closure: the last slot takes the second vertex, which becomes the new first.
                    // For example, A,B,C,D,A loses A and becomes B,C,D,B.
                    if ((iInPart == 0) && (tPoint3D.Length(ptRemoved, this.pPoints[(startIndex + nPartPoints) - 1]) < tPoint3D.CNS_MIN_TOLERANCE))
                    {
                        this.pPoints[(startIndex + nPartPoints) - 1] = this.pPoints[startIndex + 1];
                    }
                    // This is the mirror case: removing the closing vertex makes the first slot
                    // take the second-to-last vertex, so the ring closes on that vertex after the
                    // removal.
                    if ((iInPart == (nPartPoints - 1)) && (tPoint3D.Length(ptRemoved, this.pPoints[startIndex]) < tPoint3D.CNS_MIN_TOLERANCE))
                    {
                        this.pPoints[startIndex] = this.pPoints[(startIndex + nPartPoints) - 2];
                    }
                }
                // The array is rebuilt after the ring fix-up, while startIndex and nPartPoints
                // still address the original layout.
                ArrayList list = new ArrayList(this.pPoints.GetLength(0));
                list.AddRange(this.pPoints);
                list.RemoveAt(index);
                this.pPoints = (tPoint3D[]) list.ToArray(typeof(tPoint3D));
            }
            this.NumPoints--;
            this.m_bIsCCW = 0;
            return true;
        }

        public bool RemoveAt(int index)
        {
            return this.RemoveAt(index, eGeometryTypes.Null);
        }

        public bool RemovePt(tPoint3D pt, eGeometryTypes eCheckGeometry)
        {
            // Every occurrence of pt is removed, searching again after each removal because the
            // indices shift. The loop stops early if RemoveAt refuses one under the geometry
            // check.
            int iFound = tPoint3D.IndexOf(pt, this.pPoints);
            int nOldNumPoints = this.NumPoints;
            while (iFound != -1)
            {
                if (!this.RemoveAt(iFound, eCheckGeometry))
                {
                    break;
                }
                iFound = tPoint3D.IndexOf(pt, this.pPoints);
            }
            // The result is true when at least one point was removed, even if the loop stopped on
            // a refusal.
            return (nOldNumPoints != this.NumPoints);
        }

        public bool RemovePt(tPoint3D pt)
        {
            return this.RemovePt(pt, eGeometryTypes.Null);
        }

        public bool RemoveSegment(tPoint3D pt1, tPoint3D pt2)
        {
            bool bRemoved = false;
            tPoint3D ptSegStart = tPoint3D.Empty;
            // The part views are taken once, before any edit. Working from the last part and the
            // last segment backwards means that points removed or split later in the array do not
            // shift the indices still to be visited.
            cPart[] partArray = this.ToArray();
            for (int i = partArray.GetLength(0) - 1; i >= 0; i--)
            {
                cPart part = partArray[i];
                int numPoints = part.NumPoints;
                int index = 0;
                for (index = numPoints - 1; index >= 1; index--)
                {
                    int ixSegEnd = part.StartIndex + index;
                    int ixSegStart = (part.StartIndex + index) - 1;
                    tPoint3D ptSegEnd = part.pElmPoints[ixSegEnd];
                    ptSegStart = part.pElmPoints[ixSegStart];
                    // The segment matches in either direction, within CmpDp3dTol tolerance.
                    if ((tPoint3D.CmpDp3dTol(ptSegStart, pt1) && tPoint3D.CmpDp3dTol(ptSegEnd, pt2)) || (tPoint3D.CmpDp3dTol(ptSegStart, pt2) && tPoint3D.CmpDp3dTol(ptSegEnd, pt1)))
                    {
                        // The first segment is removed by dropping its start point. When the part
                        // has only two points, both points go. Removing ixSegEnd first keeps ixSegStart
                        // valid.
                        if (index == 1)
                        {
                            if (numPoints == 2)
                            {
                                this.RemoveAt(ixSegEnd);
                                numPoints--;
                            }
                            this.RemoveAt(ixSegStart);
                            numPoints--;
                        }
                        else if (index == (numPoints - 1))
                        {
                            // The last segment of a longer part is removed by dropping its end
                            // point, ixSegEnd.
                            this.RemoveAt(ixSegEnd);
                            if (numPoints == 2)
                            {
                                this.RemoveAt(ixSegStart);
                                numPoints--;
                            }
                            numPoints--;
                        }
                        else if (this.pIxParts != null)
                        {
                            // A segment in the middle removes no points. The part is split into
                            // two parts between ixSegStart and ixSegEnd.
                            ArrayList oFirstPiece = new ArrayList(index);
                            for (int k = 0; k < index; k++)
                            {
                                oFirstPiece.Add(part.pElmPoints[part.StartIndex + k]);
                            }
                            ArrayList oSecondPiece = new ArrayList(numPoints - index);
                            for (int m = index; m < numPoints; m++)
                            {
                                oSecondPiece.Add(part.pElmPoints[part.StartIndex + m]);
                            }
                            int iPart = 0;
                            // This finds the part containing ixSegEnd, using the same
                            // first-end-past-index search as RemoveAt.
                            for (int j = 0; j < this.NumParts; j++)
                            {
                                if (this.pIxParts[j] > ixSegEnd)
                                {
                                    iPart = j;
                                    break;
                                }
                            }
                            // numPoints is now the size of the second piece. Moving the part's end
                            // index back by this amount ends the first piece at ixSegEnd. The inserted
                            // index restores the original end for the second piece.
                            numPoints = part.NumPoints - oFirstPiece.Count;
                            this.pIxParts[iPart] -= numPoints;
                            ArrayList oIxParts = new ArrayList(this.pIxParts);
                            oIxParts.Insert(iPart + 1, this.pIxParts[iPart] + oSecondPiece.Count);
                            this.pIxParts = (int[]) oIxParts.ToArray(typeof(int));
                            this.NumParts++;
                        }
                        else
                        {
                            // A geometry without part indices becomes two parts. For example, 6
                            // points with the segment between points 2 and 3 give pIxParts {3, 6}.
                            this.pIxParts = new int[] { ixSegEnd, numPoints };
                            this.NumParts = 2;
                        }
                        bRemoved = true;
                    }
                }
            }
            return bRemoved;
        }

        public void Unload()
        {
            // Clears points, part indices, counts and the orientation cache together.
            this.pPoints = null;
            this.pIxParts = null;
            this.NumParts = 0;
            this.NumPoints = 0;
            this.m_bIsCCW = 0;
        }

        public int GetSafeNumParts()
        {
            // With points present, this returns NumParts when it is positive, otherwise 1. For
            // example, 5 points with NumParts 0 count as one part; no points count as zero parts
            // whatever NumParts holds.
            if (this.NumPoints == 0)
            {
                return 0;
            }
            if (this.NumParts > 0)
            {
                return this.NumParts;
            }
            return 1;
        }

        public double GetPerimeter(bool bIsPolygon)
        {
            double dPerimeter = 0.0;
            // The total is the sum over the parts. bIsPolygon is passed on to each part's
            // perimeter.
            for (int i = 0; i < this.GetSafeNumParts(); i++)
            {
                cPart part = new cPart(this, i);
                dPerimeter += part.GetPerimeter(bIsPolygon);
            }
            return dPerimeter;
        }

        public double GetArea()
        {
            // With several parts, counter-clockwise parts are treated as holes and subtracted. For
            // example, a clockwise shell of 100 with a counter-clockwise hole of 20 gives 80.
            if ((this.NumParts > 1) && (this.pIxParts != null))
            {
                double dArea = 0.0;
                for (int i = 0; i < this.NumParts; i++)
                {
                    cPart part = new cPart(this, i);
                    double dPartArea = part.GetArea();
                    if (part.IsCCW())
                    {
                        dArea -= dPartArea;
                    }
                    else
                    {
                        dArea += dPartArea;
                    }
                }
                return dArea;
            }
            // A single part returns its own area, whatever its orientation.
            cPart oSinglePart = new cPart(this, 0);
            return oSinglePart.GetArea();
        }

        public int IndexOf(tPoint3D pt, out cPart pInPart)
        {
            pInPart = null;
            int indexVtx = -1;
            // Parts are searched in order, and the first part that finds pt wins. The index
            // returned is the one cPart.IndexOf gives, so read it together with pInPart.
            for (int i = 0; i < this.GetSafeNumParts(); i++)
            {
                cPart part = new cPart(this, i);
                if ((indexVtx = part.IndexOf(pt)) != -1)
                {
                    pInPart = part;
                    return indexVtx;
                }
            }
            return -1;
        }

        public int IndexOf(tPoint3D pt)
        {
            cPart part;
            return this.IndexOf(pt, out part);
        }

        /// <summary>
        /// The best stretch is kept across parts, and ties keep the earlier part. In MinimunDistance
        /// mode a stretch scores the nearer of its two vertices. Otherwise it scores its projection
        /// distance.
        /// </summary>
        public bool GetClosestStretch(tPoint3D pt, eSearchingClosestModes eClosestMode, out cPart pInPart, out tPoint3D pVtx1, out int indexVtx1, out tPoint3D pVtx2, out int indexVtx2)
        {
            // The outputs are set to empty values first, so a false result leaves the empty point
            // and index -1 in them.
            pInPart = null;
            pVtx1 = pVtx2 = tPoint3D.Empty;
            indexVtx1 = indexVtx2 = -1;
            if (this.NumPoints <= 0)
            {
                return false;
            }
            // maxValue holds the best score so far. Only scores strictly below it replace the
            // current choice.
            double maxValue = double.MaxValue;
            for (int i = 0; i < this.GetSafeNumParts(); i++)
            {
                cPart part = new cPart(this, i);
                tPoint3D ptVtx1;
                tPoint3D ptVtx2;
                int ixVtx1;
                int ixVtx2;
                if (part.GetClosestStretch(pt, eClosestMode, out ptVtx1, out ixVtx1, out ptVtx2, out ixVtx2))
                {
                    double dDistance;
                    double dDistance2;
                    if (eClosestMode == eSearchingClosestModes.MinimunDistance)
                    {
                        dDistance = tPoint3D.Length(ptVtx1, pt);
                        dDistance2 = tPoint3D.Length(ptVtx2, pt);
                        if (dDistance2 < dDistance)
                        {
                            dDistance = dDistance2;
                        }
                    }
                    else
                    {
                        dDistance = cLine.Project(ptVtx1, ptVtx2, pt);
                    }
                    // In ProjectTo mode, -1 means the point does not project onto the stretch. In
                    // that case the part's closest end stretch supplies the vertices and a
                    // distance. If that also fails, the -1 remains and the part is skipped.
                    if (((dDistance == -1.0) && (eClosestMode == eSearchingClosestModes.ProjectTo)) && part.GetClosestEndStretch(pt, false, out ixVtx1, out ixVtx2, out dDistance))
                    {
                        ptVtx1 = part.pElmPoints[ixVtx1];
                        ptVtx2 = part.pElmPoints[ixVtx2];
                    }
                    if ((dDistance != -1.0) && (dDistance < maxValue))
                    {
                        maxValue = dDistance;
                        pInPart = part;
                        pVtx1 = ptVtx1;
                        indexVtx1 = ixVtx1;
                        pVtx2 = ptVtx2;
                        indexVtx2 = ixVtx2;
                    }
                }
            }
            return (pInPart != null);
        }

        public bool GetClosestStretch(tPoint3D pt, eSearchingClosestModes eClosestMode, out tPoint3D pVtx1, out tPoint3D pVtx2)
        {
            cPart part;
            int indexVtx1;
            int indexVtx2;
            return this.GetClosestStretch(pt, eClosestMode, out part, out pVtx1, out indexVtx1, out pVtx2, out indexVtx2);
        }

        public bool GetClosestStretch2D(tPoint3D pt, eSearchingClosestModes eClosestMode, out cPart pInPart, out tPoint3D pVtx1, out int indexVtx1, out tPoint3D pVtx2, out int indexVtx2)
        {
            // This is the same search as GetClosestStretch, but distances and projections ignore
            // z, and the end-stretch fallback is asked for its 2D form.
            pInPart = null;
            pVtx1 = pVtx2 = tPoint3D.Empty;
            indexVtx1 = indexVtx2 = -1;
            cPart part = null;
            if (this.NumPoints <= 0)
            {
                return false;
            }
            double maxValue = double.MaxValue;
            for (int i = 0; i < this.GetSafeNumParts(); i++)
            {
                part = new cPart(this, i);
                tPoint3D ptVtx1;
                tPoint3D ptVtx2;
                int ixVtx1;
                int ixVtx2;
                if (part.GetClosestStretch2D(pt, eClosestMode, out ptVtx1, out ixVtx1, out ptVtx2, out ixVtx2))
                {
                    double dDistance;
                    double dDistance2;
                    if (eClosestMode == eSearchingClosestModes.MinimunDistance)
                    {
                        dDistance = tPoint3D.Length2D(ptVtx1, pt);
                        dDistance2 = tPoint3D.Length2D(ptVtx2, pt);
                        if (dDistance2 < dDistance)
                        {
                            dDistance = dDistance2;
                        }
                    }
                    else
                    {
                        dDistance = cLine.Project2D(ptVtx1, ptVtx2, pt);
                    }
                    if (((dDistance == -1.0) && (eClosestMode == eSearchingClosestModes.ProjectTo)) && part.GetClosestEndStretch(pt, true, out ixVtx1, out ixVtx2, out dDistance))
                    {
                        ptVtx1 = part.pElmPoints[ixVtx1];
                        ptVtx2 = part.pElmPoints[ixVtx2];
                    }
                    if ((dDistance != -1.0) && (dDistance < maxValue))
                    {
                        maxValue = dDistance;
                        pInPart = part;
                        pVtx1 = ptVtx1;
                        indexVtx1 = ixVtx1;
                        pVtx2 = ptVtx2;
                        indexVtx2 = ixVtx2;
                    }
                }
            }
            return (pInPart != null);
        }

        public bool GetClosestStretch2D(tPoint3D pt, eSearchingClosestModes eClosestMode, out tPoint3D pVtx1, out tPoint3D pVtx2)
        {
            cPart part;
            int indexVtx1;
            int indexVtx2;
            return this.GetClosestStretch2D(pt, eClosestMode, out part, out pVtx1, out indexVtx1, out pVtx2, out indexVtx2);
        }

        public bool GetIndexOfPoint(tPoint3D pt, bool bIgnoreZ, out cPart pInPart, out int indexVtx)
        {
            // The first part whose GetIndexOfPoint succeeds is returned. If none does, the outputs
            // are null and -1.
            for (int i = 0; i < this.GetSafeNumParts(); i++)
            {
                cPart part = new cPart(this, i);
                if (part.GetIndexOfPoint(pt, bIgnoreZ, out indexVtx))
                {
                    pInPart = part;
                    return true;
                }
            }
            pInPart = null;
            indexVtx = -1;
            return false;
        }

        internal tPoint3D[] GetCrossingPoints(tPoint3D pt, tPoint3D oDirection, out int indexClosestPT)
        {
            // The whole point array is passed as one run, starting at 0 and covering NumPoints
            // points, so part boundaries are not consulted.
            return cPart.GetCrossingPoints(this.pPoints, 0, this.NumPoints, pt, oDirection, out indexClosestPT);
        }

        public tPoint3D[] GetCrossingPoints(cParts oGeometry)
        {
            cPart[] partArray = this.ToArray();
            cPart[] pOtherParts = oGeometry.ToArray();
            ArrayList list = new ArrayList();
            // Every part of this geometry is tested against every part of oGeometry.
            foreach (cPart part in partArray)
            {
                foreach (cPart oOtherPart in pOtherParts)
                {
                    foreach (tPoint3D ptCrossing in part.GetCrossingPoints(oOtherPart))
                    {
                        // Duplicates are judged by ArrayList.IndexOf, which uses the point type's
                        // Equals rather than the CmpDp3dTol tolerance used elsewhere in this
                        // class.
                        if (list.IndexOf(ptCrossing) == -1)
                        {
                            list.Add(ptCrossing);
                        }
                    }
                }
            }
            return (tPoint3D[]) list.ToArray(typeof(tPoint3D));
        }

        internal static bool DivideGeometry(cParts oGeometry, tPoint3D pt, bool bAdjustNodesToCuttingPoint, out cParts[] outGeometrys)
        {
            tPoint3D ptVtx1;
            tPoint3D ptVtx2;
            tPoint3D ptRequested = pt;
            int indexVtx1;
            int indexVtx2;
            cPart part;
            // The geometry needs at least 2 points and a stretch found by 2D projection of pt.
            if (((oGeometry != null) && (oGeometry.NumPoints >= 2)) && oGeometry.GetClosestStretch2D(pt, eSearchingClosestModes.ProjectTo, out part, out ptVtx1, out indexVtx1, out ptVtx2, out indexVtx2))
            {
                tPoint3D ptCut;
                tPoint3D ptFirst = oGeometry.pPoints[0];
                tPoint3D ptLast = oGeometry.pPoints[oGeometry.NumPoints - 1];
                // The cut must lie on the stretch and must not coincide with the first or last
                // point of the whole point array, since cutting there would leave an empty piece.
                if ((cLine.PointInSegment2D(ptVtx1, ptVtx2, pt, out ptCut) != -1) && ((ptFirst != ptCut) && (ptLast != ptCut)))
                {
                    cPart oCurPart;
                    // nPointsSoFar is the running total of points in the parts visited so far. It
                    // is compared with indexVtx1 to find where the cut part is reached.
                    int nPointsSoFar = 0;
                    ArrayList oPieces = new ArrayList();
                    cParts oPiece = new cParts();
                    for (int i = 0; i < oGeometry.GetSafeNumParts(); i++)
                    {
                        oCurPart = new cPart(oGeometry, i);
                        nPointsSoFar += oCurPart.NumPoints;
                        if (indexVtx1 < nPointsSoFar)
                        {
                            int iVtx;
                            ArrayList oPiecePoints = new ArrayList();
                            // The first piece runs up to vertex indexVtx1 and ends at the cut point. The
                            // second piece starts at the cut point and runs from vertex indexVtx2. The
                            // cut point is not added again when it already equals the neighbouring
                            // vertex.
                            for (iVtx = 0; iVtx < (indexVtx1 + 1); iVtx++)
                            {
                                oPiecePoints.Add(oCurPart.pElmPoints[oCurPart.StartIndex + iVtx]);
                            }
                            if (((tPoint3D) oPiecePoints[oPiecePoints.Count - 1]) != ptCut)
                            {
                                oPiecePoints.Add(ptCut);
                            }
                            // The piece being built is closed off after the cut point. Parts
                            // visited before the cut part were already added to this same piece,
                            // as separate parts.
                            oPiece.Add((tPoint3D[]) oPiecePoints.ToArray(typeof(tPoint3D)), true);
                            oPiecePoints.Clear();
                            oPieces.Add(oPiece);
                            oPiece = new cParts();
                            if (oCurPart.pElmPoints[oCurPart.StartIndex + indexVtx2] != ptCut)
                            {
                                oPiecePoints.Add(ptCut);
                            }
                            for (iVtx = indexVtx2; iVtx < oCurPart.NumPoints; iVtx++)
                            {
                                oPiecePoints.Add(oCurPart.pElmPoints[oCurPart.StartIndex + iVtx]);
                            }
                            oPiece.Add((tPoint3D[]) oPiecePoints.ToArray(typeof(tPoint3D)), true);
                            oPiecePoints.Clear();
                        }
                        else
                        {
                            // Parts that come before the cut are copied whole into the piece being
                            // built.
                            oPiece.Add(oCurPart, true);
                        }
                    }
                    // The piece still open, which holds the second half of the cut, is added last.
                    oPieces.Add(oPiece);
                    outGeometrys = (oPieces.Count > 0) ? ((cParts[]) oPieces.ToArray(typeof(cParts))) : null;
                    // The cut point comes from projection, so it can differ slightly from pt.
                    // Piece end points within CmpDp3dTol of pt are overwritten with the exact
                    // requested point.
                    if (bAdjustNodesToCuttingPoint && (outGeometrys != null))
                    {
                        foreach (cParts oOutGeometry in outGeometrys)
                        {
                            foreach (cPart oOutPart in oOutGeometry)
                            {
                                int startIndex = oOutPart.StartIndex;
                                int ixLast = (oOutPart.StartIndex + oOutPart.NumPoints) - 1;
                                if (tPoint3D.CmpDp3dTol(oOutPart.pElmPoints[startIndex], ptRequested))
                                {
                                    oOutPart.pElmPoints[startIndex] = ptRequested;
                                }
                                if (tPoint3D.CmpDp3dTol(oOutPart.pElmPoints[ixLast], ptRequested))
                                {
                                    oOutPart.pElmPoints[ixLast] = ptRequested;
                                }
                            }
                        }
                    }
                    return (outGeometrys != null);
                }
            }
            // Any case that does not divide returns one deep clone of the input with false, so the
            // caller still receives its own copy to work on.
            outGeometrys = new cParts[] { oGeometry.Clone(eAssignDataModes.Clone) };
            return false;
        }

        internal static bool DivideGeometry(cParts oGeometry, tPoint3D[] pts, bool bAdjustNodesToCuttingPoint, out cParts[] outGeometrys)
        {
            bool bDivided = false;
            cParts[] inGeometrys = new cParts[] { oGeometry };
            // Each point is applied to all pieces produced so far. For example, a line cut at two
            // interior points ends as three pieces, and the result is true if any point divided
            // something.
            for (int i = 0; i < pts.GetLength(0); i++)
            {
                // inGeometrys is both the input and the output, so each pass replaces the piece
                // list with the new one.
                bDivided |= DivideGeometry(inGeometrys, pts[i], bAdjustNodesToCuttingPoint, out inGeometrys);
            }
            outGeometrys = inGeometrys;
            return bDivided;
        }

        private static bool DivideGeometry(cParts[] pGeometrys, tPoint3D pt, bool bAdjustNodesToCuttingPoint, out cParts[] outGeometrys)
        {
            ArrayList oPieces = new ArrayList();
            bool bDivided = false;
            foreach (cParts oGeometry in pGeometrys)
            {
                // outGeometrys is used here only as scratch space for each geometry's pieces. It
                // is assigned its final value after the loop.
                bDivided |= DivideGeometry(oGeometry, pt, bAdjustNodesToCuttingPoint, out outGeometrys);
                foreach (cParts oPiece in outGeometrys)
                {
                    // A piece already in the list, by ArrayList.IndexOf, is not added a second
                    // time.
                    if (oPieces.IndexOf(oPiece) == -1)
                    {
                        oPieces.Add(oPiece);
                    }
                }
            }
            outGeometrys = (cParts[]) oPieces.ToArray(typeof(cParts));
            return bDivided;
        }

        public static cParts ConcatGeometry(tPoint3D[] pts1, tPoint3D[] pts2)
        {
            cParts parts = new cParts();
            // A null array is treated as absent; when both are null, the result is an empty
            // geometry.
            if ((pts1 == null) && (pts2 == null))
            {
                return parts;
            }
            if (pts1 == null)
            {
                parts.Add(pts2);
                return parts;
            }
            if (pts2 == null)
            {
                parts.Add(pts1);
                return parts;
            }
            if (cPart.ShareFinalPoints(pts1, pts2))
            {
                // When the two runs share an end point, they are joined into a single part by
                // cPart.ConcatPoints.
                parts.Add(cPart.ConcatPoints(pts1, pts2));
            }
            else
            {
                tPoint3D[] pAllPoints = cPart.ConcatPoints(pts1, pts2);
                int len1 = pts1.GetLength(0);
                int len2 = pts2.GetLength(0);
                // Otherwise the result has two parts. The ends assume ConcatPoints puts all of
                // pts1 and then all of pts2; for example, 3 and 4 points give {3, 7}.
                int[] oIxParts = new int[] { len1, len1 + len2 };
                parts.Add(pAllPoints, oIxParts);
            }
            return parts;
        }

        public static cParts ConcatGeometry(cPart oPart, tPoint3D[] pts)
        {
            if (oPart == null)
            {
                return new cParts();
            }
            return ConcatGeometry(oPart.ToPoints(), pts);
        }

        public static cParts ConcatGeometry(cParts oGeometry, tPoint3D[] pts)
        {
            cParts parts = new cParts();
            bool bJoined = false;
            // A null or empty geometry has 0 parts, and then the result stays empty without pts
            // being added.
            int nParts = (oGeometry != null) ? oGeometry.GetSafeNumParts() : 0;
            if (nParts == 1)
            {
                cPart part = new cPart(oGeometry, 0);
                parts = ConcatGeometry(part, pts);
            }
            else if (nParts > 1)
            {
                for (int i = 0; i < nParts; i++)
                {
                    cPart oCurPart = new cPart(oGeometry, i);
                    // Only the first part that shares an end point with pts is joined to it. Every
                    // other part is copied across unchanged as its own part.
                    if (!bJoined && cPart.ShareFinalPoints(oCurPart, pts))
                    {
                        bJoined = true;
                        parts.Add(ConcatGeometry(oCurPart, pts));
                    }
                    else
                    {
                        parts.Add(oCurPart, true);
                    }
                }
                // If no part could be joined, pts is appended as a new part of its own.
                if (!bJoined && (pts != null))
                {
                    parts.Add(pts, true);
                }
            }
            return parts;
        }

        public static cParts ConcatGeometry(cParts oGeometry, cPart oPart)
        {
            return ConcatGeometry(oGeometry, oPart.ToPoints());
        }

        public static cParts ConcatGeometry(cParts oGeometry1, cParts oGeometry2)
        {
            // The first geometry is deep-cloned, so neither input is changed. Each part of the
            // second geometry is then folded in through the cParts and point-array overload.
            cParts oGeometry = oGeometry1.Clone(eAssignDataModes.Clone);
            if (oGeometry2 != null)
            {
                for (int i = 0; i < oGeometry2.GetSafeNumParts(); i++)
                {
                    cPart part = new cPart(oGeometry2, i);
                    oGeometry = ConcatGeometry(oGeometry, part);
                }
            }
            return oGeometry;
        }

        public bool IsCCW(int ixPart)
        {
            // The first call computes the flag from part ixPart and stores it. Later calls return
            // the stored flag, whatever ixPart they pass, until an edit resets it to 0.
            if (this.m_bIsCCW == 0)
            {
                cPart part = new cPart(this, ixPart);
                this.m_bIsCCW = part.IsCCW() ? ((byte) 1) : ((byte) 2);
            }
            return ((int) this.m_bIsCCW) == 1;
        }

        public bool IsCCW()
        {
            return this.IsCCW(0);
        }

        internal bool IsPointShared(tPoint3D pt)
        {
            // A point counts as shared when any used point matches it within CmpDp3dTol tolerance.
            for (int i = 0; i < this.NumPoints; i++)
            {
                if (tPoint3D.CmpDp3dTol(this.pPoints[i], pt))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool AreEquals(cParts oGeometry1, cParts oGeometry2)
        {
            if ((oGeometry1 == null) && (oGeometry2 == null))
            {
                return true;
            }
            // Two geometries can only match if both are non-null and have the same point count.
            // Two empty geometries are equal.
            if (((oGeometry1 == null) || (oGeometry2 == null)) || (oGeometry1.NumPoints != oGeometry2.NumPoints))
            {
                return false;
            }
            if (oGeometry1.NumPoints == 0)
            {
                return true;
            }
            int nParts1 = oGeometry1.GetSafeNumParts();
            int nParts2 = oGeometry2.GetSafeNumParts();
            if (nParts1 != nParts2)
            {
                return false;
            }
            // Each part of oGeometry2 is set to null once it is matched, so it cannot be matched
            // twice. Part order does not matter: parts {A, B} equal {B, A}.
            cPart[] pParts2 = new cPart[nParts2];
            for (int j = 0; j < nParts2; j++)
            {
                pParts2[j] = new cPart(oGeometry2, j);
            }
            for (int i = 0; i < nParts1; i++)
            {
                bool bMatched = false;
                cPart part = new cPart(oGeometry1, i);
                for (int k = 0; k < nParts2; k++)
                {
                    if ((pParts2[k] != null) && cPart.AreEquals(part, pParts2[k]))
                    {
                        pParts2[k] = null;
                        bMatched = true;
                        break;
                    }
                }
                if (!bMatched)
                {
                    // One part without a partner is enough to make the geometries unequal.
                    return false;
                }
            }
            return true;
        }

        public bool AreEquals(cParts oGeometry)
        {
            return AreEquals(this, oGeometry);
        }

        public bool CloseRings()
        {
            int safeNumParts = this.GetSafeNumParts();
            int numPoints = this.NumPoints;
            int index = numPoints;
            // index starts at NumPoints and gains one for each open part, which gives the size of
            // the closed array.
            for (int i = 0; i < safeNumParts; i++)
            {
                cPart part = new cPart(this, i);
                if (!part.IsClosed())
                {
                    index++;
                }
            }
            if (index != numPoints)
            {
                tPoint3D[] pNewPoints = new tPoint3D[index];
                int[] pNewIxParts = (this.pIxParts != null) ? new int[this.NumParts] : null;
                index = 0;
                for (int j = 0; j < safeNumParts; j++)
                {
                    cPart oCurPart = new cPart(this, j);
                    // The parts are copied in order, and each open part is followed by a copy of
                    // its first point. For example, open parts ending at {4, 9} become 11 points
                    // with ends {5, 11}.
                    ClassHelper.Copy(this.pPoints, oCurPart.StartIndex, pNewPoints, index, 0x18 * oCurPart.NumPoints);
                    index += oCurPart.NumPoints;
                    if (!oCurPart.IsClosed())
                    {
                        pNewPoints[index++] = oCurPart.pElmPoints[oCurPart.StartIndex];
                    }
                    if (pNewIxParts != null)
                    {
                        // A geometry without part indices keeps a null pIxParts; only its single
                        // part is closed.
                        pNewIxParts[j] = index;
                    }
                }
                this.pPoints = pNewPoints;
                this.pIxParts = pNewIxParts;
                this.NumPoints = index;
                return true;
            }
            // The method returns false, and leaves the geometry unchanged, when every part was
            // already closed.
            return false;
        }

        public void SwapPoints()
        {
            int safeNumParts = this.GetSafeNumParts();
            for (int i = 0; i < safeNumParts; i++)
            {
                // Each part's point order is reversed through its cPart view; the part boundaries
                // stay where they are.
                cPart part = new cPart(this, i);
                part.SwapPoints();
            }
        }

        public void Translate(double dx, double dy, double dz)
        {
            // Only the NumPoints used points move. This three-value overload shifts z as well.
            for (int i = 0; i < this.NumPoints; i++)
            {
                this.pPoints[i].x += dx;
                this.pPoints[i].y += dy;
                this.pPoints[i].z += dz;
            }
        }

        public void Translate(double dx, double dy)
        {
            // The two-value overload leaves z unchanged.
            for (int i = 0; i < this.NumPoints; i++)
            {
                this.pPoints[i].x += dx;
                this.pPoints[i].y += dy;
            }
        }

        public void Translate(tPoint3D oOffset)
        {
            this.Translate(oOffset.x, oOffset.y, oOffset.z);
        }

        public void MakeTo2D()
        {
            // Sets z to 0 on every used point, after which Is3D returns false.
            for (int i = 0; i < this.NumPoints; i++)
            {
                this.pPoints[i].z = 0.0;
            }
        }

        public cParts Generalize(eGeneralizingModes eGeneralizingMode, double dTolerance)
        {
            int safeNumParts = this.GetSafeNumParts();
            int index = 0;
            cParts parts = new cParts();
            tPoint3D[] pPartPoints = null;
            ArrayList oGeneralizedParts = new ArrayList(safeNumParts);
            for (int i = 0; i < safeNumParts; i++)
            {
                cPart part = new cPart(this, i);
                // Each part is generalized on its own, and the results are joined into a new
                // geometry, so this geometry is not changed.
                oGeneralizedParts.Add(part.Generalize(eGeneralizingMode, dTolerance));
            }
            parts.NumPoints = 0;
            // A single generalized part keeps the one-part form, with NumParts 0 and pIxParts
            // null.
            parts.NumParts = (oGeneralizedParts.Count > 1) ? oGeneralizedParts.Count : 0;
            for (int j = 0; j < safeNumParts; j++)
            {
                parts.NumPoints += ((tPoint3D[]) oGeneralizedParts[j]).GetLength(0);
            }
            parts.pPoints = new tPoint3D[parts.NumPoints];
            parts.pIxParts = (parts.NumParts > 0) ? new int[parts.NumParts] : null;
            for (int k = 0; k < safeNumParts; k++)
            {
                pPartPoints = (tPoint3D[]) oGeneralizedParts[k];
                for (int m = 0; m < pPartPoints.GetLength(0); m++)
                {
                    parts.pPoints[index++] = pPartPoints[m];
                }
                if (parts.pIxParts != null)
                {
                    // Part ends are cumulative, taken after the part's points are copied.
                    parts.pIxParts[k] = index;
                }
            }
            return parts;
        }

        internal _gpc_polygon ToGpcElement(eGeometryTypes eGeomType)
        {
            _gpc_polygon polygon = new _gpc_polygon();
            // A geometry with no points gives a polygon object with no contours filled in.
            if (this.pPoints == null)
            {
                return polygon;
            }
            // Each part becomes one contour; a geometry without part indices becomes one contour.
            polygon.num_contours = ((this.pIxParts != null) && (this.NumParts >= 2)) ? this.NumParts : 1;
            polygon.contour = new _gpc_vertex_list[polygon.num_contours];
            polygon.hole = new int[polygon.num_contours];
            int startIndex = 0;
            int numPoints = 0;
            int nPointSize = 0x18;
            for (int i = 0; i < polygon.num_contours; i++)
            {
                cPart part = new cPart(this, i);
                startIndex = part.StartIndex;
                numPoints = part.NumPoints;
                // Polygon parts whose first and last points differ in x or y get one extra vertex
                // that repeats the first. For example, a 4-point open ring becomes a 5-vertex
                // contour.
                if ((eGeomType == eGeometryTypes.Polygon) && ((this.pPoints[startIndex].x != this.pPoints[(startIndex + numPoints) - 1].x) || (this.pPoints[startIndex].y != this.pPoints[(startIndex + numPoints) - 1].y)))
                {
                    numPoints++;
                    polygon.contour[i].num_vertices = numPoints;
                    polygon.contour[i].vertex = new _gpc_vertex[numPoints];
                    // Only the original numPoints-1 points are copied, with the same per-point
                    // size used for tPoint3D, and the closing vertex is written afterwards.
                    ClassHelper.Copy(this.pPoints, startIndex, polygon.contour[i].vertex, 0, (numPoints - 1) * nPointSize);
                    polygon.contour[i].vertex[numPoints - 1] = polygon.contour[i].vertex[0];
                }
                else
                {
                    polygon.contour[i].num_vertices = numPoints;
                    polygon.contour[i].vertex = new _gpc_vertex[numPoints];
                    ClassHelper.Copy(this.pPoints, startIndex, polygon.contour[i].vertex, 0, numPoints * nPointSize);
                }
                // hole flags: a closed line contour gets 0. A polygon's first contour gets 0, and
                // a later one gets 1 if it is counter-clockwise. Anything else gets -1 for Point
                // and -2 for other types, including open lines.
                if ((eGeomType == eGeometryTypes.Line) && tPoint3D.CmpDp2dTol(this.pPoints[startIndex], this.pPoints[(startIndex + numPoints) - 1]))
                {
                    polygon.hole[i] = 0;
                    continue;
                }
                if (eGeomType == eGeometryTypes.Polygon)
                {
                    polygon.hole[i] = (i > 0) ? (part.IsCCW() ? 1 : 0) : 0;
                    continue;
                }
                polygon.hole[i] = (eGeomType == eGeometryTypes.Point) ? -1 : -2;
            }
            return polygon;
        }

        internal bool FromToGpcElement(_gpc_polygon polygon)
        {
            // The geometry is emptied first, so if no contour is read it stays empty and the
            // method returns false.
            this.Unload();
            if (polygon.num_contours > 1)
            {
                int nTotalPoints = 0;
                for (int j = 0; j < polygon.num_contours; j++)
                {
                    nTotalPoints += polygon.contour[j].num_vertices;
                }
                this.NumPoints = nTotalPoints;
                this.pPoints = new tPoint3D[this.NumPoints];
                this.NumParts = polygon.num_contours;
                this.pIxParts = new int[this.NumParts];
                int nPointsSoFar = 0;
                int iVtx = 0;
                for (int i = 0; i < polygon.num_contours; i++)
                {
                    _gpc_vertex[] vertexArray = polygon.contour[i].vertex;
                    iVtx = 0;
                    int nVertices = polygon.contour[i].num_vertices;
                    while (iVtx < nVertices)
                    {
                        this.pPoints[iVtx + nPointsSoFar].x = vertexArray[iVtx].x;
                        this.pPoints[iVtx + nPointsSoFar].y = vertexArray[iVtx].y;
                        this.pPoints[iVtx + nPointsSoFar].z = vertexArray[iVtx].z;
                        iVtx++;
                    }
                    nPointsSoFar += polygon.contour[i].num_vertices;
                    // The contours are laid out back to back, and each end index is the running
                    // total of vertices.
                    this.pIxParts[i] = nPointsSoFar;
                }
                for (int k = 0; k < polygon.num_contours; k++)
                {
                    cPart part = new cPart(this, k);
                    // Each part is reversed when its counter-clockwise state (1 or 0) differs from
                    // its hole flag, so holes end up counter-clockwise and other rings clockwise.
                    if ((part.IsCCW() ? 1 : 0) != polygon.hole[k])
                    {
                        part.SwapPoints();
                    }
                }
            }
            else if (polygon.num_contours > 0)
            {
                // A single contour is stored without part indices, as a one-part geometry.
                this.NumPoints = polygon.contour[0].num_vertices;
                this.pPoints = new tPoint3D[this.NumPoints];
                _gpc_vertex[] vertexArray = polygon.contour[0].vertex;
                int iVtx = 0;
                int nVertices = polygon.contour[0].num_vertices;
                while (iVtx < nVertices)
                {
                    this.pPoints[iVtx].x = vertexArray[iVtx].x;
                    this.pPoints[iVtx].y = vertexArray[iVtx].y;
                    this.pPoints[iVtx].z = vertexArray[iVtx].z;
                    iVtx++;
                }
                cPart part = new cPart(this, 0);
                if ((part.IsCCW() ? 1 : 0) != polygon.hole[0])
                {
                    part.SwapPoints();
                }
            }
            return ((this.pPoints != null) && (polygon.num_contours > 0));
        }

        internal cParts GpcPolygonClip(eSpatialOperationTypes eSpOperation, cParts oOperator)
        {
            // The clipping tolerance defaults to 0.01.
            return this.GpcPolygonClip(eSpOperation, oOperator, (double) 0.01);
        }

        /// <summary>
        /// Polygon clipping by the native helper; the result's rings follow the clockwise-shell rule.
        /// </summary>
        internal cParts GpcPolygonClip(eSpatialOperationTypes eSpOperation, cParts oOperator, double dTolerance)
        {
            cParts oResult = GpcHelper.ClipGeometry(eSpOperation, this, oOperator, dTolerance);
            if (oResult != null)
            {
                // The clipped result has its ring orientation repaired before it is returned; a
                // null result is passed through unchanged.
                oResult.FixCounterClockwiseRings();
            }
            return oResult;
        }

        /// <summary>
        /// The polygon as triangle strips, one part per strip; null when none is made.
        /// </summary>
        public cParts ToTristripGeometry()
        {
            return GpcHelper.TristripGeometry(this);
        }

        public int MainNumParts
        {
            // The count is recomputed on each read, as the number of parts that are not
            // counter-clockwise, which are treated as shells.
            get
            {
                int nMainParts = 0;
                for (int i = 0; i < this.GetSafeNumParts(); i++)
                {
                    cPart part = new cPart(this, i);
                    if (!part.IsCCW())
                    {
                        nMainParts++;
                    }
                }
                return nMainParts;
            }
        }

        public cPart this[int index]
        {
            get
            {
                // An index at or past the part count returns part 0 instead of throwing.
                return new cPart(this, (index < this.GetSafeNumParts()) ? index : 0);
            }
        }

        public cPart[] ToArray()
        {
            // The views are built in part order. They are created as the geometry stands now, so
            // edits made afterwards can leave them out of date.
            int safeNumParts = this.GetSafeNumParts();
            cPart[] partArray = new cPart[safeNumParts];
            for (int i = 0; i < safeNumParts; i++)
            {
                partArray[i] = new cPart(this, i);
            }
            return partArray;
        }

        public IEnumerator GetEnumerator()
        {
            // The enumerator yields a new cPart view for each part.
            return new _IEnumerator(this);
        }

        public cPart[] GetOrderedParts()
        {
            ArrayList list = new ArrayList();
            cPart[] partArray = this.ToArray();
            foreach (cPart part in partArray)
            {
                // Each shell, meaning a part that is not counter-clockwise, is followed by the
                // holes GetHoleParts finds inside it. A hole inside no shell is left out, and a
                // hole inside two shells appears twice.
                if (!part.IsCCW())
                {
                    list.Add(part);
                    cPart[] pHoles = GetHoleParts(part, partArray);
                    if ((pHoles != null) && (pHoles.GetLength(0) > 0))
                    {
                        list.AddRange(pHoles);
                    }
                }
            }
            return (cPart[]) list.ToArray(typeof(cPart));
        }

        public static cPart[] GetHoleParts(cPart mainPart, cPart[] pAllParts)
        {
            ArrayList list = new ArrayList();
            foreach (cPart part in pAllParts)
            {
                // A candidate must be counter-clockwise and must not be mainPart itself, and every
                // one of its vertices must pass mainPart.IsPointIn2.
                if (!object.ReferenceEquals(mainPart, part) && part.IsCCW())
                {
                    bool bAllInside = true;
                    for (int j = 0; j < part.NumPoints; j++)
                    {
                        if (!mainPart.IsPointIn2(part.pElmPoints[part.StartIndex + j]))
                        {
                            bAllInside = false;
                            break;
                        }
                    }
                    if (bAllInside)
                    {
                        list.Add(part);
                    }
                }
            }
            return (cPart[]) list.ToArray(typeof(cPart));
        }

        public cParts GetMainPart(int index)
        {
            int mainNumParts = this.MainNumParts;
            // With at most one shell, the whole geometry is returned as a copy that shares its
            // arrays, whatever index is asked for.
            if (mainNumParts <= 1)
            {
                return new cParts(this, eAssignDataModes.Reference);
            }
            cParts parts = new cParts();
            int iPart = 0;
            int safeNumParts = this.GetSafeNumParts();
            int iMainPart = 0;
            for (iPart = 0; iPart < safeNumParts; iPart++)
            {
                cPart part = new cPart(this, iPart);
                if (!part.IsCCW())
                {
                    if (iMainPart == index)
                    {
                        // The index-th shell is copied into a new geometry. An index past the last
                        // shell ends the loop with iPart at the part count and returns an empty
                        // geometry.
                        parts.Add(part, false);
                        break;
                    }
                    iMainPart++;
                }
            }
            // Only parts after the chosen shell are tested as holes. Each one lying fully inside
            // the shell is appended as a new part.
            for (int i = iPart + 1; i < safeNumParts; i++)
            {
                cPart oHole = new cPart(this, i);
                if (oHole.IsCCW())
                {
                    // Part 0 of the result is still the shell after holes are appended, so the
                    // view is rebuilt each time.
                    cPart oMainPart = new cPart(parts, 0);
                    bool bAllInside = true;
                    for (int j = 0; j < oHole.NumPoints; j++)
                    {
                        if (!oMainPart.IsPointIn2(oHole.pElmPoints[oHole.StartIndex + j]))
                        {
                            bAllInside = false;
                            break;
                        }
                    }
                    if (bAllInside)
                    {
                        parts.Add(oHole, true);
                    }
                }
            }
            return parts;
        }

        public void FixCounterClockwiseRings()
        {
            if ((this.pPoints == null) || (this.NumPoints < 0))
            {
                return;
            }
            // The first part is made clockwise unconditionally and acts as the outer container for
            // the rings that follow.
            cPart part = new cPart(this, 0);
            if (part.IsCCW())
            {
                part.SwapPoints();
            }
            int nParts = this.GetSafeNumParts();
            if (nParts <= 1)
            {
                return;
            }
            cPart[] partArray = new cPart[nParts - 1];
            for (int i = 1; i < nParts; i++)
            {
                partArray[i - 1] = new cPart(this, i);
            }
            // The other parts are sorted by decreasing area, so each ring is checked against
            // larger rings whose orientation has already been settled. Only the view list is
            // sorted; the parts keep their place in pPoints.
            Array.Sort(partArray, new _cComparerGreaterPart());
            ArrayList list = new ArrayList(nParts);
            list.Add(part);
            list.AddRange(partArray);
            partArray = (cPart[]) list.ToArray(typeof(cPart));
            for (int j = 1; j < nParts; j++)
            {
                int nDepth;
                cPart oRing = partArray[j];
                bool bIsCCW = oRing.IsCCW();
                nDepth = 0;
                for (int k = 0; k < j; k++)
                {
                    cPart oContainer = partArray[k];
                    // A result of 2 or less from IsPointIn counts as being inside oContainer. Each
                    // clockwise container adds one, and each counter-clockwise container subtracts
                    // one.
                    if (oContainer.IsPointIn(oRing) <= 2)
                    {
                        if (oContainer.IsCCW())
                        {
                            nDepth--;
                            continue;
                        }
                        nDepth++;
                    }
                }
                // A ring with depth 0 or less must be a clockwise shell, and one with a positive
                // depth must be a counter-clockwise hole. For example, a shell, a hole in it and
                // an island in the hole end up clockwise, counter-clockwise and clockwise.
                if (((nDepth <= 0) && bIsCCW) || ((nDepth > 0) && !bIsCCW))
                {
                    oRing.SwapPoints();
                }
            }
        }

        internal bool FixCoordinateZs(cParts[] pGeometrys)
        {
            // The method returns false without changes when this geometry has no points, when no
            // reference array is given, or when no reference point has |z| above
            // CNS_MIN_TOLERANCE.
            if (((this.pPoints == null) || (this.NumPoints == 0)) || (pGeometrys == null))
            {
                return false;
            }
            bool bHasZ = false;
            foreach (cParts oReference in pGeometrys)
            {
                for (int iPt = 0; iPt < oReference.NumPoints; iPt++)
                {
                    if (Math.Abs(oReference.pPoints[iPt].z) > tPoint3D.CNS_MIN_TOLERANCE)
                    {
                        bHasZ = true;
                        break;
                    }
                }
                if (bHasZ)
                {
                    break;
                }
            }
            if (!bHasZ)
            {
                return false;
            }
            tPoint3D ptKey = tPoint3D.Empty;
            double dLowestZ = double.MaxValue;
            // Reference heights are keyed by XY with z zeroed, so lookups match on exact x and y.
            // The segments list holds each consecutive pair of points within a part, for
            // interpolation.
            Hashtable hashtable = new Hashtable();
            ArrayList oSegments = new ArrayList();
            foreach (cParts oReference in pGeometrys)
            {
                int iPart = 0;
                int nParts = oReference.GetSafeNumParts();
                while (iPart < nParts)
                {
                    cPart part = new cPart(oReference, iPart);
                    for (int i = 0; i < part.NumPoints; i++)
                    {
                        tPoint3D ptRef = part.pElmPoints[part.StartIndex + i];
                        ptKey.x = ptRef.x;
                        ptKey.y = ptRef.y;
                        ptKey.z = 0.0;
                        // When several references share an XY position, the first z seen wins.
                        // dLowestZ tracks the lowest of those first heights. It becomes the
                        // fallback height when no point of this geometry can be resolved at all.
                        if (!hashtable.ContainsKey(ptKey))
                        {
                            hashtable.Add(ptKey, ptRef.z);
                            dLowestZ = Math.Min(dLowestZ, ptRef.z);
                        }
                        if (i < (part.NumPoints - 1))
                        {
                            oSegments.Add(new _cDirectionVtx(ptRef, part.pElmPoints[(part.StartIndex + i) + 1]));
                        }
                    }
                    iPart++;
                }
            }
            _cDirectionVtx[] pSegments = (_cDirectionVtx[]) oSegments.ToArray(typeof(_cDirectionVtx));
            // nUnresolved counts the points still without a height. Every resolved point decrements it.
            int nUnresolved = this.NumPoints;
            for (int j = 0; j < this.NumPoints; j++)
            {
                tPoint3D ptOwn = this.pPoints[j];
                ptKey.x = ptOwn.x;
                ptKey.y = ptOwn.y;
                ptKey.z = 0.0;
                // A point with an exact XY match takes that height. Otherwise its height comes
                // from a collinear reference segment, or it is marked with double.MaxValue as
                // unresolved.
                if (hashtable.ContainsKey(ptKey))
                {
                    this.pPoints[j].z = (double) hashtable[ptKey];
                    nUnresolved--;
                }
                else
                {
                    bool bOpositteDir;
                    _cDirectionVtx vtx = _cDirectionVtx.LookupCollinear(pSegments, ptOwn, out bOpositteDir);
                    if (vtx != null)
                    {
                        // The horizontal distance from pt1, times InverseCosAngleXY, gives the
                        // distance along the sloped segment. For example, from (0,0,0) to (4,0,3),
                        // the point x=2 is 2 horizontally, 2.5 along the slope, and gets z 1.5.
                        double dDistance = tPoint3D.Length2D(ptOwn, vtx.pt1);
                        dDistance *= vtx.InverseCosAngleXY;
                        // A point behind pt1 uses the negated direction, so its height continues
                        // the slope backwards past the segment's start.
                        ptKey = vtx.pt1 + ((bOpositteDir ? vtx.Direction3D.Negative() : vtx.Direction3D) * dDistance);
                        this.pPoints[j].z = ptKey.z;
                        nUnresolved--;
                    }
                    else
                    {
                        this.pPoints[j].z = double.MaxValue;
                    }
                }
            }
            if (nUnresolved <= 0)
            {
                return bHasZ;
            }
            // If no point was resolved, the fill starts from the lowest reference height. The walk
            // then begins at index 1, because ixCur stays 0 and is incremented before use.
            int ixCur = 0;
            double dLastZ = dLowestZ;
            for (int k = 0; k < this.NumPoints; k++)
            {
                if (this.pPoints[k].z != double.MaxValue)
                {
                    ixCur = k;
                    dLastZ = this.pPoints[k].z;
                    break;
                }
            }
            // Walking once around the ring, each unresolved point takes the last height seen
            // before it. For example, [?, 10, ?, ?, 20] becomes [20, 10, 10, 10, 20].
            for (int m = 0; m < this.NumPoints; m++)
            {
                if (++ixCur == this.NumPoints)
                {
                    ixCur = 0;
                }
                if (this.pPoints[ixCur].z == double.MaxValue)
                {
                    this.pPoints[ixCur].z = dLastZ;
                    nUnresolved--;
                }
                else
                {
                    dLastZ = this.pPoints[ixCur].z;
                }
            }
            return bHasZ;
        }

        public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            if (this.pPoints != null)
            {
                for (int i = 0; i < this.pPoints.GetLength(0); i++)
                {
                    // Each point is first converted from eInputSRS to eOutputSRS, then shifted by
                    // the origin in x and y only; z is not shifted.
                    SystemConverter.TransformSRS(eInputSRS, eOutputSRS, ref this.pPoints[i]);
                    this.pPoints[i].x -= oOrgWorld.x;
                    this.pPoints[i].y -= oOrgWorld.y;
                }
            }
        }

        public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            if (this.pPoints != null)
            {
                for (int i = 0; i < this.pPoints.GetLength(0); i++)
                {
                    // ResetGorgTransform undoes ApplyGorgTransform in reverse order: it adds the
                    // origin back, then converts from eOutputSRS to eInputSRS.
                    this.pPoints[i].x += oOrgWorld.x;
                    this.pPoints[i].y += oOrgWorld.y;
                    SystemConverter.TransformSRS(eOutputSRS, eInputSRS, ref this.pPoints[i]);
                }
            }
        }

        public bool Is3D()
        {
            if (this.pPoints != null)
            {
                for (int i = 0; i < this.pPoints.GetLength(0); i++)
                {
                    // Only an exact nonzero z counts, unlike the tolerance test in
                    // FixCoordinateZs.
                    if (this.pPoints[i].z != 0.0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void IXmlSerializable.WriteXml(XmlWriter oXwriter)
        {
            // Counts are written first, then the points, then the part ends, each array only when
            // present. The orientation cache is not written.
            oXwriter.WriteElementString("NumPoints", this.NumPoints.ToString());
            oXwriter.WriteElementString("NumParts", this.NumParts.ToString());
            if (this.pPoints != null)
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(tPoint3D));
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // The empty prefix and namespace keep each serialized point element free of
                // namespace declarations.
                namespaces.Add("", "");
                oXwriter.WriteStartElement("pPoints");
                for (int i = 0; i < this.pPoints.GetLength(0); i++)
                {
                    serializer.Serialize(oXwriter, this.pPoints[i], namespaces);
                }
                oXwriter.WriteEndElement();
            }
            if (this.pIxParts != null)
            {
                System.Xml.Serialization.XmlSerializer intSerializer = new System.Xml.Serialization.XmlSerializer(typeof(int));
                oXwriter.WriteStartElement("pIxParts");
                for (int j = 0; j < this.pIxParts.GetLength(0); j++)
                {
                    intSerializer.Serialize(oXwriter, this.pIxParts[j]);
                }
                oXwriter.WriteEndElement();
            }
        }

        void IXmlSerializable.ReadXml(XmlReader oXreader)
        {
            // Child elements are read, matched by name without regard to case, until an end
            // element is reached. The counts are taken as written and are not checked against the
            // array lengths.
            while (oXreader.Read() && (oXreader.NodeType != XmlNodeType.EndElement))
            {
                if (string.Compare(oXreader.LocalName, "NumPoints", true) == 0)
                {
                    this.NumPoints = Convert.ToInt32(oXreader.ReadInnerXml());
                }
                else if (string.Compare(oXreader.LocalName, "NumParts", true) == 0)
                {
                    this.NumParts = Convert.ToInt32(oXreader.ReadInnerXml());
                }
                else if (string.Compare(oXreader.LocalName, "pPoints", true) == 0)
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(tPoint3D));
                    System.Collections.Generic.List<tPoint3D> points = new System.Collections.Generic.List<tPoint3D>();
                    // Each element inside pPoints is deserialized as one point until the closing
                    // pPoints element.
                    while (oXreader.Read() && (oXreader.NodeType != XmlNodeType.EndElement))
                    {
                        points.Add((tPoint3D) serializer.Deserialize(oXreader));
                    }
                    this.pPoints = points.ToArray();
                }
                else if (string.Compare(oXreader.LocalName, "pIxParts", true) == 0)
                {
                    System.Xml.Serialization.XmlSerializer intSerializer = new System.Xml.Serialization.XmlSerializer(typeof(int));
                    System.Collections.Generic.List<int> ixParts = new System.Collections.Generic.List<int>();
                    while (oXreader.Read() && (oXreader.NodeType != XmlNodeType.EndElement))
                    {
                        ixParts.Add((int) intSerializer.Deserialize(oXreader));
                    }
                    this.pIxParts = ixParts.ToArray();
                }
            }
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            // No schema is supplied, as IXmlSerializable allows.
            return null;
        }

        internal static ArrayList ms_oSemaphore = new ArrayList();

        private class _IEnumerator : IEnumerator
        {
            private cParts m_oGeometry;
            /// <summary>
            /// The position starts at -1, before the first part. Current returns null until
            /// MoveNext has been called.
            /// </summary>
            private int m_iCurrentPos;

            public _IEnumerator(cParts oGeometry)
            {
                this.m_oGeometry = oGeometry;
                this.m_iCurrentPos = -1;
            }

            public object Current
            {
                get
                {
                    if (this.m_iCurrentPos <= -1)
                    {
                        return null;
                    }
                    return new cPart(this.m_oGeometry, this.m_iCurrentPos);
                }
            }

            public bool MoveNext()
            {
                // The part count is read again on each call, so edits to the geometry during
                // enumeration change where it stops.
                return ++this.m_iCurrentPos < this.m_oGeometry.GetSafeNumParts();
            }

            public void Reset()
            {
                this.m_iCurrentPos = -1;
            }
        }

        private class _cComparerGreaterPart : IComparer
        {
            /// <summary>
            /// Orders parts by area, largest first; equal areas compare as 0.
            /// </summary>
            public int Compare(object oPart_1, object oPart_2)
            {
                cPart part = (cPart) oPart_1;
                cPart part2 = (cPart) oPart_2;
                double dArea1 = part.GetArea();
                double dArea2 = part2.GetArea();
                if (dArea1 == dArea2)
                {
                    return 0;
                }
                if (dArea1 > dArea2)
                {
                    return -1;
                }
                return 1;
            }
        }

        /// <summary>
        /// One reference segment for height interpolation. It keeps the segment's unit 3D
        /// direction, its unit XY direction, and the factor that turns a horizontal distance into a
        /// distance along the slope.
        /// </summary>
        private class _cDirectionVtx
        {
            public readonly tPoint3D pt1;
            public readonly tPoint3D pt2;
            public readonly tPoint3D Direction3D;
            public readonly tPoint3D Direction2D;
            public readonly double InverseCosAngleXY;

            public _cDirectionVtx(tPoint3D pt1, tPoint3D pt2)
            {
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.Direction3D = this.Direction2D = pt2 - pt1;
                this.Direction3D.Normalize();
                this.Direction2D.z = 0.0;
                this.Direction2D.Normalize();
                // The factor is 1 over the cosine of the angle between the 3D and XY directions.
                // For the segment (0,0,0) to (4,0,3) that cosine is 0.8, so the factor is 1.25.
                this.InverseCosAngleXY = 1.0 / Math.Cos(tPoint3D.GetAngle(this.Direction3D, this.Direction2D, false));
            }

            private bool CalculateCollinear(tPoint3D pt, out bool bOpositteDir)
            {
                bOpositteDir = false;
                tPoint3D vDirection = pt - this.pt1;
                vDirection.z = 0.0;
                vDirection.Normalize();
                // pt is collinear when the XY direction from pt1 to pt lies within dTolerance of
                // the segment direction, or within dTolerance of its reverse, which sets
                // bOpositteDir.
                double dAngle = tPoint3D.GetAngle(vDirection, this.Direction2D, false);
                double dTolerance = 0.017453293;
                if (Math.Abs(dAngle) <= dTolerance)
                {
                    return true;
                }
                if (Math.Abs((double) (3.1415926535897931 - dAngle)) <= dTolerance)
                {
                    bOpositteDir = true;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Three passes, each returning the first match in array order: pt lies between the
            /// ends in XY, pt projects onto the segment within tolerance, or pt merely lies in line
            /// with a segment that does not start at pt. bOpositteDir belongs to the segment
            /// returned.
            /// </summary>
            public static cParts._cDirectionVtx LookupCollinear(cParts._cDirectionVtx[] pDirections, tPoint3D pt, out bool bOpositteDir)
            {
                bOpositteDir = false;
                int index = 0;
                int length = pDirections.GetLength(0);
                cParts._cDirectionVtx vtx = null;
                for (index = 0; index < length; index++)
                {
                    vtx = pDirections[index];
                    double dSegLength = tPoint3D.Length2D(vtx.pt1, vtx.pt2);
                    double dSumToEnds = tPoint3D.Length2D(pt, vtx.pt1) + tPoint3D.Length2D(pt, vtx.pt2);
                    // The sum of distances to both ends equals the segment length, within 1E-05,
                    // only when pt lies between the ends in XY.
                    if ((Math.Abs((double) (dSumToEnds - dSegLength)) <= 1E-05) && vtx.CalculateCollinear(pt, out bOpositteDir))
                    {
                        return vtx;
                    }
                }
                for (index = 0; index < length; index++)
                {
                    vtx = pDirections[index];
                    tPoint3D ptProjected;
                    double dDistance = cLine.Project2D(vtx.pt1, vtx.pt2, pt, out ptProjected);
                    if (((dDistance >= 0.0) && (dDistance <= (tPoint3D.CNS_MIN_TOLERANCE + 0.0001))) && vtx.CalculateCollinear(pt, out bOpositteDir))
                    {
                        return vtx;
                    }
                }
                for (index = 0; index < length; index++)
                {
                    vtx = pDirections[index];
                    // The last pass allows extrapolation along the line; a segment starting at pt
                    // is skipped, since that gives no direction from pt1 to pt.
                    if (!tPoint3D.CmpDp2dTol(vtx.pt1, pt) && vtx.CalculateCollinear(pt, out bOpositteDir))
                    {
                        return vtx;
                    }
                }
                bOpositteDir = false;
                return null;
            }
        }
    }
}
