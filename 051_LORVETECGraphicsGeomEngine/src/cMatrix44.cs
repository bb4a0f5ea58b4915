using System;
using System.IO;

namespace LORVETEC.Graphics.GeomEngine {
    // ------------------------------------------------------------------
    /// <summary>
    /// 4 x 4 matrix for column points (p' = M p). Storage is row-major like cMatrix33: the index for
    /// row i, column j is 4*(i-1)+(j-1), so the translation stands in 3, 7 and 11. Rotate, Scale and
    /// Translate act after what the matrix already does.
    /// </summary>
    [Serializable]
    public class cMatrix44 {
        internal double[] ppData = new double[16];

        #region Constructors
        public cMatrix44() {
            Identity();
        }

        public cMatrix44(cMatrix44 oMatrix) {
            Copy(oMatrix);
        }

        public cMatrix44(double[] pValues) {
            Array.Copy(pValues, ppData, 16);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The 16 values, row-major; the array itself, so writing to it changes the matrix.
        /// </summary>
        public double[] Values {
            get { return ppData; }
        }

        public void Identity() {
            Array.Clear(ppData, 0, 16);
            ppData[0] = ppData[5] = ppData[10] = ppData[15] = 1;
        }

        public bool IsIdentity() {
            for (int i = 0; i < 16; i++)
                if (ppData[i] != ((i % 5 == 0) ? 1.0 : 0.0))
                    return false;
            return true;
        }

        public void Copy(cMatrix44 oMatrix) {
            Array.Copy(oMatrix.ppData, ppData, 16);
        }

        /// <summary>
        /// This = A · B: B acts first, then A.
        /// </summary>
        public void Multiply(cMatrix44 oMatrixA, cMatrix44 oMatrixB) {
            ppData = Product(oMatrixA.ppData, oMatrixB.ppData);
        }

        private static double[] Product(double[] a, double[] b) {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[4 * i + j] = a[4 * i] * b[j] + a[4 * i + 1] * b[4 + j] + a[4 * i + 2] * b[8 + j] + a[4 * i + 3] * b[12 + j];
            return r;
        }

        private void PreMultiply(double[] m) {
            ppData = Product(m, ppData);
        }

        public void Translate(double dx, double dy, double dz) {
            PreMultiply(new double[] { 1, 0, 0, dx, 0, 1, 0, dy, 0, 0, 1, dz, 0, 0, 0, 1 });
        }

        public void Translate(tPoint3D oOffset) {
            Translate(oOffset.x, oOffset.y, oOffset.z);
        }

        public void Scale(double sx, double sy, double sz) {
            PreMultiply(new double[] { sx, 0, 0, 0, 0, sy, 0, 0, 0, 0, sz, 0, 0, 0, 0, 1 });
        }

        /// <summary>
        /// Rotation by dAngle radians about the axis through the origin, counter-clockwise seen
        /// from the axis' head.
        /// </summary>
        public void Rotate(double dAngle, tPoint3D oAxis) {
            double len = Math.Sqrt(oAxis.x * oAxis.x + oAxis.y * oAxis.y + oAxis.z * oAxis.z);
            if (len == 0)
                return;
            double x = oAxis.x / len, y = oAxis.y / len, z = oAxis.z / len;
            double c = Math.Cos(dAngle), s = Math.Sin(dAngle), t = 1 - c;
            PreMultiply(new double[] {
                t * x * x + c,     t * x * y - s * z, t * x * z + s * y, 0,
                t * x * y + s * z, t * y * y + c,     t * y * z - s * x, 0,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c,     0,
                0, 0, 0, 1 });
        }

        /// <summary>
        /// About the origin oOrg: scale, then roll (Y axis), pitch (X axis) and yaw (Z axis), then
        /// the offset (dx, dy, dz).
        /// </summary>
        public void Init(double dx, double dy, double dz, double sx, double sy, double sz,
            double dPitch, double dYaw, double dRoll, double ox, double oy, double oz) {
            Identity();
            Translate(-ox, -oy, -oz);
            Scale(sx, sy, sz);
            Rotate(dRoll, tPoint3D.AxisY);
            Rotate(dPitch, tPoint3D.AxisX);
            Rotate(dYaw, tPoint3D.AxisZ);
            Translate(dx + ox, dy + oy, dz + oz);
        }

        /// <summary>
        /// The inverse of what Init builds with the same values.
        /// </summary>
        public void InitInverse(double dx, double dy, double dz, double sx, double sy, double sz,
            double dPitch, double dYaw, double dRoll, double ox, double oy, double oz) {
            Init(dx, dy, dz, sx, sy, sz, dPitch, dYaw, dRoll, ox, oy, oz);
            Inverse();
        }

        /// <summary>
        /// Inverse. Returns 0: matrix is singular, and the matrix is left as the identity.
        /// </summary>
        public int Inverse() {
            double[] r = new double[16];
            if (!Inverse(ppData, r)) {
                Identity();
                return 0;
            }
            ppData = r;
            return 1;
        }

        /// <summary>
        /// Writes the inverse of the 16 values of pSource into pResult (Gauss-Jordan); false when
        /// singular.
        /// </summary>
        public static bool Inverse(double[] pSource, double[] pResult) {
            double[] a = (double[])pSource.Clone();
            for (int i = 0; i < 16; i++)
                pResult[i] = (i % 5 == 0) ? 1 : 0;
            for (int col = 0; col < 4; col++) {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(a[4 * row + col]) > Math.Abs(a[4 * pivot + col]))
                        pivot = row;
                if (Math.Abs(a[4 * pivot + col]) < 1e-12)
                    return false;
                for (int j = 0; j < 4; j++) {
                    double t = a[4 * col + j]; a[4 * col + j] = a[4 * pivot + j]; a[4 * pivot + j] = t;
                    t = pResult[4 * col + j]; pResult[4 * col + j] = pResult[4 * pivot + j]; pResult[4 * pivot + j] = t;
                }
                double d = 1.0 / a[4 * col + col];
                for (int j = 0; j < 4; j++) {
                    a[4 * col + j] *= d;
                    pResult[4 * col + j] *= d;
                }
                for (int row = 0; row < 4; row++) {
                    if (row == col)
                        continue;
                    double f = a[4 * row + col];
                    for (int j = 0; j < 4; j++) {
                        a[4 * row + j] -= f * a[4 * col + j];
                        pResult[4 * row + j] -= f * pResult[4 * col + j];
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Right-handed view matrix: the eye at the origin looking down -Z, up along +Y. Like the
        /// projection below it is stored as OpenGL (and D3DX) keep it, the transpose of this class's
        /// own layout, translation in 12..14: the camera hands these values to cFrustum.UpdateExtent
        /// and, inverted, to glMultMatrixd.
        /// </summary>
        public void LookAtRH(tPoint3D oEye, tPoint3D oAt, tPoint3D oUp) {
            tPoint3D zAxis = (oEye - oAt).Normalized();
            tPoint3D xAxis = (oUp ^ zAxis).Normalized();
            tPoint3D yAxis = zAxis ^ xAxis;
            ppData = new double[] {
                xAxis.x, yAxis.x, zAxis.x, 0,
                xAxis.y, yAxis.y, zAxis.y, 0,
                xAxis.z, yAxis.z, zAxis.z, 0,
                -(xAxis % oEye), -(yAxis % oEye), -(zAxis % oEye), 1 };
        }

        /// <summary>
        /// Right-handed perspective projection; dFovY in radians, depth mapped to 0..1. Stored in
        /// OpenGL order, as LookAtRH.
        /// </summary>
        public void PerspectiveFovRH(double dFovY, double dAspect, double dNear, double dFar) {
            double yScale = 1.0 / Math.Tan(dFovY / 2);
            double xScale = yScale / dAspect;
            ppData = new double[] {
                xScale, 0, 0, 0,
                0, yScale, 0, 0,
                0, 0, dFar / (dNear - dFar), -1,
                0, 0, dNear * dFar / (dNear - dFar), 0 };
        }

        public tPoint3D Transform(double x, double y, double z) {
            double[] m = ppData;
            double w = m[12] * x + m[13] * y + m[14] * z + m[15];
            if (w == 0)
                w = 1;
            return new tPoint3D(
                (m[0] * x + m[1] * y + m[2] * z + m[3]) / w,
                (m[4] * x + m[5] * y + m[6] * z + m[7]) / w,
                (m[8] * x + m[9] * y + m[10] * z + m[11]) / w);
        }

        public tPoint3D Transform(tPoint3D pt) {
            return Transform(pt.x, pt.y, pt.z);
        }

        public void Transform(tPoint3D[] pts) {
            for (int i = 0; pts != null && i < pts.Length; i++)
                pts[i] = Transform(pts[i]);
        }

        /// <summary>
        /// The extent becomes the box of its eight corners transformed.
        /// </summary>
        public void Transform(cExtent oExtent) {
            tPoint3D[] pts = oExtent.GetBoundPoints();
            Transform(pts);
            oExtent.Dummy3D();
            oExtent.Add(pts);
        }

        public void Transform(cElement oElement) {
            cParts oGeometry = oElement.Geometry;
            for (int i = 0; i < oGeometry.NumPoints; i++)
                oGeometry.pPoints[i] = Transform(oGeometry.pPoints[i]);
        }

        /// <summary>
        /// Transforms about the pivot: the pivot stays in place.
        /// </summary>
        public void Transform(cElement oElement, tPoint3D oPivot) {
            cParts oGeometry = oElement.Geometry;
            for (int i = 0; i < oGeometry.NumPoints; i++)
                oGeometry.pPoints[i] = Transform(oGeometry.pPoints[i] - oPivot) + oPivot;
        }
        #endregion

        #region World files
        /// <summary>
        /// The world file beside an image: .tfw for TIFF, .bpw for BMP, .jgw for anything else.
        /// </summary>
        public static string GetTransformFileName(string sImageName) {
            string sExtension = Path.GetExtension(sImageName).ToLower();
            if (sExtension == ".tiff" || sExtension == ".tif")
                return Path.ChangeExtension(sImageName, "tfw");
            if (sExtension == ".bmp")
                return Path.ChangeExtension(sImageName, "bpw");
            return Path.ChangeExtension(sImageName, "jgw");
        }

        // World file lines in order: x scale, y skew, x skew, y scale, x and y of the first pixel.
        private static readonly int[] ms_pWorldFileIndexes = { 0, 4, 1, 5, 3, 7 };

        /// <summary>
        /// Reads the world file of an image; null when it is missing or unreadable.
        /// </summary>
        public static cMatrix44 ReadTransformFile(string sImageName) {
            string sFile = GetTransformFileName(sImageName);
            if (!File.Exists(sFile))
                return null;
            try {
                string[] pLines = File.ReadAllLines(sFile);
                cMatrix44 oMatrix = new cMatrix44();
                for (int i = 0; i < 6; i++)
                    oMatrix.ppData[ms_pWorldFileIndexes[i]] = Convert.ToDouble(pLines[i].Trim(), ClassHelper.EngCultureInfo);
                return oMatrix;
            } catch (Exception oEx) {
                System.Diagnostics.Debug.WriteLine(oEx.Message);
                return null;
            }
        }

        public static void SaveTransformFile(string sFile, cMatrix44 oMatrix) {
            using (StreamWriter oWriter = new StreamWriter(sFile, false, System.Text.Encoding.ASCII)) {
                for (int i = 0; i < 6; i++)
                    oWriter.WriteLine(String.Format(ClassHelper.EngCultureInfo, "{0:##0.000000}", oMatrix.ppData[ms_pWorldFileIndexes[i]]));
            }
        }
        #endregion
    }
}
