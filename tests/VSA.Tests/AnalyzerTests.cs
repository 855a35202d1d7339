using System.Collections.Generic;
using Xunit;

namespace VSA.Tests
{
    public class AnalyzerTests
    {
        private static Scratch Analyze(AnalysisMode mode, Scratch scratch)
        {
            Analyzer(mode, scratch);
            return scratch;
        }

        private static MarkAnalyzer Analyzer(AnalysisMode mode, Scratch scratch)
        {
            ScratchProject project = new ScratchProject(null);
            MarkAnalyzer analyzer = MarkAnalyzer.BuildAnalyzer(mode, project, scratch, null);
            analyzer.Mode = mode;
            Assert.True(analyzer.Analyze());
            return analyzer;
        }

        [Theory]
        [InlineData(AnalysisMode.Standard)]
        [InlineData(AnalysisMode.Relaxed)]
        [InlineData(AnalysisMode.None)]
        public void ScratchModesMeasureTheVisibleLength(AnalysisMode mode)
        {
            string dir = Scans.TempDir();
            Scratch scratch = Analyze(mode, Scans.MakeScratch(Scans.DrawScan(), "s", Scans.WriteRecording(dir + "/r.csv")));

            Assert.InRange(scratch.ScratchLength, Scans.LengthMm - Scans.OnsetMm - 0.5, Scans.LengthMm - Scans.OnsetMm + 0.5);
            // The load is the recording's mean around the onset, 1 N + 1 N/mm.
            Assert.InRange(scratch.MeanNormalLoadAtStart, 1 + Scans.OnsetMm - 0.6, 1 + Scans.OnsetMm + 0.6);
            Assert.NotNull(scratch.processedImage);
        }

        [Fact]
        public void AFaintScratchIsMeasuredAgainstThePanelBesideIt()
        {
            // 8 grey levels above the panel, just over the 3 % contrast.
            Scratch faint = Analyze(AnalysisMode.Standard, Scans.MakeScratch(Scans.DrawScan(bright: 88), "s", null));
            Assert.InRange(faint.ScratchLength, Scans.LengthMm - Scans.OnsetMm - 0.5, Scans.LengthMm - Scans.OnsetMm + 0.5);
        }

        [Fact]
        public void ProportionAndFingerLengthComeFromTheMarkedPixels()
        {
            Scratch proportion = Analyze(AnalysisMode.ScratchContrastProportion, Scans.MakeScratch(Scans.DrawScan(), "s", null));
            // 6 of the 30 band pixels are bright over 12 of the 20 mm.
            Assert.InRange(proportion.ScratchLength, 10, 20);

            Scratch finger = Analyze(AnalysisMode.Ford5FingerLength, Scans.MakeScratch(Scans.DrawScan(), "s", null));
            Assert.InRange(finger.ScratchLength, Scans.LengthMm - Scans.OnsetMm - 0.5, Scans.LengthMm - Scans.OnsetMm + 0.5);
        }

        [Fact]
        public void MarModesGiveTheirResults()
        {
            // A 3 mm mar path along the line, bright for the last 12 mm.
            Scratch barrel = Scans.MakeScratch(Scans.DrawScan(top: 182, height: 36), "s", Scans.WriteRecording(Scans.TempDir() + "/r.csv"), 3);
            MarkAnalyzer analyzer = Analyzer(AnalysisMode.MarBarrel, barrel);
            // WalkMar takes two tip widths off the row where the damage stops being sustained.
            Assert.InRange(barrel.ScratchLength, 5, Scans.LengthMm - Scans.OnsetMm);
            Assert.Contains(barrel.scratchData.data.Contrast, c => c > 0);
            // Each row of the path is evenly bright or evenly faint, so its contrasts do not spread.
            foreach (int mm in new[] { 5, 15 })
                Assert.InRange(analyzer.ContrastStdDev[analyzer.ConvertMmToPixels(1.5 + mm)], 0, 0.5);

            Scratch proportion = Analyze(AnalysisMode.MarContrastProportion, Scans.MakeScratch(Scans.DrawScan(top: 182, height: 36), "s", null, 3));
            // Counted against (tip - 1) mm of width, as MarThreshold counts.
            Assert.InRange(proportion.ScratchLength, 60, 100);
        }

        [Fact]
        public void RelaxedSkipWeightCarriesTheScratchOverGaps()
        {
            // Dashes 1 mm long every 3 mm: too broken for the continuity weight.
            Scratch standard = Scans.MakeScratch(Scans.DrawScan(12, 36), "s", null);
            standard.scratchData.skipWeight = 0.4;
            Scratch relaxed = Scans.MakeScratch(Scans.DrawScan(12, 36), "s", null);
            relaxed.scratchData.skipWeight = 0.4;

            Analyze(AnalysisMode.Standard, standard);
            Analyze(AnalysisMode.Relaxed, relaxed);

            Assert.Equal(0.9, standard.scratchData.skipWeight);
            Assert.True(standard.ScratchLength < 3, standard.ScratchLength.ToString());
            // The last dash ends 22 pixels before the onset.
            Assert.InRange(relaxed.ScratchLength, 9.5, 11);
        }

        [Fact]
        public void AScratchWithoutLengthIsRefused()
        {
            Scratch scratch = Scans.MakeScratch(Scans.DrawScan(), "s", null);
            scratch.scratchData.endPoint = scratch.scratchData.startPoint;
            foreach (AnalysisMode mode in new[] { AnalysisMode.Standard, AnalysisMode.ScratchContrastProportion, AnalysisMode.Ford5FingerLength, AnalysisMode.MarBarrel })
                Assert.False(MarkAnalyzer.BuildAnalyzer(mode, new ScratchProject(null), scratch, null).Analyze());
        }
    }
}
