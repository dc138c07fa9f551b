/*
 * Clusters the lines of a UTF-8 file with CureAlgorithm. Three or more arguments give one run with
 * fixed counts. With two, each cluster count from 2 up to the maximum is scored by CH index, the
 * best score is kept in a static field, and the winning count is run again.
 */
using System;
using System.IO;
using System.Text;

namespace Cure
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Cure.exe <documents file> <clusterNum> <eachClusterEntryNum>  |  Cure.exe <documents file> <maxClusterNum>");
                return;
            }
            string[] lines = File.ReadAllLines(args[0], Encoding.UTF8);
            if (args.Length > 2)
            {
                new CureAlgorithm(lines, int.Parse(args[1]), int.Parse(args[2])).Run();
                return;
            }
            //RunclusterNum divides by clusterNum - 1, so k starts at 2
            int maxClusterNum = int.Parse(args[1]);
            // If maxClusterNum is below 2, the loop never runs and the final run uses 2 clusters.
            int bestK = 2;
            for (int k = 2; k <= maxClusterNum; k++)
            {
                double chindex = new CureAlgorithm(lines, k).RunclusterNum();
                if (chindex > CureAlgorithm.maxchindexclusternum)
                {
                    CureAlgorithm.maxchindexclusternum = chindex;
                    bestK = k;
                }
            }
            new CureAlgorithm(lines, bestK).RunbestclusterNum();
        }
    }
}
