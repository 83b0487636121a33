using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// Solves systems of linear equations by Gaussian elimination with partial pivoting.
    /// </summary>
    public class Gauss
    {
        private const double Epsilon = 1e-12;

        /// <summary>
        /// Solves the n equations of the n x (n + 1) matrix, row i standing for
        /// m[i,0]·x0 + … + m[i,n-1]·x(n-1) + m[i,n] = 0, as <see cref="Approximator"/> builds them.
        /// The matrix is reduced in place. Null when the system has no single solution.
        /// </summary>
        public List<double> SolveSystem(ref double[,] matrix)
        {
            if (matrix == null)
                return null;
            int n = matrix.GetLength(0);
            if (matrix.GetLength(1) != n + 1)
                throw new ArgumentException("The matrix must have one column more than rows.", "matrix");

            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < n; row++)
                    if (Math.Abs(matrix[row, col]) > Math.Abs(matrix[pivot, col]))
                        pivot = row;
                if (Math.Abs(matrix[pivot, col]) < Epsilon)
                    return null;
                if (pivot != col)
                    for (int k = col; k <= n; k++)
                    {
                        double t = matrix[col, k];
                        matrix[col, k] = matrix[pivot, k];
                        matrix[pivot, k] = t;
                    }
                for (int row = col + 1; row < n; row++)
                {
                    double factor = matrix[row, col] / matrix[col, col];
                    for (int k = col; k <= n; k++)
                        matrix[row, k] -= factor * matrix[col, k];
                }
            }

            var x = new double[n];
            for (int row = n - 1; row >= 0; row--)
            {
                double sum = -matrix[row, n];
                for (int k = row + 1; k < n; k++)
                    sum -= matrix[row, k] * x[k];
                x[row] = sum / matrix[row, row];
            }
            return new List<double>(x);
        }
    }
}
