/*
 * Measures one scratch in the project's source image and stores the results on the scratch object.
 * Analyze runs a fixed chain of base-class steps: crop the scratch region, convert it with the
 * project's colour correction matrix, build a background map, threshold against that map, walk the
 * thresholded image for a length in millimetres, then sample the mean normal load where the
 * scratch starts.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace VSA
{
    class HsiAnalyzer : ScratchAnalyzer
    {
        public HsiAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) : base(s, p, colors)
        {

        }
        public override bool Analyze()
        {
            // A selection whose start and end points are equal returns false with no message and
            // leaves the scratch untouched.
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {
                _subject.preProcessedScratchRegion = CreateSubImage();
                if (null != _subject.preProcessedScratchRegion)
                {
                    Bitmap gray = AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);
                    double[] backgroundMap = CalculateBackgroundMap(gray);
                    _subject.processedImage = Threshold(gray, backgroundMap);
                    _subject.ScratchLength = ConvertPixelsToMm(WalkScratch(ref _subject.processedImage));

                    // The load is sampled at lengthmm minus the measured length: for example, 10
                    // mm total and 7.5 mm measured gives position 2.5 mm.
                    if (null != _subject.scratchData.data) //Ignore Null Data Sets.
                        _subject.MeanNormalLoadAtStart = _subject.scratchData.data.CalculateMeanAtScratchPosition(_subject.scratchData.lengthmm - _subject.ScratchLength, 0.5);

                    //Reset Image Orientation to match 'Real World Deployment Orientation'. (It was all rotated for "engineers POV")
                    _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    // Both rotations come after the walk, so the length is measured in the
                    // unrotated orientation.
                    _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    return true;
                }
                else
                {
                    MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                    return false;
                }
            }
            else
                return false;

        }
    }
}
