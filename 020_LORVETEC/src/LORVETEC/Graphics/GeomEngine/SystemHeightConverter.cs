/*
 * Converts heights between an ellipsoidal and an orthometric datum at a longitude and latitude,
 * and tells callers which spatial reference codes the conversion applies to. ReprojectHeight picks
 * the direction and calls CalculateOndulationDifference, which adds two values that ondula2
 * interpolates from two binary float grids. The size and geographic bounds of each grid are fixed
 * by the constants below. ondula2 reloads its grid from the start of the caller's reader on every
 * call and evaluates a bicubic polynomial through the 4x4 samples around the point.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
    internal sealed class SystemHeightConverter
    {
        /// <summary>
        /// Unknown, or any other value, makes ReprojectHeight return the height unchanged without
        /// reading either grid.
        /// </summary>
        public enum eReprojectTypes { Unknown = -1, EllipsoidToOrtometric, OrtometricToEllipsoid }

        public static bool IsaReprojectableSystemReference(int eInputSRS)
        {
            return IsSystemReference_ED50(eInputSRS) || IsSystemReference_ETRS89(eInputSRS);
        }

        /// <summary>
        /// Accepts 4230, 23130 and 23021 to 23039; 23130 needs its own case because it lies outside
        /// that range, and 23020 and 23040 are rejected.
        /// </summary>
        private static bool IsSystemReference_ED50(int eInputSRS)
        {
            switch (eInputSRS)
            {
                case 4230: //EPSG:4230 - ED50
                case 23130: //ED50_UTM_30N
                    return true;
                default:
                    return ((eInputSRS > 23020) && (eInputSRS < 23040));
            }
        }

        /// <summary>
        /// Accepts 4258, 25930 and 25821 to 25839.
        /// </summary>
        private static bool IsSystemReference_ETRS89(int eInputSRS)
        {
            switch (eInputSRS)
            {
                case 4258: //EPSG:4258 - ETRS89
                case 25930: //ETRS89_UTM_30N
                    return true;
                default:
                    return ((eInputSRS > 25820) && (eInputSRS < 25840));
            }
        }

        /// <summary>
        /// Ondulation grid: 512 by 512 samples over longitude -10.5 to 5.5 and latitude 35 to 45,
        /// so the steps are 16/511 and 10/511 degrees; the file may hold at most 512*512*4 =
        /// 1,048,576 bytes.
        /// </summary>
        private const int nx1 = 512;
        private const int ny1 = 512;
        private const double minx1 = -10.5f;
        private const double miny1 = 35f;
        private const double maxx1 = 5.5f;
        private const double maxy1 = 45f;

        /// <summary>
        /// Correction grid: 73 by 49 samples over -11.5 to 6.5 and 34 to 46, a 0.25 degree step on
        /// both axes, at most 14,308 bytes.
        /// </summary>
        private const int nx2 = 73;
        private const int ny2 = 49;
        private const double minx2 = -11.5f;
        private const double miny2 = 34f;
        private const double maxx2 = 6.5f;
        private const double maxy2 = 46f;
        //Convert a height between the ellipsoidal and the orthometric reference using the ondulation grids
        public static double ReprojectHeight(double longitude, double latitude, double height, eReprojectTypes reprojectType, BinaryReader ondulationReaderFile, BinaryReader correctionReaderFile)
        {
            // Subtracting the summed grid value gives the orthometric height and adding it gives
            // the ellipsoidal one, so the two directions undo each other at the same point. Both
            // readers must be seekable.
            double ondulationDifference = 0f;
            switch (reprojectType)
            {
                case eReprojectTypes.EllipsoidToOrtometric:
                    ondulationDifference = CalculateOndulationDifference(longitude, latitude, ondulationReaderFile, correctionReaderFile);
                    return height - ondulationDifference;

                case eReprojectTypes.OrtometricToEllipsoid:
                    ondulationDifference = CalculateOndulationDifference(longitude, latitude, ondulationReaderFile, correctionReaderFile);
                    return height + ondulationDifference;

                default:
                    return height;
            }
        }

        private static double CalculateOndulationDifference(double longitude, double latitude, BinaryReader ondulationReaderFile, BinaryReader correctionReaderFile)
        {
            double h1, h2;

            h1 = ondula2(longitude, latitude, ondulationReaderFile, nx1, ny1, (float)minx1, (float)miny1, (float)maxx1, (float)maxy1);
            h2 = ondula2(longitude, latitude, correctionReaderFile, nx2, ny2, (float)minx2, (float)miny2, (float)maxx2, (float)maxy2);
            return (h1 + h2);
        }

        /// <summary>
        /// Truncates toward zero: 2.7 gives 2, -2.7 gives -2, 0 gives 0. A NaN makes Math.Sign
        /// throw ArithmeticException.
        /// </summary>
        private static int FixDouble(double number)
        {
            int res = 0;
            if (System.Math.Sign(number) != 0)
            {
                if (System.Math.Sign(number) < 0)
                    res = (int)System.Math.Ceiling(number);
                else
                    res = (int)System.Math.Floor(number);
            }
            return res;
        }

        private static double ondula2(double xlon, double ylat, BinaryReader reader, int nx, int ny, float minx, float miny, float maxx, float maxy)
        {
            float[,] map = new float[ny, nx];
            float[,] M = new float[4, 4];
            double[,] G = new double[4, 4];
            double[,] H = new double[4, 4];
            double[,] R = new double[4, 4];
            double[,] T = new double[4, 4];

            // Copies of the parameters that hide the class constants of the same names.
            int ny1 = ny;
            int nx1 = nx;
            float miny1 = miny;
            float minx1 = minx;
            float maxy1 = maxy;
            float maxx1 = maxx;
            int ix, iy;
            double x;
            double y;
            double y0;
            double x0;
            double ox, oy;

            //Matrix init
            G[0, 0] = -0.0625;
            // Row i of G gives the coefficient of t^i for the cubic through samples at t = -1.5,
            // -0.5, 0.5 and 1.5 grid steps; at t = -0.5 these weights are 1 for the second sample
            // and 0 for the others.
            G[0, 1] = 0.5625;
            G[0, 2] = 0.5625;
            G[0, 3] = -0.0625;
            G[1, 0] = 0.04166666666667;
            G[1, 1] = -1.125;
            G[1, 2] = 1.125;
            G[1, 3] = -0.04166666666667;
            G[2, 0] = 0.25;
            G[2, 1] = -0.25;
            G[2, 2] = -0.25;
            G[2, 3] = 0.25;
            G[3, 0] = -0.16666666666667;
            G[3, 1] = 0.5;
            G[3, 2] = -0.5;
            G[3, 3] = 0.16666666666667;

            // H is G transposed, so multiplying by it on the right applies the same weights along
            // latitude.
            H[0, 0] = -0.0625;
            H[1, 0] = 0.5625;
            H[2, 0] = 0.5625;
            H[3, 0] = -0.0625;
            H[0, 1] = 0.04166666666667;
            H[1, 1] = -1.125;
            H[2, 1] = 1.125;
            H[3, 1] = -0.04166666666667;
            H[0, 2] = 0.25;
            H[1, 2] = -0.25;
            H[2, 2] = -0.25;
            H[3, 2] = 0.25;
            H[0, 3] = -0.16666666666667;
            H[1, 3] = 0.5;
            H[2, 3] = -0.5;
            H[3, 3] = 0.16666666666667;

            //Read whole data
            reader.BaseStream.Position = 0;

            // Each call rereads the whole stream. Bytes are copied raw, in the machine's byte
            // order, into the row-major map; a shorter file leaves the remaining samples at zero,
            // and a longer one makes Buffer.BlockCopy throw.
            int lenArchivo = (int)reader.BaseStream.Length;
            Byte[] fileBytes = reader.ReadBytes(lenArchivo);
            Buffer.BlockCopy(fileBytes, 0, map, 0, lenArchivo);

            //Calculate ox-oy
            ox = (maxy1 - miny1) / (ny1 - 1);
            oy = (maxx1 - minx1) / (nx1 - 1);

            x = minx1;
            y = miny1;
            x0 = xlon - x;
            y0 = ylat - y;

            // The truncated quotient is the row of the cell holding the point. y0 becomes the
            // offset within that cell, shifted to -0.5..0.5, and iy starts one row earlier.
            // Example on the 0.25 grid: latitude 40.3 gives 6.3/0.25 = 25.2, so y0 = -0.3 and iy =
            // 24.
            ix = FixDouble(y0 / ox);
            y0 = (y0 - ix * ox) / ox - 0.5;
            iy = ix - 1;

            // Longitude -3.7 on the 0.25 grid gives 7.8/0.25 = 31.2, x0 = -0.3 and columns 30 to
            // 33. ix is reused, so the row must already be in iy.
            ix = FixDouble(x0 / oy);
            x0 = (x0 - ix * oy) / oy - 0.5;
            ix = ix - 1;

            //Populate the working array with map data
            M[0, 0] = map[iy, ix];
            M[1, 0] = map[iy, ix + 1];
            M[2, 0] = map[iy, ix + 2];
            M[3, 0] = map[iy, ix + 3];

            M[0, 1] = map[iy + 1, ix];
            M[1, 1] = map[iy + 1, ix + 1];
            M[2, 1] = map[iy + 1, ix + 2];
            M[3, 1] = map[iy + 1, ix + 3];

            M[0, 2] = map[iy + 2, ix];
            M[1, 2] = map[iy + 2, ix + 1];
            M[2, 2] = map[iy + 2, ix + 2];
            M[3, 2] = map[iy + 2, ix + 3];

            M[0, 3] = map[iy + 3, ix];
            M[1, 3] = map[iy + 3, ix + 1];
            M[2, 3] = map[iy + 3, ix + 2];
            M[3, 3] = map[iy + 3, ix + 3];

            //Calculate product GxM
            R[0, 0] = G[0, 0] * M[0, 0] + G[0, 1] * M[1, 0] + G[0, 2] * M[2, 0] + G[0, 3] * M[3, 0];
            R[0, 1] = G[0, 0] * M[0, 1] + G[0, 1] * M[1, 1] + G[0, 2] * M[2, 1] + G[0, 3] * M[3, 1];
            R[0, 2] = G[0, 0] * M[0, 2] + G[0, 1] * M[1, 2] + G[0, 2] * M[2, 2] + G[0, 3] * M[3, 2];
            R[0, 3] = G[0, 0] * M[0, 3] + G[0, 1] * M[1, 3] + G[0, 2] * M[2, 3] + G[0, 3] * M[3, 3];

            R[1, 0] = G[1, 0] * M[0, 0] + G[1, 1] * M[1, 0] + G[1, 2] * M[2, 0] + G[1, 3] * M[3, 0];
            R[1, 1] = G[1, 0] * M[0, 1] + G[1, 1] * M[1, 1] + G[1, 2] * M[2, 1] + G[1, 3] * M[3, 1];
            R[1, 2] = G[1, 0] * M[0, 2] + G[1, 1] * M[1, 2] + G[1, 2] * M[2, 2] + G[1, 3] * M[3, 2];
            R[1, 3] = G[1, 0] * M[0, 3] + G[1, 1] * M[1, 3] + G[1, 2] * M[2, 3] + G[1, 3] * M[3, 3];

            R[2, 0] = G[2, 0] * M[0, 0] + G[2, 1] * M[1, 0] + G[2, 2] * M[2, 0] + G[2, 3] * M[3, 0];
            R[2, 1] = G[2, 0] * M[0, 1] + G[2, 1] * M[1, 1] + G[2, 2] * M[2, 1] + G[2, 3] * M[3, 1];
            R[2, 2] = G[2, 0] * M[0, 2] + G[2, 1] * M[1, 2] + G[2, 2] * M[2, 2] + G[2, 3] * M[3, 2];
            R[2, 3] = G[2, 0] * M[0, 3] + G[2, 1] * M[1, 3] + G[2, 2] * M[2, 3] + G[2, 3] * M[3, 3];

            R[3, 0] = G[3, 0] * M[0, 0] + G[3, 1] * M[1, 0] + G[3, 2] * M[2, 0] + G[3, 3] * M[3, 0];
            R[3, 1] = G[3, 0] * M[0, 1] + G[3, 1] * M[1, 1] + G[3, 2] * M[2, 1] + G[3, 3] * M[3, 1];
            R[3, 2] = G[3, 0] * M[0, 2] + G[3, 1] * M[1, 2] + G[3, 2] * M[2, 2] + G[3, 3] * M[3, 2];
            R[3, 3] = G[3, 0] * M[0, 3] + G[3, 1] * M[1, 3] + G[3, 2] * M[2, 3] + G[3, 3] * M[3, 3];

            //Calculate product RxH
            T[0, 0] = R[0, 0] * H[0, 0] + R[0, 1] * H[1, 0] + R[0, 2] * H[2, 0] + R[0, 3] * H[3, 0];
            T[0, 1] = R[0, 0] * H[0, 1] + R[0, 1] * H[1, 1] + R[0, 2] * H[2, 1] + R[0, 3] * H[3, 1];
            T[0, 2] = R[0, 0] * H[0, 2] + R[0, 1] * H[1, 2] + R[0, 2] * H[2, 2] + R[0, 3] * H[3, 2];
            T[0, 3] = R[0, 0] * H[0, 3] + R[0, 1] * H[1, 3] + R[0, 2] * H[2, 3] + R[0, 3] * H[3, 3];

            T[1, 0] = R[1, 0] * H[0, 0] + R[1, 1] * H[1, 0] + R[1, 2] * H[2, 0] + R[1, 3] * H[3, 0];
            T[1, 1] = R[1, 0] * H[0, 1] + R[1, 1] * H[1, 1] + R[1, 2] * H[2, 1] + R[1, 3] * H[3, 1];
            T[1, 2] = R[1, 0] * H[0, 2] + R[1, 1] * H[1, 2] + R[1, 2] * H[2, 2] + R[1, 3] * H[3, 2];
            T[1, 3] = R[1, 0] * H[0, 3] + R[1, 1] * H[1, 3] + R[1, 2] * H[2, 3] + R[1, 3] * H[3, 3];

            T[2, 0] = R[2, 0] * H[0, 0] + R[2, 1] * H[1, 0] + R[2, 2] * H[2, 0] + R[2, 3] * H[3, 0];
            T[2, 1] = R[2, 0] * H[0, 1] + R[2, 1] * H[1, 1] + R[2, 2] * H[2, 1] + R[2, 3] * H[3, 1];
            T[2, 2] = R[2, 0] * H[0, 2] + R[2, 1] * H[1, 2] + R[2, 2] * H[2, 2] + R[2, 3] * H[3, 2];
            T[2, 3] = R[2, 0] * H[0, 3] + R[2, 1] * H[1, 3] + R[2, 2] * H[2, 3] + R[2, 3] * H[3, 3];

            T[3, 0] = R[3, 0] * H[0, 0] + R[3, 1] * H[1, 0] + R[3, 2] * H[2, 0] + R[3, 3] * H[3, 0];
            T[3, 1] = R[3, 0] * H[0, 1] + R[3, 1] * H[1, 1] + R[3, 2] * H[2, 1] + R[3, 3] * H[3, 1];
            T[3, 2] = R[3, 0] * H[0, 2] + R[3, 1] * H[1, 2] + R[3, 2] * H[2, 2] + R[3, 3] * H[3, 2];
            T[3, 3] = R[3, 0] * H[0, 3] + R[3, 1] * H[1, 3] + R[3, 2] * H[2, 3] + R[3, 3] * H[3, 3];

            //Interpolate in height
            double dp = (T[0, 0] + x0 * T[1, 0] + System.Math.Pow(x0, 2) * T[2, 0] + System.Math.Pow(x0, 3) * T[3, 0]) +
                        (T[0, 1] + x0 * T[1, 1] + System.Math.Pow(x0, 2) * T[2, 1] + System.Math.Pow(x0, 3) * T[3, 1]) * y0 +
                        (T[0, 2] + x0 * T[1, 2] + System.Math.Pow(x0, 2) * T[2, 2] + System.Math.Pow(x0, 3) * T[3, 2]) * System.Math.Pow(y0, 2) +
                        (T[0, 3] + x0 * T[1, 3] + System.Math.Pow(x0, 2) * T[2, 3] + System.Math.Pow(x0, 3) * T[3, 3]) * System.Math.Pow(y0, 3);
            return dp;
        }
    }
}
