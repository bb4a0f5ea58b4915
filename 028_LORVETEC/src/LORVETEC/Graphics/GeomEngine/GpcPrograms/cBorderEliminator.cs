/*
 * Reorders the candidate recipients of a parcel by how much boundary each one shares with the
 * selected element, longest first or shortest first depending on Mode. For each candidate,
 * GetCommonBorders walks the selected element's non-CCW parts point by point and marks runs of
 * points that lie on a candidate part's segments. It records each run as a start/end index pair.
 * GetStretchLenghts then sums the segment lengths along each run, wrapping around the ring when a
 * run crosses the part's first point. The longest run becomes the candidate's sort key, and no
 * candidate is removed.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{

    internal class cBorderEliminator : cGPCEliminator.IGPCEliminator
    {
        internal enum eBorderEliminatorMode
        {
            LongestBorder,
            ShortestBorder
        };

        /// <summary>
        /// Defaults to LongestBorder, so a newly built eliminator puts the candidate with the
        /// longest shared run first.
        /// </summary>
        private eBorderEliminatorMode m_mode = eBorderEliminatorMode.LongestBorder;

        public cBorderEliminator()
        {
        }

       
        public eBorderEliminatorMode Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
            }
        }

        public override string Name
        {
            get
            {
                return "Borde";
            }
        }

        internal override Type EditorType
        {
            get
            {
                return typeof(cBorderEliminatorEditor);
            }
        }

        public override bool ProcessParcel(cElement oSelected, ref cElements oRecipientCandidates)
        {
            // Each wrapper computes its border length once, in its constructor, so the comparison
            // below reads a cached value instead of redoing the geometry on every comparison.
            List<cElementSorterElement> toBeSorted = new List<cElementSorterElement>();
            for (int i = 0; i < oRecipientCandidates.Count; i++)
            {
                toBeSorted.Add(new cElementSorterElement(oRecipientCandidates[i], oSelected));
            }
            toBeSorted.Sort(delegate(cElementSorterElement o1, cElementSorterElement o2)
            {
                double d1 = o1.m_border;
                double d2 = o2.m_border;
                // Sorts ascending for ShortestBorder and descending for LongestBorder, and any
                // other mode value treats all candidates as equal. List.Sort is not stable, so
                // candidates with equal lengths keep no guaranteed relative order.
                if (m_mode == eBorderEliminatorMode.ShortestBorder)
                {
                    if (d1 < d2) 
                        return -1;
                    else if (d1 > d2) 
                        return 1;
                    else 
                        return 0;
                }
                else if (m_mode == eBorderEliminatorMode.LongestBorder)
                {
                    if (d1 > d2) 
                        return -1;
                    else if (d1 < d2) 
                        return 1;
                    else 
                        return 0;
                }
                else 
                    return 0;
            });

            // The ref parameter receives a new collection that holds every original candidate, now
            // in sorted order.
            oRecipientCandidates = new cElements();
            for (int i = 0; i < toBeSorted.Count; i++)
            {
                oRecipientCandidates.Add(toBeSorted[i].m_oElement);
            }

            return false;
        }

        private class cElementSorterElement
        {
            public double m_border;
            public cElement m_oElement;
           
            public cElementSorterElement(cElement oElement, cElement oSelected)
            {
                m_oElement = oElement;
                // The length is measured along oSelected rather than along the candidate, because
                // the selected element is passed as the first argument.
                m_border = GetLongestCommonBorderLenght(oSelected, oElement);
            }
        }

        //Obtiene los indices de los puntos donde oPart1 comparte borde con oPart2
        //agrupados de dos en dos de la forma:
        //Indice del primer punto del tramo común (idxStartStretch) - Indice del último punto del tramo común (idxEndStretch)
        internal static List<int> GetCommonBorders(cPart oPart1, cPart oPart2)
        {
            int nPart1Points = oPart1.NumPoints;
            int nPart2Points = oPart2.NumPoints;


            //Se recorren los puntos de oPart1 comprobándolos contra el borde de oPart2.
            cPart oOuterPart = oPart1;
            cPart oInnerPart = oPart2;

            int nPoints = oOuterPart.NumPoints;


            List<int> lCoordenates = new List<int>();
            bool bInsideBorder = false;
            int nStartIndex = 0;
            int nEndIndex = 0;
            int nStretchLength = 0;
            // Indices are absolute positions in pElmPoints, offset by the part's StartIndex. A run
            // is kept only when it has at least two consecutive on-border points, so a single
            // touching vertex is dropped. nEndIndex is set only from the second point of a run
            // onward, which the length check guarantees has happened.
            for (int i = 0; i < nPoints; i++)
            {
                int nPointIndex = i + oOuterPart.StartIndex;

                bool bInside = (oInnerPart.IsPointIn(oOuterPart.pElmPoints[nPointIndex]) == cGPCEliminator.CNS_DENTRO);
                bool bInBorder = IsPointInBorder(oInnerPart, oOuterPart.pElmPoints[nPointIndex]);
                if (bInBorder)
                {
                    if (!bInsideBorder)
                    {
                        bInsideBorder = true;
                        nStartIndex = nPointIndex;
                        nStretchLength++;
                    }
                    else
                    {
                        nEndIndex = nPointIndex;
                        nStretchLength++;
                    }
                }
                else
                {
                    if (bInsideBorder)
                    {
                        if (nStretchLength > 1)
                        {
                            lCoordenates.Add(nStartIndex);
                            lCoordenates.Add(nEndIndex);
                        }
                        bInsideBorder = false;
                        nStretchLength = 0;
                    }
                }
            }

            // Closes a run that is still open at the part's last point.
            if (bInsideBorder)
            {
                if (nStretchLength > 1)
                {
                    lCoordenates.Add(nStartIndex);
                    lCoordenates.Add(nEndIndex);
                }
            }

            //Tratamiento del caso de inicio/final.
            if (lCoordenates.Count > 3 && lCoordenates[0] == oOuterPart.StartIndex && lCoordenates[lCoordenates.Count - 1] == oOuterPart.StartIndex + nPoints - 1)
            {
                // When the first run starts at the part's first point and the last run ends at its
                // last point, the two are really one run crossing the seam. For example, with
                // StartIndex 10 and six points, {10,11,14,15} becomes {14,11}, so from here on a
                // start index can be greater than its end index.
                lCoordenates[0] = lCoordenates[lCoordenates.Count - 2];
                lCoordenates.RemoveRange(lCoordenates.Count - 2, 2);
            }
            return lCoordenates;

        }

        //Del resultado de GetCommonBorders, obtiene la longitud de cada tramo en un vector respetando el orden.
        internal static List<Double> GetStretchLenghts(cPart oPart1, List<int> lStretches)
        {
            List<Double> lLenghts = new List<double>();


            for (int i = 0; i < lStretches.Count; i += 2)
            {
                double dStretchLenght = 0.0;
                int nStartIndex = lStretches[i];
                int nEndIndex = lStretches[i + 1];
                int nPartEnd = oPart1.StartIndex + oPart1.NumPoints - 1;
                // Steps forward from start to end and jumps from the part's last point back to
                // StartIndex. For the pair {14,11} on points 10..15 it adds segments 14-15, 15-10
                // and 10-11. When start equals end, nothing is added.
                for (int j = nStartIndex; j != nEndIndex; j = (j < nPartEnd) ? j + 1 : oPart1.StartIndex)
                {
                    int nNext = (j < nPartEnd) ? j + 1 : oPart1.StartIndex;
                    dStretchLenght += (oPart1.pElmPoints[j] - oPart1.pElmPoints[nNext]).Length();
                }
                lLenghts.Add(dStretchLenght);
            }

            return lLenghts;
        }


        internal static List<int> GetCommonBorders(cElement oElm1, cElement oElm2)
        {
            List<int> lCoordenates = new List<int>();

            for (int i = 0; i < oElm1.Geometry.GetSafeNumParts(); i++)
            {
                cPart part1 = oElm1.Geometry[i];
                // Only parts for which IsCCW returns false are compared, on both elements. Pairs
                // from every combination of such parts are concatenated, so the list length is
                // always even.
                if (!part1.IsCCW())
                {
                    for (int j = 0; j < oElm2.Geometry.GetSafeNumParts(); j++)
                    {
                        cPart part2 = oElm2.Geometry[j];
                        if (!part2.IsCCW())
                        {
                            List<int> lCoord = GetCommonBorders(part1, part2);
                            lCoordenates.AddRange(lCoord);
                        }
                    }
                }

            }
            return lCoordenates;
        }
        internal static List<Double> GetStretchLenghts(cElement oElement, List<int> lStretches)
        {
            List<Double> lLenghts = new List<double>();


            for (int i = 0; i < lStretches.Count; i += 2)
            {
                double dStretchLenght = 0.0;
                int nStartIndex = lStretches[i];
                int nEndIndex = lStretches[i + 1];
                // Sums segments over the element's whole point array. For a wrapped pair, where
                // the end is below the start, this adds nothing and the loop below supplies the
                // length.
                for (int j = nStartIndex; j < nEndIndex; j++)
                {
                    dStretchLenght += (oElement.Geometry.pPoints[j] - oElement.Geometry.pPoints[j + 1]).Length();
                }
                // A stretch that wraps past the end of its part is measured within that part.
                for (int p = 0; nEndIndex < nStartIndex && p < oElement.Geometry.GetSafeNumParts(); p++)
                {
                    cPart oPart = oElement.Geometry[p];
                    // Finds the part whose index range contains the start index and remeasures
                    // just this pair with the part-level overload, which knows where to wrap.
                    if (nStartIndex >= oPart.StartIndex && nStartIndex < oPart.StartIndex + oPart.NumPoints)
                        dStretchLenght = GetStretchLenghts(oPart, lStretches.GetRange(i, 2))[0];
                }
                lLenghts.Add(dStretchLenght);
            }

            return lLenghts;
        }
        private static Double GetLongestCommonBorderLenght(cElement oElm1, cElement oElm2)
        {
            Double dLongestBorder = 0;
            List<int> lStretches = GetCommonBorders(oElm1, oElm2);
            List<Double> lBorders = GetStretchLenghts(oElm1, lStretches);

            // Sorted ascending, so the last entry is the longest run. With no shared run the
            // result stays 0.
            if (lBorders != null && lBorders.Count > 0)
            {
                lBorders.Sort();
                dLongestBorder = lBorders[lBorders.Count - 1];
            }
            return dLongestBorder;
        }
        internal static bool IsPointInBorder(cPart oPart, tPoint3D oPoint)
        {
            cLine oTmpLine = new cLine();
            int nCouningPoints = 0;
            int idx = oPart.StartIndex;
            // Tests the NumPoints - 1 segments that join consecutive stored points of the part,
            // and a PointInSegment result above zero counts as lying on the border. A part with
            // fewer than two points never matches.
            while (nCouningPoints < oPart.NumPoints - 1)
            {
                oTmpLine.pt1 = oPart.pElmPoints[idx];
                oTmpLine.pt2 = oPart.pElmPoints[idx + 1];
                if (oTmpLine.PointInSegment(oPoint) > 0)
                {
                    return true;
                }
                nCouningPoints++;
                idx = idx + 1;
            }

            return false;
        }

    }
}
