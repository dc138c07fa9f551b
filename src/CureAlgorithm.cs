/*
 * Clusters text documents with a CURE-style agglomerative scheme. Each document becomes a TF-IDF
 * vector, and cosine distance (one minus cosine similarity) links each document to its nearest
 * neighbour. The clusters are then repeatedly sorted by that distance, and the closest one is
 * merged into its neighbour. RunclusterNum clusters once and returns a CH score, and
 * RunbestclusterNum clusters once and writes the groups to a file named after clusterNum. Run
 * either caps cluster size at eachClusterEntryNum or, when that is -1, clusters twice, the second
 * time splitting the largest group. Results collect in static lists shared by every instance, and
 * the instance counter count limits how many passes a method's loop runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cure
{
    public class CureAlgorithm
    {
        /// <summary>
        /// Passed together with ShrinkFactor to UpdateRepPointList after each merge that keeps a
        /// cluster in the active list.
        /// </summary>
        private const int RepresentativeNum = 10; //the number of Representative Points
        private const double ShrinkFactor = 0.5; //the shrink factor

        /// <summary>
        /// Holds indexes into the current pass's documents, not cluster keys; the collection code
        /// turns them back into document text.
        /// </summary>
        List<int> OutlierList = new List<int>();
        /// <summary>
        /// Receives clusters that reached exactly eachClusterEntryNum documents in the size-capped
        /// Merge. They leave the active list and from then on only count toward Run's stop test and
        /// the written result.
        /// </summary>
        List<CureCluster> FullClusterList = new List<CureCluster>();

        //preprocedinput has many sentences, each sentence is composed of many words
        List<List<string>> preProcessedInput = new List<List<string>>();

        List<List<double>> tfidfVector = new List<List<double>>();//the i'th vector correspond to the i'th sentence : preProcessedInput[i]

        /// <summary>
        /// Static, so every instance shares it. A row is appended for every document, outliers
        /// included, so index i still matches tfidfVector[i]. The size-capped Merge hands it to
        /// UpdateMean when it rebuilds a cluster it split.
        /// </summary>
        public static List<List<double>> tfidfVectorCopy = new List<List<double>>();//the i'th vector correspond to the i'th sentence : preProcessedInput[i]

        //a set of leaf nodes
        List<CureCluster> CureClusterList = new List<CureCluster>();

        /// <summary>
        /// Column-wise mean of all TF-IDF vectors, rebuilt each pass for the CH score; each column
        /// sum is divided by userInput.Length.
        /// </summary>
        List<double> meanDataset = new List<double>();
        //the predefined number of clusters
        int clusterNum;
        //取得文章分群結果
        static List<List<string>> result = new List<List<string>>();
        /// <summary>
        /// Static; each pass appends one list holding the texts of that pass's outliers, so the
        /// two-pass Run leaves two lists here.
        /// </summary>
        static List<List<string>> outResult = new List<List<string>>();
        /// <summary>
        /// Original texts; cluster and outlier indexes point into this array, except in Run's
        /// second pass, which indexes the re-clustered group instead.
        /// </summary>
        string[] userInput;

        //每個cluster的item數量
        int eachClusterEntryNum;
        /// <summary>
        /// Counts finished passes and is only ever incremented, so each method's loop runs only
        /// while this instance's count is below its limit (1, or 2 in Run's two-pass mode).
        /// </summary>
        int count = 0;

        /// <summary>
        /// Never written.
        /// </summary>
        public List<Dictionary<int, double>> bestclusternumchindex = new List<Dictionary<int, double>>();
        /// <summary>
        /// Static; Program keeps here the best CH score among the cluster counts it tries.
        /// </summary>
        public static double maxchindexclusternum = Double.MinValue;
        /// <summary>
        /// Runs one clustering pass over userInput and returns its CH score. It also fills result
        /// with one text list per cluster and outResult with the outlier texts.
        /// </summary>
        public double RunclusterNum()
        {
            double chindex = 0;
            // Runs only while count is 0, so a second call on the same instance skips clustering
            // and returns 0.
            while (count < 1)
            {
                if (count == 0)
                {
                    //對輸入的文章庫做前置處理
                    preProcessedInput = new List<List<string>>(Helper.PreProcessInput(userInput));
                    // Clears the static result lists too, so anything an earlier instance left
                    // there is dropped before this pass adds its own.
                    result.Clear();
                    outResult.Clear();
                    tfidfVector.Clear();
                    CureClusterList.Clear();
                    tfidfVectorCopy.Clear();
                    meanDataset.Clear();
                }
                else
                {
                    #region 找出文章數最多的群
                    int max_index = 0;
                    for (int i = 0; i < result.Count - 1; i++)
                    {
                        if (result[max_index].Count < result[i + 1].Count)
                        {
                            max_index = i + 1;
                        }
                    }
                    string[] result_new = result[max_index].ToArray();//將文章數最多的群給設為要處理的文章庫
                    #endregion

                    #region 重新設定初始值
                    //對輸入的文章庫做前置處理
                    preProcessedInput = new List<List<string>>(Helper.PreProcessInput(result_new));
                    result.RemoveAt(max_index);
                    outResult.Clear();
                    tfidfVector.Clear();
                    CureClusterList.Clear();
                    tfidfVectorCopy.Clear();
                    meanDataset.Clear();
                    #endregion
                }

                //把原來的文章庫用TFIDFMeasure類別計算初tfidf
                TFIDF.TFIDFMeasure tfidfMeasure = new TFIDF.TFIDFMeasure(preProcessedInput);
                //取得文章庫中每個文章的tfidf值
                tfidfVector = new List<List<double>>(tfidfMeasure.GetTFIDFVector());
                //取得tfidf值的個數
                int tfidfVectorSize = tfidfVector.Count;
                //建置一個二微的矩陣
                double[,] pairwiseCosineDist = new double[tfidfVectorSize, tfidfVectorSize];

                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    // -1 marks the diagonal, so the >= 0 test in the nearest-neighbour search never
                    // picks a document as its own neighbour.
                    pairwiseCosineDist[i, i] = -1;
                }

                // Only the upper triangle is computed and then mirrored, since cosine distance is
                // symmetric; n documents cost n(n-1)/2 similarity calls, for example 45 for 10
                // documents.
                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    for (int j = i + 1; j < tfidfVectorSize; j++)
                    {
                        // One minus similarity gives distance 0 for vectors pointing the same way
                        // and 1 for orthogonal vectors.
                        double cosineDist = 1 - CosineSimilarity.ComputeCosineSimilarity(tfidfVector[i],
                        tfidfVector[j]);
                        pairwiseCosineDist[i, j] = cosineDist;
                        pairwiseCosineDist[j, i] = cosineDist;
                    }
                }
                // For each document, finds the nearest other document by cosine distance; because
                // the test is strictly less-than, ties keep the lower index.
                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    double minimumVal = double.MaxValue;
                    int Key = 0;
                    for (int j = 0; j < tfidfVectorSize; j++)
                    {
                        if (i == j)
                        { continue; }
                        if (pairwiseCosineDist[i, j] < minimumVal && pairwiseCosineDist[i, j] >= 0)
                        {
                            minimumVal = pairwiseCosineDist[i, j];
                            Key = j;
                        }
                    }
                    // A nearest distance of exactly 1 means no other document has positive cosine
                    // similarity with this one, so it becomes an outlier. If nothing passes the >=
                    // 0 test, as with a single document, minimumVal stays double.MaxValue and Key
                    // stays 0, so the document still becomes a cluster.
                    if (minimumVal == 1)
                        OutlierList.Add(i);
                    else
                        CureClusterList.Add(new CureCluster(i, Key, minimumVal, tfidfVector[i]));
                    tfidfVectorCopy.Add(tfidfVector[i]);
                }

                // Example: 30 starting clusters give a pruning threshold of 30 / 3 = 10 by integer
                // division.
                int initialClusterCnt = CureClusterList.Count;
                int FullClustercnt = 0;
                do
                {

                    // Once the active clusters have shrunk to a third of the start, every later
                    // iteration moves clusters of fewer than 3 documents into the outliers. If the
                    // pass continues, nearest links are recomputed for all clusters, since a
                    // removed cluster's key may still be another cluster's ClosestClusterId.
                    if (CureClusterList.Count <= initialClusterCnt / 3)
                    {
                        for (int i = 0; i < CureClusterList.Count; i++)
                        {
                            if (CureClusterList[i].PointIdList.Count < 3)
                            {
                                foreach (int data in CureClusterList[i].PointIdList)
                                    OutlierList.Add(data);
                                // i-- keeps the index on the element that slid into the removed
                                // slot, so no cluster is skipped.
                                CureClusterList.RemoveAt(i--);
                            }
                        }
                        //如果目前要推估的群數+已經產生的Cluster數量>預估的群數，因爲目前這個群數己經大於所指定的群數了，就跳開繼續做這個if的判斷
                        if (CureClusterList.Count + 1 <= clusterNum)
                            break;
                        else
                            UpdateCureClusterDistance(ref CureClusterList, true); //傳入的texttype是是否爲OpinionatedPolarized
                    }

                    // Heapify leaves the list sorted by ascending Distance, so index 0 is the
                    // cluster nearest to its neighbour and the one MergeCureCluster joins next.
                    Heap.Heapify(ref CureClusterList); //把x轉換成Heap的結構
                    // Each successful call merges one pair, lowering the active count by one; -1
                    // means no merge happened.
                    FullClustercnt = MergeCureCluster(ref CureClusterList, true);//根據傳入的texttype決定
                    if (FullClustercnt == -1)
                        break;
                    // Forced to 1 so the loop only ends when clusters plus one is at most
                    // clusterNum; with one cluster left, MergeCureCluster returns -1 and the loop
                    // ends above.
                    FullClustercnt = 1; //在這裏其實因爲在4778這行如果不跳出的話FullClustercnt會是1，不屬於最後一次的合併(因為他就合在一起都小於hierachical cluster的最後一題運算),所以給他數字1讓他在进行Merge的時候不管Item的個數都進行合併直到合併到clusterNum爲止
                    #region 應該是Repeated clustering之後的hierarchical clustering
                    if (CureClusterList.Count + FullClustercnt <= clusterNum)
                        break;
                    #endregion
                } while (CureClusterList.Count + FullClustercnt > clusterNum);
                // Marks the pass as done; with count now 1, the outer while ends after this pass.
                count = count + 1;

                #region 計算CH分數
                double A = 0;//兩類別中心點相減之絕對值
                double B = 0;//每一預測類別到類別中心之距離總和
                double SB = 0;//分子 = K-1*每一類別中心到整體中心之距離(K類)

                //創建均數據集
                for (int i = 0; i < tfidfVector[0].Count; i++)
                {
                    // tfidfVector[0] sets the column count, so the pass needs at least one
                    // document. Each column is summed over all documents and divided by
                    // userInput.Length.
                    double columnMean = 0;
                    for (int j = 0; j < tfidfVector.Count; j++)
                    {
                        columnMean = columnMean + tfidfVector[j][i];
                    }
                    columnMean = columnMean / userInput.Length;
                    meanDataset.Add(columnMean);
                }
                for (int i = 0; i < CureClusterList.Count; i++)
                {
                    List<string> record = new List<string>();
                    // clusterk is the number of clusters, used as the weight for every centroid
                    // distance. For example, three clusters at distances 0.2, 0.3 and 0.5 give SB
                    // = 3 × 1.0 = 3.0.
                    int clusterk = CureClusterList.Count;
                    #region meandata
                    // A is the plain (not squared) Euclidean distance from the cluster's MeanPoint
                    // to the overall mean.
                    A = Util.PointDistance.EuclideanDistance(CureClusterList[i].MeanPoint, meanDataset);
                    SB = SB + (clusterk * A);
                    #endregion
                    #region distance
                    // B sums plain Euclidean distances from every member to its own centroid
                    // across all clusters, and each member's text is collected at the same time.
                    foreach (int data in CureClusterList[i].PointIdList)
                    {
                        B = B + Util.PointDistance.EuclideanDistance(tfidfVector[data], CureClusterList[i].MeanPoint);
                        record.Add(userInput[data]);
                    }
                    #endregion

                    // result is static, so the groups added here stay visible to every instance
                    // until a later pass clears them.
                    result.Add(record);
                }
                // Example: SB 3.0 with clusterNum 4 gives SBK 1.0, and B 12 over 16 documents
                // gives SWK 1.0, so the score is 1.0. Both divisors use the requested clusterNum,
                // not the number of clusters left after merging.
                double SBK = SB / (clusterNum - 1);
                double SWK = B / (userInput.Length - clusterNum);
                chindex = SBK / SWK;
                Console.WriteLine("-----------------------------------------------------------clusterNum:{0}CHindex:{1}", clusterNum, chindex);
                #endregion

                #region 非屬於任何一群的List
                List<string> outlierTexts = new List<string>();
                // OutlierList is not cleared in this method, so it holds every outlier index this
                // instance has recorded.
                for (int i = 0; i < OutlierList.Count; i++)
                {
                    outlierTexts.Add(userInput[OutlierList[i]]);
                }

                outResult.Add(outlierTexts);
                #endregion
            }
                return chindex;
        }
        /// <summary>
        /// Runs the same single pass as RunclusterNum but computes no score. The groups go to
        /// result and the outliers to outResult, then Helper.ShowResult writes them under the
        /// application's startup folder to a file named after clusterNum, such as result4.txt for
        /// 4.
        /// </summary>
        public void RunbestclusterNum()
        {
            // As in RunclusterNum, a second call on the same instance skips clustering but still
            // writes whatever the static lists hold.
            while (count < 1)
            {
                if (count == 0)
                {
                    //對輸入的文章庫做前置處理
                    preProcessedInput = new List<List<string>>(Helper.PreProcessInput(userInput));
                    result.Clear();
                    outResult.Clear();
                    tfidfVector.Clear();
                    CureClusterList.Clear();
                    tfidfVectorCopy.Clear();
                    meanDataset.Clear();
                }
                else
                {
                    #region 找出文章數最多的群
                    int max_index = 0;
                    for (int i = 0; i < result.Count - 1; i++)
                    {
                        if (result[max_index].Count < result[i + 1].Count)
                        {
                            max_index = i + 1;
                        }
                    }
                    string[] result_new = result[max_index].ToArray();//將文章數最多的群給設為要處理的文章庫
                    #endregion

                    #region 重新設定初始值
                    //對輸入的文章庫做前置處理
                    preProcessedInput = new List<List<string>>(Helper.PreProcessInput(result_new));
                    result.RemoveAt(max_index);
                    outResult.Clear();
                    tfidfVector.Clear();
                    CureClusterList.Clear();
                    tfidfVectorCopy.Clear();
                    meanDataset.Clear();
                    #endregion
                }

                //把原來的文章庫用TFIDFMeasure類別計算初tfidf
                TFIDF.TFIDFMeasure tfidfMeasure = new TFIDF.TFIDFMeasure(preProcessedInput);
                //取得文章庫中每個文章的tfidf值
                tfidfVector = new List<List<double>>(tfidfMeasure.GetTFIDFVector());
                //取得tfidf值的個數
                int tfidfVectorSize = tfidfVector.Count;
                //建置一個二微的矩陣
                double[,] pairwiseCosineDist = new double[tfidfVectorSize, tfidfVectorSize];

                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    // The same -1 diagonal marker as in RunclusterNum keeps each document out of
                    // its own neighbour search.
                    pairwiseCosineDist[i, i] = -1;
                }

                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    for (int j = i + 1; j < tfidfVectorSize; j++)
                    {
                        double cosineDist = 1 - CosineSimilarity.ComputeCosineSimilarity(tfidfVector[i],
                        tfidfVector[j]);
                        pairwiseCosineDist[i, j] = cosineDist;
                        pairwiseCosineDist[j, i] = cosineDist;
                    }
                }

                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    double minimumVal = double.MaxValue;
                    int Key = 0;
                    for (int j = 0; j < tfidfVectorSize; j++)
                    {
                        if (i == j)
                        { continue; }
                        if (pairwiseCosineDist[i, j] < minimumVal && pairwiseCosineDist[i, j] >= 0)
                        {
                            minimumVal = pairwiseCosineDist[i, j];
                            Key = j;
                        }
                    }
                    // Documents with no positively similar neighbour become outliers; all others
                    // start as single-document clusters.
                    if (minimumVal == 1)
                        OutlierList.Add(i);
                    else
                        CureClusterList.Add(new CureCluster(i, Key, minimumVal, tfidfVector[i]));
                    tfidfVectorCopy.Add(tfidfVector[i]);
                }

                int initialClusterCnt = CureClusterList.Count;
                int FullClustercnt = 0;
                do
                {

                    // Same pruning rule as in RunclusterNum: once at most a third of the starting
                    // clusters remain, groups under 3 documents become outliers.
                    if (CureClusterList.Count <= initialClusterCnt / 3)
                    {
                        for (int i = 0; i < CureClusterList.Count; i++)
                        {
                            if (CureClusterList[i].PointIdList.Count < 3)
                            {
                                foreach (int data in CureClusterList[i].PointIdList)
                                    OutlierList.Add(data);
                                CureClusterList.RemoveAt(i--);
                            }
                        }

                        //如果目前要推估的群數+已經產生的Cluster數量>預估的群數，因爲目前這個群數己經大於所指定的群數了，就跳開繼續做這個if的判斷
                        if (CureClusterList.Count + 1 <= clusterNum)
                            break;
                        else
                            UpdateCureClusterDistance(ref CureClusterList, true); //傳入的texttype是是否爲OpinionatedPolarized
                    }

                    // Sorting by ascending Distance puts the next cluster to merge at index 0.
                    Heap.Heapify(ref CureClusterList); //把x轉換成Heap的結構
                    FullClustercnt = MergeCureCluster(ref CureClusterList, true);//根據傳入的texttype決定
                    if (FullClustercnt == -1)
                        break;
                    FullClustercnt = 1; //在這裏其實因爲在4778這行如果不跳出的話FullClustercnt會是1，不屬於最後一次的合併(因為他就合在一起都小於hierachical cluster的最後一題運算),所以給他數字1讓他在进行Merge的時候不管Item的個數都進行合併直到合併到clusterNum爲止
                    #region 應該是Repeated clustering之後的hierarchical clustering
                    if (CureClusterList.Count + FullClustercnt <= clusterNum)
                        break;
                    #endregion
                } while (CureClusterList.Count + FullClustercnt > clusterNum);
                // Ends the single pass, so the outer while exits.
                count = count + 1;

                // Turns each surviving cluster's document indexes back into texts from userInput,
                // one list per cluster.
                for (int i = 0; i < CureClusterList.Count; i++)
                {
                    List<string> record = new List<string>();
                    foreach (int data in CureClusterList[i].PointIdList)
                    {
                        record.Add(userInput[data]);
                    }
                    result.Add(record);
                }

                #region 非屬於任何一群的List
                List<string> outlierTexts = new List<string>();
                for (int i = 0; i < OutlierList.Count; i++)
                {
                    outlierTexts.Add(userInput[OutlierList[i]]);
                }

                outResult.Add(outlierTexts);
                #endregion
            }
            // Writes after the loop, so the file holds every list currently in the static result
            // and outResult.
            Helper.ShowResult("result" + clusterNum + ".txt",
                  Application.StartupPath, result, outResult);
        }
        /// <summary>
        /// Has two modes, chosen by eachClusterEntryNum. Any value other than -1 caps clusters at
        /// that many documents, moves full clusters to FullClusterList and writes result.txt
        /// through ShowClusteringResult. A value of -1 runs two passes, where the second
        /// re-clusters the largest group, and then writes result.txt through ShowResult.
        /// </summary>
        public void Run() //每次處理其中一個群的文章
        {
            if (eachClusterEntryNum != -1)
            {
                #region 如果不是只有分出來一群，就是求最大cluster
                //對輸入的文章庫做前置處理
                preProcessedInput = new List<List<string>>(Helper.PreProcessInput(userInput));
                //把原來的文章庫用TFIDFMeasure類別計算初tfidf
                TFIDF.TFIDFMeasure tfidfMeasure = new TFIDF.TFIDFMeasure(preProcessedInput);
                //取得文章庫中每個文章的tfidf值
                tfidfVector = new List<List<double>>(tfidfMeasure.GetTFIDFVector());
                //取得tfidf值的個數
                int tfidfVectorSize = tfidfVector.Count;
                //建置一個二微的矩陣
                double[,] pairwiseCosineDist = new double[tfidfVectorSize, tfidfVectorSize];

                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    pairwiseCosineDist[i, i] = -1;
                }

                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    for (int j = i + 1; j < tfidfVectorSize; j++)
                    {
                        double cosineDist = 1 - CosineSimilarity.ComputeCosineSimilarity(tfidfVector[i],
                        tfidfVector[j]);
                        pairwiseCosineDist[i, j] = cosineDist;
                        pairwiseCosineDist[j, i] = cosineDist;
                    }
                }
                for (int i = 0; i < tfidfVectorSize; i++)
                {
                    double minimumVal = double.MaxValue;
                    int Key = 0;
                    for (int j = 0; j < tfidfVectorSize; j++)
                    {
                        if (i == j)
                        { continue; }
                        if (pairwiseCosineDist[i, j] < minimumVal && pairwiseCosineDist[i, j] >= 0)
                        {
                            minimumVal = pairwiseCosineDist[i, j];
                            Key = j;
                        }
                    }
                    if (minimumVal == 1)
                        OutlierList.Add(i);
                    else
                        CureClusterList.Add(new CureCluster(i, Key, minimumVal, tfidfVector[i]));
                    tfidfVectorCopy.Add(tfidfVector[i]);
                }

                int initialClusterCnt = CureClusterList.Count;
                int FullClustercnt = 0;
                do
                {
                    // Here pruning happens only when the active count equals exactly a third of
                    // the start (integer division). Distances are then always recomputed, because
                    // no early stop follows.
                    if (CureClusterList.Count == initialClusterCnt / 3)
                    {

                        for (int i = 0; i < CureClusterList.Count; i++)
                        {
                            if (CureClusterList[i].PointIdList.Count < 3)
                            {
                                foreach (int data in CureClusterList[i].PointIdList)
                                    OutlierList.Add(data);
                                CureClusterList.RemoveAt(i--);
                            }
                        }

                        // This overload leaves any cluster already holding eachClusterEntryNum or
                        // more documents at Distance double.MaxValue, so the sort puts it last.
                        UpdateCureClusterDistance(ref CureClusterList);
                    }

                    // Sorting first makes index 0 the cluster with the smallest Distance, which
                    // the size-capped MergeCureCluster handles next.
                    Heap.Heapify(ref CureClusterList);
                    // The loop stops when active clusters, outlier groups and full clusters
                    // together number at most clusterNum; for example, 3 + 1 + 2 = 6 ends it for
                    // clusterNum 6.
                    int mergeResult = MergeCureCluster(ref CureClusterList);
                    // FullClustercnt is the ceiling of outliers divided by eachClusterEntryNum,
                    // that is, how many capped groups the outliers would fill; 7 outliers with a
                    // cap of 3 give 3.
                    if (OutlierList.Count % eachClusterEntryNum == 0)
                        FullClustercnt = OutlierList.Count / eachClusterEntryNum;
                    else
                        FullClustercnt = OutlierList.Count / eachClusterEntryNum + 1;

                    // -1 means at most one cluster is left and nothing more can merge.
                    if (mergeResult == -1)
                    {
                        break;
                    }
                } while ((CureClusterList.Count + FullClustercnt + FullClusterList.Count) > clusterNum);

                //以下兩個函式為分群完畢後，將分群完畢之結果寫入目錄下的txt檔
                Helper.ShowClusteringResult("result.txt", Application.StartupPath, FullClusterList, CureClusterList, OutlierList, userInput);
                #endregion
            }
            else
            {
                #region 如果只有分出一群來，就是求出最小cluster
                // Two passes: the first clusters all input and the second re-clusters the largest
                // group; documents holds the current pass's texts, which OutlierList and the
                // clusters index.
                string[] documents = userInput;
                // count starts at 0 for a fresh instance, giving exactly two passes; the pass
                // number decides whether the input is userInput or the largest group from the
                // first pass.
                while (count < 2)
                {
                    if (count == 0)
                    {
                        //對輸入的文章庫做前置處理
                        preProcessedInput = new List<List<string>>(Helper.PreProcessInput(userInput));
                    }
                    else
                    {
                        #region 找出文章數最多的群
                        // Picks the largest group in result; the strict < keeps the earliest on
                        // ties, so sizes 4, 9, 9 pick index 1.
                        int max_index = 0;
                        for (int i = 0; i < result.Count - 1; i++)
                        {
                            if (result[max_index].Count < result[i + 1].Count)
                            {
                                max_index = i + 1;
                            }
                        }
                        string[] result_new = result[max_index].ToArray();//將文章數最多的群給設為要處理的文章庫
                        // documents now points at the group's texts, because this pass's cluster
                        // and outlier indexes refer to positions in result_new, not in userInput.
                        documents = result_new;
                        #endregion

                        #region 重新設定初始值
                        //對輸入的文章庫做前置處理
                        preProcessedInput = new List<List<string>>(Helper.PreProcessInput(result_new));
                        // The chosen group is removed so its texts are not reported twice; the
                        // clusters found in this pass take its place at the end of result.
                        result.RemoveAt(max_index);
                        // Cleared because its first-pass indexes refer to userInput, while the
                        // texts of those outliers are already saved in outResult.
                        OutlierList.Clear();
                        tfidfVector.Clear();
                        CureClusterList.Clear();
                        // Unlike the other methods, meanDataset is not cleared here; it is not
                        // used on this path.
                        tfidfVectorCopy.Clear();
                        #endregion
                    }

                    //把原來的文章庫用TFIDFMeasure類別計算初tfidf
                    TFIDF.TFIDFMeasure tfidfMeasure = new TFIDF.TFIDFMeasure(preProcessedInput);
                    //取得文章庫中每個文章的tfidf值
                    tfidfVector = new List<List<double>>(tfidfMeasure.GetTFIDFVector());
                    //取得tfidf值的個數
                    int tfidfVectorSize = tfidfVector.Count;
                    //建置一個二微的矩陣
                    double[,] pairwiseCosineDist = new double[tfidfVectorSize, tfidfVectorSize];

                    for (int i = 0; i < tfidfVectorSize; i++)
                    {
                        pairwiseCosineDist[i, i] = -1;
                    }

                    for (int i = 0; i < tfidfVectorSize; i++)
                    {
                        for (int j = i + 1; j < tfidfVectorSize; j++)
                        {
                            double cosineDist = 1 - CosineSimilarity.ComputeCosineSimilarity(tfidfVector[i],
                            tfidfVector[j]);
                            pairwiseCosineDist[i, j] = cosineDist;
                            pairwiseCosineDist[j, i] = cosineDist;
                        }
                    }

                    for (int i = 0; i < tfidfVectorSize; i++)
                    {
                        double minimumVal = double.MaxValue;
                        int Key = 0;
                        for (int j = 0; j < tfidfVectorSize; j++)
                        {
                            if (i == j)
                            { continue; }
                            if (pairwiseCosineDist[i, j] < minimumVal && pairwiseCosineDist[i, j] >= 0)
                            {
                                minimumVal = pairwiseCosineDist[i, j];
                                Key = j;
                            }
                        }
                        if (minimumVal == 1)
                            OutlierList.Add(i);
                        else
                            CureClusterList.Add(new CureCluster(i, Key, minimumVal, tfidfVector[i]));
                        tfidfVectorCopy.Add(tfidfVector[i]);
                    }

                    int initialClusterCnt = CureClusterList.Count;
                    int FullClustercnt = 0;
                    do
                    {

                        // Same pruning and early stop as in RunclusterNum; the size cap is not
                        // used in this mode.
                        if (CureClusterList.Count <= initialClusterCnt / 3)
                        {
                            for (int i = 0; i < CureClusterList.Count; i++)
                            {
                                if (CureClusterList[i].PointIdList.Count < 3)
                                {
                                    foreach (int data in CureClusterList[i].PointIdList)
                                        OutlierList.Add(data);
                                    CureClusterList.RemoveAt(i--);
                                }
                            }
                            //如果目前要推估的群數+已經產生的Cluster數量>預估的群數，因爲目前這個群數己經大於所指定的群數了，就跳開繼續做這個if的判斷
                            if (CureClusterList.Count + 1 <= clusterNum)
                                break;
                            else
                                UpdateCureClusterDistance(ref CureClusterList, true); //傳入的texttype是是否爲OpinionatedPolarized
                        }

                        Heap.Heapify(ref CureClusterList); //把x轉換成Heap的結構
                        FullClustercnt = MergeCureCluster(ref CureClusterList, true);//根據傳入的texttype決定
                        if (FullClustercnt == -1)
                            break;
                        FullClustercnt = 1; //在這裏其實因爲在4778這行如果不跳出的話FullClustercnt會是1，不屬於最後一次的合併(因為他就合在一起都小於hierachical cluster的最後一題運算),所以給他數字1讓他在进行Merge的時候不管Item的個數都進行合併直到合併到clusterNum爲止
                        #region 應該是Repeated clustering之後的hierarchical clustering
                        if (CureClusterList.Count + FullClustercnt <= clusterNum)
                            break;
                        #endregion
                    } while (CureClusterList.Count + FullClustercnt > clusterNum);
                    count = count + 1;

                    // Cluster indexes are read through documents, so in the second pass they
                    // resolve to texts of the re-clustered group.
                    for (int i = 0; i < CureClusterList.Count; i++)
                    {
                        List<string> record = new List<string>();
                        foreach (int data in CureClusterList[i].PointIdList)
                        {
                            record.Add(documents[data]);
                        }
                        result.Add(record);
                    }

                    #region 非屬於任何一群的List
                    List<string> outlierTexts = new List<string>();
                    for (int i = 0; i < OutlierList.Count; i++)
                    {
                        outlierTexts.Add(documents[OutlierList[i]]);
                    }

                    // The first pass's outlier list stays in place, so outResult ends with one
                    // list per pass.
                    outResult.Add(outlierTexts);
                    #endregion
                }

                // Writes once, after both passes, with every group in the static result and
                // outResult.
                Helper.ShowResult("result.txt",
                      Application.StartupPath, result, outResult);

                #endregion
            }
        }

        #region 自己做Polarized Cluster

        /// <summary>
        /// Joins the heap-top cluster (index 0) into the cluster it marks as closest; returns -1
        /// when at most one cluster remains. The test flag is not read.
        /// </summary>
        int MergeCureCluster(ref List<CureCluster> CureClusterList, bool test)
        {
            if (CureClusterList.Count <= 1)
                return -1;
            else
            {
                int found = -1;
                // Scans from index 1 for the first cluster whose PrimaryKey equals the top
                // cluster's ClosestClusterId. Clusters are matched by key because sorting and
                // merging keep changing their positions.
                for (int i = 1; i < CureClusterList.Count; i++)
                    if (CureClusterList[i].PrimaryKey == CureClusterList[0].ClosestClusterId)
                    {
                        found = i;
                        break;
                    }

                // Index 0 is passed as first, which Merge relies on when it finds the merged
                // cluster at second - 1.
                Merge(0, found, ref CureClusterList, test);
                return 1;
            }
        }

        //合併
        void Merge(int first, int second, ref List<CureCluster> CureClusterList, bool test)
        {
            // Both keys are read before the removal below shifts the indexes. second then absorbs
            // first's mean and documents, and its representative points are rebuilt.
            int key1 = CureClusterList[first].PrimaryKey;
            int key2 = CureClusterList[second].PrimaryKey;

            CureClusterList[second].UpdateMean(CureClusterList[first]);
            foreach (int id in CureClusterList[first].PointIdList)
                CureClusterList[second].PointIdList.Add(id);
            CureClusterList[second].UpdateRepPointList(RepresentativeNum, ShrinkFactor);

            // Removing index 0 shifts every later cluster down by one, so the merged cluster now
            // sits at second - 1.
            CureClusterList.RemoveAt(first);

            // Calls CureCluster's own UpdateCureClusterDistance on the merged cluster, passing
            // both keys and the list; this is not the list-wide overload below.
            CureClusterList[second - 1].UpdateCureClusterDistance(key1, key2, ref CureClusterList);
        }

        //更新距離關係
        //精神:以新的叢集中心重新求出最近的叢集中心的距離
        void UpdateCureClusterDistance(ref List<CureCluster> CureClusterList, bool test)
        {
            // Rebuilds every cluster's nearest link from scratch. Distance becomes the smallest
            // cosine distance between any representative point of this cluster and any of another
            // cluster, and ClosestClusterId becomes that other cluster's key. With a single
            // cluster nothing is compared, so Distance stays double.MaxValue.
            for (int i = 0; i < CureClusterList.Count; i++)
            {
                CureClusterList[i].Distance = double.MaxValue;
                for (int j = 0; j < CureClusterList.Count; j++)
                {
                    if (i == j) { continue; }
                    foreach (List<double> tempValue1 in CureClusterList[i].RepPointList)
                        foreach (List<double> tempValue2 in CureClusterList[j].RepPointList)
                        {
                            double cosinVal = 1 - CosineSimilarity.ComputeCosineSimilarity(tempValue1, tempValue2);
                            // Strict < keeps the first cluster found on ties.
                            if (cosinVal < CureClusterList[i].Distance)
                            {
                                CureClusterList[i].Distance = cosinVal;
                                CureClusterList[i].ClosestClusterId = CureClusterList[j].PrimaryKey;
                            }
                        }
                }
            }
        }
        #endregion

        #region 自己集群作業

        /// <summary>
        /// Same selection as the overload above, but the pair goes to the size-capped Merge.
        /// </summary>
        int MergeCureCluster(ref List<CureCluster> CureClusterList)
        {
            if (CureClusterList.Count <= 1)
                return -1;
            else
            {
                int found = -1;
                for (int i = 1; i < CureClusterList.Count; i++)
                    if (CureClusterList[i].PrimaryKey == CureClusterList[0].ClosestClusterId)
                    {
                        found = i;
                        break;
                    }
                Merge(0, found, ref CureClusterList);
                return 1;
            }
        }
        //合併
        void Merge(int first, int second, ref List<CureCluster> CureClusterList)
        {
            // Chooses a case by the combined document count s against the cap E. Below E it merges
            // like the unlimited Merge; equal to E it retires both clusters as one full cluster;
            // above E it fills first up to exactly E from second and retires first.
            int key1 = CureClusterList[first].PrimaryKey;
            int key2 = CureClusterList[second].PrimaryKey;

            if (CureClusterList[first].PointIdList.Count + CureClusterList[second].PointIdList.Count < eachClusterEntryNum)
            {
                CureClusterList[second].UpdateMean(CureClusterList[first]);
                foreach (int id in CureClusterList[first].PointIdList)
                    CureClusterList[second].PointIdList.Add(id);

                CureClusterList[second].UpdateRepPointList(RepresentativeNum, ShrinkFactor);

                CureClusterList.RemoveAt(first);

                CureClusterList[second - 1].UpdateCureClusterDistance(key1, key2, ref CureClusterList);
            }
            else if (CureClusterList[first].PointIdList.Count + CureClusterList[second].PointIdList.Count == eachClusterEntryNum)
            {
                // Only document ids from both clusters are added to tempCure.
                CureCluster tempCure = new CureCluster();
                foreach (int id in CureClusterList[first].PointIdList)
                    tempCure.PointIdList.Add(id);
                foreach (int id in CureClusterList[second].PointIdList)
                    tempCure.PointIdList.Add(id);
                FullClusterList.Add(new CureCluster(tempCure));
                // first is 0, so after its removal the partner sits at second - 1. With both gone,
                // nearest links are recomputed for all remaining clusters, since either key may be
                // another cluster's ClosestClusterId.
                CureClusterList.RemoveAt(first);
                CureClusterList.RemoveAt(second - 1);
                UpdateCureClusterDistance(ref CureClusterList);
            }
            else
            {
                int FullNum;
                // Moves documents from the end of second's list to first until first holds exactly
                // E. For example, sizes 3 and 6 with E = 5 move two ids, leaving first at 5 and
                // second at 4.
                do
                {
                    FullNum = CureClusterList[second].PointIdList.Count - 1;
                    CureClusterList[first].PointIdList.Add(CureClusterList[second].PointIdList[FullNum]);
                    CureClusterList[second].PointIdList.RemoveAt(FullNum);
                }
                while (CureClusterList[first].PointIdList.Count != eachClusterEntryNum);
                // Only second is refreshed, by passing tfidfVectorCopy to UpdateMean, because
                // first leaves the active list right after it is copied into FullClusterList.
                CureClusterList[second].UpdateMean(tfidfVectorCopy);
                CureClusterList[second].UpdateRepPointList(RepresentativeNum, ShrinkFactor);

                FullClusterList.Add(new CureCluster(CureClusterList[first]));

                CureClusterList.RemoveAt(first);

                CureClusterList[second - 1].UpdateCureClusterDistance(key1, key2, ref CureClusterList);
            }
        }

        //更新距離關係 用新的叢集中心重新求出最近的叢集中心的距離
        void UpdateCureClusterDistance(ref List<CureCluster> CureClusterList)
        {
            // Same rebuild as the unlimited overload, except that a cluster holding E or more
            // documents never accepts a candidate, so its Distance stays double.MaxValue and the
            // sort puts it last.
            for (int i = 0; i < CureClusterList.Count; i++)
            {
                CureClusterList[i].Distance = double.MaxValue;
                for (int j = 0; j < CureClusterList.Count; j++)
                {
                    if (i == j) { continue; }
                    foreach (List<double> tempValue1 in CureClusterList[i].RepPointList)
                        foreach (List<double> tempValue2 in CureClusterList[j].RepPointList)
                        {
                            double cosinVal = 1 - CosineSimilarity.ComputeCosineSimilarity(tempValue1, tempValue2);
                            if (cosinVal < CureClusterList[i].Distance && CureClusterList[i].PointIdList.Count < eachClusterEntryNum)
                            {
                                CureClusterList[i].Distance = cosinVal;
                                CureClusterList[i].ClosestClusterId = CureClusterList[j].PrimaryKey;
                            }
                        }
                }
            }
        }
        #endregion

        //建構式
        public CureAlgorithm(string[] userInput, int clusterNum, int eachClusterEntryNum)
        {
            // A clusterNum of -1 is derived from the cap with integer division: 25 documents at 10
            // each give 25 / 10 + 1 = 3.
            if (clusterNum == -1)
                this.clusterNum = userInput.Length / eachClusterEntryNum + 1;
            else
                this.clusterNum = clusterNum;
            this.userInput = userInput;
            this.eachClusterEntryNum = eachClusterEntryNum;
        }
        //建構式
        public CureAlgorithm(string[] userInput, int clusterNum)
        {
            // This constructor leaves eachClusterEntryNum at 0; RunclusterNum and
            // RunbestclusterNum never read it.
            this.clusterNum = clusterNum;
            this.userInput = userInput;
        }
    }
}
