/*
 * Turns the marked span of a scratch image into a processed result and records the mean normal
 * load there. Analyze cuts out the sub image and color corrects it with the project's matrix. It
 * runs MarStatistics on the picture while it is turned 180 degrees, then turns the result back.
 * Finally it turns both the result and the source region by 90 degrees for display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceId;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace VSA
{
    internal class MarStatisticsAnalyzer : MarAnalyzer
    {

        public MarStatisticsAnalyzer(Scratch s, ScratchProject p, System.Collections.Generic.Dictionary<IdealColors, int> colors = null)
            : base(s, p, colors) { }
        public override bool Analyze()
        {
            // A scratch whose start and end points are equal has no extent, so nothing is produced
            // and false is returned.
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
                    Bitmap colorCorrected = AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);

                    colorCorrected.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    Bitmap subImage = MarStatistics(colorCorrected,1);


                    subImage = MarStatistics(colorCorrected, 94);

                    subImage.RotateFlip(RotateFlipType.Rotate180FlipNone);

                    _subject.processedImage = subImage;

                    // This step needs recorded data. The position passed is the scratch length in
                    // mm minus ScratchLength, with 0.5 as the second argument.
                    if (_subject.scratchData.data != null)
                        _subject.MeanNormalLoadAtStart = _subject.scratchData.data.CalculateMeanAtScratchPosition(_subject.scratchData.lengthmm - _subject.ScratchLength, 0.5);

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
