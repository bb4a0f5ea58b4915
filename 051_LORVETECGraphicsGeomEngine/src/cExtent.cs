using System;

namespace LORVETEC.Graphics.GeomEngine
{
    [System.Serializable]
    public class cExtent : IGorgObject
    {
        public double xLow;
        public double yLow;
        public double xHigh;
        public double yHigh;
        public double zLow;
        public double zHigh;

        # region Constructors

        //! Constructor.
        public cExtent()
        {

        }

        //! Constructor.
        public cExtent(bool bDummy)
        {
            if (bDummy == true)
                Dummy();
        }

        //! Constructor.
        public cExtent(bool bDummy, bool bDummy3D)
        {
            if (bDummy3D == true)
            {
                // The inverted sentinel (low at MaxValue, high at MinValue) lets the first Add
                // replace every bound with the incoming value. Until something is added, the box
                // is inverted and IsDummy reports true.
                xLow = yLow = zLow = double.MaxValue;
                xHigh = yHigh = zHigh = double.MinValue;
            }
            else
            {
                if (bDummy == true)
                    Dummy();
            }
        }

        //! Constructor.
        public cExtent(double xlow, double ylow, double xhigh, double yhigh, double zlow, double zhigh)
        {
            xLow = xlow;
            xHigh = xhigh;
            yLow = ylow;
            yHigh = yhigh;
            zLow = zlow;
            zHigh = zhigh;
        }

        //! Constructor.
        public cExtent(double xlow, double ylow, double xhigh, double yhigh)
        {
            xLow = xlow;
            xHigh = xhigh;
            yLow = ylow;
            yHigh = yhigh;
            zLow = zHigh = 0;
        }

        //! Constructor.
        public cExtent(cExtent pExtent)
        {
            xLow = pExtent.xLow;
            xHigh = pExtent.xHigh;
            yLow = pExtent.yLow;
            yHigh = pExtent.yHigh;
            zLow = pExtent.zLow;
            zHigh = pExtent.zHigh;
        }

        //! Constructor.
        public cExtent(tPoint3D[] pts)
            : this(true, true)
        {
            Add(pts);
        }

        public cExtent(tPoint3D[] pts, double dToleranceX, double dToleranceY, double dToleranceZ)
            : this(true, true)
        {
            Add(pts);
            // The tolerances are applied after the points are added, so each side grows by its own
            // amount. With an empty array the sentinel values are shifted and the box stays
            // inverted.
            this.xLow -= dToleranceX;
            this.xHigh += dToleranceX;
            this.yLow -= dToleranceY;
            this.yHigh += dToleranceY;
            this.zLow -= dToleranceZ;
            this.zHigh += dToleranceZ;
        }

        # endregion

        //! Return an empty extent.
        public static cExtent Empty
        {
            get { return new cExtent(0, 0, 0, 0, 0, 0); }
        }

        //! Duplicate a current extent.
        public cExtent Clone()
        {
            return new cExtent(this);
        }

        //! Reset extent to zero.
        public void Init()
        {
            xLow = yLow = zLow = xHigh = yHigh = zHigh = 0;
        }

        //! Create a dummy extent.
        public void Dummy()
        {
            // 2D sentinel: z is set to 0 instead, so adding points with z other than 0 widens z
            // from 0 rather than from the first point's z.
            xLow = yLow = double.MaxValue;
            xHigh = yHigh = double.MinValue;
            zLow = zHigh = 0;
        }

        //! Create a dummy extent.
        public void Dummy3D()
        {
            xLow = yLow = zLow = double.MaxValue;
            xHigh = yHigh = zHigh = double.MinValue;
        }

        //! Check if this extent is dummy.
        public bool IsDummy()
        {
            // && binds tighter than ||, so this is true when either axis is inverted, or when both
            // the width and the height are below 0.0001. A box that is thin on only one axis is
            // not treated as dummy, and z is never looked at.
            if ((xLow > xHigh) || (yLow > yHigh) || ((xHigh - xLow) < 0.0001) && ((yHigh - yLow) < 0.0001))
                return true;
            else
                return false;
        }

        //! Check if this extent is 3D (dummy/null or not).
        public bool Is3D()
        {
            // Only a box with both z bounds at exactly 0 is 2D. A flat box at z = 5 (zLow = zHigh
            // = 5) counts as 3D.
            return (zLow != zHigh || zLow != 0);
        }

        //! Get the 2D width. The difference between xHigh and xLow.
        /*! 
	        /return the width.
        */
        public double GetWidth()
        {
            return xHigh - xLow;
        }

        //! Get the 2D height. The difference between yHigh and yLow.
        /*! 
	        /return the height.
        */
        public double GetHeight()
        {
            return yHigh - yLow;
        }

        //! Get the 3D depth. The difference between zHigh and zLow.
        /*! 
	        /return the depth.
        */
        public double GetDepth()
        {
            return zHigh - zLow;
        }

        /*! 
          Get the descriptive radius of the Extent with bounding 
          box around the longest side of the Extent.
        */
        public double GetRadDistance()
        {
            // Test for dummy extent.
            if (this.IsDummy() == true)
                return 0;

            double dDist;

            // Uses the longest of the three side lengths, so the result is half the largest side
            // and not a diagonal. Example: 4 by 10 by 2 gives 5.
            if ((xHigh - xLow) > (yHigh - yLow))
                dDist = xHigh - xLow;
            else
                dDist = yHigh - yLow;

            if ((zHigh - zLow) > dDist)
                dDist = zHigh - zLow;

            return (0.5 * dDist);
        }

        //! Get the 2D perimeter.
        public double GetPerimeter()
        {
            return (2 * this.GetWidth() + 2 * this.GetHeight());
        }

        //! Get the 2D area.
        public double GetArea()
        {
            return this.GetWidth() * this.GetHeight();
        }

        //! Get the 2D hypotenuse.
        public double GetHypotenuse()
        {
            tPoint3D pt1, pt2;
            // Measures in 2D from the upper corner to the centre, which is half the plan diagonal.
            // Example: 0..6 by 0..8 gives 5.
            pt1 = new tPoint3D(this.xHigh, this.yHigh, this.zHigh);
            pt2 = this.GetCenterPoint();
            return tPoint3D.Length2D(pt1, pt2);
        }

        //! Convert to System.Drawing Rectangle.
        public System.Drawing.Rectangle ToRectangle()
        {
            // The low-versus-high tests and Math.Abs keep the rectangle positive even for an
            // inverted box. Convert.ToInt32 rounds half to even and throws OverflowException
            // outside the Int32 range, which includes the double.MaxValue sentinel.
            return new System.Drawing.Rectangle
            {
                X = (this.xLow < this.xHigh) ? Convert.ToInt32(this.xLow) : Convert.ToInt32(this.xHigh),
                Y = (this.yLow < this.yHigh) ? Convert.ToInt32(this.yLow) : Convert.ToInt32(this.yHigh),
                Width = Convert.ToInt32(Math.Abs(this.xHigh - this.xLow)),
                Height = Convert.ToInt32(Math.Abs(this.yHigh - this.yLow))
            };
        }


        # region IGorgObject implementation

        //! Return a string that represents the current object.
        /*!
	        Current object format is:
	        xlow ylow zlow xhigh yhigh zhigh

	        \return The string.
        */
        public override string ToString()
        {
            // Order here is xlow ylow zlow xhigh yhigh zhigh, unlike the constructor argument
            // order. "N" formatting follows the current culture and rounds to its default number
            // of decimals.
            return String.Format("{0:N} {1:N} {2:N} {3:N} {4:N} {5:N}", xLow, yLow, zLow, xHigh, yHigh, zHigh);
        }

        public virtual string ToString(tPoint3D oOrigWorld)
        {
            // Shifts the bounds by the world origin before formatting, without changing this
            // extent.
            Double xXLow = oOrigWorld.x + this.xLow;
            Double yXLow = oOrigWorld.y + this.yLow;
            Double zXLow = oOrigWorld.z + this.zLow;
            Double xXHigh = oOrigWorld.x + this.xHigh;
            Double yXHigh = oOrigWorld.y + this.yHigh;
            Double zXHigh = oOrigWorld.z + this.zHigh;
            return String.Format("{0:N} {1:N} {2:N} {3:N} {4:N} {5:N}",
                               xXLow, yXLow, zXLow, xXHigh, yXHigh, zXHigh);
        }

        public cElement ToElement()
        {
            cElement el = new cElement();

            el.Type = eGeometryTypes.Polygon;
            // Five points with the last equal to the first give a closed ring, walked
            // counterclockwise from (xLow,yLow). Every vertex takes the mid z of the box, so the
            // polygon is flat.
            el.Geometry.NumPoints = 5;
            el.Geometry.pPoints = new tPoint3D[5];
            el.Geometry.pPoints[0].z = el.Geometry.pPoints[1].z =
              el.Geometry.pPoints[2].z = el.Geometry.pPoints[3].z =
              el.Geometry.pPoints[4].z = this.zLow + (this.zHigh - this.zLow) * 0.5;
            el.Geometry.pPoints[0].x = el.Geometry.pPoints[4].x = this.xLow;
            el.Geometry.pPoints[0].y = el.Geometry.pPoints[4].y = this.yLow;
            el.Geometry.pPoints[1].x = this.xLow;
            el.Geometry.pPoints[1].y = this.yHigh;
            el.Geometry.pPoints[2].x = this.xHigh;
            el.Geometry.pPoints[2].y = this.yHigh;
            el.Geometry.pPoints[3].x = this.xHigh;
            el.Geometry.pPoints[3].y = this.yLow;
            // The id, the feature id and the property values are fixed, so every element built
            // here carries the same identifiers.
            el.id = 0;
            el.idFeature = 9999;
            el.pProperties = new cProperty[3];
            el.pProperties[0] = new cProperty("shape", ePropertyTypes.Geometry, eGeometryTypes.Polygon);
            el.pProperties[1] = new cProperty("feature", ePropertyTypes.Integer, el.idFeature);
            el.pProperties[2] = new cProperty("mslink", ePropertyTypes.Integer, 9999);
            return el;
        }

        # endregion

        # region Other methods.

        //! Make sure this extent will not have a particular length in x, y or z. The length will be accessed.
        /*! 
	        This method modifies the extent boundaries to make that in no dimension there is no null values.

	        /param dMinRange is the numeric result of the length to be applied.
            /param bExpand is a boolen: if true then the centre will not move. If false dMinRange will just be added to the extent high rectangle side.
        */
        public void VerifyNoNull3D(double dMinRange, bool bExpand)
        {
            // Only axes of exactly zero length change. Expanding grows such an axis by dMinRange
            // on both sides, giving a total length of twice dMinRange around the same centre. The
            // other branch adds dMinRange to the high side only.
            if (bExpand)
            {
                if (this.xLow == this.xHigh)
                {
                    this.xLow = this.xLow - dMinRange;
                    this.xHigh += dMinRange;
                }
                if (this.yLow == this.yHigh)
                {
                    this.yLow = this.yLow - dMinRange;
                    this.yHigh += dMinRange;
                }

                if (this.zLow == this.zHigh)
                {
                    this.zLow = this.zLow - dMinRange;
                    this.zHigh += dMinRange;
                }
            }
            else
            {
                if (this.xLow == this.xHigh)
                {
                    this.xHigh += dMinRange;
                }

                if (this.yLow == this.yHigh)
                {
                    this.yHigh += dMinRange;
                }

                if (this.zLow == this.zHigh)
                {
                    this.zHigh += dMinRange;
                }
            }
        }

        //! Make sure this extent will not have a particular length in x or y. The length will be accessed.
        /*! 
	        This method modifies the extent boundaries to make that in no dimension there is no null values.

	        /param dMinRange is the value of the length to be applied.
            /param bExpand is a boolen: if true then the centre will not move. If false dMinRange will just be added to the extent high rectangle side.
        */
        public void VerifyNoNull(double dMinRange, bool bExpand)
        {
            // Same rule as VerifyNoNull3D, with z left untouched.
            if (bExpand)
            {
                if (this.xLow == this.xHigh)
                {
                    this.xLow = this.xLow - dMinRange;
                    this.xHigh += dMinRange;
                }

                if (this.yLow == this.yHigh)
                {
                    this.yLow = this.yLow - dMinRange;
                    this.yHigh += dMinRange;
                }
            }
            else
            {
                if (this.xLow == this.xHigh)
                {
                    this.xHigh += dMinRange;
                }

                if (this.yLow == this.yHigh)
                {
                    this.yHigh += dMinRange;
                }
            }
        }

        //! Make sure this extent will not have a particular length in x or y. The length will be accessed.
        /*! 
	        This method modifies the extent boundaries to make that in no dimension there is no null values.

	        /param dMinRange is the value of the length to be applied.
        */
        public void VerifyNoNull(double dMinRange)
        {
            VerifyNoNull(dMinRange, true);
        }

        //! Get if the low and high values of extent's boundaries are lower than dMinRange.

        public bool VerifyMinRange(double dMinRange)
        {
            // Both width and height must be below dMinRange. One short side alone returns false.
            if (((this.xHigh - this.xLow) < dMinRange) &&
              ((this.yHigh - this.yLow) < dMinRange))
                return true;
            else
                return false;
        }

        //! Copy another extent.

        public void Copy(double xlow, double ylow, double xhigh, double yhigh, double zlow, double zhigh)
        {
            this.xLow = xlow;
            this.yLow = ylow;
            this.xHigh = xhigh;
            this.yHigh = yhigh;
            this.zLow = zlow;
            this.zHigh = zhigh;
        }

        //! Copy another extent.
        public void Copy(double xlow, double ylow, double xhigh, double yhigh)
        {
            this.xLow = xlow;
            this.yLow = ylow;
            this.xHigh = xhigh;
            this.yHigh = yhigh;
            this.zLow = this.zHigh = 0;
        }

        //! Copy a point into extent.
        public void Copy(tPoint3D oPoint)
        {
            this.xLow = this.xHigh = oPoint.x;
            this.yLow = this.yHigh = oPoint.y;
            this.zLow = this.zHigh = oPoint.z;
        }

        //! Copy another extent.
        public void Copy(cExtent oExtent)
        {
            this.xLow = oExtent.xLow;
            this.xHigh = oExtent.xHigh;
            this.yLow = oExtent.yLow;
            this.yHigh = oExtent.yHigh;
            this.zLow = oExtent.zLow;
            this.zHigh = oExtent.zHigh;
        }

        //! Copy extent to another extent.
        public void CopyTo(cExtent oExtent)
        {
            oExtent.xLow = this.xLow;
            oExtent.xHigh = this.xHigh;
            oExtent.yLow = this.yLow;
            oExtent.yHigh = this.yHigh;
            oExtent.zLow = this.zLow;
            oExtent.zHigh = this.zHigh;
        }

        //! Add values to a current extent.
        public void Add(double xlow, double ylow, double xhigh, double yhigh, double zlow, double zhigh)
        {
            // Only widens the box and never shrinks it. The arguments are not checked for low
            // being at most high.
            if (xlow < this.xLow)
                this.xLow = xlow;
            if (xhigh > this.xHigh)
                this.xHigh = xhigh;
            if (ylow < this.yLow)
                this.yLow = ylow;
            if (yhigh > this.yHigh)
                this.yHigh = yhigh;
            if (zlow < this.zLow)
                this.zLow = zlow;
            if (zhigh > this.zHigh)
                this.zHigh = zhigh;
        }

        //! Add values to a current extent.
        public void Add(double xlow, double ylow, double xhigh, double yhigh)
        {
            if (xlow < this.xLow)
                this.xLow = xlow;
            if (xhigh > this.xHigh)
                this.xHigh = xhigh;
            if (ylow < this.yLow)
                this.yLow = ylow;
            if (yhigh > this.yHigh)
                this.yHigh = yhigh;
        }

        //! Add another point to a current extent.
        public void Add(double x, double y, double z)
        {
            if (x < this.xLow) this.xLow = x;
            if (x > this.xHigh) this.xHigh = x;
            if (y < this.yLow) this.yLow = y;
            if (y > this.yHigh) this.yHigh = y;
            if (z < this.zLow) this.zLow = z;
            if (z > this.zHigh) this.zHigh = z;
        }

        //! Add another point to a current extent.
        public void Add(tPoint3D tPoint)
        {
            Add(tPoint, false);
        }

        //! Add another point to a current extent.
        public void Add(tPoint3D tPoint, bool only2D)
        {
            if (tPoint.x < this.xLow) this.xLow = tPoint.x;
            if (tPoint.x > this.xHigh) this.xHigh = tPoint.x;
            if (tPoint.y < this.yLow) this.yLow = tPoint.y;
            if (tPoint.y > this.yHigh) this.yHigh = tPoint.y;
            // With only2D the z bounds stay as they are, which keeps a 2D extent at z = 0.
            if (only2D)
                return;
            if (tPoint.z < this.zLow) this.zLow = tPoint.z;
            if (tPoint.z > this.zHigh) this.zHigh = tPoint.z;
        }

        //! Add another list of points to a current extent.
        public void Add(tPoint3D[] pts)
        {
            // A null array is treated as empty, and the extent is left unchanged.
            for (int i = 0, l = (pts != null ? pts.GetLength(0) : 0); i < l; ++i)
                Add(pts[i], false);
        }

        //! Add another list of points to a current extent.
        public void Add(tPoint3D[] pts, bool only2D)
        {
            for (int i = 0, l = (pts != null ? pts.GetLength(0) : 0); i < l; ++i)
                Add(pts[i], only2D);
        }

        //! Add another extent to a current extent.
        public void Add(cExtent oExtent)
        {
            Add(oExtent, false);
        }

        //! Add another extent to a current extent.
        public void Add(cExtent oExtent, bool only2D)
        {
            if (oExtent.xLow < this.xLow)
                this.xLow = oExtent.xLow;
            if (oExtent.xHigh > this.xHigh)
                this.xHigh = oExtent.xHigh;
            if (oExtent.yLow < this.yLow)
                this.yLow = oExtent.yLow;
            if (oExtent.yHigh > this.yHigh)
                this.yHigh = oExtent.yHigh;
            if (only2D)
                return;
            if (oExtent.zLow < this.zLow)
                this.zLow = oExtent.zLow;
            if (oExtent.zHigh > this.zHigh)
                this.zHigh = oExtent.zHigh;
        }

        //! Add another extent to a current extent checking if current extent is dummy extent.
        public void AddCheckingDummy(cExtent oExtent)
        {
            // A dummy extent takes a full copy, so the sentinel values never mix with real ones.
            // IsDummy also covers near-zero boxes, and those are replaced rather than merged.
            if (IsDummy())
                Copy(oExtent);
            else
                Add(oExtent, false);
        }

        //! Translate a current extent to x,y,z.
        public void Translate(double dx, double dy, double dz)
        {
            this.xLow += dx;
            this.xHigh += dx;
            this.yLow += dy;
            this.yHigh += dy;
            this.zLow += dz;
            this.zHigh += dz;
        }

        //! Translate a current extent to x,y,z.
        public void Translate(double dx, double dy)
        {
            this.xLow += dx;
            this.xHigh += dx;
            this.yLow += dy;
            this.yHigh += dy;
        }

        //! Translate a current extent to x,y,z.
        public void Translate(tPoint3D oOffset)
        {
            this.xLow += oOffset.x;
            this.xHigh += oOffset.x;
            this.yLow += oOffset.y;
            this.yHigh += oOffset.y;
            this.zLow += oOffset.z;
            this.zHigh += oOffset.z;
        }

        //! Get a major intersection between two extents.
        public cExtent GetMinorExtent(cExtent oExtent)
        {
            // Takes the larger low and the smaller high on each axis, which gives the overlap of
            // the two boxes. When they do not overlap, the result is inverted on at least one axis
            // and IsDummy reports true.
            return new cExtent(
                (this.xLow > oExtent.xLow) ? this.xLow : oExtent.xLow,
                (this.yLow > oExtent.yLow) ? this.yLow : oExtent.yLow,
                (this.xHigh < oExtent.xHigh) ? this.xHigh : oExtent.xHigh,
                (this.yHigh < oExtent.yHigh) ? this.yHigh : oExtent.yHigh,
                (this.zLow > oExtent.zLow) ? this.zLow : oExtent.zLow,
                (this.zHigh < oExtent.zHigh) ? this.zHigh : oExtent.zHigh
                );
        }

        //! Get a major intersection between two extents.
        public static cExtent GetMinorExtent(cExtent oExtent1, cExtent oExtent2)
        {
            return oExtent1.GetMinorExtent(oExtent2);
        }

        //! Get a major intersection between two extents.
        public cExtent GetMinorExtent2D(cExtent oExtent)
        {
            // Same overlap as GetMinorExtent with z forced to 0, so the result counts as 2D for
            // Is3D.
            return new cExtent(
                (this.xLow > oExtent.xLow) ? this.xLow : oExtent.xLow,
                (this.yLow > oExtent.yLow) ? this.yLow : oExtent.yLow,
                (this.xHigh < oExtent.xHigh) ? this.xHigh : oExtent.xHigh,
                (this.yHigh < oExtent.yHigh) ? this.yHigh : oExtent.yHigh,
                0,
                0
                );
        }

        //! Get a major intersection between two extents.
        public static cExtent GetMinorExtent2D(cExtent oExtent1, cExtent oExtent2)
        {
            return oExtent1.GetMinorExtent2D(oExtent2);
        }

        //! Calculate the extent of a group of points.
        internal static cExtent GetExtent(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
        {
            // Starts from the 3D sentinel, so a zero count returns an inverted extent. Indexes
            // from iStartIndex up to iStartIndex + iNumPoints - 1 must exist in pPoints.
            cExtent oExtent = new cExtent(true, true);
            for (int i = iStartIndex; i < iStartIndex + iNumPoints; i++)
            {
                if (pPoints[i].x < oExtent.xLow)
                    oExtent.xLow = pPoints[i].x;
                if (pPoints[i].y < oExtent.yLow)
                    oExtent.yLow = pPoints[i].y;
                if (pPoints[i].z < oExtent.zLow)
                    oExtent.zLow = pPoints[i].z;
                if (pPoints[i].x > oExtent.xHigh)
                    oExtent.xHigh = pPoints[i].x;
                if (pPoints[i].y > oExtent.yHigh)
                    oExtent.yHigh = pPoints[i].y;
                if (pPoints[i].z > oExtent.zHigh)
                    oExtent.zHigh = pPoints[i].z;
            }
            return oExtent;
        }

        //! Calculate the extent of a group of points.
        internal static cExtent GetExtent(tPoint3D[] pPoints)
        {
            // Unlike Add, a null array here throws.
            return GetExtent(pPoints, 0, pPoints.GetLength(0));
        }

        //! Get the minim distance from a point to current extent.
        /*!
          /param pClosestPt is the minim distante point.
          /return true if point is inside extent surface.
        */
        public bool GetMinDistancePoint(tPoint3D oPoint, out tPoint3D pClossestPt)
        {

            // Each axis either clamps the point onto the nearer face or keeps its coordinate and
            // counts that axis as inside. The method returns true only when all three axes count,
            // so a box with zLow = zHigh = 0 contains only points with z of exactly 0.
            pClossestPt = new tPoint3D(true);
            int iPointInside = 0;

            if (oPoint.x < this.xLow)
                pClossestPt.x = this.xLow;
            else if (oPoint.x > this.xHigh)
                pClossestPt.x = this.xHigh;
            else
            {
                pClossestPt.x = oPoint.x;
                iPointInside++;
            }
            if (oPoint.y < this.yLow)
                pClossestPt.y = this.yLow;
            else if (oPoint.y > this.yHigh)
                pClossestPt.y = this.yHigh;
            else
            {
                pClossestPt.y = oPoint.y;
                iPointInside++;
            }
            if (oPoint.z < this.zLow)
                pClossestPt.z = this.zLow;
            else if (oPoint.z > this.zHigh)
                pClossestPt.z = this.zHigh;
            else
            {
                pClossestPt.z = oPoint.z;
                iPointInside++;
            }
            return (iPointInside == 3);
        }

        //! Get the minim distance from a point to current extent.
        /*!
          /return true if point is inside extent surface.
        */
        public bool GetMinDistancePoint(tPoint3D oPoint)
        {
            tPoint3D pClossestPt;
            return GetMinDistancePoint(oPoint, out pClossestPt);
        }

        //! Get the points in extent with maxim distance to point.
        /*!
          /param pClossestPt is the maxim distante point.
          /return true if point is inside extent surface.
        */
        public bool GetMaxDistancePoint(tPoint3D oPoint, out tPoint3D pClossestPt)
        {
            pClossestPt = new tPoint3D(true);
            int iPointInside = 0;

            if (oPoint.x > this.xHigh)
                pClossestPt.x = this.xLow;
            else if (oPoint.x < this.xLow)
                pClossestPt.x = this.xHigh;
            else
            {
                pClossestPt.x = (oPoint.x - this.xLow > this.xHigh - oPoint.x) ? this.xLow : this.xHigh;
                iPointInside++;
            }
            if (oPoint.y > this.yHigh)
                pClossestPt.y = this.yLow;
            else if (oPoint.y < this.yLow)
                pClossestPt.y = this.yHigh;
            else
            {
                pClossestPt.y = (oPoint.y - this.yLow > this.yHigh - oPoint.y) ? this.yLow : this.yHigh;
                iPointInside++;
            }
            if (oPoint.z > this.zHigh)
                pClossestPt.z = this.zLow;
            else if (oPoint.z < this.zLow)
                pClossestPt.z = this.zHigh;
            else
            {
                pClossestPt.z = (oPoint.z - this.zLow > this.zHigh - oPoint.z) ? this.zLow : this.zHigh;
                iPointInside++;
            }
            return (iPointInside == 3);
        }

        //! Get the points in extent with maxim distance to point.
        /*!
          /return true if point is inside extent surface.
        */
        public bool GetMaxDistancePoint(tPoint3D oPoint)
        {
            tPoint3D pClossestPt;
            return GetMaxDistancePoint(oPoint, out pClossestPt);
        }

        //! Get point of extent with minim distance to another point.
        /*!
          /param pClosestPt is the minim distance point.
          /return minim distance to bound box edges.
        */
        public double GetMinDistance(tPoint3D oPoint, ref tPoint3D pClossestPt)
        {
            double dDist = 0.0, dProdAux;

            // Each axis adds its squared gap only when the point lies outside the slab on that
            // axis, and the closest point is clamped onto the box face. Example: box 0..10 on
            // every axis and point (13,14,5) give gaps 3 and 4 and 0, a distance of 5, and a
            // closest point of (10,10,5).
            if (oPoint.x < this.xLow)
            {
                dProdAux = oPoint.x - this.xLow;
                dDist += dProdAux * dProdAux;
                pClossestPt.x = this.xLow;
            }
            else if (oPoint.x > this.xHigh)
            {
                dProdAux = oPoint.x - this.xHigh;
                dDist += dProdAux * dProdAux;
                pClossestPt.x = this.xHigh;
            }
            else
                pClossestPt.x = oPoint.x;
            if (oPoint.y < this.yLow)
            {
                dProdAux = oPoint.y - this.yLow;
                dDist += dProdAux * dProdAux;
                pClossestPt.y = this.yLow;
            }
            else if (oPoint.y > this.yHigh)
            {
                dProdAux = oPoint.y - this.yHigh;
                dDist += dProdAux * dProdAux;
                pClossestPt.y = this.yHigh;
            }
            else
                pClossestPt.y = oPoint.y;
            if (oPoint.z < this.zLow)
            {
                dProdAux = oPoint.z - this.zLow;
                dDist += dProdAux * dProdAux;
                pClossestPt.z = this.zLow;
            }
            else if (oPoint.z > this.zHigh)
            {
                dProdAux = oPoint.z - this.zHigh;
                dDist += dProdAux * dProdAux;
                pClossestPt.z = this.zHigh;
            }
            else
                pClossestPt.z = oPoint.z;
            // Returns 0 for a point inside or on the box. pClossestPt is written on every path, so
            // the caller's value is always replaced.
            return Math.Sqrt(dDist);
        }

        //! Get point of extent with minim distance to another point.
        /*!
          /return minim distance to bound box edges.
        */
        public double GetMinDistance(tPoint3D oPoint)
        {
            tPoint3D pClossestPt = new tPoint3D();
            return GetMinDistance(oPoint, ref pClossestPt);
        }

        //! Get the maxim distance between a point and a bounding box.
        /*!
          /return Maximum distance to bound box edges.
        */
        public double GetMaxDistance(tPoint3D oPoint)
        {
            // Squared lengths are compared, and the square root is taken once at the end. The
            // start value is below any squared length, so one of the eight corners is always
            // chosen.
            double dDist = -1e100;
            double dProdAux;
            tPoint3D[] pBoundPts = GetBoundPoints();
            for (int i = 0; i < 8; i++)
            {
                dProdAux = tPoint3D.LengthSquared(pBoundPts[i], oPoint);
                if (dProdAux > dDist)
                    dDist = dProdAux;
            }
            return Math.Sqrt(dDist);
        }

        /*!
          This method gets the minimum and maximum distances of a particular bounding box from a point
          along a direction, using the box vertices.
         */
        public void GetLkDistances(ref double pMinDistance, ref double pMaxDistance, tPoint3D oPoint, tPoint3D dir)
        {
            double dBetaValue;
            // A point inside the box starts the minimum at 1.0, so the reported minimum can never
            // be above 1 in that case.
            double dMinLkLength = (Contains(oPoint)) ? 1.0 : 1.0e+101;
            double dMaxLkLength = -1.0e+101;
            int counter;
            tPoint3D temp;
            temp.x = temp.y = temp.z = 0.0;
            for (counter = 0; counter < 8; counter++)
            {
                // temp keeps its components between passes, so each case changes only the
                // coordinates that differ from the previous corner. The passes visit all eight
                // corners in the same order as GetBoundPoints: 0 (xLow,yLow,zLow), 1
                // (xHigh,yLow,zLow), 2 (xHigh,yHigh,zLow), 3 (xLow,yHigh,zLow), 4
                // (xLow,yLow,zHigh), 5 (xHigh,yLow,zHigh), 6 (xHigh,yHigh,zHigh), 7
                // (xLow,yHigh,zHigh). Reordering the cases would skip corners.
                switch (counter)
                {
                    case 0:
                        temp.x = xLow - oPoint.x;
                        temp.y = yLow - oPoint.y;
                        temp.z = zLow - oPoint.z;
                        break;
                    case 1:
                    case 5:
                        temp.x = xHigh - oPoint.x;
                        break;
                    case 2:
                    case 6:
                        temp.y = yHigh - oPoint.y;
                        break;
                    case 3:
                    case 7:
                        temp.x = xLow - oPoint.x;
                        break;
                    case 4:
                        temp.x = xLow - oPoint.x;
                        temp.y = yLow - oPoint.y;
                        temp.z = zHigh - oPoint.z;
                        break;
                }
                dBetaValue = temp.DotProduct(dir);
                if (dBetaValue > 0)
                {
                    if (dBetaValue < dMinLkLength)
                        dMinLkLength = dBetaValue;
                    if (dBetaValue > dMaxLkLength)
                        dMaxLkLength = dBetaValue;
                }
            }
            pMinDistance = dMinLkLength;
            pMaxDistance = dMaxLkLength;
        }

        //! See GetLkDistances for information
        public void GetLkDistances(ref double pMinDistance, ref double pMaxDistance, tPoint3D oPoint)
        {
            this.GetLkDistances(ref pMinDistance, ref pMaxDistance, oPoint, new tPoint3D(0, 0, 1));
        }

        //! See GetLkDistances for information
        public double GetLkMinDistance(tPoint3D oPoint, tPoint3D dir)
        {
            // if the point is inside the extent returns the value 1
            if (Contains(oPoint)) return 1.0;

            double dMinLkLength = 1.0e+101;
            int counter;
            tPoint3D temp;
            double dBetaValue;
            temp.x = temp.y = temp.z = 0.0;

            for (counter = 0; counter < 8; counter++)
            {
                // Same incremental corner walk as in GetLkDistances, so the cases must stay in
                // this order.
                switch (counter)
                {
                    case 0:
                        temp.x = xLow - oPoint.x;
                        temp.y = yLow - oPoint.y;
                        temp.z = zLow - oPoint.z;
                        break;
                    case 1:
                    case 5:
                        temp.x = xHigh - oPoint.x;
                        break;
                    case 2:
                    case 6:
                        temp.y = yHigh - oPoint.y;
                        break;
                    case 3:
                    case 7:
                        temp.x = xLow - oPoint.x;
                        break;
                    case 4:
                        temp.x = xLow - oPoint.x;
                        temp.y = yLow - oPoint.y;
                        temp.z = zHigh - oPoint.z;
                        break;
                }
                dBetaValue = temp.DotProduct(dir);
                // The absolute value counts corners behind the point as well as ahead. Exact zero
                // projections are still excluded, so when every corner projects to zero the result
                // stays 1.0e+101.
                dBetaValue = Math.Abs(dBetaValue);
                if (dBetaValue > 0.0 && dBetaValue < dMinLkLength)
                    dMinLkLength = dBetaValue;
            }
            return dMinLkLength;
        }

        //! See GetLkDistances for information
        public double GetLkMinDistance(tPoint3D oPoint)
        {
            return this.GetLkMinDistance(oPoint, new tPoint3D(0, 0, 1));
        }

        //! See GetLkDistances for information
        public double GetLkMaxDistance(tPoint3D oPoint, tPoint3D dir)
        {
            double dMaxLkLength = -1.0e+101;
            int counter;
            tPoint3D temp;
            double dBetaValue;
            temp.x = temp.y = temp.z = 0.0;
            for (counter = 0; counter < 8; counter++)
            {
                // Same incremental corner walk as in GetLkDistances, so the cases must stay in
                // this order.
                switch (counter)
                {
                    case 0:
                        temp.x = xLow - oPoint.x;
                        temp.y = yLow - oPoint.y;
                        temp.z = zLow - oPoint.z;
                        break;
                    case 1:
                    case 5:
                        temp.x = xHigh - oPoint.x;
                        break;
                    case 2:
                    case 6:
                        temp.y = yHigh - oPoint.y;
                        break;
                    case 3:
                    case 7:
                        temp.x = xLow - oPoint.x;
                        break;
                    case 4:
                        temp.x = xLow - oPoint.x;
                        temp.y = yLow - oPoint.y;
                        temp.z = zHigh - oPoint.z;
                        break;
                }
                dBetaValue = temp.DotProduct(dir);
                dBetaValue = Math.Abs(dBetaValue);
                // When every projection is zero the result stays -1.0e+101.
                if (dBetaValue > 0.0 && dBetaValue > dMaxLkLength)
                    dMaxLkLength = dBetaValue;
            }
            return dMaxLkLength;
        }

        //! See GetLkDistances for information
        public double GetLkMaxDistance(tPoint3D oPoint)
        {
            return this.GetLkMaxDistance(oPoint, new tPoint3D(0, 0, 1));
        }

        //! Creates and builds an array with the bounding box extent vertices
        /*!
          /return Bounding Box vertices.
         */
        public tPoint3D[] GetBoundPoints()
        {
            tPoint3D[] pBoundPts = new tPoint3D[8];
            pBoundPts[0].x = xLow;
            pBoundPts[0].y = yLow;
            pBoundPts[0].z = zLow;
            pBoundPts[1].x = xHigh;
            pBoundPts[1].y = yLow;
            pBoundPts[1].z = zLow;
            pBoundPts[2].x = xHigh;
            pBoundPts[2].y = yHigh;
            pBoundPts[2].z = zLow;
            pBoundPts[3].x = xLow;
            pBoundPts[3].y = yHigh;
            pBoundPts[3].z = zLow;
            pBoundPts[4].x = xLow;
            pBoundPts[4].y = yLow;
            pBoundPts[4].z = zHigh;
            pBoundPts[5].x = xHigh;
            pBoundPts[5].y = yLow;
            pBoundPts[5].z = zHigh;
            pBoundPts[6].x = xHigh;
            pBoundPts[6].y = yHigh;
            pBoundPts[6].z = zHigh;
            pBoundPts[7].x = xLow;
            pBoundPts[7].y = yHigh;
            pBoundPts[7].z = zHigh;
            return pBoundPts;
        }


        //! Check if 2 boundary blocks overlaps in 3D.

        internal static bool Overlaps(tPoint3D pt1, tPoint3D pt2, tPoint3D pt3, tPoint3D pt4)
        {
            double dbxlow1, dbylow1, dbzlow1;
            double dbxhigh1, dbyhigh1, dbzhigh1;
            double dbxlow2, dbylow2, dbzlow2;
            double dbxhigh2, dbyhigh2, dbzhigh2;

            // The two point pairs may be given in any corner order. Each pair is sorted per axis
            // into low and high first.
            if (pt1.x < pt2.x)
            {
                dbxlow1 = pt1.x;
                dbxhigh1 = pt2.x;
            }
            else
            {
                dbxlow1 = pt2.x;
                dbxhigh1 = pt1.x;
            }
            if (pt1.y < pt2.y)
            {
                dbylow1 = pt1.y;
                dbyhigh1 = pt2.y;
            }
            else
            {
                dbylow1 = pt2.y;
                dbyhigh1 = pt1.y;
            }
            if (pt1.z < pt2.z)
            {
                dbzlow1 = pt1.z;
                dbzhigh1 = pt2.z;
            }
            else
            {
                dbzlow1 = pt2.z;
                dbzhigh1 = pt1.z;
            }

            if (pt3.x < pt4.x)
            {
                dbxlow2 = pt3.x;
                dbxhigh2 = pt4.x;
            }
            else
            {
                dbxlow2 = pt4.x;
                dbxhigh2 = pt3.x;
            }

            if (pt3.y < pt4.y)
            {
                dbylow2 = pt3.y;
                dbyhigh2 = pt4.y;
            }
            else
            {
                dbylow2 = pt4.y;
                dbyhigh2 = pt3.y;
            }
            if (pt3.z < pt4.z)
            {
                dbzlow2 = pt3.z;
                dbzhigh2 = pt4.z;
            }
            else
            {
                dbzlow2 = pt4.z;
                dbzhigh2 = pt3.z;
            }

            // Touching boxes count as overlapping, because the comparisons are strict. The second
            // test of each axis pair repeats the first with the boxes swapped.
            if (dbxhigh1 < dbxlow2 || dbxlow1 > dbxhigh2)
                return false;
            if (dbxhigh2 < dbxlow1 || dbxlow2 > dbxhigh1)
                return false;

            if (dbyhigh1 < dbylow2 || dbylow1 > dbyhigh2)
                return false;
            if (dbyhigh2 < dbylow1 || dbylow2 > dbyhigh1)
                return false;

            if (dbzhigh1 < dbzlow2 || dbzlow1 > dbzhigh2)
                return false;
            if (dbzhigh2 < dbzlow1 || dbzlow2 > dbzhigh1)
                return false;
            return true;
        }

        //! Check if a point is overlapped by an extent.
        public bool Overlaps(tPoint3D oPoint)
        {
            if ((oPoint.x < this.xLow ||
                oPoint.x > this.xHigh ||
                oPoint.y < this.yLow ||
                oPoint.y > this.yHigh ||
                oPoint.z < this.zLow ||
                oPoint.z > this.zHigh))
                return false;
            return true;
        }

        //! Check if a point is overlapped by an extent.
        public bool Overlaps(double x, double y, double z)
        {
            if ((x < this.xLow ||
                x > this.xHigh ||
                y < this.yLow ||
                y > this.yHigh ||
                z < this.zLow ||
                z > this.zHigh))
                return false;
            return true;
        }

        //! Check if an element/group is overlapped by a group/element in 3D.
        public bool Overlaps(cExtent oExtent)
        {
            // The comparisons are strict, so boxes that only share a face, edge or corner still
            // overlap.
            if (this.xHigh < oExtent.xLow || this.xLow > oExtent.xHigh || this.yHigh < oExtent.yLow || this.yLow > oExtent.yHigh)
                return false;
            if (oExtent.xHigh < this.xLow || oExtent.xLow > this.xHigh || oExtent.yHigh < this.yLow || oExtent.yLow > this.yHigh)
                return false;
            if (this.zHigh < oExtent.zLow || this.zLow > oExtent.zHigh || oExtent.zHigh < this.zLow || oExtent.zLow > this.zHigh)
                return false;
            return true;
        }

        //! Check if an element/group is overlapped by a group/element in 3D.
        public bool Overlaps(double xlow, double ylow, double xhigh, double yhigh, double zlow, double zhigh)
        {
            if (this.xHigh < xlow || this.xLow > xhigh || this.yHigh < ylow || this.yLow > yhigh)
                return false;
            if (xhigh < this.xLow || xlow > this.xHigh || yhigh < this.yLow || ylow > this.yHigh)
                return false;
            if (this.zHigh < zlow || this.zLow > zhigh || zhigh < this.zLow || zlow > this.zHigh)
                return false;
            return true;
        }

        //! Check if a point is inside the extent.
        public bool Contains(tPoint3D oPoint)
        {
            if (this.xHigh < oPoint.x || this.xLow > oPoint.x || this.yHigh < oPoint.y || this.yLow > oPoint.y || this.zHigh < oPoint.z || this.zLow > oPoint.z)
                return false;
            return true;
        }

        //! Check if a particular element's extent values are inside another element's extent values.
        public bool Contains(cExtent oExtent)
        {
            // Checking all eight corners of the inner box is the same as checking both its min and
            // max points, since containment is inclusive.
            tPoint3D[] pBoundPts = oExtent.GetBoundPoints();
            for (int i = 0; i < 8; i++)
                if (!(this.Contains(pBoundPts[i])))
                    return false;
            return true;
        }

        //! Check if a particular element's extent values are inside another bounding box's extent values
        public bool Contains(double x, double y, double z)
        {
            if (this.xHigh < x || this.xLow > x || this.yHigh < y || this.yLow > y || this.zHigh < z || this.zLow > z)
                return false;
            return true;
        }

        //! Check if a particular element's extent values are inside another element's extent values.
        public bool Contains(double xlow, double ylow, double xhigh, double yhigh, double zlow, double zhigh)
        {
            // All eight corner combinations are tested. The arguments are not reordered, so
            // swapped low and high values still work.
            if (!this.Contains(xlow, ylow, zlow))
                return false;
            if (!this.Contains(xhigh, ylow, zlow))
                return false;
            if (!this.Contains(xhigh, yhigh, zlow))
                return false;
            if (!this.Contains(xlow, yhigh, zlow))
                return false;
            if (!this.Contains(xlow, ylow, zhigh))
                return false;
            if (!this.Contains(xhigh, ylow, zhigh))
                return false;
            if (!this.Contains(xhigh, yhigh, zhigh))
                return false;
            if (!this.Contains(xlow, yhigh, zhigh))
                return false;
            return true;
        }

        //! Check if 2 boundary blocks overlaps in 2D.

        internal static bool Overlaps2D(tPoint3D pt1, tPoint3D pt2, tPoint3D pt3, tPoint3D pt4)
        {
            double dbxlow1, dbylow1;
            double dbxhigh1, dbyhigh1;
            double dbxlow2, dbylow2;
            double dbxhigh2, dbyhigh2;

            if (pt1.x < pt2.x)
            {
                dbxlow1 = pt1.x;
                dbxhigh1 = pt2.x;
            }
            else
            {
                dbxlow1 = pt2.x;
                dbxhigh1 = pt1.x;
            }
            if (pt1.y < pt2.y)
            {
                dbylow1 = pt1.y;
                dbyhigh1 = pt2.y;
            }
            else
            {
                dbylow1 = pt2.y;
                dbyhigh1 = pt1.y;
            }

            if (pt3.x < pt4.x)
            {
                dbxlow2 = pt3.x;
                dbxhigh2 = pt4.x;
            }
            else
            {
                dbxlow2 = pt4.x;
                dbxhigh2 = pt3.x;
            }

            if (pt3.y < pt4.y)
            {
                dbylow2 = pt3.y;
                dbyhigh2 = pt4.y;
            }
            else
            {
                dbylow2 = pt4.y;
                dbyhigh2 = pt3.y;
            }
            if (dbxhigh1 < dbxlow2 || dbxlow1 > dbxhigh2)
                return false;
            if (dbxhigh2 < dbxlow1 || dbxlow2 > dbxhigh1)
                return false;

            if (dbyhigh1 < dbylow2 || dbylow1 > dbyhigh2)
                return false;
            if (dbyhigh2 < dbylow1 || dbylow2 > dbyhigh1)
                return false;

            return true;
        }

        //! Check if a point is overlapped by an extent.
        public bool Overlaps2D(tPoint3D tPoint)
        {
            if ((tPoint.x < this.xLow || tPoint.x > this.xHigh || tPoint.y < this.yLow ||
                tPoint.y > this.yHigh))
                return false;
            return true;
        }

        //! Check if a point is overlapped by an extent.
        public bool Overlaps2D(double x, double y)
        {
            if ((x < this.xLow ||
                x > this.xHigh ||
                y < this.yLow ||
                y > this.yHigh))
                return false;
            return true;
        }

        //! Check if a element is overlapped by an extent
        public bool Overlaps2D(cExtent oExtent)
        {
            if (this.xHigh < oExtent.xLow || this.xLow > oExtent.xHigh || this.yHigh < oExtent.yLow || this.yLow > oExtent.yHigh)
                return false;
            if (oExtent.xHigh < this.xLow || oExtent.xLow > this.xHigh || oExtent.yHigh < this.yLow || oExtent.yLow > this.yHigh)
                return false;
            return true;
        }

        //! Check if a element is overlapped by an extent
        public bool Overlaps2D(double xlow, double ylow, double xhigh, double yhigh)
        {
            if (this.xHigh < xlow || this.xLow > xhigh || this.yHigh < ylow || this.yLow > yhigh)
                return false;
            if (xhigh < this.xLow || xlow > this.xHigh || yhigh < this.yLow || ylow > this.yHigh)
                return false;
            return true;
        }

        //! Check if a element is overlapped by an extent
        public bool Overlaps2D(cElement oElement)
        {
            // An element without a pExtent is reported as not overlapping, and no extent is
            // computed for it here.
            if (oElement.pExtent == null)
                return false;
            return this.Overlaps2D(oElement.pExtent);
        }

        //! Check if a point is inside the extent with tolerance.
        public bool Contains2D(tPoint3D oPoint, double xyOffset)
        {
            // The tolerance widens the box on both sides of x and y. A negative xyOffset shrinks
            // it.
            if (this.xHigh + xyOffset < oPoint.x ||
                this.xLow - xyOffset > oPoint.x ||
                this.yHigh + xyOffset < oPoint.y ||
                this.yLow - xyOffset > oPoint.y)
                return false;
            return true;
        }

        //! Check if a point is inside the extent.
        public bool Contains2D(tPoint3D oPoint)
        {
            if (this.xHigh < oPoint.x || this.xLow > oPoint.x || this.yHigh < oPoint.y || this.yLow > oPoint.y)
                return false;
            return true;
        }

        //! Check if a particular element's extent values are inside another element's extent values.
        public bool Contains2D(cExtent oExtent)
        {
            // z of the eight corners is ignored, so this reduces to a check of the four plan
            // corners, each of which appears twice.
            tPoint3D[] pBoundPts = oExtent.GetBoundPoints();
            for (int i = 0; i < 8; i++)
                if (!(this.Contains2D(pBoundPts[i])))
                    return false;
            return true;
        }

        //! Check if a particular element's extent values are inside another bounding box's extent values
        public bool Contains2D(double x, double y)
        {
            if (!(this.xHigh < x || this.xLow > x || this.yHigh < y || this.yLow > y))
                return true;
            return false;
        }

        //! Check if a particular element's extent values are inside another element's extent values.
        public bool Contains2D(double xlow, double ylow, double xhigh, double yhigh)
        {
            if (!this.Contains2D(xlow, ylow))
                return false;
            if (!this.Contains2D(xhigh, ylow))
                return false;
            if (!this.Contains2D(xhigh, yhigh))
                return false;
            if (!this.Contains2D(xlow, yhigh))
                return false;
            if (!this.Contains2D(xlow, ylow))
                return false;
            if (!this.Contains2D(xhigh, ylow))
                return false;
            if (!this.Contains2D(xhigh, yhigh))
                return false;
            if (!this.Contains2D(xlow, yhigh))
                return false;
            return true;
        }
        # endregion

        /// <summary>
        /// Returns the absolute difference of a and b for every sign combination. Example: 3 and -2
        /// give 5, and -7 and -2 give 5.
        /// </summary>
        private static double diff_values(double a, double b)
        {
            // calculate the difference of the values
            if (a >= 0 && b >= 0)
            {
                if (a > b) return a - b;
                else return b - a;
            }
            else if (a < 0 && b < 0)
            {
                if (a > b) return b - a;
                else return a - b;
            }
            else if (a >= 0 && b < 0) return a - b;
            else return b - a;
        }

        //! Return a new extent reseted to 0 that are attended to the current extent's size.
        public cExtent CenterAt()
        {
            // The result keeps the size of this extent, centred on the origin. Example: x from 2
            // to 8 becomes -3 to 3.
            double dbx = Math.Abs(diff_values(this.xHigh, this.xLow) * 0.5);
            double dby = Math.Abs(diff_values(this.yHigh, this.yLow) * 0.5);
            double dbz = Math.Abs(diff_values(this.zHigh, this.zLow) * 0.5);
            return new cExtent(-dbx, -dby, dbx, dby, -dbz, dbz);
        }

        //! Given the bounding box, gets its center point.
        /*!
          \return A tPoint3D object representing the center of the bounding box.
         */
        public tPoint3D GetCenterPoint()
        {
            // Uses low plus half the span rather than the mean of low and high. This avoids adding
            // two large values together.
            return new tPoint3D(this.xLow + ((this.xHigh - this.xLow) * 0.5), this.yLow + ((this.yHigh - this.yLow) * 0.5), this.zLow + ((this.zHigh - this.zLow) * 0.5));
        }

        //! Given the bounding box, gets the point with the minimal x,y and z values.
        /*!
          \return A tPoint3D object representing the point with the minimal x,y and z values.
         */
        public tPoint3D GetMinPoint()
        {
            return new tPoint3D(this.xLow, this.yLow, this.zLow);
        }

        //! Given the bounding box, gets the point with the maximum x,y and z values.
        /*!
          \return A tPoint3D object representing the point with the maximum x,y and z values.
         */
        public tPoint3D GetMaxPoint()
        {
            return new tPoint3D(this.xHigh, this.yHigh, this.zHigh);
        }

        //! Offsets the current extent a (dx, dy, dz) value, making its size greater.
        /*!
          \param dx A double representing the offset in x.
          \param dy A double representing the offset in y.
          \param dz A double representing the offset in z.
          \return A cExtent object.
         */
        public cExtent GetOffsetedRectangle(double dx, double dy, double dz)
        {
            cExtent oExtent = this.Clone();
            oExtent.OffsetRectangle(dx, dy, dz);
            return oExtent;
        }

        //! Offsets the current extent a (dx, dy, dz) value, making its size greater.
        /*!
          \param dx A double representing the offset in x.
          \param dy A double representing the offset in y.
          \param dz A double representing the offset in z.
         */
        public void OffsetRectangle(double dx, double dy, double dz)
        {
            // Every side moves outward by its own amount, so each axis grows by twice the offset.
            // A negative offset shrinks the box and can invert it.
            this.xLow -= dx;
            this.xHigh += dx;
            this.yLow -= dy;
            this.yHigh += dy;
            this.zLow -= dz;
            this.zHigh += dz;
        }

        //! Offsets the current extent a (dx, dy) value, making its size greater.
        /*!
          \param dx A double representing the offset in x.
          \param dy A double representing the offset in y.
         */
        public void OffsetRectangle(double dx, double dy)
        {
            this.xLow -= dx;
            this.xHigh += dx;
            this.yLow -= dy;
            this.yHigh += dy;
        }

        //! Return a new scaled extent.
        public cExtent GetScaledRectangle(double dScale)
        {
            cExtent oExtent = this.Clone();
            oExtent.ScaleRectangle(dScale);
            return oExtent;
        }

        //! Scale current extent.
        public void ScaleRectangle(double dScale)
        {
            // The centre and each half-span are read before that axis is rewritten, and the centre
            // is taken once up front, so the box scales about a fixed centre. Example: x from 0 to
            // 10 with dScale 2 becomes -5 to 15. A negative scale inverts the box.
            tPoint3D oCenter = this.GetCenterPoint();
            double dDist = dScale * this.GetWidth() * 0.5;
            this.xLow = oCenter.x - dDist;
            this.xHigh = oCenter.x + dDist;
            dDist = dScale * this.GetHeight() * 0.5;
            this.yLow = oCenter.y - dDist;
            this.yHigh = oCenter.y + dDist;
            dDist = dScale * this.GetDepth() * 0.5;
            this.zLow = oCenter.z - dDist;
            this.zHigh = oCenter.z + dDist;
        }

        //! Check spatial elements.
        /*!
          The most important function to use in positional
          queries, it centralizes other methods , calling
          them according with eSearchingMode parameter.
          This is where the position query
          is resolved.
          \return A boolean value (true or false) that represents the colaboration of the element
          to the attendance in the box.
         */
        public bool CheckSpatial(eSearchingModes eSearchingMode, cElement oTstElement)
        {
            // Ignore dummy extents or null elements.
            if (IsDummy() || oTstElement.Type == eGeometryTypes.Null)
                return false;

            // An element with no points is rejected before its extent is asked for.
            if ((oTstElement.Geometry.NumPoints <= 0) || (oTstElement.Geometry.pPoints == null))
                return false;

            // A cheap 2D box test filters out far elements before the exact polygon test, so z
            // never rejects a candidate here.
            if (!this.Overlaps2D(oTstElement.GetExtent()))  // FASTER BOUNDARY CHECKING FOR SPEED UP
                return false;

            cElement oElement;
            // The exact test runs against this box turned into a flat polygon, which makes the
            // result 2D.
            oElement = ToElement();
            return oElement.CheckSpatial(eSearchingMode, oTstElement);
        }

        public bool CmpDp3dTol(cExtent e)
        {
            // Each bound must match within tPoint3D.CNS_MIN_TOLERANCE, inclusive.
            return
                (Math.Abs(this.xLow - e.xLow) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.yLow - e.yLow) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.zLow - e.zLow) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.xHigh - e.xHigh) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.yHigh - e.yHigh) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.zHigh - e.zHigh) <= tPoint3D.CNS_MIN_TOLERANCE);
        }

        public bool CmpDp2dTol(cExtent e)
        {
            // Same comparison as CmpDp3dTol, with z ignored.
            return
                (Math.Abs(this.xLow - e.xLow) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.yLow - e.yLow) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.xHigh - e.xHigh) <= tPoint3D.CNS_MIN_TOLERANCE) &&
                (Math.Abs(this.yHigh - e.yHigh) <= tPoint3D.CNS_MIN_TOLERANCE);
        }

        //! Transform an extent according with the origin of the geoDB grid.
        public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            // The SRS transform runs first and the origin is subtracted after it.
            // ResetGorgTransform undoes the steps in reverse order, so the two calls must keep
            // this mirrored sequence. z is not shifted.
            SystemConverter.TransformSRS(eInputSRS, eOutputSRS, this);
            this.xLow -= oOrgWorld.x;
            this.yLow -= oOrgWorld.y;
            this.xHigh -= oOrgWorld.x;
            this.yHigh -= oOrgWorld.y;
        }

        //! Reset a gorg extent modification.
        public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            // The origin is added back first, and then the transform runs from eOutputSRS back to
            // eInputSRS.
            this.xLow += oOrgWorld.x;
            this.yLow += oOrgWorld.y;
            this.xHigh += oOrgWorld.x;
            this.yHigh += oOrgWorld.y;
            SystemConverter.TransformSRS(eOutputSRS, eInputSRS, this);
        }
    }
}
