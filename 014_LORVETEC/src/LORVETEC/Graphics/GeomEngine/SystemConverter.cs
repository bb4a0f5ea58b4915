/*
 * Converts coordinates between systems and formats angles. Plane coordinates in the unit square
 * map to and from unit-sphere points and polar angles. Datums map to EPSG UTM and geographic
 * codes. Points, vertex arrays, extents and elements are reprojected in place through native calls
 * into TcMgrInteropHelper.dll. Decimal degrees convert to and from sexagesimal parts and DMS text.
 * Every member is static and no state is shared between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using LORVETEC.Graphics.Geometry;

namespace LORVETEC.Graphics.GeomEngine
{
    enum eDatum { WSG84, ETRS89, ED50 };
    

    internal class SystemConverter
    {
        private const int DATUM_WSG84_CODE = 326;
        private const int DATUM_ED50_CODE = 230;
        private const int DATUM_ETRS89_CODE = 258;

        /// <summary>
        /// Coordinates are passed by reference so the native library writes results back into the
        /// caller's variables.
        /// </summary>
        [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int PRJAvailableSystemCount();

        [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int PRJAvailableSystemInfo(int index, StringBuilder pDescription);

        [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int PRJTransformCoord(int eInputSRS, int eOutputSRS, ref Double px, ref Double py, ref Double pz);

        [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int PRJTransformArray(int eInputSRS, int eOutputSRS, int iNumCoords, ref Double px, ref Double py, ref Double pz);

        [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int PRJTransformVrtxs(int eInputSRS, int eOutputSRS, int iNumVertices, IntPtr pVertices);

        /// <summary>
        /// Maps x in [0,1] to an angle 0..2π held in lat, and y to polar angle π(1-y), so y=1 is
        /// the pole at z=1; e.g. x=0.25, y=0.5 gives (0,1,0).
        /// </summary>
        public static tPoint3D ToSphericSystem(Double x, Double y)
        {
            Double lat = x * 2 * Math.PI;
            Double h = Math.PI * (1 - y);
            return new tPoint3D(Math.Cos(lat) * Math.Sin(h), Math.Sin(lat) * Math.Sin(h), Math.Cos(h));
        }

        public static tPoint3D ToSphericSystem(tPoint3D pt)
        {
            return ToSphericSystem(pt.x, pt.y);
        }
    
        /// <summary>
        /// Inverse of ToSphericSystem; z must lie in [-1,1] or Math.Acos gives NaN. For (0,1,0)
        /// both angles are π/2, giving (0.25, 0.5, 0) if normalization keeps π/2.
        /// </summary>
        public static tPoint3D ToPlaneSystem(Double x, Double y, Double z)
        {
            Double alfa = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x));
            Double beta = Math.Acos(z);
            return new tPoint3D(alfa / (2 * Math.PI), 1 - beta / Math.PI, 0);
        }

        public static tPoint3D ToPlaneSystem(tPoint3D normal)
        {
            return ToPlaneSystem(normal.x, normal.y, normal.z);
        }

        /// <summary>
        /// Same angles as ToPlaneSystem but left in radians, with z set to 0.
        /// </summary>
        public static tPoint3D ToPolarSystem(Double x, Double y, Double z)
        {
            Double alfa = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x));
            Double beta = Math.Acos(z);
            return new tPoint3D(alfa, beta, 0);
        }

        public static tPoint3D ToPolarSystem(tPoint3D normal)
        {
            return ToPolarSystem(normal.x, normal.y, normal.z);
        }

        /// <summary>
        /// Truncates toward zero: 2.7 gives 2, -2.7 gives -2, 0 gives 0.
        /// </summary>
        public static int Fix(double number)
        {
            return (int)(Math.Sign(number) > 0 ? Math.Floor(number) : Math.Ceiling(number));
        }

        /// <summary>
        /// The UTM code is a datum base plus the zone, e.g. zone 30 gives 32630, 23030 or 25830;
        /// the zone is not range-checked and any other datum gives 0.
        /// </summary>
        public static int GetUTMSRSCode(eDatum datum, int timeZone)
        {
            int eOutputSRS = 0;
            switch (datum)
            {
                case eDatum.WSG84:
                    eOutputSRS = 32600 + timeZone;
                    break;
                case eDatum.ED50:
                    eOutputSRS = 23000 + timeZone;
                    break;
                case eDatum.ETRS89:
                    eOutputSRS = 25800 + timeZone;
                    break;
            }
            return eOutputSRS;

        }

        /// <summary>
        /// Any datum outside the three cases returns 0.
        /// </summary>
        public static int GetGeoSRSCode(eDatum datum)
        {
            int eOutputSRS = 0;
            switch (datum)
            {
                case eDatum.WSG84:
                    eOutputSRS = 4326;
                    break;
                case eDatum.ED50:
                    eOutputSRS = 4230;
                    break;
                case eDatum.ETRS89:
                    eOutputSRS = 4258;
                    break;
            }
            return eOutputSRS;

        }

  


        /// <summary>
        /// Asks the native library for a count, then fills one reused 255-character buffer per
        /// index; entries whose code is not positive are dropped, and code 4326 formats as
        /// "EPSG:04326 | " plus the description.
        /// </summary>
        public static string[] AvailableSystems
        {
            get
            {
                StringBuilder buf = new StringBuilder(255);
                int nCount = PRJAvailableSystemCount();
                ArrayList arraySystems = new ArrayList(nCount);
                for (int i = 0; i < nCount; i++)
                {
                    int code = PRJAvailableSystemInfo(i, buf);
                    if (code > 0)
                    {
                        arraySystems.Add(String.Format("EPSG:{0:00000} | {1}", code, buf.ToString()));
                    }
                }
                return (string[])arraySystems.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Matching codes skip the native call; the native return value is ignored here and in
        /// every other overload.
        /// </summary>
        public static void TransformSRS(int eInputSRS, int eOutputSRS, ref Double x, ref Double y, ref Double z)
        {
            if (eInputSRS == eOutputSRS) return;
            PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);

        }

        /// <summary>
        /// Passes a zero z and discards it; unlike the three-coordinate overload, it calls the
        /// native library even when the codes match.
        /// </summary>
        public static void TransformSRS(int eInputSRS, int eOutputSRS, ref Double x, ref Double y)
        {
            Double z = 0;
            PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
        }

        /// <summary>
        /// Passing the point's fields by reference lets the native result land directly in the
        /// point.
        /// </summary>
        public static void TransformSRS(int eInputSRS, int eOutputSRS, ref tPoint3D pt)
        {
            TransformSRS(eInputSRS, eOutputSRS, ref pt.x, ref pt.y, ref pt.z);
        }

        /// <summary>
        /// The array is pinned so the garbage collector cannot move it while native code uses the
        /// pointer to element 0; pinning requires tPoint3D to be blittable, and the handle is freed
        /// after the call.
        /// </summary>
        public static void TransformSRS(int eInputSRS, int eOutputSRS, tPoint3D[] pts)
        {
            if (eInputSRS == eOutputSRS || pts == null || pts.GetLength(0) <= 0) return;
            GCHandle handle = GCHandle.Alloc(pts, GCHandleType.Pinned);
            IntPtr intRef = Marshal.UnsafeAddrOfPinnedArrayElement(handle.Target as Array, 0);
            PRJTransformVrtxs(eInputSRS, eOutputSRS, pts.GetLength(0), intRef);
            handle.Free();
        }

        /// <summary>
        /// Only the two corners are reprojected, each on its own through the two-coordinate
        /// overload, and the bounds are not recomputed.
        /// </summary>
        public static void TransformSRS(int eInputSRS, int eOutputSRS, cExtent oExtent)
        {
            TransformSRS(eInputSRS, eOutputSRS, ref oExtent.xLow, ref oExtent.yLow);
            TransformSRS(eInputSRS, eOutputSRS, ref oExtent.xHigh, ref oExtent.yHigh);
        }
        /// <summary>
        /// Extent, first centroid and geometry points are each skipped when null, but Geometry
        /// itself must be non-null.
        /// </summary>
        public static void TransformSRS(int eInputSRS, int eOutputSRS, cElement oElement)
        {
            if (oElement.pExtent != null)
                TransformSRS(eInputSRS, eOutputSRS, oElement.pExtent);

            if (oElement.pCentroid != null)
                TransformSRS(eInputSRS, eOutputSRS, ref oElement.pCentroid[0]);

            if (oElement.Geometry.pPoints != null)
                TransformSRS(eInputSRS, eOutputSRS, oElement.Geometry.pPoints);
        }


        /// <summary>
        /// The sign comes from degrees alone, so (-3, 30, 0) gives -3.5, and a value between -1 and
        /// 0 cannot come out negative.
        /// </summary>
        public static double sex2dec(int degrees, int minutes, int seconds)
        {
            double decimaldegrees = System.Math.Abs(degrees) + minutes / 60.0 + seconds / 3600.0;
            if (degrees >= 0)
                return decimaldegrees;
            else
                return -1 * decimaldegrees;
        }

        public static void dec2sex(double angle, out int degrees, out int minutes, out double seconds)
        {
            double fDegrees, fMinutes;
            fDegrees = Fix(angle);
            // Minutes and seconds are non-negative; the sign stays on degrees, e.g. -10.5
            // gives -10, 30, 0.
            fMinutes = System.Math.Abs(angle) - System.Math.Abs(fDegrees);
            fMinutes = fMinutes * 60;
            // The fractional part of the minutes becomes seconds, e.g. 10.51 gives minutes 30.6,
            // so 30 minutes and about 36 seconds.
            double fSeconds = fMinutes - Fix(fMinutes);
            fSeconds = fSeconds * 60;
            degrees = Convert.ToInt32(fDegrees);
            minutes = Fix(fMinutes);
            seconds = fSeconds;   
            // Below one degree the sign moves to the first non-zero field after degrees.
            if (angle < 0 && degrees == 0)
            {
                if (minutes != 0) minutes = -minutes;
                else seconds = -seconds;
            }
        }


        public static double rad2deg(double value)
        {
            return value * (180 / System.Math.PI);
        }

        public static double deg2rad(double value)
        {
            return value * (System.Math.PI / 180);
        }

        /// <summary>
        /// Takes the hemisphere letter from the sign, then splits the magnitude; e.g. latitude
        /// 40.446 gives "40 26 45.6N" and -3.5 longitude gives "3 30 0W".
        /// </summary>
        public static string deg2dms(double value, bool bIsLatitude)
        {
           
            int iDegrees, iMinutes;
            double dSeconds;
            string strDMS, cc;
            if (bIsLatitude)
            {
                if (value < 0)
                {
                    cc = "S"; value = -value;
                }
                else cc = "N";
            }
            else
            {
                //not latitude: longitude
                if (value < 0)
                {
                    cc = "W"; value = -value;
                }
                else cc = "E";
            }

            // The value is non-negative here, so the cast truncates to whole degrees.
            iDegrees = (int)value;
            double fMin = (value - iDegrees) * 60;
            // After taking the decimals from angle.  Multiply it by 60 for minutes.

            iMinutes = (int)fMin;
            // Seconds are rounded to two decimals, which can produce 60, e.g. 59.999 becomes 60.
            double fsec = Math.Round((fMin - iMinutes) * 60, 2);
            // Carries a rounded 60 seconds into minutes; the remainder is truncated to a whole
            // second.
            while (fsec >= 60)
            {
                fsec = (int)(fsec - 60);
                iMinutes++;
            }

            // Carries 60 minutes into degrees after the seconds carry.
            while (iMinutes >= 60)
            {
                iMinutes = iMinutes - 60;
                iDegrees++;
            }
            strDMS = System.Convert.ToString(iDegrees) + " " + String.Format("{0:00}", iMinutes) + " " + String.Format("{0:00.##}", fsec);
            if (strDMS[strDMS.Length - 1] == '.')
                strDMS = strDMS.Substring(strDMS.IndexOf('.') - 1);

            return strDMS + cc;
        }
    }
}
