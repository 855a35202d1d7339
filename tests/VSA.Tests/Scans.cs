using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ScratchDataViewer;

namespace VSA.Tests
{
    /// <summary>
    /// A 300 dpi scan of one 20 mm scratch on a plain grey panel, and its load recording. The
    /// scratch runs from StartPoint to EndPoint; from EndPoint it is faint for OnsetMm, then
    /// bright up to StartPoint, so its visible length is 20 - OnsetMm.
    /// </summary>
    static class Scans
    {
        public const int LengthMm = 20;
        public const double OnsetMm = 8;
        public static readonly Point StartPoint = new Point(100, 200);
        public static readonly Point EndPoint = new Point(100 + Px(LengthMm), 200);

        public static int Px(double mm) => (int)Math.Round(mm * 300 / 25.4);

        /// <summary>
        /// With a period, the bright part is dashes of 'on' pixels every 'period' pixels. The
        /// mark is 'height' pixels across from 'top'; a mar path lies along its line.
        /// </summary>
        public static Bitmap DrawScan(int on = 0, int period = 0, int top = 197, int height = 6, int bright = 200)
        {
            Bitmap scan = new Bitmap(1000, 400, PixelFormat.Format24bppRgb);
            scan.SetResolution(300, 300);
            int onsetX = EndPoint.X - Px(OnsetMm);
            using (Graphics g = Graphics.FromImage(scan))
            {
                g.Clear(Color.FromArgb(80, 80, 80));
                g.FillRectangle(new SolidBrush(Color.FromArgb(84, 84, 84)), onsetX, top, EndPoint.X - onsetX, height);
                for (int x = StartPoint.X; x < onsetX; x += period > 0 ? period : onsetX)
                    g.FillRectangle(new SolidBrush(Color.FromArgb(bright, bright, bright)), x, top, Math.Min(period > 0 ? on : onsetX - x, onsetX - x), height);
            }
            return scan;
        }

        /// <summary>
        /// Normal load rising 1 N a millimetre from 1 N at the scratch start (sample 50), and the
        /// depth 2 um a millimetre below the surface, at 10 mm/s and 100 samples/s, in the
        /// version 8 text layout.
        /// </summary>
        public static string WriteRecording(string path)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Time of Test: 2026-12-14 10:00");
            sb.AppendLine("Version: 8");
            sb.AppendLine("Test Type: Scratch");
            sb.AppendLine("Drawn for the tests");
            sb.AppendLine("Start Load: 1");
            sb.AppendLine("End Load: 21");
            sb.AppendLine("MHC: 185");
            sb.AppendLine("Scratch Start: 50");
            sb.AppendLine("Scratch Rate (mm/s): 10");
            sb.AppendLine("Scratch Length (mm): 20");
            sb.AppendLine("Lead In (ms): 0");
            sb.AppendLine("Data Capture Rate (samples/s): 100");
            sb.AppendLine("X Load Tare Value: 0.1");
            sb.AppendLine("Z Load Tare Value: 0.2");
            sb.AppendLine("Z Depth Tare Value: 0.3");
            sb.AppendLine("X Position Tare Value: 0.4");
            sb.AppendLine("Time (s),X Load (N),Z Load (N),X Pos. (mm),Z Pos. (um),NC Z Pos. (um), Z Pos Idx, NC Z Pos Idx");
            for (int i = 0; i < 300; i++)
            {
                double mm = Math.Max(0, Math.Min(20, (i - 50) / 10.0));
                sb.AppendLine(string.Format("{0:0.000000},{1:0.000000},{2:0.000000},{3:0.000000},{4:0.000000},0.000000,0,0", i / 100.0, 0.3 * (1 + mm), 1 + mm, mm, -2 * mm));
            }
            File.WriteAllText(path, sb.ToString());
            return path;
        }

        public static Scratch MakeScratch(Bitmap scan, string name, string recording, double tipWidth = 1)
        {
            Scratch scratch = new Scratch();
            scratch.scratchName = name;
            scratch.scanImage = scan;
            scratch.scratchData.tipWidth = tipWidth;
            scratch.scratchData.lengthmm = LengthMm;
            scratch.scratchData.velocity = 10;
            scratch.scratchData.rate = 100;
            scratch.scratchData.contrast = 0.03;
            scratch.scratchData.continuityRadii = 3;
            scratch.scratchData.continuityWeight = 0.9;
            scratch.scratchData.skipRadii = 3;
            scratch.scratchData.skipWeight = 0.8;
            scratch.scratchData.startPoint = StartPoint;
            scratch.scratchData.endPoint = EndPoint;
            scratch.scratchData.data = new ScratchData();
            if (recording != null)
                scratch.scratchData.data.LoadData(recording);
            return scratch;
        }

        public static ScratchProject MakeProject(string dir, AnalysisMode mode = AnalysisMode.Standard)
        {
            ScratchProject project = new ScratchProject(null);
            project.srcImage = DrawScan();
            project.analysisMode = mode;
            string recording = WriteRecording(Path.Combine(dir, "scratch_01.csv"));
            project.addScratch(MakeScratch(project.srcImage, "Scratch 1", recording));
            project.addScratch(MakeScratch(project.srcImage, "Scratch 2", recording));
            return project;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vsa-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
