/*
 * Static numeric helpers for angle conversion, a sign with a zero tolerance, rounding half away
 * from zero, snapping to powers of a base, clamping and factorial; each method works on its own
 * arguments only.
 */
using System;

namespace System
{
    class Math2
	{
		public static double _180overPI = 57.29577951308230;
		public static double _Log10_2   =  0.301029995663981;   /* log10(2)       0,5 * log10(4)    0,5* log10(2^2) */

		public static double ToDegrees(double radians)
		{
			return (radians * 57.2957795130823);
		}

		public static double ToRadians(double degrees)
		{
			return (degrees * 0.0174532925199433);
		}

		public static int Sgn(double value)
		{
            // Values within 1e-7 of zero count as zero, so Sgn(5e-8) returns 0.
            if (value < -1e-7)
                return -1;

    		return (value > 1e-7 ? 1 : 0);
        }

        /// <summary>
        /// Rounds half away from zero: Round(-1.25, 1) scales to -12.5, adds -0.5 to get -13, takes
        /// the Ceiling and divides by 10, giving -1.3.
        /// </summary>
        public static double Round(double value, int digits)
        {
            double __dblPrecision = Math.Pow(10, digits);

            return (value >= 0) ?
                Math.Floor(value * __dblPrecision + 0.5 * Math.Sign(value)) / __dblPrecision
                :
                Math.Ceiling(value * __dblPrecision + 0.5 * Math.Sign(value)) / __dblPrecision;
        }

        /// <summary>
        /// Here precision is the scale factor itself, so 100 keeps two decimals.
        /// </summary>
        public static double Round(double value, double precision)
        {
            return (value >= 0) ?
                Math.Floor(value * precision + 0.5 * Math.Sign(value)) / precision
                :
                Math.Ceiling(value * precision + 0.5 * Math.Sign(value)) / precision;
        }

		public static double RoundToBase(double a, int b, bool bGreater)
		{
			double __dblResult;

			if (b < 2)
			    throw new ArgumentOutOfRangeException("b", b, "digitBase must be greater or equal to 2.");
			
			if (a < 0.0)
				return 0.0;
			
			// Rounding the logarithm picks the nearest power of b: a=5, b=2 gives log2(5)=2.32,
			// which rounds to 2, so the result is 4.
			__dblResult = Math.Pow(b, Math.Round(Math.Log(a, b)));
			// With bGreater, a power below a is raised by doubling the probe value: for a=5 the
			// probe becomes 10, log2(10)=3.32 rounds to 3, and the result is 8.
			if (bGreater)
			{
				double __dblTemp = a;
				while (__dblResult < a)
					__dblResult = (double)Math.Pow(b, Math.Round(Math.Log(__dblTemp *= 2, b)));
			}
		
			return __dblResult;
		}

		public static int RoundToBase(int a, int b, bool bGreater)
		{
			return (int)Math2.RoundToBase((double)a, b, bGreater);
		}

		public static float RoundToBase(float a, int b, bool bGreater)
		{
			return (float)Math2.RoundToBase((double)a, b, bGreater);
		}

		public static int Clamp(int i, int min, int max)
		{
			return Math.Max(min, Math.Min(i, max));
		}

		public static float Clamp(float f, float min, float max) 
		{
			return Math.Max(min, Math.Min(f, max));
		}

		/// <summary>
		/// A negative n returns -1 and an n above 256 returns -2 as markers; from n=171 upward the
		/// product exceeds the double range and becomes positive infinity.
		/// </summary>
		public static double Factorial(int n)
		{
			const int MAX = 256;
			if (n < 0) 
				return -1.0;

			if (n > MAX)
				return -2.0;

			if (n == 0)
				return 1.0;

			double f = 1.0;
			for (int i = 1; i <= n; ++i)
				f *= i;

			return f;
		}
	}
}
