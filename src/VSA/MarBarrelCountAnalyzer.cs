/*
 * Runs the same crop, conversion, background map and MarThreshold steps as the transverse
 * analysis. Instead of walking for a length, it stores in ScratchLength the percentage of counted
 * mark pixels that passed the contrast test, then rotates both images a quarter turn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VSA
{
    class MarBarrelCountAnalyzer : MarAnalyzer
    {
        public MarBarrelCountAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) : base(s, p, colors)
        {}

        public override bool Analyze()
        {
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {

                _subject.preProcessedScratchRegion = CreateMarSubImage();
                if (_subject.preProcessedScratchRegion != null)
                {
                    Bitmap gray;
                    if (_project.ColorProf.ColorCorrectionMatrix != null)
                        gray = AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);
                    else
                        gray = GrayscalePicture(_subject.preProcessedScratchRegion);
                    double[] backgroundMap = CalculateMarBackgroundMap(gray);
                    _subject.processedImage = MarThreshold(gray, backgroundMap);
                    // For example, 1,500 passing pixels against a TotalMarCountPixels of 6,000
                    // gives 25; the cast to double keeps the division from truncating.
                    _subject.ScratchLength = (double)ContrastMarCountPixels / TotalMarCountPixels * 100.0;
                    _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    return true;
                }

                MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                return false;
            }

            return false;
        }
    }
}
