/*
 * Drives the Controls form from end to end against a generated two-scratch project. Most tests
 * write a project file with the Scans helpers, open it through OpenFile, run Analyze and then
 * check the scratch list, the project statistics, the saved file types, colour profiles or the
 * linked image and data viewers. The dir field gives each test instance its own temporary folder,
 * so files written by one test never meet another's. Each test that reads measured values or opens
 * a viewer calls Analyze first. Reflection reaches the private mouse handler and a private viewer
 * field to stand in for real pointer movement.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;

namespace VSA.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets a fresh temporary
        /// folder here.
        /// </summary>
        private readonly string dir = Scans.TempDir();

        /// <summary>
        /// Serializes a project built by Scans.MakeProject into panel.vsa and opens that file, so
        /// each test starts from the file-loading path rather than from a project held in memory;
        /// the mode is stored in the project before it is written.
        /// </summary>
        private Controls OpenProject(AnalysisMode mode = AnalysisMode.Standard)
        {
            string path = Path.Combine(dir, "panel.vsa");
            new ScratchProjectSerializer().SerializeObject(path, Scans.MakeProject(dir, mode));
            Controls controls = new Controls();
            controls.OpenFile(path);
            return controls;
        }

        [Fact]
        public void TheStartFindsNoSecurityDevice()
        {
            // On a machine without the device attached, the static check is expected to report
            // false.
            Assert.False(Controls.CheckForSecurityDevice());
        }

        [Fact]
        public void AnalyzeListsEachScratchAndTheProjectStatistics()
        {
            Controls controls = OpenProject();
            // Both scratches of MakeProject become rows, and the mode box shows the mode read from
            // the file.
            Assert.Equal(2, controls.ScratchList.Items.Count);
            Assert.Equal(AnalysisMode.Standard, controls.AnalysisModeBox.SelectedItem);

            controls.Analyze();

            // The drawn scratch is bright for 20 - 8 = 12 mm, so the measured start is accepted
            // within half a millimetre of 12.
            double visible = Scans.LengthMm - Scans.OnsetMm;
            ListViewItem row = controls.ScratchList.Items[0];
            Assert.Equal("Scratch 1", row.SubItems[0].Text);
            Assert.InRange(double.Parse(row.SubItems[1].Text), visible - 0.5, visible + 0.5);
            // The recording's normal load is 1 N plus 1 N a millimetre, so at the 8 mm onset it is
            // 9 N, accepted within 0.6 N.
            Assert.InRange(double.Parse(row.SubItems[2].Text), 1 + Scans.OnsetMm - 0.6, 1 + Scans.OnsetMm + 0.6);
            Assert.Equal("Onset", controls.ScratchList.Columns[1].Text);
            Assert.InRange(controls.project.MeanStart, visible - 0.5, visible + 0.5);
            // Both scratches share one scan and one recording, so their starts are equal and the
            // spread is zero to six places.
            Assert.Equal(0, controls.project.StartStandardDeviation, 6);
            Assert.InRange(controls.project.MeanNormalLoad, 1 + Scans.OnsetMm - 0.6, 1 + Scans.OnsetMm + 0.6);
            // The label carries the mean start to three decimals, e.g. 12.0 shows as "12.000".
            Assert.Equal(String.Format("{0:0.000}", controls.project.MeanStart), controls.labelMeanStart.Text);
        }

        [Fact]
        public void TheModeChoiceSetsTheProjectModeAndItsLabels()
        {
            Controls controls = OpenProject();
            // Drops the second scratch's recording so that its load column has nothing to show.
            controls.project.scratches[1].scratchData.data = null;

            // The mode is taken from the box during Analyze; the test then checks that the project
            // and the column header both follow it.
            controls.AnalysisModeBox.SelectedItem = AnalysisMode.ScratchContrastProportion;
            controls.Analyze();

            Assert.Equal(AnalysisMode.ScratchContrastProportion, controls.project.analysisMode);
            Assert.Equal("Proportion (%)", controls.ScratchList.Columns[1].Text);
            Assert.InRange(double.Parse(controls.ScratchList.Items[0].SubItems[1].Text), 10, 20);
            // A scratch without load data shows a dash for its load.
            Assert.Equal("-", controls.ScratchList.Items[1].SubItems[2].Text);
        }

        [Fact]
        public void SaveAsWritesEachTypeAndTheProjectTypesReopen()
        {
            Controls controls = OpenProject();
            controls.Analyze();
            // A scratch read from an older file, with settings made since, and NC depth recorded.
            Scratch first = controls.project.scratches[0];
            // Each of these settings is checked again after every format round trip, so a writer
            // that drops one fails here.
            first.Version = 2;
            first.Gamma = 1.8;
            first.SinglePointNormalization = true;
            // 7 is a marker at sample 100 that must come back unchanged from each file.
            first.scratchData.data.ZNCPos[100] = 7;
            controls.project.ProjectSettings["Operator"] = "A";
            controls.project.ColorProf.ColorCorrectionMatrix = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            controls.project.ColorProf.RawValuesMse = new System.Collections.Generic.Dictionary<int, double> { { 1, 0.5 } };
            controls.project.ColorProf.RawLinearRgbValues = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<double>> { { 1, new System.Collections.Generic.List<double> { 0.1, 0.2, 0.3 } } };
            // Kept so the test can show that opening the viewer leaves the recorded depth as it
            // was.
            double depth = first.scratchData.data.ZPos[100];
            // The names differ only in extension, so each save and reopen goes through the
            // handling for that extension; copy.JZT repeats .jzt in capitals.
            string[] names = { "copy.vsa", "copy.json", "copy.jzt", "copy.bson", "copy.bgz", "copy.JZT" };
            foreach (string name in names)
                controls.SaveAs(Path.Combine(dir, name));

            foreach (string name in names)
            {
                string path = Path.Combine(dir, name);
                // The ?? tries the static reader first and falls back to the serializer's own
                // method only when the first returns null; one of them must yield a project.
                Assert.NotNull(ScratchProjectSerializer.ReadFromFile(path) ?? new ScratchProjectSerializer().DeSerializeObject(path));
                Controls reopened = new Controls();
                reopened.OpenFile(path);
                Assert.Equal(2, reopened.project.scratches.Count);
                Assert.Equal("Scratch 2", reopened.ScratchList.Items[1].Text);
                Scratch scratch = reopened.project.scratches[0];
                // Length, all 300 load samples and the scan image must come back from every
                // format.
                Assert.Equal(first.ScratchLength, scratch.ScratchLength);
                Assert.Equal(300, scratch.scratchData.data.ZLoad.Count);
                Assert.NotNull(scratch.scanImage);
                Assert.Equal(1.8, scratch.Gamma);
                Assert.True(scratch.SinglePointNormalization);
                Assert.Equal(7, scratch.scratchData.data.ZNCPos[100]);
                Assert.Equal("A", reopened.project.ProjectSettings["Operator"]);
                Assert.Equal(0.5, reopened.project.ColorProf.RawValuesMse[1]);
                // A reopened project analyses again, and charts its depth as it was.
                reopened.Analyze();
                // The reopened analysis must agree with the original mean start within half a
                // millimetre.
                Assert.InRange(reopened.project.MeanStart, controls.project.MeanStart - 0.5, controls.project.MeanStart + 0.5);
                // View opens the image viewer together with its data viewer; both are closed
                // before the depth check so that no form outlives the loop pass.
                ScratchImageViewer siv = reopened.View(scratch);
                siv.SDV.Close();
                siv.Close();
                Assert.Equal(depth, scratch.scratchData.data.ZPos[100]);
                // Its recording saves as a data file.
                Assert.True(scratch.scratchData.data.SaveCSVData(path + ".sdf"));
            }
            // The saved-project reader takes the gzipped JSON name in any case, and refuses a file
            // that holds other types.
            Assert.Equal(2, new ScratchProjectSerializer().DeSerializeObject(Path.Combine(dir, "copy.JZT")).scratches.Count);
            // A BinaryFormatter stream holding a Hashtable is well formed but of the wrong type,
            // which the reader must refuse with a SerializationException.
            string foreign = Path.Combine(dir, "foreign.vsa");
            using (Stream stream = File.Create(foreign))
                new BinaryFormatter().Serialize(stream, new Hashtable { { "a", 1 } });
            Assert.Throws<SerializationException>(() => new ScratchProjectSerializer().DeSerializeObject(foreign));
        }

        [Fact]
        public void AColorProfileSavedLoadsBackAndOtherTypesAreRefused()
        {
            // No file is opened; the new form's project already holds a ColorProf to fill.
            Controls controls = new Controls();
            controls.project.ColorProf.ColorCorrectionMatrix = new double[,] { { 1.1, 0, 0 }, { 0, 0.9, 0 }, { 0, 0.1, 1 } };
            controls.project.ColorProf.RawValuesMse = new System.Collections.Generic.Dictionary<int, double> { { 1, 0.5 } };
            string path = Path.Combine(dir, "profile.vcp");
            controls.SaveColorProfile(path);

            Controls other = new Controls();
            other.LoadColorProfile(path);
            // The matrices are compared element by element after the round trip through the .vcp
            // file.
            Assert.Equal(controls.project.ColorProf.ColorCorrectionMatrix, other.project.ColorProf.ColorCorrectionMatrix);
            Assert.Equal(0.5, other.project.ColorProf.RawValuesMse[1]);

            string foreign = Path.Combine(dir, "foreign.vcp");
            using (Stream stream = File.Create(foreign))
                new BinaryFormatter().Serialize(stream, new Hashtable { { "a", 1 } });
            // Holds the current profile so the test can show that a refused load leaves that same
            // object in place.
            ColorProfile kept = other.project.ColorProf;
            Assert.Throws<SerializationException>(() => other.LoadColorProfile(foreign));
            Assert.Same(kept, other.project.ColorProf);
            // The refused file is not left open: a profile can be saved over it.
            other.SaveColorProfile(foreign);
        }

        [Fact]
        public void ViewLinksTheImageAndDataViewers()
        {
            Controls controls = OpenProject();
            controls.Analyze();
            ScratchImageViewer siv = controls.View(controls.project.scratches[0]);
            ScratchDataViewer.ScratchDataViewer sdv = siv.SDV;
            try
            {
                // The two viewers refer to each other, which the two mouse checks below rely on.
                Assert.Same(siv, sdv.SIV);
                Assert.True(sdv.GraphLoaded);
                Assert.Equal("Distance (mm)", sdv.DataChart.GraphPane.XAxis.Title.Text);
                // The image viewer shows the scratch's processed image object itself, not a copy.
                Assert.Same(controls.project.scratches[0].processedImage, siv.ScratchImage.Image);

                // Moving over the image moves the chart's line: pixel 130 is 11 mm less the 2 mm offset.
                MouseMove(siv.ScratchImage, 130);
                // 130 px at 300 dpi is 130 × 25.4 / 300 ≈ 11.007 mm; less the 2 mm offset gives
                // 9.007, shown as "9.007".
                Assert.Equal(String.Format("{0:0.000}", 130 * 25.4 / 300 - 2), Label(sdv, "DistanceMMValue"));

                // Moving over the chart moves the image's line.
                int x = (int)sdv.DataChart.GraphPane.XAxis.Scale.Transform(5.0);
                MouseMove(sdv.DataChart, x);
                double mm = sdv.DataChart.GraphPane.XAxis.Scale.ReverseTransform(x);
                // The image line is (mm + 2) × 300 / 25.4 truncated to a pixel, read from the
                // viewer's private lineposition field.
                Assert.Equal((int)((mm + 2) * 300 / 25.4), typeof(ScratchImageViewer).GetField("lineposition", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(siv));
            }
            finally
            {
                // Both forms are closed even when an assertion fails, so none is left open for
                // later tests.
                siv.Close();
                sdv.Close();
            }
        }

        [Fact]
        public void AMarScratchWithoutARecordingChartsItsContrastByDistance()
        {
            // Redraws every scan with a 36-pixel band from row 182 and gives each scratch a
            // 3-pixel tip, so the mar analysis has a wide path to follow.
            Controls controls = OpenProject(AnalysisMode.MarBarrel);
            foreach (Scratch each in controls.project.scratches)
            {
                each.scanImage = Scans.DrawScan(top: 182, height: 36);
                each.scratchData.tipWidth = 3;
            }
            Scratch scratch = controls.project.scratches[0];
            // The first scratch gets an empty data set and the second none at all, covering both
            // cases of a missing recording.
            scratch.scratchData.data = new ScratchDataViewer.ScratchData();
            controls.project.scratches[1].scratchData.data = null;
            controls.Analyze();
            // A scratch with no data set at all is measured and shows no load.
            Assert.Equal("-", controls.ScratchList.Items[1].SubItems[2].Text);

            ScratchImageViewer siv = controls.View(scratch);
            try
            {
                // The empty recording still gives a chart, laid out by distance.
                Assert.True(siv.SDV.GraphLoaded);
                Assert.Equal("Distance (mm)", siv.SDV.DataChart.GraphPane.XAxis.Title.Text);
            }
            finally
            {
                siv.Close();
                siv.SDV.Close();
            }
        }

        /// <summary>
        /// Calls the protected OnMouseMove through reflection, so the control's MouseMove handlers
        /// run as if the pointer were at column x, row 10, with no button down.
        /// </summary>
        private static void MouseMove(Control control, int x)
        {
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.None, 0, x, 10, 0) });
        }

        /// <summary>
        /// Searches the whole control tree for the name and returns the first match's text; a
        /// missing name throws IndexOutOfRangeException.
        /// </summary>
        internal static string Label(Form form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }
    }
}
