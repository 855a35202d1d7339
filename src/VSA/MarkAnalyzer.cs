/*
 * Holds one scratch and its project, and gives the analyzers built by BuildAnalyzer shared steps
 * to turn a scan image into measurements at 300 pixels per mm. CreateSubImage finds the scratch
 * centre, rotates the scan so the track runs down the image, and crops it with margins, recording
 * the crop size on the project. AverageRegionColor and CalculateBackgroundMap read the cropped
 * image. AdjustedPicture colour-corrects and greys an image, and TextureThreshold marks bright
 * pixels along the track. PrepareTexturedImage reads the protected channel averages and scales, so
 * those must be set before it runs.
 */
using MathNet.Numerics.Distributions;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using ScratchDataViewer;

namespace VSA
{
    /// <summary>
    /// Base analyzer; subclasses are chosen by BuildAnalyzer and share the state and image helpers
    /// below.
    /// </summary>
    internal class MarkAnalyzer
    {
        /// <summary>
        /// Source of the scan image, scratch geometry (start and end points, length and tip width
        /// in mm) and options read by the helpers.
        /// </summary>
        protected Scratch _subject;
        /// <summary>
        /// CreateSubImage writes the crop's physical size and offset here.
        /// </summary>
        protected ScratchProject _project;
        public AnalysisMode Mode;
        /// <summary>
        /// High points of each channel. PrepareTexturedImage maps these to its upper ideal values
        /// of 175, 148 and 150.
        /// </summary>
        protected byte _redAverage;
        protected byte _greenAverage;
        protected byte _blueAverage;

        /// <summary>
        /// Low points of each channel. PrepareTexturedImage maps these to its lower ideal values of
        /// 56, 54 and 60.
        /// </summary>
        protected byte _redLowAverage;
        protected byte _greenLowAverage;
        protected byte _blueLowAverage;

        /// <summary>
        /// Per-channel weights multiplied into the single-point grey value in PrepareTexturedImage.
        /// </summary>
        protected double _redScale;
        protected double _greenScale;
        protected double _blueScale;


        public ContrastTest ContrastTest;
        public ContrastMethod ContrastMethod;
        public double[] ContrastCurve;
        public int[] ContrastCount;

        public List<double> lContrastCurve;

        public double[] ContrastStdDev;
        public int TotalMarCountPixels;
        public int ContrastMarCountPixels;

        /// <summary>
        /// Set to true by the constructor. In AverageRegionColor it selects a plain mean over the
        /// region; when false, an outlier-trimmed mean is used.
        /// </summary>
        public bool IsTexturedAnalysis;

        /// <summary>
        /// Byte offsets within a 24bpp pixel. GDI+ stores these pixels as blue, green, red, so red
        /// is offset 2 and blue is offset 0.
        /// </summary>
        public int RedChannel;
        public int GreenChannel;
        public int BlueChannel;

        /// <summary>
        /// Target value per colour. When none are passed, defaults of 175, 148 and 150 are used,
        /// the same numbers as the upper ideals in PrepareTexturedImage.
        /// </summary>
        public Dictionary<IdealColors, int> IdealColors;
        public MarkAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null)
        {
            _subject = s;
            _project = p;
            IsTexturedAnalysis = true;

            this.RedChannel = 2;
            this.GreenChannel = 1;
            this.BlueChannel = 0;
            if (colors == null)
            {
                colors = new Dictionary<IdealColors, int>()
                {
                    { VSA.IdealColors.Red, 175 },
                    { VSA.IdealColors.Green, 148 },
                    { VSA.IdealColors.Blue, 150 }
                };

            }
            this.IdealColors = colors;
        }

        /// <summary>
        /// Does no analysis and returns false. Derived analyzers can override it.
        /// </summary>
        public virtual bool Analyze()
        {
            return false;

        }

        /// <summary>
        /// Picks the analyzer subclass for a mode. Any mode not listed, including an undefined enum
        /// value, falls through to JiangAnalyzer.
        /// </summary>
        public static MarkAnalyzer BuildAnalyzer(AnalysisMode mode, ScratchProject project, Scratch mark, Dictionary<IdealColors, int> idealColors) => mode switch
        {
            AnalysisMode.Ford5FingerLength => new ScratchVisibilityIndexAnalyzer(mark, project, idealColors),
            AnalysisMode.ScratchContrastProportion => new ScratchCountAnalyzer(mark, project, idealColors),
            AnalysisMode.MarContrastProportion => new MarBarrelCountAnalyzer(mark, project, idealColors),
            AnalysisMode.MarBarrel => new MarBarrelAnalyzer(mark, project, idealColors),
            _ => new JiangAnalyzer(mark, project, idealColors),
        };
        /// <summary>
        /// Returns the offset from ScratchStart of the first point whose mean over a
        /// quarter-millimetre window is strictly above load, or -1 if none is. For example, with
        /// PointsPerMM 40 the window is 10 points. The result is relative to ScratchStart, not an
        /// absolute index.
        /// </summary>
        protected int findLoad(double load, ScratchData subject)
        {
            int sampleWidth = (int)(subject.PointsPerMM * .25);
            for (int i = 0; i < subject.DataPoints; i++)
            {
                if (subject.CalculateMeanAt(subject.ScratchStart + i, sampleWidth) > load) { return i; }
            }
            return -1;
        }
        /// <summary>
        /// Fills a ScratchData from ScratchInfo so data derived from a contrast curve can be
        /// handled like recorded data; every series is zeros sized to the curve, and like a
        /// version 6 recording it is charted as a scratch test, by distance.
        /// </summary>
        protected void PatchFakeDataFromContrastCurve(ScratchInfo scratchInfo, ScratchData data, double[] contrastCurve)
        {
            data.CaptureRate = scratchInfo.rate;
            data.Length = scratchInfo.lengthmm;
            data.Velocity = scratchInfo.velocity;
            data.XLoad = Enumerable.Repeat(0.0, contrastCurve.Length).ToList();
            data.XPos = Enumerable.Repeat(0.0, contrastCurve.Length).ToList();
            data.ZPos = Enumerable.Repeat(0.0, contrastCurve.Length).ToList();
            data.ZLoad = Enumerable.Repeat(0.0, contrastCurve.Length).ToList();
            data.ZNCPos = Enumerable.Repeat(0.0, contrastCurve.Length).ToList();
            // Duration times capture rate. For example, 100 mm at a velocity of 10 and a rate of
            // 50 gives 500 points. The value is rounded to one decimal and then truncated by the
            // cast, and it can differ from the series length, which follows the curve.
            data.DataPoints = (int)Math.Round((float)scratchInfo.lengthmm / (float)scratchInfo.velocity * data.CaptureRate, 1);
            data.FileVersion = 6;
            data.TestType = "Scratch";
            // 11.811… is 300/25.4, the pixels per mm used by ConvertMmToPixels, so this is half
            // the tip width in pixels. For a 1 mm tip, 5.905 rounds to 5.9 and truncates to 5.
            data.ScratchStart = (int)Math.Round((_subject.scratchData.tipWidth / 2.0) * 11.811023622047244, 1);
            data.Version = 9;
        }

        /// <summary>
        /// Scales a data index linearly onto a pixel range and truncates. For example, point 250 of
        /// 500 over 1200 pixels gives 600.
        /// </summary>
        protected int dataPointToPixel(int dataPoint, int pixelCount, int dataCount)
        {
            return (int)(dataPoint * ((float)pixelCount / (float)dataCount));
        }
        /// <summary>
        /// Works on a copy of the image. For each row from 2 mm to the scratch length plus 2 mm, it
        /// paints bright pixels red across a band two tip widths wide starting 2.5 mm in. A row
        /// with any hits sets the green byte of its first pixel and flags itself and following rows
        /// in marLine. Flagged rows get magenta in the second pixel. Rows at the start, and at
        /// start plus length, are drawn fully green.
        /// </summary>
        protected unsafe Bitmap TextureThreshold(Bitmap brightness)
        {
            int scratchStartPixel;
            int scratchEndPixel;
            Bitmap returnBitmap;
            BitmapData bmpData;
            byte marCount;

            scratchStartPixel = ConvertMmToPixels(2);
            scratchEndPixel = ConvertMmToPixels(_subject.scratchData.lengthmm);

            returnBitmap = new Bitmap(brightness);
            marCount = 0;
            bmpData = returnBitmap.LockBits(new Rectangle(0, 0, returnBitmap.Width, returnBitmap.Height),
                                   ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            // One flag per image row. A row can be flagged by an earlier row, not only by itself.
            byte[] marLine = new byte[bmpData.Height];

            for (int i = 0; i < marLine.Length; i++)
            {
                marLine[i] = 0;
            }

            for (int i = scratchStartPixel; i < ConvertMmToPixels(_subject.scratchData.lengthmm + 2); i++)
            {

                byte* currentLine = (byte*)bmpData.Scan0 + i * bmpData.Stride;
                // The first pixel of each row is cleared so it only shows the flags written below.
                currentLine[0] = 0;
                currentLine[1] = 0;
                currentLine[2] = 0;
                // Columns start at ceil(2.5 mm) = 30 pixels. The band is two tip widths wide, so
                // for a 1 mm tip it ends at pixel ceil(4.5 mm) = 54.
                for (int j = ConvertMmToPixels(2.5); j < ConvertMmToPixels(_subject.scratchData.tipWidth * 2 + 2.5); j++)
                {
                    // On a grey image the three channels are equal, so this keeps values of 85 and
                    // up. For example, 85·3 = 255 is marked, while 84·3 = 252 is not.
                    if ((currentLine[j * 3 + 2] + currentLine[j * 3 + 1] + currentLine[j * 3]) >= 255)
                    {
                        currentLine[j * 3 + 0] = 0;
                        currentLine[j * 3 + 1] = 0;
                        currentLine[j * 3 + 2] = 255;
                        marCount++;

                    }

                }

                if (marCount > 0)
                {
                    currentLine[1] = 255;
                    // A row with 5 marked pixels flags itself and the next 4 rows, capped at the
                    // image height.
                    for (int k = i; k < i + marCount && k < bmpData.Height; k++)
                    {
                        marLine[k] = 1;
                    }
                }
                // Checked after this row's own flagging, so the marker shows for rows flagged here
                // or by any earlier row.
                if (marLine[i] == 1)
                {
                    currentLine[3] = 255;
                    currentLine[5] = 255;
                }

                // The count is per row, so it is reset before the next row.
                marCount = 0;
                if (i == scratchStartPixel || i == scratchStartPixel + scratchEndPixel)
                {
                    for (int k = 0; k < bmpData.Width; k++)
                    {
                        currentLine[k * 3 + 1] = 255;

                    }
                }
            }

            returnBitmap.UnlockBits(bmpData);
            return returnBitmap;
        }
        /// <summary>
        /// The region must lie inside the bitmap, because rows and columns are reached by raw
        /// pointer with no bounds check. The textured path returns the mean over Width·Height
        /// pixels; with gammaScale, each value is first decoded to linear light and rescaled by
        /// 255. Otherwise three passes are made: a plain mean, then twice a mean of only those
        /// pixels within 25% of the previous result.
        /// </summary>
        protected unsafe double AverageRegionColor(Rectangle background, Bitmap source, int channel, bool gammaScale = false)
        {
            if (IsTexturedAnalysis)
            {
                double backgroundColor = 0;
                int count = background.Width * background.Height;
                int gammaCorrectedCount = 0;
                BitmapData bmpData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                                       ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                for (int i = background.Y; i < background.Y + background.Height; i++)
                {
                    byte* currentLine = (byte*)bmpData.Scan0 + i * bmpData.Stride;
                    for (int j = background.X; j < background.X + background.Width; j++)
                    {
                        if (gammaScale)
                        {
                            double temp = ColorFunctions.SrgbGammaDecompression((currentLine[j * 3 + channel]));
                            backgroundColor += 255 * temp;
                            gammaCorrectedCount++;
                        }
                        else
                        {
                            backgroundColor += currentLine[j * 3 + channel];
                            gammaCorrectedCount++;
                        }
                    }
                }
                source.UnlockBits(bmpData);
                return backgroundColor / count;
            }
            double averageColor = AverageRegionColorSinglePass(background, source, channel, gammaScale);
            // For example, a first mean of 100 keeps pixels strictly between 75 and 125. The third
            // pass re-centres on the second pass's result.
            averageColor = AverageRegionColorSinglePass(background, source, channel, gammaScale, true, averageColor, averageColor * .25);
            averageColor = AverageRegionColorSinglePass(background, source, channel, gammaScale, true, averageColor, averageColor * .25);
            return averageColor;
        }
        /// <summary>
        /// Sums only the pixels that pass the deviation test, and divides by that count. If no
        /// pixel passes, the result is 0/0, which is NaN. With gammaScale the deviation test is not
        /// applied, so every pixel counts, decoded to linear and scaled by 255.
        /// </summary>
        private unsafe double AverageRegionColorSinglePass(Rectangle background, Bitmap source, int channel, bool gammaScale, bool checkDeviation = false, double averageColor = 0, double deviation = 0)
        {
            double backgroundColor = 0;
            int count = 0;

            BitmapData bmpData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                                   ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            for (int i = background.Y; i < background.Y + background.Height; i++)
            {
                byte* currentLine = (byte*)bmpData.Scan0 + i * bmpData.Stride;
                for (int j = background.X; j < background.X + background.Width; j++)
                {
                    if (gammaScale)
                    {
                        var temp1 = ColorFunctions.SrgbGammaDecompression((currentLine[j * 3 + channel]));
                        backgroundColor += 255 * temp1;
                        count++;
                    }
                    else if ((Math.Abs((averageColor - currentLine[j * 3 + channel])) < deviation) || !checkDeviation)
                    {
                        backgroundColor += currentLine[j * 3 + channel];
                        count++;
                    }
                }
            }
            source.UnlockBits(bmpData);
            return backgroundColor / count;
        }
        /// <summary>
        /// Decodes the sRGB byte to linear, scales it by 255, and maps the range
        /// channelLow..channelHigh linearly onto idealLow..idealHigh, clamped to 0..255. For
        /// example, low 20, high 200, ideals 56..175 and a linear value of 110 give 56 + 90·119/180
        /// = 115.5, which casts to 115.
        /// </summary>
        private byte NormalizeChannel(byte RGBSource, double channelLow, double channelHigh, double idealLow, double idealHigh)
        {
            double temp = idealLow + ((255 * ColorFunctions.SrgbGammaDecompression(RGBSource) - channelLow) * (idealHigh - idealLow) / (channelHigh - channelLow));

            return (byte)Math.Min(255, Math.Max(0, temp));
        }
        /// <summary>
        /// Same as NormalizeChannel: the decoded value is scaled by 255, onto the scale of the
        /// low/high byte averages.
        /// </summary>
        private byte TexturedNormalizeChannel(byte RGBSource, double channelLow, double channelHigh, double idealLow, double idealHigh)
        {
            return (byte)Math.Min(255, Math.Max(0, idealLow + (255 * ColorFunctions.SrgbGammaDecompression(RGBSource) - channelLow) * (idealHigh - idealLow) / (channelHigh - channelLow)));
        }
        /// <summary>
        /// Converts the crop to grey, using either the per-channel scale weighting or the
        /// three-point normalisation, chosen by SinglePointNormalization. It then overwrites each
        /// interior pixel with the median of the grey values at it and its two row neighbours.
        /// </summary>
        private unsafe Bitmap PrepareTexturedImage(Bitmap subImage)
        {
            Bitmap textured = new Bitmap(subImage);
            BitmapData bmData = textured.LockBits(new Rectangle(0, 0, textured.Width, textured.Height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            BitmapData preTextureBmData = subImage.LockBits(new Rectangle(0, 0, subImage.Width, subImage.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            byte singlePointB;
            byte threePointB, threePointG, threePointR;
            byte standardGray, texturedGray;

            // Single point normalization
            for (int currentLine = 0; currentLine < bmData.Height; ++currentLine)
            {
                byte* bmDataCurrentLine = (byte*)bmData.Scan0 + currentLine * bmData.Stride;
                for (int j = 0; j < bmData.Width; ++j)
                {
                    // Uses the Rec. 601 luma weights (.299, .587, .114) on linear channel values,
                    // with each term also multiplied by that channel's scale weight.
                    singlePointB = (byte)(255 * ColorFunctions.SrgbGammaDecompression(bmDataCurrentLine[j * 3 + 0]) * .114 * _blueScale
                                + 255 * ColorFunctions.SrgbGammaDecompression(bmDataCurrentLine[j * 3 + 1]) * .587 * _greenScale
                                + 255 * ColorFunctions.SrgbGammaDecompression(bmDataCurrentLine[j * 3 + 2]) * .299 * _redScale);
                    // Three-point mapping of each channel from its measured low and high averages
                    // onto fixed ideal ranges: 56–175 for red, 54–148 for green and 60–150 for
                    // blue.
                    double R = TexturedNormalizeChannel(bmDataCurrentLine[j * 3 + 2], _redLowAverage, _redAverage, 56, 175);
                    double G = TexturedNormalizeChannel(bmDataCurrentLine[j * 3 + 1], _greenLowAverage, _greenAverage, 54, 148);
                    double B = TexturedNormalizeChannel(bmDataCurrentLine[j * 3 + 0], _blueLowAverage, _blueAverage, 60, 150);

                    threePointB = (byte)B;
                    threePointG = (byte)G;
                    threePointR = (byte)R;
                    // Grey from the normalised channels, using the same luma weights but without
                    // the scale weights.
                    standardGray = (byte)(threePointR * .299 + threePointG * .587 + threePointB * .114);

                    // The scratch's SinglePointNormalization flag decides which grey value is
                    // written to all three channels.
                    texturedGray = _subject.SinglePointNormalization ? singlePointB : standardGray;

                    bmDataCurrentLine[j * 3 + 0] = texturedGray;
                    bmDataCurrentLine[j * 3 + 1] = texturedGray;
                    bmDataCurrentLine[j * 3 + 2] = texturedGray;
                }

            }
            // Three-wide horizontal median over each row. The first and last columns keep their
            // grey value.
            List<byte> medianTemp = new List<byte>();
            for (int i = 0; i < bmData.Height; i++)
            {
                byte* bm = (byte*)bmData.Scan0 + i * bmData.Stride;
                // The row's grey values before filtering, so each window reads unfiltered ones.
                byte[] grey = new byte[bmData.Width];
                for (int j = 0; j < bmData.Width; j++)
                {
                    grey[j] = bm[j * 3];
                }
                for (int j = 1; j < bmData.Width - 1; j++)
                {
                    medianTemp.Clear();
                    // The window holds j-1, j and j+1.
                    for (int k = j - 1; k < j + 2; k++)
                    {
                        medianTemp.Add(grey[k]);
                    }
                    medianTemp.Sort();
                    // Index (3-1)/2 = 1 is the middle of the sorted window. For example, 10, 200
                    // and 12 become 12, so a single bright spike is removed.
                    bm[j * 3] = medianTemp[((medianTemp.Count - 1) / 2)];
                    bm[j * 3 + 1] = medianTemp[((medianTemp.Count - 1) / 2)];
                    bm[j * 3 + 2] = medianTemp[((medianTemp.Count - 1) / 2)];
                }
            }
            textured.UnlockBits(bmData);
            subImage.UnlockBits(preTextureBmData);
            return textured;
        }
        /// <summary>
        /// Builds the vector from the end point to the start point and rescales it to the scratch
        /// length in pixels. It then steps back half that length from the start point. The centre
        /// therefore depends on lengthmm, not on where the end point lies. For example, a start of
        /// (100,1000), an end of (100,0) and lengthmm 50 (591 pixels) give a centre at y = 1000 −
        /// 295.5, truncated to 704.
        /// </summary>
        protected Point FindScratchCenter()
        {
            double scratchLengthX = _subject.scratchData.startPoint.X - _subject.scratchData.endPoint.X;
            double scratchLengthY = _subject.scratchData.startPoint.Y - _subject.scratchData.endPoint.Y;
            double scratchLengthLine = Math.Sqrt(scratchLengthX * scratchLengthX + scratchLengthY * scratchLengthY);
            double unitLineLength = ConvertMmToPixels(_subject.scratchData.lengthmm) / scratchLengthLine;
            double xOffset = unitLineLength * scratchLengthX;
            double yOffset = unitLineLength * scratchLengthY;

            return new Point((int)(_subject.scratchData.startPoint.X - xOffset / 2), (int)(_subject.scratchData.startPoint.Y - yOffset / 2));
        }
        /// <summary>
        /// Translates center to the origin and rotates by theta degrees. It then transforms the
        /// upper-left, upper-right and lower-left corners, the three points DrawImage takes. The
        /// destination is sized to the rotated bounding box, and the points are shifted by half its
        /// size so center lands in the middle. The caller owns the returned bitmap; the internal
        /// copy of the source is disposed.
        /// </summary>
        public static Bitmap RotateCenter(Bitmap bmpSrc, float theta, Point center)
        {
            Bitmap bmpSrcDupe = new Bitmap(bmpSrc);
            Matrix mRotate = new Matrix();
            mRotate.Translate(-center.X, -center.Y,
                MatrixOrder.Append);
            mRotate.RotateAt(theta, new Point(0, 0),
                MatrixOrder.Append);
            using (GraphicsPath gp = new GraphicsPath())
            {  // transform image points by rotation matrix
                gp.AddPolygon(new Point[] { new Point(0, 0),
                        new Point(bmpSrcDupe.Width, 0),
                        new Point(0, bmpSrcDupe.Height) });
                gp.Transform(mRotate);
                PointF[] pts = gp.PathPoints;

                // create destination bitmap sized to contain rotated source image
                Rectangle bbox = BoundingBox(bmpSrcDupe, mRotate);
                Bitmap bmpDest = new Bitmap(bbox.Width, bbox.Height);
                // Sets the DPI recorded in the bitmap to match the 300 pixels per mm-scale used by
                // ConvertMmToPixels. The pixel dimensions are unchanged.
                bmpDest.SetResolution(300, 300);
                using (Graphics gDest = Graphics.FromImage(bmpDest))
                {

                    // draw source into dest; the centring moves the points themselves, since
                    // libgdiplus ignores the world transform when drawing to three points
                    Matrix mDest = new Matrix();
                    mDest.Translate(bmpDest.Width / 2, bmpDest.Height / 2,
                        MatrixOrder.Append);
                    mDest.TransformPoints(pts);
                    gDest.DrawImage(bmpSrcDupe, pts);
                    bmpSrcDupe.Dispose();
                    return bmpDest;
                }
            }
        }
        /// <summary>
        /// Transforms all four image corners and returns their rounded bounds. After the
        /// translation in RotateCenter the box can have negative coordinates; RotateCenter only
        /// uses its width and height.
        /// </summary>
        private static Rectangle BoundingBox(Image img, Matrix matrix)
        {
            GraphicsUnit gu = new GraphicsUnit();
            Rectangle rImg = Rectangle.Round(img.GetBounds(ref gu));

            // Transform the four points of the image, to get the resized bounding box.
            Point topLeft = new Point(rImg.Left, rImg.Top);
            Point topRight = new Point(rImg.Right, rImg.Top);
            Point bottomRight = new Point(rImg.Right, rImg.Bottom);
            Point bottomLeft = new Point(rImg.Left, rImg.Bottom);
            Point[] points = new Point[] { topLeft, topRight, bottomRight, bottomLeft };
            byte[] types =
            {
                (byte) PathPointType.Start,
                (byte) PathPointType.Line,
                (byte) PathPointType.Line,
                (byte) PathPointType.Line
            };

            GraphicsPath gp = new GraphicsPath(points, types);
            gp.Transform(matrix);

            return Rectangle.Round(gp.GetBounds());
        }
        /// <summary>
        /// Rounds up. For example, 2 mm is 23.62 pixels, which gives 24, and 1 mm gives 12.
        /// </summary>
        public int ConvertMmToPixels(double mm)
        {
            return (int)(Math.Ceiling(mm * 300 / 25.4));
        }
        /// <summary>
        /// No rounding, so a round trip is not exact. For example, 24 pixels gives 2.032 mm, not 2.
        /// </summary>
        public double ConvertPixelsToMm(int pixels)
        {
            return pixels * 25.4 / 300;
        }
        /// <summary>
        /// Takes no input and returns a one-element array holding 1.
        /// </summary>
        public double[] ConvertToLinear()
        {
            return new double[] { 1 };
        }
        /// <summary>
        /// For each pixel, decodes R, G and B to linear, applies conversionMatrix in that channel
        /// order, and re-encodes. An exception is written to the console and stops the loop,
        /// leaving later pixels unchanged. The finally block still unlocks the bitmap before it is
        /// returned.
        /// </summary>
        private unsafe Bitmap ColorCorrectedPicture(Bitmap inputImage, double[,] conversionMatrix)
        {
            int blue = 0;
            int green = 1;
            int red = 2;
            Bitmap returnImage = new Bitmap(inputImage);
            BitmapData imageData = returnImage.LockBits(new Rectangle(0, 0, returnImage.Width, returnImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            try
            {
                for (int i = 0; i < returnImage.Height; i++)
                {
                    byte* inputImageCurrentLine = (byte*)imageData.Scan0 + i * imageData.Stride;

                    for (int j = 0; j < imageData.Width; j++)
                    {
                        byte currentRed = inputImageCurrentLine[j * 3 + red];
                        byte currentGreen = inputImageCurrentLine[j * 3 + green];
                        byte currentBlue = inputImageCurrentLine[j * 3 + blue];
                        List<double> linearList = new List<double>() { ColorFunctions.SrgbGammaDecompression(currentRed), ColorFunctions.SrgbGammaDecompression(currentGreen), ColorFunctions.SrgbGammaDecompression(currentBlue) };
                        linearList = ColorFunctions.ColorTransform(linearList, conversionMatrix);
                        inputImageCurrentLine[j * 3 + red] = (byte)ColorFunctions.SrgbGammaCompression(linearList[0]);
                        inputImageCurrentLine[j * 3 + green] = (byte)ColorFunctions.SrgbGammaCompression(linearList[1]);
                        inputImageCurrentLine[j * 3 + blue] = (byte)ColorFunctions.SrgbGammaCompression(linearList[2]);

                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                returnImage.UnlockBits(imageData);
            }
            return returnImage;
        }
        /// <summary>
        /// Replaces each pixel with one grey value computed from its linearised channels and
        /// re-encoded to sRGB, written to all three channels.
        /// </summary>
        protected unsafe Bitmap GrayscalePicture(Bitmap inputImage)
        {
            int blue = 0;
            int green = 1;
            int red = 2;
            Bitmap returnImage = new Bitmap(inputImage);
            BitmapData imageData = returnImage.LockBits(new Rectangle(0, 0, returnImage.Width, returnImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);


            for (int i = 0; i < returnImage.Height; i++)
            {
                byte* inputImageCurrentLine = (byte*)imageData.Scan0 + i * imageData.Stride;

                for (int j = 0; j < returnImage.Width; j++)
                {
                    int currentRed = inputImageCurrentLine[j * 3 + red];
                    int currentGreen = inputImageCurrentLine[j * 3 + green];
                    int currentBlue = inputImageCurrentLine[j * 3 + blue];
                    byte grayscaleTemp = (byte)ColorFunctions.SrgbGammaCompression(ColorFunctions.GrayscaleFromLinearRgb(new List<double>() { ColorFunctions.SrgbGammaDecompression(currentRed), ColorFunctions.SrgbGammaDecompression(currentGreen), ColorFunctions.SrgbGammaDecompression(currentBlue) }));
                    inputImageCurrentLine[j * 3 + red] = grayscaleTemp;
                    inputImageCurrentLine[j * 3 + green] = grayscaleTemp;
                    inputImageCurrentLine[j * 3 + blue] = grayscaleTemp;

                }
            }
            returnImage.UnlockBits(imageData);
            return returnImage;
        }
        /// <summary>
        /// Colour correction runs before greying, so the matrix acts on the original colours.
        /// </summary>
        protected Bitmap AdjustedPicture(Bitmap inputImage, double[,] conversionMatrix)
        {
            Bitmap output = ColorCorrectedPicture(inputImage, conversionMatrix);
            return GrayscalePicture(output);
        }

        protected Bitmap CreateSubImage()
        {
            Point scratchCenter;
            double xlen, ylen, angle;
            scratchCenter = FindScratchCenter();
            xlen = _subject.scratchData.startPoint.X - _subject.scratchData.endPoint.X;
            ylen = _subject.scratchData.startPoint.Y - _subject.scratchData.endPoint.Y;

            // 57.2957795 is 180/π. The angle is measured against atan2(−1, 0) = −π/2. For example,
            // a scratch whose start lies directly above its end gives xlen 0 and a negative ylen,
            // so atan2 is −π/2 and the angle is 0: no rotation.
            angle = -(Math.Atan2(ylen, xlen) - (Math.Atan2(-1, 0))) * 57.2957795;

            Bitmap rotated;

            Console.WriteLine(scratchCenter.ToString());
            rotated = RotateCenter(_subject.scanImage, (float)angle, scratchCenter);
            // The crop is centred on the rotated image. It spans 1.5 tip widths plus 3 mm on each
            // side across, and the scratch length plus 2 mm above and below along. For a 1 mm tip,
            // X is the centre minus ceil(3.75 mm) = 45 pixels, and Width is ceil(7.5 mm) = 89
            // pixels.
            Rectangle bounds = new Rectangle
            { X = rotated.Width / 2 - ConvertMmToPixels(_subject.scratchData.tipWidth * 1.5 / 2.0 + 3), Y = rotated.Height / 2 - ConvertMmToPixels(_subject.scratchData.lengthmm / 2 + 2), Width = ConvertMmToPixels(_subject.scratchData.tipWidth * 1.5 + 6), Height = ConvertMmToPixels(_subject.scratchData.lengthmm + 4) };
            // Records the same crop extent in mm on the project. The axial offset of 2 mm is the
            // top margin added above the scratch.
            _project.srcImageAxialLengthtMm = _subject.scratchData.lengthmm + 4;
            _project.srcImageTangentialLengthMm = (float)(_subject.scratchData.tipWidth * 1.5 + 6);
            _project.srcImageAxialOffsetMm = 2;



            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            Bitmap subImage = null;
            try
            {
                // Clone throws when bounds reach outside the rotated image. The message is shown
                // and null is returned, so callers must handle a null crop. The rotated image is
                // disposed either way.
                subImage = rotated.Clone(bounds, rotated.PixelFormat);
            }
            catch
            {
                MessageBox.Show("The target scratch cannot be cropped because part of it's analysis area lies outside of the image.  Scratch " + _subject.scratchName + " " + _subject.StartAnalysisAt.ToString() + " " + bounds.ToString());
            }

            rotated.Dispose();
            Console.WriteLine(bounds.ToString());
            return subImage;
        }

        /// <summary>
        /// Per-row background brightness along the mark: the mean of two 2 mm by ~1 mm windows
        /// beside the track, in the 3 mm margins either side of it (1 to 3 mm and from 3 mm plus
        /// 1.5 tip widths), taken from channel 0 of the grey image. Index 0 corresponds to the row
        /// 2 mm into the crop.
        /// </summary>
        protected double[] CalculateBackgroundMap(Bitmap brightness)
        {
            int scratchStartPixel = ConvertMmToPixels(2);
            int tipDiameterPixels = ConvertMmToPixels(_subject.scratchData.tipWidth);
            int marReactionHeightPixels = ConvertMmToPixels(_subject.scratchData.lengthmm);

            double[] backgroundMap = new double[marReactionHeightPixels];
            double averageLeft;
            double averageRight;
            double[] trueBackgroundMap = new double[marReactionHeightPixels];
            double backgroundMean = 0;
            double backgroundDev;

            // Rows run over the scratch length starting 2 mm into the crop, and the map index is
            // the row minus that start.
            for (int i = scratchStartPixel; i < scratchStartPixel + marReactionHeightPixels; i++)
            {
                // Windows start 1 mm above the row and are 1 mm plus one pixel tall, for example y
                // = i − 12 and height 13. The left window runs from 1 mm to 3 mm across. The right
                // window starts 3 mm plus 1.5 tip widths across, just past the crop's track band.
                Rectangle leftRegion = new Rectangle(ConvertMmToPixels(1), i - ConvertMmToPixels(1), ConvertMmToPixels(2), ConvertMmToPixels(1) + 1);
                Rectangle rightRegion = new Rectangle(ConvertMmToPixels(3 + _subject.scratchData.tipWidth * 1.5), i - ConvertMmToPixels(1), ConvertMmToPixels(2), ConvertMmToPixels(1) + 1);
                Console.WriteLine("i: " + i.ToString() + " LR: " + leftRegion.ToString());
                // The scratch's Gamma is forced to 1 for the two reads and then restored, so the
                // caller's setting survives.
                double gammaTemp = _subject.Gamma;
                _subject.Gamma = 1;
                // Channel 0 is enough because the grey image holds the same value in all three
                // channels.
                averageLeft = AverageRegionColor(leftRegion, brightness, 0, false);
                averageRight = AverageRegionColor(rightRegion, brightness, 0, false);
                _subject.Gamma = gammaTemp;
                backgroundMap[i - scratchStartPixel] = (averageLeft + averageRight) / 2;
                trueBackgroundMap[i - scratchStartPixel] = (averageLeft + averageRight) / 2;
                backgroundMean += trueBackgroundMap[i - scratchStartPixel];
            }
            backgroundDev = 0;
            backgroundMean /= trueBackgroundMap.Length;
            for (int i = 0; i < trueBackgroundMap.Length; i++)
            {
                backgroundDev += ((trueBackgroundMap[i] - backgroundMean) * (trueBackgroundMap[i] - backgroundMean));
            }
            backgroundDev = Math.Sqrt(backgroundDev / (trueBackgroundMap.Length - 1));
            return backgroundMap;
        }

        /// <summary>
        /// Holds a 3×3 integer kernel, where Pixel is the centre weight, plus Factor and Offset.
        /// With the defaults, every neighbour is 0 and the centre and factor are 1.
        /// </summary>
        public class ConvMatrix
        {
            public int TopLeft;
            public int TopMid;
            public int TopRight;
            public int MidLeft;
            public int MidRight;
            public int BottomLeft;
            public int BottomMid;
            public int BottomRight;
            public int Factor = 1;
            public int Offset;

            /// Sets the matrix up as a 3x3 rectangular matrix
            public void Set(int[,] matrix)
            {
                TopLeft = matrix[0, 0];
                TopMid = matrix[0, 1];
                TopRight = matrix[0, 2];
                MidLeft = matrix[1, 0];
                Pixel = matrix[1, 1];
                MidRight = matrix[1, 2];
                BottomLeft = matrix[2, 0];
                BottomMid = matrix[2, 1];
                BottomRight = matrix[2, 2];
            }

            /// <summary>
            /// Gives all nine weights, centre included, the same value. Factor and Offset are
            /// unchanged.
            /// </summary>
            public void SetAll(int nVal)
            {
                TopLeft = TopMid = TopRight = MidLeft = Pixel = MidRight = BottomLeft = BottomMid = BottomRight = nVal;
            }
            public int Pixel = 1;
        }
    }


}
