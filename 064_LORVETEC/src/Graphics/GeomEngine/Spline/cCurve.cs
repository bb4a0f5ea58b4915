/*
 * Turns an array of 3D control points into a chosen number of sample points along a smooth curve.
 * The public CreateCurve overloads pick the shape by point count: one point is repeated, two give
 * a straight line, three a quadratic Bezier, and four or more an order-4 (cubic) NURBS with
 * chord-length knots. The spacing-based overload derives the sample count from the curve length.
 * The Bezier, cardinal, Catmull-Rom and Kochanek-Bartels forms are reached only through the
 * private enum-based overload. The Hermite classes set per-point tangents, then measure segment
 * lengths, then sample by distance, while the NURBS helpers build a knot vector and evaluate basis
 * weights for each sample.
 */
using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.Spline
{
	/// <summary>
		/// Summary description for cCurve.
		/// </summary>
		internal sealed class cCurve
		{
			#region Curve creation

			public enum eCurveTypes
			{
				Bezier,
				Cardinal,
				CatmullRom,
				KochanekBartels,
				NurbsSpline
			};

			/// <summary>
			/// Writes into the caller's array in place; its length sets the sample count. Bezier
			/// and NURBS samples are spread evenly in parameter space, while the Hermite cases
			/// space them by measured length.
			/// </summary>
			private static void CreateCurve(eCurveTypes eCurveType, tPoint3D[] pControlPoints, tPoint3D[] pStrokePoints)
			{
				int iNumControlPoints = pControlPoints.GetLength(0);
				int iIndexJ, iIndexI;
				int iNumStrokePoints = pStrokePoints.GetLength(0);

				switch (eCurveType)
				{
					case eCurveTypes.Bezier:
						{
							// Parameter step so the samples cover t from 0 to 1; e.g. 5 samples
							// give kk = 0.25 and t = 0, 0.25, 0.5, 0.75, 1.
							double kk = (double)(1.0 / (iNumStrokePoints - 1));
							double t = 0;
							double basisValue = 0;
							for (iIndexI = 0; iIndexI < iNumStrokePoints; iIndexI++)
							{
								// Repeated addition of kk can leave t just below 1 at the last
								// sample, so values within 0.000005 of 1 are snapped to exactly 1
								// and the curve ends on the last control point.
								if ((1 - t) < 0.000005)
									t = 1;
								pStrokePoints[iIndexI].x = 0;
								pStrokePoints[iIndexI].y = 0;
								pStrokePoints[iIndexI].z = 0;

								for (iIndexJ = 0; iIndexJ < iNumControlPoints; iIndexJ++)
								{
									// The Bernstein weights over all j sum to 1, so each stroke
									// point is a weighted average of the control points.
									basisValue = Bezier_GetBernsteinValue(iNumControlPoints - 1, iIndexJ, t);
									pStrokePoints[iIndexI].x = pStrokePoints[iIndexI].x + basisValue * pControlPoints[iIndexJ].x;
									pStrokePoints[iIndexI].y = pStrokePoints[iIndexI].y + basisValue * pControlPoints[iIndexJ].y;
									pStrokePoints[iIndexI].z = pStrokePoints[iIndexI].z + basisValue * pControlPoints[iIndexJ].z;
								}
								t = (double)(t + kk);
							}
							break;
						}
					case eCurveTypes.NurbsSpline:
						{
							// Used as the order in the basis recursion (levels 2 to k), so 4
							// yields cubic pieces and the knot vector holds n + 4 values.
							int k = 4; // spline degree
							int iNumKnotValues = iNumControlPoints + k; // number of knots
							// Fixed to true, so knots are spaced by chord length between control
							// points rather than uniformly.
							bool bMakeKnottWithChordLength = true;
							float[] knots = new float[iNumKnotValues];
							float[] nbasisValues = new float[iNumControlPoints];

							if (bMakeKnottWithChordLength)
								Nurbs_MakeKnotChordLengthed(pControlPoints, k, knots);
							else
								Nurbs_MakeKnotMultiplicity(iNumControlPoints, k, knots);

							// The knot vector starts at 0, so dividing its last value by (samples
							// - 1) spreads t over the whole parameter range.
							float kk = (float)(knots[iNumKnotValues - 1] / (iNumStrokePoints - 1));
							float t = 0;
							float basisValue = 0;
							for (iIndexI = 0; iIndexI < iNumStrokePoints; iIndexI++)
							{
								// Snap to the last knot: basis spans are half-open, and
								// Nurbs_GetBasisFunctionValues only lands on the final control
								// point when t equals that knot exactly.
								if ((knots[iNumKnotValues - 1] - t) < 0.000005)
									t = knots[iNumKnotValues - 1];
								Nurbs_GetBasisFunctionValues(iNumControlPoints, k, knots, null, t, nbasisValues);

								pStrokePoints[iIndexI].x = 0;
								pStrokePoints[iIndexI].y = 0;
								pStrokePoints[iIndexI].z = 0;

								for (iIndexJ = 0; iIndexJ < iNumControlPoints; iIndexJ++)
								{
									basisValue = nbasisValues[iIndexJ];
									pStrokePoints[iIndexI].x = pStrokePoints[iIndexI].x + basisValue * pControlPoints[iIndexJ].x;
									pStrokePoints[iIndexI].y = pStrokePoints[iIndexI].y + basisValue * pControlPoints[iIndexJ].y;
									pStrokePoints[iIndexI].z = pStrokePoints[iIndexI].z + basisValue * pControlPoints[iIndexJ].z;
								}
								t = t + kk;
							}
							break;
						}
					case eCurveTypes.Cardinal:
						{
							// Tangent strength 1 uses full central differences; the constructor
							// has already computed tangents and lengths, so sampling can follow at
							// once.
							_cHermiteCurve c = new _cCardinalCurve(pControlPoints, 1);
							c.FillStrokePoints(pStrokePoints);
							break;
						}
					case eCurveTypes.CatmullRom:
						{
							// Strength 0.5 halves the central difference.
							_cHermiteCurve c = new _cCardinalCurve(pControlPoints, 0.5);
							c.FillStrokePoints(pStrokePoints);
							break;
						}
					case eCurveTypes.KochanekBartels:
						{
							// Tension 0, continuity 0 and bias 2 give a = 1.5 for the incoming
							// difference and b = -0.5 for the outgoing one in CalculateTangents.
							_cHermiteCurve c = new _cKochanekCurve(pControlPoints, 0, 0, 2);
							c.FillStrokePoints(pStrokePoints);
							break;
						}
				}
			}

			private static tPoint3D[] CreateCurve(eCurveTypes eCurveType, tPoint3D[] pControlPoints, int iNumStrokePoints)
			{
				tPoint3D[] pStrokePoints = new tPoint3D[iNumStrokePoints];
				CreateCurve(eCurveType, pControlPoints, pStrokePoints);
				return pStrokePoints;
			}
			/// <summary>
			/// Leaves pStrokePoints untouched when either array is null or empty. With a single
			/// stroke point, the endpoint assignments in the two- and three-point cases leave that
			/// slot holding the last control point.
			/// </summary>
			public static void CreateCurve(tPoint3D[] pControlPoints, tPoint3D[] pStrokePoints)
			{
				if (pControlPoints == null || pStrokePoints == null)
					return;
				int iNumControlPoints = pControlPoints.GetLength(0);
				int iNumStrokePoints = pStrokePoints.GetLength(0);
				if (iNumControlPoints == 0 || iNumStrokePoints == 0)
					return;
				int i;
				if (iNumControlPoints == 1)
				{
					for (i = 0; i < iNumStrokePoints; i++)
						pStrokePoints[i] = pControlPoints[0];
					return;
				}
				if (iNumControlPoints == 2)
				{
					tPoint3D pt0 = pControlPoints[0];
					tPoint3D pt1 = pControlPoints[1];
					tPoint3D unit = (pt1 - pt0).Normalized();
					double distance = tPoint3D.Length(pt1, pt0) / (iNumStrokePoints - 1);
					double currentDistance = 0;
					for (i = 0; i < iNumStrokePoints;)
					{
						pStrokePoints[i].x = pt0.x + currentDistance * unit.x;
						pStrokePoints[i].y = pt0.y + currentDistance * unit.y;
						pStrokePoints[i].z = pt0.z + currentDistance * unit.z;
						i++;
						currentDistance += distance;
					}
					// Endpoints are written exactly, since the accumulated distance steps can
					// drift by rounding.
					pStrokePoints[0] = pt0;
					pStrokePoints[iNumStrokePoints - 1] = pt1;
					return;
				}
				if (iNumControlPoints == 3)
				{
					tPoint3D pt0 = pControlPoints[0];
					tPoint3D pt1 = pControlPoints[1];
					tPoint3D pt2 = pControlPoints[2];
					double kk = 1.0 / (iNumStrokePoints - 1);
					double t = 0.0;
					for (i = 0; i < iNumStrokePoints;)
					{
						// Quadratic Bernstein weights; at t = 0.5 they are 0.25, 0.5 and 0.25.
						double f1t = Math.Pow((1.0 - t), 2);
						double f2t = 2.0 * (t) * (1.0 - t);
						double f3t = t * t;
						pStrokePoints[i].x = f1t * pt0.x + f2t * pt1.x + f3t * pt2.x;
						pStrokePoints[i].y = f1t * pt0.y + f2t * pt1.y + f3t * pt2.y;
						pStrokePoints[i].z = f1t * pt0.z + f2t * pt1.z + f3t * pt2.z;
						i++;
						t += kk;
					}
					pStrokePoints[0] = pt0;
					pStrokePoints[iNumStrokePoints - 1] = pt2;
					return;
				}
				// Four or more control points take the NURBS path.
				CreateCurve(eCurveTypes.NurbsSpline, pControlPoints, pStrokePoints);
			}
			public static tPoint3D[] CreateCurve(tPoint3D[] pControlPoints, int iNumStrokePoints)
			{
				tPoint3D[] pStrokePoints = new tPoint3D[iNumStrokePoints];
				CreateCurve(pControlPoints, pStrokePoints);
				return pStrokePoints;
			}
			/// <summary>
			/// Non-positive spacing or no control points give an empty array.
			/// </summary>
			public static tPoint3D[] CreateCurve(tPoint3D[] pControlPoints, double dStrokeDistance)
			{
				if (pControlPoints == null || pControlPoints.GetLength(0) == 0 || dStrokeDistance <= 0)
					return new tPoint3D[0];
				int count = pControlPoints.GetLength(0);
				double perimeter = new cPart(pControlPoints, 0, count).GetPerimeter(false);
				// Convert.ToInt32 rounds to nearest, with ties going to even. For example, a
				// perimeter of 10 with spacing 3 gives 3 + 1 = 4 samples; the +1 counts both ends.
				int iCount = Convert.ToInt32(perimeter / dStrokeDistance) + 1;
				tPoint3D[] pts = CreateCurve(pControlPoints, iCount);
				// With three or more points the curve does not follow the control polygon, so the
				// count is recomputed from the length of the first sampled curve and the curve is
				// built again. Two points form a straight line whose length already matches.
				if (count > 2)
				{
					perimeter = new cPart(pts, 0, pts.GetLength(0)).GetPerimeter(false);
					iCount = Convert.ToInt32(perimeter / dStrokeDistance) + 1;
					pts = CreateCurve(pControlPoints, iCount);
				}
				return pts;
			}

			#endregion

			#region Factorial

			/// <summary>
			/// Binomial coefficient n over i; e.g. n = 3, i = 1 gives 6 / (1 * 2) = 3.
			/// </summary>
			private static double Bezier_GetNiFactorial(int n, int i)
			{
				return Math2.Factorial(n) / (Math2.Factorial(i) * Math2.Factorial(n - i));
			}

			#endregion

			#region Bezier definition

			/// <summary>
			/// Computes C(n,i) t^i (1-t)^(n-i). The guards make 0^0 equal 1, so the first weight is
			/// 1 at t = 0 and the last is 1 at t = 1. For n = 3, i = 1, t = 0.5 the result is 3 *
			/// 0.5 * 0.25 = 0.375.
			/// </summary>
			private static double Bezier_GetBernsteinValue(int n, int i, double t)
			{
				double ti = ((t == 0) && (i == 0)) ? 1 : Math.Pow(t, i);
				double oneMinusti = ((n == i) && (t == 1)) ? 1 : Math.Pow(1 - t, n - i);
				return Bezier_GetNiFactorial(n, i) * ti * oneMinusti;
			}

			#endregion

			#region Hermite Spline, base class

			/// <summary>
			/// Piecewise cubic Hermite curve through the control points. Subclasses must fill every
			/// Tangent and then call CalculateLength before any sampling, because GetPosition
			/// relies on the stored segment lengths.
			/// </summary>
			abstract class _cHermiteCurve
			{
				public class ControlPoint
				{
					public tPoint3D Position = tPoint3D.Empty;
					public tPoint3D Tangent = tPoint3D.Empty;

					/// <summary>
					/// Length of the segment from this point to the next, and the summed length of
					/// all earlier segments; the last point keeps 0 for both.
					/// </summary>
					public double Length = 0;
					public double LengthFromBeginning = 0;

					/// <summary>
					/// Private, so instances come only from ToControlPoints.
					/// </summary>
					ControlPoint(tPoint3D pt)
					{
						Position = pt;
					}

					public static ControlPoint[] ToControlPoints(tPoint3D[] pts)
					{
						int i;
						int count = pts.GetLength(0);
						ControlPoint[] list = new ControlPoint[count];
						for (i = 0; i < count; i++)
							list[i] = new ControlPoint(pts[i]);
						return list;
					}
				}
				protected readonly ControlPoint[] m_pControlPoints;

				protected double m_dCalculatedLength = 0;

				protected _cHermiteCurve(tPoint3D[] pControlPoints)
				{
					m_pControlPoints = ControlPoint.ToControlPoints(pControlPoints);
				}

				public int NumberOfControlPoints
				{
					get
					{
						if (m_pControlPoints == null)
							return 0;
						return m_pControlPoints.GetLength(0);
					}
				}

				/// <summary>
				/// Maps a distance to a point by finding the first segment whose end reaches it and
				/// turning the remainder into a 0..1 factor. For segment lengths 4 and 6, distance
				/// 7 picks segment 1 with factor (7 - 4) / 6 = 0.5. The factor is linear in length,
				/// so within a segment it only approximates true arc length.
				/// </summary>
				public tPoint3D GetPosition(double distance)
				{
					int i = 0;
					int iCount = NumberOfControlPoints;

					while (true)
					{
						if (i > iCount - 2)
						{
							return GetPositionOnSegment(m_pControlPoints[iCount - 2].LengthFromBeginning / m_pControlPoints[iCount - 2].Length, iCount - 2);
						}
						else if (m_pControlPoints[i].LengthFromBeginning + m_pControlPoints[i].Length >= distance)
						{
							break;
						}
						else if (++i >= iCount - 1)
							break;
					}
					return GetPositionOnSegment((distance - m_pControlPoints[i].LengthFromBeginning) / m_pControlPoints[i].Length, i);
				}

				protected tPoint3D GetPositionOnSegment(double factorDistance, int ipoint)
				{
					// Cubic Hermite basis: at factor 0 only h1 is 1, and at factor 1 only h4 is 1,
					// so the curve passes through both positions while h2 and h3 scale the end
					// tangents.
					double h1 = 2 * factorDistance * factorDistance * factorDistance - 3 * factorDistance * factorDistance + 1;
					double h2 = factorDistance * factorDistance * factorDistance - 2 * factorDistance * factorDistance + factorDistance;
					double h3 = factorDistance * factorDistance * factorDistance - factorDistance * factorDistance;
					double h4 = -2 * factorDistance * factorDistance * factorDistance + 3 * factorDistance * factorDistance;

					ControlPoint p1 = m_pControlPoints[ipoint];
					ControlPoint p2 = m_pControlPoints[ipoint + 1];

					double x = p1.Position.x * h1 + p1.Tangent.x * h2 + p2.Tangent.x * h3 + p2.Position.x * h4;
					double y = p1.Position.y * h1 + p1.Tangent.y * h2 + p2.Tangent.y * h3 + p2.Position.y * h4;
					double z = p1.Position.z * h1 + p1.Tangent.z * h2 + p2.Tangent.z * h3 + p2.Position.z * h4;

					return new tPoint3D(x, y, z);
				}

				/// <summary>
				/// Approximates each segment's length by summing dResolution straight chords.
				/// GetPositionOnSegment reads the tangents, so they must be set first.
				/// </summary>
				protected void CalculateLength(double dResolution)
				{
					m_dCalculatedLength = 0;

					int l, m, iRowCount;
					double diffLength;
					tPoint3D ptStart, ptEnd;
					//for better precision dResolution should be high (low:10, high:100 0000)
					double dStep = 1 / dResolution;
					iRowCount = NumberOfControlPoints;
					for (l = 0; l < iRowCount - 1; l++)
					{
						diffLength = 0;
						for (double t = 0; t < 1; t += dStep)
						{
							// Clamps the last step so t + dStep never passes 1 despite
							// floating-point accumulation.
							if (t > 1 - dStep)
								t = 1 - dStep;
							ptStart = GetPositionOnSegment(t, l);
							ptEnd = GetPositionOnSegment(t + dStep, l);
							diffLength += tPoint3D.Length(ptStart, ptEnd);
						}
						// Per-segment and running lengths that GetPosition searches.
						m_pControlPoints[l].Length = diffLength;
						m_pControlPoints[l].LengthFromBeginning = m_dCalculatedLength;
						m_dCalculatedLength += diffLength;
					}
				}

				public void FillStrokePoints(tPoint3D[] pStrokePoints)
				{
					int i = 0;
					int iStrokePtNsCount = pStrokePoints.GetLength(0);
					double dTotalLength = this.m_dCalculatedLength;
					// Divides by the count, not count - 1, so samples stop one step short of the
					// end. For example, a total of 10 with 5 points samples distances 0, 2, 4, 6
					// and 8, all below the total length.
					double fStep = dTotalLength / iStrokePtNsCount;

					double fCurrX = 0;

					while (i < iStrokePtNsCount)
					{
						tPoint3D pt = GetPosition(fCurrX);
						pStrokePoints[i++] = pt;
						fCurrX += fStep;
					}
				}
				public tPoint3D[] FillStrokePoints(int iNumStrokePoints)
				{
					tPoint3D[] pStrokePoints = new tPoint3D[iNumStrokePoints];
					FillStrokePoints(pStrokePoints);
					return pStrokePoints;
				}
			}
			class _cCardinalCurve : _cHermiteCurve
			{
				public _cCardinalCurve(tPoint3D[] pControlPoints, double dTangentStrength)
					: base(pControlPoints)
				{
					CalculateTangents(dTangentStrength);
					CalculateLength(1000);
				}
				/// <summary>
				/// End tangents use the single adjacent difference, and the interior tangent at i+1
				/// is (P[i+2] - P[i]) * strength. For x = 0, 1, 3 with strength 0.5, the middle
				/// tangent is 1.5. At least two points are needed.
				/// </summary>
				protected void CalculateTangents(double tangentStrength)
				{
					int i;
					int iCount = NumberOfControlPoints;
					m_pControlPoints[0].Tangent = (m_pControlPoints[1].Position - m_pControlPoints[0].Position) * tangentStrength;
					for (i = 0; i < iCount - 2; i++)
					{
						m_pControlPoints[i + 1].Tangent = (m_pControlPoints[i + 2].Position - m_pControlPoints[i].Position) * tangentStrength;
					}
					m_pControlPoints[iCount - 1].Tangent = (m_pControlPoints[iCount - 1].Position - m_pControlPoints[iCount - 2].Position) * tangentStrength;
				}
			}
			class _cKochanekCurve : _cHermiteCurve
			{
				public _cKochanekCurve(tPoint3D[] pControlPoints, double tension, double continuity, double bias)
					: base(pControlPoints)
				{
					CalculateTangents(tension, continuity, bias);
					CalculateLength(1000);
				}
				/// <summary>
				/// Interior tangent = a * incoming difference + b * outgoing difference. The first
				/// tangent is the plain first difference, and the last copies its neighbour's
				/// tangent.
				/// </summary>
				protected void CalculateTangents(double tension, double continuity, double bias)
				{
					int i;
					int iCount = NumberOfControlPoints;
					double a = 0.5 * (1 - tension) * (1 + continuity) * (1 + bias);
					double b = 0.5 * (1 - tension) * (1 - continuity) * (1 - bias);
					tPoint3D p2p1, p1p0;
					m_pControlPoints[0].Tangent = m_pControlPoints[1].Position - m_pControlPoints[0].Position;
					for (i = 0; i < iCount - 2; i++)
					{
						p2p1 = (m_pControlPoints[i + 1].Position - m_pControlPoints[i].Position);
						p1p0 = (m_pControlPoints[i + 2].Position - m_pControlPoints[i + 1].Position);

						p2p1.x = p2p1.x * a;
						p2p1.y = p2p1.y * a;
						p2p1.z = p2p1.z * a;

						p1p0.x = p1p0.x * b;
						p1p0.y = p1p0.y * b;
						p1p0.z = p1p0.z * b;
						m_pControlPoints[i + 1].Tangent = p2p1 + p1p0;
					}
					m_pControlPoints[iCount - 1].Tangent = m_pControlPoints[iCount - 2].Tangent;
				}
			}

			#endregion

			#region Nurbs

			/// <summary>
			/// Builds a clamped knot vector of n + k values: k zeros, n - k interior knots placed
			/// from cumulative chord lengths, and k copies of the end value n - k + 1.
			/// </summary>
			private static void Nurbs_MakeKnotChordLengthed(tPoint3D[] pControlPoints, int k, float[] knotvs)
			{
				int i;
				int n = pControlPoints.GetLength(0);
				int l = n + k; // l : number of knot

				float[] d = new float[n];
				float knotLength2, knotLength1;
				float S = 0;

				for (i = 0; i < n; i++)
				{
					d[i] = 0;
				}
				// d[i] holds the distance from point i to point i+1, and S holds their total;
				// d[n-1] stays 0.
				for (i = 1; i < n; i++)
				{
					d[i - 1] = (float)tPoint3D.Length((pControlPoints[i]), (pControlPoints[i - 1]));
					S += d[i - 1];
				}
				for (i = 0; i < k; i++)
				{
					knotvs[i] = 0;
				}

				int m = n - 1;
				for (i = 0; i < m - k + 1; i++)
				{
					knotLength2 = 0;
					for (int j = 0; j <= i; j++)
					{
						knotLength2 += d[j];
					}
					// For n = 5 and k = 4 there is one interior knot, (d0 + d1 / 2) * 2 / S, so
					// the knots are 0,0,0,0, that value, 2,2,2,2.
					knotLength1 = ((i + 1) / ((float)m - (float)k + 2)) * d[i + 1] + knotLength2;
					knotvs[k + i] = (knotLength1 * (((float)m - (float)k + 2))) / S;
				}

				for (i = m + 1; i < l; i++)
				{
					knotvs[i] = (float)m - (float)k + 2;
				}

			}
			/// <summary>
			/// Uniform clamped alternative: the value repeats for the first k knots and from index
			/// n + 1 on, rising by 1 in between. For n = 5 and k = 4 this gives 0,0,0,0,1,2,2,2,2,
			/// the same range as the chord-length version.
			/// </summary>
			private static void Nurbs_MakeKnotMultiplicity(int iNumControlPoints, int k, float[] knotvs)
			{
				int l = iNumControlPoints + k; // l : number of knot
				int m = iNumControlPoints + 2;
				knotvs[0] = 0;
				for (int i = 1; i < l; i++)
				{
					knotvs[i] = (i < k || i >= m - 1) ? (knotvs[i - 1]) : (knotvs[i - 1] + 1);
				}
			}
			// k means degree of curve.
			// t means position on curve or length.
			// knotvs means knot values.
			private static void Nurbs_GetBasisFunctionValues(int iNumControlPoints, int k, float[] knotvs, float[] homogeneusWeights, float t, float[] nbasisValues)
			{
				int i, j, l;
				float t0, t1;
				// Cox-de Boor recursion done in place: level j overwrites tmpnb[i] while tmpnb[i +
				// 1] still holds the level j - 1 value, which the ascending i order guarantees.
				float[] tmpnb = new float[iNumControlPoints + k];

				l = (iNumControlPoints + k);
				for (i = 0; i < l - 1; i++)
				{
					// Level 1 is 1 only on the half-open span that contains t.
					tmpnb[i] = (t >= knotvs[i] && t < knotvs[i + 1]) ? 1 : 0;
				}

				for (j = 2; j <= k; j++)
				{
					for (i = 0; i < l - j; i++)
					{
						// Zero checks skip terms whose lower-level value is 0, which also avoids
						// 0/0 where repeated knots make the denominator zero.
						if (tmpnb[i] != 0)
							t0 = (((t - knotvs[i]) * (tmpnb[i])) / (knotvs[i + j - 1] - knotvs[i]));
						else
							t0 = 0;
						if (tmpnb[i + 1] != 0)
							t1 = ((knotvs[i + j] - t) * (tmpnb[i + 1])) / (knotvs[i + j] - knotvs[i + 1]);
						else
							t1 = 0;
						tmpnb[i] = t0 + t1;
					}
				}

				// At the last knot no half-open span contains t, so the last basis value is set to
				// 1 and the curve ends on the last control point.
				if (t == knotvs[l - 1])
				{
					tmpnb[iNumControlPoints - 1] = 1;
				}
				// With weights, each value is scaled by its weight and divided by the weighted
				// sum; a zero sum yields 0.
				if (homogeneusWeights != null)
				{
					float deno = 0;
					// works for wi > 0
					for (i = 1; i < iNumControlPoints; i++)
					{
						deno = deno + (tmpnb[i]) * (homogeneusWeights[i]);
					}

					for (i = 1; i < iNumControlPoints; i++)
					{
						nbasisValues[i] = (deno == 0) ? 0 : ((tmpnb[i]) * (homogeneusWeights[i])) / (deno);
					}
				}
				else
				{
					for (i = 0; i < iNumControlPoints; i++)
					{
						nbasisValues[i] = tmpnb[i];
					}
				}

			}

			#endregion
		}
}
