/*
 * Shows a scratch test file as a ZedGraph chart, with a side panel that reads out the sampled
 * values under the mouse. A file arrives through the second constructor, a drag-drop or the Open
 * menu, and each path calls MangleGraphTitle and then LoadData. LoadData replaces the shared data
 * object and calls CreateGraphDisplay, which rebuilds the curves, computes the SCoF mean and
 * standard deviation, and then calls UpdateGraphDisplay to apply checkbox visibility and the X
 * axis range. Mouse moves turn a pixel into an axis value and pass it to SetLineElement, which
 * fills the value labels and redraws the vertical comparator line. The same value is also sent to
 * the image viewer when one is attached.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using Newtonsoft.Json;
using Label = System.Windows.Forms.Label;

namespace ScratchDataViewer
{
    public class ScratchDataViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Folder offered by the chart export dialog. The first constructor sets it to the
        /// executable's folder, and each successful LoadData sets it to the loaded file's folder.
        /// The second constructor leaves it null until a load succeeds.
        /// </summary>
        public string InitialDirectory;
        public ZedGraphControl DataChart;
        public MenuStrip menuStrip1;
        public ToolStripMenuItem fileToolStripMenuItem;
        public ToolStripMenuItem openToolStripMenuItem;
        public Panel panel1;
        public System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.CheckBox ZPos;
        public System.Windows.Forms.CheckBox ZNCPos;
        public System.Windows.Forms.CheckBox XPos;
        public System.Windows.Forms.CheckBox ZLoad;
        public System.Windows.Forms.CheckBox XLoad;
        /// <summary>
        /// Loaded test data, replaced by a fresh object on every LoadData call. Every curve, label
        /// and child window reads from whatever instance is held here at that moment.
        /// </summary>
        public ScratchData data;
        public LineItem XLoadCurve;
        public LineItem ZLoadCurve;
        public LineItem XPosCurve;
        public LineItem ZPosCurve;
        public LineItem ZNCPosCurve;
        public LineItem SCoFCurve;
        public LineItem ContrastCurve;
        public ToolStripMenuItem exitToolStripMenuItem;
        private Label XLoadValue;
        private Label ZLoadValue;
        private Label ZPositionValue;
        private Label XPositionValue;
        /// <summary>
        /// Comparator line currently on the pane, kept so it can be removed before a new one is
        /// added or when the comparator is switched off.
        /// </summary>
        private LineObj cursorLine;
        /// <summary>
        /// Gates the comparator line in SetLineElement. The ShowLine checkbox and a right click on
        /// the chart set it.
        /// </summary>
        public bool ShowComparator;
        /// <summary>
        /// Companion image viewer. When it is not null, mouse moves forward the cursor position to
        /// it and Escape closes it with this form.
        /// </summary>
        public VSA.ScratchImageViewer SIV;
        private Label DistanceMMValue;
        private Label label2;
        public CheckBox ShowLine;
        /// <summary>
        /// True only once curves exist. UpdateGraphDisplay does nothing while it is false, so the
        /// checkbox handlers can fire before any file is loaded without touching null curves.
        /// </summary>
        public bool GraphLoaded;
        private ToolStripMenuItem saveToolStripMenuItem;
        public DateTime TestTime;
        public string Comments;
        private Label label3;
        private Label DataPointValue;
        /// <summary>
        /// Chart mouse handlers are kept as delegate fields so LoadData can unsubscribe the same
        /// instances when a file fails to load.
        /// </summary>
        private MouseEventHandler ChartClick;
        private MouseEventHandler ChartMove;
        private CheckBox MilsOrMicros;
        public ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// X value of the first tangential-load point, set in CreateGraphDisplay. SetLineElement
        /// measures its offsets from it.
        /// </summary>
        private double MinimumXPosition;
        private Label labelSCoF;
        public CheckBox checkBoxSCoF;
        public string GraphTitle;
        public double SCoFAverage;
        private Label label4;
        private Label label1;
        private Label labelSCoFStdDev;
        private Label labelSCoFMean;
        private ToolStripMenuItem lookupToolStripMenuItem;
        private ToolStripMenuItem lookupMeanToolStripMenuItem;
        private ToolStripMenuItem scratchPropertiesToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem testInformationToolStripMenuItem;
        private ToolStripMenuItem exportChartAsToolStripMenuItem;
        public double SCoFStdDev;
        public int ExportWidth;
        public int ExportHeight;
        private System.ComponentModel.IContainer components;
        private Label labelContrast;
        public CheckBox NCZPos;
        private Label ZNCPositionValue;
        public CheckBox checkBoxContrast;

        /// <summary>
        /// KeyPreview lets the form see key presses before the focused child control does, so
        /// Escape works anywhere. The delegates are assigned after InitializeComponent because
        /// LoadData subscribes them to DataChart.
        /// </summary>
        public ScratchDataViewer(bool KeyPressHandler)
        {
            InitialDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            data = new ScratchData();
            GraphLoaded = false;
            InitializeComponent();
            KeyPreview = true;

            if (KeyPressHandler == true)
                SetKeyPressHandler();

            ShowComparator = true;
            TestTime = DateTime.Now;
            ChartClick = DataChartMouseClick;
            ChartMove = DataChartMouseMove;

            this.AllowDrop = true;
            this.DragEnter += ScratchDataViewer_DragEnter;
            this.DragDrop += ScratchDataViewer_DragDrop;
        }

        /// <summary>
        /// Only file drops get the Copy effect; any other drag keeps the default effect, so it is
        /// refused.
        /// </summary>
        private void ScratchDataViewer_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
                e.Effect = System.Windows.Forms.DragDropEffects.Copy;
        }

        /// <summary>
        /// Loads the given file straight away, after the controls and delegates exist, because
        /// LoadData and CreateGraphDisplay need both.
        /// </summary>
        public ScratchDataViewer(bool KeyPressHandler, string ScratchDataFile)
        {
            this.AllowDrop = true;
            this.DragEnter += ScratchDataViewer_DragEnter;
            this.DragDrop += ScratchDataViewer_DragDrop;

            data = new ScratchData();
            GraphLoaded = false;
            InitializeComponent();
            KeyPreview = true;

            if (KeyPressHandler == true)
                SetKeyPressHandler();

            ShowComparator = true;
            TestTime = DateTime.Now;
            ChartClick = DataChartMouseClick;
            ChartMove = DataChartMouseMove;

            MangleGraphTitle(ScratchDataFile);
            LoadData(ScratchDataFile);
        }

        private void ScratchDataViewer_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string[] docPath = (string[])e.Data.GetData(DataFormats.FileDrop);
            // When several files are dropped, only the first one is opened.
            if (docPath.Length != 0)
            {
                MangleGraphTitle(docPath[0]);
                LoadData(docPath[0]);
            }
        }

        public void SetKeyPressHandler()
        {
            KeyPress += ScratchDataViewer_KeyPress;
        }

        private void ScratchDataViewer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 27 is the Escape character. It closes this form, then the image viewer if one is
            // attached.
            if (e.KeyChar == 27)
            {
                Close();
                if (SIV != null)
                    SIV.Close();
            }
        }

        private void DataChartMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click turns the comparator off through the else branch of SetLineElement
                // without unchecking ShowLine. The value labels are also refilled for X = 0.
                ShowComparator = false;
                SetLineElement(0);
            }
        }

        private void DataChartMouseMove(object sender, MouseEventArgs e)
        {
            PointF p = new PointF(e.Location.X, e.Location.Y);
            // ReverseTransform turns the pixel column into an X axis value; the vertical mouse
            // position is ignored.
            double x = DataChart.GraphPane.XAxis.Scale.ReverseTransform(p.X);
            SetLineElement(x);
            if (SIV != null)
            {
                Console.WriteLine("XAxisPosition: " + x.ToString() + " - LeadInMm" + data.LeadInMm.ToString());
                SIV.SetLinePosition(x);
            }
            DataChart.Refresh();
        }

        public void SetLineElement(double XPosition)
        {
            double offset = XPosition - MinimumXPosition;
            double samplesPerUnit;
            // Samples per axis unit is CaptureRate / Velocity, the PointsPerMM the plot is drawn
            // with; with zero or negative Velocity a fixed 12 is used so the division never throws.
            if (data.Velocity > 0)
                samplesPerUnit = (double)data.CaptureRate / data.Velocity;
            else
                samplesPerUnit = 12;

            // Scratch-style tests round the axis offset to the nearest sample. For example, with
            // CaptureRate 1000, Velocity 10 and MinimumXPosition 0, an X of 2.345 gives 2.345 *
            // 100 + 0.5 = 235. Other test types truncate the offset and use it directly as the
            // sample index.
            int pos = (data.TestType == "Scratch" || data.TestType == "Constant-Depth") ? (int)(offset * samplesPerUnit + 0.5) : (int)offset;
            DistanceMMValue.Text = String.Format("{0:0.000}", XPosition);
            // Shows the absolute sample index divided by CaptureRate. For example, a DataOffset of
            // 500, a pos of 235 and a CaptureRate of 1000 give 0.735.
            DataPointValue.Text = String.Format("{0:0.000}", (double)(data.DataOffset + pos) / (double)data.CaptureRate);

            // Only gXLoad is bounds-checked here. gZLoad, gXPos, gZPos and gSCoF are read at the
            // same index, while the optional NC depth and contrast series have their own length
            // checks.
            if (pos >= 0 && pos < data.gXLoad.Count)
            {
                XLoadValue.Text = String.Format("{0:0.000}", data.gXLoad[pos].Y);
                ZLoadValue.Text = String.Format("{0:0.000}", data.gZLoad[pos].Y);
                // The displayed X position has LeadInMm subtracted from it.
                XPositionValue.Text = String.Format("{0:0.000}", data.gXPos[pos].Y - data.LeadInMm);
                ZPositionValue.Text = String.Format("{0:0.000}", data.gZPos[pos].Y);
                if (data.gZNCPos != null && data.gZNCPos.Count > pos)
                    ZNCPositionValue.Text = String.Format("{0:0.000}", data.gZNCPos[pos].Y);
                labelSCoF.Text = String.Format("{0:0.00}", data.gSCoF[pos].Y);
                if (data.Contrast.Count > 0 && data.gContrast.Count > pos)
                    labelContrast.Text = String.Format("{0:0.0000}", data.gContrast[pos].Y);
            }

            if (true == ShowComparator)
            {
                if (null != DataChart && null != DataChart.GraphPane)
                {
                    // Removing the old line first keeps exactly one comparator line on the pane;
                    // without this step each mouse move would add another.
                    if (null != cursorLine)
                    {
                        DataChart.GraphPane.GraphObjList.Remove(cursorLine);
                        cursorLine = null;
                    }

                    // Vertical line at the requested position across the Y range
                    cursorLine = new LineObj(XPosition, DataChart.GraphPane.YAxis.Scale.Min, XPosition, DataChart.GraphPane.YAxis.Scale.Max);
                    // Add the Line Object to the Graph
                    DataChart.GraphPane.GraphObjList.Add(cursorLine);
                    DataChart.Refresh();
                }
            }
            else
            {
                // When the comparator is off, the line stays in cursorLine but is taken off the
                // pane, so turning it on again replaces it cleanly.
                if (DataChart.GraphPane != null && cursorLine != null)
                {
                    if (true == DataChart.GraphPane.GraphObjList.Contains(cursorLine))
                    {
                        DataChart.GraphPane.GraphObjList.Remove(cursorLine);
                        DataChart.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// A fresh ScratchData replaces the old one before parsing, so a failed load also discards
        /// the previously loaded data.
        /// </summary>
        public void LoadData(string DataFile)
        {
            data = new ScratchData();
            if (true == data.LoadData(DataFile))
            {
                CreateGraphDisplay();
                // Without normal-load samples CreateGraphDisplay draws no curves to update.
                GraphLoaded = data.ZLoad.Count > 0;
                DataChart.MouseClick += ChartClick;
                DataChart.MouseMove += ChartMove; // Adjust the comparator 
                // Record the folder of the file we opened...
                InitialDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(DataFile));
            }
            else
            {
                MessageBox.Show("This file is not in the correct format: " + DataFile);
                GraphLoaded = false;
                // On failure the mouse handlers are detached, so the cursor stops indexing into
                // the new, unloaded data.
                DataChart.MouseClick -= ChartClick;
                DataChart.MouseMove -= ChartMove; // Adjust the comparator 
            }
        }


        /// <summary>
        /// Builds GraphTitle from the file name. For example, "Sample_3_run.v2.csv" splits on dots
        /// into Sample_3_run, v2 and csv; dropping the extension gives "Sample_3_run.v2", whose
        /// first two underscore parts make "Sample, Scratch 3". A name with no dot keeps the whole
        /// argument as given, including any folder path.
        /// </summary>
        public void MangleGraphTitle(string SourceFileName)
        {
            //get rid of the extension...
            GraphTitle = System.IO.Path.GetFileName(SourceFileName);
            string[] parts = System.IO.Path.GetFileName(SourceFileName).Split('.');

            // Multi-dot names keep every part except the last, rejoined with dots.
            if (1 < parts.Length)
            {
                // Assumption is that filename: [some title].[extension]... 
                GraphTitle = parts[0];
                for (int j = 1; j < parts.Length - 1; j++)
                {
                    GraphTitle += ".";
                    GraphTitle += parts[j];
                }

                //strip off the "_xxx" segment
                string[] midparts = GraphTitle.Split('_');


                // Only the first two underscore segments reach the title.
                if (1 < midparts.Length)
                {
                    GraphTitle = midparts[0] + ", Scratch " + midparts[1];
                }
                else
                    GraphTitle = midparts[0];
            }
            else
                GraphTitle = SourceFileName;
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Offers the four scratch file extensions as a single filter; ScratchData.LoadData
            // decides whether the chosen file parses.
            dlg.Filter = "Scratch Files (*.txt, *.csv, *.xls, *.sdf)|*.txt;*.csv;*.xls;*.sdf";
            dlg.Title = "Open a Scratch Data File";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                MangleGraphTitle(dlg.FileName);
                LoadData(dlg.FileName);
            }
        }
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Scratch Data Files (*.sdf)|*.sdf|Comma Separated Values (*.csv)|*.csv";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                // Both filter choices, .sdf and .csv, are written through SaveCSVData.
                data.SaveCSVData(dlg.FileName);
            }
        }


        public void CreateGraphDisplay()
        {
            //if data wasn't loaded or ZLoad is null, exit.
            if (data.ZLoad == null || data.ZLoad.Count == 0)
                return;

            // Sets the library-wide default nearest-point tolerance, in pixels, on
            // GraphPane.Default rather than on this chart's pane.
            GraphPane.Default.NearestTol = 5;

            // Show Point Values on Mouse-Over
            DataChart.IsShowPointValues = true;

            // **** Title
            if(GraphTitle == null)
            {
                DataChart.GraphPane.Title.IsVisible = false;
                DataChart.GraphPane.Title.Text = "";
            }
            else
            {
               DataChart.GraphPane.Title.IsVisible = true;
               DataChart.GraphPane.Title.Text = GraphTitle;
            }

            // **** Y Axis
            DataChart.GraphPane.YAxis.Title.IsVisible = false;
            DataChart.GraphPane.YAxis.Title.Text = "";

            // **** Grids
            DataChart.GraphPane.YAxis.MajorGrid.Color = Color.FromArgb(220, 220, 220);
            DataChart.GraphPane.XAxis.MajorGrid.Color = Color.FromArgb(220, 220, 220);
            DataChart.GraphPane.XAxis.MajorTic.Color = Color.FromArgb(220, 220, 220);
            DataChart.GraphPane.YAxis.MajorTic.Color = Color.FromArgb(220, 220, 220);
            DataChart.GraphPane.XAxis.MinorTic.Size = 0;
            DataChart.GraphPane.YAxis.MinorTic.Size = 0;
            DataChart.GraphPane.YAxis.MajorGrid.IsVisible = true;
            DataChart.GraphPane.XAxis.MajorGrid.IsVisible = true;
            DataChart.GraphPane.YAxis.MajorGrid.DashOff = 0.0F;
            DataChart.GraphPane.XAxis.MajorGrid.DashOff = 0.0F;

            DataChart.GraphPane.XAxis.Scale.MajorStep = 10;

            // X Axis
            DataChart.GraphPane.XAxis.Title.Text = "Distance (mm)";

            // *** Chart
            DataChart.GraphPane.Chart.Fill.Brush = new SolidBrush(Color.White);
            DataChart.GraphPane.Chart.Border.Color = Color.FromArgb(80, 80, 80);
            DataChart.GraphPane.Chart.Border.Width = 1;

            // Clears the previous file's curves; without this, each load would stack new curves on
            // top of the old ones.
            DataChart.GraphPane.CurveList.Clear();

            data.Refresh();

            // The graph series are built only when they are still empty after Refresh.
            if (data.gXLoad.Count == 0)
            {
                data.CreateDataSets();
            }

            // Fill in the curves with data ...
            XLoadCurve = DataChart.GraphPane.AddCurve("Tangential Load", data.gXLoad, Color.DarkRed, SymbolType.None);
            ZLoadCurve = DataChart.GraphPane.AddCurve("Normal Load", data.gZLoad, Color.DarkSlateBlue, SymbolType.None);
            XPosCurve = DataChart.GraphPane.AddCurve("X Position", data.gXPos, Color.FromArgb(100, 100, 100), SymbolType.None);
            ZPosCurve = DataChart.GraphPane.AddCurve("Depth", data.gZPos, Color.ForestGreen, SymbolType.None);
            // The NC depth and contrast curves are added only when the file has those channels.
            // UpdateGraphDisplay null-checks their fields for this reason.
            if (data.ZNCPos != null && data.ZNCPos.Count > 0)
            {
                ZNCPosCurve = DataChart.GraphPane.AddCurve("NC Depth", data.gZNCPos, Color.Black, SymbolType.None);
            }
            SCoFCurve = DataChart.GraphPane.AddCurve("SCoF", data.gSCoF, Color.Purple, SymbolType.None);
            if (data.Contrast.Count > 0)
            {
                ContrastCurve = DataChart.GraphPane.AddCurve("Contrast", data.gContrast, Color.OrangeRed, SymbolType.None);
            }

            if (data.gXLoad.Count == 0)
                return;
          
            MinimumXPosition = data.gXLoad[0].X;

            // Gather SCoFAverage over the later part of the scratch, up to the end of the Length.
            int lengthSamples = (int)((double)data.Length * data.CaptureRate / data.Velocity);
            int count = 0;
            SCoFAverage = 0;
            SCoFStdDev = 0;

            for (int i = lengthSamples / 5 + lengthSamples / 10; i < lengthSamples && i < data.gSCoF.Count; i++)
            {
                count++;
                SCoFAverage += data.gSCoF[i].Y;
            }

            SCoFAverage /= count;

            // Calculate SCoFStdDev
            double adjustedMin = 0, adjustedMax = 0;

            for (int i = lengthSamples / 5 + lengthSamples / 10; i < lengthSamples && i < data.gSCoF.Count; i++)
            {
                SCoFStdDev += (data.gSCoF[i].Y - SCoFAverage) * (data.gSCoF[i].Y - SCoFAverage);
                if (adjustedMin > data.gSCoF[i].Y)
                    adjustedMin = data.gSCoF[i].Y;
                if (adjustedMax < data.gSCoF[i].Y)
                    adjustedMax = data.gSCoF[i].Y;
            }

            // Sample standard deviation, dividing by count - 1. A window of one sample gives 0/0,
            // which is NaN.
            SCoFStdDev = Math.Sqrt(SCoFStdDev / (count - 1));

            labelSCoFMean.Text = String.Format("{0:0.000}", SCoFAverage);
            labelSCoFStdDev.Text = String.Format("{0:0.000}", SCoFStdDev);

            // GraphLoaded must be true before UpdateGraphDisplay runs, or that call returns
            // without applying visibility or the axis range.
            GraphLoaded = true;
            DataChart.MouseMove += ChartMove;  // Adjust the comparator 
            DataChart.MouseClick += ChartClick;
            UpdateGraphDisplay();
        }

        /// <summary>
        /// Applies the checkbox states to the curves, then replaces the automatic X range.
        /// AxisChange comes first, so the range set after it overrides the autoscaled one.
        /// </summary>
        public void UpdateGraphDisplay()
        {
            if (GraphLoaded == true)
            {
                ZLoadCurve.IsVisible = ZLoad.Checked;
                XLoadCurve.IsVisible = XLoad.Checked;
                ZPosCurve.IsVisible = ZPos.Checked;
                if (ZNCPosCurve != null)
                    ZNCPosCurve.IsVisible = NCZPos.Checked;
                XPosCurve.IsVisible = XPos.Checked;
                SCoFCurve.IsVisible = checkBoxSCoF.Checked;
                if (ContrastCurve != null)
                    ContrastCurve.IsVisible = checkBoxContrast.Checked;

                DataChart.GraphPane.AxisChange();

                if (data.TestType == "Scratch" || data.TestType == "Constant-Depth")
                {
                    // Converts the sample count back into axis units. For example, 1200 samples at
                    // CaptureRate 1000 and Velocity 10 (100 samples per unit) give 12.
                    int plottedLength = (int)(data.gXLoad.Count / ((double)data.CaptureRate / data.Velocity));
                    // When the file declares more data points than were read, the axis runs from 0
                    // to the plotted length. Otherwise the extra length is split around the
                    // scratch: with a plotted length of 12 and a Length of 10, diff is 2 and the
                    // axis runs from -1 to 11.
                    if (data.DataPoints > data.XLoad.Count)
                    {
                        DataChart.GraphPane.XAxis.Scale.Min = 0;
                        DataChart.GraphPane.XAxis.Scale.Max = plottedLength;
                    }
                    else
                    {
                        int diff = plottedLength - data.Length;
                        DataChart.GraphPane.XAxis.Scale.Min = -(diff) / 2;
                        DataChart.GraphPane.XAxis.Scale.Max = plottedLength - (diff) / 2;
                    }
                }
                else
                {
                    DataChart.GraphPane.XAxis.Scale.Min = 0;
                    // Time-based tests need at least one Time entry. The axis ends at the last
                    // Time value times 1100, with 20 major steps across it. CreateGraphDisplay
                    // sets the title back to distance on each load.
                    DataChart.GraphPane.XAxis.Scale.Max = data.Time[data.Time.Count - 1] * 1100.0;
                    DataChart.GraphPane.XAxis.Scale.MajorStep = data.Time[data.Time.Count - 1] * 1100.0 / 20.0;
                    DataChart.GraphPane.XAxis.Title.Text = "Time (ms)";
                }

                DataChart.GraphPane.Legend.FontSpec.Size = 10;
                DataChart.GraphPane.XAxis.Scale.FontSpec.Size = 10;
                DataChart.GraphPane.YAxis.Scale.FontSpec.Size = 10;
                DataChart.GraphPane.XAxis.Title.FontSpec.Size = 11;

                DataChart.Refresh();
            }
        }

        /// <summary>
        /// Builds the controls and menus. Only the tangential load, the normal load and the
        /// comparator start out checked, so only the two load curves show at first, and the
        /// depth-units checkbox is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScratchDataViewer));
            this.DataChart = new ZedGraph.ZedGraphControl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportChartAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scratchPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupMeanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ZNCPositionValue = new System.Windows.Forms.Label();
            this.NCZPos = new System.Windows.Forms.CheckBox();
            this.labelContrast = new System.Windows.Forms.Label();
            this.checkBoxContrast = new System.Windows.Forms.CheckBox();
            this.labelSCoFStdDev = new System.Windows.Forms.Label();
            this.labelSCoFMean = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelSCoF = new System.Windows.Forms.Label();
            this.checkBoxSCoF = new System.Windows.Forms.CheckBox();
            this.MilsOrMicros = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.DataPointValue = new System.Windows.Forms.Label();
            this.ShowLine = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.DistanceMMValue = new System.Windows.Forms.Label();
            this.ZPositionValue = new System.Windows.Forms.Label();
            this.XPositionValue = new System.Windows.Forms.Label();
            this.ZLoadValue = new System.Windows.Forms.Label();
            this.XLoadValue = new System.Windows.Forms.Label();
            this.ZPos = new System.Windows.Forms.CheckBox();
            this.XPos = new System.Windows.Forms.CheckBox();
            this.ZLoad = new System.Windows.Forms.CheckBox();
            this.XLoad = new System.Windows.Forms.CheckBox();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // DataChart
            // 
            this.DataChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DataChart.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DataChart.Location = new System.Drawing.Point(3, 3);
            this.DataChart.Name = "DataChart";
            this.DataChart.ScrollGrace = 0D;
            this.DataChart.ScrollMaxX = 0D;
            this.DataChart.ScrollMaxY = 0D;
            this.DataChart.ScrollMaxY2 = 0D;
            this.DataChart.ScrollMinX = 0D;
            this.DataChart.ScrollMinY = 0D;
            this.DataChart.ScrollMinY2 = 0D;
            this.DataChart.Size = new System.Drawing.Size(822, 452);
            this.DataChart.TabIndex = 0;
            this.DataChart.Load += new System.EventHandler(this.DataChart_Load);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.lookupToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1029, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.exportChartAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem,
            this.scratchPropertiesToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F)));
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O|System.Windows.Forms.Keys.Control)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S|System.Windows.Forms.Keys.Control)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // exportChartAsToolStripMenuItem
            // 
            this.exportChartAsToolStripMenuItem.Name = "exportChartAsToolStripMenuItem";
            this.exportChartAsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exportChartAsToolStripMenuItem.Text = "Export Chart As ...";
            this.exportChartAsToolStripMenuItem.Click += new System.EventHandler(this.exportChartAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(207, 6);
            this.toolStripSeparator1.Click += new System.EventHandler(this.toolStripSeparator1_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X|System.Windows.Forms.Keys.Control)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // scratchPropertiesToolStripMenuItem
            // 
            this.scratchPropertiesToolStripMenuItem.Name = "scratchPropertiesToolStripMenuItem";
            this.scratchPropertiesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P|System.Windows.Forms.Keys.Control)));
            this.scratchPropertiesToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.scratchPropertiesToolStripMenuItem.Text = "Scratch Properties";
            this.scratchPropertiesToolStripMenuItem.Click += new System.EventHandler(this.scratchPropertiesToolStripMenuItem_Click);
            // 
            // lookupToolStripMenuItem
            // 
            this.lookupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lookupMeanToolStripMenuItem,
            this.testInformationToolStripMenuItem});
            this.lookupToolStripMenuItem.Name = "lookupToolStripMenuItem";
            this.lookupToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.lookupToolStripMenuItem.Text = "Lookup";
            // 
            // lookupMeanToolStripMenuItem
            // 
            this.lookupMeanToolStripMenuItem.Name = "lookupMeanToolStripMenuItem";
            this.lookupMeanToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.L|System.Windows.Forms.Keys.Control)));
            this.lookupMeanToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.lookupMeanToolStripMenuItem.Text = "Lookup Mean";
            this.lookupMeanToolStripMenuItem.Click += new System.EventHandler(this.lookupMeanToolStripMenuItem_Click);
            // 
            // testInformationToolStripMenuItem
            // 
            this.testInformationToolStripMenuItem.Name = "testInformationToolStripMenuItem";
            this.testInformationToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control)));
            this.testInformationToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.testInformationToolStripMenuItem.Text = "Test Information";
            this.testInformationToolStripMenuItem.Click += new System.EventHandler(testInformationToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click_1);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.DataChart);
            this.panel1.Location = new System.Drawing.Point(189, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(828, 458);
            this.panel1.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this.ZNCPositionValue);
            this.groupBox1.Controls.Add(this.NCZPos);
            this.groupBox1.Controls.Add(this.labelContrast);
            this.groupBox1.Controls.Add(this.checkBoxContrast);
            this.groupBox1.Controls.Add(this.labelSCoFStdDev);
            this.groupBox1.Controls.Add(this.labelSCoFMean);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.labelSCoF);
            this.groupBox1.Controls.Add(this.checkBoxSCoF);
            this.groupBox1.Controls.Add(this.MilsOrMicros);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.DataPointValue);
            this.groupBox1.Controls.Add(this.ShowLine);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.DistanceMMValue);
            this.groupBox1.Controls.Add(this.ZPositionValue);
            this.groupBox1.Controls.Add(this.XPositionValue);
            this.groupBox1.Controls.Add(this.ZLoadValue);
            this.groupBox1.Controls.Add(this.XLoadValue);
            this.groupBox1.Controls.Add(this.ZPos);
            this.groupBox1.Controls.Add(this.XPos);
            this.groupBox1.Controls.Add(this.ZLoad);
            this.groupBox1.Controls.Add(this.XLoad);
            this.groupBox1.Location = new System.Drawing.Point(13, 28);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(170, 458);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Chart Data";
            // 
            // ZNCPositionValue
            // 
            this.ZNCPositionValue.AutoSize = true;
            this.ZNCPositionValue.Location = new System.Drawing.Point(6, 112);
            this.ZNCPositionValue.Name = "ZNCPositionValue";
            this.ZNCPositionValue.Size = new System.Drawing.Size(10, 13);
            this.ZNCPositionValue.TabIndex = 24;
            this.ZNCPositionValue.Text = "-";
            // 
            // NCZPos
            // 
            this.NCZPos.AutoSize = true;
            this.NCZPos.Location = new System.Drawing.Point(61, 111);
            this.NCZPos.Name = "NCZPos";
            this.NCZPos.Size = new System.Drawing.Size(73, 17);
            this.NCZPos.TabIndex = 23;
            this.NCZPos.Text = "NC Depth";
            this.NCZPos.UseVisualStyleBackColor = true;
            this.NCZPos.CheckedChanged += new System.EventHandler(this.NCZPos_CheckedChanged);
            // 
            // labelContrast
            // 
            this.labelContrast.AutoSize = true;
            this.labelContrast.Location = new System.Drawing.Point(6, 158);
            this.labelContrast.Name = "labelContrast";
            this.labelContrast.Size = new System.Drawing.Size(10, 13);
            this.labelContrast.TabIndex = 22;
            this.labelContrast.Text = "-";
            // 
            // checkBoxContrast
            // 
            this.checkBoxContrast.AutoSize = true;
            this.checkBoxContrast.Location = new System.Drawing.Point(61, 157);
            this.checkBoxContrast.Name = "checkBoxContrast";
            this.checkBoxContrast.Size = new System.Drawing.Size(82, 17);
            this.checkBoxContrast.TabIndex = 21;
            this.checkBoxContrast.Text = "Contrast (%)";
            this.checkBoxContrast.UseVisualStyleBackColor = true;
            this.checkBoxContrast.CheckedChanged += new System.EventHandler(this.checkBoxContrast_CheckedChanged);
            // 
            // labelSCoFStdDev
            // 
            this.labelSCoFStdDev.AutoSize = true;
            this.labelSCoFStdDev.Location = new System.Drawing.Point(103, 210);
            this.labelSCoFStdDev.Name = "labelSCoFStdDev";
            this.labelSCoFStdDev.Size = new System.Drawing.Size(10, 13);
            this.labelSCoFStdDev.TabIndex = 20;
            this.labelSCoFStdDev.Text = "-";
            // 
            // labelSCoFMean
            // 
            this.labelSCoFMean.AutoSize = true;
            this.labelSCoFMean.Location = new System.Drawing.Point(103, 188);
            this.labelSCoFMean.Name = "labelSCoFMean";
            this.labelSCoFMean.Size = new System.Drawing.Size(10, 13);
            this.labelSCoFMean.TabIndex = 19;
            this.labelSCoFMean.Text = "-";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 210);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "SCoF Std. Dev.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 188);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "SCoF Mean";
            // 
            // labelSCoF
            // 
            this.labelSCoF.AutoSize = true;
            this.labelSCoF.Location = new System.Drawing.Point(6, 135);
            this.labelSCoF.Name = "labelSCoF";
            this.labelSCoF.Size = new System.Drawing.Size(10, 13);
            this.labelSCoF.TabIndex = 16;
            this.labelSCoF.Text = "-";
            // 
            // checkBoxSCoF
            // 
            this.checkBoxSCoF.AutoSize = true;
            this.checkBoxSCoF.Location = new System.Drawing.Point(61, 134);
            this.checkBoxSCoF.Name = "checkBoxSCoF";
            this.checkBoxSCoF.Size = new System.Drawing.Size(52, 17);
            this.checkBoxSCoF.TabIndex = 15;
            this.checkBoxSCoF.Text = "SCoF";
            this.checkBoxSCoF.UseVisualStyleBackColor = true;
            this.checkBoxSCoF.CheckedChanged += new System.EventHandler(this.checkBoxSCoF_CheckedChanged);
            // 
            // MilsOrMicros
            // 
            this.MilsOrMicros.AutoSize = true;
            this.MilsOrMicros.Location = new System.Drawing.Point(61, 303);
            this.MilsOrMicros.Name = "MilsOrMicros";
            this.MilsOrMicros.Size = new System.Drawing.Size(87, 17);
            this.MilsOrMicros.TabIndex = 14;
            this.MilsOrMicros.Text = "Depth in Mils";
            this.MilsOrMicros.UseVisualStyleBackColor = true;
            this.MilsOrMicros.Visible = false;
            this.MilsOrMicros.CheckedChanged += new System.EventHandler(this.MilsOrMicros_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(58, 254);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Data Point";
            // 
            // DataPointValue
            // 
            this.DataPointValue.AutoSize = true;
            this.DataPointValue.Location = new System.Drawing.Point(6, 254);
            this.DataPointValue.Name = "DataPointValue";
            this.DataPointValue.Size = new System.Drawing.Size(10, 13);
            this.DataPointValue.TabIndex = 12;
            this.DataPointValue.Text = "-";
            // 
            // ShowLine
            // 
            this.ShowLine.AutoSize = true;
            this.ShowLine.Checked = true;
            this.ShowLine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ShowLine.Location = new System.Drawing.Point(61, 279);
            this.ShowLine.Name = "ShowLine";
            this.ShowLine.Size = new System.Drawing.Size(80, 17);
            this.ShowLine.TabIndex = 10;
            this.ShowLine.Text = "Comparator";
            this.ShowLine.UseVisualStyleBackColor = true;
            this.ShowLine.CheckedChanged += new System.EventHandler(this.ShowLine_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(58, 232);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Distance (mm)";
            // 
            // DistanceMMValue
            // 
            this.DistanceMMValue.AutoSize = true;
            this.DistanceMMValue.Location = new System.Drawing.Point(6, 232);
            this.DistanceMMValue.Name = "DistanceMMValue";
            this.DistanceMMValue.Size = new System.Drawing.Size(10, 13);
            this.DistanceMMValue.TabIndex = 8;
            this.DistanceMMValue.Text = "-";
            // 
            // ZPositionValue
            // 
            this.ZPositionValue.AutoSize = true;
            this.ZPositionValue.Location = new System.Drawing.Point(6, 89);
            this.ZPositionValue.Name = "ZPositionValue";
            this.ZPositionValue.Size = new System.Drawing.Size(10, 13);
            this.ZPositionValue.TabIndex = 7;
            this.ZPositionValue.Text = "-";
            this.ZPositionValue.Click += new System.EventHandler(this.ZPositionValue_Click);
            // 
            // XPositionValue
            // 
            this.XPositionValue.AutoSize = true;
            this.XPositionValue.Location = new System.Drawing.Point(6, 66);
            this.XPositionValue.Name = "XPositionValue";
            this.XPositionValue.Size = new System.Drawing.Size(10, 13);
            this.XPositionValue.TabIndex = 6;
            this.XPositionValue.Text = "-";
            // 
            // ZLoadValue
            // 
            this.ZLoadValue.AutoSize = true;
            this.ZLoadValue.Location = new System.Drawing.Point(6, 43);
            this.ZLoadValue.Name = "ZLoadValue";
            this.ZLoadValue.Size = new System.Drawing.Size(10, 13);
            this.ZLoadValue.TabIndex = 5;
            this.ZLoadValue.Text = "-";
            // 
            // XLoadValue
            // 
            this.XLoadValue.AutoSize = true;
            this.XLoadValue.Location = new System.Drawing.Point(6, 20);
            this.XLoadValue.Name = "XLoadValue";
            this.XLoadValue.Size = new System.Drawing.Size(10, 13);
            this.XLoadValue.TabIndex = 4;
            this.XLoadValue.Text = "-";
            // 
            // ZPos
            // 
            this.ZPos.AutoSize = true;
            this.ZPos.Location = new System.Drawing.Point(61, 88);
            this.ZPos.Name = "ZPos";
            this.ZPos.Size = new System.Drawing.Size(55, 17);
            this.ZPos.TabIndex = 3;
            this.ZPos.Text = "Depth";
            this.ZPos.UseVisualStyleBackColor = true;
            this.ZPos.CheckedChanged += new System.EventHandler(this.ZPos_CheckedChanged);
            // 
            // XPos
            // 
            this.XPos.AutoSize = true;
            this.XPos.Location = new System.Drawing.Point(61, 65);
            this.XPos.Name = "XPos";
            this.XPos.Size = new System.Drawing.Size(73, 17);
            this.XPos.TabIndex = 2;
            this.XPos.Text = "X Position";
            this.XPos.UseVisualStyleBackColor = true;
            this.XPos.CheckedChanged += new System.EventHandler(this.XPos_CheckedChanged);
            // 
            // ZLoad
            // 
            this.ZLoad.AutoSize = true;
            this.ZLoad.Checked = true;
            this.ZLoad.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ZLoad.Location = new System.Drawing.Point(61, 42);
            this.ZLoad.Name = "ZLoad";
            this.ZLoad.Size = new System.Drawing.Size(83, 17);
            this.ZLoad.TabIndex = 1;
            this.ZLoad.Text = "NormalLoad";
            this.ZLoad.UseVisualStyleBackColor = true;
            this.ZLoad.CheckedChanged += new System.EventHandler(this.ZLoad_CheckedChanged);
            // 
            // XLoad
            // 
            this.XLoad.AutoSize = true;
            this.XLoad.Checked = true;
            this.XLoad.CheckState = System.Windows.Forms.CheckState.Checked;
            this.XLoad.Location = new System.Drawing.Point(61, 19);
            this.XLoad.Name = "XLoad";
            this.XLoad.Size = new System.Drawing.Size(103, 17);
            this.XLoad.TabIndex = 0;
            this.XLoad.Text = "Tangential Load";
            this.XLoad.UseVisualStyleBackColor = true;
            this.XLoad.CheckedChanged += new System.EventHandler(this.XLoad_CheckedChanged);
            // 
            // ScratchDataViewer
            // 
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(1029, 498);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ScratchDataViewer";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Scratch Data Viewer - Scratch 4";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Each curve checkbox simply reapplies visibility and the axis range through
        /// UpdateGraphDisplay.
        /// </summary>
        private void XLoad_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

        private void ZLoad_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

        private void XPos_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

        private void ZPos_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

        private void NCZPos_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit ends the whole application, including any open child windows, not
            // only this form.
            Application.Exit();
        }

        private void DataChart_Load(object sender, EventArgs e)
        {

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void ShowLine_CheckedChanged(object sender, EventArgs e)
        {
            // SetLineElement(0) applies the new state at once. Turning the comparator on draws the
            // line at X = 0 until the mouse next moves over the chart.
            ShowComparator = ShowLine.Checked;
            SetLineElement(0);
        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void MilsOrMicros_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void ZPositionValue_Click(object sender, EventArgs e)
        {

        }

        private void checkBoxSCoF_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

        private void lookupMeanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // LookupMean receives the current data object by reference. After a later LoadData,
            // this form holds a new object.
            LookupMean lookup = new LookupMean(ref data);
            lookup.Show();
        }

        private void toolStripSeparator1_Click(object sender, EventArgs e)
        {

        }

        private void scratchPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScratchProperties properties = new ScratchProperties();
            if(data != null)
            {
                // Tare entries are shown in index order: 0 for tangential load, 1 for normal load,
                // 2 for X position and 3 for depth. The window opens empty when data is null.
                properties.label1ScratchStart.Text = data.ScratchStart.ToString();
                properties.label1Velocity.Text = data.Velocity.ToString();
                properties.label1XPositionTare.Text = data.Tare[2].ToString();
                properties.labelCaptureRate.Text = data.CaptureRate.ToString();
                properties.labelComments.Text = data.Comments;
                properties.labelEndLoad.Text = data.EndLoad.ToString();
                properties.labelLength.Text = data.Length.ToString();
                properties.labelMHC.Text = data.MHC.ToString();
                properties.labelStartLoad.Text = data.StartLoad.ToString();
                properties.labelVersion.Text = data.Version.ToString();
                properties.labelXLoadTare.Text = data.Tare[0].ToString();
                properties.labelZDepthTare.Text = data.Tare[3].ToString();
                properties.labelZLoadTare.Text = data.Tare[1].ToString();
            }
            properties.Show();
        }

        private void aboutToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            SDVAbout about = new SDVAbout();
            about.Show();
        }

        private void testInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TestInformation info = new TestInformation(this.data);
            info.Show();
        }

        private void exportChartAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The settings window starts with the chart's current size and raises
            // ExportParametersUpdated with the chosen size, which leads to showSaveChartDialog.
            ExportAsSettings settings = new ExportAsSettings(DataChart.Width, DataChart.Height);
            settings.ExportParametersUpdated += this.showSaveChartDialog;
            settings.Show();
        }

        private void showSaveChartDialog(int width, int height)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "JPeg Image|*.jpg|Bitmap Image|*.bmp|PNG Image|*.png|GIF Image|*.gif";
            dlg.Title = "Save Chart";
            dlg.AddExtension = true;
            dlg.CheckPathExists = true;
            dlg.FileName = GraphTitle;
            dlg.InitialDirectory = InitialDirectory;

            // A width or height of zero or less falls back to 640 by 480 for both dimensions.
            if (width <= 0 || height <= 0)
            {
                width = 640;
                height = 480;
            }

            // A cancelled dialog still holds the preset GraphTitle file name, so only OK writes.
            if (dlg.ShowDialog() == DialogResult.OK && dlg.FileName != "")
            {
                Bitmap bitmap = new Bitmap(width, height);
                // DrawToBitmap renders the chart control into a bitmap of the requested size.
                DataChart.DrawToBitmap(bitmap, new Rectangle(new Point(0, 0), new Size(bitmap.Width, bitmap.Height)));
                FileInfo fi = new FileInfo(dlg.FileName);
                // The image format follows the saved file's extension. An extension outside the
                // four listed formats writes no file, though the bitmap is still disposed.
                switch (fi.Extension.ToUpper())
                {
                    case ".JPEG":
                    case ".JPG":
                        bitmap.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case ".BMP":
                        bitmap.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    case ".PNG":
                        bitmap.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                    case ".GIF":
                        bitmap.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Gif);
                        break;
                    default:
                        break;
                }
                bitmap.Dispose();
            }
        }

        private void checkBoxContrast_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGraphDisplay();
        }

    }
}
