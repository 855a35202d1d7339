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

        /// <summary>
        /// Same processing as the barrel analyzer, but ScratchLength holds the percent of path
        /// pixels above contrast.
        /// </summary>
        public override bool Analyze()
        {
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {

                _subject.preProcessedScratchRegion = CreateMarSubImage();
                if (_subject.preProcessedScratchRegion != null)
                {
                    Bitmap x;
                    if (_project.ColorProf.ColorCorrectionMatrix != null)
                        x = AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);
                    else
                        x = GrayscalePicture(_subject.preProcessedScratchRegion);
                    double[] backgroundMap = CalculateMarBackgroundMap(x);
                    _subject.processedImage = MarThreshold(x, backgroundMap);
                    // E.g. 1500 marked of 30000 path pixels gives 5.0; counts accumulate on the
                    // analyzer between calls.
                    _subject.ScratchLength = (double)ContrastMarCountPixels/ (double)TotalMarCountPixels*100.0;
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
