using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Cure.Tests
{
    /// <summary>
    /// Runs the built Cure.exe as the README starts it, one process a job, since CureAlgorithm keeps
    /// static lists. In one class, so the jobs that write result.txt never run at once.
    /// </summary>
    public class JobTests
    {
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        static readonly string[][] Topics =
        {
            new[] { "apple", "banana", "cherry", "grape", "mango", "peach", "melon", "lemon" },
            new[] { "engine", "wheel", "brake", "tire", "clutch", "piston", "gear", "axle" },
            new[] { "guitar", "piano", "violin", "drum", "flute", "cello", "harp" },
        };

        static readonly string[] Strays = { "ocean river", "zebra lion" };

        static readonly string[] Documents =
        {
            "drum cello piano violin", "guitar piano cello flute", "mango peach cherry grape",
            "cello piano violin harp", "piston engine", "mango melon apple lemon", "brake tire",
            "apple mango peach melon", "ocean river", "gear wheel", "flute drum violin guitar",
            "guitar drum cello violin", "brake axle", "mango peach lemon melon", "gear clutch",
            "peach banana cherry grape", "tire piston", "piston clutch", "banana mango lemon cherry",
            "piano cello harp drum", "guitar cello harp drum", "banana melon grape peach", "gear engine",
            "cherry peach apple grape", "cherry mango apple melon", "guitar harp piano drum",
            "mango peach grape melon", "zebra lion", "tire clutch", "flute cello drum piano",
            "brake piston", "violin flute harp piano",
        };

        static int TopicOf(string line)
        {
            return Array.FindIndex(Topics, words => words.Contains(line.Split(' ')[0]));
        }

        static string RunCure(string args, string[] documents)
        {
            File.WriteAllLines(Path.Combine(Dir, "docs.txt"), documents);
            ProcessStartInfo start = new ProcessStartInfo("mono", "Cure.exe docs.txt " + args);
            start.WorkingDirectory = Dir;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                bool exited = process.WaitForExit(60000);
                if (!exited)
                    process.Kill();
                Assert.True(exited, "Cure.exe did not finish within a minute");
                Assert.Equal(0, process.ExitCode);
                return output.Result;
            }
        }

        static Dictionary<int, double> ChScores(string output)
        {
            return output.Split('\n').Where(line => line.Contains("CHindex:"))
                .Select(line => line.Split(new[] { "clusterNum:", "CHindex:" }, StringSplitOptions.None))
                .ToDictionary(parts => int.Parse(parts[1]), parts => double.Parse(parts[2]));
        }

        /// <summary>The groups of a result file, each heading with the lines under it.</summary>
        static List<KeyValuePair<string, List<string>>> ReadGroups(string fileName)
        {
            List<KeyValuePair<string, List<string>>> groups = new List<KeyValuePair<string, List<string>>>();
            foreach (string line in File.ReadAllLines(Path.Combine(Dir, fileName)))
            {
                if (line.StartsWith("---"))
                    groups.Add(new KeyValuePair<string, List<string>>(line, new List<string>()));
                else
                    groups.Last().Value.Add(line);
            }
            return groups;
        }

        static void AssertEachLineOnce(List<KeyValuePair<string, List<string>>> groups)
        {
            Assert.Equal(Documents.OrderBy(d => d), groups.SelectMany(g => g.Value).OrderBy(d => d));
        }

        /// <summary>Every input line stands once, and no cluster heading holds two topics.</summary>
        static void AssertGroupedOnce(List<KeyValuePair<string, List<string>>> groups)
        {
            AssertEachLineOnce(groups);
            foreach (var group in groups.Where(g => !g.Key.Contains("异常点")))
                Assert.Single(group.Value.Select(TopicOf).Distinct());
        }

        [Fact]
        public void CappedClusteringPutsEachTopicUnderOneHeading()
        {
            string output = RunCure("-1 10", Documents);

            var groups = ReadGroups("result.txt");
            foreach (string[] words in Topics)
                Assert.Contains(groups, g => !g.Key.Contains("异常点") && g.Value.Count == 10
                    && g.Value.All(line => words.Contains(line.Split(' ')[0])));
            Assert.Equal(Strays, groups.Single(g => g.Key.Contains("异常点")).Value.OrderBy(d => d));
            AssertGroupedOnce(groups);
            Assert.Contains("Open notepad " + Dir.TrimEnd('/') + "\\result.txt", output);

            // no two lines share a word, so every line is an outlier and no cluster is left to merge
            RunCure("-1 10", Strays);
            Assert.Equal(Strays, ReadGroups("result.txt").Single(g => g.Key.Contains("异常点")).Value);
        }

        [Fact]
        public void TwoPassClusteringWritesEachLineOnceByTopic()
        {
            RunCure("4 -1", Documents);

            AssertGroupedOnce(ReadGroups("result.txt"));

            // one cluster asked for: the merging stops once a single cluster is left
            RunCure("1 -1", Documents);
            AssertEachLineOnce(ReadGroups("result.txt"));
        }

        [Fact]
        public void BestClusterCountWritesTheGroupsOfTheHighestChIndex()
        {
            string output = RunCure("4", Documents);

            var scores = ChScores(output);
            Assert.Equal(new[] { 2, 3, 4 }, scores.Keys);
            int best = scores.OrderByDescending(s => s.Value).First().Key;
            AssertGroupedOnce(ReadGroups("result" + best + ".txt"));
            Assert.Contains("\\result" + best + ".txt", output);

            // two clusters asked for leave one cluster holding every line: its mean is the overall
            // mean, so the score is 0 unless merging spoils the mean or the documents' vectors
            Assert.Equal(0, ChScores(RunCure("2", new[] { "apple pear", "pear plum", "plum fig", "fig kiwi" }))[2], 9);
        }
    }
}
