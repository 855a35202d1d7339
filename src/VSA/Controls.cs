/*
 * Holds one ScratchProject at a time and drives the window from it. Opening a file replaces the
 * project and redraws the window, and the mode box writes the chosen analysis mode back into the
 * project. Analyze runs an analyzer on each scratch and stores the summary statistics on the
 * project. ShowResults rebuilds the captions, statistic labels and list rows from the project's
 * fields, so any change to the project must be followed by it. The title combines the key serial
 * number with the name of the opened file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Solsavio.Utility.InterfaceState;

namespace VSA
{
    /// <summary>
    /// Main window: opens a project, runs the analysis its mode names over every scratch, lists
    /// the results with the project's statistics, and opens each scratch in the linked image and
    /// data viewers.
    /// </summary>
    public class Controls : System.Windows.Forms.Form
    {
        /// <summary>
        /// Replaced as a whole by OpenFile; until then it is the empty project the constructor
        /// builds from null.
        /// </summary>
        public ScratchProject project;
        /// <summary>
        /// Null until OpenFile succeeds. It feeds the title and is passed to SaveToFile, and SaveAs
        /// leaves it unchanged.
        /// </summary>
        private string projectFile;
        private ushort serialNumber;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem loadColorProfileToolStripMenuItem;
        private ToolStripMenuItem saveColorProfileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Label label1;
        public ComboBox AnalysisModeBox;
        private Button AnalyzeButton;
        public ListView ScratchList;
        private ColumnHeader nameColumn;
        private ColumnHeader resultColumn;
        private ColumnHeader loadColumn;
        private Label labelResult2;
        private Label labelResult3;
        public Label labelMeanStart;
        public Label labelStartStdDev;
        public Label labelMeanNormalLoad;
        public Label labelNormalLoadStdDev;

        public Controls()
        {
            InitializeComponent();
            // The enum values are boxed so that SelectedItem can later be cast straight back to
            // AnalysisMode. The box must be filled before ShowProject sets the selection, so that
            // the selection has an item to match.
            AnalysisModeBox.Items.AddRange(Array.ConvertAll((AnalysisMode[])Enum.GetValues(typeof(AnalysisMode)), mode => (object)mode));
            project = new ScratchProject(null);
            ShowProject();
        }

        /// <summary>
        /// The program runs only where the KEY-LOK hardware key answers.
        /// </summary>
        public static bool CheckForSecurityDevice()
        {
            return keylokCSharpDemo.keylok.IsPresent();
        }

        public ushort SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                // The serial number is part of the title, so every change repaints it.
                UpdateTitle();
            }
        }

        private void UpdateTitle()
        {
            // With serial 42 and an opened file a.vsa the title is "VSA - Key 42 - a.vsa"; with no
            // file it is "VSA - Key 42".
            Text = "VSA - Key " + serialNumber.ToString() + (projectFile == null ? "" : " - " + Path.GetFileName(projectFile));
        }

        /// <summary>
        /// JSON, BSON and their gzipped forms are read by extension; anything else as a saved
        /// project.
        /// </summary>
        public void OpenFile(string path)
        {
            ScratchProject opened;
            try
            {
                // A null from ReadFromFile hands the path to the saved-project deserializer. An
                // exception from either reader leaves the current project and path as they were.
                opened = ScratchProjectSerializer.ReadFromFile(path) ?? new ScratchProjectSerializer().DeSerializeObject(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show("The project could not be opened: " + path + "\r\n" + ex.Message);
                return;
            }
            project = opened;
            projectFile = path;
            // The project and path are replaced only after a read succeeds, and the scratches are
            // refreshed before ShowProject draws them.
            project.RefreshScratches();
            ShowProject();
        }

        /// <summary>
        /// The file's extension picks the format: .json, .jzt, .bson, .bgz, else a saved project.
        /// </summary>
        public void SaveAs(string path)
        {
            ScratchProjectSerializer serializer = new ScratchProjectSerializer();
            // ToLower makes the match case-insensitive, so ".JSON" saves as plain JSON. A path
            // with no extension, ".vsa", or any other extension takes the default branch.
            // Exceptions are not caught here; the menu handler catches them.
            switch (Path.GetExtension(path).ToLower())
            {
                case ".json":
                    serializer.SaveToFile(project, SerializationMode.PlainJson, projectFile, path);
                    break;
                case ".jzt":
                    serializer.SaveToFile(project, SerializationMode.GzippedJson, projectFile, path);
                    break;
                case ".bson":
                    serializer.SaveToFile(project, SerializationMode.Bson, projectFile, path);
                    break;
                case ".bgz":
                    serializer.SaveToFile(project, SerializationMode.GzippedBson, projectFile, path);
                    break;
                default:
                    serializer.SerializeObject(path, project);
                    break;
            }
        }

        public void LoadColorProfile(string path)
        {
            // Replaces the project's color profile; a read failure propagates to the caller.
            project.ColorProf = new ColorProfileSerializer().DeSerializeObject(path);
        }

        public void SaveColorProfile(string path)
        {
            new ColorProfileSerializer().SerializeObject(path, project.ColorProf);
        }

        /// <summary>
        /// Runs the project's mode over every scratch, then works out the mean and deviation of
        /// the results and of the loads at them over the scratches analysed.
        /// </summary>
        public void Analyze()
        {
            // The starts list gets one entry per scratch whose analysis succeeds. The loads list
            // gets an entry only when that scratch also has load data, so the two lists can differ
            // in length.
            List<double> starts = new List<double>();
            List<double> loads = new List<double>();
            foreach (Scratch scratch in project.scratches)
            {
                MarkAnalyzer analyzer = MarkAnalyzer.BuildAnalyzer(project.analysisMode, project, scratch, null);
                analyzer.Mode = project.analysisMode;
                // A scratch whose analyzer returns false adds to neither statistic, but
                // ShowResults still lists it.
                if (analyzer.Analyze())
                {
                    starts.Add(scratch.ScratchLength);
                    if (HasLoadData(scratch))
                        loads.Add(scratch.MeanNormalLoadAtStart);
                }
            }
            // For lengths 1, 2 and 3 the mean is 2. A list that is empty for either statistic
            // yields 0 for both its mean and its deviation.
            StatDescriptive.DescriptiveResult start = Describe(starts);
            StatDescriptive.DescriptiveResult load = Describe(loads);
            project.MeanStart = start.Mean;
            project.StartStandardDeviation = start.StdDev;
            project.MeanNormalLoad = load.Mean;
            project.NormalLoadStandardDeviation = load.StdDev;
            // Runs after the project fields are set, because the labels are read from the project
            // and not from the local results.
            ShowResults();
        }

        private static StatDescriptive.DescriptiveResult Describe(List<double> values)
        {
            // Returns a blank result whose Mean and StdDev are 0, so Descriptive never receives an
            // empty array and the labels show 0.000.
            if (values.Count == 0)
                return new StatDescriptive.DescriptiveResult();
            StatDescriptive.Descriptive desc = new StatDescriptive.Descriptive(values.ToArray());
            desc.Analyze();
            return desc.Result;
        }

        private static bool HasLoadData(Scratch scratch)
        {
            // Load data needs both a data object and at least one ZLoad sample. When data is null,
            // ZLoad is never read.
            return scratch.scratchData.data != null && scratch.scratchData.data.ZLoad.Count > 0;
        }

        /// <summary>
        /// Opens the scratch's processed image and region beside a chart of its data, each moving
        /// the other's cursor line.
        /// </summary>
        public ScratchImageViewer View(Scratch scratch)
        {
            ScratchImageViewer siv = new ScratchImageViewer();
            siv.displayScratch = scratch;
            siv.targetScratch = scratch;
            siv.ScratchStartOffset = project.srcImageAxialOffsetMm;
            siv.ScratchImage.Image = scratch.processedImage;
            siv.ScratchRawImage.Image = scratch.preProcessedScratchRegion;
            siv.Text = scratch.scratchName;

            ScratchDataViewer.ScratchDataViewer sdv = new ScratchDataViewer.ScratchDataViewer(true);
            // Falls back to an empty ScratchData so the chart can still open for a scratch that
            // has no recorded data.
            sdv.data = scratch.scratchData.data ?? new ScratchDataViewer.ScratchData();
            sdv.GraphTitle = scratch.scratchName;
            // Both viewers are linked to each other before the chart is built and either window is
            // shown.
            sdv.SIV = siv;
            siv.SDV = sdv;
            sdv.CreateGraphDisplay();
            sdv.Show();
            siv.Show();
            return siv;
        }

        private void ShowProject()
        {
            UpdateTitle();
            // If this changes the selection, the box's handler writes the same mode back and
            // redraws. ShowResults then redraws again.
            AnalysisModeBox.SelectedItem = project.analysisMode;
            ShowResults();
        }

        private void ShowResults()
        {
            AnalysisModeParameters parameters;
            // None analyses as Standard does, so it takes Standard's labels.
            if (!AnalysisModeDisplayParameters.AnalysisModes.TryGetValue(project.analysisMode, out parameters))
                parameters = AnalysisModeDisplayParameters.AnalysisModes[AnalysisMode.Standard];
            // Each result entry pairs a visibility flag (Key) with a caption (Value). The flag of
            // result1 is not read; only its caption is used, as the column header.
            resultColumn.Text = parameters.result1.Value;
            labelResult2.Text = parameters.result2.Value;
            labelResult3.Text = parameters.result3.Value;
            // A row's flag shows or hides its caption together with both of its values.
            labelResult2.Visible = labelMeanStart.Visible = labelMeanNormalLoad.Visible = parameters.result2.Key;
            labelResult3.Visible = labelStartStdDev.Visible = labelNormalLoadStdDev.Visible = parameters.result3.Key;
            // Values are shown to three decimals, so 2.5 is shown as "2.500".
            labelMeanStart.Text = String.Format("{0:0.000}", project.MeanStart);
            labelStartStdDev.Text = String.Format("{0:0.000}", project.StartStandardDeviation);
            labelMeanNormalLoad.Text = String.Format("{0:0.000}", project.MeanNormalLoad);
            labelNormalLoadStdDev.Text = String.Format("{0:0.000}", project.NormalLoadStandardDeviation);

            ScratchList.Items.Clear();
            foreach (Scratch scratch in project.scratches)
            {
                // -999.0 marks a scratch with no load data. Rows are added in the order of
                // project.scratches, which the double-click handler relies on.
                DataSetItem item = new DataSetItem { Name = scratch.scratchName, Distance = scratch.ScratchLength, Load = HasLoadData(scratch) ? scratch.MeanNormalLoadAtStart : -999.0 };
                ScratchList.Items.Add(new ListViewItem(item.MakeRow()));
            }
        }

        private void AnalysisModeBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            project.analysisMode = (AnalysisMode)AnalysisModeBox.SelectedItem;
            ShowResults();
        }

        private void AnalyzeButton_Click(object sender, EventArgs e)
        {
            Analyze();
        }

        private void ScratchList_DoubleClick(object sender, EventArgs e)
        {
            // The list is never sorted and allows only one selection, so the first selected index
            // is also the scratch's index in the project.
            if (ScratchList.SelectedIndices.Count > 0)
                View(project.scratches[ScratchList.SelectedIndices[0]]);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Scratch Projects (*.vsa, *.json, *.jzt, *.jgz, *.bson, *.bgz)|*.vsa;*.json;*.jzt;*.jgz;*.bson;*.bgz|All Files (*.*)|*.*";
            dlg.Title = "Open a Scratch Project";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                OpenFile(dlg.FileName);
            }
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Scratch Project (*.vsa)|*.vsa|JSON (*.json)|*.json|Gzipped JSON (*.jzt)|*.jzt|BSON (*.bson)|*.bson|Gzipped BSON (*.bgz)|*.bgz";
            dlg.Title = "Save Scratch Project As ...";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                try
                {
                    // A save failure is reported in a message box and the current project stays
                    // open.
                    SaveAs(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("The project could not be saved: " + dlg.FileName + "\r\n" + ex.Message);
                }
            }
        }

        private void loadColorProfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Color Profile (*.vcp)|*.vcp|All Files (*.*)|*.*";
            dlg.Title = "Load Color Profile";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                try
                {
                    // A failed load leaves the previous profile in place, since the assignment in
                    // LoadColorProfile never runs.
                    LoadColorProfile(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("The color profile could not be loaded: " + ex.Message);
                }
            }
        }

        private void saveColorProfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Color Profile (*.vcp)|*.vcp";
            dlg.Title = "Save Color Profile";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                SaveColorProfile(dlg.FileName);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The result column and the two result captions get no text here; ShowResults sets them
        /// from the current analysis mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.loadColorProfileToolStripMenuItem = new ToolStripMenuItem();
            this.saveColorProfileToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.label1 = new Label();
            this.AnalysisModeBox = new ComboBox();
            this.AnalyzeButton = new Button();
            this.ScratchList = new ListView();
            this.nameColumn = new ColumnHeader();
            this.resultColumn = new ColumnHeader();
            this.loadColumn = new ColumnHeader();
            this.labelResult2 = new Label();
            this.labelResult3 = new Label();
            this.labelMeanStart = new Label();
            this.labelStartStdDev = new Label();
            this.labelMeanNormalLoad = new Label();
            this.labelNormalLoadStdDev = new Label();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(460, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.openToolStripMenuItem,
                this.saveAsToolStripMenuItem,
                new ToolStripSeparator(),
                this.loadColorProfileToolStripMenuItem,
                this.saveColorProfileToolStripMenuItem,
                new ToolStripSeparator(),
                this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.O;
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // loadColorProfileToolStripMenuItem
            // 
            this.loadColorProfileToolStripMenuItem.Name = "loadColorProfileToolStripMenuItem";
            this.loadColorProfileToolStripMenuItem.Text = "Load Color Profile...";
            this.loadColorProfileToolStripMenuItem.Click += new EventHandler(this.loadColorProfileToolStripMenuItem_Click);
            // 
            // saveColorProfileToolStripMenuItem
            // 
            this.saveColorProfileToolStripMenuItem.Name = "saveColorProfileToolStripMenuItem";
            this.saveColorProfileToolStripMenuItem.Text = "Save Color Profile...";
            this.saveColorProfileToolStripMenuItem.Click += new EventHandler(this.saveColorProfileToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 35);
            this.label1.Name = "label1";
            this.label1.Text = "Analysis Mode:";
            // 
            // AnalysisModeBox
            // 
            this.AnalysisModeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.AnalysisModeBox.Location = new System.Drawing.Point(100, 32);
            this.AnalysisModeBox.Name = "AnalysisModeBox";
            this.AnalysisModeBox.Size = new System.Drawing.Size(180, 21);
            this.AnalysisModeBox.TabIndex = 1;
            this.AnalysisModeBox.SelectedIndexChanged += new EventHandler(this.AnalysisModeBox_SelectedIndexChanged);
            // 
            // AnalyzeButton
            // 
            this.AnalyzeButton.Location = new System.Drawing.Point(290, 31);
            this.AnalyzeButton.Name = "AnalyzeButton";
            this.AnalyzeButton.Size = new System.Drawing.Size(75, 23);
            this.AnalyzeButton.TabIndex = 2;
            this.AnalyzeButton.Text = "Analyze";
            this.AnalyzeButton.Click += new EventHandler(this.AnalyzeButton_Click);
            // 
            // ScratchList
            // 
            this.ScratchList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ScratchList.Columns.AddRange(new ColumnHeader[] {
                this.nameColumn,
                this.resultColumn,
                this.loadColumn});
            this.ScratchList.FullRowSelect = true;
            this.ScratchList.Location = new System.Drawing.Point(12, 62);
            this.ScratchList.MultiSelect = false;
            this.ScratchList.Name = "ScratchList";
            this.ScratchList.Size = new System.Drawing.Size(436, 230);
            this.ScratchList.TabIndex = 3;
            this.ScratchList.View = System.Windows.Forms.View.Details;
            this.ScratchList.DoubleClick += new EventHandler(this.ScratchList_DoubleClick);
            // 
            // nameColumn
            // 
            this.nameColumn.Text = "Scratch";
            this.nameColumn.Width = 180;
            // 
            // resultColumn
            // 
            this.resultColumn.Width = 120;
            // 
            // loadColumn
            // 
            this.loadColumn.Text = "Load (N)";
            this.loadColumn.Width = 120;
            // 
            // labelResult2
            // 
            this.labelResult2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelResult2.AutoSize = true;
            this.labelResult2.Location = new System.Drawing.Point(12, 302);
            this.labelResult2.Name = "labelResult2";
            // 
            // labelMeanStart
            // 
            this.labelMeanStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelMeanStart.AutoSize = true;
            this.labelMeanStart.Location = new System.Drawing.Point(195, 302);
            this.labelMeanStart.Name = "labelMeanStart";
            // 
            // labelMeanNormalLoad
            // 
            this.labelMeanNormalLoad.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelMeanNormalLoad.AutoSize = true;
            this.labelMeanNormalLoad.Location = new System.Drawing.Point(315, 302);
            this.labelMeanNormalLoad.Name = "labelMeanNormalLoad";
            // 
            // labelResult3
            // 
            this.labelResult3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelResult3.AutoSize = true;
            this.labelResult3.Location = new System.Drawing.Point(12, 324);
            this.labelResult3.Name = "labelResult3";
            // 
            // labelStartStdDev
            // 
            this.labelStartStdDev.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelStartStdDev.AutoSize = true;
            this.labelStartStdDev.Location = new System.Drawing.Point(195, 324);
            this.labelStartStdDev.Name = "labelStartStdDev";
            // 
            // labelNormalLoadStdDev
            // 
            this.labelNormalLoadStdDev.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelNormalLoadStdDev.AutoSize = true;
            this.labelNormalLoadStdDev.Location = new System.Drawing.Point(315, 324);
            this.labelNormalLoadStdDev.Name = "labelNormalLoadStdDev";
            // 
            // Controls
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 350);
            this.Controls.Add(this.labelNormalLoadStdDev);
            this.Controls.Add(this.labelStartStdDev);
            this.Controls.Add(this.labelResult3);
            this.Controls.Add(this.labelMeanNormalLoad);
            this.Controls.Add(this.labelMeanStart);
            this.Controls.Add(this.labelResult2);
            this.Controls.Add(this.ScratchList);
            this.Controls.Add(this.AnalyzeButton);
            this.Controls.Add(this.AnalysisModeBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Controls";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
