using System;
using System.Collections.Generic;

namespace TFIDF
{
    /// <summary>
    /// TF-IDF weights of a collection of word lists, one vector per document in input order, with an
    /// entry for each distinct word of the collection in order of first appearance.
    /// </summary>
    public class TFIDFMeasure
    {
        List<List<string>> documents;
        List<string> terms = new List<string>();
        //每個詞出現在幾篇文章中
        Dictionary<string, int> documentFrequency = new Dictionary<string, int>();

        public TFIDFMeasure(List<List<string>> documents)
        {
            this.documents = documents;
            foreach (List<string> document in documents)
            {
                HashSet<string> seen = new HashSet<string>();
                foreach (string word in document)
                {
                    if (!seen.Add(word)) continue;
                    if (documentFrequency.ContainsKey(word))
                        documentFrequency[word]++;
                    else
                    {
                        documentFrequency.Add(word, 1);
                        terms.Add(word);
                    }
                }
            }
        }

        /// <summary>
        /// tf (count in the document / the document's word count) times idf (log of documents /
        /// documents holding the word); a document with no words gets all zeros.
        /// </summary>
        public List<List<double>> GetTFIDFVector()
        {
            List<List<double>> tfidfVector = new List<List<double>>();
            foreach (List<string> document in documents)
            {
                Dictionary<string, int> termCount = new Dictionary<string, int>();
                foreach (string word in document)
                {
                    if (termCount.ContainsKey(word))
                        termCount[word]++;
                    else
                        termCount.Add(word, 1);
                }
                List<double> vector = new List<double>();
                foreach (string term in terms)
                {
                    int count;
                    termCount.TryGetValue(term, out count);
                    double tf = count == 0 ? 0 : (double)count / document.Count;
                    vector.Add(tf * Math.Log((double)documents.Count / documentFrequency[term]));
                }
                tfidfVector.Add(vector);
            }
            return tfidfVector;
        }
    }
}
