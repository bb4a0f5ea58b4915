/*
 * A dense rectangular matrix of doubles with a product, a difference and a least-squares solver.
 * Solve factors a copy of A in place with Householder reflections. The reflection vectors sit on
 * and below the diagonal, R sits above it, and R's diagonal goes to rdiag. The same reflections
 * are then applied to a copy of B and the system is back-substituted, so neither operand changes.
 * Each column of B is solved on its own, giving an n by B.Columns result.
 */
using System;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Matriz densa de doubles para el ajuste de cImageLocator: Solve resuelve A * X = B por
	/// mínimos cuadrados (factorización QR de Householder), exacta cuando A es cuadrada.
	/// </summary>
	internal class Matrix
	{
		private readonly double[,] m_pData;
		private readonly int m_iRows, m_iColumns;

		public Matrix(int iRows, int iColumns)
		{
			m_iRows = iRows;
			m_iColumns = iColumns;
			m_pData = new double[iRows, iColumns];
		}

		public int Rows { get { return m_iRows; } }
		public int Columns { get { return m_iColumns; } }

		public double this[int i, int j]
		{
			get { return m_pData[i, j]; }
			set { m_pData[i, j] = value; }
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			if (a.m_iColumns != b.m_iRows)
				throw new ArgumentException("Matrix dimensions are not valid.");
			Matrix c = new Matrix(a.m_iRows, b.m_iColumns);
			for (int i = 0; i < a.m_iRows; i++)
				for (int j = 0; j < b.m_iColumns; j++)
				{
					double s = 0;
					for (int k = 0; k < a.m_iColumns; k++)
						s += a.m_pData[i, k] * b.m_pData[k, j];
					c.m_pData[i, j] = s;
				}
			return c;
		}

		public static Matrix operator -(Matrix a, Matrix b)
		{
			if (a.m_iRows != b.m_iRows || a.m_iColumns != b.m_iColumns)
				throw new ArgumentException("Matrix dimensions must agree.");
			Matrix c = new Matrix(a.m_iRows, a.m_iColumns);
			for (int i = 0; i < a.m_iRows; i++)
				for (int j = 0; j < a.m_iColumns; j++)
					c.m_pData[i, j] = a.m_pData[i, j] - b.m_pData[i, j];
			return c;
		}

		/// <summary>X que minimiza |A * X - B|. Falla si A tiene menos filas que columnas o rango incompleto.</summary>
		public Matrix Solve(Matrix b)
		{
			int m = m_iRows, n = m_iColumns;
			if (b.m_iRows != m)
				throw new ArgumentException("Matrix row dimensions must agree.");
			if (m < n)
				throw new ArgumentException("Matrix must have at least as many rows as columns.");

			double[,] qr = (double[,])m_pData.Clone();
			double[] rdiag = new double[n];
			for (int k = 0; k < n; k++)
			{
				double nrm = 0;
				for (int i = k; i < m; i++)
					nrm = Hypot(nrm, qr[i, k]);
				if (nrm != 0.0)
				{
					// The sign follows the diagonal, so after the division qr[k,k] becomes 1 plus
					// a non-negative value and adding 1.0 never cancels. This keeps the later
					// divisions by qr[k,k] away from zero.
					if (qr[k, k] < 0)
						nrm = -nrm;
					for (int i = k; i < m; i++)
						qr[i, k] /= nrm;
					qr[k, k] += 1.0;
					for (int j = k + 1; j < n; j++)
					{
						double s = 0.0;
						for (int i = k; i < m; i++)
							s += qr[i, k] * qr[i, j];
						s = -s / qr[k, k];
						for (int i = k; i < m; i++)
							qr[i, j] += s * qr[i, k];
					}
				}
				// An all-zero column leaves rdiag at 0, which the rank test below rejects.
				rdiag[k] = -nrm;
			}
			double dScale = 0;
			// The rank test is relative to the largest diagonal. Example: diagonals 5 and 3e-12
			// give a limit of 5e-12, so the second one throws.
			for (int k = 0; k < n; k++)
				dScale = Math.Max(dScale, Math.Abs(rdiag[k]));
			for (int k = 0; k < n; k++)
				if (Math.Abs(rdiag[k]) <= dScale * 1e-12)
					throw new InvalidOperationException("Matrix is rank deficient.");

			int nx = b.m_iColumns;
			double[,] x = (double[,])b.m_pData.Clone();
			// Q' * B
			for (int k = 0; k < n; k++)
				for (int j = 0; j < nx; j++)
				{
					double s = 0.0;
					for (int i = k; i < m; i++)
						s += qr[i, k] * x[i, j];
					s = -s / qr[k, k];
					for (int i = k; i < m; i++)
						x[i, j] += s * qr[i, k];
				}
			// R * X = Q' * B
			for (int k = n - 1; k >= 0; k--)
			{
				// Back-substitution runs from the last row up, dividing by R's diagonal and then
				// removing that row's share from the rows above.
				for (int j = 0; j < nx; j++)
					x[k, j] /= rdiag[k];
				for (int i = 0; i < k; i++)
					for (int j = 0; j < nx; j++)
						x[i, j] -= x[k, j] * qr[i, k];
			}
			// Only the first n rows of x hold the solution. Rows n to m-1 hold the residual part
			// of Q'·B and are dropped.
			Matrix oResult = new Matrix(n, nx);
			for (int i = 0; i < n; i++)
				for (int j = 0; j < nx; j++)
					oResult.m_pData[i, j] = x[i, j];
			return oResult;
		}

		/// <summary>
		/// Computes sqrt(a² + b²) scaled by the larger magnitude to avoid overflow. Example: (3, 4)
		/// gives r = 0.75 and 4 · sqrt(1.5625) = 5.
		/// </summary>
		private static double Hypot(double a, double b)
		{
			double r;
			if (Math.Abs(a) > Math.Abs(b))
			{
				r = b / a;
				return Math.Abs(a) * Math.Sqrt(1 + r * r);
			}
			if (b != 0)
			{
				r = a / b;
				return Math.Abs(b) * Math.Sqrt(1 + r * r);
			}
			return 0.0;
		}
	}
}
