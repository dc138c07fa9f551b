/*
 * Holds one cluster of document vectors: the ids of its member points, their mean, a set of
 * representative points pulled toward that mean, and the key and distance of its nearest other
 * cluster. The mean can be refreshed by weighting two means by their point counts or by
 * recomputing it from member vectors. UpdateRepPointList reads MeanPoint, so the mean must be
 * current before the representatives are rebuilt from CureAlgorithm.tfidfVectorCopy.
 * UpdateCureClusterDistance then refreshes nearest-neighbour links across the whole cluster list,
 * using the smallest value of one minus ComputeCosineSimilarity over pairs of representatives.
 */
using System.Collections.Generic;
using Util;

namespace Cure
{
    public class CureCluster
    {
        /// <summary>
        /// Key of the cluster; the single-point constructor also adds it to PointIdList, and other
        /// clusters store it in their closestClusterId.
        /// </summary>
        private int primaryKey;

        public int PrimaryKey
        {
            get { return primaryKey; }
            set { primaryKey = value; }
        }
        /// <summary>
        /// Key of the nearest other cluster, paired with distance; UpdateCureClusterDistance always
        /// rewrites the two together.
        /// </summary>
        private int closestClusterId;

        public int ClosestClusterId
        {
            get { return closestClusterId; }
            set { closestClusterId = value; }
        }
        /// <summary>
        /// Ids of member points, used as indexes into CureAlgorithm.tfidfVectorCopy; their count is
        /// the weight in UpdateMean(CureCluster).
        /// </summary>
        List<int> pointIdList = new List<int>();

        public List<int> PointIdList
        {
            get { return pointIdList; }
            set { pointIdList = value; }
        }
        /// <summary>
        /// Representative distance to the cluster named by closestClusterId; it stays
        /// double.MaxValue after a scan that finds no other cluster.
        /// </summary>
        double distance;

        public double Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        List<List<double>> repPointList = new List<List<double>>();

        public List<List<double>> RepPointList
        {
            get { return repPointList; }
            set { repPointList = value; }
        }

        List<double> meanPoint = new List<double>();

        public List<double> MeanPoint
        {
            get { return meanPoint; }
            set { meanPoint = value; }
        }

        /// <summary>
        /// Starts false in all three constructors; no method of this class sets it otherwise.
        /// </summary>
        bool outlierOrNot;
        public bool OutlierOrNot
        {
            get { return outlierOrNot; }
            set { outlierOrNot = value; }
        }

        /// <summary>
        /// Copies fields by reference, so the new cluster and the source share the same point-id,
        /// representative and mean lists, and an in-place change to one is seen by both; only the
        /// outlier flag is reset.
        /// </summary>
        public CureCluster(CureCluster cluster)
        {
            closestClusterId = cluster.closestClusterId;
            distance = cluster.distance;
            meanPoint = cluster.meanPoint;
            pointIdList = cluster.pointIdList;
            primaryKey = cluster.primaryKey;
            repPointList = cluster.repPointList;
            outlierOrNot = false;
        }
        /// <summary>
        /// Starts a single-point cluster; the mean is a copy of the point, so updating it leaves the
        /// document's own vector, the only representative, as it is.
        /// </summary>
        public CureCluster(int primaryKey, int closestClusterId, double distance, List<double> point)
        {
            this.primaryKey = primaryKey;
            this.closestClusterId = closestClusterId;
            this.pointIdList.Add(primaryKey);
            this.meanPoint = new List<double>(point);
            this.repPointList.Add(point);
            this.distance = distance;
            this.outlierOrNot = false;
        }

        /// <summary>
        /// Leaves both keys and the distance at -1 and the lists empty; UpdateMean(List) takes its
        /// length from meanPoint, so a mean of the right length must be set before that method can
        /// fill it.
        /// </summary>
        public CureCluster()
        {
            primaryKey = -1;
            closestClusterId = -1;
            distance = -1;
            outlierOrNot = false;
        }

        /// <summary>
        /// Folds another cluster's mean into this one, weighting each by its current point count: 2
        /// points at 1.0 in first and 3 at 2.0 here give (1.0*2 + 2.0*3)/5 = 1.6. The counts are
        /// read as they stand, so the result is the combined mean only while neither PointIdList
        /// already holds the other's ids; two empty lists give NaN.
        /// </summary>
        internal void UpdateMean(CureCluster first)
        {
            int firstPointCount = first.PointIdList.Count;
            int secondPointCount = PointIdList.Count;
            int totalPointCount = firstPointCount + secondPointCount;
            for (int i = 0; i < meanPoint.Count; i++)
            {
                meanPoint[i] = (first.meanPoint[i] * firstPointCount + meanPoint[i] * secondPointCount) / totalPointCount;
            }
        }

        /// <summary>
        /// Shrinks every member point toward the mean, then keeps only the RepresentativeNum shrunk
        /// points farthest from it by repeatedly dropping the nearest.
        /// </summary>
        internal void UpdateRepPointList(int RepresentativeNum, double ShrinkFactor)
        {
            RepPointList.Clear();
            List<List<double>> tempRepList = new List<List<double>>();
            // One buffer is reused for each point, so every shrunk point is stored as a fresh
            // copy; otherwise all entries would be the same list.
            List<double> temp = new List<double>();
            for (int i = 0; i < PointIdList.Count; i++)
            {
                List<double> point = CureAlgorithm.tfidfVectorCopy[PointIdList[i]];
                temp.Clear();
                for (int j = 0; j < point.Count; j++)
                {
                    // Moves the coordinate the fraction ShrinkFactor of the way to the mean: point
                    // 0, mean 1, factor 0.2 gives 0.2; factor 0 keeps the point, and 1 puts it on
                    // the mean.
                    double value = point[j] + ShrinkFactor * (MeanPoint[j] - point[j]);
                    temp.Add(value);
                }
                tempRepList.Add(new List<double>(temp));
            }
            if (tempRepList.Count > RepresentativeNum)
            {
                // Number to drop: 5 shrunk points with RepresentativeNum 3 removes the 2 nearest
                // the mean.
                int pointCount = tempRepList.Count - RepresentativeNum;
                List<double> pointDistanceList = new List<double>();
                for (int i = 0; i < tempRepList.Count; i++)
                {
                    double value = PointDistance.EuclideanDistance(tempRepList[i], meanPoint);
                    pointDistanceList.Add(value);
                }
                // Each pass removes the smallest remaining distance, taking the first index on
                // ties, from both lists at the same index so distances stay aligned with points.
                for (int i = pointCount; i > 0; i--)
                {
                    int index = -1;
                    double minDist = double.MaxValue;
                    for (int j = 0; j < pointDistanceList.Count; j++)
                        if (pointDistanceList[j] < minDist)
                        {
                            index = j;
                            minDist = pointDistanceList[j];
                        }
                    pointDistanceList.RemoveAt(index);
                    tempRepList.RemoveAt(index);
                }
            }
            RepPointList = new List<List<double>>(tempRepList);
        }

        /// <summary>
        /// Finds this cluster's nearest neighbour by a full scan and updates the others: first and
        /// second are keys compared with their closestClusterId. Another cluster takes this one as
        /// nearest when it is closer, or is rescanned in full when its old neighbour was first or
        /// second and lay nearer than this cluster.
        /// </summary>
        internal void UpdateCureClusterDistance(int first, int second, ref List<CureCluster> CureClusterList)
        {
            Distance = double.MaxValue;
            for (int i = 0; i < CureClusterList.Count; i++)
            {
                // Equals is not overridden here, so only this very object is skipped.
                if (CureClusterList[i].Equals(this)) continue;
                double d = CalculateRepDistance(this, CureClusterList[i]);
                if (d < Distance)
                {
                    Distance = d;
                    closestClusterId = CureClusterList[i].primaryKey;
                }
                if (CureClusterList[i].closestClusterId == first || CureClusterList[i].closestClusterId == second)
                {
                    // The old neighbour lay nearer than this cluster, so this one need not be the
                    // nearest; a full rescan over the list, this cluster included, picks the
                    // closest.
                    if (CureClusterList[i].distance < d)
                    {
                        CureClusterList[i].distance = double.MaxValue;
                        double dist = 0.0;
                        for (int j = 0; j < CureClusterList.Count; j++)
                        {
                            if (i == j) continue;
                            dist = CalculateRepDistance(CureClusterList[i], CureClusterList[j]);
                            if (dist < CureClusterList[i].distance)
                            {
                                CureClusterList[i].distance = dist;
                                CureClusterList[i].closestClusterId = CureClusterList[j].primaryKey;
                            }
                        }

                    }
                    else
                    {
                        // This cluster is at least as near as the old neighbour, so it replaces it
                        // directly.
                        CureClusterList[i].distance = d;
                        CureClusterList[i].closestClusterId = primaryKey;
                    }
                }
                else if (CureClusterList[i].distance > d)
                {
                    // Gains this cluster as neighbour only when strictly closer; ties keep the old
                    // link.
                    CureClusterList[i].distance = d;
                    CureClusterList[i].closestClusterId = primaryKey;
                }
            }
        }

        /// <summary>
        /// Single-link distance: pair results 0.9 and 0.6 from ComputeCosineSimilarity give 0.1 and
        /// 0.4, and 0.1 is returned. If either cluster has no representatives, double.MaxValue
        /// comes back.
        /// </summary>
        private double CalculateRepDistance(CureCluster one, CureCluster two)
        {
            double distance = double.MaxValue;
            foreach (var rep1 in one.RepPointList)
            {
                foreach (var rep2 in two.RepPointList)
                {
                    var newDist = 1 - CosineSimilarity.ComputeCosineSimilarity(rep1, rep2);
                    if (newDist < distance) distance = newDist;
                }
            }
            return distance;
        }

        /// <summary>
        /// Rebuilds the mean from zeros, adding each member's share of its vector.
        /// </summary>
        internal void UpdateMean(List<List<double>> tfidfVectorCopy)
        {
            // Each member adds vector/count, so no final division is needed: [2,4] and [4,8] give
            // [1,2]+[2,4] = [3,6]. With no members the mean stays all zeros at its old length.
            int totalPointCount = PointIdList.Count;
            meanPoint = new List<double>(new double[meanPoint.Count]);
            for (int i = 0; i < PointIdList.Count; i++)
            {
                for (int j = 0; j < tfidfVectorCopy[PointIdList[i]].Count; j++)
                {
                    meanPoint[j] += tfidfVectorCopy[PointIdList[i]][j] / totalPointCount;
                }
            }
        }
    }
}
