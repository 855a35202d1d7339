using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace VSA
{
    /// <summary>
    /// Analyses scratches on the crop of CreateSubImage: marks the pixels that stand out from
    /// their row's background and walks the marked rows to find where the visible scratch begins.
    /// </summary>
    internal class ScratchAnalyzer : MarkAnalyzer
    {
        public ScratchAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) : base(s, p, colors)
        {}

        /// <summary>
        /// Marks band pixels whose contrast with the row background exceeds the set level, in the
        /// rows and band TextureThreshold scans, and writes its row markers: green at pixel 0 for a
        /// row with hits, and pixel 1 for that row and the following ones, as many as the hits.
        /// </summary>
        protected Bitmap Threshold(Bitmap brightness, double[] backgroundMap)
        {
            int scratchStartPixel = ConvertMmToPixels(2);
            int bandStart = ConvertMmToPixels(2.5);
            int bandEnd = ConvertMmToPixels(_subject.scratchData.tipWidth * 2 + 2.5);
            // Contrast fraction as a level on the 0-255 scale, as MarThreshold works it out.
            double contrastLevel = _subject.scratchData.contrast * 100 * 2.56;
            Bitmap processed = new(brightness);

            BitmapData bitmapData = processed.LockBits(new Rectangle(0, 0, processed.Width, processed.Height),
                                                  ImageLockMode.ReadWrite,
                                                  PixelFormat.Format24bppRgb);
            byte[] rowMarker = new byte[bitmapData.Height];
            TotalMarCountPixels = 0;
            ContrastMarCountPixels = 0;

            for (int y = scratchStartPixel; y < ConvertMmToPixels(_subject.scratchData.lengthmm + 2); y++)
            {
                unsafe
                {
                    byte* curRow = (byte*)bitmapData.Scan0 + (y * bitmapData.Stride);
                    double background = backgroundMap[y - scratchStartPixel];
                    int foundContrastPixels = 0;
                    curRow[0] = 0;
                    curRow[1] = 0;
                    curRow[2] = 0;

                    for (int x = bandStart; x < bandEnd; x++)
                    {
                        double localContrast;
                        switch (ContrastTest)
                        {
                            case ContrastTest.ContrastHigh:
                                localContrast = Math.Max(0.0, curRow[x * 3] - background);
                                break;
                            case ContrastTest.ContrastLow:
                                localContrast = Math.Max(0.0, background - curRow[x * 3]);
                                break;
                            default:
                                localContrast = Math.Abs(curRow[x * 3] - background);
                                break;
                        }
                        TotalMarCountPixels++;

                        bool ok = ContrastMethod == ContrastMethod.Weber ? localContrast / background > contrastLevel / 256.0 : contrastLevel < localContrast;
                        if (ok)
                        {
                            curRow[x * 3] = 0;
                            curRow[x * 3 + 1] = 0;
                            curRow[x * 3 + 2] = 255;
                            foundContrastPixels++;
                            ContrastMarCountPixels++;
                        }
                    }

                    if (foundContrastPixels > 0)
                    {
                        curRow[1] = 255;
                        for (int i = y; i < y + foundContrastPixels && i < bitmapData.Height; i++)
                        {
                            rowMarker[i] = 1;
                        }
                    }
                    if (rowMarker[y] == 1)
                    {
                        curRow[3] = 255;
                        curRow[5] = 255;
                    }
                    // Green guide line across the first scanned row.
                    if (y == scratchStartPixel)
                    {
                        for (int x = 0; x < bitmapData.Width; x++)
                        {
                            curRow[x * 3 + 1] = 255;
                        }
                    }
                }
            }

            processed.UnlockBits(bitmapData);
            return processed;
        }

        /// <summary>
        /// Walks down from the analysis start while the rows ahead stay marked: at least
        /// continuityWeight of a window continuityRadii tip widths long carry the green marker, or
        /// at least skipWeight of one skipRadii tip widths long carry the pixel 1 marker. Where
        /// neither holds, the marked rows left in the window end the visible scratch; a line is
        /// drawn there and its distance in pixels from the scratch's end, 2 mm into the crop, is
        /// returned.
        /// </summary>
        protected int WalkScratch(ref Bitmap leveled)
        {
            int scratchEndPixel = ConvertMmToPixels(2);
            int start;
            if (_subject.StartAnalysisAt > 0)
            {
                // A set StartAnalysisAt counts from the bottom edge, as in WalkMar.
                start = leveled.Height - _subject.StartAnalysisAt - 1;
            }
            else
            {
                start = scratchEndPixel;
            }
            int last = Math.Min(scratchEndPixel + ConvertMmToPixels(_subject.scratchData.lengthmm), leveled.Height);
            int continuityWindow = Math.Max(1, ConvertMmToPixels(_subject.scratchData.continuityRadii * _subject.scratchData.tipWidth));
            int skipWindow = Math.Max(1, ConvertMmToPixels(_subject.scratchData.skipRadii * _subject.scratchData.tipWidth));

            int y;
            int marked = 0;
            for (y = start + 1; y < last; ++y)
            {
                marked = 0;
                int skipped = 0;
                for (int k = y; k < y + Math.Max(continuityWindow, skipWindow) && k < last; k++)
                {
                    if (k < y + continuityWindow && 255 == leveled.GetPixel(0, k).G)
                        ++marked;
                    if (k < y + skipWindow && 255 == leveled.GetPixel(1, k).B)
                        ++skipped;
                }
                if (marked < _subject.scratchData.continuityWeight * continuityWindow && skipped < _subject.scratchData.skipWeight * skipWindow)
                    break;
            }
            int onset = Math.Min(y + marked, last);

            using (Graphics graphics = Graphics.FromImage(leveled))
            {
                graphics.DrawLine(new Pen(Color.Aquamarine), new Point(0, onset), new Point(leveled.Width, onset));
            }
            // Row scratchEndPixel itself carries Threshold's guide line; the walk starts below it.
            return Math.Max(0, onset - scratchEndPixel - 1);
        }
    }
}
