using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// Class for calculating polynomial approximations. 
    /// </summary>
    public class Approximator
    {
        /// <summary>
        /// Metod for get coefficients of polynomial of approximation.
        /// </summary>
        /// <param name="order">Order of polynopom of approximation.</param>
        /// <param name="data">List of points.</param>
        /// <returns>List of coefficients.</returns>
        public List<double> GetCoefficientsOfPolynom(int order, List<TrendPoint> data)
        {
            if (order < 0)
                return null;

            if (data == null)
                throw new ArgumentNullException("data");

            int n = data.Count;
            // A fit of degree order needs at least order+1 points. With fewer points the system
            // has no unique solution, so null is returned instead of coefficients.
            if ((order + 1) > n)
                return null;

            List<double> xSum = new List<double>();
            List<double> yxSum = new List<double>();

            // Fills the least-squares normal-equation sums: xSum[k] = Σx^k for k = 0..2·order, and
            // yxSum[k] = −Σy·x^k for k = 0..order. For example, order 2 gives 5 xSum entries and 3
            // yxSum entries.
            SumArraysInit(data, xSum, yxSum, order);

            double[,] coeficientMatrix = null;

            InitCoeficientsOfMatrix(order, ref coeficientMatrix, xSum, yxSum);

            Gauss gauss = new Gauss();
            List<double> result = gauss.SolveSystem(ref coeficientMatrix);

            return result;
        }
        /// <summary>
        /// Metod for initialize lists of sum.
        /// </summary>
        /// <param name="data">List of data.</param>
        /// <param name="xSum">List of degrees of sums.</param>
        /// <param name="yxSum">List of sums.</param>
        /// <param name="order">Order of polynomial.</param>
        protected void SumArraysInit(List<TrendPoint> data, List<double> xSum, List<double> yxSum, int order)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            int n = data.Count;
            if ((order < 0) || (order > n-1))
                throw new ArgumentOutOfRangeException("order");

            if ((order + 1) > n)
                return;

            int xCount = 2 * order + 1;
            
            int i;
            for (i = 0; i < xCount; i++)
                xSum.Add(0.0);

            int yxCount = order + 1;
           
            int j;
            for (j=0; j < yxCount; j++)
                yxSum.Add(0.0);

            int k;
            // Load initializations
            double tmp = 0;
            foreach (TrendPoint point in data)
            {
                // tmp holds x^k at each step k, starting from x^0 = 1 for every point.
                tmp = 1;
                for (k = 0; k < xCount; k++)
                {
                    xSum[k] = xSum[k] + tmp;
                    if (k < yxCount)
                        yxSum[k] = yxSum[k] - tmp * point.Y;
                    tmp = tmp * point.X;
                }                               
            }

        }
        /// <summary>
        /// Metod for initialization of matrix of coefficients.
        /// </summary>
        /// <param name="order">Order of polynomial.</param>
        /// <param name="matrix">Matrix of coefficients.</param>
        /// <param name="xSum">List of sums.</param>
        /// <param name="yxSum">List of sums.</param>
        protected void InitCoeficientsOfMatrix(int order, ref double[,] matrix, List<double> xSum, List<double> yxSum)
        {
            if (order < 0)
                return;

            if (xSum == null)
                throw new ArgumentNullException("xSum");

            if (yxSum == null)
                throw new ArgumentNullException("yxSum");

            // If the list sizes do not match order, matrix is left as it was passed in (null from
            // the caller).
            if (((order<<1) + 1) != xSum.Count)
                return;

            if ((order + 1) != yxSum.Count)
                return;

            // This is an augmented matrix with order+1 rows and order+2 columns; the last column
            // holds yxSum. Entry [i,j] = Σx^(i+j), so order 1 gives [[n, Σx, −Σy], [Σx, Σx²,
            // −Σxy]].
            matrix = new double[order+1, order+2];

            int i;
            int j;
            
            for (i=0; i< (order+1); i++)
                for (j=0; j < (order+1); j++)
                    matrix[i, j] = xSum[i + j];

            for (i=0; i< (order+1); i++)            
                    matrix[i, order+1] = yxSum[i];            
        }
    }
}
