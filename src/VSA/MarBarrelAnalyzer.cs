/*
 * Runs the transverse mark analysis on one scratch: crop, colour-corrected or greyscale
 * conversion, background map, MarThreshold, then WalkMar on the thresholded image to set
 * ScratchLength in millimetres. When the scratch has data, the load at the position that length
 * implies is stored. Both images are rotated a quarter turn last, after WalkMar has read the
 * unrotated rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VSA
{
    class MarBarrelAnalyzer : MarAnalyzer
    {
        public MarBarrelAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) : base(s, p, colors)
        {}

        public override bool Analyze()
        {
            // A mark whose start and end coincide has no direction, so nothing is done and false
            // is returned without a message.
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
                    //revise the lead edge point here.
                    _subject.ScratchLength = ConvertPixelsToMm(WalkMar(ref _subject.processedImage));
                    if (_subject.scratchData.data != null)
                    {
                        _subject.MeanNormalLoadAtStart = _subject.scratchData.data.CalculateMeanAtScratchPosition(_subject.scratchData.lengthmm - _subject.ScratchLength, 0.5);
                    }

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
