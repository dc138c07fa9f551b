/*
 * Sorts a list of clusters in place by ascending Distance using heapsort over 1-based indexes,
 * borrowing slot 0 as scratch space. Heapify first builds a max-heap on Distance, then repeatedly
 * swaps the largest to the end. Afterwards index 0 holds the cluster with the smallest Distance,
 * which the merge code takes as the next one to join.
 */
using System.Collections.Generic;


namespace Cure
{
    public class Heap
    {
        public static void Heapify(ref List<CureCluster> CureClusterList)
        {

            //在data陣列中的位子多增一個空間，如果割數量跑20筆左右，data的陣列數量就是21筆，因為我要把data陣列當成Heap去處理，所以data陣列中的第0個位子是不使用的
            //讓執行的割割可以從1開始計算
            CureClusterList.Insert(0, new CureCluster());

            int i = CureClusterList.Count - 1;

            int m = i;

            // Example: with 7 real clusters, m is 7 and sifting starts at k = 3, the last node
            // that has a child.
            int k = i / 2;

            //將已經排列好的資料庫轉換成Heap的結構
            while (k >= 1)
            {
                sift(k, m, ref CureClusterList);
                k--;
            }

            //將已經成Heap的結果做排序
            k = m;
            while (k >= 2)
            {
                // Slot 0 serves as the temporary for swapping the root with position k, and sift
                // then overwrites it again.
                CureClusterList[0] = CureClusterList[1];
                CureClusterList[1] = CureClusterList[k];
                CureClusterList[k] = CureClusterList[0];
                sift(1, k - 1, ref CureClusterList);
                k--;
            }

            //因為data[0]是不算在data陣列中的數量的，所以重建儲存data資料的陣列
            CureClusterList.RemoveAt(0);
        }

        /// <summary>
        /// Moves the cluster at i down the max-heap within indexes 1..m, holding it in slot 0 while
        /// larger children shift up.
        /// </summary>
        public static void sift(int i, int m, ref List<CureCluster> CureClusterList)
        {
            //因為data陣列已經跳開0的索引，所以呼叫方法是由1開始登錄，所以把data[i]的值移到索引0的位子(data[0])
            CureClusterList[0] = CureClusterList[i];

            //取得左子節點的索引
            int j = 2 * i;

            //m的值會是data陣列的數量，所以控制j會小於等於資料的數量(這部分由後面程式去判斷)
            while (j <= m)
            {

                if (j < m && CureClusterList[j].Distance < CureClusterList[j + 1].Distance)
                    j = j + 1;
                if (CureClusterList[0].Distance < CureClusterList[j].Distance)
                {
                    CureClusterList[i] = CureClusterList[j];
                    i = j;
                    j = 2 * i;
                }
                else
                    j = m + 1;
            }

            CureClusterList[i] = CureClusterList[0];

        }


    }
}
