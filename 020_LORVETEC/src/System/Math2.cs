using System;

namespace System
{
	/// <summary>
	/// This class provides additional math functions beyond those provided in the standard System.Math class.
	/// Most functions are overloaded to assist with conversions between integers and floats.
	/// </summary>
	class Math2
	{
		#region Constructors

		public Math2()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Converts radians to degrees
		/// </summary>
		/// <returns></returns>
		public static double ToDegrees(double radians)
		{
			// The multiplier is 180/π, which is the same value as _180overPI.
			return radians * 57.2957795130823;
		}

		/// <summary>
		/// Converts degrees to radians
		/// </summary>
		public static double ToRadians(double degrees)
		{
			// The multiplier is π/180.
			return degrees * 0.0174532925199433;
		}

        /// <summary>
        /// Finds and returns the sign (positive, negative, zero) of a double
        /// </summary>
        public static int Sgn(double value)
        {
            // Values within 1e-7 of zero count as zero, so 5e-8 gives 0 rather than 1.
            if (!(value < -0.0000001) & !(value > 0.0000001))
            {
                return 0;
            }
            else if (value < -0.0000001)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        ///  Rounds a value to the given number of decimal digits,
        ///  with halves rounded away from zero.
        /// </summary>
        public static double Round(double value, int digits)
        {
            // Digits may be negative. Digits -2 gives a factor of 0.01, so rounding then goes to
            // the nearest hundred.
            double dPrecision = Math.Pow(10.0, digits);

            if (value >= 0)
            {
                // Adding half, then flooring, rounds halves up. For example, Round(2.5, 0) gives
                // floor(3.0) = 3. At zero, Math.Sign is 0, so 0 is returned unchanged.
                return Math.Floor(value * dPrecision + 0.5 * Math.Sign(value)) / dPrecision;
            }
            else
            {
                // For negatives the half is subtracted and the ceiling taken, so halves go away
                // from zero. For example, Round(-2.5, 0) gives ceiling(-3.0) = -3.
                return Math.Ceiling(value * dPrecision + 0.5 * Math.Sign(value)) / dPrecision;
            }
        }

        /// <summary>
        ///  Rounds a value to the given precision factor,
        ///  with halves rounded away from zero.
        /// </summary>
        public static double Round(double value, double precision)
        {
            if (value >= 0)
            {
                // Here precision is the multiplier itself, not a digit count. For example,
                // precision 4 rounds to the nearest quarter.
                return Math.Floor(value * precision + 0.5 * Math.Sign(value)) / precision;
            }
            else
            {
                return Math.Ceiling(value * precision + 0.5 * Math.Sign(value)) / precision;
            }
        }

        /// <summary>
        /// Rounds a value to a power of a specified base (e.g. 2, 8, 10, 16, etc.).
        /// If bGreater is true, it will round up, otherwise it will round to the nearest power.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double RoundToBase(double a, int b, bool bGreater)
        {
            if (b < 2)
            {
                throw new ArgumentOutOfRangeException("b", b, "digitBase must be greater or equal to 2.");
            }
            if (a < 0)
            {
                return 0;
            }
            // This takes the nearest power in log space. For a=300 and b=10, log is about 2.48,
            // which rounds to 2, giving 100.
            double a1 = (double)Math.Pow(b, Math.Round(Math.Log(a, b)));

            if (bGreater)
            {
                // This steps up to the first power not below a. For a=300 it reaches 1000.
                while (a1 < a)
                {
                    a1 *= b;
                }
            }
            return a1;             
        }

        /// <summary>
        /// Rounds an int to a power of a specified base (e.g. 2, 8, 10, 16, etc.).
        /// If bGreater is true, it will round up, otherwise it will round to the nearest power.
        /// </summary>
        public static int RoundToBase(int a, int b)
        {
            return RoundToBase(a, b, false);
        }

        public static int RoundToBase(int a, int b, bool bGreater)
        {
            // The double result is truncated by the cast back to int.
            return (int)RoundToBase((double)a, b, bGreater);
        }

        /// <summary>
        /// Rounds a float to a power of a specified base (e.g. 2, 8, 10, 16, etc.).
        /// If bGreater is true, it will round up, otherwise it will round to the nearest power.
        /// </summary>
        public static float RoundToBase(float a, int b, bool bGreater)
        {
            return (float)RoundToBase((double)a, b, bGreater);
        }

        /// <summary>
        /// Clamps a value to between Min and Max.
        /// </summary>
        public static int Clamp(int i, int min, int max)
        {
            // Min is applied last, so if min exceeds max the result is min.
            return Math.Max(min, Math.Min(i, max));
        }
        
        /// <summary>
        /// Clamps a value to between Min and Max.
        /// </summary>
        public static float Clamp(float f, float min, float max)
        {
            return Math.Max(min, Math.Min(f, max));
        }

        /// <summary>
        /// Calculates the factorial of n (n * (n - 1) * (n - 2) ... * 1). Will return -1 if n is negative,
        /// and -2 if n is too big to handle (n = 257 and over).
        /// </summary>
        public static double Factorial(int n)
        {
            if (n < 0)
            {
                return -1;
            }
            if (n > 256)
            {
                return -2;
            }
            // 0! and 1! are both 1, and the loop would give the same value.
            if (n == 0 | n == 1)
            {
                return 1;
            }
            else
            {
                double fact = 1;

                for (int i = 1; i <= n; i++)
                {
                    fact *= i;
                }
                return fact;
            }
        }
        
		#endregion

		#region Fields
		public static double _180overPI = 57.2957795130823;
		public static double _Log10_2 = 0.301029995663981;
		#endregion
	}
}
