/*
 * Grades the texture of a scratch region block by block and draws the grading over the
 * color-corrected image. Analyze converts the corrected picture to gray and finds, for each 1 mm
 * block, the most frequent gray level. It takes the mean and standard deviation of those levels
 * over blocks lying outside a band of columns. A second pass over blocks inside a narrower band
 * fills in red those whose level is at least one deviation from the mean, and outlines the rest in
 * yellow. The drawn canvas becomes the processed image, turned 90 degrees along with the source
 * region.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace VSA
{
    internal class MarTextureAnalyzer : MarAnalyzer
    {
        private int textureSensitivity;
        private double textureSuppression;

        

        public MarTextureAnalyzer(Scratch s, ScratchProject p, System.Collections.Generic.Dictionary<IdealColors, int> colors = null)
            : base(s, p, colors) {

        }



        public override bool Analyze()
        {
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {
                _subject.preProcessedScratchRegion = CreateMarStatisticsSubImage();

                if (_subject.preProcessedScratchRegion == null)
                {
                    MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                    return false;
                }
                else
                {
                    //Convert to Grayscale
                    Bitmap bitmap = AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix); 
                    // The canvas is taken from the color-corrected bitmap before that bitmap is
                    // disposed below. All outlines and fills are drawn on it, not on the gray
                    // image that is measured.
                    UnmanagedImage canvas = UnmanagedImage.FromManagedImage(bitmap);
                    Bitmap colorCorrected = bitmap;
                    // Near-equal weights make gray the plain average of red, green and blue.
                    // bitmap now refers to the new gray image, so disposing colorCorrected frees
                    // only the color one.
                    bitmap = new Grayscale(0.3333, 0.3334, 0.3333).Apply(bitmap);
                    colorCorrected.Dispose();

                    //Traverse Rows
                    double mean = 0;
                    int count = 0;
                    System.Collections.Generic.List<int[]> blockPeaks = new System.Collections.Generic.List<int[]>();
                    // Rows start 2 mm in and stop 3 mm before the bottom, stepping one block
                    // height, so each block is a 1 mm square. The column bound keeps every block
                    // inside the image width. For example, at a hypothetical 20 pixels per mm,
                    // rows start at 40.
                    for (int i = ConvertMmToPixels(2); i < bitmap.Height - ConvertMmToPixels(3); i += ConvertMmToPixels(1))
                    {
                        //Traverse Columns
                        for (int j = 0; j < bitmap.Width - ConvertMmToPixels(1); j += ConvertMmToPixels(1))
                        {

                            // Columns from 2 mm up to 14 mm, each minus one pixel, are left out of
                            // the baseline. At 20 pixels per mm this skips j from 40 to 260, so
                            // only 0, 20 and 280 onward are measured.
                            if ((j >= ConvertMmToPixels(2) - 1) && (j < ConvertMmToPixels(2 + 12) - 1))
                            {
                                continue;
                            }
                            Drawing.Rectangle(canvas, new Rectangle(j, i, ConvertMmToPixels(1), ConvertMmToPixels(1)), Color.LightGreen);
                            AForge.Math.Histogram histogram;
                            using (Bitmap block = bitmap.Clone(new Rectangle(j, i, ConvertMmToPixels(1), ConvertMmToPixels(1)), System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
                            using (UnmanagedImage blockImage = UnmanagedImage.FromManagedImage(block))
                                histogram = new ImageStatistics(blockImage).Gray;
                            int peakCount = 0;
                            int peakLevel = 0;
                            int index = 0;
                            // The peak is the most frequent gray level. The strict comparison
                            // keeps the lowest level on ties.
                            foreach (var val in histogram.Values)
                            {
                                if (val > peakCount)
                                {
                                    peakCount = val;
                                    peakLevel = index;
                                }
                                index += 1;
                            }
                            Console.WriteLine("Block {0}, {1}: {2} {3}", j, i, peakLevel, peakCount);
                            int[] blockPeak = { peakCount, peakLevel };
                            mean += peakLevel;
                            count++;
                            blockPeaks.Add(blockPeak);
                        }
                    }

                    // If no block passes the filter, count is zero and mean becomes NaN, so every
                    // later comparison with it is false.
                    mean /= count;

                    // This is a population deviation: the sum of squared differences is divided by
                    // count, not count minus one.
                    double stdev = 0;
                    foreach (var item in blockPeaks)
                    {
                        stdev += (item[1] - mean) * (item[1] - mean);
                    }
                    
                    double std = Math.Sqrt(stdev/count);
                    Console.WriteLine("Mean {0}, Std. Dev {1}, Set Size: {2}", mean,std,count);

                    for (int i = ConvertMmToPixels(2); i < bitmap.Height-ConvertMmToPixels(3); i += ConvertMmToPixels(1))
                    {
                        //Traverse Columns
                        for (int j = 0; j < bitmap.Width - ConvertMmToPixels(1); j += ConvertMmToPixels(1))
                        {
                            // This pass keeps only columns from 2.5 mm to 13 mm, minus one pixel
                            // each, which lie inside the band the baseline left out. At 20 pixels
                            // per mm that is j from 60 to 240.
                            if ((j < ConvertMmToPixels(2.5) - 1) || (j > ConvertMmToPixels(13) - 1))
                            {
                                continue;
                            }


                            AForge.Math.Histogram histogram;
                            using (Bitmap block = bitmap.Clone(new Rectangle(j, i, ConvertMmToPixels(1), ConvertMmToPixels(1)), System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
                            using (UnmanagedImage blockImage = UnmanagedImage.FromManagedImage(block))
                                histogram = new ImageStatistics(blockImage).Gray;

                            int peakCount = 0;
                            int peakLevel = 0;
                            int index = 0;
                            foreach (var val in histogram.Values)
                            {
                                if (val > peakCount)
                                {
                                    peakCount = val;
                                    peakLevel = index;
                                }
                                index += 1;
                            }

                            // When std is 0, every block satisfies the test and is filled red.
                            if ((Math.Abs(peakLevel - mean) >= std))
                            {
                                Drawing.FillRectangle(canvas, new Rectangle(j, i, ConvertMmToPixels(1), ConvertMmToPixels(1)), Color.Red);
                            }
                            else
                            {
                                Drawing.Rectangle(canvas, new Rectangle(j, i, ConvertMmToPixels(1), ConvertMmToPixels(1)), Color.Yellow);
                            }
                        }
                    }

                    // set processed image as result bitmap
                    bitmap.Dispose();
                    // The gray bitmap is replaced by the drawn canvas, so the result shows the
                    // color image with the block marks.
                    bitmap = canvas.ToManagedImage();
                    canvas.Dispose();
                    _subject.processedImage = bitmap;
                    _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);

                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
