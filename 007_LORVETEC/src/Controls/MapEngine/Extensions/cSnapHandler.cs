/*
 * Finds and chooses the map point the cursor should snap to. ProcessSnapRegion takes the cursor's
 * window position and map point. When the cursor leaves a 20-pixel square, it queries nearby
 * elements, raises OnSnappedElements, and lets ProcessElement fill SnapPoints with candidates for
 * each requested snap flag. When the cursor leaves a second square of the same size, it filters
 * and sorts those candidates and stores the winner in Selected. Render, RenderReversible and
 * SelectNext draw, erase and cycle the candidates, sharing Selected and SnapPoints with
 * ProcessSnapRegion. The static helpers draw an invertible cross and find the nearest crossing
 * between element segments.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	internal class cSnapHandler
	{
		#region _cComparerPtByPriority : class

		/// <summary>
		/// Orders candidates so the first after sorting is the one selected; a point with
		/// CheckPriority false goes before one with it true, otherwise the nearer distance wins.
		/// Example: A at distance 5 without priority and B at 2 with priority gives A first.
		/// </summary>
		private class _cComparerPtByPriority : IComparer
		{
			public int Compare(Object oSnap_1, Object oSnap_2)
			{
				cSnapPoint snapA    = (cSnapPoint)oSnap_1;
				cSnapPoint snapB    = (cSnapPoint)oSnap_2;

				// Distances within 0.001 compare equal before priority is looked at, so such a
				// pair keeps no defined order.
				if(Math.Abs(snapA.m_dDistance - snapB.m_dDistance) <= 0.001)   return  0;
				if(!snapA.CheckPriority && snapB.CheckPriority)               return -1;
				if(!snapB.CheckPriority && snapA.CheckPriority)               return  1;
				else return snapA.m_dDistance < snapB.m_dDistance ? -1 : 1;
			}
		}

		#endregion



		#region {Fields}

		public delegate void    SnappedElementsEventHandler(cElements oSnappedElements);
		/// <summary>
		/// Raised on each new element query with the found elements, or null when none; the same
		/// collection is cleared once ProcessElement has run over it, so a handler keeping the
		/// reference sees it empty.
		/// </summary>
		public event    SnappedElementsEventHandler OnSnappedElements;

		public static   System.Drawing.Color    SnapColor       = Color.GreenYellow;
		private _cComparerPtByPriority          m_oComparer     = new _cComparerPtByPriority();
		/// <summary>
		/// Square around the cursor where the last element query ran; while the cursor stays
		/// inside, candidates are reused. Empty forces a new query.
		/// </summary>
		private Rectangle                       m_oRectPOI      = Rectangle.Empty;
		/// <summary>
		/// Square that decides when Selected is picked again; reset to Empty on every new query so
		/// the choice is redone.
		/// </summary>
		private Rectangle                       m_oRectHIS      = Rectangle.Empty;

		/// <summary>
		/// When set, its last vertex is the origin for PerpendicularTo, PerpendicularFrom and
		/// DirectionFrom candidates, and it is processed before the queried elements.
		/// </summary>
		public  cElement                        TrackingElement;
		/// <summary>
		/// Half side of both squares in pixels: cursor at (100,50) yields Rectangle(90,40,20,20),
		/// which contains x from 90 to 109.
		/// </summary>
		private int                             m_iSizePOI      = 10;
		// Los snaps sobre entidades (todos los que miran los elementos cercanos).
		private const eSnapMethodTypes          BaseEntity      = eSnapMethodTypes.FinalVertex | eSnapMethodTypes.MiddleVertex | eSnapMethodTypes.Centroid | eSnapMethodTypes.ClosestTo | eSnapMethodTypes.Intersection | eSnapMethodTypes.PerpendicularTo | eSnapMethodTypes.PerpendicularFrom | eSnapMethodTypes.DirectionFrom;
		/// <summary>
		/// Best candidate or null; its presence is ProcessSnapRegion's result and SelectNext moves
		/// it.
		/// </summary>
		public  cSnapPoint                      Selected        = null;
		public  cSnapPoints                     SnapPoints      = new cSnapPoints();

		#endregion

		#region {Methods}

		public cSnapHandler()
		{
		}

		//-----

		public bool ProcessSnapRegion(cMapWndCtrl oMapCtrl, cAutoSnapper oSnapperCtrl, eSnapMethodTypes eSnapMethod, tPoint3D oSelectorPt, int x, int y)
		{
			// Cached candidates are dropped when the requested method differs from the engine's
			// current one, unless it is None or holds every BaseEntity flag; then the cache lives
			// until the cursor leaves the square.
			if(oMapCtrl.DrawingEngine != null && oMapCtrl.DrawingEngine.SnapMethod != eSnapMethod && eSnapMethod != eSnapMethodTypes.None && (eSnapMethod & BaseEntity) != BaseEntity)
				this.ResetSnapRegion();

			if(this.m_oRectPOI == Rectangle.Empty || !this.m_oRectPOI.Contains(x,y))
			{
				this.m_oRectPOI  = new Rectangle(x - this.m_iSizePOI, y - this.m_iSizePOI, 2*this.m_iSizePOI, 2*this.m_iSizePOI);
				this.m_oRectHIS   = Rectangle.Empty;

				object[]                     oEnts  = oSnapperCtrl.GetCurrentSnapperEntities();
				// Elements from the current snapper sources inside the square; null or empty
				// recordsets are skipped, and allcolls stays null when nothing is found.
				IMemRecordset[] records = oMapCtrl.SelectElements(oEnts, this.m_oRectPOI);
				cElements          allcolls = null;

				foreach(IMemRecordset oRS in records)
				{
					if(oRS == null || oRS.GetRecordCount() <= 0) continue;
					if(allcolls == null) allcolls = new cElements();
					allcolls.AddRange(oRS.GetElements());
				}

				// Old candidates and selection are discarded before rebuilding, so Selected never
				// refers to a candidate of an earlier query.
				this.Selected = null;
				this.SnapPoints.Clear();

				bool bForced2D = oMapCtrl.Camera.Forced2D; 

				if(OnSnappedElements != null) OnSnappedElements(allcolls);

				// The tracking element goes first, with the queried elements as context, so its
				// points win the redundancy check against coinciding points of other elements.
				if(this.TrackingElement != null)
					this.ProcessElement(oMapCtrl, oSnapperCtrl, bForced2D, this.TrackingElement, allcolls, oSelectorPt, eSnapMethod, ref this.SnapPoints);

				{
					int i,to;

					if(allcolls != null)
					{
						for(i=0, to=allcolls.Count; i<to; i++)
							this.ProcessElement(oMapCtrl, oSnapperCtrl, bForced2D, allcolls[i], allcolls, oSelectorPt, eSnapMethod, ref this.SnapPoints);

						allcolls.Clear();
					}
				}
			}

			{
				cSnapPoint[] hotSNAPs;

				// Re-pick only when the cursor leaves the selection square; inside it, candidates
				// are just refreshed and Selected is kept.
				if(this.m_oRectHIS == Rectangle.Empty || !this.m_oRectHIS.Contains(x,y))
				{
					this.m_oRectHIS  = new Rectangle(x - this.m_iSizePOI, y - this.m_iSizePOI, 2*this.m_iSizePOI, 2*this.m_iSizePOI);

					// With no candidates Selected keeps its value, which is null after a new
					// query.
					if(this.SnapPoints.Count > 0)
					{
						// Keeps the candidates accepted for this cursor, then sorts them with the
						// priority comparer and takes the first.
						hotSNAPs  = this.SnapPoints.GetValidSnapPoints(oMapCtrl, oSelectorPt, this.m_oRectHIS);

						if(hotSNAPs != null && hotSNAPs.GetLength(0) > 0)
						{
							Array.Sort(hotSNAPs, this.m_oComparer);
							this.Selected = hotSNAPs[0];
						}
						else
							this.Selected = null;
					}
				}
				else
				{
					if(this.SnapPoints.Count > 0)
						this.SnapPoints.UpdateSnapPoints(oMapCtrl, oSnapperCtrl, this, oSelectorPt, this.m_oRectHIS);
				}

				return (this.Selected != null);
			}

		}

		/// <summary>
		/// Makes the next ProcessSnapRegion run a new query, which also resets m_oRectHIS; the
		/// render buffer is cleared without erasing, so RenderReversible belongs first if points
		/// are on screen.
		/// </summary>
		public void ResetSnapRegion()
		{
			this.m_oRectPOI = Rectangle.Empty;
			this.SnapPoints.Clear();
			this.Selected = null;
		}

		//-----

		public void SelectNext(cMapWndCtrl oMapCtrl)
		{
			// Cycles through the points last drawn by Render, wrapping: with three drawn and the
			// third selected, the first is chosen. Fewer than two drawn points leave Selected as
			// is.
			ArrayList oRDR = this.SnapPoints.ReversiblePoints;
			if(oRDR.Count <= 1) return;

			cSnapPoint oNext = null;
			if(this.Selected != null)
			{
				for(int i=0, to=oRDR.Count; i<to; i++)
				{
					if(this.Selected.Equals(oRDR[i]))
					{
						oNext = (cSnapPoint)oRDR[i+1 >= to ? 0 : i+1];
						break;
					}
				}
			}
			// When Selected is null or not among the drawn points, the first candidate of the full
			// list is used.
			if(oNext == null) oNext = this.SnapPoints[0];
			if(this.Selected != null && this.Selected.Equals(oNext)) return;

			// Erase using the old selection before changing it; Render then draws with the new one
			// and refills the buffer this method walks.
			this.RenderReversible(oMapCtrl);
			this.Selected = oNext;
			this.Render(oMapCtrl);
		}

		public void RenderReversible(cMapWndCtrl oMapCtrl)
		{
			// Client area in screen coordinates, passed as the drawing region.
			Rectangle oRenderingRgn = oMapCtrl.RectangleToScreen(oMapCtrl.ClientRectangle);
			this.SnapPoints.RenderReversible(oMapCtrl, oRenderingRgn, this.Selected);
		}

		public void Render(cMapWndCtrl oMapCtrl)
		{
			Rectangle oRenderingRgn = oMapCtrl.RectangleToScreen(oMapCtrl.ClientRectangle);
			this.SnapPoints.Render(oMapCtrl, oRenderingRgn, this.Selected);
		}

		//-----

		private void ProcessElement(cMapWndCtrl oMapCtrl, cAutoSnapper oSnapperCtrl, bool bForced2D, cElement oElement, cElements oAllElements, tPoint3D oSelectorPt, eSnapMethodTypes eSnapMethod, ref cSnapPoints oRsPoints)
		{
			// Elements without points give no candidates.
			if(oElement == null || oElement.Geometry.NumPoints <= 0 || oElement.Geometry.pPoints == null) return;

			tPoint3D p0, p1, p;
			bool     b;

			// Finds the element's segment p0-p1 nearest the selector, in plan when the camera is
			// forced to 2D; if none is found, no candidate of any kind is added for this element.
			if(bForced2D)
				b = oElement.Geometry.GetClosestStretch2D(oSelectorPt, eSearchingClosestModes.ProjectAndInsideTo, out p0, out p1);
			else
				b = oElement.Geometry.GetClosestStretch(oSelectorPt, eSearchingClosestModes.ProjectAndInsideTo, out p0, out p1);

			if(b)
			{
				//======= ENDPOINT ==========
				if((eSnapMethod & eSnapMethodTypes.FinalVertex) == eSnapMethodTypes.FinalVertex)
				{
					// Both ends of the nearest segment; a point coinciding with one already stored
					// is dropped.
					oRsPoints.Add(p0, oElement, eSnapMethodTypes.FinalVertex);
					oRsPoints.Add(p1, oElement, eSnapMethodTypes.FinalVertex);
				}

				//======= MIDDLE =============
				if((eSnapMethod & eSnapMethodTypes.MiddleVertex) == eSnapMethodTypes.MiddleVertex)
				{
					p = tPoint3D.GetMiddlePoint(p0, p1);
					oRsPoints.Add(p, oElement, eSnapMethodTypes.MiddleVertex);
				}

				//====== CENTROID ============
				if((eSnapMethod & eSnapMethodTypes.Centroid) == eSnapMethodTypes.Centroid)
				{
					if(oElement.Type == eGeometryTypes.Polygon)
					{
						// Only polygons give a centroid candidate.
						p = oElement.GetCentroid(eCentroidSearchingModes.Within);
						oRsPoints.Add(p, oElement, eSnapMethodTypes.Centroid);
					}
				}

				//====== NEAREST =============
				if((eSnapMethod & eSnapMethodTypes.ClosestTo) == eSnapMethodTypes.ClosestTo)
				{
					#region NEAREST

					// Foot of the perpendicular from the selector onto the segment.
					cLine.ProjectToVector(p0, p1, oSelectorPt, out p);

					oRsPoints.Add(p, oElement, eSnapMethodTypes.ClosestTo);
					#endregion
				}

				//======= TANGENTIAL ==========
				if((eSnapMethod & eSnapMethodTypes.PerpendicularTo) == eSnapMethodTypes.PerpendicularTo)
				{
					#region TANGENTIAL

					if(this.TrackingElement != null && this.TrackingElement.Geometry.pPoints != null)
					{
						// Projects the tracking element's last vertex onto this segment;
						// AddOrReplace keeps a single PerpendicularTo candidate across all
						// elements, the one nearest the selector in plan.
						p = this.TrackingElement.Geometry.pPoints[this.TrackingElement.Geometry.NumPoints-1];
						cLine.ProjectToVector(p0, p1, p, out p);
						oRsPoints.AddOrReplace(oSelectorPt, p, oElement, eSnapMethodTypes.PerpendicularTo, false, false);
					}
					#endregion
				}

				//======= PERPENDICULAR & DIRECTED ==========
				if((eSnapMethod & eSnapMethodTypes.PerpendicularFrom) == eSnapMethodTypes.PerpendicularFrom || (eSnapMethod & eSnapMethodTypes.DirectionFrom) == eSnapMethodTypes.DirectionFrom)
				{
					#region PERPENDICULAR & DIRECTED 

					if(this.TrackingElement != null && this.TrackingElement.Geometry.pPoints != null)
					{
						// Context is the tracking element plus elements in a same-size square
						// around its last vertex in window coordinates; both searches run over
						// these, not over oElement, and dummy results are dropped.
						cElements oCtxElements = new cElements();
						oCtxElements.Add(this.TrackingElement);

						p = this.TrackingElement.Geometry.pPoints[this.TrackingElement.Geometry.NumPoints-1];
						Point         wndPt   = oMapCtrl.ToWndPoint(p);
						Rectangle    region  = new Rectangle(wndPt.X - this.m_iSizePOI, wndPt.Y - this.m_iSizePOI, 2 * this.m_iSizePOI, 2 * this.m_iSizePOI);
						object[]                 oEnts   = oSnapperCtrl.GetCurrentSnapperEntities();
						IMemRecordset[] records = oMapCtrl.SelectElements(oEnts, region);

						if(records != null)
							foreach(IMemRecordset oRS in records)
								if(oRS != null) oCtxElements.AddRange(oRS.GetElements());

						if((eSnapMethod & eSnapMethodTypes.PerpendicularFrom) == eSnapMethodTypes.PerpendicularFrom)
						{
							tPoint3D pPerp = cSnapPoint.CalculateBestPerpendicular(p, eSearchingClosestModes.ProjectAndInsideTo, oSelectorPt, oCtxElements, bForced2D);
							if(!pPerp.IsDummy())
								oRsPoints.AddOrReplace(oSelectorPt, pPerp, oCtxElements, eSnapMethodTypes.PerpendicularFrom);
						}
						if((eSnapMethod & eSnapMethodTypes.DirectionFrom) == eSnapMethodTypes.DirectionFrom)
						{
							tPoint3D pDir = cSnapPoint.CalculateBestDirected(p, eSearchingClosestModes.ProjectAndInsideTo, oSelectorPt, oCtxElements, bForced2D);
							if(!pDir.IsDummy())
								oRsPoints.AddOrReplace(oSelectorPt, pDir, oCtxElements, eSnapMethodTypes.DirectionFrom);
						}
					}

					#endregion
				}

				//======= INTERSECTION ==========
				if((eSnapMethod & eSnapMethodTypes.Intersection) == eSnapMethodTypes.Intersection)
				{
					#region INTERSECTION

					// Once an intersection is stored, later elements skip the search, since each
					// search already covers every pair in oAllElements plus oElement.
					if(oRsPoints[eSnapMethodTypes.Intersection] == null)
					{
						if(cSnapHandler.CalculateIntersection(oElement, oAllElements, oSelectorPt, out p))
							oRsPoints.Add(p, oElement, eSnapMethodTypes.Intersection);
					}

					#endregion
				}
			}
		}

		#endregion

		#region {Static methods}

		/// <summary>
		/// Draws an X over the rectangle with reversible lines, which take screen coordinates;
		/// drawing the same cross again with the same arguments restores the screen. Bold draws
		/// each diagonal three times, one pixel further right each time, for a 3-pixel stroke.
		/// </summary>
		public static void DrawReversibleCross(Rectangle rectangle, Color backColor, bool BoldStyle)
		{
			int i;
			Point[] points;

			if (BoldStyle)
			{
				points = new Point[] { new Point(rectangle.Left - 2, rectangle.Bottom + 1), new Point(rectangle.Left - 2, rectangle.Top - 1), new Point(rectangle.Right - 1, rectangle.Top - 2), new Point(rectangle.Right - 1, rectangle.Bottom + 2) };
				ControlPaint.DrawReversibleLine(points[1], points[3], backColor);
				ControlPaint.DrawReversibleLine(points[0], points[2], backColor);
				for (i = 0; i < 4; i++)
				{
					points[i].X += 1;
				}
				ControlPaint.DrawReversibleLine(points[1], points[3], backColor);
				ControlPaint.DrawReversibleLine(points[0], points[2], backColor);
				for (i = 0; i < 4; i++)
				{
					points[i].X += 1;
				}
				ControlPaint.DrawReversibleLine(points[1], points[3], backColor);
				ControlPaint.DrawReversibleLine(points[0], points[2], backColor);
			}
			else
			{
				points = new Point[] { new Point(rectangle.Left - 1, rectangle.Bottom + 1), new Point(rectangle.Left - 1, rectangle.Top - 1), new Point(rectangle.Right + 1, rectangle.Top - 2), new Point(rectangle.Right + 1, rectangle.Bottom + 2) };
				ControlPaint.DrawReversibleLine(points[1], points[3], backColor);
				ControlPaint.DrawReversibleLine(points[0], points[2], backColor);
			}
		}

		//---------------------------------

		public static bool CalculateIntersection(cElements oElements, tPoint3D oSelectorPt, out tPoint3D outpt)
		{
			outpt = tPoint3D.Empty;
			// Fewer than two elements cannot cross.
			if(oElements == null || oElements.Count <= 1) return false;

			int nPartsA, nPartsB;
			int np1, np2;
			int ip1, ip2, nip1, nip2;
			double dLength = double.MaxValue, dLength2;
			tPoint3D p1, p2, p3, p4, intpt, intpt2;
			cPart partD, partC;
			
			foreach(cElement elemA in oElements)
			{
				foreach(cElement elemB in oElements)
				{
					// Skips self-pairs by id or reference; each unordered pair is still tested
					// twice, as (A,B) and (B,A).
					if(elemA.id == elemB.id || elemA == elemB)
						continue;

					nPartsA = elemA.Geometry.GetSafeNumParts();
					nPartsB = elemB.Geometry.GetSafeNumParts();

					partD   = new cPart(elemA, 0);
					// Each pass uses part np1, because the increment bumps np1 before building the
					// next part.
					for(np1 = 0; np1 < nPartsA; np1++, partD = new cPart(elemA, np1))
					{
						partC = new cPart(elemB, 0);
						for(np2 = 0; np2 < nPartsB; np2++, partC = new cPart(elemB, np2))
						{
							// A part of n points has n-1 segments, read from StartIndex on in the
							// element's point array.
							for(ip1 = 0, nip1 = partD.NumPoints-1; ip1 < nip1; ip1++)
							{
								for(ip2=0, nip2=partC.NumPoints-1; ip2<nip2; ip2++)
								{
									// A failure in one segment pair only skips that pair.
									try
									{
									p1 = partD.pElmPoints[partD.StartIndex+ip1];
									p2 = partD.pElmPoints[partD.StartIndex+ip1+1];
									p3 = partC.pElmPoints[partC.StartIndex+ip2];
									p4 = partC.pElmPoints[partC.StartIndex+ip2+1];

									// Only a single crossing point counts; the one nearest the
									// selector is kept.
									if(cLine.Crossings2D(p1, p2, p3, p4, out intpt, out intpt2) == 1)
									{
										dLength2 = tPoint3D.Length(intpt, oSelectorPt);
										if(dLength2 < dLength)
										{
											outpt   = intpt;
											dLength = dLength2;
										}
									}
									}
									catch {}
								}
							}
						}
					}
				}
			}

			// Success means outpt changed from its Empty start value.
			return !outpt.IsEmpty();
		}

		//---------------------------------

		public static bool CalculateIntersection(cElement oElement, cElements oElements, tPoint3D oSelectorPt, out tPoint3D outpt)
		{
			// Prepends oElement when the collection lacks it, building a new collection so the
			// caller's one is untouched.
			if(oElement != null && oElements != null && oElements.IndexOf(oElement) == -1)
			{
				cElements oColl = new cElements(oElements.Count);
				oColl.Add(oElement);
				oColl.AddRange(oElements);
				oElements = oColl;
			}

			return CalculateIntersection(oElements, oSelectorPt, out outpt);
		}

		#endregion
	}
}
