/*
 * Holds one scratch-test recording as parallel per-sample lists (time, X and Z load, X and Z
 * position, contrast), smoothed copies prefixed s and ZedGraph plot series prefixed g, and moves
 * it between text files, binary serialization and plots. LoadData sends text files to LoadCSVData,
 * which parses the labelled header and the rows or hands an older layout to LoadScratch3Data; both
 * end in CreateDataSets. CreateDataSets either plots raw samples or runs FilterData,
 * FindScratchStart and FixZPosition in that order, because the start search reads the smoothed
 * positions and the depth alignment reads the start. It then plots a window around the start in
 * mm. ScratchStart, DataPoints and PointsPerMM are shared by all these steps, and the
 * LeadInRemoved and ZPositionFixed flags keep the lead-in shift and the depth inversion from
 * running twice, including after Copy or a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Forms;
using ZedGraph;

namespace ScratchDataViewer
{
    /// <summary>
    /// Serialized through ISerializable: GetObjectData writes named keys, and the
    /// (SerializationInfo, StreamingContext) constructor reads them back according to the stored
    /// Version.
    /// </summary>
    [Serializable]
    public class ScratchData : ISerializable
    {
        /// <summary>
        /// Raw samples with one entry per data row. The loaders add to Time, XLoad, ZLoad, XPos and
        /// ZPos together, so one index names the same sample in each.
        /// </summary>
        public List<Double> Time;
        public List<Double> XLoad;
        public List<Double> ZLoad;
        public List<Double> XPos;
        public List<Double> ZPos;
        public List<Double> ZNCPos;
        /// <summary>
        /// Ratio of X load to Z load for each sample. It is filled by FixVersion2Data and by
        /// serialization, and Copy carries it over.
        /// </summary>
        public List<Double> SCoF;
        public List<Double> Contrast;
        public List<Double> PContrast;
        /// <summary>
        /// Depth index columns. They are read only from version 8 text files, and SaveCSVData
        /// writes them as 0 where a recording has none.
        /// </summary>
        public List<Double> ZPosIdx;
        public List<Double> ZNCPosIdx;
        /// <summary>
        /// Output of FilterData, indexed like the raw lists. With a positive radius, the first and
        /// last radius entries of the smoothed load, position, SCoF and contrast lists are zeros.
        /// </summary>
        public List<Double> sTime;
        public List<Double> sXLoad;
        public List<Double> sZLoad;
        public List<Double> sXPos;
        public List<Double> sZPos;
        public List<Double> sZNCPos;
        public List<Double> sSCoF;
        public List<Double> sContrast;
        public List<Double> sPContrast;
        /// <summary>
        /// Plot series rebuilt by CreateDataSets. In a windowed plot, X is mm from the scratch
        /// start. In a raw plot, X is mm, sample index or time in ms depending on TestType. Y is
        /// the matching raw sample.
        /// </summary>
        public PointPairList gTime;
        public PointPairList gXLoad;
        public PointPairList gZLoad;
        public PointPairList gXPos;
        public PointPairList gZPos;
        public PointPairList gZNCPos;
        public PointPairList gSCoF;
        public PointPairList gContrast;
        public PointPairList gPContrast;
        /// <summary>
        /// Lines that FindLineStartingWith passed over during its latest search, each followed by
        /// "\n". It is null when the first line read matched. LoadCSVData turns it into Comments.
        /// </summary>
        String TempComments;

        public int Velocity;
        public int Length;
        public int CaptureRate;
        /// <summary>
        /// Sample index where the scratch begins. While it is 0 or below, FindScratchStart searches
        /// for it; a positive value is kept as it is.
        /// </summary>
        public int ScratchStart;
        /// <summary>
        /// Set to FilterScratchStart each time CreateDataSets builds a windowed plot.
        /// </summary>
        public int DataOffset;

        /// <summary>
        /// Number of samples the scratch spans. When it is 0, CreateDataSets derives it as Length /
        /// Velocity * CaptureRate, rounded up: 10 mm at 5 mm/s and 1000 samples/s gives 2000.
        /// </summary>
        public int DataPoints;
        public int LeadInDataPoints;
        /// <summary>
        /// Samples per mm of travel, set by CreateDataSets as CaptureRate / Velocity. For example,
        /// 1000 / 5 = 200.
        /// </summary>
        public double PointsPerMM;
        private int SmoothRadius;
        /// <summary>
        /// First sample of the smoothed window: ScratchStart minus the radius when smoothing, or
        /// ScratchStart pulled back so DataPoints samples fit when not.
        /// </summary>
        private int FilterScratchStart;
        public String TimeOfTest;
        public double StartLoad;
        public String TestType;
        public double EndLoad;
        /// <summary>
        /// Version read from a text header. It is -1 for the older layout and 3 when the header has
        /// no Version line. FindScratchStart and the parsers branch on it.
        /// </summary>
        public int FileVersion;
        public double MHC;
        public String Comments;
        public double LeadIn;                     // Lead in time in ms
        public double LeadInMm;                   // Lead in time in mm
        public bool IsKatoFile;                   // This scratch was recorded with the Kato for correction
        public bool LeadInRemoved;                // FindScratchStart has taken the lead-in off the positions
        public bool ZPositionFixed;               // FixZPosition has aligned, tared and inverted ZPos
        /// <summary>
        /// Averages ZLoad over indices offset - radius to offset + radius, clipped at 0 below and
        /// at ZLoad.Count above. The sum is still divided by the full width 2 * radius + 1: offset
        /// 1 with radius 2 sums indices 0 to 3 and divides by 5.
        /// </summary>
        public double CalculateMeanAt(int offset, int radius)
        {
            int first = 0;
            if (offset - radius >= 0)
            {
                first = offset - radius;
            }
            double sum = 0.0;
            for (int j = first; (j < (offset + radius + 1)) && (j < ZLoad.Count); j++)
            {
                sum += ZLoad[j];
            }
            sum /= (radius * 2 + 1);
            return sum;
        }

        /// <summary>
        /// Converts mm to samples with PointsPerMM, truncating, and measures from the scratch
        /// start. With 200 points/mm, 2.5 mm is 500 samples after ScratchStart. FindScratchStart
        /// runs first, so on a first call it may also take the lead-in off the positions.
        /// </summary>
        public double CalculateMeanAtScratchPosition(double mmoffset, double mmradius)
        {
            FindScratchStart();
            int offset = (int)(mmoffset * PointsPerMM);
            int radius = (int)(mmradius * PointsPerMM);

            return CalculateMeanAt(offset + ScratchStart, radius);
        }
        /// <summary>
        /// Tares by index: 0 X load, 1 Z load, 2 X position, 3 Z depth, matching the header labels
        /// LoadCSVData reads into each slot.
        /// </summary>
        public double[] Tare = new double[4];

        /// <summary>
        /// Layout version for serialization. New objects start at 7, the serialization constructor
        /// takes the stored value, and GetObjectData sets it to 10.
        /// </summary>
        public int Version = 7;

        /// <summary>
        /// Every list and plot series starts empty rather than null. Loaders can then add rows at
        /// once, and the serialization constructor keeps these lists for keys a stream lacks.
        /// </summary>
        public ScratchData()
        {
            Time = new List<Double>();
            XLoad = new List<Double>();
            ZLoad = new List<Double>();
            XPos = new List<Double>();
            ZPos = new List<Double>();
            ZNCPos = new List<Double>();
            ZPosIdx = new List<Double>();
            ZNCPosIdx = new List<Double>();
            SCoF = new List<Double>();
            Contrast = new List<Double>();
            PContrast = new List<Double>();
            sTime = new List<Double>();
            sXLoad = new List<Double>();
            sZLoad = new List<Double>();
            sXPos = new List<Double>();
            sZPos = new List<Double>();
            sZNCPos = new List<Double>();
            sSCoF = new List<Double>();
            sContrast = new List<Double>();
            sPContrast = new List<Double>();

            gTime = new PointPairList();
            gXLoad = new PointPairList();
            gZLoad = new PointPairList();
            gXPos = new PointPairList();
            gZPos = new PointPairList();
            gZNCPos = new PointPairList();
            gSCoF = new PointPairList();
            gContrast = new PointPairList();
            gPContrast = new PointPairList();

            LeadInDataPoints = 0;
            SmoothRadius = 0;
            DataPoints = 0;

            IsKatoFile = false;
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// The copy's lists are new lists over the same values, and its plot series are cloned, so
        /// changing the copy's series leaves this object's alone. Plot series are cloned only when
        /// Version is above 1 and gTime is set; otherwise the copy keeps its own empty ones until
        /// CreateDataSets refills them.
        /// </summary>
        public ScratchData Copy()
        {
            ScratchData sData = new ScratchData();

            sData.LeadIn = this.LeadIn;
            sData.FileVersion = this.FileVersion;

            sData.CaptureRate = this.CaptureRate;
            sData.DataPoints = this.DataPoints;
            sData.FilterScratchStart = this.FilterScratchStart;

            if ((this.Version > 1) && (this.gTime != null))
            {
                sData.gTime = this.gTime.Clone();
                sData.gXLoad = this.gXLoad.Clone();
                sData.gXPos = this.gXPos.Clone();
                sData.gZLoad = this.gZLoad.Clone();
                sData.gZPos = this.gZPos.Clone();
                if (this.gZNCPos != null)
                    sData.gZNCPos = gZNCPos.Clone();
                sData.gContrast = this.gContrast.Clone();
                sData.gPContrast = this.gPContrast.Clone();
                if (this.gSCoF != null)
                    sData.gSCoF = this.gSCoF.Clone();
            }

            sData.Length = this.Length;
            sData.PointsPerMM = this.PointsPerMM;
            // Because ScratchStart is copied, the copy's FindScratchStart returns at once when the
            // value is positive and does not search again.
            sData.ScratchStart = this.ScratchStart;
            sData.SmoothRadius = this.SmoothRadius;
            sData.Velocity = this.Velocity;
            sData.StartLoad = this.StartLoad;
            sData.EndLoad = this.EndLoad;
            sData.TestType = this.TestType;
            // The tare array is cloned, so changing one object's tares does not change the
            // other's.
            sData.Tare = (double[])this.Tare.Clone();
            sData.MHC = this.MHC;
            sData.Comments = this.Comments;
            sData.TimeOfTest = this.TimeOfTest;
            sData.IsKatoFile = this.IsKatoFile;
            sData.LeadInRemoved = this.LeadInRemoved;
            sData.ZPositionFixed = this.ZPositionFixed;

            sData.sTime = new List<double>(this.sTime);
            sData.sXLoad = new List<double>(this.sXLoad);
            sData.sZLoad = new List<double>(this.sZLoad);
            sData.sXPos = new List<double>(this.sXPos);
            sData.sZPos = new List<double>(this.sZPos);

            if (this.sZNCPos != null)
                sData.sZNCPos = new List<double>(this.sZNCPos);

            sData.sContrast = new List<double>(this.sContrast);
            sData.sPContrast = new List<double>(this.sPContrast);

            if (this.sSCoF != null)
                sData.sSCoF = new List<double>(this.sSCoF);

            sData.Time = new List<double>(this.Time);
            sData.XLoad = new List<double>(this.XLoad);
            sData.ZLoad = new List<double>(this.ZLoad);
            sData.XPos = new List<double>(this.XPos);
            sData.ZPos = new List<double>(this.ZPos);
            sData.PContrast = new List<double>(this.PContrast);

            if (this.ZNCPos != null)
                sData.ZNCPos = new List<double>(this.ZNCPos);

            sData.Contrast = new List<double>(this.Contrast);
            sData.gContrast = this.gContrast.Clone();
            sData.gPContrast = this.gPContrast.Clone();

            // Graph series are rebuilt from the copied raw data only when there is SCoF and load
            // data to build them from; the copied flags keep the rebuild from shifting positions
            // or inverting the depth a second time.
            if ((SCoF != null) && (sData.ZLoad != null) && (sData.ZLoad.Count > 0))
            {
                sData.SCoF = new List<double>(this.SCoF);
                sData.CreateDataSets();
            }

            return sData;
        }

        /// <summary>
        /// True once at least one X load sample has been read.
        /// </summary>
        public bool DataLoaded()
        {
            if(XLoad.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Reads a serialized recording. Each block of keys is read only when the stored Version is
        /// high enough to contain it; lists a stream does not hold keep the empty ones the default
        /// constructor makes.
        /// </summary>
        public ScratchData(SerializationInfo info, StreamingContext ctxt) : this()
        {
            try
            {
                // A stream without a "Version" key makes GetValue throw. Version 1 is then
                // assumed, which skips every block that needs a higher Version.
                Version = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                Version = 1;
            }

            // These keys are read for every Version, so every stored stream must hold them.
            Velocity = (int)info.GetValue("Velocity",typeof(int));
            Length = (int)info.GetValue("Length",typeof(int));
            CaptureRate = (int)info.GetValue("CaptureRate",typeof(int));
            ScratchStart = (int)info.GetValue("ScratchStart",typeof(int));

            DataPoints = (int)info.GetValue("DataPoints",typeof(int));
            PointsPerMM = (double)info.GetValue("PointsPerMM",typeof(double));
            SmoothRadius = (int)info.GetValue("SmoothRadius",typeof(int));
            FilterScratchStart = (int)info.GetValue("FilterScratchStart", typeof(int));
            // Version 1 streams keep the default four zero tares.
            if (Version > 1)
            {
                Tare = (double [])info.GetValue("Tare", typeof(double[]));
            }
            // Streams at Version 3 or below keep the empty SCoF lists from the default
            // constructor.
            if (Version > 3)
            {
                SCoF = (List<Double>)info.GetValue("SCoF", typeof(List<Double>));
                sSCoF = (List<Double>)info.GetValue("sSCoF", typeof(List<Double>));
                gSCoF = (PointPairList)info.GetValue("gSCoF", typeof(PointPairList));
            }
            if (Version > 4)
            {
                TimeOfTest = (String)info.GetValue("TimeOfTest", typeof(String));
                StartLoad = (double)info.GetValue("StartLoad", typeof(double));
                EndLoad = (double)info.GetValue("EndLoad", typeof(double));
                FileVersion = (int)info.GetValue("FileVersion", typeof(int));
                MHC = (double)info.GetValue("MHC", typeof(double));
                Comments = (String)info.GetValue("Comments", typeof(String));
            }
            if (Version > 5)
            {
                LeadIn = (double)info.GetValue("LeadIn", typeof(double));
                FileVersion = (int)info.GetValue("FileVersion", typeof(int));
            }
            if (Version > 6)
            {
                IsKatoFile = (bool)info.GetValue("IsKatoFile", typeof(bool));
            }
            // The test type picks how CreateDataSets plots the data; streams written without it
            // leave it null.
            try
            {
                TestType = (String)info.GetValue("TestType", typeof(String));
            }
            catch
            {
            }
            // Before Version 8 there is no contrast. Fresh empty lists are made here and padded
            // with zeros at the end of this constructor.
            if (Version > 7)
            {
                Contrast = (List<Double>)info.GetValue("Contrast", typeof(List<Double>));
                gContrast = (PointPairList)info.GetValue("gContrast", typeof(PointPairList));
                sContrast = (List<Double>)info.GetValue("sContrast", typeof(List<Double>));
            }
            else
            {
                Contrast = new List<Double>();
                gContrast = new PointPairList();
                sContrast = new List<Double>();
            }
            if (Version > 8)
            {
                PContrast = (List<Double>)info.GetValue("PContrast", typeof(List<Double>));
                gPContrast = (PointPairList)info.GetValue("gPContrast", typeof(PointPairList));
                sPContrast = (List<Double>)info.GetValue("sPContrast", typeof(List<Double>));
            }
            else
            {
                PContrast = new List<Double>();
                gPContrast = new PointPairList();
                sPContrast = new List<Double>();
            }

            // The raw and smoothed load and position lists are read for every Version.
            Time = (List<Double>)info.GetValue("Time",typeof(List<Double>));
            XLoad = (List<Double>)info.GetValue("XLoad",typeof(List<Double>));
            ZLoad = (List<Double>)info.GetValue("ZLoad",typeof(List<Double>));
            XPos = (List<Double>)info.GetValue("XPos",typeof(List<Double>));
            ZPos = (List<Double>)info.GetValue("ZPos",typeof(List<Double>));
            // Streams before Version 10 leave ZNCPos empty and LeadInRemoved false.
            if (Version > 9)
            {
                ZNCPos = (List<double>)info.GetValue("ZNCPos", typeof(List<double>));
                LeadInRemoved = (bool)info.GetValue("LeadInRemoved", typeof(bool));
            }
            // A stored recording's depth was fixed when the recording was loaded.
            ZPositionFixed = true;
            sTime = (List<Double>)info.GetValue("sTime",typeof(List<Double>));
            sXLoad = (List<Double>)info.GetValue("sXLoad",typeof(List<Double>));
            sZLoad = (List<Double>)info.GetValue("sZLoad",typeof(List<Double>));
            sXPos = (List<Double>)info.GetValue("sXPos",typeof(List<Double>));
            sZPos = (List<Double>)info.GetValue("sZPos",typeof(List<Double>));
            if (Version > 9)
            {
                sZNCPos = (List<double>)info.GetValue("sZNCPos", typeof(List<double>));
            }

            // Version 1 streams keep empty plot series.
            if (Version > 1)
            {
                gTime = (PointPairList)info.GetValue("gTime",typeof(PointPairList));
                gXLoad = (PointPairList)info.GetValue("gXLoad",typeof(PointPairList));
                gZLoad = (PointPairList)info.GetValue("gZLoad",typeof(PointPairList));
                gXPos = (PointPairList)info.GetValue("gXPos",typeof(PointPairList));
                gZPos = (PointPairList)info.GetValue("gZPos",typeof(PointPairList));
            }
            if (Version > 9)
            {
                gZNCPos = (PointPairList)info.GetValue("gZNCPos", typeof(PointPairList));
            }

            // An empty Contrast or PContrast gets one zero per X load sample. This keeps per-index
            // lookups in FilterData, which requires as many values as XLoad has, and in the save
            // methods inside the list.
            if (this.Contrast.Count == 0)
            {
                for (int i = 0; i < this.XLoad.Count; i++)
                {
                    this.Contrast.Add(0.0);
                }
            }

            if (this.PContrast.Count == 0)
            {
                for (int i = 0; i < this.XLoad.Count; i++)
                {
                    this.PContrast.Add(0.0);
                }
            }
        }

        /// <summary>
        /// Always stamps Version 10, so a reload takes every branch up to "Version &gt; 9" and reads
        /// all keys written here.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // The stored Version is changed on this object as well, not only in the stream.
            Version = 10;
            info.AddValue("Version", Version);

            info.AddValue("Velocity", Velocity);
            info.AddValue("Length", Length);
            info.AddValue("CaptureRate", CaptureRate);
            info.AddValue("ScratchStart", ScratchStart);

            info.AddValue("DataPoints", DataPoints);
            info.AddValue("PointsPerMM", PointsPerMM);
            info.AddValue("SmoothRadius", SmoothRadius);
            info.AddValue("FilterScratchStart", FilterScratchStart);
            info.AddValue("Tare", Tare);
            info.AddValue("TimeOfTest", TimeOfTest);
            info.AddValue("StartLoad", StartLoad);
            info.AddValue("EndLoad", EndLoad);
            info.AddValue("FileVersion", FileVersion);
            info.AddValue("MHC", MHC);
            info.AddValue("Comments", Comments);
            info.AddValue("LeadIn", LeadIn);

            info.AddValue("Time",Time);
            info.AddValue("XLoad",XLoad);
            info.AddValue("ZLoad",ZLoad);
            info.AddValue("XPos",XPos);
            info.AddValue("ZPos",ZPos);
            info.AddValue("ZNCPos", ZNCPos);
            info.AddValue("SCoF",SCoF);
            info.AddValue("Contrast", Contrast);
            info.AddValue("PContrast", PContrast);
            info.AddValue("sTime",sTime);
            info.AddValue("sXLoad",sXLoad);
            info.AddValue("sZLoad",sZLoad);
            info.AddValue("sXPos",sXPos);
            info.AddValue("sZPos",sZPos);
            info.AddValue("sZNCPos", sZNCPos);
            info.AddValue("sSCoF",sSCoF);
            info.AddValue("sContrast", sContrast);
            info.AddValue("sPContrast", sPContrast);
            info.AddValue("gTime",gTime);
            info.AddValue("gXLoad",gXLoad);
            info.AddValue("gZLoad",gZLoad);
            info.AddValue("gXPos",gXPos);
            info.AddValue("gZPos",gZPos);
            info.AddValue("gZNCPos", gZNCPos);
            info.AddValue("gSCoF",gSCoF);
            info.AddValue("gContrast", gContrast);
            info.AddValue("gPContrast", gPContrast);
            info.AddValue("IsKatoFile", IsKatoFile);
            info.AddValue("TestType", TestType);
            info.AddValue("LeadInRemoved", LeadInRemoved);
        }

        /// <summary>
        /// Reads forward until a line begins with StartsWith (an ordinal prefix compare) and
        /// returns that line in Line. Every line it passes is appended to TempComments. Searching
        /// "MHC:" over "abc" then "MHC: 5" leaves TempComments "abc\n" and Line "MHC: 5".
        /// </summary>
        public bool FindLineStartingWith(ref StreamReader sr, String StartsWith, out String Line)
        {
            TempComments = null;
            bool Searching = true;
            Line = "";

            do
            {
                if (sr.Peek() >= 0)
                {
                    Line = sr.ReadLine();
                    // A line shorter than the prefix cannot match; a blank line adds just "\n" to
                    // TempComments.
                    if (Line.Length >= StartsWith.Length)
                    {
                        if (StartsWith == Line.Substring(0, StartsWith.Length))
                            Searching = false;
                        else
                        {
                            TempComments += Line + "\n";
                        }
                    }
                    else
                    {
                        TempComments += Line + "\n";
                    }
                }
                else
                    return false;
            } while (Searching == true);

            return true;
        }

        /// <summary>
        /// Chooses a parser by extension and shows the wait cursor while it runs. The match is
        /// case-sensitive, so ".CSV" takes neither branch and the result stays false.
        /// </summary>
        public bool LoadData(String filename)
        {
            bool Status = false;
            Cursor.Current = Cursors.WaitCursor;
            if (Path.GetExtension(filename) == ".csv" || Path.GetExtension(filename) == ".txt" || Path.GetExtension(filename) == ".sdf")
                Status = LoadCSVData(filename);
            else if (Path.GetExtension(filename) == ".xls")
                Status = LoadXLSData(filename);
            Cursor.Current = Cursors.Default;
            return Status;
        }

        public bool LoadXLSData(String filename)
        {
            return false;
        }

        /// <summary>
        /// Writes the older text layout: header labels followed by comma-separated rows. Its
        /// negative version hands a reload to LoadScratch3Data, so the rows carry the X load with
        /// its sign inverted and the Z load with its tare added back, as that parser expects.
        /// </summary>
        public bool SaveScratch3Version(String filename)
        {
            TextWriter tw = new StreamWriter(filename);

            tw.WriteLine("Time of Test: " + this.TimeOfTest);
            tw.WriteLine("Version: " + (-1).ToString());
            tw.WriteLine("Scratch Length: " + this.Length.ToString());
            tw.WriteLine("Starting Load: " + this.StartLoad.ToString());
            tw.WriteLine("Ending Load: " + this.EndLoad.ToString());
            tw.WriteLine("Scratch Velocity: " + this.Velocity.ToString());
            tw.WriteLine("ZLoad Tare Value: " + this.Tare[1].ToString());
            tw.WriteLine("MHC: " + this.MHC.ToString());
            tw.WriteLine("Scratch Start: " + this.ScratchStart.ToString());
            tw.WriteLine("Data Capture Rate (samples/s): " + this.CaptureRate.ToString());
            tw.WriteLine("X Load Tare Value: " + this.Tare[0].ToString());
            tw.WriteLine("Z Depth Tare Value: " + this.Tare[3].ToString());
            tw.WriteLine("Z NC Depth Tare Value: " + this.Tare[3].ToString());
            tw.WriteLine("X Position Tare Value: " + this.Tare[2].ToString());
            tw.WriteLine("Comments:" + this.Comments);
            tw.WriteLine("Time (s) - X Load (N) - Z Load (N) - X Pos. (mm) - Z Pos. (um) - Z Pos. NC (um)");

            // Only a whole multiple of ten samples is written: 1234 samples give 1230 rows.
            int linestoWrite = (int)Math.Floor((Decimal)(this.XLoad.Count / 10.0));
            int index = 0;

            // Fixup the X position as I misscalibrate it somewhere
            FindScratchStart();
            // Overwrites XPos in place with a straight ramp from 0 to Length over N = Length /
            // Velocity * CaptureRate samples after ScratchStart. With Length 10, Velocity 5 and
            // rate 1000, N is 2000 and sample ScratchStart + 1000 becomes 5 mm.
            for (int i = ScratchStart; i < ScratchStart + (double)this.Length / (double)this.Velocity * this.CaptureRate; i++)
            {
                this.XPos[i] = (this.Length * ((i - ScratchStart) * (1.0 / ((double)this.Length / (double)this.Velocity * this.CaptureRate))));
            }

            for (int i = 0; i < linestoWrite * 10; i++)
            {
                // Row times are rebuilt from the row index and CaptureRate, not read from Time. At
                // 1000 samples/s, row 250 is written as 0.250000.
                double time = index * (1.0 / (double)CaptureRate);
                tw.WriteLine(String.Format("{0:0.000000}", time) + "," + String.Format("{0:0.000000}", -this.XLoad[i]) + "," +
                    String.Format("{0:0.000000}", this.ZLoad[i] + this.Tare[1]) + "," + String.Format("{0:0.000000}", this.XPos[i]) + "," +
                    String.Format("{0:0.000000}", this.ZPos[i]));
                index++;
            }
            tw.Close();
            return true;
        }

        /// <summary>
        /// Writes the version 8 text format that LoadCSVData reads in its versioned branch: the
        /// test type line, then eight columns a row and a ninth for contrast when there is any.
        /// The header labels and their order must match the labels searched for there.
        /// </summary>
        public bool SaveCSVData(String filename)
        {
            // Position data counts as present if any X position is nonzero.
            bool PositionDataPresent = false;

            for (int i = 0; i < this.XPos.Count; i++)
            {
                if (this.XPos[i] != 0.0)
                {
                    PositionDataPresent = true;
                    break;
                }
            }
            // With no position data, or a negative Version, XPos is replaced in place by the same
            // 0-to-Length ramp that SaveScratch3Version writes.
            if ((this.Version < 0) || (PositionDataPresent == false))
            {
                // Fixup the X position as I misscalibrate it somewhere
                FindScratchStart();
                for (int i = ScratchStart; i < ScratchStart + (double)this.Length / (double)this.Velocity * this.CaptureRate; i++)
                {
                    this.XPos[i] = (this.Length * ((i-ScratchStart) * (1.0/((double)this.Length / (double)this.Velocity * this.CaptureRate))));
                }
            }

            TextWriter tw = new StreamWriter(filename);

            tw.WriteLine("Time of Test: " + this.TimeOfTest);
            tw.WriteLine("Version: " + 8.ToString());
            tw.WriteLine("Test Type: " + this.TestType);
            // The comments and the blank line after them sit between "Test Type:" and "Start
            // Load:". On reload, LoadCSVData collects them there into TempComments and trims them
            // into Comments.
            tw.WriteLine(this.Comments + "\r\n");
            tw.WriteLine("Start Load: " + this.StartLoad.ToString());
            tw.WriteLine("End Load: " + this.EndLoad.ToString());
            tw.WriteLine("MHC: " + this.MHC.ToString());
            tw.WriteLine("Scratch Start: " + this.ScratchStart.ToString());
            tw.WriteLine("Scratch Rate (mm/s): " + this.Velocity.ToString());
            tw.WriteLine("Scratch Length (mm): " + this.Length.ToString());
            tw.WriteLine("Lead In (ms): " + this.LeadIn.ToString());
            tw.WriteLine("Data Capture Rate (samples/s): " + this.CaptureRate.ToString());
            tw.WriteLine("X Load Tare Value: " + this.Tare[0].ToString());
            tw.WriteLine("Z Load Tare Value: " + this.Tare[1].ToString());
            tw.WriteLine("Z Depth Tare Value: " + this.Tare[3].ToString());
            tw.WriteLine("X Position Tare Value: " + this.Tare[2].ToString());
            // LoadCSVData finds this header by prefix for version 8. The optional ", Contrast"
            // suffix does not stop the match, and the leading blank line goes into TempComments.
            tw.WriteLine("\r\nTime (s),X Load (N),Z Load (N),X Pos. (mm),Z Pos. (um),NC Z Pos. (um), Z Pos Idx, NC Z Pos Idx" + (this.Contrast.Count > 0 ? ", Contrast" : ""));

            // As in SaveScratch3Version, rows stop at a whole multiple of ten, for example 1230
            // rows for 1234 samples.
            int linestoWrite = (int)Math.Floor((Decimal)(this.XLoad.Count / 10.0));
            int index = 0;

            for (int i = 0; i < linestoWrite * 10; i++)
            {
                double time = index * (1.0 / (double)CaptureRate);
                // A reload runs FixZPosition on the depth column, so a depth it has already
                // inverted is written with the sign it was recorded in. NC depth and the two index
                // columns come from their own lists, 0 where a recording has none; contrast
                // follows them as a ninth column.
                string depthColumns = "," + String.Format("{0:0.000000}", i < this.ZNCPos.Count ? this.ZNCPos[i] : 0.0) + "," +
                    String.Format("{0:0.000000}", i < this.ZPosIdx.Count ? this.ZPosIdx[i] : 0.0) + "," +
                    String.Format("{0:0.000000}", i < this.ZNCPosIdx.Count ? this.ZNCPosIdx[i] : 0.0);
                // When any contrast exists, Contrast must hold a value for every written row,
                // because it is read by the same index as the loads.
                if (this.Contrast.Count > 0)
                {
                    tw.WriteLine(String.Format("{0:0.000000}", time) + "," + String.Format("{0:0.000000}", this.XLoad[i]) + "," +
                        String.Format("{0:0.000000}", this.ZLoad[i]) + "," + String.Format("{0:0.000000}", this.XPos[i]) + "," +
                        String.Format("{0:0.000000}", this.ZPositionFixed ? -this.ZPos[i] : this.ZPos[i]) + depthColumns + "," + String.Format("{0:0.000000}", this.Contrast [i]));
                }
                else
                {
                    tw.WriteLine(String.Format("{0:0.000000}", time) + "," + String.Format("{0:0.000000}", this.XLoad[i]) + "," +
                        String.Format("{0:0.000000}", this.ZLoad[i]) + "," + String.Format("{0:0.000000}", this.XPos[i]) + "," +
                        String.Format("{0:0.000000}", this.ZPositionFixed ? -this.ZPos[i] : this.ZPos[i]) + depthColumns);
                }
                index++;
            }
            tw.Close();
            return true;
        }

        /// <summary>
        /// Parses the older layout in a fixed label order, because FindLineStartingWith only reads
        /// forward; a missing label returns false with whatever was set so far. Each Substring
        /// offset skips its label and the space after it, and the Trim calls drop spaces and
        /// trailing commas.
        /// </summary>
        public bool LoadScratch3Data(StreamReader sr)
        {
            String Line;

            // A FileVersion of -1 makes FindScratchStart use its X-load threshold search for this
            // data.
            FileVersion = -1;

            if (FindLineStartingWith(ref sr,"Scratch Length:", out Line) == false)
                return false;
            // The length is taken as its absolute value, so a negative header length becomes
            // positive.
            this.Length = Math.Abs(Convert.ToInt32(Line.Substring(16, Line.Length - 16).Trim().Trim(new[]{','})));

            if (FindLineStartingWith(ref sr, "Starting Load:", out Line) == false)
                return false;
            this.StartLoad = Convert.ToDouble(Line.Substring (14,Line.Length-14).Trim().Trim(new[]{','}));

            if (FindLineStartingWith(ref sr, "Ending Load:", out Line) == false)
                return false;
            this.EndLoad = Convert.ToDouble(Line.Substring(12, Line.Length - 12).Trim().Trim(new[]{','}));

            if (FindLineStartingWith(ref sr, "Scratch Velocity:", out Line) == false)
                return false;
            this.Velocity = Convert.ToInt32(Line.Substring(17, Line.Length - 17).Trim().Trim(new[]{','}));

            if (FindLineStartingWith(ref sr, "ZLoad Tare Value:", out Line) == false)
                return false;
            // This layout stores only the Z load tare. The other tares are zeroed, and the capture
            // rate and MHC are set to fixed values.
            this.Tare[0] = 0.0;
            this.Tare[1] = Convert.ToDouble(Line.Substring(18, Line.Length - 18).Trim().Trim(new[]{','}));
            this.Tare[2] = 0.0;
            this.Tare[3] = 0.0;
            this.CaptureRate = 1000;
            this.MHC = 185.0;

            if (FindLineStartingWith(ref sr, "Comments:", out Line) == false)
                return false;
            sr.ReadLine(); // Skip the blank line

            char[] delimiters = { '\t', ',' };
            
            // Rows are split on tabs or commas, and rows with fewer than three fields are skipped.
            // The X load is stored with its sign inverted, and positions are filled with 0, so
            // SaveCSVData will later write a ramp for X.
            while (sr.Peek() >= 0)
            {
                Line = sr.ReadLine();
                string[] strings = Line.Split(delimiters);
                if (strings.Length >= 3)
                {
                    this.Time.Add(Convert.ToDouble(strings[0]));
                    this.XLoad.Add(-1.0*Convert.ToDouble(strings[1]));
                    this.ZLoad.Add(Convert.ToDouble(strings[2]));
                    this.XPos.Add(0.0);
                    this.ZPos.Add (0.0);
                }
            }
            // The Z load tare is taken off every sample: with a tare of 0.5, a row value of 2.5 is
            // stored as 2.0.
            for (int i = 0; i < XLoad.Count; i++)
            {
                ZLoad[i] = ZLoad[i] - Tare[1];
            }
            CreateDataSets();
            return true;
        }

        /// <summary>
        /// Returns false, without a message, when the file does not exist or the parse fails. An
        /// error inside the parsing block is shown in a message box.
        /// </summary>
        public bool LoadCSVData(String filename)
        {
            if (File.Exists(filename))
            {
                FileStream fileStream;
                StreamReader sr;
                try
                {
                    fileStream = File.OpenRead(filename);
                    sr = new StreamReader(fileStream);
                }
                catch
                {
                    MessageBox.Show("File could not be opened.");
                    return false;
                }

                // Parse errors inside are shown to the user and the method returns false, as do
                // errors outside the inner block. The reader open at the end is closed either way.
                try
                {
                    try
                    {
                        String Line;

                        Line = sr.ReadLine();
                        // A file whose first line starts "Sample ID:" goes to the older parser on
                        // the same reader, from its second line on. An empty file, or a first line
                        // shorter than ten characters, throws here and ends in the inner catch
                        // with a message.
                        if (Line.Substring(0, 10) == "Sample ID:")
                            return LoadScratch3Data(sr);
                        // The file is reopened so the header search starts again at the first
                        // line, which may itself be "Time of Test:".
                        sr.Close();
                        fileStream.Close();

                        try
                        {
                            fileStream = File.OpenRead(filename);
                            sr = new StreamReader(fileStream);
                        }
                        catch
                        {
                            MessageBox.Show("File could not be opened.");
                            return false;
                        }

                        if (FindLineStartingWith(ref sr, "Time of Test:", out Line) == false)
                            return false;
                        // The 13-character label "Time of Test:" is cut off, leaving the timestamp
                        // text.
                        this.TimeOfTest = Line.Substring(13, Line.Length - 13).Trim().Trim(new[]{','});

                       Line = sr.ReadLine();
                       // The Version line has to come directly after "Time of Test:". It must be
                       // longer than nine characters and begin with "Version:".
                       if (Line.Length > 9 &&  "Version:" == Line.Substring(0, 8).Trim().Trim(new[]{','}))
                        {
                            this.FileVersion = Convert.ToInt32(Line.Substring(8, Line.Length - 8).Trim().Trim(new[]{','}));

                            // A negative version is the layout SaveScratch3Version writes, and the
                            // older parser carries on from the next line.
                            if(this.FileVersion < 0)
                                return LoadScratch3Data(sr);

                            // Only versions above 6 have a "Test Type:" line. Versions 6 and below
                            // are treated as "Scratch", which makes CreateDataSets build the
                            // windowed plot.
                            if(this.FileVersion > 6)
                            {
                                if (FindLineStartingWith(ref sr, "Test Type:", out Line) == false)
                                    return false;
                            }
                            this.TestType = this.FileVersion <= 6 ? "Scratch" : Line.Substring(11, Line.Length - 11).Trim().Trim(new[]{','});
                            if (FindLineStartingWith(ref sr, "Start Load:", out Line) == false)
                                return false;
                            // The lines skipped on the way to "Start Load:" become Comments,
                            // trimmed of surrounding whitespace.
                            if (TempComments != null)
                                Comments = TempComments.Trim();
                            this.StartLoad = Convert.ToDouble(Line.Substring(11, Line.Length - 11).Trim().Trim(new[]{','}));

                            if (FindLineStartingWith(ref sr, "End Load:", out Line) == false)
                                return false;
                            this.EndLoad = Convert.ToDouble(Line.Substring(9, Line.Length - 9).Trim().Trim(new[]{','}));

                            if (FindLineStartingWith(ref sr, "MHC:", out Line) == false)
                                return false;
                            this.MHC = Convert.ToDouble(Line.Substring(4, Line.Length - 4).Trim().Trim(new[]{','}));

                            if (FindLineStartingWith(ref sr, "Scratch Start:", out Line) == false)
                                return false;
                            this.ScratchStart = Convert.ToInt32(Line.Substring(14, Line.Length - 14).Trim().Trim(new[]{','}));
                        }
                        else
                        {
                            // Without a Version line, the file is treated as version 3 with zero
                            // loads and MHC. The line already read is dropped, and the next search
                            // continues after it.
                            this.FileVersion = 3;
                            this.StartLoad = 0;
                            this.EndLoad = 0;
                            this.MHC = 0;
                        }
                        if (FindLineStartingWith(ref sr, "Scratch Rate (mm/s):", out Line) == false)
                            return false;
                        // For versions below 4, including files without a Version line, Comments
                        // come from the lines skipped before "Scratch Rate (mm/s):".
                        if (4 > this.FileVersion)
                            if(TempComments != null)
                            Comments = TempComments.Trim();
                        // Velocity is parsed as a double and truncated, so "5.7" becomes 5.
                        this.Velocity = (int)Convert.ToDouble(Line.Substring(20, Line.Length - 20).Trim().Trim(new[]{','}));

                        if(FindLineStartingWith(ref sr, "Scratch Length (mm):", out Line)==false)
                            return false;
                        this.Length = (int)Convert.ToDouble(Line.Substring(20, Line.Length - 20).Trim().Trim(new[]{','}));
                        // Only versions above 5 carry the lead-in line. Older files keep LeadIn at
                        // 0, so FindScratchStart shifts positions by nothing.
                        if (FileVersion > 5)
                        {
                            if (FindLineStartingWith(ref sr, "Lead In (ms):", out Line) == false)
                                return false;
                            this.LeadIn = Convert.ToDouble(Line.Substring(13, Line.Length - 13).Trim().Trim(new[] { ',' }));
                        }

                        if (FindLineStartingWith(ref sr, "Data Capture Rate (samples/s):", out Line) == false)
                            return false;
                        this.CaptureRate = (int)Convert.ToDouble(Line.Substring(31, Line.Length - 31).Trim().Trim(new[]{','}));

                        if (FindLineStartingWith(ref sr, "X Load Tare Value:", out Line) == false)
                            return false;
                        // Header tares go into fixed slots: X load 0, Z load 1, Z depth 3, X
                        // position 2.
                        this.Tare[0] = Convert.ToDouble(Line.Substring(19, Line.Length - 19).Trim().Trim(new[] { ',' }));

                        if (FindLineStartingWith(ref sr, "Z Load Tare Value:", out Line) == false)
                            return false;
                        this.Tare[1] = Convert.ToDouble(Line.Substring(19, Line.Length - 19).Trim().Trim(new[] { ',' }));

                        if (FindLineStartingWith(ref sr, "Z Depth Tare Value:", out Line) == false)
                            return false;
                        this.Tare[3] = Convert.ToDouble(Line.Substring(20, Line.Length - 20).Trim().Trim(new[] { ',' }));

                        if (FindLineStartingWith(ref sr, "X Position Tare Value:", out Line) == false)
                            return false;
                        this.Tare[2] = Convert.ToDouble(Line.Substring(23, Line.Length - 23).Trim().Trim(new[] { ',' }));

                        // Versions below 8 look for the five-column header prefix. Version 8 looks
                        // for the eight-column one written by SaveCSVData.
                        if (FileVersion < 8)
                        {
                            if (FindLineStartingWith(ref sr, "Time (s) - X Load (N) - Z Load (N) - X Pos. (mm) - Z Pos. (um)", out Line) == false)
                                return false;
                        }
                        else if (FindLineStartingWith(ref sr, "Time (s),X Load (N),Z Load (N),X Pos. (mm),Z Pos. (um),NC Z Pos. (um), Z Pos Idx, NC Z Pos Idx", out Line) == false)
                            return false;

                        char[] delimiters = { '\t', ',' };
                        while (sr.Peek() >= 0)
                        {
                            // Rows are split on tabs or commas. Rows with fewer than five fields,
                            // such as blank lines, are skipped.
                            string[] strings = sr.ReadLine().Split(delimiters);
                            if (strings.Length >= 5)
                            {
                                this.Time.Add(Convert.ToDouble(strings[0]));
                                this.XLoad.Add(Convert.ToDouble(strings[1]));
                                this.ZLoad.Add(Convert.ToDouble(strings[2]));
                                this.XPos.Add(Convert.ToDouble(strings[3]));
                                this.ZPos.Add(Convert.ToDouble(strings[4]));
                                // Older files may lack the sixth column. A 0 is added then, so
                                // ZNCPos keeps one value per sample.
                                if (FileVersion < 8)
                                {
                                    if (strings.Length >= 6)
                                        this.ZNCPos.Add(Convert.ToDouble(strings[5]));
                                    else
                                        this.ZNCPos.Add(0.0);
                                }
                                else
                                {
                                    // Version 8 rows must have at least eight fields. A row with
                                    // five to seven fields throws and ends the load through the
                                    // inner catch.
                                    this.ZNCPos.Add(Convert.ToDouble(strings[5]));
                                    this.ZPosIdx.Add(Convert.ToDouble(strings[6]));
                                    this.ZNCPosIdx.Add(Convert.ToDouble(strings[7]));
                                    // SaveCSVData writes contrast, when there is any, as a ninth column.
                                    if (strings.Length >= 9)
                                        this.Contrast.Add(Convert.ToDouble(strings[8]));
                                }
                            }
                        }
                        // Runs only after every row is read. On a freshly loaded object
                        // ZPositionFixed is false, so the depth is aligned and inverted here.
                        CreateDataSets();
                    }
                    catch (Exception e)
                    {
                        // Let the user know what went wrong.
                        MessageBox.Show(e.ToString());
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                    return false;
                }
                finally
                {
                    // Closes whichever reader is open when the method leaves, including on early
                    // returns and the hand-off to LoadScratch3Data.
                    sr.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Sets ScratchStart by one of three rules: 0 for Kato recordings, an X-load threshold for
        /// the older layout, or a quarter-length search over the smoothed X positions. The last
        /// rule reads sXPos, so FilterData must have run first.
        /// </summary>
        public void FindScratchStart()
        {
            double XForceThreshold;

            int i;
            int count;

            // A start already found is kept. The search, and any lead-in shift with it, runs only
            // while ScratchStart is 0 or below.
            if (ScratchStart > 0) return;

            if (this.IsKatoFile)
            {
                this.ScratchStart = 0;
            }
            else if (this.FileVersion < 0)
            {
                // The threshold is twice the largest absolute X load among the first 75 samples.
                // The start is the third sample from index 75 to 499 above it; the count is not
                // reset, so the samples need not be consecutive. A baseline maximum of 0.1 gives a
                // threshold of 0.2, and samples 120, 121 and 130 above it set the start to 130. At
                // least 500 samples are read unless the start is found sooner, and none found
                // leaves ScratchStart unchanged.
                XForceThreshold = 0;
                for (i = 0; i < 75; i++)
                    XForceThreshold = Math.Max(Math.Abs(XLoad[i]), XForceThreshold);
                XForceThreshold = XForceThreshold * 2.0;
                count = 0;
                for (i = 75; i < 500; i++)
                {
                    if (Math.Abs(XLoad[i]) > XForceThreshold)
                        count++;
                    if (count > 2)
                    {
                        this.ScratchStart = i;
                        return;
                    }
                }
            }
            else
            {
                int QuarterIndex;
                double QuarterLength;

                // Converts the lead-in from ms to mm: 200 ms at 5 mm/s is 1 mm.
                LeadInMm = (LeadIn / 1000.0 * Velocity);
                // The header Length is checked and the lead-in taken off the positions once only;
                // a search run again, as when ScratchStart stayed 0, starts from the shifted
                // positions.
                if (!LeadInRemoved)
                {
                    // The measured travel starts at 0 and accepts a new maximum only when it lies
                    // within 0.5 mm of the current one. It therefore grows through the smooth ramp
                    // and ignores single jumps.
                    double XLength = 0.0;
                    for (int i2 = 0; i2 < sXPos.Count; i2++)
                    {
                        if ((Math.Abs(XLength - Math.Abs(sXPos[i2])) < 0.5) && (Math.Abs(sXPos[i2]) > XLength))
                            XLength = Math.Abs(sXPos[i2]);
                    }
                    // The travel without the lead-in is rounded to the nearest 5 mm: 11.2 mm with
                    // a 1 mm lead-in gives 10.2, which becomes 10. Math.Round rounds midpoints to
                    // even, so 12.5 also gives 10.
                    XLength = Math.Round((XLength - LeadInMm) / 5.0) * 5.0;

                    // The header Length is replaced only when it is more than 2 mm from the measured
                    // travel, which already has the lead-in taken off.
                    if (Math.Abs(XLength - Length) > 2.0)
                    {
                        Length = (int)XLength;
                    }
                    // All three position series are made positive and shifted by the lead-in in
                    // place.
                    for (int i2 = 0; i2 < sXPos.Count; i2++)
                        sXPos[i2] = Math.Abs(sXPos[i2]) - LeadInMm;
                    for (int i2 = 0; i2 < gXPos.Count; i2++)
                        gXPos[i2] = new PointPair(gXPos[i2].X, Math.Abs(gXPos[i2].Y) - LeadInMm);
                    for (int i2 = 0; i2 < XPos.Count; i2++)
                        XPos[i2] = Math.Abs(XPos[i2]) - LeadInMm;
                    LeadInRemoved = true;
                }
                // Finds the first smoothed sample at or past a quarter of Length and steps back a
                // quarter of DataPoints, assuming steady speed. With Length 10 the target is 2.5
                // mm; found at index 1500 with DataPoints 2000, the start is 1000.
                QuarterLength = Length / 4.0;
                QuarterIndex = 0;
                for (int i2 = 0; i2 < sXPos.Count; i2++)
                {
                    if (sXPos[i2] >= QuarterLength)
                    {
                        QuarterIndex = i2;
                        break;
                    }
                }
                // When three quarters of the scratch would not fit after the quarter point, the
                // start falls back to 0.
                if ((QuarterIndex + DataPoints * 0.75) > sXPos.Count)
                {
                    this.ScratchStart = 0;
                }
                else
                {
                    this.ScratchStart = QuarterIndex - DataPoints / 4;
                }
            }

        }

        /// <summary>
        /// Builds the smoothed series. A positive radius gives a weighted moving average, and 0 or
        /// less copies the raw series. It returns 10% of DataPoints, truncated (200 for 2000),
        /// which CreateDataSets uses as the margin before the start.
        /// </summary>
        public int FilterData(String filter, int radius)
        {
            double avgXLoad = 0, avgZLoad=0, avgXPos=0, avgZPos=0, avgContrast=0, avgPContrast=0;
            if (radius > 0)
            {
                this.SmoothRadius = radius;
                this.FilterScratchStart = this.ScratchStart - radius;

                this.sXLoad = new List<Double>();

                // The normalizer is the sum of the squared triangular weights: 2 * (1² + … + r²) +
                // (r + 1)². For r = 2 the weights 1, 2, 3, 2, 1 square to 1, 4, 9, 4, 1, a total
                // of 19.
                int sum = radius;
                sum = (sum * (sum + 1) * ((sum * 2) + 1)) / 6;
                sum = sum * 2 + (radius + 1) * (radius + 1);

                this.sXLoad.Clear();
                this.sZLoad.Clear();
                this.sXPos.Clear();
                this.sZPos.Clear();
                this.sSCoF.Clear();
                this.sZNCPos.Clear();
                this.sContrast.Clear();
                this.sPContrast.Clear();

                // Leading zeros keep each smoothed value at the same index as its centre sample in
                // the raw lists.
                for (int i = 0; i < radius; i++)
                {
                    this.sXLoad.Add(0);
                    this.sZLoad.Add(0);
                    this.sXPos.Add(0);
                    this.sZPos.Add(0);
                    this.sSCoF.Add(0);
                    this.sContrast.Add(0);
                    this.sPContrast.Add(0);
                    this.sZNCPos.Add(0);
                }

                for (int i = radius; i < this.XLoad.Count - radius; i++)
                {
                    avgXLoad = 0;
                    avgZLoad = 0;
                    avgXPos = 0;
                    avgZPos = 0;
                    avgContrast = 0;
                    avgPContrast = 0;
                    for (int Idx = -radius; Idx < radius + 1; Idx++)
                    {
                        // The weight falls from radius + 1 at the centre to 1 at the edges and is
                        // applied squared, so samples near the centre count most.
                        int weight = radius - Math.Abs(Idx) + 1;
                        avgXLoad += (this.XLoad[i + Idx]) * weight * weight/ sum;
                        avgZLoad += (this.ZLoad[i + Idx]) * weight * weight/ sum;
                        avgXPos += (this.XPos[i + Idx]) * weight * weight/ sum;
                        avgZPos += (this.ZPos[i + Idx]) * weight * weight/ sum;
                        // Contrast is averaged only when it has a value for every X load sample;
                        // otherwise the smoothed contrast is all zeros.
                        if(this.Contrast.Count >= this.XLoad.Count)
                            avgContrast += (this.Contrast[i + Idx]) * weight * weight/ sum;
                        if (this.PContrast.Count >= this.XLoad.Count)
                            avgPContrast += (this.PContrast[i + Idx]) * weight * weight/ sum;
                    }
                    this.sXLoad.Add(avgXLoad);
                    this.sZLoad.Add(avgZLoad);
                    this.sXPos.Add(avgXPos);
                    this.sZPos.Add(avgZPos);
                    // The smoothed friction coefficient is the ratio of the two smoothed loads. A
                    // zero Z load gives an infinity or NaN, as double division does.
                    this.sSCoF.Add(avgXLoad / avgZLoad);
                    this.sContrast.Add(avgContrast);
                    this.sPContrast.Add(avgPContrast);
                }

                for (int i = 0; i < radius; i++)
                {
                    this.sXLoad.Add(0);
                    this.sZLoad.Add(0);
                    this.sXPos.Add(0);
                    this.sZPos.Add(0);
                    this.sSCoF.Add(0);
                    this.sContrast.Add(0);
                    this.sPContrast.Add(0);
                }
            }
            else
            {
                // With no smoothing, the window start is pulled back so DataPoints samples fit:
                // with 3000 samples, DataPoints 2000 and a start of 1500, it becomes 1000.
                this.FilterScratchStart = this.ScratchStart;
                if (this.FilterScratchStart + this.DataPoints > this.XLoad.Count)
                    this.FilterScratchStart = this.XLoad.Count - this.DataPoints;

                this.sXLoad = new List<Double>(this.XLoad);
                this.sZLoad = new List<Double>(this.ZLoad);
                this.sXPos = new List<Double>(this.XPos);
                this.sZPos = new List<Double>(this.ZPos);
                this.sSCoF = new List<Double>();
                this.sContrast = new List<Double>();
                this.sPContrast = new List<Double>();

                for (int i = 0; i < this.XLoad.Count; i++)
                {
                    this.sSCoF.Add(this.XLoad[i] / this.ZLoad[i]);
                }
            }
            return (int)(this.DataPoints * 0.10);
        }

        /// <summary>
        /// Recomputes sSCoF and gSCoF from the plotted loads point by point, keeping each X value.
        /// gZLoad needs at least as many points as gXLoad. SCoF is appended to rather than cleared,
        /// so each call adds another XLoad.Count ratios.
        /// </summary>
        public void FixVersion2Data()
        {
            sSCoF.Clear();
            gSCoF.Clear();

            for (int i = 0; i < gXLoad.Count; i++)
            {
                sSCoF.Add(gXLoad[i].Y / gZLoad[i].Y);
                gSCoF.Add(new PointPair(gXLoad[i].X, sSCoF[i]));
            }
            for (int i = 0; i < this.XLoad.Count; i++)
            {
                SCoF.Add(XLoad[i] / ZLoad[i]);
            }
        }

        /// <summary>
        /// Returns a measure of depth change: the absolute difference between 10-sample running
        /// means taken ten samples apart. A flat depth gives exactly 0. Below 100 samples the ZPos
        /// list itself is returned.
        /// </summary>
        public List<Double> ZDerivative()
        {
            if (ZPos.Count < 100)
                return ZPos;

            List<Double> means = new List<Double>();
            double mean = 0;
            int i = 0;
            while ((i < 10) && (i < ZPos.Count))
            {
                i++;
                mean += ZPos[i] / 10;
            }
           
            // means gets one entry for each index from 10 to the end, so it has ten fewer entries
            // than ZPos.
            for (int j = 10; j < ZPos.Count(); j++)
            {
                means.Add(mean);
                mean += (ZPos[j] - ZPos[j - 10])/10;
            }
            // Do twice as sometimes you have a double ramp and that's just wrong.
            List<Double> changes = new List<Double>();
            // changes is ten shorter again, 20 fewer than ZPos in all: 1000 samples give 980
            // values. FixZPosition adds 20 back for this reason.
            for (int j = 10; j < means.Count(); j++)
            {
                changes.Add(Math.Abs(means[j] - means[j - 10]));
            }

            return changes;
        }

        /// <summary>
        /// Returns count zeros; a count of 0 or less gives an empty list.
        /// </summary>
        public List<Double> GenerateList (int count)
        {
             List<Double> zeros = new List<Double>();
            int i = 0;
            while (i < count)
            {
                i++;
                zeros.Add(0.0);
            }
            return zeros;
        }

        /// <summary>
        /// Shifts a list right for a positive shift or left for a negative one, filling with zeros
        /// so the length stays the same. Shifts of less than 100 either way return the list as is.
        /// </summary>
        public List<Double> ShiftList(List<Double> list, int shift)
        {
            if (Math.Abs(shift) < 100)
                return list;
            List<Double> kept;
            List<Double> shifted;
            if (shift < 0)
            {
                // A negative shift drops the first -shift values and appends as many zeros. For
                // example, 1000 values shifted by -150 keep values 150 to 999 and then 150 zeros.
                // A shift larger than the list makes GetRange throw.
                kept = list.GetRange(-shift, list.Count() + shift);
                kept.AddRange(GenerateList(-shift));
                return kept;
            }
            // A positive shift puts shift zeros in front of the first Count - shift values. Both
            // branches return a new list.
            kept = list.GetRange(0, list.Count() - shift);
            shifted = GenerateList(shift);
            shifted.AddRange(kept);
            return shifted;
        }

        /// <summary>
        /// Aligns the depth series to the first stable Z point near the scratch start, tares it to
        /// the mean of the 20 samples before the start, then inverts its sign. It does so once:
        /// rebuilding the plots later leaves the fixed series as it is.
        /// </summary>
        public void FixZPosition()
        {
            // Returns at once once the depth has been aligned and inverted, which is what keeps a
            // later CreateDataSets from inverting it back.
            if (Version > 10000 || ZPositionFixed)
                return;
            List<Double> zDerivative = ZDerivative();

            int stableZPointsBeforeStart  = 0;
            // Scans zDerivative from DataPoints/5 after the start down to just above DataPoints/5
            // before it, and not below 0, for a run of zero change. The run must be DataPoints/40
            // long or 25, whichever is shorter. For DataPoints 2000 and start 1000, the scan goes
            // from 1400 down to 601 and needs 25 points. zDerivative must reach index ScratchStart
            // + DataPoints/5.
            int ZShutter = this.ScratchStart + this.DataPoints / 5;
            for (; ZShutter > this.ScratchStart - this.DataPoints / 5 && ZShutter >= 0; ZShutter--)
            {
                if (zDerivative[ZShutter] == 0)
                    stableZPointsBeforeStart++;
                else
                    stableZPointsBeforeStart = 0;
                if ((stableZPointsBeforeStart >= DataPoints/40) || (stableZPointsBeforeStart >= 25))
                    break;
            }
            // The +20 matches the 20 samples that ZDerivative drops, converting a zDerivative index
            // back to a ZPos index.
            int firstStableZPoint = (ZShutter + stableZPointsBeforeStart + 20);
            // When the loop breaks, ZShutter is the lowest index of the run. A run from 1050 down
            // to 1026 gives 1026 + 25 + 20 = 1071 and a shift of -71, which ShiftList ignores as
            // under 100. A run ending at 826 gives a shift of +129 and moves the depth right by
            // 129 samples.
            int shift = this.ScratchStart - firstStableZPoint;

            this.ZPos = ShiftList(this.ZPos, shift);
            double zTare = 0;
            // The loop adds ZPos[ScratchStart - 19] through ZPos[ScratchStart] before dividing by
            // 20. When ScratchStart is below 20 the loop does not run and the tare is 0.
            int zIdx = this.ScratchStart - 20;
            while (zIdx < this.ScratchStart && zIdx >= 0)
            {
                zIdx++;
                zTare += this.ZPos[zIdx];
            }
            zTare = zTare / 20;
            // The tare is subtracted first and the sign inverted after, so a sample 3 above the
            // tare ends as -3.
            for (int i = 0; i < this.ZPos.Count(); i++)
            {
                this.ZPos[i] = this.ZPos[i] - zTare;
            }
            for (int i = 0; i < this.ZPos.Count(); i++)
            {
                this.ZPos[i] = -this.ZPos[i];
            }
            ZPositionFixed = true;
        }

        public void CreateDataSets()
        {
            // A DataPoints of 0 is derived from the header: 10 mm at 5 mm/s and 1000 samples/s
            // gives 2000.
            if (this.DataPoints == 0)
            {
                this.DataPoints = (int)Math.Ceiling((double)this.Length / (double)this.Velocity * (double)this.CaptureRate);
            }
            this.PointsPerMM = (double)this.CaptureRate / (double)this.Velocity;

            // The smoothing radius is a twentieth of DataPoints, capped at 50: 2000 points give
            // 50, and 600 give 30.
            int filterRadius = Math.Min(50, this.DataPoints / 20);
            int i;
            double time;
            // A raw plot is built when the recording is shorter than DataPoints, or when TestType
            // is anything but "Scratch" or "Constant-Depth", null included; && binds before ||.
            // This path does no smoothing and no start search, but still aligns the depth around
            // the current ScratchStart.
            if(this.DataPoints > this.XLoad.Count || (this.TestType != "Scratch") && (this.TestType != "Constant-Depth"))
            {
                FixZPosition();
                this.gXLoad.Clear();
                this.gZLoad.Clear();
                this.gXPos.Clear();
                this.gZPos.Clear();
                this.gZNCPos.Clear();
                this.gSCoF.Clear();
                this.gContrast.Clear();
                this.gPContrast.Clear();
                for (i = 0; i < XLoad.Count; i++)
                {
                    // X is mm from the first sample for the two scratch types and the sample index
                    // otherwise. "Fake-Scratch" uses the recorded time in ms, so Time must have an
                    // entry for each X load sample.
                    time = TestType == "Scratch" || (TestType == "Constant-Depth") ? i / PointsPerMM : i;
                    if (TestType == "Fake-Scratch")
                        time = Time[i]*1000.0;
                    if (this.XLoad.Count > i)
                        this.gXLoad.Add(time, this.XLoad[i]);
                    if (this.ZLoad.Count > i)
                        this.gZLoad.Add(time, this.ZLoad[i]);
                    if (this.XPos.Count > i)
                        this.gXPos.Add(time, this.XPos[i]);
                    if (this.ZPos.Count > i)
                        this.gZPos.Add(time, this.ZPos[i]);
                    if ((this.ZNCPos != null) && (this.ZNCPos.Count > i))
                        this.gZNCPos.Add(time, this.ZNCPos[i]);
                    if ((this.XLoad.Count > i) && (this.ZLoad.Count > i))
                        this.gSCoF.Add(time, this.XLoad[i] / this.ZLoad[i]);
                    if(this.Contrast.Count > i)
                        this.gContrast.Add(time, this.Contrast[i]);
                    if (this.PContrast.Count > i)
                        this.gPContrast.Add(time, this.PContrast[i]);
                }
                return;
            }

            // The order matters: FilterData fills sXPos for the quarter-length search, and
            // FixZPosition needs the start that search sets.
            int margin = FilterData("Mean", filterRadius);
            FindScratchStart();
            // Depth is aligned only when there are depth samples to align.
            if (this.ZPos != null && this.ZPos.Count>0)
            {
                FixZPosition();
            }
            // margin is 10% of DataPoints plotted before the scratch start. first skips indices that
            // would fall below 0.
            DataOffset = FilterScratchStart;
            int first = 0;
            // first skips plot indices that would land before sample 0. With a start of 100 and a
            // margin of 200, n begins at 100, so idx begins at 0.
            if (0 > this.ScratchStart - margin)
                first = -(this.ScratchStart - margin);

            this.gXLoad.Clear();
            this.gZLoad.Clear();
            this.gXPos.Clear();
            this.gZPos.Clear();
            this.gZNCPos.Clear();
            this.gSCoF.Clear();
            this.gContrast.Clear();
            this.gPContrast.Clear();

            // The plot runs to 120% of DataPoints past the start of the margin, and its X axis is
            // mm from the scratch start. For example a margin of 200 at 200 points/mm starts the
            // axis at -1 mm.
            for (int n = first; n < this.DataPoints * 1.2; n++)
            {
                // idx walks the raw samples from margin samples before the start. The loop ends at
                // the first index past the data.
                int idx = this.ScratchStart + n - margin;
                if ((0 > idx) || (this.XLoad.Count <= idx))
                    break;
                time = (n - margin) / this.PointsPerMM;
                if (this.XLoad.Count > idx)
                    this.gXLoad.Add(time, this.XLoad[idx]);
                if (this.ZLoad.Count > idx)
                    this.gZLoad.Add(time, this.ZLoad[idx]);
                if (this.XPos.Count > idx)
                    this.gXPos.Add(time, this.XPos[idx]);
                if (this.ZPos.Count > idx)
                    this.gZPos.Add(time, this.ZPos[idx]);
                if (this.ZNCPos.Count > idx)
                    this.gZNCPos.Add(time, this.ZNCPos[idx]);
                if ((this.XLoad.Count > idx) && (this.ZLoad.Count > idx))
                    this.gSCoF.Add(time, this.XLoad[idx] / this.ZLoad[idx]);
                if (this.Contrast.Count > idx)
                    this.gContrast.Add(time, this.Contrast[idx]);
                if (this.PContrast.Count > idx)
                    this.gPContrast.Add(time, this.PContrast[idx]);
            }
        }

    }

}
