/*
 * Computes the Euclidean distance between two equal-length vectors by summing squared coordinate
 * differences and taking the square root.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    class PointDistance
    {
        /// <summary>
        /// Euclidean distance of two vectors of one length.
        /// </summary>
        public static double EuclideanDistance(List<double> point, List<double> point_2)
        {
            double sumSquare = 0;
            // The loop length comes from point's Count, so point_2 needs at least as many entries.
            for (int i = 0; i < point.Count; i++)
            {
                double diff = point[i] - point_2[i];
                sumSquare += diff * diff;
            }
            // For (0,0) and (3,4) the sum is 9+16=25, which gives 5.
            return Math.Sqrt(sumSquare);
        }
    }
}
