/*
 * Exercises the standalone data viewer form and its dialogs against the recording that Scans
 * writes: loading and charting, readouts under the line, header variants, lead-in handling, saving
 * and reopening, the mean lookup, export sizes and the information menus. Variant copies the
 * recording with header lines replaced, so each case comes from the same data. Private handlers
 * and menu fields are reached by reflection, and forms that the menus open are found through
 * Application.OpenForms and closed afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScratchDataViewer;
using Xunit;
using Viewer = ScratchDataViewer.ScratchDataViewer;

namespace VSA.Tests
{
    public class ScratchDataViewerTests
    {
        /// <summary>
        /// The name, with its underscore and dots, feeds the chart title checked in the first test.
        /// </summary>
        private readonly string recording = Scans.WriteRecording(Path.Combine(Scans.TempDir(), "Panel_07.run.csv"));

        /// <summary>
        /// Shares the control-text lookup from ControlsTests.
        /// </summary>
        private static string Label(Form form, string name) => ControlsTests.Label(form, name);

        /// <summary>
        /// The recording with its header lines changed, given as pairs of old and new line.
        /// </summary>
        private string Variant(params string[] changes)
        {
            string text = File.ReadAllText(recording);
            // The arguments are taken as pairs; an odd count throws when changes[i + 1] is read,
            // and each old text is replaced wherever it occurs.
            for (int i = 0; i < changes.Length; i += 2)
                text = text.Replace(changes[i], changes[i + 1]);
            // Each variant goes to its own temporary folder, so two variants in one test don't
            // overwrite each other.
            string path = Path.Combine(Scans.TempDir(), "variant.csv");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ARecordingLoadsChartsAndShowsTheValuesAtTheLine()
        {
            Viewer viewer = new Viewer(true, recording);

            Assert.True(viewer.GraphLoaded);
            // The title is built from the file name: Panel_07.run.csv gives "Panel, Scratch
            // 07.run".
            Assert.Equal("Panel, Scratch 07.run", viewer.GraphTitle);
            Assert.Equal(300, viewer.data.ZLoad.Count);
            Assert.Contains(viewer.DataChart.GraphPane.CurveList, c => c.Label.Text == "Normal Load");

            // 5 mm into the scratch the normal load is 6 N and the tangential 1.8 N.
            viewer.SetLineElement(5.0);
            Assert.Equal("6.000", Label(viewer, "ZLoadValue"));
            Assert.Equal("1.800", Label(viewer, "XLoadValue"));
            Assert.Equal("5.000", Label(viewer, "XPositionValue"));
            Assert.Equal("5.000", Label(viewer, "DistanceMMValue"));
            // The chart's save dialog opens in the recording's folder.
            Assert.Equal(Path.GetDirectoryName(recording), viewer.InitialDirectory);
        }

        [Fact]
        public void OtherSpeedsAndTestTypesChartByDistanceUnderTheLine()
        {
            // 30 mm/s at 100 samples/s is 3.33 samples a millimetre, not 3.
            Viewer viewer = new Viewer(true, Variant("Scratch Rate (mm/s): 10", "Scratch Rate (mm/s): 30"));
            // Sample 60's own distance and load are used, so the check doesn't depend on how
            // samples a millimetre are rounded.
            ZedGraph.PointPair point = viewer.data.gZLoad[60];
            viewer.SetLineElement(point.X);
            Assert.Equal(String.Format("{0:0.000}", point.Y), Label(viewer, "ZLoadValue"));

            // A constant-depth recording shorter than its length is charted whole, by distance.
            viewer = new Viewer(true, Variant("Test Type: Scratch", "Test Type: Constant-Depth", "Scratch Length (mm): 20", "Scratch Length (mm): 40"));
            // 150 samples at 100 a second and 10 mm/s lie at 150 / 100 × 10 = 15 mm.
            Assert.Equal(15, viewer.data.gZLoad[150].X, 9);
        }

        [Fact]
        public void TheLeadInComesOffThePositionsOnce()
        {
            // 200 ms at 10 mm/s is 2 mm of lead-in; the header's 30 mm is far from the 20 mm
            // travelled, and no start is recorded.
            ScratchData data = new ScratchData();
            Assert.True(data.LoadData(Variant("Lead In (ms): 0", "Lead In (ms): 200", "Scratch Start: 50", "Scratch Start: 0", "Scratch Length (mm): 20", "Scratch Length (mm): 30")));

            // The length comes from the 20 mm travelled rather than the header's 30.
            Assert.Equal(20, data.Length);
            // Sample 200 recorded 15 mm; less the 2 mm lead-in it reads 13.
            Assert.Equal(13, data.XPos[200], 9);
            // The search finds no start, so each mean looked up searches again.
            data.CalculateMeanAtScratchPosition(5, 0.5);
            data.CalculateMeanAtScratchPosition(5, 0.5);
            // Two lookups leave the start at zero and position 200 still at 13, so the lead-in was
            // taken off only once.
            Assert.Equal(0, data.ScratchStart);
            Assert.Equal(13, data.XPos[200], 9);
        }

        [Fact]
        public void ASavedRecordingReopensWithTheSameLoadsAndPositions()
        {
            Viewer viewer = new Viewer(true, recording);
            // NC depth, as recorded, and contrast, as a mar analysis leaves it.
            for (int i = 0; i < 300; i++)
            {
                // Both columns are filled for all 300 samples, so the saved file carries them and
                // they can be compared after reloading.
                viewer.data.ZNCPos[i] = i / 4.0;
                viewer.data.Contrast.Add(i / 10.0);
            }
            string saved = Path.Combine(Scans.TempDir(), "saved.sdf");
            viewer.data.SaveCSVData(saved);

            // The viewer starts without a file and then loads the saved one, covering the separate
            // LoadData path.
            Viewer reopened = new Viewer(true);
            reopened.LoadData(saved);

            Assert.True(reopened.GraphLoaded);
            Assert.Equal(viewer.data.XLoad, reopened.data.XLoad);
            Assert.Equal(viewer.data.ZLoad, reopened.data.ZLoad);
            Assert.Equal(viewer.data.XPos, reopened.data.XPos);
            Assert.Equal(viewer.data.ZPos, reopened.data.ZPos);
            Assert.Equal(viewer.data.ZNCPos, reopened.data.ZNCPos);
            Assert.Equal(viewer.data.Contrast, reopened.data.Contrast);
            Assert.Equal(viewer.data.ScratchStart, reopened.data.ScratchStart);
            Assert.Equal("Scratch", reopened.data.TestType);
            // The file read is not left open: it can be saved over.
            reopened.data.SaveCSVData(saved);
        }

        [Fact]
        public void LookupMeanGivesTheMeanLoadAroundThePosition()
        {
            Viewer viewer = new Viewer(true, recording);
            ScratchData data = viewer.data;
            // LookupMean receives the viewer's data by reference.
            LookupMean lookup = new LookupMean(ref data);
            ((NumericUpDown)lookup.Controls.Find("Position", true)[0]).Value = 10;
            ((NumericUpDown)lookup.Controls.Find("Radius", true)[0]).Value = 0.5m;

            // 10 mm past the start at sample 50, at 10 samples a millimetre, is sample 150; the
            // 0.5 mm radius takes five samples on either side.
            typeof(LookupMean).GetMethod("Lookup_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(lookup, new object[] { null, EventArgs.Empty });

            // Samples 145 to 155 carry 10.5 N to 11.5 N.
            Assert.Equal("11.000", Label(lookup, "MeanLoad"));
        }

        [Fact]
        public void ExportAsSettingsRaisesTheSizesEntered()
        {
            // Starts at 822 by 452; only the width changes, so the raised height stays 452.
            ExportAsSettings settings = new ExportAsSettings(822, 452);
            NumericUpDown width = (NumericUpDown)settings.Controls.Find("ExportWidth", true)[0];
            Assert.Equal(822, width.Value);
            width.Value = 1600;
            int[] raised = null;
            settings.ExportParametersUpdated += (w, h) => raised = new[] { w, h };

            // The private OK handler raises ExportParametersUpdated with the width and height
            // entered.
            typeof(ExportAsSettings).GetMethod("OK_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(settings, new object[] { null, EventArgs.Empty });

            Assert.Equal(new[] { 1600, 452 }, raised);
        }

        [Fact]
        public void PropertiesInformationAndAboutShowTheRecording()
        {
            Viewer viewer = new Viewer(true, recording);
            // Each menu item opens its own form, which the test finds afterwards among the open
            // forms.
            MenuClick(viewer, "scratchPropertiesToolStripMenuItem");
            MenuClick(viewer, "testInformationToolStripMenuItem");
            MenuClick(viewer, "aboutToolStripMenuItem");

            // A snapshot of the open forms; the finally block closes each of them, so none is left
            // open for later tests.
            Form[] open = Application.OpenForms.Cast<Form>().ToArray();
            try
            {
                ScratchProperties properties = open.OfType<ScratchProperties>().Last();
                Assert.Equal("20", properties.labelLength.Text);
                // "0.4" is the X position tare, and the comment line is the header's free-text
                // line.
                Assert.Equal("0.4", properties.label1XPositionTare.Text);
                Assert.Equal("Drawn for the tests", properties.labelComments.Text);
                TestInformation information = open.OfType<TestInformation>().Last();
                Assert.Equal("300", Label(information, "TotalDataPoints"));
                // The Z load tare 0.2 is shown to three decimals.
                Assert.Equal("0.200", Label(information, "ZTare"));
                Assert.StartsWith("Version ", Label(open.OfType<SDVAbout>().Last(), "labelVersion"));
            }
            finally
            {
                foreach (Form form in open)
                    form.Close();
            }
        }

        /// <summary>
        /// Reads the private menu field by name, and PerformClick runs its handler as a user's
        /// click would.
        /// </summary>
        private static void MenuClick(Form form, string item)
        {
            ((ToolStripMenuItem)typeof(Viewer).GetField(item, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).PerformClick();
        }
    }
}
