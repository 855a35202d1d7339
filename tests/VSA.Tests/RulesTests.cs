/*
 * Checks the rules beneath the forms without opening any of them: descriptive statistics, sRGB
 * gamma and colour difference, the colour correction fit, the name-keyed scratch list, load means,
 * the older sample-ID text format, depth shifting and the licence countdown. Each test builds its
 * own inputs, some in memory and some as temporary files written with the Scans helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScratchDataViewer;
using StatDescriptive;
using Xunit;

namespace VSA.Tests
{
    public class RulesTests
    {
        [Fact]
        public void DescriptiveStatisticsOfADataSet()
        {
            // Mean is 40 / 8 = 5; the squared deviations 16, 9, 1, 1, 0, 1, 4, 0 sum to 32, and
            // the standard deviation divides by n - 1 = 7.
            Descriptive desc = new Descriptive(new double[] { 9, 2, 4, 4, 5, 4, 7, 5 });
            desc.Analyze();
            DescriptiveResult r = desc.Result;

            Assert.Equal(8u, r.Count);
            Assert.Equal(5, r.Mean, 9);
            Assert.Equal(Math.Sqrt(32.0 / 7.0), r.StdDev, 9);
            // The range is 9 - 2 = 7, and the median is the mean of the middle pair, (4 + 5) / 2 =
            // 4.5.
            Assert.Equal(7, r.Range, 9);
            Assert.Equal(4, r.FirstQuartile, 9);
            Assert.Equal(4.5, r.Median, 9);
            Assert.Equal(5.5, r.ThirdQuartile, 9);
            // sortedData exposes the input in ascending order.
            Assert.Equal(new double[] { 2, 4, 4, 4, 5, 5, 7, 9 }, r.sortedData);

            // One value, as a project with one scratch gives.
            desc = new Descriptive(new double[] { 3.5 });
            // With a single value, the mean and the median both equal it.
            desc.Analyze();
            Assert.Equal(3.5, desc.Result.Mean);
            Assert.Equal(3.5, desc.Result.Median);
        }

        [Fact]
        public void SrgbGammaRoundTripsEveryByte()
        {
            // Every byte decompressed and compressed again must give back the same byte.
            for (int b = 0; b < 256; b++)
                Assert.Equal(b, ColorFunctions.SrgbGammaCompression(ColorFunctions.SrgbGammaDecompression(b)));
            // Values outside 0 to 1 are clamped to 255 and 0.
            Assert.Equal(255, ColorFunctions.SrgbGammaCompression(1.5));
            Assert.Equal(0, ColorFunctions.SrgbGammaCompression(-0.5));
            // Linear white (1, 1, 1) gives a grey level of exactly 1.
            Assert.Equal(1.0, ColorFunctions.GrayscaleFromLinearRgb(new List<double> { 1, 1, 1 }), 9);
        }

        [Fact]
        public void DeltaE2000MatchesPublishedPairs()
        {
            // Pairs 1 and 17 of the CIEDE2000 test data.
            Assert.Equal(2.0425, ColorFunctions.CalculateDeltaE2000(new List<double> { 50, 2.6772, -79.7751 }, new List<double> { 50, 0, -82.7485 }), 4);
            // Each difference must match the expected value to four decimal places.
            Assert.Equal(27.1492, ColorFunctions.CalculateDeltaE2000(new List<double> { 50, 2.5, 0 }, new List<double> { 73, 25, -18 }), 4);
        }

        [Fact]
        public void ColorCorrectionMatrixUndoesAChannelGain()
        {
            // Chips photographed with red 20 % strong: the matrix found takes it back out.
            Dictionary<int, List<double>> raw = ColorFunctions.ChipLinearRgbValues.ToDictionary(c => c.Key, c => new List<double> { c.Value[0] * 1.2, c.Value[1], c.Value[2] });

            // The fit also returns an error for each chip; the test expects one entry for each of
            // the 24 chips.
            double[,] matrix = ColorFunctions.FindColorCorrectionMatrix(raw, out Dictionary<int, double> mse);

            // A red gain of 1.2 must be undone by a red coefficient near 1 / 1.2 ≈ 0.833, to two
            // places.
            Assert.Equal(1 / 1.2, matrix[0, 0], 2);
            Assert.True(ColorFunctions.GetChipsMse(matrix, raw) < 0.5);
            Assert.Equal(24, mse.Count);
        }

        [Fact]
        public void ProjectScratchesAreKeyedByName()
        {
            ScratchProject project = new ScratchProject(null);
            Scratch first = Scans.MakeScratch(null, "A", null);
            // A second scratch with the same name is refused, and the list keeps only the first.
            Assert.True(project.addScratch(first));
            Assert.False(project.addScratch(Scans.MakeScratch(null, "A", null)));

            // Updating under the old name renames it in place; an unknown name adds a copy.
            Scratch renamed = Scans.MakeScratch(null, "B", Scans.WriteRecording(Path.Combine(Scans.TempDir(), "r.csv")));
            renamed.ScratchLength = 7;
            renamed.SinglePointNormalization = true;
            project.updateScratch(renamed, "A");
            project.updateScratch(Scans.MakeScratch(null, "C", null), "missing");

            Assert.Equal(new[] { "B", "C" }, project.scratches.Select(s => s.scratchName));
            Assert.Equal(7, project.scratches[0].ScratchLength);
            Assert.True(project.scratches[0].SinglePointNormalization);
            // The project stores a copy of the updated scratch, not the object that was passed in.
            Assert.NotSame(renamed, project.scratches[0]);
            // The copied recording keeps its test type, tares and depth.
            ScratchData copied = project.scratches[0].scratchData.data;
            Assert.Equal("Scratch", copied.TestType);
            Assert.Equal(renamed.scratchData.data.Tare, copied.Tare);
            Assert.Equal(renamed.scratchData.data.ZPos, copied.ZPos);
            // Removal succeeds once and then reports false, and a missing name is found at -1.
            Assert.True(project.removeScratch("B"));
            Assert.False(project.removeScratch("B"));
            Assert.Equal(-1, project.findScratch("B"));
        }

        [Fact]
        public void MeansOfTheNormalLoad()
        {
            ScratchData data = new ScratchData();
            data.ZLoad.AddRange(new double[] { 1, 2, 3, 4, 5, 6, 7 });

            // Centre 3 with radius 3 spans indices 0 to 6: 28 / 7 = 4.
            Assert.Equal(4, data.CalculateMeanAt(3, 3), 9);
            // A window cut off at the start still divides by its full width.
            Assert.Equal((1 + 2 + 3 + 4 + 5) / 7.0, data.CalculateMeanAt(1, 3), 9);
        }

        [Fact]
        public void TheOlderSampleIdFormatLoadsWithItsTareAndSign()
        {
            string path = Path.Combine(Scans.TempDir(), "old.txt");
            List<string> lines = new List<string> { "Sample ID: 4", "Scratch Length: 10", "Starting Load: 2", "Ending Load: 30", "Scratch Velocity: 50", "ZLoad Tare Value: 0.5", "Comments:", "" };
            // 600 rows of time, X and Z columns; X jumps from 0.01 to 1.5 at row 200 while Z stays
            // 3.5.
            for (int i = 0; i < 600; i++)
                lines.Add(string.Format("{0},{1},{2}", i / 1000.0, i < 200 ? 0.01 : 1.5, 3.5));
            File.WriteAllLines(path, lines);

            ScratchData data = new ScratchData();
            Assert.True(data.LoadData(path));

            Assert.Equal(10, data.Length);
            // Rows are 0.001 s apart, which gives 1000 samples a second.
            Assert.Equal(1000, data.CaptureRate);
            // The second column is read negated, -1.5, and the third less its 0.5 tare, 3.5 - 0.5
            // = 3.0.
            Assert.Equal(-1.5, data.XLoad[300]);
            Assert.Equal(3.0, data.ZLoad[300]);
            // The start is the third sample above twice the largest load of the first 75.
            data.ScratchStart = 0;
            data.FindScratchStart();
            // The first 75 loads peak at 0.01, so the threshold is 0.02; rows from 200 exceed it,
            // and the third of them is 202.
            Assert.Equal(202, data.ScratchStart);

            // The older-format writer's file reloads with the same loads.
            string saved = Path.Combine(Scans.TempDir(), "old-saved.txt");
            // Writes the older layout, which must load back with identical loads.
            data.SaveScratch3Version(saved);
            ScratchData reloaded = new ScratchData();
            Assert.True(reloaded.LoadData(saved));
            Assert.Equal(data.XLoad, reloaded.XLoad);
            Assert.Equal(data.ZLoad, reloaded.ZLoad);
        }

        [Fact]
        public void TheDepthIsShiftedEitherWayToItsStablePoint()
        {
            List<double> depth = Enumerable.Range(1, 300).Select(i => (double)i).ToList();
            ScratchData data = new ScratchData();

            // A negative shift moves values toward the start and fills the freed end with zeros:
            // 151 lands first, 300 at 149 and 0 at 150.
            List<double> left = data.ShiftList(depth, -150);
            Assert.Equal(new double[] { 151, 300, 0 }, new[] { left[0], left[149], left[150] });
            // A positive shift moves values toward the end and fills the front with zeros: 1 lands
            // at 150 and 150 at the last index.
            List<double> right = data.ShiftList(depth, 150);
            Assert.Equal(new double[] { 0, 1, 150 }, new[] { right[149], right[150], right[299] });
            // Shifts of less than 100 samples leave the depth as it is.
            Assert.Same(depth, data.ShiftList(depth, -99));
        }

        [Fact]
        public void TheLicenceCountdownOnlyRunsFromAValidAnswer()
        {
            // The countdown is static, so it is reset to keep the result independent of test
            // order.
            Solsavio.ProductActivation.Countdown = 0;
            Assert.False(Solsavio.ProductActivation.countDownCheck("INVALID"));
            // After the valid answer, LIMIT invalid answers in a row still pass, and the next one
            // fails.
            Assert.True(Solsavio.ProductActivation.countDownCheck("valid"));
            for (int i = 0; i < Solsavio.ProductActivation.LIMIT; i++)
                Assert.True(Solsavio.ProductActivation.countDownCheck("INVALID"));
            Assert.False(Solsavio.ProductActivation.countDownCheck("INVALID"));
        }
    }
}
