/*
 * Removes spikes from an element's geometry: a vertex that goes out and straight back, so the
 * points on either side of it coincide. ProcessElement closes the rings and scans each part for a
 * point equal to the one two places later, keeping one of the pair and dropping the tip. For
 * polygons it also checks the spikes that straddle the ring's start. Only if something was removed
 * is the geometry rebuilt from the new parts and closed again; a null element or geometry is
 * replaced by null, and the method returns true in every case.
 */
using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    internal class cSpikeFixer : cGpcCleaner.IGpcCleanerModule
    {
        public cSpikeFixer()
        { }

        public override string TypeName
        {
            get { return "Corrector de Picos"; }
        }

        public override Type EditorType
        {
            get { return typeof(cSpikeFixerEditor); }
        }

        public override bool ProcessElement(ref cElement oElement)
        {
            if (oElement != null && oElement.Geometry != null)
            {
                oElement.Geometry.CloseRings();
                int iNumParts = oElement.Geometry.GetSafeNumParts();
                bool bFixed = false;

                System.Collections.Generic.List<cPart> vParts = new System.Collections.Generic.List<cPart>();
                for (int p = 0; p < iNumParts; p++)
                {
                    cPart cActivePart = oElement.Geometry[p];
                    int n = cActivePart.NumPoints;
                    // For a closed part the repeated closing point is left out of n, so the scan
                    // and the copies work on the distinct vertices only.
                    if (cActivePart.IsClosed())
                        n--;
                    for (int k = 0; k < n - 2; k++)
                    {
                        int l = cActivePart.StartIndex + k;
                        tPoint3D A = cActivePart.pElmPoints[l];
                        tPoint3D B = cActivePart.pElmPoints[l + 2];
                        // Equal points k and k+2 make point k+1 a spike tip; points k and k+1 are
                        // dropped and the later copy kept. Example: A,B,A,C with k=0 copies 0
                        // points, then 2 points from index 2, leaving A,C.
                        if (A == B)
                        {
                            bFixed = true;
                            tPoint3D[] points = new tPoint3D[n - 2];
                            Array.Copy(cActivePart.pElmPoints, cActivePart.StartIndex, points, 0, k);
                            Array.Copy(cActivePart.pElmPoints, cActivePart.StartIndex + k + 2, points, k, n - k - 2);
                            n -= 2;
                            cPart cNewPart = new cPart(points, 0, n);
                            // The scan carries on over the shortened part with the reduced n,
                            // since every index is taken relative to StartIndex.
                            cActivePart = cNewPart;
                        }
                    }
                    // A polygon ring wraps around, so spikes at its first or last vertex escape
                    // the linear scan; n > 3 keeps at least two points after a removal.
                    if (oElement.Type == eGeometryTypes.Polygon && n > 3)
                    {
                        /* Check first */
                        int l = cActivePart.StartIndex + n - 1;
                        tPoint3D A = cActivePart.pElmPoints[cActivePart.StartIndex + 1];
                        tPoint3D B = cActivePart.pElmPoints[l];
                        // Point 1 equal to the last distinct point makes point 0 the tip; the copy
                        // keeps points 1 to n-2, dropping point 0 and the last point.
                        if (A == B)
                        {
                            bFixed = true;
                            tPoint3D[] points = new tPoint3D[n - 2];
                            Array.Copy(cActivePart.pElmPoints, cActivePart.StartIndex + 1, points, 0, n - 2);
                            n -= 2;
                            cPart cNewPart = new cPart(points, 0, n);
                            cActivePart = cNewPart;
                        }
                        if (n > 3)
                        {
                            /* Check last */
                            l = cActivePart.StartIndex + n - 2;
                            A = cActivePart.pElmPoints[cActivePart.StartIndex];
                            B = cActivePart.pElmPoints[l];
                            // Point 0 equal to point n-2 makes point n-1 the tip between them; the
                            // copy keeps points 0 to n-3.
                            if (A == B)
                            {
                                bFixed = true;
                                tPoint3D[] points = new tPoint3D[n - 2];
                                Array.Copy(cActivePart.pElmPoints, cActivePart.StartIndex, points, 0, n - 2);
                                n -= 2;
                                cPart cNewPart = new cPart(points, 0, n);
                                cActivePart = cNewPart;
                            }
                        }
                    }
                    /* Add the fixed part */
                    vParts.Add(cActivePart);
                }
                // When no spike was found the original geometry object is left in place.
                if (bFixed)
                {
                    cParts parts = new cParts();
                    foreach (cPart ppart in vParts)
                    {
                        parts.Add(ppart, true);
                    }
                    oElement.Geometry = parts;
                    oElement.Geometry.CloseRings();
                }
            }
            else
            {
                oElement = null;
            }
            return true;
        }
    }
}
