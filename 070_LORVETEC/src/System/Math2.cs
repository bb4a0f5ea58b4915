/*
 * Supplies static numeric helpers: angle conversion, a sign test with tolerance, rounding to
 * decimals or to powers of a base, clamping and factorials. There is no shared state apart from
 * two precomputed constants.
 */
using System;

namespace System
{
    class Math2
    {
        public static double _180overPI = 180.0 / Math.PI;
        public static double _Log10_2 = Math.Log10(2.0);

        public static double ToDegrees(double radians)
        {
            return radians * _180overPI;
        }

        public static double ToRadians(double degrees)
        {
            return degrees * (Math.PI / 180.0);
        }

        public static int Sgn(double value)
        {
            // Values within 1e-7 of zero count as zero, so Sgn(5e-8) is 0 and Sgn(-2e-7) is -1.
            return value < -1e-7 ? -1 : value > 1e-7 ? 1 : 0;
        }

        public static double Round(double value, int digits)
        {
            double factor = Math.Pow(10.0, (double)digits);
            // Adds half with the value's sign and truncates toward zero, so halves round away from
            // zero. For 1.25 with 1 digit, 12.5 + 0.5 = 13 gives 1.3, and -1.25 gives -1.3.
            return value >= 0 ? Math.Floor(value * factor + (0.5 * (double)Math.Sign(value))) / factor : Math.Ceiling(value * factor + (0.5 * (double)Math.Sign(value))) / factor;
        }

        public static double Round(double value, double precision)
        {
            // Here precision is a multiplier, not a digit count. With 4, 1.3 becomes 5.2 + 0.5 =
            // 5.7, floored to 5, giving 1.25.
            return value >= 0 ? Math.Floor(value * precision + (0.5 * (double)Math.Sign(value))) / precision : Math.Ceiling(value * precision + (0.5 * (double)Math.Sign(value))) / precision;
        }

        public static double RoundToBase(double a, int b, bool bGreater)
        {
            if (b < 2) throw new ArgumentOutOfRangeException("b", b, "digitBase must be greater or equal to 2.");
            if (a < 0) return 0;

            // For a = 300 and b = 2, the logarithm 8.23 rounds to 8, giving 256. With bGreater
            // set, the loop doubles it to 512, the first power not below a.
            double n = Math.Pow(b, (double)Math.Round(Math.Log(a, (double)b)));
            if (bGreater)
                for ( ; n < a; n *= b)
                    ;
            return n;
        }

        public static int RoundToBase(int a, int b, bool bGreater)
        {
            return (int) RoundToBase((double) a, b, bGreater);
        }

        public static float RoundToBase(float a, int b, bool bGreater)
        {
            return (float) RoundToBase((double) a, b, bGreater);
        }

        public static int Clamp(int i, int min, int max)
        {
            return Math.Max(min, Math.Min(i, max));
        }

        public static float Clamp(float f, float min, float max)
        {
            return Math.Max(min, Math.Min(f, max));
        }

        public static double Factorial(int n)
        {
            // Returns -1 for negative input and -2 for input above 256.
            if (n < 0) return -1.0;
            if (n > 256) return -2.0;
            if (n == 0) return 1.0;

            double result = 1.0;
            for (int i = 1; i <= n; result *= i++)
                ;
            return result;
        }
    }
}
