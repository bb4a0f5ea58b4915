/*
 * Models one snap candidate on the map: a map coordinate, its window coordinate, the elements it
 * came from, the snap method, and a distance to the cursor used to rank it. UpdateSnapPoint
 * recomputes MapPoint for perpendicular, direction and closest-to snaps, then calls PrepareAsSnap,
 * which projects the point to window coordinates and stores the distance that IsValidAsSnap reads.
 * Render draws a reversible marker around WndPoint, clipped to a drawable region. The static
 * helpers find the nearest stretch of each context element and keep whichever candidate lies
 * closest to the selector point.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using System.Diagnostics.CodeAnalysis;

namespace LORVETEC.Controls.MapEngine.Extensions {
    /// <summary>
    /// Representa un nodo de snapping
    /// </summary>
    internal class cSnapPoint {
        /// <summary>
        /// Map distance from the selector point, set by PrepareAsSnap; -1 marks a snap that fell
        /// outside the selector rectangle while CheckPriority was on. Its default of 0 counts as
        /// valid until PrepareAsSnap runs.
        /// </summary>
        internal double m_dDistance;
        /// <summary>
        /// Elementos del contexto de la cooredenada de snapping
        /// </summary>
        public cElements CtxElements;
        /// <summary>
        /// Tipo de snap
        /// </summary>
        public eSnapMethodTypes SnapType = eSnapMethodTypes.None;
        /// <summary>
        /// Coordenada de ventana Windows
        /// </summary>
        public Point WndPoint = Point.Empty;
        /// <summary>
        /// Coordenada geográfica
        /// </summary>
        public tPoint3D MapPoint = tPoint3D.Empty;
        /// <summary>
        /// Determinamos si eliminamos o no snaps peores
        /// </summary>
        public bool CheckPriority = true;

        public cSnapPoint () { }
        /// <summary>
        /// WndPoint stays empty here, so PrepareAsSnap will derive it from MapPoint.
        /// </summary>
        public cSnapPoint (tPoint3D pt, cElements oCtxElements, eSnapMethodTypes eSnapMethod, bool bCheckPriority) {
            this.MapPoint = pt;
            this.CtxElements = oCtxElements;
            this.SnapType = eSnapMethod;
            this.CheckPriority = bCheckPriority;
        }
        /// <summary>
        /// Equality looks only at SnapType and at MapPoint within the tolerance of CmpDp3dTol;
        /// context elements, window point and distance are ignored. Render relies on this to
        /// recognise the selected node.
        /// </summary>
        public override bool Equals (object Object) {
            if (Object == null) return false;
            if (!ClassHelper.IsDerivedOfType (Object, typeof (cSnapPoint))) return false;
            cSnapPoint other = (cSnapPoint)Object;
            return ((SnapType == other.SnapType) && (tPoint3D.CmpDp3dTol (MapPoint, other.MapPoint)));
        }
        public override int GetHashCode () { return base.GetHashCode (); }
        /// <summary>
        /// Each block applies to one SnapType, so at most one runs per call. A found point replaces
        /// MapPoint and resets WndPoint to empty, which forces PrepareAsSnap to reproject it.
        /// </summary>
        internal void UpdateSnapPoint (cMapWndCtrl oMapCtrl, cAutoSnapper oSnapperCtrl, cSnapHandler oSnapHandler, tPoint3D oSelectorPt, Rectangle oSelectorHIS) {
            if ((CtxElements != null) && (SnapType == eSnapMethodTypes.PerpendicularFrom) && (oSnapHandler.TrackingElement != null) && (oSnapHandler.TrackingElement.Geometry.pPoints != null)) {
                cElement pTrkElem = oSnapHandler.TrackingElement;
                // The reference point is the last vertex of the geometry being tracked, at index
                // NumPoints - 1.
                tPoint3D pLastPt = pTrkElem.Geometry.pPoints[pTrkElem.Geometry.NumPoints - 1];
                tPoint3D pBestSnapPt = CalculateBestPerpendicular (pLastPt, eSearchingClosestModes.ProjectTo, oSelectorPt, CtxElements, oMapCtrl.Camera.Forced2D);
                // A dummy result means no context element gave a stretch; MapPoint, WndPoint and
                // the distance are then left as they were.
                if (!pBestSnapPt.IsDummy ()) {
                    this.MapPoint = pBestSnapPt;
                    this.WndPoint = Point.Empty;
                    PrepareAsSnap (oMapCtrl, oSelectorPt, oSelectorHIS);
                }
            }
            if ((CtxElements != null) && (SnapType == eSnapMethodTypes.DirectionFrom) && (oSnapHandler.TrackingElement != null) && (oSnapHandler.TrackingElement.Geometry.pPoints != null)) {
                cElement pTrkElem = oSnapHandler.TrackingElement;
                tPoint3D pLastPt = pTrkElem.Geometry.pPoints[pTrkElem.Geometry.NumPoints - 1];
                tPoint3D pBestSnapPt = CalculateBestDirected (pLastPt, eSearchingClosestModes.ProjectTo, oSelectorPt, CtxElements, oMapCtrl.Camera.Forced2D);
                if (!pBestSnapPt.IsDummy ()) {
                    this.MapPoint = pBestSnapPt;
                    this.WndPoint = Point.Empty;
                    PrepareAsSnap (oMapCtrl, oSelectorPt, oSelectorHIS);
                }
            }
            if ((CtxElements != null) && (SnapType == eSnapMethodTypes.ClosestTo)) {
                tPoint3D pVtx1, pVtx2;
                // Only the first context element is searched, with the 2D variant when the camera
                // is forced to 2D.
                bool bFound = oMapCtrl.Camera.Forced2D ? CtxElements[0].Geometry.GetClosestStretch2D (oSelectorPt, eSearchingClosestModes.ProjectTo, out pVtx1, out pVtx2) : CtxElements[0].Geometry.GetClosestStretch (oSelectorPt, eSearchingClosestModes.ProjectTo, out pVtx1, out pVtx2);
                if (bFound) {
                    // Projects the selector point onto the found stretch, writing the result
                    // straight into MapPoint.
                    cLine.ProjectToVector (pVtx1, pVtx2, oSelectorPt, out this.MapPoint);
                    this.WndPoint = Point.Empty;
                    PrepareAsSnap (oMapCtrl, oSelectorPt, oSelectorHIS);
                }
            }
        }
        /// <summary>
        /// Returns whether the snap is usable. With CheckPriority the window point must lie inside
        /// oSelectorHIS, e.g. WndPoint (10,10) against rectangle (0,0,8,8) gives -1 and false;
        /// without it any distance is accepted.
        /// </summary>
        internal bool PrepareAsSnap (cMapWndCtrl oMapCtrl, tPoint3D oSelectorPt, Rectangle oSelectorHIS) {
            // Point.Empty serves as the "not yet projected" marker.
            if (this.WndPoint == Point.Empty) {
                this.WndPoint = oMapCtrl.ToWndPoint (this.MapPoint);
            }
            if (CheckPriority) this.m_dDistance = oSelectorHIS.Contains (this.WndPoint) ? tPoint3D.Length (this.MapPoint, oSelectorPt) : -1;
            else this.m_dDistance = tPoint3D.Length (this.MapPoint, oSelectorPt);
            return (this.m_dDistance >= 0);
        }
        internal bool IsValidAsSnap => this.m_dDistance >= 0;
        /// <summary>
        /// Half-size of the marker in pixels; 4 gives an 8 by 8 frame.
        /// </summary>
        private static int ms_iCXY = 4;

        /// <summary>
        /// Returns early when the clipped frame is empty, and hides ClosestTo snaps during auto
        /// tracking unless ClosestTo is among the engine's SnapMethod flags. Each mark is drawn
        /// first in black and then in the frame colour; the selected node uses red. Because the
        /// drawing is reversible, the same call with the same state undoes the marks.
        /// </summary>
        public void Render (cMapWndCtrl oMapCtrl, Rectangle oDrawableRgn, cSnapPoint oSelectedNode) {
            Rectangle oFrame = this.GetDrawableFrame (oMapCtrl, oDrawableRgn);
            if (oFrame == Rectangle.Empty) return;
            if ((oMapCtrl.DrawingEngine.AutoTracking) && (SnapType == eSnapMethodTypes.ClosestTo) && ((oMapCtrl.DrawingEngine.SnapMethod & eSnapMethodTypes.ClosestTo) == 0)) return;
            Color oFrameColor = (this.Equals (oSelectedNode)) ? Color.Red : cSnapHandler.SnapColor;
            switch (this.SnapType) {
            // None and unknown types draw a thick frame, the five geometric types a cross.
            case eSnapMethodTypes.None: {
                ControlPaint.DrawReversibleFrame (oFrame, Color.Black, FrameStyle.Thick);
                ControlPaint.DrawReversibleFrame (oFrame, oFrameColor, FrameStyle.Thick);
                break;
            }
            case eSnapMethodTypes.ClosestTo:
            case eSnapMethodTypes.MiddleVertex:
            case eSnapMethodTypes.Intersection:
            case eSnapMethodTypes.PerpendicularFrom:
            case eSnapMethodTypes.DirectionFrom: {
                cSnapHandler.DrawReversibleCross (oFrame, Color.Black, true);
                cSnapHandler.DrawReversibleCross (oFrame, oFrameColor, true);
                break;
            }
            default: {
                ControlPaint.DrawReversibleFrame (oFrame, Color.Black, FrameStyle.Thick);
                ControlPaint.DrawReversibleFrame (oFrame, oFrameColor, FrameStyle.Thick);
                break;
            }
            }
        }
        /// <summary>
        /// Reversible drawing works in screen coordinates, hence PointToScreen. For a screen point
        /// (100,50) the frame is (96,46,8,8) before clipping; Intersect leaves Rectangle.Empty when
        /// it misses the region.
        /// </summary>
        private Rectangle GetDrawableFrame (cMapWndCtrl oMapCtrl, Rectangle oDrawableRgn) {
            Point oScreenPt = oMapCtrl.PointToScreen (this.WndPoint);
            Rectangle oFrame = new Rectangle (oScreenPt.X - ms_iCXY, oScreenPt.Y - ms_iCXY, 2 * ms_iCXY, 2 * ms_iCXY);
            oFrame.Intersect (oDrawableRgn);
            return oFrame;
        }
        /// <summary>
        /// All outputs start as dummy points. The result is the closest stretch (start, end). If pt
        /// is the start vertex and a previous vertex exists, the triple shifts to (previous, start,
        /// end). If pt is the end vertex and a next vertex exists, that vertex becomes the third
        /// output. Otherwise the third output stays dummy. Returns false when the geometry has no
        /// stretch.
        /// </summary>
        private static bool GetBothClosestStretch (tPoint3D pt, eSearchingClosestModes eClosestMode, cElement oElement, bool bForced2D, out tPoint3D pVtx1, out tPoint3D pVtx2, out tPoint3D pVtx3) {
            pVtx1 = pVtx2 = pVtx3 = new tPoint3D (true);
            tPoint3D pMinVtx1, pMaxVtx1;
            int iBegPointIdx1, iEndPointIdx1;
            cPart pPart;
            bool bFound = bForced2D ? oElement.Geometry.GetClosestStretch2D (pt, eClosestMode, out pPart, out pMinVtx1, out iBegPointIdx1, out pMaxVtx1, out iEndPointIdx1) : oElement.Geometry.GetClosestStretch (pt, eClosestMode, out pPart, out pMinVtx1, out iBegPointIdx1, out pMaxVtx1, out iEndPointIdx1);
            if (!bFound) return false;
            pVtx1 = pMinVtx1;
            pVtx2 = pMaxVtx1;
            if (pMinVtx1 == pt) {
                if (iBegPointIdx1 > 0) {
                    pVtx3 = pVtx2;
                    pVtx2 = pVtx1;
                    // Vertex indexes are relative to the part, so StartIndex is added to reach the
                    // element's point array.
                    pVtx1 = pPart.pElmPoints[pPart.StartIndex + iBegPointIdx1 - 1];
                }
            } else if ((pMaxVtx1 == pt) && (iEndPointIdx1 < pPart.NumPoints - 1)) pVtx3 = pPart.pElmPoints[pPart.StartIndex + iEndPointIdx1 + 1];
            return true;
        }
        /// <summary>
        /// Returns the nearest candidate to oSelectorPt over all elements, or a dummy point when no
        /// element has a stretch.
        /// </summary>
        public static tPoint3D CalculateBestPerpendicular (tPoint3D pt, eSearchingClosestModes eClosestMode, tPoint3D oSelectorPt, cElements oElements, bool bForced2D) {
            tPoint3D pBestPt = new tPoint3D (true), pBasePt, pVtx1, pVtx2, pPrjPt;
            foreach (cElement oElement in (ArrayList)oElements) {
                if (!GetBothClosestStretch (pt, eClosestMode, oElement, bForced2D, out pBasePt, out pVtx1, out pVtx2)) continue;
                pPrjPt = CalculateBestPerpendicular (pt, oSelectorPt, pBasePt, pVtx1, pVtx2);
                if (!pPrjPt.IsDummy ()) {
                    if (pBestPt.IsDummy ()) pBestPt = pPrjPt;
                    else if (tPoint3D.Length (pPrjPt, oSelectorPt) < tPoint3D.Length (pBestPt, oSelectorPt)) pBestPt = pPrjPt;
                }
            }
            return pBestPt;
        }
        /// <summary>
        /// Uses the value ProjectToVector returns for the selector as a length. The stretch
        /// direction is rotated 90 degrees about Z, and the base point is offset by that length on
        /// both sides; the side nearer the selector wins. For stretch (0,0)-(10,0), base (5,0) and
        /// a length of 3, the candidates are (5,3) and (5,-3), and selector (4,2) picks (5,3). With
        /// a third vertex the adjacent stretch is tried the same way, and the overall nearest is
        /// kept.
        /// </summary>
        private static tPoint3D CalculateBestPerpendicular (tPoint3D oBasePt, tPoint3D oSelectorPt, tPoint3D oVtx1, tPoint3D oVtx2, tPoint3D oVtx3) {
            tPoint3D pPrjPt, pLinearDir, pPlus90Pt, pMinus90Pt;
            tPoint3D pBestPt = new tPoint3D (true);
            double dDistance = cLine.ProjectToVector (oVtx1, oVtx2, oSelectorPt, out pPrjPt);
            pLinearDir = oVtx2 - oVtx1;
            pLinearDir.Normalize ();
            pLinearDir = pLinearDir.Rotate ((Math.PI / 2), tPoint3D.AxisZ);
            pPlus90Pt = oBasePt + pLinearDir.ToLength (dDistance);
            pMinus90Pt = oBasePt + pLinearDir.Negative ().ToLength (dDistance);
            if (tPoint3D.Length (pMinus90Pt, oSelectorPt) < tPoint3D.Length (pPlus90Pt, oSelectorPt)) pBestPt = pMinus90Pt;
            else pBestPt = pPlus90Pt;
            if (oVtx3.IsDummy ()) return pBestPt;
            dDistance = cLine.ProjectToVector (oVtx2, oVtx3, oSelectorPt, out pPrjPt);
            pLinearDir = oVtx3 - oVtx2;
            pLinearDir.Normalize ();
            pLinearDir = pLinearDir.Rotate ((Math.PI / 2), tPoint3D.AxisZ);
            pPlus90Pt = oBasePt + pLinearDir.ToLength (dDistance);
            pMinus90Pt = oBasePt + pLinearDir.Negative ().ToLength (dDistance);
            // pPlus90Pt is reused to hold the winner for the second stretch.
            if (tPoint3D.Length (pMinus90Pt, oSelectorPt) < tPoint3D.Length (pPlus90Pt, oSelectorPt)) pPlus90Pt = pMinus90Pt;
            if (tPoint3D.Length (pPlus90Pt, oSelectorPt) < tPoint3D.Length (pBestPt, oSelectorPt)) pBestPt = pPlus90Pt;
            return pBestPt;
        }
        /// <summary>
        /// Same selection loop as CalculateBestPerpendicular, with directed candidates.
        /// </summary>
        public static tPoint3D CalculateBestDirected (tPoint3D pt, eSearchingClosestModes eClosestMode, tPoint3D oSelectorPt, cElements oElements, bool bForced2D) {
            tPoint3D pBestPt = new tPoint3D (true), pBasePt, pVtx1, pVtx2, pPrjPt;
            foreach (cElement oElement in (ArrayList)oElements) {
                if (!GetBothClosestStretch (pt, eClosestMode, oElement, bForced2D, out pBasePt, out pVtx1, out pVtx2)) continue;
                pPrjPt = CalculateBestDirected (pt, oSelectorPt, pBasePt, pVtx1, pVtx2);
                if (!pPrjPt.IsDummy ()) {
                    if (pBestPt.IsDummy ()) pBestPt = pPrjPt;
                    else if (tPoint3D.Length (pPrjPt, oSelectorPt) < tPoint3D.Length (pBestPt, oSelectorPt)) pBestPt = pPrjPt;
                }
            }
            return pBestPt;
        }
        /// <summary>
        /// Extends the stretch past each end along its own direction by the selector's distance to
        /// that end. For vertices (0,0) and (10,0) and selector (14,3), the end distance is 5,
        /// giving (15,0); the start distance is about 14.32, giving about (-14.32,0). (15,0) is
        /// nearer the selector and wins.
        /// </summary>
        private static tPoint3D CalculateBestDirected (tPoint3D oBasePt, tPoint3D oSelectorPt, tPoint3D oVtx1, tPoint3D oVtx2, tPoint3D oVtx3) {
            tPoint3D pFirPt, pSecPt;
            tPoint3D oBestPt = new tPoint3D (true);
            double dDist1 = tPoint3D.Length (oVtx1, oSelectorPt);
            double dDist2 = tPoint3D.Length (oVtx2, oSelectorPt);
            pSecPt = oVtx2 - oVtx1;
            pSecPt = oVtx2 + pSecPt.ToLength (dDist2);
            pFirPt = oVtx1 - oVtx2;
            pFirPt = oVtx1 + pFirPt.ToLength (dDist1);
            if (tPoint3D.Length (pFirPt, oSelectorPt) < tPoint3D.Length (pSecPt, oSelectorPt)) oBestPt = pFirPt;
            else oBestPt = pSecPt;
            // With a third vertex, the neighbouring stretch is extended at both ends the same way,
            // and the overall nearest candidate is kept.
            if (oVtx3.IsDummy ()) return oBestPt;
            double dDist3 = tPoint3D.Length (oVtx3, oSelectorPt);
            pSecPt = oVtx2 - oVtx3;
            pSecPt = oVtx2 + pSecPt.ToLength (dDist2);
            pFirPt = oVtx3 - oVtx2;
            pFirPt = oVtx3 + pFirPt.ToLength (dDist3);
            if (tPoint3D.Length (pFirPt, oSelectorPt) < tPoint3D.Length (pSecPt, oSelectorPt)) pSecPt = pFirPt;
            if (tPoint3D.Length (pSecPt, oSelectorPt) < tPoint3D.Length (oBestPt, oSelectorPt)) oBestPt = pSecPt;
            return oBestPt;
        }
    }
}
