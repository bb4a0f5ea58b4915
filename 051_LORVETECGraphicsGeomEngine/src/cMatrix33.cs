/*
 * Holds a 3 x 3 matrix of doubles in a nine-element array and offers reset to zeros or identity,
 * copying, determinant and in-place inversion. Inverse calls Determinant first, and a new instance
 * starts as the identity unless it is copied from another.
 */
namespace LORVETEC.Graphics.GeomEngine {
    // ------------------------------------------------------------------
    /// <summary>
    /// 3 x 3 matrix
    /// </summary>
    [System.Serializable]
    public class cMatrix33 {
        // ================================================================
        #region Members
        // ================================================================
        private static int ij33_11 = 0;
        private static int ij33_12 = 1;
        private static int ij33_13 = 2;
        private static int ij33_21 = 3;
        private static int ij33_22 = 4;
        private static int ij33_23 = 5;
        private static int ij33_31 = 6;
        private static int ij33_32 = 7;
        private static int ij33_33 = 8;

        /// <summary>
        /// Row-major storage: row i, column j sits at (i-1)*3 + (j-1), which the ij33 constants
        /// name, so ij33_23 is 5. The array is allocated here, before any constructor body runs.
        /// </summary>
        internal double[] ppData = new double[9];

        #endregion
        // ================================================================
        #region Constructors
        // ================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        public cMatrix33() {
            Identity();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oMatrix"></param>
        public cMatrix33(cMatrix33 oMatrix) {
            // ppData already exists from the field initializer, so Copy only overwrites values; a
            // null oMatrix throws NullReferenceException.
            this.Copy(oMatrix);
        }


        private void _Absurde() {
            // Sets all nine entries to zero, the same result as Init.
            this.ppData[ij33_11] = this.ppData[ij33_12] = this.ppData[ij33_13] =
            this.ppData[ij33_21] = this.ppData[ij33_22] = this.ppData[ij33_23] =
            this.ppData[ij33_31] = this.ppData[ij33_32] = this.ppData[ij33_33] = 0;
        }

        #endregion
        // ================================================================
        #region Methods
        // ================================================================
        /// <summary>
        /// Initialization: all zeros
        /// </summary>
        public void Init() {
            for (int i = 0; i < 9; i++) {
                this.ppData[i] = 0.0;
            }
        }

        /// <summary>
        /// Identity matrix
        /// </summary>
        public void Identity() {
            for (int i = 0; i < 9; i++) {
                this.ppData[i] = 0;
            }
            // The loop cleared every entry, so this only puts 1 on the diagonal at indices 0, 4
            // and 8.
            this.ppData[ij33_11] = this.ppData[ij33_22] = this.ppData[ij33_33] = 1;
        }

        /// <summary>
        /// Copy matrix
        /// </summary>
        /// <param name="oMatrix"></param>
        public void Copy(cMatrix33 oMatrix) {
            for (int i = 0; i < 9; i++) {
                this.ppData[i] = oMatrix.ppData[i];
            }
        }

        /// <summary>
        /// Determinant
        /// </summary>
        /// <returns></returns>
        public double Determinant() {
            // Cofactor expansion along the first row; for diag(2, 3, 4) only the first term
            // survives: 2 * (3*4 - 0) = 24.
            double det = this.ppData[0] * (this.ppData[4] * this.ppData[8] - this.ppData[7] * this.ppData[5]) -
                    this.ppData[1] * (this.ppData[3] * this.ppData[8] - this.ppData[6] * this.ppData[5]) +
                    this.ppData[2] * (this.ppData[3] * this.ppData[7] - this.ppData[6] * this.ppData[4]);
            return det;
        }

        /// <summary>
        /// Inverse Returns 0: matrix is singular.
        /// </summary>
        /// <returns></returns>
        public int Inverse() {
            double det = Determinant();
            // The threshold is absolute, not scaled to the entries: diag(0.05, 0.1, 0.05) has
            // determinant 0.00025, so it is treated as singular, reset to identity, and 0 is
            // returned.
            if (System.Math.Abs(det) < 0.0005) {
                Identity();
                return 0;
            }

            // The old values are kept because each entry below is overwritten while later formulas
            // still read the originals.
            double[] save = new double[9];
            for (int i = 0; i < 9; i++) {
                save[i] = this.ppData[i];
            }

            // Each new entry is a cofactor of the transposed matrix times 1/det; for diag(2, 3,
            // 4), ppData[0] becomes (3*4)/24 = 0.5.
            det = 1.0 / det;
            this.ppData[0] = (save[4] * save[8] - save[5] * save[7]) * det;
            this.ppData[1] = -(save[1] * save[8] - save[7] * save[2]) * det;
            this.ppData[2] = (save[1] * save[5] - save[4] * save[2]) * det;
            this.ppData[3] = -(save[3] * save[8] - save[5] * save[6]) * det;
            this.ppData[4] = (save[0] * save[8] - save[6] * save[2]) * det;
            this.ppData[5] = -(save[0] * save[5] - save[3] * save[2]) * det;
            this.ppData[6] = (save[3] * save[7] - save[6] * save[4]) * det;
            this.ppData[7] = -(save[0] * save[7] - save[6] * save[1]) * det;
            this.ppData[8] = (save[0] * save[4] - save[1] * save[3]) * det;
            return 1;
        }

        #endregion
    }
}
