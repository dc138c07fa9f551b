/*
 * Checks Helper's word preprocessing, TFIDFMeasure weights and Heap.Heapify ordering directly
 * in-process, with small hand-worked inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TFIDF;
using Xunit;

namespace Cure.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PreProcessManualWordsSplitsOnCommasOnly()
        {
            // The double comma and the trailing comma add no entries, yet the spaces around each
            // piece stay.
            Assert.Equal(new[] { "red", " big car", "blue " }, Helper.PreProcessManualWords("red, big car,,blue ,"));
        }

        [Fact]
        public void PreProcessInputDropsOneLetterWordsAndExtraSpacesKeepingALinePerDocument()
        {
            // "b c" holds only one-letter words, so its entry is empty but still present, keeping
            // output indexes aligned with input lines.
            var words = Helper.PreProcessInput(new[] { "a  red   car x", "b c", "blue" });

            Assert.Equal(3, words.Count);
            Assert.Equal(new[] { "red", "car" }, words[0]);
            Assert.Empty(words[1]);
            Assert.Equal(new[] { "blue" }, words[2]);
        }

        [Fact]
        public void TfidfWeighsTermFrequencyByInverseDocumentFrequency()
        {
            // Worked case: red is in 2 of 4 documents, so its idf is log(4/2); in the second
            // document it is 2 of 4 words, giving 0.5·log 2.
            var vectors = new TFIDFMeasure(new List<List<string>>
            {
                new List<string> { "red", "car" },
                new List<string> { "red", "red", "bus", "van" },
                new List<string>(),
                new List<string> { "car" },
            }).GetTFIDFVector();

            // terms in order of first appearance: red, car, bus, van
            double[][] expected =
            {
                new[] { 0.5 * Math.Log(2), 0.5 * Math.Log(2), 0, 0 },
                new[] { 0.5 * Math.Log(2), 0, 0.25 * Math.Log(4), 0.25 * Math.Log(4) },
                new double[] { 0, 0, 0, 0 },
                new[] { 0, Math.Log(2), 0, 0 },
            };
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], vectors[i], new Tolerance());
        }

        /// <summary>
        /// The constant hash makes comparison rely on Equals, whose 1e-12 margin absorbs rounding
        /// in the logarithms.
        /// </summary>
        class Tolerance : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-12; }
            public int GetHashCode(double x) { return 0; }
        }

        [Fact]
        public void HeapifySortsClustersByDistanceAscending()
        {
            var clusters = new[] { 3.0, 1.0, 5.0, 2.0, 2.0, 4.0 }
                .Select(d => new CureCluster { Distance = d }).ToList();

            // The duplicate 2.0 checks that equal distances both survive the ordering.
            Heap.Heapify(ref clusters);

            Assert.Equal(new[] { 1.0, 2.0, 2.0, 3.0, 4.0, 5.0 }, clusters.Select(c => c.Distance));
        }
    }
}
