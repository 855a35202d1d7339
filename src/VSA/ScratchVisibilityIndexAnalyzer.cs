/*
 * Measures how far a thresholded scratch stays visible along its length. Analyze builds a gray
 * image and thresholds it against a background map. It counts marked rows with WalkFinger and
 * stores that count, converted to mm, as ScratchLength. Then it turns both images 90 degrees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using AForge.Imaging;
using AForge.Imaging.Filters;
using AForge.Math.Geometry;
using MathNet.Numerics.Distributions;
using Newtonsoft.Json;

namespace VSA
{
    internal class ScratchVisibilityIndexAnalyzer : ScratchAnalyzer
    {

        public ScratchVisibilityIndexAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) :
            base(s, p, colors) {
        }

        public override bool Analyze()
        {
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {
                _subject.preProcessedScratchRegion = CreateSubImage();

                if (_subject.preProcessedScratchRegion == null)
                {
                    MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                    return false;
                }
                else
                {

                    Bitmap gray = _project.ColorProf.ColorCorrectionMatrix == null ? GrayscalePicture(_subject.preProcessedScratchRegion) :
                        AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);

                    double[] backgroundMap = CalculateBackgroundMap(gray);

                    _subject.processedImage = Threshold(gray, backgroundMap);
                    // WalkFinger takes the image by ref but only reads pixels from it.
                    _subject.ScratchLength = ConvertPixelsToMm(WalkFinger(ref _subject.processedImage));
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

        /// <summary>
        /// Counts rows whose first pixel has a green value of 255, scanning from just past a 2 mm
        /// margin over the scratch length in pixels. The loop also stops at the image bottom, so a
        /// scratch longer than the image is cut short. For example, at 20 pixels per mm and a 10 mm
        /// scratch it checks rows 41 through 239.
        /// </summary>
        protected int WalkFinger(ref Bitmap leveled)
        {
            // compute scan distance
            int upperReject = ConvertMmToPixels(2.0);                                         // 2mm upper boundary of scan area
            double scanWidthMm = _subject.scratchData.tipWidth/2.0; int scanWidth = ConvertMmToPixels(scanWidthMm); // half the tip width
            int scanHeight = ConvertMmToPixels(_subject.scratchData.lengthmm);                // scratch length as scan area length
            
            // do scanning
            int markedRows = 0;
            for (int i = upperReject + 1; i < upperReject + scanHeight && i < leveled.Height; i++)
            {
                if (leveled.GetPixel(0, i).G == 255) markedRows++;
            }
            return markedRows;
        }
    }
}
