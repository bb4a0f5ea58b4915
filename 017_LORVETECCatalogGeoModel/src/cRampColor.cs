namespace LORVETEC.Catalog.GeoModel
{
    #region Imports

    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    #endregion

    /// <summary>
    /// Indices into the predefined ramps (cRampColor.GetPredefinedRampColor): IndependentColors is
    /// the first preset (id 0), 25 unrelated colours, one per category.
    /// </summary>
    public enum eColorRamps
    {
        IndependentColors = 1
    }

    #region cRampColor class definition

    /// <summary>
    /// Colors table used to provide user interface instances for displaying ramp colors.
    /// </summary>
    /// <remarks>
    /// - It uses the ClassHelper ToRGB method as a color representation.
    /// - This class also provides predefined ramp colors arrays.
    /// </remarks>
    public class cRampColor
    {
        #region members

        // RampColors properties
        protected int m_id;
        protected string m_sName;
        protected int[] m_pRampColors = null;

        #endregion //members

        #region constructor

        /// <summary>
        /// cRampColors' constructor
        /// </summary>
        public cRampColor(int iID, string sRampName, int[] pRampColors)
        {
            m_id = iID;
            m_sName = sRampName;
            m_pRampColors = pRampColors;
        }

        #endregion //constructor

        #region public properties

        /// <summary>
        /// Get integer used to identify color table.
        /// </summary>
        public int id
        {
            get { return m_id; }
        }

        /// <summary>
        /// Get name for this instance.
        /// </summary>
        public string Name
        {
            get { return m_sName; }
        }

        #endregion //public properties

        #region public methods

        /// <summary>
        /// Get a RampColors instance's colors.
        /// </summary>
        /// <param name="bInverted">If true, return inverted RampColors instance's colors, else otherwise.</param>
        /// <returns>Array containing instance's ramp colors or its inverted version.</returns>
        public int[] GetRampColors(bool bInverted)
        {
            if (bInverted)
            {
                // Reversal copies into a new array, leaving the stored colors in their order.
                int[] pInvertedColors = new int[m_pRampColors.GetLength(0)];
                for (int i = 0, iSize = m_pRampColors.GetLength(0), iLast = iSize - 1; i < iSize; i++, iLast--)
                    pInvertedColors[i] = m_pRampColors[iLast];

                return pInvertedColors;
            }

            else			  
                return m_pRampColors;			  
        }

        public int[] GetRampColors(bool bInverted, int iFixingCount)
        {
            // Only a ramp with id -1 is stretched, and only when its stored length differs from
            // iFixingCount; every other ramp, and a -1 ramp already of that length, is returned as
            // stored.
            if (id == -1 && m_pRampColors.GetLength(0) != iFixingCount)
            {
                // Only the first and last stored colors are kept, so any middle colors of the ramp
                // are dropped from the stretched result.
                int tempColor1 = m_pRampColors[0];
                int tempColor2 = m_pRampColors[m_pRampColors.GetLength(0) - 1];

                // Swapping the end colors before interpolating gives the inverted ramp without
                // reversing an array afterwards.
                if (bInverted)
                    return CalculateRampColors(tempColor2, tempColor1, iFixingCount);
                else
                    return CalculateRampColors(tempColor1, tempColor2, iFixingCount);
            }
            else
            {
                return GetRampColors(bInverted);
            }
        }

        /// <summary>
        /// Create array containing same's color gradient using cRampColors instance method.
        /// </summary>
        /// <param name="iIniColor">Initial color of the gradient.</param>
        /// <param name="iEndColor">Last color of the gradient.</param>
        /// <param name="iNumColors">The number of colors.</param>
        /// <returns>An array containing the color representation.</returns>
        public static int[] CalculateRampColors
            (System.Drawing.Color iIniColor, System.Drawing.Color iEndColor, int iNumColors)
        {
            return CalculateRampColors( System.ClassHelper.ToRGB( iIniColor ), 
                System.ClassHelper.ToRGB( iEndColor ), iNumColors );
        }


        /// <summary>
        /// Create array containing same's color gradient using cRampColors instance method.
        /// </summary>
        /// <param name="iIniColor">Initial color of the gradient.</param>
        /// <param name="iEndColor">Last color of the gradient.</param>
        /// <param name="iNumColors">The number of colors.</param>
        /// <returns>An array containing the color representation.</returns>
        public static int[] CalculateRampColors(int iIniColor, int iEndColor, int iNumColors)
        {
            // Zero or negative counts yield a one-element array holding 0 rather than an empty
            // array.
            if (iNumColors <= 0)
                return new int[1]; //don't calculate anything and return a default array color

            int[] pRampColors = new int[iNumColors];

            double r = System.ClassHelper.GetRValue(iIniColor);
            double g = System.ClassHelper.GetGValue(iIniColor);
            double b = System.ClassHelper.GetBValue(iIniColor);

            // With one color the divisor is forced to 1, so the single entry is the initial color
            // and no division by zero happens.
            int iSteps = iNumColors > 1 ? iNumColors - 1 : 1;

            // Steps stay as doubles so rounding is not accumulated; e.g. red 0 to 255 over 4
            // colors gives a step of 85, yielding 0, 85, 170, 255.
            double rStep = (System.ClassHelper.GetRValue(iEndColor) - r) / iSteps;
            double gStep = (System.ClassHelper.GetGValue(iEndColor) - g) / iSteps;
            double bStep = (System.ClassHelper.GetBValue(iEndColor) - b) / iSteps;

            // Each channel is cast to byte, which truncates the fraction, so for example 127.5
            // becomes 127.
            for (int i = 0; i < iNumColors; i++)
                pRampColors[i] = System.ClassHelper.ToRGB((byte)(r + i * rStep),
                    (byte)(g + i * gStep), (byte)(b + i * bStep));

            return pRampColors;
        }

        public static string[] GetPredefinedRampColorNames()
        {
            string[] pNames = new string[cRampColorsUI.ms_oDefaultRampColors.GetLength(0)];
            for (int i = 0, iSize = pNames.GetLength(0); i < iSize; i++)
                pNames[i] = cRampColorsUI.ms_oDefaultRampColors[i].Name;

            return pNames;
        }

        public static int[] GetPredefinedRampColor(int index, bool bInverted)
        {
            // An index outside the predefined set returns null instead of throwing.
            if (index >= 0 && index < cRampColorsUI.ms_oDefaultRampColors.GetLength(0))
            {
                cRampColor rampTmp = (cRampColor)cRampColorsUI.ms_oDefaultRampColors[index];
                // The non-inverted branch returns a clone so callers cannot change the shared
                // predefined ramp; the inverted branch already builds a new array.
                return bInverted ? rampTmp.GetRampColors(bInverted) : (int[])rampTmp.m_pRampColors.Clone();
            }

            return null;
        }

        public static int[] GetPredefinedRampColor(int index)
        {
            return (GetPredefinedRampColor(index, false));
        }
        
        public static int[] GetPredefinedRampColor(string sRampName, bool bInverted)
        {
            // Names are compared ordinally and case-sensitively; the first match wins, and no
            // match returns null.
            for (int i = 0, iSize = cRampColorsUI.ms_oDefaultRampColors.GetLength(0); i < iSize; i++)
                if (string.Compare(sRampName, cRampColorsUI.ms_oDefaultRampColors[i].Name) == 0)
                    return GetPredefinedRampColor(i, bInverted);

            return null;
        }

        public static int[] GetPredefinedRampColor(string sRampName)
        {
            return GetPredefinedRampColor(sRampName, false);
        }
        #endregion //public methods
    }

    #endregion
}
