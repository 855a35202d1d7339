/*
 * Crops a scanned mark into an upright sub-image and measures it by comparing pixel brightness
 * inside the mark with the background beside it. The two crop methods rotate the scan about the
 * mark's centre so the mark runs vertically, then cut a centred window whose layout fixes the
 * pixel offsets later passes use. The transverse crop puts the mark in the middle half of its
 * width with tipWidth/2 above it. The longitudinal crop leaves about 2 mm beside the mark and 4 mm
 * above it. CalculateMarBackgroundMap builds a per-row background level that MarThreshold compares
 * each mark pixel with; MarThreshold paints contrast pixels red and writes flag bytes in pixel
 * columns 0 and 1, which WalkMar reads, so WalkMar is given MarThreshold's output. MarStatistics
 * and MarStatisticsImproved work on the longitudinal crop instead, with a sliding-window mean and
 * with per-row medians.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VSA
{
    /// <summary>
    /// Subclasses call these protected steps from Analyze in a set order; the methods pass results
    /// through _subject, _project and the inherited contrast fields as well as through return
    /// values.
    /// </summary>
    class MarAnalyzer : MarkAnalyzer
    {

        public MarAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) : base(s, p, colors)
        {}

        //Longitudinal version
        protected Bitmap CreateMarStatisticsSubImage()
        {
            // Returns the longitudinal crop, or null when it does not fit inside the rotated scan.
            Rectangle workingArea = new();
            double lengthGutter = 8.0;
            workingArea.Height = ConvertMmToPixels(_subject.scratchData.lengthmm + lengthGutter);
            double widthGutter = 4.0;
            workingArea.Width = ConvertMmToPixels(_subject.scratchData.tipWidth + widthGutter);

            Point scratchCenter = FindScratchCenter();

            // dX and dY point from end back to start, and upAngle is -π/2. The rotation is
            // therefore zero when end lies straight below start (dX 0, dY negative) and grows with
            // the mark's tilt away from that.
            double dX = _subject.scratchData.startPoint.X - _subject.scratchData.endPoint.X;
            double dY = _subject.scratchData.startPoint.Y - _subject.scratchData.endPoint.Y;
            var markAngle = Math.Atan2(dY, dX);
            var upAngle = Math.Atan2(-1, 0);
            var angle = -(markAngle - upAngle) * 57.2957795; //convert from rad to deg

            // The rotation centres the mark, so every crop below is measured from the middle of
            // the rotated bitmap; the crop is centred on it, so the path starts 2 mm in.
            Bitmap rotated = MarkAnalyzer.RotateCenter(_subject.scanImage, (float)angle, scratchCenter);
            Rectangle bounds = new();
            // The crop is tipWidth + 4 mm wide and lengthmm + 8 mm tall around the centre, so the
            // mark starts 4 mm down, which the 4 mm pathStart of MarStatistics and
            // MarStatisticsImproved relies on; X is moved a further 2 pixels left.
            bounds.X = rotated.Width / 2 - ConvertMmToPixels((_subject.scratchData.tipWidth + widthGutter) / 2.0)-2;
            bounds.Y = rotated.Height / 2 - ConvertMmToPixels((_subject.scratchData.lengthmm + lengthGutter) / 2.0);
            bounds.Width = ConvertMmToPixels(_subject.scratchData.tipWidth + widthGutter);
            bounds.Height = ConvertMmToPixels(_subject.scratchData.lengthmm + lengthGutter);
            // A full collection with finalizers runs before Clone so memory held by earlier
            // bitmaps can be reclaimed before the crop is allocated.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            Bitmap cloned = null;
            // Clone throws when bounds reach outside the rotated bitmap; the exception is caught,
            // a message names the scratch, and null is returned, which the Analyze methods test
            // for.
            try
            {
                cloned = rotated.Clone(bounds, rotated.PixelFormat);
            }
            catch
            {
                MessageBox.Show("The target scratch cannot be cropped because part of it's analysis area lies outside of the image.  Scratch " + _subject.scratchName + " " + _subject.StartAnalysisAt.ToString() + " " + bounds.ToString());
            }
            // The rotated copy is disposed on both paths; only the crop, or null, leaves the
            // method.
            rotated.Dispose();
            Console.WriteLine(bounds.ToString());
            return cloned;

        }

        //Transverse version
        protected Bitmap CreateMarSubImage()
        {
            // Returns the transverse crop, or null when it does not fit, and records the crop's
            // size on the project.
            Point scratchCenter = FindScratchCenter();

            // The angle is derived exactly as in CreateMarStatisticsSubImage.
            double dX = _subject.scratchData.startPoint.X - _subject.scratchData.endPoint.X;
            double dY = _subject.scratchData.startPoint.Y - _subject.scratchData.endPoint.Y;
            var markAngle = Math.Atan2(dY, dX);
            var upAngle = Math.Atan2(-1, 0);
            var angle = -(markAngle - upAngle) * 57.2957795; //convert from rad to deg

            Bitmap rotated = MarkAnalyzer.RotateCenter(_subject.scanImage, (float)angle, scratchCenter);
            Rectangle bounds = new();
            // The crop is twice the tip width wide and lengthmm + tipWidth tall, centred, so the
            // mark spans columns tipWidth/2 to 1.5·tipWidth and starts tipWidth/2 down. With
            // tipWidth 2 mm and lengthmm 10 mm the crop is 4 × 12 mm and the mark sits at x 1–3
            // mm, y 1–11 mm. MarThreshold, CalculateMarBackgroundMap and WalkMar hard-code these
            // offsets.
            bounds.X = rotated.Width / 2 - ConvertMmToPixels(_subject.scratchData.tipWidth);
            bounds.Y = rotated.Height / 2 - ConvertMmToPixels((_subject.scratchData.lengthmm+_subject.scratchData.tipWidth) / 2.0);
            bounds.Width = ConvertMmToPixels(_subject.scratchData.tipWidth * 2.0);
            bounds.Height = ConvertMmToPixels(_subject.scratchData.lengthmm+_subject.scratchData.tipWidth);
            // The crop's size and the mark's distance from the crop's top are stored in
            // millimetres on the project.
            _project.srcImageAxialLengthtMm = (float)(_subject.scratchData.lengthmm + _subject.scratchData.tipWidth);
            _project.srcImageTangentialLengthMm = (float)(_subject.scratchData.tipWidth * 2.0);
            _project.srcImageAxialOffsetMm = (float)(_subject.scratchData.tipWidth / 2.0);
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            Bitmap cloned = null;
            try
            {
                cloned = rotated.Clone(bounds, rotated.PixelFormat);
            }
            catch
            {
                MessageBox.Show("The target scratch cannot be cropped because part of it's analysis area lies outside of the image.  Scratch " + _subject.scratchName + " " + _subject.StartAnalysisAt.ToString() + " " + bounds.ToString());
            }
            rotated.Dispose();
            Console.WriteLine(bounds.ToString());
            return cloned;

        }

        /// <summary>
        /// Steps from start toward end by half of lengthmm converted to pixels, using only the
        /// start-to-end direction, so the distance between the two points does not change the
        /// result. Example: start (100, 100), end (100, 300) and a length of 150 px give dY -200,
        /// scale 0.75 and yOffset -150, so the result is (100, 175).
        /// </summary>
        Point FindMarCenter()
        {
            double dX = _subject.scratchData.startPoint.X - _subject.scratchData.endPoint.X;
            double dY = _subject.scratchData.startPoint.Y - _subject.scratchData.endPoint.Y;
            double hyp = Math.Sqrt(dX * dX + dY * dY);
            double scale = ConvertMmToPixels(_subject.scratchData.lengthmm) / hyp;
            double xOffset = scale * dX;
            double yOffset = scale * dY;
            return new Point((int)(_subject.scratchData.startPoint.X - xOffset / 2.0), (int)(_subject.scratchData.startPoint.Y - yOffset / 2.0));
        }

        /// <summary>
        /// Scans down MarThreshold's output and reads its flags: green 255 in pixel 0 marks a row
        /// with contrast pixels, and blue 255 in pixel 1 marks a row their run covers. Returns a
        /// pixel row used as the mark's length and draws a line where it stops. Returns 0 when the
        /// scan travels lengthmm past the start, or comes within gutterSize of the bottom, without
        /// stopping.
        /// </summary>
        protected int WalkMar(ref Bitmap leveled)
        {
            int start;
            // A positive StartAnalysisAt is counted up from the bottom edge; otherwise the scan
            // begins at the mark path's top, tipWidth/2 down in the transverse crop.
            if (_subject.StartAnalysisAt > 0)
            {
                start = leveled.Height - _subject.StartAnalysisAt - 1;
            }
            else
            {
                start = ConvertMmToPixels(_subject.scratchData.tipWidth / 2.0);
            }
            int scanWidth = ConvertMmToPixels(_subject.scratchData.tipWidth / 2.0);
            int gutterSize = ConvertMmToPixels(_subject.scratchData.tipWidth * 3);
            int length = ConvertMmToPixels(_subject.scratchData.lengthmm);
            // The stop thresholds are weights times gutterSize, which is three tip widths. For
            // example, a gutterSize of 60 px and continuityWeight 0.5 give left 30, so the left
            // counter must fall from 60 to 29 or lower.
            int left = (int)(_subject.scratchData.continuityWeight * gutterSize);
            // Each counter starts at gutterSize and loses one for every flagged row the scan
            // reaches. It gains one for every flagged row gutterSize ahead, but only while it is
            // not above gutterSize. It therefore falls when flagged rows are passed without
            // matching flagged rows coming into view ahead.
            int leftStartCount = gutterSize;
            int right = (int)(_subject.scratchData.skipWeight * gutterSize);
            int rightStartCount = gutterSize;
            for (int y = start + 1; y < (start + length) && (y + gutterSize) < leveled.Height; ++y)
            {
                // The walk stops only when both counters are below their thresholds in the same
                // row.
                if (left > leftStartCount && right > rightStartCount)
                {
                    using (Graphics graphics = Graphics.FromImage(leveled))
                    using (Pen pen = new Pen(Color.Aquamarine))
                        graphics.DrawLine(pen, new Point(0, y + leftStartCount), new Point(leveled.Width, y + leftStartCount));

                    // The aquamarine line sits at the stop row plus the left counter; the returned
                    // row is that same position less two tip widths in pixels.
                    return y - ConvertMmToPixels(_subject.scratchData.tipWidth * 2.0) + leftStartCount;
                }

                // The row at pathStart also reads as flagged here, because MarThreshold sets the
                // green byte of every pixel in it.
                Color leftPix = leveled.GetPixel(0, y);
                if (255 == leftPix.G)
                    --leftStartCount;

                Color rightPix = leveled.GetPixel(1, y);
                if (255 == rightPix.B)
                    --rightStartCount;

                if ((y + gutterSize) < leveled.Height)
                {
                    Color leftPixFuture = leveled.GetPixel(0, (y + gutterSize));
                    Color rightPixFuture = leveled.GetPixel(1, (y + gutterSize));
                    if (255 == leftPixFuture.G && leftStartCount <= gutterSize)
                        ++leftStartCount;

                    if (255 == rightPixFuture.B && rightStartCount <= gutterSize)
                        ++rightStartCount;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns one background brightness per mark row, with index 0 at the row tipWidth/2 down,
        /// as the mean of two bands flanking the mark. With a tip width of 40 px the mark spans x
        /// 20–59, the left band x 0–13 and the right band x 66–79. Each band is 14 px wide and 41
        /// rows tall, centred on the row, and leaves 6 px between itself and the mark.
        /// </summary>
        protected double[] CalculateMarBackgroundMap(Bitmap brightness)
        {
            int pathStart = ConvertMmToPixels(_subject.scratchData.tipWidth / 2.0);
            int scanWidth = ConvertMmToPixels(_subject.scratchData.tipWidth);
            int length = ConvertMmToPixels(_subject.scratchData.lengthmm);

            double[] backgroundMap = new double[length];
            for(int i= pathStart; i < pathStart+ length; i++)
            {
                Rectangle leftRegion = new Rectangle(0, i - scanWidth / 2, scanWidth / 2-6, scanWidth + 1);
                Rectangle rightRegion = new Rectangle((int)(scanWidth * 1.5) + 6, i - scanWidth / 2, scanWidth/2-6, scanWidth + 1);

                Console.WriteLine(leftRegion.ToString());
                Console.WriteLine(rightRegion.ToString());
                // Gamma is forced to 1.0 for the two averages and put back afterwards, so the
                // subject's own setting is kept.
                double lastGamma = _subject.Gamma;
                _subject.Gamma = 1.0;
                double leftAverage = AverageRegionColor(leftRegion, brightness, 0);
                double rightAverage = AverageRegionColor(rightRegion, brightness, 0);
                _subject.Gamma = lastGamma;
                backgroundMap[Math.Abs(i - pathStart)] = (leftAverage + rightAverage) / 2.0;
            }
            return backgroundMap;
        }

        /// <summary>
        /// Works on the longitudinal crop, where the mark starts 4 mm down and sits 2 mm in from
        /// the left. It keeps a ring of windowWidth rows of blue bytes taken 0.5 mm inside each
        /// mark edge, and the mean of the first windowWidth rows becomes a fixed baseline. The
        /// window then slides down the mark, and the first row whose window mean differs from the
        /// baseline by at least the contrast fraction sets ScratchLength and is painted red.
        /// </summary>
        protected Bitmap MarStatistics(Bitmap brightness, int windowWidth)
        {
            int btmY = 0;
            int pathStart = ConvertMmToPixels(4.0);
            int length = ConvertMmToPixels(_subject.scratchData.lengthmm);
            Bitmap processed = new(brightness);

            // Need to reset data before performing analysis
            ContrastCount = new int[processed.Height];
            ContrastStdDev = new double[processed.Height];
            List<double[]> dataRows = new List<double[]>();

            for (int i = 0; i < windowWidth; i++)
            {
                // Each ring row holds exactly the columns the sampling loops read, from
                // ConvertMmToPixels(2.5) + 1 up to but not including ConvertMmToPixels(1.5 +
                // tipWidth) - 1.
                dataRows.Add(new double[ConvertMmToPixels(2.5 + _subject.scratchData.tipWidth - 1.0) - ConvertMmToPixels(2.5) - 2]);
            }

            // Each locked row starts Stride bytes after the previous one, which can be more than
            // Width * 3, so row pointers are computed from Stride.
            BitmapData bitmapData = processed.LockBits(new Rectangle(0, 0, processed.Width, processed.Height),
                                                  ImageLockMode.ReadWrite,
                                                  PixelFormat.Format24bppRgb);

            double meanAccumulator = 0.0;
            int usedRows = 0;

            // Figure out where the scratch ends
            int scratchEnd = ConvertMmToPixels(_subject.scratchData.lengthmm) + pathStart;

            List<double> descendingData;

            // Prefill the list
            for (int y = pathStart; y < (pathStart + windowWidth); ++y)
            {
                unsafe
                {
                    byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);

                    // Stay between the lines with a fixed 2 pixel margin on either side.
                    for (int x = ConvertMmToPixels(2.5) + 1; x < (ConvertMmToPixels(2.5 + _subject.scratchData.tipWidth - 1.0) - 1); x++)
                    {
                        // B is 0, G is 1, R is 2
                        dataRows[usedRows][x - ConvertMmToPixels(2.5) - 1] = curRow[x * 3];
                    }
                }
                ++usedRows;
            }

            // Run descriptive statistics on the container
            descendingData = new List<double>();

            foreach (double[] row in dataRows)
            {
                descendingData.AddRange(row);
            }

            StatDescriptive.Descriptive desc = new StatDescriptive.Descriptive(descendingData.ToArray());
            desc.Analyze();
            StatDescriptive.DescriptiveResult dr = desc.Result;

            // Add current mean to the accumulator so we can find the run the average after preload
            meanAccumulator = dr.Mean;
            // usedRows now points at the oldest ring row, which the next sampled row overwrites
            // before the index wraps modulo windowWidth.
            usedRows = 0;

            bool contrast = false;

            // The window always holds the last windowWidth rows up to y, while meanAccumulator
            // keeps the baseline from the prefill.
            for (int y = pathStart + windowWidth; y < scratchEnd; ++y)
            {
                unsafe
                {
                    byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);

                    // Stay between the lines with a fixed 2 pixel margin on either side.
                    for (int x = ConvertMmToPixels(2.5) + 1; x < (ConvertMmToPixels(2.5 + _subject.scratchData.tipWidth - 1.0) - 1); x++)
                    {
                        // B is 0, G is 1, R is 2
                        dataRows[usedRows][x - ConvertMmToPixels(2.5) - 1] = curRow[x * 3];
                    }
                }

                // %W and usedRows
                ++usedRows;
                usedRows %= windowWidth;

                descendingData = new List<double>();

                foreach(double[] row in dataRows)
                {
                    descendingData.AddRange(row);
                }

                desc = new StatDescriptive.Descriptive(descendingData.ToArray());
                desc.Analyze();
                dr = desc.Result;

                double tolerance = _subject.scratchData.contrast;
                double diff = 0.0;

                // Do Mean and std dev check
                for (int x = ConvertMmToPixels(2.5) + 1; x < (ConvertMmToPixels(2.5 + _subject.scratchData.tipWidth - 1.0) - 1); x++)
                {
                    // diff is the relative change of the window mean from the baseline and is the
                    // same for every x, so a whole row is coloured one way. For example, baseline
                    // 100 and window mean 125 give diff 0.25, which meets a contrast of 0.2.
                    diff = Math.Abs((dr.Mean - meanAccumulator) / meanAccumulator);
                    // Only the first row to meet the tolerance sets ScratchLength, as lengthmm
                    // less the millimetres from the path start to this row, and is painted red;
                    // contrast is only set after the x loop so that whole row gets painted.
                    if (diff >= tolerance && !contrast)
                    {
                        _subject.ScratchLength = _subject.scratchData.lengthmm - ConvertPixelsToMm(y - pathStart);
                        btmY = y;
                        unsafe
                        {
                            byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);
                            curRow[x * 3] = 0;
                            curRow[x * 3 + 1] = 0;
                            curRow[x * 3 + 2] = 255;
                        }
                    }
                    else
                    {
                        unsafe
                        {
                            byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);
                            // Other rows show the window mean as grey, tinted red when the mean is
                            // above the baseline and blue when it is not. The tint is half the
                            // absolute difference times 255, so differences of 2 grey levels or
                            // more saturate at 255.
                            if (dr.Mean > meanAccumulator)
                            {
                                curRow[x * 3] = (byte)dr.Mean;
                                curRow[x * 3 + 1] = (byte)dr.Mean;
                                curRow[x * 3 + 2] = (byte)Math.Min(Math.Abs(dr.Mean - meanAccumulator) / 2.0 * 255.0, 255);
                            }
                            else
                            {
                                curRow[x * 3] = (byte)Math.Min(Math.Abs(dr.Mean - meanAccumulator) / 2.0 * 255.0, 255);
                                curRow[x * 3 + 1] = (byte)dr.Mean;
                                curRow[x * 3 + 2] = (byte)(dr.Mean);
                            }
                        }
                    }
                }

                if (diff >= tolerance && !contrast)
                {
                    contrast = true;
                }
            }
            _subject.scratchData.data?.FindScratchStart();
            processed.UnlockBits(bitmapData);
            // The green marker is drawn once the bits are unlocked; if no row met the tolerance,
            // btmY is still 0 and the line falls on the top row.
            using (Graphics graphics = Graphics.FromImage(processed))
            using (Pen pen = new(Color.FromArgb(0, 255, 0))) // NB: greyscale images become colored outlines due to antialiasing
                graphics.DrawLine(pen, new Point(ConvertMmToPixels(3.0) + 1, btmY), new Point(ConvertMmToPixels(13.0) - 1, btmY));

            return processed;
        }

        /// <summary>
        /// For each mark row of the longitudinal crop, takes sRGB-decompressed blue values from two
        /// background bands and from the mark inset by marInset on both sides. It marks those
        /// pixels in the image, green for background and red for the mark, and stores each row's
        /// median in the two output arrays. The bands sit marToBackgroundDist outside the mark's
        /// edges, the left edge being at 2 mm, and each band is backgroundWidth wide.
        /// </summary>
        protected Bitmap MarStatisticsImproved(Bitmap brightness, double marInset, double marToBackgroundDist, double backgroundWidth, out Dictionary<string, double[]> output)
        {
            int startPixel = ConvertMmToPixels(4.0);
            int marLeft = ConvertMmToPixels(2.0);
            int scratchHeight = ConvertMmToPixels(_subject.scratchData.lengthmm);
            int marWidth = ConvertMmToPixels(_subject.scratchData.tipWidth);
            int bkgdWidth = ConvertMmToPixels(backgroundWidth);
            int marToBkgdD = ConvertMmToPixels(marToBackgroundDist);
            int marInsetPx = ConvertMmToPixels(marInset);

            // The left band must start at column 0 or later, so distance plus width may be at most
            // 2 mm; otherwise the input bitmap itself comes back unchanged with an empty output.
            if(marLeft - marToBkgdD - bkgdWidth < 0)
            {
                MessageBox.Show("MarToBackgroundDist plus BackgroundWidth cannot exceed 2 mm currently");
                output = new Dictionary<string, double[]>();
                return brightness;
            }

            Bitmap processed = new(brightness);
            List<List<double>> backgroundRows = new List<List<double>>();
            List<List<double>> marPathRows = new List<List<double>>();
            // One entry per mark row; if the bitmap is shorter than 4 mm plus lengthmm, the
            // entries past its bottom stay 0.
            double[] linearBkgd = new double[scratchHeight];
            double accBkd = 0;
            int totalBkgd = 0;
            double[] marLinear = new double[scratchHeight];
            double accMar = 0;
            int totalMar = 0;

            BitmapData bitmapData = processed.LockBits(new Rectangle(0, 0, processed.Width, processed.Height),
                                                  ImageLockMode.ReadWrite,
                                                  PixelFormat.Format24bppRgb);
            int currSliceIndex = 0;

            for (int y = 0; y < processed.Height; ++y)
            {
                unsafe
                {
                    byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);

                    List<double> backgroundRow = new List<double>();
                    List<double> marRow = new List<double>();

                    for (int x = 0; x < processed.Width; ++x)
                    {
                        if (y >= startPixel && y < (startPixel + scratchHeight))
                        {
                            //Background
                            if (x >= marLeft - marToBkgdD - bkgdWidth && x < marLeft - marToBkgdD)
                            {
                                backgroundRow.Add(ColorFunctions.SrgbGammaDecompression(curRow[x * 3]));
                                accBkd += ColorFunctions.SrgbGammaDecompression(curRow[x * 3]);
                                totalBkgd++;
                                // Only green or red is overwritten, so the blue byte the samples
                                // come from is left as read.
                                curRow[x * 3 + 1] = 255;
                            }

                            if (x > marLeft + marWidth + marToBkgdD && x <= (marLeft + marWidth + marToBkgdD + bkgdWidth)) //Right Side background
                            {
                                backgroundRow.Add(ColorFunctions.SrgbGammaDecompression(curRow[x * 3]));
                                accBkd += ColorFunctions.SrgbGammaDecompression(curRow[x * 3]);
                                totalBkgd++;
                                curRow[x * 3 + 1] = 255;
                            }

                            if (x >= marLeft + marInsetPx && x <= (marLeft + marWidth - marInsetPx))
                            {
                                marRow.Add(ColorFunctions.SrgbGammaDecompression(curRow[x * 3]));
                                accMar += ColorFunctions.SrgbGammaDecompression(curRow[x * 3]);
                                totalMar++;
                                curRow[x * 3 + 2] = 255;
                            }
                        }
                    }
                    if (y >= startPixel && y < (startPixel + scratchHeight))
                    {
                        backgroundRow.Sort();
                        marRow.Sort();

                        // After sorting, the element at Count / 2 is the median, or the upper
                        // middle value for an even count: with 10 values it is the sixth.
                        linearBkgd[currSliceIndex] = backgroundRow[backgroundRow.Count / 2];
                        marLinear[currSliceIndex] = marRow[marRow.Count / 2];
                        // Reset for next loop
                        accBkd = 0.0;
                        accMar = 0.0;
                        totalBkgd = 0;
                        totalMar = 0;
                        currSliceIndex++;
                        backgroundRows.Add(backgroundRow);
                        marPathRows.Add(marRow);
                    }
                }
            }

            // ProcessRawDatas gets the raw rows in row order, which its seven-row windows depend
            // on.
            ProcessRawDatas(backgroundRows, marPathRows);
            _subject.ScratchLength = 50;
            _subject.scratchData.data?.FindScratchStart();
            output = new Dictionary<string, double[]>() {
                { "Background Linear Brightness", linearBkgd },
                { "Mar Path Linear Brightness", marLinear },
            };

            processed.UnlockBits(bitmapData);

            return processed;
        }

        /// <summary>
        /// For each mark row, compares the row's mean with the mean and sample standard deviation
        /// of background values pooled over seven consecutive rows around it. Returns four lists in
        /// this order, each with one value per mark row: mark means, background means, standard
        /// deviations and signed thresholds. Both inputs must hold the same rows in the same order,
        /// at least seven of them.
        /// </summary>
        public List<List<double>> ProcessRawDatas(List<List<double>> backgroundRawDatas, List<List<double>> marPathRawDatas)
        {
            List<List<double>> results = new List<List<double>>();

            List<double> marPathRawDataAvg = new List<double>();
            List<double> bkgdAvg = new List<double>();
            List<double> bkgdStDev = new List<double>();
            List<double> threshold = new List<double>();

            for (int i=0; i< marPathRawDatas.Count; i++)
            {
                List<double> bkgdRawDataForIteration = new List<double>();
                int start;
                // Near the ends the window is clamped instead of shrunk: rows 0–3 use rows 0–6,
                // and the last three rows use the last seven.
                if (i < 4) start = 0;
                else if (i > marPathRawDatas.Count - 4) start = marPathRawDatas.Count - 7;
                else start = i - 3;
                for (int j = start; j <= start + 6; j++)
                {
                    bkgdRawDataForIteration.AddRange(backgroundRawDatas[j]);
                }
                double marPathRawDataAvgVal = marPathRawDatas[i].Average();
                double bkgdAvgVal = bkgdRawDataForIteration.Average();
                // Sample standard deviation, dividing by n - 1.
                double stdDev = Math.Sqrt(bkgdRawDataForIteration.Select(val => (val - bkgdAvgVal) * (val - bkgdAvgVal)).Sum() / (bkgdRawDataForIteration.Count - 1));
                double thresholdVal;
                // The threshold is the signed percentage by which the mark mean lies outside the
                // band of background mean ± one deviation, measured from the nearer edge. With
                // mean 0.40 and deviation 0.05, a mark mean of 0.54 gives +20 and 0.30 gives about
                // -14.3; values inside the band give 0.
                if (marPathRawDataAvgVal > (bkgdAvgVal + stdDev))
                {
                    thresholdVal = 100 * ((marPathRawDataAvgVal - (bkgdAvgVal + stdDev)) / (bkgdAvgVal + stdDev));
                }
                else if (marPathRawDataAvgVal < (bkgdAvgVal - stdDev))
                {
                    thresholdVal = 100 * ((marPathRawDataAvgVal - (bkgdAvgVal - stdDev)) / (bkgdAvgVal - stdDev));
                }
                else
                {
                    //Within background noise
                    thresholdVal = 0;
                }
                marPathRawDataAvg.Add(marPathRawDataAvgVal);
                bkgdAvg.Add(bkgdAvgVal);
                bkgdStDev.Add(stdDev);
                threshold.Add(thresholdVal);
            }

            results.Add(marPathRawDataAvg);
            results.Add(bkgdAvg);
            results.Add(bkgdStDev);
            results.Add(threshold);

            return results;
        }

        /// <summary>
        /// Compares each mark pixel of the transverse crop with its row's background level and
        /// paints passing pixels red. It fills ContrastCurve, ContrastCount and ContrastStdDev per
        /// row and writes the flag bytes WalkMar reads. It then resamples the curve into the data
        /// set's Contrast list and computes area and volume totals. backgroundMap needs an entry
        /// per mark row, as CalculateMarBackgroundMap builds it.
        /// </summary>
        protected Bitmap MarThreshold(Bitmap brightness, double[] backgroundMap)
        {
            int pathStart = ConvertMmToPixels(_subject.scratchData.tipWidth / 2.0);
            int length = ConvertMmToPixels(_subject.scratchData.lengthmm);
            Bitmap processed = new(brightness);

            // Need to reset data before performing analysis
            ContrastCurve = new double[processed.Height];
            ContrastCount = new int[processed.Height];
            ContrastStdDev = new double[processed.Height];

            byte foundContrastPixels = 0;

            BitmapData bitmapData = processed.LockBits(new Rectangle(0, 0, processed.Width, processed.Height),
                                                  ImageLockMode.ReadWrite,
                                                  PixelFormat.Format24bppRgb);


            int totalPixels = 0;
            double sum = 0;

            byte[] rowMarker = new byte[bitmapData.Height];
            for (int i = 0; i < rowMarker.Length; i++)
            {
                rowMarker[i] = 0;
                ContrastCurve[i] = 0.0;
            }
            Console.WriteLine((ConvertMmToPixels(_subject.scratchData.tipWidth / 2.0) + 1).ToString() + " to " + (ConvertMmToPixels(_subject.scratchData.tipWidth * 1.5) - 1).ToString());
            // TotalMarCountPixels is the pixel count of a path 1 mm narrower than the tip over the
            // full length, the figure MarBarrelCountAnalyzer divides ContrastMarCountPixels by.
            TotalMarCountPixels = ConvertMmToPixels(_subject.scratchData.tipWidth-1) * ConvertMmToPixels(_subject.scratchData.lengthmm);

            for (int y = pathStart; y < ConvertMmToPixels(_subject.scratchData.lengthmm) + pathStart; ++y)
            {
                unsafe
                {
                    byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);
                    // Pixel 0 is cleared to black so its green byte reflects only this pass's
                    // result for the row.
                    curRow[0] = 0;
                    curRow[1] = 0;
                    curRow[2] = 0;

                    double markedSum = 0;
                    // Using mm scale instead of just length scale allows for future
                    // progression towards circular Mar investigation
                    double[] rowContrasts = new double[(int)(ConvertMmToPixels(_subject.scratchData.tipWidth) * 1.5 - pathStart) + 1];
                    int contrastCheckCount = 0;

                    // Columns run from just inside the mark's left edge at tipWidth/2 to two
                    // pixels short of its right edge at 1.5·tipWidth; index x - pathStart - 1 puts
                    // the first column at 0 in rowContrasts.
                    for (int x = ConvertMmToPixels(_subject.scratchData.tipWidth / 2.0) + 1; x < ConvertMmToPixels(_subject.scratchData.tipWidth * 1.5) - 1; x++)
                    {
                        // The contrast fraction is turned into grey levels: 0.1 becomes 10, then
                        // 25.6.
                        double contrastLevel = _subject.scratchData.contrast * 100;
                        contrastLevel *= 2.56;

                        double localContrast;

                        // ContrastHigh counts only pixels brighter than the background,
                        // ContrastLow only darker ones, and any other setting the absolute
                        // difference.
                        switch (ContrastTest)
                        {
                            case ContrastTest.ContrastHigh:
                                localContrast = Math.Max(0.0, curRow[x * 3] - backgroundMap[y - pathStart]);
                                break;
                            case ContrastTest.ContrastLow:
                                localContrast = Math.Max(0.0, backgroundMap[y - pathStart] - curRow[x * 3]);
                                break;
                            default:
                                localContrast = Math.Abs(curRow[x * 3] - backgroundMap[y - pathStart]);
                                break;
                        }

                        totalPixels++;
                        sum += localContrast;
                        markedSum += localContrast;
                        contrastCheckCount++;

                        rowContrasts[x - pathStart - 1] = localContrast;

                        bool ok = false;

                        // Simple compares the difference with the grey-level threshold, and Weber
                        // compares its ratio to the background with the contrast fraction. With
                        // contrast 0.1, background 120 and pixel 135 the difference is 15: Simple
                        // fails, since 15 is not above 25.6, while Weber passes, since 0.125
                        // exceeds 0.1. Any other method passes no pixel.
                        switch (ContrastMethod)
                        {
                            case ContrastMethod.Simple:
                                if (contrastLevel < localContrast)
                                    ok = true;
                                break;
                            case ContrastMethod.Weber:
                                if ((localContrast / backgroundMap[y - pathStart]) > (contrastLevel / 256.0))
                                    ok = true;
                                break;
                        }

                        if (ok)
                        {
                            curRow[x * 3] = 0;
                            curRow[x * 3 + 1] = 0;
                            curRow[x * 3 + 2] = 255;
                            foundContrastPixels++;
                            ContrastMarCountPixels++;
                        }
                    }
                    // Per row contrast Path intensity
                    ContrastCurve[y] = markedSum / (contrastCheckCount * 100);
                    ContrastCount[y] = foundContrastPixels;

                    double stdSum = 0.0;

                    // Spread of the row's raw contrasts about their mean, which ContrastCurve holds
                    // divided by 100; the unfilled tail of rowContrasts is left out.
                    for(int i=0; i < contrastCheckCount; i++)
                    {
                        stdSum += (rowContrasts[i] - ContrastCurve[y] * 100) * (rowContrasts[i] - ContrastCurve[y] * 100);
                    }

                    ContrastStdDev[y] = Math.Sqrt(stdSum / (contrastCheckCount - 1));

                    // A row with n passing pixels sets pixel 0's green byte and marks itself and
                    // the next n - 1 rows in rowMarker. Any row marked this way, by itself or by
                    // an earlier row, then gets blue and red set on pixel 1.
                    if (foundContrastPixels > 0)
                    {
                        curRow[1] = 255;
                        for (int i = y; i < y + foundContrastPixels && i < bitmapData.Height; i++)
                        {
                            rowMarker[i] = 1; // This is intentionally set per row instead of per analysis
                        }
                    }

                    // We found a great gripping line for the rug
                    if (rowMarker[y] == 1)
                    {
                        curRow[3] = 255;
                        curRow[5] = 255;
                    }

                    // foundContrastPixels counts one row only and is cleared here for the next.
                    foundContrastPixels = 0;
                }


                // The row at pathStart gets every pixel's green byte set as a border line.
                if (y == pathStart || y == pathStart + length)
                {
                    for (int x = 0; x < bitmapData.Width; x++)
                    {
                        unsafe
                        {
                            byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);
                            curRow[x * 3 + 1] = 255;
                        }
                    }
                }
            }

            processed.UnlockBits(bitmapData);

            // A scratch with no data set at all is left without one, as the analyzers leave its
            // load alone.
            if (_subject.scratchData.data == null)
                return processed;

            // Without load samples, the data set is filled from the contrast curve by
            // PatchFakeDataFromContrastCurve; otherwise FindScratchStart runs on the existing
            // data.
            if (_subject.scratchData.data.ZLoad.Count == 0)
            {
                PatchFakeDataFromContrastCurve(_subject.scratchData, _subject.scratchData.data, ContrastCurve);
            }
            else
            {
                _subject.scratchData.data.FindScratchStart();

            }

            //Reverse Contrast Array
            ContrastCurve = Enumerable.Reverse(ContrastCurve).ToArray();

            // After the reversal, index 0 of ContrastCurve is the bitmap's bottom row, and the
            // field keeps that order. Contrast is rebuilt as ScratchStart zeros, then DataPoints
            // samples picked by dataPointToPixel and scaled by 100 back to grey levels, then zeros
            // until it matches XLoad's length.
            _subject.scratchData.data.Contrast.Clear();

            for(int i=0; i<_subject.scratchData.data.ScratchStart; i++)
            {
                _subject.scratchData.data.Contrast.Add(0);
            }

            double areaHundred = 0.0;
            int displayConvert = 0;
            _subject.scratchData.areaUnderContrastCurve = 0;
            _subject.scratchData.volumeUnderContrastSurface = 0;
            for (int i = 0; i < _subject.scratchData.data.DataPoints; i++)
            {
                double v = ContrastCurve[dataPointToPixel(i, ContrastCurve.Length, _subject.scratchData.data.DataPoints)] * 100.0;
                _subject.scratchData.data.Contrast.Add(v);
                _subject.scratchData.areaUnderContrastCurve += v;
                areaHundred += 100;
                displayConvert += 1;
            }
            // areaHundred is 100 per sample, so the ratio is the mean sample divided by 100:
            // samples 20 and 40 give 60 / 200 = 0.3. The surface figures use every mark pixel's
            // local contrast rather than the resampled curve.
            _subject.scratchData.ratioUnderContrastCurve = _subject.scratchData.areaUnderContrastCurve / areaHundred;
            _subject.scratchData.volumeUnderContrastSurface = sum;
            _subject.scratchData.ratioUnderContrastSurface = sum / (totalPixels * 100);
            // When Contrast is already as long as XLoad or longer, diff is zero or negative and
            // nothing is added.
            int diff = _subject.scratchData.data.XLoad.Count - _subject.scratchData.data.Contrast.Count;
            for (int i = 0; i < diff; i++)
            {
                _subject.scratchData.data.Contrast.Add(0);
            }
            return processed;
        }
    }
}
