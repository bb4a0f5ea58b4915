using System;


using System.Drawing;

namespace LORVETEC.Graphics.GeomEngine
{
/// <summary>
/// This class represents an elliptical geometry, but in theory, using the
/// xScale and yScale properties, we can make ellipses out of the given data.
/// </summary>
	[Serializable]
	public class cEllipse: IGorgObject
	{

		/*
		 *	Members
		 */
		// The number of stroke points defines the level of tessilation, and thus
		//	the resolution of the circle 
		private const int CNS_NUM_STROKE_POINTS = 32;

		#region ********** Instance Members **********

		/// <summary>
		/// The Center point of the ellipse.
		/// </summary>
		public tPoint3D Center;

		/// <summary>
		/// The radius of the ellipse.
		/// </summary>
		public double			Rad;

		#endregion ********** Instance Members **********



		#region Constructors
	
		/// <summary>
		/// Constructor with no parameters.
		/// </summary>
		public cEllipse()
		{
			// Centre keeps its default value; only the radius is given a non-zero default.
			Rad			= 1.0;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="oEllipse"></param>
		public cEllipse(cEllipse oEllipse)
		{
			this.Center		= oEllipse.Center;
			this.Rad		= oEllipse.Rad;
		}

		/// <summary>
		/// Constructor that sets the Center point and the Radius.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRad"></param>
		public cEllipse(tPoint3D oCenter, double dRad)
		{
			Center		= oCenter;
			Rad		= dRad;
		}

		/// <summary>
		/// Constructor that sets the Center and the radius.
		/// </summary>
		/// <param name="xCenter"></param>
		/// <param name="yCenter"></param>
		/// <param name="zCenter"></param>
		/// <param name="dRad"></param>
		public cEllipse(double xCenter, double yCenter, double zCenter, double dRad)
		{
			Center		= new tPoint3D(xCenter, yCenter, zCenter);
			Rad		= dRad;
		}

		#endregion Constructors

		/// <summary>
		/// Sets the attributes of the ellipse <see cref="cEllipse"></see>.
		/// </summary>
		/// <param name="xCenter"></param>
		/// <param name="yCenter"></param>
		/// <param name="zCenter"></param>
		/// <param name="dRad"></param>
		public void SetData(double xCenter, double yCenter, double zCenter, double dRad)
		{
			Center.x	= xCenter;
			Center.y	= yCenter;
			Center.z	= zCenter;
			Rad		= dRad;
		}

		/// <summary>
		/// Sets the attributes of the ellipse <see cref="cEllipse"></see>.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRad"></param>
		public void SetData(tPoint3D oCenter, double dRad)
		{
			Center		= oCenter;
			Rad		= dRad;
		}

		#region Spatial Logic

		/// <summary>
		/// Returns the extent of this ellipse <see cref="cEllipse"></see>.
		/// </summary>
		/// <returns></returns>
		public cExtent GetExtent()
		{
			cExtent oEllipseExt = new cExtent();
			oEllipseExt.xLow	= this.Center.x - this.Rad;
			oEllipseExt.xHigh	= this.Center.x + this.Rad;
			oEllipseExt.yLow	= this.Center.y - this.Rad;
			oEllipseExt.yHigh	= this.Center.y + this.Rad;
			oEllipseExt.zLow	= this.Center.z - this.Rad;
			oEllipseExt.zHigh	= this.Center.z + this.Rad;

			return oEllipseExt;
		}

		/// <summary>
		/// Checks a spatial linear or arc element <see cref="cElement"></see> against this ellipse <see cref="cEllipse"></see>. 
		/// <remarks>
		/// by this ellipse <see cref="cEllipse"></see>. There is no true spatial check for arc geometries, the function arc geometries against ellipses
		/// uses the following logic:
		/// <list type="bullet">
		///		<item>
		///		<description><p>Overlaps - checks the bounding boxes for collision detection</p></description>
		///		</item>
		///		<item>
		///		<description><p>Contains - checks to see if all of the points in the "CheckElement" passed
		///		in are contained inside this ellipse <see cref="cEllipse"></see>.
		///		"Contains" in the case of ellipses is defined by using the unit circle equation x2 + y2 = r2.
		///		Once this is done, the center point of the circle is being used as the center point of the point
		///		being checked in the arc geometry. If the point that is being checked in the "CheckElement" is
		///		in this ellipse <see cref="cEllipse"></see>, the "Contains" will return true, otherwise it will return false.<rc>
		///		Crosses - checks all the points in the "CheckElement" defined inside this ellipse <see cref="cEllipse"></see>,
		///		and also creates a stroked representation of an ellipse of this ellipse <see cref="cEllipse"></see>, and performs a
		///		test against that element. If any of the points contained in the "CheckElement" are inside this ellipse<see cref="cEllipse"></see>
		///		Contains will return true, otherwise, it will compute the stroked representation of an ellipse of this ellipse <see cref="cEllipse"></see>.
		///		</description>
		///		</item>
		///	</list>
		/// </remarks>
		/// </summary>
		/// <param name="eSearchingMode"></param>
		/// <param name="oTstElement"></param>
		/// <returns></returns>
		public bool CheckSpatial(eSearchingModes eSearchingMode, cElement oTstElement)
		{
			// geometry must have radius and geometry must contain points
			if(this.Rad <= 0.0 || oTstElement.Type == eGeometryTypes.Null)
				return false;
			else if(oTstElement.Geometry.NumPoints <= 0)
				return false;

			// check the bounds
			cExtent oEllipseExt = this.GetExtent();
			// A bounding-box miss rules out every mode, and for Overlaps a box hit alone is taken
			// as the answer.
			if(!oEllipseExt.Overlaps2D(oTstElement.GetExtent()))
				return false;
			else if(eSearchingMode == eSearchingModes.Overlaps)
				return true;

			// in the case of ellipses, do what is required per search type
			tPoint3D oDiff;
			// Comparisons use squared distances so no square root is taken; only X and Y count
			// here, the Z offset is ignored.
			double dRadSquared = this.Rad * this.Rad;
			switch(eSearchingMode)
			{
			case eSearchingModes.Contains:
				// check if any point in the checkElement is outside of the Radial circle
				// Circular means x2 + y2 = r2, and in the case of ellipses, they are offset
				// from their true Center point
				for(int i = 0,
						iSize = oTstElement.Geometry.NumPoints;
						i < iSize;
						i++)
				{
					oDiff = oTstElement.Geometry.pPoints[i] - this.Center;
					// One vertex outside the radius is enough to fail Contains.
					if(tPoint3D.LengthSquared2D(oDiff.x, oDiff.y) > dRadSquared)
						return false;
				}

				return true;

			case eSearchingModes.Crosses:
				for(int i = 0,
						iSize = oTstElement.Geometry.NumPoints;
						i < iSize;
						i++)
				{
					oDiff = oTstElement.Geometry.pPoints[i] - this.Center;
					// Any vertex on or inside the circle counts as crossing; only when none are
					// inside is the stroked outline tested.
					if(tPoint3D.LengthSquared2D(oDiff.x, oDiff.y) <= dRadSquared)
						return true;
				}

				// Check the stroked ellipse at the same time
				cElement oCircle = cEllipse.CreateCircle(this.Center, this.Rad,
								CNS_NUM_STROKE_POINTS * 2);
				return oCircle.CheckSpatial(eSearchingModes.Crosses, oTstElement);

			case eSearchingModes.Touches:
				for(int i = 0,
						iSize = oTstElement.Geometry.NumPoints;
						i < iSize;
						i++)
				{
					oDiff = oTstElement.Geometry.pPoints[i] - this.Center;
					// The tolerance is on squared lengths, so its width in distance shrinks as the
					// radius grows: for radius 10 it is about 0.0005 units.
					if(Math.Abs(tPoint3D.LengthSquared2D(oDiff.x, oDiff.y) - dRadSquared) < .01)
						return true;
				}

				return false;

			case eSearchingModes.Within:
				/*
				Search for Geometry Features inside this geometry and return the List of Indices
				beginning from the Tail of the Skip List. Any Polygon (Closed Geometry) that has
				all of its Vertices Within (inside) the feature will be considered a valid match.
				* Geometry must be a (Closed) Polygon to be considered a possible valid match.
				* If it has all of its vertices within the feature, then it is a true match.
				*/

				// Only Polygons are WITHIN a circle
				if(oTstElement.Type != eGeometryTypes.Polygon)
					return false;

				// The circle is stroked with twice the default resolution before the polygon test.
				cElement oCircle2 = cEllipse.CreateCircle(this.Center, this.Rad, CNS_NUM_STROKE_POINTS * 2);
				return oCircle2.CheckSpatial(eSearchingModes.Within, oTstElement);

			default:
				break;
			}


			// Modes not handled above report true once the box test has passed.
			return true;
		}

		#endregion Spatial Logic

		#region Spatial Index

		/// <summary>
		/// Determines if this point overlaps this cEllipse <see cref="cEllipse"></see>.
		/// </summary>
		/// <param name="oPoint"></param>
		/// <returns></returns>
		public bool Overlaps(tPoint3D oPoint)
		{
			// Unlike CheckSpatial this test includes the Z offset, so it is a sphere test.
			return ((Center.x - oPoint.x) * (Center.x - oPoint.x) +
					(Center.y - oPoint.y) * (Center.y - oPoint.y) +
					(Center.z - oPoint.z) * (Center.z - oPoint.z)) <= this.Rad * this.Rad;
		}

		/// <summary>
		/// Determines if this cEllipse <see cref="cEllipse"></see> overlaps this point.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		public bool Overlaps(double x, double y, double z)
		{
			return ((Center.x - x) * (Center.x - x) +
					(Center.y - y) * (Center.y - y) +
					(Center.z - z) * (Center.z - z)) <= this.Rad * this.Rad;
		}

		/// <summary>
		/// Determines if this cEllipse <see cref="cEllipse"></see> overlaps this bounding box
		/// (cExtent <see cref="cExtent"></see>).
		/// </summary>
		/// <param name="oExtent"></param>
		/// <returns></returns>
		public bool Overlaps(cExtent oExtent)
		{
			// set the ll and ur extents of this bounding box accordingly
			cExtent oBBox		= new cExtent(oExtent);
			// create an outer bounding box ...
            oBBox.OffsetRectangle(Rad, Rad, Rad);
			// See if the point is in the bounding box ...
			return oBBox.Contains(this.Center);
		}

		/// <summary>
		/// Determines if this cEllipse <see cref="cEllipse"></see> overlaps this bounding box.
		/// </summary>
		/// <param name="xlow"></param>
		/// <param name="ylow"></param>
		/// <param name="xhigh"></param>
		/// <param name="yhigh"></param>
		/// <param name="zlow"></param>
		/// <param name="zhigh"></param>
		/// <returns></returns>
		public bool Overlaps(double xlow, double ylow, double xhigh, double yhigh,
							double zlow, double zhigh)
		{
			// set the ll and ur extents of this bounding box accordingly
			cExtent oBBox		= new cExtent(xlow, ylow, xhigh, yhigh, zlow, zhigh);
			// create an outer bounding box ...
            oBBox.OffsetRectangle(Rad, Rad, Rad);
			// See if the point is in the bounding box ...
			return oBBox.Contains(this.Center);
		}



		#endregion

		#region GorgEngine Transformations

		/// <summary>
		/// Transform the point p and store it in itself.
		/// </summary>
		/// <param name="eInputSRS">The Project Coordinate System (World) in which
		///							the point coordinates are defined in</param>
		/// <param name="eOutputSRS">The Coordinate System that we want to define
		///							the point in</param>
		/// <param name="oOrgWorld">The Origin of the World</param>
		public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
			this.Center.ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
		}


		/// <summary>
		/// Transform the point p and store it in itself.
		/// </summary>
		/// <param name="eInputSRS">The Project Coordinate System (World) in which
		///							the point coordinates are defined in</param>
		/// <param name="eOutputSRS">The Coordinate System that we want to define
		///							the point in</param>
		/// <param name="oOrgWorld">The Origin of the World</param>
		public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
			this.Center.ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
		}

		/// <summary>
		/// Translate the point p by a specified set of offsets and store it in itself.
		/// </summary>
		/// <param name="dx">The x-offset to adjust</param>
		/// <param name="dy">The y-offset to adjust</param>
		/// <param name="dz">The z-offset to adjust</param>
		public void Translate(double dx, double dy, double dz)
		{
			this.Center.Translate(dx, dy, dz);
		}

		#endregion


		#region Miscellaneous

		/// <summary>
		/// Returns if this is a 3D or 2D ellipse
		/// </summary>
		/// <returns></returns>
		public bool Is3D()
		{
			// Any non-zero centre Z counts as 3D, regardless of the radius.
			return !(this.Center.z == 0);
		}

		#endregion

		#region Ellipse Replica Creation


		/// <summary>
		/// Creates a graphic geometry that represents an ellipse as a stroked line.
		/// </summary>
		/// <param name="eGeometryType"></param>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="iStrokePoints"></param>
		/// <param name="dStartAngle"></param>
		/// <param name="dEndAngle"></param>
		/// <returns></returns>
		private static cElement CreateInstance(eGeometryTypes eGeometryType, 
								tPoint3D oCenter,
								double dRadius, int iStrokePoints, 
								double dStartAngle, double dEndAngle)
		{
			cElement oInstance	= new cElement();
			oInstance.Type		= eGeometryType;

			// Arcs and circles need these properties
			oInstance.pProperties	= new cProperty[]{
							new cProperty("shape", ePropertyTypes.Geometry, eGeometryType),
							new cProperty("radius", ePropertyTypes.Double, dRadius),
							new cProperty("xscale", ePropertyTypes.Double, dRadius),
							new cProperty("yscale", ePropertyTypes.Double, dRadius)
											};

			double		dAngle;
			double		dTempAngle;
			double		dTempX, dTempY;
			int			i;


			switch(eGeometryType)
			{
			// and point (1 vertex)
			case eGeometryTypes.Point:

				// An unstroked circle keeps only its centre; the radius lives in the properties
				// above.
				oInstance.State				= eGeometryStates.Circle;

				oInstance.m_oGeometry.NumPoints	= 1;
				oInstance.m_oGeometry.pPoints		= new tPoint3D[]{oCenter};

				break;

			// an arc (stroke points)
			case eGeometryTypes.Line:

				oInstance.State				= eGeometryStates.Arc;

				oInstance.m_oGeometry.NumPoints	= iStrokePoints;
				oInstance.m_oGeometry.pPoints		= new tPoint3D[iStrokePoints];

				// The divisor is one less than the point count so the first point sits on the
				// start angle and the last exactly on the end angle, e.g. 0 to π with 5 points
				// steps by π/4. A count of 1 divides by zero and the step becomes infinite or NaN.
				dAngle		= (dEndAngle - dStartAngle) / 
										(double)(iStrokePoints - 1);

				// Compute the stroke points. This is not a polygon even thought they will
				// appear as being closed --- they are actually drawn with a NUL at the
				// beginning of the ring and there are duplicate points at the end of the
				// ring that are artifacts of how the ellipse geometry is computed. For
				// the ellipses theta will always go from 0 to 2 PI.
				for(i = 0; i < iStrokePoints; i++)
				{

					dTempAngle			= dStartAngle + (i*dAngle);
					ComputePointOnArc2D(dRadius, dRadius, 0,
												dTempAngle, out dTempX, out dTempY);

					oInstance.m_oGeometry.pPoints[i].x	= oCenter.x + dTempX;
					oInstance.m_oGeometry.pPoints[i].y	= oCenter.y + dTempY;
					oInstance.m_oGeometry.pPoints[i].z	= oCenter.z;
				}

				break;

			// a circle (stroked - with vertices defining points on the arc)
			case eGeometryTypes.Polygon:

				oInstance.State				= eGeometryStates.Circle;

				// One slot more than the stroke count so the ring can be closed by copying the
				// first point into the last slot below.
				oInstance.m_oGeometry.NumPoints	= iStrokePoints + 1;
				oInstance.m_oGeometry.pPoints		= new tPoint3D[iStrokePoints + 1];

				// This branch divides (start - end), the reverse of the arc branch, so with the
				// circle defaults 0 and 2π the step is negative and the ring is traced clockwise
				// from angle 0. With 32 stroke points the step is -2π/31, so point 31 lands back
				// on angle -2π, the same place as point 0.
				dAngle		= (dStartAngle - dEndAngle) / 
										(double)(iStrokePoints - 1);

				// Compute the stroke points. This is not a polygon even thought they will
				// appear as being closed --- they are actually drawn with a NUL at the
				// beginning of the ring and there are duplicate points at the end of the
				// ring that are artifacts of how the ellipse geometry is computed. For
				// the ellipses theta will always go from 0 to 2 PI.
				for(i = 0; i < iStrokePoints; i++)
				{

					dTempAngle			= dStartAngle + (i*dAngle);
					ComputePointOnArc2D(dRadius, dRadius, 0,
												dTempAngle, out dTempX, out dTempY);

					oInstance.m_oGeometry.pPoints[i].x	= oCenter.x + dTempX;
					oInstance.m_oGeometry.pPoints[i].y	= oCenter.y + dTempY;
					oInstance.m_oGeometry.pPoints[i].z	= oCenter.z;
				}

				// Closes the ring explicitly; together with the last stroked point already landing
				// on the start angle, the ring ends with two points at the start position.
				oInstance.m_oGeometry.pPoints[iStrokePoints] = oInstance.m_oGeometry.pPoints[0];

				break;
			default:

				break;
			}

			return oInstance;
		}

		/// <summary>
		/// Creates an arc (line) geometry element <see cref="cElement"></see>.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="iStrokePoints"></param>
		/// <param name="dStartAngle"></param>
		/// <param name="dEndAngle"></param>
		/// <returns></returns>
		public static cElement CreateArc(tPoint3D oCenter, double dRadius,
										int iStrokePoints, double dStartAngle, 
										double dEndAngle)
		{
			return cEllipse.CreateInstance(eGeometryTypes.Line, oCenter,
										dRadius, iStrokePoints, dStartAngle, dEndAngle);
		}

		/// <summary>
		/// Creates an arc (line) geometry element <see cref="cElement"></see>.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="dStartAngle"></param>
		/// <param name="dEndAngle"></param>
		/// <returns></returns>
		public static cElement CreateArc(tPoint3D oCenter, double dRadius, 
										double dStartAngle, double dEndAngle)
		{
			return cEllipse.CreateArc(oCenter, dRadius, 
										CNS_NUM_STROKE_POINTS, dStartAngle, dEndAngle);
		}

		/// <summary>
		/// Creates an arc (line) geometry element <see cref="cElement"></see>.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="iStrokePoints"></param>
		/// <param name="oStartPt"></param>
		/// <param name="oEndPt"></param>
		/// <param name="bArcByCCW"></param>
		/// <returns></returns>
		internal static cElement CreateArc(tPoint3D oCenter, double dRadius, 
										int iStrokePoints, 
										tPoint3D oStartPt, tPoint3D oEndPt,
										bool bArcByCCW)
		{
			// First translate into our circle (offset)
			tPoint3D	oStartPtAdjusted, oEndPtAdjusted;
			oStartPtAdjusted		= oStartPt - oCenter;
			// Normalize these so we guarantee that we have a direction vector of 
			// 1.0 from the Center
			oStartPtAdjusted.Normalize();

			oEndPtAdjusted			= oEndPt - oCenter;
			oEndPtAdjusted.Normalize();


			// Compute angles, in this case we compute magnitude first (in radians)
			// then move CCW (add) or CW (sub) 
			double		dStartAngle		= tPoint3D.GetAngle(tPoint3D.AxisX, oStartPtAdjusted);
			double		dEndAngle		= tPoint3D.GetAngle(tPoint3D.AxisX, oEndPtAdjusted);
			// In case we are going CCW, then we need to have a starting angle of
			// ZERO and ending angle of 0 <= end <= 360
			if(bArcByCCW && dEndAngle - dStartAngle < 0)
			{
				dEndAngle		+= 2*Math.PI;
			}

			// Normalize the angles so the start is within [0,2PI] and the end within one turn of it
			while(dStartAngle > 2*Math.PI)
			{
				dStartAngle		-= 2*Math.PI;
			}
			while(dEndAngle - dStartAngle > 2*Math.PI)
			{
				dEndAngle		-= 2*Math.PI;
			}
			
			// if we are by CW, then we need to find the difference
			if(!bArcByCCW)
			{
				// For a clockwise arc the end angle is placed below the start by the size of the
				// angular gap, so the stroke step in the arc builder comes out negative.
				dEndAngle			= dStartAngle - Math.Abs(dEndAngle - dStartAngle);
			}

			return cEllipse.CreateInstance(eGeometryTypes.Line, oCenter,
										dRadius, iStrokePoints, dStartAngle, dEndAngle);
		}

		internal static cElement CreateArc(tPoint3D oCenter, double dRadius,
									tPoint3D oStartPt, tPoint3D oEndPt, bool bArcByCCW)
		{
			return cEllipse.CreateArc(oCenter, dRadius, CNS_NUM_STROKE_POINTS,
											oStartPt, oEndPt, bArcByCCW);
		}


		/// <summary>
		/// Creates an arc <see cref="cElement"></see>.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="iStrokePoints"></param>
		/// <param name="oStartPt"></param>
		/// <param name="oEndPt"></param>
		/// <returns></returns>
		public static cElement CreateArc(tPoint3D oCenter, double dRadius, 
										int iStrokePoints, 
										tPoint3D oStartPt, tPoint3D oEndPt)
		{
			// First translate into our circle (offset)
			tPoint3D	oStartPtAdjusted, oEndPtAdjusted;
			oStartPtAdjusted		= oStartPt - oCenter;
			// Normalize these so we guarantee that we have a direction vector of 
			// 1.0 from the Center
			oStartPtAdjusted.Normalize();

			oEndPtAdjusted			= oEndPt - oCenter;
			oEndPtAdjusted.Normalize();


			// Compute angles, in this case we compute magnitude first then move CCW
			// (add) or CW (sub) 
			double		dStartAngle		= tPoint3D.GetAngle(tPoint3D.AxisX, oStartPtAdjusted, false);
			double		dEndAngle		= tPoint3D.GetAngle(tPoint3D.AxisX, oEndPtAdjusted, false);
			double		dAdjustedEndAngle	= dEndAngle;
			// When the start is in the upper half-plane and the end in the lower, the end is tried
			// again as a positive angle past π.
			if(dEndAngle < 0.0 && dStartAngle > 0.0)
			{
				dAdjustedEndAngle		= 2 * Math.PI + dEndAngle;
			}
			
			// See if we have a direction sign
			double		dSweptAngle		= tPoint3D.GetAngle(oStartPtAdjusted, oEndPtAdjusted, false);
			// The wrapped end angle is kept only when the sweep it implies matches the direct
			// angle between the two directions within 0.0001 radians.
			if(Math.Abs(Math.Abs(dSweptAngle) - Math.Abs(dAdjustedEndAngle - dStartAngle)) <= .0001)
			{
				dEndAngle			= dAdjustedEndAngle;
			}


			return cEllipse.CreateInstance(eGeometryTypes.Line, oCenter,
										dRadius, iStrokePoints, dStartAngle, dEndAngle);
		}

		/// <summary>
		/// Creates an arc <see cref="cElement"></see>.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="oStartPt"></param>
		/// <param name="oEndPt"></param>
		/// <returns></returns>
		public static cElement CreateArc(tPoint3D oCenter, double dRadius,
										tPoint3D oStartPt, tPoint3D oEndPt)
		{
			return cEllipse.CreateArc(oCenter, dRadius, CNS_NUM_STROKE_POINTS,
											oStartPt, oEndPt);
		}

		/// <summary>
		/// A circle <see cref="cElement"></see>. When bStrokeGeometry is false, the circle is
		/// unstroked (it will just have a radius and a Center point).
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="iStrokePoints"></param>
		/// <param name="bStrokeGeometry"></param>
		/// <returns></returns>
		public static cElement CreateCircle(tPoint3D oCenter, double dRadius, 
										int iStrokePoints, bool bStrokeGeometry)
		{
			return cEllipse.CreateInstance(	(bStrokeGeometry ? eGeometryTypes.Polygon : eGeometryTypes.Point),
									oCenter, dRadius, iStrokePoints, 0, 2 * Math.PI);
		}
		public static cElement CreateCircle(tPoint3D oCenter, double dRadius, 
										bool bStrokeGeometry)
		{
			return cEllipse.CreateInstance((bStrokeGeometry ? eGeometryTypes.Polygon : eGeometryTypes.Point),
						oCenter, dRadius, CNS_NUM_STROKE_POINTS, 0, 2 * Math.PI);
		}

		/// <summary>
		/// A stroked polygon <see cref="cElement"></see> with stroke points defined by iStrokePoints.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <param name="iStrokePoints"></param>
		/// <returns></returns>
		public static cElement CreateCircle(tPoint3D oCenter, double dRadius, int iStrokePoints)
		{
			return cEllipse.CreateCircle(oCenter, dRadius, iStrokePoints, true);
		}

		/// <summary>
		/// A stroked polygon (circle) geometry with a default number of stroke points. In this case,
		/// the number of stoke points is CNS_NUM_STROKE_POINTS.
		/// </summary>
		/// <param name="oCenter"></param>
		/// <param name="dRadius"></param>
		/// <returns></returns>
		public static cElement CreateCircle(tPoint3D oCenter, double dRadius)
		{
			return cEllipse.CreateCircle(oCenter, dRadius, CNS_NUM_STROKE_POINTS, true);
		}

		#endregion Ellipse Replica Creation

		#region Ellipse Definition (Structure Data) Computation

		/// <summary>
		/// Computes an arc element's <see cref="cElement"></see> structure data. This
		/// means that the arc's attributes are calculated and returned. Attributes
		/// include Center point, radius, and the start and end angles. This method
		/// uses the first and last point in the Geometry to compute these root
		/// datum.
		/// </summary>
		/// <param name="oElement"></param>
		/// <param name="oUseProperties">Null forces the cElement properties</param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <param name="pStartAngle"></param>
		/// <param name="pEndAngle"></param>
		/// <returns></returns>
		public static bool GetArcDef(cElement oElement, cProperty[] oUseProperties,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY,
						out double pStartAngle, out double pEndAngle)
		{
			// these are the starting defaults ...
			int iPropertyIndex	= -1;
			// Passing null falls back to the element's own properties; editors pass pending values
			// instead.
			if(oUseProperties == null)
				oUseProperties	= oElement.pProperties;

			// A geometry only qualifies if its state carries the arc or circle flag; anything else
			// gets zeroed outputs and false.
			if(	oElement.m_oGeometry.pPoints != null && 
				((oElement.State & eGeometryStates.Arc) != eGeometryStates.None ||
				 (oElement.State & eGeometryStates.Circle) != eGeometryStates.None))
			{
				pStartAngle	= 0;
				pEndAngle	= 2 * Math.PI;

				// Defaults
				if(oElement.m_oGeometry.NumPoints == 1)
				{
					// We already have the root data
					pCenter		= oElement.m_oGeometry.pPoints[0];

					// radius
					iPropertyIndex	= cProperty.IndexOfProperty("radius", oUseProperties);
					if(iPropertyIndex != -1)
					{
						pRadiusX = pRadiusY = Convert.ToDouble(oUseProperties[iPropertyIndex].Value);
					}
					else
					{
						iPropertyIndex	= cProperty.IndexOfProperty("xscale", oUseProperties);
						pRadiusX	= iPropertyIndex != -1 ? Convert.ToDouble(oUseProperties[iPropertyIndex].Value) : 1;
						iPropertyIndex	= cProperty.IndexOfProperty("yscale", oUseProperties);
						pRadiusY	= iPropertyIndex != -1 ? Convert.ToDouble(oUseProperties[iPropertyIndex].Value) : 1;
					}

				}
				// Compute it from the vertices (we have only the Convex Hull, and so we need a 
				// minimum of 3 points to compute any meaningful structure data (i.e. we need
				// 2 radii {major, minor axes} so that we can discover if we have an elliptical
				// arc instead of a circular arc)
				else
				{
					bool	bCircle		= !((oElement.State & eGeometryStates.Circle) 
										== eGeometryStates.None);
					// Connect lines from first point to the middle point, then from the
					// middle point to the last point to determine the minimum bounding
					tPoint3D	pt0		= (oElement.m_oGeometry.pPoints[0]);
					// A closed circle takes samples a third and two thirds of the way round so the
					// three points are spread out; an open arc takes its middle and last vertex
					// instead. With 65 points on a circle the indices are 0, 21 and 43.
					tPoint3D	pt1		= (oElement.m_oGeometry.pPoints[(bCircle ? (oElement.m_oGeometry.NumPoints/3) : (oElement.m_oGeometry.NumPoints/2))]);
					tPoint3D	pt2		= (oElement.m_oGeometry.pPoints[(bCircle ? (2 * oElement.m_oGeometry.NumPoints/3) : (oElement.m_oGeometry.NumPoints - 1))]);

					// The outward-facing normals depend on the winding, so a clockwise ring swaps
					// its first and third samples to make the pair follow a counter-clockwise
					// rule.
					if(bCircle && !oElement.Geometry.IsCCW())
					{
						// Make sure pt0, then pt1 in computing the normals follow a CCW Rule so that all of them face outward ...
						tPoint3D	tempPt		= pt0;
						pt0						= pt2;
						pt2						= tempPt;
					}

					// Crossing a chord with the Z axis gives a vector perpendicular to it in the
					// XY plane; the centre lies on the perpendicular bisector of each chord, which
					// is what the mid-point and this normal build.
					tPoint3D	pt0Normal		= (pt0 - pt1)^tPoint3D.AxisZ;
					pt0Normal.Normalize();
					tPoint3D	pt1Normal		= (pt1 - pt2)^tPoint3D.AxisZ;
					pt1Normal.Normalize();

					tPoint3D	pt0MidPoint		= tPoint3D.GetMiddlePoint(pt0, pt1);
					tPoint3D	pt1MidPoint		= tPoint3D.GetMiddlePoint(pt1, pt2); 
					// Each bisector is turned into a segment 10000 units long in both directions,
					// because the intersection test works on finite segments. A centre lying
					// farther than that from a chord mid-point is not found and the method returns
					// false.
					tPoint3D	pt0Norm			= pt0MidPoint + pt0Normal.ToLength(10000);
					tPoint3D	pt0NormRev		= pt0MidPoint + pt0Normal.ToLength(10000).Negative();
					tPoint3D	pt1Norm			= pt1MidPoint + pt1Normal.ToLength(10000);
					tPoint3D	pt1NormRev		= pt1MidPoint + pt1Normal.ToLength(10000).Negative();

					// Attempt to find their point of intersection to find the circle's center ...
					if(	cLine.Crossings2D(pt0MidPoint, pt0Norm, pt1MidPoint, pt1Norm, out pt0Normal, out pt1Normal) == 1 ||
						cLine.Crossings2D(pt0MidPoint, pt0Norm, pt1MidPoint, pt1NormRev, out pt0Normal, out pt1Normal) == 1 ||
						cLine.Crossings2D(pt0MidPoint, pt0NormRev, pt1MidPoint, pt1Norm, out pt0Normal, out pt1Normal) == 1 ||
						cLine.Crossings2D(pt0MidPoint, pt0NormRev, pt1MidPoint, pt1NormRev, out pt0Normal, out pt1Normal) == 1)
					{
						pCenter			= pt0Normal;
						pRadiusX	= pRadiusY = tPoint3D.Length(pCenter, pt0);;
					}
					else
					{
						// Collinear or coincident samples give parallel bisectors with no single
						// crossing, so this reports failure with an empty centre and zero radius.
						pCenter				= tPoint3D.Empty;
						pRadiusX	= pRadiusY = 0.0;
						return false;
					}

					// only if this is an arc do we compute the angles
					if((oElement.State & eGeometryStates.Arc) != eGeometryStates.None)
					{
						pt0				-= pCenter; pt0.Normalize();
						pt2				-= pCenter; pt2.Normalize();

						pStartAngle		= tPoint3D.GetAngle(tPoint3D.AxisX, pt0);
						pEndAngle		= tPoint3D.GetAngle(tPoint3D.AxisX, pt2);
						// Compute the angle. Depending on the geometry that will define the
						// orientation and direction for the angle measure. 
						if(pEndAngle - pStartAngle < 0.0)
						{
							// Keeps the end angle at or past the start angle by adding a full
							// turn, e.g. start 300° and end 30° give an end of 390°, a 90° sweep.
							pEndAngle		= (pStartAngle + ((2 * Math.PI) + (pEndAngle - pStartAngle)));
						}
					}

				}


				return true;
			}
			else
			{
				pCenter		= tPoint3D.Empty;
				pRadiusX = pRadiusY = pStartAngle = pEndAngle = 0.0;
				return false;
			}
		}
		/// <summary>
		/// Computes an arc element's <see cref="cElement"></see> structure data. This
		/// means that the arc's attributes are calculated and returned. Attributes
		/// include Center point, radius, and the start and end angles. This method
		/// uses the first and last point in the Geometry to compute these root
		/// datum.
		/// </summary>
		/// <param name="oElement">A preprocessed element.</param>
		/// <param name="pCenter">The circle Center (output)</param>
		/// <param name="pRadiusX">The primary radius (output)</param>
		/// <param name="pRadiusY">The secondary radius (output)</param>
		/// <param name="pStartAngle">The start angle (output)</param>
		/// <param name="pEndAngle">The end angle in radians</param>
		/// <returns></returns>
		public static bool GetArcDef(cElement oElement, 
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY,
						out double pStartAngle, out double pEndAngle)
		{
			return cEllipse.GetArcDef(oElement, null, out pCenter, out pRadiusX, out pRadiusY,
										out pStartAngle, out pEndAngle);
		}
		/// <summary>
		/// Same as <see cref="GetArcDef(eGeometry)."></see> except here we are using just the points. This simulates a dynamic
		/// polyline, or segmented polyline from the ground up as the rubber band circle is being
		/// tracked. This method for three points is robust enough to make all circles given a simple
		/// digitized point list. This is used in the editing and stroking methods.
		/// </summary>
		/// <param name="pThreePoints"></param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <param name="pStartAngle"></param>
		/// <param name="pEndAngle"></param>
		/// <returns></returns>
		public static bool GetArcDef(tPoint3D[] pThreePoints, 
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY,
						out double pStartAngle, out double pEndAngle)
		{
			cElement oInstance		= new cElement();
			oInstance.Type	= eGeometryTypes.Point;

			// Arcs and circles need these properties
			oInstance.State	|= eGeometryStates.Arc;

			oInstance.Geometry.NumPoints	= 3;
			oInstance.Geometry.pPoints		= pThreePoints;


			return cEllipse.GetArcDef(oInstance, out pCenter, out pRadiusX, out pRadiusY,
										out pStartAngle, out pEndAngle);
		}
		/// <summary>
		/// Same as <see cref="GetArcDef(eGeometry)."></see> except here we are using just the points. This simulates a dynamic
		/// polyline, or segmented polyline from the ground up as the rubber band circle is being
		/// tracked. This method for three points is robust enough to make all circles given a simple
		/// digitized point list. This is used in the editing and stroking methods.
		/// </summary>
		/// <param name="pt0"></param>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <param name="pStartAngle"></param>
		/// <param name="pEndAngle"></param>
		/// <returns></returns>
		public static bool GetArcDef(tPoint3D pt0, tPoint3D pt1, tPoint3D pt2,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY,
						out double pStartAngle, out double pEndAngle)
		{
			tPoint3D[]	pThreePoints	= new tPoint3D[]{pt0, pt1, pt2};
			return cEllipse.GetArcDef(pThreePoints, out pCenter, 
							out pRadiusX, out pRadiusY, out pStartAngle,
							out pEndAngle);
		}

		/// <summary>
		/// Same as <see cref="GetArcDef(eGeometry)."></see>
		/// except here we are using just the points. The points are the 3 editing
		/// points, which are defined as the StartPoint, EndPoint, and MidPoint in a 2D
		/// geometry.<br></br>
		/// 
		/// This simulates a dynamic polyline,
		/// or segmented polyline from the ground up as the rubber band circle is
		/// being tracked. This method for three points is robust enough to make all arc's given a simple
		/// digitized point list. This is primarily used in the editing and stroking methods.
		/// </summary>
		/// <param name="pThreePoints"></param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <param name="pStartAngle"></param>
		/// <param name="pEndAngle"></param>
		/// <returns></returns>
		public static bool GetArcDef(System.Drawing.Point[]  pThreePoints, 
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY,
						out double pStartAngle, out double pEndAngle)
		{
			// We need the points as a tPoint3D
			tPoint3D	pt0		= new tPoint3D(pThreePoints[0].X, pThreePoints[0].Y);
			tPoint3D	pt1		= new tPoint3D(pThreePoints[1].X, pThreePoints[1].Y);
			tPoint3D	pt2		= new tPoint3D(pThreePoints[2].X, pThreePoints[2].Y);

			tPoint3D[]	tPointsArray	= new tPoint3D[]{pt0, pt1, pt2};
			return cEllipse.GetArcDef(tPointsArray, out pCenter, 
										out pRadiusX, out pRadiusY, out pStartAngle,
										out pEndAngle);
		}
		/// <summary>
		/// Same as <see cref="GetArcDef(eGeometry)."></see>
		/// except here we are using just the points. The points are the 3 editing
		/// points, which are defined as the StartPoint, EndPoint, and MidPoint in a 2D
		/// geometry.<br></br>
		/// 
		/// This simulates a dynamic polyline,
		/// or segmented polyline from the ground up as the rubber band circle is
		/// being tracked. This method for three points is robust enough to make all arc's given a simple
		/// digitized point list. This is primarily used in the editing and stroking methods.
		/// </summary>
		/// <param name="pt0"></param>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <param name="pStartAngle"></param>
		/// <param name="pEndAngle"></param>
		/// <returns></returns>
		public static bool GetArcDef(System.Drawing.Point pt0, System.Drawing.Point pt1, 
						System.Drawing.Point pt2,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY,
						out double pStartAngle, out double pEndAngle)
		{
			System.Drawing.Point[]	tPointsArray	= new System.Drawing.Point[]{pt0, pt1, pt2};
			return cEllipse.GetArcDef(tPointsArray, out pCenter, 
										out pRadiusX, out pRadiusY, out pStartAngle,
										out pEndAngle);
		}
		/// <summary>
		/// Computes a circle element's<see cref="cElement"></see> structure data. This
		/// means that the circle's attributes are calculated and returned. Attributes
		/// include Center point, radius, and the start and end angles (which will default
		/// to 0 and 360° respectively). Since this method is used to re-configure circle data
		/// from editing, the properties are passed in. This is due to the fact that the
		/// property edits are not made until the editor SET SCALE commits the changes.
		/// </summary>
		/// <param name="oElement">A preprocessed element.</param>
		/// <param name="oUseProperties">The properties to use for computation</param>
		/// <param name="pCenter">The Center in world coordinates</param>
		/// <param name="pRadiusX">The X-axis radius</param>
		/// <param name="pRadiusY">The Y-axis radius</param>
		/// <returns></returns>
		public static bool GetCircleDef(cElement oElement, cProperty[] oUseProperties,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY)
		{
			double	dTmp1, dTmp2;
			return cEllipse.GetArcDef(oElement, oUseProperties, 
										out pCenter, out pRadiusX, out pRadiusY,
										out dTmp1, out dTmp2);
		}

		/// <summary>
		/// Computes a circle element's <see cref="cElement"></see> structure data
		/// using the element's properties.
		/// </summary>
		/// <param name="oElement">The element.</param>
		/// <param name="pCenter">The circle Center (output)</param>
		/// <param name="pRadiusX">The radius (output)</param>
		/// <param name="pRadiusY">The radius (output)</param>
		public static bool GetCircleDef(cElement oElement,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY)
		{
			double	dTmp1, dTmp2;
			return cEllipse.GetArcDef(oElement, null, 
										out pCenter, out pRadiusX, out pRadiusY,
										out dTmp1, out dTmp2);
		}
		/// <summary>
		/// Same as <see cref="GetCircleDef(eGeometry)"></see> except here we are using just the points.<br></br>
		/// 
		/// This simulates a dynamic polyline,
		/// or segmented polyline from the ground up as the rubber band circle is
		/// being tracked. This method for three points is robust enough to make all circles given a simple
		/// digitized point list. This is primarily used in the editing and stroking methods.
		/// </summary>
		/// <param name="pThreePoints">The three editing points, which are
		///				defined as the StartPoint, EndPoint, and MidPoint</param>
		/// <param name="pCenter">The Center of the circle (output)</param>
		/// <param name="pRadiusX">The primary radius (output)</param>
		/// <param name="pRadiusY">The secondary radius (output)</param>
		/// <returns></returns>
		public static bool GetCircleDef(tPoint3D[] pThreePoints, 
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY)
		{
			cElement oInstance		=new cElement();
			oInstance.Type	= eGeometryTypes.Point;

			// Arcs and circles need these properties
			oInstance.State	|= eGeometryStates.Circle;

			oInstance.Geometry.NumPoints	= 3;
			oInstance.Geometry.pPoints		= pThreePoints;


			return cEllipse.GetCircleDef(oInstance, out pCenter, out pRadiusX, out pRadiusY);
		}
		/// <summary>
		/// Same as <see cref="GetCircleDef(eGeometry)"></see> except here we are using just the points.<br></br>
		/// 
		/// This simulates a dynamic polyline,
		/// or segmented polyline from the ground up as the rubber band circle is
		/// being tracked. This method for three points is robust enough to make all circles given a simple
		/// digitized point list. This is primarily used in the editing and stroking methods.
		/// </summary>
		/// <param name="pt0">The 3 editing points</param>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		/// <param name="pCenter">The Center of the circle (output)</param>
		/// <param name="pRadiusX">The primary radius (output)</param>
		/// <param name="pRadiusY">The secondary radius (output)</param>
		/// <returns></returns>
		public static bool GetCircleDef(tPoint3D pt0, tPoint3D pt1, tPoint3D pt2,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY)
		{
			tPoint3D[]	pThreePoints	= new tPoint3D[]{pt0, pt1, pt2};
			return cEllipse.GetCircleDef(pThreePoints, out pCenter, 
												out pRadiusX, out pRadiusY);
		}
		/// <summary>
		/// Same as <see cref="GetCircleDef(eGeometry)"></see> except here we are using just the points. The points are the 3 editing
		/// points, which are defined as the StartPoint, EndPoint, and MidPoint in a 2D
		/// geometry. This simulates a dynamic polyline,
		/// or segmented polyline from the ground up as the rubber band circle is
		/// being tracked. This method for three points is robust enough to make all circles given a simple
		/// digitized point list. This is primarily used in the editing and stroking methods.
		/// </summary>
		/// <param name="pThreePoints"></param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <returns></returns>
		public static bool GetCircleDef(System.Drawing.Point[]  pThreePoints, 
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY)
		{
			// We need the points as a tPoint3D
			tPoint3D	pt0		= new tPoint3D(pThreePoints[0].X, pThreePoints[0].Y);
			tPoint3D	pt1		= new tPoint3D(pThreePoints[1].X, pThreePoints[1].Y);
			tPoint3D	pt2		= new tPoint3D(pThreePoints[2].X, pThreePoints[2].Y);

			tPoint3D[]	tPointsArray	= new tPoint3D[]{pt0, pt1, pt2};
			return cEllipse.GetCircleDef(tPointsArray, out pCenter, 
											out pRadiusX, out pRadiusY);
		}
		/// <summary>
		/// Same as <see cref="GetCircleDef(eGeometry)"></see> except here we are using just the points. The points are the 3 editing
		/// points, which are defined as the StartPoint, EndPoint, and MidPoint in a 2D
		/// geometry. This simulates a dynamic polyline,
		/// or segmented polyline from the ground up as the rubber band circle is
		/// being tracked. This method for three points is robust enough to make all circles given a simple
		/// digitized point list. This is primarily used in the editing and stroking methods.
		/// </summary>
		/// <param name="pt0"></param>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		/// <param name="pCenter"></param>
		/// <param name="pRadiusX"></param>
		/// <param name="pRadiusY"></param>
		/// <returns></returns>
		public static bool GetCircleDef(System.Drawing.Point pt0,
						System.Drawing.Point pt1, System.Drawing.Point pt2,
						out tPoint3D pCenter, out double pRadiusX, out double pRadiusY)
		{
			System.Drawing.Point[]	tPointsArray	= new System.Drawing.Point[]{pt0, pt1, pt2};
			return cEllipse.GetCircleDef(tPointsArray, out pCenter, 
											out pRadiusX, out pRadiusY);
		}

		#endregion Definition (Structure Data) Computation


		#region Helpers

		/// <summary>
		/// Polar form of an axis-aligned ellipse: for angle t the distance from the centre is
		/// sqrt(a²b² / (b²cos²t + a²sin²t)), then the point is rotated by dfAxisRotation. With a ==
		/// b the distance reduces to the radius, e.g. a = b = 2 gives sqrt(16 / 4) = 2 at every
		/// angle. Both radii zero makes the denominator zero and the result NaN.
		/// </summary>
		private static void ComputePointOnArc2D(double dfPrimary, double dfSecondary, double dfAxisRotation, double dfAngle,
												out double pdfX, out double pdfY)
		{
		
			// Compute an optimal point on the arc given the rotation along the x-axis
			double			dfInnerNum		= 0;
			double			dfInnerDenom	= 0;
			
			double			dfCos2, dfSin2;
			dfCos2			= Math.Cos(dfAngle);
			dfSin2			= Math.Sin(dfAngle);
			
			dfInnerNum		= (dfPrimary*dfPrimary) * (dfSecondary*dfSecondary);
			dfInnerDenom	= (dfSecondary*dfSecondary) * dfCos2 * dfCos2 +
				(dfPrimary*dfPrimary) * dfSin2 * dfSin2;
			
			double			dfInner, dfMag;
			double			dfXN, dfYN;
			
			dfInner		= dfInnerNum/dfInnerDenom;
			dfMag		= Math.Sqrt(dfInner);
			
			
			dfXN		= dfMag * dfCos2;
			dfYN		= dfMag * dfSin2;
			
			// This is the result of rotation:
			pdfX		= dfXN * Math.Cos(dfAxisRotation) - dfYN * Math.Sin(dfAxisRotation);
			pdfY		= dfXN * Math.Sin(dfAxisRotation) + dfYN * Math.Cos(dfAxisRotation);
		}
		
 
		#endregion
	}
}
