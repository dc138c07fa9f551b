/*
 * Computes cosine similarity between two numeric vectors as their dot product divided by the
 * product of their Euclidean lengths. The clustering code turns it into a distance by taking one
 * minus this value.
 */
using System;
using System.Collections.Generic;

namespace Cure
{
    class CosineSimilarity
    {
        public static double ComputeCosineSimilarity(List<double> vector, List<double> vector_2)
        {
            // If either vector is all zeros, the numerator and the denominator are both zero, so
            // the double division gives NaN instead of throwing.
            return InnerProduct(vector, vector_2) / (VectorLength(vector) * VectorLength(vector_2));
        }

        public static double InnerProduct(List<double> vector, List<double> vector_2)
        {
            double innerProduct = 0;
            // Vectors of different lengths return -1 instead of throwing.
            if (vector.Count != vector_2.Count)
                return -1;
            else
            {
                for (int i = 0; i < vector.Count; i++)
                {
                    innerProduct += vector[i] * vector_2[i];
                }
                return innerProduct;
            }
        }

        public static double VectorLength(List<double> vector)
        {
            double sumSquare = 0;
            foreach (double a in vector)
                sumSquare += a * a;
            return Math.Sqrt(sumSquare);
        }
    }
}
