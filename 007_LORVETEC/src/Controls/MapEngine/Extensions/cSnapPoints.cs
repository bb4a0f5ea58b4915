/*
 * Holds snap candidates as an ArrayList of cSnapPoint that rejects coinciding points, gives lookup
 * and replacement by snap type, and records in a second list which points its last Render drew.
 * cSnapHandler fills it through Add and AddOrReplace, filters it with GetValidSnapPoints, draws
 * with Render and erases with RenderReversible, which depends on that recorded list; Clear empties
 * both lists.
 */
using System;
using System.Collections;
using System.Drawing;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	#region Classes: Snap Points

	internal class cSnapPoints : ArrayList
	{
		/// <summary>
		/// Points drawn by the last Render, in drawing order; RenderReversible and
		/// cSnapHandler.SelectNext read it.
		/// </summary>
		private ArrayList m_oRdrBuffer;

		public cSnapPoints() : base()
		{
			this.m_oRdrBuffer = new ArrayList();
		}

		public cSnapPoints(int capacity) : base(capacity)
		{
			this.m_oRdrBuffer = new ArrayList(capacity);
		}

		//==========================

		public ArrayList ReversiblePoints
		{
			get	{ return this.m_oRdrBuffer; }
		}

		/// <summary>
		/// Get returns the first point of that type or null. Set replaces the first match, removes
		/// it when value is null, or appends when none matches, without the redundancy check.
		/// </summary>
		public new cSnapPoint this[eSnapMethodTypes SnapType]
		{
			get
			{
				foreach(cSnapPoint pt in this)
					if(pt.SnapType == SnapType)
						return pt;

				return null;
			}

			set
			{
				for(int i=0; i<this.Count; i++)
				{
					if(this[i].SnapType == SnapType)
					{
						if(value != null)
							this[i] = value;
						else
							this.RemoveAt(i);
						return;
					}
				}

				if(value != null)
					base.Add(value);
			}
		}

		public new cSnapPoint this[int index]
		{
			get	{ return (cSnapPoint)base[index]; }
			set	{ base[index] = value;            }
		}

		//==========================

		public new void  Clear()
		{
			// Clear hides ArrayList.Clear with new, so a call through an ArrayList reference
			// leaves this buffer filled.
			this.m_oRdrBuffer.Clear();
			base.Clear();
		}

		//-----

		private bool IsRedundant(tPoint3D pt, eSnapMethodTypes eSnapMethod, bool bCheckSnapType)
		{
			cSnapPoint _sp;
			for(int i=0, to=base.Count; i<to;i++)
			{
				_sp = this[i];
				// A point within tolerance of any stored one is redundant; with bCheckSnapType it
				// must also share the type. Without it, a midpoint coinciding with a stored
				// endpoint is dropped.
				if(tPoint3D.CmpDp3dTol(_sp.MapPoint, pt))
				{
					if(!bCheckSnapType || (_sp.SnapType == eSnapMethod))
						return true;
				}
			}

			return false;
		}

		private bool IsRedundant(cSnapPoint pt, bool bCheckSnapType)
		{
			return this.IsRedundant(pt.MapPoint, pt.SnapType, bCheckSnapType);
		}

		//-----

		public int Add(tPoint3D pt, cElements oCtxElements, eSnapMethodTypes eSnapMethod, bool bCheckSnapType, bool bCheckPriority)
		{
			// Returns -1 for a redundant point, otherwise the new index.
			if(this.IsRedundant(pt, eSnapMethod, bCheckSnapType))
				return -1;

			return base.Add(new cSnapPoint(pt, oCtxElements, eSnapMethod, bCheckPriority));
		}

		public int Add(tPoint3D pt, cElement oCtxElement, eSnapMethodTypes eSnapMethod, bool bCheckSnapType, bool bCheckPriority)
		{
			return this.Add(pt, new cElements(oCtxElement), eSnapMethod, bCheckSnapType, bCheckPriority);
		}

		public int Add(tPoint3D pt, cElements oCtxElements, eSnapMethodTypes eSnapMethod)
		{
			// Defaults: a coinciding point of any type rejects, and the priority flag is set.
			return this.Add(pt, oCtxElements, eSnapMethod, false, true);
		}

		public int Add(tPoint3D pt, cElement oCtxElement, eSnapMethodTypes eSnapMethod)
		{
			return this.Add(pt, new cElements(oCtxElement), eSnapMethod, false, true);
		}

		//-----

		public int AddOrReplace(tPoint3D oSelectorPt, tPoint3D pt, cElements oCtxElements, eSnapMethodTypes eSnapMethod, bool bCheckSnapType, bool bCheckPriority)
		{
			cSnapPoint oSnapPt = this[eSnapMethod];

			// One point per type: the stored point moves to pt only when pt is strictly nearer the
			// selector in plan, e.g. stored at 8 and new at 3 moves it, new at 8 does not; its
			// window point is cleared too. The stored index is returned either way.
			if(oSnapPt != null)
			{
				if(tPoint3D.Length2D(oSnapPt.MapPoint, oSelectorPt) > tPoint3D.Length2D(pt, oSelectorPt))
				{
					oSnapPt.MapPoint  = pt;
					oSnapPt.WndPoint  = Point.Empty;
					oSnapPt.CtxElements = oCtxElements;
				}

				return this.IndexOf(oSnapPt);
			}
			else
				return this.Add(pt, oCtxElements, eSnapMethod, bCheckSnapType, bCheckPriority);
		}

		public int AddOrReplace(tPoint3D oSelectorPt, tPoint3D pt, cElement oCtxElement, eSnapMethodTypes eSnapMethod, bool bCheckSnapType, bool bCheckPriority)
		{
			return this.AddOrReplace(oSelectorPt, pt, new cElements(oCtxElement), eSnapMethod, bCheckSnapType, bCheckPriority);
		}

		public int AddOrReplace(tPoint3D oSelectorPt, tPoint3D pt, cElements oCtxElements, eSnapMethodTypes eSnapMethod)
		{
			return this.AddOrReplace(oSelectorPt, pt, oCtxElements, eSnapMethod, false, true);
		}

		public int AddOrReplace(tPoint3D oSelectorPt, tPoint3D pt, cElement oCtxElement, eSnapMethodTypes eSnapMethod)
		{
			return this.AddOrReplace(oSelectorPt, pt, new cElements(oCtxElement), eSnapMethod, false, true);
		}

		//==========================

		public void Render(cMapWndCtrl oMapCtrl, Rectangle oSelectorRgn, cSnapPoint oSelectedNode)
		{
			int i, nSnaps = this.Count, n = 0;
			cSnapPoint oSnap;
			Hashtable oControl = new Hashtable(nSnaps);

			this.m_oRdrBuffer.Clear();

			for(i=0; i<nSnaps; i++)
			{
				oSnap = this[i];
				if(!oSnap.IsValidAsSnap) continue;
				// Counts valid points per type and draws only the first two of each, so a third
				// FinalVertex is skipped; the buffer, cleared first without erasing, holds exactly
				// the drawn points.
				if(oControl.ContainsKey(oSnap.SnapType))
				{
					n = (int)oControl[oSnap.SnapType];
					oControl[oSnap.SnapType] = ++n;
				}
				else
				{
					n = 0;
					oControl.Add(oSnap.SnapType, ++n);
				}

				if(n < 3)
				{
					this.m_oRdrBuffer.Add(oSnap);
					oSnap.Render(oMapCtrl, oSelectorRgn, oSelectedNode);
				}
			}
		}

		public void RenderReversible(cMapWndCtrl oMapCtrl, Rectangle oSelectorRgn, cSnapPoint oSelectedNode)
		{
			// Redraws the buffered points with the given selection, then empties the buffer.
			for(int i=0, to=this.m_oRdrBuffer.Count; i<to; i++)
				((cSnapPoint)this.m_oRdrBuffer[i]).Render(oMapCtrl, oSelectorRgn, oSelectedNode);
			this.m_oRdrBuffer.Clear();
		}

		//==========================

		public cSnapPoint[] GetValidSnapPoints(cMapWndCtrl oMapCtrl, tPoint3D oSelectorPt, Rectangle oSelectorHIS)
		{
			int i, to = this.Count, nValid = 0;

			// First pass lets each point prepare for the cursor and counts accepted ones; the
			// second copies points with IsValidAsSnap set into an array of that size. No accepted
			// points give an empty array, not null.
			for(i=0; i<to; i++)
			{
				if(this[i].PrepareAsSnap(oMapCtrl, oSelectorPt, oSelectorHIS))
					nValid++;
			}

			if(nValid > 0)
			{
				cSnapPoint[] ret = new cSnapPoint[nValid];

				for(i=nValid=0; i<to; i++)
					if(this[i].IsValidAsSnap)
						ret[nValid++] = this[i];

				return ret;
			}
			else
				return new cSnapPoint[0];
		}

		public void UpdateSnapPoints(cMapWndCtrl oMapCtrl, cAutoSnapper oSnapperCtrl, cSnapHandler oSnapHandler, tPoint3D oSelectorPt, Rectangle oSelectorHIS)
		{
			// Each candidate refreshes itself for the new cursor position within the selection
			// square.
			foreach(cSnapPoint pt in this)
				pt.UpdateSnapPoint(oMapCtrl, oSnapperCtrl, oSnapHandler, oSelectorPt, oSelectorHIS);
		}
	}

	#endregion
}
