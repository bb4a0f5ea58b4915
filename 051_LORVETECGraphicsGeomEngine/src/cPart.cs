/*
 * Represents one polyline or polygon ring as a window onto a point array: a start index and a
 * count into a tPoint3D[] that can be the whole backing array of a cParts or an element geometry.
 * Several parts may therefore read the same array, and in-place edits such as the instance
 * SwapPoints are seen by all of them. Area, perimeter and orientation are computed on first
 * request and cached in the protected fields, and GetArea also fills the orientation cache. The
 * static helpers take an explicit array, start and count, and most instance methods forward this
 * part's window to them. Point-in-ring codes from IsPointIn feed the IsPointIn2 tests, the
 * clipping routine and the centroid search, and ray crossings from GetCrossingPoints give the
 * centroid search its first fallback.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace LORVETEC.Graphics.GeomEngine
{
    [Serializable]
    public class cPart 
    {
        #region Protected members
        /// <summary>
        /// Cached perimeter, where -1 means not yet computed. The parameterised constructors set
        /// -1, but the parameterless one leaves 0, so GetPerimeter on such a part returns 0 without
        /// computing anything.
        /// </summary>
        protected double m_dPerimeter;
        /// <summary>
        /// Cached area with the same -1 rule, so a part from the parameterless constructor also
        /// reports 0 from GetArea.
        /// </summary>
        protected double m_dArea;
        /// <summary>
        /// Cached orientation: 0 unknown, 1 counter-clockwise, 2 clockwise. It is set by IsCCW and
        /// by GetArea, and cleared by the instance SwapPoints.
        /// </summary>
        protected byte m_bIsCCW = 0;
        #endregion

        #region Private members
        /// <summary>
        /// The caller's whole array, referenced and not copied by range. This part reads NumPoints
        /// entries from StartIndex, and the array may hold other parts' points as well.
        /// </summary>
        tPoint3D[] m_pPoints;
        int m_iStartIndex;
        int m_iNumPoints;
        #endregion

        #region Public methods
        /// <summary>
        /// Leaves every field at its default: null points, start 0, count 0 and zero caches.
        /// </summary>
        public cPart()
        {
        }
        /// <summary>
        /// Selects part number index of the element's geometry. A part with zero points returns
        /// before the array is stored and leaves m_pPoints null, which the null checks in IsCCW,
        /// GetPerimeter, GetArea and GetClosestStretch2D handle.
        /// </summary>
        public cPart(cElement oElement, int index)
        {
            m_dPerimeter = -1;
            m_dArea = -1;
            m_bIsCCW = 0;

            int iNumPoints = GetNumPoints(oElement.Geometry, index);

            if (iNumPoints == 0)
                return;

            m_iStartIndex = GetOffPoints(oElement.Geometry, index);

            m_iNumPoints = iNumPoints;
            // Stores the whole geometry array; StartIndex and NumPoints pick this part out of it.
            m_pPoints = oElement.Geometry.pPoints;
        }
        /// <summary>
        /// Works like the element constructor, but reads the part table of oParts directly.
        /// </summary>
        public cPart(cParts oParts, int index)
        {
            m_dPerimeter = -1;
            m_dArea = -1;
            m_bIsCCW = 0;

            int iNumPoints = GetNumPoints(oParts, index);

            if (iNumPoints == 0)
                return;

            m_iStartIndex = GetOffPoints(oParts, index);
            m_iNumPoints = iNumPoints;
            m_pPoints = oParts.pPoints;
        }
        /// <summary>
        /// Wraps an explicit range as given. MakeNonsafeEquidistance uses it with a fresh array and
        /// start 0.
        /// </summary>
        public cPart(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            m_dPerimeter = -1;
            m_dArea = -1;
            m_bIsCCW = 0;

            m_iStartIndex = iStartIndex;
            m_iNumPoints = iNumPoints;
            m_pPoints = pPoints;            
        }
        
        /// <summary>
        /// Returns the whole backing array, not just this part's range, so callers must index it
        /// from StartIndex.
        /// </summary>
        public tPoint3D[] pElmPoints
        {
            get { return m_pPoints; }
        }
        public int StartIndex
        {
            get { return m_iStartIndex; }
        }
        public int NumPoints
        {
            get { return m_iNumPoints; }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// pIxParts holds, for each part, the index one past its last point, so a part's count is
        /// the difference from the previous entry. For pIxParts {4, 9}, part 0 has 4 points and
        /// part 1 has 9 - 4 = 5. With at most one part, index is ignored and every point belongs to
        /// it.
        /// </summary>
        static int GetNumPoints(cParts oParts, int index)
        {
            if (oParts.NumParts > 1)
            {
                if (index == 0)
                    return oParts.pIxParts[index];
                else
                    return oParts.pIxParts[index] - oParts.pIxParts[index - 1];
            }

            return oParts.NumPoints;
        }
        /// <summary>
        /// The start offset is the previous part's end entry, so for pIxParts {4, 9} part 1 starts
        /// at 4. Part 0 starts at 0, and so does any index when there is only one part.
        /// </summary>
        static int GetOffPoints(cParts oParts, int index)
        {
            if (oParts.NumParts > 1 && index != 0)
                return oParts.pIxParts[index - 1];

            return 0;
        }

        /// <summary>
        /// Projects the points onto XY and narrows each coordinate to float for GDI+ drawing; z is
        /// dropped.
        /// </summary>
        public PointF[] ToGdiPoints()
        {
            PointF[] points = new PointF[m_iNumPoints];
            for (int i = 0; i < m_iNumPoints; i++)
            {
                points[i].X = (float)m_pPoints[m_iStartIndex + i].x;
                points[i].Y = (float)m_pPoints[m_iStartIndex + i].y;
            }
            return points;
        }
        /// <summary>
        /// Copies this part's range into a new array of NumPoints entries that starts at 0, without
        /// the other parts the backing array may hold.
        /// </summary>
        public tPoint3D[] ToPoints()
        {
            tPoint3D[] points = new tPoint3D[m_iNumPoints];
            Array.Copy(m_pPoints, m_iStartIndex, points, 0, m_iNumPoints);
            return points;
        }
        /// <summary>
        /// Builds a collection holding this part through cParts.Add.
        /// </summary>
        public cParts ToParts()
        {
            cParts oParts = new cParts();
            oParts.Add(this, false);
            return oParts;
        }
        /// <summary>
        /// Treats the parts as the same cyclic sequence. Part 2 may start at any vertex but must
        /// run in the same direction, and each pair of points is matched with tPoint3D.CmpDp3dTol.
        /// For part 1 = A,B,C and part 2 = B,C,A, A is found at offset 2, and the walk compares
        /// A-A, then wraps to 0 for B-B and C-C, so the result is true. A part 2 of C,B,A gives
        /// false.
        /// </summary>
        public static bool AreEquals(cPart oPart1, cPart oPart2)
        {
            if (oPart1 == null && oPart2 == null)
                return true;
            if (oPart1 == null || oPart2 == null || oPart1.m_iNumPoints != oPart2.m_iNumPoints)
                return false;

            if (oPart1.m_iNumPoints == 0)
                return true;

            // Looks for part 1's first point in part 2 to fix the alignment offset i1; if it is
            // absent, the parts differ.
            tPoint3D pt1 = oPart1.m_pPoints[oPart1.m_iStartIndex];

            int i, i1 = -1;
            for (i = 0; i < oPart2.m_iNumPoints; i++)
            {
                if (tPoint3D.CmpDp3dTol(pt1, oPart2.pElmPoints[oPart2.m_iStartIndex + i]))
                {
                    i1 = i;
                    break;
                }
            }
            if (i1 == -1)
                return false;

            for (i = 0; i < oPart1.m_iNumPoints; i++)
            {
                // Wraps the offset back to 0 so part 2 is read cyclically.
                if (i1 >= oPart2.m_iNumPoints)
                    i1 = 0;
                pt1 = oPart1.m_pPoints[oPart1.m_iStartIndex + i];
                if (!tPoint3D.CmpDp3dTol(pt1, oPart2.pElmPoints[oPart2.m_iStartIndex + i1]))
                    return false;
                i1++;
            }
            return true;
        }
        public bool AreEquals(cPart oPart)
        {
            return AreEquals(this, oPart);
        }
        public static cPart[] GetHoleParts(cPart mainPart, cPart[] pAllParts)
        {
            return cParts.GetHoleParts(mainPart, pAllParts);
        }
        /// <summary>
        /// Decides orientation from the sign of a shoelace sum of (x[i-1] - x[i]) * (y[i-1] + y[i])
        /// over the edges, which is twice the signed area and positive for counter-clockwise rings.
        /// For the square (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, 2 and a closing 0, total 2,
        /// so the result is true. A zero sum, as for a collinear ring, is stored as clockwise. The
        /// result stays cached until SwapPoints clears it.
        /// </summary>
        public bool IsCCW()
        {
            if (m_bIsCCW != 0)
                return m_bIsCCW == 1;

            int iNumPoints1 = m_iNumPoints;
            int iNumPoints2 = iNumPoints1;

            double dArea = 0;
            // A part without points reports false and caches nothing, so a later call computes
            // again.
            if (m_pPoints == null || m_iNumPoints == 0)
                return false;

            // When tPoint3D's != operator finds the ring open, the count is raised only as a
            // signal that the closing edge from the last point back to the first must be added
            // after the loop.
            if (m_pPoints[m_iStartIndex] != m_pPoints[m_iStartIndex + iNumPoints1 - 1])
                iNumPoints1 ++;

            // Sums the edges between stored consecutive points; the bound uses the original count,
            // not the raised one.
            for(int i = m_iStartIndex + 1, f = m_iStartIndex + iNumPoints2; i < f; i++)
                dArea += (m_pPoints[i - 1].x - m_pPoints[i].x) * (m_pPoints[i - 1].y + m_pPoints[i].y);                

            if (iNumPoints2 != iNumPoints1)
            {
                int i = m_iStartIndex + m_iNumPoints - 1;
                int j = m_iStartIndex;

                // Closing-edge term, with the last point in the role of the previous vertex and
                // the first point in the role of the current one.
                dArea += (m_pPoints[i].x - m_pPoints[j].x) * (m_pPoints[i].y + m_pPoints[j].y);
            }

            m_bIsCCW = (dArea > 0) ? (byte)1 : (byte)2;

            return m_bIsCCW == 1;
        }
        /// <summary>
        /// Adds up tPoint3D.Length over consecutive segments and, for polygons whose last point
        /// differs from the first, the closing segment. The first computed value is cached whatever
        /// bIsPolygon is, so a later call with the other flag returns the same number. A part built
        /// with no points returns -1.
        /// </summary>
        public double GetPerimeter(bool bIsPolygon)
        {
            if (m_dPerimeter != -1 || m_pPoints == null)
                return m_dPerimeter;

            m_dPerimeter = 0;
            for (int i = 0; i < m_iNumPoints - 1; i++)
                m_dPerimeter += tPoint3D.Length(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + (i + 1)]);                

            if (bIsPolygon && m_pPoints[m_iStartIndex] != m_pPoints[m_iStartIndex + m_iNumPoints - 1])
                m_dPerimeter += tPoint3D.Length(m_pPoints[m_iStartIndex], m_pPoints[m_iStartIndex + m_iNumPoints - 1]);

            return m_dPerimeter;
        }
        /// <summary>
        /// Uses the same shoelace sum as IsCCW, halves it and takes the absolute value, so the unit
        /// square's sum of 2 becomes an area of 1. As a side effect it stores the orientation, and
        /// a following IsCCW call returns that cached result. Parts with two points or fewer cache
        /// and return 0 and leave the orientation unset.
        /// </summary>
        public double GetArea()
        {
            if (m_dArea != -1 || m_pPoints == null)
                return m_dArea;

            m_dArea = 0;
            int iNumPoints1 = m_iNumPoints;
            int iNumPoints2 = iNumPoints1;

            if (iNumPoints1 <= 2)
                return 0;

            if (m_pPoints[m_iStartIndex] != m_pPoints[m_iStartIndex + iNumPoints1 - 1])
                iNumPoints1 ++;

            for (int i = m_iStartIndex + 1, f = m_iStartIndex + iNumPoints2; i < f; i++)
                m_dArea += (m_pPoints[i - 1].x - m_pPoints[i].x) * (m_pPoints[i - 1].y + m_pPoints[i].y);                

            if (iNumPoints2 != iNumPoints1)
            {
                int i = m_iStartIndex + m_iNumPoints - 1;
                int j = m_iStartIndex;

                m_dArea += (m_pPoints[i].x - m_pPoints[j].x) * (m_pPoints[i].y + m_pPoints[j].y);
            }

            // Orientation must be read here, before halving and Math.Abs remove the sign.
            m_bIsCCW = (m_dArea > 0) ? (byte)1 : (byte)2;

            m_dArea *= 0.5;
            m_dArea = Math.Abs(m_dArea);

            return m_dArea;
        }
        public static tPoint3D[] SortByDistance(tPoint3D[] pts, bool bMinorToMajor, tPoint3D pt)
        {
            return tPoint3D.SortByDistance(pts, bMinorToMajor, pt);
        }
        /// <summary>
        /// Joins two polylines into one array. It attaches them at whichever endpoint pair matches
        /// within tolerance and orients pts2 so the shared point is passed to cParts.Add only once.
        /// If only one array is given, that same array is returned; two nulls give an empty array.
        /// </summary>
        public static tPoint3D[] ConcatPoints(tPoint3D[] pts1, tPoint3D[] pts2)
        {
            if(pts1 == null && pts2 == null)
                return new tPoint3D[0];
            if(pts1 == null)
                return pts2;
            if(pts2 == null)
                return pts1;

            int l1 = pts1.GetLength(0);
            int l2 = pts2.GetLength(0);
            cParts oParts;

            // Both arrays start at the same point. pts2 is reversed on a clone, so the caller's
            // array is untouched, and pts1 follows from index 1. For pts1 = B,A and pts2 = B,C the
            // points handed over are C,B and then A.
            if (tPoint3D.CmpDp3dTol(pts1[0], pts2[0]))
            {
                SwapPoints(pts2 = (tPoint3D[])pts2.Clone(), 0, l2);
                oParts = new cParts();
                oParts.Add(pts2, false);
                oParts.Add(pts1, 1, l1 - 1, false);
            }
            else if (tPoint3D.CmpDp3dTol(pts1[0], pts2[l2 - 1]))
            {
                // pts2 ends where pts1 starts, so pts2 goes first and pts1 follows without its
                // shared first point.
                oParts = new cParts();
                oParts.Add(pts2, false);
                oParts.Add(pts1, 1, l1 - 1, false);
            }
            else if (tPoint3D.CmpDp3dTol(pts1[l1 - 1], pts2[0]))
            {
                // pts1 ends where pts2 starts, so pts1 goes whole, then pts2 from index 1; A,B
                // with B,C hands over A,B and then C.
                oParts = new cParts();
                oParts.Add(pts1, false);
                oParts.Add(pts2, 1, l2 - 1, false);
            }
            else if (tPoint3D.CmpDp3dTol(pts1[l1 - 1], pts2[l2 - 1]))
            {
                // Both arrays end at the same point. pts1 goes first, then the reversed clone of
                // pts2 from index 1, whose first entry is the shared end.
                SwapPoints(pts2 = (tPoint3D[])pts2.Clone(), 0, l2);
                oParts = new cParts();
                oParts.Add(pts1, false);
                oParts.Add(pts2, 1, l2 - 1, false);
            }
            else
            {
                // With no shared endpoint, both arrays are kept whole. pts2 is reversed if the end
                // of pts1 is closer to its end than to its start, which shortens the join gap.
                double dist1 = tPoint3D.Length(pts1[l1 - 1], pts2[0]);
                double dist2 = tPoint3D.Length(pts1[l1 - 1], pts2[l2 - 1]);

                if (dist2 < dist1)
                    SwapPoints(pts2 = (tPoint3D[])pts2.Clone(), 0, l2);

                oParts = new cParts();
                oParts.Add(pts1, false);
                oParts.Add(pts2, false);
            }

            // pElmPoints is the whole backing array of oParts, so every point added above is
            // returned, not only those of part 0.
            return new cPart(oParts, 0).pElmPoints;
        }       
        /// <summary>
        /// Reports whether any endpoint of the first range matches any endpoint of the second
        /// within tolerance, in either orientation. Only the four end-to-end pairs are tested, and
        /// interior points are ignored.
        /// </summary>
        internal static bool ShareFinalPoints(tPoint3D[] pts1, int iStartIndex1, int iNumPoints1, tPoint3D[] pts2, int iStartIndex2, int iNumPoints2)
        {
            if (pts1 == null || pts2 == null)
                return false;

            return tPoint3D.CmpDp3dTol(pts1[iStartIndex1], pts2[iStartIndex2])
                || tPoint3D.CmpDp3dTol(pts1[iStartIndex1], pts2[iStartIndex2 + iNumPoints2 - 1])
                || tPoint3D.CmpDp3dTol(pts1[iStartIndex1 + iNumPoints1 - 1], pts2[iStartIndex2])
                || tPoint3D.CmpDp3dTol(pts1[iStartIndex1  + iNumPoints1 - 1], pts2[iStartIndex2 + iNumPoints2 - 1]);
        }
        internal static bool ShareFinalPoints(tPoint3D[] pts1, tPoint3D[] pts2)
        {
            if (pts1 == null || pts2 == null)
                return false;

            return ShareFinalPoints(pts1, 0, pts1.GetLength(0), pts2, 0, pts2.GetLength(0));
        }
        internal static bool ShareFinalPoints(cPart oPart, tPoint3D[] pts)
        {
            if (oPart == null || pts == null)
                return false;
            return ShareFinalPoints(oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints, pts, 0, pts.GetLength(0));
        }
        internal static bool ShareFinalPoints(cPart oPart1, cPart oPart2)
        {
            if (oPart1 == null || oPart2 == null)
                return false;
            return ShareFinalPoints(oPart1.pElmPoints, oPart1.StartIndex, oPart1.NumPoints, oPart2.pElmPoints, oPart2.StartIndex, oPart2.NumPoints);
        }
        /// <summary>
        /// Drops each point that matches the last kept point under CmpDp3dTol, so a run of
        /// near-equal points collapses to its first member. For A, A', B, B the result is A, B and
        /// bRemoved is true. Repeats that are not adjacent, such as a ring's closing point, are
        /// kept. A one-point range returns a new one-element array.
        /// </summary>
        public static tPoint3D[] RemoveDuplicates(tPoint3D[] pPoints, int iStartIndex, int iNumPoints, out bool bRemoved)
        {
            bRemoved = false;

            if (pPoints == null)
                return null;

            if (iNumPoints == 1)
                return new tPoint3D[1] { pPoints[iStartIndex] };

            System.Collections.ArrayList list = new System.Collections.ArrayList(iNumPoints);
            list.Add(pPoints[iStartIndex]);

            for (int i = 1; i < iNumPoints; i++)
            {
                tPoint3D pt = pPoints[iStartIndex + i];

                // The comparison is with the last kept point, not the previous input, so every
                // kept point fails CmpDp3dTol against the one kept before it.
                if (tPoint3D.CmpDp3dTol((tPoint3D)list[list.Count - 1], pt))
                {
                    bRemoved = true;
                    continue;
                }
                list.Add(pt);
            }

            return (tPoint3D[])list.ToArray(typeof(tPoint3D));
        }
        public static tPoint3D[] RemoveDuplicates(tPoint3D[] pPoints, out bool bRemoved)
        {
            return RemoveDuplicates(pPoints, 0, (pPoints != null) ? pPoints.GetLength(0) : 0, out bRemoved);
        }
        public int IndexOf(tPoint3D pt)
        {
            return tPoint3D.IndexOf(pt, m_pPoints, m_iStartIndex, m_iNumPoints);
        }
        /// <summary>
        /// Exchanges the x, y and z components of the two referenced points through a temporary.
        /// </summary>
        public static void SwapPoints(ref tPoint3D pt1, ref tPoint3D pt2)
        {
            tPoint3D pt = pt1;
            pt1.x = pt2.x; pt1.y = pt2.y; pt1.z = pt2.z;
            pt2.x = pt.x; pt2.y = pt.y; pt2.z = pt.z;
        }
        /// <summary>
        /// Reverses the range in place by swapping mirrored pairs. Both branches give n / 2 rounded
        /// down, so an odd count leaves its middle point where it is. For n = 5 the swaps are 0
        /// with 4, then 1 with 3.
        /// </summary>
        public static void SwapPoints(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            tPoint3D pt;

            int i = 0;
            int iMax = ((iNumPoints % 2) == 0) ? iNumPoints / 2 : (iNumPoints - 1) / 2;
            for (; i < iMax; i++)
            {
                pt = pPoints[iStartIndex + i];
                pPoints[iStartIndex + i] = pPoints[iStartIndex + iNumPoints - 1 - i];
                pPoints[iStartIndex + iNumPoints - 1 - i] = pt;
            }
        }
        /// <summary>
        /// Reverses this part's points inside the backing array itself, so any other part or
        /// collection reading that array sees the new order. Only the orientation cache is cleared,
        /// because area and perimeter do not depend on direction and stay valid.
        /// </summary>
        public void SwapPoints()
        {
            if (m_iNumPoints == 0)
                return;

            m_bIsCCW = 0;

            // The range is copied first so that reading and writing the same slots cannot mix old
            // and new values.
            tPoint3D[] pTemp = new tPoint3D[m_iNumPoints];
            Array.Copy(m_pPoints, m_iStartIndex, pTemp, 0, m_iNumPoints);

            for (int i = 0; i < m_iNumPoints; i++)
                m_pPoints[m_iStartIndex + i] = pTemp[m_iNumPoints - 1 - i];

            pTemp = null;
        }
        /// <summary>
        /// A ring counts as closed when its first and last points match within tolerance.
        /// </summary>
        public bool IsClosed()
        {
            return tPoint3D.CmpDp3dTol(m_pPoints[m_iStartIndex], m_pPoints[m_iStartIndex + NumPoints - 1]);
        }
        /// <summary>
        /// Decides orientation from the total turning angle. At each interior vertex it takes the
        /// change in edge direction from Math.Atan2, wraps it into -π..π and adds it. For the
        /// closed square (0,0),(1,0),(1,1),(0,1),(0,0) the edge angles are 0, π/2, π and -π/2, and
        /// the turns are π/2, π/2 and -3π/2 wrapped to π/2, total 3π/2, so the result is true.
        /// Totals at or below 0.00001 give false.
        /// </summary>
        public static bool IsCCW(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            if (pPoints == null || iNumPoints <= 0)
                return false;

            double dx1, dx2, dy1, dy2, dAng1, dAng2;
            double dArea = 0, dTmp = 0;
            
            dx1 = pPoints[iStartIndex + + 1].x  - pPoints[iStartIndex].x;
            dy1 = pPoints[iStartIndex + + 1].y  - pPoints[iStartIndex].y;
            dAng2 = Math.Atan2(dy1, dx1);

            // Visits the n - 2 vertices that have an edge on each side; no turn is added at the
            // first or last point.
            for (int i = iStartIndex; i < iStartIndex + iNumPoints - 2; i++)
            {
                dx2 = pPoints[i + 2].x - pPoints[i + 1].x;
                dy2 = pPoints[i + 2].y - pPoints[i + 1].y;

                dAng1 = Math.Atan2(dy2, dx2);
                
                dTmp = dAng1 - dAng2;

                // Wrapping keeps a small turn across the ±π cut from counting as nearly a full
                // turn the other way.
                if (dTmp > Math.PI)
                    dTmp -= 2 * Math.PI;
                else if (dTmp < -Math.PI)
                    dTmp += 2 * Math.PI;
               
                dArea += dTmp;

                dx1 = dx2;
                dy1 = dy2;
                dAng2 = dAng1;

            }

            return (dArea > 0.00001);
        }
        public cExtent GetExtent()
        {
            return cExtent.GetExtent(m_pPoints, m_iStartIndex, m_iNumPoints);
        }
        /// <summary>
        /// Only codes 1 and 2 from IsPointIn count as inside; boundary (0) and outside (4, 8)
        /// points fail.
        /// </summary>
        public bool IsPointIn2(tPoint3D oPoint)
        {
            int i1 = IsPointIn(oPoint);
            return i1 == 1 || i1 == 2;
        }
        /// <summary>
        /// True only if every vertex of oPart is inside; an empty part gives true.
        /// </summary>
        public bool IsPointIn2(cPart oPart)
        {
            for (int i = 0, Max = oPart.NumPoints; i < Max; i++)
            {
                if (!IsPointIn2(oPart.pElmPoints[oPart.StartIndex + i]))
                    return false;
            }
            return true;
        }
        public bool IsPointIn2(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            for (int i = 0, Max = iNumPoints; i < Max; i++)
            {
                if (!IsPointIn2(pPoints[iStartIndex + i]))
                    return false;
            }
            return true;
        }
        public bool IsPointIn2(tPoint3D[] pPoints)
        {
            for (int i = 0, Max = pPoints.GetLength(0); i < Max; i++)
            {
                if (!IsPointIn2(pPoints[i]))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Ray-casting test that returns a code. 0 means the point sits on a vertex, on a
        /// horizontal edge through it, or within dTol of a crossed edge's line; 1 inside; 2 inside
        /// but closer than tPoint3D.CNS_MIN_TOLERANCE to such a line; 4 outside; 8 outside but that
        /// close. Parts with fewer than three points give 4. An open ring is tested as if an edge
        /// joined its last point to its first.
        /// </summary>
        public int IsPointIn(tPoint3D oPoint)
        {
            bool rc = false;
            int i, j;
            
            int iNum = m_iNumPoints, iNumPoints = iNum;

            if(iNum <= 2)
                return 4;

            double dDistX, dDistY;
            double dTmp, dTmp2, dMinDist;

            // Tolerance for treating the point as lying on a vertex or on the boundary.
            double dTol = 0.0000001;

            int iRC = 0;

            // dMinDist collects the smallest squared distance from the point to the line of any
            // edge that crosses the point's horizontal. It starts at 2.2 and keeps that value if
            // no edge crosses.
            dMinDist = 2.2;
            if(m_pPoints[m_iStartIndex] != m_pPoints[m_iStartIndex + iNum - 1])
                iNumPoints ++;
            for (i = 0; i < iNumPoints - 1; i++)
            {
                // Works in coordinates relative to the tested point, so the horizontal ray starts
                // at the origin.
                tPoint3D iVtxi = m_pPoints[m_iStartIndex + i] - oPoint;
                
                if(Math.Abs(iVtxi.x) <= dTol && Math.Abs(iVtxi.y) <= dTol)
                    return 0;

                // For an open ring, the extra last pass pairs the last point with the first,
                // closing the ring.
                j = (i == iNum - 1) ? m_iStartIndex + 0 : m_iStartIndex + (i + 1);

                tPoint3D iVtxj = m_pPoints[j] - oPoint;

                // True when one endpoint is at or above the point's height and the other is below,
                // so the edge crosses the horizontal line through the point; this also keeps dy
                // nonzero for the division.
                if (!((iVtxi.y >= 0.0) ^ (iVtxj.y < 0.0)))
                {
                    dDistX = iVtxj.x - iVtxi.x;
                    dDistY = iVtxj.y - iVtxi.y;

                    // dTmp is dx/dy, and dTmp2 is the negated x at which the edge meets y = 0, so
                    // dTmp2 < 0 puts the crossing to the right of the point and toggles the inside
                    // flag. dNum is the squared distance from the point to the edge's infinite
                    // line, x0² / (1 + dTmp²).
                    dTmp = dDistX / dDistY;
                    dTmp2 = -iVtxi.x - -iVtxi.y * dTmp;

                    double dNum = Math.Abs(dTmp2 * dTmp2 / (1 + dTmp * dTmp));
                    dMinDist = Math.Min(dMinDist, dNum);

                    if (dTmp2 < 0.0)
                        rc = !rc;                                              
                }
                else if (!((iVtxi.x >= 0.0) ^ (iVtxj.x <= 0.0)) && Math.Abs(iVtxi.y) <= dTol && Math.Abs(iVtxj.y) <= dTol)
                {
                    // Reached for edges that do not cross the horizontal. If both endpoints lie at
                    // the point's height and span it in x, the point is on that horizontal edge.
                    return 0;
                }                
            }

            // A squared distance to a crossed edge's line that is within dTol also counts as
            // boundary.
            if (Math.Abs(dMinDist) <= dTol)
                return 0;

            iRC = (rc) ? 1 : 4;
            if(!rc)
            {
                iRC = 4;
                // The near-boundary codes compare tPoint3D.CNS_MIN_TOLERANCE directly with the
                // squared distance.
                if (dMinDist < tPoint3D.CNS_MIN_TOLERANCE)
                    iRC = 8;
            }
            else
            {
                iRC = 1;
                if(dMinDist < tPoint3D.CNS_MIN_TOLERANCE)
                    iRC = 2;
            }

            return iRC;
        }
        /// <summary>
        /// Combines the per-point codes with precedence 4 &gt; 8 &gt; 0 &gt; 2 &gt; 1. Any outside
        /// point returns 4 at once; otherwise one near-outside point gives 8, then any boundary
        /// point gives 0, then any near-boundary inside point gives 2. Codes 1, 2, 0 give 0, and an
        /// empty range gives 1.
        /// </summary>
        public int IsPointIn(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            int result = 1;
            int iTmp;

            for (int i = 0; i < iNumPoints; i++)
            {
                iTmp = IsPointIn(pPoints[iStartIndex + i]);
                if(iTmp == 4)
                    return iTmp;
                if(iTmp == 8)
                    result = 8;
                else if(iTmp == 0 && (result ==2 || result == 1))
                    result = 0;
                else if(iTmp == 2 && result == 1)
                    result = 2;
            }
            return result;
        }
        public int IsPointIn(cPart oPart)
        {
            return IsPointIn(oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints);
        }
        public int IsPointIn(tPoint3D[] pPoints)
        {
            return IsPointIn(pPoints, 0, pPoints.GetLength(0));
        }
        public tPoint3D GetMiddlePoint(out tPoint3D pStartEdge, out tPoint3D pEndEdge)
        {
          return tPoint3D.GetMiddlePoint(m_pPoints, m_iStartIndex, m_iNumPoints, out pStartEdge, out pEndEdge);
        }
        public tPoint3D GetMiddlePoint()
        {
            tPoint3D pt1, pt2;
            return tPoint3D.GetMiddlePoint(m_pPoints, m_iStartIndex, m_iNumPoints, out pt1, out pt2);
        }
        /// <summary>
        /// Computes the area centroid with the polygon formula Cx = Σ(xi + xj)(xi·yj − xj·yi) / 6A,
        /// using the absolute area from GetArea. A single point returns a copy of itself, and zero
        /// area returns (-1, -1, -1). z is the middle of the z extent. Normal mode returns this
        /// point, or the extent centre if the point falls outside the extent. Other modes, when the
        /// point is not inside, search for a substitute inside point, first with ray crossings and
        /// then on grids over the extent.
        /// </summary>
        public tPoint3D CalculateCentroid(eCentroidSearchingModes eSearchingMode)
        {
            int i = 0, j = 0;

            int iNumPoints1 = m_iNumPoints;
            int iNumPoints2 = iNumPoints1;

            if (iNumPoints1 == 1)
                return new tPoint3D(m_pPoints[m_iStartIndex]);

            double dTmp = 0, dTmp1 = 0, dTmp2 = 0, dTmp3;

            // GetArea also fills the orientation cache; two-point and degenerate parts stop here.
            double dArea = GetArea();
            if (dArea <= 0)
                return new tPoint3D(-1, -1, -1);            

            if (m_pPoints[m_iStartIndex] != m_pPoints[m_iStartIndex + iNumPoints1 - 1])
                iNumPoints1++;

            // j wraps the last edge back to point 0. For an open ring of n points the count
            // becomes n + 1 and j = (i + 1) % n, so i = n − 1 pairs with 0. For a closed ring the
            // modulus is n − 1, and the final pair uses point 0 in place of the repeated last
            // point.
            for (i = 0; i < iNumPoints1-1; i++)
            {
                j = (i + 1) % (iNumPoints1 - 1);
                if(j >= iNumPoints2)
                    j = 0;

                dTmp = m_pPoints[m_iStartIndex + i].x * m_pPoints[m_iStartIndex + j].y - m_pPoints[m_iStartIndex + j].x * m_pPoints[m_iStartIndex + i].y;
                dTmp1 += ((m_pPoints[m_iStartIndex + i].x + m_pPoints[m_iStartIndex + j].x) * dTmp);
                dTmp2 += ((m_pPoints[m_iStartIndex + i].y + m_pPoints[m_iStartIndex + j].y) * dTmp);
            }

            cExtent oExtent = GetExtent();
            // The sums carry the ring's orientation sign while dArea is absolute, so a negative
            // sum is flipped when the extent lies wholly on the positive side of that axis.
            // Extents that touch or cross an axis keep the sign of the sum.
            if (oExtent.xLow > 0 && dTmp1 < 0)
                dTmp1 = -dTmp1;
            if (oExtent.yLow > 0 && dTmp2 < 0)
                dTmp2 = -dTmp2;

            dTmp3 = 6 * dArea;
            dTmp = 1.0 / dTmp3;

            dTmp1 *= dTmp;
            dTmp2 *= dTmp;

          tPoint3D pt = new tPoint3D(dTmp1, dTmp2, oExtent.zLow + (oExtent.zHigh - oExtent.zLow) * 0.5);
          // A result outside the 2D extent is replaced by the extent centre.
          if (!oExtent.Overlaps2D(pt))
            pt = oExtent.GetCenterPoint();

            // Modes other than Normal need a point that IsPointIn2 accepts; a centroid that is
            // already inside is returned directly.
            if (eSearchingMode == eCentroidSearchingModes.Normal || this.IsPointIn2(pt))
              return pt;

            int k;
            bool bFind = false;
            tPoint3D pt1 = new tPoint3D(0, 0, 0);
            
            // Casts rays along +X, −X, +Y and −Y through the centroid. It takes the midpoint
            // between the crossing nearest the centroid and the next crossing along the ray, or
            // the previous one if the nearest is last. The first direction with at least two
            // crossings is used, and its midpoint is not checked with IsPointIn2.
            for (k = 0; k < 4; k++)
            {
                tPoint3D pt2;
                switch (k)
                {
                    case 0:
                        pt2 = tPoint3D.AxisX;
                        break;
                    case 1:
                        pt2 = tPoint3D.AxisX.Negative();
                        break;
                    case 2:
                        pt2 = tPoint3D.AxisY;
                        break;
                    default:
                        pt2 = tPoint3D.AxisY.Negative();
                        break;
                }

                tPoint3D[] pResult = GetCrossingPoints(pt, pt2, out i);
                if (pResult != null && pResult.GetLength(0) >= 2)
                {
                    tPoint3D pt3 = pResult[i];
                    tPoint3D pt4 = (i == pResult.GetLength(0) - 1) ? pResult[i - 1] : pResult[i + 1];
                    pt1.x = pt3.x + 0.5 * (pt4.x - pt3.x);
                    pt1.y = pt3.y + 0.5 * (pt4.y - pt3.y);
                    pt1.z = pt3.z + 0.5 * (pt4.z - pt3.z);
                    bFind = true;
                }
                if (bFind)
                    break;
            }


            // Grid fallback: the extent is cut into 1×1, 2×2, 3×3 and 4×4 cells, and each cell
            // centre inside the ring is a candidate; the one nearest the centroid in 2D is kept.
            // Within mode stops after the first grid that yields a candidate, while other modes go
            // through all four grids. With no candidate at all, the centroid itself is returned.
            if (!bFind)
            {
                cExtent oRealExtent = GetExtent();
                // oSubExtent is reused for every cell, and only its x and y bounds are
                // overwritten, so its z bounds stay those of the full extent.
                cExtent oSubExtent = new cExtent(oRealExtent);
                for (int j2 = 1; j2 < 5; j2++)
                {
                    double width = (oRealExtent.xHigh - oRealExtent.xLow) / j2;
                    double height = (oRealExtent.yHigh - oRealExtent.yLow) / j2;
                    for (k = 0; k < j2; k++)
                    {
                        oSubExtent.xLow = oRealExtent.xLow + k * width;
                        oSubExtent.xHigh = oSubExtent.xLow + width;
                        for (int j3 = 0; j3 < j2; j3++)
                        {
                            oSubExtent.yLow = oRealExtent.yLow + j3 * height;
                            oSubExtent.yHigh = oSubExtent.yLow + height;
                            
                            tPoint3D oCenteroid = oSubExtent.GetCenterPoint();
                            if (IsPointIn2(oCenteroid))
                            {
                                if (bFind)
                                {
                                    if (tPoint3D.LengthSquared2D(pt, oCenteroid) < tPoint3D.LengthSquared2D(pt, pt1))
                                        pt1 = oCenteroid;
                                }
                                else
                                {
                                    pt1 = oCenteroid;
                                    bFind = true;
                                }
                            }
                        }
                    }
                    if (bFind  &&  eSearchingMode == eCentroidSearchingModes.Within)
                        break;
                }
            }

            return (!bFind ? pt : pt1);
        }       
        /// <summary>
        /// Simplifies this part's range into a new array and leaves the backing array as it is.
        /// </summary>
        public virtual tPoint3D[] Generalize(eGeneralizingModes eGeneralizingMode, double dTolerance)
        {
            return Generalize(eGeneralizingMode, dTolerance, m_pPoints, m_iStartIndex, m_iNumPoints);
        }
        /// <summary>
        /// Reduces a polyline to fewer points by the selected mode. Ranges of four points or fewer
        /// are copied unchanged. Longer ranges are oriented from the end nearer tPoint3D.Empty, an
        /// even count gets an inserted midpoint, the mode reduces the points, and the output is
        /// reversed back when needed. The first and last points are kept in every mode.
        /// </summary>
        public static tPoint3D[] Generalize(eGeneralizingModes eGeneralizingMode, double dTolerance, tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            if (iNumPoints <= 4)
            {
                tPoint3D[] pPoints1 = new tPoint3D[iNumPoints];
                for (int i = 0; i < iNumPoints; i++)
                    pPoints1[i] = pPoints[iStartIndex + i];
                return pPoints1;
            }

            tPoint3D pt1 = pPoints[iStartIndex + 0];
            tPoint3D pt2 = pPoints[iStartIndex + iNumPoints - 1];

            bool bSwap = false;
            if (tPoint3D.LengthSquared2D(pt1, tPoint3D.Empty) > tPoint3D.LengthSquared2D(pt2, tPoint3D.Empty))
            {
                bSwap = true;
                // Reverses a copy of the caller's array so the endpoint nearer the origin comes
                // first, which makes the result independent of direction. The caller's points
                // are left as they were.
                SwapPoints(pPoints = (tPoint3D[])pPoints.Clone(), iStartIndex, iNumPoints);
            }

            // For an even count, the two middle points are averaged and the result is inserted
            // between them. For n = 6, the midpoint of points 2 and 3 goes in at 3 and n becomes
            // 7, so index 3 is that midpoint. The whole array is rebuilt, so iStartIndex still
            // addresses the range.
            if (iNumPoints % 2 == 0)
            {
                pt1 = pPoints[iStartIndex + ((iNumPoints - 1) / 2)];
                pt2 = pPoints[iStartIndex + (iNumPoints / 2)];

                System.Collections.ArrayList list = new System.Collections.ArrayList(iNumPoints + 1);
                list.AddRange(pPoints);
                list.Insert(iStartIndex + (iNumPoints / 2), tPoint3D.GetMiddlePoint(pt1, pt2));

                pPoints = (tPoint3D[])list.ToArray(typeof(tPoint3D));
                iNumPoints++;
            }

            switch (eGeneralizingMode)
            {
                // Walks the interior points in clusters. From point i, j advances while point j
                // lies inside a square of half-width dTolerance around point i, stopping before
                // the last point. Each cluster i..j−1 adds one point and the walk resumes at j, so
                // a point with no close successor is kept on its own.
                case eGeneralizingModes.ChordTube:
                    {
                        #region ChordTube Generalize

                        int i = 1;

                        System.Collections.ArrayList oList = new System.Collections.ArrayList(iNumPoints);
                        oList.Add(pPoints[iStartIndex + 0]);

                        while (i < iNumPoints - 1)
                        {
                            int j = i + 1;
                            while ( j < iNumPoints - 1)
                            {
                                if(!(
                                        pPoints[iStartIndex + j].x >= pPoints[iStartIndex + i].x - dTolerance 
                                    &&  pPoints[iStartIndex + j].x <= pPoints[iStartIndex + i].x + dTolerance
                                    &&  pPoints[iStartIndex + j].y >= pPoints[iStartIndex + i].y - dTolerance 
                                    &&  pPoints[iStartIndex + j].y <= pPoints[iStartIndex + i].y + dTolerance
                                    ))
                                    break;
                                j++;
                            }                            

                            if (j != i)
                            {
                                int k = i;
                                int l = -1;
                                double dMin = 2 * Math.PI;
                                pt1 = tPoint3D.Empty;

                                // Only vertices whose tPoint3D.GetAngle value lies outside
                                // 0.75π..1.25π can be picked. dMin starts at 2π, so the first such
                                // vertex is always taken, and a later one replaces it when its
                                // value is below dMin or above 2π − dMin.
                                for ( ; k < j; k++)
                                {
                                    double dTmp = tPoint3D.GetAngle(pPoints[iStartIndex + k], pPoints[iStartIndex + k - 1], pPoints[iStartIndex + k + 1]);
                                    if (dTmp < 0.75 * Math.PI || dTmp > 1.25 * Math.PI)
                                    {
                                        if (dTmp < dMin || dTmp > (2 * Math.PI - dMin))
                                        {
                                            dMin = dTmp;
                                            l = k;
                                            pt1 = pPoints[iStartIndex + k];
                                        }
                                    }
                                }

                                // When no vertex qualifies, the cluster point nearest the
                                // cluster's 2D mean is used, the earliest one winning ties.
                                if (l == -1)
                                {
                                    tPoint3D pLoc = tPoint3D.Empty;
                                    k = i;
                                    for (; k < j; k++)
                                    {
                                        pLoc.x += pPoints[iStartIndex + k].x;
                                        pLoc.y += pPoints[iStartIndex + k].y;
                                    }
                                    pLoc.x /= (j - i);
                                    pLoc.y /= (j - i);

                                    double dStart = tPoint3D.Length2D(pLoc, pPoints[iStartIndex + i]);
                                    pt1 = pPoints[iStartIndex + i];

                                    k = i + 1;
                                    for (; k < j; k++)
                                    {
                                        double dNew = tPoint3D.Length2D(pLoc, pPoints[iStartIndex + k]);
                                        if (dNew < dStart)
                                        {
                                            dStart = dNew;
                                            pt1 = pPoints[iStartIndex + k];
                                        }
                                    }
                                }

                                oList.Add(pt1);
                                i = j;
                            }
                            else
                            {
                                oList.Add(pPoints[iStartIndex + i]);
                                i++;
                            }
                        }
                        oList.Add(pPoints[iStartIndex + iNumPoints - 1]);

                        pPoints = (tPoint3D[])oList.ToArray(typeof(tPoint3D));

                        #endregion

                        break;
                    }
                case eGeneralizingModes.Chord:
                case eGeneralizingModes.Tube:
                    {
                        #region Chord / Tube Generalize

                        // Keeps every steps-th point and the last one, with steps =
                        // 2*dTolerance/100; a tolerance of 250 gives steps 5. A tolerance below 50
                        // gives steps 1, keeping every point.
                        int steps = Math.Max(1, (int)(2.0 * dTolerance/100));
                        // The output size is one slot per sampled index plus the final point, 1 +
                        // ceil((n − 1) / steps). For n = 11 and steps 5 the samples are 0 and 5,
                        // then point 10 is written as the last, filling 3 slots.
                        tPoint3D[] pPoints1 = new tPoint3D[1 + ((iNumPoints + steps - 2) / steps)];
                        int i = 0, j = 0;
                        while (i < iNumPoints - 1)
                        {
                            pPoints1[j++] = pPoints[iStartIndex + i];
                            i += steps;
                        }
                        pPoints1[j] = pPoints[iStartIndex + iNumPoints - 1];
                        
                        pPoints = pPoints1;

                        #endregion

                        break;
                    }                
                default:
                    {
                        #region Bend by Default ...

                        // Keeps only the first, middle and last points. When n was even, the
                        // middle is the midpoint inserted above.
                        tPoint3D[] pPoints1 = new tPoint3D[3];
                        pPoints1[0] = pPoints[iStartIndex];
                        pPoints1[1] = pPoints[iStartIndex + iNumPoints / 2];
                        pPoints1[2] = pPoints[iStartIndex + iNumPoints - 1];

                        pPoints = pPoints1;

                        #endregion

                        break;
                    }
            }

            // Undoes the earlier reversal so the result runs in the caller's direction.
            if (bSwap)
                SwapPoints(pPoints, 0, pPoints.GetLength(0));

            return pPoints;
        }
        /// <summary>
        /// Returns the offset vector for vertex p1 between neighbours p0 and p2. At a corner it
        /// runs along the sum of the two unit edge vectors, on the side chosen by the z of their
        /// cross product. Its length is distance / cos(ang / 2), where ang is the angle between the
        /// two edge normals; if that angle is 90°, the length is about 1.414 × distance. When the
        /// points are within 0.001 of a straight line, it uses the perpendicular of p0→p1 crossed
        /// with the Z axis, at plain distance.
        /// </summary>
        static tPoint3D MakeEquidistance(tPoint3D p0, tPoint3D p1, tPoint3D p2, double distance)
        {
            tPoint3D eq, p;

            double ang = tPoint3D.GetAngle(p1, p2, p0, false);
            if (Math.Abs(Math.Abs(ang) - Math.PI) > 0.001)
            {
                p2 = (p2 - p1).Normalized();
                p1 = (p0 - p1).Normalized();

                p = p2 ^ p1;
                eq = p2 + p1;
                eq = (p.z > 0.0) ? eq.Negative() : eq;

                p2 = p2 ^ p;
                p2 = p2.Normalized();

                p1 = p ^ p1;
                p1 = p1.Normalized();

                ang = tPoint3D.GetAngle(p2, p1, false);
                eq = eq.ToLength(distance / (Math.Cos(ang * 0.5)));
            }
            else
            {
                eq = (p1 - p0).Normalized() ^ tPoint3D.AxisZ;
                eq = eq.ToLength(distance);
            }

            return eq;
        }

        /// <summary>
        /// Offsets the whole part by the distance between oEqPivot and oEqBase and builds a new
        /// part over a fresh array with start 0. The side comes from the segment nearest oEqBase in
        /// 2D, or the first segment if none is found: the z of its direction crossed with the pivot
        /// direction sets the sign of the distance. An empty part gives null, and a single point is
        /// moved toward oEqPivot.
        /// </summary>
        internal cPart MakeNonsafeEquidistance(eGeometryTypes eGeometryType, tPoint3D oEqPivot, tPoint3D oEqBase)
        {
            double distance = tPoint3D.Length(oEqPivot, oEqBase);

            if (m_iNumPoints <= 0)
                return null;

            tPoint3D p0, p1, eq;

            if (m_iNumPoints == 1)
            {
                p0 = (oEqPivot - m_pPoints[m_iStartIndex]);
                p0 = p0.ToLength(distance);
                return new cPart(new tPoint3D[1] { m_pPoints[m_iStartIndex] + p0 }, 0, 1);
            }

            tPoint3D p1_segment, p2_segment;
            int i1_segment, i2_segment;

            tPoint3D eqNormal;

            if (GetClosestStretch2D(oEqBase, eSearchingClosestModes.MinimunDistance, out p1_segment, out i1_segment, out p2_segment, out i2_segment))
                eqNormal = ((p2_segment - p1_segment).Normalized() ^ (oEqPivot - oEqBase).Normalized());
            else
                eqNormal = ((m_pPoints[m_iStartIndex + 1] - m_pPoints[m_iStartIndex]).Normalized() ^ (oEqPivot - oEqBase).Normalized());
            
            eq = eqNormal;
            eq.Normalize();

            // A positive z flips the side, so the distance is negated, and every vertex offset
            // below uses this signed value.
            if (eq.z > 0.0)
                distance = -distance;

            tPoint3D[] pPoints = new tPoint3D[m_iNumPoints];                        
            for (int i = 0; i < m_iNumPoints; i++)
            {
                if (i == 0)
                {
                    if (eGeometryType != eGeometryTypes.Polygon)
                    {
                        p0 = m_pPoints[m_iStartIndex];
                        p1 = m_pPoints[m_iStartIndex + 1];
                        // Open geometries offset their ends along the perpendicular of the end
                        // segment, its direction crossed with the Z axis.
                        eq = (p1 - p0).Normalized() ^ tPoint3D.AxisZ;
                        eq = eq.ToLength(distance);
                    }
                    else
                    {                        
                        // Index n − 2 serves as the neighbour before the first vertex, which
                        // matches a ring whose last point repeats its first.
                        eq = MakeEquidistance(m_pPoints[m_iStartIndex + m_iNumPoints - 2], m_pPoints[m_iStartIndex], m_pPoints[m_iStartIndex + 1], distance);
                    }
                }
                else if (i == m_iNumPoints - 1)
                {
                    if (eGeometryType != eGeometryTypes.Polygon)
                    {
                        p0 = m_pPoints[m_iStartIndex + m_iNumPoints - 2];
                        p1 = m_pPoints[m_iStartIndex + m_iNumPoints - 1];
                        eq = (p1 - p0).Normalized() ^ tPoint3D.AxisZ;
                        eq = eq.ToLength(distance);
                    }
                    else
                    {                        
                        // The last vertex uses point 1 as its following neighbour, so both copies
                        // of a repeated closing point get the same offset.
                        eq = MakeEquidistance(m_pPoints[m_iStartIndex + m_iNumPoints - 2], m_pPoints[m_iStartIndex + m_iNumPoints - 1], m_pPoints[m_iStartIndex + 1], distance);
                    }
                }
                else
                {
                    eq = MakeEquidistance(m_pPoints[m_iStartIndex + (i - 1)], m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + (i + 1)], distance);
                }

                pPoints[i] = m_pPoints[m_iStartIndex + i] + eq;
            }

            return new cPart(pPoints, 0, m_iNumPoints);
        }
        /// <summary>
        /// Clips this polyline against a polygon element with one ring. It returns the pieces that
        /// IsPointIn does not place outside, or null when the extents do not overlap or no piece is
        /// kept. It throws when oClipper is not a polygon or has more than one part.
        /// </summary>
        internal cParts ClipLine(cElement oClipper)
        {
            if (m_iNumPoints <= 0 || oClipper.Geometry.pPoints == null)
                return null;

            if (!oClipper.GetExtent().Overlaps2D(this.GetExtent()))
                return null;

            if (oClipper.Type != eGeometryTypes.Polygon)
                throw new Exception("LineClip: El elemento clipeador debe ser un recinto");

            if (oClipper.Geometry.NumParts > 1)
                throw new Exception("LineClip: El elemento clipeador debe ser solo un recinto");

            cParts oParts = new cParts();
            cPart oClipPart = new cPart(oClipper, 0);


            // list holds the current run of points since the last boundary crossing, starting with
            // the first vertex.
            System.Collections.ArrayList list = new System.Collections.ArrayList(m_iNumPoints);
            list.Add(m_pPoints[m_iStartIndex]);

            for (int i = 0, iMax = m_iNumPoints - 1; i < iMax; i++)
            {
                // Crossings of segment i with the clip ring, ordered by their distance from the
                // segment's start.
                tPoint3D[] pPoints1 = oClipPart.GetCrossingPoints(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + i + 1], true);
                
                if (pPoints1 != null)
                {
                    int j, jMax;
                    int iTmpMax;

                    if ((iTmpMax = pPoints1.GetLength(0)) > 0)
                    {
                        // The run ends at the first crossing and is kept unless some point in it
                        // gets code 4.
                        list.Add(pPoints1[0]);

                        tPoint3D[] pPoints2 = (tPoint3D[])list.ToArray(typeof(tPoint3D));

                        if (oClipPart.IsPointIn(pPoints2) != 4)
                            oParts.Add(pPoints2, true);

                        // Each span between consecutive crossings on the same segment is tested
                        // the same way and kept if it is not outside.
                        for (j = 1, jMax = pPoints1.GetLength(0); j < jMax; j++)
                        {
                            tPoint3D[] pPoints = new tPoint3D[2];
                            pPoints[0] = pPoints1[j - 1];
                            pPoints[1] = pPoints1[j];

                            if (oClipPart.IsPointIn(pPoints) != 4)
                                oParts.Add(pPoints, true);
                        }

                        // A new run starts at the last crossing and goes on to the segment's end
                        // point.
                        list.Clear();
                        list.Add(pPoints1[iTmpMax - 1]);

                        list.Add(m_pPoints[m_iStartIndex + i + 1]);
                    }
                    else
                    {
                        list.Add(m_pPoints[m_iStartIndex + i + 1]);
                    }
                }
                else
                {
                    list.Add(m_pPoints[m_iStartIndex + i + 1]);
                }
            }

            // Emits the final run after the last segment.
            if (list.Count > 0)
            {
                tPoint3D[] pPoints1 = (tPoint3D[])list.ToArray(typeof(tPoint3D));

                if (oClipPart.IsPointIn(pPoints1) != 4)
                    oParts.Add(pPoints1, true);
            }
            if (oParts == null || oParts.pPoints == null || oParts.NumPoints <= 0)
                return null;
            return oParts;
        }
        /// <summary>
        /// Finds the vertex nearest pt, by 2D or 3D squared distance, and succeeds only if it
        /// matches the first or last point. It then returns the end segment: (v, v + 1) at the
        /// start, (v, v − 1) at the end. The indices are absolute positions in the backing array,
        /// and distanceVtx is the unsquared distance. It needs at least two points.
        /// </summary>
        internal bool GetClosestEndStretch(tPoint3D pt, bool bIgnoreZ, out int indexVtx1, out int indexVtx2, out double distanceVtx)
        {
            indexVtx1 = indexVtx2 = -1;
            distanceVtx = -1;

            if (m_iNumPoints > 1)
            {
                double d2;
                double dLength = double.MaxValue;

                int i, iMax;
                for (i = m_iStartIndex, iMax = m_iStartIndex + m_iNumPoints; i < iMax; i++)
                {
                    d2 = bIgnoreZ ? tPoint3D.LengthSquared2D(m_pPoints[i], pt) : tPoint3D.LengthSquared(m_pPoints[i], pt);
                    if (d2 < dLength)
                    {
                        indexVtx1 = i;
                        dLength = d2;
                    }
                }
                if (indexVtx1 != -1)
                {
                    if (tPoint3D.CmpDp3dTol(m_pPoints[indexVtx1], m_pPoints[m_iStartIndex]))
                    {
                        indexVtx2 = indexVtx1 + 1;
                        distanceVtx = Math.Sqrt(dLength);
                    }
                    else if (tPoint3D.CmpDp3dTol(m_pPoints[indexVtx1], m_pPoints[m_iStartIndex + m_iNumPoints - 1]))
                    {
                        indexVtx2 = indexVtx1 - 1;
                        distanceVtx = Math.Sqrt(dLength);
                    }
                    else
                        indexVtx1 = -1;
                }
            }

            return indexVtx1 != -1 && indexVtx2 != -1;
        }
        /// <summary>
        /// Finds the segment nearest pt and returns its endpoints and their indices relative to
        /// StartIndex. MinimunDistance scores a segment by its nearer endpoint; the other modes use
        /// the distance from cLine.Project, where -1 means no score. ProjectAndInsideTo also
        /// rejects segments whose foot point lies outside them, and ProjectTo falls back to
        /// GetClosestEndStretch when no segment scores. A one-point part returns that point twice
        /// at index 0.
        /// </summary>
        public bool GetClosestStretch(tPoint3D pt, eSearchingClosestModes eClosestMode, out tPoint3D pVtx1, out int indexVtx1, out tPoint3D pVtx2, out int indexVtx2)
        {
            pVtx1 = pVtx2 = tPoint3D.Empty;
            indexVtx1 = indexVtx2 = -1;

            if (m_iNumPoints == 1)
            {
                pVtx1 = pVtx2 = m_pPoints[m_iStartIndex];
                indexVtx1 = indexVtx2 = 0;
                return true;
            }

            if (m_iNumPoints > 1)
            {
                double d1, d2;
                double dLength = double.MaxValue;
                tPoint3D pFooter = tPoint3D.Empty;
                int i;

                for (i = 0; i < m_iNumPoints - 1; i++)
                {
                    if (eClosestMode == eSearchingClosestModes.MinimunDistance)
                    {
                        d1 = tPoint3D.Length(m_pPoints[m_iStartIndex + i], pt);
                        d2 = tPoint3D.Length(m_pPoints[m_iStartIndex + i + 1], pt);

                        if (d2 < d1)
                            d1 = d2;
                    }
                    else
                        d1 = cLine.Project(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + i + 1], pt, out pFooter);

                    if (d1 != -1 && d1 < dLength && eClosestMode == eSearchingClosestModes.ProjectAndInsideTo && cLine.PointInSegment(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + i + 1], pFooter) == -1)
                        d1 = -1;

                    if (d1 != -1 && d1 < dLength)
                    {
                        dLength = d1;

                        indexVtx1 = i;
                        indexVtx2 = i + 1;
                    }
                }

                if (indexVtx1 == -1 && eClosestMode == eSearchingClosestModes.ProjectTo && GetClosestEndStretch(pt, false, out indexVtx1, out indexVtx2, out dLength))
                {
                    // GetClosestEndStretch returns absolute indices, which are turned into
                    // part-relative ones here.
                    indexVtx1 = indexVtx1 - m_iStartIndex;
                    indexVtx2 = indexVtx2 - m_iStartIndex;
                }

                if (indexVtx1 != -1 && indexVtx2 != -1)
                {
                    pVtx1 = m_pPoints[m_iStartIndex + indexVtx1];
                    pVtx2 = m_pPoints[m_iStartIndex + indexVtx2];
                    return true;
                }

                return false;
            }

            return false;
        }
        public bool GetClosestStretch(tPoint3D pt, eSearchingClosestModes eClosestMode, out tPoint3D pVtx1, out tPoint3D pVtx2)
        {
            int i1, i2;
            return GetClosestStretch(pt, eClosestMode,
                                out pVtx1, out i1, out pVtx2, out i2);
        }
        /// <summary>
        /// 2D version of GetClosestStretch: distances, projections and the end fallback all ignore
        /// z, and a null array or an empty part returns false.
        /// </summary>
        public bool GetClosestStretch2D(tPoint3D pt, eSearchingClosestModes eClosestMode, out tPoint3D pVtx1, out int indexVtx1, out tPoint3D pVtx2, out int indexVtx2)
        {
            pVtx1 = pVtx2 = tPoint3D.Empty;
            indexVtx1 = indexVtx2 = -1;

            if (m_pPoints == null || m_iNumPoints == 0)
                return false;

            if (m_iNumPoints == 1)
            {
                pVtx1 = pVtx2 = m_pPoints[m_iStartIndex];
                indexVtx1 = indexVtx2 = 0;
                return true;
            }

            if (m_iNumPoints > 1)
            {
                double d1, d2;
                double dLength = double.MaxValue;
                tPoint3D pFooter = tPoint3D.Empty;
                int i;

                for (i = 0; i < m_iNumPoints - 1; i++)
                {
                    if (eClosestMode == eSearchingClosestModes.MinimunDistance)
                    {
                        d1 = tPoint3D.Length2D(m_pPoints[m_iStartIndex + i], pt);
                        d2 = tPoint3D.Length2D(m_pPoints[m_iStartIndex + i + 1], pt);

                        if (d2 < d1)
                            d1 = d2;
                    }
                    else
                        d1 = cLine.Project2D(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + i + 1], pt, out pFooter);

                    if (d1 != -1 && d1 < dLength && eClosestMode == eSearchingClosestModes.ProjectAndInsideTo && cLine.PointInSegment(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + i + 1], pFooter) == -1)
                        d1 = -1;

                    if (d1 != -1 && d1 < dLength)
                    {
                        dLength = d1;

                        indexVtx1 = i;
                        indexVtx2 = i + 1;
                    }
                }

                if (indexVtx1 == -1 && eClosestMode == eSearchingClosestModes.ProjectTo && GetClosestEndStretch(pt, true, out indexVtx1, out indexVtx2, out dLength))
                {
                    indexVtx1 = indexVtx1 - m_iStartIndex;
                    indexVtx2 = indexVtx2 - m_iStartIndex;
                }

                if (indexVtx1 != -1 && indexVtx2 != -1)
                {
                    pVtx1 = m_pPoints[m_iStartIndex + indexVtx1];
                    pVtx2 = m_pPoints[m_iStartIndex + indexVtx2];
                    return true;
                }
                
                return false;
            }
            return false;
        }
        public bool GetClosestStretch2D(tPoint3D pt, eSearchingClosestModes eClosestMode, out tPoint3D pVtx1, out tPoint3D pVtx2)
        {
            int i1, i2;
            return GetClosestStretch2D(pt, eClosestMode,
                                out pVtx1, out i1, out pVtx2, out i2);
        }
        /// <summary>
        /// Returns the first vertex that matches pt within tolerance, in 2D or 3D. Unlike
        /// GetClosestStretch, indexVtx is an absolute index into the backing array that includes
        /// StartIndex.
        /// </summary>
        public bool GetIndexOfPoint(tPoint3D pt, bool bIgnoreZ, out int indexVtx)
        {
            indexVtx = -1;
            if (bIgnoreZ)
            {
                for (int i = 0; i < m_iNumPoints; i++)
                {
                    if (tPoint3D.CmpDp2dTol(pt, m_pPoints[m_iStartIndex + i]))
                    {
                        indexVtx = m_iStartIndex + i;
                        return true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_iNumPoints; i++)
                {
                    if (tPoint3D.CmpDp3dTol(pt, m_pPoints[m_iStartIndex + i]))
                    {
                        indexVtx = m_iStartIndex + i;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Finds crossings through cLine.Project on each segment and the pair pt, pt2, where a
        /// result of -1 skips the segment. pt2 lies 2.2 extent diagonals behind pt, against
        /// oDirection, and crossings are kept sorted by their distance from pt2, which orders them
        /// along oDirection. indexClosestPT is the position of the crossing nearest pt, or -1 when
        /// there is none.
        /// </summary>
        internal static tPoint3D[] GetCrossingPoints(tPoint3D[] pPoints, int iStartIndex, int iNumPoints, tPoint3D pt, tPoint3D oDirection, out int indexClosestPT)
        {
            int i, j, k;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            oDirection = oDirection.Normalized();

            tPoint3D pCross;
            double dMax = 2.2 * cExtent.GetExtent(pPoints, iStartIndex, iNumPoints).GetHypotenuse();
            double dTmp;

            tPoint3D pt2 = new tPoint3D(pt.x - dMax * oDirection.x, pt.y - dMax * oDirection.y, pt.z - dMax * oDirection.z);
            bool bInsert = false;

            for (i = 0; i < iNumPoints - 1; i++)
            {
                if (cLine.Project(pPoints[iStartIndex + i], pPoints[iStartIndex + i + 1], pt, pt2, out pCross) == -1)
                    continue;
                
                // dMax is reused to hold this crossing's distance from pt2.
                dMax = tPoint3D.Length(pt2, pCross);

                // Insertion sort: the crossing goes before the first stored one that is farther
                // from pt2, at the end if none is, or at the front when it is no farther than the
                // first.
                if (list.Count > 0 && tPoint3D.Length(pt2, (tPoint3D)list[0]) < dMax)
                {
                    bInsert = false;
                    j = 0;
                    k = list.Count;
                    for (; j < k; j++)
                    {
                        if (tPoint3D.Length(pt2, (tPoint3D)list[j]) > dMax)
                        {
                            list.Insert(j, pCross);
                            bInsert = true;
                            break;
                        }
                    }
                    if (!bInsert)
                        list.Add(pCross);
                }
                else
                    list.Insert(0, pCross);               
            }

            // Second pass: measures from pt itself, not from pt2, to find the nearest crossing.
            indexClosestPT = -1;
            dMax = double.MaxValue;
            j = 0;
            k = list.Count;
            for (; j < k; j++)
            {
                if ((dTmp = tPoint3D.Length(pt, (tPoint3D)list[j])) < dMax)
                {
                    dMax = dTmp;
                    indexClosestPT = j;
                }
            }

            return (tPoint3D[])list.ToArray(typeof(tPoint3D));
        }
        public tPoint3D[] GetCrossingPoints(tPoint3D pt, tPoint3D oDirection)
        {
            int i;
            return GetCrossingPoints(m_pPoints, m_iStartIndex, m_iNumPoints, pt, oDirection, out i);
        }
        public tPoint3D[] GetCrossingPoints(tPoint3D pt, tPoint3D oDirection, out int indexClosestPT)
        {
            return GetCrossingPoints(m_pPoints, m_iStartIndex, m_iNumPoints, pt, oDirection, out indexClosestPT);
        }
        /// <summary>
        /// Collects each point where a segment of this part crosses a segment of oGeometry, that is
        /// where cLine.Crossings2D returns 1, in the order found. ArrayList.IndexOf skips points
        /// equal by Equals to one already listed.
        /// </summary>
        public tPoint3D[] GetCrossingPoints(cPart oGeometry)
        {
            int i, iMax;
            int j, iMax1;

            System.Collections.ArrayList list = new System.Collections.ArrayList();

            for (i = m_iStartIndex, iMax = m_iStartIndex + m_iNumPoints - 1; i < iMax; i++)
            {
                tPoint3D pt1 = m_pPoints[i];
                tPoint3D pt2 = m_pPoints[i + 1];

                for (j = oGeometry.m_iStartIndex, iMax1 = oGeometry.m_iStartIndex + oGeometry.m_iNumPoints - 1; j < iMax1; j++)
                {
                    tPoint3D pt3 = oGeometry.m_pPoints[j];
                    tPoint3D pt4 = oGeometry.m_pPoints[j + 1];

                    tPoint3D pt0;
                    tPoint3D pt;

                    int i1 = cLine.Crossings2D(pt1, pt2, pt3, pt4, out pt0, out pt);
                    if (i1 == 1 && list.IndexOf(pt0) == -1)
                        list.Add(pt0);
                }
            }

            return (tPoint3D[])list.ToArray(typeof(tPoint3D));
        }
        /// <summary>
        /// With bNotIsDirection false, pt2 only gives a direction and the ray version is used.
        /// Otherwise the crossings of each segment with pt1–pt2 from cLine.Crossings2D are kept
        /// sorted by squared distance from pt1, and a crossing at the same distance as a stored one
        /// goes after it.
        /// </summary>
        public tPoint3D[] GetCrossingPoints(tPoint3D pt1, tPoint3D pt2, bool bNotIsDirection)
        {
            if (!bNotIsDirection)
                return GetCrossingPoints(pt1, (pt2 - pt1).Normalized());

            int i, imax;
            int j, jmax, ifirstnull;

            System.Collections.ArrayList list = new System.Collections.ArrayList();

            for (i = 0, imax = NumPoints - 1; i < imax; i++)
            {
                tPoint3D pt, pDif;
                if (cLine.Crossings2D(m_pPoints[m_iStartIndex + i], m_pPoints[m_iStartIndex + i + 1], pt1, pt2, out pt, out pDif) != 1)
                    continue;

                double l = tPoint3D.LengthSquared(pt1, pt);

                ifirstnull = -1;
                for (j = 0, jmax = list.Count; j < jmax; j++)
                {
                    if (l < tPoint3D.LengthSquared(pt1, (tPoint3D)list[j]))
                    {
                        ifirstnull = j;
                        break;
                    }
                }
                if (ifirstnull == -1)
                    list.Add(pt);
                else
                    list.Insert(ifirstnull, pt);
            }

            return (tPoint3D[])list.ToArray(typeof(tPoint3D));
        }
        /// <summary>
        /// Uses the line's two points as the pt1–pt2 pair of the segment crossing search.
        /// </summary>
        public tPoint3D[] GetCrossingPoints(cLine oLine)
        {
            return GetCrossingPoints(oLine.pt1, oLine.pt2, true);
        }
        #endregion
    }   
}
