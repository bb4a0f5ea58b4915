using System;
using System.Collections;
using System.Collections.Generic;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.Topology
{
	/// <summary>
	/// Summary description for cEdgeNetwork.
	/// </summary>
	internal class cEdgeNetwork
	{
		#region Entity

		/// <summary>
		/// Used marks a part that has already been taken into a route, so every part goes into
		/// exactly one output line.
		/// </summary>
		class _cMyPart : cPart
		{
			public bool Used;

			public _cMyPart(cElement oElement, int index)
				: base(oElement, index)
			{
				Used = false;
			}
		}
		class _cMyEntity
		{
			public _cMyPart[] pParts;
			public cElement Element;

			public _cMyEntity(cElement oElement)
			{
				int i;
				int nParts = oElement.Geometry.GetSafeNumParts();
				Element = oElement;
				pParts = new _cMyPart[nParts];
				for (i = 0; i < nParts; i++)
					pParts[i] = new _cMyPart(oElement, i);
			}
		}
		class _cMyEntities : ArrayList
		{
			public _cMyEntities(cElements oElements, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
				: base((oElements == null) ? 0 : oElements.Count)
			{
				cElement oElement = null;
				if (oElements != null)
				{
					int i, count = oElements.Count;
					for (i = 0; i < count; i++)
					{
						oElement = oElements[i];
						// Invisible elements are skipped and never take part in linking.
						if ((oElement.State & eCacheLabels.GPC_INVISIBLE) == 0)
						{
							Add(new _cMyEntity(oElement));
						}
						if (OnPercentDone != null)
							OnPercentDone(i, count);
					}
				}
			}
			public _cMyEntities(cElements oElements)
				: this(oElements, null)
			{
			}

			public _cMyEntity this[int index]
			{
				get
				{
					return (_cMyEntity)base[index];
				}
			}
		}

		#endregion // Entity

		#region Fields

		private _cMyEntities m_oEntities;
		private int m_iIndexPropertyM = -1;

		#endregion // Fields

		#region constructor/destructor

		public cEdgeNetwork(cElements oElements, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
		{
			m_oEntities = new _cMyEntities(oElements, OnPercentDone);
			// The measure property index is read from the first element only; all elements are
			// assumed to share its property layout.
			m_iIndexPropertyM = (oElements != null && oElements.Count > 0) ? oElements[0].IndexOfProperty("_MD") : -1;
		}
		public cEdgeNetwork(cElements oElements)
			: this(oElements, null)
		{
		}
		/// <summary>
		/// Clears the entity list when the object is finalized.
		/// </summary>
		~cEdgeNetwork()
		{
			if (m_oEntities != null)
			{
				m_oEntities.Clear();
				m_oEntities = null;
			}
		}

		#endregion // constructor/destructor

		#region Number of free parts

		private int NumberOfFreePart()
		{
			int nFreeParts = 0;
			int p, level, nEnts = m_oEntities.Count;
			_cMyPart part;
			for (p = 0; p < nEnts; p++)
			{
				foreach (_cMyPart part_loopVariable in m_oEntities[p].pParts)
				{
					part = part_loopVariable;
					if (part.Used == false)
						nFreeParts++;
				}
			}
			return nFreeParts;
		}

		#endregion

		#region To other formats

		/// <summary>
		/// Convert the CEdgeNetwork to a parts listportions, the center of CEdgeNetwork will be a part
		/// and other will be a part of the same list, if there is no crossing then the 
		/// elements will be each also a part
		/// </summary>
		/// <returns>List of center lines</returns>
		public cElements ToElements()
		{
			cElements pCenterElms = new cElements();
			cElement oElement = null;
			tPoint4D[] ptCenterLine = null;
			// Each pass takes at least one free part, so the loop ends.
			while (NumberOfFreePart() > 0)
			{
				oElement = null;
				ptCenterLine = ToPoints(ref oElement);
				if (ptCenterLine != null && oElement != null)
				{
					oElement = new cElement(oElement, eAssignDataModes.eAssignTopInfo, eAssignDataModes.eAssignAllOutData);
					oElement.Type = eGeometryTypes.T_Graph;
					oElement.Geometry.NumPoints = ptCenterLine.GetLength(0);
					oElement.Geometry.pPoints = ToPointZ(ptCenterLine);
					pCenterElms.Add(oElement);
				}
			}
			return pCenterElms;
		}
		/// <summary>Convert the network to geometry parts
		/// </summary>
		/// <returns>Geometry data</returns>
		public cParts ToGeometry()
		{
			ArrayList pLines = new ArrayList();
			while (NumberOfFreePart() > 0)
			{
				pLines.Add(ToPoints());
			}

			int i, count;
			int totalCount = 0;
			int j, m;
			int currentIndex = 0;
			for (i = 0, count = pLines.Count; i < count; i++)
			{
				totalCount += ((tPoint4D[])pLines[i]).GetLength(0);
			}
			cParts o = new cParts();
			o.NumPoints = totalCount;
			o.pPoints = new tPoint3D[totalCount];
			// When there is only one line, the part index array stays null and the points form a
			// single part.
			o.NumParts = (pLines.Count > 1) ? pLines.Count : 0;
			o.pIxParts = (o.NumParts > 0) ? new int[o.NumParts] : null;
			tPoint4D[] n = null;

			for (i = 0, count = pLines.Count; i < count; i++)
			{
				n = (tPoint4D[])pLines[i];
				m = n.GetLength(0);
				for (j = 0; j < m; j++)
				{
					o.pPoints[currentIndex + j].x = n[j].x;
					o.pPoints[currentIndex + j].y = n[j].y;
					o.pPoints[currentIndex + j].z = n[j].z;
				}
				if (o.pIxParts != null)
					o.pIxParts[i] = currentIndex;
				currentIndex += m;
			}
			return o;
		}

		#endregion

		#region Link Parts

		/// <summary>Convert the CEdgeNetwork to a parts list, the center of CEdgeNetwork will be a part
		/// and other will be a part of the same list, if there is no crossing then the 
		/// elements will be each also a part
		/// </summary>
		/// <param name="pLongestElement">element that has the longest length in the case that
		/// the points are taken from multiple elements, it's used for output values like (name)
		/// in the case the points are taken from one element we will just return this element as a reference</param>
		private tPoint4D[] ToPoints(ref cElement pLongestElement)
		{
			// if empty set return null
			if (m_oEntities == null || m_oEntities.Count <= 0)
				return null;
			// A single element is returned whole and all its parts are marked used without any
			// linking.
			if (m_oEntities.Count == 1)
			{
				foreach (_cMyPart part in m_oEntities[0].pParts)
					part.Used = true;
				pLongestElement = m_oEntities[0].Element;
				return FixPointsOrientation(ToPointM(pLongestElement, m_iIndexPropertyM));
			}
			int i;
			int count = m_oEntities.Count;
			int j, countPart;
			_cMyEntity ptCurrEntity = null;
			_cMyPart ptCurrPart = null;
			_cMyEntity ptLargEntity = null;
			_cMyPart ptLargPart = null;
			// Starts from the longest free part so each route is built around its main trunk.
			double dMaxLength = Double.MinValue;
			double fPolyLength;

			// find largest part to start from it
			for (i = 0; i < count; i++)
			{
				ptCurrEntity = m_oEntities[i];
				for (j = 0, countPart = ptCurrEntity.pParts.GetLength(0); j < countPart; j++)
				{
					ptCurrPart = ptCurrEntity.pParts[j];
					if (ptCurrPart.Used == false)
					{
						fPolyLength = ptCurrPart.GetPerimeter(false);
						if (fPolyLength > dMaxLength)
						{
							dMaxLength = fPolyLength;
							ptLargEntity = ptCurrEntity;
							ptLargPart = ptCurrPart;
						}
					}
				}
			}
			pLongestElement = ptLargEntity.Element;
			tPoint4D[] pEdgesPts = ToPointM(ptLargPart, pLongestElement, m_iIndexPropertyM);
			tPoint4D oEdgeFrom, oEdge;

			// up
			oEdgeFrom = pEdgesPts[1];
			// Extends backward from the first point, using the second point to set the outgoing
			// direction.
			oEdge = pEdgesPts[0];
			// only if there's a connecting line it will be added
			this.LinkEdge(ptLargPart, ptLargEntity, ref pEdgesPts, oEdge, oEdgeFrom, true);
			// down
			oEdgeFrom = pEdgesPts[pEdgesPts.GetLength(0) - 2];
			oEdge = pEdgesPts[pEdgesPts.GetLength(0) - 1];
			this.LinkEdge(ptLargPart, ptLargEntity, ref pEdgesPts, oEdge, oEdgeFrom, false);

			// Reverses the route if needed so that the measures increase along it.
			return FixPointsOrientation(pEdgesPts);
		}
		public tPoint4D[] ToPoints()
		{
			cElement pLongestElement = null;
			return ToPoints(ref pLongestElement);
		}
		/// <summary>Recursivley connects a point on a polyline with another polyline
		/// </summary>
		/// <param name="oCurrPart">Current part from which the edge has been left</param>
		/// <param name="oCurrEntity">Current entity from which the edge has been left</param>
		/// <param name="pEdgePoints">this path along with the new points will be added</param>
		/// <param name="oEdge">Point to connect</param>
		/// <param name="oEdgeFrom">the Edge from which this point is connected</param>
		/// <param name="bFirstPT">true to extend the path at its start, false to extend it at its end</param>
		private bool LinkEdge(_cMyPart oCurrPart, _cMyEntity oCurrEntity, ref tPoint4D[] pEdgePoints, tPoint4D oEdge, tPoint4D oEdgeFrom, bool bFirstPT)
		{
			int i, count;
			int j, countPart;
			_cMyEntity ptRetEntity, ptRetEntity2 = null;
			_cMyPart ptRetPart, ptRetPart2 = null;
			int iModifier = 0;
			double dMax = double.MinValue;
			double fAngle = 0.0;
			double[] dMvalues;
			int indIndex, indIndexEnd;
			tPoint4D[] ptMs;
			int count2;
			tPoint4D[] points;
			// unit vector df the largest edge
			// u = (x - x0) i + (y - y0) j
			tPoint3D ptUnitVec = new tPoint3D(oEdgeFrom.x - oEdge.x, oEdgeFrom.y - oEdge.y, oEdgeFrom.z - oEdge.z).Normalized();
			tPoint3D ptCurrVec = tPoint3D.Empty;
			// mark as used
			oCurrPart.Used = true;
			tPoint3D pt;
			// search for the largest angle with correct direction
			for (i = 0, count = m_oEntities.Count; i < count; i++)
			{
				ptRetEntity = m_oEntities[i];
				for (j = 0, countPart = ptRetEntity.pParts.GetLength(0); j < countPart; j++)
				{
					ptRetPart = ptRetEntity.pParts[j];
					if (ptRetPart.Used == false)
					{
						if (tPoint3D.CmpDp3dTol(ToPointZ(oEdge), ptRetPart.pElmPoints[ptRetPart.StartIndex]))
						{
							pt = ptRetPart.pElmPoints[ptRetPart.StartIndex + 1];
							ptCurrVec.x = pt.x - oEdge.x;
							ptCurrVec.y = pt.y - oEdge.y;
							ptCurrVec.z = pt.z - oEdge.z;
							ptCurrVec.Normalize();
							fAngle = Math.Abs(tPoint3D.GetAngle(ptUnitVec, ptCurrVec));
							// Only strictly larger angles replace the choice, so on ties the first
							// match in element order wins.
							if (fAngle > dMax)
							{
								// 1 means the candidate touches at its start point, 2 means it
								// touches at its end point.
								iModifier = 1;
								dMax = fAngle;
								ptRetEntity2 = ptRetEntity;
								ptRetPart2 = ptRetPart;
							}
						}
						else if (tPoint3D.CmpDp3dTol(ToPointZ(oEdge), ptRetPart.pElmPoints[ptRetPart.StartIndex + ptRetPart.NumPoints - 1]))
						{
							pt = ptRetPart.pElmPoints[ptRetPart.StartIndex + ptRetPart.NumPoints - 2];
							ptCurrVec.x = pt.x - oEdge.x;
							ptCurrVec.y = pt.y - oEdge.y;
							ptCurrVec.z = pt.z - oEdge.z;
							ptCurrVec.Normalize();
							fAngle = Math.Abs(tPoint3D.GetAngle(ptUnitVec, ptCurrVec));
							if (fAngle > dMax)
							{
								iModifier = 2;
								dMax = fAngle;
								ptRetEntity2 = ptRetEntity;
								ptRetPart2 = ptRetPart;
							}
						}
					}
				}
			}
			if (ptRetPart2 != null && ptRetEntity2 != null && iModifier != 0)
			{
				ptRetEntity = ptRetEntity2;
				ptRetPart = ptRetPart2;
				dMvalues = null;
				if (m_iIndexPropertyM != -1)
				{
					// Measure values that cannot be read are ignored, and w falls back to 0.
					try
					{
						dMvalues = (double[])ptRetEntity.Element.pProperties[m_iIndexPropertyM].Value;
					}
					catch
					{
					}
				}
				indIndex = 0;
				indIndexEnd = 0;
				switch (iModifier)
				{
					case 1:
						{
							countPart = pEdgePoints.GetLength(0);

							// The shared joint point appears in both parts, so one copy is
							// dropped.
							ptMs = new tPoint4D[countPart + ptRetPart.NumPoints - 1];
							if (bFirstPT)
							{
								for (j = 0; j < ptRetPart.NumPoints; j++)
								{
									// The candidate's start meets the path start, so its points
									// are reversed before being placed in front of the path.
									indIndexEnd = ptRetPart.StartIndex + ptRetPart.NumPoints - 1 - j;
									ptMs[indIndex] = ToPointM(ptRetPart.pElmPoints[indIndexEnd], dMvalues, indIndexEnd);
									indIndex++;
								}
								for (j = 1; j < countPart; j++)
								{
									ptMs[indIndex] = pEdgePoints[j];
									indIndex++;
								}
								pEdgePoints = ptMs;

								// Recursion continues until no free part touches the new end; the
								// depth grows with the chain length.
								return LinkEdge(ptRetPart, ptRetEntity, ref pEdgePoints, pEdgePoints[0], pEdgePoints[1], true);
							}
							else
							{
								for (j = 0; j < countPart; j++)
								{
									ptMs[indIndex] = pEdgePoints[j];
									indIndex++;
								}
								for (j = 1; j < ptRetPart.NumPoints; j++)
								{
									indIndexEnd = ptRetPart.StartIndex + j;
									ptMs[indIndex] = ToPointM(ptRetPart.pElmPoints[indIndexEnd], dMvalues, indIndexEnd);
									indIndex++;
								}
								pEdgePoints = ptMs;

								return LinkEdge(ptRetPart, ptRetEntity, ref pEdgePoints, pEdgePoints[pEdgePoints.GetLength(0) - 1], pEdgePoints[pEdgePoints.GetLength(0) - 2], false);
							}
						}
					case 2:
						{
							count2 = pEdgePoints.GetLength(0);
							points = new tPoint4D[count2 + ptRetPart.NumPoints - 1];
							if (bFirstPT)
							{
								for (j = 0; j < ptRetPart.NumPoints; j++)
								{
									indIndexEnd = ptRetPart.StartIndex + j;
									points[indIndex] = ToPointM(ptRetPart.pElmPoints[indIndexEnd], dMvalues, indIndexEnd);
									indIndex++;
								}
								for (j = 1; j < count2; j++)
								{
									points[indIndex] = pEdgePoints[j];
									indIndex++;
								}
								pEdgePoints = points;

								return LinkEdge(ptRetPart, ptRetEntity, ref pEdgePoints, pEdgePoints[0], pEdgePoints[1], true);
							}
							else
							{
								for (j = 0; j < count2; j++)
								{
									points[j] = pEdgePoints[j];
									indIndex++;
								}
								for (j = 1; j < ptRetPart.NumPoints; j++)
								{
									indIndexEnd = ptRetPart.StartIndex + ptRetPart.NumPoints - 1 - j;
									points[indIndex] = ToPointM(ptRetPart.pElmPoints[indIndexEnd], dMvalues, indIndexEnd);
									indIndex++;
								}
								pEdgePoints = points;

								return LinkEdge(ptRetPart, ptRetEntity, ref pEdgePoints, pEdgePoints[pEdgePoints.GetLength(0) - 1], pEdgePoints[pEdgePoints.GetLength(0) - 2], false);
							}
						}
				}

			}
			return false;
		}

		#endregion // Link Parts

		#region Helpers

		internal static tPoint4D[] FixPointsOrientation(tPoint4D[] pPoints)
		{
			if (pPoints != null)
			{
				if (pPoints.GetLength(0) > 1)
				{
					int count = pPoints.GetLength(0);
					// we use the 4th value of the point for the distance
					double fStart = pPoints[0].w;
					// w holds the measure; equal ends are left in their current order.
					double fEnd = pPoints[count - 1].w;
					// if oreintation is OK, the numbers should be incremental
					if (fStart <= fEnd)
						return pPoints;
					tPoint4D[] ptms = new tPoint4D[count];
					int i = 0;
					int j = count - 1;
					while (i < count)
					{
						ptms[i] = pPoints[j];
						i++;
						j--;
					}
					return ptms;
				}
			}
			return pPoints;
		}
		internal static tPoint3D ToPointZ(tPoint4D pt)
		{
			tPoint3D ptZ = new tPoint3D(pt.x, pt.y, pt.z);
			return ptZ;
		}
		internal static tPoint3D[] ToPointZ(tPoint4D[] ptms)
		{
			int iCount = ptms.GetLength(0);
			tPoint3D[] ptsZ = new tPoint3D[iCount];
			for (int i = 0; i < iCount; i++)
			{
				ptsZ[i] = ToPointZ(ptms[i]);
			}
			return ptsZ;
		}
		internal static tPoint4D ToPointM(tPoint3D pt, double[] pMvalues, int indexPoint)
		{
			tPoint4D ptm = new tPoint4D();
			ptm.x = pt.x;
			ptm.y = pt.y;
			ptm.z = pt.z;
			// Without measure values w is 0, so the route keeps its current orientation.
			ptm.w = (pMvalues != null && indexPoint != -1) ? pMvalues[indexPoint] : 0;
			return ptm;
		}
		internal static tPoint4D[] ToPointM(tPoint3D[] pts, double[] pMvalues)
		{
			int iCount = pts.GetLength(0);
			tPoint4D[] ptms = new tPoint4D[iCount];
			for (int i = 0; i < iCount; i++)
			{
				ptms[i] = ToPointM(pts[i], pMvalues, i);
			}
			return ptms;
		}
		internal static tPoint4D[] ToPointM(cElement oElement, int indexPropertyM)
		{
			if (oElement.Geometry.NumPoints > 0)
			{
				double[] pMvalues = null;
				if (oElement.pProperties != null && indexPropertyM != -1)
					pMvalues = (double[])oElement.pProperties[indexPropertyM].Value;
				return ToPointM(oElement.Geometry.pPoints, pMvalues);
			}
			return new tPoint4D[0];
		}
		internal static tPoint4D[] ToPointM(cPart oPart, cElement oElement, int indexPropertyM)
		{
			int iCount = oPart.NumPoints;
			if (iCount > 0)
			{
				double[] pMvalues = null;
				if (oElement.pProperties != null && indexPropertyM != -1)
					pMvalues = (double[])oElement.pProperties[indexPropertyM].Value;
				tPoint4D[] ptms = new tPoint4D[iCount];
				for (int i = 0; i < iCount; i++)
				{
					// Measures are indexed by the point's position in the whole element, not by
					// its position within the part.
					ptms[i] = ToPointM(oPart.pElmPoints[oPart.StartIndex + i], pMvalues, oPart.StartIndex + i);
				}
				return ptms;
			}
			return new tPoint4D[0];
		}
		#endregion


	}
}
