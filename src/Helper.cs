/*
 * Splits raw input lines into word lists and writes clustering results to a text file, which is
 * then opened in Notepad through the Windows ShellExecute call. The writers take clusters either
 * as point ids into userInput or as ready lists of texts, and write a header line per cluster
 * followed by its texts, with outliers under their own headers. For summary headers, a cluster's
 * words are counted and the five most frequent are joined and echoed to the console. The public
 * static fields are scratch state the writers share and reset per cluster, so after a call they
 * hold the values of the last cluster processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Util;

namespace Cure
{
    public class Helper
    {
        /// <summary>
        /// The writers call it with the "Open" verb, notepad as the file and the output path as its
        /// parameter; show command 1 is a normal window.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern int ShellExecute(
              IntPtr hwnd,
              StringBuilder lpszOp,
              StringBuilder lpszFile,
              StringBuilder lpszParams,
              StringBuilder lpszDir,
              int FsShowCmd);

        /// <summary>
        /// Summary scratch: termtep accumulates one cluster's words, tempArray holds one text's
        /// split, termtepmerge the grown copy, and preProcessList the words fed to the counter;
        /// term is the summary text.
        /// </summary>
        public static List<string> preProcessList = new List<string>();
        public static string term="";
        public static string[] termtep;
        public static string[] tempArray;
        public static string[] termtepmerge;

        /// <summary>
        /// Splits each input on spaces, dropping empty pieces and one-character words, and returns
        /// one word list per input in order: "a big cat" gives [big, cat]. Each result is a copy,
        /// as tempList is cleared for the next input.
        /// </summary>
        public static List<List<string>> PreProcessInput(string[] userInput)
        {
            string[] split = new[] { " " };
            List<List<string>> preProcessUserInput = new List<List<string>>();
            List<string> tempList = new List<string>();

            string[] userStringArray;
            foreach (var temp in userInput)
            {
                tempList.Clear();
                userStringArray = temp.Split(split, StringSplitOptions.RemoveEmptyEntries);
                foreach (var word in userStringArray)
                {
                    if (word.Length > 1)
                        tempList.Add(word);
                }
                preProcessUserInput.Add(new List<string>(tempList));
            }
            return preProcessUserInput;
        }


        /// <summary>
        /// Splits on commas and drops empty pieces without trimming: "x,,y" gives [x, y], while "x,
        /// y" keeps the leading space in " y".
        /// </summary>
        public static List<string> PreProcessManualWords(string manualWords)
        {
            string[] split = new[] { "," };
            List<string> manualWordList = new List<string>();
            string[] manualWordsArray = manualWords.Split(split, StringSplitOptions.RemoveEmptyEntries);
            foreach (string word in manualWordsArray)
                manualWordList.Add(word);
            return manualWordList;
        }

        /// <summary>
        /// Writes the clusters of FullClusterList with a word summary in each header, then those of
        /// CureClusterList with plain headers, then all outliers, and opens the file. Ids in
        /// PointIdList and OutlierList index userInput, so each must be within its bounds.
        /// </summary>
        public static void ShowClusteringResult(string fileName, string filePath, List<CureCluster> FullClusterList, List<CureCluster> CureClusterList, List<int> OutlierList, string[] userInput)
        {
            Tool.DeleteExistFile(filePath, fileName);


            Dictionary<string, int> Termsort = new Dictionary<string, int>();
            // The writer opens in append mode after Tool.DeleteExistFile has run; the path is the
            // folder, a backslash and the name.
            StreamWriter writer = new StreamWriter(filePath + "\\" + fileName, true);
            int i = 0;
            
            for (int j = 0; j < FullClusterList.Count; j++)
            {
                // Resetting all scratch state per cluster means a cluster with no members gets an
                // empty summary instead of the previous cluster's words.
                Termsort.Clear();
                preProcessList.Clear();
                termtep = new string[0];
                term = "";
                tempArray = new string[0]; 
                termtepmerge = new string[0];
        
                string[] split = new[] { " " };
                foreach (int id in FullClusterList[j].PointIdList)
                {
                    tempArray = userInput[id].Split(split, StringSplitOptions.RemoveEmptyEntries);
                    // Grows the word array by a full copy per text, old words first, so word order
                    // follows PointIdList.
                    termtepmerge = new string[tempArray.Length + termtep.Length];
                    for (int m = 0; m < termtep.Length; m++)
                    {
                        termtepmerge[m] = termtep[m];
                    }
                    for (int n = 0; n < tempArray.Length; n++)
                    {
                        termtepmerge[n + termtep.Length] = tempArray[n];
                    }
                    termtep = termtepmerge;
                }
                foreach (string temp in termtepmerge)
                    preProcessList.Add(temp);
                foreach (string ss in preProcessList)
                {
                    if (Termsort.ContainsKey(ss))
                    {
                        Termsort[ss]++;
                    }
                    else
                        Termsort.Add(ss, 1);//添加节点 
                }

                // Orders words by count, highest first; only the first five are used.
                IOrderedEnumerable<string> NewTermsort = from d in Termsort.Keys orderby Termsort[d] descending select d;//排序
                int k = 0;
                foreach (string d in NewTermsort)
                {
                    Console.WriteLine("{0}: {1}", d, Termsort[d]);
                    // Words are joined with no separator: go, go, stop give go:2, stop:1 and the
                    // summary "gostop".
                    term += d;
                    k++;
                    if (k >= 5) break;
                }
                // Prefix increment numbers these headers from 1.
                writer.WriteLine("----------聚类 " + ++i + "summary= " + term + "------------");

                foreach (int id in FullClusterList[j].PointIdList)
                {
                    writer.WriteLine(userInput[id]);
                }
            }
            for (int j = 0; j < CureClusterList.Count; j++)
            {
                // i is incremented twice per header, so numbering continues in steps of two: after
                // 3 summary clusters the first header here reads 4 and 5.
                writer.WriteLine("------------------------ 聚类 " + ++i + "summary " + ++i + "----------------------------");
                foreach (int id in CureClusterList[j].PointIdList)
                {
                    writer.WriteLine(userInput[id]);
                }
            }

            int outlierCount = 1;
            // The first outlier header is written even when OutlierList is empty.
            writer.WriteLine("--------------------------------------- 异常点 " + outlierCount + " ---------------------------------------");
            for (int j = 0; j < OutlierList.Count; j++)
            {
                writer.WriteLine(userInput[OutlierList[j]]);
                // Stopping after the last outlier keeps a trailing header from appearing: with 30
                // outliers, headers 1 and 2 come before items 1 and 16, and none after item 30.
                if (j == OutlierList.Count - 1)
                {
                    break;
                }
                // A new numbered header follows every 15 outliers.
                if ((j + 1) % 15 == 0)
                    writer.WriteLine("--------------------------------------- 异常点 " + ++outlierCount + " ---------------------------------------");

            }

            writer.Close();
            // The writer is closed first, so its buffered text is on disk before Notepad opens the
            // file with C:\ as working directory.
            ShellExecute(IntPtr.Zero,
                      new StringBuilder("Open"),
                      new StringBuilder("notepad"),
                      new StringBuilder(filePath + "\\" + fileName),
                      new StringBuilder(@"C:\"),
                      1);
        }
        /// <summary>
        /// Same layout as the CureClusterList and outlier parts of the public overload, with no
        /// summaries and all outliers under one header.
        /// </summary>
        internal static void ShowClusteringResult(string fileName, string filePath, List<CureCluster> CureClusterList, List<int> OutlierList, string[] userInput)
        {
            Tool.DeleteExistFile(filePath, fileName);
            StreamWriter writer = new StreamWriter(filePath + "\\" + fileName, true);
            int i = 0;
            for (int j = 0; j < CureClusterList.Count; j++)
            {
                writer.WriteLine("------------------------ 聚类 " + ++i + "summary " + ++i + "----------------------------");
                foreach (int id in CureClusterList[j].PointIdList)
                {
                    writer.WriteLine(userInput[id]);
                }
            }

            int outlierCount = 1;
            writer.WriteLine("--------------------------------------- 异常点 " + outlierCount + " ---------------------------------------");
            for (int j = 0; j < OutlierList.Count; j++)
            {
                writer.WriteLine(userInput[OutlierList[j]]);
            }

            writer.Close();
            ShellExecute(IntPtr.Zero,
                      new StringBuilder("Open"),
                      new StringBuilder("notepad"),
                      new StringBuilder(filePath + "\\" + fileName),
                      new StringBuilder(@"C:\"),
                      1);
        }

        /// <summary>
        /// Takes clusters and outlier groups as lists of texts instead of ids: each result cluster
        /// gets a header with a five-word summary built as in ShowClusteringResult, and each
        /// outResult group its own numbered header, so an empty outResult writes no outlier header.
        /// </summary>
        public static void ShowResult(string fileName, string filePath, List<List<string>> result, List<List<string>> outResult)
        {
            Tool.DeleteExistFile(filePath, fileName);
            Dictionary<string, int> Termsort = new Dictionary<string, int>();
            string Term = "";
            StreamWriter writer = new StreamWriter(filePath + "\\" + fileName, true);
            int i = 0, m = 0, n = 0;
            for (; n < result.Count; n++)
            {
                Termsort.Clear();
                preProcessList.Clear();
                termtep = new string[0];
                Term = "";
                tempArray = new string[0]; termtepmerge = new string[0];
                string[] split = new[] { " " };
                // Each entry is the text itself, split on spaces directly.
                foreach (var id in result[n])
                {
                    tempArray = id.Split(split, StringSplitOptions.RemoveEmptyEntries);
                    termtepmerge = new string[tempArray.Length + termtep.Length];
                    for (int j = 0; j < termtep.Length; j++)
                    {
                        termtepmerge[j] = termtep[j];
                    }
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        termtepmerge[j + termtep.Length] = tempArray[j];
                    }
                    termtep = termtepmerge;
                }
                foreach (string temp in termtepmerge)
                    preProcessList.Add(temp);
                foreach (string ss in preProcessList)
                {
                    if (Termsort.ContainsKey(ss))
                    {
                        Termsort[ss]++;
                    }
                    else
                        Termsort.Add(ss, 1);//添加节点 
                }

                IOrderedEnumerable<string> NewTermsort = from d in Termsort.Keys orderby Termsort[d] descending select d;//排序
                int k = 0;
                foreach (string d in NewTermsort)
                {
                    Console.WriteLine("{0}: {1}", d, Termsort[d]);
                    Term += d;
                    k++;
                    if (k >= 5) break;
                }

                // i counts result clusters from 1; m separately numbers the outlier groups from 1.
                writer.WriteLine("----------类 " + ++i + " 类特征为： " + Term + "------------");

                for (int j = 0; j < result[n].Count; j++)
                {
                    writer.WriteLine(result[n][j]);
                }
            }

            // n is reused for the outlier groups, so it starts over here.
            n = 0;
            for (; n < outResult.Count; n++)
            {
                writer.WriteLine("------------------- 异常点 " + ++m + " -------------------------------------");
                for (int j = 0; j < outResult[n].Count; j++)
                {
                    writer.WriteLine(outResult[n][j]);
                }
            }
            writer.Close();
            ShellExecute(IntPtr.Zero,
                      new StringBuilder("Open"),
                      new StringBuilder("notepad"),
                      new StringBuilder(filePath + "\\" + fileName),
                      new StringBuilder(@"C:\"),
                      1);
        }
    }
}
